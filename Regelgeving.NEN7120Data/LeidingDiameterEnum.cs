/*
 * Diameter classes with Onbekend at -1 and NietVanToepassing at 3; the default value is
 * KleinerGelijk8.
 */
namespace Regelgeving.NEN7120Data
{
    public enum LeidingDiameterEnum
    {
        Onbekend = -1,
        KleinerGelijk8 = 0,
        KleinerGelijk10 = 1,
        GroterDan10 = 2,
        NietVanToepassing = 3,
        LessOrSmallerThan50mm = 4,
        Between50mmAnd100mm = 5
    }
}
