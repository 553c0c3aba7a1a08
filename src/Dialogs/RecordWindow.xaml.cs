namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for RecordWindow.xaml
    /// </summary>
    public partial class RecordWindow
    {
        public RecordWindow()
        {
            InitializeComponent();
        }
    }
}
