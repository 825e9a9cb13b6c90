/*
 * Picks the residential surroundings by population size, with a first member for when the user
 * already knows the number of surroundings points.
 */
namespace CYMELIA.HuurPunten {

    /// <summary>
    /// Welk soort woonomgeving
    /// </summary>
    public enum HuurPuntenWoonomgevingEnum {
        [StringValue("Ik weet het aantal omgevingspunten")]
        Ik_weet_het_aantal_omgevingspunten,
        [StringValue("Dorp, landelijke omgeving (tot 20.000 inwoners)")]
        Dorp_landelijke_omgeving,
        [StringValue("Middelgrote stad (20.000 – 100.000 inwoners)")]
        Middelgrote_stad,
        [StringValue("Grote stad (meer dan 100.000 inwoners)")]
        Grote_stad
    }
}
