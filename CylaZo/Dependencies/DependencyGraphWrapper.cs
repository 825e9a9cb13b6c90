using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using LorsaLin;
using DhEval;
using Common.Logging;
using System.Globalization;
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    /// <summary>
    /// Implements INotifyPropertyChanged so bound views see replaced neighbours, definition,
    /// dictionaries and typology, plus the "ActieveOpties" notification raised at the end of every
    /// completed update pass.
    /// </summary>
    public class DependencyGraphWrapper : IDependencyGraphWrapper, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Used only by ExecuteerEval, to log parse and execution errors in expressions.
        /// </summary>
        private ILog m_Logger = LogManager.GetLogger<DependencyGraphWrapper>();

        /// <summary>
        /// Memoises allowance per brok or option. UpdateActieveOpties clears it before each pass,
        /// and groups of checks are wrapped in VerhoogCacheNivo/VerlaagCacheNivo pairs that must
        /// stay balanced.
        /// </summary>
        private ToegestaanCache mToegestaanCache = new ToegestaanCache();

        /// <summary>
        /// Not stored here but read from the current definition on every access, so it follows a
        /// replaced WoningDefinitie.
        /// </summary>
        public IDependencyGraph DependencyGraph { get { return WoningDefinitie.DependencyGraph; } }

        /// <summary>
        /// True while UpdateActieveOpties iterates or while MaakDefaultsActief applies defaults.
        /// UpdateActieveOpties returns at once while it is set, so option changes made inside those
        /// loops don't start nested passes.
        /// </summary>
        private bool mBezigMetBatchUpdate = false;
        public bool BezigMetBatchUpdate { get { return mBezigMetBatchUpdate; } }

        /// <summary>
        /// Wrapper of the house on the right. BatchUpdate applies rechterbuur changes to it, and
        /// expressions containing [rechterbuur:...] read its active options. When it is null, both
        /// are skipped.
        /// </summary>
        private IDependencyGraphWrapper mRechterBuur = null;
        public IDependencyGraphWrapper RechterBuur
        {
            get
            {
                return mRechterBuur;
            }
            set
            {
                // Reading through the property keeps the comparison consistent with the setter.
                // Because the type is an interface, the comparison is by reference, so the event
                // fires only when another wrapper object is assigned.
                var previous = RechterBuur;
                mRechterBuur = value;
                if (previous != RechterBuur)
                {
                    OnPropertyChanged("RechterBuur");
                }
            }
        }

        /// <summary>
        /// Wrapper of the house on the left, used the same way as RechterBuur for linkerbuur
        /// changes and [linkerbuur:...] references.
        /// </summary>
        private IDependencyGraphWrapper mLinkerBuur = null;
        public IDependencyGraphWrapper LinkerBuur
        {
            get
            {
                return mLinkerBuur;
            }
            set
            {
                var previous = LinkerBuur;
                mLinkerBuur = value;
                if (previous != LinkerBuur)
                {
                    OnPropertyChanged("LinkerBuur");
                }
            }
        }

        public ToegestaanCache ToegestaanCache { get { return mToegestaanCache; } }

        /// <summary>
        /// Backing storage exposed as a public auto-property. Assigning it directly skips the event
        /// subscriptions and the initial state that the WoningDefinitie setter sets up.
        /// </summary>
        public BlokDefinitie.Woning mWoningDefinitie { get; set; }

        public BlokDefinitie.Woning WoningDefinitie
        {
            get { return mWoningDefinitie; }
            set
            {
                var previous = mWoningDefinitie;
                mWoningDefinitie = value;
                mWoningDefinitie.PropertyChanged += WoningDefinitie_PropertyChanged;
                mWoningDefinitie.ActieveOptieChanged += Definitie_ActieveOptieChanged;
                // Runs on every assignment, even of the same definition. Entries already in
                // ActieveToestanden are kept; only missing ones are added.
                ZetInitieleActieveToestand();
                if (previous != mWoningDefinitie)
                {
                    OnPropertyChanged("WoningDefinitie");
                }
            }
        }

        /// <summary>
        /// Values of site references, keyed by the reference object. BatchUpdate adds and updates
        /// entries, and every entry becomes a site:name variable when an expression mentions
        /// [site:.
        /// </summary>
        private ObservableDictionary<BlokDefinitie.SiteReferentie, WoningInstantie.SiteReferentieWaarde> mSiteReferentieWaardes = new ObservableDictionary<SiteReferentie, WoningInstantie.SiteReferentieWaarde>();
        public ObservableDictionary<BlokDefinitie.SiteReferentie, WoningInstantie.SiteReferentieWaarde> SiteReferentieWaardes
        {
            get { return mSiteReferentieWaardes; }
            set
            {
                var previous = SiteReferentieWaardes;
                mSiteReferentieWaardes = value;
                if (previous != SiteReferentieWaardes)
                {
                    OnPropertyChanged("SiteReferentieWaardes");
                }
            }
        }

        /// <summary>
        /// Stramien parameters by name. BatchUpdate upserts them, and every entry becomes a
        /// stramien:name variable when an expression mentions [stramien:.
        /// </summary>
        private ObservableDictionary<string, int> mStramienParameterWaardes = new ObservableDictionary<string, int>();
        public ObservableDictionary<string, int> StramienParameterWaardes
        {
            get { return mStramienParameterWaardes; }
            set
            {
                var previous = StramienParameterWaardes;
                mStramienParameterWaardes = value;
                if (previous != StramienParameterWaardes)
                {
                    OnPropertyChanged("StramienParameterWaardes");
                }
            }
        }

        /// <summary>
        /// Active option or material per Gebouwbrok. Entries are created lazily by
        /// GeefActieveOptie/GeefActiefMateriaal, and on change they are replaced with new state
        /// objects rather than mutated.
        /// </summary>
        private ObservableDictionary<Gebouwbrok, WoningInstantie.ActieveToestand> mActieveToestanden = new ObservableDictionary<Gebouwbrok, WoningInstantie.ActieveToestand>();
        private ObservableDictionary<Gebouwbrok, WoningInstantie.ActieveToestand> ActieveToestanden
        {
            get { return mActieveToestanden; }
            set
            {
                var previous = ActieveToestanden;
                mActieveToestanden = value;
                if (previous != ActieveToestanden)
                {
                    OnPropertyChanged("ActieveToestanden");
                }
            }
        }

        /// <summary>
        /// Swaps the whole state dictionary by reference. No update pass runs, so choices that are
        /// not allowed stay in place until the next UpdateActieveOpties.
        /// </summary>
        public void ZetActieveToestanden(ObservableDictionary<Gebouwbrok, WoningInstantie.ActieveToestand> actieveToestanden)
        {
            ActieveToestanden = actieveToestanden;
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made through it bypass ZetActieveOptie
        /// and its update pass.
        /// </summary>
        public ObservableDictionary<Gebouwbrok, WoningInstantie.ActieveToestand> GeefActieveToestanden()
        {
            return ActieveToestanden;
        }

        /// <summary>
        /// Memoises whether an expression contains a given bracketed reference name, keyed by the
        /// pair (expression, name).
        /// </summary>
        private ConcurrentDictionary<Tuple<string, string>, bool> mBevatCache = new ConcurrentDictionary<Tuple<string, string>, bool>();
        /// <summary>
        /// Parsed evaluators per expression text, shared by all calls. ExecuteerEval locks each
        /// instance while it resets, fills and runs it.
        /// </summary>
        private ConcurrentDictionary<string, DhEval.DhEvaluatie> m_Evaluaties = new ConcurrentDictionary<string, DhEvaluatie>();

        public Typologie ActieveTypologie
        {
            get
            {
                // Lazily falls back to the first typology, so reads return a value whenever the
                // definition has any typology. When it has none, the result stays null.
                if (mActieveTypologie == null && mWoningDefinitie.Typologieen.Any())
                {
                    mActieveTypologie = mWoningDefinitie.Typologieen.First();
                }
                return mActieveTypologie;
            }
            set
            {
                // Reading the getter first may itself pick the first typology, so assigning that
                // same typology afterwards raises nothing.
                var previous = ActieveTypologie;
                mActieveTypologie = value;
                if (previous != ActieveTypologie)
                {
                    // A typology change can change which options are allowed, so a full pass runs
                    // before listeners are notified.
                    UpdateActieveOpties(null);
                    OnPropertyChanged("ActieveTypologie");
                }
            }
        }

        private Typologie mActieveTypologie = null;
        #endregion // Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public DependencyGraphWrapper(int id, BlokDefinitie.Woning woningDefinitie)
        {
            WoningDefinitie = woningDefinitie;
            // The WoningDefinitie setter has already placed initial states and may have run a pass
            // through ActieveTypologie. This full pass then replaces any initial option that turns
            // out not to be allowed.
            UpdateActieveOpties(null);
        }

        /// <summary>
        /// Returns the active option, creating a state with the part's first option on first
        /// access. Returns null when the part has no options or when its state is not a
        /// GebouwdeelToestand.
        /// </summary>
        public GebouwdeelOptie GeefActieveOptie(Gebouwdeel gebouwdeel)
        {
            if (!ActieveToestanden.ContainsKey(gebouwdeel))
            {
                if (gebouwdeel.Opties.Any())
                {
                    ActieveToestanden.Add(gebouwdeel, new WoningInstantie.GebouwdeelToestand(gebouwdeel.Opties.FirstOrDefault()));
                }
                else
                {
                    return null;
                }
            }
            return ActieveToestanden[gebouwdeel] is WoningInstantie.GebouwdeelToestand ? (ActieveToestanden[gebouwdeel] as WoningInstantie.GebouwdeelToestand).ActieveOptie : null;
        }

        public void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate = true)
        {
            // An existing entry has three outcomes: clear it to null, replace it with a different
            // option (compared by Id), or return early without any update when the Id is
            // unchanged. Example: with active Id 7, a new option with Id 7 does nothing, while Id
            // 9 stores a new state and, with metUpdate, runs a pass starting at this part.
            if (ActieveToestanden.ContainsKey(gebouwdeel))
            {
                if (optie == null)
                {
                    if ((ActieveToestanden[gebouwdeel] as WoningInstantie.GebouwdeelToestand).ActieveOptie != null)
                    {
                        ActieveToestanden[gebouwdeel] = new WoningInstantie.GebouwdeelToestand(null);
                    }
                }
                else if (ActieveToestanden[gebouwdeel].Id != optie.Id)
                {
                    ActieveToestanden[gebouwdeel] = new WoningInstantie.GebouwdeelToestand(optie);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A missing entry is added even when optie is null.
                ActieveToestanden.Add(gebouwdeel, new WoningInstantie.GebouwdeelToestand(optie));
            }
            // Callers that set many parts pass metUpdate false and run a single pass afterwards.
            if (metUpdate)
                UpdateActieveOpties(gebouwdeel);
        }

        /// <summary>
        /// Order matters: stramien values, site values and neighbour choices are applied first, so
        /// the allowance checks further down already see them. woningChanges maps a brok Id to an
        /// option name for parts and to a material name for material bricks.
        /// </summary>
        public void BatchUpdate(Dictionary<int, string> woningChanges, bool defaultIfAbsent = false, Dictionary<string, string> siteChanges = null, string linkerBuurTypologie = null, Dictionary<int, string> linkerbuurChanges = null, string rechterBuurTypologie = null, Dictionary<int, string> rechterbuurChanges = null, Dictionary<string, int> stramienChanges = null)
        {
            // Null optional dictionaries become empty so the loops need no null checks.
            // woningChanges itself must not be null.
            siteChanges = siteChanges ?? new Dictionary<string, string>();
            linkerbuurChanges = linkerbuurChanges ?? new Dictionary<int, string>();
            rechterbuurChanges = rechterbuurChanges ?? new Dictionary<int, string>();
            stramienChanges = stramienChanges ?? new Dictionary<string,int>();

            foreach (var stramienChange in stramienChanges)
            {
                if (StramienParameterWaardes.ContainsKey(stramienChange.Key))
                    StramienParameterWaardes[stramienChange.Key] = stramienChange.Value;
                else
                    StramienParameterWaardes.Add(stramienChange.Key, stramienChange.Value);
            }

            foreach (var change in siteChanges)
            {
                // Names must match exactly. Changes whose name matches no site reference are
                // skipped without error.
                var siteReferentie = mWoningDefinitie.BijzondereReferenties.SiteReferenties.FirstOrDefault(siteRef => siteRef.Naam == change.Key);
                if (siteReferentie != null)
                {
                    WoningInstantie.SiteReferentieWaarde waarde = null;
                    if (!SiteReferentieWaardes.ContainsKey(siteReferentie))
                    {
                        waarde = new WoningInstantie.SiteReferentieWaarde();
                        SiteReferentieWaardes.Add(new BlokDefinitie.ObservableKeyValuePair<SiteReferentie, WoningInstantie.SiteReferentieWaarde>(siteReferentie, waarde));
                    }
                    else
                    {
                        waarde = SiteReferentieWaardes[siteReferentie];
                    }

                    if (siteReferentie.IsNumeriekeOptie)
                    {
                        // Throws a FormatException when the value is not an integer.
                        waarde.GetalWaarde = int.Parse(change.Value);
                    }
                    else if (siteReferentie.IsTekstOptie)
                    {
                        waarde.TekstWaarde = change.Value;
                    }
                    else
                    {
                        // If no Keuze has this value, the whole batch stops with a DhException,
                        // and values already applied above stay applied.
                        var keuze = siteReferentie.Keuzes.FirstOrDefault(wrapper => wrapper.Value == change.Value);
                        if (keuze == null)
                        {
                            throw new LorsaLin.DhException(String.Format("Sitevariabele met naam {0} bestaat niet", change.Value));
                        }

                        waarde.ActieveKeuze = keuze;
                    }
                }
            }

            if (LinkerBuur != null && linkerBuurTypologie != null)
            {
                // Matches the typology by name. An unknown name falls back to the neighbour's
                // first typology, and the neighbour's setter runs a pass there when this changes
                // its typology.
                LinkerBuur.ActieveTypologie = LinkerBuur.WoningDefinitie.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(linkerBuurTypologie)) ?? LinkerBuur.WoningDefinitie.Typologieen.FirstOrDefault();
            }

            foreach (var change in linkerbuurChanges)
            {
                if (LinkerBuur != null)
                {
                    // The part and option are looked up in this wrapper's own definition with
                    // First, which throws when the Id or name is unknown. Each change runs an
                    // update pass on the neighbour.
                    Gebouwdeel gebouwdeel = mWoningDefinitie.AlleGebouwdelen.First(g => g.Id == change.Key);
                    GebouwdeelOptie optie = gebouwdeel.Opties.First(o => o.Naam == change.Value);
                    LinkerBuur.ZetActieveOptie(gebouwdeel, optie);
                }
            }

            if (RechterBuur != null && rechterBuurTypologie != null)
            {
                RechterBuur.ActieveTypologie = RechterBuur.WoningDefinitie.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(rechterBuurTypologie)) ?? RechterBuur.WoningDefinitie.Typologieen.FirstOrDefault();
            }

            foreach (var change in rechterbuurChanges)
            {
                if (RechterBuur != null)
                {
                    Gebouwdeel gebouwdeel = mWoningDefinitie.AlleGebouwdelen.First(g => g.Id == change.Key);
                    GebouwdeelOptie optie = gebouwdeel.Opties.First(o => o.Naam == change.Value);
                    RechterBuur.ZetActieveOptie(gebouwdeel, optie);
                }
            }

            // With defaultIfAbsent, every part and material brick not mentioned in woningChanges
            // gets a chosen value added to woningChanges, which is the caller's dictionary. The
            // apply loop further down then handles these values like explicit ones.
            if (defaultIfAbsent)
            {
                // Throws when no typology is marked as standard.
                var standaardTypologie = mWoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard);
                var gebouwdelen = mWoningDefinitie.AlleGebouwdelen.Where(deel => !woningChanges.ContainsKey(deel.Id)).ToList();
                foreach (var gebouwdeel in gebouwdelen)
                {
                    var toegestaneOpties = gebouwdeel.Opties
                        .Where(optie => IsToegestaan(optie).Or(_ => false, b => b)).ToList();
                    // Priority: the default for the active typology, then the default for the
                    // standard typology, then the currently active option, then the first allowed
                    // option. Example: with allowed options {A, B}, none default for the active
                    // typology and only B default for the standard one, B is chosen.
                    var gekozenOptie = toegestaneOpties
                        .FirstOrDefault(optie => optie.GeefStatus(ActieveTypologie, mWoningDefinitie).IsDefault) ??
                           toegestaneOpties
                            .FirstOrDefault(optie => optie.GeefStatus(standaardTypologie, mWoningDefinitie).IsDefault) ??
                           toegestaneOpties
                            .FirstOrDefault(optie => ActieveToestanden.ContainsKey(gebouwdeel) && (ActieveToestanden[gebouwdeel] as WoningInstantie.GebouwdeelToestand).ActieveOptie.Id == optie.Id) ??
                           toegestaneOpties.FirstOrDefault();
                    
                    if (gekozenOptie != null)
                        woningChanges.Add(gebouwdeel.Id, gekozenOptie.Naam);
                }

                // Material bricks use the same priority, except that the third step picks an
                // option whose set contains the current material. Only the chosen option's
                // DefaultMateriaal name is recorded, so an option without one adds nothing.
                var materiaalbrokken = mWoningDefinitie.AlleMateriaalBrokken.Where(brok => !woningChanges.ContainsKey(brok.Id)).ToList();
                foreach (var materiaalBrok in materiaalbrokken)
                {
                    var toegestaneOpties = materiaalBrok.Opties
                        .Where(optie => IsToegestaan(optie).Or(_ => false, b => b)).ToList();
                    var gekozenoptie = toegestaneOpties
                        .FirstOrDefault(optie => optie.GeefStatus(ActieveTypologie, mWoningDefinitie).IsDefault) ??
                        toegestaneOpties
                        .FirstOrDefault(optie => optie.GeefStatus(standaardTypologie, mWoningDefinitie).IsDefault) ??
                        toegestaneOpties
                        .FirstOrDefault(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains((ActieveToestanden[materiaalBrok] as WoningInstantie.MateriaalbrokToestand).ActiefMateriaal)) ??
                        toegestaneOpties.FirstOrDefault();

                    if (gekozenoptie != null && gekozenoptie.DefaultMateriaal != null)
                        woningChanges.Add(materiaalBrok.Id, gekozenoptie.DefaultMateriaal.Naam);
                }
            }
            else //default if not present is false: update actieve opties => vervangt eventuele toegestane defaults
            {
                UpdateActieveOpties(null);
            }

            // Ids that match no building part are skipped.
            var gebouwdeelChanges = woningChanges.Select(change => new
            {
                brok = mWoningDefinitie.AlleGebouwbrokken.FirstOrDefault(deel => deel.Id == change.Key),
                change.Value
            }).Where(a => a.brok != null).ToDictionary(a => a.brok, a => a.Value);

            // Broks are handled in the order DependencyGraph.Sort returns, the same ordering
            // UpdateActieveOpties uses for a full pass.
            foreach (Gebouwbrok brok in Sort(gebouwdeelChanges.Keys))
            {
                var gebouwdeel = brok as Gebouwdeel;
                var materiaalbrok = brok as Materiaalbrok;
                if (gebouwdeel != null)
                {
                    // First throws when no option of the part has the requested name.
                    var idealeOptie = gebouwdeel.Opties.First(o => o.Naam == gebouwdeelChanges[gebouwdeel]);
                    if (IsToegestaan(idealeOptie).Or(_ => false, b => b))
                    {
                        var oudeOptie = GeefActieveOptie(gebouwdeel);
                        ZetActieveOptie(gebouwdeel, idealeOptie);
                        //Bel update opties enkel wanneer de actieve optie effectief verandert: quid andere varianten aanroepen (als ze niet toegestaan zijn, is het nog steeds goed)
                        if (oudeOptie != idealeOptie)
                            UpdateActieveOpties(gebouwdeel);
                    }
                    else
                    {
                        // The requested option is not allowed, so the first allowed option in
                        // declaration order is used. When none is allowed, the part keeps its
                        // current option.
                        var huidigeOptie = gebouwdeel.Opties.FirstOrDefault(o => IsToegestaan(o).Or(_ => false, b => b));
                        if (huidigeOptie != null)
                        {
                            var oudeOptie = GeefActieveOptie(gebouwdeel);
                            ZetActieveOptie(gebouwdeel, huidigeOptie);
                            if (oudeOptie != huidigeOptie)
                                UpdateActieveOpties(gebouwdeel);
                        }
                    }
                }
                else if (materiaalbrok != null)
                {
                    // The requested material is looked up only among materials of allowed options
                    // (parent check included). A disallowed name is therefore replaced by the
                    // first allowed material, and nothing changes when no material is allowed.
                    IEnumerable<Materiaal> toegestaneMaterialen = GeefToegestaneMaterialen(materiaalbrok, false);
                    var idealeMateriaal = toegestaneMaterialen.FirstOrDefault(o => o.Naam == gebouwdeelChanges[materiaalbrok]);
                    if (idealeMateriaal != null)
                    {
                        var oudMateriaal = GeefActiefMateriaal(materiaalbrok);
                        ZetActiefMateriaal(materiaalbrok, idealeMateriaal);
                        if (oudMateriaal != idealeMateriaal)
                            UpdateActieveOpties(materiaalbrok);
                    }
                    else
                    {
                        var huidigeOptie = toegestaneMaterialen.FirstOrDefault();
                        if (huidigeOptie != null)
                        {
                            var oudeMateriaal = GeefActiefMateriaal(materiaalbrok);
                            ZetActiefMateriaal(materiaalbrok, huidigeOptie);
                            if (oudeMateriaal != huidigeOptie)
                                UpdateActieveOpties(materiaalbrok);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only adds missing entries, so a repeated call keeps earlier choices. ActieveTypologie
        /// becomes the standard typology, or null when none is standard; in that case the getter
        /// later falls back to the first typology.
        /// </summary>
        public void ZetInitieleActieveToestand()
        {
            ActieveTypologie = WoningDefinitie.Typologieen.FirstOrDefault(typologie => typologie.IsStandaard);
            foreach (var gebouwdeel in WoningDefinitie.AlleGebouwdelen)
            {
                if (gebouwdeel.Opties.Any() && !ActieveToestanden.ContainsKey(gebouwdeel))
                {
                    ActieveToestanden.Add(gebouwdeel, new WoningInstantie.GebouwdeelToestand(gebouwdeel.Opties.First()));
                }
            }

            foreach (var materiaalbrok in WoningDefinitie.AlleMateriaalBrokken)
            {
                if (materiaalbrok.Opties.Any())
                {
                    // A material brick gets a state only when its first option has a non-empty
                    // material set; the first material of that set becomes active.
                    var set = materiaalbrok.Opties.First().MateriaalSet;
                    if (set != null && set.Materialen.Any() && !ActieveToestanden.ContainsKey(materiaalbrok))
                    {
                        ActieveToestanden.Add(materiaalbrok, new WoningInstantie.MateriaalbrokToestand(set == null ? null : set.Materialen.First()));
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the materials of every allowed option that has a set and keeps the first
        /// material per name. Example: option 1 {m1, m2} and option 2 {m2, m3} give m1, m2 (from
        /// option 1), m3. negeerParentToegestaan skips the allowance check of each option's parent.
        /// </summary>
        public IEnumerable<Materiaal> GeefToegestaneMaterialen(Materiaalbrok materiaalbrok, bool negeerParentToegestaan = false)
        {
            var toegestaneMats = materiaalbrok.Opties.Where(optie => optie.MateriaalSet != null)
                .Where(optie => IsToegestaan(optie, negeerParentToegestaan, null).Or(_ => false, b => b))
                .SelectMany(optie => optie.MateriaalSet.Materialen, (optie, materiaal) => new { optie, materiaal })
                .GroupBy(a => a.materiaal.Naam)
                .Select(g => g.First().materiaal).ToList();

            // Materialised with ToList, so the allowance checks run now rather than whenever the
            // caller enumerates.
            return toegestaneMats;
        }

        /// <summary>
        /// ValIndienNodigTerugOpStandaardTypologie
        /// checkt of de actieveTypologie is gezet (niet gezet wanneer niveau boven gebouwdeel zou zijn)
        /// en breidt deze uit naar de eerste (implicit default) typologie
        /// </summary>
        /// <param name="typologie"></param>
        /// <param name="gebouwbrok"></param>
        /// <param name="definitie"></param>
        /// <returns></returns>
        private Typologie ValIndienNodigTerugOpStandaardTypologie(Typologie typologie, Gebouwbrok gebouwbrok, Woning definitie)
        {
            // Only a brok with a Parent falls back. A top-level brok keeps the passed typology,
            // and so does every brok when the definition allows overrides at all levels.
            if (!definitie.TypologieOverridesOpAlleNiveaus
                && gebouwbrok.Parent != null)
            {
                //Neem een default typologie omdat typologieen enkel op gebouwdeel niveau overschreven worden
                var standaardTypologie = definitie.Typologieen.First();
                typologie = standaardTypologie;
            }
            return typologie;
        }

        /// <summary>
        /// Sets each brok to its typology default where possible. The batch flag suppresses a pass
        /// per change, and one full pass at the end repairs anything still not allowed.
        /// </summary>
        public void MaakDefaultsActief()
        {
            var standaardTypologie = WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard);
            mBezigMetBatchUpdate = true;
            foreach (var gebouwdeel in WoningDefinitie.AlleGebouwdelen)
            {
                // The candidate is the default for the active typology, else the default for the
                // standard typology. With neither, the part is left unchanged.
                var optieKandidaat = gebouwdeel.Opties.FirstOrDefault(optie => optie.GeefStatus(ActieveTypologie, WoningDefinitie).IsDefault) ??
                    gebouwdeel.Opties.FirstOrDefault(optie => optie.GeefStatus(standaardTypologie, WoningDefinitie).IsDefault);
                // The type test also filters out a null candidate.
                if (optieKandidaat is GebouwdeelOptie)
                {
                    var result = IsToegestaan(optieKandidaat as GebouwdeelOptie);
                    if (result.Or(_ => false, b => b))
                    {
                        ZetActieveOptie(gebouwdeel, optieKandidaat as GebouwdeelOptie);
                    }
                    else
                    {
                        // A candidate that is not allowed is still activated when no other option
                        // is allowed either; otherwise the part keeps its current option. Example:
                        // if the default is not allowed but another option is, the part is
                        // skipped.
                        if (!gebouwdeel.Opties.Except(new GebouwdeelOptie[] { optieKandidaat }).All(optie => !IsToegestaan(optie as GebouwdeelOptie).Or(_ => false, b => b)))
                        {
                            continue;
                        }
                        else
                        {
                            ZetActieveOptie(gebouwdeel, optieKandidaat as GebouwdeelOptie);
                        }
                    }
                }
            }
            foreach (var materiaalBrok in WoningDefinitie.AlleMateriaalBrokken)
            {
                // Material bricks add a third fallback: any option that has a DefaultMateriaal.
                var optieKandidaat = materiaalBrok.Opties.FirstOrDefault(optie => optie.GeefStatus(ActieveTypologie, WoningDefinitie).IsDefault);
                if (optieKandidaat == null)
                    optieKandidaat = materiaalBrok.Opties.FirstOrDefault(optie => optie.GeefStatus(standaardTypologie, WoningDefinitie).IsDefault);
                if (optieKandidaat == null)
                    optieKandidaat = materiaalBrok.Opties.FirstOrDefault(optie => optie.DefaultMateriaal != null);

                if (optieKandidaat is MateriaalbrokOptie)
                {
                    var result = IsToegestaan(optieKandidaat as MateriaalbrokOptie);
                    if (result.Or(_ => false, b => b))
                    {
                        // A candidate found through a typology default may have no
                        // DefaultMateriaal, in which case a state with a null material is stored.
                        ZetActiefMateriaal(materiaalBrok, (optieKandidaat as MateriaalbrokOptie).DefaultMateriaal);
                    }
                    else
                    {
                        if (!materiaalBrok.Opties.Except(new MateriaalbrokOptie[] { optieKandidaat }).All(optie => !IsToegestaan(optie as MateriaalbrokOptie).Or(_ => false, b => b)))
                        {
                            continue;
                        }
                        else
                        {
                            ZetActiefMateriaal(materiaalBrok, (optieKandidaat as MateriaalbrokOptie).DefaultMateriaal);
                        }
                    }
                }
            }
            // Cleared before the final pass, because UpdateActieveOpties would otherwise return at
            // once.
            mBezigMetBatchUpdate = false;
            UpdateActieveOpties(null);
        }

        /// <summary>
        /// Creates a state with the brick's first material from AlleMaterialen on first access.
        /// Returns null when the brick has no materials.
        /// </summary>
        public Materiaal GeefActiefMateriaal(Materiaalbrok materiaalbrok)
        {
            if (!ActieveToestanden.ContainsKey(materiaalbrok))
            {
                if (materiaalbrok.AlleMaterialen.Any())
                {
                    ActieveToestanden.Add(materiaalbrok, new WoningInstantie.MateriaalbrokToestand(materiaalbrok.AlleMaterialen.FirstOrDefault()));
                }
                else
                {
                    return null;
                }
            }

            return (ActieveToestanden[materiaalbrok] as WoningInstantie.MateriaalbrokToestand).ActiefMateriaal;
        }

        public void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate = true)
        {
            if (ActieveToestanden.ContainsKey(materiaalbrok))
            {
                // A null material compares as Id -1 and an empty name, and the state is replaced
                // only when the Id or the name differs from the stored state.
                var materiaalid = materiaal == null ? -1 : materiaal.Id;
                if (ActieveToestanden[materiaalbrok].Id != materiaalid || ActieveToestanden[materiaalbrok].Naam != (materiaal == null ? "" : materiaal.Naam))
                {
                    ActieveToestanden[materiaalbrok] = new WoningInstantie.MateriaalbrokToestand(materiaal);
                }
            }
            else
            {
                ActieveToestanden.Add(materiaalbrok, new WoningInstantie.MateriaalbrokToestand(materiaal));
            }
            // Unlike ZetActieveOptie, the pass runs even when the material was already active.
            if (metUpdate)
                UpdateActieveOpties(materiaalbrok);
        }

        /// <summary>
        /// Keeps active choices allowed. With no source, or a disabled source, every brok is
        /// visited in DependencyGraph.Sort order; otherwise only the broks that AfhankelijkVan
        /// returns for the source are visited.
        /// </summary>
        public void UpdateActieveOpties(Gebouwbrok source)
        {
            // This guard also stops the ZetActieveOptie/ZetActiefMateriaal calls made inside the
            // loop below from re-entering.
            if (mBezigMetBatchUpdate)
                return;

            var gebouwbrokken = mWoningDefinitie.AlleGebouwbrokken;

            if (!gebouwbrokken.Any())
                return;

            // AfhankelijkVan is a member of the concrete DependencyGraph, reached through a cast
            // of the interface-typed graph.
            var gesorteerd = (source == null || source.Uitgeschakeld) ? DependencyGraph.Sort(gebouwbrokken).ToList() : (DependencyGraph as DependencyGraph).AfhankelijkVan(source).ToList();

            if (source != null)
            {
                // Modules in a source-driven list are expanded. An allowed module adds its child
                // broks, every module's status proxy is refreshed, and the list is re-sorted. The
                // loop repeats until no module is left, so nested modules are expanded in later
                // rounds; a module that is not allowed is removed without adding its children.
                while (gesorteerd.OfType<Gebouwmodule>().Any())
                {
                    var g = gesorteerd.OfType<Gebouwmodule>().First();
                    if (IsToegestaan(g).Or(_ => false, b => b))
                    {
                        foreach (var gb in g.Gebouwbrokken)
                            gesorteerd.Add(gb);
                    }
                    g.UpdateStatusProxy();
                    gesorteerd.Remove(g);
                    gesorteerd = DependencyGraph.Sort(gesorteerd).ToList();
                }
            }


            // Cleared before the pass so answers memoised before the triggering change are not
            // reused.
            mToegestaanCache.ClearCacheInhoud();

            // Set for the whole loop so the ZetActieveOptie/ZetActiefMateriaal calls below don't
            // start nested passes; each brok is handled once, in list order.
            mBezigMetBatchUpdate = true;

            foreach (var brok in gesorteerd)
            {
                if (brok is Gebouwdeel)
                {
                    var gebouwdeel = brok as Gebouwdeel;

                    // Each check is bracketed by one raise/lower pair, and on both branches the
                    // level is lowered before the option is changed.
                    mToegestaanCache.VerhoogCacheNivo();
                    if (IsToegestaan(GeefActieveOptie(gebouwdeel)).Or(_ => false, b => b))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        //Al toegestaan, niet aanpassen
                    }
                    else
                    {
                        // Falls back to the first allowed option in declaration order; when none
                        // is allowed, the current option stays.
                        var nieuweActieveOptie = gebouwdeel.Opties.FirstOrDefault(optie => IsToegestaan(optie).Or(_ => false, b => b));
                        mToegestaanCache.VerlaagCacheNivo();
                        if (nieuweActieveOptie != null)
                            ZetActieveOptie(gebouwdeel, nieuweActieveOptie);
                    }
                }
                else if (brok is Materiaalbrok)
                {
                    var materiaalbrok = brok as Materiaalbrok;

                    mToegestaanCache.VerhoogCacheNivo();
                    // The active material is kept when any allowed option's set contains it.
                    // Otherwise the first allowed option supplies its DefaultMateriaal or its
                    // first material, or null when that option has no set.
                    if (materiaalbrok.Opties.Any(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains(GeefActiefMateriaal(materiaalbrok)) && IsToegestaan(optie).Or(_ => false, b => b)))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        //Al toegestaan, niet aanpassen
                    }
                    else
                    {
                        var nieuweActieveOptie = materiaalbrok.Opties.FirstOrDefault(optie => IsToegestaan(optie).Or(_ => false, b => b));
                        mToegestaanCache.VerlaagCacheNivo();
                        if (nieuweActieveOptie != null)
                            ZetActiefMateriaal(materiaalbrok, nieuweActieveOptie.MateriaalSet == null ? null : GeefDefaultOfEersteMateriaal(nieuweActieveOptie));
                    }
                }
                // Refreshed for every visited brok, modules included, whether or not its choice
                // changed.
                brok.UpdateStatusProxy();
            }

            mBezigMetBatchUpdate = false;
            // Raised only when a pass actually ran; the early returns above raise nothing.
            OnPropertyChanged("ActieveOpties");
        }

        /// <summary>
        /// Exposed so callers can bracket their own groups of IsToegestaan calls; each raise needs
        /// a matching lower.
        /// </summary>
        public void VerhoogToegestaanCacheNivo()
        {
            mToegestaanCache.VerhoogCacheNivo();
        }

        public void VerlaagToegestaanCacheNivo()
        {
            mToegestaanCache.VerlaagCacheNivo();
        }

        /// <summary>
        /// Returns Right(bool) for a decision, or Left(message) when the expression failed. Callers
        /// fold the result with Or(_ =&gt; false, b =&gt; b), so a failure counts as not allowed.
        /// Checks run in this order: null, cache, disabled, cycle history, parent, typology status,
        /// then the Vereist expression.
        /// </summary>
        public Either<string, bool> IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis = null)
        {
            // No option, as with a part that has no options, imposes no restriction.
            if (optie == null)
                return Either<string, bool>.Right(true);

            bool cachedResult = false;
            if (mToegestaanCache.TryGetToestand(optie, out cachedResult))
                return Either<string, bool>.Right(cachedResult);

            if (optie.Uitgeschakeld)
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            if (geschiedenis != null)
            {
                // The history holds keys such as "Deur, optie Rood" for options already being
                // evaluated further up the call chain. Meeting one again is treated as allowed, so
                // a cycle of requirements ends.
                if (geschiedenis.Contains(optie.Parent.Naam + ", optie " + optie.Naam))
                {
                    mToegestaanCache.BewaarToestand(optie, true);
                    return Either<string, bool>.Right(true);
                }
            }

            if (!IsToegestaan(optie.Parent).Or(_ => false, b => b))
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false); //Hieronder gaan is overbodig, geerft toestand door!
            }
            if (!optie.GeefStatus(ActieveTypologie, WoningDefinitie).IsToegestaan) //Geerft toestand door in constructor
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            if (string.IsNullOrEmpty(optie.Vereist))
            {
                mToegestaanCache.BewaarToestand(optie, true);
                return Either<string, bool>.Right(true);
            }

            // Copied so that sibling branches of the recursion don't see each other's entries.
            var geschiedenisPlus = new HashSet<string>(geschiedenis ?? new HashSet<string>()); // clone
            geschiedenisPlus.Add(optie.Parent.Naam + ", optie " + optie.Naam);

            // The option's part is the expression owner, and the option itself is passed so it can
            // be bound to the variable Optie. A result that is not a bool counts as false.
            var exectueerResultaat = Eval(optie.Vereist, optie.Parent, optie, true, geschiedenisPlus).FMap(obj => (obj as bool?) ?? false);

            // The folded bool is cached, while the Either, with any Left message, goes only to
            // this caller.
            mToegestaanCache.BewaarToestand(optie, exectueerResultaat.Or(_ => false, b => b));
            return exectueerResultaat;
        }

        /// <summary>
        /// Unlike the part-option overload, this one has no disabled check, and the typology may
        /// fall back through ValIndienNodigTerugOpStandaardTypologie. A missing status entry for
        /// that typology means not allowed.
        /// </summary>
        public Either<string, bool> IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan = false, HashSet<string> geschiedenis = null)
        {
            if (optie == null)
                return Either<string, bool>.Right(true);

            bool cachedResult = false;
            if (mToegestaanCache.TryGetToestand(optie, out cachedResult))
                return Either<string, bool>.Right(cachedResult);

            if (!negeerParentToegestaan)
            {
                if (!IsToegestaan(optie.Parent).Or(_ => false, b => b))
                {
                    mToegestaanCache.BewaarToestand(optie, false);
                    return Either<string, bool>.Right(false); //Hieronder gaan is overbodig, geerft toestand door!
                }
            }
            var typologieBijAnderNiveau = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, optie.Parent, WoningDefinitie);
            if (!optie.StatusPerTypologie.ContainsKey(typologieBijAnderNiveau) ||
                !optie.StatusPerTypologie[typologieBijAnderNiveau].IsToegestaan) //Geerft toestand door in constructor
            {
                mToegestaanCache.BewaarToestand(optie, false);
                return Either<string, bool>.Right(false);
            }

            if (optie == null || string.IsNullOrEmpty(optie.Vereist))
            {
                mToegestaanCache.BewaarToestand(optie, true);
                return Either<string, bool>.Right(true);
            }

            // The history is passed on unchanged, not extended with this option.
            var exectueerResultaat = Eval(optie.Vereist, optie.Parent, null, true, geschiedenis).FMap(obj => obj is bool && (bool)obj);

            mToegestaanCache.BewaarToestand(optie, exectueerResultaat.Or(_ => false, b => b));
            return exectueerResultaat;
        }

        /// <summary>
        /// Modules follow the same chain: disabled flag, parent, then the module's own Vereist,
        /// evaluated with the module as owner.
        /// </summary>
        public Either<string, bool> IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis = null)
        {
            if (gebouwmodule == null)
                return Either<string, bool>.Right(true);

            bool cachedResult = false;
            if (mToegestaanCache.TryGetToestand(gebouwmodule, out cachedResult))
                return Either<string, bool>.Right(cachedResult);

            if (gebouwmodule.Uitgeschakeld)
            {
                mToegestaanCache.BewaarToestand(gebouwmodule, false);
                return Either<string, bool>.Right(false);
            }

            if (!IsToegestaan(gebouwmodule.Parent).Or(_ => false, b => b))
            {
                mToegestaanCache.BewaarToestand(gebouwmodule, false);
                return Either<string, bool>.Right(false);
            }
            if (string.IsNullOrEmpty(gebouwmodule.Vereist))
            {
                mToegestaanCache.BewaarToestand(gebouwmodule, true);
                return Either<string, bool>.Right(true);
            }
            var exectueerResultaat = Eval(gebouwmodule.Vereist, gebouwmodule, null, true, geschiedenis).FMap(obj => obj is bool && (bool)obj);

            mToegestaanCache.BewaarToestand(gebouwmodule, exectueerResultaat.Or(_ => false, b => b));
            return exectueerResultaat;
        }

        /// <summary>
        /// Material bricks follow the same chain as modules, so a brick under a disallowed parent
        /// never has its expression evaluated.
        /// </summary>
        public Either<string, bool> IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis = null)
        {
            if (materiaalbrok == null)
                return Either<string, bool>.Right(true);

            bool cachedResult = false;
            if (mToegestaanCache.TryGetToestand(materiaalbrok, out cachedResult))
                return Either<string, bool>.Right(cachedResult);

            if (materiaalbrok.Uitgeschakeld)
            {
                mToegestaanCache.BewaarToestand(materiaalbrok, false);
                return Either<string, bool>.Right(false);
            }

            if (!IsToegestaan(materiaalbrok.Parent).Or(_ => false, b => b))
            {
                mToegestaanCache.BewaarToestand(materiaalbrok, false);
                return Either<string, bool>.Right(false); //Hieronder gaan is overbodig, geerft toestand door!
            }

            if (string.IsNullOrEmpty(materiaalbrok.Vereist))
            {
                mToegestaanCache.BewaarToestand(materiaalbrok, true);
                return Either<string, bool>.Right(true);
            }

            var exectueerResultaat = Eval(materiaalbrok.Vereist, materiaalbrok, null, true, geschiedenis).FMap(obj => obj is bool && (bool)obj); //Eval krijgt is al echt type

            mToegestaanCache.BewaarToestand(materiaalbrok, exectueerResultaat.Or(_ => false, b => b));
            return exectueerResultaat;
        }

        /// <summary>
        /// For parts, the result covers only the part itself; whether its active option is allowed
        /// is a separate IsToegestaan call.
        /// </summary>
        public Either<string, bool> IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis = null)
        {
            if (gebouwdeel == null)
                return Either<string, bool>.Right(true);

            bool cachedResult = false;
            if (mToegestaanCache.TryGetToestand(gebouwdeel, out cachedResult))
                return Either<string, bool>.Right(cachedResult);

            if (gebouwdeel.Uitgeschakeld)
            {
                mToegestaanCache.BewaarToestand(gebouwdeel, false);
                return Either<string, bool>.Right(false);
            }

            if (!IsToegestaan(gebouwdeel.Parent).Or(_ => false, b => b))
            {
                mToegestaanCache.BewaarToestand(gebouwdeel, false);
                return Either<string, bool>.Right(false); //Hieronder gaan is overbodig, geerft toestand door!
            }

            if (string.IsNullOrEmpty(gebouwdeel.Vereist))
            {
                mToegestaanCache.BewaarToestand(gebouwdeel, true);
                return Either<string, bool>.Right(true);
            }

            var exectueerResultaat = Eval(gebouwdeel.Vereist, gebouwdeel, null, true, geschiedenis).FMap(obj => obj is bool ? (bool)obj : false); //Eval krijgt is al echt type

            mToegestaanCache.BewaarToestand(gebouwdeel, exectueerResultaat.Or(_ => false, b => b));
            return exectueerResultaat;
        }

        /// <summary>
        /// When isVereist is set and the owner's name is already in the history, returns
        /// Right(true) to cut a requirement cycle. An empty expression gives Left(""). Otherwise it
        /// finds the bracketed references, binds their values and runs the cached evaluator.
        /// </summary>
        public Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
        {
            if (isVereist && geschiedenis != null && gebouwbrokMetExpressie != null && geschiedenis.Contains(gebouwbrokMetExpressie.Naam))
                return Either<string, object>.Right(true);

            if (string.IsNullOrEmpty(expressie))
            {
                return Either<string, object>.Left("");
            }

            var referenties = BepaalReferenties(expressie, gebouwbrokMetExpressie, isVereist);

            var evalVariabelen = BepaalEvalVariabelen(expressie, gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, referenties);

            var result = ExecuteerEval(expressie, evalVariabelen, gebouwbrokMetExpressie == null ? null : gebouwbrokMetExpressie.Naam, negeerWarningsVoorExpressiesZonderBlokhaken);

            return result;
        }

        /// <summary>
        /// A reference stays unbound when its brok has no active choice. For requirements it also
        /// stays unbound when the referenced part or its active option, or the brick and an option
        /// holding its material, is not allowed. ExecuteerEval then reports a false result as Niet
        /// toegestaan.
        /// </summary>
        private EvalVariabelen BepaalEvalVariabelen(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis, List<EvalReferentie> referenties)
        {
            var evalVariabelen = new EvalVariabelen();

            mToegestaanCache.VerhoogCacheNivo();
            foreach (var referentie in referenties)
            {
                if (referentie.Gebouwbrok is Gebouwdeel && GeefActieveOptie(referentie.Gebouwbrok as Gebouwdeel) == null)
                    continue;
                if (referentie.Gebouwbrok is Materiaalbrok && GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok) == null)
                    continue;

                if (isVereist)
                {
                    // Broks already in the history are bound without the allowance check, which
                    // would otherwise recurse into the evaluation already in progress.
                    if (!(geschiedenis ?? new HashSet<string>()).Contains(referentie.Gebouwbrok.Naam))
                    {
                        // Groups as (part whose part or option is not allowed) or (brick without
                        // an allowed option), because && binds tighter than ||.
                        if (referentie.Gebouwbrok is Gebouwdeel &&
                            (!IsActieveOptieToegestaan(gebouwbrokMetExpressie, geschiedenis, referentie)) ||
                            (referentie.Gebouwbrok is Materiaalbrok &&
                            !HeeftToegestaneMateriaalbrokOptie(geschiedenis, referentie)))
                        {
                            continue;
                        }
                    }
                }

                // Bound under the name as written in the expression, plus Optie when the
                // referenced part owns the option being evaluated.
                List<string> varNamen = new List<string>(){ referentie.VariabeleNaam};
            
                if (referentie.Gebouwbrok is Gebouwdeel && (referentie.Gebouwbrok as Gebouwdeel).Opties.Contains(optieReferentie))
                    varNamen.Add("Optie");

                VoegGebouwbrokEvalVariabelenToe(referentie, varNamen, evalVariabelen);
            }
            mToegestaanCache.VerlaagCacheNivo();

            VoegBijzondereReferentieEvalVariabelenToe(expressie, evalVariabelen);

            return evalVariabelen;
        }

        /// <summary>
        /// The part check runs with the owner's name added to a copy of the history; the
        /// active-option check uses the history unchanged.
        /// </summary>
        private bool IsActieveOptieToegestaan(Gebouwbrok gebouwbrokMetExpressie, HashSet<string> geschiedenis , EvalReferentie referentie)
        {
            return	IsToegestaan(referentie.Gebouwbrok as Gebouwdeel, gebouwbrokMetExpressie == null ? geschiedenis :		 new HashSet<string>((geschiedenis ?? new HashSet<string>()).Append(gebouwbrokMetExpressie.Naam)) ).
                Or(_ => false, b => b) &&
                        IsToegestaan(GeefActieveOptie(referentie.Gebouwbrok as Gebouwdeel), geschiedenis ).
                        Or(_ => false, b => b);
        }

        /// <summary>
        /// True when the brick is allowed and at least one allowed option's material set contains
        /// the brick's active material.
        /// </summary>
        private bool HeeftToegestaneMateriaalbrokOptie(HashSet<string> geschiedenis, EvalReferentie referentie)
        {
            return IsToegestaan(referentie.Gebouwbrok as Materiaalbrok).Or(_ => false, b => b) &&
                            (referentie.Gebouwbrok as Materiaalbrok).Opties.Where(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains(GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok))).
                            Any(optie => IsToegestaan(optie, false, geschiedenis).Or(_ => false, b => b));
        }

        /// <summary>
        /// Material bricks bind the active material name, or "" when there is none. Parts bind
        /// their active option name, typed by the part's ReceptVariabele. DhInt parses as int and
        /// leaves the variable unbound when parsing fails. DhDouble accepts a decimal comma ("2,5"
        /// gives 2.5) and throws on non-numeric names. Any other type binds the raw name.
        /// </summary>
        private void VoegGebouwbrokEvalVariabelenToe(EvalReferentie referentie, List<string> varNamen, EvalVariabelen evalVariabelen)
        {
            if (referentie.Gebouwbrok is Materiaalbrok)
            {
                foreach (var v in varNamen)
                {
                    evalVariabelen.ZetVariabele(v, GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok) == null ? "" : GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok).Naam);
                }
            }
            else
            {
                var deel = (referentie.Gebouwbrok as Gebouwdeel);
                if (deel.ReceptVariabele.WaardeType == eItemWaardeType.DhInt)
                {
                    int value = 0;
                    // GeefActieveOptie is not null here, because BepaalEvalVariabelen skips parts
                    // without an active option.
                    if (int.TryParse(GeefActieveOptie(deel).Naam, out value))
                    {
                        foreach (var v in varNamen)
                        {
                            evalVariabelen.ZetVariabele(v, value);
                        }
                    }
                }
                else if (deel.ReceptVariabele.WaardeType == eItemWaardeType.DhDouble)
                {
                    foreach (var v in varNamen)
                    {
                        evalVariabelen.ZetVariabele(v, double.Parse(GeefActieveOptie(deel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    foreach (var v in varNamen)
                    {
                        evalVariabelen.ZetVariabele(v, GeefActieveOptie(deel).Naam);
                    }
                }
            }
        }

        /// <summary>
        /// Bracket prefixes are found case-insensitively. For stramien and site, every known value
        /// is bound, not only the ones the expression names.
        /// </summary>
        private void VoegBijzondereReferentieEvalVariabelenToe(string expressie, EvalVariabelen evalVariabelen)
        {
            if (expressie.ToLowerInvariant().Contains("[stramien:"))
            {
                foreach (var kvp in StramienParameterWaardes)
                {
                    evalVariabelen.ZetVariabele("stramien:" + kvp.Key, kvp.Value);
                }
            }

            if (expressie.ToLowerInvariant().Contains("[site:"))
            {
                foreach (var kvp in SiteReferentieWaardes)
                {
                    if (kvp.Key.IsNumeriekeOptie)
                    {
                        evalVariabelen.ZetVariabele("site:" + kvp.Key.Naam, kvp.Value.GetalWaarde);
                    }
                    else if (kvp.Key.IsTekstOptie)
                    {
                        evalVariabelen.ZetVariabele("site:" + kvp.Key.Naam, kvp.Value.TekstWaarde);
                    }
                    else if (kvp.Key.Keuzes.All(keuze => Regex.Match(keuze.Value, @"^-?\d+$").Success))
                    {
                        evalVariabelen.ZetVariabele("site:" + kvp.Key.Naam, Convert.ToInt32(kvp.Value.ActieveKeuze.Value));
                    }
                    else
                    {
                        evalVariabelen.ZetVariabele("site:" + kvp.Key.Naam, kvp.Value.ActieveKeuze.Value);
                    }
                }
            }

            if (expressie.ToLowerInvariant().Contains("[linkerbuur:"))
            {
                if (LinkerBuur != null)
                {
                    // The regex runs on the lowercased text, so the captured name is lowercase.
                    // Only its last backslash segment is compared, case-insensitively, with part
                    // names in this definition. Example: [LinkerBuur:Gevel\Raam] yields raam,
                    // which matches a part named Raam bound as linkerbuur:Raam.
                    var matches = Regex.Matches(expressie.ToLowerInvariant(), @"\[linkerbuur:([^\]]+)\]");
                    foreach (Match match in matches)
                    {
                        foreach (var deel in mWoningDefinitie.AlleGebouwdelen.Where(deel => deel.Naam.Equals(match.Groups[1].Value.Split('\\').Last(), StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // All-numeric option lists bind as double, accepting a decimal comma.
                            // The value is the neighbour's active option for the same part object.
                            if (deel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                            {
                                evalVariabelen.ZetVariabele("linkerbuur:" + deel.Naam, double.Parse(LinkerBuur.GeefActieveOptie(deel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                evalVariabelen.ZetVariabele("linkerbuur:" + deel.Naam, LinkerBuur.GeefActieveOptie(deel).Naam);
                            }
                        }
                    }
                }
            }

            if (expressie.ToLowerInvariant().Contains("[rechterbuur:"))
            {
                if (RechterBuur != null)
                {
                    // Same matching as for the left neighbour, but reading the right neighbour's
                    // active options.
                    var matches = Regex.Matches(expressie.ToLowerInvariant(), @"\[rechterbuur:([^\]]+)\]");
                    foreach (Match match in matches)
                    {
                        foreach (var deel in mWoningDefinitie.AlleGebouwdelen.Where(deel => deel.Naam.Equals(match.Groups[1].Value.Split('\\').Last(), StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (deel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                            {
                                evalVariabelen.ZetVariabele("rechterbuur:" + deel.Naam, double.Parse(RechterBuur.GeefActieveOptie(deel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                evalVariabelen.ZetVariabele("rechterbuur:" + deel.Naam, RechterBuur.GeefActieveOptie(deel).Naam);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists each brok reference that appears in the expression as [name], compared
        /// case-insensitively. Without an owner, every part and material brick is tried under its
        /// name, its full path and its path without the leading backslash. With an owner, only its
        /// dependencies are tried, with path segments joined by backslashes; for requirements only
        /// Vereist and Cad dependencies count. The same brok may appear under several names.
        /// </summary>
        private List<EvalReferentie> BepaalReferenties(string expressie, Gebouwbrok gebouwbrokMetExpressie, bool isVereist)
        {
            var referenties = new List<EvalReferentie>();
            if (gebouwbrokMetExpressie == null)
            {
                foreach (var brok in mWoningDefinitie.AlleGebouwdelen.Concat<Gebouwbrok>(mWoningDefinitie.AlleMateriaalBrokken).ToList())
                {
                    var ref1 = new EvalReferentie(brok, brok.Naam);
                    var ref2 = new EvalReferentie(brok, mWoningDefinitie.GeefGebouwbrokPad(brok));
                    if (ExpressieContains(expressie, ref1))
                        referenties.Add(ref1);
                    if (ExpressieContains(expressie, ref2))
                        referenties.Add(ref2);

                    if (gebouwbrokMetExpressie == null)
                    {
                        var ref3 = new EvalReferentie(brok, mWoningDefinitie.GeefGebouwbrokPad(brok).TrimStart('\\'));
                        if (ExpressieContains(expressie, ref3))
                           referenties.Add(ref3);
                    }
                }
            }
            else
            {
                var dependencies = gebouwbrokMetExpressie.Dependencies;
                if (isVereist)
                    dependencies = new HashSet<PadDependency>(dependencies.Where(dep => dep.DependencyType == Gebouwbrok.DependencyType.Vereist || dep.DependencyType == Gebouwbrok.DependencyType.Cad)); //Sommige huidige brokken> cad: kunnen veralgemeend worden met meer vereist verbindingen
                foreach (var dep in dependencies)
                {
                    var gebouwdeel = dep.Doel as Gebouwdeel;
                    var materiaalbrok = dep.Doel as Materiaalbrok;
                    if (gebouwdeel != null)
                    {
                        var ref1 = new EvalReferentie(gebouwdeel, string.Join("\\", dep.Pad));
                        if (ExpressieContains(expressie, ref1))
                            referenties.Add(ref1);
                    }
                    else if (materiaalbrok != null)
                    {
                        var ref1 = new EvalReferentie(materiaalbrok, string.Join("\\", dep.Pad));
                        if (ExpressieContains(expressie, ref1))
                            referenties.Add(ref1);
                    }
                }
            }
            return referenties;
        }

        /// <summary>
        /// Converts every outcome into an Either: Right(result) on success, Left with a reason on
        /// parse failure, false result or exception.
        /// </summary>
        private Either<string, object> ExecuteerEval(string expressie, EvalVariabelen evalVariabelen, string gebouwbrokNaam, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
        {
            try
            {

                DhEvaluatie evaluatie;
                // Parsed once per expression text. When two threads parse the same text at once,
                // TryAdd keeps the first instance and the other thread uses its own instance for
                // this call.
                if (!m_Evaluaties.TryGetValue(expressie, out evaluatie))
                {
                    evaluatie = new DhEvaluatie();
                    evaluatie.Parse(expressie);
                    m_Evaluaties.TryAdd(expressie, evaluatie);
                }

                // A failed parse stays cached, so later calls return Parsen mislukt without
                // parsing again. Logging is skipped only when the caller asks for it and the
                // expression has no brackets.
                if (evaluatie.Root == null)
                {
                    if (expressie.Contains("[") || expressie.Contains("]") || !negeerWarningsVoorExpressiesZonderBlokhaken)
                    {
                        m_Logger.Error("Fout in expressie \"" + expressie + "\"" + (gebouwbrokNaam == null ? "" : " in gebouwbrok "+gebouwbrokNaam));
                    }
                    return Either<string, object>.Left("Parsen mislukt");
                }

                // The evaluator instance is shared through the cache, so its result and variables
                // are reset and used under a lock.
                lock(evaluatie)
                {
                    evaluatie.Resultaat.Resultaat = true;
                    evaluatie.Resultaat.Melding = "";
                    foreach (DhBasisVariabele variabele in evaluatie.Variabelen) //Bij hergebruik van het evaluatie object blijven voorgaande waardes in de variabelen staan => reset
                    {
                        variabele.Waarde = null;
                    }

                    evalVariabelen.PropageerNaarEvalVariabelen(evaluatie.Variabelen);
                    var result = evaluatie.Execute();
                    if (evaluatie.Resultaat.Resultaat)
                    {
                        return Either<string, object>.Right(result);
                    }
                    else
                    {
                        if (evaluatie.Variabelen.Cast<DhBasisVariabele>().Any(variabele => variabele.Waarde == null)) //Enkel niet toegestaan wanneer variabele ontbreekt
                        {
                            return Either<string, object>.Left("Niet toegestaan");
                        }
                        else
                        {
                            return Either<string, object>.Left(evaluatie.Resultaat.Melding);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions become Left(message), logged by the same rule as a failed parse.
                if (expressie.Contains("[") || expressie.Contains("]") || !negeerWarningsVoorExpressiesZonderBlokhaken)
                {
                    m_Logger.Error(String.Format("Fout bij uitvoeren expressie \"{0}\"{1}: {2}", expressie, gebouwbrokNaam == null ? "" : " in gebouwbrok " + gebouwbrokNaam, e.Message));
                }
                return Either<string, object>.Left(e.Message);
            }
        }

        /// <summary>
        /// Memoised per (expression, name). The test is a substring search for the bracketed name,
        /// so [raam] does not match inside [gevel\raam].
        /// </summary>
        private bool ExpressieContains(string expressie, EvalReferentie referentie)
        {
            var key = new Tuple<string, string>(expressie, referentie.VariabeleNaam);

            bool cachedResult = false;
            if (mBevatCache.TryGetValue(key, out cachedResult))
                return cachedResult;

            cachedResult = expressie.ToLower().Contains("[" + referentie.VariabeleNaam.ToLowerInvariant() + "]");

            mBevatCache.TryAdd(key, cachedResult);

            return cachedResult;
        }

        /// <summary>
        /// Lazy iterator: it yields allowed parts whose active option is allowed, then recurses
        /// into allowed modules. The cache level is raised at the first MoveNext, and the matching
        /// lower runs only when enumeration reaches the end.
        /// </summary>
        public IEnumerable<Gebouwdeel> GeefActieveGebouwdelen(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            mToegestaanCache.VerhoogCacheNivo();
            foreach (var gebouwdeel in gebouwbrokken.OfType<Gebouwdeel>())
            {
                if (IsToegestaan(gebouwdeel).Or(_ => false, b => b) && GeefActieveOptie(gebouwdeel) != null)
                {
                    if (IsToegestaan(GeefActieveOptie(gebouwdeel)).Or(_ => false, b => b))
                        yield return gebouwdeel;
                }
            }

            foreach (var gebouwmodule in gebouwbrokken.OfType<Gebouwmodule>().Where(module => IsToegestaan(module).Or(_ => false, b => b)))
            {
                foreach (var gebouwdeel in GeefActieveGebouwdelen(gebouwmodule.Gebouwbrokken))
                    yield return gebouwdeel;
            }
            mToegestaanCache.VerlaagCacheNivo();
        }

        /// <summary>
        /// ToList inside the bracket forces every check to run before the level is lowered; a
        /// deferred Where would run after it. A part counts only if it and at least one of its
        /// options are allowed.
        /// </summary>
        public List<Gebouwdeel> GeefToegestaneGebouwdelen()
        {
            mToegestaanCache.VerhoogCacheNivo();
            var toegestaneGebouwdelen = mWoningDefinitie.AlleGebouwdelen
                .Where(gebouwdeel => IsToegestaan(gebouwdeel).Or(_ => false, b => b) &&
                    gebouwdeel.Opties.Any(optie => IsToegestaan(optie).Or(_ => false, b => b)))
                .ToList();
            mToegestaanCache.VerlaagCacheNivo();
            return toegestaneGebouwdelen;
        }

        /// <summary>
        /// Same rule for material bricks: the brick and at least one of its options must be
        /// allowed.
        /// </summary>
        public List<Materiaalbrok> GeefToegestaneMateriaalbrokken()
        {
            mToegestaanCache.VerhoogCacheNivo();
            var toegestaneMateriaalbrokken = mWoningDefinitie.AlleMateriaalBrokken
                .Where(materiaalbrok => IsToegestaan(materiaalbrok).Or(_ => false, b => b) &&
                    materiaalbrok.Opties.Any(optie => IsToegestaan(optie).Or(_ => false, b => b)))
                .ToList();
            mToegestaanCache.VerlaagCacheNivo();
            return toegestaneMateriaalbrokken;
        }

        /// <summary>
        /// Allowed options in declaration order, all checked within one cache level.
        /// </summary>
        public List<GebouwdeelOptie> GeefToegestaneOpties(Gebouwdeel gebouwdeel)
        {
            mToegestaanCache.VerhoogCacheNivo();
            var toegestaneOpties = gebouwdeel.Opties.Where(optie => IsToegestaan(optie).Or(_ => false, b => b)).ToList();
            mToegestaanCache.VerlaagCacheNivo();
            return toegestaneOpties;
        }

        /// <summary>
        /// Prefers the option's DefaultMateriaal, else the first material of its set, or null for
        /// an empty set. The option's MateriaalSet must not be null.
        /// </summary>
        private static Materiaal GeefDefaultOfEersteMateriaal(MateriaalbrokOptie nieuweActieveMateriaalbrokOptie)
        {
            if (nieuweActieveMateriaalbrokOptie.DefaultMateriaal != null)
                return nieuweActieveMateriaalbrokOptie.DefaultMateriaal;

            return nieuweActieveMateriaalbrokOptie.MateriaalSet.Materialen.FirstOrDefault();
        }

        private List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            return DependencyGraph.Sort(gebouwbrokken);
        }

        /// <summary>
        /// Copying the handler first means an unsubscribe between the null check and the call
        /// cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A changed typology list resets to its first typology, not the standard one; the setter
        /// runs a full pass when that differs from the current one.
        /// </summary>
        private void WoningDefinitie_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Typologieen")
            {
                ActieveTypologie = mWoningDefinitie.Typologieen.FirstOrDefault();
            }
        }

        /// <summary>
        /// Raised by the definition; only the broks that AfhankelijkVan returns for the option's
        /// part are rechecked.
        /// </summary>
        private void Definitie_ActieveOptieChanged(GebouwdeelOptie optie)
        {
            UpdateActieveOpties(optie.Parent);
        }

        /// <summary>
        /// Pairs a brok with the text used for it inside brackets; one brok can be referenced under
        /// several names in the same expression.
        /// </summary>
        private class EvalReferentie
        {
            public Gebouwbrok Gebouwbrok { get; private set; }
            public string VariabeleNaam { get; private set; }

            public EvalReferentie(Gebouwbrok gebouwbrok, string variabeleNaam)
            {
                Gebouwbrok = gebouwbrok;
                VariabeleNaam = variabeleNaam;
            }
        }

        /// <summary>
        /// Bindings by name, copied into the evaluator's variables by case-insensitive name match.
        /// Evaluator variables with no binding keep the null that ExecuteerEval set.
        /// </summary>
        private class EvalVariabelen
        {
            private Dictionary<string, EvalVariabele> Variabelen = new Dictionary<string, EvalVariabele>();

            internal void PropageerNaarEvalVariabelen(DhBasisVariabelen dhBasisVariabelen)
            {
                foreach (var evalVariabele in Variabelen.Values)
                {
                    foreach (DhBasisVariabele v in dhBasisVariabelen)
                    {
                        if (v.Naam.Equals(evalVariabele.Naam, StringComparison.InvariantCultureIgnoreCase))
                        {
                            v.Waarde = evalVariabele.Waarde;
                            v.WaardeType = eItemWaardeType.DhInt;
                        }
                    }
                }
            }

            internal void ZetVariabele(string varnaam, double waarde)
            {
                ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhDouble);
            }

            internal void ZetVariabele(string varnaam, int waarde)
            {
                ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhInt);
            }

            internal void ZetVariabele(string varnaam, string waarde)
            {
                ZetVariabeleMetType(varnaam, waarde, eItemWaardeType.DhString);
            }

            private void ZetVariabeleMetType(string varnaam, object waarde, eItemWaardeType wt)
            {
                // Assigning through the indexer overwrites, so binding the same name twice keeps
                // the last value.
                Variabelen[varnaam] = new EvalVariabele()
                {
                    Naam = varnaam,
                    Waarde = waarde,
                    WaardeType = wt
                };
            }
        }

        /// <summary>
        /// Holder for one binding: its name, value and value type.
        /// </summary>
        private class EvalVariabele
        {
            public string Naam { get; set; }
            public object Waarde { get; set; }
            public eItemWaardeType WaardeType { get; set; }
        }
    }
}
