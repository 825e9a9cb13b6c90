/*
 * Converts a placement message (Bericht) into Revit content: it restyles or draws detail lines,
 * finds an area tag, fetches a filled region type, and builds a family symbol from a template or
 * an existing Rfa. MaakAlgemeneVorm does most of the work. It opens or edits a family document and
 * settles the family type name, category, shared and work-plane flags and parameters. It then runs
 * the IModelleer 3D conversion, draws the symbolic detail and flip controls, places label offsets,
 * and hands the document to SaveFamilyEnLaadFamilyInstance. State lives in fields and properties
 * that the methods share, such as Bericht, ProjectDocument, transaction and stat. The order of
 * transactions matters: the ZenneZo.DBBTransaction is committed before converteer3DNaarDocument
 * runs, and a fresh Transaction is started afterwards for the remaining edits.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Attributes;

using DhObject;
using ZenneZo;
using DhRevitDBBCommon;
using DhRevitCommonUI;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhDocument;
using DhBerichtenService;
using SolbeDex;
using System.Runtime;
using AlroVik;
using static RevitDBBImport.converteer;
using System.Windows.Media;
using System.Runtime.Remoting.Messaging;
using System.Runtime.ExceptionServices;
using static Autodesk.Revit.DB.Material;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Annotation;
using DhRevitDBBCommon.RoomArea;
using static DhRevitDBBCommon.Annotation.DhRvLines;


namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    public partial class converteer

    {
        #region Public Const en lokale VAR

        public const string CodeLinksDraaiend = "_L";
        public const string CodeRechtsDraaiend = "_R";
        public const string CodeGespiegeld = "_sp";
        private bool m_SOLRADEXAanroep;
        private bool m_IsKozijnModuleKozijn;
        private TransactionStatus m_stat;
        private RfaBronType m_RfaBron;
        private bool m_GebruikRftGeometry;
        private bool m_GebruikRfaBasis;
        private bool m_GebruikAutodeskRfa;
        private bool m_GebruikBCBRfaUitStorage;
        private bool m_GebruikTypeCatalog;
        private bool m_GebruikRevitProject;
        private bool m_BronIsNativeRfa;
        private bool m_RevitBronBestaat;
        private bool m_DialoogVariantPlaatsingenUitsluiten;
        private bool m_MaakAlleenProfielFamily;
        private bool m_SharedFamily;
        private RevitVrijTekenenFamiliesTypes m_plaatsVrijTekenenfamilytype;
        private string m_pendingfileNaam;
        private bool m_familytypebestaat = false;
        private bool m_familybestaatinproject = false;
        private string[] m_TypeCatelogHeaderParam;
        private string[] m_TypeCatelogParamData;
        private const string mappinglijstfilenamelijnvormigeplaatsingen = "mappinglijst_lijnvormige_plaatsingen.txt";
        private const string GM = "Algemene vorm (Generic Model)";
        private const string SF = "Balk (Structural Framing)";
        private const string SE = "Vloerrand (Slab Edge)";
        private double m_plaatdikte = 195; // standaard plaatdikte zonodig altijd overschrijven
        private double m_balkbreedte = 100;  // zonodig overschrijven standaardwaardering
        private double m_balkhoogte = 160;   // zonodig overschrijven standaardwaardering
        private bool m_MateriaalByCategory;
        private FamilySymbol m_Symbol_BCB_Gespiegeld = null;
        private FamilySymbol m_Symbol_BCB_Linksdraaiend = null;
        private List<FamilySymbol> m_Symbol_BCB_Verstek = null;
        private bool m_Gebruik_BCB_Gepiegeld;
        private bool m_Gebruik_BCB_LinksRechtsDraaiend;
        private bool m_Gebruik_BCB_VerstekUiteinden;
        private bool m_Gebruik_AlleenBasisMateriaal;

        private string[] m_VariantTypeSyncParmNamen = new string[] { "bcb_omschrijving", "bcb_kwaliteitsniveau", "bcb_type", "bcb_materiaaltag", "bcb_verstektype" };

        //----------------------------------------------------------
        #endregion

        #region separate members

        private bool mIsDitEenKozijn;
        Document mProjectDocument;
        Document mParentFamilyDocument;
        private bool m_ConversieFoutGedetecteerd;
        const double MINLENGTEMARGE = 0.013;

        #endregion

        #region constantes

        public const string ContentDistributor = "bcb";
        public const string ContentDistributorSOLRADEX = "solradex";
        public const string ContentDistributorRSF = "rsf";

        private bool m_IsVrijtekenenMateriaal;
        private bool m_IsVrijTekenenObject;
        private bool m_IsVrijtekenenPresentatie;
        private bool m_IsVrijtekenenMetDikte;
        private bool m_GenereerFamilyNaamOpnieuw;

        private bool m_RevitTypeCatalogGebruikt;

        private static EigenschapVanDh m_BCBEigenschappen;
        public static OpbouwEigenschapVanDh BCBOpbouwEigenschappen;
        public static GebruikersParametersPerElement GebruikersParameters;

        private List<EigenschapDh> mRevitFamilyTypeNameOpbouwEigenschappen;
        private Dictionary<string, EigenschapDh> mRevitFamilyParameterVerwijzingen;
        public string HeadlessGuid;

        private DhGeometrie.DhGeAfbeeldStempel3D stempeltje3DWeergave;

        private Guid stijlDefId;
        private bool m_Forceer1Schaal;
        /// <summary>
        /// Cache of polygons keyed by an (element, scale set) pair; the KeyValuePair key compares
        /// both members, so the same element under two scale sets gives two entries.
        /// </summary>
        private Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGeometrie.DhGePolygonen> m_polygonenPerSchaalSet;
        private ElementId m_ProjectProfileId;
        private bool m_IFCClassIsGezet;

        #endregion

        #region mappinglijsten
        const string mappinglijstAutodeskFilename = "mappinglijst_autodeskrfa.txt";
        const string mappinglijstAutodeskParametersFilename = "mappinglijst_autodeskrfa_parameters.txt";
        const string mappinglijstBCBFilename = "mappinglijst_BCBrfa.txt";
        const string mappinglijstBCBParametersFilename = "mappinglijst_BCBrfa_parameters.txt";
        const string mappinglijstFabrikanten = "mappinglijst_fabrikanten.txt";
        const string recourcename = "RevitDBBImport.Resources.";
        #endregion

        #region Gebruikte Rfa informatie
        /// <summary>
        /// gebruikte rfa bron
        /// </summary>
        private RfaBronType m_GebruikteRfaBronType;
        /// <summary>
        /// Null until an Rfa mapping has been resolved; code reading it must allow for null.
        /// </summary>
        private RfaData m_CurrentRfaData = null;
        private RfaParametersData m_CurrentRfaParametersData = null;

        const string EigRevitTypeCatalogContent = "revit_type_catalog";
        const string EigRevitRfaFileName = "revit_type_catalog_filename";
        const string EigRevitTypeCatalogEntry = "revit_type_catalog_entry";
        const string EigRevitType = "revit_family_type";
        const string EigRevitTypeName = "revit_type_filename";
        public const string EigRevitTypeNameOpbouw = "revit_type_naamopbouw";

        private bool m_IsRekbaarInEenRichting;

        private bool m_WUIDGezet;
        private bool m_WUID_UrlGezet;
        private DhBerichtPlaatsingNaarRevit m_Bericht;
        private bool m_VoorstelNieuweConversieFunctie;
        #endregion

        private DhGeometrie.DhGeGeometrie mBcbGeometrie;
        private Guid mLiggerMateraalId = Guid.Empty;
        // backingFields
        private string m_MateriaalOmschrijving;
        private string m_RevitTypeCatalogContent;
        private string m_RevitRfaName;
        private string m_RevitTypeCatalogEntry;
        private string m_RevitFamilyOmschrijving;
        private string m_RevitFamilyTypeName;
        private string m_RevitFamilyTypeNameOpbouw;
        private string mBCBTemplateOverride;
        private bool mIsHeadlessVerzoek;
        private double mBcbSchilDikte;
        private double mBcbDikte;
        private double mBcbBreedte;
        private double mBcbHoogte;

        //--------------------------------
        #region Functions
        #region publiek
        public Autodesk.Revit.DB.Line MaakLijn(out Category LijnCategory)
        {
            // Wraps ProjectDocument in a UIDocument to reach the current selection and post
            // commands; doc is the same document as ProjectDocument.
            UIDocument uiDoc = new UIDocument(ProjectDocument);
            Document doc = uiDoc.Document;
            // First() throws when the document holds no GraphicsStyle at all; the value found here
            // is replaced once the line category is known.
            Autodesk.Revit.DB.GraphicsStyle grstyle = ZenneZo.Utils.GetElementsOfType(doc, typeof(GraphicsStyle)).First() as GraphicsStyle;
            string naam = FamilyNaam;
            int modelindex = Bericht.ModelIndex;
            DhGeometrie.DhGeGeometrie geo = Bericht.Inhoud.Container;
            // Family documents derive the line category from the detail-components category, and
            // project documents from the Lines category; both pass the section at
            // Bericht.ModelIndex and the current scale.
            if (ProjectDocument.IsFamilyDocument)
            {
                LijnCategory =
                    DhRvLines.GeefMateriaalLijnCategory(ProjectDocument, geo, geo.Snedes[modelindex], Bericht.Schaal, BCBGrondstoffenEigenschappen, BuiltInCategory.OST_DetailComponents);
            }
            else
            {
                var cats = ProjectDocument.Settings.Categories;
                var cat = cats["Lines"];
                LijnCategory =
                    DhRvLines.GeefMateriaalLijnCategory(ProjectDocument, geo, geo.Snedes[modelindex], Bericht.Schaal, BCBGrondstoffenEigenschappen, BuiltInCategory.OST_Lines);

            }
            // The projection graphics style of the chosen category is what gets applied to
            // existing or new lines.
            grstyle = LijnCategory.GetGraphicsStyle(GraphicsStyleType.Projection);
            var selectedIds = uiDoc.Selection.GetElementIds();
            // With a selection present, the selection is restyled instead of drawing anything:
            // DetailLine elements get the style through LineStyle and FilledRegion elements
            // through SetLineStyleId. Every other selected element is skipped.
            if (selectedIds.Count > 0)
            {
                // Uses the shared static DBBTransaction wrapper, so Create, Start and Commit must
                // be called in that order on this document.
                ZenneZo.DBBTransaction.Create(doc, "Plaats Lijn");
                ZenneZo.DBBTransaction.Start();
                foreach (var id in selectedIds)
                {
                    var elm = doc.GetElement(id);
                    if (elm is DetailLine)
                        (elm as DetailLine).LineStyle = grstyle;
                    else if (elm is FilledRegion)
                        (elm as FilledRegion).SetLineStyleId(grstyle.Id);
                }
                ZenneZo.DBBTransaction.Commit();
            }
            else
            {
                // Seed curve from the origin along X, two internal units (feet) long, drawn in the
                // active view only so that its line style can be picked up.
                Autodesk.Revit.DB.Line geometryLine = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(2, 0, 0));
                Autodesk.Revit.DB.View view = ProjectDocument.ActiveView;
                RevitCommandId id = null;
                using (Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(ProjectDocument, "place line"))
                {
                    t.Start();
                    DetailCurve detCurve = ProjectDocument.Create.NewDetailCurve(view, geometryLine);
                    detCurve.LineStyle = grstyle;
                    t.Commit();
                    uiDoc.SelectionElementsAdd(detCurve);
                    // The temporary curve is selected and the shortcut keys are sent: "CS" to
                    // start a command from it, then "DE" with the curve reselected to remove it.
                    // The transaction is committed first so the curve exists when the keys are
                    // handled.
                    DhRevitCommonUI.press.key("CS");
                    uiDoc.SelectionElementsClear();
                    uiDoc.SelectionElementsAdd(detCurve);
                    DhRevitCommonUI.press.key("DE");
                }
                // Project documents get the Modify command posted; family documents get the "LI"
                // shortcut sent instead.
                id = RevitCommandId.LookupPostableCommandId(PostableCommand.Modify);
                if (ProjectDocument.IsFamilyDocument)
                {
                    DhRevitCommonUI.press.key("LI");
                }
                else
                    uiDoc.Application.PostCommand(id);
            }
            // Always returns null; callers get the result only through the LijnCategory out
            // parameter and the selection or UI side effects.
            return null;
        }

        public DhRvRoomAreaData.AreaData MaakOppervlak()
        {
            // Looks only at area tags in the active view. The returned AreaData carries the first
            // tag the collector yields, or null when the view has none; no other fields are filled
            // here.
            string naam = FamilyNaam;
            int modelindex = Bericht.ModelIndex;
            DhGeometrie.DhGeGeometrie geo = Bericht.Inhoud.Container;

            var view = ProjectDocument.ActiveView;
            FilteredElementCollector collector = new FilteredElementCollector(ProjectDocument, view.Id);
            collector.WherePasses(new AreaTagFilter());
            AreaTag areaTag = collector.Count() > 0 ? collector.First() as AreaTag : null;
            DhRvRoomAreaData.AreaData DhRvRoomAreaData = new DhRvRoomAreaData.AreaData();
            DhRvRoomAreaData.tag = areaTag;
            return DhRvRoomAreaData;
        }

        public FilledRegionType MaakRegion(out Autodesk.Revit.DB.Category BoundaryLineStyle)
        {
            // Stays null if fetching the boundary line category throws, in which case the method
            // also returns null.
            BoundaryLineStyle = null;
            int modelindex = Bericht.ModelIndex;
            DhGeometrie.DhGeGeometrie geo = Bericht.Inhoud.Container;
            // The warning failure preprocessor is attached before Start so that failures raised
            // while creating region types pass through it.
            Transaction regionTrans = new Transaction(ProjectDocument,
                                                      "BCB: Maak Filled Region");
            FailureHandlingOptions failOpt = regionTrans.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new warning());
            regionTrans.SetFailureHandlingOptions(failOpt);
            regionTrans.Start();
            string familyNaamOfType;

            // An empty FamilyTypeNaam makes Bericht.Soort the name used to find or create the
            // region type.
            if (string.IsNullOrEmpty(FamilyTypeNaam))
                familyNaamOfType = Bericht.Soort;
            else
                familyNaamOfType = FamilyTypeNaam;

            // Runs inside the open transaction, so a region type created here is only kept when
            // the commit below succeeds.
            FilledRegionType frType = DhRvFilledRegion.GeefFilledRegionType(ProjectDocument, geo, geo.Snedes[modelindex], Bericht.Schaal, BCBGrondstoffenEigenschappen, familyNaamOfType);

            // If the boundary category lookup throws, the exception text is shown, the transaction
            // is rolled back and disposed, and null is returned, which discards a region type
            // created above.
            try
            {
                BoundaryLineStyle = DhRvLines.GeefLijnCategoryVlak(ProjectDocument, geo, geo.Snedes[modelindex], Bericht.Schaal, BCBGrondstoffenEigenschappen, BuiltInCategory.OST_Lines);
                regionTrans.Commit();
            }
            catch (Exception ex)
            {
                TaakDialoogTonen("BCB Fout", ex.ToString(), "");
                regionTrans.RollBack();
                regionTrans.Dispose();
                return null;
            }
            return frType;
        }

        /// <summary>
        /// Opent het familysjabloon of de Rfa, converteert de 3D-geometrie
        /// en laadt de family in het project.
        /// </summary>
        /// <param name="Rfa">Rfa-bestand</param>
        /// <param name="overruledTemplateNaam"></param>
        /// <param name="KorteOmschrijving"></param>
        /// <returns></returns>
        public FamilySymbol MaakAlgemeneVorm(FormVoortgang progress, FamilySymbol Rfa, string overruledTemplateNaam = "", string KorteOmschrijving = "")
        {
            // The whole method runs inside this timer scope, so the measured time includes
            // opening, conversion, saving and loading.
            using (new ZenneZo.PerfTimer("converteer.MaakAlgemeneVorm"))
            {
                // Kies type familytype
                FamilySymbol DoelFamilySymbol = Rfa;
                Document DoelFamilyDocument = null;
                Category famcategory = null;

                // With an Rfa as the basis, null is returned when there is neither a source file
                // nor a symbol. Without a symbol, FileName is opened as a document; with one, its
                // family is opened for editing from the project. Without an Rfa basis, a template
                // document is fetched, optionally by overruledTemplateNaam.
                if (GebruikRfaBasis)
                {
                    if (!RevitBronBestaat && DoelFamilySymbol == null) return null;
                    if (DoelFamilySymbol == null)
                    {
                        DoelFamilyDocument = ProjectDocument.Application.OpenDocumentFile(FileName);
                    }
                    else
                    {
                        DoelFamilyDocument = ProjectDocument.EditFamily(DoelFamilySymbol.Family);
                    }

                }
                else
                {
                    DoelFamilyDocument = GetTemplateEnLaadDocument(overruledTemplateNaam);

                }

                // Every later step needs a family document, so a failed open or template load ends
                // here with null.
                if (DoelFamilyDocument == null) return null;

                if (DoelFamilyDocument != null && DoelFamilyDocument.IsValidObject)
                    famcategory = DoelFamilyDocument.OwnerFamily.FamilyCategory;

                // FamilyTypeNaamBasis is kept only when it is non-empty and part of
                // FamilyTypeNaam. For example, a basis "Kozijn" with the name "Kozijn 900x2100"
                // keeps "Kozijn", while a basis "Deur" falls back to the full name.
                string familyTypeNaam = FamilyTypeNaamBasis;
                if (string.IsNullOrEmpty(familyTypeNaam) || !FamilyTypeNaam.Contains(familyTypeNaam))
                    familyTypeNaam = FamilyTypeNaam;

                // Passed by ref, so parameter checks in the family document may change the name
                // chosen above.
                ControleerSpecifiekeParameters(DoelFamilyDocument, ref familyTypeNaam);

                // An existing symbol is renamed in the project document in its own short
                // transaction, before any transaction on the family document starts.
                if (DoelFamilySymbol != null && DoelFamilySymbol.Name != familyTypeNaam)
                {
                    Transaction DoelFamilyTransaction = new Transaction(ProjectDocument);
                    this.stat = DoelFamilyTransaction.Start("BCB: Naam Familytype aanpassen");
                    DoelFamilySymbol.Name = familyTypeNaam;
                    DoelFamilyTransaction.Commit();
                }

                string transactieNaam = "BCB: Maak Algemene Vorm";
                if (famcategory != null)
                    transactieNaam = "BCB: Maak Family van Category " + famcategory.Name;

                FamilyInstance famInst = null;
                //Start Transactie
                ZenneZo.DBBTransaction.Create(DoelFamilyDocument, transactieNaam);
                bool inTrans = ZenneZo.DBBTransaction.Start();
                transaction = null;
                // When the name is the full FamilyTypeNaam, ZetFamilyType picks the type itself.
                // Otherwise the current type is renamed if it carries FamilyTypeNaam. A rename
                // that throws is ignored and success is judged by the resulting name.
                // ZetFamilyType with the explicit name is the fallback, run again if the name
                // still does not match.
                if (familyTypeNaam == FamilyTypeNaam)
                    familyTypeNaam = ZetFamilyType(DoelFamilyDocument, false);
                else
                {
                    bool ft_set = false;
                    var fmgr = DoelFamilyDocument.FamilyManager;
                    if ((fmgr != null) && (fmgr.CurrentType != null) && fmgr.CurrentType.Name.Equals(FamilyTypeNaam))
                    {
                        try
                        {
                            fmgr.RenameCurrentType(familyTypeNaam);
                        }
                        catch (Exception ex0)
                        {
                            var err = ex0.Message;
                        }
                        ft_set = fmgr.CurrentType.Name.Equals(familyTypeNaam);
                        if (!ft_set)
                        {
                            ZetFamilyType(DoelFamilyDocument, false, familyTypeNaam);
                            ft_set = fmgr.CurrentType.Name.Equals(familyTypeNaam);
                        }
                    }
                    if (!ft_set)
                        familyTypeNaam = ZetFamilyType(DoelFamilyDocument, false, familyTypeNaam);
                }
                // The basis is filled with the old full name before FamilyTypeNaam is overwritten,
                // so a later call can still detect the basis inside the name.
                if (string.IsNullOrEmpty(FamilyTypeNaamBasis))
                    FamilyTypeNaamBasis = FamilyTypeNaam;

                FamilyTypeNaam = familyTypeNaam;

                // These adjustments apply only to template-built families; an Rfa basis keeps its
                // own settings.
                if (!GebruikRfaBasis)
                {
                    // For this one template, the nested instance named "nested_" is located (the
                    // last match wins) and its family is renamed by appending FamilyNaam. A
                    // non-null famInst later triggers the edit and reload of that nested family.
                    if (FamilySjabloonNaam == "BCB Trap Algemeen Nested GM.rft")
                    {
                        IList<Element> InstList = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(FamilyInstance));
                        foreach (FamilyInstance Inst in InstList)
                        {
                            if (Inst.Name == "nested_") famInst = Inst;
                        }
                        Autodesk.Revit.DB.Family NestedFamily = famInst.Symbol.Family;
                        NestedFamily.Name = NestedFamily.Name + FamilyNaam;
                    }
                    else if (Bericht != null)
                    {
                        // Free-drawn content, or a match on the IFC class, keynote or Soort, makes
                        // the family work-plane based.
                        if (Bericht.IsVrijTekenen || IsWorkPlaneBased(Bericht.IFCKlasse) || IsWorkPlaneBased(Bericht.KeyNote)
                            || IsWorkPlaneBased(Bericht.Soort))
                        {
                            MaakWorkPlaneBased(DoelFamilyDocument.OwnerFamily, true);
                        }

                        // Unlike the work-plane test, the always-vertical test also checks the
                        // family category name.
                        if (IsAlwaysVertical(Bericht.IFCKlasse) || IsAlwaysVertical(Bericht.KeyNote)
                            || IsAlwaysVertical(Bericht.Soort) || IsAlwaysVertical(DoelFamilyDocument.OwnerFamily.FamilyCategory.Name))
                        {
                            MaakAlwaysVertical(DoelFamilyDocument.OwnerFamily, true);
                        }

                        // Free-drawn objects take their material from the category.
                        if (Bericht.IsVrijTekenen && IsVrijTekenenObject)
                            MateriaalByCategory = true;

                        // If MaakSharedFamily fails, SharedFamily is set to whatever GetShared
                        // reports for the document; in every other case it ends false.
                        if (SharedFamily && !GebruikRfaBasis)
                        {
                            if (!MaakSharedFamily(DoelFamilyDocument))
                            {
                                SharedFamily = GetShared(DoelFamilyDocument);
                            }
                        }
                        else
                        {
                            SharedFamily = false;
                        }
                    }

                }
                // Sets the family category from CategoryName while the DBBTransaction is still
                // open, which Revit requires for this change; the returned name is used only in
                // the progress text.
                string catNaam = ZetFamilyCategoryName(DoelFamilyDocument, CategoryName);
                if (progress != null)
                    progress.ZetVoortgang(25, "parameters instellen");
                // Family parameters are created as new only when the family is not yet in the
                // project.
                bool NewFamilyParams = familybestaatinproject ? false : true;
                KoppelFamilyParameters(DoelFamilyDocument, NewFamilyParams, false);
                if (progress != null)
                    progress.ZetVoortgang(35, "converteren " + catNaam);
                bool conversie = false;
                // RVTDETAIL classes, or a missing modeller, skip the 3D conversion, and conversie
                // stays false.
                if (BCBClassName != "RVTDETAIL" && this.IModelleer != null)
                {
                    // An X rotation is searched in FamilynameOpbouw.Omschrijving, then
                    // Bericht.Soort, IFCKlasse and Omschrijving, and the first non-zero result
                    // wins. It is applied only when its magnitude exceeds 0.05. Otherwise the same
                    // search runs for a Y rotation, so at most one axis is set. A value of 0.03,
                    // for example, is dropped and Y is tried.
                    double arad = 0;
                    if (FamilynameOpbouw != null)
                        arad = X_Rotation(FamilynameOpbouw.Omschrijving);
                    if (Bericht != null && arad == 0)
                    {
                        arad = X_Rotation(Bericht.Soort);
                        if (arad == 0)
                            arad = X_Rotation(Bericht.IFCKlasse);
                        if (arad == 0)
                            arad = X_Rotation(Bericht.Omschrijving);
                    }
                    if (Math.Abs(arad) > 0.05)
                    {
                        double grad = ZenneZo.Utils.DToR(arad);
                        IModelleer.X_Rotatie = grad;
                    }
                    else
                    {
                        // Clears a small X result so that it cannot be mistaken for a Y result in
                        // the checks below.
                        arad = 0;
                        if (FamilynameOpbouw != null)
                            arad = Y_Rotation(FamilynameOpbouw.Omschrijving);
                        if (Bericht != null && arad == 0)
                        {
                            arad = Y_Rotation(Bericht.Soort);
                            if (arad == 0)
                                arad = Y_Rotation(Bericht.IFCKlasse);
                            if (arad == 0)
                                arad = Y_Rotation(Bericht.Omschrijving);
                        }
                        if (Math.Abs(arad) > 0.05)
                        {
                            double grad = ZenneZo.Utils.DToR(arad);
                            IModelleer.Y_Rotatie = grad;
                        }
                    }

                    // Tells the modeller whether it works on an Rfa basis and whether to use the
                    // Rfa geometry.
                    IModelleer.GebruikRfa = GebruikRfaBasis;
                    IModelleer.GebruikRfaGeometrie = GebruikRftGeometry;
                    // The subcategory is looked up by SubCategoryName within the family's own
                    // category and passed on to the conversion.
                    var famSubCategory = DhRevitDBBCommon.Family.DhRvCategory.GeefSubCategory(DoelFamilyDocument, DoelFamilyDocument.OwnerFamily.FamilyCategory.Name, SubCategoryName);

                    // beeindig de transactie want een Main routine ( IModelleer) heeft gewoon 1 transaction 
                    if (inTrans && ZenneZo.DBBTransaction.HasStarted())
                        ZenneZo.DBBTransaction.Commit();

                    // Runs with no transaction of this method open. Afterwards a new Transaction,
                    // stored in the field, is started with the same name, and all later edits
                    // (materials, symbolic detail, flip controls, parameters) happen inside it.
                    conversie = IModelleer.converteer3DNaarDocument(DoelFamilyDocument, BCBGrondstoffenEigenschappen, PlaatsingsLaag, CoarseSchaal, MediumSchaal, FineSchaal, Is2DConversieGewenst, VulMateriaalOverride, famSubCategory, ConversieFunctie, BcbGeometrie, Forceer);
                    transaction = new Transaction(DoelFamilyDocument);
                    stat = transaction.Start(transactieNaam);
                    // The modeller's material is adopted only when no element material was already
                    // set.
                    if (IModelleer.ElementMateriaal != null && ElementMaterial == null)
                        ElementMaterial = IModelleer.ElementMateriaal;
                    // When template geometry is reused, materials are applied to all extrusions,
                    // blends, revolutions, swept blends and sweeps, and the conversion counts as
                    // successful.
                    if (GebruikRftGeometry)
                    {
                        List<Element> elements = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(Extrusion));
                        ZetMateriaalOpElements(elements);
                        elements = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(Blend));
                        ZetMateriaalOpElements(elements);
                        elements = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(Revolution));
                        ZetMateriaalOpElements(elements);
                        elements = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(SweptBlend));
                        ZetMateriaalOpElements(elements);
                        elements = ZenneZo.Utils.GetElementsOfType(DoelFamilyDocument, typeof(Sweep));
                        ZetMateriaalOpElements(elements);
                        conversie = true;
                    }
                }

                // For a nested template, the parent transaction is committed, the nested family is
                // opened for editing and then loaded straight back into the parent, after which
                // work continues in the parent. The transaction object belongs to the parent
                // document throughout, which is why it can be restarted after each step.
                Document parentDoc = null;
                if (famInst != null && transaction != null && transaction.HasStarted())
                {
                    stat = transaction.Commit();
                    parentDoc = DoelFamilyDocument;
                    using (new ZenneZo.PerfTimer("Document.EditFamily"))
                    {
                        DoelFamilyDocument = parentDoc.EditFamily(famInst.Symbol.Family);
                    }
                    stat = transaction.Start();
                }

                if (parentDoc != null && transaction != null && transaction.HasStarted())
                {
                    stat = transaction.Commit();
                    using (new ZenneZo.PerfTimer("Document.LoadFamily"))
                    {
                        DoelFamilyDocument.LoadFamily(parentDoc, converteerLoadOptions());
                    }
                    DoelFamilyDocument = parentDoc;
                    stat = transaction.Start();
                }

                // Symbolic detail, flip controls and label parameters are added only to
                // template-built families.
                if (!GebruikRfaBasis)
                {
                    BoundingBoxXYZ bb_labels = null;
                    if (conversie && progress != null)
                        progress.ZetVoortgang(50, "tekenen Symbolic Detail");
                    using (new ZenneZo.PerfTimer("tekenSymbolicDetail"))
                    {
                        // Uses the message's model index and container geometry when a Bericht
                        // exists, and otherwise index 0 with BcbGeometrie.
                        int modelindex = 0;
                        DhGeometrie.DhGeGeometrie geosd = BcbGeometrie;
                        if (Bericht != null)
                        {
                            modelindex = Bericht.ModelIndex;
                            geosd = Bericht.Inhoud.Container;
                        }
                        tekenSymbolicDetail(DoelFamilyDocument, modelindex, geosd, new XYZ(0, 0, 0), 0, false, false);
                    }
                    if (progress != null)
                        progress.ZetVoortgang(60, "toevoegen flipcontrols");
                    using (new ZenneZo.PerfTimer("voegFlipControlsToe"))
                    {


                        // Starts from a null box; the box returned, if any, drives the label
                        // alignment values below.
                        bb_labels = VoegFlipControlsToe(bb_labels, DoelFamilyDocument);
                    }
                    // The short description is written only when text was supplied and the family
                    // allows it. Its visibility parameter is set to 1 only after the text
                    // parameter was found. Parameter names are matched case-insensitively through
                    // ToLower.
                    bool zetted = false;
                    if (!string.IsNullOrEmpty(KorteOmschrijving))
                        zetted = familyKanKorteOmschrijvingHebben();
                    if (zetted)
                    {
                        bool gezet = false;
                        foreach (FamilyParameter fP in DoelFamilyDocument.FamilyManager.Parameters)
                        {
                            if (fP.Definition.Name.ToLower() == "korte omschrijving")
                            {
                                string txt = KorteOmschrijving;
                                DoelFamilyDocument.FamilyManager.Set(fP, txt);
                                gezet = true;
                                break;
                            }
                        }
                        if (gezet)
                        {
                            foreach (FamilyParameter fP in DoelFamilyDocument.FamilyManager.Parameters)
                            {
                                if (fP.Definition.Name.ToLower() == "vis_korte omschrijving")
                                {
                                    int fI = 1;
                                    DoelFamilyDocument.FamilyManager.Set(fP, fI);
                                    break;
                                }
                            }
                        }
                    }

                    // Each parameter starting with "uitlijning omschrijving" gets an offset
                    // derived from the label box. d and de are the absolute centres in X and Y. An
                    // x or y suffix adds cm to one centre and copies it to the other, and the
                    // smaller centre becomes def. Results too close to the box edge become bm -
                    // left, and small ones are raised to m1.
                    if (bb_labels != null)
                    {
                        var cm = ZenneZo.Utils.MToF(1500);
                        var bm = ZenneZo.Utils.MToF(180);
                        var m1 = ZenneZo.Utils.MToF(1.0);
                        int counter = 0;
                        bool x = false, y = false;

                        // The loop ends after three parameters, after both an x and a y parameter,
                        // or right after a parameter with neither suffix.
                        foreach (FamilyParameter fP in DoelFamilyDocument.FamilyManager.Parameters)
                        {
                            string v = fP.Definition.Name.ToLower();
                            if (v.StartsWith("uitlijning omschrijving"))
                            {
                                bool bk = false;
                                var d = Math.Abs(bb_labels.Max.X + bb_labels.Min.X) / 2;
                                var de = Math.Abs(bb_labels.Max.Y + bb_labels.Min.Y) / 2;

                                var def = ZenneZo.Utils.MToF(300);
                                double left = 0.0;
                                // For an x parameter and a box from -1 to 1 in X: d = 0 + cm, de =
                                // d and left = -1, so def = d. Then def - left = cm + 1, which
                                // reaches 0.59 for any non-negative cm, so def stays cm unless it
                                // is below m1.
                                if (v.EndsWith("x"))
                                {
                                    def += cm;
                                    d += cm;
                                    x = true;
                                    de = d;
                                    left = bb_labels.Min.X;
                                }
                                else if (v.EndsWith("y"))
                                {
                                    def += cm;
                                    de += cm;
                                    y = true;
                                    d = de;
                                    left = bb_labels.Min.Y;
                                }
                                else
                                {
                                    bk = true;
                                }
                                if (d > de)
                                    def = de;
                                else
                                    def = d;
                                if ((d - left) < 0.001)
                                    def = de;
                                else if ((de - left) < 0.001)
                                    def = d;
                                var bmtxt = bm - left;
                                if ((def - left) < 0.59) def = bmtxt;
                                else if (def < m1) def = m1;
                                // Written as a double length value on the current family type.
                                DoelFamilyDocument.FamilyManager.Set(fP, def);
                                counter++;
                                if ((counter >= 3 || (x && y)) || bk)
                                    break;
                            }
                        }
                    }
                }

                // The warning preprocessor is attached before the final commit. The commit runs
                // only while stat still reads Started. Afterwards the preprocessor unjoins
                // elements in the document.
                if (progress != null) progress.ZetVoortgang(80, "Family inladen");
                // zorg nu dat dit document (DoelFamilyDocument)
                // wordt opgeslagen en geladen in een familyinstance
                try
                {
                    if (transaction != null && transaction.HasStarted())
                    {
                        FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                        warning ps = new warning();
                        failOpt.SetFailuresPreprocessor(ps);
                        transaction.SetFailureHandlingOptions(failOpt);
                        if (transaction != null && stat == TransactionStatus.Started && transaction.HasStarted())
                            stat = transaction.Commit(failOpt);
                        ps.UnjoinCantKeepJoined(DoelFamilyDocument);
                    }
                } catch (Exception ex) { 
                    // A failed commit shows the exception, rolls back if still started, disposes
                    // the transaction and returns null, so no family is saved or loaded.
                    var err= ex.Message;
                    GeefExceptionDialoog(ex);
                    if(transaction != null && transaction.HasStarted()) 
                        stat = transaction.RollBack();
                    transaction.Dispose(); 
                    return null; 
                }

                // The variant type is made from the basis name recorded above, then the document
                // is saved and loaded, and that result is returned.
                MaakVariantFamilyType(DoelFamilyDocument, FamilyTypeNaamBasis);
                return SaveFamilyEnLaadFamilyInstance(DoelFamilyDocument, true);
            }
        }

        private string ZetFamilyCategoryName(Document DoelFamilyDocument, string FamCategoryName)
        {
            // Returns an empty string for an invalid document or an empty category name, without
            // touching the family.
            if (DoelFamilyDocument == null || !DoelFamilyDocument.IsValidObject) return string.Empty;
            if (string.IsNullOrEmpty(FamCategoryName)) return string.Empty;

            // Returned only when an exception is caught before the requested name is assigned.
            string FamCat = "Generic Model";
            try
            {
                string NewFamilyCategoryName = FamCategoryName;

                Category categoryObj = null;
                if (!string.IsNullOrEmpty(NewFamilyCategoryName))
                {
                    // The category is found by display name in the document's categories, and the
                    // family category is changed only when it differs. The trailing "s" trim is
                    // overwritten on the next step, so without an exception the requested name is
                    // returned. For example, "Doors" on a "Generic Models" family sets the
                    // category and returns "Doors".
                    categoryObj = DoelFamilyDocument.Settings.Categories[NewFamilyCategoryName];
                    if (categoryObj != null)
                        if (DoelFamilyDocument.OwnerFamily != null)
                            if (DoelFamilyDocument.OwnerFamily.FamilyCategory.Name != categoryObj.Name)
                            {
                                DoelFamilyDocument.OwnerFamily.FamilyCategory = categoryObj;
                                FamCat = DoelFamilyDocument.OwnerFamily.FamilyCategory.Name;
                                if (!string.IsNullOrEmpty(FamCat) && FamCat.EndsWith("s") && FamCat.Length > 2)
                                    FamCat = FamCat.Remove(FamCat.Length - 1);
                            }
                    FamCat = NewFamilyCategoryName;
                }
            }
            catch (Exception ex) { }

            return FamCat;
        }

        #endregion


        #endregion
    }
}
