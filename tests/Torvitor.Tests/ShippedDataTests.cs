/*
 * Checks the data files shipped next to the test assembly under Data. The sample English_Deutsch
 * dictionary must load through both DictionaryInfo and TorvitorDictionary. Every interface
 * language listed in languages.xml must supply each text the program asks for. The dictionary is
 * first copied into the empty data folder that the base class prepares, because the model classes
 * are given only its file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Torvitor.Model;
using Torvitor.Util;
using Xunit;

namespace Torvitor.Tests
{
    public class ShippedDataTests : DataFolderTest
    {
        /// <summary>
        /// AppContext.BaseDirectory is the folder of the running test assembly, so the Data files
        /// must be copied to the build output.
        /// </summary>
        private static readonly string ShippedData = Path.Combine(AppContext.BaseDirectory, "Data");

        [Fact]
        public void SampleDictionaryIsReadByTheModel()
        {
            File.Copy(Path.Combine(ShippedData, "dicts", "English_Deutsch.flg"), Path.Combine(DataFolder, "dicts", "English_Deutsch.flg"));

            var info = new DictionaryInfo("English_Deutsch.flg");
            Assert.Equal("English->Deutsch", info.DictionaryName);
            // Both DictionaryInfo and Load must report the same 12 records, so a change to the
            // number of pairs in the sample file needs both checks updated.
            Assert.Equal(12, info.WordsCount);

            var dictionary = new TorvitorDictionary();
            dictionary.Load("English_Deutsch.flg");
            Assert.Equal(12, dictionary.DictionaryRecords.Count);
            // Single throws when no record or more than one record has the key friend, so this
            // also checks that the key is unique.
            Assert.Equal("Freund, Freundin", dictionary.DictionaryRecords.Single(r => r.Key == "friend").Value);
        }

        [Fact]
        public void EveryInterfaceLanguageHasEveryTextTheProgramAsksFor()
        {
            string[] keys =
            {
                "Practice_DefaultPracticeList", "InfoMessage_NoDictionaries", "InfoMessageTitle_NoDictionaries",
                "SplashScreen_Initializing", "ConfirmationMessage_DeleteRecord", "ConfirmationMessageTitle_DeleteRecord",
                "ConfirmationMessage_SaveChanges", "ConfirmationMessageTitle_SaveChanges", "ConfirmationMessage_DeleteList",
                "ConfirmationMessageTitle_DeleteList", "ErrorMessage_SendUpdateInvalidEmail", "ErrorMessageTitle_SendUpdateInvalidEmail",
                "ErrorMessage_SendUpdateInvalidName", "ErrorMessageTitle_SendUpdateInvalidName", "SendUpdate_VerificationCodeSent",
                "SendUpdate_VerificationCodeInvalid", "SendUpdate_VerificationCodeEmail", "InfoMessage_EndOfPracticeList",
                "InfoMessageTitle_EndOfPracticeList", "HelpUrl", "CopyrightNoticeUrl"
            };
            var languages = new XmlDocument();
            languages.Load(Path.Combine(ShippedData, "langs", "languages.xml"));

            var codes = languages.DocumentElement.ChildNodes.Cast<XmlElement>().Select(node => node.GetAttribute("code")).ToArray();
            // The list must be exactly the default language of a new Configuration followed by FR,
            // in that order; a language added to languages.xml must be added here too.
            Assert.Equal(new[] { new Configuration().ActiveInterfaceLanguage, "FR" }, codes);

            foreach (XmlElement node in languages.DocumentElement)
            {
                var texts = new XmlDocument();
                // Each file name comes from the lowercased code; for example, code FR gives
                // torvitor_fr.xml.
                texts.Load(Path.Combine(ShippedData, "langs", string.Format("torvitor_{0}.xml", node.GetAttribute("code").ToLower())));
                var language = new UILanguage();
                language.LoadLanguageData(node.InnerText, node.GetAttribute("code"), texts.DocumentElement, false);

                // GetTextValue returns an empty string for a missing key, so this catches any key
                // that a language file lacks.
                Assert.All(keys, key => Assert.NotEqual(string.Empty, language.GetTextValue(key)));
                // These texts are format strings, so a translation that drops a {0} or {1}
                // placeholder fails here.
                Assert.Contains("{0}", language.GetTextValue("SendUpdate_VerificationCodeEmail"));
                Assert.Contains("{1}", language.GetTextValue("InfoMessage_EndOfPracticeList"));
            }
        }
    }
}
