/*
 * Tests the corner solver, the 2.5D to 3D conversion and the precedence rules against a geometry
 * that is rebuilt before each test. Setup registers one drawing style and one linear definition
 * named TEST. The L-corner tests place two walls of that definition in Model3D, run
 * DhGeKnoopOplosser.LosKnopenOp and check the merged polyline point by point. The precedence test
 * points the material database at a temporary folder holding a rules file, then restores the old
 * path.
 */
using System;
using System.Linq;
using DhGeometrie;

using Microsoft.VisualStudio.TestTools.UnitTesting;
using DhGeometrieBewerkingen;
using System.Drawing;

namespace DhGeometrieBewerkingen.Tests
{
    /// <summary>
    /// Checks that two equal-ranked walls meeting at an L-corner are merged into one three-point
    /// polyline; also the 2.5D to 3D conversion and the precedence rules.
    /// </summary>
    [TestClass()]
    public class DhGeKnoopOplosserTests
    {
        /// <summary>
        /// Rebuilt by Setup before every test, so models and definitions from one test don't reach
        /// the next.
        /// </summary>
        DhGeGeometrie mGeom;
        [TestInitialize]
        public void Setup()
        {
            mGeom = new DhGeGeometrie();
            DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
            tekenStijl.VlakStijl.Add(new DhGeVlakMassief(Color.White));
            mGeom.AfbeeldDefinities.Add(tekenStijl);
            DhGe2DLijnvormigeDefinitie lijnDef = new DhGe2DLijnvormigeDefinitie("TEST");
            lijnDef.HeeftHoekoplossingen = true;
            lijnDef.Inkortbaar = true;
            // One element spanning offsets -25 to 75 relative to the drawn line, drawn with the
            // style added above.
            lijnDef.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, tekenStijl.ObjectId, new DhGeSchaalSet(true)));
            mGeom.ModelDefinities.Add(lijnDef);
        }
        [TestMethod()]
        public void TestGelijkwaardigeLAansluiting1()
        {
            // Two walls meeting head to tail at (0,200) should become one polyline through those
            // same three points.
            TestGelijkwaardigeLAansluiting(0, 0, 0, 200, 0, 200, 200, 200, false, 0, 0, 0, 200, 200, 200);
        }
        [TestMethod()]
        public void TestGelijkwaardigeLAansluiting2()
        {
            // Here the second wall is drawn towards the corner instead of away from it, and the
            // expected corner and end lie at y 150 instead of 200.
            TestGelijkwaardigeLAansluiting(0, 0, 0, 200, 200, 200, 0, 200, false, 0, 0, 0, 150, 200, 150);
        }
        [TestMethod()]
        public void ExtrusieMetAlleenEenOntaardGatWordtMassief()
        {
            DhGeOppervlak vlak = new DhGeOppervlak(new DhGePolygoon(new[] { new DhGePunt(0, 0, 0), new DhGePunt(100, 0, 0), new DhGePunt(100, 100, 0), new DhGePunt(0, 100, 0) }));
            // The square at z 0 is extruded 300 along the z axis.
            DhGe3DExtrusie extrusie = new DhGe3DExtrusie(vlak, new DhGePunt(), new DhGeLijnSegment(new DhGePunt(), new DhGePunt(0, 0, 300)), DhGeRichting.XAs());
            // a hole of two points encloses nothing, so there is nothing to cut away
            extrusie.Buitenkant.Oppervlakken[0].Gaten.Add(new DhGePolygoon(new[] { new DhGePunt(10, 10, 0), new DhGePunt(20, 20, 0) }));
            mGeom.Model2D5.Add(extrusie);
            // Single requires the conversion to yield exactly one solid, and its first primitive
            // must be an extruded polygon.
            DhGeMassiefElement massief = new Dh2D5Naar3DConverter().MaakCsgBoom(mGeom, null, 0).Single();
            Assert.IsInstanceOfType(((DhGePrimitivesCollection)massief.Vorm)[0], typeof(DhGeExtrudedPolygon));
        }
        [TestMethod()]
        public void VoorrangGeeftDeGroepenVanDeLagen()
        {
            // The database path is static, so the old value is saved here and put back in finally
            // to keep other tests unaffected.
            string oud = DhAppDhInfoLos.DhGrondstoffenDbInfo.DatabasePad;
            string map = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "voorrang-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(map);
            // the first group lists the layer numbers in order of precedence
            System.IO.File.WriteAllText(System.IO.Path.Combine(map, "VoorrangsRegels_SchillenOplossen.txt"), "groep\tcodes\n1\t21,22\n2\t10\n");
            try
            {
                DhAppDhInfoLos.DhGrondstoffenDbInfo.DatabasePad = map;
                int groep1 = -1, groep2 = -1;
                // Layer 22 is at index 1 and layer 21 at index 0 of the layer list; because both
                // are found, the material ids are never looked up. The rules are cached
                // statically, so the file is read only if no earlier call loaded them.
                DhGeVoorrangsRegels.BepaalVoorrang(new DhGeLaag("22"), new DhGeObjectId(), new DhGeLaag("21"), new DhGeObjectId(), ref groep1, ref groep2);
                Assert.AreEqual(1, groep1);
                Assert.AreEqual(0, groep2);
            }
            finally { DhAppDhInfoLos.DhGrondstoffenDbInfo.DatabasePad = oud; }
        }
        /// <summary>
        /// Places two TEST walls 0 to 2600 high on the same layer, solves the corners and expects
        /// one placement whose global polyline starts, bends and ends at the given points;
        /// gespiegeld mirrors both walls.
        /// </summary>
        private void TestGelijkwaardigeLAansluiting(double start1X, double start1Y, double eind1X, double eind1Y, double start2X, double start2Y, double eind2X, double eind2Y, bool gespiegeld, double verwachtStartX, double verwachtStartY, double verwachtElleboogX, double verwachtElleboogY, double verwachtEindX, double verwachtEindY)
        {
            DhGe0DElement lijn1 = new DhGe2DLijnvormigePlaatsing("TEST", new DhGePolylijn(new DhGePunt[] { new DhGePunt(start1X, start1Y, 00), new DhGePunt(eind1X, eind1Y, 00) }), new DhGeSchaalSet(true)) { Gespiegeld = gespiegeld, HoogteInfo = new DhGeHoogteInfo(0, 2600), Laag = new DhGeLaag("NLSfB 22") };
            DhGe0DElement lijn2 = new DhGe2DLijnvormigePlaatsing("TEST", new DhGePolylijn(new DhGePunt[] { new DhGePunt(start2X, start2Y, 00), new DhGePunt(eind2X, eind2Y, 00) }), new DhGeSchaalSet(true)) { Gespiegeld = gespiegeld, HoogteInfo = new DhGeHoogteInfo(0, 2600), Laag = new DhGeLaag("NLSfB 22") };
            // Model3D is cleared so that only these two walls take part in the solve.
            mGeom.Model3D.Clear();
            mGeom.Model3D.Add(lijn1);
            mGeom.Model3D.Add(lijn2);
            DhGeGeometrie geom = DhGeKnoopOplosser.LosKnopenOp(mGeom, false, true, true , false);
            // Exactly one placement must remain, which means the two walls were merged.
            Assert.AreEqual(1, geom.Model3D.OfType<DhGe2DLijnvormigePlaatsing>().Count());
            DhGePolylijn polylijn = geom.Model3D.OfType<DhGe2DLijnvormigePlaatsing>().First().GlobalePolylijn;
            AssertPuntenGelijk(new DhGePunt(verwachtStartX, verwachtStartY, 0), polylijn.PolylijnPunten[0], "Startpunt");
            AssertPuntenGelijk(new DhGePunt(verwachtElleboogX, verwachtElleboogY, 0), polylijn.PolylijnPunten[1], "Elleboog");
            AssertPuntenGelijk(new DhGePunt(verwachtEindX, verwachtEindY, 0), polylijn.PolylijnPunten[2], "Eindpunt");
        }

        /// <summary>
        /// Compares each coordinate for exact equality, so the expected values must come out
        /// without any rounding error.
        /// </summary>
        private void AssertPuntenGelijk(DhGePunt punt1, DhGePunt punt2, string message)
        {
            Assert.AreEqual(punt1.x, punt2.x, message + ": X");
            Assert.AreEqual(punt1.y, punt2.y, message + ": Y");
            Assert.AreEqual(punt1.z, punt2.z, message + ": Z");
        }
    }
}
