/*
 * Codes for what a construction borders on; no member has value 5, and -1 means unknown.
 */
namespace Regelgeving.EPA
{
    public enum ConstructieBegrenzingEnum
    {
        Onbekend = -1,
        Grond = 0,
        Kruipruimte = 1,
        Buiten = 2,
        Garage = 3,
        Serre = 4,
        AOR = 6,
        AVR = 7,
    }
}
