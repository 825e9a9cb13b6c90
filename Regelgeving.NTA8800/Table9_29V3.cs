/*
 * Gives COP_gi_mi from a second set of stepped tables that, unlike Table9_27V3, take only the
 * generator and Tsup: there is no c_source scaling and no emission flag. COP_gi_mi returns 1 for
 * WKK, Elektra and HRK, sends heat pumps and thermoboilers to COP_electric or COP_gas by energy
 * carrier, and throws otherwise. Band limits are inclusive upper bounds checked in ascending
 * order, so the first limit that Tsup does not exceed decides the value.
 */
using Regelgeving.NTA8800Data;
using System;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// https://www.uitvoeringregelgevingvoorbouwen.nl/documenten/09_installaties_v3_tabellen.pdf
    /// </summary>
    static class Table9_29V3
    {
        /// <summary>
        /// Reads GeneratorType first. For heat pumps it then reads EnergyCarrier, HeatPumpSource
        /// and, on the electric path, HeatPumpSourceTemperature.
        /// </summary>
        internal static double COP_gi_mi(HeatingGenerator Generator, double Tsup)
        {
            switch (Generator.GeneratorType)
            {
                // Ketel is not listed here, so a Ketel generator reaches the throw below, whereas
                // Table9_27V3 returns 1 for it.
                case HeatingGeneratorTypeEnum.WKK:
                case HeatingGeneratorTypeEnum.Elektra:
                case HeatingGeneratorTypeEnum.HRK:
                    return 1;

                case HeatingGeneratorTypeEnum.Warmtepomp:
                case HeatingGeneratorTypeEnum.Thermoboiler:
                    if (Generator.EnergyCarrier == EnergyCarrierEnum.Elektriciteit)
                        return COP_electric(Generator.HeatPumpSource, Generator.HeatPumpSourceTemperature, Tsup);
                    if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas)
                        return COP_gas(Generator.HeatPumpSource, Tsup);
                    // Carriers other than Elektriciteit and Gas break out and throw, as do
                    // unlisted generator types.
                    break;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Ignores ImprovedDesign. Under Laag or Middel each source has its own table ending at 55,
        /// above which it returns 1. Example: Ground_Borehole at Tsup 47 skips the 30, 35, 40 and
        /// 45 bands and returns 3.9.
        /// </summary>
        static double COP_electric(HeatPumpSourceEnum Source, HeatPumpSourceTemperatureEnum SourceTemp, double Tsup)
        {
            switch (SourceTemp)
            {
                case HeatPumpSourceTemperatureEnum.Laag:
                case HeatPumpSourceTemperatureEnum.Middel:
                    switch (Source)
                    {
                        case HeatPumpSourceEnum.Environment:
                            // A Tsup of exactly 30 returns 3.55, while 30.1 moves to the 35 band
                            // and returns 3.4.
                            if (Tsup <= 30) return 3.55;
                            else if (Tsup <= 35) return 3.4;
                            else if (Tsup <= 40) return 3.25;
                            else if (Tsup <= 45) return 3.1;
                            else if (Tsup <= 50) return 2.95;
                            else if (Tsup <= 55) return 2.8;
                            else return 1;

                        case HeatPumpSourceEnum.Air_Dynamic:
                            if (Tsup <= 30) return 3.4;
                            else if (Tsup <= 35) return 3.25;
                            else if (Tsup <= 40) return 3.15;
                            else if (Tsup <= 45) return 3.05;
                            else if (Tsup <= 50) return 2.9;
                            else if (Tsup <= 55) return 2.8;
                            else return 1;

                        // Air_Static has the highest of the environment and air tables under
                        // Laag/Middel here, starting at 4.65.
                        case HeatPumpSourceEnum.Air_Static:
                            if (Tsup <= 30) return 4.65;
                            else if (Tsup <= 35) return 4.5;
                            else if (Tsup <= 40) return 4.35;
                            else if (Tsup <= 45) return 4.2;
                            else if (Tsup <= 50) return 4.05;
                            else if (Tsup <= 55) return 3.9;
                            else return 1;

                        case HeatPumpSourceEnum.Ground_Borehole:
                            if (Tsup <= 30) return 5.0;
                            else if (Tsup <= 35) return 4.7;
                            else if (Tsup <= 40) return 4.45;
                            else if (Tsup <= 45) return 4.2;
                            else if (Tsup <= 50) return 3.9;
                            else if (Tsup <= 55) return 3.6;
                            else return 1;

                        // Ground_Horizontal has its own table here, while Table9_27V3 puts both
                        // ground sources in one case.
                        case HeatPumpSourceEnum.Ground_Horizontal:
                            if (Tsup <= 30) return 4.3;
                            else if (Tsup <= 35) return 4.1;
                            else if (Tsup <= 40) return 3.9;
                            else if (Tsup <= 45) return 3.7;
                            else if (Tsup <= 50) return 3.5;
                            else if (Tsup <= 55) return 3.3;
                            else return 1;
                    }
                    // Reached only for a Source not listed under Laag or Middel, and control then
                    // falls to the final return of 0.
                    break;
                // The water classes ignore Source, run to the 70 band and return 1 above it.
                case HeatPumpSourceTemperatureEnum.WaterLagerDan15:
                    if (Tsup <= 30) return 5.4;
                    else if (Tsup <= 35) return 5.0;
                    else if (Tsup <= 40) return 4.7;
                    else if (Tsup <= 45) return 4.4;
                    else if (Tsup <= 50) return 4.1;
                    else if (Tsup <= 55) return 3.7;
                    else if (Tsup <= 60) return 2.9;
                    else if (Tsup <= 65) return 2.7;
                    else if (Tsup <= 70) return 2.6;
                    else return 1;

                case HeatPumpSourceTemperatureEnum.Temp_Boven15:
                    if (Tsup <= 30) return 5.8;
                    else if (Tsup <= 35) return 5.3;
                    else if (Tsup <= 40) return 4.9;
                    else if (Tsup <= 45) return 4.6;
                    else if (Tsup <= 50) return 4.2;
                    else if (Tsup <= 55) return 3.9;
                    else if (Tsup <= 60) return 3.2;
                    else if (Tsup <= 65) return 2.9;
                    else if (Tsup <= 70) return 2.7;
                    else return 1;

                // Temp_Hoog has one band up to 45 returning 9.2, then steps down to 4.1 at 70.
                case HeatPumpSourceTemperatureEnum.Temp_Hoog:
                    if (Tsup <= 45) return 9.2;
                    else if (Tsup <= 50) return 7.3;
                    else if (Tsup <= 55) return 6.2;
                    else if (Tsup <= 60) return 5.2;
                    else if (Tsup <= 65) return 4.6;
                    else if (Tsup <= 70) return 4.1;
                    else return 1;
            }
            // An unlisted SourceTemp, or the break above, returns 0 rather than throwing.
            return 0;
        }

        /// <summary>
        /// Environment and Air_Dynamic share one table, while Air_Static and the two ground sources
        /// each have their own. Above 55 every table returns 0, not the 0.1 of Table9_27V3. The
        /// default case also returns 0, so a 0 result can come from either an out-of-range Tsup or
        /// an unlisted source.
        /// </summary>
        static double COP_gas(HeatPumpSourceEnum Source, double Tsup)
        {
            switch (Source)
            {
                case HeatPumpSourceEnum.Environment:
                case HeatPumpSourceEnum.Air_Dynamic:
                    if (Tsup <= 30) return 1.65;
                    else if (Tsup <= 35) return 1.60;
                    else if (Tsup <= 40) return 1.55;
                    else if (Tsup <= 45) return 1.50;
                    else if (Tsup <= 50) return 1.45;
                    else if (Tsup <= 55) return 1.4;
                    else return 0;

                case HeatPumpSourceEnum.Air_Static:
                    if (Tsup <= 30) return 2.7;
                    else if (Tsup <= 35) return 2.6;
                    else if (Tsup <= 40) return 2.4;
                    else if (Tsup <= 45) return 2.2;
                    else if (Tsup <= 50) return 2.1;
                    else if (Tsup <= 55) return 2.0;
                    else return 0;

                // The Ground_Borehole gas values fall only 0.4 across the six bands, from 2.2 to
                // 1.8.
                case HeatPumpSourceEnum.Ground_Borehole:
                    if (Tsup <= 30) return 2.2;
                    else if (Tsup <= 35) return 2.1;
                    else if (Tsup <= 40) return 2.0;
                    else if (Tsup <= 45) return 1.9;
                    else if (Tsup <= 50) return 1.85;
                    else if (Tsup <= 55) return 1.8;
                    else return 0;

                case HeatPumpSourceEnum.Ground_Horizontal:
                    if (Tsup <= 30) return 1.95;
                    else if (Tsup <= 35) return 1.9;
                    else if (Tsup <= 40) return 1.85;
                    else if (Tsup <= 45) return 1.8;
                    else if (Tsup <= 50) return 1.75;
                    else if (Tsup <= 55) return 1.7;
                    else return 0;

                default: return 0;
            }
        }
    }
}
