/*
 * Checks DictionaryRepository against dictionary files on disk. It covers writing a reversed file,
 * switching the active direction back and forth, saving edits to both directions, creating an
 * empty pair, and picking the practice lists of the active language pair. Each test builds a fresh
 * repository and registers files with AddDictionary. It then activates a pair by its "From->To"
 * name before it touches ActiveDictionary. Configuration.Instance is shared state, and it is read
 * here to see which direction is active.
 */
using System.IO;
using System.Linq;
using System.Windows.Media;
using Torvitor.Model;
using Torvitor.Util;
using Xunit;

namespace Torvitor.Tests
{
    public class DictionaryRepositoryTests : DataFolderTest
    {
        [Fact]
        public void ReversedFileIsWrittenAndActiveDirectionSwapsBackAndForth()
        {
            var repository = new DictionaryRepository("Default");
            WriteDictionary("English_Deutsch.flg", EnglishDeutsch);
            repository.AddDictionary("English_Deutsch.flg", false);
            // Before any reversing, the repository already reports a dictionary it can reverse.
            Assert.True(repository.HasDictionariesToReverse);

            // ReverseDictionary reports through three callbacks in the order progress, maximum and
            // message. For the two-word source, both the maximum and the final progress are
            // expected to be 2, and the message names the pair with a hyphen.
            int max = 0, progress = 0;
            string message = null;
            repository.ReverseDictionary(repository.Dictionaries[0], p => progress = p, m => max = m, s => message = s);

            Assert.Equal("Reversing English-Deutsch", message);
            Assert.Equal(2, max);
            Assert.Equal(2, progress);
            // Reading the written file's header back shows three things. The reversed file takes a
            // "Reversed" prefix, DictionaryName lists the languages in swapped order, and the
            // author, font and word count fields are filled in.
            var reversedInfo = new DictionaryInfo("ReversedEnglish_Deutsch.flg");
            Assert.Equal("Deutsch->English", reversedInfo.DictionaryName);
            Assert.Equal("Anna", reversedInfo.AuthorName);
            Assert.Equal("Tahoma", reversedInfo.SourceFontFamily.Source);
            Assert.Equal(14, reversedInfo.SourceFontSize);
            Assert.Equal(2, reversedInfo.WordsCount);

            // The flag is set by hand before activation, and the assertions that follow expect the
            // reversed file to appear as ActiveDictionary.ReverseDictionary.
            repository.Dictionaries[0].HasReverseDictionary = true;
            repository.SetActiveDictionary("English->Deutsch");
            var active = repository.ActiveDictionary;
            // Keys keep the source order "dog", "cat", not alphabetical order. The reverse side's
            // keys are the original values, so "Katze, Kater" stays one key despite its comma.
            Assert.Equal(new[] { "dog", "cat" }, active.DictionaryRecords.Select(r => r.Key));
            Assert.Equal(new[] { "Hund", "Katze, Kater" }, active.ReverseDictionary.DictionaryRecords.Select(r => r.Key));

            // The swap happens inside the same object, so the earlier `active` reference now
            // reports the reversed name and file. Its selected record moves to the first reversed
            // key, "Hund", and the former forward records become its ReverseDictionary.
            repository.SetActiveReverseDictionary();
            Assert.Equal("Deutsch->English", active.DictionaryInfo.DictionaryName);
            Assert.Equal("ReversedEnglish_Deutsch.flg", active.DictionaryName);
            Assert.Equal("Hund", active.RecordName.Key);
            Assert.Equal(new[] { "dog", "cat" }, active.ReverseDictionary.DictionaryRecords.Select(r => r.Key));
            Assert.True(Configuration.Instance.IsReverseDictionaryActive);

            // A second call swaps back and clears the configuration flag, so the call acts as a
            // toggle.
            repository.SetActiveReverseDictionary();
            Assert.Equal("English->Deutsch", active.DictionaryInfo.DictionaryName);
            Assert.Equal(new[] { "dog", "cat" }, active.DictionaryRecords.Select(r => r.Key));
            Assert.False(Configuration.Instance.IsReverseDictionaryActive);
        }

        [Fact]
        public void EditsAreSavedToBothDirections()
        {
            var repository = new DictionaryRepository("Default");
            WriteDictionary("English_Deutsch.flg", EnglishDeutsch);
            repository.AddDictionary("English_Deutsch.flg", false);
            repository.ReverseDictionary(repository.Dictionaries[0], p => { }, m => { }, s => { });
            repository.Dictionaries[0].HasReverseDictionary = true;
            repository.SetActiveDictionary("English->Deutsch");

            // AddRecord changes only memory. Both save calls are needed so that each file gets the
            // new pair, and the reversed file gets it with key and value exchanged.
            bool duplicated;
            repository.ActiveDictionary.AddRecord("bird", "Vogel", out duplicated);
            repository.ActiveDictionary.SaveDictionary();
            repository.ActiveDictionary.SaveReversedDictionary();

            // A separate dictionary loads the reversed file from disk, so the check sees what was
            // actually written. The word count of 3 must agree in the forward file header, the
            // active info and the reverse info.
            var reversed = new TorvitorDictionary();
            reversed.Load("ReversedEnglish_Deutsch.flg");
            Assert.Equal(new[] { "Hund", "Katze, Kater", "Vogel" }, reversed.DictionaryRecords.Select(r => r.Key));
            Assert.Equal(3, new DictionaryInfo("English_Deutsch.flg").WordsCount);
            Assert.Equal(3, repository.ActiveDictionary.DictionaryInfo.WordsCount);
            Assert.Equal(3, repository.ActiveDictionary.ReverseDictionary.DictionaryInfo.WordsCount);

            // Destination font settings set on DictionaryInfo are persisted by SaveDictionary and
            // are still there after a second SetActiveDictionary call for the same pair.
            repository.ActiveDictionary.DictionaryInfo.DestFontFamily = new FontFamily("Verdana");
            repository.ActiveDictionary.DictionaryInfo.DestFontSize = 18;
            repository.ActiveDictionary.SaveDictionary();
            repository.SetActiveDictionary("English->Deutsch");
            Assert.Equal("Verdana", repository.ActiveDictionary.DictionaryInfo.DestFontFamily.Source);
            Assert.Equal(18, repository.ActiveDictionary.DictionaryInfo.DestFontSize);
        }

        [Fact]
        public void EmptyDictionaryIsSavedAndRegisteredInOneDirection()
        {
            var repository = new DictionaryRepository("Default");
            // The reverse info uses the "Reversed" prefixed file name and swapped languages, the
            // same naming ReverseDictionary produced in the first test.
            var info = new DictionaryInfo { LanguageFrom = "Serbian", LanguageTo = "English", AuthorName = "Ana", DictionaryFileName = "Serbian_English.flg" };
            var reverseInfo = new DictionaryInfo { LanguageFrom = "English", LanguageTo = "Serbian", AuthorName = "Ana", DictionaryFileName = "ReversedSerbian_English.flg" };

            // Both files are written, but only the forward one is added. So HasDictionary answers
            // true only for "Serbian->English", while WordlistInfos still lists both directions in
            // that order.
            repository.SaveEmptyDictionary(info, reverseInfo);
            repository.AddDictionary("Serbian_English.flg", true);

            Assert.True(repository.HasDictionary("Serbian->English"));
            Assert.False(repository.HasDictionary("English->Serbian"));
            Assert.Equal(new[] { "Serbian->English", "English->Serbian" }, repository.WordlistInfos.Select(w => w.DictionaryName));

            // A freshly saved empty dictionary loads as exactly one record with an empty key,
            // while its reverse side holds no records at all.
            repository.SetActiveDictionary("Serbian->English");
            Assert.Equal(string.Empty, Assert.Single(repository.ActiveDictionary.DictionaryRecords).Key);
            Assert.Empty(repository.ActiveDictionary.ReverseDictionary.DictionaryRecords);
        }

        [Fact]
        public void PracticeListsOfTheActivePairAreLoadedAndDefaultsCreated()
        {
            var repository = new DictionaryRepository("Default");
            WriteDictionary("English_Deutsch.flg", EnglishDeutsch);
            WriteDictionary("French_English.flg", "@French@|@English@\r\n@Author name@|@Anna@\r\n@chat@|@cat@\r\n");
            repository.AddDictionary("English_Deutsch.flg", false);
            repository.AddDictionary("French_English.flg", false);

            // Activating English->Deutsch and refreshing the lists also creates the default list
            // file for the other pair. Even so, ActivePracticeLists holds only the active pair's
            // list, whose records and languages match the dictionary.
            repository.SetActiveDictionary("English->Deutsch");
            repository.SetActivePracticeListDictionary();

            Assert.True(File.Exists(Path.Combine(DataFolder, "lists", "French English Default.flgl")));
            Assert.Equal(new[] { "English Deutsch Default" }, repository.ActivePracticeLists.Select(l => l.DictionaryName));
            Assert.Equal(new[] { "dog", "cat" }, repository.ActivePracticeListDictionary.DictionaryRecords.Select(r => r.Key));
            var listInfo = repository.ActivePracticeListDictionary.DictionaryInfo;
            Assert.Equal(new[] { "English", "Deutsch" }, new[] { listInfo.LanguageFrom, listInfo.LanguageTo });

            // Lists "9" and "10" are saved, and the highest number comes back as 10. The
            // comparison is numeric, since as text "9" would rank above "10".
            repository.ActiveDictionary.SaveDictionaryAsPracticeList("9");
            repository.ActiveDictionary.SaveDictionaryAsPracticeList("10");
            repository.SetActivePracticeListDictionary();
            Assert.Equal(10, repository.GetHighestPracticeListNumber());

            // With list "12" present, removing the default file and refreshing leaves only "12",
            // so the default is not recreated. After "12" is also deleted, the next refresh brings
            // the default back.
            repository.SetActiveDictionary("French->English");
            repository.ActiveDictionary.SaveDictionaryAsPracticeList("12");
            File.Delete(Path.Combine(DataFolder, "lists", "French English Default.flgl"));
            repository.SetActivePracticeListDictionary();
            Assert.Equal(new[] { "12" }, repository.ActivePracticeLists.Select(l => l.DictionaryName));

            File.Delete(Path.Combine(DataFolder, "lists", "12.flgl"));
            repository.SetActivePracticeListDictionary();
            Assert.Equal(new[] { "French English Default" }, repository.ActivePracticeLists.Select(l => l.DictionaryName));
        }
    }
}
