/*
 * Builds a geometry of rectangular rooms, each a flat floor outline placed with one planar
 * definition and given a height of 0..2600. It runs VerliesoppervlakAnalysis on that geometry and
 * returns the bounding-box text of every resulting surface, so the tests can compare surfaces as
 * strings.
 */
using System.Linq;
using DhGeometrie;
using CylaZo.Analyse;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.CylaZo
{
    [TestClass]
    public class VerliesoppervlakTests
    {
        private static string[] Oppervlakken(params double[][] ruimtes)
        {
            var geometrie = new DhGeGeometrie();
            var definitie = new DhGe2DVlakvormigeDefinitie("9-BJ---5");
            definitie.Add(new DhGe2DOffsetPlaatsing("", 0, 500, System.Guid.Empty, new DhGeSchaalSet(true)));
            geometrie.ModelDefinities.Add(definitie);
            foreach (var r in ruimtes)
            {
                // r holds x0, y0, x1, y1 of the room rectangle, in that order.
                var vlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(new[] { new DhGePunt(r[0], r[1], 0), new DhGePunt(r[2], r[1], 0), new DhGePunt(r[2], r[3], 0), new DhGePunt(r[0], r[3], 0) }));
                geometrie.Model3D.Add(new DhGe2DVlakvormigePlaatsing(definitie.Code, vlak, new DhGeSchaalSet(true)) { HoogteInfo = new DhGeHoogteInfo(0, 2600) });
            }
            return VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometrie, null).Select(v => v.Surface.BoundingBox.DebugInfo).ToArray();
        }

        [TestMethod]
        public void TweeRuimtesOverEenWand_OntmoetenElkaarHalverwege()
        {
            // Here the rooms end at 5400 and start at 5700. Each room yields 6 surfaces, 12 in
            // all, and the 300 gap is split at its middle, 5400 + 150 = 5550. The first floor
            // grows to 0..5550, both facing walls lie at x 5550, and none remain at 5400 or 5700.
            var uit = Oppervlakken(new[] { 0, 50, 5400, 7950.0 }, new[] { 5700, 50, 11100, 7950.0 });
            Assert.AreEqual(12, uit.Length, string.Join("\n", uit));
            CollectionAssert.Contains(uit, new DhGeBoundingBox(0, 5550, 50, 7950, 0, 0).DebugInfo);
            CollectionAssert.Contains(uit, new DhGeBoundingBox(5550, 11100, 50, 50, 0, 2600).DebugInfo);
            Assert.AreEqual(2, uit.Count(b => b == new DhGeBoundingBox(5550, 5550, 50, 7950, 0, 2600).DebugInfo));
            Assert.IsFalse(uit.Any(b => b.Contains("x: (5400.00 tot 5400.00)") || b.Contains("x: (5700.00 tot 5700.00)")));
        }

        [TestMethod]
        public void RuimtesVerderDanEenWandUitElkaar_HoudenHunEigenVlakken()
        {
            // A 600 gap from 5400 to 6000 is not closed, so each room keeps a wall on its own
            // edge.
            var uit = Oppervlakken(new[] { 0, 0, 5400, 7950.0 }, new[] { 6000, 0, 11100, 7950.0 });
            Assert.AreEqual(12, uit.Length);
            CollectionAssert.Contains(uit, new DhGeBoundingBox(5400, 5400, 0, 7950, 0, 2600).DebugInfo);
            CollectionAssert.Contains(uit, new DhGeBoundingBox(6000, 6000, 0, 7950, 0, 2600).DebugInfo);
        }
    }
}
