/*
 * Finds walls, floors or extrusion roofs of one category that share a material name, are parallel,
 * share an edge on faces pointing the same way and lie within their combined thickness of each
 * other, then joins their geometry in Revit. CFilter collects the elements and wraps each in an
 * IRevitJoinable adapter that supplies a material name, a thickness, a reference plane and a
 * solid. CElementJoiner.execute takes one element at a time and finds its partners through
 * getFilteredList and hasEdgeInCommonWith. It then joins each pair in its own transaction, with
 * suppressJoinWarnings removing the disjoint-join warning. The geometry tests read AngleAccuracy
 * and DistanceAccuracy as tolerances, and both start at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhRevitAlgemeen;
using DhRevitDBBCommon;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    /// <summary>
    /// Failure preprocessor attached in tryJoin; it deletes every warning whose definition is
    /// JoiningDisjointWarn and returns Continue, so a join Revit considers disjoint commits without
    /// that warning.
    /// </summary>
    public class suppressJoinWarnings : IFailuresPreprocessor
    {
        public FailureProcessingResult PreprocessFailures(FailuresAccessor a)
        {
            IList<FailureMessageAccessor> fma = a.GetFailureMessages();
            foreach (FailureMessageAccessor f in fma)
            {
                FailureDefinitionId id = null;
                id = f.GetFailureDefinitionId();
                // Only this one failure definition is removed; other failures are left as they
                // are.
                if (BuiltInFailures.JoinElementsFailures.JoiningDisjointWarn == id)
                {
                    a.DeleteWarning(f);
                }

            }
            return FailureProcessingResult.Continue;
        }
    }
    public abstract class CJoinerBase
    {
        /// <summary>
        /// Moves pt along the normal onto the plane, dividing by the squared normal length so a
        /// non-unit normal still lands on the plane; a normal of near-zero length returns pt
        /// unchanged. Example: origin (0,0,0), normal (0,0,2), pt (1,1,3) gives d=6, e=4, f=1.5 and
        /// the result (1,1,0).
        /// </summary>
        public XYZ projectOnPlane(XYZ pt, Plane plane, double acc)
        {
            double d = (pt - plane.Origin).DotProduct(plane.Normal);
            double e = plane.Normal.X * plane.Normal.X + plane.Normal.Y * plane.Normal.Y + plane.Normal.Z * plane.Normal.Z;
            if (Math.Abs(e) < 0.000001) return pt;
            double f = d / e;
            return pt - plane.Normal * f;
        }
    }
    /// <summary>
    /// Adapter exposing a Wall to the joiner; built from any other element it stays invalid, and
    /// CFilter drops invalid wrappers.
    /// </summary>
    public class iJoinableWall : CJoinerBase, IRevitJoinable
    {
        private Wall mWall = null;
        public iJoinableWall(Element e)
        {
            Wall w = e as Wall;
            if (null != w)
            {
                mWall = w;
            }
        }
        public bool valid()
        {
            return mWall != null;
        }
        public Element getElement()
        {
            return mWall;
        }
        /// <summary>
        /// Returns the wall type name unless a single material can be named: for a basic type
        /// without compound structure, the first material id of the type; for a compound structure,
        /// only when it has exactly one layer. A material named empty or "default" (any case) keeps
        /// the type name, and a curtain type without compound structure returns the type name.
        /// </summary>
        public string getMaterial(Document doc)
        {
            string strRet = String.Empty;
            string mat = String.Empty;

            if (null == mWall) return strRet;

            strRet = mWall.WallType.Name;

            CompoundStructure cmp = mWall.WallType.GetCompoundStructure();

            if (null == cmp && WallKind.Curtain == mWall.WallType.Kind)
            {
                return strRet;
            }
            else if (null == cmp && WallKind.Basic == mWall.WallType.Kind)
            {
                ICollection<ElementId> coll = mWall.WallType.GetMaterialIds(false);
                if (coll.Count >= 1)
                {
                    ElementId e = coll.First();
                    mat = (doc.GetElement(e) as Autodesk.Revit.DB.Material).Name;
                    if (mat.Length > 0 && String.Compare("default", mat, true) != 0)
                    {
                        strRet = mat;
                    }
                }
            }
            else if (null != cmp)
            {
                IList<CompoundStructureLayer> layers = cmp.GetLayers();
                if (layers.Count == 1)
                {
                    ElementId id = layers.First().MaterialId;
                    mat = (doc.GetElement(id) as Autodesk.Revit.DB.Material).Name;
                    if (mat.Length > 0 && String.Compare("default", mat, true) != 0)
                    {
                        strRet = mat;
                    }
                }
            }
            return strRet;
        }
        /// <summary>
        /// Thickness taken from the wall type; -1 when no wall is wrapped.
        /// </summary>
        public double getWidthOfMaterial()
        {
            if (null == mWall) return -1.0;

            return mWall.WallType.Width;
        }
        /// <summary>
        /// Plane through the start of the wall's location curve with the wall's Orientation as
        /// normal; without a wall it falls back to the horizontal plane through the origin.
        /// </summary>
        public Plane getPlane()
        {
            XYZ normal = new XYZ(0, 0, 1);
            XYZ origin = new XYZ(0, 0, 0);

            if (null != mWall)
            {
                normal = mWall.Orientation;

                // Evaluate(0.0, true) uses a normalized parameter, so this is the start point of
                // the curve.
                origin = (mWall.Location as LocationCurve).Curve.Evaluate(0.0, true);
            }
            return ZenneZo.RevitVersieOndersteuning.CreateNewPlane(normal, origin);
        }
        /// <summary>
        /// Returns the first Solid in the medium-detail geometry; because sol is reassigned for
        /// every item, it ends up null when no item is a Solid.
        /// </summary>
        public Solid getSolid()
        {
            Solid sol = null;
            Autodesk.Revit.DB.Options o = new Autodesk.Revit.DB.Options() { ComputeReferences = true, DetailLevel = ViewDetailLevel.Medium, IncludeNonVisibleObjects = false };
            if (null == mWall) return null;

            GeometryElement ge = mWall.get_Geometry(o);
            foreach (GeometryObject go in ge)
            {
                sol = go as Solid;
                if (null != sol)
                {
                    break;
                }
            }
            return sol;
        }
    }
    /// <summary>
    /// Floor adapter with the same contract as the wall adapter.
    /// </summary>
    public class iJoinableFloor : CJoinerBase, IRevitJoinable
    {
        private Floor mFloor = null;
        public iJoinableFloor(Element e)
        {
            Floor f = e as Floor;
            if (null != f)
            {
                mFloor = f;
            }
        }
        public bool valid()
        {
            return mFloor != null;
        }
        public Element getElement()
        {
            return mFloor;
        }
        /// <summary>
        /// Floor type name, replaced by the material of the only layer when the compound structure
        /// has exactly one layer and that material is not empty or "default".
        /// </summary>
        public string getMaterial(Document doc)
        {
            string strRet = String.Empty;
            string mat = String.Empty;

            if (null == mFloor) return strRet;

            strRet = mFloor.FloorType.Name;

            IList<CompoundStructureLayer> layers = mFloor.FloorType.GetCompoundStructure().GetLayers();
            if (layers.Count == 1)
            {
                ElementId id = layers.First().MaterialId;
                mat = (doc.GetElement(id) as Autodesk.Revit.DB.Material).Name;
                if (mat.Length > 0 && String.Compare("default", mat, true) != 0)
                {
                    strRet = mat;
                }
            }

            return strRet;
        }
        public double getWidthOfMaterial()
        {
            if (null == mFloor) return -1.0;

            double width = mFloor.FloorType.GetCompoundStructure().GetWidth();

            return width;
        }
        /// <summary>
        /// Horizontal plane through the centre of the floor's model bounding box
        /// (get_BoundingBox(null)).
        /// </summary>
        public Plane getPlane()
        {
            XYZ normal = new XYZ(0, 0, 1);
            XYZ origin = new XYZ(0, 0, 0);

            if (null != mFloor)
            {
                BoundingBoxXYZ bb = mFloor.get_BoundingBox(null);
                normal = new XYZ(0, 0, 1);
                origin = (bb.Min + bb.Max) * 0.5;
            }
            return Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(normal, origin);
        }

        public Solid getSolid()
        {
            Solid sol = null;
            Autodesk.Revit.DB.Options o = new Autodesk.Revit.DB.Options() { ComputeReferences = true, DetailLevel = ViewDetailLevel.Medium, IncludeNonVisibleObjects = false };
            if (null == mFloor) return null;

            GeometryElement ge = mFloor.get_Geometry(o);
            foreach (GeometryObject go in ge)
            {
                sol = go as Solid;
                if (null != sol)
                {
                    break;
                }
            }
            return sol;
        }
    }
    /// <summary>
    /// Roof adapter; only ExtrusionRoof qualifies, so other roof elements in OST_Roofs are dropped
    /// by CFilter.
    /// </summary>
    public class iJoinableRoof : CJoinerBase, IRevitJoinable
    {
        private ExtrusionRoof mRoof = null;
        public iJoinableRoof(Element e)
        {
            ExtrusionRoof r = e as ExtrusionRoof;
            if (null != r)
            {
                mRoof = r;
            }
        }
        public bool valid()
        {
            return mRoof != null;
        }
        public Element getElement()
        {
            return mRoof;
        }
        /// <summary>
        /// Like the floor version, except that any exception while reading layers or the material
        /// yields an empty string, which makes execute skip this roof as the first element of a
        /// pair.
        /// </summary>
        public string getMaterial(Document doc)
        {
            string strRet = String.Empty;
            string mat = String.Empty;

            if (null == mRoof) return strRet;

            strRet = mRoof.RoofType.Name;

            try
            {
                IList<CompoundStructureLayer> layers = mRoof.RoofType.GetCompoundStructure().GetLayers();
                if (layers.Count == 1)
                {
                    ElementId id = layers.First().MaterialId;
                    mat = (doc.GetElement(id) as Autodesk.Revit.DB.Material).Name;
                    if (mat.Length > 0 && String.Compare("default", mat, true) != 0)
                    {
                        strRet = mat;
                    }
                }
            }
            catch (Exception e)
            {
                string message = e.Message;
                strRet = string.Empty;
            }

            return strRet;
        }
        public double getWidthOfMaterial()
        {
            if (null == mRoof) return -1.0;

            double width = mRoof.RoofType.GetCompoundStructure().GetWidth();

            return width;
        }
        /// <summary>
        /// Plane built from the first top and first bottom face that HostObjectUtils returns: the
        /// normal comes from the top face at UV (0,0), and the origin lies midway between the (0,0)
        /// points of the two faces. When only one face is found, that face's normal and point are
        /// used; when neither is found, the horizontal plane through the origin.
        /// </summary>
        public Plane getPlane()
        {
            XYZ normal = new XYZ(0, 0, 1);
            XYZ ne = new XYZ(0, 0, -1);
            XYZ origin = new XYZ(0, 0, 0);
            Plane topplane = ZenneZo.RevitVersieOndersteuning.CreateNewPlane(normal, origin);
            Face tfc = null;
            Face bfc = null;

            if (null != mRoof)
            {
                // retrieve top-level
                IList<Reference> refs = HostObjectUtils.GetTopFaces(mRoof);
                if (refs.Count > 0)
                {
                    tfc = mRoof.GetGeometryObjectFromReference(refs.First()) as Face;
                }
                while (refs.Count > 0)
                {
                    refs.RemoveAt(0);
                }
                refs = HostObjectUtils.GetBottomFaces(mRoof);
                if (refs.Count > 0)
                {
                    bfc = mRoof.GetGeometryObjectFromReference(refs.First()) as Face;
                }
                while (refs.Count > 0)
                {
                    refs.RemoveAt(0);
                }

                if (null != tfc && null != bfc)
                {
                    normal = tfc.ComputeNormal(new UV());
                    origin = (tfc.Evaluate(new UV()) + bfc.Evaluate(new UV())) * 0.5;
                }
                else if (null != tfc)
                {
                    normal = tfc.ComputeNormal(new UV());
                    origin = (tfc.Evaluate(new UV()));
                }
                else if (null != bfc)
                {
                    normal = bfc.ComputeNormal(new UV());
                    origin = (bfc.Evaluate(new UV()));
                }
            }
            return ZenneZo.RevitVersieOndersteuning.CreateNewPlane(normal, origin);
        }

        /// <summary>
        /// First Solid of the roof's medium-detail geometry, or null when there is none, as for
        /// walls.
        /// </summary>
        public Solid getSolid()
        {
            Solid sol = null;
            Autodesk.Revit.DB.Options o = new Autodesk.Revit.DB.Options() { ComputeReferences = true, DetailLevel = ViewDetailLevel.Medium, IncludeNonVisibleObjects = false };
            if (null == mRoof) return null;

            GeometryElement ge = mRoof.get_Geometry(o);
            foreach (GeometryObject go in ge)
            {
                sol = go as Solid;
                if (null != sol)
                {
                    break;
                }
            }
            return sol;
        }
    }
    /// <summary>
    /// Collects joinable wrappers for one category; only OST_Walls, OST_Floors and OST_Roofs are
    /// handled, and any other category yields an empty list.
    /// </summary>
    public class CFilter
    {
        private BuiltInCategory mCat = new BuiltInCategory();
        public BuiltInCategory filter { get { return mCat; } set { mCat = value; } }

        public CFilter(BuiltInCategory cat)
        {
            mCat = cat;
        }
        public List<IRevitJoinable> select(Document doc)
        {
            List<IRevitJoinable> ret = new List<IRevitJoinable>();

            // The collector is not limited to instances; the casts inside the wrappers discard
            // element types and elements of other classes.
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            if (BuiltInCategory.OST_Walls == mCat)
            {
                fec.OfCategory(mCat);
                foreach (Element e in fec)
                {
                    iJoinableWall wall = new iJoinableWall(e);
                    if (wall.valid())
                    {
                        ret.Add(wall);
                    }
                }
            }
            else if (BuiltInCategory.OST_Floors == mCat)
            {
                fec.OfCategory(mCat);
                foreach (Element e in fec)
                {
                    iJoinableFloor floor = new iJoinableFloor(e);
                    if (floor.valid())
                    {
                        ret.Add(floor);
                    }
                }
            }
            else if (BuiltInCategory.OST_Roofs == mCat)
            {
                fec.OfCategory(mCat);
                foreach (Element e in fec)
                {
                    iJoinableRoof roof = new iJoinableRoof(e);
                    if (roof.valid())
                    {
                        ret.Add(roof);
                    }
                }
            }

            return ret;
        }
    }
    /// <summary>
    /// Drives the joining; the Document passed to execute is kept in mDocument and used by every
    /// later step.
    /// </summary>
    public class CElementJoiner
    {
        private CFilter mFilter = null;
        private Document mDocument = null;
        /// <summary>
        /// Tolerances for all geometry tests below; as plain fields they start at 0, and with 0 the
        /// strict '&lt;' tests in pointOnCurve and getFaceMatchingPlane cannot pass.
        /// </summary>
        private double mAngleAccuracy;
        private double mDistAccuracy;

        public CFilter filter { get { return mFilter; } }
        public Document document { get { return mDocument; } }
        public double AngleAccuracy { get { return mAngleAccuracy; } set { mAngleAccuracy = value; } }
        public double DistanceAccuracy { get { return mDistAccuracy; } set { mDistAccuracy = value; } }

        public CElementJoiner(CFilter filter)
        {
            mFilter = filter;
        }
        public void setFilter(CFilter filter)
        {
            mFilter = filter;
        }
        /// <summary>
        /// Removes the first remaining element and tests it only against elements still in the
        /// list, so each pair is examined once, from the earlier element's side. Partners stay in
        /// the list, so one element can be joined to several others. An element with no material
        /// name, or one whose name starts with the number 28, is not used to start a search, but it
        /// can still be a partner of an earlier element.
        /// </summary>
        public void execute(Document doc)
        {
            List<IRevitJoinable> filteredList = null;
            mDocument = doc;
            filteredList = mFilter.select(document);

            while (filteredList.Count > 1)
            {
                IRevitJoinable elem = filteredList[0];
                filteredList.RemoveAt(0);

                string materialname = elem.getMaterial(document);
                if (!(string.IsNullOrEmpty(materialname)))
                {
                    int mteCode = 0;
                    // Parses the first two characters, or the whole name if it is shorter; a
                    // failed parse leaves 0. Example: "28 x" gives 28 and is skipped, while
                    // "Brick" gives 0 and is processed.
                    Int32.TryParse(materialname.Length >= 2 ? materialname.Substring(0, 2) : materialname, out mteCode);
                    if (mteCode != 28)
                    {
                        double width = elem.getWidthOfMaterial();
                        Plane groundplane = elem.getPlane();

                        List<IRevitJoinable> candidates = new List<IRevitJoinable>();
                        getFilteredList(elem, materialname, width, groundplane, filteredList, ref candidates);

                        foreach (IRevitJoinable candidate in candidates)
                        {
                            tryJoin(elem, candidate);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds every element whose material name matches (case-insensitive), whose plane normal is
        /// parallel or anti-parallel, and which hasEdgeInCommonWith elem. Example: with
        /// AngleAccuracy 0.001, normals (1,0,0) and (-1,0,0) give |dot| = 1 and pass, while |dot| =
        /// 0.99 fails.
        /// </summary>
        public void getFilteredList(IRevitJoinable elem, string material, double width, Plane plane, List<IRevitJoinable> elements, ref List<IRevitJoinable> candidates)
        {
            XYZ npl = plane.Normal;
            npl = npl.Normalize();
            foreach (IRevitJoinable test in elements)
            {
                // check if equal material
                if (0 == String.Compare(test.getMaterial(document), material, true))
                {
                    XYZ ntest = test.getPlane().Normal;
                    ntest = ntest.Normalize();
                    // check if parralel (no skewed)
                    if (Math.Abs(Math.Abs(npl.DotProduct(ntest)) - 1.0) > this.AngleAccuracy) continue;
                    // check if (identical) items share at least one edge
                    if (hasEdgeInCommonWith(elem, test, plane, width))
                    {
                        candidates.Add(test);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the two elements in a transaction of their own unless either is missing or they
        /// are already joined, so repeated runs do not join a pair twice. The preprocessor is
        /// attached after JoinGeometry but before Commit, which is when failures are processed. Any
        /// exception rolls back and is swallowed, so one failed join does not stop execute.
        /// </summary>
        public void tryJoin(IRevitJoinable elem, IRevitJoinable test)
        {
            if (null == elem || null == test) { return; }
            Element elementA = elem.getElement();
            Element elementB = test.getElement();
            if (null == elementA || null == elementB) { return; }
            if (JoinGeometryUtils.AreElementsJoined(document, elementA, elementB)) { return; }

            Transaction trans = new Transaction(document);
            trans.Start("Join Geometry");

            try
            {
                JoinGeometryUtils.JoinGeometry(document, elementA, elementB);

                FailureHandlingOptions options = trans.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(new suppressJoinWarnings());
                trans.SetFailureHandlingOptions(options);

                trans.Commit();
            }
            catch (Exception e)
            {
                string message = e.Message;
                trans.RollBack();
            }
        }
        /// <summary>
        /// Same projection along the normal as CJoinerBase.projectOnPlane.
        /// </summary>
        private XYZ projectOnPlane(XYZ pt, Plane plane)
        {
            double d = (pt - plane.Origin).DotProduct(plane.Normal);
            double e = plane.Normal.X * plane.Normal.X + plane.Normal.Y * plane.Normal.Y + plane.Normal.Z * plane.Normal.Z;
            if (Math.Abs(e) < 0.000001) return pt;
            double f = d / e;
            return pt - plane.Normal * f;
        }

        /// <summary>
        /// Projects a line or an arc onto the plane; any other curve type returns null. A line
        /// whose projection is shorter than DistanceAccuracy, such as an edge running along the
        /// normal, returns null, as does a line that CreateBound rejects. An arc is rebuilt through
        /// its projected end points and its projected normalized midpoint.
        /// </summary>
        private Curve projectOnPlane(Curve curve, Plane plane)
        {
            XYZ pt = null;
            XYZ ppt1 = null;
            XYZ ppt2 = null;
            XYZ ppt3 = null;

            Line l = curve as Line;
            Arc a = curve as Arc;

            Curve ret = null;

            if (null != l)
            {
                pt = l.Evaluate(0.0, true);
                ppt1 = projectOnPlane(pt, plane);
                if (null == ppt1) return null;
                pt = l.Evaluate(1.0, true);
                ppt2 = projectOnPlane(pt, plane);
                if (null == ppt2) return null;
                if (ppt1.DistanceTo(ppt2) < DistanceAccuracy) return null;
                try
                {
                    ret = Line.CreateBound(ppt1, ppt2);
                }
                catch (Exception e)
                {
                    string message = e.Message;
                }
            }
            else if (null != a)
            {
                pt = a.Evaluate(0.0, true);
                ppt1 = projectOnPlane(pt, plane);
                if (null == ppt1) return null;
                pt = a.Evaluate(1.0, true);
                ppt2 = projectOnPlane(pt, plane);
                if (null == ppt2) return null;
                pt = a.Evaluate(0.5, true);
                ppt3 = projectOnPlane(pt, plane);
                if (null == ppt3) return null;
                ret = Arc.Create(ppt1, ppt2, ppt3);
            }
            return ret;
        }

        /// <summary>
        /// Decides whether a face has an edge that runs along the projected curve and overlaps it.
        /// Each edge is projected as well, and both of its end points must lie on the line through
        /// the projected curve within AngleAccuracy. The edge then counts when either segment holds
        /// both ends of the other, or when one segment starts inside the other.
        /// </summary>
        private bool coincidesWith(Curve curve, Face face, Plane plane)
        {
            if (null == curve || null == face || null == plane) return false;

            Curve cv = projectOnPlane(curve, plane);

            if (null == cv) return false;

            XYZ pt1 = cv.Evaluate(0.0, true);
            XYZ pt2 = cv.Evaluate(1.0, true);
            XYZ dir = (pt2 - pt1).Normalize();

            foreach (EdgeArray ea in face.EdgeLoops)
            {
                foreach (Edge edge in ea)
                {
                    Curve c1 = edge.AsCurve();
                    Curve pc1 = projectOnPlane(c1, plane);
                    if (null == pc1) continue;
                    XYZ pt11 = pc1.Evaluate(0.0, true);
                    XYZ pt12 = pc1.Evaluate(1.0, true);
                    // |cos| between the vector to the edge start and the curve direction; an edge
                    // point that sits on pt1 has no direction, so it is set to 1.
                    double angle1 = Math.Abs((pt11 - pt1).Normalize().DotProduct(dir));
                    if (Math.Abs(angle1) < 0.000001) angle1 = 0.0;
                    if (pt11.DistanceTo(pt1) < DistanceAccuracy) angle1 = 1.0;
                    double angle2 = Math.Abs((pt12 - pt1).Normalize().DotProduct(dir));
                    if (Math.Abs(angle2) < 0.000001) angle2 = 0.0;
                    if (pt12.DistanceTo(pt1) < DistanceAccuracy) angle2 = 1.0;
                    if (Math.Abs(angle1 - 1.0) > this.AngleAccuracy) continue;  // same direction, same line
                    if (Math.Abs(angle2 - 1.0) > this.AngleAccuracy) continue;  // same direction, same line
                    // pt11 and pt12 are tested against the unprojected curve, and pt1 and pt2
                    // against the projected edge.
                    bool b11 = pointOnCurve(pt11, curve);   // pt11 part of outer-boundary
                    bool b12 = pointOnCurve(pt12, curve);   // pt12 part of outer-boundary
                    bool b21 = pointOnCurve(pt1, pc1);      // pt1 part of colinear curve
                    bool b22 = pointOnCurve(pt2, pc1);      // pt2 part of colinear curve
                    if (b11 && b12) return true;        // found shared boundary
                    if (b21 && b22) return true;        // found shared boundary
                    // Example: for curve (0,0,0)-(4,0,0) and edge (2,0,0)-(6,0,0), neither segment
                    // holds both ends of the other and angle1 is 1. angle2, however, compares
                    // (-2,0,0) with (2,0,0) and gives -1, so an overlap is reported.
                    angle1 = ((pt11 - pt1).Normalize().DotProduct((pt12 - pt1).Normalize()));
                    angle2 = ((pt1 - pt11).Normalize().DotProduct((pt2 - pt11).Normalize()));
                    if (angle1 <= 0.0 || angle2 <= 0.0) return true; // normal direction vs opposite direction, together:  projects overlap
                }
            }
            return false;
        }

        /// <summary>
        /// Treats cv as the straight segment between its end points: pt counts when it is within
        /// DistanceAccuracy of either end, or when the directions to the two ends are opposite
        /// within AngleAccuracy. For an arc this tests the chord. Example: with ends (0,0,0) and
        /// (4,0,0), pt (1,0,0) gives dot -1, so angle+1 = 0 is below any positive tolerance.
        /// </summary>
        private bool pointOnCurve(XYZ pt, Curve cv)
        {
            if (null == pt || null == cv) return false;
            XYZ one = cv.Evaluate(0.0, true);
            XYZ two = cv.Evaluate(1.0, true);
            if (pt.DistanceTo(one) < DistanceAccuracy) return true;
            if (pt.DistanceTo(two) < DistanceAccuracy) return true;
            double angle = ((one - pt).Normalize().DotProduct((two - pt).Normalize()));
            return (angle + 1.0) < this.AngleAccuracy;
        }

        /// <summary>
        /// Returns the first face of the element's solid whose normal at UV (0,0) points the same
        /// way as normal (dot within AngleAccuracy of 1). Unlike getFilteredList, opposite normals
        /// do not match here. Returns null when there is no solid or no such face.
        /// </summary>
        public Face getFaceMatchingPlane(IRevitJoinable elem, XYZ normal)
        {
            Solid sol = null;
            sol = elem.getSolid();
            if (null == sol) return null;

            foreach (Face face in sol.Faces)
            {
                XYZ fn = face.ComputeNormal(new UV());
                if (Math.Abs(normal.DotProduct(fn) - 1.0) < AngleAccuracy) return face;
            }
            return null;
        }

        /// <summary>
        /// Takes each element's face that points along elem's plane normal and looks for an edge of
        /// the first face that coincidesWith the second. A coinciding edge only counts when the
        /// offset between elem's plane origin and its projection onto e's plane is under half of
        /// the two thicknesses summed, which rejects parallel elements lying further apart.
        /// Example: widths 0.3 and 0.2 allow an offset below 0.25, while an offset of 0.3 is
        /// ignored.
        /// </summary>
        public bool hasEdgeInCommonWith(IRevitJoinable elem, IRevitJoinable e, Plane plane, double width)
        {
            Face fc1 = null;
            Face fc2 = null;
            fc1 = getFaceMatchingPlane(elem, plane.Normal);
            if (null == fc1) return false;
            fc2 = getFaceMatchingPlane(e, plane.Normal);
            if (null == fc2) return false;

            foreach (EdgeArray ea in fc1.EdgeLoops)
            {
                foreach (Edge edge in ea)
                {
                    Curve curv = edge.AsCurve();
                    if (null == curv) continue;
                    if (coincidesWith(curv, fc2, plane))
                    {
                        XYZ ori = projectOnPlane(plane.Origin, e.getPlane());
                        double w2 = e.getWidthOfMaterial();
                        if (ori.DistanceTo(plane.Origin) < (width + w2) * 0.5) return true;
                    }
                }
            }
            return false;
        }
    }
}
