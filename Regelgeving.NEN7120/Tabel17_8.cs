namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.8 specifiek elektriciteitsverbruik hulpenergie opwekking
    /// </summary>
    public static class Tabel17_8
    {
        static Tabel17_8()
        {
        }

        /// <summary>
        /// Tabel 17.8 specifiek elektriciteitsverbruik hulpenergie opwekking (Wh/kWh)
        /// </summary>
        public static double P_aux_gen_spec(bool drogekoeler, bool geslotencircuit)
        {
            // A dry cooler takes precedence; geslotencircuit is checked only when drogekoeler is
            // false.
            if (drogekoeler)
                return 45.0;
            if (geslotencircuit)
                return 33.0;
            return 18.0;
        }
    }
}
