/*
 * Codes for whether ventilation air is preheated, including with heat recovery, with -1 for
 * unknown.
 */
namespace Regelgeving.EPA
{
    public enum VoorverwarmingTypeEnum
    {
        Onbekend = -1,
        MetVoorverwarmingVentilatielucht = 0,
        MetVoorverwarmingVentilatieluchtInclusiefWtw = 1,
        ZonderVoorverwarmingVentilatielucht = 2,
    }
}
