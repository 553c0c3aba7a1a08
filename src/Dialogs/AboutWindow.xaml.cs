/*
 * Builds the about dialog and fills its version text from the running assembly's version, in
 * four-part major.minor.build.revision form.
 */
#region

using System.Reflection;

#endregion

namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            VersionText.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
