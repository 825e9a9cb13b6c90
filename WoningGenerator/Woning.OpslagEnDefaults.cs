/*
 * Rewrites equality comparisons in expression trees so that literal option values become the
 * option's display name, and collects the building parts whose active option is an allowed energy
 * package. It also converts a whole Woning to and from indented XML with DataContractSerializer,
 * and activates or forces default options. Before reading, every Gebouwdeel element is rewritten
 * so that its Id and Naam children come first; only then does the serializer run. The Modus of a
 * loaded Woning is not read from the XML: the caller supplies it. Allowed-checks, path lookups and
 * relation filling come from the class's other parts and are only called here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using DhEval;
using FenleRex;
using Common.Logging;
using DhGebouwModel;
using DhDocument;

using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        /// <summary>
        /// Walks the tree depth-first and changes it in place. Only a Gelijk or Ongelijk comparison
        /// of one variable with one literal is rewritten: the literal becomes the matching option's
        /// display name, or "???" when no option matches and at least one option name is not a
        /// number. Variables, literals and comparisons whose variable can't be resolved are left as
        /// they are.
        /// </summary>
        public void VulOptiesIn(DhEvalNode node, Gebouwbrok context)
        {
            if (node is DhEvalVariableNode)
            {
                return;
            }
            if (node is DhEvalValueNode)
            {
                return;
            }
            if (node is DhEvalUnaryNode)
            {
                VulOptiesIn((node as DhEvalUnaryNode).Node, context);
                return;
            }
            if (node is DhEvalBinaryNode)
            {
                DhEvalBinaryNode dhEvalBinaryNode = node as DhEvalBinaryNode;
                // Other operators, and equality between two non-leaf sides, fall through to the
                // recursion at the bottom.
                bool booleanOp = dhEvalBinaryNode.Operatie == DhBinaryOperationEnum.Gelijk
                    || dhEvalBinaryNode.Operatie == DhBinaryOperationEnum.Ongelijk;
                // These two locals only receive the TryParse outputs; their values are never read.
                int intWaarde = 0;
                double doubleWaarde = 0.0;

                if (dhEvalBinaryNode.NodeLeft is DhEvalVariableNode
                    && dhEvalBinaryNode.NodeRight is DhEvalValueNode
                    && booleanOp)
                {
                    DhEvalVariableNode variabele = dhEvalBinaryNode.NodeLeft as DhEvalVariableNode;
                    DhEvalValueNode waarde = dhEvalBinaryNode.NodeRight as DhEvalValueNode;

                    Gebouwdeel gebouwdeel = null;
                    // A leading backslash makes the path start at the top-level Gebouwbrokken.
                    if (variabele.VarNaam.StartsWith("\\")) // Absoluut pad
                    {
                        gebouwdeel = DependencyGraph.ZoekPad(variabele.VarNaam.Split('\\').Tail(), Gebouwbrokken, Gebouwbrokken, false) as Gebouwdeel;
                    }
                    else if (variabele.VarNaam.Contains("\\")) // Relatief pad
                    {
                        // Relative paths and bare names both need a context to resolve against, so
                        // without one the comparison stays unchanged.
                        if (context == null)
                        {
                            return;
                        }

                        // The context's own path, through Init(), is put in front of the split
                        // segments, and the lookup runs on that combined path.
                        gebouwdeel = DependencyGraph.ZoekPad(context.GeefPad().Init().Concat(variabele.VarNaam.Split('\\')).ToList(), Gebouwbrokken, Gebouwbrokken, false) as Gebouwdeel;
                    }
                    else // Relatieve naam
                    {
                        if (context == null)
                        {
                            return;
                        }

                        // With duplicate names in scope, the first Gebouwdeel found wins.
                        gebouwdeel = GebouwbrokkenInScope(context, true).OfType<Gebouwdeel>().FirstOrDefault(gebouwdeel1 => gebouwdeel1.Naam == variabele.VarNaam);
                    }

                    if (gebouwdeel == null)
                    {
                        return;
                    }

                    // Option names are compared with leading zeros stripped, so "007" matches the
                    // value "7". "0" strips to an empty string, so it needs its own equality check
                    // here and in the mirrored branch below.
                    GebouwdeelOptie gebouwdeelOptie = gebouwdeel.Opties.FirstOrDefault(optie => optie.Naam.TrimStart('0') == waarde.ValueAsString
                        || (optie.Naam == "0" && waarde.ValueAsString == "0"));
                    // Rewrites if an option matched, or if any option name is non-numeric. Options
                    // "1","2" with literal "3" are all numeric, so the literal stays "3". Options
                    // "A","B" with literal "C" become "???". The int parse uses the current
                    // culture; the double parse swaps a comma for a dot and is culture-invariant,
                    // so "1,5" counts as numeric.
                    if (gebouwdeelOptie != null
                        || !gebouwdeel.Opties.Select(optie => optie.Naam).All(naam => int.TryParse(naam, out intWaarde) || double.TryParse(naam.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out doubleWaarde)))
                    {
                        if (gebouwdeelOptie == null)
                        {
                            dhEvalBinaryNode.NodeRight = new DhEvalValueNode("???");
                        }
                        else if (gebouwdeelOptie.AfbeeldnamenPerTypologie.ContainsKey(ActieveTypologie) && !string.IsNullOrEmpty(gebouwdeelOptie.AfbeeldnamenPerTypologie[ActieveTypologie]))
                        {
                            dhEvalBinaryNode.NodeRight = new DhEvalValueNode(gebouwdeelOptie.AfbeeldnamenPerTypologie[ActieveTypologie]);
                        }
                        else
                        {
                            // There may be no standard typology; the option name is then used.
                            Typologie standaardTypologie = Typologieen.FirstOrDefault(typologie => typologie.IsStandaard);
                            // Without a display name for the standard typology, the option name
                            // is used.
                            if (standaardTypologie != null && gebouwdeelOptie.AfbeeldnamenPerTypologie.ContainsKey(standaardTypologie) && !string.IsNullOrEmpty(gebouwdeelOptie.AfbeeldnamenPerTypologie[standaardTypologie]))
                            {
                                dhEvalBinaryNode.NodeRight = new DhEvalValueNode(gebouwdeelOptie.AfbeeldnamenPerTypologie[standaardTypologie]);
                            }
                            else
                            {
                                dhEvalBinaryNode.NodeRight = new DhEvalValueNode(gebouwdeelOptie.Naam);
                            }
                        }
                    }
                }
                else if (dhEvalBinaryNode.NodeLeft is DhEvalValueNode
                    && dhEvalBinaryNode.NodeRight is DhEvalVariableNode
                    && booleanOp)
                {
                    DhEvalVariableNode variabele = dhEvalBinaryNode.NodeRight as DhEvalVariableNode;
                    DhEvalValueNode waarde = dhEvalBinaryNode.NodeLeft as DhEvalValueNode;

                    Gebouwdeel gebouwdeel = null;
                    if (variabele.VarNaam.StartsWith("\\")) // Absoluut pad
                    {
                        gebouwdeel = DependencyGraph.ZoekPad(variabele.VarNaam.Split('\\').Tail(), Gebouwbrokken, Gebouwbrokken, false) as Gebouwdeel;
                    }
                    else if (variabele.VarNaam.Contains("\\")) // Relatief pad
                    {
                        if (context == null)
                        {
                            return;
                        }
                        gebouwdeel = DependencyGraph.ZoekPad(context.GeefPad().Init().Concat(variabele.VarNaam.Split('\\')).ToList(), Gebouwbrokken, Gebouwbrokken, false) as Gebouwdeel;
                    }
                    else // Relatieve naam
                    {
                        if (context == null)
                        {
                            return;
                        }

                        gebouwdeel = GebouwbrokkenInScope(context, true).OfType<Gebouwdeel>().FirstOrDefault(_gebouwdeel => _gebouwdeel.Naam == variabele.VarNaam);
                    }

                    if (gebouwdeel == null)
                    {
                        return;
                    }

                    GebouwdeelOptie gebouwdeelOptie = gebouwdeel.Opties.FirstOrDefault(optie => optie.Naam.TrimStart('0') == waarde.ValueAsString
                        || (optie.Naam == "0" && waarde.ValueAsString == "0"));
                    if (gebouwdeelOptie != null
                        || !gebouwdeel.Opties.Select(optie => optie.Naam).All(naam => int.TryParse(naam, out intWaarde) || double.TryParse(naam.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out doubleWaarde)))
                    {
                        if (gebouwdeelOptie == null)
                        {
                            dhEvalBinaryNode.NodeLeft = new DhEvalValueNode("???");
                        }
                        else if (gebouwdeelOptie.AfbeeldnamenPerTypologie.ContainsKey(ActieveTypologie) && !string.IsNullOrEmpty(gebouwdeelOptie.AfbeeldnamenPerTypologie[ActieveTypologie]))
                        {
                            dhEvalBinaryNode.NodeLeft = new DhEvalValueNode(gebouwdeelOptie.AfbeeldnamenPerTypologie[ActieveTypologie]);
                        }
                        else
                        {
                            Typologie standaardTypologie = Typologieen.FirstOrDefault(typologie => typologie.IsStandaard);
                            if (standaardTypologie != null && gebouwdeelOptie.AfbeeldnamenPerTypologie.ContainsKey(standaardTypologie) && !string.IsNullOrEmpty(gebouwdeelOptie.AfbeeldnamenPerTypologie[standaardTypologie]))
                            {
                                dhEvalBinaryNode.NodeLeft = new DhEvalValueNode(gebouwdeelOptie.AfbeeldnamenPerTypologie[standaardTypologie]);
                            }
                            else
                            {
                                dhEvalBinaryNode.NodeLeft = new DhEvalValueNode(gebouwdeelOptie.Naam);
                            }
                        }
                    }
                }
                else
                {
                    // Nested expressions such as (a = 1) and (b = 2) reach their comparisons
                    // through this recursion.
                    VulOptiesIn(dhEvalBinaryNode.NodeLeft, context);
                    VulOptiesIn(dhEvalBinaryNode.NodeRight, context);
                }
            }
            else if (node is DhEvalFunctionNode)
            {
                DhEvalFunctionNode functionNode = node as DhEvalFunctionNode;
                // Each function argument is rewritten on its own, with the same context.
                foreach (DhEvalNode childNode in functionNode.Nodes)
                {
                    VulOptiesIn(childNode, context);
                }
            }
            return;
        }

        /// <summary>
        /// Returns each Gebouwdeel whose active option is allowed, has the Energiepakket function,
        /// and whose relation fills in to a non-empty string. Each is paired with the result of
        /// VulRelatieIn for that option. The allowed-cache level is raised before the query and
        /// lowered after it.
        /// </summary>
        public List<Tuple<Gebouwbrok, string>> GeefEnergiePakketten()
        {
            mToegestaanCache.VerhoogCacheNivo();

            List<Tuple<Gebouwbrok, string>> pakketten = AlleGebouwdelen.Where(gebouwdeel =>
            {
                if (gebouwdeel.ActieveOptie != null)
                {
                    // The allowed-result counts as true only when its boolean case holds true; the
                    // other case maps to false.
                    if (IsToegestaan(gebouwdeel.ActieveOptie).Or(_ => false, b => b)
                        && gebouwdeel.ActieveOptie.Functie.Naam == FunctieStatus.Energiepakket)
                    {
                        // A non-empty RelatieOverride on the option takes the place of the
                        // Gebouwdeel's own relation.
                        return !string.IsNullOrEmpty(VulIn(string.IsNullOrEmpty(gebouwdeel.ActieveOptie.RelatieOverride)
                            ? gebouwdeel.Relatie : gebouwdeel.ActieveOptie.RelatieOverride, gebouwdeel.ActieveOptie.Naam, gebouwdeel));
                    }
                }
                return false;
            }).ToList().Select(gebouwdeel => new Tuple<Gebouwbrok, string>(gebouwdeel, VulRelatieIn(gebouwdeel.ActieveOptie, gebouwdeel))).ToList();

            mToegestaanCache.VerlaagCacheNivo();

            return pakketten;
        }

        public string Serialize()
        {
            // The known types let derived objects in the graph be written. The arguments are: an
            // unlimited item count, ignoring extension data, and keeping object references, so a
            // shared object is written once and referred to elsewhere.
            DataContractSerializer serializer = new DataContractSerializer(this.GetType(), new Type[]
            {
                typeof(Gebouwdeel), typeof(Gebouwmodule), typeof(Materiaalbrok),
                typeof(Gebouwconstraint), typeof(GevolgVerboden), typeof(GevolgVerplicht)
            }, int.MaxValue, true, true, null);

            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            writer.Formatting = Formatting.Indented;
            serializer.WriteObject(writer, this);
            return stringWriter.ToString();
        }

        public static Woning Deserialize(string xml, ApplicatieModus modus)
        {
            // Reordering happens before any parsing by the serializer; malformed XML throws from
            // here, outside the try, and is not logged.
            string preprocessedXml = PreprocessXml(xml);

            DataContractSerializer serializer = new DataContractSerializer(typeof(Woning), new Type[]
            {
                typeof(Gebouwdeel), typeof(Gebouwmodule), typeof(Materiaalbrok),
                typeof(Gebouwconstraint), typeof(GevolgVerboden), typeof(GevolgVerplicht)
            }, int.MaxValue, false, true, null);

            XmlTextReader reader = new XmlTextReader(new StringReader(preprocessedXml));
            // With no resolver, external resources referenced by the document are not fetched.
            reader.XmlResolver = null;
            try
            {
                Woning woning = serializer.ReadObject(reader) as Woning;
                // If the root is not a Woning, the cast gives null and this line throws; that
                // error is logged like any read error, and null is returned.
                woning.Modus = modus;

                return woning;
            }
            catch (Exception ex)
            {
                m_Logger.Error("Deserialize woning", ex);

                return null;
            }
        }

        /// <summary>
        /// Because DataContractSerializer reads members in a fixed order, each Gebouwdeel in the
        /// WoningGenerator data contract namespace gets Id first, then Naam, then its other
        /// children. Children Opties, Id, Naam become Id, Naam, Opties. Id is moved only when a
        /// Naam child exists.
        /// </summary>
        private static string PreprocessXml(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XPathNavigator navigator = xmlDoc.CreateNavigator();
            XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
            manager.AddNamespace("wg", "http://schemas.datacontract.org/2004/07/WoningGenerator");
            foreach (XPathNavigator node in navigator.Select("//wg:Gebouwdeel", manager))
            {
                XPathNavigator naamNode = node.SelectSingleNode("wg:Naam", manager);
                if (naamNode != null)
                {
                    // The element is deleted through a freshly selected navigator, and naamNode is
                    // still used as the source for the new first child.
                    node.SelectSingleNode("wg:Naam", manager).DeleteSelf();
                    node.PrependChild(naamNode);
                    XPathNavigator idNode = node.SelectSingleNode("wg:Id", manager);
                    if (idNode != null)
                    {
                        node.SelectSingleNode("wg:Id", manager).DeleteSelf();
                        // Id is prepended after Naam, so it ends up before Naam.
                        node.PrependChild(idNode);
                    }
                }
            }

            // The root navigator's OuterXml is the whole edited document.
            return navigator.OuterXml;
        }

        /// <summary>
        /// Activeer overal waar mogelijk de default optie, zonder zelf defaults te
        /// definieren. Gebruik ForceerDefaults() als er nog niet genoeg onderbouwing is om
        /// het zo te doen.
        /// </summary>
        public void MaakDefaultsActief()
        {
            // For each Gebouwdeel, the option marked default for the active typology comes first,
            // then the one marked default for the standard typology. That second lookup calls
            // First, which throws if options exist but no typology is standard.
            foreach (Gebouwdeel gebouwdeel in AlleGebouwdelen)
            {
                GebouwdeelOptie optie = gebouwdeel.Opties.FirstOrDefault(_optie => _optie.StatusPerTypologie.ContainsKey(ActieveTypologie) && _optie.StatusPerTypologie[ActieveTypologie].IsDefault) ??
                gebouwdeel.Opties.FirstOrDefault(_optie => _optie.StatusPerTypologie.ContainsKey(Typologieen.First(typologie => typologie.IsStandaard)) && _optie.StatusPerTypologie[Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);
                if (optie != null)
                {
                    // The default is activated if it is allowed, or if no other option is allowed.
                    // With three options and none allowed, the default is still activated; if the
                    // default is disallowed but another option is allowed, the active option is
                    // left unchanged.
                    if (IsToegestaan(optie).Or(_ => false, b => b) ||
                        gebouwdeel.Opties.Except(new[] { optie }).All(_optie => !IsToegestaan(_optie).Or(_ => false, b => b)))
                    {
                        gebouwdeel.ActieveOptie = optie;
                    }
                }
            }

            // Materiaalbrokken use the same two typology lookups, plus a last fallback: the first
            // option that has a DefaultMateriaal. Here the allowed-check is called with update:
            // false.
            foreach (Materiaalbrok materiaalbrok in AlleMateriaalBrokken)
            {
                MateriaalbrokOptie optie = materiaalbrok.Opties.FirstOrDefault(_optie => _optie.StatusPerTypologie.ContainsKey(ActieveTypologie) && _optie.StatusPerTypologie[ActieveTypologie].IsDefault) ??
                    materiaalbrok.Opties.FirstOrDefault(_optie => _optie.StatusPerTypologie.ContainsKey(Typologieen.First(typologie => typologie.IsStandaard)) && _optie.StatusPerTypologie[Typologieen.First(typologie => typologie.IsStandaard)].IsDefault) ??
                    materiaalbrok.Opties.FirstOrDefault(_optie => _optie.DefaultMateriaal != null);
                if (optie != null)
                {
                    if (IsToegestaan(optie, update: false).Or(_ => false, b => b) ||
                        materiaalbrok.Opties.Except(new[] { optie }).All(_optie => !IsToegestaan(_optie, update: false).Or(_ => false, b => b)))
                    {
                        // An option chosen by typology may have a null DefaultMateriaal, which is
                        // then assigned as the active material.
                        materiaalbrok.ActiefMateriaal = optie.DefaultMateriaal;
                    }
                }
            }
        }

        /// <summary>
        /// Forceer dat er overal waar mogelijk een default is geselecteerd.
        /// Gebruik deze functie alleen als de definitie van een default
        /// optie volkomen duidelijk is!
        /// </summary>
        public void ForceerDefaults()
        {
            // Covers only Gebouwdelen, not Materiaalbrokken. Unlike MaakDefaultsActief, no
            // allowed-check is made here; each part picks its default itself from the active
            // typology and the typology list.
            foreach (Gebouwdeel gebouwdeel in AlleGebouwdelen)
            {
                gebouwdeel.ForceerDefaultOptie(ActieveTypologie, Typologieen);
            }
        }
    }
}
