/*
 * Derives the names used when a conversion produces a Revit family: the family name, the type
 * name, the .rfa path and a type name expanded from a template. FamilyNaam and FileName regenerate
 * lazily when they are empty or when GenereerFamilyNaamOpnieuw is set, and both go through
 * GeefNieuweFamilyNaam. RevitFamilyTypeName expands RevitFamilyTypeNameOpbouw via
 * GeefFamilyTypeNaamUitOpbouw. That method replaces "[...]" sections with property values from
 * BCBEigenschappen, resolves "{...}" references through GeefFamilyParameterVerwijzing and
 * GetValueFromFormula, and collects parameter names in MaakTypeParameter and
 * MaakInstanceParameter. The parenthesis helpers at the end split "if(...)" formulas into a
 * condition and two branches.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DhRevitDBBCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhBerichtenService;
using AlroVik;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Ink;
using DhRevitDBBCommon.Family;
using Autodesk.Revit.DB.Lighting;
using DhDocument;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Creation;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using ZenneZo;

namespace RevitDBBImport
{
    public partial class converteer
    {
        #region FamilyNaam
        /// <summary>
        /// Sets the FamilynameOpbouw hash flags from GebruikHashCode and CurrentRfaData, then asks
        /// genereerUniekeFamilyNaam for a name and lets it adjust the type name as well. The input
        /// is only used to decide whether the name changed. The return value is always the
        /// generated name, so an empty input still yields a fresh name.
        /// </summary>
        private string GeefNieuweFamilyNaam(string invoer, int GebruikHashCode = -1)
        {
            string returnstring = invoer;
            // GebruikHashCode -1 leaves both FamilynameOpbouw flags as they are. A value of 0 or 1
            // turns detection off and sets KanHashCodeHebben to false or true. Other positive
            // values only turn detection off.
            if (GebruikHashCode >= 0)
            {
                FamilynameOpbouw.KanHashCodeHebbenDetect = false;
            }
            if (GebruikHashCode == 0)
            {
                FamilynameOpbouw.KanHashCodeHebben = false;
            }
            if (GebruikHashCode == 1)
            {
                FamilynameOpbouw.KanHashCodeHebben = true;
            }
            // A current RFA record that asks for a hash code overrides the argument, so even
            // GebruikHashCode 0 ends with KanHashCodeHebben set to true.
            if (CurrentRfaData != null)
            {
                if (CurrentRfaData.GebruikHashCode == true)
                {
                    FamilynameOpbouw.KanHashCodeHebben = true;
                }
            }
            // The property is copied into a local because genereerUniekeFamilyNaam takes the type
            // name by ref, and a property cannot be passed that way.
            string lFamilyTypeNaam = FamilyTypeNaam;
            string nieuweFamilyNaam = genereerUniekeFamilyNaam(ref lFamilyTypeNaam);

            if (returnstring != nieuweFamilyNaam)
            {
                ConversieLogBronVariabele = "genereerUniekeFamilyNaam";
                WriteConversieLog("FamilyNaam", returnstring, nieuweFamilyNaam);
                returnstring = nieuweFamilyNaam;
            }

            // Writing back goes through the FamilyTypeNaam setter, which cleans forbidden
            // characters and trims. The stored type name can therefore differ from what
            // genereerUniekeFamilyNaam returned.
            if (FamilyTypeNaam != lFamilyTypeNaam)
            {
                ConversieLogBronVariabele = "genereerUniekeFamilyNaam";
                WriteConversieLog("FamilyTypeNaam", FamilyTypeNaam, lFamilyTypeNaam);
                FamilyTypeNaam = lFamilyTypeNaam;
            }

            // Keeps the Type of FamilyOmschrijvingMerkType in step with the type name. An empty
            // type name leaves it as it was.
            if (!string.IsNullOrEmpty(FamilyTypeNaam) && FamilyOmschrijvingMerkType != null && FamilyTypeNaam != FamilyOmschrijvingMerkType.Type)
            {
                FamilyOmschrijvingMerkType.Type = FamilyTypeNaam;
            }
            // Clearing the flag makes the next FamilyNaam or FileName read return the stored value
            // instead of generating a new one.
            GenereerFamilyNaamOpnieuw = false;

            return returnstring;

        }

        /// <summary>
        /// Reading regenerates the name when it is empty or when GenereerFamilyNaamOpnieuw is set,
        /// and the -1 passed below keeps the hash flags unchanged. Writing stores the value as
        /// given, without the character cleanup that the type-name setters do.
        /// </summary>
        public string FamilyNaam
        {
            get
            {
                // The order of reads matters. Reading FamilyNaam first clears
                // GenereerFamilyNaamOpnieuw, after which FileName keeps any path it already held.
                // Reading FileName first rebuilds both.
                if (string.IsNullOrEmpty(m_FamilyNaam) || GenereerFamilyNaamOpnieuw)
                {
                    int hashcode = -1;
                    m_FamilyNaam = GeefNieuweFamilyNaam(m_FamilyNaam, hashcode);
                }
                return m_FamilyNaam;
            }
            set
            {
                WriteConversieLog("FamilyNaam", m_FamilyNaam, value);
                m_FamilyNaam = value;
            }
        }
        /// <summary>
        /// The setter hands the raw value to WriteConversieLog but stores it only after
        /// Utils.VerwijderVerbodenKarakters with '_' and Trim. A read can therefore return
        /// something other than what was assigned.
        /// </summary>
        public string FamilyTypeNaam
        {
            get
            {
                return m_FamilyTypeNaam;
            }
            set
            {
                WriteConversieLog("FamilyTypeNaam", m_FamilyTypeNaam, value);
                m_FamilyTypeNaam = value;


                
                m_FamilyTypeNaam = Utils.VerwijderVerbodenKarakters(m_FamilyTypeNaam,'_');
                m_FamilyTypeNaam = m_FamilyTypeNaam.Trim();
            }
        }
        /// <summary>
        /// Uses the same cleanup as FamilyTypeNaam: the raw value goes to WriteConversieLog, and
        /// the stored value is passed through VerwijderVerbodenKarakters with '_' and then trimmed.
        /// </summary>
        public string FamilyTypeNaamBasis
        {
            get
            {
                return m_FamilyTypeNaamBasis;
            }
            set
            {
                WriteConversieLog("FamilyTypeNaamBasis", m_FamilyTypeNaamBasis, value);
                m_FamilyTypeNaamBasis = value;
                m_FamilyTypeNaamBasis = Utils.VerwijderVerbodenKarakters(m_FamilyTypeNaamBasis, '_');
                m_FamilyTypeNaamBasis = m_FamilyTypeNaamBasis.Trim();
            }
        }

        /// <summary>
        /// The getter builds the path as FamilyNaam plus ".rfa" inside the data folder of the
        /// geometry-editing configuration level; for example, name Kozijn_A becomes
        /// Path.Combine(folder, "Kozijn_A.rfa"). For headless requests it never builds a path and
        /// returns whatever was set, which may be null.
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(m_FileName) || GenereerFamilyNaamOpnieuw)
                {
                    if (!IsHeadlessVerzoek)
                    {
                        // Reading this.FamilyNaam here may itself regenerate the name and clear
                        // GenereerFamilyNaamOpnieuw before the path is combined.
                        string tmpFileName = this.FamilyNaam + ".rfa";
                        string tmpFileName2 = System.IO.Path.Combine(ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.CGeometrieBewerkingen, ProjectUtils.ConfigMap.Data), tmpFileName);
                        if (m_FileName != tmpFileName2)
                        {
                            WriteConversieLog("FileName", m_FileName, tmpFileName2);
                            m_FileName = tmpFileName2;
                        }
                    }
                }
                return m_FileName;
            }
            set
            {
                WriteConversieLog("FileName", m_FileName, value);
                m_FileName = value;
            }
        }
        public string CategoryName
        {
            get { return mCategoryName; }
            set
            {
                mCategoryName = value;
                
            }
        }
        public string SubCategoryName
        {
            get { return mSubCategoryName; }
            set
            {
                mSubCategoryName = value;
            }
        }
      
        /// <summary>
        /// Old and new values are passed to WriteConversieLog, and the value is then stored
        /// unchanged.
        /// </summary>
        public string FamilyTypeUitNativeRvt
        {
            get { return m_FamilyTypeUitNativeRvt; }
            set
            {
                WriteConversieLog("FamilyTypeUitNativeRvt", m_FamilyTypeUitNativeRvt, value);
                m_FamilyTypeUitNativeRvt = value;
            }
        }


        /// <summary>
        /// Forwards to SjabloonEnFunctieData, so that object must exist before either accessor is
        /// used. Only this class can assign the value.
        /// </summary>
        public DhRvTemplateFunctionData.ConverteerFunctie ConversieFunctie
        {
            get { return this.SjabloonEnFunctieData.ConversieFunctie; }
            private set { this.SjabloonEnFunctieData.ConversieFunctie = value; }     
        }

      

        public Guid LiggerMateriaalId 
        { get 
        { return mLiggerMateraalId;
        }
            set { mLiggerMateraalId = value ;
            }
        }
        public string MateriaalOmschrijving { get { return m_MateriaalOmschrijving; } set { m_MateriaalOmschrijving = value; } }
        /// <summary>
        /// Static, so one log file name is shared by all converteer instances.
        /// </summary>
        public static  string ConversieLogBestand { get { return m_ConversieLogBestand; } set { m_ConversieLogBestand = value; } }

        public static bool WriteConversieLog(string onderdeel, bool NieuwAanmaken = false)
        {
            return false;
        }
        /// <summary>
        /// Static and shared by all instances, and each method here sets it before its
        /// WriteConversieLog call. The Revit* setters below fill it only while it is empty, so a
        /// source name set by an earlier call stays in place.
        /// </summary>
        public static string ConversieLogBronVariabele { get { return m_ConversieLogBronVariabele; } set { m_ConversieLogBronVariabele = value; } }
        public static bool  WriteConversieLog(string veldNaam, string orgWaarde, string newWaarde)
        {
            return false;
        }
        public string RevitTypeCatalogContent { get { return m_RevitTypeCatalogContent; } set { m_RevitTypeCatalogContent = value; } }
        public bool RevitTypeCatalogGebruikt { get { return m_RevitTypeCatalogGebruikt; } set { m_RevitTypeCatalogGebruikt = value; } }
        /// <summary>
        /// When no source name is set yet, the setter records EigRevitRfaFileName as the source
        /// before passing the old and new values on.
        /// </summary>
        public string RevitRfaName
        {
            get
            {
                return m_RevitRfaName;
            }
            set
            {
                if (string.IsNullOrEmpty(ConversieLogBronVariabele))
                {
                    ConversieLogBronVariabele = EigRevitRfaFileName;
                }
                WriteConversieLog("RevitRfaName", m_RevitRfaName, value);
                m_RevitRfaName = value;
            }
        }
        /// <summary>
        /// Follows the same pattern as RevitRfaName, with EigRevitTypeCatalogEntry as the fallback
        /// source name.
        /// </summary>
        public string RevitTypeCatalogEntry
        {
            get
            {
                return m_RevitTypeCatalogEntry;
            }
            set
            {
                if (string.IsNullOrEmpty(ConversieLogBronVariabele))
                {
                    ConversieLogBronVariabele = EigRevitTypeCatalogEntry;
                }
                WriteConversieLog("RevitTypeCatalogEntry", m_RevitTypeCatalogEntry, value);
                m_RevitTypeCatalogEntry = value;
            }
        }
        /// <summary>
        /// Follows the same pattern as RevitRfaName, with EigRevitTypeName as the fallback source
        /// name.
        /// </summary>
        public string RevitFamilyOmschrijving
        {
            get
            {
                return m_RevitFamilyOmschrijving;
            }
            set
            {
                if (string.IsNullOrEmpty(ConversieLogBronVariabele))
                {
                    ConversieLogBronVariabele = EigRevitTypeName;
                }
                WriteConversieLog("RevitFamilyOmschrijving", m_RevitFamilyOmschrijving, value);
                m_RevitFamilyOmschrijving = value;
            }
        }
        /// <summary>
        /// When no name is stored, the getter expands the template once. It then cleans the name
        /// and writes the cleaned form back into the field, so later reads start from it. The
        /// setter stores the value raw, and cleanup happens on the next read.
        /// </summary>
        public string RevitFamilyTypeName 
        {
            get
            {
                // If expansion gives an empty string, the field stays empty and the template is
                // tried again on the next read. GeefFamilyTypeNaamUitOpbouw returns its cached
                // result once it has one.
                if (string.IsNullOrEmpty(m_RevitFamilyTypeName) && !string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw))
                {

                    string eigenschap = GeefFamilyTypeNaamUitOpbouw(RevitFamilyTypeNameOpbouw);
                    if (eigenschap != m_RevitFamilyTypeName)
                    {
                        ConversieLogBronVariabele = "GeefFamilyTypeNaamUitOpbouw";
                        WriteConversieLog("RevitFamilyTypeName", m_RevitFamilyTypeName, eigenschap);
                        m_RevitFamilyTypeName = eigenschap;
                    }
                }
                string effectieveNaam = string.Empty;
                if (!string.IsNullOrEmpty(m_RevitFamilyTypeName))
                {
                    // The family part and type part are cleaned separately so the ':' separator
                    // survives cleanup. Only the first two parts are kept, so "Fam:Type:Extra"
                    // becomes "Fam:Type". A name without ':' is cleaned as a whole.
                    if (m_RevitFamilyTypeName.Contains(':'))
                    {
                        string[] parts = m_RevitFamilyTypeName.Split(':');
                        if(parts != null && parts.Count() > 1)
                        {
                            parts[0] = Utils.VerwijderVerbodenKarakters(parts[0], '_');
                            parts[1] = Utils.VerwijderVerbodenKarakters(parts[1], '_');
                            effectieveNaam = parts[0] + ':' + parts[1];
                        }
                    }
                    else
                    {
                        effectieveNaam = Utils.VerwijderVerbodenKarakters(m_RevitFamilyTypeName, '_');
                    }               
                    // Comparing with the stored field means the write-back and the source name
                    // only happen when cleanup changed something.
                    if (effectieveNaam != m_RevitFamilyTypeName)
                    {
                        ConversieLogBronVariabele = "VerwijderVerbodenKarakters";
                        WriteConversieLog("RevitFamilyTypeName", m_RevitFamilyTypeName, effectieveNaam);
                        m_RevitFamilyTypeName = effectieveNaam;
                    }
                }
                return m_RevitFamilyTypeName;
            }
            set
            {
                if (string.IsNullOrEmpty(ConversieLogBronVariabele))
                {
                    ConversieLogBronVariabele = EigRevitType;
                }
                WriteConversieLog("RevitFamilyTypeName", m_RevitFamilyTypeName, value);
                m_RevitFamilyTypeName = value;
            }

        }
        /// <summary>
        /// This cache is filled only by GeefFamilyTypeNaamUitOpbouw. It is emptied when that method
        /// starts from fresh lists, and set to the first result that has no brackets.
        /// </summary>
        public string FamilyTypeNaamUitOpbouw
        {
            get
            {
                return m_FamilyTypeNaamUitOpbouw;
            }
        }
        /// <summary>
        /// Expands a template such as "[Breedte]x[Hoogte]" by replacing each bracketed section with
        /// the value of the property it names. It handles one section per call and recurses while
        /// brackets remain. Braced "{...}" references inside a section are resolved and removed
        /// first, and they register type or instance parameters. A template with no non-empty
        /// bracketed section gives an empty string, and so does any exception.
        /// </summary>
        private string GeefFamilyTypeNaamUitOpbouw(string opbouw)
        {
            string returnstring = string.Empty;
            // Once cached, the cached text is returned whatever template is passed, including on
            // the recursive calls below.
            if (!string.IsNullOrEmpty(FamilyTypeNaamUitOpbouw))
            {
                return FamilyTypeNaamUitOpbouw;
            }
            if (string.IsNullOrEmpty(opbouw))
            {
                return returnstring;
            }
            try
            {
                // Fresh state is set up only while the property list is empty, which means on a
                // first call or on a recursive call after no property was found. This step also
                // resets the reference dictionary and the cache.
                if ( RevitFamilyTypeNameOpbouwEigenschappen == null || RevitFamilyTypeNameOpbouwEigenschappen.Count == 0)
                {
                    m_FamilyTypeNaamUitOpbouw = string.Empty;
                    RevitFamilyTypeNameOpbouwEigenschappen = new List<EigenschapDh>();
                    RevitFamilyParameterVerwijzingen = new Dictionary<string, EigenschapDh>();
                    // Example: "\"[Breedte]x[Hoogte]\";" loses its leading quote, and then loses
                    // the trailing "\";". The single-quote check fails first because the text ends
                    // in ';'. The result is "[Breedte]x[Hoogte]".
                    if (opbouw.StartsWith("\""))
                    {
                        opbouw = opbouw.Substring(1, opbouw.Length - 1);
                        if (opbouw.EndsWith("\"") && opbouw.Length > 1)
                        {
                            opbouw = opbouw.Substring(0, opbouw.Length - 1);
                        }
                        if (opbouw.EndsWith("\";") && opbouw.Length > 2)
                        {
                            opbouw = opbouw.Substring(0, opbouw.Length - 2);
                        }
                    }

                }
                int indexVan = opbouw.IndexOf("[");
                int indexTot = opbouw.IndexOf("]");
                // Only the first "[" and the first "]" are used. Both "[]" and a "]" placed before
                // the "[" skip expansion, which leaves the result empty.
                if (indexVan >= 0 && indexTot >= 0 && (indexTot - indexVan - 1) > 0)
                {
                    string familyparameterinhibr =  opbouw.Substring(indexVan + 1, indexTot - indexVan - 1);
                    string familyparameterformule = familyparameterinhibr;
                    string parametermapping = familyparameterformule;
                    parametermapping = parametermapping.Replace(" ", "");
                    // The mapping is the text after the first "{" up to the next ":", with spaces
                    // removed. It is kept only when "{NLRS_" is found. If no ":"
                    // follows, Remove throws and the catch empties the result.
                    if (!string.IsNullOrEmpty(familyparameterformule) && parametermapping.Contains("{NLRS_"))
                    {
                        int index = parametermapping.IndexOf("{NLRS_");
                        if (index >= 0)
                        {
                            // Example: "{NLRS_Breedte:B}" becomes "NLRS_Breedte:B}" after the cut
                            // through "{", and then "NLRS_Breedte" after the cut at ":".
                            parametermapping = parametermapping.Remove(0, index + 1);
                            int lastindex = parametermapping.IndexOf(":");
                            parametermapping = parametermapping.Remove(lastindex);
                            parametermapping = parametermapping.Trim();
                        }
                    }
                    else
                    {
                        parametermapping = string.Empty;
                    }
                    // Each pass handles the first "{...}" in the current section and then removes
                    // it from opbouw. The loop ends when no brace pair is left in the section.
                    while (familyparameterinhibr.Contains("{") && familyparameterinhibr.Contains("}"))
                    {
                        string controlefamilyparameterformuleDeel = GeefFamilyParameterFormuleDeel(familyparameterinhibr);
                        string testcontrole = controlefamilyparameterformuleDeel;
                        eParameterTypeInstance typeInstance = GeefFamilyParameterIsTypeAanwijzing(ref controlefamilyparameterformuleDeel);

                        controlefamilyparameterformuleDeel = controlefamilyparameterformuleDeel.Trim();
                        string controlefamilyparameterformuleDoorgevoerd = string.Empty;
                        string controlefamilyparameterformuleteMaken = string.Empty;

                        if (!string.IsNullOrEmpty(controlefamilyparameterformuleDeel))
                        {
                            controlefamilyparameterformuleDoorgevoerd = GeefFamilyParameterVerwijzing("{" + controlefamilyparameterformuleDeel + "}"); 
                            

                            // When a registered reference already has this resolved value, the key
                            // it is stored under is also queued for creation. If several keys
                            // match, the last one in the dictionary wins. ed is reused as the out
                            // variable of TryGetValue.
                            if (typeInstance != eParameterTypeInstance.Onbepaald && !string.IsNullOrEmpty(controlefamilyparameterformuleDoorgevoerd))
                            {
                                EigenschapDh ed = new EigenschapDh("internal_parameter", controlefamilyparameterformuleDoorgevoerd, "");
                                if (RevitFamilyParameterVerwijzingen.ContainsValue(ed))
                                {
                                    foreach (string key in RevitFamilyParameterVerwijzingen.Keys)
                                    {
                                        RevitFamilyParameterVerwijzingen.TryGetValue(key, out ed);
                                        if (ed.Waarde.ToString() == controlefamilyparameterformuleDoorgevoerd)
                                        {
                                            controlefamilyparameterformuleteMaken = key;
                                        }
                                    }
                                }

                            }
                        }

                        // A type or instance marker adds the resolved text to MaakTypeParameter or
                        // MaakInstanceParameter, unless EigenschapDh.WaardeIsLogisch says it is a
                        // logical value. The matched key is added too. Duplicates are skipped, and
                        // unmarked references add nothing.
                        if (typeInstance == eParameterTypeInstance.TypeParameter)
                        {
                            if (!EigenschapDh.WaardeIsLogisch(controlefamilyparameterformuleDoorgevoerd))
                            {
                                if (!MaakTypeParameter.Contains(controlefamilyparameterformuleDoorgevoerd))
                                {
                                    MaakTypeParameter.Add(controlefamilyparameterformuleDoorgevoerd);
                                }
                            }
                            if (!string.IsNullOrEmpty(controlefamilyparameterformuleteMaken) && !MaakTypeParameter.Contains(controlefamilyparameterformuleteMaken))
                            {
                                MaakTypeParameter.Add(controlefamilyparameterformuleteMaken);
                            }
                        }
                        else if (typeInstance == eParameterTypeInstance.InstanceParameter)
                        {
                            if (!EigenschapDh.WaardeIsLogisch(controlefamilyparameterformuleDoorgevoerd))
                            {
                                if (!MaakInstanceParameter.Contains(controlefamilyparameterformuleDoorgevoerd))
                                {
                                    MaakInstanceParameter.Add(controlefamilyparameterformuleDoorgevoerd);
                                }
                            }
                            if (!string.IsNullOrEmpty(controlefamilyparameterformuleteMaken) && !MaakInstanceParameter.Contains(controlefamilyparameterformuleteMaken))
                            {
                                MaakInstanceParameter.Add(controlefamilyparameterformuleteMaken);
                            }
                        }
                        // Spaces next to braces are removed in opbouw before the "{" +
                        // testcontrole + "}" text is removed.
                        while (opbouw.Contains("{ "))
                        {
                            opbouw = opbouw.Replace("{ ", "{");
                        }
                        while (opbouw.Contains(" }"))
                        {
                            opbouw = opbouw.Replace(" }", "}");
                        }
                        opbouw = opbouw.Replace("{" + testcontrole + "}", "");
                        // The section is read again from the shortened opbouw. If no bracket pair
                        // is left, Substring throws and the catch empties the result.
                        indexVan = opbouw.IndexOf("[");
                        indexTot = opbouw.IndexOf("]");
                        familyparameterinhibr = opbouw.Substring(indexVan + 1, indexTot - indexVan - 1);
                    }


                    // Whatever is left of the section once the braces are gone is taken as a
                    // property name.
                    string eigenschaptrimmed = familyparameterinhibr.Trim();
                    // A found NLRS_ mapping is registered as "name;mapping" after
                    // ParameterMappingProvider checks its mappings. It is not registered for
                    // numeric names or for names that are already mapped.
                    if (!string.IsNullOrEmpty(parametermapping))
                    {
                        ParameterMappingProvider.ControleerParameterMappings();
                            if (!Utils.IsNumeric(eigenschaptrimmed) && !ParameterMappingProvider.ParameterMappingContains(eigenschaptrimmed))
                            {
                                ParameterMappingProvider.AddParameterMapping(eigenschaptrimmed + ";" + parametermapping);
                            }
                        
                    }
                    // The lookup tries Naam first and then NaamEx, taking the first match in
                    // either case.
                    EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == eigenschaptrimmed).FirstOrDefault();
                    if (eigenschap == null)
                    {
                        eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == eigenschaptrimmed).FirstOrDefault();
                    }
                    if (eigenschap != null)
                    {
                        familyparameterformule = eigenschap.Waarde.ToString();
                        // A property whose value equals the whole current template text
                        // contributes nothing.
                        if (!string.IsNullOrEmpty(familyparameterformule) && familyparameterformule == opbouw)
                        {
                            familyparameterformule = string.Empty;
                        }

                        if (RevitFamilyTypeNameOpbouwEigenschappen == null)
                        {
                            mRevitFamilyTypeNameOpbouwEigenschappen = new List<EigenschapDh>();
                        }

                        // Each found property is listed once. The non-empty list also stops later
                        // recursive calls from resetting state and unquoting again.
                        if (RevitFamilyTypeNameOpbouwEigenschappen != null && !RevitFamilyTypeNameOpbouwEigenschappen.Contains(eigenschap))
                        {
                            RevitFamilyTypeNameOpbouwEigenschappen.Add(eigenschap);
                        }
                    }
                    else
                    {
                        familyparameterformule = string.Empty;
                    }

                    // Example with Breedte=930 and Hoogte=2115: "[Breedte]x[Hoogte]" becomes
                    // "930x[Hoogte]", the recursive call gives "930x2115", and that call caches
                    // it. An unknown name is replaced by nothing, so "[Onbekend]x" gives "x".
                    returnstring = opbouw.Replace("[" + familyparameterinhibr + "]", familyparameterformule);
                    if (returnstring.Contains("[") && returnstring.Contains("]"))
                    {
                        returnstring = GeefFamilyTypeNaamUitOpbouw(returnstring);
                    }
                }
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                returnstring = string.Empty;
            }

            // Only the first bracket-free result is cached. Nested calls fill the cache from the
            // innermost level, and the outer levels then leave it alone.
            if (string.IsNullOrEmpty(m_FamilyTypeNaamUitOpbouw) && !string.IsNullOrEmpty(returnstring))
            {
                int indexVan = returnstring.IndexOf("[");
                int indexTot = returnstring.IndexOf("]");
                if (indexVan < 0 && indexTot < 0)
                {
                    m_FamilyTypeNaamUitOpbouw = returnstring;
                }
            }
            // Trims the result and collapses runs of spaces, so "930  x 2115 " becomes "930 x
            // 2115".
            if (!string.IsNullOrEmpty(returnstring))
            {
                returnstring = returnstring.Trim();
                while (returnstring.Contains("  "))
                {
                    returnstring = returnstring.Replace("  ", " ");
                }
            }
            return returnstring;
        }
        /// <summary>
        /// Returns the text between the first "{" and the first "}"; for example, "{$T Breedte}x"
        /// gives "$T Breedte". A "}" placed before the "{" makes the length negative, so Substring
        /// throws and the result is empty.
        /// </summary>
        private string GeefFamilyParameterFormuleDeel(string verwijzing)
        {
            string parameter = string.Empty;
            if (!string.IsNullOrEmpty(verwijzing))
            {
                try
                {
                    int indexVan = verwijzing.IndexOf("{");
                    int indexTot = verwijzing.IndexOf("}");
                    if (indexVan >= 0 && indexTot >= 0)
                    {
                        parameter = verwijzing.Substring(indexVan + 1, indexTot - indexVan - 1);
                    }
                }
                catch (Exception ex)
                {
                    string x = ex.Message;
                    parameter = string.Empty;
                }
            }
            return parameter;

        }
        private eParameterTypeInstance GeefFamilyParameterIsTypeAanwijzing(ref string verwijzing)
        {
            eParameterTypeInstance returnstring = eParameterTypeInstance.Onbepaald;
            if (!string.IsNullOrEmpty(verwijzing))
            {
                if (verwijzing.Contains("$T"))
                {
                    verwijzing = verwijzing.Replace("$T", "");
                    verwijzing = verwijzing.Trim();
                    returnstring = eParameterTypeInstance.TypeParameter;
                }
                else if (verwijzing.Contains("$I"))
                {
                    verwijzing = verwijzing.Replace("$I", "");
                    verwijzing = verwijzing.Trim();
                    returnstring = eParameterTypeInstance.InstanceParameter;
                }
            }
            return returnstring;
        }
        /// <summary>
        /// Resolves a reference written as "{formula:check}". The formula may carry an assigned
        /// value after "=", and both parts go to GetValueFromFormula. The braces are replaced by
        /// the resulting value, or by the check text when no value comes back, and the call
        /// recurses while braces remain. Without a ":" after the "{", or on any exception, the
        /// result is empty.
        /// </summary>
        private string GeefFamilyParameterVerwijzing(string verwijzing)
        {
            ConversieLogBronVariabele = "GeefFamilyParameterVerwijzing";
            WriteConversieLog("familyparameter", verwijzing, "");
            string returnstring = string.Empty;
            try
            {

                int indexVan = verwijzing.IndexOf("{");
                int index = verwijzing.IndexOf(":");
                int indexTot = verwijzing.IndexOf("}");
                if (indexVan >= 0 && indexTot >= 0 && index > indexVan)
                {
                    string tekstinaccolade = verwijzing.Substring(indexVan + 1, indexTot - indexVan - 1);
                    returnstring = tekstinaccolade;
                    // The ':' position is taken in verwijzing but applied to the inner text, which
                    // lines up when "{" is at position 0, as the caller passes it. Example: in
                    // "{X=5:Type=\"Deur*\"}" the ':' is at 4, giving formule "X=5" and
                    // controletekst "Type=\"Deur*\"".
                    string formule = tekstinaccolade.Substring(0, index - 1);
                    string toegewezenwaarde = string.Empty;
                    string controletekst = tekstinaccolade.Substring(index, tekstinaccolade.Length - index);
                    string value;
                    string parameter;
                    string result = string.Empty;
                    EigenschapDh eigenschap;

                    if (!string.IsNullOrEmpty(formule))
                    {
                        // Continuing the example, "X=5" splits into formule "X" and the assigned
                        // value "5".
                        int gelijkIndex = formule.IndexOf("=");
                        if (gelijkIndex > 0)
                        {
                            string lformule = formule.Remove(gelijkIndex).Trim();
                            // The assigned value is the text after the "=". It is only checked for
                            // emptiness further on.
                            toegewezenwaarde = formule.Substring(gelijkIndex + 1, formule.Length - gelijkIndex - 1);
                            toegewezenwaarde = toegewezenwaarde.Trim();
                            formule = lformule;
                        }
                    }

                    bool convert = true;
                    // Note the argument order: formule goes in as GetValueFromFormula's parameter,
                    // and the check text goes in as its formule. On success the reference is
                    // registered with AddRevitFamilyParameterVerwijzing under the formula name.
                    if (GetValueFromFormula(formule, controletekst, out parameter, out value, out eigenschap, toegewezenwaarde, convert))
                    {
                        result = eigenschap.Waarde.ToString();
                        AddRevitFamilyParameterVerwijzing(formule, eigenschap);
                    }

                    if (!string.IsNullOrEmpty(result))
                    {
                        returnstring = verwijzing.Replace("{" + tekstinaccolade + "}", result);
                    }
                    else if (!string.IsNullOrEmpty(controletekst))
                    {
                        returnstring = verwijzing.Replace("{" + tekstinaccolade + "}", controletekst);
                    }
                    // Recursion continues while braces remain, with one reference resolved per
                    // call.
                    if (returnstring.Contains("{") && returnstring.Contains("}"))
                    {
                        returnstring = GeefFamilyParameterVerwijzing(returnstring);
                    }
                }
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                returnstring = string.Empty;
            }
            return returnstring;
        }

        /// <summary>
        /// Returns true whenever the check text is non-empty, whether or not a value was found.
        /// There are three cases. An "if(" expression goes to ProcessIfStatement.
        /// "name=\"pattern\"" compares a property with a quoted pattern. Anything else is evaluated
        /// as a value through GetParameterValueEx. The found or built property is returned in
        /// eigenschap.
        /// </summary>
        private bool GetValueFromFormula(string parameter, string formule, out string parameterinformule, out string stringinformule, out EigenschapDh eigenschap, string toegewezenwaarde = "", bool conversieEenheid = true)
        {
            ConversieLogBronVariabele = "GetValueFromFormula";
            WriteConversieLog("ValueFromFormula", parameter, formule);
            bool ok = false;
            parameterinformule = string.Empty;
            stringinformule = string.Empty;
            string value = string.Empty;
            eigenschap = null;  
            if (!string.IsNullOrEmpty(formule))
            {
                ok = true;
                // Detection is case-insensitive, and "if(" may appear anywhere in the text.
                if (formule.ToLower().IndexOf("if(") > 0 ||formule.ToLower().Contains("if("))
                {
                    string returnResult;
                    string testTxt = formule;
                    // ProcessIfStatement's result becomes the value of a new internal property
                    // whatever it is, including an empty string.
                    returnResult = ProcessIfStatement(testTxt);
                    eigenschap = new EigenschapDh("internal_parameter", returnResult, "");
                    value = returnResult;
                }
                else
                {
                    int gelijkIndex = formule.IndexOf("=");
                    if (gelijkIndex > 0)
                    {

                        parameterinformule = formule.Remove(gelijkIndex);
                        parameterinformule = parameterinformule.Trim();
                        if (parameterinformule.Length > 0 && parameterinformule.Length < formule.Length)
                        {
                            stringinformule = string.Empty;
                            // Straight quotes and typographic “ ” quotes are accepted in any mix.
                            // The opening quote is searched as ", then “, then ”, and the closing
                            // quote after it is searched as ", then ”, then “.
                            int aanhalingIndex = formule.IndexOf("\"");
                            if (aanhalingIndex < 0) aanhalingIndex = formule.IndexOf("“");
                            if (aanhalingIndex < 0) aanhalingIndex = formule.IndexOf("”");
                            int aanhalingIndex2 = formule.IndexOf("\"", aanhalingIndex + 1);
                            if (aanhalingIndex2 < 0) aanhalingIndex2 = formule.IndexOf("”", aanhalingIndex + 1);
                            if (aanhalingIndex2 < 0) aanhalingIndex2 = formule.IndexOf("“", aanhalingIndex + 1);
                            // Example: "Type=\"Deur*\"" gives parameterinformule "Type" and
                            // stringinformule "Deur*". An empty quote pair gives no pattern and no
                            // result.
                            if (aanhalingIndex >= 0 && aanhalingIndex2 > aanhalingIndex)
                            {
                                if ((aanhalingIndex2 - aanhalingIndex - 1) > 0)
                                {
                                    stringinformule = formule.Substring(aanhalingIndex + 1, aanhalingIndex2 - aanhalingIndex - 1);
                                }
                                if (!string.IsNullOrEmpty(stringinformule))
                                {
                                    parameterinformule = formule.Remove(gelijkIndex);
                                    parameterinformule = parameterinformule.Trim();

                                    value = parameter;

                                    string zoekNaam = parameterinformule;
                                    EigenschapDh lEigenschap = null;
                                    // "Omschrijving" is compared case-insensitively and read from
                                    // the message when the message has one.
                                    if (parameterinformule.ToLower() == "omschrijving" && Bericht != null && !string.IsNullOrEmpty(Bericht.Omschrijving))
                                    {
                                        lEigenschap = new AlroVik.EigenschapDh("Omschrijving", "Onbekend", Bericht.Omschrijving, "");
                                    }
                                    else
                                    {
                                        // The lookup tries Naam first and then NaamEx. A property
                                        // with an empty value is treated as not found, and
                                        // eigenschap stays null.
                                        lEigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == zoekNaam).FirstOrDefault();
                                    }
                                    if (lEigenschap == null)
                                    {
                                        lEigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.NaamEx == zoekNaam).FirstOrDefault();
                                    }

                                    if (lEigenschap != null && !string.IsNullOrEmpty(lEigenschap.Waarde.ToString()))
                                    {
                                        try
                                        {
                                            eigenschap = lEigenschap;

                                            bool comp = false;
                                            value = lEigenschap.Waarde.ToString();
                                            // A leading or trailing "*" is a wildcard: "*x*" means
                                            // contains, "*x" means ends with, "x*" means starts
                                            // with, and anything else is an exact match. All
                                            // comparisons are case-sensitive. With the value "Deur
                                            // 930", both "Deur*" and "*930" match, but "deur*"
                                            // does not.
                                            if (stringinformule.StartsWith("*") && stringinformule.EndsWith("*"))
                                            {
                                                stringinformule = stringinformule.Remove(0, 1);
                                                stringinformule = stringinformule.Remove(stringinformule.Length - 1);
                                                comp = value.Contains(stringinformule);
                                            }
                                            else if (stringinformule.StartsWith("*"))
                                            {
                                                stringinformule = stringinformule.Remove(0, 1);
                                                comp = value.EndsWith(stringinformule);
                                            }
                                            else if (stringinformule.EndsWith("*"))
                                            {
                                                stringinformule = stringinformule.Remove(stringinformule.Length - 1);
                                                comp = value.StartsWith(stringinformule);
                                            }
                                            else
                                            {
                                                comp = value == stringinformule;
                                            }

                                            // With an assigned value, a match gives that value
                                            // and a miss gives "0". Without
                                            // one, the result is the text "true" or "false" typed
                                            // as Logisch.
                                            if (comp)
                                            {
                                                value = "true";
                                                if (!string.IsNullOrEmpty(toegewezenwaarde))
                                                {
                                                    value = toegewezenwaarde.ToString();
                                                    eigenschap = new EigenschapDh("internal_logisch", "Onbekend", value, "");

                                                }
                                                else
                                                {
                                                    eigenschap = new EigenschapDh("internal_logisch", "Logisch", value, "");
                                                }
                                            }
                                            else
                                            {
                                                value = "false";
                                                if (!string.IsNullOrEmpty(toegewezenwaarde))
                                                {
                                                    value = "0";
                                                    eigenschap = new EigenschapDh("internal_logisch", "Onbekend", value, "");
                                                }
                                                else
                                                {
                                                    eigenschap = new EigenschapDh("internal_logisch", "Logisch", value, "");
                                                }
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            string s = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        formule = formule.Trim();

                        EParameterValues returnVal = EParameterValues.EPNone;
                        object result = null;
                        // Text equal to m_CurrentInputString is used as it is, without calling
                        // GetParameterValueEx.
                        if (formule.Equals(m_CurrentInputString))
                        {
                            result = formule;
                        }
                        else
                        {
                            returnVal = GetParameterValueEx(formule, out result, out eigenschap, conversieEenheid);
                        }
                        // A property value of type int is prefixed with "i", so 12 becomes "i12".
                        // Doubles and other types are written with ToString, which for doubles
                        // depends on the culture. Numeric results get no prefix.
                        if (returnVal == EParameterValues.EPBCBEigenschap)
                        {
                            Type ty = result.GetType();
                            if (ty.Equals(typeof(int)))
                            {
                                int i = (int)result;
                                value = "i" + i.ToString().Trim();
                            }
                            else if (ty.Equals(typeof(double)))
                            {
                                double dbl = (double)result;
                                value = dbl.ToString().Trim();
                            }
                            else
                            {
                                value = result.ToString().Trim();
                            }

                        }
                        else if (returnVal == EParameterValues.EPNumeriek)
                        {
                            Type ty = result.GetType();
                            if (ty.Equals(typeof(int)))
                            {
                                value = ((int)result).ToString().Trim();
                            }
                            else if (ty.Equals(typeof(double)))
                            {
                                value = ((double)result).ToString().Trim();
                            }
                            else
                            {
                                value = result.ToString().Trim();
                            }

                        }
                        else if (returnVal == EParameterValues.EPInteger && formule.Length > 1)
                        {
                            value = formule.Remove(0, 1);
                            eigenschap = new EigenschapDh("internal_integer_eig", value, "st");
                        }
                        else
                        {
                            value = formule;
                        }
                        // When there is no property yet, a unit is split off the value. A bare
                        // number without a unit gets "mm" appended, so "930" becomes "930mm"
                        // before the unit is read again. double.TryParse uses the current culture.
                        if (eigenschap == null)
                        {
                            string NL = value;
                            string lEenheid = EigenschapDh.GetEenheidVanWaarde(ref value);
                            double d;
                            if (NL.Equals(value) && string.IsNullOrEmpty(lEenheid) && double.TryParse(value, out d))
                            {
                                value += "mm";
                                lEenheid = EigenschapDh.GetEenheidVanWaarde(ref value);
                            }
                            eigenschap = new EigenschapDh("internal_generieke_eig", value, lEenheid);
                        }
                    }
                }
            }
            return ok;
        }
        /// <summary>
        /// Returns the parenthesised parts of input, or null when input is empty or has no '('. An
        /// unknown methodiek gives an empty list. Mode 1 keeps top-level groups whole, mode 2
        /// splits on every parenthesis, and mode 3 uses a lazy regular expression.
        /// </summary>
        private List<string> GetPartsBetweenHaakjes(string input, int methodiek = 1)
        {
            List<string> contents = null;
            if (string.IsNullOrEmpty(input) || !input.Contains('('))
            {
                return contents;
            }
            contents = new List<string>();
            if (methodiek == 1)
            {
                bool countHook = false;
                int hookcount = 0;
                int startindex = 0;
                // Mode 1 example: "if(a,(b),c)" yields one part, "a,(b),c". A ')' before any '('
                // is ignored, and an unclosed group yields nothing. A group with fewer than two
                // characters inside, such as "(a)", is skipped.
                for (int i = 0; i < input.Length; i++)
                {
                    if (input[i] == '(')
                    {
                        hookcount++;
                        if (!countHook)
                        {
                            startindex = i;
                        }
                        countHook = true;
                    }
                    else if (input[i] == ')' & countHook)
                    {
                        hookcount--;
                    }

                    if (countHook && hookcount == 0)//gevonden einde van groep
                    {
                        if (startindex + 1 < i - 1)//start niet aan niemendsland
                        {
                            string part = input.Substring(startindex + 1, i - 1 - startindex);//is wat er tussenhaakjes staat.
                            contents.Add(part);
                        }
                        countHook = false;//begin met tellen voorbij de ")"
                    }

                }
            }
            else if (methodiek == 2)
            {
                // In mode 2, the odd items of the split lie directly inside a parenthesis pair, so
                // "a(b)c(d)" gives "b" and "d". Nesting is not followed, so "(a(b))" gives only
                // "a". Items are trimmed, and empty ones are dropped.
                string[] testArray = input.Split('(', ')');
                for (int i = 1; i < testArray.Length; i += 2)
                {
                    string teken1 = testArray[i];
                    teken1 = teken1.Trim();
                    if (!string.IsNullOrEmpty(teken1))
                    {
                        contents.Add(teken1);
                    }
                }
            }
            else if (methodiek == 3)
            {
                //regular expression

                string pattern = @"\(.*?\)";
                // In mode 3, each match runs from a "(" to the nearest ")", so "f(a)(b)" gives "a"
                // and "b". The closing ")" is kept when input ends in "))".
                foreach (Match match in Regex.Matches(input, pattern))
                {
                    string teken1 = match.Groups[0].Value;
                    if (!string.IsNullOrEmpty(teken1) && teken1.Length > 2)
                    {
                        if (teken1.StartsWith("("))
                        {
                            teken1 = teken1.Remove(0, 1);
                        }
                        if (teken1.EndsWith(")") && !input.EndsWith("))"))
                        {
                            teken1 = teken1.Remove(teken1.Length - 1, 1);
                        }
                        contents.Add(teken1);
                    }
                }


            }
            return contents;
        }
        /// <summary>
        /// Repeatedly unwraps a formula that is fully wrapped in parentheses. When no group is
        /// found, the loop ends.
        /// </summary>
        private string FormuleZonderDubbelGenesteHaakjes(string formule)
        {
            // Only the first top-level group is kept on each pass. For example, "((a,b))" becomes
            // "(a,b)" and then "a,b", while "(ab)+(cd)" becomes "ab". "(a)" stays as it is because
            // mode 1 skips one-character groups.
            string returnstring = formule.Trim();
            bool startswithHaken;
            do
            {
                startswithHaken = (!string.IsNullOrEmpty(returnstring) && returnstring.Length > 2 && returnstring.StartsWith("(") && returnstring.EndsWith(")"));
                if (startswithHaken)
                {
                    List<string> items = GetPartsBetweenHaakjes(returnstring);
                    if (items != null && items.Count > 0)
                    {
                        returnstring = items.First();
                    }
                    else
                    {
                        startswithHaken = false;
                    }
                }
            }
            while (startswithHaken);

            return returnstring;
        }
        /// <summary>
        /// Splits "if(condition,true,false)" into its three parts, and the text must start with
        /// lowercase "if(". Example: "if(a&gt;1, x, y)" gives "a&gt;1", "x" and "y". More or fewer
        /// than three comma parts, such as when a value contains a comma, gives false.
        /// </summary>
        private bool GetIfFormulaParts(string formule, out string condition, out string truevalue, out string falsevalue)
        {
            bool returnvalue = false;
            condition = string.Empty;
            truevalue = string.Empty;
            falsevalue = string.Empty;

            if (!string.IsNullOrEmpty(formule))
            {
                if (formule.StartsWith("if("))
                {
                    List<string> items = GetPartsBetweenHaakjes(formule);
                    if (items != null && items.Count > 0)
                    {
                        string itemnul = items[0].Trim();
                        itemnul = FormuleZonderDubbelGenesteHaakjes(itemnul);

                        // Nested parentheses are resolved first. An inner "if(...)" is evaluated
                        // by ProcessIfStatement and substituted, and the rebuilt if-text is split
                        // again by a recursive call. Any other group is replaced by its
                        // GetParameterValueEx result.
                        if (!itemnul.Contains("("))
                        {
                            string[] parts = itemnul.Split(new char[] { ',' });
                            if (parts != null && parts.Count() == 3)
                            {
                                condition = parts[0].Trim();
                                truevalue = parts[1].Trim();
                                falsevalue = parts[2].Trim();
                                returnvalue = true;
                            }
                            else
                            {
                                return returnvalue;
                            }

                        }
                        else
                        {
                            List<string> subitems = GetPartsBetweenHaakjes(itemnul);
                            if (subitems != null && subitems.Count > 0)
                            {

                                foreach (string subitem in subitems)
                                {
                                    string subitemzonder = FormuleZonderDubbelGenesteHaakjes(subitem);
                                    string ifAanroep = "if(" + subitemzonder + ")";
                                    string resultaat = string.Empty;
                                    if (itemnul.Contains(ifAanroep))
                                    {
                                        resultaat = ProcessIfStatement(ifAanroep);
                                        if (!string.IsNullOrEmpty(resultaat))
                                        {
                                            itemnul = itemnul.Replace(ifAanroep, resultaat);
                                            ifAanroep = "if(" + itemnul + ")";

                                            // The outcome of the recursive call on the rebuilt
                                            // text sets the result, and later subitems can
                                            // overwrite it.
                                            returnvalue = GetIfFormulaParts(ifAanroep, out condition, out truevalue, out falsevalue);
                                        }
                                    }
                                    else
                                    {
                                        // In this branch only itemnul is rewritten and the result
                                        // is marked true. The out parts stay as an earlier
                                        // recursive call set them, or stay empty.
                                        object result;
                                        EigenschapDh eigenschap;

                                        GetParameterValueEx(subitemzonder, out result, out eigenschap, false);
                                        resultaat = result.ToString();
                                        if (!string.IsNullOrEmpty(resultaat))
                                        {
                                            itemnul = itemnul.Replace(subitem, resultaat);
                                            returnvalue = true;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

            }
            return returnvalue;
        }
        #endregion
    }

}
