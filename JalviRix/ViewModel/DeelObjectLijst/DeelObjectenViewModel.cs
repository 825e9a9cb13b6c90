/*
 * Shows and edits the sub-objects of one sub-object type that are linked to a building object. The
 * list view model builds one row view model per sub-object from the object's current links,
 * optionally merged with a list of allowed sub-objects. Rows that are linked but not allowed are
 * flagged as wrong, and rows that are allowed but not linked are marked removed. Deleting with the
 * Delete key and adding through VoegDeelObjectToe wrap their work in an action that runs directly
 * or is handed to DeelObjectMutatieControleHelper; depending on the configuration this links or
 * unlinks in the model, raises messenger events and calls a callback. Row view models offer rename
 * and brand-series menu commands and call back into the list to rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Main;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Dialogen;
using System.Windows.Input;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Helpers;

namespace JalviRix.ViewModel.DeelObjectLijst
{
    public class BouwObjectDeelObjectTypeDeelObjectenViewModel : VullenViewModelBase
    {
        /// <summary>
        /// m_dot is fixed for the instance, while m_bo can be replaced through ZetBouwObject.
        /// </summary>
        private BouwModel.DeelObjectType m_dot;
        private BouwModel.BouwObject m_bo;
        /// <summary>
        /// When null there is no restriction: only linked sub-objects are shown, and none are
        /// flagged wrong or marked removed.
        /// </summary>
        private List<BouwModel.DeelObject> m_MogelijkeDeelObjecten;
        /// <summary>
        /// Optional callback, called with each sub-object whose link is added or toggled.
        /// </summary>
        private System.Action<BouwModel.DeelObject> m_OnKoppelWijziging;
        private bool _Busy = false;
        private BouwObjectDeelObjectTypeDeelObjectViewModel _GekozenDeelObject;
        private ObservableCollectionEx<BouwObjectDeelObjectTypeDeelObjectViewModel> _DeelObjecten = new ObservableCollectionEx<BouwObjectDeelObjectTypeDeelObjectViewModel>();

        public BouwObjectDeelObjectTypeDeelObjectenViewModel(BouwModel.BouwObject bo, BouwModel.DeelObjectType dot, KoppelingenViewModelConfiguratie cfg, List<BouwModel.DeelObject> mogelijkeDeelObjecten, System.Action<BouwModel.DeelObject> onKoppelWijziging)
        {
            m_dot = dot;
            Configuratie = cfg;
            m_OnKoppelWijziging = onKoppelWijziging;
            m_MogelijkeDeelObjecten = mogelijkeDeelObjecten;
            // Configuratie is assigned first because MoetGevuldWorden reads it. Since m_bo starts
            // null, a non-null bo triggers the first build; a null bo leaves the list empty.
            ZetBouwObject(bo);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            MaakDeelObjectenVerzamelingLeeg();
        }

        private void MaakDeelObjectenVerzamelingLeeg()
        {
            // The rows are copied before clearing so each removed row can still be cleaned up.
            List<BouwObjectDeelObjectTypeDeelObjectViewModel> dos = DeelObjecten.ToList();
            DeelObjecten.Clear();
            if (dos != null)
            {
                foreach (BouwObjectDeelObjectTypeDeelObjectViewModel vm in dos)
                {
                    vm.Cleanup();
                }
            }
        }

        public bool Busy
        {
            get
            {
                return _Busy;
            }
            set
            {
                if (_Busy != value)
                {
                    _Busy = value;
                    RaisePropertyChanged("Busy");
                }
            }
        }

        public void ZetBouwObject(BouwModel.BouwObject bo)
        {
            if (m_bo != bo)
            {
                m_bo = bo;
                VerversBouwObjectDeelObjecten();
            }
            // Raised even when the building object did not change.
            RaisePropertyChanged("MoetGevuldWorden");
        }

        private void VerversBouwObjectDeelObjecten()
        {
            IEnumerable<BouwModel.DeelObject> deelobjecten = null;
            MaakDeelObjectenVerzamelingLeeg();
            if (m_bo != null)
            {
                // The indexer result can be null; the code below handles a null value.
                deelobjecten = m_bo.DeelObjecten[m_dot];
            }

            IEnumerable<BouwModel.DeelObject> list = deelobjecten;
            if (m_MogelijkeDeelObjecten != null)
            {
                if (deelobjecten == null)
                {
                    list = m_MogelijkeDeelObjecten;
                }
                else
                {
                    // Union drops duplicates. Example: linked {A, B} and allowed {B, C} give A, B
                    // and C, which are then sorted by Naam.
                    list = deelobjecten.Union(m_MogelijkeDeelObjecten);
                }
            }

            if (list != null)
            {
                List<BouwModel.DeelObject> listCopie = list.ToList();
                listCopie.Sort((a, b) => a.Naam.CompareTo(b.Naam));
                foreach (BouwModel.DeelObject deelobject in listCopie)
                {
                    // In the example, A is flagged wrong because it is linked but not allowed. C
                    // is marked removed because it is allowed but not linked. Each assignment to
                    // Verwijderd also sends a ControleerKnijpfilterEvent.
                    bool isFout = (m_MogelijkeDeelObjecten != null) && (!m_MogelijkeDeelObjecten.Contains(deelobject));
                    // The row callback rebuilds the whole list from the model.
                    BouwObjectDeelObjectTypeDeelObjectViewModel vm = new BouwObjectDeelObjectTypeDeelObjectViewModel(deelobject, m_bo, isFout, () => { VerversDeelObjectenDoorGroepsKenmerkWijziging(); });
                    DeelObjecten.Add(vm);
                    if (m_MogelijkeDeelObjecten != null)
                    {
                        vm.Verwijderd = (deelobjecten == null) || !deelobjecten.Contains(deelobject);
                    }
                }
            }
        }

        private void VerversDeelObjectenDoorGroepsKenmerkWijziging()
        {
            VerversBouwObjectDeelObjecten();
        }

        private void DeleteSelectedItems()
        {
            // Nothing happens when the configuration forbids linking for group-feature or feature
            // types.
            if ((!Configuratie.MagGroepsKenmerkKoppelen) && (m_dot.IsGroepsKenmerk))
                return;
            if ((!Configuratie.MagKenmerkenKoppelen) && (m_dot.IsKenmerk))
                return;

            bool isEenVerwijderd = false;
            // A snapshot is taken so OpDoe can remove rows from DeelObjecten while it iterates.
            List<BouwObjectDeelObjectTypeDeelObjectViewModel> deelobjecten = DeelObjecten.ToList();
            // The selected sub-objects are collected before any change; they are used for the
            // all-removed check and the extra filter lookup.
            var mogelijkeVerwijderdeDeelObjecten = (from i in DeelObjecten where i.IsSelected == true select i).Select(i => i.GeefDeelObject()).ToList();

            System.Action OpDoe = new System.Action(() =>
            {
                foreach (BouwObjectDeelObjectTypeDeelObjectViewModel item in deelobjecten)
                {
                    if (item.IsSelected)
                    {
                        if (Configuratie.DirectWijzigen)
                        {
                            // With ToonVerwijderde, delete toggles: a row already marked removed
                            // is linked again with KoppelAan, and any other row is unlinked.
                            // Without ToonVerwijderde it always unlinks.
                            BouwObjectDiensten.KoppelDeelObjecten(m_bo, item.GeefDeelObject(), (Configuratie.ToonVerwijderde && item.Verwijderd) ? DienstenBasis.KoppelEnum.KoppelAan : DienstenBasis.KoppelEnum.KoppelAf);
                            isEenVerwijderd = true;
                        }
                        if (Configuratie.ToonVerwijderde)
                        {
                            // With ToonVerwijderde the row stays visible and only its mark flips;
                            // otherwise it leaves the collection.
                            item.Verwijderd = !item.Verwijderd;
                        }
                        else
                        {
                            DeelObjecten.Remove(item);
                        }
                        if (m_OnKoppelWijziging != null)
                        {
                            m_OnKoppelWijziging(item.GeefDeelObject());
                        }
                    }
                }
            });

            if (Configuratie.ControleerOpbouw)
            {
                // Example: 3 rows with 3 selected leaves 0, so a message is shown and nothing
                // changes. With ToonVerwijderde, rows already marked removed still count as rows
                // here.
                if ((DeelObjecten.Count - mogelijkeVerwijderdeDeelObjecten.Count) == 0)
                {
                    Events.GebruikerBerichtEvent.Stuur("Het is niet toegestaan alle deelobjecten te verwijderen bij " + m_dot.Naam, null);
                }
                else
                {
                    // The results of GeefVerwijzingenMet1Ebo, plus the union of
                    // GeefKnijpfiltersMetDeelObject for each selected sub-object, are handed to
                    // the helper together with OpDoe.
                    List<Item> mogelijkeWijzigingen = BouwObjectDiensten.GeefVerwijzingenMet1Ebo(m_bo);
                    List<Item> extraMogelijkeWijzigingen = new List<Item>();
                    foreach (DeelObject deelobject in mogelijkeVerwijderdeDeelObjecten)
                    {
                        extraMogelijkeWijzigingen = extraMogelijkeWijzigingen.Union(BouwObjectDiensten.GeefKnijpfiltersMetDeelObject(m_bo, deelobject)).ToList();
                    }
                    DeelObjectMutatieControleHelper.VraagActieUitvoeren(mogelijkeWijzigingen, extraMogelijkeWijzigingen, "Verwijderen deelobject", OpDoe);
                }
            }
            else
            {
                OpDoe();
            }

            // isEenVerwijderd is set only inside OpDoe, so this block sees true only if OpDoe has
            // already run by this point.
            if (Configuratie.DirectWijzigen & isEenVerwijderd)
            {
                RaisePropertyChanged("MoetGevuldWorden");
                m_bo.HerberekenNaam();
                BouwObjectDeelObjectenGewijzigdEvent ev = new BouwObjectDeelObjectenGewijzigdEvent();
                Context.Messenger.Send(ev);
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand FocusCommand
        {
            get
            {
                // A new command object is created on each read.
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    ZetMediatorOpGekozenDeelObject();
                });
            }
        }

        private void ZetMediatorOpGekozenDeelObject()
        {
            // The detail panel is updated only in direct-edit mode.
            if (_GekozenDeelObject != null && Configuratie.DirectWijzigen)
            {
                VulMediator.Instantie.DeelObjectDetails(_GekozenDeelObject.GeefDeelObject());
            }
        }

        public BouwObjectDeelObjectTypeDeelObjectViewModel GekozenDeelObject
        {
            get
            {
                return _GekozenDeelObject;
            }
            set
            {
                _GekozenDeelObject = value;
                RaisePropertyChanged("GekozenDeelObject");
                // Changing the selection also pushes the details of the new choice.
                ZetMediatorOpGekozenDeelObject();
            }
        }

        public bool MoetGevuldWorden
        {
            get
            {
                // True when in direct-edit mode, a building object is present and the list is
                // empty.
                return Configuratie.DirectWijzigen && m_bo != null && DeelObjecten != null && DeelObjecten.Count == 0;
            }
        }

        public ObservableCollectionEx<BouwObjectDeelObjectTypeDeelObjectViewModel> DeelObjecten
        {
            get
            {
                return _DeelObjecten;
            }

        }

        public System.Collections.Generic.List<DeelObject> GeefDeelObjecten()
        {
            // With ToonVerwijderde, rows marked removed are left out; otherwise every row in the
            // collection is returned.
            return (from vm in _DeelObjecten
                    where (!Configuratie.ToonVerwijderde) || (vm.Verwijderd != true)
                    select vm.GeefDeelObject()).ToList();
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Input.KeyEventArgs> KeyDownCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Input.KeyEventArgs>(e =>
                 {
                     // Only the Delete key acts; other keys are ignored.
                     if (e.Key == Key.Delete)
                     {
                         DeleteSelectedItems();
                     }
                 });
            }
        }

        public void VoegDeelObjectToe(BouwModel.DeelObject deelobject)
        {
            System.Action OpDoe = new System.Action(() =>
            {
                if (Configuratie.DirectWijzigen)
                {
                    BouwObjectDiensten.KoppelDeelObjecten(m_bo, deelobject, DienstenBasis.KoppelEnum.KoppelAan);
                }

                // A row added here is never flagged wrong, even if it is not in the allowed list.
                BouwObjectDeelObjectTypeDeelObjectViewModel vm = new BouwObjectDeelObjectTypeDeelObjectViewModel(deelobject, m_bo, false, () => { VerversDeelObjectenDoorGroepsKenmerkWijziging(); });
                DeelObjecten.Add(vm);
                if (Configuratie.DirectWijzigen)
                {
                    RaisePropertyChanged("MoetGevuldWorden");
                    m_bo.HerberekenNaam();
                    BouwObjectDeelObjectenGewijzigdEvent ev = new BouwObjectDeelObjectenGewijzigdEvent();
                    Context.Messenger.Send(ev);
                }
                if (m_OnKoppelWijziging != null)
                {
                    m_OnKoppelWijziging(deelobject);
                }
            });

            if (Configuratie.ControleerOpbouw)
            {
                // Unlike delete, adding passes an empty extra list to the helper.
                DeelObjectMutatieControleHelper.VraagActieUitvoeren(BouwObjectDiensten.GeefVerwijzingenMet1Ebo(m_bo), new List<Item>(), "Toevoegen deelobject", OpDoe);
            }
            else
            {
                OpDoe();
            }
        }

        public bool MagDeelObjectToevoegen(BouwModel.DeelObject deelobject)
        {
            // In direct-edit mode a building object is needed to link to.
            if (Configuratie.DirectWijzigen && m_bo == null)
                return false;
            if (m_dot != deelobject.DeelObjectType)
                return false;
            if (deelobject.DeelObjectType.IsKenmerk && !Configuratie.MagKenmerkenKoppelen)
                return false;
            if (deelobject.DeelObjectType.IsGroepsKenmerk && !Configuratie.MagGroepsKenmerkKoppelen)
                return false;
            // Sub-objects whose Populariteit is 99 or 97 are refused.
            if ((deelobject.DhDbObject.Populariteit == 99) || (deelobject.DhDbObject.Populariteit == 97))
                return false;
            // A sub-object already present in a row, compared with ==, is refused.
            if (DeelObjecten.Any(p => p.GeefDeelObject() == deelobject))
                return false;
            return true;
        }

        public KoppelingenViewModelConfiguratie Configuratie
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Row view model for one sub-object, with a context menu and a callback that makes the owning
    /// list rebuild.
    /// </summary>
    public class BouwObjectDeelObjectTypeDeelObjectViewModel : VullenViewModelBase
    {
        private BouwModel.DeelObject m_do;
        /// <summary>
        /// Registration for ObjectDefinitieGewijzigdEvent is deferred to the first read of Naam and
        /// done once.
        /// </summary>
        private bool m_Registered;
        private BouwModel.BouwObject m_BouwObject;
        /// <summary>
        /// Supplied by the owning list, where it rebuilds all rows.
        /// </summary>
        private System.Action m_OnVerwijderDeelObjectSamenstelling;
        private bool m_IsSelected;
        private bool _Verwijderd;

        public bool Fout { get; set; }

        public BouwObjectDeelObjectTypeDeelObjectViewModel(BouwModel.DeelObject DeelObjectAlgemeen, BouwModel.BouwObject bouwobject, bool foutDeelobject, System.Action onVerwijderDeelObjectActie)
        {
            m_do = DeelObjectAlgemeen;
            this.Fout = foutDeelobject;
            m_BouwObject = bouwobject;
            m_OnVerwijderDeelObjectSamenstelling = onVerwijderDeelObjectActie;
            WijzigAlgemeenObjectCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // Renaming opens the object-definition editor by sending an event through the
                // messenger.
                WijzigObjectDefinitieEvent ev = new WijzigObjectDefinitieEvent(ObjectDefinitieViewModel.Maak(m_do, null), "Deelobject");
                Context.Messenger.Send(ev);
            });
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            List<MenuItem> opties = new List<MenuItem>();
            opties.Add(new MenuItem("Wijzig naam / taalregel") { Command = WijzigAlgemeenObjectCommand });
            // Brand-series options appear only for group-feature types. Replace and remove need a
            // non-zero Populariteit, and remove also needs more than one group feature.
            if (m_do.DeelObjectType.IsGroepsKenmerk)
            {
                if (m_BouwObject.Populariteit != 0)
                {
                    opties.Add(new MenuItem("Vervang merkserie") { Command = VervangMerkSerieCommand });
                }
                opties.Add(new MenuItem("Voeg merkserie toe") { Command = VoegMerkSerieToeCommand });
                if (m_BouwObject.Populariteit != 0 && m_BouwObject.GroepsKenmerken.Count > 1)
                {
                    opties.Add(new MenuItem("Verwijder merkserie") { Command = VerwijderMerkSerieCommand });
                }
            }
            return opties;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand WijzigAlgemeenObjectCommand { get; private set; }

        public bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }

            set
            {
                // Setting an equal value raises no notification.
                if (value == m_IsSelected) { return; }
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool Verwijderd
        {
            get
            {
                return _Verwijderd;
            }
            set
            {
                // Unlike IsSelected, every assignment notifies and sends the filter-check event,
                // even when the value is unchanged.
                _Verwijderd = value;
                RaisePropertyChanged("Verwijderd");
                Events.ControleerKnijpfilterEvent ev = new Events.ControleerKnijpfilterEvent();
                Context.Messenger.Send(ev);
            }
        }

        private void ObjectDefGewijzigd(Events.ObjectDefinitieGewijzigdEvent ev)
        {
            if (ev.AlgemeenObject == m_do)
            {
                RaisePropertyChanged("Naam");
            }
        }

        public BouwModel.DeelObject GeefDeelObject()
        {
            return m_do;
        }

        public string Naam
        {
            get
            {
                if (!m_Registered)
                {
                    Context.Messenger.Register<Events.ObjectDefinitieGewijzigdEvent>(this, ev => ObjectDefGewijzigd(ev));
                    m_Registered = true;
                }

                // A name that is empty or a single space is shown as "<<Leeg>>".
                if ((m_do.Naam.Length == 0) || ((m_do.Naam.Length == 1) && (m_do.Naam[0] == ' ')))
                    return "<<Leeg>>";

                return m_do.Naam;
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand VervangMerkSerieCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Replace passes false as the last argument to Maak, while add passes true.
                    MerkSerieWijzigenViewModel vm = MerkSerieWijzigenViewModel.Maak(m_BouwObject, m_do, false);
                    ToonDialoogEvent.Stuur("MerkSerieWijzigen", "Merk/serie vervangen", vm, false, b =>
                    {
                        // After a confirmed dialog, the owning list is rebuilt through the
                        // callback.
                        if (b) { m_OnVerwijderDeelObjectSamenstelling(); }
                    });
                });
            }
        }


        public GalaSoft.MvvmLight.Command.RelayCommand VerwijderMerkSerieCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // The count is checked again when the command runs, because the menu was built
                    // earlier.
                    if (m_BouwObject.GroepsKenmerken.Count > 1)
                    {
                        DeelObjectDiensten.OntkoppelMerkSerie(m_BouwObject, m_do);
                        // After unlinking, the owning list is rebuilt.
                        m_OnVerwijderDeelObjectSamenstelling();
                    }
                    else
                    {
                        Events.GebruikerBerichtEvent.Stuur("Deze merk/serie mag niet verwijderd worden (moet minimaal 1 merk/serie aanwezig zijn)", null);
                    }
                });
            }
        }
        public GalaSoft.MvvmLight.Command.RelayCommand VoegMerkSerieToeCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // As with replace, the list is rebuilt only when the dialog result is true.
                    MerkSerieWijzigenViewModel vm = MerkSerieWijzigenViewModel.Maak(m_BouwObject, m_do, true);
                    ToonDialoogEvent.Stuur("MerkSerieWijzigen", "Merk/serie wijzigen", vm, false, b =>
                    {
                        if (b) { m_OnVerwijderDeelObjectSamenstelling(); }
                    });
                });
            }
        }
    }
}
