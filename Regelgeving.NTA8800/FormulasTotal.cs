/*
 * Turns delivered, exported and renewable energy results into the reported indicators. These are
 * primary energy per square metre, the renewable share as a percentage, and renewable primary
 * energy for heating, cooling, hot water and electricity. It also splits self-used produced
 * electricity between EP and non-EP use, and derives July overheating values per zone part. Most
 * divisions are guarded: a non-positive denominator returns 0 instead of dividing. The list-based
 * methods pair elements by index and skip a whole group when the two list counts differ. All
 * methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NEN7120;
using Regelgeving.NTA8800Data;


namespace Regelgeving.NTA8800
{
    internal class FormulasTotal
    {
        internal static double Ewe_HC_nd_ventsysC1(double Q_HC_nd_ventsysC1, double A_g_tot)
        {
            double Ewe_HC_nd = 0;
            // A non-positive area returns 0 without any rounding. Only a real quotient passes
            // through AfrondenNaarBoven2.
            if (A_g_tot > 0)
            {
                Ewe_HC_nd = Q_HC_nd_ventsysC1 / A_g_tot;
                Ewe_HC_nd = Ewe_HC_nd.AfrondenNaarBoven2();
            }

            return Ewe_HC_nd;
        }
        internal static double Ewe_PTot(double E_PTot, double A_g_tot)
        {
            double Ewe_P = 0;
            if (A_g_tot > 0)
            {
                // Same guard and upward rounding as the other per-area indicators.
                Ewe_P = E_PTot / A_g_tot;
                //4,4.2
                Ewe_P = Ewe_P.AfrondenNaarBoven2();
            }

            return Ewe_P;
        }
        internal static double RER_PrenTot(double E_PrenTot, double E_PTot)
        {
            double RER_Pren = 0;
            // The guard covers the combined total, so an E_PTot of 0 with positive renewables
            // still gives a result of 100.
            if (E_PrenTot + E_PTot > 0)
            {
                // Division happens before multiplying by 100, which yields a percentage. Example:
                // renewable 30 and non-renewable 70 give 30 / 100 * 100 = 30, then
                // AfrondenNaarBeneden1 is applied.
                RER_Pren = E_PrenTot / (E_PTot + E_PrenTot) * 100;
                RER_Pren = RER_Pren.AfrondenNaarBeneden1();
            }

            return RER_Pren;
        }

        internal static double Ewe_PRenTot(double E_PRenTot, double A_g_tot)
        {
            double Ewe_PRen = 0;
            if (A_g_tot > 0)
            {
                Ewe_PRen = E_PRenTot / A_g_tot;
                // This one rounds with AfrondenNaarBeneden2, unlike the non-renewable indicators,
                // which use AfrondenNaarBoven2.
                Ewe_PRen = Ewe_PRen.AfrondenNaarBeneden2();
            }


            return Ewe_PRen;
        }

        internal static double E_H_nd(double Q_H_nd_net, double A_g_tot)
        {
            double EWe_H_nd = 0;
            if (A_g_tot > 0)
            {
                EWe_H_nd = Q_H_nd_net / A_g_tot;
                EWe_H_nd = EWe_H_nd.AfrondenNaarBoven2();
            }

            return EWe_H_nd;
        }
        internal static double Q_HC_nd_ventsys_C1(double Q_H_nd_ventsys_C1, double Q_C_nd_ventsys_C1)
        {
            return (Q_H_nd_ventsys_C1 + Q_C_nd_ventsys_C1);


        }
        internal static double E_PTot_mi(double Sum_E_P_del, double Sum_E_P_exp_T, double Sum_E_P_exp_el, double Sum_E_P_pr_nEPus_el)
        {

            // Delivered energy minus exported thermal, exported electric and produced non-EP-use
            // electricity. Example: 100 - 10 - 20 - 5 = 65.
            return Sum_E_P_del - Sum_E_P_exp_T - Sum_E_P_exp_el - Sum_E_P_pr_nEPus_el;
        }
        internal static double E_PTot_mi(List<double> E_P_del, List<double> E_P_exp_T, List<double> E_P_exp_el, List<double> E_P_pr_nEPus_el)
        {
            // List variant of the same balance; an empty list contributes 0.
            return (E_P_del.Sum() - E_P_exp_T.Sum() - E_P_exp_el.Sum() - E_P_pr_nEPus_el.Sum());
        }

        // 4.3.4.
        internal static double E_P(double E, double f_P)
        {
            return E * f_P;
        }

        internal static double E_EPdel(double E_EPdel, double A_g_tot)
        {
            double EP = 0;
            if (A_g_tot > 0)
            {
                // Unlike the other per-area methods, no rounding is applied here.
                EP = E_EPdel / A_g_tot;
            }
            return EP;
        }
        internal static double E_EPdel_dh_dw_dc(List<double> E_EPdel)
        {
            // The summed energy is scaled by Constants.Conversion_kWh and divided by 1000. The
            // _aeq variant below divides by Constants.Conversion_m3 instead.
            return E_EPdel.Sum() * Constants.Conversion_kWh / 1000;
        }
        internal static double E_EPdel_aeq(List<double> E_EPdel)
        {
            return E_EPdel.Sum() * Constants.Conversion_kWh / Constants.Conversion_m3;
        }

        internal static double E_EP_us_ci(double E_H_ci, double E_hum_ci, double E_V_ci, double E_L_ci, double E_C_ci, double E_dhum_ci, double E_W_ci, double W_aux_tot_ci)
        {
            return (E_H_ci + E_hum_ci + E_V_ci + E_L_ci + E_C_ci + E_dhum_ci + E_W_ci + W_aux_tot_ci);
        }
        internal static double W_aux_to(double W_H_aux, double W_hum_aux, double W_C_aux, double W_dhum_aux, double W_W_aux,
            double W_PV_aux)
        {
            return (W_H_aux + W_hum_aux + W_C_aux + W_dhum_aux + W_W_aux + W_PV_aux);

        }


        #region 7.4 en houdbaarheid computer
        // Hr 14. 5.8 eq 10
        internal static double E_pr_EPus_el(double E_pr_us_el, double E_EPus_el, double E_nEPus_el)
        {
            double E_pr_EPus_el = 0;
            if (E_EPus_el + E_nEPus_el > 0)
            {
                // This and E_pr_nEPus_el split E_pr_us_el in proportion to EP and non-EP use, so
                // the two results add up to E_pr_us_el. Example: 100 self-used, EP 30, non-EP 10
                // gives 75 here and 25 there. Note that the two methods take EPus and nEPus in
                // swapped order.
                E_pr_EPus_el = E_pr_us_el * (E_EPus_el / (E_EPus_el + E_nEPus_el));
            }
            return E_pr_EPus_el;
        }
        // Hr 14. 5.8 eq 11
        internal static double E_pr_nEPus_el(double E_pr_us_el, double E_nEPus_el, double E_EPus_el)
        {
            double E_pr_nEPus_el = 0;
            if (E_EPus_el + E_nEPus_el > 0)
            {
                E_pr_nEPus_el = E_pr_us_el * (E_nEPus_el / (E_EPus_el + E_nEPus_el));
            }
            return E_pr_nEPus_el;
        }


        // 7.4 C.1
        internal static double E_exp_el_gi(double E_pr_el_gi, double E_pr_us_el, List<double> E_pr_el)
        {
            double E_exp_el_gi = 0;
            if (E_pr_el.Sum() > 0)
            {
                // A generator's export is its production minus its proportional share of the
                // self-used electricity. Example: generator 40 of a total 100 with 50 self-used
                // gives 40 - 50 * 0.4 = 20.
                E_exp_el_gi = E_pr_el_gi - (E_pr_us_el * (E_pr_el_gi / E_pr_el.Sum()));
            }
            return E_exp_el_gi;
        }

        // 7.4. eq 1
        internal static double E_nEPus_el_mi(List<double> e_nEPus_el, List<double> A_g, double t_mi)
        {
            double E = 0;
            // Mismatched list lengths silently give 0. Example: e {2, 3}, A_g {100, 50}, t_mi 720
            // gives (200 + 150) * 720 / 1000 = 252.
            if (e_nEPus_el.Count() == A_g.Count())
            {
                for (int i = 0; i < (e_nEPus_el.Count()); i++)
                {
                    E += e_nEPus_el[i] * A_g[i] * t_mi;
                }
                E = E / 1000;
            }
            return E;
        }
        #endregion

        #region 7.6.1

        internal static double E_PrenTot(double E_Pren_H, double E_Pren_C, double E_Pren_W, double E_Pren_el)
        {
            double E_PrenTot = (E_Pren_H + E_Pren_C + E_Pren_W + E_Pren_el);
            return E_PrenTot;
        }

        internal static double E_Pren_H_mi_si(List<double> Q_H_hp_mi_in, double f_Pren_renheat, List<double> Q_H_gen_bm_mi_out, List<double> f_Pren_bm, List<double> Q_H_gen_dh_mi_out, List<double> f_Pren_dh, List<double> Q_H_ren_sol_prac)
        {
            double E_Pren_renHeat = 0;
            // All heat pump inputs use the single f_Pren_renheat factor. Solar heat further down
            // is added to this same accumulator with the same factor.
            for (int i = 0; i < (Q_H_hp_mi_in.Count()); i++)
            {
                E_Pren_renHeat += Q_H_hp_mi_in[i] * f_Pren_renheat;
            }
            double E_Pren_biomassa = 0;
            // Biomass output is paired with its own factor by index. A count mismatch drops all
            // biomass, not just the extra elements.
            if (Q_H_gen_bm_mi_out.Count() == f_Pren_bm.Count())
            {
                for (int i = 0; i < (Q_H_gen_bm_mi_out.Count()); i++)
                {
                    E_Pren_biomassa += Q_H_gen_bm_mi_out[i] * f_Pren_bm[i];
                }
            }
            double E_Pren_dh = 0;
            if (Q_H_gen_dh_mi_out.Count() == f_Pren_dh.Count())
            {
                for (int i = 0; i < (Q_H_gen_dh_mi_out.Count()); i++)
                {
                    E_Pren_dh += Q_H_gen_dh_mi_out[i] * f_Pren_dh[i];
                }
            }

            for (int i = 0; i < (Q_H_ren_sol_prac.Count()); i++)
            {
                E_Pren_renHeat += Q_H_ren_sol_prac[i] * f_Pren_renheat;
            }

            return E_Pren_renHeat + E_Pren_biomassa + E_Pren_dh;
        }

        internal static double Q_H_hp_mi_in(double Q_H_gen_mi_out, double COP_H_gen_prac_mi, double f_H_buitenlucht)
        {
            double Q_H_hp = 0;
            if (COP_H_gen_prac_mi > 0)
            {
                // The renewable part of heat pump output is output * (1 - 1/COP) * outdoor-air
                // fraction. Example: 1000 with COP 4 and fraction 1 gives 750. A COP of 0 or below
                // gives 0.
                Q_H_hp = Q_H_gen_mi_out * (1 - 1 / COP_H_gen_prac_mi) * f_H_buitenlucht;
            }
            return Q_H_hp;
        }

        /// <summary>
        /// In brirador we hebben ook de invloed van het aantal pompen dus Q_C_pomp_gen_fc e.d.
        /// </summary>
        /// <param name="Q_C_gen_fc_mi_out"></param>
        /// <param name="f_Pren_rencold"></param>
        /// <param name="Q_H_gen_dc_mi_out"></param>
        /// <param name="f_Pren_dc"></param>
        /// <param name="Q_C_gen_abs_mi_out"></param>
        /// <param name="f_Pren_dh"></param>
        /// <returns></returns>
        internal static double E_Pren_C_mi_si(List<double> Q_C_gen_fc_mi_out, double f_Pren_rencold, List<double> Q_H_gen_dc_mi_out, List<double> f_Pren_dc, List<double> Q_C_gen_abs_mi_out, List<double> f_Pren_dh)
        {
            double E_Pren_rencold = 0;
            // Free-cooling output uses one shared factor, while the two paired groups below each
            // use per-element factors.
            for (int i = 0; i < (Q_C_gen_fc_mi_out.Count()); i++)
            {
                E_Pren_rencold += Q_C_gen_fc_mi_out[i] * f_Pren_rencold;
            }
            double E_Pren_dc = 0;
            if (Q_H_gen_dc_mi_out.Count() == f_Pren_dc.Count())
            {
                for (int i = 0; i < (Q_H_gen_dc_mi_out.Count()); i++)
                {
                    E_Pren_dc += Q_H_gen_dc_mi_out[i] * f_Pren_dc[i];
                }
            }
            double E_Pren_dh = 0;
            if (Q_C_gen_abs_mi_out.Count() == f_Pren_dh.Count())
            {
                for (int i = 0; i < (Q_C_gen_abs_mi_out.Count()); i++)
                {
                    E_Pren_dh += Q_C_gen_abs_mi_out[i] * f_Pren_dh[i];
                }
            }
            return E_Pren_rencold + E_Pren_dc + E_Pren_dh;
        }

        internal static double E_Pren_W_mi_si(List<double> Q_W_ren_hp_in, double f_Pren_renheat, List<double> Q_W_gen_bm_mi_out, List<double> f_Pren_bm, List<double> Q_W_gen_dw_mi_out, List<double> f_Pren_dw, List<double> Q_W_ren_sol_prac)
        {
            //8.6.10 (eq61 ontbreekt)


            double E_Pren_renHeat = 0;
            for (int i = 0; i < (Q_W_ren_hp_in.Count()); i++)
            {
                E_Pren_renHeat += Q_W_ren_hp_in[i] * f_Pren_renheat;
            }
            double E_Pren_biomassa = 0;
            if (Q_W_gen_bm_mi_out.Count() == f_Pren_bm.Count())
            {
                for (int i = 0; i < (Q_W_gen_bm_mi_out.Count()); i++)
                {
                    E_Pren_biomassa += Q_W_gen_bm_mi_out[i] * f_Pren_bm[i];
                }
            }
            double E_Pren_dw = 0;
            if (Q_W_gen_dw_mi_out.Count() == f_Pren_dw.Count())
            {
                for (int i = 0; i < (Q_W_gen_dw_mi_out.Count()); i++)
                {
                    E_Pren_dw += Q_W_gen_dw_mi_out[i] * f_Pren_dw[i];
                }
            }
            for (int i = 0; i < (Q_W_ren_sol_prac.Count()); i++)
            {
                E_Pren_renHeat += Q_W_ren_sol_prac[i] * f_Pren_renheat;
            }
            return E_Pren_renHeat + E_Pren_biomassa + E_Pren_dw;
        }

        internal static double Q_W_ren_hp_in(double Q_W_gen_out, double n_W_gen_prac_mi, double f_W_buitenlucht)
        {
            double Q_H_hp = 0;
            if (n_W_gen_prac_mi > 0)
            {
                // Same form as Q_H_hp_mi_in, with the hot-water generator value taking the place
                // of COP.
                Q_H_hp = Q_W_gen_out * (1 - 1 / n_W_gen_prac_mi) * f_W_buitenlucht;
            }
            return Q_H_hp;
        }

        internal static double E_Pren_el_mi_si(List<double> E_el_PV_out, double f_Pren_renelect, List<double> E_el_PVT_out, List<double> E_el_wind_out)
        {
            //8.7.4.3

            return E_el_PV_out.Sum() * f_Pren_renelect + E_el_PVT_out.Sum() * f_Pren_renelect + E_el_wind_out.Sum() * f_Pren_renelect;
        }

        #endregion

        #region 6.5 BijlageEnergiegebruikKoeling

        internal static double TO_jul_or_zi(double Q_C_nd_jul_or_zi, double Q_C_HP_juli_or_zi, double H_C_D_jul_or_zi, double H_gr_an_jul_or_zi, double H_C_ve_jul_or_zi, double t_jul)
        {
            double TO_jul_or_zi = 0;
            // The denominator is the sum of the three heat transfer coefficients times the July
            // hours; if it is not positive, the result stays 0.
            double department = (H_C_D_jul_or_zi + H_gr_an_jul_or_zi + H_C_ve_jul_or_zi) * t_jul;
            if (department > 0)
            {
                // Example: need 500 minus 100, with a coefficient sum of 20 and 744 hours, gives
                // 400 * 1000 / 14880 ≈ 26.88 before rounding.
                TO_jul_or_zi = (Q_C_nd_jul_or_zi - (Q_C_HP_juli_or_zi)) * 1000 / (department);
            }
            // Rounding is also applied to the 0 fallback.
            return TO_jul_or_zi.AfrondenNaarBoven2();
        }

        internal static double f_C_juli_or_zi(double Q_C_nd_juli_or_zi, double Q_C_nd_juli_zi)
        {
            if (Q_C_nd_juli_zi > 0)
            {
                // This part's share of the zone's July cooling need. A non-positive zone total
                // gives 0, which in turn makes Q_C_HP_juli_or_zi 0.
                return Q_C_nd_juli_or_zi / Q_C_nd_juli_zi;
            }
            return 0;
        }

        internal static double Q_C_HP_juli_or_zi(double Q_C_HP_juli_zi, double f_C_juli_or_zi)
        {
            return Q_C_HP_juli_zi * (f_C_juli_or_zi);
        }

        #endregion
    }
}
