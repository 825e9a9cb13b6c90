/*
 * Computes the monthly cooling results of one climate zone: emission and distribution losses,
 * recoverable losses, auxiliary energy for emission, distribution and generation, and how the zone
 * demand is split over the cooling generators into generator output, generator input and
 * per-carrier energy use. Results are written into each calculation zone's Cooling results and
 * into the generator objects, and the methods read one another's results, such as
 * Delta_Theta_int_inc, Theta_stook_koel, t_op_si, Q_dis_ls, Q_dis_aux_rvd and Q_gen_out, so the
 * outcome depends on the order in which callers run them. Months are indexed 0 to 11 throughout,
 * and three of the public methods do nothing when the climate zone has no cooling system.
 */
using LorsaLin;
using DhOplosser;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class CoolingCalculation
    {
        /// <summary>
        /// Both properties start as new empty objects, so the calculation methods can dereference
        /// Building and ClimateZone without a prior null check.
        /// </summary>
        public CoolingCalculation()
        {
            Building = new NTA8800Building();
            ClimateZone = new ClimateZone();
        }

        public CoolingCalculation(NTA8800Building _Building)
        {
            Building = _Building;
            ClimateZone = new ClimateZone();
        }

        public CoolingCalculation(NTA8800Building _Building, ClimateZone _Zone)
        {
            Building = _Building;
            ClimateZone = _Zone;
        }

        public NTA8800Building Building { get; set; }
        public ClimateZone ClimateZone { get; set; }

        /// <summary>
        /// Builds one combined temperature increment from seven deltas, stores it on every zone,
        /// and then derives the monthly emission loss, emission input and distribution input. Each
        /// zone's Q_nd and Theta_int_set must already be filled. Q_dis_ls is used as it stands, and
        /// CalculateRecoverableLosses is what writes it.
        /// </summary>
        public void CalculateEnergyLossEmission()
        {
            // NTA 8800: H.15.3.1

            if (!ClimateZone.CoolingInput.CoolingSystemPresent) { return; }

            double Delta_Theta_str;
            double Delta_Theta_ctr;
            double Delta_Theta_emb;
            double Delta_Theta_veh;
            double Delta_Theta_im_emt;
            double Delta_Theta_hydr;
            double Delta_Theta_roomaut;
            // User deltas are used only when exactly eight entries exist, and then im_sys and
            // im_emt are added into one value, so eight keys feed seven variables. Any other
            // count, including a partial set, makes every delta come from the tables instead.
            if (ClimateZone.CoolingInput.Emission.DeltaThetas.Count == 8)
            {
                Delta_Theta_str = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_str];
                Delta_Theta_ctr = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_ctr];
                Delta_Theta_emb = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_emb];
                Delta_Theta_veh = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_veh];
                Delta_Theta_im_emt = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_im_sys] + ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_im_emt];
                Delta_Theta_hydr = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_hydr];
                Delta_Theta_roomaut = ClimateZone.CoolingInput.Emission.DeltaThetas[DeltaThetaEnum.Delta_Theta_roomaut];
            }
            else
            {
                Delta_Theta_str = Table10_2.Delta_Theta_str(ClimateZone.CoolingInput.Emission.EmissionType);
                Delta_Theta_ctr = Table10_2.Delta_Theta_ctr(ClimateZone.CoolingInput.ValidCertificateControl, ClimateZone.CoolingInput.TemperatureControl);
                Delta_Theta_emb = Table10_2.Delta_Theta_emb(ClimateZone.CoolingInput.Emission.EmissionType);
                // On the table path Delta_Theta_veh contributes nothing to the combined increment.
                Delta_Theta_veh = 0.0;
                Delta_Theta_im_emt = Table10_3.Delta_Theta_im_emt();
                Delta_Theta_hydr = Table10_4.Delta_Theta_hydr(ClimateZone.CoolingInput.HydraulicTuning);
                Delta_Theta_roomaut = Table10_5.Delta_Theta_roomaut(ClimateZone.CoolingInput.TemperatureControl);
            }

            foreach (CalculationZone _Zone in ClimateZone.CalculationZones)
            {
                // The deltas do not depend on the zone, so every zone receives the same
                // Delta_Theta_int_inc. CalculateRecoverableLosses later reads this value for the
                // supply and return temperatures.
                _Zone.Cooling.Delta_Theta_int_inc = FormulasCooling.Delta_Theta_int_inc_zi(Delta_Theta_str, Delta_Theta_ctr, Delta_Theta_emb, Delta_Theta_veh, Delta_Theta_im_emt, Delta_Theta_hydr, Delta_Theta_roomaut);

                // The time argument paired with the monthly mean outdoor temperature is 8.0 for
                // domestic zones and 12.0 for all other zones.
                double t_mi = _Zone.IsDomesticFunction ? 8.0 : 12.0;

                for (int i = 0; i < 12; i++)
                {
                    double Q_C_nd_si = _Zone.Cooling.Q_nd[i];
                    double Theta_C_int_inc_si = FormulasCooling.Theta_C_int_inc_zi(_Zone.Cooling.Theta_int_set[i], _Zone.Cooling.Delta_Theta_int_inc);
                    double Theta_e_comb_zi_mi = FormulasCooling.Theta_e_comb_zi_mi(Table17_1.Theta_e_avg_mi(i), t_mi);

                    // The emission loss uses the month's demand, the increment, the raised
                    // setpoint temperature and the combined outdoor temperature.
                    _Zone.Cooling.Q_em_ls[i] = FormulasCooling.Q_C_em_ls_zi_mi(Q_C_nd_si, _Zone.Cooling.Delta_Theta_int_inc, Theta_C_int_inc_si, Theta_e_comb_zi_mi);

                    // Emission input is the demand plus the emission loss, for example 100 + 5 =
                    // 105.
                    _Zone.Cooling.Q_em_in[i] = Q_C_nd_si + _Zone.Cooling.Q_em_ls[i];

                    // Adds whatever Q_dis_ls currently holds, for example 105 + 3 = 108. In months
                    // where CalculateRecoverableLosses found no positive Q_nd_excl_ls_rbl, that
                    // value is zero.
                    _Zone.Cooling.Q_dis_in[i] = _Zone.Cooling.Q_em_in[i] + _Zone.Cooling.Q_dis_ls[i];
                }
            }
        }

        /// <summary>
        /// Orders the generators, gives each one a monthly share of the demand, and then
        /// accumulates per zone and month the generator output, generator input and the zone energy
        /// use per carrier. Q_em_ls, Q_dis_ls, Q_dis_aux_rvd and the ventilation and humidification
        /// arrays must already be filled.
        /// </summary>
        public void CalculateEnergyUseCooling()
        {
            // NTA 8800: H.15.3.5
            if (!ClimateZone.CoolingInput.CoolingSystemPresent)
            {
                return;
            }

            // get generators in correct order
            List<CoolingGenerator> Generators = this.ClimateZone.CoolingInput.Generators.OrderByDescending(x => x.Eta_gen).ToList();

            // The generators are first sorted by descending Eta_gen and then regrouped by type in
            // this fixed priority. Where keeps the sorted order inside each type. Generators whose
            // Eta_gen is still zero or negative at this point sort to the end of their group. A
            // generator of a type missing from this list is left out of every later step.
            List<CoolingGeneratorTypeEnum> Types = new List<CoolingGeneratorTypeEnum>() { CoolingGeneratorTypeEnum.FreeCooling, CoolingGeneratorTypeEnum.BoilerForHeating, CoolingGeneratorTypeEnum.Heatpump, CoolingGeneratorTypeEnum.DistrictHeating, CoolingGeneratorTypeEnum.CHP, CoolingGeneratorTypeEnum.Biomassstove };
            List<CoolingGenerator> PrioritisedList = new List<CoolingGenerator>();
            foreach (CoolingGeneratorTypeEnum PriorityType in Types)
            {
                PrioritisedList.AddRange(Generators.Where(x => x.GeneratorType == PriorityType));
            }


            // The total covers only the prioritised generators and is the divisor for each
            // generator's Beta_gen.
            double LoadTotalGenerators = PrioritisedList.Sum(x => x.NominalLoad);    // called scopeop_totaal in ExcelDevice
            // After each generator this array holds that generator's own fraction, not a running
            // total, because the assignment at the end of the month loop replaces the value
            // instead of adding to it.
            double[] F_prefSum = new double[12];
            foreach (CoolingGenerator Generator in PrioritisedList)
            {
                // An Eta_gen of zero or less is filled from the tables. The domestic flag is true
                // only when all zones are domestic, and it is also true when there are no zones.
                // Eta_gen_FromTable later selects the control factor here and the pump and control
                // terms in the auxiliary methods.
                if (Generator.Eta_gen <= 0.0)
                {
                    Generator.Eta_gen = DetermineGeneratorEfficiency(ClimateZone.CoolingInput, Generator, ClimateZone.CalculationZones.All(c => c.IsDomesticFunction));
                    Generator.Eta_gen_FromTable = true;
                }

                // 10.3.4.5.7 Verdeling koude generatoren
                Generator.Beta_gen = 1.0;
                // The share is the generator's part of the total nominal load. For example, loads
                // of 30 and 10 give 0.75 and 0.25. When the total is zero, every generator keeps
                // the share 1.0.
                if (LoadTotalGenerators > 0.0)
                {
                    Generator.Beta_gen = Generator.NominalLoad / LoadTotalGenerators;
                }

                for (int i = 0; i < 12; i++)
                {
                    // Table 10.16
                    double F_gen_pref;
                    // A user F_gen is used only when it lies in the range greater than 0 up to and
                    // including 1. Any other value falls back to Table 10.16, looked up by
                    // Beta_gen and month.
                    if (Generator.F_gen > 0.0 && Generator.F_gen <= 1.0)
                    {
                        F_gen_pref = Generator.F_gen;
                    }
                    else
                    {
                        F_gen_pref = Table10_16.f_C_gen_i_mi(Generator.Beta_gen, i);
                    }

                    // For the first generator the array is still zero, so that generator takes its
                    // own fraction. After that, a smaller fraction is capped at 1 minus the
                    // previous fraction, and an equal or larger one gets exactly 1 minus the
                    // previous fraction. For example, 0.7 followed by 0.5 gives 0.7, then min(0.5,
                    // 0.3) = 0.3.
                    if (F_prefSum[i] <= 0)
                    {
                        Generator.F_gen_pref[i] = F_gen_pref;
                    }
                    else if (F_gen_pref < F_prefSum[i])
                    {
                        // When this generator's fraction is below the previous one, it takes its
                        // own fraction, at most what the previous generator's fraction leaves.
                        Generator.F_gen_pref[i] = Math.Min(F_gen_pref, 1.0 - F_prefSum[i]);
                    }
                    else
                    {
                        Generator.F_gen_pref[i] = 1.0 - F_prefSum[i];
                    }
                    F_prefSum[i] = F_gen_pref;
                    // The accumulators are reset here because the zone loop below only adds to
                    // them. Without this reset, a second call would add on top of the earlier
                    // totals.
                    Generator.Q_gen_out[i] = 0.0;
                    Generator.E_gen_in[i] = 0.0;
                }
            }

            // For each zone and month, the demand that reaches the generators is assembled from
            // the zone's own terms. Every prioritised generator then takes its share of that
            // demand.
            foreach (CalculationZone Zone in ClimateZone.CalculationZones)
            {
                for (int i = 0; i < 12; i++)
                {
                    // 11.3.4.5.1 Energievraag
                    double Q_C_nd_si = Zone.Cooling.Q_nd[i];
                    double Q_C_em_ls_zi_mi = Zone.Cooling.Q_em_ls[i];
                    double Q_C_AHU_in_req_zi_mi = Zone.Ventilation.Cooling.Q_AHU_in_req[i];
                    double Q_C_dis_ls_zi_mi = Zone.Cooling.Q_dis_ls[i];
                    // Q_dis_aux_rvd is filled by CalculateAuxilaryEnergyUseDistribution, which
                    // CalculateRecoverableLosses calls.
                    double Q_C_rbl_zi_mi = Zone.Cooling.Q_dis_aux_rvd[i];
                    double Q_C_dhum_zi_mi = Zone.Humidification.Q_C_dhum_zi_mi[i];
                    // The heat-pump term comes from building-wide hot water values and is then
                    // scaled by f_gebouw to this climate zone.
                    double Q_C_mi_HP = FormulasCooling.Q_C_HP_si_mi(Building.HotWater.Q_W_HP[i], Building.HotWater.Q_W_HP_ls[i]);
                    double Q_C_HP_zi_mi = FormulasCooling.Q_C_HP_zi_mi(Q_C_mi_HP, ClimateZone.CoolingInput.f_gebouw);

                    // This monthly demand is shared among generators through F_gen_pref. Q_gen_out
                    // sums the values of all zones.
                    double Q_C_gen_in_zi_mi = FormulasCooling.Q_C_gen_in_zi_mi(Q_C_nd_si, Q_C_em_ls_zi_mi, Q_C_AHU_in_req_zi_mi, Q_C_dis_ls_zi_mi, Q_C_rbl_zi_mi, Q_C_dhum_zi_mi, Q_C_HP_zi_mi);

                    foreach (CoolingGenerator Generator in PrioritisedList)
                    {
                        EnergyCarrierEnum EnergyCarrier = Generator.EnergyCarrier;
                        // The carrier array is created on first use with twelve zero months so
                        // that the += below works. Free cooling generators also create their key,
                        // but that key stays at zero.
                        if (!Zone.Cooling.E_ci.ContainsKey(EnergyCarrier))
                        {
                            Zone.Cooling.E_ci.Add(EnergyCarrier, new double[12]);
                        }

                        double F_gen_pref = Generator.F_gen_pref[i];

                        // The generator output for this zone and month is its F_gen_pref share
                        // applied to the zone's demand. Q_gen_out adds these outputs over all
                        // zones.
                        double Q_gen_out_zi_mi = FormulasCooling.Q_C_gen_si_pref_zi_mi(F_gen_pref, Q_C_gen_in_zi_mi);
                        Generator.Q_gen_out[i] += Q_gen_out_zi_mi;
                        double eta_si_gi_mi = Generator.Eta_gen;
                        // A table efficiency keeps the control factor at 1.0. A given efficiency
                        // uses 0.9 and so raises the computed input.
                        double f_C_ctrl_gi_mi = 1.0;
                        if (!Generator.Eta_gen_FromTable)
                        {
                            f_C_ctrl_gi_mi = 0.9; // Or 0.98 for floor cooling system
                        }
                        // Input energy is derived from the output, the efficiency and the control
                        // factor, then passed through E_C_el_zi_mi. It is added to E_gen_in for
                        // every generator type.
                        double E_C_gen_ci_in_si_gi_mi = FormulasCooling.E_C_gen_ci_in_si_gi_mi(Q_gen_out_zi_mi, eta_si_gi_mi, f_C_ctrl_gi_mi);
                        double E_gen_in_zi_mi = FormulasCooling.E_C_el_zi_mi(E_C_gen_ci_in_si_gi_mi);
                        Generator.E_gen_in[i] += E_gen_in_zi_mi;


                        // Free cooling input is counted on the generator but is never added to the
                        // zone's per-carrier energy use.
                        if (Generator.GeneratorType != CoolingGeneratorTypeEnum.FreeCooling)
                        {
                            Zone.Cooling.E_ci[EnergyCarrier][i] += E_gen_in_zi_mi;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the cooling limit temperature, the monthly supply and return temperatures and the
        /// operating times. It then runs the distribution auxiliary calculation and finally the
        /// distribution losses and recoverable losses. Delta_Theta_int_inc from
        /// CalculateEnergyLossEmission, together with Q_nd_Theta, Q_nd_excl_ls_rbl and
        /// Theta_int_calc, must already be set.
        /// </summary>
        public void CalculateRecoverableLosses()
        {
            // NTA 8800 H.11.3.5.6 recoverable losses of distribution and emission
            if (!ClimateZone.CoolingInput.CoolingSystemPresent)
            {
                return;
            }

            // Table 11.7 factor for losses in uninsulated envelope
            double f_ue = 1.0;
            // Without distribution input, f_ue stays 1.0 and Psi_zi stays 0.0. Uninsulated piping
            // in an uninsulated envelope halves f_ue to 0.5.
            double Psi_zi = 0.0;
            if (ClimateZone.CoolingInput.Distribution != null)
            {
                if (ClimateZone.CoolingInput.Distribution.UninsulatedPipingInUninsulatedEnvelope)
                {
                    f_ue = 0.5;
                }

                Psi_zi = DetermineDistributionPsi(ClimateZone.CoolingInput.Distribution, ClimateZone.A_g);
            }

            foreach (CalculationZone Zone in ClimateZone.CalculationZones)
            {
                // Theta_stook_koel is stored on the zone because
                // CalculateAuxilaryEnergyUseEmission reads it later to look up its own operating
                // times.
                Double Theta_C_koel = Calculate_Theta_C_koel(Zone);
                Zone.Cooling.Theta_stook_koel = Theta_C_koel;

                // Supply and return temperatures are the design values minus the increment and are
                // the same in every month. For example, a design supply of 16 with an increment of
                // 1.2 gives 14.8.
                for (int i = 0; i < 12; i++)
                {
                    // Eq 10.15
                    Zone.Cooling.Theta_in[i] = ClimateZone.CoolingInput.Emission.DesignSupplyTemperature - Zone.Cooling.Delta_Theta_int_inc;
                    // Eq 10.16
                    Zone.Cooling.Theta_out[i] = ClimateZone.CoolingInput.Emission.DesignReturnTemperature - Zone.Cooling.Delta_Theta_int_inc;

                    // Table 10.6
                    Zone.Cooling.t_op_si[i] = Table10_6.t_C_zi_mi(Theta_C_koel, i);
                }

            }

            // This call must come after the loop above because it reads Theta_in, Theta_out and
            // t_op_si. It fills Q_dis_aux_rbl, which the recoverable-loss step below reads.
            CalculateAuxilaryEnergyUseDistribution();

            // Eq 10.521
            double A_g_zi = ClimateZone.CalculationZones.Sum(x => x.A_g);


            foreach (CalculationZone Zone in ClimateZone.CalculationZones)
            {
                double L_C_zi, L_C_j, Psi_C_piping_zi, Psi_C_j;
                // When there is no distribution input, all lengths and psi values come back as
                // zero, so both loss formulas receive zero lengths.
                CalculatePipingLengths(Zone, A_g_zi, out L_C_zi, out L_C_j, out Psi_C_piping_zi, out Psi_C_j);

                // A fixed 19 is passed as Theta_int_c for the L_C_j part of the distribution loss.
                double Theta_int_c = 19;

                // NTA 8800 H.11.3.5.6.3 Berekening
                for (int i = 0; i < 12; i++)
                {
                    // Both values are cleared every month, so months without positive demand end
                    // at zero instead of keeping values from an earlier run.
                    Zone.Cooling.Q_dis_ls_rbl[i] = 0.0;
                    Zone.Cooling.Q_dis_ls[i] = 0.0;

                    // If nd <= 0 there are no heat distribution losses (to avoid dividing by zero and only calculate a result for positive values)
                    if (Zone.Cooling.Q_nd_excl_ls_rbl[i] > 0.0)
                    {
                        // The mean of the supply and return temperatures drives both loss
                        // formulas, together with Theta_int_calc and the month's operating time.
                        double Theta_C_mean_zi_mi = FormulasCooling.Theta_C_mean_zi_mi(Zone.Cooling.Theta_in[i], Zone.Cooling.Theta_out[i]);
                        double Theta_int_calc_zi_mi = Zone.Cooling.Theta_int_calc[i];

                        // Eq 10.520
                        Zone.Cooling.Q_dis_ls_rbl[i] = FormulasCooling.Q_C_dis_rbl_zi_mi(f_ue, Psi_zi, Theta_C_mean_zi_mi, Theta_int_calc_zi_mi, L_C_zi, Zone.Cooling.t_op_si[i], ClimateZone.CoolingInput.f_gebouw);
                        Zone.Cooling.Q_dis_ls[i] = FormulasCooling.Q_C_dis_ls_zi_mi(Psi_zi, Theta_C_mean_zi_mi, Theta_int_calc_zi_mi, L_C_zi, Zone.Cooling.t_op_si[i], Psi_C_j, Theta_int_c, L_C_j, Zone.A_g, A_g_zi, ClimateZone.CoolingInput.f_gebouw);
                    }

                    // The recoverable total here passes zero for the demand and emission terms and
                    // only adds the recoverable distribution loss and the recoverable auxiliary
                    // heat.
                    double Q_C_nd_si = 0.0;
                    double Q_C_dis_ls_zi_mi = Zone.Cooling.Q_dis_ls_rbl[i];
                    double Q_C_dis_aux_zi_mi = Zone.Cooling.Q_dis_aux_rbl[i];
                    double Q_C_emt_ls_zi_mi = 0.0;

                    Zone.Cooling.Q_ls_rbl[i] = FormulasCooling.Q_C_ls_rbl_zi_mi(Q_C_nd_si, Q_C_dis_ls_zi_mi, Q_C_dis_aux_zi_mi, Q_C_emt_ls_zi_mi);
                }
            }
        }

        /// <summary>
        /// Calculates the pipe lengths of the bigger loop (L_C_zi) and for the connection part between zones (L_C_j)
        /// </summary>
        /// <param name="Zone"></param>
        /// <param name="Sum_A_g_zi"></param>
        /// <param name="L_zi"></param>
        /// <param name="L_j"></param>
        /// <param name="Psi_zi"></param>
        /// <param name="Psi_j"></param>
        private void CalculatePipingLengths(CalculationZone Zone, double Sum_A_g_zi, out double L_zi, out double L_j, out double Psi_zi, out double Psi_j)
        {
            // 10.3.4.6.6 Distribution heat recoverable losses
            // eq 10.657 and eq 10.658
            // Table 10.9 (default) or calculated
            L_zi = 0.0;
            L_j = 0.0;
            Psi_zi = 0.0;
            Psi_j = 0.0;

            // All four outputs are already zero, so returning early yields zero lengths and psi
            // values.
            if (ClimateZone.CoolingInput.Distribution == null)
            {
                return;
            }

            // the total piping length (eq 10.610)
            double L_total = 0.0;
            // This psi is computed the same way as in CalculateRecoverableLosses, using the
            // climate zone's A_g.
            Psi_zi = DetermineDistributionPsi(ClimateZone.CoolingInput.Distribution, ClimateZone.A_g);
            // A given total length is used only for non-domestic zones when it is positive.
            // Domestic zones with an individual installation derive the length from the summed
            // zone area. Every other case derives it from the climate zone area, so a given length
            // is ignored for domestic zones.
            if (!Zone.IsDomesticFunction && ClimateZone.CoolingInput.Distribution.PipingLengthTotal > 0.0)
            {
                L_total = ClimateZone.CoolingInput.Distribution.PipingLengthTotal;
            }
            else if (Zone.IsDomesticFunction && ClimateZone.CoolingInput.IndividualInstallation)
            {
                L_total = FormulasCooling.L_si(Sum_A_g_zi);
            }
            else
            {
                L_total = FormulasCooling.L_si(ClimateZone.A_g);
            }


            // the uncooled pipe length (eq 10.612)   (eq 10.614 if no value is supplied)
            double L_pipes_uncooled = 0.0;

            // NTA 8000 formula if uncooled pipes are present
            if (ClimateZone.CoolingInput.Distribution.PipingInUncooledSpaces)
            {
                // the same psi for the uncooled    pipes
                Psi_j = Psi_zi;

                // When no uncooled length is given, 15% of the total is used, for example 200
                // gives 30. The cooled length is the remainder, here 170. When
                // PipingInUncooledSpaces is false, the whole total counts as cooled and L_j and
                // Psi_j stay zero.
                if (ClimateZone.CoolingInput.Distribution.PipingLengthUncooledSpaces > 0.0)
                {
                    L_pipes_uncooled = ClimateZone.CoolingInput.Distribution.PipingLengthUncooledSpaces;
                }
                else
                {
                    // when no specific length of uncooled pipes is given eq 10.614 uses 15% of the total length
                    L_pipes_uncooled = 0.15 * L_total;
                }

                // the equivalent piping length for one uncooled pipe (eq 10.616) (left out if unknown)
                // formula already includes the step for the valves (eq 10.661)
                double L_C_equi = FormulasCooling.L_C_equi_si(ClimateZone.CoolingInput.Distribution.InsulatedValves, Psi_zi, L_pipes_uncooled);

                // the piping length from the supplymode (eq 10.617)
                L_j = FormulasCooling.L_C_j(L_pipes_uncooled, L_C_equi);
            }

            // the cooled pipe length (eq 10.614), left out if L_C_j = 0
            double L_pipes_cooled = L_total - L_pipes_uncooled;

            // the equivalent piping length for one uncooled pipe (eq 10.615) (left out if unknown)
            // formula already includes the step for the valves (eq 10.661)
            double L_C_equi2 = FormulasCooling.L_C_equi_si(ClimateZone.CoolingInput.Distribution.InsulatedValves, Psi_zi, L_pipes_cooled);

            // the cooled pipe length from the zone (eq 10.613)
            L_zi = FormulasCooling.L_C_zi(L_pipes_cooled, L_C_equi2, Zone.A_g, Sum_A_g_zi);
        }

        /// <summary>
        /// Uses the given specific heat loss when it is positive. Otherwise psi is computed from
        /// the insulation lambda when that is positive: the construction variant applies when depth
        /// and construction lambda are both positive, and the other case passes a fixed 8.0. In the
        /// remaining case psi comes from Table 10.9 by insulation, year and area.
        /// </summary>
        private static double DetermineDistributionPsi(CoolingDistribution Distribution, double Ag_si)
        {
            double Psi;
            Psi = Distribution.SpecificHeatLossPiping;
            if (Psi <= 0)
            {
                if (Distribution.PipingInsulationLambda > 0)
                {
                    double lambda_isC_gi = Distribution.PipingInsulationLambda;
                    double d_pipe_o = Distribution.PipingOuterDiameter;
                    double d_pipe_i = Distribution.PipingInnerDiameter;
                    if (Distribution.PipingDepthInConstruction > 0 && Distribution.PipingConstructionLambda > 0)
                    {
                        double lambda_C_gi = Distribution.PipingConstructionLambda;
                        double fs_C_gi = Distribution.PipingDepthInConstruction;
                        Psi = FormulasCooling.Psi_em(lambda_isC_gi, d_pipe_o, d_pipe_i, lambda_C_gi, fs_C_gi);
                    }
                    else
                    {
                        Psi = FormulasCooling.Psi(lambda_isC_gi, d_pipe_o, d_pipe_i, 8.0);
                    }
                }
                else
                {
                    Psi = Table10_9.Psi(Distribution.InsulatedPiping, Distribution.InsulationYear, Ag_si);
                }
            }
            return Psi;
        }

        /// <summary>
        /// Fills W_em_aux and W_gen_aux and then adds them with W_dis_aux per month. W_dis_aux is
        /// written by CalculateAuxilaryEnergyUseDistribution, and the generation part reads
        /// Q_gen_out, so CalculateRecoverableLosses and CalculateEnergyUseCooling have to run
        /// before this method.
        /// </summary>
        public void CalculateAuxilaryEnergyUse()
        {
            // NTA 8800 H.15.3.2 (estimate of the various factors)
            this.CalculateAuxilaryEnergyUseEmission();

            this.CalculateAuxilaryEnergyUseGeneration();

            // NTA 8800 H.15.3.3 (estimate of the effect of various factors)
            foreach (CalculationZone Zone in ClimateZone.CalculationZones)
            {
                for (int i = 0; i < 12; i++)
                {
                    // 11.3.4.3.4 Vraag extra hulp energie
                    Zone.Cooling.W_aux[i] = FormulasCooling.W_C_aux_zi_mi(Zone.Cooling.W_gen_aux[i], Zone.Cooling.W_dis_aux[i], Zone.Cooling.W_em_aux[i]);
                }
            }
        }

        /// <summary>
        /// When TotalPowerFans is not positive, W_em_aux is left exactly as it was.
        /// </summary>
        private void CalculateAuxilaryEnergyUseEmission()
        {
            // NTA 8800 : 10.3.4.3.3 Emmissie
            if (ClimateZone.CoolingInput.Emission.TotalPowerFans > 0.0)
            {
                double A_g = ClimateZone.CalculationZones.Sum(z => z.A_g);
                double W_em_fan_si = ClimateZone.CoolingInput.Emission.TotalPowerFans;

                double e_ctrl = 1.0;
                // The fan power is spread over the zones by area share, for example 60 and 40 m²
                // get 60% and 40%. Each month uses the operating time from Table 10.6 for the
                // zone's Theta_stook_koel, with e_ctrl fixed at 1.0.
                foreach (CalculationZone Zone in ClimateZone.CalculationZones)
                {
                    double Theta_stook_koel = Zone.Cooling.Theta_stook_koel;
                    for (int i = 0; i < 12; i++)
                    {
                        // Table 10.6
                        double t_mi = Table10_6.t_C_zi_mi(Theta_stook_koel, i);

                        double W_em_fan_zi_mi = FormulasCooling.W_em_fan_zi_mi(W_em_fan_si, e_ctrl, t_mi);
                        Zone.Cooling.W_em_aux[i] = W_em_fan_zi_mi * (Zone.A_g / A_g);
                    }
                }
            }
        }

        private void CalculateAuxilaryEnergyUseGeneration()
        {
            double[] sumQgenout = new double[12];
            double maxEtaFc = 0.0;
            bool valueNotFromTable = false;

            foreach (CoolingGenerator Gen in ClimateZone.CoolingInput.Generators)
            {
                // Free cooling generators give the highest efficiency and the monthly sum of their
                // output. That output comes from CalculateEnergyUseCooling.
                if (Gen.GeneratorType == CoolingGeneratorTypeEnum.FreeCooling)
                {
                    maxEtaFc = Math.Max(maxEtaFc, Gen.Eta_gen);
                    for (int i = 0; i < 12; i++)
                    {

                        sumQgenout[i] += Gen.Q_gen_out[i];
                    }
                }
                else
                {
                    // The flag is overwritten by each non-free-cooling generator in turn, so only
                    // the last one in the list decides it.
                    valueNotFromTable = !Gen.Eta_gen_FromTable;
                }

            }
            // gennominaalsom  ob_koelen_optv_Gennominaalsom
            // gebwarmteleverantie and gebwarmteleveerantie_vgebwanderlucht (Gen with also FC enabled)
            double gennominaalsom = sumQgenout.Sum();
            // These are annual totals of output and input from heating and hot water generators
            // marked AlsoFreeCooling. They are passed unchanged into every month's free cooling
            // term.
            double gebwarmteleverantie = 0.0;
            double gebwarmteleverantie_vgebwanderlucht = 0.0;
            foreach (HeatingGenerator Gen in ClimateZone.HeatingInput.Generators)
            {
                if (Gen.AlsoFreeCooling)
                {
                    gebwarmteleverantie += Gen.Q_gen_out.Sum();
                    gebwarmteleverantie_vgebwanderlucht += Gen.E_gen_in.Sum();
                }
            }
            // optv_gebwarmteleverantieDHW and presentDHW and gebwarmteleverantie_vgebwanderlucht (HW Gen with also FC enabled)
            foreach (HotWaterGeneration Gen in ClimateZone.HotWaterInput.SelectMany(h => h.GenerationSystems))
            {
                if (Gen.AlsoFreeCooling)
                {
                    gebwarmteleverantie += Gen.Q_W_gen_out.Sum();
                    gebwarmteleverantie_vgebwanderlucht += Gen.E_W_gen_in.Sum();
                }
            }

            double[] SecondFunction = new double[12]; // second_function_opt array
            // Indices 3 to 8 get 1.0 and the rest 0.0, so the array's sum passed below is 6.
            for (int i = 0; i < 12; i++)
            {
                // see excel device 3.1 tab Generator line 1130, opties_Second-function_cool
                SecondFunction[i] = i <= 2 || i >= 9 ? 0.0 : 1.0;
            }

            // ob_koelen1_Eleffci phr and pdis
            double pdis = 0.0; // eq 10.663
            double phr = 0.0;  // eq 10.662
            // Both factors stay zero when there is no distribution input or when the condenser
            // type is Outside, which removes the heat rejection and its distribution terms.
            if (ClimateZone.CoolingInput.Distribution != null)
            {
                if (ClimateZone.CoolingInput.Distribution.CondensorType != CondensorSystemType.Outside)
                {
                    phr = Table10_31.p_hr_el_si(ClimateZone.CoolingInput.Distribution.CondensorType, ClimateZone.CoolingInput.Distribution.SilencerPresent);
                    pdis = Table10_33.p_dis_el_si(ClimateZone.CoolingInput.Distribution.CondensorType);
                }
            }

            // ob_koelen1_A_UAAlocDCsom and _A_UAAlocDC
            double A_UAAlocDCsom = ClimateZone.CalculationZones.Sum(z => z.A_g);

            // The monthly generation auxiliary energy is the combination of heat rejection,
            // distribution, control and free cooling terms. The control term applies only when
            // valueNotFromTable is set.
            for (int i = 0; i < 12; i++)
            {
                // opb_Whraanvulkoelen
                double W_hr_el_in_gi_mi = FormulasCooling.W_hr_el_in_si_zi_mi(sumQgenout[i], phr);

                // ob1_Wnodigdistraanvullkoelen
                double W_dis_hr_el_in_gi_mi = FormulasCooling.W_dis_hr_el_in_si_mi(sumQgenout[i], pdis);

                // gennog_E_totvveldwnr.Notat(102)
                double W_ctrl_el_in_gi_mi = valueNotFromTable ? FormulasCooling.W_ctrl_el_in_si_mi(Table17_1.t_mi(i)) : 0.0;
                // 10.1256: 10.1246.Notat(102)
                double W_fc_el_in_gi_mi = FormulasCooling.W_fc_el_in_si_mi(gennominaalsom, gebwarmteleverantie, gebwarmteleverantie_vgebwanderlucht, sumQgenout[i], maxEtaFc, SecondFunction.Sum(), SecondFunction[i]);

                // 10.3.4.3.6.4.5 AH44
                double value_opb = FormulasCooling.W_aux_gen_el_in_si_j_mi(W_hr_el_in_gi_mi, W_dis_hr_el_in_gi_mi, W_ctrl_el_in_gi_mi, W_fc_el_in_gi_mi);

                // Nr.259
                foreach (CalculationZone Zone in ClimateZone.CalculationZones)
                {
                    // Each zone receives its area share of the month's total. With a total zone
                    // area of zero this division has no finite result.
                    Zone.Cooling.W_gen_aux[i] = value_opb * (Zone.A_g / A_UAAlocDCsom);
                }
            }
        }


        /// <summary>
        /// Computes the circulation pump energy per zone and month and splits a fixed 0.10 of it
        /// into Q_dis_aux_rbl and Q_dis_aux_rvd. It relies on Theta_in, Theta_out and t_op_si from
        /// CalculateRecoverableLosses, which calls it.
        /// </summary>
        private void CalculateAuxilaryEnergyUseDistribution()
        {
            // NTA 8800 H.10.3.4.6.4 Hulp energie capaciteitsregeling circulatorpomp

            // 10.3.4.5.7.3 implementation 238 (A_g)
            double A_UAAlocDCsom = Building.ExistingBuilding ? ClimateZone.CalculationZones.Sum(x => x.A_g) : ClimateZone.A_g;

            // 10.3.4.6.5 implementation 184 (f_PpmpDC)
            double f_PpmpDC;
            // Pump energy is calculated only when f_PpmpDC is 1.0. Without distribution it is 0.
            // With no stated inclusion it is 0 only when all generators have table efficiencies,
            // which includes an empty generator list. Otherwise a true inclusion flag gives 0 and
            // false gives 1.
            if (ClimateZone.CoolingInput.Distribution == null)
            {
                f_PpmpDC = 0.0;
            }
            else if (ClimateZone.CoolingInput.Distribution.AuxilaryEnergyPumpIncluded == null)
            {
                f_PpmpDC = ClimateZone.CoolingInput.Generators.TrueForAll(x => x.Eta_gen_FromTable) ? 0.0 : 1.0;
            }
            else
            {
                f_PpmpDC = ClimateZone.CoolingInput.Distribution.AuxilaryEnergyPumpIncluded.Value ? 0.0 : 1.0;
            }

            // 10.3.4.3.6.2
            double f_hydr = Table10_11.f_HB_si(ClimateZone.CoolingInput.HydraulicTuning == HydraulicTuningType.Unknown ? false : true);

            foreach (CalculationZone Zone in ClimateZone.CalculationZones)
            {
                // Fresh zero arrays replace earlier results, so zones skipped by the pump
                // calculation, or months without demand, end at zero.
                Zone.Cooling.W_dis_aux = new double[12];
                Zone.Cooling.Q_dis_aux_rbl = new double[12];
                Zone.Cooling.Q_dis_aux_rvd = new double[12];
                if (f_PpmpDC == 1.0)
                {
                    // L_max is written back onto the shared distribution input and gets the same
                    // value for every zone.
                    if (ClimateZone.CoolingInput.Distribution.PipingLengthMaximum > 0.0)
                    {
                        ClimateZone.CoolingInput.Distribution.L_max = ClimateZone.CoolingInput.Distribution.PipingLengthMaximum;
                    }
                    else
                    {
                        ClimateZone.CoolingInput.Distribution.L_max = FormulasCooling.L_max_si(((Regelgeving.CommonData.Building)Building).NumberOfFloors, ((Regelgeving.CommonData.Building)Building).A_g);
                    }
                    //ws_diauxnodigvkvloop	Additional cooling unit resistance sum (P_heat_add_sum)
                    double A_g_C_si = Zone.A_g;
                    double P_C_add_sum = DetermineDistributionAdditionalResistance();
                    double Delta_p_C_dis_si = FormulasCooling.Delta_p_C_dis_si(ClimateZone.CoolingInput.Distribution.L_max, P_C_add_sum);

                    // The month with the highest Q_nd_Theta, taking the first one on a tie,
                    // selects the operating time and the temperatures used for the design flow.
                    double Q_C_nd_si_max = Zone.Cooling.Q_nd_Theta.Max();

                    int index_of_max_Q = Zone.Cooling.Q_nd_Theta.ToList().FindIndex(x => x == Q_C_nd_si_max);
                    double t_op_si = Zone.Cooling.t_op_si[index_of_max_Q];
                    double f_C_red_pmpop_zi = Table10_10.f_C_red_pmpop_zi(Zone.IsDomesticFunction & (ClimateZone.CoolingInput.IndividualInstallation));

                    double f_C_corr_si = FormulasCooling.f_C_corr_si(f_hydr, f_C_red_pmpop_zi);

                    double Theta_C_in_koel_zi = Zone.Cooling.Theta_in[index_of_max_Q];
                    double Theta_C_out_koel_zi = Zone.Cooling.Theta_out[index_of_max_Q];

                    // 10.15.6.2 2. circulatorpomp:
                    double V_C_dis_si = FormulasCooling.V_C_dis_si(Q_C_nd_si_max, t_op_si, Theta_C_out_koel_zi, Theta_C_in_koel_zi, ClimateZone.CoolingInput.f_gebouw);

                    double P_C_hydr_dis_si = FormulasCooling.P_C_hydr_dis_si(Delta_p_C_dis_si, V_C_dis_si);

                    double f_C_e_si;

                    // A given pump power sets the factor directly. Otherwise a hydraulic power of
                    // 2.5 or more uses the hydraulic power, and anything below that goes through a
                    // reference power first.
                    if (ClimateZone.CoolingInput.Distribution.PumpPower > 0.0)
                    {
                        f_C_e_si = FormulasCooling.f_C_e_si(ClimateZone.CoolingInput.Distribution.PumpPower, P_C_hydr_dis_si);
                    }
                    else if (P_C_hydr_dis_si >= 2.5)     //  na versie 20-9-2013, op aanpassing P_dis = P^hydr bij vereist vermogen <=2,5 kW moet factor f_pump zijn voor P_ref =2,5 kW en niet voor P_hydr
                    {
                        f_C_e_si = FormulasCooling.f_C_e_si(P_C_hydr_dis_si);
                    }
                    else
                    {
                        double P_C_ref_si = FormulasCooling.P_C_ref_si(P_C_hydr_dis_si);
                        f_C_e_si = FormulasCooling.f_C_e_si(P_C_ref_si, P_C_hydr_dis_si);
                    }


                    // The given EEI is used unless it is zero or less or an additional pump is
                    // present. In those cases it becomes 0.23, or 0.25 when the hydraulic power is
                    // 2.5 or more.
                    double EEI_ref = ClimateZone.CoolingInput.Distribution.PumpEEI; // zpm2_pmpeeiref;
                    // TC 7 changes:
                    if (EEI_ref <= 0.0 || ClimateZone.CoolingInput.Distribution.AdditionalPumpPresent)
                    {
                        // If the pumps in circulation are voluntarily tightened with respect to the mandatory high increase efficiency glands: EEIref = 0.23
                        EEI_ref = 0.23;

                        if (P_C_hydr_dis_si >= 2.5)
                        {
                            EEI_ref = 0.25;
                        }
                    }
                    // end TC 7
                    double epsilon_C_dis_si = FormulasCooling.epsilon_C_dis_si(f_C_e_si, EEI_ref);

                    for (int i = 0; i < 12; i++)
                    {
                        // If nd <= 0 there are no heat distribution losses (to avoid dividing by zero and only calculate a result for positive values)
                        if (Zone.Cooling.Q_nd_excl_ls_rbl[i] > 0)
                        {
                            // 10.15.6.2 Hydraulisch rekenvermogen circulatorpomp
                            double P_C_hydr_dis_si_mi = FormulasCooling.W_C_dis_hydr_dis_si_mi(P_C_hydr_dis_si, Zone.Cooling.t_op_si[i], f_C_corr_si);

                            // 10.15.6.1 Hilfsenergiebehovet van det pumpsystemet
                            Zone.Cooling.W_dis_aux[i] = FormulasCooling.W_C_aux_dis_zi_mi(P_C_hydr_dis_si_mi, epsilon_C_dis_si, A_g_C_si, A_UAAlocDCsom, ClimateZone.CoolingInput.f_gebouw);
                            // The same fixed fraction 0.10 is passed to both the recoverable and
                            // the other part of the pump energy.
                            double x = 0.10;
                            Zone.Cooling.Q_dis_aux_rbl[i] = FormulasCooling.Q_C_dis_aux_rbl_zi_mi(x, Zone.Cooling.W_dis_aux[i]);
                            Zone.Cooling.Q_dis_aux_rvd[i] = FormulasCooling.Q_C_dis_rvd_zi_mi(x, Zone.Cooling.W_dis_aux[i]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The result is the sum of three parts: 2.0 for radiators or convectors and 4.5 otherwise,
        /// plus a term from the design return and supply temperatures, plus 10.0 when a heat flow
        /// meter is present. A convector with a meter gives 12.0 plus the temperature term.
        /// </summary>
        private double DetermineDistributionAdditionalResistance()
        {
            // buffer_si_koel D39
            // 10.3.4.6.3.3 Additional resitance for cooling circulation circuit

            double P_spec_drop_em;
            if (ClimateZone.CoolingInput.Emission.EmissionType == CoolingEmissionTypeEnum.Radiator ||
                ClimateZone.CoolingInput.Emission.EmissionType == CoolingEmissionTypeEnum.Convector)
            {
                P_spec_drop_em = 2.0;
            }
            else
            {
                P_spec_drop_em = 4.5;
            }

            // P_C_add_sum - Additional cooling unit resistance sum
            // ecooling drop off requirement by generator
            double P_spec_drop_buffer = FormulasCooling.Delta_p(ClimateZone.CoolingInput.Emission.DesignReturnTemperature, ClimateZone.CoolingInput.Emission.DesignSupplyTemperature);
            // extra pressure drop over heat meter
            double P_spec_drop_heat_meter;
            if (ClimateZone.CoolingInput.HeatFlowMeterPresent)
            {
                P_spec_drop_heat_meter = 10.0;
            }
            else
            {
                P_spec_drop_heat_meter = 0.0;
            }

            return P_spec_drop_em + P_spec_drop_buffer + P_spec_drop_heat_meter;
        }

        /// <summary>
        /// Keeps the months whose Q_nd_Theta reaches at least 10% of the maximum, fits a
        /// least-squares line of that demand against the monthly mean outdoor temperature, and
        /// takes the solver's SnijpuntX. The value is rounded to the nearest integer, with halves
        /// going to the even integer, and clamped to the range 14 to 24.
        /// </summary>
        private double Calculate_Theta_C_koel(CalculationZone Zone)
        {
            // from sheet "opties" in excel sheet
            double[] Q_nd_Theta = Zone.Cooling.Q_nd_Theta;
            double Qnd_grenswaarde = 0.1 * Q_nd_Theta.Max();

            // find those indices of the months that are higher than 10% of the maximum value
            List<double> PositiveValues = new List<double>();
            List<double> PositiveValues_t_e_avg = new List<double>();
            if (Qnd_grenswaarde > 0)
            {
                for (int i = 0; i < 12; i++)
                {
                    if (Q_nd_Theta[i] >= Qnd_grenswaarde)
                    {
                        PositiveValues.Add(Q_nd_Theta[i]);
                        PositiveValues_t_e_avg.Add(Table17_1.Theta_e_avg_mi(i));
                    }
                }
            }

            // Fewer than two qualifying months, or a maximum of zero or less, yields the default
            // 14. For example, a SnijpuntX of 12.6 rounds to 13 and becomes 14, and 26.4 becomes
            // 24.
            if (PositiveValues.Count > 1 && PositiveValues_t_e_avg.Count > 1)
            {
                DhVector Xs = new DhVector(PositiveValues_t_e_avg.Count);
                DhVector Ys = new DhVector(PositiveValues.Count);
                for (int i = 0; i < PositiveValues_t_e_avg.Count; i++)
                {
                    Xs[i] = PositiveValues_t_e_avg[i];
                    Ys[i] = PositiveValues[i];
                }

                DhKleinsteKwadratenOplosser optimaliseer = new DhKleinsteKwadratenOplosser(Xs, Ys);

                // A solver that fails with two or more points raises RegelgevingException instead
                // of falling back to the default.
                if (optimaliseer.LosOp())
                {
                    double Theta_C_koel_gr_si = Math.Round(optimaliseer.SnijpuntX);
                    return Math.Min(24.0, Math.Max(14.0, Theta_C_koel_gr_si));  // Eq 10.136
                }
                else
                {
                    throw new RegelgevingException("Theta;koelgrens kan niet berekend worden");
                }
            }
            return 14.0;        // default value
        }

        public void Calculate_Q_Theta_in_air(CalculationZone Zone)
        {
            // Passes the zone's cooling results and its ventilation cooling air flows to the
            // monthly calculation.
            Calculate_Q_Theta_in_air(Zone.Cooling, Zone.Ventilation.Cooling);
        }

        private void Calculate_Q_Theta_in_air(ResultsHeatingCooling ZoneHeatingCooling, ResultsVentilationAirFlows ZoneVentilation)
        {
            // para 17.3.2 Een deel van de internal cooling load wordt verwijderd door ventilatielucht.
            for (int i = 0; i < 12; i++)
            {
                // Only the OtherZoneFlowMax air flow is used, together with the supply
                // temperature, the heat recovery, rca and fan temperature differences, and the
                // Table 17.1 monthly outdoor temperature and time.
                double q_V_in_max_zi_mi = ZoneVentilation.q_V[AirFlowType.OtherZoneFlowMax][i];
                double T_SUP_dis_out_zi_mi = ZoneVentilation.T_SUP_dis_out[i];
                double Delta_Theta_hr_zi_mi = ZoneVentilation.Delta_Theta_hr[i];
                double Delta_Theta_rca_C_zi_mi = ZoneVentilation.Delta_Theta_rca[i];

                double Delta_Theta_fan_zi = ZoneVentilation.Delta_Theta_fan[i];
                double t_e_mi = Table17_1.Theta_e_avg_mi(i);
                double t_mi = Table17_1.t_mi(i);

                ZoneHeatingCooling.Q_Theta_in_air[i] = FormulasCooling.Q_C_Thetakoelgrens_in_air_zi_mi(q_V_in_max_zi_mi, T_SUP_dis_out_zi_mi, Delta_Theta_hr_zi_mi, Delta_Theta_rca_C_zi_mi, Delta_Theta_fan_zi, t_e_mi, t_mi);
            }
        }

        /// <summary>
        /// A positive Eta_gen is returned unchanged. Free cooling returns the Table 10.34 value
        /// directly without going through Table 10.29. All other types pass an epsilon into Table
        /// 10.29, and that epsilon stays 0.0 for any type and carrier combination not handled
        /// below.
        /// </summary>
        private double DetermineGeneratorEfficiency(CoolingSystem CoolingSystemInput, CoolingGenerator Generator, bool DomesticUse)
        {
            // Table 10.29 for a standard function when value not known
            if (Generator.Eta_gen > 0)
            {
                return Generator.Eta_gen;
            }

            double epsilon_chp_th_gi = 0.0;
            if (Generator.GeneratorType == CoolingGeneratorTypeEnum.FreeCooling)
            {
                return Table10_34.EER_fc(Generator.SystemTypeFreeCooling, DomesticUse);
            }
            else if (Generator.GeneratorType == CoolingGeneratorTypeEnum.CHP &&
                     Generator.EnergyCarrier == EnergyCarrierEnum.NaturalGas)
            {
                // For CHP this uses the electrical table value, even though the variable is named
                // thermal. Generators installed from 2006 on use the newer table row.
                epsilon_chp_th_gi = Table9_31.epsilon_chp_el(Generator.NominalLoad, false, Generator.InstallationYear >= 2006);
            }
            else if (Generator.GeneratorType == CoolingGeneratorTypeEnum.Heatpump)
            {
                // Heat pumps use the thermal table with the nominal load, the installation year
                // from 2006 on, and the emission IsHeatingLT flag.
                epsilon_chp_th_gi = Table9_31.epsilon_chp_th(Generator.NominalLoad, false, Generator.InstallationYear >= 2006, CoolingSystemInput.Emission.IsHeatingLT);
            }
            else if (Generator.GeneratorType == CoolingGeneratorTypeEnum.DistrictHeating &&
                     Generator.EnergyCarrier == EnergyCarrierEnum.Heat)
            {
                // District heating delivered as heat passes an epsilon of exactly 1.0.
                epsilon_chp_th_gi = 1.0;
            }

            return Table10_29.eta_si_gi_mi(Generator.GeneratorType, Generator.EnergyCarrier, epsilon_chp_th_gi);
        }

    }
}
