using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelriVoTests
{
    [TestClass]
    public class SelriVoTests
    {
        static Examples.RevitHost Toolbox()
        {
            var host = new Examples.RevitHost();
            Assert.AreEqual(Result.Succeeded, host.Start(typeof(SelriVo.CsAddPanel).Assembly.Location, "SelriVo.CsAddPanel"));
            return host;
        }

        [TestMethod]
        public void ToolboxBouwtHetPaneelMetDeKnoppen()
        {
            var host = Toolbox();
            RibbonPanel paneel = host.Ui.Ribbon.Tabs.SelectMany(t => host.Ui.Ribbon.PanelenVan(t)).Single(p => p.Name == "BCB Revit Toolbox 3");
            var knoppen = paneel.GetItems().OfType<PushButton>().ToList();
            Assert.AreEqual(15, knoppen.Count);
            Assert.AreEqual("SelriVo.BatchConverter", knoppen.Single(k => k.Name == "batch convert").ClassName);
            Assert.IsTrue(knoppen.Single(k => k.Name == "naarDHG").AssemblyName.EndsWith("Dh.dll"), "the sibling assembly's path is made from this one's");
            Assert.IsNotNull(typeof(PushButton).GetProperty("Image").GetValue(knoppen.Single(k => k.Name == "Grid")), "the image is read from the resources");
        }

        [TestMethod]
        public void SelectCoarseSelecteertDeVormenDieGrofZichtbaarZijn()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            ElementId grof = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                SketchPlane vlak = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
                for (int i = 0; i < 2; i++)
                {
                    var profiel = new CurveArrArray();
                    var lus = new CurveArray();
                    XYZ[] p = { new XYZ(i, 0, 0), new XYZ(i + 1, 0, 0), new XYZ(i + 1, 1, 0), new XYZ(i, 1, 0) };
                    for (int n = 0; n < 4; n++) lus.Append(Line.CreateBound(p[n], p[(n + 1) % 4]));
                    profiel.Append(lus);
                    Extrusion e = doc.FamilyCreate.NewExtrusion(true, profiel, vlak, 1);
                    e.SetVisibility(new FamilyElementVisibility(FamilyElementVisibilityType.Model) { IsShownInCoarse = i == 0 });
                    if (i == 0) grof = e.Id;
                }
            });
            Assert.AreEqual(Result.Succeeded, host.Voer("coarse", out _));
            CollectionAssert.AreEqual(new[] { grof }, host.UiApp.ActiveUIDocument.Selection.GetElementIds().ToList());
        }

        [TestMethod]
        public void CopyConnectorZonderConnectorKopieertNiets()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            int voor = new FilteredElementCollector(doc).ToElements().Count;
            Assert.AreEqual(Result.Succeeded, host.Voer("Copy connector", out _));
            Assert.AreEqual(voor, new FilteredElementCollector(doc).ToElements().Count);
        }

        [TestMethod]
        public void TypecatalogusLeestDeWaardenPerType()
        {
            string pad = Path.Combine(RevitBestanden.Map(), "kast.txt");
            File.WriteAllText(pad, ",B##LENGTH##MILLIMETERS,H##LENGTH##MILLIMETERS\nKast 600,600,2100\nKast 900,,2400\n");
            var parser = new SelriVo.TypeCatalogParser(pad);
            CollectionAssert.AreEqual(new[] { "Kast 600", "Kast 900" }, parser.Types);
            var waarden = parser.GeefTypeParameterWaarden("Kast 900");
            Assert.AreEqual("B=|H=2400", string.Join("|", waarden.Select(w => w.Naam + "=" + w.Waarde)));
            File.WriteAllText(pad, ",B,H\nKast 600,600;2100;9\n");
            Assert.ThrowsException<System.Exception>(() => new SelriVo.TypeCatalogParser(pad), "a field more than the header names");
        }
    }
}
