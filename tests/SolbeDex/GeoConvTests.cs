/*
 * Tests GeoConv, which converts between DhGeometrie values in millimetres and Revit's internal
 * feet. Lengths divide by 304.8, areas by 304.8 squared and volumes by 304.8 cubed, and the
 * reverse conversions multiply. The tests also map value-type names to Revit ParameterType and an
 * angle to a parameter value.
 */
using System;
using Autodesk.Revit.DB;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolbeDex;

namespace SolbeDexTests
{
    [TestClass]
    public class GeoConvTests
    {
        [TestMethod]
        public void PuntNaarXYZEnTerug()
        {
            // For example, -304.8 mm becomes -1 ft and 1000 mm becomes 1000/304.8, about 3.2808
            // ft.
            XYZ p = GeoConv.ToXYZ(new DhGePunt(1000, 2000, -304.8));
            Assert.IsTrue(p.IsAlmostEqualTo(new XYZ(1000 / 304.8, 2000 / 304.8, -1)), p.ToString());
            DhGePunt terug = GeoConv.ToDhGePunt(p);
            Assert.AreEqual(1000, terug.x, 1e-9);
            Assert.AreEqual(-304.8, terug.z, 1e-9);
            // NaarRichting also multiplies by 304.8 and does not normalise, so y = 2 becomes
            // 609.6.
            Assert.AreEqual(609.6, GeoConv.NaarRichting(new XYZ(0, 2, 0)).y, 1e-9);
        }

        [TestMethod]
        public void LengteOppervlakteEnVolume()
        {
            // 3048 mm / 304.8 = 10 ft.
            Assert.AreEqual(10, GeoConv.ToRevitLenUnits(3048), 1e-12);
            Assert.AreEqual(1, GeoConv.ToRevitAreaUnits(304.8 * 304.8), 1e-12);
            Assert.AreEqual(304.8 * 304.8, GeoConv.ToGeoAreaUnits(1), 1e-9);
            Assert.AreEqual(304.8 * 304.8 * 304.8, GeoConv.ToGeoVolumeUnits(1), 1e-6);
        }

        [TestMethod]
        public void WaardeTypeNaarParameterType()
        {
            Assert.AreEqual(ParameterType.Length, GeoConv.DhWaardeTypeNaarParameterType("Lengte"));
            Assert.AreEqual(ParameterType.Volume, GeoConv.DhWaardeTypeNaarParameterType("Inhoud"));
            Assert.AreEqual(ParameterType.Number, GeoConv.DhWaardeTypeNaarParameterType("Getal"));
            // A null name falls back to Number.
            Assert.AreEqual(ParameterType.Number, GeoConv.DhWaardeTypeNaarParameterType(null));
            Assert.AreEqual(ParameterType.Integer, GeoConv.DhWaardeTypeNaarParameterType("Geheel getal"));
            // "ElementId wand" maps to Integer, like "Geheel getal".
            Assert.AreEqual(ParameterType.Integer, GeoConv.DhWaardeTypeNaarParameterType("ElementId wand"));
            Assert.AreEqual(ParameterType.YesNo, GeoConv.DhWaardeTypeNaarParameterType("Logisch"));
            Assert.AreEqual(ParameterType.Text, GeoConv.DhWaardeTypeNaarParameterType("Tekst"));
        }

        [TestMethod]
        public void HoekNaarParameterKiestHetKwadrant()
        {
            // Each expected value is atan2 with y = 2 and x = 1, signed like the sine and cosine
            // of the angle. So the result is atan(2·tan θ) placed in θ's own quadrant. At 3π/4,
            // plain atan(2·tan θ) would give about -1.107 instead of atan2(2, -1), about 2.034.
            Assert.AreEqual(Math.Atan2(2, 1), GeoConv.HoekNaarParameter(Math.PI / 4, 2, 1), 1e-12);
            Assert.AreEqual(Math.Atan2(2, -1), GeoConv.HoekNaarParameter(3 * Math.PI / 4, 2, 1), 1e-12);
            Assert.AreEqual(Math.Atan2(-2, -1), GeoConv.HoekNaarParameter(5 * Math.PI / 4, 2, 1), 1e-12);
            Assert.AreEqual(Math.Atan2(-2, 1), GeoConv.HoekNaarParameter(-Math.PI / 4, 2, 1), 1e-12);
        }
    }
}
