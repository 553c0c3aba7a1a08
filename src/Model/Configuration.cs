/*
 * Keeps the settings as one lazily created instance: the first read of Instance deserializes
 * settings.xml or falls back to the constructor defaults, and Save writes the instance back as
 * XML. Load and Save use the same folder and file name.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace Torvitor.Model
{
    /// <summary>
    /// The settings kept between runs, in CommonApplicationData\Torvitor\settings.xml. The file is
    /// read on first use; without it the defaults hold.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Stays null until the first read of Instance, and again if Load throws, so a later read
        /// tries again.
        /// </summary>
        private static Configuration _instance;

        public static Configuration Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        /// <summary>
        /// XmlSerializer runs this constructor before it sets the elements it finds, so settings
        /// missing from an older file keep these defaults.
        /// </summary>
        public Configuration()
        {
            ActiveDictionary = string.Empty;
            FontSize = 12;
            ActiveVirtualKeyboard = "English";
            ActiveInterfaceLanguage = "EN";
            BackgroundColor = "#2C5274";
            ContentBackgroundColor = "#ECF2FA";
            DarkFontColor = "#2C5274";
            LightFontColor = "#ECF2FA";
        }

        public string ActiveDictionary { get; set; }
        public bool IsReverseDictionaryActive { get; set; }
        public string SkippedVersion { get; set; }
        public WindowState WindowState { get; set; }
        public bool AlwaysOnTop { get; set; }
        public bool MonitorClipboard { get; set; }
        public int FontSize { get; set; }
        public string ActiveVirtualKeyboard { get; set; }
        public string ActiveInterfaceLanguage { get; set; }
        public string PracticeMode { get; set; }
        public string BackgroundColor { get; set; }
        public string ContentBackgroundColor { get; set; }
        public string DarkFontColor { get; set; }
        public string LightFontColor { get; set; }

        private static string SettingsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor"); }
        }

        private static Configuration Load()
        {
            string settingsPath = Path.Combine(SettingsFolder, "settings.xml");
            // A missing file gives the defaults without creating it; it exists only after the
            // first Save.
            if (!File.Exists(settingsPath))
            {
                return new Configuration();
            }

            using (var stream = new FileStream(settingsPath, FileMode.Open, FileAccess.Read))
            {
                // Malformed XML makes Deserialize throw, and the exception leaves Instance.
                return (Configuration)new XmlSerializer(typeof(Configuration)).Deserialize(stream);
            }
        }

        public void Save()
        {
            // Creates the folder on the first save and does nothing when it is already there.
            Directory.CreateDirectory(SettingsFolder);
            // FileMode.Create truncates an existing file, so each save replaces the whole file.
            using (var stream = new FileStream(Path.Combine(SettingsFolder, "settings.xml"), FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(Configuration)).Serialize(stream, this);
            }
        }
    }
}
