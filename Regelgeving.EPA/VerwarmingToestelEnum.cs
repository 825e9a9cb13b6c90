/*
 * Heating appliance codes covering local heaters, boiler efficiency classes, heat pumps by source
 * and CHP variants, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum VerwarmingToestelEnum
    {
        Onbekend = -1,
        LokaleGasOfOlieVerwarming = 0,
        LokaleElektrischeVerwarming = 1,
        CRketel = 2,
        VRketel = 3,
        HR100ketel = 4,
        HR104ketel = 5,
        HR107ketel = 6,
        WarmtepompBodem = 7,
        WarmtepompGrondwater = 8,
        WarmtepompLucht = 9,
        WKK = 10,
        MicroWKK = 11,
        MicroWKKHRe = 12,
    }
}
