/*
 * Holds one filter rule (a property name, a comparison kind and a text) and tests values against
 * it by comparing their string form. Each setter raises PropertyChanged only when the stored value
 * actually changes. StatisifiesFilter reads only Comparison and Text; PropertyName is stored and
 * reported but never used in matching here.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace CylaZo.Analyse
{
    public class CustomPropertyFilter : INotifyPropertyChanged
    {
        private string mPropertyName;
        private CustomPropertyFilterComparison mComparison;
        private string mText;

        public string PropertyName
        {
            get => mPropertyName;
            set
            {
                // The old value is read before assigning so that the event fires only on a real
                // change; strings compare by value, so assigning an equal string raises nothing.
                var old = PropertyName;
                mPropertyName = value;
                if (old != PropertyName)
                    OnPropertyChanged(nameof(PropertyName));
            }
        }

        public CustomPropertyFilterComparison Comparison
        {
            get => mComparison;
            set
            {
                var old = Comparison;
                mComparison = value;
                if (old != Comparison)
                    OnPropertyChanged(nameof(Comparison));
            }
        }

        public string Text
        {
            get => mText; set
            {
                var old = Text;
                mText = value;
                if (old != Text)
                    OnPropertyChanged(nameof(Text));
            }
        }

        public CustomPropertyFilter()
        {

        }

        /// <summary>
        /// Assigns through the setters, so change events fire, though no handler can be attached
        /// yet.
        /// </summary>
        public CustomPropertyFilter(string propertyName, CustomPropertyFilterComparison comparsion, string text)
        {
            PropertyName = propertyName;
            Comparison = comparsion;
            Text = text;
        }

        public bool StatisifiesFilter(object value)
        {
            // Matching is case-sensitive and ordinal. A null value throws here, and a null Text
            // makes the Contains branches throw.
            var text = value.ToString();
            // Any comparison other than Equals, NotEquals and Contains, including undefined enum
            // values, falls through to "does not contain". Example: value 42 with Contains and
            // Text "4" gives true.
            if (Comparison == CustomPropertyFilterComparison.Equals)
                return text == Text;
            else if (Comparison == CustomPropertyFilterComparison.NotEquals)
                return text != Text;
            else if (Comparison == CustomPropertyFilterComparison.Contains)
                return text.Contains(Text);
            else
                return !text.Contains(Text);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public override string ToString()
        {
            // Returns Text unchanged, which may be null.
            return Text;
        }
    }
}
