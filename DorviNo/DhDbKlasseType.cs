namespace DorviNo
{
    /// <summary>
    /// Soort klasse in de dictionary: Bouwobject (BOT), Deelobject (DOT) of Modelinfo (MIT), daarna
    /// de overige soorten die de code noemt.
    /// </summary>
    public enum DhDbKlasseType
    {
        Onbepaald = 0,
        Bouwobject = 1,
        Deelobject = 2,
        Modelinfo = 3,
        AlgObjectContainer = 5,
        Bestaand = 9,
        DbKlasseTypeObject = 25,
        Onbekend = 53,
        Vlak = 59,
    }
}
