/*
 * Tests the conversion between DhGeometrie shapes and Revit. Boxes become extrusions in a family
 * document, with detail levels taken from each element's scale set. Flat outlines become centred
 * profile polygons, and Revit arcs and ellipses become polylines. A building import turns floors
 * and walls on named layers into Revit floors and typed walls. The helpers Familie and Vlak build
 * a family document next to the project and a rectangle on a layer. Revit lengths are in feet, so
 * results are multiplied by 304.8 to compare them in millimetres.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Examples;
using RevitDBBImport;

namespace RevitDBBImportTests
{
    [TestClass]
    public class RevitDBBImportTests
    {
        static Document Familie(Document project)
        {
            // The template is written into the folder of the project file and carries the
            // generic-model category.
            string sjabloon = Path.Combine(Path.GetDirectoryName(project.PathName), "sjabloon.rft");
            File.WriteAllText(sjabloon, "#revit-standin family\ncategorie; OST_GenericModel\n");
            return project.Application.NewFamilyDocument(sjabloon);
        }

        static DhGe2DElement Vlak(double b, double h, string laag, DhGeSchaalSet schalen)
        {
            // A rectangle of b by h with one corner at the origin, lying in the XY plane.
            var p = new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(b, 0, 0), new DhGePunt(b, h, 0), new DhGePunt(0, h, 0) });
            return new DhGe2DElement(new DhGeOppervlak(p), schalen) { Laag = new DhGeLaag(laag) };
        }

        [TestMethod]
        public void DhgNaarFamilyGeeftEenVormPerElementInZijnDetailniveaus()
        {
            DhGeometrie.DhDll.Opstarten();
            Document fam = Familie(RevitBestanden.Project(RevitBestanden.Map()));
            var geom = new DhGeGeometrie();
            // First box: 600 × 400 × 2000 mm, so its extrusion's top lies at 2000 mm, about 6.5617
            // ft.
            geom.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(600, 0, 0), new DhGeRichting(0, 400, 0), new DhGeRichting(0, 0, 2000)));
            // A scale set with every level off except index 1; the asserts expect this to map to
            // the fine detail level only.
            var fijn = new DhGeSchaalSet(false);
            fijn[1] = true;
            geom.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 2000), new DhGeRichting(1200, 0, 0), new DhGeRichting(0, 300, 0), new DhGeRichting(0, 0, 20)) { SchaalSet = fijn });
            // A box only 1 mm tall, under the 1.6 mm the assert names, so no extrusion is expected
            // for it.
            geom.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(100, 0, 0), new DhGeRichting(0, 100, 0), new DhGeRichting(0, 0, 1)));
            bool gelukt;
            RevitBestanden.InTransactie(fam, () => gelukt = new DHGToRevit().ImportFromGeometrie(geom, fam));
            // The asserts take the extrusions in creation order: the tall box first, then the
            // fine-only slab.
            var vormen = new FilteredElementCollector(fam).OfClass(typeof(Extrusion)).Cast<Extrusion>().ToList();
            Assert.AreEqual(2, vormen.Count, "a shape thinner than 1.6 mm is left out");
            Assert.AreEqual(2000, vormen[0].get_BoundingBox(null).Max.Z * 304.8, 0.01);
            FamilyElementVisibility v = vormen[1].GetVisibility();
            Assert.IsTrue(v.IsShownInFine && !v.IsShownInMedium && !v.IsShownInCoarse);
        }

        [TestMethod]
        public void DhgZonderVormenOfInEenProjectLuktNiet()
        {
            Document project = RevitBestanden.Project(RevitBestanden.Map());
            var geom = new DhGeGeometrie();
            geom.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(600, 0, 0), new DhGeRichting(0, 400, 0), new DhGeRichting(0, 0, 2000)));
            // Two failing cases: shapes sent to a project document, and a family document given an
            // empty geometry.
            Assert.IsFalse(new ImporteerDhg3Data().ImportFromGeometrie(geom, project, out _), "only a family document takes shapes");
            Assert.IsFalse(new ImporteerDhg3Data().ImportFromGeometrie(new DhGeGeometrie(), Familie(project), out _));
        }

        [TestMethod]
        public void ProfielenGecentreerdGespiegeldEnPerSchaal()
        {
            var model = new DhGe3DModel();
            // Two rectangles, 200 × 100 and 400 × 100, on layer 28 with different scale sets, so
            // two profile entries are expected.
            model.Add(Vlak(200, 100, "28", new DhGeSchaalSet(true)));
            model.Add(Vlak(400, 100, "28", new DhGeSchaalSet(false)));
            var profielen = new converteer(null, "Profiel").GeefProfielPolygonen(model, null, true, true, 0, 0);
            Assert.AreEqual(2, profielen.Count);
            var punten = profielen.SelectMany(p => p.Value).SelectMany(p => p.Cast<DhGeSegment>()).Select(s => s.BeginPunt).ToList();
            // Both profiles are centred on their joint box. x runs 0..400 around 200, giving
            // -200..200, and y runs 0..100 around 50, giving -50..50. Mirroring keeps these
            // symmetric extents.
            Assert.AreEqual(-200, punten.Min(p => p.x), 1e-6, "centred on both profiles, then mirrored");
            Assert.AreEqual(200, punten.Max(p => p.x), 1e-6);
            Assert.AreEqual(-50, punten.Min(p => p.y), 1e-6);
            Assert.ThrowsException<System.InvalidOperationException>(() => new converteer(null, "Profiel").GeefProfielPolygonen(new DhGe3DModel(), null, false, false, 0, 0));
        }

        static DhGeSegment Boog(double van, double tot)
        {
            var bogen = new CurveArray();
            // A unit-radius arc, 1 ft = 304.8 mm, around the origin in the XY plane between the
            // given angles in radians. It must come back as a single segment.
            bogen.Append(Arc.Create(XYZ.Zero, 1, van, tot, XYZ.BasisX, XYZ.BasisY));
            return converteer.MaakDhGePolylijn(bogen, false, out _).Cast<DhGeSegment>().Single();
        }

        [TestMethod]
        public void BoogBlijftDezelfdeBoogOokDoorDeXAs()
        {
            DhGeometrie.DhDll.Opstarten();
            // 30° to 90°: the middle lies at 60°, which is (304.8 × cos 60°, 304.8 × sin 60°) =
            // (152.4, 264.0).
            DhGeSegment kwart = Boog(System.Math.PI / 6, System.Math.PI / 2);
            Assert.AreEqual(152.4, kwart.GeefTussenPunt().x, 0.1);
            Assert.AreEqual(264.0, kwart.GeefTussenPunt().y, 0.1);
            // 270° to 405°: the arc starts at (0, -304.8) and its middle at 337.5° is (281.6,
            // -116.6). It must therefore pass through 0° rather than run back the long way, whose
            // middle would be at 157.5°.
            DhGeSegment doorX = Boog(3 * System.Math.PI / 2, 9 * System.Math.PI / 4);
            Assert.AreEqual(-304.8, doorX.BeginPunt.y, 0.1);
            Assert.AreEqual(281.6, doorX.GeefTussenPunt().x, 0.1, "the arc from 270 to 45 degrees passes the X axis");
            Assert.AreEqual(-116.6, doorX.GeefTussenPunt().y, 0.1);
        }

        [TestMethod]
        public void GatInEenSchuinDakvlakKrijgtDeMatenVanHetModel()
        {
            DhGeometrie.DhDll.Opstarten();
            Document fam = Familie(RevitBestanden.Project(RevitBestanden.Map()));
            var geom = new DhGeGeometrie();
            // The model's box is 1000 × 600 × 600 mm.
            geom.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(1000, 0, 0), new DhGeRichting(0, 600, 0), new DhGeRichting(0, 0, 600)));
            // A plane sloping along X: its second direction rises 600 in Y and 600 in Z.
            var schuin = new DhGeBasisVlakPlat(new DhGeRichting(1000, 0, 0), new DhGeRichting(0, 600, 600), new DhGePunt(0, 0, 0));
            var gat = new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0), new DhGePunt(1000, 800, 0), new DhGePunt(0, 800, 0) });
            geom.Model2D5.Add(new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, new DhGeOppervlak(schuin, gat), new DhGeSchaalSet(true)));
            var c = new converteer(null, "Dakraam") { Bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit { Inhoud = new DhGeInhoud { Container = geom } } };
            // The expected size is the model's 1000 × 600 box, not the hole's 1000 × 800 outline.
            // The result is in feet, hence the factor.
            var afmeting = c.GeefGatAfmeting(fam, 0, 0, 0, false, out _, out _);
            Assert.AreEqual(1000, afmeting.breedte * 304.8, 0.01, "an outline off the horizontal gives the model's box");
            Assert.AreEqual(600, afmeting.hoogte * 304.8, 0.01);
        }

        [TestMethod]
        public void EllipsAlsKoordenDaarnaDeAansluitendeLijn()
        {
            DhGeometrie.DhDll.Opstarten();
            var curves = new CurveArray();
            // A line up to (2,0,0), then half an ellipse with radii 2 and 1 from (2,0,0) over
            // (0,1,0) to (-2,0,0), then a line down; each curve starts where the previous one
            // ends.
            curves.Append(Line.CreateBound(new XYZ(2, -1, 0), new XYZ(2, 0, 0)));
            curves.Append(Ellipse.CreateCurve(XYZ.Zero, 2, 1, XYZ.BasisX, XYZ.BasisY, 0, System.Math.PI));
            curves.Append(Line.CreateBound(new XYZ(-2, 0, 0), new XYZ(-2, -1, 0)));
            var lijn = converteer.MaakDhGePolylijn(curves, false, out bool gelukt);
            Assert.IsTrue(gelukt);
            Assert.AreEqual(3, lijn.Count, "the last line starts where the ellipse's chord ends");
        }

        [TestMethod]
        public void AlternatieveTypeNaamHoudtHetGetalNaDeLetters()
        {
            var c = new converteer(null, "Profiel");
            Assert.AreEqual("HEA200", c.GeefAlternatieveTypeNaam("HEA200"));
            // HEA200 shows that zeros inside or at the end of the number are kept.
            Assert.AreEqual("IPE80", c.GeefAlternatieveTypeNaam("IPE080"), "leading zeros of a number are dropped");
        }

        [TestMethod]
        public void GebouwImportPlaatstVloerEnWandOpHunLaag()
        {
            DhGeometrie.DhDll.Opstarten();
            var host = new RevitHost();
            string pad = Path.Combine(RevitBestanden.Map(), "gebouw.txt");
            // The opened text file describes the project: one level at 0, a floor type and a wall
            // type.
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "vloertype; Vloer; 200 Structure Default", "wandtype; Wand; 300 Structure Beton" });
            Document doc = host.Open(pad);
            var geom = new DhGeGeometrie();
            var vloer = Vlak(6000, 4000, "X 23 vloeren", new DhGeSchaalSet(true));
            vloer.HoogteInfo = new DhGeHoogteInfo(0, 200);
            geom.Model3D.Add(vloer);
            // The wall definition MUUR places one offset band from -150 to 150 mm around its line,
            // 300 mm in all.
            var definitie = new DhGe2DLijnvormigeDefinitie("MUUR");
            definitie.Add(new DhGe2DOffsetPlaatsing("", -150, 150, System.Guid.Empty, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(definitie);
            // A 6000 mm wall on layer "X 21 wanden" from height 0 to 2700 that refers to MUUR by
            // name.
            geom.Model3D.Add(new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(6000, 0, 0)), new DhGeSchaalSet(true)) { Laag = new DhGeLaag("X 21 wanden"), HoogteInfo = new DhGeHoogteInfo(0, 2700) });
            var import = new WCGebouwImport();
            import.ImportVanGeometrie(host.UiApp, geom);
            // The import's error log serves as the failure message, so a missing floor shows its
            // cause.
            Assert.AreEqual(1, new FilteredElementCollector(doc).OfClass(typeof(Floor)).Count(), string.Join("\n", import.ErrorLog));
            Wall wand = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().Single();
            // Only the prefix is fixed; the rest of the type's name is not checked.
            StringAssert.StartsWith(wand.WallType.Name, "21_BCB_");
        }

        [TestMethod]
        public void GebouwImportGeeftElkDeelVanEenGeknikteWandHetWandtype()
        {
            DhGeometrie.DhDll.Opstarten();
            var host = new RevitHost();
            string pad = Path.Combine(RevitBestanden.Map(), "gebouw.txt");
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "vloertype; Vloer; 200 Structure Default", "wandtype; Wand; 300 Structure Beton" });
            Document doc = host.Open(pad);
            var geom = new DhGeGeometrie();
            var definitie = new DhGe2DLijnvormigeDefinitie("MUUR");
            definitie.Add(new DhGe2DOffsetPlaatsing("", -150, 150, System.Guid.Empty, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(definitie);
            // Two segments meeting at (6000,0), each expected to become its own wall.
            var hoek = new DhGePolylijn(new[] { new DhGePunt(0, 0, 0), new DhGePunt(6000, 0, 0), new DhGePunt(6000, 4000, 0) });
            geom.Model3D.Add(new DhGe2DLijnvormigePlaatsing("MUUR", hoek, new DhGeSchaalSet(true)) { Laag = new DhGeLaag("X 21 wanden"), HoogteInfo = new DhGeHoogteInfo(0, 2700) });
            var import = new WCGebouwImport();
            import.ImportVanGeometrie(host.UiApp, geom);
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            Assert.AreEqual(2, wanden.Count, string.Join("\n", import.ErrorLog));
            // Every wall is checked, so a type set only on the last wall made would fail.
            Assert.IsTrue(wanden.All(w => w.WallType.Name.StartsWith("21_BCB_")), "each segment's wall gets the type, not only the last");
        }

        [TestMethod]
        public void GebouwImportVerbindtVloerenMetEenGedeeldeRand()
        {
            DhGeometrie.DhDll.Opstarten();
            var host = new RevitHost();
            string pad = Path.Combine(RevitBestanden.Map(), "gebouw.txt");
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "vloertype; Vloer; 200 Structure Default", "wandtype; Wand; 300 Structure Beton" });
            Document doc = host.Open(pad);
            var geom = new DhGeGeometrie();
            var vierkant = new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(3000, 0, 0), new DhGePunt(3000, 4000, 0), new DhGePunt(0, 4000, 0) });
            // The square spans x 0..3000 and the triangle starts on its right edge, so both
            // outlines hold the edge from (3000,0) to (3000,4000).
            var driehoek = new DhGePolygoon(new[] { new DhGePunt(3000, 0, 0), new DhGePunt(6000, 2000, 0), new DhGePunt(3000, 4000, 0) });
            foreach (DhGePolygoon p in new[] { vierkant, driehoek })
                geom.Model3D.Add(new DhGe2DElement(new DhGeOppervlak(p), new DhGeSchaalSet(true)) { Laag = new DhGeLaag("X 23 vloeren"), HoogteInfo = new DhGeHoogteInfo(0, 200) });
            var import = new WCGebouwImport();
            import.ImportVanGeometrie(host.UiApp, geom);
            var vloeren = new FilteredElementCollector(doc).OfClass(typeof(Floor)).ToList();
            Assert.AreEqual(2, vloeren.Count, string.Join("\n", import.ErrorLog));
            Assert.IsTrue(JoinGeometryUtils.AreElementsJoined(doc, vloeren[0], vloeren[1]), "the floors share the edge x = 3000 and are joined");
        }
    }
}
