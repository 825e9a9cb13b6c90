/*
 * Wraps one block definition together with a dependency-graph wrapper, and forwards almost every
 * query and change to that wrapper, which holds the active options, materials, typology, site
 * values and grid values. The neighbour setters keep two sets of links in step: this instance's
 * own links and the links between the wrappers. Expressions are rewritten by PostProcess before
 * the wrapper evaluates them. EvalGetal turns those results into numbers for typology offsets,
 * camera positions and mirroring, and VulIn fills relation templates from the active options. Copy
 * builds a fresh wrapper and then loads the current state into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;

namespace CylaZo.WoningInstantie
{
    /// <summary>
    /// One configured house: a block definition (Definitie) with the choices made on it. The
    /// choices, the typology and the site values are held by the dependency-graph wrapper, which
    /// re-checks them after each change; the neighbours are instances of their own.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Id} {Definitie.SubMap}")]
    public class WoningInstantie
    {
        /// <summary>
        /// The neighbour getters return these fields, not the wrapper's links, so the two are kept
        /// equal only through the setters below.
        /// </summary>
        private WoningInstantie mLinkerBuur;
        private WoningInstantie mRechterBuur;

        public int Id { get; private set; }
        public Woning Definitie { get; private set; }
        public IDependencyGraphWrapper DependencyGraphWrapper { get; private set; }

        public WoningInstantie(int id, Woning definitie, IDependencyGraphWrapper wrapper = null)
        {
            Id = id;
            Definitie = definitie;
            // A wrapper passed in is used as it is; without one, a new wrapper is built from the
            // same id and definition, which is what Copy relies on.
            DependencyGraphWrapper = wrapper ?? new DependencyGraphWrapper(id, definitie);
        }

        public WoningInstantie LinkerBuur
        {
            get { return mLinkerBuur; }
            // Only this side of the pair is linked: the neighbour's own RechterBuur is left as it
            // was. Null clears both the field and the wrapper link through the null-conditional.
            set { mLinkerBuur = value; DependencyGraphWrapper.LinkerBuur = value?.DependencyGraphWrapper; }
        }

        public WoningInstantie RechterBuur
        {
            get { return mRechterBuur; }
            set { mRechterBuur = value; DependencyGraphWrapper.RechterBuur = value?.DependencyGraphWrapper; }
        }

        public Typologie ActieveTypologie
        {
            get { return DependencyGraphWrapper.ActieveTypologie; }
            set { DependencyGraphWrapper.ActieveTypologie = value; }
        }

        public ObservableDictionary<SiteReferentie, SiteReferentieWaarde> SiteReferentieWaardes
        {
            get { return DependencyGraphWrapper.SiteReferentieWaardes; }
            set { DependencyGraphWrapper.SiteReferentieWaardes = value; }
        }

        public ObservableDictionary<string, int> StramienParameterWaardes
        {
            get { return DependencyGraphWrapper.StramienParameterWaardes; }
            set { DependencyGraphWrapper.StramienParameterWaardes = value; }
        }

        /// <summary>
        /// The allowed parts with an allowed active option, modules included.
        /// </summary>
        public IEnumerable<Gebouwdeel> ActieveGebouwdelen
        {
            // Computed again on every read from the definition's building parts, so the result
            // follows the latest choices.
            get { return DependencyGraphWrapper.GeefActieveGebouwdelen(Definitie.Gebouwbrokken); }
        }

        public GebouwdeelOptie GeefActieveOptie(Gebouwdeel gebouwdeel) => DependencyGraphWrapper.GeefActieveOptie(gebouwdeel);

        public void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate = true) => DependencyGraphWrapper.ZetActieveOptie(gebouwdeel, optie, metUpdate);

        public Materiaal GeefActiefMateriaal(Materiaalbrok materiaalbrok) => DependencyGraphWrapper.GeefActiefMateriaal(materiaalbrok);

        public void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate = true) => DependencyGraphWrapper.ZetActiefMateriaal(materiaalbrok, materiaal, metUpdate);

        public ObservableDictionary<Gebouwbrok, ActieveToestand> GeefActieveToestanden() => DependencyGraphWrapper.GeefActieveToestanden();

        public void ZetActieveToestanden(ObservableDictionary<Gebouwbrok, ActieveToestand> actieveToestanden) => DependencyGraphWrapper.ZetActieveToestanden(actieveToestanden);

        public void MaakDefaultsActief() => DependencyGraphWrapper.MaakDefaultsActief();

        public void BatchUpdate(Dictionary<int, string> woningChanges, bool defaultIfAbsent = false,
            Dictionary<string, string> siteChanges = null, string linkerBuurTypologie = null,
            Dictionary<int, string> linkerbuurChanges = null, string rechterBuurTypologie = null,
            Dictionary<int, string> rechterbuurChanges = null, Dictionary<string, int> stramienChanges = null)
        {
            DependencyGraphWrapper.BatchUpdate(woningChanges, defaultIfAbsent, siteChanges, linkerBuurTypologie, linkerbuurChanges,
                rechterBuurTypologie, rechterbuurChanges, stramienChanges);
        }

        public bool BPTHeeftWoonFunctie => Definitie.BPTHeeftWoonFunctie;

        public bool BPTHeeftUtiliteitFunctie => Definitie.BPTHeeftUtiliteitFunctie;

        public void UpdateActieveOpties(Gebouwbrok bron) => DependencyGraphWrapper.UpdateActieveOpties(bron);

        /// <summary>
        /// A failed check counts as not allowed.
        /// </summary>
        public bool IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis = null) => DependencyGraphWrapper.IsToegestaan(optie, geschiedenis).Or(_ => false, b => b);

        /// <summary>
        /// Same folding as the overloads around it: a failed check becomes false and a successful
        /// one passes its boolean through.
        /// </summary>
        public bool IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan = false, HashSet<string> geschiedenis = null) => DependencyGraphWrapper.IsToegestaan(optie, negeerParentToegestaan, geschiedenis).Or(_ => false, b => b);

        public bool IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis = null) => DependencyGraphWrapper.IsToegestaan(gebouwmodule, geschiedenis).Or(_ => false, b => b);

        public bool IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis = null) => DependencyGraphWrapper.IsToegestaan(materiaalbrok, geschiedenis).Or(_ => false, b => b);

        public bool IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis = null) => DependencyGraphWrapper.IsToegestaan(gebouwdeel, geschiedenis).Or(_ => false, b => b);

        public Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie = null, GebouwdeelOptie optieReferentie = null, bool isVereist = false,
            HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
        {
            // The rewrite by PostProcess always comes first, so a null expression reaches the
            // evaluator as an empty string.
            return DependencyGraphWrapper.Eval(PostProcess(expressie), gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, negeerWarningsVoorExpressiesZonderBlokhaken);
        }

        /// <summary>
        /// Every site reference of the definition gets a value, kept where it has one: the first
        /// choice of a choice reference, else empty.
        /// </summary>
        public void InitialiseerSiteReferentieWaardes(Woning definitie)
        {
            foreach (var siteReferentie in definitie.BijzondereReferenties.SiteReferenties)
            {
                // Existing entries are kept, so calling this again only fills in references added
                // to the definition since the last call. The definition passed in is used here,
                // not the Definitie property.
                if (!SiteReferentieWaardes.ContainsKey(siteReferentie))
                    SiteReferentieWaardes.Add(siteReferentie, new SiteReferentieWaarde { ActieveKeuze = siteReferentie.Keuzes.FirstOrDefault(), TekstWaarde = "" });
            }
        }

        /// <summary>
        /// The image name for the active typology, else the fallback.
        /// </summary>
        public string GeefAfbeeldNaam(ObservableDictionary<Typologie, string> afbeeldnamenPerTypologie, Gebouwbrok gebouwbrok, string fallback)
        {
            // Read once into a local, so the wrapper property is read a single time during the
            // checks.
            var typologie = ActieveTypologie;
            // An entry holding an empty string counts as missing, so the fallback is returned.
            if (typologie != null && afbeeldnamenPerTypologie != null && afbeeldnamenPerTypologie.ContainsKey(typologie) && !string.IsNullOrEmpty(afbeeldnamenPerTypologie[typologie]))
                return afbeeldnamenPerTypologie[typologie];
            return fallback;
        }

        /// <summary>
        /// A second house on the same definition with the same choices, typology and site values.
        /// </summary>
        public WoningInstantie Copy()
        {
            // No wrapper is passed, so the copy gets its own new wrapper, and later choices on
            // either instance stay separate.
            var kopie = new WoningInstantie(Id, Definitie);
            kopie.ActieveTypologie = ActieveTypologie;
            // Each dictionary is a new collection built from the same keys and values, so adding
            // or removing entries on the copy leaves the original's collections alone.
            kopie.SiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>(SiteReferentieWaardes.Select(kv => new ObservableKeyValuePair<SiteReferentie, SiteReferentieWaarde>(kv.Key, kv.Value)));
            kopie.StramienParameterWaardes = new ObservableDictionary<string, int>(StramienParameterWaardes.Select(kv => new ObservableKeyValuePair<string, int>(kv.Key, kv.Value)));
            kopie.ZetActieveToestanden(new ObservableDictionary<Gebouwbrok, ActieveToestand>(GeefActieveToestanden().Select(kv => new ObservableKeyValuePair<Gebouwbrok, ActieveToestand>(kv.Key, kv.Value))));
            // The copy points to the same neighbour instances, but those neighbours still point
            // back to the original.
            kopie.LinkerBuur = LinkerBuur;
            kopie.RechterBuur = RechterBuur;
            return kopie;
        }

        /// <summary>
        /// An empty requirement is met; otherwise only a requirement that evaluates to true is.
        /// </summary>
        public bool EvalVereist(string vereist, Gebouwbrok gebouwbrok, GebouwdeelOptie optie)
        {
            if (string.IsNullOrEmpty(vereist))
                return true;
            // The evaluation runs with isVereist set. A failure, or any non-boolean result such as
            // the integer 1, counts as not met.
            return Eval(vereist, gebouwbrok, optie, true).Or(_ => false, obj => obj is bool && (bool)obj);
        }

        /// <summary>
        /// Rewrites a comma-delimited ANDERS (the otherwise-branch of ALS) to TRUE, as
        /// KostenRegel.PostProcessedHoveelheid does, so the evaluator can parse it.
        /// </summary>
        public static string PostProcess(string expressie)
        {
            // The commas on both sides are captured and written back. So "ALS(x, 1, anders, 2)"
            // becomes "ALS(x, 1, TRUE, 2)", while an ANDERS without a comma on both sides stays
            // unchanged.
            return Regex.Replace(expressie ?? "", @"(,\s*)ANDERS(\s*,)", "$1TRUE$2", RegexOptions.IgnoreCase);
        }

        public DhGePunt BepaalTypologieOffset()
        {
            // Without a typology the offset is the origin, and camera positions are then used
            // unshifted.
            if (ActieveTypologie == null)
                return new DhGePunt(0, 0, 0);
            // Each axis is evaluated on its own, so an axis whose expression fails or does not
            // give a number contributes 0.
            return new DhGePunt(EvalGetal(ActieveTypologie.OffsetX), EvalGetal(ActieveTypologie.OffsetY), EvalGetal(ActieveTypologie.OffsetZ));
        }

        /// <summary>
        /// The camera position and its target, both moved by the typology offset.
        /// </summary>
        public Tuple<DhGePunt, DhGePunt> GeefCameraLokatie(CameraStandpunt standpunt)
        {
            var offset = BepaalTypologieOffset();
            // Example: X evaluating to 2 with OffsetX evaluating to 10 gives a position x of 12.
            var positie = new DhGePunt(EvalGetal(standpunt.X) + offset.x, EvalGetal(standpunt.Y) + offset.y, EvalGetal(standpunt.Z) + offset.z);
            var doel = new DhGePunt(EvalGetal(standpunt.DoelX) + offset.x, EvalGetal(standpunt.DoelY) + offset.y, EvalGetal(standpunt.DoelZ) + offset.z);
            return Tuple.Create(positie, doel);
        }

        private double EvalGetal(string expressie)
        {
            double waarde;
            // A failed evaluation gives "0", and a null result gives "", which does not parse and
            // leaves 0. A non-numeric result such as True also leaves 0. Both ToString and
            // TryParse use the current culture, so a double result parses back.
            double.TryParse(Eval(expressie).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out waarde);
            return waarde;
        }

        /// <summary>
        /// Fills the part names in brackets of a relation template with their active options;
        /// [optie] is the given option, [site:naam] a site value. What is not found becomes "???".
        /// </summary>
        public string VulIn(string relatieTemplate, string optieNaam, Gebouwbrok gebouwbrok)
        {
            if (string.IsNullOrEmpty(relatieTemplate))
                return "";

            // The given option is substituted before the general bracket pass, so [optie] is never
            // looked up as a part name.
            string ingevuld = Regex.Replace(relatieTemplate, @"\[optie\]", optieNaam ?? "", RegexOptions.IgnoreCase);

            return Regex.Replace(ingevuld, @"\[([^\]]+)\]", match =>
            {
                // Both sides are lower-cased invariantly, so matching ignores case. For example,
                // "[Site:Dak]" becomes "site:dak", and Substring(5) leaves "dak".
                string referentie = match.Groups[1].Value.ToLowerInvariant();
                if (referentie.StartsWith("site:"))
                {
                    // When no site name matches, the entry found is null, and the chain below
                    // falls through to "???"; a missing choice does the same.
                    var site = SiteReferentieWaardes.FirstOrDefault(kv => kv.Key.Naam.ToLowerInvariant() == referentie.Substring(5));
                    return site?.Value?.ActieveKeuze?.Value ?? "???";
                }

                // With a building part given, only parts in its scope are searched; otherwise
                // every part of the definition is. The first name match wins.
                var gebouwdeel = (gebouwbrok == null ? Definitie.AlleGebouwdelen : Definitie.GebouwbrokkenInScope(gebouwbrok, true, false).OfType<Gebouwdeel>())
                    .FirstOrDefault(deel => deel.Naam.ToLowerInvariant() == referentie);
                var optie = gebouwdeel == null ? null : GeefActieveOptie(gebouwdeel);
                return optie == null ? "???" : optie.Naam;
            });
        }

        public string VulRelatieIn(GebouwdeelOptie optie, Gebouwdeel gebouwdeel)
        {
            // A non-empty override on the option takes precedence over the part's own relation.
            return VulIn(String.IsNullOrEmpty(optie.RelatieOverride) ? gebouwdeel.Relatie : optie.RelatieOverride, optie.Naam, gebouwdeel);
        }

        /// <summary>
        /// The relation and the post-processing recipes of each visible active geometry part, by
        /// the part's Id.
        /// </summary>
        public Dictionary<int, Relaties> VulRelatiesIn()
        {
            // Grouping by Id and keeping the first part per Id keeps ToDictionary from throwing
            // when the same Id appears twice.
            return ActieveGebouwdelen.Where(gebouwdeel => GeefActieveOptie(gebouwdeel).Functie.Naam == FunctieStatus.Geometrie && gebouwdeel.Zichtbaar)
                .GroupBy(gebouwdeel => gebouwdeel.Id).Select(groep => groep.First()).ToDictionary(
                gebouwdeel => gebouwdeel.Id,
                gebouwdeel =>
                {
                    var optie = GeefActieveOptie(gebouwdeel);
                    // The recipe names go through the same template filling as the relation, with
                    // the active option's name filled in for [optie].
                    return new Relaties(VulRelatieIn(optie, gebouwdeel), gebouwdeel.NabewerkingsRecepten.Select(recept => VulIn(recept.ReceptNaam, optie.Naam, gebouwdeel)));
                });
        }

        public Double? SpiegelX()
        {
            // Passing null skips the per-part check, so only the typology decides.
            return SpiegelX(null);
        }

        /// <summary>
        /// The mirror value of the typology, or null when the typology is not mirrored or the part
        /// does not mirror with it.
        /// </summary>
        public Double? SpiegelX(Gebouwdeel gebouwdeel)
        {
            // Null comes back in three cases: there is no typology, the typology says no mirroring
            // for this house, or the given part does not mirror along with it.
            if (ActieveTypologie == null || !ActieveTypologie.MoetGespiegeldWorden(this) || (gebouwdeel != null && !gebouwdeel.GeefMeespiegelen(ActieveTypologie, Definitie)))
                return null;

            // An int result is widened to a double. Any other type, or a failed evaluation, gives
            // null.
            return Eval(ActieveTypologie.SpiegelFormule).Or(_ => null as Double?, x => x is int ? (Double?)(int)x : x is double ? (Double?)(double)x : null);
        }
    }
}
