/*
 * Shared numeric inputs for the household energy and water estimate: physical values,
 * temperatures, heat outputs per person and per device, water volumes and flow rates, and
 * correction factors. All are const except DaysPerMonth. A const is copied into each assembly that
 * uses it at build time, so a changed value reaches callers only after they are rebuilt.
 */
namespace Regelgeving.EBuddy
{
    public static class Constants
    {
        public const double rho_W = 1000;
        public const double c_W = 4180;
        public const double v_wind = 3.5;
        public const double T_in = 10;

        public const double T_out_boiler = 60.0;
        public const double T_out_tap = 40.0;

        /// <summary>
        /// The two values stand in the ratio 2 / 1.5 of their daily minutes, so 17.5 × 4/3 ≈ 23.33.
        /// Both are kept at full double precision rather than rounded.
        /// </summary>
        public const double HotWaterEnergy15 = 17.499999999999996; //17.5 kWh/y (1.5 min per day)
        public const double HotWaterEnergy20 = 23.333333333333336; //23.3 kWh/y (2 min per day)

        /// <summary>
        /// The test uses these as EBuddyPerson.HeatProduction, with 70 for adults and 40 for
        /// children; senior and adult share the same value.
        /// </summary>
        public const double InternalHeatSenior = 70.0;
        public const double InternalHeatAdult = 70.0;
        public const double InternalHeatTeenager = 60.0;
        public const double InternalHeatChild = 40.0;
        public const double InternalHeatGasStove = 1800.0; //[W]
        public const double InternalHeatGasOven = 2000.0;//[W]

        public const double HotWaterSink = 1.5; // l per minute
        public const double HotWaterFood = 0.7; // l per minute
        public const double HotWaterDrinks = 0.9; // l per minute
        public const double HotWaterHandWash = 0.66;
        public const double HotWaterDishes = 1.86;
        public const double HotWaterCleaning = 1.59;
        public const double ColdWater = 5;
        public const double ColdWaterBath = 120.0;
        public const double ColdWaterShowerWaterSaving = 6.9;
        public const double ColdWaterShowerStandard = 8.6;
        public const double ColdWaterShowerLuxury = 15.9;
        public const double ColdWaterHandWash = 1.3; //[l] per time
        public const double ColdWaterDishes = 3.5; //[l] per time
        public const double ColdWaterCleaning = 5.3; //[l] per time

        public const double ColdWaterFood = 1.4;// l per minute
        public const double ColdWaterDrinks = 1.8;// l per minute
        public const double ColdWaterToilet = 33.7;
        public const double FactorToiletsFlushLimiterAll = 0.85;
        public const double FactorToiletsFlushLimiterNone = 1.3;

        public const double YearlyGasUseCooking = 37.0; // 37 kWh/y

        /// <summary>
        /// Twelve entries from January to December with February at 28, so they total 365 and
        /// ignore leap years.
        /// </summary>
        public static readonly double[] DaysPerMonth = new double[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        public const double AverageDishesPerWeek = 8.9;
        public const double AverageWashingPerWeek = 0.7;
        public const double FactorInternalHeatCleaning = 0.5;
        public const double FactorInternalHeatDishWashing = 0.1;
        public const double FactorInternalHeatOtherDevices = 0.8;

        public const double AircoDays = 9.5; //# days per year to be air conditioned (?)

        /// <summary>
        /// Both are multipliers below 1: 100 kWh of washer use becomes 75 kWh, and 100 kWh of dryer
        /// use becomes 65 kWh.
        /// </summary>
        public const double FactorConsciousUseWasher = 0.75; // 25% lower consumption
        public const double FactorConsciousUseDryer = 0.65; // 35% lower consumption
    }
}
