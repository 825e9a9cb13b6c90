/*
 * Dwelling type codes for detached, corner and terraced houses and gallery or porch apartments,
 * with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum WoningTypeEnum
    {
        Onbekend = -1,
        Vrijstaand = 0,
        Hoekwoning = 1,
        Tussenwoning = 2,
        GalerijApp = 3,
        PortiekApp = 4,
    }
}
