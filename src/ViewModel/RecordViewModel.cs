/*
 * Records a spoken WAV file for each record of a dictionary through the Windows MCI string
 * interface in winmm.dll. StartRecord opens a new waveaudio device under the alias recsound and
 * starts recording, and StopRecord must follow, since it saves and closes that same alias. Skip
 * and Back step RecordName through DictionaryRecords by index, and StopRecord calls Skip itself so
 * the next record is selected after each save.
 */
using Torvitor.Model;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Torvitor.ViewModel
{
    public class RecordViewModel : WorkspaceViewModel
    {
        #region Fields
        private bool recording;

        private RelayCommand _skipCommand;
        private RelayCommand _backCommand;
        private RelayCommand _startRecordCommand;
        private RelayCommand _stopRecordCommand;

        #endregion

        public TorvitorDictionary Dictionary { get; set; }

        #region Dll Imports
        /// <summary>
        /// Every call here passes null for the return buffer, a length of 0 and no callback, and
        /// the returned code is not read.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern int mciSendString(
        string MciComando,
        string MciRetorno,
        int MciRetornoLeng,
        int CallBack);
        #endregion

        #region Properties
        public bool Recording
        {
            get { return recording; }
            set { recording = value; RaisePropertyChanged("Recording"); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Works on a new TorvitorDictionary filled by Clone from the argument rather than on the
        /// argument itself, then empties RecordNameFilter.
        /// </summary>
        public RecordViewModel(TorvitorDictionary dictionary)
        {
            Dictionary = new TorvitorDictionary();
            Dictionary.Clone(dictionary);
            Dictionary.RecordNameFilter = string.Empty;
        }
        #endregion

        #region Commands
        public ICommand SkipCommand
        {
            get
            {
                if (_skipCommand == null)
                {
                    _skipCommand = new RelayCommand(
                        (param) => Skip(),
                        param => CanSkip()
                    );
                }

                return _skipCommand;
            }
        }

        /// <summary>
        /// Moves RecordName to the next entry; CanSkip is its guard, since at the last entry the
        /// index would run past the end.
        /// </summary>
        public void Skip()
        {
            Dictionary.RecordName = Dictionary.DictionaryRecords[Dictionary.DictionaryRecords.IndexOf(Dictionary.RecordName) + 1];
        }

        /// <summary>
        /// With five records, index 3 gives 3 &lt; 4, true, and Skip moves to 4; index 4 gives 4
        /// &lt; 4, false.
        /// </summary>
        public bool CanSkip()
        {
            return Dictionary.DictionaryRecords.IndexOf(Dictionary.RecordName) < Dictionary.DictionaryRecords.Count - 1;

        }

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand(
                        (param) => Back(),
                        param => CanBack()
                    );
                }

                return _backCommand;
            }
        }

        /// <summary>
        /// Moves RecordName to the previous entry; CanBack is its guard, so index 0 is never
        /// passed.
        /// </summary>
        public void Back()
        {
            Dictionary.RecordName = Dictionary.DictionaryRecords[Dictionary.DictionaryRecords.IndexOf(Dictionary.RecordName) - 1];
        }

        public bool CanBack()
        {
            return Dictionary.DictionaryRecords.IndexOf(Dictionary.RecordName) > 0;

        }

        public ICommand StartRecordCommand
        {
            get
            {
                if (_startRecordCommand == null)
                {
                    _startRecordCommand = new RelayCommand(
                        (param) => StartRecord(),
                        param => true
                    );
                }

                return _startRecordCommand;
            }
        }

        public void StartRecord()
        {
#pragma warning disable 612, 618
            mciSendString("open new type waveaudio alias recsound", null, 0, 0);
            mciSendString("record recsound", null, 0, 0);
#pragma warning restore 612, 618

            Recording = true;
        }

        public ICommand StopRecordCommand
        {
            get
            {
                if (_stopRecordCommand == null)
                {
                    _stopRecordCommand = new RelayCommand(
                        (param) => StopRecord(),
                        param => true
                    );
                }

                return _stopRecordCommand;
            }
        }

        public void StopRecord()
        {
            // The file goes to CommonApplicationData\Torvitor\sounds\<LanguageFrom>\, named from
            // the record's Key after GetFilenameWithoutSpecialChars; CreateDirectory also creates
            // any missing parent folders.
            var word = Dictionary.RecordName.Key;
            string torvitorFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            string soundsFolder = Path.Combine(torvitorFolder, "sounds");
            string languageFolder = Path.Combine(soundsFolder, Dictionary.DictionaryInfo.LanguageFrom);

            if (!Directory.Exists(languageFolder))
            {
                Directory.CreateDirectory(languageFolder);
            }

            // The path is quoted in the save command so spaces in folder names stay one MCI
            // argument; save must precede close, which releases the alias.
            string path = Path.Combine(languageFolder, string.Format("{0}.wav", GetFilenameWithoutSpecialChars(word)));

            //record stop
#pragma warning disable 612, 618
            mciSendString("save recsound \"" + path + "\"", null, 0, 0);
            mciSendString("close recsound", null, 0, 0);
#pragma warning restore 612, 618

            // Advances after each save so recordings follow the list in order; at the last record
            // the selection stays put.
            if (CanSkip())
            {
                Skip();
            }

            Recording = false;
        }
        #endregion
    }
}
