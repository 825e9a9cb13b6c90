namespace Regelgeving.Brand
{
    /// <summary>
    /// constanten die bij het brandrapport van toepassing zijn
    /// </summary>
    public static class Constanten
    {
        /// <summary>
        /// Maximum percentage, the GO in the name also used in the report.
        /// </summary>
        public const double MaxPercGO = 77;

        /// <summary>
        /// Minimum clear width, in metres.
        /// </summary>
        public const double MinVrijeBreedte = 0.85;
    }
}
