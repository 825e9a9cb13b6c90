using System;
using Regelgeving.Common;

namespace Regelgeving.NTA8800
{
    // Hr 10 5.5.
    internal class FormulasMWA
    {
        #region Interne warmtecapaciteit (Zi)

		/// <summary>
		/// Hr 10
		/// </summary>
		/// <param name="Phi_mi"></param>
		/// <param name="Theta_i_mi"></param>
		/// <param name="Theta_gr_mi"></param>
		/// <returns></returns>
        public static double H_g_an_mi(double Phi_mi, double Theta_i_mi, double Theta_gr_mi)
        {
            // When the indoor and ground temperatures are equal, the result stays 0 rather than
            // dividing by zero.
            double result = 0.0;
            if ((Theta_i_mi - Theta_gr_mi) != 0.0)
            {
                result = (Phi_mi / (Theta_i_mi - Theta_gr_mi));
                // A negative coefficient, when the flow and the temperature difference have
                // opposite signs, is clamped to 0.
                if (result < 0.0)
                {
                    result = 0.0;
                }
            }
            return result;
        }						

		/// <summary>
		/// Hr 10 5.5 eq 95
		/// </summary>
		/// <param name="H_tr_excl_gf_zi"></param>
		/// <param name="Theta_int_calc_zi_mi"></param>
		/// <param name="Theta_e_avg_mi"></param>
		/// <param name="H_g_an_zi_mi"></param>
		/// <param name="Theta_int_fl_mi"></param>
		/// <param name="t_mi"></param>
		/// <returns></returns>
		internal static double Q_tr_zi_mi(double H_tr_excl_gf_zi,
												double Theta_int_calc_zi_mi,
												double Theta_e_avg_mi,
												double H_g_an_zi_mi,
												double Theta_int_fl_mi,
												double t_mi)
		{
			// Watts per kelvin times kelvin, times 0.001 and the month hours t_mi, gives kWh.
			// Ground loss uses its own floor temperature against outdoor air.
			return ((H_tr_excl_gf_zi * (Theta_int_calc_zi_mi - Theta_e_avg_mi)) + 
					(H_g_an_zi_mi * (Theta_int_fl_mi - Theta_e_avg_mi)))* 0.001 * t_mi;
		}

        #endregion

        #region Warmtewinst interne warmte (Zi)

        #region Hr 14 5.1. personen

		/// <summary>
		/// Hr 14 5.1.2 eq 1
		/// </summary>
		/// <param name="q_0_p_woon"></param>
		/// <param name="f_T_woon_mi"></param>
		/// <param name="E_us_el_int_mi"></param>
		/// <param name="N_P_woon_zi"></param>
		/// <param name="t_mi"></param>
		/// <returns></returns>
		internal static double q_HC_int_p_tot_mi(double q_0_p_woon,
													   double f_T_woon_mi,
													   double E_us_el_int_mi,
													   double N_P_woon_zi,
													   double t_mi)
		{
			double usefulSurface = N_P_woon_zi * t_mi;
			// If there are no persons or no hours, the result is 0 instead of dividing by zero.
			if (usefulSurface > 0)
			{
				return (q_0_p_woon * f_T_woon_mi) +	((E_us_el_int_mi * 0.001) / (usefulSurface));
			}
			return 0;
		}
		

        #endregion

        #endregion

        #region Temperatuur
		
		/// <summary>
		/// Hr 14 5.20.
		/// </summary>
		/// <param name="Theta_i_avg"></param>
		/// <param name="Theta_i_amp"></param>
		/// <param name="mi"></param>
		/// <param name="tau"></param>
		/// <param name="alfa"></param>
		/// <returns></returns>
		public static double Theta_i_mi(double Theta_i_avg, double Theta_i_amp, int mi, int tau, int alfa)
        {
            // Using 12.0 forces real division of the month offset. The minus cosine puts the
            // minimum where mi - tau + alfa is a multiple of 12.
            return Theta_i_avg - (Theta_i_amp) * Math.Cos(2 * Math.PI * ((mi - tau + alfa) / 12.0));
        }

        /// <summary>
        /// Hr 14 5.3 
        /// </summary>
        /// <param name="Theta_e_avg"></param>
        /// <param name="Theta_e_amp"></param>
        /// <param name="mi"></param>
        /// <param name="tau"></param>
        /// <param name="beta"></param>
        /// <returns></returns>
        public static double Theta_gr_mi(double Theta_e_avg, double Theta_e_amp, int mi, int tau, int beta)
        {
            // Same cosine form as the indoor temperature, with beta as the ground phase shift.
            return Theta_e_avg - (Theta_e_amp) * Math.Cos(2 * Math.PI * ((mi - tau + beta) / 12.0));
        }

        #endregion
    }
}
