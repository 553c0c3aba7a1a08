/*
 * Base class for workspace view models. It offers a close command that raises RequestClose, logo
 * loading, background operations, theme loading, interface text lookup and file-name cleaning. All
 * shared state goes through Common, the single CommonViewModel instance. StartBackgroundOperation
 * runs a delegate on a BackgroundWorker and sets Common.ShowProgressDialog for its duration, and
 * the completion handler clears the flag and reports any error. LoadTheme and GetInterfaceWord
 * read from Configuration.Instance and from the shared language list.
 */
using Torvitor.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Torvitor.ViewModel
{
    public class WorkspaceViewModel : ViewModelBase
    {
        
        #region Fields

        private RelayCommand _closeCommand;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Each StartBackgroundOperation call replaces this worker with a new one.
        /// </summary>
        protected WorkspaceViewModel()
        {
            _backgroundWorker = new BackgroundWorker();
        }

        #endregion // Constructor

        #region CloseCommand

        /// <summary>
        /// Returns the command that, when invoked, attempts
        /// to remove this workspace from the user interface.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Invoking the command only raises RequestClose; whatever listens to that
                    // event removes the workspace.
                    _closeCommand = new RelayCommand(param => this.OnRequestClose());
                }

                return _closeCommand;
            }
        }

        #endregion // CloseCommand

        #region RequestClose [event]

        /// <summary>
        /// Raised when this workspace should be removed from the UI.
        /// </summary>
        public event EventHandler RequestClose;
        private void OnRequestClose()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion // RequestClose [event]

        #region Common

        protected BitmapImage LoadLogo()
        {
            // The logo is looked up beside the executing assembly, not in the data directory.
            string logoFile = Path.Combine(CommonViewModel.AssemblyDirectory, "logo.png");
            if (File.Exists(logoFile))
            {
                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
                // OnLoad decodes the whole file during EndInit, so the file is not kept open.
                // IgnoreImageCache makes each call read the file again instead of reusing a cached
                // image.
                logo.CacheOption = BitmapCacheOption.OnLoad;
                logo.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                logo.UriSource = new Uri(Path.Combine(CommonViewModel.AssemblyDirectory, "logo.png"));
                logo.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                logo.Freeze();
                return logo;
            }

            // Callers get null when logo.png is absent.
            return null;
        }

        protected BackgroundWorker _backgroundWorker;
        public void StartBackgroundOperation(Action<object> function, object param)
        {
            // A fresh worker is created on each call, so handlers from earlier runs are not
            // attached twice, and the field always refers to the latest run.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            _backgroundWorker.DoWork += (s, e) =>
            {
                function(param);
            };
            
            // The flag is raised before the work starts, so the progress dialog is showing before
            // the delegate runs.
            Common.ShowProgressDialog = true;
            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Also runs when the work throws, because BackgroundWorker passes the exception in
        /// e.Error, so the indicator is always cleared and the failure is shown.
        /// </summary>
        protected void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Common.ShowProgressDialog = false;
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show(e.Error.Message);
            }
        }
       
        #endregion // Common

        #region Properties

        /// <summary>
        /// Every workspace returns the same shared instance.
        /// </summary>
        public CommonViewModel Common
        {
            get
            {
                return CommonViewModel.Current;
            }
        }

        #endregion // Properties

        #region Theme

        protected void LoadTheme()
        {
            // ColorConverter accepts strings such as "#FF336699" or "White". A string it cannot
            // parse throws here.
            Common.BackgroundColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Configuration.Instance.BackgroundColor));
            Common.ContentBackgroundColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Configuration.Instance.ContentBackgroundColor));
            Common.DarkFontColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Configuration.Instance.DarkFontColor));
            Common.LightFontColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(Configuration.Instance.LightFontColor));
        }
        
        #endregion // Theme

        #region Interface Languages

        public List<UILanguage> AvailableLanguages
        {
            get { return Common.AvailableLanguages; }
            set { Common.AvailableLanguages = value; }
        }
        
        /// <summary>
        /// Returns an empty string when the key is null or empty, or when no language is marked
        /// active.
        /// </summary>
        protected string GetInterfaceWord(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            // If several languages are marked active, the first one in the list is used.
            UILanguage uiLanguage = AvailableLanguages.FirstOrDefault(x=>x.IsActive);

            if (uiLanguage == null)
            {
                return string.Empty;
            }
            else
            {
                return uiLanguage.GetTextValue(key);
            }
        }

        #endregion // Interface Languages

        /// <summary>
        /// Removes the nine characters that Windows does not allow in file names, for example
        /// "What? A/B" becomes "What AB". Other text, including spaces, is kept.
        /// </summary>
        protected string GetFilenameWithoutSpecialChars(string filename)
        {
            String result = filename;
            result = result.Replace(@"\", "");
            result = result.Replace("/", "");
            result = result.Replace(":", "");
            result = result.Replace("*", "");
            result = result.Replace("?", "");
            result = result.Replace("\"", "");
            result = result.Replace("<", "");
            result = result.Replace(">", "");
            result = result.Replace("|", "");

            return result;
        }
    }
}
