/*
 * Backs a grid in which each row is a kenmerk or groepskenmerk of one BouwObject and each column
 * is an ItemEigenschap, and turns selection and row commands into changes on that object. The
 * constructor calls init, which creates a temporary model and subscribes to events. It then calls
 * UpdateKenmerkenGrid, which builds every possible column, picks the visible subset, adds group
 * rows directly and hands kenmerk rows to an observer that fills BouwObjectKenmerkWaarden. Setting
 * GeselecteerdItem derives the selected row and cell, refreshes the Kan* flags and feeds a
 * throttled stream that rebuilds the detail screens. Adding, duplicating and deleting rows go
 * through a confirmation helper; replacing changes the object at once.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.Controls;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Helpers;
using DhGebouwModel;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using static JalviRix.ViewModel.Events.MediatorBouwObjectToestandEvent;

namespace JalviRix.ViewModel.Matrix
{
    /// <summary>
    /// Selection is kept three ways: _GeselecteerdItem as bound, m_GeselecteerdKenmerkItem when a
    /// cell is selected, and m_GeselecteerdKenmerk as the row of that cell or the selected row
    /// itself. The Kan* properties and row commands read only the last two.
    /// </summary>
    public class BouwObjectMatrixViewModel : VullenViewModelBase
    {
        /// <summary>
        /// The order matters: init needs BouwObject set to look up its bedrijven, and
        /// UpdateKenmerkenGrid needs the temporary model that init creates, since every row view
        /// model is made with it.
        /// </summary>
        public BouwObjectMatrixViewModel(BouwObject bouwobject)
        {
            BouwObject = bouwobject;
            // The model name is "BO " followed by the object id, so id 42 gives "BO 42".
            init("BO " + bouwobject.ObjectId.ToString());
            UpdateKenmerkenGrid();
        }

        public BouwObject BouwObject { get; private set; }
        /// <summary>
        /// The first bedrijf found for BouwObject in init, or null when there is none.
        /// </summary>
        public BouwObject Bedrijf { get; private set; }
        
        /// <summary>
        /// True when any item key of the BouwObject passes ItemEigenschap.IsVulReceptEigenschap; it
        /// is computed once in UpdateKenmerkenGrid.
        /// </summary>
        public bool VulReceptUitvoerenActief { get; private set; }

        /// <summary>
        /// Set to true by the observer's KlaarAction once the kenmerk rows have been delivered. A
        /// change is raised only when the value really changes.
        /// </summary>
        public bool KenmerkenGeladen // Wordt gebruikt om te kijken of de rijen al zijn geinitialiseerd. Als dat niet zo is dan werken de filters gek
        {
            get
            {
                return m_KenmerkenGeladen;
            }
            set
            {
                if (value != m_KenmerkenGeladen)
                {
                    m_KenmerkenGeladen = value;
                    RaisePropertyChanged("KenmerkenGeladen");
                }
            }
        }

        public RelayCommand VulReceptUitvoeren
        {
            get
            {
                // A new command is built on each read. The rows are copied into a list first, so
                // the queued work runs on a fixed snapshot even if the collection changes before
                // it runs.
                return new RelayCommand(() =>
                {
                    List<BouwObjectKenmerkViewModel> models = BouwObjectKenmerkWaarden.ToList();
                    Context.SubmitObjectDocumentOrNow(() =>
                    {
                        // VoerVoortgangUit receives the row count and a callback that takes an
                        // index into that snapshot, so models[i] runs the recipe for row i.
                        VulMediator.Instantie.VoerVoortgangUit(models.Count, "Zetten van recept waarden", (int i) =>
                        {
                            models[i].VoerVulReceptUit();
                        });
                    });
                });
            }
        }

        public void init(string modelNaam)
        {
            // This temporary model is shared by every row view model made in this class and is
            // closed in Cleanup.
            m_TijdelijkModel = DocumentDiensten.MaakTijdelijkModel(modelNaam);

            // State changes of the BouwObject only re-raise the consistency and Kan* properties;
            // see Mediator_BouwObjectToestandGewijzigd.
            Context.Messenger.Register<MediatorBouwObjectToestandEvent>(this, Mediator_BouwObjectToestandGewijzigd);

            var bedrijven = BouwObjectDiensten.GeefBedrijven(BouwObject);
            // With no bedrijf, Bedrijf stays null. With several, only the first is kept and the
            // extra ones are only logged.
            if (bedrijven.Count > 0)
            {
                Bedrijf = bedrijven[0];
                if (bedrijven.Count > 1)
                {
                    Context.Log("Meerdere bedrijven gevonden bij 1 bouwobject");
                }
            }
            // When the matrix gets focus, the mediator is told which BouwObject's kenmerken are
            // being edited.
            MatrixKrijgtFocus = new RelayCommand(() =>
            {
                if (BouwObject != null)
                {
                    VulMediator.Instantie.WijzigKenmerken(BouwObject);
                }
            });

            // Selection changes are throttled to 200 ms, so a burst of selections yields only the
            // last one, once 200 ms pass with no newer one. The pushed value is ignored:
            // UpdateItemDetailSchermen reads the selection fields at the moment it runs on the
            // object document queue.
            m_GeselecteerdEvents.Throttle(TimeSpan.FromMilliseconds(200)).SubscribeOn(Scheduler.Immediate).Subscribe(s =>
            {
                // Puntje van kritiek
                Context.SubmitObjectDocument(() =>
                { 
                    UpdateItemDetailSchermen();
                });
            });
        }

        /// <summary>
        /// Tries to read the named item of a row. It returns false for a null row or a missing
        /// item. A non-null value returns true with obj set. A null value still counts as found
        /// when the DhItem behind it has a Methode, so the caller keeps that item name with a null
        /// value. On every false result obj is null.
        /// </summary>
        private bool GeefEigenschapsWaarde(string eigenschap, BouwObjectKenmerkViewModel vm, out object obj)
        {
            obj = null;
            if (vm == null)
                return false;
            BouwObjectKenmerkItemViewModel item = vm.GeefKenmerkItemViaNaam(eigenschap);
            if (item == null) // Deze kan null zijn bij een eerder fout ingebouwd geometrie item ("brongeometrie fabrikant")
            {
                return false;
            }
            obj = item.WaardeProvider.GeefWaarde();
            if (obj == null)
            {
                // When the value is null, the DhItem behind the provider decides: no DhItem or no
                // Methode means not found.
                var i = item.WaardeProvider.GeefItem();
                if (i.DhItem == null)
                    return false;
                if (i.DhItem.Methode != null)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Builds one ToonItemDetailsEvent and always sends it, so with nothing selected the
        /// receivers get an event with no names or values. For a selected row, each slot tries the
        /// fabrikant item first and then falls back to the general one. A selected cell then
        /// overrides the slot that matches its value type.
        /// </summary>
        public void UpdateItemDetailSchermen() // Update het geometrie, bestek scherm en bijbehorende widgets
        {
            var m = new ToonItemDetailsEvent();
            var vm = m_GeselecteerdKenmerk;
            if (vm != null)
            {
                // For example, if the row has no usable "brongeometrie fabrikant" but does have
                // "brongeometrie", the event carries that second name and its value. If neither is
                // found, the name is empty and Geometrie stays null, because every failed attempt
                // writes null into the out field.
                m.GeometrieItem = "brongeometrie fabrikant";
                if (!GeefEigenschapsWaarde(m.GeometrieItem, vm, out m.Geometrie))
                {
                    m.GeometrieItem = "brongeometrie";
                    if (!GeefEigenschapsWaarde(m.GeometrieItem, vm, out m.Geometrie))
                    {
                        m.GeometrieItem = "";
                    }
                }

                m.BestekItem = "bestekpost fabrikant";
                if (!GeefEigenschapsWaarde(m.BestekItem, vm, out m.Bestek))
                {
                    m.BestekItem = "bestekpost";
                    if (!GeefEigenschapsWaarde(m.BestekItem, vm, out m.Bestek))
                    {
                        m.BestekItem = "";
                    }
                }

                m.HTMLItem = "product omschrijving";
                if (!GeefEigenschapsWaarde(m.HTMLItem, vm, out m.HTML))
                {
                    m.HTMLItem = "";
                }

                m.PlaatjesItem = "afbeeldingen product";
                if (!GeefEigenschapsWaarde(m.PlaatjesItem, vm, out m.Plaatjes))
                {
                    m.PlaatjesItem = "";
                }
            }

            // A selected cell takes precedence over the row's defaults, but only for the four
            // value types below. A cell of any other type leaves the row-based values unchanged.
            if (m_GeselecteerdKenmerkItem != null)
            {
                switch (m_GeselecteerdKenmerkItem.WaardeProvider.GeefWaardeType())
                {
                    case eItemWaardeType.DhGeometrie:
                        m.Geometrie = m_GeselecteerdKenmerkItem.WaardeProvider.GeefWaarde();
                        m.GeometrieItem = m_GeselecteerdKenmerkItem.ItemEigenschap.Naam;
                        break;
                    case eItemWaardeType.DhBestek:
                        m.Bestek = m_GeselecteerdKenmerkItem.WaardeProvider.GeefWaarde();
                        m.BestekItem = m_GeselecteerdKenmerkItem.ItemEigenschap.Naam;
                        break;
                    case eItemWaardeType.DhTekstBestanden:
                        m.HTML = m_GeselecteerdKenmerkItem.WaardeProvider.GeefWaarde();
                        m.HTMLItem = m_GeselecteerdKenmerkItem.ItemEigenschap.Naam;
                        break;
                    case eItemWaardeType.DhAfbeeldingen:
                        m.Plaatjes = m_GeselecteerdKenmerkItem.WaardeProvider.GeefWaarde();
                        m.PlaatjesItem = m_GeselecteerdKenmerkItem.ItemEigenschap.Naam;
                        break;
                }
            }

            Context.Messenger.Send<ToonItemDetailsEvent>(m);
        }

        /// <summary>
        /// Only re-raises change notifications so that bindings re-read the flags; the event
        /// arguments are not used.
        /// </summary>
        private void Mediator_BouwObjectToestandGewijzigd(MediatorBouwObjectToestandEvent args)
        {
            RaisePropertyChanged("BouwObjectConsistent");
            RaisePropertyChanged("KanToevoegen");
            RaisePropertyChanged("KanVerwijderen");
            RaisePropertyChanged("KanVervangen");
            RaisePropertyChanged("KanDupliceren");
        }

        /// <summary>
        /// Set in init; it tells the mediator which BouwObject is being edited.
        /// </summary>
        public RelayCommand MatrixKrijgtFocus { get; private set; }

        /// <summary>
        /// Deleting is refused with no selection or on a group row, and is allowed whenever a
        /// beheer function is active. Otherwise it is refused for a row already marked
        /// TeVerwijderen. It also needs at least two non-group rows that are not marked
        /// TeVerwijderen, counting the selected one, so the last live kenmerk cannot be removed.
        /// </summary>
        public bool KanVerwijderen
        {
            get
            {
                if (m_GeselecteerdKenmerk == null)
                {
                    return false;
                }
                else if (m_GeselecteerdKenmerk.IsGroepsKenmerk)
                {
                    return false;
                }
                else if (BeheerFunctieActief)
                {
                    return true;
                }
                else
                {
                    if (m_GeselecteerdKenmerk.DeelObject.Populariteit == DeelObject.GeefStatusPopulariteit(DeelObject.DeelObjectStatus.TeVerwijderen))
                    {
                        return false;
                    }
                    // For example, three kenmerk rows with one marked TeVerwijderen reach i = 2
                    // and return true, while a single live row leaves i = 1 and returns false.
                    // Rows with a null DeelObject are skipped, and the loop stops at the second
                    // live row.
                    int i = 0;
                    foreach (BouwObjectKenmerkViewModel vm in BouwObjectKenmerkWaarden)
                    {
                        if (vm.DeelObject != null && !vm.IsGroepsKenmerk)
                        {
                            if (vm.DeelObject.GeefDeelObjectStatus() != DeelObject.DeelObjectStatus.TeVerwijderen)
                            {
                                i++;
                                if (i > 1)
                                    return true;
                            }
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Group rows are excluded here by the runtime type of the DeelObject rather than by
        /// IsGroepsKenmerk. Every other row follows KanToevoegen.
        /// </summary>
        public bool KanDupliceren
        {
            get
            {
                if (m_GeselecteerdKenmerk == null)
                {
                    return false;
                }
                else if (m_GeselecteerdKenmerk.DeelObject is GroepsKenmerk)
                {
                    return false;
                }
                else
                {
                    return KanToevoegen;
                }
            }
        }


        /// <summary>
        /// Replacing is offered only for a non-group row whose DeelObjectIsUniek is false.
        /// </summary>
        public bool KanVervangen
        {
            get
            {
                if (m_GeselecteerdKenmerk == null)
                {
                    return false;
                }
                else if (m_GeselecteerdKenmerk.IsGroepsKenmerk)
                {
                    return false;
                }
                else
                {
                    return !m_GeselecteerdKenmerk.DeelObjectIsUniek;
                }
            }
        }

        /// <summary>
        /// The result depends only on the BouwObjectType having a KenmerkType; once it has one,
        /// every mediator state yields true.
        /// </summary>
        public bool KanToevoegen
        {
            get
            {
                if (BouwObject.BouwObjectType.KenmerkType == null)
                {
                    return false;
                }
                else if (VulMediator.Instantie.Toestand == VulMediatorToestand.KenmerkenVullen)
                {
                    return true;
                }
                else if (VulMediator.Instantie.Toestand == VulMediatorToestand.NieuwBouwObject)
                {
                    return true;
                }
                else
                {
                    return true;
                }

            }
        }

        /// <summary>
        /// Chooses the parent for a new or copied kenmerk. When the type has a groepskenmerk type
        /// and at least one groepskenmerk exists, the "merk" of the first one selects or creates a
        /// subkenmerk. Only if that gives null does the parent of the given row's DeelObject apply.
        /// The result is null when there is no row or the row has no DeelObject.
        /// </summary>
        private DeelObject BepaalKenmerkOuder(BouwObjectKenmerkViewModel kenmerkViewModel)
        {
            // Bij sommige producten is het merk een groep->subgroep. Het kenmerk hoort dan onder "Abstract" maar verdwijnt als je
            // het toevoegt aan het bouwobject. Daarom wordt dat hier opgevangen

            DeelObject ouder = null;
            if (BouwObject.BouwObjectType.GroepsKenmerkType != null)
            {
                var groepsKenmerken = BouwObject.DeelObjecten[BouwObject.BouwObjectType.GroepsKenmerkType];
                if (groepsKenmerken.Count >= 1)
                {
                    var merk = groepsKenmerken[0].GeefItemStringWaardeViaNaam("merk");
                    // For example, merk "X" leads to GeefOfMaakSubKenmerk(type, "MERKEN", "X"),
                    // and merk "Abstract" leads to (type, "Abstract", "").
                    bool abstractmerk = merk == "Abstract";
                    if (abstractmerk)
                        merk = "";
                    ouder = DeelObjectDiensten.GeefOfMaakSubKenmerk(BouwObject.BouwObjectType, abstractmerk ? "Abstract" : "MERKEN", merk);
                }
            }

            if (ouder == null)
            {
                if (kenmerkViewModel != null && kenmerkViewModel.DeelObject != null)
                {
                    ouder = kenmerkViewModel.DeelObject.Ouder;
                }
                else
                {
                    ouder = null;
                }
            }

            return ouder;
        }

        /// <summary>
        /// Copies the selected row's DeelObject under the parent chosen by BepaalKenmerkOuder,
        /// couples the copy to the BouwObject, appends a row for it and recomputes the name. All of
        /// this is wrapped in an action, and the action is handed to
        /// DeelObjectMutatieControleHelper.
        /// </summary>
        private void DupliceerRij(BouwObjectKenmerkViewModel kenmerkViewModel)
        {
            if (KanDupliceren)
            {
                // The references are gathered before any change and passed to the helper together
                // with an empty list of knijpfilters.
                List<Item> deelObjectReferenties = BouwObjectDiensten.GeefVerwijzingenMet1Ebo(BouwObject);
                Action actie = new Action(() =>
                {
                    DeelObject ouder = BepaalKenmerkOuder(kenmerkViewModel);
                    DeelObject dk = DeelObjectDiensten.DupliceerDeelObject(BouwObject, kenmerkViewModel.DeelObject, ouder, "", true);

                    BouwObjectDiensten.KoppelDeelObjecten(BouwObject, dk, DienstenBasis.KoppelEnum.KoppelAan);

                    // The new row gets the current visible columns, so it matches the grid layout.
                    BouwObjectKenmerkViewModel vm = BouwObjectKenmerkViewModel.Maak(this, m_TijdelijkModel, BouwObject, m_ItemEigenschappen, dk, m_HuidigeKolommen);
                    BouwObjectKenmerkWaarden.Add(vm);
                    // The added-row event is queued at low UI priority, unlike the
                    // BouwObjectDeelObjectenGewijzigdEvent below, which is sent directly.
                    Context.SubmitUIPrioLow(() =>
                    {
                        Context.Messenger.Send<BouwObjectMatrixItemToegevoegdEvent>(new BouwObjectMatrixItemToegevoegdEvent());
                    });
                    BouwObject.HerberekenNaam();

                    var gewijzigdEvent = new BouwObjectDeelObjectenGewijzigdEvent();
                    Context.Messenger.Send(gewijzigdEvent);
                });
                DeelObjectMutatieControleHelper.VraagActieUitvoeren(deelObjectReferenties, new List<Item>(), "Dupliceer kenmerk", actie);
            }
        }

        /// <summary>
        /// Public, and unlike the other row changes it runs at once without the confirmation
        /// helper. The copy is made before the old DeelObject is uncoupled, and then the old row is
        /// swapped for a new one. The new row goes to the end of the collection, not to the old
        /// row's position.
        /// </summary>
        public void VervangRij(BouwObjectKenmerkViewModel kenmerkViewModel)
        {
            if (KanVervangen)
            {
                DeelObject ouder = BepaalKenmerkOuder(kenmerkViewModel);
                DeelObject nieuw = DeelObjectDiensten.DupliceerDeelObject(BouwObject, kenmerkViewModel.DeelObject, ouder, "", true);

                BouwObjectDiensten.KoppelDeelObjecten(BouwObject, kenmerkViewModel.DeelObject, DienstenBasis.KoppelEnum.KoppelAf);
                BouwObjectDiensten.KoppelDeelObjecten(BouwObject, nieuw, DienstenBasis.KoppelEnum.KoppelAan);

                BouwObjectKenmerkWaarden.Remove(kenmerkViewModel);

                BouwObjectKenmerkViewModel vm = BouwObjectKenmerkViewModel.Maak(this, m_TijdelijkModel, BouwObject, m_ItemEigenschappen, nieuw, m_HuidigeKolommen);
                BouwObjectKenmerkWaarden.Add(vm);
                BouwObject.HerberekenNaam();
                var gewijzigdEvent = new BouwObjectDeelObjectenGewijzigdEvent();
                Context.Messenger.Send(gewijzigdEvent);
            }
        }

        /// <summary>
        /// Deleting only marks the row. The DeelObject gets the populariteit of status
        /// TeVerwijderen and its DhDeelObject is flagged as changed. The row stays in the
        /// collection and its name cell is refreshed. Knijpfilters that use the DeelObject are
        /// passed to the helper along with the references.
        /// </summary>
        private void VerwijderRij(BouwObjectKenmerkViewModel kenmerkViewModel)
        {
            if (KanVerwijderen)
            {
                List<Item> deelObjectReferenties = BouwObjectDiensten.GeefVerwijzingenMet1Ebo(BouwObject);
                List<Item> knijpFilters = BouwObjectDiensten.GeefKnijpfiltersMetDeelObject(BouwObject, kenmerkViewModel.DeelObject);

                Action actie = new Action(() =>
                {
                    int status = DeelObject.GeefStatusPopulariteit(DeelObject.DeelObjectStatus.TeVerwijderen);
                    // This is the marking that KanVerwijderen checks, so a marked row cannot be
                    // deleted again and no longer counts as live.
                    kenmerkViewModel.DeelObject.Populariteit = status;
                    ((DhBasisObject)kenmerkViewModel.DeelObject.DhDeelObject).WijzigStatus = eWijzigStatus.DhGewijzigd;

                    BouwObject.HerberekenNaam();
                    kenmerkViewModel.KenmerkNaamViewModel.UpdateUI();
                    var gewijzigdEvent = new BouwObjectDeelObjectenGewijzigdEvent();
                    Context.Messenger.Send(gewijzigdEvent);
                });
                DeelObjectMutatieControleHelper.VraagActieUitvoeren(deelObjectReferenties, knijpFilters, "Verwijderen kenmerk", actie);
            }
        }

        /// <summary>
        /// The row passed in only guides the choice of parent and may be null, in which case
        /// BepaalKenmerkOuder can return null as the parent.
        /// </summary>
        private void VoegToeRij(BouwObjectKenmerkViewModel kenmerkViewModel)
        {
            if (this.KanToevoegen)
            {
                List<Item> deelObjectReferenties = BouwObjectDiensten.GeefVerwijzingenMet1Ebo(BouwObject);
                Action actie = new Action(() =>
                {
                    DeelObject ouder = BepaalKenmerkOuder(kenmerkViewModel);
                    Kenmerk kenmerk = DeelObjectDiensten.VoegKenmerkToe(BouwObject, ouder);

                    BouwObjectKenmerkViewModel vm = BouwObjectKenmerkViewModel.Maak(this, m_TijdelijkModel, BouwObject, m_ItemEigenschappen, kenmerk, m_HuidigeKolommen);

                    // Kies zelfde taal als andere kenmerken
                    vm.LeenTaalRegelVanBroers(BouwObjectKenmerkWaarden);

                    // The language is borrowed before the new row joins the collection, so the row
                    // is not among the siblings it copies from.
                    BouwObjectKenmerkWaarden.Add(vm);

                    Context.SubmitUIPrioLow(() =>
                    {
                        Context.Messenger.Send<BouwObjectMatrixItemToegevoegdEvent>(new BouwObjectMatrixItemToegevoegdEvent());
                    });
                    BouwObject.HerberekenNaam();

                    var gewijzigdEvent = new BouwObjectDeelObjectenGewijzigdEvent();
                    Context.Messenger.Send(gewijzigdEvent);
                });
                DeelObjectMutatieControleHelper.VraagActieUitvoeren(deelObjectReferenties, new List<Item>(), "Toevoegen kenmerk", actie);
            }
        }

        /// <summary>
        /// True only while the mediator reports the BouwObject state as Consistent; it is re-raised
        /// by the state event handler.
        /// </summary>
        public bool BouwObjectConsistent
        {
            get
            {
                return VulMediator.Instantie.BouwObjectToestand == VulMediatorBouwObjectToestand.Consistent;
            }
        }

        /// <summary>
        /// VullenViewModelBase zodat meerdere kan worden geselecterd, soms is een databinding aan de BouwObjectKenmerkItemViewModel nodig
        /// </summary>
        public VullenViewModelBase GeselecteerdItem
        {
            get
            {
                return _GeselecteerdItem;
            }
            // Either a cell or a row can be selected. A cell sets both the item and its row, a row
            // sets only the row and leaves the item null, and anything else clears both. A change
            // is raised even when the same value is set again. The item, possibly null, is then
            // pushed into the throttled stream.
            set
            {
                _GeselecteerdItem = value;
                RaisePropertyChanged("GeselecteerdItem");

                m_GeselecteerdKenmerkItem = GeselecteerdItem as BouwObjectKenmerkItemViewModel;
                m_GeselecteerdKenmerk = null;
                if (m_GeselecteerdKenmerkItem != null)
                {
                    m_GeselecteerdKenmerk = m_GeselecteerdKenmerkItem.BouwObjectKenmerkViewModel;
                }
                else
                {
                    m_GeselecteerdKenmerk = GeselecteerdItem as BouwObjectKenmerkViewModel;
                }

                RaisePropertyChanged("KanVerwijderen");
                RaisePropertyChanged("KanDupliceren");
                RaisePropertyChanged("KanVervangen");
                m_GeselecteerdEvents.OnNext(m_GeselecteerdKenmerkItem);
            }
        }

        /// <summary>
        /// Backing field of KenmerkenGeladen; it stays false until the observer finishes.
        /// </summary>
        private bool m_KenmerkenGeladen;

        private DhInstantiesModel m_TijdelijkModel;

        private BouwObjectKenmerkViewModel m_GeselecteerdKenmerk;
        private BouwObjectKenmerkItemViewModel m_GeselecteerdKenmerkItem;

        private VullenViewModelBase _GeselecteerdItem;

        /// <summary>
        /// All possible eigenschappen, set at the end of UpdateKenmerkenGrid and used for rows that
        /// are added later.
        /// </summary>
        private IList<ItemEigenschap> m_ItemEigenschappen;

        /// <summary>
        /// Receives every selection change; the subscription made in init throttles it.
        /// </summary>
        private Subject<BouwObjectKenmerkItemViewModel> m_GeselecteerdEvents = new Subject<BouwObjectKenmerkItemViewModel>();

        /// <summary>
        /// Loads the kenmerk rows, and its ObservableCollection is BouwObjectKenmerkWaarden.
        /// UpdateKenmerkenGrid casts it with as to VullenObserverTimer and then uses it, so the
        /// factory must return that type for "kenmerken".
        /// </summary>
        private VullenObserverBase<BouwModel.DeelObject, BouwObjectKenmerkViewModel> m_Observer = VullenObserverFactory.Maak<BouwModel.DeelObject, BouwObjectKenmerkViewModel>("kenmerken");
        /// <summary>
        /// One column for each possible eigenschap, built once; its keys are every eigenschap that
        /// can be shown.
        /// </summary>
        private Dictionary<ItemEigenschap, CustomColumn> m_Kolommen = new Dictionary<ItemEigenschap, CustomColumn>();

        /// <summary>
        /// ItemEigenschappen waarop gesorteerd moet worden.
        /// </summary>
        private List<ItemEigenschap> m_KolomPosities = new List<ItemEigenschap>();

        /// <summary>
        /// Cached list of visible columns; setting it to null makes the next read rebuild it.
        /// </summary>
        private ObservableCollection<CustomColumn> m_BouwObjectKenmerkKolommen;

        /// <summary>
        /// Built lazily by MaakKolommenLijst. After a change of selection the cache is cleared and
        /// a change is raised, so bindings read a fresh list.
        /// </summary>
        public ObservableCollection<CustomColumn> BouwObjectKenmerkKolommen
        {
            get
            {
                if (m_BouwObjectKenmerkKolommen == null)
                {
                    m_BouwObjectKenmerkKolommen = new ObservableCollection<CustomColumn>(MaakKolommenLijst());
                }
                return m_BouwObjectKenmerkKolommen;
            }
        }

        /// <summary>
        /// Opens the dialog with all possible columns and the current selection. On OK, the new
        /// selection is applied on the object document queue: each row updates its visibility and
        /// the column list is rebuilt.
        /// </summary>
        public RelayCommand KiesEigenschappenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    List<ItemEigenschap> mogelijketItemEigenschappen = m_Kolommen.Keys.ToList();
                    // This is the same list instance as m_HuidigeKolommen, not a copy.
                    List<ItemEigenschap> gekozenEigenschappen = m_HuidigeKolommen;
                    EigenschappenTonenViewModel eigenschapDialoogViewModel = EigenschappenTonenViewModel.Maak(BouwObject, mogelijketItemEigenschappen, gekozenEigenschappen);

                    ViewModel.Events.ToonDialoogEvent.Stuur("KiesEigenschappen", "Kies eigenschappen", eigenschapDialoogViewModel, false, (bool result) =>
                    {
                        if (result)
                        {
                            Context.SubmitObjectDocument(() =>
                            {
                                m_HuidigeKolommen = eigenschapDialoogViewModel.GeefGekozenEigenschappen();

                                foreach (BouwObjectKenmerkViewModel vm in BouwObjectKenmerkWaarden.ToList())
                                {
                                    vm.UpdateZichtbaar(m_HuidigeKolommen);
                                }

                                m_BouwObjectKenmerkKolommen = null;
                                RaisePropertyChanged("BouwObjectKenmerkKolommen");
                            });
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Each row command builds a new RelayCommand on every read. It runs the change on the
        /// object document queue for whichever row is selected when the change runs, and the
        /// matching Kan* check is repeated inside the change.
        /// </summary>
        public RelayCommand ToevoegCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.SubmitObjectDocument(() =>
                    {
                        VoegToeRij(m_GeselecteerdKenmerk);
                    });
                });
            }
        }

        /// <summary>
        /// With no selection KanVerwijderen is false, so VerwijderRij does nothing rather than
        /// using a null row.
        /// </summary>
        public RelayCommand VerwijderdCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.SubmitObjectDocument(() =>
                    {
                        VerwijderRij(m_GeselecteerdKenmerk);
                    });
                });
            }
        }

        /// <summary>
        /// KanDupliceren inside DupliceerRij returns false with no selection, so nothing happens in
        /// that case.
        /// </summary>
        public RelayCommand DupliceerCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.SubmitObjectDocument(() =>
                    {
                        DupliceerRij(m_GeselecteerdKenmerk);
                    });
                });
            }
        }

        /// <summary>
        /// KanVervangen inside VervangRij returns false with no selection or a group row.
        /// </summary>
        public RelayCommand VervangCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.SubmitObjectDocument(() =>
                    {
                        VervangRij(m_GeselecteerdKenmerk);
                    });
                });
            }
        }

        /// <summary>
        /// Group rows are added to this collection directly in UpdateKenmerkenGrid, and kenmerk
        /// rows are added through the observer.
        /// </summary>
        public ObservableCollection<BouwObjectKenmerkViewModel> BouwObjectKenmerkWaarden
        {
            get
            {
                return m_Observer.ObservableCollection;
            }
        }

        /// <summary>
        /// Sets up the observer to fetch the kenmerken of bo, turn each one into a row, clean up
        /// rows and set KenmerkenGeladen when done, and then starts it. When bo has no
        /// KenmerkDeelObjectType it returns at once, which leaves KenmerkenGeladen false.
        /// </summary>
        public void VulKenmerkenBak(BouwObject bo, IList<ItemEigenschap> eigenschappen)
        {
            DateTime t = DateTime.Now;
            if (bo.KenmerkDeelObjectType == null)
                return;

            m_Observer.ObjectAction = (IObserver<DeelObject> observer) =>
            {
                BouwObjectDiensten.GeefKenmerken(observer, bo);
            };

            m_Observer.ConvertFunction = (DeelObject deelobject) =>
            {
                // The lambda reads m_HuidigeKolommen each time it converts a row, so rows
                // converted after a column change follow the new selection.
                return BouwObjectKenmerkViewModel.Maak(this, m_TijdelijkModel, bo, eigenschappen, deelobject, m_HuidigeKolommen);
            };

            m_Observer.PostbackAction = null;

            m_Observer.CleanupAction = (BouwObjectKenmerkViewModel vm) =>
            {
                vm.Cleanup();
            };

            m_Observer.KlaarAction = () =>
            {
                KenmerkenGeladen = true;
            };

            m_Observer.Submit();


            Console.WriteLine("VulKenmerkenBak t/m voor geefkenmerken: " + (DateTime.Now - t).TotalMilliseconds.ToString());

            Console.WriteLine("VulKenmerkenBak t/m voor alle: " + (DateTime.Now - t).TotalMilliseconds.ToString());
            // Also runs when the selection is empty, so the detail screens receive an event with
            // empty names.
            if (m_GeselecteerdKenmerkItem == null && m_GeselecteerdKenmerk == null) // Bijvoorbeeld default plaatje erin doen als er niks geselecteerd is
            {
                UpdateItemDetailSchermen();
            }

            Console.WriteLine("VulKenmerkenBak totaal: " + (DateTime.Now - t).TotalMilliseconds.ToString());
            RaisePropertyChanged("BouwObjectKenmerkWaarden");

        }

        /// <summary>
        /// Builds the grid once. Each possible eigenschap becomes a column in list order, the
        /// visible subset is chosen, group rows are added, and then the kenmerk load starts. A
        /// second call would throw on duplicate keys in m_Kolommen.
        /// </summary>
        private void UpdateKenmerkenGrid()
        {
            BouwObject bo = BouwObject;
            // The cast needs GeefMogelijkeEigenschappen to return a List.
            List<ItemEigenschap> eigenschappen = (List<ItemEigenschap>)BouwObjectDiensten.GeefMogelijkeEigenschappen(bo);
            HashSet<ItemEigenschap> fiatKolommen = BouwObjectDiensten.GeefGefiatteerdeEigenschappenHashSet(bo);

            VulReceptUitvoerenActief = bo.Items.Keys.Where(item => ItemEigenschap.IsVulReceptEigenschap(item.Naam)).Any();

            VullenObserverTimer<BouwModel.DeelObject, BouwObjectKenmerkViewModel> observerTimer = m_Observer as VullenObserverTimer<BouwModel.DeelObject, BouwObjectKenmerkViewModel>;
            observerTimer.m_ItemsPerInterval = 1;
            observerTimer.m_ItemsPerIntervalBandwidth = 1;

            ItemDiensten.ZetItems(bo, false);
            int i = 0;
            foreach (ItemEigenschap eigenschap in eigenschappen)
            {
                bool fiat = fiatKolommen.Contains(eigenschap);
                // Column i binds to the path "[i]" with index i and width 150, so the third
                // eigenschap gets "[2]". The fiat value marks eigenschappen that are in the
                // gefiatteerde set.
                CustomColumn cc = CustomColumn.Maak(BouwObjectKolomViewModel.Maak(BouwObject, eigenschap, fiat), string.Format(@"[{0}]", i), i, 150);
                i++;
                m_Kolommen.Add(eigenschap, cc);

                m_KolomPosities.Add(eigenschap);
            }

            // Must follow the loop, because the selection is drawn from the keys of m_Kolommen.
            m_HuidigeKolommen = MaakKolommenSelectie();

            // Group rows are added straight to the collection before VulKenmerkenBak starts the
            // observer.
            if (bo.BouwObjectType.GroepsKenmerkType != null)
            {
                foreach (GroepsKenmerk gk in bo.GroepsKenmerken)
                {
                    BouwObjectKenmerkViewModel vm = BouwObjectKenmerkViewModel.Maak(this, m_TijdelijkModel, bo, eigenschappen, gk, m_HuidigeKolommen);
                    m_Observer.ObservableCollection.Add(vm);

                }
            }
            // Stored for rows added later by VoegToeRij, DupliceerRij and VervangRij.
            m_ItemEigenschappen = eigenschappen;

            RaisePropertyChanged("BouwObjectKenmerkKolommen");
            RaisePropertyChanged("KanToevoegen");
            RaisePropertyChanged("KanVerwijderen");

            VulKenmerkenBak(bo, eigenschappen);
        }


        /// <summary>
        /// Kolommen die gekozen zijn in de Eigenschappen dialoog
        /// </summary>
        private List<ItemEigenschap> m_HuidigeKolommen;

        /// <summary>
        /// De beredeneerde EigenschappenList obv de configuratie en de beheer-ingestelde modus.
        /// </summary>
        private List<ItemEigenschap> MaakKolommenSelectie()
        {
            // Rules are applied in order. ToonAlles shows every column. Otherwise, configured
            // pinned eigenschappen limit the columns to those. Otherwise, an automatic set is
            // built.
            HashSet<ItemEigenschap> autoFilter = null;
            List<ItemEigenschap> ie = VullenConfiguratie.GeefVastgezetteEigenschappen(BouwObject.BouwObjectType);

            if (m_ToonAlles)
            {
                // Laat alles zien
                return m_Kolommen.Keys.ToList();
            }

            // An empty pinned list yields no columns; only null switches to the automatic mode.
            if (ie != null)
            {
                // Alleen vastgezette eigenschappen!
                return m_Kolommen.Keys.Intersect(ie).ToList();
            }
            else
            {
                // Auto mode op basis van object population en items
                autoFilter = new HashSet<ItemEigenschap>();
                // Via kenmerken kan ombouw worden weergegeven
                if (BouwObject.BouwObjectType.GroepsKenmerkType != null)
                {
                    // Every item key of every groepskenmerk and kenmerk is included, so the
                    // columns follow the items the object actually holds.
                    foreach (GroepsKenmerk gk in BouwObject.GroepsKenmerken)
                    {
                        autoFilter.UnionWith(gk.Items.Keys);
                    }
                }
                if (BouwObject.BouwObjectType.KenmerkType != null)
                {
                    foreach (Kenmerk k in BouwObject.Kenmerken)
                    {
                        autoFilter.UnionWith(k.Items.Keys);
                    }
                }

                // When Populariteit is 96, the standard eigenschappen (by name) and every relation
                // eigenschap are added as well.
                if (BouwObject.Populariteit == 96)
                {
                    foreach (string str in s_StandaardFilterEigenschappen)
                    {
                        // Looked up by name among the columns; a name with no matching column is
                        // skipped.
                        var isStandaard = m_Kolommen.Keys.FirstOrDefault(i => i.Naam == str);
                        if (isStandaard != null)
                            autoFilter.Add(isStandaard);
                    }

                    // Ook relevante referenties
                    foreach (var eigenschap in m_Kolommen.Keys)
                    {
                        if (eigenschap.GeefWaardeType() == eItemWaardeType.DhRelatie)
                        {
                            autoFilter.Add(eigenschap);
                        }
                    }
                }

                // Unless Populariteit is 94, every eigenschap that requires input in any
                // DeelObject of its type is also shown.
                if (BouwObject.Populariteit != 94)
                {
                    foreach (var eigenschap in m_Kolommen.Keys)
                    {
                        if (IsEigenschapVerplicht(eigenschap))
                        {
                            autoFilter.Add(eigenschap);
                        }
                    }
                }

                // The set is copied first because removing from it while enumerating would throw.
                // CadCode eigenschappen are removed last, so they stay hidden even when a rule
                // above added them.
                var keycheck = autoFilter.ToList();
                foreach (var v in keycheck)
                {
                    if (v.Naam.StartsWith("CadCode"))
                    {
                        autoFilter.Remove(v); // niet zichtbaar maken
                    }
                }

                // The automatic set comes out in HashSet order; MaakKolommenLijst restores the
                // column order.
                return autoFilter.ToList();
            }
        }

        /// <summary>
        /// True when any DeelObject of the eigenschap's own DeelObjectType holds that item and its
        /// DhItem has VerplichteInvoer set.
        /// </summary>
        bool IsEigenschapVerplicht(ItemEigenschap eigenschap)
        {
            var dot = eigenschap.DeelObjectType;
            foreach (var dh in BouwObject.DeelObjecten[dot])
            {
                var keys = dh.Items.Keys;
                if (keys.Contains(eigenschap))
                {
                    if (dh.Items[eigenschap].DhItem.VerplichteInvoer)
                        return true;
                }
            }
            return false;

        }

        /// <summary>
        /// The name column always comes first, followed by each visible eigenschap in the order of
        /// m_KolomPosities. For example, positions A, B, C with only C and B chosen give Naam, B,
        /// C.
        /// </summary>
        private List<CustomColumn> MaakKolommenLijst()
        {
            List<CustomColumn> result = new List<CustomColumn>
            {
                CustomColumn.Maak("", "KenmerkNaamViewModel", "Naam", 150)
            };

            foreach (ItemEigenschap i in m_KolomPosities)
            {
                if (m_HuidigeKolommen.Contains(i))
                    result.Add(m_Kolommen[i]);
            }
            return result;
        }


        private bool m_ToonAlles;

        public bool ToonAlles
        {
            get { return m_ToonAlles; }
            // Switching rebuilds the selection from the rules, which replaces any choice made in
            // the dialog. Rows then update their visibility and the column list is rebuilt, as in
            // KiesEigenschappenCommand.
            set { if (m_ToonAlles != value) { m_ToonAlles = value; RaisePropertyChanged("ToonAlles"); m_HuidigeKolommen = MaakKolommenSelectie(); foreach (BouwObjectKenmerkViewModel vm in BouwObjectKenmerkWaarden.ToList()) { vm.UpdateZichtbaar(m_HuidigeKolommen); } m_BouwObjectKenmerkKolommen = null; RaisePropertyChanged("BouwObjectKenmerkKolommen"); } }
        }

        /// <summary>
        /// The observer is stopped first, then each row is cleaned, and only then is the temporary
        /// model the rows use closed. The model is set to null so that a second call skips it.
        /// </summary>
        public override void Cleanup()
        {
            m_Observer.Stop();
            if (BouwObjectKenmerkWaarden != null)
            {
                foreach (var v in BouwObjectKenmerkWaarden)
                {
                    v.Cleanup();
                }
            }
            if (m_TijdelijkModel != null)
            {
                m_TijdelijkModel.Sluit();
                m_TijdelijkModel = null;
            }
            base.Cleanup();
            m_Cleanup = true;
        }

        // Optimalisatie: alle vm's weten nu welke andere items ze hebben geselecteerd. Ze updaten hun
        // item detail views zelf.
        public void ZetGeselecteerdeItems(List<BouwObjectKenmerkItemViewModel> geselecteerdeItems)
        {
            // Stores the caller's list itself; readers get copies through GeefGeselecteerdeItems.
            m_GeselecteerdeItems = geselecteerdeItems;
            RaisePropertyChanged("GeselecteerdeItemsDebug");
        }

        /// <summary>
        /// Lists the selection as row-name/eigenschap pairs, each followed by ";", for example
        /// "K1/kleur;K2/kleur;". It returns "(null)" when no list has been set.
        /// </summary>
        public string GeselecteerdeItemsDebug
        {
            get
            {
                string res = "";
                if (m_GeselecteerdeItems == null)
                {
                    return "(null)";
                }
                foreach (var v in m_GeselecteerdeItems.ToList())
                {
                    res = res + v.BouwObjectKenmerkViewModel.Naam + "/" + v.ItemEigenschap.Naam + ";";
                }
                return res;
            }
        }

        List<BouwObjectKenmerkItemViewModel> m_GeselecteerdeItems;

        /// <summary>
        /// Never returns null: it returns an empty list when nothing was set, and otherwise a copy
        /// the caller may change.
        /// </summary>
        public List<BouwObjectKenmerkItemViewModel> GeefGeselecteerdeItems()
        {
            if (m_GeselecteerdeItems == null)
            {
                return new List<BouwObjectKenmerkItemViewModel>();
            }
            return m_GeselecteerdeItems.ToList();
        }

        /// <summary>
        /// Finds the visible column that lies i places to the right of the cell's column. For
        /// example, with visible A, B, C and a cell in B, i = 1 gives C and i = 2 gives null. When
        /// the cell's eigenschap is not visible, IndexOf gives -1, so i = 1 returns the first
        /// visible column.
        /// </summary>
        internal ItemEigenschap GeefKolomEigenschap(BouwObjectKenmerkItemViewModel bouwObjectKenmerkItemViewModel, int i)
        {
            var zichtbarekolomPosities = m_KolomPosities.Where(m => m_HuidigeKolommen.Contains(m)).ToList();
            int pos = zichtbarekolomPosities.IndexOf(bouwObjectKenmerkItemViewModel.ItemEigenschap);
            if (pos + i >= zichtbarekolomPosities.Count())
                return null;
            return zichtbarekolomPosities[pos + i];
        }

        /// <summary>
        /// Names that the Populariteit 96 rule adds whenever a column with that name exists.
        /// </summary>
        static string[] s_StandaardFilterEigenschappen = { "afbeeldingen product", "product omschrijving" };
        static HashSet<string> s_StandaardFilterEigenschappenHashSet = new HashSet<string>(s_StandaardFilterEigenschappen);
    }
}
