/*
 * Stateless NEN 7120 formula implementations that a caller chains step by step, feeding one
 * method's result in as another's argument; for example Q_tr and Q_ve go into Q_ht, then Q_ht and
 * Q_gn go into Q_nd_H. Each method takes plain doubles or parallel List<double> arguments plus an
 * optional RegelgevingTrace. When the trace is non-null, most methods append one
 * RegelgevingTraceItem holding a section label, the operands rendered as text and the result. Only
 * a few thin wrappers call each other: the month-based a overloads, b_tr_ss/b_ve_ss and the
 * shorter Beng1, Beng2 and ProductieEigenGebruik overloads. Guards throw
 * RegelgevingDelenDoorNulException before selected divisions and RegelgevingArgumentException when
 * parallel lists differ in length. Some results pass through rounding helpers on Extensions before
 * they are returned and traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using DorviNo;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 5.5 t/m 21.10
    /// </summary>
    public static partial class Formules
    {
        /// <summary>
        /// EP zie 5.3.1
        /// </summary>
        /// <param name="E_P_tot"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double EP(double E_P_tot, double A_g, RegelgevingTrace trace)
        {
            // Both zero and negative floor area throw here, so the ratio below never flips sign or
            // becomes infinite because of A_g.
            if (A_g <= 0)
                throw new RegelgevingDelenDoorNulException("Ag mag niet kleiner of gelijk zijn aan 0.");

            double result = E_P_tot / A_g;
            // The quotient goes through AfrondenNaarBoven before it is traced, so the trace item
            // and the caller both see the rounded figure; with E_P_tot 12000 and A_g 100 the value
            // entering the rounding step is 120.
            result = result.AfrondenNaarBoven();
            // The trace is optional. With null nothing is recorded; otherwise one item is appended
            // whose expression is built from the operands' default ToString, so the text follows
            // the current culture's number format.
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.3.1 EP", E_P_tot.ToString() + " / " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// EPCusi zie 5.3.2
        /// </summary>
        /// <param name="E_P_Tot"></param>
        /// <param name="E_P_adm_tot_nb"></param>
        /// <param name="EPC_req_nb_us"></param>
        /// <returns></returns>
        public static double EPC_usi(double E_P_Tot, double E_P_adm_tot_nb, double EPC_req_nb_us, RegelgevingTrace trace)
        {
            // This early return comes before the zero check on E_P_adm_tot_nb, so a zero
            // requirement yields 0 even when the admissible total is also 0 and would otherwise
            // throw.
            if (EPC_req_nb_us == 0)
                return 0;

            if (E_P_adm_tot_nb == 0)
                throw new RegelgevingDelenDoorNulException("EP;adm;tot;nb mag niet 0 zijn.");

            // Worked example: E_P_Tot 300, E_P_adm_tot_nb 400 and EPC_req_nb_us 0.8 give (300 /
            // 400) * 0.8 = 0.6; no rounding is applied here, unlike EP.
            double result = (E_P_Tot / E_P_adm_tot_nb) * EPC_req_nb_us;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.3.2 EPCusi", "(" + E_P_Tot.ToString() + " / " + E_P_adm_tot_nb.ToString() + ") * " + EPC_req_nb_us.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 5.3.2
        /// </summary>
        /// <param name="f_g_adm_nb"></param>
        /// <param name="A_g"></param>
        /// <param name="f_ls_adm_nb"></param>
        /// <param name="A_ls"></param>
        /// <param name="f_start_adm_nb"></param>
        /// <param name="N"></param>
        /// <param name="CEPC_EPCreq"></param>
        /// <returns></returns>
        public static double E_P_adm_tot_nb(double f_g_adm_nb, double A_g, double f_ls_adm_nb, double A_ls, double f_start_adm_nb, double N, double CEPC_EPCreq, RegelgevingTrace trace)
        {
            // The three area-, loss-area- and count-weighted terms are summed first and then
            // scaled by the factor from CEPC_EPCreq. Example: (2*100 + 1*50 + 3*2) * 0.5 = 256 *
            // 0.5 = 128. There is no guard, so negative inputs pass straight through.
            double result = (f_g_adm_nb * A_g + f_ls_adm_nb * A_ls + f_start_adm_nb * N) * CEPC_EPCreq;
            if (trace != null)
            {
                // The full expression text is built up front so that a single trace item shows
                // every operand in formula order.
                string formule3expr = "(" + f_g_adm_nb.ToString() + " * " + A_g.ToString() + " + " + f_ls_adm_nb.ToString() + " * " + A_ls.ToString() + " + " + f_start_adm_nb.ToString() + " * " + N.ToString() + ") * " + CEPC_EPCreq.ToString();
                trace.Items.Add(new RegelgevingTraceItem("5.3.2 EP;adm;tot;nb", formule3expr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// zie 5.3.2
        /// </summary>
        /// <param name="A_g_us"></param>
        /// <param name="C_EPC_us"></param>
        /// <param name="EPC_req_nb_us"></param>
        /// <returns></returns>
        public static double CEPC_EPCreq(List<double> A_g_us, List<double> C_EPC_us, List<double> EPC_req_nb_us, RegelgevingTrace trace)
        {
            // result first holds the area-weighted sum and is only turned into an average after
            // the loop; sommeAg collects the divisor in the same pass.
            double result = 0;
            double sommeAg = 0;
            // Comparing the first list against each of the other two is enough to prove that all
            // three have the same count before any indexing.
            if ((A_g_us.Count != C_EPC_us.Count) || (A_g_us.Count != EPC_req_nb_us.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < A_g_us.Count; i++)
            {
                // Each usage function contributes area times its correction factor times its
                // requirement, so larger areas weigh more in the average.
                result += A_g_us[i] * C_EPC_us[i] * EPC_req_nb_us[i];
                sommeAg += A_g_us[i];
            }
            // The division happens only for a positive total area; with empty lists the method
            // returns 0, and with all-zero areas the unweighted sum is returned as is. Example:
            // areas 100 and 300, factors 1 and 1, requirements 0.8 and 0.4 give (80 + 120) / 400 =
            // 0.5.
            if (sommeAg > 0)
                result = result / sommeAg;

            if (trace != null)
            {
                // The trace loop starts from an empty string and only prefixes " + " once
                // something has been written, so the first product has no leading operator.
                string firstExpr = string.Empty;
                for (int i = 0; i < A_g_us.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += A_g_us[i].ToString() + " * " + C_EPC_us[i].ToString() + " * " + EPC_req_nb_us[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("5.3.2 C;EPC;mn x EPC;req;nb;mn", "(" + firstExpr + ") / " + sommeAg.ToString(), result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// EIusi zie 5.3.3
        /// </summary>
        /// <param name="E_P_Tot"></param>
        /// <param name="E_P_adm_tot_bb"></param>
        /// <param name="C_EI"></param>
        /// <returns></returns>
        public static double EI_usi(double E_P_Tot, double E_P_adm_tot_bb, double C_EI, RegelgevingTrace trace)
        {
            // Only an exact zero is rejected; a negative admissible total passes and produces a
            // negative indicator.
            if (E_P_adm_tot_bb == 0)
                throw new RegelgevingDelenDoorNulException("EP;adm;tot;bb mag niet 0 zijn.");

            // Worked example: E_P_Tot 300, E_P_adm_tot_bb 400 and C_EI 1.2 give (300 / 400) * 1.2
            // = 0.9.
            double result = (E_P_Tot / E_P_adm_tot_bb) * C_EI;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.3.3 EIusi", "(" + E_P_Tot.ToString() + " / " + E_P_adm_tot_bb.ToString() + ") * " + C_EI.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule 7
        /// </summary>
        /// <param name="f_g_adm_bb"></param>
        /// <param name="A_g"></param>
        /// <param name="f_ls_adm_bb"></param>
        /// <param name="A_ls"></param>
        /// <param name="f_start_adm_bb"></param>
        /// <param name="N"></param>
        /// <returns></returns>
        public static double E_P_adm_tot_bb(double f_g_adm_bb, double A_g, double f_ls_adm_bb, double A_ls, double f_start_adm_bb, double N, RegelgevingTrace trace)
        {
            // This is the same weighted sum as E_P_adm_tot_nb but without the CEPC_EPCreq scaling;
            // with 2*100 + 1*50 + 3*2 it returns 256.
            double result = f_g_adm_bb * A_g + f_ls_adm_bb * A_ls + f_start_adm_bb * N;
            if (trace != null)
            {
                // string.Format renders the operands with the current culture and writes "x" as
                // the multiplication sign, unlike the " * " used by most other traces here.
                string formule = string.Format("({0} x {1} + {2} x {3} + {4} x {5})", f_g_adm_bb, A_g, f_ls_adm_bb, A_ls, f_start_adm_bb, N);
                trace.Items.Add(new RegelgevingTraceItem("5.3.3 EP;adm;tot;bb", formule, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Formule 54
        /// </summary>
        /// <param name="A_g_us"></param>
        /// <param name="C_EI_us"></param>
        /// <returns></returns>
        public static double C_EI(List<double> A_g_us, List<double> C_EI_us, RegelgevingTrace trace)
        {
            // The structure mirrors CEPC_EPCreq with two lists instead of three: a sum of area
            // times factor, later divided by the total area.
            double result = 0;
            double sommeAg = 0;
            // The lists are paired by index, so a length mismatch is rejected before the loop can
            // read past the shorter list.
            if (A_g_us.Count != C_EI_us.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < A_g_us.Count; i++)
            {
                result += A_g_us[i] * C_EI_us[i];
                sommeAg += A_g_us[i];
            }
            // As in CEPC_EPCreq, a zero or negative total area leaves the raw weighted sum.
            // Example: areas 100 and 300 with factors 1.2 and 0.8 give (120 + 240) / 400 = 0.9.
            if (sommeAg > 0)
                result = result / sommeAg;

            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < A_g_us.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += A_g_us[i].ToString() + " * " + C_EI_us[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("5.3.3 C;EI", "(" + firstExpr + ") / " + sommeAg.ToString(), result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 5.4.2 (formule 8)
        /// </summary>
        /// <param name="som_E_P_del"></param>
        /// <param name="som_E_P_exp_t"></param>
        /// <param name="som_E_P_exp_el"></param>
        /// <param name="som_E_P_pr_nEPus_el"></param>
        /// <returns></returns>
        public static double E_P_tot(double som_E_P_del, double som_E_P_exp_t, double som_E_P_exp_el, double som_E_P_pr_nEPus_el, RegelgevingTrace trace)
        {
            // Exports and production used by non-EP usages are all subtracted from the delivered
            // primary energy, so the total may be negative. Example: 500 - 50 - 100 - 30 = 320.
            double result = som_E_P_del - som_E_P_exp_t - som_E_P_exp_el - som_E_P_pr_nEPus_el;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EPTot", som_E_P_del.ToString() + " - " + som_E_P_exp_t.ToString() + " - " + som_E_P_exp_el.ToString() + " - " + som_E_P_pr_nEPus_el.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.2 (formule 9)
        /// </summary>
        /// <param name="E_EPdel"></param>
        /// <param name="f_P_del"></param>
        /// <returns></returns>
        public static double E_P_del(double E_EPdel, double f_P_del, RegelgevingTrace trace)
        {
            // The delivered energy per carrier is weighted by its primary energy factor; for
            // example 1000 * 1.45 = 1450.
            double result = E_EPdel * f_P_del;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EP;del;ci", E_EPdel.ToString() + " * " + f_P_del.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.2 (formule 10)
        /// </summary>
        /// <param name="E_exp_T"></param>
        /// <param name="f_P_exp_T"></param>
        /// <returns></returns>
        public static double E_P_exp_T(double E_exp_T, double f_P_exp_T, RegelgevingTrace trace)
        {
            // Exported thermal energy is weighted by its own export factor and is later subtracted
            // in E_P_tot.
            double result = E_exp_T * f_P_exp_T;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EP;exp;T;gi", E_exp_T.ToString() + " * " + f_P_exp_T.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.2 (tekst).
        /// </summary>
        /// <param name="E_exp_el"></param>
        /// <param name="f_P_exp_el"></param>
        /// <returns></returns>
        public static double E_P_exp_el(double E_exp_el, double f_P_exp_el, RegelgevingTrace trace)
        {
            // Exported electricity is weighted the same way and feeds the som_E_P_exp_el argument
            // of E_P_tot.
            double result = E_exp_el * f_P_exp_el;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EP;exp;el;gi", E_exp_el.ToString() + " * " + f_P_exp_el.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule 11
        /// </summary>
        /// <param name="E_pr_nEPus_el"></param>
        /// <param name="f_P_pr_us_el"></param>
        /// <returns></returns>
        public static double E_P_pr_nEPus(double E_pr_nEPus_el, double f_P_pr_us_el, RegelgevingTrace trace)
        {
            // Production used by non-EP usages is weighted by the factor for own use and feeds the
            // last deduction in E_P_tot.
            double result = E_pr_nEPus_el * f_P_pr_us_el;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EP;pr;nEPus;el", E_pr_nEPus_el.ToString() + " * " + f_P_pr_us_el.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule 34
        /// </summary>
        /// <param name="E_EPus_el"></param>
        /// <param name="E_pr_EPus_el"></param>
        /// <returns></returns>
        public static double E_EPdel_el(double E_EPus_el, double E_pr_EPus_el, RegelgevingTrace trace)
        {
            // Own production used for EP usages is taken off the electricity demand; the result is
            // not clamped, so a surplus shows up as a negative value.
            double result = E_EPus_el - E_pr_EPus_el;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EEPdel;el", E_EPus_el.ToString() + " - " + E_pr_EPus_el.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 5.4.2
        /// </summary>
        /// <param name="E_EPus"></param>
        /// <returns></returns>
        public static double E_EPdel(double E_EPus, RegelgevingTrace trace)
        {
            // The value passes through unchanged; the method exists so that the trace records the
            // equality with an "= " prefix.
            double result = E_EPus;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 EEPdel;ci", "= " + E_EPus.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 5.4.2
        /// </summary>
        /// <param name="E_EPdel_el"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double e_EPdel_el(double E_EPdel_el, double A_g, RegelgevingTrace trace)
        {
            // As in EP, zero and negative areas both throw before the division.
            if (A_g <= 0)
                throw new RegelgevingDelenDoorNulException("Ag mag niet kleiner of gelijk zijn aan 0.");

            // Worked example: E_EPdel_el 36000 and A_g 100 give 36000 / (3.6 * 100) = 100.
            double result = E_EPdel_el / (3.6 * A_g);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 eEPdel;el", E_EPdel_el.ToString() + " / (3,6 * " + A_g.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.2
        /// </summary>
        /// <param name="som_E_EPdel"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double a_EPdel_aeq(double som_E_EPdel, double A_g, RegelgevingTrace trace)
        {
            // The same area guard is repeated here because this ratio also divides by A_g.
            if (A_g <= 0)
                throw new RegelgevingDelenDoorNulException("Ag mag niet kleiner of gelijk zijn aan 0.");

            // Worked example: som_E_EPdel 35170 and A_g 100 give 35170 / (35.17 * 100) = 10.
            double result = som_E_EPdel / (35.17 * A_g);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.2 aEPdel;aeg", som_E_EPdel.ToString() + " / (35,17 * " + A_g.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.3
        /// </summary>
        /// <param name="E_H"></param>
        /// <param name="E_hum"></param>
        /// <param name="E_V"></param>
        /// <param name="E_L"></param>
        /// <param name="E_C_SC"></param>
        /// <param name="E_dhum"></param>
        /// <param name="E_W"></param>
        /// <param name="W_aux_tot"></param>
        /// <returns></returns>
        public static double E_EPus(double E_H, double E_hum, double E_V, double E_L, double E_C_SC, double E_dhum, double E_W, double W_aux_tot, RegelgevingTrace trace)
        {
            // The eight usage terms are summed without weighting or clamping; the auxiliary energy
            // is added as one already combined term, as produced by W_aux_tot.
            double result = E_H + E_hum + E_V + E_L + E_C_SC + E_dhum + E_W + W_aux_tot;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 EEPus;ci", E_H.ToString() + " + " + E_hum.ToString() + " + " + E_V.ToString() + " + " + E_L.ToString() + " + " + E_C_SC.ToString() + " + " + E_dhum.ToString() + " + " + E_W.ToString() + " + " + W_aux_tot.ToString(), result.ToString()));
            return result;
        }
        /// <summary>
        /// zie 16.9.2
        /// </summary>
        /// <param name="E_H_dh"></param>
        /// <param name="E_hum_dh"></param>
        /// <param name="E_C_dh"></param>
        /// <param name="E_dhum_dh"></param>
        /// <param name="E_W_dh"></param>
        /// <returns></returns>
        public static double E_EPus_dh(double E_H_dh, double E_hum_dh, double E_C_dh, double E_dhum_dh, double E_W_dh, RegelgevingTrace trace)
        {
            // Only five terms make up this total: there are no lighting, ventilation or auxiliary
            // terms, unlike E_EPus. The trace label uses section 5.4.3.
            double result = E_H_dh + E_hum_dh + E_C_dh + E_dhum_dh + E_W_dh;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 EEPus;dh", E_H_dh.ToString() + " + " + E_hum_dh.ToString() + " + " + E_C_dh.ToString() + " + " + E_dhum_dh.ToString() + " + " + E_W_dh.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.3 (formule 14).
        /// </summary>
        /// <param name="E_H_el"></param>
        /// <param name="E_hum_el"></param>
        /// <param name="E_V"></param>
        /// <param name="E_L"></param>
        /// <param name="E_C_SC_el"></param>
        /// <param name="E_dhum_el"></param>
        /// <param name="E_W_el"></param>
        /// <param name="W_aux_tot"></param>
        /// <returns></returns>
        public static double E_EPus_el(double E_H_el, double E_hum_el, double E_V, double E_L, double E_C_SC_el, double E_dhum_el, double E_W_el, double W_aux_tot, RegelgevingTrace trace)
        {
            // This is the electric-only counterpart of E_EPus, with the same eight slots; its
            // result is the E_EPus_el input used by E_EPdel_el and by the production split in
            // E_pr_EPus_el and E_pr_nEPus_el.
            double result = E_H_el + E_hum_el + E_V + E_L + E_C_SC_el + E_dhum_el + E_W_el + W_aux_tot;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 EEPus;el", E_H_el.ToString() + " + " + E_hum_el.ToString() + " + " + E_V.ToString() + " + " + E_L.ToString() + " + " + E_C_SC_el.ToString() + " + " + E_dhum_el.ToString() + " + " + E_W_el.ToString() + " + " + W_aux_tot.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.3
        /// </summary>
        /// <param name="E_H_fi"></param>
        /// <param name="E_hum_gen_fi"></param>
        /// <param name="E_C_fi"></param>
        /// <param name="E_dhum_fi"></param>
        /// <param name="E_W_fi"></param>
        /// <returns></returns>
        public static double E_EPus_fi(double E_H_fi, double E_hum_gen_fi, double E_C_fi, double E_dhum_fi, double E_W_fi, RegelgevingTrace trace)
        {
            // Five terms are summed in the same way as E_EPus_dh, here for the fi variants of the
            // usages.
            double result = E_H_fi + E_hum_gen_fi + E_C_fi + E_dhum_fi + E_W_fi;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 EEPus;fi", E_H_fi.ToString() + " + " + E_hum_gen_fi.ToString() + " + " + E_C_fi.ToString() + " + " + E_dhum_fi.ToString() + " + " + E_W_fi.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.3
        /// </summary>
        /// <param name="W_H_aux"></param>
        /// <param name="W_hum_aux"></param>
        /// <param name="W_C_aux"></param>
        /// <param name="W_dhum_aux"></param>
        /// <param name="W_W_aux"></param>
        /// <returns></returns>
        public static double W_aux_tot(double W_H_aux, double W_hum_aux, double W_C_aux, double W_dhum_aux, double W_W_aux, RegelgevingTrace trace)
        {
            // The auxiliary energies of heating, humidification, cooling, dehumidification and hot
            // water are added into the single W_aux_tot term that E_EPus and E_EPus_el expect.
            double result = W_H_aux + W_hum_aux + W_C_aux + W_dhum_aux + W_W_aux;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 Waux;tot", W_H_aux.ToString() + " + " + W_hum_aux.ToString() + " + " + W_C_aux.ToString() + " + " + W_dhum_aux.ToString() + " + " + W_W_aux.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.3
        /// </summary>
        /// <param name="E_H"></param>
        /// <param name="f_P_del"></param>
        /// <param name="W_H_aux"></param>
        /// <param name="f_P_del_el"></param>
        /// <returns></returns>
        public static double E_H_P(List<double> E_H, List<double> f_P_del, double W_H_aux, double f_P_del_el, RegelgevingTrace trace)
        {
            // result accumulates the carrier-weighted heating energy before the auxiliary
            // electricity is added once after the loop.
            double result = 0;
            // The energy and factor lists are paired per carrier, so they must be the same length.
            if (E_H.Count != f_P_del.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < E_H.Count; i++)
            {
                result += E_H[i] * f_P_del[i];
            }
            // The auxiliary term sits outside the loop because it has one electricity factor,
            // whatever the number of carriers. Example: E_H [100, 50] with f_P_del [1.1, 1.0]
            // gives 160, plus 10 * 1.45 = 174.5.
            result += (W_H_aux * f_P_del_el);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < E_H.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += E_H[i].ToString() + " * " + f_P_del[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("5.4.3 EH;P", firstExpr + " + (" + W_H_aux.ToString() + " * " + f_P_del_el.ToString() + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 5.4.5
        /// </summary>
        /// <param name="E_pr_us_el"></param>
        /// <param name="E_EPus_el"></param>
        /// <param name="E_nEPus_el"></param>
        /// <returns></returns>
        public static double E_pr_EPus_el(double E_pr_us_el, double E_EPus_el, double E_nEPus_el, RegelgevingTrace trace)
        {
            // The throw happens only when both usages are exactly zero, which is the case where
            // the shared denominator would be 0.
            if ((E_EPus_el == 0) && (E_nEPus_el == 0))
                throw new RegelgevingDelenDoorNulException("E_EPus;el en E_nEPus;el mogen niet gelijk aan 0 zijn.");

            // Production is split in proportion to EP usage. Example: E_pr_us_el 100, E_EPus_el
            // 300 and E_nEPus_el 100 give 100 * 0.75 = 75. The companion E_pr_nEPus_el returns the
            // other 25 for the same inputs.
            double result = E_pr_us_el * (E_EPus_el / (E_EPus_el + E_nEPus_el));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.5 Epr;EPus;el", E_pr_us_el.ToString() + " * (" + E_EPus_el.ToString() + " / (" + E_EPus_el.ToString() + " + " + E_nEPus_el.ToString() + "))", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.5
        /// </summary>
        /// <param name="E_pr_us_el"></param>
        /// <param name="E_nEPus_el"></param>
        /// <param name="E_EPus_el"></param>
        /// <returns></returns>
        public static double E_pr_nEPus_el(double E_pr_us_el, double E_nEPus_el, double E_EPus_el, RegelgevingTrace trace)
        {
            // The guard matches E_pr_EPus_el, so both halves of the split reject the same input.
            if ((E_EPus_el == 0) && (E_nEPus_el == 0))
                throw new RegelgevingDelenDoorNulException("E_EPus;el en E_nEPus;el mogen niet gelijk aan 0 zijn.");

            // This is the complementary share: the same denominator with the non-EP usage on top,
            // so the two results together add up to E_pr_us_el.
            double result = E_pr_us_el * (E_nEPus_el / (E_EPus_el + E_nEPus_el));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.5 Epr;nEPus;el", E_pr_us_el.ToString() + " * (" + E_nEPus_el.ToString() + " / (" + E_EPus_el.ToString() + " + " + E_nEPus_el.ToString() + "))", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.5
        /// </summary>
        /// <param name="f_us_el"></param>
        /// <param name="E_pr_el"></param>
        /// <param name="E_EPus_el"></param>
        /// <param name="E_nEPus_el"></param>
        /// <returns></returns>
        public static double E_pr_us_el(List<double> f_us_el, List<double> E_pr_el, double E_EPus_el, double E_nEPus_el, RegelgevingTrace trace)
        {
            // result starts at 0, so empty lists produce no own-use production.
            double result = 0;
            if (f_us_el.Count != E_pr_el.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

            // Each producer's electricity is weighted by its own-use fraction before the sum is
            // capped.
            for (int i = 0; i < f_us_el.Count; i++)
            {
                result += f_us_el[i] * E_pr_el[i];
            }
            // Own use can never exceed the total electricity demand. Example: f_us_el [1, 0.5]
            // with E_pr_el [200, 100] gives 250; with demands 200 + 40 = 240 the result becomes
            // 240.
            if (result > (E_EPus_el + E_nEPus_el))
            {
                result = (E_EPus_el + E_nEPus_el);
            }
            if (trace != null)
            {
                // The trace joins the products with ") + (" and wraps the whole in parentheses, so
                // each producer appears as its own bracketed term.
                string firstExpr = string.Empty;
                for (int i = 0; i < f_us_el.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += f_us_el[i].ToString() + " * " + E_pr_el[i].ToString();
                }
                if (result > (E_EPus_el + E_nEPus_el))
                    trace.Items.Add(new RegelgevingTraceItem("5.4.5 Epr;us;el", E_EPus_el.ToString() + " + " + E_nEPus_el.ToString(), result.ToString()));
                else trace.Items.Add(new RegelgevingTraceItem("5.4.5 Epr;us;el", "(" + firstExpr + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 5.4.5
        /// </summary>
        /// <param name="E_pr_el"></param>
        /// <param name="E_pr_us_el"></param>
        /// <param name="som_E_pr_el"></param>
        /// <returns></returns>
        public static double E_exp_el(double E_pr_el, double E_pr_us_el, double som_E_pr_el, RegelgevingTrace trace)
        {
            // The part of this producer's output that is not used on site is its production minus
            // its pro-rata share of the own use. Example: E_pr_el 200, E_pr_us_el 240 and
            // som_E_pr_el 400 give 200 - 240 * 0.5 = 80.
            double result = E_pr_el - E_pr_us_el * (E_pr_el / (som_E_pr_el));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("5.4.5 E_exp_el", E_pr_el.ToString() + " - " + E_pr_us_el.ToString() + " * (" + E_pr_el.ToString() + " / " + som_E_pr_el.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 5.4.5
        /// </summary>
        /// <param name="e_nEPus_e"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double E_nEPus_el(List<double> e_nEPus_e, List<double> A_g, RegelgevingTrace trace)
        {
            // The specific values and areas are paired per usage before the fixed scaling is
            // applied.
            double result = 0;
            if (e_nEPus_e.Count != A_g.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < e_nEPus_e.Count; i++)
            {
                // This is the sum of specific demand times area for each non-EP usage function.
                result += e_nEPus_e[i] * A_g[i];
            }
            // The constant chain multiplies by 31.536 (365 * 24 * 0.0036); for example 2 * 100 =
            // 200 becomes 6307.2.
            result = result * 365 * 24 * 0.0036;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < e_nEPus_e.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += e_nEPus_e[i].ToString() + " * " + A_g[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("5.4.5 E_nEPus_el", "(" + firstExpr + ") * 365 * 24 * 0,0036", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Zie 6.6.5
        /// </summary>
        /// <param name="A_g_woon"></param>
        /// <param name="N"></param>
        /// <returns></returns>
        public static double A_g_woning(double A_g_woon, int N, RegelgevingTrace trace)
        {
            // N is an int and is converted to double for the division; A_g_woon 300 and N 3 give
            // 100 per dwelling.
            double result = A_g_woon / N;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("6.6.5 Ag;woning", A_g_woon.ToString() + " / " + N.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 6.8.1, formule 37
        /// </summary>
        /// <param name="f_ls"></param>
        /// <param name="A_T"></param>
        /// <returns></returns>
        public static double A_ls(List<double> f_ls, List<double> A_T, RegelgevingTrace trace)
        {
            // The loss-area factors and envelope areas are paired, then summed into one loss area.
            double result = 0.0;
            if (f_ls.Count != A_T.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < f_ls.Count; i++)
            {
                // Each envelope area counts with its own factor, so a factor of 0.5 halves that
                // area's contribution.
                result += f_ls[i] * A_T[i];
            }
            // The total is capped at 2000. Example: f_ls [1, 0.5] with A_T [1500, 1200] gives
            // 2100, which becomes 2000; the trace shows the per-term products but the capped
            // result.
            if (result > 2000.0)
                result = 2000.0;

            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < f_ls.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += f_ls[i].ToString() + " * " + A_T[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("6.8.1 A_ls", "(" + firstExpr + ")", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Zie 7.1.2.1
        /// </summary>
        /// <param name="Q_ht"></param>
        /// <param name="n_gn"></param>
        /// <param name="Q_gn"></param>
        /// <returns></returns>
        public static double Q_nd_H(double Q_ht, double n_gn, double Q_gn, RegelgevingTrace trace)
        {
            // Heating need is loss minus utilised gain. Example: 10000 - 0.9 * 4000 = 6400.
            double result = Q_ht - n_gn * Q_gn;
            // A negative difference, where the utilised gains exceed the losses, becomes zero need
            // rather than a negative value.
            if (result < 0.0)
                result = 0.0;
            // Rounding with Afronden(0) happens after the clamp, so both the trace and the caller
            // see the same rounded value.
            result = result.Afronden(0);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.1.2.1 Q;nd", "(" + Q_ht.ToString() + " - " + n_gn.ToString() + " * " + Q_gn.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// This overload applies the reduction factor a_red to the difference before clamping and
        /// rounding; with a_red 0.9 the 6400 example becomes 5760. Both Q_nd_H overloads take only
        /// doubles, so the argument count alone picks the formula.
        /// </summary>
        public static double Q_nd_H(double a_red, double Q_ht, double n_gn, double Q_gn, RegelgevingTrace trace)
        {
            double result = a_red * (Q_ht - n_gn * Q_gn);
            if (result < 0.0)
                result = 0.0;
            result = result.Afronden(0);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.1.2.1 Q;nd", a_red.ToString() + " * (" + Q_ht.ToString() + " - " + n_gn.ToString() + " * " + Q_gn.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// This is the cooling counterpart with gains and losses swapped: a_red * (Q_gn - n_ls *
        /// Q_ht). With a_red 1, Q_gn 5000, n_ls 0.8 and Q_ht 4000 it gives 1800; with Q_ht 8000 the
        /// negative -1400 is clamped to 0.
        /// </summary>
        public static double Q_nd_C(double a_red, double Q_gn, double n_ls, double Q_ht, RegelgevingTrace trace)
        {
            double result = a_red * (Q_gn - n_ls * Q_ht);
            if (result < 0.0)
                result = 0.0;
            result = result.Afronden(0);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.1.2.2 Q;nd", a_red.ToString() + " * (" + Q_gn.ToString() + " - " + n_ls.ToString() + " * " + Q_ht.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 7.1.3
        /// </summary>
        /// <param name="Q_tr"></param>
        /// <param name="Q_ve"></param>
        /// <returns></returns>
        public static double Q_ht(double Q_tr, double Q_ve, RegelgevingTrace trace)
        {
            // The loss total is simply transmission plus ventilation, as produced by Q_tr and
            // Q_ve.
            double result = Q_tr + Q_ve;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.1.3 Q_HT", Q_tr.ToString() + " + " + Q_ve.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 7.1.3
        /// </summary>
        /// <param name="Q_int"></param>
        /// <param name="Q_sol"></param>
        /// <returns></returns>
        public static double Q_gn(double Q_int, double Q_sol, RegelgevingTrace trace)
        {
            // The gain total is internal plus solar, as produced by Q_int and Q_sol.
            double result = Q_int + Q_sol;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.1.3 Q_gn", Q_int.ToString() + " + " + Q_sol.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 7.3.2
        /// </summary>
        /// <param name="Q_H_nd"></param>
        /// <param name="Q_H_AHU_nd"></param>
        /// <param name="Q_C_nd"></param>
        /// <param name="Q_C_AHU_nd"></param>
        /// <returns></returns>
        public static double f_nd(double Q_H_nd, double Q_H_AHU_nd, double Q_C_nd, double Q_C_AHU_nd, RegelgevingTrace trace)
        {
            // The throw happens only when all four needs are zero, which is the only way the
            // denominator below can be zero for non-negative inputs.
            if ((Q_H_nd == 0) && (Q_H_AHU_nd == 0) && (Q_C_nd == 0) && (Q_C_AHU_nd == 0))
                throw new RegelgevingDelenDoorNulException("QH;nd en QH;AHU;nd en QC;nd en QC;AHU;nd mogen niet gelijk zijn aan 0.");

            // The heating share of the total need. Example: heating 600 + 0 and cooling 200 + 200
            // give 600 / 1000 = 0.6; the cooling share is 1 minus this.
            double result = ((Q_H_nd + Q_H_AHU_nd) / ((Q_H_nd + Q_H_AHU_nd) + (Q_C_nd + Q_C_AHU_nd)));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("7.3.2 f_H_nd", "(" + Q_H_nd.ToString() + " + " + Q_H_AHU_nd.ToString() + ") / (" + Q_H_nd.ToString() + " + " + Q_H_AHU_nd.ToString() + " + " + Q_C_nd.ToString() + " + " + Q_C_AHU_nd.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 8.2 hoofdformule QH;tr
        /// </summary>
        /// <param name="H_tr_adj">Aangepaste warmtetransport in Watt/K</param>
        /// <param name="f_int_set_adj">Factor met temperatuurverlies als de ruimte niet continu op warmte wordt gestookt</param>
        /// <param name="a_red_night">factor voor verlagingsduur Dag/nacht-schakelaar</param>
        /// <param name="a_red_wknd">factor voor verlagingsduur Weekeind-schakelaar</param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_tr(double H_tr_adj, double f_int_set_adj, double a_red_night, double a_red_wknd, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // Nothing is clamped: when T_e exceeds T_int_set the loss becomes negative. Example:
            // 100 * 1 * 0.95 * 1 * (20 - 5) * 720 = 1,026,000.
            double result = H_tr_adj * f_int_set_adj * a_red_night * a_red_wknd * (T_int_set - T_e) * t;

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("8.2 QH;tr", H_tr_adj.ToString() + " * " + f_int_set_adj.ToString() + " * " + a_red_night.ToString() + " * " + a_red_wknd.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString(), result.ToString()));

            return result;
        }

        /// <summary>
        /// Zie 8.2 hoofdformule QC;tr
        /// </summary>
        /// <param name="H_tr_adj"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_tr(double H_tr_adj, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // This cooling overload drops the three correction factors. Because both Q_tr
            // overloads take only doubles, the number of arguments alone decides which formula and
            // trace label are used.
            double result = H_tr_adj * (T_int_set - T_e) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("8.2 QC;tr", H_tr_adj.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 8.2 (formule 45). 
        /// Uitsluitend gebruikt ten behoeve van berekening ondergrens koelbehoefte.
        /// Overig maandgemiddelde buitentemperaturen worden weergegeven in tabel 21-1.
        /// De labels wijken af omdat a anders wordt verwerkt.
        /// </summary>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <returns></returns>
        public static double a(double T_int_set, double T_e, RegelgevingTrace trace)
        {
            // Worked example: T_int_set 24 and T_e 17 give (24 - 10) / (24 - 17) = 2; there is no
            // guard when the two temperatures are equal.
            double result = (T_int_set - 10.0) / (T_int_set - T_e);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("8.2 a", "(" + T_int_set.ToString() + " - 10) / (" + T_int_set.ToString() + " - " + T_e.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 8.2.3 (formule 46). 
        /// De labels wijken af omdat a anders wordt verwerkt.
        /// </summary>
        /// <param name="Maand"></param>
        /// <param name="T_int_set_H"></param>
        /// <param name="T_int_set_C"></param>
        /// <returns></returns>
        public static double a(int Maand, double T_int_set_H, double T_int_set_C, RegelgevingTrace trace)
        {
            // Months 5 to 9 use the cooling set-point and every other month number uses the
            // heating set-point.
            double T_int_set = T_int_set_H;
            if ((Maand > 4) && (Maand < 10))
                T_int_set = T_int_set_C;
            // The monthly mean outside temperature comes from Tabel21_1.T_e_avg. The trace item is
            // written only by the inner a call, so this wrapper adds none of its own.
            double T_e = Tabel21_1.T_e_avg(Maand);
            return a(T_int_set, T_e, trace);
        }

        /// <summary>
        /// Zie 8.2.3 (formule 47). 
        /// De labels wijken af omdat a anders wordt verwerkt.
        /// </summary>
        /// <param name="Maand"></param>
        /// <returns></returns>
        public static double a(int Maand, RegelgevingTrace trace)
        {
            // Fixed set-points replace the parameters: 24 for months 5 to 9 and 20 otherwise.
            double T_int_set = 20.0;
            if ((Maand > 4) && (Maand < 10))
                T_int_set = 24.0;
            double T_e = Tabel21_1.T_e_avg(Maand);
            // The inner call traces its own, unhalved value, so the recorded result is twice what
            // this method returns. Note that calling a with an int first argument binds to the
            // month overloads rather than a(a_0, t, t_0, trace).
            return 0.5 * a(T_int_set, T_e, trace);
        }

        /// <summary>
        /// Zie 9.1a (formule 49)
        /// </summary>
        /// <param name="H_ve_adj"></param>
        /// <param name="f_int_set_adj"></param>
        /// <param name="a_red_night"></param>
        /// <param name="a_red_wknd"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ve(double H_ve_adj, double f_int_set_adj, double a_red_night, double a_red_wknd, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // This 9.1a variant includes both reduction factors, so it has the same shape as the
            // heating Q_tr with H_ve_adj instead of H_tr_adj.
            double result = H_ve_adj * f_int_set_adj * a_red_night * a_red_wknd * (T_int_set - T_e) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("9.1a Q;ve", H_ve_adj.ToString() + " * " + f_int_set_adj.ToString() + " * " + a_red_night.ToString() + " * " + a_red_wknd.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 9.1b (formule 50)
        /// </summary>
        /// <param name="H_ve_adj"></param>
        /// <param name="f_int_set_adj"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ve(double H_ve_adj, double f_int_set_adj, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // The 9.1b variant keeps f_int_set_adj but drops the night and weekend factors; it
            // differs from the next overload only by having one more double.
            double result = H_ve_adj * f_int_set_adj * (T_int_set - T_e) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("9.1b Q;ve", H_ve_adj.ToString() + " * " + f_int_set_adj.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 9.1 tevens plaats q_ve_adj 
        /// </summary>
        /// <param name="H_ve_adj"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ve(double H_ve_adj, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // This is the plain variant with no correction factors. Since all three Q_ve overloads
            // take only doubles, passing one argument too few or too many silently selects another
            // formula.
            double result = H_ve_adj * (T_int_set - T_e) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("9.1 Q;ve", H_ve_adj.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 9.3 (formule 56)
        /// Opmerking: q_ve_k=νtot.
        /// </summary>
        /// <param name="p_a"></param>
        /// <param name="c_a"></param>
        /// <param name="q_ve_k"></param>
        /// <param name="b_ve_k"></param>
        /// <returns></returns>
        public static double H_ve_adj(double p_a, double c_a, List<double> q_ve_k, List<double> b_ve_k, RegelgevingTrace trace)
        {
            // The flows and temperature factors are paired per ventilation system, so the two
            // lists must line up.
            if (q_ve_k.Count != b_ve_k.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double sumTerm = 0.0;
            for (int i = 0; i < q_ve_k.Count; i++)
            {
                // Each flow counts only by its factor b_ve_k; with a factor of 0 a flow adds
                // nothing to the heat transfer.
                sumTerm += q_ve_k[i] * b_ve_k[i];
            }
            // Example: p_a 1.2, c_a 1000, q [0.1, 0.05] and b [1, 0.2] give a sum of 0.11, so 1.2
            // * 1000 * 0.11 / 1000 = 0.132.
            double result = ((p_a * c_a * sumTerm) / 1000.0);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < q_ve_k.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += q_ve_k[i].ToString() + " * " + b_ve_k[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("9.3 Hve;adj", p_a.ToString() + " * " + c_a.ToString() + " * " + firstExpr + " / 1000", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 9.4.1 (formule 57)
        /// </summary>
        /// <param name="θint.set"></param>
        /// <param name="θve.sup"></param>
        /// <param name="θe"></param>
        /// <returns></returns>
        public static double b_ve(double T_int_set, double T_ve_sup, double T_e, RegelgevingTrace trace)
        {
            // The only divisor is the indoor-outdoor difference, so equal temperatures are
            // rejected before dividing.
            if ((T_int_set - T_e) == 0)
                throw new RegelgevingDelenDoorNulException("T_int_set - T_e mag niet 0 zijn.");

            // Example: T_int_set 20, T_ve_sup 16 and T_e 0 give 4 / 20 = 0.2; supply air at indoor
            // temperature gives 0.
            double result = (T_int_set - T_ve_sup) / (T_int_set - T_e);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("9.4.1 b_ve", "(" + T_int_set.ToString() + " - " + T_ve_sup.ToString() + ") / (" + T_int_set.ToString() + " - " + T_e.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 9.4.3 (formule 58)
        /// </summary>
        /// <param name="b_ve_mech_HRU_ncorr"></param>
        /// <param name="D_T_HRU_fans"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <returns></returns>
        public static double b_ve_mech_HRU_corr(double b_ve_mech_HRU_ncorr, double D_T_HRU_fans, double T_int_set, double T_e, RegelgevingTrace trace)
        {
            // By default the uncorrected factor is returned, which is what happens when the fan
            // temperature rise is zero or negative.
            double result = b_ve_mech_HRU_ncorr;
            if (D_T_HRU_fans > 0)
            {
                // When the indoor-outdoor difference does not exceed the fan rise, the factor
                // becomes 0; otherwise the rise is subtracted as a fraction of the difference.
                // Example: 0.8 - 1 / (20 - 5) ≈ 0.733. The trace text always shows the
                // subtraction, whichever branch was taken.
                if ((T_int_set - T_e) <= D_T_HRU_fans)
                    result = 0;				// Er treedt geen warmterecuperatie op
                else result = b_ve_mech_HRU_ncorr - (D_T_HRU_fans / (T_int_set - T_e));
            }
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("9.4.3 b_ve_mech_HRU_gecorr", b_ve_mech_HRU_ncorr.ToString() + " - (" + D_T_HRU_fans.ToString() + ") / (" + T_int_set.ToString() + " - " + T_e.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 10.2.1 (formule 59)
        /// </summary>
        /// <param name="F_int"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_int(double F_int, double t, RegelgevingTrace trace = null)
        {
            // The trace parameter defaults to null here, so a caller can omit it.
            double result = F_int * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.2.1 Qint", F_int.ToString() + " * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 10.2.2 (formule 60)
        /// </summary>
        /// <param name="N_woon"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double F_int(double N_woon, double A_g, RegelgevingTrace trace)
        {
            // Worked example: N_woon 1 and A_g 100 give 230 + 180 = 410.
            double result = 230.0 * N_woon + 1.8 * A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.2.2 F_int", "230 * " + N_woon.ToString() + " + 1.8 * " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule 61
        /// </summary>
        /// <param name="F_int_Oc"></param>
        /// <param name="F_int_A"></param>
        /// <param name="F_int_L"></param>
        /// <param name="F_int_V"></param>
        /// <param name="F_int_dis"></param>
        /// <returns></returns>
        public static double F_int(double F_int_Oc, double F_int_A, double F_int_L, double F_int_V, double F_int_dis, RegelgevingTrace trace)
        {
            // This is a plain sum of the five internal sources; F_int_dis below always supplies 0
            // for the last one.
            double result = F_int_Oc + F_int_A + F_int_L + F_int_V + F_int_dis;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.2.3 F_int [U]", F_int_Oc.ToString() + " + " + F_int_A.ToString() + " + " + F_int_L.ToString() + " + " + F_int_V.ToString() + " + " + F_int_dis.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 10.3 (formule 62)
        /// </summary>
        /// <param name="A_g"></param>
        /// <param name="som_A_g">som van alle A_g voor alle woonfuncties</param>
        /// <returns></returns>
        public static double N_woon(double A_g, double som_A_g, RegelgevingTrace trace)
        {
            // A total area of exactly zero is rejected because it is the divisor.
            if (som_A_g == 0)
                throw new RegelgevingDelenDoorNulException("De som van A_g mag niet 0 zijn.");

            // This is the share of this dwelling's area in the total; 100 / 400 = 0.25.
            double result = A_g / som_A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.3 N_woon", A_g.ToString() + " / " + som_A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 10.3.2.1 (formule 63)
        /// </summary>
        /// <param name="q_Oc"></param>
        /// <param name="T"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double F_int_Oc(List<double> q_Oc, List<double> T, List<double> A_g, RegelgevingTrace trace)
        {
            // The third comparison follows from the first two, but together they make sure all
            // three lists can be indexed up to q_Oc.Count.
            if ((q_Oc.Count != T.Count) || (q_Oc.Count != A_g.Count) || (T.Count != A_g.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double res = 0.0;
            for (int i = 0; i < q_Oc.Count; i++)
            {
                // Each zone contributes heat per area times time fraction times area; q 2, T 0.5
                // and A 100 give 100.
                res += q_Oc[i] * T[i] * A_g[i];
            }
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < q_Oc.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += q_Oc[i].ToString() + " * " + T[i].ToString() + " * " + A_g[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("10.3.2.1 F_int_Oc", "(" + firstExpr + ")", res.ToString()));
            }
            return res;
        }

        /// <summary>
        /// Zie 10.3.2.2 (formule 64)
        /// </summary>
        /// <param name="q_A"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double F_int_A(List<double> q_A, List<double> A_g, RegelgevingTrace trace)
        {
            // The heat-per-area and area lists are paired by index.
            if (q_A.Count != A_g.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double res = 0;
            for (int i = 0; i < q_A.Count; i++)
            {
                // The appliance heat per area is multiplied by each zone's area and summed; empty
                // lists give 0.
                res += q_A[i] * A_g[i];
            }
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < q_A.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += q_A[i].ToString() + " * " + A_g[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("10.3.2.2 F_int_A", "(" + firstExpr + ")", res.ToString()));
            }
            return res;
        }

        /// <summary>
        /// Zie 10.3.2.3 (formule 65)
        /// </summary>
        /// <param name="f_L"></param>
        /// <param name="E_L"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double F_int_L(double f_L, double E_L, double t, RegelgevingTrace trace)
        {
            // A zero period would make the average heat flow infinite, so it is rejected first.
            if (t == 0)
                throw new RegelgevingDelenDoorNulException("t mag niet 0 zijn.");


            // The lighting energy over the period becomes an average heat flow, scaled by the
            // fraction f_L; f_L 0.5, E_L 1000 and t 500 give 1.
            double result = f_L * E_L / t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.3.2.3 F_int_L", f_L.ToString() + " * " + E_L.ToString() + " / " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 10.3.2.4 (formule 66)
        /// </summary>
        /// <param name="f_V"></param>
        /// <param name="E_V"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double F_int_V(double f_V, double E_V, double t, RegelgevingTrace trace)
        {
            // The same zero-period guard as F_int_L.
            if (t == 0)
                throw new RegelgevingDelenDoorNulException("t mag niet 0 zijn.");

            // This works exactly like F_int_L but for ventilation fan energy.
            double result = f_V * E_V / t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("10.3.2.4 F_int_V", f_V.ToString() + " * " + E_V.ToString() + " / " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// This method always returns 0, takes no trace and records nothing, so calls to it leave
        /// no trace item.
        /// </summary>
        public static double F_int_dis()
        {
            return 0;
        }

        /// <summary>
        /// Zie 11.2 formule 69
        /// </summary>
        /// <param name="F_sol"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_sol(List<double> F_sol, double t, RegelgevingTrace trace)
        {
            // Summing the solar heat flows first means the period multiplies the total only once;
            // an empty list gives 0.
            double som = 0.0;
            for (int i = 0; i < F_sol.Count; i++)
            {
                som += F_sol[i];
            }
            // Example: F_sol [100, 50] and t 720 give 150 * 720 = 108000.
            double result = som * t;

            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < F_sol.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += F_sol[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("11.2 Q_sol", "(" + firstExpr + ") * " + t.ToString(), result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Zie 11.2 (formule 70)
        /// </summary>
        /// <param name="F_sh_ob"></param>
        /// <param name="A_sol"></param>
        /// <param name="I_sol"></param>
        /// <param name="F_r"></param>
        /// <param name="F__r"></param>
        /// <returns></returns>
        public static double F_sol(double F_sh_ob, double A_sol, double I_sol, double F_r, double F__r, RegelgevingTrace trace)
        {
            // The shaded incoming flow is reduced by the radiation term F_r * F__r; 1 * 2 * 100 -
            // 0.5 * 20 = 190.
            double result = F_sh_ob * A_sol * I_sol - F_r * F__r;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.2 F_sol", F_sh_ob.ToString() + " * " + A_sol.ToString() + " * " + I_sol.ToString() + " - " + F_r.ToString() + " * " + F__r.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.3 (formuile 71)
        /// </summary>
        /// <param name="F_sh"></param>
        /// <param name="g_gl"></param>
        /// <param name="F_F"></param>
        /// <param name="A_w_p"></param>
        /// <returns></returns>
        public static double A_sol_trans(double F_sh, double g_gl, double F_F, double A_w_p, RegelgevingTrace trace)
        {
            // The frame fraction F_F removes the opaque part of the window area. Example: 1 * 0.6
            // * (1 - 0.3) * 2 = 0.84.
            double result = F_sh * g_gl * (1 - F_F) * A_w_p;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.3 A_sol", F_sh.ToString() + " * " + g_gl.ToString() + " * (1 - " + F_F.ToString() + ") * " + A_w_p.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.4 (formule 72)
        /// </summary>
        /// <param name="a_S_c"></param>
        /// <param name="R_se"></param>
        /// <param name="U_c"></param>
        /// <param name="A_T"></param>
        /// <returns></returns>
        public static double A_sol_dicht(double a_S_c, double R_se, double U_c, double A_T, RegelgevingTrace trace)
        {
            // The effective solar area of an opaque element is a four-way product; 0.6 * 0.04 *
            // 0.3 * 10 = 0.072.
            double result = a_S_c * R_se * U_c * A_T;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.4 A_sol", a_S_c.ToString() + " * " + R_se.ToString() + " * " + U_c.ToString() + " * " + A_T.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.5 (formule 73)
        /// </summary>
        /// <param name="R_se"></param>
        /// <param name="U_c"></param>
        /// <param name="A_T"></param>
        /// <param name="h_r"></param>
        /// <param name="DT_er"></param>
        /// Veelvoorkomende waarde voor soortelijke warmteontwikkeling van de buitenschil is 380 J/(m2K)
        /// Bij bepaling van F_r:
        /// in geval van vuistregel dan F_r=1 (neem waarde van h_r).
        /// Zie formule 77 voor bepaling h_r.
        /// <returns></returns>
        public static double F_r(double R_se, double U_c, double A_T, double h_r, double DT_er, RegelgevingTrace trace)
        {
            // A five-way product with no clamping; 0.04 * 0.3 * 10 * 4.5 * 11 = 5.94. This is one
            // of two F_r overloads; the other takes an angle.
            double result = R_se * U_c * A_T * h_r * DT_er;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.5 F_r", R_se.ToString() + " * " + U_c.ToString() + " * " + A_T.ToString() + " * " + h_r.ToString() + " * " + DT_er.ToString(), result.ToString()));
            return result;
        }

        #region Temperatuurstappenmethode
        /// <summary>
        /// Zie 11.6.2 (formule 76)
        /// </summary>
        private static double b_tr_ve_ss(double H_ue, double H_iu, double n_H_gn_ss, double Q_sol_ss, double T_int_set, double T_e, double t, RegelgevingTrace trace, bool tr)
        {
            // The first part is the unheated space's share of the transfer coefficients, and the
            // gains term lowers it. Example: H_ue 2, H_iu 8, n 0.5, Q_sol 1000, ΔT 20 and t 100
            // give 0.2 - 500 / (10 * 20 * 100) = 0.175.
            double result = (H_ue / (H_iu + H_ue)) - (n_H_gn_ss * Q_sol_ss) / ((H_iu + H_ue) * (T_int_set - T_e) * t);
            if (trace != null)
            {
                // The bool only selects the trace label; transmission and ventilation share one
                // formula.
                string vgnm = "b_tr_ss";
                if (!tr)
                    vgnm = "b_ve_ss";
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 " + vgnm, "(" + H_ue.ToString() + " / (" + H_iu.ToString() + " + " + H_ue.ToString() + ")) - ((" + n_H_gn_ss.ToString() + " * " + Q_sol_ss.ToString() + ") / ((" + H_iu.ToString() + " + " + H_ue.ToString() + ") * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString() + "))", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 76)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <param name="n_H_gn_ss"></param>
        /// <param name="Q_sol_ss"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double b_tr_ss(double H_ue, double H_iu, double n_H_gn_ss, double Q_sol_ss, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // This public entry fixes tr to true so that the trace item is labelled b_tr_ss.
            return b_tr_ve_ss(H_ue, H_iu, n_H_gn_ss, Q_sol_ss, T_int_set, T_e, t, trace, true);
        }

        /// <summary>
        /// Zie 11.6.2 (formule 76)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <param name="n_H_gn_ss"></param>
        /// <param name="Q_sol_ss"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double b_ve_ss(double H_ue, double H_iu, double n_H_gn_ss, double Q_sol_ss, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // This is the same calculation with tr false, so only the label b_ve_ss differs.
            return b_tr_ve_ss(H_ue, H_iu, n_H_gn_ss, Q_sol_ss, T_int_set, T_e, t, trace, false);
        }

        /// <summary>
        /// Zie 11.6.2 (formule 77)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <returns></returns>
        private static double b_tr_ve_ss(double H_ue, double H_iu, RegelgevingTrace trace, bool tr)
        {
            // This formula-77 variant leaves out the solar gains term, so it equals the first part
            // of the formula-76 version; H_ue 2 and H_iu 8 give 0.2.
            double result = (H_ue / (H_iu + H_ue));
            if (trace != null)
            {
                string vgnm = "b_tr_ss";
                if (!tr)
                    vgnm = "b_ve_ss";
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 " + vgnm, H_ue.ToString() + " / (" + H_iu.ToString() + " + " + H_ue.ToString() + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 77)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <returns></returns>
        public static double b_tr_ss(double H_ue, double H_iu, RegelgevingTrace trace)
        {
            // The two-coefficient overload is chosen by argument count and labels the trace
            // b_tr_ss.
            return b_tr_ve_ss(H_ue, H_iu, trace, true);
        }

        /// <summary>
        /// Zie 11.6.2 (formule 77)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <returns></returns>
        public static double b_ve_ss(double H_ue, double H_iu, RegelgevingTrace trace)
        {
            // This has the same arithmetic, with the trace labelled b_ve_ss.
            return b_tr_ve_ss(H_ue, H_iu, trace, false);
        }

        /// <summary>
        /// Zie 11.6.2 (formule 78)
        /// </summary>
        /// <param name="F_sol_ss"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_sol_ss(double F_sol_ss, double t, RegelgevingTrace trace)
        {
            // The solar gain of the unheated space is its heat flow times the period.
            double result = F_sol_ss * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 Q_sol_ss", F_sol_ss.ToString() + " * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 79)
        /// </summary>
        /// <param name="F_sol_ss_in"></param>
        /// <param name="F_sol_w"></param>
        /// <returns></returns>
        public static double F_sol_ss(double F_sol_ss_in, double F_sol_w, RegelgevingTrace trace)
        {
            // The flow through the windows between the spaces is subtracted from the incoming flow
            // to give the net flow.
            double result = F_sol_ss_in - F_sol_w;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 F_sol_ss", F_sol_ss_in.ToString() + " - " + F_sol_w.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 80)
        /// </summary>
        /// <param name="F_sh_ob_ss"></param>
        /// <param name="A_sol_ss"></param>
        /// <param name="I_sol_ss"></param>
        /// <returns></returns>
        public static double F_sol_ss_in(double F_sh_ob_ss, double A_sol_ss, double I_sol_ss, RegelgevingTrace trace)
        {
            // This is a plain product of shading, effective area and irradiation, for the unheated
            // space.
            double result = F_sh_ob_ss * A_sol_ss * I_sol_ss;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 F_sol_ss_in", F_sh_ob_ss.ToString() + " * " + A_sol_ss.ToString() + " * " + I_sol_ss.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 81)
        /// </summary>
        /// <param name="F_ss_k"></param>
        /// <param name="A_k"></param>
        /// <param name="I_sol_k"></param>
        /// <returns></returns>
        public static double F_sol_k(double F_ss_k, double A_k, double I_sol_k, RegelgevingTrace trace)
        {
            // The per-element flow has the same three-factor product as F_sol_ss_in.
            double result = F_ss_k * A_k * I_sol_k;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 F_sol_ss_in", F_ss_k.ToString() + " * " + A_k.ToString() + " * " + I_sol_k.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 82)
        /// </summary>
        /// <param name="F_F_ss"></param>
        /// <param name="A_ss_p"></param>
        /// <returns></returns>
        public static double A_sol_ss(double F_F_ss, double A_ss_p, RegelgevingTrace trace)
        {
            // Example: F_F_ss 0.25 and A_ss_p 2 give 1.5.
            double result = (1 - F_F_ss) * A_ss_p;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 A_sol_ss", "(1 - " + F_F_ss.ToString() + ") * " + A_ss_p.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 83)
        /// </summary>
        /// <param name="a_ss"></param>
        /// <param name="y_ss"></param>
        /// <returns></returns>
        public static double n_gn_ss(double a_ss, double y_ss, RegelgevingTrace trace)
        {
            // This result is always overwritten by one of the two branches below.
            double result = 0;
            // For a ratio of exactly 1 the general quotient would be 0 / 0, so its limit a / (a +
            // 1) is used instead. Example with y 0.5 and a 1: (1 - 0.5) / (1 - 0.25) ≈ 0.667.
            if (y_ss != 1.0)
                result = (1.0 - Math.Pow(y_ss, a_ss)) / (1.0 - Math.Pow(y_ss, a_ss + 1));
            else result = a_ss / (a_ss + 1);
            // The value goes through AfrondenOpVeelVoudNaarOnder with a step of 0.01 before it is
            // traced and returned.
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 0.01);

            if (trace != null)
            {
                // The trace text follows the same y == 1 branch as the calculation.
                string hstr = string.Empty;
                if (y_ss != 1.0)
                    hstr = "(1 - " + y_ss.ToString() + " ^ " + a_ss.ToString() + ") / (1 - " + y_ss.ToString() + " ^ " + a_ss.ToString() + " + 1)";
                else hstr = a_ss.ToString() + " / (" + a_ss.ToString() + " + 1)";
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 n_gn_ss", hstr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 11.6.2 (formule 84)
        /// </summary>
        /// <param name="Q_sol_ss"></param>
        /// <param name="H_ue"></param>
        /// <param name="T_int_set"></param>
        /// <param name="T_e"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double y_ss(double Q_sol_ss, double H_ue, double T_int_set, double T_e, double t, RegelgevingTrace trace)
        {
            // Example: Q_sol_ss 1000, H_ue 5, ΔT 20 and t 100 give 1000 / 10000 = 0.1, which then
            // serves as y in n_gn_ss.
            double result = Q_sol_ss / (H_ue * (T_int_set - T_e) * t);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.6.2 y_H_ss", Q_sol_ss.ToString() + " / (" + H_ue.ToString() + " * (" + T_int_set.ToString() + " - " + T_e.ToString() + ") * " + t.ToString() + ")", result.ToString()));
            return result;
        }
        #endregion Temperatuurstappenmethode

        /// <summary>
        /// Zie 11.7.2 (formule 85)
        /// </summary>
        /// <param name="F_w"></param>
        /// <param name="g_gl_n"></param>
        /// <returns></returns>
        public static double g_gl(double F_w, double g_gl_n, RegelgevingTrace trace)
        {
            // The nominal value times the correction factor, for example 0.9 * 0.6 = 0.54, goes
            // through the 0.05-step helper before it is traced.
            double result = F_w * g_gl_n;
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 0.05);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.2 g_gl", F_w.ToString() + " * " + g_gl_n.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.7.2 (formule 86)
        /// </summary>
        /// <param name="a_gl"></param>
        /// <param name="g_gl_alt"></param>
        /// <param name="g_gl_dif"></param>
        /// <returns></returns>
        public static double g_gl(double a_gl, double g_gl_alt, double g_gl_dif, RegelgevingTrace trace)
        {
            // This linear blend of the two values uses a_gl as the weight; 0.3 * 0.2 + 0.7 * 0.6 =
            // 0.48, before the 0.05-step helper.
            double result = a_gl * g_gl_alt + (1 - a_gl) * g_gl_dif;
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 0.05);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.2 q_gl", a_gl.ToString() + " * " + g_gl_alt.ToString() + " + (1 - " + a_gl.ToString() + ") * " + g_gl_dif.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.7.3 (formule 87)
        /// </summary>
        /// <returns></returns>
        public static double F_sh_gl(RegelgevingTrace trace)
        {
            // This overload returns the constant 1 and records it with the fixed text
            // "Warmtebehoefte".
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.3 F_sh_gl", "Warmtebehoefte", "1"));
            return 1.0;
        }

        /// <summary>
        /// Zie 11.7.3 (formule 87)
        /// </summary>
        /// <param name="f_sh_with"></param>
        /// <param name="g_gl"></param>
        /// <param name="g_gl_sh"></param>
        /// <returns></returns>
        public static double F_sh_gl(double f_sh_with, double g_gl, double g_gl_sh, RegelgevingTrace trace)
        {
            // The time-weighted mix of unshaded and shaded values is divided by the unshaded
            // value. Example: f 0.5, g_gl 0.6 and g_gl_sh 0.2 give (0.3 + 0.1) / 0.6 ≈ 0.667.
            double result = ((1 - f_sh_with) * g_gl + f_sh_with * g_gl_sh) / g_gl;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.3 F_sh_gl", "((1 - " + f_sh_with.ToString() + ") * " + g_gl.ToString() + " + " + f_sh_with.ToString() + " * " + g_gl_sh.ToString() + ") / " + g_gl.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.7.6.2 (formule 88)
        /// </summary>
        /// <param name="R_e"></param>
        /// <param name="U"></param>
        /// <param name="g_gl"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double g_ps(double R_e, double U, double g_gl, double a, RegelgevingTrace trace)
        {
            // A plain four-way product with no rounding, unlike g_gl.
            double result = R_e * U * g_gl * a;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.6.2 g_ps", R_e.ToString() + " * " + U.ToString() + " * " + g_gl.ToString() + " * " + a.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.7.7 (formule 89)
        /// </summary>
        /// <param name="ε"></param>
        /// <returns></returns>
        public static double h_r(double E, RegelgevingTrace trace)
        {
            // Example: E 0.9 gives 4.5; the other h_r overload takes s and T_ss as well.
            double result = 5 * E;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.7 h_r", "5 * " + E.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 11.7.7 (5.8) UNIEC 2.0
        /// Bepaling factor voor de hellingshoek
        /// </summary>
        /// <param name="Hellingshoek"></param>
        /// <returns></returns>
        public static double F_r(double Hellingshoek, RegelgevingTrace trace)
        {
            // The value stays 0 for angles above 90, because no branch assigns it then.
            double resultaat = 0;

            // The branches are checked in order, so an angle of 5 or less, negatives included,
            // gives 1; up to 75 gives 0.75; up to 90 gives 0.5. The trace records only the result,
            // with an empty expression.
            if (Hellingshoek <= 5)
            {
                resultaat = 1;
            }
            else if (Hellingshoek <= 75)
            {
                resultaat = 0.75;
            }
            else if (Hellingshoek <= 90)
            {
                resultaat = 0.5;
            }

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.7 F_r", "", resultaat.ToString()));

            return resultaat;
        }

        /// <summary>
        /// Zie 11.7.7 (5.8) UNIEC 2.0, of (formule 90)
        /// </summary>
        /// <param name="ε"></param>
        /// <param name="s"></param>
        /// <param name="T_ss"></param>
        /// <returns></returns>
        public static double h_r(double E, double s, double T_ss, RegelgevingTrace trace)
        {
            // The temperature is shifted by 273 and cubed. Example: E 0.9, s 5.67e-8 and T_ss 10
            // give 4 * 0.9 * 5.67e-8 * 283³ ≈ 4.63.
            double result = 4 * E * s * Math.Pow(T_ss + 273.0, 3.0);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("11.7.7 h_r", "4 * " + E.ToString() + " * " + s.ToString() + " * (" + T_ss.ToString() + " 273)^3", result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 12.2 (formule 97)
        /// </summary>
        /// <param name="y"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double n_gn(double y, double a, RegelgevingTrace trace)
        {
            double result = 0.0;
            // The cases are tested in the order negative, zero, exactly one, then general; y == 0
            // gives full utilisation 1.
            if (y < 0)
                result = 1.0 / y;
            else if (y == 0)
                result = 1.0;
            else if (y == 1.0)
                result = a / (a + 1.0);
            else result = (1.0 - Math.Pow(y, a)) / (1 - Math.Pow(y, a + 1.0));

            if (trace != null)
            {
                string hstr = string.Empty;
                // The trace builds its text from the same branch order as the calculation.
                if (y < 0)
                    hstr = "1 / " + y.ToString();
                else if (y == 0)
                    hstr = "n_gn = 1";
                else if (y == 1.0)
                    hstr = a.ToString() + " / (" + a.ToString() + " + 1)";
                else hstr = "(1 - " + y.ToString() + " ^ " + a.ToString() + ") / (1 - " + y.ToString() + " ^ " + a.ToString() + " + 1)";
                trace.Items.Add(new RegelgevingTraceItem("12.2 n_gn", hstr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 12.2 (formule 98)
        /// </summary>
        /// <param name="Q_gn"></param>
        /// <param name="Q_ht"></param>
        /// <returns></returns>
        public static double y(double Q_gn, double Q_ht, RegelgevingTrace trace)
        {
            // This ratio of gains to losses is the y fed into n_gn; 4000 / 10000 = 0.4. There is
            // no zero guard on Q_ht.
            double result = Q_gn / Q_ht;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("12.2 y_H", Q_gn.ToString() + " / " + Q_ht.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 12.2 (formule 99)
        /// </summary>
        /// <param name="a_0"></param>
        /// <param name="t"></param>
        /// <param name="t_0"></param>
        /// <returns></returns>
        public static double a(double a_0, double t, double t_0, RegelgevingTrace trace)
        {
            // Example: a_0 1, t 30 and t_0 15 give 3. Because the month-based a overload takes an
            // int first, an int literal as the first argument binds there instead of here.
            double result = a_0 + t / t_0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("12.2 a", a_0.ToString() + " + (" + t.ToString() + " / " + t_0.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 12.3 (formule 100)
        /// </summary>
        /// <param name="y"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double n_ls(double y, double a, RegelgevingTrace trace)
        {
            double result = 0;
            // Zero or negative ratios give full utilisation of losses, so no power of a
            // non-positive y is ever taken.
            if (y <= 0)
                result = 1.0;
            else if (y == 1.0)
                result = a / (a + 1);
            else result = (1.0 - Math.Pow(y, -a)) / (1.0 - Math.Pow(y, -(a + 1.0)));
            if (trace != null)
            {
                string hstr = string.Empty;
                if (y <= 0)
                    hstr = "n_ls = 1";
                else if (y == 1.0)
                    hstr = a.ToString() + " / (" + a.ToString() + " + 1)";
                else hstr = "(1 - " + y.ToString() + " ^ -" + a.ToString() + ") / (1 - " + y.ToString() + " ^ -(" + a.ToString() + " + 1))";
                trace.Items.Add(new RegelgevingTraceItem("12.3 n_ls", hstr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 12.4 (formule 101)
        /// </summary>
        /// <param name="C_m"></param>
        /// <param name="H_tr_adj"></param>
        /// <param name="H_ve_adj"></param>
        /// <returns></returns>
        public static double tau(double C_m, double H_tr_adj, double H_ve_adj, RegelgevingTrace trace)
        {
            // Example: C_m 36000, H_tr_adj 100 and H_ve_adj 100 give (36000 / 3.6) / 200 = 50.
            double result = (C_m / 3.6) / (H_tr_adj + H_ve_adj);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("12.4 t", "(" + C_m.ToString() + " / 3,6) / (" + H_tr_adj.ToString() + " + " + H_ve_adj.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 12.5.2 (formule 102)
        /// </summary>
        /// <param name="D_m"></param>
        /// <param name="A_g_zi"></param>
        /// <returns></returns>
        public static double C_m(double D_m, double A_g_zi, RegelgevingTrace trace = null)
        {
            // This is the capacity per area times zone area; the trace defaults to null.
            double result = D_m * A_g_zi;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("12.5.2 C_m", D_m.ToString() + " * " + A_g_zi.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 13.1 (formule 103)
        /// </summary>
        /// <param name="f_mod_t"></param>
        /// <param name="f_mod_sp"></param>
        /// <param name="H_e;spec"></param>
        /// <param name="H_int;spec"></param>
        /// <returns></returns>
        public static double f_int_set_adj(double f_mod_t, double f_mod_sp, double H_e_spec, double H_int_spec, RegelgevingTrace trace)
        {
            // Example: f_mod_t 0.5, f_mod_sp 1, H_e_spec 2 and H_int_spec 2 give ((1 - 0.5) * 2 +
            // 2) / (2 + 2) = 0.75; with f_mod_t 0 the factor is 1.
            double result = ((1 - f_mod_t * f_mod_sp) * (f_mod_sp * H_e_spec) + H_int_spec) / (f_mod_sp * H_e_spec + H_int_spec);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("13.1 f_int_set_adj", "((1 - " + f_mod_t.ToString() + " * " + f_mod_sp.ToString() + ") * (" + f_mod_sp.ToString() + " * " + H_e_spec.ToString() + ") + " + H_int_spec.ToString() + ") / (" + f_mod_sp.ToString() + " * " + H_e_spec.ToString() + ") + " + H_int_spec.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 13.1 (formule 104)
        /// </summary>
        /// <param name="f_mod_t"></param>
        /// <param name="f_mod_sp"></param>
        /// <param name="H_e;spec"></param>
        /// <param name="θint;set"></param>
        /// <param name="θe;repres"></param>
        /// <param name="H_int;spec"></param>
        /// <returns></returns>
        public static double DT_int_set_equiv(double f_mod_t, double f_mod_sp, double H_e_spec, double T_int_set, double T_e_repres, double H_int_spec, RegelgevingTrace trace)
        {
            // With the same inputs as the f_int_set_adj example and T_int_set 20, T_e_repres 5:
            // 0.5 * 2 * 15 / 4 = 3.75.
            double result = (f_mod_t * f_mod_sp) * (f_mod_sp * H_e_spec) * (T_int_set - T_e_repres) / ((f_mod_sp * H_e_spec) + H_int_spec);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("13.1 T_int_set_equiv", "((" + f_mod_t.ToString() + " * " + f_mod_sp.ToString() + ") * (" + f_mod_sp.ToString() + " * " + H_e_spec.ToString() + ") * (" + T_int_set.ToString() + " - " + T_e_repres.ToString() + ")) / ((" + f_mod_sp.ToString() + " * " + H_e_spec.ToString() + ") + " + H_int_spec.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 13.1 (formule 105)
        /// </summary>
        /// <param name="H_tr_adj"></param>
        /// <param name="H_ve_adj"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double H_e_spec(double H_tr_adj, double H_ve_adj, double A_g, RegelgevingTrace trace)
        {
            // Combined transfer per unit floor area; (100 + 50) / 150 = 1. A_g is not checked
            // here, unlike EP.
            double result = (H_tr_adj + H_ve_adj) / A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("13.1 H_e_spec", "(" + H_tr_adj.ToString() + " + " + H_ve_adj.ToString() + ") / " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 13.3.1 (formule 106)
        /// </summary>
        /// <param name="t_hr_low"></param>
        /// <param name="t"></param>
        /// <param name="c_red_1"></param>
        /// <param name="c_red_2"></param>
        /// <param name="c_red_3"></param>
        /// <returns></returns>
        public static double a_red_night(double t_hr_low, double t, double c_red_1, double c_red_2, double c_red_3, RegelgevingTrace trace)
        {
            double result = 0;
            // The comparison point c_red_2 / (2 * c_red_3) is where the quadratic c1 - c2 x + c3
            // x² reaches its extreme; beyond it that extreme value c1 - c2² / (4 c3) is used
            // instead of the curve.
            if ((t_hr_low / t) > (c_red_2 / (2 * c_red_3)))
            {
                // This is a 24-hour average: the non-reduced hours count as 1 and the t_hr_low
                // hours count at the reduced factor.
                result = ((24 - t_hr_low) + t_hr_low * (c_red_1 - (Math.Pow(c_red_2, 2) / (4 * c_red_3)))) / 24;
                if (trace != null)
                    trace.Items.Add(new RegelgevingTraceItem("13.3.1, 13.4 a_red_night", "((24 - " + t_hr_low.ToString() + ") + " + t_hr_low.ToString() + " * (" + c_red_1.ToString() + " - (" + c_red_2.ToString() + "^2 / 4*" + c_red_3.ToString() + "))) / 24", result.ToString()));
            }
            else
            {
                // Example: t_hr_low 8, t 40 and c 1, 1, 1 give x 0.2, below the point 0.5, so the
                // factor is 1 - 0.2 + 0.04 = 0.84, and (16 + 8 * 0.84) / 24 ≈ 0.947.
                result = ((24 - t_hr_low) + t_hr_low * (c_red_1 - c_red_2 * (t_hr_low / t) + c_red_3 * Math.Pow(t_hr_low / t, 2.0))) / 24;
                if (trace != null)
                    trace.Items.Add(new RegelgevingTraceItem("13.3.1, 13.5 a_red_night", "((24 - " + t_hr_low.ToString() + ") + " + t_hr_low.ToString() + " * (" + c_red_1.ToString() + " - " + c_red_2.ToString() + " * (" + t_hr_low.ToString() + "/" + t.ToString() + ") + " + c_red_3.ToString() + " * (" + t_hr_low.ToString() + "/" + t.ToString() + ")^2))) / 24", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 13.3.1 (formule 107)
        /// </summary>
        /// <param name="t_day_low"></param>
        /// <param name="t"></param>
        /// <param name="c_red_1;wknd"></param>
        /// <param name="c_red_2;wknd"></param>
        /// <param name="c_red_3;wknd"></param>
        /// <returns></returns>
        public static double a_red_wknd(double t_day_low, double t, double c_red_1, double c_red_2, double c_red_3, RegelgevingTrace trace)
        {
            double result = 0;
            // This is the weekly counterpart of a_red_night: days instead of hours, with x = 24 *
            // t_day_low / t compared against the same point.
            if (((24 * t_day_low) / t) > (c_red_2 / (2 * c_red_3)))
            {
                // Example: t_day_low 2, t 40 and c 1, 1, 1 give x 1.2, past 0.5, so the capped
                // factor is 1 - 1/4 = 0.75, and (5 + 2 * 0.75) / 7 ≈ 0.929.
                result = ((7 - t_day_low) + t_day_low * (c_red_1 - (Math.Pow(c_red_2, 2) / (4 * c_red_3)))) / 7;
                if (trace != null)
                    trace.Items.Add(new RegelgevingTraceItem("13.3.1, 13.6 a_red_wknd", "((7 - " + t_day_low.ToString() + ") + " + t_day_low.ToString() + " * (" + c_red_1.ToString() + " - (" + c_red_2.ToString() + "^2 / 4*" + c_red_3.ToString() + "))) / 7", result.ToString()));
            }
            else
            {
                result = ((7 - t_day_low) + t_day_low * (c_red_1 - c_red_2 * ((24 * t_day_low) / t) + c_red_3 * Math.Pow((24 * t_day_low) / t, 2.0))) / 7;
                if (trace != null)
                    trace.Items.Add(new RegelgevingTraceItem("13.3.1, 13.7 a_red_wknd", "((7 - " + t_day_low.ToString() + ") + " + t_day_low.ToString() + " * (" + c_red_1.ToString() + " - " + c_red_2.ToString() + " * (24*" + t_day_low.ToString() + "/" + t.ToString() + ") + " + c_red_3.ToString() + " * (24*" + t_day_low.ToString() + "/" + t.ToString() + ")^2))) / 7", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 13.3.1 (formule 108)
        /// </summary>
        /// <param name="C_m"></param>
        /// <param name="H_tr_adj"></param>
        /// <returns></returns>
        public static double tau_intern(double C_m, double H_tr_adj, RegelgevingTrace trace)
        {
            double result = 0;
            // A zero transmission coefficient gives 0 instead of throwing; otherwise C_m 36000
            // with H_tr_adj 100 gives 100.
            if (Math.Abs(H_tr_adj) > 0)
                result = (C_m / 3.6) / H_tr_adj;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("13.3.1 t;intern", "(" + C_m.ToString() + " / 3,6) / " + H_tr_adj.ToString(), result.ToString()));

            return result;
        }

        /// <summary>
        /// Zie 13.3.2 (formule 109)
        /// </summary>
        /// <param name="b_red"></param>
        /// <param name="t_day_low"></param>
        /// <returns></returns>
        public static double a_red(double b_red, double t_day_low, RegelgevingTrace trace)
        {
            // The t_day_low days count at b_red, the rest at 1. Example: b_red 0.5 and t_day_low 2
            // give (5 + 1) / 7 ≈ 0.857.
            double result = ((7 - t_day_low + b_red * t_day_low) / 7);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("13.3.2 a_red", "((7 - " + t_day_low.ToString() + ") + " + b_red.ToString() + " * " + t_day_low.ToString() + ") / 7", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.1.2, formule 130
        /// </summary>
        /// <param name="E;H;si;gi"></param>
        /// <param name="E;P;aux"></param>
        /// <returns></returns>
        public static double E(List<double> E, List<double> E_aux, RegelgevingTrace trace)
        {
            // Both lists are simply summed together, so their lengths need not match; lists [100,
            // 200] and [10] give 310.
            double result = 0.0;

            foreach (double teller in E)
                result += teller;
            foreach (double teller in E_aux)
                result += teller;

            if (trace != null)
            {
                // The trace shows the two lists as separate bracketed groups joined by " + ".
                string firstExpr = string.Empty;
                string secExpr = string.Empty;
                foreach (double teller in E)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr = "(" + secExpr + ")";
                secExpr = string.Empty;
                foreach (double teller in E_aux)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr += " + (" + secExpr + ")";
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 E", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.1.2 (formule 131)
        /// </summary>
        /// <param name="W;aux;ngen"></param>
        /// <param name="sum;W;aux;Igen;gi"></param>
        /// <param name="W;aux;sol"></param>
        /// <returns></returns>
        public static double W_aux(List<double> W_aux_ngen, List<double> som_W_aux_gen, List<double> W_aux_sol, RegelgevingTrace trace)
        {
            // Each index combines three auxiliary parts for one unit, so all three lists must line
            // up.
            if ((W_aux_ngen.Count != som_W_aux_gen.Count) || (W_aux_ngen.Count != W_aux_sol.Count) || (som_W_aux_gen.Count != W_aux_sol.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0.0;

            // Example: [1, 2], [3, 4] and [5, 6] give 9 + 12 = 21.
            for (int i = 0; i < W_aux_ngen.Count; i++)
                result += W_aux_ngen[i] + som_W_aux_gen[i] + W_aux_sol[i];

            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < W_aux_ngen.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += W_aux_ngen[i].ToString() + " + " + som_W_aux_gen[i].ToString() + " + " + W_aux_sol[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 W_aux", firstExpr, result.ToString()));
            }
            return result;
        }
        /// <summary>
        /// Zie 14.1.2/17.1.3, formule 134 en 169
        /// </summary>
        /// <param name="W;aux;ngen"></param>
        /// <param name="W;aux;Igen;gi"></param>
        /// <returns></returns>
        public static double W_aux(List<double> W_aux_ngen, List<double> W_aux_gen, RegelgevingTrace trace)
        {
            // The two-list overload has the same pairing rule without the solar part; the trace
            // label reads 17.3.
            if (W_aux_ngen.Count != W_aux_gen.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0.0;

            // This is the per-index sum of non-generator and generator auxiliary energy.
            for (int i = 0; i < W_aux_ngen.Count; i++)
                result += W_aux_ngen[i] + W_aux_gen[i];

            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < W_aux_ngen.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += W_aux_ngen[i].ToString() + " + " + W_aux_gen[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("17.3 W_aux", firstExpr, result.ToString()));
            }
            return result;
        }
        /// <summary>
        /// Zie 14.1.2/17.1.3, Tabel 14-3 en 17-2
        /// </summary>
        /// <param name="Q_dis_nren"></param>
        /// <param name="F_gen"></param>
        /// <param name="n_gen"></param>
        /// <returns></returns>
        public static double E(double Q_dis_nren, double F_gen, double n_gen, RegelgevingTrace trace)
        {
            // Only the efficiency is a divisor, so it is the only input guarded.
            if (n_gen == 0)
                throw new RegelgevingDelenDoorNulException("n_gen mag niet 0 zijn.");

            // Example: Q_dis_nren 10000, F_gen 0.5 and n_gen 0.9 give 5000 / 0.9 ≈ 5555.6.
            double result = Q_dis_nren * F_gen / n_gen;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 (H), 17.1.3 (C) E", Q_dis_nren.ToString() + " * " + F_gen.ToString() + " / " + n_gen.ToString(), result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 14.1.2/17.1.3, Tabel 14-4 en 17-3
        /// </summary>
        /// <param name="Q_dis"></param>
        /// <param name="Q_ren"></param>
        /// <returns></returns>
        public static double Q_dis_nren(double Q_dis, double Q_ren, RegelgevingTrace trace)
        {
            // Renewable input is subtracted from the distributed heat; the result is not clamped
            // at zero.
            double result = Q_dis - Q_ren;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 (H), 17.1.3 (C) Q_dis_nren", Q_dis.ToString() + " - " + Q_ren.ToString(), result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 14.1.2, Tabel 14-5
        /// </summary>
        /// <param name="Q_em"></param>
        /// <param name="Q_AHU"></param>
        /// <returns></returns>
        public static double Q_dis(List<double> Q_em, List<double> Q_AHU, double n_dis, RegelgevingTrace trace)
        {
            // The distribution efficiency is the divisor for the combined sum, so zero is rejected
            // before summing.
            if (n_dis == 0)
                throw new RegelgevingDelenDoorNulException("n_dis mag niet 0 zijn");

            // The emission and air-handling needs are summed into one total before the single
            // division; em [600, 400], AHU [0] and n_dis 0.8 give 1250.
            double result = 0.0;
            foreach (double teller in Q_em)
                result += teller;
            foreach (double teller in Q_AHU)
                result += teller;
            result /= n_dis;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                string secExpr = string.Empty;
                foreach (double teller in Q_em)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr = "(" + secExpr + ")";
                secExpr = string.Empty;
                foreach (double teller in Q_AHU)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr += "(" + secExpr + ")";
                firstExpr += " / " + n_dis.ToString();
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 Q_dis", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.1.2, tabel 14-6
        /// </summary>
        /// <param name="Q_nd"></param>
        /// <param name="n_em"></param>
        /// <returns></returns>
        public static double Q_em(double Q_nd, double n_em, RegelgevingTrace trace)
        {
            // The emission efficiency divides the need, so zero is rejected.
            if (n_em == 0)
                throw new RegelgevingDelenDoorNulException("n_em mag niet 0 zijn.");

            // Example: Q_nd 1000 and n_em 0.95 give about 1052.6.
            double result = Q_nd / n_em;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 Q_em", Q_nd.ToString() + " / " + n_em.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.1.2, tabel 14-8
        /// </summary>
        /// <param name="Q_dis"></param>
        /// <returns></returns>
        public static double Q_dis_an(List<double> Q_dis, RegelgevingTrace trace)
        {
            // A plain sum of distributed heat; an empty list gives 0.
            double result = 0.0;
            foreach (double teller in Q_dis)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in Q_dis)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("14.1.2 Q_dis_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.3.2 (formule 167)
        /// </summary>
        /// <param name="n_dis;int"></param>
        /// <param name="n_dis;ext"></param>
        /// <param name="n_dis;distant"></param>
        /// <returns></returns>
        public static double n_dis(double n_dis_int, double n_dis_ext, double n_dis_distant, RegelgevingTrace trace)
        {
            // The three partial efficiencies multiply; 0.9 * 0.95 * 1 = 0.855.
            double result = n_dis_int * n_dis_ext * n_dis_distant;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.3.2 n_dis", n_dis_int.ToString() + " * " + n_dis_ext.ToString() + " * " + n_dis_distant.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.3.2/17.4.2 (formule 168 en 170)
        /// </summary>
        /// <param name="n_dis;int;ref"></param>
        /// <param name="n_dis;int;cor"></param>
        /// <param name="n_dis;int;sto"></param>
        /// <returns></returns>
        public static double n_dis_int(double n_dis_int_ref, double n_dis_int_cor, double n_dis_int_sto, RegelgevingTrace trace)
        {
            // The storage term is subtracted after the product; 1 * 0.95 - 0.02 = 0.93.
            double result = n_dis_int_ref * n_dis_int_cor - n_dis_int_sto;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.3.2 n_dis_int", n_dis_int_ref.ToString() + " * " + n_dis_int_cor.ToString() + " * " + n_dis_int_sto.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.3.3.2.1 (formule 184)
        /// </summary>
        /// <param name="αdis"></param>
        /// <returns></returns>
        public static double n_dis_int(double a_dis, RegelgevingTrace trace)
        {
            // The efficiency falls as the loss factor grows; a_dis 0.12 gives 1 / 1.12 ≈ 0.8929.
            double result = 1.0 / (1.0 + a_dis);
            // Floor(100x + 0.5) / 100 rounds half up to two decimals, so 0.8929 becomes
            // Floor(89.79) / 100 = 0.89.
            result = System.Math.Floor((100.0 * result) + 0.5) / 100.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.3.3.2.1 n_dis_int", "1 / (1 + " + a_dis.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.3.3.2.2
        /// </summary>
        /// <param name="a_dis_tabel"></param>
        /// <param name="verwarming"></param>
        /// <returns></returns>
        public static double a_dis_koelmiddel(double a_dis_tabel, bool verwarming, RegelgevingTrace trace)
        {
            double result = 0;
            // The subtraction is 0.08 in heating mode and 0.01 otherwise; a table value of 0.2
            // becomes 0.12 for heating.
            if (verwarming)
                result = a_dis_tabel - 0.08;
            else result = a_dis_tabel - 0.01;
            if (trace != null)
            {
                string hstr = string.Empty;
                if (verwarming)
                    hstr = a_dis_tabel.ToString() + " - 0,08";
                else hstr = a_dis_tabel.ToString() + " - 0,01";
                trace.Items.Add(new RegelgevingTraceItem("14.3.3.2.2 a_dis_koelmiddel", hstr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.3.4.1 (formule 185)
        /// </summary>
        /// <param name="Q_dis;an"></param>
        /// <param name="som_Q_dis;ls"></param>
        /// <returns></returns>
        public static double n_dis_ext(double Q_dis_an, List<double> Q_dis_ls, RegelgevingTrace trace)
        {
            // The losses are summed first and then placed beside the annual heat in the ratio.
            double result = 0;
            foreach (double teller in Q_dis_ls)
                result += teller;
            // Example: Q_dis_an 10000 with losses [600, 400] gives 10000 / 11000 ≈ 0.909, which
            // then goes through the 0.05-step helper.
            result = Q_dis_an / (Q_dis_an + result);
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 0.05);
            if (trace != null)
            {
                string hstr = string.Empty;
                foreach (double teller in Q_dis_ls)
                {
                    if (hstr != string.Empty)
                        hstr += " + ";
                    hstr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("14.3.4.1 n_dis_ext", Q_dis_an.ToString() + " / (" + Q_dis_an.ToString() + " + " + result + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.3.4.2 (formule 186)
        /// </summary>
        /// <param name="som_Q_em"></param>
        /// <param name="som_Q_AHU;nd"></param>
        /// <param name="n_dis;int"></param>
        /// <returns></returns>
        public static double Q_dis_an(List<double> som_Q_em, List<double> som_Q_AHU, double n_dis_int, RegelgevingTrace trace)
        {
            double result = 0.0;
            // Zero and negative efficiencies are both rejected, because the efficiency is the
            // divisor.
            if (n_dis_int <= 0)
                throw new RegelgevingDelenDoorNulException("Intern distributierendement mag niet 0 zijn.");
            // LINQ Sum adds each list on its own, so the two lists may have different lengths.
            // Example: em [1000, 500], AHU [200] and n 0.9 give 1700 / 0.9 ≈ 1888.9.
            result = som_Q_em.Sum() + som_Q_AHU.Sum();
            result /= n_dis_int;
            if (trace != null)
            {
                string hstr = string.Empty;
                // The trace pairs entries by the index of the emission list and writes "0" where
                // the AHU list has no entry at that index.
                for (int i = 0; i < som_Q_em.Count; i++)
                    hstr += "(" + som_Q_em[i].ToString() + " + " + (i < som_Q_AHU.Count ? som_Q_AHU[i].ToString() : "0") + ")";
                hstr = "(" + hstr + ")";
                hstr += " / " + n_dis_int.ToString();
                trace.Items.Add(new RegelgevingTraceItem("14.3.4 Q_dis_an", hstr, result.ToString()));
            }
            return result;
        }
        /// <summary>
        /// Zie 14.3.4.2 (formule 187)
        /// </summary>
        /// <param name="t_on"></param>
        /// <param name="θcirc"></param>
        /// <param name="θe;avg"></param>
        /// <param name="L"></param>
        /// <param name="R;H;dis"></param>
        /// <returns></returns>
        public static double Q_dis_ls(double t_on, double T_circ, double T_e_avg, List<double> L, List<double> R_H_dis, RegelgevingTrace trace)
        {
            // Lengths and thermal resistances are paired per pipe segment.
            if (L.Count != R_H_dis.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

            double fzt1 = 0.0;
            for (int i = 0; i < L.Count; i++)
            {
                // A zero resistance throws before any sum is used, so one bad segment stops the
                // whole calculation.
                if (R_H_dis[i] == 0)
                    throw new RegelgevingDelenDoorNulException("R_H_dis mag niet 0 zijn.");
                fzt1 += L[i] / R_H_dis[i];
            }

            // Example: L [10] and R [2] give 5, and with t_on 100 and 60 - 10 the loss is 100 * 50
            // * 5 = 25000.
            double result = t_on * (T_circ - T_e_avg) * fzt1;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (R_H_dis[i] == 0)
                        throw new RegelgevingDelenDoorNulException("R_H_dis mag niet 0 zijn.");
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " / " + R_H_dis[i].ToString();
                }
                firstExpr = t_on.ToString() + " * (" + T_circ.ToString() + " - " + T_e_avg.ToString() + ") * " + result.ToString() + "";
                trace.Items.Add(new RegelgevingTraceItem("14.3.4.1 Q_dis_ls", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.3.4.2 (formule 188)
        /// </summary>
        /// <param name="l_k"></param>
        /// <param name="D_u"></param>
        /// <param name="d_u"></param>
        /// <param name="l_g"></param>
        /// <param name="h"></param>
        /// <param name="f_x"></param>
        /// <returns></returns>
        public static double R_H_dis(double l_k, double D_u, double d_u, double l_g, double h, double f_x, RegelgevingTrace trace)
        {
            // The conductivity is replaced, before use, by the result of the 0.005-step helper, so
            // both the formula and the trace use that adjusted value.
            l_k = Regelgeving.Extensions.AfrondenOpVeelVoudNaarBoven(l_k, 0.005);
            // Math.Log is the natural logarithm. The pipe-insulation term and the ground term are
            // added and then divided by f_x.
            double result = ((1.0 / (2.0 * Math.PI * l_k)) * Math.Log(D_u / d_u) + (1.0 / (2.0 * Math.PI * l_g)) * Math.Log(4.0 * h / D_u)) / f_x;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.3.4.2 R_H_dis", "((1 / (2 * PI * " + l_k.ToString() + ")) * ln(" + D_u.ToString() + " / " + d_u.ToString() + ") + (1 / (2 * PI * " + l_g.ToString() + ")) * ln(4 * " + h.ToString() + " / " + D_u.ToString() + ")) / " + f_x.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.4.2 (formule 190)
        /// </summary>
        /// <param name="f_nd"></param>
        /// <param name="Q_AHU_nd"></param>
        /// <param name="n_AHU_em"></param>
        /// <returns></returns>
        public static double Q_H_AHU(double f_nd, double Q_AHU_nd, double n_AHU_em, RegelgevingTrace trace)
        {
            // hier moet wel nul of positieve waarde uitkomen
            double result = f_nd * (Q_AHU_nd / n_AHU_em);
            // The product is clamped at zero after it is computed. Example: f_nd 0.6, Q_AHU_nd
            // 1000 and n_AHU_em 0.8 give 750.
            if (result < 0) result = 0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.4.2 Q_AHU", f_nd.ToString() + " * (" + Q_AHU_nd.ToString() + " / " + n_AHU_em.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.4.2 (formule 191)
        /// </summary>
        /// <param name="p_a"></param>
        /// <param name="c_a"></param>
        /// <param name="q_AHU;ve;mn"></param>
        /// <param name="θAHU;sup"></param>
        /// <param name="ΔθAHU;fans"></param>
        /// <param name="θAHU;mix"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_AHU_nd(double p_a, double c_a, double q_AHU_ve_mn, double T_AHU_sup, double DT_AHU_fans, double T_AHU_mix, double t, RegelgevingTrace trace)
        {
            // Example: p_a 1.2, c_a 1000, flow 100, supply 18 with fan rise 1 and mix 10, and t
            // 100 give 1.2 * 100 * 7 * 100 = 84000; a mix above the fan-corrected supply makes it
            // negative.
            double result = (p_a * c_a / 1000) * q_AHU_ve_mn * ((T_AHU_sup - DT_AHU_fans) - T_AHU_mix) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.4.2 Q_AHU_nd", " ((" + p_a.ToString() + " * " + c_a.ToString() + ") / 1000) * " + q_AHU_ve_mn.ToString() + " * ((" + T_AHU_sup.ToString() + " - " + DT_AHU_fans.ToString() + ") - " + T_AHU_mix.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.4.2 (formule 192 en 210)
        /// </summary>
        /// <param name="f_AHU_mix"></param>
        /// <param name="θAHU_return"></param>
        /// <param name="θe"></param>
        /// <returns></returns>
        public static double T_AHU_mix(double f_AHU_mix, double T_AHU_return, double T_e, RegelgevingTrace trace)
        {
            // A linear blend of return and outside air; f_AHU_mix 0.3 with 20 and 0 gives 6.
            double result = f_AHU_mix * T_AHU_return + (1 - f_AHU_mix) * T_e;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.4.2 (H), 17.4.2 (C) T_AHU_mix", f_AHU_mix.ToString() + " * " + T_AHU_return.ToString() + " + (1 - " + f_AHU_mix.ToString() + ") * " + T_e.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.4.2 (formule 193 en 211)
        /// </summary>
        /// <param name="T_int_set"></param>
        /// <returns></returns>
        public static double T_AHU_return(double T_int_set, RegelgevingTrace trace)
        {
            // Return air equals the set-point; the method exists to record that step in the trace.
            double result = T_int_set;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.4.2 (H), 17.4.2 (C) T_AHU_return", T_int_set.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.4.3 (formule 194)
        /// </summary>
        /// <param name="T_int;set"></param>
        /// <param name="T_AHU;sup"></param>
        /// <param name="θe"></param>
        /// <returns></returns>
        public static double b_ve_mech_AHU(double T_int_set, double T_AHU_sup, double T_e, RegelgevingTrace trace)
        {
            // The same zero-difference guard as b_ve, because the same denominator is used.
            if ((T_int_set - T_e) == 0)
                throw new RegelgevingDelenDoorNulException("T_int_set - T_e mag niet gelijk zijn aan 0.");
            // Example: set-point 20, AHU supply 16 and outside 0 give 0.2, just like b_ve with
            // these values.
            double result = (T_int_set - T_AHU_sup) / (T_int_set - T_e);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.4.3 b_ve_mech_AHU", "(" + T_int_set.ToString() + " - " + T_AHU_sup.ToString() + ") / (" + T_int_set.ToString() + " - " + T_e.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// The one-argument Q_ren returns the solar gain unchanged; the two-argument overload
        /// scales it and the three-argument one also subtracts storage loss.
        /// </summary>
        public static double Q_ren(double Q_sol, RegelgevingTrace trace)
        {
            double result = Q_sol;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.5.2 Q_ren", Q_sol.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// The solar gain is scaled by the thermal fraction; 0.8 * 2000 = 1600.
        /// </summary>
        public static double Q_ren(double f_PVT_th, double Q_sol, RegelgevingTrace trace)
        {
            double result = f_PVT_th * Q_sol;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.5.3 Q_ren", f_PVT_th.ToString() + " * " + Q_sol.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.6.2 (formule 218)
        /// </summary>
        /// <param name="F_gen_pref"></param>
        /// <returns></returns>
        public static double F_gen(double F_gen_pref, RegelgevingTrace trace)
        {
            // Whatever the preferred generator does not cover goes to the rest; a preferred share
            // of 0.7 leaves 0.3.
            double result = 1.0 - F_gen_pref;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.6.2 F_gen", "1 - " + F_gen_pref.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.6.2 (formule 219)
        /// </summary>
        /// <param name="F_gen_pref"></param>
        /// <param name="N_npref"></param>
        /// <returns></returns>
        public static double F_gen(double F_gen_pref, double N_npref, RegelgevingTrace trace)
        {
            // That remainder is split evenly over the non-preferred generators; 0.3 / 3 = 0.1
            // each.
            double result = (1.0 - F_gen_pref) / N_npref;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.6.2 F_gen", "(1 - " + F_gen_pref.ToString() + ") / " + N_npref.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.6.2 (formule 217)
        /// </summary>
        /// <param name="F_gen_pref"></param>
        /// <param name="n_gen_pref"></param>
        /// <param name="f_P_del_pref"></param>
        /// <param name="F_gen"></param>
        /// <param name="n_gen"></param>
        /// <param name="f_P_del"></param>
        /// <returns></returns>
        public static double n_gen(double F_gen_pref, double n_gen_pref, double f_P_del_pref, List<double> F_gen, List<double> n_gen, List<double> f_P_del, RegelgevingTrace trace)
        {
            // Fraction, efficiency and factor are paired per non-preferred generator.
            if ((F_gen.Count != n_gen.Count) || (F_gen.Count != f_P_del.Count) || (n_gen.Count != f_P_del.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < F_gen.Count; i++)
                result += F_gen[i] / (n_gen[i] * f_P_del[i]);
            // The reciprocal of the summed terms gives the combined value. Example: 0.8 / 0.9 ≈
            // 0.889 plus 0.2 / 1 gives 1.089, so the result is about 0.918.
            result = 1.0 / (F_gen_pref / (n_gen_pref * f_P_del_pref) + result);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < F_gen.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += F_gen[i].ToString() + " / (" + n_gen[i].ToString() + " * " + f_P_del[i].ToString() + ")";
                }
                firstExpr = "1 / " + F_gen_pref.ToString() + " / (" + n_gen_pref.ToString() + " * " + f_P_del_pref.ToString() + ") + " + firstExpr + "".ToString();
                trace.Items.Add(new RegelgevingTraceItem("14.6.2 n_gen", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.6.3.2 (formule 220)
        /// </summary>
        /// <param name="P_gen_pref"></param>
        /// <param name="P_em"></param>
        /// <returns></returns>
        public static double b_gen_H(double P_gen_pref, double P_em, RegelgevingTrace trace)
        {
            // The emission power is the divisor, so zero is rejected.
            if (P_em == 0)
                throw new RegelgevingDelenDoorNulException("P_em mag niet 0 zijn.");

            // Example: P_gen_pref 10 and P_em 5 give 2.
            double result = P_gen_pref / P_em;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.6.3.2 b_gen", P_gen_pref.ToString() + " / " + P_em.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// tabel 14-19 Zie 14.6.3.2 (formule 221)
        /// </summary>
        /// <param name="som_Q_nd_zi"></param>
        /// <returns></returns>
        public static double P_em(List<double> som_Q_nd_zi, RegelgevingTrace trace)
        {
            // The zone needs are summed before dividing by 4000; [8000, 4000] gives 3.
            double result = 0;
            foreach (double teller in som_Q_nd_zi)
                result += teller;
            result /= 4000;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in som_Q_nd_zi)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr += " / 4000";
                trace.Items.Add(new RegelgevingTraceItem("14.6.3.2", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// zie 14.7.2.2 (formule 224)
        /// </summary>
        /// <param name="P_aux_pu_hd"></param>
        /// <param name="t_aux_pu_hd"></param>
        /// <param name="P_aux_pu_ad"></param>
        /// <param name="t_aux_pu_ad"></param>
        /// <returns></returns>
        public static double W_aux_ngen(double P_aux_pu_hd, double t_aux_pu_hd, double P_aux_pu_ad, double t_aux_pu_ad, RegelgevingTrace trace)
        {
            // Two pump modes, each power times its hours, are added; 0.05 * 100 + 0.02 * 200 = 9.
            double result = P_aux_pu_hd * t_aux_pu_hd + P_aux_pu_ad * t_aux_pu_ad;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.7.2.2 W_aux_ngen", P_aux_pu_hd.ToString() + " * " + t_aux_pu_hd.ToString() + " + " + P_aux_pu_ad.ToString() + " * " + t_aux_pu_ad.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.7.2.3 (formule 225 en 226)
        /// </summary>
        /// <param name="P_aux_pu_hd_spec"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double P_aux_pu_hd(double P_aux_pu_hd_spec, List<double> A_g, RegelgevingTrace trace)
        {
            // The zone areas are summed once, then multiplied by the specific power; 0.1 with
            // [100, 50] gives 15.
            double result = 0;
            foreach (double teller in A_g)
                result += teller;
            result = P_aux_pu_hd_spec * result;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in A_g)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = P_aux_pu_hd_spec.ToString() + " * " + result.ToString();
                trace.Items.Add(new RegelgevingTraceItem("14.7.2.3 P_aux_pu_hd", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.7.2.3 (formule 225 en 227)
        /// </summary>
        /// <param name="P_aux_pu_ad_spec"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double P_aux_pu_ad(double P_aux_pu_ad_spec, List<double> A_g, RegelgevingTrace trace)
        {
            // This works the same way as P_aux_pu_hd, with the other specific power.
            double result = 0;
            foreach (double teller in A_g)
                result += teller;
            result = P_aux_pu_ad_spec * result;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in A_g)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = P_aux_pu_ad_spec.ToString() + " * " + result.ToString();
                trace.Items.Add(new RegelgevingTraceItem("14.7.2.3 P_aux_pu_ad", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 14.7.2.3 (formule 228)
        /// </summary>
        /// <param name="Q_dis;nren"></param>
        /// <param name="P_em"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double t_aux_pu_hd(double Q_dis_nren, double P_em, double t, RegelgevingTrace trace)
        {
            // The trace writes the 3.5 multiplier as 7 / 2. Example: Q_dis_nren 7000 and P_em 2
            // give 7000 / 2000 * 3.5 = 12.25.
            double result = Q_dis_nren / (1000 * P_em) * 3.5;
            // Pump hours are capped at half the period; with t 20 the 12.25 above becomes 10.
            if (result > (t / 2.0))
                result = t / 2.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.7.2.3 t_aux_pu_hd", "(" + Q_dis_nren.ToString() + " / (1000 * " + P_em.ToString() + ")) * (7 / 2)", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.7.3.2 (formule 232)
        /// </summary>
        /// <param name="P_aux_gen_e;pu"></param>
        /// <param name="t"></param>
        /// <param name="P_aux_gen_v;spec"></param>
        /// <param name="P_aux_gen_sp;spec"></param>
        /// <param name="P_gen"></param>
        /// <param name="t_on"></param>
        /// <returns></returns>
        public static double W_aux_gen(double P_aux_gen_e, double t, double P_aux_gen_v_spec, double P_aux_gen_sp_spec, double P_gen, double t_on, RegelgevingTrace trace)
        {
            // Standby power runs for the whole period, and specific power scaled by generator
            // power runs only for t_on; 0.01 * 720 + 0.003 * 10 * 100 = 10.2.
            double result = P_aux_gen_e * t + (P_aux_gen_v_spec + P_aux_gen_sp_spec) * P_gen * t_on;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.7.3.2 W_aux_gen", P_aux_gen_e.ToString() + " * " + t.ToString() + " + (" + P_aux_gen_v_spec.ToString() + " + " + P_aux_gen_sp_spec.ToString() + ") * " + P_gen.ToString() + " * " + t_on.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.7.3.2 (formule 233)
        /// </summary>
        /// <param name="Q_dis"></param>
        /// <param name="F_gen"></param>
        /// <param name="P_gen"></param>
        /// <param name="f_gen;ctr"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double t_on(double Q_dis, double F_gen, double P_gen, double f_gen_ctr, double t, RegelgevingTrace trace)
        {
            // When generator power times the control factor is not positive, the generator is
            // taken as on for the whole period t.
            double result = t;
            if (P_gen * f_gen_ctr > 0)
                result = (Q_dis * F_gen * 1.1) / (1000 * P_gen * f_gen_ctr);
            // Running time is capped at the period length.
            if (result > t)
                result = t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("14.7.3.2 t_on", "(" + Q_dis.ToString() + " * " + F_gen.ToString() + " * 1.1) / (1000 * " + P_gen.ToString() + " * " + f_gen_ctr.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 14.7.3.2 (formule 235)
        /// </summary>
        /// <param name="som_Q_nd_zi"></param>
        /// <returns></returns>
        public static double P_gen(List<double> som_Q_nd_zi, RegelgevingTrace trace)
        {
            double result = 0.0;
            foreach (double teller in som_Q_nd_zi)
                result += teller;
            // A zero or negative total need gives power 0 and skips the rounding helper.
            if (result <= 0)
                result = 0;
            else
            {
                // Otherwise the total is divided by 4000, so [8000, 4000] gives 3 before
                // AfrondenVolgensBijlageJNaarBoven.
                result /= 4000.0;
                result = Extensions.AfrondenVolgensBijlageJNaarBoven(result);
            }
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in som_Q_nd_zi)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("14.7.3.2 P_gen", "(" + firstExpr + ") / 4000", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 16.2 (formule 317)
        /// </summary>
        /// <param name="W_L"></param>
        /// <param name="W_P"></param>
        /// <returns></returns>
        public static double E_L(double W_L, double W_P, RegelgevingTrace trace)
        {
            // Example: W_L 100 and W_P 20 give 120 * 3.6 = 432.
            double result = (W_L + W_P) * 3.6;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.2 E_L", "(" + W_L.ToString() + " + " + W_P.ToString() + ") * 3.6", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 16.2 (formule 319)
        /// </summary>
        /// <param name="P_n"></param>
        /// <param name="F_C"></param>
        /// <param name="t_D"></param>
        /// <param name="F_o_D"></param>
        /// <param name="F_D"></param>
        /// <param name="t_N"></param>
        /// <param name="F_o_N"></param>
        /// <returns></returns>
        public static double W_L(double P_n, double F_C, double t_D, double F_o_D, double F_D, double t_N, double F_o_N, RegelgevingTrace trace)
        {
            // Daytime hours are weighted by occupancy and daylight factors, night hours only by
            // occupancy. Example: 1000 * 1 * (2000 * 0.9 * 0.8 + 500 * 1) / 1000 = 1940.
            double result = P_n * F_C * (t_D * F_o_D * F_D + t_N * F_o_N) / 1000.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.2 W_L", "(" + P_n.ToString() + " * " + F_C.ToString() + ") * ((" + t_D.ToString() + " * " + F_o_D.ToString() + " * " + F_D.ToString() + ") + (" + t_N.ToString() + " * " + F_o_D.ToString() + ")) / 1000", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 16.2 (formule 318)
        /// </summary>
        /// <param name="e_P"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double W_P(double e_P, double A_g, RegelgevingTrace trace)
        {
            // This is the specific parasitic energy times area; 0.5 * 100 = 50. The argument-free
            // W_P always gives 0.
            double result = e_P * A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.2 W_P", e_P.ToString() + " * " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Tabel 16-2 (woningen) / tabel 16-3 (overige gebruiksfuncties) Zie 16.2
        /// </summary>
        /// <param name="A_g"></param>
        /// <param name="W_L;spec"></param>
        /// <returns></returns>
        public static double W_L(double A_g, double W_L_spec, RegelgevingTrace trace)
        {
            // This two-argument W_L overload is chosen by count and uses the table value per area
            // instead of formula 319.
            double result = A_g * W_L_spec;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.2 W_L woonfuctie", A_g.ToString() + " * " + W_L_spec.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 16.2 (formule 319/321)
        /// </summary>
        /// <returns></returns>
        public static double W_P(RegelgevingTrace trace)
        {
            // The no-argument W_P always returns 0 and records that in the trace.
            double result = 0.0; // Volgens II.2.9 van Excelsheet EPGPreview_Labels_Excel_03II_20200902.xlsm
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.2 W_P", "0", result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 16.2 (formule 323)
        /// </summary>
        /// <param name="P_n_armature"></param>
        /// <returns></returns>
        public static double P_n(List<double> P_n_armature, RegelgevingTrace trace)
        {
            // The fitting powers are summed and the total then goes through
            // AfrondenVolgensBijlageJNaarBoven.
            double result = 0;
            foreach (double teller in P_n_armature)
                result += teller;
            result = Extensions.AfrondenVolgensBijlageJNaarBoven(result);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in P_n_armature)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("16.3.2 P_n", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 16.2 (formule 324)
        /// </summary>
        /// <param name="P_n;spec"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double P_n(double P_n_spec, double A_g, RegelgevingTrace trace)
        {
            // The area-based P_n overload has no rounding, unlike the list version.
            double result = P_n_spec * A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.3.3 P_n", P_n_spec.ToString() + " * " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 16.4.3 (formule 325)
        /// </summary>
        /// <param name="F_D;art;0"></param>
        /// <returns></returns>
        public static double F_D(double F_D_art_0, RegelgevingTrace trace)
        {
            // The input is passed through unchanged so that the trace shows which value was taken.
            double result = F_D_art_0; //aanname bij verblijfsgebieden met een zeer kleine daglichttoetredende oppervlakte
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.4.3 F_D_art_0", F_D_art_0.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 16.4.3 (zie formule 326)
        /// </summary>
        /// <param name="F_D;dayl"></param>
        /// <param name="f_dayl"></param>
        /// <param name="F_D;art"></param>
        /// <returns></returns>
        public static double F_D(double F_D_dayl, double f_dayl, double F_D_art, RegelgevingTrace trace)
        {
            // Daylight and artificial-light factors are blended by the daylight fraction; 0.7 *
            // 0.4 + 1 * 0.6 = 0.88.
            double result = F_D_dayl * f_dayl + F_D_art * (1 - f_dayl);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.4.3 F_D", F_D_dayl.ToString() + " * " + f_dayl.ToString() + " + " + F_D_art.ToString() + " * (1 - " + f_dayl.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// zie 16.4.3 (zie formule 326)
        /// </summary>
        /// <param name="A;dayl"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        public static double f_dayl(double A_dayl, double A_g, RegelgevingTrace trace)
        {
            // An exactly zero floor area is rejected before the division.
            if (A_g == 0)
                throw new RegelgevingDelenDoorNulException("A_g mag niet gelijk zijn aan 0.");

            // Example: 10 / 100 = 0.1.
            double result = A_dayl / A_g;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.4.3 f_dayl", A_dayl.ToString() + " / " + A_g.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 16.5.2 (zie formule 327)
        /// </summary>
        /// <param name="A;dayl;vert"></param>
        /// <param name="A;dayl;hor"></param>
        /// <param name="A_overlap"></param>
        /// <returns></returns>
        public static double A_dayl(double A_dayl_vert, double A_dayl_hor, double A_overlap, RegelgevingTrace trace)
        {
            // The overlap is subtracted so that area counted as both vertical and horizontal
            // daylight area counts once; 6 + 4 - 1 = 9.
            double result = A_dayl_vert + A_dayl_hor - A_overlap;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.5.2 A_dayl", A_dayl_vert.ToString() + " + " + A_dayl_hor.ToString() + " - " + A_overlap.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 16.5.3 (zie formule 328)
        /// </summary>
        /// <param name="A_dayl_vert_i"></param>
        /// <returns></returns>
        public static double A_dayl_vert(List<double> A_dayl_vert_i, RegelgevingTrace trace)
        {
            // A plain sum of the vertical openings; an empty list gives 0.
            double result = 0;
            foreach (double teller in A_dayl_vert_i)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in A_dayl_vert_i)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("16.5.3 A_dayl_vert", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 16.5.4
        /// </summary>
        /// <param name="A_dayl_hor_i"></param>
        /// <param name="b_dayl_hor_i"></param>
        /// <returns></returns>
        public static double A_dayl_hor(List<double> A_dayl_hor_i, List<double> b_dayl_hor_i, RegelgevingTrace trace)
        {
            // Each horizontal opening is paired with its own weight factor.
            if (A_dayl_hor_i.Count != b_dayl_hor_i.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

            double result = 0;
            // Example: areas [2, 1] with weights [2, 3] give 7; a weight of 0 excludes an opening.
            for (int i = 0; i < A_dayl_hor_i.Count; i++)
                result += A_dayl_hor_i[i] * b_dayl_hor_i[i];
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < A_dayl_hor_i.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += A_dayl_hor_i[i].ToString() + " * " + b_dayl_hor_i[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("16.5.4 A_dayl_hor", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 16.5.6 (zie formule 328) aanpassing bij PvC-Beoordelingsrichtlijn 20-11-2024 
        /// </summary>
        /// <param name="h_d"></param>
        /// <param name="a"></param>
        /// <param name="LTA"></param>
        /// <returns></returns>
        public static double b_dayl_hor(double h_d, double a, double LTA, RegelgevingTrace trace)
        {
            double result = 0;
            double teller = h_d * a * LTA;
            // Thresholds on the product h_d * a * LTA: up to 0.5 gives 0, up to 0.85 gives 2,
            // higher gives 3. Example: 1 * 0.9 * 0.8 = 0.72 gives 2.
            if (teller <= 0.5)
                result = 0;
            else if (teller <= 0.85)
                result = 2.0;
            else result = 3.0;
            if (trace != null)
            {
                // The trace shows the product that decided the threshold, not a formula with the
                // result.
                string firstExpr = h_d.ToString() + " * " + a.ToString() + " * " + LTA.ToString() + " = " + teller.ToString();
                trace.Items.Add(new RegelgevingTraceItem("16.5.6 b_dayl_hor", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 16.5.6 (zie formule 329)
        /// </summary>
        /// <param name="bo_d"></param>
        /// <param name="o_d"></param>
        /// <returns></returns>
        public static double h_d(double bo_d, double o_d, RegelgevingTrace trace)
        {
            // Example: bo_d 2.5 and o_d 0.5 give 2.
            double result = bo_d - o_d;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("16.5.6 h_d", bo_d.ToString() + " - " + o_d.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.1.2 (tabel 17-1) (formule 734)
        /// </summary>
        /// <param name="som_Q_C_nd"></param>
        /// <param name="n_C_gen;SC"></param>
        /// <returns></returns>
        public static double E_SC_el(List<double> som_Q_C_nd, double n_C_gen_SC, RegelgevingTrace trace)
        {
            // The single generation efficiency divides the summed need, so zero is rejected before
            // summing.
            if (n_C_gen_SC == 0)
                throw new RegelgevingDelenDoorNulException("n_C_gen_SC mag niet gelijk zijn aan 0.");

            double result = 0;
            foreach (double teller in som_Q_C_nd)
                result += teller;
            // Example: [900, 300] with n 3 gives 400.
            result /= n_C_gen_SC;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in som_Q_C_nd)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = "(" + firstExpr + ") / " + n_C_gen_SC.ToString();
                trace.Items.Add(new RegelgevingTraceItem("17.1.2 E_SC_el", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 17.1.3 (tabel 17-1) (formule 734)
        /// </summary>
        /// <param name="som_E_si_gi"></param>
        /// <returns></returns>
        public static double E(List<double> som_E_si_gi, RegelgevingTrace trace)
        {
            // This E overload takes one list, the others take two lists or three doubles; the
            // result is a plain sum.
            double result = 0;
            foreach (double teller in som_E_si_gi)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in som_E_si_gi)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("17.1.3 E", firstExpr, result.ToString()));
            }
            return result;
        }
        /// <summary>
        /// Zie 17.1.3 (formule 736)
        /// </summary>
        /// <param name="W_aux_mi"></param>
        /// <returns></returns>
        public static double W_aux(List<double> W_aux_mi, RegelgevingTrace trace)
        {
            // The one-list W_aux adds the per-unit totals, such as those from W_aux_mi.
            double result = 0;
            foreach (double teller in W_aux_mi)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in W_aux_mi)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("17.1.3 W_aux", firstExpr, result.ToString()));
            }
            return result;
        }
        /// <summary>
        /// Zie 17.1.3 (formule 738 en 134)
        /// </summary>
        /// <param name="W_aux;ngen"></param>
        /// <param name="W_aux;gen"></param>
        /// <returns></returns>
        public static double W_aux_mi(List<double> W_aux_ngen, List<double> W_aux_gen, RegelgevingTrace trace)
        {
            // The arithmetic equals the two-list W_aux; only the trace label, 17.1.3 W_aux_mi, and
            // its outer parentheses differ.
            if (W_aux_ngen.Count != W_aux_gen.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < W_aux_ngen.Count; i++)
                result += W_aux_ngen[i] + W_aux_gen[i];
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < W_aux_ngen.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += W_aux_ngen[i].ToString() + " + " + W_aux_gen[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("17.1.3 W_aux_mi", "(" + firstExpr + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 17.1.3 (tabel 17-2) (10.08.2018 formule 866)
        /// </summary>
        /// <param name="Q_em"></param>
        /// <param name="Q_AHU"></param>
        /// <param name="Q_dhum;nd"></param>
        /// <param name="n_dis"></param>
        /// <param name="n_ext"></param>
        /// <param name="n_distant"></param>
        /// <returns></returns>
        public static double Q_dis(List<double> Q_em, List<double> Q_AHU, List<double> Q_dhum_nd, double n_dis, double n_ext, double n_distant, RegelgevingTrace trace)
        {
            // All three efficiencies are divisors, so each is checked for zero before anything is
            // summed.
            if ((n_dis == 0) || (n_ext == 0) || (n_distant == 0))
                throw new RegelgevingDelenDoorNulException("n_dis, n_ext en n_distant mogen niet gelijk zijn aan 0.");

            double som_Q_em = 0;
            foreach (double teller in Q_em)
                som_Q_em += teller;
            double som_Q_AHU = 0;
            foreach (double teller in Q_AHU)
                som_Q_AHU += teller;
            double som_q_dhum_nd = 0;
            foreach (double teller in Q_dhum_nd)
                som_q_dhum_nd += teller;

            // Emission and AHU need share n_dis, while dehumidification is divided by the ext and
            // distant efficiencies. Example: (1000 + 200) / 0.8 + 100 / (0.9 * 1) ≈ 1611.1.
            double result = (som_Q_em + som_Q_AHU) / n_dis + som_q_dhum_nd / (n_ext * n_distant);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.1.3 Q_dis", "(" + som_Q_em.ToString() + " + " + som_Q_AHU.ToString() + ") / " + n_dis.ToString() + " + (" + som_q_dhum_nd.ToString() + " / (" + n_ext.ToString() + " * " + n_distant.ToString() + "))", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.4.2 (formule 840)
        /// </summary>
        /// <param name="f_nd"></param>
        /// <param name="Q_sens;AHU;nd"></param>
        /// <param name="n_AHU;em"></param>
        /// <returns></returns>
        public static double Q_C_AHU(double f_nd, double Q_sens_AHU_nd, double n_AHU_em, RegelgevingTrace trace)
        {
            // Unlike Q_H_AHU, a zero emission efficiency throws here.
            if (n_AHU_em == 0)
                throw new RegelgevingDelenDoorNulException("n_AHU_em mag niet gelijk zijn aan 0.");

            // The sensible AHU need is raised by 10% before the division. Example: 0.5 * (1000 *
            // 1.1 / 0.8) = 687.5.
            double result = f_nd * ((Q_sens_AHU_nd * 1.1) / n_AHU_em);
            // Negative results are clamped to zero.
            if (result < 0)
                result = 0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.4.2 Q_AHU", f_nd.ToString() + " * ((" + Q_sens_AHU_nd.ToString() + " * 1.1) / " + n_AHU_em.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.4.2 (formule 841)
        /// </summary>
        /// <param name="p_a"></param>
        /// <param name="c_a"></param>
        /// <param name="q_AHU;ve;mn"></param>
        /// <param name="θAHU;mix"></param>
        /// <param name="θAHU;sup"></param>
        /// <param name="ΔθAHU;fans"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_sens_AHU_nd(double p_a, double c_a, double q_AHU_ve_mn, double T_AHU_mix, double T_AHU_sup, double DT_AHU_fans, double t, RegelgevingTrace trace)
        {
            // The order is mix minus supply, the reverse of Q_AHU_nd, so cooling air gives a
            // positive need. Example: 1.2 * 100 * (26 - (16 - 1)) * 10 = 13200.
            double result = p_a * c_a / 1000.0 * q_AHU_ve_mn * (T_AHU_mix - (T_AHU_sup - DT_AHU_fans)) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.4.2 Q_sens_AHU_nd", p_a.ToString() + " * " + c_a.ToString() + " / 1000 * " + q_AHU_ve_mn.ToString() + " * (" + T_AHU_mix.ToString() + " - (" + T_AHU_sup.ToString() + " - " + DT_AHU_fans.ToString() + ")) * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.4.2 (formule 842)
        /// </summary>
        /// <param name="f_dhum"></param>
        /// <param name="Q_nd"></param>
        /// <returns></returns>
        public static double Q_dhum_nd(double f_dhum, double Q_nd, RegelgevingTrace trace)
        {
            // Example: 0.1 * 5000 = 500.
            double result = f_dhum * Q_nd;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.4.2 Q_dhum_nd", f_dhum.ToString() + " * " + Q_nd.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.4.3 (zie formule 843)
        /// </summary>
        /// <param name="θAHU;sup;set"></param>
        /// <returns></returns>
        public static double T_AHU_sup(double T_AHU_sup_set, RegelgevingTrace trace)
        {
            // The supply temperature equals its set-point; the method records that choice in the
            // trace.
            double result = T_AHU_sup_set;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.4.3 T_AHU_sup", T_AHU_sup_set.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.4.3 (zie formule 845)
        /// </summary>
        /// <param name="θAHU;mix"></param>
        /// <param name="ΔθAHU;fans"></param>
        /// <returns></returns>
        public static double T_AHU_sup(double T_AHU_mix, double DT_AHU_fans, RegelgevingTrace trace)
        {
            // The fan rise is added to the mixed-air temperature; 16 + 1 = 17.
            double result = T_AHU_mix + DT_AHU_fans;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.4.3 T_AHU_sup", T_AHU_mix.ToString() + " + " + DT_AHU_fans.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.5.2 (tabel 17-6) (formule 855)
        /// </summary>
        /// <param name="F_gen;gpref"></param>
        /// <param name="P_gen"></param>
        /// <param name="som_P_gen;npref"></param>
        /// <returns></returns>
        public static double F_gen(double F_gen_gpref, double P_gen, List<double> P_gen_npref, RegelgevingTrace trace)
        {
            double result = 0.0;
            // The non-preferred powers are summed first and used as the divisor.
            foreach (double teller in P_gen_npref)
                result += teller;
            // The remaining share is split by power ratio. Example: preferred 0.6, P_gen 5 and
            // powers [5, 5] give 0.4 * 0.5 = 0.2.
            result = (1.0 - F_gen_gpref) * (P_gen / result);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in P_gen_npref)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = "(1 - " + F_gen_gpref.ToString() + ") * (" + P_gen.ToString() + " / " + result.ToString() + ")";
                trace.Items.Add(new RegelgevingTraceItem("17.5.2 F_gen", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 17.5.2 (tabel 17-7) (formule 866)
        /// </summary>
        /// <param name="Som_Q_dis_nren"></param>
        /// <param name="t_on;gen;an"></param>
        /// <returns></returns>
        public static double P_gen_tot(double Som_Q_dis_nren, double t_on_gen_an, RegelgevingTrace trace)
        {
            // Example: 100000 / (1000 * 50) = 2.
            double result = Som_Q_dis_nren / (1000.0 * t_on_gen_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.5.2 P_gen_tot", Som_Q_dis_nren.ToString() + " / (1000 * " + t_on_gen_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.5.2 (formule 863 en 864)
        /// </summary>
        /// <param name="P_gen;gpref"></param>
        /// <param name="P_gen;gnpref"></param>
        /// <returns></returns>
        public static double b_gen_C(double P_gen_gpref, double P_gen_gnpref, RegelgevingTrace trace)
        {
            // The sum of both powers is the divisor, so a zero sum is rejected.
            if ((P_gen_gpref + P_gen_gnpref) == 0)
                throw new RegelgevingDelenDoorNulException("P_gen_gpref + P_gen_gnpref mag niet gelijk zijn aan 0.");

            // Example: 3 / (3 + 1) = 0.75.
            double result = P_gen_gpref / (P_gen_gpref + P_gen_gnpref);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.5.3.2 b_gen", P_gen_gpref.ToString() + " / (" + P_gen_gpref.ToString() + " + " + P_gen_gnpref.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// tabel 17-7 (formule 866) Zie 17.5.3.3
        /// </summary>
        /// <param name="n_gen"></param>
        /// <param name="P_in"></param>
        /// <param name="A_g"></param>
        /// <param name="A_g;koel"></param>
        /// <returns></returns>
        public static double P_gen_CKM(double n_gen, List<double> P_in, double A_g, double A_g_koel, RegelgevingTrace trace)
        {
            // The cooled area is the divisor, so zero is rejected.
            if (A_g_koel == 0)
                throw new RegelgevingDelenDoorNulException("A_g_koel mag niet gelijk zijn aan 0.");

            double result = 0;
            foreach (double teller in P_in)
                result += teller;
            // The summed input power is scaled by efficiency and by the area ratio; 3 * 2 * (100 /
            // 50) = 12 before the Bijlage J helper.
            result = n_gen * result * (A_g / A_g_koel);
            result = Extensions.AfrondenVolgensBijlageJNaarBoven(result);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in P_in)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = n_gen.ToString() + " * " + firstExpr + " * (" + A_g.ToString() + " / " + A_g_koel.ToString() + ")";
                trace.Items.Add(new RegelgevingTraceItem("17.5.3.3 P_gen_CKM", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// tabel 17-7 (formule 866) Zie 17.5.3.4
        /// </summary>
        /// <param name="P_gen_tot_AKM"></param>
        /// <returns></returns>
        public static double P_gen_AKM(List<double> P_gen_tot_AKM, double A_g, double A_g_koel, RegelgevingTrace trace)
        {
            // The same area guard as P_gen_CKM.
            if (A_g_koel == 0)
                throw new RegelgevingDelenDoorNulException("A_g_koel mag niet gelijk zijn aan 0.");

            double result = 0;
            foreach (double teller in P_gen_tot_AKM)
                result += teller;
            // Example: [2, 3] * (100 / 50) = 10 before rounding.
            result *= A_g / A_g_koel;
            result = Extensions.AfrondenVolgensBijlageJNaarBoven(result);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in P_gen_tot_AKM)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                firstExpr = firstExpr + " * (" + A_g.ToString() + " / " + A_g_koel.ToString() + ")";
                trace.Items.Add(new RegelgevingTraceItem("17.5.3.4 P_gen_AKM", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// tabel 17-7 (formule 866) Zie 17.5.3.5
        /// </summary>
        /// <param name="ΔT;sto"></param>
        /// <param name="f_sto"></param>
        /// <param name="A_g"></param>
        /// <param name="A_g;koel"></param>
        /// <returns></returns>
        public static double P_gen_sto(double DT_sto, List<double> f_sto, double A_g, double A_g_koel, RegelgevingTrace trace)
        {
            // The same area guard as the other cooled-area formulas.
            if (A_g_koel == 0)
                throw new RegelgevingDelenDoorNulException("A_g_koel mag niet gelijk zijn aan 0.");

            double result = 0;
            foreach (double teller in f_sto)
                result += Extensions.AfrondenVolgensBijlageJRekenkundig(teller);
            // Taking the rounded sum as 0.1: 4180 * 5 * 0.1 * (100 / 50) = 4180.
            result = 4180 * DT_sto * result * (A_g / A_g_koel);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in f_sto)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += Extensions.AfrondenVolgensBijlageJRekenkundig(teller).ToString();
                }
                firstExpr = "4180 * " + DT_sto.ToString() + " * (" + firstExpr + ") * (" + A_g.ToString() + " / " + A_g_koel.ToString() + ")";
                trace.Items.Add(new RegelgevingTraceItem("17.5.3.5 P_gen_sto", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 17.6 (formule 869)
        /// </summary>
        /// <param name="f_ngen;ctr"></param>
        /// <param name="P_aux;ngen;spec"></param>
        /// <param name="A_g"></param>
        /// <param name="t_on"></param>
        /// <returns></returns>
        public static double W_C_aux_ngen(double f_ngen_ctr, double P_aux_ngen_spec, double A_g, double t_on, RegelgevingTrace trace)
        {
            // A four-way product; 1 * 0.05 * 100 * 200 = 1000.
            double result = f_ngen_ctr * P_aux_ngen_spec * A_g * t_on;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.6.2.2 W_aux_ngen", f_ngen_ctr.ToString() + " * " + P_aux_ngen_spec.ToString() + " * " + A_g.ToString() + " * " + t_on.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.6 (formule 870)
        /// </summary>
        /// <param name="P_aux_gen_spec"></param>
        /// <param name="P_gen_source"></param>
        /// <param name="t_on"></param>
        /// <param name="P_gen_aux"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double W_aux_gen(List<double> P_aux_gen_spec, List<double> P_gen_source, double t_on, List<double> P_gen_aux, double t, RegelgevingTrace trace)
        {
            double som_aux_gen_spec = 0;
            double som_P_aux_gen = 0;
            double result = 0;
            // Only the spec and source lists are paired; P_gen_aux is summed on its own, so it may
            // have any length.
            if ((P_aux_gen_spec.Count != P_gen_source.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < P_aux_gen_spec.Count; i++)
                som_aux_gen_spec += P_aux_gen_spec[i] * P_gen_source[i];
            foreach (double teller in P_gen_aux)
                som_P_aux_gen += teller;
            // Specific power times source power runs for t_on, the fixed auxiliary power for t.
            // Example: 0.01 * 5 * 200 + 0.02 * 720 = 24.4.
            result = som_aux_gen_spec * t_on + som_P_aux_gen * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.6.3.2 W_aux_gen", "(" + som_aux_gen_spec.ToString() + ") * " + t_on.ToString() + " + (" + som_P_aux_gen.ToString() + ") * " + t.ToString() + "", result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 17.6 (formule 871)
        /// </summary>
        /// <param name="P_aux_gen_spec"></param>
        /// <param name="P_gen_source"></param>
        /// <param name="P_gen_aux"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double W_aux_gen(List<double> P_aux_gen_spec, List<double> P_gen_source, List<double> P_gen_aux, double t, RegelgevingTrace trace)
        {
            double som_aux_gen_spec = 0;
            double result = 0;
            // Here all three lists are paired, because each index multiplies all three.
            if ((P_aux_gen_spec.Count != P_gen_source.Count) || (P_aux_gen_spec.Count != P_gen_aux.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < P_aux_gen_spec.Count; i++)
                som_aux_gen_spec += P_aux_gen_spec[i] * P_gen_source[i] * P_gen_aux[i];
            // Example: 0.01 * 5 * 0.5 = 0.025 per unit, times t 720 = 18.
            result = som_aux_gen_spec * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.6.3.2 W_aux_gen", "(" + som_aux_gen_spec.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.6 (formule 873)
        /// </summary>
        /// <param name="Q_dis"></param>
        /// <param name="P_gen;tot"></param>
        /// <returns></returns>
        public static double t_on(double Q_dis, double P_gen_tot, RegelgevingTrace trace)
        {
            // Unlike the heating t_on, this result is not capped at the period. Example: 10000 /
            // (1000 * 5) = 2.
            double result = Q_dis / (1000 * P_gen_tot);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.6.2 t_on", Q_dis.ToString() + " / (1000 * " + P_gen_tot.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.6.3.2 (formule 883)
        /// </summary>
        /// <param name="P_gen"></param>
        /// <param name="n_gen"></param>
        /// <returns></returns>
        public static double P_gen_source(double P_gen, double n_gen, RegelgevingTrace trace)
        {
            // Math.Abs(n_gen) <= 0 holds only for zero. This guard throws
            // RegelgevingArgumentException, not the division exception used elsewhere.
            if (Math.Abs(n_gen) <= 0)
                throw new RegelgevingArgumentException("n;gen mag niet 0 zijn.");
            // Example: P_gen 5 and n_gen 4 give 5 * 1.25 = 6.25.
            double result = P_gen * ((1.0 + n_gen) / n_gen);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.6.3.2 P_gen_source", P_gen.ToString() + " * ((1 +" + n_gen.ToString() + ") / " + n_gen.ToString() + ")", result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 17.8 (formule 903)
        /// </summary>
        /// <param name="Q;nd;juli"></param>
        /// <param name="H_tr_adj;juli"></param>
        /// <param name="H_ve_adj;juli"></param>
        /// <param name="t;juli"></param>
        /// <returns></returns>
        public static double TO_juli(double Q_nd_juli, double H_tr_adj_juli, double H_ve_adj_juli, double t_juli, RegelgevingTrace trace)
        {
            // Both factors of the denominator are checked on their own, so either being zero
            // throws.
            if (((H_tr_adj_juli + H_ve_adj_juli) == 0) || (t_juli == 0))
                throw new RegelgevingDelenDoorNulException("H_tr_adj_juli + H_ve_adj_julie en t_juli mogen niet gelijk zijn aan 0.");

            // Example: 3000 / ((100 + 50) * 10) = 2.
            double result = Q_nd_juli / ((H_tr_adj_juli + H_ve_adj_juli) * t_juli);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("17.8 TO_juli", Q_nd_juli.ToString() + " / ((" + H_tr_adj_juli.ToString() + " + " + H_ve_adj_juli.ToString() + ") * " + t_juli.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 17.8 (formule 904)
        /// </summary>
        /// <param name="A_T_i"></param>
        /// <returns></returns>
        public static double A_T(List<double> A_T_i, RegelgevingTrace trace)
        {
            // A plain sum of the envelope areas.
            double result = 0;
            foreach (double teller in A_T_i)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in A_T_i)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("17.8 A_T", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 18.2 (formule 920)
        /// </summary>
        /// <param name="E_hum_zi"></param>
        /// <returns></returns>
        public static double E_hum(List<double> E_hum_zi, RegelgevingTrace trace)
        {
            // The list E_hum overload sums per-zone values; the two-double overload divides need
            // by efficiency.
            double result = 0;
            foreach (double teller in E_hum_zi)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in E_hum_zi)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("18.2 E_hum", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 18.2 (formule 921)
        /// </summary>
        /// <param name="Q_hum;nd"></param>
        /// <param name="n_gen"></param>
        /// <returns></returns>
        public static double E_hum(double Q_hum_nd, double n_gen, RegelgevingTrace trace)
        {
            // The efficiency is the divisor, so zero is rejected.
            if (n_gen == 0)
                throw new RegelgevingDelenDoorNulException("n_gen mag niet gelijk zijn aan 0.");

            double result = Q_hum_nd / n_gen;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("18.2 E_hum", Q_hum_nd.ToString() + " / " + n_gen.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 18.2 (zie formule 922)
        /// </summary>
        /// <param name="f_hum"></param>
        /// <param name="n_hum"></param>
        /// <param name="q_ve_hum"></param>
        /// <param name="X_hum"></param>
        /// <returns></returns>
        public static double Q_hum_nd(double f_hum, double n_hum, double q_ve_hum, double X_hum, RegelgevingTrace trace)
        {
            // Example: 9.5 * 1 * (1 - 0) * 100 * 0.002 = 1.9; with n_hum set to 55 by n_hum(true),
            // (1 - n_hum) becomes negative.
            double result = 9.5 * f_hum * (1 - n_hum) * q_ve_hum * X_hum;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("18.2 Q_hum_nd", "9.5 * " + f_hum.ToString() + " (1 - " + n_hum.ToString() + ") * " + q_ve_hum.ToString() + " * " + X_hum.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 18.3 (Tabel 18-1)
        /// </summary>
        /// <param name="transport"></param>
        /// <returns></returns>
        public static double n_hum(bool transport, RegelgevingTrace trace)
        {
            double result = 0;
            // Only two values exist: 55 when transport is true, 0 otherwise; the trace uses
            // ToStringNL for the flag.
            if (transport)
                result = 55;
            else result = 0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("18.3 n_hum", "Speciaal transport: " + transport.ToStringNL(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 18.4 (formula 923)
        /// </summary>
        /// <param name="f_g_hum"></param>
        /// <param name="q_ve_sys"></param>
        /// <returns></returns>
        public static double q_ve_hum(double f_g_hum, double q_ve_sys, RegelgevingTrace trace)
        {
            // Example: 0.5 * 200 = 100.
            double result = f_g_hum * q_ve_sys;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("18.4 q_ve_hum", f_g_hum.ToString() + " * " + q_ve_sys.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.1.2 en 17.1.3
        /// </summary>
        /// <param name="Q_W_em"></param>
        /// <param name="n_W_dis"></param>
        /// <returns></returns>
        public static double Q_dis(double Q_W_em, double n_W_dis, RegelgevingTrace trace)
        {
            // The two-double Q_dis overload is for hot water: emission divided by distribution
            // efficiency, with zero rejected.
            if (n_W_dis == 0)
                throw new RegelgevingDelenDoorNulException("n_W_dis mag niet gelijk zijn aan 0.");

            double result = Q_W_em / n_W_dis;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.1.2 Q_W_dis", Q_W_em.ToString() + " / " + n_W_dis.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.1.2
        /// </summary>
        /// <param name="F_W"></param>
        /// <param name="Q_W_nd"></param>
        /// <param name="n_W_em"></param>
        /// <param name="Q_W_rcd_d"></param>
        /// <param name="Q_W_rcd_u"></param>
        /// <returns></returns>
        public static double Q_em(List<double> F_W, List<double> Q_W_nd, List<double> n_W_em, double Q_W_rcd_d, double Q_W_rcd_u, RegelgevingTrace trace)
        {
            // Factor, need and efficiency lists are paired; the recovery amounts are single
            // values.
            if ((F_W.Count != Q_W_nd.Count) || (F_W.Count != n_W_em.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < F_W.Count; i++)
                result += F_W[i] * Q_W_nd[i] / n_W_em[i];
            result = result - Q_W_rcd_d - Q_W_rcd_u;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < F_W.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += "((" + F_W[i].ToString() + " * " + Q_W_nd[i].ToString() + ") / " + n_W_em[i].ToString() + ")";
                }
                trace.Items.Add(new RegelgevingTraceItem("19.1.2 Q_W_em", firstExpr + " - " + Q_W_rcd_d.ToString() + " - " + Q_W_rcd_u.ToString(), result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.1.2
        /// </summary>
        /// <param name="F_W"></param>
        /// <param name="Q_W_nd"></param>
        /// <returns></returns>
        public static double Q_nd(List<double> F_W, List<double> Q_W_nd, RegelgevingTrace trace)
        {
            // Factors and needs are paired per tap point.
            if (F_W.Count != Q_W_nd.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            // Example: [0.5, 0.5] with [1000, 800] gives 900.
            for (int i = 0; i < F_W.Count; i++)
                result += F_W[i] * Q_W_nd[i];
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < F_W.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += F_W[i].ToString() + " * " + Q_W_nd[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("19.1.2 Q_W_nd", "(" + firstExpr + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.1.2
        /// </summary>
        /// <param name="Q_W_nd"></param>
        /// <returns></returns>
        public static double Q_nd_d(List<double> Q_W_nd, RegelgevingTrace trace)
        {
            // A plain sum of the needs.
            double result = 0;
            foreach (double teller in Q_W_nd)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in Q_W_nd)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("19.1.2 Q_W_nd_d", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.2.2.1
        /// </summary>
        /// <param name="Q_W_nd_spec"></param>
        /// <param name="N_woon"></param>
        /// <param name="A_g_woon"></param>
        /// <param name="t"></param>
        /// <param name="t_an"></param>
        /// <returns></returns>
        public static double Q_nd(double Q_W_nd_spec, double N_woon, double A_g_woon, double t, double t_an, RegelgevingTrace trace)
        {
            // Example: Q_W_nd_spec 10, N_woon 1 and A_g_woon 100 give 10 * 2.28 = 22.8, then
            // scaled by t / t_an.
            double result = Q_W_nd_spec * (1.28 * N_woon + 0.01 * A_g_woon) * t / t_an;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.2.2.1 Q_W_nd", Q_W_nd_spec.ToString() + " * (1.28 * " + N_woon.ToString() + " + 0.01 * " + A_g_woon.ToString() + ") * " + t.ToString() + " / " + t_an.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.2.2.1
        /// </summary>
        /// <param name="Q_W_nd_spec"></param>
        /// <param name="N_woon"></param>
        /// <param name="A_g_woon"></param>
        /// <returns></returns>
        public static double V_nd_day(double Q_W_nd_spec, double N_woon, double A_g_woon, RegelgevingTrace trace)
        {
            // The divisor 76467.5 equals 365 * 4.19 * 50, as the trace writes it; with 22.8 as
            // above this gives 22800 / 76467.5 ≈ 0.298.
            double result = Q_W_nd_spec * (1.28 * N_woon + 0.01 * A_g_woon) * 1000.0 / 76467.5;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.2.2.1 V_W_nd_day", "(" + Q_W_nd_spec.ToString() + " * (1.28 * " + N_woon.ToString() + " + 0.01 * " + A_g_woon.ToString() + ") * 1000) / (365 * 4.19 * 50)", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.2.2.2
        /// </summary>
        /// <param name="Q_W_nd_spec"></param>
        /// <param name="A_g"></param>
        /// <param name="t"></param>
        /// <param name="t_an"></param>
        /// <returns></returns>
        public static double Q_nd(List<double> Q_W_nd_spec, List<double> A_g, double t, double t_an, RegelgevingTrace trace)
        {
            // Specific needs and areas are paired per usage function.
            if (Q_W_nd_spec.Count != A_g.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < Q_W_nd_spec.Count; i++)
                result += Q_W_nd_spec[i] * A_g[i];
            // The period fraction t / t_an scales the annual sum; [0.1, 0.2] with [100, 50] gives
            // 20 before scaling.
            result = result * t / t_an;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < Q_W_nd_spec.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += Q_W_nd_spec[i].ToString() + " * " + A_g[i].ToString();
                }
                firstExpr = "(" + firstExpr + ") * " + t.ToString() + " / " + t_an.ToString();
                trace.Items.Add(new RegelgevingTraceItem("19.2.2.2 Q_W_nd", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.3.2.1
        /// </summary>
        /// <param name="C_W_nd_b"></param>
        /// <param name="n_W_em_b"></param>
        /// <param name="C_W_nd_k"></param>
        /// <param name="n_W_em_k"></param>
        /// <param name="bad"></param>
        /// <param name="keuken"></param>
        /// <returns></returns>
        public static double n_em(double C_W_nd_b, double n_W_em_b, double C_W_nd_k, double n_W_em_k, bool bad, bool keuken, RegelgevingTrace trace)
        {
            double result = 0;
            // Only bath or only kitchen uses that room's efficiency directly; both or neither fall
            // through to the weighted reciprocal.
            if (bad && !keuken)
                result = n_W_em_b;
            else if (!bad && keuken)
                result = n_W_em_k;
            else result = 1.0 / (C_W_nd_b / n_W_em_b + C_W_nd_k / n_W_em_k);
            if (trace != null)
            {
                string hstr = string.Empty;
                if (bad && !keuken)
                    hstr = n_W_em_b.ToString();
                else if (!bad && keuken)
                    hstr = n_W_em_k.ToString();
                else hstr = "1 / ((" + C_W_nd_b.ToString() + " / " + n_W_em_b.ToString() + ") + (" + C_W_nd_k.ToString() + " / " + n_W_em_k.ToString() + "))";
                trace.Items.Add(new RegelgevingTraceItem("19.3.2.1 n_W_em", hstr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.2
        /// </summary>
        /// <param name="n_dis_int_ext"></param>
        /// <param name="n_dis_conv"></param>
        /// <param name="n_dis_distant"></param>
        /// <returns></returns>
        public static double n_W_dis(double n_dis_int_ext, double n_dis_conv, double n_dis_distant, RegelgevingTrace trace)
        {
            // Example: 0.8 * 0.9 * 1 = 0.72.
            double result = n_dis_int_ext * n_dis_conv * n_dis_distant;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.4.2 n_dis", n_dis_int_ext.ToString() + " * " + n_dis_conv.ToString() + " * " + n_dis_distant.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.4.3
        /// </summary>
        /// <param name="Q_W_em_an"></param>
        /// <param name="Q_W_dis_int_ext_ls_an"></param>
        /// <returns></returns>
        public static double n_dis_int_ext(double Q_W_em_an, double Q_W_dis_int_ext_ls_an, RegelgevingTrace trace)
        {
            // Example: 1000 / (1000 + 250) = 0.8.
            double result = Q_W_em_an / (Q_W_em_an + Q_W_dis_int_ext_ls_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.4.3 n_W_dis_int_ext", Q_W_em_an.ToString() + " / (" + Q_W_em_an.ToString() + " + " + Q_W_dis_int_ext_ls_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="Q_W_nd"></param>
        /// <param name="n_W_em"></param>
        /// <param name="Q_W_rcd"></param>
        /// <returns></returns>
        public static double Q_em_an(List<double> Q_W_nd, List<double> n_W_em, List<double> Q_W_rcd, RegelgevingTrace trace)
        {
            double result = 0;
            // The loop runs over the count of Q_W_nd and indexes the other two lists by it, with
            // no length check. Example: 1000 / 0.8 - 100 = 1150.
            for (int i = 0; i < Q_W_nd.Count; i++)
                result += Q_W_nd[i] / n_W_em[i] - Q_W_rcd[i];
            // The annual emission goes through the 0.05-step helper before tracing.
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 0.05);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < Q_W_nd.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += "(" + Q_W_nd[i].ToString() + " / " + n_W_em[i].ToString() + ") - " + Q_W_rcd[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 Q_W_em_an", "(" + firstExpr + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="U"></param>
        /// <param name="T_W_circ"></param>
        /// <param name="T_W_amb"></param>
        /// <param name="f_x"></param>
        /// <param name="f_on"></param>
        /// <param name="t_on"></param>
        /// <param name="Q_W_dis_ls_off"></param>
        /// <returns></returns>
        public static double Q_dis_int_ext_ls_an(List<double> L, List<double> U, double T_W_circ, List<double> T_W_amb, double f_x, double f_on, double t_on, List<double> Q_W_dis_ls_off, RegelgevingTrace trace)
        {
            // Lengths, U-values and ambient temperatures are paired per pipe section; the
            // off-losses list is summed separately.
            if ((L.Count != U.Count) || (L.Count != T_W_amb.Count) || (U.Count != T_W_amb.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < L.Count; i++)
                result += L[i] * U[i] * (T_W_circ - T_W_amb[i]);
            double som_ls_off = 0;
            foreach (double teller in Q_W_dis_ls_off)
                som_ls_off += teller;
            // The running fraction and time scale the sum and f_x divides it; 80 * 0.5 * 100 / 2 =
            // 2000, plus the summed off-losses.
            result = result * f_on * t_on / f_x + som_ls_off;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " * " + U[i].ToString() + " * (" + T_W_circ.ToString() + " - " + T_W_amb[i].ToString() + ")";
                }
                firstExpr = "(((" + firstExpr + ") * " + f_on.ToString() + " * " + t_on.ToString() + ") / " + f_x.ToString() + ") + " + som_ls_off.ToString();
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 Q_W_dis_int_ext_ls_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="C_W"></param>
        /// <param name="p_W"></param>
        /// <param name="V_W"></param>
        /// <param name="C_m"></param>
        /// <param name="p_m"></param>
        /// <param name="V_m"></param>
        /// <param name="T_W_circ"></param>
        /// <param name="T_W_amb"></param>
        /// <returns></returns>
        public static double Q_dis_ls_off(double C_W, double p_W, double V_W, double C_m, double p_m, double V_m, double T_W_circ, List<double> T_W_amb, RegelgevingTrace trace)
        {
            double result = 0;
            // The same heat capacity of water plus pipe material is applied to each ambient
            // temperature in turn.
            for (int i = 0; i < T_W_amb.Count; i++)
                result += (C_W * p_W * V_W + C_m * p_m * V_m) * (T_W_circ - T_W_amb[i]);
            // The sum is multiplied by 365 and 10^-6.
            result = result * 365 * Math.Pow(10, -6);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < T_W_amb.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += "(" + C_W.ToString() + " * " + p_W.ToString() + " * " + V_W.ToString() + " + " + C_m.ToString() + " * " + p_m.ToString() + " * " + V_m.ToString() + ") * (" + T_W_circ.ToString() + " - " + T_W_amb[i].ToString() + ")";
                }
                firstExpr = "(" + firstExpr + ") + * 365 * 10 ^ -6";
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 Q_W_dis_ls_off", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="d_in"></param>
        /// <returns></returns>
        public static double V_W(List<double> L, List<double> d_in, RegelgevingTrace trace)
        {
            double result = 0;
            // This is pipe volume from the inner diameter; L 10 and d 0.02 give about 0.00314. The
            // two lists are not length-checked.
            for (int i = 0; i < L.Count; i++)
                result += L[i] * Math.Pow(d_in[i], 2.0) * Math.PI / 4.0;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " * " + d_in[i].ToString() + " ^ 2 * PI / 4";
                }
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 V_W", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="d_in"></param>
        /// <returns></returns>
        public static double V_W(double L, double d_in, RegelgevingTrace trace)
        {
            // This is the single-pipe form of the same volume formula.
            double result = L * Math.Pow(d_in, 2.0) * Math.PI / 4.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 V_W", L.ToString() + " * " + d_in.ToString() + " ^ 2 * PI / 4", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="d_uit"></param>
        /// <param name="d_in"></param>
        /// <returns></returns>
        public static double V_m(List<double> L, List<double> d_uit, List<double> d_in, RegelgevingTrace trace)
        {
            // Length, outer and inner diameter are paired per section.
            if ((L.Count != d_uit.Count) || (L.Count != d_in.Count) || (d_uit.Count != d_in.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < L.Count; i++)
                result += L[i] * (Math.Pow(d_uit[i], 2.0) - Math.Pow(d_in[i], 2.0)) * Math.PI / 4.0;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " * (" + d_uit[i].ToString() + " ^ 2 - " + d_in[i].ToString() + " ^ 2) * PI / 4";
                }
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 V_m", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="d_uit"></param>
        /// <param name="d_in"></param>
        /// <returns></returns>
        public static double V_m(double L, double d_uit, double d_in, RegelgevingTrace trace)
        {
            // This is the single-pipe form of the ring-volume formula.
            double result = L * (Math.Pow(d_uit, 2.0) - Math.Pow(d_in, 2.0)) * Math.PI / 4.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 V_m", L.ToString() + " * (" + d_uit.ToString() + " ^ 2 - " + d_in.ToString() + " ^ 2) * PI / 4", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.4.3.2
        /// </summary>
        /// <param name="L"></param>
        /// <param name="Q_dis_ls_spec"></param>
        /// <param name="f_on"></param>
        /// <param name="Q_dis_ls_off"></param>
        /// <returns></returns>
        public static double Q_dis_int_ext_ls_an(List<double> L, List<double> Q_dis_ls_spec, double f_on, List<double> Q_dis_ls_off, RegelgevingTrace trace)
        {
            // Lengths, specific losses and off-losses are all paired per section.
            if ((L.Count != Q_dis_ls_spec.Count) || (L.Count != Q_dis_ls_off.Count) || (Q_dis_ls_spec.Count != Q_dis_ls_off.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < L.Count; i++)
                result += L[i] * Q_dis_ls_spec[i];
            double som_ls_off = 0;
            foreach (double teller in Q_dis_ls_off)
                som_ls_off += teller;
            // Example: [10, 5] with [2, 4] give 40, times f_on 0.5 gives 20, plus the off-loss
            // sum.
            result = result * f_on + som_ls_off;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " * " + Q_dis_ls_spec[i].ToString();
                }
                firstExpr = "(" + firstExpr + ") * " + f_on.ToString() + " + " + som_ls_off.ToString();
                trace.Items.Add(new RegelgevingTraceItem("19.4.3.2 Q_dis_int_ext_ls_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.4.4.2
        /// </summary>
        /// <param name="Q_dis_int_ext_an"></param>
        /// <param name="Q_dis_conv_ls_an"></param>
        /// <returns></returns>
        public static double n_dis_conv(double Q_dis_int_ext_an, double Q_dis_conv_ls_an, RegelgevingTrace trace)
        {
            // Example: 1000 / (1000 + 100) ≈ 0.909.
            double result = Q_dis_int_ext_an / (Q_dis_int_ext_an + Q_dis_conv_ls_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.4.4.2 n_dis_conv", Q_dis_int_ext_an.ToString() + " / (" + Q_dis_int_ext_an.ToString() + " + " + Q_dis_conv_ls_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.4.4.2
        /// </summary>
        /// <param name="Q_em"></param>
        /// <param name="n_dis_int_ext"></param>
        /// <returns></returns>
        public static double Q_dis_int_ext_an(List<double> Q_em, List<double> n_dis_int_ext, RegelgevingTrace trace)
        {
            if (Q_em.Count != n_dis_int_ext.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            // Each emission is divided by its own int-ext efficiency; [900] with [0.9] gives 1000.
            for (int i = 0; i < Q_em.Count; i++)
                result += Q_em[i] / n_dis_int_ext[i];
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < Q_em.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += Q_em[i].ToString() + " / " + n_dis_int_ext[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("19.4.4.2 Q_dis_int_ext_an", "(" + firstExpr + ")", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.5.2
        /// </summary>
        /// <param name="C_nd_sh"></param>
        /// <param name="Q_nd_d"></param>
        /// <param name="n_sh_rcd"></param>
        /// <param name="C_sh_rcd_T"></param>
        /// <param name="C_sh_rcd_conf"></param>
        /// <returns></returns>
        public static double Q_rcd(double C_nd_sh, double Q_nd_d, double n_sh_rcd, double C_sh_rcd_T, double C_sh_rcd_conf, RegelgevingTrace trace)
        {
            // This is a five-way product with no clamping.
            double result = C_nd_sh * Q_nd_d * n_sh_rcd * C_sh_rcd_T * C_sh_rcd_conf;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.5.2 Q_rcd", C_nd_sh.ToString() + " * " + Q_nd_d.ToString() + " * " + n_sh_rcd.ToString() + " * " + C_sh_rcd_T.ToString() + " * " + C_sh_rcd_conf.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.6.2
        /// </summary>
        /// <param name="Q_sol"></param>
        /// <param name="Q_bu_ls_sto"></param>
        /// <returns></returns>
        public static double Q_W_ren(double Q_sol, double Q_bu_ls_sto, RegelgevingTrace trace)
        {
            // Example: 2000 - 300 = 1700.
            double result = Q_sol - Q_bu_ls_sto;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.2 Q_ren", Q_sol.ToString() + " - " + Q_bu_ls_sto.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.6.3.1
        /// </summary>
        /// <param name="Q_W_sol_45zuid_an"></param>
        /// <param name="F_sh_ob_x"></param>
        /// <param name="l_sol"></param>
        /// <param name="t"></param>
        /// <param name="l_sol_45zuid_an"></param>
        /// <param name="t_an"></param>
        /// <returns></returns>
        public static double Q_sol(double Q_W_sol_45zuid_an, double F_sh_ob_x, double l_sol, double t, double l_sol_45zuid_an, double t_an, RegelgevingTrace trace)
        {
            // The annual reference value is scaled by the ratio of shaded irradiation times period
            // to the reference irradiation times year.
            double result = Q_W_sol_45zuid_an * ((F_sh_ob_x * l_sol * t) / (l_sol_45zuid_an * t_an));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.3.1 Q_W_sol", Q_W_sol_45zuid_an.ToString() + " * ((" + F_sh_ob_x.ToString() + " * " + l_sol.ToString() + " * " + t.ToString() + ") / (" + l_sol_45zuid_an.ToString() + " * " + t_an.ToString() + "))", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.6.3.1
        /// </summary>
        /// <param name="Q_L"></param>
        /// <returns></returns>
        public static double Q_sol_45zuid_an(double Q_L, RegelgevingTrace trace)
        {
            // The single-argument overload passes the value through unchanged; the three-argument
            // one computes it.
            double result = Q_L;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.3.1 Q_W_sol_45zuid_an", Q_L.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.6.3.1
        /// </summary>
        /// <param name="Q_dis;si;an"></param>
        /// <param name="Q_aux_net"></param>
        /// <param name="Q_bu_ls_sto"></param>
        /// <returns></returns>
        public static double Q_sol_45zuid_an(double Q_dis_si_an, double Q_aux_net, double Q_bu_ls_sto, RegelgevingTrace trace)
        {
            // Example: 2000 - 100 + 300 = 2200.
            double result = Q_dis_si_an - Q_aux_net + Q_bu_ls_sto;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.3.1 Q_sol_45zuid_an", Q_dis_si_an.ToString() + " - " + Q_aux_net.ToString() + " + " + Q_bu_ls_sto.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule 266.1e, zonneboilerformule + aanpassingen naverwarming (case electric)
        /// </summary>
        /// <param name="V_bu"></param>
        /// <param name="T;set"></param>
        /// <param name="T;e;avg"></param>
        /// <param name="t"></param>
        /// <param name="naverwarmingGas"></param>
        /// <returns></returns>
        public static double Q_bu_ls_sto(double V_bu, double T_set, double T_e_avg, double t, bool naverwarmingGas, RegelgevingTrace trace)
        {
            // f stays 1 and T_set stays as given for gas post-heating.
            double f = 1.0;
            if (!naverwarmingGas)
            {
                // Above 95 the set-point is reset to 60 and f stays 1.
                if (T_set > 95.0)
                {
                    T_set = 60.0;
                    f = 1.0;
                }
                else
                {
                    // Otherwise T_set is raised to at least 60 and the factor becomes 0.5.
                    if (T_set < 60.0)
                        T_set = 60.0; // laagste T_set = 60 graden, om de invloed op het rendement van de ketel in te kunnen schatten.
                    f = 0.5;
                }
            }

            // Example, electric with T_set 50: raised to 60 with f 0.5, then 100 * 0.0096 * (30 -
            // 10) = 19.2 per unit t. The trace shows the adjusted T_set and f.
            double result = V_bu * 0.0096 * (f * T_set - T_e_avg) * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.4 Q_W_bu_ls_sto", V_bu.ToString() + " * 0,0096 * (" + f.ToString() + " * " + T_set.ToString() + " - " + T_e_avg.ToString() + ") * " + t.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Formule D.1,2
        /// </summary>
        /// <param name="Q_dis;an"></param>
        /// <param name="T;warm"></param>
        /// <param name="T;cold"></param>
        /// <param name="V_bu"></param>
        /// <returns></returns>
        public static double T_set(double Q_dis_an, double T_warm, double T_cold, double V_bu, RegelgevingTrace trace)
        {
            // The annual heat is turned into a temperature step over the buffer volume and added
            // to the cold-water temperature.
            double result = ((Q_dis_an * Math.Pow(10, 6)) / (50.0 * 4200 * 365)) * ((T_warm - T_cold) / V_bu) + T_cold;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.4 T_set", "((" + Q_dis_an.ToString() + " * 10 ^ 6) / (50 * 4200 * 365)) * ((" + T_warm.ToString() + " - " + T_cold.ToString() + ") / " + V_bu.ToString() + ") + " + T_cold.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.6.5 bij 19.6.2 
        /// </summary>
        /// <param name="f_PVT_th"></param>
        /// <param name="Q_sol"></param>
        /// <param name="Q_bu_ls_sto"></param>
        /// <returns></returns>
        public static double Q_ren(double f_PVT_th, double Q_sol, double Q_bu_ls_sto, RegelgevingTrace trace)
        {
            // Example: 0.8 * 2000 - 300 = 1300.
            double result = (f_PVT_th * Q_sol) - Q_bu_ls_sto;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.6.5 Q_W_ren", f_PVT_th.ToString() + " * " + Q_sol.ToString() + " - " + Q_bu_ls_sto.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.7.2
        /// </summary>
        /// <param name="Q_dis_nren"></param>
        /// <returns></returns>
        public static double Q_dis_nren_an(List<double> Q_dis_nren, RegelgevingTrace trace)
        {
            // A plain sum.
            double result = 0;
            foreach (double teller in Q_dis_nren)
                result += teller;

            if (trace != null)
            {
                string firstExpr = string.Empty;
                foreach (double teller in Q_dis_nren)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += " + ";
                    firstExpr += teller.ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("19.7.2 Q_dis_nren_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 19.7.4
        /// </summary>
        /// <param name="C;gen"></param>
        /// <param name="n_gen"></param>
        /// <returns></returns>
        public static double n_gen_gpref(double C_gen, double n_gen, RegelgevingTrace trace)
        {
            // Example: 1.05 * 0.9 = 0.945.
            double result = C_gen * n_gen;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.4 n_gen_gpref", C_gen.ToString() + " * " + n_gen.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.7.4
        /// </summary>
        /// <param name="Q_dis;nren;an"></param>
        /// <param name="F_gen;gpref"></param>
        /// <returns></returns>
        public static double Q_dis_nren_gpref_an(double Q_dis_nren_an, double F_gen_gpref, RegelgevingTrace trace)
        {
            // Example: 10000 * (1 - 0.6) = 4000.
            double result = Q_dis_nren_an * (1 - F_gen_gpref);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.4 Q_dis_nren_gpref_an", Q_dis_nren_an.ToString() + " * (1 - " + F_gen_gpref.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 289.1 (formule 289)
        /// </summary>
        /// <param name="Q;dis;nren"></param>
        /// <param name="n_gen;otr"></param>
        /// <param name="Q;st;ls;an"></param>
        /// <param name="Q;gen;p;ls;an"></param>
        /// <returns></returns>
        public static double n_gen(double Q_dis_nren_an, double n_gen_0, double Q_gen_sto_ls_an, double Q_gen_p_ls_an, RegelgevingTrace trace)
        {
            // The base efficiency is scaled by delivered over delivered plus losses; 10000 * 0.9 /
            // 11000 ≈ 0.818.
            double result = (Q_dis_nren_an * n_gen_0) / (Q_dis_nren_an + Q_gen_sto_ls_an + Q_gen_p_ls_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.1 n_gen", "(" + Q_dis_nren_an.ToString() + " * " + n_gen_0.ToString() + ") / (" + Q_dis_nren_an.ToString() + " + " + Q_gen_sto_ls_an.ToString() + " + " + Q_gen_p_ls_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 289.2 (formule 290)
        /// </summary>
        /// <param name="P;gen"></param>
        /// <param name="Q;dis;an"></param>
        /// <param name="Q;sto;ls;an"></param>
        /// <param name="Q;pl;ls;an"></param>
        /// <returns></returns>
        public static double F_gen(double P_gen, double Q_dis_nren_an, double Q_gen_sto_ls_an, double Q_gen_p_ls_an, RegelgevingTrace trace)
        {
            // Example: P_gen 10 gives 315400; with a total of 630800 the result is 0.5. Calls with
            // four doubles reach this overload, three doubles reach the next one.
            double result = (P_gen * 31540.0) / (Q_dis_nren_an + Q_gen_sto_ls_an + Q_gen_p_ls_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.2 F_gen", "(" + P_gen.ToString() + " * 31540) / (" + Q_dis_nren_an.ToString() + " + " + Q_gen_sto_ls_an.ToString() + " + " + Q_gen_p_ls_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Berekeningsuitkomst (PM2.7.90) 
        /// </summary>
        /// <param name="P_gen"></param>
        /// <param name="Q_dis_nren_an"></param>
        /// <param name="n_gen_sto"></param>
        /// <returns></returns>
        public static double F_gen(double P_gen, double Q_dis_nren_an, double n_gen_sto, RegelgevingTrace trace)
        {
            // Example: P_gen 10, n_gen_sto 1 and Q 236550 give 0.75 * 315400 / 236550 = 1.
            double result = (0.75 * P_gen * 31540.0 * n_gen_sto) / (Q_dis_nren_an);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.2 F_gen", "(0.75 * " + P_gen.ToString() + " * 31540 * " + n_gen_sto.ToString() + ") / (" + Q_dis_nren_an.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 289.3 (formule 291)
        /// </summary>
        /// <param name="T;sto"></param>
        /// <param name="T;amb;sto"></param>
        /// <param name="ΔT;sto;s;b"></param>
        /// <param name="Q;sto;s;b"></param>
        /// <returns></returns>
        public static double Q_gen_sto_ls_an(List<double> T_sto, List<double> T_amb_sto, List<double> DT_sto_s_b, double Q_sto_s_b, RegelgevingTrace trace)
        {
            // Storage temperature, ambient temperature and reference difference are paired per
            // vessel.
            if ((T_sto.Count != T_amb_sto.Count) || (T_sto.Count != DT_sto_s_b.Count) || (T_amb_sto.Count != DT_sto_s_b.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < T_sto.Count; i++)
                result += (T_sto[i] - T_amb_sto[i]) / DT_sto_s_b[i];
            // Example: (60 - 20) / 45 ≈ 0.889 times 1.35 gives 1.2, times 1314 gives 1576.8.
            result = result * Q_sto_s_b * 365 * 3600 * Math.Pow(10, -3);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < T_sto.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += "(" + T_sto[i].ToString() + " - " + T_amb_sto[i].ToString() + ") / " + DT_sto_s_b[i].ToString();
                }
                firstExpr = "(" + firstExpr + ") * " + Q_sto_s_b.ToString() + " * 365 * 3600 * 10 ^ -3";
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.3 Q_gen_sto_ls_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 289.3 (formule 292)
        /// </summary>
        /// <param name="A_sto"></param>
        /// <param name="a_sto"></param>
        /// <param name="T_sto"></param>
        /// <param name="T_amb_sto"></param>
        /// <returns></returns>
        public static double Q_sto_s_b(double A_sto, double a_sto, double T_sto, double T_amb_sto, RegelgevingTrace trace)
        {
            // Example: 2 * 0.5 * 40 * 24 * 10^-3 = 0.96.
            double result = A_sto * a_sto * (T_sto - T_amb_sto) * 24 * Math.Pow(10, -3);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.3 Q_sto_s_b", A_sto.ToString() + " * " + a_sto.ToString() + " * (" + T_sto.ToString() + " - " + T_amb_sto.ToString() + ") * 24 * 10 ^ -3", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 289.4 (formule 293)
        /// </summary>
        /// <param name="L"></param>
        /// <param name="U"></param>
        /// <param name="θcirc"></param>
        /// <param name="θamb"></param>
        /// <param name="f_x"></param>
        /// <param name="t_on"></param>
        /// <param name="P_HE"></param>
        /// <returns></returns>
        public static double Q_gen_p_ls_an(List<double> L, List<double> U, double T_circ, List<double> T_amb, double f_x, List<double> t_on, double P_HE, RegelgevingTrace trace)
        {
            // All four lists are paired per pipe section.
            if ((L.Count != U.Count) || (L.Count != T_amb.Count) || (L.Count != t_on.Count) || (U.Count != T_amb.Count) || (U.Count != t_on.Count) || (T_amb.Count != t_on.Count))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double result = 0;
            for (int i = 0; i < L.Count; i++)
                result += L[i] * U[i] * (T_circ - T_amb[i]) * (1.0 - f_x) * t_on[i];
            // The heating-element term is added once after the loop. Example: 5 * 0.2 * 40 * 0.5 *
            // 100 = 2000, plus P_HE * 31.54.
            result += P_HE * 31.54;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < L.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += L[i].ToString() + " * " + U[i].ToString() + " * (" + T_circ.ToString() + " - " + T_amb[i].ToString() + ") * (1 - " + f_x.ToString() + ") * " + t_on[i].ToString();
                }
                firstExpr = "(" + firstExpr + ") + " + P_HE.ToString() + " * 31,54";
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.4 Q_gen_p_ls_an", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 289.3 (formule 294)
        /// In versie 2.0 geldt dit ook voor elektrische boilers
        /// </summary>
        /// <param name="P;HE;spec"></param>
        /// <param name="P;HE;norm"></param>
        /// <returns></returns>
        public static double P_HE(double P_HE_spec, double P_HE_norm, RegelgevingTrace trace)
        {
            // A plain product.
            double result = P_HE_spec * P_HE_norm;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.7.5.2.4 P_HE", P_HE_spec.ToString() + " * " + P_HE_norm.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.2.2
        /// </summary>
        /// <param name="W_dis;aux;p"></param>
        /// <param name="t"></param>
        /// <param name="W_dis;aux;th"></param>
        /// <returns></returns>
        public static double W_aux_ngen(double W_dis_aux_p, double t, double W_dis_aux_th, RegelgevingTrace trace)
        {
            // Tabel21_1.t_an() scales the annual pump energy to the period; the trace calls it
            // again.
            double result = W_dis_aux_p * t / Tabel21_1.t_an() + W_dis_aux_th;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.2.2 W_aux_ngen", W_dis_aux_p.ToString() + " * " + t.ToString() + " / " + Tabel21_1.t_an().ToString() + " + " + W_dis_aux_th.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.2.3.2
        /// </summary>
        /// <param name="P;dis;pump"></param>
        /// <param name="f_on"></param>
        /// <returns></returns>
        public static double W_aux_p(double P_dis_pump, double f_on, RegelgevingTrace trace)
        {
            // The pump power is rounded with the Bijlage J helper before use.
            P_dis_pump = Extensions.AfrondenVolgensBijlageJNaarBoven(P_dis_pump);
            // The constant equals 31.536. Example: 25 * 1 * 31.536 = 788.4.
            double result = P_dis_pump * f_on * (3.1536e7 * Math.Pow(10, -6));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.2.3.2 W_aux_pump", P_dis_pump.ToString() + " * " + f_on.ToString() + " * (365 * 24 * 3600 * 10 ^ -6)", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.2.3.2 en formule 296
        /// </summary>
        /// <param name="Dp;pump"></param>
        /// <param name="e;pump"></param>
        /// <param name="Q;dis;int;ext;ls;an"></param>
        /// <param name="t_on"></param>
        /// <param name="p_w"></param>
        /// <param name="c_w"></param>
        /// <param name="ΔT_w"></param>
        /// <returns></returns>
        public static double P_dis_pump(double Dp_pump, double e_pump, double Q_dis_int_ext_ls_an, double t_on, double p_w, double c_w, double DT_w, RegelgevingTrace trace)
        {
            double result = (Dp_pump / e_pump) * (Q_dis_int_ext_ls_an / (t_on * p_w * c_w * DT_w));
            // The result has a lower bound of 25.
            if (result < 25)
                result = 25;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.2.3.2 P_dis_pump", "(" + Dp_pump.ToString() + " / " + e_pump.ToString() + ") * (" + Q_dis_int_ext_ls_an.ToString() + " / (" + t_on.ToString() + " * " + p_w.ToString() + " * " + c_w.ToString() + " * " + DT_w.ToString() + "))", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.2.3.2
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="R1"></param>
        /// <param name="L2"></param>
        /// <param name="R2"></param>
        /// <returns></returns>
        public static double Dp_pump(double L1, double R1, double L2, double R2, RegelgevingTrace trace)
        {
            // Example: 10 * 100 + 5 * 200 = 2000.
            double result = L1 * R1 + L2 * R2;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.2.3.2 Dp_pump", L1.ToString() + " * " + R1.ToString() + " + " + L2.ToString() + " * " + R2.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.3.2
        /// </summary>
        /// <param name="Q_dis"></param>
        /// <param name="F_gen"></param>
        /// <param name="P_gen"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double t_on(double Q_dis, double F_gen, double P_gen, double t, RegelgevingTrace trace)
        {
            double result = (Q_dis * F_gen * 1.1) / (1000.0 * P_gen);
            // Capped at the period, but with no zero guard, unlike the other heating t_on.
            if (result > t)
                result = t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.3.2 t_on", "(" + Q_dis.ToString() + " * " + F_gen.ToString() + " * 1.1) / (1000 * " + P_gen.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.3.2 (formule 298)
        /// </summary>
        /// <param name="P_aux_gen_e"></param>
        /// <param name="t"></param>
        /// <param name="P_aux;gen;v;spec"></param>
        /// <param name="P_aux;gen;hs;spec"></param>
        /// <param name="P_aux;gen;sp;spec"></param>
        /// <param name="Q_dis"></param>
        /// <param name="F_gen"></param>
        /// <returns></returns>
        public static double W_aux_gen(double P_aux_gen_e, double t, double P_aux_gen_v_spec, double P_aux_gen_hs_spec, double P_aux_gen_sp_spec, double Q_dis, double F_gen, RegelgevingTrace trace)
        {
            // Example: 0.01 * 8760 + 0.002 * 10000 * 1 * 1.1 / 1000 = 87.622.
            double result = P_aux_gen_e * t + (P_aux_gen_v_spec + P_aux_gen_hs_spec + P_aux_gen_sp_spec) * Q_dis * F_gen * 1.1 / 1000.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.3.2 W_aux_gen", P_aux_gen_e.ToString() + " * " + t.ToString() + " + ((" + P_aux_gen_v_spec.ToString() + " + " + P_aux_gen_hs_spec.ToString() + " + " + P_aux_gen_sp_spec.ToString() + ") * " + Q_dis.ToString() + " * " + F_gen.ToString() + " * 1.1) / 1000", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.3.3 (formule 299)
        /// </summary>
        /// <param name="Q_dis_nren"></param>
        /// <param name="COP_BWP"></param>
        /// <returns></returns>
        public static double W_aux_gen(double Q_dis_nren, double COP_BWP, RegelgevingTrace trace)
        {
            double result = 0;
            // A COP of zero or below gives 0. Example: 3000 / 3 = 1000.
            if (COP_BWP > 0)
                result = Q_dis_nren / COP_BWP;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.3.3 W_aux_gen", Q_dis_nren.ToString() + " / " + COP_BWP.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.4.2 (formule 301)
        /// </summary>
        /// <param name="W_aux;sol;pump;an"></param>
        /// <param name="Vervallen vanaf versie 1.0: W_aux_sol_defrost_an"></param>
        /// <param name="versie NEN 7120"></param>
        /// <returns></returns>
        public static double W_aux_sol_an(double W_aux_sol_pump_an, double W_aux_sol_defrost_an, int Versie, RegelgevingTrace trace)
        {
            double result = W_aux_sol_pump_an + W_aux_sol_defrost_an;
            // The 100-step helper applies only when Versie is below 1.
            if (Versie < 1)
                result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarBoven(result, 100);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.4.2 W_aux_sol_an", W_aux_sol_pump_an.ToString() + " + " + W_aux_sol_defrost_an.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.4.2 (formule 302)
        /// </summary>
        /// <param name="P_pump"></param>
        /// <param name="P_ctr"></param>
        /// <returns></returns>
        public static double W_aux_sol_pump_an(double P_pump, double P_ctr, RegelgevingTrace trace)
        {
            // Example: 3600 * (100000 + 43800) * 10^-6 = 517.68, before the 100-step helper.
            double result = 3600 * (2000 * P_pump + 8760 * P_ctr) * Math.Pow(10, -6);
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarBoven(result, 100);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.4.2 W_aux_sol_pump_an", "3600 * (2000 * " + P_pump.ToString() + " + 8760 * " + P_ctr.ToString() + ") * 10 ^ -6", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.4.2 (formule 303)
        /// </summary>
        /// <param name="P_defrost"></param>
        /// <param name="t_defrost"></param>
        /// <returns></returns>
        public static double W_aux_sol_defrost_an(double P_defrost, double t_defrost, RegelgevingTrace trace)
        {
            // Example: 100 * 50 * 3600 * 10^-6 = 18, before the 100-step helper.
            double result = P_defrost * t_defrost * 3600 * Math.Pow(10, -6);
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarBoven(result, 100);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.4.2 W_aux_sol_defrost_an", P_defrost.ToString() + " * " + t_defrost.ToString() + " * 3600 * 10^-6", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 19.8.4.3 (formule 304)
        /// </summary>
        /// <param name="A_col"></param>
        /// <returns></returns>
        public static double P_pump(double A_col, RegelgevingTrace trace)
        {
            // A_col goes through the step-1 helper first; the trace shows that value, not the raw
            // area.
            double temp = Regelgeving.Extensions.AfrondenOpVeelVoudNaarBoven(A_col, 1);
            // The result of 25 + 2 * temp goes through the Bijlage J helper.
            double result = Extensions.AfrondenVolgensBijlageJNaarBoven(25 + 2 * temp);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("19.8.4.3 P_pump", "25 + 2 * " + temp.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 23 (bij formule 298)
        /// </summary>
        /// <param name="E_pr_el_H"></param>
        /// <param name="E_pr_el_W"></param>
        /// <returns></returns>
        public static double E_pr_el_chp_tot(List<double> E_pr_el_H, List<double> E_pr_el_W, RegelgevingTrace trace)
        {
            // Both lists are summed together, so their lengths need not match.
            double result = 0;
            foreach (double teller in E_pr_el_H)
                result += teller;
            foreach (double teller in E_pr_el_W)
                result += teller;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                string secExpr = string.Empty;
                foreach (double teller in E_pr_el_H)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr = "(" + secExpr + ")";
                secExpr = string.Empty;
                foreach (double teller in E_pr_el_W)
                {
                    if (secExpr != string.Empty)
                        secExpr += " + ";
                    secExpr += teller.ToString();
                }
                firstExpr += " + (" + secExpr + ")";
                trace.Items.Add(new RegelgevingTraceItem("20.2.2 E_pr_el_chp_tot", firstExpr, result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Zie 20.2.2 (formule 305)
        /// </summary>
        /// <param name="F_gen"></param>
        /// <param name="Q_dis_nren"></param>
        /// <param name="e;chp;el"></param>
        /// <param name="e;chp;th"></param>
        /// <returns></returns>
        public static double E_pr_el(List<double> F_gen, List<double> Q_dis_nren, double e_chp_el, double e_chp_th, RegelgevingTrace trace)
        {
            // Fractions and heat amounts are paired per unit.
            if (F_gen.Count != Q_dis_nren.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double som = 0.0;
            for (int i = 0; i < F_gen.Count; i++)
                som += F_gen[i] * Q_dis_nren[i];
            // Example: (500 + 1000) * (0.3 / 0.6) = 750.
            som *= (e_chp_el / e_chp_th);
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < F_gen.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += F_gen[i].ToString() + " * " + Q_dis_nren[i].ToString();
                }
                firstExpr = "(" + firstExpr + ") * (" + e_chp_el.ToString() + " / " + e_chp_th.ToString() + ")";
                trace.Items.Add(new RegelgevingTraceItem("20.2.2 E_pr_el", firstExpr, som.ToString()));
            }
            return som;
        }

        /// <summary>
        /// Zie 20.2.2 (formule 306)
        /// </summary>
        /// <param name="F_gen"></param>
        /// <param name="Q_dis;nren"></param>
        /// <param name="e;chp;el"></param>
        /// <param name="e;chp;th"></param>
        /// <returns></returns>
        public static double E_pr_el(double F_gen, double Q_dis_nren, double e_chp_el, double e_chp_th, RegelgevingTrace trace)
        {
            // Example: 0.5 * 1000 * 0.3 / 0.6 = 250.
            double result = F_gen * Q_dis_nren * e_chp_el / e_chp_th;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("20.2.2 E_pr_el", F_gen.ToString() + " * " + Q_dis_nren.ToString() + " * " + e_chp_el.ToString() + " / " + e_chp_th.ToString(), result.ToString()));
            return result;
        }
        /// <summary>
        /// Zie 20.2.2 (formule 307)
        /// </summary>
        /// <param name="F_gen;avg"></param>
        /// <param name="Q_dis;nren;an"></param>
        /// <param name="Q_gen;sto;ls"></param>
        /// <param name="Q_gen;p;ls"></param>
        /// <param name="e;chp;el"></param>
        /// <param name="n;gen;_0"></param>
        /// <returns></returns>
        public static double E_pr_el(double F_gen, double Q_dis_nren_an, double Q_gen_sto_ls_an, double Q_gen_p_ls_an, double e_chp_el, double n_gen_0, RegelgevingTrace trace)
        {
            // Example: 0.5 * 1200 * 0.3 / 0.9 = 200.
            double result = F_gen * (Q_dis_nren_an + Q_gen_sto_ls_an + Q_gen_p_ls_an) * e_chp_el / n_gen_0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("20.2.2 E_pr_el", F_gen.ToString() + " * (" + Q_dis_nren_an.ToString() + " + " + Q_gen_sto_ls_an.ToString() + " + " + Q_gen_p_ls_an.ToString() + ") * " + e_chp_el.ToString() + " / " + n_gen_0.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 20.3.2.1 en 20.3.2.2 (formule 312 en 313)
        /// </summary>
        /// <param name="RF;PV"></param>
        /// <param name="S;PV"></param>
        /// <param name="c_s_PV"></param>
        /// <param name="Q;PV;opv"></param>
        /// <returns></returns>
        public static double E_pr_el_PV(double RF_PV, double S_PV, double c_s_PV, double Q_PV_opv, RegelgevingTrace trace)
        {
            // Example: 0.9 * 150 * 1 * 1000 / 1000 = 135.
            double result = (RF_PV * S_PV * c_s_PV * Q_PV_opv) / 1000.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("20.3.2.1 E_pr_el_PV", "(" + RF_PV.ToString() + " * " + S_PV.ToString() + " * " + c_s_PV.ToString() + " * " + Q_PV_opv.ToString() + ") / 1000", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 20.3.2.1 (formule 314)
        /// </summary>
        /// <param name="P_PV"></param>
        /// <param name="A_PV"></param>
        /// <returns></returns>
        public static double S_PV(double P_PV, double A_PV, RegelgevingTrace trace)
        {
            // The area is the divisor, so zero is rejected.
            if (A_PV == 0)
                throw new RegelgevingDelenDoorNulException("A_PV mag niet gelijk zijn aan 0.");

            double result = P_PV / A_PV;
            // Example: 300 / 2 = 150, then the 5-step helper.
            result = Regelgeving.Extensions.AfrondenOpVeelVoudNaarOnder(result, 5.0);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("20.3.2.1 S_PV", P_PV.ToString() + " / " + A_PV.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie 20.3.2.1 (formule 315)
        /// </summary>
        /// <param name="F_sh_ob_an"></param>
        /// <param name="A_PV"></param>
        /// <param name="l_sol"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_PV_opv(double F_sh_ob_an, double A_PV, List<double> l_sol, List<double> t, RegelgevingTrace trace)
        {
            // Irradiation and time are paired per period.
            if (l_sol.Count != t.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            double sum = 0;
            for (int i = 0; i < l_sol.Count; i++)
                sum += l_sol[i] * t[i];
            // Example: 1 * 10 * (200 + 50) = 2500.
            sum = F_sh_ob_an * A_PV * sum;
            if (trace != null)
            {
                string firstExpr = string.Empty;
                for (int i = 0; i < l_sol.Count; i++)
                {
                    if (firstExpr != string.Empty)
                        firstExpr += ") + (";
                    firstExpr += l_sol[i].ToString() + " * " + t[i].ToString();
                }
                firstExpr = F_sh_ob_an.ToString() + " * " + A_PV.ToString() + " * (" + firstExpr + ")";
                trace.Items.Add(new RegelgevingTraceItem("20.3.2.1 Q_PV_opv", firstExpr, sum.ToString()));
            }
            return sum;
        }

        #region Bijlage C
        /// <summary>
        /// C.3.1 verwerking W;H;aux formule 360
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="C"></param>
        /// <param name="Bnom"></param>
        /// <param name="N"></param>
        /// <param name="E;Ci"></param>
        /// <param name="f;P;del;Ci"></param>
        /// <returns></returns>
        public static double W_aux(double A, double B, double C, double Bnom, int N, double E_ci, double f_P_del_ci, RegelgevingTrace trace)
        {
            // Both factors of the denominator are checked.
            if ((C == 0) || (Bnom == 0))
                throw new RegelgevingDelenDoorNulException("C en/of Bnom mag/mogen niet gelijk zijn aan 0.");
            // Example: 3.6 * (1 * 2 + 10000 / 1000) = 43.2.
            double result = 3.6 * (A * N + (B * E_ci * f_P_del_ci) / (C * Bnom));
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("C.3.1 W;H;aux", "3.6 * (" + A.ToString() + " * " + N.ToString() + " + (" + B.ToString() + " * " + E_ci.ToString() + " * " + f_P_del_ci.ToString() + ") / (" + C.ToString() + " * " + Bnom.ToString() + "))", result.ToString()));
            return result;
        }
        #endregion

        #region Annex A.2 versie 0.8
        /// <summary>
        /// A.2.5.2 Annex
        /// </summary>
        /// <param name="Q_dis;nren"></param>
        /// <param name="F_gen"></param>
        /// <param name="t"></param>
        /// <param name="P;hp;max"></param>
        /// <param name="n;gen"></param>
        /// <returns></returns>
        public static double f_T_hp_on(double Q_dis_nren, double F_gen, double t, double P_hp_max, double n_gen, RegelgevingTrace trace)
        {
            // All three divisors are checked together.
            if ((t == 0) || (P_hp_max == 0) || (n_gen == 0))
                throw new RegelgevingDelenDoorNulException("t, P;hp;max en/of n;gen mag/mogen niet gelijk zijn aan 0.");
            // Example: 10000 / 5000000 * (2 / 3) * 1.2 = 0.0016.
            double result = Q_dis_nren * F_gen / (t * P_hp_max * 1000) * ((n_gen - 1.0) / n_gen) * 1.2;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("E.46 f;T;hp-on", "((" + Q_dis_nren.ToString() + " * " + F_gen.ToString() + ") / (" + t.ToString() + " * " + P_hp_max.ToString() + " * 1000)) * ((" + n_gen.ToString() + " - 1) / " + n_gen.ToString() + ") * 1.2", result.ToString()));
            return result;
        }

        /// <summary>
        /// E.4.6 Annex
        /// </summary>
        /// <param name="ρ"></param>
        /// <param name="c"></param>
        /// <param name="q;ve;hp"></param>
        /// <param name="T;evap;in"></param>
        /// <param name="T;evap;out"></param>
        /// <returns></returns>
        public static double P_hp_max(double p, double c, double q_ve_hp, double T_evap_in, double T_evap_out, RegelgevingTrace trace)
        {
            // Example: 1.2 * 1000 * 44 * 10 * 10^-6 = 0.528.
            double result = p * c * q_ve_hp * (T_evap_in - T_evap_out) * Math.Pow(10, -6);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("E.46a P;hp;max", p.ToString() + " * " + c.ToString() + " * " + q_ve_hp.ToString() + " * (" + T_evap_in.ToString() + " - " + T_evap_out.ToString() + ") * 10^-6", result.ToString()));
            return result;
        }

        /// <summary>
        /// E.4.6 Annex
        /// </summary>
        /// <param name="A;g;tot"></param>
        /// <returns></returns>
        public static double q_ve_hp(double A_g_tot, RegelgevingTrace trace)
        {
            double result = 0.44 * A_g_tot;
            // A floor of 44; 80 gives 35.2, which becomes 44.
            if (result < 44) result = 44;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("E.46b q;ve;hp", "0.44 * " + A_g_tot.ToString(), result.ToString()));
            return result;
        }
        #endregion

        #region AVZZG / Annex I (indicateur zonne-energie)
        /// <summary>
        /// I.1
        /// </summary>
        /// <param name="Y"></param>
        /// <param name="X"></param>
        /// <param name="Q_dis"></param>
        /// <param name="Q_ren_ls;sto;corr"></param>
        /// <returns></returns>
        public static double Q_sol(double Y, double X, double Q_dis, double Q_ren_ls_sto_corr, RegelgevingTrace trace)
        {
            // This is a cubic polynomial in Y and X scaled by Q_dis; Y 1 and X 2 give 0.6827 times
            // Q_dis, minus the correction.
            double result = (1.029 * Y + -0.065 * X + -0.245 * Math.Pow(Y, 2.0) + 0.0018 * Math.Pow(X, 2.0) + 0.0215 * Math.Pow(Y, 3.0) + 0 * Math.Pow(X, 3.0)) * Q_dis - Q_ren_ls_sto_corr; // #2018
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.1 Q;W;sol", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// The same polynomial times 1.6, with no correction subtracted; the two-double Q_sol
        /// combines the two steps.
        /// </summary>
        public static double Q1_sol(double Y, double X, double Q_dis, RegelgevingTrace trace)
        {
            double result = 1.6 * (1.029 * Y + -0.065 * X + -0.245 * Math.Pow(Y, 2.0) + 0.0018 * Math.Pow(X, 2.0) + 0.0215 * Math.Pow(Y, 3.0) + 0 * Math.Pow(X, 3.0)) * Q_dis; // #2026
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.1a Q1;W;sol", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// This subtracts the storage correction from Q1_sol.
        /// </summary>
        public static double Q_sol(double Q1_sol, double Q_ren_ls_sto_corr, RegelgevingTrace trace)
        {
            double result = Q1_sol - Q_ren_ls_sto_corr;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.1b Q;W;sol", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.4
        /// </summary>
        /// <param name="f_W"></param>
        /// <param name="A_col"></param>
        /// <param name="h_loop"></param>
        /// <param name="n_loop"></param>
        /// <param name="D_T"></param>
        /// <param name="f_sto"></param>
        /// <param name="t"></param>
        /// <param name="Q_dis"></param>
        /// <returns></returns>
        public static double X(double f_W, double A_col, double h_loop, double n_loop, double D_T, double f_sto, double t, double Q_dis, RegelgevingTrace trace)
        {
            double result = 0;
            // When Q_dis is zero or below, the value stays 0.
            if (Q_dis > 0)
                result = f_W * A_col * h_loop * n_loop * D_T * f_sto * t / Q_dis;
            // Clamped to the range 0 to 18.
            if (result < 0)
                result = 0;
            if (result > 18)
                result = 18;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.4 X", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.5
        /// </summary>
        /// <param name="f_W"></param>
        /// <param name="A_col"></param>
        /// <param name="IAM"></param>
        /// <param name="n_0"></param>
        /// <param name="n_loop"></param>
        /// <param name="F_sh,ob"></param>
        /// <param name="I_sol"></param>
        /// <param name="t"></param>
        /// <param name="Q_dis"></param>
        /// <returns></returns>
        public static double Y(double f_W, double A_col, double IAM, double n_0, double n_loop, double F_sh_ob, double I_sol, double t, double Q_dis, RegelgevingTrace trace)
        {
            double result = 0;
            // Zero or negative Q_dis gives 0.
            if (Q_dis > 0)
                result = f_W * A_col * IAM * n_0 * n_loop * F_sh_ob * I_sol * t / Q_dis;
            // Clamped to the range 0 to 3.
            if (result < 0)
                result = 0;
            if (result > 3)
                result = 3;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.5 Y", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.7
        /// </summary>
        /// <param name="f_W"></param>
        /// <param name="H_sto"></param>
        /// <param name="T_set"></param>
        /// <param name="T_a;avg"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ren_ls_sto_corr(double f_W, double H_sto, double T_set, double T_a_avg, double t, RegelgevingTrace trace)
        {
            // Example: 1 * 2 * 40 * 0.025 * t = 2t.
            double result = f_W * (H_sto * (T_set - T_a_avg)) * 0.025 * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.7 Q;W;ren;ls;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.7
        /// </summary>
        /// <param name="f_W"></param>
        /// <param name="H_sto"></param>
        /// <param name="V_sto"></param>
        /// <param name="V_bu"></param>
        /// <param name="T_cw"></param>
        /// <param name="f_solar"></param>
        /// <param name="T_a;avg"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ren_ls_sto_corr(double f_W, double H_sto, double V_sto, double V_bu, double T_cw, double f_solar, double T_a_avg, double t, RegelgevingTrace trace)
        {
            // Example: 1 * 2 * 0.5 * 20 * 0.5 * t = 10t.
            double result = f_W * H_sto * (V_sto - V_bu) / V_sto * (T_cw + (60.0 - T_cw) * f_solar - T_a_avg) * f_solar * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.7 Q;W;ren;ls;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.14
        /// </summary>
        /// <param name="f_W"></param>
        /// <param name="H_sto"></param>
        /// <param name="V_sto"></param>
        /// <param name="V_bu"></param>
        /// <param name="f_solar"></param>
        /// <param name="T_a;avg"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double Q_ren_ls_sto_corr(double f_W, double H_sto, double V_sto, double V_bu, double f_solar, double T_a_avg, double t, RegelgevingTrace trace)
        {
            // Example: 1 * 2 * 0.5 * 15 * 0.5 * t = 7.5t.
            double result = f_W * H_sto * (V_sto - V_bu) / V_sto * (20.0 + 20.0 * f_solar - T_a_avg) * f_solar * t;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.14 Q;H;ren;ls;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.17
        /// </summary>
        /// <param name="a_1"></param>
        /// <param name="a_2"></param>
        /// <param name="H_loop;p"></param>
        /// <param name="A_col"></param>
        /// <returns></returns>
        public static double h_loop(double a_1, double a_2, double H_loop_p, double A_col, RegelgevingTrace trace)
        {
            // The collector area is the divisor, so zero is rejected.
            if (A_col == 0)
                throw new RegelgevingDelenDoorNulException("A;col mag niet 0 zijn");
            // Example: 2 + 0.4 + 1.5 = 3.9.
            double result = a_1 + a_2 * 40.0 + H_loop_p / A_col;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.17 h;loop", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.18
        /// </summary>
        /// <param name="T_0"></param>
        /// <param name="T_e;avg"></param>
        /// <returns></returns>
        public static double D_T(double T_0, double T_e_avg, RegelgevingTrace trace)
        {
            // A plain difference.
            double result = T_0 - T_e_avg;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.18 D;T", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// Zie I.19 2024-09-12
        /// </summary>
        /// <param name="T_W"></param>
        /// <param name="T_cw"></param>
        /// <param name="T_e;avg"></param>
        /// <returns></returns>
        public static double T_0(double T_W, double T_cw, double T_e_avg, RegelgevingTrace trace)
        {
            // Example: 11.6 + 70.8 + 38.6 - 13.2 = 107.8.
            double result = 11.6 + 1.18 * T_W + 3.86 * T_cw - 1.32 * T_e_avg;

            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.19 T;0", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.20
        /// </summary>
        /// <param name="A_col"></param>
        /// <param name="V_sto"></param>
        /// <param name="f_ctr"></param>
        /// <param name="V_bu"></param>
        /// <returns></returns>
        public static double f_sto(double A_col, double V_sto, double f_ctr, double V_bu, RegelgevingTrace trace)
        {
            double teller = V_sto - f_ctr * V_bu;
            // The denominator is checked for exactly zero.
            if (teller == 0)
                throw new RegelgevingDelenDoorNulException("V;sto - f;ctr * V;bu mag niet 0 zijn");
            // Example: 300 / 150 = 2, whose fourth root is about 1.189.
            double result = Math.Pow(75.0 * A_col / teller, 0.25);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.20 f;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// The insulation thickness is the divisor; 1.2 * 0.04 * 2 / 0.05 = 1.92.
        /// </summary>
        public static double H_sto(double l_iso, double A_sto, double d_iso, RegelgevingTrace trace)
        {
            if (d_iso == 0)
                throw new RegelgevingDelenDoorNulException("d;iso mag niet 0 zijn");
            double result = 1.2 * l_iso * A_sto / d_iso;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.21 H;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.22
        /// </summary>
        /// <param name="Geisoleerd"></param>
        /// <param name="A_col"></param>
        /// <returns></returns>
        public static double H_loop_p(bool Geisoleerd, double A_col, RegelgevingTrace trace)
        {
            double f_loop_p = 1.0;
            // The insulated factor is 0.2, otherwise 1. Example: A_col 4 gives 1.4 insulated or 7
            // uninsulated.
            if (Geisoleerd) f_loop_p = 0.2;
            double result = f_loop_p * (5.0 + 0.5 * A_col);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.22 H;loop;p", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// I.24
        /// </summary>
        /// <param name="V_sto"></param>
        /// <returns></returns>
        public static double A_sto(double V_sto, RegelgevingTrace trace)
        {
            double result = 5.6 * Math.Pow(V_sto, 0.0) / 100.0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("I.24 A;sto", "formuletrace niet beschikbaar", result.ToString()));
            return result;
        }
        #endregion

        #region BENG
        /// <summary>
        /// BENG1 = (Q;H;nd + Q;H;AHU;nd + Q;C;nd + Q;C_AHU_nd) / 3.6 + W;L) / GO
        /// </summary>
        /// <param name="Q_H_nd"></param>
        /// <param name="Q_H_AHA"></param>
        /// <param name="Q_C_nd"></param>
        /// <param name="Q_C_AHA"></param>
        /// <param name="GO"></param>
        /// <returns></returns>
        public static double Beng1(double Q_H_nd, double Q_H_AHA, double Q_C_nd, double Q_C_AHA, double GO, RegelgevingTrace trace)
        {
            // Passes W_L as 0 to the full overload.
            return Beng1(Q_H_nd, Q_H_AHA, Q_C_nd, Q_C_AHA, 0, GO, trace);
        }

        /// <summary>
        /// BENG1 = (Q;H;nd + Q;H;AHU;nd + Q;C;nd + Q;C_AHU_nd) / 3.6 + W;L) / GO
        /// </summary>
        /// <param name="Q_H_nd"></param>
        /// <param name="Q_H_AHA"></param>
        /// <param name="Q_C_nd"></param>
        /// <param name="Q_C_AHA"></param>
        /// <param name="W_L"></param>
        /// <param name="GO"></param>
        /// <returns></returns>
        public static double Beng1(double Q_H_nd, double Q_H_AHA, double Q_C_nd, double Q_C_AHA, double W_L, double GO, RegelgevingTrace trace)
        {
            // Zero and negative GO both throw.
            if (GO <= 0)
                throw new RegelgevingDelenDoorNulException("GO moet groter dan 0 zijn");

            // Example: 36000 / 3.6 = 10000, plus 10, divided by 100 gives 100.1.
            double result = ((Q_H_nd + Q_H_AHA + Q_C_nd + Q_C_AHA) / 3.6 + W_L) / GO;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG1", "((" + Q_H_nd.ToString() + " + " + Q_H_AHA.ToString() + " + " + Q_C_nd.ToString() + " + " + Q_C_AHA.ToString() + ") / 3.6 + " + W_L.ToString() + ") / " + GO.ToString(), result.ToString()));
            return result;
        }

        /// <summary>
        /// BENG2 = (((E;H;P + E;W;P+ E;C;P +E;V;P)/3.6) / GO) - ProductieEigenGebruik / GO - ProductieOverschot / GO
        /// </summary>
        /// <param name="E_H_P"></param>
        /// <param name="E_W_P"></param>
        /// <param name="E_C_P"></param>
        /// <param name="E_V_P"></param>
        /// <param name="GO"></param>
        /// <param name="ProductieEigenGebruik"></param>
        /// <param name="ProductieOverschot"></param>
        /// <returns></returns>
        public static double Beng2(double E_H_P, double E_W_P, double E_C_P, double E_V_P, double GO, double ProductieEigenGebruik, double ProductieOverschot, RegelgevingTrace trace)
        {
            // Passes E_hum_P and E_L_P as 0 to the full overload.
            return Beng2(E_H_P, E_W_P, E_C_P, E_V_P, 0, 0, GO, ProductieEigenGebruik, ProductieOverschot, trace);
        }

        /// <summary>
        /// BENG2 = (((E;H;P + E;W;P+ E;C;P +E;V;P)/3.6) / GO) - ProductieEigenGebruik / GO - ProductieOverschot / GO
        /// </summary>
        /// <param name="E_H_P"></param>
        /// <param name="E_W_P"></param>
        /// <param name="E_C_P"></param>
        /// <param name="E_V_P"></param>
        /// <param name="GO"></param>
        /// <param name="ProductieEigenGebruik"></param>
        /// <param name="ProductieOverschot"></param>
        /// <returns></returns>
        public static double Beng2(double E_H_P, double E_W_P, double E_C_P, double E_V_P, double E_hum_P, double E_L_P, double GO, double ProductieEigenGebruik, double ProductieOverschot, RegelgevingTrace trace)
        {
            // Zero and negative GO are rejected.
            if (GO <= 0)
                throw new RegelgevingDelenDoorNulException("GO moet groter dan 0 zijn");

            // Example: 3600 / 3.6 / 100 = 10, minus 200 / 100 and 100 / 100, gives 7.
            double result = (E_H_P + E_W_P + E_C_P + E_V_P + E_hum_P + E_L_P) / 3.6 / GO - ProductieEigenGebruik / GO - ProductieOverschot / GO;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG2", "(((" + E_H_P.ToString() + " + " + E_W_P.ToString() + " + " + E_C_P.ToString() + " + " + E_V_P.ToString() + " + " + E_hum_P.ToString() + " + " + E_L_P.ToString() + ") / 3.6) / " + GO.ToString() + ") - (" + ProductieEigenGebruik.ToString() + " / " + GO.ToString() + ") - (" + ProductieOverschot.ToString() + " / " + GO.ToString() + ")", result.ToString()));
            return result;
        }

        /// <summary>
        /// Overschrijdt niet de som van E_H_P_el, E_W_P_el, E_C_P_el en E_V_P_el (vanwege aftrekken later)
        /// Ech verbruik kan maximaal productie zijn, anders is overschot van productie al verdisconteerd.
        /// </summary>
        /// <param name="E_H_P_el"></param>
        /// <param name="E_W_P_el"></param>
        /// <param name="E_C_P_el"></param>
        /// <param name="E_V_P_el"></param>
        /// <param name="Productie"></param>
        /// <returns></returns>
        public static double ProductieEigenGebruik(double E_H_P_el, double E_W_P_el, double E_C_P_el, double E_V_P_el, double Productie, RegelgevingTrace trace)
        {
            // Passes the humidification and lighting terms as 0.
            return ProductieEigenGebruik(E_H_P_el, E_W_P_el, E_C_P_el, E_V_P_el, 0, 0, Productie, trace);
        }

        /// <summary>
        /// Overschrijdt niet de som van E_H_P_el, E_W_P_el, E_C_P_el en E_V_P_el (vanwege aftrekken later)
        /// Ech verbruik kan maximaal productie zijn, anders is overschot van productie al verdisconteerd.
        /// </summary>
        /// <param name="E_H_P_el"></param>
        /// <param name="E_W_P_el"></param>
        /// <param name="E_C_P_el"></param>
        /// <param name="E_V_P_el"></param>
        /// <param name="Productie"></param>
        /// <returns></returns>
        public static double ProductieEigenGebruik(double E_H_P_el, double E_W_P_el, double E_C_P_el, double E_V_P_el, double E_hum_P_el, double E_L_P_el, double Productie, RegelgevingTrace trace)
        {
            double ProductieEigenGebruik = Productie;
            // The electric total is divided by 3.6, so it is compared in the same unit as
            // Productie.
            double E_Tot_P_el = (E_H_P_el + E_W_P_el + E_C_P_el + E_V_P_el + E_hum_P_el + E_L_P_el) / 3.6;
            // Own use is capped at demand. Example: a total of 1000 with Productie 1500 gives
            // 1000.
            if (Productie > E_Tot_P_el)
                ProductieEigenGebruik = E_Tot_P_el;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG2: eigen verbruik", "niet beschikbaar", ProductieEigenGebruik.ToString()));
            return ProductieEigenGebruik;
        }

        /// <summary>
        /// Correctiefactor 1 bij primaire fossiele energie, die kan worden teruggeleverd
        /// </summary>
        /// <param name="E_P_exp_el"></param>
        /// <param name="E_P_pr_us_el"></param>
        /// <param name="ProductieEigenGebruik"></param>
        /// <returns></returns>
        public static double ProductieOverschot(double E_P_exp_el, double E_P_pr_us_el, double ProductieEigenGebruik, RegelgevingTrace trace)
        {
            // The electricity factors for export and own use come from Tabel5_4.
            double result = (E_P_exp_el / 3.6 / Tabel5_4.f_P_exp(EnergiedragerEnum.Elektriciteit) + (E_P_pr_us_el / 3.6 - ProductieEigenGebruik) / Tabel5_4.f_P_pr_us(EnergiedragerEnum.Elektriciteit));
            // Negative values are clamped to 0.
            if (result < 0)
                result = 0;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG2: overschot", "niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// BENG3 =  BrutoHernieuwbare / (Primair + BrutoHernieuwbare) * 100
        /// </summary>
        /// <param name="BrutoHernieuwbare"></param>
        /// <param name="PrimaireEnergie"></param>
        /// <returns></returns>
        public static double Beng3(double BrutoHernieuwbare, double PrimaireEnergie, RegelgevingTrace trace)
        {
            // A sum of zero or below is rejected.
            if ((BrutoHernieuwbare + PrimaireEnergie) <= 0)
                throw new RegelgevingDelenDoorNulException("Som primaire en bruto hernieuwbare energie moet groter dan 0 zijn");

            // Example: 20 / (80 + 20) * 100 = 20.
            double result = BrutoHernieuwbare / (PrimaireEnergie + BrutoHernieuwbare) * 100;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG3", "(" + BrutoHernieuwbare.ToString() + " / (" + PrimaireEnergie.ToString() + " + " + BrutoHernieuwbare.ToString() + ")) * 100", result.ToString()));
            return result;
        }

        /// <summary>
        /// BrutoHernieuwbareEnergie  = (E;pr;us;el;PV  + Q;H;dis;nren * (1-1/(n_H;gen)) + Q;W;dis;nren *(1-1/(nW;gen)) + Q;W;sol + Q;H;sol) /  3.6 / GO
        /// </summary>
        /// <param name="E_pr_us_el_PV"></param>
        /// <param name="Q_H_dis_nren"></param>
        /// <param name="n_H_gen"></param>
        /// <param name="Q_W_dis_nren"></param>
        /// <param name="n_W_gen"></param>
        /// <param name="Q_W_sol"></param>
        /// <param name="Q_H_sol"></param>
        /// <param name="GO"></param>
        /// <returns></returns>
        public static double BrutoHernieuwbareEnergie(double E_pr_us_el_PV, double Q_H_dis_nren, double n_H_gen, double Q_W_dis_nren, double n_W_gen, double Q_W_sol, double Q_H_sol, double GO, RegelgevingTrace trace)
        {
            // All three divisors are checked before use.
            if (GO <= 0)
                throw new RegelgevingDelenDoorNulException("GO moet groter dan 0 zijn");
            if (n_H_gen <= 0)
                throw new RegelgevingDelenDoorNulException("n;H;gen moet groter dan 0 zijn");
            if (n_W_gen <= 0)
                throw new RegelgevingDelenDoorNulException("n;W;gen moet groter dan 0 zijn");

            // Example: Q_H_dis_nren 10000 with n_H_gen 4 contributes 7500.
            double result = ((E_pr_us_el_PV + Q_H_dis_nren * (1 - 1 / n_H_gen) + Q_W_dis_nren * (1 - 1 / n_W_gen) + Q_W_sol + Q_H_sol) / 3.6) / GO;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG3: Bruto hernieuwbare energie", "niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// Bruto hernieuwbare energie
        /// </summary>
        /// <param name="E_pr_us_el_PV"></param>
        /// <param name="VerwarmingNietDuurzaam"></param>
        /// <param name="TapwaterNietDuurzaam"></param>
        /// <param name="Q_W_sol"></param>
        /// <param name="Q_H_sol"></param>
        /// <param name="GO"></param>
        /// <returns></returns>
        public static double BrutoHernieuwbareEnergie(double E_pr_us_el_PV, double VerwarmingNietDuurzaam, double TapwaterNietDuurzaam, double Q_W_sol, double Q_H_sol, double GO, RegelgevingTrace trace)
        {
            // Only GO is a divisor in this overload.
            if (GO <= 0)
                throw new RegelgevingDelenDoorNulException("GO moet groter dan 0 zijn");

            // This is the sum of five parts divided by 3.6 and by GO.
            double result = ((E_pr_us_el_PV + VerwarmingNietDuurzaam + TapwaterNietDuurzaam + Q_W_sol + Q_H_sol) / 3.6) / GO;
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG3: Bruto hernieuwbare energie", "niet beschikbaar", result.ToString()));
            return result;
        }

        /// <summary>
        /// Het niet-duurzame deel van de hernieuwbare energie die door het aandeel niet-hernieuwbare energie nog kan worden gewonnen uit de verkregen hernieuwbare energie. Zie formule 28.
        /// </summary>
        /// <param name="Q_dis_nren"></param>
        /// <param name="n_gen"></param>
        /// <returns></returns>
        public static double OpwekkingNietDuurzaam(double Q_dis_nren, double n_gen, RegelgevingTrace trace)
        {
            // Zero and negative efficiency are rejected.
            if (n_gen <= 0)
                throw new RegelgevingDelenDoorNulException("Opwekkingsrendement moet groter dan 0 zijn");

            // Example: 10000 * (1 - 1 / 4) = 7500.
            double result = Q_dis_nren * (1 - 1 / n_gen);
            if (trace != null)
                trace.Items.Add(new RegelgevingTraceItem("BENG3: Niet duurzame deel bruto hernieuwbare energie", "niet beschikbaar", result.ToString()));
            return result;
        }
        #endregion BENG
    }
}
