namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// The numbers differ from EnergiedragerEnum: for example, Elektriciteit is 1 here and 0 there.
    /// Never cast one to the other.
    /// </summary>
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
        BiomassaOverig = 7
    }
}
