/*
 * Drives a vocabulary practice screen over the records of
 * DictionaryRepository.ActiveStartPracticeDictionary. Each record's Key is the word shown and its
 * Value holds the translations. In automatic mode a DispatcherTimer alternates on each tick
 * between revealing the current translation and moving to the next word, and the run stops itself
 * one tick after the last translation. In interactive mode the user types a translation and Enter
 * checks it against the comma-separated Value, counting errors, while ShowAnswer reveals it and
 * counts a skip. Selecting a list reloads its records from a file and resets both modes'
 * positions, and switching mode stops a running automatic practice.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Torvitor.Model;
using Torvitor.ViewModel;

namespace Torvitor.ViewModel
{
    public class PracticeViewModel : WorkspaceViewModel
    {
        #region Data

        /// <summary>
        /// Command instances, each created on first access by its command property and then reused.
        /// </summary>
        private RelayCommand _startStopPractice;
        private RelayCommand _resetPractice;
        private RelayCommand _showAnswer;

        /// <summary>
        /// Replaced by a new instance on each automatic start; the constructor creates the first
        /// one so that a stop works even before any start.
        /// </summary>
        private DispatcherTimer automaticPracticeModeTimer = null;
        /// <summary>
        /// Position in the records for automatic mode, kept across a pause so practice resumes at
        /// the same word.
        /// </summary>
        private int currPracticeRecordIndex = 0;
        /// <summary>
        /// Phase of the automatic cycle: false means the next tick reveals the current translation,
        /// true means the next tick moves on to the following word.
        /// </summary>
        private bool changeRecord = false;
        /// <summary>
        /// Set once the last record's translation has been revealed; the tick after that stops the
        /// run instead of advancing past the end of the list.
        /// </summary>
        private bool lastRecord = false;
        /// <summary>
        /// Position for interactive mode, kept apart from the automatic index so the two modes do
        /// not move each other.
        /// </summary>
        private int interactiveModeCurrentRecordIndex = 0;
        /// <summary>
        /// True after ShowAnswer revealed the current translation; the next Enter then advances
        /// without checking the typed text.
        /// </summary>
        private bool answerShown = false;

        #endregion // Data

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PracticeViewModel(DictionaryRepository dict)
        {
            // The list setter below reads the repository, so it must be assigned first.
            DictionaryRepository = dict;
            Name = "Practice";
            IconPath = "../../Images/StartPractice.jpg";
            automaticPracticeModeTimer = new DispatcherTimer();
            automaticPracticeModeTimer.Tick += new System.EventHandler(dispatcherTimer_Tick);
            // The automaticModeIntervalSeconds field initializer runs before this body, so the
            // first interval is 10 s. This timer is only started later, by a start in automatic
            // mode.
            automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, automaticModeIntervalSeconds);

            // Set before any list is selected: PracticeListInitialized is still false, so the mode
            // setter enables no buttons, and the later PracticeListInitialized setter reads this
            // mode to pick the automatic button set.
            PracticeMode = "AUTOMATIC";

            // With no active practice lists nothing is loaded, PracticeListInitialized stays false
            // and all three button flags keep their default of false.
            if (DictionaryRepository.ActivePracticeLists.Count > 0)
            {
                // Assigning the name loads the list file and marks the list initialized through
                // the property setter.
                SelectedPracticeListName = DictionaryRepository.ActivePracticeLists[0].DictionaryName;
                if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Any())
                {
                    // The loaded file order is shuffled once here, so the first word shown is
                    // random.
                    RandomizePracticeList();

                    OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[0].Key;
                }
            }
        }

        #endregion

        #region Properties
        public DictionaryRepository DictionaryRepository { get; set; }

        private int automaticModeIntervalSeconds = 10;
        
        private string practiceMode;
        /// <summary>
        /// Any assignment, even of the current mode, clears the shown word and stops a running
        /// automatic practice with reset.
        /// </summary>
        public string PracticeMode
        {
            get { return practiceMode; }
            set
            {
                OriginalWord = string.Empty;

                // The new mode is stored before the stop below, so the PracticeStarted setter
                // already sees it; switching to automatic while running therefore disables the
                // translation box.
                practiceMode = value;

                if (PracticeStarted)
                {
                    // Same stop sequence as the timer's end of run: words and automatic position
                    // cleared, phase reset, and PracticeStarted and StartStop flipped together so
                    // the view returns to its idle START state.
                    SetStopSettingsForAutomaticMode(true);
                    changeRecord = false;
                    PracticeStarted = !PracticeStarted;
                    StartStop = !StartStop;
                    lastRecord = false;
                }

                if (practiceMode == "INTERACTIVE")
                {
                    IsModeInteractive = true;

                    IsTranslatedWordTextBoxEnabled = true;

                    // Before a list has been loaded the buttons stay hidden; the
                    // PracticeListInitialized setter shows them once a list is in place.
                    if (PracticeListInitialized)
                    {
                        EnableInteractiveModeButtons();

                        // Entering interactive mode with a loaded list reshuffles and starts at
                        // the first word with both counts at zero.
                        SetStartSettingsForInteractiveMode();
                    }
                }
                else
                {
                    IsModeInteractive = false;
                    if (PracticeListInitialized)
                    {
                        EnableAutomaticModeButtons();
                    }
                }
            }
        }

        private string iconPath;
        public string IconPath
        {
            get { return iconPath; }
            set
            {
                iconPath = value;
                RaisePropertyChanged("IconPath");
            }
        }

        private string originalWord;
        public string OriginalWord
        {
            get { return originalWord; }
            set
            {
                originalWord = value;
                RaisePropertyChanged("OriginalWord");
            }
        }

        private string translatedWord;
        public string TranslatedWord
        {
            get { return translatedWord; }
            set
            {
                translatedWord = value;
                RaisePropertyChanged("TranslatedWord");
            }
        }
        
        private bool practiceListInitialized;
        public bool PracticeListInitialized
        {
            get { return practiceListInitialized; }
            set
            {
                practiceListInitialized = value;
                // True shows the button set for the current mode. In interactive mode it also
                // shows the current word, first clamping the interactive index to the last record;
                // for example, an index of 5 on a three-record list becomes 2. False hides every
                // button.
                if (practiceListInitialized)
                {
                    if (PracticeMode == "INTERACTIVE")
                    {
                        EnableInteractiveModeButtons();

                        if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Any())
                        {
                            if (interactiveModeCurrentRecordIndex >= DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count)
                            {
                                interactiveModeCurrentRecordIndex = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count - 1;
                            }
                            OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Key;
                        }
                    }
                    else
                    {
                        EnableAutomaticModeButtons();
                    }
                }
                else
                {
                    DisableAllButtons();
                }

                RaisePropertyChanged("PracticeListInitialized");
            }
        }

        private bool isModeInteractive;
        public bool IsModeInteractive
        {
            get { return isModeInteractive; }
            set
            {
                isModeInteractive = value;
                RaisePropertyChanged("IsModeInteractive");
            }
        }

        /// <summary>
        /// True while idle, meaning the next press starts. The automatic start and stop paths flip
        /// it together with PracticeStarted, so there it stays the opposite of PracticeStarted.
        /// </summary>
        private bool startStop = true;
        public bool StartStop
        {
            get { return startStop; }
            set
            {
                startStop = value;
                RaisePropertyChanged("StartStop");
            }
        }

        private string startStopButtonText = "START";
        public string StartStopButtonText
        {
            get { return startStopButtonText; }
            set
            {
                startStopButtonText = value;
                RaisePropertyChanged("StartStopButtonText");
            }
        }

        private bool practiceStarted;
        public bool PracticeStarted
        {
            get { return practiceStarted; }
            set
            {
                practiceStarted = value;
                // The typed-translation box is enabled while a practice runs, and in interactive
                // mode whether running or not; only a stopped practice in another mode disables
                // it.
                if (practiceStarted || (!practiceStarted && PracticeMode == "INTERACTIVE"))
                {
                    IsTranslatedWordTextBoxEnabled = true;
                }
                else
                {
                    IsTranslatedWordTextBoxEnabled = false;
                }
                RaisePropertyChanged("PracticeStarted");
            }
        }

        private string selectedPracticeListName;
        public string SelectedPracticeListName
        {
            get { return selectedPracticeListName; }
            set
            {
                // Every assignment reloads the file, even for the same name, and
                // LoadSelectedPracticeList resets positions and counters.
                selectedPracticeListName = value;
                LoadSelectedPracticeList();
                PracticeListInitialized = true;
                RaisePropertyChanged("SelectedPracticeListName");
            }
        }

        private string sliderLevel;
        public string SliderLevel
        {
            get { return sliderLevel; }
            set
            {
                // Levels "1" to "10" map to 11 minus the level in seconds, so "3" gives 8 s and
                // "10" gives 1 s; any other value leaves the interval as it was, though it is
                // still stored.
                switch (value)
                {
                    case "1":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 10);
                        break;
                    case "2":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 9);
                        break;
                    case "3":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 8);
                        break;
                    case "4":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 7);
                        break;
                    case "5":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 6);
                        break;
                    case "6":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 5);
                        break;
                    case "7":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 4);
                        break;
                    case "8":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 3);
                        break;
                    case "9":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 2);
                        break;
                    case "10":
                        automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, 1);
                        break;
                }

                // The interval is copied into automaticModeIntervalSeconds because every start
                // builds a new timer from that field. Without the copy, the slider would only
                // affect the timer that is running now. Reading the Seconds component rather than the total
                // works because every level is under 60 s.
                automaticModeIntervalSeconds = automaticPracticeModeTimer.Interval.Seconds;

                sliderLevel = value;
                RaisePropertyChanged("SliderLevel");
            }
        }

        /// <summary>
        /// Counts are kept as text for binding and incremented by parsing. Parsing works because
        /// they are only ever set to "0" or to an int's ToString.
        /// </summary>
        private string skippedCount = "0";
        public string SkippedCount
        {
            get { return skippedCount; }
            set
            {
                skippedCount = value;
                RaisePropertyChanged("SkippedCount");
            }
        }

        private string errorsCount = "0";
        public string ErrorsCount
        {
            get { return errorsCount; }
            set
            {
                errorsCount = value;
                RaisePropertyChanged("ErrorsCount");
            }
        }

        private bool canShowStartStop;
        public bool CanShowStartStop
        {
            get { return canShowStartStop; }
            set
            {
                canShowStartStop = value;
                RaisePropertyChanged("CanShowStartStop");
            }
        }

        private bool canShowShowAnswer;
        public bool CanShowShowAnswer
        {
            get { return canShowShowAnswer; }
            set
            {
                canShowShowAnswer = value;
                RaisePropertyChanged("CanShowShowAnswer");
            }
        }

        private bool canShowVK;
        public bool CanShowVK
        {
            get { return canShowVK; }
            set
            {
                canShowVK = value;
                RaisePropertyChanged("CanShowVK");
            }
        }

        private bool isTranslatedWordTextBoxEnabled;
        public bool IsTranslatedWordTextBoxEnabled
        {
            get { return isTranslatedWordTextBoxEnabled; }
            set
            {
                isTranslatedWordTextBoxEnabled = value;
                RaisePropertyChanged("IsTranslatedWordTextBoxEnabled");
            }
        }
        #endregion //Properties

        /// <summary>
        /// Loads the records of SelectedPracticeListName into the shared practice dictionary and
        /// resets every position and counter; the list keeps its file order and is not shuffled
        /// here.
        /// </summary>
        public void LoadSelectedPracticeList()
        {
            // A running automatic practice is stopped first, so no later tick continues at an
            // index taken from the previous list.
            if (PracticeMode == "AUTOMATIC" && PracticeStarted)
            {
                SetStopSettingsForAutomaticMode(true);
                changeRecord = false;
                PracticeStarted = !PracticeStarted;
                StartStop = !StartStop;
                lastRecord = false;
            }

            DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Clear();
            // The file name is the list name plus the .flgl extension; LoadAsPracticeList performs
            // the actual load.
            string filename = SelectedPracticeListName + ".flgl";
            DictionaryRepository.ActiveStartPracticeDictionary.LoadAsPracticeList(filename);

            // The first active list with the same name supplies the dictionary info; with no match
            // the info is left as it was.
            var selectedPracticeListInfo = DictionaryRepository.ActivePracticeLists.Where(d => d.DictionaryName == SelectedPracticeListName).FirstOrDefault();
            if (selectedPracticeListInfo != null)
            {
                DictionaryRepository.ActiveStartPracticeDictionary.DictionaryInfo.CopyProperties(selectedPracticeListInfo);
            }
            // A newly loaded list starts from its first word in both modes.
            currPracticeRecordIndex = 0;
            changeRecord = false;
            lastRecord = false;
            interactiveModeCurrentRecordIndex = 0;
            // In interactive mode this also shows the first word, since the interactive index was
            // just reset to 0.
            PracticeListInitialized = true;
            SkippedCount = "0";
            ErrorsCount = "0";
        }

        /// <summary>
        /// Does nothing in automatic mode. In interactive mode it either moves past a revealed
        /// answer or checks the typed translation.
        /// </summary>
        public void Enter_KeyDown()
        {
            // After ShowAnswer the word is already counted as skipped, so Enter moves on without
            // checking the text or counting an error.
            if (PracticeMode == "INTERACTIVE" && answerShown)
            {
                interactiveModeCurrentRecordIndex++;

                if (interactiveModeCurrentRecordIndex < DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count)
                {
                    OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Key;
                    TranslatedWord = string.Empty;
                }
                else
                {
                    // Past the last record the summary is shown and practice restarts at the first
                    // word.
                    SetStopSettingsForInteractiveMode();
                }

                answerShown = false;
                return;
            }

            if (PracticeMode == "INTERACTIVE")
            {
                // utmutat: interactiveModeCurrentRecordIndex-ben a jelenlegi gyakorlólista rekordjának indexe van tárolva
                if (interactiveModeCurrentRecordIndex >= DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count)
                {
                    SetStopSettingsForInteractiveMode();
                    return;
                }

                // Value holds one or more translations separated by commas. Each is trimmed and
                // lowercased, while the typed text is only lowercased. For example, Value "dog,
                // hound" gives {"dog", "hound"}, and a typed "Hound" matches.
                string[] translations = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Value.Split(',');

                for (int i = 0; i < translations.Length; i++)
                {
                    translations[i] = translations[i].Trim().ToLower();
                }
                if (translations.Contains(TranslatedWord.ToLower()))
                {
                    interactiveModeCurrentRecordIndex++;

                    if (interactiveModeCurrentRecordIndex < DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count)
                    {
                        OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Key;
                        TranslatedWord = string.Empty;
                    }
                    else
                    {
                        SetStopSettingsForInteractiveMode();
                    }
                }
                else
                {
                    // A wrong answer keeps the same word so it can be tried again, and each try
                    // counts one error.
                    ErrorsCount = (int.Parse(ErrorsCount) + 1).ToString();
                }
            }
        }

        #region DispatcherTimer

        /// <summary>
        /// Each tick does one half of a word's cycle. For a two-record list: tick 1 shows record
        /// 0's translation, tick 2 moves to record 1, tick 3 shows record 1's translation and sets
        /// lastRecord, and tick 4 stops the run and clears both words.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            if (changeRecord && !lastRecord)
            {
                changeRecord = !changeRecord;

                currPracticeRecordIndex++;
                OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[currPracticeRecordIndex].Key;
                TranslatedWord = string.Empty;
            }
            else
            {
                changeRecord = !changeRecord;

                TranslatedWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[currPracticeRecordIndex].Value;

                // Once lastRecord is set, this tick shows the same translation again and then
                // stops with reset, returning the view to its idle START state.
                if (lastRecord)
                {
                    SetStopSettingsForAutomaticMode(true);
                    changeRecord = false;
                    PracticeStarted = !PracticeStarted;
                    StartStop = !StartStop;
                    lastRecord = false;
                }

                // Checked after the stop, so the flag is set on the tick that reveals the last
                // translation and the following tick is the one that stops.
                if (currPracticeRecordIndex == DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count - 1)
                {
                    lastRecord = true;
                }
            }
        }

        #endregion

        #region StartStopPracticeCommand

        /// <summary>
        /// Can always execute and always calls StartStopPractice without reset.
        /// </summary>
        public ICommand StartStopPracticeCommand
        {
            get
            {
                if (_startStopPractice == null)
                {
                    _startStopPractice = new RelayCommand(param => StartStopPractice(), param => true);
                }

                return _startStopPractice;
            }
        }

        /// <summary>
        /// StartStop decides the direction: true starts and false stops. Only automatic mode starts
        /// or stops the timer and flips StartStop; in interactive mode the call just flips
        /// PracticeStarted.
        /// </summary>
        public void StartStopPractice(bool reset = false)
        {
            // Flipped before the mode test, so the PracticeStarted setter updates the translation
            // box in every mode.
            PracticeStarted = !PracticeStarted;

            if (PracticeMode == "AUTOMATIC")
            {
                if (StartStop)
                {
                    if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count == 0)
                    {
                        // An empty list cannot be practised. PracticeStarted is put back and
                        // StartStop left as it is, so the view stays in its stopped state.
                        PracticeStarted = !PracticeStarted;

                        MessageBox.Show("Practice list is empty!", "", System.Windows.MessageBoxButton.OK);
                        return;
                    }
                    else
                    {
                        SetStartSettingsForAutomaticMode(reset);
                    }
                }
                else
                {
                    // A stop without reset keeps the index and phase, so the next start resumes at
                    // the same word and the same half of its cycle.
                    SetStopSettingsForAutomaticMode(reset);
                }

                StartStop = !StartStop;
            }

        }

        #endregion //StartStopPracticeCommand

        #region ResetPracticeCommand

        /// <summary>
        /// Built and cached the same way as StartStopPracticeCommand.
        /// </summary>
        public ICommand ResetPracticeCommand
        {
            get
            {
                if (_resetPractice == null)
                {
                    _resetPractice = new RelayCommand(param => ResetPractice(), param => true);
                }

                return _resetPractice;
            }
        }

        /// <summary>
        /// Stops the timer, empties both words and returns the automatic position to the first
        /// word, then reshuffles. Because the index is 0 and the phase false afterwards, the next
        /// START shuffles once more.
        /// </summary>
        private void ResetPractice()
        {
            SetStopSettingsForAutomaticMode(true);
            lastRecord = false;

            // A running practice is left idle, so the next START starts it again.
            if (PracticeStarted)
            {
                PracticeStarted = !PracticeStarted;
                StartStop = !StartStop;
            }

            RandomizePracticeList();
        }

        #endregion // Reset practice

        #region StartStop and Reset practice

        private void SetStartSettingsForAutomaticMode(bool reset = false)
        {
            // The list is reshuffled when a run starts from its first word. After a pause without
            // reset, practice continues at the kept index and phase in the same order.
            if (currPracticeRecordIndex == 0 && !changeRecord)
            {
                RandomizePracticeList();
            }

            StartStopButtonText = "STOP";

            // With reset the words are emptied and the index returned to 0. Otherwise the word at
            // the kept index is shown again, which relies on StartStopPractice having rejected an
            // empty list.
            if (reset)
            {
                currPracticeRecordIndex = 0;
                TranslatedWord = string.Empty;
                OriginalWord = string.Empty;
            }
            else
            {
                OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[currPracticeRecordIndex].Key;
            }

            // A fresh timer is built on each start using the current
            // automaticModeIntervalSeconds. The previous timer was stopped by
            // SetStopSettingsForAutomaticMode.
            automaticPracticeModeTimer = new DispatcherTimer();
            automaticPracticeModeTimer.Tick += new System.EventHandler(dispatcherTimer_Tick);
            automaticPracticeModeTimer.Interval = new System.TimeSpan(0, 0, automaticModeIntervalSeconds);
            automaticPracticeModeTimer.Start();
        }
        /// <summary>
        /// Without reset this only restores the button text and stops the timer, leaving words,
        /// index and phase in place for a resume.
        /// </summary>
        private void SetStopSettingsForAutomaticMode(bool reset = false)
        {
            StartStopButtonText = "START";

            if (reset)
            {
                OriginalWord = string.Empty;
                TranslatedWord = string.Empty;
                changeRecord = false;
                currPracticeRecordIndex = 0;
            }

            // The timer must exist here; the instance from the constructor covers a stop before
            // any start.
            automaticPracticeModeTimer.Stop();
        }

        #endregion //StartStop and Reset practice

        #region ShowAnswerCommand

        /// <summary>
        /// Built and cached the same way as StartStopPracticeCommand.
        /// </summary>
        public ICommand ShowAnswerCommand
        {
            get
            {
                if (_showAnswer == null)
                {
                    _showAnswer = new RelayCommand(param => ShowAnswer(), param => true);
                }

                return _showAnswer;
            }
        }

        /// <summary>
        /// Only the first call per word counts a skip. Further clicks do nothing until an Enter
        /// advance or an interactive start or restart clears answerShown.
        /// </summary>
        public void ShowAnswer()
        {
            if (!answerShown)
            {
                answerShown = true;

                SkippedCount = (int.Parse(SkippedCount) + 1).ToString();

                if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Any())
                {
                    // Same clamp as in PracticeListInitialized, so the translation is never read
                    // past the end; on an empty list the skip is still counted but nothing is
                    // shown.
                    if (interactiveModeCurrentRecordIndex >= DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count)
                    {
                        interactiveModeCurrentRecordIndex = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count - 1;
                    }
                    TranslatedWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Value;
                }
            }
        }

        #endregion //Show answer

        #region PracticeMode buttons

        /// <summary>
        /// Interactive mode shows ShowAnswer and the VK control and hides START/STOP; the automatic
        /// set below is the reverse.
        /// </summary>
        private void EnableInteractiveModeButtons()
        {
            CanShowShowAnswer = true;
            CanShowVK = true;
            CanShowStartStop = false;
        }

        private void EnableAutomaticModeButtons()
        {
            CanShowShowAnswer = false;
            CanShowVK = false;
            CanShowStartStop = true;
        }

        private void DisableAllButtons()
        {
            CanShowShowAnswer = false;
            CanShowVK = false;
            CanShowStartStop = false;
        }

        #endregion //PracticeMode buttons

        #region For interactive mode

        /// <summary>
        /// Reshuffles, goes to the first word when there is one, and zeroes both counters and the
        /// revealed flag.
        /// </summary>
        private void SetStartSettingsForInteractiveMode()
        {
            RandomizePracticeList();

            interactiveModeCurrentRecordIndex = 0;
            if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count > 0)
            {
                OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Key;
            }
            TranslatedWord = string.Empty;
            answerShown = false;
            SkippedCount = "0";
            ErrorsCount = "0";
        }

        private void SetStopSettingsForInteractiveMode()
        {
            // The summary is formatted from skippedCount and errorsCount, passed in that order,
            // before they are zeroed below; the restart keeps the current order instead of
            // reshuffling.
            MessageBox.Show(string.Format(GetInterfaceWord("InfoMessage_EndOfPracticeList"), skippedCount, errorsCount), GetInterfaceWord("InfoMessageTitle_EndOfPracticeList"), MessageBoxButton.OK);

            // utmutat: vissza az elejere
            interactiveModeCurrentRecordIndex = 0;
            if (DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count > 0)
            {
                OriginalWord = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[interactiveModeCurrentRecordIndex].Key;
            }
            TranslatedWord = string.Empty;
            answerShown = false;
            SkippedCount = "0";
            ErrorsCount = "0";
        }

        #endregion //For interactive mode

        #region Randomize

        /// <summary>
        /// Fisher–Yates shuffle in place: n walks from the last index down to 1, and each position
        /// swaps with a random index from 0 to n, giving each order the same chance. Lists of zero
        /// or one record are left unchanged. Because the shared records are reordered, any kept
        /// index then points at a different word.
        /// </summary>
        private void RandomizePracticeList()
        {
            System.Random rnd = new System.Random();

            int n = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords.Count;

            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);

                var value = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[k];

                DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[k] = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[n];
                DictionaryRepository.ActiveStartPracticeDictionary.DictionaryRecords[n] = value;
            }
        }

        #endregion // Randomize
    }
}
