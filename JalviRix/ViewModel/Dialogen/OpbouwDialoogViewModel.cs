/*
 * Drives a dialog that searches and selects a build object, or defines a filter or pinch filter on
 * one, for a value being built up. The static factory builds the view model, sets its mode and the
 * object being edited, wires up the couplings and plus-item editors, and then starts the dialog.
 * Search text, the chosen type and the status filter all meet in SubmitZoek, which saves the last
 * filter settings and refills the result list on the UI thread. Each change to the selection, the
 * filter fields, the couplings or a plus value recomputes KanOk through BerekenOk, so the OK
 * button follows the current mode's rules.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using DhObject;
using LorsaLin;
using JalviRix.ObjectenLaag;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Waarde;
using JalviRix.ViewModel.Main;
using System.Collections.ObjectModel;
using JalviRix.Controls;
using JalviRix.ViewModel.Events;
using JalviRix.Support;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Dialogen.Opbouw;
using JalviRix.ViewModel.Items;

namespace JalviRix.ViewModel.Dialogen
{
    public class OpbouwDialoogViewModel : DialoogViewModel
    {
        /// <summary>
        /// Kiezen only needs a row chosen in the list; Filter needs a name or language-rule text;
        /// KnijpFilter uses the couplings view and compares its parts to the base object's parts.
        /// </summary>
        public enum Modus { Kiezen, Filter, KnijpFilter };

        public ObservableCollectionEx<CustomColumn> PlusKolommen { get; private set; }

        public ObservableCollectionEx<PlusItemViewModel> PlusWaarden { get; private set; }

        /// <summary>
        /// Rows come from the observer's own collection, so a search refill shows up here without
        /// raising a property change.
        /// </summary>
        public ObservableCollection<OpbouwRegelViewModel> BouwObjecten
        {
            get
            {
                return m_Observer.ObservableCollection;
            }
        }

        /// <summary>
        /// Fills the result list in the background and posts each converted row back;
        /// ZoekBouwObjecten sets its actions before each Submit.
        /// </summary>
        private VullenObserverBase<Guid, OpbouwRegelViewModel> m_Observer =
           VullenObserverFactory.Maak<Guid, OpbouwRegelViewModel>("opbouw");

        /// <summary>
        /// Raw keystrokes from ZoekTekst go in here; StartDialoog throttles them so only the last
        /// text after a 250 ms pause starts a search.
        /// </summary>
        private Subject<string> m_ZoekStrings = new Subject<string>();
        private Modus m_Mode;
        private WaardeOpbouwViewModel m_WaardeOpbouwViewModel;
        /// <summary>
        /// Null means a new object is being picked from the list; once set, the list is hidden and
        /// plus editing becomes possible.
        /// </summary>
        private BouwObject m_TeWijzigenBouwObject;
        /// <summary>
        /// The instance whose items the plus grid edits; it stays null until MaakKolommen runs with
        /// an object to edit.
        /// </summary>
        private BouwObjectInstantie m_TeWijzigenBouwObjectVoorPlusEdit;
        private JalviRix.BouwModel.BouwObjectType _GekozenBouwObjectType;

        /// <summary>
        /// A separate model that holds the edited object's DhBouwObject, so plus edits live there;
        /// Cleanup prunes it.
        /// </summary>
        private DhModel m_ModelVoorWijzigendeInstantie;
        private List<BouwObject.BouwObjectStatus> m_Statussen;
        private PopulariteitViewModel m_FilterStatus;
        private string _FilterTaalRegel = "";
        private string _FilterNaam = "";
        private string m_ZoekTekst = "";
        private OpbouwRegelViewModel m_GekozenBouwObject;


        private OpbouwDialoogViewModel(List<BouwObjectType> bots)
        {
            // Must be set before BepaalStartBOT, which reads this list.
            OpbouwBouwObjectTypen = bots;
            _GekozenBouwObjectType = BepaalStartBOT();

            m_FilterStatus = PopulariteitViewModel.MaakPopulariteitModel("OPBOUW");
            m_Statussen = m_FilterStatus.GeefStatussen();

            // A status change is handled on the UI thread, where the new status list replaces the
            // stored one and a new search starts with the current text and type.
            FilterStatus.SelectieGewijzigdEvent = (e) =>
            {
                Context.SubmitUIPrioOrNow(System.Windows.Threading.DispatcherPriority.Normal, () =>
                {
                    m_Statussen = e;
                    SubmitZoek(ZoekTekst, GekozenBouwObjectType, m_Statussen);
                });
            };
        }

        /// <summary>
        /// Restores the type last used in this dialog by matching its abbreviation; with no match
        /// it falls back to the first entry, so the list must hold at least one type.
        /// </summary>
        private BouwObjectType BepaalStartBOT()
        {
            string vorigeBOTAfk = VullenConfiguratie.GeefLaatsteZoekFilter("OPBOUWBOT");

            foreach (var bot in OpbouwBouwObjectTypen)
            {
                if (bot.DhObjectType.Afkorting == vorigeBOTAfk)
                {
                    return bot;
                }
            }
            return OpbouwBouwObjectTypen[0];
        }

        public PopulariteitViewModel FilterStatus
        {
            get
            {
                return m_FilterStatus;
            }
        }


        /// <summary>
        /// Runs on the UI thread and stores the text and the type abbreviation as the last filters,
        /// which StartDialoog and BepaalStartBOT read back on the next opening.
        /// </summary>
        private void SubmitZoek(string filter, BouwObjectType bot, List<BouwObject.BouwObjectStatus> statussen)
        {
            Context.SubmitUIPrioOrNow(System.Windows.Threading.DispatcherPriority.Normal, () =>
            {
                VullenConfiguratie.ZetLaatsteZoekFilter("OPBOUW", filter);
                VullenConfiguratie.ZetLaatsteZoekFilter("OPBOUWBOT", bot.DhObjectType.Afkorting);
                ZoekBouwObjecten(filter, GekozenBouwObjectType, statussen);
            });
        }

        /// <summary>
        /// Called once at the end of the factory: registers for property-change messages, runs a
        /// first search with the saved text, hooks up the throttled search stream and computes the
        /// initial OK state.
        /// </summary>
        private void StartDialoog()
        {
            Context.Messenger.Register<EigenschapGewijzigdEvent>(this,
               GewijzigdeEigenschap);

            string vorigeZoekfilter = VullenConfiguratie.GeefLaatsteZoekFilter("OPBOUW");
            // Writes the field, not the property, so the saved text is shown without also pushing
            // it into the throttled stream.
            m_ZoekTekst = vorigeZoekfilter;

            SubmitZoek(vorigeZoekfilter, _GekozenBouwObjectType, m_Statussen);

            Action<string> callback = (s) =>
            {
                Context.SubmitUIOrNow(() =>
                {
                    SubmitZoek(s, _GekozenBouwObjectType, m_Statussen);
                });
            };

            m_ZoekStrings.Throttle(TimeSpan.FromMilliseconds(250))
                         .SubscribeOn(Scheduler.Immediate)
                         .Subscribe(callback);

            BerekenOk();
        }

        /// <summary>
        /// Refreshes only the plus rows whose provider reports the same item property as the
        /// message; with no plus grid built, nothing happens.
        /// </summary>
        private void GewijzigdeEigenschap(EigenschapGewijzigdEvent msg)
        {
            if (PlusWaarden != null)
            {
                foreach (var plusw in PlusWaarden)
                {
                    if (plusw.WaardeProvider.GeefItemEigenschap() == msg.ItemEigenschap)
                    {
                        plusw.Ververs();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dialog; the order matters because the couplings view must exist before
        /// StartDialoog's first BerekenOk, which in KnijpFilter mode reads its parts.
        /// </summary>
        public static OpbouwDialoogViewModel MaakVoorOpbouw(WaardeOpbouwViewModel waarde,
                    BouwObject bouwobject, Modus mode)
        {
            // The selectable types come from the part type of the item property behind the value
            // being built.
            var vm = new OpbouwDialoogViewModel(OpbouwDiensten.GeefBouwObjectTypenVoorOpbouw(waarde.Provider.GeefItemEigenschap().DeelObjectType));
            vm.m_WaardeOpbouwViewModel = waarde;
            vm.m_TeWijzigenBouwObject = bouwobject;
            vm.m_Mode = mode;
            if (bouwobject != null)
            {
                // Going through the property starts a search right away; KoppelingenViewModel is
                // still null here, so no coupling context is set yet.
                vm.GekozenBouwObjectType = bouwobject.BouwObjectType;

                if (mode == Modus.Filter)
                {
                    vm.FilterTaalRegel = bouwobject.TaalRegel;
                    vm.FilterNaam = bouwobject.NaamZonderTaalRegel;
                }
            }

            // Couplings exist only in Filter and KnijpFilter mode, so GeefDeelObjecten can be used
            // only in those modes.
            if (vm.KoppelingActief)
            {
                bool plusMode = false;
                bool alleenKnijpfilterRelaties = true;
                bool tonenDeleteKnop = false;
                Dictionary<DeelObjectType, List<DeelObject>> dict = null;

                // A pinch filter shows every relation and a delete button, and when an existing
                // object is edited it starts from that object's pinch-filter parts.
                if (mode == Modus.KnijpFilter)
                {
                    plusMode = true;
                    alleenKnijpfilterRelaties = false;
                    if (bouwobject != null)
                    {
                        dict = bouwobject.KnijpfilterObject.DeelObjecten;
                    }
                    tonenDeleteKnop = true;
                }

                // Inside this branch this is true only when an existing object is being edited.
                if (vm.PlusActief)
                {
                    vm.PlusKolommen = new ObservableCollectionEx<CustomColumn>();
                    vm.MaakKolommen();
                }

                vm.KoppelingenViewModel = KoppelingenViewModel.MaakVoorOpbouwDialoog(bouwobject, vm.GekozenBouwObjectType, plusMode,
                                                                        dict, alleenKnijpfilterRelaties, null, tonenDeleteKnop);

                // Each pinch-filter check message recomputes OK, because changed parts can change
                // the outcome of the same-parts test in BerekenOk.
                Context.Messenger.Register<ControleerKnijpfilterEvent>(vm, (ControleerKnijpfilterEvent e) =>
                {
                    vm.BerekenOk();
                });
            }

            if (vm.m_WaardeOpbouwViewModel.Provider is BouwObjectKenmerkWaardeProvider)
            {
                // Converting to plus is offered only for feature value providers, in KnijpFilter
                // mode, when no object is being edited yet.
                vm.KanNaarPlusOmzetten = (mode == Modus.KnijpFilter && bouwobject == null);
            }
           

            vm.StartDialoog();

            return vm;
        }

        /// <summary>
        /// Sets up the four plus-grid columns and, when an object is being edited, one plus row for
        /// each item whose value-type code is in the accepted set, sorted by name.
        /// </summary>
        private void MaakKolommen()
        {
            var kolommen = new List<CustomColumn>();
            kolommen.Add(CustomColumn.Maak("Eigenschap", "Naam", "Naam", 200));
  
            kolommen.Add(CustomColumn.Maak("Waarde", "WaardeZelf", "Waarde", 300));
            kolommen.Add(CustomColumn.Maak("Bereiken", "Bereiken", "Bereik", 300));
            kolommen.Add(CustomColumn.Maak("Methode", "Methode", "Methode", 300));

            PlusKolommen = new ObservableCollectionEx<CustomColumn>(kolommen);

            if (m_TeWijzigenBouwObject != null)
            {
                // The edited object's data is placed in its own model, linked back to the source
                // model, and the instance for plus edits is made from it.
                var dhObject = new DhBouwObject(m_TeWijzigenBouwObject.DhBouwObject);
           
                m_ModelVoorWijzigendeInstantie = new DhModel();
                m_ModelVoorWijzigendeInstantie.BronModel = m_TeWijzigenBouwObject.DhBouwObject.Model;
                m_ModelVoorWijzigendeInstantie.Objecten.Add(dhObject);

                m_TeWijzigenBouwObjectVoorPlusEdit = BouwObjectInstantie.MaakInstantie(dhObject,
                                                                             m_TeWijzigenBouwObject);

                var itemVmList = new List<PlusItemViewModel>();

                foreach (DhItem dhItem in m_TeWijzigenBouwObjectVoorPlusEdit.DhBouwObject.Items)
                {
                    // Items whose value-type code is not one of the listed codes are skipped and
                    // get no row.
                    switch ((int)dhItem.WaardeType)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 11:
                        case 12:
                            break;
                        default:
                            continue;
                    }

                    var itemEigenschap = ItemEigenschap.GeefEigenschapItem(dhItem.ObjectId);
                    var item = Item.MaakInstantie(m_TeWijzigenBouwObjectVoorPlusEdit, itemEigenschap);
                    var itemVm = PlusItemViewModel.MaakPlusItem(m_TeWijzigenBouwObjectVoorPlusEdit, item);
                    // A changed value recomputes OK and redraws that row; a changed range only
                    // recomputes OK.
                    itemVm.WaardeProvider.Gewijzigd += () =>
                    {
                        BerekenOk();
                        itemVm.WaardeViewModel.UpdateUI();
                    };

                    itemVm.BereikGewijzigd += () =>
                    {
                        BerekenOk();
                    };

                    itemVmList.Add(itemVm);
                }

                // Rows are ordered by the string comparison of their names, so the grid order does
                // not depend on item order in the object.
                itemVmList.Sort(delegate (PlusItemViewModel a, PlusItemViewModel b)
                {
                    return a.Naam.CompareTo(b.Naam);
                });

                PlusWaarden = new ObservableCollectionEx<PlusItemViewModel>(itemVmList);
            }

            // Raised in both branches, so the view rebinds even when only columns were made and
            // PlusWaarden stays unchanged.
            RaisePropertyChanged("PlusKolommen");
            RaisePropertyChanged("PlusWaarden");
        }

        public override void Cleanup()
        {
            // The observer is stopped before teardown so no further rows are posted into the list.
            m_Observer.Stop();
            base.Cleanup();

            if (m_ModelVoorWijzigendeInstantie != null)
            {
                // verwijder alle bouwobjecten die geen itemcontainer zijn.
                foreach (var o in m_ModelVoorWijzigendeInstantie.Objecten.OfType<DhBouwObject>().ToList())
                {
                    if (!o.IsItemContainer)
                    {
                        m_ModelVoorWijzigendeInstantie.Objecten.Remove(o);
                    }
                }
            }
        }

        public string BouwObjectType
        {
            get; private set;
        }

        /// <summary>
        /// Each set, even with the same value, starts a new search and resets the coupling context
        /// to this type with no chosen object.
        /// </summary>
        public JalviRix.BouwModel.BouwObjectType GekozenBouwObjectType
        {
            get
            {
                return _GekozenBouwObjectType;
            }
            set
            {
                _GekozenBouwObjectType = value;
                RaisePropertyChanged("GekozenBouwObjectType");
                SubmitZoek(m_ZoekTekst, value, m_Statussen);
                if (KoppelingenViewModel != null)
                {
                    KoppelingenViewModel.ZetBouwObjectContext(_GekozenBouwObjectType, null);
                }
            }
        }

        public List<BouwObjectType> OpbouwBouwObjectTypen
        {
            get; private set;
        }

        /// <summary>
        /// Sets up the observer's three steps and then submits: fetch sorted ids for the filter,
        /// statuses and type, turn each id into a row, and append each row to BouwObjecten.
        /// </summary>
        private void ZoekBouwObjecten(string filter, BouwObjectType bot, List<BouwObject.BouwObjectStatus> statussen)
        {
            m_Observer.ObjectAction = (observer) =>
            {
                BouwObjectDiensten.GeefBouwObjectenGesorteerd(observer, filter, null, statussen, bot, false, true);
            };
            m_Observer.ConvertFunction = (guid) =>
            {
                return new OpbouwRegelViewModel() { ObjectId = guid };
            };

            m_Observer.PostbackAction = (b) =>
            {
                BouwObjecten.Add(b);
            };
            m_Observer.Submit();
        }

        /// <summary>
        /// A new command is made on each read; it needs GekozenBouwObject to be set, which
        /// BerekenOk requires before it enables the conversion.
        /// </summary>
        public RelayCommand ZetOmNaarPlus
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // For each item of the value, a new pinch filter is made from the chosen
                    // object and the current coupling parts, coupled to the item, and becomes the
                    // object being edited.
                    m_WaardeOpbouwViewModel.Provider.VoorIederItem(
                        null, null,
                        ikw =>
                        {
                            var opbouw = BouwObjectDiensten.MaakNieuwKnijpFilter(GekozenBouwObject.BouwObject.ObjectId,
                                                                                 GeefDeelObjecten());
                            OpbouwDiensten.OpbouwKoppelen(ikw, opbouw, DienstenBasis.KoppelEnum.KoppelAan, true);
                            m_TeWijzigenBouwObject = opbouw;
                        },
                        null, Item.DeelWaarde.ItemWaarde, true);

                    // With an object to edit now set, the plus grid can be built and the list and
                    // plus flags change, so their bindings are told.
                    KanNaarPlusOmzetten = false;
                    MaakKolommen();
                    RaisePropertyChanged("LijstActief");
                    RaisePropertyChanged("PlusActief");

                });
            }
        }

        /// <summary>
        /// Only a real change raises the event and recomputes OK; in Filter mode OK depends on this
        /// text.
        /// </summary>
        public string FilterTaalRegel
        {
            get
            {
                return _FilterTaalRegel;
            }

            set
            {
                if (_FilterTaalRegel != value)
                {
                    _FilterTaalRegel = value;

                    RaisePropertyChanged("FilterTaalRegel");
                    BerekenOk();
                }
            }
        }

        public string FilterNaam
        {
            get
            {
                return _FilterNaam;
            }
            set
            {
                if (_FilterNaam != value)
                {
                    _FilterNaam = value;

                    RaisePropertyChanged("FilterNaam");
                    BerekenOk();
                }
            }
        }


        /// <summary>
        /// Does not search directly; the value goes through the throttled stream, so fast typing
        /// gives one search after the pause.
        /// </summary>
        public string ZoekTekst
        {
            get
            {
                return m_ZoekTekst;
            }
            set
            {
                m_ZoekTekst = value;
                m_ZoekStrings.OnNext(m_ZoekTekst);
            }
        }

        public OpbouwRegelViewModel GekozenBouwObject
        {
            get
            {
                return m_GekozenBouwObject;
            }
            // Picking a row resolves its object by id and gives it to the couplings view; clearing
            // the row passes null, and OK is recomputed either way.
            set
            {
                m_GekozenBouwObject = value;
                RaisePropertyChanged("GekozenBouwObject");
                if (KoppelingenViewModel != null)
                {
                    BouwObject bo = null;
                    if (m_GekozenBouwObject != null)
                    {
                        bo = BouwObjectDiensten.MaakOfZoekViaGuid(value.ObjectId);
                    }
                    KoppelingenViewModel.ZetBouwObjectContext(_GekozenBouwObjectType,
                                                              bo);
                }
                BerekenOk();
            }
        }

        public bool LijstActief
        {
            get
            {
                // The list is shown for plain picking, and in KnijpFilter mode only while no
                // existing object is being edited.
                return m_Mode == Modus.Kiezen || (m_Mode == Modus.KnijpFilter && m_TeWijzigenBouwObject == null);
            }
        }

        public bool KoppelingActief
        {
            get
            {
                return m_Mode != Modus.Kiezen;
            }
        }

        /// <summary>
        /// Plus editing needs an existing object and the Filter or KnijpFilter mode; Kiezen never
        /// shows it.
        /// </summary>
        public bool PlusActief
        {
            get
            {
                if (m_TeWijzigenBouwObject == null)
                {
                    return false;
                }

                return (m_Mode == Modus.Filter || m_Mode == Modus.KnijpFilter);
            }
        }

        private bool m_KanNaarPlusOmzettenActief;
        /// <summary>
        /// Enables the convert-to-plus action; only BerekenOk sets it, and only in KnijpFilter
        /// mode.
        /// </summary>
        public bool KanNaarPlusOmzettenActief
        {
            get
            {
                return m_KanNaarPlusOmzettenActief;
            }

            private set
            {
                if (m_KanNaarPlusOmzettenActief != value)
                {
                    m_KanNaarPlusOmzettenActief = value;
                    RaisePropertyChanged("KanNaarPlusOmzettenActief");
                }
            }
        }

        private bool m_KanNaarPlusOmzetten;
        /// <summary>
        /// Makes the convert-to-plus option visible; set once by the factory and cleared after the
        /// conversion has run.
        /// </summary>
        public bool KanNaarPlusOmzetten
        {
            get
            {
                return m_KanNaarPlusOmzetten;
            }

            private set
            {
                if (m_KanNaarPlusOmzetten != value)
                {
                    m_KanNaarPlusOmzetten = value;
                    RaisePropertyChanged("KanNaarPlusOmzetten");
                }
            }
        }

        public bool WijzigBouwObjectActief
        {
            get
            {
                return m_TeWijzigenBouwObject == null;
            }
        }

        public bool FilterNaamWijzigenActief
        {
            get
            {
                return m_Mode == Modus.Filter;
            }
        }


        public KoppelingenViewModel KoppelingenViewModel
        {
            get; private set;
        }

        /// <summary>
        /// Resets the conversion flag and then sets KanOk by mode. Filter example: name "" and
        /// language rule "x" gives length 1, so OK. In KnijpFilter mode, an edited object or a
        /// chosen row is needed.
        /// </summary>
        private void BerekenOk()
        {
            KanNaarPlusOmzettenActief = false;

            switch (m_Mode)
            {
                case Modus.Kiezen:
                    KanOk = GekozenBouwObject != null;
                    break;
                case Modus.Filter:
                    KanOk = FilterNaam.Length > 0 || FilterTaalRegel.Length > 0;
                    break;
                case Modus.KnijpFilter:
                    // Conversion is only possible for a chosen row while no plus instance is being
                    // edited.
                    KanNaarPlusOmzettenActief = m_TeWijzigenBouwObjectVoorPlusEdit == null && GekozenBouwObject != null;

                    var ok = m_TeWijzigenBouwObject != null || GekozenBouwObject != null;

                    if (ok)
                    {
                        // The current coupling parts are compared with the edited object's
                        // pinch-filter parts or, if there are none, with the chosen row's object
                        // parts.
                        var dict = GeefDeelObjecten();

                        Dictionary<DeelObjectType, List<DeelObject>> dict2 = null;

                        if (m_TeWijzigenBouwObject != null && m_TeWijzigenBouwObject.KnijpfilterObject != null)
                        {
                            dict2 = m_TeWijzigenBouwObject.KnijpfilterObject.DeelObjecten;
                        }
                        else if (GekozenBouwObject != null)
                        {
                            dict2 = GekozenBouwObject.BouwObject.DeelObjecten;
                        }

                        // Bij dezelfde Deelobjecten is alleen opslaan toegestaan als het plusobject zelfstandige items heeft.
                        if (dict2 != null && ZelfdeDeelObjecten(dict, dict2))
                        {
                            // Matching parts are only allowed when the plus instance has at least
                            // one standalone item; with no plus instance they always block OK.
                            if (m_TeWijzigenBouwObjectVoorPlusEdit == null ||
                                !m_TeWijzigenBouwObjectVoorPlusEdit.Items.Any(i => i.Value.DhItem.IsZelfstandig))
                            {
                                ok = false;
                            }
                        }
                    }

                    KanOk = ok;
                    break;
            }
        }


        /// <summary>
        /// Compares the two maps as sets of parts per type: same key count, every key in both, same
        /// list sizes, and every part of the first list found in the second. Example: [A,B] against
        /// [B,A] gives an intersection of 2, so equal; [A,B] against [A,C] gives 1, so not equal.
        /// </summary>
        private bool ZelfdeDeelObjecten(Dictionary<DeelObjectType, List<DeelObject>> dict1, Dictionary<DeelObjectType, List<DeelObject>> dict2)
        {
            if (dict1.Keys.Count != dict2.Keys.Count)
            {
                return false;
            }

            foreach (var key in dict1.Keys)
            {
                var deelObjecten1 = dict1[key];
                List<DeelObject> deelObjecten2;
                if (!dict2.TryGetValue(key, out deelObjecten2))
                {
                    return false;
                }

                if (deelObjecten1.Count != deelObjecten2.Count)
                {
                    return false;
                }

                if (deelObjecten1.Intersect(deelObjecten2).Count() != deelObjecten1.Count())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Relies on KoppelingenViewModel, which exists only in Filter and KnijpFilter mode.
        /// </summary>
        internal Dictionary<DeelObjectType, List<DeelObject>> GeefDeelObjecten()
        {
            return KoppelingenViewModel.GeefDeelObjecten();
        }

        /// <summary>
        /// Returns null unless MaakKolommen has built a plus instance for an edited object.
        /// </summary>
        internal BouwObject GeefPlusObject()
        {
            return m_TeWijzigenBouwObjectVoorPlusEdit;
        }
    }
}
