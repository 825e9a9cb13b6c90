/*
 * Gives Dutch labels for envelope part types, formats arrays of doubles as space-separated
 * fixed-decimal text, and holds the string and Guid identifiers for installation relations such as
 * generators, emission, distribution, ventilation and cooling parts. The two extension methods
 * keep no state. RelationIds exposes public static fields that are not readonly, so every caller
 * shares the same values.
 */
using System;
using System.Linq;

namespace Regelgeving.CommonData
{
    public static class Extensions
    {
        /// <summary>
        /// Maps each named EnvelopePartType to its Dutch label. The result depends only on the
        /// argument.
        /// </summary>
        public static string ToStringNL(this EnvelopePartType e)
        {
            switch (e)
            {
                case EnvelopePartType.Ceiling: return "plafond";
                case EnvelopePartType.Door: return "deur";
                case EnvelopePartType.Floor: return "vloer";
                case EnvelopePartType.Frame: return "profiel";
                case EnvelopePartType.Panel: return "paneel";
                case EnvelopePartType.Roof: return "dak";
                case EnvelopePartType.Wall: return "wand";
                case EnvelopePartType.Window: return "raam";
                case EnvelopePartType.Unknown: return "onbekend";
                // A value with no case, such as a number cast to the enum, falls back to the
                // enum's own ToString, which gives the member name or the number.
                default: return e.ToString();
            };
        }

        /// <summary>
        /// Because it takes extra parameters, this does not hide object.ToString() and is called as
        /// values.ToString(2, true). The optional sum comes first, then each value in order, all
        /// separated by single spaces. For example, {1, 2.5} with 2 decimals and IncludingSum gives
        /// "3.50 1.00 2.50".
        /// </summary>
        public static string ToString(this double[] Values, int NumberOfDecimals, bool IncludingSum)
        {
            string s = string.Empty;

            if (IncludingSum)
            {
                // The "en" culture fixes the decimal separator to a point whatever the machine's
                // culture. An empty array still yields "0.00"-style output here, because Sum of no
                // elements is 0.
                s = Values.Sum().ToString(string.Format("F{0}", NumberOfDecimals), new System.Globalization.CultureInfo("en"));
            }

            for (int i = 0; i < Values.Length; i++)
            {
                // A space is added only once s holds text, so there is no leading space. A
                // formatted number is never empty, so each value after the first gets exactly one
                // separator. An empty array without the sum returns an empty string.
                if (!String.IsNullOrEmpty(s))
                {
                    s += " ";
                }

                s += Values[i].ToString(string.Format("F{0}", NumberOfDecimals), new System.Globalization.CultureInfo("en"));
            };

            return s;
        }
    }

    public static class RelationIds
    {
        // generating devices standard cases
        public static string PreferredGenerator = "opwekkingstoestel, preferent";
        public static string AdditionalGenerator = "additioneel toestel";
        public static string PreferredGeneratorHeating = "opwekkingstoestel preferent, verwarmen";
        public static string AdditionalGeneratorHeating = "additioneel toestel, verwarmen";
        public static string PreferredGeneratorHotWater = "opwekkingstoestel preferent, tapwater";
        public static string AdditionalGeneratorHotWater = "additioneel toestel, warmtapwater";
        public static string PreferredGeneratorCooling = "opwekkingstoestel preferent, koelen";

        // generating devices special cases
        public static string Emission = "afgiftesysteem";
        public static string EmissionHeating = "afgiftesysteem verwarming";
        public static string EmissionHotWater = "afgiftesysteem warmtapwater";
        public static string EmissionCooling = "afgiftesysteem koeling";

        public static string Distribution = "distributiesysteem";
        public static string DistributionHeating = "distributiesysteem verwarming";
        public static string DistributionHotWater = "distributiesysteem warmtapwater";
        public static string DistributionCooling = "distributiesysteem koeling";
        public static string DistributionVentilation = "distributiesysteem ventilatie";

        public static string ShowerHeatRecovery = "douche WTW";

        public static string SolarEnergySystem = "zonne-energiesysteem";

        // heating system related ids
        public static Guid BuildingPartConduitInside = new Guid("ffc92ad3-7476-4579-b2d1-fc6d53320c29");
        public static Guid BuildingPartConduitOutside = new Guid("feec8583-88ba-493c-a481-1668c2c36676");
        public static string EmitterHeating = "verwarmingslichaam";
        public static string Emitter = "afgifte element";

        public static string SolarCollector = "zonnecollector";
        public static string CollectorCircuit = "collectorcircuit";
        public static string StorageVessel = "opslagvat";
        public static string Garniture = "toebehoren";
        public static string CirculationPump = "circulatiepomp";

        // ventilation related ids
        public static string VentilationNaturalSupply = "natuurlijke luchttoevoer";
        public static string VentilationNaturalExtraction = "natuurlijke luchtafvoer";
        public static string VentilationMechanicalSupply = "mechanische luchttoevoer";
        public static string VentilationMechanicalExtraction = "mechanische luchtafvoer";
        public static string VentilationMechanicalSupplyDecentral = "decentrale mechanische luchttoevoer";
        public static string VentilationMechanicalExtractionDecentral = "decentrale mechanische luchtafvoer";
        /// <summary>
        /// Hru, HruCentral, HruDecentral and ShowerHeatRecovery all contain "WTW", so a substring
        /// match on "WTW" hits all four.
        /// </summary>
        public static string HruDecentral = "WTW decentraal";
        public static string HruCentral = "WTW centraal";
        public static string Hru = "WTW";
        public static string Fans = "ventilatoren";
        public static string Conduit = "leiding";
        public static Guid Insulation = new Guid("b335d4de-77d5-4087-a412-f82bcf3a4f50");

        // cooling system related ids
        public static string Pipe = "buis";
        public static string PostHeater = "naverwarmer";
        public static string Panels = "panelen";
        /// <summary>
        /// This equals the label ToStringNL returns for EnvelopePartType.Panel, while Panels is the
        /// plural and does not.
        /// </summary>
        public static string Panel = "paneel";
        // humidification system related Ids
        public static string AirHumidification = "luchtbevochtiging";
    }
}
