/*
 * Code-behind for a dialog that only loads its XAML-defined content and closes itself when the
 * Done button handler runs.
 */
#region

using System.Windows;

#endregion

namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateAnEmptyDictionaryWindow.xaml
    /// </summary>
    public partial class CreateAnEmptyDictionaryWindow
    {
        public CreateAnEmptyDictionaryWindow()
        {
            // InitializeComponent loads the XAML markup and must run before named controls are
            // used.
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void Done_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
