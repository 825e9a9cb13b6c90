/*
 * Heating supply codes for individual, collective or third-party supply, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum VerwarmingTypeEnum
    {
        Onbekend = -1,
        Individueel = 0,
        Collectief = 1,
        WarmteLeveringdDoorDerden = 2,
    }
}
