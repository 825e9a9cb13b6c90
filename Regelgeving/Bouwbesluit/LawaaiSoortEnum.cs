namespace Regelgeving.Bouwbesluit
{
    /// <summary>
    /// Soort lawaai van een buitenruimte (lucht buiten ...); NTB: niet te bepalen, geen belaste buitenruimte.
    /// </summary>
    public enum LawaaiSoortEnum
    {
        NTB,
        Wegverkeer,
        Railverkeer,
        Luchtverkeer,
        Popmuziek,
        HouseMuziek,
        HavenspoorlijnRotterdam,
        Overig
    }
}
