using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Examples;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RevitDBBImport;

namespace RevitDBBImportTests
{
    [TestClass]
    public class PlaatsingTests
    {
        static Document Project(RevitHost host)
        {
            DhGeometrie.DhDll.Opstarten();
            string map = RevitBestanden.Map();
            Directory.CreateDirectory(Path.Combine(map, "Revit", "2024", "Family Templates"));
            File.WriteAllText(Path.Combine(map, "Revit", "2024", "Family Templates", "BCB Algemeen Model.rft"), "#revit-standin family\ncategorie; OST_GenericModel\n");
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(map);
            return RevitBestanden.Project(map, host);
        }

        [TestMethod]
        public void PlaatsingsberichtMaaktDeFamilieEnVraagtDePlaatsing()
        {
            var host = new RevitHost();
            Document doc = Project(host);
            using (var postbus = new DhBerichtOnderschepper())
            {
                postbus.Ontvang(Examples.RevitDBBImport.Bericht("Blok", 600, 400, 800));
                host.UiApp.RaiseIdling();
            }
            Family familie = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name.Contains("blok"));
            Assert.AreEqual(familie.Id, ((FamilySymbol)host.UiApp.ActiveUIDocument.PlaatsingsVerzoek).Family.Id);
        }

        [TestMethod]
        public void WizardZoektInDeDBBEnPlaatstHetAntwoord()
        {
            var host = new RevitHost();
            Document doc = Project(host);
            host.Start(typeof(StartApp).Assembly.Location, "RevitDBBImport.StartApp");
            Assert.AreEqual(Autodesk.Revit.UI.Result.Succeeded, host.Voer("VloerWizard", out string melding));
            var zoek = (DhBerichtenService.DhBerichtZoekOpdrachtNaarDBB)typeof(DhBerichtOnderschepper).GetField("pBericht", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(StartApp.ActiveBerichtOnderschepper);
            CollectionAssert.AreEqual(new[] { "VloerWizard" }, zoek.Zoektermen);
            StartApp.ActiveBerichtOnderschepper.Ontvang(Examples.RevitDBBImport.Bericht("Vloerplaat", 1200, 600, 60));
            host.UiApp.RaiseIdling();
            host.Stop();
            Assert.AreEqual("Vloerplaat", host.UiApp.ActiveUIDocument.PlaatsingsVerzoek?.Name);
        }
    }
}
