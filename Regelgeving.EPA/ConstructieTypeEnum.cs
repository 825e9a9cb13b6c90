/*
 * Construction element type codes, from facade to panel, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum ConstructieTypeEnum
    {
        Onbekend = -1,
        Gevel = 0,
        Platdak = 1,
        Hellenddak = 2,
        Vloer = 3,
        Zolder = 4,
        Glas = 5,
        Deur = 6,
        Paneel = 7,
    }
}
