/*
 * Offers the ways an item's value or ranges can be copied from a deelobject to kenmerken, lets the
 * user pick one, and runs the copy. The constructor lists the options from the item's flags, each
 * as a Van/Naar pair, and Maak drops the dialog when only the no-conversion option remains. The
 * command runs the copy as object-document work and stores the result list. After that, the same
 * command shows that list in a progress dialog instead of copying again.
 */
using System.Collections.Generic;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using static JalviRix.ObjectenLaag.BeheerDiensten;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items;
using DhGebouwModel;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Matrix
{
    public class DeelObjectEigenschappenVerplaatsViewModel : VullenViewModelBase
    {
        private Item m_Item = null;
        private DeelObjectEigenschappenVerplaatsMogelijkheidViewModel m_GekozenMogelijkheid = null;

        /// <summary>
        /// Returns null when nothing but Geen conversie applies, so callers must check for null.
        /// Example: an item with its own value and its own courant bereik but no bouwkundig bereik
        /// gives three options and a view model; an item with none of these flags gives one option
        /// and null.
        /// </summary>
        public static DeelObjectEigenschappenVerplaatsViewModel Maak(Item item)
        {
            DeelObjectEigenschappenVerplaatsViewModel vm = new DeelObjectEigenschappenVerplaatsViewModel(item);
            if (vm.Mogelijkheden.Count == 1)
            {
                // alleen geen conversie mogelijk hier => weergave overbodig
                return null;
            }
            return vm;
        }

        private List<DeelObjectEigenschappenVerplaatsMogelijkheidViewModel> m_Mogelijkheden = new List<DeelObjectEigenschappenVerplaatsMogelijkheidViewModel>();

        private DeelObjectEigenschappenVerplaatsViewModel(Item item)
        {
            m_Item = item;
            // Geen conversie is always first, so Mogelijkheden has at least one entry; a
            // bouwkundig bereik adds two options, one to bouwkundig and one to courant, so up to
            // five options can appear.
            VoegtoeMogelijkheid("Geen conversie", KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.Geen, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.Geen);
            if (item.HeeftEigenWaarde == true)
            {
                VoegtoeMogelijkheid("Waarde naar waarde", KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubWaarde, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubWaarde);
            }
            if (item.DhItem.HeeftEigenBouwkundigBereik == true)
            {
                VoegtoeMogelijkheid("Bouwkundig bereik naar bouwkundig bereik", KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubBouwkundigBereik, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubBouwkundigBereik);
                VoegtoeMogelijkheid("Bouwkundig bereik naar courant bereik", KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubBouwkundigBereik, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubCourantBereik);
            }
            if (item.DhItem.HeeftEigenCourantBereik == true)
            {
                VoegtoeMogelijkheid("Courant bereik naar courant bereik", KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubCourantBereik, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.SubCourantBereik);
            }
            ConversieActief = true;
        }

        private void VoegtoeMogelijkheid(string titel, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType van, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType naar)
        {
            m_Mogelijkheden.Add(new DeelObjectEigenschappenVerplaatsMogelijkheidViewModel(titel, van, naar));
        }

        public DeelObjectEigenschappenVerplaatsMogelijkheidViewModel GekozenMogelijkheid
        {
            get { return m_GekozenMogelijkheid; }
            // KopieerCommandToegestaan depends on the chosen option, so it is raised together with
            // GekozenMogelijkheid.
            set
            {
                m_GekozenMogelijkheid = value;
                RaisePropertyChanged("GekozenMogelijkheid");
                RaisePropertyChanged("KopieerCommandToegestaan");
            }
        }

        public List<DeelObjectEigenschappenVerplaatsMogelijkheidViewModel> Mogelijkheden
        {
            get { return m_Mogelijkheden; }
            private set
            {
                m_Mogelijkheden = value;
                RaisePropertyChanged("Mogelijkheden");
            }
        }


        public DeelObject DeelObject { get; private set; }

		public bool ConversieActief { get; private set; }

        /// <summary>
        /// The label follows Resultaat: Kopieer before a copy has run, Toon resultaat after it.
        /// </summary>
        public string CommandoTekst
        {
            get
            {
                if (Resultaat == null)
                {
                    return "Kopieer";
                }
                else
                {
                    return "Toon resultaat";
                }
            }
        }
        public RelayCommand VoerCommandoUit
        {
            get
            {
                // Each read of this property builds a new RelayCommand; the lambda reads Resultaat
                // when it runs, so the same binding copies the first time and shows the result
                // afterwards.
                return new RelayCommand(() => {
                    if (Resultaat == null)
                    {
                        // Without a current BouwObject the command does nothing.
                        if (VulMediator.Instantie.BouwObject != null)
                        {
                            Context.SubmitObjectDocument(() =>
                            {
                                // Runs inside the SubmitObjectDocument work and uses the chosen
                                // option's Van and Naar, so an option must be selected; the result
                                // is stored before control returns to the UI thread.
                                Resultaat = KopieerDeelobjectWaardeNaarKenmerkenDienst.Kopieer(this.m_Item, VulMediator.Instantie.BouwObject, GekozenMogelijkheid.Van, GekozenMogelijkheid.Naar);
                                // korte terugvalt op de UI-thread om de messages af te handelen: daar worden attributen ververst
                                Context.SubmitUI(() =>
                                {
                                    // The dialog opens on its own only when a result carries a
                                    // warning; otherwise the user opens it through the button,
                                    // whose label is refreshed here.
                                    if (Resultaat.Exists(e => e.waarschuwing) == true )
                                    {
                                        // wel foutmeldingen: direct weergeven, anders willekeurige messages...
                                        ToonResultaat();
                                    }
                                    RaisePropertyChanged("CommandoTekst");
                                });
                                
                            });
                        }
                    }
                    else
                    {
                        ToonResultaat();
                    }
                });
            }
        }

        private void ToonResultaat()
        {
            // Each result becomes one log line: level Waarschuwing when flagged, otherwise
            // Normaal, under KOPIEER, with the deelobject's type name and name as subject and its
            // remark as text.
            BeheerDialoogViewModel dlgVM = BeheerDialoogViewModel.MaakVoorVoortgang();
            BeheerResultaat report = dlgVM.MaakUIReporting();
            Resultaat.ForEach(a => report.Log(a.waarschuwing ? RapportageNiveau.Waarschuwing : RapportageNiveau.Normaal,"KOPIEER",GeefDeelObjectTypeNaam(a)+ " " +a.deelobject.Naam,a.opmerking));

            BeheerDialoogEvent dlg = new BeheerDialoogEvent();
            dlg.Titel = "Verplaatsen resultaat";
            dlg.DataContext = dlgVM;
            // The dialog is requested by sending a BeheerDialoogEvent that carries the filled
            // progress view model as data context.
            Context.Messenger.Send(dlg);
        }

        private static string GeefDeelObjectTypeNaam(KopieerDeelobjectWaardeNaarKenmerkenDienst.KopieerResultaat a)
        {
            return a.deelobject.GeefTypeNaam();
        }

        public bool KopieerCommandToegestaan
        {
            get
            {
                // Stays enabled after a copy so the button can show the result; before that, an
                // option other than Geen must be chosen.
                if (Resultaat != null)
                {
                    return true;
                }
                if (this.GekozenMogelijkheid != null && this.GekozenMogelijkheid.Van != KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType.Geen)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Null until a copy has run; it is set inside the SubmitObjectDocument work and read by
        /// the command, the label and the enable state.
        /// </summary>
        internal List<KopieerDeelobjectWaardeNaarKenmerkenDienst.KopieerResultaat> Resultaat { get; private set; }
    }

    /// <summary>
    /// Holds one conversion choice: its display name and the source and target sub-value types
    /// passed to the copy.
    /// </summary>
    public class DeelObjectEigenschappenVerplaatsMogelijkheidViewModel : VullenViewModelBase
    {
        public DeelObjectEigenschappenVerplaatsMogelijkheidViewModel(string naam, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType van, KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType naar)
        {
            Naam = naam;
            Van = van;
            Naar = naar;
        }

        public KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType Van { get; private set; }
        public KopieerDeelobjectWaardeNaarKenmerkenDienst.SubWaardeType Naar { get; private set; }
        public string Naam { get; private set; }
    }
}
