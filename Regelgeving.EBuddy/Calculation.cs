/*
 * Computes a dwelling's monthly energy, CO2 and water figures by running the NTA8800 zone
 * calculation chain over a building, optionally replacing standard parts of it with household data
 * (listed devices, lights, people and water use) when CalculationUsingEBuddy is set.
 * CalculateTotal is the entry point. It applies defaults and the optional CO2 and MWA inputs, and
 * in household mode first derives per-device daily use and water use. It then runs the building
 * calculation, which writes household set-points into static tables and drives
 * CalculateClimateZones through a fixed sequence of passes over climate and calculation zones.
 * Finally it folds the building results and device figures into an EBuddyResults through
 * CalculateTotals. State is shared through static tables and constants and through the
 * EBuddyDevice and EBuddyPerson objects, whose daily-use and internal-heat fields are filled by
 * one method and read by later ones, so the call order in CalculateTotal matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800.Certificate;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800.Validation;
using Regelgeving.NTA8800Data;
using LorsaLin;
using Regelgeving.ISSO51;
using Regelgeving.NTA8800.VentilationAndCooling;
using Regelgeving.NTA8800.Heating;
using Regelgeving.CommonData;
using System.Data.Odbc;
using DhGebouwModel;
using Regelgeving.Rapportage.NTA8800Certificate;
using DbConnection;
using Regelgeving.NTA8800Data.Services;

namespace Regelgeving.EBuddy
{
    /// <summary>
    /// Holds only static methods and keeps no fields of its own; all results go into the objects
    /// passed in or into the static tables and constants it assigns.
    /// </summary>
    public static class Calculation
    {
        #region CalculateBuildingEnergy
        /// <summary>
        /// Stores the building's total floor area, the sum of A_g over every calculation zone of
        /// every climate zone, before the household overrides are written and the zone chain is
        /// started.
        /// </summary>
        private static void CalculateBuildingEnergy(NTA8800Building BuildingNTA, EBuddyData BuddyIn, ISSO51Building BuildingISSO = null,
            DhInstantiesModel BuildingModel = null)
        {
            // A building with no calculation zones gives 0 here.
            BuildingNTA.Results.A_g_tot = BuildingNTA.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
            SetSpecificInput(BuddyIn);
            CalculateClimateZones(BuildingNTA, BuddyIn, BuildingISSO, BuildingModel);
        }

        /// <summary>
        /// Writes household settings into static, process-wide tables for the residential use
        /// function, so they stay in force for any later calculation until something overwrites
        /// them. Both the general and the residential part-unheated fraction receive the same input
        /// value.
        /// </summary>
        private static void SetSpecificInput(EBuddyData BuddyIn)
        {
            Table7_11.Theta_int_set_H_stc_zi[GebruiksfunctieEnum.Woonfunctie] = BuddyIn.TemperatureHeatingHigh;
            Table7_11.Theta_int_set_C_stc_zi = BuddyIn.TemperatureCooling;
            Table7_12.Theta_int_set_H_low_day[GebruiksfunctieEnum.Woonfunctie] = BuddyIn.TemperatureHeatingLow;
            Table7_13.t_H_red_day[GebruiksfunctieEnum.Woonfunctie] = BuddyIn.HeatingReductionHours;
            // The weekend reduction is entered in days and stored in hours, for example 2 days
            // becomes 48.0.
            Table7_13.t_H_red_wknd[GebruiksfunctieEnum.Woonfunctie] = BuddyIn.HeatingReductionDays * 24.0;
            Constants.f_mod_t_calc = BuddyIn.FractionTimeUnheated;
            Constants.f_mod_sp_calc = BuddyIn.FractionPartUnheated;
            Constants.f_mod_sp_residential_calc = BuddyIn.FractionPartUnheated;
        }

        /// <summary>
        /// Runs the zone chain in stages, each a loop over all climate zones. Stage 1 covers heat
        /// transfer, gains, lighting and ventilation. Stage 2 covers internal heat and heating need
        /// plus operating time. Stage 3 covers recoverable losses and the final step, optionally
        /// room by room. Stage 4 covers humidification, node input and heating power. Stage 5
        /// covers energy use for heating, cooling and ventilation. Stage 6 covers cooling auxiliary
        /// energy and production. Building-wide hot water steps and totals sit between and after
        /// these stages. HeatCalc and CoolCalc are single instances reused for every zone, so their
        /// ClimateZone must be set before each use.
        /// </summary>
        public static void CalculateClimateZones(NTA8800Building Building, EBuddyData BuddyIn, ISSO51Building BuildingISSO = null,
            DhInstantiesModel BuildingModel = null)
        {
            // One shared ventilation input with system "C.1". It is only swapped into a zone when
            // CalculationUsingEBuddy is false, to obtain that zone's C.1 reference heating and
            // cooling need.
            Ventilation VentilationC1 = new Ventilation();  // Alleen voor warmtepomp met ventilatieluchtwarmte warmtewinning
            VentilationC1.VentilationSystem = "C.1";
            VentilationC1.MaximumUtilizationVentingCapacity = true;
            VentilationC1.DuctAirTightnessClass = AirTightnessClass.AirTightnessClassC;

            // Area-weighted factors and loss area are computed once for the whole building, before
            // any zone calculator is constructed.
            CalculationTotal.CalculateAreaWeightedFactors(Building);
            CalculationTotal.CalculateLossArea(Building);
            HeatingCalculation HeatCalc = new HeatingCalculation(Building);
            CoolingCalculation CoolCalc = new CoolingCalculation(Building);
            HotWaterCalculation HotWatCalculator = new HotWaterCalculation(Building);
            // The system fraction is set before either kind of hot water requirement is computed.
            HotWatCalculator.CalculateSystemFraction();

            // The household requirement reads each shower's and bath's DailyUseColdWater, which
            // CalculateWaterUse sets in CalculateTotal before this method is reached.
            if (BuddyIn.CalculationUsingEBuddy)
            {
                // When calculating with Energiebuddy specific data, remove calculation of hotwater requirement,
                // will be calculated using data on consumption by water devices
                CalculateHotWaterRequirement(Building, BuddyIn);
            }
            else
            {
                HotWatCalculator.CalculateHotWaterRequirement();
            }

            // Hot water step 1 and heat generation run here, ahead of the zone loop, and step 1
            // runs again after it.
            HotWatCalculator.CalculateStep1();
            HotWatCalculator.CalculateHeatGeneration(true);

            // The zone's heat pump boiler flags and time fractions are copied into the shared C.1
            // input so its run reflects this climate zone. CopyTo writes into the existing arrays,
            // which must be at least as long as the source arrays.
            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                VentilationC1.HeatPumpBoilerHeating = ClimateZone.VentilationInput.HeatPumpBoilerHeating;
                VentilationC1.HeatPumpBoilerHotWater = ClimateZone.VentilationInput.HeatPumpBoilerHotWater;
                ClimateZone.VentilationInput.HeatPumpBoilerHeatingTimeFraction.CopyTo(VentilationC1.HeatPumpBoilerHeatingTimeFraction, 0);
                ClimateZone.VentilationInput.HeatPumpBoilerHotWaterTimeFraction.CopyTo(VentilationC1.HeatPumpBoilerHotWaterTimeFraction, 0);
                // The two Q_W values are only copied when the zone has a hot water heat pump
                // boiler; otherwise the shared object keeps whatever an earlier zone assigned.
                if (VentilationC1.HeatPumpBoilerHotWater)
                {
                    VentilationC1.Q_W_gen_gi_out = ClimateZone.VentilationInput.Q_W_gen_gi_out;
                    VentilationC1.Q_W_gen_ge_Pout_max = ClimateZone.VentilationInput.Q_W_gen_ge_Pout_max;
                }

                // Point the reused calculators at the current climate zone before any step that
                // uses them.
                HeatCalc.ClimateZone = ClimateZone;
                CoolCalc.ClimateZone = ClimateZone;

                foreach (CalculationZone CalculationZone in ClimateZone.CalculationZones)
                {
                    // New calculators are built for every calculation zone, and each is bound to
                    // that zone.
                    HeatTransferCalculation HeatTransferCalc = new HeatTransferCalculation(CalculationZone, false, false);
                    VentilationCalculation VentCalc = new VentilationCalculation(Building, ClimateZone, CalculationZone);
                    EnergyNeedsCalculation EnergyNeedsCalc = new EnergyNeedsCalculation(Building, CalculationZone);

                    // Coefficients and gains come first. Transmission with and without the ground
                    // floor follows, using the zone's thermal bridge flag.
                    HeatTransferCalc.CalculateHeatTransferCoefficients();
                    EnergyNeedsCalc.CalculateSolarHeatGain();
                    EnergyNeedsCalc.CalculateInternalHeat(true);
                    EnergyNeedsCalc.CalculateHeatGain();
                    HeatTransferCalc.CalculateHeatTransferExclGroundFloor(CalculationZone.HasThermalBridges);
                    HeatTransferCalc.CalculateHeatTransferGroundFloor(CalculationZone.HasThermalBridges);
                    // In household mode lighting comes from the listed lights and not from the
                    // standard lighting method, and it is booked once, on the first calculation zone.
                    if (BuddyIn.CalculationUsingEBuddy)
                    {
                        // The first calculation zone of the whole building, not of the current
                        // climate zone, is found again on every pass and compared by reference.
                        if (CalculationZone == Building.ClimateZones.SelectMany(c => c.CalculationZones).First())
                        {
                            CalculateLighting(CalculationZone, BuddyIn);
                        }
                    }
                    else
                    {
                        // In standard mode every calculation zone gets its own standard lighting
                        // calculation.
                        LightingCalculation LightingCalculator = new LightingCalculation(CalculationZone);
                        LightingCalculator.CalculateLighting();
                    }

                    // First calculate net/gross heating and cooling demand
                    if (!BuddyIn.CalculationUsingEBuddy)
                    {
                        // The zone's own ventilation input is set aside, C.1 is put in, steps 1 to
                        // 3 run, and the resulting need excluding recoverable losses is kept in
                        // Q_nd_ventsys_C1 for heating and cooling. The zone's own input is then
                        // restored so the following step 1 uses it.
                        Ventilation OldInput = ClimateZone.VentilationInput;
                        ClimateZone.VentilationInput = VentilationC1;
                        CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep1(VentCalc, EnergyNeedsCalc, true, true);
                        CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep2(CalculationZone, HeatTransferCalc, EnergyNeedsCalc, HeatCalc, CoolCalc);
                        CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep3(EnergyNeedsCalc, CoolCalc);
                        CalculationZone.Heating.Q_nd_excl_ls_rbl.CopyTo(CalculationZone.Heating.Q_nd_ventsys_C1, 0);
                        CalculationZone.Cooling.Q_nd_excl_ls_rbl.CopyTo(CalculationZone.Cooling.Q_nd_ventsys_C1, 0);
                        ClimateZone.VentilationInput = OldInput;
                    }

                    // Step 1 runs for every zone in both modes, here with the zone's own
                    // ventilation input in place.
                    CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep1(VentCalc, EnergyNeedsCalc, false, true);
                }
            }

            // Second hot water step 1, now after every zone has passed through stage 1.
            HotWatCalculator.CalculateStep1();

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                HeatCalc.ClimateZone = ClimateZone;

                foreach (CalculationZone CalculationZone in ClimateZone.CalculationZones)
                {
                    HeatTransferCalculation HeatTransferCalc = new HeatTransferCalculation(CalculationZone, false, false);
                    EnergyNeedsCalculation EnergyNeedsCalc = new EnergyNeedsCalculation(Building, CalculationZone);

                    // In household mode CalculateHeatGain writes the gain of the whole household
                    // into Q_int_dir, and that gain is then scaled by the zone's share of the
                    // building floor area. For example, 60 of 120 m2 gives a share of 0.5, so 1000
                    // becomes 500. A building with zero total area gives a NaN or infinite share
                    // here.
                    if (BuddyIn.CalculationUsingEBuddy)
                    {
                        CalculateHeatGain(CalculationZone, BuddyIn);
                        double ZoneShare = CalculationZone.A_g / Building.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
                        for (int mi = 0; mi < 12; mi++)
                        {
                            CalculationZone.Q_int_dir[mi] *= ZoneShare;
                        }
                    }
                    else
                    {
                        // In standard mode the standard internal heat is computed, with the flag
                        // false this time.
                        EnergyNeedsCalc.CalculateInternalHeat(false);
                    }
                    // Heat gain is rebuilt from the internal heat just set before step 2 uses it.
                    EnergyNeedsCalc.CalculateHeatGain();

                    // Calculate heating loss, heating gain & heating energy need for combination zones
                    CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep2(CalculationZone, HeatTransferCalc, EnergyNeedsCalc, HeatCalc, CoolCalc);
                }
                // Operating time is determined once per climate zone, after all its calculation
                // zones have had step 2.
                HeatCalc.CalculateOperatingTime();
            }

            // Building-wide auxiliary energy for heating, returned in the two out values, is
            // handed to every climate zone in the next loop.
            CalculationTotal.HandleClimateZonesWithSameHeating(Building, out double Result_W_gen_aux_fi_heating, out double Result_W_aux_heating);

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                HeatCalc.ClimateZone = ClimateZone;
                CoolCalc.ClimateZone = ClimateZone;
                // The auxiliary energy distribution comes before the recoverable losses, and both
                // precede the gamma-eta and step 3 per calculation zone.
                HeatCalc.CalculateAuxilaryEnergyUseDistribution(Result_W_gen_aux_fi_heating, Result_W_aux_heating);
                HeatCalc.CalculateRecoverableLosses();  // Warmteverlies van onderdelen van het verwarmingssysteem opnieuw meenemen in de energiebehoefte
                CoolCalc.CalculateRecoverableLosses();

                foreach (CalculationZone CalculationZone in ClimateZone.CalculationZones)
                {
                    EnergyNeedsCalculation EnergyNeedsCalc = new EnergyNeedsCalculation(Building, CalculationZone);
                    // The gamma-eta including recoverable losses is recomputed now that both
                    // calculators have set the recoverable losses.
                    EnergyNeedsCalc.CalculateGammaEta_incl_rbl();
                    CalculationTotal.CalculateEnergyNeedsHeatingAndCoolingStep3(EnergyNeedsCalc, CoolCalc);

                    // When CalculationUsingISSO51 is set and an ISSO 51 building is given, the
                    // room-by-room method overwrites this zone's monthly Heating.Q_nd after step
                    // 3.
                    if (BuddyIn.CalculationUsingISSO51 && BuildingISSO != null)
                    {
                        CalculateEnergyNeedsPerRoom(CalculationZone, BuildingISSO, BuddyIn);
                    }
                }
            }

            // ForceHeatPumpBoiler is kept until after heat generation, where it decides whether
            // these certificate values are read again.
            CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out bool ForceHeatPumpBoiler);

            // The booster heat pump is calculated once for the building, after the hot water
            // certificate values are set.
            HotWatCalculator.CalculateBoosterHeatPump();

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                HeatCalc.ClimateZone = ClimateZone;
                HumidificationCalculation HumidificationCalc = new HumidificationCalculation(ClimateZone);
                HumidificationCalc.CalculateEnergyUseHumidification();  // f_Mois_open_area_an before CalculateNodeInput!
                // Node input for heating follows the humidification step for the same climate
                // zone.
                HeatCalc.CalculateNodeInput();

                // The generator power read from the certificate values is used twice: it is passed
                // on after the heating demand is recalculated.
                CalculationTotal.GetCertificateValuesHeatingPower(BuildingModel, ClimateZone, out double Phi_H_gen_n_new);

                // The heating demand is recalculated between reading the power and applying the
                // heating certificate values.
                HeatCalc.RecalculateHeatingDemand();

                CalculationTotal.GetCertificateValuesHeating(BuildingModel, ClimateZone, Phi_H_gen_n_new);  // For hybrid heat pump systems
            }

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                HeatCalc.ClimateZone = ClimateZone;
                CoolCalc.ClimateZone = ClimateZone;
                // Heating energy use is calculated before the heating auxiliary energy of the same
                // zone.
                HeatCalc.CalculateEnergyUseHeating();

                HeatCalc.CalculateAuxilaryEnergyUse();
                // The solar water heater is handled per climate zone, inside the same loop as
                // heating and cooling use.
                HotWatCalculator.CalculateSolarWaterHeater(ClimateZone);

                CoolCalc.CalculateEnergyUseCooling();

                CalculationTotal.GetCertificateValuesVentilation(BuildingModel, ClimateZone);

                foreach (CalculationZone CalculationZone in ClimateZone.CalculationZones)
                {
                    // Ventilation energy is computed per calculation zone with a fresh calculator.
                    VentilationCalculation VentCalc = new VentilationCalculation(Building, ClimateZone, CalculationZone);
                    VentCalc.CalculateEnergyUseVentilation();
                }
            }

            // HeatGeneration is a dependency for ProductionCalculation, so do this calculation first
            HotWatCalculator.CalculateHeatGeneration(true);

            // CalculateHeatGeneration can possible require a heat pump boiler system
            // So recalculate set values
            if (ForceHeatPumpBoiler)
            {
                // Runs only when the first read of the hot water certificate values set
                // ForceHeatPumpBoiler.
                CalculationTotal.GetCertificateValuesHotWater(BuildingModel, Building, out bool ForceHeatPumpBoiler2);
            }

            // The second heat generation run, with false, comes after any repeated read of the
            // certificate values.
            HotWatCalculator.CalculateHeatGeneration(false);

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                CoolCalc.ClimateZone = ClimateZone;
                // Cooling auxiliary energy and production run per climate zone, after the last hot
                // water heat generation run.
                CoolCalc.CalculateAuxilaryEnergyUse();

                ProductionCalculation ProductionCalc = new ProductionCalculation(ClimateZone);
                ProductionCalc.Production();
            }

            // Hot water auxiliary energy is calculated once for the building, after all zone
            // loops.
            HotWatCalculator.CalculateAuxilaryEnergyUse();

            // Totalen

            CalculationTotal.CalculateTotalAuxilaryEnergy(Building);

            // The building totals run in a fixed order: auxiliary energy, use per carrier, total
            // use, temperature exceedance, requirements and standard.
            CalculationTotal.CalculateEnergyUsePerCarrier(Building);

            CalculationTotal.CalculateTotalEnergyUse(Building);

            CalculationTotal.CalculateTemperatureExceedance(Building);

            if (!BuddyIn.CalculationUsingEBuddy)
            {
                // Requirements are only determined in standard mode.
                CalculationTotal.DetermineRequirements(Building);
            }

            CalculationTotal.CalculateStandard(Building);
        }

        #endregion

        /// <summary>
        /// Entry point. BuddyIn is always dereferenced and must not be null, while ISSO 51, model,
        /// MWA and CO2 inputs are optional. The returned EBuddyResults is only filled by the
        /// household paths. In standard mode the totals are written into the building by
        /// CalculationTotal, and the result object is returned as newly constructed.
        /// </summary>
        public static EBuddyResults CalculateTotal(NTA8800Building BuildingNTA, EBuddyData BuddyIn, ISSO51Building BuildingISSO = null,
            DhInstantiesModel BuildingModel = null, MWAData ParametersMWA = null, CO2Factors CO2Emission = null)
        {
            EBuddyResults Result = new EBuddyResults();

            // Defaults are applied first, ahead of the optional CO2 and MWA inputs and the
            // household overrides written later.
            CalculationTotal.SetDefaultsNTA8800();

            // EP-Online, CO2Emission is gevuld
            if (CO2Emission != null)
            {
                CalculationTotal.SetSpecificInputCO2(BuildingNTA, CO2Emission);
            }

            // NTA8800 Calculation, ParametersMWA is gevuld
            if (ParametersMWA != null)
            {
                CalculationTotal.SetSpecificInputMWA(BuildingNTA, ParametersMWA);
            }

            // Berekeningen overnemen voor apparaten-verbruik
            if (BuddyIn.CalculationUsingEBuddy)
            {
                // Both calls must precede the building calculation. CalculateDevices fills the
                // DailyUseElectricity, DailyUseGas and InternalHeat fields that CalculateHeatGain
                // and CalculateLighting read. CalculateWaterUse fills the DailyUseColdWater fields
                // that CalculateHotWaterRequirement and CalculateHeatGain read.
                CalculateDevices(BuddyIn, Result);
                CalculateWaterUse(BuddyIn, Result);
            }

            // Door alle klimaatzones heen, de berekeningen uitvoeren
            CalculateBuildingEnergy(BuildingNTA, BuddyIn, BuildingISSO, BuildingModel);

            // Hier worden de apparaten en personen meegerekend in de totalen
            if (BuddyIn.CalculationUsingEBuddy)
            {
                // Household totals combine the building results with the device and water figures
                // already stored in Result.
                CalculateTotals(BuildingNTA, BuddyIn, Result);
            }
            else
            {
                CalculationTotal.CalculateTotals(BuildingNTA);
            }

            return Result;
        }

        /// <summary>
        /// Fills the monthly per-carrier totals and the yearly per-use dictionaries of Totals from
        /// the building results and device figures. Totals' monthly arrays must already hold 12
        /// elements. Device arrays come from CalculateDevices in household mode, or from MWAIn when
        /// BuddyIn is null. With both null they keep their previous contents.
        /// </summary>
        public static void CalculateTotals(NTA8800Building Building, EBuddyData BuddyIn, EBuddyResults Totals, MWAData MWAIn = null)
        {
            if (BuddyIn == null && MWAIn != null)
            {
                for (int mi = 0; mi < 12; mi++)
                {
                    // Yearly MWA device use is spread over the months by the month's share of the
                    // year. For example, with a t_mi of 744 and a t_an of 8760 the factor is about
                    // 0.0849, so 1200 becomes about 101.9.
                    double FactorMonth = Table17_1.t_mi(mi) / Table17_1.t_an();
                    Totals.ElectricityDevices[mi] = MWAIn.ElectricityUseDevices * FactorMonth;
                    Totals.GasDevices[mi] = MWAIn.GasUseCooking * FactorMonth;
                }
            }

            for (int mi = 0; mi < 12; mi++)
            {
                // Each carrier's monthly building use is read from E_EPus and scaled by a
                // carrier-specific factor. For example, 1000 of gas becomes 1000 * 3.6 / 35.17,
                // about 102.4. External steam and water are added together before scaling.
                double ElectricityHvac = GetMonthlyEnergyUseCarrier(Building, EnergyCarrierEnum.Electricity, mi);
                double GasHvac = GetMonthlyEnergyUseCarrier(Building, EnergyCarrierEnum.Gas, mi) * 3.6 / 35.17;
                // Cooking gas is scaled the inverse way only to price its CO2. GasTotal below adds
                // GasDevices unscaled.
                double GasCooking = Totals.GasDevices[mi] * 35.17 / 3.6;
                double ExternalHeat = (GetMonthlyEnergyUseCarrier(Building, EnergyCarrierEnum.ExternalSupplySteam, mi)
                    + GetMonthlyEnergyUseCarrier(Building, EnergyCarrierEnum.ExternalSupplyWater, mi)) * 3.6 / 1000.0;
                double Biomass = GetMonthlyEnergyUseCarrier(Building, EnergyCarrierEnum.Biomass, mi) * 3.6 / 17.2;
                Totals.ElectricityTotal[mi] = ElectricityHvac + Totals.ElectricityDevices[mi];
                Totals.GasTotal[mi] = GasHvac + Totals.GasDevices[mi];
                Totals.ExternalHeatTotal[mi] = ExternalHeat;
                Totals.BiomassTotal[mi] = Biomass;
                Totals.ProductionTotal[mi] = Building.Results.E_pr_el[mi];
                Totals.CO2Total[mi] = Building.Results.CO2_Tot[mi];
                // CO2 is the building's CO2 plus device electricity and converted cooking gas,
                // each times its carrier's K_CO2.
                Totals.CO2Total[mi] += Totals.ElectricityDevices[mi] * Table5_3.K_CO2[EnergyCarrierEnum.Electricity];
                Totals.CO2Total[mi] += GasCooking * Table5_3.K_CO2[EnergyCarrierEnum.Gas];
            }

            // Every dictionary is replaced on each call, so earlier per-use results are discarded.
            Totals.YearlyElectricityPerDevice = new Dictionary<string, double>();
            Totals.YearlyElectricityPerUse = new Dictionary<string, double>();
            Totals.YearlyGasPerUse = new Dictionary<string, double>();
            Totals.YearlyExternalHeatPerUse = new Dictionary<string, double>();
            Totals.YearlyExternalColdPerUse = new Dictionary<string, double>();
            Totals.YearlyBiomassPerUse = new Dictionary<string, double>();
            Totals.YearlyWaterPerUse = new Dictionary<string, double>();
            if (BuddyIn != null)
            {
                // Collects devices, lights, the five single items, showers and baths. Each is
                // keyed by its Description, so items with equal descriptions are summed into one
                // entry.
                List<EBuddyDevice> DevicesInRoom = new List<EBuddyDevice>();
                DevicesInRoom.AddRange(BuddyIn.Devices);
                DevicesInRoom.AddRange(BuddyIn.Lights);
                DevicesInRoom.Add(BuddyIn.OtherKitchenDevices);
                DevicesInRoom.Add(BuddyIn.OtherDevices);
                DevicesInRoom.Add(BuddyIn.WetCleaning);
                DevicesInRoom.Add(BuddyIn.HandWashDishes);
                DevicesInRoom.Add(BuddyIn.HandWashing);
                DevicesInRoom.AddRange(BuddyIn.Showers);
                DevicesInRoom.AddRange(BuddyIn.Baths);

                foreach (EBuddyDevice BuddyDevice in DevicesInRoom)
                {
                    string Name = BuddyDevice.Description;
                    // Daily figures become yearly ones. For example, 100 litres of cold water per
                    // day gives 100 * 365 / 1000 = 36.5. Items with zero use add no entry.
                    double ValueElectricity = BuddyDevice.DailyUseElectricity * 365.0;
                    double ValueWater = BuddyDevice.DailyUseColdWater * 365.0 / 1000.0;
                    AddResultToDictionary(Totals.YearlyElectricityPerDevice, Name, ValueElectricity);
                    AddResultToDictionary(Totals.YearlyWaterPerUse, Name, ValueWater);
                }

                // Water for people is only added when at least one person is listed. For example,
                // 3 people drinking gives 3 * 1.8 * 365 / 1000 = 1.971.
                if (BuddyIn.People.Count > 0)
                {
                    double AmountPeople = BuddyIn.People.Sum(p => p.NumberOfPeople);
                    double ValueToilet = BuddyIn.ToiletsDailyUseColdWater * 365.0 / 1000.0;
                    double ValueDrink = AmountPeople * 1.8 * 365.0 / 1000.0;
                    double ValueFood = AmountPeople * 1.4 * 365.0 / 1000.0;
                    double ValueMisc = AmountPeople * 5.0 * 365.0 / 1000.0;
                    AddResultToDictionary(Totals.YearlyWaterPerUse, "toilet", ValueToilet);
                    AddResultToDictionary(Totals.YearlyWaterPerUse, "drinken", ValueDrink);
                    AddResultToDictionary(Totals.YearlyWaterPerUse, "voedselbereiding", ValueFood);
                    AddResultToDictionary(Totals.YearlyWaterPerUse, "diversen", ValueMisc);
                }
            }

            // For each of the nine carriers, the yearly use per end use is summed over all
            // calculation zones and the building hot water, and multiplied by that carrier's
            // conversion factor. A carrier missing from an E_ci dictionary counts as 0.
            foreach (EnergyCarrierEnum Carrier in new List<EnergyCarrierEnum> { EnergyCarrierEnum.Gas, EnergyCarrierEnum.Electricity,
                                                                                EnergyCarrierEnum.ExternalSupplyWater, EnergyCarrierEnum.ExternalSupplySteam,
                                                                                EnergyCarrierEnum.ElectricityPrimary, EnergyCarrierEnum.GasPrimary,
                                                                                EnergyCarrierEnum.Biomass, EnergyCarrierEnum.BiomassPrimary, EnergyCarrierEnum.BiomassProcessed})
            {
                double ConversionFactor = Conversion.GetConversionFactor(Carrier);

                // Energy use for zone & systems per end use - in MJ
                double ValueHeating = ConversionFactor * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.E_ci.TryGetValue(Carrier, out double[] Values) ? Values.Sum() : 0.0));
                double ValueHotWater = ConversionFactor * (Building.HotWater.E_ci.TryGetValue(Carrier, out double[] Values2) ? Values2.Sum() : 0.0);
                double ValueCooling = ConversionFactor * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Cooling.E_ci.TryGetValue(Carrier, out double[] Values) ? Values.Sum() : 0.0));
                double ValueVentilation = ConversionFactor * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Ventilation.E_ci.TryGetValue(Carrier, out double[] Values3) ? Values3.Sum() : 0.0));
                double ValueLighting = ConversionFactor * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Lighting.E_ci.TryGetValue(Carrier, out double[] Values4) ? Values4.Sum() : 0.0));

                // Auxilary energy
                double ValueAux = 0.0;
                double ValueDevices = 0.0;
                // Electricity adds auxiliary energy from heating, hot water and cooling,
                // converted. Devices come from ElectricityDevices without the conversion factor.
                if (Carrier == EnergyCarrierEnum.Electricity)
                {
                    double ValueAuxHeating = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.W_aux.Sum()));
                    double ValueAuxWater = Building.HotWater.W_aux.Sum();
                    double ValueAuxCooling = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Cooling.W_aux.Sum()));
                    ValueAux = ConversionFactor * (ValueAuxHeating + ValueAuxWater + ValueAuxCooling);
                    ValueDevices = Totals.ElectricityDevices.Sum();

                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "verwarming", ValueHeating);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "warmtapwater", ValueHotWater);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "koeling", ValueCooling);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "ventilatie", ValueVentilation);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "verlichting", ValueLighting);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "hulpenergie", ValueAux);
                    AddResultToDictionary(Totals.YearlyElectricityPerUse, "apparaten", ValueDevices);
                }
                else if (Carrier == EnergyCarrierEnum.Gas)
                {
                    // For gas, the auxiliary share is the heating generator's W_gen_aux_fi, and
                    // cooking is GasDevices.
                    ValueAux = ConversionFactor * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.W_gen_aux_fi.Sum()));
                    ValueDevices = Totals.GasDevices.Sum();

                    AddResultToDictionary(Totals.YearlyGasPerUse, "verwarming", ValueHeating);
                    AddResultToDictionary(Totals.YearlyGasPerUse, "warmtapwater", ValueHotWater);
                    AddResultToDictionary(Totals.YearlyGasPerUse, "hulpenergie", ValueAux);
                    AddResultToDictionary(Totals.YearlyGasPerUse, "koken", ValueDevices);
                }
                else if (Carrier == EnergyCarrierEnum.ExternalSupplyWater || Carrier == EnergyCarrierEnum.ExternalSupplySteam)
                {
                    // Water and steam supply write the same keys, so their values are added
                    // together.
                    AddResultToDictionary(Totals.YearlyExternalHeatPerUse, "verwarming", ValueHeating);
                    AddResultToDictionary(Totals.YearlyExternalHeatPerUse, "warmtapwater", ValueHotWater);
                }
                else if (Carrier == EnergyCarrierEnum.ElectricityPrimary || Carrier == EnergyCarrierEnum.GasPrimary)
                {
                    // The primary electricity and gas carriers only report cooling, in the
                    // external cold dictionary.
                    AddResultToDictionary(Totals.YearlyExternalColdPerUse, "koeling", ValueCooling);
                }
                else if (Carrier == EnergyCarrierEnum.Biomass || Carrier == EnergyCarrierEnum.BiomassPrimary || Carrier == EnergyCarrierEnum.BiomassProcessed)
                {
                    // The three biomass carriers are summed under the same two keys.
                    AddResultToDictionary(Totals.YearlyBiomassPerUse, "verwarming", ValueHeating);
                    AddResultToDictionary(Totals.YearlyBiomassPerUse, "warmtapwater", ValueHotWater);
                }
            }
        }

        /// <summary>
        /// Adds Value under Name, summing with any existing entry. Zero, negative and NaN values
        /// are ignored because the test is Value &gt; 0.0. For example, adding 5 and then 3 to
        /// "toilet" gives 8.
        /// </summary>
        private static void AddResultToDictionary(Dictionary<string, double> Results, string Name, double Value)
        {
            if (Value > 0.0)
            {
                if (Results.ContainsKey(Name))
                {
                    Results[Name] += Value;
                }
                else
                {
                    Results.Add(Name, Value);
                }
            }
        }

        /// <summary>
        /// Returns 0 for a carrier with no entry in E_EPus, otherwise the month mi, which must be
        /// within the stored array.
        /// </summary>
        private static double GetMonthlyEnergyUseCarrier(NTA8800Building Building, EnergyCarrierEnum Carrier, int mi)
        {
            if (Building.Results.E_EPus.ContainsKey(Carrier))
            {
                return Building.Results.E_EPus[Carrier][mi];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Derives daily electricity and gas use and internal heat per listed item and adds the
        /// monthly use to Results. Monthly amounts are daily use times DaysPerMonth, for example
        /// 0.5 kWh/day in a 31-day month gives 15.5. All sums use +=, so a second call on the same
        /// Results adds everything again.
        /// </summary>
        private static void CalculateDevices(EBuddyData BuddyIn, EBuddyResults Results)
        {
            foreach (EBuddyDevice Device in BuddyIn.Devices)
            {
                // An unlisted frequency leaves the device's daily values as they were, and those
                // values are still added.
                switch (Device.UseFrequency)
                {
                    case DeviceUseFrequencyEnum.Continuously:
                        CalculateContinuousDevice(Device);
                        break;
                    case DeviceUseFrequencyEnum.Daily:
                        CalculateDailyDevice(Device);
                        break;
                    case DeviceUseFrequencyEnum.Weekly:
                        CalculateWeeklyDevice(Device);
                        break;
                    case DeviceUseFrequencyEnum.Yearly:
                        CalculateYearlyDevice(Device);
                        break;
                    default:
                        break;
                }
                for (int mi = 0; mi < 12; mi++)
                {
                    Results.ElectricityDevices[mi] += Device.DailyUseElectricity * Constants.DaysPerMonth[mi];
                    Results.GasDevices[mi] += Device.DailyUseGas * Constants.DaysPerMonth[mi];
                }
            }
            // Lights are always treated as daily devices and go into ElectricityLighting, not
            // ElectricityDevices.
            foreach (EBuddyDevice Light in BuddyIn.Lights)
            {
                CalculateDailyDevice(Light);
                for (int mi = 0; mi < 12; mi++)
                {
                    Results.ElectricityLighting[mi] += Light.DailyUseElectricity * Constants.DaysPerMonth[mi];
                }
            }

            // The two catch-all items are only recalculated when they have yearly Energy, but
            // their DailyUseElectricity is added in every case.
            if (BuddyIn.OtherKitchenDevices.Energy > 0.0)
            {
                CalculateYearlyDevice(BuddyIn.OtherKitchenDevices);
            }

            if (BuddyIn.OtherDevices.Energy > 0.0)
            {
                CalculateYearlyDevice(BuddyIn.OtherDevices);
            }
            for (int mi = 0; mi < 12; mi++)
            {
                Results.ElectricityDevices[mi] += BuddyIn.OtherKitchenDevices.DailyUseElectricity * Constants.DaysPerMonth[mi];
                Results.ElectricityDevices[mi] += BuddyIn.OtherDevices.DailyUseElectricity * Constants.DaysPerMonth[mi];
            }
        }

        /// <summary>
        /// Handles items given per year. Gas sets daily gas and an internal heat based on Power. A
        /// positive Energy then sets daily electricity and replaces that internal heat. With
        /// neither gas nor energy, hours of use per year are used instead. For example, Use 730 h
        /// and Power 100 W give 2 h/day, 0.2 kWh/day and factor * 8.33 W. With gas but no Energy,
        /// DailyUseElectricity is left as it was.
        /// </summary>
        private static void CalculateYearlyDevice(EBuddyDevice Device)
        {
            // Calculate with gas use
            if (Device.Gas > 0.0)
            {
                Device.DailyUseGas = Device.Gas / 365.0;
                Device.InternalHeat = Device.FactorInternalHeat * Device.Power * 0.5 / 24.0;
            }

            if (Device.Energy > 0.0)
            {
                Device.DailyUseElectricity = Device.Energy / 365.0;
                Device.InternalHeat = Device.FactorInternalHeat * Device.DailyUseElectricity / 24.0 * 1000.0;
            }
            else if (Device.Gas <= 0.0)
            {
                double UseHours = Device.Use / 365.0;
                Device.DailyUseElectricity = UseHours * Device.Power / 1000.0;
                Device.InternalHeat = Device.FactorInternalHeat * UseHours * Device.Power / 24.0;
            }
        }

        /// <summary>
        /// Use is per week in either kilograms or hours, and ReductionFactor scales electricity
        /// only. For example, 14 h/week at 2000 W with factor 1 gives 2 h/day, 4 kWh/day and factor
        /// * 166.7 W of internal heat. Any other use type leaves the daily values unchanged.
        /// </summary>
        private static void CalculateWeeklyDevice(EBuddyDevice Device)
        {
            double UseHours = 0.0;
            if (Device.UseType == DeviceUseTypeEnum.Kilograms)
            {
                double UseKG = Device.Use / 7.0;
                Device.DailyUseElectricity = UseKG * (Device.Energy * Device.ReductionFactor);
                Device.DailyUseGas = UseKG * Device.Gas;
            }
            else if(Device.UseType == DeviceUseTypeEnum.Hours)
            {
                UseHours = Device.Use / 7.0;
                Device.DailyUseElectricity = UseHours * (Device.Power * Device.ReductionFactor) / 1000.0;
                Device.DailyUseGas = UseHours * Device.Gas;
            }

            if (Device.DailyUseElectricity > 0.0)
            {
                Device.InternalHeat = Device.FactorInternalHeat * Device.DailyUseElectricity / 24.0 * 1000.0;
            }
            // The gas part is added to InternalHeat. It uses UseHours, which stays 0 for
            // kilograms, so in that case it adds nothing. Only the electricity branch above
            // reassigns InternalHeat.
            if (Device.DailyUseGas > 0.0)
            {
                Device.InternalHeat += Device.FactorInternalHeat * Device.Power * UseHours / 7.0 / 24.0;
            }
        }

        /// <summary>
        /// Yearly Energy takes precedence. Otherwise Use in hours per day times Power in W is used,
        /// for example 5 h * 60 W = 0.3 kWh/day. Internal heat is average W, here factor * 12.5.
        /// </summary>
        private static void CalculateDailyDevice(EBuddyDevice Device)
        {
            if (Device.Energy > 0.0)
            {
                Device.DailyUseElectricity = Device.Energy / 365.0;
            }
            else
            {
                Device.DailyUseElectricity = Device.Use * Device.Power / 1000.0;
            }
            Device.InternalHeat = Device.FactorInternalHeat * Device.DailyUseElectricity / 24.0 * 1000.0;
        }

        /// <summary>
        /// Without Energy the item runs all day: 10 W gives 0.24 kWh/day and factor * 10 W of
        /// internal heat, the same as the energy formula gives.
        /// </summary>
        private static void CalculateContinuousDevice(EBuddyDevice Device)
        {
            if (Device.Energy > 0.0)
            {
                Device.DailyUseElectricity = Device.Energy / 365.0;
                Device.InternalHeat = Device.FactorInternalHeat * Device.DailyUseElectricity / 24.0 * 1000.0;
            }
            else
            {
                Device.DailyUseElectricity = Device.Power * 24 / 1000.0;
                Device.InternalHeat = Device.FactorInternalHeat * Device.Power;
            }
        }

        /// <summary>
        /// Determine the hot water requirement for building - calculated with volume of water drank, showered, cleaning
        /// </summary>
        /// <param name="Building"></param>
        /// <param name="BuddyIn"></param>
        private static void CalculateHotWaterRequirement(NTA8800Building Building, EBuddyData BuddyIn)
        {
            // Gewenst warm tapwater
            double HotWaterTotal = 0.0;

            // Per person, 1.5 + 0.7 + 0.9 = 3.1 litres of hot water per day.
            double AmountPeople = BuddyIn.People.Sum(p => p.NumberOfPeople);

            HotWaterTotal += AmountPeople * 1.5;  // L/dag - drinken
            HotWaterTotal += AmountPeople * 0.7;  // L/dag - voedselbereiding
            HotWaterTotal += AmountPeople * 0.9;  // L/dag - diversen
            // Showers, baths, hand dishwashing and hand washing count 0.6 of their cold water as
            // hot; wet cleaning counts 0.6 * 0.50 = 0.3. Each item's DailyUseHotWater is stored on
            // it.
            const double Fraction = 0.6;
            foreach (EBuddyDevice Device in BuddyIn.Showers)
            {
                Device.DailyUseHotWater = Device.DailyUseColdWater * Fraction;
                HotWaterTotal += Device.DailyUseHotWater;
            }
            foreach (EBuddyDevice Device in BuddyIn.Baths)
            {
                Device.DailyUseHotWater = Device.DailyUseColdWater * Fraction;
                HotWaterTotal += Device.DailyUseHotWater;
            }
            BuddyIn.WetCleaning.DailyUseHotWater = BuddyIn.WetCleaning.DailyUseColdWater * Fraction * 0.50;
            HotWaterTotal += BuddyIn.WetCleaning.DailyUseHotWater;

            BuddyIn.HandWashDishes.DailyUseHotWater = BuddyIn.HandWashDishes.DailyUseColdWater * Fraction;
            HotWaterTotal += BuddyIn.HandWashDishes.DailyUseHotWater;

            BuddyIn.HandWashing.DailyUseHotWater = BuddyIn.HandWashing.DailyUseColdWater * Fraction;
            HotWaterTotal += BuddyIn.HandWashing.DailyUseHotWater;

            // The daily litres become a yearly volume. For example, 100 L/day gives 36.5.
            double HeatQ_W_nd = HotWaterTotal * 365.0 / 1000.0;

            foreach (ClimateZone ClimateZone in Building.ClimateZones)
            {
                // The total floor area is recomputed for each climate zone. A zero total is
                // covered by the existing note below.
                double A_g_tot = Building.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
                foreach (CalculationZone Zone in ClimateZone.CalculationZones)
                {
                    for (int mi = 0; mi < 12; mi++)
                    {
                        // This value is the same for every month and zone. For 36.5 it is 4180000
                        // * 36.5 * 50 / 1000000 / 3.6, about 2119.0, before the area and month
                        // shares are applied.
                        double Q_W_nd = 4180000.0 * HeatQ_W_nd * 50.0 / 1000000.0 / 3.6;

                        // Shared out by the zone's floor-area share and the month's share of the
                        // year. If the building has zero total area this divides by zero.
                        Zone.Q_W_nd[mi] = Q_W_nd * (Zone.A_g / A_g_tot) * (Table17_1.t_mi(mi) / Table17_1.t_an());
                        // Climate zone and building arrays are added to, not assigned, so they
                        // must start from zero for the result to be this requirement alone.
                        ClimateZone.HotWater.Q_W_nd[mi] += Zone.Q_W_nd[mi];
                        Building.HotWater.Q_W_nd[mi] += Zone.Q_W_nd[mi];
                    }
                }
            }
            // The yearly result is the sum of the building's twelve monthly values.
            Building.HotWater.Result_Q_W_nd = Building.HotWater.Q_W_nd.Sum();
        }

        /// <summary>
        /// Calculates heatgain for room with users and devices
        /// </summary>
        /// <param name="Zone"></param>
        /// <param name="BuddyIn"></param>
        private static void CalculateHeatGain(CalculationZone Zone, EBuddyData BuddyIn)
        {
            // Adds up the household's average internal heat in W over a day, from people, water
            // use, lights and devices, for the whole dwelling. A person's missing or non-positive
            // HeatProduction is filled from the age and stored on the person. For example, 2
            // people present 14 h at 70 W give 1960 per day and 81.7 W.
            double PeopleProduction = 0.0;
            foreach (EBuddyPerson Person in BuddyIn.People)
            {
                if (Person.HeatProduction <= 0.0)
                {
                    Person.HeatProduction = DetermineHeatProductionPerson(Person.Age);
                }
                Person.DailyEnergy = Person.NumberOfPeople * Person.HoursPresent * Person.HeatProduction;
                Person.InternalHeat = Person.DailyEnergy / 24.0;
                PeopleProduction += Person.InternalHeat;
            }

            // Water items turn their daily cold water into DailyEnergy with a fixed multiplier,
            // and their factor applies to the daily average. For example, 50 L gives 875, and 875
            // / 24 = 36.5 before the factor.
            foreach (EBuddyDevice Device in BuddyIn.Showers)
            {
                Device.DailyEnergy = Device.DailyUseColdWater * 17.499999999999996;
                Device.InternalHeat = Device.FactorInternalHeat * Device.DailyEnergy / 24.0;
                PeopleProduction += Device.InternalHeat;
            }
            foreach (EBuddyDevice Device in BuddyIn.Baths)
            {
                Device.DailyEnergy = Device.DailyUseColdWater * 17.499999999999996;
                Device.InternalHeat = Device.FactorInternalHeat * Device.DailyEnergy / 24.0;
                PeopleProduction += Device.InternalHeat;
            }
            // Wet cleaning and hand dishwashing only count when their Use is positive.
            if (BuddyIn.WetCleaning.Use > 0.0)
            {
                BuddyIn.WetCleaning.DailyEnergy = BuddyIn.WetCleaning.DailyUseColdWater * 17.499999999999996;  // Vermogen in Watt, per douche per dag, vermenigvuldigd met factorwarmteafgifte
                BuddyIn.WetCleaning.InternalHeat = (BuddyIn.WetCleaning.DailyEnergy / 24.0) * BuddyIn.WetCleaning.FactorInternalHeat;  // Vermogen in Watt, per douche, gemiddeld per uur
                PeopleProduction += BuddyIn.WetCleaning.InternalHeat;
            }
            if (BuddyIn.HandWashDishes.Use > 0.0)
            {
                BuddyIn.HandWashDishes.DailyEnergy = BuddyIn.HandWashDishes.DailyUseColdWater * 23.333333333333336;
                BuddyIn.HandWashDishes.InternalHeat = (BuddyIn.HandWashDishes.DailyEnergy / 24.0) * BuddyIn.HandWashDishes.FactorInternalHeat;
                PeopleProduction += BuddyIn.HandWashDishes.InternalHeat;
            }
            foreach (EBuddyDevice Device in BuddyIn.Lights)
            {
                // DailyEnergy of lights is stored in Wh.
                Device.DailyEnergy = Device.DailyUseElectricity * 1000.0;
                // kWh/day times the factor is turned into average W with × 1000 / 24, as for the
                // other devices.
                PeopleProduction += Device.DailyUseElectricity * Device.FactorInternalHeat * 1000.0 / 24.0;
            }
            // Electric devices add the InternalHeat set by CalculateDevices. Gas-only devices get
            // DailyEnergy back-computed, for example 50 W at factor 0.5 gives 2400. Devices with
            // neither electricity nor gas add nothing.
            foreach (EBuddyDevice Device in BuddyIn.Devices)
            {
                if (Device.DailyUseElectricity > 0.0)
                {
                    Device.DailyEnergy = Device.DailyUseElectricity * 1000.0;
                    PeopleProduction += Device.InternalHeat;
                }
                else if (Device.DailyUseGas > 0.0)
                {
                    if (Device.FactorInternalHeat > 0.0)
                    {
                        Device.DailyEnergy = Device.InternalHeat / Device.FactorInternalHeat * 24.0;  // Translate internal heat generation back to actual energy use
                    }
                    PeopleProduction += Device.InternalHeat;
                }
            }
            // Catch-all items recompute their heat from yearly Energy rather than reading
            // InternalHeat. For example, 365 kWh at factor 0.8 gives 1 * 0.8 * 1000 / 24 = 33.3 W.
            if (BuddyIn.OtherKitchenDevices.Energy > 0.0)
            {
                if (BuddyIn.OtherKitchenDevices.DailyUseElectricity > 0.0)
                {
                    BuddyIn.OtherKitchenDevices.DailyEnergy = BuddyIn.OtherKitchenDevices.DailyUseElectricity * 1000.0;
                }
                PeopleProduction += BuddyIn.OtherKitchenDevices.Energy / 365.0 * BuddyIn.OtherKitchenDevices.FactorInternalHeat * 1000.0 / 24.0;
            }
            if (BuddyIn.OtherDevices.Energy > 0.0)
            {
                if (BuddyIn.OtherDevices.DailyUseElectricity > 0.0)
                {
                    BuddyIn.OtherDevices.DailyEnergy = BuddyIn.OtherDevices.DailyUseElectricity * 1000.0;
                }
                PeopleProduction += BuddyIn.OtherDevices.Energy / 365.0 * BuddyIn.OtherDevices.FactorInternalHeat * 1000.0 / 24.0;
            }

            // The values overwrite Q_int_dir for every month. CalculateClimateZones then scales
            // them by the zone's floor-area share.
            for (int mi = 0; mi < 12; mi++)
            {
                // Q_int is in MJ uitgedrukt
                Zone.Q_int_dir[mi] = PeopleProduction * Table17_1.t_mi(mi) / 1000.0;
            }

            return;
        }

        /// <summary>
        /// Returns heat production per person in W by age: 70 from 18 up, including 65 and over; 60
        /// from 12 to 17; 40 below 12, including any negative age.
        /// </summary>
        internal static double DetermineHeatProductionPerson(int PersonAge)
        {
            double Production;

            if (PersonAge >= 65.0)
            {
                Production = 70.0;
            }
            else if (PersonAge >= 18.0)
            {
                Production = 70.0;
            }
            else if (PersonAge >= 12.0)
            {
                Production = 60.0;
            }
            else
            {
                Production = 40.0;
            }

            return Production;
        }

        /// <summary>
        /// Books the listed lights into the zone's electricity lighting use, creating the monthly
        /// array if it is missing. The use is added, not assigned. For example, 0.2 kWh/day raises
        /// W_t by 73 and a 31-day month by 6.2.
        /// </summary>
        private static void CalculateLighting(CalculationZone Zone, EBuddyData BuddyIn)
        {
            if (!Zone.Lighting.E_ci.ContainsKey(EnergyCarrierEnum.Electricity))
            {
                Zone.Lighting.E_ci.Add(EnergyCarrierEnum.Electricity, new double[12]);
            }
            foreach (EBuddyDevice Device in BuddyIn.Lights)
            {
                Zone.Lighting.W_t += Device.DailyUseElectricity * 365.0;
                for (int mi = 0; mi < 12; mi++)
                {
                    Zone.Lighting.E_ci[EnergyCarrierEnum.Electricity][mi] += Device.DailyUseElectricity * Constants.DaysPerMonth[mi];
                }
            }
        }

        /// <summary>
        /// Builds the household's daily cold water in litres and the monthly total in cubic metres.
        /// Every item's DailyUseColdWater is stored on it for later hot water and heat gain steps.
        /// The base amount is 8.2 litres per person per day.
        /// </summary>
        private static void CalculateWaterUse(EBuddyData BuddyIn, EBuddyResults BuddyOut)
        {
            double ColdWaterTotal = 0.0;

            double AmountPeople = BuddyIn.People.Sum(p => p.NumberOfPeople);
            ColdWaterTotal += AmountPeople * 5.0;  // L/dag/persoon - diversen
            ColdWaterTotal += AmountPeople * 1.8;  // L/dag/persoon - drinken
            ColdWaterTotal += AmountPeople * 1.4;  // L/dag/persoon - voedselbereiding
            // Yearly and continuous items spread Water over 365 days, weekly items divide Use *
            // Water by 7, and daily items use Use * Water. Any other frequency keeps the stored
            // value and still adds it.
            foreach (EBuddyDevice Device in BuddyIn.Devices)
            {
                switch (Device.UseFrequency)
                {
                    case DeviceUseFrequencyEnum.Yearly:
                        Device.DailyUseColdWater = Device.Water / 365.0;
                        break;
                    case DeviceUseFrequencyEnum.Weekly:
                        Device.DailyUseColdWater = Device.Use * Device.Water / 7.0;
                        break;
                    case DeviceUseFrequencyEnum.Daily:
                        Device.DailyUseColdWater = Device.Use * Device.Water;
                        break;
                    case DeviceUseFrequencyEnum.Continuously:
                        Device.DailyUseColdWater = Device.Water / 365.0;
                        break;
                    default:
                        break;
                }
                ColdWaterTotal += Device.DailyUseColdWater;
            }
            foreach (EBuddyDevice Device in BuddyIn.Showers)
            {
                Device.DailyUseColdWater = Device.Use * Device.Water;
                ColdWaterTotal += Device.DailyUseColdWater;
            }
            foreach (EBuddyDevice Device in BuddyIn.Baths)
            {
                // Showers are counted per day and baths per week.
                Device.DailyUseColdWater = Device.Use * Device.Water / 7.0;
                ColdWaterTotal += Device.DailyUseColdWater;
            }
            // The limiter fraction selects a toilet factor: above 0.8 gives 0.85, below 0.3 gives
            // 1.3, otherwise 1.0. For example, 2 people at 0.9 give 2 * 33.7 * 0.85 = 57.29 L/day.
            double ReductionWaterUsageToilet = 1.0;
            if (BuddyIn.ToiletFractionFlushLimiters > 0.8)
            {
                ReductionWaterUsageToilet = 0.85;
            }
            else if (BuddyIn.ToiletFractionFlushLimiters < 0.3)
            {
                ReductionWaterUsageToilet = 1.3;
            }
            BuddyIn.ToiletsDailyUseColdWater = AmountPeople * 33.7 * ReductionWaterUsageToilet;
            ColdWaterTotal += BuddyIn.ToiletsDailyUseColdWater;
            if (BuddyIn.WetCleaning.Use > 0.0)
            {
                // Use only decides whether these three items count. Their volume scales with the
                // number of people, and hand dishwashing and hand washing also scale with Use.
                BuddyIn.WetCleaning.DailyUseColdWater = BuddyIn.WetCleaning.Water * AmountPeople;  // Diameter huis => L/ week(60) => L/dag 60 /365, per persoon
                ColdWaterTotal += BuddyIn.WetCleaning.DailyUseColdWater;
            }
            if (BuddyIn.HandWashDishes.Use > 0.0)
            {
                BuddyIn.HandWashDishes.DailyUseColdWater = BuddyIn.HandWashDishes.Use / 8.9 * BuddyIn.HandWashDishes.Water * AmountPeople;  // 75L => 108L
                ColdWaterTotal += BuddyIn.HandWashDishes.DailyUseColdWater;
            }
            if (BuddyIn.HandWashing.Use > 0.0)
            {
                BuddyIn.HandWashing.DailyUseColdWater = BuddyIn.HandWashing.Use / 0.7 * BuddyIn.HandWashing.Water * AmountPeople;  // 1L => 7L/week, per persoon, diversen
                ColdWaterTotal += BuddyIn.HandWashing.DailyUseColdWater;
            }
            for (int mi = 0; mi < 12; mi++)
            {
                // Totaal verbruik aan koud water in m3
                BuddyOut.WaterTotal[mi] = ColdWaterTotal * Constants.DaysPerMonth[mi] / 1000.0;
            }
        }

        /// <summary>
        /// Replaces the zone's monthly heating need with a room-by-room ISSO 51 sum. Envelope solar
        /// gains are computed first. Two building copies follow: C1 stays at set temperature for
        /// the heating hours, and NoLimit is lowered for the reduced hours. Each month, every
        /// room's need for both periods is summed, its solar gain and floor-area share of Q_int_dir
        /// are subtracted, and the monthly total is clamped at zero. Returns the yearly sum of the
        /// clamped months.
        /// </summary>
        private static double CalculateEnergyNeedsPerRoom(CalculationZone Zone, ISSO51Building BuildingISSO, EBuddyData BuddyIn)
        {
            double[] Qnet = new double[12];
            double[] HeatGain = new double[12];
            double[] HeatGainSolar = new double[12];

            // Reduction hours outside 0 to 24 leave a full day at set temperature. For example, 8
            // gives 16 day hours and 8 reduced hours.
            double HeatingHoursDay = 24.0;
            double HeatingHoursNight = 0.0;
            if (BuddyIn.HeatingReductionHours > 0.0 && BuddyIn.HeatingReductionHours < 24.0)
            {
                HeatingHoursDay = 24.0 - BuddyIn.HeatingReductionHours;
                HeatingHoursNight = BuddyIn.HeatingReductionHours;
            }

            // Solar gains are written on the original building's envelope parts before the two
            // copies are constructed below.
            foreach (ISSO51Room Room in BuildingISSO.Rooms.Values)
            {
                foreach (ISSO51EnvelopePart Part in Room.EnvelopeParts)
                {
                    if (Part.PartType == EnvelopePartType.OpaqueTransparantPart)
                    {
                        // Windows are matched by PartId and computed for the heating season. A
                        // part without a matching window keeps its earlier solar arrays.
                        var WndSolar = Zone.Windows.Find(w => w.PartId == Part.PartId);
                        if (WndSolar != null)
                        {
                            // HeatingSeason is true
                            EnergyNeedsCalculation.CalculateSolarGainTransparant(WndSolar, true);
                            for (int mi = 0; mi < 12; mi++)
                            {
                                Part.Q_H_sol[mi] = WndSolar.Q_H_sol[mi];
                                Part.Q_C_sol[mi] = WndSolar.Q_C_sol[mi];
                            }
                        }
                    }
                    else if (Part.PartType == EnvelopePartType.GroundFloor || Part.PartType == EnvelopePartType.Floor || Part.PartType == EnvelopePartType.Ceiling || Part.PartType == EnvelopePartType.OpaquePart)
                    {
                        // The other listed opaque types use the opaque solar calculation; any
                        // other part type gets no solar calculation.
                        EnergyNeedsCalculation.CalculateSolarGainOpaque(Part);
                    }
                }
            }

            ISSO51Building BuildingISSOC1 = new ISSO51Building(BuildingISSO);
            ISSO51Building BuildingISSONoLimit = new ISSO51Building(BuildingISSO);

            ISSO51Calculation ISSOCalcC1 = new ISSO51Calculation(BuildingISSOC1);
            ISSO51Calculation ISSOCalcNoLimit = new ISSO51Calculation(BuildingISSONoLimit);

            // && binds tighter than ||, so lowering happens when the household low temperature is
            // valid or a maximum drop is set. For example, a high of 20 and a low of 16 give a
            // drop of 4, and heated inside rooms get T_set - 4. Only the NoLimit copy is lowered.
            if (BuddyIn.TemperatureHeatingLow > 0.0 && BuddyIn.TemperatureHeatingLow < BuddyIn.TemperatureHeatingHigh || BuildingISSONoLimit.MaximumTemperatureDrop > 0.0)
            {
                double TemperatureDrop = BuildingISSO.MaximumTemperatureDrop;
                if (BuddyIn.TemperatureHeatingLow > 0.0 && BuddyIn.TemperatureHeatingLow < BuddyIn.TemperatureHeatingHigh)
                {
                    TemperatureDrop = BuddyIn.TemperatureHeatingHigh - BuddyIn.TemperatureHeatingLow;
                }
                foreach (ISSO51Room RoomNew in BuildingISSONoLimit.Rooms.Values.Where(x => x.IsInside && x.IsHeated))
                {
                    RoomNew.T_i = RoomNew.T_i_set - TemperatureDrop;
                }
            }

            // Berekening voor elke maand wordt de ISSO kamergewijze warmtebehoefte berekend
            for (int mi = 0; mi < 12; mi++)
            {
                double Theta_e = Table17_1.Theta_e_avg[mi];  // Overnemen van maandmethode
                // The month's length is split by the day and reduced hours. For example, 744 with
                // 16/8 gives 496 and 248.
                double t_H_day = Table17_1.t_mi(mi) * (HeatingHoursDay / 24.0);
                double t_H_night = Table17_1.t_mi(mi) * (HeatingHoursNight / 24.0);

                ISSOCalcC1.Building.T_e = Theta_e;
                ISSOCalcNoLimit.Building.T_e = Theta_e;

                // Unheated inside rooms are re-solved each month in both copies, because the
                // outdoor temperature changes.
                foreach (ISSO51Room Room in BuildingISSOC1.Rooms.Values.Where(x => x.IsInside && !x.IsHeated))
                {
                    Room.T_i = ISSOCalcC1.CalculateRoomTemperatureUsingHeatBalance(Room, Theta_e, null);
                }

                foreach (ISSO51Room Room in BuildingISSONoLimit.Rooms.Values.Where(x => x.IsInside && !x.IsHeated))
                {
                    Room.T_i = ISSOCalcNoLimit.CalculateRoomTemperatureUsingHeatBalance(Room, Theta_e, null);
                }

                // Rooms with zero area get no share of the internal gain.
                double TotalOppervlakte = BuildingISSO.Rooms.Values.Sum(r => r.A_g);
                foreach (Guid key in BuildingISSO.Rooms.Keys)
                {
                    // Verdeling internal heat gain => deze is voor alle ruimten gelijk
                    double FractionArea = 0.0;
                    if (BuildingISSO.Rooms[key].A_g > 0.0)
                    {
                        FractionArea = BuildingISSO.Rooms[key].A_g / TotalOppervlakte;
                    }

                    // Each room's heating-hour need comes from C1 and its reduced-hour need from
                    // NoLimit, both divided by 1000. Solar gain from the room's parts and its
                    // share of internal gain are then subtracted. For example, 500 at a share of
                    // 0.25 subtracts 125.
                    double E_H_nd_C1 = ISSOCalcC1.CalculateRoomEnergyNeeds(key, Theta_e, t_H_day) / 1000.0;
                    double E_H_nd_NoLimit = ISSOCalcNoLimit.CalculateRoomEnergyNeeds(key, Theta_e, t_H_night) / 1000.0;
                    Qnet[mi] += E_H_nd_C1 + E_H_nd_NoLimit; // in MJ uitgedrukt
                    double Q_int_dir = Zone.Q_int_dir[mi] * FractionArea;
                    double Q_sol = BuildingISSO.Rooms[key].EnvelopeParts.Sum(p => p.Q_H_sol[mi]);

                    double HSol = Q_sol + Q_int_dir;
                    Qnet[mi] -= HSol;
                    HeatGain[mi] += Q_int_dir;
                    HeatGainSolar[mi] += Q_sol;

                    // Result kamers overzetten naar de werkelijke kamers
                    if (mi == 0)
                    {
                        // In the first month only, room results are copied back from the C1 copy
                        // to the original rooms, as they stand after January. A negative T_t is
                        // replaced by January's outdoor temperature.
                        if (BuildingISSO.Rooms[key].T_t < 0.0)
                        {
                            BuildingISSO.Rooms[key].T_t = Theta_e;
                        }
                        BuildingISSO.Rooms[key].q_i = ISSOCalcC1.Building.Rooms[key].q_i;  // Infiltratie
                        BuildingISSO.Rooms[key].f_v_i = ISSOCalcC1.Building.Rooms[key].f_v_i;

                        BuildingISSO.Rooms[key].z = ISSOCalcC1.Building.Rooms[key].z;
                        BuildingISSO.Rooms[key].Phi_i = ISSOCalcC1.Building.Rooms[key].Phi_i;
                        BuildingISSO.Rooms[key].f_v_v = ISSOCalcC1.Building.Rooms[key].f_v_v;
                        BuildingISSO.Rooms[key].Phi_vent = ISSOCalcC1.Building.Rooms[key].Phi_vent;
                        BuildingISSO.Rooms[key].Phi_T = ISSOCalcC1.Building.Rooms[key].Phi_T;
                        BuildingISSO.Rooms[key].Phi_V = ISSOCalcC1.Building.Rooms[key].Phi_V;
                        BuildingISSO.Rooms[key].Phi_hu = ISSOCalcC1.Building.Rooms[key].Phi_hu;
                        BuildingISSO.Rooms[key].Phi_HL = ISSOCalcC1.Building.Rooms[key].Phi_HL;
                    }
                }

                // Voeg de netto per maand weer samen per maand
                if (Qnet[mi] < 0.0)
                {
                    // When gains exceed losses the month's need becomes 0 rather than negative.
                    Qnet[mi] = 0.0;
                }
                // This overwrites the Q_nd that step 3 set for the zone in CalculateClimateZones.
                Zone.Heating.Q_nd[mi] = Qnet[mi];
            }
            // The returned value is the yearly sum of the clamped monthly needs.
            return Qnet.Sum();
        }
    }
}
