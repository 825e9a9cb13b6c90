/*
 * Stores a number, a text and a selected choice, raising PropertyChanged for a property only when
 * its setter changes the stored value.
 */
using System.ComponentModel;

namespace CylaZo.WoningInstantie
{
    public class SiteReferentieWaarde : INotifyPropertyChanged
    {
        private int mGetalWaarde;
        private string mTekstWaarde;
        private BlokDefinitie.StringWrapper mActieveKeuze;

        public int GetalWaarde
        {
            get => mGetalWaarde;
            set
            {
                // Reading the old value before assigning lets the check below detect a change, so
                // setting the same number raises nothing.
                int oldValue = GetalWaarde;
                mGetalWaarde = value;
                if (oldValue != GetalWaarde)
                    OnPropertyChanged("GetalWaarde");
            }
        }
        public string TekstWaarde
        {
            get => mTekstWaarde;
            set
            {
                string oldValue = TekstWaarde;
                mTekstWaarde = value;
                // String != compares contents, so an equal but distinct string raises no event.
                if (oldValue != TekstWaarde)
                    OnPropertyChanged("TekstWaarde");
            }
        }
        public BlokDefinitie.StringWrapper ActieveKeuze
        { get => mActieveKeuze;
            set 
            {
                BlokDefinitie.StringWrapper oldValue = ActieveKeuze;
                mActieveKeuze = value;
                if (oldValue != ActieveKeuze)
                    OnPropertyChanged("ActieveKeuze");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed between the null check and the call from
            // causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
