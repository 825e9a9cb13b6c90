using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhExportNaarDhg;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// ExportNaarDhg PROJECT MAP [WUID]: 036's export command on a project file of the host (RevitHost.Open): with a
    /// "vloertype" line a floor of the first floor type is laid under the walls' extent; with WUID that catalogue wuid is
    /// stored on every wall type (DhIdData, as the catalogue import does). new WCExporteerData(doc, MAP), ExporteerNaarDhgs
    /// (MAP is the project folder), then the .dhg written is read back with 042 and its placements listed.
    /// </summary>
    public static class ExportNaarDhg
    {
        public static void Run(string[] args)
        {
            DhDll.Opstarten();
            Autodesk.Revit.DB.Document doc = new RevitHost().Open(args[0]);
            using (var t = new Transaction(doc, "export"))
            {
                t.Start();
                var lijnen = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Select(w => ((LocationCurve)w.Location).Curve).ToList();
                ElementId vloertype = new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId();
                if (vloertype != null && vloertype != ElementId.InvalidElementId && lijnen.Count > 0)
                {
                    var p = lijnen.SelectMany(c => new[] { c.GetEndPoint(0), c.GetEndPoint(1) }).ToList();
                    double x0 = p.Min(q => q.X), x1 = p.Max(q => q.X), y0 = p.Min(q => q.Y), y1 = p.Max(q => q.Y), z = p.Min(q => q.Z);
                    XYZ[] h = { new XYZ(x0, y0, z), new XYZ(x1, y0, z), new XYZ(x1, y1, z), new XYZ(x0, y1, z) };
                    Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(h[i], h[(i + 1) % 4])).ToList()) },
                        vloertype, new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                }
                if (args.Length > 2)
                    DhRevitDBBCommon.DhIdData.StoreDataInStorage(doc, new FilteredElementCollector(doc).OfClass(typeof(WallType)).ToElementIds().ToList(), "", args[2]);
                t.Commit();
            }
            var export = new DhWCExportController { ExportData = new WCExporteerData(doc, args[1]) };
            LorsaLin.DhConfiguratie.HuidigProject = args[1];
            export.ExporteerNaarDhgs(doc);
            string dhg = export.ExportData.WCTeExporterenDhgs[0].dhgNaam;
            var terug = new DhGeDocument();
            terug.ForceerBestandsNaam(dhg);
            Console.WriteLine(dhg + ": " + (terug.Lezen().Resultaat ? "gelezen" : "niet gelezen"));
            DhGeGeometrie g = ((DhGeInhoud)terug.Inhoud).Container;
            for (int i = 0; i < g.Model3D.Count; i++)
            {
                var pl = g.Model3D[i] as DhGeModelPlaatsing;
                Console.WriteLine(g.Model3D[i].GetType().Name + " " + pl?.Code + " -> " + g.ModelDefinities[pl?.Code ?? ""]?.GetType().Name);
            }
        }
    }
}
