using System.Collections.Generic;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class FormulasHumidification
    {
        // ThermischeBehoefteBevochtiging
        /// <summary>
        /// Hr 14 4.2.1 eq 24
        /// </summary>
        /// <param name="f_HU_mi"></param>
        /// <param name="h_we"></param>
        /// <param name="n_HU_rvd_zi"></param>
        /// <param name="rho_air"></param>
        /// <param name="q_V_SUP_dis_out_zi_mi"></param>
        /// <param name="x_t_mi_a_SUP_zi_mi"></param>
        /// <returns></returns>
        internal static double Q_H_hum_zi_mi (double f_HU_mi, 
                                              double h_we, 
                                              double n_HU_rvd_zi,
                                              double rho_air,
                                              double q_V_SUP_dis_out_zi_mi,
                                              double x_t_mi_a_SUP_zi_mi)
        {
            // Recovered latent heat is removed first as (1 - n_HU_rvd_zi); dividing q_V by 3600
            // turns an hourly flow into a per-second flow. With n_HU_rvd_zi at 0.55 only 45% of
            // the load is left.
            return f_HU_mi * h_we * (1 - n_HU_rvd_zi) * rho_air * q_V_SUP_dis_out_zi_mi / 3600 * x_t_mi_a_SUP_zi_mi;
        }

        /// <summary>
        /// Hr 14 4.2.4 eq 27
        /// </summary>
        /// <param name="tempList"></param>
        /// <returns></returns>
        internal static double E_hum_ci_mi(List<double> tempList)
        {
            // Always returns 0 whatever the list holds, so callers get no humidification energy
            // per carrier from this method.
            return 0;
        }

        /// <summary>
        /// Hr 14 4.2.4 eq 26
        /// </summary>
        /// <param name="Q_H_hum_zi_mi"></param>
        /// <param name="n_H_hum_si"></param>
        /// <returns></returns>
        internal static double E_hum_zi_ci_mi(double Q_H_hum_zi_mi, double n_H_hum_si)
        {
            // Hr 14. 4.2.4 eq 26
            return Q_H_hum_zi_mi / n_H_hum_si;
        }

        /// <summary>
        /// Hr 14 Eq 28.
        /// </summary>
        /// <param name="eta_H_hum"></param>
        /// <param name="n_H_hum_si"></param>
        /// <returns></returns>
        internal static double QH_hum_rbl_zi_mi(double eta_H_hum, double n_H_hum_si)
        {
            //Hr 14. 4.3 eq 28.
            return (1 - eta_H_hum) * n_H_hum_si;
        }



        #region ThermischeBehoefteOntvochtiging

        /// <summary>
        /// Hr 14 4.2.7 eq 49
        /// </summary>
        /// <param name="Q_C_nd_zi_mi"></param>
        /// <param name="f_DHU_C"></param>
        /// <returns></returns>
        internal static double Q_c_dhum_zi_mi(double f_DHU_C, double Q_C_nd_zi_mi  )
        {
            // The argument order (f_DHU_C, then Q_C_nd_zi_mi) differs from the XML parameter
            // order; a product gives the same result either way.
            return f_DHU_C * Q_C_nd_zi_mi;
        }

        #endregion

        #region Tabellen

        /// <summary>
        /// Hr 14 Tabel 14_12
        /// </summary>
        /// <param name="TypeOfLatentHeatRecovery"></param>
        /// <returns></returns>
        internal static double eta_HU_rvd(TypeOfLatentHeatRecovery TypeOfLatentHeatRecovery)
        {
            // Only the enthalpy wheel gives latent recovery; every other type falls to 0, so the
            // humidification load then keeps its full size.
            switch (TypeOfLatentHeatRecovery)
            {
                case TypeOfLatentHeatRecovery.Enthalpiewiel:
                    // Wiel voor vochtige lucht.
                    return 0.55;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Hr 14 Tabel 14_19
        /// </summary>
        /// <param name="TypeOfGenerator"></param>
        /// <returns></returns>
        internal static double eta_H_hum( TypeOfGenerator TypeOfGenerator)
        {
            // Any generator other than the electrode humidifier gets the fallback 0.6.
            switch (TypeOfGenerator)
            {
                case TypeOfGenerator.Elektrodebevochtiger:
                    return 0.80;
                default:
                    return 0.6;
            }
        }

        #endregion
    }
}
