namespace Regelgeving.ISSO51 {
    public static class Constants {
        /// <summary>
        /// Base outdoor design temperature, before any thermal-mass shift.
        /// </summary>
        public static double T_e_0 = -10.0;
        ///De gemiddelde temperatuur van de omgevingslucht gedurende het winterseizoen
        public static double T_me = 9.0;

        public static double T_i_default = 20.0;
    }
}
