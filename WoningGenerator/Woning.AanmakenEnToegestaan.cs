/*
 * Sets up a Woning with default collections, deep-copies one, and decides whether options,
 * modules, material blocks and building parts are allowed. The IsToegestaan overloads first check
 * mToegestaanCache, then walk up the Parent chain, then evaluate the element's Vereist expression
 * through Eval, and store each outcome in the cache. UpdateActieveOpties builds on these checks.
 * It clears the cache, walks the blocks in dependency order and, where the active option or
 * material is no longer allowed, switches to the first allowed one through Keuzes. Copy must run
 * its steps in order, because later copies resolve references against collections the copy already
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media.Media3D;
using DhGebouwModel;
using FenleRex;
using FenteNia;
using LorsaLin;
using DhEval;
using DhGeometrie;
using System.Diagnostics.Eventing.Reader;
using CylaZo.Dependencies;


namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        /// <summary>
        /// Default font name; Copy carries it over to the copy through the field.
        /// </summary>
        private string mStandaardLettertype = "Arial";
        private bool mBPTHeeftWoonFunctie = true;
        /// <summary>
        /// Empty by default; Copy copies it as is.
        /// </summary>
        private string mSubMap = "";
        private ObservableCollection<Favoriet> mFavorieten = new ObservableCollection<Favoriet>();
        /// <summary>
        /// A new Woning starts with one storey definition. Because this is a field initializer, it
        /// does not go through the BouwlaagDefinities setter, so no change handler is attached to
        /// this default instance.
        /// </summary>
        private BouwlaagDefinities mBouwlaagDefinities = new BouwlaagDefinities(
            0, new[] { new Bouwlaag("Begane grond", 0, "0", "2600", "200") });
        /// <summary>
        /// Holds allowed results per element for the IsToegestaan overloads. UpdateActieveOpties
        /// clears its contents at the start of a pass and raises and lowers its level around groups
        /// of checks.
        /// </summary>
        private ToegestaanCache mToegestaanCache = new ToegestaanCache();
        /// <summary>
        /// Some collections are assigned to fields directly and others through property setters.
        /// The setters for MateriaalSets and KostenHoofdstukken see a null old value, so they hook
        /// their change handlers here as well.
        /// </summary>
        public Woning()
        {
            mGebouwdelen = new ObservableCollection<Gebouwdeel>();
            mGebouwbrokken = new ObservableCollection<Gebouwbrok>();
            mDetails = new ObservableCollection<Gebouwdeel>();
            mParameterMappings = new ObservableCollection<ParameterMapping>();

            // One typology named "Standaard" is present from the start, so ActieveTypologie
            // lookups have a candidate.
            mTypologieen = new ObservableCollection<Typologie>(new[]{new Typologie("Standaard")});
            BijzondereReferenties = new BijzondereReferenties();
            mMaterialisatieRegels = new ObservableCollection<MaterialisatieRegel>();
            AfbeeldVolgordes = new ObservableDictionary<string, ObservableCollection<AfbeeldInformatie>>();
            TekeningVereisten = new ObservableDictionary<string, string>();
            SpiegelVervangRegels = new ObservableCollection<VervangRegel>();
            Weergaves = new ObservableCollection<Weergave>();
            // Going through the setter hooks MateriaalSets_CollectionChanged and attaches
            // notifiers to the initial RALKleuren set.
            MateriaalSets = new ObservableCollection<MateriaalSet>(new[] { RALKleuren });
            KostenHoofdstukken = new ObservableCollection<KostenRegelHoofdstuk>();
            GebouwModelControles = new ObservableCollection<GebouwModelControle>();
        }

        public ObservableCollection<Weergave> Weergaves
        {
            get => mWeergaves;
            set
            {
                // The old value is read before assigning. The comparison is by reference, since
                // ObservableCollection does not overload ==, so assigning the same instance raises
                // no notification.
                var oldValue = Weergaves;
                mWeergaves = value; 
                if (oldValue != Weergaves)
                {
                    OnPropertyChanged("Weergaves");
                }
            }
        }

        public ObservableCollection<KostenRegelHoofdstuk> KostenHoofdstukken
        {
            get => mKostenHoofdstukken;
            set
            {
                var oldValue = KostenHoofdstukken;
                mKostenHoofdstukken = value;
                if (oldValue != KostenHoofdstukken)
                {
                    // Subscribes to changes of the new collection and passes it to
                    // AttachKostenHoofdstukNotifiers for the chapters it already holds.
                    mKostenHoofdstukken.CollectionChanged += KostenHoofdstukken_CollectionChanged;
                    AttachKostenHoofdstukNotifiers(mKostenHoofdstukken);
                    OnPropertyChanged("KostenHoofdstukken");
                }
            }
        }

        public ObservableCollection<GebouwModelControle> GebouwModelControles
        {
            get => mGebouwModelControles;
            set
            {
                var oldValue = GebouwModelControles;
                mGebouwModelControles = value;
                if (oldValue != GebouwModelControles)
                {
                    OnPropertyChanged("GebouwModelControles");
                }
            }
        }
        public ObservableCollection<MateriaalSet> MateriaalSets
        {
            get => mMateriaalSets;
            set
            {
                var oldValue = MateriaalSets;
                mMateriaalSets = value;
                if (oldValue != MateriaalSets)
                {
                    // Same pattern as KostenHoofdstukken: hooks the list-change event and hands
                    // the current sets to AttachMateriaalSetNotifiers.
                    mMateriaalSets.CollectionChanged += MateriaalSets_CollectionChanged;
                    AttachMateriaalSetNotifiers(mMateriaalSets);
                    OnPropertyChanged("MateriaalSets");
                }
            }
        }

        /// <summary>
        /// Built on first read by calling MaakGraaf on this Woning, then the same instance is
        /// returned on every later read.
        /// </summary>
        public DependencyGraph DependencyGraph
        {
            get
            {
                if (mDependencyGraph == null)
                    mDependencyGraph = (DependencyGraph)new DependencyGraph().MaakGraaf(this);
                return mDependencyGraph;
            }
        }

        /// <summary>
        /// Excluded from data-contract serialization. It can only be set inside the class, and Copy
        /// transfers it through the field.
        /// </summary>
        [IgnoreDataMember]
        public ApplicatieModus Modus { get => mModus; private set => mModus = value; }
        public ObservableCollection<Favoriet> Favorieten
        {
            get => mFavorieten;
            set
            {
                var oldValue = Favorieten;
                mFavorieten = value;
                if (oldValue != Favorieten)
                {
                    OnPropertyChanged("Favorieten");
                }
            }
        }

        public BouwlaagDefinities BouwlaagDefinities
        {
            get => mBouwlaagDefinities;
            set
            {
                var old = BouwlaagDefinities;
                mBouwlaagDefinities = value;
                // Handlers move only when a different instance is assigned. The old definitions
                // are unsubscribed first, so they stop raising BouwlaagDefinities_PropertyChanged
                // on this Woning; the old value may be null.
                if (old != BouwlaagDefinities)
                {
                    if (old != null)
                        old.PropertyChanged -= BouwlaagDefinities_PropertyChanged;
                    BouwlaagDefinities.PropertyChanged += BouwlaagDefinities_PropertyChanged;

                    OnPropertyChanged("BouwlaagDefinities");
                }
            }
        }

        /// <summary>
        /// Produces a deep copy whose internal references point into the copy. Fields are assigned
        /// directly, so every change handler is attached by hand right after its collection is
        /// built.
        /// </summary>
        public Woning Copy()
        {
            var copy = new Woning();
            // Camera positions are copied first because the building-block, group and typology
            // copies below receive copy.CameraStandpunten.
            copy.mCameraStandpunten = new ObservableCollection<CameraStandpunt>(CameraStandpunten.Select(cameraStandpunt => cameraStandpunt.Copy()));
            copy.mCameraStandpunten.CollectionChanged += copy.CameraStandpunten_CollectionChanged;
            copy.AttachCameraNotifiers(copy.mCameraStandpunten);

            // Typologies and material sets must exist in the copy before Gebouwbrok.Copy runs,
            // since it is given both.
            copy.mTypologieen = new ObservableCollection<Typologie>(Typologieen.Select(typologie => typologie.Copy()));
            copy.mMateriaalSets = new ObservableCollection<MateriaalSet>(MateriaalSets.Select(materiaalSet => materiaalSet.Copy()));
            copy.mMateriaalSets.CollectionChanged += copy.MateriaalSets_CollectionChanged;
            copy.AttachMateriaalSetNotifiers(copy.mMateriaalSets);

            // Each top-level block is copied against the copy's camera positions, typologies and
            // material sets.
            copy.mGebouwbrokken = new ObservableCollection<Gebouwbrok>(Gebouwbrokken.Select(gebouwbrok => gebouwbrok.Copy(copy.CameraStandpunten, copy.Typologieen, copy.MateriaalSets)));
            // Every dependency target is redirected to the block in the copy with the same Id. If
            // no block matches, DhException is thrown and the copy is abandoned.
            foreach (var gebouwbrok in copy.AlleGebouwbrokken)
            {
                foreach (var dependency in gebouwbrok.Dependencies)
                {
                    if (dependency.Doel != null)
                    {
                        var doel = copy.AlleGebouwbrokken.FirstOrDefault(brok => brok.Id == dependency.Doel.Id);
                        if (doel == null)
                            throw new DhException("Kan doel van dependency niet meer vinden bij kopiëren gebouwbrok");
                        dependency.Doel = doel;
                    }
                }
            }
            copy.mGebouwbrokken.CollectionChanged += copy.Gebouwbrokken_CollectionChanged;
            // Materialisation rules are copied only after the blocks, because they resolve against
            // the copy's AlleGebouwdelen and AlleMateriaalBrokken.
            copy.mMaterialisatieRegels = new ObservableCollection<MaterialisatieRegel>(MaterialisatieRegels.Select(m => m.Copy(copy.AlleGebouwdelen, copy.AlleMateriaalBrokken)));

            copy.AttachNotifier(copy.mGebouwbrokken);
            copy.AttachNotifier(copy.mDetails);
            // Groups resolve their members against the copy's parts plus material blocks, and
            // their camera positions against the copied list.
            copy.mGebouwdeelGroepen = new ObservableCollection<GebouwdeelGroep>(GebouwdeelGroepen.Select(gebouwdeelGroep => gebouwdeelGroep.Copy(copy.mCameraStandpunten, copy.AlleGebouwdelen.Cast<Gebouwbrok>().Concat(copy.AlleMateriaalBrokken))));
            copy.mGebouwdeelGroepen.CollectionChanged += copy.GebouwdeelGroepen_CollectionChanged;
            copy.AttachGroepNotifiers(copy.mGebouwdeelGroepen);

            // A new collection is created, but it holds the same ParameterMapping instances as the
            // original, not copies.
            copy.mParameterMappings = new ObservableCollection<ParameterMapping>(ParameterMappings);

            copy.mStandaardLettertype = StandaardLettertype;
            copy.mBPTHeeftWoonFunctie = BPTHeeftWoonFunctie;
            copy.mBPTHeeftUtiliteitFunctie = BPTHeeftUtiliteitFunctie;
            copy.mTransmissiesBerekenen = TransmissiesBerekenen;
            copy.mSubMap = SubMap;

            // The active typology is the copied typology at the same position in copy.Typologieen.
            var actieveIndex = Typologieen.IndexOf(ActieveTypologie);
            // If the active typology is not in the list, IndexOf gives -1 and the copy keeps a
            // reference to the original's typology object.
            copy.mActieveTypologie = actieveIndex >= 0 ? copy.mTypologieen[actieveIndex] : ActieveTypologie;

            // Special references are rebuilt against the copy's building parts. Setting the field
            // skips the property, so the handler is attached on the next line.
            copy.mBijzondereReferenties = BijzondereReferenties.Copy(copy.AlleGebouwdelen);
            copy.mBijzondereReferenties.PropertyChanged += copy.BijzondereReferenties_PropertyChanged;

            copy.mKostenHoofdstukken = new ObservableCollection<KostenRegelHoofdstuk>(KostenHoofdstukken.Select(hoofdstuk => hoofdstuk.Copy(false)));
            copy.mKostenHoofdstukken.CollectionChanged += copy.KostenHoofdstukken_CollectionChanged;
            copy.mGebouwModelControles = new ObservableCollection<GebouwModelControle>(GebouwModelControles.Select(controle => controle.Copy()));
            copy.AttachKostenHoofdstukNotifiers(copy.mKostenHoofdstukken);

            // Each named display order becomes a new list whose entries are copied against the
            // copy's building parts.
            copy.mAfbeeldVolgordes = new ObservableDictionary<string, ObservableCollection<AfbeeldInformatie>>(AfbeeldVolgordes.Select(afbeeldVolgorde => new ObservableKeyValuePair<string, ObservableCollection<AfbeeldInformatie>>(afbeeldVolgorde.Key, new ObservableCollection<AfbeeldInformatie>(afbeeldVolgorde.Value.Select(volgorde => volgorde.Copy(copy.AlleGebouwdelen))))));
            copy.mAfbeeldVolgordes.CollectionChanged += copy.AfbeeldVolgordes_CollectionChanged;
            // Every inner list needs its own handlers, in addition to the one on the outer
            // dictionary.
            foreach (var kvp in copy.AfbeeldVolgordes)
            {
                kvp.Value.CollectionChanged += copy.Volgorde_CollectionChanged;
                copy.AttachVolgordeNotifier(kvp.Value);
            }
            copy.mTekeningVereisten = new ObservableDictionary<string, string>(TekeningVereisten); // ok, string is immutable
            copy.mTekeningVereisten.CollectionChanged += copy.mTekeningVereisten_CollectionChanged;

            // Mirror replacement rules are copied one by one and get their collection handler on
            // the next line.
            copy.mSpiegelVervangRegels = new ObservableCollection<VervangRegel>(SpiegelVervangRegels.Select(regel => regel.Copy()));
            copy.mSpiegelVervangRegels.CollectionChanged += copy.mSpiegelVervangRegels_CollectionChanged;

            copy.mWeergaves = new ObservableCollection<Weergave>(Weergaves.Select(weergave => weergave.Copy()));

            copy.mModus = mModus;

            // Assigned through the property, so the copy raises PropertyChanged for Favorieten;
            // the reference always differs from the copy's initial list.
            copy.Favorieten = new ObservableCollection<Favoriet>(Favorieten.Select(favoriet => favoriet.Copy()));

            // Only the field is set, so the copy's BouwlaagDefinities_PropertyChanged handler is
            // attached to the copied definitions by hand.
            copy.mBouwlaagDefinities = BouwlaagDefinities.Copy();
            copy.mBouwlaagDefinities.PropertyChanged += copy.BouwlaagDefinities_PropertyChanged;
            return copy;
        }

        /// <summary>
        /// With a null source, all blocks are processed in dependency order. Otherwise only the
        /// blocks that depend on source are processed.
        /// </summary>
        private void UpdateActieveOpties(Gebouwbrok source)
        {
            var teBehandelen = (source == null ? DependencyGraph.Sort(AlleGebouwbrokken) : DependencyGraph.AfhankelijkVan(source)).ToList();
            if (source != null)
            {
                // Allowed modules are replaced by their components, which are appended at the end
                // of the list, while disallowed modules are dropped with their components. For
                // example, [A, M] where M is allowed and holds B and C becomes [A, B, C].
                while (teBehandelen.OfType<Gebouwmodule>().Any())
                {
                    var module = teBehandelen.OfType<Gebouwmodule>().First();
                    if (IsToegestaan(module).Or(_=>false,b=>b))
                    {
                        foreach (var component in module.Gebouwbrokken)
                        {
                            teBehandelen.Add(component);
                        }
                    }

                    teBehandelen.Remove(module);
                }
            }
            
            // Earlier results may rest on choices that have since changed, so cached results are
            // discarded before checking.
            mToegestaanCache.ClearCacheInhoud();

            // The flag stays true while the loop changes active options and materials.
            mBezigMetBatchUpdate = true;
            foreach (var iCheckGebouwbrok in teBehandelen)
            {
                if (iCheckGebouwbrok is Gebouwdeel)
                {
                    var gebouwdeel = iCheckGebouwbrok as Gebouwdeel;

                    // Every path through this branch pairs this raise with exactly one
                    // VerlaagCacheNivo, either before continue or after the search.
                    mToegestaanCache.VerhoogCacheNivo();
                    // A part whose current option is still allowed is left alone.
                    if (IsToegestaan(Keuzes.GeefActieveOptie(gebouwdeel)).Or(_=>false, b=>b))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        continue;
                    }

                    // The first allowed option in Opties order wins. If none is allowed, the
                    // current active option stays as it is.
                    var eersteToegestaneOptie = gebouwdeel.Opties.FirstOrDefault(optie => IsToegestaan(optie).Or(_ => false, b => b));
                    mToegestaanCache.VerlaagCacheNivo();
                    if (eersteToegestaneOptie != null)
                    {
                        Keuzes.ZetActieveOptie(gebouwdeel, eersteToegestaneOptie, false);
                    }
                }
                else if (iCheckGebouwbrok is Materiaalbrok)
                {
                    var materiaalbrok = iCheckGebouwbrok as Materiaalbrok;
                    mToegestaanCache.VerhoogCacheNivo();
                    // The current material still counts as valid when some allowed option's set
                    // contains it. For example, with active material X and options P (set without
                    // X) and Q (allowed, set containing X), the block is skipped.
                    if (materiaalbrok.Opties.Any(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains(Keuzes.GeefActiefMateriaal(materiaalbrok)) && IsToegestaan(optie).Or(_=>false, b=>b)))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        continue; // Actieve optie is nog steeds toegestaan
                    }

                    var eersteToegestaneOptie = materiaalbrok.Opties.FirstOrDefault(optie => IsToegestaan(optie).Or(_=>false, b=>b));
                    mToegestaanCache.VerlaagCacheNivo();
                    if (eersteToegestaneOptie != null)
                    {
                        // If the chosen option has no material set, the active material becomes
                        // null. Otherwise its default or first material is used.
                        Keuzes.ZetActiefMateriaal(materiaalbrok,
                            eersteToegestaneOptie.MateriaalSet == null
                                ? null
                                : GeefDefaultOfEersteMateriaal(eersteToegestaneOptie), false);
                    }
                }
            }

            mBezigMetBatchUpdate = false;
        }

        /// <summary>
        /// The caller only passes options with a non-null MateriaalSet. The default material is
        /// preferred, then the set's first material, and the result is null for an empty set.
        /// </summary>
        private static Materiaal GeefDefaultOfEersteMateriaal(MateriaalbrokOptie nieuweActieveMateriaalbrokOptie)
        {
            if (nieuweActieveMateriaalbrokOptie.DefaultMateriaal != null)
                return nieuweActieveMateriaalbrokOptie.DefaultMateriaal;
            return nieuweActieveMateriaalbrokOptie.MateriaalSet.Materialen.FirstOrDefault();
        }

        /// <summary>
        /// Checks run in this order: null means allowed, then the cache, the cycle history, the
        /// parent, the status for the active typology, an empty Vereist (allowed), and finally
        /// evaluation of Vereist.
        /// </summary>
        public Either<string, bool> IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis = null)
        {
            if (optie == null)
                return Either<string, bool>.Right(true);

            bool toestand;
            if (mToegestaanCache.TryGetToestand(optie, out toestand))
                return Either<string, bool>.Right(toestand);

            // The history holds keys of the form "parent name, optie option name" for options
            // already being evaluated higher up. Meeting one again means a cycle, and it is
            // treated and cached as allowed.
            if (geschiedenis != null && geschiedenis.Contains(optie.Parent.Naam + ", optie " + optie.Naam))
            {
                mToegestaanCache.BewaarToestand(optie, true);
                return Either<string,bool>.Right(true);
            }
            // An option of a disallowed part is never allowed. An error from the parent check
            // counts as false, because Or maps the left side to false.
            if (!IsToegestaan(optie.Parent).Or(_=>false, b=>b))
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            // Having no status entry for the active typology counts the same as being marked not
            // allowed.
            if (!optie.StatusPerTypologie.ContainsKey(ActieveTypologie) || !optie.StatusPerTypologie[ActieveTypologie].IsToegestaan)
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            if (string.IsNullOrEmpty(optie.Vereist))
            {
                mToegestaanCache.BewaarToestand(optie, true);
                return Either<string, bool>.Right(true);
            }

            // ReSharper disable once AccessToModifiedClosure
            var toegestaan = Eval(optie.Vereist, optie.Parent, optie, isVereist:true, 
                    geschiedenis: new HashSet<string>(
                        (geschiedenis ?? new HashSet<string>()).Append(optie.Parent.Naam + ", optie " + optie.Naam)))
                .FMap(obj => obj is bool ? (bool)obj : false);

            // An error result is cached as false. The original call still returns the error, but
            // later cache hits return Right(false).
            mToegestaanCache.BewaarToestand(optie, toegestaan.Or(_=>false, b=>b));
            return toegestaan;
        }
        /// <summary>
        /// negeerParentToegestaan skips the parent check. Unlike the GebouwdeelOptie overload, the
        /// history is passed to Eval unchanged, and no cycle check is made here.
        /// </summary>
        public Either<string, bool> IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan = false, HashSet<string> geschiedenis = null)
        {
            if (optie == null)
                return Either<string, bool>.Right(true);

            bool toestand;
            if (mToegestaanCache.TryGetToestand(optie, out toestand))
                return Either<string, bool>.Right(toestand);

            if (!negeerParentToegestaan)
            {
                if (!IsToegestaan(optie.Parent).Or(_=>false,b=>b))
                {
                    mToegestaanCache.BewaarToestand(optie, false);
                    return Either<string, bool>.Right(false);
                }
            }

            // Same typology rule as for building-part options: a missing entry or a disallowed
            // status means false.
            if (!optie.StatusPerTypologie.ContainsKey(ActieveTypologie) || !optie.StatusPerTypologie[ActieveTypologie].IsToegestaan)
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            if (optie == null || string.IsNullOrEmpty(optie.Vereist))
            {
                mToegestaanCache.BewaarToestand(optie, true);
                return Either<string, bool>.Right(true);
            }

            // The expression is evaluated with the parent material block as context. Any non-bool
            // result becomes false.
            var toegestaan = Eval(optie.Vereist, optie.Parent, isVereist: true, geschiedenis:geschiedenis)
                .FMap(obj => obj is bool ? (bool)obj : false);

            mToegestaanCache.BewaarToestand(optie, toegestaan.Or(_ => false, b => b));
            return toegestaan;
        }
        /// <summary>
        /// A module is allowed only if its parent is allowed and its Vereist, when present,
        /// evaluates to true with the module itself as context.
        /// </summary>
        public Either<string, bool> IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis = null)
        {
            if (gebouwmodule == null)
                return Either<string, bool>.Right(true);

            bool toestand;
            if (mToegestaanCache.TryGetToestand(gebouwmodule, out toestand))
                return Either<string, bool>.Right(toestand);

            if (!IsToegestaan(gebouwmodule.Parent).Or(_ => false, b=>b))
            {
                mToegestaanCache.BewaarToestand(gebouwmodule, false);
                return Either<string, bool>.Right(false);
            }

            if (string.IsNullOrEmpty(gebouwmodule.Vereist))
            {
                mToegestaanCache.BewaarToestand(gebouwmodule, true);
                return Either<string, bool>.Right(true);
            }

            // An error keeps its message in the return value, but it is cached as false.
            var toegestaan = Eval(gebouwmodule.Vereist, gebouwmodule, isVereist: true, geschiedenis:geschiedenis)
                .FMap(obj => obj is bool ? (bool)obj : false);

            mToegestaanCache.BewaarToestand(gebouwmodule, toegestaan.Or(_ => false, b => b));
            return toegestaan;

        }
        /// <summary>
        /// Follows the module pattern: the parent result gates the block, and Vereist is evaluated
        /// with the block as context.
        /// </summary>
        public Either<string, bool> IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis = null)
        {
            if (materiaalbrok == null)
                return Either<string, bool>.Right(true);

            bool toestand;
            if (mToegestaanCache.TryGetToestand(materiaalbrok, out toestand))
                return Either<string, bool>.Right(toestand);

            if (!IsToegestaan(materiaalbrok.Parent).Or(_=>false, b=>b))
            {
                mToegestaanCache.BewaarToestand(materiaalbrok, false);
                return Either<string, bool>.Right(false);
            }

            if (string.IsNullOrEmpty(materiaalbrok.Vereist))
            {
                mToegestaanCache.BewaarToestand(materiaalbrok, true);
                return Either<string, bool>.Right(true);
            }

            var toegestaan = Eval(materiaalbrok.Vereist, materiaalbrok, isVereist:true, geschiedenis:geschiedenis)
                .FMap(obj => obj is bool ? (bool)obj : false);

            mToegestaanCache.BewaarToestand(materiaalbrok, toegestaan.Or(_ => false, b => b));
            return toegestaan;
        }

        /// <summary>
        /// Same pattern for building parts. The recursion through Parent stops at a null parent,
        /// which counts as allowed.
        /// </summary>
        public Either<string, bool> IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis = null)
        {
            if (gebouwdeel == null)
                return Either<string, bool>.Right(true);

            bool toestand;
            if (mToegestaanCache.TryGetToestand(gebouwdeel, out toestand))
                return Either<string, bool>.Right(toestand);
            // A disallowed parent makes the whole subtree disallowed. The parent's result is
            // cached too, so siblings reuse it.
            if (!IsToegestaan(gebouwdeel.Parent).Or(_=>false, b=>b))
            {
                mToegestaanCache.BewaarToestand(gebouwdeel, false);
                return Either<string, bool>.Right(false);
            }

            if (string.IsNullOrEmpty(gebouwdeel.Vereist))
            {
                mToegestaanCache.BewaarToestand(gebouwdeel, true);
                return Either<string, bool>.Right(true);
            }

            // Here a result that is not a bool counts as false instead of making the cast
            // throw.
            var toegestaan = Eval(gebouwdeel.Vereist, gebouwdeel, isVereist: true, geschiedenis:geschiedenis)
                .FMap(obj => obj is bool ? (bool)obj : false);

            // The cached value is the boolean form; the returned Either may still carry an error
            // message from Eval.
            mToegestaanCache.BewaarToestand(gebouwdeel, toegestaan.Or(_ => false, b => b));
            return toegestaan;
        }
    }
}
