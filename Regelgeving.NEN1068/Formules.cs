/*
 * Implements heat-loss formulas as stateless static methods that work only on doubles and lists of
 * doubles. Each method computes its value, then, if a trace is given, appends one
 * RegelgevingTraceItem to trace.Items holding a section label, the expression with the actual
 * numbers filled in, and the result. Passing null skips tracing and does not change the result. U,
 * U_D, U_vlgr_Rc and U_vlgr_U round their result to two decimals; the other methods return
 * unrounded values. Apart from U_W delegating to U_D, no method calls another, so the caller
 * chains results, for example b into H_U, or L_D, L_S and H_U into H_T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN1068
{
    /// <summary>
    /// The class holds no fields, so calls are independent and their order does not matter beyond
    /// the caller feeding one result into the next.
    /// </summary>
    public static class Formules
    {
        #region 5 totale warmteverliesdebiet
        #region 5.1
        /// <summary>
        /// HT = LD + LS
        /// </summary>
        /// <param name="L_D"></param>
        /// <param name="L_S"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double H_T(double L_D, double L_S, RegelgevingTrace trace)
        {
            double H_T = 0;

            // This is a plain sum with no rounding or range check, so negative or NaN inputs pass
            // straight through to the result.
            H_T = L_D + L_S;

            // The trace text is built with double.ToString, which uses the current culture, so
            // decimal separators in the trace can differ from those in the code.
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;T"
                    , L_D.ToString() + " + " + L_S.ToString()
                    , H_T.ToString()));
            }

            return H_T;
        }
        /// <summary>
        /// HT = LD + LS + HU
        /// </summary>
        /// <param name="L_D"></param>
        /// <param name="L_S"></param>
        /// <param name="H_U"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double H_T(double L_D, double L_S, double H_U, RegelgevingTrace trace)
        {
            double H_T = 0;

            // This is the same as the two-argument overload plus H_U, so calling it with H_U = 0
            // gives the same value.
            H_T = L_D + L_S + H_U;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;T"
                    , L_D.ToString() + " + " + L_S.ToString() + " + " + H_U.ToString()
                    , H_T.ToString()));
            }

            return H_T;
        }
        #endregion
        #endregion

        #region 6 gemiddelde warmtedoorgangscoëfficiënt van een deel van de gebouwschil
        /// <summary>
        /// Rc = 1/U - Rsi - Rse
        /// </summary>
        /// <param name="U"></param>
        /// <param name="R_si"></param>
        /// <param name="R_se"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double Rc(double U, double R_si, double R_se, RegelgevingTrace trace)
        {
            double R_c = 0d;

            // The result is not rounded, unlike U below. Example: U = 0.3, R_si = 0.13 and R_se =
            // 0.04 give 3.3333 - 0.17 = 3.1633. With U = 0, double division gives positive
            // infinity instead of throwing.
            R_c = 1 / U - R_si - R_se;


            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2 Rc"
                                                        , " 1/" + U.ToString() + " - " + R_si.ToString() + " - " + R_se.ToString()
                                                        , R_c.ToString()));
            }

            return R_c;
        }
        /// <summary>
        /// U = 1/(Rc + Rsi + Rse)
        /// afgerond op 2 decimalen
        /// </summary>
        /// <param name="Rc"></param>
        /// <param name="R_si"></param>
        /// <param name="R_se"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double U(double Rc, double R_si, double R_se, RegelgevingTrace trace = null)
        {
            double U = 0d;

            // The three resistances are summed before inverting. If that sum is zero, double
            // division gives infinity instead of an exception.
            U = 1 / (Rc + R_si + R_se);
            // Rounds half up to two decimals. Example: Rc = 3.5, R_si = 0.13 and R_se = 0.04 give
            // 1/3.67 = 0.27248. Then 27.248 + 0.5 = 27.748, the floor is 27, and the result is
            // 0.27.
            U = Math.Floor(U * 100 + 0.5) / 100;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2 U"
                                                , " 1/(" + Rc.ToString() + " + " + R_si.ToString() + " + " + R_se.ToString() + ")"
                                                , U.ToString()));
            }

            return U;
        }
        #endregion

        #region 7.2.3 gemiddelde U-waarde voor transmissie van warmte voor beglazing en raamkozijnen
        /// <summary>
        /// Uw = (Agl * Ugl + Afr * Ufr + lgl * Psigl)/(Agl + Afr)
        /// </summary>
        /// <param name="A_gl"></param>
        /// <param name="U_gl"></param>
        /// <param name="A_fr"></param>
        /// <param name="U_fr"></param>
        /// <param name="l_gl"></param>
        /// <param name="Psi_gl"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double U_W(double A_gl, double U_gl, double A_fr, double U_fr, double l_gl, double Psi_gl, RegelgevingTrace trace)
        {
            double U = 0d;

            // Uses the door formula with panel area, panel U and panel edge terms set to zero, so
            // the result is already rounded to two decimals. When trace is set, U_D adds its own
            // trace item first, so a traced call records two entries.
            U = U_D(A_gl, U_gl, 0, 0, A_fr, U_fr, l_gl, Psi_gl, 0, 0, trace);

            // The expression in this entry leaves out the zero panel terms that U_D wrote in its
            // own entry.
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.3 U"
                                                        , " (" + A_gl.ToString() + " * " + U_gl.ToString() + " + " + A_fr.ToString() + " * " + U_fr.ToString() + " + " + l_gl.ToString() + " * " + Psi_gl.ToString() + ") / (" + A_gl.ToString() + " + " + A_fr.ToString() + ")"
                                                        , U.ToString()));
            }

            return U;
        }
        #endregion

        #region 7.2.4 gemiddelde U-waarde voor transmissie van warmte voor deuren
        /// <summary>
        /// Voor buitendeuren wordt met name ook Uw,d gebruikt. Voor bestaande situaties kan deze storend zijn
        /// omdat deze uitgaat van alleen glas- of raamkozijnoppervlak.
        /// U_D = (Agl * Ugl + Ap * Up + Afr * Ufr + lgl * Psigl + lp * Psip)/(Ag,l + Ap + Af,r)
        /// </summary>
        /// <param name="A_gl"></param>
        /// <param name="U_gl"></param>
        /// <param name="A_p"></param>
        /// <param name="U_p"></param>
        /// <param name="A_fr"></param>
        /// <param name="U_fr"></param>
        /// <param name="l_gl"></param>
        /// <param name="Psi_gl"></param>
        /// <param name="l_p"></param>
        /// <param name="Psi_p"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double U_D(double A_gl, double U_gl, double A_p, double U_p, double A_fr, double U_fr, double l_gl, double Psi_gl, double l_p, double Psi_p, RegelgevingTrace trace)
        {
            double U = 0d;

            // Area-weighted mean plus linear edge losses divided by the total area. Example: A_gl
            // = 1.2, U_gl = 1.1, A_fr = 0.3, U_fr = 2.0, l_gl = 4.4, Psi_gl = 0.06 and all panel
            // terms 0 give (1.32 + 0.6 + 0.264) / 1.5 = 1.456. If all three areas are zero, the
            // division gives NaN or infinity.
            U = (A_gl * U_gl + A_p * U_p + A_fr * U_fr + l_gl * Psi_gl + l_p * Psi_p) / (A_gl + A_p + A_fr);
            // Half-up rounding to two decimals turns 1.456 into floor(146.1) / 100 = 1.46.
            U = Math.Floor(U * 100 + 0.5) / 100;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.3 U"
                                                        , " (" + A_gl.ToString() + " * " + U_gl.ToString() + " + " + A_p.ToString() + " * " + U_p.ToString() + " + " + A_fr.ToString() + " * " + U_fr.ToString() + " + " + l_gl.ToString() + " * " + Psi_gl.ToString() + " + " + l_p.ToString() + " * " + Psi_p.ToString() + ") / (" + A_gl.ToString() + " + " + A_p.ToString() + " + " + A_fr.ToString() + ")"
                                                        , U.ToString()));
            }

            return U;
        }
        #endregion

        #region 9.1.2 begrenzende vloeren en wanden tegen externe lucht \ grond
        #region vloeren
        /// <summary>
        /// Formule 9.3
        /// Uvl+gr = 1 / (Rc,vl+(10 - hkr)/2 + hkr/3 + Rsi)
        /// </summary>
        /// <param name="R_c_vl"></param>
        /// <param name="h_kr"></param>
        /// <param name="R_si"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double U_vlgr_Rc(double R_c_vl, double h_kr, double R_si, RegelgevingTrace trace)
        {
            double U = 0d;

            // The ground resistance term is (10 - h_kr)/2 + h_kr/3, which is 5 when h_kr = 0.
            // Example: R_c_vl = 3.5, h_kr = 0.5 and R_si = 0.17 give 1 / (3.5 + 4.75 + 0.1667 +
            // 0.17) = 1/8.5867 = 0.11646.
            U = 1 / (R_c_vl + (10 - h_kr) / 2 + h_kr / 3 + R_si);
            // With the example above, 11.646 + 0.5 = 12.146, the floor is 12, and the result is
            // 0.12.
            U = Math.Floor(U * 100 + 0.5) / 100;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("9.1.2 Uvl+gr"
                                                        , "1 / (" + R_c_vl.ToString() + " + (" + (10d).ToString() + " - " + h_kr.ToString() + ") / " + (2d).ToString() + " + " + h_kr.ToString() + " / " + (3d).ToString() + " + " + R_si.ToString() + ")"
                                                        , U.ToString()));
            }

            return U;
        }
        /// <summary>
        /// Formule 9.4
        /// Uvl+gr = Uvl / (1 + ((10 - hkr) /2 + hkr/3 - Rse) * Uvl)
        /// </summary>
        /// <param name="U_vl"></param>
        /// <param name="h_kr"></param>
        /// <param name="R_se"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double U_vlgr_U(double U_vl, double h_kr, double R_se, RegelgevingTrace trace = null)
        {
            double U = 0d;

            // Converts an existing floor U-value by adding the ground term minus R_se as an extra
            // resistance: U / (1 + R * U) equals 1 / (1/U + R). Example: U_vl = 0.3, h_kr = 0.5
            // and R_se = 0.04 give 0.3 / (1 + 4.8767 * 0.3) = 0.3 / 2.463 = 0.1218, which rounds
            // to 0.12.
            U = U_vl / (1 + ((10 - h_kr) / 2 + h_kr / 3 - R_se) * U_vl);
            U = Math.Floor(U * 100 + 0.5) / 100;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("9.1.2 Uvl+gr"
                                                        , U_vl.ToString() + "(1 / (" + (10d).ToString() + " - " + h_kr.ToString() + ") / " + (2d).ToString() + " + " + h_kr.ToString() + " / " + (3d).ToString() + " - " + R_se.ToString() + ") * " + U_vl.ToString() + ")"
                                                        , U.ToString()));
            }

            return U;
        }
        #endregion
        #endregion

        #region 8.2 verlies door transmissie
        /// <summary>
        /// LD = Sum[A * U] + Sum[l * Psi]
        /// </summary>
        /// <param name="A_T"></param>
        /// <param name="U"></param>
        /// <param name="l"></param>
        /// <param name="psi"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double L_D(List<double> A_T, List<double> U, List<double> l, List<double> psi, RegelgevingTrace trace)
        {
            double L_D = 0;
            int teller = 0;

            // A_T and U are paired by index, as are l and psi. A count mismatch in either pair
            // throws before anything is summed. A null list throws NullReferenceException when
            // Count is read.
            if (A_T.Count != U.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            if (l.Count != psi.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            //A_T * U
            for (teller = 0; teller < A_T.Count; teller++)
            {
                // Empty lists simply add nothing, so all-empty input returns 0. Example: A_T =
                // [10, 5], U = [0.3, 1.5], l = [4] and psi = [0.1] give 3 + 7.5 + 0.4 = 10.9.
                L_D = L_D + A_T[teller] * U[teller];
            }
            //l * psi
            for (teller = 0; teller < l.Count; teller++)
            {
                L_D = L_D + l[teller] * psi[teller];
            }

            if (trace != null)
            {
                // The two strings collect the area terms and the linear terms separately. They are
                // wrapped in their own parentheses in the trace.
                string noemers1T = string.Empty;
                string noemers2T = string.Empty;
                for (teller = 0; teller < A_T.Count; teller++)
                {
                    // The separator is added only once the string already holds a term, so the
                    // first term gets no leading " + ".
                    if (noemers1T != string.Empty)
                    {
                        noemers1T += " + ";
                    }
                    noemers1T += A_T[teller].ToString() + " * " + U[teller].ToString();
                }
                for (teller = 0; teller < l.Count; teller++)
                {
                    if (noemers2T != string.Empty)
                    {
                        noemers2T += " + ";
                    }
                    noemers2T += l[teller].ToString() + " * " + psi[teller].ToString();
                }

                trace.Items.Add(new RegelgevingTraceItem("8.2 LD"
                                                        , "(" + noemers1T + ") + (" + noemers2T + ")"
                                                        , L_D.ToString()));
            }

            return L_D;
        }
        /// <summary>
        /// Als U onbekend is (U is niet gespecificeerd).
        /// LD = Sum[A * (U + 0.1)]
        /// </summary>
        /// <param name="A_T"></param>
        /// <param name="U"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double L_D(List<double> A_T, List<double> U, RegelgevingTrace trace)
        {
            double L_D = 0;
            int teller = 0;

            if (A_T.Count != U.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (teller = 0; teller < A_T.Count; teller++)
            {
                // Each U is raised by a flat 0.1 before multiplying. Example: A_T = [10] and U =
                // [0.3] give 10 * 0.4 = 4. This overload has no linear l * psi terms.
                L_D = L_D + A_T[teller] * (U[teller] + 0.1);
            }

            if (trace != null)
            {
                string noemers1T = string.Empty;
                for (teller = 0; teller < A_T.Count; teller++)
                {
                    if (noemers1T != string.Empty)
                    {
                        noemers1T += " + ";
                    }
                    noemers1T += A_T[teller].ToString() + " * (" + U[teller].ToString() + " + 0.1)";
                }

                // The label differs from the other overload's "8.2 LD", so the trace shows which
                // overload produced the entry.
                trace.Items.Add(new RegelgevingTraceItem("13.2 LD"
                                                        , noemers1T
                                                        , L_D.ToString()));
            }

            return L_D;
        }
        #endregion

        #region 10.2 ventilatieverlies ontwerpcondities voor warmteverlies voor natuurlijke luchtbehandeling
        /// <summary>
        /// H_U = sum(l_iu)*bu
        /// </summary>
        /// <param name="L_iu"></param>
        /// <param name="b"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double H_U(double L_iu, double b, RegelgevingTrace trace)
        {
            // This is a single product. The summing of L_iu shown in the summary is left to the
            // caller, who passes the total.
            double H_U = L_iu * b;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("10.2 H;U"
                                                        , L_iu.ToString() + " * " + b.ToString()
                                                        , H_U.ToString()));
            }

            return H_U;
        }
        /// <summary>
        /// b = H_ue/(H_iu+H_ue)
        /// </summary>
        /// <param name="H_ue"></param>
        /// <param name="H_iu"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double b(double H_ue, double H_iu, RegelgevingTrace trace)
        {
            double b = 0;

            // Guards against a zero denominator. When H_iu + H_ue is exactly zero, b stays 0
            // instead of becoming NaN or infinity.
            if (Math.Abs(H_iu + H_ue) > 0)
            {
                // Example: H_ue = 30 and H_iu = 10 give 30 / 40 = 0.75. With both values
                // non-negative, b lies between 0 and 1.
                b = H_ue / (H_iu + H_ue);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("10.3 b"
                                                        , H_ue.ToString() + " / (" + H_iu.ToString() + " + " + H_ue.ToString() + ")"
                                                        , b.ToString()));
            }

            return b;
        }
        /// <summary>
        /// H_iu = L_D_iu + L_S_iu
        /// </summary>
        /// <param name="L_D_iu"></param>
        /// <param name="L_S_iu"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double H_iu(double L_D_iu, double L_S_iu, RegelgevingTrace trace)
        {
            double H_iu = L_D_iu + L_S_iu;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("10.3 H;iu"
                                                        , L_D_iu.ToString() + " + " + L_S_iu.ToString()
                                                        , H_iu.ToString()));
            }

            return H_iu;
        }
        /// <summary>
        /// H_ue = 1.5 * (L_D_ue + L_S_ue)
        /// </summary>
        /// <param name="L_D_ue"></param>
        /// <param name="L_S_ue"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double H_ue(double L_D_ue, double L_S_ue, RegelgevingTrace trace)
        {
            // Example: L_D_ue = 4 and L_S_ue = 2 give 1.5 * 6 = 9.
            double H_ue = 1.5 * (L_D_ue + L_S_ue);

            if (trace != null)
            {
                // The factor is written into the trace as the fixed text "1,5", while the other
                // numbers follow the current culture.
                trace.Items.Add(new RegelgevingTraceItem("10.3 H;ue"
                                                        , "1,5 * (" + L_D_ue.ToString() + " + " + L_S_ue.ToString() + ")"
                                                        , H_ue.ToString()));
            }

            return H_ue;
        }
        #endregion

        #region 13 verlies door luchtdoorlatendheid
        #region 13.2 non-residential buildings
        #region 13.3 Lluchtdoorlatendheid, formule 31 en 32

        /// <summary>
        /// Lluchdoorlatendheid = 
        ///     a.(sum(At,rand x Uvl+gr,rand) + sum(At,mid x Uvl+gr,mid) + sum(Pj x Psi,j)) +
        ///     sum(Pj x (Psi,e,j + 180 x E))
        /// </summary>
        /// <param name="a"></param>
        /// <param name="A_T_rand"></param>
        /// <param name="U_vlgr_rand"></param>
        /// <param name="A_T_midden"></param>
        /// <param name="U_vlgr_midden"></param>
        /// <param name="P"></param>
        /// <param name="Psi_gr"></param>
        /// <param name="Psi_e"></param>
        /// <param name="E"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double L_S(double a, double A_T_rand, double U_vlgr_rand, double A_T_midden, double U_vlgr_midden, List<double> P, List<double> Psi_gr, List<double> Psi_e, double E, RegelgevingTrace trace)
        {
            double L_S = 0;

            // P, Psi_gr and Psi_e are paired by index, and all three must have the same count or
            // the method throws.
            if (P.Count != Psi_gr.Count || P.Count != Psi_e.Count) { throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT); }

            double L_S_1 = 0;
            double L_S_2 = 0;

            // One loop builds both sums. L_S_1 holds the edge terms that are later scaled by a.
            // L_S_2 holds the P * (Psi_e + 180 * E) terms that are added unscaled.
            for (int i = 0; i < P.Count; i++)
            {
                L_S_1 += (P[i] * Psi_gr[i]);
                L_S_2 += (P[i] * (Psi_e[i] + 180 * E));
            }

            // Only the area terms and L_S_1 are multiplied by a. Example: a = 1, rand 20 * 0.2,
            // middle 30 * 0.1, P = [10], Psi_gr = [0.05], Psi_e = [0.02] and E = 0.001 give L_S_1
            // = 0.5, L_S_2 = 10 * 0.2 = 2 and L_S = (4 + 3 + 0.5) + 2 = 9.5.
            L_S = a * (A_T_rand * U_vlgr_rand + A_T_midden * U_vlgr_midden + L_S_1) + L_S_2;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("13.3 LS"
                                                        , a.ToString() + " * (" + A_T_rand.ToString() + " * " + U_vlgr_rand.ToString() + " + " + A_T_midden.ToString() + " * " + U_vlgr_midden.ToString() + " + " + L_S_1.ToString() + ") + " + L_S_2.ToString()
                                                        , L_S.ToString()));
            }

            return L_S;
        }
        /// <summary>
        /// Lluchdoorlatendheid = 
        ///     a.(At,rand x Uvl+gr,rand + At,mid x Uvl+gr,mid + P x Psi,) +
        ///          P x (Psi,e + 180 x E)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="A_T_rand"></param>
        /// <param name="U_vlgr_rand"></param>
        /// <param name="A_T_midden"></param>
        /// <param name="U_vlgr_midden"></param>
        /// <param name="P"></param>
        /// <param name="Psi_gr"></param>
        /// <param name="Psi_e"></param>
        /// <param name="E"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double L_S(double a, double A_T_rand, double U_vlgr_rand, double A_T_midden, double U_vlgr_midden, double P, double Psi_gr, double Psi_e, double E, RegelgevingTrace trace)
        {
            double L_S = 0;

            // This single-perimeter form gives the same result as the list overload when each list
            // holds one element, but its trace writes out every term instead of the summed
            // subtotals.
            L_S = a * (A_T_rand * U_vlgr_rand + A_T_midden * U_vlgr_midden + P * Psi_gr) + P * (Psi_e + 180 * E);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("13.3 LS"
                                                        , a.ToString() + " * (" + A_T_rand.ToString() + " * " + U_vlgr_rand.ToString() + " + " + A_T_midden.ToString() + " * " + U_vlgr_midden.ToString() + " + " + P.ToString() + " * " + Psi_gr.ToString() + ") + " + P.ToString() + " * (" + Psi_e.ToString() + " + 180 * " + E.ToString() + ")"
                                                        , L_S.ToString()));
            }

            return L_S;
        }
        /// <summary>
        /// Lluchdoorlatendheid = 
        ///     a.(At,rand x Uvl+gr,rand + At,mid x Uvl+gr,mid - 0.1P) +
        ///          1.2P
        /// </summary>
        /// <param name="a"></param>
        /// <param name="A_T_rand"></param>
        /// <param name="U_vlgr_rand"></param>
        /// <param name="A_T_midden"></param>
        /// <param name="U_vlgr_midden"></param>
        /// <param name="P"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public static double L_S(double a, double A_T_rand, double U_vlgr_rand, double A_T_midden, double U_vlgr_midden, double P, RegelgevingTrace trace)
        {
            double L_S = 0;

            // This equals the previous overload with Psi_gr = -0.1 and Psi_e + 180 * E = 1.2.
            // Example: a = 1, 20 * 0.2 + 30 * 0.1 and P = 10 give (7 - 1) + 12 = 18.
            L_S = a * (A_T_rand * U_vlgr_rand + A_T_midden * U_vlgr_midden - 0.1 * P) + 1.2 * P;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("13.3 LS"
                                                        , a.ToString() + " * (" + A_T_rand.ToString() + " * " + U_vlgr_rand.ToString() + " + " + A_T_midden.ToString() + " * " + U_vlgr_midden.ToString() + " - 0.1 * " + P.ToString() + ") + 1.2 * " + P.ToString()
                                                        , L_S.ToString()));
            }

            return L_S;
        }
        #endregion
        #endregion
        #endregion
    }
}
