/*
 * Heater location codes relative to the dwelling and its thermal envelope, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum PlaatsingVerwarmingstoestelEnum
    {
        Onbekend = -1,
        InWoningBinnenThermischeSchil = 0,
        InWoningBuitenThermischeSchil = 1,
        BuitenWoning = 2,
    }
}
