using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using DhObject;
using FenteNia;

using CYMELIA.RegelgevingDienst;
using CYMELIA.Wizards;


namespace CYMELIA.Gebouw
{
    /// <summary>
    /// All state lives in static fields, so every caller in the process shares one loaded model and
    /// one renumbering counter.
    /// </summary>
    public static class DhGebouwModelFactory
    {
        /// <summary>
        /// One entry per GebouwType XML element that carries an enum attribute; its three lists are
        /// filled by LeesInstantieBomen, LeesGebruiksfuncties and LeesStandaardNodes in that order,
        /// right after the entry is registered in the dictionary.
        /// </summary>
        public class DhGebouwType
        {
            public string Naam { get; set; }
            public DhGebouwModelInfo.GebouwTypeEnum GebouwType { get; set; }
            /// <summary>
            /// Only InstantieBoom elements with a naam attribute end up here; GeefInstantieBoom
            /// searches this list by name, ignoring case.
            /// </summary>
            public List<DhInstantieBoom> InstantieBomen = new List<DhInstantieBoom>();
            public List<DhGebruiksfunctie> Gebruiksfuncties = new List<DhGebruiksfunctie>();
            /// <summary>
            /// Top-level default nodes that GeefDefaultInstantieNodes turns into tree nodes for
            /// this building type.
            /// </summary>
            public List<DhStandaardNode> StandaardNodes = new List<DhStandaardNode>();
        }

        /// <summary>
        /// Built from a Gebruiksfunctie element; it is listed under its building type only when the
        /// element has a naam attribute, and its default nodes and building-part kinds are read
        /// only when it also has an enum attribute.
        /// </summary>
        public class DhGebruiksfunctie
        {
            public string Naam { get; set; }
            /// <summary>
            /// Raw text of the enum attribute as written in the XML, kept alongside the parsed
            /// FunctieType, so its casing may differ from the enum member name.
            /// </summary>
            public string Enum { get; set; }
            public string HerhaalEigenschap { get; set; }  // eigenschap in het gebouwproject of gebouw die het aantal hiervan bepaalt
            /// <summary>
            /// Raw text of the functieboom and standaardbomen attributes; this class stores both
            /// unparsed and does not read them itself.
            /// </summary>
            public string FunctieInstantieBoom { get; set; }
            public string StandaardBomen { get; set; }
            /// <summary>
            /// Parsed case-insensitively from the enum attribute; the lookups in this class match
            /// usage functions on this value, never on Naam.
            /// </summary>
            public GebruiksfunctieEnum FunctieType { get; set; }
            public List<DhGebouwdeelSoort> GebouwdeelSoorten = new List<DhGebouwdeelSoort>();
            public List<DhStandaardNode> StandaardNodes = new List<DhStandaardNode>();
        }

        /// <summary>
        /// Member names must match the enum attribute of each GebouwDeelType element apart from
        /// casing, because LeesGebouwdeelSoorten parses them with Enum.Parse ignoring case; an
        /// unknown name throws and ends reading of that usage function's remaining building-part
        /// kinds.
        /// </summary>
        public enum GebouwdeelSoortEnum
        {
            Woonkamer,
            Keuken,
            Slaapkamer,
            Toilet,
            Badkamer,
            Hal,
            Meterkast,
            Schuur,
            Installatieruimte,
            Kantoor,
            Kantine,
            Gang,
            Klaslokaal,
            Garderobe,
            Productiehal,
            Opslagruimte,
            Cel
        }


        /// <summary>
        /// One building-part kind of a usage function; Soort is what GeefGebouwdeelSoorten and
        /// GeefGebieden match on, while Enum keeps the attribute text.
        /// </summary>
        public class DhGebouwdeelSoort
        {
            public string Naam { get; set; }
            public string Enum { get; set; }
            public GebouwdeelSoortEnum Soort { get; set; }
            /// <summary>
            /// Filled by LeesGebieden only when the enum attribute parsed; a kind whose enum failed
            /// stays without areas.
            /// </summary>
            public List<DhGebied> Gebieden = new List<DhGebied>();
        }

        /// <summary>
        /// Member names must match the enum attribute of Gebruiksfunctie elements apart from
        /// casing; an unknown name throws in LeesGebruiksfuncties, which stops reading the
        /// remaining usage functions of that building type.
        /// </summary>
        public enum GebruiksfunctieEnum
        {
            Woonfunctie,
            Woonfunctie_gelegen_in_een_woongebouw,
            Woonfunctie_voor_kamergewijze_verhuur,
            Woonfunctie_voor_zorg,
            Woonfunctie_voor_particulier_eigendom,
            Woonfunctie_voor_studenten,
            Bijeenkomstfunctie,
            Bijeenkomstfunctie_voor_alcohol_gebruik,
            Bijeenkomstfunctie_voor_het_aanschouwen_van_sport,
            Bijeenkomstfunctie_voor_kinderopvang,
            Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar,
            Bijeenkomstfunctie_voor_kinderopvang_met_bedgebied,
            Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar_met_bedgebied,
            Celfunctie,
            Celfunctie_gelegen_in_cellengebouw,
            Gezondheidszorgfunctie,
            Gezondheidszorgfunctie_met_bedgebied,
            Industriefunctie,
            Industriefunctie_lichte_industrie,
            Lichte_industriefunctie_voor_bedrijfsmatig_houden_van_dieren,
            Kantoorfunctie,
            Logiesfunctie,
            Logiesfunctie_gelegen_in_logiesgebouw,
            Onderwijsfunctie,
            Onderwijsfunctie_voor_het_basisonderwijs,
            Sportfunctie,
            Sportfunctie_matig_verwarmd,
            Winkelfunctie,
            Overige_gebruiksfunctie,
            Overige_gebruiksfunctie_voor_het_personenvervoer,
            Overige_gebruiksfunctie_voor_het_stallen_van_motorvoertuigen,
            Bouwwerk_geen_gebouw_zijnde,
            Bouwwerk_geen_gebouw_zijnde_tunnel_of_tunnelvormig_bouwwerk_voor_verkeer,
            Gemeenschappelijke_functie
        }

        /// <summary>
        /// Filled by LeesGebieden: every Gebied element yields one entry, even without attributes.
        /// </summary>
        public class DhGebied
        {
            public string Naam { get; set; }
            public string Enum { get; set; }  // enum voor koppeling aan een ruimtebehoefte
            /// <summary>
            /// True by default; an attribute value that Boolean.TryParse cannot read, such as ja,
            /// sets it to false.
            /// </summary>
            public bool NieuweInstantie { get; set; }
            public List<DhRuimte> Ruimten = new List<DhRuimte>();
        }

        /// <summary>
        /// A Ruimte element of an area; only Ruimte elements with a naam attribute are kept, and
        /// Herhalen stays false unless a herhalen attribute parses as true.
        /// </summary>
        public class DhRuimte
        {
            public string Naam { get; set; }
            public string Enum { get; set; }
            public bool Herhalen { get; set; }
        }

        /// <summary>
        /// Name, enum and value text of one Eigenschap element below a SubNode; any missing
        /// attribute leaves its property null.
        /// </summary>
        public class DhInstantieEigenschap
        {
            public string Naam { get; set; }
            public string Enum { get; set; }
            public string Waarde { get; set; }
        }

        /// <summary>
        /// A default node, used for the top-level nodes of building types, usage functions and
        /// instance trees and, through SubNodes, for every deeper level.
        /// </summary>
        public class DhStandaardNode
        {
            public string Naam { get; set; }
            /// <summary>
            /// Holds '|'-separated segments; GeefKenmerkWaarde reads the one whose key before '='
            /// is kenmerk, and the tree builders replace that value with a running number. It must
            /// not be null when the node is passed to VoegStandaardInstantieNodesToe, because
            /// GeefKenmerkWaarde splits it without a check.
            /// </summary>
            public string Enum { get; set; }
            public string HerhaalEigenschap { get; set; }   // eigenschap in het gebouwproject of gebouw die het aantal hiervan bepaalt

            /// <summary>
            /// Filled from direct SubNodes/SubNode children of the XML element, recursively, so the
            /// depth of this tree follows the XML nesting.
            /// </summary>
            public List<DhStandaardNode> SubNodes = new List<DhStandaardNode>();
            /// <summary>
            /// Collected with the descendant axis, so a node also receives the Eigenschap elements
            /// of SubNode elements nested below it.
            /// </summary>
            public List<DhInstantieEigenschap> Eigenschappen = new List<DhInstantieEigenschap>();
        }

        /// <summary>
        /// A named set of default nodes; its nodes are read from below the first child of the
        /// InstantieBoom element.
        /// </summary>
        public class DhInstantieBoom
        {
            public string Naam { get; set; }

            public List<DhStandaardNode> StandaardNodes = new List<DhStandaardNode>();
        }

        /// <summary>
        /// Parsed resource; null means the model has not been loaded, and every loading accessor
        /// checks it before calling LeesGebouwModellen. Once set it stays set, so the dictionary is
        /// filled at most once.
        /// </summary>
        private static XmlDocument mXmlDoc = null;
        /// <summary>
        /// Keyed by the parsed enum attribute of each GebouwType; because entries are added with
        /// Dictionary.Add, a second GebouwType with the same enum throws and ends reading of the
        /// types after it.
        /// </summary>
        private static Dictionary<DhGebouwModelInfo.GebouwTypeEnum, DhGebouwType> mGebouwmodelTypen = new Dictionary<DhGebouwModelInfo.GebouwTypeEnum, DhGebouwType>();

        /// <summary>
        /// Loads on first call and returns the live dictionary, not a copy, so changes made by a
        /// caller are seen by every later lookup. If the resource is empty the dictionary stays
        /// empty and the load is tried again on the next call.
        /// </summary>
        public static Dictionary<DhGebouwModelInfo.GebouwTypeEnum, DhGebouwType> GeefGebouwTypen()
        {
            if (mXmlDoc == null)
            {
                LeesGebouwModellen();
            }

            return mGebouwmodelTypen;
        }

        /// <summary>
        /// Returns a new list of the FunctieType values of the type's usage functions in XML order;
        /// an unknown type gives an empty list, and a function listed twice in the XML appears
        /// twice.
        /// </summary>
        public static List<GebruiksfunctieEnum> GeefGebruiksfuncties(DhGebouwModelInfo.GebouwTypeEnum gebouwType)
        {
            if (mXmlDoc == null)
            {
                LeesGebouwModellen();
            }

            List<GebruiksfunctieEnum> functies = new List<GebruiksfunctieEnum>();
            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return functies;
            }

            foreach (DhGebruiksfunctie functie in mGebouwmodelTypen[gebouwType].Gebruiksfuncties)
            {
                functies.Add(functie.FunctieType);
            }

            return functies;
        }

        /// <summary>
        /// Unlike the other accessors it does not check the key; a type absent from the resource
        /// makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static DhGebouwType GeefGebouw(DhGebouwModelInfo.GebouwTypeEnum gebouwType)
        {
            if (mXmlDoc == null)
            {
                LeesGebouwModellen();
            }

            return mGebouwmodelTypen[gebouwType];
        }

        /// <summary>
        /// Returns the type's own list rather than a copy, so adding to or removing from the result
        /// changes the loaded model; an unknown type gives a new empty list.
        /// </summary>
        public static List<DhGebruiksfunctie> GeefGebruiksfunctieObjecten(DhGebouwModelInfo.GebouwTypeEnum gebouwType)
        {
            if (mXmlDoc == null)
            {
                LeesGebouwModellen();
            }

            List<DhGebruiksfunctie> functies = new List<DhGebruiksfunctie>();
            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return functies;
            }

            functies = mGebouwmodelTypen[gebouwType].Gebruiksfuncties;

            return functies;
        }

        /// <summary>
        /// Does not trigger loading; it relies on an earlier call to a loading accessor and
        /// otherwise returns an empty list. Every usage function with a matching FunctieType
        /// contributes, because the loop does not stop at the first match.
        /// </summary>
        public static List<GebouwdeelSoortEnum> GeefGebouwdeelSoorten(DhGebouwModelInfo.GebouwTypeEnum gebouwType, GebruiksfunctieEnum gebruiksFunctie)
        {
            List<GebouwdeelSoortEnum> subfuncties = new List<GebouwdeelSoortEnum>();
            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return subfuncties;
            }

            foreach (DhGebruiksfunctie functie in mGebouwmodelTypen[gebouwType].Gebruiksfuncties)
            {
                if (functie.FunctieType == gebruiksFunctie)
                {
                    foreach (DhGebouwdeelSoort soort in functie.GebouwdeelSoorten)
                    {
                        subfuncties.Add(soort.Soort);
                    }
                }
            }

            return subfuncties;
        }

        /// <summary>
        /// Concatenates GeefGebouwdeelSoorten for each requested function in the given order
        /// without removing duplicates; for example two functions that both list Keuken give Keuken
        /// twice. An empty input list gives an empty result.
        /// </summary>
        public static List<GebouwdeelSoortEnum> GeefAlleGebouwdeelSoorten(DhGebouwModelInfo.GebouwTypeEnum gebouwType, List<GebruiksfunctieEnum> gebruiksfuncties)
        {
            List<GebouwdeelSoortEnum> alleSubfuncties = new List<GebouwdeelSoortEnum>();
            foreach (var gebruiksfunctie in gebruiksfuncties)
            {
                alleSubfuncties.AddRange(GeefGebouwdeelSoorten(gebouwType, gebruiksfunctie));
            }
            return alleSubfuncties;
        }


        /// <summary>
        /// Adds one zone node to the collection and below it one numbered node per storey, each
        /// tagged with a fixed string that callers can test. A count of zero or less leaves the
        /// zone node without children.
        /// </summary>
        public static void GeefVerdiepingenNodes(int aantal, DhGebouwModelInfo.GebouwTypeEnum typeGebouw, TreeNodeCollection nodes)
        {
            TreeNode bouwlagenNode = nodes.Add("Energieprestatiegroep klimatiseringszone");
            bouwlagenNode.Tag = "klimatiseringszone";
            // Counts down while inserting at position 0, so the final order is ascending: for
            // aantal 3 the inserts are 3, then 2 before it, then 1 before that, giving 1, 2, 3.
            for (int index = aantal; index > 0; index--)
            {
                TreeNode verdiepingNode = bouwlagenNode.Nodes.Insert(0, String.Format("Energieprestatiegroep rekenzone {0}", index));
                verdiepingNode.Tag = "rekenzone";
            }
        }

        /// <summary>
        /// Builds the default tree of a building type under parentNodes, repeating nodes by the
        /// given storey and dwelling counts. The type must be present in the loaded model, since
        /// the dictionary indexer throws KeyNotFoundException for any other.
        /// </summary>
        internal static void GeefDefaultInstantieNodes(DhGebouwModelInfo.GebouwTypeEnum typeGebouw, int aantalVerdiepingen, int aantalWoningen, TreeNodeCollection parentNodes)
        {
            Dictionary<DhGebouwModelInfo.GebouwTypeEnum, DhGebouwType> gebouwTypenEigenschappen = DhGebouwModelFactory.GeefGebouwTypen();
            DhGebouwModelFactory.DhGebouwType gebouwType = gebouwTypenEigenschappen[typeGebouw];
            if (gebouwType == null)
            {
                // Onbekend gebouwtype
                return;
            }

            VoegStandaardInstantieNodesToe(aantalVerdiepingen, aantalWoningen, parentNodes, gebouwType.StandaardNodes);

        }

        /// <summary>
        /// Variant for trees without repetition counts: both counts are 1, so nodes repeated by
        /// storeys or dwellings appear once, under their plain name when they carry no kenmerk.
        /// </summary>
        public static void VoegStandaardInstantieNodesToe(TreeNodeCollection parentNodes, List<DhStandaardNode> standaardNodes)
        {
            VoegStandaardInstantieNodesToe(1, 1, parentNodes, standaardNodes);
        }

        /// <summary>
        /// Resets the renumbering counters for brand-related kenmerk values; call it before
        /// building a new tree if numbering should start at 01 again, because otherwise numbers
        /// continue from the previous build.
        /// </summary>
        public static void OpruimenKenmerkNummer()
        {
            mKenmerkNummerPerBoom.Clear();
        }

        /// <summary>
        /// For each default node it determines how many copies to add, then names, tags and places
        /// each copy and adds its sub-nodes below it. Names and tags follow one of three cases
        /// traced below, and the renumbering case shares its counter with every earlier call
        /// through mKenmerkNummerPerBoom.
        /// </summary>
        public static void VoegStandaardInstantieNodesToe(int aantalVerdiepingen, int aantalWoningen, TreeNodeCollection parentNodes, List<DhStandaardNode> standaardNodes)
        {
            foreach (DhStandaardNode standaardNode in standaardNodes)
            {
                int aantalNodes = 1;
                // Repetition count: AANTALVERDIEPINGEN uses the storey count and AANTALWONINGEN
                // the dwelling count, compared case-insensitively; DOORNUMMEREN and any other
                // value keep 1. A count of zero or less adds no node for this entry, and its
                // sub-nodes are skipped as well.
                if (standaardNode.HerhaalEigenschap != null && standaardNode.HerhaalEigenschap.Length > 0)
                {
                    if (standaardNode.HerhaalEigenschap.ToUpper() == "AANTALVERDIEPINGEN")
                    {
                        aantalNodes = aantalVerdiepingen;
                    }
                    else if (standaardNode.HerhaalEigenschap != null && standaardNode.HerhaalEigenschap.ToUpper() == "AANTALWONINGEN")
                    {
                        aantalNodes = aantalWoningen;
                    }
                    else if (standaardNode.HerhaalEigenschap != null && standaardNode.HerhaalEigenschap.ToUpper() == "DOORNUMMEREN")
                    {
                        // geen specifieke actie
                        aantalNodes = 1;
                    }
                }
                for (int index = 0; index < aantalNodes; index++)
                {
                    string instantieNaam;
                    // Depends only on the default node, so all copies of one entry take the same
                    // naming branch below.
                    string kenmerkWaarde = GeefKenmerkWaarde(standaardNode.Enum);
                    string volgendeKenmerkWaarde = String.Empty;
                    // A single copy without a kenmerk keeps the plain name; a single copy whose
                    // kenmerk does not contain brand still falls to the last branch and is named
                    // with a trailing 1.
                    if (index == 0 && aantalNodes == 1 && String.IsNullOrEmpty(kenmerkWaarde))
                    {
                        instantieNaam = String.Format("{0}", standaardNode.Naam);
                    }
                    else if (!String.IsNullOrEmpty(kenmerkWaarde) && kenmerkWaarde.ToLower().Contains("brand"))
                    {
                        // The kenmerk is taken to end the name: the pad is the name minus as many
                        // trailing characters as the kenmerk has. A name shorter than the kenmerk
                        // makes Substring throw ArgumentOutOfRangeException. Example: a
                        // 20-character name with an 8-character kenmerk keeps its first 12
                        // characters as pad.
                        string pad = standaardNode.Naam.Substring(0, standaardNode.Naam.Length - kenmerkWaarde.Length);
                        int volgende = 0;
                        // Counters are kept per pad, so distinct prefixes number independently.
                        // The first use of a pad yields 1 and each later use adds 1; after 22 the
                        // next is 1 again, so the 23rd node with the same pad is numbered 01 like
                        // the first.
                        if (mKenmerkNummerPerBoom.ContainsKey(pad))
                        {
                            if (mKenmerkNummerPerBoom[pad] == cMaxBrandCompartiment)
                            {
                                mKenmerkNummerPerBoom[pad] = 1;
                            }
                            else
                            {
                                mKenmerkNummerPerBoom[pad] = mKenmerkNummerPerBoom[pad] + 1;
                            }
                            volgende = mKenmerkNummerPerBoom[pad];
                        }
                        else
                        {
                            volgende = 1;
                            mKenmerkNummerPerBoom.Add(pad, volgende);
                        }
                        // Two-digit format, so 1 becomes 01 and 22 stays 22; the number is
                        // appended to the pad after a space.
                        volgendeKenmerkWaarde = volgende.ToString("D2");
                        instantieNaam = String.Format("{0} {1}", pad, volgendeKenmerkWaarde);
                    }
                    else
                    {
                        // Repeated copies are numbered from 1: with three storeys a node named X
                        // gives X 1, X 2 and X 3.
                        instantieNaam = String.Format("{0} {1}", standaardNode.Naam, index + 1);
                    }
                    TreeNode node = parentNodes.Add(instantieNaam);
                    // The tag type depends on the case. Renumbered nodes carry a string, the
                    // node's enum text with every occurrence of the old kenmerk replaced by the
                    // new number, while all others carry the DhStandaardNode itself, so code
                    // reading Tag must handle both.
                    if (!String.IsNullOrEmpty(volgendeKenmerkWaarde))
                    {
                        string vervangEnum = standaardNode.Enum.Replace(kenmerkWaarde, volgendeKenmerkWaarde);
                        node.Tag = vervangEnum;
                    }
                    else
                    {
                        node.Tag = standaardNode;
                    }

                    // doe de sub nodes met het huidige nummer van deze node als input
                    VoegStandaardSubNodesToe(aantalVerdiepingen, aantalWoningen, standaardNode, node, volgendeKenmerkWaarde);
                }
            }
        }

        /// <summary>
        /// Splits the text on '|' and, only when at least one segment contains '=', returns the
        /// value of the last segment whose key, ignoring case, is kenmerk; otherwise it returns an
        /// empty string. Only the part between the first and second '=' counts, so kenmerk=a=b
        /// gives a, and a|kenmerk=b gives b. A null argument throws on Split.
        /// </summary>
        private static string GeefKenmerkWaarde(string enumAanduiding)
        {
            string waarde = String.Empty;
            string[] deelobjecten = enumAanduiding.Split('|');
            int aantalSplitsingsTekens = deelobjecten.Where(deelObject => deelObject.IndexOf('=') >= 0).Count();
            if (aantalSplitsingsTekens > 0)
            {
                foreach (string kv in deelobjecten)
                {
                    var deelobject = kv.Split('=');
                    if (deelobject[0].ToLower() == "kenmerk")
                    {
                        waarde = deelobject[1];
                    }
                }
            }
            return waarde;
        }

        /// <summary>
        /// Adds the sub-nodes of one placed node, recursively. When a renumbered parent passes its
        /// two-digit number, each sub-node's name and tag take that number instead of their own, so
        /// a whole branch carries the same number.
        /// </summary>
        private static void VoegStandaardSubNodesToe(int aantalVerdiepingen, int aantalWoningen, DhStandaardNode standaardNode, TreeNode node, string volgendeKenmerkWaarde)
        {
            if (standaardNode.SubNodes.Count > 0)
            {
                foreach (DhStandaardNode subNode in standaardNode.SubNodes)
                {
                    int aantalNodes = 1;
                    // Only the two count properties repeat sub-nodes here; DOORNUMMEREN and any
                    // other value give one copy.
                    if (subNode.HerhaalEigenschap != null && subNode.HerhaalEigenschap.Length > 0)
                    {
                        if (subNode.HerhaalEigenschap.ToUpper() == "AANTALVERDIEPINGEN")
                        {
                            aantalNodes = aantalVerdiepingen;
                        }
                        else if (subNode.HerhaalEigenschap != null && subNode.HerhaalEigenschap.ToUpper() == "AANTALWONINGEN")
                        {
                            aantalNodes = aantalWoningen;
                        }
                    }

                    for (int index = 0; index < aantalNodes; index++)
                    {
                        string parentNaam = String.Empty;
                        // Same naming as the top level without the kenmerk lookup: a single copy
                        // keeps the plain name, repeated copies get 1, 2 and so on appended.
                        if (index == 0 && aantalNodes == 1)
                        {
                            parentNaam = String.Format("{0}", subNode.Naam);
                        }
                        else
                        {
                            parentNaam = String.Format("{0} {1}", subNode.Naam, index + 1);
                        }

                        // With a number from the parent, as many trailing characters of the
                        // sub-node name as the number has (two, given the D2 format) are replaced
                        // by a space and that number. This overrides the name chosen above.
                        if (!String.IsNullOrEmpty(volgendeKenmerkWaarde))
                        {
                            string pad = subNode.Naam.Substring(0, subNode.Naam.Length - volgendeKenmerkWaarde.Length);
                            parentNaam = String.Format("{0} {1}", pad, volgendeKenmerkWaarde);
                        }

                        TreeNode parenNode = node.Nodes.Add(parentNaam);
                        if (!String.IsNullOrEmpty(volgendeKenmerkWaarde))
                        {
                            // The sub-node's own kenmerk value, found with GeefKenmerkWaarde, is
                            // replaced in its enum text by the parent's number, so the tag is a
                            // string; without a parent number the tag is the DhStandaardNode
                            // itself.
                            string vervangEnum = subNode.Enum.Replace(GeefKenmerkWaarde(subNode.Enum), volgendeKenmerkWaarde);
                            parenNode.Tag = vervangEnum;
                        }
                        else
                        {
                            parenNode.Tag = subNode;
                        }
                        if (subNode.SubNodes.Count > 0)
                        {
                            // Deeper levels are built with both counts set to 1, so storey and
                            // dwelling repetition applies only to the first sub-node level below a
                            // placed node; the parent's number is passed down unchanged.
                            VoegStandaardSubNodesToe(1, 1, subNode, parenNode, volgendeKenmerkWaarde);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Gebieden list of the first matching building-part kind as the live list, not
        /// a copy. An unknown building type gives a new empty list, whereas a known type without a
        /// match gives null, so callers must handle both. Does not trigger loading.
        /// </summary>
        public static List<DhGebied> GeefGebieden(DhGebouwModelInfo.GebouwTypeEnum gebouwType, GebruiksfunctieEnum gebruiksFunctie, GebouwdeelSoortEnum deelsoort)
        {
            List<DhGebied> gebieden = new List<DhGebied>();
            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return gebieden;
            }

            foreach (DhGebruiksfunctie functie in mGebouwmodelTypen[gebouwType].Gebruiksfuncties)
            {
                if (functie.FunctieType == gebruiksFunctie)
                {
                    foreach (DhGebouwdeelSoort soort in functie.GebouwdeelSoorten)
                    {
                        if (soort.Soort == deelsoort)
                        {
                            return soort.Gebieden;
                        }
                    }
                }
            }

            // niet gevonden
            return null;
        }


        /// <summary>
        /// Returns the first usage function of the type whose FunctieType matches, or null when the
        /// type or function is absent or the model has not been loaded yet.
        /// </summary>
        public static DhGebruiksfunctie GeefGebruiksfunctie(DhGebouwModelInfo.GebouwTypeEnum gebouwType, GebruiksfunctieEnum gebruiksFunctieType)
        {
            DhGebruiksfunctie gebruiksfunctie = null;

            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return null;
            }

            foreach (DhGebruiksfunctie functie in mGebouwmodelTypen[gebouwType].Gebruiksfuncties)
            {
                if (functie.FunctieType == gebruiksFunctieType)
                {
                    gebruiksfunctie = functie;
                    break;
                }
            }

            return gebruiksfunctie;
        }

        /// <summary>
        /// Compares names after lowering both sides, so the match ignores case; a null name or an
        /// unknown type gives null, as does a model that has not been loaded yet.
        /// </summary>
        public static DhInstantieBoom GeefInstantieBoom(DhGebouwModelInfo.GebouwTypeEnum gebouwType, string instantieBoomNaam)
        {
            DhInstantieBoom instantieBoomEigenschappen = null;

            if (instantieBoomNaam == null)
            {
                return null;
            }

            if (!mGebouwmodelTypen.ContainsKey(gebouwType))
            {
                return null;
            }

            foreach (DhInstantieBoom instantieBoom in mGebouwmodelTypen[gebouwType].InstantieBomen)
            {
                if (instantieBoom.Naam.ToLower() == instantieBoomNaam.ToLower())
                {
                    instantieBoomEigenschappen = instantieBoom;
                    break;
                }
            }

            return instantieBoomEigenschappen;
        }

        /// <summary>
        /// Builds an instance from an encoded string. The part before '^' describes the type and
        /// the part after it lists properties for ZetEigenschappen. If any '|' segment of the type
        /// part holds a ':', every segment is read as key:value; the bouwobjecttype key gives the
        /// object type and all others become feature pairs for the wizard overload. Otherwise the
        /// whole type part is a name resolved by the regulation service. Example:
        /// bouwobjecttype:A|k:v^p:q gives type A, pair (k, v) and property p set to q.
        /// </summary>
        public static DhInstantie MaakInstantie(string bouwbesluitInstantieType, DhInstantiesModel instantiesModel)
        {
            DhInstantie nieuweInstantie = null;

            // An empty string skips everything and returns null; a null string throws here.
            if (bouwbesluitInstantieType.Length > 0)
            {
                string type = bouwbesluitInstantieType;
                string eigenschapPath = string.Empty;
                string[] fullpad = bouwbesluitInstantieType.Split('^');
                // String.Split always returns at least one element, so the type part is always
                // taken; text after a second '^' is ignored.
                if (fullpad.GetUpperBound(0) >= 0)
                {
                    type = fullpad[0];
                    if (fullpad.GetUpperBound(0) >= 1)
                    {
                        eigenschapPath = fullpad[1];
                    }
                }
                string[] deelobjecten = type.Split('|');
                int aantalSplitsingsTekens = deelobjecten.Where(deelObject => deelObject.IndexOf(':') >= 0).Count();
                if (aantalSplitsingsTekens > 0)
                {
                    string boType = string.Empty;
                    List<Tuple<string, string>> kenmerken = new List<Tuple<string, string>>();
                    foreach (string kv in deelobjecten)
                    {
                        // In key:value mode every segment needs a ':'; a segment without one makes
                        // deelobject[1] throw IndexOutOfRangeException. Text after a second ':' in
                        // a segment is dropped.
                        var deelobject = kv.Split(':');
                        if (deelobject[0].ToLower() == "bouwobjecttype")
                        {
                            boType = deelobject[1];
                        } else
                        {
                            kenmerken.Add(new Tuple<string, string>(deelobject[0], deelobject[1]));
                        }
                    }
                    nieuweInstantie = MaakInstantie(boType, kenmerken, instantiesModel);
                }
                else
                {
                    // A missing service, an empty object id or an empty list of part ids all leave
                    // the result null without a message; only a failed creation by
                    // InstantieManager is logged.
                    IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
                    if (regelgevingDienst != null)
                    {
                        Guid boId = Guid.Empty;
                        DhBasisGuidLijst doIds = new DhBasisGuidLijst();
                        // Haal Id van het (root)bouwobject en de deelobjecten op (i.e. DOIDs)
                        regelgevingDienst.GeefBouwobjectEnDeelobjecten(
                            type,
                            out boId,
                            out doIds);

                        if (boId != Guid.Empty && doIds.Count > 0)
                        {
                            nieuweInstantie = InstantieManager.MaakInstantie(Zoektocht.Model,
                                boId,
                                doIds,
                                instantiesModel,
                                (List<DOSel>)null,
                                (DhInstantie)null,
                                null,
                                null);
                            if (nieuweInstantie != null)
                            {
                                // Status DhNieuw is set here as in the wizard overload, so both
                                // creation paths return instances marked the same way.
                                nieuweInstantie.WijzigStatus = eWijzigStatus.DhNieuw;
                            }
                            else
                            {
                                Console.WriteLine("Kan geen instantie maken, gegeven het BOTID ({0}) en DOIDs {1}", boId, doIds.ToString());
                            }
                        }
                    }
                }
                // Runs for both creation paths and returns at once when creation failed.
                ZetEigenschappen(nieuweInstantie, eigenschapPath);
            }
            
            return nieuweInstantie;
        }

        /// <summary>
        /// Each '|' segment name:value sets one property; segments without ':' are skipped. Boolean
        /// properties become true only for ja or true, ignoring case, and false for any other text;
        /// string properties take the text as is; properties of other value types are left
        /// unchanged.
        /// </summary>
        private static void ZetEigenschappen(DhInstantie nieuweInstantie, string eigenschappenDefinitie)
        {
            if (nieuweInstantie == null)
            {
                return;
            }
            if(!String.IsNullOrEmpty(eigenschappenDefinitie))
            {
                string[] kvPaarTekst = eigenschappenDefinitie.Split('|');
                foreach(string kv in kvPaarTekst)
                {
                    string[] kvPaar = kv.Split(':');
                    if (kvPaar.GetUpperBound(0) > 0)
                    {
                        string naam = kvPaar[0];
                        string waarde = kvPaar[1];
                        // The name is tried first as item name; when that yields no
                        // DhItemEigenschap it is parsed as a GUID, and text that is neither makes
                        // the Guid constructor throw FormatException.
                        DhItemEigenschap eigenschap = nieuweInstantie.Items[naam] as DhItemEigenschap;  // naam of guid
                        if(eigenschap == null)
                        {
                            Guid itemId = new Guid(kvPaar[0]);
                            eigenschap = nieuweInstantie.Items[itemId] as DhItemEigenschap;  // naam of guid
                        }
                        if(eigenschap != null)
                        {
                            if(eigenschap.WaardeType == eItemWaardeType.DhBool)
                            {
                                bool waardeSet = false;
                                if (waarde.ToLower() == "ja" || waarde.ToLower() == "true")
                                {
                                    waardeSet = true;
                                }
                                eigenschap.Waarde = DhWaarde.Copy(eigenschap.WaardeType, waardeSet);
                            }
                            else if(eigenschap.WaardeType == eItemWaardeType.DhString)
                            {
                                eigenschap.Waarde = DhWaarde.Copy(eigenschap.WaardeType, waarde);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Creates an instance through a WizardViewData, handing the feature pairs over as two
        /// parallel lists of keys and values in list order. An empty pair list returns null without
        /// calling the wizard.
        /// </summary>
        public static DhInstantie MaakInstantie(string BouwObjectType, List<Tuple<string, string>> deelObjecten, DhInstantiesModel instantiesModel)
        {
            DhInstantie nieuweInstantie = null;

            if (deelObjecten.Count > 0 )
            {
                WizardViewData wizard = new WizardViewData("Externe Applicatie", null);

                List<string> sleutels = new List<string>();
                List<string> waarden = new List<string>();
                foreach(Tuple<string,string> t in deelObjecten)
                {
                    sleutels.Add(t.Item1);
                    waarden.Add(t.Item2);

                }
                bool submodelCheck = true;
                var instanties = wizard.WizardMaakInstantie(BouwObjectType, sleutels, waarden, instantiesModel, true, submodelCheck);
                if (instanties != null)
                {
                    // The created instance is read from the wizard's Instantie property; the
                    // collection returned by WizardMaakInstantie serves only as a success check.
                    nieuweInstantie = wizard.Instantie;
                    if (nieuweInstantie != null)
                    {
                        nieuweInstantie.WijzigStatus = eWijzigStatus.DhNieuw;
                    }
                    else
                    {
                        Console.WriteLine("Kan geen instantie maken op basis van het bouwobject type en de deelobjecten");
                    }
                }
            }

            return nieuweInstantie;
        }

        /// <summary>
        /// Looks up the id of the Naam item for the instance's class through the regulation
        /// service, writes the name into it and marks the item changed. Without a service nothing
        /// happens; an instance lacking that item only produces a console message. The instance
        /// must not be null.
        /// </summary>
        public static void ZetEigenschapNaam(string standaardNaam, DhInstantie nieuweInstantie)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst != null)
            {
                // Zet de naam
                Guid itemId = regelgevingDienst.GeefItemId(nieuweInstantie.Klasse, "Naam");
                DhItem item = nieuweInstantie.Items[itemId];
                if (item != null)
                {
                    item.Waarde = DhWaarde.Copy(item.WaardeType, standaardNaam);
                    item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                else
                {
                    Console.WriteLine("Instantie '{2}' van klasse {0}' heeft geen [Naam] eigenschap met id : {1}", nieuweInstantie.Klasse.ToString(), itemId, nieuweInstantie.Naam);
                }
            }
        }

        // Maak een specifiek gebouw aan
        public static Tuple<Guid, Guid> VoegGebouwObjectToe(DhGebouwModelInfo gebouwModelProject, List<DhInstantie> bestaandeInstanties)
        {
            // A null project returns a pair of Guid.Empty values; otherwise bestaandeInstanties
            // must be a non-null list.
            if (gebouwModelProject == null)
            {
                return new Tuple<Guid, Guid>(Guid.Empty, Guid.Empty);
            }
            // Deze functie wordt aangeroepen na de dialoog waarin is gekozen de definitie voor dit gebouw. 
            // Voeg in dit geval basisinstanties toe zodat kan worden volstaan met het invullen van basiseigenschappen in een volgende stap
            List<DhInstantie> instanties = bestaandeInstanties.Where(instantie => instantie.Klasse == DhDbKlasseEnum.brBepUitgangspuntenGebouw).ToList();
            // Existing instances are reused only among those of class brBepUitgangspuntenGebouw:
            // woning must match exactly, ignoring case, while the other four match when their name
            // contains the key word. Each missing one is created with an empty point element as
            // location and linked below its parent in the chain woning, gebruiksoppervlakte,
            // woonfunctie, with verblijfsgebied and restgebied both below woonfunctie. A link is
            // made only when the child is new, whether or not the parent was reused.
            DhInstantie woningInstantie = instanties.FirstOrDefault(instantie => instantie.Naam.ToLower() == "woning");
            if (woningInstantie == null)
            {
                woningInstantie = MaakInstantie("Woning", gebouwModelProject.GebouwModel);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(woningInstantie.ObjectId, new DhGe0DElement());   // Geen geometrie zichtbaar
            }
            DhInstantie gebruiksoppervlakteInstantie = instanties.FirstOrDefault(instantie => instantie.Naam.ToLower().Contains("gebruiksoppervlakte"));
            if (gebruiksoppervlakteInstantie == null)
            {
                gebruiksoppervlakteInstantie = MaakInstantie("Gebruiksoppervlakte", gebouwModelProject.GebouwModel);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(gebruiksoppervlakteInstantie.ObjectId, new DhGe0DElement());
                DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, woningInstantie.ObjectId, gebruiksoppervlakteInstantie.ObjectId);
            }
            DhInstantie woonfunctieInstantie = instanties.FirstOrDefault(instantie => instantie.Naam.ToLower().Contains("woonfunctie"));
            if (woonfunctieInstantie == null)
            {
                woonfunctieInstantie = MaakInstantie("Woonfunctie", gebouwModelProject.GebouwModel);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(woonfunctieInstantie.ObjectId, new DhGe0DElement());
                DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, gebruiksoppervlakteInstantie.ObjectId, woonfunctieInstantie.ObjectId);
            }
            DhInstantie verblijfsgebiedInstantie = instanties.FirstOrDefault(instantie => instantie.Naam.ToLower().Contains("verblijfsgebied"));
            if (verblijfsgebiedInstantie == null)
            {
                verblijfsgebiedInstantie = MaakInstantie("Verblijfsgebied", gebouwModelProject.GebouwModel);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(verblijfsgebiedInstantie.ObjectId, new DhGe0DElement());
                DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, woonfunctieInstantie.ObjectId, verblijfsgebiedInstantie.ObjectId);
            }
            DhInstantie restgebiedInstantie = instanties.FirstOrDefault(instantie => instantie.Naam.ToLower().Contains("restgebied"));
            if (restgebiedInstantie == null)
            {
                restgebiedInstantie = MaakInstantie("Restgebied", gebouwModelProject.GebouwModel);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(restgebiedInstantie.ObjectId, new DhGe0DElement());
                DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, woonfunctieInstantie.ObjectId, restgebiedInstantie.ObjectId);
            }
            // The pair holds the object ids of the verblijfsgebied and the restgebied instance, in
            // that order, whether found or created.
            return new Tuple<Guid, Guid>(verblijfsgebiedInstantie.ObjectId, restgebiedInstantie.ObjectId); 
        }

        /// <summary>
        /// Adds only the surroundings of the own plot; VoegOmgevingBuitenPerceelObjectToe adds the
        /// other variant.
        /// </summary>
        public static void VoegOmgevingObjectToe(DhGebouwModelInfo gebouwModelProject)
        {
            VoegOmgevingEigenPerceelObjectToe(gebouwModelProject);
        }

        public static void VoegOmgevingEigenPerceelObjectToe(DhGebouwModelInfo gebouwModelProject)
        {
            VoegOmgevingObjectToe(gebouwModelProject, "Omgeving", "Omgeving (eigen perceel)");
        }

        public static void VoegOmgevingBuitenPerceelObjectToe(DhGebouwModelInfo gebouwModelProject)
        {
            VoegOmgevingObjectToe(gebouwModelProject, "OmgevingBuitenPerceel", "Omgeving (buiten perceel)");
        }

        /// <summary>
        /// Creates one surroundings instance of the given type, names it, gives it an empty point
        /// element and links the Lucht_buiten_buitengeluid, Bodem_buiten, Water_buiten and
        /// Aansluitend_terrein_buiten instances below it. Each child that cannot be created is
        /// skipped; if the surroundings instance itself fails, nothing else is made.
        /// </summary>
        public static void VoegOmgevingObjectToe(DhGebouwModelInfo gebouwModelProject, string typeOmgeving, string naam)
        {

            if (gebouwModelProject == null)
            {
                return;
            }

            DhInstantie omgevingInstantie = MaakInstantie(typeOmgeving, gebouwModelProject.GebouwModel);
            if (omgevingInstantie != null)
            {
                ZetEigenschapNaam(naam, omgevingInstantie);
                gebouwModelProject.GebouwModel.WijzigInstantieLokatie(omgevingInstantie.ObjectId, new DhGe0DElement());

                // The same variable holds each of the four children in turn; each child is located
                // and linked right after creation, so a later failure leaves earlier children in
                // place.
                DhInstantie luchtBasisInstantie = MaakInstantie("Lucht_buiten_buitengeluid", gebouwModelProject.GebouwModel);
                if (luchtBasisInstantie != null)
                {
                    gebouwModelProject.GebouwModel.WijzigInstantieLokatie(luchtBasisInstantie.ObjectId, new DhGe0DElement());
                    DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, omgevingInstantie.ObjectId, luchtBasisInstantie.ObjectId);
                }
                luchtBasisInstantie = MaakInstantie("Bodem_buiten", gebouwModelProject.GebouwModel);
                if (luchtBasisInstantie != null)
                {
                    gebouwModelProject.GebouwModel.WijzigInstantieLokatie(luchtBasisInstantie.ObjectId, new DhGe0DElement());
                    DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, omgevingInstantie.ObjectId, luchtBasisInstantie.ObjectId);
                }
                luchtBasisInstantie = MaakInstantie("Water_buiten", gebouwModelProject.GebouwModel);
                if (luchtBasisInstantie != null)
                {
                    gebouwModelProject.GebouwModel.WijzigInstantieLokatie(luchtBasisInstantie.ObjectId, new DhGe0DElement());
                    DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, omgevingInstantie.ObjectId, luchtBasisInstantie.ObjectId);
                }
                luchtBasisInstantie = MaakInstantie("Aansluitend_terrein_buiten", gebouwModelProject.GebouwModel);
                if (luchtBasisInstantie != null)
                {
                    gebouwModelProject.GebouwModel.WijzigInstantieLokatie(luchtBasisInstantie.ObjectId, new DhGe0DElement());
                    DhGebouwController.KoppelInstantiesAlgemeen(gebouwModelProject.GebouwModel, omgevingInstantie.ObjectId, luchtBasisInstantie.ObjectId);
                }

            }
        }

        /// <summary>
        /// Loads the resource text into mXmlDoc and parses it into mGebouwmodelTypen. An empty
        /// resource leaves mXmlDoc null, so each later accessor call tries again. LoadXml runs
        /// outside the try in LeesGebouwTypen, so malformed XML throws to the caller of the
        /// accessor.
        /// </summary>
        private static void LeesGebouwModellen()
        {
            if (mXmlDoc != null)
            {
                return;
            }
            // open het bestand met de default stukken
            string gebouwen = CYMELIA.Properties.Resources.GebouwTypeStruktuur;
            if (gebouwen.Length > 0)
            {
                mXmlDoc = new XmlDocument();
                mXmlDoc.LoadXml(gebouwen);
                LeesGebouwTypen();
            }
        }

        /// <summary>
        /// Reads every GebouwType element at any depth. A type is registered only with an enum
        /// attribute, parsed ignoring case, and it is added to the dictionary before its parts are
        /// read; failures while reading parts, which the part readers catch themselves, leave it
        /// registered with partial lists.
        /// </summary>
        private static void LeesGebouwTypen()
        {
            try
            {
                if (mXmlDoc.HasChildNodes)
                {
                    XmlNodeList list = mXmlDoc.SelectNodes("descendant::GebouwType");

                    foreach (XmlNode nodeGebouwType in list)
                    {
                        DhGebouwType gebouwType = new DhGebouwType();

                        XmlAttributeCollection attributen = nodeGebouwType.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            gebouwType.Naam = waarde;
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            // An unknown enum name throws here and the catch ends the loop, so
                            // types after it are not read while those before it stay registered.
                            DhGebouwModelInfo.GebouwTypeEnum typeEnum = (DhGebouwModelInfo.GebouwTypeEnum)(Enum.Parse(typeof(DhGebouwModelInfo.GebouwTypeEnum), attribuut.Value, true));
                            gebouwType.GebouwType = typeEnum;
                            mGebouwmodelTypen.Add(typeEnum, gebouwType);
                            LeesInstantieBomen(gebouwType, nodeGebouwType);
                            LeesGebruiksfuncties(gebouwType, nodeGebouwType);
                            LeesStandaardNodes(gebouwType, nodeGebouwType);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Takes the first standaardNodes element anywhere under the type, then every StandaardNode
        /// below it at any depth, so nested StandaardNode elements become top-level entries too.
        /// Without a standaardNodes element the indexer yields null, the call on it throws and the
        /// catch leaves the list empty. Only named entries are listed, though sub-nodes of unnamed
        /// ones are still read.
        /// </summary>
        private static void LeesStandaardNodes(DhGebouwType gebouwType, XmlNode nodeGebouwType)
        {
            try
            {
                if (nodeGebouwType.HasChildNodes)
                {
                    XmlNodeList nodeStandaardNodes = nodeGebouwType.SelectNodes("descendant::standaardNodes")[0].SelectNodes("descendant::StandaardNode");

                    foreach (XmlNode nodeStandaardNode in nodeStandaardNodes)
                    {
                        DhStandaardNode standaardNode = new DhStandaardNode();

                        XmlAttributeCollection attributen = nodeStandaardNode.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            standaardNode.Naam = waarde;
                            gebouwType.StandaardNodes.Add(standaardNode);
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            standaardNode.Enum = attribuut.Value;
                        }
                        attribuut = attributen["herhaal"];
                        if (attribuut != null)
                        {
                            standaardNode.HerhaalEigenschap = attribuut.Value;
                        }
                        LeesStandaardSubNodes(standaardNode, nodeStandaardNode);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Same reading as the building-type overload but starts from the first child of the
        /// Gebruiksfunctie element, so StandaardNode elements must sit below that first child;
        /// those under later children are not read here.
        /// </summary>
        private static void LeesStandaardNodes(DhGebruiksfunctie gebruiksfunctie, XmlNode nodeGebruiksfunctie)
        {
            try
            {
                if (nodeGebruiksfunctie.HasChildNodes)
                {
                    XmlNodeList nodeStandaardNodes = nodeGebruiksfunctie.FirstChild.SelectNodes("descendant::StandaardNode");

                    foreach (XmlNode nodeStandaardNode in nodeStandaardNodes)
                    {
                        DhStandaardNode standaardNode = new DhStandaardNode();

                        XmlAttributeCollection attributen = nodeStandaardNode.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            standaardNode.Naam = waarde;
                            gebruiksfunctie.StandaardNodes.Add(standaardNode);
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            standaardNode.Enum = attribuut.Value;
                        }
                        attribuut = attributen["herhaal"];
                        if (attribuut != null)
                        {
                            standaardNode.HerhaalEigenschap = attribuut.Value;
                        }

                        LeesStandaardSubNodes(standaardNode, nodeStandaardNode);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Walks only direct SubNodes children and their direct SubNode children, so each call
        /// handles one level of the XML nesting. Every SubNode is added even without attributes,
        /// and its children are read before its own Eigenschap elements. An exception is caught by
        /// the innermost call in which it occurs and ends that call's remaining sub-nodes.
        /// </summary>
        private static void LeesStandaardSubNodes(DhStandaardNode standaardNode, XmlNode xmlNode)
        {
            try
            {
                if (xmlNode.HasChildNodes)
                {
                    XmlNodeList subNodeLijsten = xmlNode.SelectNodes("SubNodes");
                    foreach (XmlNode subNodes in subNodeLijsten)
                    {
                        XmlNodeList lijstOpLaagsteNiveau = subNodes.SelectNodes("SubNode");
                        foreach (XmlNode laagsteNodes in lijstOpLaagsteNiveau)
                        {
                            DhStandaardNode subNode = new DhStandaardNode();
                            standaardNode.SubNodes.Add(subNode);

                            XmlAttributeCollection attributenSubNode = laagsteNodes.Attributes;

                            XmlAttribute attribuut = attributenSubNode["naam"];
                            if (attribuut != null)
                            {
                                string waarde = attribuut.Value;
                                subNode.Naam = waarde;
                            }
                            attribuut = attributenSubNode["enum"];
                            if (attribuut != null)
                            {
                                subNode.Enum = attribuut.Value;
                            }
                            attribuut = attributenSubNode["herhaal"];
                            if (attribuut != null)
                            {
                                subNode.HerhaalEigenschap = attribuut.Value;
                            }

                            LeesStandaardSubNodes(subNode, laagsteNodes);
                            LeesInstantieEigenschappen(subNode, laagsteNodes);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Adds one entry per Eigenschap element below the node at any depth, in document order,
        /// including those of deeper SubNode elements; missing attributes leave the fields null. It
        /// has no catch of its own, so an exception reaches the calling LeesStandaardSubNodes.
        /// </summary>
        private static void LeesInstantieEigenschappen(DhStandaardNode standaardNode, XmlNode xmlNode)
        {
            XmlNodeList eigenschappen = xmlNode.SelectNodes("descendant::Eigenschap");
            foreach (XmlNode eigenschap in eigenschappen)
            {
                DhInstantieEigenschap instantieEigenschap = new DhInstantieEigenschap();
                standaardNode.Eigenschappen.Add(instantieEigenschap);

                XmlAttributeCollection attributen = eigenschap.Attributes;

                XmlAttribute attribuut = attributen["naam"];
                if (attribuut != null)
                {
                    instantieEigenschap.Naam = attribuut.Value;
                }
                attribuut = attributen["enum"];
                if (attribuut != null)
                {
                    instantieEigenschap.Enum = attribuut.Value;
                }
                attribuut = attributen["waarde"];
                if (attribuut != null)
                {
                    instantieEigenschap.Waarde = attribuut.Value;
                }
            }
        }


        /// <summary>
        /// Reads every InstantieBoom element at any depth below the type; unnamed trees are not
        /// listed, though their nodes are still read into the unlisted object.
        /// </summary>
        private static void LeesInstantieBomen(DhGebouwType gebouwType, XmlNode nodeGebouwType)
        {
            try
            {
                if (nodeGebouwType.HasChildNodes)
                {
                    XmlNodeList list = nodeGebouwType.SelectNodes("descendant::InstantieBoom");

                    foreach (XmlNode nodeInstantieBoom in list)
                    {
                        DhInstantieBoom instantieBoom = new DhInstantieBoom();

                        XmlAttribute attribuut = nodeInstantieBoom.Attributes["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            instantieBoom.Naam = waarde;
                            gebouwType.InstantieBomen.Add(instantieBoom);
                        }
                        LeesStandaardNodes(instantieBoom, nodeInstantieBoom);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Reads StandaardNode elements at any depth below the first child of the InstantieBoom
        /// element; only named ones are added to the tree, while sub-nodes of unnamed ones are
        /// still read.
        /// </summary>
        private static void LeesStandaardNodes(DhInstantieBoom instantieBoom, XmlNode nodeInstantieBoom)
        {
            try
            {
                if (nodeInstantieBoom.HasChildNodes)
                {
                    XmlNodeList nodeStandaardNodes = nodeInstantieBoom.FirstChild.SelectNodes("descendant::StandaardNode");

                    foreach (XmlNode nodeStandaardNode in nodeStandaardNodes)
                    {
                        DhStandaardNode standaardNode = new DhStandaardNode();

                        XmlAttributeCollection attributen = nodeStandaardNode.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            standaardNode.Naam = waarde;
                            instantieBoom.StandaardNodes.Add(standaardNode);
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            standaardNode.Enum = attribuut.Value;
                        }
                        attribuut = attributen["herhaal"];
                        if (attribuut != null)
                        {
                            standaardNode.HerhaalEigenschap = attribuut.Value;
                        }

                        LeesStandaardSubNodes(standaardNode, nodeStandaardNode);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Reads every Gebruiksfunctie element at any depth. A function is listed only with a naam
        /// attribute and gets default nodes and building-part kinds only with an enum attribute,
        /// parsed ignoring case.
        /// </summary>
        private static void LeesGebruiksfuncties(DhGebouwType gebouwType, XmlNode nodeGebouwType)
        {
            try
            {
                if (nodeGebouwType.HasChildNodes)
                {
                    XmlNodeList list = nodeGebouwType.SelectNodes("descendant::Gebruiksfunctie");

                    foreach (XmlNode nodeGebruiksfunctie in list)
                    {
                        DhGebruiksfunctie gebruiksfunctie = new DhGebruiksfunctie();

                        XmlAttributeCollection attributen = nodeGebruiksfunctie.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            gebruiksfunctie.Naam = waarde;
                            gebouwType.Gebruiksfuncties.Add(gebruiksfunctie);
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            // An unknown enum name throws before functieboom, standaardbomen and
                            // herhaal are read, and the catch ends the loop, so the remaining
                            // functions of this type are not read.
                            GebruiksfunctieEnum functieEnum = (GebruiksfunctieEnum)(Enum.Parse(typeof(GebruiksfunctieEnum), attribuut.Value, true));
                            gebruiksfunctie.FunctieType = functieEnum;
                            gebruiksfunctie.Enum = attribuut.Value;
                            LeesStandaardNodes(gebruiksfunctie, nodeGebruiksfunctie);
                            LeesGebouwdeelSoorten(gebruiksfunctie, nodeGebruiksfunctie);
                        }
                        attribuut = attributen["functieboom"];
                        if (attribuut != null)
                        {
                            gebruiksfunctie.FunctieInstantieBoom = attribuut.Value;
                        }
                        attribuut = attributen["standaardbomen"];
                        if (attribuut != null)
                        {
                            gebruiksfunctie.StandaardBomen = attribuut.Value;
                        }
                        attribuut = attributen["herhaal"];
                        if (attribuut != null)
                        {
                            gebruiksfunctie.HerhaalEigenschap = attribuut.Value;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Reads every GebouwDeelType element at any depth below the usage function; the kind is
        /// listed only with a naam attribute, and its areas are read only when the enum attribute
        /// parses, ignoring case, as a GebouwdeelSoortEnum member.
        /// </summary>
        private static void LeesGebouwdeelSoorten(DhGebruiksfunctie functie, XmlNode nodeGebruiksfunctie)
        {
            try
            {
                if (nodeGebruiksfunctie.HasChildNodes)
                {
                    XmlNodeList list = nodeGebruiksfunctie.SelectNodes("descendant::GebouwDeelType");

                    foreach (XmlNode nodeGebouwDeelType in list)
                    {
                        DhGebouwdeelSoort gebouwdeelSoort = new DhGebouwdeelSoort();

                        XmlAttributeCollection attributen = nodeGebouwDeelType.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            gebouwdeelSoort.Naam = waarde;
                            functie.GebouwdeelSoorten.Add(gebouwdeelSoort);
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            GebouwdeelSoortEnum functieEnum = (GebouwdeelSoortEnum)(Enum.Parse(typeof(GebouwdeelSoortEnum), attribuut.Value, true));
                            gebouwdeelSoort.Soort = functieEnum;
                            gebouwdeelSoort.Enum = attribuut.Value;
                            LeesGebieden(gebouwdeelSoort, nodeGebouwDeelType);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Every Gebied element at any depth below the building-part kind becomes an area, and
        /// Ruimte elements are gathered at any depth below each Gebied, so an outer Gebied would
        /// also collect the rooms of a Gebied nested inside it.
        /// </summary>
        private static void LeesGebieden(DhGebouwdeelSoort dhGebouwdeelSoort, XmlNode nodeGebouwdeelSoort)
        {
            try
            {
                if (nodeGebouwdeelSoort.HasChildNodes)
                {
                    XmlNodeList list = nodeGebouwdeelSoort.SelectNodes("descendant::Gebied");

                    foreach (XmlNode nodeGebied in list)
                    {
                        DhGebied gebied = new DhGebied();
                        gebied.Ruimten = new List<DhRuimte>();
                        dhGebouwdeelSoort.Gebieden.Add(gebied);

                        XmlAttributeCollection attributen = nodeGebied.Attributes;
                        XmlAttribute attribuut = attributen["naam"];
                        if (attribuut != null)
                        {
                            string waarde = attribuut.Value;
                            gebied.Naam = waarde;
                        }
                        attribuut = attributen["enum"];
                        if (attribuut != null)
                        {
                            gebied.Enum = attribuut.Value;
                        }
                        gebied.NieuweInstantie = true;      // Default maak een nieuwe instantie aan van de ruimtebehoefte
                        attribuut = attributen["nieuweInstantie"];
                        if (attribuut != null)
                        {
                            bool result = false;
                            // Boolean.TryParse accepts true and false in any casing; any other
                            // text leaves result false, so an unreadable attribute turns the
                            // default true into false.
                            Boolean.TryParse(attribuut.Value, out result);
                            gebied.NieuweInstantie = result;
                        }

                        // NB: Ruimten (rooms) zijn niet in de CDD opgenomen en worden alleen als individuele eigenschappen meegegeven
                        XmlNodeList listRuimten = nodeGebied.SelectNodes("descendant::Ruimte");
                        foreach (XmlNode nodeRuimte in listRuimten)
                        {
                            DhRuimte ruimte = new DhRuimte();

                            XmlAttributeCollection attributenRuimten = nodeRuimte.Attributes;
                            XmlAttribute attribuutRuimte = attributenRuimten["naam"];
                            if (attribuutRuimte != null)
                            {
                                string waarde = attribuutRuimte.Value;
                                ruimte.Naam = waarde;
                                gebied.Ruimten.Add(ruimte);
                            }
                            attribuutRuimte = attributenRuimten["enum"];
                            if (attribuutRuimte != null)
                            {
                                ruimte.Enum = attribuutRuimte.Value;
                            }
                            attribuutRuimte = attributenRuimten["herhalen"];
                            if (attribuutRuimte != null)
                            {
                                bool result = false;
                                // Same parsing as nieuweInstantie, but the default here is false,
                                // so a missing or unreadable attribute both give false.
                                Boolean.TryParse(attribuutRuimte.Value, out result);
                                ruimte.Herhalen = result;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                // Kon gebouwmodel niet maken
            }
        }

        /// <summary>
        /// Creates a new model holding the standard extrusion for the given width, using the
        /// material id taken from the instance.
        /// </summary>
        internal static DhGe3DModel MaakStandaardGeometrieAan(DhInstantie instantie, double breedte, double hoogte)
        {
            // Maak de geometrische grondvorm: een rechthoek
            DhGe3DModel model = new DhGe3DModel();
            Guid materiaalId = instantie.GeefGeoMateriaalId();
            MaakStandaard3DModelAan(model, breedte, hoogte, materiaalId);
            return model;
        }

        /// <summary>
        /// Copies the points in enumeration order into a DhGePunten collection, builds a polygon
        /// from it and calls Sluit on it before returning it.
        /// </summary>
        internal static DhGePolygoon Polygon(IEnumerable<DhGePunt> vertices)
        {
            var punten = new DhGePunten();
            foreach (var vertice in vertices)
                punten.Add(vertice);

            var polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            return polygoon;
        }

        /// <summary>
        /// Builds a square in the plane x = 0 with side breedte, starting at the origin; for
        /// breedte 2 the corners are (0,0,0), (0,2,0), (0,2,2) and (0,0,2). It is extruded with
        /// direction (1,0,0) and the segment from the origin to (0,0,100) as stijghoek, given a
        /// forced scale set and the material, and added to the given model.
        /// </summary>
        internal static void MaakStandaard3DModelAan(DhGe3DModel model, double breedte, double hoogte, Guid materiaalId)
        {
            DhGePunt ref4 = new DhGePunt(0, 0, 0);
            var oppervlak = Polygon(new List<DhGePunt>() { ref4, new DhGePunt(0, breedte, 0), new DhGePunt(0, breedte, breedte), new DhGePunt(0, 0, breedte) });
            var stijghoekPunt = new DhGePunt(0, 0, 100);
            var stijghoek = new DhGeLijnSegment(ref4, stijghoekPunt);
            DhGe3DElement element = new DhGe3DExtrusie(new DhGeOppervlak(oppervlak), new DhGePunt(0, 0, 0), stijghoek, new DhGeRichting(1, 0, 0));
            element.SchaalSet = new DhGeSchaalSet(true);    // Forceer de schaal
            element.MateriaalId = new DhGeObjectId(materiaalId);
            model.Add(element);
        }
        /// <summary>
        /// Highest number handed out per pad by VoegStandaardInstantieNodesToe; the request after
        /// it wraps to 1.
        /// </summary>
        private static int cMaxBrandCompartiment = 22;
        /// <summary>
        /// Last number handed out per name prefix; shared by all tree builds in the process until
        /// OpruimenKenmerkNummer clears it.
        /// </summary>
        private static Dictionary<string, int> mKenmerkNummerPerBoom = new Dictionary<string, int>();
    }
}
