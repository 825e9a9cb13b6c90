using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;
using AlroVik;
using RevitDBBImport.Properties;
using DhRevitDBBCommon;
using Autodesk.Revit.DB;
using DhAppDhInfoLos;
using Autodesk.Revit.Attributes;
using DhRevitDBBCommon.Family;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitDBBCommon.Materialen;
using SharedParameters;
using FamilyBeheer;
using DhRevitAlgemeen;
using DhBerichtenService;


namespace RevitDBBImport
{
    public partial class converteer
    {
        #region Ifc

        /// <summary>
        /// Het ifcpredefinedType van het element
        /// bepaald het mogeijke ifcclass waartoe deze behoort
        /// </summary>
        /// <param name="ifcclass"></param>
        /// <param name="omschrijving"></param>
        /// <returns></returns>
        private string GeefIFCPredefinedTypeVanOmschrijving(ref string ifcclass, string omschrijving)
        {
            // Resolves the predefined type for a description and may replace ifcclass, through the
            // ref parameter, with a more specific class. Results are cached in m_ifcclass,
            // m_ifcpredefinedtype and m_ifcomschrijving, so call order matters. While
            // m_ifcpredefinedtype holds a value, every call returns that value whatever
            // description is passed. An empty class or description returns empty before the cache
            // is consulted.
            string predefinedtype = string.Empty;
            if (string.IsNullOrEmpty(ifcclass))
                return string.Empty;
            if (string.IsNullOrEmpty(omschrijving))
                return string.Empty;
            // A cached class takes precedence over the class the caller passes, even when the
            // caller passes a different one.
            if (!string.IsNullOrEmpty(m_ifcclass))
                ifcclass = m_ifcclass;
            if (!string.IsNullOrEmpty(m_ifcpredefinedtype))
            {
                predefinedtype = m_ifcpredefinedtype;
                return predefinedtype;
            }
            else
            {
                string nieuwifcclass = string.Empty;

                // This branch is reached only when no predefined type is cached, so predefinedtype
                // is empty here and the branch can only refine the class for a description seen
                // before. The stored description is lowercased at the end of this method, so the
                // equality holds only for a description that is passed in lowercase.
                if (
                       !string.IsNullOrEmpty(m_ifcomschrijving)
                    && omschrijving == m_ifcomschrijving
                    && !string.IsNullOrEmpty(ifcclass)
                   )
                {
                    predefinedtype = m_ifcpredefinedtype;
                    nieuwifcclass = CommonIfcClassForIFCPredefinedTypes(ifcclass, predefinedtype, omschrijving);
                    if (!string.IsNullOrEmpty(nieuwifcclass) && nieuwifcclass != ifcclass)
                    {
                        m_ifcclass = nieuwifcclass;
                        ifcclass = m_ifcclass;
                    }
                    return predefinedtype;
                }

                // The description is lowercased so it can be matched against the mapping keywords,
                // which LeesIFCPredefinedTypes stores in lowercase.
                omschrijving = omschrijving.ToLower();

                // nieuwifcclass is always empty at this point, so the common class is always
                // computed. That call also loads the mappings that the next line checks.
                if (string.IsNullOrEmpty(nieuwifcclass))
                    nieuwifcclass = CommonIfcClassForIFCPredefinedTypes(ifcclass, predefinedtype, omschrijving);
                if (m_IFCPredefinedTypeMappings == null || m_IFCPredefinedTypeMappings.Count == 0)
                    return string.Empty;

                bool ok = false;
                // Mapping blocks are keyed by upper-case class name, so "IfcSwitchingDeviceType"
                // is looked up as "IFCSWITCHINGDEVICETYPE".
                string zoekifcclass = nieuwifcclass.ToUpper();

                if (
                       m_IFCPredefinedTypeMappings.ContainsKey(zoekifcclass)
                    && m_IFCPredefinedTypeMappings.TryGetValue(zoekifcclass, out var mappings)
                    && mappings != null
                    && mappings.Count > 0
                   )
                {
                    // The first keyword that occurs as a substring of the description and has a
                    // non-empty value wins, in the dictionary's enumeration order. Example: class
                    // "IfcFlowController" with description "Dimmer 300W" becomes "dimmer 300w",
                    // and the common class becomes IfcSwitchingDeviceType. If that block holds a
                    // keyword "dimmer", its value becomes the predefined type and ifcclass
                    // switches to the common class.
                    foreach (string key in mappings.Keys)
                    {
                        if (omschrijving.Contains(key))
                        {
                            ok = mappings.TryGetValue(key, out var waarde);
                            if (ok && !string.IsNullOrEmpty(waarde))
                            {
                                predefinedtype = waarde;
                                ifcclass = nieuwifcclass;
                                break;
                            }
                        }
                    }
                }
                // Class and type are cached only when a keyword was found. The description is
                // remembered even on a miss, so a later call with the same lowercase description
                // takes the branch above.
                if (ok)
                {
                    m_ifcclass = ifcclass;
                    m_ifcpredefinedtype = predefinedtype;
                }
                m_ifcomschrijving = omschrijving;
            }
            // Keeps the caller's class and the cached class in step. The first resolved class is
            // stored, and after that the stored class overrides whatever the caller passes.
            if (string.IsNullOrEmpty(m_ifcclass))
                m_ifcclass = ifcclass;
            else
            if (m_ifcclass != ifcclass)
                ifcclass = m_ifcclass;
            return predefinedtype;
        }
        /// <summary>
        /// uit alle mappings wordt de common ifcclass opgezocht bij de ifcclass en indien aanwezig
        /// bij de predefinedtype
        /// Het predefinedtype speelt een ROL bij het bepalen van de ifcclass
        /// indien in de omschrijving een andere omschrijving voorkomt die niet bekend is bij de 
        /// goede ifcclass
        /// </summary>
        /// <param name="ifcclass"></param>
        /// <param name="predefinedtype"></param>
        /// <param name="oms"></param>
        /// <returns></returns>
        private string CommonIfcClassForIFCPredefinedTypes(string ifcclass, string predefinedtype, string oms)
        {
            // Chooses a more specific IFC type class for generic classes by substring tests on the
            // class and the description. ifcclass must not be null, since it is upper-cased.
            // Returns empty only when no mappings could be loaded.
            LeesIFCPredefinedTypes();
            if (m_IFCPredefinedTypeMappings == null || m_IFCPredefinedTypeMappings.Count == 0)
                return string.Empty;
            // Without a description, the predefined type itself is used as the search text.
            if (string.IsNullOrEmpty(oms))
                oms = predefinedtype;
            oms = oms.ToLower();
            string commonifcclass = ifcclass;
            string zoekifcclass = ifcclass.ToUpper();
            // The tests run in order and the first match wins. Furnishing elements and furniture
            // map to IfcFurnitureType regardless of the description. Flow treatment devices and
            // flow terminals switch class only when the description contains a keyword known for
            // the target class. Flow controllers switch on "schakelaar" or "dimmer" before
            // "sensor" or "melder", so a description containing both "dimmer" and "sensor" becomes
            // IfcSwitchingDeviceType.
            if (zoekifcclass.Contains("FURNISHINGELEMENT") || zoekifcclass.Contains("FURNITURE"))
            {
                commonifcclass = "IfcFurnitureType";
            }
            else if (zoekifcclass.Contains("FLOWTREATMENTDEVICE") && OmschrijvingKomtVoorAlsIFCClass("IfcElectricApplianceType", oms))
            {
                commonifcclass = "IfcElectricApplianceType";
            }
            else if (zoekifcclass.Contains("FLOWTERMINAL") && OmschrijvingKomtVoorAlsIFCClass("IfcSanitaryTerminalType", oms))
            {
                commonifcclass = "IfcSanitaryTerminalType";
            }
            else if (zoekifcclass.Contains("FLOWCONTROLLER") && (oms.Contains("schakelaar") || oms.Contains("dimmer")))
            {
                commonifcclass = "IfcSwitchingDeviceType";
            }
            else if (zoekifcclass.Contains("FLOWCONTROLLER") && (oms.Contains("sensor") || oms.Contains("melder")))
            {
                commonifcclass = "IfcSensorType";
            }

            // Every name returned ends in "Type". A name without it, such as "IfcWall", becomes
            // "IfcWallType" and is passed to GeefIfcClassCorrect. The fixed classes above already
            // end in "Type" and skip that step.
            if (!commonifcclass.ToUpper().EndsWith("TYPE"))
            {
                commonifcclass += "Type";
                commonifcclass = GeefIfcClassCorrect(commonifcclass, false);
            }
            return commonifcclass;
        }
        /// <summary>
        /// controle bestaat het woord/de term als key in de mappinglijst
        /// </summary>
        /// <param name="zoekifcclass"></param>
        /// <param name="omschrijving"></param>
        /// <returns></returns>
        private bool OmschrijvingKomtVoorAlsIFCClass(string zoekifcclass, string omschrijving)
        {
            // Returns true when any keyword listed under zoekifcclass occurs in the description.
            // Keywords are stored in lowercase and the description is lowercased, so the test
            // ignores case. An unknown class or an empty mapping list gives false.
            bool bw = false;
            LeesIFCPredefinedTypes();
            if (m_IFCPredefinedTypeMappings == null || m_IFCPredefinedTypeMappings.Count == 0)
                return false;
            string key = zoekifcclass.ToUpper();
            omschrijving = omschrijving.ToLower();
            if (
                m_IFCPredefinedTypeMappings.TryGetValue(key, out var mappings)
                && mappings != null
                && mappings.Count > 0
               )
            {
                foreach (string mkey in mappings.Keys)
                {
                    if (omschrijving.Contains(mkey))
                    {
                        bw = true;
                        break;
                    }
                }
            }
            return bw;
        }
        private void LeesIFC4Entities()
        {
            // The list is loaded once: a filled dictionary returns at once. If the file could not
            // be read, the dictionary stays empty and the next call reads it again.
            if (m_IFC4Entities != null && m_IFC4Entities.Count > 0)
                return;
            m_IFC4Entities = new Dictionary<string, string>();
            // The reader comes from GetStreamReaderMappinglijst; a null reader leaves the list
            // empty.
            StreamReader str = GetStreamReaderMappinglijst("IFC4Entities.txt");
            if (str != null)
            {
                while (!str.EndOfStream)
                {
                    string regel = str.ReadLine();
                    regel = regel.Trim();
                    // Blank lines and lines starting with "//" are skipped. The upper-case name is
                    // the key and the original spelling the value, so lookups ignore case. For a
                    // duplicate name the first line wins.
                    if (!string.IsNullOrEmpty(regel) && !regel.StartsWith("//"))
                    {
                        string key = regel.ToUpper();
                        if (!m_IFC4Entities.ContainsKey(key))
                            m_IFC4Entities.Add(key, regel);
                    }
                }
            }
        }
        private void LeesIFC4EntityTypes()
        {
            // Uses the same lazy loading as LeesIFC4Entities, for lines of the form number;name.
            if (m_IFC4EntityTypes != null && m_IFC4EntityTypes.Count > 0)
                return;
            m_IFC4EntityTypes = new Dictionary<string, int>();
            StreamReader str = GetStreamReaderMappinglijst("IFC4EntityTypes.txt");
            if (str != null)
            {
                while (!str.EndOfStream)
                {
                    string regel = str.ReadLine();
                    regel = regel.Trim();
                    if (!string.IsNullOrEmpty(regel) && !regel.StartsWith("//"))
                    {
                        if (!string.IsNullOrEmpty(regel) && regel.Contains(";"))
                        {
                            string[] array = regel.Split(';');
                            if (array.Count() >= 2)
                            {
                                // The second field is the key, taken as written and therefore
                                // case-sensitive. The value is the first field minus 2, so
                                // "57;IfcWallType" stores 55 under "IfcWallType". Lines whose
                                // first field is not an integer, and later duplicates of a name,
                                // are skipped.
                                if (!m_IFC4EntityTypes.ContainsKey(array[1]) && int.TryParse(array[0], out int getal))
                                    m_IFC4EntityTypes.Add(array[1], getal - 2);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// alle zoekwoorden voor een bepaalde IfcEntity en de andere kant de IfcPredefinedType van
        /// die bepaalde IfcEntity
        /// De indexen van de records voldoen aan dat van de hoofd lijst mappinglijst_ifc.txt
        /// </summary>
        private void LeesIFCPredefinedTypes()
        {
            // Uses the same lazy loading as the other lists. The file is read as blocks. A line
            // without ';' names a class and starts a new block. Each "keyword;TYPE" line after it
            // adds the lowercased keyword and the uppercased type to that block.
            if (m_IFCPredefinedTypeMappings != null && m_IFCPredefinedTypeMappings.Count > 0)
                return;
            m_IFCPredefinedTypeMappings = new Dictionary<string, Dictionary<string, string>>();
            StreamReader str = GetStreamReaderMappinglijst("mappinglijst_ifcpredefinedtypes.txt");
            if (str != null)
            {
                string ifcclass = string.Empty;
                Dictionary<string, string> mappings = new Dictionary<string, string>();
                while (!str.EndOfStream)
                {
                    string reg = str.ReadLine();
                    // The "//" test runs before trimming, so only lines with "//" in the first
                    // column count as comments.
                    if (!string.IsNullOrEmpty(reg) && !reg.StartsWith("//"))
                    {
                        reg = reg.Trim();
                        if (!string.IsNullOrEmpty(reg))
                        {
                            if (!reg.Contains(";"))
                            {
                                // A block is stored under its upper-case class name when the next
                                // class line arrives. Blocks without entries are dropped, a
                                // repeated class keeps its first block, and entries before the
                                // first class line are discarded. Example:
                                // "IfcSanitaryTerminalType" followed by "wastafel;WashHandBasin"
                                // stores ["IFCSANITARYTERMINALTYPE"]["wastafel"] =
                                // "WASHHANDBASIN".
                                if (!string.IsNullOrEmpty(ifcclass) && mappings.Count > 0)
                                {
                                    ifcclass = ifcclass.ToUpper();
                                    if (!m_IFCPredefinedTypeMappings.ContainsKey(ifcclass))
                                        m_IFCPredefinedTypeMappings.Add(ifcclass, mappings);
                                }
                                ifcclass = reg;
                                mappings = new Dictionary<string, string>();
                            }
                            else
                            {
                                string[] array = reg.Split(';');
                                if (array.Count() >= 2 && !mappings.ContainsKey(array[0]))
                                    mappings.Add(array[0].ToLower(), array[1].ToUpper());
                            }
                        }
                    }
                }
                // The last block has no class line after it, so it is stored here after the loop
                // ends.
                if (!string.IsNullOrEmpty(ifcclass) && mappings.Count > 0)
                {
                    ifcclass = ifcclass.ToUpper();
                    if (!m_IFCPredefinedTypeMappings.ContainsKey(ifcclass))
                        m_IFCPredefinedTypeMappings.Add(ifcclass, mappings);
                }
            }
        }
        /// <summary>
        /// Zet de waarde van IFCPredefinedType in de BCBEigenschappen,
        /// die later worden doorgezet in de gegevens voor de family
        /// wanneer ook het predifinedType in de familynaam wordt opgenomen
        /// dan heeft dit consequenties
        /// </summary>
        /// <param name="waarde"></param>
        /// <returns></returns>
        public bool ZetIFCClassType(string waarde)
        {
            // Replaces the "IFCPredefinedType" entry in BCBEigenschappen with a new text property
            // holding this value. An empty value changes nothing and returns false. Only the first
            // existing entry with that name is removed. The result confirms that such an entry is
            // present afterwards.
            if (string.IsNullOrEmpty(waarde))
                return false;

            var c = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "IFCPredefinedType").FirstOrDefault();

            if (c != null)
            {
                BCBEigenschappen.Eigenschappen.Remove(c);
                c.Waarde = waarde;
            }
            // A new object is always added at the end of the list, so the property's position in
            // the list changes.
            c = new EigenschapDh("IFCPredefinedType", "Onbekend", waarde, "", false, ParameterSoort.Tekst, false);
            BCBEigenschappen.Eigenschappen.Add(c);
            c = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "IFCPredefinedType").FirstOrDefault();
            if (c != null)
                return true;
            return false;
        }
        #endregion

        public string bepaalVormMetSymboolSjabloon(ref DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze hostingwijze)
        {
            // The caller's hosting choice is passed on by reference to aboutToLoadMainTemplate,
            // together with the "Electrical Fixtures" category.
            string stylesjabloon = @"BCB Electra Wand gekoppeld.rft";
            return aboutToLoadMainTemplate(stylesjabloon, "Electrical Fixtures", ref hostingwijze);
        }
        public string bepaalSymboolSjabloon(ref DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze hostingwijze)
        {
            string stylesjablooen = "BCB Algemene Annotatie.rft";
            // Annotation symbols always load as free placement; the caller's choice is overwritten
            // before the template call.
            hostingwijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vrijplaatsing;
            return aboutToLoadMainTemplate(stylesjablooen, "RVTSYMBOL", ref hostingwijze);
        }




        /// <summary>
        /// Wordt gebruikt als de Family wordt aangemaakt vanuit het dialoog: dialoog_mapping_family
        /// bij het ophalen van een voorstel wanneer een "onbekend" ontwerp wordt opgehaald.
        /// Bestaat geen mapping dan is het "defaultfamilyName" hiertoe aanleiding
        /// </summary>
        /// <param name="family"></param>
        /// <param name="omschrijving"></param>
        /// <param name="hosting"></param>
        /// <param name="NlSfb"></param>
        /// <param name="toeleverancier"></param>
        /// <returns></returns>
        private string GeeftStandaardFamilyNaam(Family family, string omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze hosting = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vrijplaatsing, string NlSfb = "00", string toeleverancier = "gen")
        {
            // Builds the standard family name from the description, the category abbreviation, the
            // placement layer of Bericht and the supplier, then renames the family to it. A null
            // family returns empty.
            if (family == null)
                return string.Empty;
            string fam = family.Name;
            string famcategorie = ZenneZo.CategorieMappingProvider.GeefCategorieNLRSAfkorting(family.FamilyCategory.Name);
            // An underscore is added only in front of a non-empty abbreviation, so an unmapped
            // category adds nothing to the name.
            if (!string.IsNullOrEmpty(famcategorie))
                famcategorie = "_" + famcategorie;
            FamilyNameOpbouw naamopbouw = new FamilyNameOpbouw
            {
                Analyseer = false,
                HostedWijze = hosting,
                FamilyName = omschrijving,
                Fabrikant = toeleverancier,
                NlSfbCode = Bericht.PlaatsingsLaag,
                FamilyCategory = famcategorie
            };
            // A freely placed family in a category that cannot be hosted gets no hosting code in
            // its name.
            if (hosting == DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vrijplaatsing && !CategoryKanHostedZijn(DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.NieuwPlaatsen, famcategorie))
                naamopbouw.HostedWijzeCode = string.Empty;
            naamopbouw.HerbouwFamilyName(false, true);
            // fam takes the built name before the rename, so the built name is returned even when
            // renaming the family throws. The exception is discarded.
            try
            {
                fam = naamopbouw.FamilyName;
                family.Name = naamopbouw.FamilyName;
            }
            catch (Exception exc)
            {
                string s = exc.Message;
            }
            return fam;
        }
        public string GeefLijnvormigSjabloon(string VoorstelSjabloon = "BCB Ligger")
        {
            // Chooses the template for a line-shaped family. Names starting with "BCB Algemeen
            // Model Lijnvormig HoekVerdraaiing" load as sweeps (RVTSWEEP) and all others load as
            // beams (RVTBEAM), both as free placement.
            string stylesjabloon = VoorstelSjabloon;
            // Any "BCB Algemeen Model Lijnvormig" proposal becomes the "HoekVerdraaiing Verstek"
            // variant, which then counts as a sweep below.
            if (VoorstelSjabloon.StartsWith("BCB Algemeen Model Lijnvormig"))
                stylesjabloon = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek";

            bool tussen = false;
            if (FamilySjabloonNaam.StartsWith("BCB Algemeen Model Lijnvormig HoekVerdraaiing"))
                tussen = true;
            else
            if (stylesjabloon.StartsWith("BCB Algemeen Model Lijnvormig HoekVerdraaiing"))
                tussen = true;
            // If the current FamilySjabloonNaam is already a HoekVerdraaiing template but the
            // proposal is not, the current template name is kept.
            if (tussen)
            {
                if (!stylesjabloon.StartsWith("BCB Algemeen Model Lijnvormig HoekVerdraaiing"))
                    stylesjabloon = FamilySjabloonNaam;
                var hostingwijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vrijplaatsing;
                return aboutToLoadMainTemplate(stylesjabloon + ".rft", "RVTSWEEP", ref hostingwijze);
            }
            else
            {
                // Proposals containing "BCB Algemeen Model" or "BCB Casework-Keukenblok" get a
                // fixed template. All other proposals get a material suffix, so the default "BCB
                // Ligger" with a steel element becomes "BCB Ligger-Staal.rft".
                if (VoorstelSjabloon.IndexOf("BCB Algemeen Model") >= 0)
                {
                    stylesjabloon = "BCB Ligger-Algemeen";
                }
                else
                if (VoorstelSjabloon.IndexOf("BCB Casework-Keukenblok") >= 0)
                {
                    stylesjabloon = "BCB Casework-Keukenblok";
                }
                else
                {
                    var grondstoffendb = new DhGrondstoffenDbInfo();
                    var model3d = Bericht.Inhoud.Container.Model3D;
                    HashSet<Guid> materiaaldefId = new HashSet<Guid>();
                    string materiaalDef = "";
                    // Collects each distinct non-empty material id of the solid elements in the
                    // message's 3D model.
                    for (int i = 0; i < model3d.Count; i++)
                    {
                        DhGeMassiefElement m = model3d[i] as DhGeMassiefElement;
                        if (m != null && m.MateriaalId.Id != Guid.Empty)
                            materiaaldefId.Add(m.MateriaalId.Id);

                    }
                    // Each recognised material overwrites the suffix, mLiggerMateraalId and
                    // m_MateriaalOmschrijving. With several recognised materials, the last one in
                    // the set's enumeration order decides. Unrecognised AlfaNr values leave all
                    // three unchanged.
                    foreach (var matid in materiaaldefId)
                    {
                        var grondstof = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, matid);
                        if (grondstof != null)
                        {
                            switch (grondstof.AlfaNr)
                            {
                                case 1: //"Staal":
                                case 14: // "Roestvast Staal":
                                case 29: //"ALUMINIUM":

                                    materiaalDef = "-Staal";
                                    mLiggerMateraalId = matid;
                                    m_MateriaalOmschrijving = grondstof.Omschrijving;
                                    break;
                                case 4: // "Beton"
                                    materiaalDef = "-Beton";
                                    mLiggerMateraalId = matid;
                                    m_MateriaalOmschrijving = grondstof.Omschrijving;
                                    break;
                                case 22: //"PREFAB Beton":
                                    materiaalDef = "-Prefab Beton";
                                    mLiggerMateraalId = matid;
                                    m_MateriaalOmschrijving = grondstof.Omschrijving;
                                    break;
                                case 12: //"Hardhout":
                                case 13: //"Naaldhout":
                                    materiaalDef = "-Hout";
                                    mLiggerMateraalId = matid;
                                    m_MateriaalOmschrijving = grondstof.Omschrijving;
                                    break;
                            }

                        }
                    }
                    // Concrete becomes prefab concrete when a "prefab" property parses as true. A
                    // value that does not parse counts as false.
                    if (materiaalDef == "-Beton")
                    {
                        var c = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "prefab");
                        if (c.Count() > 0)
                        {
                            bool prefab;
                            bool.TryParse(c.First().Waarde.ToString(), out prefab);
                            if (prefab)
                                materiaalDef = "-Prefab Beton";
                        }
                    }

                    if (Bericht != null)
                    {
                        // A "latei" keynote forces the general template, while the material id and
                        // description recorded above stay set.
                        if (Bericht.KeyNote == "latei")
                            materiaalDef = "-Algemeen";
                    }

                    if (materiaalDef == "")
                        materiaalDef = "-Algemeen";

                    stylesjabloon += materiaalDef;
                }

                var hostingwijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vrijplaatsing;
                return aboutToLoadMainTemplate(stylesjabloon + ".rft", "RVTBEAM", ref hostingwijze);
            }
        }
        public bool WijzigFamProfileNaam(Document famDocument, FamilySymbol profileSymbol, ref int tel, string newFamName, string newFamTypeName = "")
        {
            // This runs even when no rename follows, so tel, the sequence number for unique
            // profile names, is always advanced by GeefFamilyNaamProfile.
            var intelNaam = GeefFamilyNaamProfile(famDocument, ref tel, newFamName);

            string originFamName = profileSymbol.Family.Name;
            // A transaction is opened only when the family name or the type name differs.
            // Otherwise the method returns true without touching the document. An empty
            // newFamTypeName differs from any non-empty type name, so it always leads into the
            // transaction.
            if (originFamName != intelNaam || profileSymbol.Name != newFamTypeName)
            {
                using (Transaction trans = new Transaction(famDocument))
                {
                    // Exceptions from either rename are swallowed and the transaction is still
                    // committed. The result only reports whether the commit succeeded, as stored
                    // in the shared stat field.
                    if (originFamName != intelNaam)
                    {
                        stat = trans.Start("BCB: Wijzig profielnaam");
                        try
                        {
                            profileSymbol.Family.Name = intelNaam;
                        }
                        catch (Exception exc)
                        {
                            string s = exc.Message;
                        }
                    }
                    // Starts the transaction when only the type name has to change.
                    if (!trans.HasStarted())
                        stat = trans.Start("BCB: Wijzig profielnaam");
                    try
                    {
                        // Without a type name the family name argument is used, after
                        // VerwijderVerbodenKarakters replaces forbidden characters with '_'.
                        if (string.IsNullOrEmpty(newFamTypeName))
                            newFamTypeName = newFamName;
                        if (!string.IsNullOrEmpty(newFamTypeName))
                        {
                            newFamTypeName = ZenneZo.Utils.VerwijderVerbodenKarakters(newFamTypeName, '_');
                            if (profileSymbol.Name != newFamTypeName)
                                profileSymbol.Name = newFamTypeName;
                        }

                    }
                    catch (Exception exc)
                    {
                        string s = exc.Message;
                    }
                    if (trans.HasStarted())
                        stat = trans.Commit();
                    return stat == TransactionStatus.Committed;
                }
            }
            return true;
        }
        #region Bepalen family en sjabloonnaam


        public string GeefFamilyNaamWallSweep(string omschrijving,  ref FamilyNameOpbouw famname)
        {
            string naam = string.Empty;
            // Like the other GeefFamilyNaam methods, returns empty and leaves famname untouched
            // while the shared FamilynameOpbouw is null or not Ok(). The famname passed by ref is
            // reused across calls, so its settings build up from call to call.
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                //bij een eerste aanroep is famnaam een null ref...
                if (famname == null)
                    famname = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand);
                // The new builder is created with Wand, which GeefNewFamilyNaamOpbouw treats as
                // keeping the copied hosting; hosting is set to Muursweep below.
                famname.CategoryCode = "_WAS";
                // Codes 00, 01, 20 and 21 become 41, and 22 becomes 42; other codes are kept. A
                // builder starting at "21" ends at "41", and a repeated call leaves "41" as it is.
                if (famname.NlSfbCode == "00" || famname.NlSfbCode == "01" || famname.NlSfbCode == "20" || famname.NlSfbCode == "21")
                    famname.NlSfbCode = "41";
                else
                if (famname.NlSfbCode == "22")
                    famname.NlSfbCode = "42";

                famname.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Muursweep;
                naam = famname.HerbouwFamilyName(false, true);
            }
            return naam;
        }



        public string GeefFamilyNaamSlabEdge(string omschrijving, ref FamilyNameOpbouw famname)
        {
            string naam = string.Empty;
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                //bij een eerste aanroep is famnaam een null ref...
                if (famname == null)
                    famname = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand);
                // Slab edges always get category "_SLE", code 23 and Vloer hosting, whatever the
                // builder held before.
                famname.CategoryCode = "_SLE";
                famname.NlSfbCode = "23";


            famname.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Vloer;
                naam = famname.HerbouwFamilyName(false, true);
            }
            return naam;
        }

        public string GeefFamilyNaamRoofGutter(string omschrijving, ref FamilyNameOpbouw famname)
        {
            string naam = string.Empty;
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                //bij een eerste aanroep is famnaam een null ref...
                if (famname == null)
                    famname = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand);
                // Roof gutters get "_ROG", code 52 and Daklijst hosting.
                famname.CategoryCode = "_ROG";
                famname.NlSfbCode = "52";

            famname.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Daklijst;
                naam = famname.HerbouwFamilyName(false, true);
            }
            return naam;
        }


        public string GeefFamilyNaamRoofFascia(string omschrijving, ref FamilyNameOpbouw famname)
        {
            string naam = string.Empty;
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                //bij een eerste aanroep is famnaam een null ref...
                if (famname == null)
                    famname = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand);
                // Fascias share Daklijst hosting with gutters but use category "_ROF" and code 47.
                famname.CategoryCode = "_ROF";
                famname.NlSfbCode = "47";
                famname.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Daklijst;
                naam = famname.HerbouwFamilyName(false, true);
            }
            return naam;
        }

        public string GeefFamilyNaamRailing(string omschrijving, ref FamilyNameOpbouw famname)
        {
            string naam = string.Empty;
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                //bij een eerste aanroep is famnaam een null ref...
                if (famname == null)
                    famname = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand);
                // Railings set only category "_RAI" and code 34. Hosting stays as copied from the
                // shared builder or as an earlier call left it.
                famname.CategoryCode = "_RAI";
                famname.NlSfbCode = "34";

                naam = famname.HerbouwFamilyName(false, true);
            }
            return naam;
        }

        public string GeefFamilyNaamProjectProfile(Document doc, string omschrijving = "")
        {
            // The sequence starts at -1 in a local variable, so the advanced number is discarded
            // and every call starts again.
            int Volgnr = -1;
            return GeefFamilyNaamProfile(doc, ref Volgnr, omschrijving);
        }
        private string GeefFamilyNaamProfile(Document doc, ref int Volgnr, string omschrijving = "")
        {
            string naam = string.Empty;
            FamilyNameOpbouw famnaam = null;
            // With a usable shared builder, the name is built as a line-shaped "_PR" family.
            // Otherwise the name comes from the document's file name and omschrijving from
            // FamilyCaptionTrim. With neither, empty is returned.
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                famnaam = GeefNewFamilyNaamOpbouw(omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze.LijnVormigeFamily);
                famnaam.FamilyCategory = "_PR";
                famnaam.HerbouwFamilyName(false, true);
            }
            else
            if (doc != null)
            {
                famnaam = new FamilyNameOpbouw();
                famnaam.FamilyName = System.IO.Path.GetFileNameWithoutExtension(doc.PathName);
                omschrijving = famnaam.FamilyCaptionTrim;
            }
            if (famnaam == null)
                return naam;
            // omschrijving still holds the caller's value here, because GeefNewFamilyNaamOpbouw
            // cannot change it. An empty argument therefore always sets the builder's description
            // to "profiel".
            if (string.IsNullOrEmpty(omschrijving))
            {
                omschrijving = "profiel";
                famnaam.Omschrijving = omschrijving;
                famnaam.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LijnVormigeFamily;
            }
            //er zijn vele profielen met dezelfde naam
            //het volgnr is bepalend voor de consistente en unieke naamgeving
            naam = geefUniekeProfileFamilyNaam(doc, famnaam, ref Volgnr);
            Volgnr = Volgnr + 1; //de volgende naam in de sequentie
            return naam;
        }

       
        
        

        /// <summary>
        /// Wordt gebruikt als de Family wordt aangemaakt vanuit het dialoog: dialoog_mapping_family
        /// bij het ophalen van een voorstel wanneer een "onbekend" ontwerp wordt opgehaald.
        /// Bestaat geen mapping dan is het "defaultfamilyName" hiertoe aanleiding
        /// </summary>
        /// <param name="omschrijving"></param>
        /// <param name="HostedOptie"></param>
        /// <returns></returns>
        private FamilyNameOpbouw GeefNewFamilyNaamOpbouw(string omschrijving, DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedOptie)
        {
            // Returns a copy of the shared builder with analysis off, the given description and,
            // unless Wand is passed, the given hosting. Without a usable shared builder, a new
            // default builder is returned.
            var famnaam = new FamilyNameOpbouw();
            if (FamilynameOpbouw != null && FamilynameOpbouw.Ok())
            {
                famnaam.CopyFrom(FamilynameOpbouw);
                famnaam.Analyseer = false;
                if (HostedOptie != DhRvTemplateFunctionData.HostedPlaatsingsWijze.Wand)
                    famnaam.HostedWijze = HostedOptie;

                // An empty description keeps the copied one. The assignment in the else branch
                // only changes the local parameter, not the caller's string.
                if (!string.IsNullOrEmpty(omschrijving))
                {
                    famnaam.Omschrijving = omschrijving;
                }
                else
                    omschrijving = famnaam.Omschrijving;
                // The category code from Bericht's Revit category updates and rebuilds the shared
                // builder, not the copy made above. The returned copy keeps the earlier code, and
                // only later copies get the new one.
                if (Bericht != null && !string.IsNullOrEmpty(Bericht.RevitCategory))
                {

                    string cat = CategorieMappingProvider.GeefCategorieNLRSAfkorting(Bericht.RevitCategory);
                    cat = "_" + cat;
                    if (cat != FamilynameOpbouw.CategoryCode)
                    {
                        FamilynameOpbouw.CategoryCode = cat;
                        FamilynameOpbouw.HerbouwFamilyName(false, true);
                    }
                }
            }
            return famnaam;
        }
        #endregion
        #region materialen vanuit de import berichten revit

        /// <summary>
        /// Holds the ElementMaterialen list from the last unfiltered rebuild in
        /// GeefMaterialenVanBericht, so a reference check shows whether ElementMaterialen has been
        /// replaced since.
        /// </summary>
        private List<MateriaalBCB> m_ongefilterdeBron;
        /// <summary>
        /// Holds a copy of the material list that the same unfiltered rebuild returned.
        /// </summary>
        private List<Material> m_ongefilterdeMaterialen;

        /// <summary>
        /// Geef het materiaal-element dat is behorende bij het geboden polygon
        /// </summary>
        /// <param name="polygonenPerSchaalEnMateriaal"></param>
        /// <param name="materiaalvastleggen"></param>
        /// <returns></returns>
        public Material GeefMateriaalVanBericht(KeyValuePair<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> polygonenPerSchaalEnMateriaal, bool materiaalvastleggen)
        {
            // Searches for a 3D element with the same material id and scale set as the key, and
            // stops at the first one whose style definition has a 3D stamp. Each match copies its
            // material id and style ids into the shared fields used by GeefElementMateriaal, so
            // matches without a stamp still overwrite them. With no match, the fields keep the
            // values an earlier call left.
            Material material = null;
            if (Bericht == null || Bericht.Inhoud == null)
                return material;
            var geom = Bericht.Inhoud.Container;
            if (geom == null)
                return material;
            foreach (var element in geom.Model3D)
            {
                if (polygonenPerSchaalEnMateriaal.Key.Key.MateriaalId.Id == element.MateriaalId.Id)
                    if (element.SchaalSet.Equals(polygonenPerSchaalEnMateriaal.Key.Value))
                    {


                        materiaalId = element.MateriaalId;
                        stijlDefId = element.StijlDefObjectId;
                        stijlObjectId = element.StijlObjectId;
                        var definitie = geom.AfbeeldDefinities[stijlDefId] as DhGeAfbeeldstijlDefinitie;
                        if (definitie.Stempel3D != null)
                        {
                            stempeltje3DWeergave = definitie.Stempel3D;
                            break;
                        }
                    }
            }
            // Without materiaalvastleggen the method returns null, but the shared fields have
            // still been updated.
            if (materiaalvastleggen)
                material = GeefElementMateriaal(ProjectDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave, false);
            return material;
        }
        /// <summary>
        /// Van alle materiaalid'en die in de geset zitten, het bijbehorende element aanmaken indien nodig.
        /// Hierbij gebruik ik dus niet de geometrie en verander ik het 2d-3d-object-verhaal tot gevolg.
        /// Dit maakt me op zich niet zo uit, omdat ik dit alleen gebruik om te wapande schaal te bepalen
        /// </summary>
        /// <returns></returns>
        public List<Material> GeefMaterialenVanBericht(double minlengte = 0, string negeerfilter = "")
        {
            // Returns null when there is no message geometry or no valid project document.
            if (Bericht == null || Bericht.Inhoud == null)
                return null;
            DhGeGeometrie geom = Bericht.Inhoud.Container;
            if (geom == null)
                return null;
            //document is null bij het aanroepen in familybeheer
            if (ProjectDocument == null || !ProjectDocument.IsValidObject)
                return null;
            // The result of the last unfiltered rebuild is reused only for an unfiltered call,
            // meaning minlengte 0 and no negeerfilter, and only while ElementMaterialen is still
            // the list built by that rebuild. Any filter rebuilds the cache from the model, and
            // that rebuild includes materials that are later excluded by the filter.
            if (ElementMaterialen != null && ElementMaterialen.Count > 0 && minlengte == 0 && string.IsNullOrEmpty(negeerfilter)
                && m_ongefilterdeMaterialen != null && ReferenceEquals(m_ongefilterdeBron, ElementMaterialen))
            {
                // A copy is returned so a caller cannot change the cached list.
                var materials = new List<Material>();
                materials.AddRange(m_ongefilterdeMaterialen);
                return materials;
            }
            else
            {
                List<MateriaalLengte> matlengtes = new List<MateriaalLengte>();
                List<Material> materials = new List<Material>();
                // ElementMaterialen gets a new list, so the cache check above fails until an
                // unfiltered rebuild records the new list.
                ElementMaterialen = new List<MateriaalBCB>();
                foreach (var elementm in geom.Model3D)
                {
                    // The bounding-box depth is the length compared with minlengte and used for
                    // ordering below.
                    var lengte = elementm.BoundingBox.Diepte;
                    if (lengte >= minlengte)
                    {
                        materiaalId = elementm.MateriaalId;
                        stijlDefId = elementm.StijlDefObjectId;
                        stijlObjectId = elementm.StijlObjectId;
                        var definitie = geom.AfbeeldDefinities[stijlDefId] as DhGeAfbeeldstijlDefinitie;
                        // Without a 3D stamp, the stamp left in the field by an earlier element is
                        // passed on.
                        if (definitie.Stempel3D != null)
                            stempeltje3DWeergave = definitie.Stempel3D;
                        bool materiaalDefNodig = true;
                        var matel = GeefElementMateriaal(ProjectDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave, materiaalDefNodig);
                        if (matel != null)
                        {
                            var mb = new MateriaalBCB();
                            mb.material = matel;
                            mb.naam = definitie.BestandsNaam;
                            // Every material found is recorded in ElementMaterialen. negeerfilter
                            // only keeps materials whose name contains it out of the returned
                            // list.
                            ElementMaterialen.Add(mb);
                            if (string.IsNullOrEmpty(negeerfilter) || !matel.Name.Contains(negeerfilter))
                            {
                                var mat = new MateriaalLengte();
                                mat.Lengte = lengte;
                                mat.Material = matel;
                                matlengtes.Add(mat);
                            }
                        }

                    }
                }
                if (matlengtes.Count > 0)
                {
                    // Sorted from longest to shortest, with ties in model order. A material is
                    // kept only when its length is strictly below the last kept one; -5000 marks
                    // the first. Example: A 3000, B 3000, A 1200, C 800 gives A, A, C, because B
                    // is dropped as a tie and A appears twice.
                    var mats = matlengtes.OrderByDescending(o => o.Lengte).ToList();
                    double lengte = -5000;

                    foreach (MateriaalLengte meg in mats)
                    {
                        if (lengte == -5000 || lengte > meg.Lengte)
                        {
                            materials.Add(meg.Material);
                            lengte = meg.Lengte;
                        }
                    }
                }
                // Only an unfiltered result is cached, together with the ElementMaterialen list it
                // came from.
                if (minlengte == 0 && string.IsNullOrEmpty(negeerfilter))
                {
                    m_ongefilterdeBron = ElementMaterialen;
                    m_ongefilterdeMaterialen = new List<Material>(materials);
                }
                return materials;
            }
        }


        #endregion



    }
}
