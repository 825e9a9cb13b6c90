/*
 * Computes electricity production from PV panels, PVT panels and combined heat and power (CHP)
 * units. Per-panel output comes from E_sol_mi (solar energy from irradiance and hours) and P_pk_i
 * (peak power from area), scaled by performance, shading and practice factors. Per-panel results
 * are summed by E_el_PV_out_mi and E_el_PVT_out_mi. CHP electricity is derived from heat output
 * through an electric-to-thermal ratio and summed by E_el_chp_out_mi. E_pr_el adds the PV and PVT
 * arrays to the CHP total. All methods are static and share no state.
 */
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class FormulasProduction
    {

        internal static double E_pr_el(double[] E_el_PV_out, double[] E_el_PVT_out, double E_el_chp_out)
        {
            double doorzetPV = 0;
            // Every element of both arrays is summed and the single CHP value is added. An empty
            // array contributes 0. Example: PV {10, 5}, PVT {2}, CHP 3 gives 20.
            doorzetPV = E_el_PV_out.Sum() + E_el_PVT_out.Sum() + E_el_chp_out;
            return doorzetPV;
        }
        internal static double E_el_PV_out_mi(double[] E_el_PV_out)
        {
            double E_el_PV = 0;
            E_el_PV = E_el_PV_out.Sum();
            return E_el_PV;
        }
        internal static double E_el_PV_out_i_mi(double E_sol_mi, double P_pk_i, double f_perf_i, double C_sh_PV_i_mi, double f_prac_PV_i, double I_ref)
        {
            double E_el_PV_out_i = 0;
            // Because every operand is a double, an I_ref of 0 gives infinity or NaN rather than
            // throwing. Example: E_sol 100, P_pk 3, f_perf 0.8, shading 1, practice 1, I_ref 1
            // gives 240.
            E_el_PV_out_i = E_sol_mi * P_pk_i * f_perf_i * C_sh_PV_i_mi * f_prac_PV_i / I_ref;
            return E_el_PV_out_i;
        }

        // 7.7
        internal static double E_sol_mi(double I_sol_mi, double t_mi, double F_sh_ob_mi)
        {
            double E_sol = 0;
            // Example: irradiance 200 over 720 hours with no obstruction shading (F_sh_ob 1) gives
            // 200 * 720 * 1 / 1000 = 144.
            E_sol = I_sol_mi * t_mi * F_sh_ob_mi / 1000;
            return E_sol;
        }
        internal static double P_pk_i(double K_pk_i, double A_PV_i)
        {
            double P_pk = 0;
            // Example: K_pk 150 per unit area times area 10, divided by 1000, gives 1.5.
            P_pk = K_pk_i * A_PV_i / 1000;
            return P_pk;
        }
        internal static double QPV_gen_out_mi()
        {
            double Q = 0;
            return Q;
        }
        internal static double EPV_aux()
        {
            double E = 0;
            return E;
        }
        internal static double QPV_gen_ls_mi()
        {
            double Q = 0;
            return Q;
        }
        internal static double QPV_gen_ls_rbl_mi()
        {
            double Q = 0;
            return Q;
        }
        internal static double E_el_PVT_out_mi(double[] E_el_PVT_out_i_mi)
        {
            double E_el_PVT = 0;
            E_el_PVT = E_el_PVT_out_i_mi.Sum();
            return E_el_PVT;
        }
        internal static double E_el_PVT_out_i_mi(double E_sol_mi, double P_pk_i, double f_perf_i, double C_sh_PV_i_mi, double f_prac_PV_i, double f_PVT_PV_i, double I_ref)
        {
            double E_el_PVT_out = 0;
            // Same chain as the PV formula, with the extra f_PVT_PV_i factor applied before
            // dividing by I_ref.
            E_el_PVT_out = (E_sol_mi * P_pk_i * f_perf_i * C_sh_PV_i_mi * f_prac_PV_i * f_PVT_PV_i / I_ref);
            return E_el_PVT_out;
        }
        internal static double E_el_chp_out_mi(double[] E_el_chp_out_H_mi_si, double[] E_el_chp_out_W_mi_si)
        {
            double E_el_chp_out = 0;
            //titel 8.7 NTA8800
            E_el_chp_out = E_el_chp_out_H_mi_si.Sum() + E_el_chp_out_W_mi_si.Sum();
            return E_el_chp_out;
        }

        // H_mi_si
        internal static double E_el_chp_out_H_mi(double Q_H_gen_gi_mi_out, double E_chp_el_si, double E_chp_th_si)
        {
            double E_el_chp_out_H_mi = 0;
            // Heat output is converted to electricity by the electric-to-thermal ratio; a zero
            // thermal value gives infinity or NaN. Example: 500 * (0.3 / 0.6) = 250.
            E_el_chp_out_H_mi = Q_H_gen_gi_mi_out * (E_chp_el_si / E_chp_th_si);
            return E_el_chp_out_H_mi;
        }
        internal static double E_el_chp_out_W_mi_si(double Q_W_gen_gi_mi_out, double epsilon_chp_el_si, double epsilon_chp_th_si)
        {
            double E_el_chp_out_W_mi = 0;
            E_el_chp_out_W_mi = Q_W_gen_gi_mi_out * (epsilon_chp_el_si / epsilon_chp_th_si);
            return E_el_chp_out_W_mi;
        }

        // H_gi
        internal static double E_el_chp_out_H_gi_mi(double P_el_chp_out_H_gi, double t_H_op_gi_mi)
        {
            double E_el_chp_out_H_gi_mi = 0;
            // Electric power multiplied by the operating hours in the month for this generator;
            // the hot-water variant below works the same way.
            E_el_chp_out_H_gi_mi = P_el_chp_out_H_gi * t_H_op_gi_mi;
            return E_el_chp_out_H_gi_mi;
        }
        internal static double E_el_chp_out_W_gi_mi(double P_el_chp_out_W_gi, double t_W_op_gi_mi)
        {
            double E_el_chp_out_W_gi_mi = 0;
            E_el_chp_out_W_gi_mi = P_el_chp_out_W_gi * t_W_op_gi_mi;
            return E_el_chp_out_W_gi_mi;
        }

        internal static double E_el_wind_out_mi()
        {
            double Q = 0;
            return Q;
        }
    }
}
