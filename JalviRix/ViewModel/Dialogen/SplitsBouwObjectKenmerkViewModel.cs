/*
 * Holds one kenmerk's choice in the split wizard: its three options (leave, copy, move), the
 * option chosen and the opbouw relations that may be copied along with it. Maak fills the options
 * and selects the first one. Setting GekozenMogelijkheid raises change notices for itself and
 * IsKopieActief, then calls OnChange so the owner can re-check its state. RelatieGekozen reports
 * whether a given opbouw reference is ticked in this kenmerk's copy list.
 */
using System;
using System.Collections.Generic;
using JalviRix.BouwModel;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// ViewModel voor een bouwobject splitsen, per kenmerk.
    /// </summary>
    public class SplitsBouwObjectKenmerkViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Gekozen mogelijkheid.
        /// </summary>
        private SplitsBouwObjectKenmerkMogelijkheidViewModel m_GekozenMogelijkheid;

        /// <summary>
        /// Maak het viewmodel voor een kenmerk.
        /// </summary>
        /// <param name="deelobject">Kenmerk.</param>
        /// <returns>Viewmodel.</returns>
        public static SplitsBouwObjectKenmerkViewModel Maak(DeelObject deelobject)
        {
            // Mogelijkheden has no setter, so the nested initializer calls Add on the list the
            // field already creates; this only works because m_Mogelijkheden is initialized
            // inline. The options go in as LaatStaan at index 0, Kopieer at 1 and Verplaats at 2.
            SplitsBouwObjectKenmerkViewModel vm = new SplitsBouwObjectKenmerkViewModel()
            {
                Kenmerk = deelobject,
                Naam = deelobject.Naam,
                Mogelijkheden =
                {
                    SplitsBouwObjectKenmerkMogelijkheidViewModel.Maak(SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.LaatStaan),
                    SplitsBouwObjectKenmerkMogelijkheidViewModel.Maak(SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer),
                    SplitsBouwObjectKenmerkMogelijkheidViewModel.Maak(SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Verplaats),
                },
                OpbouwRelatiesKopieren = new List<SplitsBouwObjectKenmerOpbouwKopierenViewModel>()
            };
            // Index 0 makes LaatStaan the default choice. OnChange is still null here, so the
            // setter only raises notices and calls no owner during construction.
            vm.GekozenMogelijkheid = vm.Mogelijkheden[0];
            return vm;
        }

        /// <summary>
        /// Indien de selectie wijzigt dan wordt deze methode aangeroepen.
        /// </summary>
        public Action OnChange { get; set; }

        /// <summary>
        /// De opbouw relaties die gekopieerd kunnen worden.
        /// </summary>
        public List<SplitsBouwObjectKenmerOpbouwKopierenViewModel> OpbouwRelatiesKopieren { get; private set; }

        /// <summary>
        /// Mogelijkheden.
        /// </summary>
        private List<SplitsBouwObjectKenmerkMogelijkheidViewModel> m_Mogelijkheden = new List<SplitsBouwObjectKenmerkMogelijkheidViewModel>(); 
        public List<SplitsBouwObjectKenmerkMogelijkheidViewModel> Mogelijkheden
        {
            get 
            {  
                return m_Mogelijkheden;
            }
        }

        /// <summary>
        /// Is de kopieer actie actief?
        /// </summary>
        public bool IsKopieActief
        {
            get 
            {
                // A null choice counts as not copying, so this returns false rather than throwing.
                return m_GekozenMogelijkheid != null && m_GekozenMogelijkheid.Actie == SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer;
            }
        }

        /// <summary>
        /// De naam van het kenmerk.
        /// </summary>
        public string Naam { get; private set; }

        /// <summary>
        /// De gekozen mogelijkheid.
        /// </summary>
        public SplitsBouwObjectKenmerkMogelijkheidViewModel GekozenMogelijkheid 
        {
            get 
            {  
                return m_GekozenMogelijkheid; 
            }

            // There is no equality check, so assigning the same option again still raises both
            // notices and calls OnChange.
            set
            {
                m_GekozenMogelijkheid = value;
                RaisePropertyChanged("GekozenMogelijkheid");
                // IsKopieActief is derived from the chosen option, so bindings on it need their
                // own notice.
                RaisePropertyChanged("IsKopieActief");

                if (OnChange != null)
                {
                    OnChange();
                }
            }
        }

        /// <summary>
        /// Het kenmerk.
        /// </summary>
        public DeelObject Kenmerk { get; private set; }

        /// <summary>
        /// Compares by reference, so only the exact OpbouwReferentie instance given to an entry
        /// matches. It returns true only when such an entry is also selected, and false for an
        /// empty list.
        /// </summary>
        internal bool RelatieGekozen(OpbouwReferentie vm)
        {
            foreach (SplitsBouwObjectKenmerOpbouwKopierenViewModel oik in OpbouwRelatiesKopieren)
            {
                if (oik.Opbouw == vm && oik.IsSelected)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
