/*
 * Checks that Configuration keeps its settings across a restart and that UILanguage looks up
 * interface texts by element name. Configuration keeps one shared instance in a private static
 * _instance field. Restart clears that field by reflection, so the next read of Instance builds a
 * new object, as a fresh program start would.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using Torvitor.Model;
using Xunit;

namespace Torvitor.Tests
{
    public class SettingsAndLanguageTests : DataFolderTest
    {
        /// <summary>
        /// Forgets the settings read so far, as a new start of the program does.
        /// </summary>
        private static Configuration Restart()
        {
            // The field name must match the one in Configuration; otherwise GetField returns null
            // and this line throws a NullReferenceException.
            typeof(Configuration).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Configuration.Instance;
        }

        [Fact]
        public void SettingsAreSavedAndReadBackAfterARestart()
        {
            // Removes the folder the base constructor made, so no settings file exists and the
            // first restart shows the defaults.
            Directory.Delete(DataFolder, true);
            var settings = Restart();
            Assert.Equal("EN", settings.ActiveInterfaceLanguage);
            Assert.Equal("English", settings.ActiveVirtualKeyboard);
            Assert.Equal(12, settings.FontSize);
            Assert.Equal("#2C5274", settings.BackgroundColor);

            settings.ActiveDictionary = "English->Deutsch";
            settings.IsReverseDictionaryActive = true;
            settings.WindowState = WindowState.Maximized;
            settings.FontSize = 20;
            settings.MonitorClipboard = true;
            settings.PracticeMode = "INTERACTIVE";
            settings.LightFontColor = "#FFFFFFFF";
            // ActiveInterfaceLanguage is left unchanged, so the check after the restart also shows
            // that an untouched default comes back from the saved file.
            settings.Save();

            var readBack = Restart();
            Assert.Equal("English->Deutsch", readBack.ActiveDictionary);
            Assert.True(readBack.IsReverseDictionaryActive);
            Assert.Equal(WindowState.Maximized, readBack.WindowState);
            Assert.Equal(20, readBack.FontSize);
            Assert.True(readBack.MonitorClipboard);
            Assert.Equal("INTERACTIVE", readBack.PracticeMode);
            Assert.Equal("#FFFFFFFF", readBack.LightFontColor);
            Assert.Equal("EN", readBack.ActiveInterfaceLanguage);

            // The static instance outlives this test, so the saved file is removed and the
            // settings are reset before the next test reads them.
            File.Delete(Path.Combine(DataFolder, "settings.xml"));
            Restart();
        }

        [Fact]
        public void InterfaceTextsAreLookedUpByKey()
        {
            var texts = new XmlDocument();
            texts.LoadXml("<Texts><InfoMessage_NoDictionaries>No dictionary</InfoMessage_NoDictionaries><HelpUrl>http://help.example</HelpUrl></Texts>");

            var language = new UILanguage();
            language.LoadLanguageData("English", "EN", texts.DocumentElement, true);

            Assert.Equal("No dictionary", language.GetTextValue("InfoMessage_NoDictionaries"));
            Assert.Equal("http://help.example", language.HelpUrl);
            // A key with no element in the loaded texts yields an empty string rather than an
            // exception.
            Assert.Equal(string.Empty, language.GetTextValue("SplashScreen_Initializing"));
        }
    }
}
