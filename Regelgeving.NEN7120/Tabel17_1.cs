namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.1 SC-waarden van ruimten en bouwdelen met zonbelasting
    /// </summary>
    public static class Tabel17_1
    {
        static Tabel17_1()
        {
        }

        /// <summary>
        /// Tabel 17.1 SC-waarden van ruimten en bouwdelen met zonbelasting
        /// </summary>
        /// <returns>n_gen_SC</returns>
        public static double n_gen_SC()
        {
            // A single fixed value; no input changes it.
            return 3;
        }
    }
}
