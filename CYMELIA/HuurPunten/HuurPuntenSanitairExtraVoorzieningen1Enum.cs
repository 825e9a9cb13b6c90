/*
 * Lists extra sanitary fittings, each with display text in a StringValue attribute.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Sanitaire extra voorzieningen enums voorzieningen 1
    /// </summary>
    public enum HuurPuntenSanitairExtraVoorzieningen1Enum {
        [StringValue("Kastje, waarin ingebouwd een wastafel")]
        Kastje_met_wastafel,
        [StringValue("Toiletkastje met ingebouwde verlichting")]
        Toiletkast_met_verlichting,
        [StringValue("Schuif- en vouwwand met aluminium frame")]
        Schuif_en_vouwwand_met_aluminium_frame,
        [StringValue("Extra voor een bubbelbad (whirlpool)")]
        Bubbelbad,
        /// <summary>
        /// Extra_wandbetegeling_per_m2, luxe_mengkraan and Thermostatische_watermengkraan share
        /// their names with members of HuurPuntenKeukenVoorzieningenEnum. The two enums are
        /// distinct types, so a value of one cannot be passed where the other is expected without a
        /// cast.
        /// </summary>
        [StringValue("Extra wandbetegeling per 2 m²")]
        Extra_wandbetegeling_per_m2,
        [StringValue("Luxe mengkraan (b.v. éénhandsbediening)")]
        luxe_mengkraan,
        [StringValue("Thermostatische watermengkraan")]
        Thermostatische_watermengkraan,
        [StringValue("Wandcloset/zwevend toilet (met inbouwreservoir)")]
        Wandclosetzwevendtoilet_met_inbouwreservoir,
        [StringValue("Designradiator/handdoekenradiator")]
        Designradiator_handdoekenradiator
    }
}
