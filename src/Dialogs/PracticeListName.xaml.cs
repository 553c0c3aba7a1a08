namespace Torvitor.Dialogs
{
    /// <summary>
    /// Interaction logic for PracticeListName.xaml
    /// </summary>
    public partial class PracticeListName
    {
        public PracticeListName()
        {
            InitializeComponent();
        }
    }
}
