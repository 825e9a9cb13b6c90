/*
 * Derives monthly electricity production for one climate zone and drives the whole building energy
 * calculation. Production first handles each PV module: it computes peak power, then monthly
 * irradiation with shading and PV or PVT output. It then handles each CHP unit in the heating
 * generators and in all hot-water generation systems, turning monthly heat output into electricity
 * through electrical and thermal efficiencies. One ResultsProduction per module or unit is
 * appended to Zone.Production. CalculationTotalV2 runs the building in ordered passes: defaults
 * and overrides, per-zone heat transfer and gains, a Beng1 pass with a fixed C.1 ventilation,
 * heating and cooling needs, system energy use, production, and finally totals and requirements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class ProductionCalculation
    {
        public ClimateZone Zone { get; set; }
        public ProductionCalculation()
        {
            this.Zone = new ClimateZone();
        }
        public ProductionCalculation(ClimateZone _Zone)
        {
            this.Zone = _Zone;
        }

        public void Production()
        {
            double sum_E_el_prod_out = 0;
            // Monthly PV and PVT sums over all modules; in any month a module adds to only one of
            // the two, the other receiving zero.
            double[] sum_monthly_pv = new double[12];
            double[] sum_monthly_pvt = new double[12];
            double sum_monthly_chp = 0;

            foreach (PvModule pvModule in Zone.ProductionInput.PvModules)
            {
                // A new result per module, filled month by month and appended to Zone.Production
                // once all twelve months are done.
                ResultsProduction result_PV = new ResultsProduction();
                // PV Eta stc  Eta (standard test conditions)
                double PV_eta_stc = Table16_1.K_pk(pvModule.TypeOfPvModule);
                // The table value for the module type acts as a floor: an entered WattPeakPerM2
                // above it replaces it, e.g. table 150 and entry 180 give 180, while an entry of 0
                // keeps 150.
                if (PV_eta_stc < pvModule.WattPeakPerM2)
                    PV_eta_stc = pvModule.WattPeakPerM2;

                // Peak power of the module
                pvModule.P_pk = FormulasProduction.P_pk_i(PV_eta_stc, pvModule.Surface);

                //Performance factor: Does not depend on month (as expected)
                double f_perf = Table16_2.f_perf(pvModule.TypeOfIntegrationAndVentilationOfSolarPanels);

                //The ventilation sort is is not a part of the module, but the complete climate zone
                double f_OVT_PVT = Table16_4.f_OVT_PV_i(pvModule.TypeOfCover, Zone.ProductionInput.Acol_N_Vsto);

                for (int i = 0; i < 12; i++)
                {
                    double t_mi = Table17_1.t_mi(i);
                    double I_sol_mi = Table17_2.Isol_mi(i, pvModule.Inclination, pvModule.Orientation);
                    result_PV.I_sol_mi[i] = I_sol_mi;

                    double F_sh_ob_mi_P;
                    // Only the last argument differs by obstruction type: h_b for Building, h_o
                    // for Overhang, 0 for NoObstruction and Separate, and b_b for any other type.
                    switch (pvModule.TypeOfObstruction)
                    {
                        // Obstructions are calculated differently than other objects
                        case TypeOfObstruction.NoObstruction:
                            F_sh_ob_mi_P = Table17_3.F_sh_ob_mi(i, "P", TypeOfObstruction.NoObstruction, pvModule.Orientation, pvModule.Inclination, 0);
                            break;
                        case TypeOfObstruction.Building:
                            F_sh_ob_mi_P = Table17_3.F_sh_ob_mi(i, "P", TypeOfObstruction.Building, pvModule.Orientation, pvModule.Inclination, pvModule.h_b);
                            break;
                        case TypeOfObstruction.Overhang:
                            F_sh_ob_mi_P = Table17_3.F_sh_ob_mi(i, "P", TypeOfObstruction.Overhang, pvModule.Orientation, pvModule.Inclination, pvModule.h_o);
                            break;
                        case TypeOfObstruction.Separate:
                            F_sh_ob_mi_P = Table17_3.F_sh_ob_mi(i, "P", TypeOfObstruction.Separate, pvModule.Orientation, pvModule.Inclination, 0);
                            break;
                        default:
                            F_sh_ob_mi_P = Table17_3.F_sh_ob_mi(i, "P", pvModule.TypeOfObstruction, pvModule.Orientation, pvModule.Inclination, pvModule.b_b);
                            break;
                    }
                    // The PV shading correction is looked up from the same monthly shading factor
                    // that also reduces the irradiation below.
                    double C_sh_PV_i_mi = Table16_3.C_sh_PV_i_mi(F_sh_ob_mi_P);

                    // Monthly solar energy combines the irradiation, the month's time t_mi and the
                    // shading factor.
                    double E_sol_mi = FormulasProduction.E_sol_mi(I_sol_mi, t_mi, F_sh_ob_mi_P);
                    result_PV.E_sol_mi[i] = E_sol_mi;

                    //Production Dc
                    double E_el_PV_out_i_out = FormulasProduction.E_el_PV_out_i_mi(E_sol_mi, pvModule.P_pk, f_perf, C_sh_PV_i_mi, 0.95, 1);
                    // E_el_out always holds the plain PV figure, whether or not the module is PVT.
                    result_PV.E_el_out[i] = E_el_PV_out_i_out;

                    // Production Solar PV
                    double E_el_PV_out_i_mi = FormulasProduction.E_el_PV_out_i_mi(E_sol_mi, pvModule.P_pk, f_perf, C_sh_PV_i_mi, 0.95, 1);
                    double E_el_PVT_out_i_mi = FormulasProduction.E_el_PVT_out_i_mi(E_sol_mi, pvModule.P_pk, f_perf, C_sh_PV_i_mi, 0.95, f_OVT_PVT, 1);

                    // A zero f_OVT_PVT marks a plain PV module and uses the PV figure with a zero
                    // PVT column; any other value uses the PVT figure, and the module total
                    // E_el_PV_out takes whichever figure applies.
                    if (f_OVT_PVT == 0)
                    {
                        pvModule.E_el_PV_out += E_el_PV_out_i_mi;
                        result_PV.E_el_PV_out[i] = E_el_PV_out_i_mi;
                        result_PV.E_el_PVT_out[i] = 0;
                    }
                    else
                    {
                        pvModule.E_el_PV_out += E_el_PVT_out_i_mi;
                        result_PV.E_el_PV_out[i] = 0;
                        result_PV.E_el_PVT_out[i] = E_el_PVT_out_i_mi;
                    }

                    // Each module's monthly figures are added to the running sums across all
                    // modules of the climate zone.
                    sum_monthly_pv[i] += result_PV.E_el_PV_out[i];
                    sum_monthly_pvt[i] += result_PV.E_el_PVT_out[i];
                }
                // The result is added to the zone's list, so Zone.Production holds one entry per
                // module and per CHP unit.
                Zone.Production.Add(result_PV);
            }

            foreach (HeatingGenerator generator in Zone.HeatingInput.Generators)
            {
                if (generator.GeneratorType == HeatingGeneratorTypeEnum.HeatPowerUnit)
                {
                    // This is true from 2006 on; a unit installed before 2006 counts as older.
                    bool InstallationYear2006OrLater = generator.InstallationYear >= 2006;
                    // The low-temperature check reads the heating emission design supply and
                    // return temperatures and only affects the table default for the thermal
                    // efficiency.
                    bool DesignTemperatureIsLT = Table9_26.IsLT(Zone.HeatingInput.Emission.DesignSupplyTemperature, Zone.HeatingInput.Emission.DesignReturnTemperature);


                    double epsilon_chp_el = generator.Epsilon_el;
                    double epsilon_chp_th = generator.Epsilon_th;

                    // Efficiencies of zero or less count as not entered and are taken from
                    // Table9_31 by electric power, ImprovedDesign and installation period.
                    if (epsilon_chp_el <= 0)
                        epsilon_chp_el = Table9_31.epsilon_chp_el(generator.ElectricPower, generator.ImprovedDesign, InstallationYear2006OrLater);
                    if (epsilon_chp_th <= 0)
                        epsilon_chp_th = Table9_31.epsilon_chp_th(generator.ElectricPower, generator.ImprovedDesign, InstallationYear2006OrLater, DesignTemperatureIsLT);
                    else if (generator.Use_f_prac)
                    {
                        // The 0.95 factor applies only when a thermal efficiency was entered and
                        // Use_f_prac is set; a table-derived thermal efficiency skips it even when
                        // the electrical one was entered.
                        epsilon_chp_el *= 0.95;
                        epsilon_chp_th *= 0.95;
                    }
                    // Monthly calculation:
                    ResultsProduction result_CHP = new ResultsProduction();
                    for (int i = 0; i < 12; i++)
                    {
                        // Monthly electricity follows from the generator's monthly heat output
                        // Q_gen_out and both efficiencies, and is stored both as the heating share
                        // and in the combined column.
                        double E_el_chp_out = FormulasProduction.E_el_chp_out_H_mi(generator.Q_gen_out[i], epsilon_chp_el, epsilon_chp_th);
                        result_CHP.E_el_chp_out_H[i] = E_el_chp_out;
                        result_CHP.E_el_chp_out[i] += E_el_chp_out;
                    }
                    Zone.Production.Add(result_CHP);
                    // The yearly CHP total adds this result's heating and hot-water arrays; in
                    // this loop only E_el_chp_out_H has been filled.
                    sum_monthly_chp += FormulasProduction.E_el_chp_out_mi(result_CHP.E_el_chp_out_H, result_CHP.E_el_chp_out_W);
                }
            }

            //CHP hotwater systems:
            foreach (var generator in Zone.HotWaterInput.SelectMany(x=>x.GenerationSystems))
            {
                // Hot-water CHP units from every hot-water input are handled like the heating
                // ones, but with HReLabel in place of ImprovedDesign.
                if (generator.IndividualDeviceType == IndividualDeviceType.HeatPowerUnit)
                {
                    bool InstallationYear2006OrLater = generator.YearOfInstallation >= 2006;
                    // The LT check here also reads the heating emission design temperatures rather
                    // than any value of the hot-water system.
                    bool DesignTemperatureIsLT = Table9_26.IsLT(Zone.HeatingInput.Emission.DesignSupplyTemperature, Zone.HeatingInput.Emission.DesignReturnTemperature);
                    double epsilon_chp_el = generator.Epsilon_el;
                    double epsilon_chp_th = generator.Epsilon_th;

                    if (epsilon_chp_el <= 0)
                        epsilon_chp_el = Table9_31.epsilon_chp_el(generator.ElectricPower, generator.HReLabel, InstallationYear2006OrLater);
                    if (epsilon_chp_th <= 0)
                        epsilon_chp_th = Table9_31.epsilon_chp_th(generator.ElectricPower, generator.HReLabel, InstallationYear2006OrLater, DesignTemperatureIsLT);
                    else
                    {
                        // The generator's own f_prac scales both efficiencies whenever a thermal
                        // efficiency was entered, with no separate switch as in the heating loop.
                        epsilon_chp_el *= generator.f_prac;
                        epsilon_chp_th *= generator.f_prac;
                    }

                    // Monthly calculation:
                    ResultsProduction result_CHP = new ResultsProduction();
                    for (int i = 0; i < 12; i++)
                    {
                        // Monthly electricity is derived from the hot-water heat output
                        // Q_W_gen_out and goes into the hot-water column E_el_chp_out_W.
                        double E_el_chp_out = FormulasProduction.E_el_chp_out_W_mi_si(generator.Q_W_gen_out[i], epsilon_chp_el, epsilon_chp_th);
                        result_CHP.E_el_chp_out_W[i] = E_el_chp_out;
                        result_CHP.E_el_chp_out[i] += E_el_chp_out;
                    }
                    Zone.Production.Add(result_CHP);
                    sum_monthly_chp += FormulasProduction.E_el_chp_out_mi(result_CHP.E_el_chp_out_H, result_CHP.E_el_chp_out_W);

                }
            }

            sum_E_el_prod_out += FormulasProduction.E_pr_el(sum_monthly_pv, sum_monthly_pvt, sum_monthly_chp);

        }

    }
    public static class CalculationTotalV2
    {

        /// <summary>
        /// Runs the whole building calculation: total area, defaults, optional CO2 and MWA input,
        /// the climate-zone passes and the totals; each optional argument may be null and is then
        /// skipped.
        /// </summary>
        public static void CalculateBuildingEnergy(NTA8800Building Building, DhGebouwModel.DhInstantiesModel BuildingModel = null, MWAData ParametersMWA = null, CO2Factors CO2Emission = null)
        {
            //Calculates the draft (ontwerpwaarde) of the whole building according to NTA 8800

            Building.Results.A_g_tot = Building.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));

            //1. Set defaults in case not set:
            CalculationTotal.SetDefaultsNTA8800();

            //Defaults from parameters in project
            if (CO2Emission != null)
            {
                // CO2 factors are applied only when given; otherwise the defaults set just before
                // remain.
                CalculationTotal.SetSpecificInputCO2(Building, CO2Emission);
            }

            //Defaults from MWA (room calculation)
            bool UseMWA = false;
            // Without MWA data both flags stay false, so the passes below use neither MWA input
            // nor the adjusted floor temperature.
            bool Use_T_i_fl = false;
            if (ParametersMWA != null)
            {
                CalculationTotal.SetSpecificInputMWA(Building, ParametersMWA);
                UseMWA = true;
                Use_T_i_fl = ParametersMWA.UseAdjustedInternalTemperatureFloor;
            }


            //3. Calculate the climate zone energy
            CalculateClimateZones(Building, BuildingModel, UseMWA, Use_T_i_fl);



            //4. Calculate overall totals
            CalculationTotal.CalculateTotals(Building);

            // The device electricity is added after CalculateTotals, on top of the
            // ElectricityTotal that call leaves.
            if (ParametersMWA != null)
            {
                // In this case the energy use of devices is added to the total electricity use
                Building.Results.ElectricityTotal += ParametersMWA.ElectricityUseDevices;
            }
        }

        /// <summary>
        /// Ventilation part of the need calculation: effective airflows for the given Beng1 and
        /// ODAreq flags, defrosting and preheating energy, then ventilation heat transfer and
        /// setpoints. CalculateClimateZones calls it per zone once with Beng1 true and once with
        /// false.
        /// </summary>
        public static void CalculateEnergyNeedsHeatingAndCoolingStep1(VentilationCalculationV2 VC, EnergyNeedsCalculation ENC, bool Beng1, bool CalculateODAreq, bool UseMWA)
        {
            VC.CalculateEffectiveAirFlows(Beng1, CalculateODAreq);
            // Calculation of auxiliary energy use for defrosting and preheating of the ventilation system
            VC.CalculateEnergyUsageDefrosting();
            VC.CalculateEnergyUsagePreHeating();

            ENC.CalculateHeatTransferVentilation();
            ENC.CalculateSetpointTemperatures(UseMWA);
        }

        /// <summary>
        /// Runs total heat transfer, heat loss and the heating and cooling Q_Theta_in_air for the
        /// zone, then the gamma and eta factors; both the Beng1 pass and the second pass over all
        /// zones call it.
        /// </summary>
        public static void CalculateEnergyNeedsHeatingAndCoolingStep2(CalculationZone Zone, HeatTransferCalculation HTC, EnergyNeedsCalculation ENC, HeatingCalculationV2 HC, CoolingCalculationV2 CC)
        {

            HTC.CalculateTotalHeatTransfer();
            ENC.CalculateHeatLoss();
            HC.Calculate_Q_Theta_in_air(Zone);
            CC.Calculate_Q_Theta_in_air(Zone);

            // Calculation of net energy need for heating
            ENC.CalculateGammaEtaTheta();
            ENC.CalculateEnergyNeedsTheta();
            ENC.CalculateGammaEta();
        }

        /// <summary>
        /// Heating need, then cooling need, then cooling emission losses through the same CC
        /// object; used in the Beng1 pass and again after the recoverable losses of heating and
        /// cooling are computed.
        /// </summary>
        public static void CalculateEnergyNeedsHeatingAndCoolingStep3(EnergyNeedsCalculation ENC, CoolingCalculationV2 CC)
        {

            // Calculation heating demand Q_nd::::
            ENC.CalculateEnergyNeedsHeating();
            // Calculation cooling demand Q_nc
            ENC.CalculateEnergyNeedsCooling();

            CC.CalculateEnergyLossEmission();
        }


        /// <summary>
        /// Works in ordered passes over all climate zones rather than one pass per zone; e.g.
        /// average_f_OL and sum_afgifteverlies are produced from all zones together and only then
        /// feed each zone's distribution energy.
        /// </summary>
        public static void CalculateClimateZones(NTA8800Building Building, DhGebouwModel.DhInstantiesModel BuildingModel, bool UseMWA, bool Use_T_i_fl)
        {
            //Ventilation temporary object for first step
            Ventilation VentilationBeng1_Rbl = new Ventilation();
            // One shared Ventilation object with system C.1, no maximum venting capacity and
            // airtightness class 3 is reused for every climate zone's Beng1 pass.
            VentilationBeng1_Rbl.VentilationSystem = "C.1";
            VentilationBeng1_Rbl.MaximumUtilizationVentingCapacity = false;
            VentilationBeng1_Rbl.DuctAirTightnessClass = AirTightnessClass.AirTightnessClass3;

            //Overall calculations in building object
            CalculationTotal.CalculateAreaWeightedFactors(Building);
            CalculationTotal.CalculateLossArea(Building);

            //Subclasses to the building object
            HeatingCalculationV2 HC = new HeatingCalculationV2(Building);
            CoolingCalculationV2 CC = new CoolingCalculationV2(Building);
            HotWaterCalculation HWC = new HotWaterCalculation(Building);
            // Hot-water fraction, requirement, step 1 and a first heat generation run before any
            // zone is calculated.
            HWC.CalculateSystemFraction();
            HWC.CalculateHotWaterRequirement();
            HWC.CalculateStep1();
            HWC.CalculateHeatGeneration(true);

            //Calculate climate zones separately
            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                #region BENG1 RBL
                // The heat-pump boiler settings come from the climate zone's own ventilation;
                // CopyTo writes into the existing arrays, which must be at least as long as the
                // source ones.
                VentilationBeng1_Rbl.HeatPumpBoilerHeating = Climate.VentilationInput.HeatPumpBoilerHeating;
                VentilationBeng1_Rbl.HeatPumpBoilerHotWater = Climate.VentilationInput.HeatPumpBoilerHotWater;
                Climate.VentilationInput.HeatPumpBoilerHeatingTimeFraction.CopyTo(VentilationBeng1_Rbl.HeatPumpBoilerHeatingTimeFraction, 0);
                Climate.VentilationInput.HeatPumpBoilerHotWaterTimeFraction.CopyTo(VentilationBeng1_Rbl.HeatPumpBoilerHotWaterTimeFraction, 0);

                // The Q_W values are copied only for hot-water heat-pump boilers; otherwise the
                // shared object keeps the values last copied into it, or its initial ones.
                if (VentilationBeng1_Rbl.HeatPumpBoilerHotWater)
                {
                    VentilationBeng1_Rbl.Q_W_gen_gi_out = Climate.VentilationInput.Q_W_gen_gi_out;
                    VentilationBeng1_Rbl.Q_W_gen_ge_Pout_max = Climate.VentilationInput.Q_W_gen_ge_Pout_max;
                }
                HC.ClimateZone = Climate;
                CC.ClimateZone = Climate;

                foreach (CalculationZone Zone in Climate.CalculationZones)
                {
                    HeatTransferCalculation HTC = new HeatTransferCalculation(Zone, UseMWA, Use_T_i_fl);
                    VentilationCalculationV2 VC = new VentilationCalculationV2(Building, Climate, Zone);
                    EnergyNeedsCalculation ENC = new EnergyNeedsCalculation(Building, Zone);
                    LightingCalculationV2 LC = new LightingCalculationV2(Zone);

                    //required steps for first step
                    HTC.CalculateHeatTransferCoefficients();
                    // Transfer coefficients, solar and internal gains (argument true), transfer
                    // excluding and including the ground floor, and lighting are computed before
                    // the Beng1 need calculation.
                    ENC.CalculateSolarHeatGain();
                    ENC.CalculateInternalHeat(true);
                    ENC.CalculateHeatGain();
                    HTC.CalculateHeatTransferExclGroundFloor(Zone.HasThermalBridges); //Step1
                    HTC.CalculateHeatTransferGroundFloor(Zone.HasThermalBridges);
                    LC.CalculateLighting();

                    //Calculation of heating and cooling demand specifically for step 1 (= Beng1 calculation in NTA 8800)
                    Ventilation TempVentilation = Climate.VentilationInput;
                    // VentilationInput is swapped for the C.1 object around the Beng1 steps and
                    // restored right after, so the Beng1-false Step1 call and all later passes see
                    // the zone's own input.
                    Climate.VentilationInput = VentilationBeng1_Rbl;

                    CalculateEnergyNeedsHeatingAndCoolingStep1(VC, ENC, true, true, UseMWA);
                    CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, HTC, ENC, HC, CC);
                    CalculateEnergyNeedsHeatingAndCoolingStep3(ENC, CC);

                    // The Beng1 needs excluding losses are saved into the C1 arrays before the
                    // later passes recompute the zone's needs.
                    Zone.Heating.Q_nd_excl_ls_rbl.CopyTo(Zone.Heating.Q_nd_ventsys_C1, 0);
                    Zone.Cooling.Q_nd_excl_ls_rbl.CopyTo(Zone.Cooling.Q_nd_ventsys_C1, 0);
                    Climate.VentilationInput = TempVentilation;

                    #endregion
                    #region BENG2 CalcJson
                    // The ventilation step runs again with Beng1 false on the restored input; the
                    // rest of the need calculation follows in the passes below.
                    CalculateEnergyNeedsHeatingAndCoolingStep1(VC, ENC, false, true, UseMWA);
                }
            }


            // Hot-water step 1 runs again once every zone has its ventilation results; then each
            // zone's internal heat (argument false) and gains are recomputed before Step2.
            HWC.CalculateStep1();
            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                HC.ClimateZone = Climate;
                foreach (CalculationZone Zone in Climate.CalculationZones)
                {
                    HeatTransferCalculation HTC = new HeatTransferCalculation(Zone, UseMWA, Use_T_i_fl);
                    EnergyNeedsCalculation ENC = new EnergyNeedsCalculation(Building, Zone);
                    // Internal heat
                    ENC.CalculateInternalHeat(false);
                    // Calculate heat gain 
                    ENC.CalculateHeatGain();

                    //Determine net energy need for heating and cooling
                    CalculateEnergyNeedsHeatingAndCoolingStep2(Zone, HTC, ENC, HC, CC);
                }
                #endregion
                // Operating time is set per climate zone once Step2 has run for all of its
                // calculation zones.
                HC.CalculateOperatingTime();
            }


            //Select all climate zones that use the same water system for distribution and generation
            CalculationTotal.HandleClimateZonesWithSameHeating(Building, out double average_f_OL, out double sum_afgifteverlies);

            // Every climate zone uses the same average_f_OL and sum_afgifteverlies; after the
            // recoverable losses, each zone gets gamma/eta including rbl and then Step3.
            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                HC.ClimateZone = Climate;
                CC.ClimateZone = Climate;

                HC.CalculateAuxilaryEnergyUseDistribution(average_f_OL, sum_afgifteverlies);
                HC.CalculateRecoverableLosses();
                CC.CalculateRecoverableLosses();

                foreach (CalculationZone Zone in Climate.CalculationZones)
                {
                    EnergyNeedsCalculation ENC = new EnergyNeedsCalculation(Building, Zone);
                    ENC.CalculateGammaEta_incl_rbl();
                    CalculateEnergyNeedsHeatingAndCoolingStep3(ENC, CC);
                }
            }

            // UsedTappingProfile decides below whether the hot-water certificate values are read a
            // second time.
            CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out bool UsedTappingProfile);
            HWC.CalculateBoosterHeatPump();

            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                HC.ClimateZone = Climate;
                // Humidification runs per climate zone here, after Step3 for all zones and before
                // the heating node input.
                HumidificationCalculation humidificationCalculation = new HumidificationCalculation(Climate);
                humidificationCalculation.CalculateEnergyUseHumidification();
                HC.CalculateNodeInput();

                //Get the value for peak power
                CalculationTotal.GetCertificateValuesHeatingPower(BuildingModel,Climate,out double Pw);
                //Recalculate heating demand
                HC.RecalculateHeatingDemand(UseMWA, Use_T_i_fl);
                // Pw from the heating-power certificate values is used for the heating certificate
                // values after the heating demand has been recalculated.
                CalculationTotal.GetCertificateValuesHeating(BuildingModel, Climate, Pw);
            }
            #region scripting_setup
            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                HC.ClimateZone = Climate;
                CC.ClimateZone = Climate;


                // Within each climate zone, heating energy use and auxiliary energy come first,
                // then the solar water heater, cooling use and each zone's ventilation use.
                HC.CalculateEnergyUseHeating();
                //Auxiliary energy use of the generator is set in this step
                HC.CalculateAuxilaryEnergyUse();
                HWC.CalculateSolarWaterHeater(Climate);


                //Cooling is set after the heating is calculated
                CC.CalculateEnergyUseCooling();

                //Ventilation
                foreach (CalculationZone Zone in Climate.CalculationZones)
                {
                    VentilationCalculationV2 VC = new VentilationCalculationV2(Building, Climate, Zone);
                    VC.CalculateEnergyUseVentilation();
                }
            }
            //Recalculate because hot water may use extra heating compared to the first step
            HWC.CalculateHeatGeneration(true);
            // The hot-water certificate values are read a second time only when a tapping profile
            // was used the first time.
            if (UsedTappingProfile)
            {
                CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out UsedTappingProfile);
            }
            // A last generation pass with false follows the pass with true and the optional
            // certificate reload.
            HWC.CalculateHeatGeneration(false);

            foreach (ClimateZone Climate in Building.ClimateZones)
            {
                CC.ClimateZone = Climate;
                CC.CalculateAuxilaryEnergyUse();

                //Production of PV and CHP
                ProductionCalculation ProductionCalculation = new ProductionCalculation(Climate);
                // Production runs per climate zone after all heating and hot-water generation
                // steps above.
                ProductionCalculation.Production();
            }
            // Hot-water auxiliary energy is computed once for the building, after all climate
            // zones.
            HWC.CalculateAuxilaryEnergyUse();
            #endregion

            //After the energy use is calculated: Calculate  totals
            CalculationTotal.CalculateTotalAuxilaryEnergy(Building);
            // Totals run in a fixed order: auxiliary energy, use per carrier, total use and
            // temperature exceedance, then the requirements and the standard value.
            CalculationTotal.CalculateEnergyUsePerCarrier(Building);
            CalculationTotal.CalculateTotalEnergyUse(Building);
            CalculationTotal.CalculateTemperatureExceedance(Building);

            CalculationTotal.DetermineRequirements(Building);
            CalculationTotal.CalculateStandard(Building);
        }
    }
}
