/*
 * Checks how NeggeInvoeger.MaakNegge builds a new face from a line segment lying outside one wall
 * of a room polygon. Every test uses the same 2000 by 3000 rectangle, whose wall runs along x = 0
 * from y 0 to 3000, and places the segment 200 to the left of it at x = -200. Each test expects
 * four points, ordered from low y to high y: the foot of the segment on the wall, the two segment
 * ends, and then the other foot on the wall.
 */
using DhGeometrie;
using CylaZo.Analyse;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;

namespace CylaZo.Tests.Analyse
{
    [TestClass]
    public class NeggeInvoegerTests
    {
        #region Single segment
        [TestMethod]
        public void TestRechthoekigeRuimte()
        {
            var ruimte = new DhGePolygoon(new[]
            {
                new DhGePunt(),
                new DhGePunt(0, 3000, 0),
                new DhGePunt(2000, 3000, 0),
                new DhGePunt(2000, 0, 0),
            });
            // The segment covers y 1000 to 2000, well inside the wall, so both wall points are its
            // projections (0, 1000) and (0, 2000).
            var negge = new DhGeLijnSegment(new DhGePunt(-200, 1000, 0), new DhGePunt(-200, 2000, 0));

            var nieuwVlak = NeggeInvoeger.MaakNegge(negge, ruimte);

            // The four points close the strip between wall and segment: the first and last lie on
            // the wall, and the middle two are the segment itself.
            Assert.AreEqual(4, nieuwVlak.Count);
            Assert.AreEqual(new DhGePunt(0, 1000, 0), nieuwVlak.PolylijnPunten[0]);
            Assert.AreEqual(new DhGePunt(-200, 1000, 0), nieuwVlak.PolylijnPunten[1]);
            Assert.AreEqual(new DhGePunt(-200, 2000, 0), nieuwVlak.PolylijnPunten[2]);
            Assert.AreEqual(new DhGePunt(0, 2000, 0), nieuwVlak.PolylijnPunten[3]);
        }

        [TestMethod]
        public void TestRechthoekigeRuimteMetOmgedraaideNegge()
        {
            var ruimte = new DhGePolygoon(new[]
            {
                new DhGePunt(),
                new DhGePunt(0, 3000, 0),
                new DhGePunt(2000, 3000, 0),
                new DhGePunt(2000, 0, 0),
            });
            // This is the same segment given from high y to low y, and the expected points are
            // identical, so the result does not depend on the segment's direction.
            var negge = new DhGeLijnSegment(new DhGePunt(-200, 2000, 0), new DhGePunt(-200, 1000, 0));

            var nieuwVlak = NeggeInvoeger.MaakNegge(negge, ruimte);

            Assert.AreEqual(4, nieuwVlak.Count);
            Assert.AreEqual(new DhGePunt(0, 1000, 0), nieuwVlak.PolylijnPunten[0]);
            Assert.AreEqual(new DhGePunt(-200, 1000, 0), nieuwVlak.PolylijnPunten[1]);
            Assert.AreEqual(new DhGePunt(-200, 2000, 0), nieuwVlak.PolylijnPunten[2]);
            Assert.AreEqual(new DhGePunt(0, 2000, 0), nieuwVlak.PolylijnPunten[3]);
        }

        [TestMethod]
        public void TestNeggeUitgelijndOpUiteinde()
        {
            var ruimte = new DhGePolygoon(new[]
            {
                new DhGePunt(),
                new DhGePunt(0, 3000, 0),
                new DhGePunt(2000, 3000, 0),
                new DhGePunt(2000, 0, 0),
            });
            // The segment starts level with the room corner at y 0, so the first wall point is the
            // vertex (0, 0) and the count stays at four.
            var negge = new DhGeLijnSegment(new DhGePunt(-200, 0, 0), new DhGePunt(-200, 2000, 0));

            var nieuwVlak = NeggeInvoeger.MaakNegge(negge, ruimte);

            Assert.AreEqual(4, nieuwVlak.Count);
            Assert.AreEqual(new DhGePunt(0, 0, 0), nieuwVlak.PolylijnPunten[0]);
            Assert.AreEqual(new DhGePunt(-200, 0, 0), nieuwVlak.PolylijnPunten[1]);
            Assert.AreEqual(new DhGePunt(-200, 2000, 0), nieuwVlak.PolylijnPunten[2]);
            Assert.AreEqual(new DhGePunt(0, 2000, 0), nieuwVlak.PolylijnPunten[3]);
        }

        [TestMethod]
        public void TestNeggeEvenLangAlsMuurSegment()
        {
            var ruimte = new DhGePolygoon(new[]
            {
                new DhGePunt(),
                new DhGePunt(0, 3000, 0),
                new DhGePunt(2000, 3000, 0),
                new DhGePunt(2000, 0, 0),
            });
            // The segment and the wall both span y 0 to 3000, so both wall points are room
            // corners.
            var negge = new DhGeLijnSegment(new DhGePunt(-200, 0, 0), new DhGePunt(-200, 3000, 0));

            var nieuwVlak = NeggeInvoeger.MaakNegge(negge, ruimte);

            Assert.AreEqual(4, nieuwVlak.Count);
            Assert.AreEqual(new DhGePunt(0, 0, 0), nieuwVlak.PolylijnPunten[0]);
            Assert.AreEqual(new DhGePunt(-200, 0, 0), nieuwVlak.PolylijnPunten[1]);
            Assert.AreEqual(new DhGePunt(-200, 3000, 0), nieuwVlak.PolylijnPunten[2]);
            Assert.AreEqual(new DhGePunt(0, 3000, 0), nieuwVlak.PolylijnPunten[3]);
        }

        [TestMethod]
        public void TestNeggeLangerDanMuurSegment()
        {
            var ruimte = new DhGePolygoon(new[]
            {
                new DhGePunt(),
                new DhGePunt(0, 3000, 0),
                new DhGePunt(2000, 3000, 0),
                new DhGePunt(2000, 0, 0),
            });
            // The segment overshoots the wall by 50 at each end, running from y -50 to 3050.
            var negge = new DhGeLijnSegment(new DhGePunt(-200, -50, 0), new DhGePunt(-200, 3050, 0));

            var nieuwVlak = NeggeInvoeger.MaakNegge(negge, ruimte);

            // The expected face is clipped to the wall's span: -50 becomes 0 and 3050 becomes
            // 3000, so no point lies beyond the wall's ends.
            Assert.AreEqual(4, nieuwVlak.Count);
            Assert.AreEqual(new DhGePunt(0, 0, 0), nieuwVlak.PolylijnPunten[0]);
            Assert.AreEqual(new DhGePunt(-200, 0, 0), nieuwVlak.PolylijnPunten[1]);
            Assert.AreEqual(new DhGePunt(-200, 3000, 0), nieuwVlak.PolylijnPunten[2]);
            Assert.AreEqual(new DhGePunt(0, 3000, 0), nieuwVlak.PolylijnPunten[3]);
        }
        #endregion

    }
}
