using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.EzieData;

namespace Dh.Tests.RegelgevingEzieData
{
    [TestClass]
    public class EzieDataTests
    {
        [TestMethod]
        public void TabelVerbruik_LabelklasseEnVerbruiksType()
        {
            // Label "G" gives the traditional consumption and "A+++" the extra-economical one.
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, EzieApparaatVerbruikType.Traditioneel), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "G"));
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, EzieApparaatVerbruikType.ExtraZuinig), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "A+++"));
            // An unknown label gives 62.5 for a computer; for a washing machine it equals the
            // unknown consumption type.
            Assert.AreEqual(62.5, TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "X"));
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Wasmachine, EzieApparaatVerbruikType.Onbekend), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Wasmachine, "X"));
            // Overig has no power.
            Assert.AreEqual(0.0, TabelVerbruik.ApparaatVermogen(EzieApparaatType.Overig));
        }
    }
}
