/*
 * Codes for the consumption measurement source, meter or bill, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum VerbruikMeetmethodeEnum
    {
        Onbekend = -1,
        Meter = 0,
        Nota = 1,
    }
}
