using System;
using System.Collections.Generic;

namespace SolbeDex
{
    /// <summary>
    /// Conversion factors from the model's internal units (feet) to the units named: LengthRatio is
    /// the number of length units in one foot (304.8 for "mm"). The force unit is accepted as given.
    /// </summary>
    public class UnitConversionFactors
    {
        private static readonly Dictionary<string, double> LengteEenhedenPerVoet = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "mm", 304.8 }, { "cm", 30.48 }, { "m", 0.3048 }, { "ft", 1.0 }, { "in", 12.0 }
        };

        public UnitConversionFactors(string LengteEenheid, string KrachtEenheid)
        {
            double ratio;
            if (LengteEenheid == null || !LengteEenhedenPerVoet.TryGetValue(LengteEenheid, out ratio))
            {
                throw new ArgumentException("Onbekende lengte-eenheid: " + LengteEenheid);
            }
            LengthRatio = ratio;
        }

        public double LengthRatio { get; private set; }
    }
}
