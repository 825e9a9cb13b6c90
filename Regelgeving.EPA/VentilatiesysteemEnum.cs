/*
 * Ventilation system codes for natural, mechanical, demand-controlled, balanced, decentral and
 * combined systems, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum VentilatiesysteemEnum
    {
        Onbekend = -1,
        Natuurlijk = 0,
        Mechanisch = 1,
        Vraaggestuurd = 2,
        Gebalanceerd = 3,
        Decentraal = 4,
        DecentraalIcmMechanisch = 5,
        DecentraalIcmVraaggestuurd = 6,
    }
}
