/*
 * Holds the UI state that all workspace view models share through one lazily created instance,
 * reached via Current: interface language, theme brushes, font size, window options and the
 * progress flag. Every setter raises PropertyChanged so bound views update, and WorkspaceViewModel
 * writes the theme and the progress flag here. The static directory properties build every data
 * path from two roots: the folder of the running assembly, and a Torvitor folder under the
 * machine-wide application data folder.
 */
using Torvitor.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;


namespace Torvitor.ViewModel
{
    public class CommonViewModel : ViewModelBase
    {
        
        /// <summary>
        /// Set on the first read of Current and reused by every later read.
        /// </summary>
        private static CommonViewModel _current;

        
        public static CommonViewModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new CommonViewModel();
                }
                return _current;
            }
        }

       
        /// <summary>
        /// The private constructor means instances can only come from Current.
        /// </summary>
        private CommonViewModel()
        {
            _language = null;
        }

        private UILanguage _language;
        public UILanguage Language
        {
            get { return _language; }
            set
            {
                // PropertyChanged is raised only when the new value differs, so assigning the same
                // language again does not refresh bindings.
                if (this._language != value)
                {
                    this._language = value;
                    base.RaisePropertyChanged("Language");
                }
            }
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. UriBuilder.Path keeps escapes such as %20, so the path
                // is unescaped before taking its directory.
                var codeBase = Assembly.GetExecutingAssembly().CodeBase;
                var uri = new UriBuilder(codeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        public static string DataDirectory
        {
            get
            {
                // This is the common application data folder, for example C:\ProgramData on
                // Windows, with Torvitor appended. The folders below are all under it.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");
            }
        }

        public static string SoundsDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "sounds");
            }
        }

        public static string DictionariesDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "dicts");
            }
        }

        public static string PracticeListsDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "lists");
            }
        }

        public static string InterfaceLanguagesDirectory
        {
            get
            {
                return Path.Combine(DataDirectory, "langs");
            }
        }

        /// <summary>
        /// The four brushes are filled by WorkspaceViewModel.LoadTheme from colour strings in the
        /// configuration.
        /// </summary>
        private Brush _backgroundColor;
        public Brush BackgroundColor
        {
            get
            {
                return this._backgroundColor;
            }
            set
            {
                this._backgroundColor = value;
                base.RaisePropertyChanged("BackgroundColor");
            }
        }

        private Brush _contentBackgroundColor;
        public Brush ContentBackgroundColor
        {
            get
            {
                return _contentBackgroundColor;
            }
            set
            {
                _contentBackgroundColor = value;
                base.RaisePropertyChanged("ContentBackgroundColor");
            }
        }

        private Brush _darkfontColor;
        public Brush DarkFontColor
        {
            get
            {
                return this._darkfontColor;
            }
            set
            {
                this._darkfontColor = value;
                base.RaisePropertyChanged("DarkFontColor");
            }
        }

         private Brush lightFontColor;
        public Brush LightFontColor
        {
            get
            {
                return this.lightFontColor;
            }
            set
            {
                this.lightFontColor = value;
                base.RaisePropertyChanged("LightFontColor");
            }
        }

        private int fontSize;
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
                base.RaisePropertyChanged("FontSize");
                // The three flags mirror the size for radio-style menu items. For example, 14 sets
                // only MediumFontSizeChecked, and a size such as 16 clears all three.
                SmallFontSizeChecked = (this.fontSize == 12);
                MediumFontSizeChecked = (this.fontSize == 14);
                LargeFontSizeChecked = (this.fontSize == 20);

            }
        }

        /// <summary>
        /// Setting a flag directly does not change FontSize. Only the FontSize setter keeps the
        /// flags and the size in step.
        /// </summary>
        private bool smallFontSizeChecked;
        public bool SmallFontSizeChecked
        {
            get
            {
                return this.smallFontSizeChecked;
            }
            set
            {
                this.smallFontSizeChecked = value;
                base.RaisePropertyChanged("SmallFontSizeChecked");
            }
        }

        private bool mediumFontSizeChecked;
        public bool MediumFontSizeChecked
        {
            get
            {
                return mediumFontSizeChecked;
            }
            set
            {
                mediumFontSizeChecked = value;
                base.RaisePropertyChanged("MediumFontSizeChecked");
            }
        }

        private bool largeFontSizeChecked;
        public bool LargeFontSizeChecked
        {
            get
            {
                return largeFontSizeChecked;
            }
            set
            {
                largeFontSizeChecked = value;
                base.RaisePropertyChanged("LargeFontSizeChecked");
            }
        }

        /// <summary>
        /// Unlike Language, this and the other setters raise PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        private bool _alwaysOnTop;
        public bool AlwaysOnTop
        {
            get
            {
                return this._alwaysOnTop;
            }
            set
            {
                this._alwaysOnTop = value;
                base.RaisePropertyChanged("AlwaysOnTop");
            }
        }

        
        /// <summary>
        /// StartBackgroundOperation sets this to true, and the worker's completion handler clears
        /// it.
        /// </summary>
        private bool _showProgressDialog;
        public bool ShowProgressDialog
        {
            get
            {
                return this._showProgressDialog;
            }
            set
            {
                this._showProgressDialog = value;
                base.RaisePropertyChanged("ShowProgressDialog");
            }
        }

        /// <summary>
        /// This is a plain auto-property, so replacing the list raises no change notification.
        /// Workspaces read and write it through their own AvailableLanguages.
        /// </summary>
        public List<UILanguage> AvailableLanguages { get; set; }

    }
}
