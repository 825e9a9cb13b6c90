namespace DhDbData
{
    /// <summary>
    /// Populariteit van een bouwobject met een vaste betekenis (88..90 archief, 91..92 degradatie bezig).
    /// </summary>
    internal enum DhDbPopulariteit : byte
    {
        ArchiefArchief = 90,
    }

    /// <summary>
    /// Populariteit van een deelobject met een vaste betekenis (98 en hoger: niet zoekbaar).
    /// </summary>
    internal enum DhDbDeelobjectPopulariteit : byte
    {
        DeelobjectGebruiktDoorBouwobject = 94,
        DeelobjectWelGebruiktDoorSubObjectEnNietZoekbaar = 99,
    }
}
