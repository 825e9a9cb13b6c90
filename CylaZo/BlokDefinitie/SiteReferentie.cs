/*
 * A named site option. It is numeric, text, or, when neither flag is set, a choice among the
 * Keuzes strings. Renaming raises PropertyValueChangedEventArgs carrying the old and new name,
 * which BijzondereReferenties forwards with those values. Other properties raise plain
 * notifications. A new instance starts with two default choices, and Copy duplicates the choice
 * list with new StringWrapper objects.
 */
using DhGeometrie;
using CylaZo;
using CylaZo.WoningInstantie;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Naam}")]
    public class SiteReferentie  : INotifyPropertyChanged
    {
        private string mNaam;
        private bool mIsNumeriekeOptie;
        private bool mIsTekstOptie;
        private ObservableCollection<StringWrapper> mKeuzes;
        public string Naam 
        {
            get { return mNaam; }
            set
            {
                var oldValue = Naam;
                mNaam = value;
                // Only Naam sends old and new values, so listeners can react to a rename.
                if (oldValue != Naam) OnPropertyChanged("Naam", oldValue, Naam);
            }
        }
        public bool IsNumeriekeOptie
        {
            get { return mIsNumeriekeOptie; }
            set
            {
                var oldValue = IsNumeriekeOptie;
                mIsNumeriekeOptie = value;
                if (oldValue != IsNumeriekeOptie) OnPropertyChanged("IsNumeriekeOptie");
            }
        }
        public bool IsTekstOptie
        {
            get { return mIsTekstOptie; }
            set
            {
                var oldValue = IsTekstOptie;
                mIsTekstOptie = value;
                if (oldValue != IsTekstOptie) OnPropertyChanged("IsTekstOptie");
            }
        }
        /// <summary>
        /// Derived from the two flags and raises no notification of its own; listeners must watch
        /// IsTekstOptie and IsNumeriekeOptie.
        /// </summary>
        public bool IsKeuzeOptie
        {
            get { return !IsTekstOptie && !IsNumeriekeOptie; }
        }

        /// <summary>
        /// Only replacing the whole collection raises "Keuzes"; adding, removing or editing choices
        /// inside it does not raise anything on this object.
        /// </summary>
        public ObservableCollection<StringWrapper> Keuzes
        {
            get { return mKeuzes; }
            set
            {
                var oldValue = Keuzes;
                mKeuzes = value;
                if (oldValue != Keuzes) OnPropertyChanged("Keuzes");
            }
        }

        public SiteReferentie()
        {
            mKeuzes = new ObservableCollection<StringWrapper>(new[] { new StringWrapper("Optie A"), new StringWrapper("Optie B") });
        }

        /// <summary>
        /// The default choices created by the constructor are replaced by copies of this instance's
        /// choices, so edits to either list do not affect the other.
        /// </summary>
        public SiteReferentie Copy()
        {
            return new SiteReferentie()
            {
                mNaam = Naam,
                mIsNumeriekeOptie = IsNumeriekeOptie,
                mIsTekstOptie = IsTekstOptie,
                Keuzes = new ObservableCollection<StringWrapper>(Keuzes.Select(keuze => new StringWrapper(keuze.Value))),
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
    }
}
