namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1; the appliance types are 0 to 7.
    /// </summary>
    public enum VerwarmingstoestelEnum
    {
        Onbekend = -1,
        Conventioneel = 0,
        VR = 1,
        HR100 = 2,
        HR104 = 3,
        HR107 = 4,
        WPelektrisch = 5,
        WPgas = 6,
        WKK = 7
    }
}
