namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1. Each value stands for a temperature band, numbered 0 to 5.
    /// </summary>
    public enum OntwerpaanvoertemperatuurEnum
    {
        Onbekend = -1,
        KleinerGelijk30 = 0,
        GroterDan30KleinerGelijk35 = 1,
        GroterDan35KleinerGelijk40 = 2,
        GroterDan40KleinerGelijk45 = 3,
        GroterDan45KleinerGelijk50 = 4,
        GroterDan50KleinerGelijk55 = 5,
        KleinerGelijkAan30 = KleinerGelijk30,
        Groter30_KleinerGelijk35 = GroterDan30KleinerGelijk35,
        Groter35_KleinerGelijk40 = GroterDan35KleinerGelijk40,
        Groter40_KleinerGelijk45 = GroterDan40KleinerGelijk45,
        Groter45_KleinerGelijk50 = GroterDan45KleinerGelijk50,
        Groter50_KleinerGelijk55 = GroterDan50KleinerGelijk55,
        _30 = KleinerGelijk30,
        _35 = GroterDan30KleinerGelijk35,
        _40 = GroterDan35KleinerGelijk40,
        _45 = GroterDan40KleinerGelijk45,
        _50 = GroterDan45KleinerGelijk50,
        _55 = GroterDan50KleinerGelijk55
    }
}
