/*
 * Runs RevitRalviTia commands in a hosted Revit. One test exports a whole project to a .dhg file
 * and reads it back for its floor areas. Another drives a BCB conversion through an external event
 * until its object list is empty, and a third places a Rekpunt family for the running Revit
 * version. The Host helper isolates licence state in a fresh temporary folder, stores the result
 * of the licence check and starts the add-in class it is given.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhGeometrie;
using DorlaLor;
using FamilyBeheerTests;
using LicenseService;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;
using ZenneZo.Helpers;

namespace RevitRalviTiaTests
{
    [TestClass]
    public class RevitRalviTiaTests
    {
        /// <summary> The commands run behind StartApp's licence check (the stand-in refuses), as a button of the host. </summary>
        static Examples.RevitHost Host(string klasse)
        {
            // A new folder per call keeps a licence stored by one test from reaching the next.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "ralvitia-lic-" + Guid.NewGuid()));
            using (var server = new LicentieServer())
            {
                Registratie.Default.WCFUrl = server.Eindpunt;
                // The check uses the server started above through its endpoint, so it must run
                // before the using block disposes that server.
                ProjectUtils.SoftlockRalviTiaVoorRevitBeschikbaar = LicentieAfhandeling.ControleerCYLEBEXVoorRevitLicentie(out _, out _, out _);
            }
            Assert.IsFalse(ProjectUtils.SoftlockRalviTiaVoorRevitBeschikbaar);
            var host = new Examples.RevitHost();
            host.Start(typeof(RevitRalviTia.RevitProjectExport).Assembly.Location, klasse);
            return host;
        }

        [TestMethod]
        public void ExportZonderSelectieSchrijftHetHeleProjectNaarDhg()
        {
            var host = Host("RevitRalviTia.RevitProjectExport");
            string map = RevitBestanden.Map(), pad = Path.Combine(map, "woning.txt");
            File.WriteAllLines(pad, new[] { "niveau; BG; 0", "vloertype; Vloer; 200" });
            Document doc = host.Open(pad);
            // Revit lengths are in feet, so one millimetre is 1/304.8 ft.
            double mm = 1 / 304.8;
            using (var t = new Transaction(doc, "vloeren"))
            {
                t.Start();
                foreach (double b in new[] { 6000, 3000 })
                {
                    // Corners of a b × 4000 mm rectangle at the origin; the loop closes through
                    // index (i + 1) % 4.
                    XYZ[] h = { XYZ.Zero, new XYZ(b * mm, 0, 0), new XYZ(b * mm, 4000 * mm, 0), new XYZ(0, 4000 * mm, 0) };
                    // Each floor uses the first floor type and the first level the document holds.
                    Floor.Create(doc, new[] { CurveLoop.Create(Enumerable.Range(0, 4).Select(i => (Curve)Line.CreateBound(h[i], h[(i + 1) % 4])).ToList()) },
                        new FilteredElementCollector(doc).OfClass(typeof(FloorType)).FirstElementId(), new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElementId());
                }
                t.Commit();
            }
            LorsaLin.DhDll.Opstarten();
            // Both the project path and the export's project folder are set to the test folder,
            // where RalviTiaWerkData is looked up afterwards.
            LorsaLin.DhConfiguratie.HuidigProject = map;
            ProjectUtils.projDir = map;
            Assert.AreEqual(Result.Succeeded, host.Voer("RevitProjectExport", out _));
            // The file name is compared in lowercase, so any casing of woning.dhg is accepted.
            string dhg = Directory.GetFiles(Path.Combine(map, "RalviTiaWerkData")).Single(f => Path.GetFileName(f).ToLower() == "woning.dhg");
            var terug = new DhGeDocument();
            terug.ForceerBestandsNaam(dhg);
            Assert.IsTrue(terug.Lezen().Resultaat);
            // The areas in mm² are compared without order: 24,000,000 and 12,000,000. Each element
            // must be a DhGe2DVlakvormigePlaatsing, or the cast throws.
            CollectionAssert.AreEquivalent(new double[] { 6000 * 4000, 3000 * 4000 }, ((DhGeInhoud)terug.Inhoud).Container.Model3D.Cast<DhGe2DVlakvormigePlaatsing>().Select(v => Math.Round(v.Oppervlak.Oppervlakte())).ToList());
        }

        [TestMethod]
        public void ConversieNaarBCBHandeltElkObjectAfEnSluitAf()
        {
            var host = new Examples.RevitHost();
            RevitBestanden.Project(RevitBestanden.Map(), host);
            // A fresh static request and event, so no request queued by another test gets handled.
            Utils.Request = new CommonRequest();
            Utils.ExEvent = ExternalEvent.Create(new RevitWoonConnect.ConvertBCB.RequestHandler());
            var objecten = new[] { new Utils.ObjectEnElements { Naam = "wand" }, new Utils.ObjectEnElements { Naam = "vloer" } };
            // the conversion's list of objects (the module is internal)
            Func<System.Collections.Generic.List<Utils.ObjectEnElements>> lijst = () => (System.Collections.Generic.List<Utils.ObjectEnElements>)typeof(RevitRalviTia.RevitProjectExport).Assembly
                .GetType("RevitRalviTia.ConvertBCB.BCBConversieModule").GetProperty("ObjElems").GetValue(null);
            // as the conversion's first step leaves them: every object queued, the first one pulled and the event raised
            lijst().AddRange(objecten);
            // Each object is pushed with the same request id. Pulling once leaves the first one
            // taken and the rest queued.
            foreach (var o in objecten) Utils.Request.Push(CommonRequestId.ConvertBCBNaarBCBObjectUitReeks, o);
            Utils.Request.Pull(out _, out _);
            Utils.Request.Raise();
            // Idling is raised at most ten times while the event is pending. The loop also ends if
            // Utils.ExEvent is cleared.
            for (int i = 0; i < 10 && Utils.ExEvent != null && Utils.ExEvent.IsPending; i++) host.UiApp.RaiseIdling();
            Assert.IsTrue(objecten.All(o => o.Behandeld));
            Assert.AreEqual(0, lijst().Count, "the conversion is closed after the last object");
        }

        [TestMethod]
        public void RekpuntLaadtDeFamilieVanDezeRevitversie()
        {
            var host = Host("RevitRalviTia.Rekpunten.PlaatsRekpunt");
            string map = RevitBestanden.Map();
            Document doc = RevitBestanden.Project(map, host);
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(map);
            // The family is looked up in a folder named after the running Revit's version number,
            // under the configured path.
            string rekpunten = Path.Combine(map, "Revit", host.UiApp.Application.VersionNumber, "Rekpunten");
            Directory.CreateDirectory(rekpunten);
            File.WriteAllText(Path.Combine(rekpunten, "BCB_Rekpunt.rfa"), "#revit-standin family\ncategorie; OST_GenericModel\ntype; BCB-Rekpunt\n");
            Assert.AreEqual(Result.Succeeded, host.Voer("PlaatsRekpunt", out _));
            FamilySymbol rekpunt = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(s => s.Name == "BCB-Rekpunt");
            Assert.IsTrue(rekpunt.IsActive);
        }
    }
}
