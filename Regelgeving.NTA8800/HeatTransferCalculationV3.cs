/*
 * Computes the transmission heat transfer of one CalculationZone, writing every result back into
 * that zone object. The intended order follows from what each step reads:
 * CalculateHeatTransferCoefficients sets part U values from Rc.
 * CalculateHeatTransferExclGroundFloor then builds H_D, H_U and H_p into H_tr, and sets
 * Delta_U_for on the flat path. CalculateHeatTransferGroundFloor adds monthly ground coefficients
 * into H_gr and uses H_tr for H_trans. CalculateTotalHeatTransfer finally turns these into monthly
 * reduction factors and Q_tr for heating and cooling. Several results are added with += (H_gr,
 * H_gr_an_adj, H_U on the detailed path), so those zone fields must start at zero for a single
 * pass.
 */
using Regelgeving.CommonData;
using Regelgeving.NEN1068;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Nen 1068 – Warmteverlies
    /// </summary>
    public class HeatTransferCalculationV3
    {
        #region Fields

        /// <summary>
        /// The zone every method reads its inputs from and writes its results into; results land in
        /// the object the caller passed or set, not in a copy.
        /// </summary>
        private CalculationZone mZone;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Starts with an empty zone and both switches off, so the standard FormulasEnergyNeeds and
        /// FormulasHeatTransfer paths are used.
        /// </summary>
        public HeatTransferCalculationV3()
        {
            mZone = new CalculationZone();
            UseFormulasMWA = false;
            UseAdjustedInternalTemperatureFloor = false;
        }

        /// <summary>
        /// _UseAlternative_T_i_fl only has an effect when _UseMWA is true, because it is read only
        /// inside the MWA branch of CalculateTotalHeatTransfer.
        /// </summary>
        public HeatTransferCalculationV3(CalculationZone _Zone, bool _UseMWA, bool _UseAlternative_T_i_fl)
        {
            mZone = _Zone;
            UseFormulasMWA = _UseMWA;
            UseAdjustedInternalTemperatureFloor = _UseAlternative_T_i_fl;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Replacing the zone redirects every later calculation; nothing is cached per zone in this
        /// class.
        /// </summary>
        public CalculationZone Zone
        {
            get { return mZone; }
            set { mZone = value; }
        }

        /// <summary>
        /// Selects FormulasMWA for the monthly Q_tr in CalculateTotalHeatTransfer and for the
        /// monthly ground coefficient in CalculateHeatTransferGroundFloor.
        /// </summary>
        public bool UseFormulasMWA { get; set; }

        /// <summary>
        /// When set, together with UseFormulasMWA, the heating ground-side temperature is derived
        /// from the ventilation heating stc set point instead of the month's heating calc
        /// temperature.
        /// </summary>
        public bool UseAdjustedInternalTemperatureFloor { get; set; }

        #endregion Properties

        #region Public Methodes

        /// <summary>
        /// Must run after both transfer steps, because it reads H_tr, H_gr and H_gr_an_adj from
        /// them; it also reads Heating.H_ve and Heating.Q_gn per month, so those must already be
        /// filled. Each run overwrites the reduction factors, capacities, calc temperatures and
        /// Q_tr values rather than adding to them.
        /// </summary>
        public void CalculateTotalHeatTransfer()
        {
            /* Potentiele bronnen:
             *  - Maatgevende buitencondities Heating_and_cooling_NEN_EN_ISO_52016-1 hoofdstuk 7.11.2.2.2
             *  - Dag of nacht verlaging Heating_and_cooling_NEN_EN_ISO_52016-1 hoofdstuk 7.13       
             *  - Verblijfsruimten  Table 7.9b – Weekindeling versus aktiviteiten
             */

            double Theta_H_e_avg_an = Table17_1.Theta_e_avg_an(); // => Heating and cooling - tabel B.17.1

            /* Lage temperatuur regelen
             *  - Incl. dag of nacht verlaging (hoofdstuk 8.2.4)
             *  - Incl. weekend verlaging (hoofdstuk 8.2.5)
             */
            double t_red_day_H = Zone.Heating.t_red_day;
            // The heating weekend hours feed both the day factor (formula 23) and the weekend
            // factor (formula 24).
            double t_red_wknd_H = Zone.Heating.t_red_wknd;
            // The cooling weekend reduction time is read from Zone.Cooling, so the cooling
            // reduction factor follows the cooling weekend schedule.
            double t_red_wknd_C = Zone.Cooling.t_red_wknd;

            // The heating day factor depends on both day and weekend reduction hours, so both
            // inputs must be set for a meaningful result.
            Zone.Heating.f_red_day = FormulasEnergyNeeds.f_H_red_day_zi(t_red_day_H, t_red_wknd_H); // => Formule 23
            Zone.Heating.f_red_wknd = FormulasEnergyNeeds.f_HC_red_wknd_zi(t_red_wknd_H); // => Formule 24

            Zone.Cooling.f_red_wknd = FormulasEnergyNeeds.f_HC_red_wknd_zi(t_red_wknd_C); // => Formule 24

            /* Warmtecapaciteit - hoofdstuk 9.4.3.2
             *
             * Zone.D_m_int_eff             => zonder type vloer en muur
             * Zone.MassTypeFloor	        => type vloer
             * Zone.MassTypeWall       		=> type binnenmuur
             */
            // table 7.10 V3
            Zone.D_m_int_eff = Table7_10V3.D_m_int_eff_zi(Zone.MassTypeFloor, Zone.MassTypeWall, Zone.LoweredCeiling); // => Tabel 7.10
            // A V3 table result of zero or less is taken as no usable value for this floor, wall
            // and ceiling combination, and the older table keyed by ConstructionMass supplies
            // D_m_int_eff instead.
            if (Zone.D_m_int_eff <= 0)
            {
                // oude methode (table 7.10)
                Zone.D_m_int_eff = Table7_10.D_m_int_eff_zi(Zone.ConstructionMass, Zone.LoweredCeiling);
            }

            // C_m_int_eff must be set before the monthly loop, because Calculate_a_H_red reads it
            // for t_HC in every month.
            Zone.C_m_int_eff = FormulasEnergyNeeds.C_m_int_eff_zi(Zone.D_m_int_eff, Zone.A_g);

            // Months run as zero-based index 0 to 11 into Table17_1 and the zone's 12-entry
            // arrays, so every per-month array must hold at least 12 values.
            for (int mi = 0; mi < 12; mi++)
            {
                double t_mi = Table17_1.t_mi(mi);
                double Theta_H_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
                double Theta_H_int_set_mi = Zone.Heating.Theta_int_set[mi];

                // The heating reduction factor comes from the month's own heating set point; see
                // Calculate_a_H_red for the weekday and weekend combination.
                Zone.Heating.a_red[mi] = Calculate_a_H_red(mi, Theta_H_int_set_mi); //=> Formule 33
                // The cooling reduction uses only the cooling weekend factor and the fixed value
                // 0.3; it does not depend on the month's temperatures.
                Zone.Cooling.a_red[mi] = FormulasEnergyNeeds.a_C_red_zi_mi(Zone.Cooling.f_red_wknd, 0.3); // { 23/02/2021 gewijzigd naar 0,3 }

                // geen nachtverlaging voor koeling
                Zone.Heating.Theta_int_calc[mi] = FormulasEnergyNeeds.T_int_calc_H_zi_mi(Zone.Heating.a_red[mi],
                    Zone.Heating.Theta_int_set[mi], Theta_H_e_avg_mi); // => Formule 7

                // Cooling uses its set point unchanged as calc temperature, so no reduction factor
                // is applied to it.
                Zone.Cooling.Theta_int_calc[mi] = Zone.Cooling.Theta_int_set[mi];

                // The MWA formulas take an extra internal temperature for the ground term (the ig
                // values below), where the standard formula 6 takes the annual average outside
                // temperature.
                if (UseFormulasMWA)
                {
                    // By default the ground-side temperatures equal the month's calc temperatures
                    // for heating and cooling.
                    double Theta_H_int_calc_ig = Zone.Heating.Theta_int_calc[mi];
                    double Theta_C_int_calc_ig = Zone.Cooling.Theta_int_calc[mi];

                    // Only the heating ground-side temperature is replaced; cooling keeps its calc
                    // temperature.
                    if (UseAdjustedInternalTemperatureFloor)
                    {
                        // Calculate_a_H_red is called a second time with the stc set point, so
                        // this reduction uses the same capacity, gains and loss coefficients as
                        // the month's own factor but a different set point.
                        double a_H_calc_stc = Calculate_a_H_red(mi, Zone.Ventilation.Heating.Theta_int_set_stc);
                        Theta_H_int_calc_ig = FormulasEnergyNeeds.T_int_calc_H_zi_mi(a_H_calc_stc, Zone.Ventilation.Heating.Theta_int_set_stc, Theta_H_e_avg_mi);
                    }

                    // Heating and cooling both use the heating outside monthly average
                    // Theta_H_e_avg_mi; they differ only in the calc and ground-side temperatures.
                    Zone.Heating.Q_tr[mi] = FormulasMWA.Q_tr_zi_mi(
                        Zone.Transmission.H_tr,
                        Zone.Heating.Theta_int_calc[mi], Theta_H_e_avg_mi, Zone.Transmission.H_gr[mi],
                        Theta_H_int_calc_ig, t_mi);

                    Zone.Cooling.Q_tr[mi] = FormulasMWA.Q_tr_zi_mi(
                        Zone.Transmission.H_tr,
                        Zone.Cooling.Theta_int_calc[mi], Theta_H_e_avg_mi, Zone.Transmission.H_gr[mi],
                        Theta_C_int_calc_ig, t_mi);
                }
                else
                {
                    // Formula 6 takes the annual average outside temperature as the last
                    // temperature input for both heating and cooling.
                    Zone.Heating.Q_tr[mi] = FormulasEnergyNeeds.Q_tr_zi_mi(Zone.Transmission.H_tr,
                        Zone.Heating.Theta_int_calc[mi], Theta_H_e_avg_mi, Zone.Transmission.H_gr[mi],
                        Theta_H_e_avg_an, t_mi); // => Formule 6

                    Zone.Cooling.Q_tr[mi] = FormulasEnergyNeeds.Q_tr_zi_mi(Zone.Transmission.H_tr,
                        Zone.Cooling.Theta_int_calc[mi], Theta_H_e_avg_mi, Zone.Transmission.H_gr[mi],
                        Theta_H_e_avg_an, t_mi);
                }

            }
        }

        /// <summary>
        /// Returns the formula 33 reduction factor for one month by running the same four-step
        /// chain twice, once for weekdays and once for weekends. The two passes differ only in the
        /// low set point, the reduction hours (t_red_day or t_red_wknd) and the reduction factor
        /// f_red_day or f_red_wknd. Reads C_m_int_eff, H_tr, H_gr, H_gr_an_adj, H_ve and Q_gn, so
        /// it is only meaningful once those are set.
        /// </summary>
        private double Calculate_a_H_red(int mi, double Theta_H_int_set_mi)
        {
            double t_mi = Table17_1.t_mi(mi);
            double Theta_e_avg_mi = Table17_1.Theta_e_avg_mi(mi);
            double Theta_e_avg_an = Table17_1.Theta_e_avg_an();

            double Theta_set_low_day = Zone.Heating.Theta_int_set_low_day;
            double Theta_set_low_wknd = Zone.Heating.Theta_int_set_low_wknd;

            // t_HC is built from capacity and loss coefficients only, so it is the same for both
            // passes and both set points used by the caller.
            double t_HC = FormulasEnergyNeeds.t_HC_zi_mi(Zone.C_m_int_eff,
                Zone.Transmission.H_tr, Zone.Heating.H_gr_an_adj, Zone.Heating.H_ve[mi]);

            // dT_float depends on the set point passed in, so calling with the stc set point gives
            // a different value than with the month's set point.
            double dT_float = FormulasEnergyNeeds.dT_float_zi_mi(Theta_H_int_set_mi, Theta_e_avg_mi,
                Zone.Heating.Q_gn[mi], Zone.Transmission.H_tr,
                Zone.Heating.H_ve[mi], Zone.Transmission.H_gr[mi], Theta_e_avg_an, t_mi);

            /* Doordeweeks */
            double dT_set_H_low_y = FormulasEnergyNeeds.dT_set_H_low_y_zi_mi(Theta_set_low_day, Theta_e_avg_mi, Theta_H_int_set_mi);
            // The low-period factor combines the low set point difference, dT_float, t_HC and the
            // reduction hours; it feeds formula 37.
            double f_H_red_low_y = FormulasEnergyNeeds.f_H_red_low_y_zi_mi(dT_set_H_low_y, dT_float, t_HC, Zone.Heating.t_red_day);
            double dT_H_red_mn_y = FormulasEnergyNeeds.dT_H_red_mn_y_zi_mi(Zone.Heating.t_red_day, f_H_red_low_y, dT_float, t_HC, dT_set_H_low_y); // => Formule 37
            // The weekday factor applies the day reduction factor to the formula 37 result.
            double a_H_red_y = FormulasEnergyNeeds.a_H_red_y_zi_mi(Zone.Heating.f_red_day, dT_H_red_mn_y);

            /* Weekend */
            double dT_set_H_low_wknd = FormulasEnergyNeeds.dT_set_H_low_y_zi_mi(Theta_set_low_wknd, Theta_e_avg_mi, Theta_H_int_set_mi);
            // Same chain as the weekday pass, using the weekend low set point and weekend hours.
            double f_H_red_low_wknd = FormulasEnergyNeeds.f_H_red_low_y_zi_mi(dT_set_H_low_wknd, dT_float, t_HC, Zone.Heating.t_red_wknd);
            double dT_H_red_mn_wknd = FormulasEnergyNeeds.dT_H_red_mn_y_zi_mi(Zone.Heating.t_red_wknd, f_H_red_low_wknd, dT_float, t_HC, dT_set_H_low_wknd); // => Formule 37
            double a_H_red_wknd = FormulasEnergyNeeds.a_H_red_y_zi_mi(Zone.Heating.f_red_wknd, dT_H_red_mn_wknd);

            // Both partial factors are combined into the single monthly factor stored in
            // Heating.a_red.
            return FormulasEnergyNeeds.a_H_red_zi_mi(a_H_red_y, a_H_red_wknd); // => Formule 33
        }

        /// <summary>
        /// For each floor it computes the stationary coefficient, then periodic internal and
        /// external coefficients by adjacency type. From these it derives 12 monthly factors and
        /// monthly ground coefficients, which are added into Transmission.H_gr and into the heating
        /// and cooling H_gr_an_adj. Because it adds, calling it twice on the same zone doubles
        /// those values. H_trans at the end uses H_tr, so CalculateHeatTransferExclGroundFloor must
        /// run first.
        /// </summary>
        public void CalculateHeatTransferGroundFloor(bool RealThermalBridges)
        {
            /* Potentiele bronnen:
             *  - Maatgevende buitencondities Heating_and_cooling_NEN_EN_ISO_52016-1 hoofdstuk 7.11.2.2.2
             *  - Factor F_x_1 Table 7.9c – Overzicht voorgeschreven ventilatievoudigen
             */

            double heatingTemperature = Zone.Ventilation.Heating.Theta_int_set_stc;
            // The cooling set point is only used for the cooling adjusted annual coefficient at
            // the end of each floor.
            double coolingTemperature = Zone.Ventilation.Cooling.Theta_int_set_stc;

            double Theta_H_e_avg_an = Table17_1.Theta_e_avg_an();

            // Floors with an adjacency other than the three handled below keep Hpi and Hpe at zero
            // but still contribute monthly values.
            foreach (var item in Zone.Floors)
            {
                double Hpi_thermischebruggenWM = 0.0;
                double Hpe_thermischebruggenWM = 0.0;

                // Sum of all perimeter lengths; zero when the floor has no perimeters.
                double totalLength = item.Perimeters.Sum(x => x.Length);

                // Must run before the periodic coefficients, because it writes d_bf_eq, d_bw_eq,
                // d_f_eq, U_bw and U_x onto the floor, which the branches below read.
                double H_gr_an = CalculateStationaryHeatTransferGroundFloor(RealThermalBridges, item);

                if (item.AdjacentTo == BegrenzingTypeEnum.Grond)
                {
                    // With a positive z_bw the wall values z_bw and d_bw_eq enter both periodic
                    // coefficients; otherwise only d_f_eq is used.
                    if (item.z_bw > 0)
                    {
                        Hpi_thermischebruggenWM = FormulasHeatTransfer.H_pi(item.A, 2, item.d_bf_eq, 3, item.z_bw, totalLength, item.d_bw_eq);
                        Hpe_thermischebruggenWM = FormulasHeatTransfer.H_pe(item.Perimeters.Sum(x => x.Length), 2, item.z_bw, 3, item.d_bw_eq, item.d_f_eq);
                    }
                    else
                    {
                        Hpi_thermischebruggenWM = FormulasHeatTransfer.H_pi(item.A, 2, item.d_f_eq, 3);
                        Hpe_thermischebruggenWM = FormulasHeatTransfer.H_pe(totalLength, 2, item.d_f_eq, 3);
                    }
                }
                else if (item.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
                {
                    // Crawl-space floors use U and U_x, the latter set by the stationary step.
                    Hpi_thermischebruggenWM = FormulasHeatTransfer.H_pi(item.A, item.U, 2, 3, item.U_x);
                    Hpe_thermischebruggenWM = FormulasHeatTransfer.H_pe(item.U, totalLength, 2, 3, item.d_bf_eq, item.U_x, item.A);
                }
                else if (item.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte)
                {
                    // A_bw is the volume of the space below, floor area times (z + h); it goes in
                    // as V, the volume in the 0.33 * n * V ventilation term.
                    double A_bw = item.A * (item.z + item.h);

                    // The unheated-space variant additionally takes z, h, U_bw and the constant
                    // 0.3 with the volume A_bw.
                    Hpi_thermischebruggenWM = FormulasHeatTransfer.H_pi(item.A, item.U, item.z, totalLength, 2, 3, item.h, item.U_bw, 0.3, A_bw);
                    Hpe_thermischebruggenWM = FormulasHeatTransfer.H_pe(item.A, item.U, totalLength, 2, item.z, 3, item.d_bf_eq, item.h, item.U_bw, 0.3, A_bw);
                }

                // IO is always 0 and BV is 1 except for Kruipruimte; both flags are passed
                // unchanged to F_mi and the MWA temperature functions.
                int IO = 0;
                int BV = 1;
                if (item.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
                {
                    BV = 0;
                }

                List<double> b_tr_mi_for = new List<double>(); /* temperatuurfactoren */
                List<double> H_g_maand = new List<double>();

                // The spread is the same for every month, so it is read once per floor and reused
                // in the loop.
                double av_mi = Table17_1.Theta_e_avg_spread();

                for (int mi = 0; mi < 12; mi++)
                {
                    // The month is passed as mi + 1, so these formulas receive 1 to 12, unlike the
                    // zero-based Table17_1 calls in CalculateTotalHeatTransfer.
                    b_tr_mi_for.Add(FormulasHeatTransfer.F_mi(H_gr_an, Hpi_thermischebruggenWM, Hpe_thermischebruggenWM, heatingTemperature, Theta_H_e_avg_an, 2, av_mi, mi + 1, 1, IO, BV));

                    double HgAn;
                    if (UseFormulasMWA)
                    {
                        double Theta_i_mi = FormulasMWA.Theta_i_mi(heatingTemperature, 2, mi + 1, 1, IO);
                        double Theta_gr_mi = FormulasMWA.Theta_gr_mi(Theta_H_e_avg_an, av_mi, mi + 1, 1, BV);
                        // The MWA path converts the monthly factor using monthly internal and
                        // ground temperatures built from the same flags and spread.
                        HgAn = FormulasMWA.H_g_an_mi(b_tr_mi_for[mi], Theta_i_mi, Theta_gr_mi);
                    }
                    else
                    {
                        // The standard path needs only the factor and the heating set point.
                        HgAn = FormulasHeatTransfer.H_g_an_mi(b_tr_mi_for[mi], heatingTemperature);
                    }

                    // Each floor's monthly value is added, so with two floors H_gr[mi] holds their
                    // sum; H_gr must be zero before the first call.
                    Zone.Transmission.H_gr[mi] += HgAn;
                    H_g_maand.Add(HgAn);
                }

                // The same 12 monthly values give separate heating and cooling adjusted values;
                // the final flag selects the cooling variant.
                Zone.Heating.H_gr_an_adj += FormulasHeatTransfer.H_g_adj(H_g_maand, heatingTemperature, false);
                Zone.Cooling.H_gr_an_adj += FormulasHeatTransfer.H_g_adj(H_g_maand, coolingTemperature, true);
            }

            // Set H_trans_for
            for (int mi = 0; mi < 12; mi++)
            {
                // H_tr must already be set by CalculateHeatTransferExclGroundFloor, otherwise
                // H_trans is built from a stale or zero value.
                Zone.Transmission.H_trans[mi] = Zone.Transmission.H_tr + Zone.Transmission.H_gr[mi];
            }
        }

        /// <summary>
        /// Returns the stationary annual ground coefficient for one floor. As a side effect it
        /// writes d_bf_eq, d_bw_eq, U_bw, d_f_eq, U_x and U_fl onto the floor, which the caller's
        /// periodic terms then read.
        /// </summary>
        private double CalculateStationaryHeatTransferGroundFloor(bool RealThermalBridges, NTA8800Floor Floor)
        {
            double T_H_gr_an = 0;

            double totalLength = Floor.Perimeters.Sum(x => x.Length);

            double B_f = 0.0;
            // A floor without perimeter length keeps B_f at zero instead of passing a zero length
            // to B_f.
            if (totalLength > 0)
            {
                B_f = Formules2012.B_f(Floor.A, totalLength);
            }

            // Fixed surface resistances for floor-to-ground and wall cases; the Grond branch uses
            // the floor's own Rsi and Rse instead.
            double Rsi_grond = 0.17;
            double Rse_grond = 0.04;
            double Rsi_wand = 0.13;
            double Rse_wand = 0.04;

            // On a Grond floor with R_bw of zero or less, d_bf_eq, d_bw_eq and U_bw are not
            // recomputed and keep whatever the floor already holds.
            if (Floor.R_bw > 0 ||
                Floor.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte ||
                Floor.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
            {
                // Uses the fixed ground resistances with R_bf, so d_bf_eq does not depend on the
                // floor's own Rsi or Rse.
                Floor.d_bf_eq = Formules2012.d_bf_eq(0.5, 2, Rsi_grond, Floor.R_bf, Rse_grond);
                Floor.d_bw_eq = Formules2012.d_bw_eq(2, Rsi_wand, Floor.R_bw, Rse_wand);
                Floor.U_bw = FormulasHeatTransfer.U_bw(2, Floor.z, Floor.d_bw_eq, Floor.d_bf_eq);
            }

            if (Floor.AdjacentTo == BegrenzingTypeEnum.Grond)
            {
                // For floors on ground, U_fl comes from B_f, d_f_eq and z_bw, with no crawl-space
                // or unheated-space terms.
                Floor.d_f_eq = Formules2012.d_f_eq(0.5, 2, Floor.Rsi, Floor.Rc, Floor.Rse);
                Floor.U_fl = Formules2012.U_f(2, B_f, Floor.d_f_eq, Floor.z_bw);
            }
            else if (Floor.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte ||
                Floor.AdjacentTo == BegrenzingTypeEnum.Kruipruimte)
            {
                // Any h of 0.5 or less keeps 0.125: h = 0.4 gives 0.125, h = 0.8 gives 0.8.
                double h_espace = 0.125; // default for half buried kruipruimte
                // Depth for this branch is z plus z_bw, so both depths together drive U_f, U_bw
                // and U_g.
                double z = Floor.z + Floor.z_bw;

                if (Floor.h > 0.5)
                {
                    h_espace = Floor.h;
                }

                double A = Floor.A;
                double U_f = Formules2012.U_f(2, B_f, Floor.d_bf_eq, z);

                double U_bw = FormulasHeatTransfer.U_bw(2, z, Floor.d_bw_eq, Floor.d_bf_eq);

                double U_g;
                // With a positive z_bw, d_f_eq is recomputed with the fixed ground resistances and
                // U_g is built from A_bw; otherwise from depth and perimeter length.
                if (Floor.z_bw > 0)
                {
                    Floor.d_f_eq = Formules2012.d_f_eq(0.5, 2, Rsi_grond, Floor.Rc, Rse_grond);
                    U_g = FormulasHeatTransfer.U_g(U_f, Floor.A_bw, U_bw, A);
                }
                else
                {
                    U_g = FormulasHeatTransfer.U_g(U_f, z, totalLength, U_bw, A);
                }

                // h_espace is at least 0.125 at this point, so this block runs for every
                // crawl-space and unheated-space floor.
                if (h_espace > 0 || Floor.HasVentilationFacility)
                {
                    // Example: a 40 m perimeter with h_espace 0.125 gives U_x_an = 40 and U_x_op =
                    // 5.
                    double U_x_an = totalLength;     // formule B.41-1
                    double U_x_op = totalLength * h_espace;   // formule B.41-2

                    double U_x_T = Formules2012.U_x_T(U_x_op, U_x_an, Floor.U_xw, B_f);

                    // An epsilon of zero or less falls back to 0.0012.
                    double U_x_epsilon = (Floor.epsilon > 0 ? Floor.epsilon : 0.0012); // default => 0.0012
                    double U_x_V = Formules2012.U_x_V(U_x_epsilon, 5, 0.05, B_f);

                    Floor.U_x = Formules2012.U_x(U_x_T, U_x_V);
                }

                // U_fl combines the floor's own U with U_g and U_x from the steps above.
                Floor.U_fl = Formules2012.U_fl(Floor.U, U_g, Floor.U_x);
            }

            /* thermische waarden grondwand */
            double U_bw_bn = FormulasHeatTransfer.U_bw(2, Floor.z_bw, Floor.d_bw_eq, Floor.d_f_eq);

            if (U_bw_bn > 0)
            {
                if (RealThermalBridges)
                {
                    // Length and Psi are taken in perimeter order, so index i in both lists refers
                    // to the same perimeter.
                    List<double> Length = Floor.Perimeters.Select(x => x.Length).ToList<double>();
                    List<double> Psi = Floor.Perimeters.Select(x => x.Psi).ToList<double>();

                    List<double> zs = new List<double>(); // diepte van de grondwand per lengte
                    List<double> UBwsome = new List<double>(); // U-waarde van de grondwand per lengte

                    // zs and UBwsome get one identical entry per perimeter, keeping all four lists
                    // the same length for H_g.
                    for (int i = 0; i < Length.Count; i++)
                    {
                        zs.Add(Floor.z_bw);
                        UBwsome.Add(U_bw_bn);
                    }

                    T_H_gr_an = FormulasHeatTransfer.H_g(Floor.A, Floor.U_fl, Length, Psi, zs, UBwsome);
                }
                else
                {
                    // The flat path uses Delta_U_for, which CalculateHeatTransferOutsideAir sets
                    // only on its flat path.
                    T_H_gr_an = FormulasHeatTransfer.H_g_for(Floor.A, Floor.U_fl, totalLength, Floor.A_bw, U_bw_bn, Zone.Transmission.Delta_U_for);
                }
            }
            else
            {
                if (RealThermalBridges)
                {
                    List<double> Length = Floor.Perimeters.Select(x => x.Length).ToList<double>();
                    List<double> Psi = Floor.Perimeters.Select(x => x.Psi).ToList<double>();

                    T_H_gr_an = FormulasHeatTransfer.H_g(Floor.A, Floor.U_fl, Length, Psi);
                }
                else
                {
                    T_H_gr_an = FormulasHeatTransfer.H_g_for(Floor.A, Floor.U_fl, totalLength);
                }
            }

            return T_H_gr_an;
        }

        /// <param name="RealThermalBridges"></param>
        /// <param name="BasicSurvey"></param>
        public void CalculateHeatTransferExclGroundFloor(bool RealThermalBridges, bool BasicSurvey)
        {
            /* Berekeningen */
            CalculateHeatTransferOutsideAir(RealThermalBridges);
            // Runs after the outside-air step; its detailed path adds to H_U and its flat path
            // assigns H_U only when some area is found.
            CalculateHeatTransferUnheatedSpaces(RealThermalBridges, BasicSurvey);

            // H_A is reset on every call and enters H_tr as zero.
            Zone.Transmission.H_A = 0;

            // H_p must be set before H_tr is formed on the next line.
            CalculateHeatTransferVerticalConduits();

            // Hierna zijn alle HT waarden bekend
            Zone.Transmission.H_tr = FormulasEnergyNeeds.H_HC_tr_excl_gr_fl_zi(Zone.Transmission.H_D, Zone.Transmission.H_U, Zone.Transmission.H_A, Zone.Transmission.H_p);
        }

        /// <summary>
        /// Detailed path: computes H_U per unheated room from the zone-side parts and the room's
        /// outside parts. Flat path: uses the area-weighted average U over everything bordering an
        /// unheated space but floors, which the ground step takes.
        /// </summary>
        private void CalculateHeatTransferUnheatedSpaces(bool RealThermalBridges, bool BasicSurvey)
        {
            // The detailed path handles each unheated room separately and adds its contribution to
            // H_U.
            if (RealThermalBridges)
            {
                foreach (UnheatedAdjacentRoom UAR in Zone.UnheatedAdjacentRooms)
                {
                    // Zone-side parts are matched to the room by AdjacentRoomId and must also face
                    // OnverwarmdeRuimte.
                    List<EnvelopePart> opaqueInRoom = Zone.Facades.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList();
                    opaqueInRoom.AddRange(Zone.Roofs.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                    opaqueInRoom.AddRange(Zone.Doors.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                    opaqueInRoom.AddRange(Zone.Panels.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                    List<NTA8800Window> windowsInRoom = Zone.Windows.Where(x => x.AdjacentRoomId == UAR.RoomId && x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList();

                    // From the unheated room itself only parts facing Buitenmilieu count; its
                    // other parts are left out of b_U.
                    List<EnvelopePart> opaqueInUnheatedRoom = UAR.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenmilieu).ToList();
                    opaqueInUnheatedRoom.AddRange(UAR.Roofs.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenmilieu).ToList());
                    opaqueInUnheatedRoom.AddRange(UAR.Doors.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenmilieu).ToList());
                    opaqueInUnheatedRoom.AddRange(UAR.Panels.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenmilieu).ToList());
                    List<NTA8800Window> windowsInUnheatedRoom = UAR.Windows.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenmilieu).ToList();

                    // Both coefficients come from CalculateHeatTransfer, which returns 0 when no
                    // part is found, so a room without matching parts gives zero inputs to H_iu
                    // and b_U.
                    double H_D_to_UAR = CalculateHeatTransfer(opaqueInRoom, windowsInRoom);
                    double H_D_UAR = CalculateHeatTransfer(opaqueInUnheatedRoom, windowsInUnheatedRoom);
                    // nog niet mee rekening gehouden
                    double theta_U = 0;
                    double H_iu = Formules2012.H_iu(H_D_to_UAR, theta_U);
                    double b_U = Formules2012.b_U(H_D_UAR, H_D_to_UAR);

                    // H_U is added to and never reset here, so it must start at zero for the sum
                    // over rooms to be right.
                    Zone.Transmission.H_U += Formules2012.H_U(H_iu, b_U);
                }
            }
            else
            {
                // Windows go into the same list as the opaque parts, so they count in the
                // area-weighted average too.
                List<EnvelopePart> opaque = Zone.Facades.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList();
                opaque.AddRange(Zone.Roofs.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                opaque.AddRange(Zone.Windows.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                opaque.AddRange(Zone.Doors.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());
                opaque.AddRange(Zone.Panels.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList());

                double totalArea = 0;
                double totalU = 0;
                foreach (var item in opaque)
                {
                    // Parts with an area or U of zero or less are left out of both sums.
                    if (item.A > 0 && item.U > 0)
                    {
                        totalArea += item.A;
                        totalU += (item.A * item.U);
                    }
                }

                if (totalArea > 0)
                {
                    // Example: 10 m² at U 0.5 and 20 m² at U 1.0 give totalU 25 and totalArea 30,
                    // so avgU is about 0.833 before Afronden2.
                    double avgU = (totalArea > 0 ? (totalU / totalArea).Afronden2() : 0);
                    // b_u stays 1 unless BasicSurvey is set, in which case FormulasHeatTransferV3
                    // derives it from the averaged U.
                    double b_u = 1.0;
                    if (BasicSurvey)
                    {
                        b_u = FormulasHeatTransferV3.b_U(avgU);
                    }

                    // H_U is assigned, not added; with b_u 1 it is about the sum of A × U (25 in
                    // the example), apart from the Afronden2 step.
                    Zone.Transmission.H_U = totalArea * avgU * b_u;
                }
            }
        }

        /// <summary>
        /// Collects per conduit the floor-layer count and a specific value from Table7_1 by
        /// insulation, and passes both lists index by index to H_HC_p_zi.
        /// </summary>
        private void CalculateHeatTransferVerticalConduits()
        {
            List<int> N_FloorLayers = new List<int>();
            List<double> H_HC_p_spec = new List<double>();

            foreach (VerticalConduit item in Zone.VerticalConduits)
            {
                N_FloorLayers.Add(item.N_FloorLayer);
                var conduitType = ((item.Insulated) ? ConduitType.Insulated : ConduitType.NotInsulated);
                H_HC_p_spec.Add(Table7_1.H_HC_p_spec(conduitType));
            }

            Zone.Transmission.H_p = FormulasEnergyNeeds.H_HC_p_zi(N_FloorLayers, H_HC_p_spec);
            // The sum is scaled by the constant f_H_p_calc after H_HC_p_zi returns it.
            Zone.Transmission.H_p *= (Constants.f_H_p_calc);
        }

        /// <param name="OpaqueParts"></param>
        /// <param name="TransparantParts"></param>
        /// <returns></returns>
        private double CalculateHeatTransfer(List<EnvelopePart> OpaqueParts, List<NTA8800Window> TransparantParts)
        {
            // Flattens areas, rounded U values, linear bridge lengths and Psi values, and point
            // bridges of all given parts into parallel lists for H_D. Returns 0 when both part
            // lists are empty.
            double H_D_for = 0;

            List<double> A = new List<double>();
            List<double> U = new List<double>();

            List<double> Lengths = new List<double>();
            List<double> Psi = new List<double>();
            List<double> r = new List<double>();

            A.AddRange(OpaqueParts.Select(x => x.A).ToList<double>());
            // Window U values are passed through Afronden2 here as well, while the per-orientation
            // sum in CalculateHeatTransferOutsideAir takes window U as stored.
            U.AddRange(OpaqueParts.Select(x => x.U.Afronden2()).ToList<double>());
            Lengths.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
            Psi.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
            r.AddRange(OpaqueParts.SelectMany(x => x.PointedThermalBridges));

            A.AddRange(TransparantParts.Select(x => x.A).ToList<double>());
            U.AddRange(TransparantParts.Select(x => x.U.Afronden2()).ToList<double>());
            Lengths.AddRange(TransparantParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
            Psi.AddRange(TransparantParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
            r.AddRange(TransparantParts.SelectMany(x => x.PointedThermalBridges));

            // With no parts at all H_D is not called and 0 is returned.
            if (A.Count > 0)
            {
                H_D_for = FormulasHeatTransfer.H_D(A, U, Lengths, Psi, r);
            }

            return H_D_for;
        }

        /// <summary>
        /// Fills H_D_or per orientation and H_D_or_conservatories, then sums H_D_or into H_D. On
        /// the flat path it first sets Delta_U_for from facades and roofs facing any of four types,
        /// including OnverwarmdeRuimte.
        /// </summary>
        private void CalculateHeatTransferOutsideAir(bool RealThermalBridges)
        {
            List<BegrenzingTypeEnum> OutsideTypes = new List<BegrenzingTypeEnum>() { BegrenzingTypeEnum.OnverwarmdeRuimte, BegrenzingTypeEnum.TussenBuitenMilieuIndirect, BegrenzingTypeEnum.Buitenmilieu, BegrenzingTypeEnum.BuitenmilieuIndirect };

            // Delta_U_for is only set on the flat path and only when such facades or roofs exist;
            // otherwise it keeps its earlier value, which the ground step may also read.
            if (!RealThermalBridges)
            {
                List<double> AOpa = new List<double>();
                List<double> UOpa = new List<double>();

                AOpa.AddRange(Zone.Facades.Where(f => OutsideTypes.Contains(f.AdjacentTo)).ToList().Select(x => x.A).ToList<double>());
                UOpa.AddRange(Zone.Facades.Where(f => OutsideTypes.Contains(f.AdjacentTo)).ToList().Select(x => x.U.Afronden2()).ToList<double>());

                AOpa.AddRange(Zone.Roofs.Where(f => OutsideTypes.Contains(f.AdjacentTo)).ToList().Select(x => x.A).ToList<double>());
                UOpa.AddRange(Zone.Roofs.Where(f => OutsideTypes.Contains(f.AdjacentTo)).ToList().Select(x => x.U.Afronden2()).ToList<double>());

                if (AOpa.Count > 0)
                {
                    Zone.Transmission.Delta_U_for = FormulasHeatTransfer.D_U_for(AOpa, UOpa);

                    // The computed value is scaled by the constant f_Delta_U_calc before use.
                    Zone.Transmission.Delta_U_for *= (Constants.f_Delta_U_calc);
                }
            }

            // Removing OnverwarmdeRuimte leaves the per-orientation sums to Buitenmilieu,
            // BuitenmilieuIndirect and TussenBuitenMilieuIndirect; parts facing unheated spaces go
            // into H_U instead.
            OutsideTypes.Remove(BegrenzingTypeEnum.OnverwarmdeRuimte);

            // Berekeningen per richting
            //============================================================================================================        

            foreach (OrientatieEnum Or in Enum.GetValues(typeof(OrientatieEnum)))
            {
                // Reset per orientation; it accumulates across outside types for that orientation
                // only.
                double H_D_or_total = 0;
                foreach (BegrenzingTypeEnum OutsideType in OutsideTypes)
                {
                    List<EnvelopePart> OpaqueParts = Zone.Facades.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> OpaqueParts2 = Zone.Roofs.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();

                    // Floors whose adjacency is one of the outside types are counted here per
                    // orientation, in addition to the ground step.
                    List<NTA8800Floor> TransparantParts1 = Zone.Floors.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<NTA8800Window> TransparantParts2 = Zone.Windows.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> TransparantParts3 = Zone.Doors.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();
                    List<EnvelopePart> TransparantParts4 = Zone.Panels.Where(x => x.Orientation == Or && x.AdjacentTo == OutsideType).ToList();

                    List<double> A = new List<double>();
                    List<double> U = new List<double>();

                    List<double> Lengths = new List<double>();
                    List<double> Psi = new List<double>();
                    List<double> r = new List<double>();

                    A.AddRange(OpaqueParts.Select(x => x.A).ToList<double>());
                    U.AddRange(OpaqueParts.Select(x => x.U.Afronden2()).ToList<double>());

                    Lengths.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(OpaqueParts.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(OpaqueParts.SelectMany(x => x.PointedThermalBridges));

                    /* Dit kan een dakkapel zijn */
                    A.AddRange(OpaqueParts2.Select(x => x.A).ToList<double>());
                    U.AddRange(OpaqueParts2.Select(x => x.U.Afronden2()).ToList<double>());

                    Lengths.AddRange(OpaqueParts2.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(OpaqueParts2.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(OpaqueParts2.SelectMany(x => x.PointedThermalBridges));

                    A.AddRange(TransparantParts1.Select(x => x.A).ToList<double>());
                    U.AddRange(TransparantParts1.Select(x => x.U.Afronden2()).ToList<double>());

                    Lengths.AddRange(TransparantParts1.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(TransparantParts1.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(TransparantParts1.SelectMany(x => x.PointedThermalBridges));

                    A.AddRange(TransparantParts2.Select(x => x.A).ToList<double>());
                    // Window U values are taken without Afronden2 in this sum.
                    U.AddRange(TransparantParts2.Select(x => x.U).ToList<double>());

                    Lengths.AddRange(TransparantParts2.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(TransparantParts2.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(TransparantParts2.SelectMany(x => x.PointedThermalBridges));

                    A.AddRange(TransparantParts3.Select(x => x.A).ToList<double>());
                    U.AddRange(TransparantParts3.Select(x => x.U.Afronden2()).ToList<double>());

                    Lengths.AddRange(TransparantParts3.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(TransparantParts3.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(TransparantParts3.SelectMany(x => x.PointedThermalBridges));

                    A.AddRange(TransparantParts4.Select(x => x.A).ToList<double>());
                    U.AddRange(TransparantParts4.Select(x => x.U.Afronden2()).ToList<double>());

                    Lengths.AddRange(TransparantParts4.SelectMany(x => x.LineairThermalBridges).Select(y => y.Length));
                    Psi.AddRange(TransparantParts4.SelectMany(x => x.LineairThermalBridges).Select(y => y.Psi));
                    r.AddRange(TransparantParts4.SelectMany(x => x.PointedThermalBridges));

                    // Orientation and type pairs without any part write nothing, so H_D_or keeps
                    // whatever entry that orientation already had.
                    if (A.Count > 0)
                    {
                        double H_D_for = 0;

                        if (RealThermalBridges)
                        {
                            H_D_for = FormulasHeatTransfer.H_D(A, U, Lengths, Psi, r);
                        }
                        else
                        {
                            // This path uses only areas, U values and Delta_U_for; the thermal
                            // bridge lists are not passed.
                            H_D_for = FormulasHeatTransfer.H_D_for(A, U, Zone.Transmission.Delta_U_for);
                        }

                        // Conservatory-facing losses are kept separately and left out of H_D.
                        // Results of all other outside types for the same orientation are summed.
                        if (OutsideType == BegrenzingTypeEnum.TussenBuitenMilieuIndirect)
                        {
                            Zone.Transmission.H_D_or_conservatories[Or] = H_D_for;
                        }
                        else
                        {
                            H_D_or_total += H_D_for;
                            // Example: for one orientation, Buitenmilieu giving 5.0 and
                            // BuitenmilieuIndirect giving 2.0 leave H_D_or at 7.0 for that
                            // orientation.
                            Zone.Transmission.H_D_or[Or] = H_D_or_total;
                        }
                    }
                }
            }

            // H_D sums every entry in H_D_or; conservatory values sit in a separate dictionary and
            // are not included.
            Zone.Transmission.H_D = Zone.Transmission.H_D_or.Values.Sum();
        }

        /// <summary>
        /// Sets U from Rc on floors, facades and roofs of the zone, its unheated conservatories and
        /// its unheated rooms; windows, doors and panels are not touched. Should run before the
        /// transfer steps, since they read these U values.
        /// </summary>
        public void CalculateHeatTransferCoefficients()
        {
            // ConvertAll is needed because a List of NTA8800Floor cannot be passed where a List of
            // EnvelopePart is expected.
            CalculateHeatTransferCoefficients(Zone.Floors.ConvertAll(x => (EnvelopePart)x));
            CalculateHeatTransferCoefficients(Zone.Facades);
            CalculateHeatTransferCoefficients(Zone.Roofs);

            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Floors.ConvertAll(f => (EnvelopePart)f)).ToList());
            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Facades).ToList());
            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentConservatories.SelectMany(c => c.Roofs).ToList());

            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentRooms.SelectMany(c => c.Floors.ConvertAll(f => (EnvelopePart)f)).ToList());
            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentRooms.SelectMany(c => c.Facades).ToList());
            CalculateHeatTransferCoefficients(Zone.UnheatedAdjacentRooms.SelectMany(c => c.Roofs).ToList());
        }

        /// <summary>
        /// Only parts with a positive Rc get a new U; all others keep the U they already hold. Rc
        /// is wrapped in a one-element list because U_T takes a list of resistances between Rsi and
        /// Rse.
        /// </summary>
        private void CalculateHeatTransferCoefficients(List<EnvelopePart> Parts)
        {
            foreach (var item in Parts)
            {
                if (item.Rc > 0)
                {
                    List<double> Rc = new List<double>() { item.Rc };
                    item.U = Formules2012.U_T(item.Rsi, Rc, item.Rse);
                }
            }
        }
        #endregion Public Methodes
    }
}
