/*
 * Holds one storey's name, position index and vertical sizes (top of floor, clear height, floor
 * thickness) as integers, and raises PropertyChanged only when a setter really changes a value, so
 * a containing list can react. The constructor and Copy write the backing fields directly, so
 * building a storey raises no events and a copy starts without subscribers.
 */
using System.ComponentModel;

namespace WoningGenerator
{
    public class Bouwlaag : INotifyPropertyChanged
    {
        public Bouwlaag() { }

        public Bouwlaag(string naam, int index, int bovenkantVloer, int vrijeHoogte, int vloerDikte)
        {
            mNaam = naam;
            mIndex = index;
            mBovenkantVloer = bovenkantVloer;
            mVrijeHoogte = vrijeHoogte;
            mVloerDikte = vloerDikte;
        }

        private string mNaam;
        public string Naam
        {
            get { return mNaam; }
            // The old value is read before the store, and the event fires only when old and new
            // differ, so assigning the same value is silent; for strings != compares contents, not
            // references.
            set { var v = Naam; mNaam = value; if (v != Naam) OnPropertyChanged("Naam"); }
        }

        private int mBovenkantVloer;
        public int BovenkantVloer
        {
            get { return mBovenkantVloer; }
            set { var v = BovenkantVloer; mBovenkantVloer = value; if (v != BovenkantVloer) OnPropertyChanged("BovenkantVloer"); }
        }

        private int mVrijeHoogte;
        public int VrijeHoogte
        {
            get { return mVrijeHoogte; }
            set { var v = VrijeHoogte; mVrijeHoogte = value; if (v != VrijeHoogte) OnPropertyChanged("VrijeHoogte"); }
        }

        private int mVloerDikte;
        public int VloerDikte
        {
            get { return mVloerDikte; }
            set { var v = VloerDikte; mVloerDikte = value; if (v != VloerDikte) OnPropertyChanged("VloerDikte"); }
        }

        private int mIndex;
        public int Index
        {
            get { return mIndex; }
            set { var v = Index; mIndex = value; if (v != Index) OnPropertyChanged("Index"); }
        }

        /// <summary>
        /// Copies every field through an object initializer on the private fields, so no
        /// PropertyChanged is raised and the caller's handlers are not carried over.
        /// </summary>
        public Bouwlaag Copy()
        {
            return new Bouwlaag
            {
                mNaam = Naam,
                mIndex = Index,
                mBovenkantVloer = BovenkantVloer,
                mVrijeHoogte = VrijeHoogte,
                mVloerDikte = VloerDikte
            };
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
