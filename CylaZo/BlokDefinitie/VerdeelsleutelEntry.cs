/*
 * Holds one address-and-percentage pair as a bindable object. Each setter compares against the
 * stored value and raises PropertyChanged only on a real change, so reassigning the same value
 * notifies nobody. Copy builds a fresh instance through the setters, and that copy starts with no
 * subscribers.
 */
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    public class VerdeelsleutelEntry : INotifyPropertyChanged
    {
        private string mAdres;
        private decimal mPercentage;

        public string Adres
        {
            get { return mAdres; }
            set
            {
                if (mAdres != value)
                {
                    mAdres = value;
                    OnPropertyChanged("Adres");
                }
            }
        }

        public decimal Percentage
        {
            get { return mPercentage; }
            set
            {
                if (mPercentage != value)
                {
                    mPercentage = value;
                    OnPropertyChanged("Percentage");
                }
            }
        }

        public VerdeelsleutelEntry Copy()
        {
            return new VerdeelsleutelEntry {Adres = Adres, Percentage = Percentage};
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
