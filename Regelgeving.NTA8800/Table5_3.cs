/*
 * Keeps K_CO2, a public static dictionary keyed by EnergyCarrierEnum that any code may read, edit
 * or replace. SetDefaultsNTA8800 assigns a new dictionary with the same ten entries as the field
 * initializer and so discards any edits. Code that kept a reference to the old dictionary still
 * sees the old contents after the reset.
 */
using System.Collections.Generic;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// 5.7.7.2 tabel 12
    /// CO2 emissie factoren
    /// </summary>
    public static class Table5_3
    {
        /// <summary>
        /// NTA8800 Table 12
        /// K_CO2
        /// Carbon dioxide emission factor in kg/kWh
        /// Energiedragers bepaald door opdrachtgever
        /// </summary>
        public static Dictionary<EnergyCarrierEnum, double> K_CO2 = new Dictionary<EnergyCarrierEnum, double>()
                {{EnergyCarrierEnum.Elec, 0.34},
                {EnergyCarrierEnum.NaturalGas, 0.183},
                {EnergyCarrierEnum.NaturalGasComplete, 0.26},
                {EnergyCarrierEnum.LPG, 0.0},
                {EnergyCarrierEnum.BiogasComplete, 0.186},
                {EnergyCarrierEnum.HydrogenComplete, 0.372},
                {EnergyCarrierEnum.Coal, 0.17},
                {EnergyCarrierEnum.FurnaceOil, 0.17},
                {EnergyCarrierEnum.MotorFuel, 0.17/1.5},
                {EnergyCarrierEnum.PDMotorFuel, 0.17/1.5} };

        /// <summary>
        /// The literals must stay equal to the initializer above, or a reset gives different
        /// numbers than at startup; MotorFuel and PDMotorFuel both hold 0.17 / 1.5 ≈ 0.1133.
        /// </summary>
        public static void SetDefaultsNTA8800()
        {
            K_CO2 = new Dictionary<EnergyCarrierEnum, double>()
                {{EnergyCarrierEnum.Elec, 0.34},
                {EnergyCarrierEnum.NaturalGas, 0.183},
                {EnergyCarrierEnum.NaturalGasComplete, 0.26},
                {EnergyCarrierEnum.LPG, 0.0},
                {EnergyCarrierEnum.BiogasComplete, 0.186},
                {EnergyCarrierEnum.HydrogenComplete, 0.372},
                {EnergyCarrierEnum.Coal, 0.17},
                {EnergyCarrierEnum.FurnaceOil, 0.17},
                {EnergyCarrierEnum.MotorFuel, 0.17/1.5},
                {EnergyCarrierEnum.PDMotorFuel, 0.17/1.5} };
        }
    }
}
