/*
 * Backs the dialog that offers a newer version. It shows the version and changelog and, on
 * request, downloads a setup program into the shared application-data folder, with the program
 * chosen by interface language and progress reported through bindable properties. The dialog
 * window comes in as the command parameter and rides through the asynchronous download as its user
 * state. The window is closed with a true result only when the download ends without error.
 * Skipping closes it with a false result, and both commands stay disabled while a download runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace Torvitor.ViewModel
{
    public class NewVersionAvailableViewModel : WorkspaceViewModel
    {
        #region Fields
        /// <summary>
        /// One client serves the whole dialog. Both commands check its IsBusy flag, so at most one
        /// download runs at a time and the dialog cannot be skipped mid-transfer.
        /// </summary>
        private WebClient webClient;
        private string languageCode;
        private bool isVisibleProgressBar;
        private int _currentValue;
        private string version;
        private string changelog;
        private RelayCommand _skipVersionCommand;
        private RelayCommand _downloadAndInstallCommand;
        #endregion

        #region Constructor
        /// <summary>
        /// Handlers are attached once here, so every download this instance starts reports back
        /// through the two handlers at the end of the class.
        /// </summary>
        public NewVersionAvailableViewModel(string version, string changelog, string interfaceLanguageCode)
        {
            Version = version;
            Changelog = changelog;
            this.languageCode = interfaceLanguageCode;
            webClient = new WebClient();
            webClient.DownloadProgressChanged += webClient_DownloadProgressChanged;
            webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
        }
        #endregion

        #region Properties
        public bool IsVisibleProgressBar
        {
            get { return isVisibleProgressBar; }
            set
            {
                isVisibleProgressBar = value;
                RaisePropertyChanged("IsVisibleProgressBar");
            }
        }

        /// <summary>
        /// Holds the percentage from the client's progress events, 0 to 100, for a bound progress
        /// bar.
        /// </summary>
        public int CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                RaisePropertyChanged("CurrentValue");
            }
        }

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                RaisePropertyChanged("Version");
            }
        }

        public string Changelog
        {
            get { return changelog; }
            set
            {
                changelog = value;
                RaisePropertyChanged("Changelog");
            }
        }
        #endregion

        #region Commands
        public ICommand SkipVersionCommand
        {
            get
            {
                if (_skipVersionCommand == null)
                {
                    _skipVersionCommand = new RelayCommand(
                        (param) => SkipVersion(param),
                        param => !webClient.IsBusy
                    );
                }

                return _skipVersionCommand;
            }
        }

        /// <summary>
        /// param must be the dialog window itself. A false DialogResult tells the code that opened
        /// it modally that this version was declined.
        /// </summary>
        private void SkipVersion(object param)
        {
            Window currentWindow = (Window)param;
            currentWindow.DialogResult = false;
            currentWindow.Close();
        }

        public ICommand DownloadAndInstallCommand
        {
            get
            {
                if (_downloadAndInstallCommand == null)
                {
                    _downloadAndInstallCommand = new RelayCommand(
                        (param) => DownloadAndInstall(param),
                        param => !webClient.IsBusy
                    );
                }

                return _downloadAndInstallCommand;
            }
        }

        /// <summary>
        /// Language codes other than "fr" and "es" fall back to the default link, and so does a
        /// null code. The file is always saved as torvitor.exe inside a Torvitor folder under the
        /// common application-data path, and any earlier file at that path is overwritten.
        /// </summary>
        private void DownloadAndInstall(object param)
        {
            string torvitorFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string installPath = Path.Combine(torvitorFolder, "torvitor.exe");
            string downloadLink = string.Empty;

            switch (languageCode)
            {
                case "fr":
                    downloadLink = "https://www.downloads.example/download/dictionnaire/dictionnaire_setup.exe";
                    break;
                 case "es":
                    downloadLink = "https://www.downloads.example/download/diccionario/diccionario_setup.exe";
                    break;
                default:
                    downloadLink = "https://www.downloads.example/download/dictionary/dictionary_setup.exe";
                    break;
            }
            
            // The window goes in as the user state and comes back as e.UserState in the completion
            // handler. The call returns at once, so the progress bar is shown while the transfer
            // runs.
            webClient.DownloadFileAsync(new Uri(downloadLink), installPath, param);
            IsVisibleProgressBar = true;
        }

        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download is not reported as success: the dialog stays open, so the user
            // can try again or skip the version.
            if (e.Error != null)
            {
                IsVisibleProgressBar = false;
                MessageBox.Show(e.Error.Message);
                return;
            }

            // Reached only when no error was reported. The true result tells the opener that the
            // file is in place.
            Window currentWindow = (Window)e.UserState;
            currentWindow.DialogResult = true;
            currentWindow.Close();
        }

        /// <summary>
        /// Each event overwrites CurrentValue, and its change notification moves the bar.
        /// </summary>
        void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            CurrentValue = e.ProgressPercentage;
        }
        #endregion
    }
}
