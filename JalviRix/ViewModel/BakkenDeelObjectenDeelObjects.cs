/*
 * Presents the deelobjecten of one DeelObjectType as a tree of view models and handles searching,
 * sticky marking, duplication and report generation for that tree. DeelObjectTypeBakViewModel
 * fills its root collection through a VullenObserverBase, whose PostbackAction receives
 * DeelObjectTypeBakDeelObjectViewModel nodes; each node builds view models for all its descendants
 * when it is constructed. Search text typed into ZoekString goes into a Reactive subject, is
 * throttled, and then runs Filter or FilterGuid down every root, which set IsExpanded, IsVerborgen
 * and IsSelected on each node. Every node holds its owning bak view model and calls it back for
 * sticky changes, duplication and selection. Long work runs through Context.SubmitObjectDocument,
 * and UI updates come back through Context.SubmitUI.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Main;
using DhObject;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Threading;

namespace JalviRix.ViewModel
{
    /// <summary>
    /// One node in the bak tree, wrapping a single DeelObject. Children are held in Kinderen, and
    /// the parent is kept in m_Ouder. Search state is held in IsExpanded, IsVerborgen, IsSelected
    /// and IsSticky.
    /// </summary>
    public class DeelObjectTypeBakDeelObjectViewModel : VullenViewModelBase
    {
        DeelObject m_do = null;
        /// <summary>
        /// The owning bak. It decides dialog mode, receives sticky changes and duplication
        /// requests, and gives access to the KoppelingenViewModel that is told about selection.
        /// </summary>
        DeelObjectTypeBakViewModel m_BakViewModel;
        /// <summary>
        /// The parent node, or null for a root.
        /// </summary>
        DeelObjectTypeBakDeelObjectViewModel m_Ouder;

        public DeelObjectTypeBakDeelObjectViewModel(DeelObjectTypeBakViewModel BakViewModel, DeelObjectTypeBakDeelObjectViewModel ouder, DeelObject deelobject)
        {
            m_do = deelobject;
            m_BakViewModel = BakViewModel;
            m_Ouder = ouder;

            // The subtree is built at construction time, one view model per child with this node
            // as parent, so a root built here covers its whole hierarchy. Later additions go
            // through VoegDeelObjectToe instead.
            var krt = from DeelObject child in deelobject.Kinderen
                      select new DeelObjectTypeBakDeelObjectViewModel(m_BakViewModel, this, child);

            this.Kinderen = new ObservableCollectionEx<DeelObjectTypeBakDeelObjectViewModel>(krt);
        }

        /// <summary>
        /// Builds the context menu. It returns null rather than an empty list when the bak is shown
        /// in a dialog. The list overview entries appear only when BeheerFunctieActief is set, and
        /// the delete entry only when ProgrammeurFunctieActief is set, so a plain user gets just
        /// the rename item.
        /// </summary>
        public override List<MenuItem> MijnMenuOpties()
        {
            if (m_BakViewModel.IsDialoog)
                return null;

            List<MenuItem> menu = new List<MenuItem>();
            menu.Add(new Gedeeld.MenuItem("Wijzig naam / taalregel") { Command = WijzigAlgemeenObjectCommand });
            if (BeheerFunctieActief)
            {
                menu.Add(new Gedeeld.MenuItem("Maak waarden overzicht lijst") { Command = MaakOverzichtLijstCommand });
                menu.Add(new Gedeeld.MenuItem("Maak waarden overzicht lijst (methodes doorrekenen)") { Command = MaakOverzichtLijstMetRekenenCommand });
                menu.Add(new Gedeeld.MenuItem("Maak waarden overzicht lijst voor deze hele bak") { Command = MaakOverzichtTotaalLijstCommand });
                menu.Add(new Gedeeld.MenuItem("Maak waarden overzicht lijst voor deze hele bak (methodes doorrekenen)") { Command = MaakOverzichtTotaalLijstMetRekenenCommand });
            }
            if (ProgrammeurFunctieActief)
            {
                menu.Add(new Gedeeld.MenuItem("(BEHEER, GEVAARLIJK) Verwijder deelobject + kinderen") { Command = VerwijderDeelObjectEnKinderenCommand });
            }
            return menu;
        }


        /// <summary>
        /// Works depth first, children before the node itself. Every node in the subtree is
        /// unhidden and set to the same expand state. FilterGuid passes false so a matched node
        /// becomes visible with its subtree collapsed; Filter passes true so a matched node shows
        /// its whole subtree open.
        /// </summary>
        public void ZetAllesZichtbaar(bool expand)
        {
            foreach (var child in Kinderen)
                child.ZetAllesZichtbaar(expand);

            this.IsExpanded = expand;
            this.IsVerborgen = false;
        }

  
        /// <summary>
        /// Returns true when this node or any descendant is sticky. It stops at the first hit.
        /// CollapseHeleBak uses it to leave roots that hold a sticky node untouched.
        /// </summary>
        public bool Check_Sticky()
        {
            if (this.IsSticky)
                return true;

            foreach (var child in this.Kinderen)
            {
                if (child.Check_Sticky())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike ZetAllesZichtbaar, this touches only this node. Its children keep their own
        /// expand and hidden state.
        /// </summary>
        public void Collapse(bool Collapse)
        {
            this.IsExpanded = Collapse;
            this.IsVerborgen = false;
        }

        public DeelObject.DeelObjectStatus DeelObjectFilterStatus
        {
            get
            {
                return m_do.GeefDeelObjectStatus();
            }
        }

        /// <summary>
        /// Searches this subtree for the node whose DeelObject has the given id. The matched node
        /// is selected, which through the IsSelected setter also informs the KoppelingenViewModel.
        /// Ancestors of a match are expanded, and every subtree without a match is collapsed and
        /// hidden.
        /// </summary>
        public bool FilterGuid(Guid guid)
        {
            if (this.GeefDeelObject().ObjectId == guid)
            {
                ZetAllesZichtbaar(false);
                this.IsSelected = true;
                return true;
            }

            bool subfound = false;

            // The loop does not stop at the first hit. Each child must be visited so that siblings
            // without a match get hidden too.
            foreach (var child in Kinderen)
            {
                if (child.FilterGuid(guid))
                    subfound = true;
            }

            if (subfound)
            {
                this.IsExpanded = true;
                this.IsVerborgen = false;
            }
            else
            {
                this.IsExpanded = false;
                this.IsVerborgen = true;
            }

            return subfound;
        }


        /// <summary>
        /// Matches against the displayed Naam, so the placeholders from Naam can be matched as text
        /// as well, and then against Synoniemen, both case-insensitively. An empty naam matches
        /// every node, because IndexOf of an empty string returns 0.
        /// </summary>
        public bool Filter(string naam, bool ZetEersteGeselecteerd)
        {
            bool found = this.Naam.IndexOf(naam, StringComparison.InvariantCultureIgnoreCase) >= 0;
            if (!found)
                found = this.Synoniemen.IndexOf(naam, StringComparison.InvariantCultureIgnoreCase) >= 0;

            // The "#cylebex" search term also matches any item whose CYLEBEX_goedgekeurd flag is true and
            // that has at least one of CYLEBEX_gebruiker, CYLEBEX_opmerking or CYLEBEX_datum filled in. This
            // is on top of the ordinary name and synonym match, so an item literally named "#cylebex"
            // also matches.
            if (naam.Equals("#cylebex", StringComparison.CurrentCultureIgnoreCase))
            {
                // The "goedgekeurd" value is cast to bool and the other two text values to string.
                // Each present value must therefore be of that type.
                var prop = m_do.DhDeelObject.Items["CYLEBEX_goedgekeurd"];
                if (prop != null && prop.Waarde != null && (bool)prop.Waarde == true)
                {
                    var g = m_do.DhDeelObject.Items["CYLEBEX_gebruiker"];
                    if(g != null && g.Waarde != null && !String.IsNullOrEmpty((string)g.Waarde))
                    {
                        found = true;
                    }
                    var o = m_do.DhDeelObject.Items["CYLEBEX_opmerking"];
                    if (o != null && o.Waarde != null && !String.IsNullOrEmpty((string)o.Waarde))
                    {
                        found = true;
                    }
                    var d = m_do.DhDeelObject.Items["CYLEBEX_datum"];
                    if(d != null && d.Waarde != null)
                    {
                        found = true;
                    }
                }
            }


            // A direct match opens the whole subtree below it and returns immediately, so
            // descendants are not filtered further.
            if (found)
            {
                if (ZetEersteGeselecteerd)
                    this.IsSelected = true;
                ZetAllesZichtbaar(true);
                return true;
            }

            // A sticky node counts as found even when neither it nor its children match, so it
            // stays visible and expanded during any search. Starting from true also means no child
            // of a sticky node gets selected.
            bool subfound = this.IsSticky;

            foreach (var child in Kinderen)
            {
                // Selection is passed on only until the first matching child. For example, with
                // children A (no match), B (match) and C (match), B gets ZetEersteGeselecteerd
                // true and C gets false.
                if (child.Filter(naam, ZetEersteGeselecteerd && !subfound))
                    subfound = true;
            }

            if (subfound)
            {
                this.IsExpanded = true;
                this.IsVerborgen = false;
            }
            else
            {
                this.IsExpanded = false;
                this.IsVerborgen = true;
            }

            return subfound;
        }


        /// <summary>
        /// Builds a new RelayCommand on every read, unlike the cached DupliceerCommand. This
        /// variant writes lists without running methods.
        /// </summary>
        public RelayCommand MaakOverzichtTotaalLijstCommand
        {
            get
            {
                return new RelayCommand(() => { MaakOverzichtTotaalLijst(false); });
            }
        }

        public RelayCommand VerwijderDeelObjectEnKinderenCommand
        {
            get
            {
                // The true argument is handed to DeelObjectDiensten.VerwijderDeelObject. The menu
                // text describes it as removing the children as well.
                return new RelayCommand(() => { DeelObjectDiensten.VerwijderDeelObject(this.GeefDeelObject(), true); });
            }
        }

        public RelayCommand MaakOverzichtTotaalLijstMetRekenenCommand
        {
            get
            {
                return new RelayCommand(() => { MaakOverzichtTotaalLijst(true); });
            }
        }

        /// <summary>
        /// Writes one list file per deelobject of the whole bak, not just this node's subtree, into
        /// a folder the user picks. The work is wrapped in an action on a BeheerDialoogEvent and
        /// sent through the messenger. Collecting and writing run inside SubmitObjectDocument, the
        /// done message goes back through SubmitUI, and progress is reported through pi.
        /// </summary>
        void MaakOverzichtTotaalLijst(bool rekenen)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "Geef de direcotry aan waar de lijsten moeten komen";
            dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The progress dialog's reporting interface is created here, before the event is
                // sent. The background action captures it together with the bak and the chosen
                // path.
                BeheerDialoogViewModel progressdlg = BeheerDialoogViewModel.MaakVoorVoortgang();

                var pi = progressdlg.MaakUIReporting();
                var m_bakken = m_BakViewModel;

                var dlg = new BeheerDialoogEvent(); dlg.Titel = "Overzicht maken resultaat"; dlg.DataContext = progressdlg; dlg.BeheerActie = new Action
                    (
                    () =>
                    {
                        Context.SubmitObjectDocument(
                            () =>
                            {
                                List<DeelObject> deelobjecten = new List<DeelObject>();
                                VerzamelDeelObjecten(m_bakken.DeelObjecten, deelobjecten);
                                MaakOverzichtVanDeelObjectenInHierarchy(dialog.SelectedPath, deelobjecten, rekenen, pi);
                                Context.SubmitUI(
                                    () =>
                                    {
                                        MessageBox.Show("Klaar met genereren");
                                    }
                                );
                            }
                        );
                    }
                    );
                Context.Messenger.Send<BeheerDialoogEvent>(dlg);
            }
        }

        /// <summary>
        /// Flattens the tree in pre-order into deelobjecten. For example, root R with children A
        /// (which has child A1) and B yields R, A, A1, B. Hidden nodes are included as well.
        /// </summary>
        public void VerzamelDeelObjecten(ObservableCollection<DeelObjectTypeBakDeelObjectViewModel> bak, List<DeelObject> deelobjecten)
        {
            foreach (var deelobject in bak)
            {
                var d = deelobject.GeefDeelObject();
                deelobjecten.Add(d);
                VerzamelDeelObjecten(deelobject.Kinderen, deelobjecten);
            }
        }

        /// <summary>
        /// Walks the flat list in order and writes one list file per deelobject. The total on the
        /// progress helper is set first, so each AantalVerwerkt(1) advances it by one object.
        /// </summary>
        private static void MaakOverzichtVanDeelObjectenInHierarchy(string directory, List<DeelObject> deelobjecten, bool rekenen, BeheerDiensten.BeheerResultaat reportingInterface)
        {
            var pi = BeheerDiensten.BeheerResultaatHelper.Maak(reportingInterface);
            pi.ZetTotaalAantal(deelobjecten.Count);

            var GewenstObject = true;

            foreach (var deelobject in deelobjecten)
            {
                if (deelobject.Naam == "brandrooster")
                    GewenstObject = true;

                if (GewenstObject)
                {
                    // The file name is the name with slashes and other characters that are invalid
                    // in file names replaced, then the id, for example
                    // "a/b" with id G gives "a_b_G.txt". The id keeps duplicate names apart.
                    RapportageDiensten.MaakDeelobjectEBOLijst(directory + @"\" + string.Join("_", deelobject.Naam.Replace('/', '_').Replace('\\', '_').Split(System.IO.Path.GetInvalidFileNameChars())) + "_" + deelobject.ObjectId.ToString() + ".txt", deelobject, rekenen, () => { return true; });
                    Console.WriteLine("Verwerkt " + deelobject.Naam);
                    pi.LogInfo("VERWERKT", deelobject.Naam, "");
                    int unloaddeelObjectten;
                    int unloadObjecten;
                    double memoryVrij;
                    // A cleanup runs after every object while the loop is still running. The
                    // unload counts and freed memory it returns are not used.
                    DocumentDiensten.GroteSchoonmaak(out unloaddeelObjectten, out unloadObjecten, out memoryVrij, false, false);
                    pi.AantalVerwerkt(1);
                }
            }
        }

        public RelayCommand MaakOverzichtLijstCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MaakOverzichtLijst(false);
                });
            }
        }

        /// <summary>
        /// Writes the list for this node's DeelObject alone to a file the user picks. Generation
        /// runs through SubmitObjectDocument, and the done message is posted back with SubmitUI. If
        /// the dialog is cancelled, nothing happens.
        /// </summary>
        void MaakOverzichtLijst(bool rekenen)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Context.SubmitObjectDocument(() =>
                {
                    RapportageDiensten.MaakDeelobjectEBOLijst(dialog.FileName, this.GeefDeelObject(), rekenen, () => { return true; });
                    Context.SubmitUI(
                        () =>
                        {
                            MessageBox.Show("Klaar met genereren");
                        }
                    );
                }
                );
            }
        }

        public RelayCommand MaakOverzichtLijstMetRekenenCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    MaakOverzichtLijst(true);
                });
            }
        }

        public RelayCommand WijzigAlgemeenObjectCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Opens the definition editor for this DeelObject by sending an event.
                    // Whatever view listens for WijzigObjectDefinitieEvent shows the editor; this
                    // command only builds the ObjectDefinitieViewModel.
                    var wodmsg = new WijzigObjectDefinitieEvent(ObjectDefinitieViewModel.Maak(m_do, null), "Deelobject");
                    Context.Messenger.Send<WijzigObjectDefinitieEvent>(wodmsg);
                }
                );
            }
        }

        #region Commands

        RelayCommand _DupliceerCommand;
        public RelayCommand DupliceerCommand
        {
            get
            {
                // Created once and cached. The duplication runs through SubmitObjectDocument, and
                // the bak puts the new node in the tree on the UI thread.
                if (_DupliceerCommand == null)
                    _DupliceerCommand = new RelayCommand(() => { Context.SubmitObjectDocument(() => { m_BakViewModel.DupliceerDeelObject(this); }); });
                return _DupliceerCommand;
            }
        }
        #endregion

        #region Properties

        bool _IsSelected = false;
        public bool IsSelected
        {
            get { return _IsSelected; }
            // Every write raises PropertyChanged, even when the value is unchanged. Setting true,
            // including from Filter and FilterGuid, also passes this DeelObject to the
            // KoppelingenViewModel; setting false does not clear it there.
            set
            {
                _IsSelected = value;
                this.RaisePropertyChanged("IsSelected");
                if (value)
                    this.m_BakViewModel.BouwObjectDeelObjectTypeViewModel.KoppelingenViewModel.ZetGekozenDeelObject(this.m_do);
            }
        }
        bool _IsVerborgen = false;
        public bool IsVerborgen
        {
            get { return _IsVerborgen; }
            set
            {
                _IsVerborgen = value;
                this.RaisePropertyChanged("IsVerborgen");
            }
        }
        bool _IsSticky = false;
        public bool IsSticky
        {
            get { return _IsSticky; }
            set
            {
                // The change check keeps a repeated write from sending a second add or remove
                // event through StickyWijziging.
                if (_IsSticky != value)
                {
                    _IsSticky = value;
                    this.RaisePropertyChanged("IsSticky");
                    m_BakViewModel.StickyWijziging(this, value);
                }
            }
        }

        /// <summary>
        /// Visits this node before its children, over the whole subtree, whether visible or not.
        /// </summary>
        public void VoorAlleDeelObjectenViewModels(Action<DeelObjectTypeBakDeelObjectViewModel> actie)
        {
            actie(this);
            foreach (var kind in Kinderen)
            {
                kind.VoorAlleDeelObjectenViewModels(actie);
            }
        }

        public void EnableSticky(bool b)
        {
        }

        bool _IsStickyEnabled = true;
        /// <summary>
        /// Set on every node of the bak when the mediator state changes. It is true only while that
        /// state is Consistent.
        /// </summary>
        public bool IsStickyEnabled
        {
            get { return _IsStickyEnabled; }
            set
            {
                if (_IsStickyEnabled != value)
                {
                    _IsStickyEnabled = value;
                    this.RaisePropertyChanged("IsStickyEnabled");
                }
            }
        }
        bool _IsExpanded = false;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                _IsExpanded = value;
                this.RaisePropertyChanged("IsExpanded");
            }
        }

        public ObservableCollectionEx<DeelObjectTypeBakDeelObjectViewModel> Kinderen { get; set; }

        public DeelObject GeefDeelObject()
        {
            return m_do;
        }

        public override void Ververs()
        {
        }

        /// <summary>
        /// Never returns null. A null name gives "&lt;&lt;null&gt;&gt;", and an empty name or a
        /// single space gives "&lt;&lt;Leeg&gt;&gt;". This value is shown, used for sorting in
        /// VoegInLijst, and searched by Filter.
        /// </summary>
        public string Naam
        {
            get
            {
                if (m_do.NaamZonderTaalRegel == null)
                    return "<<null>>";
                if (m_do.NaamZonderTaalRegel.Length == 0 ||
                    (m_do.NaamZonderTaalRegel.Length == 1 && m_do.NaamZonderTaalRegel[0] == ' '))
                    return "<<Leeg>>";
                return m_do.NaamZonderTaalRegel;
            }
        }

        public string Synoniemen
        {
            get
            {
                var s = m_do.Synoniemen;
                // Null becomes an empty string, so Filter can call IndexOf on it without a null
                // check.
                return s ?? "";
            }
        }

        public bool ToonSticky
        {
            get
            {
                return
                    !m_BakViewModel.IsDialoog;
            }
        }

        #endregion

        /// <summary>
        /// Cleans up the whole subtree, this node first and then each child recursively.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            foreach (var kind in Kinderen)
                kind.Cleanup();
        }
    }

    /// <summary>
    /// Owns the root nodes for one DeelObjectType, the search pipeline, and the messenger
    /// registrations. Nodes created here get this instance as their bak.
    /// </summary>
    public class DeelObjectTypeBakViewModel : VullenViewModelBase
    {
        private DeelObjectTypeBakViewModel() { }

        public ObservableCollection<DeelObjectTypeBakDeelObjectViewModel> DeelObjecten
        {
            get
            {
                // The collection belongs to the observer, and its items are added through
                // PostbackAction, VoegDeelObjectToe and DupliceerDeelObject.
                return m_Observer.ObservableCollection;
            }
        }

        public bool IsDialoog { get; private set; }

        DeelObjectType m_dot;

        /// <summary>
        /// Supplies the root deelobjecten. Its ObjectAction, ConvertFunction and PostbackAction are
        /// set in the constructor before Submit starts it.
        /// </summary>
        VullenObserverBase<DeelObject, DeelObjectTypeBakDeelObjectViewModel> m_Observer = VullenObserverFactory.Maak<DeelObject, DeelObjectTypeBakDeelObjectViewModel>("deelobjectbak");

        public BouwObjectDeelObjectTypeViewModel BouwObjectDeelObjectTypeViewModel { get; private set; }


        /// <summary>
        /// False after any FilterBak call; ToonHeleBak resets it to true.
        /// </summary>
        bool m_AllesGetoond = true;
        /// <summary>
        /// Receives every ZoekString value; FilterBakEvents throttles it before filtering.
        /// </summary>
        Subject<String> m_ZoekStrings = new System.Reactive.Subjects.Subject<string>();
        /// <summary>
        /// The order matters: the observer callbacks and the search subscription are set up before
        /// m_Observer.Submit, so the first arrivals already meet a live pipeline.
        /// toonDeelobjectRootFilter is passed through to DeelObjectDiensten.GeefAlleDeelObjecten.
        /// </summary>
        public DeelObjectTypeBakViewModel(BouwObjectDeelObjectTypeViewModel vm, DeelObjectType dot, KoppelingenViewModelConfiguratie cfg, Func<string, bool> toonDeelobjectRootFilter)
        {
            this.BouwObjectDeelObjectTypeViewModel = vm;
            m_dot = dot;
            IsDialoog = cfg.IsDialoog;

            if (!cfg.IsDialoog)
            {
                // In dialog mode no new deelobjecten are added live, and the sticky enabled state
                // does not follow the mediator.
                Context.Messenger.Register<NieuwDeelObjectEvent>
                (this,
                (msg) => Context.SubmitUIPrioOrNow(DispatcherPriority.Normal, () => VoegDeelObjectToe(msg.DeelObject))
                );
            }

            this.FocusCommand = new RelayCommand<RoutedEventArgs>((e) => { FocusItem(e); });

            m_Observer.ObjectAction = (observer) => { DeelObjectDiensten.GeefAlleDeelObjecten(observer, m_dot, toonDeelobjectRootFilter); };

            m_Observer.ConvertFunction = (deelobject) => { return new DeelObjectTypeBakDeelObjectViewModel(this, null, deelobject); };

            m_Observer.PostbackAction = (b) =>
            {
                // Items arrive from the observer in the background after a search may already be
                // active. Applying the current search before adding keeps late arrivals consistent
                // with the rest of the tree. The same three-character threshold as FilterBakEvents
                // applies, text that parses as a Guid is an id search as in FilterBak, and a name
                // search does not change selection.
                if (_ZoekString.Length > 2)
                {
                    Guid id = JalviRix.Support.Parse.ParseGuid(_ZoekString);
                    if (id != Guid.Empty)
                        b.FilterGuid(id);
                    else
                        b.Filter(_ZoekString, false);
                }
                // Arriving roots are appended in arrival order, unlike VoegInLijst, which sorts by
                // name.
                DeelObjecten.Add(b);
            };

            FilterBakEvents();

            m_Observer.Submit();

            if (!cfg.IsDialoog)
            {
                Context.Messenger.Register<MediatorBouwObjectToestandEvent>(this,
                    (MediatorBouwObjectToestandEvent a) =>
                    {
                        bool enabled = (a.NieuweToestand == MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent);
                        VoorAlleDeelObjectenViewModels((model) => { model.IsStickyEnabled = enabled; });
                    }
                    );
            }
        }

        /// <summary>
        /// Inserts before the first item whose Naam compares greater than or equal to the new one,
        /// using a culture-sensitive string comparison. For example, [Anker, Deur] plus Balk puts
        /// Balk at index 1. The order holds only if the list is already sorted.
        /// </summary>
        private void VoegInLijst(IList<DeelObjectTypeBakDeelObjectViewModel> lijst, DeelObjectTypeBakDeelObjectViewModel vm)
        {
            // Alfabetisch..
            for (int i = 0; i < lijst.Count; i++)
            {
                if (lijst[i].Naam.CompareTo(vm.Naam) >= 0)
                {
                    lijst.Insert(i, vm);
                    return;
                }
            }
            lijst.Add(vm);
        }

        /// <summary>
        /// Handles a new deelobject announced by the messenger. Objects of another DeelObjectType
        /// are ignored. A child whose parent node is not in this tree is dropped.
        /// </summary>
        private void VoegDeelObjectToe(DeelObject deelObject)
        {
            if (this.m_dot == deelObject.DeelObjectType)
            {
                if (deelObject.Ouder == null)
                {
                    var f = new DeelObjectTypeBakDeelObjectViewModel(this, null, deelObject);
                    VoegInLijst(this.DeelObjecten, f);
                }
                else
                {
                    var f = ZoekDeelObject(deelObject.Ouder);
                    if (f == null)
                        return;
                    var d = new DeelObjectTypeBakDeelObjectViewModel(this, f, deelObject);
                    VoegInLijst(f.Kinderen, d);
                }
            }
        }

        /// <summary>
        /// Resolves a DeelObject to its node by first resolving its whole ancestor chain up to a
        /// root, then looking among that parent's children by reference. If any ancestor is
        /// missing, the result is null.
        /// </summary>
        private DeelObjectTypeBakDeelObjectViewModel ZoekDeelObject(DeelObject deelObject)
        {
            if (deelObject.Ouder != null)
            {
                var omk = ZoekDeelObject(deelObject.Ouder);
                if (omk == null)
                    return null;
                return omk.Kinderen.FirstOrDefault(v => v.GeefDeelObject() == deelObject);
            }
            else
            {
                return this.DeelObjecten.FirstOrDefault(v => v.GeefDeelObject() == deelObject);
            }
        }

        /// <summary>
        /// Throttle passes a value only after 250 ms with no newer one, so fast typing filters
        /// once, on the last text. Texts of three or more characters filter. Shorter texts reset
        /// with FilterBak(""), which matches every node, opens it and selects the first root. Only
        /// an empty text then collapses the roots that are not sticky.
        /// </summary>
        void FilterBakEvents()
        {
            m_ZoekStrings
                .Throttle(TimeSpan.FromMilliseconds(250))
                .SubscribeOn(Scheduler.Immediate)
                .Subscribe(
                    (s) => { 
                        Context.SubmitUIOrNow(
                            () => 
                            {
                                if (s.Length > 2)
                                {
                                    FilterBak(s);
                                }
                                else
                                {
                                    FilterBak("");
                                    if (s == "")
                                        CollapseHeleBak();
                                };
                            }
                            ); 
                    }
                    );
        
        }

        /// <summary>
        /// Runs only after a filter has been applied. It unhides every node with its subtree
        /// collapsed.
        /// </summary>
        void ToonHeleBak()
        {
            if (!m_AllesGetoond)
            {
                foreach (DeelObjectTypeBakDeelObjectViewModel deelObject in DeelObjecten)
                    deelObject.ZetAllesZichtbaar(false);
            }
            m_AllesGetoond = true;
        }

        void CollapseHeleBak()
        {
            foreach (DeelObjectTypeBakDeelObjectViewModel deelObject in DeelObjecten)
            {
                if (!deelObject.Check_Sticky())
                    deelObject.Collapse(false);
            }
        }

        /// <summary>
        /// Text that parses to a non-empty Guid is searched as an id, anything else as a name. The
        /// roots are copied to a list before filtering.
        /// </summary>
        void FilterBak(string ZoekString)
        {
            bool found = false;
            var deelobjecten = DeelObjecten.ToList();

            Guid value = JalviRix.Support.Parse.ParseGuid(ZoekString);
            foreach (DeelObjectTypeBakDeelObjectViewModel deelObject in deelobjecten)
            {
                if (value != Guid.Empty)
                {
                    found |= deelObject.FilterGuid(value);
                }
                else
                {
                    // !found passes selection only to the first root that matches. For example,
                    // with roots A (no match), B (match) and C (match), only B selects inside
                    // itself.
                    found |= deelObject.Filter(ZoekString, !found); // left to right, zodat eerste goede geselecteerd wordt..
                }
            }
            m_AllesGetoond = false;
        }


        String _ZoekString = "";
        public String ZoekString
        {
            get { return _ZoekString; }
            set
            {
                // The subject is fed before the field is written. PostbackAction reads the field
                // directly, so items that arrive later are filtered with the latest text without
                // waiting for the throttle.
                m_ZoekStrings.OnNext(value);
                _ZoekString = value;
            }
        }

     
        public HashSet<DeelObject> m_Sticky = new HashSet<DeelObject>();

        public void VoorAlleDeelObjectenViewModels(Action<DeelObjectTypeBakDeelObjectViewModel> actie)
        {
            foreach (DeelObjectTypeBakDeelObjectViewModel deelObject in DeelObjecten)
                deelObject.VoorAlleDeelObjectenViewModels(actie);
        }

        public void ZetStickyEnabled(bool b)
        {
            VoorAlleDeelObjectenViewModels((vm) => { vm.IsStickyEnabled = b; });
        }

        /// <summary>
        /// Cleans up every root subtree first and then stops the observer.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            if (this.DeelObjecten != null)
            {
                foreach (var deelobject in this.DeelObjecten)
                {
                    deelobject.Cleanup();
                }
            }
            m_Observer.Stop();
        }

        /// <summary>
        /// Bound through FocusCommand. It does nothing in dialog mode or while the mediator state
        /// is NieuwBouwObject. Otherwise it sends the first selected node's DeelObject to the
        /// mediator's detail view.
        /// </summary>
        void FocusItem(RoutedEventArgs e)
        {
            if (IsDialoog)
                return;

            DeelObjectTypeBakDeelObjectViewModel ouder;
            var vm = VindGeselecteerdDeelObject(this.DeelObjecten, out ouder);
            if (VulMediator.Instantie.Toestand != VulMediatorToestand.NieuwBouwObject)
            {
                if (vm != null)
                    VulMediator.Instantie.DeelObjectDetails(vm.GeefDeelObject());
            }
        }

        private DeelObjectTypeBakDeelObjectViewModel GeefGeselecteerdDeelObject(DeelObjectTypeBakDeelObjectViewModel models)
        {
            if (models.IsSelected)
                return models;
            else
                foreach (DeelObjectTypeBakDeelObjectViewModel submodel in models.Kinderen)
                {
                    if (submodel.IsSelected)
                        return submodel;
                }
            return null;
        }

        /// <summary>
        /// Depth first, it returns the first selected node. ouder ends up as its direct parent: the
        /// level that finds the match leaves ouder null, and the level just above fills in itself.
        /// For root R, child C and grandchild G selected, ouder is C; with C selected, ouder is R.
        /// </summary>
        private DeelObjectTypeBakDeelObjectViewModel VindGeselecteerdDeelObject(ObservableCollection<DeelObjectTypeBakDeelObjectViewModel> deelobjecten, out DeelObjectTypeBakDeelObjectViewModel ouder)
        {
            ouder = null;
            foreach (DeelObjectTypeBakDeelObjectViewModel d in deelobjecten)
            {
                if (d.IsSelected)
                    return d;
                var q = VindGeselecteerdDeelObject(d.Kinderen, out ouder);
                if (q != null)
                {
                    if (ouder == null)
                        ouder = d;
                    return q;
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as VindGeselecteerdDeelObject, but compares nodes by reference. ouder gets the
        /// direct parent, or stays null for a root or when the node is not found.
        /// </summary>
        private bool VindDeelObject(ObservableCollection<DeelObjectTypeBakDeelObjectViewModel> deelobjecten, DeelObjectTypeBakDeelObjectViewModel gezochtDeelObject, out DeelObjectTypeBakDeelObjectViewModel ouder)
        {
            ouder = null;
            foreach (DeelObjectTypeBakDeelObjectViewModel d in deelobjecten)
            {
                if (d == gezochtDeelObject)
                    return true;
                var q = VindDeelObject(d.Kinderen, gezochtDeelObject, out ouder);
                if (q)
                {
                    if (ouder == null)
                        ouder = d;
                    return q;
                }
            }
            return false;
        }

        #region Commands

        RelayCommand<RoutedEventArgs> _FocusCommand;
        public RelayCommand<RoutedEventArgs> FocusCommand
        {
            get
            {
                return _FocusCommand;
            }
            private set
            {
                _FocusCommand = value;
            }
        }

        #endregion

        #region Public Routines

        /// <summary>
        /// Runs from DupliceerCommand inside SubmitObjectDocument. The copy of the DeelObject and
        /// its view model are made there, and only the insertion goes through SubmitUI. The copy
        /// goes right after the original under the same parent; for example, an original at index 2
        /// gives the copy index 3.
        /// </summary>
        public void DupliceerDeelObject(DeelObjectTypeBakDeelObjectViewModel deelobject)
        {
            DeelObjectTypeBakDeelObjectViewModel ouder = null;
            this.VindDeelObject(this.DeelObjecten, deelobject, out ouder);

            JalviRix.BouwModel.DeelObject n = DeelObjectDiensten.DupliceerDeelObject(null, deelobject.GeefDeelObject(), ouder == null ? null : ouder.GeefDeelObject(), "<toegevoegd> ", true);
            DeelObjectTypeBakDeelObjectViewModel nieuwDeelObjectViewModel = new DeelObjectTypeBakDeelObjectViewModel(this, ouder, n);

            Context.SubmitUI(
                () =>
                {
                    if (ouder == null)
                    {
                        int index = DeelObjecten.IndexOf(deelobject);
                        DeelObjecten.Insert(index + 1, nieuwDeelObjectViewModel);
                    }
                    else
                    {
                        var i = ouder.Kinderen.IndexOf(deelobject);
                        ouder.Kinderen.Insert(i + 1, nieuwDeelObjectViewModel);
                    }
                }
                );
        }

        #endregion

        /// <summary>
        /// Turns a sticky change into a ZoekBouwObjectEvent that adds (true) or removes (false)
        /// this node's DeelObject. It is called only when IsSticky actually changes.
        /// </summary>
        internal void StickyWijziging(DeelObjectTypeBakDeelObjectViewModel vm, bool value)
        {
            ZoekBouwObjectEvent.ZoekType type;
            if (value)
                type = ZoekBouwObjectEvent.ZoekType.ZoekDeelObjectErbij;
            else
                type = ZoekBouwObjectEvent.ZoekType.ZoekDeelObjectEraf;
            var q = new ZoekBouwObjectEvent() { Type = type, DeelObject = vm.GeefDeelObject() };
            q.Send();
        }
    }
}
