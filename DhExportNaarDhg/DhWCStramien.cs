/*
 * Finds grid elements in a Revit document and rebuilds an oriented bounding box from a scope box's
 * twelve edge lines. GetScopeBoxBoundingBox picks one corner as the origin and gathers the three
 * edges leaving it. It then uses the signed volume helper to order those edges into a right-handed
 * basis before building the box. The other static helpers test for small values and for vertical
 * or perpendicular vectors, using a fixed 1e-9 tolerance.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using static ZenneZo.Utils;

namespace DhExportNaarDhg
{
    public class DhWCStramien
    {
        private const double _eps = 1.0e-9;
        public DhWCStramien()
        {
        }

        /// <summary>
        /// Matches grid instances across the whole document by the OST_Grids category.
        /// </summary>
        public static ICollection<Element> GeefStramienElementen(Document doc, Element HetElement)
        {
            // get_BoundingBox may return null for the active view. No filter is built in that
            // case.
            BoundingBoxXYZ boundingBox = HetElement.get_BoundingBox(doc.ActiveView);
            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = boundingBox == null ? null : new BoundingBoxIntersectsFilter(new Outline(boundingBox.Min, boundingBox.Max));
            IList<ElementFilter> IList = new List<ElementFilter>();
            ElementCategoryFilter item = new ElementCategoryFilter(BuiltInCategory.OST_Grids);
            IList.Add(item);
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc);
            LogicalAndFilter logicalAndFilter = new LogicalAndFilter(IList);
            
            filteredElementCollector = filteredElementCollector.WherePasses(logicalAndFilter);
            // WhereElementIsNotElementType drops grid types before ToElements materializes the
            // list.
            return filteredElementCollector.WhereElementIsNotElementType().ToElements();
        }
        public bool HeeftStramienRelatieMet(Document doc, Grid HetGrid, Element HetElement)
        {
            bool result = false;
            BoundingBoxXYZ gridBoundingBox = HetElement.get_BoundingBox(doc.ActiveView);
            BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = gridBoundingBox == null ? null : new BoundingBoxIntersectsFilter(new Outline(gridBoundingBox.Min, gridBoundingBox.Max));

            Location location = HetElement.Location;

            Location location2 = ((Element)HetGrid).Location;

            return result;
        }
        /// <summary>
        /// Requires exactly twelve geometry objects, the edges of the box, and throws
        /// ArgumentException otherwise. The first edge's start point becomes the origin and its
        /// direction the first axis. Later edges that touch the origin at either end give the
        /// second and third axes.
        /// </summary>
        private BoundingBoxXYZ GetScopeBoxBoundingBox(Document doc, Element scopeBox)
        {
            Options options = doc.Application.Create.NewGeometryOptions();
            GeometryElement geometryElement = scopeBox.get_Geometry(options);
            int num = geometryElement.Count();
            if (12 != num)
            {
                throw new ArgumentException("Expected exactly 12 lines in scope box geometry");
            }
            XYZ xYZ = null;
            XYZ xYZ2 = null;
            XYZ xYZ3 = null;
            XYZ xYZ4 = null;
            foreach (GeometryObject item in geometryElement)
            {
                Line val = item as Line;
                XYZ endPoint = ((Curve)val).GetEndPoint(0);
                XYZ endPoint2 = ((Curve)val).GetEndPoint(1);
                XYZ xYZ5 = endPoint2 - endPoint;
                if (xYZ == null)
                {
                    xYZ = endPoint;
                    xYZ2 = xYZ5;
                    continue;
                }
                // Edges not touching the origin are skipped, and the loop ends once the third axis
                // is found.
                if (endPoint.IsAlmostEqualTo(xYZ) || endPoint2.IsAlmostEqualTo(xYZ))
                {
                    if (endPoint2.IsAlmostEqualTo(xYZ))
                    {
                        // An edge that ends at the origin is reversed, so every axis points away
                        // from the origin and keeps the edge's length.
                        xYZ5 = xYZ5.Negate();
                    }
                    if (xYZ3 == null)
                    {
                        xYZ3 = xYZ5;
                        continue;
                    }
                    xYZ4 = xYZ5;
                    // Example: axes (1,0,0), (0,0,1), (0,1,0) give a cross product of (0,-1,0) and
                    // a volume of -1. The second and third axes are therefore swapped to make the
                    // basis right-handed.
                    if (IsRightHanded(xYZ2, xYZ3, xYZ4))
                    {
                        break;
                    }
                    XYZ xYZ6 = xYZ4;
                    xYZ4 = xYZ3;
                    xYZ3 = xYZ6;
                    break;
                }
            }
            // The transform's basis vectors are the normalized edges, while Max below holds the
            // edge lengths in the transform's local coordinates.
            Transform identity = Transform.Identity;
            identity.Origin = xYZ;
            identity.BasisX = xYZ2.Normalize();
            identity.BasisY = xYZ3.Normalize();
            identity.BasisZ = xYZ4.Normalize();
            BoundingBoxXYZ boundingBoxXYZ = new BoundingBoxXYZ();
            boundingBoxXYZ.Transform = identity;
            boundingBoxXYZ.Min = XYZ.Zero;
            // Example: edges of length 2, 3 and 4 give Max (2,3,4), so the box spans from the
            // origin to the far corner in local coordinates.
            boundingBoxXYZ.Max = new XYZ(xYZ2.GetLength(), xYZ3.GetLength(), xYZ4.GetLength());
            return boundingBoxXYZ;
        }
        private static bool IsAlmostSero(double a)
        {
            return 1.0E-09 > Math.Abs(a);
        }

        /// <summary>
        /// Only X and Y are tested, so any vector along Z counts as vertical, including the zero
        /// vector.
        /// </summary>
        private static bool IsVertical(XYZ v)
        {
            if (IsAlmostSero(v.X))
            {
                return IsAlmostSero(v.Y);
            }
            return false;
        }
        /// <summary>
        /// Zero-length vectors are never perpendicular. The dot product is not normalized, so the
        /// 1e-9 limit is absolute and becomes stricter for long vectors.
        /// </summary>
        private static bool IsPerpendicular(XYZ v, XYZ w)
        {
            double length = v.GetLength();
            double length2 = w.GetLength();
            double num = Math.Abs(v.DotProduct(w));
            if (1.0E-09 < length && 1.0E-09 < length2)
            {
                return 1.0E-09 > num;
            }
            return false;
        }
        /// <summary>
        /// Equals (a×b)·c, which is positive for a right-handed triple, negative for a left-handed
        /// one and zero when the vectors are coplanar.
        /// </summary>
        private static double SignedParallelipedVolume(XYZ a, XYZ b, XYZ c)
        {
            return a.CrossProduct(b).DotProduct(c);
        }
        /// <summary>
        /// Coplanar vectors give a volume of zero and so count as not right-handed.
        /// </summary>
        private bool IsRightHanded(XYZ a, XYZ b, XYZ c)
        {
            return 0.0 < SignedParallelipedVolume(a, b, c);
        }
    }
}
