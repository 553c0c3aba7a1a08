/*
 * Builds the bug report dialog with the given exception as its data context, so the dialog's
 * bindings read that exception's members.
 */
#region

using System;

#endregion

namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for BugReportWindow.xaml
    /// </summary>
    public partial class BugReportWindow
    {
        public BugReportWindow(Exception exception)
        {
            InitializeComponent();
            DataContext = exception;
        }
    }
}
