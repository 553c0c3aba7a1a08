namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for WordlistsInfoWindow.xaml
    /// </summary>
    public partial class WordlistsInfoWindow
    {
        public WordlistsInfoWindow()
        {
            InitializeComponent();
        }
    }
}
