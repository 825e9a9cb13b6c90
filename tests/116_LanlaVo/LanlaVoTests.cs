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
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "lanlavo-lic-" + Guid.NewGuid()));
            using (var server = new LicentieServer())
            {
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
            File.WriteAllLines(pad, new[] { "niveau; BG; 0", "wandtype; Spouw; 100 Finish1 Steen; 120 Insulation Wol; 100 Structure Kzs", "wandtype; Enkel; 100",
                "wand; BG; Spouw; 0,0; 6000,0; 2700", "wand; BG; Enkel; 0,2000; 6000,2000; 2700" });
            Document doc = host.Open(pad);
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).OfClass(typeof(Wall)).ToElementIds());
            Assert.AreEqual(Result.Succeeded, host.Voer("SplitsWanden", out _));
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().OrderBy(w => ((LocationCurve)w.Location).Curve.GetEndPoint(0).Y).ToList();
            CollectionAssert.AreEqual(new double[] { -110, 0, 110, 2000 }, wanden.Select(w => Math.Round(((LocationCurve)w.Location).Curve.GetEndPoint(0).Y * 304.8)).ToList(), "exterior (the wall's orientation) first");
            CollectionAssert.AreEqual(new double[] { 100, 120, 100, 100 }, wanden.Select(w => Math.Round(w.Width * 304.8)).ToList());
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
            double mm = 1 / 304.8;
            XYZ[] h = { XYZ.Zero, new XYZ(6000 * mm, 0, 0), new XYZ(6000 * mm, 4000 * mm, 0), new XYZ(0, 4000 * mm, 0) };
            using (var t = new Transaction(doc, "vloer"))
            {
                t.Start();
                Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(h[i], h[(i + 1) % 4])).ToList()) },
                    new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId(), new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                t.Commit();
            }
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).OfClass(typeof(Floor)).ToElementIds());
            Assert.AreEqual(Result.Succeeded, host.Voer("SplitsVloeren", out _));
            var vloeren = new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().ToList();
            CollectionAssert.AreEquivalent(new double[] { 50, 200 }, vloeren.Select(v => Math.Round(v.FloorType.GetCompoundStructure().GetWidth() * 304.8)).ToList());
        }
    }
}
