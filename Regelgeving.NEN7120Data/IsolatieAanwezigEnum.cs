/*
 * Onbekend is -1, so default(IsolatieAanwezigEnum) is Nee; EPGVloer sets Onbekend explicitly.
 */
namespace Regelgeving.NEN7120Data
{
    public enum IsolatieAanwezigEnum
    {
        Onbekend = -1,
        Nee = 0,
        Ja = 1,
        Nageisoleerd = 2
    }
}
