/*
 * Two-class code for the C-value, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum CwaardeKlasseEnum
    {
        Onbekend = -1,
        Klasse0 = 0,
        Klasse1 = 1,
    }
}
