/*
 * Keeps the dictionaries found in the shared application-data "Torvitor\dicts" folder and tracks
 * which one is active, including whether its reversed copy is swapped in. It also mirrors the
 * active dictionary into the practice-list and practice dictionaries. The constructor scans the
 * folder, then restores the active dictionary and direction stored in Configuration.Instance.
 * SetActiveDictionary, SetActiveReverseDictionary and SetActivePracticeListDictionary must run in
 * that order, because each one rebuilds its data from the one before. Practice lists are encrypted
 * files in the "lists" folder, and only those whose first record names the active language pair
 * are kept. The writers build "@left@|@right@" lines, encrypt them with Encryptor and save them to
 * disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Torvitor.Crypto;
using Torvitor.Util;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Torvitor.Model
{
    public class DictionaryRepository : INotifyPropertyChanged
    {
        /// <summary>
        /// Text placed in default practice-list file names between the language pair and ".flgl".
        /// </summary>
        private readonly string _defaultPracticeListLocalization;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public ObservableCollection<DictionaryInfo> Dictionaries { get; set; }
        public ObservableCollection<WordlistInfo> WordlistInfos { get; set; }
        /// <summary>
        /// Created once in the constructor and then refilled in place by Load and Clone, so holders
        /// of this reference see dictionary switches and direction swaps.
        /// </summary>
        public TorvitorDictionary ActiveDictionary { get; set; }
        /// <summary>
        /// Holds copies of the active dictionary's records, made by
        /// SetActivePracticeListDictionary. ActivePracticeDictionary is the subset of those copies
        /// chosen for practice.
        /// </summary>
        public TorvitorDictionary ActivePracticeListDictionary { get; set; }
        public TorvitorDictionary ActivePracticeDictionary { get; set; }
        public TorvitorDictionary ActiveStartPracticeDictionary { get; set; }
        public ObservableCollection<DictionaryInfo> ActivePracticeLists { get; set; }

        /// <summary>
        /// True when at least one known dictionary has no reversed file. It is false when
        /// Dictionaries is empty.
        /// </summary>
        public bool HasDictionariesToReverse
        {
            get { return Dictionaries.Any(x => !x.HasReverseDictionary); }
        }

        public DictionaryRepository(string defaultPracticeListLocalization)
        {
            _defaultPracticeListLocalization = defaultPracticeListLocalization;
            Dictionaries = new ObservableCollection<DictionaryInfo>();
            WordlistInfos = new ObservableCollection<WordlistInfo>();
            ActiveDictionary = new TorvitorDictionary();
            ActivePracticeListDictionary = new TorvitorDictionary();
            ActivePracticeDictionary = new TorvitorDictionary();
            ActiveStartPracticeDictionary = new TorvitorDictionary();
            ActivePracticeLists = new ObservableCollection<DictionaryInfo>();

            // The folder scan must fill Dictionaries before any name can be chosen. With no
            // dictionaries, nothing is made active and the active objects stay empty.
            AddExistingDictionaries();
            if (Dictionaries.Count > 0)
            {
                // Falls back to the oldest dictionary when the configuration has no name or names
                // a dictionary no longer on disk.
                if (Configuration.Instance.ActiveDictionary == string.Empty || !HasDictionary(Configuration.Instance.ActiveDictionary))
                {
                    SetActiveDictionary(Dictionaries[0].DictionaryName);
                    SetActivePracticeListDictionary();
                }
                else
                {
                    // SetActiveDictionary resets IsReverseDictionaryActive to false, and
                    // SetActiveReverseDictionary then toggles it back to true while swapping the
                    // reversed records in. The practice list is rebuilt again after the swap so
                    // that its records and language pair match the reversed direction.
                    if (HasDictionary(Configuration.Instance.ActiveDictionary) && Configuration.Instance.IsReverseDictionaryActive)
                    {
                        SetActiveDictionary(Configuration.Instance.ActiveDictionary);
                        SetActivePracticeListDictionary();
                        SetActiveReverseDictionary();
                        SetActivePracticeListDictionary();
                    }
                    else
                    {
                        SetActiveDictionary(Configuration.Instance.ActiveDictionary);
                        SetActivePracticeListDictionary();
                    }
                }
            }
        }

        /// <summary>
        /// DictionaryInfo reads its details from the named file. WordlistInfos gets one entry for
        /// the dictionary and a second for "Reversed" plus the file name when a reverse exists, so
        /// it can hold more entries than Dictionaries. For example, "EnDe.flg" with a reverse adds
        /// "EnDe.flg" and "ReversedEnDe.flg".
        /// </summary>
        public void AddDictionary(string fileName, bool hasReverseDictionary)
        {
            var newDictionary = new DictionaryInfo(fileName);
            newDictionary.HasReverseDictionary = hasReverseDictionary;
            Dictionaries.Add(newDictionary);

            WordlistInfos.Add(new WordlistInfo()
            {
                DictionaryFileName = newDictionary.DictionaryFileName,
                DictionaryName = newDictionary.DictionaryName,
                AuthorName = newDictionary.AuthorName,
                WordsCount = newDictionary.WordsCount
            });

            if (hasReverseDictionary)
            {
                //add reverse dictionary to WordlistInfos collection
                var reverseDictionaryInfo = new DictionaryInfo(string.Format("Reversed{0}", fileName));
                WordlistInfos.Add(new WordlistInfo()
                {
                    DictionaryFileName = reverseDictionaryInfo.DictionaryFileName,
                    DictionaryName = reverseDictionaryInfo.DictionaryName,
                    AuthorName = reverseDictionaryInfo.AuthorName,
                    WordsCount = reverseDictionaryInfo.WordsCount
                });
            }
        }

        public void SetActiveDictionary(string name)
        {
            // Every entry is first marked inactive, and only a name match is marked active and
            // loaded. An unknown name leaves none active and leaves ActiveDictionary and the
            // configuration unchanged.
            foreach (var d in Dictionaries)
            {
                d.IsActive = false;
                if (d.DictionaryName != name) continue;

                d.IsActive = true;
                ActiveDictionary.Load(d.DictionaryFileName);
                // Read from the file again, so fonts saved since the start are not lost.
                ActiveDictionary.DictionaryInfo.CopyProperties(new DictionaryInfo(d.DictionaryFileName));
                // The reversed records go into a fresh dictionary attached to the active one,
                // which SetActiveReverseDictionary needs before it can swap directions.
                if (d.HasReverseDictionary)
                {
                    ActiveDictionary.ReverseDictionary = new TorvitorDictionary();
                    ActiveDictionary.ReverseDictionary.DictionaryInfo = new DictionaryInfo(string.Format("Reversed{0}", d.DictionaryFileName));
                    ActiveDictionary.ReverseDictionary.Load(string.Format("Reversed{0}", d.DictionaryFileName));
                }
                // Clears any filter and selects the first record, or null when the dictionary has
                // no records.
                ActiveDictionary.RecordNameFilter = string.Empty;
                ActiveDictionary.RecordName = ActiveDictionary.DictionaryRecords.Count > 0
                    ? ActiveDictionary.DictionaryRecords.FirstOrDefault()
                    : null;

                Configuration.Instance.ActiveDictionary = d.DictionaryName;
                // After this call the forward direction is always the one active.
                Configuration.Instance.IsReverseDictionaryActive = false;
            }
        }

        /// <summary>
        /// Swaps ActiveDictionary and its ReverseDictionary through a temporary clone, like
        /// swapping two variables through a third. ReverseDictionary must have been set by
        /// SetActiveDictionary. The flag is toggled rather than set, so two calls return to the
        /// forward direction.
        /// </summary>
        public void SetActiveReverseDictionary()
        {
            var temporaryDict = new TorvitorDictionary();
            temporaryDict.Clone(ActiveDictionary);

            ActiveDictionary.Clone(ActiveDictionary.ReverseDictionary);
            ActiveDictionary.ReverseDictionary.Clone(temporaryDict);
            // FirstOrDefault gives null when the newly active side has no records.
            ActiveDictionary.RecordName = ActiveDictionary.DictionaryRecords.FirstOrDefault();

            Configuration.Instance.IsReverseDictionaryActive = !Configuration.Instance.IsReverseDictionaryActive;
        }

        public void SetActivePracticeListDictionary()
        {
            // Both practice dictionaries are emptied, so any practice selection made for the
            // previous dictionary is dropped.
            ActivePracticeListDictionary.DictionaryRecords.Clear();
            ActivePracticeListDictionary.FilteredRecords.Clear();
            ActivePracticeDictionary.DictionaryRecords.Clear();
            ActivePracticeDictionary.FilteredRecords.Clear();
            ActivePracticeListDictionary.DictionaryInfo.CopyProperties(ActiveDictionary.DictionaryInfo);

            for (int i = 0; i < ActiveDictionary.DictionaryRecords.Count; i++)
            {
                // Each record is a new DictionaryRecord copied from the active one. The same new
                // object goes into both DictionaryRecords and FilteredRecords of the practice-list
                // dictionary.
                var record = new DictionaryRecord(
                    ActiveDictionary.DictionaryRecords[i].Key,
                    ActiveDictionary.DictionaryRecords[i].Value,
                    ActiveDictionary.DictionaryRecords[i].Guid);

                ActivePracticeListDictionary.DictionaryRecords.Add(record);
                ActivePracticeListDictionary.FilteredRecords.Add(record);
            }

            // LoadActivePracticeLists only adds entries, so the old lists are cleared first to
            // avoid keeping lists for another language pair.
            ActivePracticeLists.Clear();
            LoadActivePracticeLists();
        }

        public void LoadActivePracticeLists()
        {
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string listsDir = Path.Combine(sharedDocsDir, "lists");
            // Without a lists folder nothing is loaded and ActivePracticeLists stays empty.
            if (Directory.Exists(listsDir))
            {
                var oDir = new DirectoryInfo(listsDir);
                var oFiles = oDir.GetFiles();

                if (oFiles.Count() == 0)
                {
                    // An empty folder gets one default list per known dictionary before scanning.
                    CreateDefaultPracticeLists();
                }

                LoadActivePracticeListsInDirectory(oDir);

                if (ActivePracticeLists.Count == 0)
                {
                    // When no file matches the active language pair, a default list for that pair
                    // is written and the folder is scanned again. The rescan calls GetFiles anew,
                    // so it sees the new file.
                    CreateDefaultPracticeListForActiveDictionary();
                    LoadActivePracticeListsInDirectory(oDir);
                }
            }
        }

        private void LoadActivePracticeListsInDirectory(DirectoryInfo listsDirectory)
        {
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");

            foreach (FileInfo file in listsDirectory.GetFiles())
            {
                // Each file is read back from the "lists" folder by its name and decrypted before
                // being parsed as CSV.
                var stream = Encryptor.GetDecryptedDictionaryStream(Path.Combine(Path.Combine(sharedDocsDir, "lists"), file.Name));

                //check first record
                var firstPracticeListRecord = new CsvRecord();
                using (var csv = new CsvReader(stream, Encoding.UTF8)
                {
                    HasHeaderRow = false,
                    TrimColumns = false
                })
                {
                    // Only the first record is read; the loop breaks at once, and that record
                    // holds the list's language pair.
                    while (csv.ReadNextRecord())
                    {
                        //get first record in file
                        csv.Fields.ForEach(field => firstPracticeListRecord.Fields.Add(field));
                        break;
                    }
                }

                // Matching is an exact string comparison of the first two fields with the active
                // dictionary's LanguageFrom and LanguageTo.
                if (firstPracticeListRecord.Fields[0] == ActiveDictionary.DictionaryInfo.LanguageFrom &&
                    firstPracticeListRecord.Fields[1] == ActiveDictionary.DictionaryInfo.LanguageTo)
                {
                    var info = new DictionaryInfo();
                    info.DictionaryFileName = file.Name;
                    // Drops the last five characters, which removes ".flgl". For example,
                    // "10.flgl" becomes the list name "10".
                    info.DictionaryName = file.Name.Substring(0, file.Name.Length - 5);
                    info.LanguageFrom = ActiveDictionary.DictionaryInfo.LanguageFrom;
                    info.LanguageTo = ActiveDictionary.DictionaryInfo.LanguageTo;
                    ActivePracticeLists.Add(info);
                }
            }
        }

        private void AddExistingDictionaries()
        {
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string dictsDir = Path.Combine(sharedDocsDir, "dicts");

            if (!Directory.Exists(dictsDir)) return;

            var dictsDirInfo = new DirectoryInfo
            (dictsDir);
            // Files whose lower-cased name contains "reversed" are skipped, because they are
            // handled as reverses of other files. Sorting by creation time makes Dictionaries[0],
            // the constructor's fallback, the oldest file.
            var dictFiles = dictsDirInfo.GetFiles("*.flg")
                .Where(x => !x.Name.ToLower().Contains("reversed"))
                .OrderBy(f => f.CreationTime)
                .ToArray();

            string[] dictFilePaths = new string[dictFiles.Length];
            for (int i = 0; i < dictFiles.Length; i++)
            {
                dictFilePaths[i] = dictFiles[i].FullName;
            }

            foreach (string path in dictFilePaths)
            {
                // The file name is taken as the text after the last backslash, the Windows path
                // separator.
                string[] dictPathParts = path.Split('\\');
                string dictionaryFileName = dictPathParts[dictPathParts.Length - 1];

                // The reverse must be named exactly "Reversed" plus the file name, for example
                // "ReversedEnDe.flg" for "EnDe.flg".
                bool hasReverseDict = dictsDirInfo.GetFiles().Any(x => x.Name == string.Format("Reversed{0}", dictionaryFileName));

                AddDictionary(dictionaryFileName, hasReverseDict);
            }
        }

        /// <summary>
        /// Builds a reversed copy of a dictionary file and reports to the callbacks: the message
        /// first, then the maximum as the source record count, then progress. Reverse reports
        /// progress too, and the writing loop below counts from 1 again with the same callback.
        /// </summary>
        public void ReverseDictionary(DictionaryInfo dInfo, Action<int> progress, Action<int> max, Action<string> message)
        {
            var reverseDict = new TorvitorDictionary();
            reverseDict.Load(dInfo.DictionaryFileName);

            message(string.Format("Reversing {0}-{1}", dInfo.LanguageFrom, dInfo.LanguageTo));
            max(reverseDict.DictionaryRecords.Count);
            progress(0);

            // Reversed records are sorted by key, so the saved file is in key order.
            List<DictionaryRecord> reversedRecords = reverseDict.Reverse(progress).OrderBy(k => k.Key).ToList();
            var dictContentBuilder = new StringBuilder();

            //add destination and source languages
            dictContentBuilder.Append("@" + dInfo.LanguageTo + "@|@" + dInfo.LanguageFrom + "@" + Environment.NewLine);
            //add author name
            dictContentBuilder.Append("@Author name@|@" + dInfo.AuthorName + "@" + Environment.NewLine);
            //add fonts
            if (dInfo.SourceFontFamily != null && dInfo.DestFontFamily != null)
            {
                // The four backslash-separated font parts put the destination family and size
                // before the source ones, swapping them along with the direction.
                dictContentBuilder.Append("@Font@|@" + string.Format("{0}\\{1}\\{2}\\{3}",
                    dInfo.DestFontFamily.Source, dInfo.DestFontSize,
                    dInfo.SourceFontFamily.Source, dInfo.SourceFontSize) + "@" + Environment.NewLine);
            }
            // The RTL line is written only when either side is RTL, with an empty field for the
            // other side. For example, RTL source only gives "@@|@RTL@".
            if (dInfo.IsSourceRTL || dInfo.IsDestinationRTL)
            {
                dictContentBuilder.Append(string.Format("@{0}@|@{1}@",
                    dInfo.IsDestinationRTL ? "RTL" : string.Empty,
                    dInfo.IsSourceRTL ? "RTL" : string.Empty) + Environment.NewLine);
            }

            int counter = 0;
            foreach (DictionaryRecord record in reversedRecords)
            {
                dictContentBuilder.Append("@" + record.Key + "@|@" + record.Value + "@" + Environment.NewLine);
                progress(++counter);
            }

            string dictionaryContent = dictContentBuilder.ToString();
            byte[] data = Encryptor.EncryptData(dictionaryContent);

            //save to file
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string dictsDir = Path.Combine(sharedDocsDir, "dicts");
            // The file is named "Reversed" plus the loaded dictionary's DictionaryName, and
            // FileMode.Create overwrites any earlier reverse.
            using (var fs = new FileStream(Path.Combine(dictsDir, "Reversed" + reverseDict.DictionaryName), FileMode.Create, FileAccess.Write))
            {
                fs.Write(data, 0, data.Length);
                fs.Close();
            }
        }

        /// <summary>
        /// Linear scan with exact, case-sensitive name comparison. It returns false for an empty
        /// collection.
        /// </summary>
        public bool HasDictionary(string dictionaryName)
        {
            bool has = false;
            foreach(var d in Dictionaries)
            {
                if (d.DictionaryName == dictionaryName)
                {
                    has = true;
                    break;
                }
            }
            return has;
        }

        public void ClearActivePracticeDictionaryRecords()
        {
            // Only DictionaryRecords is cleared; FilteredRecords of the practice dictionary is
            // left as it is.
            ActivePracticeDictionary.DictionaryRecords.Clear();
        }

        public void AddAllToActivePracticeDictionary()
        {
            // Replaces the practice set with fresh copies of every practice-list record, in the
            // same order.
            ActivePracticeDictionary.DictionaryRecords.Clear();
            for (int i = 0; i < ActivePracticeListDictionary.DictionaryRecords.Count; i++)
            {
                ActivePracticeDictionary.DictionaryRecords.Add(new DictionaryRecord(ActivePracticeListDictionary.DictionaryRecords[i].Key,
                    ActivePracticeListDictionary.DictionaryRecords[i].Value, ActivePracticeListDictionary.DictionaryRecords[i].Guid));
            }
        }

        public void AddItemAtIndexToActivePracticeDictionary(int index)
        {
            // The index refers to the practice-list records and must be in range. Repeated calls
            // with the same index add duplicate copies.
            ActivePracticeDictionary.DictionaryRecords.Add(new DictionaryRecord(ActivePracticeListDictionary.DictionaryRecords[index].Key,
                    ActivePracticeListDictionary.DictionaryRecords[index].Value, ActivePracticeListDictionary.DictionaryRecords[index].Guid));
        }

        /// <summary>
        /// Only practice list names that parse as an int count, such as "10" and not the default
        /// list, and they are ordered by their number. When there are none, the method returns 1.
        /// </summary>
        public int GetHighestPracticeListNumber()
        {
            int max = 1;

            // Sorting is numeric, not by text: lists "3", "10" and "Basic" give 10, where a string
            // sort would put "3" first. A sole list named "0" gives 0, not 1.
            var lastDictInfo = ActivePracticeLists
                .Where(di => int.TryParse(di.DictionaryName, out _))
                .OrderByDescending(di => int.Parse(di.DictionaryName))
                .FirstOrDefault();

            if (lastDictInfo != null)
            {
                max = int.Parse(lastDictInfo.DictionaryName);
            }
           
            return max;
        }

        public void RemovePracticeList(string listName)
        {
            // Removes only the first list with that name, and only from the in-memory collection.
            // No file is touched.
            var item = ActivePracticeLists.Where(l => l.DictionaryName == listName).FirstOrDefault();
            if (item != null)
            {
                ActivePracticeLists.Remove(item);
            }
        }

        public void CreateDefaultPracticeLists()
        {
            // Writes one file per dictionary, named "<from> <to> <localization>.flgl". It holds
            // only the language header, which is exactly what LoadActivePracticeListsInDirectory
            // matches. Dictionaries with the same language pair write to the same file, so the
            // last one wins.
            foreach (var dictinfo in Dictionaries)
            {
                string practiceListContent = "@" + dictinfo.LanguageFrom + "@|@" + dictinfo.LanguageTo + "@" + Environment.NewLine;
                byte[] data = Encryptor.EncryptData(practiceListContent);

                //save to file
                string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
                var plFileStream = new FileStream(Path.Combine(Path.Combine(sharedDocsDir, "lists"), dictinfo.LanguageFrom + " " + dictinfo.LanguageTo + " " + _defaultPracticeListLocalization + ".flgl"), FileMode.Create, FileAccess.Write);
                plFileStream.Write(data, 0, data.Length);
                plFileStream.Close();
                plFileStream.Dispose();
            }
        }

        public void CreateDefaultPracticeListForActiveDictionary()
        {
            // Uses the active dictionary's current pair, so after SetActiveReverseDictionary the
            // default list is for the reversed direction.
            DictionaryInfo activeDictInfo = ActiveDictionary.DictionaryInfo;

            string practiceListContent = "@" + activeDictInfo.LanguageFrom + "@|@" + activeDictInfo.LanguageTo + "@" + Environment.NewLine;
            byte[] data = Encryptor.EncryptData(practiceListContent);

            //save to file
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            var plFileStream = new FileStream(Path.Combine(Path.Combine(sharedDocsDir, "lists"), activeDictInfo.LanguageFrom + " " + activeDictInfo.LanguageTo + " " + _defaultPracticeListLocalization + ".flgl"), FileMode.Create, FileAccess.Write);
            plFileStream.Write(data, 0, data.Length);
            plFileStream.Close();
            plFileStream.Dispose();
        }

        /// <summary>
        /// Writes two encrypted dictionary files from the given infos, with default Arial 12 fonts.
        /// The forward file ends with a placeholder "@@|@@" record and no trailing newline. The
        /// reverse file has headers only. Both language pairs are written as given, so the caller
        /// must supply reverseInfo with its languages already swapped.
        /// </summary>
        public void SaveEmptyDictionary(DictionaryInfo info, DictionaryInfo reverseInfo)
        {
            var dictContentBuilder = new StringBuilder();

            //add destination and source languages
            dictContentBuilder.Append("@" + info.LanguageFrom + "@|@" + info.LanguageTo + "@" + Environment.NewLine);
            //add author name
            dictContentBuilder.Append("@Author name@|@" + info.AuthorName + "@" + Environment.NewLine);
            //add fonts
            dictContentBuilder.Append("@Font@|@" + string.Format("{0}\\{1}\\{2}\\{3}",
                "Arial", "12",
                "Arial", "12") + "@" + Environment.NewLine);
            //add artificial empty record
            dictContentBuilder.Append("@@|@@");
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string dictsDir = Path.Combine(sharedDocsDir, "dicts");
            string dictPath = Path.Combine(dictsDir, info.DictionaryFileName);
            // Any existing file is deleted first, then the file is created fresh.
            if (File.Exists(dictPath))
            {
                File.Delete(dictPath);
            }
            var fs = new FileStream(dictPath, FileMode.Create, FileAccess.Write);
            byte[] data = Encryptor.EncryptData(dictContentBuilder.ToString());
            fs.Write(data, 0, data.Length);
            fs.Close();
            fs.Dispose();

            //now reverse
            dictContentBuilder = new StringBuilder();

            //add destination and source languages
            dictContentBuilder.Append("@" + reverseInfo.LanguageFrom + "@|@" + reverseInfo.LanguageTo + "@" + Environment.NewLine);
            //add author name
            dictContentBuilder.Append("@Author name@|@" + reverseInfo.AuthorName + "@" + Environment.NewLine);
            //add fonts
            dictContentBuilder.Append("@Font@|@" + string.Format("{0}\\{1}\\{2}\\{3}",
                "Arial", "12",
                "Arial", "12") + "@" + Environment.NewLine);

            // The same delete-then-create step is repeated for the reverse file's own name.
            dictPath = Path.Combine(dictsDir, reverseInfo.DictionaryFileName);
            if (File.Exists(dictPath))
            {
                File.Delete(dictPath);
            }
            fs = new FileStream(dictPath, FileMode.Create, FileAccess.Write);
            data = Encryptor.EncryptData(dictContentBuilder.ToString());
            fs.Write(data, 0, data.Length);
            fs.Close();
            fs.Dispose();
        }
    }
}
