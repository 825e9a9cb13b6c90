/*
 * Hot tap water appliance codes covering heaters, combi boilers by efficiency class, storage
 * boilers, a heat pump and third-party supply, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum WarmtapwaterToestelEnum
    {
        Onbekend = -1,
        Badgeiser = 0,
        Collectief = 1,
        CombitapCR = 2,
        CombitapVR = 3,
        CombitapHR = 4,
        CombivatCR = 5,
        CombivatVR = 6,
        CombivatHR = 7,
        ElektrBoiler = 8,
        Gasboiler = 9,
        Keukengeiser = 10,
        Warmtepompboiler = 11,
        WarmteleveringDerden = 12,
    }
}
