/*
 * OnStartup builds a ribbon tab and panel whose two buttons name command classes in this assembly.
 * WandenLijst only reads, collects every wall and shows its endpoints, length and height in
 * GeoConv length units, failing with a message when there are none. WandenOphogen raises all wall
 * heights inside a transaction, reads them, rolls back and shows both sets of heights. It then
 * commits wall marks in a second transaction.
 */
using System.Linq;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SolbeDex;

namespace RevitAPITests
{
    /// <summary>
    /// A small add-in for the example host while no Revit part with an IExternalApplication is in the
    /// build: a tab "Proef" with a panel "Wanden" and two commands.
    /// </summary>
    public class ProefAddIn : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            // Each button needs the assembly path and the full class name so the host can load and
            // run the command.
            string pad = typeof(ProefAddIn).Assembly.Location;
            // The tab must exist before a panel can be created under its name.
            application.CreateRibbonTab("Proef");
            RibbonPanel paneel = application.CreateRibbonPanel("Proef", "Wanden");
            // The "\n" splits the button label over two lines.
            paneel.AddItem(new PushButtonData("WandenLijst", "Wanden\nlijst", pad, typeof(WandenLijst).FullName) { ToolTip = "Wanden met hun maten in mm" });
            paneel.AddItem(new PushButtonData("WandenOphogen", "Wanden\nophogen", pad, typeof(WandenOphogen).FullName) { ToolTip = "Ophogen teruggedraaid, merken vastgelegd" });
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) { return Result.Succeeded; }
    }

    /// <summary>
    /// ReadOnly means no transaction is opened; the command only reads walls.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class WandenLijst : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            // With no walls the message is filled and Failed returned, so the caller can show why.
            if (wanden.Count == 0)
            {
                message = "Geen wanden in " + doc.Title;
                return Result.Failed;
            }
            var tekst = new StringBuilder();
            foreach (Wall w in wanden)
            {
                // The cast assumes every wall is placed by a location curve.
                Curve c = ((LocationCurve)w.Location).Curve;
                // Lengths are converted from Revit units with GeoConv before showing; the tooltip
                // calls them mm.
                tekst.AppendLine(w.Name + " op " + doc.GetElement(w.LevelId).Name + ": " + Punt(c.GetEndPoint(0)) + " - " + Punt(c.GetEndPoint(1))
                    + ", lengte " + GeoConv.ToGeoLenUnits(c.Length) + ", hoogte " + GeoConv.ToGeoLenUnits(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble()));
            }
            TaskDialog.Show("Wanden", tekst.ToString());
            return Result.Succeeded;
        }

        static string Punt(XYZ p) { var d = GeoConv.ToDhGePunt(p); return "(" + d.x + "," + d.y + "," + d.z + ")"; }
    }

    /// <summary>
    /// Manual mode: the command opens and ends its own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class WandenOphogen : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            using (var t = new Transaction(doc, "Ophogen"))
            {
                t.Start();
                foreach (Wall w in wanden)
                {
                    Parameter h = w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                    // 300 geo length units are converted to Revit units before they are added to
                    // the current height.
                    h.Set(h.AsDouble() + GeoConv.ToRevitLenUnits(300));
                }
                // Read inside the transaction, the heights are the raised ones; after RollBack the
                // same read gives the originals.
                string binnen = Hoogten(wanden);
                t.RollBack();
                TaskDialog.Show("Ophogen", "in de transactie: " + binnen + "; teruggedraaid: " + Hoogten(wanden));
            }
            using (var t = new Transaction(doc, "Merken"))
            {
                t.Start();
                // Marks W1, W2 and so on follow collector order and, unlike the heights, are
                // committed.
                for (int i = 0; i < wanden.Count; i++) wanden[i].get_Parameter(BuiltInParameter.ALL_MODEL_MARK).Set("W" + (i + 1));
                t.Commit();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Heights in GeoConv length units, separated by spaces, in list order.
        /// </summary>
        static string Hoogten(System.Collections.Generic.List<Wall> wanden) => string.Join(" ", wanden.Select(w => GeoConv.ToGeoLenUnits(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble())));
    }
}
