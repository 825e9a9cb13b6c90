/*
 * Checks NTA 8800 tables and formulas against fixed values: primary energy factors and CO2
 * coefficients per carrier, conversion factors to kWh, effective internal mass for combinations of
 * construction mass, and three temperature formulas for energy needs. Carriers the tables do not
 * cover must raise RegelgevingArgumentException rather than return a value.
 */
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
            Assert.AreEqual(1.0, Table5_2.f_P_del(EnergyCarrierEnum.LPG));
            // Motor fuel gets a third of electricity's factor, about 0.4833.
            Assert.AreEqual(1.45 / 3.0, Table5_2.f_P_del(EnergyCarrierEnum.PDMotorFuel), 1e-12);
            // Coal has no row and, like Unknown below, raises an exception.
            Assert.ThrowsException<RegelgevingArgumentException>(() => Table5_2.f_P_del(EnergyCarrierEnum.Coal));
            Assert.ThrowsException<RegelgevingArgumentException>(() => Table5_2.f_P_del(EnergyCarrierEnum.Unknown));
            // K_CO2 is indexed directly by the carrier rather than called.
            Assert.AreEqual(0.183, Table5_3.K_CO2[EnergyCarrierEnum.Gas]);
        }

        [TestMethod]
        public void OmrekenfactorNaarKWh()
        {
            Assert.AreEqual(3.6 / 35.17, Conversion.GetConversionFactor(EnergyCarrierEnum.Gas), 1e-12);
            Assert.AreEqual(0.0036, Conversion.GetConversionFactor(EnergyCarrierEnum.Electricity), 1e-12);
            Assert.AreEqual(3.6 / 37.9, Conversion.GetConversionFactor(EnergyCarrierEnum.FuelOil), 1e-12);
            // LPG's conversion factor is exactly 1, while gas, electricity and fuel oil each get
            // their own factor.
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
            // The boolean argument changes the result: with true, heavy and medium give 250.
            Assert.AreEqual(250, Table7_10V3.D_m_int_eff_zi(zwaar, middel, true));
            Assert.AreEqual(180, Table7_10V3.D_m_int_eff_zi(licht, zwaar, true));
            // An Unknown mass type gives -1 instead of raising an exception.
            Assert.AreEqual(-1, Table7_10V3.D_m_int_eff_zi(licht, ConstructionMethodMassType.Unknown, false));
        }

        [TestMethod]
        public void TemperaturenEnergiebehoefte()
        {
            // f_mod_sp once in the numerator: 1 * (0.5 * 2) * (20 - 10) / (0.5 * 2 + 1) = 5
            Assert.AreEqual(5, FormulasEnergyNeeds.DTheta_int_set_H_zi_mi(1, 0.5, 2, 20, 10, 1), 1e-12);
            // heat taken out by cooling lowers the temperature: 10 + (300 - 100) / (100 * 0.001 * 1000) = 12
            Assert.AreEqual(12, FormulasEnergyNeeds.T_int_op_C_zi_mi(10, 100, 300, 100, 1000), 1e-12);
            // an unheated space with b = 0.25 between 20 and 0: 20 - 0.25 * 20 = 15
            Assert.AreEqual(15, FormulasEnergyNeeds.T_ztu_zi_HC_mi(20, 0.25, 0), 1e-12);
        }
    }
}
