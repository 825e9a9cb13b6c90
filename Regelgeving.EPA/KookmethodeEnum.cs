/*
 * Cooking method codes for gas or electric, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum KookmethodeEnum
    {
        Onbekend = -1,
        Gas = 0,
        Elektrisch = 1,
    }
}
