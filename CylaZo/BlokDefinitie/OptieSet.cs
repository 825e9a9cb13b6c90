/*
 * Holds a named selection of chosen options per building part (Gebouwdeel) and raises
 * PropertyChanged when its name or its whole selection table is replaced. Copy rebuilds the
 * selection against another set of building parts by matching Ids. VulAan reorders and completes
 * the selection against a Woning definition. Both return a new OptieSet and leave this one
 * unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Regelgeving.Labels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CylaZo.BlokDefinitie
{
    public class OptieSet : INotifyPropertyChanged
    {
        private string mNaam;
        public string Naam
        {
            get { return mNaam; }
            set
            {
                // The old value is read before assigning, so the event fires only when the name
                // really changed; string != compares contents.
                String oudeValue = Naam;
                mNaam = value;
                if (oudeValue != Naam)
                {
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts as an empty table, so a set made with the parameterless constructor can be
        /// queried without a null check.
        /// </summary>
        private ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>> mOptieKeuzes = new ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>();

        public ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>> OptieKeuzes
        {
            get { return mOptieKeuzes; }
            set
            {
                var oudeValue = OptieKeuzes;
                mOptieKeuzes = value;
                // Only the != check between the old and new table decides whether the event fires;
                // edits inside the table raise nothing here.
                if (oudeValue != OptieKeuzes)
                {
                    OnPropertyChanged();
                }
            }
        }

        public OptieSet()
        {
        }

        public OptieSet(string naam, ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>> optieKeuzes)
        {
            Naam = naam;
            OptieKeuzes = optieKeuzes;
        }

        /// <summary>
        /// Rebinds every key and chosen option to the objects in gebouwdelen with the same Id,
        /// keeping the name and the key order.
        /// </summary>
        public OptieSet Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            return new OptieSet(
                Naam,
                new ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>(
                    OptieKeuzes.Select(kv =>
                    {
                        // Each key's Id is expected in gebouwdelen; with no match FirstOrDefault
                        // yields null, and reading its Opties on the next lines then fails.
                        Gebouwdeel nieuwGebouwdeel =
                            gebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == kv.Key.Id);
                        return new ObservableKeyValuePair<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>(
                            nieuwGebouwdeel,
                            new ObservableCollection<GebouwdeelOptie>(
                                kv.Value.Select(optie => nieuwGebouwdeel.Opties.FirstOrDefault(o => o.Id == optie.Id))
                                )
                            );
                    })));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters above pass
        /// nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Example: the Woning has parts A (one option with a label consequence), B and C, and this
        /// set has choices for C and D; the result is A, B, C, with A and B empty, C keeping its
        /// choices and D dropped.
        /// </summary>
        public OptieSet VulAan(Woning definitie)
        {
            //Gebouwdelen met opties die labels beinvloeden komen vooraan,
            //elk gebouwdeel van de woning krijgt een (eventueel lege) optielijst.
            IEnumerable<Gebouwdeel> gebouwdelenMetAlLabels =
                definitie.AlleGebouwdelen.Where(
                    gebouwdeel =>
                        gebouwdeel.Opties.Any(optie => optie.LabelConsequenties.Any()));
            // Except also removes duplicate parts, and it re-runs the lazy filter above when
            // enumerated.
            var andereGebouwdelen = definitie.AlleGebouwdelen.Except(gebouwdelenMetAlLabels);
            var nieuwGebouwdelenLijst = gebouwdelenMetAlLabels.Concat(andereGebouwdelen);
            return new OptieSet(Naam,
                new ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>(
                    nieuwGebouwdelenLijst.Select(
                        gebouwdeel =>
                            new ObservableKeyValuePair<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>(
                                gebouwdeel,
                                OptieKeuzes.ContainsKey(gebouwdeel)
                                    ?
                                        OptieKeuzes[gebouwdeel]
                                    : new ObservableCollection<GebouwdeelOptie>()
                            )
                        )
                    )
                );
        }
    }
}
