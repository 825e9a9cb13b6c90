/*
 * Thin static wrappers around Revit API calls for geometry creation, element deletion, type
 * collection, unit conversion and material fill patterns, giving callers one set of names. Most
 * methods pass their arguments straight through, and createLineBound and createArc do not use
 * their Document argument. Deletion, unit conversion and pattern cloning catch exceptions and fall
 * back to a failure result or the input value instead of throwing.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections;
using System.Collections.Generic;



namespace ZenneZo
{
    public class RevitVersieOndersteuning
    {
        /// <summary>
        /// Only two values exist, 0 and 1, matching the index that Curve.GetEndPoint takes; every
        /// other name is an alias of one of them, so Tweede and End both give 1.
        /// </summary>
        public enum Eindpunt { kStartpunt = 0, kEindpunt = 1, Start = kStartpunt, Begin = kStartpunt, Eerste = kStartpunt, End = kEindpunt, Einde = kEindpunt, Tweede = kEindpunt, Eind = kEindpunt, start = kStartpunt, end = kEindpunt };

        public RevitVersieOndersteuning()
        {
        }
        public static Line createLineBound(Document doc, XYZ p1, XYZ p2)
        {
            return Line.CreateBound(p1, p2);
        }
        /// <summary>
        /// Arc.Create takes the two end points followed by a point on the arc, so pm is a point the
        /// arc passes through, not its centre.
        /// </summary>
        public static Arc createArc(Document doc, XYZ p1, XYZ p2, XYZ pm)
        {
            return Arc.Create(p1, p2, pm);
        }
        public static SketchPlane createSketchPlane(Document doc, Plane plan)
        {
            return SketchPlane.Create(doc, plan);
        }
        public static XYZ PlanarFaceNormaal(PlanarFace face)
        {
            return face.FaceNormal;
        }

        
        /// <summary>
        /// Returns true only when Revit reports at least one deleted id, and gewist also lists
        /// elements removed along with elem. If a guard fails or Delete throws, gewist is an empty
        /// list and the result is false. Like any document edit, this needs an open transaction.
        /// </summary>
        public static bool delete(Document doc, Element elem, out ICollection<ElementId> gewist)
        {
            
            bool gelukt = false;
            gewist = new List<ElementId>();
            if (doc == null) { return gelukt; }
            if (!doc.IsValidObject) { return gelukt; }
            if (elem == null) { return gelukt; }
            if (!elem.IsValidObject) { return gelukt; }
            if (elem == null) { return gelukt; }
            try
            {
                 gewist = doc.Delete(elem.Id);
            }
            catch (Exception)
            {
            }
            
            if (gewist != null)
            {
                if (gewist.Count > 0) gelukt = true;
            }
            return gelukt;
        }
        /// <summary>
        /// Each type collector delegates to Utils.GetElementsOfType with the matching Revit type
        /// class.
        /// </summary>
        public static void getWallTypes(Document doc, out List<Element> WallTypes)
        {
            WallTypes = Utils.GetElementsOfType(doc, typeof(WallType)   );
        }
        public static void getRoofTypes(Document doc, out List<Element> RoofTypes)
        {
            RoofTypes = Utils.GetElementsOfType(doc, typeof(RoofType));
        }
        public static Plane CreateNewPlane(XYZ normal, XYZ origin)
        {
            return Plane.CreateByNormalAndOrigin(normal, origin);
        }
       
        public static Plane CreateNewPlane(XYZ origin, XYZ basisX, XYZ basisY)
        {
            return Plane.CreateByOriginAndBasis(origin, basisX, basisY);
        }

        public static void getFloorTypes(Document doc, out List<Element> FloorTypes)
        {
            FloorTypes = Utils.GetElementsOfType(doc, typeof(FloorType));
        }

        public static void getToposolidTypes(Document doc, out List<Element> ToposolidTypes)
        {
            ToposolidTypes = Utils.GetElementsOfType(doc, typeof(ToposolidType));
        }
        public static void getCeilingTypes(Document doc, out List<Element> CeilingTypes)
        {
            CeilingTypes = Utils.GetElementsOfType(doc, typeof(CeilingType));
        }
        public static void getElementTypes(Document doc, out List<Element> ElementTypes)
        {
            ElementTypes = Utils.GetElementsOfType(doc, typeof(ElementType));
        }

        public static Curve createTransformedCopy(Curve curve, Transform transform)
        {
            return curve.CreateTransformed(transform);
        }

        /// <summary>
        /// A null center, or one within 0.000001 of the origin, rotates about an axis through the
        /// origin; any other center rotates about the axis through that point.
        /// </summary>
        public static Transform createRotationTransform(XYZ center, XYZ axis, double angle)
        {
            if (center == null || center.DistanceTo(XYZ.Zero) <= 0.000001)
                return Transform.CreateRotation(axis, angle);
            return Transform.CreateRotationAtPoint(axis, angle, center);
        }
        public static Transform createTranslationTransform(XYZ by)
        {
            return Transform.CreateTranslation(by);
        }
        public static XYZ getEndpoint(Curve curve, Eindpunt pos)
        {
            // The enum value is cast straight to the end index, so kStartpunt reads end 0 and
            // kEindpunt reads end 1.
            return curve.GetEndPoint((int)pos);
        }
        public static Plane getPlaneOfSketch(Sketch sketch)
        {
            return sketch.SketchPlane.GetPlane();
        }
        public static FillPatternElement getCutPatternOfMaterial(Material mat)
        {
            // The id is resolved in the material's own document; the result is null when it does
            // not point to a fill pattern element.
            ElementId id = mat.getMaterialCutPatternID();
            return mat.Document.GetElement(id) as FillPatternElement;
        }
        public static FillPatternElement getSurfacePatternOfMaterial(Material mat)
        {
            ElementId id = mat.getMaterialSurfacePatternID();
            return mat.Document.GetElement(id) as FillPatternElement;
        }
        public static Level getLevelOfElement(Element el)
        {
            ElementId id = el.LevelId;
            return el.Document.GetElement(id) as Level;
        }
        public static bool isValid(Document doc)
        {
            return doc.IsValidObject;
        }

        /// <summary>
        /// Converts using the parameter's own unit type; with a null parameter, or if the unit
        /// lookup or conversion throws, the value comes back unchanged.
        /// </summary>
        public static double ConvertToInternalUnits(Parameter par, double value)
        {
            double gevalideerdeInvoer = value;
            try 
            {
                if (par!=null)
                {
                    ForgeTypeId famParameterUnits = par.GetUnitTypeId();
                    gevalideerdeInvoer = UnitUtils.ConvertToInternalUnits(value, famParameterUnits);
                }
            }
            catch (Exception) { }
            return gevalideerdeInvoer;
        }

        public static void kloonPattern(string wie, Document doc, Material doelMateriaal, Material basisMateriaal)
        {
            // The mode string is compared case-insensitively, so "Cut" clones the cut pattern into
            // a new element. Any other string assigns the base material's surface pattern id to
            // the target as it is, without a copy.
            if (String.Compare(wie, "cut", true) == 0)
            {
                ExtensionMethods.setMaterialCutPatternID(ref doelMateriaal, kloonPattern(doc, basisMateriaal.getMaterialCutPatternID()));
            }
            else
            {
                ExtensionMethods.setMaterialSurfacePatternID(ref doelMateriaal, basisMateriaal.getMaterialSurfacePatternID());
            }
        }
        public static ElementId kloonPattern(Document doc, ElementId patternId)
        {
            // The invalid id passes straight through. Otherwise a new FillPatternElement is built
            // from the source's pattern and its id is returned; if the lookup or creation throws,
            // the original id is returned instead.
            if (ElementId.InvalidElementId == patternId) { return patternId; }
            try
            {
                FillPatternElement FPE = doc.GetElement(patternId) as FillPatternElement;
                return FillPatternElement.Create(doc, FPE.GetFillPattern()).Id;                
            }
            catch (Exception) {}
            return patternId;
        }
    }
}
