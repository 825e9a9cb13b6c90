/*
 * Maps an EnergyCarrierEnum to f_P_del through a switch. Table5_4.f_Pren answers 0.0 for carriers
 * it does not list, but this method throws RegelgevingArgumentException for Coal, MotorFuel and
 * any unlisted carrier. Callers must therefore pass only carriers that have a value here.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// 5.7.6.4
    /// </summary>
    public static class Table5_2
    {
        /// <summary>
        /// NTA8800 Tabel 10
        /// f_P_del
        /// Primary energy factor for delivered energy
        /// Energiedragers bepaald door opdrachtgever, 
        /// </summary>
        public static double f_P_del(EnergyCarrierEnum Carrier)
        {
            switch (Carrier)
            {
                case EnergyCarrierEnum.Elec:
                    return 1.45;

                case EnergyCarrierEnum.NaturalGas:
                case EnergyCarrierEnum.NaturalGasComplete:
                    return 1.0;

                // LPG is given 1.0 here, as in Table5_4.f_Pren.
                case EnergyCarrierEnum.LPG:
                    return 1.0;

                case EnergyCarrierEnum.BiogasComplete:
                    return 0.5;

                case EnergyCarrierEnum.HydrogenComplete:
                    return 1.0;

                case EnergyCarrierEnum.Coal:
                    // Coal and MotorFuel have their own cases, but both end in the same exception
                    // as the default.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

                case EnergyCarrierEnum.FurnaceOil:
                    return 0.90;

                case EnergyCarrierEnum.MotorFuel:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

                case EnergyCarrierEnum.PDMotorFuel:
                    // Derived from the Elec case: 1.45 / 3 ≈ 0.483, so changing the Elec value
                    // also changes this one.
                    return f_P_del(EnergyCarrierEnum.Elec) / 3.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
