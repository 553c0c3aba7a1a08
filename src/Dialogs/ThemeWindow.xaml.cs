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
    }
}
