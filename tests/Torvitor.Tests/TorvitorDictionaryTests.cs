/*
 * Tests TorvitorDictionary and the CSV reading beneath it. The cases are saving a dictionary and
 * reading its header back, loading files with or without optional header lines, keeping records
 * sorted by key while merging duplicates, and filtering by prefix or wildcard. They also cover
 * locating records by Guid for delete, update and revert, and practice list round trips. WithWords
 * builds dictionaries only through AddRecord, with each value being the upper-case key, so
 * expected values follow directly from the keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Torvitor.Model;
using Torvitor.Util;
using Xunit;

namespace Torvitor.Tests
{
    public class TorvitorDictionaryTests : DataFolderTest
    {
        /// <summary>
        /// The duplicated flag is ignored here, and the order of the arguments does not matter
        /// because AddRecord keeps records sorted by key.
        /// </summary>
        private static TorvitorDictionary WithWords(params string[] keys)
        {
            var dictionary = new TorvitorDictionary();
            bool duplicated;
            foreach (var key in keys)
            {
                dictionary.AddRecord(key, key.ToUpper(), out duplicated);
            }
            return dictionary;
        }

        /// <summary>
        /// Projects the keys into an array so Assert.Equal compares them as an ordered sequence.
        /// </summary>
        private static string[] Keys(System.Collections.Generic.IEnumerable<DictionaryRecord> records)
        {
            return records.Select(r => r.Key).ToArray();
        }

        [Fact]
        public void SavedDictionaryIsReadBackByDictionaryInfoAndLoad()
        {
            var dictionary = WithWords("kitab", "bab");
            dictionary.DictionaryName = "Arabic_English.flg";
            dictionary.DictionaryInfo.LanguageFrom = "Arabic";
            dictionary.DictionaryInfo.LanguageTo = "English";
            dictionary.DictionaryInfo.AuthorName = "Anna";
            dictionary.DictionaryInfo.SourceFontFamily = new FontFamily("Tahoma");
            dictionary.DictionaryInfo.SourceFontSize = 16;
            dictionary.DictionaryInfo.IsSourceRTL = true;
            dictionary.SaveDictionary();

            // The header read back by DictionaryInfo has DictionaryName built as
            // "Arabic->English". The untouched destination font defaults to Arial, only the source
            // side is right-to-left, and the word count is 2.
            var info = new DictionaryInfo("Arabic_English.flg");
            Assert.Equal("Arabic->English", info.DictionaryName);
            Assert.Equal("Anna", info.AuthorName);
            Assert.Equal("Tahoma", info.SourceFontFamily.Source);
            Assert.Equal(16, info.SourceFontSize);
            Assert.Equal("Arial", info.DestFontFamily.Source);
            Assert.True(info.IsSourceRTL);
            Assert.False(info.IsDestinationRTL);
            Assert.Equal(2, info.WordsCount);

            // DictionaryChanged is set beforehand to show that Load clears it. The records come
            // back sorted as "bab", "kitab", FilteredRecords is refilled, and index 1 holds
            // "KITAB".
            var loaded = new TorvitorDictionary();
            loaded.DictionaryChanged = true;
            loaded.Load("Arabic_English.flg");
            Assert.Equal(new[] { "bab", "kitab" }, Keys(loaded.DictionaryRecords));
            Assert.Equal(new[] { "bab", "kitab" }, Keys(loaded.FilteredRecords));
            Assert.Equal("KITAB", loaded.DictionaryRecords[1].Value);
            Assert.Equal("Arabic_English.flg", loaded.DictionaryName);
            Assert.False(loaded.DictionaryChanged);
        }

        [Fact]
        public void LoadSkipsOnlyTheHeaderLinesThatAreThere()
        {
            // In Plain there is no font line, and the "RTL" row after the data is kept as an
            // ordinary record. In NoFont the third line "@@|@RTL@" is dropped. In Empty the
            // "@@|@@" row survives as a single record with an empty key and a newly made non-empty
            // Guid.
            WriteDictionary("Plain.flg", "@A@|@B@\r\n@Author name@|@x@\r\n@one@|@1@\r\n@RTL@|@r@\r\n");
            WriteDictionary("NoFont.flg", "@A@|@B@\r\n@Author name@|@x@\r\n@@|@RTL@\r\n@one@|@1@\r\n");
            WriteDictionary("Empty.flg", "@A@|@B@\r\n@Author name@|@x@\r\n@Font@|@Arial\\12\\Arial\\12@\r\n@@|@@");

            var dictionary = new TorvitorDictionary();
            dictionary.Load("Plain.flg");
            Assert.Equal(new[] { "one", "RTL" }, Keys(dictionary.DictionaryRecords));

            dictionary.Load("NoFont.flg");
            Assert.Equal(new[] { "one" }, Keys(dictionary.DictionaryRecords));

            dictionary.Load("Empty.flg");
            var emptyRow = Assert.Single(dictionary.DictionaryRecords);
            Assert.Equal(string.Empty, emptyRow.Key);
            Assert.NotEqual(Guid.Empty, emptyRow.Guid);
        }

        [Fact]
        public void CsvReaderUnwrapsFieldsFromTheStreamsBeginning()
        {
            // The stream is left at its end, yet Populate still finds three records, so it reads
            // from the start. Fields wrapped in @ are unwrapped, "@@" inside them becomes "@", and
            // "|" inside them is plain text. The blank line yields no record, and unwrapped fields
            // keep their spaces, as in "  plain ".
            var stream = new MemoryStream(Encoding.UTF8.GetBytes("@a@@b@|@c|d@\r\n\r\n@@|@@\n  plain | x \n"));
            stream.Seek(0, SeekOrigin.End);

            var file = new CsvFile();
            file.Populate(stream, Encoding.UTF8, false, false);

            Assert.Equal(3, file.Records.Count);
            Assert.Equal(new[] { "a@b", "c|d" }, file.Records[0].Fields);
            Assert.Equal(new[] { "", "" }, file.Records[1].Fields);
            Assert.Equal(new[] { "  plain ", " x " }, file.Records[2].Fields);

            // HasHeaderRow skips the first row, TrimColumns trims "  plain " to "plain", and the
            // second read returns false at the end of the data.
            var again = new MemoryStream(Encoding.UTF8.GetBytes("@header@|@row@\n  plain | x \n"));
            using (var reader = new CsvReader(again, Encoding.UTF8) { HasHeaderRow = true, TrimColumns = true })
            {
                Assert.True(reader.ReadNextRecord());
                Assert.Equal(new[] { "plain", "x" }, reader.Fields);
                Assert.False(reader.ReadNextRecord());
            }
        }

        [Fact]
        public void AddRecordKeepsKeyOrderAndMergesDuplicateKeys()
        {
            // A new key returns true with duplicated false and is inserted in sorted place, so
            // "cat" lands between "apple" and "dog" in both collections.
            var dictionary = WithWords("dog", "apple");
            bool duplicated;

            Assert.True(dictionary.AddRecord("cat", "Katze", out duplicated));
            Assert.False(duplicated);
            Assert.Equal(new[] { "apple", "cat", "dog" }, Keys(dictionary.DictionaryRecords));
            Assert.Equal(new[] { "apple", "cat", "dog" }, Keys(dictionary.FilteredRecords));

            // An existing key with a new value returns true and sets duplicated. The value is
            // joined with ", ", so "Katze" plus "Kater" gives "Katze, Kater". Adding "Katze" again
            // leaves it unchanged, and the count stays at 3.
            Assert.True(dictionary.AddRecord("cat", "Kater", out duplicated));
            Assert.True(duplicated);
            Assert.True(dictionary.AddRecord("cat", "Katze", out duplicated));
            Assert.Equal("Katze, Kater", dictionary.DictionaryRecords[1].Value);
            Assert.Equal(3, dictionary.DictionaryRecords.Count);

            // A whitespace key or an empty value is rejected with false, and nothing is added.
            Assert.False(dictionary.AddRecord(" ", "leer", out duplicated));
            Assert.False(dictionary.AddRecord("empty", "", out duplicated));
            Assert.Equal(3, dictionary.DictionaryRecords.Count);
        }

        [Fact]
        public void PrefixFilterSelectsAndWildcardFilterNarrows()
        {
            // Without a "*", the filter only selects: all 5 records stay in FilteredRecords, and
            // RecordName moves to the first case-insensitive prefix match, "abc".
            var dictionary = WithWords("sing", "string", "abc", "taxi", "Abend");

            dictionary.RecordNameFilter = "AB";
            Assert.Equal(5, dictionary.FilteredRecords.Count);
            Assert.Equal("abc", dictionary.RecordName.Key);

            // A list bound to FilteredRecords drops its selection while the records are refilled.
            dictionary.FilteredRecords.CollectionChanged += (sender, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    dictionary.RecordName = null;
                }
            };
            // Even with the handler in place, a prefix that matches nothing leaves "abc" selected.
            dictionary.RecordNameFilter = "zz";
            Assert.Equal("abc", dictionary.RecordName.Key);

            // With a "*", the filter narrows FilteredRecords case-insensitively and selects the
            // first match. "*ING" matches the ending, "ab*" the start and "*x*" anywhere, while
            // "*q" matches nothing and clears RecordName.
            dictionary.RecordNameFilter = "*ING";
            Assert.Equal(new[] { "sing", "string" }, Keys(dictionary.FilteredRecords));
            Assert.Equal("sing", dictionary.RecordName.Key);

            dictionary.RecordNameFilter = "ab*";
            Assert.Equal(new[] { "abc", "Abend" }, Keys(dictionary.FilteredRecords));

            dictionary.RecordNameFilter = "*x*";
            Assert.Equal(new[] { "taxi" }, Keys(dictionary.FilteredRecords));

            dictionary.RecordNameFilter = "*q";
            Assert.Empty(dictionary.FilteredRecords);
            Assert.Null(dictionary.RecordName);
        }

        [Fact]
        public void DeleteUpdateAndRevertFindTheirRecord()
        {
            var dictionary = WithWords("apple", "cat");
            var apple = dictionary.DictionaryRecords[0];
            var cat = dictionary.DictionaryRecords[1];

            // Records are found by Guid, so a new object carrying cat's Guid is enough to remove
            // the stored cat from both collections.
            dictionary.DeleteRecord(new DictionaryRecord(cat.Key, cat.Value, cat.Guid));
            Assert.Equal(new[] { "apple" }, Keys(dictionary.DictionaryRecords));
            Assert.Equal(new[] { "apple" }, Keys(dictionary.FilteredRecords));

            // The second argument's Guid locates apple, and the first argument's key and value are
            // written into that same instance.
            dictionary.UpdateRecord(new DictionaryRecord("apples", "Äpfel", Guid.NewGuid()), new DictionaryRecord("apple", "APPLE", apple.Guid));
            Assert.Equal("apples", apple.Key);
            Assert.Equal("Äpfel", apple.Value);

            // An index of -1 leaves the record untouched, while index 0 restores both key and
            // value from the given record.
            dictionary.RevertRecordValue(-1, new DictionaryRecord("x", "y", apple.Guid));
            Assert.Equal("apples", apple.Key);
            dictionary.RevertRecordValue(0, new DictionaryRecord("apple", "APPLE", apple.Guid));
            Assert.Equal("apple", apple.Key);
            Assert.Equal("APPLE", apple.Value);
        }

        [Fact]
        public void PracticeListIsSavedAndLoadedAndAMissingOneIsEmpty()
        {
            var list = WithWords("dog");
            list.DictionaryInfo.LanguageFrom = "English";
            list.DictionaryInfo.LanguageTo = "Deutsch";
            // The list is saved under "12" and read back by the file name "12.flgl". Loading a
            // list that does not exist yields an empty set of records instead of an error.
            list.SaveDictionaryAsPracticeList("12");

            var loaded = new TorvitorDictionary();
            loaded.LoadAsPracticeList("12.flgl");
            var record = Assert.Single(loaded.DictionaryRecords);
            Assert.Equal("dog", record.Key);
            Assert.Equal("DOG", record.Value);

            loaded.LoadAsPracticeList("missing.flgl");
            Assert.Empty(loaded.DictionaryRecords);
        }
    }
}
