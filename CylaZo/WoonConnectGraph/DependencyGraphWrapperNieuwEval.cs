/*
 * Evaluates an expression by finding the variable names it uses, binding each name to a value read
 * from the dependency graph wrapper, and passing the filled EvalVariabelen to a NodeEvaluator.
 * BepaalEvalVariabelen fills the variables in a fixed order. It starts with Gebouwdeel and
 * Materiaalbrok references found by name or path, then adds stramien parameters, site variables,
 * and left and right neighbour values. Each of these later groups is added only when the
 * expression contains its bracketed prefix. With isVereist set, each reference must pass the
 * wrapper's IsToegestaan checks before it is bound, and the geschiedenis name set is passed along
 * to those checks.
 */
using Common.Logging;
using FenteNia;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace CylaZo.WoonConnectGraph
{
    public class DependencyGraphWrapperNieuwEval
    {
        /// <summary>
        /// Pairs a building block with the exact spelling the expression used for it. One block can
        /// yield several references, for example its name, its full path and its path without a
        /// leading backslash, each bound as its own variable.
        /// </summary>
        private struct EvalReferentie
        {
            public Gebouwbrok Gebouwbrok { get; private set; }

            public string VariabeleNaam { get; private set; }

            public EvalReferentie(Gebouwbrok gebouwbrok, string variabeleNaam)
            {
                this.Gebouwbrok = gebouwbrok;
                this.VariabeleNaam = variabeleNaam;
            }

            /// <summary>
            /// Comparison ignores case, so a block named "Dak" matches the variable "dak".
            /// </summary>
            internal bool ZitIn(List<string> variabelen)
            {
                return variabelen.Contains(this.VariabeleNaam, StringComparer.OrdinalIgnoreCase);
            }
        }

        private ILog m_Logger = LogManager.GetLogger<DependencyGraphWrapperNieuwEval>();

        /// <summary>
        /// A null or empty expression returns Left("") without evaluating anything. Otherwise the
        /// input variable names are taken from the expression, bound, and evaluated together with
        /// the owning block's name, or null when there is no owner.
        /// </summary>
        public Either<string, object> Eval(IDependencyGraphWrapper wrapper, string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist,
            HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
        {
            if (string.IsNullOrEmpty(expressie))
                return Either<string, object>.Left("");

            var nodeEval = new NodeEvaluator();

            var variabelen = nodeEval.GeefInputVariabelen(expressie).ToList();

            var evalVariabelen = BepaalEvalVariabelen(wrapper, expressie, gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, variabelen);

            return nodeEval.ExecuteerEval(expressie, evalVariabelen, gebouwbrokMetExpressie == null ? null : gebouwbrokMetExpressie.Naam);
        }

        /// <summary>
        /// Public and static so callers can build the variable set without evaluating. The
        /// variabelen argument must be the names extracted from expressie, because only those names
        /// become references.
        /// </summary>
        public static EvalVariabelen BepaalEvalVariabelen(IDependencyGraphWrapper wrapper, string expressie, Gebouwbrok gebouwbrokMetExpressie,
            GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis, List<string> variabelen)
        {
            var referenties = new List<EvalReferentie>();

            ZoekReferenties(wrapper, gebouwbrokMetExpressie, isVereist, variabelen, referenties);

            var evalVariabelen = new EvalVariabelen();

            ZetReferenties(wrapper, gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, referenties, evalVariabelen);

            ZetStramienParameterWaardes(wrapper, expressie, evalVariabelen);

            ZetSiteVariabelen(wrapper, expressie, evalVariabelen);

            ZetLinkerbuur(wrapper, expressie, evalVariabelen);

            ZetRechterbuur(wrapper, expressie, evalVariabelen);
            return evalVariabelen;
        }

        /// <summary>
        /// The expression is lowercased before matching, so the captured path is lowercase. Only
        /// its last backslash segment is compared case-insensitively with each Gebouwdeel name, and
        /// the key uses the Gebouwdeel's own casing. For example "[Rechterbuur:\Gevel\Kozijn]"
        /// captures "\gevel\kozijn", compares "kozijn", and sets "rechterbuur:Kozijn" from the
        /// right neighbour's active option.
        /// </summary>
        private static void ZetRechterbuur(IDependencyGraphWrapper wrapper, string expressie, EvalVariabelen evalVariabelen)
        {
            if (expressie.ToLowerInvariant().Contains("[rechterbuur:"))
            {
                var matches = Regex.Matches(expressie.ToLowerInvariant(), @"\[rechterbuur:([^\]]+)\]");
                foreach (Match match in matches)
                {
                    foreach (var gebouwdeel in wrapper.WoningDefinitie.AlleGebouwdelen.Where(deel => deel.Naam.Equals(match.Groups[1].Value.Split('\\').Last(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // When every option is numeric, the active option name is parsed as a
                        // double with the comma replaced first, so "2,5" becomes 2.5. A part with
                        // no options also takes this branch, because All on an empty list is true.
                        if (gebouwdeel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                        {
                            evalVariabelen.ZetVariabele("rechterbuur:" + gebouwdeel.Naam, Double.Parse(wrapper.RechterBuur.GeefActieveOptie(gebouwdeel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            evalVariabelen.ZetVariabele("rechterbuur:" + gebouwdeel.Naam, wrapper.RechterBuur.GeefActieveOptie(gebouwdeel).Naam);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as ZetRechterbuur, but reads from LinkerBuur and writes "linkerbuur:" keys.
        /// </summary>
        private static void ZetLinkerbuur(IDependencyGraphWrapper wrapper, string expressie, EvalVariabelen evalVariabelen)
        {
            if (expressie.ToLowerInvariant().Contains("[linkerbuur:"))
            {
                var matches = Regex.Matches(expressie.ToLowerInvariant(), @"\[linkerbuur:([^\]]+)\]");
                foreach (Match match in matches)
                {
                    foreach (var gebouwdeel in wrapper.WoningDefinitie.AlleGebouwdelen.Where(deel => deel.Naam.Equals(match.Groups[1].Value.Split('\\').Last(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        if (gebouwdeel.Opties.All(gebouwdeelOptie => gebouwdeelOptie.IsNumeriekeOptie()))
                        {
                            evalVariabelen.ZetVariabele("linkerbuur:" + gebouwdeel.Naam, Double.Parse(wrapper.LinkerBuur.GeefActieveOptie(gebouwdeel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            evalVariabelen.ZetVariabele("linkerbuur:" + gebouwdeel.Naam, wrapper.LinkerBuur.GeefActieveOptie(gebouwdeel).Naam);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the expression contains "[stramien:" in any casing, every stramien parameter is
        /// added, not only the ones the expression names.
        /// </summary>
        private static void ZetStramienParameterWaardes(IDependencyGraphWrapper wrapper, string expressie, EvalVariabelen evalVariabelen)
        {
            if (expressie.ToLowerInvariant().Contains("[stramien:"))
            {
                foreach (var stramienparameter in wrapper.StramienParameterWaardes)
                {
                    evalVariabelen.ZetVariabele("stramien:" + stramienparameter.Key, stramienparameter.Value);
                }
            }
        }

        /// <summary>
        /// Each site reference is bound according to its kind. Numeric options use GetalWaarde,
        /// text options use TekstWaarde, and choice options use the active choice's value.
        /// </summary>
        private static void ZetSiteVariabelen(IDependencyGraphWrapper wrapper, string expressie, EvalVariabelen evalVariabelen)
        {
            if (expressie.ToLowerInvariant().Contains("[site:"))
            {
                foreach (var siteVariabele in wrapper.SiteReferentieWaardes)
                {
                    if (siteVariabele.Key.IsNumeriekeOptie)
                    {
                        evalVariabelen.ZetVariabele("site:" + siteVariabele.Key.Naam, siteVariabele.Value.GetalWaarde);
                    }
                    else if (siteVariabele.Key.IsTekstOptie)
                    {
                        evalVariabelen.ZetVariabele("site:" + siteVariabele.Key.Naam, siteVariabele.Value.TekstWaarde);
                    }
                    else if (siteVariabele.Key.Keuzes.All(keuze => Regex.Match(keuze.Value, @"^-?\d+$").Success))
                    {
                        evalVariabelen.ZetVariabele("site:" + siteVariabele.Key.Naam, Convert.ToInt32(siteVariabele.Value.ActieveKeuze.Value));
                    }
                    else
                    {
                        evalVariabelen.ZetVariabele("site:" + siteVariabele.Key.Naam, siteVariabele.Value.ActieveKeuze.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Binds each found reference to its current value. A reference is skipped, leaving its
        /// variable unset, when its block has no active option or material, or when a required
        /// permission check fails.
        /// </summary>
        private static void ZetReferenties(IDependencyGraphWrapper wrapper, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie,
            bool isVereist, HashSet<string> geschiedenis, List<EvalReferentie> referenties, EvalVariabelen evalVariabelen)
        {
            foreach (var referentie in referenties)
            {
                if (referentie.Gebouwbrok is Gebouwdeel && wrapper.GeefActieveOptie(referentie.Gebouwbrok as Gebouwdeel) == null)
                    continue;
                if (referentie.Gebouwbrok is Materiaalbrok && wrapper.GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok) == null)
                    continue;

                // IsToegestaan returns an Either, which is folded with Or so that a Left result
                // counts as not allowed.
                if (isVereist)
                {
                    // Blocks already named in the history are not checked again and are bound
                    // directly.
                    if (!(geschiedenis ?? new HashSet<string>()).Contains(referentie.Gebouwbrok.Naam))
                    {
                        var nextHistory = new HashSet<string>(geschiedenis ?? new HashSet<string>());

                        if (gebouwbrokMetExpressie != null)
                            nextHistory.Add(gebouwbrokMetExpressie.Naam);
                        if (referentie.Gebouwbrok is Gebouwdeel)
                        {
                            // For a Gebouwdeel, the part itself is checked first, using a copy of
                            // the history extended with the expression owner's name, so the
                            // caller's set is not changed. Its active option is then checked with
                            // the unextended history.
                            if (!wrapper.IsToegestaan(referentie.Gebouwbrok as Gebouwdeel, gebouwbrokMetExpressie == null ? geschiedenis : new HashSet<string>((geschiedenis ?? new HashSet<string>()).Append(gebouwbrokMetExpressie.Naam))).Or(_ => false, b => b))
                                continue;
                            else
                            {
                                if (!wrapper.IsToegestaan(wrapper.GeefActieveOptie(referentie.Gebouwbrok as Gebouwdeel), geschiedenis).Or(_ => false, b => b))
                                    continue;
                            }
                        }
                        else if (referentie.Gebouwbrok is Materiaalbrok)
                        {
                            // A Materiaalbrok must itself be allowed. At least one of its options
                            // whose material set contains the active material must also be
                            // allowed, or the reference is skipped.
                            if (!wrapper.IsToegestaan(referentie.Gebouwbrok as Materiaalbrok, geschiedenis).Or(_ => false, b => b))
                                continue;
                            if (!(referentie.Gebouwbrok as Materiaalbrok).Opties.Where(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Contains(wrapper.GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok)))
                                .Any(optie => wrapper.IsToegestaan(optie, negeerParentToegestaan: false, geschiedenis: geschiedenis).Or(_ => false, b => b)))
                                continue;
                        }
                    }
                }

                // When the part's options include optieReferentie, the same value is also bound
                // under the name "Optie".
                var variabeleNamen = new List<string> { referentie.VariabeleNaam };

                if (referentie.Gebouwbrok is Gebouwdeel && (referentie.Gebouwbrok as Gebouwdeel).Opties.Contains(optieReferentie))
                    variabeleNamen.Add("Optie");

                // A material block is bound to its active material's name, or "" when there is
                // none. The continue stops the code from reaching the Gebouwdeel handling below,
                // where the cast would give null.
                if (referentie.Gebouwbrok is Materiaalbrok)
                {
                    foreach (var variabeleNaam in variabeleNamen)
                    {
                        evalVariabelen.ZetVariabele(variabeleNaam, wrapper.GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok) == null ? "" : wrapper.GeefActiefMateriaal(referentie.Gebouwbrok as Materiaalbrok).Naam);
                    }
                    continue;
                }

                var gebouwdeel = referentie.Gebouwbrok as Gebouwdeel;

                // The value type comes from the part's ReceptVariabele. DhInt parses the active
                // option name as an int. DhDouble replaces a comma with a dot and parses
                // invariantly, so "0,75" becomes 0.75. Any other type binds the name as a string.
                if (gebouwdeel.ReceptVariabele.WaardeType == LorsaLin.eItemWaardeType.DhInt)
                {
                    foreach (var variabeleNaam in variabeleNamen)
                    {
                        evalVariabelen.ZetVariabele(variabeleNaam, int.Parse(wrapper.GeefActieveOptie(gebouwdeel).Naam));
                    }
                }
                else if (gebouwdeel.ReceptVariabele.WaardeType == LorsaLin.eItemWaardeType.DhDouble)
                {
                    foreach (var variabeleNaam in variabeleNamen)
                    {
                        evalVariabelen.ZetVariabele(variabeleNaam, double.Parse(wrapper.GeefActieveOptie(gebouwdeel).Naam.Replace(',', '.'), CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    foreach (var variabeleNaam in variabeleNamen)
                    {
                        evalVariabelen.ZetVariabele(variabeleNaam, wrapper.GeefActieveOptie(gebouwdeel).Naam);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list of referenced blocks. Nothing is added when the expression uses no
        /// variables.
        /// </summary>
        private static void ZoekReferenties(IDependencyGraphWrapper wrapper, Gebouwbrok gebouwbrokMetExpressie, bool isVereist, List<string> variabelen, List<EvalReferentie> referenties)
        {
            if (variabelen.Count() == 0)
                return;

            if (gebouwbrokMetExpressie == null)
            {
                // Without an owning block, every Gebouwdeel and Materiaalbrok in the woning
                // definition is a candidate. Each is tried by its name, its full path and its path
                // without a leading backslash, so a path "\Dak\Goot" also matches the variable
                // "Dak\Goot".
                var potBrokken = wrapper.WoningDefinitie.AlleGebouwdelen.AsEnumerable<Gebouwbrok>().Concat(wrapper.WoningDefinitie.AlleMateriaalBrokken)
                    .ToList();
                foreach (var gebouwbrok in potBrokken)
                {
                    var referentieMetNaam = new EvalReferentie(gebouwbrok, gebouwbrok.Naam);
                    var referentieMetPad = new EvalReferentie(gebouwbrok, wrapper.WoningDefinitie.GeefGebouwbrokPad(gebouwbrok));

                    if (referentieMetNaam.ZitIn(variabelen))
                        referenties.Add(referentieMetNaam);

                    if (referentieMetPad.ZitIn(variabelen))
                        referenties.Add(referentieMetPad);

                    if (gebouwbrokMetExpressie == null)
                    {
                        var referentieMetPadZonderEersteBackslash = new EvalReferentie(gebouwbrok, wrapper.WoningDefinitie.GeefGebouwbrokPad(gebouwbrok).TrimStart('\\'));

                        if (referentieMetPadZonderEersteBackslash.ZitIn(variabelen))
                            referenties.Add(referentieMetPadZonderEersteBackslash);
                    }
                }
            }
            else
            {
                // With an owning block, only that block's own dependencies are searched. When
                // isVereist is set, only Vereist and Cad dependencies are kept.
                var deps = gebouwbrokMetExpressie.Dependencies;
                if (isVereist)
                    deps = new HashSet<PadDependency>(deps.Where(dep => dep.DependencyType == Gebouwbrok.DependencyType.Vereist || dep.DependencyType == Gebouwbrok.DependencyType.Cad));
                foreach (var dependency in deps)
                {
                    var gebouwdeel = dependency.Doel as Gebouwdeel;
                    var materiaalbrok = dependency.Doel as Materiaalbrok;
                    if (gebouwdeel != null)
                    {
                        // The variable name is the dependency's path segments joined with
                        // backslashes, so a Pad of ["Dak", "Goot"] matches "Dak\Goot". Targets
                        // that are neither a Gebouwdeel nor a Materiaalbrok are ignored.
                        var referentieMetPad = new EvalReferentie(gebouwdeel, String.Join("\\", dependency.Pad));
                        if (referentieMetPad.ZitIn(variabelen))
                            referenties.Add(referentieMetPad);
                    }
                    else if (materiaalbrok != null)
                    {
                        var referentieMetPad = new EvalReferentie(materiaalbrok, String.Join("\\", dependency.Pad));
                        if (referentieMetPad.ZitIn(variabelen))
                            referenties.Add(referentieMetPad);
                    }
                }
            }
        }
    }
}
