/*
 * Computes monthly heating-system quantities in stages: node totals, emission, distribution pipes
 * and pumps, and generation. Every member is an internal static method that returns a double and
 * keeps no state. Each method applies one formula made of sums, products, Math.Max/Min clamps and
 * ratios; a zero divisor usually returns 0, and W_H_gen_gi_aux_mi throws instead. Parameters share
 * names with methods here, so values chain. Theta_H_in_zi_mi feeds Theta_H_out_zi_mi, and both
 * feed Theta_H_mean_zi_mi and through it the pipe losses. L_max_si leads through Delta_p_H_dis_si
 * and P_H_hydr_dis_si to W_H_dis_hydr_si_mi. Many results are scaled by f_gebouw_si_H or an area
 * share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class FormulasHeating
    {
        #region Total

        internal static double Q_H_nod_out(double Sum_Q_H_dis_si_in, double Q_H_AHU_si_in, double Q_H_HUM_si_in, double Q_W_BWP_si_in, double Q_W_conv_si_in)
        {
            // Clamped at zero, so negative inputs never give a negative node output.
            return Math.Max(0, Sum_Q_H_dis_si_in + Q_H_AHU_si_in + Q_H_HUM_si_in + Q_W_BWP_si_in + Q_W_conv_si_in);
        }

        internal static double Q_H_nod_in(double Q_H_nod_out, double Q_H_nod_ls, double Q_H_nod_gns)
        {
            // Output plus losses minus gains, floored at zero. Example: out 100, ls 10 and gns 120
            // give −10, returned as 0.
            return Math.Max(0, Q_H_nod_out + Q_H_nod_ls - Q_H_nod_gns);
        }

        internal static double W_H_aux(double Sum_W_H_em_sj_aux, double Sum_W_H_dis_si_aux, double Sum_W_H_sto_sk_aux, double Sum_W_H_gen_gl_aux)
        {
            return Sum_W_H_em_sj_aux + Sum_W_H_dis_si_aux + Sum_W_H_sto_sk_aux + Sum_W_H_gen_gl_aux;
        }

        internal static double Q_H_ls_rbl_zi_mi(List<double> Q_H_em_ls_rbl_zi, List<double> Q_H_dis_ls_rbl_zi, List<double> Q_H_sto_ls_rbl_zi, List<double> Q_H_gen_ls_rbl_zi, List<double> Q_H_dis_aux_rbl_zi, List<double> Q_H_gen_aux_rbl_zi)
        {
            // Adds the totals of six lists; they need not match in length, and an empty list adds
            // 0.
            return Q_H_em_ls_rbl_zi.Sum() + Q_H_dis_ls_rbl_zi.Sum() + Q_H_sto_ls_rbl_zi.Sum() + Q_H_gen_ls_rbl_zi.Sum() + Q_H_dis_aux_rbl_zi.Sum() + Q_H_gen_aux_rbl_zi.Sum();
        }

        #endregion

        #region Emission

        internal static double Q_H_em_in_zi_si_mi(double Q_H_em_out_zi_si_mi, double Q_H_em_ls_zi_si_mi)
        {
            return Q_H_em_out_zi_si_mi + Q_H_em_ls_zi_si_mi;
        }

        internal static double Theta_H_int_inc_zi(double Theta_H_int_ini_zi, double Delta_Theta_int_inc_zi)
        {
            return Theta_H_int_ini_zi + Delta_Theta_int_inc_zi;
        }

        internal static double Delta_Theta_int_inc_zi(double DT_str, double DT_ctr, double DT_emb, double DT_rad, double DT_im, double DT_hydr, double DT_roomaut)
        {
            return DT_str + DT_ctr + DT_emb + DT_rad + DT_im + DT_hydr + DT_roomaut;
        }

        internal static double Q_H_em_ls_zi_mi(double Q_H_em_out_zi_mi, double Delta_Theta_int_inc_zi, double Theta_H_int_inc_zi, double Theta_e_comb_zi_mi)
        {
            // The temperature increase divided by the gap to outdoors gives a loss fraction,
            // capped at Constants.Q_H_em_ls_max_calc. Example: increase 2, inner 22 and outer 2
            // give 0.1, so an output of 500 gives a loss of 50 if the cap is at least 0.1. With
            // equal temperatures and a positive increase, the double division is +∞ and the cap is
            // used.
            double Q_H_em_ls_zi_mi = Math.Min(Delta_Theta_int_inc_zi / (Theta_H_int_inc_zi - Theta_e_comb_zi_mi), Constants.Q_H_em_ls_max_calc);
            Q_H_em_ls_zi_mi *= Q_H_em_out_zi_mi;
            return Q_H_em_ls_zi_mi;
        }

        internal static double Delta_Theta_str(double Theta_str, double ZoneHeight)
        {
            // Zero at ZoneHeight 2.2 and negative below it. Example: Theta_str 16 and height 3.0
            // give 10·1·(1.5 − 1.1) = 4.
            return 10 * (Theta_str / 16) * ((0.5 * ZoneHeight) - 1.1);
        }

        /// <summary>
        /// Adds P·n·t over the paired lists, then divides by 1000 once. Unequal counts throw; empty
        /// lists give 0.
        /// </summary>
        internal static double W_fan_em_zi_mi(List<double> P_fan_zi_i, List<double> n_fan_zi_i, double t_H_op_si_mi)
        {
            double W_fan_em_zi_mi = 0;
            if (P_fan_zi_i.Count == n_fan_zi_i.Count)
            {
                for (int i = 0; i < P_fan_zi_i.Count; i++)
                {
                    W_fan_em_zi_mi += P_fan_zi_i[i] * n_fan_zi_i[i] * t_H_op_si_mi;
                }
                W_fan_em_zi_mi /= 1000;
            }
            else
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            return W_fan_em_zi_mi;
        }

        /// <summary>
        /// Single-fan form with no count factor; same division by 1000.
        /// </summary>
        internal static double W_fan_em_zi_mi(double P_fan_zi, double t_H_op_si_mi)
        {
            return P_fan_zi * t_H_op_si_mi / 1000;
        }

        /// <summary>
        /// Same pattern as W_fan_em_zi_mi, applied to auxiliary devices and zone operating time.
        /// </summary>
        internal static double W_H_em_aux_zi_mi(List<double> P_H_aux_i, List<double> n_H_aux_i, double t_H_op_zi_mi)
        {
            double W_H_em_aux_zi_mi = 0;
            if (P_H_aux_i.Count == n_H_aux_i.Count)
            {
                for (int i = 0; i < P_H_aux_i.Count; i++)
                {
                    W_H_em_aux_zi_mi += P_H_aux_i[i] * n_H_aux_i[i] * t_H_op_zi_mi;
                }
                W_H_em_aux_zi_mi /= 1000;
            }
            else
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            return W_H_em_aux_zi_mi;
        }

        #endregion

        #region Distribution

        internal static double Q_H_dis_in_zi_si_mi(double Q_H_dis_out_zi_si_mi, double Q_H_dis_ls_zi_si_mi, double Q_H_dis_aux_rvd_zi_si_mi)
        {
            return Math.Max(0, Q_H_dis_out_zi_si_mi + Q_H_dis_ls_zi_si_mi - Q_H_dis_aux_rvd_zi_si_mi);
        }

        internal static double Q_H_dis_ls_zi_mi(double Psi_zi, double Theta_H_mean_zi_mi, double Theta_H_amb_zi_mi, double L_zi, double t_H_op_mi, double Psi_j, double Theta_H_amb_j_mi, double L_j, double A_g_zi, double Sum_A_g_zi, double f_gebouw_si_H)
        {
            // De verliezen van een leidingsysteem omvatten de thermische verliezen van de leidingen in de ruimtes waar zich leidingen bevinden die geen deel uitmaken van de warmtepomp
            // of koelhandeling, maar integraal geplaatst zijn in de te verwarmen zone.
            double Q_H_dis_ls_zi_mi = 0.001 * Psi_zi * (Theta_H_mean_zi_mi - Theta_H_amb_zi_mi) * L_zi * t_H_op_mi;

            // De verliezen naar een na te conditioneren ruimte, waar zich leidingen bevinden die geen integraal deel uitmaken van de warmtepomp of koelhandeling, bedragen:
            Q_H_dis_ls_zi_mi += 0.001 * Psi_j * (Theta_H_mean_zi_mi - Theta_H_amb_j_mi) * L_j * t_H_op_mi * (A_g_zi / Sum_A_g_zi);

            // Both pipe terms, the zone's own and its area share of the j pipes, are scaled
            // together by f_gebouw_si_H.
            Q_H_dis_ls_zi_mi *= f_gebouw_si_H;
            return Q_H_dis_ls_zi_mi;
        }

        internal static double L_zi(double L_si_zi_tot, double L_equi_si_zi, double A_g_zi, double Sum_A_g_zi)
        {
            // Total pipe length is apportioned by area share; returns 0 when the total area is
            // zero or less.
            if (Sum_A_g_zi > 0)
            {
                return (L_si_zi_tot + L_equi_si_zi) * A_g_zi / Sum_A_g_zi;
            }
            return 0;
        }

        internal static double L_j(double L_si_j, double L_equi_si_j)
        {
            return L_si_j + L_equi_si_j;
        }

        internal static double L_equi_si(bool InsulatedValves, double Psi, double L_si)
        {
            // Example: insulated valves, Psi 0.3 and L_si 100 give (0.03/0.3)·100 = 10. Psi of
            // zero or less returns 0.
            double f = InsulatedValves ? 0.03 : 0.15;

            if (Psi > 0)
            {
                return (f / Psi) * L_si;
            }
            return 0;
        }

        #endregion

        #region Distribution ventilation

        internal static double Q_H_nd_Theta_H_stook_zi_mi(double Q_H_nd_zi_mi, double E_V_eldf_zi_mi, double E_V_elvv_zi_mi)
        {
            return Q_H_nd_zi_mi + E_V_eldf_zi_mi + E_V_elvv_zi_mi;
        }

        internal static double Q_H_Theta_H_stook_in_air_zi_mi(double q_V_SUP_dis_out_zi_mi, double Theta_SUP_dis_out_zi_mi, double Delta_Theta_hr_zi_mi, double Delta_Theta_rca_zi_mi, double Delta_Theta_fan_zi_mi, double Theta_e_avg_mi, double t_mi)
        {
            // The temperature difference is the supply temperature minus three increments and the
            // monthly outdoor average. It is multiplied by flow, Constants.rho_a_ref,
            // Constants.c_a and time, then divided by 3,600,000.
            return q_V_SUP_dis_out_zi_mi * Constants.rho_a_ref * Constants.c_a * (Theta_SUP_dis_out_zi_mi - Delta_Theta_hr_zi_mi - Delta_Theta_rca_zi_mi - Delta_Theta_fan_zi_mi - Theta_e_avg_mi) * t_mi / 3600000.0;
        }

        #endregion

        #region Distribution subsystem

        internal static double Theta_H_mean_zi_mi(double Theta_H_in_zi_mi, double Theta_H_out_zi_mi)
        {
            return (Theta_H_in_zi_mi + Theta_H_out_zi_mi) / 2;
        }

        internal static double Theta_H_in_zi_mi(double Theta_H_set, double Theta_H_a_ontw, double Theta_H_e_ontw, double Theta_H_stook, double Theta_e_avg_mi, double Delta_Theta_int_inc_zi)
        {
            // Linear in Theta_e_avg_mi: it gives Theta_H_set + increment at Theta_H_stook and
            // Theta_H_a_ontw + increment at Theta_H_e_ontw. Example: set 20, a_ontw 55, e_ontw
            // −10, stook 15, e_avg 2.5 and increment 0 give slope 35/−25 = −1.4; times −12.5 that
            // is 17.5, so 37.5.
            double Theta_H_in_zi_mi = Theta_H_set + ((Theta_H_a_ontw - Theta_H_set) / (Theta_H_e_ontw - Theta_H_stook)) * (Theta_e_avg_mi - Theta_H_stook) + Delta_Theta_int_inc_zi;
            // Floored at Theta_H_set, so warm months cannot drop below the set point.
            return Math.Max(Theta_H_set, Theta_H_in_zi_mi);
        }

        internal static double Theta_H_out_zi_mi(double Theta_H_set, double Theta_H_a_ontw, double Delta_Theta_H_ontw, double Theta_H_e_ontw, double Theta_H_stook, double Theta_e_avg_mi, double Delta_Theta_int_inc_zi, double Theta_H_in_zi_mi)
        {
            double Theta_H_out_zi_mi = Theta_H_set + ((Theta_H_a_ontw - Delta_Theta_H_ontw - Theta_H_set) / (Theta_H_e_ontw - Theta_H_stook)) * (Theta_e_avg_mi - Theta_H_stook) + Delta_Theta_int_inc_zi;
            // The same line lowered by Delta_Theta_H_ontw, then held between Theta_H_set and
            // Theta_H_in_zi_mi. In the example above, Delta_Theta_H_ontw 10 gives slope −1 and
            // 32.5.
            return Math.Max(Theta_H_set, Math.Min(Theta_H_in_zi_mi, Theta_H_out_zi_mi));
        }

        internal static double t_H_op_zi_mi(double t_H_zi_mi, double f_H_red, double f_H_red_pmpop_zi)
        {
            return t_H_zi_mi * f_H_red * f_H_red_pmpop_zi;
        }

        internal static double f_H_red_zi(double f_H_red_day_zi, double f_H_red_wknd_zi)
        {
            // Input fractions that together exceed 1 give a negative factor.
            return 1 - f_H_red_day_zi - f_H_red_wknd_zi;
        }

        internal static double Psi(double lambda_D, double d_a, double d_i, double h_a)
        {
            return Math.PI / ((1 / (2 * lambda_D)) * Math.Log(d_a / d_i) + 1 / (h_a * d_a));
        }

        internal static double Psi_em(double lambda_D, double d_a, double d_i, double lambda_em, double z)
        {
            return Math.PI / (0.5 * ((1/ lambda_D) * Math.Log(d_a/d_i) + (1/lambda_em) * Math.Log((4 * z / d_a))));
        }

        internal static double L_si(double A_g)
        {
            return 0.64 * A_g;
        }

        internal static double L_max_si(int n, double A_g)
        {
            // Example: n 2 and A_g 200 give 35 + 12 + 13 = 60.
            return 35 + 6 * n + 0.13 * A_g / n;
        }

        #endregion

        #region Distribution subsystem rule-based control negative

        internal static double Q_H_dis_rbl_zi_mi(double f_H_dis_rbl_zi_mi, double psi_zi, double Theta_H_mean_zi_mi, double Theta_H_amb_zi_mi, double L_zi, double t_H_op_si_mi, double f_gebouw_si_H)
        {
            // The zone pipe-loss product of Q_H_dis_ls_zi_mi, scaled by f_H_dis_rbl_zi_mi.
            return f_H_dis_rbl_zi_mi * 0.001 * psi_zi * (Theta_H_mean_zi_mi - Theta_H_amb_zi_mi) * L_zi * t_H_op_si_mi * f_gebouw_si_H;
        }

        internal static double Q_H_dis_aux_rbl_zi_mi(double f_dis_aux_rbl, double W_H_dis_si_mi)
        {
            // Together with Q_H_dis_aux_rvd_zi_mi this splits W_H_dis_si_mi into f and 1 − f parts
            // that sum back to it. Example: f 0.25 and W 40 give 10 here and 30 there.
            return f_dis_aux_rbl * W_H_dis_si_mi;
        }

		internal static double Q_H_dis_aux_rvd_zi_mi(double f_dis_aux_rbl, double W_H_dis_si_mi)
		{
			return (1 - f_dis_aux_rbl) * W_H_dis_si_mi;
		}

		#endregion

        #region Distribution subsystem energy

        internal static double W_H_dis_hydr_si_mi(double P_H_hydr_dis_si, double t_H_op_si_mi, double f_H_corr_si)
        {
            return P_H_hydr_dis_si * 1 * t_H_op_si_mi * f_H_corr_si;
        }

        internal static double f_H_corr_si(double f_HB)
        {
            return f_HB * 1;
        }

        internal static double P_H_hydr_dis_si(double Delta_p_H_dis_si, double V_H_dis_si)
        {
            // Floored at 0.01, so f_H_e_si(P_H_hydr_dis_si) never divides by zero when given this
            // value.
            return Math.Max((Delta_p_H_dis_si * V_H_dis_si / 3600), 0.01);
        }

        internal static double Delta_p_H_dis_si(double L_max_si, double Delta_p_H_add_si)
        {
            return 0.14 * L_max_si + Delta_p_H_add_si;
        }

        internal static double Delta_p(double Delta_Theta_a_ontw)
        {
            // Inverse square: Δ 20 gives 4000/400 = 10, and halving Δ quadruples the result.
            return 4000 * Math.Pow(1 / Delta_Theta_a_ontw, 2);
        }

        internal static double V_H_dis_si(double Q_H_nd_si_max, double t_H_mi_max, double Theta_H_out_si, double Theta_H_in_si, double f_gebouw_si_H)
        {
            // Positive only when Theta_H_in_si exceeds Theta_H_out_si and time and f_gebouw_si_H
            // are positive; otherwise 0. Example: Q 1000, t 100, Δ 10 and f 1 give
            // 1000/4,200,000·3600 ≈ 0.857.
            double denominator = t_H_mi_max * 4.2 * (Theta_H_in_si - Theta_H_out_si) * 1000 * f_gebouw_si_H;
            if (denominator > 0)
            {
                return Q_H_nd_si_max / denominator * 3600;
            }
            return 0;
        }

        internal static double V_H_dis_si(double Q_H_nd_si_max, double t_H_mi_max, double Delta_Theta_H_min, double f_gebouw_si_H)
        {
            // The absolute value makes the sign of Delta_Theta_H_min irrelevant.
            double denominator = Math.Abs(t_H_mi_max * 4.2 * Delta_Theta_H_min * 1000 * f_gebouw_si_H);
            if (denominator > 0)
            {
                return Q_H_nd_si_max / denominator * 3600;
            }
            return 0;
        }

        internal static double epsilon_H_dis_si(double f_H_e_si, double EEI_si)
        {
            // Example: f 2 and EEI 0.25 give 2.
            return f_H_e_si * 1 * EEI_si / 0.25;
        }

        internal static double f_H_e_si(double P_el_si, double P_hydr_si)
        {
            // A hydraulic power of zero or less returns 0.
            if (P_hydr_si > 0)
            {
                return P_el_si / P_hydr_si;
            }
            return 0;
        }

        internal static double P_H_ref_si(double P_H_hydr_dis_si)
        {
            return 1.7 * P_H_hydr_dis_si + 17 * (1 - Math.Pow(Math.E, -0.3 * P_H_hydr_dis_si * 1000)) * 0.001;
        }

        internal static double f_H_e_si(double P_H_hydr_dis_si)
        {
            // Example: P 0.2 gives (1.25 + 1)·2 = 4.5; a smaller P raises the value.
            return (1.25 + Math.Pow(0.2 / P_H_hydr_dis_si, 0.5)) * 2;
        }

        internal static double W_H_aux_dis_si(double W_H_dis_hydr_si, double epsilon_H_dis_si, double A_g_zt, double Sum_A_g_zt, double f_gebouw_si_H)
        {
            // The share A_g_zt/Sum_A_g_zt is taken only when the total area is positive; otherwise
            // 0.
            if (Sum_A_g_zt > 0)
            {
                return W_H_dis_hydr_si * epsilon_H_dis_si * (A_g_zt / Sum_A_g_zt) * f_gebouw_si_H;
            }
            return 0;
        }

        #endregion

        #region Generation subsystem

        internal static double Phi_H_tot(double Sum_Q_H_node_in_mi)
        {
            return Sum_Q_H_node_in_mi / 1139.0;
        }

        internal static double E_H_gen_gi_cr_j_mi_in(double Q_H_gen_gi_mi_out, double eta_H_gen_gi_mi, double f_prac)
        {
            // Returns 0 when either factor is zero or less, rather than an infinite input.
            if (eta_H_gen_gi_mi > 0 && f_prac > 0)
            {
                return Q_H_gen_gi_mi_out / (eta_H_gen_gi_mi * f_prac);
            }
            return 0;
        }

        internal static double W_H_gen_gi_aux_mi(double A, double B, double C, double E_H_ci, double B_nom)
        {
            // Throws RegelgevingDelenDoorNulException when C·B_nom is zero or negative, unlike
            // most methods here, which return 0. The result is A/12 + B·E_H_ci/(C·B_nom).
            double denominator = C * B_nom;
            if (denominator > 0)
            {
                return 1 * (A * (1.0 / 12) + B * E_H_ci / denominator);
            }
            throw new RegelgevingDelenDoorNulException();
        }

        internal static double W_H_aux_gen_mi(int N, double P_H_aux_gen_e, double t_mi, double P_H_aux_gen_v_spec, double P_H_aux_gen_sp_spec, double P_H_gen_gi, double t_on_gi_mi, double f_gebouw_si_H)
        {
            // N standby powers run for the whole month t_mi, while the specific powers scale with
            // generator power and on-time. The sum is scaled by f_gebouw_si_H and divided by 1000.
            return (N * P_H_aux_gen_e * t_mi + (P_H_aux_gen_v_spec + P_H_aux_gen_sp_spec) * P_H_gen_gi * t_on_gi_mi) * f_gebouw_si_H / 1000;
        }

        internal static double t_on_gi_mi(double Q_H_gen_gi_out, double F_H_gen_si_gi_mi, double P_H_gen_gi, double f_H_gen_ctr_gi, double t_mi)
        {
            double t_on = 0;
            double denominator = P_H_gen_gi * f_H_gen_ctr_gi;
            if (denominator > 0)
            {
                // Energy times 1.1 over effective power, capped at the month length. Example: Q
                // 500, F 1, P 10 and f 1 give 55, below t_mi 720. A non-positive denominator gives
                // 0.
                t_on = Q_H_gen_gi_out * F_H_gen_si_gi_mi * 1.1 / denominator;
                t_on = Math.Min(t_on, t_mi);
            }
            return t_on;
        }

        /// <summary>
        /// Same as the overload above, without the F_H_gen_si_gi_mi factor.
        /// </summary>
        internal static double t_on_gi_mi(double Q_H_gen_gi_out, double P_H_gen_gi, double f_H_gen_ctr_gi, double t_mi)
        {
            double t_on = 0;
            double denominator = P_H_gen_gi * f_H_gen_ctr_gi;
            if (denominator > 0)
            {
                t_on = Q_H_gen_gi_out * 1.1 / denominator;
                t_on = Math.Min(t_on, t_mi);
            }
            return t_on;
        }

        internal static double Q_H_gen_gi_out(double Q_H_gen_j_out, double f_gebouw_si_H)
        {
            // Divides by f_gebouw_si_H, the inverse of the multiplication by that factor in other
            // methods here.
            return Q_H_gen_j_out * (1 / f_gebouw_si_H);
        }

        #endregion

    }
}
