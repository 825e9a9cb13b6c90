/*
 * Builds and keeps a list of BouwObjectDeelObjectTypeViewModel children, one per DeelObjectType of
 * the current BouwObjectType or of an explicit filter list, for three contexts: the main view, the
 * new-BouwObject dialog and the opbouw dialog. Each factory sets a
 * KoppelingenViewModelConfiguratie and the context fields. The dialog factories then build the
 * children at once. The main-view factory instead subscribes to MediatorToestandEvent, whose
 * messages reach ZetBouwObjectContext. Every rebuild cleans up the old children first. On each
 * BouwObjectDeelObjectenGewijzigdEvent, ControleerDeelObjecten checks that every child has a
 * coupled DeelObject and reports the result to the BouwObjectConsistent event or to VulMediator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Main
{
    /// <summary>
    /// Initialiseert KoppelingenViewModel-instantie die 
    /// weergeeft tot welke deelobjecten aan het bouwobject 
    /// wordt gekoppeld.
    /// </summary>
    public class KoppelingenViewModel : VullenViewModelBase
    {
        /// <summary>
        /// Passed to every child when UpdateDeelObjectTypen builds it; defaults to true, and only
        /// the opbouw factory sets it.
        /// </summary>
        private bool _ToonBakken = true;
        /// <summary>
        /// Set only by the opbouw factory and null otherwise; handed to each child as it is.
        /// </summary>
        private Dictionary<DeelObjectType, List<DeelObject>> m_MogelijkeDeelObjecten;
        /// <summary>
        /// Set only by the opbouw factory; handed to each child so it can report coupling changes.
        /// </summary>
        private Action<DeelObject> m_OnKoppelWijziging;


        /// <summary>
        /// Shared by all factories. It starts with no children and stores the optional type filter,
        /// where null means the BouwObjectType's own list is used. It subscribes to
        /// BouwObjectDeelObjectenGewijzigdEvent so the consistency check reruns on every such
        /// message.
        /// </summary>
        private KoppelingenViewModel(List<DeelObjectType> lijst)
        {
            DeelObjectTypen = null;
            DeelObjectTypeFilter = lijst;
            Context.Messenger.Register<BouwObjectDeelObjectenGewijzigdEvent>(this, msg => { ControleerDeelObjecten(); });
        }

        /// <summary>
        /// Maak KoppelingenViewModel instantie voor
        /// Main View getoond wordt met de huidige 
        /// selectie aan bouwobjecten.
        /// </summary>
        public static KoppelingenViewModel MaakVoorMainView()
        {
            // A null filter makes UpdateDeelObjectTypen take the DeelObjectTypen of the current
            // BouwObjectType.
            var ret = new KoppelingenViewModel(null);
            // Only the main-view instance follows the mediator; each state message sets the
            // BouwObject context and rebuilds the children when the BouwObjectType changes.
            Context.Messenger.Register<MediatorToestandEvent>(ret, ret.Mediator_ToestandGewijzigd_KoppelingenViewModel);

            ret.cfg = KoppelingenViewModelConfiguratie.MaakVoorMainView();

            // The global setting can only switch kenmerken on; a missing value or any number other
            // than 1 keeps what the configuration factory chose.
            string ns = VullenConfiguratie.HaalGlobaleInstellingOp("ToonKenmerkenInMainViewModel");
            if (ns != null && Convert.ToInt32(ns) == 1)
            {
                ret.cfg.ToonKenmerken = true;
            }

            return ret;

        }

        /// <summary>
        /// Maakt nieuwe KoppelingenViewModel voor Dialog NieuwBouwObject
        /// </summary>
        public static KoppelingenViewModel MaakVoorNieuwBouwObjectDialoog(BouwObject bo, List<DeelObjectType> lijst, bool toonLijst, Func<string, bool> toonDeelObjectBoom)
        {
            // The caller's list replaces the type's own DeelObjectTypen as the source of children,
            // and bo must be non-null because its BouwObjectType is read here.
            var ret = new KoppelingenViewModel(lijst)
            {
                cfg = KoppelingenViewModelConfiguratie.MaakVoorNieuwBouwObjectDialoog(toonLijst),
                m_HuidigBouwObject = bo,
                m_HuidigBouwObjectType = bo.BouwObjectType,
                m_DeelobjectRootFilter = toonDeelObjectBoom
            };

            // Built immediately because a dialog instance is not subscribed to mediator state
            // messages.
            ret.UpdateDeelObjectTypen();

            return ret;
        }

        internal static KoppelingenViewModel MaakVoorOpbouwDialoog(BouwObject bo, BouwObjectType bot, bool toonVerwijderde, Dictionary<DeelObjectType, List<DeelObject>> mogelijkeDeelObjecten, bool toonBakken, Action<DeelObject> onKoppelWijziging, bool toonKenmerken)
        {
            // Here the BouwObjectType is passed separately instead of being read from bo.
            var ret = new KoppelingenViewModel(null)
            {
                cfg = KoppelingenViewModelConfiguratie.MaakVoorOpbouwDialoog(toonVerwijderde, toonKenmerken),
                m_HuidigBouwObject = bo,
                m_HuidigBouwObjectType = bot,
                ToonBakken = toonBakken,
                m_OnKoppelWijziging = onKoppelWijziging,
                m_MogelijkeDeelObjecten = mogelijkeDeelObjecten
            };

            // Runs after the initializer so the children receive the chosen ToonBakken, callback
            // and candidate dictionary.
            ret.UpdateDeelObjectTypen();

            return ret;
        }

        #region Private Members
        private BouwObject m_HuidigBouwObject;
        private BouwObjectType m_HuidigBouwObjectType;
        /// <summary>
        /// When non-null, replaces m_HuidigBouwObjectType.DeelObjectTypen as the source list in
        /// UpdateDeelObjectTypen.
        /// </summary>
        private IList<DeelObjectType> DeelObjectTypeFilter;
        /// <summary>
        /// Set only by the new-BouwObject dialog factory and passed to each child.
        /// </summary>
        Func<string, bool> m_DeelobjectRootFilter;

        #endregion //Private Members

        #region Functies

        /// <summary>
        /// Consistent means every child has at least one coupled DeelObject, and the loop stops at
        /// the first empty child. Without a current BouwObject the result stays true. Example:
        /// children with 2, 0 and 1 coupled objects give false at the second child.
        /// </summary>
        private void ControleerDeelObjecten()
        {
            var consistent = true;

            if (m_HuidigBouwObject != null)
            {
                foreach (var child in DeelObjectTypen)
                {
                    if (child.GekoppeldeDeelObjecten.DeelObjecten.Count == 0)
                    {
                        consistent = false;
                        break;
                    }
                }
            }
            // Dialog instances report through BouwObjectConsistent. The main view instead sets the
            // mediator's BouwObject state to Consistent or DeelObjectSamenstellingInconsistent.
            if (cfg.IsDialoog)
            {
                if (BouwObjectConsistent != null)
                {
                    BouwObjectConsistent(consistent);
                }
            }
            else
            {
                VulMediator.Instantie.ZetBouwObjectToestand(consistent ? MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent : MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.DeelObjectSamenstellingInconsistent);
            }

        }

        #endregion //Functies

        #region Events

        public event Action<bool> BouwObjectConsistent;
        public event Action<DeelObject> SelectieGewijzigd;

        private void Mediator_ToestandGewijzigd_KoppelingenViewModel(MediatorToestandEvent args)
        {
            // Both the type and the object come from the new mediator state.
            ZetBouwObjectContext(args.nieuw.BouwObjectType, args.nieuw.BouwObject);
        }

        #endregion //Events

        #region Functies

        /// <summary>
        /// Only forwards the chosen DeelObject to SelectieGewijzigd subscribers; nothing is stored
        /// here.
        /// </summary>
        public void ZetGekozenDeelObject(DeelObject deelobject)
        {
            if (SelectieGewijzigd != null)
            {
                SelectieGewijzigd(deelobject);
            }
        }

        /// <summary>
        /// Changes the configuration and rebuilds all children, because the kenmerk type is
        /// filtered out only when the children are built.
        /// </summary>
        public void ZetKenmerkenBOT(bool aan)
        {
            cfg.ToonKenmerken = aan;
            UpdateDeelObjectTypen();
        }

        /// <summary>
        /// When bot differs from the stored type, the whole child list is rebuilt. With the same
        /// type, the existing children are kept and only pointed at the new BouwObject, which may
        /// be null.
        /// </summary>
        public void ZetBouwObjectContext(BouwObjectType bot, BouwObject bo)
        {
            m_HuidigBouwObject = bo;
            if (m_HuidigBouwObjectType != bot)
            {
                m_HuidigBouwObjectType = bot;
                UpdateDeelObjectTypen();
            }
            else
            {
                if (DeelObjectTypen != null)
                {
                    foreach (var child in DeelObjectTypen)
                    {
                        child.ZetBouwObject(bo);
                    }
                }
            }
        }

        #endregion //Functies

        #region Properties

        public bool ToonLijst => cfg.ToonLijst;

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public bool ToonBakken
        {
            get => _ToonBakken;
            private set
            {
                if (_ToonBakken != value)
                {
                    _ToonBakken = value;
                    RaisePropertyChanged("ToonBakken");
                }
            }
        }

        /// <summary>
        /// Verzameling met DeelObjectTypeViewModels
        /// </summary>
        public ObservableCollectionEx<BouwObjectDeelObjectTypeViewModel> DeelObjectTypen { get; private set; }

        /// <summary>
        /// Ruim alle childviewmodels op
        /// </summary>
        public override void Cleanup()
        {
            // The base cleanup runs first, then every current child is cleaned up.
            base.Cleanup();
            CleanupDeelObjectTypenViewModels();
        }

        /// <summary>
        /// Does nothing while DeelObjectTypen is null, for example before the first build.
        /// </summary>
        private void CleanupDeelObjectTypenViewModels()
        {
            if (DeelObjectTypen != null)
            {
                foreach (var child in DeelObjectTypen)
                {
                    child.Cleanup();
                }
            }
        }

        /// <summary>
        /// Werk alle deelobjecttypen bij na het aanpasssen buwobject
        /// </summary>
        public void UpdateDeelObjectTypen()
        {
            // The old children are cleaned up and the collection is set to null with a
            // notification first. Bindings therefore see an empty state, and the list stays null
            // when no BouwObjectType is set.
            CleanupDeelObjectTypenViewModels();
            DeelObjectTypen = null;
            RaisePropertyChanged("DeelObjectTypen");

            if (m_HuidigBouwObjectType != null)
            {
                // The list to use comes either from the override
                IList<DeelObjectType> deelObjectTypen = DeelObjectTypeFilter ?? 
                // Of uit de huidige opbouwspecificatie
                                                        m_HuidigBouwObjectType.DeelObjectTypen;

                // Each DeelObjectType becomes one child, except the type's KenmerkType, which is
                // left out unless cfg.ToonKenmerken is set. Example: types A, B and kenmerk type K
                // with ToonKenmerken false give children for A and B only.
                ReadOnlyCollection<BouwObjectDeelObjectTypeViewModel> deelObjectTypenViewModels = new ReadOnlyCollection<BouwObjectDeelObjectTypeViewModel>(
                    deelObjectTypen
                        .Where(child => cfg.ToonKenmerken || child != m_HuidigBouwObjectType.KenmerkType)
                        .Select(child => new BouwObjectDeelObjectTypeViewModel(this, m_HuidigBouwObject, child, cfg, m_MogelijkeDeelObjecten, ToonBakken, m_OnKoppelWijziging, m_DeelobjectRootFilter)).ToList()
                );
                DeelObjectTypen = new ObservableCollectionEx<BouwObjectDeelObjectTypeViewModel>(deelObjectTypenViewModels);

                // A second notification is needed because the property was already reported as
                // null above.
                RaisePropertyChanged("DeelObjectTypen");
            }
        }

        /// <summary>
        /// Maps each child's DeelObjectType to the list its GekoppeldeDeelObjecten returns. The
        /// indexer overwrites, so a repeated DeelObjectType keeps the last child's list.
        /// </summary>
        internal Dictionary<DeelObjectType, List<DeelObject>> GeefDeelObjecten()
        {
            Dictionary<DeelObjectType, List<DeelObject>> ret = new Dictionary<DeelObjectType, List<DeelObject>>();
            foreach (var child in DeelObjectTypen)
            {
                var dot = child.DeelObjectType;
                List<DeelObject> deelobjecten = child.GekoppeldeDeelObjecten.GeefDeelObjecten();
                ret[dot] = deelobjecten;
            }
            return ret;

        }

        /// <summary>
        /// The same instance is passed to every child built by UpdateDeelObjectTypen.
        /// </summary>
        public KoppelingenViewModelConfiguratie cfg { get; set; }

        #endregion //Properties
    }
}
