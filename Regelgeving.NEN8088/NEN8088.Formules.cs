/*
 * Computes ventilation quantities as stand-alone static functions. Each method takes plain doubles
 * or parallel lists and returns one double. When a RegelgevingTrace is passed, every method except
 * f_rend_cond also appends one RegelgevingTraceItem holding a section label, the formula written
 * out with the actual input values, and the result. The methods share no state. A caller chains
 * them by feeding one result into the next, for example A_g_zone into f_invp_zone, or q_vInst into
 * the f_nat, f_pre_mech, f_recirc and f_hum ratios. Parallel lists of unequal length raise
 * RegelgevingArgumentException, most divisions are guarded by RegelgevingDelenDoorNulException,
 * and an int Versie switches coefficients in several methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN8088
{
    /// <summary>
    /// Code gebaseerd op NEN 8088-1: Ventilatie - Deel 1: Bepalingsmethode bij woningbouw (April 2020)
    /// </summary>
    public static class Formules
    {

        /// <summary>
        /// Computes the area-weighted mean of the zone values: sum(A_g_zone[i] * q_ve_zone[i]) /
        /// sum(A_g_zone[i]). For areas 40 and 60 with values 100 and 50, the result is (4000 +
        /// 3000) / 100 = 70. The two lists are paired index by index, so entry i of each list must
        /// describe the same zone.
        /// </summary>
        public static double q_ve(List<double> A_g_zone, List<double> q_ve_zone, RegelgevingTrace trace)
        {
            double result = 0;

            double delerTeller = 0;
            double deler = 0;

            // The lengths are compared before the loop, so an index past the end of the shorter
            // list cannot occur; a mismatch throws instead.
            if (A_g_zone.Count != q_ve_zone.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_g_zone.Count; i++)
            {
                // The numerator and the denominator are built up in the same pass over the lists.
                delerTeller = delerTeller + (A_g_zone[i] * q_ve_zone[i]);
                deler = deler + A_g_zone[i];
            }

            // An empty list leaves deler at 0 and ends up here, as do areas that add up to zero or
            // less. The message says zero, but any non-positive total is rejected.
            if (deler <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Som(Ag;zone) mag niet 0 zijn.");
            }


            result = delerTeller / deler;

            if (trace != null)
            {
                // Two strings are built in one pass: expression holds the products for the
                // numerator and expression2 the areas for the denominator. The example above
                // yields "( 40 * 100 + 60 * 50 ) / 40 + 60".
                string expression = string.Empty;
                string expression2 = string.Empty;
                for (int i = 0; i < A_g_zone.Count; i++)
                {
                    // expression is empty only before the first term, so " + " goes between terms
                    // and never leads the string. Both strings take their separator from this one
                    // test, which keeps them in step.
                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                        expression2 = expression2 + " + ";
                    }

                    // double.ToString() formats with the current thread culture, so the decimal
                    // separator in the trace text follows that culture.
                    expression = expression + A_g_zone[i].ToString() + " * " + q_ve_zone[i].ToString();
                    expression2 = expression2 + A_g_zone[i].ToString();
                }

                string expressionAll = "( " + expression + " ) / " + expression2;

                trace.Items.Add(new RegelgevingTraceItem("5.3.3 qve", expressionAll, result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Distributes a total q_ve over zones in proportion to area: (A_g_zone / sum(A_g)) * q_ve.
        /// With A_g_zone 40, A_g {40, 60} and q_ve 70, the share is 0.4 * 70 = 28. Nothing checks
        /// that A_g_zone is one of the A_g entries.
        /// </summary>
        public static double q_ve_zone(double A_g_zone, List<double> A_g, double q_ve, RegelgevingTrace trace)
        {
            double result = 0;

            double deler = 0;

            // Only the total area is needed here; the individual areas do not appear in the trace,
            // which prints the summed value.
            for (int i = 0; i < A_g.Count; i++)
            {
                deler = deler + A_g[i];
            }

            // An empty list or a non-positive area total throws here, before the division.
            if (deler <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Som(Ag;zone) mag niet 0 zijn.");
            }

            result = (A_g_zone / deler) * q_ve;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.3.3 qve;zone", "("+A_g_zone.ToString()+" / "+deler.ToString()+") * "+q_ve.ToString(), result.ToString()));
            }

            return result;
        }
                
        /// <summary>
        /// Computes an area-weighted mean of per-function factors: sum(A_g_functie[i] *
        /// f_inv_functie[i]) / A_g_zone. The divisor is passed in rather than summed from the list.
        /// The result is a true weighted mean only when A_g_zone equals the sum of A_g_functie,
        /// which is what A_g_zone(...) returns. Example: areas 30 and 20 with factors 1.0 and 0.5
        /// over A_g_zone 50 give (30 + 10) / 50 = 0.8.
        /// </summary>
        public static double f_invp_zone(List<double> A_g_functie, List<double> f_inv_functie, double A_g_zone, RegelgevingTrace trace)
        {
            double result = 0;

            double uitkomst = 0;


            if (A_g_functie.Count != f_inv_functie.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_g_functie.Count; i++)
            {
                uitkomst = uitkomst + (A_g_functie[i] * f_inv_functie[i]);
            }

            // This check comes after the sum. With empty lists and a positive A_g_zone, the result
            // is 0 rather than an exception.
            if (A_g_zone <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Ag;zone mag niet 0 zijn.");
            }

            result = uitkomst / A_g_zone;



            if (trace != null)
            {
                string expression = string.Empty;

                for (int i = 0; i < A_g_functie.Count; i++)
                {
                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                    }
                    expression = expression + A_g_functie[i].ToString() + " * " + f_inv_functie[i].ToString();

                }
                trace.Items.Add(new RegelgevingTraceItem("5.3.4 finvp", "(" + expression + ") / " + A_g_zone.ToString() , result.ToString()));
            }

            return result;

        }

        /// <summary>
        /// Applies the same weighted-mean shape as f_invp_zone to f_T per function. Areas 80 and 20
        /// with f_T 1.0 and 0.6 over A_g_zone 100 give (80 + 12) / 100 = 0.92.
        /// </summary>
        public static double f_T_zone(List<double> A_g_functie, List<double> f_T_functie, double A_g_zone, RegelgevingTrace trace)
        {
            double result = 0;

            double uitkomst = 0;

            if (A_g_functie.Count != f_T_functie.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_g_functie.Count; i++)
            {
                uitkomst = uitkomst + (A_g_functie[i] * f_T_functie[i]);
            }

            // The divisor is not derived from the list, so a value other than the summed areas
            // scales the result up or down.
            if (A_g_zone <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Ag;zone mag niet 0 zijn.");
            }

            result = uitkomst / A_g_zone;



            if (trace != null)
            {
                string expression = string.Empty;


                for (int i = 0; i < A_g_functie.Count; i++)
                {
                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                    }
                    expression = expression + A_g_functie[i].ToString() + " * " + f_T_functie[i].ToString();

                }
                trace.Items.Add(new RegelgevingTraceItem("5.3.4 fT;zone", "(" + expression + ") / " + A_g_zone.ToString() , result.ToString()));
            }

            return result;

        }

        /// <summary>
        /// Formule 5.20 afgekort met qvg;spec;functie in plaats van qve;spec;functie
        /// </summary>
        public static double q_vg_spec_zone(List<double> A_g_functie, List<double> q_vg_spec_functie, double A_g_zone, RegelgevingTrace trace)
        {
            double result = 0;

            // Som(Ag;functie x qvg;spec;functie)
            double uitkomst = 0;

            // Entries are paired by index. The result is the area-weighted mean of
            // qvg;spec;functie when A_g_zone equals the summed areas.
            if (A_g_functie.Count != q_vg_spec_functie.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < A_g_functie.Count; i++)
            {
                uitkomst = uitkomst + (A_g_functie[i] * q_vg_spec_functie[i]);
            }

            if (A_g_zone <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Ag;zone mag niet 0 zijn.");
            }

            // Example: areas 50 and 50 with 0.9 and 0.7 over A_g_zone 100 give (45 + 35) / 100 =
            // 0.8.
            result = uitkomst / A_g_zone;



            if (trace != null)
            {
                string expression = string.Empty;


                for (int i = 0; i < A_g_functie.Count; i++)
                {
                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                    }
                    expression = expression + A_g_functie[i].ToString() + " * " + q_vg_spec_functie[i].ToString();

                }
                trace.Items.Add(new RegelgevingTraceItem("5.3.4 qvg;spec;zone", "(" + expression + ") / " + A_g_zone.ToString(), result.ToString()));
            }

            return result;

        }

        /// <summary>
        /// Returns the plain sum of the function areas. An empty list yields 0 without an
        /// exception; that 0 would then trip the A_g_zone &lt;= 0 check of f_invp_zone, f_T_zone,
        /// q_vg_spec_zone or f_P_eff if passed on to them.
        /// </summary>
        public static double A_g_zone(List<double> A_g_functie, RegelgevingTrace trace)
        {
            double result = 0;

            for (int i = 0; i < A_g_functie.Count; i++)
            {
                result = result + A_g_functie[i];
            }

            if (trace != null)
            {
                string expression = string.Empty;


                for (int i = 0; i < A_g_functie.Count; i++)
                {
                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                    }
                    expression = expression + A_g_functie[i].ToString();

                }

                trace.Items.Add(new RegelgevingTraceItem("5.3.4 Ag;zone", expression, result.ToString()));
            }

            return result;
        }

                
        /// <summary>
        /// Takes the larger of the calculated and installed flows, so the result is never below
        /// either input; for example, Max(120, 150) = 150.
        /// </summary>
        public static double q_ve_sys(double q_ve_sys_reken, double q_ve_sys_inst, RegelgevingTrace trace)
        {
            double result;

            result = Math.Max(q_ve_sys_reken, q_ve_sys_inst);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qve;sys", "Max["+ q_ve_sys_reken.ToString()+ " ; " + q_ve_sys_inst.ToString() + "]", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Multiplies the three factors by f_terugregel * q_vInst; the parentheses do not change
        /// the value. Example: 1.0 * 1.1 * 0.9 * (0.8 * 200) = 0.99 * 160 = 158.4.
        /// </summary>
        public static double q_ve_sys_inst(double f_reg, double f_sys, double f_T, double f_terugregel, double q_vInst, RegelgevingTrace trace)
        {
            double result;

            result = f_reg * f_sys * f_T * (f_terugregel * q_vInst);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qve;sys;inst", "(" + f_reg.ToString() + " * " + f_sys.ToString() + ") * " + f_T.ToString() + " * ("+f_terugregel.ToString()+" * "+ q_vInst.ToString() + ")", result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Computes the calculated system flow as specific flow times area, scaled by f_kan, f_reg,
        /// f_sys and f_T, with no lower limit. The two methods below add a floor on the flow term.
        /// Example: f_kan 1, f_reg 1.1, f_sys 1, f_T 0.9, q_g_spec_functie 0.9 and A_g 100 give 1.1
        /// * 0.9 * 90 = 89.1.
        /// </summary>
        public static double q_ve_sys_reken(double f_kan, double f_reg, double f_sys, double f_T, double q_g_spec_functie, double A_g, RegelgevingTrace trace)
        {
            double result;

            result = f_kan * (f_reg * f_sys) * f_T * (q_g_spec_functie * A_g);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qve;sys;inst", f_kan.ToString() + " * (" + f_reg.ToString() + " * " + f_sys.ToString() + ") * " + f_T.ToString() + " * (" + q_g_spec_functie.ToString() + " * " + A_g.ToString() + ")", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Uses the same product, but the flow term is raised to at least 35 * (A_g_zone /
        /// A_g_woon), which is the zone's area share of the value 35.
        /// </summary>
        public static double q_ve_sys_reken(double f_kan, double f_reg, double f_sys, double f_T, double q_g_spec_functie, double A_g_zone, double A_g_woon, RegelgevingTrace trace)
        {
            double expressie;
            double expressie2;
            double result;

            expressie = q_g_spec_functie * A_g_zone; 
            expressie2 = 35 * (A_g_zone / A_g_woon);
            // Example: A_g_zone 40 and A_g_woon 100 give a floor of 35 * 0.4 = 14. With
            // q_g_spec_functie 0.3, the product 12 falls below it, so 14 is used in the result.
            if (expressie < expressie2)
            {
                expressie = expressie2;
            }

            result = f_kan * (f_reg * f_sys) * f_T * expressie;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qve;sys;inst", f_kan.ToString() + " * (" + f_reg.ToString() + " * " + f_sys.ToString() + ") * " + f_T.ToString() + " * (" + q_g_spec_functie.ToString() + " * " + A_g_zone.ToString() + ")", result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Here the floor is 35 * N_w, so it scales with N_w rather than with an area share.
        /// Example: N_w 4 gives a floor of 140. With q_g_spec_functie 0.9 and A_g 300, the product
        /// 270 exceeds it and is kept.
        /// </summary>
        public static double q_ve_sys_reken_woongebouw(double f_kan, double f_reg, double f_sys, double f_T, double q_g_spec_functie, double A_g, double N_w, RegelgevingTrace trace)
        {
            double expressie;
            double expressie2;
            double result;

            expressie = q_g_spec_functie * A_g;
            expressie2 = 35 * N_w;
            if (expressie < expressie2)
            {
                expressie = expressie2;
            }

            result = f_kan * (f_reg * f_sys) * f_T * expressie;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qve;sys;inst", f_kan.ToString() + " * (" + f_reg.ToString() + " * " + f_sys.ToString() + ") * " + f_T.ToString() + " * (" + q_g_spec_functie.ToString() + " * " + A_g.ToString() + ")", result.ToString()));
            }


            return result;

        }

        /// <summary>
        /// Returns f_kan times specific flow times area, with no floor and no f_reg, f_sys or f_T
        /// factors; for example, 1.2 * (0.9 * 100) = 108.
        /// </summary>
        public static double q_vInst_reken(double f_kan, double q_g_spec_functie, double A_g, RegelgevingTrace trace)
        {
            double result;

            result = f_kan * (q_g_spec_functie * A_g);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.1 qvInst;reken", f_kan.ToString() + " * (" + q_g_spec_functie.ToString() + " * " + A_g.ToString() + ")", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Blends linearly by f_T_hp_on: 0 returns q_ve_sys_3a and 1 returns q_ve_hp. With 0.25, 80
        /// and 200, the result is 0.75 * 80 + 0.25 * 200 = 110. Values outside 0..1 are not clamped
        /// and extrapolate.
        /// </summary>
        public static double q_ve_sys_over(double f_T_hp_on, double q_ve_sys_3a, double q_ve_hp, RegelgevingTrace trace)
        {
            double result;

            result = ((1 - f_T_hp_on) * q_ve_sys_3a) + (f_T_hp_on * q_ve_hp);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.2 qve;sys;over", "(1 - "+ f_T_hp_on.ToString()+ ") * "+q_ve_sys_3a.ToString()+ " + " + f_T_hp_on.ToString() + " * " + q_ve_hp.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Returns one minus the ratio of the two flows: q_ve_sys_3a 60 with q_ve_hp 200 gives 1 -
        /// 0.3 = 0.7. Nothing clamps the result, so q_ve_sys_3a above q_ve_hp gives a negative
        /// value.
        /// </summary>
        public static double f_buitenlucht(double q_ve_sys_3a, double q_ve_hp, RegelgevingTrace trace)
        {
            double result=0;

            if (q_ve_hp <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;hp mag niet 0 zijn.");
            }

            result = 1 - (q_ve_sys_3a / q_ve_hp);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.2 fbuitenlucht", "1 - ("+ q_ve_sys_3a.ToString() + " / " + q_ve_hp.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Divides the adjusted installed flow by the reference flow q_vRef_spec * A_g and never
        /// returns less than 1, because of Math.Max. Example: f_terugregel 1, q_vInst 150,
        /// q_vRef_spec 0.9 and A_g 100 give 150 / 90 ≈ 1.67. With q_vInst 80, the ratio of about
        /// 0.89 is lifted to 1.
        /// </summary>
        public static double f_inst(double f_terugregel, double q_vInst, double q_vRef_spec, double A_g, RegelgevingTrace trace)
        {
            double result = 0;

            // Each factor of the denominator is checked on its own. This rejects a zero in either
            // factor and also a product made positive by two negative factors.
            if (q_vRef_spec <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvRef;spec mag niet 0 zijn.");
            }

            if (A_g <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Ag mag niet 0 zijn.");
            }

            result = Math.Max(1, f_terugregel * (q_vInst / (q_vRef_spec * A_g) ));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.3 finst", "max[ 1 ; ("+ f_terugregel.ToString() +" x ( "+ q_vInst.ToString() + " / ("+ q_vRef_spec.ToString()+ "x"+ A_g.ToString()+") ) ) ]", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// The installed flow is the sum of parts 1a to 1d, but never less than q_vRef. Example:
        /// q_vRef 90 with parts 20, 0, 30 and 10 gives Max(90, 60) = 90.
        /// </summary>
        public static double q_vInst(double q_vRef, double q_vInst_1a, double q_vInst_1b, double q_vInst_1c, double q_vInst_1d, RegelgevingTrace trace)
        {
            double result = 0;

            result = Math.Max(q_vRef, q_vInst_1a + q_vInst_1b + q_vInst_1c + q_vInst_1d);

            if (trace != null)
            {
                // The trace text writes the literal "qvRef" rather than its value, so only the
                // four parts appear as numbers.
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.3 qvInst", "max[ qvRef ; ("+q_vInst_1a.ToString()+" + "+ q_vInst_1b.ToString() +" + "+q_vInst_1c.ToString()+" + "+ q_vInst_1d.ToString() +") ]", result.ToString()));

            }

            return result;
        }
        
        /// <summary>
        /// The constant quotient 0.60 / 0.80 evaluates to 0.75, so an input of 1.2 becomes 0.9.
        /// </summary>
        public static double q_vRef_spec(double q_vr_spec_functie, RegelgevingTrace trace)
        {
            double result = 0;

            result = (0.60 / 0.80) * q_vr_spec_functie;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.3 qvRef;spec", "(0,60 / 0,80) x " + q_vr_spec_functie.ToString(), result.ToString()));

            }

            return result;
        }
        
        /// <summary>
        /// The parameter has the same name as the method, so inside the body q_g_spec_functie
        /// refers to the double. The result is specific flow times area with a floor of 35: 0.3 *
        /// 100 = 30 is raised to 35, while 0.9 * 100 = 90 stays.
        /// </summary>
        public static double q_g_spec_functie(double q_g_spec_functie, double A_g, RegelgevingTrace trace)
        {
            double result = 0;

            result = Math.Max(35, q_g_spec_functie * A_g);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 qg;spec;functie", "max [35 ; " + q_g_spec_functie.ToString() + " x " + A_g.ToString() + "]", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Applies the floor to the total over all zones, then gives this zone its area share.
        /// A_g_zone 40, Som_A_g_zone 100 and q_g_spec_functie 0.3 give 0.4 * Max(35, 30) = 14.
        /// Across zones whose areas add up to Som_A_g_zone, the shares add back up to the floored
        /// total.
        /// </summary>
        public static double q_g_spec_functie(double A_g_zone, double Som_A_g_zone, double q_g_spec_functie, RegelgevingTrace trace)
        {
            double result = 0;

            if (Som_A_g_zone <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Som(Ag;zone) mag niet 0 zijn.");

            }

            result = ((A_g_zone) / Som_A_g_zone) * (Math.Max(35, q_g_spec_functie * Som_A_g_zone));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 qg;spec;functie", "(" + A_g_zone.ToString() + " / " + Som_A_g_zone.ToString() + ") x max [35 ; " + q_g_spec_functie.ToString() + " x " + Som_A_g_zone.ToString() + "]", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// The floor grows with n_woon, and n_woon * 35 is evaluated as an int before the
        /// comparison. Example: n_woon 2 with 0.9 * 60 = 54 gives Max(70, 54) = 70.
        /// </summary>
        public static double q_vRef_zone(int n_woon, double q_g_spec_functie, double A_g_zone, RegelgevingTrace trace)
        {
            double result = 0;

            result = Math.Max(n_woon * 35, q_g_spec_functie * A_g_zone);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 qg;spec;functie", "max [nwoon x 35 ; " + q_g_spec_functie.ToString() + " x " + A_g_zone.ToString() + "]", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns the plain product; for example, 0.9 * 100 = 90.
        /// </summary>
        public static double q_vRef_util(double q_vRef_spec, double A_g, RegelgevingTrace trace)
        {
            double result = 0;

            result = q_vRef_spec * A_g;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.1.3 qvRef", q_vRef_spec.ToString() + " x " + A_g.ToString() , result.ToString()));

            }

            return result;
        }
        
        /// <summary>
        /// Multiplies six factors with no guards, so any zero factor zeroes the result. Example: 1
        /// * 1.1 * 1 * 0.9 * 1.2 * 0.9 ≈ 1.069.
        /// </summary>
        public static double q_ve_spec_sys(double f_kan, double f_reg, double f_sys, double f_T, double f_invp, double q_vr_spec_functie, RegelgevingTrace trace)
        {
            double result = 0;

            result = f_kan * f_reg * f_sys * f_T * f_invp * q_vr_spec_functie;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 qve;spec;sys", f_kan.ToString() + " x (" + f_reg.ToString() + " x " + f_sys.ToString() + ") x ("+ f_T.ToString() + " x "+ f_invp.ToString() + ") x " + q_vr_spec_functie.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Blends two table values by T_sysC, but only when the tabel3 value is at least the tabel2
        /// value; otherwise tabel2 is returned unchanged. For T_sysC in 0..1, the result therefore
        /// never drops below tabel2. Example: T_sysC 0.4, tabel2 1.0 and tabel3 1.2 give 0.6 + 0.48
        /// = 1.08; a tabel3 of 0.9 returns 1.0.
        /// </summary>
        public static double f_sys(double T_sysC, double f_sys_tabel2, double f_sys_tabel3, RegelgevingTrace trace)
        {
            double result = 0;

            if (f_sys_tabel3 < f_sys_tabel2)
            {
                result = f_sys_tabel2;
            }
            else
            {
                result = ((1 - T_sysC) * f_sys_tabel2) + (T_sysC * f_sys_tabel3);
            }

            if (trace != null)
            {
                // The trace always prints the blend formula, including when the first branch
                // returned tabel2 unchanged.
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 fsys", "(1 - " + T_sysC.ToString() + ") x " + f_sys_tabel2.ToString() + " + " + T_sysC.ToString() + " x " + f_sys_tabel3.ToString(), result.ToString()));

            }


            return result;
        }

        /// <summary>
        /// Follows the same rule as f_sys for the regulation table values. T_sysC 0.5, tabel2 1.1
        /// and tabel3 1.3 give 0.55 + 0.65 = 1.2; equal table values return that value for any
        /// T_sysC.
        /// </summary>
        public static double f_reg(double T_sysC, double f_reg_tabel2, double f_reg_tabel3, RegelgevingTrace trace)
        {
            double result = 0;

            if (f_reg_tabel3 < f_reg_tabel2)
            {
                result = f_reg_tabel2;
            }
            else
            {
                result = ((1-T_sysC) * f_reg_tabel2) + (T_sysC * f_reg_tabel3);
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.1 fsys", "(1 - " + T_sysC.ToString() + ") x " + f_reg_tabel2.ToString() + " + " + T_sysC.ToString() + " x " + f_reg_tabel3.ToString(), result.ToString()));

            }

            return result;
        }
        
        /// <summary>
        /// Divides 0.15 times A_g_HRU by q_vInst, with 0.15 fixed in code. A_g_HRU 100 and q_vInst
        /// 150 give 15 / 150 = 0.1.
        /// </summary>
        public static double f_pre_mech_HRU(double A_g_HRU, double q_vInst, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            result = (0.15 * A_g_HRU) / q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.5.2.2.1 fpre;mech", "(0,15 x " + A_g_HRU.ToString() + ") / "+q_vInst.ToString(), result.ToString()));

            }

            return result;
        }
        
        /// <summary>
        /// Returns f_T times specific flow times area; for example, 0.9 * 0.5 * 100 = 45.
        /// </summary>
        public static double q_ve_spui(double f_T, double q_ve_spec_spui, double A_g, RegelgevingTrace trace)
        {
            double result;

            result = f_T * q_ve_spec_spui * A_g;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.6.1 qve;spui", f_T.ToString() + " x " + q_ve_spec_spui.ToString() + " x " + A_g.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Blends between the table value and the constant 1.0 by T_spuiC. T_spuiC 0 returns the
        /// table value and 1 returns 1.0; 0.2 with a table value of 0.5 gives 0.4 + 0.2 = 0.6.
        /// </summary>
        public static double q_ve_spec_spui(double T_spuiC, double q_ve_spec_spui_tabel5, RegelgevingTrace trace)
        {
            double result;

            result = ((1 - T_spuiC) * q_ve_spec_spui_tabel5) + (T_spuiC * 1.0);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.6.2 qve;spec;spui", "(1 - " + T_spuiC.ToString() + ") x " + q_ve_spec_spui_tabel5.ToString() + " + "+ T_spuiC.ToString() + " x 1,0", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Unlike q_ve_spec_spui, there is no blend term; the table value is only scaled by
        /// T_spuiC, so T_spuiC 0 gives 0. Example: 0.3 * 2.0 = 0.6.
        /// </summary>
        public static double q_ve_spec_spui_util(double T_spuiC, double q_ve_spec_spui_tabel6, RegelgevingTrace trace)
        {
            double result;

            result = (T_spuiC * q_ve_spec_spui_tabel6);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.6.3 qve;spec;spui", T_spuiC.ToString() + " x " + q_ve_spec_spui_tabel6.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Sums f_T * specific flow * B per entry across three parallel lists, then multiplies by
        /// f_tst. Example: f_tst 1.0 with entries (0.5, 2, 10) and (1, 1, 5) gives 10 + 5 = 15.
        /// Empty lists give 0.
        /// </summary>
        public static double q_ve_verbr(double f_tst, List<double> f_T_verbr, List<double> q_ve_spec_verbr, List<double> B, RegelgevingTrace trace)
        {
            double result;

            double expression = 0;

            // Both comparisons are made against f_T_verbr.Count, so any list whose length differs
            // from the first one throws.
            if (f_T_verbr.Count != q_ve_spec_verbr.Count || f_T_verbr.Count != B.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < f_T_verbr.Count; i++)
            {
                expression = expression + (f_T_verbr[i] * q_ve_spec_verbr[i] * B[i]);
            }

            result = f_tst * expression;

            if (trace != null)
            {
                string expression1 = string.Empty;

                for (int i = 0; i < f_T_verbr.Count; i++)
                {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + f_T_verbr[i].ToString() + " * " + q_ve_spec_verbr[i].ToString() + " * " + B[i].ToString();
                }


                trace.Items.Add(new RegelgevingTraceItem("5.7 qve;verbr", f_tst.ToString() + " x (" + expression1 + ")", result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Versie selects the coefficient on q_v10_spec: 0.23 for Versie 1 and above and for -1,
        /// and 0.13 for 0 and for the other negative values. Example, first branch: f_wind 1.2,
        /// f_type2 1, f_inf 1, q_v10_spec 0.5 and A_g 100 give 1.2 * 0.115 * 100 = 13.8.
        /// </summary>
        public static double q_ve_inf(double f_wind, double f_type2, double f_inf, double q_v10_spec, double A_g, int Versie, RegelgevingTrace trace)
        {
            double result = 0;

            if (Versie >= 1 || Versie == -1)
            {
                result = f_wind * f_type2 * f_inf * (0.23 * q_v10_spec) * A_g;
            }
            else
            {
                result = f_wind * f_type2 * f_inf * (0.13 * q_v10_spec) * A_g;
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.8.1.1 qve;inf", f_wind.ToString() + " x " + f_type2.ToString() + " x " + f_inf.ToString() + " x (0,013 x " + q_v10_spec.ToString() + ") x " + A_g.ToString(), result.ToString()));
            }


            return result;

        }

        /// <summary>
        /// Takes the horizontal diagonal SQRT(L² + B²) and forms 0.01 * (24 + 0.555 * diagonal +
        /// 4.5 * H). It raises that to the power 0.65 and keeps at least 1. Example: L 30, B 40 and
        /// H 10 give a diagonal of 50 and an inner value of 0.9675. Then 0.9675^0.65 ≈ 0.979, so
        /// Max yields 1. The exponent is positive, so the factor rises above 1 only when the inner
        /// value exceeds 1. The trace parameter is optional here.
        /// </summary>
        public static double f_wind(double L, double B, double H, RegelgevingTrace trace = null)
        {
            double result = 0;

            result = Math.Max(1,Math.Pow(0.01 * (24 + (0.555 * Math.Sqrt(Math.Pow(L,2) + Math.Pow(B,2))) + (4.5 * H)),0.65));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.8.1.2 fwind", "MAX[1 ; {0,01 x (24 + 0,555 x SQRT(" + L.ToString() + "^2 + " + B.ToString() + "^2) + 4,5 x " + H.ToString() + ")}^0,65", result.ToString()));
            }
            return result;
        }

        /// <summary>
        /// Averages the two heights with a floor of 10: 6 and 9 give 7.5, which is lifted to 10,
        /// while 12 and 20 give 16.
        /// </summary>
        public static double h_wind(double h_zone1, double h_zone0, RegelgevingTrace trace)
        {
            double result = 0;

            result = Math.Max(10 , ( (h_zone1 + h_zone0) / 2 ) );

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.8.1.2 hwind", "max [ 10 ; ("+h_zone1.ToString()+" + "+h_zone0.ToString()+") / 2 ]", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Multiplies three factors: f_type 1, f_jaar 1.5 and a calculated value of 0.6 give 0.9.
        /// </summary>
        public static double q_v10_spec(double f_type, double f_jaar, double q_v10_spec_reken, RegelgevingTrace trace)
        {
            double result = 0;

            result = f_type * f_jaar * q_v10_spec_reken;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.8.2 qv10;spec", f_type.ToString()+" x "+f_jaar.ToString() +" x "+q_v10_spec_reken.ToString(), result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Adds the four flow components without weighting; q_ve_mn below weights the system and
        /// infiltration terms instead.
        /// </summary>
        public static double q_ve_tot(double q_ve_sys, double q_ve_spui, double q_ve_verbr, double q_ve_inf, RegelgevingTrace trace)
        {
            double result = 0;

            result = q_ve_sys + q_ve_spui + q_ve_verbr + q_ve_inf;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 qve;tot", q_ve_sys.ToString()+" + "+q_ve_spui.ToString()+" + "+q_ve_verbr.ToString()+" + "+q_ve_inf.ToString(), result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Weights the system flow by f_ve_nat + f_ve_mech and the infiltration flow by f_ve_inf;
        /// spui and verbr enter unweighted. Example: weights 0.3 and 0.5, sys 100, spui 20, verbr
        /// 10, f_ve_inf 0.9 and inf 30 give 80 + 20 + 10 + 27 = 137.
        /// </summary>
        public static double q_ve_mn(double f_ve_nat, double f_ve_mech, double q_ve_sys, double q_ve_spui, double q_ve_verbr, double f_ve_inf, double q_ve_inf, RegelgevingTrace trace)
        {
            double result;

            result = (f_ve_nat + f_ve_mech) * q_ve_sys + q_ve_spui + q_ve_verbr + f_ve_inf * q_ve_inf;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 qve;tot", "("+f_ve_nat.ToString()+" + "+f_ve_mech.ToString()+") * "+ q_ve_sys.ToString() +" + "+ q_ve_spui.ToString() +" + "+q_ve_verbr.ToString() +" + "+ f_ve_inf.ToString() + " * "+q_ve_inf.ToString(), result.ToString()));

            }


            return result;
        }

        /// <summary>
        /// Returns f_nat times (1 + f_pre_nat * (b_ve_nat - 1)). When b_ve_nat is 1 or f_pre_nat is
        /// 0, the bracket is 1 and the result equals f_nat. Example: 0.4, 0.5 and 0.6 give 0.4 *
        /// 0.8 = 0.32.
        /// </summary>
        public static double f_ve_nat(double f_nat, double f_pre_nat, double b_ve_nat, RegelgevingTrace trace)
        {
            double result;

            result = f_nat * (1 + f_pre_nat * (b_ve_nat - 1));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fve;nat", f_nat.ToString() + " x (1 + "+f_pre_nat.ToString()+" x (" + b_ve_nat.ToString() + " - 1))", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Mirrors f_ve_nat for the complementary share 1 - f_nat. f_nat 0.4, f_pre_mech 1 and
        /// b_ve_mech 0.2 give 0.6 * 0.2 = 0.12.
        /// </summary>
        public static double f_ve_mech(double f_nat, double f_pre_mech, double b_ve_mech, RegelgevingTrace trace)
        {
            double result;

            result = (1 - f_nat) * (1 + f_pre_mech * (b_ve_mech - 1));

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fve;mech", "(1 - "+ f_nat.ToString() + ") x (1 + "+ f_pre_mech.ToString() + " x (" + b_ve_mech.ToString() + " - 1))", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Uses the same correction bracket without a share factor: f_pre_inf 0.25 and b_ve_nat 0.6
        /// give 1 - 0.1 = 0.9.
        /// </summary>
        public static double f_ve_inf(double f_pre_inf, double b_ve_nat, RegelgevingTrace trace)
        {
            double result;

            result = 1 + f_pre_inf * (b_ve_nat - 1);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fve;inf", "(1 + " + f_pre_inf.ToString() + " x (" + b_ve_nat.ToString() + " - 1))", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns the natural share of the total: (nat_e + nat_pre) / (nat_e + nat_pre + mech_e +
        /// mech_pre). Flows 20, 10, 50 and 20 give 30 / 100 = 0.3. The four-flow overloads of
        /// f_pre_nat, f_pre_mech, f_recirc and f_hum divide by the same total, so one set of flows
        /// yields a consistent group of fractions.
        /// </summary>
        public static double f_nat(double q_ve_sys_nat_e, double q_ve_sys_nat_pre, double q_ve_sys_mech_e, double q_ve_sys_mech_pre, RegelgevingTrace trace)
        {
            double result = 0;

            // The guard tests the sum, not each term, so a negative flow passes as long as the
            // total stays positive.
            if (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;sys;nat;e + qve;sys;nat;pre + qve;sys;mech;e + qve;sys;mech;pre mag niet 0 zijn.");
            }

            result = (q_ve_sys_nat_e + q_ve_sys_nat_pre) / (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fnat", "(" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + ") / (" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + " + " + q_ve_sys_mech_e.ToString() + " + "+q_ve_sys_mech_pre.ToString()+  ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Takes the same natural share from installed flows: (1a + 1b) / q_vInst, for example (20
        /// + 10) / 90 ≈ 0.333. The fractions add up only if q_vInst equals the sum of its parts,
        /// and q_vInst(...) may have lifted the total to q_vRef.
        /// </summary>
        public static double f_nat(double q_vInst_1a, double q_vInst_1b, double q_vInst, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            result = (q_vInst_1a + q_vInst_1b) / q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fnat", "(" + q_vInst_1a.ToString() + " + " + q_vInst_1b.ToString() + ") / " + q_vInst.ToString() , result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns the fraction of the four-flow total that is nat_pre; the flows 20, 10, 50 and 20
        /// give 10 / 100 = 0.1.
        /// </summary>
        public static double f_pre_nat(double q_ve_sys_nat_e, double q_ve_sys_nat_pre, double q_ve_sys_mech_e, double q_ve_sys_mech_pre, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;sys;nat;e + qve;sys;nat;pre + qve;sys;mech;e + qve;sys;mech;pre mag niet 0 zijn.");
            }

            result = q_ve_sys_nat_pre / (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fpre;nat", q_ve_sys_nat_pre.ToString() + " / (" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + " + " + q_ve_sys_mech_e.ToString() + " + " + q_ve_sys_mech_pre.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Installed-flow form of the fraction: 1b / q_vInst, for example 10 / 90 ≈ 0.111.
        /// </summary>
        public static double f_pre_nat(double q_vInst_1b, double q_vInst, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            result = (q_vInst_1b) / q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fpre;nat", q_vInst_1b.ToString() + " / " + q_vInst.ToString(), result.ToString()));

            }

            return result;
        }


        /// <summary>
        /// Returns mech_pre over the four-flow total; the flows 20, 10, 50 and 20 give 20 / 100 =
        /// 0.2.
        /// </summary>
        public static double f_pre_mech(double q_ve_sys_nat_e, double q_ve_sys_nat_pre, double q_ve_sys_mech_e, double q_ve_sys_mech_pre, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;sys;nat;e + qve;sys;nat;pre + qve;sys;mech;e + qve;sys;mech;pre mag niet 0 zijn.");
            }

            result = q_ve_sys_mech_pre / (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fpre;mech", q_ve_sys_mech_pre.ToString() + " / (" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + " + " + q_ve_sys_mech_e.ToString() + " + " + q_ve_sys_mech_pre.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// For VentilatiesysteemEnum.Ander with Versie 1 or above, the ratio 1d / q_vInst is
        /// multiplied by 0.84. Every other system, and Ander with a lower Versie, gets the plain
        /// ratio. Example: 1d 30 and q_vInst 90 give 0.333, or 0.28 in the scaled case.
        /// </summary>
        public static double f_pre_mech(VentilatiesysteemEnum Systeem, double q_vInst_1d, double q_vInst, int Versie, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            if (Systeem == VentilatiesysteemEnum.Ander && Versie >=1)
            {
                result = 0.84 * (q_vInst_1d / q_vInst);
         
            }
            else
            {
                result = q_vInst_1d / q_vInst;
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fpre;mech", q_vInst_1d.ToString() + " / " + q_vInst.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Divides the recirculated flow by the four-flow total, which does not itself include the
        /// recirculated flow. A recirculated flow of 10 with a total of 100 gives 0.1.
        /// </summary>
        public static double f_recirc(double q_ve_sys_mech_recirc, double q_ve_sys_nat_e, double q_ve_sys_nat_pre, double q_ve_sys_mech_e, double q_ve_sys_mech_pre, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;sys;nat;e + qve;sys;nat;pre + qve;sys;mech;e + qve;sys;mech;pre mag niet 0 zijn.");
            }


            result = q_ve_sys_mech_recirc / (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre); ;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 frecirc", q_ve_sys_mech_recirc.ToString() + " / (" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + " + " + q_ve_sys_mech_e.ToString() + " + " + q_ve_sys_mech_pre.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns 1e / q_vInst. Note that 1e is not one of the four parts that q_vInst(...) sums.
        /// </summary>
        public static double f_recirc(double q_vInst_1e, double q_vInst, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            result = q_vInst_1e / q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 frecirc", q_vInst_1e.ToString() + " / " + q_vInst.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Divides mechanical flow minus the recirculated part by the total: (mech_e + (mech_pre -
        /// recirc)) / total. mech_e 50, mech_pre 20 and recirc 10 over a total of 100 give 60 / 100
        /// = 0.6.
        /// </summary>
        public static double f_hum(double q_ve_sys_mech_recirc, double q_ve_sys_nat_e, double q_ve_sys_nat_pre, double q_ve_sys_mech_e, double q_ve_sys_mech_pre, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;sys;nat;e + qve;sys;nat;pre + qve;sys;mech;e + qve;sys;mech;pre mag niet 0 zijn.");
            }


            result = (q_ve_sys_mech_e + (q_ve_sys_mech_pre - q_ve_sys_mech_recirc)) / (q_ve_sys_nat_e + q_ve_sys_nat_pre + q_ve_sys_mech_e + q_ve_sys_mech_pre); ;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fhum", "(" + q_ve_sys_mech_e.ToString() + " + (" + q_ve_sys_mech_pre.ToString() + " - "+q_ve_sys_mech_recirc.ToString() + ")) / (" + q_ve_sys_nat_e.ToString() + " + " + q_ve_sys_nat_pre.ToString() + " + " + q_ve_sys_mech_e.ToString() + " + " + q_ve_sys_mech_pre.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns (1c + (1d - 1e)) / q_vInst; 1c 30, 1d 20 and 1e 5 over 90 give 45 / 90 = 0.5.
        /// </summary>
        public static double f_hum(double q_vInst_1c, double q_vInst_1d, double q_vInst_1e, double q_vInst, RegelgevingTrace trace)
        {
            double result = 0;

            if (q_vInst <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            result = (q_vInst_1c + (q_vInst_1d - q_vInst_1e)) / q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1 fhum", q_vInst_1c.ToString() + " + (" + q_vInst_1d.ToString() + " - " + q_vInst_1e.ToString() + ") / " + q_vInst.ToString() , result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns the pre share of total infiltration; 5 and 15 give 5 / 20 = 0.25. The guard
        /// checks exactly the divisor.
        /// </summary>
        public static double f_pre_inf_q(double q_ve_inf_pre, double q_ve_inf_e, RegelgevingTrace trace)
        {
            double result = 0;


            if (q_ve_inf_e + q_ve_inf_pre <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;inf;e + qve;inf;pre mag niet 0 zijn.");
            }

            result = q_ve_inf_pre / (q_ve_inf_e + q_ve_inf_pre);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1.3 fpre;inf", q_ve_inf_pre.ToString() + " / (" + q_ve_inf_e.ToString() + " + " + q_ve_inf_pre.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Divides the two areas as A_ss / A_ls_e; nothing clamps the result, so A_ss above A_ls_e
        /// gives a value over 1.
        /// </summary>
        public static double f_pre_inf(double A_ss, double A_ls_e, RegelgevingTrace trace)
        {
            double result = 0;


            if (A_ls_e <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Als;e mag niet 0 zijn.");
            }

            result = A_ss / A_ls_e;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("5.9.1.3 fpre;inf", A_ss.ToString() + " / " + A_ls_e.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Computes (T_int_set - T_supl) / (T_int_set - T_e). The result is 1 when the supply
        /// equals the outside temperature and 0 when it equals the setpoint. Example: 20, 14 and 5
        /// give 6 / 15 = 0.4.
        /// </summary>
        public static double b_ve(double T_int_set, double T_supl, double T_e, RegelgevingTrace trace)
        {
            double result = 0;


            // Any non-positive difference throws, so both equal temperatures and an outside
            // temperature above the setpoint are rejected.
            if ((T_int_set - T_e) <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Tint;set - Te mag niet 0 zijn.");
            }

            result = (T_int_set - T_supl) / (T_int_set - T_e);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.2.1 bve", "(" + T_int_set.ToString() + " - " + T_supl.ToString() + ") / (" + T_int_set.ToString() + " - " + T_e.ToString() + ")", result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Computes the flow-weighted mean of b_ve: sum(q_vInst[i] / q_vInst_tot * b_ve[i]). Flows
        /// 60 and 40 with a total of 100 and factors 0.4 and 1.0 give 0.24 + 0.4 = 0.64.
        /// q_vInst_tot is taken as given, so the weights add to 1 only if it equals the list sum.
        /// </summary>
        public static double b_ve_tot(List<double> q_vInst, double q_vInst_tot, List<double> b_ve, RegelgevingTrace trace)
        {
            double result = 0;
            double expression = 0;


            // The total is checked before the list lengths, so a zero total throws the
            // divide-by-zero exception even when the lists also differ in length.
            if (q_vInst_tot <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst mag niet 0 zijn.");
            }

            if (q_vInst.Count != b_ve.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < q_vInst.Count; i++)
            {
                expression = expression + (q_vInst[i] / q_vInst_tot) * b_ve[i];
            }

            result = expression;

            if (trace != null)
            {
                string expression1 = string.Empty;

                for (int i = 0; i < q_vInst.Count; i++)
                {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + q_vInst[i].ToString() + " / " + q_vInst_tot.ToString() + " * " + b_ve[i].ToString();
                }

                trace.Items.Add(new RegelgevingTraceItem("6.2.2 bve", expression1, result.ToString()));

            }

            return result;
        }
              
        /// <summary>
        /// Returns f_nat * f_pre_nat * q_ve_sys + f_pre_inf * q_ve_inf. The values 0.3, 0.333, 100,
        /// 0.25 and 20 give about 10 + 5 = 15.
        /// </summary>
        public static double q_ve_ss(double f_nat, double f_pre_nat, double q_ve_sys, double f_pre_inf, double q_ve_inf, RegelgevingTrace trace)
        {
            double result;

            result = f_nat * f_pre_nat * q_ve_sys + f_pre_inf * q_ve_inf;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.1.1 qve;ss", f_nat.ToString() +" x "+f_pre_nat.ToString()+" x "+q_ve_sys.ToString()+" + "+f_pre_inf.ToString()+ " x "+q_ve_inf.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns (1 - f_recirc) * f_pre_mech * q_ve_sys; f_recirc 0.1, f_pre_mech 0.2 and
        /// q_ve_sys 100 give 18.
        /// </summary>
        public static double q_ve_AHU(double f_recirc, double f_pre_mech, double q_ve_sys, RegelgevingTrace trace)
        {
            double result;

            result = (1 - f_recirc) * f_pre_mech * q_ve_sys;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.2 qve;AHU", "(1 - "+ f_recirc.ToString() + ") x " + f_pre_mech.ToString() + " x " + q_ve_sys.ToString() , result.ToString()));

            }


            return result;
        }

        /// <summary>
        /// Returns f_hum times the system flow; for example, 0.6 * 100 = 60.
        /// </summary>
        public static double q_ve_hum(double f_hum, double q_ve_sys, RegelgevingTrace trace)
        {
            double result;

            result = f_hum * q_ve_sys;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.2 qve;hum", f_hum.ToString() + " x " + q_ve_sys.ToString(), result.ToString()));

            }


            return result;
        }

        /// <summary>
        /// Returns one minus the product of the three factors, so any factor of 0 gives 1. Example:
        /// 0.9 * 0.85 * 1 = 0.765, giving a result of 0.235.
        /// </summary>
        public static double b_ve_mech_HRU(double f_rend, double n_HRU, double n_bypass, RegelgevingTrace trace)
        {
            double result;

            result = 1 - f_rend * n_HRU * n_bypass;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.2.2 bve;mech;HRU", "1 - "+f_rend.ToString()+ " x "+n_HRU.ToString()+" x "+n_bypass.ToString() , result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Returns 1 - T_bypass * f_bypass; 0.2 and 0.5 give 0.9. This has the same form as the
        /// n_bypass parameter of b_ve_mech_HRU.
        /// </summary>
        public static double n_bypass(double T_bypass, double f_bypass, RegelgevingTrace trace)
        {
            double result;

            result = 1 - T_bypass * f_bypass;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.2.2 nbypass", "1 - " + T_bypass.ToString() + " x " + f_bypass.ToString(), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Subtracts three deductions from 1.00; 0.02, 0.01 and 0.075 give 0.895. Nothing stops the
        /// result from dropping below 0 when the deductions are large.
        /// </summary>
        public static double f_rend(double f_rend_iso, double f_rend_onb, double f_rend_cond, RegelgevingTrace trace)
        {
            double result;

            result = 1.00 - f_rend_iso - f_rend_onb - f_rend_cond;

            if (trace != null)
            {
                // The trace uses fixed three-decimal formatting through string.Format rather than
                // the default ToString, and that format still follows the current culture.
                trace.Items.Add(new RegelgevingTraceItem("6.3.2.2 f;rend",string.Format("1 - {0:f3} - {1:f3} - {2:f3}",f_rend_iso,f_rend_onb,f_rend_cond), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Picks one of three cases. With d and l both positive, the deduction is 0.01 / (0.25 + d
        /// / l) * L_bu; with only l positive, it is 0.02 * L_bu; otherwise it is 0.04 * L_bu. The l
        /// &gt; 0 test keeps d / l from dividing by zero. Example: d 0.1, l 0.4 and L_bu 2 give
        /// 0.01 / 0.5 * 2 = 0.04.
        /// </summary>
        public static double f_rend_iso(double d, double l, double L_bu, RegelgevingTrace trace)
        {
            double result = 0;

            if (d > 0 && l > 0)
            {
                result = 0.01 / (0.25 + (d / l)) * L_bu;
            }
            else if (l > 0)
            {
                result = 0.02 * L_bu;
            }
            else
            {
                // This branch is reached whenever l is not positive, including when d is positive.
                result = 0.04 * L_bu;
            }


            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("6.3.2.2 f;rend;iso", string.Format("(0.01 / (0.25 + {0:f2} / {1:f2})) * {2:f2}",d,l,L_bu), result.ToString()));

            }

            return result;
        }

        /// <summary>
        /// Looks up a step value from rendement, testing thresholds from the highest down. A value
        /// of 0.95 or more gives 0.10, 0.90 up to 0.95 gives 0.075, and 0.85 up to 0.90 gives 0.05.
        /// Anything lower, including NaN, keeps the initial 0.025. No trace item is written, even
        /// when trace is given.
        /// </summary>
        public static double f_rend_cond(double rendement, RegelgevingTrace trace)
        {
            double result = 0.025;

            // The order matters: testing 0.85 first would also catch 0.97 and return the wrong
            // band.
            if (rendement >= 0.95)
            {
                result = 0.10;
            }
            else if (rendement >= 0.90)
            {
                result = 0.075;
            }
            else if (rendement >= 0.85)
            {
                result = 0.05;
            }

            return result;
        }

        /// <summary>
        /// Multiplies P_eff * f_t_Peff * t. For Versie 1 and above, the passed f_t_Peff is
        /// overridden with 1, so only lower Versie values use it. Example: P_eff 30, f_t_Peff 0.7
        /// and t 1000 give 21000 for Versie 0 and 30000 for Versie 1.
        /// </summary>
        public static double E_V_el(double P_eff, double f_t_Peff, double t, int Versie, RegelgevingTrace trace)

        {
            double result;

            if (Versie >= 1)
            {
                // Assigning the parameter changes only the local value, and the trace below then
                // prints 1.
                f_t_Peff = 1;
            }

            result = P_eff * f_t_Peff * t;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.1 ",P_eff.ToString()+" x ("+f_t_Peff.ToString()+" x "+t.ToString()+")",result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Sums f_Peff[i] * P_nom_el[i] and scales the result by the load ratio q_ve_mech /
        /// q_ve_mech_max. Example: 0.5 * 40 + 1 * 20 = 40, at 50 / 100 load, gives 20.
        /// </summary>
        public static double P_eff(double q_ve_mech,double q_ve_mech_max,List<double> f_Peff, List<double> P_nom_el, RegelgevingTrace trace)
        {
            double result;
            double expression=0;

            if (f_Peff.Count != P_nom_el.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < f_Peff.Count; i++)
            {
                expression = expression + f_Peff[i] * P_nom_el[i];
            }

            // This check runs after the sum, so a list-length mismatch is reported first when both
            // problems occur.
            if (q_ve_mech_max <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qve;mech;max mag niet 0 zijn.");
            }

            result = (q_ve_mech/q_ve_mech_max) * expression;

            if (trace != null)
            {

                string expression1 = string.Empty;

                for (int i = 0; i < f_Peff.Count; i++)
                {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + f_Peff[i].ToString() + " * "+P_nom_el[i].ToString();
                }
                trace.Items.Add(new RegelgevingTraceItem("7.2 Peff","("+q_ve_mech.ToString()+ " / "+q_ve_mech_max.ToString() + ") x "+expression1,result.ToString()));
            }

            return result;

        }

        /// <summary>
        /// Multiplies f_reg by the sum of q_v[i] * f_T[i] / q_vInst_1d. Dividing each term equals
        /// dividing the sum once. Example: f_reg 1.1, q_v 30 and 20, f_T 1 and 0.5, and q_vInst_1d
        /// 40 give 1.1 * (0.75 + 0.25) = 1.1.
        /// </summary>
        public static double f_P_eff(double f_reg, List<double> q_v, List<double> f_T, double q_vInst_1d, RegelgevingTrace trace)
        {
            double result;

            double expression = 0;


            if (q_v.Count != f_T.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            if (q_vInst_1d <= 0)
            {
                throw new RegelgevingDelenDoorNulException("qvInst;1d mag niet 0 zijn.");
            }

            for (int i = 0; i < q_v.Count; i++)
            {
                expression = expression + (q_v[i] * f_T[i]) / q_vInst_1d;
            }

            result = f_reg * expression;

            if (trace != null)
            {
                string expression1 = string.Empty;

                    
                for (int i = 0; i < q_v.Count; i++)
                {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + "(" + q_v[i].ToString()+" x "+f_T[i].ToString()+") / " + q_vInst_1d.ToString() ;
                }

                trace.Items.Add(new RegelgevingTraceItem("7.2 fP;eff", f_reg.ToString()+" x ("+expression1+")", result.ToString()));
            }

            return result;

        }
        
        /// <summary>
        /// Uses the same area-weighted form as f_T_zone: sum(A_g_functie[i] * f_P_eff_functie[i]) /
        /// A_g_zone. Areas 60 and 40 with 1.0 and 0.5 over 100 give 0.8.
        /// </summary>
        public static double f_P_eff(List<double> A_g_functie, List<double> f_P_eff_functie, double A_g_zone, RegelgevingTrace trace)
        {
            double result;
            double expression=0;


            if (A_g_functie.Count != f_P_eff_functie.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }
            
            for (int i = 0; i < A_g_functie.Count; i++)
            {
                expression = expression + A_g_functie[i] * f_P_eff_functie[i];
            }

            if (A_g_zone <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Ag;zone mag niet 0 zijn.");
            }

            result = expression / A_g_zone;

            if (trace != null)
            {
                string expression1 = string.Empty;
                
                    for (int i = 0; i < A_g_functie.Count; i++)
                    {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + A_g_functie[i].ToString()+" x "+ f_P_eff_functie[i].ToString() ;

                }
                trace.Items.Add(new RegelgevingTraceItem("7.2 fP;eff", expression1 + " / " + A_g_zone.ToString(), result.ToString()));

            }

            return result;

        }

        /// <summary>
        /// Adds the supply, exhaust and recirculated flows; for example, 100 + 100 + 20 = 220.
        /// </summary>
        public static double q_ve_mech(double q_ve_mech_toe, double q_ve_mech_afv, double q_ve_mech_recirc, RegelgevingTrace trace)
        {
            double result;

            result = q_ve_mech_toe + q_ve_mech_afv +q_ve_mech_recirc;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.2 qve;mech",q_ve_mech_toe.ToString()+" + "+q_ve_mech_afv.ToString()+" + "+q_ve_mech_recirc.ToString(), result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Returns the non-recirculated part of the adjusted flow: (1 - f_recirc) * (f_terugregel *
        /// q_ve_sys + q_ve_verbr). f_recirc 0.1, f_terugregel 0.8, q_ve_sys 100 and q_ve_verbr 20
        /// give 0.9 * 100 = 90.
        /// </summary>
        public static double q_ve_mech(double f_recirc, double f_terugregel, double q_ve_sys, double q_ve_verbr, RegelgevingTrace trace)
        {
            double result;

            result = (1 - f_recirc) * (f_terugregel * q_ve_sys + q_ve_verbr);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.2 qve;mech", "(1 - "+ f_recirc.ToString() + ") x ("+ f_terugregel.ToString() + " x "+ q_ve_sys.ToString() + " + "+ q_ve_verbr.ToString() +")", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// This is the complement of the q_ve_mech overload above: for the same inputs, the two
        /// results add up to f_terugregel * q_ve_sys + q_ve_verbr. The earlier example gives the
        /// remaining 10.
        /// </summary>
        public static double q_ve_mech_recirc(double f_recirc, double f_terugregel, double q_ve_sys, double q_ve_verbr, RegelgevingTrace trace)
        {
            double result;

            result = f_recirc * (f_terugregel * q_ve_sys + q_ve_verbr);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.2 qve;mech;recirc", f_recirc.ToString() + " x (" + f_terugregel.ToString() + " x " + q_ve_sys.ToString() + " + " + q_ve_verbr.ToString() + ")", result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Computes f_SFP * (q_ve_mech_max / f_T_P_eff); f_SFP 0.2, a maximum of 200 and f_T_P_eff
        /// 0.8 give 0.2 * 250 = 50.
        /// </summary>
        public static double P_nom_el(double f_SFP, double q_ve_mech_max, double f_T_P_eff, RegelgevingTrace trace)
        {
            double result;

            if (f_T_P_eff <= 0)
            {
                throw new RegelgevingDelenDoorNulException("fT;Peff mag niet 0 zijn.");
            }

            result = f_SFP * (q_ve_mech_max / f_T_P_eff);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.3 Pnom;el", f_SFP.ToString()+" x ("+q_ve_mech_max.ToString()+ " / "+f_T_P_eff.ToString() +")", result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Drops the f_T_P_eff division, so it equals the overload above with f_T_P_eff set to 1;
        /// for example, 0.2 * 200 = 40.
        /// </summary>
        public static double P_nom_el(double f_SFP, double q_ve_mech_max, RegelgevingTrace trace)
        {
            double result;

            result = f_SFP * q_ve_mech_max;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.2.3 Pnom;el", f_SFP.ToString() + " x " + q_ve_mech_max.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Returns the factor times the installed flow; for example, 1.2 * 150 = 180. f_SEFP(...)
        /// returns a factor of the same name.
        /// </summary>
        public static double P_eff_for(double f_SEFP, double q_vInst, RegelgevingTrace trace)
        {
            double result;

            result = f_SEFP * q_vInst;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.1.2 Peff;for", f_SEFP.ToString() + " x " + q_vInst.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Multiplies four factors: f_SFP * f_systype * q_ve_sys * c; for example, 0.3 * 1 * 100 *
        /// 1.5 = 45.
        /// </summary>
        public static double P_eff_for(double f_SFP, double f_systype, double q_ve_sys, double c, RegelgevingTrace trace)
        {
            double result;

            result = f_SFP * f_systype * q_ve_sys * c;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.1.2 Peff;for", f_SFP.ToString() + " x " + q_ve_sys.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Picks a factor from the system type and two flags, starting from 3. Onbekend without
        /// circulation gives 0, and NatuurlijkeToevoerMechanischeAfvoer without circulation gives
        /// 1.2. The two mechanical-supply types give 2 only when both flags are false. Every other
        /// combination keeps 3, including Onbekend with circulation. KoelingInblaaslucht is
        /// consulted only for the mechanical-supply types.
        /// </summary>
        public static double f_SEFP(VentilatiesysteemEnum Systeem, bool CirculatieRuimteniveau, bool KoelingInblaaslucht, RegelgevingTrace trace)
        {
            double result = 3;

            if (Systeem == VentilatiesysteemEnum.Onbekend && CirculatieRuimteniveau == false)
            {
                result = 0;
            }
            else if (Systeem == VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer && CirculatieRuimteniveau == false)
            {
                result = 1.2;
            }
            else if (Systeem == VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer || Systeem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer)
            {
                if (CirculatieRuimteniveau == false && KoelingInblaaslucht == false)
                {
                    result = 2;
                }
            }

            if (trace != null)
            {
                // Only the system is written to the trace text; the two flags do not appear.
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.1.2 f_SEFP", Systeem.ToStringNL(), result.ToString()));
            }


            return result;
        }
        /// <summary>
        /// Splits P_eff_werk over zones in proportion to each zone's P_eff_for; for example, 500 *
        /// 120 / 300 = 200. If the zones' P_eff_for values add up to P_eff_for_tot, the parts add
        /// back up to P_eff_werk.
        /// </summary>
        public static double P_eff_zone(double P_eff_werk, double P_eff_for_zone, double P_eff_for_tot, RegelgevingTrace trace)
        {
            double result;

            if (P_eff_for_tot <= 0)
            {
                throw new RegelgevingDelenDoorNulException("Peff;for;tot mag niet 0 zijn.");
            }

            result = P_eff_werk * P_eff_for_zone / P_eff_for_tot;

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.2.1 Peff;zone", "(" + P_eff_werk.ToString() + " x " + P_eff_for_zone.ToString() + ") / "+P_eff_for_tot.ToString(), result.ToString()));
            }


            return result;
        }

        /// <summary>
        /// Sums P_nom[i] * f_regfan[i]. Versie below 1 multiplies the sum by 0.8, while Versie 1
        /// and above keeps it as is. Example: 100 * 0.6 + 50 * 0.4 = 80, or 64 with the 0.8 factor.
        /// </summary>
        public static double P_eff_werk(List<double> P_nom, List<double> f_regfan, int Versie, RegelgevingTrace trace)
        {
            double result;
            double expression=0;

            if (P_nom.Count != f_regfan.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < P_nom.Count; i++)
            {
                expression = expression + P_nom[i] * f_regfan[i];
            }


            result = expression;

            if (Versie < 1)
            {
                result = 0.8 * expression;
            }

            if (trace != null)
            {
                string expression1 = string.Empty;


                for (int i = 0; i < P_nom.Count; i++)
                {
                    if (expression1 != string.Empty)
                    {
                        expression1 = expression1 + " + ";
                    }
                    expression1 = expression1 + P_nom[i].ToString()+ " * "+ f_regfan[i].ToString();

                }

                // The trace label and text also switch on Versie, matching the branch used for the
                // result.
                if (Versie < 1)
                {
                    trace.Items.Add(new RegelgevingTraceItem("7.2 Peff", "0,8 x (" + expression1 + ")", result.ToString()));
                }
                else
                {
                    trace.Items.Add(new RegelgevingTraceItem("7.3 Peff",  expression1, result.ToString()));
                }
            }

            return result;
        }

        /// <summary>
        /// Divides P_as by n_elm, then multiplies by 0.8 for Versie 1 and above, which is the
        /// opposite Versie test to P_eff_werk. Example: 80 / 0.8 = 100, which becomes 80 for Versie
        /// 1.
        /// </summary>
        public static double P_nom_elm(double P_as, double n_elm, int Versie,  RegelgevingTrace trace)
        {
            double result=0;

            if (n_elm <= 0)
            {
                throw new RegelgevingDelenDoorNulException("n;elm mag niet 0 zijn.");
            }

            result = P_as / n_elm;

            if (Versie >= 1)
            {
                result = 0.8 * result;
            }

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.2.3 Pnom;el",P_as.ToString()+" / "+n_elm.ToString(),result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Computes P_as / (U_elm * I * e). The guard tests only the product, so two negative
        /// factors that give a positive product pass. Example: 460 / (230 * 2.5 * 1) = 0.8.
        /// </summary>
        public static double n_elm(double P_as, double U_elm, double I, double e, RegelgevingTrace trace)
        {
            double result = 0;

            if (U_elm * I * e <= 0)
            {
                throw new RegelgevingDelenDoorNulException("U;elm en/of I en/of e mag niet 0 zijn.");
            }

            result = P_as / (U_elm * I * e);

            if (trace != null)
            {
                trace.Items.Add(new RegelgevingTraceItem("7.3.3.2.4 n;elm",P_as.ToString()+" / ("+U_elm.ToString()+ " * "+I.ToString()+" * "+e.ToString()+")",result.ToString()));
            }

            return result;
        }

        /// <summary>
        /// Sums f_q squared times t_d over paired entries. f_q 1.0 and 0.5 with t_d 0.3 and 0.7
        /// give 0.3 + 0.175 = 0.475. Because of the square, an f_q of 0.5 counts a quarter as much
        /// as 1.0, and a negative f_q counts the same as a positive one. Empty lists give 0.
        /// </summary>
        public static double f_regfan(List<double> f_q, List<double> t_d, RegelgevingTrace trace)
        {
            double result=0;

            if (f_q.Count != t_d.Count)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ARRAY_NIET_EVEN_GROOT);
            }

            for (int i = 0; i < f_q.Count; i++)
            {
                result = result + Math.Pow(f_q[i], 2) * t_d[i];
            }

            if (trace != null)
            {
                string expression = string.Empty;


                for (int i = 0; i < f_q.Count; i++)
                {

                    if (expression != string.Empty)
                    {
                        expression = expression + " + ";
                    }

                    // {0:f1} rounds f_q to one decimal in the trace while the result uses the full
                    // value, so the printed terms may not reproduce the result exactly.
                    expression = expression + string.Format("({0:f1}² x {1:f2})", f_q[i], t_d[i]);
                }

                trace.Items.Add(new RegelgevingTraceItem("7.3.2.4 f;regfan", expression, result.ToString()));

            }

            return result;
        }
      

    }
}
