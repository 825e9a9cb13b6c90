/*
 * Three ventilation levels plus Onbekend at -1; a default-initialised value is NietGeventileerd.
 */
namespace Regelgeving.NEN7120Data
{
    public enum BouwintegratieZonnestroompanelenEnum
    {
        Onbekend = -1,
        NietGeventileerd = 0,
        MatigGeventileerd = 1,
        SterkGeventileerd = 2
    }
}
