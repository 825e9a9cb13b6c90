/*
 * Gives each BioToestel type a fixed int from -1 (Onbekend) to 11; default(BioToestelTypeEnum) is
 * VrijstaandeHoutkachel (0), not Onbekend.
 */
namespace Regelgeving.NEN7120Data
{
    public enum BioToestelTypeEnum
    {
        Onbekend = -1,
        VrijstaandeHoutkachel = 0,
        Inbouwkachel = 1,
        Pelletkachel = 2,
        AccumulerendToestel = 3,
        HandgestookteKetel = 4,
        AutomatischGestookteKetel = 5,
        D = 6,
        DCond = 7,
        HRKetel = 8,
        HRKetelCond = 9,
        TL = 10,
        TLCond = 11
    }
}
