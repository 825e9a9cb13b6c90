/*
 * Drives the header bar. It mirrors VulMediator state into bindable flags, keeps a sorted list of
 * BouwObjectTypeViewModel entries with a selected index, and runs the save and maintenance
 * commands. Mediator messages arrive through the Messenger registrations made in the constructor
 * and only trigger property notifications or reselection. Picking an index pushes the chosen type
 * into VulMediator, while a mediator-driven selection writes the backing field directly so it does
 * not echo back. Saving and GroteSchoonmaak run as object-document submissions, and saving reports
 * progress through the LaadTekst and button properties of MainViewModel.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.ProductPagina;
using JalviRix.Support;

namespace JalviRix.ViewModel.Main
{
    public class HeaderViewModel : VullenViewModelBase
    {
        public MainViewModel m_MainViewModel;
        /// <summary>
        /// Caches a positive IsModelGewijzigd answer. Once true, it stays true until ModelOpslaan
        /// clears it.
        /// </summary>
        private bool m_ModelGewijzigd = false;
        /// <summary>
        /// Returned by the callback handed to DocumentDiensten.Opslaan. The Stop command installed
        /// during saving sets it to false.
        /// </summary>
        private bool m_BlijfOpslaanProberen = false;
        private ObservableCollectionEx<BouwObjectTypeViewModel> _BouwObjectTypen;

        /// <summary>
        /// -1 means no type is selected; any other value is an index into BouwObjectTypen.
        /// </summary>
        private int m_GekozenBouwObjectTypeIndex = -1;

        public HeaderViewModel(MainViewModel vm)
        {
            BouwObjectTypen = new ObservableCollectionEx<BouwObjectTypeViewModel>();
            m_MainViewModel = vm;

            ModelOpslaanCommand = new RelayCommand(() =>
            {
                ModelOpslaan();
            });

            // Dirty messages only re-raise KanOpslaan; its getter then asks DocumentDiensten again
            // if no change has been cached yet.
            Context.Messenger.Register<DirtyEvent>(this, ev =>
            {
                RaisePropertyChanged("KanOpslaan");
            });

            Context.Messenger.Register<MediatorToestandEvent>(this, Mediator_ToestandGewijzigd_HeaderViewModel);
            Context.Messenger.Register<MediatorBouwObjectToestandEvent>(this, Mediator_BouwObjectToestandGewijzigd);

            ProductPaginaButtonZichtbaar = Context.ProductPaginaActief;
        }

        /// <summary>
        /// Ensures the type list is loaded, then finds the entry whose BouwObjectType matches bot.
        /// It writes the index into the field rather than the property, so
        /// VulMediator.ZetBouwObjectType is not called again for a selection that came from the
        /// mediator. If bot is not in the list, the previous index is kept.
        /// </summary>
        public void Mediator_SelecteerBOT(BouwObjectType bot)
        {
            LaadDeelObjectTypen();
            BouwObjectTypeViewModel vm = BouwObjectTypen.Where(viewmodel => viewmodel.BouwObjectType == bot).FirstOrDefault();
            if (vm != null)
            {
                int index = BouwObjectTypen.IndexOf(vm);
                m_GekozenBouwObjectTypeIndex = index;
                RaisePropertyChanged("GekozenBouwObjectTypeIndex");
            }
        }

        public void LaadDeelObjectTypen()
        {
            // Builds the list only while it is empty; later calls return without touching it.
            if (BouwObjectTypen.Count == 0)
            {
                var bots = SyveNexObjectDocument.Instantie.BouwObjectTypen;

                List<BouwObjectTypeViewModel> bouwobjecttypenvm = new List<BouwObjectTypeViewModel>();
                foreach (var bot in bots)
                {
                    BouwObjectTypeViewModel botvm = BouwObjectTypeViewModel.Maak(bot.DhObjectType);
                    bouwobjecttypenvm.Add(botvm);
                }

                // Sorts ascending by BOTVolgorde, so orders 3, 1, 2 end up as 1, 2, 3. List.Sort
                // is not stable, so entries with equal order may come out in either order.
                bouwobjecttypenvm.Sort((a, b) =>
                {
                    return a.BouwObjectType.BOTVolgorde().CompareTo(b.BouwObjectType.BOTVolgorde());
                });
                // Replacing the whole collection through the setter raises a single
                // BouwObjectTypen change instead of one per added item.
                BouwObjectTypen = new ObservableCollectionEx<BouwObjectTypeViewModel>(bouwobjecttypenvm);
            }
        }

        private void Mediator_BouwObjectToestandGewijzigd(MediatorBouwObjectToestandEvent args)
        {
            RaisePropertyChanged("BouwObjectConsistent");
        }

        public string MediatorToestand
        {
            get
            {
                return VulMediator.Instantie.Toestand.ToString();
            }
        }

        public bool BouwObjectConsistent
        {
            get
            {
                return VulMediator.Instantie.BouwObjectToestand == MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent;
            }
        }

        private void Mediator_ToestandGewijzigd_HeaderViewModel(MediatorToestandEvent args)
        {
            var start = System.DateTime.Now;
            // Only connected states that carry a BouwObjectType can change the selection.
            if (args.nieuw.BouwObjectType != null && args.nieuw.IsVerbondenToestand)
            {
                // Reselects when nothing is chosen yet or the chosen entry's type differs from the
                // new state's type. The short-circuit keeps the indexer from being read with -1.
                if (m_GekozenBouwObjectTypeIndex == -1 || BouwObjectTypen[m_GekozenBouwObjectTypeIndex].BouwObjectType != args.nieuw.BouwObjectType)
                {
                    Mediator_SelecteerBOT(args.nieuw.BouwObjectType);
                }
            }

            // OpslaanTekst is re-raised only when at least one side of the transition is not
            // connected, for example connected to not connected. Moves between two connected
            // states skip it.
            bool beideToestandenVerbonden = args.oud.IsVerbondenToestand && args.nieuw.IsVerbondenToestand;
            if (!beideToestandenVerbonden)
            {
                RaisePropertyChanged("OpslaanTekst");
            }
            RaisePropertyChanged("KanTypeWijzigen");
            Context.Time(start, "Mediator_ToestandGewijzigd_HeaderViewModel");
        }

        public VulMediatorToestand Toestand
        {
            get { return VulMediator.Instantie.Toestand; }
        }

        public bool KanOpslaan
        {
            get
            {
                // Saving needs a connected mediator state; otherwise false is returned without
                // asking DocumentDiensten.
                bool magOpslaan = VulMediator.IsVerbondenToestand(Toestand);
                if (!magOpslaan)
                {
                    return false;
                }

                // DocumentDiensten.IsModelGewijzigd is queried only while no change is cached, so
                // repeated binding reads after the first true answer do no extra work.
                if (!m_ModelGewijzigd)
                {
                    m_ModelGewijzigd = DocumentDiensten.IsModelGewijzigd();
                }
                return m_ModelGewijzigd;
            }
        }

        /// <summary>
        /// Gebruiker actie
        /// </summary>
        public void ModelOpslaan()
        {
            // Clearing the cached flag first makes KanOpslaan ask DocumentDiensten afresh when it
            // is re-raised at the end of the save.
            m_ModelGewijzigd = false;
            m_BlijfOpslaanProberen = true;
            // This text is visible only until the submitted action starts, which then replaces it.
            m_MainViewModel.LaadTekst = "Opslaan database voorbereiden (wachtrij)";
            Context.SubmitObjectDocument(() =>
            {
                m_MainViewModel.LaadTekst = "Opslaan database voorbereiden";
                m_MainViewModel.LaadButtonTekst = "Stop lock verkrijgen";
                m_MainViewModel.LaadButtonCommand = new RelayCommand(() =>
                {
                    m_BlijfOpslaanProberen = false;
                });
                // Opslaan receives two callbacks: one returning m_BlijfOpslaanProberen, which the
                // Stop button clears, and one forwarding status strings to LaadTekst.
                DocumentDiensten.Opslaan(() =>
                {
                    return m_BlijfOpslaanProberen;
                }, (s) =>
                {
                    m_MainViewModel.LaadTekst = s;
                });
                // After Opslaan returns, the UI submission clears the loading texts and the button
                // command, then re-raises KanOpslaan.
                Context.SubmitUI(() =>
                {
                    m_MainViewModel.LaadTekst = null;
                    m_MainViewModel.LaadButtonTekst = null;
                    m_MainViewModel.LaadButtonCommand = null;
                    RaisePropertyChanged("KanOpslaan");
                });
            });
        }

        public bool KanTypeWijzigen
        {
            get
            {
                // Type changes are allowed in every connected state except NieuwBouwObject.
                return Toestand != VulMediatorToestand.NieuwBouwObject && VulMediator.IsVerbondenToestand(Toestand);
            }
        }

        public ObservableCollectionEx<BouwObjectTypeViewModel> BouwObjectTypen
        {
            get { return _BouwObjectTypen; }
            private set
            {
                _BouwObjectTypen = value;
                RaisePropertyChanged("BouwObjectTypen");
            }
        }

        public int GekozenBouwObjectTypeIndex
        {
            get { return m_GekozenBouwObjectTypeIndex; }
            set
            {
                // Every set notifies, including -1, but only a real index forwards the chosen type
                // to VulMediator. That is how a pick made in the header reaches the mediator.
                m_GekozenBouwObjectTypeIndex = value;
                RaisePropertyChanged("GekozenBouwObjectTypeIndex");
                if (value != -1)
                {
                    VulMediator.Instantie.ZetBouwObjectType(BouwObjectTypen[m_GekozenBouwObjectTypeIndex].BouwObjectType);
                }
            }
        }

        public RelayCommand DoorrekenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Flips a global flag on Context and re-raises only DoorrekenTekst, whose text
                    // describes the action the next click will take.
                    Context.Doorrekenen = !Context.Doorrekenen;
                    RaisePropertyChanged("DoorrekenTekst");
                });
            }
        }

        public RelayCommand StartStacktraceCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Context.Messenger.Send<StartStacktrace>(new StartStacktrace());
                });
            }
        }

        public bool ProductPaginaButtonZichtbaar { get; private set; }

        public RelayCommand RegelgevingBeherenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ProductPaginaViewModel vm = ProductPaginaViewModel.MaakProductPaginaViewModel(ProductPaginaDiensten.OperatieMode.Regelgeving);
                    ToonDialoogEvent.Stuur("ProductPagina", "Regelgeving productpagina", vm);
                });
            }
        }

        public RelayCommand ProductPaginaBeherenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ProductPaginaViewModel vm = ProductPaginaViewModel.MaakProductPaginaViewModel(ProductPaginaDiensten.OperatieMode.Bedrijven);
                    ToonDialoogEvent.Stuur("ProductPagina", "Productpagina", vm);
                });
            }
        }

        public string DoorrekenTekst
        {
            get
            {
                if (Context.Doorrekenen)
                {
                    return "Stop tijdelijk met methoden doorrekenen";
                }
                return "Ga weer verder met methoden doorrekenen";
            }
        }

        public RelayCommand ModelOpslaanCommand { get; private set; }

        public RelayCommand ModelLadenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    m_MainViewModel.VraagDatabasePad("", () =>
                    {
                    });
                });
            }
        }

        public RelayCommand BeheerDialoogCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    BeheerDialoogEvent msg = new BeheerDialoogEvent();
                    msg.DataContext = BeheerDialoogViewModel.MaakVoorBeheer();
                    Context.Messenger.Send(msg);
                });
            }
        }
        
        public RelayCommand InstellingenWijzigenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    var vm = InstellingenDialoogViewModel.Maak(m_MainViewModel);
                    ToonDialoogEvent.Stuur("Instellingen", "Instellingen wijzigen", vm);          
                });
            }
        }

        public RelayCommand GroteSchoonmaakCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The work goes through the same object-document submission as saving, not
                    // directly on the command's thread.
                    Context.SubmitObjectDocument(() =>
                    {
                        int antwReduceerKenmerkenAantal, antwReduceerMutatieAantal;
                        double antwDatabaseReductiePercentage;
                        DocumentDiensten.GroteSchoonmaak(out antwReduceerKenmerkenAantal,
                            out antwReduceerMutatieAantal, out antwDatabaseReductiePercentage, true, true);
                    });
                });
            }
        }

        /// <summary>
        /// Recomputed on every read from the current database location. It is re-raised on mediator
        /// transitions that involve a state that is not connected.
        /// </summary>
        public string OpslaanTekst { get { return "Opslaan " + DocumentDiensten.GeefDatabaseLokatie(); } }
    }
}
