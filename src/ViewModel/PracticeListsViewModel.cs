/*
 * Keeps one practice list selected, loads its records from a file into the repository's active
 * practice dictionary, and exposes commands to create, delete, fill, empty, save and print that
 * list. Setting SelectedPracticeListName normally reloads the list from disk. Creation and
 * first-save code set the SaveOrNewPracticeListEvent flag first to skip that reload, and the
 * setter clears the flag again. Saving runs on the calling thread while the active list has no
 * DictionaryName, so the new list's info is built and registered first; later saves go through
 * StartBackgroundOperation. Saving the start practice list also makes PracticeViewModel reload it.
 */
using Torvitor.Dialogs;
using Torvitor.Model;
using Torvitor.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Torvitor.ViewModel
{
    public class PracticeListsViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Shared state for every command here: the active practice dictionary, the known practice
        /// lists, and the active dictionary whose languages a new list takes.
        /// </summary>
        public DictionaryRepository DictionaryRepository { get; set; }
        /// <summary>
        /// Not set by the constructor; executeSaveList dereferences it when the saved list is the
        /// start practice list, so it has to be assigned before such a save.
        /// </summary>
        public PracticeViewModel PracticeViewModel { get; set; }
        
        /// <summary>
        /// One-shot flag: when true, the next set of SelectedPracticeListName skips
        /// LoadSelectedPracticeList and resets the flag to false. It is set just before assigning a
        /// name whose records are already in memory.
        /// </summary>
        private bool SaveOrNewPracticeListEvent = false;
        /// <summary>
        /// Holds the last name dialog opened by CreateNewPracticeList; ClosePracticeListWindow
        /// finds the dialog through Application.Current.Windows, not through this field.
        /// </summary>
        private PracticeListName PracticeListNameWindow;

        private string iconPath;
        public string IconPath
        {
            get { return iconPath; }
            set
            {
                iconPath = value;
                this.RaisePropertyChanged("IconPath");
            }
        }
        /// <summary>
        /// True once a list has been selected or created, and false again after a delete.
        /// </summary>
        private bool practiceListInitialized;
        public bool PracticeListInitialized
        {
            get { return practiceListInitialized; }
            set
            {
                practiceListInitialized = value;
                this.RaisePropertyChanged("PracticeListInitialized");
            }
        }

        private string selectedPracticeListName = null;

        public string SelectedPracticeListName
        {
            get { return selectedPracticeListName; }
            // The field is stored first because LoadSelectedPracticeList builds the file name from
            // this property. Any assignment, even of the same name, reloads unless the flag is
            // set, and it always marks the list as initialized.
            set
            {
                selectedPracticeListName = value;
                if (!SaveOrNewPracticeListEvent)    {
                    LoadSelectedPracticeList();
                }
                else
                {
                    SaveOrNewPracticeListEvent = false;
                }
                this.PracticeListInitialized = true;
                this.RaisePropertyChanged("SelectedPracticeListName");
            }
        }
        private string practiceListName;

        public string PracticeListName
        {
            get { return practiceListName; }
            set
            {
                practiceListName = value;
                this.RaisePropertyChanged("PracticeListName");
            }
        }
        /// <summary>
        /// With at least one known practice list, the first one is selected, which loads its file
        /// through the setter. With none, no name is selected and PracticeListInitialized stays
        /// false.
        /// </summary>
        public PracticeListsViewModel(DictionaryRepository dict)
        {
            this.DictionaryRepository = dict;
            this.Name = "Practice Lists";
            this.IconPath = "../../Images/PracticeLists.png";
            if (DictionaryRepository.ActivePracticeLists.Count > 0)
            {
                this.SelectedPracticeListName = DictionaryRepository.ActivePracticeLists[0].DictionaryName;
            }
        }
        /// <summary>
        /// Clears the records, then loads the selected name plus ".flgl" as a practice list; for
        /// example, the name Verbs reads Verbs.flgl. The matching entry's info from
        /// ActivePracticeLists is then copied over the dictionary's info.
        /// </summary>
        private void LoadSelectedPracticeList()
        {           
            DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Clear();

            var practiceListName = this.SelectedPracticeListName + ".flgl";
            
            DictionaryRepository.ActivePracticeDictionary.LoadAsPracticeList(practiceListName);

            // Looked up by DictionaryName. FirstOrDefault picks the first entry when names repeat
            // and gives null when none match, in which case the info is left as the load set it.
            DictionaryInfo dictionaryInfo = DictionaryRepository.ActivePracticeLists.Where(d => d.DictionaryName == SelectedPracticeListName).FirstOrDefault();
            if (dictionaryInfo != null)
            {
                DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.CopyProperties(dictionaryInfo);
            }
             
        }

        /// <summary>
        /// Created once on first read and reused afterwards. Every command below follows the same
        /// lazy pattern.
        /// </summary>
        private RelayCommand _createNewPracticeList;
        public ICommand CreateNewPracticeListCommand
        {
            get
            {
                if (_createNewPracticeList == null)
                {
                    _createNewPracticeList = new RelayCommand(param => this.CreateNewPracticeList(), param => this.CanCreateNewPracticeList);
                }
                return _createNewPracticeList;
            }
        }
        /// <summary>
        /// Opens the name dialog modally, with this view model as its data context, unless a
        /// PracticeListName window is already the active window. The dialog's close command,
        /// ClosePracticeListWindow, passes the typed name to the private overload.
        /// </summary>
        public void CreateNewPracticeList()
        {
            // controleer of er al een open PracticeListName venster aanwezig is
            bool isActive = false;
            foreach (Window win in Application.Current.Windows)
            {
                if (win is PracticeListName && win.IsActive)
                { isActive = true; break; }
            }

            if (!isActive)
            {
                PracticeListNameWindow = new PracticeListName();
                PracticeListNameWindow.DataContext = this;
                PracticeListNameWindow.Owner = Application.Current.MainWindow;
                PracticeListNameWindow.ShowDialog();
            }


        }
        /// <summary>
        /// Empties the active practice dictionary and its info, so the following save treats the
        /// list as new when DictionaryName is empty. The flag stops the name assignment from
        /// loading a file that has not been written yet.
        /// </summary>
        private void CreateNewPracticeList(string practiceListName)
        {
            DictionaryRepository.ActivePracticeDictionary.Clear();
            DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.Clear();
            this.PracticeListInitialized = true;
            this.SaveOrNewPracticeListEvent = true;
            // With the flag set, this assignment stores the name and resets the flag without
            // reading any file.
            this.SelectedPracticeListName = practiceListName;
            SavePracticeList();
        }
        /// <summary>
        /// Always true, so the command is never disabled. The Can properties for delete, add all,
        /// remove all, add random, save and print below do the same.
        /// </summary>
        public bool CanCreateNewPracticeList
        {
            get { return true; }
        }

        private RelayCommand _deleteCurrentPracticeList;
        public ICommand DeleteCurrentPracticeListCommand
        {
            get
            {
                if (_deleteCurrentPracticeList == null)
                {
                    _deleteCurrentPracticeList = new RelayCommand(param => this.DeleteCurrentPracticeList(), param => this.CanDeleteCurrentPracticeList);
                }
                return _deleteCurrentPracticeList;
            }
        }
        /// <summary>
        /// Asks for confirmation using interface words; on No, nothing changes. On Yes, it clears
        /// the records, deletes the list's file, marks no list as initialized, and removes the list
        /// from the repository by name. SelectedPracticeListName is left unchanged.
        /// </summary>
        public void DeleteCurrentPracticeList()
        {
            var result = MessageBox.Show(this.GetInterfaceWord("ConfirmationMessage_DeleteList"), this.GetInterfaceWord("ConfirmationMessageTitle_DeleteList"), MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            { 
                DictionaryRepository.ActivePracticeDictionary.Clear();
                string appdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                appdataFolder = Path.Combine(appdataFolder, "Torvitor");
                // The file is found under CommonApplicationData\Torvitor\lists by the current
                // list's DictionaryFileName. The list is then removed from the repository by
                // DictionaryName.
                string listPath = Path.Combine(Path.Combine(appdataFolder, "lists"), DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryFileName);
                // A missing file is skipped, and the repository entry is still removed.
                if (File.Exists(listPath))
                {
                    File.Delete(listPath);
                }
                this.PracticeListInitialized = false;
                DictionaryRepository.RemovePracticeList(DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName);

            }
        }
       
       

        public bool CanDeleteCurrentPracticeList
        {
            get { return true; }
        }


        private RelayCommand _addAllToPracticeList;
        public ICommand AddAllToPracticeListCommand
        {
            get
            {
                if (_addAllToPracticeList == null)
                {
                    _addAllToPracticeList = new RelayCommand(param => this.AddAllToPracticeList(), param => this.CanAddAllToPracticeList);
                }
                return _addAllToPracticeList;
            }
        }
        /// <summary>
        /// Adds records through the repository and then saves the list.
        /// </summary>
        public void AddAllToPracticeList()
        {
            DictionaryRepository.AddAllToActivePracticeDictionary();
            // The repository changes first, then the whole list is written as SavePracticeList
            // decides: a first save on this thread, later saves in the background.
            SavePracticeList();

        }
        public bool CanAddAllToPracticeList
        {
            get { return true; }
        }

        private RelayCommand _removeAllFromPracticeList;
        public ICommand RemoveAllFromPracticeListCommand
        {
            get
            {
                if (_removeAllFromPracticeList == null)
                {
                    _removeAllFromPracticeList = new RelayCommand(param => this.RemoveAllFromPracticeList(), param => this.CanRemoveAllFromPracticeList);
                }
                return _removeAllFromPracticeList;
            }
        }
        /// <summary>
        /// Empties the records through the repository and saves, so the list stays known in
        /// ActivePracticeLists with no records.
        /// </summary>
        public void RemoveAllFromPracticeList()
        {
            DictionaryRepository.ClearActivePracticeDictionaryRecords();
            SavePracticeList();

        }

        public bool CanRemoveAllFromPracticeList
        {
            get { return true; }
        }

        private RelayCommand _addRandomToPracticeList;
        public ICommand AddRandomToPracticeListCommand
        {
            get
            {
                if (_addRandomToPracticeList == null)
                {
                    _addRandomToPracticeList = new RelayCommand(param => this.AddRandomToPracticeList(), param => this.CanAddRandomToPracticeList);
                }
                return _addRandomToPracticeList;
            }
        }
        /// <summary>
        /// The dialog works on the repository through its own view model. The list is saved only
        /// when ShowDialog returns true; a false or null result writes nothing here.
        /// </summary>
        public void AddRandomToPracticeList()
        {
            AddRandomWordsWindow addRandomWordsWindow = new AddRandomWordsWindow();
            addRandomWordsWindow.DataContext = new AddRandomWordsViewModel(DictionaryRepository);
            addRandomWordsWindow.Owner = Application.Current.MainWindow;
            bool? result = addRandomWordsWindow.ShowDialog();
            if (result.HasValue && result.Value)
            {
                SavePracticeList();
            }
        }

        public bool CanAddRandomToPracticeList
        {
            get { return true; }
        }

        private RelayCommand _savePracticeList;
        public ICommand SavePracticeListCommand
        {
            get
            {
                if (_savePracticeList == null)
                {
                    _savePracticeList = new RelayCommand(param => this.SavePracticeList(), param => this.CanSavePracticeList);
                }
                return _savePracticeList;
            }
        }  
        /// <summary>
        /// Example: right after a new list named Verbs is created, its info name is empty, so
        /// executeSaveList runs at once, and its updates to ActivePracticeLists and
        /// SelectedPracticeListName happen on this thread. A later save of Verbs goes to
        /// StartBackgroundOperation.
        /// </summary>
        public void SavePracticeList()
        {
           if (DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName == String.Empty)
           {
               executeSaveList(null);
           }
           else
           {
               StartBackgroundOperation(executeSaveList, null);
           }
        }
        /// <summary>
        /// First save, when DictionaryName is empty: builds info from the selected name and the
        /// active dictionary's languages, copies it in, writes the file, registers the info and
        /// re-selects the name. Otherwise it writes under the current DictionaryName.
        /// </summary>
        public void executeSaveList(object param)
        {
                if (DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName == String.Empty)
                {
                    DictionaryInfo dictionaryInfo = new DictionaryInfo();
                    // For example, the selected name Verbs gives the file name Verbs.flgl and the
                    // list name Verbs, which is what LoadSelectedPracticeList reads back.
                    dictionaryInfo.DictionaryFileName = this.SelectedPracticeListName + ".flgl";
                    dictionaryInfo.DictionaryName = this.SelectedPracticeListName;
                    dictionaryInfo.LanguageFrom = DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageFrom;
                    dictionaryInfo.LanguageTo = DictionaryRepository.ActiveDictionary.DictionaryInfo.LanguageTo;
                    DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.CopyProperties(dictionaryInfo);
                     DictionaryRepository.ActivePracticeDictionary.SaveDictionaryAsPracticeList(this.SelectedPracticeListName);
                    // The entry is registered only after the write, so a write that throws leaves
                    // ActivePracticeLists unchanged.
                    DictionaryRepository.ActivePracticeLists.Add(dictionaryInfo);
                    // With the flag set, this reassignment raises change notification without
                    // reloading the records that were just saved.
                    this.SaveOrNewPracticeListEvent = true;
                    this.SelectedPracticeListName = DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName;
                }
                else
                {
                    DictionaryRepository.ActivePracticeDictionary.SaveDictionaryAsPracticeList(DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryName);
                    // Compared by file name. When the saved list is the start practice dictionary,
                    // the practice view reloads it so it shows the saved content.
                    if (DictionaryRepository.ActivePracticeDictionary.DictionaryInfo.DictionaryFileName
                        == DictionaryRepository.ActiveStartPracticeDictionary.DictionaryInfo.DictionaryFileName)
                    {
                        {
                            // A null or empty selection in the practice view is first given the
                            // start list's name, so its load has a name to use.
                            if (PracticeViewModel.SelectedPracticeListName == null || PracticeViewModel.SelectedPracticeListName == String.Empty)
                            {
                                PracticeViewModel.SelectedPracticeListName = DictionaryRepository.ActiveStartPracticeDictionary.DictionaryInfo.DictionaryName;
                            }
                            PracticeViewModel.LoadSelectedPracticeList();
                        }
                    } 
                }

        }
         
        public bool CanSavePracticeList
        {
            get { return true; }
        }

        private RelayCommand _closePracticeListNameWindow;
        public ICommand ClosePracticeListWindowCommand
        {
            get
            {
                if (_closePracticeListNameWindow == null)
                {
                    _closePracticeListNameWindow = new RelayCommand(param => this.ClosePracticeListWindow(), param => this.CanClosePracticeListWindow);
                }
                return _closePracticeListNameWindow;
            }
        }
        /// <summary>
        /// Closes each active name dialog. A non-empty typed name then creates and saves a new list
        /// with that name; an empty box only closes. The text is read from the window object after
        /// Close.
        /// </summary>
        public void ClosePracticeListWindow()
        { 
            foreach (Window win in Application.Current.Windows)
            {
                if (win is PracticeListName && win.IsActive)
                {
                    win.Close();
                    if (((PracticeListName)win).PracticeListNameTextBox.Text != String.Empty)
                    {
                        CreateNewPracticeList(((PracticeListName)win).PracticeListNameTextBox.Text);
                    }
                } 
            }
        }

        /// <summary>
        /// Enables the close command only while a PracticeListName window is the active window, the
        /// same check CreateNewPracticeList uses.
        /// </summary>
        public bool CanClosePracticeListWindow
        {
            get 
            {
                foreach (Window win in Application.Current.Windows)
                {
                    if (win is PracticeListName && win.IsActive)
                        return true;
                }
                return false;
            }
        }

        private RelayCommand _printPracticeList;
        public ICommand PrintPracticeListCommand
        {
            get
            {
                if (_printPracticeList == null)
                {
                    _printPracticeList = new RelayCommand(param => this.PrintPracticeList(), param => this.CanPrintPracticeList);
                }
                return _printPracticeList;
            }
        }
        /// <summary>
        /// Only after the user confirms the print dialog does it build an A4 FlowDocument with one
        /// three-column table. A header row holds the languages, then there is one row per record
        /// with key, dash and value, printed under the job name "list".
        /// </summary>
        public void PrintPracticeList()
        {
            // Create PrintDialog
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
            // Set values of FlowDocument
            if (printDialog.ShowDialog().GetValueOrDefault())
            {
                FlowDocument flowDocument = new FlowDocument();
                flowDocument.FontFamily = new FontFamily("Arial");
                flowDocument.FontSize = 12;
                flowDocument.PageWidth = PrintLayout.A4.Size.Width;
                flowDocument.PageHeight = PrintLayout.A4.Size.Height;
                flowDocument.ColumnWidth = PrintLayout.A4.ColumnWidth;
                // Create Table and define Columns of Table
                Table table = new Table();
                flowDocument.Blocks.Add(table);
                // Column widths are fractions of the page width: a tenth for the key, a fiftieth
                // for the dash and half for the value. For example, a page 800 units wide gives
                // 80, 16 and 400.
                table.Columns.Add(new TableColumn
                {
                    Width = new GridLength(flowDocument.PageWidth / 10)
                });
                table.Columns.Add(new TableColumn
                {
                    Width = new GridLength(flowDocument.PageWidth / 50)
                });    
                table.Columns.Add(new TableColumn
                {
                    Width = new GridLength(flowDocument.PageWidth / 2)
                });    
                // create a new TableRowGroup object and fill with TableRow objects
                TableRowGroup tableRows = new TableRowGroup();           
                TableRow tableRow = new TableRow();
                tableRows.Rows.Add(tableRow);
                // The header languages come from ActivePracticeListDictionary, while the rows
                // below come from ActivePracticeDictionary.
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DictionaryRepository.ActivePracticeListDictionary.DictionaryInfo.LanguageFrom))));
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DictionaryRepository.ActivePracticeListDictionary.DictionaryInfo.LanguageTo))));
                // With no records, only the header row is printed.
                for (int i = 0; i < DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Count; i++)
                {                    
                    DictionaryRecord dictionaryRecord = DictionaryRepository.ActivePracticeDictionary.DictionaryRecords[i];
                    tableRow = new TableRow();
                    tableRows.Rows.Add(tableRow);
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionaryRecord.Key))));
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionaryRecord.Value))));                   
                }
                table.RowGroups.Add(tableRows);
                // Print flow document page
                IDocumentPaginatorSource paginatorSource = flowDocument;
                // DocumentPaginator is reached through the IDocumentPaginatorSource interface,
                // which FlowDocument implements explicitly.
                printDialog.PrintDocument(paginatorSource.DocumentPaginator, "list");
            }
        }
        public bool CanPrintPracticeList
        {
            get { return true; }
        }
    }
}
