/*
 * Gives each energy carrier a fixed int from -1 to 20; default(EnergiedragerEnum) is
 * Elektriciteit, while 0 in BrandstofsoortEnum is Aardgas, so int values don't carry over between
 * the two types.
 */
namespace Regelgeving.NEN7120Data
{
    public enum EnergiedragerEnum
    {
        Onbekend = -1,
        Elektriciteit = 0,
        Gas = 1,
        Stookolie = 2,
        Hout = 3,
        ExterneWarmteLevering = 4,
        ExterneKoudeLevering = 5,
        BiomassaActiviteitenbesluit = 6,
        BiomassaBijlageO = 7,
        BiomassaOverig = 8,
        OpHetEigenPerceelOpgewekteWarmte = 9,
        OpHetEigenPerceelOpgewekteKoude = 10,
        GroenGas = 11,
        AardgasGroenGas5pct = 12,
        AardgasGroenGas100pct = 13,
        Diesel = 14,
        Houtkachel = 15,
        LPG = 16,
        Propaan = 17,
        Restwarmte = 18,
        Stadsverwarming = 19,
        Steenkool = 20
    }
}
