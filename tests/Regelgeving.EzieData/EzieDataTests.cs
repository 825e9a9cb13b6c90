/*
 * Checks that the appliance table gives the same consumption for a label class string as for the
 * matching consumption type, and that an EzieModel finds its building in whichever building model
 * it holds at the moment. The second test builds two models in turn with the shared
 * RegelgevingModel helpers, and each Maak clears Inst, so Inst["woning"] always holds the latest
 * model's instance.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.EzieData;
using K = DorviNo.DhDbKlasseEnum;
using static Dh.Tests.RegelgevingSpui.RegelgevingModel;

namespace Dh.Tests.RegelgevingEzieData
{
    [TestClass]
    public class EzieDataTests
    {
        [TestMethod]
        public void TabelVerbruik_LabelklasseEnVerbruiksType()
        {
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, EzieApparaatVerbruikType.Traditioneel), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "G"));
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, EzieApparaatVerbruikType.ExtraZuinig), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "A+++"));
            // An unrecognised label class such as "X" still gives a computer a number, 62.5,
            // instead of failing.
            Assert.AreEqual(62.5, TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Computer, "X"));
            // For a washing machine, an unrecognised label class falls back to the value of the
            // Onbekend consumption type.
            Assert.AreEqual(TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Wasmachine, EzieApparaatVerbruikType.Onbekend), TabelVerbruik.ApparaatVerbruik(EzieApparaatType.Wasmachine, "X"));
            Assert.AreEqual(0.0, TabelVerbruik.ApparaatVermogen(EzieApparaatType.Overig));
        }

        /// <summary>A model with one building (a space group of the building type), kept in Inst["woning"].</summary>
        static DhGebouwModel.DhGebouwModel Woning(string naam)
        {
            var gm = Maak(naam, m =>
            {
                // The type object is made first, with the fixed id DeelObjectIds.GebouwType.
                // Object finds it by class and name, so Bo's part lookup for (RUGSO, "Woning")
                // reuses it instead of making a second one.
                Object(m, K.RUGSO, "Woning", DeelObjectIds.GebouwType);
                Bo(m, K.RUG, "woning", (K.RUGSO, "Woning"), (K.RUGST, ""), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
            });
            Nieuw(gm, "woning");
            return gm;
        }

        [TestMethod]
        public void EzieModel_TweedeGebouwmodel_ZoektZijnEigenGebouw()
        {
            var ezie = new EzieModel { Gebouwmodel = Woning("ezie1") };
            Assert.AreEqual(Inst["woning"], ezie.GebouwId);
            // Maak has cleared Inst, so Inst["woning"] is now the second model's instance;
            // GebouwId must follow the model it holds now, not an id taken from the first.
            ezie.Gebouwmodel = Woning("ezie2");
            Assert.AreEqual(Inst["woning"], ezie.GebouwId);
        }
    }
}
