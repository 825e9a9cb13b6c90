/*
 * Builds a small Revit document from a text project description, adds a rectangular floor inside a
 * transaction, and runs the DHG export controller into a fresh temporary folder. The first test
 * reads the written geometry document back and checks that one floor placement, with its 6000 by
 * 4000 mm area, is all it holds. The second test switches floors off and limits the export to one
 * phase, then checks the elements the controller picked instead of the written file. Both tests
 * set the shared project root only around the export call and clear it in a finally block.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhExportNaarDhg;
using DhGeometrie;
using Examples;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhExportNaarDhgTests
{
    [TestClass]
    public class DhExportNaarDhgTests
    {
        [TestMethod]
        public void TweeWandenEnEenVloerNaarDhgEnTerug()
        {
            // Each test starts the geometry library itself, so either test can run alone.
            DhDll.Opstarten();
            // A GUID in "N" format gives each run its own folder, so runs never read each other's
            // output.
            string map = Path.Combine(Path.GetTempPath(), "dhexport-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            string pad = Path.Combine(map, "project.txt");
            // Semicolon-separated records: a level, a wall type, a floor type and two walls, from
            // (0,0) to (6000,0) and on to (6000,4000). Together the walls cover two sides of the
            // same 6000 by 4000 rectangle that the floor corners below fill.
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "wandtype; Buitenwand; 300", "vloertype; Vloer; 200",
                "wand; Begane grond; Buitenwand; 0,0; 6000,0; 2700", "wand; Begane grond; Buitenwand; 6000,0; 6000,4000; 2700" });
            Document doc = new RevitHost().Open(pad);
            // Revit measures lengths in feet of 304.8 mm, so multiplying by mm converts
            // millimetres: 6000 * mm is about 19.685 ft.
            double mm = 1 / 304.8;
            XYZ[] hoeken = { new XYZ(0, 0, 0), new XYZ(6000 * mm, 0, 0), new XYZ(6000 * mm, 4000 * mm, 0), new XYZ(0, 4000 * mm, 0) };
            using (var t = new Transaction(doc, "vloer"))
            {
                t.Start();
                // Corner i joins corner (i + 1) % 4, so the fourth edge runs from the last corner
                // back to the first and the loop closes. The floor type and level are the first of
                // each class that the collectors find.
                Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(hoeken[i], hoeken[(i + 1) % 4])).ToList()) },
                    new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId(), new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                t.Commit();
            }
            // WCExporteerData ties the document to the output folder, and ExporteerNaarDhgs reads
            // its settings from ExportData.
            var export = new DhWCExportController { ExportData = new WCExporteerData(doc, map) };
            // the geometry document takes its content before its name, which a configured root resolves
            LorsaLin.DhConfiguratie.HuidigProject = map;
            // The finally block clears HuidigProject even when the export throws, so the static
            // setting does not leak into later tests.
            try { export.ExporteerNaarDhgs(doc); }
            finally { LorsaLin.DhConfiguratie.HuidigProject = null; }
            var terug = new DhGeDocument();
            // The test expects the export to write project.Dhg in the RalviTiaWerkData subfolder
            // of the run folder, and points the reader straight at that file.
            terug.ForceerBestandsNaam(Path.Combine(map, "RalviTiaWerkData", "project.Dhg"));
            Assert.IsTrue(terug.Lezen().Resultaat);
            DhGeGeometrie g = ((DhGeInhoud)terug.Inhoud).Container;
            // the walls' type carries no catalogue wuid, so only the floor is placed
            Assert.AreEqual(1, g.ModelDefinities.Count);
            // Single fails unless Model3D holds exactly one placement, and the cast requires it to
            // be a 2D planar placement.
            var vloer = (DhGe2DVlakvormigePlaatsing)g.Model3D.Single();
            Assert.IsNotNull(g.ModelDefinities[vloer.Code]);
            // 6000 * 4000 = 24,000,000 mm², within 1, so the area comes back in millimetres
            // although the Revit model is in feet.
            Assert.AreEqual(6000 * 4000, vloer.Oppervlak.Oppervlakte(), 1);
        }

        [TestMethod]
        public void MetEenFaseGekozenBlijvenUitgezetteSoortenBuitenDeExport()
        {
            DhDll.Opstarten();
            string map = Path.Combine(Path.GetTempPath(), "dhexport-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            string pad = Path.Combine(map, "project.txt");
            // These are the same records as in the first test, plus a "fase" record that gives the
            // document the phase picked below.
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "fase; Bestaand", "wandtype; Buitenwand; 300", "vloertype; Vloer; 200",
                "wand; Begane grond; Buitenwand; 0,0; 6000,0; 2700", "wand; Begane grond; Buitenwand; 6000,0; 6000,4000; 2700" });
            Document doc = new RevitHost().Open(pad);
            double mm = 1 / 304.8;
            XYZ[] hoeken = { new XYZ(0, 0, 0), new XYZ(6000 * mm, 0, 0), new XYZ(6000 * mm, 4000 * mm, 0), new XYZ(0, 4000 * mm, 0) };
            using (var t = new Transaction(doc, "vloer"))
            {
                t.Start();
                Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(hoeken[i], hoeken[(i + 1) % 4])).ToList()) },
                    new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId(), new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                t.Commit();
            }
            var export = new DhWCExportController { ExportData = new WCExporteerData(doc, map) };
            // floors switched off, and the walls and floor all exist in the chosen phase
            export.ExportData.convVloeren = false;
            // Single throws unless the document has exactly one phase.
            var fase = new WCPhaseData { DePhase = doc.Phases.Cast<Phase>().Single() };
            // The phase entry accepts only the Existing status.
            fase.ElementOnPhaseStatussen.Add(ElementOnPhaseStatus.Existing);
            export.ExportData.WCPhases.Add(fase);
            LorsaLin.DhConfiguratie.HuidigProject = map;
            try { export.ExporteerNaarDhgs(doc); }
            finally { LorsaLin.DhConfiguratie.HuidigProject = null; }
            // WCTeExporterenDhgs must hold exactly one entry, and its TeExporterenElementen list
            // shows what the export picked.
            var elementen = export.ExportData.WCTeExporterenDhgs.Single().TeExporterenElementen;
            // convVloeren = false drops the floor even though it exists in the chosen phase.
            Assert.AreEqual(0, elementen.OfType<Floor>().Count());
            Assert.AreEqual(2, elementen.OfType<Wall>().Count());
        }
    }
}
