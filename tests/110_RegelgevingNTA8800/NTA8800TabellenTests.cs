using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;

namespace Dh.Tests.RegelgevingNTA8800
{
    [TestClass]
    public class NTA8800TabellenTests
    {
        [TestMethod]
        public void PrimaireEnergiefactorPerDrager()
        {
            // the carriers as 111 names them reach the rows 110's table names otherwise
            Assert.AreEqual(1.45, Table5_2.f_P_del(EnergyCarrierEnum.Electricity));
            Assert.AreEqual(1.0, Table5_2.f_P_del(EnergyCarrierEnum.Gas));
            Assert.AreEqual(1.45 / 3.0, Table5_2.f_P_del(EnergyCarrierEnum.PDMotorFuel), 1e-12);
            Assert.ThrowsException<RegelgevingArgumentException>(() => Table5_2.f_P_del(EnergyCarrierEnum.Coal));
            Assert.ThrowsException<RegelgevingArgumentException>(() => Table5_2.f_P_del(EnergyCarrierEnum.Unknown));
            Assert.AreEqual(0.183, Table5_3.K_CO2[EnergyCarrierEnum.Gas]);
        }

        [TestMethod]
        public void OmrekenfactorNaarKWh()
        {
            Assert.AreEqual(3.6 / 35.17, Conversion.GetConversionFactor(EnergyCarrierEnum.Gas), 1e-12);
            Assert.AreEqual(0.0036, Conversion.GetConversionFactor(EnergyCarrierEnum.Electricity), 1e-12);
            Assert.AreEqual(3.6 / 17.2, Conversion.GetConversionFactor(EnergyCarrierEnum.FuelOil), 1e-12);
            Assert.AreEqual(1, Conversion.GetConversionFactor(EnergyCarrierEnum.LPG));
        }

        [TestMethod]
        public void WarmtecapaciteitNaarMassa()
        {
            var licht = ConstructionMethodMassType.Licht;
            var middel = ConstructionMethodMassType.Middel;
            var zwaar = ConstructionMethodMassType.Zwaar;
            Assert.AreEqual(80, Table7_10V3.D_m_int_eff_zi(licht, licht, false));
            Assert.AreEqual(180, Table7_10V3.D_m_int_eff_zi(zwaar, licht, false));
            Assert.AreEqual(360, Table7_10V3.D_m_int_eff_zi(middel, middel, false));
            Assert.AreEqual(250, Table7_10V3.D_m_int_eff_zi(zwaar, middel, true));
            Assert.AreEqual(180, Table7_10V3.D_m_int_eff_zi(licht, zwaar, true));
            Assert.AreEqual(-1, Table7_10V3.D_m_int_eff_zi(licht, ConstructionMethodMassType.Unknown, false));
        }
    }
}
