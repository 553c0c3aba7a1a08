using System.Windows.Controls;
using System.Windows.Media;
using Torvitor.ViewModel;

namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for ThemeWindow.xaml
    /// </summary>
    public partial class ThemeWindow
    {
        public ThemeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each combo box names in its Tag the shared colour it sets. A colour changes only when
        /// the user picks one, so opening the dialog leaves the colours as they are.
        /// </summary>
        private void ThemeColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var brush = new BrushConverter().ConvertFromString((string)comboBox.SelectedItem);
            typeof(CommonViewModel).GetProperty((string)comboBox.Tag).SetValue(CommonViewModel.Current, brush, null);
        }
    }
}
