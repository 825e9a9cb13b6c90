namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 11.4.
    /// </summary>
    public static class Tabel11_4
    {
        static Tabel11_4()
        {
        }

        /// <summary>
        /// Bepaal g_gl;sh volgens tabel 11.4.
        /// </summary>
        /// <param name="g_gl">g_gl van de daglichtopening.</param>
        public static double g_gl_sh(double g_gl)
        {
            // A fixed fraction of g_gl; for example, 0.8 gives 0.24.
            return g_gl * 0.30;
        }
    }
}
