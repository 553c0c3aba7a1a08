/*
 * Describes a word list for display: its file name, dictionary name, author, and word count both
 * as a number and as preformatted text. Each setter except DictionaryFileName raises
 * PropertyChanged with its property's name so bound views refresh.
 */
using System.ComponentModel;

namespace Torvitor.Util {
    public class WordlistInfo : INotifyPropertyChanged {

        string _dictionaryName;
        string authorName;
        int _wordsCount;
        string _wordsCountFormated;

        public WordlistInfo() { }

        /// <summary>
        /// Plain auto-property, so changing it raises no notification, unlike the other properties.
        /// </summary>
        public string DictionaryFileName { get; set; }

        public string DictionaryName {
            get { return _dictionaryName; }
            set {
                _dictionaryName = value;
                RaisePropertyChanged("DictionaryName");
            }
        }

        public string AuthorName {
            get { return authorName; }
            set {
                authorName = value;
                RaisePropertyChanged("AuthorName");
            }
        }

        public int WordsCount {
            get { return _wordsCount; }
            set {
                _wordsCount = value;
                RaisePropertyChanged("WordsCount");
            }
        }

        /// <summary>
        /// Set independently of WordsCount; nothing here keeps the two in step, so callers must
        /// update both.
        /// </summary>
        public string WordsCountFormated {
            get { return _wordsCountFormated; }
            set {
                _wordsCountFormated = value;
                RaisePropertyChanged("WordsCountFormated");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
