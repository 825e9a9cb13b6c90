/*
 * Builds Revit family geometry from the imported message (Bericht) and assigns its materials.
 * converteer3DGeometrieNaarKolom runs in a single transaction. It turns the message's profile
 * polygons into one extrusion per combination of detail levels, sizes the Width and Depth
 * parameters from the bounding box, and ties each extrusion to the reference levels through
 * ZetKolomOpBouwlaag. When GebruikRfaBasis is set, it only resolves the material.
 * converteerAlgemeenLijnvormig names the family type, shifts the "Right" reference plane by the
 * geometry length, and aligns that plane to a face of the modeled free-form geometry.
 * zetMateriaalInFamily writes the chosen material into the element's material parameters and fills
 * the numbered NLRS parameters through GeefNLRSMateriaalNr and zetMateriaalInFamilyTypes. The
 * material state lives in static members shared by every converteer instance, so the order of
 * calls across instances matters.
 */
using Autodesk.Revit.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dh_Geometrie = DhGeometrie;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using DhBerichtenService;
using Dh_RevitCommon = ZenneZo;
using Utils = DhRevitCommon.Utils;
using Dh_Basis = LorsaLin;
using AlroVik;
using Dh_RevitVersieOndersteuning = ZenneZo.RevitVersieOndersteuning;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;


namespace RevitDBBImport
{
    public partial class converteer
    {

        #region create revit template geometry


        /// <summary>
        /// 
        ///     in workplane maken aan de hand van input 
        /// 
        /// </summary>
        public bool converteer3DGeometrieNaarKolom(Document famDocument)
        {
            // The imported geometry container. Its Model3D supplies both the bounding box and the
            // profile polygons used below.
            DhGeometrie.DhGeGeometrie geImportGeo = this.Bericht.Inhoud.Container;

            // Every change in this method happens inside this one transaction. The transaction is
            // committed at the end only if it really started.
            using (Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(famDocument))
            {
                // The start status is kept in this.stat so the commit check at the end can test
                // it.
                this.stat = t.Start("BCB: Maak profiel");

                // Without an RFA base, the family is rebuilt from scratch. The first existing
                // extrusion is removed so the new profiles do not stack on top of old geometry.
                if (!this.GebruikRfaBasis)
                {
                    List<Element> currentElems = Dh_RevitCommon.Utils.GetElementsOfType(famDocument, typeof(Extrusion));
                    if (currentElems.Count > 0)
                    {
                        Element currentFormElement = currentElems.First();
                        if (currentFormElement != null)
                        {
                            ICollection<ElementId> relDeletedElems = null;
                            // The IDs of elements deleted along with the extrusion come back
                            // through the out parameter but are not used.
                            Dh_RevitVersieOndersteuning.delete(famDocument, currentFormElement, out relDeletedElems);
                        }
                    }

                    // Called only on the rebuild path, after the old extrusion is gone and before
                    // any new geometry is made.
                    ZetFamilyType(famDocument, false, "");
                }

                // Takes the first View in the family. Its SketchPlane becomes the work plane for
                // every new extrusion, so this throws if the family has no view.
                View activeView = Dh_RevitCommon.Utils.GetElementsOfType(famDocument, typeof(View)).First() as View;

                // Stays true unless the Depth logic below swaps in the X size. It is then passed
                // to GeefProfielPolygonen to choose how the profiles are oriented.
                bool breedteAlsLengte = true;
                if (!this.GebruikRfaBasis)
                {
                    // get the bounding box of the geometry to figure out the width and depth 
                    DhGeometrie.DhGeBoundingBox geImportBB = new DhGeometrie.DhGeBoundingBox();
                    try
                    {
                        // Prefers the 3D model's bounding box. If reading it throws, the 2.5D
                        // model is tried, and if that also fails, the default empty box is kept.
                        geImportBB = geImportGeo.Model3D.GeefAfbeeldModel().BoundingBox;
                    }
                    catch (System.Exception)
                    {
                        try
                        {
                            geImportBB = geImportGeo.Model2D5.GeefAfbeeldModel().BoundingBox;
                        }
                        catch (System.Exception) { }
                    }
                    // The diagonal from the lower-front-left corner to the upper-back-right corner
                    // gives the size along each axis, not an absolute position.
                    XYZ maxCorner = this.NaarXYZ(geImportBB.RechtsBovenAchter - geImportBB.LinksOnderVoor);

                    // The Y size becomes Width and the Z size becomes Depth. Both are converted
                    // with Utils.FToM and written as invariant-culture formulas, so the decimal
                    // point is always '.'.
                    double boxWidth = Utils.FToM(maxCorner.Y);
                    double boxHeight = Utils.FToM(maxCorner.Z);
                    FamilyManager famMan = famDocument.FamilyManager;
                    FamilyParameter fWidth = famMan.get_Parameter("Width");

                    if (fWidth != null)
                    {
                        famMan.SetFormula(fWidth, boxWidth.ToString(CultureInfo.InvariantCulture));
                    }
                    FamilyParameter fDepth = famMan.get_Parameter("Depth");
                    if (fDepth != null)
                    {
                        // Finds the imported property named "lengte". If it is missing, Depth
                        // keeps the Z size.
                        EigenschapDh eDepth = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "lengte");
                        if (eDepth != null)
                        {
                            // This comparison uses current-culture strings on both sides. It
                            // matches only when the "lengte" value prints exactly like the Z size,
                            // meaning the length lies along Z. In that case the X size becomes the
                            // depth instead. For example, lengte 3000 with Z size 3000 and X size
                            // 400 gives Depth 400, and breedteAlsLengte becomes false.
                            if (eDepth.Waarde.ToString() == boxHeight.ToString())
                            {
                                double lwidth = Utils.FToM(maxCorner.X);
                                if (lwidth > 0)
                                {
                                    boxHeight = lwidth;
                                    breedteAlsLengte = false;
                                }
                            }
                        }
                        // Written even if "lengte" was not found, using whichever of the Z or X
                        // size was chosen above.
                        famMan.SetFormula(fDepth, boxHeight.ToString(CultureInfo.InvariantCulture));
                    }
                }
               
                // Both levels are looked up by the standard family level names. Either may be
                // null, and ZetKolomOpBouwlaag then skips the alignment.
                Level loLevel = Utils.findElement(famDocument, typeof(Level), "Lower Ref. Level") as Level;
                Level upLevel = Utils.findElement(famDocument, typeof(Level), "Upper Ref. Level") as Level;
                
                // A height of 1000 in metric units is used when the family has no "Upper Ref.
                // Level".
                double boxUpperLevelHeight = Utils.MToF(1000);
                // Without an upper level, extrusions end at Utils.MToF(1000). Otherwise they end
                // at the upper level's elevation.
                if (upLevel != null)
                {
                    boxUpperLevelHeight = upLevel.Elevation;
                }

                // Only used on the RFA-base path. It records that a material was found without
                // creating any extrusion, and ends the loop once it becomes true.
                bool IsMateriaalGezetZonderExtrusie = false;
                bool is2DFormNa2019 = false;                
                // Each entry pairs a set of per-scale flags (Key.Value, indexed by the message's
                // scale values) with the list of polygons to extrude for those scales.
                foreach (var lProfielCurvesPerSchaal in this.GeefProfielPolygonen(geImportGeo.Model3D, null, breedteAlsLengte, is2DFormNa2019))
                {
                    bool doelSchaalCoarse = false;
                    bool doelSchaalMedium = false;
                    bool doelSchaalFine = false;
                    // Each detail level is visible only if the entry is flagged for the matching
                    // message scale. Entries flagged for no scale are skipped completely.
                    if (lProfielCurvesPerSchaal.Key.Value[this.Bericht.FineSchaal])
                    {
                        doelSchaalFine = true;
                    }
                    if (lProfielCurvesPerSchaal.Key.Value[this.Bericht.MediumSchaal])
                    {
                        doelSchaalMedium = true;
                    }
                    if (lProfielCurvesPerSchaal.Key.Value[this.Bericht.CoarseSchaal])
                    {
                        doelSchaalCoarse = true;
                    }
                    if (doelSchaalCoarse || doelSchaalMedium || doelSchaalFine)
                    {
                        FamilyElementVisibility vis = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
                        vis.IsShownInFine = doelSchaalFine;
                        vis.IsShownInMedium = doelSchaalMedium;
                        vis.IsShownInCoarse = doelSchaalCoarse;
                        // Plan/RCP-cut and top/bottom visibility are turned off when a 2D
                        // conversion is requested, so the extrusion then appears only in other
                        // views.
                        vis.IsShownInPlanRCPCut = !this.Bericht.Is2DConversieGewenst;
                        vis.IsShownInTopBottom = !this.Bericht.Is2DConversieGewenst;

                        CurveArrArray profile = new CurveArrArray();
                        // Each polygon becomes one loop of the profile. Polygons for which
                        // MaakCurveArray returns null are left out.
                        for (int i = 0; i < lProfielCurvesPerSchaal.Value.Count(); i++)
                        {                            
                            CurveArray curves = MaakCurveArray(famDocument, lProfielCurvesPerSchaal.Value[i], false);
                            if (curves != null)
                            {
                                profile.Append(curves);
                            }
                        }
                        Extrusion currentExtrusion = null;
                        // Extrusions are created only on the rebuild path. If NewExtrusion fails,
                        // the exception is swallowed, currentExtrusion stays null, and this scale
                        // entry is skipped.
                        if (!this.GebruikRfaBasis)
                        {
                            try
                            {
                                // A solid extrusion from the first view's sketch plane up to
                                // boxUpperLevelHeight. The level alignment below then locks its
                                // top and bottom faces.
                                currentExtrusion = famDocument.FamilyCreate.NewExtrusion(true, profile, activeView.SketchPlane, boxUpperLevelHeight);
                            }
                            catch
                            {
                            }
                        }
                        // Reached either with a newly created extrusion or, on the RFA-base path,
                        // without any extrusion.
                        if (currentExtrusion != null || this.GebruikRfaBasis)
                        {
                            if (!this.GebruikRfaBasis)
                            {
                                currentExtrusion.SetVisibility(vis);
                            }
                            // Resolves the material for this profile entry before either path uses
                            // materiaalId, stijlDefId and stijlObjectId.
                            this.GeefMateriaalVanBericht(lProfielCurvesPerSchaal, true);
                            if (this.GebruikRfaBasis)
                            {
                                // Because the loop stops as soon as the flag becomes true, this
                                // test always passes here. GeefElementMateriaal therefore runs on
                                // each entry until an element material exists.
                                if (!IsMateriaalGezetZonderExtrusie)
                                {
                                    GeefElementMateriaal(this.ProjectDocument, this.materiaalId, this.stijlDefId, this.stijlObjectId, this.stempeltje3DWeergave, false);
                                }
                                // The loop ends once m_ElementMaterial is set, so at most one
                                // material is resolved on the RFA-base path.
                                IsMateriaalGezetZonderExtrusie = (m_ElementMaterial != null);
                                if (IsMateriaalGezetZonderExtrusie) break;
                            }
                            else
                            {
                                //assign the subcategory
                                var relSubcategory = DhRvCategory.GeefSubCategory(famDocument, 
                                                                                  famDocument.OwnerFamily.FamilyCategory.Name, 
                                                                                  this.SubCategoryName);
                                // Assigned only if a subcategory named SubCategoryName exists
                                // under the family category. If Revit rejects the assignment, the
                                // exception is caught and only its message is kept.
                                if (relSubcategory != null)
                                {
                                    try
                                    {
                                        currentExtrusion.Subcategory = relSubcategory;
                                    }
                                    catch (Exception ex) 
                                    {
                                        var bericht = ex.Message;
                                    }
                                }

                                // Builds a Revit material in the family from the message's
                                // material, style and stamp data, plus the raw-material properties
                                // found for materiaalId.
                                Material extrusieElemMateriaal = DhRvDhgMatNaarRevit.MaakMaterialVanDhg(famDocument,
                                                                                                        materiaalId.Id,
                                                                                                        geImportGeo,
                                                                                                        this.stijlDefId,
                                                                                                        this.stijlObjectId,
                                                                                                        this.stempeltje3DWeergave,
                                                                                                        DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(this.BCBGrondstoffenEigenschappen, materiaalId.Id));

                                // The structural material is set only when the extrusion exposes a
                                // writable STRUCTURAL_MATERIAL_PARAM.
                                Parameter materiaalParameterOndergrond = currentExtrusion.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);                                  
                                if (materiaalParameterOndergrond != null && !materiaalParameterOndergrond.IsReadOnly)
                                {
                                    materiaalParameterOndergrond.Set(extrusieElemMateriaal.Id);
                                }
                                if (currentExtrusion != null)
                                {
                                    // Locks the top and bottom faces of the new extrusion to the
                                    // upper and lower reference levels, so the column follows
                                    // level changes.
                                    ZetKolomOpBouwlaag(famDocument, currentExtrusion, null, loLevel, upLevel);
                                }  
                            }
                        }
                    }
                }
                // Commits only if Start reported Started and the transaction is still running.
                // Otherwise the using block disposes it and its changes are rolled back.
                if (this.stat == TransactionStatus.Started && t != null &&  t.HasStarted())
                {
                    this.stat = t.Commit();
                }
            }
            // Always returns true, even if no extrusion or material could be made.
            return true;
        }

        /// <summary>
        /// Returns geometry options set to compute references, because face references are required
        /// to create alignments. The "Front" view is also returned for use as the alignment view.
        /// </summary>
        private Options GetFindFaceOptions(Document famDocument, out View pView)
        {
            pView = Utils.findElement(famDocument, typeof(View), "Front") as View;
            return new Options()
            {
                ComputeReferences = true,
                View = pView
            };
        }

        /// <summary>
        /// Aligns the top face (normal +Z) of the extrusion, or of ge when extrusie is null, to the
        /// upper level, and the bottom face (normal -Z) to the lower level.
        /// </summary>
        public void ZetKolomOpBouwlaag(Document famDocument, Extrusion extrusie, GeometryElement ge, Level loLevel, Level upLevel)
        {
            // Does nothing unless both levels exist.
            if (loLevel == null || upLevel == null)
                return;
            View updatedView = null;
            Options findfaceOptions = GetFindFaceOptions(famDocument, out updatedView);
            Reference upLevelRef = upLevel.GetPlaneReference();
            PlanarFace pTopFace = null;
            // The extrusion is searched with the "Front"-view options. The loose geometry element
            // is searched directly by normal.
            if (extrusie != null)
            {
                pTopFace = Utils.findFace(findfaceOptions, extrusie, new XYZ(0.0, 0.0, 1.0));
            }
            else if (ge != null)
            {
                pTopFace = Utils.findFace(ge, new XYZ(0.0, 0.0, 1.0));
            }
            if (pTopFace != null)
            {
                // Each alignment is made only if a face with that normal was found, so a missing
                // face leaves that side unconstrained.
                famDocument.FamilyCreate.NewAlignment(updatedView, upLevelRef, pTopFace.Reference);
            }

            Reference loLevelRef = loLevel.GetPlaneReference();
            PlanarFace pBottomFace = null;
            if (extrusie != null)
            {
                pBottomFace = Utils.findFace(findfaceOptions, extrusie, new XYZ(0.0, 0.0, -1.0));
            }
            else if (ge != null)
            {
                pBottomFace = Utils.findFace(ge, new XYZ(0.0, 0.0, -1.0));
            }

            if (pBottomFace != null)
            {
                famDocument.FamilyCreate.NewAlignment(updatedView, loLevelRef, pBottomFace.Reference);
            }
        }

        #endregion create revit template geometry
        #region algemeenLijnvormigGemeenschappelijk



        /// <summary>
        /// Prepares a linear family. It names the type, ensures a reference model line exists,
        /// moves the "Right" reference plane by the geometry length, and aligns that plane to a +X
        /// face of the modeled free-form geometry. Every exception is swallowed, and the method
        /// always returns true.
        /// </summary>
        public bool converteerAlgemeenLijnvormig(converteer conversieData, Document famDocument)
        {
            DhGeometrie.DhGeGeometrie geF = this.Bericht.Inhoud.Container;
            FamilyManager FamHelpMgr = famDocument.FamilyManager;
            // Ensures exactly one named type. The current type is renamed if there is one;
            // otherwise a new type is created with FamilyNaam.
            if (FamHelpMgr.CurrentType != null)
            {
                //rename current type
                FamHelpMgr.RenameCurrentType(conversieData.FamilyNaam);
            }
            else
            {
                //Add a new type
                FamHelpMgr.NewType(conversieData.FamilyNaam);
            }
            // The length comes from the 3D bounding box, with a zero length replaced by 1000
            // before conversion with Utils.MToF.
            double widthMin = 1000;
            try
            {
                widthMin = geF.Model3D.BoundingBox.Lengte;
                if (widthMin == 0)
                    widthMin = 1000;
                widthMin = Utils.MToF(widthMin);

                // If the first curve element is not a ModelLine, a line along X from the origin is
                // added on a new XY sketch plane.
                ModelLine ml = ZenneZo.Utils.GetFirstElemOfType(famDocument, typeof(CurveElement)) as ModelLine;
                if (ml == null)
                {
                    Autodesk.Revit.DB.Line _myLine = null;
                    _myLine = Autodesk.Revit.DB.Line.CreateBound(XYZ.Zero, new XYZ(1000 / Utils.Feet, 0, 0));
                    Autodesk.Revit.DB.Plane plane = null;
                    plane = Dh_RevitVersieOndersteuning.CreateNewPlane(XYZ.Zero, XYZ.BasisX, XYZ.BasisY);
                    SketchPlane sketch = SketchPlane.Create(famDocument, plane);
                    famDocument.Create.NewModelCurve(_myLine, sketch);
                }

                // Move the reference plane "Right" to the length minus 1.2m
                ReferencePlane refRight = null;
                // Looks up the reference plane named "Right". If it is missing, refRight is null,
                // and the move below throws a NullReferenceException that the outer catch absorbs.
                refRight = new FilteredElementCollector(famDocument).OfClass(typeof(ReferencePlane)).FirstOrDefault(c => c.Name == "Right") as ReferencePlane;

                View currentView = famDocument.ActiveView;
                if (currentView == null)
                {
                    currentView = ZenneZo.Utils.GetElementsOfType(famDocument, typeof(View)).First() as View;
                }
                // MoveElement shifts the plane relative to where it is now, by the length minus
                // Utils.MToF(1200) along X.
                ElementTransformUtils.MoveElement(famDocument, refRight.Id, new XYZ(widthMin - Utils.MToF(1200), 0, 0));

                Category matCat = null;
                string famType = this.Bericht.RevitCategory.ToUpper();

                // Free-form modeling is skipped for the "RVTDETAIL" class and when no IModelleer
                // is set. The alignment below runs only if converteer3DNaarDocument reports
                // success.
                if (this.BCBClassName != "RVTDETAIL" && this.IModelleer != null && this.IModelleer.converteer3DNaarDocument(famDocument,
                                                                                                                            this.BCBGrondstoffenEigenschappen,
                                                                                                                            this.Bericht.PlaatsingsLaag,
                                                                                                                            this.Bericht.CoarseSchaal,
                                                                                                                            this.Bericht.MediumSchaal,
                                                                                                                            this.Bericht.FineSchaal,
                                                                                                                            this.Bericht.Is2DConversieGewenst,
                                                                                                                            this.Bericht.VulMateriaalOverride,
                                                                                                                            matCat, 
                                                                                                                            this.ConversieFunctie,
                                                                                                                            geF,
                                                                                                                            this.Bericht.Forceer))
                {
                    FilteredElementCollector collector = new FilteredElementCollector(famDocument).OfClass(typeof(FreeFormElement));
                    // References are needed for the alignment, and non-visible objects are
                    // included so the geometry is not returned as an empty instance.
                    var opts = new Options();

                    opts.ComputeReferences = true;
                    opts.IncludeNonVisibleObjects = true;
                    // Regenerates so the geometry just created by IModelleer is available before
                    // it is read.
                    famDocument.Regenerate();
                    try
                    {
                        foreach (FreeFormElement _mesh in collector)
                        {
                            //When using one of these constructors and element’s option detail level is not Fine, the IncludeNonVisibleObjects option 
                            //of this element must be set to true. Otherwise, the first geometric object returned will be empty GeometryInstance with 
                            //empty symbol geometry.
                            //When using one of these constructors and element’s option detail level is Fine, the IncludeNonVisibleObjects option of 
                            //this element must be false. Otherwise, the first geometric object returned will be empty GeometryInstance with empty 
                            //symbol geometry. If this happens, an InvalidOperationException exception will be thrown.

                            foreach (var gObject in _mesh.get_Geometry(opts))
                            {
                                var solid = gObject as Solid;

                                if (solid == null)
                                    continue;

                                foreach (Face face in solid.Faces)
                                {
                                    var rectangleFace = face as PlanarFace;
                                    var normal = Dh_RevitVersieOndersteuning.PlanarFaceNormaal(rectangleFace);
                                    // Picks a planar face whose normal is exactly +X and whose
                                    // origin lies beyond X = 1 (internal units), which selects the
                                    // far end face rather than one at the origin.
                                    if (rectangleFace != null && normal.X == 1.0 && rectangleFace.Origin.X > 1)
                                    {
                                        // The break ends only the face loop of this solid. Every
                                        // other solid of each FreeFormElement can therefore add
                                        // another alignment to the same plane.
                                        famDocument.FamilyCreate.NewAlignment(currentView, refRight.GetReference(),
                                            face.Reference);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exxxx)
                    {

                        // Failures while aligning are ignored, so the family keeps the moved plane
                        // without the lock.
                        exxxx.ToString();
                    }
                }
            }
            catch (Exception exx)
            {
                exx.ToString();
            }

            // True is returned whether or not any step succeeded.
            return true;
        }


        #endregion algemeenLijnvormigGemeenschappelijk


        /// <summary>
        /// The setter is private, so only this class can assign the project profile ID.
        /// </summary>
        public ElementId ProjectProfileId
        {
            get { return m_ProjectProfileId; }
            private set { m_ProjectProfileId = value; }
        }

        public static DhgRevitMateriaal DhgMateriaal
        {
            get { return m_DhgMateriaal; }
        }

        /// <summary>
        /// A static flag shared by all converteer instances. When it is true, zetMateriaalInFamily
        /// does nothing, and assigning ElementMaterial resets it to false.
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
        /// A static material shared by all instances. It is the fallback material throughout
        /// zetMateriaalInFamily.
        /// </summary>
        public static Material ElementMaterial
        {
            get
            {
                return m_ElementMaterial;
            }
            set
            {
                // Setting a new material marks it as not yet written, so the next
                // zetMateriaalInFamily call writes it again.
                converteer.MateriaalIsGezet = false;
                m_ElementMaterial = value;
                // The cached name is cleared for a null or deleted material. The lookup by name in
                // GetStructuralMaterialFromParameter then uses an empty name.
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
        /// A per-instance list of message materials. zetMateriaalInFamilyTypes writes it, by
        /// position, into the numbered NLRS parameters of the miter family types.
        /// </summary>
        public List<converteer.MateriaalBCB> ElementMaterialen
        {
            get
            {
                return this.m_ElementMaterialen;
            }
            set
            {
                this.m_ElementMaterialen = value;
            }
        }

        /// <summary>
        /// Derived only through the ElementMaterial setter, so it always reflects the material that
        /// was last assigned there.
        /// </summary>
        public static string StrucMaterialNaam
        {
            get { return m_StrucMaterialNaam; }
        }


        /// <summary>
        /// Returns the element's material parameter: STRUCTURAL_MATERIAL_PARAM first, otherwise
        /// MATERIAL_ID_PARAM. Only in the fallback case, and only when elemmat is still null, it
        /// also fills elemmat with a material looked up by name.
        /// </summary>
        private static Parameter GetStructuralMaterialFromParameter(Element newElem, converteer converteerInterface, Document ProjectDocument, ref Material elemmat)
        {
            if (newElem == null)
            {
                return null;
            }
            // When the structural parameter exists, elemmat is left unchanged even if it is null.
            Parameter BCBMateriaalparameter = newElem.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
            if (BCBMateriaalparameter == null)
            {
                BCBMateriaalparameter = newElem.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                if (BCBMateriaalparameter != null && elemmat == null)
                {
                    string matName = converteer.StrucMaterialNaam;
                    // If no name is cached yet, GeefMateriaalVanBericht(true) is called and the
                    // shared name is read again.
                    if (string.IsNullOrEmpty(matName))
                    {
                        converteerInterface.GeefMateriaalVanBericht(true);
                        matName = converteer.StrucMaterialNaam;
                    }
                    Material findmaterial = Utils.GeefMateriaalMetNaam(ProjectDocument, matName, false);
                    // If no material with that name exists in the project document, the shared
                    // ElementMaterial is used, which may itself be null.
                    if (findmaterial == null)
                    {
                        findmaterial = converteer.ElementMaterial;
                    }
                    elemmat = findmaterial;
                }
            }
            return BCBMateriaalparameter;
        }

        /// <summary>
        /// Geef aan dat er een materiaal parameter gezet is op de elementen in het familiedocument. Deze instantieparameter wordt gevuld met
        /// een materiaal op basis van het get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM)
        /// </summary>
        public  static bool zetMateriaalInFamily(Element newElem, converteer converteerInterface, Document ProjectDocument, Document FamilyDocument = null, Material ElemMateriaal = null)
        {            
            bool result = false;
            // Skipped completely once a material has been written, until ElementMaterial is
            // assigned again. In that case the current flag value is returned.
            if (!converteer.MateriaalIsGezet)
            {
                try
                {
                    // Maps family parameter names to parameters, used later to tell whether the
                    // material parameter is an instance parameter. A duplicate name makes Add
                    // throw, which leaves the map filled only up to that point.
                    Dictionary<string, FamilyParameter> typeParameters = new Dictionary<string, FamilyParameter>();
                    if (FamilyDocument != null)
                    {
                        try
                        {
                            foreach (FamilyParameter para in FamilyDocument.FamilyManager.Parameters)
                            {
                                typeParameters.Add(para.Definition.Name, para);
                            }
                        }
                        catch (Exception exx)
                        {
                            var xx = exx.Message;
                        }
                    }

                    //Geef het materiaal dat gelijk moet gemaakt worden aan het basiselement
                    Material elemmat = ElemMateriaal;
                    //haal het structuur materiaal uit de bouwlaag, of gebruik het gevonden structuurmateriaal
                    Parameter BCBMateriaalparameter = GetStructuralMaterialFromParameter(newElem, converteerInterface, ProjectDocument, ref elemmat);

                    //kijk of er een opbaande, met vloer doorvoerend materiaal moet worden doorgegeven
                    Parameter BCBGordelMateriaalparameter = newElem.LookupParameter("NLRS_C_materiaal");
                    // The base NLRS parameter is treated as the belt (gordel) material, _01 as the
                    // upstanding (opbaand) material and _02 as the floor (vloer) material.
                    Parameter BCBOpbaandMateriaalparameter = newElem.LookupParameter("NLRS_C_materiaal_01");
                    Parameter BCBVloerMateriaalparameter = newElem.LookupParameter("NLRS_C_materiaal_02");
                    // Fallback order for the main parameter: the built-in structural or
                    // material-ID parameter, then "NLRS_C_materiaal", "Materiaal" and finally
                    // "Material".
                    if (BCBMateriaalparameter == null)
                    {
                        BCBMateriaalparameter = newElem.LookupParameter("NLRS_C_materiaal");
                    }
                    if (BCBMateriaalparameter == null)
                    {
                        BCBMateriaalparameter = newElem.LookupParameter("Materiaal");
                    }
                    if (BCBMateriaalparameter == null)
                    {
                        BCBMateriaalparameter = newElem.LookupParameter("Material");
                    }
                    if (BCBMateriaalparameter != null)
                    {
                        // Material priority: the one passed in or found by name, then the shared
                        // ElementMaterial, then a material freshly taken from the message.
                        if (elemmat == null)
                        {
                            elemmat = converteer.ElementMaterial;
                        }
                        if (elemmat == null || !elemmat.IsValidObject)
                        {
                            //converteer defaultmaterial
                            converteerInterface.GeefMateriaalVanBericht(true);
                            elemmat = converteer.ElementMaterial;
                        }
                        List<Material> labelMaterialen = new List<Material>();

                        // The NLRS handling runs only when the belt parameter exists and is
                        // writable and a valid material is available.
                        if (BCBGordelMateriaalparameter != null && elemmat != null && elemmat.IsValidObject && !BCBGordelMateriaalparameter.IsReadOnly)
                        {
                            //extra hard worden gecode materialen vooraf aan de alternatieven speciaal voor materiaalbeheergevallen uit de BCB data
                            if (BCBGordelMateriaalparameter != null || BCBOpbaandMateriaalparameter != null)
                            {
                                //toevoegen structuurmateriaal
                                if (converteer.ElementMaterial != null && converteer.ElementMaterial.IsValidObject)
                                {
                                    labelMaterialen.Add(converteer.ElementMaterial);
                                }
                                //geef de mogelijke materialen terug                                
                                //uiteinden worden altijd gedefinieerd en overschrijven eventueel alles
                                if (converteerInterface.Gebruik_BCB_VerstekUiteinden && !converteerInterface.Gebruik_AlleenBasisMateriaal)
                                {                                    
                                    // In miter-end mode, the extra message materials are added to
                                    // labelMaterialen. The values written come from
                                    // ElementMaterialen, applied to every symbol in
                                    // Symbol_BCB_Verstek.
                                    List<Material> aanvullendeMat = converteerInterface.GeefMaterialenVanBericht(0, string.Empty);
                                    if (aanvullendeMat != null && aanvullendeMat.Count > 0)
                                    {
                                        foreach (Material xlx in aanvullendeMat)
                                        {
                                            labelMaterialen.Add(xlx);
                                        }
                                    }
                                    result = zetMateriaalInFamilyTypes(newElem, converteerInterface, ProjectDocument, FamilyDocument, converteerInterface.ElementMaterialen, converteerInterface.Symbol_BCB_Verstek);
                                    converteer.MateriaalIsGezet = result;
                                    if (result)
                                    { 

                                        // After a successful type write, the method returns at
                                        // once. The belt and main parameters are then not set
                                        // here, and no property is recorded.
                                        return result; 
                                    }
                                }
                                else
                                {
                                    //Geef de overige materialen

                                    ElementId idOpbaand = null;
                                    ElementId idVloer = null;
                                    if (BCBOpbaandMateriaalparameter != null)
                                    {
                                        idOpbaand = BCBOpbaandMateriaalparameter.AsElementId();
                                    }
                                    if (BCBVloerMateriaalparameter != null)
                                    {
                                        idVloer = BCBVloerMateriaalparameter.AsElementId();
                                    }
                                    // Glass materials (GeefMaterialenVanBericht(100.0, "_glas_"))
                                    // are added only when the material is not freely drawn and is
                                    // not limited to the base material.
                                    if (!converteerInterface.IsVrijTekenenMateriaal)
                                    {
                                        if (!converteerInterface.Gebruik_AlleenBasisMateriaal)
                                        {
                                            //Geef de overige materialen incl het basismateriaal
                                            List<Material> glas100Mat = converteerInterface.GeefMaterialenVanBericht(100.0, "_glas_");
                                            if (glas100Mat != null && glas100Mat.Count > 0)
                                            {
                                                foreach (Material xlx in glas100Mat)
                                                {
                                                    labelMaterialen.Add(xlx);
                                                }
                                            }
                                        }                              
                                    }

                                    // One shared index walks labelMaterialen across the three
                                    // GeefNLRSMateriaalNr calls, so each call continues where the
                                    // previous one stopped.
                                    int index = 0;
                                    // The first pick always returns the list's first entry,
                                    // normally the structural material, and replaces elemmat. That
                                    // pick later goes to the belt and main parameters.
                                    Material opbaandMat = GeefNLRSMateriaalNr(ref index, labelMaterialen);
                                    Material vloerMat = null;
                                    //onderstaande zorgt er voor dat oude waarden worden overschreven
                                    if (opbaandMat != null)
                                    {
                                        elemmat = opbaandMat;
                                    }

                                    // Each of the upstanding and floor parameters gets the next
                                    // pick, or elemmat when the list is empty. With
                                    // labelMaterialen [A, A, B], upstanding gets B and floor wraps
                                    // around to A.
                                    if (BCBOpbaandMateriaalparameter != null)
                                    {
                                        opbaandMat = GeefNLRSMateriaalNr(ref index, labelMaterialen);
                                        if (opbaandMat != null)
                                        {
                                            idOpbaand = opbaandMat.Id;
                                        }
                                        else if (elemmat != null)
                                        {
                                            idOpbaand = elemmat.Id;
                                        }
                                    }
                                    if (BCBVloerMateriaalparameter != null)
                                    {
                                        vloerMat = GeefNLRSMateriaalNr(ref index, labelMaterialen);
                                        if (vloerMat != null)
                                        {
                                            idVloer = vloerMat.Id;
                                        }
                                        else if (elemmat != null)
                                        {
                                            idVloer = elemmat.Id;
                                        }
                                    }
                                    // The current IDs read above are written back unchanged when
                                    // no new pick replaced them.
                                    if (BCBOpbaandMateriaalparameter != null && !BCBOpbaandMateriaalparameter.IsReadOnly)
                                    {
                                        BCBOpbaandMateriaalparameter.Set(idOpbaand);
                                    }
                                    if (BCBVloerMateriaalparameter != null && !BCBVloerMateriaalparameter.IsReadOnly)
                                    {
                                        BCBVloerMateriaalparameter.Set(idVloer);
                                    }
                                }

                            }
                            //Het gordelmateriaal wordt altijd ingesteld
                            if (BCBGordelMateriaalparameter != null && !BCBGordelMateriaalparameter.IsReadOnly && elemmat != null)
                            {
                                // The belt parameter always receives elemmat, which is the first
                                // pick when there was one.
                                BCBGordelMateriaalparameter.Set(elemmat.Id);
                            }

                        }
                        // For a read-only main parameter or an invalid material, nothing is
                        // written and the flag stays as it was.
                        if (elemmat != null && elemmat.IsValidObject && !BCBMateriaalparameter.IsReadOnly)
                        {
                            BCBMateriaalparameter.Set(elemmat.Id);
                            // The flag is set from a read-back of the parameter, so a value that
                            // Revit did not keep counts as not set.
                            converteer.MateriaalIsGezet = (BCBMateriaalparameter.AsElementId() == elemmat.Id);
                        }

                    }
                    // Recorded even when no write took place, as long as both a parameter and a
                    // material exist.
                    result = converteer.MateriaalIsGezet;
                    if (BCBMateriaalparameter != null && elemmat != null)
                    {

                        string strElementNaam = BCBMateriaalparameter.Definition.Name;
                        // maak eigenschapDh aan
                        if (strElementNaam != "NLRS_C_materiaal" && !string.IsNullOrEmpty(strElementNaam))
                        {
                            //Sla dit wel op in het geval er geen geldig BCBObject valt
                            bool instanceParameter = false;
                            // A parameter not found in the family map is recorded as a type
                            // parameter (instanceParameter false).
                            if (typeParameters.Count > 0)
                            {
                                FamilyParameter fpara = null;
                                if (typeParameters.ContainsKey(strElementNaam) && typeParameters.TryGetValue(strElementNaam, out fpara))
                                {
                                    if (fpara != null)
                                    {
                                        instanceParameter = fpara.IsInstance;
                                    }
                                }
                            }
                            bool isMateriaal = true;
                     
                            // Records the chosen material as an ElementId property under the
                            // parameter's name, except for "NLRS_C_materiaal". The record is
                            // appended to the shared BCBEigenschappen list.
                            EigenschapDh BCBelementmateriaal = new EigenschapDh(strElementNaam, "ElementId", elemmat.Id, "", instanceParameter, ParameterSoort.Simpel, true, "", isMateriaal);
                            BCBEigenschappen.Eigenschappen.Add(BCBelementmateriaal);
                            
                        }
                    }


                }
                catch (Exception exx)
                {
                    var test = exx.Message;
                    // Any failure during the material work makes the method return false.
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// For each family symbol, writes ElemMaterialen[i] into NLRS_C_materiaal, _01, _02 and so
        /// on in turn. It stops at the first missing parameter or at the end of the list.
        /// </summary>
        private static bool zetMateriaalInFamilyTypes(Element newElem, converteer converteerInterface, Document ProjectDocument, Document FamilyDocument, List<MateriaalBCB> ElemMaterialen, List<FamilySymbol> familySymbols)
        {
            bool result = false;
            // Returns false when there are no materials or no symbols.
            if (ElemMaterialen == null || ElemMaterialen.Count == 0)
            {
                return result;
            }
            if (familySymbols == null || familySymbols.Count == 0)
            {
                return result;
            }
            foreach (FamilySymbol famsym in familySymbols)
            {
                int indx = 0;
                Parameter BCBMateriaalparameter = geefNLRSMateriaalParameter(famsym, indx);
                // The index pairs each parameter number with the material at the same position.
                // Extra materials or extra parameters are ignored.
                while (BCBMateriaalparameter != null && indx < ElemMaterialen.Count)
                {

                    if (BCBMateriaalparameter != null && !BCBMateriaalparameter.IsReadOnly)
                    {
                        if (ElemMaterialen[indx] != null && ElemMaterialen[indx].material != null && ElemMaterialen[indx].material.IsValidObject)
                        {
                            // result is overwritten by each write, so it reflects only the last
                            // Set that was attempted, for the last symbol that had a valid
                            // material.
                            result = BCBMateriaalparameter.Set(ElemMaterialen[indx].material.Id);
                        }
                    }
                    indx++;
                    BCBMateriaalparameter = geefNLRSMateriaalParameter(famsym, indx);
                }
            }
            return result;
        }

        /// <summary>
        /// Index 0 maps to "NLRS_C_materiaal". Higher indexes add a two-digit suffix: 3 gives
        /// "NLRS_C_materiaal_03" and 12 gives "NLRS_C_materiaal_12".
        /// </summary>
        private static Parameter geefNLRSMateriaalParameter(Element Elem, int indx)
        {
            Parameter para = null;
            if (indx == 0)
            {
                para = Elem.LookupParameter("NLRS_C_materiaal");
            }
            else
            {
                string strUit = indx.ToString();
                if (strUit.Length < 2)
                {
                    strUit = "0" + strUit;
                }
                para = Elem.LookupParameter("NLRS_C_materiaal_" + strUit);
            }
            return para;
        }

        /// <summary>
        /// Returns the next material from the list and moves indx past it. It skips entries whose
        /// ID equals the entry just before the index, and wraps to the first material when none is
        /// left. An empty or null list gives null.
        /// </summary>
        private static Material GeefNLRSMateriaalNr(ref int indx, List<Material> materialen)
        {
            Material mb = null;
            if (materialen != null && materialen.Count > 0)
            {
                // The first call (indx below 1) returns materials[0] and sets indx to 1.
                if (indx < 1)
                {
                    mb = materialen[0];
                    indx = 1;
                }
                else
                {
                    if (materialen.Count > indx)
                    {
                        // The comparison entry is fixed at indx - 1 before the loop. Every later
                        // entry is therefore compared with that same one, not with its direct
                        // neighbour.
                        int indx_Previous = (indx - 1);
                        if (indx_Previous < 0) indx_Previous = 0;

                        // Example with [A, A, B] and indx 1: entry 1 equals entry 0, so indx moves
                        // to 2. B differs, so B is returned and indx becomes 3.
                        while (indx < materialen.Count && materialen[indx].Id == materialen[indx_Previous].Id)
                        {

                            indx = (indx + 1);
                        }
                        if (indx < materialen.Count)
                        {
                            mb = materialen[(indx)];
                            indx = indx + 1;
                        }
                        else
                        {
                            // When only duplicates remain, the first material is returned and indx
                            // stays at the list's count.
                            mb = materialen[0];
                        }
                    }
                    else
                    {
                        // Once indx has reached the count, every further call returns
                        // materials[0], so [A] gives A on every call.
                        mb = materialen[0];
                    }
                }
            }
            return mb;
        }       
    }
}
