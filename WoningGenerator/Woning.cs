/*
 * Holds a building model as a tree of Gebouwbrokken, where each Gebouwmodule carries its own child
 * list, together with the configuration collections that belong to it, and reports changes through
 * INotifyPropertyChanged. Most collection setters follow one pattern: store the new reference, and
 * only if it differs from the old one attach handlers to it and raise PropertyChanged. Flat views
 * are built on demand by MapGebouwbrokken and then filtered by type; in Site mode the flat list is
 * built once and reused. Setting Typologieen rewrites the per-typology dictionaries of every part
 * and option, while GebouwdeelGroepen reconciles its name groups with the model on every read.
 */
namespace CylaZo.BlokDefinitie
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Common.Logging;
    using Dh3DViewer;
    using CylaZo.Dependencies;

    public partial class Woning : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Top-level parts of the model; modules inside it hold further levels, which the Alle...
        /// properties walk recursively.
        /// </summary>
        private ObservableCollection<Gebouwbrok> mGebouwbrokken;
        private ObservableCollection<Gebouwdeel> mGebouwdelen;
        private ObservableCollection<Gebouwdeel> mDetails;
        private ObservableCollection<CameraStandpunt> mCameraStandpunten;
        private ObservableCollection<ParameterMapping> mParameterMappings;
        private ObservableCollection<GebouwdeelGroep> mGebouwdeelGroepen;
        private ObservableCollection<Typologie> mTypologieen;
        private BijzondereReferenties mBijzondereReferenties;
        private ObservableCollection<MaterialisatieRegel> mMaterialisatieRegels;
        private Typologie mActieveTypologie;
        private bool mBPTHeeftUtiliteitFunctie;
        private bool mTransmissiesBerekenen;
        /// <summary>
        /// Keyed by a string; each value list gets its own change handler when the dictionary is
        /// assigned through AfbeeldVolgordes.
        /// </summary>
        private ObservableDictionary<string, ObservableCollection<AfbeeldInformatie>> mAfbeeldVolgordes;
        private ObservableDictionary<string, string> mTekeningVereisten;
        private ObservableCollection<VervangRegel> mSpiegelVervangRegels;
        private ObservableCollection<Weergave> mWeergaves;
        private ObservableCollection<KostenRegelHoofdstuk> mKostenHoofdstukken;
        private ObservableCollection<GebouwModelControle> mGebouwModelControles;
        private ObservableCollection<MateriaalSet> mMateriaalSets;
        private DependencyGraph mDependencyGraph;
        private ApplicatieModus mModus;
        private int mUpdateDiepte;
        /// <summary>
        /// Raised while the Typologieen setter rewrites per-typology dictionaries and lowered again
        /// before that setter raises PropertyChanged.
        /// </summary>
        private bool mBezigMetBatchUpdate;
        /// <summary>
        /// Flat list of all parts, filled only in Site mode by AlleGebouwbrokken and then returned
        /// as the same instance on later reads.
        /// </summary>
        private List<Gebouwbrok> mAllegebouwbrokkenCache;
        /// <summary>
        /// Static, so one set is shared by every Woning; exposed read-only through RALKleuren.
        /// </summary>
        private static MateriaalSet mRALKleuren;

        #endregion

        #region Public properties
        public static MateriaalSet RALKleuren
        {
            get
            {
                return Woning.mRALKleuren;
            }
        }

        public ObservableCollection<Gebouwbrok> Gebouwbrokken
        {
            get { return this.mGebouwbrokken; }
            // A value different from the current collection must be non-null, because handlers are
            // attached to it directly.
            set
            {
                var oudeCollectie = this.Gebouwbrokken;
                this.mGebouwbrokken = value;
                if (!ReferenceEquals(oudeCollectie, this.Gebouwbrokken))
                {
                    this.Gebouwbrokken.CollectionChanged += this.Gebouwbrokken_CollectionChanged;
                    this.AttachNotifier(this.Gebouwbrokken);
                    this.OnPropertyChanged("Gebouwbrokken");
                    // AlleGebouwdelen is derived from Gebouwbrokken, so bindings on it are told to
                    // refresh as well.
                    this.OnPropertyChanged("AlleGebouwdelen");
                }
            }
        }

        /// <summary>
        /// Outside Site mode the tree is walked again on every read and a new list is returned; in
        /// Site mode the first result is cached and later reads return that same list instance.
        /// </summary>
        public List<Gebouwbrok> AlleGebouwbrokken
        {
            get
            {
                if (this.mModus == ApplicatieModus.Site && this.mAllegebouwbrokkenCache != null)
                {
                    return this.mAllegebouwbrokkenCache;
                }
                // Identity map: collects every part at every depth, modules included, in the order
                // MapGebouwbrokken produces.
                var allegebouwbrokken = this.MapGebouwbrokken(brok => brok, this.Gebouwbrokken).ToList();
                if (this.mModus == ApplicatieModus.Site)
                {
                    this.mAllegebouwbrokkenCache = allegebouwbrokken;
                }
                return allegebouwbrokken;
            }
        }

        /// <summary>
        /// Each of these re-reads AlleGebouwbrokken and filters a fresh list by runtime type with
        /// OfType.
        /// </summary>
        public List<Gebouwdeel> AlleGebouwdelen => this.AlleGebouwbrokken.OfType<Gebouwdeel>().ToList();
        /// <summary>
        /// Keeps only parts with at least one option whose Functie.Naam is FunctieStatus.Geometrie;
        /// a part without options is left out.
        /// </summary>
        public List<Gebouwdeel> AlleGebouwdelenMetGeometrie => this.AlleGebouwdelen.Where(gebouwdeel => gebouwdeel.Opties.Any(optie => optie.Functie.Naam == FunctieStatus.Geometrie)).ToList();

        public List<Gebouwmodule> AlleGebouwmodules => this.AlleGebouwbrokken.OfType<Gebouwmodule>().ToList();

        public List<Materiaalbrok> AlleMateriaalBrokken => this.AlleGebouwbrokken.OfType<Materiaalbrok>().ToList();

        /// <summary>
        /// Applies f to each item of the given level first, then recurses into the children of each
        /// Gebouwmodule at that level. For [A, M(B, N(C))] the result is A, M, B, N, C: a module
        /// comes before its children, but its children come after all its siblings. The sequence is
        /// lazy and enumerates gebouwbrokken twice.
        /// </summary>
        private IEnumerable<T> MapGebouwbrokken<T>(Func<Gebouwbrok, T> f, IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            return gebouwbrokken.Select(gebouwbrok => f(gebouwbrok))
                                .Concat(gebouwbrokken.OfType<Gebouwmodule>().SelectMany(module => this.MapGebouwbrokken(f, module.Gebouwbrokken)));
        }

        /// <summary>
        /// ToList runs the iterator to its end, which is what lets GeefActieveGebouwdelen lower the
        /// cache level again.
        /// </summary>
        public List<Gebouwdeel> ActieveGebouwdelen => this.GeefActieveGebouwdelen(this.Gebouwbrokken).ToList();

        /// <summary>
        /// Iterator: a part is yielded when both the part and its active option are allowed; a part
        /// with no active option is skipped. A module that is not allowed hides its whole subtree.
        /// Parts of this level come before parts inside modules.
        /// </summary>
        private IEnumerable<Gebouwdeel> GeefActieveGebouwdelen(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            // Because this is an iterator, the level is raised on the first MoveNext, and the
            // matching VerlaagCacheNivo runs only once the sequence is enumerated to the end; each
            // nested call for a module raises and lowers its own level.
            this.mToegestaanCache.VerhoogCacheNivo();
            foreach (var g in gebouwbrokken.OfType<Gebouwdeel>())
            {
                // Or maps the first case of the IsToegestaan result to false and passes the
                // boolean of the second case through, so only a true answer admits the part.
                if (this.IsToegestaan(g, null).Or(_ => false, b => b))
                {
                    if (Keuzes.GeefActieveOptie(g) != null && this.IsToegestaan(Keuzes.GeefActieveOptie(g), null).Or(_ => false, b => b))
                    {
                        yield return g;
                    }
                }
            }
            //And continue with a recursive call to all Gebouwdelen of submodules that are allowed
            foreach (var module in gebouwbrokken.OfType<Gebouwmodule>().Where(module => this.IsToegestaan(module, null).Or(_ => false, b => b)))
            {
                foreach (var g in this.GeefActieveGebouwdelen(module.Gebouwbrokken))
                {
                    yield return g;
                }
            }
            this.mToegestaanCache.VerlaagCacheNivo();
        }

        /// <summary>
        /// Null when nothing matches; with several equal names the first in AlleGebouwbrokken order
        /// wins, so a top-level part beats one inside a module.
        /// </summary>
        public Gebouwbrok GeefGebouwbrok(string naam)
        {
            return this.GeefGebouwbrokken(naam).FirstOrDefault();
        }

        public List<Gebouwbrok> GeefGebouwbrokken(string naam)
        {
            // Names are compared ignoring case with invariant culture, so "Dak" and "DAK" both
            // match.
            return this.AlleGebouwbrokken.Where(gebouwbrok => gebouwbrok.Naam.Equals(naam, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Null returns the whole flat model. Otherwise the upward part adds the children of each
        /// ancestor from the direct parent up, then the top level; the downward part adds all
        /// descendants of the modules on the part's own level. For B in [A, M(B, N(C))], with M at
        /// the top and both flags set: B, N, then A, M, then C. The part itself is included through
        /// its parent's list.
        /// </summary>
        public IEnumerable<Gebouwbrok> GebouwbrokkenInScope(Gebouwbrok gebouwbrok, bool inclusiefBoven = true, bool inclusiefOnder = true)
        {
            if (gebouwbrok == null)
            {
                return this.AlleGebouwbrokken;
            }
            var inscope = new List<Gebouwbrok>();
            if (inclusiefBoven)
            {
                for (var parent = gebouwbrok.Parent; parent != null; parent = parent.Parent)
                {
                    // At the first step this adds the part's siblings, at the next step the
                    // parent's siblings, climbing one level each time.
                    inscope.AddRange(parent.Gebouwbrokken);
                }
                // The top level has no owning module, so the loop stops at a null Parent and the
                // top-level list is added separately.
                inscope.AddRange(this.Gebouwbrokken);
            }
            else
            {
                var gebouwbrokkenOpZelfdeNiveau = gebouwbrok.Parent == null ? this.Gebouwbrokken.ToList() : gebouwbrok.Parent.Gebouwbrokken.ToList();
                inscope.AddRange(gebouwbrokkenOpZelfdeNiveau);
            }
            if (inclusiefOnder)
            {
                var gebouwbrokkenOpZelfdeNiveau = gebouwbrok.Parent == null ? this.Gebouwbrokken : gebouwbrok.Parent.Gebouwbrokken;
                // Descends from every module on the same level, not only from the given part, and
                // leaves those modules themselves out because both branches above already added
                // that level.
                var gebouwbrokkenOnderGebouwbrok = gebouwbrokkenOpZelfdeNiveau.OfType<Gebouwmodule>().SelectMany(module => this.MapGebouwbrokken(brok => brok, module.Gebouwbrokken)).ToList();
                inscope.AddRange(gebouwbrokkenOnderGebouwbrok);
            }
            return inscope;
        }

        [Obsolete("De Gebouwdelen-property is vervangen door GebouwBrokken")]
        public ObservableCollection<Gebouwdeel> Gebouwdelen
        {
            get
            {
                // A new collection is returned on every read, so adding to or removing from it
                // does not change the model.
                return new ObservableCollection<Gebouwdeel>(this.AlleGebouwdelen);
            }
            set
            {
                // Only fills an empty model; once Gebouwbrokken has items, the assigned value is
                // ignored.
                if (!this.Gebouwbrokken.Any())
                {
                    this.Gebouwbrokken = new ObservableCollection<Gebouwbrok>(value);
                }
            }
        }

        [Obsolete("Details zijn verwijderd ten faveure van modules")]
        public ObservableCollection<Gebouwdeel> Details
        {
            get { return this.mDetails; }
            set
            {
                var oudeCollectie = this.mDetails;
                this.mDetails = value;
                // A null assignment therefore leaves an empty collection rather than null.
                if (value == null) { this.mDetails = new ObservableCollection<Gebouwdeel>(); }
                if (!ReferenceEquals(oudeCollectie, this.mDetails))
                {
                    this.AttachNotifier(this.mDetails);
                    this.UpdateActieveOpties(null);
                    this.OnPropertyChanged("Details");
                }
            }
        }

        [Obsolete("Details zijn verwijderd ten faveure van modules")]
        public List<Gebouwdeel> GebouwdelenEnDetails => this.AlleGebouwdelen;

        public ObservableCollection<CameraStandpunt> CameraStandpunten
        {
            get
            {
                // Built on every read but used only when the collection is missing or empty, so
                // the getter returns at least one standpunt.
                var staandeParVooraanStandpunt = new CameraStandpunt("Overzicht", "8000", "-8000", "8000", "2500", "4500", "3000", true, 45);
                if (this.mCameraStandpunten == null)
                {
                    this.mCameraStandpunten = new ObservableCollection<CameraStandpunt> { staandeParVooraanStandpunt };
                }
                if (!this.mCameraStandpunten.Any())
                {
                    // Adding to an existing collection raises its CollectionChanged, so a plain
                    // read can notify subscribers.
                    this.mCameraStandpunten.Add(staandeParVooraanStandpunt);
                }
                return this.mCameraStandpunten;
            }
            set
            {
                // Reading through the getter may first insert the default standpunt into the old
                // collection.
                var oudeCollectie = this.CameraStandpunten;
                this.mCameraStandpunten = value;
                // Assigning null ends in a fresh collection holding only the default standpunt,
                // because the getter creates it before this comparison; an assigned empty
                // collection gets the default added the same way.
                if (!ReferenceEquals(oudeCollectie, this.CameraStandpunten))
                {
                    if (oudeCollectie != null)
                    {
                        // The old collection is unsubscribed before the new one is hooked up, so
                        // it no longer drives this model's handler.
                        oudeCollectie.CollectionChanged -= this.CameraStandpunten_CollectionChanged;
                    }
                    this.mCameraStandpunten.CollectionChanged += this.CameraStandpunten_CollectionChanged;
                    this.AttachCameraNotifiers(this.mCameraStandpunten);
                    this.OnPropertyChanged("CameraStandpunten");
                }
            }
        }

        public ObservableCollection<ParameterMapping> ParameterMappings
        {
            get { return this.mParameterMappings; }
            set
            {
                // Only raises PropertyChanged; no handlers are attached to the mapping collection.
                var oudeCollectie = this.ParameterMappings;
                this.mParameterMappings = value;
                if (!ReferenceEquals(oudeCollectie, this.ParameterMappings))
                {
                    this.OnPropertyChanged("ParameterMappings");
                }
            }
        }

        public ObservableCollection<GebouwdeelGroep> GebouwdeelGroepen
        {
            // The first read groups all Gebouwdelen and Materiaalbrokken by Naam,
            // case-sensitively; later reads reconcile the existing groups with the current model
            // instead of rebuilding them, so any read can change the collection. For parts named
            // Dak, Dak and Gevel the first read yields a group Dak with two members and a group
            // Gevel with one.
            get
            {
                if (this.mGebouwdeelGroepen == null)
                {
                    this.mGebouwdeelGroepen = new ObservableCollection<GebouwdeelGroep>((from gebouwdeel in this.AlleGebouwdelen.Cast<Gebouwbrok>().Concat(this.AlleMateriaalBrokken)
                                                                                         group gebouwdeel by gebouwdeel.Naam into groep
                                                                                         select new GebouwdeelGroep(groep.Key, groep)));
                    this.mGebouwdeelGroepen.CollectionChanged += this.GebouwdeelGroepen_CollectionChanged;
                    this.AttachGroepNotifiers(this.mGebouwdeelGroepen);
                }
                else
                {
                    // Step one: drop members no longer in the model and remove groups left empty.
                    // ToList copies are iterated so the collections can be edited inside the
                    // loops.
                    foreach (var groep in this.mGebouwdeelGroepen.ToList())
                    {
                        // Membership is checked against freshly built flat lists, so a part that
                        // moved to another module stays in its group.
                        foreach (var gebouwdeel in groep.Gebouwbrokken.Where(gebouwdeel => !this.AlleGebouwdelen.Contains(gebouwdeel) && !this.AlleMateriaalBrokken.Contains(gebouwdeel)).ToList())
                        {
                            groep.Gebouwbrokken.Remove(gebouwdeel);
                        }
                        if (!groep.Gebouwbrokken.Any())
                        {
                            this.mGebouwdeelGroepen.Remove(groep);
                        }
                    }

                    // Step two: gather parts that are in no group, group them by Naam, and either
                    // add them to an existing group with the same name (ordinal ==) or create a
                    // new group.
                    foreach (var groep in
                        this.AlleGebouwdelen.Cast<Gebouwbrok>().Concat(this.AlleMateriaalBrokken)
                            .Where(gebouwdeel => !this.mGebouwdeelGroepen.Any(groep => groep.Gebouwbrokken.Contains(gebouwdeel)))
                            .GroupBy(gebouwdeel => gebouwdeel.Naam)
                            .ToList())
                    {
                        var nieuweTeam = this.mGebouwdeelGroepen.FirstOrDefault(bestaand => bestaand.Naam == groep.Key);
                        if (nieuweTeam == null)
                        {
                            var teamVoorAlleGebouwdelenMetNaam = new GebouwdeelGroep(groep.Key, groep);
                            // Groups created here subscribe to their events directly instead of
                            // through AttachGroepNotifiers.
                            teamVoorAlleGebouwdelenMetNaam.GebouwbrokVerwijderd += this.gebouwdeelGroep_GebouwbrokVerwijderd;
                            teamVoorAlleGebouwdelenMetNaam.PropertyChanged += this.gebouwdeelGroep_PropertyChanged;
                            this.mGebouwdeelGroepen.Add(teamVoorAlleGebouwdelenMetNaam);
                        }
                        else
                        {
                            foreach (var gebouwdeel in groep)
                            {
                                nieuweTeam.Gebouwbrokken.Add(gebouwdeel);
                            }
                        }
                    }
                }
                return this.mGebouwdeelGroepen;
            }
            set
            {
                // The getter runs first, so the old collection is reconciled before it is
                // replaced; a different value must be non-null because a handler is attached to
                // it.
                var oudeCollectie = this.GebouwdeelGroepen;
                this.mGebouwdeelGroepen = value;
                if (!ReferenceEquals(oudeCollectie, this.mGebouwdeelGroepen))
                {
                    this.mGebouwdeelGroepen.CollectionChanged += this.GebouwdeelGroepen_CollectionChanged;
                    this.AttachGroepNotifiers(this.mGebouwdeelGroepen);
                    this.OnPropertyChanged("GebouwdeelGroepen");
                }
            }
        }

        public ObservableCollection<Typologie> Typologieen
        {
            get { return this.mTypologieen; }
            set
            {
                // Only for a new reference, every per-typology dictionary on each Gebouwdeel, its
                // options, each Materiaalbrok and its options is rewritten onto the new typology
                // instances by UpdateKeuzesPerTypologie.
                var oudeCollectie = this.Typologieen;
                this.mTypologieen = value;
                if (!ReferenceEquals(oudeCollectie, this.Typologieen))
                {
                    this.mBezigMetBatchUpdate = true;
                    // The standard typology of the new list, or null; supplies the mirror default
                    // for typologies that are added.
                    var defaultTypologie = this.Typologieen.FirstOrDefault(typologie => typologie.IsStandaard);
                    foreach (var gebouwdeel in this.AlleGebouwdelen)
                    {
                        this.UpdateKeuzesPerTypologie(gebouwdeel.AfbeeldnamenPerTypologie, _ => null);
                        // UpdateKeuzesPerTypologie re-keys existing entries before adding new
                        // ones, so an entry kept for the standard typology is already keyed by its
                        // new instance when this default looks it up; without such an entry the
                        // default is true.
                        this.UpdateKeuzesPerTypologie(gebouwdeel.MeespiegelenPerTypologie, _ => defaultTypologie != null && gebouwdeel.MeespiegelenPerTypologie.ContainsKey(defaultTypologie) ? gebouwdeel.MeespiegelenPerTypologie[defaultTypologie] : true);
                        foreach (var gebouwdeelOptie in gebouwdeel.Opties)
                        {
                            this.UpdateKeuzesPerTypologie(gebouwdeelOptie.AfbeeldingenPerTypologie, _ => null);
                            this.UpdateKeuzesPerTypologie(gebouwdeelOptie.AfbeeldnamenPerTypologie, _ => null);
                            // A new non-standard typology starts with the first status marked
                            // AlsStandaard; a new standard typology starts with the first status
                            // that is allowed and not IsDefault.
                            this.UpdateKeuzesPerTypologie(gebouwdeelOptie.StatusPerTypologie, typologie => !typologie.IsStandaard ? GebouwdeelOptie.Statussen.First(status => status.AlsStandaard) : GebouwdeelOptie.Statussen.First(status => status.IsToegestaan && !status.IsDefault));
                        }
                    }
                    foreach (var materiaalBrok in this.AlleMateriaalBrokken)
                    {
                        this.UpdateKeuzesPerTypologie(materiaalBrok.AfbeeldnamenPerTypologie, _ => null);
                        foreach (var materiaalOptie in materiaalBrok.Opties)
                        {
                            this.UpdateKeuzesPerTypologie(materiaalOptie.AfbeeldnamenPerTypologie, _ => null);
                            this.UpdateKeuzesPerTypologie(materiaalOptie.StatusPerTypologie, typologie => !typologie.IsStandaard ? GebouwdeelOptie.Statussen.First(status => status.AlsStandaard) : GebouwdeelOptie.Statussen.First(status => status.IsToegestaan && !status.IsDefault));
                        }
                    }
                    this.mBezigMetBatchUpdate = false;
                    this.OnPropertyChanged("Typologieen");
                }
                // Checked even when the reference did not change: an active typology missing from
                // the list is replaced by the first one, or by null for an empty list.
                if (!this.Typologieen.Contains(this.ActieveTypologie))
                {
                    this.ActieveTypologie = this.Typologieen.FirstOrDefault();
                }
            }
        }

        public BijzondereReferenties BijzondereReferenties
        {
            get { return this.mBijzondereReferenties; }
            set
            {
                var oudeCollectie = this.BijzondereReferenties;
                this.mBijzondereReferenties = value;
                if (!ReferenceEquals(oudeCollectie, this.BijzondereReferenties))
                {
                    // A different value must be non-null; this model's handler is subscribed to
                    // its PropertyChanged.
                    this.BijzondereReferenties.PropertyChanged += this.BijzondereReferenties_PropertyChanged;
                    this.OnPropertyChanged("BijzondereReferenties");
                }
            }
        }

        public ObservableCollection<MaterialisatieRegel> MaterialisatieRegels
        {
            get { return this.mMaterialisatieRegels; }
            set
            {
                var oudeCollectie = this.MaterialisatieRegels;
                this.mMaterialisatieRegels = value;
                if (!ReferenceEquals(oudeCollectie, this.MaterialisatieRegels))
                {
                    this.OnPropertyChanged("MaterialisatieRegels");
                }
            }
        }

        /// <summary>
        /// Matches typologies by ID rather than by reference. Old keys with IDs 1 and 2 against a
        /// new list with IDs 2 and 3: the entry for 1 is removed, the entry for 2 keeps its value
        /// under the new instance, and 3 is added with defaultWaarde. The ToList snapshot allows
        /// removing keys while looping.
        /// </summary>
        private void UpdateKeuzesPerTypologie<T>(ObservableDictionary<Typologie, T> keuzes, Func<Typologie, T> defaultWaarde)
        {
            foreach (var kv in keuzes.ToList())
            {
                var nieuw = this.Typologieen.FirstOrDefault(typologie => typologie.ID == kv.Key.ID);
                if (nieuw == null)
                {
                    keuzes.RemoveKey(kv.Key);
                }
                else
                {
                    keuzes.First(a => a == kv).Key = nieuw;
                }
            }
            foreach (var nieuwetype in this.Typologieen.Where(type => !keuzes.Any(keuze => keuze.Key.ID == type.ID)))
            {
                keuzes.Add(nieuwetype, defaultWaarde(nieuwetype));
            }
        }

        public Typologie ActieveTypologie
        {
            get
            {
                // Falls back lazily to the first typology when none is set, so the getter returns
                // non-null whenever the list has items; Typologieen itself must be non-null.
                if (this.mActieveTypologie == null && this.Typologieen.Any())
                {
                    this.mActieveTypologie = this.Typologieen.First();
                }
                return this.mActieveTypologie;
            }
            set
            {
                var oudeTypologie = this.ActieveTypologie;
                this.mActieveTypologie = value;
                // Assigning null while typologies exist makes the getter pick the first one, so
                // null acts as a reset to the first typology and notifies only if that differs
                // from the old one.
                if (!ReferenceEquals(oudeTypologie, this.ActieveTypologie))
                {
                    this.UpdateActieveOpties(null);
                    this.OnPropertyChanged("ActieveTypologie");
                }
            }
        }

        public string StandaardLettertype
        {
            get { return this.mStandaardLettertype; }
            set
            {
                var oudStandaardLettertype = this.StandaardLettertype;
                this.mStandaardLettertype = value;
                // Strings compare by value here, so assigning an equal string raises nothing.
                if (oudStandaardLettertype != this.StandaardLettertype)
                {
                    this.OnPropertyChanged("StandaardLettertype");
                }
            }
        }

        public bool BPTHeeftWoonFunctie
        {
            get { return this.mBPTHeeftWoonFunctie; }
            set
            {
                var oudeBPTHeeftWoonFunctie = this.BPTHeeftWoonFunctie;
                // Compared before assigning, so an unchanged value never notifies.
                if (oudeBPTHeeftWoonFunctie != value)
                {
                    this.mBPTHeeftWoonFunctie = value;
                    this.OnPropertyChanged("BPTHeeftWoonFunctie");
                }
            }
        }

        public bool BPTHeeftUtiliteitFunctie
        {
            get { return this.mBPTHeeftUtiliteitFunctie; }
            set
            {
                var oudeBPTHeeftUtiliteitFunctie = this.BPTHeeftUtiliteitFunctie;
                if (oudeBPTHeeftUtiliteitFunctie != value)
                {
                    this.mBPTHeeftUtiliteitFunctie = value;
                    this.OnPropertyChanged("BPTHeeftUtiliteitFunctie");
                }
            }
        }

        public bool TransmissiesBerekenen
        {
            get { return this.mTransmissiesBerekenen; }
            set
            {
                var oudeTransmissiesBerekenen = this.TransmissiesBerekenen;
                if (oudeTransmissiesBerekenen != value)
                {
                    this.mTransmissiesBerekenen = value;
                    this.OnPropertyChanged("TransmissiesBerekenen");
                }
            }
        }

        public string SubMap
        {
            get { return this.mSubMap; }
            set
            {
                var oudeSubMap = this.SubMap;
                this.mSubMap = value;
                if (oudeSubMap != this.SubMap)
                {
                    this.OnPropertyChanged("SubMap");
                }
            }
        }

        public ObservableDictionary<string, ObservableCollection<AfbeeldInformatie>> AfbeeldVolgordes
        {
            get { return this.mAfbeeldVolgordes; }
            set
            {
                var oudeCollectie = this.AfbeeldVolgordes;
                this.mAfbeeldVolgordes = value;
                if (!ReferenceEquals(oudeCollectie, this.AfbeeldVolgordes))
                {
                    this.AfbeeldVolgordes.CollectionChanged += this.AfbeeldVolgordes_CollectionChanged;
                    // Only value lists present at assignment time are hooked here.
                    foreach (var volgorde in this.AfbeeldVolgordes)
                    {
                        volgorde.Value.CollectionChanged += this.Volgorde_CollectionChanged;
                        this.AttachVolgordeNotifier(volgorde.Value);
                    }
                    this.OnPropertyChanged("AfbeeldVolgordes");
                }
            }
        }

        public ObservableDictionary<string, string> TekeningVereisten
        {
            get { return this.mTekeningVereisten; }
            set
            {
                var oudeCollectie = this.TekeningVereisten;
                this.mTekeningVereisten = value;
                if (!ReferenceEquals(oudeCollectie, this.TekeningVereisten))
                {
                    // As with the other setters, a different value must be non-null because the
                    // handler is attached to it directly.
                    this.mTekeningVereisten.CollectionChanged += this.mTekeningVereisten_CollectionChanged;
                    this.OnPropertyChanged("TekeningVereisten");
                }
            }
        }

        public ObservableCollection<VervangRegel> SpiegelVervangRegels
        {
            get { return this.mSpiegelVervangRegels; }
            set
            {
                var oudeCollectie = this.SpiegelVervangRegels;
                this.mSpiegelVervangRegels = value;
                if (!ReferenceEquals(oudeCollectie, this.SpiegelVervangRegels))
                {
                    this.mSpiegelVervangRegels.CollectionChanged += this.mSpiegelVervangRegels_CollectionChanged;
                    this.OnPropertyChanged("SpiegelVervangRegels");
                }
            }
        }

        #endregion
    }
}
