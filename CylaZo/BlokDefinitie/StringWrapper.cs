/*
 * Wraps a single string in an object that raises PropertyChanged when its Value changes, so a
 * string can sit in an observable collection and be edited in place. Equality and hash code follow
 * Value, so two wrappers with the same text are equal, and two null values compare equal too.
 */
using CylaZo.Serializatie;
using System.ComponentModel;
using System.Diagnostics;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Value}")]
    [TreatAsScalar]
    public class StringWrapper : INotifyPropertyChanged
    {
        private string mValue;
        public string Value
        {
            get { return mValue; }
            set
            {
                var oldValue = Value;
                mValue = value;
                if (oldValue != Value) OnPropertyChanged("Value");
            }
        }

        public StringWrapper()
        {
        }

        public StringWrapper(string s)
        {
            Value = s;
        }

        /// <summary>
        /// Because equality and the hash follow the mutable Value, a wrapper used as a dictionary
        /// or set key must not have its Value changed while it is stored.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is StringWrapper && (obj as StringWrapper).Value == Value;
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
