/*
 * Fan current type codes for direct or alternating current, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum VentilatorTypeEnum
    {
        Onbekend = -1,
        Gelijkstroom = 0,
        Wisselstroom = 1,
    }
}
