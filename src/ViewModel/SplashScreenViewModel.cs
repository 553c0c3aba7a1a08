/*
 * Supplies the splash screen: it loads the theme and logo on construction and holds progress-bar
 * values and messages that the startup code can set. Each setter stores its value and raises
 * change notification so bound controls update. The bar starts hidden, and the message starts as
 * the localized initializing text.
 */
using System.Windows.Media;

namespace Torvitor.ViewModel
{
    public class SplashScreenViewModel : WorkspaceViewModel
    {
        int _currentValue;
        int _maxValue;
        string _progressMessage;
        bool _isVisibleProgressBar;
        string _message;

        public SplashScreenViewModel()
        {
            base.LoadTheme();
            LoadLogo();
            IsVisibleProgressBar = false;
            Message = GetInterfaceWord("SplashScreen_Initializing");
        }

        #region Logo

        /// <summary>
        /// The getter calls LoadLogo on every read. The setter ignores its value and only raises
        /// the change, which makes bindings read the logo again.
        /// </summary>
        public ImageSource Logo
        {
            get
            {
                return LoadLogo();
            }
            set
            {
                RaisePropertyChanged("Logo");
            }
        }
        #endregion

        #region MaxValue

        /// <summary>
        /// Neither MaxValue nor CurrentValue is checked against the other.
        /// </summary>
        public int MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                RaisePropertyChanged("MaxValue");
            }
        }
        #endregion

        #region CurrentValue

        public int CurrentValue
        {
            get
            {
                return _currentValue;
            }
            set
            {
                _currentValue = value;
                RaisePropertyChanged("CurrentValue");
            }
        }
        #endregion

        #region ProgressMessage

        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }
            set
            {
                _progressMessage = value;
                RaisePropertyChanged("ProgressMessage");
            }
        }
        #endregion

        #region IsVisibleProgressBar

        public bool IsVisibleProgressBar
        {
            get
            {
                return _isVisibleProgressBar;
            }
            set
            {
                _isVisibleProgressBar = value;
                RaisePropertyChanged("IsVisibleProgressBar");
            }
        }
        #endregion

        #region Message

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }
        #endregion
    }
}
