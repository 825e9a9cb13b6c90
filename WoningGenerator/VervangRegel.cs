/*
 * A find-and-replace pair of strings whose setters raise PropertyChanged only on a real change;
 * the two-argument constructor goes through those setters.
 */
using LorsaLin;
using System.ComponentModel;

namespace WoningGenerator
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
                var oldValue = Zoek;
                mZoek = value;
                if (oldValue != Zoek)
                    OnPropertyChanged("Zoek");
            }
        }

        public string Vervang
        {
            get { return mVervang; }
            set
            {
                var oldValue = Vervang;
                mVervang = value;
                if (oldValue != Vervang)
                    OnPropertyChanged("Vervang");
            }
        }

        public VervangRegel() { }
        public VervangRegel(string zoek, string vervang)
        {
            Zoek = zoek;
            Vervang = vervang;
        }

        /// <summary>
        /// The copy holds the same immutable strings, so later edits to either rule leave the other
        /// unchanged.
        /// </summary>
        public VervangRegel Copy() => new VervangRegel(Zoek, Vervang);

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
