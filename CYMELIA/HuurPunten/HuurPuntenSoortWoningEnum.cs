/*
 * Classifies a dwelling as single-family, multi-family or duplex. The StringValue texts of the
 * last two also define the type, so they read as explanations rather than short labels.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Welk soort woning / gebouwtype
    /// </summary>
    public enum HuurPuntenSoortWoningEnum {
        [StringValue("Eengezinswoning")]
        Eengezinswoning,
        [StringValue("Meergezinswoning. Een meergezinswoning is een flat, appartement, portiekwoning, maisonnette of etage.")]
        Meergezinswoning,
        [StringValue("Duplexwoning. Een duplexwoning is een eengezinswoning die geschikt is gemaakt voor dubbele bewoning, waardoor twee zelfstandige woningen ontstaan")]
        Duplexwoning
    }
}
