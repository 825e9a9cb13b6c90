/*
 * Enumerations that describe a device: its kind, its efficiency class, and how often and in what
 * unit it is used. DeviceTypeEnum and DeviceEfficiencyEnum set each number explicitly, so a member
 * keeps its integer value even if members are reordered, and their default values are Other and
 * Unknown.
 */
namespace Regelgeving.EBuddy
{
    public enum DeviceEfficiencyEnum
    {
        Unknown = 0,
        Traditional = 1,
        Efficient = 2,
        VeryEfficient = 3
    }

    public enum DeviceTypeEnum
    {
        Other = 0,
        ElectricCooker = 1,
        InductionCooker = 2,
        ElectricOven = 3, 
        Refridgerator = 4,
        Freezer = 5,
        CoolerFreezer = 6, 
        CoolerFreezerAmerican = 7,
        Dishwasher = 8,
        WashingMachine = 9,
        TumbleDryerHeatPump = 10,
        TumbleDryerCondenser = 11,
        TumbleDryerDrain = 12,
        TelevisionOLED = 13,
        TelevisionLED = 14,
        TelevisionLCD = 15,
        TelevisionPlasma = 16,
        TelevisionTube = 17,
        PcDesktop = 18,
        PcWorkstation = 19,
        PcGaming = 20,
        Laptop = 21,
        GamingConsole = 22, 
        ElectricHeater = 23,
        Airconditioner = 24,
        WaterbedHardside = 25,
        WaterbedSoftside = 26,
        WaterbedLightweight = 27, 
        Aquarium = 28,
        BeerTap = 29,
        Jacuzzi = 30,
        PatioHeater = 31,
        PondPump = 32,
        SwimmingPool = 33,
        Sauna = 34,
        SaunaInfrared = 35,
        TanningBed = 36
    }
    /// <summary>
    /// Members here take implicit values counting from 0, so Continuously and Number are the
    /// default values of these two enums.
    /// </summary>
    public enum DeviceUseFrequencyEnum { Continuously, Daily, Weekly, Yearly };
    public enum DeviceUseTypeEnum { Number, Hours, Minutes }
}
