/*
 * Tests the window-frame calculations. A helper builds a frame 1000 wide in the plane y = 0 with
 * glass panes at given heights. Tests hang obstructions or overhangs on it as boxes and call
 * DoeKozijnBerekeningen, which must run before any result property is read. They then check the
 * passage areas, the average angles and the relative heights and widths it derives. They also
 * check the values it gives without glass and that it refuses a frame without a gap or with a
 * non-line location.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;

namespace Dh.Tests.Regelgeving088
{
    [TestClass]
    public class KozijnBerekeningenTests
    {
        // A window 1000 wide in the plane y = 0 (outside is +y), floor at 0, panes given as (from, to) heights.
        static RegelgevingKozijnBerekeningen Kozijn(params double[] ruiten)
        {
            // The geometry library is started before any of its types are built; every test
            // reaches this through the helper.
            DhGeometrie.DhDll.Opstarten();
            var glas = new DhGeOppervlakken();
            // Heights are taken in pairs, so Kozijn(0, 1400, 1400, 1800) gives two panes, 0–1400
            // and 1400–1800, each spanning x 0 to 1000.
            for (int i = 0; i < ruiten.Length; i += 2)
                glas.Add(new DhGeOppervlak(new DhGePolygoon(new List<DhGePunt> { new DhGePunt(0, ruiten[i], 0), new DhGePunt(1000, ruiten[i], 0), new DhGePunt(1000, ruiten[i + 1], 0), new DhGePunt(0, ruiten[i + 1], 0) })));
            // The gap is a 1000 x 100 x 2000 box from the origin, so its depth runs towards the
            // outside at +y.
            var k = new RegelgevingKozijnBerekeningen { KozijnLokatie = Lijn, KozijnGat = Blok(0, 0, 0, 1000, 100, 2000), HellingsHoek = 90 };
            // With no panes GlasVlakken is left unset, which the no-glass test depends on.
            if (glas.Count > 0) k.GlasVlakken = new DhGe3DElement(new DhGePolyvlak(glas));
            return k;
        }

        static DhGe1DElement Lijn => new DhGe1DElement(new DhGePolylijn(new List<DhGePunt> { new DhGePunt(1000, 0, 0), new DhGePunt(0, 0, 0) }));

        /// <summary>
        /// Axis-aligned box with corner (x, y, z) and edge lengths dx, dy and dz along x, y and z.
        /// </summary>
        static DhGe3DElement Blok(double x, double y, double z, double dx, double dy, double dz)
            => new DhGe3DElement(new DhGePunt(x, y, z), new DhGeRichting(dx, 0, 0), new DhGeRichting(0, dy, 0), new DhGeRichting(0, 0, dz));

        [TestMethod]
        public void Belemmering_AlleenVoorHetRaamVerhoogtDeHoek()
        {
            var voor = Kozijn(0, 1800);
            // Outside the window: y 5000 to 6000, x -2000 to 3000, 8000 high.
            voor.Belemmeringen = new List<DhGeElement> { Blok(-2000, 5000, 0, 5000, 1000, 8000) };
            voor.DoeKozijnBerekeningen();
            var achter = Kozijn(0, 1800);
            // The same block mirrored to the inside, at y -6000 to -5000.
            achter.Belemmeringen = new List<DhGeElement> { Blok(-2000, -6000, 0, 5000, 1000, 8000) };
            achter.DoeKozijnBerekeningen();

            // The opening is the glass above 600 mm: 1000 x 1200.
            Assert.AreEqual(1.2e6, voor.DoorlaatOppervlaktes.Single(), 1);
            Assert.IsTrue(voor.GemiddeldeBelemmeringsHoeken.Single() > 40);
            Assert.IsTrue(voor.RelatieveBelemmeringsHoogte > 1);
            // The block behind gives exactly 20 degrees and 0.36, while the one in front gives
            // more than 40 and more than 1.
            Assert.AreEqual(20, achter.GemiddeldeBelemmeringsHoeken.Single(), 1e-9);
            Assert.AreEqual(0.36, achter.RelatieveBelemmeringsHoogte, 1e-9);
        }

        [TestMethod]
        public void Overstek_BovenlichtGeeftEigenDoorlaat()
        {
            var k = Kozijn(0, 1400, 1400, 1800);
            // Overhang x -500 to 1500, reaching 1500 outwards, z 2100 to 2300, just above the 2000
            // high gap.
            k.Overstekken = new List<DhGeElement> { Blok(-500, 0, 2100, 2000, 1500, 200) };
            k.DoeKozijnBerekeningen();

            // More than 20% of the glass lies above the middle, so each pane is an opening of its own.
            CollectionAssert.AreEqual(new[] { 0.8e6, 0.4e6 }, k.DoorlaatOppervlaktes.Select(o => System.Math.Round(o)).ToArray());
            // One angle per opening; the upper pane, nearer the overhang, is expected to get the
            // larger one.
            Assert.AreEqual(2, k.GemiddeldeOverstekHoeken.Count);
            Assert.IsTrue(k.GemiddeldeOverstekHoeken[1] > k.GemiddeldeOverstekHoeken[0]);
            Assert.IsTrue(k.RelatieveOverstekHoogte < 1);
        }

        [TestMethod]
        public void ZonderGlasGeenDoorlaatEnStandaardwaarden()
        {
            var k = Kozijn();
            k.DoeKozijnBerekeningen();
            // Without glass there are no openings, yet the width and overhang ratios still get the
            // values 3.73 and 1.
            Assert.AreEqual(0, k.DoorlaatOppervlaktes.Count);
            Assert.AreEqual(3.73, k.RelatieveBelemmeringsBreedte, 1e-9);
            Assert.AreEqual(1, k.RelatieveOverstekHoogte, 1e-9);
        }

        [TestMethod]
        public void OntbrekendGatOfGeenLijnWordtGeweigerd()
        {
            // A frame with only a location line and no gap is refused.
            Assert.ThrowsException<DhException>(() => new RegelgevingKozijnBerekeningen { KozijnLokatie = Lijn }.DoeKozijnBerekeningen());
            var k = Kozijn(0, 1800);
            // A box in place of the location line is refused, even with gap and glass present.
            k.KozijnLokatie = Blok(0, 0, 0, 1, 1, 1);
            Assert.ThrowsException<DhException>(() => k.DoeKozijnBerekeningen());
        }
    }
}
