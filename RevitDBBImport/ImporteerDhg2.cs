/*
 * Imports a dhg geometry file into Revit as a new family and prompts the user to place it. An
 * import method picks the file with GetFileName and creates a family document from a template. For
 * each solid element in the file's Model2D5 list it builds a closed face set, turns that into a
 * Solid with TessellatedShapeBuilder, and adds it as a FreeFormElement in its own transaction.
 * Elements that fail are written to dhg files in the temp folder, and the family is then loaded
 * into the active document. Other helpers convert dhg concepts recursively into Revit solids,
 * dividing coordinates by 304.8 to get feet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitAlgemeen;
using DhDocument;
using SolbeDex;
using Autodesk.Revit.Attributes;
using LorsaLin;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public partial class ImporteerDhg2 : IExternalCommand
    {
        /// <summary>
        /// Millimetres per foot. NaarXYZ divides dhg coordinates by it to get Revit's internal
        /// feet, and NaarDHG multiplies back, so x = 1524 becomes 5.0 ft. Extrusion lengths are
        /// divided by it too, so 100 becomes about 0.328 ft. Direction vectors (vecXYZ, vecDHG) are
        /// not scaled.
        /// </summary>
        private const double FEETFACTOR = 304.8;
        /// <summary>
        /// Slack added to a segment's length in MaakCurve before it is compared with
        /// GeoConv.minLengte * FEETFACTOR. A segment that falls short of that limit by 0.013 or
        /// less still becomes a curve instead of null. For example, with a limit of 1.0 a segment
        /// of 0.99 gives 0.99 + 0.013 = 1.003 and is kept.
        /// </summary>
        private const double MINLENGTEMARGE = 0.013;
        private Autodesk.Revit.ApplicationServices.Application mApplication;
        /// <summary>
        /// Detail-level scale values. Each import method overwrites them with 6, 3 and 2 before any
        /// geometry is built, so values set through the properties beforehand do not survive an
        /// import.
        /// </summary>
        private int mCoarseSchaal;
        private int mMediumSchaal;
        private int mFineSchaal;
        private bool mAlleenIn3D;
        private bool mHeeftSymbool;
        private bool mMaakGroup;
        private XYZ mVerplaatsing;
        private double mRotatie;
        private bool mVulMateriaalOverride;
        public  static MateriaalNaamgeving HuidigeMateriaalNaamgeving;
        /// <summary>
        /// Main material id. The import methods compare each solid element's MateriaalId.Id with it
        /// and pass the outcome as a flag to DHGToRevit.GeefMateriaal when the element's
        /// subcategory is chosen.
        /// </summary>
        private Guid mHoofdmateriaalId = Guid.Empty;
        /// <summary>
        /// Passed unchanged to DHGToRevit.GeefMateriaal for every solid element whose subcategory
        /// is looked up.
        /// </summary>
        private int mNlsfb;
        /// <summary>
        /// Read through IsKozijn. maakElement takes its first intersection branch when this is set,
        /// and the flag is passed to every RevitGeoSolids.MaakFreeFormElement call made on the
        /// fallback paths.
        /// </summary>
        private bool mKozijn;
        private bool mDakvenster;
        private static int nr;

        /// <summary>
        /// Working record for one face of a solid: its base plane and its distinct contour points
        /// in global coordinates, in contour order. maakSolid and MaakFaceSet fill one per surface,
        /// may insert extra points on its edges, and then turn the contour into a TessellatedFace.
        /// </summary>
        public class vlakData
        {
            public DhGeBasisVlak mVlak;
            public DhGePunten mContour;
            public vlakData()
            {
                // The contour list is created here so callers can add points straight away without
                // a null check.
                mContour = new DhGePunten();
            }
        }

        /// <summary>
        /// Static, so the value holds across command instances. Execute hands it to
        /// ImporteerDhGeometrieWwerkt, which reads this path instead of the dialog choice when it
        /// is not null or empty. The file dialog is still shown first, and cancelling it ends the
        /// import even when a path is set here.
        /// </summary>
        public static string overRulePath { get; set; }

        /// <summary>
        /// The import methods overwrite the backing field with revitApp.Application before creating
        /// the family document, so a value set here beforehand is replaced.
        /// </summary>
        public Autodesk.Revit.ApplicationServices.Application CurrentApplication
        {
          get { return mApplication; }
          set { mApplication = value; }
        }

        public int CoarseSchaal
        {
          get { return mCoarseSchaal; }
          set { mCoarseSchaal = value; }
        }

        public int MediumSchaal
        {
          get { return mMediumSchaal; }
          set { mMediumSchaal = value; }
        }

        public int FineSchaal
        {
          get { return mFineSchaal; }
          set { mFineSchaal = value; }
        }

        public bool AlleenIn3D
        {
          get { return mAlleenIn3D; }
          set { mAlleenIn3D = value; }
        }

        public bool HeeftSymbool
        {
          get { return mHeeftSymbool; }
          set { mHeeftSymbool = value; }
        }

        public XYZ Verplaatsing
        {
          get { return mVerplaatsing; }
          set { mVerplaatsing = value; }
        }

        public double Rotatie
        {
          get { return mRotatie; }
          set { mRotatie = value; }
        }

        public bool MaakGroup
        {
          get { return mMaakGroup; }
          set { mMaakGroup = value; }
        }

        public bool VulMateriaalOverride
        {
          get { return mVulMateriaalOverride; }
          set { mVulMateriaalOverride = value; }
        }

        public Guid HoofdmateriaalId
        {
          get { return mHoofdmateriaalId; }
          set { mHoofdmateriaalId = value; }
        }


        public int Nlsfb
        {
          get { return mNlsfb; }
          set { mNlsfb = value; }
        }

        public bool IsKozijn
        {
          get { return mKozijn; }
          set { mKozijn = value; }
        }

        public bool IsDakvenster
        {
          get { return mDakvenster; }
          set { mDakvenster = value; }
        }

        /// <summary>
        /// Entry point Revit calls for the command. The active document, the static overRulePath
        /// and the UI application go to ImporteerDhGeometrieWwerkt, and its Result is returned as
        /// is.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Autodesk.Revit.DB.Document doc = commandData.Application.ActiveUIDocument.Document;
            return ImporteerDhGeometrieWwerkt(doc, overRulePath, commandData.Application );

        }
        /// <summary>
        /// ORs the element's SchaalSet flags from index start up to, but not including, end. For
        /// start = 2 and end = 5 it reads indices 2, 3 and 4 and returns true if any of them is
        /// set. Index start is always read, so with end &lt;= start the result is just
        /// SchaalSet[start], and start must be a valid index.
        /// </summary>
        public bool schaalNivo(DhGeElement elem, int start, int end)
        {
            bool schaal = elem.SchaalSet[start];
            for (int i = start + 1; i < end; i++)
            {
                schaal = schaal || elem.SchaalSet[i];
            }

            return schaal;
        }
        /// <summary>
        /// Builds one Solid from a dhg concept for frame elements, calling itself and
        /// MaakKozijnUnion for nested concepts. It handles boolean operations, extruded polygons,
        /// blends, revolves and sweeps; other concepts give null, with a message when they have
        /// children. Before a child is built, its Transformatie is multiplied by its parent's and
        /// stored back. The tree is therefore changed in place, and a second pass over the same
        /// concepts would apply the parent transforms twice. Exceptions are swallowed and the solid
        /// built so far, usually null, is returned.
        /// </summary>
        private Solid maakKozijnElement(Document doc, Autodesk.Revit.DB.Category cat,
          Autodesk.Revit.DB.FamilyElementVisibility vis, DhGeRDFEngineConcept concept)
        {
            Solid s = null;

            try
            {
                if (concept is DhGeBooleanOperation)
                {
                    Solid s1 = null, s2 = null;
                    DhGeBooleanOperation operation = concept as DhGeBooleanOperation;

                    switch (operation.Type)
                    {
                        // The second operand is built first because it decides the outcome. When
                        // it gives no solid, the intersection falls back to the first operand
                        // alone, with the operation's transform composed into it.
                        case DhGeBooleanOperationType.Intersection:
                            operation.TweedeElement.Transformatie = operation.TweedeElement.Transformatie * operation.Transformatie;
                            s2 = MaakKozijnUnion(doc, cat, vis, operation.TweedeElement);
                            if (s2 == null)
                            {
                                operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                                s1 = MaakKozijnUnion(doc, cat, vis, operation.EersteElement);
                                return s1;
                            }
                            else
                            {
                                operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                                // With children, each child of the first operand is built and
                                // intersected with s2 separately, and the results are merged
                                // afterwards. A child whose intersection throws is still kept,
                                // unclipped, because the add sits in finally. For three children
                                // where the second fails, solids holds clipped, unclipped,
                                // clipped.
                                if (operation.EersteElement.BoomViewerTakken.Count > 0)
                                {
                                    List<Solid> solids = new List<Solid>();
                                    foreach (IDhGeBoomViewer boomViewer in operation.EersteElement.BoomViewerTakken)
                                    {
                                        DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                                        // The child's transform is composed with the first
                                        // operand's transform, which already includes the
                                        // operation's, so the child ends up with child × operand ×
                                        // operation.
                                        element.Transformatie = element.Transformatie * operation.EersteElement.Transformatie;
                                        s1 = maakKozijnElement(doc, cat, vis, element);
                                        if (s1 != null)
                                        {
                                            try
                                            {
                                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                            }
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                            }
                                            finally
                                            {
                                                solids.Add(s1);
                                            }
                                        }
                                    }
                                    // The first collected solid becomes the accumulator and every
                                    // later one is unioned into it.
                                    // ExecuteBooleanOperationModifyingOriginalSolid changes s1
                                    // itself, so no result needs to be assigned.
                                    s1 = solids[0];
                                    for (int min = 1; min < solids.Count; min++)
                                    {
                                        s2 = solids[min];
                                        try
                                        {
                                            BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Union);
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.ToString();
                                            // A solid that cannot be merged is placed as its own
                                            // free-form element. Its geometry still appears in the
                                            // family, but it is no longer part of the returned
                                            // solid.
                                            RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s2, IsKozijn);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without children, the first operand is built directly and
                                    // clipped by s2. If the intersection throws, s1 is returned
                                    // unclipped.
                                    s1 = maakKozijnElement(doc, cat, vis, operation.EersteElement);
                                    if (s1 != null && s2 != null)
                                    {
                                        try
                                        {
                                            BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.ToString();
                                        }
                                    }
                                }
                            }
                            break;

                        // Difference: the first operand minus the second, both with the
                        // operation's transform composed in. When only the second yields a solid,
                        // that solid is returned in place of the result; when only the first does,
                        // it is returned uncut.
                        case DhGeBooleanOperationType.difference:                            
                            operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                            s1 = MaakKozijnUnion(doc, cat, vis, operation.EersteElement);
                            operation.TweedeElement.Transformatie = operation.TweedeElement.Transformatie * operation.Transformatie;
                            s2 = MaakKozijnUnion(doc, cat, vis, operation.TweedeElement);
                            if (s1 != null && s2 != null)
                            {
                                try
                                {
                                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid( s1, s2, BooleanOperationsType.Difference);
                                }
                                catch (Exception ex)
                                {
                                    ex.ToString();                                    
                                    // If the subtraction throws, s1 stays uncut and the cutter is
                                    // placed as a separate free-form element instead.
                                    RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s2, IsKozijn);
                                }
                            }
                            else  if (s1 == null && s2 != null)
                            {
                                s1 = s2;
                            }
                            break;

                        // Only the first operand is read here; MaakKozijnUnion merges its children
                        // into one solid.
                        case DhGeBooleanOperationType.Union:
                            operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                            s1 = MaakKozijnUnion(doc, cat, vis, operation.EersteElement);
                            break;
                    }
                    s = s1;
                }   
                else if (concept is DhGeExtrudedPolygon)
                {
                    DhGeExtrudedPolygon extrudedPolygon = concept as DhGeExtrudedPolygon;
                    DhGeTransformatie transformatie = extrudedPolygon.Transformatie;
                    // The third column of the extrusion's transform is its local Z axis and gives
                    // the extrusion direction. It is used unscaled, as a direction.
                    DhGePunt punt = transformatie.GeefKolommen()[2];
                    XYZ normaal = vecXYZ(punt);
                    double extrLen = extrudedPolygon.ExtrusionLength;
                    // A negative length means extruding the other way. For -50 the length becomes
                    // 50 and the direction is flipped to point along -Z.
                    if (extrLen < 0)
                    {
                        extrLen = Math.Abs(extrLen);
                        normaal = normaal * -1.0;
                    }
                    // Lengths below 0.8 are raised to 0.8 so that thin parts still give a solid.
                    // For example, 0.3 becomes 0.8, which is passed on as 0.8 / 304.8 ≈ 0.0026 ft.
                    if (extrLen < 0.8)
                    {
                       extrLen = 0.8;                      
                    }
                    DhGePolygoon polygoon = extrudedPolygon.Profiel;                                                      
                    // Transformeer changes the profile polygon held by the concept itself, moving
                    // it into the parent's coordinates before the curves are made.
                    polygoon.Transformeer(transformatie);
                    CurveLoop profiel = MaakProfiel(polygoon.Segmenten, true);
                    if (profiel == null)
                        return null;
                    List<CurveLoop> clList = new List<CurveLoop>();
                    clList.Add(profiel);
                    try
                    {
                        s = GeometryCreationUtilities.CreateExtrusionGeometry(clList, normaal, extrLen / FEETFACTOR);
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        // When Revit cannot extrude the profile, its outline is drawn as model
                        // curves so the failed part stays visible in the family; s stays null.
                        MaakCurvesArray(doc, polygoon.Segmenten);
                    }
                }                
                else if (concept is DhGeBlend)
                {
                    DhGeBlend blend = concept as DhGeBlend;
                    double hoogte = blend.Hoogte;
                    DhGePolygoon contour1 = blend.EerstePolygoon;
                    DhGePolygoon contour2 = blend.TweedePolygoon;
                    // Moving the first contour by minus its first vertex and then applying the
                    // blend's transform puts that vertex at the transform's origin. The second
                    // contour gets the same transform combined with a lift of Hoogte along local
                    // Z. With Hoogte 200 and both contours drawn at z = 0, the top loop lies 200
                    // above the bottom one.
                    DhGeTransformatie transform = new DhGeTransformatie(-contour1.PolylijnPunten[0]) * blend.Transformatie;
                    contour1.Transformeer(transform);

                    CurveLoop   contourLoop1 =  MaakProfiel(contour1.Segmenten, true);
                    DhGeTransformatie transform2 = new DhGeTransformatie(new DhGePunt(0.0, 0.0, hoogte));
                    contour2.Transformeer(transform2 * transform);
                    
                    CurveLoop   contourLoop2 =  MaakProfiel(contour2.Segmenten, true);
                    
                    try
                    {
                        // Passing null as the vertex pairs leaves the pairing of the two loops'
                        // vertices to Revit.
                        s = GeometryCreationUtilities.CreateBlendGeometry(contourLoop1, contourLoop2, null);                     
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        MaakCurvesArray(doc, contour1.Segmenten);
                        MaakCurvesArray(doc, contour2.Segmenten);
                    }                   
                }                                    
                else if (concept is DhGeRevolve)
                {
                    // Builds a frame for CreateRevolvedGeometry with its origin at the axis begin
                    // point. X points from the axis towards the centre of the profile's bounding
                    // box, and Y is the sketch plane's Z axis reversed. Z is the cross product of
                    // the two, which is the axis Revit revolves about. StartHoek and EindHoek are
                    // passed unchanged, so they must already be radians as the API expects.
                    DhGeRevolve revolve = concept as DhGeRevolve;
                    DhGeTransformatie sketchPlane = revolve.SketchPlane;
                    double startHoek = revolve.StartHoek;
                    double eindHoek = revolve.EindHoek;
                    DhGePolygoon profiel = revolve.Profiel;
                    DhGeLijnSegment lnSegment = revolve.As;
                    DhGePunt bPunt = (new DhGePunt(lnSegment.BeginPunt)) * sketchPlane;
                    DhGePunt ePunt = (new DhGePunt(lnSegment.EindPunt)) * sketchPlane;

                    DhGePolylijn polylijn = new DhGePolylijn(bPunt, ePunt);
                    profiel.Transformeer(sketchPlane);
                    DhGePunt punt = profiel.BoundingBox.Midden;

                    // Projecting the bounding-box centre onto the axis line gives its foot point.
                    // The vector from there to the centre is the radial direction, normalised
                    // before use.
                    DhGeRichting richting = new DhGeRichting(polylijn.Projecteer(punt), punt);

                    richting.Normaliseer();

                    DhGeRichting richting_1 = DhGeRichting.ZAs() * sketchPlane * -1;

                    DhGeRichting richting2 = DhGeRichting.UitProduct(richting, richting_1); 
                   
                    CurveLoop cl = MaakProfiel(profiel.Segmenten, true);
                    List<CurveLoop> clList = new List<CurveLoop>();
                    clList.Add(cl);

                    Frame frame = new Frame(NaarXYZ(bPunt), vecXYZ(richting), vecXYZ(richting_1), vecXYZ(richting2));
                    try
                    {
                        s = GeometryCreationUtilities.CreateRevolvedGeometry(frame, clList, startHoek, eindHoek);
                    }
                    catch (Exception ex)
                    {
                        // On failure, both the profile and the axis line are drawn as model curves
                        // so the failing revolve can be inspected in the family.
                        ex.ToString();
                        MaakCurvesArray(doc, profiel.Segmenten);
                        DhGePolygoon DhPolygoon = new  DhGePolygoon();
                        DhPolygoon.Add(polylijn);
                        MaakCurvesArray(doc, DhPolygoon.Segmenten);
                    }
                }                
                else if (concept is DhGeSweep)
                {
                    // The path is moved so its start point lies at the origin, and is then placed
                    // with PadTransformatie and the sweep's transform. The profile gets its own
                    // placement further on.
                    DhGeSweep sweep = concept as DhGeSweep;

                    DhGeTransformatie transform = sweep.Transformatie;
                    DhGePolylijn path = sweep.Pad;
                    DhGePolygoon contour1 = sweep.Profiel;
                    DhGePunten kolommen = transform.GeefKolommen();
                    DhGeRichting richting = new DhGeRichting(kolommen[2]);
                    DhGePunt startPunt = path.GeefStartPunt();
                    DhGeTransformatie sweeptrans = new DhGeTransformatie(-startPunt) * sweep.PadTransformatie * transform;
                    path.Transformeer(sweeptrans);

                    CurveLoop cl = MaakProfiel(path.Segmenten, true);
                    Curve pathCurve = cl.ElementAt(0);
                    // GetEndParameter(0) gives the start parameter of the first path curve. It is
                    // later the point on curve 0 where CreateSweptGeometry attaches the profile.
                    double padLengte = pathCurve.GetEndParameter(0);
                    
                    try
                    {
                        // A path made of a single straight line is handled as a plain extrusion
                        // along the transform's Z axis. Its length is the line's length, which is
                        // already in feet because the curve was built from converted points.
                        if (cl.Count() == 1 && pathCurve is Line)
                        {
                            Line line = pathCurve as Line;
                            XYZ xyzRichting = NaarXYZ(richting);

                            contour1.Transformeer(transform);
                            CurveLoop cl1 = MaakProfiel(contour1.Segmenten, true);
                            List<CurveLoop> clList = new List<CurveLoop>();
                            clList.Add(cl1);
                            s = GeometryCreationUtilities.CreateExtrusionGeometry(clList, xyzRichting, line.Length);
                        }
                        else
                        {
                            startPunt = path.GeefStartPunt();
                            DhGeRichting startRichting = path.GeefStartRichting();
                            startRichting.Normaliseer();
                            DhGePunt profielInpct = sweep.ProfielTransformatie.GeefKolommen()[3];
                            DhGePunt p2 = contour1.GeefStartPunt();
                            
                            // When the profile does not start at local z = 0, the attachment point
                            // is moved back along the path's start direction by that z. For p2.z =
                            // 15 it moves 15 backwards.
                            if (Math.Abs(p2.z) > 1e-06)
                            {
                                startPunt -= (double)p2.z * startRichting;
                            }

                            // IP is the dot product of the transform's Z axis and the path's start
                            // direction. If they are not parallel within 1e-06, a new frame is
                            // built with Z along the path. Its X is the transform's Y crossed with
                            // the path direction, or the transform's X when that product is zero,
                            // and its Y completes the frame. If the two directions are opposite, X
                            // and Z are flipped. If they agree, the transform's own axes are kept
                            // at the start point.
                            double IP = richting.InProduct(startRichting);

                            DhGeTransformatie contourTrans = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], startPunt);
                            if (1.0 - Math.Abs(IP) > 1e-06)
                            {
                                DhGeRichting newRichting = new DhGeRichting(kolommen[1]).UitProduct(startRichting);
                                if (newRichting.IsNul())
                                {
                                    newRichting = new DhGeRichting(kolommen[0]);
                                }
                                newRichting.Normaliseer();
                                DhGeRichting newRichting1 = startRichting.UitProduct(newRichting);
                                contourTrans = new DhGeTransformatie(newRichting, newRichting1, startRichting, startPunt);
                            }
                            else if (IP < 0.0)
                            {
                                contourTrans = new DhGeTransformatie(-kolommen[0], kolommen[1], -kolommen[2], startPunt);
                            }
                           
                            contour1.Transformeer(contourTrans);
                            CurveLoop cl1 = MaakProfiel(contour1.Segmenten, true);
                            List<CurveLoop> clList = new List<CurveLoop>();
                            clList.Add(cl1);
                            // Curve index 0 with attachment parameter padLengte places the profile
                            // loop at the start of the path.
                            s = GeometryCreationUtilities.CreateSweptGeometry(cl, 0, padLengte, clList);
                           
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failed sweep is only swallowed; s stays null and no fallback curves
                        // are drawn here.
                        ex.ToString();
                    }
                                                                                                    
                }
                else if (concept.BoomViewerTakken.Count > 0)
                {
                    TaskDialog.Show("Info", "Onbekend element" + concept.ToString());
                }
                    
            }
            catch  (Exception ex)
            {
                ex.ToString();
            }

            return s;

        }        
        
        /// <summary>
        /// Point conversion from dhg coordinates to Revit feet; for example, (304.8, 0, 609.6)
        /// becomes (1, 0, 2).
        /// </summary>
        private XYZ NaarXYZ(DhGePunt punt)
        {
            return new XYZ(punt.x, punt.y, punt.z) / FEETFACTOR;
        }
        /// <summary>
        /// Direction conversion without scaling, so unit vectors stay unit vectors.
        /// </summary>
        private XYZ vecXYZ(DhGePunt punt )
        {
            return new XYZ(punt.x, punt.y, punt.z);
        }
        /// <summary>
        /// Inverse of NaarXYZ: turns feet back into dhg units by multiplying by 304.8.
        /// </summary>
        private DhGePunt NaarDHG(XYZ pt)
        {
            return new DhGePunt(pt.X * FEETFACTOR, pt.Y * FEETFACTOR, pt.Z * FEETFACTOR);
        }
        /// <summary>
        /// Like vecXYZ, directions are copied without scaling.
        /// </summary>
        private DhGeRichting vecDHG(XYZ pt)
        {
            return new DhGeRichting(pt.X, pt.Y, pt.Z);
        }
        /// <summary>
        /// Adds the solid to the family as a free-form element and sets its ELEMENT_IS_CUTTING
        /// parameter to 1, so the element acts as a void. Nothing is set when the element cannot be
        /// created or has no such parameter.
        /// </summary>
        private void MaakVoid(Document doc, Solid s1)
        {
            FreeFormElement fe = FreeFormElement.Create(doc, s1);
            if (fe == null)
                return;
            Parameter p = fe.get_Parameter(BuiltInParameter.ELEMENT_IS_CUTTING);
            if (p != null)      
                  p.Set(1);
        }
        /// <summary>
        /// General converter from a dhg concept to one Revit Solid, recursing through MaakUnion and
        /// itself. Besides the kinds maakKozijnElement handles, it covers extrusion sets, clipping
        /// operations and primitive collections. For a failed intersection it keeps the clipping
        /// solid as a void through MaakVoid. Child transforms are multiplied by the parent's and
        /// written back before recursing, so each concept tree must go through here only once.
        /// Exceptions are swallowed, and null or a partial result is returned.
        /// </summary>
        private Solid   maakElement(Document doc, Autodesk.Revit.DB.Category cat,
            Autodesk.Revit.DB.FamilyElementVisibility vis, DhGeRDFEngineConcept concept)
        {
            Solid s = null;

            try
            {
                if (concept is DhGeBooleanOperation)
                {
                    Solid s1 = null, s2 = null;
                    DhGeBooleanOperation operation = concept as DhGeBooleanOperation;
                  
                    switch (operation.Type)
                    {
                        case DhGeBooleanOperationType.Intersection:          //intersect
                            // Both branches build the same intersection. The second operand is the
                            // clipping solid, and the first operand's children are clipped one by
                            // one against it. If the clipping operand gives nothing, the first
                            // operand is returned unclipped.
                            if (IsKozijn)
                            { 
                                // In this branch the second element's transform is composed before
                                // it is built, and the first element's transform before it is
                                // built on either side of the null check.
                                operation.TweedeElement.Transformatie  = operation.TweedeElement.Transformatie * operation.Transformatie;
                                s2 = MaakUnion(doc, cat, vis, operation.TweedeElement);
                                if (s2 == null)
                                {
                                    operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                                    s1 = MaakUnion(doc, cat, vis, operation.EersteElement);                                
                                    return s1;
                                }                            
                                operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                                if (operation.EersteElement.BoomViewerTakken.Count > 0)
                                {
                                    List<Solid> solids = new List<Solid>();                                
                                    foreach (IDhGeBoomViewer boomViewer in operation.EersteElement.BoomViewerTakken)
                                    {                                    
                                        DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                                        element.Transformatie = element.Transformatie * operation.EersteElement.Transformatie;
                                        s1 = maakElement(doc, cat, vis, element);
                                        if (s1 != null)
                                        {
                                            try
                                            {
                                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                            }                                   
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                                // When clipping throws, the clipping solid is added
                                                // to the family as a void and the child is kept
                                                // unclipped by finally. Each failing child adds one
                                                // such void.
                                                MaakVoid(doc, s2);
                                            }
                                            finally
                                            {
                                                solids.Add(s1);
                                            }
                                        }
                                    }
                                    // If every child returned null, the list is empty, the merge
                                    // is skipped, and s1 keeps the last child's null.
                                    if (solids.Count > 0)
                                    {
                                        s1 = solids[0];
                                        for (int min = 1; min < solids.Count; min++)
                                        {
                                            s2 = solids[min];
                                            try
                                            {
                                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Union);
                                            }
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                                // A child that cannot be merged into the union is
                                                // placed as its own free-form element.
                                                RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s2, IsKozijn);
                                            }
                                        }
                                    }
                                }
                                else
                                {     
                                    s1 = maakElement(doc, cat, vis, operation.EersteElement);
                                    if (s1 != null && s2 != null)
                                    {
                                        try
                                        {
                                            BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                        }
                                       catch (Exception ex)
                                       {
                                            ex.ToString();
                                            MaakVoid(doc, s2);
                                       }
                                    }
                                }
                            }
                            else
                            {
                                // Here both transforms are composed before the null check. If s2
                                // is null, the first operand is built with its composed transform,
                                // the same as in the frame branch.
                                operation.TweedeElement.Transformatie = operation.TweedeElement.Transformatie * operation.Transformatie;
                                operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                                s2 = MaakUnion(doc, cat, vis, operation.TweedeElement);
                                if (s2 == null)
                                {
                                    s1 = MaakUnion(doc, cat, vis, operation.EersteElement);
                                    return s1;
                                }
                                if (operation.EersteElement.BoomViewerTakken.Count > 0)
                                {
                                    List<Solid> solids = new List<Solid>();
                                    foreach (IDhGeBoomViewer boomViewer in operation.EersteElement.BoomViewerTakken)
                                    {
                                        DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                                        element.Transformatie = element.Transformatie * operation.EersteElement.Transformatie;
                                        s1 = maakElement(doc, cat, vis, element);
                                        if (s1 != null)
                                        {
                                            try
                                            {
                                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                            }
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                                MaakVoid(doc, s2);
                                            }
                                            finally
                                            {
                                                solids.Add(s1);
                                            }
                                        }
                                    }
                                    if (solids.Count > 0)
                                    {
                                        s1 = solids[0];
                                        for (int min = 1; min < solids.Count; min++)
                                        {
                                            s2 = solids[min];
                                            try
                                            {
                                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Union);
                                            }
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                                RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s2, IsKozijn);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    s1 = maakElement(doc, cat, vis, operation.EersteElement);
                                    if (s1 != null && s2 != null)
                                    {
                                        try
                                        {
                                            BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Intersect);
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.ToString();
                                            MaakVoid(doc, s2);
                                        }
                                    }
                                }
                            }                    
                            break;

                        // Same rules as the frame version: the first operand minus the second, the
                        // second alone when the first gives nothing, and the cutter placed as its
                        // own element when the subtraction throws.
                        case DhGeBooleanOperationType.difference:    //difference
                            operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                            s1 = MaakUnion(doc, cat, vis, operation.EersteElement);
                            operation.TweedeElement.Transformatie = operation.TweedeElement.Transformatie * operation.Transformatie;
                            s2 = MaakUnion(doc, cat, vis, operation.TweedeElement);
                            if (s1 != null && s2 != null)
                            {
                                try
                                {
                                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s1, s2, BooleanOperationsType.Difference);
                                }
                                catch (Exception ex)
                                {
                                    ex.ToString();
                                    RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s2, IsKozijn);
                                }
                            }
                            else if (s1 == null && s2 != null)
                            {
                                s1 = s2;
                            }
                            break;

                        // Only the first operand is read. MaakUnion merges its children and drops
                        // any child whose union throws, because the union flag is left false here.
                        case DhGeBooleanOperationType.Union:
                            operation.EersteElement.Transformatie = operation.EersteElement.Transformatie * operation.Transformatie;
                            s1 = MaakUnion(doc, cat, vis, operation.EersteElement);
                            break;
                    }
                    s = s1;
                }

                else if (concept is DhGeExtrudedPolygon) 
                {
                    DhGeExtrudedPolygon extrudedPolygon = concept as DhGeExtrudedPolygon;
                    DhGeTransformatie transformatie = extrudedPolygon.Transformatie;
                    DhGePunt punt = transformatie.GeefKolommen()[2];
                    XYZ normaal = vecXYZ(punt);
                    double extrLen = extrudedPolygon.ExtrusionLength;
                    if (extrLen < 0)
                    {
                        extrLen = Math.Abs(extrLen);
                        normaal = normaal * -1.0;
                    }
                    if (extrLen < 0.8)
                    {
                       extrLen = 0.8;                      
                    }
                    DhGePolygoon polygoon = extrudedPolygon.Profiel;                                                       
                    polygoon.Transformeer(transformatie);
                    CurveLoop profiel = MaakProfiel(polygoon.Segmenten, true);
                    if (profiel == null)
                        return null;
                    List<CurveLoop> clList = new List<CurveLoop>();
                    clList.Add(profiel);
                    try
                    {
                        s = GeometryCreationUtilities.CreateExtrusionGeometry(clList, normaal, extrLen / FEETFACTOR);
                    }
                    catch (Exception ex)
                    {
                       ex.ToString();
                       MaakCurvesArray(doc, polygoon.Segmenten);
                    }

                }
                else if (concept is DhGeExtrusionSet) 
                {
                    // Works like an extruded polygon, but several profile loops are extruded
                    // together in one call. It uses Lengte with the same sign and 0.8-minimum
                    // rules.
                    DhGeExtrusionSet extrusionSet = concept as DhGeExtrusionSet;
                    DhGeTransformatie transformatie = extrusionSet.Transformatie;
                    DhGePunt  punt = transformatie.GeefKolommen()[2];
                    XYZ normaal = vecXYZ(punt);
                    double extrLen = extrusionSet.Lengte; 
                    if (extrLen < 0)
                    {
                        extrLen = Math.Abs(extrLen);
                        normaal = normaal * -1.0;
                    }
                    if (extrLen < 0.8)
                    {
                        extrLen = 0.8; 
                    }

                     IList<CurveLoop> clList = new List<CurveLoop>();
                    foreach (DhGePolygoon polygoon in extrusionSet.Profielen)
                    {
                        // Loops whose area is below DhGeRichting.HoekTolerantie, or that give no
                        // curve loop, are left out of the list so degenerate profiles do not reach
                        // CreateExtrusionGeometry.
                        if (polygoon.Oppervlakte() >= DhGeRichting.HoekTolerantie)
                        {
                            polygoon.Transformeer(transformatie);
                            CurveLoop profiel = MaakProfiel(polygoon.Segmenten, true);
                            if (profiel != null)
                            {
                                clList.Add(profiel);
                            }
                        }
                    }                 

                    try
                    {
                        s = GeometryCreationUtilities.CreateExtrusionGeometry(clList, normaal, extrLen / FEETFACTOR);
                    }
                    catch (Exception ex)
                    {
                       // On failure, every profile's outline is drawn as model curves; s stays
                       // null.
                       ex.ToString();
                       foreach (DhGePolygoon polygoon in extrusionSet.Profielen)
                       {
                           polygoon.Transformeer(transformatie);
                           MaakCurvesArray(doc, polygoon.Segmenten);
                       } 
                    }
                }                                                   
                else if (concept is DhGeBlend)
                {
                    DhGeBlend blend = concept as DhGeBlend;
                    double hoogte = blend.Hoogte;
                    DhGePolygoon contour1 = blend.EerstePolygoon;
                    DhGePolygoon contour2 = blend.TweedePolygoon;
                    // The first vertices of both contours decide whether the second contour still
                    // needs lifting. When their z values are exactly equal, it is lifted by Hoogte
                    // in its own coordinates before the shared transform; otherwise its height is
                    // taken as already set. For two contours drawn at z = 0 with Hoogte 300, the
                    // top ends 300 above the bottom.
                    DhGePunt punt2 = contour1.PolylijnPunten[0];
                    DhGePunt punt3 = contour2.PolylijnPunten[0];

                    DhGeTransformatie transform = new DhGeTransformatie(-punt2) * blend.Transformatie;
                    CurveLoop cl1, cl2;

                    if (punt2.z.Equals(punt3.z))
                    {
                        DhGeTransformatie transform2 = new DhGeTransformatie(new DhGePunt(0.0, 0.0, hoogte));
                        contour2.Transformeer(transform2);
                    }
                    
                    // Both contours get the same transform. The first vertex of the first contour
                    // lands on the blend transform's origin, and the relative position of the two
                    // loops is kept.
                    contour1.Transformeer(transform);

                    cl1 =   MaakProfiel(contour1.Segmenten, true);
                    contour2.Transformeer(transform);
                    cl2 =  MaakProfiel(contour2.Segmenten, true);
                    
                    try
                    {
                        s = GeometryCreationUtilities.CreateBlendGeometry(cl1, cl2, null);                        
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        MaakCurvesArray(doc, contour1.Segmenten);
                        MaakCurvesArray(doc, contour2.Segmenten);
                    }
                    
                }
                else if (concept is DhGeRevolve)
                {
                    DhGeRevolve revolve = concept as DhGeRevolve;
                    DhGeTransformatie sketchPlane = revolve.SketchPlane;
                    double startHoek = revolve.StartHoek;
                    double eindHoek = revolve.EindHoek;
                    DhGePolygoon profiel = revolve.Profiel;
                    DhGeLijnSegment lnSegment = revolve.As;
                    DhGePunt bPunt = (new DhGePunt(lnSegment.BeginPunt)) * sketchPlane;
                    DhGePunt ePunt = (new DhGePunt(lnSegment.EindPunt)) * sketchPlane;

                    DhGePolylijn polylijn = new DhGePolylijn(bPunt, ePunt);
                    profiel.Transformeer(sketchPlane);
                    DhGePunt punt = profiel.BoundingBox.Midden;

                    DhGeRichting richting = new DhGeRichting(polylijn.Projecteer(punt), punt);

                    richting.Normaliseer();

                    DhGeRichting richting_1 = DhGeRichting.ZAs() * sketchPlane  * -1;

                    DhGeRichting richting2 = DhGeRichting.UitProduct(richting, richting_1); 

                    CurveLoop cl = MaakProfiel(profiel.Segmenten, true);
                    List<CurveLoop> clList = new List<CurveLoop>();
                    clList.Add(cl);

                                        
                    Frame frame = new Frame(NaarXYZ(bPunt), vecXYZ(richting), vecXYZ(richting_1), vecXYZ(richting2));
                    try
                    {
                        s = GeometryCreationUtilities.CreateRevolvedGeometry(frame, clList, startHoek, eindHoek);
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        MaakCurvesArray(doc, profiel.Segmenten);
                        DhGePolygoon DhPolygoon = new  DhGePolygoon();
                        DhPolygoon.Add(polylijn);
                        MaakCurvesArray(doc, DhPolygoon.Segmenten);
                    }
                }
                else if (concept is DhGeSweep)
                {
                    DhGeSweep sweep = concept as DhGeSweep;

                    DhGeTransformatie transform = sweep.Transformatie;
                    DhGePolylijn path = sweep.Pad;
                    DhGePolygoon contour1 = sweep.Profiel;

                    DhGePunten kolommen = transform.GeefKolommen();
                    DhGeRichting richting = new DhGeRichting(kolommen[2]);
                    DhGePunt startPunt = path.GeefStartPunt();
                    DhGeTransformatie sweeptrans = new DhGeTransformatie(-startPunt) * sweep.PadTransformatie * transform;
                    path.Transformeer(sweeptrans);

                    CurveLoop cl = MaakProfiel(path.Segmenten, true);
                    Curve pathCurve = cl.ElementAt(0);
                    double padLengte = pathCurve.GetEndParameter(0);
                    Transform trans = pathCurve.ComputeDerivatives(0.0, true);
                    XYZ p = trans.BasisX.Normalize();

                    
                    try
                    {
                        if (cl.Count() == 1 && pathCurve is Line)
                        {
                            Line line = pathCurve as Line;
                            XYZ xyzRichting = NaarXYZ(richting);

                            contour1.Transformeer(transform);
                            CurveLoop cl1 = MaakProfiel(contour1.Segmenten, true);
                            List<CurveLoop> clList = new List<CurveLoop>();
                            clList.Add(cl1);
                            s = GeometryCreationUtilities.CreateExtrusionGeometry(clList, xyzRichting, line.Length);
                        }
                        else
                        {
                            startPunt = path.GeefStartPunt();
                            DhGeRichting startRichting = path.GeefStartRichting();
                            startRichting.Normaliseer();
                            DhGePunt profielInpct = sweep.ProfielTransformatie.GeefKolommen()[3];
                            DhGePunt p2 = contour1.GeefStartPunt();
                            
                            if (Math.Abs(p2.z) > 1e-06)
                            {
                                startPunt -= (double)p2.z * startRichting;
                            }
                            
                            double IP = richting.InProduct(startRichting);

                            DhGeTransformatie contourTrans = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], startPunt);
                            if (1.0 - Math.Abs(IP) > 1e-06)
                            {
                                DhGeRichting newRichting = new DhGeRichting(kolommen[1]).UitProduct(startRichting);
                                if (newRichting.IsNul())
                                {
                                    newRichting = new DhGeRichting(kolommen[0]);
                                }
                                newRichting.Normaliseer();
                                DhGeRichting newRichting1 = startRichting.UitProduct(newRichting);
                                contourTrans = new DhGeTransformatie(newRichting, newRichting1, startRichting, startPunt);
                            }
                            else if (IP < 0.0)
                            {
                                contourTrans = new DhGeTransformatie(-kolommen[0], kolommen[1], -kolommen[2], startPunt);
                            }

                            contour1.Transformeer(contourTrans);
                            CurveLoop cl1 = MaakProfiel(contour1.Segmenten, true);
                            
                            List<CurveLoop> clList = new List<CurveLoop>();
                            clList.Add(cl1);
                            s = GeometryCreationUtilities.CreateSweptGeometry(cl, 0, padLengte, clList);
                           
                        }

                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                                                                                                    
                }
                else if (concept is DhGeClippingOperation)
                {
                    DhGeClippingOperation cp = concept as DhGeClippingOperation;

                    DhGeTransformatie dest = concept.GeefTransformatieNaarGlobaal() * cp.Transformatie.Inverteer();
                    
                    cp.RevitVoid.Transformeer(dest);
                    DhGeBooleanOperation bo = new DhGeBooleanOperation(cp.Solid, cp.RevitVoid, DhGeBooleanOperationType.Intersection, cp.Transformatie);
                    bo.Parent = cp.Parent;
                    cp.Parent = null;
                    s = maakElement(doc, cat, vis, bo);
                }            
                else if (concept is DhGePrimitivesCollection)
                {
                    foreach (IDhGeBoomViewer boomViewer in concept.BoomViewerTakken)
                    {                                    
                        DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                        element.Transformatie = element.Transformatie * concept.Transformatie;
                        s = maakElement(doc, cat, vis, element);
                        if (s != null)
                        {
                            RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s, IsKozijn);
                        }
                    }
                }
                else if (concept.BoomViewerTakken.Count > 0)
                {
                    TaskDialog.Show("Info", "Onbekend element" + concept.ToString());
                }
                    
            }
            catch  (Exception ex)
            {
                ex.ToString();
            }

            return s;

        }
        /// <summary>
        /// Merges all children of a concept into one solid for frame elements, or builds the
        /// concept itself when it has no children. The first non-null child result becomes the
        /// accumulator, and later ones are unioned into it. A child whose union throws is placed as
        /// its own free-form element. When elemLijst is given, each child result is also collected
        /// there, including a null from a seeding call.
        /// </summary>
        private Solid MaakKozijnUnion(Document doc, Autodesk.Revit.DB.Category cat,
          Autodesk.Revit.DB.FamilyElementVisibility vis, DhGeRDFEngineConcept concept, List<Solid> elemLijst = null, bool union = false)
        {
            Solid s = null;
            if (concept.BoomViewerTakken.Count > 0)
            {
                foreach (IDhGeBoomViewer boomViewer in concept.BoomViewerTakken)
                {                                    
                    DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                    element.Transformatie = element.Transformatie * concept.Transformatie;
                    if (s == null)
                    {
                        s = maakKozijnElement(doc, cat, vis, element);
                        if (elemLijst != null)                        
                            elemLijst.Add(s);                        
                    }
                    else
                    {
                        Solid s1 = maakKozijnElement(doc, cat, vis, element);
                        if (s1 != null)
                        {
                            if (elemLijst != null)
                               elemLijst.Add(s1);
                            try
                            {
                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s, s1, BooleanOperationsType.Union);
                            }
                            catch(Exception ex)
                            {
                                ex.ToString();
                                RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s1, IsKozijn);
                            }
                        }
                    }
                }
            }
            else
            {
                s = maakKozijnElement(doc, cat, vis, concept);
            }

            return s;
        }
        /// <summary>
        /// Same merge as MaakKozijnUnion, but built with maakElement. A child whose union throws is
        /// placed separately only when union is true; otherwise it is left out of the result.
        /// </summary>
        private Solid MaakUnion(Document doc, Autodesk.Revit.DB.Category cat,
          Autodesk.Revit.DB.FamilyElementVisibility vis, DhGeRDFEngineConcept concept, List<Solid> elemLijst = null, bool union = false)
        {
            Solid s = null;
            if (concept.BoomViewerTakken.Count > 0)
            {
                foreach (IDhGeBoomViewer boomViewer in concept.BoomViewerTakken)
                {                                    
                    DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                    element.Transformatie = element.Transformatie * concept.Transformatie;
                    if (s == null)
                    {
                        s = maakElement(doc, cat, vis, element);
                        if (elemLijst != null)                        
                            elemLijst.Add(s);                        
                    }
                    else
                    {
                        Solid s1 = maakElement(doc, cat, vis, element);
                        if (s1 != null)
                        {
                            if (elemLijst != null)
                               elemLijst.Add(s1);
                            try
                            {
                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s, s1, BooleanOperationsType.Union);
                            }
                            catch
                            {
                                if (union)
                                {
                                    RevitGeoSolids.MaakFreeFormElement(doc, cat, vis, s1, IsKozijn);
                                }

                            }
                        }
                    }
                }
            }
            else
            {
                s = maakElement(doc, cat, vis, concept);
            }

            return s;
        }
                    

        /// <summary>
        /// Builds the children of a concept and intersects each later child into the first non-null
        /// one, so the result is their common volume. With union set, a child whose intersection
        /// throws is added to the family as a plain free-form element. A concept without children
        /// is built directly.
        /// </summary>
        private Solid MaakDiffernce(Document doc, Autodesk.Revit.DB.Category cat,
          Autodesk.Revit.DB.FamilyElementVisibility vis, DhGeRDFEngineConcept concept, bool union = false)
        {
            Solid s = null;
            if (concept.BoomViewerTakken.Count > 0)
            {
                foreach (IDhGeBoomViewer boomViewer in concept.BoomViewerTakken)
                {
                    DhGeRDFEngineConcept element = (DhGeRDFEngineConcept)boomViewer;
                    element.Transformatie = element.Transformatie * concept.Transformatie;
                    if (s == null)
                    {
                        s = maakElement(doc, cat, vis, element);
                    }
                    else
                    {
                        Solid s1 = maakElement(doc, cat, vis, element);
                        if (s1 != null)
                        {
                            try
                            {
                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(s, s1, BooleanOperationsType.Intersect);
                            }
                            catch (Exception ex)
                            {
                                ex.ToString();
                                if (union)
                                {
                                   FreeFormElement.Create(doc, s1);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                s = maakElement(doc, cat, vis, concept);
            }

            return s;
        }
        /// <summary>
        /// Determinant of the 3×3 part formed by the transform's first three columns. Its sign
        /// tells whether the transform keeps or mirrors orientation. The identity gives 1,
        /// mirroring the X axis gives -1, and scaling every axis by 2 gives 8.
        /// </summary>
        private double Determinant(DhGeTransformatie pM)
        {
           DhGePunten lKolom = pM.GeefKolommen(); 
            double lDetA = (lKolom[0].x * lKolom[1].y * lKolom[2].z) +
                           (lKolom[0].y * lKolom[1].z * lKolom[2].x) +
                           (lKolom[0].z * lKolom[1].x * lKolom[2].y) -
                           (lKolom[0].z * lKolom[1].y * lKolom[2].x) -
                           (lKolom[0].y * lKolom[1].x * lKolom[2].z) -
                           (lKolom[0].x * lKolom[1].z * lKolom[2].y);
            return lDetA;
        }
        
        /// <summary>
        /// Finds the first curve of the loop on which pt lies and returns its index, or -1 when
        /// there is none. param receives the point's normalised parameter on that curve, snapped to
        /// 0 below 1e-6 and capped at 1. tan receives the unit first derivative evaluated at param.
        /// </summary>
        private int getCurveParameters(CurveLoop cLoop, XYZ pt, out double param, out XYZ tan)
        {
            param = 0;
            tan = null;
            int index = 0;
            foreach (Curve c in cLoop)
            {
                IntersectionResult ir = c.Project(pt);
                // The point counts as on the curve only when its projection is closer than 1e-7
                // and falls inside the curve's parameter range, so a point on the extension of a
                // line is not matched.
                if (ir.Distance < 0.0000001 && c.IsInside(ir.Parameter))
                {
                    param = c.ComputeNormalizedParameter(ir.Parameter);
                    if (param < 0.000001)
                        param = 0.0;
                    if (param > 1)
                        param = 1.0;
                    Transform tt = c.ComputeDerivatives(param,false);
                    tan = tt.BasisX.Normalize();
                    if (c is Line)
                    {
                        XYZ lld = (c as Line).Direction;
                    }
                    else if (c is Arc)
                    {
                        Arc a = c as Arc;
                        XYZ cpt = ir.XYZPoint - a.Center;
                        a.Normal.CrossProduct(cpt);
                    }
                    if (index == 0)
                    {
                        Curve l = Enumerable.Last<Curve>(cLoop);

                        if (c is Line)
                        {
                            XYZ lln = (c as Line).Direction;
                        }
                        else if (c is Arc)
                        {
                            Arc a = c as Arc;
                            XYZ cpt = ir.XYZPoint - a.Center;
                            a.Normal.CrossProduct(cpt);
                        }
                    }

                    return index;
                }
                index++;
            }
            return -1;
        } 

        /// <summary>
        /// Turns dhg segments into a Revit CurveLoop in feet, handling lines, three-point arcs and
        /// elliptical arcs; other segment types are skipped. A segment shorter than
        /// GeoConv.minLengteSymbool makes the method return null, unless ReparatieMinLijnLengte is
        /// true, in which case it is dropped. The merged replacement is always a straight line,
        /// even when the next segment was an arc. For A (0 to 0.1), B (0.1 to 0.2) and C (0.2 to
        /// 100), when A and the merged 0–0.2 line are both short, C becomes a line from 0 to 100.
        /// </summary>
        private CurveLoop  MaakProfiel(List<DhGeSegment> Segmenten,  bool ReparatieMinLijnLengte = true)
        {
            CurveLoop cl = new CurveLoop();
            int i = 0;
            DhGePunt lbPunt = null;
            bool indelier = false;
            foreach (DhGeSegment segment in Segmenten)
            {
                DhGeSegment lSegment = segment;
                // A skipped short segment is merged into the next one, which then starts at the
                // skipped segment's begin point, so no gap is left.
                if (indelier && lbPunt != null)
                {
                    DhGePunt bPunt = new DhGePunt(lbPunt);
                    DhGePunt ePunt = new DhGePunt(lSegment.EindPunt);
                    lSegment = new DhGeLijnSegment(bPunt, ePunt);
                }
                if (lSegment.Lengte() < GeoConv.minLengteSymbool)
                {
                    if (ReparatieMinLijnLengte)
                    {
                        // When this segment was already merged, lSegment.BeginPunt is the carried
                        // point itself, so a run of short segments keeps reaching back to the
                        // first one's start.
                        lbPunt = lSegment.BeginPunt;
                        indelier = true;
                        continue;
                    }
                    return null;                    
                }
                indelier = false;
                if (lSegment is DhGeLijnSegment)
                {
                    DhGeLijnSegment lnSegment = lSegment as DhGeLijnSegment;
                    cl.Append(Line.CreateBound(NaarXYZ(lnSegment.BeginPunt), NaarXYZ(lnSegment.EindPunt)));
                }
                else if (lSegment is DhGeBoogSegment)
                {
                    DhGeBoogSegment bSegment = (lSegment as DhGeBoogSegment);
                    cl.Append(Arc.Create(NaarXYZ(bSegment.BeginPunt), NaarXYZ(bSegment.EindPunt), NaarXYZ(bSegment.TussenPunt)));
                }
                else if (lSegment is DhGeEllipsSegment)
                {
                    DhGeEllipsSegment eSegment = (lSegment as DhGeEllipsSegment);
                    XYZ cpt = NaarXYZ(eSegment.MiddelPunt);
                    double minRds = (double)eSegment.MinRadius / FEETFACTOR;
                    double maxRds = (double)eSegment.MaxRadius / FEETFACTOR;

                    // The ellipse axes are the first two columns of the inverse of its base
                    // plane's NaarLokaal transform. Column 0 carries MaxRadius and column 1
                    // MinRadius, and both are used as directions without scaling.
                    DhGePunt lY = eSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
                    XYZ lld = new XYZ(lY.x, lY.y, lY.z);
                    DhGePunt lX = eSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
                    XYZ lln = new XYZ(lX.x, lX.y, lX.z);

                    double M = 0;
                    double m = 0;

                    M = maxRds;
                    m = minRds;

                    double starthoek = HoekNaarParameter(eSegment.BeginHoek, maxRds, minRds);
                    double eindHoek = HoekNaarParameter(eSegment.EindHoek, maxRds, minRds);

                    // Parameters below zero are wrapped into [0, 2π). When the start still exceeds
                    // the end, it is moved down a full turn so the range increases. Start 5.5 and
                    // end 0.5 become start ≈ -0.78 and end 0.5, the short arc across zero.
                    if (starthoek < 0)
                        starthoek = 2 * Math.PI + starthoek;
                    if (eindHoek < 0)
                        eindHoek = 2 * Math.PI + eindHoek;
                    if (starthoek > eindHoek)
                    {
                        starthoek -= 2 * Math.PI;
                    }
                    cl.Append(Ellipse.CreateCurve(cpt, M, m, lld, lln, starthoek, eindHoek));
                }
                i++;
            }
            return cl;
        }
        /// <summary>
        /// Converts a polar angle measured from the ellipse centre into the ellipse parameter t,
        /// where a point is (MaxRadius·cos t, MinRadius·sin t). tan t equals MaxRadius/MinRadius ·
        /// tan Hoek, and the signs M and m put t in the same quadrant as Hoek. For MaxRadius 2,
        /// MinRadius 1 and Hoek π/4 this gives atan2(2, 1) ≈ 1.107, and Hoek 3π/4 gives atan2(2,
        /// -1) ≈ 2.034. The result lies in (-π, π].
        /// </summary>
        private double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
        {
            double M = 1;
            double m = 1;
            // The remainder keeps the sign of Hoek, so -π/4 stays -π/4. oHoek is the same angle
            // moved into [0, 2π) for the quadrant tests.
            Hoek %= (2.0 * Math.PI);
            double oHoek = Hoek;
            if (oHoek < 0)
                oHoek = oHoek + 2 * Math.PI;
            if (oHoek > Math.PI / 2 && oHoek <= (3 * Math.PI / 2))
            {
                m = -1.0;
            }
            if (oHoek > Math.PI && oHoek <= (2 * Math.PI))
            {
                M = -1.0;
            }
            double tanHoek = Math.Tan(Hoek);
            return Math.Atan2(M * MaxRadius * Math.Abs(tanHoek), m * MinRadius);
        }
        /// <summary>
        /// Draws the segments as model curves on a sketch plane in the family document and returns
        /// them; it serves as the fallback where a solid could not be made. Any segment shorter
        /// than GeoConv.minLengteSymbool makes it return null before anything is drawn. Segments
        /// that are neither lines nor arcs are treated as elliptical arcs, with the same angle
        /// handling as MaakProfiel.
        /// </summary>
        private CurveArray MaakCurvesArray(Document doc, List<DhGeSegment> Segmenten)
        {
            CurveArray curveArray = new CurveArray();
            int i = 0;


            foreach (DhGeSegment lSegment in Segmenten)
            {
                if (lSegment.Lengte() < GeoConv.minLengteSymbool)
                {
                    return null;
                }
                if (lSegment is DhGeLijnSegment)
                {
                    DhGeLijnSegment lnSegment = lSegment as DhGeLijnSegment;
                    curveArray.Append(Line.CreateBound(NaarXYZ(lnSegment.BeginPunt), NaarXYZ(lnSegment.EindPunt)));
                }
                else if (lSegment is DhGeBoogSegment)
                {
                    DhGeBoogSegment bSegment = (lSegment as DhGeBoogSegment);
                    curveArray.Append(Arc.Create(NaarXYZ(bSegment.BeginPunt), NaarXYZ(bSegment.EindPunt), NaarXYZ(bSegment.TussenPunt)));
                }
                else
                {
                    DhGeEllipsSegment eSegment = (lSegment as DhGeEllipsSegment); 
                    XYZ cpt = NaarXYZ(eSegment.MiddelPunt);
                    double minRds = (double)eSegment.MinRadius / FEETFACTOR;
                    double maxRds = (double)eSegment.MaxRadius / FEETFACTOR;

                    DhGePunt lY = eSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
                    XYZ lld = new XYZ(lY.x, lY.y, lY.z);
                    DhGePunt lX = eSegment.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
                    XYZ lln = new XYZ(lX.x, lX.y, lX.z);

                    double M = 0; 
                    double m = 0;

                    M = maxRds;
                    m = minRds;

                    double starthoek = HoekNaarParameter(eSegment.BeginHoek, maxRds, minRds);
                    double eindHoek = HoekNaarParameter(eSegment.EindHoek, maxRds, minRds);

                    if (starthoek < 0)
                        starthoek = 2 * Math.PI + starthoek;
                    if (eindHoek < 0)
                        eindHoek = 2 * Math.PI + eindHoek;
                    if (starthoek > eindHoek)
                    {
                        starthoek -= 2 * Math.PI;
                    }

                    curveArray.Append(Ellipse.CreateCurve(cpt, M, m, lld, lln, starthoek, eindHoek));
                }

                i++;
            } 
            Autodesk.Revit.Creation.FamilyItemFactory factory = doc.FamilyCreate;
            SketchPlane sketchPlane = null;
            DhGeSegment pt1 = Segmenten[0];
            DhGePunt punt = pt1.EindPunt - pt1.BeginPunt;
            // The first plane has the first segment's direction as its normal, so its YVec lies
            // across that direction. The second plane, with that vector as normal and the same
            // origin, therefore contains the first segment, and the curves are drawn on it.
            Plane lpWPlane = RevitVersieOndersteuning.CreateNewPlane(vecXYZ(punt), NaarXYZ(pt1.BeginPunt));
            lpWPlane = RevitVersieOndersteuning.CreateNewPlane(lpWPlane.YVec, NaarXYZ(pt1.BeginPunt));
            sketchPlane = SketchPlane.Create(doc, lpWPlane);

            factory.NewModelCurveArray(curveArray, sketchPlane);
            return curveArray;
        }
        /// <summary>
        /// Converts one line or three-point arc to a Revit curve in feet. A segment whose length
        /// plus MINLENGTEMARGE is below GeoConv.minLengte scaled by FEETFACTOR gives null.
        /// </summary>
        private Curve MaakCurve(DhGeSegment segment)
        {
            if (segment.Lengte() + MINLENGTEMARGE < GeoConv.minLengte * FEETFACTOR)
                return null;
            Curve profiel = null;
            if (segment is DhGeLijnSegment)
            {
                DhGeLijnSegment lnSegment = segment as DhGeLijnSegment;
                XYZ lpBeginPunt = NaarXYZ(lnSegment.BeginPunt);
                XYZ lpEindPunt = NaarXYZ(lnSegment.EindPunt);
                profiel = Line.CreateBound(lpBeginPunt, lpEindPunt);
            }
            else if (segment is DhGeBoogSegment)
            {
                DhGeBoogSegment aSegment = (segment as DhGeBoogSegment);
                XYZ lpBeginPunt = NaarXYZ(aSegment.BeginPunt);
                XYZ lpEindPunt = NaarXYZ(aSegment.EindPunt);
                XYZ lpTussenPunt = NaarXYZ(aSegment.TussenPunt);
                profiel = Arc.Create(lpBeginPunt, lpEindPunt, lpTussenPunt);
            }
            else if (segment is DhGeEllipsSegment)
            {
                DhGeEllipsSegment eSegment = (segment as DhGeEllipsSegment);
                XYZ middel = NaarXYZ(eSegment.MiddelPunt);
            }
            return profiel;
        }
        /// <summary>
        /// Plane through the transform's origin column, converted to feet, with normal X × Y of its
        /// first two columns; for the identity this is the XY plane at the origin.
        /// </summary>
        private Plane MaakPlane(DhGeTransformatie trans)
        {
            DhGePunten p = trans.GeefKolommen();
            XYZ p1 = new XYZ(p[0].x, p[0].y, p[0].z);
            XYZ p2 = new XYZ(p[1].x, p[1].y, p[1].z);
            XYZ nrm = p1.CrossProduct(p2);
            XYZ p3 = NaarXYZ(p[3]);
            return RevitVersieOndersteuning.CreateNewPlane(nrm,p3);
        }
        /// <summary>
        /// Returns true as soon as the model holds an element that is not a 3D extrusion, 0D
        /// element, 1D element or dimension element. It returns false for an empty model or one
        /// holding only those kinds.
        /// </summary>
        private bool bevat2D(DhGe3DModel model)
        {  
            for (int i = 0; i < model.Count; i++)
            {  
                if (!((DhGeElement)model[i] is DhGe3DExtrusie) && (!((DhGeElement)model[i] is DhGe0DElement) &&
                   !((DhGeElement)model[i] is DhGe1DElement) && !((DhGeElement)model[i] is DhGeMaatElement)))
                    return true;
            } 
            return false;

        }
        /// <summary>
        /// Builds one Solid from a concept by describing its outer surfaces as a tessellated face
        /// set, using the same face preparation as MaakFaceSet, and building it at once with a mesh
        /// fallback. Fewer than four surfaces cannot close a volume, so null is returned then. Null
        /// also comes back when Build throws. The first geometric object is returned only when it
        /// is a Solid, so a mesh fallback yields null as well.
        /// </summary>
        private Solid maakSolid(Autodesk.Revit.DB.Material mat, GraphicsStyle gs, DhGeRDFEngineConcept concept)
        {
            TessellatedShapeBuilderResult result = null;
            TessellatedShapeBuilderTarget bt;
            TessellatedShapeBuilderFallback fb;
            bt = TessellatedShapeBuilderTarget.Solid;
            fb = TessellatedShapeBuilderFallback.Mesh;
            DhGeMassiefElement massief = new DhGeMassiefElement() { Vorm = concept };
            DhGeOppervlakken oppervlakken = massief.GeefBuitenkantAlsOppervlakken();
            if (oppervlakken.Count < 4)
            {
                return null;
            }
            List<DhGePunt> aLijst = new List<DhGePunt>();
            List<vlakData> vDatas = new List<vlakData> ();
            foreach (DhGeOppervlak vlak in oppervlakken)
            {
                vlakData vData = new vlakData();
                vData.mVlak = vlak.BasisVlak;
                DhGePolygoon polygoon = vlak.BasisVlak.TransformeerNaarGlobaal(vlak.Buitenkant);
                foreach (DhGeSegment contourSegment in polygoon.Segmenten)
                {
                    DhGePunt startPunt = contourSegment.BeginPunt;
                    // Each begin point enters the shared vertex list once and the face's contour
                    // once. With segments joined end to end, this lists every vertex in order
                    // without the closing repeat.
                    if (!aLijst.Any(e => e.Equals(startPunt)))
                    {
                        aLijst.Add(startPunt);
                    }
                    if (!vData.mContour.Any(e => e.Equals(startPunt)))
                    {
                        vData.mContour.Add(startPunt);
                    }
                }
                // A face with fewer than two distinct points cannot form a loop and is left out.
                if (vData.mContour.Count > 1)
                    vDatas.Add(vData);
          }
          TessellatedShapeBuilder shape = new TessellatedShapeBuilder();
          shape.OpenConnectedFaceSet(true);
          
          foreach (vlakData vData in vDatas)
          {
              DhGeBasisVlak pln = vData.mVlak;

              // For solids with more than six faces, a vertex of one face can lie in the middle of
              // a neighbour's edge. Such a vertex is inserted into the neighbour's contour between
              // the two ends of that edge, so adjacent faces share the same edge points when the
              // builder joins them. A six-faced box skips this step. The L-shaped block in
              // ImporteerTest needs it, because (20, 20, 10) sits on an edge of its back wall.
              if (vDatas.Count > 6)
              {
                  foreach (DhGePunt pnt in aLijst)
                  {
                      if (pln.PuntOp(pnt))
                      {
                          if (!vData.mContour.Any(e => e.Equals(pnt)))
                          {
                              // Starting from the last point makes the first edge checked the
                              // closing edge from last to first. A hit there inserts at index 0,
                              // which still lies between those two points.
                              DhGePunt pl = vData.mContour.Last();
                              for (int i = 0; i < vData.mContour.Count; i++)
                              {
                                  DhGePunt p = vData.mContour[i];
                                  DhGeLijnSegment ls = new DhGeLijnSegment(pl, p);
                                  if (ls.PuntOp(pnt))
                                  {
                                      vData.mContour.Insert(i, pnt);
                                      break;
                                  }
                                  pl = p;
                              }
                          }
                      }
                  }
              }
              List<XYZ> loop = new List<XYZ>();
              foreach (DhGePunt pnt in vData.mContour)
              {
                  loop.Add(GeoConv.ToXYZ(pnt));
              }
              TessellatedFace face = new TessellatedFace(loop, mat.Id);
              shape.AddFace(face);
          }

          shape.CloseConnectedFaceSet();
          Solid s = null;
          try
          {
              shape.Target = bt;
              shape.Fallback = fb;
              // All faces take the family's first graphics style. A Build failure is swallowed and
              // leaves result null.
              shape.GraphicsStyleId = gs.Id;
              shape.Build();
              result = shape.GetBuildResult();
          }
          catch (Exception ex)
          {
              ex.ToString();
          }

          // Without a build result, null is returned and nothing is added to the family.
          if (result == null)
          {
              return s;
          }
          IList<GeometryObject> geomObjs = result.GetGeometricalObjects();
          if (geomObjs.Count > 0)
          {
              s = geomObjs[0] as Solid;

          }

          return s;
        }


        /// <summary>
        /// Builds the prepared face set in sb. When it gives a solid, that solid is added to the
        /// family as a free-form element in its own transaction, with visibility and a subcategory
        /// taken from the element's material; knip marks it as cutting. When Build throws or yields
        /// no geometry objects, the element is written to fnaam + i + ".dhg" together with the
        /// source definitions and null is returned. The res argument is only overwritten.
        /// </summary>
        private FreeFormElement buildVorm2(string fnaam, DhGeGeometrie geom, Autodesk.Revit.DB.Document mNewFamilyDoc, Autodesk.Revit.DB.GraphicsStyle gs, Transaction trans,
                                           TessellatedShapeBuilderTarget bt, TessellatedShapeBuilderFallback fback, TessellatedShapeBuilderResult res, int i, DhGeMassiefElement massief, TessellatedShapeBuilder sb, bool knip)
        {
            FreeFormElement shape = null;
            try
            {
                sb.Target = bt;
                sb.Fallback = fback;
                sb.GraphicsStyleId = gs.Id;
                sb.Build();
                res = sb.GetBuildResult();
            }
            catch (Exception ex)
            {
                DhGeGeometrie geometrie = new DhGeGeometrie();
                geometrie.Model3D = new DhGe3DModel();
                geometrie.MergeDefinities(geom);
                DhGe3DModel model3D = geometrie.Model3D;
                model3D.Add(massief);
                geometrie.Write(fnaam + i.ToString() + ".dhg");
                ex.ToString();
                return null;
            }
            if (res != null)
            {
                IList<GeometryObject> geomObjs = res.GetGeometricalObjects();
                if (geomObjs.Count > 0)
                {
                    Solid s = geomObjs[0] as Solid;
                    // trans is started and committed once per element, so each created shape is
                    // committed before the next one is built.
                    trans.Start("shape");

                    FamilyElementVisibility vis = ImporteerDhg3Data.GeefElementVisibility(massief);
                  
                    DhGeAfbeeldStempel3D stempel = null;
                    Autodesk.Revit.DB.Category cat = DHGToRevit.GeefMateriaal(mNewFamilyDoc, massief.MateriaalId.Id, geom, false, Nlsfb, massief.MateriaalId.Id == HoofdmateriaalId, null, massief.StijlDefObjectId, stempel);



                    shape = FreeFormElement.Create(mNewFamilyDoc, s);
                    if (knip)
                    {  
                        Parameter p = shape.get_Parameter(BuiltInParameter.ELEMENT_IS_CUTTING);
                        if (p != null)
                            p.Set(1);
                    }
                    shape.SetVisibility(vis);
                    shape.Subcategory = cat;
                    trans.Commit();
                    res = null;
                }
                else
                {
                    DhGeGeometrie geometrie = new DhGeGeometrie();
                    geometrie.Model3D = new DhGe3DModel();
                    geometrie.MergeDefinities(geom);
                    DhGe3DModel model3D = geometrie.Model3D;
                    model3D.Add(massief);
                    geometrie.Write(fnaam + i.ToString() + ".dhg");
                }
            }
            return shape;
        }
        /// <summary>
        /// Fills sb with one connected face set for the element's outer surfaces, using the same
        /// vertex sharing as maakSolid, and returns true. With fewer than four surfaces nothing is
        /// added, the element is written to fnaam + i + ".dhg" with the source file's definitions,
        /// and false is returned. sol tells OpenConnectedFaceSet whether the set should form a
        /// solid.
        /// </summary>
        private static bool MaakFaceSet(string fnaam, DhGeGeometrie geom, Autodesk.Revit.DB.Material mat, int i, DhGeMassiefElement massief, TessellatedShapeBuilder sb, bool sol)
        {

            DhGeOppervlakken oppervlakken = massief.GeefBuitenkantAlsOppervlakken(); 
            if (oppervlakken.Count < 4)
            {
                DhGeGeometrie geometrie = new DhGeGeometrie();
                geometrie.Model3D = new DhGe3DModel();
                geometrie.MergeDefinities(geom);
                DhGe3DModel model3D = geometrie.Model3D;
                model3D.Add(massief);
                geometrie.Write(fnaam + i.ToString() + ".dhg");
                return false;
            }
            List<DhGePunt> aLijst = new List<DhGePunt>();
            List<vlakData> vDatas = new List<vlakData>();
            foreach (DhGeOppervlak vlak in oppervlakken)
            {
                vlakData vData = new vlakData();
                vData.mVlak = vlak.BasisVlak;
                DhGePolygoon polygoon = vlak.BasisVlak.TransformeerNaarGlobaal(vlak.Buitenkant);
                foreach (DhGeSegment contourSegment in polygoon.Segmenten)
                {
                    DhGePunt startPunt = contourSegment.BeginPunt;
                    if (!aLijst.Any(e => e.Equals(startPunt)))
                    {
                        aLijst.Add(startPunt);
                    }
                    if (!vData.mContour.Any(e => e.Equals(startPunt)))
                    {
                        vData.mContour.Add(startPunt);
                    }
                }
                if (vData.mContour.Count > 1)
                    vDatas.Add(vData);
            }
            sb.OpenConnectedFaceSet(sol);

            foreach (vlakData vData in vDatas)
            {
                DhGeBasisVlak pln = vData.mVlak;

                if (vDatas.Count > 6)
                {
                    foreach (DhGePunt pnt in aLijst)
                    {
                        if (pln.PuntOp(pnt))
                        {
                            if (!vData.mContour.Any(e => e.Equals(pnt)))
                            {
                                DhGePunt pl = vData.mContour.Last();
                                for (int k = 0; k < vData.mContour.Count; k++)
                                {
                                    DhGePunt p = vData.mContour[k];
                                    DhGeLijnSegment ls = new DhGeLijnSegment(pl, p);
                                    if (ls.PuntOp(pnt))
                                    {
                                        vData.mContour.Insert(k, pnt);
                                        break;
                                    }
                                    pl = p;
                                }
                            }
                        }
                    }
                }
                List<XYZ> loop = new List<XYZ>();
                foreach (DhGePunt pnt in vData.mContour)
                {
                    loop.Add(GeoConv.ToXYZ(pnt));
                }
                TessellatedFace face = new TessellatedFace(loop, mat.Id);
                sb.AddFace(face);
            }

            sb.CloseConnectedFaceSet();

            return true;
        }
        /// <summary>
        /// Main import: the user picks a dhg file, and its solid elements become free-form elements
        /// in a new family made from the general model template. The family is then loaded into doc
        /// and offered for placement. Each element is built separately, and one that cannot be made
        /// is written to the temp folder and skipped. An unexpected error rolls back any open
        /// transaction and returns Failed.
        /// </summary>
        public Result ImporteerDhGeometrieWwerkt(Autodesk.Revit.DB.Document doc, string pathName, UIApplication revitApp)
        {
            string resultDhg = null;
            
            List<string> fnames = GetFileName();
            if (fnames == null || fnames.Count == 0)
            {
                TaskDialog.Show("Error", "Verwerken van dhg-bestand is geannuleerd.");
                return Result.Cancelled;
            }
            // Only the first chosen file is imported, and a non-empty pathName replaces it.
            string fname = (string.IsNullOrEmpty(pathName) ? fnames[0] : pathName);
            resultDhg = fname;
            // Prefix for the .dhg files written for elements that fail. Example: for kast.dhg,
            // element 3 is written to kast=3.dhg in the temp folder.
            string filePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(fname) + "=");
            // geometrie receives only the definitions of the read file; the elements processed
            // below are taken from geometrie1.
            DhGeGeometrie geometrie = new DhGeGeometrie();    
            DhGe3DModel model3D = new DhGe3DModel();
            geometrie.Model3D = model3D;  
            DhGeGeometrie geometrie1 = new DhGeGeometrie();
            try
            {
                geometrie1.Read(resultDhg);
                geometrie.MergeDefinities(geometrie1);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", "Fout bij inlezen van dhg-bestand. Details: " + ex.Message);
                return Result.Cancelled;
            }
  
            string rfa = "BCB Algemeen Model.rft";
            Autodesk.Revit.DB.Document newFam = null;

            try
            {
                mApplication = revitApp.Application;
                // The template is looked up in Revit's configured family template folder. A
                // missing template ends the import with Failed before anything is built.
                newFam = revitApp.Application.NewFamilyDocument(mApplication.FamilyTemplatePath + "\\" + rfa);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", ex.Message);
                return Result.Failed;
            }

            if (rfa == "BCB Deur.rft")
            {

                FamilyInstance instance = null;
                foreach(FamilyInstance fi in ZenneZo.Utils.GetElementsOfType(newFam, typeof(FamilyInstance)))
                {
                    if (fi.Name == "3Dvorm")
                    {
                        instance = fi;
                    }
                }
                newFam.EditFamily(instance.Symbol.Family);
            }

            CoarseSchaal = 6;
            MediumSchaal = 3;
            FineSchaal = 2;

            // The first graphics style and the first material found in the new family are used for
            // every face and every shape built below.
            GraphicsStyle gs = null;
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(GraphicsStyle)))
            {
                gs = elem as GraphicsStyle;
                break;
            }
            Autodesk.Revit.DB.Material mat = null;
            
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(Autodesk.Revit.DB.Material)))
            {
                mat = elem as Autodesk.Revit.DB.Material;
                break;
            }
            // One transaction object serves the whole loop and is started and committed once per
            // created shape.
            Transaction trans = new Transaction(newFam, "family instance toevoegen");


            TessellatedShapeBuilderTarget bt;
            TessellatedShapeBuilderFallback fb;
            TessellatedShapeBuilderResult result = null;



            bt = TessellatedShapeBuilderTarget.Solid;
            fb = TessellatedShapeBuilderFallback.Mesh;

            try
            {

                for (int i = 0; i < geometrie1.Model2D5.Count; i++)
                {
                    // Only solid elements of Model2D5 are imported; other entries are skipped
                    // without a message.
                    DhGeMassiefElement massief = (geometrie1.Model2D5[i] as DhGeMassiefElement);
                    if (massief != null)
                    {
                        TessellatedShapeBuilder shape = new TessellatedShapeBuilder();
                        // When MaakFaceSet returns false, it has already written the diagnostic
                        // file for this element.
                        if (!MaakFaceSet(filePath, geometrie1, mat, i, massief, shape, true))
                        {
                            continue;
                        }

                        try
                        {
                            shape.Target = bt;
                            shape.Fallback = fb;
                            shape.GraphicsStyleId = gs.Id;
                            shape.Build();
                            result = shape.GetBuildResult();
                        }
                        catch (Exception ex)
                        {
                            // When Build throws, the element is written out with the source
                            // definitions under the temp-folder prefix prepared above, and the
                            // loop moves on to the next element.
                            DhGeGeometrie geometrie3 = new DhGeGeometrie();
                            geometrie3.Model3D = new DhGe3DModel();
                            geometrie3.MergeDefinities(geometrie1);
                            DhGe3DModel model3D3 = geometrie3.Model3D;
                            model3D3.Add(massief);
                            geometrie3.Write(filePath + i.ToString() + ".dhg");
                            ex.ToString();
                            continue;
                        }
                        if (result != null)
                        {
                            IList<GeometryObject> geomObjs = result.GetGeometricalObjects();
                            // Only a Solid is accepted. If the builder fell back to a mesh, the
                            // element goes to the diagnostic file instead.
                            if (geomObjs.Count > 0 && geomObjs[0] is Solid)
                            {
                                Solid s = geomObjs[0] as Solid;
                                trans.Start("shape");
                                FamilyElementVisibility vis = ImporteerDhg3Data.GeefElementVisibility(massief);
                                DhGeAfbeeldStempel3D stempel = null;
                                // The subcategory comes from the element's material, Nlsfb and
                                // whether that material is the main one; visibility comes from the
                                // element itself.
                                Autodesk.Revit.DB.Category cat = DHGToRevit.GeefMateriaal(newFam, massief.MateriaalId.Id, geometrie1, false, Nlsfb, massief.MateriaalId.Id == HoofdmateriaalId, null, massief.StijlDefObjectId, stempel);
                                FreeFormElement shape2 = FreeFormElement.Create(newFam, s);
                                shape2.SetVisibility(vis);
                                shape2.Subcategory = cat;
                                trans.Commit();
                                result = null;
                            }
                            else
                            {
                                DhGeGeometrie geometrie2 = new DhGeGeometrie();
                                geometrie2.Model3D = new DhGe3DModel();
                                geometrie2.MergeDefinities(geometrie1);
                                DhGe3DModel model3D2 = geometrie2.Model3D;
                                model3D2.Add(massief);
                                geometrie2.Write(filePath + i.ToString() + ".dhg");

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error between Start and Commit leaves the transaction open, so it is rolled
                // back here before the user sees the message.
                if (trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.RollBack();
                }
                TaskDialog.Show("Error", ex.Message);
                return Result.Failed;
            }
            Autodesk.Revit.DB.Family fam = null;
            // When the active document has no open transaction, the family is loaded straight from
            // the family document. Otherwise it is saved to a uniquely named .rfa in the temp
            // folder, the family document is closed, and loading happens inside a transaction on
            // doc.
            if (!doc.IsModifiable)
            {
                fam = newFam.LoadFamily(doc, new ZenneZo.Utils.myLoadOptions());
                newFam.Close(false);
            }
            else
            {
                string temporaryFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rfa");
                SaveAsOptions saveAsOptions = new SaveAsOptions();
                saveAsOptions.OverwriteExistingFile = true;
                newFam.SaveAs(temporaryFile, saveAsOptions);
                newFam.Close(false);
                Transaction trans1 = new Transaction(doc, "sdsd");
                if (trans1.Start("xx") == TransactionStatus.Started)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(doc);
                    collector.OfClass(typeof(Autodesk.Revit.DB.Family)).ToElements();
                    // An existing family is looked for under the chosen path minus its last four
                    // characters; for C:\data\kast.dhg that name is C:\data\kast. Only when none
                    // is found is the temp file loaded, and the file is deleted only when that
                    // load succeeds.
                    fam = collector.FirstOrDefault<Autodesk.Revit.DB.Element>(e => e.Name == resultDhg.Substring(0, resultDhg.Length - 4)) as Autodesk.Revit.DB.Family;
                    if (fam == null && doc.LoadFamily(temporaryFile, out fam))
                    {
                        File.Delete(temporaryFile);
                    }
                }
                trans1.Commit();
            }
            FamilySymbol fs = null;

            // The first type of the family is offered for placement with default face-based
            // placement.
            ElementId elID = fam.GetFamilySymbolIds().FirstOrDefault<ElementId>();
            if (elID != null)
            {
                fs = doc.GetElement(elID) as FamilySymbol;
            }
            revitApp.ActiveUIDocument.PromptForFamilyInstancePlacement(fs, new PromptForFamilyInstancePlacementOptions() { FaceBasedPlacementType = FaceBasedPlacementType.Default });
            return Result.Succeeded;

        }
        
        /// <summary>
        /// Goes through the same file choice, template and loading steps as the main import, but
        /// the geometry comes from fixed coordinates. The shape is an L-shaped block: a 20 × 20 ×
        /// 20 cube with a wing 10 high reaching to x = 30 and y = 30. The file that is read only
        /// supplies the name looked up when loading the family.
        /// </summary>
        public Result ImporteerTest(Autodesk.Revit.DB.Document doc, string pathName, UIApplication revitApp)
        {
            string resultDhg = null;
            List<string> fnames = GetFileName();
            if (fnames == null || fnames.Count == 0)
            {
                TaskDialog.Show("Error", "Verwerken van dhg-bestand is geannuleerd.");
                return Result.Cancelled;
            }
            string fname = (string.IsNullOrEmpty(pathName) ? fnames[0] : pathName);
            resultDhg = fname;
            DhGeGeometrie geometrie = new DhGeGeometrie();
            DhGe3DModel model3D = new DhGe3DModel();
            geometrie.Model3D = model3D;
            DhGeGeometrie geometrie1 = new DhGeGeometrie();
            try
            {
                geometrie1.Read(resultDhg);
                geometrie.MergeDefinities(geometrie1);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", "Fout bij inlezen van dhg-bestand. Details: " + ex.Message);
                return Result.Cancelled;
            }

            string rfa = "BCB Algemeen Model.rft";
            Autodesk.Revit.DB.Document newFam = null;

            try
            {
                mApplication = revitApp.Application;
                newFam = revitApp.Application.NewFamilyDocument(mApplication.FamilyTemplatePath + "\\" + rfa);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", ex.Message);
                return Result.Failed;
            }
            CoarseSchaal = 6;
            MediumSchaal = 3;
            FineSchaal = 2;

            GraphicsStyle gs = null;
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(GraphicsStyle)))
            {
                gs = elem as GraphicsStyle;
                break;
            }

            Autodesk.Revit.DB.Material mat = null;
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(Autodesk.Revit.DB.Material)))
            {
                mat = elem as Autodesk.Revit.DB.Material;
                break;
            }

            Transaction trans = new Transaction(newFam, "family instance toevoegen");

            TessellatedShapeBuilderTarget bt;
            TessellatedShapeBuilderFallback fback;
            TessellatedShapeBuilderResult result = null;

            TessellatedShapeBuilder shape = new TessellatedShapeBuilder();
            // These coordinates are used directly as Revit feet; no FEETFACTOR conversion is
            // applied.
            XYZ pnt1 = new XYZ(0.0, 0.0, 0.0);
            XYZ pnt2 = new XYZ(20.0, 0.0, 0.0);
            XYZ pnt3 = new XYZ(20.0, 20.0, 0.0);
            XYZ pnt4 = new XYZ(0.0, 20.0, 0.0);

            XYZ pnt5 = new XYZ(0.0, 0.0, 20.0);
            XYZ pnt6 = new XYZ(20.0, 0.0, 20.0);
            XYZ pnt7 = new XYZ(20.0, 20.0, 20.0);
            XYZ pnt8 = new XYZ(0.0, 20.0, 20.0);

            XYZ pnt9 = new XYZ(30.0, 0.0, 0.0);
            XYZ pnt10 = new XYZ(30.0, 30, 0.0);
            XYZ pnt11 = new XYZ(20.0, 30.0, 0.0);
            XYZ pnt12 = new XYZ(20.0, 0.0, 10.0);
            XYZ pnt13 = new XYZ(30.0, 0.0, 10.0);
            XYZ pnt14 = new XYZ(30.0, 30.0, 10.0);
            XYZ pnt15 = new XYZ(20.0, 20.0, 10.0);
            XYZ pnt16 = new XYZ(20.0, 30.0, 10.0);

            // Ten faces close the block. Faces that meet along a broken edge list the break point:
            // the front face holds (20, 0, 10) and the back wall holds (20, 20, 10). Both match
            // corners of the wing's roof and side faces, which is the vertex sharing maakSolid and
            // MaakFaceSet set up for solids with more than six faces.
            TessellatedFace face1 = new TessellatedFace(new List<XYZ>() { pnt1, pnt9, pnt10, pnt11, pnt3 ,pnt4}, mat.Id);
            TessellatedFace face2 = new TessellatedFace(new List<XYZ>() { pnt4, pnt1, pnt5, pnt8 }, mat.Id);
            TessellatedFace face3 = new TessellatedFace(new List<XYZ>() { pnt11, pnt3, pnt15, pnt16}, mat.Id);
            TessellatedFace face4 = new TessellatedFace(new List<XYZ>() { pnt1, pnt9, pnt13, pnt12, pnt6, pnt5 }, mat.Id);
            TessellatedFace face5 = new TessellatedFace(new List<XYZ>() { pnt12, pnt15, pnt7, pnt6 }, mat.Id);
            TessellatedFace face6 = new TessellatedFace(new List<XYZ>() { pnt9, pnt10, pnt14, pnt13 }, mat.Id);
            TessellatedFace face7 = new TessellatedFace(new List<XYZ>() { pnt3, pnt4, pnt8, pnt7, pnt15 }, mat.Id);
            TessellatedFace face8 = new TessellatedFace(new List<XYZ>() { pnt10, pnt11, pnt16, pnt14 }, mat.Id);
            TessellatedFace face9 = new TessellatedFace(new List<XYZ>() { pnt5, pnt6, pnt7, pnt8 }, mat.Id);
            TessellatedFace face10 = new TessellatedFace(new List<XYZ>() { pnt12, pnt13, pnt14, pnt16, pnt15 }, mat.Id);
            shape.OpenConnectedFaceSet(true);
            shape.AddFace(face1);
            shape.AddFace(face2);
            shape.AddFace(face3);
            shape.AddFace(face4);
            shape.AddFace(face5);
            shape.AddFace(face6);
            shape.AddFace(face7);
            shape.AddFace(face8);
            shape.AddFace(face9);
            shape.AddFace(face10);

            shape.CloseConnectedFaceSet();

            bt = TessellatedShapeBuilderTarget.Solid;
            fback = TessellatedShapeBuilderFallback.Mesh;
            try
            {
                shape.Target = bt;
                shape.Fallback = fback;
                shape.GraphicsStyleId = gs.Id;
                shape.Build();
                result = shape.GetBuildResult();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            IList<GeometryObject> geomObjs = result.GetGeometricalObjects();
            if (geomObjs.Count > 0)
            {
                Solid s = geomObjs[0] as Solid;
                trans.Start("shape");
                FreeFormElement.Create(newFam, s);
                trans.Commit();
                result = null;
            }
 
            Autodesk.Revit.DB.Family fam = null;
            if (!doc.IsModifiable)
            {
                fam = newFam.LoadFamily(doc, new ZenneZo.Utils.myLoadOptions());
                newFam.Close(false);
            }
            else
            {
                string temporaryFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rfa");
                SaveAsOptions saveAsOptions = new SaveAsOptions();
                saveAsOptions.OverwriteExistingFile = true;
                newFam.SaveAs(temporaryFile, saveAsOptions);
                newFam.Close(false);
                Transaction trans1 = new Transaction(doc, "sdsd");
                if (trans1.Start("xx") == TransactionStatus.Started)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(doc);
                    collector.OfClass(typeof(Autodesk.Revit.DB.Family)).ToElements();
                    fam = collector.FirstOrDefault<Autodesk.Revit.DB.Element>(e => e.Name == resultDhg.Substring(0, resultDhg.Length - 4)) as Autodesk.Revit.DB.Family;
                    if (fam == null && doc.LoadFamily(temporaryFile, out fam))
                        File.Delete(temporaryFile);
                }
                trans1.Commit();
            }
            FamilySymbol fs = null;

            ElementId elID = fam.GetFamilySymbolIds().FirstOrDefault<ElementId>();
            if (elID != null)
            {
                fs = doc.GetElement(elID) as FamilySymbol;
            }
            revitApp.ActiveUIDocument.PromptForFamilyInstancePlacement(fs, new PromptForFamilyInstancePlacementOptions() { FaceBasedPlacementType = FaceBasedPlacementType.Default });
           
            return Result.Succeeded;
        }        
        /// <summary>
        /// Simpler import. Each solid element's outer surfaces go to the builder with rounded
        /// vertices; repeated points are not dropped, edge vertices are not inserted, and no
        /// diagnostic files are written. Shapes get neither visibility nor subcategory, and
        /// elements that fail to build or give no Solid are skipped silently. The family is always
        /// saved to a temp .rfa and loaded inside a transaction on doc, and placement is offered
        /// after that transaction is committed.
        /// </summary>
        public Result ImporteerDhGeometrie3(Autodesk.Revit.DB.Document doc, string pathName, UIApplication revitApp)
        {
            string resultDhg = null;
            List<string> fnames = GetFileName();
            if (fnames == null || fnames.Count == 0)
            {
                TaskDialog.Show("Error", "Verwerken van dhg-bestand is geannuleerd.");
                return Result.Cancelled;
            }
            string fname = (string.IsNullOrEmpty(pathName) ? fnames[0] : pathName);
            resultDhg = fname;
            DhGeGeometrie geometrie = new DhGeGeometrie();
            try
            {
                geometrie.Read(resultDhg);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", "Fout bij inlezen van dhg-bestand. Details: " + ex.Message);
                return Result.Cancelled;
            }

            string rfa = "BCB Algemeen Model.rft";
            Autodesk.Revit.DB.Document newFam = null;

            try
            {
                mApplication = revitApp.Application;
                newFam = revitApp.Application.NewFamilyDocument(mApplication.FamilyTemplatePath + "\\" + rfa);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", ex.Message);
                return Result.Failed;
            }

            CoarseSchaal = 6;
            MediumSchaal = 3;
            FineSchaal = 2;

            GraphicsStyle gs = null;
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(GraphicsStyle)))
            {
                gs = elem as GraphicsStyle;
                break;
            }

            Autodesk.Revit.DB.Material mat = null;
            Autodesk.Revit.DB.Material mat2 = null;
            foreach (Element elem in new FilteredElementCollector(newFam).OfClass(typeof(Autodesk.Revit.DB.Material)))
            {
                mat = elem as Autodesk.Revit.DB.Material;
                break;
            }
            if (mat2 == null)
            {
                mat2 = mat;
            }
            Transaction trans = new Transaction(newFam, "family instance toevoegen");

            try
            {
                DhGe3DModel model3D = new DhGe3DModel();
                for (int i = 0; i < geometrie.Model2D5.Count; i++)
                {
                    // Entries that are not solid elements are skipped.
                    DhGeMassiefElement massief = (geometrie.Model2D5[i] as DhGeMassiefElement);
                    if (massief == null)
                        continue;
                    List<XYZ> pLijst = new List<XYZ>();

                    DhGeOppervlakken oppervlakken = massief.GeefBuitenkantAlsOppervlakken();
                    TessellatedShapeBuilder shape = new TessellatedShapeBuilder();
                    shape.OpenConnectedFaceSet(true);
              
                    foreach (DhGeOppervlak vlak in oppervlakken)
                    {
                        DhGePolygoon polygoon = vlak.BasisVlak.TransformeerNaarGlobaal(vlak.Buitenkant);
                        List<XYZ> loop = new List<XYZ>();
                        foreach (DhGeSegment contourSegment in polygoon.Segmenten)
                        {
                            // Math.Round rounds to whole units, with midpoint values going to the
                            // even neighbour: 12.4 and 12.5 become 12, and 13.5 becomes 14. Values
                            // such as 11.9999 and 12.0001 on neighbouring faces thereby meet at
                            // the same vertex.
                            DhGePunt startPunt = new DhGePunt(Math.Round(contourSegment.BeginPunt.x),
                                  Math.Round(contourSegment.BeginPunt.y), Math.Round(contourSegment.BeginPunt.z));
                            loop.Add(GeoConv.ToXYZ(startPunt));
                        }
                        TessellatedFace face = new TessellatedFace(loop, mat.Id);
                        shape.AddFace(face);
                    }
                    shape.CloseConnectedFaceSet();

                    TessellatedShapeBuilderTarget bt;
                    TessellatedShapeBuilderFallback fb;
                    TessellatedShapeBuilderResult result = null;



                    bt = TessellatedShapeBuilderTarget.Solid;
                    fb = TessellatedShapeBuilderFallback.Mesh;


                    try
                    {
                        shape.Target = bt;
                        shape.Fallback = fb;
                        shape.GraphicsStyleId = gs.Id;
                        shape.Build();
                        result = shape.GetBuildResult();
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        continue;
                    }
                    // Only a build whose first object is a Solid adds an element; a mesh result is
                    // dropped.
                    if (result != null)
                    {
                        IList<GeometryObject> geomObjs = result.GetGeometricalObjects();
                        if (geomObjs.Count > 0 && geomObjs[0] is Solid)
                        {
                            Solid solid = geomObjs[0] as Solid;
                            trans.Start("shape");
                            FreeFormElement fE = FreeFormElement.Create(newFam, solid);
                            trans.Commit();
                            result = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.RollBack();
                }
                TaskDialog.Show("Error", ex.Message);
                return Result.Failed;
            }
            string temporaryFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rfa");
            SaveAsOptions saveAsOptions = new SaveAsOptions();
            saveAsOptions.OverwriteExistingFile = true;
            newFam.SaveAs(temporaryFile, saveAsOptions);
            newFam.Close(false);
            Transaction trans1 = new Transaction(doc, "sdsd");
            if (trans1.Start("xx") == TransactionStatus.Started)
            {
                Autodesk.Revit.DB.Family fam = null;
                doc.LoadFamily(temporaryFile, out fam);
                // A temp file that cannot be deleted is left behind without any message.
                try
                {
                    File.Delete(temporaryFile);
                }
                catch
                { 
                }
                FamilySymbol fs = null;
                ElementId elID = fam.GetFamilySymbolIds().FirstOrDefault<ElementId>();
                if (elID != null)
                {
                    fs = doc.GetElement(elID) as FamilySymbol;
                }

                trans1.Commit();
                revitApp.ActiveUIDocument.PromptForFamilyInstancePlacement(fs, new PromptForFamilyInstancePlacementOptions() { FaceBasedPlacementType = FaceBasedPlacementType.Default });
            }

            return Result.Succeeded;
        }
        /// <summary>
        /// Shows a multi-select file dialog for dhg files and returns all chosen paths, or null
        /// when the dialog is cancelled. Callers treat null and an empty list alike and use only
        /// the first path.
        /// </summary>
        private static List<string> GetFileName()
        {
            List<string> filenames = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open DHG";
            openFileDialog.Filter = "Geometrie file (*.dhg|*.dhg|All files (*.*)|*.*)";
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                filenames = openFileDialog.FileNames.ToList<string>();
            }
            return filenames;
        }
    }
}
