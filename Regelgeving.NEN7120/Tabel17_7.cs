namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.7 Verhogingsfactor seizoenefficiëntie toerenregeling
    /// </summary>
    public static class Tabel17_7
    {
        static Tabel17_7()
        {
        }

        /// <summary>
        /// Tabel 17.7 Verhogingsfactor seizoenefficiëntie toerenregeling
        /// </summary>
        public static double f_ngen_ctr(bool toerenregeling)
        {
            // Returns 1.0 when toerenregeling is true and 2.0 otherwise.
            if (toerenregeling)
                return 1.0;
            return 2.0;
        }
    }
}
