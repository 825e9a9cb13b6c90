/*
 * Lists, for the Mp form of each table, the column names in a fixed order, mostly Tid, Fid and Pid
 * based where the Sp enums use Id. The order gives each member its integer value, so the same
 * column can have a different value here than in the matching Sp enum. Adding or moving a member
 * shifts every later value, Laatste included.
 */
namespace ValleZa
{
    /// <summary>
    /// Starts with Tid, Fid and Pid, which pushes Naam to 5 against 3 in DhDbSpDbTabelAlgObject;
    /// Laatste is 19.
    /// </summary>
    public enum DhDbMpDbTabelAlgObject
    {
        Tid,
        Fid,
        Pid,
        VolgNr,
        KlasseId,
        Naam,
        Synoniemen,
        AlgObjectType,
        Populariteit,
        FlexData,
        BoomouderAlgObjectTid,
        DefinitieBouwobjectTid,
        DefinitieBouwobjectXFid,
        KnijpObjectTid,
        BCB,
        CYLEBEX,
        CYLEBEX_datum,
        CYLEBEX_gebruiker,
        CYLEBEX_opmerking,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelConfiguratie
    {
        Naam,
        Waarde,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelDeelobjectRelatie
    {
        BouwobjectTid,
        DeelobjectItemId,
        DeelobjectTid,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelEigenschap
    {
        AlgObjectTid,
        EigenschapItemTid,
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

    public enum DhDbMpDbTabelItem
    {
        Tid,
        Fid,
        Pid,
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
    /// Keeps Id rather than Tid, and compared with DhDbSpDbTabelKlasse adds DeelobjectItemId but
    /// drops BotZoekVerwerkVolgNr.
    /// </summary>
    public enum DhDbMpDbTabelKlasse
    {
        Id,
        Naam,
        KlasseType,
        DeelobjectType,
        BouwobjectKlasseId,
        DeelobjectItemId,
        Afkorting,
        VolgNrTonenInBot,
        ItemIdVolgNrInBot,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelNlsfbIcode
    {
        AlgObjectFid,
        Pid,
        NlsfbIcode,
        VanBereik,
        Laatste,
        Onbepaald = 255
    }

    /// <summary>
    /// Seven columns from BovenObjectTid to Verborgen, so Laatste is 7.
    /// </summary>
    public enum DhDbMpDbTabelOpbouwItemRelatie
    {
        BovenObjectTid,
        OpbouwItemTid,
        PresentatieVolgnummer,
        VerplichtBijSamenstellen,
        Vastgelegd,
        MeerMag,
        Verborgen,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelOpbouwRelatie
    {
        BovenObjectTid,
        OpbouwItemTid,
        OnderBouwobjectTid,
        IsDefault,
        VolgordeNr,
        Laatste,
        Onbepaald = 255
    }

    /// <summary>
    /// Ten columns from Pid to PwTimeStamp, so Laatste is 10.
    /// </summary>
    public enum DhDbMpDbTabelPartitie
    {
        Pid,
        Naam,
        ModusEncoding,
        Modus,
        PwGroep,
        PwSessieId,
        PwPrioriteit,
        PwUserName,
        PwServerName,
        PwTimeStamp,
        Laatste,
        Onbepaald = 255
    }

    public enum DhDbMpDbTabelVolgNrAdmin
    {
        Pid,
        VolgNrHwmAlgObject,
        VolgNrHwmItem,
        VolgNrLock,
        Laatste,
        Onbepaald = 255
    }
}
