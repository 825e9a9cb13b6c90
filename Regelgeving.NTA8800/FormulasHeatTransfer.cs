/*
 * Computes heat transfer coefficients for a building envelope and its ground contact. Each member
 * is a public static method returning a double, grouped under a region named for its formula
 * clause. List-taking methods pair lists by index, such as areas with transmittances or lengths
 * with linear values, and throw RegelgevingArgumentException when paired lists differ in length.
 * Several other methods return 0 instead of dividing when a guard fails. Parameters share names
 * with methods here (D_U_for, U_bw, H_g_an_mi, H_pi, H_pe), so one result can feed the next, and
 * H_g_an_mi and H_g_adj also read outdoor averages from Table17_1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class FormulasHeatTransfer
    {
        #region 9.2.1b
        /// <summary>
        /// Sums A_T[i]·U_C[i], then l[i]·psi[i], then each X entry as it is. Empty lists add 0.
        /// Example: A_T [10], U_C [0.3], l [5], psi [0.1] and X [2] give 3 + 0.5 + 2 = 5.5.
        /// </summary>
        public static double H_D(List<double> A_T, List<double> U_C, List<double> l, List<double> psi, List<double> X)
        {
            double H_D = 0;
            // Only the two pairs are length-checked; X is not paired with anything and may have
            // any length.
            if (A_T.Count != U_C.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            if (l.Count != psi.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < A_T.Count; i++)
            {
                H_D = H_D + (A_T[i] * U_C[i]);
            }
            for (int i = 0; i < l.Count; i++)
            {
                H_D = H_D + (l[i] * psi[i]);
            }
            for (int i = 0; i < X.Count; i++)
            {
                H_D = H_D + X[i];
            }
            return H_D;
        }
        #endregion


        #region 9.3.1
        /// <summary>
        /// D_U_for is added to every transmittance before weighting by area, so the result is the
        /// plain area-weighted sum plus D_U_for times the total area. Example: areas [10, 20], U
        /// [0.2, 0.4] and correction 0.05 give 10·0.25 + 20·0.45 = 11.5.
        /// </summary>
        public static double H_D_for(List<double> A_T, List<double> U_c, double D_U_for)
        {
            double H_D_for = 0;
            if (A_T.Count != U_c.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            for (int i = 0; i < A_T.Count; i++)
            {
                H_D_for = H_D_for + (A_T[i] * (U_c[i] + D_U_for));
            }

            return H_D_for;
        }
        #endregion

        #region 9.3.2b
        /// <summary>
        /// A_T_ntr (m2) is the area of the opaque components.
        /// U_C_ntr is the thermal transmittance in W/(m2·K).
        /// </summary>
        /// <param name="A_T_ntr"></param>
        /// <param name="U_C_ntr"></param>
        /// <returns></returns>
        public static double D_U_for(List<double> A_T_ntr, List<double> U_C_ntr)
        {
            double D_U_for = 0;
            if (A_T_ntr.Count != U_C_ntr.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);

            double A_sum = A_T_ntr.Sum();
            // A total area of zero or less is rejected here, because the mean transmittance below
            // divides by this sum.
            if (A_sum <= 0)
                throw new RegelgevingDelenDoorNulException("De som van de geprojecteerde oppervlaktes van de ondoorschijnende vlakken mag niet 0 zijn");

            double formulator = 0;
            for (int i = 0; i < A_T_ntr.Count; i++)
            {
                formulator = formulator + (A_T_ntr[i] * U_C_ntr[i]);
            }
            // The correction falls linearly with the area-weighted mean U. Example: areas [10, 30]
            // and U [0.2, 0.6] give 20/40 = 0.5, so 0.1 − 0.25·0.1 = 0.075; a mean of 0.8 gives
            // exactly 0.
            double D_U_for_temp = 0.1 - 0.25 * ((formulator / A_T_ntr.Sum()) - 0.4);
            // Clamped at zero, so a mean above 0.8 yields 0 rather than a negative value (0.9
            // would give −0.025).
            D_U_for = Math.Max(0, D_U_for_temp);
            return D_U_for;
        }

        #endregion



        #region 9.2.2b
        /// <summary>
        /// Floor area times U, plus l[i]·psi_gr[i] for each edge; only l and psi_gr must match in
        /// length.
        /// </summary>
        public static double H_g(double A_fl, double U_fl, List<double> l, List<double> psi_gr)
        {
            double H_g = 0;
            if (l.Count != psi_gr.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            H_g = H_g + (A_fl * U_fl);
            for (int i = 0; i < l.Count; i++)
            {
                H_g = H_g + (l[i] * psi_gr[i]);
            }
            return H_g;
        }
        #endregion

        #region 9.2.2a
        /// <summary>
        /// Floor term plus half of P. Example: A 50, U 0.3 and P 30 give 15 + 15 = 30.
        /// </summary>
        public static double H_g_for(double A_T_fl, double U_fl, double P)
        {
            double H_g = (A_T_fl * U_fl) + (0.5 * P);
            return H_g;
        }
        #endregion

        #region 9.3.2a
        /// <summary>
        /// Adds a wall term in which D_U_for is added to U_bw before weighting by A_T_bw, the same
        /// correction H_D_for applies.
        /// </summary>
        public static double H_g_for(double A_T_fl, double U_fl, double P, double A_T_bw, double U_bw, double D_U_for)
        {
            double H_bw = (A_T_fl * U_fl) + (0.5 * P) + (A_T_bw * (U_bw + D_U_for));
            return H_bw;
        }
        #endregion

        #region 9.2.3.2
        /// <summary>
        /// The four lists are read by the same index, so entry i describes one edge: its length,
        /// linear value, z and wall U. The second loop adds z·l·U_bw for each edge.
        /// </summary>
        public static double H_g(double A_bf, double U_bf, List<double> l, List<double> psi_gr, List<double> z, List<double> U_bw)
        {
            double H_g = 0;
            if (l.Count != psi_gr.Count || l.Count != z.Count || l.Count != U_bw.Count)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            H_g = H_g + (A_bf * U_bf);
            for (int i = 0; i < l.Count; i++)
            {
                H_g = H_g + (l[i] * psi_gr[i]);
            }
            for (int i = 0; i < l.Count; i++)
            {
                H_g = H_g + (z[i] * l[i] * U_bw[i]);
            }
            return H_g;
        }
        #endregion

        #region 9.3.3.2 with z and l
        /// <summary>
        /// Spreads the wall term z·l·U_x_T over the floor area and adds it to U_bf. When A_bf is
        /// zero or less the result is 0, not U_bf.
        /// </summary>
        public static double U_g(double U_bf, double z, double l, double U_x_T, double A_bf)
        {
            if (A_bf > 0)
                return U_bf + (z * l * U_x_T / A_bf);
            return 0;
        }
        #endregion

        #region 9.3.3.2 with A_bw
        /// <summary>
        /// Same as the overload above, but takes the wall area A_bw directly instead of z·l.
        /// </summary>
        public static double U_g(double U_bf, double A_bw, double U_x_T, double A_bf)
        {
            if (A_bf > 0)
                return U_bf + (A_bw * U_x_T / A_bf);
            return 0;
        }
        #endregion


        #region 9.3.3.1
        /// <summary>
        /// d is the smaller of the two equivalent thicknesses. The result stays 0 unless z and d
        /// are both positive, and that also keeps d_bw_eq, the divisor in the log, positive.
        /// </summary>
        public static double U_bw(double l_gr, double z, double d_bw_eq, double d_bf_eq)
        {
            double d;
            if (d_bw_eq < d_bf_eq)
                d = d_bw_eq;
            else
                d = d_bf_eq;

            double U_x = 0;
            if (z > 0 && d > 0)
            {
                U_x = (2 * l_gr / (Math.PI * z)) * (1 + (0.5 * d / (d + z))) * Math.Log((z / d_bw_eq) + 1);
            }
            return U_x;
        }
        #endregion

        #region 9.3.3.1 (ii)
        /// <summary>
        /// Example: H_D_ue 2 and H_D_iu 1 give 3/(1 + 3) = 0.75.
        /// </summary>
        public static double b_U(double H_D_ue, double H_D_iu)
        {
            double b_U = 0;
            // The factor stays 0 when H_D_iu + H_D_ue is zero.
            if (Math.Abs(H_D_iu + H_D_ue) > 0)
            {
                b_U = 1.5 * H_D_ue / (H_D_iu + (1.5 * H_D_ue));
            }
            return b_U;
        }

        public static double H_iu(double H_D_iu, double H_V_iu)
        {
            double H_iu = H_D_iu + H_V_iu;
            return H_iu;
        }

        public static double H_V_ue(double H_D_ue)
        {
            double H_V_ue = 0.5 * H_D_ue;
            return H_V_ue;
        }
        #endregion

        #region 9.3.4
        /// <summary>
        /// Divides F_mi by T_i_mi minus the annual outdoor average from Table17_1; equal
        /// temperatures return 0 instead of dividing.
        /// </summary>
        public static double H_g_an_mi(double F_mi, double T_i_mi)
        {
            double H_an_mi = 0;
            //de gemiddelde, jaarlijkse buitentemperatuur
            double T_Avg = Table17_1.Theta_e_avg_an();
            if ((T_i_mi - T_Avg) != 0)
            {
                H_an_mi = F_mi / (T_i_mi - T_Avg);
            }
            return H_an_mi;
        }
        #endregion

        #region 9.3.5
        /// <summary>
        /// H_g_an_mi needs at least 12 entries, since indices up to 11 are read. Cooling uses
        /// indices 3–8; otherwise 0–2 and 9–11 are used. Returns 0 when T_int_set_stc equals the
        /// annual average.
        /// </summary>
        public static double H_g_adj(List<double> H_g_an_mi, double T_int_set_stc, bool Cooling)
        {
            double H_stc = 0;
            double T_Avg = Table17_1.Theta_e_avg_an();
            if ((T_int_set_stc - T_Avg) != 0)
            {
                int[] Montharray = { };
                if (Cooling)
                {
                    Montharray = new int[] { 3, 4, 5, 6, 7, 8 };
                }
                else
                {
                    Montharray = new int[] { 0, 1, 2, 9, 10, 11 };
                }
                double H_J = 0;
                double T = 0;
                for (int i = 0; i < 6; i++)
                {
                    H_J += H_g_an_mi[Montharray[i]];
                    T += T_int_set_stc - Table17_1.Theta_e_avg_mi(Montharray[i]);
                }
                // The mean of the six chosen values is scaled by the mean monthly temperature
                // difference over the annual one. Example: if the six monthly differences average
                // exactly the annual difference, the factor is 1 and the plain six-value mean is
                // returned.
                H_stc = H_J / 6 * (T / (6 * (T_int_set_stc - T_Avg)));
            }

            return H_stc;
        }
        #endregion

        #region 9.3.2
        /// <summary>
        /// Calculates heat balance. normally month: 0-11 and A_T_i and A_T_e is 1
        /// </summary>
        /// <param name="H_g">Specific heat transfer coefficient - combination of the total and solar [W/K]</param>
        /// <param name="H_pi">The internal perimeter heat loss</param>
        /// <param name="H_pe">the external perimeter heat loss</param>
        /// <param name="T_i">Internal temperature [degC]</param>
        /// <param name="T_e">Ext Temperature [degC]</param>
        /// <param name="A_T_i">Total opaque surface area of the floor [m²]</param>
        /// <param name="A_T_e">Total opaque surface area of the enclosure [m²]</param>
        /// <param name="mi">Index for monthly calcs</param>
        /// <param name="T">the delay time which is correlated with the delay time(depth in month) after which an increase in temperature at depth z() leads to an increase in the temperature at the centre of the slab</param>
        /// <param name="Alfa">The phase shift for the interior temperature profile</param>
        /// <param name="Beta">The phase shift for the exterior temperature profile</param>
        /// <returns></returns>
        public static double F_mi(double H_g, double H_pi, double H_pe, double T_i, double T_e, double A_T_i, double A_T_e, int mi, int T, int Alfa, int Beta)
        {
            double F_mi = 0;
            // The offsets are divided by 12.0 so that mi, T, Alfa and Beta, all ints, give a
            // fractional turn; integer division would drop the fraction. Example: mi 0, T 1 and
            // Alfa 0 give cos(−π/6) ≈ 0.866. The inner term is subtracted and the outer term
            // added.
            F_mi = H_g * (T_i - T_e) - H_pi * A_T_i * Math.Cos(2 * Math.PI * ((mi - T + Alfa) / 12.0)) + H_pe * A_T_e * Math.Cos(2 * Math.PI * ((mi - T - Beta) / 12.0));
            return F_mi;
        }
        #endregion

        #region 9.3.6a

        /// <summary>
        /// Returns 0 when d_f_eq is zero or less. With d = 0 the root factor is √(2/2) = 1, so H_pi
        /// = A_i·l_gr/d_f_eq (A_i 100, l_gr 2 and d_f_eq 4 give 50); a larger d lowers it.
        /// </summary>
        public static double H_pi(double A_i, double l_gr, double d_f_eq, double d)
        {
            double H_pi = 0;
            if (d_f_eq > 0)
            {
                H_pi = A_i * (l_gr / d_f_eq) * (Math.Sqrt(2 / (Math.Pow(1 + (d / d_f_eq), 2) + 1)));
            }
            return H_pi;
        }

        public static double H_pe(double P, double l_gr, double d_f_eq, double d)
        {
            double H_pe = 0;
            if (d_f_eq > 0)
            {
                // d = 0 gives ln 1 = 0, so H_pe is then 0.
                H_pe = 0.37 * P * l_gr * Math.Log((d / d_f_eq) + 1);
            }
            return H_pe;
        }
        #endregion

        #region 9.3.6b
        /// <summary>
        /// Adds to the floor term a wall term of the same form, using d_bw_eq and z·P as the wall
        /// area. Both thicknesses must be positive, or 0 is returned.
        /// </summary>
        public static double H_pi(double A_bf, double l_gr, double d_bf_eq, double d, double z, double P, double d_bw_eq)
        {
            double H_pi = 0;
            if (d_bf_eq > 0 && d_bw_eq > 0)
            {
                H_pi = A_bf * (l_gr / d_bf_eq) * (Math.Sqrt(2 / (Math.Pow(1 + (d / d_bf_eq), 2) + 1))) + (z * P * (l_gr / d_bw_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bw_eq), 2) + 1)));
            }
            return H_pi;
        }

        /// <summary>
        /// Same as the overload above, but takes the wall area as A_T_bw directly.
        /// </summary>
        public static double H_pi(double A_bf, double l_gr, double d_bf_eq, double d, double A_T_bw, double d_bw_eq)
        {
            double H_pi = 0;
            if (d_bf_eq > 0 && d_bw_eq > 0)
            {
                H_pi = A_bf * (l_gr / d_bf_eq) * (Math.Sqrt(2 / (Math.Pow(1 + (d / d_bf_eq), 2) + 1))) + (A_T_bw * (l_gr / d_bw_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bw_eq), 2) + 1)));
            }
            return H_pi;
        }

        public static double H_pe(double P, double l_gr, double z, double d, double d_bw_eq, double d_bf_eq)
        {
            double H_pe = 0;
            if (d_bw_eq > 0 && d_bf_eq > 0)
            {
                // e^(−z/d) weights the two log terms. At z = 0 the wall term vanishes and this
                // reduces to the 9.3.6a H_pe with d_bf_eq; as z grows, the floor term fades and
                // the wall term tends to twice its log.
                H_pe = 0.37 * P * l_gr * (2 * (1 - Math.Pow(Math.E, -z / d)) * Math.Log((d / d_bw_eq) + 1) + Math.Pow(Math.E, -z / d) * Math.Log((d / d_bf_eq) + 1));
            }
            return H_pe;
        }
        #endregion

        #region 9.3.6c
        public static double H_pi(double A_i, double U_f, double l_gr, double d, double U_x)
        {
            double H_pi = 0;
            if (U_f > 0)
            {
                // Combines 1/U_f and 1/(l_gr/d + U_x) in series, then multiplies by A_i; U_f of
                // zero or less returns 0. Example: U_f 0.5 and l_gr/d + U_x = 2 give 1/(2 + 0.5) =
                // 0.4 per unit area.
                H_pi = A_i * (Math.Pow((1 / U_f + (1 / (l_gr / d + U_x))), -1));
            }
            return H_pi;
        }

        public static double H_pe(double U_f, double P, double l_gr, double d, double d_bf_eq, double U_x, double A_f)
        {
            // Scales the log perimeter term plus U_x·A_f by U_f over l_gr/d + U_x + U_f; no inputs
            // are guarded.
            double H_pe = U_f * ((0.37 * P * l_gr * Math.Log((d / d_bf_eq) + 1) + U_x * A_f) / (l_gr / d + U_x + U_f));
            return H_pe;
        }
        #endregion

        #region 9.3.6d

        public static double H_pi(double A_f, double U_f, double z, double P, double l_gr, double d, double h, double U_bw, double n, double V)
        {
            // Takes A_f·U_f in series with the sum of the ground, wall and 0.33·n·V terms;
            // unguarded.
            double H_pi = Math.Pow(1 / (A_f * U_f) + 1 / ((A_f + (z * P)) * l_gr / d + (h * P * U_bw) + (0.33 * n * V)), -1);
            return H_pi;
        }

        public static double H_pe(double A_f, double U_f, double P, double l_gr, double z, double d, double d_bf_eq, double h, double U_bw, double n, double V)
        {
            // (2 − e^(−z/d)) scales the perimeter log term from 1 at z = 0 towards 2 for deep z.
            double H_pe = A_f * U_f * ((0.37 * P * l_gr * (2 - Math.Pow(Math.E, -(z / d))) * Math.Log((d / d_bf_eq) + 1) + h * P * U_bw + 0.33 * n * V) / ((A_f + (z * P)) * l_gr / d + (h * P * U_bw) + (0.33 * n * V) + A_f * U_f));
            return H_pe;
        }
        #endregion
    }
}
