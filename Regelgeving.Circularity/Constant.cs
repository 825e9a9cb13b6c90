namespace Regelgeving.Circularity
{
    /// <summary>
    /// Compared against fractional DP values, so this is 0.75, not 75.
    /// </summary>
    static class Constant
    {
        /// <summary>
        /// Item has a 75% or higher disassembly potential
        /// </summary>
        public const double REUSE_THRESHOLD = 75.0 / 100;
    }
}
