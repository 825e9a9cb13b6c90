/*
 * Extension methods that turn the device enums into Dutch labels: a unit word for
 * DeviceUseTypeEnum, a frequency phrase for DeviceUseFrequencyEnum and a device name for
 * DeviceTypeEnum. The first two methods fall back to the enum's own name for values without a
 * case. The device-type switch has no default, so it returns an empty string for any value it does
 * not list. Several device types share one label, so a label cannot be mapped back to a single
 * enum value.
 */
namespace Regelgeving.EBuddy
{
    public static class Extensions
    {
        /// <summary>
        /// Combined with the frequency label this gives phrases such as "uur per dag" for Hours and
        /// Daily.
        /// </summary>
        public static string ToStringNL(this DeviceUseTypeEnum e)
        {
            switch (e)
            {
                case DeviceUseTypeEnum.Number:
                    return "keer";
                case DeviceUseTypeEnum.Hours:
                    return "uur";
                case DeviceUseTypeEnum.Minutes:
                    return "min";
                default:
                    // Any value outside the three cases gets Enum.ToString instead, which gives
                    // the member name, or the number for a cast value that matches no member.
                    return e.ToString();
            }
        }

        public static string ToStringNL(this DeviceUseFrequencyEnum e)
        {
            switch (e)
            {
                case DeviceUseFrequencyEnum.Continuously:
                    return "continu";
                case DeviceUseFrequencyEnum.Daily:
                    return "per dag";
                case DeviceUseFrequencyEnum.Weekly:
                    return "per week";
                case DeviceUseFrequencyEnum.Yearly:
                    return "per jaar";
                default:
                    // Same fallback as for the use type, so a new frequency member shows its
                    // English name until a case is added.
                    return e.ToString();
            }
        }

        public static string ToStringNL(this DeviceTypeEnum e)
        {
        // Starts empty and is overwritten only by a matching case, so a new DeviceTypeEnum member
        // returns "" until it gets a case here.
        string result = string.Empty;
        switch (e)
        {
            case DeviceTypeEnum.Other:
                result = "overig";
                break;
            // ElectricCooker and InductionCooker both map to "kookplaat". The same many-to-one
            // pattern holds for the dryers, televisions, computers, waterbeds and saunas.
            case DeviceTypeEnum.ElectricCooker:
                result = "kookplaat";
                break;
            case DeviceTypeEnum.InductionCooker:
                result = "kookplaat";
                break;
            case DeviceTypeEnum.ElectricOven:
                result = "oven";
                break;
            case DeviceTypeEnum.Refridgerator:
                result = "koelkast";
                break;
            case DeviceTypeEnum.Freezer:
                result = "vriezer";
                break;
            case DeviceTypeEnum.CoolerFreezer:
                result = "koel- vriescombinatie";
                break;
            case DeviceTypeEnum.CoolerFreezerAmerican:
                result = "Amerikaanse koelkast";
                break;
            case DeviceTypeEnum.Dishwasher:
                result = "vaatwasser";
                break;
            case DeviceTypeEnum.WashingMachine:
                result = "wasmachine";
                break;
            case DeviceTypeEnum.TumbleDryerHeatPump:
                result = "droger";
                break;
            case DeviceTypeEnum.TumbleDryerCondenser:
                result = "droger";
                break;
            case DeviceTypeEnum.TumbleDryerDrain:
                result = "droger";
                break;
            case DeviceTypeEnum.TelevisionOLED:
                result = "televisie";
                break;
            case DeviceTypeEnum.TelevisionLED:
                result = "televisie";
                break;
            case DeviceTypeEnum.TelevisionLCD:
                result = "televisie";
                break;
            case DeviceTypeEnum.TelevisionPlasma:
                result = "televisie";
                break;
            case DeviceTypeEnum.TelevisionTube:
                result = "televisie";
                break;
            case DeviceTypeEnum.PcDesktop:
                result = "computer";
                break;
            case DeviceTypeEnum.PcWorkstation:
                result = "computer";
                break;
            // PcGaming is grouped with GamingConsole as "spelcomputer", not with the other PCs and
            // Laptop under "computer".
            case DeviceTypeEnum.PcGaming:
                result = "spelcomputer";
                break;
            case DeviceTypeEnum.Laptop:
                result = "computer";
                break;
            case DeviceTypeEnum.GamingConsole:
                result = "spelcomputer";
                break;
            case DeviceTypeEnum.ElectricHeater:
                result = "elektrische kachel";
                break;
            case DeviceTypeEnum.Airconditioner:
                result = "airco";
                break;
            case DeviceTypeEnum.WaterbedHardside:
                result = "waterbed";
                break;
            case DeviceTypeEnum.WaterbedSoftside:
                result = "waterbed";
                break;
            case DeviceTypeEnum.WaterbedLightweight:
                result = "waterbed";
                break;
            case DeviceTypeEnum.Aquarium:
                result = "aquarium";
                break;
            case DeviceTypeEnum.BeerTap:
                result = "thuistap";
                break;
            case DeviceTypeEnum.Jacuzzi:
                result = "jacuzzi";
                break;
            case DeviceTypeEnum.PatioHeater:
                result = "terrasverwarmer";
                break;
            case DeviceTypeEnum.PondPump:
                result = "vijverpomp";
                break;
            case DeviceTypeEnum.SwimmingPool:
                result = "zwembad";
                break;
            case DeviceTypeEnum.Sauna:
                result = "sauna";
                break;
            case DeviceTypeEnum.SaunaInfrared:
                result = "sauna";
                break;
            case DeviceTypeEnum.TanningBed:
                result = "zonnebank";
                break;
        }

            // The single return after the switch is why each case assigns result and breaks,
            // instead of returning directly as the two methods above do.
            return result;
        }
    }
}
