/*
 * Backs a dialog that copies randomly chosen records from the active practice-list dictionary into
 * the active practice dictionary. The command runs AddWords with the dialog window as its
 * parameter. AddWords reads NumberOfRandomWords and DeleteOldList, which the dialog binds to, then
 * closes the window with a positive result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Torvitor.Model;

namespace Torvitor.ViewModel
{
    public class AddRandomWordsViewModel : WorkspaceViewModel
    {
        #region Properties

        public DictionaryRepository DictionaryRepository { get; set; }
        #endregion // Properties

        #region Constructor

        public AddRandomWordsViewModel(DictionaryRepository dict)
        {
            DictionaryRepository = dict;
        }
        #endregion // Constructor

        #region AddWordsCommand

        /// <summary>
        /// Created on first read of AddWordsCommand, and it can always execute.
        /// </summary>
        private RelayCommand _addWordsCommand;

        public ICommand AddWordsCommand
        {
            get
            {
                if (_addWordsCommand == null)
                {
                    _addWordsCommand = new RelayCommand(
                        param => this.AddWords(param),
                        param => true
                        );
                }
                return _addWordsCommand;
            }
        }


        #endregion // AddWordsCommand

        #region AddWords Command

        public void AddWords(object window)
        {
            // One record is added when the count box is left empty.
            uint number = 1;

            if (!string.IsNullOrEmpty(NumberOfRandomWords))
            {
                // A text that uint.TryParse rejects, such as "abc" or "-3", sets number to 0, so
                // no records are added.
                uint.TryParse(NumberOfRandomWords, out number);
            }

            // The count is capped at the source size: asking for 50 from a 12-record list gives
            // 12, and an empty list gives 0.
            if (number > DictionaryRepository.ActivePracticeListDictionary.DictionaryRecords.Count)
            {
                number = (uint)DictionaryRepository.ActivePracticeListDictionary.DictionaryRecords.Count;
            }

            // Without this, the new records are added after the existing practice records.
            if (DeleteOldList)
            {
                // Remove existing list
                DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Clear();
            }

            Random rnd = new Random();

            // Each pass draws a new index from 0 to Count-1, with replacement, so the same source
            // index can be chosen more than once.
            for (int i = 0; i < number; i++)
            {
                int rndNumber = rnd.Next(DictionaryRepository.ActivePracticeListDictionary.DictionaryRecords.Count);
                DictionaryRepository.AddItemAtIndexToActivePracticeDictionary(rndNumber);

                // Remove empty items which may remain from the old ones
                Util.DictionaryRecord dummy = DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Where(r => r.Key == " " && r.Value == " ").FirstOrDefault();
                // Each pass removes at most one record whose key and value are both a single
                // space.
                if (dummy != null)
                {
                    DictionaryRepository.ActivePracticeDictionary.DictionaryRecords.Remove(dummy);
                }
                
            }

            // Setting DialogResult lets the caller's ShowDialog return true.
            if (window is Window)
            {
                ((Window)window).DialogResult = true;
                ((Window)window).Close();
            }
        }

        private bool _deleteOldList;
        public bool DeleteOldList
        {
            get
            {
                return _deleteOldList;
            }
            set
            {
                _deleteOldList = value;
            }
        }

        public string NumberOfRandomWords { get; set; }
        #endregion // AddWords Command
    }
}
