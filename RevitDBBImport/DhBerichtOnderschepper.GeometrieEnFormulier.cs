/*
 * Turns a BCB item, identified by its WUID, into a Revit family, symbol or system type, and runs
 * the small dialog that links Revit to the DBB message service.
 * GeometrieVerzoekNaarBCBEnMaakFamily first checks a static cache. On a miss it fetches the item's
 * properties and geometry through EigenschappenVerzoekNaarBCB and loads them into a fresh
 * converteer object. It then settles on a unique family name and looks for that family in the
 * project or in a parent family document, creating it only when none is found. The shared state is
 * the cache, ProjectPath and ZenneZo.ProjectUtils.projDir: several steps rewrite projDir, so later
 * calls resolve .rfa paths against whatever folder an earlier call chose. The form's Load, timer
 * and FormClosing handlers sign Revit on to DBB, watch that DBB stays alive, and sign off again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using System.Runtime.InteropServices;

using System.Drawing;
using AlroVik;


namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper
        : Form
    {
        public static Autodesk.Revit.DB.ElementId entLastID = null;
        private static ConversieResultaat m_LastConvRslt = null;
        private static eNabehandeling m_NabehandelingsOpdracht = eNabehandeling.nbNone;
        private static System.Collections.Generic.Dictionary<string, object> m_KozijnTypeParameters = new System.Collections.Generic.Dictionary<string, object>();

        private static int m_OnDocChangedVrijTekCounter = 0;
        private static int m_OnDocChangedFamInstCounter = 0;
        private static int m_OnDocChangedCounter = 0;
        /// <summary>
        /// Cache of successful conversions keyed by WUID. Entries are added only at the end of
        /// GeometrieVerzoekNaarBCBEnMaakFamily, and only when ConversieGelukt is true.
        /// </summary>
        private static Dictionary<string, ConversieResultaat> m_GeometrieVerzoeken = null;
        /// <summary>
        /// Starts empty. It is filled from projDir after the first successful name resolution, or
        /// from the configured export folder after the first successful conversion, whichever comes
        /// first.
        /// </summary>
        private static string m_ProjectPath = string.Empty;

        /// <summary>
        /// The getter never returns null. Assigning null through the setter clears the cache,
        /// because the next read creates a new empty dictionary.
        /// </summary>
        public static Dictionary<string, ConversieResultaat> GeometrieVerzoeken
        {
            get
            {
                if (m_GeometrieVerzoeken == null)
                {
                    m_GeometrieVerzoeken = new Dictionary<string, ConversieResultaat>();
                }
                return m_GeometrieVerzoeken;
            }
            set
            {
                m_GeometrieVerzoeken = value;
            }
        }
        /// <summary>
        /// Base folder for .rfa files. Once set it takes precedence over projDir when a family file
        /// is not found where expected.
        /// </summary>
        public static string ProjectPath
        {
            get { return m_ProjectPath; }
            set { m_ProjectPath = value; }
        }
        /// <summary>
        /// Returns a ConversieResultaat for the WUID, or null. It fills FamilyFileNaam and
        /// FamilyTypeNaam by reference when a name can be resolved. The steps run in order: cache
        /// lookup, property request, converteer setup, unique name, lookup in the project, lookup
        /// in the parent family document, creation, then writing the message and type parameters
        /// onto the result. Only a successful result is cached.
        /// </summary>
        public static ConversieResultaat GeometrieVerzoekNaarBCBEnMaakFamily(
            Autodesk.Revit.DB.Document doc,
            string WUID, DhBerichtenService.DhBerichtPlaatsingNaarRevit HetBericht,
            Dictionary<Guid, DhRevitDBBCommon.Materialen.DhRvGrondstofEigenschappen> DeBCBGrondstofEigenschappen,
            bool Forceer, int CoarseSchaal, int MediumSchaal, int FineSchaal, bool VulMateriaalOverride, Autodesk.Revit.DB.Document ParentFamilyDocument,
            ref string FamilyFileNaam, ref string FamilyTypeNaam, bool SharedNestedFamily = false)
        {
            ConversieResultaat convrslt = null;

            // A cached entry returns early only if it is successful. For a cached wall, floor,
            // roof or ceiling type, FamilySymbol is null, so the ref outputs keep the values the
            // caller passed in.
            if (GeometrieVerzoeken != null && GeometrieVerzoeken.Count > 0)
            {
                ConversieResultaat gevondenConversieResultaat = null;
                if (GeometrieVerzoeken.TryGetValue(WUID, out gevondenConversieResultaat))
                {
                    if (gevondenConversieResultaat != null && gevondenConversieResultaat.ConversieGelukt)
                    {
                        string gevondenFamilyNaam = string.Empty;
                        string gevondenFamilyTypeNaam = string.Empty;
                        if (gevondenConversieResultaat.FamilySymbol != null)
                        {
                            gevondenFamilyNaam = gevondenConversieResultaat.FamilySymbol.FamilyName.ToString();
                            gevondenFamilyTypeNaam = gevondenConversieResultaat.FamilySymbol.Name.ToString();
                            // The family file is expected to be named after the family, for
                            // example family "Deur 01" in projDir "C:\P" gives "C:\P\Deur 01.rfa".
                            FamilyFileNaam = System.IO.Path.Combine(ZenneZo.ProjectUtils.projDir, gevondenFamilyNaam + ".rfa");
                            if (!System.IO.File.Exists(FamilyFileNaam))
                            {
                                //bestand bestaat niet: pak dan de juiste directory: NB: bij checkout individuele document levert de directory het bestaande document...
                                string tytelActionItemExportDir = ProjectPath;
                                // If the file is missing, projDir is moved to ProjectPath when
                                // that folder exists. When the document's folder does not occur in
                                // ProjectPath (case-insensitive), the document's folder is used
                                // instead. Note that this changes the shared projDir for all later
                                // calls.
                                if (System.IO.Directory.Exists(tytelActionItemExportDir))
                                {
                                    if (doc != null && doc.IsValidObject && !string.IsNullOrEmpty(doc.PathName))
                                    {
                                        string docPath = doc.PathName;
                                        if (!string.IsNullOrEmpty(docPath))
                                        {
                                            docPath = System.IO.Path.GetDirectoryName(docPath);
                                            // Example: ProjectPath "C:\P\Export" and document
                                            // "D:\M\a.rvt" give docPath "D:\M". That is not a
                                            // substring of "c:\p\export", so projDir becomes
                                            // "D:\M". If ProjectPath were "D:\M\Export",
                                            // ProjectPath would be kept.
                                            if (!tytelActionItemExportDir.ToLower().Contains(docPath.ToLower()))
                                            {
                                                tytelActionItemExportDir = docPath;
                                            }
                                        }

                                    }
                                    ZenneZo.ProjectUtils.projDir = tytelActionItemExportDir;
                                }
                                FamilyFileNaam = System.IO.Path.Combine(ZenneZo.ProjectUtils.projDir, gevondenFamilyNaam + ".rfa");
                            }
                            // The cached result is returned as is, without a new property request
                            // or any rewriting of type parameters.
                            FamilyTypeNaam = gevondenFamilyTypeNaam;
                        }
                        return gevondenConversieResultaat;
                    }
                }
            }
            // A new converteer is made for each uncached call. Several of its members used below
            // are static, such as BCBEigenschappen and FamilynameOpbouw, and are shared by every
            // call.
            converteer HetConverteerUI = new converteer(doc, string.Empty);


            List<DhBerichtenService.DhEigenschap> eigenschappen;

            bool ItemBCFControle = true;
            // Geometry is requested as well, because ItemBCFControle is passed as MetGeometrie. On
            // failure, eigenschappen is an empty list and every block guarded by isGelukt is
            // skipped, so the result can then only come from the parent family document check.
            bool isGelukt = EigenschappenVerzoekNaarBCB(WUID, out eigenschappen, ItemBCFControle);

            // The static property set is replaced and reloaded before the loop appends the
            // item-specific properties to it.
            converteer.BCBEigenschappen = new AlroVik.EigenschapVanDh();
            converteer.BCBEigenschappen.LeesEigenschappen();//van BCB
            string instantieNaam = string.Empty;
            string revitCategory = string.Empty;
            DhGeometrie.DhGeGeometrie geoironExport = null;
            string merk = string.Empty;

            string sfbCode = string.Empty;
            string keyNote = string.Empty;
            string IfcItemNaam = string.Empty;
            string ClassificatieType = string.Empty;
            if (isGelukt)
            {
                foreach (DhBerichtenService.DhEigenschap eigenschap in eigenschappen)
                {
                    // Normalizes the instance name. Example: "  Deur__01  kozijn " collapses runs
                    // of whitespace to " Deur__01 kozijn ", is trimmed to "Deur__01 kozijn", then
                    // has each underscore replaced to give "Deur  01 kozijn". The replacement runs
                    // after the collapse, so double spaces can come back.
                    if (eigenschap.Naam == CYMELIA.BerichtenGenerator.InstantieNaamItem)
                    {
                        instantieNaam = eigenschap.Waarde.ToString();
                        instantieNaam = System.Text.RegularExpressions.Regex.Replace(instantieNaam, @"\s+", " ");
                        instantieNaam = instantieNaam.Trim();
                        if (instantieNaam.Contains("_"))
                        {
                            instantieNaam = instantieNaam.Replace("_", " ");

                        }
                    }
                    else if (eigenschap.Naam == CYMELIA.BerichtenGenerator.RevitCategoryItemNaam)
                    {
                        revitCategory = eigenschap.Waarde.ToString();
                        // Any category value starting with "Generic Modal" (case-insensitive) is
                        // rewritten to the category name "Generic Models".
                        if (revitCategory.StartsWith("Generic Modal", StringComparison.CurrentCultureIgnoreCase))
                        {
                            revitCategory = "Generic Models";
                        }
                    }
                    else if (eigenschap.Naam == "merk")
                    {
                        merk = eigenschap.Waarde.ToString();
                    }
                    else if (eigenschap.Naam == "NL - SfB tabel 1" || eigenschap.Naam == "NL-SfB tabel 1")
                    {
                        sfbCode = eigenschap.Waarde.ToString();
                        if (sfbCode == "--" || string.IsNullOrEmpty(sfbCode))
                        {
                            if (HetBericht != null)
                            {
                                sfbCode = HetBericht.PlaatsingsLaag.ToString();
                            }
                        }
                    }
                    else if (eigenschap.Naam == CYMELIA.BerichtenGenerator.GeometrieItemNaam)
                    {
                        // If the value is not a DhGeGeometrie, geoironExport becomes null here.
                        // The preparation call runs in either case, with vector-based rotation on.
                        geoironExport = eigenschap.Waarde as DhGeometrie.DhGeGeometrie;
                        const bool doeRoteerOpbasisvanVector = true;
                        VoorbereidingDhgNaarRevit(geoironExport, doeRoteerOpbasisvanVector, false, CoarseSchaal, MediumSchaal, FineSchaal);
                    }
                    else
                    {
                        // Every property not handled above is classified by the mapping provider
                        // and appended to the shared converteer.BCBEigenschappen, including its
                        // value type and value.
                        AlroVik.ParameterMappingProvider provider = new AlroVik.ParameterMappingProvider();
                        AlroVik.ParameterSoort paramSoort = provider.GeefParameterSoort(eigenschap.Naam);

                        string uri = string.Empty;
                        AlroVik.EigenschapDh EigDh = new EigenschapDh(eigenschap.Naam, eigenschap.Waardetype, eigenschap.Waarde, null, false, paramSoort, true, uri);
                        converteer.BCBEigenschappen.Eigenschappen.Add(EigDh);
                    }

                }
                // ClassificatieType is not assigned anywhere in the loop, so at this point it is
                // always taken from the converteer's IFC class.
                if (string.IsNullOrEmpty(ClassificatieType))
                {
                    ClassificatieType = HetConverteerUI.GeefIFCClass();
                }
                // A message is created only when the converteer has none. keyNote is still empty
                // here and may be filled from the subcategory further down.
                if (HetConverteerUI.Bericht == null)
                {
                    HetConverteerUI.Bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit();
                    HetConverteerUI.Bericht.IFCKlasse = ClassificatieType;
                    HetConverteerUI.Bericht.Omschrijving = instantieNaam;
                    HetConverteerUI.Bericht.KeyNote = keyNote;
                    HetConverteerUI.Bericht.Merk = merk;
                }

                HetConverteerUI.VulConverteerVanuitBCBEigenschappen(WUID, string.Empty, converteer.BCBEigenschappen);
                HetConverteerUI.Wuid = WUID;
                HetConverteerUI.BCBGrondstoffenEigenschappen = DeBCBGrondstofEigenschappen;

                //reset opbouw wegens clear-met-dictionary meest bij doorloop van de items; 25-11-15
                if (converteer.FamilynameOpbouw == null)
                {
                    converteer.FamilynameOpbouw = new converteer.FamilyNameOpbouw();
                }
                // Must run before GeefUniekeFamilyNaam below, which reads
                // FamilynameOpbouw.Fabrikant as a fallback name base.
                converteer.FamilynameOpbouw.Clear();


                string plaatsOptieWizard = HetConverteerUI.geefEigenschapUitBCB("wizard");
                bool plaatsPerASDlijnVormigBepaling = AlroVik.EigenschapDh.GeefLogischeWaarde( HetConverteerUI.geefEigenschapUitBCB("plaatsoptie SOLRADEX lijnvormig"));

                // Template and function data are built from the message, document, template
                // override, category, instance name, wizard option and the linear placement flag.
                DhRevitDBBCommon.Family.DhRvTemplateFunctionData myRevitTemplateFunctionData = new DhRevitDBBCommon.Family.DhRvTemplateFunctionData(HetBericht, doc, HetConverteerUI.BcbRevitTemplateOverride, revitCategory, instantieNaam, plaatsOptieWizard, plaatsPerASDlijnVormigBepaling);

                //hier filteren wil je nu dat DBB revit template-name override meegeeft. Maar dat vertroebelt alleen de diverse oude bestanden
                if (myRevitTemplateFunctionData != null &&
                    myRevitTemplateFunctionData.DhCategoryNaam != DhRevitDBBCommon.Family.DhRvTemplateFunctionData.DhCategoryBenamingen.None &&
                    myRevitTemplateFunctionData.FamilySjabloonNaam != HetConverteerUI.SjabloonEnFunctieData.FamilySjabloonNaam &&
                    !HetConverteerUI.SjabloonEnFunctieData.FamilySjabloonNaam.Equals("BCB Algemeen Model", StringComparison.CurrentCultureIgnoreCase))
                {
                    string unmatchedTemplateFunctionData = string.Empty;
                    myRevitTemplateFunctionData.ControleerTemplateOverride(HetConverteerUI.SjabloonEnFunctieData.FamilySjabloonNaam, out unmatchedTemplateFunctionData);
                }
                // The new template data replaces the converteer's data whether or not the check
                // above ran.
                HetConverteerUI.SjabloonEnFunctieData = myRevitTemplateFunctionData;

                HetConverteerUI.NlSfbCode = sfbCode;
                HetConverteerUI.Forceer = Forceer;
                HetConverteerUI.Geometrie = geoironExport;
                HetConverteerUI.BcbGeometrie = geoironExport;
                HetConverteerUI.PlaatsingsLaag = string.Empty;
                HetConverteerUI.CoarseSchaal = CoarseSchaal;
                HetConverteerUI.MediumSchaal = MediumSchaal;
                HetConverteerUI.FineSchaal = FineSchaal;
                HetConverteerUI.VulMateriaalOverride = VulMateriaalOverride;
                HetConverteerUI.ParentFamilyDocument = ParentFamilyDocument;
                HetConverteerUI.FamilyTypeNaam = instantieNaam;

                // The family properties are looked up by WUID. They supply the subcategory and
                // category that the keynote and category fallback below depend on.
                DhRevitDBBCommon.Family.DhRvFamEigenschappen famEigenschappen = HetConverteerUI.BCBFamilyEigenschappen[WUID];
                HetConverteerUI.SubCategoryName = famEigenschappen.SubCategoryNaam;
                HetConverteerUI.CategoryName = famEigenschappen.CategoryNaam;
                // The local keyNote is updated as well, so the workplane check and the type
                // parameter writes below see the subcategory name.
                if (string.IsNullOrEmpty(HetConverteerUI.Bericht.KeyNote))
                {
                    keyNote = HetConverteerUI.SubCategoryName;
                    HetConverteerUI.Bericht.KeyNote = keyNote;
                }
                //category vullen
                if (HetConverteerUI.CategoryName.StartsWith("Generic Mod", StringComparison.CurrentCultureIgnoreCase) || string.IsNullOrEmpty(HetConverteerUI.CategoryName))
                {
                    if (HetConverteerUI.ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.isgFamAlgemeenMuur)
                    {
                        HetConverteerUI.CategoryName = "Walls";
                        revitCategory = HetConverteerUI.CategoryName;
                    }
                    else if (HetConverteerUI.ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.isgFamAlgemeenVloer)
                    {
                        HetConverteerUI.CategoryName = "Floors";
                        revitCategory = HetConverteerUI.CategoryName;
                    }
                    else if (HetConverteerUI.ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.AlgemeenTopoVlak)
                    {
                        HetConverteerUI.CategoryName = "Toposolid";
                        revitCategory = HetConverteerUI.CategoryName;
                    }
                    else if (HetConverteerUI.ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.AlgemeenHelling)
                    {
                        HetConverteerUI.CategoryName = "Roofs";
                        revitCategory = HetConverteerUI.CategoryName;
                    }
                }
            }
            // Starts as the instance name on the success path. It is passed by reference to
            // GeefUniekeFamilyNaam, which may return a different type name.
            string FamilyNaamVoorRetourKozijnlijst = HetConverteerUI.FamilyTypeNaam;

            DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze myHostingSubString = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.none;


            // Workplane hosting is chosen if any one of the IFC class, the instance name or the
            // keynote is recognised as workplane-based. Otherwise hosting stays none.
            if (HetConverteerUI.IsWorkPlaneBased(ClassificatieType) ||
                HetConverteerUI.IsWorkPlaneBased(instantieNaam) ||
                HetConverteerUI.IsWorkPlaneBased(keyNote))
                {
                    myHostingSubString = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.workplane;
                }

            string sharedParameterFoutmelding = "";

            if (isGelukt)
            {
                // The family name base is the brand ("merk"). If that is blank, the manufacturer
                // from the name build-up is used, provided it is not blank.
                string familyNaamBasis = merk;
                if (converteer.FamilynameOpbouw != null && string.IsNullOrWhiteSpace(familyNaamBasis))
                {
                    if (!string.IsNullOrWhiteSpace(converteer.FamilynameOpbouw.Fabrikant))
                    {
                        familyNaamBasis = converteer.FamilynameOpbouw.Fabrikant;
                    }
                }
                // instantieNaam and the type name are both passed by reference and may be changed
                // here. An empty family name returned by this call marks the whole conversion as
                // failed.
                HetConverteerUI.FamilyNaam = converteer.GeefUniekeFamilyNaam(doc, ref instantieNaam, ref FamilyNaamVoorRetourKozijnlijst, WUID, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.new_placement, HetConverteerUI.NlSfbCode, sharedParameterFoutmelding, HetConverteerUI.GebruikBCBRfaUitStorage, HetConverteerUI.GebruikRfaBasis, "", revitCategory, false, SharedNestedFamily, myHostingSubString, familyNaamBasis);
                HetConverteerUI.FamilyTypeNaam = FamilyNaamVoorRetourKozijnlijst;
                isGelukt = !string.IsNullOrEmpty(HetConverteerUI.FamilyNaam);
                if (isGelukt)
                {
                    // The first successful name resolution fixes ProjectPath to the current
                    // projDir. Later calls keep that folder even if projDir changes.
                    if (string.IsNullOrEmpty(ProjectPath))
                    {
                        ProjectPath = ZenneZo.ProjectUtils.projDir;
                    }
                    
                    FamilyFileNaam = System.IO.Path.Combine(ProjectPath, HetConverteerUI.FamilyNaam + ".rfa");
                    // Only when the file is missing and projDir differs from ProjectPath: if
                    // ProjectPath names a folder that does not exist, the configured project
                    // export folder is tried instead. projDir is replaced only when the chosen
                    // folder exists. The file path is then rebuilt from projDir.
                    if (!System.IO.File.Exists(FamilyFileNaam))
                    {
                        if (ZenneZo.ProjectUtils.projDir != ProjectPath)
                        {
                                //bestand bestaat niet: pak dan de juiste directory: NB: bij checkout individuele document levert de directory het bestaande document...
                            string tytelActionItemExportDir = ProjectPath;
                            if(!string.IsNullOrEmpty(tytelActionItemExportDir))
                            {
                                if (!System.IO.Directory.Exists(tytelActionItemExportDir))
                                {
                                    tytelActionItemExportDir = ZenneZo.ProjectUtils.GeefMap(ZenneZo.ProjectUtils.ConfigNivo.Projecten, ZenneZo.ProjectUtils.ConfigMap.Export);
                                }
                            }
                            if(System.IO.Directory.Exists(tytelActionItemExportDir))
                            {
                                ZenneZo.ProjectUtils.projDir = tytelActionItemExportDir;
                            }
                            FamilyFileNaam = System.IO.Path.Combine(ZenneZo.ProjectUtils.projDir, HetConverteerUI.FamilyNaam + ".rfa");
                        }
                    }
                    FamilyTypeNaam = HetConverteerUI.FamilyTypeNaam;
                }
            }

            Autodesk.Revit.DB.Family fam = null;
            Autodesk.Revit.DB.Element eleFam = null;
            // fam is always null at this point, so this block runs whenever isGelukt is true.
            if (fam == null)
            {
                if (isGelukt)
                {
                    IDictionary<int, string> materialenOpbouw = null;
                     // The project lookup can return a family, a symbol or a system type, and the
                     // branches below depend on its runtime type. For a family, its symbols are
                     // scanned and the last one whose name equals the type name wins. A symbol is
                     // accepted only when its name matches. System types are taken as they are.
                     eleFam = HaalFamilyUitProjectOpBasisVanWUID(doc, WUID, HetConverteerUI.FamilyNaam, HetConverteerUI.FamilyTypeNaam, ref materialenOpbouw, string.Empty, HetBericht, HetConverteerUI.RevitRfaName != string.Empty);
                    if (eleFam != null)
                    {
                        if(eleFam is Autodesk.Revit.DB.Family)
                        {
                            fam = eleFam as Autodesk.Revit.DB.Family;
                            foreach (Autodesk.Revit.DB.ElementId elefamtypeId in fam.GetFamilySymbolIds())
                            {
                                Autodesk.Revit.DB.FamilySymbol fstmp = doc.GetElement(elefamtypeId) as Autodesk.Revit.DB.FamilySymbol;
                                if (fstmp.Name == HetConverteerUI.FamilyTypeNaam)
                                {
                                    convrslt = new ConversieResultaat(fstmp, WUID, string.Empty, string.Empty, string.Empty);
                                }
                            }
                        }
                        else if (eleFam is Autodesk.Revit.DB.FamilySymbol)
                        {
                            Autodesk.Revit.DB.FamilySymbol fstmp = eleFam as Autodesk.Revit.DB.FamilySymbol;
                            if (fstmp.Name == HetConverteerUI.FamilyTypeNaam)
                            {
                                convrslt = new ConversieResultaat(fstmp, WUID, string.Empty, string.Empty, string.Empty);
                            }
                        }
                        else if (eleFam is Autodesk.Revit.DB.WallType)
                        {
                            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                            // Wall, floor, roof and ceiling results carry no layer list here, only
                            // the material build-up that the lookup filled by reference.
                            convrslt = new ConversieResultaat(eleFam as Autodesk.Revit.DB.WallType, WUID, opbouwBladen, materialenOpbouw);
                        }
                        else if (eleFam is Autodesk.Revit.DB.FloorType)
                        {
                            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                            convrslt = new ConversieResultaat(eleFam as Autodesk.Revit.DB.FloorType, WUID, opbouwBladen, materialenOpbouw);
                        }
                        else if (eleFam is Autodesk.Revit.DB.RoofType)
                        {
                            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                            convrslt = new ConversieResultaat(eleFam as Autodesk.Revit.DB.RoofType, WUID, opbouwBladen, materialenOpbouw);
                        }
                        else if (eleFam is Autodesk.Revit.DB.CeilingType)
                        {
                            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                            convrslt = new ConversieResultaat(eleFam as Autodesk.Revit.DB.CeilingType, WUID, opbouwBladen, materialenOpbouw);
                        }
                    }
                }
            }
            // If the project had nothing, the parent family document is searched by file name.
            // Example: "C:\P\Deur 01.rfa" gives family name "Deur 01".
            if (eleFam == null && ParentFamilyDocument != null && ParentFamilyDocument.IsValidObject)
            {
                string famNaam = System.IO.Path.GetFileNameWithoutExtension(FamilyFileNaam);
                convrslt = ControleerFamilyInDoc(ParentFamilyDocument, famNaam, FamilyTypeNaam, WUID, ref eleFam, HetConverteerUI);
            }
            // Runs when nothing has been found yet or the message demands a rebuild, and only
            // after a successful name resolution. The parent document is checked first, and a new
            // family is created only if that check fails.
            if ((eleFam == null || (HetBericht != null && HetBericht.Forceer)) && isGelukt)
            {
                
                string famNaam = System.IO.Path.GetFileNameWithoutExtension(FamilyFileNaam);
                convrslt = ControleerFamilyInDoc(ParentFamilyDocument, famNaam, FamilyTypeNaam, WUID, ref eleFam, HetConverteerUI);
                if (convrslt == null || !convrslt.ConversieGelukt)
                {
                    string teArchiveerderen = ProjectPath;
                    if (System.IO.Directory.Exists(teArchiveerderen))
                    {
                        // Before creating, projDir is moved to ProjectPath if that folder exists.
                        // The new .rfa is therefore written where later cache hits and lookups
                        // will look for it.
                        ZenneZo.ProjectUtils.projDir = teArchiveerderen;
                    }
                    string alternatiefProjectPad = System.IO.Path.Combine(ZenneZo.ProjectUtils.projDir, HetConverteerUI.FamilyNaam + ".rfa");
                    if(FamilyFileNaam != alternatiefProjectPad)
                    {
                        FamilyFileNaam = alternatiefProjectPad;
                    }
                    HetConverteerUI.SharedFamily = SharedNestedFamily;
                    convrslt = HetConverteerUI.MaakNieuweFamily(doc, HetConverteerUI.FamilyNaam, HetConverteerUI.FamilyTypeNaam, null,FamilyFileNaam);
                }
                // If creation reports failure, the parent family document is searched once more
                // under the file name that was just used.
                if(convrslt != null && !convrslt.ConversieGelukt)
                {
                    famNaam = System.IO.Path.GetFileNameWithoutExtension(FamilyFileNaam);
                    convrslt = ControleerFamilyInDoc(ParentFamilyDocument, famNaam, FamilyTypeNaam, WUID, ref eleFam, HetConverteerUI);
                }
            }
            
            if (convrslt != null && isGelukt)
            {
                if (convrslt.ConversieGelukt)
                {
                    // ProjectPath is set from the export folder only when no earlier step filled
                    // it.
                    if (string.IsNullOrEmpty(ProjectPath))
                    {
                        ProjectPath = ZenneZo.ProjectUtils.GeefMap(ZenneZo.ProjectUtils.ConfigNivo.Projecten, ZenneZo.ProjectUtils.ConfigMap.Export);
                    }
                }
                // Each system type gets the message and the type parameters written onto it.
                // Region and generic element types receive the converteer's message, while wall,
                // roof, floor and ceiling types receive no message object.
                if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.WallType)
                {
                    OpslaanBerichtInWallType(doc, null, convrslt.WallType, convrslt.OpbouwBladen, convrslt.SubWuids, WUID, string.Empty);
                    OpslaanTypeParametersElement(doc, null, convrslt.WallType, sfbCode, merk, instantieNaam, keyNote);
                }
                else if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.RoofType)
                {
                    OpslaanBerichtInRoofType(doc, null, convrslt.Rooftype, convrslt.OpbouwBladen, convrslt.SubWuids, WUID, string.Empty);
                    OpslaanTypeParametersElement(doc, null, convrslt.Rooftype, sfbCode, merk, instantieNaam, keyNote);
                }
                else if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.FloorType)
                {
                    OpslaanBerichtInFloorType(doc, null, convrslt.FloorType, convrslt.OpbouwBladen, convrslt.SubWuids, WUID, string.Empty);
                    OpslaanTypeParametersElement(doc, null, convrslt.FloorType, sfbCode, merk, instantieNaam, keyNote);
                }
                else if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.CeilingType)
                {
                    OpslaanBerichtInCeilingType(doc, null, convrslt.CeilingType, convrslt.OpbouwBladen, convrslt.SubWuids, WUID, string.Empty);
                    OpslaanTypeParametersElement(doc, null, convrslt.CeilingType, sfbCode, merk, instantieNaam, keyNote);
                }
                else if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.RegionType)
                {
                    OpslaanBerichtInRegionType(doc, HetConverteerUI.Bericht, convrslt.RegionType);
                    OpslaanTypeParameters(doc, HetConverteerUI.Bericht, convrslt.RegionType, sfbCode);
                }
                else if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.ElementType)
                {
                    OpslaanBerichtInElementType(doc, HetConverteerUI.Bericht, convrslt.ElementType);
                    OpslaanTypeParametersElement(doc, null, convrslt.ElementType, sfbCode, merk, instantieNaam, keyNote);
                }
                else
                {
                    Autodesk.Revit.DB.FamilySymbol fs = convrslt.FamilySymbol;
                    if (convrslt.ConversieGelukt && convrslt.type == ConversieResultaat.ResultaatType.FamilySymbol)
                    {
                        IDictionary<int, string> materialenOpbouw = null;
                        OpslaanBerichtInFamily(doc, HetConverteerUI.Bericht, convrslt.FamilySymbol.Family, HetConverteerUI.RevitRfaName != string.Empty, materialenOpbouw, HetConverteerUI.Wuid);
                        string tekstOverlapKeyNote = string.Empty;
                        // The detail type is the text after the last hyphen of the instance name.
                        // Example: "Deur - DT3" gives "DT3". A name without a hyphen gives an
                        // empty string.
                        int ttpos = instantieNaam.LastIndexOf("-");
                        string detailtypRevitCAD = string.Empty;
                        if (ttpos >= 0)
                        {
                            detailtypRevitCAD = instantieNaam.Substring(ttpos + 1).Trim();
                        }
                        OpslaanTypeParameters(doc, convrslt.FamilySymbol, sfbCode, tekstOverlapKeyNote, HetConverteerUI, detailtypRevitCAD, merk, instantieNaam, keyNote, HetConverteerUI.Wuid, ClassificatieType);
                    }
                }
            }
            // Dictionary.Add throws when the WUID is already a key. A successful entry for the
            // same WUID would have returned early at the top.
            if (convrslt != null && convrslt.ConversieGelukt)
            {
                GeometrieVerzoeken.Add(WUID, convrslt);
            }

            return convrslt;
        }
        /// <summary>
        /// Looks for a FamilySymbol by family and type name in the given document. Any exception
        /// during the lookup, including one raised for the document, is swallowed and yields null.
        /// eleFam is reset to null first and set to the symbol's family whenever a symbol is found.
        /// A result is returned only when the symbol's name equals the converteer's FamilyTypeNaam,
        /// not the FamilyTypeNaam parameter.
        /// </summary>
        private static ConversieResultaat ControleerFamilyInDoc(Autodesk.Revit.DB.Document ParentFamilyDocument, string FamilyNaam, string FamilyTypeNaam, string WUID, ref Autodesk.Revit.DB.Element eleFam, converteer c)
        {
            ConversieResultaat retval = null;
            eleFam = null;
            string famNaam = FamilyNaam;
            string famTypeNaam = FamilyTypeNaam;
            Autodesk.Revit.DB.FamilySymbol fs = null;
            try
            {
                Autodesk.Revit.DB.FilteredElementCollector col = new Autodesk.Revit.DB.FilteredElementCollector(ParentFamilyDocument);
                fs = ZenneZo.Utils.GetFamilySymbolByName(col.OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).ToElements(), famNaam, famTypeNaam);
            }
            catch (Exception)
            {
            }

            if (fs != null)
            {
                eleFam = fs.Family;
                if(eleFam is Autodesk.Revit.DB.Family && fs.Name == c.FamilyTypeNaam)
                {
                    retval = new ConversieResultaat(fs, WUID, string.Empty, string.Empty, string.Empty);
                }
            }
            return retval;
        }
        
        /// <summary>
        /// Sends a property request for one WUID to DBB and blocks until the reply comes. It
        /// returns true only when the reply is a property message. The out list is empty on every
        /// failure path, including a blank WUID and a WUID the message rejects.
        /// </summary>
        public static bool EigenschappenVerzoekNaarBCB(string wuid, out List<DhBerichtenService.DhEigenschap> eigenschappen, bool MetGeometrie = false)
        {
            eigenschappen = new List<DhBerichtenService.DhEigenschap>();
            if(string.IsNullOrWhiteSpace(wuid))
            {
                return false;
            }
            DhBerichtenService.DhBerichtenService bs = new DhBerichtenService.DhBerichtenService();

            if (!bs.DraaitDBB())
            {
                // DBB is started when it is not running, before the request is built.
                bs.StartDBB();
            }
            DhBerichtenService.DhBerichtEigenschapVerzoekNaarDBB bc = new DhBerichtenService.DhBerichtEigenschapVerzoekNaarDBB();
            // The timestamp is in whole seconds, counted from DateTime's tick origin in UTC. It
            // also seeds the checksum below.
            bc.Timestamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
            bc.Afzender = DhBerichtenService.ePostAdres.dhaRevit;
            string errmsg;
            try
            {
                // Assigning the WUID string can throw. In that case false is returned and the
                // error text is not passed on.
                bc.WUIDAlsString = wuid;
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return false;
            }
            bc.VoegEigenschapToe("alle eigenschappen");
            bc.VoegEigenschapToe("ifc2x3");
            bc.VoegEigenschapToe("nlsfb");
            bc.VoegEigenschapToe(CYMELIA.BerichtenGenerator.RevitCategoryItemNaam);
            bc.VoegEigenschapToe(CYMELIA.BerichtenGenerator.InstantieNaamItem);
            if (MetGeometrie)
            {
                bc.VoegEigenschapToe(CYMELIA.BerichtenGenerator.GeometrieItemNaam);
            }
            errmsg = string.Empty;
            string ingeladenMap = string.Empty;

            DhRevitDBBCommon.Family.DhRvFamEigenschappen famEigenschappen = new DhRevitDBBCommon.Family.DhRvFamEigenschappen(wuid, ingeladenMap.Trim());

            // The family properties may add further requested names. The checksum below is
            // computed afterwards so that it covers every name in the request.
            famEigenschappen.VulOpvragenEigenschappenBericht(bc);

            // The requested names are joined, and each char is cut to its low byte. The result is
            // zero-padded to a multiple of 16 bytes and XOR-ed in 8-byte blocks into the
            // timestamp. Example: 20 chars become 32 bytes and 4 blocks. No names gives zero
            // blocks, so the checksum equals the timestamp.
            byte[] data = string.Join("", bc.Eigenschappen).Select(c => (byte)c).ToArray();
            Array.Resize(ref data, (data.Length + 15) / 16 * 16);

            long checksum = bc.Timestamp;
            for (int i = 0; i < data.Length; i += 8)
            {
                checksum ^= BitConverter.ToInt64(data, i);
            }

            bc.Checksum = checksum;
            // Without an active interceptor form, the request is sent with a zero window handle.
            IntPtr handle = IntPtr.Zero;
            DhBerichtOnderschepper berichtOnderschepper = StartApp.ActiveBerichtOnderschepper;
            if (berichtOnderschepper != null)
            {
                handle = berichtOnderschepper.Handle;
            }
            IDhBerichtenService.IDhBericht berichtgeleiding = bc.VerstuurEnWachtOpAntwoord(handle, DhBerichtenService.ePostAdres.dhaRevit);
            if (berichtgeleiding != null && berichtgeleiding is DhBerichtenService.DhBerichtEigenschappenNaarApplicatie)
            {
                DhBerichtenService.DhBerichtEigenschappenNaarApplicatie dhEPnaaAppBericht = berichtgeleiding as DhBerichtenService.DhBerichtEigenschappenNaarApplicatie;
                eigenschappen = dhEPnaaAppBericht.Eigenschappen;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Decodes Base64 text into a DhByteArray. Text that is not valid Base64 makes
        /// Convert.FromBase64String throw a FormatException.
        /// </summary>
        private static LorsaLin.DhByteArray MaakByteArray(string stringIn)
        {
            byte[] byteArray = System.Convert.FromBase64String(stringIn);
            LorsaLin.DhByteArray bArray = new LorsaLin.DhByteArray();
            bArray.AddRange(byteArray);
            
            return bArray;
        }

        /// <summary>
        /// Hiding does not raise FormClosing, so the sign-off in the closing handler does not run
        /// here.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // sluiten dialoog...
            Hide();
        }

        /// <summary>
        /// This form's handle is signed off first, then Revit is signed on to DBB again without
        /// project details.
        /// </summary>
        private void DhBerichtOnderschepper_FormClosing(object sender, FormClosingEventArgs e)
        {
            DhBerichtenService.DhBericht.MeldAnderAfBijDBB(this.Handle);
            MeldRevitAanBijDBB();
        }
        /// <summary>
        /// If no DBB window exists yet, DBB is started, the "DBB is started" window message is
        /// registered and a waiting text is shown. Otherwise the sign-off and sign-on runs straight
        /// away.
        /// </summary>
        private void DhBerichtOnderschepper_Load(object sender, EventArgs e)
        {
            if (DhBerichtenService.DhBericht.HandleVanDBB() == IntPtr.Zero)
            {
                DhBerichtenService.DhBerichtenService ibs = new DhBerichtenService.DhBerichtenService();
                ibs.StartDBB();
                DbbGestartId = DhBerichtenService.DhBerichtAPI.DBBIsGestartMessageId();
                textBox1.Text = "Wachten op starten DBB";
            }
            else
            {
                MeldAfEnAan();
            }

        }
        
        /// <summary>
        /// Collects the files in the folder whose extension is ".HDH" in any letter case. A missing
        /// folder gives an empty list. An exception ends the scan and returns whatever was
        /// collected so far.
        /// </summary>
        private List<string> LijstHDHModellen(string targetDirectory)
        {
            List<string> hdhbestanden = new List<string>();
            try
            {
                if (System.IO.Directory.Exists(targetDirectory))
                {
                    foreach (string hdhbestand in System.IO.Directory.GetFiles(targetDirectory))
                    {
                        if (System.IO.Path.GetExtension(hdhbestand).ToUpper() == ".HDH")
                        {
                            if (System.IO.File.Exists(hdhbestand)) hdhbestanden.Add(hdhbestand);
                        }
                    }
                }
            }
            catch (Exception myEx)
            {
                string mesg = myEx.Message;
            }
            return hdhbestanden;
        }

        /// <summary>
        /// An existing path is returned unchanged. Otherwise the first .HDH file in
        /// Directory.GetFiles order is used. If the folder has none, the missing path is still
        /// returned.
        /// </summary>
        private string GeefGecontroleerdProjModPad(string ProjModPad, string ProjModMap)
        {
            if (!System.IO.File.Exists(ProjModPad))
            {
                List<string> hdhmodellen = LijstHDHModellen(ProjModMap);
                if (hdhmodellen != null && hdhmodellen.Count > 0)
                {
                    ProjModPad = hdhmodellen.First();
                }
            }
            return ProjModPad;
        }
        
        /// <summary>
        /// Signs Revit on with the project model path and, when it is known, the Revit version.
        /// Example: document name "Kantoor" gives "&lt;Modellen folder&gt;\Kantoor.HDH", and
        /// version N with build B is sent as "N(B)". Without an open Revit file, a plain sign-on is
        /// sent.
        /// </summary>
        private void RevitAanmeldenBijDBB()
        {
            string revitDocNaam = ZenneZo.ProjectUtils.GeefRvtBestandNaam();
            if (!string.IsNullOrEmpty(revitDocNaam))
            {
                string projectMap = ZenneZo.ProjectUtils.GeefMap(ZenneZo.ProjectUtils.ConfigNivo.Projecten, ZenneZo.ProjectUtils.ConfigMap.Modellen);
                string ProjModPad = System.IO.Path.Combine(projectMap, revitDocNaam + ".HDH");
                ProjModPad = GeefGecontroleerdProjModPad(ProjModPad, projectMap);
                string revitVersieNummer = ApplicatieLader.RevitAddInUILader.RevitVersionNumber;
                if (!string.IsNullOrEmpty(revitVersieNummer))
                {
                    revitVersieNummer = revitVersieNummer + "(" + ApplicatieLader.RevitAddInUILader.RevitVersionBuild + ")";
                    MeldRevitAanBijDBBEnProjectEnVersieCad(ProjModPad, revitVersieNummer);
                }
                else
                {
                    MeldRevitAanBijDBBEnProject(ProjModPad);
                }
            }
            else
            {
                MeldRevitAanBijDBB();
            }
        }

        /// <summary>
        /// The mailbox handle is signed off before signing on again. A pending message, if there is
        /// one, is sent once and then cleared, so it is not sent a second time.
        /// </summary>
        private void MeldAfEnAan()
        {
            DhBerichtenService.DhBericht.MeldAnderAfBijDBB(handleVanDePostbus);
            RevitAanmeldenBijDBB();
            if (pBericht != null)
            {
                pBericht.Verstuur();
                pBericht = null;
            }
        }
        /// <summary>
        /// Heartbeat: when DBB's window handle is gone, the timer is stopped before the modal
        /// message box opens, so no further ticks arrive while it is shown. The form then closes.
        /// </summary>
        private void formsTimer_Tick(object sender, EventArgs e)
        {
            //Hoi, ben je er nog?
            if (DhBerichtenService.DhBericht.HandleVanDBB() == IntPtr.Zero)
            {
                formsTimer.Stop();
                MessageBox.Show(this, "DBB reageert niet meer.");
                formsTimer.Stop();
                Close();
            }
        }

        /// <summary>
        /// Removes and returns the oldest control message in FIFO order, or null when the list is
        /// empty. VolgendeMeetBericht below does the same for measurement messages.
        /// </summary>
        private DhBerichtenService.DhBerichtControleOpdrachtNaarApplicatie VolgendeControleBericht()
        {
            if (ControleBerichten.Count == 0)
            {
                return null;
            }
            DhBerichtenService.DhBerichtControleOpdrachtNaarApplicatie Bericht = ControleBerichten.FirstOrDefault();
            ControleBerichten.RemoveAt(0);
            return Bericht;
        }
        private DhBerichtenService.DhBerichtMeetVerzoekNaarCAD VolgendeMeetBericht()
        {
            if (MeetBerichten.Count == 0)
            {
                return null;
            }
            DhBerichtenService.DhBerichtMeetVerzoekNaarCAD Bericht = MeetBerichten.FirstOrDefault();
            MeetBerichten.RemoveAt(0);
            return Bericht;
        }
        
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process, which
        /// lets this form and DBB agree on the message number. It returns 0 on failure.
        /// </summary>
        private static uint DBBIsGestartMessageId()
        {
            return RegisterWindowMessage(DBBIsGestartWindowMessage);
        }

        private static uint BCFWindowMessageId()
        {
            return RegisterWindowMessage(BCFWindowMessage);
        }

        /// <summary>
        /// The mutex is closed after the base dispose and set to null, so a second Dispose call
        /// does not close it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (mAppMutex != null)
            {
                mAppMutex.Close();
                mAppMutex = null;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(104, 54);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Afbreken";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(12, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(268, 13);
            this.textBox1.TabIndex = 2;
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // DhBerichtOnderschepper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 89);
            this.ControlBox = false;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DhBerichtOnderschepper";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Communicatie met BCB";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DhBerichtOnderschepper_FormClosing);
            this.Load += new System.EventHandler(this.DhBerichtOnderschepper_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
