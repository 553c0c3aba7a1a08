using System.ComponentModel;
using System.Xml;

namespace Torvitor.Model
{
    /// <summary>
    /// One interface language: its name and code from langs\languages.xml, and its texts from
    /// langs\torvitor_code.xml, one element per key.
    /// </summary>
    public class UILanguage : INotifyPropertyChanged
    {
        private bool _isActive;
        private XmlElement _texts;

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

        public string Name { get; private set; }
        public string Code { get; private set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        public string HelpUrl
        {
            get { return GetTextValue("HelpUrl"); }
        }

        public string CopyrightNoticeUrl
        {
            get { return GetTextValue("CopyrightNoticeUrl"); }
        }

        public void LoadLanguageData(string name, string code, XmlElement texts, bool isActive)
        {
            Name = name;
            Code = code;
            _texts = texts;
            IsActive = isActive;
        }

        /// <summary>
        /// The text of the element named by the key, or an empty string when there is none.
        /// </summary>
        public string GetTextValue(string key)
        {
            XmlElement text = _texts[key];
            return text != null ? text.InnerText : string.Empty;
        }
    }
}
