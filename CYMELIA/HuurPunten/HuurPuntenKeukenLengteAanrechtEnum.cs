/*
 * Gives three counter-length brackets for a kitchen, each with display text in a StringValue
 * attribute.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Keuken lengte aanrecht
    /// </summary>
    public enum HuurPuntenKeukenLengteAanrechtEnum {
        [StringValue("Kleiner dan 1 meter")]
        Kleiner_dan_1_meter,
        [StringValue("1 tot 2 meter")]
        Een_tot_2_meter,
        [StringValue("2 meter en langer")]
        Een_meter_en_langer
    }
}
