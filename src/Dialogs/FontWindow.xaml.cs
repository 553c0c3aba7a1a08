namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for FontWindow.xaml
    /// </summary>
    public partial class FontWindow
    {
        public FontWindow()
        {
            InitializeComponent();
        }
    }
}
