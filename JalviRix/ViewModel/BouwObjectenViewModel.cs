/*
 * Keeps the searchable list of building objects for the current object type and the object chosen
 * from it. Search input from the search text, part-object events and the status filter is folded
 * into one running ZoekSpec; each change sends a snapshot through a 250 ms throttle, and the last
 * one fills AlleBouwObjecten through the shared observer. Picking an item goes through a 200 ms
 * throttle and then tells VulMediator which object to open. Mediator state messages run the other
 * way: they relabel the view for a new type, restore that type's last filter, or replace the list
 * with the mediator's object.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using System.Windows;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Windows.Threading;
using LorsaLin;
using DorviNo;
using JalviRix.ViewModel.Dialogen;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using System.Text;
using static JalviRix.BouwModel.BouwObject;

namespace JalviRix.ViewModel
{
    public class BouwObjectenViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Search criteria gathered from separate events; a null deelobjecten list means no
        /// part-object restriction.
        /// </summary>
        private class ZoekSpec
        {
            public String filter;
            public List<DeelObject> deelobjecten;
            public BouwObjectType bot;
            public List<BouwObjectStatus> statussen;

            /// <summary>
            /// Starts with an empty text filter and the mediator's current type, so the first
            /// request does not see a type change.
            /// </summary>
            public ZoekSpec()
            {
                filter = "";
                bot = VulMediator.Instantie.BouwObjectType;
            }
            /// <summary>
            /// Takes the filter, part-object list and status list only; the copy shares the two
            /// list instances with the source, which is why the Ververs methods replace a list
            /// before changing it.
            /// </summary>
            public ZoekSpec(ZoekSpec other)
            {
                filter = other.filter;
                deelobjecten = other.deelobjecten;
                statussen = other.statussen;
            }

            public void ResetDeelObjecten()
            {
                deelobjecten = null;
            }
            public void ResetStatussen()
            {
                statussen = new List<BouwObjectStatus>();
            }

            /// <summary>
            /// Replaces the list with a fresh copy before Add or Remove, so snapshots already
            /// queued in m_ZoekEvents keep the list they were sent with.
            /// </summary>
            public void VerversDeelObjecten()
            {
                if (deelobjecten == null)
                    deelobjecten = new List<DeelObject>();
                else
                    deelobjecten = new List<DeelObject>(deelobjecten);
            }
            public void VerversStatussen()
            {
                if (statussen == null)
                    statussen = new List<BouwObjectStatus>();
                else
                    statussen = new List<BouwObjectStatus>(statussen);
            }
        }

        /// <summary>
        /// Raw search and selection requests; the constructor throttles both, so only the last
        /// value after a quiet period is handled.
        /// </summary>
        private Subject<ZoekSpec> m_ZoekEvents = new Subject<ZoekSpec>();
        private Subject<Guid> m_GeselecteerdEvents = new Subject<Guid>();
        private String _ZoekTekst;
        private String _ZoekTekstLabel;
        private String _NieuwBouwObjectTekst;
        private PopulariteitViewModel m_FilterStatus = PopulariteitViewModel.MaakPopulariteitModel("");

        /// <summary>
        /// Running criteria, changed in place by OntvangZoekRequest and copied before each search.
        /// </summary>
        private ZoekSpec m_CurrentSpec = new ZoekSpec();

        /// <summary>
        /// Fills AlleBouwObjecten: its collection is the one the view binds to, and Zoek sets its
        /// actions anew on each search.
        /// </summary>
        private VullenObserverBase<Guid, BouwObjectViewModel> m_Observer = VullenObserverFactory.Maak<Guid, BouwObjectViewModel>("bouwobjecten");

        private BouwObjectViewModel m_GekozenBouwObject;

        public BouwObjectenViewModel()
        {
            // Requests from the status filter and other view models arrive here and all pass
            // through OntvangZoekRequest.
            Context.Messenger.Register<Events.ZoekBouwObjectEvent>(this, (ev) => { OntvangZoekRequest(ev); });

            Context.Messenger.Register<MediatorToestandEvent>(this, Mediator_ToestandGewijzigd_BouwObjectenViewModel);
            Context.Messenger.Register<MediatorBouwObjectToestandEvent>(this, Mediator_BouwObjectToestandGewijzigd);

            Context.Messenger.Register<NieuwBouwObjectGemaaktEvent>(this, NieuwBouwObjectGemaaktHandler);
            // als een deelobject is toegevoegd, pas de bouwobjectnaam aan (repetitie, etc.)
            Context.Messenger.Register<BouwObjectDeelObjectenGewijzigdEvent>(this, msg => { if (m_GekozenBouwObject != null) { m_GekozenBouwObject.BerekenNaam(); } });

            // als een type is gewijzigd, ververs de naam van de bijbehorende bouwobjecten.
            Context.Messenger.Register<ObjectDefinitieGewijzigdEvent>(this, (ev) =>
                {
                    // The loop reads AlleBouwObjecten, so it runs on the UI thread; only items
                    // whose id matches the changed object get their name marked changed.
                    Context.SubmitUIPrioOrNow(DispatcherPriority.Normal, () =>
                        {
                            // maak de mogelijk te veranderen objecten dirty
                            foreach (var b in AlleBouwObjecten)
                            {
                                if (b.DhBouwObjectId == ev.AlgemeenObject.ObjectId)
                                    b.NaamGewijzigd();
                            }
                        });
                });

            // Typing "abc" quickly sends three snapshots; only the last one, 250 ms after the
            // final change, reaches Zoek, which runs on the UI thread.
            m_ZoekEvents
                .Throttle(TimeSpan.FromMilliseconds(250))
                .SubscribeOn(Scheduler.Immediate)
                .Subscribe(s =>
                {
                    Context.SubmitUI(() => { Zoek(s); });
                });

            // Rapid selection changes collapse to one mediator call, made 200 ms after the last
            // selection.
            m_GeselecteerdEvents
                .Throttle(TimeSpan.FromMilliseconds(200))
                .SubscribeOn(Scheduler.Immediate)
                .Subscribe(s =>
                {
                    SelecteerBouwObjectAsync(s);
                });

            // A changed status selection goes out as a message, which comes back through the
            // ZoekBouwObjectEvent registration into OntvangZoekRequest.
            FilterStatus.SelectieGewijzigdEvent = e =>
            {
                var type = ZoekBouwObjectEvent.ZoekType.BouwObjectStatus;
                new ZoekBouwObjectEvent
                {
                    Type = type,
                    BouwObjectStatussen = e
                }
                .Send();
            };
        }

        private void Mediator_BouwObjectToestandGewijzigd(MediatorBouwObjectToestandEvent args)
        {
            RaisePropertyChanged("BouwObjectConsistent");
        }

        private void Mediator_ToestandGewijzigd_BouwObjectenViewModel(MediatorToestandEvent args)
        {
            RaisePropertyChanged("KanZoeken");
            RaisePropertyChanged("KanNieuw");
            RaisePropertyChanged("KanImporteren");

            // True when the mediator now holds an object other than the chosen one, including when
            // nothing is chosen yet.
            var nieuweGekozenNogNietEea = args.nieuw.BouwObject != null && (GekozenBouwObject == null || args.nieuw.BouwObject != GekozenBouwObject.BouwObject);
            if (args.oud.BouwObjectType != args.nieuw.BouwObjectType &&
                    args.nieuw.BouwObjectType != null)
            {
                ZetNieuwBouwObjectType(args.nieuw.BouwObjectType);
                // The filter is restored only when no new object is about to replace the list;
                // otherwise the block below sets both the filter and the list.
                if (!nieuweGekozenNogNietEea)
                {
                    m_FilterStatus.ZetNieuweConfiguratie(args.nieuw.BouwObjectType.DhObjectType.Afkorting);
                    OntvangZoekRequest(new ZoekBouwObjectEvent
                    {
                        Type = ZoekBouwObjectEvent.ZoekType.BouwObjectStatus,
                        BouwObjectStatussen = m_FilterStatus.GeefStatussen()
                    });

                    // Goes through the ZoekTekst setter, so the restored text also stores itself
                    // again and starts a search.
                    ZoekTekst = VullenConfiguratie.GeefLaatsteZoekFilter(args.nieuw.BouwObjectType.DhObjectType.Afkorting);
                }
            }
            // While part objects are being filled the list is left as it is.
            if (nieuweGekozenNogNietEea && args.nieuw.Toestand != VulMediatorToestand.DeelObjectVullen)
            {
                m_FilterStatus.ResetConfiguratie();
                var naam = args.nieuw.BouwObject.NaamZonderTaalRegel;
                OntvangZoekRequest(new ZoekBouwObjectEvent
                    {
                        Type = ZoekBouwObjectEvent.ZoekType.BlancoFilter,
                        BouwObjectFilter = naam
                    });
                // Sets the text without the setter, so no stored filter is changed and no search
                // is queued; the BlancoFilter request above only records the criteria.
                ZetZoekTekst(naam);
                var vm = new BouwObjectViewModel(args.nieuw.BouwObject.ObjectId);
                AlleBouwObjecten.Clear();
                AlleBouwObjecten.Insert(0, vm);
                // The list holds only the mediator's object, chosen without the public setter so
                // no selection event is sent back to the mediator.
                ZetGekozenBouwObject(vm);
            }
        }

        private void ZetNieuwBouwObjectType(BouwObjectType bot)
        {
            ZoekTekstLabel = "" + bot.Naam + " zoeken";
            NieuwBouwObjectTekst = "Nieuw(e) " + bot.Naam;
        }

        public ObservableCollection<BouwObjectViewModel> AlleBouwObjecten { get { return m_Observer.ObservableCollection; } }

        public PopulariteitViewModel FilterStatus { get { return m_FilterStatus; } }
        private void OntvangZoekRequest(ZoekBouwObjectEvent ev)
        {
            // Part-object criteria belong to one type, so they are dropped when the mediator's
            // type has changed since the last request.
            if (m_CurrentSpec.bot != VulMediator.Instantie.BouwObjectType)
            {
                m_CurrentSpec.ResetDeelObjecten();
                m_CurrentSpec.bot = VulMediator.Instantie.BouwObjectType;
            }

            switch (ev.Type)
            {
                case ZoekBouwObjectEvent.ZoekType.ZoekFilter:
                    m_CurrentSpec.filter = ev.BouwObjectFilter;
                    break;
                case ZoekBouwObjectEvent.ZoekType.ZoekDeelObjectErbij:
                    // Copy before change keeps earlier snapshots intact; VerversDeelObjecten also
                    // turns a null list into an empty one so Add works.
                    m_CurrentSpec.VerversDeelObjecten();
                    m_CurrentSpec.deelobjecten.Add(ev.DeelObject);
                    break;
                case ZoekBouwObjectEvent.ZoekType.ZoekDeelObjectEraf:
                    m_CurrentSpec.VerversDeelObjecten();
                    m_CurrentSpec.deelobjecten.Remove(ev.DeelObject);
                    break;

                case ZoekBouwObjectEvent.ZoekType.BouwObjectStatus:
                    m_CurrentSpec.VerversStatussen();
                    m_CurrentSpec.statussen = ev.BouwObjectStatussen;
                    break;

                // Clears part objects and statuses and sets the text; the search itself is left to
                // the caller.
                case ZoekBouwObjectEvent.ZoekType.BlancoFilter:
                    m_CurrentSpec.ResetDeelObjecten();
                    m_CurrentSpec.ResetStatussen();
                    m_CurrentSpec.filter = ev.BouwObjectFilter;
                    break;
            }

            // Every type but BlancoFilter queues a snapshot, so later edits to m_CurrentSpec
            // cannot change a search already waiting in the throttle.
            if (ev.Type != ZoekBouwObjectEvent.ZoekType.BlancoFilter)
            {
                ZoekSpec copy = new ZoekSpec(m_CurrentSpec);
                m_ZoekEvents.OnNext(copy);
            }
        }

        private void Zoek(ZoekSpec spec)
        {
            m_Observer.MaxItems = 0;
            m_Observer.ObjectAction = (IObserver<Guid> observer) =>
            {
                // A filter that parses as a Guid is a direct lookup of one object rather than a
                // text search.
                var guid = Parse.ParseGuid( spec.filter );
                if( guid != Guid.Empty )
                {
                    var b = BouwObjectDiensten.ZoekViaGuid(guid);
                    // A Guid match is shown only when the object exists and has the mediator's
                    // current type.
                    if( b != null && b.BouwObjectType == VulMediator.Instantie.BouwObjectType)
                    {
                        observer.OnNext(guid);
                    }
                }
                else
                {
                    BouwObjectDiensten.GeefBouwObjectenGesorteerd(observer, spec.filter, spec.deelobjecten, spec.statussen, VulMediator.Instantie.BouwObjectType, false, true);
                }
            };
            // Each found id becomes a BouwObjectViewModel that is added to the end of the list.
            m_Observer.ConvertFunction = (Guid bo) => { return new BouwObjectViewModel(bo); };
            m_Observer.PostbackAction = (b) => { AlleBouwObjecten.Add(b); };
            m_Observer.Submit();
        }

        public RelayCommand FocusCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Does nothing while the mediator is already searching or nothing is chosen.
                    if (VulMediator.Instantie.Toestand != VulMediatorToestand.Zoeken)
                    {
                        // When the chosen item is already the mediator's object, the mediator is
                        // asked again directly; otherwise the chosen item is sent through the
                        // selection path.
                        if (m_GekozenBouwObject != null && m_GekozenBouwObject.BouwObject == VulMediator.Instantie.BouwObject)
                        {
                            VulMediator.Instantie.ZoekBouwObjecten(VulMediator.Instantie.BouwObjectType, m_GekozenBouwObject.BouwObject);
                        }
                        else if (m_GekozenBouwObject != null)
                        {
                            SelecteerBouwObjectAsync( m_GekozenBouwObject.DhBouwObjectId);
                        }
                    }
                });
            }
        }

        public string ZoekTekst
        {
            get
            {
                return _ZoekTekst;
            }

            set
            {
                ZetZoekTekst(value);

                const string cmmstring = "ZOEKCOMMANDO ";
                // Text of the form "ZOEKCOMMANDO x" with something after the prefix is run as a
                // command; the exact prefix alone is searched as plain text.
                if (_ZoekTekst != cmmstring && _ZoekTekst.StartsWith(cmmstring))
                {
                    var s = BouwObjectDiensten.ZoekCommando(_ZoekTekst.Substring(cmmstring.Length));
                    if (s != null)
                    {
                        MessageBox.Show(s);
                        // A command that returns a message shows it and stops, so it is neither
                        // stored as the last filter nor searched.
                        return;
                    }
                }
                // Stores the text per type abbreviation, which the mediator handler reads back
                // when this type is shown again.
                VullenConfiguratie.ZetLaatsteZoekFilter(VulMediator.Instantie.BouwObjectType.DhObjectType.Afkorting, value);
                OntvangZoekRequest(new ZoekBouwObjectEvent { BouwObjectFilter = value });
            }
        }

        private void ZetZoekTekst(string value)
        {
            _ZoekTekst = value;
            RaisePropertyChanged("ZoekTekst");
        }

        public string ZoekTekstLabel
        {
            get
            {
                return _ZoekTekstLabel;
            }
            set
            {
                _ZoekTekstLabel = value;
                RaisePropertyChanged("ZoekTekstLabel");
            }
        }

        public bool BouwObjectConsistent {
            get { return VulMediator.Instantie.BouwObjectToestand == MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent; }
        }

        private void SelecteerBouwObjectAsync(Guid bouwobjectGuid)
        {
            // Reads the chosen item on the object-document context, then hands it to the mediator
            // on the UI thread.
            Context.SubmitObjectDocumentOrNow(() =>
                {
                    var vm = m_GekozenBouwObject;
                    if( vm != null )
                    {
                        var bo = vm.BouwObject;
                        Context.SubmitUIPrio(DispatcherPriority.Normal, () => 
                        {
                            // If another item was chosen in the meantime, this older request is
                            // dropped.
                            if( m_GekozenBouwObject == vm )
                            {
                                VulMediator.Instantie.ZoekBouwObjecten(VulMediator.Instantie.BouwObjectType, bo);
                                RaisePropertyChanged("GekozenBouwObject");
                            }
                        });
                    }
                });
        }

        public bool KanImporteren
        {
            get
            {
                // KanImporteren, KanNieuw and KanZoeken share this rule: connected and not
                // creating a new object.
                return Toestand != VulMediatorToestand.NieuwBouwObject && VulMediator.IsVerbondenToestand(Toestand);
            }
        }
        public bool KanNieuw
        {
            get
            {
                return Toestand != VulMediatorToestand.NieuwBouwObject && VulMediator.IsVerbondenToestand(Toestand);
            }
        }

        public bool KanZoeken
        {
            get
            {
                return Toestand != VulMediatorToestand.NieuwBouwObject && VulMediator.IsVerbondenToestand(Toestand);
            }
        }

        public RelayCommand ImporteerCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (!KanNieuw)
                        return;

                    // Clipboard cells are joined line by line into one text.
                    var clipboardData = ClipboardHelper.ParseClipboardData();
                    var clipboard = new StringBuilder();
                    foreach( var x in clipboardData )
                    {
                        foreach( var y in x )
                        {
                            clipboard.AppendLine(y);
                        }
                    }

                    String d = clipboard.ToString();
                    List<BouwObject> bouwobjecten = new List<BouwObject>();

                    // Text that starts with "<" is read as XML; any other text goes to
                    // MaakSjabloonVanWuid.
                    if (d.StartsWith("<"))
                    {
                        bouwobjecten = BouwObjectDiensten.MaakSjabloonVanXml(d);
                    }
                    else
                    {
                        bouwobjecten = BouwObjectDiensten.MaakSjabloonVanWuid(d);
                    }

                    BouwObjectViewModel laatste = null;
                    // Names are recomputed for every imported object, but only those of the
                    // current type enter the list.
                    foreach (var bo in bouwobjecten)
                    {
                        bo.HerberekenNaam();
                        if (bo.BouwObjectType == VulMediator.Instantie.BouwObjectType)
                        {
                            var vm = new BouwObjectViewModel(((DhBasisObject)bo.DhBouwObject).ObjectId);
                            AlleBouwObjecten.Insert(0, vm);
                            // Each match goes to the top of the list while the first match is kept
                            // for selection: importing A then B gives the list B, A, ... with A
                            // chosen.
                            if (laatste == null)
                            {
                                laatste = vm;
                            }
                        }
                    }
                    // When no imported object has the current type, selection and mediator state
                    // stay unchanged.
                    if (laatste != null)
                    {
                        ZetGekozenBouwObject(laatste);
                        VulMediator.Instantie.ZoekBouwObjecten(VulMediator.Instantie.BouwObjectType, laatste.BouwObject);
                    }
                });
            }
        }
        public RelayCommand NieuwBouwObjectenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (!KanNieuw)
                        return;

                    ToonNieuwBouwObjectDialoogEvent msg = new ToonNieuwBouwObjectDialoogEvent();

                    // The dialog model is built on the object-document context; the message is
                    // sent and Laad called on the UI thread, in that order.
                    Context.SubmitObjectDocument(() =>
                    {
                        NieuwBouwObjectDialoogViewModel vm = JalviRix.ViewModel.Dialogen.NieuwBouwObjectDialoogViewModel.Maak(VulMediator.Instantie.BouwObjectType);
                        msg.ViewModel = vm;
                        vm.BouwObjectToegevoegd += bo => VoegNieuwBouwObjectToe(bo);
                        Context.SubmitUI(() =>
                        {
                            Context.Messenger.Send(msg);
                            vm.Laad();
                        });
                    });
                });
            }
        }

        private void NieuwBouwObjectGemaaktHandler(NieuwBouwObjectGemaaktEvent args)
        {
            VoegNieuwBouwObjectToe(args.BouwObject);
        }

        private void VoegNieuwBouwObjectToe(BouwObject bo)
        {
            // A null object is ignored; otherwise it goes to the top of the list, is chosen and is
            // opened in the mediator directly, not through the throttled selection.
            if (bo != null)
            {
                var vm = new BouwObjectViewModel(((DhBasisObject)bo.DhBouwObject).ObjectId);
                AlleBouwObjecten.Insert(0, vm);
                ZetGekozenBouwObject(vm);
                VulMediator.Instantie.ZoekBouwObjecten(VulMediator.Instantie.BouwObjectType, bo);
            }
        }

        public VulMediatorToestand Toestand
        {
            get
            {
                return VulMediator.Instantie.Toestand;
            }
        }

        public String NieuwBouwObjectTekst
        {
            get
            {
                return _NieuwBouwObjectTekst;
            }
            set
            {
                _NieuwBouwObjectTekst = value;
                RaisePropertyChanged("NieuwBouwObjectTekst");
            }
        }

        /// <summary>
        /// Sets the choice without a selection event; code that already tells the mediator itself
        /// uses this.
        /// </summary>
        private void ZetGekozenBouwObject(BouwObjectViewModel vm)
        {
            m_GekozenBouwObject = vm;
            RaisePropertyChanged("GekozenBouwObject");
        }
        public BouwObjectViewModel GekozenBouwObject
        {
            get { return m_GekozenBouwObject; }
            // Unlike ZetGekozenBouwObject, a non-null value set here also sends its id to the
            // throttled selection, which then opens it in the mediator.
            set
            {
                ZetGekozenBouwObject(value);
                if (value != null)
                {
                    m_GeselecteerdEvents.OnNext(value.DhBouwObjectId);
                }
            }
        }
    }
}
