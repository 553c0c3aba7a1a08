/*
 * Drives the main window. At construction it applies the stored settings from
 * Configuration.Instance, loads the interface languages and sets the shared Common values, and
 * when the window closes it writes those settings back. LoadDictionariesAndPracticeLists builds
 * one DictionaryRepository and shares it with the dictionary, practice-list and practice view
 * models. Before that, it reverses any dictionary that lacks a reverse copy and reports progress
 * to the splash screen. The ICommand properties each lazily create a RelayCommand that opens a
 * modal dialog or acts on the repository's ActiveDictionary. SplashScreenViewModel must be
 * assigned before LoadDictionariesAndPracticeLists runs, and that method must have run before any
 * command that touches the repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Torvitor.Dialogs;
using Torvitor.Model;
using Torvitor.Util;
using JHVirtualKeyboard;
using Microsoft.Win32;

namespace Torvitor.ViewModel
{
    public class MainWindowViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Progress callbacks handed to DictionaryRepository.ReverseDictionary: the step maximum,
        /// the current step and a status text. They are built in the constructor but read
        /// SplashScreenViewModel only when invoked, so that property may be assigned after
        /// construction but must be set before any reversal runs.
        /// </summary>
        private Action<int> _max;
        private Action<int> _progress;
        private Action<string> _message;
        /// <summary>
        /// Holds the open create-dictionary dialog so CreateAnEmptyDictionary can close it after a
        /// successful creation. It stays null until OpenCreateAnEmptyDictionaryDialog runs.
        /// </summary>
        private CreateAnEmptyDictionaryWindow _emptyDictWindow;

        /// <summary>
        /// Starting from an empty delegate lets the AutomaticClipboardSearch setter raise the event
        /// without a null check. The custom add and remove only combine handlers with it, so the
        /// empty delegate always stays in the chain.
        /// </summary>
        private EventHandler _clipboardMonitorStarting = delegate { };
        public event EventHandler ClipboardMonitorStarting
        {
            add { _clipboardMonitorStarting += value; }
            remove { _clipboardMonitorStarting -= value; }
        }

        /// <summary>
        /// Paired with ClipboardMonitorStarting and built the same way; it is raised on every
        /// assignment of false to AutomaticClipboardSearch, even when the value was already false.
        /// </summary>
        private EventHandler _clipboardMonitorStopping = delegate { };
        public event EventHandler ClipboardMonitorStopping
        {
            add { _clipboardMonitorStopping += value; }
            remove { _clipboardMonitorStopping -= value; }
        }

        /// <summary>
        /// Starts true so the automatic-mode item shows as checked before
        /// LoadDictionariesAndPracticeLists reads the stored practice mode.
        /// </summary>
        private bool _automaticModeChecked = true;
        
        public DictionaryViewModel DictionaryViewModel { get; set; }
        public PracticeListsViewModel PracticeListsViewModel { get; set; }
        public PracticeViewModel PracticeViewModel { get; set; }
        public DictionaryRepository DictionaryRepository { get; set; }
        public SplashScreenViewModel SplashScreenViewModel { get; set; }
        public ObservableCollection<string> LanguageFromList { get; set; }
        public ObservableCollection<string> LanguageToList { get; set; }

        private bool _automaticClipboardSearch;
        private string _selectedLanguageFrom;
        private string _selectedLanguageTo;
        private string _authorName;
        private WindowState _windowState;

        public MainWindowViewModel()
        {
            // LoadConfiguration below runs inside the constructor, so the AutomaticClipboardSearch
            // setter already raises a monitor event before any outside handler can be attached.
            // Code that subscribes afterwards sees no event for the stored value and must read the
            // property itself.
            _max = s =>
            {
                SplashScreenViewModel.MaxValue = s;
            };
            _progress = s =>
            {
                SplashScreenViewModel.CurrentValue = s;
            };
            _message = s =>
            {
                SplashScreenViewModel.ProgressMessage = s;
            };

            LoadConfiguration();
        }

        public string SelectedLanguageFrom
        {
            get { return _selectedLanguageFrom; }
            set
            {
                _selectedLanguageFrom = value;
                RaisePropertyChanged("SelectedLanguageFrom");
            }
        }

        public string SelectedLanguageTo
        {
            get { return _selectedLanguageTo; }
            set
            {
                _selectedLanguageTo = value;
                RaisePropertyChanged("SelectedLanguageTo");
            }
        }

        /// <summary>
        /// Written into both the forward and the reverse info of a newly created dictionary. Unlike
        /// the two language selections it is not cleared after creation, so it carries over to the
        /// next one.
        /// </summary>
        public string AuthorName
        {
            get { return _authorName; }
            set
            {
                _authorName = value;
                RaisePropertyChanged("AuthorName");
            }
        }

        /// <summary>
        /// Taken from the configuration at construction and written back by SaveConfiguration when
        /// the window closes.
        /// </summary>
        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                _windowState = value;
                RaisePropertyChanged("WindowState");
            }
        }

        /// <summary>
        /// Returns false after showing a notice when the repository holds no dictionaries. In that
        /// case the three child view models exist, but LanguageFromList, LanguageToList and the
        /// practice mode are left unset. When some dictionary lacks its reverse copy, each such
        /// dictionary is reversed with the splash callbacks, and the repository is then built again
        /// from scratch after all reversals.
        /// </summary>
        public bool LoadDictionariesAndPracticeLists()
        {
            DictionaryRepository = new DictionaryRepository(GetInterfaceWord("Practice_DefaultPracticeList"));

            if (DictionaryRepository.HasDictionariesToReverse)
            {
                SplashScreenViewModel.IsVisibleProgressBar = true;

                // Only dictionaries whose HasReverseDictionary is false are reversed. For example,
                // with three dictionaries of which one lacks a reverse, the loop runs once and
                // CurrentValue rises by one on top of whatever the callbacks set.
                foreach (var dictionary in DictionaryRepository.Dictionaries.Where(x => !x.HasReverseDictionary))
                {
                    DictionaryRepository.ReverseDictionary(dictionary, _progress, _max, _message);
                    SplashScreenViewModel.CurrentValue += 1;
                }

                DictionaryRepository = new DictionaryRepository(GetInterfaceWord("Practice_DefaultPracticeList"));
            }

            // All three child view models receive the same repository instance, so a change of
            // active dictionary made through one is seen by the others. The practice-list view
            // model also gets a direct reference to the practice view model.
            DictionaryViewModel = new DictionaryViewModel(DictionaryRepository);
            PracticeListsViewModel = new PracticeListsViewModel(DictionaryRepository);
            PracticeViewModel = new PracticeViewModel(DictionaryRepository);
            PracticeListsViewModel.PracticeViewModel = PracticeViewModel;

            if (DictionaryRepository.Dictionaries.Count == 0)
            {
                MessageBox.Show(GetInterfaceWord("InfoMessage_NoDictionaries"), GetInterfaceWord("InfoMessageTitle_NoDictionaries"),
                    MessageBoxButton.OK, MessageBoxImage.Information);

                return false;
            }

            LanguageFromList = new ObservableCollection<string>();
            LanguageToList = new ObservableCollection<string>();

            LoadCreateEmptyDictionaryLanguageLists();

            // The stored mode is passed to the practice view model unchanged, but only the exact
            // strings AUTOMATIC and INTERACTIVE tick a menu item, so any other stored text leaves
            // both unticked. With no stored mode, automatic is used and InteractiveModeChecked
            // keeps its current value.
            if (!string.IsNullOrEmpty(Configuration.Instance.PracticeMode))
            {
                PracticeViewModel.PracticeMode = Configuration.Instance.PracticeMode;

                AutomaticModeChecked = Configuration.Instance.PracticeMode == "AUTOMATIC";
                InteractiveModeChecked = Configuration.Instance.PracticeMode == "INTERACTIVE";
            }
            else
            {
                PracticeViewModel.PracticeMode = "AUTOMATIC";

                AutomaticModeChecked = true;
            }

            return true;
        }

        /// <summary>
        /// Selects the first practice list of the active direction on both practice screens, after
        /// another dictionary or direction was made active.
        /// </summary>
        public void SelectFirstPracticeLists()
        {
            // ActivePracticeLists must hold at least one entry here, because its first entry's
            // DictionaryName is read before any check.
            PracticeListsViewModel.SelectedPracticeListName = DictionaryRepository.ActivePracticeLists[0].DictionaryName;

            // OriginalWord is cleared first, so it stays empty when the start dictionary has no
            // records; otherwise it becomes the first record's Key. TranslatedWord is cleared in
            // every case.
            PracticeViewModel.OriginalWord = String.Empty;

            if (DictionaryRepository.ActivePracticeLists.Any())
            {
                PracticeViewModel.SelectedPracticeListName = DictionaryRepository.ActivePracticeLists[0].DictionaryName;
                if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Any())
                {
                    PracticeViewModel.OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[0].Key;
                }
            }

            PracticeViewModel.TranslatedWord = String.Empty;
        }

        /// <summary>
        /// Only persists the settings and leaves e.Cancel untouched, so this handler never stops
        /// the window from closing.
        /// </summary>
        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            SaveConfiguration();
        }

        /// <summary>
        /// Every assignment raises one of the two monitor events, even when the value does not
        /// change. The event fires before PropertyChanged notifies the bindings.
        /// </summary>
        public bool AutomaticClipboardSearch
        {
            get { return _automaticClipboardSearch; }
            set
            {
                _automaticClipboardSearch = value;

                if (value)
                {
                    _clipboardMonitorStarting(this, EventArgs.Empty);
                }
                else
                {
                    _clipboardMonitorStopping(this, EventArgs.Empty);
                }

                RaisePropertyChanged("AutomaticClipboardSearch");
            }
        }

        /// <summary>
        /// Applies the clipboard text unchanged as RecordNameFilter on whichever dictionary is
        /// active at the moment of the call.
        /// </summary>
        public void SearchFromClipboard(string text)
        {
            DictionaryRepository.ActiveDictionary.RecordNameFilter = text;
        }

        /// <summary>
        /// Applies the settings in a fixed order: window state and always-on-top, clipboard
        /// monitoring (which raises a monitor event), font size and virtual keyboard layout, then
        /// the interface languages, the logo and the theme.
        /// </summary>
        private void LoadConfiguration()
        {
            WindowState = Configuration.Instance.WindowState;
            Common.AlwaysOnTop = Configuration.Instance.AlwaysOnTop;

            AutomaticClipboardSearch = Configuration.Instance.MonitorClipboard;

            Common.FontSize = Configuration.Instance.FontSize;

            // Enum.Parse is case-sensitive here and throws ArgumentException when the stored
            // keyboard name is empty or is not a WhichKeyboardLayout member. That exception would
            // fail the constructor.
            VirtualKeyboard.LastKeyboardLayoutWasSetTo =
                (WhichKeyboardLayout)System.Enum.Parse(typeof(WhichKeyboardLayout), Configuration.Instance.ActiveVirtualKeyboard);

            LoadLanguageList();

            LoadLogo();

            LoadTheme();
        }

        /// <summary>
        /// PracticeViewModel is null until LoadDictionariesAndPracticeLists has run, and the active
        /// language may be missing; in either case the previously stored value stays in the
        /// configuration. Save is called last, so all fields set above are written together.
        /// </summary>
        private void SaveConfiguration()
        {
            Configuration.Instance.MonitorClipboard = AutomaticClipboardSearch;

            if (AvailableLanguages != null)
            {
                var activeLanguage = AvailableLanguages.FirstOrDefault(x => x.IsActive);

                if (activeLanguage != null)
                {
                    Configuration.Instance.ActiveInterfaceLanguage = activeLanguage.Code;
                }
            }

            Configuration.Instance.AlwaysOnTop = Common.AlwaysOnTop;

            if (PracticeViewModel != null)
            {
                Configuration.Instance.PracticeMode = PracticeViewModel.PracticeMode;
            }

            // The four theme colours are stored as their ToString text.
            Configuration.Instance.BackgroundColor = Common.BackgroundColor.ToString();
            Configuration.Instance.ContentBackgroundColor = Common.ContentBackgroundColor.ToString();
            Configuration.Instance.DarkFontColor = Common.DarkFontColor.ToString();
            Configuration.Instance.LightFontColor = Common.LightFontColor.ToString();

            Configuration.Instance.FontSize = Common.FontSize;

            Configuration.Instance.WindowState = WindowState;

            Configuration.Instance.ActiveVirtualKeyboard = VirtualKeyboard.LastKeyboardLayoutWasSetTo.ToString();

            Configuration.Instance.Save();
        }

        /// <summary>
        /// Reads languages.xml and loads one interface file per listed code: code "EN" loads
        /// torvitor_en.xml from the same langs folder. The language whose code equals the stored
        /// ActiveInterfaceLanguage exactly, case included, is marked active.
        /// </summary>
        private void LoadLanguageList()
        {
            // The list is replaced rather than appended to, so each call starts with no languages.
            AvailableLanguages = new List<UILanguage>();

            // The language files are looked up under the machine-wide CommonApplicationData
            // folder, in a langs subfolder of the application's folder, not next to the
            // executable.
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var appDir = Path.Combine(appDataFolder, "Torvitor");
            var langFolderPath = Path.Combine(appDir, "langs");

            if (Directory.Exists(langFolderPath))
            {
                var langFilePath = Path.Combine(langFolderPath, "languages.xml");
                
                if (!File.Exists(langFilePath))
                {
                    MessageBox.Show("The interface language has not been installed properly. Please reinstall the application.",
                        "No interface language installed", MessageBoxButton.OK, MessageBoxImage.Information);

                    Application.Current.Shutdown();
                    return;
                }

                // FileShare.ReadWrite lets the index be opened even while another process has it
                // open for writing. Setting XmlResolver to null keeps the parser from fetching any
                // external DTD or entity that the file names.
                using (var stream = new FileStream(langFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(stream);

                    foreach (XmlNode node in xmlDocument.DocumentElement)
                    {
                        var langCode = node.Attributes["code"];

                        if (langCode != null && !string.IsNullOrEmpty(langCode.Value))
                        {
                            // Any failure while loading one language, such as a missing or
                            // malformed interface file, is swallowed. That language is simply left
                            // out, and the loop goes on with the next entry.
                            try
                            {
                                // Load languages
                                var interfaceLanguageDocument = new XmlDocument();
                                interfaceLanguageDocument.XmlResolver = null;
                                using (var interfaceLanguageFile = File.Open(Path.Combine(langFolderPath, string.Format("torvitor_{0}.xml", langCode.Value.ToLower())), FileMode.Open))
                                {
                                    interfaceLanguageDocument.Load(interfaceLanguageFile);
                                }

                                // Create UI languages for our application
                                var uiLanguage = new UILanguage();
                                // If several entries carry the stored code, Common.Language ends
                                // up as the last of them. If none does, this method never assigns
                                // Common.Language.
                                uiLanguage.LoadLanguageData(node.InnerText, langCode.Value, interfaceLanguageDocument.DocumentElement,
                                                            langCode.Value == Configuration.Instance.ActiveInterfaceLanguage);

                                AvailableLanguages.Add(uiLanguage);

                                if (uiLanguage.IsActive)
                                {
                                    Common.Language = uiLanguage;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("The interface language has not been installed properly. Please reinstall the application.",
                        "No interface language installed", MessageBoxButton.OK, MessageBoxImage.Information);

                Application.Current.Shutdown();
            }

            // Runs after either branch, so an index that exists but yields no loadable language is
            // treated like a missing install.
            if (AvailableLanguages.Count == 0)
            {
                MessageBox.Show("The interface language has not been installed properly. Please reinstall the application.",
                        "No interface language installed", MessageBoxButton.OK, MessageBoxImage.Information);

                Application.Current.Shutdown();
            }
        }

        #region AddDictionaryCommand

        private RelayCommand _addDictionaryCommand;

        public ICommand AddDictionaryCommand
        {
            get
            {
                // Created on first read and cached, like every command property here, so the view
                // always binds to the same RelayCommand instance.
                if (_addDictionaryCommand == null)
                {
                    _addDictionaryCommand =
                        new RelayCommand(param => AddDictionary(),
                                         param => CanAddDictionary);
                }

                return _addDictionaryCommand;
            }
        }

        #endregion

        /// <summary>
        /// Copies the chosen list into CommonApplicationData\Torvitor\dicts, creating the folder
        /// when needed, and overwrites a stored file of the same name. The repository then
        /// registers it by its bare file name.
        /// </summary>
        public void AddDictionary()
        {
            var openFileDialog = new OpenFileDialog();

            openFileDialog.DefaultExt = ".bin";
            openFileDialog.Filter = "Torvitor Wordlist (.flg)|*.flg";

            // If the user cancels, ShowDialog returns false or null and nothing is copied or
            // registered.
            var result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // FileName is the full source path; SafeFileName, used for the copy and the
                // registration, is the bare name. A pick of C:\lists\a.flg is therefore stored as
                // a.flg in the dicts folder.
                string fileName = openFileDialog.FileName;

                var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var appDir = Path.Combine(appDataFolder, "Torvitor");

                var appDataDirInfo = new DirectoryInfo(appDir);

                if (!Directory.Exists(Path.Combine(appDir, "dicts")))
                {
                    Directory.CreateDirectory(Path.Combine(appDir, "dicts"));
                }

                // The step above guarantees the dicts folder exists, so this lookup finds exactly
                // that folder and yields its full path.
                if (appDataDirInfo.GetDirectories("dicts").Length == 1)
                {
                    string destFileName = Path.Combine(appDataDirInfo.GetDirectories("dicts")[0].FullName, openFileDialog.SafeFileName);
                    File.Copy(fileName, destFileName, true);

                    // The reversed copy is built now, as at start, so the new dictionary never
                    // borrows the previously active one's reverse dictionary.
                    DictionaryRepository.ReverseDictionary(new DictionaryInfo(openFileDialog.SafeFileName), _progress, _max, _message);
                    DictionaryRepository.AddDictionary(openFileDialog.SafeFileName, true);
                }
            }

        }

        public bool CanAddDictionary
        {
            // Always true, so the add command is never disabled.
            get { return true; }
        }
        #region FontCommand

        private RelayCommand _fontCommand;

        public ICommand FontCommand
        {
            get
            {
                if (_fontCommand == null)
                {
                    _fontCommand =
                        new RelayCommand(param => OpenFontDialog(),
                                         param => true);
                }

                return _fontCommand;
            }
        }

        #endregion

        public void OpenFontDialog()
        {
            var fontWindow = new FontWindow();

            // The preview shows one randomly chosen record. With 40 records, Next(40) picks an
            // index from 0 to 39; an empty dictionary passes null for both key and value.
            DictionaryRecord sampleRecord = null;
            int recordsCount = DictionaryRepository.ActiveDictionary.DictionaryRecords.Count;

            if (recordsCount > 0)
            {
                var random = new Random();
                int recordIndex = random.Next(recordsCount);
                sampleRecord = DictionaryRepository.ActiveDictionary.DictionaryRecords[recordIndex];
            }

            // ActiveDictionary must have its ReverseDictionary set, because a confirmed choice is
            // written to both.
            var activeDictionary = DictionaryRepository.ActiveDictionary;

            var fontViewModel = new FontViewModel(activeDictionary.DictionaryInfo.LanguageFrom, activeDictionary.DictionaryInfo.LanguageTo,
                                                  sampleRecord != null ? sampleRecord.Key : null,
                                                  sampleRecord != null ? sampleRecord.Value : null,
                                                  activeDictionary.DictionaryInfo.SourceFontFamily, activeDictionary.DictionaryInfo.DestFontFamily,
                                                  activeDictionary.DictionaryInfo.SourceFontSize, activeDictionary.DictionaryInfo.DestFontSize);

            fontWindow.DataContext = fontViewModel;
            fontWindow.Owner = Application.Current.MainWindow;

            if (fontWindow.ShowDialog() == true)
            {
                DictionaryRepository.ActiveDictionary.DictionaryInfo.SourceFontFamily = fontViewModel.SourceFontFamily;
                DictionaryRepository.ActiveDictionary.DictionaryInfo.SourceFontSize = fontViewModel.SourceFontSize;
                DictionaryRepository.ActiveDictionary.DictionaryInfo.DestFontFamily = fontViewModel.DestFontFamily;
                DictionaryRepository.ActiveDictionary.DictionaryInfo.DestFontSize = fontViewModel.DestFontSize;

                // The reverse dictionary translates the other way, so its source font is the
                // forward destination font and vice versa. A forward SourceFontSize of 12 and
                // DestFontSize of 16 gives a reverse SourceFontSize of 16 and DestFontSize of 12.
                DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.SourceFontFamily = fontViewModel.DestFontFamily;
                DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.SourceFontSize = fontViewModel.DestFontSize;
                DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.DestFontFamily = fontViewModel.SourceFontFamily;
                DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.DestFontSize = fontViewModel.SourceFontSize;

                // Both files are saved only on OK; closing the dialog any other way leaves both
                // dictionaries and their files untouched.
                DictionaryRepository.ActiveDictionary.SaveDictionary();
                DictionaryRepository.ActiveDictionary.SaveReversedDictionary();
            }
        }

        private ICommand _themeCommand;

        public ICommand ThemeCommand
        {
            get
            {
                if (_themeCommand == null)
                {
                    _themeCommand =
                        new RelayCommand(param => Theme(),
                                         param => true);
                }

                return _themeCommand;
            }
        }

        /// <summary>
        /// Opens the theme dialog modally with a fresh ThemeViewModel; this method does nothing
        /// with the dialog's result.
        /// </summary>
        public void Theme()
        {
            var themeWindow = new ThemeWindow();
            themeWindow.DataContext = new ThemeViewModel();
            themeWindow.Owner = Application.Current.MainWindow;

            themeWindow.ShowDialog();
        }

        private ICommand _recordCommand;
        public ICommand RecordCommand
        {
            get
            {
                if (_recordCommand == null)
                {
                    _recordCommand =
                        new RelayCommand(param => Record(),
                                         param => true);
                }

                return _recordCommand;
            }
        }

        /// <summary>
        /// The dialog works on the dictionary that is active when it opens, and the result of
        /// ShowDialog is ignored.
        /// </summary>
        public void Record()
        {
            var recordWindow = new RecordWindow();
            recordWindow.DataContext = new RecordViewModel(DictionaryRepository.ActiveDictionary);
            recordWindow.Owner = Application.Current.MainWindow;

            recordWindow.ShowDialog();
        }

        private ICommand _searchInTextFileCommand;

        public ICommand SearchInTextFileCommand
        {
            get
            {
                if (_searchInTextFileCommand == null)
                {
                    _searchInTextFileCommand =
                        new RelayCommand(param => SearchInTextFile(),
                                         param => true);
                }

                return _searchInTextFileCommand;
            }
        }

        /// <summary>
        /// As with Record, the dialog gets the dictionary that is active at opening time, and its
        /// result is ignored.
        /// </summary>
        public void SearchInTextFile()
        {
            var searchInTextFileWindow = new SearchInTextFileWindow();
            searchInTextFileWindow.DataContext = new SearchInTextFileViewModel(DictionaryRepository.ActiveDictionary);
            searchInTextFileWindow.Owner = Application.Current.MainWindow;

            searchInTextFileWindow.ShowDialog();
        }

        #region ChangePracticeModeCommand

        private RelayCommand _changePracticeModeCommand;

        public ICommand ChangePracticeModeCommand
        {
            get
            {
                if (_changePracticeModeCommand == null)
                {
                    // The command parameter must not be null, because ToString is called on it.
                    // Any value is passed on to ChangePracticeMode as text.
                    _changePracticeModeCommand =
                        new RelayCommand(param => ChangePracticeMode(param.ToString()),
                                         param => true);
                }

                return _changePracticeModeCommand;
            }
        }

        #endregion

        #region ChangeFontSizeCommand

        private RelayCommand _changeFontSizeCommand;

        /// <summary>
        /// The command parameter is the interface font size as text, e.g. "14".
        /// </summary>
        public ICommand ChangeFontSizeCommand
        {
            get
            {
                if (_changeFontSizeCommand == null)
                {
                    // Convert.ToInt32 returns 0 for a null parameter and throws FormatException
                    // for text that is not a whole number.
                    _changeFontSizeCommand =
                        new RelayCommand(param => Common.FontSize = System.Convert.ToInt32(param),
                                         param => true);
                }

                return _changeFontSizeCommand;
            }
        }

        #endregion

        /// <summary>
        /// Backing fields for the lazily built commands below and for the Logo setter.
        /// </summary>
        private bool _interactiveModeChecked;
        private RelayCommand _aboutCommand;
        private RelayCommand _copyrightNoticeCommand;
        private RelayCommand _helpCommand;
        private ICommand _wordlistsInfoCommand;
        private RelayCommand _changeLogoCommand;
        private ImageSource _logo;
        private ICommand _sendUpdateCommand;
        private RelayCommand _openCreateAnEmptyDictionaryDialogCommand;
        private RelayCommand _createAnEmptyDictionaryCommand;

        /// <summary>
        /// The two flags are separate fields. ChangePracticeMode sets both from one mode string, so
        /// at most one is true afterwards; the no-stored-mode path in
        /// LoadDictionariesAndPracticeLists sets only this one.
        /// </summary>
        public bool AutomaticModeChecked
        {
            get { return _automaticModeChecked; }
            set
            {
                _automaticModeChecked = value;
                RaisePropertyChanged("AutomaticModeChecked");
            }
        }

        public bool InteractiveModeChecked
        {
            get { return _interactiveModeChecked; }
            set
            {
                _interactiveModeChecked = value;
                RaisePropertyChanged("InteractiveModeChecked");
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    _aboutCommand =
                        new RelayCommand(param => ShowAbout(),
                                         param => true);
                }

                return _aboutCommand;
            }
        }

        public ICommand CopyrightNoticeCommand
        {
            get
            {
                if (_copyrightNoticeCommand == null)
                {
                    _copyrightNoticeCommand =
                        new RelayCommand(param => ShowCopyrightNotice(),
                                         param => true);
                }

                return _copyrightNoticeCommand;
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                {
                    _helpCommand =
                        new RelayCommand(param => ShowHelp(),
                                         param => true);
                }

                return _helpCommand;
            }
        }

        public ICommand WordlistsInfoCommand
        {
            get
            {
                if (_wordlistsInfoCommand == null)
                {
                    _wordlistsInfoCommand =
                        new RelayCommand(param => ShowWordlistsInfo(),
                                         param => true);
                }

                return _wordlistsInfoCommand;
            }
        }

        /// <summary>
        /// Every read calls LoadLogo again, and _logo is never returned. Assigning Logo only raises
        /// PropertyChanged, which makes bindings read the property and so load the logo afresh
        /// through LoadLogo.
        /// </summary>
        public ImageSource Logo
        {
            get { return LoadLogo(); }
            set
            {
                _logo = value;
                RaisePropertyChanged("Logo");
            }
        }

        public ICommand ChangeLogoCommand
        {
            get
            {
                if (_changeLogoCommand == null)
                {
                    _changeLogoCommand =
                        new RelayCommand(param => ChangeLogo(),
                                         param => true);
                }

                return _changeLogoCommand;
            }
        }

        public ICommand SendUpdateCommand
        {
            get
            {
                if (_sendUpdateCommand == null)
                {
                    _sendUpdateCommand =
                        new RelayCommand(param => SendUpdate(),
                                         param => true);
                }

                return _sendUpdateCommand;
            }
        }

        public ICommand OpenCreateAnEmptyDictionaryDialogCommand
        {
            get
            {
                if (_openCreateAnEmptyDictionaryDialogCommand == null)
                {
                    _openCreateAnEmptyDictionaryDialogCommand =
                        new RelayCommand(param => OpenCreateAnEmptyDictionaryDialog(),
                                         param => true);
                }

                return _openCreateAnEmptyDictionaryDialogCommand;
            }
        }

        public ICommand CreateAnEmptyDictionaryCommand
        {
            get
            {
                if (_createAnEmptyDictionaryCommand == null)
                {
                    _createAnEmptyDictionaryCommand =
                        new RelayCommand(param => CreateAnEmptyDictionary(),
                                         param => CanCreateEmptyDictionary());
                }

                return _createAnEmptyDictionaryCommand;
            }
        }
        
        /// <summary>
        /// Any string reaches the practice view model, but only AUTOMATIC or INTERACTIVE ticks a
        /// menu item. For example, "INTERACTIVE" gives AutomaticModeChecked false and
        /// InteractiveModeChecked true, while any other text leaves both false.
        /// </summary>
        public void ChangePracticeMode(string mode)
        {
            PracticeViewModel.PracticeMode = mode;

            AutomaticModeChecked = mode == "AUTOMATIC";
            InteractiveModeChecked = mode == "INTERACTIVE";
        }

        public void ShowAbout()
        {
            var aboutWindow = new AboutWindow();
            aboutWindow.DataContext = new AboutViewModel();
            aboutWindow.Owner = Application.Current.MainWindow;

            aboutWindow.ShowDialog();
        }

        public void ShowCopyrightNotice()
        {
            string url = "http://www.torvitor.example";
            var uiLanguage = AvailableLanguages.FirstOrDefault(x => x.IsActive);

            if (uiLanguage != null && !string.IsNullOrEmpty(uiLanguage.CopyrightNoticeUrl))
            {
                url = uiLanguage.CopyrightNoticeUrl;
            }

            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Same fallback rule as ShowCopyrightNotice, but using the active language's HelpUrl.
        /// </summary>
        public void ShowHelp()
        {
            string url = "http://www.torvitor.example";
            var uiLanguage = AvailableLanguages.FirstOrDefault(x => x.IsActive);

            if (uiLanguage != null && !string.IsNullOrEmpty(uiLanguage.HelpUrl))
            {
                url = uiLanguage.HelpUrl;
            }

            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Before the dialog opens, the entries for the active dictionary and for its reverse,
        /// matched by DictionaryName, get their WordsCount refreshed from the loaded dictionaries.
        /// That way counts changed since loading are shown. Each lookup must find an entry, because
        /// its result is used without a check.
        /// </summary>
        public void ShowWordlistsInfo()
        {
            var wordlistsInfoWindow = new WordlistsInfoWindow();

            var activeDictionaryWordlistInfo = DictionaryRepository.WordlistInfos.FirstOrDefault(
                x => x.DictionaryName == DictionaryRepository.ActiveDictionary.DictionaryInfo.DictionaryName);

            activeDictionaryWordlistInfo.WordsCount = DictionaryRepository.ActiveDictionary.DictionaryInfo.WordsCount;

            var activeReverseDictionaryWordlistInfo = DictionaryRepository.WordlistInfos.FirstOrDefault(
                x => x.DictionaryName == DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.DictionaryName);

            activeReverseDictionaryWordlistInfo.WordsCount = DictionaryRepository.ActiveDictionary.ReverseDictionary.DictionaryInfo.WordsCount;

            wordlistsInfoWindow.DataContext = new WordlistsInfoViewModel(DictionaryRepository.WordlistInfos);

            wordlistsInfoWindow.Owner = Application.Current.MainWindow;
            wordlistsInfoWindow.ShowDialog();
        }

        /// <summary>
        /// Scales the chosen PNG to fit a 250 by 236 canvas while keeping its aspect ratio, and
        /// centres it along the axis that has room to spare. The result is written as logo.png next
        /// to the assembly, then Logo is reassigned so bindings reload it.
        /// </summary>
        public void ChangeLogo()
        {
            var fileDialog = new OpenFileDialog();

            fileDialog.Filter = "PNG files (*.png)|*.png";
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (fileDialog.ShowDialog() == true)
            {
                int width = 250;
                int height = 236;

                Image oldImage = Image.FromFile(fileDialog.FileName);

                float nPercent = 0;
                float nPercentW = 0;
                float nPercentH = 0;

                // The smaller ratio sets the scale. A 500 by 300 image gives a width ratio of 0.5
                // and a height ratio of about 0.787, so 0.5 is used: the image becomes 250 by 150
                // with destY = (236 - 150) / 2 = 43. Small images are enlarged the same way: 125
                // by 59 gives ratios 2 and 4, becomes 250 by 118, and gets destY 59.
                nPercentW = ((float)width / oldImage.Width);
                nPercentH = ((float)height / oldImage.Height);

                int destX = 0;
                int destY = 0;

                // A tie goes to the else branch; with equal ratios both offsets are 0 and the
                // image fills the canvas.
                if (nPercentH < nPercentW)
                {
                    nPercent = nPercentH;
                    // Convert.ToInt16 rounds the half-gap to the nearest whole number, with ties
                    // to even. An odd gap of 15 gives 7.5 and so an offset of 8.
                    destX = System.Convert.ToInt16((width - oldImage.Width * nPercent) / 2);
                }
                else
                {
                    nPercent = nPercentW;
                    destY = System.Convert.ToInt16((height - oldImage.Height * nPercent) / 2);
                }

                // The casts truncate, so a fractional scaled size loses up to one pixel.
                int newWidth = (int)(oldImage.Width * nPercent);
                int newHeight = (int)(oldImage.Height * nPercent);

                //create empty bitmap 
                var newImage = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                newImage.SetResolution(oldImage.HorizontalResolution, oldImage.VerticalResolution);
                newImage.MakeTransparent();

                //draw new image
                var graphics = Graphics.FromImage(newImage);

                graphics.Clear(System.Drawing.Color.Transparent);

                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                graphics.DrawImage(oldImage, new System.Drawing.Rectangle(destX, destY, newWidth, newHeight),
                                        new System.Drawing.Rectangle(0, 0, oldImage.Width, oldImage.Height),
                                        GraphicsUnit.Pixel);

                // Image.FromFile keeps the source file locked until the image is disposed.
                // Disposing it here, before the write, means an existing logo.png chosen as the
                // source can still be replaced by FileMode.Create below.
                graphics.Dispose();
                oldImage.Dispose();

                //save image
                using (Stream stream = new FileStream(Path.Combine(CommonViewModel.AssemblyDirectory, "logo.png"), FileMode.Create))
                {
                    newImage.Save(stream, ImageFormat.Png);
                }
                newImage.Dispose();

                Logo = LoadLogo();
            }
        }

        public void SendUpdate()
        {
            var sendUpdateWindow = new SendUpdateWindow();

            var viewModel = new SendUpdateViewModel();
            sendUpdateWindow.DataContext = viewModel;
            sendUpdateWindow.Owner = Application.Current.MainWindow;

            // Only a confirmed dialog starts the send. The user name and e-mail are packed into an
            // object array in that order, and executeSendUpdate unpacks them by index.
            if (sendUpdateWindow.ShowDialog() == true)
            {
                StartBackgroundOperation(executeSendUpdate, new object[] { viewModel.UserName, viewModel.Email });
            }
        }

        /// <summary>
        /// Runs as the background operation. ToString is called on both entries, so neither may be
        /// null.
        /// </summary>
        private void executeSendUpdate(object param)
        {
            var parameters = (object[])param;
            string userName = parameters[0].ToString();
            string email = parameters[1].ToString();

            using (var mailMessage = new MailMessage())
            {
                mailMessage.From = new MailAddress("dictionary.user@torvitor.example", "Dictionary User");
                mailMessage.To.Add(new MailAddress("webmaster@torvitor.example"));
                mailMessage.Subject = "Dictionary update";
                // The body reads like "name (email) updated dictionary English->Serbian". The
                // dictionary name is taken when this runs, not when the dialog closed, so
                // switching dictionaries in between changes what is reported.
                mailMessage.Body = string.Format("{0} ({1}) updated dictionary {2}", userName, email,
                                                 DictionaryRepository.ActiveDictionary.DictionaryInfo.DictionaryName);

                var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var appDir = Path.Combine(appDataFolder, "Torvitor");
                var dictsDir = Path.Combine(appDir, "dicts");
                // Attaches the active dictionary's file from CommonApplicationData\Torvitor\dicts,
                // looked up by DictionaryName; the attachment is disposed with the MailMessage at
                // the end of the using block.
                var dictionaryFilePath = Path.Combine(dictsDir, DictionaryRepository.ActiveDictionary.DictionaryName);

                var attachment = new Attachment(dictionaryFilePath);
                mailMessage.Attachments.Add(attachment);

                // With EnableSsl, SmtpClient upgrades the port 25 connection to TLS through
                // STARTTLS before sending. Send blocks this background operation until the server
                // accepts the message or an exception is thrown.
                var smtpClient = new SmtpClient
                {
                    Host = "mail.torvitor.example",
                    Port = 25,
                    UseDefaultCredentials = false,
                    EnableSsl = true,
                    Credentials = new System.Net.NetworkCredential("dictionary.user@torvitor.example", "<SMTP_PASSWORD>")
                };

                smtpClient.Send(mailMessage);
            }
        }

        public void OpenCreateAnEmptyDictionaryDialog()
        {
            // The dialog's DataContext is this instance, so whatever it binds to are this view
            // model's selections, author name, language lists and create command. The language
            // lists exist only after a successful LoadDictionariesAndPracticeLists.
            _emptyDictWindow = new CreateAnEmptyDictionaryWindow();
            _emptyDictWindow.DataContext = this;
            _emptyDictWindow.Owner = Application.Current.MainWindow;
            _emptyDictWindow.ShowDialog();
        }
        
        /// <summary>
        /// Both lists get the same five names in the same order. Each call adds to the collections,
        /// and LoadDictionariesAndPracticeLists creates fresh ones right before calling this.
        /// </summary>
        private void LoadCreateEmptyDictionaryLanguageLists()
        {
            LanguageFromList.Add("Serbian");
            LanguageFromList.Add("Deutsch");
            LanguageFromList.Add("English");
            LanguageFromList.Add("Italien");
            LanguageFromList.Add("Germain");

            LanguageToList.Add("Serbian");
            LanguageToList.Add("Deutsch");
            LanguageToList.Add("English");
            LanguageToList.Add("Italien");
            LanguageToList.Add("Germain");
        }

        /// <summary>
        /// Refuses a pair that already exists in either direction: with English-&gt;Serbian
        /// present, both English to Serbian and Serbian to English are rejected, and the dialog
        /// stays open with its choices kept.
        /// </summary>
        public void CreateAnEmptyDictionary()
        {
            if (DictionaryRepository.HasDictionary(SelectedLanguageFrom + "->" + SelectedLanguageTo) ||
                DictionaryRepository.HasDictionary(SelectedLanguageTo + "->" + SelectedLanguageFrom))
            {
                MessageBox.Show("Dictionary containing these languages already exists", "Create new dictionary",
                                 MessageBoxButton.OK);
                return;
            }

            var torvitorDictionary = new TorvitorDictionary();

            var dictionaryInfo = new DictionaryInfo();

            dictionaryInfo.LanguageFrom = SelectedLanguageFrom;
            dictionaryInfo.LanguageTo = SelectedLanguageTo;
            dictionaryInfo.DictionaryFileName = dictionaryInfo.LanguageFrom + dictionaryInfo.LanguageTo + ".flg";
            dictionaryInfo.AuthorName = AuthorName;
            dictionaryInfo.DictionaryName = string.Format("{0}->{1}", SelectedLanguageFrom, SelectedLanguageTo);
            // Only this second file name takes effect, e.g. "Serbian_English.flg". The reverse
            // file below keeps the same From_To order behind a "Reversed" prefix:
            // "ReversedSerbian_English.flg".
            dictionaryInfo.DictionaryFileName = string.Format("{0}_{1}.flg", SelectedLanguageFrom, SelectedLanguageTo);

            // The forward info is built separately and copied into the new dictionary with
            // CopyProperties. The repository then writes both the forward and the reverse info as
            // empty dictionaries and registers the forward file by name.
            torvitorDictionary.DictionaryInfo.CopyProperties(dictionaryInfo);

            // The reverse info is filled field by field instead of through CopyProperties. With
            // From English and To Serbian it is named Serbian->English.
            torvitorDictionary.ReverseDictionary = new TorvitorDictionary();
            torvitorDictionary.ReverseDictionary.DictionaryInfo.LanguageFrom = SelectedLanguageTo;
            torvitorDictionary.ReverseDictionary.DictionaryInfo.LanguageTo = SelectedLanguageFrom;
            torvitorDictionary.ReverseDictionary.DictionaryInfo.AuthorName = AuthorName;
            torvitorDictionary.ReverseDictionary.DictionaryInfo.DictionaryName = string.Format("{0}->{1}", SelectedLanguageTo, SelectedLanguageFrom);
            torvitorDictionary.ReverseDictionary.DictionaryInfo.DictionaryFileName = string.Format("Reversed{0}_{1}.flg", SelectedLanguageFrom, SelectedLanguageTo);

            DictionaryRepository.SaveEmptyDictionary(torvitorDictionary.DictionaryInfo, torvitorDictionary.ReverseDictionary.DictionaryInfo);
            DictionaryRepository.AddDictionary(torvitorDictionary.DictionaryInfo.DictionaryFileName, true);

            // Clearing both selections makes CanCreateEmptyDictionary false until two languages
            // are picked again. The window closed here is the one stored by
            // OpenCreateAnEmptyDictionaryDialog.
            SelectedLanguageFrom = string.Empty;
            SelectedLanguageTo = string.Empty;

            _emptyDictWindow.Close();
        }

        /// <summary>
        /// True only when both selections are non-null and non-empty. Picking the same language on
        /// both sides is not excluded here.
        /// </summary>
        public bool CanCreateEmptyDictionary()
        {
            return (!string.IsNullOrEmpty(SelectedLanguageFrom) && !string.IsNullOrEmpty(SelectedLanguageTo));
        }
    }
}
