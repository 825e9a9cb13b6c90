namespace Regelgeving
{
    /// <summary>
    /// Enumeratie.Gebruiksfuncties relies on the members after Onbekend running from 0 without
    /// gaps.
    /// </summary>
    public enum GebruiksfunctieEnum
    {
        Onbekend = -1,
        Woonfunctie,
        WoonfunctieWoonwagen,
        BijeenkomstVoorKinderopvang,
        BijeenkomstOverig,
        Celfunctie,
        GezondheidszorgMetBedgebied,
        GezondheidszorgAndersDanMetBedgebied,
        Industriefunctie,
        Kantoorfunctie,
        LogiesfunctieLogiesgebouw,
        LogiesfunctieNietLogiesgebouw,
        Onderwijsfunctie,
        OverigeGebruiksfunctie,
        SportfunctieMatigVerwarmd,
        SportfunctieAndersDanMatigVerwarmd,
        Winkelfunctie,
        Gemeenschappelijk,
        SportfunctieZwembad
    }
}
