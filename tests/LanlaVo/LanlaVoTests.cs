/*
 * Runs the plugin's Revit commands and helpers inside a test host. It covers licence-gated
 * selection, splitting compound walls and floors into one element per layer, arc geometry, element
 * XData, XML export, capitalisation and 3D view lookup. Command tests start the host with the
 * command's assembly and class name, open or build a document, set the selection and run the
 * command by name through Voer. Licentie runs first in those tests; it stores the outcome of the
 * licence check in a static flag.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DorlaLor;
using FamilyBeheerTests;
using LicenseService;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;
using ZenneZo.Helpers;

namespace LanlaVoTests
{
    [TestClass]
    public class LanlaVoTests
    {
        /// <summary> StartApp's licence check against the licence-server stand-in, which refuses. </summary>
        static void Licentie()
        {
            // Each call points the config home at a new, empty folder, so the check finds nothing
            // left by an earlier test.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "lanlavo-lic-" + Guid.NewGuid()));
            using (var server = new LicentieServer())
            {
                // The server only exists inside this using block, so the check has to finish here.
                // Its outcome is kept in the static flag after the server is disposed.
                Registratie.Default.WCFUrl = server.Eindpunt;
                ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out _, out _, out _);
            }
        }

        [TestMethod]
        public void GespiegeldeSelecterenWeigertZonderLicentie()
        {
            Licentie();
            var host = new Examples.RevitHost();
            host.Start(typeof(LanlaVo.SOLRADEXSelecteer.Commands.StartSelecteerFunctie).Assembly.Location, "LanlaVo.SOLRADEXSelecteer.Commands.StartSelecteerFunctie");
            Document doc = RevitBestanden.Project(RevitBestanden.Map(), host);
            var wand = new FilteredElementCollector(doc).OfClass(typeof(Wall)).FirstElementId();
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { wand });
            // Without a licence the command gives Cancelled and leaves the selection as it was:
            // the same single wall.
            Assert.AreEqual(Result.Cancelled, host.Voer("StartSelecteerFunctie", out _));
            CollectionAssert.AreEqual(new[] { wand }, new System.Collections.Generic.List<ElementId>(host.UiApp.ActiveUIDocument.Selection.GetElementIds()));
        }

        [TestMethod]
        public void SplitsWandenGeeftElkeLaagEenWandOpZijnHartlijn()
        {
            Licentie();
            var host = new Examples.RevitHost();
            host.Start(typeof(LanlaVo.Splitsen.SplitsWanden).Assembly.Location, "LanlaVo.Splitsen.SplitsWanden");
            string pad = Path.Combine(RevitBestanden.Map(), "splits.txt");
            // Each Spouw layer is given as thickness, function and material, 100, 120 and 100 mm,
            // so 320 mm in all. The Enkel type has one 100 mm layer.
            File.WriteAllLines(pad, new[] { "niveau; BG; 0", "wandtype; Spouw; 100 Finish1 Steen; 120 Insulation Wol; 100 Structure Kzs", "wandtype; Enkel; 100",
                "wand; BG; Spouw; 0,0; 6000,0; 2700", "wand; BG; Enkel; 0,2000; 6000,2000; 2700" });
            Document doc = host.Open(pad);
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).OfClass(typeof(Wall)).ToElementIds());
            Assert.AreEqual(Result.Succeeded, host.Voer("SplitsWanden", out _));
            // Sorting by the start point's y gives a fixed order for the checks below.
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().OrderBy(w => ((LocationCurve)w.Location).Curve.GetEndPoint(0).Y).ToList();
            // Revit lengths are in feet, and 304.8 converts them to millimetres. The 320 mm wall
            // centred on y=0 spans -160 to 160. Its layers span -160 to -60, -60 to 60 and 60 to
            // 160, with centre lines at -110, 0 and 110. The single-layer wall stays at 2000.
            CollectionAssert.AreEqual(new double[] { -110, 0, 110, 2000 }, wanden.Select(w => Math.Round(((LocationCurve)w.Location).Curve.GetEndPoint(0).Y * 304.8)).ToList(), "exterior (the wall's orientation) first");
            CollectionAssert.AreEqual(new double[] { 100, 120, 100, 100 }, wanden.Select(w => Math.Round(w.Width * 304.8)).ToList());
            // Every resulting wall, including the one that was already single-layer, has a type
            // with exactly one layer.
            Assert.IsTrue(wanden.All(w => w.WallType.GetCompoundStructure().GetLayers().Count == 1));
        }

        [TestMethod]
        public void SplitsVloerenGeeftElkeLaagEenVloer()
        {
            Licentie();
            var host = new Examples.RevitHost();
            host.Start(typeof(LanlaVo.Splitsen.SplitsVloeren).Assembly.Location, "LanlaVo.Splitsen.SplitsVloeren");
            string pad = Path.Combine(RevitBestanden.Map(), "vloer.txt");
            File.WriteAllLines(pad, new[] { "niveau; BG; 0", "vloertype; Vloer; 50 Finish1 Tegel; 200 Structure Beton" });
            Document doc = host.Open(pad);
            // Converts millimetres to feet for the 6000 by 4000 mm outline.
            double mm = 1 / 304.8;
            XYZ[] h = { XYZ.Zero, new XYZ(6000 * mm, 0, 0), new XYZ(6000 * mm, 4000 * mm, 0), new XYZ(0, 4000 * mm, 0) };
            using (var t = new Transaction(doc, "vloer"))
            {
                t.Start();
                // Each edge runs from corner i to corner (i+1) mod 4, so the fourth edge closes
                // the loop back at the origin.
                Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(h[i], h[(i + 1) % 4])).ToList()) },
                    new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId(), new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                t.Commit();
            }
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).OfClass(typeof(Floor)).ToElementIds());
            Assert.AreEqual(Result.Succeeded, host.Voer("SplitsVloeren", out _));
            var vloeren = new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().ToList();
            // Exactly two floors remain, one per layer, so the 250 mm floor is replaced by a 50 mm
            // and a 200 mm floor, in any order.
            CollectionAssert.AreEquivalent(new double[] { 50, 200 }, vloeren.Select(v => Math.Round(v.FloorType.GetCompoundStructure().GetWidth() * 304.8)).ToList());
        }

        [TestMethod]
        public void BoogKentZijnPuntenEnSnijdtEenLijnOpDieLijn()
        {
            // the right half circle from (0,-1) to (0,1) about the origin holds (0.6,-0.8), not (-0.6,-0.8)
            var halfrond = new LanlaVo.Kozijnen.PragmaLine(new XYZ(0, -1, 0), new XYZ(0, 1, 0), XYZ.Zero);
            Assert.IsTrue(halfrond.containsPoint(new XYZ(0.6, -0.8, 0)));
            Assert.IsFalse(halfrond.containsPoint(new XYZ(-0.6, -0.8, 0)));
            // the quarter arc from (1,0) to (0,1) meets the diagonal from the origin at (0.7071,0.7071)
            var punten = new System.Collections.Generic.List<XYZ>();
            var kwart = new LanlaVo.Kozijnen.PragmaLine(new XYZ(1, 0, 0), new XYZ(0, 1, 0), XYZ.Zero);
            // With two points the line is a straight segment. From the origin to (2,2) it is about
            // 2.83 long, so it reaches the arc at distance 1 and yields exactly one crossing.
            Assert.IsTrue(kwart.IntersectWith(new LanlaVo.Kozijnen.PragmaLine(XYZ.Zero, new XYZ(2, 2, 0)), ref punten));
            Assert.AreEqual(1, punten.Count);
            Assert.IsTrue(punten[0].IsAlmostEqualTo(new XYZ(Math.Sqrt(0.5), Math.Sqrt(0.5), 0)));
        }

        [TestMethod]
        public void KozijnXDataHoudtTekensBuitenAscii()
        {
            Document doc = RevitBestanden.Project(RevitBestanden.Map());
            Element wand = new FilteredElementCollector(doc).OfClass(typeof(Wall)).FirstElement();
            var kozijn = new LanlaVo.Kozijnen.PragmaXml("Kozijn");
            kozijn.addElement(new LanlaVo.Kozijnen.PragmaXml("Materiaal", "Eiken ge\u00efmpregneerd"));
            using (var t = new Transaction(doc, "xdata"))
            {
                t.Start();
                // Writing XData changes the document, so it runs in a transaction. Reading it back
                // below needs none.
                Assert.IsTrue(LanlaVo.Kozijnen.PragmaXml.setXData(wand, kozijn));
                t.Commit();
            }
            Assert.IsTrue(LanlaVo.Kozijnen.PragmaXml.getXData(wand, out var terug));
            Assert.AreEqual("Eiken ge\u00efmpregneerd", terug.element("Materiaal", false).value());
        }

        [TestMethod]
        public void KozijnExportIsLeesbareXmlMetAmpersand()
        {
            string pad = Path.Combine(RevitBestanden.Map(), "kozijn.xml");
            // The two-argument print writes its text as given. The three-argument form wraps the
            // value in a Naam element and escapes <, > and &, so XmlDocument can load the file and
            // return the original text.
            var uit = new LanlaVo.Kozijnen.XmlOutput(pad);
            uit.print(0, "<Merk>\n");
            uit.print(1, "Naam", "K1 <hoek> & deur");
            uit.print(0, "</Merk>\n");
            uit.close();
            var xml = new System.Xml.XmlDocument();
            xml.Load(pad);
            Assert.AreEqual("K1 <hoek> & deur", xml.DocumentElement["Naam"].InnerText);
        }

        [TestMethod]
        public void HoofdletterGebruikSlaatDe3DViewOverEnHoudtDeNiveaus()
        {
            var host = new Examples.RevitHost();
            string map = RevitBestanden.Map();
            Document doc = RevitBestanden.Project(map, host);
            host.UiApp.Application.SharedParametersFilename = RevitBestanden.Parameters(map);
            // Adds a 3D view that the update has to get past. Levels are still renamed, so the
            // first level ends up as "BEGANE GROND".
            RevitBestanden.InTransactie(doc, () => View3D.CreateIsometric(doc, ElementId.InvalidElementId));
            LanlaVo.Navigator.SOLRADEXProjectUtils.updateHoofdletterGebruikInDocument(doc, "ALLES IN HOOFDLETTERS");
            Assert.AreEqual(Result.Succeeded, new LanlaVo.Navigator.ViewCommon().UpdateHoofdletterGebruik(doc));
            Assert.AreEqual("BEGANE GROND", new FilteredElementCollector(doc).OfClass(typeof(Level)).First().Name);
        }

        [TestMethod]
        public void Benoemde3DViewNietGevondenGeeftGeenViewVanEenAnderDocument()
        {
            Document metDrieD = RevitBestanden.Project(RevitBestanden.Map());
            RevitBestanden.InTransactie(metDrieD, () => View3D.CreateIsometric(metDrieD, ElementId.InvalidElementId));
            var views = new LanlaVo.Navigator.ViewCommon { ToonViewIndex = -1 };
            // With no name given, an existing 3D view in the same document is found.
            Assert.IsNotNull(views.GetView3D(metDrieD, null, false, null, false));
            // A named lookup in a fresh project that has no 3D view gives null, not the view from
            // the other document.
            Assert.IsNull(views.GetView3D(RevitBestanden.Project(RevitBestanden.Map()), "Perspectief", false, null, false));
        }
    }
}
