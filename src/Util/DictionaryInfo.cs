/*
 * Loads and holds the description of one dictionary file. The constructor that takes a file name
 * reads an encrypted file from the Torvitor\dicts folder under the common application data folder
 * and decrypts it with TripleDES into a memory stream. It then parses that stream as CSV and fills
 * the languages, author, fonts, text direction and entry count from the leading header records.
 * Properties with backing fields raise PropertyChanged through RaisePropertyChanged, so bound WPF
 * views refresh. DictionaryFileName, WordsCount and HasReverseDictionary are auto-properties and
 * raise nothing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;

namespace Torvitor.Util {
    public class DictionaryInfo : INotifyPropertyChanged, IDataErrorInfo {

        // IDataErrorInfo: Clasele concrete care implementează această interfaţă stabilesc regulile de validare prin care proprietăţile vor fi validate.

        // Exemplul de implementare a IDataErrorInfo
        public string Error {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// WPF calls this indexer once per bound property name, and an empty string marks that
        /// property as valid.
        /// </summary>
        public string this[string columnName] {
            get {
                // call User-defined Properties Validation method
                string strMessage = string.Empty;

                // The message is passed by reference, so whatever ValidateUserInput leaves in it
                // becomes the indexer's result.
                ValidateUserInput(ref strMessage, columnName);
                return strMessage;
            }
        }

        private void ValidateUserInput(ref string pstrMessage, string pstrColumnName) {
        }

        /// <summary>
        /// Backing fields for the properties below, whose setters always raise PropertyChanged,
        /// even when the value is unchanged.
        /// </summary>
        private string dictionaryName;
        private string languageFrom;
        private string languageTo; 
        private bool isActive;
        private string authorName;
        private FontFamily sourceFontFamily;
        private FontFamily destFontFamily;
        private bool isSourceRTL;
        private bool isDestinationRTL;
        private double sourceFontSize;
        private double destFontSize; 

        /// <summary>
        /// Holds the bare file name without a folder, as given to the file constructor.
        /// </summary>
        public string DictionaryFileName { get; set; }

        public string DictionaryName {
            get { return dictionaryName; }
            set {
                dictionaryName = value;
                RaisePropertyChanged("DictionaryName");
            }
        }

        public string LanguageFrom {
            get { return languageFrom; }
            set {
                languageFrom = value;
                RaisePropertyChanged("LanguageFrom");
            }
        }

        public string LanguageTo {
            get { return languageTo; }
            set {
                languageTo = value;
                RaisePropertyChanged("LanguageTo");
            }
        }

        public bool IsActive {
            get { return isActive; }
            set {
                isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        public string AuthorName {
            get { return authorName; }
            set {
                authorName = value;
                RaisePropertyChanged("AuthorName");
            }
        }

        public FontFamily SourceFontFamily {
            get { return sourceFontFamily; }
            set {
                sourceFontFamily = value;
                RaisePropertyChanged("SourceFontFamily");
            }
        }

        public FontFamily DestFontFamily {
            get { return destFontFamily; }
            set {
                destFontFamily = value;
                RaisePropertyChanged("DestFontFamily");
            }
        }

        public bool IsSourceRTL {
            get { return isSourceRTL; }
            set {
                isSourceRTL = value;
                RaisePropertyChanged("IsSourceRTL");
            }
        }

        public bool IsDestinationRTL {
            get { return isDestinationRTL; }
            set {
                isDestinationRTL = value;
                RaisePropertyChanged("IsDestinationRTL");
            }
        }

        public double SourceFontSize {
            get { return sourceFontSize; }
            set {
                sourceFontSize = value;
                RaisePropertyChanged("SourceFontSize");
            }
        }

        public double DestFontSize {
            get { return destFontSize; }
            set {
                destFontSize = value;
                RaisePropertyChanged("DestFontSize");
            }
        }

        /// <summary>
        /// Counts entry records only, meaning the CSV records left after the name, author, font and
        /// RTL header lines are taken away.
        /// </summary>
        public int WordsCount { get; set; }

        public bool HasReverseDictionary { get; set; }

        /// <summary>
        /// Assigns through the setters, so each notifying property raises PropertyChanged on this
        /// instance. The FontFamily references are shared with the source object.
        /// </summary>
        public void CopyProperties(DictionaryInfo d) {
            DictionaryFileName = d.DictionaryFileName;
            DictionaryName = d.DictionaryName;
            LanguageFrom = d.LanguageFrom;
            LanguageTo = d.LanguageTo;
            IsActive = d.IsActive;
            AuthorName = d.AuthorName;
            WordsCount = d.WordsCount;
            SourceFontFamily = d.SourceFontFamily;
            SourceFontSize = d.SourceFontSize;
            DestFontFamily = d.DestFontFamily;
            DestFontSize = d.DestFontSize;
            IsSourceRTL = d.IsSourceRTL;
            IsDestinationRTL = d.IsDestinationRTL;
        }

        /// <summary>
        /// Defaults both sides to Arial at size 12, and the file constructor chains here before it
        /// parses anything.
        /// </summary>
        public DictionaryInfo() {
            SourceFontFamily = new FontFamily("Arial");
            DestFontFamily = new FontFamily("Arial");
            SourceFontSize = 12;
            DestFontSize = 12;
        }

        /// <summary>
        /// Unlike the constructor, this sets both font families to null. The sizes go back to 12.
        /// </summary>
        public void Clear() {
            DictionaryFileName = String.Empty;
            DictionaryName = String.Empty;
            LanguageFrom = String.Empty;
            LanguageTo = String.Empty;
            IsActive = false;
            AuthorName = String.Empty;
            SourceFontFamily = null;
            DestFontFamily = null;
            SourceFontSize = 12;
            DestFontSize = 12;
        }

        public DictionaryInfo(string fileName) : this() {
            this.DictionaryFileName = fileName; // fără cale
            // For fileName "a.dat" the path becomes CommonApplicationData\Torvitor\dicts\a.dat.
            string commonAppDataFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string commonAppDictionariesFolder = Path.Combine(commonAppDataFolder, "dicts");
            MemoryStream mms = GetDecryptedDictionaryStream(Path.Combine(commonAppDictionariesFolder, fileName));
            CsvFile csvFile = new CsvFile();
            csvFile.Populate(mms, Encoding.UTF8, false, false);
            // Record 0 holds the source and target languages, so "English" and "Romanian" give the
            // name "English->Romanian".
            DictionaryName = csvFile.Records[0].Fields[0] + "->" + csvFile.Records[0].Fields[1];
            LanguageFrom = csvFile.Records[0].Fields[0];
            LanguageTo = csvFile.Records[0].Fields[1];
            // Record 1 carries the author in its second field. A file with fewer than two records
            // throws here, because Records is indexed directly.
            AuthorName = csvFile.Records[1].Fields[1];
            if (csvFile.Records.Count > 2 && csvFile.Records[2].Fields[0] == "Font") { // Dacă are font family and font size
                // The font field holds four backslash-separated parts in the order source family,
                // source size, destination family, destination size. For example
                // "Arial\14\Tahoma\16" gives Arial 14 on the source side and Tahoma 16 on the
                // destination side. Fewer than four parts throws IndexOutOfRangeException.
                string[] font = csvFile.Records[2].Fields[1].Split('\\');
                SourceFontFamily = new FontFamily(font[0]);
                DestFontFamily = new FontFamily(font[2]);
                // Double.Parse uses the current culture and throws FormatException on text that is
                // not a number.
                SourceFontSize = Double.Parse(font[1]);
                DestFontSize = Double.Parse(font[3]);
                // Three header records come before the entries here: for 10 records this gives 7,
                // or 6 once an RTL line is found below.
                WordsCount = csvFile.Records.Count - 3;
                if (csvFile.Records.Count > 3) {
                    // The RTL record is optional, and each side's flag is only ever set to true,
                    // never cleared.
                    if (csvFile.Records[3].Fields[0] == "RTL")
                        IsSourceRTL = true;
                    if (csvFile.Records[3].Fields[1] == "RTL")
                        IsDestinationRTL = true;
                    if (IsSourceRTL || IsDestinationRTL)
                        WordsCount--; // the RTL line is a header line, not a word
                }
            }
            else { // Dacă nu are font family and font size
                // These repeat the defaults already set by this(). In this layout, record 2 is
                // either the RTL line or the first entry.
                SourceFontFamily = new FontFamily("Arial");
                DestFontFamily = new FontFamily("Arial");
                SourceFontSize = 12;
                DestFontSize = 12;
                // Only two header records come before the entries here: 5 records give 3 words, or
                // 2 if record 2 is an RTL line.
                WordsCount = csvFile.Records.Count - 2;
                if (csvFile.Records.Count > 2) {
                    if (csvFile.Records[2].Fields[0] == "RTL")
                        IsSourceRTL = true;
                    if (csvFile.Records[2].Fields[1] == "RTL")
                        IsDestinationRTL = true;
                    if (IsSourceRTL || IsDestinationRTL)
                        WordsCount--; // the RTL line is a header line, not a word
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory and decrypts it in one pass. The returned stream's
        /// position is left at the end of the written data.
        /// </summary>
        public MemoryStream GetDecryptedDictionaryStream(string filepath) {
            MemoryStream decryptedDictionaryStream = new MemoryStream();
            byte[] encryptedBytes;
            using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read)) {
                using (BinaryReader r = new BinaryReader(fs, Encoding.UTF8)) {
                    // ReadBytes takes an int, so the file length is narrowed, and the whole file
                    // is read in a single call.
                    long numBytes = new FileInfo(filepath).Length;
                    encryptedBytes = r.ReadBytes((int)numBytes);
                }
            }

            // Cheia de criptare pentru TripleDES (Key)
            byte[] key = Properties.Resources.Key;
            // Vector de inițializare pentru TripleDES (IV)
            byte[] iv = Properties.Resources.IV;

            // Key and IV come from embedded resources. PKCS7 padding is stripped during the final
            // transform, so a wrong key or a damaged file usually throws CryptographicException
            // there.
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = key;
            tdes.IV = iv;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform decTransform = tdes.CreateDecryptor();
            // Notă: Este necesar să se apeleze TransformFinalBlock (există și TransformBlock) 
            // la final pe întreg conținutul pentru a efectua decriptarea grupului final
            byte[] decryptedBytes = decTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);

            // Releases the provider's key material once the plaintext bytes are in hand.
            tdes.Clear();
            // Scriem în MemoryStream
            decryptedDictionaryStream.Write(decryptedBytes, 0, decryptedBytes.Length);

            return decryptedDictionaryStream;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local keeps a handler removed on another thread between
            // the null check and the call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
