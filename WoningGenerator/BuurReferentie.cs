/*
 * Pairs a building part with the option chosen for it, and setting Keuze also makes that option
 * the part's ActieveOptie. Copy rebinds the pair to a matching part from another set, found by Id,
 * and to that part's option with the same Naam.
 */
using DhGeometrie;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Gebouwdeel.Naam} = {Keuze.Naam}")]
    public class BuurReferentie : INotifyPropertyChanged
    {
        public BuurReferentie() { }

        /// <summary>
        /// Sets the fields directly, so the part's ActieveOptie is left as it is.
        /// </summary>
        public BuurReferentie(Gebouwdeel gebouwdeel, GebouwdeelOptie keuze)
        {
            mGebouwdeel = gebouwdeel;
            mKeuze = keuze;
        }

        private Gebouwdeel mGebouwdeel;
        public Gebouwdeel Gebouwdeel
        {
            get { return mGebouwdeel; }
            set { var v = this.Gebouwdeel; mGebouwdeel = value; if (v != this.Gebouwdeel) OnPropertyChanged("Gebouwdeel"); }
        }

        private GebouwdeelOptie mKeuze;
        public GebouwdeelOptie Keuze
        {
            get { return mKeuze; }
            // Gebouwdeel must be set before a different Keuze is assigned, since the setter writes
            // its ActieveOptie before raising the event.
            set { var v = Keuze; mKeuze = value; if (v != Keuze) { Gebouwdeel.ActieveOptie = value; OnPropertyChanged("Keuze"); } }
        }

        /// <summary>
        /// Maak een kopie van dit buur referentie object gebaseerd op de meegegeven gebouwdelen.
        /// </summary>
        public BuurReferentie Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            var result = new BuurReferentie();
            // Returns null when no given part has this part's Id, or when the copied part has no
            // option with the chosen option's Naam; with duplicate names the first wins.
            var gebouwdeel = gebouwdelen.FirstOrDefault(gd => gd.Id == this.Gebouwdeel.Id);
            if (gebouwdeel == null)
                return null;
            result.mGebouwdeel = gebouwdeel.Copy(null, null, null) as Gebouwdeel;

            var keuze = result.mGebouwdeel.Opties.FirstOrDefault(o => o.Naam == this.Keuze.Naam);
            // Assigned to the field, so the copied part's ActieveOptie is not changed here.
            result.mKeuze = keuze;

            if (keuze == null) return null;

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

        #endregion
    }
}
