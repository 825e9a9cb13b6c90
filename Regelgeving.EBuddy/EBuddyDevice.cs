/*
 * Describes one appliance, light or water use: a label and year, how Use is counted (UseType) and
 * how often (UseFrequency), rated Power in watts, per-use Energy and Water, factors, and a set of
 * daily and internal-heat fields. The constructor sets defaults that object initialisers in the
 * test partly override.
 */
namespace Regelgeving.EBuddy
{
    public class EBuddyDevice
    {
        public EBuddyDevice()
        {
            Description = string.Empty;
            // Stays 1999 unless set; none of the test devices set it.
            ManufacturingYear = 1999;
            UseType           = DeviceUseTypeEnum.Number;
            UseFrequency      = DeviceUseFrequencyEnum.Continuously;
            Use               = 0;
            Power             = 0;
            Energy            = 0;
            // ReductionFactor and FactorInternalHeat start at 1.0, while all the consumption
            // fields start at 0.
            ReductionFactor   = 1.0;
            Water             = 0;
            FactorInternalHeat = 1.0;
            DailyUseColdWater = 0;
            DailyUseElectricity = 0;
            DailyUseGas = 0;
            DailyUseHotWater = 0;
        }

        public string Description { get; set; }
        public int ManufacturingYear { get; set; }
        public DeviceUseTypeEnum UseType { get; set; }
        public DeviceUseFrequencyEnum UseFrequency { get; set; }
        public double Use { get; set; }   // In UseType
        public double Power { get; set; } // [W] 
        public double Energy { get; set; }
        /// <summary>
        /// Gas, DailyEnergy and InternalHeat are not set by the constructor, so they start at the
        /// double default of 0.
        /// </summary>
        public double Gas { get; set; }
        public double ReductionFactor { get; set; }
        public double Water { get; set; }

        public double FactorInternalHeat { get; set; }

        public double DailyUseElectricity { get; set; }
        public double DailyUseGas { get; set; }
        public double DailyUseColdWater { get; set; }
        public double DailyUseHotWater { get; set; }
        public double DailyEnergy { get; set; }
        public double InternalHeat { get; set; }
    }
}
