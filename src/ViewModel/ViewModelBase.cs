using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace Torvitor.ViewModel {
    /// <summary>
    /// Base for view models. It provides change notification and an OnDispose hook that derived
    /// classes override.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable {

        private string name;
        /// <summary>
        /// Has a protected setter and raises no notification, so it is expected to be set once by
        /// the derived class.
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        // Name from file ex. "caine" instead of Displayname "Caine"
        public string Name {
            get { return name; }
            set {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        #region Debugging Aides

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This 
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName) {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null) {
                string msg = "Invalid property name: " + propertyName;

                // A bad name throws only when a subclass overrides the property to return true.
                // Otherwise the check has no effect, and in Release builds the calls are removed
                // entirely.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>
        /// Returns whether an exception is thrown
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is false, but subclasses used by unit tests might 
        /// override this property's getter to return true.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void RaisePropertyChanged(string propertyName) {
            // The name is not checked with VerifyPropertyName here. A misspelled name raises an
            // event that no binding will match.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null) {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion // INotifyPropertyChanged Members

        #region IDisposable Members

        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        public void Dispose() {
            // There is no guard against repeated calls and no finalizer, so OnDispose runs every
            // time Dispose is called and never runs if Dispose is not called.
            this.OnDispose();
        }

        /// <summary>
        /// Child classes can override this method to perform 
        /// clean-up logic, such as removing event handlers.
        /// </summary>
        protected virtual void OnDispose() {
        }

        #endregion
    }
}
