/*
 * Applies choices to a house in bulk and derives its neighbouring houses. GenereerBuurman clones
 * this house and swaps the clone's part options for the ones this house records for its left or
 * right neighbour. BatchUpdate writes site variables, neighbour references and part or material
 * choices. If asked, it first fills in default options for parts the caller left out. It then
 * applies the part choices in dependency order and falls back to an allowed option when the
 * requested one is not allowed. BepaalAlleUitsluitingen extends a set of excluded options by
 * evaluating each option's Vereist expression through NodeMogelijk against what is already
 * excluded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;
using Common.Logging;
using LorsaLin;
using DhDocument;
using DhEval;
using DhGebouwModel;
using FenteNia;
using System.Windows;
using System.ComponentModel;
using BelvoRia;
using Dh3DViewer;
using DhGeometrie;
using FlexCel.Core;
using FenleRex;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns null when the site variable for that side exists and its active choice is "nee"
        /// (compared case-insensitively). A missing site variable does not block generation.
        /// </summary>
        public Woning GenereerBuurman(bool rechts)
        {
            SiteReferentie siteRef;
            if (rechts)
            {
                siteRef = BijzondereReferenties.SiteReferenties.FirstOrDefault(referentie => referentie.Naam.Equals("rechterbuur", StringComparison.InvariantCultureIgnoreCase));
                if (siteRef != null && siteRef.ActieveKeuze.Value.Equals("nee", StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
            }
            else
            {
                siteRef = BijzondereReferenties.SiteReferenties.FirstOrDefault(referentie => referentie.Naam.Equals("linkerbuur", StringComparison.InvariantCultureIgnoreCase));
                if (siteRef != null && siteRef.ActieveKeuze.Value.Equals("nee", StringComparison.InvariantCultureIgnoreCase))
                {
                    return null;
                }
            }

            // The copy becomes the neighbour. When generating the right neighbour, the copy's
            // LinkerBuur reference is overwritten with this house's current choices. The copy's
            // own parts then take the options this house records in its RechterBuur reference. The
            // left neighbour is the mirror case.
            Woning buurman = Copy();
            var eigenBuur = rechts ? BijzondereReferenties.RechterBuur : BijzondereReferenties.LinkerBuur;
            var buurWoning = rechts ? buurman.BijzondereReferenties.LinkerBuur : buurman.BijzondereReferenties.RechterBuur;

            // Rebuilt from scratch so the neighbour's back-reference holds exactly this house's
            // current option per part, in dependency order.
            buurWoning.Referenties.Clear();
            foreach (Gebouwdeel gebouwdeel in DependencyGraph.Sort(Gebouwbrokken)
                .OfType<Gebouwdeel>())
            {
                buurWoning.Referenties.Add(new BuurReferentie(gebouwdeel, gebouwdeel.ActieveOptie));
            }

            foreach (var buurRef in eigenBuur.Referenties)
            {
                // First throws if a recorded neighbour reference names a part Id that the copy
                // lacks, or an option name the part does not have.
                var deel = buurman.AlleGebouwdelen.First(gebouwdeel => gebouwdeel.Id == buurRef.Gebouwdeel.Id);
                deel.ActieveOptie = deel.Opties.First(optie => optie.Naam == buurRef.Keuze.Naam);
            }

            return buurman;
        }

        [Obsolete("Deze variant van batch-update dient uitsluitend gebruikt te worden voor 2.0 projecten; bij 2.1 projecten geeft dit kans op fouten omdat er meerdere gebouwdelen kunnen zijn met dezelfde naam. Gebruik in plaats daarvan de variant met Guids.")]
        public void BatchUpdate(Dictionary<string, string> woningChanges, bool defaultIfAbsent = false,
            Dictionary<string, string> siteChanges = null, Dictionary<string, string> linkerbuurChanges = null,
            Dictionary<string, string> rechterbuurChanges = null)
        {
            BatchUpdate(woningChanges: UpdateOudBatchUpdateFormaat(woningChanges), defaultIfAbsent: defaultIfAbsent, siteChanges: siteChanges, linkerbuurChanges: UpdateOudBatchUpdateFormaat(linkerbuurChanges), rechterbuurChanges: UpdateOudBatchUpdateFormaat(rechterbuurChanges));
        }

        /// <summary>
        /// Maps part names to Ids by case-insensitive comparison with the first part of that name.
        /// Keys naming no part are dropped. If two keys resolve to the same part, for example "Dak"
        /// and "dak", ToDictionary throws on the duplicate Id. A null input yields null, which the
        /// Guid overload replaces with an empty dictionary.
        /// </summary>
        private Dictionary<Guid, string> UpdateOudBatchUpdateFormaat(Dictionary<string, string> changes)
        {
            if (changes == null)
            {
                return null;
            }

            return changes.Select(change => new
            {
                change,
                gebouwdeel = AlleGebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Naam.ToLowerInvariant() == change.Key.ToLowerInvariant())
            }).Where(a => a.gebouwdeel != null).Select(a => new
            {
                newChange = new
                {
                    Id = a.gebouwdeel.Id,
                    Value = a.change.Value
                }
            }).ToDictionary(newChange => newChange.newChange.Id, newChange => newChange.newChange.Value);
        }

        /// <summary>
        /// Site variables and neighbour references are applied before the house's own parts. The
        /// default fill and the final loop then work with the updated site choices. When
        /// defaultIfAbsent is true, entries are added to the caller's woningChanges dictionary
        /// itself.
        /// </summary>
        public void BatchUpdate(Dictionary<Guid, string> woningChanges, bool defaultIfAbsent = false,
            Dictionary<string, string> siteChanges = null, Dictionary<Guid, string> linkerbuurChanges = null,
            Dictionary<Guid, string> rechterbuurChanges = null)
        {
            siteChanges = siteChanges ?? new Dictionary<string, string>();
            linkerbuurChanges = linkerbuurChanges ?? new Dictionary<Guid, string>();
            rechterbuurChanges = rechterbuurChanges ?? new Dictionary<Guid, string>();
            // Flag shared with the rest of the class and held true while the updates run. It is
            // cleared only at the end of the method, so an exception leaves it set.
            mBezigMetBatchUpdate = true;
            foreach (var change in siteChanges)
            {
                // Site variables are matched by exact, case-sensitive name, and unknown names are
                // ignored. A numeric variable takes int.Parse of the value, which throws on
                // non-numeric text such as "3.5". A text variable takes the string as-is. Any
                // other variable must list the value as one of its choices.
                var siteRef = BijzondereReferenties.SiteReferenties.FirstOrDefault(referentie => referentie.Naam == change.Key);
                if (siteRef != null)
                {
                    if (siteRef.IsNumeriekeOptie)
                    {
                        siteRef.GetalWaarde = int.Parse(change.Value);
                    }
                    else if (siteRef.IsTekstOptie)
                    {
                        siteRef.TekstWaarde = change.Value;
                    }
                    else
                    {
                        StringWrapper keuze = siteRef.Keuzes.FirstOrDefault(wrapper => wrapper.Value == change.Value);
                        if (keuze == null)
                            throw new DhException($"Sitevariabele met naam {change.Value} bestaat niet");
                        siteRef.ActieveKeuze = keuze;
                    }
                }
            }

            foreach (var change in linkerbuurChanges)
            {
                // Unknown part Ids are skipped silently. For a matching part the option name must
                // exist, otherwise First throws InvalidOperationException.
                var buurRef = BijzondereReferenties.LinkerBuur.Referenties.FirstOrDefault(referentie => referentie.Gebouwdeel.Id == change.Key);
                if (buurRef != null)
                {
                    buurRef.Keuze = buurRef.Gebouwdeel.Opties
                       .First(optie => optie.Naam == change.Value);
                }
            }

            foreach (var change in rechterbuurChanges)
            {
                var buurRef = BijzondereReferenties.RechterBuur.Referenties.FirstOrDefault(referentie => referentie.Gebouwdeel.Id == change.Key);
                if (buurRef != null)
                {
                    buurRef.Keuze = buurRef.Gebouwdeel.Opties
                       .First(optie => optie.Naam == change.Value);
                }
            }

            // Vul de achterblijvers aan met de standaardwaarde.
            if (defaultIfAbsent)
            {
                // The cache level is raised for the whole default fill and lowered at its end. The
                // many IsToegestaan calls inside the fill share that level.
                mToegestaanCache.VerhoogCacheNivo();
                // ToList takes a snapshot because woningChanges is added to inside the loop. The
                // Or call reduces the IsToegestaan result to a bool, counting the non-boolean
                // branch as not allowed.
                foreach (var gebouwdeel in AlleGebouwdelen.Where(deel => !woningChanges.ContainsKey(deel.Id)).ToList())
                {
                    List<GebouwdeelOptie> toegestaneOpties = gebouwdeel.Opties.Where(optie =>
                        IsToegestaan(optie, null).Or(_ => false, b => b)).ToList();
                    // Preference order: an allowed option marked default for the active typology,
                    // then one marked default for the first typology flagged IsStandaard. If
                    // neither exists, the part stays out of woningChanges and keeps its current
                    // option.
                    var standaardOptie = toegestaneOpties.FirstOrDefault(optie =>
                                    optie.StatusPerTypologie.ContainsKey(ActieveTypologie) && optie.StatusPerTypologie[ActieveTypologie].IsDefault)
                                ?? toegestaneOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(Typologieen.First(typologie => typologie.IsStandaard)) &&
                                                                            optie.StatusPerTypologie[Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);
                    if (standaardOptie != null)
                    {
                        woningChanges.Add(gebouwdeel.Id, standaardOptie.Naam);
                    }
                }

                // Material blocks use the same default search over their options. What gets
                // recorded is the name of the chosen option's DefaultMateriaal, not the option's
                // own name. An option without a default material adds nothing.
                foreach (var materiaalBrok in AlleMateriaalBrokken.Where(brok => !woningChanges.ContainsKey(brok.Id)).ToList())
                {
                    var toegestaneOpties = materiaalBrok.Opties.Where(optie =>
                        IsToegestaan(optie, false, null).Or(_ => false, b => b)).ToList();
                    var standaardOptie = toegestaneOpties.FirstOrDefault(optie =>
                                    optie.StatusPerTypologie.ContainsKey(ActieveTypologie) && optie.StatusPerTypologie[ActieveTypologie].IsDefault)
                                ?? toegestaneOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(Typologieen.First(typologie => typologie.IsStandaard)) &&
                                                                            optie.StatusPerTypologie[Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);
                    if (standaardOptie != null && standaardOptie.DefaultMateriaal != null)
                    {
                        woningChanges.Add(materiaalBrok.Id, standaardOptie.DefaultMateriaal.Naam);
                    }
                }

                mToegestaanCache.VerlaagCacheNivo();
            }

            // Ids that match no building part are skipped.
            var gebouwdeelChanges = woningChanges.Select(change => new
            {
                brok = AlleGebouwbrokken.FirstOrDefault(deel => deel.Id == change.Key),
                change.Value
            }).Where(a => a.brok != null).ToDictionary(a => a.brok, a => a.Value);
            // Zet de waardes op deze woning.
            foreach (var gebouwbrok in DependencyGraph.Sort(gebouwdeelChanges.Keys))
            {
                // Parts are processed in the order DependencyGraph.Sort returns. A part's allowed
                // options can then depend on choices already made earlier in this loop.
                if (gebouwbrok is Gebouwdeel gebouwdeel)
                {
                    // This cache level covers only the allowed checks for this one part. Both
                    // branches lower it again before UpdateActieveOpties runs, so that work sees
                    // the outer level.
                    mToegestaanCache.VerhoogCacheNivo();
                    // The requested option name must exist on the part, otherwise First throws
                    // InvalidOperationException.
                    var add = gebouwdeel.Opties.First(optie => optie.Naam == gebouwdeelChanges[gebouwdeel]);
                    if (IsToegestaan(add, null).Or(_ => false, b => b))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        var oude = gebouwdeel.ActieveOptie;
                        gebouwdeel.ActieveOptie = add;
                        if (oude != add)
                        {
                            UpdateActieveOpties(gebouwdeel);
                        }
                    }
                    else
                    {
                        // Fallback when the requested option is not allowed: the first allowed
                        // option in the part's own Opties order. If no option is allowed, the part
                        // keeps its current option and nothing is propagated.
                        var toegestaan = gebouwdeel.Opties.FirstOrDefault(optie => IsToegestaan(optie, null).Or(_ => false, b => b));
                        mToegestaanCache.VerlaagCacheNivo();
                        if (toegestaan != null)
                        {
                            var oude = gebouwdeel.ActieveOptie;
                            gebouwdeel.ActieveOptie = toegestaan;
                            if (oude != toegestaan)
                            {
                                UpdateActieveOpties(gebouwdeel);
                            }
                        }
                    }
                }
                else if (gebouwbrok is Materiaalbrok materiaalbrok)
                {
                    // Materials are chosen only from GeefToegestaneMaterialen for this house. An
                    // unknown or disallowed name falls back to the first allowed material. With an
                    // empty list the block keeps its current material.
                    var toegestaneMaterialen = materiaalbrok.GeefToegestaneMaterialen(this, false);
                    var materiaal = toegestaneMaterialen.FirstOrDefault(o => o.Naam == gebouwdeelChanges[materiaalbrok]);
                    if (materiaal != null)
                    {
                        var oude = materiaalbrok.ActiefMateriaal;
                        materiaalbrok.ActiefMateriaal = materiaal;
                        if (oude != materiaal)
                        {
                            UpdateActieveOpties(materiaalbrok);
                        }
                    }
                    else
                    {
                        // The same change check as for parts applies: UpdateActieveOpties runs
                        // only when the active material actually changes.
                        var eersteKeuze = toegestaneMaterialen.FirstOrDefault();
                        if (eersteKeuze != null)
                        {
                            var oude = materiaalbrok.ActiefMateriaal;
                            materiaalbrok.ActiefMateriaal = eersteKeuze;
                            if (oude != eersteKeuze)
                            {
                                UpdateActieveOpties(materiaalbrok);
                            }
                        }
                    }
                }

                mBezigMetBatchUpdate = true;
            }

            mBezigMetBatchUpdate = false;
        }

        /// <summary>
        /// Vult de gekozen uitsluitingen aan met alle opties waarvan het vereiste niet meer vervuld kan worden.
        /// </summary>
        /// <param name="gekozenUitsluitingen"></param>
        public Dictionary<Guid, List<string>> BepaalAlleUitsluitingen(Dictionary<Guid, List<string>> gekozenUitsluitingen)
        {
            // Parts are visited in dependency order. An option excluded here is already in
            // uitsluitingen when the Vereist expressions of later parts are evaluated. The method
            // makes a single pass and does not repeat until nothing changes.
            var gebouwdelen = DependencyGraph.Sort(AlleGebouwdelen).OfType<Gebouwdeel>();
            // The lists are copied so that adding exclusions never alters the caller's dictionary
            // or its lists.
            var uitsluitingen = gekozenUitsluitingen.ToDictionary(kv => kv.Key, kv => kv.Value.ToList());

            foreach (Gebouwdeel gebouwdeel in gebouwdelen)
            {
                foreach (GebouwdeelOptie optie in gebouwdeel.Opties)
                {
                    // Options that are already excluded are skipped. A chosen exclusion is kept
                    // even when its requirement could still be met.
                    if (uitsluitingen.ContainsKey(gebouwdeel.Id) && uitsluitingen[gebouwdeel.Id].Contains(optie.Naam))
                    {
                        continue;
                    }

                    // An option with no Vereist expression is never excluded by this method.
                    // Otherwise it is excluded when its expression cannot be satisfied by any
                    // remaining choice. For example, if the expression requires an option that is
                    // already listed as excluded, it can no longer be met.
                    if (!string.IsNullOrEmpty(optie.Vereist) && !VereistMogelijk(optie.Vereist, uitsluitingen))
                    {
                        if (uitsluitingen.ContainsKey(gebouwdeel.Id))
                        {
                            uitsluitingen[gebouwdeel.Id].Add(optie.Naam);
                        }
                        else
                        {
                            uitsluitingen.Add(gebouwdeel.Id, new[] {optie.Naam}.ToList());
                        }
                    }
                }
            }

            return uitsluitingen;
        }

        /// <summary>
        /// Each call parses the expression text afresh with a new DhEvaluatie and then hands its
        /// root node to NodeMogelijk.
        /// </summary>
        private bool VereistMogelijk(string vereist, Dictionary<Guid, List<string>> uitsluitingen)
        {
            DhEvaluatie evaluatie = new DhEvaluatie();
            evaluatie.Parse(vereist);
            return NodeMogelijk(evaluatie.Root, uitsluitingen);
        }

        /// <summary>
        /// Answers whether the expression node can still be true given the exclusions. Boolean
        /// operators recurse, comparisons go through MogelijkeWaardes and the combine helpers, and
        /// literal true/false values stand for themselves. Unsupported node types and operators
        /// throw DhException.
        /// </summary>
        private bool NodeMogelijk(DhEvalNode node, Dictionary<Guid, List<string>> uitsluitingen)
        {
            if (node is DhEvalBinaryNode)
            {
                var binNode = node as DhEvalBinaryNode;
                if (binNode.Operatie == DhBinaryOperationEnum.And)
                {
                    return NodeMogelijk(binNode.NodeLeft, uitsluitingen) && NodeMogelijk(binNode.NodeRight, uitsluitingen);
                }

                if (binNode.Operatie == DhBinaryOperationEnum.Or)
                {
                    return NodeMogelijk(binNode.NodeLeft, uitsluitingen) || NodeMogelijk(binNode.NodeRight, uitsluitingen);
                }

                if (binNode.Operatie == DhBinaryOperationEnum.ExclusiveOr)
                {
                    // Xor is applied to the two possibility results, not to concrete values. Two
                    // sides that can each be true therefore yield false here.
                    return NodeMogelijk(binNode.NodeLeft, uitsluitingen) ^ NodeMogelijk(binNode.NodeRight, uitsluitingen);
                }

                // The remaining binary operators compare values. Each side is expanded to its
                // possible values first. Equality and string tests use CombineerOpties, while the
                // ordering tests use VergelijkingMogelijk.
                var leftMogelijkheden = MogelijkeWaardes(binNode.NodeLeft, uitsluitingen);
                var rightMogelijkheden = MogelijkeWaardes(binNode.NodeRight, uitsluitingen);
                switch (binNode.Operatie)
                {
                    case DhBinaryOperationEnum.Equal:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a == b);
                    case DhBinaryOperationEnum.NotEqual:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a != b);
                    case DhBinaryOperationEnum.GreaterThan:
                        return VergelijkingMogelijk(leftMogelijkheden, rightMogelijkheden, (a, b) => a > b);
                    case DhBinaryOperationEnum.GreaterThanOrEquals:
                        return VergelijkingMogelijk(leftMogelijkheden, rightMogelijkheden, (a, b) => a >= b);
                    case DhBinaryOperationEnum.SmallerThan:
                        return VergelijkingMogelijk(leftMogelijkheden, rightMogelijkheden, (a, b) => a < b);
                    case DhBinaryOperationEnum.SmallerThanOrEquals:
                        return VergelijkingMogelijk(leftMogelijkheden, rightMogelijkheden, (a, b) => a <= b);
                    case DhBinaryOperationEnum.StartsWith:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a.StartsWith(b));
                    case DhBinaryOperationEnum.FindString:
                        // FindString and ContainsString both use the same left-contains-right
                        // test.
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a.Contains(b));
                    case DhBinaryOperationEnum.EndsWith:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a.EndsWith(b));
                    case DhBinaryOperationEnum.ContainsString:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => a.Contains(b));
                    case DhBinaryOperationEnum.NotContainsString:
                        return CombineerOpties(leftMogelijkheden, rightMogelijkheden, (a, b) => !a.Contains(b));
                    default:
                        throw new DhException("Dit type operatie voor een binary node wordt nog niet ondersteund: " +
                                              binNode.Operatie);
                }
            }

            if (node is DhEvalUnaryNode)
            {
                var unNode = node as DhEvalUnaryNode;
                if (unNode.Operatie == DhUnaryOperationEnum.Not)
                {
                    // Not is applied to the possibility result of the child node, in the same way
                    // as Xor above.
                    return !NodeMogelijk(unNode.Node, uitsluitingen);
                }

                throw new DhException("Dit type operatie voor een unary node wordt nog niet ondersteund: " +
                                      unNode.Operatie);
            }

            if (node is DhEvalValueNode)
            {
                // De Vereist kan (nog?) niet omgaan met waardes die GEEN BOOLEAN zijn.
                var valNode = node as DhEvalValueNode;
                // Only the literals "true" and "false" are accepted, in any letter case. Any other
                // value, such as a number, throws DhException.
                if (valNode.ValueAsString.ToLowerInvariant() == "true")
                {
                    return true;
                }

                if (valNode.ValueAsString.ToLowerInvariant() == "false")
                {
                    return false;
                }

                throw new DhException("Dit type waarde wordt nog niet ondersteund: " + valNode.ValueAsString);
            }

            if (node is DhEvalFunctionNode)
            {
                var funNode = node as DhEvalFunctionNode;
                // Only the False function makes an expression impossible. True, Nw, CkKraan and
                // any other function count as possibly true.
                switch (funNode.Functie)
                {
                    case DhFunctionEnum.False:
                        return false;
                    case DhFunctionEnum.True:
                        return true;
                    case DhFunctionEnum.Nw:
                        return true;
                    case DhFunctionEnum.CkKraan:
                        return true;
                    default:
                        return true;
                }
            }

            throw new DhException("Dit type evaluatie-node wordt nog niet ondersteund: " + node.GetType().Name);
        }
    }
}
