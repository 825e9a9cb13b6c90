/*
 * Codes for building parts and junctions such as frames, roof seams and the crawl hatch, with -1
 * for unknown.
 */
namespace Regelgeving.EPA
{
    public enum BouwdeelEnum
    {
        Onbekend = -1,
        DraaiendeDelen = 0,
        Kozijnen = 1,
        AansluitingDakGevel = 2,
        NadenDakplaten = 3,
        NokVanHetDak = 4,
        DoorvoerenMeterkast = 5,
        Kruipluik = 6,
        DoorvoerenDakGevel = 7,
    }
}
