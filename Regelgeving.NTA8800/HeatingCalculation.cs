/*
 * Computes the heating-system part of a monthly energy calculation for one ClimateZone. It covers
 * supply and return temperatures and operating hours, emission and distribution losses, the heat
 * each zone asks of the central node, how that heat is split over the generators and turned into
 * energy use per carrier, auxiliary electricity, and solar-thermal yield. State is shared through
 * ClimateZone.HeatingInput, each CalculationZone.Heating and the HeatingGenerator objects, mostly
 * as twelve-month arrays. Methods read what earlier ones wrote, so the chain runs operating time,
 * distribution auxiliary energy, recoverable losses, node input, energy use, then total auxiliary
 * energy. RecalculateHeatingDemand reruns part of this chain to refine heat-pump ventilation
 * flows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhOplosser;
using Regelgeving.CommonData;
using Regelgeving.NEN7120;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Keeps no results of its own: everything is written into Building, ClimateZone, its zones and
    /// its generators. Several results are accumulated with += or a running maximum (zone E_ci and
    /// Q_hp_in, HeatingInput.Q_H_ren and t_op, HotWater.W_aux_sol). Those arrays must therefore
    /// start from zero before a fresh calculation, or values from an earlier run add up.
    /// </summary>
    public class HeatingCalculation
    {
        /// <summary>
        /// Leaves Building null. Node input, solar heating and some L_max and piping fallbacks read
        /// Building, so it has to be set through the property before those methods run.
        /// </summary>
        public HeatingCalculation()
        {
            ClimateZone = new ClimateZone();
        }

        /// <summary>
        /// Gives an empty ClimateZone. Its zones and HeatingInput must be filled before any
        /// calculation method is called, because every method iterates ClimateZone.CalculationZones
        /// or reads ClimateZone.HeatingInput.
        /// </summary>
        public HeatingCalculation(NTA8800Building _Building)
        {
            Building = _Building;
            ClimateZone = new ClimateZone();
        }

        /// <summary>
        /// Used by RecalculateHeatingDemand to build a second module on the same building and
        /// climate zone. Both instances then write into the same shared objects.
        /// </summary>
        public HeatingCalculation(NTA8800Building _Building, ClimateZone _ClimateZone)
        {
            Building = _Building;
            ClimateZone = _ClimateZone;
        }

        /// <summary>
        /// Whole-building data; read for hot-water node losses, solar pump energy, floor counts and
        /// floor area.
        /// </summary>
        public NTA8800Building Building { get; set; }

        /// <summary>
        /// Source of every input (HeatingInput, zones, hot-water and ventilation input) and target
        /// of most results.
        /// </summary>
        public ClimateZone ClimateZone { get; set; }

        /// <summary>
        /// Bepaal het hulpenergieverbruik gebruik
        /// </summary>
        public void CalculateAuxilaryEnergyUse()
        {
            // Total floor area of all zones. The emission and generation shares of a zone are its
            // own A_g divided by this sum, so a zone of 50 in a total of 200 gets a quarter.
            var sumAg = ClimateZone.CalculationZones.Sum(z => z.A_g);
            foreach (var zone in ClimateZone.CalculationZones)
            {
                // Emission auxiliary energy comes from emitter fan power, split over the zones by
                // floor area.
                CalculateAuxilaryEnergyUseEmission(zone, sumAg);

                #region W_H;sto;aux - 10.3.3.5.3

                // Only resets W_sto_aux to twelve zeros, so the storage term adds nothing to the
                // sum below.
                CalculateAuxilaryEnergyUseStorage(zone);

                #endregion

                #region W_H;gen;aux - 10.3.3.5.2

                // Generator auxiliary energy reads E_gen_in, Q_gen_out and F_gen_pref.
                // CalculateEnergyUseHeating writes these, so it has to run before this method.
                CalculateAuxilaryEnergyUseGeneration(zone, sumAg);

                #endregion

                #region Calculation

                // W_dis_aux is read here but not written in this method. Within this class only
                // CalculateAuxilaryEnergyUseDistribution fills it, so that call belongs earlier in
                // the sequence.
                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    zone.Heating.W_aux[timeStep] = FormulasHeating.W_H_aux(zone.Heating.W_em_aux[timeStep],
                        zone.Heating.W_dis_aux[timeStep],
                        zone.Heating.W_sto_aux[timeStep],
                        zone.Heating.W_gen_aux[timeStep]);
                }

                #endregion
            }
        }

        /// <summary>
        /// Fills W_gen_aux and W_gen_aux_fi of one zone from every generator of the climate zone,
        /// scaled by the zone's floor-area share. It is called once per zone, so each generator's
        /// own monthly arrays are recomputed for each zone before being weighted.
        /// </summary>
        private void CalculateAuxilaryEnergyUseGeneration(CalculationZone Zone, double SumAg)
        {
            // f_A stays 1 when the zone holds all the area. Example: A_g 50 and SumAg 200 give f_A
            // = 0.25. SumAg at or below A_g, for instance a single zone, keeps 1.
            var f_A = 1d;
            if (SumAg > Zone.A_g)
            {
                f_A = Zone.A_g/SumAg;
            }

            // Fresh arrays per zone, so the += below sums only this zone's generator shares.
            Zone.Heating.W_gen_aux = new double[12];
            Zone.Heating.W_gen_aux_fi = new double[12];

            foreach (var generator in ClimateZone.HeatingInput.Generators)
            {
                if (generator.AnnualAuxilaryEnergy > 0)
                {
                    // A known annual figure is spread evenly over the months. Example: 2 devices
                    // with 120 each give 240/12 = 20 in every month.
                    var W_H_gen_aux = (generator.NumberOfDevices*generator.AnnualAuxilaryEnergy)/12;
                    generator.W_gen_aux = new[]
                    {
                        W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux,
                        W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux, W_H_gen_aux
                    };
                }
                else
                {
                    // The formula with device constants is used only for individual installations
                    // with a gas HR boiler, an electric heat pump, or a Chpeng generator of at
                    // most 20 electric power. Other non-solar generators use the flat-rate method,
                    // and solar generators get neither, keeping their existing W_gen_aux.
                    if (ClimateZone.HeatingInput.IndividualInstallation &&
                        ((generator.GeneratorType == HeatingGeneratorTypeEnum.HrBoiler &&
                          generator.EnergyCarrier == EnergyCarrierEnum.Gas) ||
                         (generator.GeneratorType == HeatingGeneratorTypeEnum.Hp &&
                          generator.EnergyCarrier == EnergyCarrierEnum.Electricity) ||
                         (generator.GeneratorType == HeatingGeneratorTypeEnum.Chpeng &&
                          generator.ElectricPower <= 20)))
                    {
                        CalculateAuxilaryEnergyUseBoilersHeatpumps(generator);
                    }
                    else
                    {
                        if (generator.EnergyCarrier != EnergyCarrierEnum.Solar &&
                            generator.EnergyCarrier != EnergyCarrierEnum.SolarThermal)
                        {
                            CalculateAuxilaryEnergyUseOtherDevices(generator);
                        }
                    }
                }

                // Pilot-flame energy goes into the separate W_gen_aux_fi array, whatever branch
                // was taken above.
                CalculateAuxilaryEnergyUsePilotFlames(generator);

                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    // The generator total is weighted only by f_A. The pilot-flame part is also
                    // multiplied by f_gebouw.
                    Zone.Heating.W_gen_aux[timeStep] += generator.W_gen_aux[timeStep]*f_A;
                    Zone.Heating.W_gen_aux_fi[timeStep] += generator.W_gen_aux_fi[timeStep]*
                                                           ClimateZone.HeatingInput.f_gebouw*f_A;
                }
            }
        }

        /// <summary>
        /// Does nothing when NumberOfPilotFlames is zero or less. W_gen_aux_fi then keeps whatever
        /// it held before.
        /// </summary>
        private void CalculateAuxilaryEnergyUsePilotFlames(HeatingGenerator Generator)
        {
            if (Generator.NumberOfPilotFlames > 0)
            {
                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    // Each month gets NumberOfPilotFlames times 695 times that month's share of
                    // the year's hours, t_mi divided by t_an, so the twelve values add up to the
                    // annual amount.
                    Generator.W_gen_aux_fi[timeStep] = Generator.NumberOfPilotFlames*695*
                                                       (Table17_1.t_mi(timeStep)/Table17_1.t_an());
                }
            }
        }

        /// <summary>
        /// Only generators with a power plug get a result here. Without one, W_gen_aux is left as
        /// it was. The result per month is the formula value for one device times the number of
        /// devices.
        /// </summary>
        private void CalculateAuxilaryEnergyUseBoilersHeatpumps(HeatingGenerator Generator)
        {
            if (Generator.WithPowerPlug)
            {
                var cA = Generator.DeviceConstantA;
                var cB = Generator.DeviceConstantB;
                var cC = Generator.DeviceConstantC;
                var q_H_gen_pn = Generator.NominalLoad;
                // If any of the three constants or the nominal load is missing (zero or less), all
                // four are replaced together by fixed defaults. Only constant A depends on the
                // installation year: below 2015 it is 87.6, otherwise 13.
                if (cA <= 0 || cB <= 0 || cC <= 0 || q_H_gen_pn <= 0)
                {
                    if (Generator.InstallationYear < 2015)
                    {
                        cA = 87.6;
                    }
                    else
                    {
                        cA = 13;
                    }
                    cB = 0.132;
                    cC = 0.4;
                    q_H_gen_pn = 24;
                }
                // The values actually used are stored in the _calc properties, so the input values
                // stay visible next to them.
                Generator.DeviceConstantA_calc = cA;
                Generator.DeviceConstantB_calc = cB;
                Generator.DeviceConstantC_calc = cC;
                Generator.NominalLoad_calc = q_H_gen_pn;

                if (q_H_gen_pn <= 0)
                {
                    q_H_gen_pn = 24;
                }

                // A missing NominalLoad on the generator is overwritten with the load used here.
                // Later code reading NominalLoad, such as Beta_gen in CalculateEnergyUseHeating,
                // then sees this value.
                if (Generator.NominalLoad <= 0)
                {
                    Generator.NominalLoad = q_H_gen_pn;
                }


                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    double numberOfdevices = 1;
                    // A device count of zero or less is treated as one, which keeps the division
                    // below away from zero.
                    if (Generator.NumberOfDevices > 0)
                    {
                        numberOfdevices = Generator.NumberOfDevices;
                    }
                    // The generator's monthly input energy is split per device. Example: E_gen_in
                    // 300 with 2 devices gives 150 per device, and the formula result for 150 is
                    // multiplied by 2 again.
                    var delta_q_H_out_gen_out = Generator.E_gen_in[timeStep]/numberOfdevices;
                    Generator.W_gen_aux[timeStep] =
                        FormulasHeating.W_H_gen_gi_aux_mi(cA, cB, cC, delta_q_H_out_gen_out, q_H_gen_pn)*numberOfdevices;
                }
            }
        }

        /// <summary>
        /// Flat-rate auxiliary energy for generators outside the device-constant route. The three
        /// factors below depend only on plug, carrier and type, and are then combined with the
        /// monthly burner on-time.
        /// </summary>
        private void CalculateAuxilaryEnergyUseOtherDevices(HeatingGenerator Generator)
        {
            var f_elec = 0d;
            if (Generator.WithPowerPlug)
            {
                // f_elec is 10 with a power plug and 0 without.
                f_elec = 10;
            }
            var f_hs = 0d;
            // f_hs is 1 for gas or oil, 10 for automatically fed biomass, coal or wood, and 0
            // otherwise, including manually operated solid-fuel devices.
            if (Generator.EnergyCarrier == EnergyCarrierEnum.Gas || Generator.EnergyCarrier == EnergyCarrierEnum.Oil)
            {
                f_hs = 1;
            }
            else if (!Generator.ManuallyOperated &&
                     (Generator.EnergyCarrier == EnergyCarrierEnum.BioMass ||
                      Generator.EnergyCarrier == EnergyCarrierEnum.Coal ||
                      Generator.EnergyCarrier == EnergyCarrierEnum.Wood))
            {
                f_hs = 10;
            }
            var f_solarburner = 0d;
            // f_solarburner is 10 only for Chpmotor generators.
            if (Generator.GeneratorType == HeatingGeneratorTypeEnum.Chpmotor)
            {
                f_solarburner = 10;
            }
            var numberOfDevices = Generator.NumberOfDevices;
            var q_H_gen_pn = Generator.NominalLoad;
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var t_mi = Table17_1.t_mi(timeStep);
                // Dividing by f_gebouw takes the building factor back out of Q_gen_out before the
                // on-time is computed. The formula then applies f_gebouw again.
                var q_H_gen_out_zi_mi = Generator.Q_gen_out[timeStep]*(1/ClimateZone.HeatingInput.f_gebouw);
                var F_gen_pref = Generator.F_gen_pref[timeStep];
                // Minimal modulation is at least 0.4. An input of 0.3 becomes 0.4, while 0.6 stays
                // 0.6.
                var MinimalModulation = Math.Max(0.4, Generator.MinimalModulation);
                var t_H_gen_on = FormulasHeating.t_on_gi_mi(q_H_gen_out_zi_mi, q_H_gen_pn, MinimalModulation, t_mi);
                Generator.W_gen_aux[timeStep] = FormulasHeating.W_H_aux_gen_mi(numberOfDevices, f_elec, t_mi, f_hs,
                    f_solarburner, q_H_gen_pn, t_H_gen_on, ClimateZone.HeatingInput.f_gebouw);

                // With several identical systems the result is scaled up by their number, because
                // node demand was divided by NumberOfSystems earlier in the chain.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    Generator.W_gen_aux[timeStep] *= ClimateZone.HeatingInput.NumberOfSystems;
                }
            }
        }

        /// <summary>
        /// Storage auxiliary energy is not modelled: twelve zeros, so the W_aux sum gets nothing
        /// from storage.
        /// </summary>
        private void CalculateAuxilaryEnergyUseStorage(CalculationZone Zone)
        {
            Zone.Heating.W_sto_aux = new double[12];
        }

        /// <summary>
        /// Computes pump energy for distribution and writes W_dis_aux, Q_dis_aux_rbl and
        /// Q_dis_aux_rvd for every zone. When no pump energy is to be calculated, it returns
        /// without touching those arrays. SumAg at zero or below is replaced by the total zone
        /// area.
        /// </summary>
        public void CalculateAuxilaryEnergyUseDistribution(double SumAg = 0, double DeltaThetaMin = 99)
        {
            if (SumAg <= 0)
            {
                SumAg = ClimateZone.CalculationZones.Sum(x => x.A_g);
            }
            var q_H_nd_max_zi = 0d;
            var q_H_gen_pn_max_zi = 0d;
            var index = 0;
            // A DeltaThetaMin of 98 or more, including the default 99, means the caller supplied
            // none, so the smallest supply-return difference is derived from the zones below.
            var calcDeltaTheta = DeltaThetaMin >= 98;
            foreach (var zone in ClimateZone.CalculationZones)
            {
                // FindIndex returns the first month whose Q_nd_Theta equals the maximum, so on a
                // tie the earliest month wins.
                var Q_H_nd_max_zi = zone.Heating.Q_nd_Theta.Max();
                var index_zi = zone.Heating.Q_nd_Theta.ToList().FindIndex(x => x == Q_H_nd_max_zi);
                // Only a strictly larger peak replaces the current one. index and
                // q_H_gen_pn_max_zi therefore follow the zone with the highest peak, and that
                // month's value is taken from HeatingInput.t_op.
                if (Q_H_nd_max_zi > q_H_nd_max_zi)
                {
                    q_H_nd_max_zi = Q_H_nd_max_zi;
                    index = index_zi;
                    q_H_gen_pn_max_zi = ClimateZone.HeatingInput.t_op[index];
                }

                // Each zone contributes Theta_in minus Theta_out in its own peak month. Example:
                // zone A gives 55 − 45 = 10 and zone B gives 50 − 42 = 8, so DeltaThetaMin becomes
                // 8.
                if (calcDeltaTheta)
                {
                    var theta_in_zi = zone.Heating.Theta_in[index_zi];
                    var theta_out_zi = zone.Heating.Theta_out[index_zi];
                    var deltaTheta_zi = theta_in_zi - theta_out_zi;
                    DeltaThetaMin = Math.Min(DeltaThetaMin, deltaTheta_zi);
                }
            }
            // The peak demand is spread over identical systems before the flow is sized. The
            // result is multiplied back per month below.
            if (ClimateZone.HeatingInput.NumberOfSystems > 1)
            {
                q_H_nd_max_zi /= ClimateZone.HeatingInput.NumberOfSystems;

            }
            var allDomestic = ClimateZone.CalculationZones.All(z => z.IsDomesticFunction);
            bool calcAuxEnergy = true;
            // No distribution means no pump energy. A given AuxilaryEnergyPumpIncluded decides
            // directly. Otherwise pump energy is calculated only when at least one generator's
            // efficiency did not come from a table, a flag that CalculateEnergyUseHeating sets.
            if(ClimateZone.HeatingInput.Distribution == null)
            {
                calcAuxEnergy = false;
            }
            else
            {
                if (ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded != null)
                {
                    calcAuxEnergy = !ClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded.Value;
                }
                else
                {
                    calcAuxEnergy = !ClimateZone.HeatingInput.Generators.TrueForAll(x => x.Eta_gen_FromTable);
                }
            }
            if (calcAuxEnergy)
            {
                #region Calculate L_max

                // A stored L_max above zero is kept. Otherwise it is filled once and written back
                // into HeatingInput, so later calls reuse it. In order, the fallbacks are the
                // given maximum piping length (non-domestic only), the building formula for
                // individual domestic installations, the climate zone's floors and area, and
                // finally the building's floors and A_g.
                if (ClimateZone.HeatingInput.L_max <= 0)
                {
                    if (!allDomestic && ClimateZone.HeatingInput.Distribution.PipingLengthMaximum > 0)
                    {
                        ClimateZone.HeatingInput.L_max = ClimateZone.HeatingInput.Distribution.PipingLengthMaximum;
                    }
                    else if (allDomestic && ClimateZone.HeatingInput.IndividualInstallation)
                    {
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(((Regelgeving.CommonData.Building)Building).NumberOfFloors, SumAg);
                    }
                    else if (ClimateZone.NumberOfFloors > 0 && ClimateZone.HeatingInput.A_g_si > 0)
                    {
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(ClimateZone.NumberOfFloors, ClimateZone.HeatingInput.A_g_si);
                    }
                    else
                    {
                        ClimateZone.HeatingInput.L_max = FormulasHeating.L_max_si(((Regelgeving.CommonData.Building)Building).NumberOfFloors, ((Regelgeving.CommonData.Building)Building).A_g);
                    }
                }

                #endregion

                // Extra pressure drop from emitters, control valves and heat meters. It is 0 when
                // there is no distribution or all emitters are Lagetmpkoudeverw.
                var Delta_p_i_H_dis_ar = DetermineDistributionAdditionalResistance();
                var Delta_p_i_H_dis = FormulasHeating.Delta_p_H_dis_si(ClimateZone.HeatingInput.L_max, Delta_p_i_H_dis_ar);

                // f_H_corr_si
                var omega_H_hydr_in = 1.15d;
                // omega is 1.15 when hydraulic tuning is NotPresent or
                // DynamicBalancingAndFlowpattern, and 1 for every other tuning value.
                if (ClimateZone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.NotPresent &&
                    ClimateZone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.DynamicBalancingAndFlowpattern)
                {
                    omega_H_hydr_in = 1d;
                }
                var f_H_corr_si = FormulasHeating.f_H_corr_si(omega_H_hydr_in);

                var V_H_dis = FormulasHeating.V_H_dis_si(q_H_nd_max_zi, q_H_gen_pn_max_zi, DeltaThetaMin,
                    ClimateZone.HeatingInput.f_gebouw);
                var P_H_hydr_dis = FormulasHeating.P_H_hydr_dis_si(Delta_p_i_H_dis, V_H_dis);
                var f_H_e = 0d;
                // f_H_e comes from the given total pump power when that is above zero. Without it,
                // a hydraulic power of 2.5 or more uses the one-argument formula, and a lower
                // power is compared with a reference power from P_H_ref_si.
                if (ClimateZone.HeatingInput.Distribution.PumpsTotalPower > 0)
                {
                    f_H_e = FormulasHeating.f_H_e_si(ClimateZone.HeatingInput.Distribution.PumpsTotalPower, P_H_hydr_dis);
                }
                else if (P_H_hydr_dis >= 2.5)
                {
                    f_H_e = FormulasHeating.f_H_e_si(P_H_hydr_dis);
                }
                else
                {
                    var P_H_ref_si = FormulasHeating.P_H_ref_si(P_H_hydr_dis);
                    f_H_e = FormulasHeating.f_H_e_si(P_H_ref_si, P_H_hydr_dis);
                }

                var epsilon_H_dis = ClimateZone.HeatingInput.Distribution.PumpsAverageEEI;
                // Without a given average EEI, 0.23 is used, or 0.25 when the hydraulic power is
                // 2.5 or more.
                if (epsilon_H_dis <= 0)
                {
                    epsilon_H_dis = 0.23;
                    if (P_H_hydr_dis >= 2.5)
                    {
                        epsilon_H_dis = 0.25;
                    }
                }

                foreach (var zone in ClimateZone.CalculationZones)
                {
                    zone.Heating.W_dis_aux = new double[12];
                    var A_i_g_zi = zone.A_g;
                    var epsilon_H_dis_zi = FormulasHeating.epsilon_H_dis_si(f_H_e, epsilon_H_dis);
                    for (var timeStep = 0; timeStep < 12; timeStep++)
                    {
                        var W_H_dis_hydr = FormulasHeating.W_H_dis_hydr_si_mi(P_H_hydr_dis, ClimateZone.HeatingInput.t_op[timeStep], f_H_corr_si);
                        // The zone's share is handled in the formula, which gets both the zone
                        // area and SumAg.
                        zone.Heating.W_dis_aux[timeStep] = FormulasHeating.W_H_aux_dis_si(W_H_dis_hydr, epsilon_H_dis_zi, A_i_g_zi, SumAg, ClimateZone.HeatingInput.f_gebouw);
                        var phi_k_H_dis_aux_rbl = 0.25;
                        // The recoverable and not-recoverable parts are taken with the same factor
                        // 0.25 from the single-system W_dis_aux. The multiplication by
                        // NumberOfSystems comes after them, so only W_dis_aux is scaled.
                        zone.Heating.Q_dis_aux_rbl[timeStep] = FormulasHeating.Q_H_dis_aux_rbl_zi_mi(phi_k_H_dis_aux_rbl, zone.Heating.W_dis_aux[timeStep]);
                        zone.Heating.Q_dis_aux_rvd[timeStep] = FormulasHeating.Q_H_dis_aux_rvd_zi_mi(phi_k_H_dis_aux_rbl, zone.Heating.W_dis_aux[timeStep]);
                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            zone.Heating.W_dis_aux[timeStep] *= ClimateZone.HeatingInput.NumberOfSystems;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the additional pressure drop for distribution: the largest emitter allowance,
        /// plus a term from the design supply-return difference, plus 10 per heat flow meter.
        /// </summary>
        private double DetermineDistributionAdditionalResistance()
        {
            // All on an empty emitter list is true, so a system without emitters also gets 0 here.
            if (ClimateZone.HeatingInput.Distribution == null ||
                ClimateZone.HeatingInput.Emission.Emitters.All(e => e.EmitterType == EmitterTypeEnum.Lagetmpkoudeverw))
            {
                return 0;
            }
            var Delta_p_i_H_dis_ar = 0d;
            var highTemperatureEmitters = new List<EmitterTypeEnum>()
            {
                EmitterTypeEnum.Middentemperatuurverwarming,
                EmitterTypeEnum.Hoogtemperatuurverwarming,
                EmitterTypeEnum.Lageluchttemperatuurverwarming
            };
            var mediumTemperatureEmitters = new List<EmitterTypeEnum>()
            {
                EmitterTypeEnum.LageTempOfLBV,
                EmitterTypeEnum.HoogConvectorOfHoogRendementsketel
            };
            // Only the largest emitter value counts. Example: one Middentemperatuurverwarming and
            // one LageTempOfLBV give max(4.5, 2) = 4.5. Emitter types in neither list add 0.
            foreach (var emitter in ClimateZone.HeatingInput.Emission.Emitters)
            {
                var additionalResistanceEmitter = 0d;
                if (highTemperatureEmitters.Contains(emitter.EmitterType))
                {
                    additionalResistanceEmitter = 4.5;
                }
                else if (mediumTemperatureEmitters.Contains(emitter.EmitterType))
                {
                    additionalResistanceEmitter = 2;
                }
                Delta_p_i_H_dis_ar = Math.Max(Delta_p_i_H_dis_ar, additionalResistanceEmitter);
            }

            var delta_theta_H_e_out = ClimateZone.HeatingInput.Emission.DesignSupplyTemperature - ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
            var delta_p_i_H_regt = FormulasHeating.Delta_p(delta_theta_H_e_out);
            var delta_p_i_H_hm = ClimateZone.HeatingInput.Distribution.HeatFlowMeters*10;

            return Delta_p_i_H_dis_ar + delta_p_i_H_regt + delta_p_i_H_hm;
        }

        /// <summary>
        /// Total emitter fan power is split by floor area. Example: fans of 100 in total, zone A_g
        /// 60 of SumAg 200, gives 30, which is then spread over the months through the operating
        /// times in t_op.
        /// </summary>
        private void CalculateAuxilaryEnergyUseEmission(CalculationZone Zone, double SumAg)
        {
            Zone.Heating.W_em_aux = new double[12];
            var W_fan_em = ClimateZone.HeatingInput.Emission.Emitters.Sum(e => e.FanPower)*Zone.A_g/SumAg;
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                Zone.Heating.W_em_aux[timeStep] = FormulasHeating.W_fan_em_zi_mi(W_fan_em,
                    ClimateZone.HeatingInput.t_op[timeStep]);
            }
        }

        /// <summary>
        /// Deze functie bepaalt de inkomende stromen per ruimte en op het knooppunt.
        /// </summary>
        public void CalculateNodeInput()
        {
            // Each zone is handled on its own. The private overload also reruns the solar
            // calculation on every call.
            foreach (var zone in ClimateZone.CalculationZones)
            {
                CalculateNodeInput(zone);
            }
        }

        /// <summary>
        /// Runs the heat-pump recalculation for every zone, but only when the heat-pump power per
        /// temperature bin, P_hp_pr_Theta, adds up to more than zero. The private method's return
        /// value is not used here.
        /// </summary>
        public void RecalculateHeatingDemand()
        {
            foreach (var zone in ClimateZone.CalculationZones)
            {
                var unmetDemand = ClimateZone.HeatingInput.P_hp_pr_Theta.Sum();
                if (unmetDemand > 0)
                {
                    RecalculateHeatingDemand(ClimateZone, zone);
                }
            }
        }

        /// <summary>
        /// Deze functie bepaalt de hoeveelheid energie input voor correctie van het energieverbruik in het knooppunt voor verwarming.
        /// </summary>
        public void CalculateEnergyUseHeating()
        {

            // Sorting by efficiency first and then grouping by the fixed type list makes heat
            // pumps come first and, within one type, the more efficient generator first. A
            // generator whose type is not in this list is left out of all later steps.
            var generators = ClimateZone.HeatingInput.Generators.OrderByDescending(x => x.Eta_gen).ToList();
            var generatorOrder = new List<HeatingGeneratorTypeEnum>()
            {
                HeatingGeneratorTypeEnum.Hp,
                HeatingGeneratorTypeEnum.Chpmotor,
                HeatingGeneratorTypeEnum.Chpeng,
                HeatingGeneratorTypeEnum.HrBoiler,
                HeatingGeneratorTypeEnum.HrDirectImmersion,
                HeatingGeneratorTypeEnum.RegularBoiler,
                HeatingGeneratorTypeEnum.RadiationHeater,
                HeatingGeneratorTypeEnum.HotAirHeater,
                HeatingGeneratorTypeEnum.Unknown
            };

            var prioOrderedGenerators = new List<HeatingGenerator>();
            foreach (var PriorityType in generatorOrder)
            {
                prioOrderedGenerators.AddRange(generators.Where(x => x.GeneratorType == PriorityType));
            }

            var Q_H_outg_des_tot_zi = 0d;
            // When a renovation generator was added, the design total comes from the annual node
            // input of all zones. Otherwise it is the sum of nominal loads, which sets each
            // generator's share Beta_gen below.
            if (ClimateZone.HeatingInput.RenovationGeneratorAdded)
            {
                Q_H_outg_des_tot_zi =
                    FormulasHeating.Phi_H_tot(ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input.Sum()));
            }
            else
            {
                Q_H_outg_des_tot_zi = prioOrderedGenerators.Sum(y => y.NominalLoad);
            }

            var f_H_gen_i_mi_cumtotal = new double[12];
            foreach (var generator in prioOrderedGenerators)
            {
                // Missing efficiencies come from the tables and are flagged, which later lets
                // CalculateAuxilaryEnergyUseDistribution skip pump energy when every generator is
                // flagged.
                if (generator.Eta_gen <= 0)
                {
                    var domesticFunction = ClimateZone.CalculationZones.Any(z => z.IsDomesticFunction);
                    generator.Eta_gen = DetermineGeneratorEfficiency(ClimateZone.HeatingInput, generator,
                        domesticFunction);
                    generator.Eta_gen_FromTable = true;
                }
                // Beta_gen is the generator's share of the design total. Example: nominal loads 10
                // and 30 give 0.25 and 0.75. A total of zero leaves every generator at 1.
                generator.Beta_gen = 1;
                if (Q_H_outg_des_tot_zi > 0)
                {
                    generator.Beta_gen = generator.NominalLoad/Q_H_outg_des_tot_zi;
                }

                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    #region Calculate f_H_gen;pref;i;mi

                    double f_H_gen_pref_i_mi;
                    // A preferred fraction given as input counts only when it is above 0 and at
                    // most 1. Otherwise it comes from Table9_23 using Beta_gen and the month.
                    if (generator.F_gen > 0 && generator.F_gen <= 1)
                    {
                        f_H_gen_pref_i_mi = generator.F_gen;
                    }
                    else
                    {
                        f_H_gen_pref_i_mi = Table9_23.f_H_gen_i_mi(generator.Beta_gen, timeStep);
                    }

                    // Fractions are handed out in priority order until they add up to 1. Example:
                    // earlier generators already took 0.7 and this one prefers 0.5. Only 0.3 is
                    // left, so it gets 0.3, and any later generator gets 1 − 1.0 = 0.
                    if (f_H_gen_i_mi_cumtotal[timeStep] <= 0 || (1 - f_H_gen_i_mi_cumtotal[timeStep] >= f_H_gen_pref_i_mi && f_H_gen_pref_i_mi > 0))
                    {
                        generator.F_gen_pref[timeStep] = f_H_gen_pref_i_mi;
                    }
                    else
                    {
                        generator.F_gen_pref[timeStep] = 1 - f_H_gen_i_mi_cumtotal[timeStep];
                    }
                    
                    f_H_gen_i_mi_cumtotal[timeStep] += generator.F_gen_pref[timeStep];

                    #endregion
                }
            }
            var totalArea = ClimateZone.CalculationZones.Sum(x => x.A_g);
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var numberOfSumGeneratedHeat = 0d;
                var totalNodInput = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_input[timeStep]);
                foreach (var generator in prioOrderedGenerators)
                {
                    var energyCarrier = generator.EnergyCarrier;
                    #region Calculate Q_H_gen;out;i;mi

                    // Each generator delivers its fraction of the month's total node input, but
                    // never more than what is still uncovered. Example: input 100 with fractions
                    // 0.6 and 0.4 gives min(100, 60) = 60, then min(40, 40) = 40.
                    var Q_H_gen_inn_des_zi = totalNodInput - numberOfSumGeneratedHeat;
                    var Q_H_gen_out_des_zi = generator.F_gen_pref[timeStep]*totalNodInput;
                    generator.Q_gen_out[timeStep] = Math.Min(Q_H_gen_inn_des_zi, Q_H_gen_out_des_zi);
                    numberOfSumGeneratedHeat += generator.Q_gen_out[timeStep];

                    #endregion

                    #region Calculate E_H_gen;in;i;mi

                    // Generators marked Use_f_prac get a mixing factor of 0.95. It enters both the
                    // input energy and, for heat pumps, the renewable heat.
                    var f_H_mix_i = 1.0;
                    if (generator.Use_f_prac)
                    {
                        f_H_mix_i = 0.95;
                    }
                    generator.E_gen_in[timeStep] = FormulasHeating.E_H_gen_gi_cr_j_mi_in(generator.Q_gen_out[timeStep],
                        generator.Eta_gen, f_H_mix_i);

                    #endregion

                    #region Calculate E_H;ci

                    foreach (var zone in ClimateZone.CalculationZones)
                    {
                        // Energy use is distributed by floor area. With several identical systems
                        // the share is multiplied by their number, reversing the division of
                        // demand done earlier.
                        var f_a_zi = zone.A_g/totalArea;
                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            f_a_zi *= ClimateZone.HeatingInput.NumberOfSystems;
                        }
                        // Renewable heat is counted only for Hp and Chpmotor generators. A given
                        // annual amount is spread by month hours. Otherwise it is derived from
                        // delivered heat and efficiency, for the four listed sources only.
                        if (generator.GeneratorType == HeatingGeneratorTypeEnum.Hp || 
                            generator.GeneratorType == HeatingGeneratorTypeEnum.Chpmotor)
                        {
                            if (generator.AnnualRenewableEnergy > 0)
                            {
                                zone.Heating.Q_hp_in[timeStep] += generator.AnnualRenewableEnergy*(Table17_1.t_mi(timeStep)/Table17_1.t_an()) * f_a_zi;
                            }
                            else if (generator.HeatPumpSource == HeatPumpSourceEnum.AirIndoorradiator ||
                                     generator.HeatPumpSource == HeatPumpSourceEnum.OutsideAir ||
                                     generator.HeatPumpSource == HeatPumpSourceEnum.Ground ||
                                     generator.HeatPumpSource == HeatPumpSourceEnum.Water)
                            {
                                var DIV = 1d;
                                var generator_eta_total = generator.Eta_gen*f_H_mix_i;
                                zone.Heating.Q_hp_in[timeStep] += FormulasTotal.Q_H_hp_mi_in(generator.Q_gen_out[timeStep], generator_eta_total, DIV) * f_a_zi;
                            }
                        }
                        // A carrier's twelve-month array is created on first use, and later
                        // generators with the same carrier add to it.
                        var E_ci = zone.Heating.E_ci;
                        if (!E_ci.ContainsKey(energyCarrier))
                        {
                            E_ci.Add(energyCarrier, new double[12]);
                        }

                        E_ci[energyCarrier][timeStep] += generator.E_gen_in[timeStep] * f_a_zi;
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Works from the zone's monthly demand back to the heat the central node must supply.
        /// Emission losses are added, then distribution losses and the non-recoverable pump heat,
        /// then ventilation, humidification and hot-water terms, and finally the renewable solar
        /// heat. Q_dis_ls and Q_dis_aux_rvd must already hold values from
        /// CalculateRecoverableLosses and CalculateAuxilaryEnergyUseDistribution.
        /// </summary>
        private void CalculateNodeInput(CalculationZone Zone)
        {
            var delta_Theta_int_inc_zi = Zone.Heating.Delta_Theta_int_inc;
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var q_H_nd_zi = Zone.Heating.Q_nd[timeStep];
                // Demand is handled per system when there are several identical systems.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    q_H_nd_zi /= ClimateZone.HeatingInput.NumberOfSystems;
                }
                var theta_H_int_inc = FormulasHeating.Theta_H_int_inc_zi(Zone.Heating.Theta_int_set[timeStep],
                    delta_Theta_int_inc_zi);
                var theta_e_avg_mi = Table17_1.Theta_e_avg_mi(timeStep);
                #region Calculate Q;H;em;ls;i;mi * * 10.3.3.2.2 (variant D) * *

                Zone.Heating.Q_em_ls[timeStep] = FormulasHeating.Q_H_em_ls_zi_mi(q_H_nd_zi, delta_Theta_int_inc_zi,
                    theta_H_int_inc, theta_e_avg_mi);

                #endregion

                #region Calculate Q;H;em;in;i;mi

                Zone.Heating.Q_em_in[timeStep] =
                    FormulasHeating.Q_H_em_in_zi_si_mi(q_H_nd_zi, Zone.Heating.Q_em_ls[timeStep]);

                #endregion

                #region Calculate Q;H;dis;in;i;mi

                var q_H_dis_in_zi_prev = Zone.Heating.Q_em_in[timeStep];
                var q_H_RBL_zi = Zone.Heating.Q_dis_ls[timeStep];
                Zone.Heating.Q_dis_in[timeStep] = FormulasHeating.Q_H_dis_in_zi_si_mi(q_H_dis_in_zi_prev,
                    q_H_RBL_zi, Zone.Heating.Q_dis_aux_rvd[timeStep]);

                #endregion
            }

            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var q_H_ve_input_zi =
                    Zone.Ventilation.Heating.Q_AHU_in_req[timeStep];
                var q_H_hum_zi = Zone.Humidification.Q_H_hum_zi_mi[timeStep];
                // The hot-water value is read from the building as a whole, not per zone.
                var q_W_dis_ls_mi = Building.HotWater.E_W_gen_in_prac_BWP[timeStep];
                var q_H_hum_in_mi = 0;

                Zone.Heating.Q_nod_out[timeStep] = FormulasHeating.Q_H_nod_out(Zone.Heating.Q_dis_in[timeStep], q_H_ve_input_zi,
                    q_H_hum_zi, q_W_dis_ls_mi, q_H_hum_in_mi);
                // Node losses are set to zero for every month.
                Zone.Heating.Q_nod_ls[timeStep] = 0;
            }

            // The solar calculation sums Q_nod_out over the climate zone's zones, so it has to run
            // after Q_nod_out of this zone is set. It adds into HeatingInput.Q_H_ren, which is
            // then copied below.
            CalculateSolarEnergyHeating();
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                // Every zone gets the climate zone's total renewable heat as its gains, not an
                // area share of it.
                Zone.Heating.Q_nod_gns[timeStep] = ClimateZone.HeatingInput.Q_H_ren[timeStep];
                Zone.Heating.Q_nod_input[timeStep] = FormulasHeating.Q_H_nod_in(Zone.Heating.Q_nod_out[timeStep],
                    Zone.Heating.Q_nod_ls[timeStep], Zone.Heating.Q_nod_gns[timeStep]);
            }
        }

        /// <summary>
        /// Solar-thermal contribution to space heating, for SolarThermalPvt systems only. For each
        /// month with heat demand it writes Q_H_ren per heater, adds it to HeatingInput.Q_H_ren,
        /// and adds the pump energy to the building's W_aux_sol.
        /// </summary>
        private void CalculateSolarEnergyHeating()
        {
            foreach (var solarWaterHeater in ClimateZone.HeatingInput.SolarWaterHeaters)
            {
                if (solarWaterHeater.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.SolarThermalPvt)
                {
                    var Isol_mi = new double[12];
                    // Irradiation is looked up only for an inclination of at most 180 and a known
                    // orientation. Otherwise Isol_mi stays twelve zeros.
                    if (solarWaterHeater.Inclination <= 180 && solarWaterHeater.Orientation !=
                            CardinalDirection.Unknown)
                    {
                        for (var indexTimeStep = 0; indexTimeStep < 12; indexTimeStep++)
                        {
                            Isol_mi[indexTimeStep] = Table17_2.Isol_mi(indexTimeStep,
                                solarWaterHeater.Inclination,
                                solarWaterHeater.Orientation);
                        }
                    }

                    #region Calculate f;i;SI;DIV

                    var f_i_SI_DIV = ClimateZone.HeatingInput.f_gebouw;

                    #endregion

                    var f_sol_DIV = 1d;

                    var a1_coll = Table13_14.a1(solarWaterHeater.TypeOfCollector);
                    var a2_coll = Table13_14.a2(solarWaterHeater.TypeOfCollector);

                    var H_loop_p = FormulasHotWater.H_loop_p(5, 0.5, solarWaterHeater.SurfaceOfTheCollector, f_sol_DIV);
                    var A_coll_eta_0 = Table13_14.eta_o(solarWaterHeater.TypeOfCollector);
                    var H_s_sto_hx = FormulasHotWater.H_s_sto_hx(100, solarWaterHeater.SurfaceOfTheCollector,
                        f_sol_DIV);
                    var frac_sol_sto = 0.9;
                    var f_aux = FormulasHotWater.f_aux(1, solarWaterHeater.V_sto_bu,
                        solarWaterHeater.V_sto_tot);

                    var H_sto_ls_tot = solarWaterHeater.H_sto_ls_tot;
                    // A missing storage loss coefficient is derived from the energy label and
                    // volume through Table13_9. A given one is rounded up with
                    // AfrondenVolgensBijlageJNaarBoven.
                    if (H_sto_ls_tot <= 0)
                    {
                        var S_sto_ls_conn_sol = FormulasHotWater.S_sto_ls_conn(0, Table13_9.S_sto_ls(solarWaterHeater.EnergyLabel, solarWaterHeater.V_sto_tot));
                        H_sto_ls_tot = FormulasHotWater.H_sto_ls_tot(S_sto_ls_conn_sol);
                    }
                    else
                    {
                        H_sto_ls_tot = H_sto_ls_tot.AfrondenVolgensBijlageJNaarBoven();
                    }


                    var k_hem50 = Table13_14.khem50(solarWaterHeater.TypeOfCollector);

                    var A_col_N_Vsto = 0d;
                    // Collector area per storage volume is 0 without storage volume, which avoids
                    // a division by zero. The value is also stored in ProductionInput.
                    if (solarWaterHeater.V_sto_tot > 0)
                    {
                        A_col_N_Vsto = solarWaterHeater.SurfaceOfTheCollector/solarWaterHeater.V_sto_tot;
                    }
                    ClimateZone.ProductionInput.Acol_N_Vsto = A_col_N_Vsto;
                    
                    var f_PVT_th = Table13_16.f_PVT_th(A_col_N_Vsto, solarWaterHeater.PvtSystem);
                    var P_sol_pmp = FormulasHotWater.P_sol_pmp(Table13_11.P_sol_pmp_std(), Table13_11.P_sol_pmp_area(), solarWaterHeater.SurfaceOfTheCollector, f_sol_DIV);
                    var t_i_H_aux_on = 2000d;

                    for (var indexTimeStep = 0; indexTimeStep < 12; indexTimeStep++)
                    {
                        // Demand combines this climate zone's node output with node losses of
                        // every zone in the building. Months where the sum is zero or negative
                        // produce no solar heat and no pump energy.
                        var Q_H_nd_sum = ClimateZone.CalculationZones.Sum(x => x.Heating.Q_nod_out[indexTimeStep]) +
                                         Building.ClimateZones.SelectMany(x => x.CalculationZones).Sum(y => y.Heating.Q_nod_ls[indexTimeStep]);
                        if (Q_H_nd_sum > 0)
                        {
                            var F_sh_ob_i_mi = Table17_3.F_sh_ob_mi(indexTimeStep, "P", solarWaterHeater.Obstruction, solarWaterHeater.Orientation, solarWaterHeater.Inclination, 0);
                            var sum = ClimateZone.HotWaterInput.Sum(h => h.Q_W_dis[indexTimeStep]);
                            var f_use = 1d;
                            if (solarWaterHeater.TypeOfSolarWaterHeaterSystem ==
                                TypeOfSolarWaterHeaterSystem.SolarThermalPvt)
                            {
                                f_use = FormulasHotWater.f_H_use_mi(Q_H_nd_sum, sum);
                            }
                            var A_H_sol_mi = FormulasHotWater.A_H_sol_mi(f_use, solarWaterHeater.SurfaceOfTheCollector,
                                f_sol_DIV);
                            var H_H_loop = FormulasHotWater.H_H_loop(a1_coll, a2_coll, H_loop_p, A_H_sol_mi);
                            var theta_H_e_avg = Table17_1.Theta_e_avg_mi(indexTimeStep);
                            var theta_H_ref_ref = ClimateZone.HeatingInput.Emission.DesignReturnTemperature;
                            var theta_H_ref = FormulasHotWater.theta_H_ref(theta_H_ref_ref);
                            // Element 0 of CalculationZones and of HotWaterInput is read here, so
                            // both lists must be non-empty when a SolarThermalPvt heater exists.
                            var theta_H_stor =
                                ClimateZone.CalculationZones[0].Heating.Theta_int_set[indexTimeStep];
                            var H_H_sto_ls = FormulasHotWater.H_H_sto_ls(f_use, H_sto_ls_tot);
                            var V_W_sto_tot = FormulasHotWater.V_W_sto_tot(f_use,
                                solarWaterHeater.V_sto_tot);
                            var V_H_sto_sol = FormulasHotWater.V_H_sto_sol(V_W_sto_tot, f_aux,
                                solarWaterHeater.TypeOfSolarWaterHeater);
                            var f_H_sto = FormulasHotWater.f_H_sto_mi(A_H_sol_mi, V_H_sto_sol);

                            #region Calculate Q;W;bu;sto;ls;i;mi
                            var Q_W_bu_sto = ClimateZone.HotWaterInput[0].Q_W_bu_sto_ls[indexTimeStep];
                            #endregion
                            var Q_H_sol_ls_us = FormulasHotWater.Q_H_sol_ls_us_mi(Q_H_nd_sum, f_i_SI_DIV, Q_W_bu_sto);
                            var X_H = FormulasHotWater.X_H_mi(A_H_sol_mi, H_H_loop, frac_sol_sto,
                                theta_H_ref, theta_H_e_avg, f_H_sto, Table17_1.t_mi(indexTimeStep), Q_H_sol_ls_us);
                            var Y_H = FormulasHotWater.Y_H_mi(A_H_sol_mi, k_hem50, A_coll_eta_0, frac_sol_sto, Isol_mi[indexTimeStep], F_sh_ob_i_mi, Table17_1.t_mi(indexTimeStep), Q_H_sol_ls_us);
                            var Q_H_sol_us = 0d;
                            var Q_H_sol_tmp_i = FormulasHotWater.Q_H_sol_tmp_mi(1.08, X_H, Y_H,
                                Table13_15.waterStorage('a'),
                                Table13_15.waterStorage('b'),
                                Table13_15.waterStorage('c'),
                                Table13_15.waterStorage('d'),
                                Table13_15.waterStorage('e'),
                                Table13_15.waterStorage('f'), Q_H_sol_ls_us);

                            var Q_H_sol_sto_ls_zi = 0d;
                            // Storage losses and usable heat are computed only when the
                            // intermediate yield is positive. Otherwise Q_H_sol_us stays 0.
                            if (Q_H_sol_tmp_i > 0)
                            {
                                var fH_tmp_i = FormulasHotWater.f_H_tmp_mi(Q_H_sol_tmp_i, Q_H_sol_ls_us);
                                Q_H_sol_sto_ls_zi = FormulasHotWater.Q_H_sol_sto_ls_mi(H_H_sto_ls, V_H_sto_sol,
                                    V_W_sto_tot, theta_H_stor, theta_H_ref_ref, fH_tmp_i, theta_H_stor,
                                    Table17_1.t_mi(indexTimeStep));
                                Q_H_sol_us = FormulasHotWater.Q_H_ren_si_mi(
                                    FormulasHotWater.Q_H_sol_out_mi(Q_H_sol_tmp_i,
                                                Q_H_sol_sto_ls_zi));
                            }
                            solarWaterHeater.Q_H_ren[indexTimeStep] = FormulasHotWater.Q_H_ren_prac_si_soli_mi(f_i_SI_DIV,
                                0.95, Q_H_sol_us, f_PVT_th);

                            // Added, not assigned, so several heaters, or repeated calls,
                            // accumulate into the same month.
                            ClimateZone.HeatingInput.Q_H_ren[indexTimeStep] += solarWaterHeater.Q_H_ren[indexTimeStep];

                            #region Calculate W;H;aux;sol

                            var P_H_pmp_sol_i_mi = FormulasHotWater.P_H_sol_pmp(f_use, P_sol_pmp);
                            var t_H_aux_mi = FormulasHotWater.t_H_aux_mi(Isol_mi, Isol_mi[indexTimeStep],
                                t_i_H_aux_on);
                            var W_H_aux_sol_sum_mi = 0d;
                            var W_H_aux_sol_mi = FormulasHotWater.W_H_aux_sol_mi(P_H_pmp_sol_i_mi, t_H_aux_mi);
                            var W_W_aux_soli_tot_si_mi = FormulasHotWater.W_W_aux_soli_tot_si_mi(f_i_SI_DIV,
                                W_H_aux_sol_sum_mi, W_H_aux_sol_mi);

                            Building.HotWater.W_aux_sol[indexTimeStep] += W_W_aux_soli_tot_si_mi;

                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a generator efficiency, or a COP for heat pumps, from tables when none is given.
        /// A given Eta_gen above zero is returned unchanged, and solar carriers get 1.
        /// </summary>
        private double DetermineGeneratorEfficiency(HeatingSystem System, HeatingGenerator Generator,
            bool DomesticFunction)
        {
            if (Generator.Eta_gen > 0)
            {
                return Generator.Eta_gen;
            }
            if (Generator.EnergyCarrier == EnergyCarrierEnum.Solar || Generator.EnergyCarrier == EnergyCarrierEnum.SolarThermal)
            {
                return 1;
            }


            switch (Generator.GeneratorType)
            {
                case HeatingGeneratorTypeEnum.RegularBoiler:
                case HeatingGeneratorTypeEnum.RadiationHeater:
                case HeatingGeneratorTypeEnum.HrDirectImmersion:
                case HeatingGeneratorTypeEnum.HrBoiler:
                case HeatingGeneratorTypeEnum.Chpeng:
                    {
                        // The low-temperature flag from the design supply and return temperatures
                        // is used by the oil, gas and CHP tables.
                        var boilerIsLT = Table9_26.IsLT(System.Emission.DesignSupplyTemperature,
                            System.Emission.DesignReturnTemperature);
                        if (Generator.EnergyCarrier == EnergyCarrierEnum.Oil ||
                            Generator.EnergyCarrier == EnergyCarrierEnum.Gas)
                        {
                            var f_sol = Generator.AdditionalDevice;
                            if (Generator.GeneratorType == HeatingGeneratorTypeEnum.Chpeng)
                            {
                                // The argument passed is whether the installation year is 2006 or
                                // later, not the year itself.
                                return Table9_31.epsilon_chp_th(Generator.ElectricPower, Generator.ImprovedDesign,
                                    Generator.InstallationYear >= 2006, boilerIsLT);
                            }
                            else
                            {
                                return Table9_25.eta_H_gen(Generator.GeneratorType, Generator.BoilerType,
                                    System.IndividualInstallation, Generator.InsideThermalEnvelope, boilerIsLT, f_sol);
                            }
                        }
                        else if (Generator.EnergyCarrier == EnergyCarrierEnum.Coal ||
                                 Generator.EnergyCarrier == EnergyCarrierEnum.Wood)
                        {
                            return Table9_30.eta_H_gen(Generator.HeaterType, Generator.InsideThermalEnvelope);
                        }
                        else if (Generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
                        {
                            return Table9_27.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource,
                                Generator.EnergyCarrier, System.Emission.DesignSupplyTemperature, 1, Generator.ImprovedDesign);
                        }
                        // Combustion-type generators whose carrier matches none of the branches
                        // above get 0.1.
                        return 0.1;
                    }
                case HeatingGeneratorTypeEnum.HotAirHeater:
                case HeatingGeneratorTypeEnum.Hp:
                case HeatingGeneratorTypeEnum.Chpmotor:
                    {
                        // Heat pumps, hot-air heaters and Chpmotor generators use Table9_27 for
                        // domestic buildings and Table9_29 otherwise. Domestic here means any zone
                        // with a domestic function, as passed in by CalculateEnergyUseHeating.
                        if (DomesticFunction)
                        {
                            return Table9_27.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource,
                                Generator.EnergyCarrier, System.Emission.DesignSupplyTemperature, 1,
                                Generator.ImprovedDesign);
                        }
                        else
                        {
                            return Table9_29.COP_gi_mi(Generator.GeneratorType, Generator.HeatPumpSource,
                                Generator.EnergyCarrier, System.Emission.DesignSupplyTemperature);
                        }
                    }
                // Generator types not listed above get 0.
                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Stap 5 - Bereken de warmteverliezen die terugverwonnen kunnen worden
        /// </summary>
        public void CalculateRecoverableLosses()
        {
            // Step 5 writes Q_dis_ls_rbl, Q_dis_ls and Q_ls_rbl for every zone and month. It reads
            // Theta_in, Theta_out and t_op from CalculateOperatingTime and Q_dis_aux_rbl from
            // CalculateAuxilaryEnergyUseDistribution.
            var Sum_A_g_zi = ClimateZone.CalculationZones.Sum(x => x.A_g);
            foreach (var zone in ClimateZone.CalculationZones)
            {
                #region Calculate L;zi;j

                double L_zi;
                double L_j;
                double Psi_zi;
                double Psi_j;
                CalculatePipingLengths(zone, Sum_A_g_zi, out L_zi, out L_j, out Psi_zi, out Psi_j);

                #endregion

                // Fixed values used for every month: a recoverable fraction of 1 and a temperature
                // of 13 for pipes in unheated spaces.
                var phi_rbl = 1d;
                var theta_H_op = 13d;
                var Theta_H_mean_zi_mi = new double[12];
                var Theta_int_calc_zi_mi = new double[12];

                #region Stap 5b - Bereken Q;H;dis;ls;zi;mi

                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    // Fresh lists each month. Only the distribution loss and pump-heat lists get
                    // one value each, while the others are passed empty.
                    var list_Q_H_nd_H_tot = new List<double>();
                    var list_Q_H_dis_ls_rbl = new List<double>();
                    var list_Q_H_em_ls_rbl = new List<double>();
                    var list_Psi_H_em = new List<double>();
                    var list_Q_H_dis_aux_rbl = new List<double>();
                    var list_W_H_ce_ump = new List<double>();

                    Theta_H_mean_zi_mi[timeStep] =
                        FormulasHeating.Theta_H_mean_zi_mi(zone.Heating.Theta_in[timeStep],
                            zone.Heating.Theta_out[timeStep]);
                    Theta_int_calc_zi_mi[timeStep] = zone.Heating.Theta_int_calc[timeStep];
                    zone.Heating.Q_dis_ls_rbl[timeStep] = 0;
                    // Distribution losses are calculated only in months with heating demand
                    // excluding recoverable losses. Q_dis_ls_rbl is zero in other months, and
                    // Q_dis_ls is written only in this branch.
                    if (zone.Heating.Q_nd_excl_ls_rbl[timeStep] > 0)
                    {
                        zone.Heating.Q_dis_ls_rbl[timeStep] = FormulasHeating.Q_H_dis_rbl_zi_mi(phi_rbl, Psi_zi,
                            Theta_H_mean_zi_mi[timeStep], Theta_int_calc_zi_mi[timeStep],
                            L_zi, ClimateZone.HeatingInput.t_op[timeStep], ClimateZone.HeatingInput.f_gebouw);
                        zone.Heating.Q_dis_ls[timeStep] = FormulasHeating.Q_H_dis_ls_zi_mi(Psi_zi,
                            Theta_H_mean_zi_mi[timeStep], Theta_int_calc_zi_mi[timeStep],
                            L_zi, ClimateZone.HeatingInput.t_op[timeStep], Psi_j, theta_H_op, L_j, zone.A_g,
                            Sum_A_g_zi, ClimateZone.HeatingInput.f_gebouw);
                    }

                    list_Q_H_dis_ls_rbl.Add(zone.Heating.Q_dis_ls_rbl[timeStep]);
                    list_Q_H_dis_aux_rbl.Add(zone.Heating.Q_dis_aux_rbl[timeStep]);

                    zone.Heating.Q_ls_rbl[timeStep] = FormulasHeating.Q_H_ls_rbl_zi_mi(list_Q_H_nd_H_tot,
                        list_Q_H_dis_ls_rbl, list_Q_H_em_ls_rbl,
                        list_Psi_H_em, list_Q_H_dis_aux_rbl, list_W_H_ce_ump);
                    // Scaled back up for several identical systems, after the per-system loss
                    // calculation.
                    if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                    {
                        zone.Heating.Q_ls_rbl[timeStep] *= ClimateZone.HeatingInput.NumberOfSystems;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Sets each zone's heating-season temperature, its DeltaThetas table and temperature
        /// increase, then its monthly flow temperatures and operating times. HeatingInput.t_op ends
        /// up holding the largest operating time of all zones per month.
        /// </summary>
        public void CalculateOperatingTime()
        {
            var DeltaThetaStr = 0d;
            var DeltaThetaCtr = 0d;
            var DeltaThetaEmb = 0d;
            var DeltaThetaRad = 0d;
            var DeltaThetaIm = 0d;
            var DeltaThetaHydr = 0d;
            var DeltaThetaRoomaut = 0d;
            double deltaThetaIntInc;
            // With a certificate, the given total DeltaThetaIntInc is used and all the separate
            // parts stay 0 in the zone's DeltaThetas table.
            if (ClimateZone.HeatingInput.DeltaThetasCertificate)
            {
                deltaThetaIntInc = ClimateZone.HeatingInput.DeltaThetaIntInc;
            }
            else
            {
                Determine_Delta_Thetas(ClimateZone.HeatingInput, out DeltaThetaStr, out DeltaThetaCtr, out DeltaThetaEmb,
                    out DeltaThetaRad,
                    out DeltaThetaIm, out DeltaThetaHydr, out DeltaThetaRoomaut);
                deltaThetaIntInc = FormulasHeating.Delta_Theta_int_inc_zi(DeltaThetaStr, DeltaThetaCtr, DeltaThetaEmb,
                    DeltaThetaRad, DeltaThetaIm, DeltaThetaHydr, DeltaThetaRoomaut);
            }

            foreach (var zone in ClimateZone.CalculationZones)
            {
                var Theta_H_stook = Calculate_Theta_H_stook(zone);

                zone.Heating.Theta_stook_koel = Theta_H_stook;
                zone.Heating.Delta_Theta_int_inc = deltaThetaIntInc;
                // Aqu is stored as 0 because Determine_Delta_Thetas already added the Aqu input
                // into Im.
                zone.Heating.DeltaThetas = new Dictionary<DeltaThetaEnum, double>()
                {
                    {DeltaThetaEnum.Hydr, DeltaThetaHydr},
                    {DeltaThetaEnum.Str, DeltaThetaStr},
                    {DeltaThetaEnum.Ctr, DeltaThetaCtr},
                    {DeltaThetaEnum.Rad, DeltaThetaRad},
                    {DeltaThetaEnum.Emb, DeltaThetaEmb},
                    {DeltaThetaEnum.Im, DeltaThetaIm},
                    {DeltaThetaEnum.Aqu, 0d},
                    {DeltaThetaEnum.RoomAut, DeltaThetaRoomaut},
                };

                CalculateOperatingTime(zone, ClimateZone.HeatingInput, Theta_H_stook);
            }
        }

        /// <summary>
        /// Writes Theta_in, Theta_out and t_op_si of the zone for every month and raises the
        /// system's t_op where this zone operates longer.
        /// </summary>
        private void CalculateOperatingTime(CalculationZone Zone,
            HeatingSystem System, double Theta_H_stook)
        {
            var theta_H_in_zi_mi = System.Emission.DesignSupplyTemperature;
            var theta_H_in_zi_mi_corr = -10d;
            var delta_theta_H_e_out = theta_H_in_zi_mi - System.Emission.DesignReturnTemperature;
            var f_H_red_zi = FormulasHeating.f_H_red_zi(Zone.Heating.f_red_day, Zone.Heating.f_red_wknd);

            // The operating-time factor is 0.1 only for a domestic zone with an individual
            // installation, and 1 otherwise.
            var f_H_DIV_aq = 0.1;
            if (!Zone.IsDomesticFunction || !System.IndividualInstallation)
            {
                f_H_DIV_aq = 1;
            }

            for (var idxTimeStep = 0; idxTimeStep < 12; idxTimeStep++)
            {
                var theta_H_e_avg_mi = Table17_1.Theta_e_avg_mi(idxTimeStep);
                var theta_i_H_set_du_zi = Zone.Heating.Theta_int_set[idxTimeStep];
                Zone.Heating.Theta_in[idxTimeStep] = FormulasHeating.Theta_H_in_zi_mi(theta_i_H_set_du_zi,
                    theta_H_in_zi_mi,
                    theta_H_in_zi_mi_corr, Theta_H_stook, theta_H_e_avg_mi, Zone.Heating.Delta_Theta_int_inc);
                Zone.Heating.Theta_out[idxTimeStep] = FormulasHeating.Theta_H_out_zi_mi(theta_i_H_set_du_zi,
                    theta_H_in_zi_mi, delta_theta_H_e_out, theta_H_in_zi_mi_corr, Theta_H_stook, theta_H_e_avg_mi,
                    Zone.Heating.Delta_Theta_int_inc, Zone.Heating.Theta_in[idxTimeStep]);

                var t_H_zi_mi = Table9_15.t_H_zi_mi(Theta_H_stook, idxTimeStep);
                Zone.Heating.t_op_si[idxTimeStep] = FormulasHeating.t_H_op_zi_mi(t_H_zi_mi, f_H_red_zi, f_H_DIV_aq);
                // A running maximum: t_op never decreases here, so it must start from zero or
                // earlier values persist.
                System.t_op[idxTimeStep] = Math.Max(System.t_op[idxTimeStep], Zone.Heating.t_op_si[idxTimeStep]);
            }
        }

        /// <summary>
        /// Returns the equivalent pipe length and linear heat loss inside the zone (L_zi, Psi_zi)
        /// and in unheated spaces (L_j, Psi_j). All four are 0 when there is no distribution.
        /// </summary>
        private void CalculatePipingLengths(CalculationZone Zone, double Sum_A_g_zi, out double L_zi, out double L_j,
            out double Psi_zi, out double Psi_j)
        {
            L_zi = 0;
            L_j = 0;
            Psi_zi = 0;
            Psi_j = 0;

            if (ClimateZone.HeatingInput.Distribution != null)
            {
                var L_si = 0d;
                // Psi is based on the whole climate zone's area, not the zone's.
                Psi_zi = DetermineDistributionPsi(ClimateZone.HeatingInput.Distribution, ClimateZone.A_g);

                #region Calculate L

                // Total length is chosen in order: the given length for non-domestic zones, the
                // formula on total zone area for individual domestic installations, the formula on
                // HeatingInput.A_g_si, then the formula on the climate zone area.
                if (!Zone.IsDomesticFunction && ClimateZone.HeatingInput.Distribution.PipingLengthTotal > 0)
                {
                    L_si = ClimateZone.HeatingInput.Distribution.PipingLengthTotal;
                }
                else if (Zone.IsDomesticFunction && ClimateZone.HeatingInput.IndividualInstallation)
                {
                    L_si = FormulasHeating.L_si(Sum_A_g_zi);
                }
                else if (ClimateZone.HeatingInput.A_g_si > 0)
                {
                    L_si = FormulasHeating.L_si(ClimateZone.HeatingInput.A_g_si);
                }
                else
                {
                    L_si = FormulasHeating.L_si(ClimateZone.A_g);
                }

                #endregion

                var L_ei_j = 0d;

                #region Calculate L;j

                // Unheated-space piping is counted only when flagged. It uses the same Psi, and
                // either the given length or a fixed fraction of the total.
                if (ClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces)
                {
                    Psi_j = Psi_zi;
                    if (ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces > 0)
                    {
                        L_ei_j = ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces;
                    }
                    else
                    {
                        L_ei_j = Constants.PipingPartUnheated_calc*L_si;
                    }
                    var L_equi_j = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, L_ei_j);
                    L_j = FormulasHeating.L_j(L_ei_j, L_equi_j);
                }

                #endregion

                // The heated part is what remains. Example: total 100 with 20 unheated leaves 80,
                // which L_zi then weights by the zone's share of the area.
                var L_ei_zi = L_si - L_ei_j;
                var L_equi_zi = FormulasHeating.L_equi_si(ClimateZone.HeatingInput.Distribution.InsulatedValves, Psi_zi, L_ei_zi);
                L_zi = FormulasHeating.L_zi(L_ei_zi, L_equi_zi, Zone.A_g, Sum_A_g_zi);
            }
        }

        /// <summary>
        /// A given specific heat loss above zero is used as is. Otherwise it is computed from the
        /// insulation data, or read from Table9_16 when no insulation lambda is known.
        /// </summary>
        private static double DetermineDistributionPsi(HeatingDistribution Distribution, double Ag_si)
        {
            var Psi_zi = Distribution.SpecificHeatLossPiping;
            if (Psi_zi <= 0)
            {
                if (Distribution.PipingInsulationLambda > 0)
                {
                    var lambda_i_ins = Distribution.PipingInsulationLambda;
                    var Q = Distribution.PipingOuterDiameter;
                    var d_i = Distribution.PipingInnerDiameter;

                    // When the pipe lies in construction with a known depth and lambda, the
                    // embedded formula is used. Otherwise the free-pipe formula with the fixed
                    // argument 8 applies.
                    if (Distribution.PipingDepthInConstruction > 0 &&
                        Distribution.PipingConstructionLambda > 0)
                    {
                        var lambda_i_con = Distribution.PipingConstructionLambda;
                        var z_i = Distribution.PipingDepthInConstruction;
                        Psi_zi = FormulasHeating.Psi_em(lambda_i_ins, Q, d_i, lambda_i_con, z_i);
                    }
                    else
                    {
                        Psi_zi = FormulasHeating.Psi(lambda_i_ins, Q, d_i, 8);
                    }
                }
                else
                {
                    Psi_zi = Table9_16.Psi(Distribution.InsulatedPiping, Distribution.InsulationYear, Ag_si);
                }
            }

            return Psi_zi;
        }

        public void Calculate_Q_Theta_in_air(CalculationZone Zone)
        {
            Calculate_Q_Theta_in_air(Zone.Heating, Zone.Ventilation.Heating);
        }

        /// <summary>
        /// Heat carried by supply air per month, based on the balanced airflow, the supply air
        /// temperature and its increases from heat recovery, recirculation and fans.
        /// </summary>
        void Calculate_Q_Theta_in_air(ResultsHeatingCooling ZoneHeatingCooling, ResultsVentilationAirFlows ZoneVentilation)
        {
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var q_H_stook_in_air_zi = ZoneVentilation.q_V[AirFlowType.TotalUsedInBalance][timeStep];
                // Airflow is divided by the number of identical systems, matching the per-system
                // handling of demand elsewhere.
                if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                {
                    q_H_stook_in_air_zi /= ClimateZone.HeatingInput.NumberOfSystems;
                }
                var theta_H_stook_in_air_base_mi = ZoneVentilation.T_SUP_dis_out[timeStep];
                var delta_Theta_hr = ZoneVentilation.Delta_Theta_hr[timeStep];
                var delta_Theta_rca = ZoneVentilation.Delta_Theta_rca[timeStep];
                var delta_Theta_fan = ZoneVentilation.Delta_Theta_fan[timeStep];

                var theta_H_e_avg_mi = Table17_1.Theta_e_avg_mi(timeStep);
                var t_mi = Table17_1.t_mi(timeStep);
                ZoneHeatingCooling.Q_Theta_in_air[timeStep] = FormulasHeating.Q_H_Theta_H_stook_in_air_zi_mi(
                    q_H_stook_in_air_zi, theta_H_stook_in_air_base_mi, delta_Theta_hr, delta_Theta_rca,
                    delta_Theta_fan, theta_H_e_avg_mi, t_mi);
            }

        }

        /// <summary>
        /// Estimates the outdoor temperature at which heating starts, from a least-squares line of
        /// monthly demand against average outdoor temperature. Only months with at least 10 percent
        /// of the peak demand are used.
        /// </summary>
        private double Calculate_Theta_H_stook(CalculationZone Zone)
        {
            var Q_nd_Theta = Zone.Heating.Q_nd_Theta;
            // Bepaal de maximale Q_H_nd-waarde over alle maanden van deze zone.
            var Q_H_nd_max = 0.1 * Q_nd_Theta.Max();
            var list_Q_H_nd_H_60 = new List<double>();
            var list_theta_H_e_avg = new List<double>();
            // Bij opgenomen waarden kleiner dan 10%, wordt een standaardtemperatuur van 16 graden toegepast.
            if (Q_H_nd_max > 0)
            {
                for (var timeStep = 0; timeStep < 12; timeStep++)
                {
                    if (Q_nd_Theta[timeStep] >= Q_H_nd_max)
                    {
                        if (ClimateZone.HeatingInput.NumberOfSystems > 1)
                        {
                            list_Q_H_nd_H_60.Add(Q_nd_Theta[timeStep]/ClimateZone.HeatingInput.NumberOfSystems);
                        }
                        else
                        {
                            list_Q_H_nd_H_60.Add(Q_nd_Theta[timeStep]);
                        }
                        list_theta_H_e_avg.Add(Table17_1.Theta_e_avg_mi(timeStep));
                    }
                }
            }


            // At least two qualifying months are needed for a line. With fewer, or with no demand,
            // 16 is returned.
            if (list_Q_H_nd_H_60.Count > 1 && list_theta_H_e_avg.Count > 1)
            {
                var x1 = new DhVector(list_theta_H_e_avg.Count);
                var y1 = new DhVector(list_Q_H_nd_H_60.Count);
                for (var i = 0; i < list_theta_H_e_avg.Count; i++)
                {
                    x1[i] = list_theta_H_e_avg[i];
                    y1[i] = list_Q_H_nd_H_60[i];
                }
                var functie = new DhKleinsteKwadratenOplosser(x1, y1);

                if (functie.LosOp())
                {
                    // The SnijpuntX result is rounded and clamped to 8..16. Example: 14.6 gives
                    // 15, 18.2 gives 16, 5 gives 8. A failed fit throws a RegelgevingException.
                    var rekenkundig = Math.Round(functie.SnijpuntX);
                    return Math.Max(8, Math.Min(16.0, rekenkundig));
                }
                throw new RegelgevingException("Theta;H;stook kan niet berekend worden");
            }

            return 16.0;
        }

        /// <summary>
        /// Fills the temperature-variation parts used for the internal temperature increase. A
        /// complete table of eight given values is taken directly. Otherwise values come from
        /// tables chosen by emitter type.
        /// </summary>
        private void Determine_Delta_Thetas(HeatingSystem HeatingSystemInput, out double DeltaThetaStr, out double DeltaThetaCtr,
            out double DeltaThetaEmb, out double DeltaThetaRad, out double DeltaThetaIm, out double DeltaThetaHydr, out double DeltaThetaRoomaut)
        {
            DeltaThetaStr = 0;
            DeltaThetaCtr = 0;
            DeltaThetaEmb = 0;
            DeltaThetaRad = 0;
            DeltaThetaIm = 0;
            DeltaThetaHydr = 0;
            DeltaThetaRoomaut = 0;

            // Only a table with exactly eight entries is used, and Im there is Im plus Aqu.
            if (HeatingSystemInput.Emission.DeltaThetas.Count == 8)
            {
                DeltaThetaStr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Str];
                DeltaThetaCtr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Ctr];
                DeltaThetaEmb = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Emb];
                DeltaThetaRad = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Rad];
                DeltaThetaIm = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Im] + HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Aqu];
                DeltaThetaHydr = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.Hydr];
                DeltaThetaRoomaut = HeatingSystemInput.Emission.DeltaThetas[DeltaThetaEnum.RoomAut];
            }
            else
            {
                // The hydraulic part comes from Table9_2, and only for air distribution.
                if (HeatingSystemInput.Distribution != null)
                {
                    if (HeatingSystemInput.Distribution.DistributionMedium == DistributionMediumEnum.Air) //Lucht
                    {
                        DeltaThetaHydr = Table9_2.Delta_Theta_hydr(HeatingSystemInput.HydraulicTuning);
                    }
                }

                var maximumEmissionDeltaThetaIm = double.MaxValue;
                var maxemissionDeltaThetaIm = double.MaxValue;

                // Duiding van de m3delta;theta;str-parameter
                var theta_H_em_avg = (HeatingSystemInput.Emission.DesignSupplyTemperature +
                                      HeatingSystemInput.Emission.DesignReturnTemperature)/2 -
                                     20;
                // With several emitters the loop overwrites the values, so the last matching
                // emitter decides Str, Ctr, Emb and Roomaut.
                if (HeatingSystemInput.Emission.Emitters.Count > 0)
                {
                    var radiatorEmitters = new List<EmitterTypeEnum>()
                    {
                        EmitterTypeEnum.HoogConvectorOfHoogRendementsketel,
                        EmitterTypeEnum.LageTempOfLBV
                    };
                    var surfaceEmitters = new List<EmitterTypeEnum>()
                    {
                        EmitterTypeEnum.Hoogtemperatuurverwarming,
                        EmitterTypeEnum.Lageluchttemperatuurverwarming,
                        EmitterTypeEnum.Middentemperatuurverwarming
                    };

                    foreach (var emitter in HeatingSystemInput.Emission.Emitters)
                    {
                        var fanDriven = emitter.EmitterType == EmitterTypeEnum.Hoogtemperatuurverwarming ||
                                        emitter.EmitterType == EmitterTypeEnum.Middentemperatuurverwarming;

                        if (radiatorEmitters.Contains(emitter.EmitterType))
                        {
                            DeltaThetaStr = Table9_3.Delta_Theta_str(emitter.FanDriven,
                                HeatingSystemInput.MechanicalVentilationPresent,
                                HeatingSystemInput.OnePipeSystem, theta_H_em_avg, emitter.EmitterPosition);
                            DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                            maximumEmissionDeltaThetaIm =
                                Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                            maxemissionDeltaThetaIm = Table9_3.Delta_Theta_im_ctr();
                            DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl,
                                HeatingSystemInput.ValidCertificateControl);
                        }
                        else if (surfaceEmitters.Contains(emitter.EmitterType))
                        {
                            // Surface heating in rooms higher than 4 uses Table9_8 and Table9_10.
                            // Lower rooms use Table9_4.
                            if (HeatingSystemInput.Emission.RoomHeight > 4)
                            {
                                DeltaThetaStr = Table9_8.Delta_Theta_str(emitter.EmitterType, emitter.FanDriven,
                                    fanDriven, HeatingSystemInput.ValidCertificateControl,
                                    HeatingSystemInput.Emission.RoomHeight);
                                DeltaThetaCtr = Table9_10.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaEmb = Table9_10.Delta_Theta_emb(emitter.SurfaceHeatingType,
                                    emitter.SurfaceInsulationType);
                            }
                            else
                            {
                                DeltaThetaStr = Table9_4.Delta_Theta_str(emitter.SurfaceHeatingType,
                                    emitter.CombinedWithMechanicalVentilation);
                                DeltaThetaCtr = Table9_4.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaEmb = Table9_4.Delta_Theta_emb(emitter.SurfaceHeatingType,
                                    emitter.SurfaceInsulationType, emitter.CombinedWithMechanicalVentilation,
                                    fanDriven);
                            }

                            maximumEmissionDeltaThetaIm =
                                Table9_4.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                            maxemissionDeltaThetaIm = Table9_4.Delta_Theta_im_ctr();
                            DeltaThetaRoomaut = Table9_4.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl,
                                HeatingSystemInput.ValidCertificateControl);
                        }
                        else if (emitter.EmitterType == EmitterTypeEnum.Lagetmpkoudeverw)
                        {
                            // Lagetmpkoudeverw uses Table9_6 only when every generator is
                            // electric, and Table9_3 otherwise.
                            var onlyElectricGenerators =
                                HeatingSystemInput.Generators.All(g => g.EnergyCarrier == EnergyCarrierEnum.Electricity);
                            if (onlyElectricGenerators)
                            {
                                var pipeDistribution = HeatingSystemInput.Distribution.DistributionMedium ==
                                                       DistributionMediumEnum.Water; //Water
                                DeltaThetaCtr = Table9_6.Delta_Theta_ctr(HeatingSystemInput.TemperatureControl,
                                    pipeDistribution, HeatingSystemInput.ValidCertificateControl);
                                maximumEmissionDeltaThetaIm =
                                    Table9_6.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                                maxemissionDeltaThetaIm = Table9_6.Delta_Theta_im_ctr();
                            }
                            else
                            {
                                DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                                DeltaThetaRoomaut =
                                    Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl,
                                        HeatingSystemInput.ValidCertificateControl);
                            }
                        }

                        // DeltaThetaIm keeps the smaller of its current value and the sum of the
                        // latest emitter's two intermittency terms.
                        DeltaThetaIm = Math.Min(DeltaThetaIm, maximumEmissionDeltaThetaIm + maxemissionDeltaThetaIm);
                    }
                }
                else
                {
                    // Without emitters, radiator values from Table9_3 are used with no fan, no
                    // one-pipe system and an unknown position.
                    DeltaThetaStr = Table9_3.Delta_Theta_str(false, HeatingSystemInput.MechanicalVentilationPresent,
                        false, theta_H_em_avg, RadiatorPositionEnum.Unknown);
                    DeltaThetaCtr = Table9_3.Delta_Theta_ctr(HeatingSystemInput.ValidCertificateControl);
                    maximumEmissionDeltaThetaIm = Table9_3.Delta_Theta_im_emt(HeatingSystemInput.IntermittentOperation);
                    maxemissionDeltaThetaIm = Table9_3.Delta_Theta_im_ctr();
                    DeltaThetaRoomaut = Table9_3.Delta_Theta_roomaut(HeatingSystemInput.TemperatureControl,
                        HeatingSystemInput.ValidCertificateControl);
                    DeltaThetaIm = maximumEmissionDeltaThetaIm + maxemissionDeltaThetaIm;
                }
            }
        }

        /// <summary>
        /// Iteratively refines the zone's ventilation airflows for heat-pump operation. Energy
        /// needs, operating time, losses and node input are recomputed three times: with no
        /// heat-pump fraction, with fractions from the temperature bins, and with averaged
        /// hot-water correction factors. It returns the zone's annual distribution input.
        /// </summary>
        private double RecalculateHeatingDemand(ClimateZone Climate, CalculationZone Zone)
        {
            var unmetVentilationDemand = Zone.Heating.Q_nod_input.Sum();
            var q_H_nd_effc_zi_mi = 1d;
            var q_H_nd_effc_zi_mi_0 = 1d;
            var useHeatingSystem = true;
            var useCoolingSystem = false;
            #region Initialiseren van de berekeningsmodules


            // New calculation modules on the same building objects. heatingSystemModule works on
            // the same ClimateZone as this instance, so its results overwrite the shared arrays.
            var ventilationModule = new VentilationCalculation(Building, ClimateZone, Zone);
            var energyModule = new EnergyNeedsCalculation(Building, Zone);
            var ventilationHeatingModule = new HeatTransferCalculation(Zone, false, false);
            var heatingSystemModule = new HeatingCalculation(Building, Climate);
            var coolingSystemModule = new CoolingCalculation(Building, Climate);

            #endregion
            var tempTimeFractionHp_prev = new double[12];

            #region Stap 2: Bepaal de totale hoeveelheid ventilatielucht zonder terugwinning

            // First airflow estimate. The heat-pump time fraction from tempTimeFractionHp_prev is
            // 0 for every month, and the hot-water fraction comes from f_W_t_hp_on_mi.
            for (var timeStep = 0; timeStep < 12; timeStep++)
            {
                var W_W_gen_out_return_mi = Climate.VentilationInput.Q_W_gen_gi_out[timeStep];
                var W_W_gen_ge_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[timeStep];
                var f_H_hp_aux_0_mi = FormulasHotWater.f_W_t_hp_on_mi(W_W_gen_out_return_mi, W_W_gen_ge_Pout_max_mi);
                var f_H_hp_mi = FormulasVentilation.q_V_ODA_req_zi_mi(q_H_nd_effc_zi_mi_0, q_H_nd_effc_zi_mi,
                    tempTimeFractionHp_prev[timeStep], f_H_hp_aux_0_mi,
                    Zone.Ventilation.q_V_ODA_req_des_H, Zone.Ventilation.q_V_hp_H[timeStep],
                    Zone.Ventilation.q_V_hp_W[timeStep]);
                Zone.Ventilation.Heating.q_V[AirFlowType.TotalBalanced][timeStep] = f_H_hp_mi;
            }

            #endregion

            #region Stap 2: Loop voor het nauwkeurig bepalen van het temperatuurverloop zonder warmteterugwinning

            // Same sequence as the main calculation: energy needs, then operating time,
            // distribution pump energy and recoverable losses, so the node input below uses the
            // new demand.
            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep1(ventilationModule, energyModule, false, false);

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, ventilationHeatingModule,
                energyModule, this, coolingSystemModule);

            heatingSystemModule.CalculateOperatingTime();
            heatingSystemModule.CalculateAuxilaryEnergyUseDistribution();
            heatingSystemModule.CalculateRecoverableLosses();

            coolingSystemModule.CalculateRecoverableLosses();

            energyModule.CalculateGammaEta_incl_rbl();

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep3(energyModule, coolingSystemModule);

            var Q_H_nd_temper = new double[12];
            Zone.Heating.Q_nd.CopyTo(Q_H_nd_temper, 0);

            CalculateNodeInput(Zone);

            var Q_HP_STD_in_avfl_req_Hn = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_HP_STD_in_avfl_req_Hn, 0);

            #endregion

            #region Stap 3: Loop voor het bepalen van de opgewekte warmtepomp warmte met behulp van temperatuurverdeling in de ruimte

            var sumUnmetDemand = new double[12];
            // The annual node input times 3.6 is the basis for the heat demand in each temperature
            // bin.
            var totalEnergyUse = Zone.Heating.Q_nod_input.Sum()*3.6;
            for (var idxTimeStep = 0; idxTimeStep < 12; idxTimeStep++)
            {

                // Loop voor temperatuurverdeling over 27 verschillende temperaturen;
                for (var j = 0; j < 27; j++)
                {
                    #region Calculate f;H;heat;i

                    var f_H_heat_i =
                        TableQ_6.f_Q_H_Theta_i(j,
                            useHeatingSystem,
                            useCoolingSystem);

                    #endregion

                    #region Calculate P;H;Theta;i

                    // Bepaal de verwarmingsbehoefte bij temperatuur Tj
                    var P_H_theta_i = FormulasVentilation.P_H_Theta_i(totalEnergyUse, f_H_heat_i);
                    var f_hp_on_i = 1;

                    #endregion

                    #region Calculate f;H;t;hp;on;Temp;i

                    // The fraction per bin compares the bin's demand with the heat-pump power for
                    // that bin, P_hp_pr_Theta[j], and is weighted below by the month's time
                    // fraction for that bin.
                    var testD = FormulasVentilation.f_H_t_hp_on_Ti(f_hp_on_i, P_H_theta_i,
                        Climate.HeatingInput.P_hp_pr_Theta[j]);

                    #endregion

                    #region Calculate f;t;Temp;i;mi

                    var fTimeDistribution_temp_i = TableQ_17.f_t_Theta_i_mi(idxTimeStep, j);

                    #endregion

                    sumUnmetDemand[idxTimeStep] += testD*fTimeDistribution_temp_i;
                }

                #region Calculate f;H;t;hp;on;mi_3

                var W_W_gen_out_return_mi = Climate.VentilationInput.Q_W_gen_gi_out[idxTimeStep];
                var W_W_gen_ge_Pout_max_mi = Climate.VentilationInput.Q_W_gen_ge_Pout_max[idxTimeStep];
                var f_H_hp_aux_0_mi = FormulasHotWater.f_W_t_hp_on_mi(W_W_gen_out_return_mi, W_W_gen_ge_Pout_max_mi);
                // The space-heating and hot-water fractions together may not exceed 1. Example:
                // 0.7 for heating and 0.5 for hot water lowers hot water to 0.3.
                if (sumUnmetDemand[idxTimeStep] + f_H_hp_aux_0_mi > 1)
                {
                    f_H_hp_aux_0_mi = 1 - sumUnmetDemand[idxTimeStep];
                }

                Zone.Ventilation.Heating.q_V[AirFlowType.TotalBalanced][idxTimeStep] =
                    FormulasVentilation.q_V_ODA_req_zi_mi(q_H_nd_effc_zi_mi_0, q_H_nd_effc_zi_mi,
                        sumUnmetDemand[idxTimeStep], f_H_hp_aux_0_mi, Zone.Ventilation.q_V_ODA_req_des_H,
                        Zone.Ventilation.q_V_hp_H[idxTimeStep], Zone.Ventilation.q_V_hp_W[idxTimeStep]);
                #endregion
            }

            #endregion

            #region Stap 4: Loop voor het bepalen van de opgewekte warmtepomp warmte met behulp van grenstemperatuur

            ventilationModule.Zone = Zone;
            energyModule.Zone = Zone;
            ventilationHeatingModule.Zone = Zone;

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep1(ventilationModule, energyModule, false, false);

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, ventilationHeatingModule,
                energyModule, this, coolingSystemModule);

            heatingSystemModule.CalculateOperatingTime();
            heatingSystemModule.CalculateAuxilaryEnergyUseDistribution();
            heatingSystemModule.CalculateRecoverableLosses();

            coolingSystemModule.CalculateRecoverableLosses();

            energyModule.CalculateGammaEta_incl_rbl();

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep3(energyModule, coolingSystemModule);

            var Q_HP_STD_in_avfl_req_temper_Hn = new double[12];
            Zone.Heating.Q_nd.CopyTo(Q_HP_STD_in_avfl_req_temper_Hn, 0);

            CalculateNodeInput(Zone);

            var Q_HP_STD_in_avfl_req_Hn_temper = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_HP_STD_in_avfl_req_Hn_temper, 0);

            #endregion

            #region Stap 5: Resultaten tijdkorrectiefactoren

            for (var idxTimeStep = 0; idxTimeStep < 12; idxTimeStep++)
            {
                // The final heat-pump time fraction combines the bin result with the node input
                // before and after the second recalculation.
                var f_fH = FormulasVentilation.f_fH_mi(sumUnmetDemand[idxTimeStep], Q_HP_STD_in_avfl_req_Hn_temper[idxTimeStep]);
                var P_H_hp_in_on = FormulasVentilation.f_H_t_hp_on_mi_3(sumUnmetDemand[idxTimeStep],
                    Q_HP_STD_in_avfl_req_Hn_temper[idxTimeStep],
                    Q_HP_STD_in_avfl_req_Hn[idxTimeStep], f_fH);
                var W_W_gen_out_return_mi_2 = Climate.VentilationInput.Q_W_gen_gi_out[idxTimeStep];
                var W_W_gen_ge_Pout_max_mi_2 = Climate.VentilationInput.Q_W_gen_ge_Pout_max[idxTimeStep];
                var f_H_hp_aux_0_mi_2 = FormulasHotWater.f_W_t_hp_on_mi(W_W_gen_out_return_mi_2, W_W_gen_ge_Pout_max_mi_2);
                // When the two fractions exceed 1, a correction factor is stored and hot water is
                // limited. Example: 0.7 and 0.5 give 1/1.2 ≈ 0.83 and a hot-water fraction of 0.3.
                if (P_H_hp_in_on + f_H_hp_aux_0_mi_2 > 1)
                {
                    Climate.VentilationInput.CorrectionTimeFractionHotWater[idxTimeStep] = 1/
                                                                                           (P_H_hp_in_on +
                                                                                            f_H_hp_aux_0_mi_2);
                    f_H_hp_aux_0_mi_2 = 1 - P_H_hp_in_on;
                }

                // Changes the shared climate input in place: the maximum hot-water output is
                // reduced to the time the heat pump is free. Calling this method again reduces it
                // further.
                Climate.VentilationInput.Q_W_gen_ge_Pout_max[idxTimeStep] *= 1 - P_H_hp_in_on;


                var f_H_hp_mi = FormulasVentilation.q_V_ODA_req_zi_mi(q_H_nd_effc_zi_mi_0, q_H_nd_effc_zi_mi,
                    P_H_hp_in_on, f_H_hp_aux_0_mi_2, Zone.Ventilation.q_V_ODA_req_des_H,
                    Zone.Ventilation.q_V_hp_H[idxTimeStep], Zone.Ventilation.q_V_hp_W[idxTimeStep]);

                Zone.Ventilation.Heating.q_V[AirFlowType.TotalBalanced][idxTimeStep] = f_H_hp_mi;
                // The same airflow is stored for heating and cooling.
                Zone.Ventilation.Cooling.q_V[AirFlowType.TotalBalanced][idxTimeStep] = f_H_hp_mi;
            }
            #endregion

            #region Stap 6:

            // The correction factors are replaced by their yearly average. Example: 0.8 in three
            // months and 1 in nine gives (2.4 + 9)/12 = 0.95 for every month.
            var f_H_Av_op = Climate.VentilationInput.CorrectionTimeFractionHotWater.Sum()/12;
            Climate.VentilationInput.CorrectionTimeFractionHotWater = new double[]
            {
                f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op,
                f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op, f_H_Av_op
            };

            #endregion

            #region Stap 7: Herberekening met gemiddelde correctiefactor
            // Third pass with the averaged correction factor, so the final demand and node input
            // reflect it.
            ventilationModule.Zone = Zone;
            energyModule.Zone = Zone;
            ventilationHeatingModule.Zone = Zone;
            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep1(ventilationModule, energyModule, false, false);

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, ventilationHeatingModule,
                energyModule, this, coolingSystemModule);

            heatingSystemModule.CalculateOperatingTime();
            heatingSystemModule.CalculateAuxilaryEnergyUseDistribution();
            heatingSystemModule.CalculateRecoverableLosses();

            coolingSystemModule.CalculateRecoverableLosses();

            energyModule.CalculateGammaEta_incl_rbl();

            CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep3(energyModule, coolingSystemModule);

            var Q_HP_STD_in_avfl_req_Hn_temper_lift_loss = new double[12];
            Zone.Heating.Q_nd.CopyTo(Q_HP_STD_in_avfl_req_Hn_temper_lift_loss, 0);

            CalculateNodeInput(Zone);

            var Q_HP_STD_in_avfl_req_Hn_temper_lift_loss_1 = new double[12];
            Zone.Heating.Q_nod_input.CopyTo(Q_HP_STD_in_avfl_req_Hn_temper_lift_loss_1, 0);

            #endregion

            // Annual distribution input of the zone after the final pass.
            return Zone.Heating.Q_dis_in.Sum();
        }
    }
}
