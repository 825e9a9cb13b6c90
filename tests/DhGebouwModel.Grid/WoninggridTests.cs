/*
 * Checks the geometric step before any instance exists. CalculateGridConstructions turns gutter
 * and ridge polylines into a grid, roof planes, wall outlines and floor outlines, and
 * CalculateRoofPlanes returns the planes alone. Zadeldak builds the saddle-roof input used here
 * and by GevelTests and WijzigingTests, and an open outline makes both calculations return null.
 */
using System.Linq;
using DhDaken;
using DhGebouwModel.Grid;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhGebouwModelGrid038
{
    /// <summary>The grid, roof planes, walls and floors of a dwelling from its roof lines, as CreateDwellingFromRooflines starts.</summary>
    [TestClass]
    public class WoninggridTests
    {
        [ClassInitialize]
        public static void Start(TestContext _) { DhGeometrie.DhDll.Opstarten(); }

        /// <summary>
        /// The lines come in the order gutter at y 0, ridge at y 5000, gutter at y 10000; all run
        /// from x0 to x1 at heights goot and nok.
        /// </summary>
        internal static DhRoofPolylineInputData[] Zadeldak(double x0, double x1, double goot, double nok) => new[]
        {
            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(x0, 0, goot), new DhGePunt(x1, 0, goot) })),
            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(x0, 5000, nok), new DhGePunt(x1, 5000, nok) })),
            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(x0, 10000, goot), new DhGePunt(x1, 10000, goot) })),
        };

        [TestMethod]
        public void ZadeldakGeeftStramienDakvlakkenGevelsEnVloeren()
        {
            var c = new GridConstructionCreator().CalculateGridConstructions(new[] { Zadeldak(0, 5700, 6000, 9500) });
            // The single grid cell is the roof's length, 5700, by its depth from gutter to gutter,
            // 10000.
            CollectionAssert.AreEqual(new[] { 5700.0, 10000.0 }, new[] { c.Grid.MatenX[0].Waarde, c.Grid.MatenY[0].Waarde });
            Assert.AreEqual(2, c.Roofs.Count);
            // One wall per side of the rectangular outline.
            Assert.AreEqual(4, c.Walls.Count);
            // a floor per storey below the ridge: 0, 3000 and 6000 mm, the last at the gutters
            CollectionAssert.AreEqual(new[] { 0.0, 1, 2 }, c.Layouts.Select(v => v.Lokaties[0].Punt.z).ToArray());
            // Each slope runs 5000 across and 3500 up, so it is about 6103.3 long; 6103.3 × 5700 ≈
            // 34,788,000 mm², which is 34.79 m².
            Assert.AreEqual(34.79, GridConstructionCreator.CalculateRoofPlanes(Zadeldak(0, 5700, 6000, 9500)).RoofPlanes[0].Oppervlakte() / 1e6, 0.01);
        }

        [TestMethod]
        public void LagereAanbouwKrijgtEigenDakvlakkenEnEenTussenwand()
        {
            // A lower extension from x 5700 to 8700, with gutters at 3000 and the ridge at 5000,
            // stands against the main roof.
            var c = new GridConstructionCreator().CalculateGridConstructions(new[] { Zadeldak(0, 5700, 6000, 9500), Zadeldak(5700, 8700, 3000, 5000) });
            Assert.AreEqual(4, c.Roofs.Count);
            // The five walls include one dividing wall between the two volumes, as the test name
            // states.
            Assert.AreEqual(5, c.Walls.Count);
            // the top floor lies only under the higher roof
            var boven = c.Layouts.Last();
            // The top floor's largest x is the fraction 5700 / 8700 ≈ 0.655 in the grid's
            // coordinates, where the main roof ends.
            Assert.AreEqual(5700.0 / 8700, boven.Lokaties.Max(l => l.Punt.x), 1e-3);
        }

        [TestMethod]
        public void OpenDakOmtrekGeeftGeenStramien()
        {
            var alleenGoot = new[] { Zadeldak(0, 5700, 6000, 9500).Take(1).ToArray() };
            // An outline made of a single gutter is not closed, so neither the roof planes nor the
            // grid are computed.
            Assert.IsNull(GridConstructionCreator.CalculateRoofPlanes(alleenGoot[0]));
            Assert.IsNull(new GridConstructionCreator().CalculateGridConstructions(alleenGoot));
        }
    }
}
