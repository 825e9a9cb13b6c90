/*
 * Lists the energy labels of a dwelling from A++ down to G, each paired with display text through
 * a StringValue attribute.
 */
namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Het energielabel van de woning.
    /// </summary>
    public enum HuurPuntenEnergielabelEnum {

        /// <summary>
        /// Declaration order sets the underlying values from 0 for A++ up to 8 for G, so reordering
        /// changes any stored integer.
        /// </summary>
        [StringValue("Label A++")]
        LabelAplusplus,
        [StringValue("Label A+")]
        LabelAplus,
        [StringValue("Label A")]
        LabelA,
        [StringValue("Label B")]
        LabelB,
        [StringValue("Label C")]
        LabelC,
        [StringValue("Label D")]
        LabelD,
        [StringValue("Label E")]
        LabelE,
        [StringValue("Label F")]
        LabelF,
        [StringValue("Label G")]
        LabelG

    }
}
