/*
 * Lists the kinds of heating appliance as one plain enum, so a value holds exactly one member and
 * Onbekend (-1) stays apart from every real appliance.
 */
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
        WKK = 7,
        /// <summary>
        /// Radiator at 17 and RadiatorHR_100 at 9 are also separate members, so code that matches
        /// radiators has to list each one it means.
        /// </summary>
        ElektrischeRadiator = 8,
        RadiatorHR_100 = 9,
        Ca = 10,
        CaCo2CoPe = 11,
        CON = 12,
        HR0 = 13,
        HR1 = 14,
        HR3 = 15,
        HR4 = 16,
        Radiator = 17,
        Convector = 18,
        Vloerverwarming = 19,
        LuchtverwamingOndersteund = 20,
        LuchtverwarmingNietOndersteund = 21
    }
}
