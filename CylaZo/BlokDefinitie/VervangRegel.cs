/*
 * Stores a Zoek string and a Vervang string with change notification. The two-argument constructor
 * goes through the setters, so its assignments raise events, but nothing is subscribed yet to
 * receive them. Copy reuses that constructor to produce a separate instance with the same two
 * strings and no subscribers.
 */
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    public class VervangRegel : INotifyPropertyChanged
    {
        private string mZoek;
        private string mVervang;

        public string Zoek
        {
            get { return mZoek; }
            set
            {
                // String inequality compares contents, so assigning an equal but distinct string
                // instance raises nothing.
                if (mZoek != value)
                {
                    mZoek = value;
                    OnPropertyChanged("Zoek");
                }
            }
        }

        public string Vervang
        {
            get { return mVervang; }
            set
            {
                if (mVervang != value)
                {
                    mVervang = value;
                    OnPropertyChanged("Vervang");
                }
            }
        }

        public VervangRegel() { }

        public VervangRegel(string zoek, string vervang)
        {
            Zoek = zoek;
            Vervang = vervang;
        }

        public VervangRegel Copy()
        {
            return new VervangRegel(Zoek, Vervang);
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
