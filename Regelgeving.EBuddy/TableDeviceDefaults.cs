/*
 * Static lookup tables map a DeviceTypeEnum to default figures. Some tables also take an
 * efficiency class, a build year or a screen size. The figures cover power draw, yearly
 * electricity use, daily water use, a standard use figure and an internal-heat factor, plus
 * shower-head flow per flow class. No method keeps state or calls another, so they can be called
 * in any order. Every method except ShowerHeadWaterFlow returns 0 for device types it does not
 * list, so a zero result means the table has no entry rather than an error.
 */
using System;

namespace Regelgeving.EBuddy
{
    public static class TableDeviceDefaults
    {
        /// <summary>
        /// Power use when working in Watts.
        /// 
        /// Koelkasten: 250 W
        /// 
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <returns></returns>
        public static double Power(DeviceTypeEnum DeviceType)
        {
            // Stays 0 for any type without a case, such as Freezer, CoolerFreezer or Jacuzzi, so
            // an unlisted type yields 0 W instead of an exception.
            double value = 0.0;
            switch (DeviceType)
            {
                case DeviceTypeEnum.ElectricCooker: value = 1500; break;
                case DeviceTypeEnum.InductionCooker: value = 1200; break;
                case DeviceTypeEnum.ElectricOven: value = 1800; break;
                case DeviceTypeEnum.Airconditioner: value = 800; break;
                case DeviceTypeEnum.Aquarium: value = 200; break;
                case DeviceTypeEnum.Laptop: value = 12; break;
                case DeviceTypeEnum.PcDesktop: value = 80; break;
                case DeviceTypeEnum.PcWorkstation: value = 150; break;
                case DeviceTypeEnum.PcGaming: value = 275; break;
                case DeviceTypeEnum.GamingConsole: value = 150; break;
                case DeviceTypeEnum.ElectricHeater: value = 1500; break;
                case DeviceTypeEnum.Refridgerator: value = 250; break;
                // Other is listed explicitly but gives the same 0 as the fallback.
                case DeviceTypeEnum.Other: value = 0; break;
                case DeviceTypeEnum.Sauna: value = 2000; break;
                // The four listed television kinds share one figure through case fall-through;
                // TelevisionOLED has no case here and returns 0.
                case DeviceTypeEnum.TelevisionLED:
                case DeviceTypeEnum.TelevisionLCD:
                case DeviceTypeEnum.TelevisionPlasma:
                case DeviceTypeEnum.TelevisionTube: value = 110; break;
                case DeviceTypeEnum.Dishwasher: value = 1200; break;
                case DeviceTypeEnum.TumbleDryerHeatPump:
                case DeviceTypeEnum.TumbleDryerCondenser:
                case DeviceTypeEnum.TumbleDryerDrain: value = 2500; break;
                case DeviceTypeEnum.WashingMachine: value = 2200; break;
                case DeviceTypeEnum.WaterbedHardside:
                case DeviceTypeEnum.WaterbedSoftside:
                case DeviceTypeEnum.WaterbedLightweight: value = 150; break;
                // Written as a product: 1200 times 2.25 gives 2700 W.
                case DeviceTypeEnum.TanningBed: value = 1200 * 2.25; break;
                // 50 times 19 gives 950 W.
                case DeviceTypeEnum.SwimmingPool: value = 50 * 19; break;
            }
            return value;
        }

        /// <summary>
        /// Electricity use in kWh per year
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <param name="Efficiency"></param>
        /// <returns></returns>
        public static double ElectricityUse(DeviceTypeEnum DeviceType, DeviceEfficiencyEnum Efficiency)
        {
            // Stays 0 when the device type has no case, and also when Efficiency holds a value
            // outside the four named members, because the inner switches have no default.
            double value = 0.0;
            switch (DeviceType)
            {
                // Laptop and GamingConsole share the computer row through fall-through; Unknown
                // gives 62.5, which lies between VeryEfficient at 40 and Efficient at 85.
                case DeviceTypeEnum.PcDesktop:
                case DeviceTypeEnum.PcWorkstation:
                case DeviceTypeEnum.PcGaming:
                case DeviceTypeEnum.Laptop:
                case DeviceTypeEnum.GamingConsole:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 130; break;
                        case DeviceEfficiencyEnum.Efficient: value = 85; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 40; break;
                        case DeviceEfficiencyEnum.Unknown: value = 62.5; break;
                    }
                    break;
                case DeviceTypeEnum.Refridgerator:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 550; break;
                        case DeviceEfficiencyEnum.Efficient: value = 375; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 200; break;
                        case DeviceEfficiencyEnum.Unknown: value = 315; break;
                    }
                    break;
                case DeviceTypeEnum.TelevisionLED:
                case DeviceTypeEnum.TelevisionLCD:
                case DeviceTypeEnum.TelevisionPlasma:
                case DeviceTypeEnum.TelevisionTube:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 110; break;
                        case DeviceEfficiencyEnum.Efficient: value = 70; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 40; break;
                        // For televisions Unknown maps to 200, the largest figure in this row.
                        case DeviceEfficiencyEnum.Unknown: value = 200; break;
                    }
                    break;
                // In this and the next three rows Unknown repeats a named entry: the Efficient
                // figure for dishwashers and waterbeds, and the Traditional figure for dryers and
                // washing machines.
                case DeviceTypeEnum.Dishwasher:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 1.3; break;
                        case DeviceEfficiencyEnum.Efficient: value = 0.95; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 0.6; break;
                        case DeviceEfficiencyEnum.Unknown: value = 0.95; break;
                    }
                    break;
                case DeviceTypeEnum.TumbleDryerHeatPump:
                case DeviceTypeEnum.TumbleDryerCondenser:
                case DeviceTypeEnum.TumbleDryerDrain:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 4; break;
                        case DeviceEfficiencyEnum.Efficient: value = 2; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 1.4; break;
                        case DeviceEfficiencyEnum.Unknown: value = 4; break;
                    }
                    break;
                case DeviceTypeEnum.WashingMachine:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 1.5; break;
                        case DeviceEfficiencyEnum.Efficient: value = 0.9; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 0.7; break;
                        case DeviceEfficiencyEnum.Unknown: value = 1.5; break;
                    }
                    break;
                case DeviceTypeEnum.WaterbedHardside:
                case DeviceTypeEnum.WaterbedSoftside:
                case DeviceTypeEnum.WaterbedLightweight:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 600; break;
                        case DeviceEfficiencyEnum.Efficient: value = 350; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 160; break;
                        case DeviceEfficiencyEnum.Unknown: value = 350; break;
                    }
                    break;
                // Aquarium, Sauna and TanningBed ignore Efficiency entirely.
                case DeviceTypeEnum.Aquarium: value = 788; break;
                case DeviceTypeEnum.Sauna: value = 415; break;
                case DeviceTypeEnum.TanningBed: value = 140; break;
                // 250 times 16 gives 4000; the same product appears in the year-or-size overload.
                case DeviceTypeEnum.SwimmingPool: value = 250 * 16; break;
            }
            return value;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <param name="YearOrSize">
        /// Type Koelkasten: Jaar
        ///      Televisies: inch
        /// </param>
        /// <returns></returns>
        public static double ElectricityUse(DeviceTypeEnum DeviceType, int YearOrSize)
        {
            // The one int has a meaning chosen by DeviceType: a build year for the cooling,
            // dishwasher, dryer and washing-machine cases, a screen diagonal in inches for
            // televisions, and nothing for the other listed types, which return fixed figures.
            double value = 0.0;
            switch (DeviceType)
            {
                // These eight entries equal the matching Power values, and YearOrSize is not read
                // for them.
                case DeviceTypeEnum.ElectricCooker: value = 1500; break;
                case DeviceTypeEnum.InductionCooker: value = 1200; break;
                case DeviceTypeEnum.ElectricOven: value = 1800; break;
                case DeviceTypeEnum.Laptop: value = 12; break;
                case DeviceTypeEnum.PcDesktop: value = 80; break;
                case DeviceTypeEnum.PcWorkstation: value = 150; break;
                case DeviceTypeEnum.PcGaming: value = 275; break;
                case DeviceTypeEnum.GamingConsole: value = 150; break;

                case DeviceTypeEnum.Refridgerator:
                    // Year bands use strict less-than, so a boundary year falls in the newer band:
                    // 2004 gives 550 - 150 = 400, 2005 gives 375 - 125 = 250, 2014 gives 150, and
                    // 2015 or later gives 75.
                    if (YearOrSize < 2005) value = 550 - 150;
                    else if (YearOrSize < 2010) value = 375 - 125;
                    else if (YearOrSize < 2015) value = 200 - 50;
                    else value = 75;
                    break;
                case DeviceTypeEnum.Freezer:
                    if (YearOrSize < 2005) value = 500;
                    else if (YearOrSize < 2010) value = 300;
                    else if (YearOrSize < 2015) value = 220;
                    else value = 130;
                    break;
                // Offsets are applied to the refrigerator base figures: 2004 gives 550 - 50 = 500,
                // 2012 gives 200 + 50 = 250, and 2020 gives 75 + 75 = 150.
                case DeviceTypeEnum.CoolerFreezer:
                    if (YearOrSize < 2005) value = 550 - 50;
                    else if (YearOrSize < 2010) value = 375 + 25;
                    else if (YearOrSize < 2015) value = 200 + 50;
                    else value = 75 + 75;
                    break;
                case DeviceTypeEnum.CoolerFreezerAmerican:
                    // The first two bands both give 500, so any year before 2010 gives 500; 2010
                    // to 2014 gives 400, and 2015 or later gives 240.
                    if (YearOrSize < 2005) value = 550 - 50;
                    else if (YearOrSize < 2010) value = 550 - 50;
                    else if (YearOrSize < 2015) value = 375 + 25;
                    else value = 200 + 40;
                    break;

                // Size bands are inclusive upper bounds in inches: 26 gives 27, and 27 gives 40.
                // Sizes above 55 fall in the top band.
                case DeviceTypeEnum.TelevisionLED:
                    // A 40-inch set is above 32 and at most 46, so it gets 55; a 50-inch set gets
                    // 200 - 40 = 160.
                    if (YearOrSize <= 26) value = 27;
                    else if (YearOrSize <= 32) value = 40;
                    else if (YearOrSize <= 46) value = 55;
                    else value = 200 - 40;
                    break;
                case DeviceTypeEnum.TelevisionLCD:
                    // LCD uses the same size cut-offs with larger figures; above 46 inches it
                    // gives 200 + 120 = 320.
                    if (YearOrSize <= 26) value = 85;
                    else if (YearOrSize <= 32) value = 120;
                    else if (YearOrSize <= 46) value = 180;
                    else value = 200 + 120;
                    break;
                case DeviceTypeEnum.TelevisionPlasma:
                    // Plasma has only three bands and no separate band at or below 26 inches, so
                    // 20 and 32 inches both give 250.
                    if (YearOrSize <= 32) value = 250;
                    else if (YearOrSize <= 46) value = 300;
                    else value = 400;
                    break;
                // Tube sets ignore the size and always give 140.
                case DeviceTypeEnum.TelevisionTube: value = 140; break;

                case DeviceTypeEnum.Dishwasher:
                    // Each band is a base plus an extra term; for example 2007 gives 0.95 + 0.45 =
                    // 1.40, and 2016 gives 0.60 + 0.20 = 0.80.
                    if (YearOrSize < 2005) value = 1.3 + 0.5;
                    else if (YearOrSize < 2010) value = 0.95 + 0.45;
                    else if (YearOrSize < 2015) value = 0.60 + 0.40;
                    else value = 0.60 + 0.20;
                    break;
                // Drain and condenser dryers change only at 2010, and both give 4.1 before it; the
                // heat-pump dryer changes at 2015 instead.
                case DeviceTypeEnum.TumbleDryerDrain:
                    if (YearOrSize < 2010) value = 4 + 0.1;
                    else value = 2.8;
                    break;
                case DeviceTypeEnum.TumbleDryerCondenser:
                    if (YearOrSize < 2010) value = 4 + 0.1;
                    else value = 2.7;
                    break;
                case DeviceTypeEnum.TumbleDryerHeatPump:
                    if (YearOrSize < 2015) value = 1.5;
                    else value = 1.0;
                    break;
                case DeviceTypeEnum.WashingMachine:
                    // Washing machines are the only case with a fifth band: 2019 gives 0.60 + 0.20
                    // = 0.80, and 2020 or later gives 0.44 + 0.10 = 0.54.
                    if (YearOrSize < 2005) value = 1.3 + 0.3;
                    else if (YearOrSize < 2010) value = 0.9 + 0.3;
                    else if (YearOrSize < 2015) value = 0.80 + 0.20;
                    else if (YearOrSize < 2020) value = 0.60 + 0.20;
                    else value = 0.44 + 0.10;
                    break;
                // From here on each type gets one fixed figure regardless of YearOrSize; Jacuzzi,
                // PondPump, BeerTap, PatioHeater and SaunaInfrared have no entry in Power or in
                // the efficiency overload.
                case DeviceTypeEnum.WaterbedHardside: value = 1100; break;
                case DeviceTypeEnum.WaterbedSoftside: value = 800; break;
                case DeviceTypeEnum.WaterbedLightweight: value = 300; break;
                case DeviceTypeEnum.Aquarium: value = 1440; break;
                case DeviceTypeEnum.TanningBed: value = 80; break;
                case DeviceTypeEnum.SwimmingPool: value = 250 * 16; break;
                case DeviceTypeEnum.Sauna: value = 230; break;
                case DeviceTypeEnum.SaunaInfrared: value = 70; break;
                case DeviceTypeEnum.Jacuzzi: value = 2000; break;
                case DeviceTypeEnum.PondPump: value = 1080; break;
                case DeviceTypeEnum.BeerTap: value = 350; break;
                case DeviceTypeEnum.PatioHeater: value = 70; break; 
            }
            return value;
        }

        /// <summary>
        /// Water use in liters per person per day
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <param name="Efficiency"></param>
        /// <returns></returns>
        public static double WaterUse(DeviceTypeEnum DeviceType, DeviceEfficiencyEnum Efficiency)
        {
            // Only three device types have a water figure; every other type, and any efficiency
            // value outside the named members, returns 0.
            double value = 0.0;
            switch (DeviceType)
            {
                // Unknown takes the Traditional figure for both washing machines and dishwashers.
                case DeviceTypeEnum.WashingMachine:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 80; break;
                        case DeviceEfficiencyEnum.Efficient: value = 55; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 35; break;
                        case DeviceEfficiencyEnum.Unknown: value = 80; break;
                    }
                    break;
                case DeviceTypeEnum.Dishwasher:
                    switch (Efficiency)
                    {
                        case DeviceEfficiencyEnum.Traditional: value = 25; break;
                        case DeviceEfficiencyEnum.Efficient: value = 18; break;
                        case DeviceEfficiencyEnum.VeryEfficient: value = 13; break;
                        case DeviceEfficiencyEnum.Unknown: value = 25; break;
                    }
                    break;
                // The 7.0 forces floating-point division, giving about 8.57; the integer division
                // 60 / 7 would give 8.
                case DeviceTypeEnum.Aquarium: value = 60/7.0; break;
            }
            return value;
        }

        /// <summary>
        /// Returns straight from each case and gives 0.0 for every unlisted type; this is the only
        /// table with an entry for TelevisionOLED.
        /// </summary>
        public static double StandardUse(DeviceTypeEnum DeviceType)
        {
            switch (DeviceType)
            {
                case DeviceTypeEnum.Dishwasher: return 280;
                case DeviceTypeEnum.WashingMachine: return 220;
                case DeviceTypeEnum.TumbleDryerHeatPump:
                case DeviceTypeEnum.TumbleDryerCondenser:
                case DeviceTypeEnum.TumbleDryerDrain: return 160;
                // All five television kinds give 4 * 365 = 1460.
                case DeviceTypeEnum.TelevisionOLED:
                case DeviceTypeEnum.TelevisionLED:
                case DeviceTypeEnum.TelevisionLCD:
                case DeviceTypeEnum.TelevisionPlasma:
                case DeviceTypeEnum.TelevisionTube: return 4 * 365; // Tabel B3 ECN-E-12-018 ondertitel 4 uur per dag
            }
            return 0.0;
        }

        /// <summary>
        /// Internal heat generation stretched evenly out over all hours, so uses yearly values.
        /// </summary>
        /// <param name="DeviceType"></param>
        /// <returns></returns>
        public static double InternalHeat(DeviceTypeEnum DeviceType)
        {
            // The five types with no case, Jacuzzi, PondPump, BeerTap, PatioHeater and
            // TelevisionOLED, fall back to 0 like the explicit Airconditioner and SwimmingPool
            // entries.
            double value = 0.0;
            switch (DeviceType)
            {
                case DeviceTypeEnum.Airconditioner:
                case DeviceTypeEnum.SwimmingPool: value = 0.0; break; // airco has no load on the heating balance. Swimming pools 'their' own thing.
                // Washing machines, dishwashers and dryers return fractions below 1 (0.15, 0.25
                // and 0.35), and Other returns 0.5.
                case DeviceTypeEnum.WashingMachine: value = 0.15; break;
                case DeviceTypeEnum.Dishwasher: value = 1.0 / 4.0; break;
                case DeviceTypeEnum.TumbleDryerHeatPump:
                case DeviceTypeEnum.TumbleDryerCondenser:
                case DeviceTypeEnum.TumbleDryerDrain: value = 0.35; break;
                case DeviceTypeEnum.Other: value = (1.0 / 2.0); break;
                case DeviceTypeEnum.ElectricCooker:
                // 0.7632 is divided by 365 days and 24 hours and multiplied by 1000, which gives
                // about 0.0871; the oven's 1.5264 is exactly twice that figure and gives about
                // 0.1742.
                case DeviceTypeEnum.InductionCooker: value = 0.7632 / 365.0 / 24.0 * 1000.0; break;
                case DeviceTypeEnum.ElectricOven: value = 1.5264 / 365.0 / 24.0 * 1000.0; break; 
                // Every type in this fall-through group returns 1.0.
                case DeviceTypeEnum.Refridgerator:
                case DeviceTypeEnum.Freezer:
                case DeviceTypeEnum.CoolerFreezer:
                case DeviceTypeEnum.CoolerFreezerAmerican:
                case DeviceTypeEnum.TelevisionLED:
                case DeviceTypeEnum.TelevisionLCD:
                case DeviceTypeEnum.TelevisionPlasma:
                case DeviceTypeEnum.TelevisionTube:
                case DeviceTypeEnum.PcDesktop:
                case DeviceTypeEnum.PcWorkstation:
                case DeviceTypeEnum.PcGaming:
                case DeviceTypeEnum.Laptop:
                case DeviceTypeEnum.GamingConsole:
                case DeviceTypeEnum.ElectricHeater:
                case DeviceTypeEnum.WaterbedHardside:
                case DeviceTypeEnum.WaterbedSoftside:
                case DeviceTypeEnum.WaterbedLightweight:
                case DeviceTypeEnum.Aquarium:
                case DeviceTypeEnum.Sauna:
                case DeviceTypeEnum.SaunaInfrared:
                case DeviceTypeEnum.TanningBed: value = 1.0; break;
            }
            return value;
        }

        /// <summary>
        /// Flow classes map to fixed figures that rise from Z at 6 through A, S, B and C to D at
        /// 21; Unknown, and any value without a case through the default label, returns B's figure
        /// of 14.
        /// </summary>
        public static double ShowerHeadWaterFlow(EBuddyData.ShowerHeadFlowClassEnum FlowClass)
        {
            switch (FlowClass)
            {
                case EBuddyData.ShowerHeadFlowClassEnum.Z: return 6;
                case EBuddyData.ShowerHeadFlowClassEnum.A: return 8;
                case EBuddyData.ShowerHeadFlowClassEnum.S: return 10;
                case EBuddyData.ShowerHeadFlowClassEnum.B: return 14;
                case EBuddyData.ShowerHeadFlowClassEnum.C: return 17;
                case EBuddyData.ShowerHeadFlowClassEnum.D: return 21;
                case EBuddyData.ShowerHeadFlowClassEnum.Unknown:
                default: return 14;
            }
        }
    }
}
