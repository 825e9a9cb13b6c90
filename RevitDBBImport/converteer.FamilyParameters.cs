/*
 * Fills Revit family parameters and system-family type parameters while an object is converted
 * into a Revit model. KoppelFamilyParameters works on a family document in a fixed order: optional
 * NLRS content properties, the bulk BCB property pass, manufacturer, model and assembly code
 * through ZetFamilyParameter, restored user parameters, WUID, IFC export values, and finally
 * alphabetical sorting. The wall, floor, ceiling and roof entry points each filter the shared BCB
 * property list by a lowercase name list, write the matches into the type, and then share
 * ZetAlgemeneParametersSystemFamilies for manufacturer, model, WUID and IFC. Static state such as
 * the progress form, the IFC class overrides and the sort flag is shared by every call. The file
 * also holds small helper types: a handler for duplicate type names on copy and a failure
 * preprocessor that keeps the last Revit message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using System.IO;
using DhGeometrie;
using LorsaLin;
using DhObject;
using DhDocument;
using DhGeometrieBewerkingen;
using DhBerichtenService;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;


namespace RevitDBBImport
{
    public partial class converteer
    {

        #region Statische methoden

        private static List<string> m_IsWPBTrefwoordenEquals = null;
        private static List<string> m_IsWPBTrefwoordenStartsWith = null;
        private static List<string> m_IsWPBTrefwoordenContains = null;
        private static List<string> m_IsAVTrefwoordenEquals = null;
        private static List<string> m_IsAVTrefwoordenStartsWith = null;
        private static List<string> m_IsAVTrefwoordenContains = null;

        /// <summary>
        /// Koppelt de family parameters van de familie.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="FamDoc">het TemplateDocument. Voor de opbouw wordt gebruik gemaakt van full names (TypeName als prefix)</param>
        /// <param name="readOnly">Geeft aan of een parameter beschrijfbaar moet zijn (benodigd voor n-dimensionaliteit)</param>
        /// <param name="Merk">De parameter op het tabblad Fabrikant</param>
        /// <returns>Een indicator (true bij geslaagd)</returns>

        public static bool KoppelFamilyParameters(string WUIDAlsString, converteer conversieData, Document FamDoc, bool readOnly, string Merk = "", string ModelStr = "", bool InclAanmakenEnFormules = true)
        {
            // Stays false only when FamDoc is null, invalid or not a family document; once that
            // check passes it becomes true, whether or not the individual parameter writes below
            // succeed.
            bool retVal = false;
            // The timer wraps the whole body, so the measured time includes every parameter write
            // and the optional sort.
            using (PerfTimer tim = new PerfTimer("KoppelFamilyParameters"))
            {
                if (FamDoc != null && FamDoc.IsValidObject && FamDoc.IsFamilyDocument)
                {
                    retVal = true;

                    // The NLRS content properties are added first, ahead of the bulk BCB property
                    // pass that follows.
                    if (FamilynameOpbouw.IsNLRS)
                    {
                        VoegNLRSContentParametersToe(FamDoc);
                    }

                    // Processes all shared BCB properties for the family with the caller's
                    // read-only and formula flags; BuiltInCategory.INVALID passes no category
                    // filter.
                    AlroVik.ImportNaarDh.VerwerkEigenschappen(conversieData.ProjectDocument, FamDoc,
                        BCBEigenschappen.Eigenschappen, readOnly, InclAanmakenEnFormules, progress, BuiltInCategory.INVALID);

                    if (progress != null)
                    {
                        progress.AanvullingVoortgang("Manufacturer", Schrijf: true);
                    }

                    FamilyManager familyManager = FamDoc.FamilyManager;
                    // Working copy of readOnly; the alternative-manufacturer path forces it to
                    // true, and it is reset before the model parameter is written.
                    bool readOnly2 = readOnly;

                    //Construeer de naam op basis van de BCB eigenschap Merk en model uit de naam van het object.
                    bool bKonstrueerNaar_Object = false;
                    bool bIncl = InclAanmakenEnFormules;
                    // Asks for a possibly renamed parameter for the "merk" property; an empty
                    // result or the unchanged name means the normal manufacturer value from Merk
                    // is used.
                    string FamParName = converteer.geefAangepasteParmeterNaam("merk", false, true);
                    string WaardeMerk = string.Empty;
                    if (string.IsNullOrEmpty(FamParName) || FamParName.Equals("merk", StringComparison.CurrentCultureIgnoreCase))
                    {
                        WaardeMerk = ProjectUtils.GeefMerknaam(Merk);
                    }
                    else
                    {
                        // Alternatieve parameter Fabrikant voor Familie benaderd met \"\" ipv \\
                        WaardeMerk = GeefGeblokkerdeParameterWaarde(FamParName, "\"\"");
                        readOnly2 = true;
                        bKonstrueerNaar_Object = true;
                        bIncl = true;
                    }

                    // ZetFamilyParameter returns false when the value is empty, the parameter is
                    // absent, nothing is written or Revit throws; in that case the plain Merk name
                    // is written again with the caller's own flags and with quoting. Example: an
                    // alternative parameter that yields an empty string gives false, so the
                    // fallback runs.
                    if (!ZetFamilyParameter(BuiltInParameter.ALL_MODEL_MANUFACTURER, familyManager, WaardeMerk, readOnly2, bIncl, !bKonstrueerNaar_Object))
                    {
                        WaardeMerk = ProjectUtils.GeefMerknaam(Merk);
                        ZetFamilyParameter(BuiltInParameter.ALL_MODEL_MANUFACTURER, familyManager, WaardeMerk, readOnly, InclAanmakenEnFormules, true);
                    }

                    readOnly2 = readOnly;

                    // True when the message is for free drawing but this object is not a
                    // free-drawing object; the model is then written as an editable value and the
                    // assembly code is skipped.
                    bool bSlaOverAan = conversieData.Bericht.IsVrijTekenen && !conversieData.IsVrijTekenenObject;
                    if (bSlaOverAan)
                    {
                        readOnly2 = false;
                    }

                    if (progress != null)
                    {
                        progress.AanvullingVoortgang("Model", Schrijf: true);
                    }
                    // An empty ModelStr writes nothing, because ZetFamilyParameter returns false
                    // on an empty value.
                    ZetFamilyParameter(BuiltInParameter.ALL_MODEL_MODEL, familyManager, ModelStr, readOnly2, InclAanmakenEnFormules, true);
                    // The assembly code is only filled for messages from the STABU_Assemblage
                    // sender, as a plain value with no formula and no quotes.
                    if (!bSlaOverAan && conversieData.Bericht.Afzender == ePostAdres.STABU_Assemblage)
                    {
                        if (progress != null)
                        {
                            progress.AanvullingVoortgang("Assembly Code", Schrijf: true);
                        }
                        // With readOnly false the formula flags are ignored and the placement
                        // layer is set directly through FamilyManager.Set.
                        ZetFamilyParameter(BuiltInParameter.UNIFORMAT_CODE, familyManager, conversieData.Bericht.PlaatsingsLaag, false, false, false);
                    }

                    if (GebruikersParameters != null)
                    {
                        GebruikersParameters.HerstelGebruikersParameters(conversieData.ProjectDocument, familyManager, FamDoc);
                    }

                    // The WUID is written after the user parameters are restored.
                    ZetWUIDinParameter(FamDoc, familyManager, WUIDAlsString);

                    // Returns at once when conversieData already reports its IFC class as set.
                    ZetIFCExportAsWaardes(ref conversieData, conversieData.ProjectDocument, FamDoc);

                    if (progress != null)
                    {
                        // An empty text clears the parameter name shown in the progress form.
                        progress.AanvullingVoortgang("", true);
                    }
                    // Sorting runs last, so parameters added by every earlier step are included.
                    if (SorteerFamilyParameters)
                    {
                        SorteerParameters(familyManager);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets the last write time of the file whose path DhConfiguratie.GeefDBBPad(true) returns;
        /// an empty path, a missing file or an exception while reading the file info leaves the
        /// current time as the result.
        /// </summary>
        private static DateTime GeefAppDatum()
        {
            DateTime appDatum = System.DateTime.Now;
            string appExeTxt = DhConfiguratie.GeefDBBPad(true);
            if (string.IsNullOrEmpty(appExeTxt) || !File.Exists(appExeTxt))
                return appDatum;
            try
            {
                FileInfo fi = new FileInfo(appExeTxt);
                appDatum = fi.LastWriteTime;
            }
            catch (Exception ex)
            {
                // The message is not used further, so appDatum keeps the current time set at the
                // start.
                string sMsg = ex.Message;
            }

            return appDatum;
        }




        /// <summary>
        /// Voegt de content parameters toe aan het Family Document.
        /// </summary>
        /// <remarks>
        /// De datum van de applicatie wordt geschreven als content datum uitgifte.
        /// </remarks>
        /// <param name="doc">Het te wijzigen family document.</param>
        public static void VoegNLRSContentParametersToe(Document doc)
        {
            // Each content property is a text property in the "Onbekend" group; the calls
            // alternate between read-only and editable according to whether the value should stay
            // fixed in the family.
            object waarde = "SellaVel";
            AddReadonlyEigenschap("content creator", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            waarde = "n.a.";
            AddEigenschap("content datum gewijzigd", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            // The issue date is the application file's date in year-month-day form with four, two
            // and two digits, not the moment of conversion.
            waarde = GeefAppDatum().ToString("yyyy-MM-dd");
            AddReadonlyEigenschap("content datum uitgifte", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            waarde = "https://handleiding.example/help/";
            AddEigenschap("content handleiding", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            waarde = "SellaVel";
            AddReadonlyEigenschap("content provider", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);

            // The version text must contain at least four dot-separated parts, otherwise indexing
            // versieDelen throws; the four parts are rejoined with dots behind a "BCB " prefix.
            string[] versieDelen = "2024.2.0.2".Split('.');
            waarde = String.Format("BCB {0}.{1}.{2}.{3}",
                versieDelen[0],
                versieDelen[1],
                versieDelen[2],
                versieDelen[3]);
            AddReadonlyEigenschap("content versie", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            // The Revit version property is only added when a valid document is passed; the other
            // content properties do not depend on doc.
            if (doc != null && doc.IsValidObject)
            {
                waarde = doc.Application.VersionNumber;
                AddReadonlyEigenschap("revit versie", "Onbekend", waarde, true, AlroVik.ParameterSoort.Text);
            }
        }

        /// <summary>
        /// Zet de waarde, als die bestaat, in de parameter met BuiltInParameter biparm.
        /// </summary>
        /// <param name="biparm">Revit builtinparameter zoals Material, Description, Assembly, Model, Mark maar ook some Door and Window parameters zoals DOOR_THICKNESS</param>
        /// <param name="famMgr">De FamilyManager van het te vullen family document.</param>
        /// <param name="val">De in te vullen waarde in de eigenschap.</param>
        /// <param name="readOnly">De schrijf state wordt bepaald door Read Only.</param>
        /// <returns></returns>
        public static bool ZetFamilyParameter(BuiltInParameter biparm, FamilyManager famMgr, string val, bool readOnly, bool InclAanmakenEnFormules, bool gebruikQuates)
        {
            // Returns true only when a value was set or a formula is in place. It returns false
            // for a null manager, an empty value, a parameter missing from the family, read-only
            // without InclAanmakenEnFormules (nothing is written then), or any exception from
            // Revit.
            bool retVal = false;
            if (famMgr == null)
            {
                return retVal;
            }
            if (string.IsNullOrEmpty(val))
            {
                return retVal;
            }
            // Looks up the built-in parameter in the family manager; families without it return
            // null, and the method then returns false.
            FamilyParameter loc_par = famMgr.get_Parameter(biparm);
            if (loc_par != null)
            {
                if (progress != null)
                {
                    progress.AanvullingVoortgang(loc_par.Definition.Name, true);
                }
                try
                {
                    // Read-only parameters are fixed by a formula, so every family type gets the
                    // same value; editable parameters get a value for the current type only.
                    if (readOnly)
                    {
                        if (InclAanmakenEnFormules)
                        {
                            using (PerfTimer tim = new PerfTimer("famMgr.SetFormula"))
                            {
                                // A text value used as a Revit formula must be a quoted string
                                // literal, so gebruikQuates sends the value through Utils.Quoted
                                // first; callers whose value is already a formula expression pass
                                // false.
                                string waarde = (gebruikQuates ? Utils.Quoted(val) : val);

                                // Setting the formula only when it differs avoids a needless
                                // change; an equal formula still counts as success.
                                if (loc_par.Formula != waarde)
                                {
                                    famMgr.SetFormula(loc_par, waarde);
                                }
                                retVal = true;
                            }
                        }
                    }
                    else
                    {
                        using (PerfTimer tim = new PerfTimer("famMgr.Set"))
                        {
                            famMgr.Set(loc_par, val);
                            retVal = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are swallowed and turned into false, which lets
                    // KoppelFamilyParameters fall back to another manufacturer value.
                    string sMsg = ex.Message;
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sorteert de family parameters volgens de default Revit Sortering
        /// </summary>
        /// <param name="famMgr"></param>
        private static void SorteerParameters(FamilyManager famMgr)
        {
            // Sorts ascending by name, and only when the manager has at least one parameter.
            if (famMgr != null)
            {
                IList<FamilyParameter> parameters = famMgr.GetParameters();
                if (parameters != null && parameters.Count > 0)
                {
                    famMgr.SortParameters(ParametersOrder.Ascending);
                }
            }
        }

        /// <summary>
        /// zet de system families Eigenschappen waarden voor default elements in het project indien het xml model document nog geen elements bevat. 
        /// Dit met de bedoeling default elementen zonder ophanging te hebben.
        /// </summary>
        /// <param name="FamType"></param>
        /// <param name="WUIDAlsString"></param>
        /// <param name="conversieData"></param>
        /// <param name="ProjectDocument"></param>
        /// <param name="readOnly"></param>
        /// <param name="Merk"></param>
        /// <param name="ModelStr"></param>
        public void KoppelSystemFamParameters(ElementType FamType, string WUIDAlsString, converteer conversieData, Document ProjectDocument, bool readOnly, string Merk, string ModelStr)
        {
            // Works only on a non-null project document, never on a family document, and needs a
            // type; every failed check returns without changes.
            Document doc = ProjectDocument;
            if (doc == null)
            {
                return;
            }
            if (doc.IsFamilyDocument)
            {
                return;
            }
            if (FamType == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(Merk))
            {
                // The manufacturer is passed to DhBerichtOnderschepper with null as second
                // argument; the type's parameter may itself be null when the type has none.
                DhBerichtOnderschepper.SetManufacturerParameter(FamType.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER), null, Merk);
            }

            if (!string.IsNullOrEmpty(ModelStr))
            {
                Parameter par = FamType.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (par != null)
                {
                    // In a project the model value is set directly on the type parameter; no
                    // formula is involved.
                    string tmpVal = ModelStr;
                    par.Set(tmpVal);
                }
            }

            // The WUID, WUID URL and IFC steps all depend on a non-empty WUID; without it only
            // manufacturer and model are touched.
            if (!string.IsNullOrEmpty(WUIDAlsString))
            {
                Category cat = null;
                // FamType is already known to be non-null here, so cat always comes from the
                // type's category.
                if (FamType != null)
                {
                    cat = FamType.Category;
                }

                ZetWUIDinParameter(WUIDAlsString, FamType, cat, ProjectDocument);

                // Host types (walls, floors, roofs, ceilings in the Revit API) use their own WUID
                // URL overload; other types use the overload with false as third argument.
                HostObjAttributes ho = FamType as HostObjAttributes;
                if (ho != null)
                {
                    ZetWUIDUrlinParameter(WUIDAlsString, ho);

                }
                else
                {
                    ZetWUIDUrlinParameter(WUIDAlsString, FamType, false);
                }

                // The project document is passed as both project and family document, so the last
                // argument of the IFC call, taken from IsFamilyDocument, is false.
                ZetIFCExportAsWaardes(ref conversieData, doc, doc);
            }
        }

        /// <summary>
        /// Semicolon-separated names of the BCB properties that are copied into wall types.
        /// </summary>
        private static string m_VerwerkWallTypeEigenschappenString = "dragend;bevindt zich buiten";
        private static string[] m_VerwerkWallTypeEigenschappen = null;
        public static string[] VerwerkWallTypeEigenschappen
        {
            get
            {
                // Built on first access: the source text is lowercased and split on ';', so the
                // result can be matched against lowercased property names. Example: a property
                // named "Dragend" becomes "dragend" and matches.
                if (m_VerwerkWallTypeEigenschappen == null || m_VerwerkWallTypeEigenschappen.Count() == 0)
                {
                    m_VerwerkWallTypeEigenschappenString = m_VerwerkWallTypeEigenschappenString.ToLower();
                    m_VerwerkWallTypeEigenschappen = m_VerwerkWallTypeEigenschappenString.Split(';');
                }
                return m_VerwerkWallTypeEigenschappen;
            }
        }

        /// <summary>
        /// Same lazy lowercase split as for walls, for floor types.
        /// </summary>
        private static string m_VerwerkFloorTypeEigenschappenString = "dragend;bevindt zich buiten";
        private static string[] m_VerwerkFloorTypeEigenschappen = null;
        public static string[] VerwerkFloorTypeEigenschappen
        {
            get
            {
                if (m_VerwerkFloorTypeEigenschappen == null || m_VerwerkFloorTypeEigenschappen.Count() == 0)
                {
                    m_VerwerkFloorTypeEigenschappenString = m_VerwerkFloorTypeEigenschappenString.ToLower();
                    m_VerwerkFloorTypeEigenschappen = m_VerwerkFloorTypeEigenschappenString.Split(';');
                }
                return m_VerwerkFloorTypeEigenschappen;
            }
        }

        /// <summary>
        /// Splitting this text on ';' gives three names for ceiling types.
        /// </summary>
        private static string m_VerwerkCeilingTypeEigenschappenString = "bevindt zich buiten;brandwerendheid E(min);brandwerendheid";
        private static string[] m_VerwerkCeilingTypeEigenschappen = null;
        public static string[] VerwerkCeilingTypeEigenschappen
        {
            get
            {
                if (m_VerwerkCeilingTypeEigenschappen == null || m_VerwerkCeilingTypeEigenschappen.Count() == 0)
                {
                    m_VerwerkCeilingTypeEigenschappenString = m_VerwerkCeilingTypeEigenschappenString.ToLower();
                    m_VerwerkCeilingTypeEigenschappen = m_VerwerkCeilingTypeEigenschappenString.Split(';');
                }
                return m_VerwerkCeilingTypeEigenschappen;
            }
        }

        /// <summary>
        /// Same lazy lowercase split as for walls, for roof types.
        /// </summary>
        private static string m_VerwerkRoofTypeEigenschappenString = "dragend;bevindt zich buiten";
        private static string[] m_VerwerkRoofTypeEigenschappen = null;
        public static string[] VerwerkRoofTypeEigenschappen
        {
            get
            {
                if (m_VerwerkRoofTypeEigenschappen == null || m_VerwerkRoofTypeEigenschappen.Count() == 0)
                {
                    m_VerwerkRoofTypeEigenschappenString = m_VerwerkRoofTypeEigenschappenString.ToLower();
                    m_VerwerkRoofTypeEigenschappen = m_VerwerkRoofTypeEigenschappenString.Split(';');
                }
                return m_VerwerkRoofTypeEigenschappen;
            }
        }

        /// <summary>
        /// Switches the whole system-family BCB property step on or off; it defaults to on.
        /// </summary>
        private static bool m_VerwerkBCBEigenschappenInSystemFamily = true;
        public static bool VerwerkBCBEigenschappenInSystemFamily
        {
            get { return m_VerwerkBCBEigenschappenInSystemFamily; }
            set { m_VerwerkBCBEigenschappenInSystemFamily = value; }
        }
        
        /// <summary>
        /// Verwerk de in RvEigenschappen voorkomende eigenschappen in het type als weergegeven in de typecatalog van het template bestand.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="projDoc">het ProjectDocument</param>
        /// <param name="biCategory">Bepaalt de Categorie.</param>
        /// <param name="elemtype">De WallType waarvan de parameters moeten worden gevuld.</param>
        public bool VerwerkSystemFamilyBCBEigenschappen(converteer conversieData, Document projDoc, BuiltInCategory biCategory, ElementType elemtype, string[] VerwerkTypeEigenschappen)
        {
            // Returns false when the feature is off or the name list is empty; otherwise the
            // result of the last property written into elemtype. Example: two matching properties
            // where the first write succeeds and the second fails give false.
            bool retVal = false;

            if (VerwerkBCBEigenschappenInSystemFamily)
            {
                if (VerwerkTypeEigenschappen == null || VerwerkTypeEigenschappen.Count() == 0)
                {
                    return retVal;
                }
                List<AlroVik.EigenschapDh> tmpEigenschappen = new List<AlroVik.EigenschapDh>();
                // The count is read once; the loop relies on the shared property list not changing
                // while it runs.
                int eigCount = BCBEigenschappen.Eigenschappen.Count;

                #region Vul eigenschappenlijst
                for (int i = 0; i < eigCount; i++)
                {
                    AlroVik.EigenschapDh eig = BCBEigenschappen.Eigenschappen[i];
                    if (eig != null)
                    {
                        string eigNaam = eig.Naam;
                        // Exact match after lowercasing the property name; the list must already
                        // be lowercase, which the Verwerk*TypeEigenschappen getters ensure.
                        if (VerwerkTypeEigenschappen.Contains(eigNaam.ToLower()))
                        {
                            // Works on a copy, so clearing ReadOnly and forcing the value does not
                            // change the shared BCB property.
                            AlroVik.EigenschapDh eigCopy = new AlroVik.EigenschapDh(eig);
                            eigCopy.ReadOnly = false;
                            eigCopy.ForceerZetWaarde = true;
                            tmpEigenschappen.Add(eigCopy);
                        }
                    }
                }
                #endregion

                #region Verwerk eigenschappenlijst
                // A null form means this pass shows no progress.
                FormVoortgang form = null;
                // The selected copies are processed against the project document as editable,
                // without creating parameters or formulas, for the given category.
                AlroVik.ImportNaarDh.VerwerkEigenschappen(conversieData.ProjectDocument, projDoc,
                        tmpEigenschappen, false, false, form, biCategory);

                if (tmpEigenschappen.Count > 0)
                {
                    Category cat = null;
                    // With BuiltInCategory.INVALID no category is looked up and cat stays null.
                    if (biCategory != BuiltInCategory.INVALID)
                    {
                        cat = projDoc.getCategory(biCategory);
                    }

                    if (elemtype != null)
                    {
                        foreach (AlroVik.EigenschapDh eig in tmpEigenschappen)
                        {
                            // retVal is overwritten by each property, so only the last write
                            // decides the result.
                            retVal = ZetEigenschapWaardeInParameter(eig, elemtype, cat, projDoc);
                        }
                    }
                }
                #endregion
            }
            return retVal;
        }

        /// <summary>
        /// Koppelt de parameters van het object aan de parameters van de gekoppelde Wall.Type.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="wt">Het WallType object van het Revit project dat wordt gekoppeld aan het systeemmuur type.</param>
        /// <param name="WUIDAlsString">De WUID</param>
        /// <param name="ProjectDocument">het ProjectDocument</param>
        /// <param name="Merk">De parameter op het tabblad Fabrikant</param>
        /// <param name="ModelStr">De parameter op het tabblad Identificatie</param>
        public void KoppelWallParameters(WallType wt, string WUIDAlsString, converteer conversieData, Document ProjectDocument, string Merk, string ModelStr)
        {
            // Same guards as for system types in general: a non-null project document that is not
            // a family document and a non-null wall type.
            Document doc = ProjectDocument;
            if (doc == null)
            {
                return;
            }
            if (doc.IsFamilyDocument)
            {
                return;
            }
            if (wt == null)
            {
                return;
            }

            // Wall-specific BCB properties are written first, then manufacturer, model, WUID and
            // IFC through the shared helper.
            BuiltInCategory cat = BuiltInCategory.OST_Walls;
            VerwerkSystemFamilyBCBEigenschappen(conversieData, doc, cat, wt, VerwerkWallTypeEigenschappen);
            ZetAlgemeneParametersSystemFamilies(wt, WUIDAlsString, Merk, ModelStr, cat, conversieData, ProjectDocument);
        }

        /// <summary>
        /// Koppelt de parameters van het object aan de parameters van de gekoppelde FloorType.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="ft">Het FloorType object van het Revit project dat wordt gekoppeld aan het systeemvloer type.</param>
        /// <param name="WUIDAlsString">De WUID</param>
        /// <param name="ProjectDocument">het ProjectDocument</param>
        /// <param name="Merk">De parameter op het tabblad Fabrikant</param>
        /// <param name="ModelStr">De parameter op het tabblad Identificatie</param>
        public void KoppelFloorParameters(FloorType ft, string WUIDAlsString, converteer conversieData, Document ProjectDocument, string Merk, string ModelStr)
        {
            // Same guards and order as for walls, for floor types.
            Document doc = ProjectDocument;
            if (doc == null)
            {
                return;
            }
            if (doc.IsFamilyDocument)
            {
                return;
            }
            if (ft == null)
            {
                return;
            }

            // Uses the floor category and the floor property name list.
            BuiltInCategory cat = BuiltInCategory.OST_Floors;
            VerwerkSystemFamilyBCBEigenschappen(conversieData, doc, cat, ft, VerwerkFloorTypeEigenschappen);
            ZetAlgemeneParametersSystemFamilies(ft, WUIDAlsString, Merk, ModelStr, cat, conversieData, ProjectDocument);
        }

        /// <summary>
        /// Koppelt de parameters van het object aan de parameters van de gekoppelde CeilingType.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="ct">Het CeilingType object van het Revit project dat wordt gekoppeld aan het plafondaansluitingstype. (Systeemplafond)</param>
        /// <param name="WUIDAlsString">De WUID</param>
        /// <param name="ProjectDocument">het ProjectDocument</param>
        /// <param name="Merk">De parameter op het tabblad Fabrikant</param>
        /// <param name="ModelStr">De parameter op het tabblad Identificatie</param>
        public void KoppelCeilingParameters(CeilingType ct, string WUIDAlsString, converteer conversieData, Document ProjectDocument, string Merk, string ModelStr)
        {
            // Same guards and order as for walls, for ceiling types.
            Document doc = ProjectDocument;
            if (doc == null)
            {
                return;
            }
            if (doc.IsFamilyDocument)
            {
                return;
            }
            if (ct == null)
            {
                return;
            }

            // Uses the ceiling category and its three-name property list.
            BuiltInCategory cat = BuiltInCategory.OST_Ceilings;
            VerwerkSystemFamilyBCBEigenschappen(conversieData, doc, cat, ct, VerwerkCeilingTypeEigenschappen);
            ZetAlgemeneParametersSystemFamilies(ct, WUIDAlsString, Merk, ModelStr, cat, conversieData, ProjectDocument);
        }

        /// <summary>
        /// Koppelt de parameters van het object aan de parameters van de gekoppelde RoofType.
        /// </summary>
        /// <param name="conversieData">De conversie data uit de RevitImportData klasse</param>
        /// <param name="rt">Het RoofType object van het Revit project dat wordt gekoppeld aan het dakaansluitingstype. (Systeemdak)</param>
        /// <param name="WUIDAlsString">De WUID</param>
        /// <param name="ProjectDocument">het ProjectDocument</param>
        /// <param name="Merk">De parameter op het tabblad Fabrikant</param>
        /// <param name="ModelStr">De parameter op het tabblad Identificatie</param>
        public void KoppelRoofParameters(RoofType rt, string WUIDAlsString, converteer conversieData, Document ProjectDocument, string Merk, string ModelStr)
        {
            // Same guards and order as for walls, for roof types.
            Document doc = ProjectDocument;
            if (doc == null)
            {
                return;
            }
            if (doc.IsFamilyDocument)
            {
                return;
            }
            if (rt == null)
            {
                return;
            }

            // Uses the roof category and the roof property name list.
            BuiltInCategory cat = BuiltInCategory.OST_Roofs;
            VerwerkSystemFamilyBCBEigenschappen(conversieData, doc, cat, rt, VerwerkRoofTypeEigenschappen);
            ZetAlgemeneParametersSystemFamilies(rt, WUIDAlsString, Merk, ModelStr, cat, conversieData, ProjectDocument);
        }

        /// <summary>
        /// Zet de algemene parameters (fabrikant, model, WUID en IFC export) van een systeemfamily type.
        /// </summary>
        private void ZetAlgemeneParametersSystemFamilies(ElementType et, string WUIDAlsString, string Merk, string ModelStr, BuiltInCategory cat, converteer conversieData, Document ProjectDocument)
        {
            // et is not checked for null here; each caller returns earlier on a null type.
            if (!string.IsNullOrEmpty(Merk))
            {
                DhBerichtOnderschepper.SetManufacturerParameter(et.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER), null, Merk);
            }

            if (!string.IsNullOrEmpty(ModelStr))
            {
                Parameter par = et.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (par != null)
                {
                    string tmpVal = ModelStr;
                    par.Set(tmpVal);
                }
            }

            // WUID, WUID URL and IFC values are only written when a WUID is given.
            if (!string.IsNullOrEmpty(WUIDAlsString))
            {
                ZetWUIDinParameter(WUIDAlsString, et, cat, ProjectDocument);
                // Uses the general overload with false for every type, also for host types, unlike
                // KoppelSystemFamParameters.
                ZetWUIDUrlinParameter(WUIDAlsString, et, false);
                // The project document is passed as both project and family document, as in
                // KoppelSystemFamParameters.
                ZetIFCExportAsWaardes(ref conversieData, ProjectDocument, ProjectDocument);
            }
        }

        #endregion

        #region Attributen
        private static Dictionary<string, double> m_X_RotationTrefwoorden = null;
        private static Dictionary<string, double> m_Y_RotationTrefwoorden = null;
        private static Dictionary<string, double> m_ProfileZ_RotationTrefwoorden = null;
        private static bool m_KozijnTypeParametersVerwerkt = false;

        public static Dictionary<string, string> m_MappingLijnvormigePlaatsingen1 = new Dictionary<string, string>();
        public static Dictionary<string, string> m_MappingLijnvormigePlaatsingen2 = new Dictionary<string, string>();

        /// <summary>
        /// Structuurmateriaal waaraan de revit-structuur gekoppeld wordt.
        /// </summary>
        private static AlroVik.EigenschapDh m_KenmerkendeGrondstof = null;
        private static string m_CorrectieNlSfBCode = string.Empty;
        private static double m_laagdiktelosseschil = -1;
        private static Dictionary<string, string> m_IFC4Entities = new Dictionary<string, string>();
        private static Dictionary<string, int> m_IFC4EntityTypes = new Dictionary<string, int>();
        private static Dictionary<string, Dictionary<string, string>> m_IFCPredefinedTypeMappings = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Materiaalgegevens t.b.v. een object.
        /// </summary>
        private static DhgRevitMateriaal m_DhgMateriaal = null;
        private static bool m_MateriaalIsGezet = false;
        private static Material m_ElementMaterial = null;

        private static string m_StrucMaterialNaam = string.Empty;

        public static bool m_MaakCurveArrayHeeftBoog = false;
        public static bool m_MaakDhGePolylijnHeeftBoog = false;


        private static bool m_AutodeskRfaToestaan = true;
        private static double m_SymboolSchaalFactor = 3;

        /// <summary>
        /// De lijst met Autodesk Rfa's die uitgesloten moeten worden
        /// </summary> 
        public static List<string> AutodeskRfaListUitsluiten = new List<string>();
        /// <summary>
        /// De lijst met alle reeds toegevoegde Autodesk Rfa's
        /// </summary>
        public static List<RfaData> AutodeskRfaList = new List<RfaData>();
        /// <summary>
        /// De lijst met de parameters van de toegevoegde Autodesk Rfa's
        /// </summary>
        public static List<RfaParametersData> AutodeskRfaParametersList = new List<RfaParametersData>();
        /// <summary>
        /// De lijst met alle reeds toegevoegde BCB Rfa's
        /// </summary>
        public static List<RfaData> BCBRfaList = new List<RfaData>();
        /// <summary>
        /// De lijst met de parameters van de toegevoegde BCB Rfa's
        /// </summary>
        public static List<RfaParametersData> BCBRfaParametersList = new List<RfaParametersData>();
        public static Dictionary<string, string> FabrikantCodeLijst = new Dictionary<string, string>();
        private static string m_LastUsedFabrikant = string.Empty;
        private static string m_LastUsedFabrikantCode = string.Empty;

        private static FamilyNameOpbouw m_FamilynameOpbouw = new FamilyNameOpbouw();
        private static OmschrijvingMerkType m_FamilyOmschrijvingMerkType = new OmschrijvingMerkType();
        private static string m_ConversieLogBestand = "C:\\temp\\BCBRevitConversieLog.txt";
        private static string m_ConversieLogBronVariabele = string.Empty;


        /// <summary>
        /// Plain holder for a dimension parameter: a Revit name, a BCB name and a numeric value,
        /// with no validation in the setters.
        /// </summary>
        public class FamilyDimensionParameter
        {
            string m_naam = string.Empty;
            string m_bcbnaam = string.Empty;
            double m_value;

            public string Naam
            {
                get
                {
                    return m_naam;
                }

                set
                {
                    m_naam = value;
                }
            }

            public string BCBNaam
            {
                get
                {
                    return m_bcbnaam;
                }

                set
                {
                    m_bcbnaam = value;
                }
            }

            public double Value
            {
                get
                {
                    return m_value;
                }

                set
                {
                    m_value = value;
                }
            }
        }

        /// <summary>
        /// Shared by all conversions; it starts empty.
        /// </summary>
        private static List<FamilyDimensionParameter> m_familydimensionparameters = new List<FamilyDimensionParameter>();


        /// <summary>
        /// De naam van de parameters waarin de WUID wordt gewijzigd
        /// </summary>
        public static string ParameterNameBCBWUID = "BCB WUID";
        public static string BCBOnlineUrl = "https://objectbibliotheek.example";
        public static string BCBOnlineWUIDUrl = "https://objectbibliotheek.example?WUID=";
        public static string BCBOnlineWUIDUrlSlash = "https://objectbibliotheek.example/?WUID=";
        public static string BCBOnlineShortenedWUIDUrl = "https://objectbibliotheek.example/s/";

        /// <summary>
        /// Indien niet bepaald wordt gewerkt zonder voortgangbalk
        /// </summary>
        public static FormVoortgang progress = null;
        /// <summary>
        /// Indien true worden de Revit familyparameters gesorteerd volgens de standaard Revit sortering
        /// </summary>
        public static bool SorteerFamilyParameters = true;

        /// <summary>
        /// When copied types clash by name, the types already in the destination document are kept
        /// and the incoming ones are not used.
        /// </summary>
        public class CopyUseDestination : IDuplicateTypeNamesHandler
        {
            public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
            {
                return DuplicateTypeAction.UseDestinationTypes;
            }
        }

        /// <summary>
        /// Verwerkt de meldingen van Revit en bewaart alleen de laatste foutmelding.
        /// </summary>
        public class FailurePreproccessor : IFailuresPreprocessor
        {
            /// <summary>
            /// Holds the description of the last failure handled, not a list of all failures.
            /// </summary>
            public string ErrorMessage { get; set; }
            public string ErrorSeverity { get; set; }
            public FailurePreproccessor()
            {
                this.ErrorMessage = string.Empty;
                this.ErrorSeverity = string.Empty;
            }

            /// <summary>
            /// Each failure is recorded; warnings are deleted, errors are resolved. If any error
            /// was resolved the transaction proceeds with commit, otherwise processing continues.
            /// Example: only two warnings give Continue with both deleted.
            /// </summary>
            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();
                bool resultshown = false;
                foreach (FailureMessageAccessor failure in failures)
                {
                    FailureDefinitionId failureDefId = failure.GetFailureDefinitionId();
                    try
                    {
                        // Reading the description and handling the severity are separate try
                        // blocks, so a failing description read still lets the failure be deleted
                        // or resolved.
                        ErrorMessage = failure.GetDescriptionText();
                    }
                    catch
                    {
                        ErrorMessage = "Onbekende fout";
                    }
                    try
                    {
                        FailureSeverity failureSeverity = failure.GetSeverity();
                        ErrorSeverity = failureSeverity.ToString();
                        if (failureSeverity == FailureSeverity.Warning)
                        {
                            failuresAccessor.DeleteWarning(failure);
                        }
                        else
                        {
                            failuresAccessor.ResolveFailure(failure);
                            resultshown = true;
                        }
                    }
                    catch { }
                }
                if (resultshown)
                    return FailureProcessingResult.ProceedWithCommit;
                else
                    return FailureProcessingResult.Continue;
            }
        }

        #region Default instellingen
        /// <summary>
        /// De naam van het default kozijn-sjabloon. 
        /// </summary>
        private static string m_DefaultKozijnSjabloon = "BCB Kozijn.rft";
        /// <summary>
        /// NLRS is the default structure standard.
        /// </summary>
        private static StructuurStandaard m_DefaultStructuur = StructuurStandaard.NLRS;

        public string revitClasse { get; set; }
        public string NlSfbCode { get; set; }
        public static string ContentDistributorId { get; set; }
        public string BitmapNaam { get; set; }
        public string ArceerPatroon { get; set; }
        public string ArceerPatroonNaam { get; set; }
        public int BitmapXschaal { get; set; }
        public int BitmapYschaal { get; set; }
        public double BitmapHoek { get; set; }

        public bool Is2DConversieGewenst { get; set; }
        public bool Forceer { get; set; }
        public int CoarseSchaal { get; set; }
        public int MediumSchaal { get; set; }
        public int FineSchaal { get; set; }

        public string PlaatsingsLaag { get; set; }
        public bool VulMateriaalOverride { get; set; }

        /// <summary>
        /// Wraps m_DetailNiveau, the detail level used for the conversion.
        /// </summary>
        public DetailNiveau converteerVoorLevel
        {
            get
            {
                return m_DetailNiveau;
            }
            set
            {
                m_DetailNiveau = value;
            }
        }

        /// <summary>
        /// Alle door BCB gedefinieerde grondstoffen met daaraan gekoppeld de BCBgrondstof
        /// </summary>
        public Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen {
            get
            {
                return m_BCBGrondstoffenEigenschappen;
            }
            set
            {
                m_BCBGrondstoffenEigenschappen = value;
            }
        }

        /// <summary>
        /// Alle door BCB gedefinieerde family eigenschappen
        /// </summary>
        public Dictionary<string, DhRvFamEigenschappen> BCBFamilyEigenschappen
        {
            get
            {
                return m_BCBFamilyEigenschappen;
            }
            set
            {
                m_BCBFamilyEigenschappen = value;
            }
        }

        /// <summary>
        /// Het in te lezen Templaatbestand met de functies die als leidend bij plaatsen van een element wordt gebruikt.
        /// </summary>
        public DhRvTemplateFunctionData SjabloonEnFunctieData
        {
            set
            {
                m_SjabloonEnFunctieData = value;

            }
            get
            {
                return m_SjabloonEnFunctieData;
            }
        }

        /// <summary>
        /// De IFC classification.
        /// </summary>
        public static string IFCKlasse
        {
            get { return m_IFCKlasse; }
            set { m_IFCKlasse = value; }
        }
        private static string m_IFCKlasse = string.Empty;
        /// <summary>
        /// De IFC classification type.
        /// </summary>
        public static string IFCKlasseType
        {
            get { return m_IFCKlasseType; }
            set { m_IFCKlasseType = value; }
        }
        private static string m_IFCKlasseType = string.Empty;

        /// <summary>
        /// Skipped when the IFC class is already set. Static IFCKlasse and IFCKlasseType overrides
        /// take precedence; otherwise both are asked from conversieData, and GeefIFCPredefinedType
        /// gets ifcClass by reference so it can change the class before it is written.
        /// </summary>
        private static void ZetIFCExportAsWaardes(ref converteer conversieData, Document ProjDoc, Document FamDoc)
        {
            if (conversieData.IFCClassIsGezet)
            {
                return;
            }

            string ifcClass = IFCKlasse;
            if (string.IsNullOrEmpty(ifcClass))
            {
                ifcClass = conversieData.GeefIFCClass();
            }

            string ifcClassType = IFCKlasseType;
            if (string.IsNullOrEmpty(ifcClassType))
            {
                ifcClassType = conversieData.GeefIFCPredefinedType(ref ifcClass);
            }

            if (progress != null)
            {
                progress.AanvullingVoortgang("IFC", true);
            }
            // The last argument tells the IFC helper whether the project document is itself a
            // family document.
            AlroVik.IFCParameters.ZetIfcExportAs(ProjDoc, FamDoc, ifcClass, ifcClassType, ProjDoc.IsFamilyDocument);
        }

        /// <summary>
        /// Constant result: stairs are always treated as using the general template.
        /// </summary>
        public bool TrappenAlsAlgemeenSjabloon()
        {
            return true;
        }
        #endregion

        #endregion

        #region methoden

        /// <summary>
        /// Verwijdert recursief de gatplaatsingen uit de 2D modeldefinitie.
        /// </summary>
        private void VerwijderDhGatPlaatsingIn2D(IDhGeModelDefinitie modelDef, DhGeModelDefinities definities)
        {
            // Iterates a ToList snapshot so removing elements from modelDef does not break the
            // enumeration. Planar 2D placements with the hole definition code are removed, and for
            // every model placement with a code the referenced definition is cleaned recursively.
            if (modelDef != null)
            {
                foreach (DhGeElement element in modelDef.Elementen.AsEnumerable<DhGeElement>().ToList())
                {
                    if (element is DhGeModelPlaatsing)
                    {
                        DhGe2DVlakvormigePlaatsing vlakPlaatsing = element as DhGe2DVlakvormigePlaatsing;
                        if (vlakPlaatsing != null && vlakPlaatsing.Code.Equals(DhGeCadCode.GatDefinitieCode))
                        {
                            // Removal is by object id; the recursion below still runs for the
                            // removed placement's code.
                            modelDef.Elementen.Remove(element.ObjectId);
                        }
                        string code = (element as DhGeModelPlaatsing).Code;
                        if (!string.IsNullOrEmpty(code))
                        {
                            // The code is used as key into definities, so nested definitions are
                            // cleaned depth first.
                            VerwijderDhGatPlaatsingIn2D(definities[code], definities);
                        }
                    }
                }
            }
        }

        public partial class GatDefinitieInformatie
        {
            /// <summary>
            /// Stores typering, bounding box and origin; openbreekPolygoon is not set here and
            /// stays null until assigned.
            /// </summary>
            public GatDefinitieInformatie(ObjectTypering tp, BoundingBoxXYZ bb, DhGePunt org)
            {
                typering = tp;
                afmeting = bb;
                oorsprong = org;
            }

            public ObjectTypering typering { get; set; }

            public CurveArray openbreekPolygoon { get; set; }
        }
        #endregion
    }
}
