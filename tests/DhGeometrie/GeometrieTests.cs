/*
 * These tests check the geometry library against small figures with areas, lengths and points that
 * can be worked out by hand. They cover polygons, polylines, surfaces and solids, boolean
 * operations, transformations, binary, compact and XML serialization, and 2D models with element
 * relations, parametrisation and heights. Veelhoek builds each flat polygon in the z = 0 plane
 * from a list of x,y pairs. Start calls DhGeometrie.DhDll.Opstarten once before any test runs.
 * ZonderEngineLegeDriehoeken switches the global RDFEngine.EngineWrapper.Gebruiken flag off and
 * sets it back in a finally block, so later solid tests still use the engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DhGeometrie;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhGeometrieTests
{
    [TestClass]
    public class GeometrieTests
    {
        static DhGePolygoon Veelhoek(params double[] xy)
        {
            // Values are read in pairs with integer division: (0, 0, 4, 0) gives (0,0,0) and
            // (4,0,0), and an odd last value is ignored.
            return new DhGePolygoon(Enumerable.Range(0, xy.Length / 2).Select(i => new DhGePunt(xy[2 * i], xy[2 * i + 1], 0)));
        }

        [ClassInitialize]
        public static void Start(TestContext c) { DhGeometrie.DhDll.Opstarten(); }

        [TestMethod]
        public void OppervlakteTekenrichtingEnZwaartepunt()
        {
            // An L shape: a 4×1 bottom strip (4) plus a 1×2 upright (2) gives area 6. The points
            // run counterclockwise, so Tekenrichting is 1.
            DhGePolygoon L = Veelhoek(0, 0, 4, 0, 4, 1, 1, 1, 1, 3, 0, 3);
            Assert.AreEqual(6, L.Oppervlakte(), 1e-9);
            Assert.AreEqual(1, L.Tekenrichting());
            L.DraaiOm();
            Assert.AreEqual(-1, L.Tekenrichting());
            // Reversing flips the direction to -1 but the area stays positive.
            Assert.AreEqual(6, L.Oppervlakte(), 1e-9);
            // A 4×2 rectangle has its centroid at (2, 1).
            DhGePunt Z = Veelhoek(0, 0, 4, 0, 4, 2, 0, 2).GeefZwaartePunt();
            Assert.AreEqual(2, Z.x, 1e-9);
            Assert.AreEqual(1, Z.y, 1e-9);
            // Collinear points span no plane: no area, no direction, no centroid.
            DhGePolygoon Lijn = Veelhoek(0, 0, 1, 0, 2, 0);
            Assert.IsNull(Lijn.GeefBasisVlak());
            Assert.AreEqual(0, Lijn.Oppervlakte());
            Assert.AreEqual(0, Lijn.Tekenrichting());
            Assert.IsNull(Lijn.GeefZwaartePunt());
        }

        [TestMethod]
        public void CirkelUitBogen()
        {
            // A circle around (1,1) with radius 2 in the XY plane is built as two arc segments
            // (type 2). Its length is 2πr = 4π and its area πr² = 4π.
            var Cirkel = new DhGePolygoon(new DhGePunt(1, 1, 0), 2, DhGeRichting.ZAs());
            Assert.AreEqual(2, Cirkel.Count);
            Assert.IsTrue(Cirkel.IsGesloten());
            CollectionAssert.AreEqual(new[] { 2, 2 }, Cirkel.GeefSegmentTypes());
            Assert.AreEqual(4 * Math.PI, Cirkel.Lengte(), 1e-6);
            Assert.AreEqual(4 * Math.PI, Cirkel.Oppervlakte(), 1e-6);
            // (2.9, 1) is 1.9 from the centre, which is inside. (2.5, 2.5) is √(1.5² + 1.5²) ≈
            // 2.12 from it, which is outside.
            Assert.IsTrue(Cirkel.PuntIn(new DhGePunt(2.9, 1, 0)));
            Assert.IsFalse(Cirkel.PuntIn(new DhGePunt(2.5, 2.5, 0)));
        }

        [TestMethod]
        public void LiggingVanPunten()
        {
            // A concave U: the notch between the legs is outside.
            DhGePolygoon U = Veelhoek(0, 0, 3, 0, 3, 3, 2, 3, 2, 1, 1, 1, 1, 3, 0, 3);
            Assert.IsTrue(U.PuntIn(new DhGePunt(0.5, 2, 0)));
            Assert.IsFalse(U.PuntIn(new DhGePunt(1.5, 2, 0)));
            // -1 means the point lies on no edge.
            Assert.AreEqual(-1, U.PuntOp(new DhGePunt(1.5, 2, 0)));
            // (1.5, 1) lies on the edge from (2,1) to (1,1), the fifth segment, index 4.
            Assert.AreEqual(4, U.PuntOp(new DhGePunt(1.5, 1, 0)));
            // A point off the polygon's plane (z = 1) is not inside.
            Assert.IsFalse(U.PuntIn(new DhGePunt(0.5, 2, 1)));
        }

        [TestMethod]
        public void DoorsnedeVerenigingEnVerschil()
        {
            // A is 4×3 (12) and B is 4×4 from (2,1) (16). They overlap on x 2..4 and y 1..3, which
            // is 2×2 = 4, so the union is 12 + 16 − 4 = 24 and A minus B is 12 − 4 = 8.
            DhGePolygoon A = Veelhoek(0, 0, 4, 0, 4, 3, 0, 3), B = Veelhoek(2, 1, 6, 1, 6, 5, 2, 5);
            A.SnijEnSplits(B);
            B.SnijEnSplits(A);
            // Splitting inserts the crossings (4,1) and (2,3) into A: 4 + 2 = 6 points.
            Assert.AreEqual(6, A.Count);
            Assert.AreEqual(4, A.GeefDoorsnede(B).Sum(p => p.Oppervlakte()), 1e-9);
            DhGePolygonen Gaten = new DhGePolygonen();
            DhGePolygonen Samen = A.GeefVereniging(B, Gaten);
            Assert.AreEqual(1, Samen.Count);
            Assert.AreEqual(24, Samen[0].Oppervlakte(), 1e-9);
            Assert.AreEqual(0, Gaten.Count);
            Assert.AreEqual(8, A.GeefVerschil(B, new DhGePolygonen()).Sum(p => p.Oppervlakte()), 1e-9);
            Assert.IsTrue(A.OverlaptMet(B));
            Assert.IsFalse(A.IsIngeslotenDoor(B, true));
        }

        [TestMethod]
        public void OntleedSplitstDeGedeeldeRandInElkaarsHoekpunten()
        {
            // one rectangle twice, once with a corner on an edge (a room's side face on a wall): the overlap is all of it
            var A = new DhGeOppervlak(Veelhoek(0, 0, 0, -3, 4, -3, 4, 0, 1, 0));
            var B = new DhGeOppervlak(Veelhoek(0, 0, 4, 0, 4, -3, 0, -3));
            var Overlap = new DhGeOppervlakken();
            A.Ontleed(B, Overlap, new DhGeOppervlakken(), new DhGeOppervlakken());
            Assert.AreEqual(12, Overlap.Sum(o => o.Oppervlakte()), 1e-9);
            // The whole area went to the overlap, leaving both surfaces empty.
            Assert.IsTrue(A.Empty && B.Empty);
        }

        [TestMethod]
        public void VerschilMetIngeslotenPolygoonGeeftGat()
        {
            // The 2×2 square lies well inside the 10×10 one, touching no edge.
            DhGePolygoon Buiten = Veelhoek(0, 0, 10, 0, 10, 10, 0, 10), Binnen = Veelhoek(2, 2, 4, 2, 4, 4, 2, 4);
            Assert.IsTrue(Binnen.IsIngeslotenDoor(Buiten, false));
            Assert.IsTrue(Buiten.SluitIn(Binnen, false));
            // A corner on the other's edge is touching: allowed only when asked for.
            DhGePolygoon Hoek = Veelhoek(0, 5, 3, 4, 3, 6);
            Assert.IsFalse(Hoek.IsIngeslotenDoor(Buiten, false));
            Assert.IsTrue(Hoek.IsIngeslotenDoor(Buiten, true));
            DhGePolygonen Gaten = new DhGePolygonen();
            DhGePolygonen Rest = Buiten.GeefVerschil(Binnen, Gaten);
            // The difference comes back as the unchanged outer contour (100) plus the inner square
            // as a hole (4), not as one net polygon.
            Assert.AreEqual(1, Rest.Count);
            Assert.AreEqual(100, Rest[0].Oppervlakte(), 1e-9);
            Assert.AreEqual(1, Gaten.Count);
            Assert.AreEqual(4, Gaten[0].Oppervlakte(), 1e-9);
            // A surface places the hole and loses its area.
            var Vlak = new DhGeOppervlak(Buiten);
            Vlak.PlaatsGaten(new DhGePolygonen { Binnen });
            // On a surface the hole is subtracted: 100 − 4 = 96, and (3,3) inside the hole is not
            // on the surface.
            Assert.AreEqual(96, Vlak.Oppervlakte(), 1e-9);
            Assert.IsFalse(Vlak.PuntOp(new DhGePunt(3, 3, 0)));
            Assert.IsTrue(Vlak.PuntOp(new DhGePunt(1, 1, 0)));
        }

        [TestMethod]
        public void OpenEnGeslotenPolylijn()
        {
            var Lijn = new DhGePolylijn(new[] { new DhGePunt(0, 0, 0), new DhGePunt(3, 0, 0), new DhGePunt(3, 4, 0) });
            Assert.IsFalse(Lijn.IsGesloten());
            // 3 along x plus 4 along y gives 7. The point at distance 5 is 3 along the first
            // segment and 2 up the second: (3,2).
            Assert.AreEqual(7, Lijn.Lengte(), 1e-9);
            Assert.IsTrue(new DhGePunt(3, 2, 0).Equals(Lijn.GeefPunt(5)));
            Assert.AreEqual(5, Lijn.Lengte(new DhGePunt(3, 2, 0)), 1e-9);
            DhGePolylijn Staart = Lijn.Splits(new DhGePunt(1, 0, 0));
            // Splitting at (1,0) keeps 1 in Lijn and moves the remaining 2 + 4 = 6 into the
            // returned tail.
            Assert.AreEqual(1, Lijn.Lengte(), 1e-9);
            Assert.AreEqual(6, Staart.Lengte(), 1e-9);
            // Splitting at the end point leaves no tail and returns null.
            Assert.IsNull(Staart.Splits(Staart.GeefEindPunt()));
            Lijn.Add(Staart);
            Lijn.Sluit();
            Assert.IsTrue(Lijn.IsGesloten());
            Assert.AreEqual(4, Lijn.Count);
            // The closed line is (0,0)-(1,0), (1,0)-(3,0), (3,0)-(3,4) and the closing
            // (3,4)-(0,0): 1 + 2 + 4 + 5 = 12 over 4 segments.
            Assert.AreEqual(12, Lijn.Lengte(), 1e-9);
            // The defining points belong to the line: moving one moves both segments that share it.
            Lijn.PolylijnPunten[2] = new DhGePunt(3, 0, 1);
            Assert.IsTrue(Lijn[1].EindPunt.Equals(new DhGePunt(3, 0, 1)));
            Assert.IsTrue(Lijn[2].BeginPunt.Equals(new DhGePunt(3, 0, 1)));
            Lijn.DraaiOm();
            Assert.IsTrue(Lijn.GeefStartPunt().Equals(new DhGePunt(0, 0, 0)));
            // Reversing the closed loop keeps the start at (0,0,0), and the closing segment now
            // comes first, ending at (3,4,0).
            Assert.IsTrue(Lijn[0].EindPunt.Equals(new DhGePunt(3, 4, 0)));
        }

        [TestMethod]
        public void LegeInvoer()
        {
            var Leeg = new DhGePolygoon();
            Assert.AreEqual(0, Leeg.Count);
            Assert.IsFalse(Leeg.IsGesloten());
            Assert.IsNull(Leeg.GeefStartPunt());
            Assert.AreEqual(0, Leeg.Lengte());
            Assert.AreEqual(0, Leeg.Oppervlakte());
            // An empty figure has an empty bounding box rather than one at the origin.
            Assert.IsTrue(Leeg.BoundingBox.Empty);
            Assert.AreEqual(0, new DhGePolylijnen { Leeg }.Sum(p => p.Count));
            Assert.IsTrue(new DhGe3DModel().BoundingBox.Empty);
            Assert.AreEqual(0, new DhGePolylijn(new DhGePunt[0]).Count);
        }

        [TestMethod]
        public void ZonderEngineLegeDriehoeken()
        {
            // The engine is switched off globally; finally restores it even when an assertion
            // fails.
            RDFEngine.EngineWrapper.Gebruiken = false;
            try
            {
                var Massief = new DhGeMassiefElement { Vorm = new DhGeBox(2, 3, 4) };
                Massief.GeefVertices(out float[] Hoekpunten, out int[] Indices);
                // Without the engine a solid gives no vertices and no indices, not an exception.
                Assert.AreEqual(0, Hoekpunten.Length);
                Assert.AreEqual(0, Indices.Length);
            }
            finally { RDFEngine.EngineWrapper.Gebruiken = true; }
        }

        [TestMethod]
        public void OffsetEnOpschonen()
        {
            DhGePolygoon Vierkant = Veelhoek(0, 0, 2, 0, 2, 2, 0, 2);
            // For this counterclockwise 2×2 square, offset −1 moves each side out by 1: (2 + 2)² =
            // 16.
            DhGePolylijn Groter = Vierkant.MaakOffset(DhGeRichting.ZAs(), -1);
            Assert.AreEqual(16, new DhGePolygoon(Groter).Oppervlakte(), 1e-9);
            // (1,0) lies on the line between its neighbours and (2,2) is repeated; Opschonen
            // removes both and returns true, leaving 4 points.
            DhGePolygoon Dubbel = Veelhoek(0, 0, 1, 0, 2, 0, 2, 2, 2, 2, 0, 2);
            Assert.IsTrue(Dubbel.Opschonen());
            Assert.AreEqual(4, Dubbel.Count);
            // A line of two equal points gives false.
            Assert.IsFalse(new DhGePolylijn(new DhGePunt(1, 1, 1), new DhGePunt(1, 1, 1)).Opschonen());
        }

        [TestMethod]
        public void TransformatieBehoudtOppervlakte()
        {
            DhGePolygoon A = Veelhoek(1, 0, 3, 0, 3, 1, 1, 1);
            var T = new DhGeTransformatie();
            // A 90° turn about the origin maps (1,0) to (0,1) and (3,1) to (−1,3); the centroid
            // (2, 0.5) goes to (−0.5, 2).
            T.RoteerZ(Math.PI / 2);
            A.Transformeer(T);
            Assert.AreEqual(2, A.Oppervlakte(), 1e-9);
            Assert.IsTrue(new DhGePunt(-0.5, 2, 0).Equals(A.GeefZwaartePunt()));
            var S = new DhGeTransformatie();
            S.Schaal(3);
            A.Transformeer(S);
            // Scaling by 3 multiplies the area by 3² = 9: 2 × 9 = 18.
            Assert.AreEqual(18, A.Oppervlakte(), 1e-9);
        }

        [TestMethod]
        public void SpiegelInEenSchuinVlak()
        {
            // the plane x + z = 0: a point on its normal goes to the other side, a point in the plane stays
            var T = new DhGeTransformatie();
            T.Spiegel(new DhGeRichting(1, 0, 1));
            // Reflection is p − 2(p·n)/(n·n)·n: for (1,0,1) that is (1,0,1) − 2·(2/2)·(1,0,1) =
            // (−1,0,−1). For (1,2,−1), p·n = 0, so it stays put.
            Assert.IsTrue(new DhGePunt(-1, 0, -1).Equals(T * new DhGePunt(1, 0, 1)));
            Assert.IsTrue(new DhGePunt(1, 2, -1).Equals(T * new DhGePunt(1, 2, -1)));
        }

        [TestMethod]
        public void AfkappenVanVlakEnVolume()
        {
            DhGePolygonen Delen = Veelhoek(0, 0, 4, 0, 4, 3, 0, 3).KapAf(new DhGeBasisVlakPlat(DhGeRichting.XAs(), new DhGePunt(1, 0, 0)));
            // The plane x = 1 with normal +X keeps the part on the side away from the normal: a
            // 1×3 strip of area 3.
            Assert.AreEqual(1, Delen.Count);
            Assert.AreEqual(3, Delen[0].Oppervlakte(), 1e-9);
            var Blok = new DhGe3DElement(new DhGePunt(), new DhGeRichting(2, 0, 0), new DhGeRichting(0, 3, 0), new DhGeRichting(0, 0, 4));
            Assert.IsTrue(Blok.Buitenkant.PuntIn(new DhGePunt(1, 1, 1)));
            Assert.IsFalse(Blok.Buitenkant.PuntIn(new DhGePunt(1, 1, 5)));
            // Cutting the 2×3×4 block at z = 1 with normal +Z keeps a 2×3×1 block below.
            DhGeElementen Stukken = Blok.KapAf(new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, 1)));
            Assert.AreEqual(1, Stukken.Count);
            DhGePolyvlak Rest = ((DhGe3DElement)Stukken[0]).Buitenkant;
            Assert.AreEqual(6, Rest.Oppervlakken.Count);
            // Its six faces total 2(2·3 + 2·1 + 3·1) = 22, and its top is at z = 1.
            Assert.AreEqual(2 * (6 + 2 + 3), Rest.Oppervlakken.Sum(o => o.Oppervlakte()), 1e-9);
            Assert.AreEqual(1, Rest.BoundingBox.ZMax, 1e-9);
            // A plane below the block leaves nothing.
            Assert.AreEqual(0, Blok.KapAf(new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, -1))).Count);
        }

        [TestMethod]
        public void PolylijnBinairXmlEnCompactTerug()
        {
            var Lijn = new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(2, 0, 0));
            // An arc from (2,0) to (2,2) around (2,1) has radius 1, half a circle, length π; with
            // the straight 2 the total is 2 + π.
            Lijn.AddBoog(new DhGePunt(2, 2, 0), new DhGePunt(2, 1, 0), DhGeRichting.ZAs());
            Lijn.ZetZichtbaarheid(0, false);
            var Ms = new MemoryStream();
            Lijn.Write(new BinaryWriter(Ms));
            // Both forms go into one stream one after the other, so they must be read back in the
            // same order, binary first.
            Lijn.WriteCompact(new BinaryWriter(Ms));
            Ms.Position = 0;
            var Bin = new DhGePolylijn();
            Bin.Read(new BinaryReader(Ms));
            var Compact = new DhGePolylijn();
            Compact.ReadCompact(new BinaryReader(Ms));
            var Doc = new XmlDocument();
            Lijn.XmlWrite(Doc);
            var Xml = new DhGePolylijn();
            Xml.XmlRead(Doc.DocumentElement);
            foreach (DhGePolylijn Terug in new[] { Bin, Compact, Xml })
            {
                Assert.IsTrue(Lijn.GeometrieEquals(Terug, new DhResultaten()));
                Assert.IsInstanceOfType(Terug[1], typeof(DhGeBoogSegment));
                Assert.IsFalse(Terug.GeefZichtbaarheid(0));
                Assert.AreEqual(2 + Math.PI, Terug.Lengte(), 1e-6);
            }
            // A four-byte stream that is not a written polyline; Read throws DhException instead
            // of returning a partial line.
            var Fout = new MemoryStream(new byte[] { 7, 0, 0, 0 });
            Assert.ThrowsException<DhException>(() => new DhGePolylijn().Read(new BinaryReader(Fout)));
        }

        [TestMethod]
        public void GeometrieDocumentTerug()
        {
            var Geo = new DhGeGeometrie();
            var Snede = new DhGe2DModel(SnedeType.BovenAanzicht);
            Snede.Add(new DhGe2DElement(new DhGeOppervlak(Veelhoek(0, 0, 4, 0, 4, 3, 0, 3))));
            Snede.Add(new DhGe1DElement(new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(5, 5, 0))));
            Geo.Snedes.Add(Snede);
            Geo.Model3D.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 1, 0), new DhGeRichting(0, 0, 1)));
            Geo.Parameters.Add(new DhGeParameter("breedte", eItemWaardeType.DhDouble, 2.5));
            // The extension chooses the file format; each extension is saved and read back
            // separately.
            foreach (string Ext in new[] { ".dhg", ".xml" })
            {
                string Bestand = Path.Combine(Path.GetTempPath(), "dhgeo" + Guid.NewGuid().ToString("N") + Ext);
                var Doc = new DhGeDocument();
                Doc.ForceerBestandsNaam(Bestand);
                Doc.Inhoud = new DhGeInhoud { Container = Geo };
                Assert.IsTrue(Doc.Opslaan().Resultaat);
                var Terug = new DhGeDocument();
                Terug.ForceerBestandsNaam(Bestand);
                Assert.IsTrue(Terug.Lezen().Resultaat);
                DhGeGeometrie G = ((DhGeInhoud)Terug.Inhoud).Container;
                Assert.IsTrue(Geo.GeometrieEquals(G, new DhResultaten()), Ext);
                // The 4×3 surface reads back with area 12.
                Assert.AreEqual(12, ((DhGe2DElement)G.Snedes[0][0]).Oppervlak.Oppervlakte(), 1e-9);
                Assert.AreEqual(2.5, (double)G.Parameters["breedte"].Waarde);
                File.Delete(Bestand);
            }
        }

        [TestMethod]
        public void ParametriserenVanModel()
        {
            var Model = new DhGe2DModel(SnedeType.BovenAanzicht);
            Model.Add(new DhGe2DElement(new DhGeOppervlak(Veelhoek(0, 0, 4, 0, 4, 1, 0, 1)), new DhGeSchaalSet(true)));
            Model.Add(new DhGeParameterSchaalPunt(new DhGePunt(), new DhGeSchaalSet(true)) { XFormule = "breedte", XBereik = 4 });
            var Parameters = new DhGeParameters();
            // The value is given as the string "2.5" and the formula "breedte" still evaluates it.
            Parameters.Add(new DhGeParameter("breedte", eItemWaardeType.DhString, "2.5"));
            var Res = new DhResultaat();
            DhGe2DModel Nieuw = Model.Parametriseer(Parameters, Res);
            Assert.IsTrue(Res.Resultaat, Res.Melding);
            Assert.AreEqual(1, Nieuw.Count);
            // The 4×1 rectangle, area 4, comes out of Parametriseer with area 10.
            Assert.AreEqual(10, ((DhGe2DElement)Nieuw[0]).Oppervlak.Oppervlakte(), 1e-9);
            // Without a value for the formula's variable the motor cannot evaluate.
            Assert.IsNull(Model.Parametriseer(new DhGeParameters(), Res));
            // Res is reused, so it now holds the second call's failure.
            Assert.IsFalse(Res.Resultaat);
        }

        [TestMethod]
        public void SolideViaEngineTerug()
        {
            var Massief = new DhGeMassiefElement { Vorm = new DhGeBox(2, 3, 4) };
            var Model = new DhGe3DModel { Massief };
            var Ms = new MemoryStream();
            Model.Write(new BinaryWriter(Ms));
            Ms.Position = 0;
            var Terug = new DhGe3DModel();
            Terug.Read(new BinaryReader(Ms));
            Assert.IsTrue(Model.GeometrieEquals(Terug, new DhResultaten()));
            // After reading, the solid's shape is a primitives collection with the box as its
            // first item.
            var Box = (DhGeBox)((DhGePrimitivesCollection)((DhGeMassiefElement)Terug[0]).Vorm)[0];
            Assert.AreEqual(3, Box.Width, 1e-9);
            // The box's second and third constructor values read back as Width 3 and Height 4.
            Assert.AreEqual(4, Box.Height, 1e-9);
        }

        [TestMethod]
        public void MurenMetHoekoplossingWordenVerstekt()
        {
            var Geo = new DhGeGeometrie();
            var Def = new DhGe2DLijnvormigeDefinitie("MUUR") { HeeftHoekoplossingen = true };
            // The offset runs from −50 to 50, a wall 100 thick.
            Def.Add(new DhGe2DOffsetPlaatsing("", -50, 50, Guid.Empty, new DhGeSchaalSet(true)));
            Geo.ModelDefinities.Add(Def);
            var Snede = new DhGe2DModel(SnedeType.BovenAanzicht);
            Geo.Snedes.Add(Snede);
            foreach (var Lijn in new[] { new[] { 0.0, 0, 1000, 0 }, new[] { 1000.0, 0, 1000, 800 } })
                Snede.Add(new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(new DhGePunt(Lijn[0], Lijn[1], 0), new DhGePunt(Lijn[2], Lijn[3], 0)), new DhGeSchaalSet(true))
                { HoogteInfo = new DhGeHoogteInfo(0, 2600) });
            // Two walls of the same definition meeting at (1000,0) give one equal-ranking line
            // junction.
            Assert.IsInstanceOfType(Snede.BepaalElementRelaties().Single(), typeof(DhGeElementRelatieLijnAansluitingGelijkwaardig));
            var Vlakken = Snede.GeefAfbeeldModel().OfType<DhGe2DElement>().ToList();
            // With a mitre each wall keeps length × thickness. For the first wall that is (1050
            // outer + 950 inner) / 2 × 100 = 100000; for the second, (850 + 750) / 2 × 100 =
            // 80000.
            CollectionAssert.AreEqual(new[] { 100000.0, 80000.0 }, Vlakken.Select(v => Math.Round(v.Oppervlak.Oppervlakte(), 6)).ToArray());
            // (1049, −49) lies past x = 1000 and is covered only by the mitre's extension of the
            // first wall.
            Assert.IsTrue(Vlakken[0].Oppervlak.PuntOp(new DhGePunt(1049, -49, 0)));
            // Another thickness is another wall type: no corner solution.
            Snede[1] = new DhGe2DLijnvormigePlaatsing("ANDERS", ((DhGe2DLijnvormigePlaatsing)Snede[1]).Polylijn, new DhGeSchaalSet(true));
            // "ANDERS" has no definition in the geometry, so no relation is found.
            Assert.AreEqual(0, Snede.BepaalElementRelaties().Count);
        }

        [TestMethod]
        public void ElementenInfoEnModelplaatsingen()
        {
            var Model = new DhGe2DModel(SnedeType.VoorAanzicht);
            Model.ZetAfbeeldPunt(new DhGePunt(100, 50, 0));
            // Copy keeps the display point.
            Assert.IsTrue(new DhGePunt(100, 50, 0).Equals(((DhGe2DModel)Model.Copy()).GeefAfbeeldPunt()));
            Model.ZetAfbeeldPunt(null);
            Assert.IsNull(Model.GeefAfbeeldPunt());
            Model.Add(new DhGeModelPlaatsing("KOZ01"));
            Model.Add(new DhGeModelPlaatsing("KOZ02"));
            Model.Add(new DhGeModelPlaatsing("DEUR1"));
            // The wildcard "KOZ*" matches both KOZ placements and not DEUR1.
            Assert.AreEqual(2, Model.GeefModelPlaatsingenMetCode("KOZ*", "", "").Count);
            var Codes = new System.Collections.Generic.Dictionary<string, string>();
            Model.GeefAlleBenodigdeCodes(Codes);
            Assert.AreEqual(3, Codes.Count);
            // The lowercase "koz01" still removes KOZ01: the count drops from 3 to 2.
            Model.VerwijderModelPlaatsingen("koz01", "", "");
            Assert.AreEqual(2, Model.Count);
            // Without a container there are no definitions, so no element relations.
            Assert.AreEqual(0, Model.BepaalElementRelaties().Count);
        }

        [TestMethod]
        public void LijnvormigePlaatsingAlsOppervlakLigtOpHetOppervlak()
        {
            var Plaatsing = new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(10, 0, 0)), new DhGeSchaalSet(true));
            Plaatsing.Transformeer(new DhGeTransformatie(new DhGePunt(100, 0, 0)));
            var Nieuw = (DhGe2DLijnvormigePlaatsing)Plaatsing.PlaatsAlsOppervlak(new DhGeOppervlak(Veelhoek(0, 0, 4, 0, 4, 3, 0, 3)));
            // The translation by 100 does not carry over; the new line starts at the surface's
            // corner (0,0,0).
            Assert.IsTrue(new DhGePunt(0, 0, 0).Equals(Nieuw.GlobalePolylijn.GeefStartPunt()));
            // Distance 7 along the contour is 4 along the bottom and 3 up the right side: (4,3).
            Assert.IsTrue(new DhGePunt(4, 3, 0).Equals(Nieuw.GlobalePolylijn.GeefPunt(7)));
        }

        [TestMethod]
        public void EenEnkelSnedevlakBedektDeLijnErachter()
        {
            var Model = new DhGe2DModel(SnedeType.BovenAanzicht);
            var Lijn = new DhGe1DElement(new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(10, 0, 0)), new DhGeSchaalSet(true));
            Lijn.AfbeeldInfo = new DhGeAfbeeldInfo { Kijkwijze = KijkwijzeType.Aanzicht };
            Model.Add(Lijn);
            Model.Add(new DhGe2DElement(new DhGeOppervlak(Veelhoek(2, -1, 4, -1, 4, 1, 2, 1)), new DhGeSchaalSet(true)));
            DhGe2DModel Onbedekt = Model.GeefOnBedektModel();
            // The 10-long line loses the part under the surface, x 2..4, leaving 10 − 2 = 8.
            Assert.AreEqual(8, Onbedekt.OfType<DhGe1DElement>().Sum(e => e.Polylijn.Lengte()), 1e-6);
        }

        [TestMethod]
        public void AfbeeldstijlMet3DStempelXmlTerug()
        {
            var Stijl = new DhGeAfbeeldstijlDefinitie { Stempel3D = new DhGeAfbeeldStempel3D { BestandsNaam = "baksteen.jpg" } };
            var Doc = new XmlDocument();
            Stijl.XmlWrite(Doc);
            var Terug = new DhGeAfbeeldstijlDefinitie();
            Terug.XmlRead(Doc.DocumentElement);
            Assert.IsNotNull(Terug.Stempel3D);
            // The file name of the 3D stamp survives the XML round trip.
            Assert.AreEqual("baksteen.jpg", Terug.Stempel3D.BestandsNaam);
        }

        [TestMethod]
        public void TweeMurenDieEenLusSluitenWordenInBeideHoekenVerstekt()
        {
            var Geo = new DhGeGeometrie();
            var Def = new DhGe2DLijnvormigeDefinitie("MUUR") { HeeftHoekoplossingen = true };
            Def.Add(new DhGe2DOffsetPlaatsing("", -50, 50, Guid.Empty, new DhGeSchaalSet(true)));
            Geo.ModelDefinities.Add(Def);
            var Snede = new DhGe2DModel(SnedeType.BovenAanzicht);
            Geo.Snedes.Add(Snede);
            // The first wall ends where the second starts, and the second ends where the first starts.
            foreach (var Lijn in new[] { new[] { 0.0, 0, 1000, 0, 1000, 800 }, new[] { 1000.0, 800, 0, 800, 0, 0 } })
                Snede.Add(new DhGe2DLijnvormigePlaatsing("MUUR", new DhGePolylijn(Enumerable.Range(0, 3).Select(i => new DhGePunt(Lijn[2 * i], Lijn[2 * i + 1], 0))), new DhGeSchaalSet(true))
                { HoogteInfo = new DhGeHoogteInfo(0, 2600) });
            // Two walls that close a 1000×800 loop give one relation, not one per corner.
            var Relatie = (DhGeElementRelatieLijnAansluitingGelijkwaardig)Snede.BepaalElementRelaties().Single();
            Relatie.Verwerk(Geo);
            // Only the second wall's operations are checked after Verwerk.
            var Afschuiningen = Snede[1].Operaties.OfType<DhGeElementOperatieLijnAfschuinen>().ToList();
            // The second wall meets the first wall's start with its end, and its end with its start.
            CollectionAssert.AreEqual(new[] { false, true }, Afschuiningen.Select(o => o.IsBegin).ToArray());
            // Each bevel direction has a squared length above the angle tolerance, so neither one
            // is degenerate.
            Assert.IsTrue(Afschuiningen.All(o => o.AfschuinRichting.Lengte2() > DhGeRichting.HoekTolerantie2));
        }

        [TestMethod]
        public void DoorsnedeVanVariabeleHoogteMetNeerwaartseHoogte()
        {
            // From 12 down by 10 covers 2..12; a variable height from 5 up shares 5..12 with it.
            DhGeHoogteInfo Doorsnede = new DhGeHoogteInfo(5).GeefDoorsnede(new DhGeHoogteInfo(12, -10));
            Assert.AreEqual(12, Doorsnede.ReferentieHoogte, 1e-9);
            // The shared range runs from 12 down to 5: reference 12, height 5 − 12 = −7.
            Assert.AreEqual(-7, Doorsnede.ElementHoogte, 1e-9);
            // Starting below the range shares all of it.
            Assert.AreEqual(-10, new DhGeHoogteInfo(0).GeefDoorsnede(new DhGeHoogteInfo(12, -10)).ElementHoogte, 1e-9);
        }

        [TestMethod]
        public void ExtrusieVanMassiefElementLaatDeVormVanHetOrigineel()
        {
            var Massief = new DhGeMassiefElement { Vorm = new DhGeExtrudedPolygon(Veelhoek(0, 0, 4, 0, 4, 3, 0, 3), 100) };
            // Extrusion 0..500 gives one new solid.
            var Nieuw = (DhGeMassiefElement)Massief.MaakExtrusie(0, 500).Single();
            var Extrusies = new System.Collections.Generic.List<DhGeExtrudedPolygon>();
            DhGeMassiefElement.VerzamelExtrusies(Nieuw.Vorm, ref Extrusies);
            Assert.AreEqual(500, Extrusies.Single().ExtrusionLength, 1e-9);
            Extrusies.Clear();
            DhGeMassiefElement.VerzamelExtrusies(Massief.Vorm, ref Extrusies);
            // The original's shape still has its extrusion of 100, so MaakExtrusie did not change
            // it.
            Assert.AreEqual(100, Extrusies.Single().ExtrusionLength, 1e-9);
        }

        [TestMethod]
        public void AfschuinenEnOptillenHangenAfVanHetElementInDeOpening()
        {
            var Opening = new DhGe2DVlakvormigePlaatsing("DAK", new DhGeOppervlak(Veelhoek(0, 0, 10, 0, 10, 10, 0, 10)), new DhGeSchaalSet(true))
            { HoogteInfo = new DhGeHoogteInfo(0, 100), HellingInfo = new DhGeHellingInfo(30) };
            var Element = new DhGe2DElement(new DhGeOppervlak(Veelhoek(2, 2, 4, 2, 4, 4, 2, 4)), new DhGeSchaalSet(true))
            { HoogteInfo = new DhGeHoogteInfo(0, 100), AfschuinStatus = AfschuinStatusType.BovenkantAfschuinen, OptilStatus = OptilStatusType.Optillen };
            // The relation does not depend on the order of the two elements.
            Assert.IsInstanceOfType(DhGeElementRelatieAfschuinen.Detecteer(Element, Opening, null), typeof(DhGeElementRelatieAfschuinen));
            Assert.IsInstanceOfType(DhGeElementRelatieAfschuinen.Detecteer(Opening, Element, null), typeof(DhGeElementRelatieAfschuinen));
            Assert.IsInstanceOfType(DhGeElementRelatieOptillen.Detecteer(Element, Opening, null), typeof(DhGeElementRelatieOptillen));
            Assert.IsInstanceOfType(DhGeElementRelatieOptillen.Detecteer(Opening, Element, null), typeof(DhGeElementRelatieOptillen));
        }

        [TestMethod]
        public void GelijkPuntWordtInHashSetGevonden()
        {
            var Punten = new System.Collections.Generic.HashSet<DhGePunt> { new DhGePunt(1000, 2000, 0) };
            // Points with equal coordinates that are separate objects hash the same, so Contains
            // finds them.
            Assert.IsTrue(Punten.Contains(new DhGePunt(1000, 2000, 0)));
        }

        [TestMethod]
        public void SetMetHoogsteBitTerugEnGelijkeHash()
        {
            // 32 bits, all set, including the highest.
            var Set = new DhGeSet(32, true);
            var Ms = new MemoryStream();
            Set.Write(new BinaryWriter(Ms));
            Ms.Position = 0;
            var Terug = new DhGeSet(32, false);
            Terug.Read(new BinaryReader(Ms));
            Assert.IsTrue(Terug.AllTrue);
            // Reading into a set made with all bits false still gives AllTrue and the same hash as
            // the original.
            Assert.AreEqual(Set.GetHashCode(), Terug.GetHashCode());
        }
    }
}
