using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NEN7120;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class FormulasLighting
    {
        #region Zi,j

        /// <summary>
        /// berekening volgens 14.7 van Hr 14
        /// </summary>
        /// <param name="W_L_spec">Specifiek energieverbruik (kWh/m2.jaar) van de bestemmingsfunctie waarvoor de beoordeling </param>
        /// <param name="A_g">Het totaal gebruiksoppervlak (m2) van de beschouwde bestemmingsfunctie</param>
        /// <param name="W_L"> In kWh/jaar</param>
        /// <returns></returns>
        internal static double W_L(double W_L_spec, double A_g)
        {
            // Specific use in kWh/m2 per year times floor area gives kWh per year.
            return W_L_spec * A_g;
        }

        /// <summary>
        /// Controleer of de algemene ruimte wel dezelfde sum heeft als A_g
        /// </summary>
        /// <param name="LightingZones"></param>
        /// <param name="A_g"></param>
        /// <returns></returns>
        internal static bool surfaceCheck(List<LightingZone> LightingZones, double A_g)
        {
            // Exact floating-point equality, so areas that differ only by rounding fail the check.
            return LightingZones.Sum(x => x.A_g_vqj) == A_g;
        }

        /// <summary>
        /// berekening volgens 14.8  hr 14
        /// </summary>
        /// <param name="W_L_j"></param>
        /// <param name="W_P_j"></param>
        /// <returns></returns>
        internal static double W_t_j(double W_L_j, double W_P_j)
        {
            return W_L_j + W_P_j;
        }


        /// <summary>
        /// berekening volgens 14.9  hr 14
        /// </summary>
        /// <param name="P_n_j"></param>
        /// <param name="F_c_j"></param>
        /// <param name="t_D"></param>
        /// <param name="F_o_D_j"></param>
        /// <param name="F_D_j"></param>
        /// <param name="t_N"></param>
        /// <param name="F_o_N_j"></param>
        /// <returns></returns>
        internal static double W_L_j(double P_n_j, double F_c_j, double t_D, double F_o_D_j, double F_D_j, double t_N, double F_o_N_j)
        {
            // Dividing by 1000 turns W times hours into kWh. Example: 1000 W, F_c 1, 2000 h day
            // with both factors 1 and no night hours gives 2000 kWh.
            return (P_n_j * F_c_j * ((t_D * F_o_D_j * F_D_j) + (t_N * F_o_N_j)))/1000;
        }

        //Aangepast voor project
        internal static double P_n(LightingZone lightingZone, double f_dyn, double f_prac)
        {
            double P_n = 0;

            // Fixtures whose power already includes the ballast are added as they are; the others
            // get the switch surcharge for the zone technology.
            foreach (var LF in lightingZone.LightingFixtures)
            {
                if (LF.PowerIncludesBallast)
                {
                    P_n += LF.P_n;
                }
                else
                {
                    P_n += P_n_armature_i(Table14_2.Pswitch(lightingZone.LightingTechnology), LF.P_n, LF.N_L);
                }
            }
            // f_dyn and f_prac are applied once to the zone total, then rounded up by the Annex J
            // rule.
            return (P_n * f_dyn * f_prac).AfrondenVolgensBijlageJNaarBoven();

        }


        #region Tabel 14.8 plus vergelijkingen daaruit
        /// <summary>
        /// hr 14 tot 15 berekening volgens 14.10
        /// Vermogen per armatuur P_n_armtuur.i
        /// </summary>
        /// <param name="P_n_spec"></param>
        /// <param name="A_use_vzi"></param>
        /// <param name="Technology"></param>
        /// <param name="f_prac"></param>
        /// <param name="f_dyn"></param>
        /// <returns></returns>
        internal static double P_n(double P_n_spec, double A_use_vzi, LightingTechnology Technology, double f_prac, double f_dyn)
        {
            // Arguments are passed in the order (spec, f_prac, area) to match the three-argument
            // overload, so this call picks that overload and not this one.
            double temp1 = P_n(P_n_spec, f_prac, A_use_vzi);
            double temp2 = P_n_armature_i(Table14_2.Pswitch(Technology), temp1, 1);
            // f_prac is already applied in the area step, so only f_dyn is applied here.
            return (temp2 * f_dyn).AfrondenVolgensBijlageJNaarBoven();
        }


        /// <summary>
        /// hr 14 tot 15 berekening volgens 14.10
        /// Vermogen per armatuur P_n_armtuur.i
        /// </summary>
        /// <param name="p_switch"></param>
        /// <param name="P_L_n_i"></param>
        /// <param name="n_L_i"></param>
        /// <returns></returns>
        internal static double P_n_armature_i(double p_switch, double P_L_n_i, double n_L_i)
        {
            // p_switch is a percentage. Example: 10 with 36 W and 2 lamps gives 1.1 * 72 = 79.2 W.
            return (1 + p_switch / 100) * P_L_n_i * n_L_i;
        }

        /// <summary>
        /// Hr 14 vergelijking 3 15 blz
        /// </summary>
        /// <param name="P_pc"></param>
        /// <param name="P_em"></param>
        /// <param name="t_an"></param>
        /// <returns></returns>
        internal static double WP(double P_pc, double P_em, double t_an)
        {
            // Parasitic and emergency watts are both multiplied by the same annual hours, then
            // converted to kWh.
            return ((P_pc * t_an) + (P_em * t_an)) / 1000;
        }


        //Aangepast door project
        internal static double P_em(List<LightingFixture> LightingFixtures)
        {
            // The sum is rounded up once for the whole list, not per fixture.
            return LightingFixtures.Sum(x => x.P_em).AfrondenVolgensBijlageJNaarBoven();
        }

        //Aangepast door project
        internal static double P_pc(List<LightingFixture> LightingFixtures)
        {
            return LightingFixtures.Sum(x => x.P_pc).AfrondenVolgensBijlageJNaarBoven();
        }


        /// <summary>
        /// Berekening van P_n (Hr14 15 blz)
        /// </summary>
        /// <param name="P_n_spec"></param>
        /// <param name="A_use_vzi">Ag is hier mischien een betere keuze</param>
        /// <param name="f_prac"></param>
        /// <returns></returns>
        internal static double P_n(double P_n_spec, double f_prac, double A_use_vzi)
        {
            return P_n_spec * f_prac * A_use_vzi;
        }


        #endregion

        #region Tabel 14.9 plus vergelijkingen daaruit

        /// <summary>
        /// Berekening W_P (Hr14 eq 12 15 blz)
        /// </summary>
        /// <param name="W_pe_spec"></param>
        /// <param name="W_pc_spec"></param>
        /// <param name="A_use_vzi"></param>
        /// <returns></returns>
        internal static double W_P(double W_pe_spec, double W_pc_spec, double A_use_vzi)
        {
            return (W_pe_spec + W_pc_spec) * A_use_vzi;
        }

        #endregion


        #region Tabel 14.11


        /// <summary>
        /// Berekening voor F_C (Hr14 eq 16 16 blz)
        /// </summary>
        /// <param name="F_CC"></param>
        /// <param name="MF"></param>
        /// <returns></returns>
        internal static double F_C(double F_CC, double MF)
        {
            // Example: F_CC 1 with MF 0.8 gives 1 - 0.5 * 0.2 = 0.9.
            return 1 - ((0.5 * F_CC) * (1 - MF));
        }
        #endregion

        #region Tabel 13.9

        /// <summary>
        /// Berekening voor F_o_D (Hr14 eq 17 16 blz)
        /// Voor gebouwen zonder daglichttoetreding is de waarde van elk uitschakelend element gelijk aan 1
        /// </summary>
        /// <returns></returns>
        internal static double F_o_D()
        {
            return 1;
        }


        /// <summary>
        /// Berekening voor F_o_N (Hr14 eq 17 16 blz) voor nacht
        /// </summary>
        /// <returns></returns>
        internal static double F_o_N()
        {
            return 1;
        }


        /// <summary>
        /// Berekening voor F_o_D (Hr14 eq 17 16 blz)
        /// Voor gebouwen met daglichttoetreding
        /// </summary>
        /// <param name="F_OC"></param>
        /// <param name="F_A_D"></param>
        /// <returns></returns>
        internal static double F_o_D(double F_OC, double F_A_D)
        {
            // Three ranges of F_A_D: below 0.2 a straight line from 1, below 0.9 a decrease of one
            // step per unit, and at 0.9 or above the last formula.
            if (F_A_D < 0.2)
            {
                return 1 - ((1 - F_OC) * (F_A_D / 0.2));
            }
            if (F_A_D < 0.9)
            {
                return F_OC + 0.2 - F_A_D;
            }
            // At F_A_D = 1 this branch gives 0.
            return (7 - 10 * F_OC) * (F_A_D - 1);
        }

        /// <summary>
        /// Berekening voor F_o_N (Hr14 eq 17 16 blz)
        /// Voor gebouwen met daglichttoetreding
        /// </summary>
        /// <param name="F_OC"></param>
        /// <param name="F_A_N"></param>
        /// <returns></returns>
        internal static double F_o_N(double F_OC, double F_A_N)
        {
            // Same piecewise shape as the day factor, applied to the night fraction.
            if (F_A_N < 0.2)
            {
                return 1 - ((1 - F_OC) * (F_A_N / 0.2));
            }
            if (F_A_N < 0.9)
            {
                return F_OC + 0.2 - F_A_N;
            }
            return (7 - 10 * F_OC) * (F_A_N - 1);
        }




        #endregion

        #region berekening voor F_D (Hr14 eq 22 17 blz)
        /// <summary>
        /// Voor gebouwen zonder daglichttoetreding is de waarde voor F_D gelijk aan 1
        /// </summary>
        internal static double F_D()
        {
            return 1;
        }
        #endregion

        #region berekening voor F_D (Hr14 eq 23 17 blz)
        /// <summary>
        /// berekening voor F_D (Hr14) 23.
        /// </summary>
        /// <param name="F_D_dayl_i"></param>
        /// <param name="f_dayl_i"></param>
        /// <param name="F_D_art"></param>
        /// <returns></returns>
        internal static double F_D(double F_D_dayl_i, double f_dayl_i, double F_D_art)
        {
            // Weighted mean of the daylight and artificial factors, with f_dayl_i as the daylight
            // weight; f_dayl_i 0.3 gives 0.3 daylight and 0.7 artificial.
            return (F_D_dayl_i * f_dayl_i) +
                   (F_D_art * (1 - f_dayl_i));
        }
        #endregion

        #region f_dayl (Hr14 eq 24 17 blz reurence 16 bladijde 18)

        /// <summary>
        /// f_dayl (Hr14 eq 24 17 blz reurence 16 bladijde 18)
        /// </summary>
        /// <param name="A_D_i"></param>
        /// <param name="A_use_vzi"></param>
        /// <returns></returns>
        internal static double f_dayl_i(double A_D_i, double A_use_vzi)
        {
            // A zero area gives Infinity or NaN, not an exception.
            return A_D_i / A_use_vzi;
        }
        #endregion
        #region A_D_i (Hr14 eq 25 17 blz)
        /// <summary>
        /// Berekening voor A_D_i berekend in Hr14. eq25.
        /// </summary>
        /// <param name="a_D_i"></param>
        /// <param name="b_D_i"></param>
        /// <returns></returns>
        internal static double A_D_i(double a_D_i, double b_D_i)
        {
            return a_D_i * b_D_i;
        }

        #endregion

        #region a_D_i, A_D_Imax, a_D_i (Hr14 eq 26 en 27 17 blz)
        /// <summary>
        /// Berekening volgens Hr14 eq 26 a_D_i_max
        /// </summary>
        /// <param name="h_Li_i"></param>
        /// <param name="h_Ta_i"></param>
        /// <returns></returns>
        internal static double A_D_i_max(double h_Li_i, double h_Ta_i)
        {
            // The daylight depth is 2.5 times the height from the top of the floor to the lintel;
            // 3.0 m - 0.8 m gives 5.5 m.
            return 2.5 * (h_Li_i - h_Ta_i);
        }

        /// <summary>
        /// Berekening volgens Hr14 eq 27a a_D_i
        /// </summary>
        /// <param name="b_i"></param>
        /// <param name="a_D_I_max"></param>
        /// <returns></returns>
        internal static double a_D_i(double b_i, double a_D_I_max)
        {
            // The depth cannot exceed the room depth b_i.
            return Math.Min(b_i, a_D_I_max);
        }

        #endregion

        #region a_D_i, A_D_R1_i_max, A_D_R2_i_max (Hr14 eq 27 17 blz)
        /// <summary>
        /// Berkening a_D_i Hr14 eq 27 b
        /// </summary>
        /// <param name="a_D_R_i"></param>
        /// <param name="a_D_R1_i"></param>
        /// <param name="a_D_R2_i"></param>
        /// <returns></returns>
        internal static double a_D_i(double a_D_R_i, double a_D_R1_i, double a_D_R2_i)
        {
            return a_D_R_i + a_D_R1_i + a_D_R2_i;
        }

        /// <summary>
        /// Berekening a_D_R1_max_i Hr14 eq 27b.
        /// </summary>
        /// <param name="h_R_i"></param>
        /// <param name="h_Ta_i"></param>
        /// <returns></returns>
        internal static double a_D_R1_max_i(double h_R_i, double h_Ta_i)
        {
            // Returns the same value as a_D_R2_max_i for the same inputs.
            return h_R_i - h_Ta_i;
        }

        /// <summary>
        /// Berekening a_D_R2_max_i Hr14 eq 27c.
        /// </summary>
        /// <param name="h_R_i"></param>
        /// <param name="h_Ta_i"></param>
        /// <returns></returns>
        internal static double a_D_R2_max_i(double h_R_i, double h_Ta_i)
        {
            return h_R_i - h_Ta_i;
        }
        #endregion

        #region Hr14 a_D_R1_i en a_D_R2_i
        /// <summary>
        /// Berekening a_D_R1_i Hr14
        /// </summary>
        /// <param name="a_D_R1_max_i"></param>
        /// <param name="a_D_R1_W_i"></param>
        /// <returns></returns>
        internal static double a_D_R1_i(double a_D_R1_max_i, double a_D_R1_W_i)
        {
            return Math.Min(a_D_R1_max_i, a_D_R1_W_i);
        }


        /// <summary>
        /// Berekening a_D_R2_i Hr14
        /// </summary>
        /// <param name="a_D_R2_max_i"></param>
        /// <param name="a_D_R2_W_i"></param>
        /// <returns></returns>
        internal static double a_D_R2_i(double a_D_R2_max_i, double a_D_R2_W_i)
        {
            return Math.Min(a_D_R2_max_i, a_D_R2_W_i);
        }

        #endregion

        internal static double F_D_dayl_i(double F_D_C_i, double F_D_S_i)
        {
            return 1 - (F_D_C_i * F_D_S_i);
        }

        internal static double F_D_S_i(double F_D_S_SNA_i)
        {
            // Example: F_D_S_SNA_i 1 gives 0.9; 0 gives 0.25.
            return 0.65 * F_D_S_SNA_i + 0.25;
        }

        #region D_i
        /// <summary>
        /// Berekening voor D_i
        /// </summary>
        /// <param name="I_Tr_i"></param>
        /// <param name="I_RD_i"></param>
        /// <param name="I_Sh_i"></param>
        /// <returns></returns>
        internal static double D_i(double I_Tr_i, double I_RD_i, double I_Sh_i)
        {
            // Higher I_RD_i lowers the value, higher I_Tr_i raises it, and I_Sh_i scales the whole
            // result.
            return 0.34 * ((4.13 + (20 * I_Tr_i)) - (1.36 * I_RD_i)) * I_Sh_i;
        }

        /// <summary>
        /// Berekening voor I_Tr_i
        /// </summary>
        /// <param name="A_Ca_i"></param>
        /// <param name="A_D_i"></param>
        /// <returns></returns>
        internal static double I_Tr_i(double A_Ca_i, double A_D_i)
        {
            return A_Ca_i / A_D_i;
        }

        /// <summary>
        /// Berekening voor I_RD_i
        /// </summary>
        /// <param name="A_D_i"></param>
        /// <param name="h_Li_i"></param>
        /// <param name="h_Ta_i"></param>
        /// <returns></returns>
        internal static double I_RD_i(double A_D_i, double h_Li_i, double h_Ta_i)
        {
            // Equal lintel and floor heights make this divide by zero.
            return A_D_i / (h_Li_i - h_Ta_i);
        }

        #endregion

        #region D_SNA_i
        /// <summary>
        /// Berekening voor D_SNA_i
        /// </summary>
        /// <param name="t_D65_SNA_i"></param>
        /// <param name="A_Ca_i"></param>
        /// <param name="A_D_i"></param>
        /// <param name="n_R_i"></param>
        /// <returns></returns>
        internal static double D_SNA_i(double t_D65_SNA_i, double A_Ca_i, double A_D_i, double n_R_i)
        {
            return 0.54 * t_D65_SNA_i * (A_Ca_i / A_D_i) * n_R_i;
        }

        #endregion


        /// <summary>
        /// Berekening voor k_i
        /// </summary>
        /// <param name="L_R_i"></param>
        /// <param name="w_R_i"></param>
        /// <param name="h_m_i"></param>
        /// <returns></returns>
        internal static double k_i(double L_R_i, double w_R_i, double h_m_i)
        {
            // Room index: L*w / (h*(L+w)). Example: 6, 4 and 2 give 24 / 20 = 1.2.
            return (L_R_i * w_R_i) /
                   (h_m_i * (L_R_i + w_R_i));
        }

        #endregion
    }
}
