/*
 * Loads a tab-separated table embedded in the assembly into three static dictionaries and a static
 * TreeView, then answers code lookups against that shared state. LeesTabel clears and refills
 * everything. GeefAssemblyCode and GeefNlSfbBijAssemblyCode call it lazily when the assembly-code
 * dictionary is empty, so callers need no set-up call. A failed load leaves that dictionary empty,
 * so the next lookup tries the read again. GeefAssemblyCode normalises an incoming code step by
 * step until a key matches: direct hit, the 00/01 two-digit shortcut, the text inside parentheses,
 * then padding to a pattern.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;


namespace AlroVik
{
    /// <summary>
    /// All members are static, so every caller shares one copy of the tables and the tree.
    /// </summary>
    public class AssemblyCodeMapping
    {
        /// <summary>
        /// Filled by LeesTabel with each distinct column-one code as both key and value.
        /// GeefAssemblyCode treats a missing key as the signal to try its next normalisation step.
        /// </summary>
        private static Dictionary<string, string> mAssemblyCodeMapping = new Dictionary<string, string>();

        /// <summary>
        /// Keyed and valued the same way as mAssemblyCodeMapping, so GeefNlSfbBijAssemblyCode hands
        /// back a known code unchanged.
        /// </summary>
        private static Dictionary<string, string> mNLSfbMapping = new Dictionary<string, string>();

        /// <summary>
        /// Maps each code to its non-empty column-two value; the first row seen for a code wins.
        /// </summary>
        private static Dictionary<string, string> mNLSfbLijst = new Dictionary<string, string>();

        /// <summary>
        /// Rebuilt by LeesTabel under one root node; being public and settable, it is recreated by
        /// LeesTabel when it has been set to null.
        /// </summary>
        static public TreeView mTreeview = new TreeView();

        private static string m_TabelNaam = string.Empty;

        public static Dictionary<string, string> AssemblyCodeMappingTabel
		{
            get { return AssemblyCodeMapping.mAssemblyCodeMapping; }
		}

        public static Dictionary<string, string> NLSfbMappingTabel
        {
            get { return AssemblyCodeMapping.mNLSfbMapping; }
        }

        public static Dictionary<string, string> NLSfbLijst
        {
            get { return AssemblyCodeMapping.mNLSfbLijst; }
        }

        /// <summary>
        /// Returns the input unchanged when it is null or empty, or when no table could be loaded.
        /// NlSfBPatroon supplies the characters used to pad a short code. constructief only
        /// switches a pattern starting with "00." to "00.20", and only for codes starting with 13,
        /// 21, 22, 23 or 27.
        /// </summary>
        public static string GeefAssemblyCode(string NlSfb, bool constructief = false, string NlSfBPatroon = "00.10")
        {
            // Lazy load: an empty table triggers a read. Exceptions are swallowed, leaving the
            // table empty and the input returned as it came in.
            if(AssemblyCodeMapping.mAssemblyCodeMapping.Count == 0)
            {
                try
                {
                    AssemblyCodeMapping.LeesTabel();
                }
                catch(Exception ex)
                {
                    _ = ex.Message;
				}
			}


            string ass = NlSfb;
            if (!string.IsNullOrEmpty(NlSfb) && mAssemblyCodeMapping != null && mAssemblyCodeMapping.Count > 0)
            {
                bool NlSfBMappingGelukt = false;
                // The Dictionary indexer throws on a missing key, so the flag below ends up true
                // exactly when the direct lookup failed.
                try
                {
                    if (mAssemblyCodeMapping.Count > 0 && mAssemblyCodeMapping[NlSfb] != null)
                    {
                        ass = AssemblyCodeMapping.mAssemblyCodeMapping[NlSfb];
                    }
                }
                catch (Exception)
                {
                    NlSfBMappingGelukt = true;
                }

                if (NlSfBMappingGelukt == true && !string.IsNullOrEmpty(NlSfb))
                {
                    // Codes in the 00 and 01 groups are cut to their first two characters and
                    // returned without another lookup, e.g. "01.23" becomes "01".
                    if (NlSfb.StartsWith("00") == true || NlSfb.StartsWith("01") == true)
                    {
                        if (NlSfb.Length > 2)
                        {
                            NlSfb = NlSfb.Remove(2);
                        }
                        ass = NlSfb;
                        return ass;
                    }
                }

                // Text such as "Wand (21.1)" is reduced to what lies between the parentheses,
                // "21.1", and looked up again. The flag is cleared first, so a hit here skips the
                // padding block below.
                if (NlSfBMappingGelukt == true && NlSfb.Length > 2 && NlSfb.Contains("(") == true)
                {
                    NlSfBMappingGelukt = false;
                    try
                    {
                        int p = NlSfb.IndexOf("(");
                        // A parenthesis at index 0 stays in place, because the removal only
                        // happens when p > 0.
                        if (p > 0)
                        {
                            NlSfb = NlSfb.Remove(0, p + 1);
                        }
                        p = NlSfb.IndexOf(")");
                        if (p > 0)
                        {
                            NlSfb = NlSfb.Remove(p);
                        }

                        if (mAssemblyCodeMapping.Count > 0 && mAssemblyCodeMapping[NlSfb] != null)
                        {
                            ass = AssemblyCodeMapping.mAssemblyCodeMapping[NlSfb];
                        }
                    }
                    catch (Exception)
                    {
                        NlSfBMappingGelukt = true;
                    }
                }

                // Only a code whose lookups failed enters here; such a code is then padded and
                // looked up a second time.
                if (NlSfBMappingGelukt == true && (NlSfb.Length > 2 || NlSfb.Length < 5))
                {
                    if (NlSfb.Length > 5)     // als de nl/sfb werkelijk meer dan 5 posities heeft, wordt de buitenste tak genomen ==> standaard
                    {
                        NlSfb = NlSfb.Substring(0, 5);
                    }

                    if (NlSfb.Length > 2 && NlSfb.IndexOf(".") < 0)  // voeg punt toe tussen het tweede en derde teken
                    {
                        NlSfb = NlSfb.Insert(2, ".");
                    }

                    if (NlSfb.Length >=2 && NlSfb.StartsWith("--")) //onderscheid gebundelde bestandelen
                    {
                        NlSfb = NlSfb.Replace("--", "00");
                    }

                    
                    // An empty pattern falls back to "00.10". The constructive switch only applies
                    // when the pattern begins with "00.".
                    string Patroon = NlSfBPatroon;
                    if (string.IsNullOrEmpty(Patroon))
                        Patroon = "00.10";
                    if (constructief && Patroon.StartsWith("00."))
                    {
                        if (NlSfb.StartsWith("13")||NlSfb.StartsWith("21") || NlSfb.StartsWith("22") || NlSfb.StartsWith("23") ||NlSfb.StartsWith("27"))
                       
                            Patroon = "00.20";
                        
                    }
                    // Worked example: for "21.1" with pattern "00.20", removing the first four
                    // pattern characters leaves "0", giving "21.10"; a bare "21" gets ".10" or
                    // ".20". A code longer than the pattern makes Remove throw, and the code is
                    // then kept as it was.
                    try
                    {
                        string restStr = Patroon.Remove(0, NlSfb.Length);      // aanvullen met het patroon tot de lengte van de ass code
                        Patroon = NlSfb + restStr;
                        NlSfb = Patroon;
                    }
                    catch(Exception ex)
                    {
                        _ = ex.Message;
                    }
                    

                    try
                    {
                        // A second digit 0 is raised to 1 unless the code starts with 0 or 90, so
                        // "20.10" is looked up as "21.10".
                        if (!string.IsNullOrEmpty(NlSfb) && NlSfb.Length >= 2 && !NlSfb.StartsWith("90") && NlSfb[1] == '0' && NlSfb[0] != '0')
                        {
                            string first = NlSfb.Remove(1);
                            string last = NlSfb.Remove(0, 2);
                            NlSfb = first + "1" + last;
                        }

                        if (AssemblyCodeMapping.mAssemblyCodeMapping[NlSfb] != null)
                        {
                            ass = AssemblyCodeMapping.mAssemblyCodeMapping[NlSfb];
                        }
                    }
                    catch (Exception)
                    {
                        // If even the padded code is missing, the padded form itself is returned,
                        // not the original input.
                        ass = NlSfb;
                    }
                }
            }

            return ass;
        }



        /// <summary>
        /// Reverse lookup that loads the table first when the assembly-code dictionary is empty. It
        /// returns the mapped value for a known code, and an empty string for an unknown code or
        /// when the lookup throws.
        /// </summary>
        public static string GeefNlSfbBijAssemblyCode(string AssemblyCode)
        {
            if (mAssemblyCodeMapping.Count == 0)
            {
                try
                {
                    AssemblyCodeMapping.LeesTabel();
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }

            string NlSfb = string.Empty;
            try
            {
                if (mNLSfbMapping != null && mNLSfbMapping.Count > 0)
                {
                    if(!mNLSfbMapping.TryGetValue(AssemblyCode, out NlSfb))
                        NlSfb = string.Empty;
                }
            }
            catch
            {
            }

            return NlSfb;
        }

        /// <summary>
        /// Het bronbestand met de verhouding tussen assemblage code en NL/SfB code.
        /// </summary>
        public static string TabelNaam
        {
            get { return AssemblyCodeMapping.m_TabelNaam; }
            set { AssemblyCodeMapping.m_TabelNaam = value; }
        }

		public static TreeView Tree
		{
			get { return mTreeview; }
		}

        /// <summary>
        /// Null when Tree has been set to null; otherwise the live node collection of the shared
        /// tree.
        /// </summary>
        public static TreeNodeCollection TreeNodes
        {
            get
            {
                if (Tree != null)
                    return Tree.Nodes;
                else
                    return null;
            }
        }

        /// <summary>
        /// Clears the three dictionaries and the tree, then reads the embedded resource line by
        /// line. Any exception ends reading silently, keeping whatever was added up to that point.
        /// </summary>
        public static void LeesTabel()
        {
            try
            {
                string tabelnaam = "ImportDhData.Resources.UniformatClassifications.txt";
                int tabel = 2;      // waarde van tabel: 1 = CE-NL tabel , 2 = NL/SfB en variantelementen Vlaanderen
                // tabel is fixed at 2, so only the second branch below is taken and TabelNaam
                // always receives the second resource name.
                if (tabel == 2)
                {
                    tabelnaam = "ImportDhData.Resources.RSF_NLRS_3.0.1_Assembly Code_NL-SfB2005.txt";
                    TabelNaam = tabelnaam;
                }

                //Uitlezen NLRS Assemblages
                if (mTreeview == null)
                {
                    mTreeview = new TreeView();
                }
                mTreeview.Nodes.Clear();

                // The single root; every level-1 row hangs directly under it.
                TreeNode rootNode = new TreeNode("NL-SfB codes volgens NLRS");
                TreeNode level1Node = rootNode;
                TreeNode currentNode = level1Node;
                // Tracks the level of the most recently added row. Starting at 1 makes the first
                // level-1 row a child of the root.
                int currenLevel = 1;
                mTreeview.Nodes.Add(rootNode);

                mNLSfbMapping.Clear();
                mAssemblyCodeMapping.Clear();
                mNLSfbLijst.Clear();
                // The resource name must match exactly. When the resource is absent, the reader
                // cannot be constructed and the catch below leaves all tables empty.
                StreamReader readTekst = new StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(tabelnaam));
                {
                    while (!readTekst.EndOfStream)
                    {
                        string module = readTekst.ReadLine();
                        string[] split = module.Split('\t');

                        if (tabel == 1)
                        {
                            if (split[0].Contains("(") && split[0].Contains(")"))
                            {
                                int start = split[0].IndexOf("(");
                                int end = split[0].IndexOf(")");
                                string nlsfbnum = split[0].Substring(start + 1, (end - start - 1));

                                mAssemblyCodeMapping.Add(nlsfbnum, split[0].Trim());
                                mNLSfbMapping.Add(split[0].Trim(), nlsfbnum);
                            }
                        }
                        else if (tabel == 2)
                        {
                            // Skips rows starting with // or #, rows with an empty first column,
                            // and rows with fewer than three tab-separated columns.
                            if (!split[0].StartsWith("//") && !split[0].StartsWith("#") && !string.IsNullOrEmpty(split[0]) && split.Count() > 2)
                            {
                                string assCode = split[0].Trim();   //Column1 - AssemblyCode
                                string nlsfb = split[1].Trim();     //Column2 - NL/SfB code
                                int niveau = -1;

                                // A non-numeric level leaves niveau at -1, which keeps the row out
                                // of the tree while it still enters the dictionaries.
                                if (int.TryParse(split[2].Trim(), out int _niveau))
                                {
                                    niveau = _niveau;
                                }

                                int varNum = 0;
                                string varCode = string.Empty;
                                if (split.Count() > 3)
                                {
                                    int.TryParse(split[3].Trim(), out varNum);

                                    if (split.Count() > 4)
                                    {
                                        // Column five becomes the node Tag and is copied up into
                                        // ancestor Tags below.
                                        varCode = split[4].Trim();
                                    }
                                }

                                // Duplicate codes are ignored for the dictionaries, but the row is
                                // still added to the tree below.
                                if (!mAssemblyCodeMapping.ContainsKey(assCode))
                                {
                                    mAssemblyCodeMapping.Add(assCode, assCode);
                                    mNLSfbMapping.Add(assCode, assCode);

                                    if (!string.IsNullOrEmpty(nlsfb))
                                    {
                                        if (!mNLSfbLijst.ContainsKey(assCode))
                                        {
                                            mNLSfbLijst.Add(assCode, nlsfb);
                                        }
                                    }
                                }

                                if (mTreeview != null && niveau > 0)
                                {
                                        TreeNode assemblyNode = new TreeNode(assCode + " - " + nlsfb) { Name = assCode, Tag = varCode };             //Hier geef je naam mee van de treenode

                                        // Deeper row: it becomes a child of the previous row,
                                        // which then serves as parent for the following siblings.
                                        // The ancestors above that parent collect this row's
                                        // varCode in their Tag, separated by ';' and added only
                                        // when not already contained.
                                        if (niveau > currenLevel)
                                        {
                                            currentNode.Nodes.Add(assemblyNode);
                                            currenLevel = niveau;
                                            level1Node = currentNode;
                                            for (TreeNode node = level1Node.Parent; node != null; node = node.Parent)
                                            {
                                                // Because Contains("") is true, an empty varCode is
                                                // only stored on nodes whose Tag is still null.
                                                if (node.Tag == null || !node.Tag.ToString().Contains(varCode))
                                                {
                                                    if (node.Tag == null)
                                                        node.Tag = varCode;
                                                    else
                                                        node.Tag = node.Tag.ToString() + ";" + varCode;
                                                }
                                            }
                                        }
                                        else if (niveau < currenLevel)
                                        {
                                            // Shallower row: climb from the current parent once
                                            // per level lost, so going from level 3 back to 2 is
                                            // one step up. Returning to level 1 jumps straight to
                                            // the root.
                                            if (niveau == 1)
                                            {
                                                level1Node = rootNode;
                                            }
                                            else
                                            {
                                                for (int i = currenLevel; niveau < i; i--)
                                                {
                                                    level1Node = level1Node.Parent;
                                                }
                                            }
                                            level1Node.Nodes.Add(assemblyNode);
                                            currenLevel = niveau;
                                        }
                                        else
                                        {
                                            // Same level: a sibling of the previous row under the
                                            // same parent.
                                            level1Node.Nodes.Add(assemblyNode);
                                        }

                                        currentNode = assemblyNode;                              // de variantelementNodes gaan in de NL-SfB node
                                    
                                }
                            }
                        }
                    }   // while           
                }       // StreamReader
            }
            catch
            {
                // error reading file
            }
        }
    }
}
