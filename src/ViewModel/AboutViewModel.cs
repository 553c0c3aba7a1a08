/*
 * Supplies the About workspace's logo, which the Logo getter loads afresh from logo.png beside the
 * executable through the inherited LoadLogo on every read.
 */
using System.Windows;
using System.Windows.Media;

namespace Torvitor.ViewModel
{
    public class AboutViewModel : WorkspaceViewModel
    {
        public AboutViewModel()
        {
            LoadLogo();
        }

        #region Logo

        public ImageSource Logo
        {
            get
            {
                return LoadLogo();
            }
            set
            {
                base.RaisePropertyChanged("Logo");
            }
        }
        #endregion // Logo
    }
}
