/*
 * Loads two semicolon-separated text tables into three static dictionaries that every instance
 * shares: property name to parameter name and kind, NLRS parameter name to description, and
 * parameter name to group name. LeesTabel reads the groups file first, then passes each mapping
 * line to AddParameterMapping, which can add groups or override them. Each table is read from a
 * file in the assembly's folder if one exists, otherwise from an embedded resource. Most lookups
 * load lazily when ParameterMappings is empty, and GeefParametergroep turns group text into Revit
 * BuiltInParameterGroup values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlroVik
{
    public class ParameterMappingProvider
    {
        /// <summary>
        /// Both names are resolved relative to the assembly folder, or appended to the resource
        /// prefix when no such file exists.
        /// </summary>
        private const string mappinglijstfilename = "mappinglijst_shared_parameters.txt";
        private const string mappinglijstgroepenfilename = "mappinglijst_shared_parameters_groepen.txt";
        /// <summary>
        /// Key is the trimmed first column (property name); value pairs the trimmed second column
        /// with its kind. An empty dictionary means not loaded, so a mapping file that yields no
        /// rows causes a reload on every guarded call.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, ParameterSoort>> ParameterMappings = new Dictionary<string, KeyValuePair<string, ParameterSoort>>();
        /// <summary>
        /// Keyed by parameter name; only NLRS rows with a non-empty third column add an entry.
        /// </summary>
        public static Dictionary<string, string> NLRSParameterOmschrijving = new Dictionary<string, string>();
        /// <summary>
        /// Filled first from the groups file and then from mapping rows, with the first value
        /// winning except for the NLRS override in AddParameterMapping.
        /// </summary>
        public static Dictionary<string, string> ParameterGroep = new Dictionary<string, string>();
        /// <summary>
        /// Prepended to a file name to form its manifest resource name.
        /// </summary>
        private const string recourcename = "ImportDhData.Resources.";
        public static void ControleerParameterMappings()
        {
            if (ParameterMappings.Count == 0)
                LeesTabel();
        }

        /// <summary>
        /// Returns an empty string for unknown names; a null name is not guarded and reaches
        /// Dictionary.ContainsKey, which throws on null.
        /// </summary>
        public string GeefParameterNaam(string EigenschapNaam)
        {
            ControleerParameterMappings();
            string s = string.Empty;
            if (ParameterMappings.ContainsKey(EigenschapNaam))
                s = ParameterMappings[EigenschapNaam].Key;
            return s;
        }

        /// <summary>
        /// Does not trigger loading, so it returns an empty string until another call has filled
        /// the tables; it returns the raw group text, unlike GeefParametergroep.
        /// </summary>
        public string GeefParameterGroepNaam(string ParameterNaam)
        {
            if (string.IsNullOrEmpty(ParameterNaam))
                return string.Empty;
            if (ParameterGroep != null && ParameterGroep.Count > 0 && ParameterGroep.ContainsKey(ParameterNaam))
                return ParameterGroep[ParameterNaam];
            return string.Empty;
        }

        /// <summary>
        /// Onbepaald covers null, empty and unknown names, and is also the stored kind for non-NLRS
        /// rows whose third column is neither "shared" nor "family".
        /// </summary>
        public ParameterSoort GeefParameterSoort(string EigenschapNaam)
        {
            if (ParameterMappings.Count == 0)
                LeesTabel();
            if (!string.IsNullOrEmpty(EigenschapNaam))
            {
                if (ParameterMappings.ContainsKey(EigenschapNaam))
                    return ParameterMappings[EigenschapNaam].Value;
            }
            return ParameterSoort.Onbepaald;
        }

        /// <summary>
        /// Checks ParameterMappings before reading ParameterGroep because LeesTabel fills both. For
        /// example, stored group "Dimensions" yields PG_GEOMETRY, while "Other" and any unlisted
        /// text both yield INVALID.
        /// </summary>
        public Autodesk.Revit.DB.BuiltInParameterGroup GeefParametergroep(string ParameterNaam)
        {
            Autodesk.Revit.DB.BuiltInParameterGroup pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.INVALID;
            if (ParameterMappings.Count == 0)
                LeesTabel();
            if (ParameterGroep.Count == 0 || string.IsNullOrEmpty(ParameterNaam))
                return pgroup;
            if (ParameterGroep.ContainsKey(ParameterNaam))
            {
                string groep = ParameterGroep[ParameterNaam];
                // Matching is exact and case-sensitive, so the dash in the flow and lighting cases
                // must match the file text character for character.
                switch (groep)
                {
                    case "Other":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.INVALID;
                        break;
                    case "Construction":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_CONSTRUCTION;
                        break;
                    case "Dimensions":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_GEOMETRY;
                        break;
                    case "Text":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_TEXT;
                        break;
                    case "Materials and Finishes":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_MATERIALS;
                        break;
                    case "IFC Parameters":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_IFC;
                        break;
                    case "Mechanical":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_MECHANICAL;
                        break;
                    case "Energy Analysis":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ENERGY_ANALYSIS;
                        break;
                    case "Constraints":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_CONSTRAINTS;
                        break;
                    case "Electrical":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ELECTRICAL;
                        break;
                    case "Fire Protection":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_FIRE_PROTECTION;
                        break;
                    case "Data":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_DATA;
                        break;
                    case "Identity Data":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_IDENTITY_DATA;
                        break;
                    case "Structural Analysis":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS;
                        break;
                    case "General":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_GENERAL;
                        break;
                    case "Analysis Results":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ANALYSIS_RESULTS;
                        break;
                    case "Analytical Properties":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ANALYTICAL_PROPERTIES;
                        break;
                    case "Model Properties":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES;
                        break;
                    case "Mechanical – Flow":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW;
                        break;
                    case "Electrical – Lighting":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING;
                        break;
                    case "Plumbing":
                        pgroup = Autodesk.Revit.DB.BuiltInParameterGroup.PG_PLUMBING;
                        break;
                }
            }
            return pgroup;
        }

        /// <summary>
        /// Does not trigger loading; it returns an empty string until the tables have been read.
        /// </summary>
        public string GeefNLRSParameterOmschrijving(string EigenschapNaam)
        {
            string s = string.Empty;
            if (NLRSParameterOmschrijving.Count == 0 || string.IsNullOrEmpty(EigenschapNaam))
                return s;
            if (NLRSParameterOmschrijving.ContainsKey(EigenschapNaam))
                s = NLRSParameterOmschrijving[EigenschapNaam];
            return s;
        }

        /// <summary>
        /// A file next to the assembly is preferred over the embedded resource. Exceptions are
        /// swallowed, so callers get null when neither source can be opened.
        /// </summary>
        private static StreamReader GetStreamReaderMappinglijst(string txtfilename)
        {
            StreamReader s = null;
            string huidigdir = Environment.CurrentDirectory;
            string AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // FileInfo resolves a relative name against the current directory, so switching to the
            // assembly folder makes the existence check look there.
            Environment.CurrentDirectory = AssemblyPath;
            DirectoryInfo diAssembly = new DirectoryInfo(AssemblyPath);
            FileInfo fi = new FileInfo(txtfilename);
            string path = diAssembly.FullName;
            string filepath = fi.FullName;
            try
            {
                // zoek parameter mappinglijst in AssemblyPath
                if (fi.Exists)
                    s = new StreamReader(filepath);
                // zoek resource
                if (s == null)
                {
                    // For example, the groups table becomes
                    // "ImportDhData.Resources.mappinglijst_shared_parameters_groepen.txt".
                    filepath = $"{recourcename}{txtfilename}";
                    // GetManifestResourceStream returns null for an unknown name; the StreamReader
                    // constructor then throws, the catch below handles it, and null is returned.
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filepath);
                    s = new StreamReader(stream);
                }
                // Restores the caller's working directory after a successful open.
                Environment.CurrentDirectory = huidigdir;
            }
            catch (Exception e)
            {
                var mld = e.Message;
            }
            return s;
        }

        /// <summary>
        /// Each line is "parameter;group"; lines with fewer than two fields are skipped and extra
        /// fields are ignored. An NLRS-prefixed parameter with group "Other" is stored as "Data",
        /// e.g. "NLRS_A;Other" gives ParameterGroep["NLRS_A"] = "Data". Any failure surfaces as one
        /// Exception naming the groups file.
        /// </summary>
        private static void LeesTabelGroepen()
        {
            try
            {
                StreamReader s = GetStreamReaderMappinglijst(mappinglijstgroepenfilename);
                if (s != null)
                {
                    while (!s.EndOfStream)
                    {
                        string regel = s.ReadLine();
                        string[] sp = regel.Split(';');
                        if (sp.Length >= 2)
                        {
                            string paramname = sp[0];
                            string groepname = sp[1];
                            if (paramname.StartsWith("NLRS"))
                            {
                                if (groepname.Equals("Other"))
                                    groepname = "Data";
                            }
                            if (!ParameterGroep.ContainsKey(paramname))
                                ParameterGroep.Add(paramname, groepname);
                        }
                    }
                }
            }
            catch
            {
                throw new Exception($"Fout bij het inlezen van de parametermapping '{mappinglijstgroepenfilename}");
            }
        }
        /// <summary>
        /// Groups are read before mappings so that mapping rows find existing entries and can
        /// override them. Empty lines and lines starting with "//" are skipped. Nothing is cleared
        /// first, so a repeated call only adds keys not yet present.
        /// </summary>
        public static void LeesTabel()
        {
            try
            {
                LeesTabelGroepen();
                StreamReader s = GetStreamReaderMappinglijst(mappinglijstfilename);
                if (s != null)
                {
                    while (!s.EndOfStream)
                    {
                        string regel = s.ReadLine();
                        if (!string.IsNullOrEmpty(regel) && !regel.StartsWith("//"))
                        {
                            AddParameterMapping(regel);
                        }
                    }
                }
            }
            catch
            {
                throw new Exception($"Fout bij het inlezen van de parametermapping '{mappinglijstfilename}");
            }
        }

        /// <summary>
        /// Returns false on a null or empty table instead of calling ContainsKey.
        /// </summary>
        public static bool ParameterMappingContains(string parameter)
        {
            if (ParameterMappings == null || ParameterMappings.Count == 0)
                return false;
            return ParameterMappings.ContainsKey(parameter);
        }
        /// <summary>
        /// Row format is property;parameter[;third[;group]]. If the untrimmed parameter starts with
        /// NLRS, the third field is a description and the kind is NLRSShared; otherwise "shared",
        /// "family" or other text gives Shared, Family or Onbepaald, and a missing third field
        /// gives Shared. The group is read only when there are exactly four fields. Example:
        /// "W;Width;family;Dimensions" maps W to Width as Family and sets Width's group to
        /// Dimensions if it has none.
        /// </summary>
        public static void AddParameterMapping(string regel)
        {
            if (string.IsNullOrEmpty(regel))
                return;
            string[] sp = regel.Split(';');
            bool groepfound = false;
            if (sp.Length >= 2)
            {
                bool isNlrs = sp[1].StartsWith("NLRS");
                string groepname = "Other";
                // als nlrs parameter staat groepname hier altijd op position 3
                if (sp.Length == 4)
                {
                    groepname = sp[3].Trim();
                    groepfound = true;
                }
                ParameterSoort parameterSoort = ParameterSoort.Onbepaald;
                string omschrijving = string.Empty;
                string sharedtext = "shared";
                if (sp.Length > 2)
                {
                    if (!isNlrs)
                        sharedtext = sp[2].Trim();
                    else
                        omschrijving = sp[2].Trim();
                }
                // als nlrs, zet shared text op NLRS-shared
                if (sharedtext == "shared")
                {
                    if (isNlrs)
                        parameterSoort = ParameterSoort.NLRSShared;
                    else
                        parameterSoort = ParameterSoort.Shared;
                }
                else if (sharedtext == "family")
                    parameterSoort = ParameterSoort.Family;
                try
                {
                    string eigenschapnaam = sp[0].Trim();
                    string parameternaam = sp[1].Trim();
                    if (isNlrs)
                    {
                        // Keeps NLRS groups consistent with LeesTabelGroepen, where "Other" also
                        // becomes "Data".
                        if (string.IsNullOrEmpty(groepname) || groepname.Equals("Other"))
                            groepname = "Data";
                    }
                    // The first row for a property wins; later rows for the same property still
                    // add descriptions and groups.
                    if (!ParameterMappingContains(eigenschapnaam))
                        ParameterMappings.Add(eigenschapnaam, new KeyValuePair<string, ParameterSoort>(parameternaam, parameterSoort));

                    if (isNlrs && !string.IsNullOrEmpty(omschrijving) && !NLRSParameterOmschrijving.ContainsKey(parameternaam))
                        NLRSParameterOmschrijving.Add(parameternaam, omschrijving);
                    // Only non-NLRS family parameters and NLRS parameters get a group here; NLRS
                    // rows always carry NLRSShared because their shared text is never read from
                    // the row.
                    if (!isNlrs && parameterSoort == ParameterSoort.Family && !string.IsNullOrEmpty(groepname) && !ParameterGroep.ContainsKey(parameternaam))
                        ParameterGroep.Add(parameternaam, groepname);
                    else if (isNlrs && parameterSoort == ParameterSoort.NLRSShared && !string.IsNullOrEmpty(groepname))
                    {
                        if (!ParameterGroep.ContainsKey(parameternaam))
                            ParameterGroep.Add(parameternaam, groepname);
                        else
                        {
                            // An existing group is replaced only when this row had an explicit
                            // fourth field that differs and is neither "Data" nor "Other".
                            // Example: the groups file gives NLRS_A "Data"; row
                            // "P;NLRS_A;Desc;Text" replaces it with "Text", while
                            // "P;NLRS_A;Desc;Other" leaves it unchanged.
                            if (groepfound && ParameterGroep.TryGetValue(parameternaam, out string gp) && gp != groepname)
                            {
                                if (!groepname.Equals("Data") && !groepname.Equals("Other"))
                                {
                                    if (ParameterGroep.Remove(parameternaam))
                                        ParameterGroep.Add(parameternaam, groepname);
                                }
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // An exception skips the rest of this row and loading continues with the next
                    // line.
                    var mld = e.Message;
                }
            }
        }
    }
}
