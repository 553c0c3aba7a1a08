namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for NewVersionAvailableWindow.xaml
    /// </summary>
    public partial class NewVersionAvailableWindow
    {
        public NewVersionAvailableWindow()
        {
            InitializeComponent();
        }
    }
}
