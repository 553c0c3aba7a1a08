namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for AddWordsWindow.xaml
    /// </summary>
    public partial class AddWordsWindow
    {
        public AddWordsWindow()
        {
            InitializeComponent();
        }
    }
}
