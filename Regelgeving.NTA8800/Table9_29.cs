/*
 * Gives a factor for a heating generator. Three generator types return 1. Two types dispatch on
 * energy carrier to stepped tables keyed by heat-pump source and supply temperature Tsup, and
 * every other type throws RegelgevingArgumentException. The table helpers return 0 instead of
 * throwing when Tsup exceeds 55 or the source has no row, and that 0 reaches the caller unchanged.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_29
    {
        internal static double COP_gi_mi(HeatingGeneratorTypeEnum GeneratorType, HeatPumpSourceEnum Source, EnergyCarrierEnum Carrier, double Tsup)
        {
            switch (GeneratorType)
            {
                case HeatingGeneratorTypeEnum.DirectElectric:
                case HeatingGeneratorTypeEnum.Warmtelevering:
                case HeatingGeneratorTypeEnum.ZonWarmwater:
                    // These three types ignore Source, Carrier and Tsup entirely.
                    return 1;
                case HeatingGeneratorTypeEnum.DirectGastankloos:
                case HeatingGeneratorTypeEnum.DirectGasSteenkool:
                    if (Carrier == EnergyCarrierEnum.Elektriciteit)
                        return COP_electric(Source, Tsup);
                    else if (Carrier == EnergyCarrierEnum.Gas)
                        return COP_gas(Source, Tsup);
                    // Any other carrier breaks out of the switch and reaches the throw below.
                    break;
            }
            // Reached by every generator type not listed above, and by the two dispatching types
            // with an unsupported carrier.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Each source row is a step function of Tsup with inclusive upper bounds 30, 35, 40, 45,
        /// 50 and 55; e.g. Bodem at Tsup 37 fails the 35 test and returns 4.45 from the 40 step.
        /// </summary>
        private static double COP_electric(HeatPumpSourceEnum Source, double Tsup)
        {
            switch (Source)
            {
                case HeatPumpSourceEnum.LuchtWater:
                    // This row drops by a constant 0.15 per 5-degree step, from 3.55 to 2.8.
                    if (Tsup <= 30) return 3.55;
                    if (Tsup <= 35) return 3.4;
                    if (Tsup <= 40) return 3.25;
                    if (Tsup <= 45) return 3.1;
                    if (Tsup <= 50) return 2.95;
                    if (Tsup <= 55) return 2.8;
                    // A Tsup above 55 leaves the switch and falls through to the return of 0
                    // below.
                    break;

                case HeatPumpSourceEnum.VentilatieLucht:
                    if (Tsup <= 30) return 3.4;
                    if (Tsup <= 35) return 3.25;
                    if (Tsup <= 40) return 3.15;
                    if (Tsup <= 45) return 3.05;
                    if (Tsup <= 50) return 2.9;
                    if (Tsup <= 55) return 2.8;
                    break;

                case HeatPumpSourceEnum.RioolWater:
                    if (Tsup <= 30) return 4.65;
                    if (Tsup <= 35) return 4.5;
                    if (Tsup <= 40) return 4.35;
                    if (Tsup <= 45) return 4.2;
                    if (Tsup <= 50) return 4.05;
                    if (Tsup <= 55) return 3.9;
                    break;

                case HeatPumpSourceEnum.Bodem:
                    if (Tsup <= 30) return 5.0;
                    if (Tsup <= 35) return 4.7;
                    if (Tsup <= 40) return 4.45;
                    if (Tsup <= 45) return 4.2;
                    if (Tsup <= 50) return 3.9;
                    if (Tsup <= 55) return 3.6;
                    break;

                case HeatPumpSourceEnum.Grondwater:
                    if (Tsup <= 30) return 4.3;
                    if (Tsup <= 35) return 4.1;
                    if (Tsup <= 40) return 3.9;
                    if (Tsup <= 45) return 3.7;
                    if (Tsup <= 50) return 3.5;
                    if (Tsup <= 55) return 3.3;
                    break;
            }
            // Zero, not an exception, for a Tsup above 55 or a source without a row here.
            return 0;
        }

        /// <summary>
        /// Same stepped layout and inclusive bounds as COP_electric but with lower values;
        /// LuchtWater and VentilatieLucht share one row.
        /// </summary>
        private static double COP_gas(HeatPumpSourceEnum Source, double Tsup)
        {
            switch (Source)
            {
                case HeatPumpSourceEnum.LuchtWater:
                case HeatPumpSourceEnum.VentilatieLucht:
                    if (Tsup <= 30) return 1.65;
                    if (Tsup <= 35) return 1.6;
                    if (Tsup <= 40) return 1.55;
                    if (Tsup <= 45) return 1.5;
                    if (Tsup <= 50) return 1.45;
                    if (Tsup <= 55) return 1.4;
                    // Example: VentilatieLucht at Tsup 52 passes only the 55 test and returns 1.4.
                    break;

                case HeatPumpSourceEnum.RioolWater:
                    if (Tsup <= 30) return 2.7;
                    if (Tsup <= 35) return 2.6;
                    if (Tsup <= 40) return 2.4;
                    if (Tsup <= 45) return 2.2;
                    if (Tsup <= 50) return 2.1;
                    if (Tsup <= 55) return 2.0;
                    break;

                case HeatPumpSourceEnum.Bodem:
                    if (Tsup <= 30) return 2.2;
                    if (Tsup <= 35) return 2.1;
                    if (Tsup <= 40) return 2.0;
                    if (Tsup <= 45) return 1.9;
                    if (Tsup <= 50) return 1.85;
                    if (Tsup <= 55) return 1.8;
                    break;

                case HeatPumpSourceEnum.Grondwater:
                    if (Tsup <= 30) return 1.95;
                    if (Tsup <= 35) return 1.9;
                    if (Tsup <= 40) return 1.85;
                    if (Tsup <= 45) return 1.8;
                    if (Tsup <= 50) return 1.75;
                    if (Tsup <= 55) return 1.7;
                    break;
            }
            // As in COP_electric, a Tsup above 55 or a source without a row returns 0.
            return 0;
        }
    }
}
