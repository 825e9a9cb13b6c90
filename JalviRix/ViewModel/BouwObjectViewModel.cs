/*
 * Presents one building object, identified by a Guid, to the UI: it offers a context menu of
 * commands and bindable name, tooltip, status and part-type properties. The object itself is
 * loaded lazily on first access to BouwObject and cached in m_bo, while Naam and BouwObjectStatus
 * can be answered from the Guid alone. Commands that change data run their work through
 * Context.SubmitObjectDocument (or its OrNow variant). Dialogs and results go out as messenger
 * events. An empty Guid means "no object", and the forced admin deletes reset the view model to
 * that state.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.BouwObjectenLijst;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalviRix.ViewModel.Gedeeld;

namespace JalviRix.ViewModel
{
    public class BouwObjectViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Builds the menu anew on each call, in a fixed order. The copy entry is always last. This
        /// relies on a non-empty id, because BouwObject is dereferenced directly.
        /// </summary>
        public override List<MenuItem> MijnMenuOpties()
        {
            List<MenuItem> opties = new List<MenuItem>();
            opties.Add(new MenuItem("Wijzig naam / taalregel"){Command = WijzigAlgemeenObjectCommand});
            opties.Add(new MenuItem("Verwijderen"){Command = VerwijderBouwObjectCommand});
            opties.Add(new MenuItem("Toon verwijzende bouwobjecten"){Command = ToonVerwijzendeBouwObjectenCommand});
            // Approval is offered only to an active admin function, and only when the status
            // derived from Populariteit is Nieuw.
            if (BeheerFunctieActief == true && ObjectenLaag.BouwObjectDiensten.GeefBouwObjectStatus(BouwObject.Populariteit) == BouwObject.BouwObjectStatus.Nieuw)
                opties.Add(new MenuItem("Keur goed"){Command = KeurBouwObjectGoedCommand});
            // String.Contains is an ordinal, case-sensitive match, so a type named "bedrijf" in
            // lower case gets no manufacturer overview.
            if (BouwObject.BouwObjectType.Naam.Contains("Bedrijf"))
                opties.Add(new MenuItem("Genereer overzicht van deze fabrikant") { Command = GenereerOverzichtFabrikant });
            // The three forced delete variants appear only when the programmer function is active.
            if (ProgrammeurFunctieActief == true)
            {
                opties.Add(new MenuItem("BEHEER Verwijderen, FORCEER ontkoppel opbouw"){Command = VerwijderBouwObjectBeheerCommand});
                opties.Add(new MenuItem("BEHEER Verwijderen, FORCEER ontkoppel opbouw, FORCEER verwijder opbouwknijpfilter"){Command = VerwijderBouwObjectBeheerInclusiefOpbouwCommand});
                opties.Add(new MenuItem("BEHEER Verwijderen alle knijpfilters die dit bouwobject gebruiken; ontkoppel opbouw indien nodig"){Command = VerwijderKnijpfiltersVanBouwObject});
            }
            // Exactly one copy entry is added. For example, Populariteit 94 gives "Kopieer
            // bouwobject", while 0 or any other value gives "Kopieer/Splits bouwobject".
            if (BouwObject.Populariteit == 94)
                opties.Add(new MenuItem("Kopieer bouwobject") { Command = KopieerBouwObjectCommand });
            else
                opties.Add(new MenuItem("Kopieer/Splits bouwobject") { Command = SplitsBouwObjectCommand });

            return opties;
        }

        public RelayCommand SplitsBouwObjectCommand
        {
            get
            {
                // Each read of the property creates a fresh RelayCommand bound to the current
                // BouwObject.
                return new RelayCommand(() =>
                    {
                        var newVm = SplitsBouwObjectWizardViewModel.Maak(BouwObject);
                        // A null wizard view model means no split is possible, so no dialog is
                        // shown.
                        if (newVm == null)
                            return;
                        ToonDialoogEvent.Stuur("SplitsBouwObjectWizardView", 
                            "Splits bouwobject", newVm);
                    }
                    );
            }
        }

        public RelayCommand KopieerBouwObjectCommand
        {
            get
            {
                return new RelayCommand(() => Context.SubmitObjectDocumentOrNow(
                    () =>
                    {
                        // The copy runs inside the submitted action. The new object is then
                        // announced by event so that listeners can show or add it.
                        var newBo = BouwObjectDiensten.KopieerGoudenGidsBouwObject(BouwObject);
                        Context.Messenger.Send(new NieuwBouwObjectGemaaktEvent() { BouwObject = newBo });
                    }
                    ));
            }
        }




        // ================================================================================================ BIND VAN VIEWMODEL
        public string ToolTipMessage
        {
            get
            {
                // An empty id short-circuits before any lookup, so the tooltip never triggers
                // loading.
                if (m_DhBouwObjectId == Guid.Empty)
                    return "NIET AANWEZIG";
                var basis = Naam;
                // Until m_bo is loaded, the tooltip holds only the name. After loading, TaalRegel
                // follows it on a second line.
                if (m_bo != null)
                    return basis + "\n" + m_bo.TaalRegel;
                return basis;
            }
        }

        public BouwObject BouwObject
        {
            get
            {
                if (m_DhBouwObjectId == Guid.Empty)
                    return null;
                // Loads the object and caches it. Because this changes what ToolTipMessage
                // returns, the binding is notified.
                if (m_bo == null)
                {
                    m_bo = ObjectenLaag.BouwObjectDiensten.MaakOfZoekViaGuid(m_DhBouwObjectId);
                    RaisePropertyChanged("ToolTipMessage");
                }
                return m_bo;
            }
        }

        public System.Guid DhBouwObjectId { get { return m_DhBouwObjectId; } }

        public List<BouwObjectDeelObjectTypeViewModel> DeelObjectTypen
        {
            get
            {
                if (m_DhBouwObjectId == Guid.Empty)
                    return null;
                // Returns a new list on each read. It keeps only part types that are neither a
                // kenmerk nor a group kenmerk, each wrapped together with the owning object.
                return BouwObject.BouwObjectType.DeelObjectTypen.Where(p => p.IsGroepsKenmerk == false && p.IsKenmerk == false).
                                                                      Select(p => BouwObjectDeelObjectTypeViewModel.Maak(p, BouwObject)).ToList();
            }
        }

        public RelayCommand GenereerOverzichtFabrikant
        {
            get
            {
                return new RelayCommand(
                    () => {
                             // The folder choice happens synchronously before any work starts.
                             // Cancelling the dialog skips everything else.
                             var dialog = new System.Windows.Forms.FolderBrowserDialog();
                            dialog.Description = "Geef de directory aan waar de lijsten moeten komen";
                            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // The progress dialog is sent before the work is submitted, so
                                // that vm exists to supply the UI reporting object.
                                var e = new BeheerDialoogEvent();
                                var vm = BeheerDialoogViewModel.MaakVoorVoortgang();
                                e.DataContext = vm;
                                e.Titel = "Resultaat genereren bedrijf lijst";
                                Context.Messenger.Send(e);
                                Context.SubmitObjectDocument(
                                    () =>
                                        {
                                            var uiReporting = vm.MaakUIReporting();
                                            // alleenDeelObjecten is false, so the list generation
                                            // is not limited to part objects.
                                            RapportageDiensten.MaakBedrijfEBOLijst(dialog.SelectedPath,
                                                                                   BouwObject, uiReporting,
                                                                                   alleenDeelObjecten: false);
                                            // The completion message is posted through SubmitUI
                                            // rather than shown directly from the submitted
                                            // action.
                                            Context.SubmitUI(
                                                () => MessageBox.Show("Klaar met genereren")
                                                );
                                        }
                                    );
                            }
                        }
                    );
            }
        }

        public RelayCommand WijzigAlgemeenObjectCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Sends a definition view model for this object with the label
                        // "Bouwobject" and leaves the editing to whoever handles the event.
                        var wijzigEvent = new WijzigObjectDefinitieEvent(ObjectDefinitieViewModel.Maak(BouwObject, null), 
                                                                         "Bouwobject");
                        Context.Messenger.Send(wijzigEvent);
                    }
                    );
            }
        }

        public RelayCommand KeurBouwObjectGoedCommand
        {
            get
            {
                // Approval writes Populariteit inside the submitted action, which moves the status
                // away from Nieuw.
                return new RelayCommand(() => Context.SubmitObjectDocument(
                    () =>
                        {
                            BouwObject.Populariteit = 0; // verwijder de status nieuw.
                            RaisePropertyChanged("BouwObjectStatus"); // indien gedefinieerd.
                        }
                    )
                    );
            }
        }

        public RelayCommand VerwijderKnijpfiltersVanBouwObject
        {
            get
            {
                return new RelayCommand(() => Context.SubmitObjectDocument(
                    () =>
                        {
                            // The dictionary is filled by the first call and passed to the removal
                            // call, which receives all filter users of this object's type at once.
                            var leidendeBouwObjecten = new Dictionary<Guid, List<BouwObject>>();
                            BouwObjectDiensten.GeefBouwObjectenMetKnijpfilterDict(BouwObject.BouwObjectType,
                                                                                  leidendeBouwObjecten);
                            var melding = "";
                            // Each trace callback appends its two strings as one line and ignores
                            // the boolean. Nothing is reported when no line was added.
                            BouwObjectDiensten.VerwijderBouwobjectUitKnijpOpbouw(BouwObject, ((s1, s2, b1) => melding = melding + s1 + " " + s2 + "\n"), true, leidendeBouwObjecten);
                            if (melding.Length > 0)
                                GebruikerBerichtEvent.Stuur("Trace: " + melding);
                            RaisePropertyChanged("BouwObjectStatus"); // indien gedefinieerd.
                        }
                    )
                    );
            }
        }

        /// <summary>
        /// Shared factory for both forced deletes. inclusiefOpbouw only decides whether the
        /// build-up filter is also discarded. Both variants run aggressively and never decouple the
        /// company.
        /// </summary>
        public RelayCommand VerwijderBouwObjectBeheerRelayCommand(bool inclusiefOpbouw)
        {
                return new RelayCommand(() => Context.SubmitObjectDocument(
                    () =>
                        {
                            var leidendeBouwObjecten = new Dictionary<Guid, List<BouwObject>>();
                            BouwObjectDiensten.GeefBouwObjectenMetKnijpfilterDict(BouwObject.BouwObjectType,
                                                                                  leidendeBouwObjecten);
                            var melding = "";
                            BouwObjectDiensten.VerwijderBouwObjectBeheer(BouwObject,
                                                                         ((s1, s2, b1) =>
                                                                          melding = melding + s1 + " " + s2 + "\n"),
                                                                         verwijderDOT: dot => dot.IsKenmerk, aggressief: true, aggresiefKnijpfilterWeggooien: inclusiefOpbouw, 
                                                                         alleKnijpersDict:leidendeBouwObjecten, ontkoppelbedrijf: false);
                            if (melding.Length > 0)
                                GebruikerBerichtEvent.Stuur("Trace: " + melding);
                            // After a forced delete the cache and the id are both cleared. From
                            // then on Naam returns "<<onbekend>>", BouwObject returns null and the
                            // status is Onbekend.
                            m_bo = null;
                            m_DhBouwObjectId = System.Guid.Empty;
                            RaisePropertyChanged("BouwObjectStatus"); // indien gedefinieerd.
                        }
                    )
                    );
        }

        public RelayCommand VerwijderBouwObjectBeheerCommand
        {
            get
            {
                return VerwijderBouwObjectBeheerRelayCommand(false);
            }
        }

        private RelayCommand VerwijderBouwObjectBeheerInclusiefOpbouwCommand
        {
            get
            {
                return VerwijderBouwObjectBeheerRelayCommand(true);
            }
        }

        public RelayCommand VerwijderBouwObjectCommand
        {
            get
            {
                return new RelayCommand(() => Context.SubmitObjectDocument(
                    () =>
                    {
                        // The regular delete reports success as a boolean. Success marks the
                        // document dirty, while failure only produces a user message and leaves
                        // the view model's id unchanged.
                        if (ObjectenLaag.BouwObjectDiensten.VerwijderBouwObject(BouwObject))
                            DirtyEvent.Stuur();
                        else
                            GebruikerBerichtEvent.Stuur("Kan bouwobject niet verwijderen");
                        RaisePropertyChanged("BouwObjectStatus"); // indien gedefinieerd.
                    }
                    )
                );
            }
        }

        public void BerekenNaam()
        {
            // Refreshes the object first, so the Naam read that follows reflects the refreshed
            // state before the binding is notified.
            BouwObject.Ververs();
            var naam = BouwObject.Naam; // Dit is de wijze om de naam op te laten vragen door de filters die gedefinieerd kunnen zitten.
            RaisePropertyChanged("Naam");
        }

        public string Naam
        {
            // There are three cases: an empty id gives the placeholder, a loaded object gives its
            // own Naam, and otherwise the name is looked up by Guid without loading the object.
            get
            {
                if (m_DhBouwObjectId == Guid.Empty)
                    return "<<onbekend>>";
                if (m_bo != null)
                    return m_bo.Naam;
                return ObjectenLaag.BouwObjectDiensten.GeefBouwObjectNaamViaGuid(DhBouwObjectId);
            }
        }

        /// <summary>
        /// Both properties are notified because the tooltip text begins with the name.
        /// </summary>
        internal void NaamGewijzigd()
        {
            RaisePropertyChanged("Naam");
            RaisePropertyChanged("ToolTipMessage");
        }

        /// <summary>
        /// Lazily filled by BouwObject and cleared again by the forced delete.
        /// </summary>
        private BouwObject m_bo = null;
        /// <summary>
        /// Guid.Empty is the "no object" state that every getter checks first.
        /// </summary>
        private Guid m_DhBouwObjectId = Guid.Empty;
        /// <summary>
        /// Only stores the id. Nothing is loaded until a property that needs the object is read.
        /// </summary>
        public BouwObjectViewModel(Guid bouwobjectguid)
        {
            m_DhBouwObjectId = bouwobjectguid;
        }

        public BouwObject.BouwObjectStatus BouwObjectStatus
        {
            get
            {
                // The status comes from the Guid lookup and not from m_bo, so it does not force
                // the object to load.
                if (m_DhBouwObjectId == Guid.Empty)
                    return BouwObject.BouwObjectStatus.Onbekend;
                return BouwObjectDiensten.GeefBouwObjectStatusViaGuid(m_DhBouwObjectId);
            }
        }

        public RelayCommand ToonVerwijzendeBouwObjectenCommand
        {
            get
            {
                return new RelayCommand(
                    () => {
                            // Opens the referring-objects dialog under the view key
                            // "VerwijzendeBouwobjecten" with a view model built for this object.
                            var vm = VerwijzendeBouwObjectenViewModel.Maak(BouwObject);
                            ToonDialoogEvent.Stuur("VerwijzendeBouwobjecten", "Verwijzende bouwobjecten", vm);
                        }
                    );
            }
        }
    }
}
