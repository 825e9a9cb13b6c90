namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Formules van ISSO 51 voor het warmteverlies en het aansluitvermogen
    /// </summary>
    public static class Formulas
    {
        /// <summary>
        /// Volumetrische warmtecapaciteit van lucht rho·c [J/(m³.K)]
        /// </summary>
        public const double rho_c = 1200.0;

        /// <summary>
        /// Warmteverlies van een ruimte: transmissie + buitenlucht + toeslag bedrijfsbeperking - winst [W]
        /// </summary>
        public static double Phi_HL_i(double Phi_T, double Phi_V, double Phi_hu, double Phi_gain)
        {
            return Phi_T + Phi_V + Phi_hu - Phi_gain;
        }

        /// <summary>
        /// Warmteverlies [W] bij een specifiek warmteverlies H [W/K]
        /// </summary>
        public static double Phi(double H, double T_i, double T_e)
        {
            return H * (T_i - T_e);
        }

        /// <summary>
        /// Specifiek warmteverlies naar de grond [W/K]
        /// </summary>
        public static double H_T_ig(double A, double U_equiv, double f_gw, double f)
        {
            return A * U_equiv * f_gw * f;
        }

        /// <summary>
        /// Infiltratieluchtstroom [m³/s] uit de specifieke infiltratie per m²
        /// </summary>
        public static double q_i(double q_is, double A)
        {
            return q_is * A;
        }

        /// <summary>
        /// Specifieke infiltratie [m³/(s.m²)] uit het specifieke luchtlek en de correctiefactoren
        /// </summary>
        public static double q_is(double f_wind, double f_type, double f_inf, double q_i_spec)
        {
            return f_wind * f_type * f_inf * q_i_spec;
        }

        /// <summary>
        /// Equivalente U-waarde [W/(m².K)] van een vloer (of wand) tegen de grond (NEN-EN-ISO 13370, lambda grond 2,0 W/(m.K))
        /// uit de karakteristieke maat B' = 2·A/P [m], de diepte z [m], de U-waarde van de constructie en de koudebrugtoeslag
        /// </summary>
        public static double U_equiv(double B, double z, double U, double DU, bool floor)
        {
            const double lambda = 2.0;
            double d = lambda / (U + DU);
            if (!floor)
                return z > 0 ? 2 * lambda / (System.Math.PI * z) * (1 + 0.5 * d / (d + z)) * System.Math.Log(z / d + 1) : 3 * lambda / (System.Math.PI * d);
            double d_t = d + 0.5 * z;
            return d_t < B ? 2 * lambda / (System.Math.PI * B + d_t) * System.Math.Log(System.Math.PI * B / d_t + 1) : lambda / (0.457 * B + d_t);
        }

        /// <summary>
        /// Specifiek warmteverlies door infiltratie [W/K]
        /// </summary>
        public static double H_i(double z, double q_i, double f_v)
        {
            return z * q_i * rho_c * f_v;
        }

        /// <summary>
        /// Specifiek warmteverlies door ventilatie [W/K]
        /// </summary>
        public static double H_v(double q_v, double f_v)
        {
            return q_v * rho_c * f_v;
        }

        /// <summary>
        /// Luchtstroom [m³/s] bij n_v luchtwisselingen per uur van het volume V [m³]
        /// </summary>
        public static double q_v(double n_v, double V)
        {
            return n_v * V / 3600.0;
        }

        /// <summary>
        /// Temperatuurcorrectiefactor met de correctie DT op de binnentemperatuur
        /// </summary>
        public static double f(double T_i, double DT, double T_e)
        {
            return (T_i - T_e) == 0 ? 0 : (T_i + DT - T_e) / (T_i - T_e);
        }

        /// <summary>
        /// Temperatuurcorrectiefactor naar een ruimte met temperatuur T_s
        /// </summary>
        public static double f_wall(double T_i, double T_s, double T_e)
        {
            return (T_i - T_e) == 0 ? 0 : (T_i - T_s) / (T_i - T_e);
        }

        /// <summary>
        /// Effectieve warmtecapaciteit [Wh/K] uit de specifieke capaciteit [Wh/(m³.K)] en het volume
        /// </summary>
        public static double C_eff(double c_eff, double V)
        {
            return c_eff * V;
        }

        /// <summary>
        /// Tijdconstante van het gebouw [h]
        /// </summary>
        public static double tau(double C_eff, double H)
        {
            return H > 0 ? C_eff / H : 0;
        }

        /// <summary>
        /// Verhoging van de ontwerpbuitentemperatuur door de tijdconstante: 1 K per volle 50 uur
        /// </summary>
        public static double DT_e_t(double tau)
        {
            return System.Math.Floor(tau / 50.0);
        }

        /// <summary>
        /// Ontwerpbuitentemperatuur [°C]
        /// </summary>
        public static double T_e(double T_e_0, double DT_e)
        {
            return T_e_0 + DT_e;
        }
    }
}
