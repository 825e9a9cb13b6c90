namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Welk sanitair voorzieningen 1 is expliciet aanwezig
    /// </summary>
    public enum HuurPuntenSanitairVoorzieningen1Enum {
        /// <summary>
        /// Has no StringValue, so any lookup of display text must handle a member without the
        /// attribute.
        /// </summary>
        Toilet,
        [StringValue("Wastafel/bidet/lavet/fonteintje")]
        WastafelBidetLavetFontein
    }
}
