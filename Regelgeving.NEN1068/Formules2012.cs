using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN1068
{
    /// <summary>
    /// Hier worden alle formules uit NEN 1068 vastgelegd.
    /// NAAM CONVENTIES (in geval van H_D_ue wordt gebruik gemaakt van _ als onder schrift en D_ue als bovenschrift)
    /// </summary>
    public static class Formules2012
    {
        private const double cTol = 1e-7;

        /// <summary>
        /// Formule 5.4
        /// </summary>
        /// <param name="H_D">De transmissionsverliezen direct naar het buitenmilieu</param>
        /// <param name="H_g">De transmissie naar de grond of kruipruimte</param>
        /// <param name="H_U">De transmissie via onverwarmde ruimten</param>
        /// <param name="H_A">De transmissie naar aangrenzende gebouwen</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het waarde van H_T</returns>
        public static double H_T(double H_D, double H_g, double H_U, double H_A, RegelgevingTrace trace)
        {
            double H_T = 0;

            H_T = H_D + H_g + H_U + H_A;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;T", String.Format("{0:f2} + {1:f2} + {2:f2} + {3:f2}", H_D, H_g, H_U, H_A), H_T.ToString()));
            }

            return H_T;
        }

        /// <summary>
        /// Totale warmteverliesmaat door transmissie, maandwaarde
        /// </summary>
        /// <param name="H_D">De transmissionsverliezen direct naar het buitenmilieu</param>
        /// <param name="H_g_mi">De transmissie naar de grond of kruipruimte, maandwaarde</param>
        /// <param name="H_U">De transmissie via onverwarmde ruimten</param>
        /// <param name="H_A_mi">De transmissie naar aangrenzende gebouwen, maandwaarde</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het waarde van H;T;mi</returns>
        public static double H_T_mi(double H_D, double H_g_mi, double H_U, double H_A_mi, RegelgevingTrace trace)
        {
            double H_T_mi = 0;

            H_T_mi = H_D + H_g_mi + H_U + H_A_mi;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;T;mi", String.Format("{0:f2} + {1:f2} + {2:f2} + {3:f2}", H_D, H_g_mi, H_U, H_A_mi), H_T_mi.ToString()));
            }

            return H_T_mi;
        }

        /// <summary>
        /// FORMULE C.1 H_T;for;mi Totale forfaitaire warmteverliesmaat, maandwaarde
        /// </summary>
        /// <param name="H_D_for">De verliezen naar het buitenmilieu volgens bijlage C</param>
        /// <param name="H_g_for_mi">De verliezen naar de grond volgens bijlage C</param>
        /// <param name="H_U_for">De verliezen via onverwarmde ruimten volgens bijlage C</param>
        /// <param name="H_A_for">De verliezen naar aangrenzende gebouwen volgens bijlage C</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat volgens bijlage C</returns>
        public static double H_T_for_mi(double H_D_for, double H_g_for_mi, double H_U_for, double H_A_for, RegelgevingTrace trace)
        {
            double H_T_for = 0;

            H_T_for = H_D_for + H_g_for_mi + H_U_for + H_A_for;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;T;for;mi", String.Format("{0:f2} + {1:f2} + {2:f2} + {3:f2}", H_D_for, H_g_for_mi, H_U_for, H_A_for), H_T_for.ToString()));
            }

            return H_T_for;
        }

        /// <summary>
        /// FORMULE C.2 H_D;for
        /// </summary>
        /// <param name="A_T">Oppervlaktes</param>
        /// <param name="U_c">Corrected U value</param>
        /// <param name="D_U_for">Thermal bridge coefficient</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het HD verlies</returns>
        public static double H_D_for(List<double> A_T, List<double> U_c, double D_U_for, RegelgevingTrace trace)
        {
            double H_D_for = 0;

            // Both lists are read by the same index in the loop below, so a length mismatch is
            // rejected here. Without this check the shorter list would throw an index error
            // halfway through the sum.
            if (A_T.Count != U_c.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_T.Count; i++)
            {
                // Each U value is rounded up to two decimals before the surcharge is added, so the
                // sum uses the rounded U while the trace shows the unrounded U_c. The two lists
                // pair by index and must be equally long, or the method throws.
                H_D_for = H_D_for + A_T[i] * (U_c[i].AfrondenNaarBovenMetTolerantie(2, cTol) + D_U_for);
            }

            if (trace != null)
            {
                string sttemp = string.Empty;
                for (int i = 0; i < A_T.Count; i++)
                {
                    if (sttemp != string.Empty)
                    {
                        sttemp += " + ";
                    }
                    sttemp += String.Format("({0:f2}x({1:f3}+{2:f3}))", A_T[i], U_c[i], D_U_for);
                }
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;D;for", sttemp, H_D_for.ToString()));
            }

            return H_D_for;
        }

        /// <summary>
        /// H;g;for FORMULE C.3
        /// </summary>
        /// <param name="A_T_fl">Het vloeroppervlak</param>
        /// <param name="U_fl">De vloerisolatiewaarde</param>
        /// <param name="P">De omtrek van de vloer</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het resultaat</returns>
        public static double H_g_for(double A_T_fl, double U_fl, double P, RegelgevingTrace trace = null)
        {
            double H_g_for = 0;

            // The floor U value is rounded up to two decimals, and half the perimeter is added.
            // For example A 50, U 0.283 and P 30 give 50 × 0.29 + 15 = 29.5.
            H_g_for = A_T_fl * U_fl.AfrondenNaarBovenMetTolerantie(2, cTol) + 0.5 * P;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;g;for", String.Format("{0:f2} x {1:f2} + 1.2 x {2:f2}", A_T_fl, U_fl, P), H_g_for.ToString()));
            }

            return H_g_for;
        }

        /// <summary>
        /// H;g;fOR FORMULE C.7
        /// </summary>
        /// <param name="A_T_fl">Vloeroppervlak</param>
        /// <param name="U_fl">Vloerisolatiewaarde</param>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="A_T_bw">Oppervlak van de kruipruimtewanden</param>
        /// <param name="U_bw">Isolatiewaarde van de kruipruimtewanden</param>
        /// <param name="D_U_for">Thermal bridge coefficient</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het resultaat</returns>
        public static double H_g_for(double A_T_fl, double U_fl, double P, double A_T_bw, double U_bw, double D_U_for, RegelgevingTrace trace = null)
        {
            double H_g_for = 0;

            // This adds the crawl-space walls, each using the rounded-up U_bw plus the thermal
            // bridge surcharge, to the floor term and the half-perimeter term.
            H_g_for = A_T_fl * U_fl.AfrondenNaarBovenMetTolerantie(2, cTol) + 0.5 * P + A_T_bw * (U_bw.AfrondenNaarBovenMetTolerantie(2, cTol) + D_U_for);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.1 H;g;for", String.Format("{0:f2} x {1:f2} + 1.2 x {2:f2} + {3:f2} x ({4:f2} + {5:f2})", A_T_fl, U_fl, P, A_T_bw, U_bw, D_U_for), H_g_for.ToString()));
            }

            return H_g_for;
        }

        /// <summary>
        /// Forfaitaire koudebrugtoeslag FORMULE 5.10
        /// </summary>
        /// <param name="A_T_ntr">Vector der geprojecteerde oppervlakken</param>
        /// <param name="U_C_ntr">Vector der hetzelfde gecorrigeerde U waarden</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De koudebrugtoeslag</returns>
        public static double D_U_for(List<double> A_T_ntr, List<double> U_C_ntr, RegelgevingTrace trace = null)
        {
            double D_U_for = 0;

            if (A_T_ntr.Count != U_C_ntr.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            // A zero area sum would make the division in the area-weighted mean below divide by
            // zero. A negative sum is rejected as well.
            if (A_T_ntr.Sum() <= 0)
            {
                throw new RegelgevingDelenDoorNulException("De som van de geprojecteerde oppervlaktes van de ondoorschijnende vlakken mag niet 0 zijn");
            }

            double sum = 0;
            double Ducount;

            for (int i = 0; i < A_T_ntr.Count; i++)
            {
                sum = sum + A_T_ntr[i] * U_C_ntr[i];
            }

            // The surcharge falls as the area-weighted mean U rises. A mean of 0.40 gives 0.10, a
            // mean of 0.60 gives 0.05, and any mean above 0.80 goes negative.
            Ducount = 0.10 - 0.25 * (sum / (A_T_ntr.Sum()) - 0.40);
            // A negative surcharge is clamped to zero, so a high mean U never lowers the losses.
            D_U_for = Math.Max(0, Ducount);

            if (trace != null)
            {
                string sttemp = string.Empty;

                for (int i = 0; i < A_T_ntr.Count; i++)
                {
                    // This loop runs only when a trace is present and only builds the trace text.
                    // D_U_for has already been set from sum, so adding to sum here has no effect
                    // on the result.
                    sum = sum + A_T_ntr[i] * U_C_ntr[i];
                    if (sttemp != string.Empty)
                    {
                        sttemp += " + ";
                    }
                    sttemp += String.Format("({0:f2}x{1:f3})", A_T_ntr[i], U_C_ntr[i]);
                }

                trace.Items.Add(new RegelgevingTraceItem("5.1.3 D;U;for", String.Format("Max [0 , (0,1 - 0,25 x ( {0:f2} / {1:f2} - 0,4))", sttemp, A_T_ntr.Sum()), D_U_for.ToString()));

            }

            return D_U_for;
        }

        /// <summary>
        /// FORMULE 6.1
        /// Warmteverliesmaat koudebrugwaarden
        /// </summary>
        /// <param name="A_T">Vector der oppervlakken ondoorschijnende delen</param>
        /// <param name="U_C">Vector der gecorrigeerde U waarden volgens 6.2.1</param>
        /// <param name="l">Vector der lengtes der lineaire koudebruggen</param>
        /// <param name="psi">Psi waarden der lineaire koudebruggen</param>
        /// <param name="X">Punt verliezen</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>HD</returns>
        public static double H_D(List<double> A_T, List<double> U_C, List<double> l, List<double> psi, List<double> X, RegelgevingTrace trace)
        {
            double H_D = 0;

            // Surfaces pair A_T with U_C, and linear bridges pair l with psi. Point losses X have
            // no partner list and are summed as they are.
            if (A_T.Count != U_C.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            if (l.Count != psi.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_T.Count; i++)
            {
                // Only the surface term is rounded up to two decimals. Linear terms l×psi and
                // point losses X are added unrounded.
                H_D = H_D + A_T[i] * U_C[i].AfrondenNaarBovenMetTolerantie(2, cTol);
            }

            for (int i = 0; i < l.Count; i++)
            {
                H_D = H_D + l[i] * psi[i];
            }

            for (int i = 0; i < X.Count; i++)
            {
                H_D = H_D + X[i];
            }

            if (trace != null)
            {
                string sttemp = string.Empty;
                string stl = string.Empty;
                string stx = string.Empty;
                for (int i = 0; i < A_T.Count; i++)
                {
                    if (sttemp != string.Empty)
                    {
                        sttemp += " + ";
                    }
                    sttemp += A_T[i] + " * " + U_C[i];
                }
                for (int i = 0; i < l.Count; i++)
                {
                    if (stl != string.Empty)
                    {
                        stl += " + ";
                    }
                    stl += l[i] + " * " + psi[i];
                }
                for (int i = 0; i < X.Count; i++)
                {
                    if (stx != string.Empty)
                    {
                        stx += " + ";
                    }
                    stx += X[i];
                }
                trace.Items.Add(new RegelgevingTraceItem("6.1 H;D", "(" + sttemp + ") + (" + stl + ") + (" + stx + ")", H_D.ToString()));
            }

            return H_D;
        }

        /// <summary>
        /// Formule 6.3
        /// Warmtedoorgangscoefficient onderdeel gecorrigeerd
        /// </summary>
        /// <param name="U_T">Het onderdeel zonder koudebrugcorrectie</param>
        /// <param name="D_U">De koudebrugcorrectie</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De gecorrigeerde warmtedoorgangcoefficient van het onderdeel</returns>
        public static double U_C(double U_T, double D_U, RegelgevingTrace trace)
        {
            double U_C = 0;

            U_C = U_T + D_U;
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.2.1 U_C", U_T.ToString() + " + " + D_U.ToString(), U_C.ToString()));
            }

            return U_C;
        }

        /// <summary>
        /// Formule 6.4
        /// Warmtedoorgangscoefficient van onderdeel ongecorrigeerd
        /// </summary>
        /// <param name="R_si">De warmteweerstand aan de binnenzijde</param>
        /// <param name="R_m">De warmteweerstand van de binnenzijde naar de buitenzijde</param>
        /// <param name="R_se">De warmteweerstand aan de buitenzijde</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmtedoorgangscoefficient van het onderdeel ongecorrigeerd</returns>
        public static double U_T(double R_si, List<double> R_m, double R_se, RegelgevingTrace trace = null)
        {
            double U_T = 0;
            double UT_sum;

            // Resistances in series add up. For example 0.13 + (0.1 + 3.5) + 0.04 = 3.77 gives U_T
            // ≈ 0.265.
            UT_sum = R_si + R_m.Sum() + R_se;

            // A zero total resistance is not checked here. Dividing by it gives infinity rather
            // than an exception.
            U_T = 1 / (UT_sum);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.2.1 U_T", " 1/(" + R_si.ToString() + " + " + R_m.Sum().ToString() + " + " + R_se.ToString() + ")", U_T.ToString()));
            }

            return U_T;
        }

        /// <summary>
        /// FORMULE 6.7  
        /// Formule U;W
        /// </summary>
        /// <param name="A_gl">Glasoppervlak</param>
        /// <param name="U_gl">U waarde van glas</param>
        /// <param name="A_fr">Raamkozijnoppervlak</param>
        /// <param name="U_fr">U waarde van het kozijn</param>
        /// <param name="l_gl">De lengte van de volledige omtrek</param>
        /// <param name="Psi_gl">De lineare koudebrughcoefficient van de volledige omtrek</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>U waarde van het raam</returns>
        public static double U_W(double A_gl, double U_gl, double A_fr, double U_fr, double l_gl, double Psi_gl, RegelgevingTrace trace)
        {
            double U_W = 0;

            // The window uses the same area-weighted form as a door, so U_D is reused. Null is
            // passed as the trace so that only the U;W trace line is written.
            U_W = U_D(A_gl, U_gl, A_fr, U_fr, l_gl, Psi_gl, null);
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.3.1 U;W", " (" + A_gl.ToString() + " * " + U_gl.ToString() + " + " + A_fr.ToString() + " * " + U_fr.ToString() + " + " + l_gl.ToString() + " * " + Psi_gl.ToString() + ") / (" + A_gl.ToString() + " + " + A_fr.ToString() + ")", U_W.ToString()));
            }

            return U_W;
        }

        /// <summary>
        /// Forfaitaire U waarde van het raam:
        /// maximum van 0.7 * U_gl + 0.3 * U_fr + 2.5 * Psi_gl en 0.8 * U_gl + 0.2 * U_fr + 2.5 * Psi_gl
        /// </summary>
        /// <param name="U_gl">U waarde van glas</param>
        /// <param name="U_fr">U waarde van het kozijn</param>
        /// <param name="Psi_gl">Lineaire koudebrugcoefficient van de glasrand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De U waarde van het raam</returns>
        public static double U_W(double U_gl, double U_fr, double Psi_gl, RegelgevingTrace trace)
        {
            // Two frame/glass splits are evaluated (70/30 and 80/20), and the larger result is
            // kept. For example U_gl 1.1, U_fr 2.0 and Psi 0.05 give 1.495 and 1.405, so 1.495 is
            // returned.
            double U_W_ext1 = 0.7 * U_gl + 0.3 * U_fr + 2.5 * Psi_gl;
            double U_W_ext2 = 0.8 * U_gl + 0.2 * U_fr + 2.5 * Psi_gl;
            double U_W_ext = Math.Max(U_W_ext1, U_W_ext2);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.3.1 U;W", "Max [ (0,7 x " + U_gl.ToString() + " + 0,3 x " + U_fr.ToString() + " + 2,5 x " + Psi_gl.ToString() + ") , (0,8 x " + U_gl.ToString() + " + 0,2 x " + U_fr.ToString() + " + 2,5 x " + Psi_gl.ToString() + ") ]", U_W_ext.ToString()));
            }

            return U_W_ext;
        }

        /// <summary>
        /// FORMULE 6.10
        /// Formule U;D
        /// </summary>
        /// <param name="A_p">Paneeloppervlak</param>
        /// <param name="U_p">U waarde van paneel</param>
        /// <param name="A_fr">kozijnoppervlak eraan rondom</param>
        /// <param name="U_fr">kozijn U waarde eraan rondom</param>
        /// <param name="l_p">lengte van de omtrek</param>
        /// <param name="Psi_p">Lineaire koudebrugcoefficient van de omtrek</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De geheele waarde van het paneel.</returns>
        public static double U_D(double A_p, double U_p, double A_fr, double U_fr, double l_p, double Psi_p, RegelgevingTrace trace)
        {
            double U_D = 0;

            // This is an area-weighted mean plus the edge loss. A zero total area is not checked
            // and gives NaN or infinity.
            U_D = (A_p * U_p + A_fr * U_fr + l_p * Psi_p) / (A_p + A_fr);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.3.3 U;D", " (" + A_p.ToString() + " * " + U_p.ToString() + " + " + A_fr.ToString() + " * " + U_fr.ToString() + " + " + l_p.ToString() + " * " + Psi_p.ToString() + ") / (" + A_p.ToString() + " + " + A_fr.ToString() + ")", U_D.ToString()));
            }

            return U_D;
        }

        /// <summary>
        /// FORMULE 7.4 eerste deel
        /// B'f = A_f/0.5*P
        /// </summary>
        /// <param name="A_f">vloeroppervlak</param>
        /// <param name="P">Omtrek</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De karakteristieke afmeting B'f</returns>
        public static double B_f(double A_f, double P, RegelgevingTrace trace = null)
        {
            double B_f = 0;

            // The characteristic dimension divides by half the perimeter, so a zero or negative
            // perimeter is rejected. For example A 60 and P 32 give B'f = 3.75.
            if (P <= 0)
            {
                throw new RegelgevingDelenDoorNulException("De perimeter mag niet 0 zijn");
            }

            B_f = A_f / (0.5 * P);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.2 B'f", String.Format("{0:f2} / (0,5 x {1:f2}", A_f, P), B_f.ToString()));
            }

            return B_f;
        }

        /// <summary>
        /// Equivalente dikte
        /// FORMULE 7.1
        /// </summary>
        /// <param name="d_bw">Dikte van de wand</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="R_si">Inwendige weerstand</param>
        /// <param name="R_c">Weerstand van de isolatie vloer of muur</param>
        /// <param name="R_se">uitwendige weerstand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De equivalente dikte</returns>
        public static double d_eq(double d_bw, double l_gr, double R_si, double R_c, double R_se, RegelgevingTrace trace)
        {
            double d_eq = 0;

            // The insulation resistances are converted into a soil-equivalent thickness. For
            // example 0.3 + 1.5 × (0.17 + 3.5 + 0.04) ≈ 5.87 m.
            d_eq = d_bw + l_gr * (R_si + R_c + R_se);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.3 d;eq", String.Format("{0:f2} + {1:f2} x ({2:f2} + {3:f2} + {4:f2})", d_bw, l_gr, R_si, R_c, R_se), d_eq.ToString()));
            }

            return d_eq;
        }

        /// <summary>
        /// FORMULE 7.1
        ///     d_f;eq van de begane grondvloer
        /// </summary>
        /// <param name="d_bw">Dikte van de wand</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="R_si">Inwendige weerstand</param>
        /// <param name="R_f">Weerstand van de isolatie vloer</param>
        /// <param name="R_se">uitwendige weerstand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De equivalente dikte van de vloer</returns>
        public static double d_f_eq(double d_bw, double l_gr, double R_si, double R_f, double R_se, RegelgevingTrace trace = null)
        {
            return (d_eq(d_bw, l_gr, R_si, R_f, R_se, trace));
        }

        /// <summary>
        /// FORMULE 7.1
        /// d_bf;eq van de bodem van de kruipruimte
        /// </summary>
        /// <param name="d_bw">Dikte van de wand</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="R_si">Inwendige weerstand</param>
        /// <param name="R_bf">Weerstand van de isolatie vloerbodem</param>
        /// <param name="R_se">uitwendige weerstand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De equivalente dikte van de kruipruimtebodem</returns>
        public static double d_bf_eq(double d_bw, double l_gr, double R_si, double R_bf, double R_se, RegelgevingTrace trace = null)
        {
            return (d_eq(d_bw, l_gr, R_si, R_bf, R_se, trace));
        }

        /// <summary>
        /// Formule 7.1
        /// d_bw;eq van de kruipruimtewand
        /// Hierbij is d_bw = 0
        /// </summary>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="R_si">Inwendige weerstand</param>
        /// <param name="R_bw">Weerstand van de isolatie kruipruimtewand</param>
        /// <param name="R_se">uitwendige weerstand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De equivalente dikte van de kruipruimtewand</returns>
        public static double d_bw_eq(double l_gr, double R_si, double R_bw, double R_se, RegelgevingTrace trace = null)
        {
            // The wall thickness is fixed at zero here, so only the resistances count toward the
            // equivalent thickness of a crawl-space wall.
            return (d_eq(0, l_gr, R_si, R_bw, R_se, trace));
        }

        /// <summary>
        /// FORMULE 7.6 Begane grondvloer
        /// </summary>
        /// <param name="A_fl">Oppervlak begane grond vloer</param>
        /// <param name="U_fl">Isolatiewaarde begane grondvloer gecorrigeerd</param>
        /// <param name="l">Het vector van de lengtes van de lineaire koudebruggen</param>
        /// <param name="psi_gr">Het vector van de psi waarden van de koudebruggen</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat naar de grond</returns>
        public static double H_g(double A_fl, double U_fl, List<double> l, List<double> psi_gr, RegelgevingTrace trace)
        {
            double H_g = 0;

            if (l.Count != psi_gr.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            // Only the area term is rounded up to two decimals. The linear bridges are added
            // unrounded.
            H_g += A_fl * U_fl.AfrondenNaarBovenMetTolerantie(2, cTol);
            for (int i = 0; i < l.Count; i++)
            {
                H_g += l[i] * psi_gr[i];
            }

            if (trace != null)
            {
                string stA = string.Empty;
                string stl = string.Empty;

                stA += A_fl + " * " + U_fl;
                for (int i = 0; i < l.Count; i++)
                {
                    if (stl != string.Empty)
                    {
                        stl += " + ";
                    }
                    stl += l[i] + " * " + psi_gr[i];
                }
                trace.Items.Add(new RegelgevingTraceItem("7.3.1 H;g", "(" + stA + ") + (" + stl + ")", H_g.ToString()));
            }

            return H_g;
        }

        /// <summary>
        /// FORMULE 7.12
        /// Formule H;g - voor kruipruimten
        /// </summary>
        /// <param name="A_bf">Vloer bodemoppervlak</param>
        /// <param name="U_bf">gecorrigeerde bodem isolatiewaarde</param>
        /// <param name="l">Vector van lengtes van de lineaire koudebruggen</param>
        /// <param name="psi_gr">Vector der lijnvormige warmtedoorgangscoefficient van de koudebruggen</param>
        /// <param name="z">Vector der dieptes onder maaiveld</param>
        /// <param name="U_bw">Isolatiewaarden van de kruipruimtewanden</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>Het resultaat</returns>
        public static double H_g(double A_bf, double U_bf, List<double> l, List<double> psi_gr, List<double> z, List<double> U_bw, RegelgevingTrace trace)
        {
            double H_g = 0;

            // All four lists are indexed together in the loops below, so they must have the same
            // length.
            if (l.Count != psi_gr.Count || l.Count != z.Count || l.Count != U_bw.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            H_g += A_bf * U_bf.AfrondenNaarBovenMetTolerantie(2, cTol);
            for (int i = 0; i < l.Count; i++)
            {
                H_g += l[i] * psi_gr[i];
            }
            for (int i = 0; i < l.Count; i++)
            {
                // The buried wall area per segment is depth times length, multiplied by the
                // rounded-up U_bw of that segment.
                H_g += z[i] * l[i] * U_bw[i].AfrondenNaarBovenMetTolerantie(2, cTol);
            }

            if (trace != null)
            {
                string stA = string.Empty;
                string stl = string.Empty;
                string stz = string.Empty;

                stA += A_bf + " x " + U_bf;
                for (int i = 0; i < l.Count; i++)
                {
                    if (stl != string.Empty)
                    {
                        stl += " + ";
                    }
                    stl += l[i] + " x " + psi_gr[i];
                }
                for (int i = 0; i < l.Count; i++)
                {
                    if (stz != string.Empty)
                    {
                        stz += " + ";
                    }
                    stz += z[i] + " x " + l[i] + " x " + U_bw[i];
                }
                trace.Items.Add(new RegelgevingTraceItem("7.3.2 H;g", "(" + stA + ") + (" + stl + ") + (" + stz + ")", H_g.ToString()));
            }


            return H_g;
        }

        /// <summary>
        /// FORMULE 7.12
        /// Formule H;g - voor kruipruimten
        /// </summary>
        /// <param name="A_bf">Vloer bodemoppervlak</param>
        /// <param name="U_bf">gecorrigeerde bodem isolatiewaarde</param>
        /// <param name="l">Vector van lengtes van de lineaire koudebruggen</param>
        /// <param name="psi_gr">Vector van psi waarden van de koudebruggen</param>
        /// <param name="A_T_bw">Oppervlak muren kruipruimte inclusief boven grond</param>
        /// <param name="U_bw">Warmtedoorgangscoefficient van de wand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat naar de grond</returns>
        public static double H_g(double A_bf, double U_bf, List<double> l, List<double> psi_gr, double A_T_bw, double U_bw, RegelgevingTrace trace)
        {
            double H_g = 0;

            if (l.Count != psi_gr.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            H_g += A_bf * U_bf.AfrondenNaarBovenMetTolerantie(2, cTol);
            for (int i = 0; i < l.Count; i++)
            {
                H_g += l[i] * psi_gr[i];
            }
            // Unlike the list overload, this one takes a single total wall area and U value. The
            // wall U is rounded up to two decimals, like the bottom U.
            H_g += A_T_bw * U_bw.AfrondenNaarBovenMetTolerantie(2, cTol);

            if (trace != null)
            {
                string stA = string.Empty;
                string stl = string.Empty;
                string stz = string.Empty;

                stA += A_bf + " x " + U_bf;
                for (int i = 0; i < l.Count; i++)
                {
                    if (stl != string.Empty)
                    {
                        stl += " + ";
                    }
                    stl += l[i] + " x " + psi_gr[i];
                }
                stz += A_T_bw + " x " + U_bw;

                trace.Items.Add(new RegelgevingTraceItem("7.3.2 H;g", "(" + stA + ") + (" + stl + ") + (" + stz + ")", H_g.ToString()));
            }

            return H_g;
        }

        /// <summary>
        /// FORMULE 7.7
        /// de U waarde van de begane grondvloer
        /// </summary>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="B_f">Karakteristieke afmeting van de vloer</param>
        /// <param name="d_f_eq">Equivalente dikte van de vloer</param>
        /// <param name="z">Diepte van de vloer onder maaiveld</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De U waarde van de vloer</returns>
        public static double U_f(double l_gr, double B_f, double d_f_eq, double z, RegelgevingTrace trace = null)
        {
            double U_f = 0;
            // The equivalent thickness is extended by half the depth below grade. When this sum is
            // zero or negative, U_f stays 0.
            double w = d_f_eq + 0.5 * z;

            if (w > 0)
            {
                // A thin floor relative to B'f uses the logarithmic form, and a well-insulated
                // floor uses the linear form. The trace always shows the linear form, whichever
                // branch ran.
                if (w < B_f)
                {
                    U_f = 2 * l_gr / (Math.PI * B_f + w) * Math.Log(Math.PI * B_f / w + 1);
                }
                else
                {
                    U_f = l_gr / (0.457 * B_f + w);
                }
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.4.1 U;f", String.Format("{0:f2} / ( 0,457 x {1:f2} + {2:f2} + 0,5 x {3:f3} )", l_gr, B_f, d_f_eq, z), U_f.ToString()));
            }

            return U_f;
        }

        /// <summary>
        /// FORMULE 7.8
        /// z gemiddelde diepte onder maaiveld
        /// </summary>
        /// <param name="l">vector van lengtes</param>
        /// <param name="z">Vector der dieptes der betreffende constructie onderdelen</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De gewogen gemiddelde diepte</returns>
        public static double z(List<double> l, List<double> z, RegelgevingTrace trace)
        {
            double z_value = 0;

            if (l.Count != z.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            else
            {
                // When the total length is zero, or the list is empty, the mean depth stays 0
                // instead of dividing by zero.
                if (l.Sum() > 0)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        z_value += l[i] * z[i];
                    }

                    // This is a length-weighted mean. Lengths 10 and 20 at depths 0.5 and 0.8 give
                    // (5 + 16) / 30 = 0.7.
                    z_value = z_value / l.Sum();
                }
            }

            if (trace != null)
            {
                string termen = string.Empty;

                if (l.Sum() > 0)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(termen))
                        {
                            termen += " + ";
                        }

                        termen += String.Format("{0:f2} x {1:f2}", l[i], z[i]);
                    }
                }

                trace.Items.Add(new RegelgevingTraceItem("7.4.1 z", String.Format("({0}) / {1:f2}", termen, l.Sum()), z_value.ToString()));
            }

            return z_value;
        }

        /// <summary>
        /// FORMULE 7.9 and 7.11
        /// </summary>
        /// <param name="U_f">isolatie waarde van de vloer</param>
        /// <param name="U_g">warmte doorgangscoefficient van de kruipruimte</param>
        /// <param name="U_x">equivalente warmtedoorgangscoefficient tussen kruipruimte en buitenlucht</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De U waarde van de vloer boven de kruipruimte</returns>
        public static double U_fl(double U_f, double U_g, double U_x, RegelgevingTrace trace = null)
        {
            double U_fl = 0;

            // Two conductances in series are combined as the reciprocal of summed reciprocals.
            // Both must be positive, otherwise a division-by-zero exception is thrown rather than
            // 0 returned.
            if ((U_f > 0) && ((U_g + U_x) > 0))
            {
                U_fl = Math.Pow((1 / U_f + 1 / (U_g + U_x)), -1);
            }
            else
            {
                throw new RegelgevingDelenDoorNulException();
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.4.2 U;fl", String.Format("((1 / {0:f2}) + (1 / ({1:f2} + {2:f2})))^-1", U_f, U_g, U_x), U_fl.ToString()));
            }

            return U_fl;
        }

        /// <summary>
        /// FORMULE 7.10
        /// </summary>
        /// <param name="U_bf">U waarde van de kruipruimtebodem</param>
        /// <param name="A_bw">het oppervlak van de kruipruimtemuren</param>
        /// <param name="U_bw">de U waarde van de kruipruimtemuren</param>
        /// <param name="A_bf">Het oppervlak van de kruipruimtevloer excl. opgaande muren boven het gemiddelde maaiveld</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmtedoorgangscoefficient van de kruipruimte</returns>
        public static double U_g(double U_bf, double A_bw, double U_bw, double A_bf, RegelgevingTrace trace = null)
        {
            double U_g = 0;

            if (A_bf > 0)
            {
                // The wall loss is spread over the crawl-space floor area. For example U_bf 0.3
                // with 12 m² of walls at U 0.5 over 40 m² gives 0.3 + 0.15 = 0.45.
                U_g = U_bf + A_bw * U_bw / A_bf;
            }
            else
            {
                throw new RegelgevingDelenDoorNulException();
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.5.1 U;g", String.Format("{0:f2} + (({1:f2} * {2:f2}) / {3:f2})", U_bf, A_bw, U_bw, A_bf), U_g.ToString()));
            }

            return U_g;
        }

        /// <summary>
        /// FORMULE 7.13
        /// </summary>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="z">Diepte onder maaiveld</param>
        /// <param name="d_bw_eq">Equivalente dikte van de kruipruimtewand</param>
        /// <param name="d_bf_eq">Equivalente dikte van de kruipruimtebodem</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De U waarde van de kruipruimtewand</returns>
        public static double U_bw(double l_gr, double z, double d_bw_eq, double d_bf_eq, RegelgevingTrace trace = null)
        {
            double U_bw = 0;
            double ds = 0;

            // ds takes the smaller of the two equivalent thicknesses. The logarithm below still
            // divides by d_bw_eq itself.
            if (d_bw_eq < d_bf_eq)
            {
                ds = d_bw_eq;
            }
            else
            {
                ds = d_bf_eq;
            }
            // When the depth or ds is zero or negative, U_bw remains 0 instead of dividing by
            // zero.
            if (z > 0)
            {
                if (ds > 0)
                {
                    U_bw = 2 * l_gr / (Math.PI * z) * (1 + 0.5 * ds / (ds + z)) * Math.Log(z / d_bw_eq + 1);
                }
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.5.3 U;bw", "", U_bw.ToString()));
            }

            return U_bw;
        }

        /// <summary>
        /// FORMULE 7.14
        /// </summary>
        /// <param name="trace">Het traceobject</param>
        public static double U_x(double U_x_T, double U_x_V, RegelgevingTrace trace = null)
        {
            double temp = U_x_T + U_x_V;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.5.4.1 U;x", String.Format("{0:f3} + {1:f3}", U_x_T, U_x_V), temp.ToString()));
            }

            return temp;
        }

        /// <summary>
        /// FORMULE 7.16
        /// </summary>
        /// <param name="trace">Het traceobject</param>
        public static double U_x_T(List<double> l, List<double> h, List<double> U_xw, double B_f, RegelgevingTrace trace)
        {
            double temp = 0;
            double sum = 0;

            if (l.Count != h.Count || l.Count != U_xw.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            // When B'f or the total length is not positive, the result stays 0. The trace text is
            // then left empty.
            if (B_f > 0.0)
            {
                if (l.Sum() > 0)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        sum += l[i] * h[i] * U_xw[i];
                    }

                    // This is a length-weighted sum scaled by 2 / (B'f × total length). All three
                    // lists are paired by index.
                    temp = 2 * sum / (B_f * l.Sum());
                }
            }

            if (trace != null)
            {
                string sttemp = string.Empty;

                if (B_f > 0.0)
                {
                    if (l.Sum() > 0)
                    {
                        for (int i = 0; i < l.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(sttemp))
                            {
                                sttemp += " + ";
                            }

                            sttemp += String.Format("({0:f2} x {1:f2} x {2:f3})", l[i], h[i], U_xw[i]);
                        }

                        sttemp = String.Format("(2 x {0}) / ({1:f2} x {2:f2})", sttemp, B_f, l.Sum());
                    }
                }

                trace.Items.Add(new RegelgevingTraceItem("7.5.4.2 U;x;T", sttemp, temp.ToString()));
            }

            return temp;
        }

        /// <summary>
        /// FORMULE 7.17
        /// </summary>
        /// <param name="trace">Het traceobject</param>
        public static double U_x_T(double A_xw, double l_xw, double U_xw, double B_f, RegelgevingTrace trace = null)
        {
            double temp = 0;

            if (B_f > 0.0)
            {
                // When B'f or the wall length is not positive, the result stays 0, but the trace
                // still shows the formula with the inputs.
                if (l_xw > 0)
                {
                    temp = 2 * A_xw * U_xw / (B_f * l_xw);
                }
            }

            if (trace != null)
            {
                string sttemp = String.Format("(2 x {0:f2} x {1:f2}) / ({2:f2} x {3:f2})", A_xw, U_xw, B_f, l_xw);

                trace.Items.Add(new RegelgevingTraceItem("7.5.4.2 U;x;T", sttemp, temp.ToString()));
            }

            return temp;
        }

        /// <summary>
        /// FORMULE 7.18
        /// </summary>
        /// <param name="trace">Het traceobject</param>
        public static double U_x_V(double E, double u_10, double f_u, double B_f, RegelgevingTrace trace = null)
        {
            double temp = 0;

            // When B'f is not positive, the ventilation term stays 0.
            if (B_f > 0)
            {
                temp = 1450 * E * u_10 * f_u / B_f;
            }

            if (trace != null)
            {
                string sttemp = String.Format("(1450 x {0:f4} x {1:f1} x {2:f2}) / {3:f2}", E, u_10, f_u, B_f);

                trace.Items.Add(new RegelgevingTraceItem("7.5.4.3 U;x;V", sttemp, temp.ToString()));
            }

            return temp;
        }
     
        /// <summary>
        /// Warmteverliesmaat transmissie via onverwarmde ruimten
        /// FORMULE 8.1
        /// </summary>
        /// <param name="H_iu">Warmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte</param>
        /// <param name="b">Reductiecoefficient</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat via de onverwarmde ruimte</returns>
        public static double H_U(double H_iu, double b, RegelgevingTrace trace = null)
        {
            double H_U = H_iu * b;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.1 H;U", H_iu.ToString(1) + " * " + b.ToString(2), H_U.ToString()));
            }

            return H_U;
        }

        /// <summary>
        /// Reductiecoefficient
        /// FORMULE 8.3
        /// </summary>
        /// <param name="H_ue">Warmteverliesmaat van de onverwarmde ruimte naar buiten</param>
        /// <param name="H_iu">Warmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De reductiecoefficient</returns>
        public static double b(double H_ue, double H_iu, RegelgevingTrace trace)
        {
            double b = 0;

            // When H_iu + H_ue is zero, b stays 0 instead of becoming NaN. Otherwise b is the
            // outward share. For example H_ue 30 and H_iu 10 give 0.75.
            if (Math.Abs(H_iu + H_ue) > 0)
            {
                b = H_ue / (H_iu + H_ue);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.1 b", H_ue.ToString(1) + " / (" + H_iu.ToString(1) + " + " + H_ue.ToString(1) + ")", b.ToString()));
            }

            return b;
        }

        /// <summary>
        /// Warmteverliesmaat van de onverwarmde ruimte naar buiten
        /// FORMULE 8.4
        /// </summary>
        /// <param name="H_D_ue">directe warmteverliesmaat van de onverwarmde ruimte naar buiten</param>
        /// <param name="H_V_ue">ventilatiewarmteverliesmaat van de onverwarmde ruimte naar buiten</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat H;ue</returns>
        public static double H_ue(double H_D_ue, double H_V_ue, RegelgevingTrace trace)
        {
            double H_ue = H_D_ue + H_V_ue;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.1 H;ue", H_D_ue.ToString(1) + " + " + H_V_ue.ToString(1), H_ue.ToString()));
            }

            return H_ue;
        }

        /// <summary>
        /// Warmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte
        /// FORMULE 8.5
        /// </summary>
        /// <param name="H_D_iu">directe warmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte</param>
        /// <param name="H_V_iu">ventilatiewarmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat H;iu</returns>
        public static double H_iu(double H_D_iu, double H_V_iu, RegelgevingTrace trace = null)
        {
            double H_iu = H_D_iu + H_V_iu;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.1 H;iu", H_D_iu.ToString(1) + " + " + H_V_iu.ToString(1), H_iu.ToString()));
            }

            return H_iu;
        }

        /// <summary>
        /// Ventilatiewarmteverliesmaat van de onverwarmde ruimte naar buiten
        /// Formule 8.6
        /// </summary>
        /// <param name="H_D_ue">directe warmteverliesmaat van de onverwarmde ruimte naar buiten</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat H;V;ue</returns>
        public static double H_V_ue(double H_D_ue, RegelgevingTrace trace)
        {
            // The ventilation loss of the unheated space is taken as half its direct loss. For
            // example H_D_ue 40 gives 20.
            double H_V_ue = 0.5 * H_D_ue;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.3 H;V;ue", "0.5 * " + String.Format("{0:f1}", H_D_ue), H_V_ue.ToString()));
            }

            return H_V_ue;
        }

        /// <summary>
        /// formule 8.7
        /// </summary>
        /// <param name="H_D_ue">directe warmteverliesmaat van de onverwarmde ruimte naar buiten</param>
        /// <param name="H_D_iu">directe warmteverliesmaat van de verwarmde ruimte naar de onverwarmde ruimte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De reductiecoefficient b;U</returns>
        public static double b_U(double H_D_ue, double H_D_iu, RegelgevingTrace trace = null)
        {
            double b_U = 0;

            if (Math.Abs(H_D_iu + H_D_ue) > 0)
            {
                // This is b with H_ue replaced by 1.5 × H_D_ue, matching the 0.5 factor above. For
                // example H_D_ue 20 and H_D_iu 10 give 30 / 40 = 0.75.
                b_U = 1.5 * H_D_ue / (H_D_iu + 1.5 * H_D_ue);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("8.3 b;U", String.Format("(1.5 * {0:f1}) / ({1:f1} + 1.5 * {0:f1})", H_D_ue, H_D_iu), b_U.ToString()));
            }

            return b_U;
        }

        /// <summary>
        /// FORMULE B.1 Warmteverliesmaat naar de grond, maandwaarde
        /// </summary>
        /// <param name="F_mi">De warmtestroom naar de grond</param>
        /// <param name="T_i_mi">Binnen temperatuur</param>
        /// <param name="T_e_mi">Buitentemperatuur</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De warmteverliesmaat H;g;mi</returns>
        public static double H_g_mi(double F_mi, double T_i_mi, double T_e_mi, RegelgevingTrace trace)
        {
            double H_g_mi = 0;

            // When the indoor and outdoor temperatures are equal, H_g_mi is 0 instead of dividing
            // by zero. The trace shows '+' although the code subtracts.
            if (Math.Abs(T_i_mi - T_e_mi) > 0)
            {
                H_g_mi = F_mi / (T_i_mi - T_e_mi);

            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.1 H;g;mi", String.Format("{0:f2} / ( {1:f2} + {2:f2} )", F_mi, T_i_mi, T_e_mi), H_g_mi.ToString()));
            }

            return H_g_mi;
        }

        /// <summary>
        /// Formule B.2 Warmtestroom naar de grond in maand mi
        /// </summary>
        /// <param name="trace">Het traceobject</param>
        public static double F_mi(double H_g, double H_pi, double H_pe, double T_i, double T_e, double A_T_i, double A_T_e, int mi, int T, double Alfa, double Beta, RegelgevingTrace trace)
        {
            double F_mi = 0;

            // There are two cosine terms with a 12-month period. The indoor term is shifted by
            // Alfa and the outdoor term by Beta, both relative to month T. A_T_i and A_T_e scale
            // the amplitudes.
            F_mi = H_g * (T_i - T_e) - H_pi * A_T_i * Math.Cos(2 * Math.PI * (mi - T + Alfa) / 12) + H_pe * A_T_e * Math.Cos(2 * Math.PI * (mi - T - Beta) / 12);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2 F;mi", "", F_mi.ToString()));
            }

            return F_mi;
        }


        /// <summary>
        /// FORMULE B.14
        /// Formule voor H_pi van een vloer op de grond
        /// </summary>
        /// <param name="A_i">Vloeroppervlak</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_f_eq">Equivalente dikte van de vloer</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pi</returns>
        public static double H_pi(double A_i, double l_gr, double d_f_eq, double d, RegelgevingTrace trace)
        {
            double H_pi = 0;

            // When d_f_eq is not positive, H_pi is 0, which avoids dividing by zero.
            if (d_f_eq > 0)
            {
                H_pi = A_i * (l_gr / d_f_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_f_eq), 2) + 1));
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.2 H_pi", "", H_pi.ToString()));
            }

            return H_pi;
        }

        /// <summary>
        /// FORMULE B.15
        /// Formule voor H_pe van een vloer op de grond
        /// </summary>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_f_eq">Equivalente dikte van de vloer</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe(double P, double l_gr, double d_f_eq, double d, RegelgevingTrace trace)
        {
            double H_pe = 0;

            // When d_f_eq is not positive, H_pe is 0. This also avoids the logarithm of a division
            // by zero.
            if (d_f_eq > 0)
            {
                H_pe = 0.37 * P * l_gr * Math.Log(d / d_f_eq + 1);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.2 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }


        /// <summary>
        /// FORMULE B.15
        /// Formule voor H_pe van een vloer op de grond met randisolatie
        /// </summary>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_f_eq">Equivalente dikte van de vloer</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe_randisolatie(double P, double l_gr, double d_f_eq, double d, RegelgevingTrace trace)
        {
            double H_pe = 0;

            // No formula is evaluated here. The value is always 0 whatever the inputs.
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.2 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }


        /// <summary>
        /// FORMULE B.15
        /// Formule voor H_pe van een vloer op de grond met verticale isolatie
        /// </summary>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_f_eq">Equivalente dikte van de vloer</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe_verticale_isolatie(double P, double l_gr, double d_f_eq, double d, RegelgevingTrace trace)
        {
            double H_pe = 0;

            // No formula is evaluated here. The value is always 0 whatever the inputs.
            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.2 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }

        /// <summary>
        /// FORMULE B.16
        /// Formule voor H_pi kruipruimte
        /// </summary>
        /// <param name="A_bf">Oppervlakte vloerbodem</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_bf_eq">Equivalente dikte van de kruipruimtebodem</param>
        /// <param name="d">Periodieke indringdiepte</param>
        ///  <param name="z">Diepte onder maaiveld</param>
        ///  <param name="P">Omtrek van de vloer</param>
        /// <param name="d_bw_eq">Equivalente dikte van de kruipruimtewand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pi</returns>
        public static double H_pi(double A_bf, double l_gr, double d_bf_eq, double d, double z, double P, double d_bw_eq, RegelgevingTrace trace)
        {
            double H_pi = 0;

            // Both thicknesses must be positive, because each one is a divisor in its own term.
            // Otherwise the result is 0.
            if ((d_bf_eq > 0) && (d_bw_eq > 0))
            {
                // The bottom term is added to a wall term whose area is depth times perimeter.
                H_pi = A_bf * (l_gr / d_bf_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bf_eq), 2) + 1)) + z * P * (l_gr / d_bw_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bw_eq), 2) + 1));
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.3 H_pi", "", H_pi.ToString()));
            }

            return H_pi;
        }

        /// <summary>
        /// FORMULE B.16
        /// Formule voor H_pi kruipruimte
        /// </summary>
        /// <param name="A_bf">Oppervlakte vloerbodem</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d_bf_eq">Equivalente dikte van de kruipruimtebodem</param>
        /// <param name="d">Periodieke indringdiepte</param>
        ///  <param name="A_T_bw">Oppervlak van kruipruimtewanden inclusief bovengrondse delen</param>
        /// <param name="d_bw_eq">Equivalente dikte van de kruipruimtewand</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pi</returns>
        public static double H_pi(double A_bf, double l_gr, double d_bf_eq, double d, double A_T_bw, double d_bw_eq, RegelgevingTrace trace)
        {
            double H_pi = 0;

            if ((d_bf_eq > 0) && (d_bw_eq > 0))
            {
                // This is the same as the overload above, but the wall area is passed in directly
                // as A_T_bw instead of depth times perimeter.
                H_pi = A_bf * (l_gr / d_bf_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bf_eq), 2) + 1)) + A_T_bw * (l_gr / d_bw_eq) * Math.Sqrt(2 / (Math.Pow(1 + (d / d_bw_eq), 2) + 1));
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.3 H_pi", "", H_pi.ToString()));
            }

            return H_pi;
        }

        /// <summary>
        /// FORMULE B.17
        /// Formule voor H_pe kruipruimte
        /// </summary>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="z">Diepte onder maaiveld</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="d_bw_eq">Equivalente dikte van de kruipruimtewand</param>
        /// <param name="d_bf_eq">Equivalente dikte van de kruipruimtebodem</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe(double P, double l_gr, double z, double d, double d_bw_eq, double d_bf_eq, RegelgevingTrace trace)
        {
            double H_pe = 0;

            if ((d_bw_eq > 0) && (d_bf_eq > 0))
            {
                // Each e^(-z/d) blends the wall and bottom contributions. At z = 0 only the bottom
                // logarithm remains, and a deep space weights the wall logarithm by 2.
                H_pe = 0.37 * P * l_gr * (2 * (1 - Math.Pow(Math.E, -z / d)) * Math.Log(d / d_bw_eq + 1) + Math.Pow(Math.E, -z / d) * Math.Log(d / d_bf_eq + 1));
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.3 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }

        /// <summary>
        /// FORMULE B.18
        /// Formule voor H_pi kelderruimte
        /// </summary>
        /// <param name="A_i">Vloeroppervlak</param>
        /// <param name="U_f">isolatie waarde van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="U_x">equivalente warmtedoorgangscoefficient naar buiten</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pi</returns>
        public static double H_pi(double A_i, double U_f, double l_gr, double d, double U_x, RegelgevingTrace trace)
        {
            double H_pi = 0;

            // Only U_f is checked. A zero d or a combined term of zero is not guarded.
            if (U_f > 0)
            {
                H_pi = A_i * Math.Pow(1 / U_f + 1 / (l_gr / d + U_x), -1);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.4 H_pi", "", H_pi.ToString()));
            }

            return H_pi;
        }

        /// <summary>
        /// FORMULE B.18
        /// Formule voor H_pe kelderruimte
        /// </summary>
        /// <param name="U_f">isolatie waarde van de vloer</param>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="d_bf_eq">Equivalente dikte van de bodem</param>
        /// <param name="U_x">equivalente warmtedoorgangscoefficient naar buiten</param>
        /// <param name="A_f">Oppervlak vloer excl. opgaande muur boven gemiddelde maaiveldniveau.</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe(double U_f, double P, double l_gr, double d, double d_bf_eq, double U_x, double A_f, RegelgevingTrace trace)
        {
            // No guard is applied here. A zero d_bf_eq or d gives infinity or NaN rather than 0.
            double H_pe = U_f * ((0.37 * P * l_gr * Math.Log(d / d_bf_eq + 1) + U_x * A_f) / (l_gr / d + U_x + U_f));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.4 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }



        /// <summary>
        /// FORMULE B.19
        /// Formule voor H_pi kelderruimte
        /// </summary>
        /// <param name="A_f">Vloeroppervlak kelderruimte</param>
        /// <param name="U_f">isolatie waarde van de vloer</param>
        /// <param name="z">Diepte onder maaiveld</param>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="h">Hoogte van de kelderwanden boven maaiveld</param>
        /// <param name="U_bw">Warmtedoorgangscoefficient kelderwand</param>
        /// <param name="n">ventilatievoud van de kelder</param>
        /// <param name="V">Volume kelderlucht</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pi</returns>
        public static double H_pi(double A_f, double U_f, double z, double P, double l_gr, double d, double h, double U_bw, double n, double V, RegelgevingTrace trace)
        {
            // This is a series combination of the floor term and the ground, wall and air path.
            // A_f must be non-zero. The 0.33 × n × V term is the ventilation conductance of the
            // basement air.
            double H_pi = Math.Pow((1 / (A_f * U_f) + (1 / ((A_f + z * P) * l_gr / d + h * P * U_bw + 0.33 * n * V))), -1);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.5 H_pi", "", H_pi.ToString()));
            }

            return H_pi;
        }

        /// <summary>
        /// FORMULE B.19
        /// Formule voor H_pe kelderruimte
        /// </summary>
        /// <param name="A_f">Vloeroppervlak kelderruimte</param>
        /// <param name="U_f">isolatie waarde van de vloer</param>
        /// <param name="P">Omtrek van de vloer</param>
        /// <param name="l_gr">Warmtegeleidingscoefficient van de grond</param>
        /// <param name="z">Diepte onder maaiveld</param>
        /// <param name="d">Periodieke indringdiepte</param>
        /// <param name="d_bf_eq">Equivalente dikte van de bodem</param>
        /// <param name="h">Hoogte van de kelderwanden boven maaiveld</param>
        /// <param name="U_bw">Warmtedoorgangscoefficient kelderwand</param>
        /// <param name="n">ventilatievoud van de kelder</param>
        /// <param name="V">Volume kelderlucht</param>
        /// <param name="trace">Het traceobject</param>
        /// <returns>De periodieke warmteverliesmaat H_pe</returns>
        public static double H_pe(double A_f, double U_f, double P, double l_gr, double z, double d, double d_bf_eq, double h, double U_bw, double n, double V, RegelgevingTrace trace)
        {
            // The numerator and denominator share the ground, wall and ventilation terms. No input
            // is guarded, so zero values in d, d_bf_eq or the denominator propagate as infinity or
            // NaN.
            double H_pe = A_f * U_f * ((0.37 * P * l_gr * (2 - Math.Pow(Math.E, -(z / d))) * Math.Log(d / d_bf_eq + 1) + h * P * U_bw + 0.33 * n * V) / ((A_f + z * P) * l_gr / d + h * P * U_bw + 0.33 * n * V + A_f * U_f));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("B.2.2.5 H_pe", "", H_pe.ToString()));
            }

            return H_pe;
        }
    }
}
