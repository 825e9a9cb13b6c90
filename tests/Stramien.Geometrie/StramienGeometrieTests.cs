/*
 * Tests the translation between a grid (DhStramienObject) and DhGeGeometrie.
 * ConstructiesGeoTolk.BasisStramienNaarGeo draws the grid lines, and a new ConstructiesGeoTolk on
 * that geometry reads the grid and its placements back. Further tests cover locating points on the
 * grid, placements drawn with TekenAbstract, a frame's infill, showing faces at one level,
 * definitions that are made only once, and nested DhUpdateContext scopes.
 */
using System.Drawing;
using System.Linq;
using DhGeometrie;
using DhStramien;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Geometrie;

namespace Dh.Tests.StramienGeometrie124
{
    [TestClass]
    public class StramienGeometrieTests
    {
        /// <summary>
        /// Two x spans (3000, 4000), one y span (5000) and one z span (2700) go with NX 3, NY 2 and
        /// NZ 2.
        /// </summary>
        static DhStramienObject Raster()
        {
            var s = new DhStramienObject { NX = 3, NY = 2, NZ = 2 };
            s.MatenX[0].Waarde = 3000; s.MatenX[1].Waarde = 4000; s.MatenY[0].Waarde = 5000; s.MatenZ[0].Waarde = 2700;
            return s;
        }

        /// <summary>
        /// Reads the arguments as x, y, z triples, so the count must be a multiple of three or
        /// indexing runs past the end.
        /// </summary>
        static DhGeOppervlak Vlak(params double[] xy)
        {
            var p = new DhGePunten();
            for (int i = 0; i < xy.Length; i += 3) p.Add(new DhGePunt(xy[i], xy[i + 1], xy[i + 2]));
            return new DhGeOppervlak(new DhGePolygoon(p));
        }

        [TestMethod]
        public void RasterlijnenGetekendEnTeruggelezen()
        {
            var geo = ConstructiesGeoTolk.BasisStramienNaarGeo(Raster(), new DhGeGeometrie());
            // Ten lines carry the code "GridLijn", matching three x lines and two y lines on each
            // of the two levels.
            Assert.AreEqual(10, geo.Model3D.OfType<DhGe2DLijnvormigePlaatsing>().Count(l => l.Code == "GridLijn"));
            var b = new ConstructiesGeoTolk(geo).Stramien.BasisStramien;
            // Reading back the drawing reproduces the counts and every span of the original grid.
            Assert.AreEqual("3 2 2 3000 4000 5000 2700", $"{b.NX} {b.NY} {b.NZ} {b.MatenX[0].Waarde} {b.MatenX[1].Waarde} {b.MatenY[0].Waarde} {b.MatenZ[0].Waarde}");
            // Geometry without grid lines gives null rather than an empty grid.
            Assert.IsNull(new StramienVisualization3D().LeesGridLijnen(new DhGeGeometrie()));
        }

        [TestMethod]
        public void PuntOpRasterEnErnaast()
        {
            var tolk = new ConstructiesGeoTolk(ConstructiesGeoTolk.BasisStramienNaarGeo(Raster(), new DhGeGeometrie()));
            Assert.AreEqual(new DhStramienPunt(2, 1, 1), tolk.GeefStramienPuntLokatie(new DhGePunt(7000, 5000, 2700)));
            // A point at x 3500, beside the grid line at 3000, gives x index 0.
            Assert.AreEqual(new DhStramienPunt(0, 1, 0), tolk.GeefStramienPuntLokatie(new DhGePunt(3500, 5000, 0)));
        }

        [TestMethod]
        public void PlaatsingenUitGeoEnKozijnen()
        {
            var geo = ConstructiesGeoTolk.BasisStramienNaarGeo(Raster(), new DhGeGeometrie());
            ConstructiesGeoTolk.TekenAbstract(geo, Vlak(0, 0, 0, 7000, 0, 0, 7000, 5000, 0, 0, 5000, 0), "V", "vloer", "", "");
            // The wall face has only three points. It reads back with Van (2;0;0) and Tot (1;1;0).
            ConstructiesGeoTolk.TekenAbstract(geo, Vlak(3000, 0, 0, 7000, 0, 0, 7000, 5000, 0), "W", "wand", "", "");
            var t = new DhGeTransformatie();
            t.Verplaats(new DhGePunt(500, 300, 0));
            // The cabinet is placed by a transform instead of a face, and it reads back as the
            // single 0D placement with an x offset of 500.
            ConstructiesGeoTolk.TekenAbstract(geo, t, "K", "kast", "", "");
            var ind = new ConstructiesGeoTolk(geo).Stramien;
            // 2D placements come back in the order they were drawn.
            Assert.AreEqual("V W", string.Join(" ", ind.Plaatsingen2D.Select(p => p.Naam)));
            var w = ind.Plaatsingen2D[1];
            Assert.AreEqual("(2;0;0) (1;1;0)", w.Van + " " + w.Tot);
            Assert.AreEqual(500, ind.Plaatsingen0D.Single().VanOffset.x);

            var tolk = new ConstructiesGeoTolk(ind);
            var kozijn = new DhGe2DVlakvormigePlaatsing("x", Vlak(0, 0, 0, 1000, 0, 0, 1000, 2000, 0), new DhGeSchaalSet(true));
            kozijn.ZetTekstWaarde("Categorie", "kozijn");
            // A 1000 by 2000 face with category "kozijn" is read as a frame with infill category
            // "Deur 1".
            Assert.AreEqual("Deur 1", tolk.GeefStramienPlaatsing(kozijn, false, "", null).VullingCategorie);
        }

        [TestMethod]
        public void VlakkenAlleenOpHetNiveau()
        {
            var geo = new DhGeGeometrie();
            var plan = new DhGe2DModel();
            var vlakken = new DhGeOppervlakken { Vlak(0, 0, 2700, 1000, 0, 2700, 1000, 1000, 2700), Vlak(0, 0, 0, 1000, 0, 0, 1000, 1000, 0) };
            // Only the face at height 2700 reaches the plan; the face at 0 is dropped. A model
            // definition is registered under the code of the new placement.
            GeometrieVisualization2D.ShowAreaInColor(geo, plan, 2700, vlakken, Color.Red, new DhGeSchaalSet(true));
            Assert.AreEqual(1, plan.Count);
            Assert.IsNotNull(geo.ModelDefinities[((DhGe2DVlakvormigePlaatsing)plan[0]).Code]);
        }

        [TestMethod]
        public void DefinitiesEenmaal()
        {
            var geo = new DhGeGeometrie();
            GeometrieBewerking.MaakBasisDefinitieVVPlaatsing("P", geo, Color.Red);
            // A second call with the same name "P" and a different colour adds no definitions. The
            // totals of three model definitions and one display definition cover both helpers.
            GeometrieBewerking.MaakBasisDefinitieVVPlaatsing("P", geo, Color.Blue);
            GeometrieBewerking.MaakBasisDefinitieRuimteTekst("R", geo);
            Assert.AreEqual(3, geo.ModelDefinities.Count);
            Assert.AreEqual(1, geo.AfbeeldDefinities.Count);
        }

        [TestMethod]
        public void GenesteBereiken()
        {
            // Contexts nest like a stack: Top returns the innermost one and falls back to the
            // outer one after disposal. CreateRooms is true by default. Once all contexts are
            // disposed, Top is null.
            using (new DhUpdateContext())
            {
                using (new DhUpdateContext(createRooms: false))
                    Assert.IsFalse(DhUpdateContext.Top().CreateRooms);
                Assert.IsTrue(DhUpdateContext.Top().CreateRooms);
            }
            Assert.IsNull(DhUpdateContext.Top());
        }
    }
}
