using System;
using System.Collections.Generic;
using System.Linq;

#region <<alias>>

using static System.Math;

#endregion <<alias>>

namespace Regelgeving.NTA8800
{
    public class FormulasEnergyNeeds
    {

        #region Verwarming

        /// <summary>
        /// Heating need is clamped at zero, so a month whose utilised gains exceed the heat losses
        /// yields no need rather than a negative value. The recoverable cooling-loss term is
        /// subtracted from the heating loss before it is weighted by the gain utilisation factor.
        /// </summary>
        internal static double Q_H_nd_zi_mi(double Q_H_ht_zi_mi, double n_H_gn_zi_mi, double Q_H_gn_zi_mi, double Dn_H_gn_zi_mi, double Q_H_ls_rbl_zi_mi, double Q_C_ls_rbl_zi_mi ) =>
            Math.Max(0, Q_H_ht_zi_mi - (n_H_gn_zi_mi * Q_H_gn_zi_mi) - (Dn_H_gn_zi_mi * Q_H_gn_zi_mi) - (n_H_gn_zi_mi * (Q_H_ls_rbl_zi_mi - Q_C_ls_rbl_zi_mi)));

        /// <summary>
        /// Unlike Q_H_nd_zi_mi, this has no clamp at zero and no recoverable-loss or Dn terms, so
        /// it can go negative when gains exceed losses.
        /// </summary>
        internal static double Q_H_nd_ventsys_C1_zi_mi(double Q_H_ht_zi_mi, double n_H_gn_zi_mi, double Q_H_gn_zi_mi) =>
            Q_H_ht_zi_mi - (n_H_gn_zi_mi * Q_H_gn_zi_mi);

        internal static double Delta_eta_zi_mi(double eta_incl_rbl_zi_mi, double eta_zi_mi) =>
            eta_incl_rbl_zi_mi - eta_zi_mi;

        /// <summary>
        /// §5.5.1
        /// </summary>
        internal static double Q_gn_incl_rbl_zi_mi(double Q_gn_zi_mi, double Q_H_ls_rbl_zi_mi, double Q_C_ls_rbl_zi_mi) =>
            Q_gn_zi_mi + Q_H_ls_rbl_zi_mi - Q_C_ls_rbl_zi_mi;

        #endregion

        #region Koeling

        /// <summary>
        /// §5.5.3
        /// Opmerking 1: eerste "+" wijzigen in "-" (communicatie 9.3 ontvangen op 02-11-2022 kenm. 725266 met editie 0)
        /// Opmerking 2: op 09-02-2023 is aangegeven dat Q_gn, Q_C_ht en (H_C_ht ) worden gedefinieerd t.o.v. de gemiddelde binnentemperatuur van de zone.
        ///              dat heeft dit ook effect op de berekening van zetpunt_mi, en is door ISSO 75.2 verwerkt in Communicatieblad 9.4 (kenm. 725266).
        /// </summary>
        internal static double Q_C_nd_zi_mi(double a_C_red_zi_mi, double Q_C_gn_zi_mi, double n_C_ht_zi_mi, double Q_C_ht_zi_mi, double Q_H_ls_rbl_zi_mi, double Q_C_ls_rbl_zi_mi, double Dn_C_ht_zi_mi) =>
            Math.Max(0, a_C_red_zi_mi * (Q_C_gn_zi_mi - (n_C_ht_zi_mi * Q_C_ht_zi_mi) + Q_H_ls_rbl_zi_mi - Q_C_ls_rbl_zi_mi - (Dn_C_ht_zi_mi * Q_C_ht_zi_mi)));

        #endregion

        #region Berekening van warmtestromen

        /// <summary>
        /// Ook gebruikt voor koeling, waarin Q_gn_c_zi_mi in plaatst van Q_gn_zi_mi wordt gebruikt.
        /// </summary>
        internal static double Q_ht_zi_mi(double Q_tr_zi_mi, double Q_ve_zi_mi) =>
            Q_tr_zi_mi + Q_ve_zi_mi;

        internal static double Q_gn_zi_mi(double Q_int_zi_mi, double Q_sol_zi_mi) =>
            Q_int_zi_mi + Q_sol_zi_mi;

        /// <summary>
        /// Transmission through ground floors is weighed against the annual mean outdoor
        /// temperature, and all other transmission against the monthly mean. Scaling by 0.001 and
        /// t_mi gives, for example, H=200, a 15 K difference and t_mi=744: 200·15·0.001·744 = 2232.
        /// </summary>
        internal static double Q_tr_zi_mi(double H_tr_excl_gf_zi, double Theta_int_calc_zi_mi, double Theta_e_avg_mi, double H_g_an_zi_mi, double Theta_e_avg_an, double t_mi) =>
             (H_tr_excl_gf_zi * (Theta_int_calc_zi_mi - Theta_e_avg_mi) + H_g_an_zi_mi * (Theta_int_calc_zi_mi - Theta_e_avg_an)) * 0.001 * t_mi;

        /// <summary>
        /// §5.6.6.1, H_HC_tr,zi; bij classificatieklasse C1 wordt de berekening van de warmteoverdrachtscoëfficiënten in maand mi niet uitgevoerd,
        /// en kunnen de maandswaarden daarom gelijk worden gesteld aan de jaarwaarden.
        /// </summary>
        internal static double H_HC_tr_excl_gr_fl_zi(double H_HC_D_zi, double H_HC_U_zi, double H_HC_A_zi, double H_HC_p) =>
            H_HC_D_zi + H_HC_U_zi + H_HC_A_zi + H_HC_p;

        /// <summary>
        /// §5.6.6.1.1 Transmissieverliescoëfficiënt voor de warmteoverdracht via fundering
        /// </summary>
        internal static double H_HC_p_zi(List<int> N_layer, List<double> H_HC_p_spec)
        {
            // This returns 0 when N_layer is empty or the two lists differ in length, so a length
            // mismatch silently yields no foundation loss.
            double CNMI = 0;
            if (N_layer.Count > 0 && N_layer.Count == H_HC_p_spec.Count)
            {
                for (int k = 0; k < N_layer.Count; k++)
                    CNMI += N_layer[k] * H_HC_p_spec[k];
            }
            return CNMI;
        }

        /// <summary>
        /// NMI is het aantal lagen van 3 meter in de zone (naar beneden afgerond op gehele getallen)
        /// </summary>
        internal static int N_FloorLayer(double H) =>
            (int)Floor(H / 3);
        /// <summary>
        /// §5.6.6.1.2 Van artikel 2 wordt niet afgeweken, dus Q_ve,HH,MI - Q_ve,HC,MI
        /// Bij dit artikel gaat het om aanvoer- en afvoer in 1 laag.
        /// </summary>
        internal static double Q_HC_ve_zi_mi(double H_HC_ve_zi_mi, double T_int_calc_HC_zi_mi, double T_e_avg_mi, double t_mi) =>
            H_HC_ve_zi_mi * (T_int_calc_HC_zi_mi - T_e_avg_mi) * 0.001 * t_mi;

        /// <summary>
        /// §5.6.6.1.2 Maandelijkse ventilatieverliescoëfficiënt voor een zone
        /// </summary>
        internal static double H_HC_ve_zi_mi(List<double> q_v_k_HC_zi_mi, List<double> b_v_k_HC_zi_mi, List<double> f_v_dyn_k_zi_mi)
        {
            // This returns 0 unless all three lists are non-empty and of equal length. Each term
            // is the product of flow, temperature factor and dynamic factor for one supply k.
            double CNMI = 0;
            if (q_v_k_HC_zi_mi.Count > 0 && q_v_k_HC_zi_mi.Count == b_v_k_HC_zi_mi.Count && q_v_k_HC_zi_mi.Count == f_v_dyn_k_zi_mi.Count)
            {
                double CNMI_2 = 0;
                for (int k = 0; k < q_v_k_HC_zi_mi.Count; k++)
                    CNMI_2 += q_v_k_HC_zi_mi[k] * b_v_k_HC_zi_mi[k] * f_v_dyn_k_zi_mi[k];

                // The summed product is scaled by the fixed factor 1211.025/3600, which is about
                // 0.3364 per unit of summed flow.
                CNMI = 1211.025 * CNMI_2 / 3600;
            }
            return CNMI;
        }

        /// <summary>
        /// §5.6.6.1.2, b_v,k,HC,mi
        /// </summary>
        internal static double b_v_k_HC_mi(double T_int_set_HC_stc_mi, double T_sup_k_HC_mi, double T_e_avg_mi)
        {
            double b = 0;
            // When the set-point equals the outdoor mean, the denominator is zero, so b is left at
            // 0 instead of dividing.
            if (Math.Abs(T_int_set_HC_stc_mi - T_e_avg_mi) > 0)
                b = (T_int_set_HC_stc_mi - T_sup_k_HC_mi) / (T_int_set_HC_stc_mi - T_e_avg_mi);
            return b;
        }

        /// <summary>
        /// §5.6.7 Formule 188 (versie 1.1)
        /// </summary>
        internal static double Q_HC_int_dir_zi_mi(double q_HC_int, double N_woon_zi, double N_P_woon_zi, double t_mi) =>
            q_HC_int * N_woon_zi * N_P_woon_zi * 0.001 * t_mi;

        /// <summary>
        /// §5.6.7 Formule 189 (versie 1.1)
        /// </summary>
        internal static double N_P_woon_zi(double A_g_zi, double N_woon_zi)
        {
            double fre_np = 0;
            // With no dwellings the result stays 0, which avoids dividing A_g_zi by zero.
            if (N_woon_zi > 0)
            {
                double ds_g = A_g_zi / N_woon_zi;
                // The piecewise function is continuous at both breaks. At 30 the middle branch
                // gives 2.28−1.28 = 1, and at 100 both upper branches give 2.28. For example, 65
                // per dwelling gives 2.28 − (1.28/70)·35 = 1.64.
                if (ds_g <= 30d)
                    fre_np = 1;
                else if (ds_g <= 100d)
                    fre_np = 2.28 - (1.28 / (100d - 30d)) * (100d - ds_g);
                else
                    fre_np = 1.28 + 0.01 * ds_g;
            }
            return fre_np;
        }

        /// <summary>
        /// Maandelijkse interne warmteproducties voor koeling uit inwendige bronnen voor een zone
        /// §5.6.7.1
        /// </summary>
        internal static double Q_HC_int_dir_zi_mi(double F_HC_int_oc_zi_mi, double F_HC_int_A_zi_mi, double F_HC_int_L_zi_mi, double F_HC_int_W_zi_mi, double F_HC_int_V_zi_mi, double F_HC_int_proc_zi_mi, double t_mi) =>
            (F_HC_int_oc_zi_mi + F_HC_int_A_zi_mi + F_HC_int_L_zi_mi + F_HC_int_W_zi_mi + F_HC_int_V_zi_mi + F_HC_int_proc_zi_mi) * 0.001 * t_mi;

        /// <summary>
        /// 5.6.7.1 De warmteproductie voor koeling uit inwendige bronnen van aanwezige personen in de zone
        /// Formule 190
        /// </summary>
        internal static double F_int_oc_zi(System.Collections.Generic.List<double> q_oc, System.Collections.Generic.List<double> f_T, System.Collections.Generic.List<double> A_g)
        {
            double q_int_oc_zi = 0;
            // The list overload returns 0 if the lists are empty or differ in length, and
            // otherwise sums q·f_T·A_g per sub-area.
            if (q_oc.Count > 0 && q_oc.Count == f_T.Count && q_oc.Count == A_g.Count)
            {
                for (int k = 0; k < q_oc.Count; k++)
                    q_int_oc_zi += q_oc[k] * f_T[k] * A_g[k];
            }
            return q_int_oc_zi;
        }

        /// <summary>
        /// 5.6.7.1 De warmteproductie voor koeling uit inwendige bronnen van aanwezige personen in de zone
        /// Formule 190
        /// </summary>
        internal static double F_int_oc_zi(double q_oc, double f_T, double A_g)
        {
            return q_oc * f_T * A_g;
        }

        /// <summary>
        /// 5.6.7.2 warmteproductie voor koeling uit inwendige bronnen door verlichting in de zone 
        /// Formule 194
        /// </summary>
        internal static double F_int_A_zi(System.Collections.Generic.List<double> q_A, System.Collections.Generic.List<double> A_g)
        {
            double q_A_zi = 0;
            if (q_A.Count > 0 && q_A.Count == A_g.Count)
            {
                for (int k = 0; k < q_A.Count; k++)
                    q_A_zi = q_A_zi + q_A[k] * A_g[k];
            }
            return q_A_zi;
        }

        /// <summary>
        /// 5.6.7.2 warmteproductie voor koeling uit inwendige bronnen door verlichting in de zone 
        /// Formule 194
        /// </summary>
        internal static double F_int_A_zi(double q_A, double A_g)
        {
            return q_A * A_g;
        }

        /// <summary>
        /// 5.6.7.3 De warmteproductie voor koeling uit inwendige bronnen door elektrische apparaten en installaties in de zone met input in watt
        /// Formule 197
        /// </summary>
        internal static double F_int_L_zi(double f_L, double W_t, double t_an)
        {
            double q_L_zi = 0;
            // An annual time of 0 or less leaves the result at 0 rather than dividing by it.
            // W_t·1000/t_an spreads an annual amount over the hours, weighted by f_L.
            if (t_an > 0)
                q_L_zi = f_L * W_t * 1000 / t_an;
            return q_L_zi;
        }

        /// <summary>
        /// 5.6.7.3 De warmteproductie voor koeling uit inwendige bronnen door elektrische apparaten en installaties in de zone met input in watt
        /// Formule 197
        /// </summary>
        internal static double F_int_L_zi(double q_L, double A_g)
        {
            return q_L * A_g;
        }

        /// <summary>
        /// 5.6.7.3 De warmteproductie voor koeling uit inwendige bronnen door elektrische apparaten en installaties in de zone met input in W
        /// Formule 196
        /// </summary>
        internal static double F_int_L_zi(System.Collections.Generic.List<double> q_L_usi, System.Collections.Generic.List<double> A_g)
        {
            double q_L = 0;
            if (q_L_usi.Count > 0 && q_L_usi.Count == A_g.Count)
            {
                for (int k = 0; k < q_L_usi.Count; k++)
                {
                    q_L = q_L + q_L_usi[k] * A_g[k];
                }
            }
            return q_L;
        }

        /// <summary>
        /// 5.6.7.4 De warmteproductie voor koeling uit inwendige bronnen door tapwatersystemen in de zone
        /// Formule 199
        /// </summary>
        internal static double F_int_W_zi_mi(double Q_W_ls_rbl_zi_mi, double t_mi)
        {
            double q_W_zi_mi = 0;
            // The recoverable tap-water loss is spread over the month's duration, and a
            // non-positive t_mi returns 0.
            if (t_mi > 0)
                q_W_zi_mi = Q_W_ls_rbl_zi_mi * 1000 / t_mi;
            return q_W_zi_mi;
        }

        /// <summary>
        /// §5.6.8.1 Q_HC,sol,zi,mi = Q_HC,sol,dir,zi,mi + Q_HC,sol,ztu,zi,mi als gevolg van inknoping in de rekentool
        /// </summary>
        internal static double Q_HC_sol_zi_mi(double Q_HC_sol_dir_zi_mi, double Q_HC_sol_ztu_zi_mi)
        {
            double q_sol_v_gd_zi = Q_HC_sol_dir_zi_mi;
            // The adjacent-unconditioned-space contribution is added only when it is positive. A
            // negative or zero value never lowers the direct solar gain.
            if (Q_HC_sol_ztu_zi_mi > 0)
                q_sol_v_gd_zi += Q_HC_sol_ztu_zi_mi;
            return q_sol_v_gd_zi;
        }

        /// <summary>
        /// §5.6.8.1.3 Formule 252
        /// </summary>
        internal static double Q_HC_sol_ztu_zi_mi(List<double> b_U_mi, List<double> F_zi_ztu_mi, List<double> f_gn_max_H_u_mi, List<double> Q_HC_sol_dir_ztu_mi)
        {
            double q_ztu_u_zi = 0;
            // This sums over adjacent spaces with weight (1−b_U)·F·f_gn_max. It returns 0 on empty
            // input or on unequal list lengths.
            if (b_U_mi.Count > 0 && b_U_mi.Count == F_zi_ztu_mi.Count && b_U_mi.Count == f_gn_max_H_u_mi.Count && b_U_mi.Count == Q_HC_sol_dir_ztu_mi.Count)
            {
                for (int k = 0; k < b_U_mi.Count; k++)
                    q_ztu_u_zi += (1 - b_U_mi[k]) * F_zi_ztu_mi[k] * f_gn_max_H_u_mi[k] * Q_HC_sol_dir_ztu_mi[k];
            }
            return q_ztu_u_zi;
        }

        /// <summary>
        /// §5.6.8.2 Formule 253
        /// </summary>
        internal static double Q_HC_sol_dir_zi_mi(List<double> Q_HC_sol_wi_mi, List<double> Q_HC_sol_op_mi) =>
            Q_HC_sol_wi_mi.Sum() + Q_HC_sol_op_mi.Sum();

        /// <summary>
        /// §5.6.8.2 Formule 253
        /// </summary>
        internal static double Q_HC_sol_dir_zi_mi(double Sum_Q_HC_sol_wi_mi, double Sum_Q_HC_sol_op_mi) =>
            Sum_Q_HC_sol_wi_mi + Sum_Q_HC_sol_op_mi;

        /// <summary>
        /// §5.6.8.3.1 Formule 258 en Formule 259
        /// </summary>
        internal static double Q_HC_sol_wi_mi(double g_gl_wi_HC_mi, double A_wi, double F_fr_wi, double F_sh_obst_wi_mi, double I_sol_wi_mi, double t_mi, double Q_sky_wi_mi) =>
            g_gl_wi_HC_mi * A_wi * (1 - F_fr_wi) * F_sh_obst_wi_mi * I_sol_wi_mi * 0.001 * t_mi - Q_sky_wi_mi;

        /// <summary>
        /// §5.6.8.3.2 Formule 260
        /// </summary>
        internal static double Q_HC_sol_op_mi(double a_sol, double R_se, double U_c_op, double A_c_op, double F_sh_obst_op_mi, double I_sol_op_mi, double t_mi, double Q_sky_op_mi) =>
            a_sol * R_se * U_c_op * A_c_op * F_sh_obst_op_mi * I_sol_op_mi * 0.001 * t_mi - Q_sky_op_mi;

        /// <summary>
        /// §5.6.8.4.2 Formule 261
        /// </summary>
        internal static double Q_HC_sol_ztu_mi(double F_sol_ue_ztu_HC_mi, List<double> F_sh_obst_ztu_mi, List<double> a_sol, List<double> A, List<double> I_sol_mi, double t_mi)
        {
            double q_sol_w_ztu_d_mi = 0;
            double CNMI = 0;
            // The loop indexes F_sh_obst_ztu_mi by the count of a_sol. The guard checks only
            // a_sol, A and I_sol_mi for equal length.
            if (a_sol.Count > 0 && a_sol.Count == A.Count && a_sol.Count == I_sol_mi.Count)
            {
                for (int k = 0; k < a_sol.Count; k++)
                    CNMI += F_sh_obst_ztu_mi[k] * a_sol[k] * A[k] * I_sol_mi[k];
            }
            // With no surfaces, CNMI stays 0, so the result is 0 regardless of F_sol_ue_ztu_HC_mi.
            q_sol_w_ztu_d_mi = F_sol_ue_ztu_HC_mi * CNMI * 0.001 * t_mi;
            return q_sol_w_ztu_d_mi;
        }

        /// <summary>
        /// §5.6.8.4.3
        /// </summary>
        internal static double F_sol_ue_ztu_HC_mi(double g_gl_ue_ztu_HC_mi, double F_fr_ue_ztu) =>
            g_gl_ue_ztu_HC_mi * (1 - F_fr_ue_ztu);

        /// <summary>
        /// §5.6.8.4  Verschillende begrenzingen
        /// </summary>
        internal static double f_gn_max_H_u_mi(double b_U_mi, double H_zi_ztu_mi, double T_int_set_H_stc_zi_mi, double T_e_avg_mi, double t_mi, double Q_H_sol_u_mi)
        {
            double fre_gn_max_h_u_mi = 0;
            // With no solar gain in the unconditioned space, the factor stays 0. Otherwise it is
            // capped at 1 on the return, so the zone never receives more than the full gain.
            if (Q_H_sol_u_mi > 0)
                fre_gn_max_h_u_mi = b_U_mi * H_zi_ztu_mi * (T_int_set_H_stc_zi_mi - T_e_avg_mi) * 0.001 * t_mi / Q_H_sol_u_mi;
            // The cap is only at the top, so a set-point below the outdoor mean gives a negative
            // factor.
            return Math.Min(1, fre_gn_max_h_u_mi);
        }

        /// <summary>
        /// §5.6.8.3.3 Formule 263, deel van Q_HC_sol,op
        /// </summary>
        internal static double Q_sky_mi(double F_sky, double R_se, double U_c, double A_c, double h_lr_e, double DT_sky_mi, double t_mi) =>
            0.001 * F_sky * R_se * U_c * A_c * h_lr_e * DT_sky_mi * t_mi;

        /// <summary>
        /// §5.6.8.3.3
        /// </summary>
        internal static double g_gl_wi(double F_w, double g_gl_n_wi) =>
            F_w * g_gl_n_wi;

        /// <summary>
        /// §5.6.8.3.3
        /// </summary>
        internal static double g_gl_wi_dif(double g_gl_alt_wi, double g_gl_dif_wi) =>
            0.75 * g_gl_alt_wi + 0.25 * g_gl_dif_wi;

        /// <summary>
        /// §5.6.8.3.3
        /// </summary>
        internal static double g_gl_wi_mi(double f_sh_with, double g_gl_wi, double g_gl_sh_wi) =>
            (1 - f_sh_with) * g_gl_wi + f_sh_with * g_gl_sh_wi;

        /// <summary>
        /// §5.6.8.3.3
        /// </summary>
        internal static double g_gl_sh_wi(double F_c, double g_gl_wi) =>
            F_c * g_gl_wi;

        /// <summary>
        /// §5.6.8.3.3
        /// </summary>
        internal static double F_fr_wi(double A_gl_wi, double A_wi)
        {
            double fre = 0;
            // A window with no area is treated as all glass (frame fraction 0), which avoids
            // dividing by zero.
            if (A_wi > 0)
                fre = 1 - A_gl_wi / A_wi;
            return fre;
        }

        /// <summary>
        /// §5.6.9.1
        /// </summary>
        internal static double C_m_int_eff_zi(double D_m_int_eff_zi, double A_g_zi) =>
            D_m_int_eff_zi * 1000 * A_g_zi;

        /// <summary>
        /// §5.6.9.2.1 y_H,zi,mi in algemene vorm.
        /// </summary>
        internal static double n_H_gn_zi_mi(double y_H_zi_mi, double a_H_zi_mi, double Q_H_gn_zi_mi)
        {
            double fre_n = 0;
            // The general form is used for y>0 except at exactly 1, where it becomes 0/0. The y==1
            // branch supplies the limiting value a/(a+1). For example, a=3 gives 0.75.
            if (y_H_zi_mi > 0 && y_H_zi_mi != 1)
                fre_n = (1.0 - Math.Pow(y_H_zi_mi, a_H_zi_mi)) / (1.0 - Math.Pow(y_H_zi_mi, a_H_zi_mi + 1.0));
            else if (y_H_zi_mi == 1)
                fre_n = a_H_zi_mi / (a_H_zi_mi + 1.0);
            else if (y_H_zi_mi <= 0 && Q_H_gn_zi_mi > 0)
                fre_n = 1.0 / y_H_zi_mi;
            else if (y_H_zi_mi <= 0 && Q_H_gn_zi_mi <= 0)
                fre_n = 1;
            return fre_n;
        }

        /// <summary>
        /// §5.6.9.2 Formule 272
        /// </summary>
        internal static double y_HC_zi_mi(double Q_HC_gn_zi_mi, double Q_HC_ht_zi_mi)
        {
            double ybh = 0;
            // When the heat loss is exactly zero, the ratio is defined as 0 instead of dividing.
            if (Q_HC_ht_zi_mi != 0)
                ybh = Q_HC_gn_zi_mi / Q_HC_ht_zi_mi;
            return ybh;
        }

        /// <summary>
        /// §5.6.9.3.1 Formule 276
        /// </summary>
        internal static double a_HC_zi_mi(double a_HC_0, double t_HC_zi_mi, double t_HC_0)
        {
            double a = 0;
            // A non-positive reference time constant makes a zero instead of applying a_HC_0 +
            // t/t_0.
            if (t_HC_0 > 0)
                a = a_HC_0 + t_HC_zi_mi / t_HC_0;
            return a;
        }

        /// <summary>
        /// §5.6.9.3.2 Formule 278
        /// </summary>
        internal static double n_C_ht_zi_mi(double y_C_zi_mi, double a_C_zi_mi)
        {
            double nKi = 0;
            // This mirrors the heating form with the exponents negated, since the ratio here is
            // gains over losses seen from the cooling side. y==1 again uses the limit a/(a+1), and
            // y≤0 gives 1.
            if (y_C_zi_mi > 0 && y_C_zi_mi != 1)
                nKi = (1.0 - Math.Pow(y_C_zi_mi, -a_C_zi_mi)) / (1.0 - Math.Pow(y_C_zi_mi, -(a_C_zi_mi + 1.0)));
            else if (y_C_zi_mi == 1)
                nKi = a_C_zi_mi / (a_C_zi_mi + 1.0);
            else if (y_C_zi_mi <= 0)
                nKi = 1;
            return nKi;
        }

        /// <summary>
        /// §5.6.9.3.3 Formule 280
        /// </summary>
        internal static double t_HC_zi_mi(double C_m_int_eff_zi, double H_HC_tr_excl_grfl_zi_mi, double H_HC_g_adj_zi, double H_HC_ve_zi_mi)
        {
            double tKi = 0;
            // The time constant uses the sum of transmission, adjusted ground and ventilation
            // coefficients. The capacity is divided by 3600 first and then by that sum, and a zero
            // sum returns 0.
            double H_HC = H_HC_tr_excl_grfl_zi_mi + H_HC_g_adj_zi + H_HC_ve_zi_mi;
            if (H_HC != 0)
                tKi = C_m_int_eff_zi / 3600 / H_HC;
            return tKi;
        }

        /// <summary>
        /// §5.6.10.1 Formule 283
        /// </summary>
        internal static double T_int_calc_H_zi_mi(double a_H_red_zi_mi, double T_int_set_H_zi, double T_e_avg_mi) =>
            a_H_red_zi_mi * (T_int_set_H_zi - T_e_avg_mi) + T_e_avg_mi;

        /// <summary>
        /// §5.6.10.2.1 Formule 284
        /// </summary>
        internal static double a_H_red_zi_mi(double a_H_red_day_zi_mi, double a_H_red_wknd_zi_mi) =>
            1 - (1 - a_H_red_day_zi_mi) - (1 - a_H_red_wknd_zi_mi);

        /// <summary>
        /// §5.6.10.2.1 Formule 285
        /// </summary>
        internal static double a_H_red_y_zi_mi(double f_H_red_y_zi, double dT_H_red_mn_y_zi_mi) =>
            1 - f_H_red_y_zi + f_H_red_y_zi * dT_H_red_mn_y_zi_mi;

        /// <summary>
        /// §5.6.10.2.1 Formule 286
        /// </summary>
        internal static double f_H_red_day_zi(double t_H_red_day_zi, double t_H_red_wknd_zi) =>
            t_H_red_day_zi * (7 - t_H_red_wknd_zi / 24) / 168;

        /// <summary>
        /// §5.6.10.2.3 Formule 290
        /// </summary>
        internal static double f_HC_red_wknd_zi(double t_HC_red_wknd_zi) =>
            t_HC_red_wknd_zi / 168;

        /// <summary>
        /// §5.6.10.2.2 Formule 287; gebruikt voor zowel maand- en weekenddictieperiodes.
        /// </summary>
        internal static double dT_H_red_mn_y_zi_mi(double t_H_red_y_zi, double f_H_red_low_y_zi_mi, double dT_float_zi_mi, double T_H_zi_mi, double dT_set_H_low_y_zi_mi)
        {
            double DThmInYzi = 0;
            // A set-back period of zero length means no reduction. It also keeps the following
            // branches from dividing by t_H_red_y_zi/T_H_zi_mi.
            if (t_H_red_y_zi == 0)
                DThmInYzi = 0;
            else if (f_H_red_low_y_zi_mi >= 1)
                DThmInYzi = dT_float_zi_mi + (1 - dT_float_zi_mi) / (t_H_red_y_zi / T_H_zi_mi) * (1 - Math.Pow(Math.E, -(t_H_red_y_zi / T_H_zi_mi)));
            else
                DThmInYzi = (1 - dT_set_H_low_y_zi_mi) / (t_H_red_y_zi / T_H_zi_mi) + f_H_red_low_y_zi_mi * dT_float_zi_mi + (1 - f_H_red_low_y_zi_mi) * dT_set_H_low_y_zi_mi;
            return DThmInYzi;
        }

        /// <summary>
        /// §5.6.10.2.2 Formule 288 ; gebruikt voor zowel maand- en weekenddictieperiodes.
        /// </summary>
        internal static double f_H_red_low_y_zi_mi(double dT_set_H_low_y_zi_mi, double dT_float_zi_mi, double T_H_zi_mi, double t_H_red_y_zi)
        {
            double fre_h_red_y_zi = 0;
            // When the lowered set-point difference is at or below the free-floating one, the zone
            // never reaches the lowered set-point, so the fraction is 1.
            if (dT_set_H_low_y_zi_mi - dT_float_zi_mi <= 0)
            {
                fre_h_red_y_zi = 1;
            }
            else if (dT_float_zi_mi == 1)
            {
                fre_h_red_y_zi = 0;
            }
            else
            {
                double val = 0;
                if (dT_set_H_low_y_zi_mi <= dT_float_zi_mi)
                    val = 1;
                else if (dT_float_zi_mi == 1)
                    val = 0;
                else
                    val = -Log((dT_set_H_low_y_zi_mi - dT_float_zi_mi) / (1.0 - dT_float_zi_mi));
                // val/(t/T) compares the time needed to cool down to the lowered set-point with
                // the set-back period, expressed relative to the time constant T_H_zi_mi.
                fre_h_red_y_zi = val / (t_H_red_y_zi / T_H_zi_mi);
            }
            return fre_h_red_y_zi;
        }

        /// <summary>
        /// §5.6.10.2.2 Formule 289; gebruikt voor zowel maand- en weekenddictieperiodes.
        /// </summary>
        internal static double dT_set_H_low_y_zi_mi(double T_int_set_H_low_y_zi, double T_e_avg_mi, double T_int_set_H_zi)
        {
            double DThInLowYzi = 0;
            // When the normal set-point is not above the outdoor mean, the ratio is set to 1. This
            // also removes the zero denominator that the later branch would otherwise face.
            if (T_int_set_H_zi - T_e_avg_mi <= 0)
            {
                DThInLowYzi = 1;
            }
            else if (T_int_set_H_low_y_zi - T_e_avg_mi <= 0)
            {
                DThInLowYzi = 0;
            }
            else if (T_int_set_H_zi - T_e_avg_mi != 0)
            {
                DThInLowYzi = Min((T_int_set_H_low_y_zi - T_e_avg_mi) / (T_int_set_H_zi - T_e_avg_mi), 1);
            }
            return DThInLowYzi;
        }

        /// <summary>
        /// §5.6.10.2.2 Formule 291; gebruikt voor zowel maand- en weekenddictieperiodes.
        /// </summary>
        internal static double dT_float_zi_mi(double T_int_set_H_zi, double T_e_avg_mi, double Q_H_gn_zi_mi, double H_H_tr_excl_gf_zi_mi, double H_H_ve_zi_mi, double H_gr_an_zi_mi, double T_e_avg_an, double t_mi)
        {
            double ret = 0;
            // When there is no heating temperature difference, the free-floating ratio is taken as
            // 1. Results are then clamped into [0,1] below.
            if (T_int_set_H_zi - T_e_avg_mi <= 0)
            {
                ret = 1;
            }
            else
            {
                ret = Q_H_gn_zi_mi * 1000 / (((H_H_tr_excl_gf_zi_mi + H_H_ve_zi_mi) * (T_int_set_H_zi - T_e_avg_mi) + H_gr_an_zi_mi * (T_int_set_H_zi - T_e_avg_an)) * t_mi);
            }
            ret = Math.Max(0, ret);
            ret = Math.Min(1, ret);
            return ret;
        }

        /// <summary>
        /// §5.6.10.3.2 Formule 295
        /// </summary>
        internal static double a_C_red_zi_mi(double f_C_red_wknd_zi, double b_C_red_wknd) =>
            1 - f_C_red_wknd_zi + b_C_red_wknd * f_C_red_wknd_zi;

        /// <summary>
        /// §5.6.11 Formule 300, de opmerkingen 1, 2 en 3 na formule 292 zijn hier van kracht.
        /// </summary>
        internal static double Theta_int_set_H_zi_mi(double T_int_set_H_stc, double DT_int_set_H_zi_mi) =>
            T_int_set_H_stc - DT_int_set_H_zi_mi;

        /// <summary>
        /// §5.6.11
        /// </summary>
        internal static double DTheta_int_set_H_zi_mi(double f_mod_t, double f_mod_sp, double H_H_e_spec_zi_mi, double T_int_set_H_stc_zi, double T_e_avg_mi, double H_H_int_spec)
        {
            double dti = 0;
            // f_mod_sp enters both the numerator and the denominator, so the correction is not
            // linear in it.
            double den = f_mod_sp * H_H_e_spec_zi_mi + H_H_int_spec;
            // A non-positive denominator leaves the correction at 0.
            if (den > 0)
                dti = f_mod_t * (f_mod_sp * H_H_e_spec_zi_mi) * (T_int_set_H_stc_zi - T_e_avg_mi) / den;
            return dti;
        }

        /// <summary>
        /// §5.6.11 Formule 307 samengesteld met Formule 308
        /// </summary>
        internal static double H_H_e_spec_zi_mi(double H_H_tr_excl_gf_zi_mi, double H_gr_an_adj_zi, double H_H_ve_zi_mi, double A_g_zi)
        {
            double den = 0;
            // Coefficients are made specific per unit floor area, and a zero or negative area
            // returns 0.
            if (A_g_zi > 0)
                den = (H_H_tr_excl_gf_zi_mi + H_gr_an_adj_zi + H_H_ve_zi_mi) / A_g_zi;
            return den;
        }

        /// <summary>
        /// §5.6.11
        /// </summary>
        internal static double T_int_op_C_zi_mi(double T_e_avg_mi, double Q_C_nd_zi_mi, double Q_C_gn_zi_mi, double H_C_ht_zi_mi, double t_mi)
        {
            double dti = 0;
            // The denominator uses the same 0.001·t_mi scaling as the heat-flow formulas, so a
            // zero coefficient or month length returns 0.
            double den = H_C_ht_zi_mi * 0.001 * t_mi;
            if (den > 0)
                dti = T_e_avg_mi + (Q_C_gn_zi_mi - Q_C_nd_zi_mi) / den;
            return dti;
        }

        /// <summary>
        /// §5.6.11
        /// </summary>
        internal static double H_C_ht_zi_mi(double Q_C_ht_zi_mi, double T_int_set_C_stc_zi_mi, double T_e_avg_mi, double t_mi)
        {
            double fri = 0;
            double den = T_int_set_C_stc_zi_mi - T_e_avg_mi;
            // This back-calculates the coefficient from the monthly loss. A set-point equal to the
            // outdoor mean gives 0 instead of dividing.
            if (den != 0)
                fri = Q_C_ht_zi_mi / (den * 0.001 * t_mi);
            return fri;
        }

        /// <summary>
        /// §5.6.13.1, artikel 1
        /// </summary>
        internal static double T_ztu_zi_HC_mi(double T_int_set_HC_stc_zi_mi, double b_ztu_mi, double T_e_avg_mi) =>
            T_int_set_HC_stc_zi_mi - b_ztu_mi * (T_int_set_HC_stc_zi_mi - T_e_avg_mi);

        #endregion
    }
}
