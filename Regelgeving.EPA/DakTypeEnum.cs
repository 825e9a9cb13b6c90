/*
 * Roof type codes for none, flat or sloped, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum DakTypeEnum
    {
        Onbekend = -1,
        Geen = 0,
        Plat = 1,
        Hellend = 2,
    }
}
