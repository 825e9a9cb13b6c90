/*
 * Distinguishes local stoves from individual central heating and two collective forms, each member
 * carrying display text in a StringValue attribute.
 */
namespace CYMELIA.HuurPunten {

    /// <summary>
    /// Welk soort verwarming
    /// </summary>
    public enum HuurPuntenSoortVerwarmingEnum {
        [StringValue("Door kachels (lokaal)")]
        Kachels,
        [StringValue("Door centrale verwarming (individueel)")]
        CentraleVerwarming,

        [StringValue("Door centrale verwarming (collectief)")]
        CentraleVerwarmingCollectief,
        [StringValue("Door stadsverwarming of blokverwarming (collectief)")]
        CollectieveVerwarming
    }
}
