/*
 * Declares the data model versions and, for the Sp form of several tables, enums whose members
 * name the columns in a fixed order. Each column enum ends with Laatste, whose value equals the
 * number of columns before it, and Onbepaald fixed at 255. Values from Laatste plus one up to 254
 * therefore have no name.
 */
namespace ValleZa
{
    /// <summary>
    /// vHuidig is 0, v03 is 1 and v04 is 2; DhDbDataModelResourceLezer.Lees has a case for each.
    /// </summary>
    public enum DhDbDataModelVersies
    {
        vHuidig,
        v03,
        v04
    }

    /// <summary>
    /// Uses Id-based reference columns and has no Tid, Fid or Pid, so Naam is 3 here and Laatste is
    /// 17.
    /// </summary>
    public enum DhDbSpDbTabelAlgObject
    {
        Id,
        VolgNr,
        KlasseId,
        Naam,
        Synoniemen,
        AlgObjectType,
        Populariteit,
        FlexData,
        BoomouderAlgObjectId,
        DefinitieBouwobjectId,
        DefinitieBouwobjectXid,
        KnijpObjectId,
        BCB,
        CYLEBEX,
        CYLEBEX_datum,
        CYLEBEX_gebruiker,
        CYLEBEX_opmerking,
        Laatste,
        Onbepaald = 255
    }

    /// <summary>
    /// Naam is 0 and Waarde is 1, so Laatste is 2.
    /// </summary>
    public enum DhDbSpDbTabelConfiguratie
    {
        Naam,
        Waarde,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbSpDbTabelDeelobjectRelatie
    {
        BouwobjectId,
        DeelobjectItemId,
        DeelobjectId,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbSpDbTabelEigenschap
    {
        AlgObjectId,
        EigenschapItemId,
        Waarde,
        WaardeStatusLow,
        WaardeStatusHigh,
        Zoekbaar,
        AltijdTonen,
        VerplichteInvoer,
        DynBereikStatus,
        Bereik, 
        FlexData,
        MeetFlexData,
        Classificaties,
        Toelichting,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbSpDbTabelItem
    {
        Id,
        VolgNr,
        ItemType,
        Naam,
        Synoniemen,
        WaardeType,
        KlasseId,
        IsSpeciaal,
        ZoekbaarOverrulebaar,
        VerplichtOverrulebaar,
        Eenheid,
        VerkorteNaam,
        Toelichting,
        Laatste,
        Onbepaald = 255
    }

    /// <summary>
    /// Unlike DhDbMpDbTabelKlasse, lists BotZoekVerwerkVolgNr and has no DeelobjectItemId.
    /// </summary>
    public enum DhDbSpDbTabelKlasse
    {
        Id,
        Naam,
        KlasseType,
        DeelobjectType,
        BouwobjectKlasseId,
        Afkorting,
        BotZoekVerwerkVolgNr,
        VolgNrTonenInBot,
        ItemIdVolgNrInBot,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbSpDbTabelNlsfbIcode
    {
        AlgObjectId,
        NlsfbIcode,
        VanBereik,
        Laatste,
        Onbepaald = 255
    }
}
