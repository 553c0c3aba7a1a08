/*
 * Backs the dictionary workspace. It adds word pairs to the repository's active dictionary, plays
 * recorded sounds for the selected record, and deletes, copies and pastes that record; it also
 * switches to the reverse dictionary. Each command is a RelayCommand created on first read of its
 * property and cached in a field. Every action reads DictionaryRepository.ActiveDictionary when it
 * runs, so it works on whichever dictionary is active at that moment. The add-words window is
 * bound to this same instance: typing OriginalWord looks up an existing translation, and
 * NextCommand saves the pair, raises the new-word count and may copy the pair into the loaded
 * practice list. Actions on the selected record use ActiveDictionary.RecordName and are gated by
 * CanExecute checks on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Torvitor.Dialogs;
using Torvitor.Model;
using Torvitor.View;

namespace Torvitor.ViewModel
{
    public class DictionaryViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Caching the command keeps a single instance, so the binding and any later read of the
        /// property share it.
        /// </summary>
        RelayCommand _addWordCommand;
        RelayCommand _openAddWordWindowCommand;
        RelayCommand _loadReverseDictionaryCommand;

        /// <summary>
        /// Holds the window most recently opened by OpenAddWordWindow; its DataContext is this
        /// instance, so its fields bind to OriginalWord, TranslatedWord and NewWords here.
        /// </summary>
        AddWordsWindow AddWordWindow;
        private string iconPath;

        string originalWord;
        string translatedWord;
        /// <summary>
        /// Backing field of NewWordsCount; writing it directly leaves the NewWords label unchanged.
        /// </summary>
        public int newWordsCount;
        bool addWordsToCurrentPracticeList;

        public DictionaryRepository DictionaryRepository { get; set; }
        /// <summary>
        /// Matches the text NewWordsCount builds for 0, so the label is right before any word is
        /// added.
        /// </summary>
        private string newWords = "New words: 0";

        /// <summary>
        /// The repository is stored, not copied, so later changes to its active dictionaries reach
        /// every command here.
        /// </summary>
        public DictionaryViewModel(DictionaryRepository dict)
        {
            DictionaryRepository = dict;
            this.Name = "Dictionary";
            this.IconPath= "../../Images/dictionaryIcon.png";
        }

        public string IconPath {
          get{return iconPath;}
          set
          {
              iconPath = value;
              RaisePropertyChanged("IconPath");
          }
        }

        /// <summary>
        /// Writing a word looks it up by exact key in the active dictionary and sets TranslatedWord
        /// to the stored translation, or to an empty string when there is none. A translation typed
        /// before the original word is therefore overwritten by this lookup.
        /// </summary>
        public string OriginalWord
        {
            get { return originalWord; }
            set
            {
                originalWord = value;
                // String == is an ordinal, case-sensitive comparison, so "Dog" does not find a
                // record keyed "dog".
                var record = DictionaryRepository.ActiveDictionary.DictionaryRecords.FirstOrDefault(x => x.Key == value);

                if (record != null)
                {
                    TranslatedWord = record.Value;

                }
                else
                {
                    TranslatedWord = string.Empty;
                }
                RaisePropertyChanged("OriginalWord");
            }
        }

        public string TranslatedWord
        {
            get { return translatedWord; }
            set
            {
                translatedWord = value;
                RaisePropertyChanged("TranslatedWord");
            }
        }
        public string NewWords
        {
            get { return newWords; }
            set
            {
                newWords = value;
                RaisePropertyChanged("NewWords");
            }
        }

        /// <summary>
        /// Setting the count rebuilds the label, e.g. 3 gives "New words: 3"; the NewWords setter
        /// already raises its change, so the extra raise repeats it.
        /// </summary>
        public int NewWordsCount
        {
            get { return newWordsCount; }
            set
            {
                newWordsCount = value;
                NewWords = "New words: " + newWordsCount.ToString();
                RaisePropertyChanged("NewWords");
            }
        }

        /// <summary>
        /// Read by NextWord to decide whether a newly added word also goes into the loaded practice
        /// list.
        /// </summary>
        public bool AddWordsToCurrentPracticeList
        {
            get
            {
                return addWordsToCurrentPracticeList;
            }
            set
            {
                addWordsToCurrentPracticeList = value;
                RaisePropertyChanged("AddWordsToCurrentPracticeList");
            }
        }

        public ICommand AddWordCommand
        {
            get
            {
                bool duplicated = false;
                // The out value from AddWord lands in a local that nothing reads, and the returned
                // bool is dropped; the command only needs AddWord's side effects.
                return _addWordCommand ?? (_addWordCommand = new RelayCommand(param => this.AddWord(out duplicated), param => this.CanAddWord));
            }
        }

        /// <summary>
        /// Returns false without touching the dictionary when either word is null or empty, and
        /// false when AddRecord rejects the pair. Only an accepted pair is saved. duplicated
        /// carries AddRecord's verdict and stays false on the early return.
        /// </summary>
        public bool AddWord(out bool duplicated)
        {
            duplicated = false;
            if (string.IsNullOrEmpty(OriginalWord) || string.IsNullOrEmpty(TranslatedWord))
            {
                return false;
            }

            var addedSuccessful = DictionaryRepository.ActiveDictionary.AddRecord(OriginalWord, TranslatedWord, out duplicated);
            if (!addedSuccessful) return false;

            // Both files are written after each addition, so the forward and reversed dictionaries
            // stay in step.
            DictionaryRepository.ActiveDictionary.SaveDictionary();
            DictionaryRepository.ActiveDictionary.SaveReversedDictionary();
            return true;
        }

        /// <summary>
        /// Only an empty string disables the command. Null differs from string.Empty, so before the
        /// first edit both fields are null and this returns true, leaving AddWord to reject the
        /// nulls.
        /// </summary>
        public bool CanAddWord
        {
            get
            {
                if (originalWord != string.Empty && translatedWord != string.Empty)
                {
                    return true;
                }

                return false;
            }
        }

        public ICommand OpenAddWordWindowCommand
        {
            get
            {
                return _openAddWordWindowCommand ?? (_openAddWordWindowCommand = new RelayCommand(param => this.
                                                                               OpenAddWordWindow(), param => this.CanOpenAddWordWindow));
            }
        }

        /// <summary>
        /// Opens a new modal add-words window unless an AddWordsWindow is the active window; an
        /// open but inactive one does not prevent a second. ShowDialog blocks until the window
        /// closes.
        /// </summary>
        public void OpenAddWordWindow()
        {
            bool windowAlreadyOpened = false;
            foreach (Window item in Application.Current.Windows)
            {
                if (item is AddWordsWindow && ((AddWordsWindow)item).IsActive)
                {
                    windowAlreadyOpened = true;
                    break;
                }
            }

            if (!windowAlreadyOpened)
            {
                AddWordWindow = new AddWordsWindow();
                AddWordWindow.DataContext = this;
                // The owner is set before ShowDialog, so the dialog belongs to the main window.
                AddWordWindow.Owner = Application.Current.MainWindow;
                AddWordWindow.ShowDialog();
            }
        }


        public bool CanOpenAddWordWindow
        {
            get
            {
                return true;
            }
        }

        ICommand _nextCommand;
        public ICommand NextCommand
        {
            get
            {
                // Always executable; AddWord decides whether anything happens.
                return _nextCommand ?? (_nextCommand = new RelayCommand(param => this.NextWord(), param => true));
            }
        }

        /// <summary>
        /// Adds the current pair. On success it counts it if it is not a duplicate, optionally
        /// copies it into the practice lists, and clears both fields for the next entry. On failure
        /// the typed words stay so they can be corrected.
        /// </summary>
        public void NextWord()
        {
            bool duplicated = false;
            var addedSuccessful = AddWord(out duplicated);
            if (addedSuccessful)
            {
                if (!duplicated)
                {
                    // A pair that AddRecord accepts but flags as duplicated is cleared like any
                    // other, yet it is neither counted nor copied to the practice lists.
                    NewWordsCount += 1;
                    // Only a loaded practice list, one with a name, takes the new word.
                    if (AddWordsToCurrentPracticeList && !string.IsNullOrEmpty(DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName))
                    {
                         // Reads back the record just added to get its Guid, so the three practice
                         // copies share the identity of the dictionary record.
                         var record = DictionaryRepository.ActiveDictionary.DictionaryRecords.FirstOrDefault(x => x.Key == OriginalWord);
                        if (record != null)
                        {
                            // The pair goes into three collections, but only
                            // ActivePracticeDictionary is saved, under its current name.
                            DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Add(new Util.DictionaryRecord(OriginalWord, TranslatedWord, record.Guid));
                            DictionaryRepository.ActivePracticeListDictionary.DictionaryRecords.Add(new Util.DictionaryRecord(OriginalWord, TranslatedWord, record.Guid));
                            DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Add(new Util.DictionaryRecord(OriginalWord, TranslatedWord, record.Guid));
                            DictionaryRepository.ActivePracticeDictionary.SaveDictionaryAsPracticeList(DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName);
                        }
                    }
                }
                // TranslatedWord is cleared first. Setting OriginalWord to "" then runs its
                // lookup, which sets TranslatedWord again, to an empty string unless a record has
                // an empty key.
                TranslatedWord = string.Empty;
                OriginalWord = string.Empty;
            }
        }

        public ICommand LoadReverseDictionaryCommand
        {
            get
            {
                return _loadReverseDictionaryCommand ?? (_loadReverseDictionaryCommand = new RelayCommand(param => this.LoadReverseDictionary(param), param => this.CanLoadReverseDictionary));
            }
        }

        /// <summary>
        /// param must be the DictionariesView the command is bound from; any other object makes the
        /// cast throw. The reverse dictionary is activated first, so the practice-list refresh, the
        /// main window's selection of the first practice lists and the list reset all run against
        /// it.
        /// </summary>
        public void LoadReverseDictionary(object param)
        {
            DictionariesView dictionariesView = (DictionariesView)param;
            this.DictionaryRepository.SetActiveReverseDictionary();
            this.DictionaryRepository.SetActivePracticeListDictionary();
            ((MainWindowViewModel)Window.GetWindow(dictionariesView).DataContext).SelectFirstPracticeLists();
            dictionariesView.ResetListView();
        }

        /// <summary>
        /// Enabled only while the active dictionary has a reverse dictionary.
        /// </summary>
        public bool CanLoadReverseDictionary
        {
            get
            {
                if (this.DictionaryRepository.ActiveDictionary.ReverseDictionary != null)
                {
                    return true;
                }

                return false;
            }
        }

        #region Sound

        ICommand _playSoundSourceWordCommand;
        public ICommand PlaySoundSourceWordCommand
        {
            get
            {
                return _playSoundSourceWordCommand ?? (_playSoundSourceWordCommand = new RelayCommand(param => this.PlaySoundSourceWord(), param => this.IsPlaySoundSourceWordVisible));
            }
        }

        /// <summary>
        /// SoundPlayer.Play returns without waiting for the sound to end, so the UI stays
        /// responsive.
        /// </summary>
        public void PlaySoundSourceWord()
        {
            // The sound path is CommonApplicationData\Torvitor\sounds\<LanguageFrom>\<cleaned
            // word>.wav. It must stay identical to the one built in IsPlaySoundSourceWordVisible,
            // which is the only existence check.
            if (DictionaryRepository.ActiveDictionary.RecordName != null)
            {
                string word = DictionaryRepository.ActiveDictionary.RecordName.Key;
                var appDataCommonFolderPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Torvitor");
                var soundsFolderPath = Path.Combine(appDataCommonFolderPath, "sounds");
                var langFolderPath = Path.Combine(soundsFolderPath, DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageFrom);
                var playSound = Path.Combine(langFolderPath, string.Format("{0}.wav", GetFilenameWithoutSpecialChars(word)));
                var player = new System.Media.SoundPlayer(playSound);
                player.Play();
            }
        }

        /// <summary>
        /// True only when a record is selected and the wav file for its key exists in the
        /// source-language folder. For example, key "dog" with LanguageFrom "English" checks
        /// ...\Torvitor\sounds\English\dog.wav, provided GetFilenameWithoutSpecialChars leaves
        /// "dog" unchanged.
        /// </summary>
        public bool IsPlaySoundSourceWordVisible
        {
            get
            {
                if (DictionaryRepository.ActiveDictionary.RecordName == null)
                {
                    return false;
                }
                string word = DictionaryRepository.ActiveDictionary.RecordName.Key;
                var appDataCommonFolderPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Torvitor");
                var soundsFolderPath = Path.Combine(appDataCommonFolderPath, "sounds");
                var langFolderPath = Path.Combine(soundsFolderPath, DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageFrom);
                var playSound = Path.Combine(langFolderPath, string.Format("{0}.wav", GetFilenameWithoutSpecialChars(word)));
                return File.Exists(playSound);
            }
        }

        ICommand _playSoundDestWordsCommand;
        public ICommand PlaySoundDestWordsCommand
        {
            get
            {
                return _playSoundDestWordsCommand ?? (_playSoundDestWordsCommand = new RelayCommand(param => this.PlaySoundDestWords(), param => this.IsPlaySoundDestWordsVisible));
            }
        }

        /// <summary>
        /// A translation may hold several words separated by commas, and each piece is trimmed:
        /// "hound, dog" plays hound.wav and then dog.wav from the target-language folder. A new
        /// thread plays them with PlaySync, so they run one after another without blocking the UI;
        /// a piece with no file is skipped.
        /// </summary>
        public void PlaySoundDestWords()
        {
            if (DictionaryRepository.ActiveDictionary.RecordName != null)
            {
                string words = DictionaryRepository.ActiveDictionary.RecordName.Value;
                var wordsSplited = words.Split(',').Select(x => x.Trim());

                Thread playSoundThread = new Thread(() =>
                {

                    foreach (var word in wordsSplited)
                    {
                        var appDataCommonFolderPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Torvitor");
                        var soundsFolderPath = Path.Combine(appDataCommonFolderPath, "sounds");
                        var langFolderPath = Path.Combine(soundsFolderPath, DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageTo);
                        var playSound = Path.Combine(langFolderPath, string.Format("{0}.wav", GetFilenameWithoutSpecialChars(word)));

                        if (File.Exists(playSound))
                        {
                            var player = new System.Media.SoundPlayer(playSound);
                            player.PlaySync();
                        }
                    }
                });

                playSoundThread.Start();
            }
        }

        /// <summary>
        /// Enabled when at least one comma-separated piece of the translation has a wav file;
        /// PlaySoundDestWords then plays only the pieces whose files exist.
        /// </summary>
        public bool IsPlaySoundDestWordsVisible
        {
            get
            {
                if (DictionaryRepository.ActiveDictionary.RecordName == null)
                {
                    return false;
                }
                string words = DictionaryRepository.ActiveDictionary.RecordName.Value;
                var wordsSplited = words.Split(',').Select(x => x.Trim());

                foreach (var word in wordsSplited)
                {
                    var appDataCommonFolderPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Torvitor");
                    var soundsFolderPath = Path.Combine(appDataCommonFolderPath, "sounds");
                    var langFolderPath = Path.Combine(soundsFolderPath, DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageTo);
                    var playSound = Path.Combine(langFolderPath, string.Format("{0}.wav", GetFilenameWithoutSpecialChars(word)));
                    if (File.Exists(playSound))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion //Sound

        #region DeleteRecordCommand

        ICommand _deleteRecordCommand;
        public ICommand DeleteRecordCommand
        {
            get
            {
                return _deleteRecordCommand ?? (_deleteRecordCommand = new RelayCommand(param => this.DeleteRecord(), param => DictionaryRepository.ActiveDictionary.RecordName != null));
            }
        }

        /// <summary>
        /// Requires a selected record: the command can run only while one is selected.
        /// </summary>
        public void DeleteRecord()
        {
            // Nothing changes unless the user answers Yes.
            if (MessageBox.Show(GetInterfaceWord("ConfirmationMessage_DeleteRecord"), GetInterfaceWord("ConfirmationMessageTitle_DeleteRecord"), MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
            {
                // DeleteRecord receives a new record built from the selected one's key, value and
                // Guid, not RecordName itself.
                var recordToDelete = new Util.DictionaryRecord(DictionaryRepository.ActiveDictionary.RecordName.Key, DictionaryRepository.ActiveDictionary.RecordName.Value, DictionaryRepository.ActiveDictionary.RecordName.Guid);
                DictionaryRepository.ActiveDictionary.DeleteRecord(recordToDelete);
                // Both files are saved, as in AddWord.
                DictionaryRepository.ActiveDictionary.SaveDictionary();
                DictionaryRepository.ActiveDictionary.SaveReversedDictionary();
                // Assigning RecordNameFilter its own value runs its setter again once the record
                // is gone.
                DictionaryRepository.ActiveDictionary.RecordNameFilter = DictionaryRepository.ActiveDictionary.RecordNameFilter;
            }
        }
        #endregion //DeleteRecordCommand

        #region PasteCommands

        ICommand _pasteSourceWordCommand;
        public ICommand PasteSourceWordCommand
        {
            get
            {
                return _pasteSourceWordCommand ?? (_pasteSourceWordCommand = new RelayCommand(param => this.PasteSourceWord(param), param => true));
            }
        }

        /// <summary>
        /// Replaces the selected record's key in place with the clipboard text and marks the
        /// dictionary changed; nothing is saved here, and param is unused. It does nothing if the
        /// clipboard holds no text or no record is selected.
        /// </summary>
        public void PasteSourceWord(object param)
        {
            if (Clipboard.ContainsText())
            {
                if (DictionaryRepository.ActiveDictionary.RecordName != null)
                {
                    DictionaryRepository.ActiveDictionary.RecordName.Key = Clipboard.GetText();
                    DictionaryRepository.ActiveDictionary.DictionaryChanged = true;
                }
            }
        }
        ICommand _pasteDestWordsCommand;
        public ICommand PasteDestWordsCommand
        {
            get
            {
                return _pasteDestWordsCommand ?? (_pasteDestWordsCommand = new RelayCommand(param => this.PasteDestWords(), param => true));
            }
        }

        /// <summary>
        /// Works like PasteSourceWord but on the translation. The pasted text is kept as is, so any
        /// commas in it split it into separate words for the sound commands.
        /// </summary>
        public void PasteDestWords()
        {
            if (Clipboard.ContainsText())
            {
                if (DictionaryRepository.ActiveDictionary.RecordName != null)
                {
                    DictionaryRepository.ActiveDictionary.RecordName.Value = Clipboard.GetText();
                    DictionaryRepository.ActiveDictionary.DictionaryChanged = true;
                }
            }
        }
        #endregion //PasteCommands

        #region CopyCommands

        ICommand _copyDestWordsCommand;
        public ICommand CopyDestWordsCommand
        {
            get
            {
                return _copyDestWordsCommand ?? (_copyDestWordsCommand = new RelayCommand(param => this.CopyDestWords(), param => DictionaryRepository.ActiveDictionary.RecordName != null));
            }
        }

        public void CopyDestWords()
        {
            // Requires a selected record, which the command's CanExecute ensures. Clipboard.SetText
            // throws on null text.
            Clipboard.SetText(DictionaryRepository.ActiveDictionary.RecordName.Value);
        }

        ICommand _copySourceWordCommand;
        public ICommand CopySourceWordCommand
        {
            get
            {
                return _copySourceWordCommand ?? (_copySourceWordCommand = new RelayCommand(param => this.CopySourceWord(), param => DictionaryRepository.ActiveDictionary.RecordName != null));
            }
        }

        /// <summary>
        /// Same precondition and null rule as CopyDestWords, applied to the key.
        /// </summary>
        public void CopySourceWord()
        {
            Clipboard.SetText(DictionaryRepository.ActiveDictionary.RecordName.Key);
        }

        #endregion //CopyCommands
    }
}
