/*
 * Builds a dormer of a given kind and slope through Examples.Dakkapel with fixed sizes. It
 * collects the dormer's loss surfaces under an identity transformation and checks their count and
 * areas. A flat dormer gives five surfaces, a gable dormer gives six with two equal roof planes,
 * and a main roof of slope 0 throws.
 */
using System;
using System.Linq;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.Stramien024
{
    [TestClass]
    public class DakkapelTests
    {
        /// <summary>
        /// goothoogte defaults to 0; only the gable test passes a value, 600.
        /// </summary>
        static DhGeOppervlak[] Vlakken(string soort, double helling, double goothoogte = 0)
        {
            var vlakken = new DhGeOppervlakken();
            new global::Stramien.Dakkapel.DhDakkapel().GeefVerliesOppervlakken(Examples.Dakkapel.Maak(soort, 2000, 1500, 1200, helling, goothoogte), vlakken, new DhGeTransformatie());
            return vlakken.Cast<DhGeOppervlak>().ToArray();
        }

        [TestMethod]
        public void PlatteDakkapel_DakWangenEnVoorzijde()
        {
            var v = Vlakken("plat", 45);
            Assert.AreEqual(5, v.Length);
            // the roof lies the roof part's thickness under the height, between the side walls
            Assert.AreEqual(1900 * 1150, v[0].Oppervlakte(), 1);
            Assert.IsTrue(v[0].GlobaleBuitenkant.Cast<DhGeSegment>().All(s => Math.Abs(s.BeginPunt.z - 1150) < 0.1));
            // the side walls are triangles from the roof face up to the dormer's roof
            Assert.AreEqual(v[1].Oppervlakte(), v[2].Oppervlakte(), 0.1);
            Assert.AreEqual(3, v[1].GlobaleBuitenkant.Count);
        }

        [TestMethod]
        public void Zadeldakkapel_TweeDakvlakken()
        {
            var v = Vlakken("zadel", 45, 600);
            Assert.AreEqual(6, v.Length);
            Assert.AreEqual(v[0].Oppervlakte(), v[1].Oppervlakte(), 0.1);
        }

        [TestMethod]
        public void PlatHoofddak_GeenSnijpunt()
        {
            // A main-roof slope of 0 makes GeefVerliesOppervlakken throw
            // ArgumentOutOfRangeException.
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => Vlakken("plat", 0));
        }
    }
}
