/*
 * Three build types plus Onbekend at -1; default(BouwtypeEnum) is TraditioneelGemengdZwaar.
 */
namespace Regelgeving.NEN7120Data
{
    public enum BouwtypeEnum
    {
        Onbekend = -1,
        TraditioneelGemengdZwaar = 0,
        GemengdLicht = 1,
        VolledigHoutskeletbouw = 2
    }
}
