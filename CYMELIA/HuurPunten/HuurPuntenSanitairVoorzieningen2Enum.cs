/*
 * Names three kinds of shower and bath facility, the last covering a bath and a separate shower in
 * one room, each with display text via StringValue.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Welke sanitaire voorzieningen 2 is expliciet aanwezig
    /// </summary>
    public enum HuurPuntenSanitairVoorzieningen2Enum {
        [StringValue("Aparte douche of lavet met douche")]
        Aparte_douche_of_lavel_met_douche,
        [StringValue("Bad (met of zonder douchemogelijkheid)")]
        Bad_met_of_zonder_douche,
        [StringValue("Bad en afzonderlijke douche in één vertrek")]
        Bad_en_afzonderlijke_douche_in_1_vertrek
    }
}
