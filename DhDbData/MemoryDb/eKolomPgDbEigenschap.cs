namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Kolommen van een gelezen Eigenschap-record (EIG.*): in een multipartitie-database staan de
    /// Tid's op de plaats van de Id's.
    /// </summary>
    internal enum eKolomPgDbEigenschap
    {
        AlgObjectId = 0,
        ItemId,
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
    }
}
