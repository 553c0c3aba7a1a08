/*
 * Holds the editable font settings for a source and a destination dictionary, one sample word,
 * font family and font size per side, for a WPF window to bind to. Each property setter stores its
 * value and passes its own name to RaisePropertyChanged, and the constructor sets all eight values
 * through those setters. The SaveFontFamily command ends the dialog with a true result.
 */
using Torvitor.Model;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Torvitor.ViewModel
{
    public class FontViewModel : WorkspaceViewModel
    {
        #region Private members
        /// <summary>
        /// Backing fields, written only through their property setters, so every change raises a
        /// notification, including those made in the constructor.
        /// </summary>
        private string _sourceWord;
        private string _destWord;
        private FontFamily _sourceFontFamily;
        private FontFamily _destFontFamily;
        private double _sourceFontSize;
        private double _destFontSize;
        private string _sourceDictionary;
        private string _destDictionary;
        private RelayCommand _saveFontFamily;
        #endregion

        #region Properties

        public string SourceWord
        {
            get { return _sourceWord; }
            set
            {
                _sourceWord = value;
                RaisePropertyChanged("SourceWord");
            }
        }
        public string DestWord
        {
            get { return _destWord; }
            set
            {
                _destWord = value;
                RaisePropertyChanged("DestWord");
            }
        }

        public FontFamily SourceFontFamily
        {
            get { return _sourceFontFamily; }
            set
            {
                _sourceFontFamily = value;
                RaisePropertyChanged("SourceFontFamily");
            }
        }

        public FontFamily DestFontFamily
        {
            get { return _destFontFamily; }
            set
            {
                _destFontFamily = value;
                RaisePropertyChanged("DestFontFamily");
            }
        }

        public double SourceFontSize
        {
            get { return _sourceFontSize; }
            set
            {
                _sourceFontSize = value;
                RaisePropertyChanged("SourceFontSize");
            }
        }

        public double DestFontSize
        {
            get { return _destFontSize; }
            set
            {
                _destFontSize = value;
                RaisePropertyChanged("DestFontSize");
            }
        }

        public string SourceDictionary
        {
            get { return _sourceDictionary; }
            set
            {
                _sourceDictionary = value;
                RaisePropertyChanged("SourceDictionary");
            }
        }

        public string DestDictionary
        {
            get { return _destDictionary; }
            set
            {
                _destDictionary = value;
                RaisePropertyChanged("DestDictionary");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Assigns through the properties rather than the fields, so each value raises its
        /// notification; no argument is checked, so a null word, a null font family or a zero size
        /// is stored as given.
        /// </summary>
        public FontViewModel(string sourceDictionary,
            string destDictionary,
            string sourceWord,
            string destWord,
            FontFamily sourceFontFamily,
            FontFamily destFontFamily,
            double sourceFontSize,
            double destFontSize)
        {
            SourceDictionary = sourceDictionary;
            DestDictionary = destDictionary;

            SourceWord = sourceWord;
            DestWord = destWord;
            SourceFontFamily = sourceFontFamily;
            DestFontFamily = destFontFamily;
            SourceFontSize = sourceFontSize;
            DestFontSize = destFontSize;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Built on first read and cached in _saveFontFamily, so every binding gets the same
        /// instance; its can-execute predicate always returns true, so the command is never
        /// disabled.
        /// </summary>
        public ICommand SaveFontFamily
        {
            get
            {
                if (_saveFontFamily == null)
                {
                    _saveFontFamily = new RelayCommand(
                        (param) => Save(param),
                        param => true
                    );
                }

                return _saveFontFamily;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Expects the dialog window as the command parameter; any other object, or null, fails the
        /// type test and nothing happens.
        /// </summary>
        public void Save(object window)
        {
            if (window is Window)
            {
                Window currentWindow = (Window)window;
                // WPF accepts a DialogResult only on a window opened with ShowDialog and throws
                // otherwise; setting true makes ShowDialog return true to its caller.
                currentWindow.DialogResult = true;
                currentWindow.Close();
            }
        }
        #endregion
    }
}
