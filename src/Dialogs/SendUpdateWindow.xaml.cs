namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for SendUpdateWindow.xaml
    /// </summary>
    public partial class SendUpdateWindow
    {
        public SendUpdateWindow()
        {
            InitializeComponent();
        }
    }
}
