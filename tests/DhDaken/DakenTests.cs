/*
 * Tests roof construction from 2D line geometry or from roof faces in XML. Gutter and ridge
 * polylines, typed by a text value, are read into a roof object, turned into a base surface and
 * calculated into upper roof faces, hip lines and ridge heights. Options such as overhang, pitch
 * and maximum ridge height are set on the roof or on the calculation before it runs. Two more
 * tests cover tile-row spacing along a slope and solar panel placement inside a face's edge
 * margin. Geometry startup runs once for the class.
 */
using System;
using System.Linq;
using System.Xml;
using DhDaken;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhDaken023
{
    [TestClass]
    public class DakenTests
    {
        [ClassInitialize]
        public static void Start(TestContext _) { DhGeometrie.DhDll.Opstarten(); }

        /// <summary>
        /// Each string is a type word followed by space-separated x,y,z points. Every line is
        /// placed on the one linear definition and tagged with its Type.
        /// </summary>
        static DhGeGeometrie Lijnen(params string[] regels)
        {
            var g = new DhGeGeometrie();
            var definitie = new DhGe2DLijnvormigeDefinitie("DakDefLijn");
            definitie.Add(new DhGe2DOffsetPlaatsing("", 0, 0, Guid.Empty, new DhGeSchaalSet(true)));
            g.ModelDefinities.Add(definitie);
            foreach (var regel in regels)
            {
                var d = regel.Split(' ');
                var punten = d.Skip(1).Select(p => p.Split(',').Select(double.Parse).ToArray()).Select(c => new DhGePunt(c[0], c[1], c[2]));
                var lijn = new DhGe2DLijnvormigePlaatsing("DakDefLijn", new DhGePolylijn(punten.ToList()), new DhGeSchaalSet(true));
                lijn.ZetTekstWaarde("Type", d[0]);
                g.Model3D.Add(lijn);
            }
            return g;
        }

        /// <summary>
        /// A closed rectangle 10000 by 8000 at height 3000, ending on its first point.
        /// </summary>
        const string Goot = "goot 0,0,3000 10000,0,3000 10000,8000,3000 0,8000,3000 0,0,3000";

        /// <summary>
        /// The base surface taken from the gutter is set before calculating, and a failed
        /// calculation fails the test here.
        /// </summary>
        static DhDakRekenfunctie Bereken(DhDakObject dak)
        {
            var r = new DhDakRekenfunctie(dak) { Oppervlak = dak.GeefOpperVlak() };
            Assert.IsTrue(r.Bereken());
            return r;
        }

        [TestMethod]
        public void Zadeldak_OverstekHoudtHellingVanDeNok()
        {
            var dak = new DhDakObject { Overstek = 300 };
            dak.ReadDhg(Lijnen(Goot, "nok 0,4000,6000 10000,4000,6000"));
            // The ridge lies at y 4000 and 3000 above the gutter, giving a pitch of
            // atan(3000/4000).
            var vlakken = Bereken(dak).DakvlakkenBoven;
            Assert.AreEqual(2, vlakken.Count);
            foreach (var v in vlakken)
            {
                Assert.AreEqual(Math.Atan(3000.0 / 4000), v.Normaal.Hoek(DhGeRichting.ZAs()), 1e-6);
                Assert.AreEqual(-300, v.Punten.Min(p => p.x), 1e-6);
                // The gutter keeps height 3000 out at the 300 overhang, so at the same pitch the
                // top rises by 300 × 3000 / 4000 = 225, to 6225.
                Assert.AreEqual(6225, v.Punten.Max(p => p.z), 1e-6);
                CollectionAssert.AreEqual(new[] { "Gootlijn", "Dakrand", "Nok", "Dakrand" }, v.Knooplijnen);
            }
        }

        [TestMethod]
        public void Schilddak_HoekGeeftNokEnHoekkepers()
        {
            var dak = new DhDakObject { Hoek = DhDakUtils.g2r(45) };
            // At 45° the pitch comes from the angle, not from the ridge line's height and ends.
            // The gutter lies 4000 from the centre on each long side, so the ridge is at 3000 +
            // 4000 = 7000 and runs from x 4000 to 6000.
            dak.ReadDhg(Lijnen(Goot, "nok 3000,4000,6000 7000,4000,6000"));
            var r = Bereken(dak);
            Assert.AreEqual(4, r.DakvlakkenBoven.Count);
            var zuid = r.DakvlakkenBoven[0];
            // The south face is a trapezoid with sides 10000 and 2000, 4000 deep in plan and
            // sloped at 45°, so (10000 + 2000) / 2 × 4000√2 ≈ 33.94e6.
            Assert.AreEqual(33.94e6, zuid.Oppervlak.Oppervlakte(), 0.01e6);
            CollectionAssert.AreEquivalent(new[] { 4000.0, 6000 }, zuid.Punten.Where(p => p.z > 6999).Select(p => Math.Round(p.x)).ToArray());
            // Only hip lines with a length that start at gutter height or above are counted. One
            // of them must run from corner 0,0 to the ridge end 4000,4000,7000.
            var kepers = r.TopEdges.SelectMany(l => l.mKepers).Where(k => k.hasLength() && k.mStartPoint.z >= 3000).ToList();
            Assert.AreEqual(5, kepers.Count);
            Assert.IsTrue(kepers.Any(k => k.mStartPoint.Afstand(new DhGePunt(0, 0, 3000)) < 1 && k.mIntersect.Afstand(new DhGePunt(4000, 4000, 7000)) < 1));
        }

        [TestMethod]
        public void MaximaleNokhoogte_VerschaaltDeVlakken()
        {
            // The gutter is moved to height 0 and there is no ridge line; at 45° the ridge would
            // reach 4000, above the 3000 cap.
            var dak = new DhDakObject { Hoek = DhDakUtils.g2r(45), NokHoogte = 3000 };
            dak.ReadDhg(Lijnen(Goot.Replace(",3000", ",0")));
            var r = new DhDakRekenfunctie(dak) { Oppervlak = dak.GeefOpperVlak() };
            r.ZetMaximaleNokhoogte(3000);
            Assert.IsTrue(r.Bereken());
            // The cap is met by scaling the faces, which the roof records in AanpassingNokhoogte.
            Assert.AreEqual(DhDakObject.NokHoogteFlags.Verschalen, dak.AanpassingNokhoogte);
            Assert.AreEqual(3000, r.DakvlakkenBoven.SelectMany(v => v.Punten).Max(p => p.z), 1);
        }

        [TestMethod]
        public void GeenGeslotenGoot_GeenGrondvlak()
        {
            var open = new DhDakObject();
            // A two-point gutter encloses no area, and a roof with only a ridge has no gutter, so
            // neither gets a base surface.
            open.ReadDhg(Lijnen("goot 0,0,3000 10000,0,3000"));
            Assert.IsNull(open.GeefOpperVlak());
            var zonderGoot = new DhDakObject();
            zonderGoot.ReadDhg(Lijnen("nok 0,4000,6000 10000,4000,6000"));
            Assert.IsNull(zonderGoot.GeefOpperVlak());
        }

        [TestMethod]
        public void DakVanDakvlakken_UitXml()
        {
            // Builds one face element from the normal's a and b components, a fixed c and the
            // boundary as segments. Each segment ends on the next point, and the last one closes
            // back to the first.
            string Vlak(string id, string normaal, params string[] punten) =>
                $"<f id='{id}'><a>{normaal.Split(' ')[0]}</a><b>{normaal.Split(' ')[1]}</b><c>0.7071</c><offset>0</offset><boundaryPolygon>" +
                string.Concat(punten.Select((p, i) => $"<s><startPoint>{p}</startPoint><endPoint>{punten[(i + 1) % punten.Length]}</endPoint></s>")) + "</boundaryPolygon></f>";
            var xml = new XmlDocument();
            // Four faces of a hip roof, plus a face without a boundary that is left out, so one
            // roof of four faces is read.
            xml.LoadXml("<roof><roofStructures><s>" + Vlak("z", "0 -0.7071", "0,0,3", "10,0,3", "6,4,7", "4,4,7") + Vlak("o", "0.7071 0", "10,0,3", "10,8,3", "6,4,7")
                + Vlak("n", "0 0.7071", "10,8,3", "0,8,3", "4,4,7", "6,4,7") + Vlak("w", "-0.7071 0", "0,8,3", "0,0,3", "4,4,7") + "<f id='kapot'><a>1</a></f></s></roofStructures></roof>");
            var daken = DhDakObject.ReadDhg(xml);
            Assert.AreEqual(4, daken.Single().Count);
            var dak = new DhDakObject { Overstek = 0, NokHoogte = 0 };
            dak.maakDakVan(daken[0]);
            // Each face yields one edge. The gutter height comes from the face points, with 3
            // becoming 3000.
            Assert.AreEqual(4, dak.Randen.Count);
            Assert.AreEqual(3000, dak.GootHoogte, 1e-6);
            var vlakken = Bereken(dak).DakvlakkenBoven;
            Assert.AreEqual(4, vlakken.Count);
            Assert.IsTrue(vlakken.All(v => Math.Abs(v.Normaal.Hoek(DhGeRichting.ZAs()) - Math.PI / 4) < 1e-3 && v.Punten.Max(p => p.z) > 6999));
        }

        [TestMethod]
        public void Pannen_AfstandBinnenMinMaxOfBegrensd()
        {
            var pan = new DhGe2DModel();
            pan.Add(new DhGe2DVormvastePlaatsing("Pan", new DhGeTransformatie(), new DhGeSchaalSet(true)));
            // Runs the tile distributor along a straight segment in y from 0 to the given length.
            // It returns each placed tile's translation, the fourth column of its global
            // transformation.
            System.Collections.Generic.List<DhGePunt> Rijen(double lengte, double min, double max)
            {
                var snede = new DhGe2DModel();
                new DhDakRekenfunctie(new DhDakObject()).PannenVerdeler(snede, pan, new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(0, lengte, 0)), new DhGeRichting(0, 1, 0), min, max);
                return snede.AsEnumerable().OfType<DhGe2DVormvastePlaatsing>().Select(p => p.GlobaleTransformatie.GeefKolommen()[3]).ToList();
            }
            // 3000 over ten rows gives a spacing of 300, within 280 to 320, so rows sit at 0 to
            // 2700.
            var rijen = Rijen(3000, 280, 320);
            Assert.AreEqual(10, rijen.Count);
            Assert.AreEqual(2700, rijen.Last().y, 1e-6);
            // Three rows over 1000 would need 333, above the 320 maximum; the rows come at 300
            // spacing instead and end at 600.
            rijen = Rijen(1000, 300, 320);
            Assert.AreEqual(3, rijen.Count);
            Assert.AreEqual(600, rijen.Last().y, 1e-6);
        }

        [TestMethod]
        public void Zonnepanelen_OpVlakBinnenDeRand()
        {
            // 5200 by 3600 less 100 on each side leaves 5000 by 3400: five panels 1000 wide across
            // and two bands 1650 high, ten panels.
            var vlak = new DhGeOppervlak(new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(5200, 0, 0), new DhGePunt(5200, 3600, 0), new DhGePunt(0, 3600, 0) }));
            var posities = DhZonnePanelen.GeefPositiesVoorZonnepanelen(new DhZonnepaneelData(1000, 1650, 38, 0), new DhZonnepaneelVlakVerdeling { AfstandTotRand = 100 }, vlak);
            Assert.AreEqual(10, posities.Count);
            Assert.IsTrue(posities.All(p => p.x >= 100 && p.x + 1000 <= 5100 && p.y >= 100 && p.y + 1650 <= 3500));
            // a notch in the bottom edge (x 2000-3200, up to 1400): the band whose scan line crosses it gets no panels, the bands above keep their place
            var inkeping = new DhGeOppervlak(new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(2000, 0, 0), new DhGePunt(2000, 1400, 0), new DhGePunt(3200, 1400, 0),
                new DhGePunt(3200, 0, 0), new DhGePunt(5200, 0, 0), new DhGePunt(5200, 5400, 0), new DhGePunt(0, 5400, 0) }));
            // The usable height runs to 5300, and the bands 1750 to 3400 and 3400 to 5050 each
            // hold five panels.
            posities = DhZonnePanelen.GeefPositiesVoorZonnepanelen(new DhZonnepaneelData(1000, 1650, 38, 0), new DhZonnepaneelVlakVerdeling { AfstandTotRand = 100 }, inkeping);
            Assert.AreEqual(10, posities.Count);
            Assert.IsTrue(posities.All(p => p.y >= 1750));
        }
    }
}
