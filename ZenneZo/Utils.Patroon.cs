using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public partial class Utils
    {
        /// <summary>
        /// De lijnfamilies van een arceerpatroon in de tekst van een .pat-bestand (mm, graden): per regel
        /// hoek, oorsprong x,y, verschuiving en afstand, dan streep- en gatlengtes. Null zonder lijnfamilies.
        /// </summary>
        public static List<FillGrid> LeesPatroonFromStream(string patroon)
        {
            var grids = new List<FillGrid>();
            // Header lines starting with * are skipped. Blank lines and ; comment lines never
            // reach here.
            foreach (var regel in PatroonRegels(patroon).Where(r => !r.StartsWith("*")))
            {
                var w = regel.Split(',').Select(doubleParse).ToArray();
                // A line with fewer than five values has no complete angle, origin, shift and
                // offset, and is dropped.
                if (w.Length < 5)
                    continue;
                var grid = new FillGrid { Angle = DToR(w[0]), Origin = new UV(MToF(w[1]), MToF(w[2])), Shift = MToF(w[3]), Offset = MToF(w[4]) };
                // In .pat text a negative length is a gap. The segments alternate dash and gap as
                // positive lengths, so "0, 0,0, 0,5, 3,-2" gives dash 3 and gap 2, each passed
                // through MToF.
                grid.SetSegments(w.Skip(5).Select(s => MToF(Math.Abs(s))).ToList());
                grids.Add(grid);
            }
            // The caller gets null rather than an empty list when no line family was read.
            return grids.Count > 0 ? grids : null;
        }

        /// <summary> De naam na de * van de kopregel van een .pat-tekst. </summary>
        public static string LeesPatroonNaamFromStream(string patroon) =>
            PatroonRegels(patroon).Where(r => r.StartsWith("*")).Select(r => r.Substring(1).Split(',')[0].Trim()).FirstOrDefault() ?? string.Empty;

        /// <summary>
        /// Trim also strips the '\r' of CRLF text, so both line endings work; ; starts a comment
        /// line.
        /// </summary>
        static IEnumerable<string> PatroonRegels(string patroon) =>
            (patroon ?? string.Empty).Split('\n').Select(r => r.Trim()).Where(r => r.Length > 0 && !r.StartsWith(";"));
    }

    /// <summary> De hulpfuncties van Utils die als methode van een Revit-object aangeroepen worden. </summary>
    public static class UtilsExtensies
    {
        public static int GetIdValue(this ElementId id) => Utils.GetIdValue(id);
        public static Material GeefMateriaalMetNaam(this Document doc, string naam) => Utils.GeefMateriaalMetNaam(doc, naam);
        public static double MToF(this double mm) => Utils.MToF(mm);
        public static double DToR(this double graden) => Utils.DToR(graden);
        public static string Quoted(this string tekst) => Utils.Quoted(tekst);
        public static Parameter BCBLookupParameter(this Element element, string naam) => Utils.BCBLookupParameter(element, naam);
        public static XYZ getEndpoint(this Curve curve, RevitVersieOndersteuning.Eindpunt pos) => RevitVersieOndersteuning.getEndpoint(curve, pos);
        /// <summary>
        /// The int overload passes the index straight to GetEndPoint (0 or 1), bypassing
        /// RevitVersieOndersteuning.
        /// </summary>
        public static XYZ getEndpoint(this Curve curve, int index) => curve.GetEndPoint(index);
        public static Level getLevelOfElement(this Element element) => RevitVersieOndersteuning.getLevelOfElement(element);
        public static DhGeometrie.DhGeSegment CreateSegment(this Curve curve) => DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(curve);
        /// <summary>
        /// Setting an empty id list clears the selection.
        /// </summary>
        public static void SelectionElementsClear(this Autodesk.Revit.UI.UIDocument uidoc) => uidoc.Selection.SetElementIds(new List<ElementId>());
        /// <summary>
        /// With alleen the selection becomes just this element; otherwise the element is appended
        /// to the current selection.
        /// </summary>
        public static void SelectionElementsAdd(this Autodesk.Revit.UI.UIDocument uidoc, Element element, bool alleen = false)
        {
            var ids = alleen ? new List<ElementId>() : uidoc.Selection.GetElementIds().ToList();
            ids.Add(element.Id);
            uidoc.Selection.SetElementIds(ids);
        }
        public static void SelectionElementsAddId(this Autodesk.Revit.UI.UIDocument uidoc, ElementId id, bool alleen = false)
        {
            var ids = alleen ? new List<ElementId>() : uidoc.Selection.GetElementIds().ToList();
            ids.Add(id);
            uidoc.Selection.SetElementIds(ids);
        }
    }
}
