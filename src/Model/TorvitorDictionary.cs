using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Torvitor.Crypto;
using Torvitor.Util;

namespace Torvitor.Model
{
    /// <summary>
    /// One loaded word list: a dictionary, a reversed dictionary or a practice list.
    /// </summary>
    public class TorvitorDictionary : INotifyPropertyChanged
    {
        private DictionaryRecord _recordName;
        private string _recordNameFilter = string.Empty;
        private bool _dictionaryChanged;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public TorvitorDictionary()
        {
            DictionaryInfo = new DictionaryInfo();
            DictionaryRecords = new ObservableCollection<DictionaryRecord>();
            FilteredRecords = new ObservableCollection<DictionaryRecord>();
        }

        public DictionaryInfo DictionaryInfo { get; set; }
        public TorvitorDictionary ReverseDictionary { get; set; }

        /// <summary>
        /// The file name last loaded, e.g. "English_Deutsch.flg".
        /// </summary>
        public string DictionaryName { get; set; }

        public ObservableCollection<DictionaryRecord> DictionaryRecords { get; private set; }
        public ObservableCollection<DictionaryRecord> FilteredRecords { get; private set; }

        /// <summary>
        /// The selected record.
        /// </summary>
        public DictionaryRecord RecordName
        {
            get { return _recordName; }
            set
            {
                _recordName = value;
                RaisePropertyChanged("RecordName");
            }
        }

        public bool DictionaryChanged
        {
            get { return _dictionaryChanged; }
            set
            {
                _dictionaryChanged = value;
                RaisePropertyChanged("DictionaryChanged");
            }
        }

        /// <summary>
        /// Text starting or ending with "*" filters the keys ("*ing", "ab*", "*x*", case ignored)
        /// and selects the first match. Other text keeps every record and selects the first key
        /// starting with it; with none, the selection stays.
        /// </summary>
        public string RecordNameFilter
        {
            get { return _recordNameFilter; }
            set
            {
                // Kept apart, because a list bound to FilteredRecords drops its selection while
                // the records are refilled.
                DictionaryRecord selectedRecord = _recordName;
                _recordNameFilter = value;
                RefreshFilteredRecords();

                if (IsWildcard(value))
                {
                    RecordName = FilteredRecords.FirstOrDefault();
                }
                else
                {
                    RecordName = DictionaryRecords.FirstOrDefault(r => r.Key.StartsWith(value, StringComparison.OrdinalIgnoreCase)) ?? selectedRecord;
                }

                RaisePropertyChanged("RecordNameFilter");
            }
        }

        private static bool IsWildcard(string filter)
        {
            return filter.StartsWith("*") || filter.EndsWith("*");
        }

        private void RefreshFilteredRecords()
        {
            FilteredRecords.Clear();
            foreach (var record in DictionaryRecords.Where(r => MatchesFilter(r.Key)))
            {
                FilteredRecords.Add(record);
            }
        }

        private bool MatchesFilter(string key)
        {
            string pattern = _recordNameFilter.Trim('*');
            bool leadingStar = _recordNameFilter.StartsWith("*");
            bool trailingStar = _recordNameFilter.EndsWith("*");

            if (leadingStar && trailingStar)
            {
                return key.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            if (leadingStar)
            {
                return key.EndsWith(pattern, StringComparison.OrdinalIgnoreCase);
            }
            if (trailingStar)
            {
                return key.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
            }
            return true;
        }

        private static string DataFolder(string folderName)
        {
            string sharedDocsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            return Path.Combine(sharedDocsDir, folderName);
        }

        #region Load and save

        /// <summary>
        /// Reads dicts\fileName. The header lines are skipped as DictionaryInfo reads them:
        /// language pair, author name, an optional font line and an optional RTL line.
        /// </summary>
        public void Load(string fileName)
        {
            ReadRecords(Path.Combine(DataFolder("dicts"), fileName), true);
            DictionaryName = fileName;
            DictionaryChanged = false;
        }

        /// <summary>
        /// Reads lists\fileName, whose first line is the language pair; a missing file leaves the
        /// list empty.
        /// </summary>
        public void LoadAsPracticeList(string fileName)
        {
            string listPath = Path.Combine(DataFolder("lists"), fileName);
            if (File.Exists(listPath))
            {
                ReadRecords(listPath, false);
            }
            else
            {
                Clear();
            }
        }

        private void ReadRecords(string filePath, bool dictionaryHeader)
        {
            DictionaryRecords.Clear();

            using (var csv = new CsvReader(Encryptor.GetDecryptedDictionaryStream(filePath), Encoding.UTF8)
            {
                HasHeaderRow = false,
                TrimColumns = false
            })
            {
                int line = -1;
                int rtlLine = 2;
                while (csv.ReadNextRecord())
                {
                    line++;
                    List<string> fields = csv.Fields;

                    if (line == 0 || (dictionaryHeader && line == 1))
                    {
                        continue;
                    }
                    if (dictionaryHeader && line == 2 && fields[0] == "Font")
                    {
                        rtlLine = 3;
                        continue;
                    }
                    if (dictionaryHeader && line == rtlLine && (fields[0] == "RTL" || fields[1] == "RTL"))
                    {
                        continue;
                    }

                    DictionaryRecords.Add(new DictionaryRecord(fields[0], fields[1], Guid.NewGuid()));
                }
            }

            RefreshFilteredRecords();
        }

        /// <summary>
        /// Writes dicts\DictionaryName in the layout DictionaryRepository.ReverseDictionary writes,
        /// and keeps DictionaryInfo.WordsCount at the number of records written.
        /// </summary>
        public void SaveDictionary()
        {
            var dictContentBuilder = new StringBuilder();

            dictContentBuilder.Append("@" + DictionaryInfo.LanguageFrom + "@|@" + DictionaryInfo.LanguageTo + "@" + Environment.NewLine);
            dictContentBuilder.Append("@Author name@|@" + DictionaryInfo.AuthorName + "@" + Environment.NewLine);
            if (DictionaryInfo.SourceFontFamily != null && DictionaryInfo.DestFontFamily != null)
            {
                dictContentBuilder.Append("@Font@|@" + string.Format("{0}\\{1}\\{2}\\{3}",
                    DictionaryInfo.SourceFontFamily.Source, DictionaryInfo.SourceFontSize,
                    DictionaryInfo.DestFontFamily.Source, DictionaryInfo.DestFontSize) + "@" + Environment.NewLine);
            }
            if (DictionaryInfo.IsSourceRTL || DictionaryInfo.IsDestinationRTL)
            {
                dictContentBuilder.Append(string.Format("@{0}@|@{1}@",
                    DictionaryInfo.IsSourceRTL ? "RTL" : string.Empty,
                    DictionaryInfo.IsDestinationRTL ? "RTL" : string.Empty) + Environment.NewLine);
            }

            WriteRecords(Path.Combine(DataFolder("dicts"), DictionaryName), dictContentBuilder);
            DictionaryInfo.WordsCount = DictionaryRecords.Count;
        }

        /// <summary>
        /// Writes lists\listName.flgl: the language pair, then the records.
        /// </summary>
        public void SaveDictionaryAsPracticeList(string listName)
        {
            var listContentBuilder = new StringBuilder();
            listContentBuilder.Append("@" + DictionaryInfo.LanguageFrom + "@|@" + DictionaryInfo.LanguageTo + "@" + Environment.NewLine);

            WriteRecords(Path.Combine(DataFolder("lists"), listName + ".flgl"), listContentBuilder);
        }

        private void WriteRecords(string filePath, StringBuilder contentBuilder)
        {
            foreach (DictionaryRecord record in DictionaryRecords)
            {
                contentBuilder.Append("@" + record.Key + "@|@" + record.Value + "@" + Environment.NewLine);
            }

            File.WriteAllBytes(filePath, Encryptor.EncryptData(contentBuilder.ToString()));
        }

        /// <summary>
        /// The reversed records take this dictionary's records in key order, and the reverse
        /// dictionary is saved. Does nothing while there is no reverse dictionary.
        /// </summary>
        public void SaveReversedDictionary()
        {
            if (ReverseDictionary == null)
            {
                return;
            }

            ReverseDictionary.DictionaryRecords.Clear();
            foreach (var record in Reverse(n => { }).OrderBy(r => r.Key))
            {
                ReverseDictionary.DictionaryRecords.Add(record);
            }
            ReverseDictionary.RefreshFilteredRecords();
            ReverseDictionary.SaveDictionary();
        }

        #endregion

        /// <summary>
        /// One record per record with key and value swapped and the Guid kept; progress(n) is
        /// called after the n-th.
        /// </summary>
        public List<DictionaryRecord> Reverse(Action<int> progress)
        {
            var reversedRecords = new List<DictionaryRecord>();
            foreach (var record in DictionaryRecords)
            {
                reversedRecords.Add(new DictionaryRecord(record.Value, record.Key, record.Guid));
                progress(reversedRecords.Count);
            }
            return reversedRecords;
        }

        /// <summary>
        /// Takes everything from the source but its ReverseDictionary, so
        /// DictionaryRepository.SetActiveReverseDictionary can swap the two directions.
        /// </summary>
        public void Clone(TorvitorDictionary source)
        {
            DictionaryName = source.DictionaryName;
            DictionaryInfo.CopyProperties(source.DictionaryInfo);

            DictionaryRecords.Clear();
            foreach (var record in source.DictionaryRecords)
            {
                DictionaryRecords.Add(record);
            }

            RecordNameFilter = source.RecordNameFilter;
            RecordName = source.RecordName;
            DictionaryChanged = source.DictionaryChanged;
        }

        #region Records

        /// <summary>
        /// False when the key or value is blank. A key already present sets duplicated and gains
        /// the value as one more translation; a new key goes in at its place in key order.
        /// </summary>
        public bool AddRecord(string key, string value, out bool duplicated)
        {
            duplicated = false;
            if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            var newRecord = new DictionaryRecord(key, value.Trim(), Guid.NewGuid());
            var existingRecord = DictionaryRecords.FirstOrDefault(r => r.Key == newRecord.Key);

            if (existingRecord != null)
            {
                duplicated = true;
                if (!existingRecord.Value.Split(',').Select(t => t.Trim()).Contains(newRecord.Value))
                {
                    existingRecord.Value = existingRecord.Value + ", " + newRecord.Value;
                }
                return true;
            }

            DictionaryRecords.Insert(DictionaryRecords.Count(r => r.CompareTo(newRecord) < 0), newRecord);
            if (MatchesFilter(newRecord.Key))
            {
                FilteredRecords.Insert(FilteredRecords.Count(r => r.CompareTo(newRecord) < 0), newRecord);
            }
            return true;
        }

        /// <summary>
        /// Removes the record with the given record's Guid.
        /// </summary>
        public void DeleteRecord(DictionaryRecord record)
        {
            var storedRecord = DictionaryRecords.FirstOrDefault(r => r.Guid == record.Guid);
            if (storedRecord != null)
            {
                DictionaryRecords.Remove(storedRecord);
                FilteredRecords.Remove(storedRecord);
            }
        }

        /// <summary>
        /// The stored record with oldRecord's Guid takes record's key and value.
        /// </summary>
        public void UpdateRecord(DictionaryRecord record, DictionaryRecord oldRecord)
        {
            var storedRecord = DictionaryRecords.FirstOrDefault(r => r.Guid == oldRecord.Guid);
            if (storedRecord != null)
            {
                storedRecord.Key = record.Key;
                storedRecord.Value = record.Value;
            }
        }

        /// <summary>
        /// The record at index takes back oldRecord's key and value; index -1 does nothing.
        /// </summary>
        public void RevertRecordValue(int index, DictionaryRecord oldRecord)
        {
            if (index == -1)
            {
                return;
            }

            DictionaryRecords[index].Key = oldRecord.Key;
            DictionaryRecords[index].Value = oldRecord.Value;
        }

        /// <summary>
        /// Empties the records and the selection; DictionaryInfo stays.
        /// </summary>
        public void Clear()
        {
            DictionaryRecords.Clear();
            FilteredRecords.Clear();
            RecordName = null;
        }

        #endregion
    }
}
