/*
 * Codes for the heat emission system type, where -1 means unknown.
 */
namespace Regelgeving.EPA
{
    public enum AfgifteSysteemEnum
    {
        Onbekend = -1,
        Radiatoren = 0,
        Convectoren = 1,
        VloerWandverwarming = 2,
    }
}
