/*
 * Input model for one household calculation: switches that pick the calculation route, heating and
 * cooling setpoints, fractions for the unheated part, toilet settings, and the lists of people,
 * devices, lights, showers and baths. The constructor gives every list and single device a fresh
 * object, so callers can Add to a list or set a device field without a null check. The test relies
 * on this when it adds to the lists and replaces the three washing and cleaning devices outright.
 */
using System;
using System.Collections.Generic;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800;
using Regelgeving.ISSO51;

namespace Regelgeving.EBuddy
{
    public class EBuddyData
    {
        public EBuddyData()
        {
            // Defaults to the eBuddy route. The NTA8800 test sets it to false before calling
            // Calculation.CalculateTotal, and the eBuddy test leaves it true.
            CalculationUsingEBuddy      = true;
            CalculationUsingISSO51      = false; // use ISSO-51 or NTA8800 culculation for heating
            TemperatureHeatingHigh      = 20.0;  // degrees Celcius
            TemperatureHeatingLow       = 16.0;  // degrees Celcius
            // With the defaults, 10 of the 24 daily hours run at the 16 °C low setpoint and the
            // other 14 at the 20 °C high setpoint.
            HeatingReductionHours       = 10.0;  // Number of hours heating is set to temperature low per day 
            HeatingReductionDays        =  0.0;  // Number of continuous days heating is set to temperature low 

            TemperatureCooling          = 24.0; // degrees Celcius
            FractionPartUnheated        = 0.6;  // fraction of volume that is not heated (0.6 by default in 1-bouwlaagswoningen)
            FractionTimeUnheated        = 0.8;  // fraction of week that volume is unheated (0.8 by default in NTA 8800)

            // The test overrides this 0.5 default with 1.0 in AddShowerBathToilet.
            ToiletFractionFlushLimiters = 0.5;
            ToiletsDailyUseColdWater    = 0.0;

            People  = new List<EBuddyPerson>();
            Devices = new List<EBuddyDevice>();
            Lights  = new List<EBuddyDevice>();
            Showers = new List<EBuddyDevice>();
            Baths   = new List<EBuddyDevice>();

            // These three start as all-default devices with Use and Water at 0; the test replaces
            // each of them with a configured instance.
            HandWashing   = new EBuddyDevice();
            HandWashDishes= new EBuddyDevice();
            WetCleaning   = new EBuddyDevice();

            // Preset to Yearly and a 0.80 internal-heat factor, which replace the EBuddyDevice
            // defaults of Continuously and 1.0. Use and Power stay 0 until a caller sets them.
            OtherKitchenDevices = new EBuddyDevice()
            {
                Description    = "overige keukenapparatuur",
                UseFrequency   = DeviceUseFrequencyEnum.Yearly,
                FactorInternalHeat = 0.80
            };

            OtherDevices =  new EBuddyDevice()
            {
                Description = "overige apparatuur",
                UseFrequency = DeviceUseFrequencyEnum.Yearly,
                FactorInternalHeat = 0.80
            };

        }

        public Boolean CalculationUsingEBuddy { get; set; }
        public Boolean CalculationUsingISSO51 { get; set; }
        public Double TemperatureHeatingHigh { get; set; }
        public Double TemperatureHeatingLow { get; set; }
        public Double HeatingReductionHours { get; set; }
        public Double HeatingReductionDays { get; set; }
        public Double TemperatureCooling { get; set; }
        public Double FractionPartUnheated { get; set; }
        public Double FractionTimeUnheated { get; set; }
        public Double ToiletFractionFlushLimiters { get; set; }
        public Double ToiletsDailyUseColdWater { get; set; }

        #region DevicesPeople
        public List<EBuddyPerson> People { get; set; }
        public List<EBuddyDevice> Devices { get; set; }
        public List<EBuddyDevice> Lights { get; set; }
        public List<EBuddyDevice> Showers { get; set; }

        /// <summary>
        /// Nested inside EBuddyData, so code outside this class names it
        /// EBuddyData.ShowerHeadFlowClassEnum. Unknown = 0 is also the value of any field of this
        /// type left at its default.
        /// </summary>
        public enum ShowerHeadFlowClassEnum
        {
            Unknown = 0,
            Z = 1,
            A = 2,
            S = 3,
            B = 4,
            C = 5,
            D = 6
        }

        public List<EBuddyDevice> Baths { get; set; }
        public EBuddyDevice HandWashing { get; set; } 
        public EBuddyDevice HandWashDishes { get; set; }
        public EBuddyDevice WetCleaning { get; set; }
        public EBuddyDevice OtherKitchenDevices { get; set; }
        public EBuddyDevice OtherDevices { get; set; }



        #endregion
    }
}
