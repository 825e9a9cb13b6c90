/*
 * Gives each fuel kind a fixed int from -1 to 15; a default-initialised value of this type is
 * Aardgas (0), not Onbekend, so unset must be written as Onbekend explicitly.
 */
namespace Regelgeving.NEN7120Data
{
    public enum BrandstofsoortEnum
    {
        Onbekend = -1,
        Aardgas = 0,
        Elektriciteit = 1,
        ExterneWarmteLeveringMetKolenOlieGevoed = 2,
        Afvalverbranding = 3,
        HoutLokaal = 4,
        BiomassaActiviteitenbesluit = 5,
        BiomassaBijlageO = 6,
        BiomassaOverig = 7,
        AardgasGroenGas5pct = 8,
        AardgasGroenGas100pct = 9,
        Diesel = 10,
        Houtkachel = 11,
        Propaan = 12,
        Stadsverwarming = 13,
        Steenkool = 14,
        Stookolie = 15
    }
}
