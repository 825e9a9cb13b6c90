/*
 * Turns the 3D geometry carried by the placement message into Revit family content: extrusions
 * that span the family's lower and upper reference levels, and a length-driven family built by
 * IModelleer. converteer3DGeometrieNaarKolom works in one transaction. It sizes the Width and
 * Depth parameters from the bounding box, extrudes each profile set with per-detail-level
 * visibility, and assigns subcategory and material. It then locks each extrusion to the levels
 * through ZetKolomOpBouwlaag. zetMateriaalInFamily writes a chosen material onto a placed
 * element's material and NLRS_C_materiaal parameters, using static state (ElementMaterial,
 * MateriaalIsGezet, StrucMaterialNaam) shared by every converteer instance, so a material must be
 * chosen before it is written. converteerAlgemeenLijnvormig names the type, moves the Right
 * reference plane to the model length and hands the geometry to IModelleer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using ZenneZo;
using DhGeometrie;
using DhBerichtenService;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using AlroVik;
using ApplicatieLader;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Verzorgt te conversie van de 3D geometrie van het BCB-object naar een kolom
        /// De componenten van het BCB-object (de elementen die een 3D geometrie definieren) worden voor
        /// dit doel ingelezen.
        /// </summary>
        /// <param name="famDocument">Het familyDocument waarin de geometrie wordt geplaatst.</param>
        /// <returns>True als de afhandeling succesvol was.</returns>
        public bool converteer3DGeometrieNaarKolom(Document famDocument)
        {
            // The cast assumes Bericht is a DhBerichtPlaatsingNaarRevit; otherwise the 'as' yields
            // null and reading Inhoud throws before any transaction is opened.
            DhGeGeometrie alleVormen = (Bericht as DhBerichtPlaatsingNaarRevit).Inhoud.Container;

            // Every family edit below (deletion, parameter formulas, extrusions, alignments)
            // happens inside this transaction, which is committed at the end only if Start
            // reported Started.
            using (Transaction trKolom = new Transaction(famDocument))
            {
                stat = trKolom.Start("BCB: Maak profiel");

                // Without an RFA base, the first existing Extrusion of the family is removed so
                // the generated profiles replace it, and ZetFamilyType is applied; with an RFA
                // base the template geometry is kept and no extrusions are created further on.
                if (!GebruikRfaBasis)
                {
                    List<Element> audesk = Utils.GetElementsOfType(famDocument, typeof(Autodesk.Revit.DB.Extrusion));
                    if (audesk.Count > 0)
                    {
                        Element ael = audesk.First();
                        if (ael != null)
                        {
                            ICollection<ElementId> idsToDelete = null;
                            RevitVersieOndersteuning.delete(famDocument, ael, out idsToDelete);

                        }
                    }
                    ZetFamilyType(famDocument, false);
                }
                // The first View found supplies the sketch plane for every new extrusion; First
                // throws if the family has no view at all.
                View vw = Utils.GetElementsOfType(famDocument, typeof(View)).First() as Autodesk.Revit.DB.View;
                // Stays true unless Depth is swapped for the X extent below; the value is passed
                // on to GeefProfielPolygonen.
                bool isLengte = true;

                if (!GebruikRfaBasis)
                {
                    // If both the 3D and the 2.5D model throw, the default-constructed box is
                    // kept, so the sizes derived below come from its corners.
                    DhGeBoundingBox bx = new DhGeBoundingBox();

                    try
                    {
                        bx = alleVormen.Model3D.GeefAfbeeldModel().BoundingBox;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            bx = alleVormen.Model2D5.GeefAfbeeldModel().BoundingBox;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The box diagonal (far corner minus near corner) gives the extent per axis:
                    // the Y extent becomes Width and the Z extent becomes Depth, both run through
                    // Utils.FToM.
                    XYZ xyz = NaarXYZ(bx.RechtsBovenAchter - bx.LinksOnderVoor);
                    double width = Utils.FToM(xyz.Y);
                    double depth = Utils.FToM(xyz.Z);
                    #region bepaal maten

                    FamilyManager fm = famDocument.FamilyManager;
                    FamilyParameter width2 = fm.get_Parameter("Width");
                    if (width2 != null)
                    {
                        // The invariant culture keeps a period as decimal separator, so the
                        // formula text is the same on any locale, e.g. 0.3 stays "0.3" and never
                        // becomes "0,3".
                        fm.SetFormula(width2, width.ToString(CultureInfo.InvariantCulture));
                    }

                    FamilyParameter depth2 = fm.get_Parameter("Depth");
                    if (depth2 != null)
                    {
                        // When the BCB property "lengte" renders to the same string as the
                        // Z-derived depth, Depth takes the X extent instead, if that is positive,
                        // and isLengte becomes false. Both values are compared through ToString,
                        // so they must format identically to match.
                        var lengte = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "lengte");
                        if (lengte != null)
                        {
                            if (lengte.Waarde.ToString() == depth.ToString())
                            {
                                double bredte = Utils.FToM(xyz.X);
                                if (bredte > 0)
                                {
                                    depth = bredte;
                                    isLengte = false;
                                }
                            }
                        }

                        // Depth is written only when the family has a Depth parameter; otherwise
                        // the "lengte" comparison is not made either.
                        fm.SetFormula(depth2, depth.ToString(CultureInfo.InvariantCulture));
                    }
                    #endregion
                }
                // Both levels are looked up by name; if either is missing ZetKolomOpBouwlaag
                // returns without aligning, and a missing upper level also leaves the extrusion
                // end at the default height.
                Level loLevel = Utils.findElement(famDocument, typeof(Level), "Lower Ref. Level") as Level;
                Level upLevel = Utils.findElement(famDocument, typeof(Level), "Upper Ref. Level") as Level;

                // Without an "Upper Ref. Level", extrusions get the height Utils.MToF(1000).
                double upLevelHeight = Utils.MToF(1000);
                if (upLevel != null)
                {
                    upLevelHeight = upLevel.Elevation;
                }
                bool WerdMateriaalMetParametersGezet = false;
                bool MaterialenGevonden = false;
                // Each entry pairs a key whose Value is indexed by the message's scale keys with a
                // list of profiles; an entry visible at none of the three detail levels is skipped
                // entirely.
                foreach (var geo in GeefProfielPolygonen(alleVormen.Model3D, null, isLengte))
                {
                    bool IsCoarseSchaal = false;
                    bool IsMedium = false;
                    bool IsFine = false;
                    // Each flag reads the entry's visibility map at the key of the matching detail
                    // level taken from the message.
                    if (geo.Key.Value[Bericht.FineSchaal])
                    {
                        IsFine = true;
                    }
                    if (geo.Key.Value[Bericht.MediumSchaal])
                    {
                        IsMedium = true;
                    }
                    if (geo.Key.Value[Bericht.CoarseSchaal])
                    {
                        IsCoarseSchaal = true;
                    }
                    if (IsCoarseSchaal || IsMedium || IsFine)
                    {
                        FamilyElementVisibility vis = new FamilyElementVisibility(FamilyElementVisibilityType.Model);

                        vis.IsShownInFine = IsFine;
                        vis.IsShownInMedium = IsMedium;
                        vis.IsShownInCoarse = IsCoarseSchaal;
                        // Plan/RCP cut and top/bottom visibility are off exactly when the message
                        // asks for a 2D conversion.
                        vis.IsShownInPlanRCPCut = !(Bericht as DhBerichtPlaatsingNaarRevit).Is2DConversieGewenst;
                        vis.IsShownInTopBottom = !(Bericht as DhBerichtPlaatsingNaarRevit).Is2DConversieGewenst;

                        // All profiles of one entry go into one CurveArrArray and so become loops
                        // of a single extrusion sketch; profiles for which MaakCurveArray returns
                        // null are left out.
                        CurveArrArray curveArrayArrayElement = new CurveArrArray();
                        for (int i = 0; i < geo.Value.Count; i++)
                        {
                            CurveArray profCurveArray = MaakCurveArray(famDocument, geo.Value[i]);

                            if (profCurveArray != null)
                            {
                                curveArrayArrayElement.Append(profCurveArray);
                            }
                        }

                        Extrusion newExtrusion = null;

                        if (!GebruikRfaBasis)
                        {
                            try
                            {
                                // The extrusion is solid, drawn on the first view's sketch plane
                                // and ends at upLevelHeight; any exception leaves newExtrusion
                                // null, so that entry gets no subcategory, material or alignment.
                                newExtrusion = famDocument.FamilyCreate.NewExtrusion(true, curveArrayArrayElement, vw.SketchPlane, upLevelHeight);
                            }
                            catch
                            {
                                // even niets doen
                            }
                        }

                        // Material handling runs for each created extrusion, and for every entry
                        // in RFA-base mode, where nothing is drawn.
                        if (newExtrusion != null || GebruikRfaBasis)
                        {
                            if (!GebruikRfaBasis)
                            {
                                newExtrusion.SetVisibility(vis);
                            }

                            // Called before materiaalId, stijlDefId, stijlObjectId and
                            // stempeltje3DWeergave are read in both branches below.
                            GeefMateriaalVanBericht(geo, true);
                            if (GebruikRfaBasis)
                            {
                                if (!WerdMateriaalMetParametersGezet)
                                {
                                    GeefElementMateriaal(ProjectDocument, materiaalId,
                                                         stijlDefId, stijlObjectId,
                                                         stempeltje3DWeergave, false);
                                }

                                // In RFA-base mode the loop only looks for a material and stops at
                                // the first entry after which ElementMaterial is non-null.
                                MaterialenGevonden = (ElementMaterial != null);

                                if (MaterialenGevonden)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                {
                                    // subcategorie
                                    Category cg = DhRvCategory.GeefSubCategory(famDocument, famDocument.OwnerFamily.FamilyCategory.Name,
                                                                               SubCategoryName);
                                    // The subcategory is looked up by SubCategoryName under the
                                    // family's own category; if it is absent or cannot be
                                    // assigned, the extrusion stays in the main category.
                                    if (cg != null)
                                    {
                                        try
                                        {
                                            newExtrusion.Subcategory = cg;
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.Message.ToString();
                                        }
                                    }
                                }


                                // materiaal

                                Material DhgMtl = DhRvDhgMatNaarRevit.MaakMaterialVanDhg(famDocument, materiaalId.Id,
                                                                   alleVormen, stijlDefId, stijlObjectId,
                                                                   stempeltje3DWeergave, DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen,materiaalId.Id));

                                // The material built from the message's material id, styles and
                                // raw-material properties is written to the extrusion's material
                                // parameter only if that parameter exists and is writable.
                                Parameter ParMtlId =
                                newExtrusion.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);

                                if (ParMtlId != null)
                                {
                                    if (!ParMtlId.IsReadOnly)
                                    {

                                        ParMtlId.Set(DhgMtl.Id);
                                    }
                                }
                            }

                        }
                        // Reached for every created extrusion; in RFA-base mode newExtrusion is
                        // always null here, so no alignment is made.
                        if (newExtrusion != null)
                        {
                            ZetKolomOpBouwlaag(famDocument, newExtrusion, null, loLevel, upLevel);
                        }
                    }
                }

                // Commits only if Start succeeded; otherwise the using block disposes the
                // transaction without a commit.
                if (stat == TransactionStatus.Started)
                {
                    if (trKolom != null && trKolom.HasStarted())
                    {
                        stat = trKolom.Commit();
                    }
                }
            }

            // Returns true whenever the method runs to its end; errors caught inside do not change
            // the result.
            return true;
        }

        #region KolomOpBouwlaag

        /// <summary>
        /// geef de optie om reference planes HOOGTE WijSE te verkrijgen
        /// </summary>
        /// <param name="famDocument">het familieDocument</param>
        /// <param name="pView">view van get geven</param>
        /// <returns>Opties van reference planes</returns>
        private Options GetFindFaceOptions(Document famDocument, out View pView)
        {

            // pView is the view named "Front", or null if none exists; ComputeReferences makes the
            // returned faces carry references that NewAlignment accepts.
            pView =
               Utils.findElement(famDocument,
                                 typeof(View), "Front") as
                                 View;

            Options fo = new Options { ComputeReferences = true, View = pView };

            return fo;

        }

        /// <summary>
        /// De extrusie krijgt enerzijds een level toegewezen en tenslotte wordt de 'heigth offset' getoetst aan het
        /// ResultElement. De aard van de Bcb data kent immers enerzijds het aangeven van de hoogte en anderzijds het aangeven van 2 
        /// x y z coordinaten.
        /// </summary>
        /// <param name="famDocument">het Familydocument</param>
        /// <param name="extrusie">Een extrusie die is getekend</param>
        /// <param name="ge">Een solid geometrie</param>
        /// <param name="loLevel">Het onderste level</param>
        /// <param name="upLevel">Het bovenste level</param>
        public void ZetKolomOpBouwlaag(Document famDocument, Extrusion extrusie, GeometryElement ge, Level loLevel, Level upLevel)
        {
            // Both levels are needed, since the top and bottom faces are each locked to one of
            // them.
            if (loLevel == null || upLevel == null)
            {
                return;
            }

            View vw = null;
            // vw is the Front view, and both alignments below are created in it.
            Options fo = GetFindFaceOptions(famDocument, out vw);

            // upLevel wordt eerst toegewezen gevolgd door loLevel aangezien de extrusie regelt van onder naar boven.
            // Als we het andersom doen krijgen we een initiele height = 0.

            Reference levelRef = upLevel.GetPlaneReference();

            PlanarFace curPlanarFace = null;
            // The top face is the one with normal (0,0,1). Extrusion geometry is searched with the
            // Front-view options, a bare GeometryElement with the overload without options; with
            // neither, no face is found and no alignment is made.
            if (extrusie != null)
            {
                // het zoeken naar het gehele model en niet enkel het profiel.
                curPlanarFace = Utils.findFace(fo, extrusie, new XYZ(0, 0, 1));
            }
            else if (ge != null)
            {
                curPlanarFace = Utils.findFace(ge, new XYZ(0, 0, 1));
            }

            if (curPlanarFace != null)
            {
                famDocument.FamilyCreate.NewAlignment(vw,
                                        levelRef, curPlanarFace.Reference);
            }

            // Second step: the face with normal (0,0,-1) is locked to the lower level.
            levelRef = loLevel.GetPlaneReference();

            curPlanarFace = null;
            if (extrusie != null)
            {
                curPlanarFace = Utils.findFace(fo, extrusie, new XYZ(0, 0, -1));

            }
            else if (ge != null)
            {
                curPlanarFace = Utils.findFace(ge, new XYZ(0, 0, -1));
            }

            if (curPlanarFace != null)
            {
                famDocument.FamilyCreate.NewAlignment(vw,
                                        levelRef, curPlanarFace.Reference);
            }

        }

        #endregion

        #region materialen zetten
        /// <summary>
        /// Only this class sets the project profile id; other code can only read it.
        /// </summary>
        public ElementId ProjectProfileId
        {
            get { return m_ProjectProfileId; }
            private set { m_ProjectProfileId = value; }
        }
        /// <summary>
        /// Static and read-only here, so the value is shared by every converteer instance.
        /// </summary>
        public static DhgRevitMateriaal DhgMateriaal
        {
            get { return m_DhgMateriaal; }
        }
        /// <summary>
        /// Static flag shared across instances: zetMateriaalInFamily does nothing while it is true,
        /// and assigning ElementMaterial resets it to false.
        /// </summary>
        public static bool MateriaalIsGezet
        {
            get { return m_MateriaalIsGezet; }
            set { m_MateriaalIsGezet = value; }
        }
        public bool IFCClassIsGezet
        {
            get { return m_IFCClassIsGezet; }
            set { m_IFCClassIsGezet = value; }
        }
        /// <summary>
        /// Static; setting it also refreshes StrucMaterialNaam, which becomes empty for a null or
        /// no-longer-valid material.
        /// </summary>
        public static Material ElementMaterial
        {
            get { return m_ElementMaterial; }
            set
            {
                // Reset first, so any newly assigned material, even the same one again, is written
                // by the next zetMateriaalInFamily call.
                MateriaalIsGezet = false;
                m_ElementMaterial = value;
                
                if (m_ElementMaterial != null && m_ElementMaterial.IsValidObject)
                {
                    m_StrucMaterialNaam = m_ElementMaterial.Name;
                }
                else
                {
                    m_StrucMaterialNaam = string.Empty;
                }
            }
        }

        /// <summary>
        /// Material list that zetMateriaalInFamilyTypes writes in order to NLRS_C_materiaal,
        /// NLRS_C_materiaal_01, _02 and so on.
        /// </summary>
        public List<MateriaalBCB> ElementMaterialen
        {
            get { return m_ElementMaterialen; }
            set { m_ElementMaterialen = value; }
        }
        public static string StrucMaterialNaam
        {
            get { return m_StrucMaterialNaam; }
        }
        /// <summary>
        /// Returns the element's structural material parameter or, failing that, its model material
        /// parameter; null for a null element or when both are missing. Only in the fallback case,
        /// and only while elemmat is null, a material is resolved. It is looked up by
        /// StrucMaterialNaam in the project document, with the name first loaded from the message
        /// when it is empty, and otherwise taken from ElementMaterial.
        /// </summary>
        private static Parameter GetStructuralMaterialFromParameter(
            Element newElem,
            converteer converteerInterface,
            Document ProjectDocument,
            ref Material elemmat)
        {
            if (newElem == null)
            {
                return null;
            }

            Parameter StructuralMtlId = newElem.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
            
            if (StructuralMtlId == null)
            {
                StructuralMtlId = newElem.get_Parameter(BuiltInParameter.ALL_MODEL_MATERIAL);
                
                if (StructuralMtlId != null && elemmat == null)
                {
                    // StrucMaterialNaam follows ElementMaterial, so an empty name means no valid
                    // material has been set yet.
                    string naamMtl = StrucMaterialNaam;
                    if (string.IsNullOrEmpty(naamMtl))
                    {
                        converteerInterface.GeefMateriaalVanBericht(true);
                        naamMtl = StrucMaterialNaam;
                    }
                    Material extramtl = Utils.GeefMateriaalMetNaam(ProjectDocument, naamMtl, false);
                    if (extramtl == null)
                    {
                        extramtl = ElementMaterial;
                    }
                    elemmat = extramtl;
                }
            }

            return StructuralMtlId;
        }


        /// <summary>
        /// Zet materiaal op het object in een familie.
        /// </summary>
        /// <param name="newElem">Het nieuw geplaatste element</param>
        /// <param name="converteerInterface">De converteer klasse waarbinnen dit gebeurt</param>
        /// <param name="ProjectDocument"></param>
        /// <param name="FamilyDocument">Het geopende family document</param>
        /// <param name="ElemMateriaal"></param>
        /// <returns>true als materialen in het document zijn geplaatst</returns>
        public static bool zetMateriaalInFamily(Element newElem, converteer converteerInterface, Document ProjectDocument,
                                         Document FamilyDocument, Material ElemMateriaal = null)
        {
            // Holds the final MateriaalIsGezet, or the type-material result from the miter branch;
            // any exception inside the outer try gives false.
            bool MtlResult = false;
            // Skipped entirely while the shared flag says a material is already set; false is then
            // returned.
            if (!MateriaalIsGezet)
            {
                try
                {
                    System.Collections.Generic.Dictionary<string, FamilyParameter> EigFamParameters =
                        new Dictionary<string, FamilyParameter>();

                    if (FamilyDocument != null)
                    {
                        try
                        {
                            // Maps family parameter names to parameters so the instance/type kind
                            // can be looked up further on; a duplicate name throws, which stops
                            // filling and leaves the map partial.
                            foreach (FamilyParameter fp in FamilyDocument.FamilyManager.Parameters)
                            {
                                EigFamParameters.Add(fp.Definition.Name, fp);
                            }
                        }
                        catch (Exception ext)
                        {
                            string ms = ext.Message;
                            ms.ToString();
                        }
                    }

                    Material elemmat =   ElemMateriaal;
                    // elemmat starts as the caller's material and may be filled in by the helper;
                    // mtrlid is the parameter that will receive it.
                    Parameter mtrlid = GetStructuralMaterialFromParameter(newElem, converteerInterface, ProjectDocument,
                                                                          ref elemmat);
                    #region NLRS_C materiaal
                    // materialen NLRS Conventie
                    Parameter mtrlnlrsid = newElem.LookupParameter("NLRS_C_materiaal");
                    Parameter mtrlnlrsid1 = newElem.LookupParameter("NLRS_C_materiaal_01");
                    Parameter mtrlnlrsid2 = newElem.LookupParameter("NLRS_C_materiaal_02");

                    #endregion

                    // Lookup order when neither built-in material parameter exists:
                    // NLRS_C_materiaal, then "Materiaal", then "Material".
                    if (mtrlid == null)
                    {
                        mtrlid = newElem.LookupParameter("NLRS_C_materiaal");
                    }
                    if (mtrlid == null)
                    {
                        mtrlid = newElem.LookupParameter("Materiaal");
                    }
                    if (mtrlid == null)
                    {
                        mtrlid = newElem.LookupParameter("Material"); // VECTORWORKS
                    }
                    
                    if (mtrlid != null)
                    {
                        // Material priority: the caller's or resolved material, then the shared
                        // ElementMaterial, then a fresh read from the message when that is null or
                        // invalid.
                        if (elemmat == null)
                        {
                            elemmat = ElementMaterial;
                        }
                        if (elemmat == null || !elemmat.IsValidObject)
                        {
                            converteerInterface.GeefMateriaalVanBericht(true);
                            elemmat = ElementMaterial;
                        }

                        // mtls gathers the candidate materials in order: the shared
                        // ElementMaterial first, then either the miter-end or the glass materials.
                        List<Material> mtls = new List<Material>();

                        if (mtrlnlrsid != null && elemmat != null && elemmat.IsValidObject)
                        {
                            if ((mtrlnlrsid != null || mtrlnlrsid1 != null) && !mtrlnlrsid.IsReadOnly)
                            {
                                
                                if (ElementMaterial != null && ElementMaterial.IsValidObject) mtls.Add(ElementMaterial);

                                // Miter mode (miter ends on, not base-material-only) writes the
                                // material list per family type to Symbol_BCB_Verstek. On success
                                // the method returns at once, skipping the element parameter and
                                // the BCB property below.
                                if (converteerInterface.Gebruik_BCB_VerstekUiteinden &&
                                    !converteerInterface.Gebruik_AlleenBasisMateriaal)
                                {
                                    var verstekMats = converteerInterface.GeefMaterialenVanBericht(0.0);

                                    if (verstekMats != null && verstekMats.Count > 0)
                                    {
                                        foreach (Material m in verstekMats)
                                        {
                                            mtls.Add(m);
                                        }

                                        
                                    }
                                    MtlResult =
                                        zetMateriaalInFamilyTypes(newElem, converteerInterface, ProjectDocument, FamilyDocument, converteerInterface.ElementMaterialen, converteerInterface.Symbol_BCB_Verstek);
                                    MateriaalIsGezet = MtlResult;
                                    if (MtlResult) return MtlResult;
                                }
                                else
                                {
                                    // Outside miter mode, materials matching "_glas_" are added
                                    // unless the material is freely drawn or only the base
                                    // material is wanted.
                                    if (!converteerInterface.IsVrijTekenenMateriaal &&
                                        !converteerInterface.Gebruik_AlleenBasisMateriaal)
                                    {
                                        var kozijnglas =
                                        converteerInterface.GeefMaterialenVanBericht(100.0, "_glas_");

                                        if (kozijnglas != null && kozijnglas.Count > 0)
                                        {
                                            foreach (Material m in kozijnglas)
                                            {
                                                mtls.Add(m);
                                            }
                                        }
                                    }
                                    // mtls bevat alle materiaal die in het object dienen geplaatst te worden

                                    ElementId mtlid1 = null;
                                        ElementId mtlid2 = null;

                                    // mtlid1 and mtlid2 start from the parameters' current values
                                    // and keep them when neither a new material nor elemmat is
                                    // available.
                                    if (mtrlnlrsid1 != null)
                                        {
                                            mtlid1 = mtrlnlrsid1.AsElementId();                                                
                                        }
                                    if (mtrlnlrsid2 != null)
                                    {
                                        mtlid2 = mtrlnlrsid2.AsElementId();
                                    }
                                    {
                                        // plMtrl is the running position in mtls. With mtls = [A,
                                        // A, B], mtA is A, _01 gets B (the second A is skipped as
                                        // a repeat) and _02 gets A, because the list is exhausted
                                        // and the first material is reused; _01 and _02 are only
                                        // filled when those parameters exist.
                                        int plMtrl = 0;
                                        var mtA = GeefNLRSMateriaalNr(ref plMtrl, mtls);
                                        Material mtB = null;
                                        Material mtC = null;
                                        if(mtA !=null)
                                        {
                                            elemmat = mtA;
                                        }

                                        // When no further material is available, _01 and _02 fall
                                        // back to elemmat, which is mtA whenever mtls was not
                                        // empty.
                                        if (mtrlnlrsid1 != null)
                                        {
                                            mtB = GeefNLRSMateriaalNr(ref plMtrl, mtls);

                                            if (mtB != null)
                                            {
                                                mtlid1 = mtB.Id;
                                            }
                                            else if (elemmat != null)
                                            {
                                                mtlid1 = elemmat.Id;
                                            }
                                        }
                                        if (mtrlnlrsid2 != null)
                                        {
                                            mtC = GeefNLRSMateriaalNr(ref plMtrl, mtls);

                                            if (mtC != null)
                                            {
                                                mtlid2 = mtC.Id;
                                            }
                                            else if (elemmat != null)
                                            {
                                                mtlid2 = elemmat.Id;
                                            }
                                        }

                                        // Only writable parameters are set.
                                        if (mtrlnlrsid1 != null && !mtrlnlrsid1.IsReadOnly)
                                        {
                                            mtrlnlrsid1.Set(mtlid1);                                            
                                        }
                                        if (mtrlnlrsid2 != null && !mtrlnlrsid2.IsReadOnly)
                                        {
                                            mtrlnlrsid2.Set(mtlid2);                                            
                                        }
                                    }
                                }
                            }

                            // Unless a miter write succeeded, the main NLRS_C_materiaal parameter
                            // gets elemmat when it is writable.
                            if (MtlResult == false)
                            {
                                if ((mtrlnlrsid != null && !mtrlnlrsid.IsReadOnly) && elemmat != null)
                                {
                                    mtrlnlrsid.Set(elemmat.Id);
                                }
                            }


                        }
                        // The write counts as done only if reading the parameter back gives the
                        // same id; this sets the shared flag that later calls check.
                        if (elemmat != null && elemmat.IsValidObject && !mtrlid.IsReadOnly)
                        {
                            mtrlid.Set(elemmat.Id);
                            MateriaalIsGezet = mtrlid.AsElementId() ==
                                               elemmat.Id;
                        }
                    }
                    MtlResult = MateriaalIsGezet;

                    // Records the written material as a BCB property of kind ElementId, with the
                    // instance flag taken from the family parameter of the same name (false if not
                    // found); NLRS_C_materiaal itself is not recorded.
                    if (mtrlid != null && elemmat != null)
                    {
                        // Voeg deze parameter toe aan de BCB-eigenschappen
                        string prNm = mtrlid.Definition.Name;
                        if (prNm != "NLRS_C_materiaal" && !String.IsNullOrEmpty(prNm))
                        {
                            bool IsInstanceParam = false;
                            if (EigFamParameters.Count > 0)
                            {
                                FamilyParameter fp = null;
                                if (EigFamParameters.ContainsKey(prNm))
                                {
                                    if (EigFamParameters.TryGetValue(prNm, out fp))
                                    {
                                        if (fp != null)
                                        {
                                            IsInstanceParam = fp.IsInstance;
                                        }
                                    }
                                }
                            }


                            bool flgVoorPlaatsingBcbData = true;
                            EigenschapDh nwparam =
                                new EigenschapDh(prNm, "ElementId", elemmat.Id, "", IsInstanceParam, 
                                    ParameterSoort.ElementId, true, "", flgVoorPlaatsingBcbData);
                            BCBEigenschappen.Eigenschappen.Add(nwparam);
                        }
                    }
                }
                catch (Exception extt)
                {
                    string mss = extt.Message;

                    mss.ToString();
                    MtlResult = false;
                }
            }

            return MtlResult;
        }
        
        /// <summary>
        /// Writes ElemMaterialen in list order to each family type: index 0 to NLRS_C_materiaal, 1
        /// to NLRS_C_materiaal_01, and so on, stopping at the first missing parameter or at the end
        /// of the list. The return value is the result of the last Set performed, false if nothing
        /// was written.
        /// </summary>
        private static bool zetMateriaalInFamilyTypes(Element newElem, converteer converteerInterface, Document ProjectDocument,
                                        Document FamilyDocument, List<MateriaalBCB> ElemMaterialen, List<FamilySymbol> familySymbols)
        {
            bool mtrlIsGezet = false;
            if (ElemMaterialen == null || ElemMaterialen.Count == 0) return mtrlIsGezet;
            if (familySymbols == null || familySymbols.Count == 0) return mtrlIsGezet;
            // als materialen aanwezig zijn dan in verstek
            foreach (FamilySymbol smb in familySymbols)
            {
                int ind = 0;
                Parameter mtrlnlrsid = geefNLRSMateriaalParameter(smb, ind);
                // Entries without a valid material are skipped but still use up their parameter
                // index.
                while (mtrlnlrsid != null && ind < ElemMaterialen.Count)
                {
                    
                        if (mtrlnlrsid != null && !mtrlnlrsid.IsReadOnly && ElemMaterialen[ind] != null &&
                            ElemMaterialen[ind].material != null
                            && ElemMaterialen[ind].material.IsValidObject)
                        {
                            mtrlIsGezet = mtrlnlrsid.Set(ElemMaterialen[ind].material.Id);
                        }

                        // ga verder met de elementen maar dan aanduidingen _01 _02 enz.
                        ind++;
                        mtrlnlrsid = geefNLRSMateriaalParameter(smb, ind);
                }
            }
            return mtrlIsGezet;
        }

        /// <summary>
        /// Builds the parameter name from the index: 0 gives NLRS_C_materiaal, 1 gives
        /// NLRS_C_materiaal_01, 12 gives NLRS_C_materiaal_12; padding adds at most one leading
        /// zero.
        /// </summary>
        private static Parameter geefNLRSMateriaalParameter(Element Elem, int indx)
        {
            Parameter par = null;
            if (indx == 0)
            {
                par = Elem.LookupParameter("NLRS_C_materiaal");
            }
            else
            {
                string nr = indx.ToString();
                if (nr.Length < 2)
                {
                    nr = "0" + nr;
                }
                par = Elem.LookupParameter("NLRS_C_materiaal_" + nr);
            }
            return par;
        }
        /// <summary>
        /// Returns the next material and advances indx past it. Trace with [A, A, B, C]: indx 0
        /// gives A and indx 1; indx 1 skips the second A, gives B and indx 3; indx 3 gives C and
        /// indx 4; indx 4 gives A and leaves indx at 4. Returns null for a null or empty list, or
        /// when skipping reaches the end.
        /// </summary>
        private static Material GeefNLRSMateriaalNr(ref int indx, List<Material> materialen)
        {
            // Het materiaal wordt gezocht met index indx, het ministens gelijke.
            Material mt = null;
            if (materialen != null && materialen.Count > 0)
            {
                if (indx < 1)
                {
                    /* Hier is een materiaal asngevraagd dat niet kan.*/
                    mt = materialen[0];
                    indx = 1;

                }
                else if (materialen.Count > indx)
                {
                    // dit mag
                    int teHalenIndex = indx - 1;
                    if (teHalenIndex >= 0)
                    {
                        /* Ok, mag blijven zijn */
                    }
                    else
                    {
                        teHalenIndex = 0;
                    }
                    
                        // Compares with the material at indx-1, so a run of identical ids is
                        // skipped as a whole.
                        while (indx < materialen.Count && materialen[indx].Id == materialen[teHalenIndex].Id)
                        {
                            indx++;
                        }
                        if (indx < materialen.Count)
                        {
                            mt = materialen[indx];
                            indx = indx + 1;
                        }
                    
                    

                }
                else
                {
                    /* Bij gebrek aan beter, het 1ste element */
                    mt = materialen[0];
                }
            }
            return mt;
        }

        #endregion

        /// <summary>
        /// Prepares a length-driven family: it renames or creates the family type, makes sure a
        /// model line exists, and moves the Right reference plane according to the model length. It
        /// then lets IModelleer build the 3D content and locks the Right plane to a +X face of the
        /// resulting solids. Exceptions after the type is named are caught, and the method returns
        /// true whenever it completes.
        /// </summary>
        public bool converteerAlgemeenLijnvormig(converteer conversieData, Document famDocument)
        {
            DhGeGeometrie alleVormen = (Bericht as DhBerichtPlaatsingNaarRevit).Inhoud.Container;

            // een RD conversie uitvoeren
            FamilyManager famMgr = famDocument.FamilyManager;

            // hernoem eerste family type
            if (famMgr.CurrentType != null)
            {
                famMgr.RenameCurrentType(conversieData.FamilyNaam);
            }
            else
            {
                famMgr.NewType(conversieData.FamilyNaam);
            }
            // resPosX is the model bounding box Lengte, with 0 replaced by 1000, then passed
            // through Utils.MToF; if reading it throws, the rest of the try block is skipped.
            double resPosX = 1000;
            try
            {
                resPosX = alleVormen.Model3D.BoundingBox.Lengte;
                if (resPosX == 0) resPosX = 1000.0;
                resPosX = Utils.MToF(resPosX);

            

                // als er wellicht geen primaire geometrie is in het huidige Familiedoc, plaats een extra lijn x = 0 tot x = 1000mm
                CurveElement cl = ZenneZo.Utils.GetFirstElemOfType(famDocument, typeof(CurveElement)) as CurveElement;
                // Only the first CurveElement is checked; if it is not a ModelLine, a line from
                // the origin along X, ending at 1000 divided by Utils.Feet, is added on a new XY
                // sketch plane.
                if (cl is ModelLine)
                {
                    // ok, alles goed
                }
                else
                {
                    // gebruik de lijn
                    Line line = Line.CreateBound(XYZ.Zero, new XYZ(1000/Utils.Feet, 0.0, 0.0));

                    Plane pln = RevitVersieOndersteuning.CreateNewPlane(XYZ.Zero, XYZ.BasisX, XYZ.BasisY);
                    SketchPlane sketchPlane = SketchPlane.Create(famDocument, pln);

                    // create model curve
                    famDocument.Create.NewModelCurve(line, sketchPlane);
                }

                ReferencePlane cntrRight = null;
                // The reference plane named "Right" must exist; otherwise the move below throws
                // and the catch ends the remaining work.
                cntrRight = new FilteredElementCollector(famDocument)
                            .OfClass(typeof(ReferencePlane))
                                .FirstOrDefault(c => c.Name == "Right") as ReferencePlane;
                // Alignments use the active view, or the first view found when there is none.
                View pView = famDocument.ActiveView;
                if (pView == null)
                {
                    pView =
                    Utils.GetElementsOfType(famDocument, typeof(View)).First() as
                        View;
                }

                // Moves the Right plane along X by resPosX minus Utils.MToF(1200).
                Autodesk.Revit.DB.ElementTransformUtils.MoveElement(famDocument,
                                                                    cntrRight.Id,
                                                                    new XYZ(resPosX - Utils.MToF(1200),
                                                                    0, 0));
                Level lvl = null;

                string RvtCat = Bericht.RevitCategory.ToUpper();

                // Geometry is handed over only for classes other than RVTDETAIL and when
                // IModelleer is set; lvl is passed as null.
                if (BCBClassName != "RVTDETAIL" && IModelleer != null)
                {
                    if (IModelleer.converteer3DNaarDocument(famDocument,
                                                            BCBGrondstoffenEigenschappen,
                                                            (Bericht as DhBerichtPlaatsingNaarRevit).PlaatsingsLaag,
                                                            Bericht.CoarseSchaal, Bericht.MediumSchaal, Bericht.FineSchaal,
                                                            Bericht.Is2DConversieGewenst,
                                                            Bericht.VulMateriaalOverride, lvl, ConversieFunctie, alleVormen,
                                                            (Bericht as DhBerichtPlaatsingNaarRevit).Forceer))
                    {
                        // werkt
                        var ffes = new FilteredElementCollector(famDocument)
                                       .OfClass(typeof(FreeFormElement));

                        // ComputeReferences gives the faces references that NewAlignment can use,
                        // and IncludeNonVisibleObjects also returns geometry hidden in the view.
                        Options ops = new Options()
                                          {
                                              ComputeReferences = true,
                                              IncludeNonVisibleObjects = true
                                          };

                        // Regenerate makes the geometry of the newly created free-form elements
                        // available before it is read.
                        famDocument.Regenerate();

                        try
                        {
                            foreach (Element e in ffes)
                            {
                                foreach (GeometryObject go in ((FreeFormElement)e).get_Geometry(ops))
                                {
                                    Solid s = go as Solid;

                                    if (s == null) continue;

                                    foreach (Face f in s.Faces)
                                    {
                                        PlanarFace pFace = f as PlanarFace;

                                        XYZ norma = RevitVersieOndersteuning.PlanarFaceNormaal(pFace);

                                        // Only a planar face whose normal X component is exactly 1
                                        // and whose origin lies beyond X = 1 qualifies; the first
                                        // match ends the face loop, so each solid gets at most one
                                        // alignment with the Right plane.
                                        if (pFace != null && norma.X == 1 && pFace.Origin.X > 1)
                                        {
                                            famDocument.FamilyCreate.NewAlignment(pView,
                                                                                  cntrRight.GetReference(),
                                                                                  f.Reference);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch(Exception ext)                   
                        {
                            ext.ToString();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.ToString();
            }

            return true;
        }
    }
}
