/*
 * Holds one key/value text pair that raises PropertyChanged when Key or Value is set, and orders
 * records by Key so standard sorts can arrange them.
 */
using System;
using System.ComponentModel;

namespace Torvitor.Util {
    public class DictionaryRecord : INotifyPropertyChanged, IComparable {
        private string _key;
        private string _value;

        public Guid Guid { get; set; } // Just for load/store

        public string Key {
            get { return _key; }
            set {
                // Surrounding whitespace is stripped, so "  caine " is stored as "caine"; a null
                // key throws here because Trim is called on it.
                _key = value.Trim();
                this.RaisePropertyChanged("Key");
            }
        }
        public string Value {
            get { return _value; }
            set {
                _value = value;
                this.RaisePropertyChanged("Value");
            }
        }

        // With Guid
        public DictionaryRecord(string key, string value, Guid guid) {
            this.Key = key;
            this.Value = value;
            this.Guid = guid;
        }

        // Implementare INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // Copying to a local means the delegate that was checked for null is the same one
            // invoked, even if a subscriber detaches in between.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        // Implementare IComparable
        public int CompareTo(object obj) {
            // A null counts as smaller, so this record sorts after it.
            if (obj == null)
                return 1;

            DictionaryRecord otherDictionaryRecord = obj as DictionaryRecord;
            if (otherDictionaryRecord != null) {
                // Only the trimmed keys are compared, using the culture-sensitive string
                // comparison; Value and Guid play no part.
                return this.Key.CompareTo(otherDictionaryRecord.Key);
            }
            else {
                throw new ArgumentException("Object is not a DictionaryRecord");
            }
        }

    }
}
