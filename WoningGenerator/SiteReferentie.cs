/*
 * Describes a named site setting whose value is a number, a text or one of a list of choices, with
 * the active choice held as one of the list's wrappers. IsNumeriekeOptie and IsTekstOptie are
 * separate flags that the setters do not keep mutually exclusive. Copy builds new wrappers for the
 * choices and selects the active one again by its text, so copy and original can be edited apart.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace WoningGenerator
{
    public class SiteReferentie : INotifyPropertyChanged
    {
        public SiteReferentie()
        {
            // A new reference starts with two choices and no active choice.
            mKeuzes = new ObservableCollection<StringWrapper>(new StringWrapper[] { new StringWrapper("Optie A"), new StringWrapper("Optie B") });
        }

        private string mNaam;
        public string Naam
        { 
            get { return mNaam; } 
            // Naam uses the overload that also gives listeners the old and new value.
            set { var v = Naam; mNaam = value; if (v != Naam) OnPropertyChanged("Naam", v, Naam); } 
        }
        
        private bool mIsNumeriekeOptie;
        public bool IsNumeriekeOptie
        { 
            get { return mIsNumeriekeOptie; }
            set { var v = IsNumeriekeOptie; mIsNumeriekeOptie = value; if (v != IsNumeriekeOptie) OnPropertyChanged("IsNumeriekeOptie"); }
        }

        private bool mIsTekstOptie;
        public bool IsTekstOptie
        {
            get { return mIsTekstOptie; }
            set { var v = IsTekstOptie; mIsTekstOptie = value; if (v != IsTekstOptie) OnPropertyChanged("IsTekstOptie"); }
        }

        private int mGetalWaarde;
        public int GetalWaarde
        { 
            get { return mGetalWaarde; } 
            set { var v = GetalWaarde; mGetalWaarde = value; if (v != GetalWaarde) OnPropertyChanged("GetalWaarde"); } 
        }
        
        private string mTekstWaarde;
        public string TekstWaarde
        { 
            get { return mTekstWaarde; } 
            set { var v = TekstWaarde; mTekstWaarde = value; if (v != TekstWaarde) OnPropertyChanged("TekstWaarde"); } 
        }

        private ObservableCollection<StringWrapper> mKeuzes;
        public ObservableCollection<StringWrapper> Keuzes
        { 
            get { return mKeuzes; } 
            // Compares collection references, so changing items inside the same collection raises
            // no Keuzes event here.
            set { var v = Keuzes; mKeuzes = value; if (v != Keuzes) OnPropertyChanged("Keuzes"); } 
        }
        
        private StringWrapper mActieveKeuze;
        public StringWrapper ActieveKeuze
        { 
            get { return mActieveKeuze; } 
            set { var v = ActieveKeuze; mActieveKeuze = value; if (v != ActieveKeuze) OnPropertyChanged("ActieveKeuze"); } 
        }
        
        public SiteReferentie Copy()
        {
            // The initializer runs after the default constructor, so the result first holds the
            // two default choices; they are replaced just below.
            var result = new SiteReferentie
            {
                mNaam = Naam,
                mIsNumeriekeOptie = IsNumeriekeOptie,
                mIsTekstOptie = IsTekstOptie,
                mGetalWaarde = GetalWaarde,
                mTekstWaarde = TekstWaarde
            };
            // New wrappers with the same texts, so editing a choice in the copy leaves the
            // original's wrapper unchanged.
            result.Keuzes = new ObservableCollection<StringWrapper>(Keuzes.Select(keuze => new StringWrapper(keuze.Value)));
            // The active choice is found by text among the new wrappers; with duplicate texts the
            // first is chosen, and it is null when none matches.
            result.ActieveKeuze = ActieveKeuze == null ? null : result.Keuzes.FirstOrDefault(keuze => keuze.Value == ActieveKeuze.Value);

            return result;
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

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
            }
        }

        #endregion
    }
}
