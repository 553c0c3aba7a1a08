namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for AddRandomWordsWindow.xaml
    /// </summary>
    public partial class AddRandomWordsWindow
    {
        public AddRandomWordsWindow()
        {
            InitializeComponent();
        }
    }
}
