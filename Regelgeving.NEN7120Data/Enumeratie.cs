/*
 * Converts text labels and numbers from input into NEN 7120 enum values, and builds the ordered
 * list of energy carriers. Every method is static and keeps no state, so calls can come in any
 * order. Some converters start from Onbekend and keep it when nothing matches. The pipe diameter,
 * transport and both thickness converters always pick a concrete value instead. String converters
 * that call ToLower or ToUpper on their argument throw NullReferenceException for null.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{

    /// <summary>
    /// Container for NEN 7120 specific, but generic Enums.
    /// </summary>
    public static class Enumeratie
    {
        #region Enums

        /// <summary>
        /// Lists the energy carriers, with electricity added last.
        /// </summary>
        public static List<EnergiedragerEnum> Energiedragers()
        {
            // The loop treats its counter as the enum's integer value, so it walks values 1 up to
            // the member count minus 2. Value 0 and the value equal to count minus 1 are never
            // added here. With 6 members, i runs 1 to 4.
            List<EnergiedragerEnum> result = new List<EnergiedragerEnum>();
            for (int i = 1; i < Enum.GetValues(typeof(EnergiedragerEnum)).Length - 1; i++)
                if (i != (int)EnergiedragerEnum.Elektriciteit && i != (int)EnergiedragerEnum.GroenGas)
                    result.Add((EnergiedragerEnum)i);
            // Elektriciteit is skipped inside the loop so that it is added only here. GroenGas is
            // skipped and never added.
            result.Add(EnergiedragerEnum.Elektriciteit);
            return result;
        }

        /// <summary>
        /// Converts from a string to a value of the BeschaduwingSituatieEnum enum type.
        /// </summary>
        /// <param name="BeschaduwingssituatieStr">Beschaduwingssituatie string</param>
        /// <returns>NEN 7120 beschaduwingssituatie</returns>
        public static BeschaduwingSituatieEnum VanStringNaarBeschaduwingSituatie(string BeschaduwingssituatieStr)
        {
            BeschaduwingSituatieEnum result = BeschaduwingSituatieEnum.Onbekend;

            // Matching is case-insensitive and by substring, and the first matching phrase wins.
            // For example, "Minimale belemmering, meest ongunstig" gives MinimaleBelemmering. Text
            // with none of the phrases keeps Onbekend.
            if      (BeschaduwingssituatieStr.ToLower().Contains("minimale belemmering")) result = BeschaduwingSituatieEnum.MinimaleBelemmering;
            else if (BeschaduwingssituatieStr.ToLower().Contains("constante belemmering")) result = BeschaduwingSituatieEnum.ConstanteBelemmering;
            else if (BeschaduwingssituatieStr.ToLower().Contains("constante overstek"))        result = BeschaduwingSituatieEnum.ConstanteOverstek;
            else if (BeschaduwingssituatieStr.ToLower().Contains("zijbelemmering linkerzijde")) result = BeschaduwingSituatieEnum.ZijbelemmeringLinks;
            else if (BeschaduwingssituatieStr.ToLower().Contains("zijbelemmering rechterzijde")) result = BeschaduwingSituatieEnum.ZijbelemmeringRechts;
            else if (BeschaduwingssituatieStr.ToLower().Contains("zijbelemmering beide zijden")) result = BeschaduwingSituatieEnum.ZijbelemmeringBeide;
            else if (BeschaduwingssituatieStr.ToLower().Contains("zijbelemmering(en)")) result = BeschaduwingSituatieEnum.ZijbelemmeringBeide;
            else if (BeschaduwingssituatieStr.ToLower().Contains("volledige belemmering")) result = BeschaduwingSituatieEnum.VolledigeBelemmering;
            else if (BeschaduwingssituatieStr.ToLower().Contains("meest ongunstig")) result = BeschaduwingSituatieEnum.MeestOngunstig;

            return result;
        }

        public static LeidingDiameterEnum VanStringNaarLeidingdiameter(string LeidingdiameterStr)
        {
            LeidingDiameterEnum result = LeidingDiameterEnum.Onbekend;

            // Only these exact lowercase labels count. Any other text, including empty, falls to
            // GroterDan10, so Onbekend is never returned.
            if (LeidingdiameterStr.ToLower() == "0 < diameter 2/3 leiding aanrecht < 8mm" || LeidingdiameterStr.ToLower() == "diameter <= 8mm") result = LeidingDiameterEnum.KleinerGelijk8;
            else if (LeidingdiameterStr.ToLower() == "0 < diameter 2/3 leiding aanrecht < 10mm" || LeidingdiameterStr.ToLower() == "8 < diameter <= 10mm") result = LeidingDiameterEnum.KleinerGelijk10;
            else result = LeidingDiameterEnum.GroterDan10;

            return result;
        }
        public static WarmtepompTypeEnum VanStringNaarWarmtepomptype(string BronStr)
        {
            WarmtepompTypeEnum result = WarmtepompTypeEnum.Onbekend;
            // Labels are matched whole and case-insensitively. "bodem/buitenlucht" counts as
            // Bodem, not Buitenlucht. Unrecognised text stays Onbekend.
            if (BronStr.ToLower() == "bodem" || BronStr.ToLower() == "bodem/buitenlucht") result = WarmtepompTypeEnum.Bodem;
            else if (BronStr.ToLower() == "buitenlucht") result = WarmtepompTypeEnum.Buitenlucht;
            else if (BronStr.ToLower() == "grondwater" || BronStr.ToLower() == "grondwater/acquifer") result = WarmtepompTypeEnum.Grondwater;
            else if (BronStr.ToLower() == "oppervlaktewater") result = WarmtepompTypeEnum.Oppervlaktewater;
            else if (BronStr.ToLower().Contains("retourlucht") || BronStr.ToLower() == "warmte uit retour-/afvoerlucht") result = WarmtepompTypeEnum.Retourlucht;

            return result;
        }
        public static OntwerpaanvoertemperatuurEnum VanStringNaarOntwerpaanvoertemperatuur(string TempStr)
        {
            OntwerpaanvoertemperatuurEnum result = OntwerpaanvoertemperatuurEnum.Onbekend;
            // The comparison is exact and case-sensitive, including spaces and the degree sign. A
            // band above 55°C, or any other spelling, gives Onbekend.
            if (TempStr == "T <= 30°C") result = OntwerpaanvoertemperatuurEnum.KleinerGelijk30;
            else if (TempStr == "30 < T <= 35°C") result = OntwerpaanvoertemperatuurEnum.GroterDan30KleinerGelijk35;
            else if (TempStr == "35 < T <= 40°C") result = OntwerpaanvoertemperatuurEnum.GroterDan35KleinerGelijk40;
            else if (TempStr == "40 < T <= 45°C") result = OntwerpaanvoertemperatuurEnum.GroterDan40KleinerGelijk45;
            else if (TempStr == "45 < T <= 50°C") result = OntwerpaanvoertemperatuurEnum.GroterDan45KleinerGelijk50;
            else if (TempStr == "50 < T <= 55°C") result = OntwerpaanvoertemperatuurEnum.GroterDan50KleinerGelijk55;

            return result;
        }
        public static VerwarmingssysteemEnum VanStringNaarVerwarmingssysteem(string SysteemStr)
        {
            // The argument is ignored, so every input, null included, gives IndividueelWater.
            return VerwarmingssysteemEnum.IndividueelWater;
        }
        public static WarmteAfgifteEnum VanStringNaarWarmteAfgifte(string AfgifteStr)
        {
            // The argument is ignored, so every input gives RadiatorRCGroterGelijkTweeEnHalf.
            return WarmteAfgifteEnum.RadiatorRCGroterGelijkTweeEnHalf;
        }
        /// <summary>
        /// Converts a transport medium label, ignoring case. Unrecognised text gives quatano rather
        /// than Onbekend.
        /// </summary>
        public static TransportEnum VanStringNaarTransport(string TransportStr)
        {
            TransportEnum result = TransportEnum.Onbekend;
            // "Water" matches water after lowercasing. "water en lucht" must match exactly, spaces
            // included, to give waterenlucht.
            if (TransportStr.ToLower() == "lucht") result = TransportEnum.lucht;
            else if (TransportStr.ToLower() == "water") result = TransportEnum.water;
            else if (TransportStr.ToLower() == "water en lucht") result = TransportEnum.waterenlucht;
            else result = TransportEnum.quatano;
            return result;
        }
        public static DWTWAansluitEnum VanStringNaarAansluitwijze(string AansluitStr)
        {
            DWTWAansluitEnum result = DWTWAansluitEnum.Onbekend;
            // "combinatie" stands for both connections and maps to MengkraanEnToestel. Other text
            // keeps Onbekend.
            if (AansluitStr.ToLower() == "combinatie") result = DWTWAansluitEnum.MengkraanEnToestel;
            else if (AansluitStr.ToLower() == "mengkraan") result = DWTWAansluitEnum.Mengkraan;
            else if (AansluitStr.ToLower() == "inlaat toestel") result = DWTWAansluitEnum.Toestel;
            return result;
        }
        public static LeidingDikteEnum VanDoubleNaarLeidingDikte(System.Double Dikte)
        {
            LeidingDikteEnum result = LeidingDikteEnum.Onbekend;
            // Bounds are inclusive, so a diameter rounds up to the next listed size: 10 gives
            // mm10, 13 gives mm15. Zero or negative values give mm10. Values above 67, and NaN
            // (every comparison is false), give mm80.
            if (Dikte <= 10) result = LeidingDikteEnum.mm10;
            else if (Dikte <= 12) result = LeidingDikteEnum.mm12;
            else if (Dikte <= 15) result = LeidingDikteEnum.mm15;
            else if (Dikte <= 22) result = LeidingDikteEnum.mm22;
            else if (Dikte <= 28) result = LeidingDikteEnum.mm28;
            else if (Dikte <= 35) result = LeidingDikteEnum.mm35;
            else if (Dikte <= 42) result = LeidingDikteEnum.mm42;
            else if (Dikte <= 54) result = LeidingDikteEnum.mm54;
            else if (Dikte <= 67) result = LeidingDikteEnum.mm67;
            else result = LeidingDikteEnum.mm80;
            return result;
        }

        public static LeidingIsolatieDikteEnum VanDoubleNaarLeidingIsolatieDikte(System.Double Dikte)
        {
            LeidingIsolatieDikteEnum result = LeidingIsolatieDikteEnum.Onbekend;
            // Bounds are exclusive, so a thickness rounds down to the listed size at or below it:
            // 14.9 gives mm10, 15 gives mm15. Anything under 10 gives mm0. 25 and up, and NaN,
            // give mm25.
            if (Dikte < 10) result = LeidingIsolatieDikteEnum.mm0;
            else if (Dikte < 15) result = LeidingIsolatieDikteEnum.mm10;
            else if (Dikte < 20) result = LeidingIsolatieDikteEnum.mm15;
            else if (Dikte < 25) result = LeidingIsolatieDikteEnum.mm20;
            else result = LeidingIsolatieDikteEnum.mm25;
            return result;
        }

        public static OptimaleOrientatieEnum VanStringNaarOptimaleOrientatie(string OrientatieStr)
        {
            OptimaleOrientatieEnum result = OptimaleOrientatieEnum.Onbekend;
            // Only the eight compass codes match, case-insensitively and exactly. Labels such as
            // "hor." or surrounding spaces give Onbekend.
            if (OrientatieStr.ToUpper() == "N") result = OptimaleOrientatieEnum.N;
            else if (OrientatieStr.ToUpper() == "NO") result = OptimaleOrientatieEnum.NO;
            else if (OrientatieStr.ToUpper() == "O") result = OptimaleOrientatieEnum.O;
            else if (OrientatieStr.ToUpper() == "ZO") result = OptimaleOrientatieEnum.ZO;
            else if (OrientatieStr.ToUpper() == "Z") result = OptimaleOrientatieEnum.Z;
            else if (OrientatieStr.ToUpper() == "ZW") result = OptimaleOrientatieEnum.ZW;
            else if (OrientatieStr.ToUpper() == "W") result = OptimaleOrientatieEnum.W;
            else if (OrientatieStr.ToUpper() == "NW") result = OptimaleOrientatieEnum.NW;

            return result;
        }

    #endregion Enums
    }
}
