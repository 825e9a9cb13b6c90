/*
 * Calculates, per month for one zone, the ventilation airflows, supply-air temperatures, the
 * internal reference pressure and the electricity used by fans, defrosting and grille preheating.
 * CalculateEffectiveAirFlows runs a heating pass and then a cooling pass. Each pass rebuilds the
 * reference flows and derives opening coefficients. Then, for every month, it sets the system
 * flows and the supply temperature, solves the pressure balance and spreads the resulting flows
 * into the effective-flow entries. The system is the lowercased first letter of VentilationSystem.
 * 'e' is handled as a 'd' part plus another system, weighted by fractions that are stored back
 * into Climate.VentilationInput. The energy methods read these results, so they must run
 * afterwards, with CalculateEnergyUseVentilation last.
 */
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Every public calculation reads Climate.VentilationInput and Zone and writes its results into
    /// Zone.Ventilation. The pressure and leakage steps also need Building, which they cast to
    /// Regelgeving.CommonData.Building to read Height, ConstructionYear, A_g and RenovationYear.
    /// </summary>
    public class VentilationCalculationV2
    {
        /// <summary>
        /// Only Zone gets a value here. Building and Climate stay null until they are set through
        /// their properties, and every calculation reads Climate, so both must be assigned before
        /// any call.
        /// </summary>
        public VentilationCalculationV2()
        {
            Zone = new CalculationZone();
        }

        /// <summary>
        /// Stores the three references as given, with no checks. Later calls read their inputs from
        /// them and write results into Zone.Ventilation and, for the 'e' fractions, into
        /// Climate.VentilationInput.
        /// </summary>
        public VentilationCalculationV2(NTA8800Building _Building, ClimateZone _Climate, CalculationZone _Zone)
        {
            Building = _Building;
            Climate = _Climate;
            Zone = _Zone;
        }

        public NTA8800Building Building { get; set; }
        /// <summary>
        /// Supplies the ventilation inputs through VentilationInput. Its area A_g decides whether
        /// the 'e' split is applied and scales the heat-pump boiler flows.
        /// </summary>
        public ClimateZone Climate { get; set; }
        public CalculationZone Zone { get; set; }

        /// <summary>
        /// Fills E_V_eldf for all twelve months. Every system letter gets zero except b, d and e.
        /// Those get a defrost power from the monthly defrost temperature difference and an
        /// airflow, which is turned into energy with the month length t_mi. The airflow is the
        /// heating q_V_eff_defrost, and only the 'e' branch of CalculateEffectiveAirFlows writes
        /// it, so this method must run after that one.
        /// </summary>
        public void CalculateEnergyUsageDefrosting()
        {
            // Takes the lowercased first character of the system code, so "D.5b" gives 'd'. An
            // empty code makes First() throw InvalidOperationException, and a null code throws
            // NullReferenceException at ToLower().
            char ventilationSystem = Climate.VentilationInput.VentilationSystem.ToLower().First();

            for (int mi = 0; mi < 12; mi++)
            {
                // Zeroing first means that months of systems outside b, d and e end with no
                // defrost energy, rather than keeping a value left from an earlier run.
                Zone.Ventilation.E_V_eldf[mi] = 0;

                switch (ventilationSystem)
                {
                    case 'b':
                    case 'd':
                    case 'e':
                        {
                            double t_mi = Table17_1.t_mi(mi);

                            // DT_defrost depends on the month and on whether the zone has a
                            // domestic function. The same table supplies the defrost rise that
                            // CalculateAirSupplyTemperature adds for domestic 'd' zones.
                            double DT_defrost = Table11_16.DT_defrost(mi, Zone.IsDomesticFunction);
                            double q_V_eff_defrost = Zone.Ventilation.Heating.q_V_eff_defrost[mi];
                            // A stored defrost flow of zero or less falls back to the summed
                            // effective supply flow of the heating pass, q_V_eff[q_V_SUP]. This is
                            // the case for 'b' and 'd', for which this class writes no defrost
                            // flow.
                            if (q_V_eff_defrost <= 0)
                            {
                                q_V_eff_defrost = Zone.Ventilation.Heating.q_V_eff[AirFlowType.q_V_SUP].q_V[mi];
                            }
                            
                            // The power comes from the flow and the defrost temperature
                            // difference. E_V_eldf_zi_mi then combines it with the month length
                            // t_mi from Table17_1.
                            double P_ef_dt_mi = FormulasVentilation.P_eldf_mi(q_V_eff_defrost, DT_defrost);

                            Zone.Ventilation.E_V_eldf[mi] = FormulasVentilation.E_V_eldf_zi_mi(P_ef_dt_mi, t_mi);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Fills E_V_elvv only when PreHeating is set and the system letter is 'a' or 'c'; in all
        /// other cases the array is left as it is. Each month, the grille supply flow, reduced to
        /// its preheated part, and the preheat temperature rise give a power, which the month
        /// length t_mi turns into energy. The rise comes from the heating results written by
        /// CalculateAirSupplyTemperature, so CalculateEffectiveAirFlows must run first.
        /// </summary>
        public void CalculateEnergyUsagePreHeating()
        {
            char ventilationSystem = Climate.VentilationInput.VentilationSystem.ToLower().First();

            if (Climate.VentilationInput.PreHeating)
            {
                switch (ventilationSystem)
                {
                    case 'a':
                    case 'c':
                        {
                            for (int mi = 0; mi < 12; mi++)
                            {
                                double t_mi = Table17_1.t_mi(mi);

                                // Reads the effective grille supply flow that the pressure step
                                // accumulated during the heating pass, not the reference value.
                                double q_V_nat = Zone.Ventilation.Heating.q_V_eff[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out].q_V[mi];
                                double f_prev = 1;
                                // Only a share strictly between 0 and 1 is used. For example, 0.4
                                // gives 0.4, while 0, 1, 1.5 or a negative value all keep the
                                // whole flow (factor 1).
                                if (Climate.VentilationInput.PreHeatAirFlowPart > 0 && Climate.VentilationInput.PreHeatAirFlowPart < 1)
                                {
                                    f_prev = Climate.VentilationInput.PreHeatAirFlowPart;
                                }
                                double q_V_nat_elvv_mi = FormulasVentilation.q_V_nat_elvv_mi(q_V_nat, f_prev);

                                // This monthly rise is written only by the 'a'/'c' branch of
                                // CalculateAirSupplyTemperature during the heating pass. The
                                // cooling pass resets its own copy in the cooling set, not this
                                // one.
                                double DT_preheat = Zone.Ventilation.Heating.Delta_T_preh_roosters[mi];
                                double P_elvv_mi = FormulasVentilation.P_elvv_mi(q_V_nat_elvv_mi, DT_preheat);

                                Zone.Ventilation.E_V_elvv[mi] = FormulasVentilation.E_V_elvv_zi_mi(P_elvv_mi, t_mi);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the heating pass, then the cooling pass, on the zone's two result sets. Each pass
        /// rebuilds the reference flows of both sets, so the cooling pass recomputes what the
        /// heating pass already built. Beng1 selects q_usi_spec_Beng1 and suppresses the heat-pump
        /// boiler flows. CalculateODAreq false keeps the outdoor-air flows and the recirculation
        /// factor already stored in Zone.Ventilation.
        /// </summary>
        public void CalculateEffectiveAirFlows(bool Beng1, bool CalculateODAreq)
        {
            CalculateEffectiveAirFlows(Zone.Ventilation.Heating, false, Beng1, CalculateODAreq);
            CalculateEffectiveAirFlows(Zone.Ventilation.Cooling, true, Beng1, CalculateODAreq);
        }

        /// <summary>
        /// Computes one result set. Cooling selects cooling set points, the bypass and cold
        /// recovery in the temperature step, and leaves out grille preheating. The order matters:
        /// fractions, reference flows and coefficients come first. Then, per month, come the
        /// zeroing, the system flows (which the temperature step reads for recirculation), the
        /// supply temperature, the pressure balance and finally q_V_eff[q_V_SUP].
        /// </summary>
        public void CalculateEffectiveAirFlows(ResultsVentilationAirFlows ZoneVentilation, bool Cooling, bool Beng1, bool CalculateODAreq = true)
        {
            // For 'e' the zone is split into two parts. One is a 'd' part weighted by f_BALDEC.
            // The other uses the letter taken from SystemE_VentSysOther and is weighted by
            // f_overig.
            char VentSysOp = Climate.VentilationInput.VentilationSystem.ToLower().First();

            DetermineSystemFractions(VentSysOp, out double f_BALDEC, out double f_overig);
            // Stored on the input object because CalculateEnergyUseFans reads f_BALDEC and
            // f_overig again when no fan power is known. Both values are overwritten on every
            // pass.
            Climate.VentilationInput.f_BALDEC = f_BALDEC;
            Climate.VentilationInput.f_overig = f_overig;

            // Fills Zone.Ventilation.Heating and Cooling, not only ZoneVentilation, so both sets
            // are current whichever pass is running.
            CalculateReferenceAirFlows(Beng1, CalculateODAreq);
            // Stays blank for non-'e' systems, where it is never read.
            char otherSystem = ' ';
            if (VentSysOp == 'e')
            {
                otherSystem = Climate.VentilationInput.SystemE_VentSysOther.ToLower().First();
                // Only the other system's openings get grille coefficients, scaled by f_overig.
                // The 'd' case sets both grille coefficients to zero, so the balanced part
                // contributes no grille openings to the pressure balance.
                CalculateAirFlowCoefficients(otherSystem, f_overig, ZoneVentilation);
            }
            else
            {
                // A single system takes the whole zone, so its coefficients are not scaled (factor
                // 1.0).
                CalculateAirFlowCoefficients(VentSysOp, 1.0, ZoneVentilation);
            }

            for (int mi = 0; mi < 12; mi++)
            {
                // Reset because CalculateAirSupplyTemperature adds f times its result with +=. In
                // 'e' months both parts add, which gives a weighted mean. For example, f_BALDEC
                // 0.6 at 18 and f_overig 0.4 at 5 give 0.6·18 + 0.4·5 = 12.8.
                ZoneVentilation.T_SUP_dis_out[mi] = 0.0;

                // In 'e' months the other part is computed first and the 'd' part second. One
                // pressure balance then takes both parts' flows and temperatures.
                if (VentSysOp == 'e')
                {
                    // Zeroes the month's fictitious, supply and exhaust entries and q_V_SUP once
                    // for both parts. The later += steps of both parts then add into them.
                    InitialiseEffectiveAirFlows_SUP_ETA_ODA(mi, ZoneVentilation);
                    InitialiseEffectiveAirFlows(mi, ZoneVentilation);
                    CalculateEffectiveAirFlows_SUP_ETA(otherSystem, f_overig, mi, ZoneVentilation);
                    // Read right away, because the 'd' call below assigns q_V[q_V_SUP_eff_dis_out]
                    // and q_V[q_V_ETA_eff_dis_out] with = and would replace the other part's
                    // values.
                    double q_V_SUP_eff_2 = ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi];
                    double q_V_ETA_eff_2 = ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi];
                    double Theta_SUP_dis_out_2 = CalculateAirSupplyTemperature(otherSystem, f_overig, mi, ZoneVentilation, Cooling);
 
                    // This reset clears the leak, grille, window, combustion and infiltration
                    // effective flows, but not q_V_eff of the mechanical supply and exhaust. The
                    // 'd' part's += therefore adds to the other part's mechanical flows, and those
                    // entries end up holding the sum of both.
                    InitialiseEffectiveAirFlows(mi, ZoneVentilation);
                    CalculateEffectiveAirFlows_SUP_ETA('d', f_BALDEC, mi, ZoneVentilation);
                    double q_V_SUP_eff_1 = ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi];
                    double q_V_ETA_eff_1 = ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi];
                    // Computed second, so its weighted share is added to T_SUP_dis_out after the
                    // other part's share.
                    double Theta_SUP_dis_out_1 = CalculateAirSupplyTemperature('d', f_BALDEC, mi, ZoneVentilation, Cooling);

                    // With two temperatures, the mechanical supply entry gets the 'd' temperature
                    // and all entries not covered by the fixed rules get the other part's
                    // temperature, as long as that value is above 0.
                    SetAirSupplyTemperature(mi, ZoneVentilation, Theta_SUP_dis_out_1, Theta_SUP_dis_out_2);

                    // Both parts' flows enter the mass balance. Each supply flow is taken at the
                    // density of its own supply temperature, and each exhaust flow at indoor
                    // density.
                    CalculateInternalReferencePressure(mi, ZoneVentilation, Theta_SUP_dis_out_1, q_V_SUP_eff_1, q_V_ETA_eff_1, Theta_SUP_dis_out_2, q_V_SUP_eff_2, q_V_ETA_eff_2);

                    // Only the balanced share of the outdoor-air flow is kept as the defrost flow,
                    // for example 200 × 0.6 = 120. CalculateEnergyUsageDefrosting reads this
                    // value.
                    ZoneVentilation.q_V_eff_defrost[mi] = ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f_BALDEC;
                    // The two calls add each part's supply into q_V_SUP, which was zeroed at the
                    // start of the month. The fictitious-flow copies they also make are plain
                    // assignments, so they are not doubled.
                    DetermineEffectiveAirFlows('d', f_BALDEC, mi, ZoneVentilation);
                    DetermineEffectiveAirFlows(otherSystem, f_overig, mi, ZoneVentilation);
                }
                else 
                {
                    // A single system uses one set of flows and one temperature, followed by mass
                    // flows, the pressure balance, effective mass flows and q_V_SUP, in that
                    // order.
                    InitialiseEffectiveAirFlows_SUP_ETA_ODA(mi, ZoneVentilation);
                    InitialiseEffectiveAirFlows(mi, ZoneVentilation);

                    CalculateEffectiveAirFlows_SUP_ETA(VentSysOp, 1, mi, ZoneVentilation);
                    // The return value is not needed here. With f = 1 the whole temperature goes
                    // into T_SUP_dis_out, which the following calls read.
                    CalculateAirSupplyTemperature(VentSysOp, 1, mi, ZoneVentilation, Cooling);
                    SetAirSupplyTemperature(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi]);

                    // Sets the mass flows of mechanical supply, mechanical exhaust and
                    // q_V_comb_inv before the pressure step. The supply flow is converted at the
                    // density of outdoor temperature.
                    CalculateMassFlows_SUP_ETA_comb(mi, ZoneVentilation, ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi], ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi]);
                    CalculateInternalReferencePressure(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi], ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi], ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi]);
                    // Runs after the pressure step because it converts the effective flows that
                    // step has just accumulated.
                    CalculateEffectiveMassFlows(mi, ZoneVentilation, ZoneVentilation.T_SUP_dis_out[mi]);

                    // f_overig is 1.0 here, because DetermineSystemFractions changes it only for
                    // 'e'.
                    DetermineEffectiveAirFlows(VentSysOp, f_overig, mi, ZoneVentilation);
                }
            }
        }


        /// <summary>
        /// Without the 'e' split, or when Climate.A_g is zero or less, the balanced share is 0 and
        /// the other share is 1, so the 'd' part of an 'e' zone gets weight 0. Otherwise both
        /// shares come from the total system area (the D part plus the other part) and the D part's
        /// own area.
        /// </summary>
        private void DetermineSystemFractions(char VentSysOp, out double f_BALDEC, out double f_overig)
        {
            f_BALDEC = 0.0;
            f_overig = 1.0;
            if (VentSysOp == 'e' && Climate.A_g > 0.0)
            {
                double A_sys = Climate.VentilationInput.SystemE_AreaD + Climate.VentilationInput.SystemE_AreaOther;
                double A_sys_t = Climate.VentilationInput.SystemE_AreaD;
                f_BALDEC = FormulasVentilation.f_BALDEC(A_sys, A_sys_t);
                f_overig = FormulasVentilation.f_overig(A_sys, A_sys_t);
            }
        }

        /// <summary>
        /// Adds one part's supply to q_V_eff[q_V_SUP]. For 'a' and 'c' this is the effective grille
        /// inflow found by the pressure step; for 'b' and 'd' it is the outdoor-air flow times f;
        /// other letters add nothing. The fictitious night flows are then copied from the reference
        /// set into the effective set.
        /// </summary>
        private void DetermineEffectiveAirFlows(char VentSysOp, double f, int mi, ResultsVentilationAirFlows ZoneVentilation)
        {
            switch (VentSysOp)
            {
                case 'a':
                case 'c':
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP].q_V[mi] += ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out].q_V[mi];
                    break;
                case 'b':
                case 'd':
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP].q_V[mi] += ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    break;
            }
            ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_fictief].q_V[mi] = ZoneVentilation.q_V[AirFlowType.q_V_SUP_fictief][mi];
            ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_fictief].q_V[mi] = ZoneVentilation.q_V[AirFlowType.q_V_ETA_fictief][mi];
        }

        /// <summary>
        /// Returns the month's supply temperature after distribution and adds f times it into
        /// T_SUP_dis_out. For 'a' and 'c' it is the outdoor temperature plus any grille preheat
        /// rise. For 'b' and 'd' it builds a chain starting from outdoor temperature: defrost, heat
        /// or cold recovery, recirculation, fan heat and the duct difference. It may then clamp the
        /// result to an air-handling set point, and it records the recovery, recirculation and fan
        /// rises. Any other letter returns 0 and adds nothing.
        /// </summary>
        private double CalculateAirSupplyTemperature(char VentSysOp, double f, int mi, ResultsVentilationAirFlows ZoneVentilation, bool Cooling)
        {
            double Theta_SUP_dis_out = 0;
            double Theta_e_mi = Table17_1.Theta_e_avg_mi(mi);

            // Thermische terugwinning
            double DT_hr = 0.0;
            double dT_RCA_mi = 0;
            // Ventilator in ruimte
            double dT_fan_mi = 0;

            switch (VentSysOp)
            {
                case 'a':
                case 'c':
                    {
                        // Reset on each call, so cooling passes, and heating passes without
                        // preheating, leave a zero rise for this month. This matters because
                        // CalculateEnergyUsagePreHeating reads the heating copy.
                        ZoneVentilation.Delta_T_preh_roosters[mi] = 0.0;

                        // Rooster voorverwarmer
                        if (!Cooling && Climate.VentilationInput.PreHeating)
                        {
                            // When both a maximum power and a temperature jump are given, the rise
                            // is limited by them and by the lower of the threshold and maximum
                            // temperatures; for example, a threshold of 5 and a maximum of 8 give
                            // 5. Otherwise the rise is derived only from the zone set point and
                            // the outdoor temperature.
                            if (Climate.VentilationInput.PreHeatMaximumPower > 0 && Climate.VentilationInput.PreHeatTemperatureJump > 0)
                            {
                                double Theta_min = Math.Min(Climate.VentilationInput.PreHeatTresholdTemperature, Climate.VentilationInput.PreHeatMaximumTemperature);
                                double P_max = Climate.VentilationInput.PreHeatMaximumPower;
                                double Delta_T_max = Climate.VentilationInput.PreHeatTemperatureJump;
                                ZoneVentilation.Delta_T_preh_roosters[mi] = FormulasVentilation.Delta_T_preh_roosters_zi_mi(Theta_e_mi, Theta_min, P_max, Delta_T_max);
                            }
                            else
                            {
                                ZoneVentilation.Delta_T_preh_roosters[mi] = FormulasVentilation.Delta_T_preh_roosters_zi_mi(ZoneVentilation.Theta_int_set_stc, Theta_e_mi);
                            }
                        }
                        // Grille supply enters at outdoor temperature plus the rise, for example
                        // 3.2 + 2.0 = 5.2. No duct or recovery terms apply to it.
                        Theta_SUP_dis_out = Theta_e_mi + ZoneVentilation.Delta_T_preh_roosters[mi];
                    }
                    break;
                case 'b':
                case 'd':
                    {
                        // 11.7.6.2
                        double defrost = 0;
                        // The defrost rise is used only for 'd' in a domestic zone with a positive
                        // recovery efficiency. It raises the outdoor temperature that enters
                        // recovery and the rest of the supply chain.
                        if (VentSysOp == 'd' && Zone.IsDomesticFunction && Climate.VentilationInput.EfficiencyHRU > 0)
                        {
                            defrost = Table11_16.DT_defrost(mi, Zone.IsDomesticFunction);
                        }

                        // Luchtgekoppelde luchtbehandelingskast
                        double dT_B_mi = 0;
                        // Temperaturestijging mechanische toevoer in luchtkanalen
                        // Toegepast voor luchtverwarmer en luchtkoeler
                        double T_set_stc = (Cooling ? Zone.Ventilation.Cooling.Theta_int_set_stc : Zone.Ventilation.Heating.Theta_int_set_stc);
                        // Extract air entering distribution is taken at the zone set point of
                        // Zone.Ventilation's heating or cooling set, chosen by Cooling, not at the
                        // set point of the ZoneVentilation argument.
                        double Theta_ETA_dis_in_mi = T_set_stc;
                        // Temperatuurverschil met luchtbehandelingskast
                        double Delta_T_SUP_du_nc_out_mi = 0.0;
                        double Delta_T_SUP_du_nc_in_mi = 0.0;
                        // The duct difference comes only from the length of conduit outside; the
                        // inside part stays 0. Delta_T_SUP_du therefore equals the outside value,
                        // and that value also shifts the extract temperature leaving distribution.
                        if (Climate.VentilationInput.AHUConduitLengthOutside > 0.0)
                        {
                            Delta_T_SUP_du_nc_out_mi = Table11_19.Delta_T_SUP_du_nc_in_zi_mi(mi, Climate.VentilationInput.AHUConduitLengthOutside, Climate.VentilationInput.AHUConduitInsulated);
                        }
                        double Delta_T_SUP_du = Delta_T_SUP_du_nc_out_mi + Delta_T_SUP_du_nc_in_mi;
                        double T_ETA_dis_out_mi = FormulasVentilation.Theta_ETA_dis_out_zi_mi(Theta_ETA_dis_in_mi, Delta_T_SUP_du_nc_out_mi);

                        // Warmteterugwinning
                        // Bypass is enkel relevant bij de koelvraag
                        if ( ! (Cooling && (Climate.VentilationInput.VentilationSystemBypass >= 1.0)) )
                        {
                            // Recovery is skipped only when cooling with a full bypass (1.0 or
                            // more). In heating the bypass is ignored. A partial cooling bypass,
                            // such as 0.5, keeps recovery but reduces it through f_T_bypass_mi.
                            double f_rend_iso = 0;
                            // The detailed overload needs both a positive insulation lambda and a
                            // positive thickness. Otherwise only the duct length and whether any
                            // thickness was entered are used.
                            if (Climate.VentilationInput.SupplyDuctInsulationLambda > 0 && Climate.VentilationInput.SupplyDuctInsulationThickness > 0)
                            {
                                f_rend_iso = FormulasVentilation.f_rend_iso(Climate.VentilationInput.SupplyDuctLength, Climate.VentilationInput.SupplyDuctInsulationThickness, Climate.VentilationInput.SupplyDuctInsulationLambda); 
                            }
                            else
                            {
                                bool add_insulation = Climate.VentilationInput.SupplyDuctInsulationThickness > 0;
                                f_rend_iso = FormulasVentilation.f_rend_iso(Climate.VentilationInput.SupplyDuctLength, add_insulation); 
                            }
                            // The default is 0.05. The exact code "d.5b", in any case, gives 0.02
                            // even with constant-volume control. For all other codes,
                            // constant-volume control gives 0.
                            double f_ctrl_hr = 0.05;
                            if (Climate.VentilationInput.VentilationSystem.ToLower() == "d.5b")
                            {
                                f_ctrl_hr = 0.02;
                            }
                            else if (Climate.VentilationInput.SystemConstantVolumeControl)
                            {
                                f_ctrl_hr = 0.0;
                            }
                            double f_rend_cond = 0;
                            // A condensation correction applies only when the efficiency was
                            // entered rather than taken from a table; otherwise it stays 0.
                            if (!Climate.VentilationInput.EfficiencyHRUfromTable)
                            {
                                f_rend_cond = Table11_17.f_rend_cond(Climate.VentilationInput.EfficiencyHRU);
                            }
                            double f_prac = FormulasVentilation.f_prac_hr(f_rend_iso, f_ctrl_hr, f_rend_cond, Zone.IsDomesticFunction);
                            double eta_hr = Climate.VentilationInput.EfficiencyHRU;
                            double f_T_bypass_mi = 1.0;
                            if (Cooling)
                            {
                                double T_bypass_mi = Table11_7.T_bypass_mi(mi);
                                // Applies only in cooling: the bypass reduces recovery by its
                                // monthly time share. For example, T_bypass 0.5 and bypass 0.8
                                // give 1 − 0.4 = 0.6. In heating the factor stays 1.
                                f_T_bypass_mi = Cooling ? (1.0 - T_bypass_mi * Climate.VentilationInput.VentilationSystemBypass) : 1.0;
                            }
                            // The factor is 1.02 for any air-handling location other than outside
                            // the building, and 1.0 outside. eta_x is 0.02 only inside the
                            // dwelling. The same 1.02/1.0 rule is repeated in the flow step and
                            // the outdoor-air step and must stay consistent with them.
                            double f_w_ret = (Climate.VentilationInput.AHULocation != LocationAHUType.OutsideBuilding) ? 1.02 : 1.0;
                            double eta_x = (Climate.VentilationInput.AHULocation == LocationAHUType.InDwelling) ? 0.02 : 0.0;
                            // The recovery sees outdoor air that has already been raised by the
                            // defrost rise.
                            double Theta_vent = Theta_e_mi + defrost;
                            DT_hr = FormulasVentilation.DT_hr_zi_mi(f_prac, eta_hr, f_T_bypass_mi, f_w_ret, eta_x, T_ETA_dis_out_mi, Theta_vent);
                        }
                        // Koudeterugwinning
                        else if (Cooling && Climate.VentilationInput.VentilationSystemBypass >= 1.0 && Climate.VentilationInput.ColdRecovery)
                        {
                            // Cold recovery needs cooling, a full bypass and ColdRecovery. It
                            // gives a rise only when the extract temperature (the cooling set
                            // point) is below the preheated outdoor temperature, for example 24
                            // against 27, and stays 0 otherwise.
                            double Theta_ETA_hr_mi = T_set_stc;
                            double Theta_ODA_mi = Table17_1.Theta_ODA_preh_WTWC_mi(mi);
                            if (Theta_ETA_hr_mi < Theta_ODA_mi)
                            {
                                double eta_hr = Climate.VentilationInput.EfficiencyHRU;
                                double T_C_mi = Table11_7.T_C_mi(mi);
                                DT_hr = FormulasVentilation.DT_hr_zi_mi(Theta_ETA_hr_mi, Theta_ODA_mi, eta_hr, T_C_mi);
                            }
                        }

                        // 11.7.5.4 Recirculatie
                        // Temperatuur mechanische toevoer luchtstroom, na warmteterugwinning (incl. ETA uit ruimtes)
                        double Theta_SUP_hr_mi = FormulasVentilation.Theta_SUP_hr_zi_mi(Theta_e_mi, defrost, dT_B_mi, DT_hr);
                        // Recirculation is mixed in only for a positive percentage, on top of the
                        // temperature after recovery computed above. Its flow is the month's
                        // exhaust entry set by CalculateEffectiveAirFlows_SUP_ETA, which is why
                        // that call must precede this method. Heating scales it by the
                        // recirculation factor from CalculateReferenceAirFlows_ODA_req; cooling
                        // uses 1.
                        if (Climate.VentilationInput.PercentageRecirculation > 0)
                        {
                            double q_V_RCA_req = ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi];
                            double f_terugregel_recirculatie = (Cooling) ? 1 : Zone.Ventilation.f_terugregel_recirculatie;
                            double q_V_RCA_eff = FormulasVentilation.q_V_RCA_zi_mi(q_V_RCA_req, f_terugregel_recirculatie);
                            double q_V_SUP_req = ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi];
                            double q_V_SUP_RCA = FormulasVentilation.q_V_SUP_RCA_zi_mi(q_V_SUP_req, q_V_RCA_eff);
                            dT_RCA_mi = FormulasVentilation.DT_RCA_zi_mi(q_V_RCA_eff, q_V_SUP_RCA, T_ETA_dis_out_mi, Theta_SUP_hr_mi);
                        }

                        // Fan heat in cooling is zero when the stated efficiency includes
                        // dissipation and there is no bypass; otherwise it is 0.7 for domestic
                        // zones and 1.5 for other zones. In heating it is 0 or 1, depending on the
                        // same dissipation flag.
                        if (Cooling)
                        {
                            if (Climate.VentilationInput.EfficiencyIncludesDissipation && Climate.VentilationInput.VentilationSystemBypass <= 0.0)
                            {
                                dT_fan_mi = 0;
                            }
                            else
                            {
                                dT_fan_mi = Zone.IsDomesticFunction ? 0.7 : 1.5;
                            }
                        }
                        else
                        {
                            dT_fan_mi = (Climate.VentilationInput.EfficiencyIncludesDissipation) ? 0 : 1;
                        }

                        // 11.7.6 Verwarmers
                        // Primaire verwarmers
                        double dT_hp = 0;
                        // The primary heater, reheater, cooler and dT_B rises are all zero at this
                        // point. The inlet temperature is therefore built only from the outdoor,
                        // defrost, recovery, recirculation and fan terms.
                        double dT_hu = 0;
                        double dT_c = 0;

                        // Temperatuurverschillen voor en achter extra verwarmer en koeler
                        double T_SUP_dis_in_mi = FormulasVentilation.T_SUP_dis_in_zi_mi(Theta_e_mi, defrost, dT_B_mi, DT_hr, dT_RCA_mi, dT_c, dT_hp, dT_hu, dT_fan_mi);
                        // The outlet temperature follows from the inlet temperature and the total
                        // duct difference.
                        Theta_SUP_dis_out = FormulasVentilation.T_SUP_dis_out_zi_mi(T_SUP_dis_in_mi, Delta_T_SUP_du);

                        // Luchtgekoppelde bij mechanische toevoer
                        if (Climate.VentilationInput.AHULocation != LocationAHUType.OutsideBuilding)
                        {
                            // An air heater or cooler counts only when the air-handling unit is
                            // not outside the building. The target comes from Table11_15 for the
                            // zone's first usage function, so UsageFunctions must not be empty.
                            // With both present, the target replaces the temperature. With cooling
                            // only, it caps it (target 16 and computed 19 give 16). With heating
                            // only, it raises it (computed 19 stays 19). The inlet temperature is
                            // then recomputed from the new outlet value.
                            if (Climate.VentilationInput.AHUAirCooling || Climate.VentilationInput.AHUAirHeating)
                            {
                                double T_SUP_dis_out_max = Table11_15.Theta_SUP_dis_out_zi_mi(Zone.UsageFunctions[0].Function, mi);

                                // Luchtgekoppelde luchtbehandeling
                                if (Climate.VentilationInput.AHUAirCooling && Climate.VentilationInput.AHUAirHeating)
                                {
                                    Theta_SUP_dis_out = T_SUP_dis_out_max;
                                }
                                else if (Climate.VentilationInput.AHUAirCooling)
                                {
                                    if (T_SUP_dis_out_max < Theta_SUP_dis_out)
                                    {
                                        Theta_SUP_dis_out = T_SUP_dis_out_max;
                                    }
                                }
                                else if (Climate.VentilationInput.AHUAirHeating)
                                {
                                    if (T_SUP_dis_out_max > Theta_SUP_dis_out)
                                    {
                                        Theta_SUP_dis_out = T_SUP_dis_out_max;
                                    }
                                }

                                T_SUP_dis_in_mi = FormulasVentilation.T_SUP_dis_in_zi_mi(Theta_SUP_dis_out, Delta_T_SUP_du);
                            }
                        }

                        // Luchtgekoppelde koeler
                        if (Cooling && Climate.VentilationInput.AHUAirCooling)
                        {
                            // Cooler energy is computed from the supply flow entering
                            // distribution, the clamped inlet temperature, the temperature after
                            // recirculation, the density there and the month length. Q_AHU_in_req
                            // then applies the factor 0.98, and dT_c is the matching temperature
                            // difference.
                            double q_V_SUP_req = ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi];
                            double T_SUP_dis_in_2_mi = T_SUP_dis_in_mi;
                            double Theta_SUP_RCA_mi = FormulasVentilation.Theta_SUP_RCA_zi_mi(Theta_SUP_hr_mi, dT_RCA_mi);
                            // Density of the supply air after recirculation; adding 273 turns
                            // Celsius into kelvin.
                            double rho_SUP_mi = FormulasVentilation.rho_T(273.0 + Theta_SUP_RCA_mi);
                            ZoneVentilation.Q_AHU_in_air[mi] = FormulasVentilation.Q_C_AHU_in_air_zi_mi(q_V_SUP_req, T_SUP_dis_in_2_mi, Theta_SUP_RCA_mi, rho_SUP_mi, Table17_1.t_mi(mi));
                            ZoneVentilation.Q_AHU_in_req[mi] = FormulasVentilation.Q_AHU_in_req_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], 0.98);
                            dT_c = FormulasVentilation.Delta_Theta_c_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], q_V_SUP_req, rho_SUP_mi, Table17_1.t_mi(mi));
                        }

                        // Luchtgekoppelde verwarmer
                        if (!Cooling && Climate.VentilationInput.AHUAirHeating)
                        {
                            // The heater counterpart of the cooler step. Its base temperature also
                            // includes the cooler and primary heater rises, both zero here, and
                            // its outputs go to the same Q_AHU_in_air and Q_AHU_in_req arrays.
                            double q_V_SUP_req = ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi];
                            double T_SUP_dis_in_2_mi = T_SUP_dis_in_mi;
                            double Theta_SUP_hu_mi = FormulasVentilation.Theta_SUP_hu_zi_mi(Theta_SUP_hr_mi, dT_RCA_mi, dT_c, dT_hp);
                            double rho_SUP_mi = FormulasVentilation.rho_T(273.0 + Theta_SUP_hu_mi);
                            ZoneVentilation.Q_AHU_in_air[mi] = FormulasVentilation.Q_H_AHU_in_air_zi_mi(q_V_SUP_req, T_SUP_dis_in_2_mi, Theta_SUP_hu_mi, rho_SUP_mi, Table17_1.t_mi(mi));
                            ZoneVentilation.Q_AHU_in_req[mi] = FormulasVentilation.Q_AHU_in_req_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], 0.98);
                            dT_hu = FormulasVentilation.Delta_Theta_rh_zi_mi(ZoneVentilation.Q_AHU_in_air[mi], q_V_SUP_req, rho_SUP_mi, Table17_1.t_mi(mi));
                        }

                        // Only the 'b'/'d' branch stores these components, so 'a' and 'c' months
                        // leave the previous values in place.
                        ZoneVentilation.Delta_Theta_hr[mi] = DT_hr;
                        ZoneVentilation.Delta_Theta_rca[mi] = dT_RCA_mi;
                        ZoneVentilation.Delta_Theta_fan[mi] = dT_fan_mi;
                    }
                    break;
            }

            // Adds the weighted share but returns the unweighted temperature, which the 'e' path
            // passes to SetAirSupplyTemperature and to the pressure step.
            ZoneVentilation.T_SUP_dis_out[mi] += Theta_SUP_dis_out * f;
            return Theta_SUP_dis_out;
        }

        /// <summary>
        /// Sets the month's supply temperature and b_ve for every AirFlowType value, so q_V_eff
        /// needs an entry for each enum member. Window, infiltration and leak flows, and grille
        /// supply without preheating, enter at outdoor temperature. Fictitious night flows use the
        /// night outdoor temperature, and q_V_ETA_fict_in_dis_out and q_V_ETA_fict_out_dis_in use
        /// the set point. All others use the supply temperature. The default −1 for the second
        /// temperature means that one value covers all of them.
        /// </summary>
        private void SetAirSupplyTemperature(int mi, ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP_dis_out, double Theta_SUP_dis_out_2 = -1)
        {
            double Theta_e_mi = Table17_1.Theta_e_avg_mi(mi);
            foreach (AirFlowType afType in (AirFlowType[])Enum.GetValues(typeof(AirFlowType)))
            {
                if (afType == AirFlowType.q_V_eff_win || afType == AirFlowType.q_V_eff_inf ||
                    afType == AirFlowType.q_V_leak || afType == AirFlowType.q_V_leak_eff ||
                    (afType == AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out && !Climate.VentilationInput.PreHeating))
                {
                    ZoneVentilation.q_V_eff[afType].T_sup[mi] = Theta_e_mi;
                }
                else if (afType == AirFlowType.q_V_SUP_fictief || afType == AirFlowType.q_V_ETA_fictief)
                {
                    ZoneVentilation.q_V_eff[afType].T_sup[mi] = Table17_1.Theta_e_argII_mi(mi);
                }
                else if (afType == AirFlowType.q_V_ETA_fict_in_dis_out || afType == AirFlowType.q_V_ETA_fict_out_dis_in)
                {
                    ZoneVentilation.q_V_eff[afType].T_sup[mi] = ZoneVentilation.Theta_int_set_stc;
                }
                else if (Theta_SUP_dis_out_2 > 0)
                {
                    // The second temperature counts only when it is above 0. In that case the
                    // mechanical supply entry keeps the first ('d') temperature and every
                    // remaining entry gets the second; an 'e' value of 0 or below falls back to
                    // the first for all entries.
                    if (afType == AirFlowType.q_V_SUP_eff_dis_out)
                    {
                        ZoneVentilation.q_V_eff[afType].T_sup[mi] = Theta_SUP_dis_out;
                    }
                    else
                    {
                        ZoneVentilation.q_V_eff[afType].T_sup[mi] = Theta_SUP_dis_out_2;
                    }
                }
                else
                {
                    ZoneVentilation.q_V_eff[afType].T_sup[mi] = Theta_SUP_dis_out;
                }

                // b_ve is derived per flow from the set point, that flow's supply temperature and
                // the monthly average outdoor temperature.
                ZoneVentilation.q_V_eff[afType].b_ve[mi] = FormulasEnergyNeeds.b_v_k_HC_mi(ZoneVentilation.Theta_int_set_stc, ZoneVentilation.q_V_eff[afType].T_sup[mi], Theta_e_mi);
            }
        }

        /// <summary>
        /// Finds, for each height band, the internal reference pressure at which all mass flows
        /// into and out of the zone balance, then adds the resulting flows into the effective
        /// entries. The band layout depends on building height, construction year and ground floor:
        /// one band below 15 m, two bands from 15 up to 50 m, three bands from 50 m. Rows are bands
        /// and columns are paths; every coefficient is split over them so its total is kept. The
        /// effective entries must be zeroed beforehand, because results are added with +=.
        /// </summary>
        private void CalculateInternalReferencePressure(int mi, ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP, double q_V_SUP, double q_V_ETA, 
            double Theta_SUP_2 = 0.0, double q_V_SUP_2 = 0.0, double q_V_ETA_2 = 0.0)
        {
            // The balance tolerance is 0.9, rising in steps for large required flows: whole
            // thousands times 0.9. For example, 2500 gives 2 × 0.9 = 1.8, while anything up to
            // 1999 keeps 0.9.
            double deltaP_eps = 0.9;
            // The sum of required inflows: outdoor air, combustion, windows, fictitious night
            // supply and the reference leak flow. q_V_comb_inv is subtracted, and since it is
            // stored negative this adds its size.
            double q_V_int_req_mi = ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] + ZoneVentilation.q_V[AirFlowType.q_V_comb][mi] - ZoneVentilation.q_V[AirFlowType.q_V_comb_inv][mi] + ZoneVentilation.q_V[AirFlowType.q_V_eff_win][mi] + ZoneVentilation.q_V[AirFlowType.q_V_SUP_fictief][mi] + ZoneVentilation.q_V1_lea_ref;
            if (q_V_int_req_mi > 1000)
            {
                deltaP_eps = ( (int)q_V_int_req_mi / 1000 ) * 0.9;
            }

            double height = ((Regelgeving.CommonData.Building)Building).Height;
            double[] P_z_ref;
            double[] accumulationFactors;
            double[,] height_f;
            double[,] privateDistances;
            double[,] windwardLeewardRoof;
            double[,] reduction;

            double[,] height_f_2;
            double[,] privateDistances_2;
            double[,] morterAreaSupply;
            double[,] morterAreaExhaust;
            double[,] morterAreaRoof;
            double[,] morterAreaFloor;
            double[,] morterAreaEtaDu;

            // Woongebouw lager dan 15, voor 1992, geen begane gondvloer op bodem
            if (height < 15 && ((Regelgeving.CommonData.Building)Building).ConstructionYear < 1992 && !Building.GroundFloorSoil)
            {
                // Applies below 15 m, built before 1992 and with no ground floor on soil. There is
                // one band with four paths: windward and leeward at half height, roof at full
                // height, and floor at 0. Leakage is split 0.35/0.35/0.15/0.15, and grille, window
                // and combustion openings are split half and half over windward and leeward. For
                // example, a height of 10 gives path heights 5, 5, 10 and 0.
                P_z_ref = new double[1];
                accumulationFactors = new double[]{ 1 };
                height_f = new double[,]
                {
                  { 0.5 * height, 0.5 * height, height, 0 }, 
                };
                privateDistances = new double[,]
                {
                  { 0.5 * height, 0.5 * height, 0, 0 }
                };

                // The second height set, used for the opening paths, has zeros in the roof and
                // floor columns. The zero test in the iteration skips those columns when taking
                // the pressure range.
                height_f_2 = new double[,]
                {
                  { 0.5 * height, 0.5 * height, 0, 0 }, 
                };
                privateDistances_2 = new double[,]
                {
                  { 0.5 * height, 0.5 * height, 0, 0 }
                };
                
                // Only sized here; it is filled with the pressure coefficients after the branches.
                windwardLeewardRoof = new double[height_f.GetLength(0), 4];
                reduction = new double[,]
                {
                    { 0.35 * ZoneVentilation.C_lea, 0.35 * ZoneVentilation.C_lea, 0.15 * ZoneVentilation.C_lea, 0.15 * ZoneVentilation.C_lea }
                };
                morterAreaSupply = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0, 0 }
                };
                morterAreaExhaust = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0, 0 }
                };
                morterAreaRoof = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0, 0 }
                };
                morterAreaFloor = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0, 0 }
                };
                morterAreaEtaDu = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0, 0 }
                };
            }
            // Woongebouw lager dan 15, overige bouwperiodes
            else if (height < 15)
            {
                // Applies to other buildings below 15 m. There is one band with three paths (no
                // floor), and leakage is split 0.4/0.4/0.2.
                P_z_ref = new double[1];
                accumulationFactors = new double[] { 1 };
                height_f = new double[,]
                {
                    { 0.5 * height, 0.5 * height, height }
                };
                privateDistances = new double[,]
                {
                    { 0.5 * height, 0.5 * height, 0 }
                };

                height_f_2 = new double[,]
                {
                    { 0.5 * height, 0.5 * height, 0 }
                };
                privateDistances_2 = new double[,]
                {
                    { 0.5 * height, 0.5 * height, 0 }
                };

                windwardLeewardRoof = new double[height_f.GetLength(0), 3];
                reduction = new double[,]
                {
                    { 0.4 * ZoneVentilation.C_lea, 0.4 * ZoneVentilation.C_lea, 0.2 * ZoneVentilation.C_lea }
                };
                morterAreaSupply = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0 }
                };
                morterAreaExhaust = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0 }
                };
                morterAreaRoof = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0 }
                };
                morterAreaFloor = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0 }
                };
                morterAreaEtaDu = new double[,]
                {
                    { 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0 }
                };
            }
            // Woongebouw hoger dan 50
            else if (height >= 50)
            {
                // From 50 m there are three bands, covering 15 m, 35 m and the rest, with
                // fractions 15/h, 35/h and (h − 50)/h that sum to 1. Path heights sit at the band
                // middles: 7.5, 32.5 and 50 + (h − 50)/2. Each column's leakage shares add up to
                // half of C_lea. With h = 60 and C_lea 1, the shares are 0.125, 0.2917 and 0.0833,
                // and the fractions are 0.25, 0.583 and 0.167.
                P_z_ref = new double[3];
                accumulationFactors = new double[] { 15.0 / height, 35.0 / height, (height - 50) / height };
                height_f = new double[,]
                {
                    { 7.5, 7.5 }, { 32.5, 32.5 }, { 50 + (height - 50)/2 , 50 + (height - 50) / 2 }
                };
                privateDistances = new double[,]
                {
                    { 7.5, 7.5 }, { 32.5, 32.5 }, { 50 + (height - 50) / 2, 50 + (height - 50) / 2 }
                };

                height_f_2 = new double[,]
                {
                    { 7.5, 7.5 }, { 32.5, 32.5 }, { 50 + (height - 50) / 2, 50 + (height - 50) / 2 }
                };
                privateDistances_2 = new double[,]
                {
                    { 7.5, 7.5 }, { 32.5, 32.5 }, { 50 + (height - 50) / 2, 50 + (height - 50) / 2 }
                };

                windwardLeewardRoof = new double[height_f.GetLength(0), 2];
                reduction = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_lea, 0.5 * (15.0 / height) * ZoneVentilation.C_lea },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_lea, 0.5 * (35.0 / height) * ZoneVentilation.C_lea },
                    {
                        0.5 * ZoneVentilation.C_lea - 0.5 * (15.0 / height) * ZoneVentilation.C_lea - 0.5 * (35.0 / height) * ZoneVentilation.C_lea,
                        0.5 * ZoneVentilation.C_lea - 0.5 * (15.0 / height) * ZoneVentilation.C_lea - 0.5 * (35.0 / height) * ZoneVentilation.C_lea
                    }
                };
                morterAreaSupply = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi],
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi]
                    }
                };
                morterAreaExhaust = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi],
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi]
                    }
                };
                morterAreaRoof = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi],
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi]
                    }
                };
                morterAreaFloor = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi],
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi]
                    }
                };
                morterAreaEtaDu = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] },
                    { 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi],
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 
                        0.5 * (35.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi]
                    }
                };
            }
            // Woongebouw hoger dan 15
            else
            {
                // From 15 up to 50 m there are two bands, the lowest 15 m and the rest, with
                // fractions 15/h and (h − 15)/h. With h = 30 both fractions are 0.5, the upper
                // band's middle is 22.5, and each leakage share is 0.25 · C_lea.
                P_z_ref = new double[2];
                accumulationFactors = new double[] { 15.0 / height, (height - 15) / height };
                height_f = new double[,]
                {
                    { 7.5, 7.5 }, { 15 + (height - 15)/2, 15 + (height - 15) / 2 }
                };
                privateDistances = new double[,]
                {
                    { 7.5, 7.5 }, { 15 + (height - 15) / 2, 15 + (height - 15) / 2 }
                };

                height_f_2 = new double[,]
                {
                    { 7.5, 7.5 }, { 15 + (height - 15) / 2, 15 + (height - 15) / 2 }
                };
                privateDistances_2 = new double[,]
                {
                    { 7.5, 7.5 }, { 15 + (height - 15) / 2, 15 + (height - 15) / 2 }
                };

                windwardLeewardRoof = new double[height_f.GetLength(0), 2];
                reduction = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_lea, 0.5 * (15.0 / height) * ZoneVentilation.C_lea },
                    {
                        0.5 * ZoneVentilation.C_lea - 0.5 * (15.0 / height) * ZoneVentilation.C_lea, 
                        0.5 * ZoneVentilation.C_lea - 0.5 * (15.0 / height) * ZoneVentilation.C_lea
                    }
                };
                morterAreaSupply = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi], 
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi]
                    }
                };
                morterAreaExhaust = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi], 
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_ETA_ODA][mi]
                    }
                };
                morterAreaRoof = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi], 
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_win][mi]
                    }
                };
                morterAreaFloor = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi], 
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_eff_inf][mi]
                    }
                };
                morterAreaEtaDu = new double[,]
                {
                    { 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] },
                    {
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi], 
                        0.5 * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi] - 0.5 * (15.0 / height) * ZoneVentilation.C_req[AirFlowType.q_V_comb][mi]
                    }
                };
            }

            // Fills the pressure coefficients per band and path from the first height set. The
            // roof and floor columns are filled only when the layout has them.
            for (int i = 0; i < windwardLeewardRoof.GetLength(0); i++)
            {
                windwardLeewardRoof[i, 0] = Table11_3.C_p_windward(height_f[i, 0]);
                windwardLeewardRoof[i, 1] = Table11_3.C_p_leeward(height_f[i, 1]);
                if (windwardLeewardRoof.GetLength(1) > 2)
                {
                    windwardLeewardRoof[i, 2] = Table11_3.C_p_roof(height_f[i, 2]);
                }
                if (windwardLeewardRoof.GetLength(1) > 3)
                {
                    windwardLeewardRoof[i, 3] = Table11_3.C_p_floor(height_f[i, 3]);
                }
            }

            // Celsius values are made absolute with + 273 before densities are taken. rho_SUP_2 is
            // used only when a second supply temperature above 0 was given; with the default 0 it
            // is simply the density at 273 K.
            double Theta_e_avg = Table17_1.Theta_e_avg_mi(mi);
            double T_e_avg = Theta_e_avg + 273.0;
            double T_int = ZoneVentilation.Theta_int_set_stc + 273.0;
            double rho_e_avg = FormulasVentilation.rho_T(T_e_avg);
            double rho_int = FormulasVentilation.rho_T(T_int);
            double rho_SUP = FormulasVentilation.rho_T(Theta_SUP + 273.0);
            double rho_SUP_2 = FormulasVentilation.rho_T(Theta_SUP_2 + 273.0);
            double u_site = Table17_1.u_site_mi(mi);

            // The bands are solved one after another, and each keeps its own pressure estimate in
            // P_z_ref[zi].
            for (int zi = 0; zi < P_z_ref.Count(); zi++)
            {
                P_z_ref[zi] = 0.0;
                // The start values of ±1000 are replaced by the first path pressures, so the range
                // becomes that of the actual path pressures.
                double P_i_path_min = 1000;
                double P_i_path_max = -1000;

                // 11.7.3.2 
                for (int b = 0; b < height_f.GetLength(1); b++)
                {
                    // analoog effect
                    privateDistances[zi, b] = FormulasVentilation.P_e_path_i_zi_mi(Theta_e_avg, windwardLeewardRoof[zi, b], u_site, height_f[zi, b]);
                    // From here on, privateDistances holds the outside pressure of each path
                    // instead of a height. The iteration and the distribution step both read it as
                    // a pressure.
                    P_i_path_min = Math.Min(P_i_path_min, privateDistances[zi, b]);
                    P_i_path_max = Math.Max(P_i_path_max, privateDistances[zi, b]);
                    // Opening paths with height 0 are left out of the range, and their
                    // privateDistances_2 entries stay 0.
                    if (height_f_2[zi, b] != 0.0)
                    {
                        privateDistances_2[zi, b] = FormulasVentilation.P_e_path_i_zi_mi(Theta_e_avg, windwardLeewardRoof[zi, b], u_site, height_f_2[zi, b]);
                        P_i_path_min = Math.Min(P_i_path_min, privateDistances_2[zi, b]);
                        P_i_path_max = Math.Max(P_i_path_max, privateDistances_2[zi, b]);
                    }
                }

                // The first guess is the middle of the outside pressure range (for example, −3 and
                // 5 give 1), turned into a reference pressure at the band's first path height.
                double P_i_path_est = (P_i_path_min + P_i_path_max) / 2;
                P_z_ref[zi] = FormulasVentilation.P_z_ref_est(P_i_path_est, rho_int, height_f[zi, 0]);

                // deltaP_p is the step used while searching for a bracket. iteratenr tracks the
                // stage: 1 for the first guess, 2 for stepping, 3 for bisection.
                double deltaP_p = 2.0;
                double P_z_k_0 = 0.0;
                double q1 = 0.0;
                double q2 = 0.0;
                double f1 = 0.0;
                double f2 = 0.0;
                double y_k = 0.0;
                bool iterating = true;
                int iteratenr = 1;
                int iterations = 0;
                int iteratemax = 400;
                double q_V_tot_kij = 0;
                // Iterate
                while (iterating)
                {
                    // The sum is reset on each pass. Despite its name, it accumulates mass flows,
                    // that is, volume flow times density.
                    q_V_tot_kij = 0;

                    // stroming
                    for (int b = 0; b < height_f.GetLength(1); b++)
                    {
                        double rho_g;
                        double q_V_k_ij;

                        // 11.7.2.2.3.1
                        double P_z_path = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref[zi], height_f[zi, b], T_int);
                        double DP_path = FormulasVentilation.DP_path_i_zi_mi(privateDistances[zi, b], P_z_path);
                        // On a leakage path with exponent 0.67, a positive difference is treated
                        // as inflow with outdoor density. Otherwise the flow is negated and uses
                        // indoor density.
                        if (DP_path > 0)
                        {
                            rho_g = rho_e_avg;
                            q_V_k_ij = FormulasVentilation.q_V(reduction[zi, b], DP_path, 0.67);
                        }
                        else
                        {
                            rho_g = rho_int;
                            q_V_k_ij = -FormulasVentilation.q_V(reduction[zi, b], DP_path, 0.67);
                        }
                        double q_m_k_ij = FormulasVentilation.q_m(rho_g, q_V_k_ij);

                        // 11.7.2.2.3.2
                        double P_z_path_2 = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref[zi], height_f_2[zi, b], T_int);
                        double DP_path_2 = FormulasVentilation.DP_path_i_zi_mi(privateDistances_2[zi, b], P_z_path_2);
                        double q_m_k_ij_win = 0.0;
                        double q_m_k_ij_sup = 0.0;
                        double q_m_k_ij_eta = 0.0;
                        double q_m_k_ij_sup_fict = 0.0;
                        double q_m_k_ij_eta_fict = 0.0;
                        // Openings use exponent 0.5 and the same sign rule. All five opening
                        // shares of this path use the same pressure difference.
                        if (DP_path_2 > 0)
                        {
                            rho_g = rho_e_avg;
                            double q_V_k_ij_win = FormulasVentilation.q_V(morterAreaSupply[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_sup = FormulasVentilation.q_V(morterAreaExhaust[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_eta = FormulasVentilation.q_V(morterAreaEtaDu[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_sup_fict = FormulasVentilation.q_V(morterAreaRoof[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_eta_fict = FormulasVentilation.q_V(morterAreaFloor[zi, b], DP_path_2, 0.5);
                            q_m_k_ij_win = FormulasVentilation.q_m(rho_g, q_V_k_ij_win);
                            q_m_k_ij_sup = FormulasVentilation.q_m(rho_g, q_V_k_ij_sup);
                            q_m_k_ij_eta = FormulasVentilation.q_m(rho_g, q_V_k_ij_eta);
                            q_m_k_ij_sup_fict = FormulasVentilation.q_m(rho_g, q_V_k_ij_sup_fict);
                            q_m_k_ij_eta_fict = FormulasVentilation.q_m(rho_g, q_V_k_ij_eta_fict);
                        }
                        else
                        {
                            rho_g = rho_int;
                            double q_V_k_ij_win = -FormulasVentilation.q_V(morterAreaSupply[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_sup = -FormulasVentilation.q_V(morterAreaExhaust[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_eta = -FormulasVentilation.q_V(morterAreaEtaDu[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_sup_fict = -FormulasVentilation.q_V(morterAreaRoof[zi, b], DP_path_2, 0.5);
                            double q_V_k_ij_eta_fict = -FormulasVentilation.q_V(morterAreaFloor[zi, b], DP_path_2, 0.5);
                            q_m_k_ij_win = FormulasVentilation.q_m(rho_g, q_V_k_ij_win);
                            q_m_k_ij_sup = FormulasVentilation.q_m(rho_g, q_V_k_ij_sup);
                            q_m_k_ij_eta = FormulasVentilation.q_m(rho_g, q_V_k_ij_eta);
                            q_m_k_ij_sup_fict = FormulasVentilation.q_m(rho_g, q_V_k_ij_sup_fict);
                            q_m_k_ij_eta_fict = FormulasVentilation.q_m(rho_g, q_V_k_ij_eta_fict);
                        }

                        // Inflows are added with the sign q_V gives them and outflows negated, and
                        // the iteration drives this total towards zero.
                        q_V_tot_kij += q_m_k_ij + q_m_k_ij_win + q_m_k_ij_sup + q_m_k_ij_eta + q_m_k_ij_sup_fict + q_m_k_ij_eta_fict;
                    }

                    // 11.7.2.2.3.3
                    foreach (AirFlowType afType in new List<AirFlowType> { AirFlowType.q_V_SUP_eff_dis_out, AirFlowType.q_V_ETA_eff_dis_out, AirFlowType.q_V_comb_inv, AirFlowType.q_V_SUP_fictief, AirFlowType.q_V_ETA_fictief })
                    {
                        // Mechanical, combustion and fictitious flows are added once per band,
                        // scaled by the band's fraction. With a second supply temperature, both
                        // parts' supply and exhaust flows count, each supply at its own density.
                        // Otherwise, positive flows use supply, indoor or outdoor density
                        // depending on their kind, and non-positive flows use indoor density.
                        if (Theta_SUP_2 > 0)
                        {
                            if (afType == AirFlowType.q_V_SUP_eff_dis_out)
                            {
                                q_V_tot_kij += FormulasVentilation.q_m(rho_SUP, q_V_SUP) * accumulationFactors[zi];
                                q_V_tot_kij += FormulasVentilation.q_m(rho_SUP_2, q_V_SUP_2) * accumulationFactors[zi];
                            }
                            else if (afType == AirFlowType.q_V_ETA_eff_dis_out)
                            {
                                q_V_tot_kij += FormulasVentilation.q_m(rho_int, q_V_ETA) * accumulationFactors[zi];
                                q_V_tot_kij += FormulasVentilation.q_m(rho_int, q_V_ETA_2) * accumulationFactors[zi];
                            }
                            else
                            {
                                if (ZoneVentilation.q_V[afType][mi] > 0)
                                {
                                    q_V_tot_kij += FormulasVentilation.q_m(rho_e_avg, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                                }
                                else
                                {
                                    q_V_tot_kij += FormulasVentilation.q_m(rho_int, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                                }
                            }
                        }
                        else
                        {
                            if (ZoneVentilation.q_V[afType][mi] > 0)
                            {
                                if (afType == AirFlowType.q_V_SUP_eff_dis_out)
                                {
                                    q_V_tot_kij += FormulasVentilation.q_m(rho_SUP, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                                }
                                else if (afType == AirFlowType.q_V_ETA_eff_dis_out)
                                {
                                    q_V_tot_kij += FormulasVentilation.q_m(rho_int, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                                }
                                else
                                {
                                    q_V_tot_kij += FormulasVentilation.q_m(rho_e_avg, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                                }
                            }
                            else
                            {
                                q_V_tot_kij += FormulasVentilation.q_m(rho_int, ZoneVentilation.q_V[afType][mi]) * accumulationFactors[zi];
                            }
                        }
                    }

                    // Iteration method: Sideways-step secant method
                    if (iteratenr == 1)
                    {
                        // Stage 1 tests the first guess and, if it is outside tolerance, tries a
                        // value 2 higher. Stage 2 switches to bisection once the two residuals
                        // differ in sign. Otherwise it keeps the point with the smaller residual
                        // and steps 2 from it in the direction given by the slope and residual
                        // signs. Example: 1 → 5 and 3 → 8 keep point 1 and try −1. If that gives
                        // −2, the signs differ and bisection starts at 0.
                        f1 = P_z_ref[zi];
                        q1 = q_V_tot_kij;
                        if (Math.Abs(q_V_tot_kij) <= deltaP_eps)
                        {
                            iterating = false;
                        }
                        else
                        {
                            iteratenr = 2;
                            P_z_ref[zi] = f1 + deltaP_p;
                        }
                    }
                    else if (iteratenr == 2)
                    {
                        // Stage 2 always compares the newest point with the one kept in f1 and q1.
                        f2 = P_z_ref[zi];
                        q2 = q_V_tot_kij;
                        if (Math.Abs(q_V_tot_kij) <= deltaP_eps)
                        {
                            iterating = false;
                        }
                        else if (Math.Sign(q1) != Math.Sign(q2))
                        {
                            iteratenr = 3;
                            P_z_ref[zi] = (f1 + f2) / 2;
                        }
                        else
                        {
                            // aangenomen dat q2 beter werkt dan q1
                            double sign_f_tot = Math.Sign(f2 - f1) * Math.Sign(q2 - q1);
                            if (Math.Abs(q1) > Math.Abs(q2))
                            {
                                f1 = f2;
                                q1 = q2;
                            }
                            sign_f_tot = Math.Sign(q1) * sign_f_tot;
                            // A zero sign, which comes from equal residuals or equal points, is
                            // replaced by 1 so the step still moves downward.
                            if (sign_f_tot == 0)
                            {
                                sign_f_tot = 1;
                            }
                            P_z_ref[zi] = f1 - deltaP_p * sign_f_tot;
                        }
                    }
                    else
                    {
                        y_k = P_z_ref[zi];
                        P_z_k_0 = q_V_tot_kij;
                        if (Math.Abs(q_V_tot_kij) <= deltaP_eps)
                        {
                            iterating = false;
                        }
                        else
                        {
                            // Bisection keeps the bracket: the new point replaces the end whose
                            // residual has the same sign.
                            if (Math.Sign(P_z_k_0) == Math.Sign(q1))
                            {
                                f1 = y_k;
                                q1 = P_z_k_0;
                            }
                            else
                            {
                                f2 = y_k;
                                q2 = P_z_k_0;
                            }
                            P_z_ref[zi] = (f1 + f2) / 2;
                        }
                    }

                    // More than 400 evaluations for one band throw a plain Exception, which
                    // propagates out of CalculateEffectiveAirFlows.
                    iterations++;
                    if (iterations > iteratemax)
                    {
                        throw new Exception("Exceeded maximum number of iterations");
                    }
                }

                // Each band writes into the same month slot, so with several bands the top band's
                // pressure is the one that remains.
                ZoneVentilation.P_z_ref[mi] = P_z_ref[zi];
            }

            // With the solved pressures, each path's flows are added into the effective entries.
            // Leakage inflow goes to q_V_leak and outflow, negated, to q_V_leak_eff. Grille inflow
            // goes to the grille supply entry and outflow to q_V_ETA_ODA. Window-type inflow goes
            // to q_V_eff_win and outflow to q_V_eff_inf. Combustion openings add only on inflow.
            for (int zi = 0; zi < P_z_ref.Count(); zi++)
            {
                for (int h = 0; h < height_f.GetLength(1); h++)
                {
                    // Berekening extratie
                    double P_z_path = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref[zi], height_f[zi, h], T_int);
                    double DP_path = FormulasVentilation.DP_path_i_zi_mi(privateDistances[zi, h], P_z_path);
                    if (DP_path > 0)
                    {
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_leak].q_V[mi] += FormulasVentilation.q_V(reduction[zi, h], DP_path, 0.67);
                    }
                    else
                    {
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_leak_eff].q_V[mi] += -FormulasVentilation.q_V(reduction[zi, h], DP_path, 0.67);
                    }

                    // Berekening toe- en extratie bij balans- en gebalanceerd mech.
                    double P_z_path_2 = FormulasVentilation.P_z_path_i_zi_mi(P_z_ref[zi], height_f_2[zi, h], T_int);
                    double DP_path_2 = FormulasVentilation.DP_path_i_zi_mi(privateDistances_2[zi, h], P_z_path_2);
                    if (DP_path_2 > 0)
                    {
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out].q_V[mi] += FormulasVentilation.q_V(morterAreaSupply[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out].q_V[mi] += FormulasVentilation.q_V(morterAreaExhaust[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_win].q_V[mi] += FormulasVentilation.q_V(morterAreaRoof[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_win].q_V[mi] += FormulasVentilation.q_V(morterAreaFloor[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_comb].q_V[mi] += FormulasVentilation.q_V(morterAreaEtaDu[zi, h], DP_path_2, 0.5);
                    }
                    else
                    {
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_ODA].q_V[mi] += -FormulasVentilation.q_V(morterAreaSupply[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_ODA].q_V[mi] += -FormulasVentilation.q_V(morterAreaExhaust[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_inf].q_V[mi] += -FormulasVentilation.q_V(morterAreaRoof[zi, h], DP_path_2, 0.5);
                        ZoneVentilation.q_V_eff[AirFlowType.q_V_eff_inf].q_V[mi] += -FormulasVentilation.q_V(morterAreaFloor[zi, h], DP_path_2, 0.5);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the effective flows left by the pressure step into mass flows. Grille supply
        /// uses the density at the supply temperature, inflows use outdoor density and outflows use
        /// indoor density. Within this class it is called from the single-system path.
        /// </summary>
        private void CalculateEffectiveMassFlows(int mi, ResultsVentilationAirFlows ZoneVentilation, double Theta_SUP_dis_out)
        {
            double Theta_e_mi = Table17_1.Theta_e_avg_mi(mi);
            double T_e_mi = Theta_e_mi + 273.0;
            double T_int = ZoneVentilation.Theta_int_set_stc + 273.0;
            double T_SUP_dis_out_mi = Theta_SUP_dis_out + 273.0;

            double rho_e_SUP = FormulasVentilation.rho_T(T_e_mi);
            double rho_int = FormulasVentilation.rho_T(T_int);
            double rho_SUP_dis_out = FormulasVentilation.rho_T(T_SUP_dis_out_mi);

            ZoneVentilation.q_m_V[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = FormulasVentilation.q_m(rho_SUP_dis_out, ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out].q_V[mi]);

            // The inflow-type entries leakage, windows and combustion are converted at outdoor
            // density.
            var dischargedflows = new List<AirFlowType> { AirFlowType.q_V_leak, AirFlowType.q_V_eff_win, AirFlowType.q_V_comb };
            foreach (AirFlowType fType in dischargedflows)
            {
                ZoneVentilation.q_m_V[fType][mi] = FormulasVentilation.q_m(rho_e_SUP, ZoneVentilation.q_V_eff[fType].q_V[mi]);
            }

            // The outflow-type entries grille exhaust, leakage and infiltration are converted at
            // indoor density.
            var capturedflows = new List<AirFlowType> { AirFlowType.q_V_ETA_ODA, AirFlowType.q_V_leak_eff, AirFlowType.q_V_eff_inf };
            foreach (AirFlowType fType in capturedflows)
            {
                ZoneVentilation.q_m_V[fType][mi] = FormulasVentilation.q_m(rho_int, ZoneVentilation.q_V_eff[fType].q_V[mi]);
            }
        }

        /// <summary>
        /// Sets the mass flows that the pressure step does not produce. Mechanical supply uses the
        /// density at outdoor temperature; mechanical exhaust and q_V_comb_inv use indoor density.
        /// </summary>
        private void CalculateMassFlows_SUP_ETA_comb(int mi, ResultsVentilationAirFlows ZoneVentilation, double q_V_SUP_eff, double q_V_ETA_eff)
        {
            // 11.8.1 - 11.9.2
            double Theta_e_mi = Table17_1.Theta_e_avg_mi(mi);
            double T_e_mi = Theta_e_mi + 273.0;
            double T_int = ZoneVentilation.Theta_int_set_stc + 273.0;
            double rho_e_SUP = FormulasVentilation.rho_T(T_e_mi);
            double rho_int = FormulasVentilation.rho_T(T_int);
            ZoneVentilation.q_m_V[AirFlowType.q_V_SUP_eff_dis_out][mi] = FormulasVentilation.q_m(rho_e_SUP, q_V_SUP_eff);
            ZoneVentilation.q_m_V[AirFlowType.q_V_ETA_eff_dis_out][mi] = FormulasVentilation.q_m(rho_int, q_V_ETA_eff);
            ZoneVentilation.q_m_V[AirFlowType.q_V_comb_inv][mi] = FormulasVentilation.q_m(rho_int, ZoneVentilation.q_V[AirFlowType.q_V_comb_inv][mi]);
        }

        private void InitialiseEffectiveAirFlows_SUP_ETA(ResultsVentilationAirFlows ZoneVentilation)
        {
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in] = new double[12];
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out] = new double[12];
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out] = new double[12];
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in] = new double[12];
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out] = new double[12];
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out] = new double[12];

            ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V = new double[12];
            ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V = new double[12];
        }

        /// <summary>
        /// Zeroes one month of the system-flow entries and q_V_SUP. Later steps add into several of
        /// them with +=, and in 'e' months both parts add, so this runs once per month before
        /// either part.
        /// </summary>
        private void InitialiseEffectiveAirFlows_SUP_ETA_ODA(int mi, ResultsVentilationAirFlows ZoneVentilation)
        {
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] = 0;
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] = 0;
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi] = 0;
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi] = 0;
            ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi] = 0;
            ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi] = 0;

            ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi] = 0;
            ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi] = 0;

            ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP].q_V[mi] = 0;
        }

        /// <summary>
        /// Zeroes the seven effective entries that the pressure distribution adds into, so the
        /// pressure step starts from zero for the month.
        /// </summary>
        private void InitialiseEffectiveAirFlows(int mi, ResultsVentilationAirFlows ZoneVentilation)
        {
            var airflowsToIterate = new List<AirFlowType>
            {
                AirFlowType.q_V_leak, AirFlowType.q_V_leak_eff, AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out,
                AirFlowType.q_V_eff_win, AirFlowType.q_V_comb, AirFlowType.q_V_ETA_ODA, AirFlowType.q_V_eff_inf
            };
            foreach (AirFlowType afType in airflowsToIterate)
            {
                ZoneVentilation.q_V_eff[afType].q_V[mi] = 0;
            }
        }

        /// <summary>
        /// Sets one part's mechanical flows for the month from the outdoor-air flow q_V_ODA, the
        /// duct leakage factor and the 1.02/1.0 factor. Supply entries are positive and exhaust
        /// entries negative. 'b' adds supply only, 'c' assigns exhaust only, and 'd' assigns both,
        /// deriving the exhaust from the supply entering distribution times f. 'a' and any other
        /// letter leave everything unchanged. The assignments in 'c' and 'd' replace whatever an
        /// earlier part wrote to those q_V entries.
        /// </summary>
        private void CalculateEffectiveAirFlows_SUP_ETA(char VentSysOp, double f, int mi, ResultsVentilationAirFlows ZoneVentilation)
        {
            // The duct leakage factor comes from the air-tightness class. Together with f_w_ret it
            // turns the outdoor-air flow into the flows leaving and entering distribution.
            double f_lea_du = Table11_9.f_lea_du(Climate.VentilationInput.DuctAirTightnessClass);
            double f_w_ret = (Climate.VentilationInput.AHULocation != LocationAHUType.OutsideBuilding) ? 1.02 : 1.0;

            switch (VentSysOp)
            {
                case 'a':
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi] += 0;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi] += 0;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi] += 0;
                    break;
                case 'b':
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] += FormulasVentilation.q_V_SUP_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi], f_lea_du, f_w_ret);
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] += FormulasVentilation.q_V_SUP_dis_in_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi], f_lea_du);
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi] += 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi] += ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi] += 0;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi] += ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi] += 0;
                    break;
                case 'c':
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] = 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] = 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi] = ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi] = FormulasVentilation.q_V_ETA_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi], f_lea_du);
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi] = 0;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi] = -ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi] += 0;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi] += -ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi] * f;
                    break;
                case 'd':
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] = FormulasVentilation.q_V_SUP_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ODA][mi], f_lea_du, f_w_ret);
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] = FormulasVentilation.q_V_SUP_dis_in_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi], f_lea_du);
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi] = ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_in_dis_in][mi] * f;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_out_dis_in][mi] = FormulasVentilation.q_V_ETA_dis_out_zi_mi(ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi], f_lea_du);
                    ZoneVentilation.q_V[AirFlowType.q_V_SUP_eff_dis_out][mi] = ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] * f;
                    ZoneVentilation.q_V[AirFlowType.q_V_ETA_eff_dis_out][mi] = -ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi];
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_SUP_eff_dis_out].q_V[mi] += ZoneVentilation.q_V[AirFlowType.q_V_SUP_fict_out_dis_out][mi] * f;
                    ZoneVentilation.q_V_eff[AirFlowType.q_V_ETA_eff_dis_out].q_V[mi] += -ZoneVentilation.q_V[AirFlowType.q_V_ETA_fict_in_dis_out][mi];
                    break;
            }
        }

        /// <summary>
        /// Sets opening coefficients per month from reference flows with exponent 0.5, scaled by
        /// f_overig. 'a' gets both grille coefficients, 'b' only the q_V_ETA_ODA one, 'c' only the
        /// grille supply one, and 'd' and 'e' none; unknown letters leave them unchanged. Window,
        /// infiltration and combustion coefficients use factor 1, and infiltration takes the
        /// absolute value because its reference flow is stored negative. The leakage coefficient
        /// C_lea uses exponent 0.67 and does not vary by month.
        /// </summary>
        private void CalculateAirFlowCoefficients(char VentSysOp, double f_overig, ResultsVentilationAirFlows VentilationZone)
        {
            for (int mi = 0; mi < 12; mi++)
            {
                switch (VentSysOp)
                {
                    case 'a':
                        VentilationZone.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_ODA][mi], 0.5, f_overig); // C_sup / C_eu
                        VentilationZone.C_req[AirFlowType.q_V_ETA_ODA][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_ODA][mi], 0.5, f_overig);
                        break;
                    case 'b':
                        VentilationZone.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = 0; // C_sup / C_eu
                        VentilationZone.C_req[AirFlowType.q_V_ETA_ODA][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_ODA][mi], 0.5, f_overig);
                        break;
                    case 'c':
                        VentilationZone.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_ODA][mi], 0.5, f_overig); // C_sup / C_eu
                        VentilationZone.C_req[AirFlowType.q_V_ETA_ODA][mi] = 0;
                        break;
                    case 'd':
                        VentilationZone.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = 0; // C_sup / C_eu
                        VentilationZone.C_req[AirFlowType.q_V_ETA_ODA][mi] = 0;
                        break;
                    case 'e':
                        VentilationZone.C_req[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = 0; // C_sup / C_eu
                        VentilationZone.C_req[AirFlowType.q_V_ETA_ODA][mi] = 0;
                        break;
                }

                VentilationZone.C_req[AirFlowType.q_V_eff_win][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_eff_win][mi], 0.5, 1); // C_eu_argI
                VentilationZone.C_req[AirFlowType.q_V_eff_inf][mi] = Math.Abs(FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_eff_inf][mi], 0.5, 1));
                VentilationZone.C_req[AirFlowType.q_V_comb][mi] = FormulasVentilation.C_req(VentilationZone.q_V[AirFlowType.q_V_comb][mi], 0.5, 1);
            }
            VentilationZone.C_lea = FormulasVentilation.C_req(VentilationZone.q_V1_lea_ref, 0.67, 1); // C_lea_ref
        }

        /// <summary>
        /// The reference steps run in this order: outdoor air (skipped when CalculateODAreq is
        /// false, which keeps the stored values), zeroed grille entries, window airing,
        /// summer-night airing, combustion and leakage. Each step fills both the heating and the
        /// cooling set.
        /// </summary>
        private void CalculateReferenceAirFlows(bool Beng1, bool CalculateODAreq = true)
        {
            if (CalculateODAreq)
            {
                CalculateReferenceAirFlows_ODA_req(Beng1);
            }
            CalculateReferenceAirFlows_vent();
            CalculateReferenceAirFlows_argI();
            CalculateReferenceAirFlows_argII();
            CalculateReferenceAirFlows_comb();
            CalculateReferenceAirFlows_lea_ref();
        }

        /// <summary>
        /// Builds the design outdoor-air flow from the specific requirement and the zone area,
        /// choosing q_usi_spec_Beng1 when Beng1 is set, or from the installed capacity with
        /// reduction factors. It then applies the system correction and sets each month's heating
        /// and cooling q_V_ODA using control and system factors. Heat-pump boiler flows can raise
        /// those values.
        /// </summary>
        private void CalculateReferenceAirFlows_ODA_req(bool Beng1)
        {
            // naam in TW: f_ctrl_mi
            double f_ctrl_mi = Table11_5.f_ctrl(Climate.VentilationInput, Zone.IsDomesticFunction);
            // The first control factor depends on the inputs and the zone type, and the second is
            // fixed. Each month they are combined with the system factors and f_pwe_mi.
            double f_ctrl = Table11_6.f_ctrl();

            // naam in TW: f_sys_mi
            double f_sys_mi = Table11_5.f_sys(Climate.VentilationInput.VentilationSystem);
            double f_sys = Table11_6.f_sys(Climate.VentilationInput.VentilationSystem, Zone.IsDomesticFunction);
            double f_lea_du = Table11_9.f_lea_du(Climate.VentilationInput.DuctAirTightnessClass);
            double f_w_ret = (Climate.VentilationInput.AHULocation != LocationAHUType.OutsideBuilding) ? 1.02 : 1.0;

            // q_V_ODA_req_des
            double q_usi_spec = Beng1 ? Zone.Ventilation.q_usi_spec_Beng1 : Zone.Ventilation.q_usi_spec;
            double A_g = Zone.A_g;
            double q_V_ODA_req_des = FormulasVentilation.q_V_ODA_req_des_reken_zi_mi(f_lea_du, f_w_ret, Zone.Ventilation.f_T, q_usi_spec, A_g);

            // update
            double q_V_ODA_req_des_H = 0;
            double q_V_ODA_req_des_C = 0;
            // Installed values exist only for a positive installed capacity; otherwise both stay 0
            // and f_terugregel_recirculatie is not touched here. The recirculation percentage is
            // raised to at least 20 (10 gives 20). A flow regulation below 100 is capped at 80 (90
            // gives 80, 50 stays 50). Heating uses the combined reduction, and cooling uses none.
            if (Climate.VentilationInput.InstalledVentilationCapacity > 0)
            {
                Zone.Ventilation.f_terugregel_recirculatie = 1.0;
                if (Climate.VentilationInput.PercentageRecirculation > 0)
                {
                    double percentageRecirculation = Math.Max(Climate.VentilationInput.PercentageRecirculation, 20);
                    Zone.Ventilation.f_terugregel_recirculatie = FormulasVentilation.f_terugregel_recirculatie(percentageRecirculation);
                }
                double f_verm_debiet = 1.0;
                if (Climate.VentilationInput.PercentageFlowRegulation < 100.0)
                {
                    double flowRegulation = Math.Min(Climate.VentilationInput.PercentageFlowRegulation, 80);
                    f_verm_debiet = FormulasVentilation.f_terugregel_debietregeling(flowRegulation);
                }
                double f_terugregel = FormulasVentilation.f_terugregel(Zone.Ventilation.f_terugregel_recirculatie, f_verm_debiet);
                q_V_ODA_req_des_H = FormulasVentilation.q_V_ODA_req_des_inst_zi_mi(Zone.Ventilation.f_T, f_terugregel, Climate.VentilationInput.InstalledVentilationCapacity);
                q_V_ODA_req_des_C = FormulasVentilation.q_V_ODA_req_des_inst_zi_mi(Zone.Ventilation.f_T, 1.0, Climate.VentilationInput.InstalledVentilationCapacity);
            }

            // q_V_ODA_req_des_zi_mi combines the installed and computed design flows. The result
            // is multiplied by the system correction, which is also stored in f_qV_ODA_req. The
            // cooling value gets the same factor but stays local.
            Zone.Ventilation.q_V_ODA_req_des_H = FormulasVentilation.q_V_ODA_req_des_zi_mi(q_V_ODA_req_des_H, q_V_ODA_req_des);
            Zone.Ventilation.f_qV_ODA_req = DetermineCorrectionSystemVentilation(Climate.VentilationInput.VentilationSystem);
            Zone.Ventilation.q_V_ODA_req_des_H *= Zone.Ventilation.f_qV_ODA_req;

            double q_V_ODA_req_des_C_2 = FormulasVentilation.q_V_ODA_req_des_zi_mi(q_V_ODA_req_des_C, q_V_ODA_req_des);
            q_V_ODA_req_des_C_2 *= Zone.Ventilation.f_qV_ODA_req;
            
            for (int mi = 0; mi < 12; mi++)
            {
                // ON/OFF signaal ventilatie gekoppeld aan warmtepomp/boiler heating
                double f_prev_heatp_boiler_mi = 0;
                double f_W_t_hp_on_mi = 0;
                // True for a hot-water heat-pump boiler when there is no heat-pump boiler for
                // heating, or in months with index 3 to 8. For example, with both boilers present,
                // mi 5 is true and mi 0 is false, so mi 0 uses the heating time fraction instead.
                bool has_hp_boiler_wtw = Climate.VentilationInput.HeatPumpBoilerHotWater && (!Climate.VentilationInput.HeatPumpBoilerHeating || mi > 2 && mi < 9);
                if (has_hp_boiler_wtw)
                {
                    double Q_W_gen_gi_out_mi = Climate.VentilationInput.Q_W_gen_gi_out[mi];
                    double Q_W_gen_ge_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[mi];
                    f_W_t_hp_on_mi = FormulasHotWater.f_W_t_hp_on_mi(Q_W_gen_gi_out_mi, Q_W_gen_ge_Pout_max_mi);
                }
                // warmtepomp boiler voor ventilatielucht
                else if (Climate.VentilationInput.HeatPumpBoilerHeating && Climate.VentilationInput.HeatPumpBoilerHeatingTimeFraction[mi] > 0)
                {
                    f_prev_heatp_boiler_mi = Climate.VentilationInput.HeatPumpBoilerHeatingTimeFraction[mi];
                }

                // There is no extra airing share in heating. For cooling it becomes the monthly
                // T_sys_C_mi when MaximumUtilizationVentingCapacity is set.
                double f_pwe_mi = 0;
                Zone.Ventilation.Heating.f_ctrl[mi] = FormulasVentilation.f_ctrl_zi_mi(f_ctrl_mi, f_ctrl, f_pwe_mi);
                double f_sys_zi = FormulasVentilation.f_sys_zi_mi(f_sys_mi, f_sys, f_pwe_mi);
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi] = FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Heating.f_ctrl[mi], f_sys_zi, Zone.Ventilation.q_V_ODA_req_des_H);
                
                // ventilatielucht warmtepompboiler
                if (!Beng1 && Climate.VentilationInput.HeatPumpBoilerHeating)
                {
                    // Not used for Beng1. The heating boiler's air flow is derived from q_v_hp_H,
                    // Climate.A_g, the building's A_g and the month's heating outdoor-air flow.
                    double q_v_hp_H = Climate.VentilationInput.q_v_hp_H;
                    Zone.Ventilation.q_V_hp_H[mi] = FormulasVentilation.q_V_hp_H_zi_mi(q_v_hp_H, Climate.A_g, ((Regelgeving.CommonData.Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi]);
                }

                // ventilatielucht warmtepompboiler
                if (!Beng1)
                {
                    // Not used for Beng1. A stated hot-water boiler flow q_v_hp_W is used when it
                    // is positive; otherwise, for a hot-water boiler active this month, the
                    // overload without it is used.
                    if (has_hp_boiler_wtw || Climate.VentilationInput.q_v_hp_W > 0)
                    {
                        if (Climate.VentilationInput.q_v_hp_W > 0)
                        {
                            Zone.Ventilation.q_V_hp_W[mi] = FormulasHotWater.q_ve_hp_W_zi_mi(Climate.VentilationInput.q_v_hp_W, Climate.A_g, ((Regelgeving.CommonData.Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi]);
                        }
                        else
                        {
                            Zone.Ventilation.q_V_hp_W[mi] = FormulasHotWater.q_ve_hp_W_zi_mi(Climate.A_g, ((Regelgeving.CommonData.Building)Building).A_g, Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi]);
                        }
                    }
                }

                // update
                if (Climate.VentilationInput.HeatPumpBoilerHotWater || Climate.VentilationInput.HeatPumpBoilerHeating)
                {
                    // With either boiler type present, the outdoor-air flow is replaced by the
                    // combined formula when the two boiler flows together exceed it. For example,
                    // 50 + 30 = 80 above 60 triggers the replacement, while 50 + 5 does not.
                    double q_V_ODA_req = FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Heating.f_ctrl[mi], f_sys_zi, f_prev_heatp_boiler_mi, f_W_t_hp_on_mi, Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[mi], Zone.Ventilation.q_V_hp_W[mi]);
                    if (Zone.Ventilation.q_V_hp_H[mi] + Zone.Ventilation.q_V_hp_W[mi] > Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi])
                    {
                        Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi] = q_V_ODA_req;
                    }
                }

                // max utilisation capacity cooling
                if (Climate.VentilationInput.MaximumUtilizationVentingCapacity)
                {
                    f_pwe_mi = Table11_7.T_sys_C_mi(mi);
                }
                Zone.Ventilation.Cooling.f_ctrl[mi] = FormulasVentilation.f_ctrl_zi_mi(f_ctrl_mi, f_ctrl, f_pwe_mi);
                f_sys_zi = FormulasVentilation.f_sys_zi_mi(f_sys_mi, f_sys, f_pwe_mi);
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ODA][mi] = FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Cooling.f_ctrl[mi], f_sys_zi, q_V_ODA_req_des_C_2);

                // update
                if (Zone.Ventilation.q_V_hp_H[mi] > 0||Zone.Ventilation.q_V_hp_W[mi]>0)
                {
                    // The cooling counterpart is entered when either boiler flow is positive. The
                    // same exceed test then applies, using the cooling design value
                    // q_V_ODA_req_des_C_2.
                    double q_V_ODA_req = FormulasVentilation.q_V_ODA_req_zi_mi(Zone.Ventilation.Cooling.f_ctrl[mi], f_sys_zi, f_prev_heatp_boiler_mi, f_W_t_hp_on_mi, q_V_ODA_req_des_C_2, Zone.Ventilation.q_V_hp_H[mi], Zone.Ventilation.q_V_hp_W[mi]);
                    if (Zone.Ventilation.q_V_hp_H[mi] + Zone.Ventilation.q_V_hp_W[mi] > Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ODA][mi])
                    {
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ODA][mi] = q_V_ODA_req;
                    }
                }

            }
        }

        /// <summary>
        /// A positive Constants.f_qV_ODA_req_des_calc wins for every system. Otherwise the first
        /// letter picks 0.25 for 'a', 0.50 for 'b', 0.75 for 'c' and 1.00 for all other letters;
        /// for example, "B.1" gives 0.50.
        /// </summary>
        private double DetermineCorrectionSystemVentilation(string ventilationSystem)
        {
            double f_qV_ODA_req_des_calc = Constants.f_qV_ODA_req_des_calc;
            if (f_qV_ODA_req_des_calc <= 0)
            {
                switch (ventilationSystem.ToLower().First())
                {
                    case 'a':
                        f_qV_ODA_req_des_calc = 0.25;
                        break;
                    case 'b':
                        f_qV_ODA_req_des_calc = 0.50;
                        break;
                    case 'c':
                        f_qV_ODA_req_des_calc = 0.75;
                        break;
                    default:
                        f_qV_ODA_req_des_calc = 1.00;
                        break;
                }
            }
            return f_qV_ODA_req_des_calc;
        }

        /// <summary>
        /// The reference grille supply and q_V_ETA_ODA entries start at zero for both sets on every
        /// pass. The pressure step writes its results into q_V_eff, not into these.
        /// </summary>
        private void CalculateReferenceAirFlows_vent()
        {
            for (int mi = 0; mi < 12; mi++)
            {
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = 0;
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ETA_ODA][mi] = 0;
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_SUP_eff_dis_in_Theta_SUP_dis_out][mi] = 0;
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ETA_ODA][mi] = 0;
            }
        }

        /// <summary>
        /// Window airing in heating uses a fixed pressure difference of 0.01. In cooling, domestic
        /// zones use the monthly table value and other zones keep 0.01. Both are scaled by
        /// Constants.f_qV_argI_in_calc, and infiltration is stored as the negated window flow,
        /// which is why CalculateAirFlowCoefficients takes its absolute value.
        /// </summary>
        private void CalculateReferenceAirFlows_argI()
        {
            for (int mi = 0; mi < 12; mi++)
            {
                // winter
                double dP_i = 0.01;
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_eff_win][mi] = FormulasVentilation.q_V_argI_in_zi_mi(dP_i, Zone.Ventilation.q_ve_spec_spui, Zone.A_g);
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_eff_win][mi] *= Constants.f_qV_argI_in_calc;
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_eff_inf][mi] = -Zone.Ventilation.Heating.q_V[AirFlowType.q_V_eff_win][mi];
                // zomer
                if (Zone.IsDomesticFunction)
                {
                    dP_i = Table11_7.T_argI_C_mi(mi);
                }
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_eff_win][mi] = FormulasVentilation.q_V_argI_in_zi_mi(dP_i, Zone.Ventilation.q_ve_spec_spui, Zone.A_g);
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_eff_win][mi] *= Constants.f_qV_argI_in_calc;
                Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_eff_inf][mi] = -Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_eff_win][mi];
            }
        }

        /// <summary>
        /// Handles summer-night airing through the windows marked for it. It collects the opening
        /// heights, the opened areas per orientation and f_w_st, decides whether there is cross
        /// ventilation, and then sets the cooling fictitious supply (positive) and exhaust
        /// (negative) flows for each month. The heating fictitious flows are always zero, and the
        /// cooling ones are written only when at least one window qualifies.
        /// </summary>
        private void CalculateReferenceAirFlows_argII()
        {
            // naam in TW: T_set_c_stc
            double T_set_c_stc = Zone.Ventilation.Cooling.Theta_int_set_stc + 273;
            double A_w_o_tot = 0;
            double max_h_w_st_max = 0;
            // The lowest window bottom starts at the building height, so any qualifying window
            // lowers it; the highest top starts at 0.
            double min_h_w_st_min = ((Regelgeving.CommonData.Building)Building).Height;
            double T_int_set_c_stc = T_set_c_stc;
            // Indoor density at the cooling set point, in kelvin, used for the negative fictitious
            // exhaust flow.
            double rho_int = FormulasVentilation.rho_T(T_set_c_stc);
            double f_w_st = 0;
            bool summerNightVentilation = false;
            Dictionary<int, double> A_w_ori = new Dictionary<int, double>();

            foreach (NTA8800Window window in Zone.Windows)
            {
                // Nachtventilatie
                if (window.SummerNightVentilation != SummerNightVentilationType.No)
                {
                    summerNightVentilation = true;
                    max_h_w_st_max = Math.Max(max_h_w_st_max, FormulasVentilation.h_w_st_max(window.h_w_path, window.h_w_fa));
                    min_h_w_st_min = Math.Min(min_h_w_st_min, FormulasVentilation.h_w_st_min(window.h_w_path, window.h_w_fa));

                    double R_w_arg = FormulasVentilation.R_w_arg_k(window.OpeningAngle);
                    double A_w_o_k = FormulasVentilation.A_w_k(R_w_arg, window.A_w_max);
                    A_w_o_tot += A_w_o_k;
                    int op = DetermineOrientationNumber(((Regelgeving.CommonData.EnvelopePart)window).Orientation);
                    if (A_w_ori.ContainsKey(op))
                    {
                        A_w_ori[op] += A_w_o_k;
                    }
                    else
                    {
                        A_w_ori.Add(op, A_w_o_k);
                    }

                    // f_w_st is overwritten for each qualifying window, so the last one in
                    // Zone.Windows decides. A type outside the three cases keeps the previous
                    // value.
                    switch (window.SummerNightVentilation)
                    {
                        case SummerNightVentilationType.FullyOpen:
                            f_w_st = 0.5;
                            break;
                        case SummerNightVentilationType.TwoThirdsOpen:
                            f_w_st = 0.9;
                            break;
                        case SummerNightVentilationType.FullyClosed:
                            f_w_st = 1.0;
                            break;
                    }
                }
            }

            // 11.7.2.5.1
            bool cross_vent = false;
            // More than two orientations always count as cross ventilation; with two, the angle
            // between them must exceed 90 degrees.
            if (A_w_ori.Keys.Count > 2)
            {
                cross_vent = true;
            }
            else if (A_w_ori.Keys.Count > 1)
            {
                int min_angle = A_w_ori.Keys.Min();
                int max_angle = A_w_ori.Keys.Max();
                // The angle between two orientations is taken the short way round. For example, 90
                // and 270 give 180, which counts as cross ventilation, while 0 and 315 give
                // min(315, 45) = 45, which does not.
                if (Math.Min(max_angle - min_angle, 360 - (max_angle - min_angle)) > 90)
                {
                    cross_vent = true;
                }
            }
            // The stack height runs from the lowest bottom to the highest top of the qualifying
            // windows, for example 2.4 − 0.6 = 1.8.
            double height = max_h_w_st_max - min_h_w_st_min;
            for (int mi = 0; mi < 12; mi++)
            {
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_SUP_fictief][mi] = 0;
                Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ETA_fictief][mi] = 0;
                if (summerNightVentilation)
                {
                    // The night outdoor temperature, made absolute, and its density drive the
                    // fictitious supply.
                    double Theta_e_argII = Table17_1.Theta_e_argII_mi(mi) + 273;
                    double rho_e_arg = FormulasVentilation.rho_T(Theta_e_argII);

                    double Theta_int_sum = Table11_7.T_argII_mi(mi);
                    double u_site = Table17_1.u_site_mi(mi);

                    // Cross ventilation adds a wind term from the equivalent cross area and the
                    // windward-minus-leeward coefficient at the stack height. Otherwise only area,
                    // wind speed, height and temperatures enter.
                    if (cross_vent)
                    {
                        double A_w_cross_equ_i = CalculateAreaCrossVentilation(A_w_ori, A_w_o_tot);
                        double C_p_i = Table11_3.C_p_windward(height) - Table11_3.C_p_leeward(height);
                        double Theta_e_avg = Table17_1.Theta_e_avg_mi(mi) + 273;
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_SUP_fictief][mi] =
                            FormulasVentilation.q_V_argII_in_zi_mi(rho_e_arg, A_w_o_tot, u_site, A_w_cross_equ_i, C_p_i, height, T_int_set_c_stc, Theta_e_argII, Theta_int_sum, f_w_st);
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ETA_fictief][mi] =
                            -FormulasVentilation.q_V_argII_in_zi_mi(rho_int, A_w_o_tot, u_site, A_w_cross_equ_i, C_p_i, height, T_int_set_c_stc, Theta_e_avg, Theta_int_sum, f_w_st);
                    }
                    else
                    {
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_SUP_fictief][mi] =
                            FormulasVentilation.q_V_argII_in_zi_mi(rho_e_arg, A_w_o_tot, u_site, height, T_int_set_c_stc, Theta_e_argII, Theta_int_sum, f_w_st);
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ETA_fictief][mi] =
                            -FormulasVentilation.q_V_argII_in_zi_mi(rho_int, A_w_o_tot, u_site, height, T_int_set_c_stc, Theta_e_argII, Theta_int_sum, f_w_st);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the opened areas into four 90° sectors twice: once centred on 0, 90, 180 and 270,
        /// and once shifted by 45°. It returns the smaller of the two A_w_cross_i results. A sector
        /// covers [centre − 45, centre + 45), and keys minus 360 are also tested, so 315 falls in
        /// the sector around 0. The sector keys are 90 to 360 in both layouts.
        /// </summary>
        private double CalculateAreaCrossVentilation(Dictionary<int, double> A_w_ori, double A_w_tot)
        {
            double[] cross_arr = new double[2];
            for (int angle_case = 1; angle_case <= 2; angle_case++)
            {
                Dictionary<int, double> A_x_w_ori = new Dictionary<int, double>();
                for (int ori_case = 1; ori_case <= 4; ori_case++)
                {
                    int ori = ori_case * 90;
                    A_x_w_ori.Add(ori, 0);
                    double dir_m = (angle_case - 1) * 45 + (ori_case - 1) * 90;
                    double dir_up = dir_m + 45;
                    double dir_down = dir_m - 45;
                    foreach (int key in A_w_ori.Keys)
                    {
                        if ((dir_down <= key && key < dir_up) || (dir_down <= key - 360 && key - 360 < dir_up))
                        {
                            A_x_w_ori[ori] += A_w_ori[key];
                        }
                    }
                }
                cross_arr[angle_case - 1] = FormulasVentilation.A_w_cross_i(A_x_w_ori, A_w_tot);
            }
            return cross_arr.Min();
        }

        /// <summary>
        /// Maps compass orientations to degrees in 45° steps, with north 0 and east 90. Any other
        /// value gives −1, which still becomes its own key in the orientation sum.
        /// </summary>
        private int DetermineOrientationNumber(OrientatieEnum orientation)
        {
            switch (orientation)
            {
                case OrientatieEnum.Noord: return 0;
                case OrientatieEnum.Noordoost: return 45;
                case OrientatieEnum.Oost: return 90;
                case OrientatieEnum.ZuidOost: return 135;
                case OrientatieEnum.Zuid: return 180;
                case OrientatieEnum.ZuidWest: return 225;
                case OrientatieEnum.West: return 270;
                case OrientatieEnum.NoordWest: return 315;
                default: return -1;
            }
        }

        /// <summary>
        /// Fresh arrays drop the values of the previous pass. Each open combustion device gives one
        /// flow from table factors and its nominal power. Heating uses the table's false variant
        /// and cooling the true one. Flue gas discharger types add to q_V_comb; all other types add
        /// the negated flow to q_V_comb_inv. The flow is the same for every month.
        /// </summary>
        private void CalculateReferenceAirFlows_comb()
        {
            Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb] = new double[12];
            Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_inv] = new double[12];
            Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb] = new double[12];
            Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_inv] = new double[12];

            foreach (CombustionDevice cd in Climate.VentilationInput.OpenCombustionDevices)
            {
                double T_verbr = Table11_12.f_T_verbr(cd.DeviceType, false);
                double T_verbr_verbl = Table11_12.f_T_verbr(cd.DeviceType, true);
                double f_rv = 1.0;
                double f_ff = Table11_12.f_ff(cd.DeviceType);
                // The nominal power is raised to the table minimum for the device type, so a
                // nominal 5 with a minimum of 8 uses 8.
                double P_nom = Math.Max(cd.NominalPower, Table11_12.P_h_fi_min(cd.DeviceType));
                double q_V_comb_i = FormulasVentilation.q_V_comb_i(T_verbr, f_rv, f_ff, P_nom);
                double q_V_comb_verbl_i = FormulasVentilation.q_V_comb_i(T_verbr_verbl, f_rv, f_ff, P_nom);

                // 11.7.14.3
                for (int mi = 0; mi < 12; mi++)
                {
                    if (cd.DeviceType == CombustionDeviceType.FlueGasDischarger || cd.DeviceType == CombustionDeviceType.ObstructedFlueGasDischarger)
                    {
                        Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb][mi] += q_V_comb_i;
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb][mi] += q_V_comb_verbl_i;
                    }
                    else
                    {
                        Zone.Ventilation.Heating.q_V[AirFlowType.q_V_comb_inv][mi] += -q_V_comb_i;
                        Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_comb_inv][mi] += -q_V_comb_verbl_i;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the zone's q_v10 when it is positive. Otherwise it derives q_v10 from the building
        /// properties and the later of the construction and renovation years, and caches it in
        /// Zone.q_v10 so the next pass reuses it. For example, built 1970 and renovated 2005 uses
        /// 2005, and no later renovation uses 1970. Both sets then get the same reference leak
        /// flow, scaled by Constants.f_qV1_lea_ref_calc.
        /// </summary>
        private void CalculateReferenceAirFlows_lea_ref()
        {
            double q_v10 = 0.0;

            if (Zone.q_v10 > 0)
            {
                q_v10 = Zone.q_v10;
            }
            else
            {
                // These four building properties select the type factor from Table11_14. The layer
                // flag and the unsloped-pitched-roof flag select the specific leakage.
                bool gebouwlaag = Building.BuildingLayer == BuildingLayerEnum.Multi_Layer;
                bool kap = Building.RoofType == RoofTypeEnum.SlopedPitchedRoof;
                var pos = Building.BuildingPosition;
                var vlr = Building.FloorType;

                // naam in TW C_v_type
                double c_v_type = Table11_14.f_type(gebouwlaag, kap, pos, vlr);

                bool nokdaklengteloodrecht = Building.RoofType == RoofTypeEnum.UnslopedPitchedRoof;

                // naam in TW: C_v_renobouw
                Regelgeving.CommonData.Building baseBuilding = Building;
                double c_v_renovatebouw = baseBuilding.RenovationYear > baseBuilding.ConstructionYear ? Table11_13.f_y(baseBuilding.RenovationYear) : Table11_13.f_y(baseBuilding.ConstructionYear);
                double q_v10_spec_reken = Table11_14.q_v10_spec_reken(gebouwlaag, nokdaklengteloodrecht);
                q_v10 = FormulasVentilation.q_v10_lea_ref(c_v_type, c_v_renovatebouw, q_v10_spec_reken);
                Zone.q_v10 = q_v10;
            }

            double n_lea = Table11_2.n_lea();
            // update
            Zone.Ventilation.Heating.q_V1_lea_ref = FormulasVentilation.q_V1_lea_ref(q_v10, n_lea, Zone.A_g);
            Zone.Ventilation.Heating.q_V1_lea_ref *= Constants.f_qV1_lea_ref_calc;
            Zone.Ventilation.Cooling.q_V1_lea_ref = FormulasVentilation.q_V1_lea_ref(q_v10, n_lea, Zone.A_g);
            Zone.Ventilation.Cooling.q_V1_lea_ref *= Constants.f_qV1_lea_ref_calc;
        }

        /// <summary>
        /// Computes the fan energy first, then sets the electricity carrier for each month to fan
        /// plus defrost plus preheat energy, adding the carrier key when it is missing. The defrost
        /// and preheat arrays are read as they stand, so their methods should run first.
        /// </summary>
        public void CalculateEnergyUseVentilation()
        {
            CalculateEnergyUseFans();
            if (!Zone.Ventilation.E_ci.ContainsKey(EnergyCarrierEnum.Electricity))
                Zone.Ventilation.E_ci.Add(EnergyCarrierEnum.Electricity, new double[12]);

            for (int mi = 0; mi < 12; mi++)
            {
                Zone.Ventilation.E_ci[EnergyCarrierEnum.Electricity][mi] = Zone.Ventilation.E_V_el[mi] + Zone.Ventilation.E_V_eldf[mi] + Zone.Ventilation.E_V_elvv[mi];
            }
        }

        /// <summary>
        /// With a known fan power, the nominal electrical power becomes a monthly effective power,
        /// and energy is written only for months above 0. That power is corrected by motor
        /// efficiency when voltage and current are given. Without a known fan power, a specific fan
        /// power based on production year and the DC flag is combined with the larger of the
        /// heating and cooling outdoor-air flows.
        /// </summary>
        private void CalculateEnergyUseFans()
        {
            // 11.7.9.1 Mechanische ventilatoren
            if (Climate.VentilationInput.FanPower > 0)
            {
                double P_nom_el;
                double[] P_eff_for;

                P_nom_el = Climate.VentilationInput.FanPower;
                if (Climate.VentilationInput.FanVoltage > 0 && Climate.VentilationInput.FanAmperage > 0)
                {
                    // The efficiency correction needs a power factor or DC fans. DC uses 1; AC
                    // uses the power factor, multiplied by √3 for three-phase fans, so 0.8 gives
                    // about 1.386.
                    if (Climate.VentilationInput.FanPowerFactor > 0 || Climate.VentilationInput.DCFans)
                    {
                        double P_nom_0 = Climate.VentilationInput.FanPower;
                        double V_el_nom = Climate.VentilationInput.FanVoltage;
                        double I_el_nom = Climate.VentilationInput.FanAmperage;
                        double phi_el_nom = 1.0;
                        if (!Climate.VentilationInput.DCFans)
                        {
                            phi_el_nom = Climate.VentilationInput.FanPowerFactor;
                            if (!Climate.VentilationInput.SinglePhaseFans)
                            {
                                phi_el_nom *= Math.Sqrt(3);
                            }
                        }

                        // limit to 100%
                        double eta_el_nom_0 = Math.Min(1, FormulasVentilation.eta_elm(P_nom_0, V_el_nom, I_el_nom, phi_el_nom));
                        double eta_el_nom_min = Table11_20.eta_elm(Climate.VentilationInput.ProductionYear, P_nom_0);
                        // The computed efficiency, capped at 1, is raised to at least the table
                        // minimum for the production year and power.
                        double eta_el_nom = Math.Max(eta_el_nom_0, eta_el_nom_min);

                        P_nom_el = FormulasVentilation.P_nom_el(P_nom_0, eta_el_nom);
                    }
                }

                if (Zone.IsDomesticFunction)
                {
                    // Domestic zones use three regulation levels with time shares 0.1, 0.6 and
                    // 0.3, which sum to 1.0. The resulting factor is the same for every month.
                    var fracs = new List<double> { 1.0, 0.6, 0.4 };
                    var durations = new List<double> { 0.1, 0.6, 0.3 };
                    P_eff_for = new double[12];
                    for (int mi = 0; mi < 12; mi++)
                    {
                        double f_regfan = FormulasVentilationV2.f_regfan_mi(fracs, durations);
                        P_eff_for[mi] = FormulasVentilation.P_eff_mi(P_nom_el, f_regfan, Climate.VentilationInput.f_gebouw);
                    }
                }
                else
                {
                    // Other zones combine f_T with the table factor for fan control and flow
                    // regulation, and one value is copied to all twelve months.
                    double f_regfan = Zone.Ventilation.f_T * Table11_22.f_regfan_aan(Climate.VentilationInput.FanControl, Climate.VentilationInput.PercentageFlowRegulation);
                    double P_eff_for_calc = FormulasVentilation.P_eff_mi(P_nom_el, f_regfan, Climate.VentilationInput.f_gebouw);
                    P_eff_for = new double[] { P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc, P_eff_for_calc };
                }

                for (int mi = 0; mi < 12; mi++)
                {
                    double t_mi = Table17_1.t_mi(mi);
                    // Months with an effective power of 0 or less keep their previous E_V_el.
                    if (P_eff_for[mi] > 0)
                    {
                        Zone.Ventilation.E_V_el[mi] = FormulasVentilation.E_V_el_zi_mi(P_eff_for[mi], t_mi);
                    }
                }
            }
            else
            {
                // 11.7.9.2 Onbekend ventilatiesysteem
                double f_m_reg_aan = 1.0;
                // Without fan data, 'a' has no fans (factor 0 and SFP 0), 'b' and 'c' use factor
                // 1, and 'd' uses factor 2. For 'e', the other part uses 1, or 0 when it is 'a',
                // and the balanced part uses f_m_reg_tijd_aan 2.0.
                double f_m_reg_tijd_aan = 2.0;

                char VentSysOp = Climate.VentilationInput.VentilationSystem.ToLower().First();
                double SFP = 0.0;
                if (VentSysOp != 'a')
                {
                    // SFP, based on production year and the DC flag, is needed for every letter
                    // except 'a'.
                    SFP = Table11_23.f_SFP(Climate.VentilationInput.ProductionYear, Climate.VentilationInput.DCFans);
                }

                switch (VentSysOp)
                {
                    case 'a':
                        f_m_reg_aan = 0;
                        break;
                    case 'b':
                    case 'c':
                        f_m_reg_aan = 1.0;
                        break;
                    case 'd':
                        f_m_reg_aan = 2.0;
                        break;
                    case 'e':
                        if (Climate.VentilationInput.SystemE_VentSysOther.ToLower().First() == 'a')
                        {
                            f_m_reg_aan = 0;
                        }
                        break;
                }

                // 11.7.9.2.2
                for (int mi = 0; mi < 12; mi++)
                {
                    double t_mi = Table17_1.t_mi(mi);
                    // The larger of the heating and cooling outdoor-air flows sets the fan load,
                    // so CalculateReferenceAirFlows_ODA_req must have filled both.
                    double q_V_ODA_req = Math.Max(Zone.Ventilation.Heating.q_V[AirFlowType.q_V_ODA][mi], Zone.Ventilation.Cooling.q_V[AirFlowType.q_V_ODA][mi]);

                    double P_eff_forf = 0;

                    // Gespecificeerd ventilatorenergiegebruik bij toevoer
                    if (VentSysOp == 'e')
                    {
                        // For 'e' the load is split using f_BALDEC and f_overig, which
                        // CalculateEffectiveAirFlows stored on the input object, and the two
                        // powers are then combined.
                        double P_eff_for_TOE = FormulasVentilationV2.P_eff_for_zi_mi(SFP, f_m_reg_tijd_aan, q_V_ODA_req, Climate.VentilationInput.f_BALDEC);
                        double P_eff_for_overig = FormulasVentilationV2.P_eff_for_zi_mi(SFP, f_m_reg_aan, q_V_ODA_req, Climate.VentilationInput.f_overig);
                        P_eff_forf = FormulasVentilationV2.P_eff_for_zi_mi(P_eff_for_TOE, P_eff_for_overig);
                    }
                    else
                    {
                        P_eff_forf = FormulasVentilation.P_eff_forf_zi_mi(SFP, f_m_reg_aan, q_V_ODA_req);
                    }
                    // Every month is written here, unlike in the branch with a known fan power.
                    Zone.Ventilation.E_V_el[mi] = FormulasVentilation.E_V_el_zi_mi(P_eff_forf, t_mi);
                }
            }
        }
    }
}
