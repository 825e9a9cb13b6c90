/*
 * Collects the static formulas for monthly cooling energy. Each method takes already computed
 * quantities and returns one value, and the only shared state is values read from Constants. Need,
 * emission loss, air-handling, dehumidification and distribution terms are summed into the
 * required generator input, and a heat pump share is subtracted from that sum. The result is
 * scaled by a preference fraction and divided by an efficiency (EER, zeta or an equivalent) to
 * give energy input. Area shares A_g_zi / Sum_A_g_zi move system values onto zones, and several
 * overloads share a name but differ in arguments and formula; most divisions by an input return 0
 * when the divisor is not positive.
 */
using System;
using System.Linq;


namespace Regelgeving.NTA8800
{
    /// <summary>
    /// All members are static internal, so code in the same assembly calls them without creating an
    /// instance.
    /// </summary>
    public class FormulasCooling
    {
        #region static helpers

        static internal double W_C_aux_zi_mi(
            double W_C_aux_gen_zi_mi,
            double W_C_aux_dis_zi_mi,
            double W_C_aux_em_zi_mi)
        {
            // This factor is fixed at 1, as in E_C_el_zi_mi and E_C_dh_zi_mi, so each of these
            // three methods returns its sum or input unchanged.
            var f_special_C = 1;
            return f_special_C * (W_C_aux_gen_zi_mi +
                W_C_aux_dis_zi_mi +
                W_C_aux_em_zi_mi);
        }
        static internal double E_C_el_zi_mi(
            double E_C_gen_el_in_zi_mi)
        {
            var f_special_C = 1;
            return f_special_C * E_C_gen_el_in_zi_mi;

        }
        static internal double E_C_dh_zi_mi(
            double Q_H_C_gen_abs_in_zi_mi)
        {
            var f_special_C = 1;
            return f_special_C * Q_H_C_gen_abs_in_zi_mi;

        }
        static internal double Q_C_ls_rbl_zi_mi(
            double Q_C_em_rbl_zi_mi,
            double Q_C_dis_rbl_zi_mi,
            double Q_C_dis_aux_rbl_zi_mi,
            double Q_C_gen_out_zi_mi)
        {
            return Q_C_em_rbl_zi_mi +
                Q_C_dis_rbl_zi_mi +
                Q_C_dis_aux_rbl_zi_mi +
                Q_C_gen_out_zi_mi;
        }
        /// <summary>
        /// Passes zero for the emission, auxiliary and generator terms, so the result equals
        /// Q_C_dis_rbl_zi_mi alone.
        /// </summary>
        static internal double Q_C_ls_rbl_zi_mi(
            double Q_C_dis_rbl_zi_mi) //function overloading
        {
            return Q_C_ls_rbl_zi_mi(0, Q_C_dis_rbl_zi_mi, 0, 0);
        }
        static internal double Q_C_gen_in_req_zi_mi(
            double Q_C_nd_zi_mi,
            double Q_C_em_ls_zi_mi,
            double Q_C_ahu_in_req_zi_mi,
            double Q_C_dhum_zi_mi)
        {
            return Q_C_nd_zi_mi
                + Q_C_em_ls_zi_mi
                + Q_C_ahu_in_req_zi_mi
                + Q_C_dhum_zi_mi;
        }
        /// <summary>
        /// Adds the two heat-pump terms and divides by Constants.Conversion_kWh; for example, (10 +
        /// 2) / 3.6 ≈ 3.33.
        /// </summary>
        static internal double Q_C_HP_si_mi(
            double Q_W_HP_gi_mi,
            double Q_W_HP_ls_gi_mi)
        {
            return (Q_W_HP_gi_mi + Q_W_HP_ls_gi_mi) / Constants.Conversion_kWh;
        }
        /// <summary>
        /// Allocates the system value to a zone by floor-area share, so 12 with areas 100 / 400
        /// gives 3. A total area of zero or less returns 0, so nothing is divided by zero.
        /// </summary>
        static internal double Q_C_HP_zi_mi(
            double Q_C_HP_si_mi,
            double A_g_zi,
            double Sum_A_g_zi)
        {
            if (Sum_A_g_zi > 0)
                return Q_C_HP_si_mi * (A_g_zi / Sum_A_g_zi);
            else
                return 0;
        }
        /// <summary>
        /// Scales by a caller-supplied fraction instead of an area share, and makes no range check
        /// on f_gebouw.
        /// </summary>
        static internal double Q_C_HP_zi_mi(
            double Q_C_HP_si_mi,
            double f_gebouw)
        {
            return Q_C_HP_si_mi * f_gebouw;
        }
        static internal double Q_C_gen_in_zi_mi(
            double Q_C_nd_zi_mi,
            double Q_C_em_ls_zi_mi,
            double Q_C_ahu_in_req_zi_mi,
            double Q_C_dis_ls_zi_mi,
            double Q_C_dis_rvd_zi_mi,
            double Q_C_dhum_zi_mi,
            double Q_C_HP_zi_mi)
        {
            var Q_C_gen_in = Q_C_nd_zi_mi
                + Q_C_em_ls_zi_mi
                + Q_C_ahu_in_req_zi_mi
                + Q_C_dis_ls_zi_mi
                + Q_C_dis_rvd_zi_mi
                + Q_C_dhum_zi_mi;
            // The heat pump value is removed only when it does not exceed the summed input, so the
            // result is never negative. With a sum of 50, a heat pump value of 20 gives 30, and a
            // value of 60 gives 0.
            if (Q_C_HP_zi_mi <= Q_C_gen_in)
                return Q_C_gen_in - Q_C_HP_zi_mi;
            return 0;
        }
        /// <summary>
        /// Unlike Q_C_gen_in_zi_mi, this subtracts Q_C_HP_mi with no floor, so the result goes
        /// negative when that term exceeds the others.
        /// </summary>
        static internal double Q_C_gen_in_mi(
                double Q_C_nd_mi,
                double Q_C_em_ls_mi,
                double Q_C_ahu_in_req_mi,
                double Q_C_dis_ls_mi,
                double Q_C_dis_rvd_mi,
                double Q_C_dhum_mi,
                double Q_C_HP_mi)
        {
            return Q_C_nd_mi
                + Q_C_em_ls_mi
                + Q_C_ahu_in_req_mi
                + Q_C_dis_ls_mi
                + Q_C_dis_rvd_mi
                + Q_C_dhum_mi
                - Q_C_HP_mi;
        }
        /// <summary>
        /// Shares its name with the two-argument Q_C_HP_si_mi, and the compiler picks between them
        /// by argument count. This one returns the plain sum of the six terms and does not divide
        /// by 3.6.
        /// </summary>
        static internal double Q_C_HP_si_mi(
            double Q_C_em_ls_zi_mi,
            double Q_C_ahu_in_req_zi_mi,
            double Q_C_dis_ls_zi_mi,
            double Q_C_dis_rvd_zi_mi,
            double Q_C_dhum_zi_mi,
            double Q_C_nd_zi_mi)
        {
            return Q_C_em_ls_zi_mi
                + Q_C_ahu_in_req_zi_mi
                + Q_C_dis_ls_zi_mi
                + Q_C_dis_rvd_zi_mi
                + Q_C_dhum_zi_mi
                + Q_C_nd_zi_mi;
        }
        static internal double Theta_C_int_inc_zi(
            double Theta_C_int_ini_zi,
            double Delta_Theta_int_inc_zi)
        {
            return Theta_C_int_ini_zi + Delta_Theta_int_inc_zi;
        }
        static internal double Delta_Theta_int_inc_zi(
            double Delta_Theta_str_zi,
            double Delta_Theta_ctr_zi,
            double Delta_Theta_emb_zi,
            double Delta_Theta_rad_zi,
            double Delta_Theta_im_emt_zi,
            double Delta_Theta_hydr_zi,
            double Delta_Theta_roomaut_zi)
        {
            return Delta_Theta_str_zi +
                    Delta_Theta_ctr_zi +
                    Delta_Theta_emb_zi +
                    Delta_Theta_rad_zi +
                    Delta_Theta_im_emt_zi +
                    Delta_Theta_hydr_zi +
                    Delta_Theta_roomaut_zi;

        }
        /// <summary>
        /// Passing in the results of Delta_Theta_emt_syst_zi and Delta_Theta_ctr_syst_zi gives the
        /// seven-argument sum plus Delta_Theta_im_ctr_zi, which the seven-argument form does not
        /// take.
        /// </summary>
        static internal double Delta_Theta_int_inc_zi(
            double Delta_Theta_hyd_zi,
            double Delta_Theta_emt_syst_zi,
            double Delta_Theta_ctr_syst_zi)
        {
            return Delta_Theta_hyd_zi
                + Delta_Theta_emt_syst_zi
                + Delta_Theta_ctr_syst_zi;
        }
        static internal double Delta_Theta_emt_syst_zi(
            double Delta_Theta_str_zi,
            double Delta_Theta_emb_zi,
            double Delta_Theta_rad_zi,
            double Delta_Theta_im_emt_zi)
        {
            return Delta_Theta_str_zi
                + Delta_Theta_emb_zi
                + Delta_Theta_rad_zi
                + Delta_Theta_im_emt_zi;
        }
        static internal double Delta_Theta_ctr_syst_zi(
            double Delta_Theta_ctr_zi,
            double Delta_Theta_im_ctr_zi,
            double Delta_Theta_roomaut_zi)
        {
            return Delta_Theta_ctr_zi
                + Delta_Theta_im_ctr_zi
                + Delta_Theta_roomaut_zi;
        }
        static internal double Q_C_em_ls_zi_mi(
            double Q_C_em_out_zi_mi,
            double Delta_Theta_int_inc_zi,
            double Theta_int_inc_zi,
            double Theta_e_comb_zi_mi)
        {
            var sum = Theta_int_inc_zi - Theta_e_comb_zi_mi;
            // Loss is computed only when the increased internal temperature is below the combined
            // external one, which also keeps the divisor away from zero. For example, Delta 1,
            // Theta_int 24 and Theta_e_comb 28 give 1 / -4 = -0.25. That is below the 0.15 cap, so
            // an output of -100 yields 25.
            if (sum < 0)
            {
                return Q_C_em_out_zi_mi * Math.Min(Delta_Theta_int_inc_zi / sum, Constants.Q_C_em_ls_max_calc);
            }
            else
            {
                return 0;
            }

        }
        static internal double Theta_e_comb_zi_mi(
            double Theta_e_avg_mi,
            double Delta_Theta_e_sol_zi)
        {
            return Theta_e_avg_mi
                + Delta_Theta_e_sol_zi;
        }
        static internal double W_em_fan_zi_mi(
            double P_fan_zi,
            double n_fan_zi,
            double t_C_mi)
        {
            // Multiplies power, count and time, then divides by 1000; for example, 50 × 2 × 720 /
            // 1000 = 72.
            return P_fan_zi * n_fan_zi * t_C_mi / 1000;
        }
        static internal double Q_C_Thetakoelgrens_in_air_zi_mi(
            double q_V_SUP_dis_out_zi_mi,
            double Theta_SUP_dis_out_zi_mi,
            double Delta_Theta_hr_zi_mi,
            double Delta_Theta_rca_zi_mi,
            double Delta_Theta_fan_zi_mi,
            double Theta_e_avg_mi,
            double t_mi)
        {
            // Multiplies the flow by rho_a_ref × c_a and by the supply temperature minus
            // Delta_Theta_hr and Delta_Theta_rca, plus Delta_Theta_fan, minus the outdoor average.
            // That product is then multiplied by t_mi / 3 600 000. For example, flow 1, a net
            // difference of 1 and t_mi 3600 give 1.205 × 1005 × 3600 / 3600000 ≈ 1.21.
            return q_V_SUP_dis_out_zi_mi
                * Constants.rho_a_ref
                * Constants.c_a
                * (
                    Theta_SUP_dis_out_zi_mi
                    - Delta_Theta_hr_zi_mi
                    - Delta_Theta_rca_zi_mi
                    + Delta_Theta_fan_zi_mi
                    - Theta_e_avg_mi
                    )
                * t_mi
                / (1000 * 3600);
        }
        static internal double Q_C_dis_ls_zi_mi(
            double Psi_zi,
            double Theta_C_mean_zi_mi,
            double Theta_C_amb_zi_mi,
            double L_C_zi,
            double t_C_mi,
            double Psi_j,
            double Theta_C_amb_j_mi,
            double L_C_j,
            double A_g_zi,
            double Sum_A_g_zi,
            double f_gebouw_C)
        {
            // The first term covers the zone's own pipe length, and the second adds the shared
            // length j weighted by the zone's area share, so Sum_A_g_zi must be above zero.
            // Negating makes the result positive when the mean temperature is below ambient. For
            // example, Psi 0.2, mean 10, ambient 20, length 50 and time 720 give 0.001 × 0.2 × -10
            // × 50 × 720 = -72, which is returned as 72 when f_gebouw_C is 1.
            var Q_C_dis_ls_zi = 0.001 * Psi_zi * (Theta_C_mean_zi_mi - Theta_C_amb_zi_mi) * L_C_zi * t_C_mi;
            Q_C_dis_ls_zi += 0.001 * Psi_j * (Theta_C_mean_zi_mi - Theta_C_amb_j_mi) * L_C_j * t_C_mi * (A_g_zi / Sum_A_g_zi);
            Q_C_dis_ls_zi = -1 * Q_C_dis_ls_zi * f_gebouw_C;
            return Q_C_dis_ls_zi;
        }

        static internal double L_C_zi(
            double L_C_si_zi_tot,
            double L_C_equi_si_zi,
            double A_g_zi,
            double Sum_A_g_zi)
        {
            // Adds the equivalent length to the pipe length and takes the zone's area share; a
            // total area of zero or less gives 0.
            if (Sum_A_g_zi > 0)
                return (L_C_si_zi_tot + L_C_equi_si_zi) * A_g_zi / Sum_A_g_zi;
            else
                return 0;

        }
        static internal double L_C_j(
            double L_C_si_j,
            double L_C_equi_si_j)
        {
            return L_C_si_j + L_C_equi_si_j;

        }
        static internal double L_C_equi_si(
            bool InsulatedValves,
            double Psi,
            double L_si)
        {
            // Uninsulated valves use 0.15 and insulated ones use 0.03, scaled by L_si / Psi. With
            // Psi 0.3 and L_si 64, the uninsulated case gives 0.15 / 0.3 × 64 = 32, and a Psi of
            // zero or below returns 0.
            var k = InsulatedValves ? 0.03 : 0.15;
            if (Psi > 0)
            {
                return k / Psi * L_si;
            }
            else
            {
                return 0;
            }
        }
        static internal double Theta_C_mean_zi_mi(
            double Theta_C_in_zi_mi,
            double Theta_C_out_zi_mi)
        {
            return (Theta_C_in_zi_mi + Theta_C_out_zi_mi) / 2;
        }
        static internal double Psi(
            double lambda_D,
            double d_a,
            double d_i,
            double h_a)
        {
            // Returns π divided by a conduction term, ln(d_a / d_i) / (2·lambda_D), plus a surface
            // term, 1 / (h_a·d_a). For Math.Log to give a finite value, d_a / d_i must be
            // positive.
            return Math.PI / (
                1 / (2 * lambda_D) * Math.Log(d_a / d_i) +
                1 / (h_a * d_a)
                );

        }
        static internal double Psi_em(
            double lambda_D,
            double d_a,
            double d_i,
            double lambda_em,
            double z)
        {
            // Replaces the surface term with ln(4z / d_a) / lambda_em and halves the sum of the
            // two logarithmic terms.
            return Math.PI / (
                0.5 * (
                    1 / lambda_D * Math.Log(d_a / d_i) +
                    1 / lambda_em * Math.Log(4 * z / d_a)
                )
            );
        }
        static internal double L_si(double A_g)
        {
            return 0.64 * A_g;
        }
        static internal double L_max_si(int n, double A_g)
        {
            // Returns 0 for n ≤ 0, which avoids dividing by n. Otherwise, for example, n 2 and A_g
            // 200 give 35 + 12 + 13 = 60.
            if (n > 0)
                return 35 + 6 * n + 0.13 * A_g / n;
            else
                return 0;
        }
        static internal double W_C_dis_hydr_dis_si_mi(
            double P_C_hydr_dis_si,
            double t_mi,
            double f_C_corr_si)

        {
            return P_C_hydr_dis_si * 1 * t_mi * f_C_corr_si;
        }
        static internal double f_C_corr_si(
            double f_HB_si,
            double f_C_red_pmpop_zi)
        {
            return f_HB_si * 1 * f_C_red_pmpop_zi;
        }
        static internal double P_C_hydr_dis_si(
            double Delta_p_C_dis_si,
            double V_C_dis_si)
        {
            // Puts a floor of 0.01 under the power: Delta_p 60 and V 0.3 give 0.005, so 0.01 is
            // returned.
            return Math.Max(Delta_p_C_dis_si * V_C_dis_si / 3600, 0.01);
        }
        static internal double Delta_p_C_dis_si(
            double L_max_si,
            double Delta_p_C_add_si)
        {
            // For example, L_max_si 60 with no additional pressure gives 0.14 × 60 = 8.4.
            return 0.14 * L_max_si + Delta_p_C_add_si;
        }
        static internal double Delta_p(
            double Theta_out, double Theta_in)
        {
            // Falls with the square of the temperature difference: 12 and 7 give 360 / 25 = 14.4.
            // Equal temperatures divide by zero and give positive infinity.
            return 360 * Math.Pow(1 / (Theta_out - Theta_in), 2);
        }
        static internal double V_C_dis_si(
            double Q_C_nd_si_max,
            double t_C_mi,
            double Theta_out_zi,
            double Theta_in_zi,
            double f_gebouw_C)
        {
            // The product must be positive, so a zero time or factor, or Theta_out_zi not above
            // Theta_in_zi, returns 0. Otherwise the peak demand is divided by the product and
            // multiplied by 3600.
            var sum = t_C_mi * 4.20 * (Theta_out_zi - Theta_in_zi) * 1000 * f_gebouw_C;
            if (sum > 0)
            {
                return Q_C_nd_si_max / sum * 3600;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns the ratio of electric to hydraulic power, or 0 when the hydraulic power is not
        /// positive. The one-argument overload below derives a factor of the same name from the
        /// hydraulic power alone.
        /// </summary>
        static internal double f_C_e_si(double P_el_si, double P_hydr_si)
        {
            if (P_hydr_si > 0)
            {
                return P_el_si / P_hydr_si;
            }
            else
            {
                return 0;
            }
        }
        static internal double P_C_ref_si(double P_C_hydr_dis_si)
        {
            // For example, P 0.01 gives 0.017 + 0.017 × (1 − e^−3) ≈ 0.017 + 0.0162 = 0.0332.
            return 1.7 * P_C_hydr_dis_si + 17 * ((1
                - Math.Pow(Math.E, -0.3 * P_C_hydr_dis_si * 1000)) * 0.001d);
        }
        static internal double f_C_e_si(double P_C_hydr_dis_si)
        {
            // P 0.05 gives (1.25 + √4) × 2 = 6.5, and smaller powers give larger factors. Zero or
            // negative power returns 0.
            if (P_C_hydr_dis_si > 0)
            {
                return (1.25 +
                    Math.Pow((0.2 / P_C_hydr_dis_si), 0.5)) *
                    2;
            }
            else
            {
                return 0;
            }
        }
        static internal double W_C_aux_dis_zi_mi(
            double W_C_dis_hydr_si_mi,
            double epsilon_C_dis_si,
            double A_g_zi,
            double Sum_A_g_zi,
            double f_gebouw_C)
        {
            // Allocates by area share as in L_C_zi, then scales by f_gebouw_C; a total area of
            // zero or less gives 0.
            if (Sum_A_g_zi > 0)
            {
                return W_C_dis_hydr_si_mi * epsilon_C_dis_si *
                    (A_g_zi / Sum_A_g_zi) * f_gebouw_C;
            }
            else
                return 0;
        }
        static internal double epsilon_C_dis_si(
            double f_C_e_si,
            double EEI_si
            )
        {
            // Dividing by 0.25 multiplies by 4, so f_C_e_si 6.5 and EEI_si 0.23 give 5.98.
            return f_C_e_si * 1 * EEI_si / 0.25;
        }
        static internal double Q_C_dis_rbl_zi_mi(
            double f_C_dis_rbl,
            double Psi_zi,
            double Theta_C_mean_zi_mi,
            double Theta_C_amb_zi_mi,
            double L_C_zi,
            double t_C_mi,
            double f_gebouw_C)
        {
            // Uses the same expression as the own-pipe term of Q_C_dis_ls_zi_mi, scaled by
            // f_C_dis_rbl; the shared-pipe term is left out.
            return -1 * f_C_dis_rbl *
                0.001 * Psi_zi * (Theta_C_mean_zi_mi - Theta_C_amb_zi_mi) *
                L_C_zi * t_C_mi *
                f_gebouw_C;
        }
        static internal double Q_C_dis_aux_rbl_zi_mi(
            double f_C_dis_aux_rbl,
            double W_C_dis_aux_zi_mi)
        {
            return f_C_dis_aux_rbl * W_C_dis_aux_zi_mi;
        }
        /// <summary>
        /// Complements Q_C_dis_aux_rbl_zi_mi, so the two parts add up to W_C_dis_aux_zi_mi. With
        /// Constants.f_C_dis_aux_rbl at 0.1 and 10 units of auxiliary energy, 1 goes to the part
        /// above and 9 goes here.
        /// </summary>
        static internal double Q_C_dis_rvd_zi_mi(
            double f_C_dis_aux_rbl,
            double W_C_dis_aux_zi_mi)
        {
            return (1 - f_C_dis_aux_rbl) * W_C_dis_aux_zi_mi;
        }
        static internal double Q_C_gen_si_pref_zi_mi(
            double f_C_gen_si_pref_mi,
            double Q_C_gen_in_zi_mi)
        {
            return f_C_gen_si_pref_mi * Q_C_gen_in_zi_mi;
        }
        static internal double EER_si_mi(
            double EER_gi,
            double f_EER_gi_mi,
            double f_prpr_si)
        {
            return EER_gi * f_EER_gi_mi * f_prpr_si;
        }

        static internal double E_C_gen_ci_in_si_gi_mi(
            double Q_C_gen_pref_zi_mi,
            double EER_si_gi_mi,
            double f_prpr_si)
        {
            // This method and the two that follow divide the preferred load by efficiency ×
            // f_prpr_si, returning 0 when that product is not positive. For example, 100 / (3 ×
            // 0.9) ≈ 37.04.
            var x = EER_si_gi_mi * f_prpr_si;
            if (x > 0)
                return Q_C_gen_pref_zi_mi / x;
            else
                return 0;
        }
        static internal double Q_H_C_gen_abs_in_si_gi_mi(
            double Q_C_gen_pref_zi_mi,
            double zeta_si_gi_mi,
            double f_prpr_si)
        {
            var x = zeta_si_gi_mi * f_prpr_si;
            if (x > 0)
                return Q_C_gen_pref_zi_mi / x;
            else
                return 0;
        }
        static internal double Q_C_gen_ext_in_si_gi_mi(
            double Q_C_gen_pref_zi_mi,
            double eta_C_gen_equiv_dc,
            double f_prpr_si)
        {
            var x = eta_C_gen_equiv_dc * f_prpr_si;
            if (x > 0)
                return Q_C_gen_pref_zi_mi / x;
            else
                return 0;
        }
        static internal double W_aux_gen_el_in_si_j_mi(
            double W_hr_el_in_si_j_mi,
            double W_dist_hr_el_in_si_j_mi,
            double W_ctrl_el_in_j_mi,
            double W_fc_el_in_j_mi)
        {
            return W_hr_el_in_si_j_mi +
                W_dist_hr_el_in_si_j_mi +
                W_ctrl_el_in_j_mi +
                W_fc_el_in_j_mi;
        }
        static internal double Q_hr_out_si_gi_zi_mi(
            double Q_C_gen_pref_zi_mi,
            double EER_gi_n,
            double f_C_PL_k_si_gi_zi_mi,
            double f_EER_corr_si_gi_zi_mi)
        {
            // Scales the load by 1 + 1 / x, so with x 3 a load of 100 gives 133.33; an x of zero
            // or less returns 0.
            var x = EER_gi_n * f_C_PL_k_si_gi_zi_mi * f_EER_corr_si_gi_zi_mi;
            if (x > 0)
                return Q_C_gen_pref_zi_mi * (1 + (1 / x));
            else
                return 0;
        }
        static internal double Q_hr_out_si_gi_zi_mi(
            double Q_C_gen_pref_zi_mi)
        {
            // Equals the four-argument overload with x fixed at 3, so 100 becomes 133.33.
            return Q_C_gen_pref_zi_mi * 1.3333333333333333;
        }
        static internal double Q_hr_out_si_gi_zi_mi(
            double Q_C_gen_pref_zi_mi,
            double zeta_n,
            double f_C_PL_k_si_gi_mi)
        {
            // Uses the same form as the four-argument overload, with x = zeta_n ×
            // f_C_PL_k_si_gi_mi.
            var x = zeta_n * f_C_PL_k_si_gi_mi;
            if (x > 0)
                return Q_C_gen_pref_zi_mi * (1 + (1 / x));
            else
                return 0;
        }
        static internal double W_hr_el_in_si_zi_mi(
            double Q_hr_out_si_zi_mi,
            double p_hr_el_si)
        {
            // Both factors are fixed at 1, so the result is the output times p_hr_el_si.
            var f_W_act_hr_el_in_si = 1;
            var f_W_heat_hr_el_in_si = 1;
            return Q_hr_out_si_zi_mi * p_hr_el_si * f_W_act_hr_el_in_si * f_W_heat_hr_el_in_si;
        }
        static internal double W_dis_hr_el_in_si_mi(
            double Q_hr_out_si_mi,
            double p_dis_el_si)
        {
            return Q_hr_out_si_mi * p_dis_el_si;
        }
        static internal double W_fc_el_in_si_mi(
            double Sum_Q_C_hr_out_si_mi,
            double Sum_Q_H_gen_gi_mi_out,
            double Sum_E_H_gen_gi_cr_j_mi_in,
            double Q_C_hr_out_si_mi,
            double EER_fc_si_mi,
            double Sum_REG_mi,
            double Reg_mi)
        {
            // Returns 0 unless both EER_fc_si_mi and Sum_REG_mi are positive, which also guards
            // both divisions below.
            if (EER_fc_si_mi > 0 && Sum_REG_mi > 0)
            {
                var div = Sum_Q_H_gen_gi_mi_out - Sum_E_H_gen_gi_cr_j_mi_in;
                var ratio = default(double);
                // A difference of zero or less leaves the ratio at 0, which sends control to the
                // first branch below with a negative extra term.
                if (div > 0)
                {
                    ratio = Sum_Q_C_hr_out_si_mi / div;
                };
                // Below a ratio of 0.7, the gap between 70% of the difference and the summed
                // output is added, weighted by Reg_mi / (10 × Sum_REG_mi). For example, output 20,
                // EER 4, difference 100, sum 50, Sum_REG 12 and Reg 1 give 20 / 4 + (70 − 50) /
                // 120 ≈ 5.17.
                if (ratio < 0.7)
                    return Q_C_hr_out_si_mi / EER_fc_si_mi +
                        (0.7 * (Sum_Q_H_gen_gi_mi_out - Sum_E_H_gen_gi_cr_j_mi_in) - Sum_Q_C_hr_out_si_mi) /
                        (10 * Sum_REG_mi) *
                        Reg_mi;
                else
                    return Q_C_hr_out_si_mi / EER_fc_si_mi;
            }
            else
                return 0;
        }
        static internal double W_ctrl_el_in_si_mi(double t_mi)
        {
            // Uses a fixed rate per unit of time, so 720 gives 7.2.
            return t_mi * 0.01;
        }

        #endregion
    }
}
