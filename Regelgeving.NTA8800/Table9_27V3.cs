/*
 * Gives the generator factor COP_gi_mi for a heating generator from its type, energy carrier, heat
 * pump source, source temperature class and supply temperature Tsup. COP_gi_mi returns 1 for types
 * that are not heat pumps, sends heat pumps and thermoboilers to COP_electric or COP_gas by energy
 * carrier, and throws otherwise. Both helpers pick a value from stepped Tsup bands with inclusive
 * upper bounds. For some sources only, they multiply that value by the caller's c_source. The
 * class holds no state.
 */
using Regelgeving.NTA8800Data;
using System;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// https://www.uitvoeringregelgevingvoorbouwen.nl/documenten/09_installaties_v3_tabellen.pdf
    /// </summary>
    static class Table9_27V3
    {
        /// <summary>
        /// HP_emission_air defaults to false, so callers that omit it never reach the fixed 2.8
        /// shortcut. For heat pumps the Generator must have EnergyCarrier and HeatPumpSource set,
        /// and on the electric path also HeatPumpSourceTemperature and ImprovedDesign.
        /// </summary>
        internal static double COP_gi_mi(HeatingGenerator Generator, double Tsup, double c_source, bool HP_emission_air = false)
        {
            switch (Generator.GeneratorType)
            {
                // WKK returns 1 on its own, and Elektra, HRK and Ketel return the same 1 below.
                // None of these reads Tsup or c_source.
                case HeatingGeneratorTypeEnum.WKK:
                    return 1;

                case HeatingGeneratorTypeEnum.Elektra:
                case HeatingGeneratorTypeEnum.HRK:
                case HeatingGeneratorTypeEnum.Ketel:
                    return 1;

                case HeatingGeneratorTypeEnum.Warmtepomp:
                case HeatingGeneratorTypeEnum.Thermoboiler:
                    // The single & evaluates both bool operands. A dynamic-air source with air
                    // emission returns 2.8 whatever the carrier, Tsup, c_source or improved
                    // design.
                    if ((Generator.HeatPumpSource == HeatPumpSourceEnum.Air_Dynamic) & HP_emission_air)
                        return 2.8;
                    if (Generator.EnergyCarrier == EnergyCarrierEnum.Elektriciteit)
                        return COP_electric(Generator.HeatPumpSource, Generator.HeatPumpSourceTemperature, Tsup, c_source, Generator.ImprovedDesign);
                    if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas)
                        return COP_gas(Generator.HeatPumpSource, Tsup, c_source);
                    // A heat pump or thermoboiler whose carrier is neither Elektriciteit nor Gas
                    // breaks out of the switch and throws the RegelgevingArgumentException, as
                    // does any unlisted generator type.
                    break;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Picks a base COP from Tsup bands, chosen by source temperature class and, for Laag and
        /// Middel, also by source type. Improved selects a second, higher table for Environment,
        /// ground and Air_Dynamic that stops at 55 and gives 1 above it. Example: Environment, not
        /// improved, Tsup 42 and c_source 0.9 fall in the 45 band, giving 3.4 × 0.9 = 3.06.
        /// </summary>
        static double COP_electric(HeatPumpSourceEnum Source, HeatPumpSourceTemperatureEnum SourceTemp, double Tsup, double c_source, bool Improved)
        {
            // Stays 0 if no case assigns it, and that 0 is what an unlisted SourceTemp, or an
            // unlisted Source under Laag or Middel, returns.
            double result = 0;
            switch (SourceTemp)
            {
                case HeatPumpSourceTemperatureEnum.Laag:
                case HeatPumpSourceTemperatureEnum.Middel:
                    switch (Source)
                    {
                        case HeatPumpSourceEnum.Environment:
                            if (Improved)
                            {
                                if (Tsup <= 30) result = 4.55;
                                else if (Tsup <= 35) result = 4.4;
                                else if (Tsup <= 40) result = 4.25;
                                else if (Tsup <= 45) result = 4.1;
                                else if (Tsup <= 50) result = 3.9;
                                else if (Tsup <= 55) result = 3.7;
                                else result = 1;
                            }
                            else
                            {
                                // The unimproved tables extend to the 70 band. Any Tsup above 70
                                // gives 1, and that 1 is still scaled by c_source on the return
                                // below.
                                if (Tsup <= 30) result = 4;
                                else if (Tsup <= 35) result = 3.8;
                                else if (Tsup <= 40) result = 3.6;
                                else if (Tsup <= 45) result = 3.4;
                                else if (Tsup <= 50) result = 3.2;
                                else if (Tsup <= 55) result = 3;
                                else if (Tsup <= 60) result = 2.4;
                                else if (Tsup <= 65) result = 2.3;
                                else if (Tsup <= 70) result = 2.1;
                                else result = 1;
                            }
                            return result * c_source;

                        case HeatPumpSourceEnum.Ground_Borehole:
                        case HeatPumpSourceEnum.Ground_Horizontal:
                            if (Improved)
                            {
                                if (Tsup <= 30) result = 5.2;
                                else if (Tsup <= 35) result = 5;
                                else if (Tsup <= 40) result = 4.8;
                                else if (Tsup <= 45) result = 4.6;
                                else if (Tsup <= 50) result = 4.4;
                                else if (Tsup <= 55) result = 4.2;
                                else result = 1;
                            }
                            else
                            {
                                if (Tsup <= 30) result = 4.7;
                                else if (Tsup <= 35) result = 4.5;
                                else if (Tsup <= 40) result = 4.3;
                                else if (Tsup <= 45) result = 4.1;
                                else if (Tsup <= 50) result = 3.9;
                                else if (Tsup <= 55) result = 3.7;
                                else if (Tsup <= 60) result = 2.9;
                                else if (Tsup <= 65) result = 2.7;
                                else if (Tsup <= 70) result = 2.6;
                                else result = 1;
                            }
                            return result * c_source;

                        // Air_Dynamic and Air_Static return their table value without c_source,
                        // unlike the Environment, ground and water cases.
                        case HeatPumpSourceEnum.Air_Dynamic:
                            if (Improved)
                            {
                                if (Tsup <= 30) result = 3.5;
                                else if (Tsup <= 35) result = 3.35;
                                else if (Tsup <= 40) result = 3.15;
                                else if (Tsup <= 45) result = 3.0;
                                else if (Tsup <= 50) result = 2.8;
                                else if (Tsup <= 55) result = 2.6;
                                else result = 1;
                            }
                            else
                            {
                                // The unimproved Air_Dynamic values stay between 2.4 and 2.25 up
                                // to 55, with repeated values in the 30/35 and 45/50 bands.
                                if (Tsup <= 30) result = 2.4;
                                else if (Tsup <= 35) result = 2.4;
                                else if (Tsup <= 40) result = 2.35;
                                else if (Tsup <= 45) result = 2.3;
                                else if (Tsup <= 50) result = 2.3;
                                else if (Tsup <= 55) result = 2.25;
                                else if (Tsup <= 60) result = 1.8;
                                else if (Tsup <= 65) result = 1.7;
                                else if (Tsup <= 70) result = 1.6;
                                else result = 1;
                            }
                            return result;

                        case HeatPumpSourceEnum.Air_Static:
                            if (Tsup <= 30) result = 3.9;
                            else if (Tsup <= 35) result = 3.65;
                            else if (Tsup <= 40) result = 3.55;
                            else if (Tsup <= 45) result = 3.45;
                            else if (Tsup <= 50) result = 3.35;
                            else if (Tsup <= 55) result = 3.25;
                            else if (Tsup <= 60) result = 2.6;
                            else if (Tsup <= 65) result = 2.4;
                            else if (Tsup <= 70) result = 2.3;
                            else result = 1;
                            return result;
                    }
                    // Reached only when Source matches none of the inner cases. Result is still 0
                    // and is returned at the end.
                    break;
                // The water classes ignore Source and Improved and each use one table scaled by
                // c_source. For example, WaterLagerDan15 at Tsup 50 with c_source 1 gives 4.1.
                case HeatPumpSourceTemperatureEnum.WaterLagerDan15:
                    if (Tsup <= 30) result = 5.1;
                    else if (Tsup <= 35) result = 4.8;
                    else if (Tsup <= 40) result = 4.5;
                    else if (Tsup <= 45) result = 4.3;
                    else if (Tsup <= 50) result = 4.1;
                    else if (Tsup <= 55) result = 3.8;
                    else if (Tsup <= 60) result = 3.0;
                    else if (Tsup <= 65) result = 2.8;
                    else if (Tsup <= 70) result = 2.6;
                    else result = 1;
                    return result * c_source;

                case HeatPumpSourceTemperatureEnum.Temp_Boven15:
                    if (Tsup <= 30) result = 5.4;
                    else if (Tsup <= 35) result = 5.1;
                    else if (Tsup <= 40) result = 4.8;
                    else if (Tsup <= 45) result = 4.5;
                    else if (Tsup <= 50) result = 4.2;
                    else if (Tsup <= 55) result = 4.0;
                    else if (Tsup <= 60) result = 3.1;
                    else if (Tsup <= 65) result = 2.9;
                    else if (Tsup <= 70) result = 2.7;
                    else result = 1;
                    return result * c_source;

                // Temp_Hoog starts with a single band up to 45, and its later entries are written
                // as differences: 7.2 - 0.4 = 6.8 up to 50, falling to 4.5 - 0.7 = 3.8 up to 70.
                case HeatPumpSourceTemperatureEnum.Temp_Hoog:
                    if (Tsup <= 45) result = 8.3;
                    else if (Tsup <= 50) result = 7.2 - 0.4;
                    else if (Tsup <= 55) result = 6.3 - 0.6;
                    else if (Tsup <= 60) result = 5.6 - 0.7;
                    else if (Tsup <= 65) result = 5.0 - 0.7;
                    else if (Tsup <= 70) result = 4.5 - 0.7;
                    else result = 1;
                    return result * c_source;
            }
            return result;
        }

        /// <summary>
        /// Gas heat pumps use one table for Environment and both ground sources, scaled by
        /// c_source, and another for Air_Dynamic, returned unscaled. Above 55 both give 0.1, and
        /// any other source, including Air_Static, leaves result at 0.
        /// </summary>
        static double COP_gas(HeatPumpSourceEnum Source, double Tsup, double c_source)
        {
            double result = 0;
            switch (Source)
            {
                case HeatPumpSourceEnum.Environment:
                case HeatPumpSourceEnum.Ground_Borehole:
                case HeatPumpSourceEnum.Ground_Horizontal:
                    if (Tsup <= 30) result = 1.35;
                    else if (Tsup <= 35) result = 1.30;
                    else if (Tsup <= 40) result = 1.25;
                    else if (Tsup <= 45) result = 1.20;
                    else if (Tsup <= 50) result = 1.15;
                    else if (Tsup <= 55) result = 1.10;
                    else result = 0.1;
                    return result * c_source;

                case HeatPumpSourceEnum.Air_Dynamic:
                    if (Tsup <= 30) result = 1.25;
                    else if (Tsup <= 35) result = 1.20;
                    else if (Tsup <= 40) result = 1.15;
                    else if (Tsup <= 45) result = 1.10;
                    else if (Tsup <= 50) result = 1.05;
                    else if (Tsup <= 55) result = 1.0;
                    else result = 0.1;
                    // The break falls through to the unscaled return below, so c_source has no
                    // effect for Air_Dynamic.
                    break;
            }
            return result;
        }
    }
}
