/*
 * Checks the shared data types: the envelope-part copy constructor, the Dutch names of part types,
 * the text form of monthly values, and the fixed property and relation keys.
 */
using System.Globalization;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.CommonData;

namespace Dh.Tests.CommonData093
{
    [TestClass]
    public class CommonDataTests
    {
        [TestMethod]
        public void EnvelopePart_KopieHeeftEigenLijstenEnGeenZonnewinst()
        {
            var deel = new EnvelopePart { PartType = EnvelopePartType.Wall, A = 12.5, U = 0.21, Height = 2.6 };
            deel.LineairThermalBridges.Add(new ThermalBridge { Psi = 0.1, Length = 4 });
            deel.Q_H_sol[0] = 30;
            // The copy gets its own bridge list holding the same bridge objects. It takes over A,
            // but not the solar gains or the height.
            var kopie = new EnvelopePart(deel);
            kopie.LineairThermalBridges.Add(new ThermalBridge());
            Assert.AreEqual(1, deel.LineairThermalBridges.Count);
            Assert.AreSame(deel.LineairThermalBridges[0], kopie.LineairThermalBridges[0]);
            Assert.AreEqual(12.5, kopie.A);
            Assert.AreEqual(0, kopie.Q_H_sol[0]);
            Assert.AreEqual(0, kopie.Height);
        }

        [TestMethod]
        public void ToStringNL_NederlandsOfDeNaam()
        {
            Assert.AreEqual("raam", EnvelopePartType.Window.ToStringNL());
            Assert.AreEqual("plafond", EnvelopePartType.Ceiling.ToStringNL());
            // A number with no enum member falls back to its digits.
            Assert.AreEqual("42", ((EnvelopePartType)42).ToStringNL());
        }

        [TestMethod]
        public void MaandwaardenAlsTekst_SomVoorop_PuntOngeachtCultuur()
        {
            // Dutch culture would write a decimal comma, but the expected text keeps the point.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            // With the sum flag, the total 1.234 + 2 = 3.234 comes first, rounded to two decimals
            // like the values.
            Assert.AreEqual("3.23 1.23 2.00", new[] { 1.234, 2 }.ToString(2, true));
            Assert.AreEqual("1 2", new[] { 1.234, 2 }.ToString(0, false));
            // An empty array with the sum flag gives only the total 0.
            Assert.AreEqual("0", new double[0].ToString(0, true));
        }

        [TestMethod]
        public void Sleutels_GebouwEnRelaties()
        {
            Assert.AreEqual("29c173e1-a8d5-4efb-9638-6bb670b1e091", PropertyIds.BuildingConstructionYear.ToString());
            Assert.AreEqual("opwekkingstoestel, preferent", RelationIds.PreferredGenerator);
            // The copy constructor carries type, year and area over.
            var kopie = new Building(new Building { BuildingType = "Woongebouw", ConstructionYear = 1975, A_g = 120 });
            Assert.AreEqual("Woongebouw", kopie.BuildingType);
            Assert.AreEqual(1975, kopie.ConstructionYear);
            Assert.AreEqual(120, kopie.A_g);
        }
    }
}
