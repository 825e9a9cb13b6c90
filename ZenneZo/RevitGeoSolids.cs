/*
 * Creates a free-form element from a solid in a family document and sets it up in one pass:
 * visibility flags, an optional subcategory, the material parameter and an optional rotation. Two
 * helper scans read the Z values of the solid's tessellated edges to decide whether the element
 * shows in top and bottom views. The rotation angle and axis come from static properties that
 * every call shares, so callers set Rotatie and RotatieAs beforehand and the values persist until
 * changed. Errors inside are caught and not reported, so the caller gets back either null or an
 * element that may be only partly set up.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ZenneZo
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    
    public class RevitGeoSolids
    {
        /// <summary>
        /// Selects the axis for the rotation applied after creation; the axis line always runs from
        /// the origin along the chosen direction.
        /// </summary>
        public enum Rotatie_As
        {
            X_as = 0,
            Y_as = 1,
            Z_as = 2
        };
        /// <summary>
        /// Process-wide rotation settings read by MaakFreeFormElement; an angle of zero skips
        /// rotation, and the default axis is X_as.
        /// </summary>
        static private double m_Rotatie;
        static private Rotatie_As m_RotatieAs;
        public static double Rotatie { get { return m_Rotatie; } set { m_Rotatie = value; } }
        public static Rotatie_As RotatieAs { get { return m_RotatieAs; } set { m_RotatieAs = value; } }

        static public FreeFormElement MaakFreeFormElement(Document doc, Category cat, FamilyElementVisibility vis, Solid solid, bool HogereElementenVerbergen, Material materiaal = null)
        {
            FreeFormElement FreeFormElem = null;
            try
            {
                // A null solid returns null without touching the document.
                if (solid == null) return FreeFormElem;
                FreeFormElem = FreeFormElement.Create(doc, solid);
                if (FreeFormElem != null)
                {
                    if (HogereElementenVerbergen)
                    {
                        // keuzewaarden afkomstig uit testen met materialen!!!
                        double vanaf_m = 4;
                        double tot_m = 15;
                        // Both thresholds pass the metre value times 100 through Utils.MToF and
                        // are compared directly against Z values of the solid's geometry.
                        double vanaf = Utils.MToF(vanaf_m * 100); //4 meter
                        double tot = Utils.MToF(tot_m * 100); // 15 meter
                        // Plan and ceiling cut visibility is forced on only in this branch; in the
                        // other branch the caller's setting on vis stays.
                        vis.IsShownInPlanRCPCut = true;
                        // The element stays visible in top and bottom views only when some edge
                        // point lies below vanaf and no edge point lies above tot. For example, a
                        // solid lying wholly above vanaf is hidden there, and so is one that
                        // reaches above tot. The upper scan runs only when the lower one succeeds.
                        bool start = laagstePunt(vanaf, solid);
                        bool stop = false;
                        if (start)
                        {
                            stop = hoogstePunt(tot, solid);
                        }
                        vis.IsShownInTopBottom = (start && !stop);
                    }
                    else
                    {
                        vis.IsShownInTopBottom = true;
                    }
                    // The vis object is passed in by the caller and is changed here before being
                    // applied.
                    FreeFormElem.SetVisibility(vis);

                    if (cat != null)
                    {
                        // A rejected subcategory is ignored, so the material and rotation steps
                        // still run.
                        try { FreeFormElem.Subcategory = cat; }
                        catch (Exception fout) { string mess = fout.Message; }
                    }
                    // zet het materiaal -1 . transparant
                    Parameter par = FreeFormElem.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                    // Without a material, the parameter is set to -1 rather than left as it was.
                    if (par != null && !par.IsReadOnly)
                    {
                        if (materiaal != null) { par.Set(materiaal.Id); }
                        else { par.Set(-1); }
                    }
                    double rot = RevitGeoSolids.Rotatie;
                    // Any nonzero angle rotates the element about a bound line through the origin;
                    // Revit takes this angle in radians.
                    if (System.Math.Abs(rot) > 0)
                    {
                        XYZ p1 = new XYZ(0, 0, 0);
                        XYZ p2 = new XYZ(10, 0, 0);
                        if (RotatieAs == Rotatie_As.Y_as) { p2 = new XYZ(0, 10, 0); }
                        else if (RotatieAs == Rotatie_As.Z_as) { p2 = new XYZ(0, 0, 10); }
                        Line lijn = Line.CreateBound(p1, p2);
                        try
                        {
                            ElementId id = FreeFormElem.Id;
                            ElementTransformUtils.RotateElement(doc, id, lijn, rot);
                        }
                        catch (Exception rotatiefout)
                        {
                            string mess = rotatiefout.Message; // n.v.t
                        }
                    }
                }
            }
            catch (Exception fout) { string mess = fout.Message; /* niet gelukt!  */ }
            // Returns null if the solid was null or creation threw; otherwise it returns the
            // element, even when a later step failed.
            return FreeFormElem;
        }

        /// <summary>
        /// True as soon as any tessellated point on any edge has a Z strictly below hoogte; false
        /// for a solid with no edges.
        /// </summary>
        static private bool laagstePunt(double hoogte, Solid s1)
        {
            foreach (Edge e in s1.Edges)
            {
                IList<XYZ> polyLines = e.Tessellate();

                foreach (XYZ polyline in polyLines)
                {
                    if (polyline.Z < hoogte) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of laagstePunt: true as soon as any tessellated edge point has a Z strictly above
        /// hoogte.
        /// </summary>
        static private bool hoogstePunt(double hoogte, Solid s1)
        {
            foreach (Edge e in s1.Edges)
            {
                IList<XYZ> polyLines = e.Tessellate();

                foreach (XYZ polyline in polyLines)
                {
                    if (polyline.Z > hoogte) { return true; }
                }
            }
            return false;
        }
    }
}
