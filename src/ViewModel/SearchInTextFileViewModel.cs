/*
 * Shows text from a .txt file or from the clipboard beside a private copy of a dictionary. Text is
 * stored in FileContent, which notifies the view, and each new text clears the copy's
 * RecordNameFilter so the list starts unfiltered. Both commands can always execute.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using Torvitor.Model;
using Microsoft.Win32;

namespace Torvitor.ViewModel
{
    public class SearchInTextFileViewModel : WorkspaceViewModel
    {
        #region Fields
        ICommand _openFileCommand;
        string _fileContent;
        ICommand _pasteCommand;
        #endregion

        #region Constructor

        public TorvitorDictionary Dictionary { get; set; }

        /// <summary>
        /// Works on a new TorvitorDictionary filled via Clone, so filter changes made here land on
        /// this instance, not on the one passed in.
        /// </summary>
        public SearchInTextFileViewModel(TorvitorDictionary dictionary)
        {
            Dictionary = new TorvitorDictionary();
            Dictionary.Clone(dictionary);
            // The filter on the copy starts empty before any text is loaded.
            Dictionary.RecordNameFilter = string.Empty;
        }
        #endregion
        #region OpenFileCommand

        public ICommand OpenFileCommand
        {
            get
            {
                return _openFileCommand ?? (_openFileCommand = new RelayCommand(param => this.OpenFile(), param =>                                                                      true));
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the current text and filter as they are. The file is opened
        /// read-only with FileShare.Read, so other programs may read it but not write it while it
        /// is being read. StreamReader uses a byte order mark to choose the encoding and reads
        /// UTF-8 otherwise.
        /// </summary>
        public void OpenFile()
        {
            var dialog = new OpenFileDialog();
            // Only .txt files are listed in the dialog.
            dialog.Filter = "Text files (*.txt)|*.txt";
            dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (dialog.ShowDialog() == true)
            {
                using (StreamReader reader = new StreamReader(new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    FileContent = reader.ReadToEnd();
                }
                Dictionary.RecordNameFilter = string.Empty;
            }
        }

        #endregion //OpenFileCommand

        #region FileContent
        public string FileContent
        {
            get { return _fileContent; }
            set
            {
                _fileContent = value;
                RaisePropertyChanged("FileContent");
            }
        }
        #endregion

        #region PasteCommand

        public ICommand PasteCommand
        {
            get
            {
                return _pasteCommand ?? (_pasteCommand = new RelayCommand(param => this.PasteFromClipboard(), param => true));
            }
        }

        /// <summary>
        /// If the clipboard holds no text, the current text and filter stay unchanged.
        /// </summary>
        public void PasteFromClipboard()
        {
            if (Clipboard.ContainsText())
            {
                FileContent = Clipboard.GetText();
                Dictionary.RecordNameFilter = string.Empty;
            }
        }

        #endregion // PasteCommand
    }
}
