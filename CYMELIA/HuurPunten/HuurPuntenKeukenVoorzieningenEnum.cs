/*
 * Enumerates built-in kitchen appliances and fittings a dwelling can have, and each member carries
 * the text shown for it in a StringValue attribute. Members are numbered by declaration order from
 * 0, so inserting one in the middle shifts the value of every member after it.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Aanwezige keuken voorzieningen enums
    /// </summary>
    public enum HuurPuntenKeukenVoorzieningenEnum {
        [StringValue("Inbouwkookplaat (gas/elektrisch)")]
        Inbouw_kookplaat,
        [StringValue("Inbouwkookplaat 5 of 6 pits luxe uitvoering")]
        Inbouw_kookplaat_5of6_pits,
        [StringValue("Keramische inbouwkookplaat")]
        Inbouw_kookplaat_keramisch,
        [StringValue("Inbouwoven (gas/elektrisch) of magnetron")]
        Inbouw_oven_of_magnetron,
        [StringValue("Inbouw combi oven/magnetron")]
        Inbouw_combi_oven_magnetron,
        /// <summary>
        /// This combined oven with cooktop sits beside separate cooktop and oven members, and the
        /// enum itself enforces no exclusion between overlapping items.
        /// </summary>
        [StringValue("Inbouwoven inclusief kookplaat (gas/elektrisch)")]
        Inbouw_oven_met_kookplaat,
        [StringValue("Inbouwmagnetron")]
        Inbouw_magnetron,
        [StringValue("Inbouwafzuigkap")]
        Inbouw_afzuigkap,
        [StringValue("Inbouwkoelkast")]
        Inbouw_koelkast,
        [StringValue("Inbouwvrieskist of -kast")]
        Inbouw_vrieskistkast,
        [StringValue("Inbouwkoel/vriescombinatie")]
        Inbouw_koelvriescombinatie,
        [StringValue("Inbouwvaatwasmachine")]
        Inbouw_vaatwasmachine,
        /// <summary>
        /// Unlike its neighbours, this member name starts with a lowercase letter, and code must
        /// refer to it with exactly that spelling.
        /// </summary>
        [StringValue("Luxe mengkraan")]
        luxe_mengkraan,
        [StringValue("Thermostatische watermengkraan")]
        Thermostatische_watermengkraan,
        [StringValue("Dubbele spoelbak")]
        Dubbele_spoelbak,
        [StringValue("Inbouw luxe uitgevoerde afzuigkap of wasemkap")]
        Inbouw_luxe_afzuigkap_of_wasemkap,
        [StringValue("Extra wandbetegeling per 2 m²")]
        Extra_wandbetegeling_per_m2,
        [StringValue("Vloertegels per 2 m²")]
        Vloertegels_per_m2,
        [StringValue("Extra enkele kast")]
        Extra_enkele_kast,
        [StringValue("Extra dubbele kast")]
        Extra_dubbele_kast
    }
}
