/*
 * Wraps one string in an object that raises PropertyChanged when Value changes, so each entry is a
 * separate object that can be bound and selected by reference even when two texts are equal.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace WoningGenerator
{
    /// <summary>
    /// Een string wrapper zodat ik deze kan binden als DataItem van combo boxes.
    /// </summary>
    [DebuggerDisplay("{Value}")]
    public class StringWrapper : INotifyPropertyChanged
    {
        public StringWrapper() { }
        public StringWrapper(string s)
        {
            // Goes through the setter, so the event fires only for a non-null string, and there
            // are no subscribers yet.
            this.Value = s;
        }

        private string mValue;
        public string Value 
        { 
            get { return mValue; }
            // Strings compare by contents here, so setting an equal text raises nothing.
            set { var v = Value; mValue = value; if (v != Value) OnPropertyChanged("Value"); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
