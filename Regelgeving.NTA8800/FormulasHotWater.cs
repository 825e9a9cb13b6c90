/*
 * Computes the quantities of a hot-water and solar-assisted heating energy calculation as small
 * static formulas over doubles. Each method takes its inputs as arguments and returns one number,
 * and nothing is stored between calls, so any order of calls works. Many parameters share their
 * name with another method here, and that links the methods into a chain. For example,
 * Q_W_em_si_mi feeds Q_W_dis_si_mi, whose result Q_W_dis_nren_si_mi reduces by solar yield before
 * E_W_si_gi_ci_mi divides by generator efficiency and E_wi_ci_mi sums the parts. Outside lookups
 * come only from Table13_1, Table13_2, Constants and the Extensions rounding helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.NEN7120;

namespace Regelgeving.NTA8800
{
	/// <summary>
	/// Holds only static methods and no fields. Overloads are told apart by argument count and
	/// type, so a caller that passes the wrong number of arguments silently reaches a different
	/// formula.
	/// </summary>
	public class FormulasHotWater
	{
		/// <summary>
		/// LINQ Sum returns 0 for an empty array and throws ArgumentNullException for null.
		/// </summary>
		internal static double E_wi_ci_mi(double[] E_W_si_gi_ci_mi)
		{
			return E_W_si_gi_ci_mi.Sum ();
		}

		internal static double f_gebouw_si_W(double A_g_si_W, double A_g_gebouw_W)
		{
			// The result is an area share, for example 120 / 400 = 0.3. A zero building area gives
			// Infinity, or NaN when both areas are zero.
			return A_g_si_W / A_g_gebouw_W;
		}

		/// <summary>
		/// Each array is summed separately, so arrays of different lengths are allowed and an empty
		/// one adds 0.
		/// </summary>
		internal static double W_W_aux_mi(double[] W_W_aux_ngen_si_mi, double[] W_W_aux_sto_si_mi, double[] W_W_aux_gen_si_gi_mi, double[] W_W_aux_soli_tot_si_mi) {
		  return W_W_aux_ngen_si_mi.Sum () + W_W_aux_sto_si_mi.Sum () + W_W_aux_gen_si_gi_mi.Sum () + W_W_aux_soli_tot_si_mi.Sum ();
		}

		/// <summary>
		/// Scalar overload of the array version above: the four already-totalled parts are simply
		/// added.
		/// </summary>
		internal static double W_W_aux_mi(double W_W_aux_ngen_si_mi, double W_W_aux_sto_si_mi,double W_W_aux_gen_si_gi_mi, double W_W_aux_soli_tot_si_mi) {
		  return W_W_aux_ngen_si_mi + W_W_aux_sto_si_mi + W_W_aux_gen_si_gi_mi + W_W_aux_soli_tot_si_mi;
		}

		/// <summary>
		/// Mixed overload: one scalar plus three lists summed with LINQ, so an empty list adds 0.
		/// </summary>
		internal static double W_W_aux_si_mi(double W_W_aux_ngen_si_mi, List<double> W_W_aux_sto_si_mi, List<double> W_W_aux_gen_si_gi_mi, List<double> W_W_aux_soli_tot_si_mi) {
		  return W_W_aux_ngen_si_mi + W_W_aux_sto_si_mi.Sum () + W_W_aux_gen_si_gi_mi.Sum () + W_W_aux_soli_tot_si_mi.Sum ();
		}

		/// <summary>
		/// Example: 2000 × 0.5 / 0.8 = 1250. An efficiency of zero gives Infinity.
		/// </summary>
		internal static double E_W_si_gi_ci_mi(double Q_W_dis_nren_si_mi, double F_W_gen_si_gi_mi, double eta_W_gen_prac_sic_gi_mi) {
			return Q_W_dis_nren_si_mi * F_W_gen_si_gi_mi / eta_W_gen_prac_sic_gi_mi;
		}

		internal static double Q_W_dis_nren_si_mi(double Q_W_dis_si_mi, double Sum_Q_W_ren_prac_si_soli_mi) {
			// The renewable share is clamped so the remainder never goes negative. For example,
			// 1000 − 1200 gives 0, not −200.
			return Math.Max (0,Q_W_dis_si_mi-Sum_Q_W_ren_prac_si_soli_mi);
		}

		internal static double Q_W_dis_nren_si_mi1() {
			return 0;
		}

		internal static double Q_W_dis_nren_si_an() {
			return 0;
		}

		internal static double Q_W_dis_si_mi(double Q_W_em_si_mi, double eta_W_dis_si_mi, double Q_W_sto_ls_tot_si_mi, double Q_W_dis_conv_ls_mi) {
			// Emission is first raised by dividing by distribution efficiency, then the storage
			// and conversion losses are added. Example: 900 / 0.9 + 50 + 10 = 1060.
			return Q_W_em_si_mi / eta_W_dis_si_mi  + Q_W_sto_ls_tot_si_mi  + Q_W_dis_conv_ls_mi;
		}

		internal static double Q_W_sto_ls_tot_si_mi(double Q_W_bu_sto_ls_si_mi, double Q_W_bu_sto_ls_soli_mi, double Q_W_bu_sto_ls_soli_an, double t_mi, double t_an, double f_gebouw_si_W) {
		 // The annual solar-storage loss is spread by t_mi / t_an, added to the monthly solar
		 // loss, and the sum is scaled by f_gebouw_si_W. The building-side loss is added unscaled.
		 // Example: 20 + (5 + 120 × 0.5) × 0.3 = 39.5.
		 return Q_W_bu_sto_ls_si_mi + ((Q_W_bu_sto_ls_soli_mi + Q_W_bu_sto_ls_soli_an * t_mi / t_an) * f_gebouw_si_W);
		}

		internal static double Q_W_em_si_mi(double F_W_zi_si, double Q_W_nd_zi_mi, double eta_W_em_zi_mi, double Q_W_rcd_d_si_mi_Q_W_rcd_u_si_mi) {
			// The last parameter is one combined amount that is subtracted after the efficiency
			// division. There is no clamp, so a large value makes the result negative.
			return F_W_zi_si * Q_W_nd_zi_mi / eta_W_em_zi_mi - Q_W_rcd_d_si_mi_Q_W_rcd_u_si_mi;
		}

		internal static double Q_W_nd_si_mi(double F_W_zi_si, double Q_W_nd_zi_mi) {
			return F_W_zi_si * Q_W_nd_zi_mi;
		}

		internal static double F13_11() {
			return 0;
		}

		internal static double F13_12() {
			return 0;
		}

  /// <summary>
  /// Sum of the five recoverable-loss parts; the caller must supply each part already
  /// area-weighted.
  /// </summary>
  internal static double Q_W_ls_rbl_si_zi_mi(double Q_W_dis_ls_rbl_zi_mi, double Q_W_sto_ls_rbl_env_zi_mi, double Q_W_sto_aux_rbl_zi_mi, double Q_W_gen_ls_rbl_zi_gi_mi, double Q_W_sol_ls_rbl_tot_mi) {
	  return Q_W_dis_ls_rbl_zi_mi + Q_W_sto_ls_rbl_env_zi_mi + Q_W_sto_aux_rbl_zi_mi +Q_W_gen_ls_rbl_zi_gi_mi + Q_W_sol_ls_rbl_tot_mi;
}

  /// <summary>
  /// Splits the combined loss by area share. Example: (40 + 10) × (50 / 200) = 12.5. A total area
  /// of zero or below returns 0 instead of dividing.
  /// </summary>
  internal static double Q_W_dis_ls_rbl_zi_mi(double Q_W_dis_rbl_mi, double Q_W_dis_aux_rbl_mi, double Ag_zi, double Ag_tot) {
	  if (Ag_tot > 0) {
		  return (Q_W_dis_rbl_mi + Q_W_dis_aux_rbl_mi) * (Ag_zi / Ag_tot);
	  } else {return 0;}
}

		// Formule 13.17a
		internal static double Q_W_nd_zi_mi(double Q_W_nd_spec_p, double N_woon_zi, double N_P_woon_zi, double t_mi, double t_an) {
			// Example: 500 × 2 × 2 × 0.5 = 1000, where 0.5 is t_mi / t_an.
			return Q_W_nd_spec_p * N_woon_zi * N_P_woon_zi * (t_mi / t_an);
		}

		// Formule 13.17b
		internal static double N_P_woon_zi(double A_g_zi, double N_woon_zi) {
			// Piecewise on a = A_g_zi / N_woon_zi. It gives 1 up to 30 and rises linearly to 2.28
			// at 100. Above 100 it continues as 1.28 + 0.01·a, which also equals 2.28 at 100, so
			// the curve is continuous. Example: a = 65 gives 2.28 − (1.28 / 70) × 35 = 1.64.
			// N_woon_zi = 0 with a positive area makes a infinite and takes the top branch.
			if (A_g_zi / N_woon_zi <= 30) {
				return 1;
			}
			if (A_g_zi / N_woon_zi > 100) {
				return 1.28 + 0.01 * (A_g_zi / N_woon_zi);
			} else {
				return 2.28 - (1.28 / 70) * (100 - A_g_zi / N_woon_zi);
			}
		}

		// Formule 13.17c
		internal static double Q_W_nd_zi_mi(List<UsageFunction> usageFunctions, double t_mi, double t_an) {
			// Accumulates the lookup value per usage function times its area. An empty list gives
			// 0, and the total is scaled by t_mi / t_an at the end.
			double Qwndzimi = 0;
			foreach (var usagefunction in usageFunctions) {
				Qwndzimi += Table13_1.Qw_nd_spec [usagefunction.Function] * usagefunction.Area;
			}
			return Qwndzimi * t_mi / t_an;
		}

		// Formule 13.20
		internal static double F_W_zi_si(double A_g_zi_usi, double A_g_zi) {
			// Starts at 1, so a zone area of zero or below counts as a full share rather than
			// causing a division by zero.
			double fWzi = 1;
			if (A_g_zi > 0) {
				fWzi = A_g_zi_usi / A_g_zi;
			}
			return fWzi;
		}

		// N2.30
		internal static double A_g_si_w(double[] A_g_zi_si) {
			return A_g_zi_si.Sum ();
		}

		// Formule 13.22
		internal static double eta_W_em(double KitchenDiameter, double KitchenLength, double BathroomLength, double CW_nd_b, double CW_nd_k) {
			// Both table lookups run first, even when one result is discarded below.
			double etaWembmi = Table13_2.eta_W_em_b (BathroomLength);
			double etaWemkmi = Table13_2.eta_W_em_k (KitchenDiameter, KitchenLength);
			// A negative length marks that tap point as absent: only the other efficiency is used.
			// When both lengths are negative, or both are non-negative, control falls through to
			// the weighted combination.
			if (BathroomLength < 0 && KitchenLength >= 0)
				return etaWemkmi;
			if (KitchenLength < 0 && BathroomLength >= 0)
				return etaWembmi;

			// Weighted harmonic combination. Example: C_b = 0.7, η_b = 0.8, C_k = 0.3, η_k = 0.5
			// gives 1 / (0.875 + 0.6) ≈ 0.678.
			return 1 / (CW_nd_b / etaWembmi + CW_nd_k / etaWemkmi);
		}

		internal static double Q_W_dis_conv_ls_si_mi(double NumberOfDeliverySets, double P_conv_stv, double t_mi) {
			// Example: 2 sets × 5 × 744 / 1000 = 7.44.
			return NumberOfDeliverySets * P_conv_stv * (t_mi / 1000);
		}

		// Formule 13.23a
		internal static double Q_W_dis_conv_ls_si_mi(double eta_W_dis_conv, double QW_em_si_mi, double eta_W_dis_si_mi, double QW_sto_ls_tot_si_mi) {
			// Example: (1 − 0.95) × (900 / 0.9 + 60) = 0.05 × 1060 = 53.
			return (1 - eta_W_dis_conv) * ((QW_em_si_mi / eta_W_dis_si_mi) + QW_sto_ls_tot_si_mi);
		}

		// Formule 13.26  
		internal static double eta_W_dis_si_mi(double Q_W_em_si_mi, double Q_W_dis_ls_si_mi, double Q_W_dis_aux_rvd_s_mi) {
			// Example: 900 / (900 + 150 − 50) = 0.9. The recovered auxiliary energy reduces the
			// loss term in the denominator.
			return Q_W_em_si_mi / (Q_W_em_si_mi + Q_W_dis_ls_si_mi - Q_W_dis_aux_rvd_s_mi);
		}

		// Formule 13.27a
		internal static double Q_W_dis_ls_si_mi(double f_gebouw_si_W, double t_W_circ_mi, double psi_j, 
		double theta_W_mean, double theta_W_amb_zi_mi, double L, double L_equi) {
			// Single-pipe form: every factor is multiplied, with t_W_circ_mi divided by 1000
			// first. When t_W_circ_mi is 0, which t_W_circ_mi returns for no circulation, the
			// whole loss is 0.
			return f_gebouw_si_W * t_W_circ_mi / 1000 * psi_j * (theta_W_mean - theta_W_amb_zi_mi) * (L + L_equi);
		}

		// Formule 13.27b
		internal static double Q_W_dis_ls_si_mi(double f_gebouw_si_W, double t_W_circ_mi, double psi_j, 
		double theta_W_mean, List<double> theta_W_amb_zi_mi, List<double> L_zi) {
			// The two lists pair up by index. If their counts differ, the method returns 0 without
			// computing anything, and empty lists also give 0.
			double Q_W_dis_ls_si_mi = 0;
			if (theta_W_amb_zi_mi.Count == L_zi.Count) {
				// Everything should be in order
				double psithings = 0;
				for (int i = 0; i < L_zi.Count; i++) {
					// Each segment contributes psi_j × (mean − its ambient) × its length. Example:
					// segments (20 °C, 10 m) and (15 °C, 4 m) with psi 0.2 and mean 60 give 0.2 ×
					// (400 + 180) = 116.
					psithings += psi_j * (theta_W_mean - theta_W_amb_zi_mi[i]) * L_zi[i];
				}
				Q_W_dis_ls_si_mi = f_gebouw_si_W * (t_W_circ_mi / 1000) * psithings;
			}
			return Q_W_dis_ls_si_mi;
		}

		// Formule 13.28
		internal static double L_equi_j(double C_ls_kb, double psi_j, double L) {
			// Evaluated as (C_ls_kb / psi_j) × L. Example: 0.15 / 0.3 × 20 = 10.
			return C_ls_kb / psi_j * L;
		}

		// Formule 13.29
		internal static double psi(double lambda_D, double d_a, double d_i, double h_a) {
			// Divides π by the sum of the insulation term ln(d_a / d_i) / (2·λ_D) and the surface
			// term 1 / (h_a·d_a). A larger h_a or a smaller diameter ratio therefore raises psi.
			return Math.PI / (1 / (2 * lambda_D) * Math.Log(d_a / d_i) + 1 / (h_a * d_a));
		}

		// Formule 13.29
		internal static double psi_em(double lambda_D, double d_a, double d_i, double lambda_em, double z) {
			// Variant for a buried pipe: the surface term is replaced by ln(4z / d_a) / λ_em, and
			// the whole sum is halved before π is divided by it.
			return Math.PI / (0.5 * (1 / lambda_D * Math.Log(d_a / d_i) + 1 / lambda_em * Math.Log(4 * z / d_a)));
		}

		// Formule 13.29
		internal static double psi_non(double lambda_P, double d_p_a, double d_p_i, double h_a) {
			// Same structure as psi, applied to the pipe's own wall conductivity and diameters.
			return Math.PI / (1 / (2 * lambda_P) * Math.Log(d_p_a / d_p_i) + 1 / (h_a * d_p_a));
		}

		// Formule 13.30
		internal static double L_si(double A_g_si_red) {
			// Example: a reduced area of 100 gives 0.3 × 100 + 10 = 40.
			return 0.3 * A_g_si_red + 10;
		}

		// Formule 13.31
		internal static double L_max_si(double n, double A_g_si_red, double n_si) {
			// Example: n = 2, area 1000, n_si = 10 gives 12 + 6 + 8.9 = 26.9.
			return 12 + 3 * n + 0.089 * A_g_si_red / n_si;
		}

		// Formule 13.32
		internal static double A_g_si_red(double A_g_si_W, double A_g_si_sport) {
			// Plain subtraction, so a sport area larger than the total gives a negative result.
			return A_g_si_W - A_g_si_sport;
		}

		// Formule 13.33
		internal static double W_W_aux_ngen_mi(double W_W_dis_aux_p_mi, double W_W_conv_aux_mi) {
			return W_W_dis_aux_p_mi + W_W_conv_aux_mi;
		}

		// Formule 13.35
		internal static double W_W_dis_hydr_si_mi(double P_W_hydr_dis_si, double Beta_W_dis_si, double t_W_circ_mi, double f_W_corr_si) {
			return P_W_hydr_dis_si * Beta_W_dis_si * t_W_circ_mi * f_W_corr_si;
		}

		// N2.36
		internal static double f_W_corr_si(double f_HB_si, double f_special_si) {
			return f_HB_si * f_special_si;
		}

		// Formule 13.37
		// delta_rho_W_dis_si in kPa
		internal static double P_W_hydr_dis_si(double delta_rho_W_dis_si, double V_W_dis_si) {
			// The hourly hydraulic power is floored at 0.01. Example: 20 × 0.9 / 3600 = 0.005 is
			// raised to 0.01.
			return Math.Max (delta_rho_W_dis_si * V_W_dis_si / 3600, 0.01); // tussenstap in formule 13.37 kon niet makkelijk met wiskundeformule omdat hij de delta uitkomst c.q. 0.01 nodig heeft
		}

		// N2.35
		internal static double delta_rho_w_dis_si(double f_comp_si, double R_W_max_si, double L_max_si, double delta_rho_w_add_si) {
			// Example: (1 + 0.3) × 0.1 × 30 + 5 = 8.9.
			return (1 + f_comp_si) * R_W_max_si * L_max_si + delta_rho_w_add_si;
		}

		// Formule 13.38
		internal static double V_W_dis_si(double Q_W_em_si_mi_max, double Q_W_dis_ls_si_mi_max, double C_p, double delta_T_W, double Rho_si, double f_gebouw_si_W) {
			// A zero f_gebouw_si_W gives Infinity. The 3600 / f_gebouw_si_W factor scales the
			// building-share peak back up.
			return ((Q_W_em_si_mi_max + Q_W_dis_ls_si_mi_max) / (30 * C_p * delta_T_W * Rho_si)) * (3600 / f_gebouw_si_W);
		}

		// N2.37
		internal static double f_W_e_si(double P_pump, double P_W_hydr_dis_si) {
			// Three paths. A known pump power uses its ratio directly. Otherwise, below 2.5 the
			// reference power from P_W_ref_si is used, and from 2.5 up the one-argument overload
			// f_W_e_si(double) is used. That last call is an overload call, not recursion.
			double fWesi = 0;
			if (P_pump > 0) { 
				fWesi = P_pump / P_W_hydr_dis_si;
			} 
			else if (P_W_hydr_dis_si < 2.5) {
				fWesi = P_W_ref_si(P_W_hydr_dis_si) / P_W_hydr_dis_si;
			} 
			else {
				fWesi = f_W_e_si(P_W_hydr_dis_si);
			}
			return fWesi;
		}

		// Formule 13.39
		internal static double P_W_ref_si(double P_W_hydr_dis_si) {
			// Example: P = 0.01 gives 0.017 + 17 × (1 − e^−3) / 1000 ≈ 0.0332, so f_W_e_si becomes
			// about 3.32.
			return 1.7 * P_W_hydr_dis_si + 17 * (1 - Math.Exp(-0.3 * P_W_hydr_dis_si * 1000)) / 1000;
		}

		// Formule 13.40
		internal static double f_W_e_si(double P_W_hydr_dis_si) {
			// Example: P = 5 gives (1.25 + √0.04) × 2 = 2.9.
			return (1.25 + Math.Pow((0.2 / P_W_hydr_dis_si), 0.5)) * 2;
		}

		// Formule 13.41
		internal static double W_W_dis_aux_p_si_mi(double W_W_dis_hydr_si_mi, double E_W_dis_si, double f_gebouw_si_W) {
			return W_W_dis_hydr_si_mi * E_W_dis_si * f_gebouw_si_W;
		}

		// Formule 13.42               
		internal static double epsilon_W_dis_si(double f_W_e_si, double C_P1_si, double C_P2_si, double beta_W_dis, double EEI_si) {
			// Math.Pow(beta, −1) is 1 / beta. EEI_si / 0.25 makes an EEI of 0.25 neutral, while
			// the 0.23 that EEI returns for small powers lowers the result by 8 %.
			return f_W_e_si * (C_P1_si + C_P2_si * Math.Pow(beta_W_dis, -1)) * (EEI_si / 0.25);
		}

		// Formule 13.43
		internal static double W_W_conv_aux_mi(double PW_aux_gen_e, double t_mi) {
			return PW_aux_gen_e / 1000 * t_mi; // only apply correct rounding on a higher level (E_W* * d)
		}

		// Formule 13.44
		internal static double Q_W_dis_rbl_mi(double f_W_dis_rbl_mi, double Q_W_dis_ls_mi, double f_W_conv_rbl, double Q_W_dis_conv_ls_si_mi) {
			// Sums the recoverable parts of the pipe loss and the conversion loss, each with its
			// own factor.
			return f_W_dis_rbl_mi * Q_W_dis_ls_mi + f_W_conv_rbl * Q_W_dis_conv_ls_si_mi;
		}

		// Formule 13.44a
		internal static double Q_W_dis_aux_rbl_mi(double f_rbi_dis, double W_W_dis_aux_p_mi) {
			return f_rbi_dis * W_W_dis_aux_p_mi;
		}

		// Formule 13.45
		internal static double Q_W_dis_aux_rvd_mi(double f_rbl_dis, double W_W_dis_aux_p_mi) {
			// Complement of Q_W_dis_aux_rbl_mi's share: with the same factor, the two parts add up
			// to W_W_dis_aux_p_mi.
			return (1 - f_rbl_dis) * W_W_dis_aux_p_mi;
		}

		// Formule 13.47
		internal static double Q_W_rcd_d(double C_W_nd_sh, double Q_W_nd_d, double eta_W_sh_rcd, double f_prac_sh, double C_W_sh_rcd_T, double C_W_sh_rcd_conf) {
			// Same product as Q_W_rcd_u below; only the demand argument differs.
			return C_W_nd_sh * Q_W_nd_d * eta_W_sh_rcd * f_prac_sh * C_W_sh_rcd_T * C_W_sh_rcd_conf;
		}

		// Formule 13.48
		internal static double Q_W_rcd_u(double C_W_nd_sh, double Q_W_nd_u, double eta_W_sh_rcd, double f_prac_sh, double C_W_sh_rcd_T, double C_W_sh_rcd_conf) {
			return C_W_nd_sh * Q_W_nd_u * eta_W_sh_rcd * f_prac_sh * C_W_sh_rcd_T * C_W_sh_rcd_conf;
		}

		// Formule 13.48a
		internal static double eta_W_sh_rcd(double etaW_sh_rc_j, double N_sh) {
			double etaWshrcd = 0;
			etaWshrcd = etaW_sh_rc_j / N_sh;
			etaWshrcd = 0.4;
			return etaWshrcd;
		}

		// Formule 13.49
		internal static double Q_W_sto_ls_si_mi(double f_gebouw_si_W, double f_sto_bac_acc, double t_mi, double H_sto_ls, double theta_sto_set, double theta_sto_amb, double f_sto_dis_ls, double S_sto_ls_conn) {
			// The connection term is scaled by (f_sto_dis_ls − 1), so it vanishes when that factor
			// is 1. Example: 1 × 1 × 720 / 1000 × (2 × 40 + 0) = 57.6.
			return f_gebouw_si_W * f_sto_bac_acc * t_mi / 1000 *
				(H_sto_ls
				* (theta_sto_set - theta_sto_amb)
				+ (f_sto_dis_ls - 1)
				* S_sto_ls_conn);
		}

		/// <summary>
		/// Overload that takes a ready standby value S_sto_ls in place of H_sto_ls × temperature
		/// difference.
		/// </summary>
		internal static double Q_W_sto_ls_si_mi(double f_gebouw_si_W, double f_sto_bac_acc, double t_mi, double S_sto_ls, double f_sto_dis_ls, double S_sto_ls_conn) {
			return f_gebouw_si_W * f_sto_bac_acc * t_mi / 1000 *
				(S_sto_ls
				+ (f_sto_dis_ls - 1)
				* S_sto_ls_conn);
		}

		// Formule 13.50
		internal static double H_sto_ls(double Q_stb_ls_ref, double theta_sto_set_ref, double theta_amb_ref) {
			// The denominator 12 × 2 × Δθ is passed through Extensions.AfrondenNaarBoven2 before
			// the division. Without rounding, Δθ = 45 would give 1080.
			return 1000 * Q_stb_ls_ref / Extensions.AfrondenNaarBoven2(12 * 2 * (theta_sto_set_ref - theta_amb_ref));
		}

		// Formule 13.54
		internal static double S_sto_ls_conn(double H_sto_ls, double S_sto_ls_labelC) {
			// Takes the larger of H × 45 and the label value. Example: H = 2 gives 90, unless the
			// label value exceeds it. H_sto_ls_tot divides by the same 45.
			return Math.Max(H_sto_ls * 45, S_sto_ls_labelC);
		}

		// Formule 13.65
		internal static double H_stQ_W_sto_ls_rbl_env(double Q_sto_ls_to, double f_sto_rm) { 
			return Q_sto_ls_to * f_sto_rm;
		}

		// Formule 13.66
		internal static double Q_W_sto_aux_rvd_mi(double W_W_aux_sto_mi, double f_rvd_aux) {
			return W_W_aux_sto_mi * f_rvd_aux;
		}

		// Formule 13.67
		internal static double Q_W_sto_aux_rbl_mi(double W_W_aux_sto_mi, double f_sto_rm, double f_rvd_aux) {
			// Scales the auxiliary energy by the room factor and the complement of f_rvd_aux,
			// while Q_W_sto_aux_rvd_mi takes the f_rvd_aux share.
			return W_W_aux_sto_mi * f_sto_rm * (1 - f_rvd_aux);
		}

		// Formule 13.68
		internal static double Q_W_ren_prac_si_soli_mi(double f_gebouw_si_W, double f_prac_sol, double Q_W_ren_si_mi, double f_PVT_th) {
			// The heating counterpart Q_H_ren_prac_si_soli_mi uses the same product.
			return (f_gebouw_si_W * f_prac_sol * Q_W_ren_si_mi) * f_PVT_th;
		}

		// Formule 13.75
		internal static double Q_H_ren_prac_si_soli_mi(double f_gebouw_si_W, double f_prac_sol, double Q_H_ren_si_mi, double f_PVT_th) {
			return (f_gebouw_si_W * f_prac_sol * Q_H_ren_si_mi) * f_PVT_th;
		}

		// Formule 13.79
		internal static double W_W_aux_soli_tot_si_mi(double f_gebouw_si_W, double W_W_aux_sol_mi, double W_H_aux_sol_mi) {
			// Adds the hot-water and heating solar auxiliaries before applying the building share.
			return f_gebouw_si_W * (W_W_aux_sol_mi + W_H_aux_sol_mi);
		}

		// Formule 13.80
		internal static double Q_W_sol_ls_rbl_tot_mi(double f_gebouw_si_W, double Q_W_sol_ls_rbl_mi, double Q_H_sol_ls_rbl_mi) {
			return f_gebouw_si_W * (Q_W_sol_ls_rbl_mi + Q_H_sol_ls_rbl_mi);
		}

		internal static double F13_69() {
			return 0;
		}

		// N2.35
		internal static double eta_loop(double eta_o, double A_sol_mod, double N_col_soli, double a1, double H_s_sto_hx) {
			// Combined with H_s_sto_hx, which is c1 × A × N, the area and count cancel, giving 1 −
			// eta_o × a1 / c1. Example: 0.8 × 4 / 40 gives 0.92.
			return 1 - eta_o * A_sol_mod * N_col_soli * a1 / H_s_sto_hx;
		}

		// Formule 13.86
		internal static double H_s_sto_hx(double c1, double A_sol_mod, double N_col_soli) {
			return c1 * A_sol_mod * N_col_soli;
		}

		internal static double F13_74() {
			return 0;
		}

		// Formule 13.90
		internal static double H_loop_p(double H_loop_p_std, double H_loop_p_area, double A_sol_mod, double N_col_soli) {
			return H_loop_p_std + H_loop_p_area * A_sol_mod * N_col_soli;
		}

		// Formule 13.87
		internal static double P_sol_pmp(double P_sol_pmp_std, double P_sol_pmp_area, double A_sol_mod, double N_col_soli) { 
			// The sum of the fixed and per-area power goes through
			// AfrondenVolgensBijlageJNaarBoven, so callers get that helper's output, not the raw
			// sum.
			return (P_sol_pmp_std + P_sol_pmp_area * A_sol_mod * N_col_soli).AfrondenVolgensBijlageJNaarBoven();
		}

		// Formule 13.93
		internal static double f_W_use_mi(double Q_W_sol_us_mi, double Q_H_sol_us_mi) {
			// Together with f_H_use_mi, the shares add up to 1. Example: 300 / (300 + 100) = 0.75
			// for hot water and 0.25 for heating. If both inputs are zero, the result is NaN.
			return Q_W_sol_us_mi / (Q_W_sol_us_mi + Q_H_sol_us_mi);
		}

		// Formule 13.94
		internal static double A_W_sol_mi(double f_W_use_msi, double A_sol_mod, double N_col_soli) {
			return f_W_use_msi * A_sol_mod * N_col_soli;
		}

		// Formule 13.95
		internal static double V_W_sto_tot(double f_W_use_mi, double V_sto_tot) {
			return f_W_use_mi * V_sto_tot;
		}

		// Formule 13.96
		internal static double V_W_sto_bu(double f_W_use_mi, double V_sto_bu) {
			return f_W_use_mi * V_sto_bu;
		}

		// Formule 13.97
		internal static double H_W_sto_ls(double f_W_use_mi, double H_sto_ls_tot) {
			return f_W_use_mi * H_sto_ls_tot;
		}

		// Formule 13.118
		internal static double H_sto_ls_tot(double S_sto_ls) {
			// Inverse of the × 45 used in S_sto_ls_conn.
			return S_sto_ls / 45;
		}

		// Formule 13.98
		internal static double theta_W_ref_mi(double theta_W_srv, double theta_W_cw_mi, double theta_e_mi) {
			// Example: 60 service, 10 cold water, 5 outdoor gives 11.6 + 70.8 + 38.6 − 6.6 =
			// 114.4.
			return 11.6 + 1.18 * theta_W_srv + 3.86 * theta_W_cw_mi - 1.32 * theta_e_mi;
		}

		// Formule 13.99
		internal static double P_W_sol_pmp(double f_W_use_mi, double P_sol_pmp) {
			return f_W_use_mi * P_sol_pmp;
		}

		// Formule 13.100
		internal static double f_H_use_mi(double Q_H_sol_us_mi, double Q_W_sol_us_mi) {
			return Q_H_sol_us_mi / (Q_W_sol_us_mi + Q_H_sol_us_mi);
		}

		// Formule 13.101
		internal static double A_H_sol_mi(double f_H_us_mi, double A_sol_mod, double N_col_soli) {
			return f_H_us_mi * A_sol_mod * N_col_soli;
		}

		// Formule 13.102
		internal static double V_H_sto_tot(double f_H_use_mi, double V_sto_tot) {
			return f_H_use_mi * V_sto_tot;
		}

		// Formule 13.103
		internal static double V_H_sto_bu(double f_H_use_mi, double V_sto_bu) {
			return f_H_use_mi * V_sto_bu;
		}

		// Formule 13.104
		internal static double H_H_sto_ls(double f_H_use_mi, double H_sto_ls_tot) {
			return f_H_use_mi * H_sto_ls_tot;
		}
			
		// Formule 13.107
		internal static double theta_H_ref(double theta_H_dis_rtn) {
			// Example: a return temperature of 30 gives 77.5.
			return 0.75 * theta_H_dis_rtn + 55.0;
		}

		internal static double P_H_sol_pmp(double f_H_use_mi, double P_sol_pmp) {
			return f_H_use_mi * P_sol_pmp;
		}

		// Formule 13.112
		internal static double f_W_sto_mi(double A_W_sol_mi, double V_W_sto_sol) {
			// Fourth root of area per volume times 75. Example: A = 4, V = 300 gives 1. A volume
			// of zero or below returns 0.
			if (V_W_sto_sol > 0) {
				return Math.Pow(75 * A_W_sol_mi / V_W_sto_sol, 0.25);
			}
			return 0;
		}

		// N2.32
		internal static double V_W_sto_sol(double V_W_sto_tot, double f_aux, TypeOfSolarWaterHeater TypeOfSolarWaterHeater) {
			// Enum values not listed keep the full volume; only the integrated collector-storage
			// type removes the f_aux part.
			double VWstosol = V_W_sto_tot;
			switch (TypeOfSolarWaterHeater) {
				case TypeOfSolarWaterHeater.StorageTank:
					VWstosol = V_W_sto_tot;
					break;
				case TypeOfSolarWaterHeater.VVIntegratedCollectorStorageWaterheater:
					VWstosol = V_W_sto_tot * (1 - f_aux);
					break;
			}
			return VWstosol;
		}
		// N2.33a
		internal static double f_aux(double f_bu, double V_W_sto_bu, double V_W_sto_tot) {
			// An explicit V_W_sto_bu above zero is used as is. Otherwise the volume comes from the
			// total: all of it up to 80, 80 up to 200, then a linear rise from 80 to 120 between
			// 200 and 300, and 120 beyond. Example: a total of 250 gives 80 + 0.5 × 40 = 100, so
			// f_aux = f_bu × 0.4.
			if (V_W_sto_tot > 0) {
				double Vauxratio = V_W_sto_bu;
				if (V_W_sto_bu <= 0) {
					if (V_W_sto_tot <= 80) {
						Vauxratio = V_W_sto_tot;
					} else if (V_W_sto_tot <= 200) {
						Vauxratio = 80;
					} else if (V_W_sto_tot <= 300) {
						Vauxratio = 80 + (1 - (300 - V_W_sto_tot) / 100.0) * 40;
					} else {
						Vauxratio = 120;
					}
				}
				return f_bu * (Vauxratio / V_W_sto_tot);
			}
		  return 0;
		}
		// N2.34
		internal static double Q_W_bu_sto_ls_mi(double H_W_sto_ls, double V_W_sto_tot, double V_W_sto_sol,
			double theta_W_bu_set, double theta_sto_amb_mi, double t_mi) {
			// The loss applies only to the non-solar part of the volume. A total volume of zero or
			// below returns 0.
			if (V_W_sto_tot > 0) {
				return H_W_sto_ls * ((V_W_sto_tot - V_W_sto_sol) / V_W_sto_tot) *
					(theta_W_bu_set - theta_sto_amb_mi) * (t_mi / 1000);
			}
			return 0;
		}

		// 13.137
		internal static double Q_W_sol_ls_us_mi(double Q_W_sol_us_mi, double f_gebouw_si_W, double Q_W_bu_sto_ls_mi) {
			// Converts the building-share demand back to the full system before adding the backup
			// storage loss.
			return Q_W_sol_us_mi / f_gebouw_si_W + Q_W_bu_sto_ls_mi;
		}

		// 13.138
		internal static double X_W_mi(double A_W_sol_mi, double H_W_loop, double eta_loop,
			double theta_W_ref_mi, double theta_e_mi, double f_W_sto_mi, 
			double t_mi, double Q_W_sol_ls_us_mi) {
			// Dimensionless ratio clamped to 0–18. A non-positive reference energy returns 0
			// rather than dividing.
			if (Q_W_sol_ls_us_mi > 0) {
				double Xwmi = A_W_sol_mi * H_W_loop * eta_loop * (theta_W_ref_mi - theta_e_mi) 
					* f_W_sto_mi * t_mi / (Q_W_sol_ls_us_mi * 1000);
				return Math.Min(18, Math.Max(0, Xwmi));
			}
			return 0;
		}

		// 13.139
		internal static double H_W_loop(double a1, double a2, double H_loop_p, double A_W_sol_mi) {
			if (A_W_sol_mi > 0) {
				return (a1 + a2 * 40 + H_loop_p / A_W_sol_mi);
			}
			return 0;
		}

		// 13.140
		internal static double Y_W_mi(double A_W_sol_mi, double K_hem, double eta_o,
			double eta_loop, double I_sol_mi, double F_sh_ob_mi, double t_mi, double Q_W_sol_ls_us_mi) {
			// Clamped only from below; no upper limit applies here.
			if (Q_W_sol_ls_us_mi > 0) {
				double Ywmi = A_W_sol_mi * K_hem * eta_o * eta_loop * I_sol_mi * 
					F_sh_ob_mi * t_mi / (Q_W_sol_ls_us_mi * 1000);
				return Math.Max (0, Ywmi);
			}
			return 0;
		}

		// 13.141
		internal static double Q_W_sol_tmp_mi(double f_app, double a, double X_mi, double b, 
			double c, double d, double Y_mi, double e, double f, double Q_W_sol_ls_us_mi) {
			// Cubic polynomial in X and Y. The argument order (a, X, b, c, d, Y, …) differs from
			// Q_H_sol_tmp_mi, which takes X and Y first, so positional calls must be checked per
			// variant.
			double Qwsoltmpmi = f_app * (a * Y_mi + b * X_mi + c * Math.Pow(Y_mi, 2) + d * Math.Pow(X_mi, 2) + 
			  e * Math.Pow(Y_mi, 3) + f * Math.Pow(X_mi, 3)) * Q_W_sol_ls_us_mi;
		  return Math.Max (0, Qwsoltmpmi);
		}

		// 13.142
		internal static double f_W_tmp_mi(double Q_W_sol_tmp_mi, double Q_W_sol_ls_us_mi) {
			if (Q_W_sol_ls_us_mi > 0) {
			  // Capped at 1, so solar coverage never exceeds the reference energy.
			  return Math.Min (1, Q_W_sol_tmp_mi / Q_W_sol_ls_us_mi);
			}
			return 0;
		}

		// 13.143
		internal static double Q_W_sol_sto_ls_mi(double H_W_sto_ls, double V_W_sto_sol, double V_W_sto_tot,
			double theta_W_low, double theta_W_high, double f_W_tmp_mi, double theta_sto_amb_mi, double t_mi) {
			// The tank temperature is interpolated between low and high by f_W_tmp_mi, then
			// multiplied by f_W_tmp_mi again. This method divides by V_W_sto_tot directly, so
			// callers pass a positive total. Example: f = 0.5, low 20, high 60, ambient 15 gives a
			// difference of 25.
			double Qwsolstolsmi = H_W_sto_ls * V_W_sto_sol / V_W_sto_tot
				* (theta_W_low + (theta_W_high - theta_W_low) * f_W_tmp_mi - theta_sto_amb_mi)
				* f_W_tmp_mi * t_mi / 1000;
			return Math.Max (0, Qwsolstolsmi);
		}

		// 13.144
		internal static double Q_W_sol_out_mi(double Q_W_sol_tmp_mi, double Q_W_sol_sto_ls_mi) {
			return Math.Max (0, Q_W_sol_tmp_mi - Q_W_sol_sto_ls_mi);
		}

		// 13.145
		internal static double Q_W_ren_si_mi(double Q_W_sol_out_mi) {
			// The result is whatever AfrondenVolgensBijlageJNaarOnder returns for the solar
			// output.
			return Q_W_sol_out_mi.AfrondenVolgensBijlageJNaarOnder();
		}

		// 13.146
		internal static double Q_W_bu_out_mi(double Q_W_sol_us_mi, double f_gebouw_si_W, double Q_W_sol_out_mi, double Q_W_bu_sto_ls_mi) {
			// Unlike Q_H_bu_out_mi, this has no clamp at zero, so a solar output above demand
			// gives a negative backup output.
			return Q_W_sol_us_mi / f_gebouw_si_W - Q_W_sol_out_mi + Q_W_bu_sto_ls_mi;
		}

		// 13.147
		internal static double Q_W_bu_dis_ls_mi(double f_bu_ins, double Q_W_bu_out_mi) {
			return f_bu_ins * Q_W_bu_out_mi;
		}

		// 13.148
		internal static double Q_W_sol_ls_rbl_mi_1(double f_rbl, double Q_W_sol_sto_ls_mi, double Q_W_bu_sto_ls_mi, double Q_W_bu_dis_ls_mi) {
			return f_rbl * (Q_W_sol_sto_ls_mi + Q_W_bu_sto_ls_mi + Q_W_bu_dis_ls_mi);
		}

		// 13.149
		internal static double W_W_aux_sol_mi_1(double P_W_sol_pmp, double t_W_aux_mi) {
			return P_W_sol_pmp * t_W_aux_mi / 1000; // only apply correct rounding on a higher level (E_W* * d)
		}

		// 13.150
		internal static double t_W_aux_mi(double[] I_sol, double I_sol_mi, double t_W_aux) {
			// Distributes the annual hours by this period's share of the summed irradiance.
			// Example: 100 / 1000 × 1500 = 150. An empty array or a non-positive sum returns 0.
			double I_sol_sum = I_sol.Sum ();
			if (I_sol_sum > 0) {
			  return (I_sol_mi / I_sol_sum) * t_W_aux;
			}
			return 0;
		}

		// 13.151
		internal static double f_H_sto_mi(double A_H_sol_mi, double V_H_sto_sol) {
			if (V_H_sto_sol > 0) {
				return Math.Pow(75 * A_H_sol_mi / V_H_sto_sol, 0.25);
			}
			return 0;
		}

		// 13.153
		internal static double V_H_sto_sol(double V_H_sto_tot, double f_aux, TypeOfSolarWaterHeater TypeOfSolarWaterHeater) {
			double VHstosol = V_H_sto_tot;
			switch (TypeOfSolarWaterHeater) {
				case TypeOfSolarWaterHeater.StorageTank:
					VHstosol = V_H_sto_tot;
					break;
				case TypeOfSolarWaterHeater.VVIntegratedCollectorStorageWaterheater:
					VHstosol = V_H_sto_tot * (1 - f_aux);
					break;
			}
			return VHstosol;
		}

		// 13.154
		internal static double Q_H_bu_sto_ls_mi(double H_H_sto_ls, double V_H_sto_tot, double V_H_sto_sol,
			double theta_H_bu_set, double theta_sto_amb_mi, double t_mi) {
			// Returns 0 when the volume is not positive or when the set and ambient temperatures
			// are equal.
			if (V_H_sto_tot > 0 && theta_H_bu_set != theta_sto_amb_mi) {
				return H_H_sto_ls * ((V_H_sto_tot - V_H_sto_sol) / V_H_sto_tot) *
					(theta_H_bu_set - theta_sto_amb_mi) * (t_mi / 1000);
			}
			return 0;
		}


		// 13.156
		internal static double Q_H_sol_ls_us_mi(double Q_H_sol_us_mi, double f_gebouw_si_H, double Q_H_bu_sto_ls_mi) {
			return Q_H_sol_us_mi / f_gebouw_si_H + Q_H_bu_sto_ls_mi;
		}

		// 13.157
		internal static double X_H_mi(double A_H_sol_mi, double H_H_loop, double eta_loop,
			double theta_H_ref_mi, double theta_e_mi, double f_H_sto_mi, 
			double t_mi, double Q_H_sol_ls_us_mi) {
			if (Q_H_sol_ls_us_mi > 0) {
				double Xhmi = A_H_sol_mi * H_H_loop * eta_loop * (theta_H_ref_mi - theta_e_mi) 
					* f_H_sto_mi * t_mi / (Q_H_sol_ls_us_mi * 1000);
				return Math.Min (18, Math.Max (0, Xhmi));
			}
			return 0;
		}

		// 13.158
		internal static double H_H_loop(double a1, double a2, double H_loop_p, double A_H_sol_mi) {
			if (A_H_sol_mi > 0) {
				return a1 + a2 * 40 + H_loop_p / A_H_sol_mi;
			}
			return 0;
		}

		// 13.159
		internal static double Y_H_mi(double A_W_sol_mi, double K_hem, double eta_o,
			double eta_loop, double I_sol_mi, double F_sh_ob_mi, double t_mi, double Q_H_sol_ls_us_mi) {
			if (Q_H_sol_ls_us_mi > 0) {
				double Yhmi = A_W_sol_mi * K_hem * eta_o * eta_loop * I_sol_mi *
					F_sh_ob_mi * t_mi / (Q_H_sol_ls_us_mi * 1000);
				return Math.Max (0, Yhmi);
			}
			return 0;
		}

		// 13.160
		internal static double Q_H_sol_tmp_mi(double f_app, double X_mi,double Y_mi,  
			double a, double b, double c, double d, double e, double f, double Q_H_sol_ls_us_mi) {
			double Qhsoltmpmi = f_app * (a * Y_mi + b * X_mi + c * Math.Pow(Y_mi, 2) + 
				d * Math.Pow(X_mi, 2) +  e * Math.Pow(Y_mi, 3) + f * Math.Pow(X_mi, 3)) 
				* Q_H_sol_ls_us_mi;
			return Math.Max (0, Qhsoltmpmi);
		}

		// 13.161
		internal static double f_H_tmp_mi(double Q_H_sol_tmp_mi, double Q_H_sol_ls_us_mi) {
			if (Q_H_sol_ls_us_mi > 0) {
				return Math.Min (1, Q_H_sol_tmp_mi / Q_H_sol_ls_us_mi);
			}
			return 0;
		}

		// 13.162
		internal static double Q_H_sol_sto_ls_mi(double H_H_sto_ls, double V_x_sto_sol, double V_X_sto_tot, 
			double theta_H_low, double theta_H_hight, double f_H_tmp_mi, double theta_sto_amb_mi, double t_mi) {
			// Same interpolated tank temperature as the hot-water version, with the result clamped
			// at zero.
			double Qhsolstolsmi = H_H_sto_ls *  (V_x_sto_sol / V_X_sto_tot) 
				* (theta_H_low + (theta_H_hight - theta_H_low) * f_H_tmp_mi - theta_sto_amb_mi)
				* f_H_tmp_mi * (t_mi / 1000);
			return Math.Max (0, Qhsolstolsmi);
		}

		// 13.163
		internal static double Q_H_sol_out_mi(double Q_H_sol_tmp_mi, double Q_H_sol_sto_ls_mi) {
			return Math.Max (0, Q_H_sol_tmp_mi - Q_H_sol_sto_ls_mi);
		}

		// 13.164
		internal static double Q_H_ren_si_mi(double Q_H_sol_out_mi) {
			return Q_H_sol_out_mi.AfrondenVolgensBijlageJNaarOnder();
		}

		// 13.170
		internal static double Q_H_bu_out_mi(double Q_H_sol_us_mi, double f_gebouw, double Q_H_sol_out_mi, double Q_H_bu_sto_ls_mi) {
			// Clamped at zero, which the hot-water Q_W_bu_out_mi does not do.
			return Math.Max (0, Q_H_sol_us_mi / f_gebouw - Q_H_sol_out_mi + Q_H_bu_sto_ls_mi);
		}

		// 13.171
		internal static double Q_H_bu_dis_ls_mi(double f_bu_ins, double Q_H_bu_out_mi) {
			return f_bu_ins * Q_H_bu_out_mi;
		}

		// 13.172
		internal static double Q_H_sol_ls_rbl_mi(double f_rbl, double Q_H_sol_sto_ls_mi, double Q_H_bu_sto_ls_mi, double Q_H_bu_dis_ls_mi) {
			return f_rbl * (Q_H_sol_sto_ls_mi + Q_H_bu_sto_ls_mi + Q_H_bu_dis_ls_mi);
		}

		// 13.173
		internal static double W_H_aux_sol_mi(double P_H_sol_pmp, double t_H_aux_mi) {
			return P_H_sol_pmp * t_H_aux_mi / 1000;
		}

		// 13.175
		internal static double t_H_aux_mi(double[] I_sol, double I_sol_mi, double t_H_aux) {
			double I_sol_sum = I_sol.Sum ();
			if (I_sol_sum > 0) {
				return (I_sol_mi / I_sol_sum) * t_H_aux;
			}
			return 0;
		}

		// 13.176
		internal static double f_dis_mi(double I_sol_mi, double F_sh_ob_mi, double t_mi, 
			double I_sol_s45_an, double t_an) {
			return I_sol_mi * F_sh_ob_mi * t_mi / I_sol_s45_an * t_an;
		}

		// 13.177
		internal static double Q_W_sol_us_sol_mi(double Q_W_sol_us_mi, double N_soli) {
			// Divides by the number of systems; zero gives Infinity.
			return Q_W_sol_us_mi / N_soli;
		}

		//13.178a
		internal static double Q_W_bu_out_mi(double Q_W_sol_us_soli_mi, double Q_W_ren_mi) {
			// Two-argument overload; the four-argument Q_W_bu_out_mi above is a different formula.
			return Q_W_sol_us_soli_mi - Q_W_ren_mi;
		}

		//13.178b
		internal static double Q_W_ren_si_mi(double f_dis_mi, double Q_W_sol_out_an) {
			// Two-argument overload spreads an annual output by f_dis_mi. The three-argument one
			// below derives it from demand minus the spread annual backup output.
			return f_dis_mi * Q_W_sol_out_an;
		}

		//13.178c
		internal static double Q_W_ren_si_mi(double Q_W_sol_us_soli_mi, double f_dis_mi, double Q_W_bu_out_an) {
			return Q_W_sol_us_soli_mi - f_dis_mi * Q_W_bu_out_an;
		}

		//13.179
		internal static double W_W_aux_sol_mi_2(double f_dis_mi, double W_W_sol_aux_an) {
			return f_dis_mi * W_W_sol_aux_an;
		}

		// 13.180
		internal static double f_sol(double Q_W_sol_us_soli, double Q_W_bu_out) {
			// Example: (1000 − 300) / 1000 = 0.7. A zero solar demand gives NaN or Infinity.
			return (Q_W_sol_us_soli - Q_W_bu_out) / Q_W_sol_us_soli;
		}

		// 13.181
		internal static double Q_W_sol_sto_ls_mi(double theta_W_h_W, double theta_sto_amb_mi, 
			double Q_W_sol_us_soli_mi, double t_mi, double f_sol) {
			// Example: temperatures 60 and 20, demand per hour 1 gives 40 × (0.37 + 2.06) = 97.2,
			// then × f_sol × t_mi / 1000.
			return (theta_W_h_W - theta_sto_amb_mi) * 
				(0.37 + 2.06 * Math.Pow((Q_W_sol_us_soli_mi / t_mi), 0.4)) 
				* f_sol * t_mi / 1000;
		}

		// 13.182
		internal static double Q_W_bu_sto_ls_mi(double theta_W_hw, double theta_sto_amb, double Q_W_sol_us_soli_mi, double t_mi) {
			// Same expression as the solar storage loss, without the f_sol factor.
			return (theta_W_hw - theta_sto_amb) * (0.37 + 2.06 
				* Math.Pow((Q_W_sol_us_soli_mi / t_mi), 0.4)) * t_mi / 1000;
		}

		// 13.183
		internal static double Q_W_sol_ls_rbl_mi_2(double f_rbl, double Q_W_sol_sto_ls_mi, double Q_W_bu_sto_ls_mi, double Q_W_bu_dis_ls_mi) {
			return f_rbl * (Q_W_sol_sto_ls_mi + Q_W_bu_sto_ls_mi + Q_W_bu_dis_ls_mi);
		}

		// 13.184
		internal static double Q_W_gen_gi_Pout_max_mi(double f_gebouw_si_W, double f_func, double P_nom, double t_mi) {
			return f_gebouw_si_W * f_func * P_nom * t_mi;
		}

		/// <summary>
		/// Single-argument overload that passes the demand through unchanged as the maximum.
		/// </summary>
		internal static double Q_W_gen_gi_Pout_max_mi(double Q_W_dis_nren_si_mi) {
			return Q_W_dis_nren_si_mi;
		}

		// 13.185
		internal static double Q_W_V_hp_out_nev_mi(double P_W_hp, double[] q_V_ODA_req_zi_mi, double COP_W, double t_mi, double f_v, double f_delta_eta_ETA) {
			// The required outdoor-air flows are summed first; an empty array makes the result 0.
			return P_W_hp * q_V_ODA_req_zi_mi.Sum () * COP_W * t_mi * f_delta_eta_ETA * f_v;
		}

		// 13.186
		internal static double Q_W_gi_rest_si_mi(double Q_W_dis_nren_si_mi, double Q_W_gen_di_out_mi) {
			// Plain difference; it can go negative when the generator output exceeds the demand.
			return Q_W_dis_nren_si_mi - Q_W_gen_di_out_mi;
		}

		// 13.187
		internal static double Q_W_gen_gi_out_max_mi(double Q_W_V_hp_out_nev_mi, double Q_W_gen_gi_Pout_max_mi, double f_combi_mi) {
			// The tighter of the two limits is reduced by the combi share. Example: min(500, 400)
			// × (1 − 0.25) = 300. The overloads below use only the power limit.
			return Math.Min (Q_W_V_hp_out_nev_mi, Q_W_gen_gi_Pout_max_mi) * (1 - f_combi_mi);
		}

		// 13.188
		internal static double Q_W_gen_gi_out_max_mi(double Q_W_gen_gi_Pout_max_mi, double f_combi_mi) {
			return Q_W_gen_gi_Pout_max_mi * (1 - f_combi_mi);
		}

		internal static double Q_W_gen_gi_out_max_mi(double Q_W_gen_gi_Pout_max_mi) {
			return Q_W_gen_gi_Pout_max_mi;
		}

		// 13.189
		internal static double Q_W_gen_gi_out_mi_1(double Q_W_rest_si_mi, double Q_W_gen_gi_out_max_mi) {
			// The generator delivers no more than the remaining demand and no more than its
			// capacity.
			return Math.Min (Q_W_rest_si_mi, Q_W_gen_gi_out_max_mi);
		}

		// 13.190
		internal static double Q_W_gen_gi_out_mi_2(double F_W_gen_gi, double Q_W_dis_nren_si_mi) {
			return F_W_gen_gi * Q_W_dis_nren_si_mi;
		}

		// 13.191
		internal static double Q_V_max_hp_mi(double Q_W_gen_gi_Pout_max_mi, double P_W_hp, double COP_W, double t_mi, double f_delta_g, double ETA, double f_V) {
			// Evaluated as ((Q / P) × COP × t × f_delta_g) − ETA × f_V.
			return Q_W_gen_gi_Pout_max_mi / P_W_hp * COP_W * t_mi * f_delta_g - ETA * f_V;
		}

		// 13.192
		internal static double q_ve_hp_W_zi_mi(double A_g_zi, double Sum_A_g_zi, double qV_ODA_req_zi_mi) {
			if (Sum_A_g_zi > 0) {
				// Takes the largest of an area-share flow (44 × share) and a per-area flow (0.44 ×
				// area), times 3.6, and the required flow. Example: area 100 of 200 gives max(22,
				// 44) × 3.6 = 158.4. A non-positive total falls back to the required flow.
				return Math.Max (Math.Max (44 * (A_g_zi/Sum_A_g_zi), A_g_zi * 0.44) * 3.6, qV_ODA_req_zi_mi);
			}
			return qV_ODA_req_zi_mi;
		}

		// 13.193
		internal static double q_ve_hp_W_zi_mi(double q_V_hp_W, double A_g_zi, double Sum_A_g_zi, double qV_ODA_req_zi_mi) {
	      if (Sum_A_g_zi > 0) {
			    // Same fallback, but with the given heat-pump flow split by area share.
			    return  Math.Max (q_V_hp_W *  (A_g_zi / Sum_A_g_zi), qV_ODA_req_zi_mi);
			  }
			  return qV_ODA_req_zi_mi;
		}

		// 13.194
		internal static double f_W_t_hp_on_mi(double Q_W_gen_gi_out_mi, double Q_W_gen_gi_Pout_max_mi) {
			// Share of the maximum output actually used; a non-positive maximum returns 0.
			if (Q_W_gen_gi_Pout_max_mi > 0) {
			  return Q_W_gen_gi_out_mi / Q_W_gen_gi_Pout_max_mi;
			}
			return 0;
		}

		// 13.195
		internal static double F_W_gen_gi_mi(double Q_W_gen_gi_out_mi, double Q_W_dis_nren_si_mi) {
			// Share of the non-renewable demand met by this generator; zero demand returns 0.
			if (Q_W_dis_nren_si_mi > 0) {
			  return Q_W_gen_gi_out_mi/Q_W_dis_nren_si_mi;
		}
			return 0;
		}

		// 13.196
		internal static double t_W_use_gi_mi(double Q_W_gen_gi_out_mi, double P_nom_gi, double f_gebouw_si_W) {
			// Full-load hours; the guard also returns 0 when the power or building share is
			// negative.
			if (P_nom_gi * f_gebouw_si_W > 0) {
			  return (Q_W_gen_gi_out_mi / (P_nom_gi * f_gebouw_si_W));
			}
			return 0;
		}

		internal static double eta_W_gen_prac_si_gi_mi(double f_prac_gi, double eta_W_gen_gi) {
		  return f_prac_gi * eta_W_gen_gi;
		}

		// 13.198
		internal static double Q_gas_w(double Q_gas_s, double P_s, double eta100) {
			return Q_gas_s - 16.335 * P_s / eta100;
		}

		// 13.199
		internal static double E_W_gen_in_test_i(double f_HS_HI, double Q_gas_p_i) {
			return f_HS_HI * Q_gas_p_i;
		}

		// NTA bug! SCF formule 13.201
		internal static double Q_elec_SCF_i(double Q_elec_i, double SCF_gi, double smart) {
			return Q_elec_i * (1 - SCF_gi * smart);
		}

		// NTA bug! Q_elec_PFC is vervangen door Q_elec_SCF en Q_elec_i voor de werkzame elektriciteitsvraag
		//(formule 13.200), daarna is de "1-Q_elec_PCF" gewijzigd in "1-SCF_gi" (formule 13.201)
		// Q_elec_SCF is equal to E_W_gen_in_test_i(1 or 2)
		internal static double E_W_gen_in_test_i(double Q_elec_SCF, double T_set_test_i, double t_set_design) {
			// Corrects for setpoint. Example: a test at 50 and a design at 60 gives 1.1 / 0.9 ≈
			// 1.222 times Q_elec_SCF.
			return Q_elec_SCF * (1 + (55 - T_set_test_i) * 0.02) / (1 + (55 - t_set_design) * 0.02);
		}

		// For design only
		// 13.202
		internal static double E_W_gen_gi_in_d(double E_W_gen_in_test_i1, double E_W_gen_in_test_i2, double Q_W_b_d, 
			double Q_W_test_i1, double Q_W_test_i2, double E_W_gen_in_PFHRD) {
			// Linear interpolation between the two test points at the daily load, then minus the
			// PFHRD energy. Example: (5, 10) and (15, 20) at 10 gives 15. Equal test loads divide
			// by zero.
			return E_W_gen_in_test_i1 + (E_W_gen_in_test_i2 - E_W_gen_in_test_i1) 
				* (Q_W_b_d - Q_W_test_i1) / (Q_W_test_i2 - Q_W_test_i1) - E_W_gen_in_PFHRD;
		}

		// 13.202a
		internal static double E_W_gen_gi_in_test_i(double f_Hs_Hi, double Q_gas_p_i) {
			// Two-argument overload that matches the E_W_gen_in_test_i form.
			return f_Hs_Hi * Q_gas_p_i;
		}

		// 13.202b
		internal static double E_W_gen_gi_in_test_i(double Q_elec_i, double SCF_gi, double smart) {
			// Three-argument overload that matches Q_elec_SCF_i.
			return Q_elec_i * (1 - SCF_gi * smart);
		}

		// 13.203 - Methode B not supported
		internal static double E_W_gen_gi_in_PFHRD() {
			return 0;
		}

		// 13.204 - Methode B not supported
		internal static double f_PFHRD(double Q_gas_indirect, double Q_gas_CH_test) {
			return Q_gas_indirect / Q_gas_CH_test;
		}

		// 13.205
		internal static double Q_W_b_d(double Q_W_gen_gi_out_mi) {
			// Turns the output into a per-day value by dividing by 365.
			return Q_W_gen_gi_out_mi / 365;
		}

		// 13.206
		internal static double eta_W_gen_gi(double Q_W_b_d, double E_W_gen_gi_in_d) {
			return Q_W_b_d / E_W_gen_gi_in_d;
		}

		// 13.207
		internal static double W_W_gen_d(double W_W_gen_test_i1, double W_W_gen_test_i2, double Q_W_b_d, double Q_W_test_i1, double Q_W_test_i2) {
			// The same interpolation as E_W_gen_gi_in_d, applied to auxiliary energy and without a
			// subtraction.
			return W_W_gen_test_i1 + ((W_W_gen_test_i2 - W_W_gen_test_i1)*(Q_W_b_d - Q_W_test_i1)/(Q_W_test_i2 - Q_W_test_i1));
		}

		// 13.208
		internal static double W_W_aux_gen_gi_mi_1(double W_W_gen_d, double t_mi, double t_an) {
			// Daily value × 365, then the period's share t_mi / t_an.
			return W_W_gen_d * 365 * t_mi / t_an;
		}

		// 13.208a
		internal static double Q_W_gen_ls_rbl_zi_gi_mi(double Q_W_test_i1, double E_W_gen_in_test_i1, double E_W_gen_in_test_i2, double Q_W_test_i2, double t_mi, double t_an, double A_g_zi_si, double A_g_si_W) {
			// E2 − slope × Q2 is the line's intercept through both test points. Example: points
			// (5, 10) and (15, 20) give slope 1 and intercept 5, so 5 / 10 × 5 = 2.5 per day,
			// before the 365, period share and area share.
			return Q_W_test_i1 / E_W_gen_in_test_i1 * (E_W_gen_in_test_i2 - (E_W_gen_in_test_i2-E_W_gen_in_test_i1)/(Q_W_test_i2-Q_W_test_i1) * Q_W_test_i2)
				* 365 * t_mi / t_an * A_g_zi_si / A_g_si_W;
		}

		internal static double E_W_gen_in_prac_BWP_hj_mi(double E_W_gen_in_hj_mi) {
			return E_W_gen_in_hj_mi;
		}

		/// <summary>
		/// A non-positive C_W_gen returns 0 rather than dividing.
		/// </summary>
		internal static double E_W_gen_in_proc_BWP_hj_mi(double Q_W_gen_gi_out_mi, double C_W_gen) {
			if (C_W_gen > 0) {
				return Q_W_gen_gi_out_mi / C_W_gen;
			}
			return 0;
		}

		// 13.209
		internal static double W_W_aux_gen_gi_mi_2(double Q_W_gen_gi_out_mi, double COP_wCOP_W_BWP, double f_prac_gi) {
			return Q_W_gen_gi_out_mi / (COP_wCOP_W_BWP * f_prac_gi);
		}

		// 13.210
		internal static double Q_W_bwp_ls_tot_mi(double Q_W_hp_ls_mi) {
			// Divides by Constants.Conversion_kWh; the multiplying counterpart appears in
			// Q_W_hp_mi and Q_C_gen_BWP_in.
			return Q_W_hp_ls_mi / Constants.Conversion_kWh;
		}

		/// <summary>
		/// A non-positive input energy returns 0.
		/// </summary>
		internal static double eta_W_gen_gi_mi(double Q_W_gi_mi, double E_W_gi_mi) {
			if (E_W_gi_mi > 0) {
				return Q_W_gi_mi / E_W_gi_mi;
			} else {
				return 0;
			}
		}

		// 13.211
		internal static double Q_gen_ls_tot_mi(double Q_W_gen_ls_mi, double Q_W_S_ls_mi) {
			return Q_W_gen_ls_mi + Q_W_S_ls_mi;
		}

		// 13.212
		internal static double Q_W_S_ls_mi(double f_gebouw_si_W, double theta_W_c_mn, double thetaW_amb_zi_mi, double t_mi, double q_B_S) {
			// Example: 55 + 5 − 20 = 40, giving 40 / 45 × t_mi / 24 × q_B_S.
			return f_gebouw_si_W * (theta_W_c_mn + 5 - thetaW_amb_zi_mi) / 45 * ((t_mi / 24)) * q_B_S;
		}

		// 13.213
		internal static double q_B_S_1(double V) {
			return 2 + 0.033 * Math.Pow(V, 1.1);
		}

		// 13.214
		internal static double q_B_S_2(double V) {
			// Differs from q_B_S_1 only in the constant term: 2.8 instead of 2.
			return 2.8 + 0.033 * Math.Pow(V, 1.1);
		}

		// 13.215
		internal static double V_S() {
			return 0;
		}

		// 13.216
		internal static double f_N(double N_woon_si_zi) {
			return 0;
		}

		// 13.217
		internal static double f_N(double t_W_use_day, double eta_Sp) {
			// Evaluated as (1 / t_W_use_day) × eta_Sp, which is eta_Sp / t_W_use_day.
			return 1 / t_W_use_day * eta_Sp;
		}

		// 13.217a
		internal static double Q_W_gen_ls_mi(double P_W_gen_100p, double t_mi) {
			return P_W_gen_100p * t_mi;
		}

		// 13.218
		internal static double P_W_gen_100p(double Q_W_gen_gi_out_mi, double t_mi) {
			return 0.3214285714285716 * Q_W_gen_gi_out_mi / t_mi;
		}

		// 13.219
		internal static double eta_W_V_hp_in_mi() {
			return 0;
		}

		// 13.222
		internal static double Q_W_gen_ls_rbl_zi_gi_mi(double Q_W_gen_gi_out_mi, double eta_W_gen_gi, double A_g_zi_si, double A_g_si_W) {
			// The loss is input minus output. Example: 900 / 0.9 − 900 = 100, then scaled by the
			// zone's area share.
			return (Q_W_gen_gi_out_mi / eta_W_gen_gi - Q_W_gen_gi_out_mi) * A_g_zi_si / A_g_si_W;
		}

		// 13.225
		internal static double eta_W_gen_gpref(double C_W_gen, double eta_W_gen_ki) {
			return C_W_gen * eta_W_gen_ki;
		}

		// 13.226
		internal static double W_W_aux_gen_gi_mi(double PW_aux_gen_e, double t_mi, double f_gebouw_si_W, double PW_aux_gen_v_spec, double PW_aux_gen_hs_spec, 
			double PW_aux_gen_sp_spec, double Q_W_dis_nren_si_mi, double F_W_gen_gi) {
			// The fixed power runs over the period and building share; the specific powers scale
			// with the delivered demand and a 1.1 factor. Everything is divided by 1000 at the
			// end.
			return ((PW_aux_gen_e * t_mi * f_gebouw_si_W) + (PW_aux_gen_v_spec + PW_aux_gen_hs_spec + 
			  PW_aux_gen_sp_spec) * Q_W_dis_nren_si_mi * F_W_gen_gi * 1.1) / 1000;
		}

		// 13.227
		internal static double eta_W_gen_gi_mi(double Q_W_gen_gi_out_mi, double f_gebouw_si_W, double E_W_gen_gi_in_mi) {
			return Q_W_gen_gi_out_mi / (f_gebouw_si_W * E_W_gen_gi_in_mi);
		}

		// 13.229
		internal static double t_W_op_gi_mi(double Q_W_gen_gi_out_mi, double f_gebouw_si_W, double P_th_chp_100_sup_100, double f_func, double t_mi) { 
			// Operating hours are capped at f_func × t_mi.
			return Math.Min(Q_W_gen_gi_out_mi / (f_gebouw_si_W * P_th_chp_100_sup_100), f_func * t_mi);
		}

		// 13.230
		internal static double E_W_si_gi_ci_mi2(double E_H_gen_in_si_gi_ci_mi, double E_W_gen_in_conv_hj_mi, double Q_H_nod_in_mi) {
			// Splits the heating generator input by the hot-water share of the combined conversion
			// demand.
			return E_H_gen_in_si_gi_ci_mi * (E_W_gen_in_conv_hj_mi / (E_W_gen_in_conv_hj_mi + Q_H_nod_in_mi));
		}

		// 13.231
		internal static double E_W_gen_in_conv_hj_mi(double Q_W_gen_gi_out_mi, double Q_W_dis_conv_ls_mi) {
			return Q_W_gen_gi_out_mi + Q_W_dis_conv_ls_mi;
		}

		// 13.123
		internal static double t_W_circ_mi(TypeOfCirculationSystem TypeOfCirculationSystem, double mi, double t_mi) {
			double twcircmi = 0;
			// Enum values not listed return 0. For night circulation, mi values 0, 1 and 11 get no
			// hours, 2, 3, 9 and 10 get 60 % of t_mi, and all others get the full t_mi.
			switch (TypeOfCirculationSystem) {
				case TypeOfCirculationSystem.NoCirculation:
					twcircmi = 0;
					break;
				case TypeOfCirculationSystem.ContinuousCirculation:
					twcircmi = t_mi;
					break;
				case TypeOfCirculationSystem.NightCirculation:
					if (mi == 0 || mi == 1 || mi == 11) {
						twcircmi = 0;
					} else if (mi == 2 || mi == 3 || mi == 9 || mi == 10) {
						twcircmi = t_mi * 0.6;
					} else {
						twcircmi = t_mi;
					}
					break;
			}
			return twcircmi;
		}

		// N.2.40
		internal static double c_ls_kb(InsulatedValvesBrackets InsulatedValvesBrackets) {
			// Any value other than Insulated takes the higher coefficient.
			switch (InsulatedValvesBrackets) {
				case InsulatedValvesBrackets.Insulated:
						return 0.03;
				default:
						return 0.15;
			}
		}

		internal static double EEI(double P_W_hydr_dis) {
			// Uses the same 2.5 threshold that f_W_e_si uses to choose its formula.
			if (P_W_hydr_dis >= 2.5) {
				return 0.25;
			}
			return 0.23;
		}

		internal static double f_W_dis_rbl(double ShareOfLengthOfPipesInUnheatedRooms) {
			// Any positive share, however small, sets the factor to 0.85.
			double fWdisrbl = 1;
			if (ShareOfLengthOfPipesInUnheatedRooms > 0) {
				fWdisrbl = 0.85;
			}
			return fWdisrbl;
		}

		internal static double theta_sto_set(HotWaterSystem hotwaterSystem, bool HotOrBoilingWaterTapPresent) {
			double thetaMstoset = 0;
			// A hot or boiling water tap fixes 90 without reading hotwaterSystem. Only the other
			// branch dereferences its DistributionSystem, raising 60 to 65 for night circulation.
			if (HotOrBoilingWaterTapPresent) {
				thetaMstoset = 90;
			} else {
				thetaMstoset = 60;
				if (hotwaterSystem.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.NightCirculation) {
					thetaMstoset = 65;
				}
			}
			return thetaMstoset;
		}

		// N2.31
		internal static double t_W_aux(TypeOfSolarWaterHeaterSystem TypeOfSolarWaterHeaterSystem) {
			// Values not listed fall through to 0.
			switch (TypeOfSolarWaterHeaterSystem) {
				case TypeOfSolarWaterHeaterSystem.WaterSystem:
					return 0;
				case TypeOfSolarWaterHeaterSystem.WaterSystemWithBuildingStorageTank:
					return 1500;
				case TypeOfSolarWaterHeaterSystem.WaterSystemWithFrostProtection:
					return 2000;
			}
			return 0;
		}

		internal static double ThermalEfficiency(OrientationShowerHeatRecoveryUnit OrientationShowerHeatRecoveryUnit) {
			// Any orientation other than Vertical gets the lower efficiency.
			switch (OrientationShowerHeatRecoveryUnit) {
				case OrientationShowerHeatRecoveryUnit.Vertical:
					return 0.4;
				default:
					return 0.2;
			}
		}

		internal static double theta_W_mean(TypeOfCirculationSystem TypeOfCirculationSystem) {
			// Every circulation type except continuous gets the higher mean temperature.
			double thetaWmean = 67.5;
			if (TypeOfCirculationSystem == TypeOfCirculationSystem.ContinuousCirculation) {
				thetaWmean = 62.5;
			}
			return thetaWmean;
		}

		//13.224 or 13.226
		internal static double W_W_aux_gen_BWP_mi(double Q_W_gen_gi_out_mi, double COP_W_hp_mi) {
			if (COP_W_hp_mi > 0) {
				return Q_W_gen_gi_out_mi / COP_W_hp_mi;
			}
			return 0;
		}

		// 13.234
		internal static double E_W_gen_in_hj_mi(double Q_W_hp_mi, double Q_W_hp_ls_mi, double f_C, double Q_C_gen_BWP_in_mi) {
			// The net heat is clamped at zero before the division by Constants.Conversion_kWh.
			return Math.Max(Q_W_hp_mi + Q_W_hp_ls_mi - f_C * Q_C_gen_BWP_in_mi, 0) / Constants.Conversion_kWh;
		}

		// 13.236
		internal static double Q_C_gen_BWP_in(double f_C, double Q_C_hp_si_mi, double Q_W_hp_mi, double Q_W_hp_ls_mi) {
			// The cooling amount is converted with Constants.Conversion_kWh, capped by the
			// heat-pump heat plus losses, then scaled by f_C.
			return f_C * Math.Min(Q_C_hp_si_mi * Constants.Conversion_kWh, Q_W_hp_mi + Q_W_hp_ls_mi);
		}

		// 13.231
		internal static double Q_W_hp_mi(double Q_W_dis_nren_si_mi, double COP_W_hp_mi) {
			if (COP_W_hp_mi > 0) {
				// Keeps the (COP − 1) / COP part. Example: COP 3 keeps two thirds. A non-positive
				// COP returns 0.
				return Q_W_dis_nren_si_mi * Constants.Conversion_kWh * ((COP_W_hp_mi - 1) / COP_W_hp_mi);
			}
			return 0;
		}

		// 13.232
		internal static double Q_W_hp_ls_mi(double Q_W_gen_gi_out_mi, double COP_W_hp_mi, double E_ls_mi) {
			// First the input energy minus the standby energy, then loss = (output / that − 1) ×
			// E_ls × 3.6. Example: 300, COP 3, E_ls 10 gives 90, so (300 / 90 − 1) × 10 × 3.6 =
			// 84. A non-positive COP or difference returns 0.
			double ewhpmi = 0;
			if (COP_W_hp_mi > 0) {
				ewhpmi = Q_W_gen_gi_out_mi / COP_W_hp_mi - E_ls_mi;
			}
			if (ewhpmi > 0) {
				return (Q_W_gen_gi_out_mi / ewhpmi - 1) * E_ls_mi * 3.6;
			}
			return 0;
		}

		// 13.233
		internal static double E_ls_mi(double P_ls, double t_mi) {
			return P_ls * t_mi;
		}
	}
}
