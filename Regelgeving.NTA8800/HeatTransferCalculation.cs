/*
 * Computes the heat transfer of one calculation zone in stages, and every stage reads and writes
 * the zone object in place. CalculateHeatTransferCoefficients turns the Rc values of floors,
 * facades and roofs into U values. CalculateHeatTransferExclGroundFloor gathers the outside-air,
 * unheated-space and conduit losses into Transmission.H_tr and, on the simplified path, sets
 * Delta_U_for. CalculateHeatTransferGroundFloor adds monthly ground losses to H_gr and to the
 * adjusted annual ground coefficients, then forms H_trans from H_tr. CalculateTotalHeatTransfer
 * derives the reduction factors, calculation temperatures and monthly Q_tr for heating and
 * cooling. Each stage reads what the earlier ones stored, so it sees current inputs only when the
 * stages run in that order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Regelgeving.CommonData;
using Regelgeving.NEN1068;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Wraps one calculation zone and two switches that choose between formula families; the
    /// results are stored on the zone's Heating, Cooling, Transmission and part objects rather than
    /// returned.
    /// </summary>
    public class HeatTransferCalculation
    {
        private CalculationZone mZone;
        /// <summary>
        /// Starts from an empty zone with both switches off, so the monthly step uses the
        /// FormulasEnergyNeeds branch and the zone's own heating set-points.
        /// </summary>
        public HeatTransferCalculation()
        {
            this.mZone = new CalculationZone();
            this.UseFormulasMWA = false;
            this.UseAdjustedInternalTemperatureFloor = false;
        }
        /// <summary>
        /// Keeps a reference to the given zone itself, so every result is written into the caller's
        /// object.
        /// </summary>
        public HeatTransferCalculation(Regelgeving.NTA8800Data.CalculationZone _Zone, bool _UseMWA, bool _UseAlternative_T_i_fl)
        {
            this.mZone = _Zone;
            this.UseFormulasMWA = _UseMWA;
            this.UseAdjustedInternalTemperatureFloor = _UseAlternative_T_i_fl;
        }
        public Regelgeving.NTA8800Data.CalculationZone Zone
        {
            get { return this.mZone; }
            set { this.mZone = value; }
        }
        /// <summary>
        /// When true, the ground step and the monthly Q_tr use the FormulasMWA variants, which work
        /// with per-month internal and ground temperatures instead of the annual mean outside
        /// temperature.
        /// </summary>
        public bool UseFormulasMWA
        {
            get;
            set;
        }
        /// <summary>
        /// Has an effect only when UseFormulasMWA is also true: the heating Q_tr then receives an
        /// internal temperature derived from the ventilation heating set-point Theta_int_set_stc.
        /// </summary>
        public bool UseAdjustedInternalTemperatureFloor
        {
            get;
            set;
        }

        /// <summary>
        /// Bepalen van de totale warmteverliescoëfficient.
        /// </summary>
        public void CalculateTotalHeatTransfer()
        {
            // The annual mean outside temperature is fetched once; only the non-MWA Q_tr formulas
            // use it.
            double Theta_e_avg_an = Table17_1.Theta_e_avg_an();
            double t_red_day = this.Zone.Heating.t_red_day;
            double t_red_wknd = this.Zone.Heating.t_red_wknd;
            // The cooling weekend factor is taken from the cooling weekend reduction hours.
            double t_red_c_wknd = this.Zone.Cooling.t_red_wknd;

            // The reduction factors are stored on the zone before the month loop because
            // Calculate_a_H_red reads Heating.f_red_day and Heating.f_red_wknd from the zone, not
            // from locals.
            this.Zone.Heating.f_red_day = FormulasEnergyNeeds.f_H_red_day_zi(t_red_day, t_red_wknd);
            this.Zone.Heating.f_red_wknd = FormulasEnergyNeeds.f_HC_red_wknd_zi(t_red_wknd);
            this.Zone.Cooling.f_red_wknd = FormulasEnergyNeeds.f_HC_red_wknd_zi(t_red_c_wknd);

            // The effective internal mass comes first and C_m_int_eff second; the month loop needs
            // C_m_int_eff for the time constant inside Calculate_a_H_red.
            this.Zone.D_m_int_eff = Table7_10.D_m_int_eff_zi(this.Zone.ConstructionMass, this.Zone.LoweredCeiling);
            this.Zone.C_m_int_eff = FormulasEnergyNeeds.C_m_int_eff_zi(this.Zone.D_m_int_eff, this.Zone.A_g);

            // Months are indexed 0 to 11 here, so every monthly array on the zone must hold at
            // least 12 entries.
            for (int Mi = 0; Mi < 12; Mi++)
            {
                double t_mi = Table17_1.t_mi(Mi);
                double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(Mi);
                double Theta_H_int_set_mi = this.Zone.Heating.Theta_int_set[Mi];

                // The heating reduction factor depends on this month's set-point, outside
                // temperature, gains and ventilation, all worked out in Calculate_a_H_red.
                this.Zone.Heating.a_red[Mi] = this.Calculate_a_H_red(Mi, Theta_H_int_set_mi);
                // Cooling uses only the weekend factor, with 0.3 passed as the second argument.
                this.Zone.Cooling.a_red[Mi] = FormulasEnergyNeeds.a_C_red_zi_mi(this.Zone.Cooling.f_red_wknd, 0.3);

                // The heating calculation temperature combines the month's reduction factor, the
                // set-point and the monthly mean outside temperature.
                this.Zone.Heating.Theta_int_calc[Mi] = FormulasEnergyNeeds.T_int_calc_H_zi_mi(this.Zone.Heating.a_red[Mi], this.Zone.Heating.Theta_int_set[Mi], Theta_e_avg_mi);
                // Cooling takes its set-point unchanged as calculation temperature.
                this.Zone.Cooling.Theta_int_calc[Mi] = this.Zone.Cooling.Theta_int_set[Mi];

                if (UseFormulasMWA)
                {
                    // These locals become the fifth argument of the MWA Q_tr formula, where the
                    // other branch passes the annual mean outside temperature.
                    double Theta_int_calc = this.Zone.Heating.Theta_int_calc[Mi]; // [°C]
                    double Theta_int_calc_c = this.Zone.Cooling.Theta_int_calc[Mi]; // [°C]

                    if (this.UseAdjustedInternalTemperatureFloor)
                    {
                        // The reduction is recomputed with the ventilation set-point; only the
                        // local Theta_int_calc changes, and the stored Heating.Theta_int_calc
                        // keeps the value from the zone set-point.
                        double a_red_stc = this.Calculate_a_H_red(Mi, this.Zone.Ventilation.Heating.Theta_int_set_stc);
                        Theta_int_calc = FormulasEnergyNeeds.T_int_calc_H_zi_mi(a_red_stc, this.Zone.Ventilation.Heating.Theta_int_set_stc, Theta_e_avg_mi);
                    }

                    // The second argument is the stored heating calculation temperature; the fifth
                    // is the local one, which differs from it only when the adjusted floor
                    // temperature is used.
                    this.Zone.Heating.Q_tr[Mi] = FormulasMWA.Q_tr_zi_mi(
                        this.Zone.Transmission.H_tr,
                        this.Zone.Heating.Theta_int_calc[Mi],
                        Theta_e_avg_mi,
                        this.Zone.Transmission.H_gr[Mi],
                        Theta_int_calc,
                        t_mi
                    );

                    // Cooling passes its calculation temperature in both positions, since no
                    // adjustment applies to it.
                    this.Zone.Cooling.Q_tr[Mi] = FormulasMWA.Q_tr_zi_mi(
                        this.Zone.Transmission.H_tr,
                        this.Zone.Cooling.Theta_int_calc[Mi],
                        Theta_e_avg_mi,
                        this.Zone.Transmission.H_gr[Mi],
                        Theta_int_calc_c,
                        t_mi
                    );
                }
                else
                {
                    // Without MWA the ground-related part of Q_tr is referenced to the annual mean
                    // outside temperature, the same value for all twelve months.
                    this.Zone.Heating.Q_tr[Mi] = FormulasEnergyNeeds.Q_tr_zi_mi(
                        this.Zone.Transmission.H_tr,
                        this.Zone.Heating.Theta_int_calc[Mi],
                        Theta_e_avg_mi,
                        this.Zone.Transmission.H_gr[Mi],
                        Theta_e_avg_an,
                        t_mi
                    );

                    this.Zone.Cooling.Q_tr[Mi] = FormulasEnergyNeeds.Q_tr_zi_mi(
                        this.Zone.Transmission.H_tr,
                        this.Zone.Cooling.Theta_int_calc[Mi],
                        Theta_e_avg_mi,
                        this.Zone.Transmission.H_gr[Mi],
                        Theta_e_avg_an,
                        t_mi
                    );
                }
            }
        }

        /// <summary>
        /// Bepalen verwarmingsreductiecoefficienten voor dag en weekend 
        /// per maand, vervolgens het totale reductiecoefficient.
        /// </summary>
        /// <param name="mi"></param>
        /// <param name="Theta_H_int_set_mi"></param>
        /// <returns></returns>
        private double Calculate_a_H_red(int mi, double Theta_H_int_set_mi)
        {
            // Everything this method reads from the zone must already be set: C_m_int_eff, H_tr,
            // H_gr_an_adj, H_ve, Q_gn, H_gr and both reduction factors.
            double t_mi = Table17_1.t_mi(mi);
            double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);

            double Theta_e_avg_an = Table17_1.Theta_e_avg_an();
            double Theta_H_int_set_low_day = this.Zone.Heating.Theta_int_set_low_day;
            double Theta_H_int_set_low_wknd = this.Zone.Heating.Theta_int_set_low_wknd;

            // The time constant uses the annual adjusted ground coefficient H_gr_an_adj, which the
            // ground step accumulates, with the month's ventilation coefficient.
            double t_HC_zi_mi = FormulasEnergyNeeds.t_HC_zi_mi(this.Zone.C_m_int_eff, this.Zone.Transmission.H_tr, this.Zone.Heating.H_gr_an_adj, this.Zone.Heating.H_ve[mi]);
            // The floating temperature difference depends on the month's gains Q_gn, so those must
            // be calculated before this method runs.
            double dT_float_zi_mi = FormulasEnergyNeeds.dT_float_zi_mi(
                    Theta_H_int_set_mi, Theta_e_avg_mi, this.Zone.Heating.Q_gn[mi], this.Zone.Transmission.H_tr,
                    this.Zone.Heating.H_ve[mi], this.Zone.Transmission.H_gr[mi], Theta_e_avg_an, t_mi);

            //Calculate f_H_red_day_zi_mi
            double dT_set_H_low_y_zi_mi_day = FormulasEnergyNeeds.dT_set_H_low_y_zi_mi(Theta_H_int_set_low_day, Theta_e_avg_mi, Theta_H_int_set_mi);
            // The day and weekend branches run the same four-step chain; they differ only in the
            // low set-point, the reduction hours and the factor f_red_day or f_red_wknd.
            double f_H_red_low_y_zi_mi_day = FormulasEnergyNeeds.f_H_red_low_y_zi_mi(dT_set_H_low_y_zi_mi_day, dT_float_zi_mi, t_HC_zi_mi, this.Zone.Heating.t_red_day);
            double dT_H_red_mn_y_zi_mi_day = FormulasEnergyNeeds.dT_H_red_mn_y_zi_mi(this.Zone.Heating.t_red_day, f_H_red_low_y_zi_mi_day, dT_float_zi_mi, t_HC_zi_mi, dT_set_H_low_y_zi_mi_day);
            // The day result is weighted by the f_red_day stored in CalculateTotalHeatTransfer
            // before the loop.
            double a_H_red_y_zi_mi_day = FormulasEnergyNeeds.a_H_red_y_zi_mi(this.Zone.Heating.f_red_day, dT_H_red_mn_y_zi_mi_day);

            //Calculate f_H_red_wknd_zi_mi
            double dT_set_H_low_y_zi_mi_wknd = FormulasEnergyNeeds.dT_set_H_low_y_zi_mi(Theta_H_int_set_low_wknd, Theta_e_avg_mi, Theta_H_int_set_mi);
            double f_H_red_low_y_zi_mi_wknd = FormulasEnergyNeeds.f_H_red_low_y_zi_mi(dT_set_H_low_y_zi_mi_wknd, dT_float_zi_mi, t_HC_zi_mi, this.Zone.Heating.t_red_wknd);
            double dT_H_red_mn_y_zi_mi_wknd = FormulasEnergyNeeds.dT_H_red_mn_y_zi_mi(this.Zone.Heating.t_red_wknd, f_H_red_low_y_zi_mi_wknd, dT_float_zi_mi, t_HC_zi_mi, dT_set_H_low_y_zi_mi_wknd);
            // The weekend result uses the weekend reduction hours and f_red_wknd in the same way;
            // a_H_red_zi_mi then combines both results.
            double a_H_red_y_zi_mi_wknd = FormulasEnergyNeeds.a_H_red_y_zi_mi(this.Zone.Heating.f_red_wknd, dT_H_red_mn_y_zi_mi_wknd);

            //Calculate a_H_red_zi_mi
            return FormulasEnergyNeeds.a_H_red_zi_mi(a_H_red_y_zi_mi_day, a_H_red_y_zi_mi_wknd);
        }

        /// <summary>
        /// Bepalen warmteverlies aan buitenlucht (grondreducties)
        /// </summary>
        /// <param name="RealThermalBridges"></param>
        public void CalculateHeatTransferGroundFloor(bool RealThermalBridges)
        {
            // Both ground adjustments use the ventilation set-points, not the monthly zone
            // set-points.
            double Theta_H_int_set_stc = this.Zone.Ventilation.Heating.Theta_int_set_stc;
            double Theta_C_int_set_stc = this.Zone.Ventilation.Cooling.Theta_int_set_stc;
            double Theta_e_avg_an = Table17_1.Theta_e_avg_an();

            // Each floor adds its own share; a floor adjacent to any other type keeps H_p_g and
            // H_p_ge at 0 and still contributes its stationary part.
            foreach (NTA8800Floor F in this.Zone.Floors)
            {
                double H_p_g = 0d;
                double H_p_ge = 0d;
                // pL is the total perimeter length; a floor without perimeters gives 0.
                double pL = F.Perimeters.Sum(x => x.Length);
                // This call runs first because it also writes d_bf_eq, d_bw_eq, U_bw, d_f_eq, U_fl
                // and U_x onto the floor, and the branches below read those fields.
                double H_t_ig = this.CalculateStationaryHeatTransferGroundFloor(RealThermalBridges, F);

                if (F.AdjacentTo == BegrenzingTypeEnum.Grond)
                {
                    // A positive z_bw selects the forms that include the wall depth and wall
                    // equivalent thickness.
                    if (F.z_bw > 0)
                    {
                        H_p_g = FormulasHeatTransfer.H_pi(F.A, 2, F.d_bf_eq, 3, F.z_bw, pL, F.d_bw_eq);
                        H_p_ge = FormulasHeatTransfer.H_pe(F.Perimeters.Sum(x => x.Length), 2, F.z_bw, 3, F.d_bw_eq, F.d_f_eq);
                    }
                    else
                    {
                        H_p_g = FormulasHeatTransfer.H_pi(F.A, 2, F.d_f_eq, 3);
                        H_p_ge = FormulasHeatTransfer.H_pe(pL, 2, F.d_f_eq, 3);
                    }
                }
                else if (F.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
                {
                    // The crawl-space forms use the floor's U and the U_x set by the stationary
                    // step.
                    H_p_g = FormulasHeatTransfer.H_pi(F.A, F.U, 2, 3, F.U_x);
                    H_p_ge = FormulasHeatTransfer.H_pe(F.U, pL, 2, 3, F.d_bf_eq, F.U_x, F.A);
                }
                else if (F.AdjacentTo == BegrenzingTypeEnum.Onverwarmd)
                {
                    // Vkruip is the floor area times z plus h, e.g. A = 50, z = 0.5, h = 0.3 gives
                    // 40.
                    double Vkruip = F.A * (F.z + F.h);
                    H_p_g = FormulasHeatTransfer.H_pi(F.A, F.U, F.z, pL, 2, 3, F.h, F.U_bw, 0.3, Vkruip);
                    H_p_ge = FormulasHeatTransfer.H_pe(F.A, F.U, pL, 2, F.z, 3, F.d_bf_eq, F.h, F.U_bw, 0.3, Vkruip);
                }
                #region H_gr_an
                // mismall and mbig go unchanged into F_mi and the MWA temperature functions; mbig
                // is 0 only for a crawl space.
                int mismall = 0;
                int mbig = 1;
                if (F.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
                {
                    mbig = 0;
                }
                List<double> H_gr_gain = new List<double>();
                List<double> H_gr_loss = new List<double>();

                // The spread of the outside temperature is used for every month of every floor.
                double dT_gr = Table17_1.Theta_e_avg_spread();
                
                // Formulas receive month numbers 1 to 12 (i + 1), while the lists and zone arrays
                // are indexed 0 to 11.
                for (int i = 0; i < 12; i++)
                {
                    // F_mi combines the stationary coefficient with both periodic ones for this
                    // month.
                    H_gr_gain.Add(FormulasHeatTransfer.F_mi(H_t_ig, H_p_g, H_p_ge, Theta_H_int_set_stc, Theta_e_avg_an, 2, dT_gr, (i + 1), 1, mismall, mbig));

                    double H_g_an = 0d;
                    if (UseFormulasMWA)
                    {
                        double Theta_i_mi = FormulasMWA.Theta_i_mi(Theta_H_int_set_stc, 2, i + 1, 1, mismall);
                        double Theta_gr_mi = FormulasMWA.Theta_gr_mi(Theta_e_avg_an, dT_gr, (i + 1), 1, mbig);

                        // The MWA form relates the month's gain to the per-month internal and
                        // ground temperatures.
                        H_g_an = FormulasMWA.H_g_an_mi(H_gr_gain[i], Theta_i_mi, Theta_gr_mi);
                    }
                    else
                    {
                        // The other form relates it only to the ventilation heating set-point.
                        H_g_an = FormulasHeatTransfer.H_g_an_mi(H_gr_gain[i], Theta_H_int_set_stc);
                    }

                    // H_gr is added to, not assigned: it sums all floors, and nothing in this
                    // method resets it, so a second call adds the same amounts again.
                    this.Zone.Transmission.H_gr[i] += H_g_an;
                    // The twelve monthly values are kept to derive the annual adjusted
                    // coefficients below.
                    H_gr_loss.Add(H_g_an);
                }

                // Heating and cooling are adjusted from the same twelve values, each against its
                // own set-point; the flag is true only for cooling.
                this.Zone.Heating.H_gr_an_adj += FormulasHeatTransfer.H_g_adj(H_gr_loss, Theta_H_int_set_stc, false);
                this.Zone.Cooling.H_gr_an_adj += FormulasHeatTransfer.H_g_adj(H_gr_loss, Theta_C_int_set_stc, true);
                #endregion
            }
            // H_trans is formed after all floors are added, using the H_tr from the last
            // CalculateHeatTransferExclGroundFloor; e.g. H_tr = 120 and H_gr[0] = 30 give
            // H_trans[0] = 150.
            for (int i = 0; i < 12; i++)
            {
                this.Zone.Transmission.H_trans[i] = this.Zone.Transmission.H_tr + this.Zone.Transmission.H_gr[i];
            }
        }

        /// <summary>
        /// Returns the stationary ground coefficient of one floor and, as a side effect, stores the
        /// intermediate equivalent thicknesses and U values on that floor.
        /// </summary>
        private double CalculateStationaryHeatTransferGroundFloor(bool RealThermalBridges, NTA8800Floor Floor)
        {
            double H_t_ig = 0d;
            // With zero perimeter length B_f is not called and B_f_ stays 0.
            double length = Floor.Perimeters.Sum(x => x.Length);
            double B_f_ = 0;
            if (length > 0)
            {
                B_f_ = Formules2012.B_f(Floor.A, length, null); //Afb_5_19_B'
            }

            // These fixed surface resistances are used for the floor and wall equivalent
            // thicknesses, while the Grond branch uses the floor's own Rsi and Rse.
            double Rsi = 0.17;
            double Rse = 0.04;
            double Rsi_wall = 0.13;
            double Rse_wall = 0.04;

            // When none of these holds, d_bf_eq, d_bw_eq and U_bw keep whatever values the floor
            // already had.
            if (Floor.R_bw > 0 ||
                Floor.AdjacentTo == BegrenzingTypeEnum.Onverwarmd ||
                Floor.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
            {
                Floor.d_bf_eq = Formules2012.d_bf_eq(0.5, 2, Rsi, Floor.R_bf, Rse, null);   //Afb_5_21_d'bf.eq 
                Floor.d_bw_eq = Formules2012.d_bw_eq(2, Rsi_wall, Floor.R_bw, Rse_wall, null);  //Afb_5_9
                Floor.U_bw = FormulasHeatTransfer.U_bw(2, Floor.z, Floor.d_bw_eq, Floor.d_bf_eq);   //Afb_5_20, Afb_17_6
            }

            // A floor on the ground gets its U_fl straight from B', d_f_eq and the wall depth.
            if (Floor.AdjacentTo == BegrenzingTypeEnum.Grond)
            {
                Floor.d_f_eq = Formules2012.d_f_eq(0.5, 2, Floor.Rsi, Floor.Rc, Floor.Rse, null);  //Afb_7_1
                Floor.U_fl = Formules2012.U_f(2, B_f_, Floor.d_f_eq, Floor.z_bw, null); //Afb_5_22
            }
            else if (Floor.AdjacentTo == BegrenzingTypeEnum.Onverwarmd ||
                     Floor.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
            {
                double A_g = Floor.A;
                // The depth used here adds both depths, e.g. z = 0.4 and z_bw = 0.6 give z_g =
                // 1.0.
                double z_g = Floor.z + Floor.z_bw;
                double U_f = Formules2012.U_f(2, B_f_, Floor.d_bf_eq, z_g, null);       //Afb_5_22, 
                double U_bw_ = FormulasHeatTransfer.U_bw(2, z_g, Floor.d_bw_eq, Floor.d_bf_eq);
                double U_g = 0d;

                // With a basement wall, d_f_eq is recomputed with the fixed resistances and U_g
                // weights by the wall area A_bw; otherwise it uses the perimeter length.
                if (Floor.z_bw > 0)
                {
                    Floor.d_f_eq = Formules2012.d_f_eq(0.5, 2, Rsi, Floor.Rc, Rse, null);
                    U_g = FormulasHeatTransfer.U_g(U_f, Floor.A_bw, U_bw_, A_g); // Afb_17_9
                }
                else
                {
                    U_g = FormulasHeatTransfer.U_g(U_f, z_g, length, U_bw_, A_g);
                }

                // U_x is only recomputed when there is a height or a ventilation facility;
                // otherwise the floor's existing U_x goes into U_fl.
                if (Floor.h > 0 || Floor.HasVentilationFacility)
                {
                    double A_v = length;
                    // U_V is the perimeter length times h, e.g. 30 m and h = 0.5 give 15.
                    double U_V = length * Floor.h;
                    double U_x_temp = Formules2012.U_x_T(U_V, A_v, Floor.U_xw, B_f_, null);
                    // When the floor gives no positive epsilon, the fixed 0.0012 is used.
                    double U_x_επ = Floor.epsilon > 0 ? Floor.epsilon : 0.0012;
                    double U_x_vent = Formules2012.U_x_V(U_x_επ, 5, 0.05, B_f_, null);
                    Floor.U_x = Formules2012.U_x(U_x_temp, U_x_vent, null);
                }
                // U_fl combines the floor's own U, the ground value U_g and U_x.
                Floor.U_fl = Formules2012.U_fl(Floor.U, U_g, Floor.U_x, null);
            }

            // This local U_bw is derived from z_bw and d_f_eq and is separate from Floor.U_bw
            // above; it only chooses between the forms with and without wall terms.
            double U_bw = FormulasHeatTransfer.U_bw(2, Floor.z_bw, Floor.d_bw_eq, Floor.d_f_eq);

            if (U_bw > 0)
            {
                if (RealThermalBridges)
                {
                    // The per-perimeter lists run in parallel: each perimeter gets its length, its
                    // Psi and the same z_bw and U_bw.
                    List<double> L = Floor.Perimeters.Select(x => x.Length).ToList();
                    List<double> Psi_linear = Floor.Perimeters.Select(x => x.Psi).ToList();
                    List<double> z_bw_pi = new List<double>();
                    List<double> U_bw_pi = new List<double>();
                    for (int i = 0; i < L.Count; i++)
                    {
                        z_bw_pi.Add(Floor.z_bw);
                        U_bw_pi.Add((U_bw));

                    }
                    H_t_ig = FormulasHeatTransfer.H_g(
                        Floor.A,
                        Floor.U_fl,
                        L, Psi_linear, z_bw_pi, U_bw_pi);
                }
                else
                {
                    // The simplified form uses the zone's Delta_U_for, which the simplified
                    // outside-air step sets.
                    H_t_ig = FormulasHeatTransfer.H_g_for(Floor.A, Floor.U_fl, length, Floor.A_bw, U_bw, Zone.Transmission.Delta_U_for);
                }
            }
            else
            {
                if (RealThermalBridges)
                {
                    List<double> L = Floor.Perimeters.Select(x => x.Length).ToList();
                    List<double> Psi_linear = Floor.Perimeters.Select(x => x.Psi).ToList();
                    // Without wall terms only the floor area, U_fl and the perimeter thermal
                    // bridges count.
                    H_t_ig = FormulasHeatTransfer.H_g(Floor.A, Floor.U_fl, L, Psi_linear);
                }
                else
                {
                    H_t_ig = FormulasHeatTransfer.H_g_for(Floor.A, Floor.U_fl, length);
                }
            }

            return H_t_ig;                      // Afb_5_25 voor ruimtes grenzend aan grond; Afb_5_26 voor ruimtes grenzend aan kruipruimtes
        }


        /// <summary>
        /// Bepalen warmteverlies van de gekoppelde ruimte transmissie en ventilatiehoudende zone
        /// </summary>
        /// <param name="RealThermalBridges"></param>
        public void CalculateHeatTransferExclGroundFloor(bool RealThermalBridges)
        {
            // Outside air runs first because its simplified path sets Delta_U_for, which the
            // simplified unheated-space path reads.
            this.CalculateHeatTransferOutsideAir(RealThermalBridges);
            this.CalculateHeatTransferUnheatedSpaces(RealThermalBridges);
            // H_A is reset to 0 on every call before it enters the total.
            this.Zone.Transmission.H_A = 0;

            this.CalculateHeatTransferVerticalConduits();

            // H_tr is the combination of outside-air, unheated-space, H_A and conduit
            // coefficients; the ground and monthly steps read it.
            this.Zone.Transmission.H_tr = FormulasEnergyNeeds.H_HC_tr_excl_gr_fl_zi(
                this.Zone.Transmission.H_D,
                this.Zone.Transmission.H_U,
                this.Zone.Transmission.H_A,
                this.Zone.Transmission.H_p);
        }

        /// <summary>
        /// The detailed path works room by room with both sides of each unheated room; the
        /// simplified path uses only the zone's parts and Delta_U_for.
        /// </summary>
        private void CalculateHeatTransferUnheatedSpaces(bool RealThermalBridges)
        {
            if (RealThermalBridges)
            {
                List<UnheatedAdjacentRoom> unheatedRooms = this.Zone.UnheatedAdjacentRooms;
                foreach (UnheatedAdjacentRoom UAR in unheatedRooms)
                {
                    //Get group for graphical area
                    List<EnvelopePart> kg1 = this.Zone.Facades.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList();
                    // Windows go into a separate list because they are a different type;
                    // CalculateHeatTransfer adds them after the opaque parts.
                    kg1.AddRange(this.Zone.Roofs.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                    kg1.AddRange(this.Zone.Doors.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                    kg1.AddRange(this.Zone.Panels.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                    List<NTA8800Window> kg1_ramen = this.Zone.Windows.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList();

                    //Get group for unheated area
                    List<EnvelopePart> kg2 = UAR.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.BuitenLucht).ToList();
                    // For the unheated room, only its own parts toward outside air count.
                    kg2.AddRange(UAR.Roofs.Where(x => x.AdjacentTo == BegrenzingTypeEnum.BuitenLucht).ToList());
                    kg2.AddRange(UAR.Doors.Where(x => x.AdjacentTo == BegrenzingTypeEnum.BuitenLucht).ToList());
                    kg2.AddRange(UAR.Panels.Where(x => x.AdjacentTo == BegrenzingTypeEnum.BuitenLucht).ToList());
                    List<NTA8800Window> kg2_ramen = UAR.Windows.Where(x => x.AdjacentTo == BegrenzingTypeEnum.BuitenLucht).ToList();

                    // H_U is the zone-to-room transmission and H_U_unheated is the room-to-outside
                    // transmission; both are 0 for empty groups.
                    double H_U = CalculateHeatTransfer(kg1, kg1_ramen); //Transmission between adjacent rooms
                    double H_U_unheated = CalculateHeatTransfer(kg2, kg2_ramen); //Transmission between unheated room and outside air

                    // This term is 0, so H_iu receives only H_U.
                    double H_iev_C_date_ov = 0;
                    double H_iu = Formules2012.H_iu(H_iev_C_date_ov + H_U, 0, null);
                    // b_U is derived from the two transmissions of the same room.
                    double b_U = Formules2012.b_U(H_U_unheated, H_U, null);

                    // Each room adds its share to H_U; this method does not reset H_U first.
                    this.Zone.Transmission.H_U += Formules2012.H_U(H_iu, b_U, null);
                }
            }
            else
            {
                // The simplified path takes all unheated-adjacent parts of the zone together,
                // windows included; floors are left to the ground step. It assigns H_U rather
                // than adding to it, and with no such parts it leaves H_U as it was.
                List<EnvelopePart> kg1 = this.Zone.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList();
                kg1.AddRange(this.Zone.Roofs.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                kg1.AddRange(this.Zone.Windows.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                kg1.AddRange(this.Zone.Doors.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());
                kg1.AddRange(this.Zone.Panels.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Onverwarmd).ToList());

                // Areas and U values are collected in parallel lists, one entry per part, in the
                // same order.
                List<double> H_A_for_area = new List<double>();
                List<double> H_A_for_U_c = new List<double>();
                H_A_for_area.AddRange(kg1.Select(x => x.A).ToList());
                H_A_for_U_c.AddRange(kg1.Select(x => Extensions.Afronden2(x.U)).ToList());

                if (H_A_for_area.Count > 0)
                {
                    // Delta_U_for comes from CalculateHeatTransferOutsideAir, which runs earlier
                    // in the same call.
                    this.Zone.Transmission.H_U = FormulasHeatTransfer.H_D_for(H_A_for_area, H_A_for_U_c, Zone.Transmission.Delta_U_for);
                }
            }
            
        }

        /// <summary>
        /// Bepalen transmissieverliescoefficient t.g.v. leidingen.
        /// </summary>
        private void CalculateHeatTransferVerticalConduits()
        {
            // One entry per conduit in each list, kept in step so the formula can pair floor
            // layers with specific values.
            List<int> N_Floorlayer = new List<int>();
            List<double> H_HC_p_spec = new List<double>();
            foreach (VerticalConduit Conduit in this.Zone.VerticalConduits)
            {
                N_Floorlayer.Add(Conduit.N_FloorLayer);
                // The insulation flag alone selects the value taken from Table7_1.
                ConduitType isInsulated = Conduit.Insulated ? ConduitType.Insulated : ConduitType.NotInsulated;
                H_HC_p_spec.Add(Table7_1.H_HC_p_spec(isInsulated));
            }
            // H_p is then scaled by Constants.f_H_p_calc, overwriting any earlier value.
            this.Zone.Transmission.H_p = FormulasEnergyNeeds.H_HC_p_zi(N_Floorlayer, H_HC_p_spec);
            this.Zone.Transmission.H_p = this.Zone.Transmission.H_p * Constants.f_H_p_calc;
        }

        /// <summary>
        /// Bepalen van het warmteverlies van een groep dichte en transparante begrenzingsvlakken
        /// </summary>
        /// <param name="OpaqueParts"></param>
        /// <param name="TransparantParts"></param>
        /// <returns></returns>
        private double CalculateHeatTransfer(List<EnvelopePart> OpaqueParts, List<NTA8800Window> TransparantParts)
        {
            // Returns 0 when both groups are empty, because H_D is then not called.
            double H = 0d;
            List<double> area = new List<double>();
            List<double> U_c = new List<double>();
            List<double> L = new List<double>();
            List<double> Psi_L = new List<double>();
            List<double> U_c_pl = new List<double>();

            // Opaque parts come first and windows second in every list; each U passes through
            // Extensions.Afronden2.
            area.AddRange(OpaqueParts.Select(x => x.A).ToList());
            U_c.AddRange(OpaqueParts.Select(x => Extensions.Afronden2(x.U)).ToList());
            // L and Psi_L come from the same SelectMany over the same parts, so their entries pair
            // up one to one.
            L.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
            Psi_L.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
            // Point thermal bridges are taken as plain numbers from each part.
            U_c_pl.AddRange(OpaqueParts.SelectMany(x => x.PointedThermalBridges));

            area.AddRange(TransparantParts.Select(x => x.A).ToList());
            U_c.AddRange(TransparantParts.Select(x => Extensions.Afronden2(x.U)).ToList());
            L.AddRange(TransparantParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
            Psi_L.AddRange(TransparantParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
            U_c_pl.AddRange(TransparantParts.SelectMany(x => x.PointedThermalBridges));

            if (area.Count > 0)
            {
                H = FormulasHeatTransfer.H_D(area, U_c, L, Psi_L, U_c_pl);
            }
            return H;
        }

        /// <summary>
        /// Bepalen van het warmteverlies naar buiten toe
        /// (incl. gemeenschappelijke transmissie)
        /// </summary>
        /// <param name="RealThermalBridges"></param>
        private void CalculateHeatTransferOutsideAir(bool RealThermalBridges)
        {
            // Onverwarmd is in the list only for the Delta_U_for calculation and is removed before
            // the orientation loop.
            List<BegrenzingTypeEnum> OutsideTypes = new List<BegrenzingTypeEnum>() { BegrenzingTypeEnum.Onverwarmd, BegrenzingTypeEnum.Onverwarmd_belendet_serreruimte, BegrenzingTypeEnum.BuitenLucht, BegrenzingTypeEnum.BuitenLucht_belendet_serreruimte };

            // Delta_U_for comes from facades and roofs adjacent to any of the four types and is
            // scaled by Constants.f_Delta_U_calc; with no such parts it keeps its previous value.
            if (!RealThermalBridges)
            {
                List<double> kg1area = new List<double>();
                List<double> kg1u = new List<double>();

                kg1area.AddRange(this.Zone.Facades.Where(f => OutsideTypes.Contains(f.AdjacentTo)).Select(x => x.A).ToList());
                kg1u.AddRange(this.Zone.Facades.Where(f => OutsideTypes.Contains(f.AdjacentTo)).Select(x => Extensions.Afronden2(x.U)).ToList());

                kg1area.AddRange(this.Zone.Roofs.Where(f => OutsideTypes.Contains(f.AdjacentTo)).Select(x => x.A).ToList());
                kg1u.AddRange(this.Zone.Roofs.Where(f => OutsideTypes.Contains(f.AdjacentTo)).Select(x => Extensions.Afronden2(x.U)).ToList());

                if (kg1area.Count > 0)
                {
                    this.Zone.Transmission.Delta_U_for = FormulasHeatTransfer.D_U_for(kg1area, kg1u);
                    this.Zone.Transmission.Delta_U_for = this.Zone.Transmission.Delta_U_for * Constants.f_Delta_U_calc;
                }
            }

            // From here on, parts adjacent to Onverwarmd are left to
            // CalculateHeatTransferUnheatedSpaces.
            OutsideTypes.Remove(BegrenzingTypeEnum.Onverwarmd);

            // Each orientation gets its own H_D_or entry. The outside-air groups for the same
            // orientation are added together into that entry.
            foreach (OrientatieEnum Or in Enum.GetValues(typeof(OrientatieEnum)))
            {
                // The per-orientation sum covers every remaining type except the conservatory
                // type, which is stored on its own.
                double H_D_or_sum = 0;
                foreach (BegrenzingTypeEnum OutsideType in OutsideTypes)
                {
                    // Each group holds the parts matching both this orientation and this adjacency
                    // type; floors are included here too.
                    List<EnvelopePart> kd1 = this.Zone.Facades.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> kd1roof = this.Zone.Roofs.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<NTA8800Floor> kd1floors = this.Zone.Floors.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<NTA8800Window> kd1window = this.Zone.Windows.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> kd1door = this.Zone.Doors.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> kd1panel = this.Zone.Panels.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();

                    List<double> d_A_for_area = new List<double>();
                    List<double> d_A_for_U_c = new List<double>();
                    List<double> L = new List<double>();
                    List<double> Psi_L = new List<double>();
                    List<double> U_c_pl = new List<double>();

                    d_A_for_area.AddRange(kd1.Select(x => x.A).ToList());
                    d_A_for_U_c.AddRange(kd1.Select(x => Extensions.Afronden2(x.U)).ToList());
                    L.AddRange(kd1.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1.SelectMany(x => x.PointedThermalBridges));

                    d_A_for_area.AddRange(kd1roof.Select(x => x.A).ToList());
                    d_A_for_U_c.AddRange(kd1roof.Select(x => Extensions.Afronden2(x.U)).ToList());
                    L.AddRange(kd1roof.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1roof.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1roof.SelectMany(x => x.PointedThermalBridges));

                    d_A_for_area.AddRange(kd1floors.Select(x => x.A).ToList());
                    d_A_for_U_c.AddRange(kd1floors.Select(x => Extensions.Afronden2(x.U)).ToList());
                    L.AddRange(kd1floors.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1floors.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1floors.SelectMany(x => x.PointedThermalBridges));

                    d_A_for_area.AddRange(kd1window.Select(x => x.A).ToList());
                    // Window U values go in as given, without Extensions.Afronden2.
                    d_A_for_U_c.AddRange(kd1window.Select(x => x.U).ToList());
                    L.AddRange(kd1window.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1window.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1window.SelectMany(x => x.PointedThermalBridges));

                    d_A_for_area.AddRange(kd1door.Select(x => x.A).ToList());
                    d_A_for_U_c.AddRange(kd1door.Select(x => Extensions.Afronden2(x.U)).ToList());
                    L.AddRange(kd1door.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1door.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1door.SelectMany(x => x.PointedThermalBridges));

                    d_A_for_area.AddRange(kd1panel.Select(x => x.A).ToList());
                    d_A_for_U_c.AddRange(kd1panel.Select(x => Extensions.Afronden2(x.U)).ToList());
                    L.AddRange(kd1panel.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length).ToList());
                    Psi_L.AddRange(kd1panel.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi).ToList());
                    U_c_pl.AddRange(kd1panel.SelectMany(x => x.PointedThermalBridges));

                    // An orientation and type without parts writes nothing, so its dictionary
                    // entry keeps any earlier value.
                    if (d_A_for_area.Count > 0)
                    {
                        double H_D_or = 0;
                        double H_D = FormulasHeatTransfer.H_D(d_A_for_area, d_A_for_U_c, new List<double>(), new List<double>(), new List<double>());

                        // The detailed path adds line and point thermal bridges; the simplified
                        // path applies Delta_U_for.
                        if (RealThermalBridges)
                        {
                            double temp_H_D = FormulasHeatTransfer.H_D(new List<double>(), new List<double>(), L, Psi_L, new List<double>());
                            H_D_or = FormulasHeatTransfer.H_D(d_A_for_area, d_A_for_U_c, L, Psi_L, U_c_pl);
                        }
                        else
                        {
                            H_D_or = FormulasHeatTransfer.H_D_for(d_A_for_area, d_A_for_U_c, Zone.Transmission.Delta_U_for);
                        }

                        // Conservatory-adjacent parts are assigned to their own dictionary and
                        // stay out of the sum.
                        if (OutsideType == BegrenzingTypeEnum.Onverwarmd_belendet_serreruimte)
                        {
                            this.Zone.Transmission.H_D_or_conservatories[Or] = H_D_or;
                        }
                        else
                        {
                            H_D_or_sum += H_D_or;
                            // The entry is rewritten after each type, so it ends as the total;
                            // e.g. 20 for BuitenLucht and 5 for BuitenLucht_belendet_serreruimte
                            // give 25.
                            this.Zone.Transmission.H_D_or[Or] = H_D_or_sum;
                        }
                    }
                }
            }
            // H_D sums H_D_or only, so the conservatory entries are left out.
            this.Zone.Transmission.H_D = this.Zone.Transmission.H_D_or.Values.Sum();
        }

        

        /// <summary>
        /// Berekenen van de warmtedoorgangscoëfficiënten
        /// </summary>
        public void CalculateHeatTransferCoefficients()
        {
            // ConvertAll makes a new list that holds the same floor objects, so the U values are
            // written on the zone's own floors.
            this.CalculateHeatTransferCoefficients(this.Zone.Floors.ConvertAll<Regelgeving.CommonData.EnvelopePart>(x => x));
            this.CalculateHeatTransferCoefficients(this.Zone.Facades);
            this.CalculateHeatTransferCoefficients(this.Zone.Roofs);

            // Parts of unheated conservatories and unheated rooms get their U values too, because
            // the unheated-space step reads them.
            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Floors.ConvertAll<Regelgeving.CommonData.EnvelopePart>(f => f)).ToList());
            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Facades).ToList());
            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Roofs).ToList());

            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentRooms.SelectMany(c => c.Floors.ConvertAll<Regelgeving.CommonData.EnvelopePart>(f => f)).ToList());
            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentRooms.SelectMany(c => c.Facades).ToList());
            this.CalculateHeatTransferCoefficients(
                this.Zone.UnheatedAdjacentRooms.SelectMany(c => c.Roofs).ToList());
        }

        /// <summary>
        /// Only parts with a positive Rc get a new U, derived from Rsi, the single Rc layer and
        /// Rse; all other parts keep their current U.
        /// </summary>
        private void CalculateHeatTransferCoefficients(List<Regelgeving.CommonData.EnvelopePart> Parts)
        {
            foreach (var p in Parts)
            {
                if (p.Rc > 0)
                {
                    List<double> Rp = new List<double> { p.Rc };
                    p.U = Regelgeving.NEN1068.Formules2012.U_T(p.Rsi, Rp, p.Rse, null);
                }
            }
        }
    }
}
