/*
 * Evaluates expressions for a Woning by binding the building pieces that an expression references
 * in square brackets as variables, then running a parsed DhEvaluatie. Eval collects the candidate
 * references either from every building part and material piece or from the dependencies of one
 * context piece. In required mode it keeps only references that IsToegestaan allows, and a history
 * of piece names stops cycles between mutual requirements. It then adds site and neighbour
 * variables and hands off to ExecuteerEval, which shares one parsed evaluation per expression text
 * through m_Evaluaties. VulIn and its callers fill the same bracket references with active option
 * names as plain text, while BepaalTypologieOffset and SpiegelX evaluate typology formulas through
 * Eval.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Xml.Serialization;
using LorsaLin;
using DhEval;
using DhGeometrie;
using FenteNia;
using System.Text.RegularExpressions;
using DhGebouwModel;
using System.Security.Cryptography;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        #region Publieke functies

        /// <summary>
        /// Returns Right with the evaluation result or Left with a message; geschiedenis carries
        /// the names of pieces whose requirements are already being checked further up the call
        /// chain.
        /// </summary>
        public Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis = null)
        {
            // When required-ness is being checked and this piece already appears in the history,
            // it counts as satisfied, so two pieces that require each other do not recurse without
            // end.
            if (isVereist && geschiedenis != null && gebouwbrokMetExpressie != null && geschiedenis.Contains(gebouwbrokMetExpressie.Naam))
                return Either<string, object>.Right(true);

            // An empty or null expression is not evaluated and gives a Left with an empty message.
            if (string.IsNullOrEmpty(expressie))
                return Either<string, object>.Left("");

            var referenties = new List<EvalReferentie>();
            
            // Without a context piece every building part and material piece is a candidate,
            // matched by its name, by its full path and by that path without the leading
            // backslash: a piece with path Gevel, Raam matches [Raam], [\Gevel\Raam] or
            // [Gevel\Raam], and each form found adds its own reference.
            if (gebouwbrokMetExpressie == null)
                foreach (Gebouwbrok gebouwbrok in AlleGebouwdelen.AsEnumerable<Gebouwbrok>().Concat(AlleMateriaalBrokken).ToList())
                {
                    EvalReferentie naamReferentie = new EvalReferentie(gebouwbrok, gebouwbrok.Naam);
                    EvalReferentie padReferentie = new EvalReferentie(gebouwbrok, GeefGebouwbrokPad(gebouwbrok));

                    if (ExpressieContains(expressie, naamReferentie))
                    {
                        referenties.Add(naamReferentie);
                    }

                    if (ExpressieContains(expressie, padReferentie))
                    {
                        referenties.Add(padReferentie);
                    }

                    if (gebouwbrokMetExpressie == null)
                    {
                        EvalReferentie pad2Referentie = new EvalReferentie(gebouwbrok, GeefGebouwbrokPad(gebouwbrok).TrimStart('\\'));

                        if (ExpressieContains(expressie, pad2Referentie))
                        {
                            referenties.Add(pad2Referentie);
                        }
                    }
                }
            else
            {
                // With a context piece only its dependencies are candidates, referenced by their
                // dependency path joined with backslashes; in required mode only dependencies
                // flagged as required are kept.
                var deps = gebouwbrokMetExpressie.Dependencies;
                if (isVereist)
                    deps = new HashSet<PadDependency>(deps.Where(dep => dep.IsVereistDependency));

                foreach (PadDependency dep in deps)
                {
                    Gebouwdeel gebouwdeel = dep.Doel as Gebouwdeel;
                    Materiaalbrok materiaalbrok = dep.Doel as Materiaalbrok;

                    if (gebouwdeel != null)
                    {
                        // Dependency targets that are neither a Gebouwdeel nor a Materiaalbrok
                        // produce no reference.
                        EvalReferentie referentie = new EvalReferentie(gebouwdeel, String.Join("\\", dep.Pad));

                        if (ExpressieContains(expressie, referentie))
                        {
                            referenties.Add(referentie);
                        }
                    }
                    else if (materiaalbrok != null)
                    {
                        EvalReferentie referentie = new EvalReferentie(materiaalbrok, String.Join("\\", dep.Pad));

                        if (ExpressieContains(expressie, referentie))
                        {
                            referenties.Add(referentie);
                        }
                    }
                }
            }

            EvalVariabelen evalVariabelen = new EvalVariabelen();

            // The IsToegestaan calls in the loop below run between this raise and the matching
            // VerlaagCacheNivo after the loop, so the two calls must stay paired.
            mToegestaanCache.VerhoogCacheNivo();

            foreach (EvalReferentie referentie in referenties)
            {
                // Pieces with no active option or material get no variable, which leaves the
                // matching evaluator variable null when ExecuteerEval runs.
                if (referentie.Gebouwbrok is Gebouwdeel && ((Gebouwdeel)referentie.Gebouwbrok).ActieveOptie == null)
                    continue;

                if (referentie.Gebouwbrok is Materiaalbrok && ((Materiaalbrok)referentie.Gebouwbrok).ActiefMateriaal == null)
                    continue;

                // In required mode a referenced piece is bound only if it is itself allowed, and a
                // piece already in the history is bound without these checks.
                if (isVereist)
                {
                    if (!(geschiedenis ?? new HashSet<string>()).Contains(referentie.Gebouwbrok.Naam))
                    {
                        HashSet<string> nieuweGeschiedenis = new HashSet<string>(geschiedenis ?? new HashSet<string>());

                        if (gebouwbrokMetExpressie != null)
                        {
                            nieuweGeschiedenis.Add(gebouwbrokMetExpressie.Naam);
                        }

                        if (referentie.Gebouwbrok is Gebouwdeel)
                        {
                            // For a part, both the part and its active option must be allowed; the
                            // part check gets the history extended with the context piece name, so
                            // a requirement that leads back here stops. A Left from IsToegestaan
                            // counts as not allowed.
                            if (!IsToegestaan(((Gebouwdeel)referentie.Gebouwbrok), gebouwbrokMetExpressie == null ? geschiedenis : new HashSet<string>((geschiedenis ?? new HashSet<string>()).Append(gebouwbrokMetExpressie.Naam))).Or(_ => false, b => b))
                            {
                                continue;
                            }

                            if (!IsToegestaan(((Gebouwdeel)referentie.Gebouwbrok).ActieveOptie, geschiedenis).Or(_ => false, b => b))
                            {
                                continue;
                            }
                        }
                        else if (referentie.Gebouwbrok is Materiaalbrok)
                        {
                            // For a material piece, the piece must be allowed and at least one of
                            // its options whose material set contains the active material must be
                            // allowed too.
                            if (!IsToegestaan(((Materiaalbrok)referentie.Gebouwbrok), null).Or(_ => false, b => b))
                            {
                                continue;
                            }

                            if (!((Materiaalbrok)referentie.Gebouwbrok).Opties.Where(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains(((Materiaalbrok)referentie.Gebouwbrok).ActiefMateriaal)).Any(optie => IsToegestaan(optie, false, geschiedenis).Or(_ => false, b => b)))
                                continue;
                        }
                    }
                }

                string variabeleNaam = "";

                // A part that owns optieReferentie is bound under the name "Optie" instead of its
                // reference text.
                if (referentie.Gebouwbrok is Gebouwdeel && ((Gebouwdeel)referentie.Gebouwbrok).Opties.Contains(optieReferentie))
                    variabeleNaam = "Optie";
                else
                    variabeleNaam = referentie.VariabeleNaam;

                if (referentie.Gebouwbrok is Materiaalbrok)
                    evalVariabelen.ZetVariabele(variabeleNaam, ((Materiaalbrok)referentie.Gebouwbrok).ActiefMateriaal == null ? "" : ((Materiaalbrok)referentie.Gebouwbrok).ActiefMateriaal.Naam);
                else
                {
                    Gebouwdeel gebouwdeel = (Gebouwdeel)referentie.Gebouwbrok;

                    // The variable type follows the recipe variable: an integer parse, a double
                    // parse after turning a comma into a point (for example "2,5" becomes 2.5), or
                    // the option name as text; int.Parse throws on a name that is not a whole
                    // number.
                    if (gebouwdeel.ReceptVariabele.WaardeType == eItemWaardeType.iwtGetal)
                        evalVariabelen.ZetVariabele(variabeleNaam, int.Parse(gebouwdeel.ActieveOptie.Naam));
                    else if (gebouwdeel.ReceptVariabele.WaardeType == eItemWaardeType.iwtDouble)
                        evalVariabelen.ZetVariabele(variabeleNaam, double.Parse(gebouwdeel.ActieveOptie.Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                    else
                        evalVariabelen.ZetVariabele(variabeleNaam, gebouwdeel.ActieveOptie.Naam);
                }
            }

            mToegestaanCache.VerlaagCacheNivo();

            // Site values are bound only when the lower-cased expression contains "[site:", each
            // under "site:" plus its name. A choice list whose values all match a whole number,
            // such as "1" and "-2", binds the active choice as an int, while "1" and "A" bind it
            // as text; an empty choice list also takes the int path because All is true on an
            // empty sequence.
            if (expressie.ToLowerInvariant().Contains("[site:"))
            {
                foreach (SiteReferentie siteReferentie in BijzondereReferenties.SiteReferenties)
                {
                    if (siteReferentie.IsNumeriekeOptie)
                        evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, siteReferentie.GetalWaarde);
                    else if (siteReferentie.IsTekstOptie)
                        evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, siteReferentie.TekstWaarde);
                    else if (siteReferentie.Keuzes.All(keuze => Regex.Match(keuze.Value, @"^-?\d+$").Success))
                        evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, Convert.ToInt32(siteReferentie.ActieveKeuze.Value));
                    else 
                        evalVariabelen.ZetVariabele("site:" + siteReferentie.Naam, siteReferentie.ActieveKeuze.Value);
                }
            }

            // A neighbour value becomes a double only if every option of that neighbour's part is
            // numeric, with a comma read as the decimal point; otherwise the choice name is bound
            // as text.
            if (expressie.ToLowerInvariant().Contains("[linkerbuur:"))
            {
                foreach (BuurReferentie buurReferentie in BijzondereReferenties.LinkerBuur.Referenties)
                {
                    if (buurReferentie.Gebouwdeel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                        evalVariabelen.ZetVariabele("linkerbuur:" + buurReferentie.Gebouwdeel.Naam, double.Parse(buurReferentie.Keuze.Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                    else
                        evalVariabelen.ZetVariabele("linkerbuur:" + buurReferentie.Gebouwdeel.Naam, buurReferentie.Keuze.Naam);
                }
            }

            if (expressie.ToLowerInvariant().Contains("[rechterbuur:"))
            {
                foreach (BuurReferentie buurReferentie in BijzondereReferenties.RechterBuur.Referenties)
                {
                    if (buurReferentie.Gebouwdeel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                        evalVariabelen.ZetVariabele("rechterbuur:" + buurReferentie.Gebouwdeel.Naam, double.Parse(buurReferentie.Keuze.Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                    else
                        evalVariabelen.ZetVariabele("rechterbuur:" + buurReferentie.Gebouwdeel.Naam, buurReferentie.Keuze.Naam);
                }
            }

            // The context piece name is passed only for the error log.
            return ExecuteerEval(expressie, evalVariabelen, gebouwbrokMetExpressie == null ? null : gebouwbrokMetExpressie.Naam);
        }

        /// <summary>
        /// Parses each distinct expression text once and keeps it in m_Evaluaties; if two threads
        /// parse the same text at once, TryAdd keeps the first, and the other call runs its own
        /// uncached instance.
        /// </summary>
        private Either<string, object> ExecuteerEval(string expressie, EvalVariabelen evalVariabelen, string gebouwbrokNaam)
        {
            try
            {
                DhEvaluatie evaluatie;

                if (!m_Evaluaties.TryGetValue(expressie, out evaluatie))
                {
                    evaluatie = new DhEvaluatie();
                    evaluatie.Parse(expressie);
                    m_Evaluaties.TryAdd(expressie, evaluatie);
                }

                // A cached instance holds mutable result and variable state, so the lock keeps
                // concurrent callers from interleaving the reset, binding and execution.
                lock (evaluatie)
                {
                    // Resetting the result, the message and every variable value before binding
                    // stops values from an earlier call from leaking into this one.
                    evaluatie.Resultaat.Resultaat = true;
                    evaluatie.Resultaat.Melding = "";

                    foreach (DhBasisVariabele evalVariabele in evaluatie.Variabelen) evalVariabele.Waarde = null;

                    evalVariabelen.PropageerNaarEvalVariabelen(evaluatie.Variabelen);

                    var resultaat = evaluatie.Execute();

                    if (evaluatie.Resultaat.Resultaat)
                    {
                        return Either<string, object>.Right(resultaat);
                    }
                    else
                    {
                        // A failed run in which some variable stayed unbound, because its piece
                        // was skipped or not referenced, reports "Niet toegestaan" instead of the
                        // evaluator's own message.
                        if (evaluatie.Variabelen.Cast<DhBasisVariabele>().Any(variabele=>variabele.Waarde==null))
                            return Either<string, object>.Left("Niet toegestaan");

                        return Either<string, object>.Left(evaluatie.Resultaat.Melding);
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse or execution exception is logged with the expression and piece name and
                // returned as a Left; a failed parse is never cached, so it is parsed again on the
                // next call.
                m_Logger.Error(String.Format("Fout in expressie \"{0}\"{1}: {2}", expressie, gebouwbrokNaam == null ? "" : (" in gebouwbrok " + gebouwbrokNaam), ex.Message));
                return Either<string, object>.Left(ex.Message);
            }
        }

        public DhGePunt BepaalTypologieOffset()
        {
            double offsetX = 0.0;
            double offsetY = 0.0;
            double offsetZ = 0.0;

            // A Left gives "0" and a null result gives ""; when TryParse fails it sets the offset
            // to 0, so each axis falls back to 0.
            double.TryParse(Eval(ActieveTypologie.OffsetX, null, null, false).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetX);
            double.TryParse(Eval(ActieveTypologie.OffsetY, null, null, false).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetY);
            double.TryParse(Eval(ActieveTypologie.OffsetZ, null, null, false).Or(_ => "0", obj => obj == null ? "" : obj.ToString()), out offsetZ);

            return new DhGePunt(offsetX, offsetY, offsetZ);
        }

        #endregion

        #region Private functies

        /// <summary>
        /// Memoizes, per expression and variable name in mBevatCache, whether the expression
        /// contains "[name]", compared without regard to case.
        /// </summary>
        private bool ExpressieContains(string expressie, EvalReferentie referentie)
        {
            Tuple<string, string> key = new Tuple<string, string>(expressie, referentie.VariabeleNaam);

            bool bevat;

            if (mBevatCache.TryGetValue(key, out bevat))
                return bevat;

            bevat = expressie.ToLower().Contains("[" + referentie.VariabeleNaam.ToLowerInvariant() + "]");
            mBevatCache.TryAdd(key, bevat);

            return bevat;
        }

        private string GeefGebouwbrokPad(Gebouwbrok gebouwbrok)
        {
            // Hergebruik het aangemaakte pad als het in de site-modus is.
            string pad;

            if (mModus == ApplicatieModus.Site && mGebouwPadCache.TryGetValue(gebouwbrok.Id, out pad))
                return pad;

            // For a path Gevel, Raam this gives "\Gevel\Raam"; outside site mode the path is
            // rebuilt on every call.
            pad = "\\" + String.Join("\\", gebouwbrok.GeefPad());

            if (mModus == ApplicatieModus.Site)
                mGebouwPadCache[gebouwbrok.Id] = pad;

            return pad;
        }

        /// <summary>
        /// Fills [optie] with optieNaam regardless of case, then replaces every other bracketed
        /// reference with the referenced part's active option name as plain text.
        /// </summary>
        public string VulIn(string relatieTemplate, string optieNaam, Gebouwbrok gebouwbrok)
        {
            if (string.IsNullOrEmpty(relatieTemplate))
                return "";

            string ingevuld = Regex.Replace(relatieTemplate, @"\[optie\]", optieNaam, RegexOptions.IgnoreCase);

            return Regex.Replace(ingevuld, @"\[([^\]]+)\]", match =>
            {
                string referentie = match.Groups[1].Value.ToLowerInvariant();

                Gebouwdeel gebouwdeel = null;

                // A leading backslash resolves the path from the top of Gebouwbrokken, and Tail
                // drops the empty segment before the first backslash. A path with an inner
                // backslash is resolved relative to the piece's parent path, which Init yields by
                // dropping the last element. A bare name is looked up among the parts in the
                // piece's scope.
                if (referentie.StartsWith("\\"))
                    gebouwdeel = DependencyGraph.ZoekPad(referentie.Split('\\').Tail().ToList(), Gebouwbrokken, Gebouwbrokken) as Gebouwdeel;
                else if(referentie.Contains('\\'))
                    gebouwdeel = DependencyGraph.ZoekPad(gebouwbrok.GeefPad().Init().Concat(referentie.Split('\\')).ToList(), Gebouwbrokken, Gebouwbrokken) as Gebouwdeel;
                else
                    gebouwdeel = GebouwbrokkenInScope(gebouwbrok, true, false).OfType<Gebouwdeel>().FirstOrDefault(gebouwdeel => gebouwdeel.Naam.ToLowerInvariant() == referentie);

                // An unresolved reference may still be a site or neighbour reference, which yields
                // the active choice value or the neighbour's choice name; anything else becomes
                // "???".
                if (gebouwdeel == null)
                {
                    Match siteMatch = Regex.Match(match.Value, @"\[site:([^\]]+)\]");
                    Match linkerbuurMatch = Regex.Match(match.Value, @"\[linkerbuur:([^\]]+)\]");
                    Match rechterbuurMatch = Regex.Match(match.Value, @"\[rechterbuur:([^\]]+)\]");

                    if (siteMatch.Success && BijzondereReferenties.SiteReferenties.Any(siteRef => siteRef.Naam.ToLowerInvariant() == siteMatch.Groups[1].Value.ToLowerInvariant()))
                        return BijzondereReferenties.SiteReferenties.First(siteRef => siteRef.Naam.ToLowerInvariant() == siteMatch.Groups[1].Value.ToLowerInvariant()).ActieveKeuze.Value;

                    if (linkerbuurMatch.Success && BijzondereReferenties.LinkerBuur.Referenties.Any(buurRef => buurRef.Gebouwdeel.Naam.ToLowerInvariant() == linkerbuurMatch.Groups[1].Value.ToLowerInvariant()))
                        return BijzondereReferenties.LinkerBuur.Referenties.First(buurRef => buurRef.Gebouwdeel.Naam.ToLowerInvariant() == linkerbuurMatch.Groups[1].Value.ToLowerInvariant()).Keuze.Naam;

                    if (rechterbuurMatch.Success && BijzondereReferenties.RechterBuur.Referenties.Any(buurRef => buurRef.Gebouwdeel.Naam.ToLowerInvariant() == rechterbuurMatch.Groups[1].Value.ToLowerInvariant()))
                        return BijzondereReferenties.RechterBuur.Referenties.First(buurRef => buurRef.Gebouwdeel.Naam.ToLowerInvariant() == rechterbuurMatch.Groups[1].Value.ToLowerInvariant()).Keuze.Naam;

                    return "???";
                }

                // A resolved part without an active option also yields "???".
                return gebouwdeel.ActieveOptie == null ? "???" : gebouwdeel.ActieveOptie.Naam;
            });
        }

        public string VulOptiesIn(string relatieTemplate, Gebouwbrok gebouwbrok, GebouwdeelOptie optie)
        {
            if (string.IsNullOrEmpty(relatieTemplate))
                return "";

            // A fresh evaluation is parsed here, not the shared cached one, so rewriting its tree
            // does not affect Eval.
            DhEvaluatie evaluatie = new DhEvaluatie();
            evaluatie.Parse(relatieTemplate);

            VulOptiesIn(evaluatie.Root, gebouwbrok);

            // Returns the rewritten expression tree as text, or null when parsing produced no
            // root.
            return evaluatie.Root == null ? null : evaluatie.Root.ToString();
        }

        public string VulRelatieIn(GebouwdeelOptie optie, Gebouwdeel gebouwdeel)
        {
            // The option's own relation override wins over the part's relation whenever it is
            // non-empty.
            return VulIn(String.IsNullOrEmpty(optie.RelatieOverride) ? gebouwdeel.Relatie : optie.RelatieOverride, optie.Naam, gebouwdeel);
        }

        public Double? SpiegelX()
        {
            return SpiegelX(null);
        }

        public Double? SpiegelX(Gebouwdeel gebouwdeel)
        {
            // Returns null when the typology need not be mirrored, or when the part has an entry
            // for the active typology set to false; a part without such an entry follows the
            // typology.
            if (!ActieveTypologie.MoetGespiegeldWorden(this) || (gebouwdeel != null && gebouwdeel.MeespiegelenPerTypologie.ContainsKey(ActieveTypologie) && !gebouwdeel.MeespiegelenPerTypologie[ActieveTypologie]))
                return null;

            // An int or double formula result becomes a double, and any other result type or a
            // Left gives null.
            return Eval(ActieveTypologie.SpiegelFormule, null, null, false).Or(_ => null as Double?, x => x is int ? (Double?)(int)x : x is double ? (Double?)(double)x : null);
        }

        public Dictionary<string, Relaties> VulRelatiesIn()
        {
            // Only visible active parts whose active option has the Geometrie function take part.
            // Grouping by name keeps the first part of each name, so ToDictionary never sees a
            // duplicate key.
            return ActieveGebouwdelen.Where(gebouwdeel => gebouwdeel.ActieveOptie.Functie.Naam == FunctieStatus.Geometrie && gebouwdeel.Zichtbaar).GroupBy(gebouwdeel => gebouwdeel.Naam).Select(groep => groep.First()).ToDictionary(
                gebouwdeel => gebouwdeel.Naam,
                gebouwdeel =>
                {
                    string relatieOverride = gebouwdeel.ActieveOptie.RelatieOverride;

                    if (string.IsNullOrEmpty(relatieOverride))
                        relatieOverride = gebouwdeel.Relatie;

                    // Each value pairs the filled relation with every post-processing recipe name,
                    // filled by VulIn in the same way.
                    return new Relaties(VulIn(relatieOverride, gebouwdeel.ActieveOptie.Naam, gebouwdeel), gebouwdeel.NabewerkingsRecepten.Select(recept => VulIn(recept.ReceptNaam, gebouwdeel.ActieveOptie.Naam, gebouwdeel)));
                });
        }

        #endregion
    }
}
