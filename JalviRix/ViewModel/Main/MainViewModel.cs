/*
 * Drives the main window. At startup it picks a database path, closes any open connection,
 * recreates the child view models and opens the new connection, with LaadTekst used for progress
 * messages. The constructor subscribes to MediatorToestandEvent and registers the instance with
 * VulMediator. Each state change then either shuts the program down or replaces the matrix view
 * model for the current DeelObject or BouwObject. A matrix view model is built through
 * Context.SubmitObjectDocument and assigned through Context.SubmitUI, with the mediator's current
 * object checked on both sides so that a stale selection is dropped.
 */
using System;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using JalviRix.Support;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Matrix;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Main
{
    /// <summary>
    /// MainViewModel
    /// </summary>
    public class MainViewModel : VullenViewModelBase
    {

        #region Constructor

        public MainViewModel()
        {
            // Every mediator state change, including Afgesloten, arrives at
            // Instantie_ToestandGewijzigd.
            Context.Messenger.Register<MediatorToestandEvent>(this, Instantie_ToestandGewijzigd);

            VulMediator.Instantie.ZetMainViewModel(this);
        }
        #endregion //Constructor

        #region Private Members

        /// <summary>
        /// Set only through its property, so each change or reset to null notifies bindings.
        /// </summary>
        private BouwObjectMatrixViewModel m_ItemEigenschapMatrixViewModel;

        private DeelObjectEigenschappenMatrixViewModel m_DeelObjectEigenschappenMatrixViewModel;

        private FooterViewModel m_FooterViewModel;

        private bool m_DialoogActief = false;
        /// <summary>
        /// Loading progress value; a notification is raised only on an actual change.
        /// </summary>
        private double m_LaadWaarde = 0d;
        #endregion //Private Members

        #region Properties


        public BouwObjectMatrixViewModel ItemEigenschapMatrixViewModel
        {
            get => m_ItemEigenschapMatrixViewModel;
            private set
            {
                m_ItemEigenschapMatrixViewModel = value;
                RaisePropertyChanged(() => ItemEigenschapMatrixViewModel);
            }
        }

        public DeelObjectEigenschappenMatrixViewModel DeelObjectEigenschappenMatrixViewModel
        {
            get => m_DeelObjectEigenschappenMatrixViewModel;
            private set
            {
                m_DeelObjectEigenschappenMatrixViewModel = value;
                RaisePropertyChanged(() => DeelObjectEigenschappenMatrixViewModel);
            }
        }


        /// <summary>
        /// These four are replaced together by MaakNieuweViewModels each time a database is opened.
        /// </summary>
        public DetailViewModel DetailViewModel { get; private set; }
        public KoppelingenViewModel KoppelingenViewModel { get; private set; }
        public BouwObjectenViewModel ZoekViewModel { get; private set; }
        public HeaderViewModel HeaderViewModel { get; private set; }

        public FooterViewModel FooterViewModel
        {
            // Reads as null while the StatusBalk setting is off, although the instance is kept.
            // StatusBalkGewijzigd re-raises the notification so bindings follow a change of that
            // setting.
            get => DataVullenSettings.Default.StatusBalk ? m_FooterViewModel : null;
            private set => m_FooterViewModel = value;
        }

        /// <summary>
        /// Evaluated on each read, and true only while the mediator is in the KenmerkenVullen
        /// state.
        /// </summary>
        public bool MatrixFocus
        {
            get
            {
                // Geen back-manipulaties toestaan tijdens kenmerk vullen
                if(VulMediator.Instantie.Toestand == VulMediatorToestand.KenmerkenVullen)
                {
                    return true;
                }
                return false;
            }
        }

        public bool DialoogActief
        {
            get => m_DialoogActief;
            // Only an actual change notifies, and it notifies both this property and the derived
            // HoofdWindowActief.
            set
            {
                if (m_DialoogActief != value)
                {
                    m_DialoogActief = value;
                    RaisePropertyChanged("DialoogActief");
                    RaisePropertyChanged("HoofdWindowActief");
                }
            }
        }
        public bool HoofdWindowActief => !m_DialoogActief;

        /// <summary>
        /// Progress message, starting as "Opstarten". Unlike the other loading properties, every
        /// set notifies, including the null set by OpenDatabase once the connection is ready.
        /// </summary>
        private string _LaadTekst = "Opstarten";
        public string LaadTekst
        {
            get => _LaadTekst;
            set
            {
                _LaadTekst = value;
                RaisePropertyChanged("LaadTekst");
            }
        }


        public double LaadWaarde
        {
            get => m_LaadWaarde;
            set
            {
                if (m_LaadWaarde != value)
                {
                    m_LaadWaarde = value;
                    RaisePropertyChanged("LaadWaarde");
                }
            }
        }

        /// <summary>
        /// Starts true; notifies only on change.
        /// </summary>
        private bool m_LaadOneindig = true;

        public bool LaadOneindig
        {
            get => m_LaadOneindig;
            set
            {
                if (m_LaadOneindig != value)
                {
                    m_LaadOneindig = value;
                    RaisePropertyChanged("LaadOneindig");
                }
            }
        }

        private string _LaadButtonTekst;
        public string LaadButtonTekst
        {
            get
            {
                // Returns null while no command is set, so the text appears only together with a
                // command; for that reason the command setter also re-notifies this property.
                return _LaadButtonCommand == null ? null : _LaadButtonTekst;
            }
            set
            {
                _LaadButtonTekst = value;
                RaisePropertyChanged("LaadButtonTekst");
            }
        }
        private RelayCommand _LaadButtonCommand;
        public RelayCommand LaadButtonCommand
        {
            get => _LaadButtonCommand;
            set
            {
                _LaadButtonCommand = value;
                RaisePropertyChanged("LaadButtonCommand");
                RaisePropertyChanged("LaadButtonTekst");
            }
        }
        private string _currentState;
        public string CurrentState
        {
            get => _currentState;
            set
            {
                // Only a different value is stored and notified.
                if (value != _currentState)
                {
                    _currentState = value;
                    RaisePropertyChanged("CurrentState");
                }
            }
        }

        #endregion //Properties

        /// <summary>
        /// Cleans up each existing child view model before replacing it, then creates new ones,
        /// drops both matrix view models and notifies bindings once all new instances are in place.
        /// The KoppelingenViewModel comes from its main-view factory, so it follows mediator state
        /// changes.
        /// </summary>
        private void MaakNieuweViewModels()
        {
            // Destructor object in instantie
            if (HeaderViewModel != null)
            {
                HeaderViewModel.Cleanup();
            }
            if (FooterViewModel != null)
            {
                FooterViewModel.Cleanup();
            }
            if (ZoekViewModel != null)
            {
                ZoekViewModel.Cleanup();
            }
            if (KoppelingenViewModel != null)
            {
                KoppelingenViewModel.Cleanup();
            }
            if (DetailViewModel != null)
            {
                DetailViewModel.Cleanup();
            }

            // Nieuwe instanties bouw object info
            HeaderViewModel = new HeaderViewModel(this);
            FooterViewModel = new FooterViewModel(this);
            ZoekViewModel = new BouwObjectenViewModel();
            KoppelingenViewModel = ViewModel.Main.KoppelingenViewModel.MaakVoorMainView();
            DetailViewModel = new DetailViewModel();

            CleanupMatrix();

            // Properties gewijzigd
            RaisePropertyChanged("HeaderViewModel");
            RaisePropertyChanged("FooterViewModel");
            RaisePropertyChanged("ZoekViewModel");
            RaisePropertyChanged("KoppelingenViewModel");
            RaisePropertyChanged("DetailViewModel");
        }

        /// <summary>
        /// Each matrix view model is cleaned up and then set to null through its property setter,
        /// so bindings are told it is gone.
        /// </summary>
        private void CleanupMatrix()
        {
            if (ItemEigenschapMatrixViewModel != null)
            {
                ItemEigenschapMatrixViewModel.Cleanup();
                ItemEigenschapMatrixViewModel = null;
            }
            if (DeelObjectEigenschappenMatrixViewModel != null)
            {
                DeelObjectEigenschappenMatrixViewModel.Cleanup();
                DeelObjectEigenschappenMatrixViewModel = null;
            }
        }



        private void Instantie_ToestandGewijzigd(MediatorToestandEvent args)
        {
            // Afgesloten starts the shutdown and returns; every other state goes to the matrix
            // handling below.
            if (args.nieuw.Toestand == VulMediatorToestand.Afgesloten)
            {
                Action<string> MeldingActie = (string s) => LaadTekst = s;

                MeldingActie("Verbinding sluiten");
                // SluitProgrammaEvent is sent through the UI context only after SluitVerbinding
                // has returned inside the submitted work.
                Context.SubmitObjectDocument(() =>
                                  {
                                      DocumentDiensten.SluitVerbinding(MeldingActie); // wacht tot alles klaar is met afsluiten
                                      MeldingActie("Afsluiten programma");
                                      Context.SubmitUI(() =>
                                      {
                                          SluitProgrammaEvent msg = new SluitProgrammaEvent();
                                          Context.Messenger.Send(msg);
                                      }
                                          );
                                  }
                              );
                return;
            }
            // The view model is built only if the event's DeelObject is still the mediator's
            // current one. It is checked again before assignment on the UI side, so one built for
            // a selection that has since moved on is dropped.
            void deelObjectThread()
            {
                // Ook nu gaat het weer mis als we te snel klikken.
                // Zorg dat we naar de goede verwijzigen.
                if (args.nieuw.DeelObject == VulMediator.Instantie.DeelObject)
                {

                    DeelObjectEigenschappenMatrixViewModel vm = new DeelObjectEigenschappenMatrixViewModel(args.nieuw.DeelObject);
                    Context.SubmitUI(
                        () =>
                        {
                            if (vm.DeelObject == VulMediator.Instantie.DeelObject)
                            {
                                DeelObjectEigenschappenMatrixViewModel = vm;
                            }
                        }
                    );
                }
            }
            // Same double check as for the DeelObject matrix, but against the mediator's current
            // BouwObject.
            void bouwObjectThread()
            {
                // Ook nu gaat het weer mis als we te snel klikken.
                // Zorg dat we naar de goede verwijzigen.
                if (args.nieuw.BouwObject == VulMediator.Instantie.BouwObject)
                {
                    BouwObjectMatrixViewModel vm = new BouwObjectMatrixViewModel(args.nieuw.BouwObject);
                    Context.SubmitUI(
                        () =>
                        {
                            if (vm.BouwObject == VulMediator.Instantie.BouwObject)
                            {
                                ItemEigenschapMatrixViewModel = vm;
                            }
                        }
                    );
                }
            }

            // In the DeelObjectVullen state only the DeelObject matrix is considered, in every
            // other state only the BouwObject matrix. A rebuild happens only when no matrix exists
            // or it shows another object, so repeated events for the same object leave it in
            // place.
            if (args.nieuw.Toestand == VulMediatorToestand.DeelObjectVullen)
            {
                if (DeelObjectEigenschappenMatrixViewModel == null ||
                    DeelObjectEigenschappenMatrixViewModel.DeelObject != args.nieuw.DeelObject)
                {
                    // Both matrices are dropped, not just the one being replaced.
                    CleanupMatrix();    // Begeleider schonen

                    if (args.nieuw.DeelObject == null)
                    {
                        // Als er geen deelobject is dan ook niks tonen in het detail.
                        StuurMaakDetailLeeg();
                        return;
                    }
                    // Example: with DeelObject X shown, an event for Y cleans up both matrices,
                    // then a view model for Y is built and assigned only if Y is still current.
                    Context.SubmitObjectDocument(() => deelObjectThread());
                }
            }
            else if (ItemEigenschapMatrixViewModel == null ||
                     ItemEigenschapMatrixViewModel.BouwObject != args.nieuw.BouwObject)
            {
                CleanupMatrix();    // Begeleider schonen

                if (args.nieuw.BouwObject == null)
                {
                    StuurMaakDetailLeeg();
                    return;
                }
                Context.SubmitObjectDocument(() => bouwObjectThread());
            }
        }

        private static void StuurMaakDetailLeeg()
        {
            // Sent with no fields set on the event.
            ToonItemDetailsEvent args = new ToonItemDetailsEvent();
            Context.Messenger.Send(args);
        }

        /// <summary>
        /// Het UI is klaar, we kunnen verder gaan met het opzetten van het scherm en vullen van gegevens
        /// </summary>
        public void ViewReady()
        {
            // Returns at once in design mode, before any path lookup or dialog.
            if (IsInDesignMode)
            {
                // Be aware that this code runs every time you use the designer for this view or modify it.
                return; // Code safely ignored at runtime
            }

            // A forced path from VullenConfiguratie wins over the stored setting; pad is null only
            // when both are null.
            string pad = VullenConfiguratie.Opstarten_ForceerOpenModel ??
                         DataVullenSettings.Default.BouwDatabaseLokatie;

            // Passed down every startup path; a cancelled folder choice ends the application
            // through QuitApplication.
            Action FaalActie = () =>
            {
                // Sluit het programma
                Context.Messenger.Send(new QuitApplication());
            };

            // The folder dialog also appears when a path exists but Opstarten_ForceerSelecteerPad
            // is set. It then starts at that path, otherwise at an empty string.
            if (pad == null ||
                VullenConfiguratie.Opstarten_ForceerSelecteerPad)
            {
                // We kunnen geen databasepad vinden bij opstarten
                VraagDatabasePad(pad == null ? "" : pad, FaalActie);
            }
            else
            {
                OpenDatabase(pad, FaalActie);
            }
        }

        /// <summary>
        /// Vraag de gebruiker om een nieuwe pad-naam
        /// </summary>
        /// <param name="startPad"></param>
        public void VraagDatabasePad(string startPad, Action FaalActie)
        {
            // The answer comes back through Callback: a chosen folder is opened through the UI
            // context, and null calls FaalActie. OpenDatabase sends an invalid path back here, so
            // the user is asked again until a valid folder is chosen or the choice is cancelled.
            SelectFolderEvent args = new SelectFolderEvent();
            args.Callback = (string msg) =>
            {
                if (msg != null)
                {
                    Context.SubmitUI(
                                     () => OpenDatabase(msg, FaalActie)
                                     );
                }
                else
                {
                    // Keuze is niet gemaakt.
                    FaalActie();
                }
            };
            args.Titel = "Geef locatie van de te openen databaseset. Dit is de folder boven de ‘Data’ map. (veelal de map ‘de-enige-echte’)";
            args.Folder = startPad;
            Context.Messenger.Send(args);
        }

        private void MainViewModelEnter()
        {
        }

        /// <summary>
        /// An invalid path returns the user to the folder dialog, starting at that path, and a null
        /// path skips that check. Otherwise the work runs as a chain of callbacks. First the
        /// current database is closed. Then the child view models are recreated, the mediator is
        /// set to not connected and the new connection is made. Only in the connection's completion
        /// callback is the path stored and saved, the mediator set to connected and LaadTekst
        /// cleared.
        /// </summary>
        private void OpenDatabase(string pad, Action FaalActie)
        {
            if (pad != null && !DocumentDiensten.ControleerPad(pad))
            {
                // Op te geven pad niet geldig.
                VraagDatabasePad(pad, FaalActie);
                return;
            }
            Action<string> MeldingActie = (string s) => LaadTekst = s;

            // Programma reset
            MeldingActie("Sluiten huidige database");

            // Zal het opbouwscherm open zijn wordt dit ook gesloten.
            // Ook worden alle vensters die aan de doc gerelateerd zijn gesloten.

            DhBouwModel.SluitVerbinding(MeldingActie,

                                        // Hier doen we de creatie van een nieuwe verbinding
                                        () =>
                                        {
                                            MeldingActie("Starten programma modules");

                                            // Nieuwe instanties UI
                                            MaakNieuweViewModels();

                                            // Marked not connected before MaakVerbinding starts;
                                            // ZetVerbonden follows only in its completion
                                            // callback.
                                            VulMediator.Instantie.ZetNietVerbonden();

                                            DhBouwModel.MaakVerbinding(pad, MeldingActie, false,
                                                                       // Hier doen we de eigenlijke initialisatie
                                                                       // en melden we door naar de UI
                                                                       () =>
                                                                       {
                                                                           // The path is persisted only inside the completion
                                                                           // callback, after the connection has been made.
                                                                           DataVullenSettings.Default.BouwDatabaseLokatie = pad;
                                                                           VullenConfiguratie.Opslaan();

                                                                           VulMediator.Instantie.ZetVerbonden();
                                                                           MeldingActie(null);
                                                                           MainViewModelEnter();
                                                                       }
                                            );
                                        }
                                        );
        }

        /// <summary>
        /// Re-notifies FooterViewModel so that its getter re-reads the StatusBalk setting.
        /// </summary>
        public void StatusBalkGewijzigd()
        {
            RaisePropertyChanged("FooterViewModel");
        }
    }
}
