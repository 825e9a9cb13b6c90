/*
 * Renames an option value inside the condition expressions held by a Woning, changing the model in
 * place. HernoemOptie visits each store of expressions in turn: bricks whose dependency path
 * matches, post-processing recipes, view icons, elements with their cost rules and sub-elements,
 * typologies, drawing requirements and materialisation rules. Most of them pass through
 * HernoemOptieInVereistRegel, which reads and writes a string property by reflection. Each
 * expression is parsed with DhEvaluatie and its tree is walked recursively. In comparisons between
 * a variable naming the given Gebouwdeel and a literal, that literal is replaced, and the tree is
 * then turned back into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhEval;
using CylaZo.Dependencies;
using System.Reflection;
using LorsaLin;
using System.Text.RegularExpressions;
using System.Globalization;

namespace CylaZo.BlokDefinitie
{
    public class OptieHernoemer
    {
        /// <summary>
        /// The model whose expressions are rewritten in place; the class keeps no other state
        /// between calls.
        /// </summary>
        private readonly Woning mWoning;

        public OptieHernoemer(Woning woning)
        {
            mWoning = woning;
        }

        /// <summary>
        /// pad decides which bricks get their own and their options' conditions rewritten, while
        /// gebouwdeel decides which comparisons inside any expression are touched.
        /// </summary>
        public void HernoemOptie(List<string> pad, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            HernoemOptieInGebouwbrokken(pad, oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInNabewerkingsRecepten(oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInWeergaves(oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInElementen(oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInTypologieen(oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInTekeningVereisten(oudeNaam, nieuweNaam, gebouwdeel);
            HernoemOptieInMaterialisatieRegels(oudeNaam, nieuweNaam, gebouwdeel);
        }

        /// <summary>
        /// Each value goes straight to WijzigOptieReferentie, without the null or empty skip that
        /// HernoemOptieInVereistRegel applies, and the result is written back under the same key.
        /// </summary>
        private void HernoemOptieInTekeningVereisten(string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            foreach (var vereiste in mWoning.TekeningVereisten)
            {
                mWoning.TekeningVereisten[vereiste.Key] = WijzigOptieReferentie(vereiste.Value, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        private void HernoemOptieInTypologieen(string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            foreach (Typologie typologie in mWoning.Typologieen)
            {
                HernoemOptieInVereistRegel(typologie, t => t.SpiegelVereiste, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        private void HernoemOptieInElementen(string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            foreach (Element element in mWoning.ElementenLijst.BlokElementen)
            {
                HernoemOptieInElement(element, oudeNaam, nieuweNaam, gebouwdeel);
            }
            foreach (Element element in mWoning.ElementenLijst.WoningElementen)
            {
                HernoemOptieInElement(element, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        /// <summary>
        /// Recursive: rewrites the element's Vereist and each cost rule's Vereist, then repeats
        /// this for sub-elements at any depth.
        /// </summary>
        private void HernoemOptieInElement(Element element, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            HernoemOptieInVereistRegel(element, e => e.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
            foreach (NieuweKostenRegel kostenRegel in element.KostenRegels)
            {
                HernoemOptieInKostenRegel(kostenRegel, oudeNaam, nieuweNaam, gebouwdeel);
            }
            foreach (Element subElement in element.SubElementen)
            {
                HernoemOptieInElement(subElement, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        private void HernoemOptieInKostenRegel(NieuweKostenRegel kostenRegel, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            HernoemOptieInVereistRegel(kostenRegel, k => k.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
        }

        /// <summary>
        /// Recipes of all building parts are scanned, but comparisons are matched against
        /// optieGebouwdeel, the part passed in by the caller, not against the part the recipe
        /// belongs to; only each input rule's Conditie changes.
        /// </summary>
        private void HernoemOptieInNabewerkingsRecepten(string oudeNaam, string nieuweNaam, Gebouwdeel optieGebouwdeel)
        {
            foreach (Gebouwdeel gebouwdeel in mWoning.AlleGebouwdelen)
            {
                foreach (NabewerkingsRecept recept in gebouwdeel.NabewerkingsRecepten)
                {
                    foreach (ReceptInvoerRegel receptInvoerRegel in recept.Invoer.ReceptInvoerRegels)
                    {
                        HernoemOptieInVereistRegel(receptInvoerRegel, r => r.Conditie, oudeNaam, nieuweNaam, optieGebouwdeel);
                    }
                }
            }
        }

        private void HernoemOptieInMaterialisatieRegels(string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            foreach (MaterialisatieRegel materialisatieRegel in mWoning.MaterialisatieRegels)
            {
                HernoemOptieInVereistRegel(materialisatieRegel, m => m.Expressie, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        private void HernoemOptieInWeergaves(string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            foreach (Weergave weergave in mWoning.Weergaves)
            {
                foreach (WeergaveIcoon weergaveIcoon in weergave.Iconen)
                {
                    HernoemOptieInVereistRegel(weergaveIcoon, i => i.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
                }
            }
        }

        private void HernoemOptieInGebouwbrokken(List<string> pad, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            // Keeps bricks with at least one dependency whose path equals pad segment by segment,
            // ignoring case, after empty segments are dropped from the dependency path only; e.g.
            // ["", "Woonkamer"] matches pad ["woonkamer"]. ToList fixes the selection before any
            // brick changes.
            foreach (var gebouwbrok in mWoning.AlleGebouwbrokken.Where(brok => brok.Dependencies.Any(dependency => dependency.Pad.Where(part => part != "").Select(part => part.ToLowerInvariant()).SequenceEqual(pad.Select(part => part.ToLowerInvariant())))).ToList())
            {
                HernoemOptieInGebouwbrok(gebouwbrok, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        /// <summary>
        /// Dispatches on runtime type: building parts and material bricks get their own Vereist and
        /// each option's Vereist rewritten, modules only their own, and any other brick type is
        /// left as is.
        /// </summary>
        private void HernoemOptieInGebouwbrok(Gebouwbrok gebouwbrok, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            if (gebouwbrok is Gebouwdeel)
            {
                HernoemOptieInVereistRegel(gebouwbrok as Gebouwdeel, g => g.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
                foreach (GebouwdeelOptie optie in (gebouwbrok as Gebouwdeel).Opties)
                {
                    HernoemOptieInVereistRegel(optie, o => o.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
                }
            }
            else if (gebouwbrok is Materiaalbrok)
            {
                HernoemOptieInVereistRegel(gebouwbrok as Materiaalbrok, g => g.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
                foreach (MateriaalbrokOptie optie in (gebouwbrok as Materiaalbrok).Opties)
                {
                    HernoemOptieInVereistRegel(optie, o => o.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
                }
            }
            else if (gebouwbrok is Gebouwmodule)
            {
                HernoemOptieInVereistRegel(gebouwbrok as Gebouwmodule, g => g.Vereist, oudeNaam, nieuweNaam, gebouwdeel);
            }
        }

        /// <summary>
        /// property must be a lambda that reads a property directly, such as x =&gt; x.Vereist; its
        /// body is cast to MemberExpression and the member to PropertyInfo, so a field or computed
        /// expression throws InvalidCastException. The property needs a setter, and null or empty
        /// values are skipped unparsed.
        /// </summary>
        private void HernoemOptieInVereistRegel<T>(T obj, System.Linq.Expressions.Expression<Func<T, string>> property, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            var propInfo = (PropertyInfo)((System.Linq.Expressions.MemberExpression)property.Body).Member;
            var oudeExpr = (string)propInfo.GetValue(obj, null);
            if (oudeExpr == null || oudeExpr.Length == 0)
            {
                return;
            }
            var nieuweExpr = WijzigOptieReferentie(oudeExpr, oudeNaam, nieuweNaam, gebouwdeel); ;
            propInfo.SetValue(obj, nieuweExpr, null);
        }

        /// <summary>
        /// When parsing leaves Root null, the input string is returned unchanged; otherwise the
        /// result is the tree's ToString, whether or not any node was replaced.
        /// </summary>
        private string WijzigOptieReferentie(string expressie, string oudeNaam, string nieuweNaam, Gebouwdeel gebouwdeel)
        {
            var evaluatie = new DhEvaluatie();
            evaluatie.Parse(expressie);
            string resultaat = expressie;
            if (evaluatie.Root != null)
            {
                HernoemOptieInNode(evaluatie.Root, gebouwdeel, oudeNaam, nieuweNaam);
                resultaat = evaluatie.Root.ToString();
            }
            return resultaat;
        }

        /// <summary>
        /// Depth-first walk. Variable and value leaves hold nothing to change on their own; a
        /// rename only happens at a binary node comparing a variable for gebouwdeel with a literal,
        /// and that node is not descended into.
        /// </summary>
        private void HernoemOptieInNode(DhEvalNode node, Gebouwdeel gebouwdeel, string oudeNaam, string nieuweNaam)
        {
            if (node is DhEvalVariableNode)
            {
                return;
            }
            else if (node is DhEvalValueNode)
            {
                return;
            }
            else if (node is DhEvalUnaryNode)
            {
                HernoemOptieInNode((node as DhEvalUnaryNode).Node, gebouwdeel, oudeNaam, nieuweNaam);
            }
            else if (node is DhEvalBinaryNode)
            {
                // Er zijn twee soorten vergelijkingen die we kennen:
                //   * vergelijkingen met toegevoegd gebouwdeel, bijv:
                //     "Woonkamer.OB=1"
                //   * vergelijkingen zonder gebouwdeel, alleen variabele, bijv:
                //     "A1.Laag"
                //
                // We willen enkel naar vergelijkingen met een gebouwdeel kijken
                var op = node as DhEvalBinaryNode;
                if (IsVergeljkingMetGebouwdeel(gebouwdeel, op))
                {
                    DhEvalValueNode waarde = null;
                    // IsVergeljkingMetGebouwdeel already ensured one side is a variable and the
                    // other a value, so the non-variable side is the literal and waarde is not
                    // null.
                    if (op.NodeLeft is DhEvalVariableNode)
                    {
                        waarde = op.NodeRight as DhEvalValueNode;
                    }
                    else  // DhEvalValueNode
                    {
                        waarde = op.NodeLeft as DhEvalValueNode;
                    }
                    // oudeNaam is compared with leading zeros removed, so "007" matches a literal
                    // "7", "000" matches "0", and an empty oudeNaam matches only "". The
                    // comparison uses the literal's string form and is case-sensitive.
                    if (waarde.ValueAsString == (oudeNaam.Length > 0 && oudeNaam.TrimStart(new char[] {'0'}).Length == 0 ? "0" : oudeNaam.TrimStart(new char[] {'0'})))
                    {
                        // The new name picks the literal's type: "-12" becomes int -12, while
                        // "3,5" or "3.5" becomes double 3.5, with the comma turned into a dot and
                        // parsed in the invariant culture. Anything else, such as "B", stays a
                        // string, and a digit string beyond int range makes int.Parse throw
                        // OverflowException.
                        if (Regex.IsMatch(nieuweNaam, @"^-?\d+$"))
                        {
                            UpdateVergelijkingWaarde(op, new DhEvalValueNode(int.Parse(nieuweNaam)));
                        }
                        else if (Regex.IsMatch(nieuweNaam, @"^-?\d+([\.,]\d+)?$"))
                        {
                            UpdateVergelijkingWaarde(op, new DhEvalValueNode(double.Parse(nieuweNaam.Replace(',', '.'), CultureInfo.InvariantCulture)));
                        }
                        else
                        {
                            UpdateVergelijkingWaarde(op, new DhEvalValueNode(nieuweNaam));
                        }
                    }
                    else if (waarde.CheckTypes(null, null) == eItemWaardeType.DhDouble)
                    {
                        // Het Gebouwdeel is bekend, controleren of de optie bij het
                        // gebouwdeel hoort
                        var alleenNumeriekeOpties = gebouwdeel.Opties.All((optie) => { return optie.IsNumeriekeOptie(); });
                        // A non-matching numeric literal is rebuilt, not renamed, when every
                        // option of gebouwdeel is numeric (also when there are no options).
                        // Integer text becomes an int node and other text a double node, so the
                        // number stays the same but its stored type is normalised.
                        if (alleenNumeriekeOpties)
                        {
                            if (Regex.IsMatch(waarde.ValueAsString, @"^-?\d+$"))
                            {
                                UpdateVergelijkingWaarde(op, new DhEvalValueNode((int.Parse(waarde.ValueAsString))));
                            }
                            else
                            {
                                UpdateVergelijkingWaarde(op, new DhEvalValueNode((double.Parse(waarde.ValueAsString.Replace(',', '.'), CultureInfo.InvariantCulture))));
                            }
                        }
                    }
                    else if (waarde.CheckTypes(null, null) != eItemWaardeType.DhDouble)
                    {
                        var alleenAlfabetischeOpties = gebouwdeel.Opties.Any((optie) => { return !optie.IsNumeriekeOptie(); });
                        // True when at least one option of gebouwdeel is non-numeric; the literal
                        // is then rebuilt as a string node with the same text.
                        if (alleenAlfabetischeOpties)
                        {
                            UpdateVergelijkingWaarde(op, new DhEvalValueNode(waarde.ValueAsString));
                        }
                    }
                    // Returning here keeps the matched comparison's operands from being walked
                    // again.
                    return;
                }
                // Not a comparison for gebouwdeel, e.g. a node combining two comparisons, so both
                // operands are searched for nested ones.
                HernoemOptieInNode(op.NodeLeft, gebouwdeel, oudeNaam, nieuweNaam);
                HernoemOptieInNode(op.NodeRight, gebouwdeel, oudeNaam, nieuweNaam);
            }
            else if (node is DhEvalFunctionNode)
            {
                // Comparisons nested in function arguments are renamed as well.
                foreach (var kinderNode in (node as DhEvalFunctionNode).Nodes)
                {
                    HernoemOptieInNode(kinderNode, gebouwdeel, oudeNaam, nieuweNaam);
                }
            }
        }

        /// <summary>
        /// Replaces the literal side and keeps the variable side, for either operand order; a node
        /// of any other shape is left unchanged.
        /// </summary>
        private static void UpdateVergelijkingWaarde(DhEvalBinaryNode vergelijking, DhEvalValueNode nieuweWaarde)
        {
            if (vergelijking.NodeLeft is DhEvalVariableNode &&
                vergelijking.NodeRight is DhEvalValueNode)
            {
                vergelijking.NodeRight = nieuweWaarde;
            }
            else if (vergelijking.NodeLeft is DhEvalValueNode &&
                vergelijking.NodeRight is DhEvalVariableNode)
            {
                vergelijking.NodeLeft = nieuweWaarde;
            }
        }

        /// <summary>
        /// Only binary nodes with one variable and one value operand, in either order, qualify; the
        /// operator is not checked. The variable matches on gebouwdeel.Naam ignoring case, or on
        /// its backslash-separated path with empty segments dropped, compared to GeefPad() ignoring
        /// case; e.g. "\Begane grond\Woonkamer" yields ["begane grond", "woonkamer"].
        /// </summary>
        private static bool IsVergeljkingMetGebouwdeel(Gebouwdeel gebouwdeel, DhEvalBinaryNode op)
        {
            DhEvalVariableNode variableNode = null;
            if (op.NodeLeft is DhEvalVariableNode && op.NodeRight is DhEvalValueNode)
            {
                variableNode = op.NodeLeft as DhEvalVariableNode;
            }
            else if (op.NodeLeft is DhEvalValueNode && op.NodeRight is DhEvalVariableNode)
            {
                variableNode = op.NodeRight as DhEvalVariableNode;
            }
            if (variableNode == null)
            {
                return false;
            }

            // Controleren op getNaam heeft enkel het leesbare gedeelte vervangen. We
            // moeten nu ook naar het volledige pad kijken naar het gebouwdeel, welk
            // intern als uniek wordt gemanageged.
            if (!variableNode.VarNaam.Equals(gebouwdeel.Naam, StringComparison.InvariantCultureIgnoreCase))
            {
                return variableNode.VarNaam.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Select((part) => { return part.ToLowerInvariant(); }).SequenceEqual(gebouwdeel.GeefPad().Select((part) => { return part.ToLowerInvariant(); }));
            }
            return true;
        }
    }
}
