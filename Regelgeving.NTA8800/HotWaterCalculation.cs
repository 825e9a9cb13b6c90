/*
 * Computes a building's hot-water energy month by month, in twelve-slot arrays indexed 0 to 11,
 * over its climate zones, their calculation zones and their hot-water systems. The public steps
 * share state only through the Building object. Each step fills per-zone, per-system and
 * Building.HotWater arrays that later steps read, so they run in the order the tests use: demand,
 * system fractions, CalculateStep1, solar heaters, auxiliary energy, booster heat pumps, then
 * generation. Building-wide arrays add each system's value times N_sys. Several steps add into
 * arrays they do not clear, so rerunning a step changes the totals.
 */
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public class HotWaterCalculation
    {
        /// <summary>
        /// Building whose zones, systems and HotWater results every step reads and writes; the
        /// calculation keeps no other state.
        /// </summary>
        private NTA8800Building mBuilding;

        /// <summary>
        /// Starts on a new NTA8800Building, for callers that set up the building afterwards through
        /// the Building property.
        /// </summary>
        public HotWaterCalculation()
        {
            mBuilding = new NTA8800Building();
        }

        /// <summary>
        /// Works directly on the given building, so every result lands in the caller's object.
        /// </summary>
        public HotWaterCalculation(NTA8800Building _Building)
        {
            mBuilding = _Building;
        }

        public NTA8800Building Building
        {
            get { return mBuilding; }
            set { mBuilding = value; }
        }

        /// <summary>
        /// Fills zone.Q_W_nd per month from the zone type, then books it on the building total and
        /// on a climate zone that owns hot-water systems. Demand of zones in climate zones without
        /// systems is carried in pendingDemand to the next zone processed in a climate zone with
        /// systems. Example: climate A has no systems and zone demand 100, then climate B has
        /// systems and zone demand 50; B's climate array gets 150 when B's zone is processed.
        /// Climate and building arrays are only added to, so they must start at zero.
        /// </summary>
        public void CalculateHotWaterRequirement()
        {
            double pendingDemand = 0d;
            for (int mi = 0; mi < 12; mi++)
            {
                foreach (ClimateZone climate in Building.ClimateZones)
                {
                    foreach (CalculationZone zone in climate.CalculationZones)
                    {
                        // With CalculateMWA the zone's stored N_P_woon_zi is used; otherwise
                        // FormulasHotWater.N_P_woon_zi derives it from A_g and N_woon_zi.
                        double persons;
                        if (Building.CalculateMWA)
                        {
                            persons = zone.N_P_woon_zi;
                        }
                        else
                        {
                            persons = FormulasHotWater.N_P_woon_zi(zone.A_g, zone.N_woon_zi);
                        }

                        // Domestic zones use the fixed specific demand constant with N_woon_zi and
                        // the person count; other zones take demand from their UsageFunctions.
                        // Both are passed the month's hours and the year's hours from Table17_1.
                        if (zone.IsDomesticFunction)
                        {
                            zone.Q_W_nd[mi] = FormulasHotWater.Q_W_nd_zi_mi(Constants.Q_W_nd_spec_p_calc, zone.N_woon_zi, persons, Table17_1.t_mi(mi), Table17_1.t_an());
                        }
                        else
                        {
                            zone.Q_W_nd[mi] = FormulasHotWater.Q_W_nd_zi_mi(zone.UsageFunctions, Table17_1.t_mi(mi), Table17_1.t_an());
                        }

                        // The zone's demand joins pendingDemand first, so a climate zone with
                        // systems receives its own demand and everything carried from earlier
                        // system-less climate zones in one addition.
                        pendingDemand += zone.Q_W_nd[mi];
                        if (climate.HotWaterInput.Count > 0)
                        {
                            climate.HotWater.Q_W_nd[mi] += pendingDemand;
                            pendingDemand = 0d;
                        }
                        // The building total gets each zone's own demand wherever it was booked,
                        // so once all pending demand is placed the building array equals the sum
                        // of the climate arrays for the month.
                        Building.HotWater.Q_W_nd[mi] += zone.Q_W_nd[mi];
                    }
                }

                // Demand still pending after the last climate zone goes to the last climate zone
                // that has hot-water systems. Last throws InvalidOperationException when demand is
                // pending and no climate zone has any system.
                if (pendingDemand > 0d)
                {
                    Building.ClimateZones.Last(c => c.HotWaterInput.Count > 0).HotWater.Q_W_nd[mi] += pendingDemand;
                    pendingDemand = 0d;
                }
            }
            // Annual result is the sum of the twelve monthly building values.
            Building.HotWater.Result_Q_W_nd = Building.HotWater.Q_W_nd.Sum();
        }

        /// <summary>
        /// Sets each system's F_W_zi_si, starting from 1, with the branch chosen by the signs of
        /// BathroomLength and KitchenLength and by which areas are positive. Kitchen only scales
        /// 0.2 by the kitchen area share of A_g_si_W; bathroom only scales 0.8 by the bathroom area
        /// share. Both lengths non-negative with both areas positive gives the area-weighted mix.
        /// Any other combination, including both lengths negative, leaves 1. CalculateEmission
        /// reads this fraction, so this runs before CalculateStep1.
        /// </summary>
        public void CalculateSystemFraction()
        {
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    system.F_W_zi_si = 1d;
                    if (system.BathroomLength < 0d && system.KitchenLength >= 0d)
                    {
                        system.F_W_zi_si *= 0.2;
                        // Without a kitchen area the fraction stays at the flat 0.2; kitchen area
                        // 30 of A_g_si_W 100 gives 0.2 × 0.3 = 0.06.
                        if (system.A_g_si_kitchen > 0d)
                        {
                            system.F_W_zi_si *= system.A_g_si_kitchen / system.A_g_si_W;
                        }
                    }
                    else if (system.KitchenLength < 0d && system.BathroomLength >= 0d)
                    {
                        // Mirror of the kitchen case with 0.8; bathroom area 50 of 100 gives 0.4.
                        system.F_W_zi_si *= 0.8;
                        if (system.A_g_si_bathroom > 0d)
                        {
                            system.F_W_zi_si *= system.A_g_si_bathroom / system.A_g_si_W;
                        }
                    }
                    else if (system.KitchenLength >= 0d && system.BathroomLength >= 0d && system.A_g_si_bathroom > 0d && system.A_g_si_kitchen > 0d)
                    {
                        // Example: bathroom 60 and kitchen 40 over A_g_si_W 100 gives (48 + 8) /
                        // 100 = 0.56. If either area is zero this branch is skipped and the
                        // fraction stays 1.
                        system.F_W_zi_si *= (system.A_g_si_bathroom * 0.8 + system.A_g_si_kitchen * 0.2) / system.A_g_si_W;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the system-level steps in dependency order. Shower heat recovery fills Q_W_rcd for
        /// emission, and emission fills Q_W_em for distribution. Solar backup storage losses feed
        /// the vessel totals, vessel totals feed distribution, and distribution losses feed the
        /// recoverable losses. Reordering these calls makes a step read empty or earlier arrays.
        /// CalculateHotWaterRequirement and CalculateSystemFraction run before this.
        /// </summary>
        public void CalculateStep1()
        {
            CalculateShowerHeatRecoveryUnit();
            CalculateEmission();
            CalculateStorageLossSolar();
            CalculateStorageVessels();
            CalculateDistribution();
            CalculateRecoverableSystemLosses();
        }

        /// <summary>
        /// Rebuilds Building.HotWater.Q_W_rcd and adds one contribution per recovery unit per
        /// month. Each contribution uses the building-wide Building.HotWater.Q_W_nd and the
        /// climate's C_W_nd_sh, with the unit's efficiency weighted by its share of the system's
        /// showers. Domestic and utility systems use different formulas, both given the fixed 0.95
        /// and 0.83 and a connection factor from Table13_8 for the unit's ConnectionMethod.
        /// </summary>
        private void CalculateShowerHeatRecoveryUnit()
        {
            Building.HotWater.Q_W_rcd = new double[12];
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    int showersWithUnit = system.ShowerHeatRecoveryUnits.Sum(s => s.NumberOfShowers);
                    int totalShowers = system.NumberOfShowers;
                    // A NumberOfShowers below the count covered by units is raised to that count,
                    // so the units' shower shares sum to at most 1.
                    if (showersWithUnit > totalShowers)
                    {
                        totalShowers = showersWithUnit;
                    }

                    foreach (HotWaterShowerHeatRecoveryUnit unit in system.ShowerHeatRecoveryUnits)
                    {
                        // The larger of OrientationShowerHeatRecoveryUnit and a given eta_W_sh_rcd
                        // is used; a missing or smaller eta_W_sh_rcd leaves the orientation value.
                        double efficiency = unit.OrientationShowerHeatRecoveryUnit;
                        if (unit.eta_W_sh_rcd.HasValue && unit.eta_W_sh_rcd.Value > efficiency)
                        {
                            efficiency = unit.eta_W_sh_rcd.Value;
                        }

                        // Weights the efficiency by the unit's share of all showers: 2 of 4
                        // showers at 0.6 gives 0.3. With zero showers in total the average stays
                        // 0.
                        double weightedEfficiency = efficiency * unit.NumberOfShowers;
                        double averageEfficiency = 0d;
                        if (totalShowers > 0)
                        {
                            averageEfficiency = weightedEfficiency / totalShowers;
                        }

                        for (int mi = 0; mi < 12; mi++)
                        {
                            if (system.DomesticUse)
                            {
                                Building.HotWater.Q_W_rcd[mi] += FormulasHotWater.Q_W_rcd_d(climate.HotWater.C_W_nd_sh, Building.HotWater.Q_W_nd[mi], averageEfficiency, 0.95, 0.83, Table13_8.C_W_sh_rcd_conf(unit.ConnectionMethod));
                            }
                            else
                            {
                                Building.HotWater.Q_W_rcd[mi] += FormulasHotWater.Q_W_rcd_u(climate.HotWater.C_W_nd_sh, Building.HotWater.Q_W_nd[mi], averageEfficiency, 0.95, 0.83, Table13_8.C_W_sh_rcd_conf(unit.ConnectionMethod));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For one climate zone, estimates each solar water heater's monthly renewable contribution
        /// and pump energy. It adds them per system into Q_W_ren_prac, and building-wide into
        /// Q_W_ren_prac and W_aux_sol times N_sys. It reads system.Q_W_dis from
        /// CalculateDistribution and Q_W_bu_sto_ls from CalculateStorageLossSolar, so it runs after
        /// CalculateStep1. Its totals reach CalculateHeatGeneration through Q_W_dis_nren. A second
        /// call for the same climate zone adds the same amounts again.
        /// </summary>
        public void CalculateSolarWaterHeater(ClimateZone Climate)
        {
            foreach (HotWaterSystem system in Climate.HotWaterInput)
            {
                foreach (SolarWaterHeater heater in system.SolarWaterHeaters)
                {
                    double[] irradiation = new double[12];
                    // Irradiation stays zero in every month unless the inclination is at most 180
                    // and the orientation is not -1.
                    if (heater.Inclination <= 180 && (int)heater.Orientation != -1)
                    {
                        for (int mi = 0; mi < 12; mi++)
                        {
                            irradiation[mi] = Table17_2.Isol_mi(mi, heater.Inclination, heater.Orientation);
                        }
                    }

                    double buildingFraction = system.f_gebouw_si_W;
                    double collectorCount = 1d;
                    // Collector parameters a_1, a_2, eta_0 and K_hem given as negative are filled
                    // from Table13_14 by collector type. They are written back to the heater, so
                    // later calls and other code see the table values.
                    if (heater.a_1 < 0d)
                    {
                        heater.a_1 = Table13_14.a1(heater.TypeOfCollector);
                    }
                    if (heater.a_2 < 0d)
                    {
                        heater.a_2 = Table13_14.a2(heater.TypeOfCollector);
                    }
                    // collectorCount is fixed at 1, so loop loss, collector area and pump power
                    // are all computed for a single collector of SurfaceOfTheCollector.
                    double loopHeatLoss = FormulasHotWater.H_loop_p(5d, 0.5, heater.SurfaceOfTheCollector, collectorCount);
                    if (heater.eta_0 < 0d)
                    {
                        heater.eta_0 = Table13_14.eta_o(heater.TypeOfCollector);
                    }

                    double loopEfficiency = 0.9;
                    double coldWaterTemperature = 10d;
                    double storageTemperature = 60d;
                    // A circulation system raises the assumed storage temperature from 60 to 65;
                    // CalculateStorageLossSolar applies the same rule.
                    if (system.DistributionSystem.TypeOfCirculationSystem != TypeOfCirculationSystem.None)
                    {
                        storageTemperature = 65d;
                    }
                    double auxiliaryFraction = FormulasHotWater.f_aux(1d, heater.V_sto_bu, heater.V_sto_tot);

                    // A positive storage loss coefficient is passed through
                    // AfrondenVolgensBijlageJNaarBoven. Otherwise it is derived from the Table13_9
                    // value for the heater's EnergyLabel and total volume.
                    // CalculateStorageLossSolar derives it the same way, so both steps work with
                    // the same coefficient.
                    double storageLossCoefficient = heater.H_sto_ls_tot;
                    if (storageLossCoefficient <= 0d)
                    {
                        double connectedLoss = FormulasHotWater.S_sto_ls_conn(0d, Table13_9.S_sto_ls(heater.EnergyLabel, heater.V_sto_tot));
                        storageLossCoefficient = FormulasHotWater.H_sto_ls_tot(connectedLoss);
                    }
                    else
                    {
                        storageLossCoefficient = Regelgeving.NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(storageLossCoefficient);
                    }

                    if (heater.K_hem < 0d)
                    {
                        heater.K_hem = Table13_14.khem50(heater.TypeOfCollector);
                    }

                    // Stays 0 for a zero storage volume, which avoids dividing by zero; a
                    // collector of 4 with V_sto_tot 200 gives 0.02. It is also stored on
                    // Climate.ProductionInput, where the last heater processed in the climate zone
                    // wins.
                    double collectorAreaPerVolume = 0d;
                    if (heater.V_sto_tot > 0d)
                    {
                        collectorAreaPerVolume = heater.SurfaceOfTheCollector / heater.V_sto_tot;
                    }
                    Climate.ProductionInput.Acol_N_Vsto = collectorAreaPerVolume;
                    double pvtFactor = Table13_16.f_PVT_th(collectorAreaPerVolume, heater.PvtSystem);
                    double pumpPower = FormulasHotWater.P_sol_pmp(Table13_11.P_sol_pmp_std(), Table13_11.P_sol_pmp_area(), heater.SurfaceOfTheCollector, collectorCount);
                    // Pump running hours are 1500 by default and 2000 for systems serving heating
                    // and hot water.
                    double pumpHours = 1500d;
                    if (heater.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.HeatingAndHotWater)
                    {
                        pumpHours = 2000d;
                    }

                    for (int mi = 0; mi < 12; mi++)
                    {
                        double shading = Table17_3.F_sh_ob_mi(mi, "P", heater.Obstruction, heater.Orientation, heater.Inclination, 0d);
                        double hotWaterDemand = system.Q_W_dis[mi];
                        // Heating demand is summed over every calculation zone of the whole
                        // building, not just this climate zone. It only matters for combined
                        // systems, where f_W_use_mi turns it into useFraction. useFraction then
                        // scales the collector area, storage volume and storage loss used for hot
                        // water.
                        double heatingDemand = Building.ClimateZones.SelectMany(y => y.CalculationZones).Sum(x => x.Heating.Q_nod_out[mi])
                            + Building.ClimateZones.SelectMany(x => x.CalculationZones).Sum(y => y.Heating.Q_nod_ls[mi]);

                        double useFraction = 1d;
                        if (heater.TypeOfSolarWaterHeaterSystem == TypeOfSolarWaterHeaterSystem.HeatingAndHotWater)
                        {
                            useFraction = FormulasHotWater.f_W_use_mi(hotWaterDemand, heatingDemand);
                        }

                        double solarArea = FormulasHotWater.A_W_sol_mi(useFraction, heater.SurfaceOfTheCollector, collectorCount);
                        double loopCoefficient = FormulasHotWater.H_W_loop(heater.a_1, heater.a_2, loopHeatLoss, solarArea);
                        double outdoorTemperature = Table17_1.Theta_e_avg_mi(mi);
                        double referenceTemperature = FormulasHotWater.theta_W_ref_mi(40d, 10d, outdoorTemperature);
                        // Indoor temperature comes from the climate zone's first calculation zone,
                        // so the climate zone needs at least one.
                        double indoorTemperature = Climate.CalculationZones[0].Heating.Theta_int_set[mi];
                        double storageLoss = FormulasHotWater.H_H_sto_ls(useFraction, storageLossCoefficient);
                        double storageVolume = FormulasHotWater.V_W_sto_tot(useFraction, heater.V_sto_tot);
                        double solarVolume = FormulasHotWater.V_W_sto_sol(storageVolume, auxiliaryFraction, heater.TypeOfSolarWaterHeater);
                        double storageFactor = FormulasHotWater.f_W_sto_mi(solarArea, solarVolume);
                        double backupLossWater = system.Q_W_bu_sto_ls[mi];
                        double waterLoad = FormulasHotWater.Q_W_sol_ls_us_mi(hotWaterDemand, buildingFraction, backupLossWater);
                        // x and y are the two monthly inputs to the Table13_15 water-storage
                        // correlation. They are built from collector area, loop loss,
                        // temperatures, storage factor, irradiation, shading and the month's
                        // hours, both with waterLoad.
                        double x = FormulasHotWater.X_W_mi(solarArea, loopCoefficient, loopEfficiency, referenceTemperature, outdoorTemperature, storageFactor, Table17_1.t_mi(mi), waterLoad);
                        double y = FormulasHotWater.Y_W_mi(solarArea, heater.K_hem, heater.eta_0, loopEfficiency, irradiation[mi], shading, Table17_1.t_mi(mi), waterLoad);

                        double renewable = 0d;
                        double solarContribution = FormulasHotWater.Q_W_sol_tmp_mi(1.08, Table13_15.waterStorage('a'), x, Table13_15.waterStorage('b'), Table13_15.waterStorage('c'), Table13_15.waterStorage('d'), y, Table13_15.waterStorage('e'), Table13_15.waterStorage('f'), waterLoad);
                        // A non-positive correlation result gives no renewable energy for the
                        // month. Otherwise the solar storage loss is combined with the
                        // contribution through Q_W_sol_out_mi before conversion to renewable
                        // energy.
                        if (solarContribution > 0d)
                        {
                            double contributionFraction = FormulasHotWater.f_W_tmp_mi(solarContribution, waterLoad);
                            double solarStorageLoss = FormulasHotWater.Q_W_sol_sto_ls_mi(storageLoss, solarVolume, storageVolume, coldWaterTemperature, storageTemperature, contributionFraction, indoorTemperature, Table17_1.t_mi(mi));
                            renewable = FormulasHotWater.Q_W_ren_si_mi(FormulasHotWater.Q_W_sol_out_mi(solarContribution, solarStorageLoss));
                        }

                        // heater.Q_W_ren is overwritten per month, while system.Q_W_ren_prac and
                        // the building totals accumulate, so several heaters on one system add up.
                        heater.Q_W_ren[mi] = renewable;
                        system.Q_W_ren_prac_si_soli[mi] = FormulasHotWater.Q_W_ren_prac_si_soli_mi(buildingFraction, 0.95, renewable, pvtFactor);
                        system.Q_W_ren_prac[mi] += system.Q_W_ren_prac_si_soli[mi];
                        Building.HotWater.Q_W_ren_prac[mi] += system.N_sys * system.Q_W_ren_prac_si_soli[mi];

                        double monthlyPumpPower = FormulasHotWater.P_W_sol_pmp(useFraction, pumpPower);
                        // Auxiliary hours take the whole year's irradiation as well as this
                        // month's value, which is why irradiation is filled for all twelve months
                        // before this loop.
                        double auxiliaryHours = FormulasHotWater.t_W_aux_mi(irradiation, irradiation[mi], pumpHours);
                        heater.W_W_sol_aux[mi] = FormulasHotWater.W_W_aux_sol_mi_1(monthlyPumpPower, auxiliaryHours);
                        double otherAuxiliary = 0d;
                        double totalAuxiliary = FormulasHotWater.W_W_aux_soli_tot_si_mi(buildingFraction, heater.W_W_sol_aux[mi], otherAuxiliary);
                        Building.HotWater.W_aux_sol[mi] += system.N_sys * totalAuxiliary;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the generator part of auxiliary energy, then sets Building.HotWater.W_aux per
        /// month from W_aux_ngen (distribution), W_aux_sto, W_aux_gen and W_aux_sol (solar). W_aux
        /// is overwritten, while W_aux_gen is only added to, so every call adds to the generator
        /// sum.
        /// </summary>
        public void CalculateAuxilaryEnergyUse()
        {
            CalculateAuxilaryEnergyUseGeneration();
            for (int mi = 0; mi < 12; mi++)
            {
                Building.HotWater.W_aux[mi] = FormulasHotWater.W_W_aux_mi(Building.HotWater.W_aux_ngen[mi], Building.HotWater.W_aux_sto[mi], Building.HotWater.W_aux_gen[mi], Building.HotWater.W_aux_sol[mi]);
            }
        }

        /// <summary>
        /// For each non-booster generator with CalculateAuxilaryEnergy set, adds monthly auxiliary
        /// energy to Building.HotWater.W_aux_gen times N_sys. The power terms are a standby 10 and
        /// a fuel term: 1 for gas or oil, 10 for automatically operated biomass, 0 otherwise. A
        /// heat-pump term of 10 applies to the listed heat-pump types when the device is not a
        /// combi and has no given efficiency. Each month also takes the system's Q_W_dis_nren and
        /// the generator's F_gen, arrays that CalculateHeatGeneration and CalculateBoosterHeatPump
        /// write.
        /// </summary>
        private void CalculateAuxilaryEnergyUseGeneration()
        {
            foreach (HotWaterSystem system in Building.ClimateZones.SelectMany(x => x.HotWaterInput))
            {
                foreach (HotWaterGeneration generator in system.GenerationSystems)
                {
                    if (generator.CalculateAuxilaryEnergy && generator.TypeOfInstallation != TypeOfInstallation.BoosterHeatPump)
                    {
                        double standbyPower = 10d;
                        double fuelAuxiliaryPower = 0d;
                        // Manual operation matters only for biomass; gas and oil get 1 regardless
                        // of it.
                        if (generator.Fuel == EnergyCarrierEnum.NaturalGas || generator.Fuel == EnergyCarrierEnum.Oil)
                        {
                            fuelAuxiliaryPower = 1d;
                        }
                        else if (!generator.ManuallyOperated)
                        {
                            if (generator.Fuel == EnergyCarrierEnum.BiomassSolid || generator.Fuel == EnergyCarrierEnum.BiomassLiquid || generator.Fuel == EnergyCarrierEnum.BiomassGaseous)
                            {
                                fuelAuxiliaryPower = 10d;
                            }
                        }

                        double otherAuxiliaryPower = 0d;
                        double heatPumpAuxiliaryPower = 0d;
                        if (!generator.IsCombiDevice && generator.Efficiency <= 0d)
                        {
                            if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpGround
                                || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump
                                || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPumpCombi
                                || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOutdoorAir
                                || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOther)
                            {
                                heatPumpAuxiliaryPower = 10d;
                            }
                        }

                        for (int mi = 0; mi < 12; mi++)
                        {
                            double hours = Table17_1.t_mi(mi);
                            double demand = system.Q_W_dis_nren[mi];
                            double generatorFraction = generator.F_gen[mi];
                            double auxiliary = FormulasHotWater.W_W_aux_gen_gi_mi(standbyPower, hours, system.f_gebouw_si_W, fuelAuxiliaryPower, heatPumpAuxiliaryPower, otherAuxiliaryPower, demand, generatorFraction);
                            Building.HotWater.W_aux_gen[mi] += system.N_sys * auxiliary;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the building emission array and, per system, monthly Q_W_em from F_W_zi_si, the
        /// climate demand, eta_W_em and the building's Q_W_rcd. Result_Q_W_em_ls is the annual
        /// emission input minus Result_Q_W_nd, so the demand step must run first.
        /// </summary>
        private void CalculateEmission()
        {
            Building.HotWater.Q_W_em = new double[12];
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    // Assigns the climate's array by reference, so the system and the climate zone
                    // share the same twelve values; writing one writes the other.
                    system.Q_W_nd = climate.HotWater.Q_W_nd;
                    // Domestic systems derive eta_W_em from KitchenDiameter, KitchenLength and
                    // BathroomLength with weights 0.8 and 0.2. Other systems look it up in
                    // Table13_3 by PipeLength.
                    if (system.DomesticUse)
                    {
                        system.eta_W_em = FormulasHotWater.eta_W_em(system.KitchenDiameter, system.KitchenLength, system.BathroomLength, 0.8, 0.2);
                    }
                    else
                    {
                        system.eta_W_em = Table13_3.eta_W_em(system.PipeLength);
                    }

                    double systemFraction = system.F_W_zi_si;
                    for (int mi = 0; mi < 12; mi++)
                    {
                        system.Q_W_em[mi] = FormulasHotWater.Q_W_em_si_mi(systemFraction, system.Q_W_nd[mi], system.eta_W_em, Building.HotWater.Q_W_rcd[mi]);
                        // The building sum counts each system N_sys times.
                        Building.HotWater.Q_W_em[mi] += system.N_sys * system.Q_W_em[mi];
                    }
                }
            }
            Building.HotWater.Result_Q_W_em_in = Building.HotWater.Q_W_em.Sum();
            Building.HotWater.Result_Q_W_em_ls = Building.HotWater.Result_Q_W_em_in - Building.HotWater.Result_Q_W_nd;
        }

        /// <summary>
        /// Rebuilds per-system Q_W_bu_sto_ls and Q_H_bu_sto_ls. It adds one monthly loss per solar
        /// water heater from its storage loss coefficient, total and solar volumes, storage
        /// temperature, and the first calculation zone's indoor set-point. CalculateStorageVessels
        /// adds Q_W_bu_sto_ls into the storage total and CalculateSolarWaterHeater reads it, so
        /// this step comes before both.
        /// </summary>
        private void CalculateStorageLossSolar()
        {
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    system.Q_H_bu_sto_ls = new double[12];
                    system.Q_W_bu_sto_ls = new double[12];
                    double storageTemperature = 60d;
                    if (system.DistributionSystem.TypeOfCirculationSystem != TypeOfCirculationSystem.None)
                    {
                        storageTemperature = 65d;
                    }

                    foreach (SolarWaterHeater heater in system.SolarWaterHeaters)
                    {
                        double storageLossCoefficient = heater.H_sto_ls_tot;
                        if (storageLossCoefficient <= 0d)
                        {
                            double connectedLoss = FormulasHotWater.S_sto_ls_conn(0d, Table13_9.S_sto_ls(heater.EnergyLabel, heater.V_sto_tot));
                            storageLossCoefficient = FormulasHotWater.H_sto_ls_tot(connectedLoss);
                        }
                        else
                        {
                            storageLossCoefficient = Regelgeving.NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(storageLossCoefficient);
                        }

                        double auxiliaryFraction = FormulasHotWater.f_aux(1d, heater.V_sto_bu, heater.V_sto_tot);
                        double solarVolume = FormulasHotWater.V_W_sto_sol(heater.V_sto_tot, auxiliaryFraction, heater.TypeOfSolarWaterHeater);
                        double waterTemperature = storageTemperature;
                        double heatingTemperature = climate.HeatingInput.Emission.DesignSupplyTemperature;

                        for (int mi = 0; mi < 12; mi++)
                        {
                            double waterFraction = 1d;
                            double heatingFraction = 0d;
                            double indoorTemperature = climate.CalculationZones[0].Heating.Theta_int_set[mi];
                            double waterStorageLoss = FormulasHotWater.H_H_sto_ls(waterFraction, storageLossCoefficient);
                            double waterVolume = FormulasHotWater.V_W_sto_tot(waterFraction, heater.V_sto_tot);
                            if (heatingFraction > 0d)
                            {
                                double heatingStorageLoss = FormulasHotWater.H_H_sto_ls(heatingFraction, storageLossCoefficient);
                                double heatingVolume = FormulasHotWater.V_H_sto_tot(heatingFraction, heater.V_sto_tot);
                                double heatingSolarVolume = FormulasHotWater.V_H_sto_sol(heatingVolume, auxiliaryFraction, heater.TypeOfSolarWaterHeater);
                                system.Q_H_bu_sto_ls[mi] += FormulasHotWater.Q_H_bu_sto_ls_mi(heatingStorageLoss, heatingVolume, heatingSolarVolume, heatingTemperature, indoorTemperature, Table17_1.t_mi(mi));
                            }
                            system.Q_W_bu_sto_ls[mi] += FormulasHotWater.Q_W_bu_sto_ls_mi(waterStorageLoss, waterVolume, solarVolume, waterTemperature, indoorTemperature, Table17_1.t_mi(mi));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Q_W_sto_ls and Q_W_sto_ls_tot per system and adds each vessel's monthly loss
        /// times NumberOfDevices. It then adds the backup storage loss from
        /// CalculateStorageLossSolar into the total. A positive SpecificVesselLosses drives the
        /// loss. Otherwise the Table13_9 value for the label and HoldingCapacity is used with a
        /// connection factor.
        /// </summary>
        private void CalculateStorageVessels()
        {
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    system.Q_W_sto_ls_tot = new double[12];
                    system.Q_W_sto_ls = new double[12];
                    foreach (HotWaterStorage storage in system.StorageSystems)
                    {
                        EnergyLabel label = storage.EnergyLabel;
                        // Unknown labels default to G for vessels made before the cut-off year and
                        // to C for later ones.
                        if (label == EnergyLabel.Unknown)
                        {
                            label = storage.ManufacturingYear < 2018 ? EnergyLabel.G : EnergyLabel.C;
                        }

                        double connectionFactor = 1d;
                        // Label C value for this capacity; it becomes the connection loss for
                        // every label other than A+, A and B unless a specific loss is given.
                        double referenceLoss = Table13_9.S_sto_ls(EnergyLabel.C, storage.HoldingCapacity);
                        double labelLoss = Table13_9.S_sto_ls(label, storage.HoldingCapacity);
                        double specificLoss = storage.SpecificVesselLosses;
                        double connectedLoss = FormulasHotWater.S_sto_ls_conn(specificLoss, labelLoss);
                        if (label != EnergyLabel.APlus && label != EnergyLabel.A && label != EnergyLabel.B)
                        {
                            connectedLoss = referenceLoss;
                        }

                        // A positive specific loss is passed through
                        // AfrondenVolgensBijlageJNaarBoven and recomputes connectedLoss,
                        // overriding the label C substitution, and the connection factor stays 1.
                        // Without a specific loss the factor comes from LossesDueToConnections.
                        if (specificLoss > 0d)
                        {
                            specificLoss = Regelgeving.NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(specificLoss);
                            connectedLoss = FormulasHotWater.S_sto_ls_conn(specificLoss, labelLoss);
                        }
                        else
                        {
                            connectionFactor = Determine_f_sto_dis_ls(storage.LossesDueToConnections);
                        }

                        double setpointTemperature = FormulasHotWater.theta_sto_set(system, storage.HotOrBoilingWaterTapPresent);
                        // Ambient is 13 for vessels outside the heated space; heated vessels take
                        // the first calculation zone's monthly set-point.
                        double ambientTemperature = 13d;
                        for (int mi = 0; mi < 12; mi++)
                        {
                            if (storage.EnvironmentOfStorage == Environment.Heated)
                            {
                                ambientTemperature = climate.CalculationZones[0].Heating.Theta_int_set[mi];
                            }

                            double loss;
                            // Two overloads of Q_W_sto_ls_si_mi; the set-point and ambient
                            // temperatures are passed only in the specific-loss case.
                            if (specificLoss > 0d)
                            {
                                loss = FormulasHotWater.Q_W_sto_ls_si_mi(system.f_gebouw_si_W, 1d, Table17_1.t_mi(mi), specificLoss, setpointTemperature, ambientTemperature, connectionFactor, connectedLoss);
                            }
                            else
                            {
                                loss = FormulasHotWater.Q_W_sto_ls_si_mi(system.f_gebouw_si_W, 1d, Table17_1.t_mi(mi), labelLoss, connectionFactor, connectedLoss);
                            }
                            system.Q_W_sto_ls[mi] += loss * storage.NumberOfDevices;
                        }
                    }

                    // Q_W_sto_ls_tot was reset above, so this sets it to vessel losses plus solar
                    // backup storage losses; CalculateDistribution reads this total.
                    for (int mi = 0; mi < 12; mi++)
                    {
                        system.Q_W_sto_ls_tot[mi] += system.Q_W_sto_ls[mi] + system.Q_W_bu_sto_ls[mi];
                    }
                }
            }
        }

        /// <summary>
        /// Factor5_0 and any value not listed give 5.
        /// </summary>
        private double Determine_f_sto_dis_ls(LossesDueToConnections Losses)
        {
            switch (Losses)
            {
                case LossesDueToConnections.Factor1_0:
                    return 1d;
                case LossesDueToConnections.Factor1_5:
                    return 1.5;
                case LossesDueToConnections.Factor2_0:
                    return 2d;
                case LossesDueToConnections.Factor3_0:
                    return 3d;
                case LossesDueToConnections.Factor4_0:
                    return 4d;
                case LossesDueToConnections.Factor5_0:
                default:
                    return 5d;
            }
        }

        /// <summary>
        /// Spreads each system's recoverable losses over calculation zones as Q_W_ls_rbl and sums
        /// them for the building times N_sys. These losses are distribution, pump auxiliary and,
        /// for small systems, storage. It reads arrays from CalculateDistribution and
        /// CalculateStorageVessels, so it runs last in CalculateStep1.
        /// </summary>
        private void CalculateRecoverableSystemLosses()
        {
            Building.HotWater.Q_W_ls_rbl = new double[12];
            double[] unassigned = new double[12];
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (CalculationZone zone in climate.CalculationZones)
                {
                    zone.Q_W_ls_rbl = new double[12];
                }

                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    // The recoverable share of distribution losses depends only on
                    // LengthOfPipesInUnheatedRooms.
                    double recoverableFraction = FormulasHotWater.f_W_dis_rbl(system.DistributionSystem.LengthOfPipesInUnheatedRooms);
                    for (int mi = 0; mi < 12; mi++)
                    {
                        system.Q_W_dis_rbl[mi] = FormulasHotWater.Q_W_dis_rbl_mi(recoverableFraction, system.Q_W_dis_ls[mi], 1d, system.Q_W_dis_conv_ls[mi]);
                        double distributionRecoverable = FormulasHotWater.Q_W_dis_ls_rbl_zi_mi(system.Q_W_dis_rbl[mi], system.Q_W_dis_aux_rbl[mi], system.A_g_si_W, system.A_g_si_W);
                        double storageRecoverable = 0d;
                        double generationRecoverable = 0d;
                        double solarRecoverable = 0d;
                        double otherRecoverable = 0d;
                        // Storage losses count as recoverable only for systems with A_g_si_W of at
                        // most 500; generation, solar and other recoverable parts are 0 here.
                        if (system.A_g_si_W <= 500d)
                        {
                            storageRecoverable = system.Q_W_sto_ls[mi];
                        }
                        system.Q_W_ls_rbl[mi] = FormulasHotWater.Q_W_ls_rbl_si_zi_mi(distributionRecoverable, storageRecoverable, generationRecoverable, solarRecoverable, otherRecoverable);
                        Building.HotWater.Q_W_ls_rbl[mi] += system.N_sys * system.Q_W_ls_rbl[mi];

                        // Each zone of this climate gets zone.A_g / Building.A_g, a share of the
                        // whole building. Example: with one system of value 100, zones totalling
                        // 300 of a 500 building receive 60 together.
                        foreach (CalculationZone zone in climate.CalculationZones)
                        {
                            zone.Q_W_ls_rbl[mi] += system.Q_W_ls_rbl[mi] * (zone.A_g / Building.A_g);
                        }

                        // The part not placed on this climate's zones is kept per month, 40 in
                        // that example. The zone sum includes shares from earlier systems in the
                        // same climate, and a later positive remainder replaces an earlier one.
                        double remainder = system.Q_W_ls_rbl[mi] - climate.CalculationZones.Sum(z => z.Q_W_ls_rbl[mi]);
                        if (remainder > 0d)
                        {
                            unassigned[mi] = remainder;
                        }
                    }
                }
            }

            // Unplaced remainders go to zones whose Q_W_ls_rbl still sums to zero, split by area
            // within each climate zone. Every climate zone with such zones receives the full
            // remainder.
            if (unassigned.Sum() > 0d)
            {
                foreach (ClimateZone climate in Building.ClimateZones)
                {
                    List<CalculationZone> zonesWithoutLosses = climate.CalculationZones.Where(z => z.Q_W_ls_rbl.Sum() <= 0d).ToList();
                    double area = zonesWithoutLosses.Sum(z => z.A_g);
                    foreach (CalculationZone zone in zonesWithoutLosses)
                    {
                        for (int mi = 0; mi < 12; mi++)
                        {
                            zone.Q_W_ls_rbl[mi] = unassigned[mi] * (zone.A_g / area);
                        }
                    }
                }
            }
            Building.HotWater.Result_Q_W_ls_rbl = Building.HotWater.Q_W_ls_rbl.Sum();
        }

        /// <summary>
        /// Rebuilds Building.HotWater.Q_W_dis and W_aux_ngen. Circulation systems get pipe losses
        /// Q_W_dis_ls, pump auxiliary energy and monthly eta_W_dis; other systems keep eta_W_dis at
        /// 1 and no pump energy. Delivery-set losses and power follow. Q_W_dis then combines
        /// emission, eta_W_dis, storage total and delivery-set losses. It needs Q_W_em from
        /// CalculateEmission and Q_W_sto_ls_tot from CalculateStorageVessels.
        /// </summary>
        private void CalculateDistribution()
        {
            Building.HotWater.Q_W_dis = new double[12];
            Building.HotWater.W_aux_ngen = new double[12];
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    system.eta_W_dis = new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };
                    double[] pumpAuxiliary = new double[12];
                    if (system.DistributionSystem.TypeOfCirculationSystem != TypeOfCirculationSystem.None)
                    {
                        double circulationLength = system.DistributionSystem.LengthOfCirculationSystem;
                        double maximumLength = system.DistributionSystem.MaximumLengthOfCirculationSystem;
                        // If either length is not positive, both are derived from floor area. For
                        // buildings above 1000 the sport area of this climate's zones is
                        // subtracted first. NumberOfFloors fills two arguments of L_max_si.
                        if (circulationLength <= 0d || maximumLength <= 0d)
                        {
                            double area = Building.A_g;
                            if (Building.A_g > 1000d)
                            {
                                double sportArea = climate.CalculationZones.Sum(c => c.A_g_sport);
                                area = Building.A_g - sportArea;
                            }
                            circulationLength = FormulasHotWater.L_si(area);
                            maximumLength = FormulasHotWater.L_max_si(Building.NumberOfFloors, area, Building.NumberOfFloors);
                        }

                        double psi = DetermineDistributionPsi(system.DistributionSystem);
                        double meanTemperature = FormulasHotWater.theta_W_mean(system.DistributionSystem.TypeOfCirculationSystem);
                        double valveFactor = FormulasHotWater.c_ls_kb(system.DistributionSystem.InsulatedValvesBrackets);
                        // The unheated share is 0.15 when the unheated pipe length is negative.
                        // Between 0 and circulationLength it is the ratio: 10 of 40 gives 0.25, so
                        // 30 heated and 10 unheated. It is 0 when the length is zero or longer
                        // than the circulation.
                        double unheatedFraction = 0d;
                        if (system.DistributionSystem.LengthOfPipesInUnheatedRooms < 0d)
                        {
                            unheatedFraction = 0.15;
                        }
                        else if (system.DistributionSystem.LengthOfPipesInUnheatedRooms > 0d && system.DistributionSystem.LengthOfPipesInUnheatedRooms <= circulationLength)
                        {
                            unheatedFraction = system.DistributionSystem.LengthOfPipesInUnheatedRooms / circulationLength;
                        }

                        double heatedLength = circulationLength * (1d - unheatedFraction);
                        // Each part is lengthened by an equivalent length for valves and brackets,
                        // from valveFactor and psi.
                        double heatedEquivalent = FormulasHotWater.L_equi_j(valveFactor, psi, heatedLength);
                        heatedLength += heatedEquivalent;
                        double unheatedLength = circulationLength * unheatedFraction;
                        double unheatedEquivalent = FormulasHotWater.L_equi_j(valveFactor, psi, unheatedLength);
                        unheatedLength += unheatedEquivalent;

                        List<double> unheatedTemperatures = new List<double>();
                        List<double> heatedLengths = new List<double>();
                        List<double> unheatedLengths = new List<double>();
                        // One entry per calculation zone of the whole building, each with the full
                        // heated and unheated lengths (zoneFraction is 1) and an unheated
                        // temperature of 13.
                        foreach (CalculationZone zone in Building.ClimateZones.SelectMany(x => x.CalculationZones))
                        {
                            double zoneFraction = 1d;
                            unheatedTemperatures.Add(13d);
                            heatedLengths.Add(heatedLength * zoneFraction);
                            unheatedLengths.Add(unheatedLength * zoneFraction);
                        }

                        for (int mi = 0; mi < 12; mi++)
                        {
                            List<double> heatedTemperatures = new List<double>();
                            heatedTemperatures.Add(climate.CalculationZones[0].Heating.Theta_int_set[mi]);
                            // Circulation hours depend on the circulation type and month; heated
                            // and unheated losses are computed separately and summed.
                            double circulationHours = FormulasHotWater.t_W_circ_mi(system.DistributionSystem.TypeOfCirculationSystem, mi, Table17_1.t_mi(mi));
                            double heatedLoss = FormulasHotWater.Q_W_dis_ls_si_mi(system.f_gebouw_si_W, circulationHours, psi, meanTemperature, heatedTemperatures, heatedLengths);
                            double unheatedLoss = FormulasHotWater.Q_W_dis_ls_si_mi(system.f_gebouw_si_W, circulationHours, psi, meanTemperature, unheatedTemperatures, unheatedLengths);
                            system.Q_W_dis_ls[mi] = heatedLoss + unheatedLoss;
                        }

                        // Pump sizing uses the maximum circulation length and the peak monthly
                        // emission and distribution loss of the year, so the monthly losses must
                        // be filled before this.
                        double pressureDrop = FormulasHotWater.delta_rho_w_dis_si(0.4, 0.1, maximumLength, 80d);
                        double flow = FormulasHotWater.V_W_dis_si(system.Q_W_em.Max(), system.Q_W_dis_ls.Max(), 4.2, 50d, 1000d, system.f_gebouw_si_W);
                        double hydraulicPower = FormulasHotWater.P_W_hydr_dis_si(pressureDrop, flow);
                        double correctionFactor = FormulasHotWater.f_W_corr_si(1.15, 1d);
                        double cp1 = Table13_6.CP1(system.DistributionSystem.PumpControl);
                        double cp2 = Table13_6.CP2(system.DistributionSystem.PumpControl);
                        double pumpFactor = FormulasHotWater.f_W_e_si(system.DistributionSystem.PumpPower, hydraulicPower);
                        double eei = system.DistributionSystem.PumpEEI;
                        // Without a given PumpEEI, one is estimated from the hydraulic power.
                        if (eei <= 0d)
                        {
                            eei = FormulasHotWater.EEI(hydraulicPower);
                        }
                        double pumpEfficiency = FormulasHotWater.epsilon_W_dis_si(pumpFactor, cp1, cp2, 1d, eei);

                        for (int mi = 0; mi < 12; mi++)
                        {
                            double circulationHours = FormulasHotWater.t_W_circ_mi(system.DistributionSystem.TypeOfCirculationSystem, mi, Table17_1.t_mi(mi));
                            double hydraulicEnergy = FormulasHotWater.W_W_dis_hydr_si_mi(hydraulicPower, 1d, circulationHours, correctionFactor);
                            pumpAuxiliary[mi] = FormulasHotWater.W_W_dis_aux_p_si_mi(hydraulicEnergy, pumpEfficiency, system.f_gebouw_si_W);
                            // 0.2 of the pump's auxiliary energy is booked as recovered and 0.2 as
                            // recoverable; only the recovered part enters eta_W_dis.
                            system.Q_W_dis_aux_rvd[mi] = FormulasHotWater.Q_W_dis_aux_rvd_mi(0.2, pumpAuxiliary[mi]);
                            system.Q_W_dis_aux_rbl[mi] = FormulasHotWater.Q_W_dis_aux_rbl_mi(0.2, pumpAuxiliary[mi]);
                            system.eta_W_dis[mi] = FormulasHotWater.eta_W_dis_si_mi(system.Q_W_em[mi], system.Q_W_dis_ls[mi], system.Q_W_dis_aux_rvd[mi]);
                        }
                    }

                    // Delivery sets add convection losses and a power of 10 per set per month.
                    // Domestic systems use the set count with 30. Others use 0.75 with emission,
                    // eta_W_dis and Q_W_sto_ls_tot. With no sets the delivery-set auxiliary energy
                    // is 0.
                    int deliverySets = system.DistributionSystem.NumberOfDeliverySetsPerUnit;
                    for (int mi = 0; mi < 12; mi++)
                    {
                        double deliverySetAuxiliary = 0d;
                        if (deliverySets > 0)
                        {
                            if (system.DomesticUse)
                            {
                                system.Q_W_dis_conv_ls[mi] = FormulasHotWater.Q_W_dis_conv_ls_si_mi(deliverySets, 30d, Table17_1.t_mi(mi));
                            }
                            else
                            {
                                system.Q_W_dis_conv_ls[mi] = FormulasHotWater.Q_W_dis_conv_ls_si_mi(0.75, system.Q_W_em[mi], system.eta_W_dis[mi], system.Q_W_sto_ls_tot[mi]);
                            }
                            double deliverySetPower = 10d;
                            deliverySetAuxiliary = deliverySets * FormulasHotWater.W_W_conv_aux_mi(deliverySetPower, Table17_1.t_mi(mi));
                        }
                        Building.HotWater.W_aux_ngen[mi] += FormulasHotWater.W_W_aux_ngen_mi(pumpAuxiliary[mi], deliverySetAuxiliary);
                        system.Q_W_dis[mi] = FormulasHotWater.Q_W_dis_si_mi(system.Q_W_em[mi], system.eta_W_dis[mi], system.Q_W_sto_ls_tot[mi], system.Q_W_dis_conv_ls[mi]);
                        // The building total counts each system N_sys times; Result_Q_W_dis_in is
                        // its annual sum.
                        Building.HotWater.Q_W_dis[mi] += system.N_sys * system.Q_W_dis[mi];
                    }
                }
            }
            Building.HotWater.Result_Q_W_dis_in = Building.HotWater.Q_W_dis.Sum();
        }

        /// <summary>
        /// Picks psi in order of preference: a positive SpecificHeatLossOfPipes first. Otherwise,
        /// with a positive insulation lambda, psi_em applies when depth in construction and
        /// construction lambda are both positive, and psi with a fixed 8 applies if not. Failing
        /// both, Table13_4 gives psi by circulation type, pipe diameter and insulation thickness.
        /// </summary>
        private static double DetermineDistributionPsi(HotWaterDistribution Distribution)
        {
            double psi = Distribution.SpecificHeatLossOfPipes;
            if (psi <= 0d)
            {
                if (Distribution.PipeInsulationLambda > 0d)
                {
                    double insulationLambda = Distribution.PipeInsulationLambda;
                    double outerDiameter = Distribution.PipeOuterDiameter;
                    double innerDiameter = Distribution.PipeInnerDiameter;
                    if (Distribution.PipeDepthInConstruction > 0d && Distribution.PipeConstructionLambda > 0d)
                    {
                        double constructionLambda = Distribution.PipeConstructionLambda;
                        double depth = Distribution.PipeDepthInConstruction;
                        psi = FormulasHotWater.psi_em(insulationLambda, outerDiameter, innerDiameter, constructionLambda, depth);
                    }
                    else
                    {
                        psi = FormulasHotWater.psi(insulationLambda, outerDiameter, innerDiameter, 8d);
                    }
                }
                else
                {
                    psi = Table13_4.psi_j(Distribution.TypeOfCirculationSystem, Distribution.PipeDiameter, Distribution.PipeInsulationThickness);
                }
            }
            return psi;
        }

        /// <summary>
        /// Handles only generators of type BoosterHeatPump, which CalculateHeatGeneration leaves
        /// out. Each takes the system's whole monthly Q_W_dis as output with F_gen 1. It adds its
        /// energy input to E_W_gen_in_prac_BWP and its auxiliary energy to W_aux_gen. Default
        /// efficiency and COP come from interpolation on BoosterHeatPumpTemperatureLevel between 24
        /// and 40.
        /// </summary>
        public void CalculateBoosterHeatPump()
        {
            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    foreach (HotWaterGeneration generator in system.GenerationSystems)
                    {
                        if (generator.TypeOfInstallation != TypeOfInstallation.BoosterHeatPump)
                        {
                            continue;
                        }

                        // Per device: 3000 over 2 devices gives 1500, the value used for the CW4
                        // correction from Table13_27.
                        double annualOutput = system.Q_W_dis.Sum();
                        if (generator.NumberOfDevices > 1)
                        {
                            annualOutput /= generator.NumberOfDevices;
                        }
                        double cwCorrection = Table13_27.CW_gen(CwClass.CW4, annualOutput);
                        generator.EfficiencyCorrection = cwCorrection;
                        generator.f_prac = 1d;

                        double temperatureLevel = generator.BoosterHeatPumpTemperatureLevel;
                        double lowTemperature = 24d;
                        double highTemperature = 40d;
                        double efficiency = generator.Efficiency;
                        // Without a given efficiency, InterpoleerLineair goes from 1.15 at 24 to
                        // 1.05 at 40, and the result is scaled by the CW correction.
                        if (efficiency <= 0d)
                        {
                            double efficiencyLow = 1.15;
                            double efficiencyHigh = 1.05;
                            double interpolated = Formules.InterpoleerLineair(temperatureLevel, lowTemperature, highTemperature, efficiencyLow, efficiencyHigh);
                            efficiency = interpolated * cwCorrection;
                        }

                        double cop = generator.COPHeatPump;
                        // A default COP (3 at 24, 4 at 40) is written back to COPHeatPump and
                        // scaled by the correction. A given COP is used as is, with f_prac 0.95.
                        // Because the default is stored, a later call takes the given-COP path.
                        if (generator.COPHeatPump <= 0d)
                        {
                            double copLow = 3d;
                            double copHigh = 4d;
                            generator.COPHeatPump = Formules.InterpoleerLineair(temperatureLevel, lowTemperature, highTemperature, copLow, copHigh);
                            cop = generator.COPHeatPump * generator.EfficiencyCorrection;
                        }
                        else
                        {
                            generator.f_prac = 0.95;
                        }

                        if (!Building.HotWater.E_ci.ContainsKey(generator.Fuel))
                        {
                            Building.HotWater.E_ci.Add(generator.Fuel, new double[12]);
                        }

                        for (int mi = 0; mi < 12; mi++)
                        {
                            generator.Q_W_gen_out[mi] = system.Q_W_dis[mi];
                            generator.F_gen[mi] = 1d;
                            system.eta_W_gen[mi] = FormulasHotWater.eta_W_gen_prac_si_gi_mi(generator.f_prac, efficiency);

                            // With a positive P_ls, input follows the heat pump's heat and loss.
                            // For water or ground sources, cooling delivered to the climate's
                            // zones counts as a source. Input is booked only when that source is
                            // smaller than heat plus loss.
                            if (generator.P_ls > 0d)
                            {
                                double heatPumpCop = generator.COPHeatPump;
                                double standbyEnergy = FormulasHotWater.E_ls_mi(generator.P_ls, Table17_1.t_mi(mi));
                                double heatPumpHeat = FormulasHotWater.Q_W_hp_mi(system.Q_W_dis[mi], heatPumpCop);
                                double heatPumpLoss = FormulasHotWater.Q_W_hp_ls_mi(generator.Q_W_gen_out[mi], heatPumpCop, standbyEnergy);
                                double sourceFactor = 0d;
                                double coolingFromSource = 0d;
                                if (generator.HeatSource == HeatSourceType.Water || generator.HeatSource == HeatSourceType.Ground)
                                {
                                    sourceFactor = 1d;
                                    double coolingNeed = climate.CalculationZones.Sum(z => z.Cooling.Q_nd[mi]);
                                    double emissionLoss = climate.CalculationZones.Sum(z => z.Cooling.Q_em_ls[mi]);
                                    double ahuRequirement = climate.CalculationZones.Sum(z => z.Ventilation.Cooling.Q_AHU_in_req[mi]);
                                    double distributionLoss = climate.CalculationZones.Sum(z => z.Cooling.Q_dis_ls[mi]);
                                    double auxiliaryRecovered = climate.CalculationZones.Sum(z => z.Cooling.Q_dis_aux_rvd[mi]);
                                    double dehumidification = climate.CalculationZones.Sum(z => z.Humidification.Q_C_dhum_zi_mi[mi]);
                                    double coolingDelivered = 0d;
                                    foreach (CalculationZone zone in climate.CalculationZones)
                                    {
                                        double zoneCoolingNeed = zone.Cooling.Q_nd[mi];
                                        double zoneEmissionLoss = zone.Cooling.Q_em_ls[mi];
                                        double zoneAhuRequirement = zone.Ventilation.Cooling.Q_AHU_in_req[mi];
                                        double zoneDistributionLoss = zone.Cooling.Q_dis_ls[mi];
                                        double zoneAuxiliaryRecovered = zone.Cooling.Q_dis_aux_rvd[mi];
                                        double zoneDehumidification = zone.Humidification.Q_C_dhum_zi_mi[mi];
                                        // available and required are climate-wide and the same for
                                        // every zone. Each zone adds either the f_gebouw share of
                                        // available heat, when it does not exceed the required
                                        // total, or the zone's own requirement.
                                        double available = FormulasCooling.Q_C_HP_si_mi(heatPumpHeat, heatPumpLoss);
                                        double required = FormulasCooling.Q_C_HP_si_mi(emissionLoss, ahuRequirement, distributionLoss, auxiliaryRecovered, dehumidification, coolingNeed);
                                        double zoneAvailable = FormulasCooling.Q_C_HP_zi_mi(available, climate.CoolingInput.f_gebouw);
                                        if (zoneAvailable <= required)
                                        {
                                            coolingDelivered += zoneAvailable;
                                        }
                                        else
                                        {
                                            coolingDelivered += FormulasCooling.Q_C_HP_si_mi(zoneEmissionLoss, zoneAhuRequirement, zoneDistributionLoss, zoneAuxiliaryRecovered, zoneDehumidification, zoneCoolingNeed);
                                        }
                                    }
                                    coolingFromSource = FormulasHotWater.Q_C_gen_BWP_in(sourceFactor, coolingDelivered, heatPumpHeat, heatPumpLoss);
                                }

                                // Q_W_HP and Q_W_HP_ls are assigned, so with several boosters the
                                // last one's values remain.
                                Building.HotWater.Q_W_HP[mi] = heatPumpHeat;
                                Building.HotWater.Q_W_HP_ls[mi] = heatPumpLoss;
                                if (coolingFromSource < heatPumpHeat + heatPumpLoss)
                                {
                                    Building.HotWater.E_W_gen_in_prac_BWP[mi] += Regelgeving.NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(FormulasHotWater.E_W_gen_in_hj_mi(heatPumpHeat, heatPumpLoss, sourceFactor, coolingFromSource));
                                }
                                Building.HotWater.W_aux_gen[mi] += Regelgeving.NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(FormulasHotWater.W_W_aux_gen_gi_mi_2(generator.Q_W_gen_out[mi], cop, generator.f_prac));
                            }
                            else
                            {
                                // Without P_ls, input comes from Q_W_dis, F_gen and eta_W_gen
                                // through E_W_si_gi_ci_mi.
                                double energyIn = FormulasHotWater.E_W_si_gi_ci_mi(system.Q_W_dis[mi], generator.F_gen[mi], system.eta_W_gen[mi]);
                                Building.HotWater.E_W_gen_in_prac_BWP[mi] += energyIn;
                                Building.HotWater.W_aux_gen[mi] += FormulasHotWater.W_W_aux_gen_gi_mi_2(generator.Q_W_gen_out[mi], cop, generator.f_prac);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds E_ci, E_W and Q_W_hp_in and recomputes Q_W_dis_nren. Per system it then sorts
        /// generators, drops boosters and shares the demand among them. With JustOutput the method
        /// stops after that sharing and leaves efficiencies, energy inputs and Result_ totals
        /// unchanged. Otherwise each generator gets an efficiency, F_gen and monthly energy input
        /// per fuel. Q_W_dis and Q_W_ren_prac must already be filled.
        /// </summary>
        public void CalculateHeatGeneration(bool JustOutput = false)
        {
            Building.HotWater.E_ci = new Dictionary<EnergyCarrierEnum, double[]>();
            Building.HotWater.E_W = new double[12];
            Building.HotWater.Q_W_hp_in = new double[12];
            Calculate_Q_W_dis_nren();

            foreach (ClimateZone climate in Building.ClimateZones)
            {
                foreach (HotWaterSystem system in climate.HotWaterInput)
                {
                    List<HotWaterGeneration> generators = SortGeneratorsByPriority(system);
                    generators = generators.Where(g => g.TypeOfInstallation != TypeOfInstallation.BoosterHeatPump).ToList();
                    DetermineGeneratorsOutput(climate, system, generators);
                    if (JustOutput)
                    {
                        continue;
                    }

                    foreach (HotWaterGeneration generator in generators)
                    {
                        // Output per system unit selects the CW correction: Table13_26 for the
                        // listed gas devices, Table13_27 for the listed heat pumps, 1 for other
                        // types.
                        double annualOutput = generator.Q_W_gen_out.Sum() / system.N_sys;
                        double cwCorrection = 1d;
                        List<IndividualDeviceType> gasCwDevices = new List<IndividualDeviceType>
                        {
                            IndividualDeviceType.GasCombiBoiler,
                            IndividualDeviceType.GasCombiBoilerWithStorage,
                            IndividualDeviceType.GasFlowHeater,
                            IndividualDeviceType.GasBoilerWithIndirectVessel,
                            IndividualDeviceType.GasFiredWaterHeater,
                            IndividualDeviceType.MicroCHP
                        };
                        List<IndividualDeviceType> heatPumpCwDevices = new List<IndividualDeviceType>
                        {
                            IndividualDeviceType.ExhaustAirHeatPumpCombi,
                            IndividualDeviceType.HeatPumpOutdoorAir,
                            IndividualDeviceType.HeatPumpGround
                        };
                        if (gasCwDevices.Contains(generator.IndividualDeviceType))
                        {
                            cwCorrection = Table13_26.CW_gen(generator.CwClass, annualOutput);
                        }
                        else if (heatPumpCwDevices.Contains(generator.IndividualDeviceType))
                        {
                            cwCorrection = Table13_27.CW_gen(generator.CwClass, annualOutput);
                        }
                        generator.EfficiencyCorrection = cwCorrection;

                        double partLoadCorrection = 1d;
                        double efficiency = generator.Efficiency;
                        List<double> monthlyEfficiencies = new List<double>();
                        // A non-positive Efficiency triggers defaults by device. Directly heated
                        // vessels above 150 nominal power get 0.5, and gas storage boilers get a
                        // monthly calculation. Biomass, CHP and indirect vessels take table
                        // values, and external heat delivery gets 1. Individual installations use
                        // Table13_25, and everything else gets 0.5. The result is written back to
                        // Efficiency, so a later call treats it as given and sorts by it.
                        if (efficiency <= 0d)
                        {
                            generator.f_prac = 1d;
                            if (generator.TypeOfStorageSystem == TypeOfStorageVessel.DirectlyHeated && generator.NominalPower > 150d)
                            {
                                efficiency = 0.5;
                            }
                            else if (generator.IndividualDeviceType == IndividualDeviceType.GasStorageBoiler && (generator.HoldingCapacity > 0d || generator.GasBoilerStandbyLoss > 0d))
                            {
                                // Efficiency per month comes from output and output plus
                                // generation and standby storage losses. Storage is assumed at 60
                                // with circulation and 55 without, in an ambient of 13 unless the
                                // boiler is in heated space.
                                for (int mi = 0; mi < 12; mi++)
                                {
                                    double output = generator.Q_W_gen_out[mi];
                                    double hours = Table17_1.t_mi(mi);
                                    double power = FormulasHotWater.P_W_gen_100p(output, hours);
                                    double generationLoss = FormulasHotWater.Q_W_gen_ls_mi(power, hours);
                                    double storageTemperature = 60d;
                                    if (system.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.None)
                                    {
                                        storageTemperature = 55d;
                                    }
                                    double ambientTemperature = 13d;
                                    if (generator.EnvironmentGasBoiler == Environment.Heated)
                                    {
                                        ambientTemperature = climate.CalculationZones[0].Heating.Theta_int_set[mi];
                                    }
                                    double standbyLoss = generator.GasBoilerStandbyLoss;
                                    // Without a given standby loss it follows from
                                    // HoldingCapacity, with a different formula for installations
                                    // before the cut-off year.
                                    if (standbyLoss <= 0d)
                                    {
                                        double capacity = generator.HoldingCapacity;
                                        if (generator.YearOfInstallation < 1985)
                                        {
                                            standbyLoss = FormulasHotWater.q_B_S_2(capacity);
                                        }
                                        else
                                        {
                                            standbyLoss = FormulasHotWater.q_B_S_1(capacity);
                                        }
                                    }
                                    double storageLoss = FormulasHotWater.Q_W_S_ls_mi(system.f_gebouw_si_W, storageTemperature, ambientTemperature, hours, standbyLoss);
                                    double totalLoss = FormulasHotWater.Q_gen_ls_tot_mi(generationLoss, storageLoss);
                                    double input = output + totalLoss;
                                    // Each month's value goes through AfrondenOpVeelVoudNaarOnder
                                    // with step 0.025; the twelve values are kept and also
                                    // averaged.
                                    monthlyEfficiencies.Add(Extensions.AfrondenOpVeelVoudNaarOnder(FormulasHotWater.eta_W_gen_gi_mi(output, input), 0.025, 1e-07));
                                }
                                efficiency = monthlyEfficiencies.Average();
                            }
                            else if (generator.IndividualDeviceType == IndividualDeviceType.BiomassBoiler)
                            {
                                if (generator.Fuel == EnergyCarrierEnum.BiomassLiquid)
                                {
                                    efficiency = Table13_22.eta_W_gen(system.DistributionSystem.PipeInsulationThickness, generator.InstallationLocation);
                                }
                                else if (generator.Fuel == EnergyCarrierEnum.BiomassGaseous)
                                {
                                    efficiency = Table9_30.eta_H_gen(generator.HeaterType, generator.InstallationLocation == InstallationLocation.Inside);
                                }
                            }
                            else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.CHP || generator.IndividualDeviceType == IndividualDeviceType.MicroCHP)
                            {
                                // A given Epsilon_th is used with f_prac 0.95. Otherwise Table9_31
                                // gives the value by electric power, HReLabel and an
                                // installation-year flag.
                                if (generator.Epsilon_th > 0d)
                                {
                                    efficiency = generator.Epsilon_th;
                                    generator.f_prac = 0.95;
                                }
                                else
                                {
                                    double electricPower = generator.ElectricPower;
                                    bool installedAfter2006 = generator.YearOfInstallation >= 2006;
                                    efficiency = Table9_31.epsilon_chp_th(electricPower, generator.HReLabel, installedAfter2006, false);
                                }
                            }
                            else if (generator.TypeOfStorageSystem == TypeOfStorageVessel.IndirectlyHeated)
                            {
                                bool inside = generator.InstallationLocation == InstallationLocation.Inside;
                                efficiency = Table13_28.eta_W_gen_gi(generator.TypeOfIndirectHeatedVessel, inside);
                            }
                            else if (generator.TypeOfInstallation == TypeOfInstallation.ExternalHeatDelivery)
                            {
                                efficiency = 1d;
                            }
                            else if (system.IndividualInstallation)
                            {
                                efficiency = Table13_25.eta_W_gen_gi(generator.IndividualDeviceType, cwCorrection, partLoadCorrection);
                                // Exhaust-air combi heat pumps get a monthly list: 0.95 at indexes
                                // 0–2 and 9–11, and the Table13_25 value at 3–8.
                                if ((generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPumpCombi) && generator.IsCombiDevice)
                                {
                                    for (int mi = 0; mi < 12; mi++)
                                    {
                                        monthlyEfficiencies.Add(0.95);
                                        if (mi > 2 && mi < 9)
                                        {
                                            monthlyEfficiencies[mi] = efficiency;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                efficiency = 0.5;
                            }
                            generator.Efficiency = efficiency;
                        }
                        else if (generator.f_prac <= 0d)
                        {
                            // A given efficiency keeps its f_prac unless that is not positive, in
                            // which case it becomes 0.95.
                            generator.f_prac = 0.95;
                        }

                        if (!Building.HotWater.E_ci.ContainsKey(generator.Fuel))
                        {
                            Building.HotWater.E_ci.Add(generator.Fuel, new double[12]);
                        }

                        for (int mi = 0; mi < 12; mi++)
                        {
                            // F_gen comes from the output allocated by DetermineGeneratorsOutput
                            // and the system's Q_W_dis_nren.
                            generator.F_gen[mi] = FormulasHotWater.F_W_gen_gi_mi(generator.Q_W_gen_out[mi], system.Q_W_dis_nren[mi]);
                            double monthEfficiency = efficiency;
                            // A full twelve-value list, from a gas storage boiler or an
                            // exhaust-air combi, overrides the single efficiency month by month.
                            if (monthlyEfficiencies.Count > 11)
                            {
                                monthEfficiency = monthlyEfficiencies[mi];
                            }
                            // system.eta_W_gen is shared by the system's generators, so after the
                            // loop it holds the last generator's value for each month.
                            system.eta_W_gen[mi] = FormulasHotWater.eta_W_gen_prac_si_gi_mi(generator.f_prac, monthEfficiency);
                            double energyIn = FormulasHotWater.E_W_si_gi_ci_mi(system.Q_W_dis_nren[mi], generator.F_gen[mi], system.eta_W_gen[mi]);
                            if (generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPumpCombi)
                            {
                                // Demand that no generator of the system can cover is booked at
                                // 0.95 and folded into the monthly efficiency.
                                double shortfall = System.Math.Max(0d, system.Q_W_dis_nren[mi] - generators.Sum(g => g.Q_W_gen_out[mi]));
                                if (shortfall > 0d)
                                {
                                    // Example: demand 100, outputs 80, input so far 40. The
                                    // shortfall 20 adds 20 / 0.95 ≈ 21.05, so eta_W_gen becomes
                                    // 100 / 61.05 ≈ 1.64.
                                    energyIn += shortfall / 0.95;
                                    system.eta_W_gen[mi] = system.Q_W_dis_nren[mi] / energyIn;
                                }
                            }

                            generator.E_W_gen_in[mi] = energyIn;
                            Building.HotWater.E_W[mi] += energyIn;
                            Building.HotWater.E_ci[generator.Fuel][mi] += energyIn;
                            // A given AnnualRenewableEnergy is spread over the months by their
                            // share of t_an, times CorrectionTimeFractionHotWater. Otherwise
                            // water, ground and outdoor-air heat pumps derive Q_W_hp_in from
                            // output and eta_W_gen.
                            if (generator.AnnualRenewableEnergy > 0d)
                            {
                                Building.HotWater.Q_W_hp_in[mi] += climate.VentilationInput.CorrectionTimeFractionHotWater[mi] * generator.AnnualRenewableEnergy * (Table17_1.t_mi(mi) / Table17_1.t_an());
                            }
                            else if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpWater || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpGround || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOutdoorAir)
                            {
                                double factor = 1d;
                                Building.HotWater.Q_W_hp_in[mi] += FormulasTotal.Q_H_hp_mi_in(generator.Q_W_gen_out[mi], system.eta_W_gen[mi], factor);
                            }
                        }
                    }
                }
            }

            // Result totals are set only on a full run.
            if (!JustOutput)
            {
                Building.HotWater.Result_Q_W_nod_in = Building.HotWater.Q_W_dis_nren.Sum();
                Building.HotWater.Result_Q_W_gen_in = Building.HotWater.E_W.Sum();
            }
        }

        /// <summary>
        /// Per system, Q_W_dis_nren comes from Q_W_dis and Q_W_ren_prac. The building value uses
        /// the building arrays, already scaled by N_sys, not the sum of the system values.
        /// </summary>
        private void Calculate_Q_W_dis_nren()
        {
            Building.HotWater.Q_W_dis_nren = new double[12];
            foreach (HotWaterSystem system in Building.ClimateZones.SelectMany(x => x.HotWaterInput))
            {
                for (int mi = 0; mi < 12; mi++)
                {
                    system.Q_W_dis_nren[mi] = FormulasHotWater.Q_W_dis_nren_si_mi(system.Q_W_dis[mi], system.Q_W_ren_prac[mi]);
                }
            }
            for (int mi = 0; mi < 12; mi++)
            {
                Building.HotWater.Q_W_dis_nren[mi] += FormulasHotWater.Q_W_dis_nren_si_mi(Building.HotWater.Q_W_dis[mi], Building.HotWater.Q_W_ren_prac[mi]);
            }
        }

        /// <summary>
        /// Shares each month's Q_W_dis_nren among generators in list order. Each takes up to its
        /// maximum and passes the rest on. Example: demand 100, first maximum 70, second maximum 50
        /// gives outputs 70 and 30, and a third gets 0. Demand beyond all maxima stays unassigned.
        /// </summary>
        private static void DetermineGeneratorsOutput(ClimateZone Climate, HotWaterSystem HotWater, List<HotWaterGeneration> GeneratorsPrioritized)
        {
            double[] remaining = new double[12];
            // Works on a copy so the system's demand array is not reduced.
            HotWater.Q_W_dis_nren.CopyTo(remaining, 0);
            foreach (HotWaterGeneration generator in GeneratorsPrioritized)
            {
                double shareFactor = 1d;
                // With more than one generator on a system above 500 of A_g_si_W, shareFactor 0.6
                // enters the power-based maximum.
                if (GeneratorsPrioritized.Count > 1)
                {
                    shareFactor = HotWater.A_g_si_W > 500d ? 0.6 : 1d;
                }

                for (int mi = 0; mi < 12; mi++)
                {
                    double hours = Table17_1.t_mi(mi);
                    double maximumOutput = 0d;
                    bool isExhaustAirHeatPump = generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPumpCombi;
                    // Exhaust-air heat pumps take their maximum from the ventilation input when
                    // positive; a non-positive NominalPower is set to 1 on the generator.
                    if (isExhaustAirHeatPump)
                    {
                        if (Climate.VentilationInput.Q_W_gen_ge_Pout_max[mi] > 0d)
                        {
                            maximumOutput = Climate.VentilationInput.Q_W_gen_ge_Pout_max[mi];
                        }
                        if (generator.NominalPower <= 0d)
                        {
                            generator.NominalPower = 1d;
                        }
                    }

                    // Otherwise the maximum follows from NominalPower and the month's hours, but
                    // only without delivery sets. With delivery sets or no nominal power, the
                    // maximum is the whole demand, so the generator covers whatever is left.
                    if (maximumOutput <= 0d)
                    {
                        if (generator.NominalPower > 0d && HotWater.DistributionSystem.NumberOfDeliverySetsPerUnit <= 0)
                        {
                            maximumOutput = FormulasHotWater.Q_W_gen_gi_Pout_max_mi(HotWater.f_gebouw_si_W, shareFactor, generator.NominalPower, hours);
                        }
                        else
                        {
                            maximumOutput = HotWater.Q_W_dis_nren[mi];
                        }
                    }

                    if (maximumOutput >= remaining[mi])
                    {
                        generator.Q_W_gen_out[mi] = remaining[mi];
                        remaining[mi] = 0d;
                    }
                    else
                    {
                        generator.Q_W_gen_out[mi] = maximumOutput;
                        remaining[mi] -= maximumOutput;
                    }

                    // Exhaust-air heat pumps write their allocated output and maximum back to the
                    // climate's VentilationInput and set HeatPumpBoilerHotWater.
                    if (isExhaustAirHeatPump)
                    {
                        Climate.VentilationInput.HeatPumpBoilerHotWater = true;
                        Climate.VentilationInput.Q_W_gen_gi_out[mi] = generator.Q_W_gen_out[mi];
                        Climate.VentilationInput.Q_W_gen_ge_Pout_max[mi] = maximumOutput;
                    }
                }
            }
        }

        /// <summary>
        /// Orders generators by descending Efficiency, then groups them stably. Exhaust-air heat
        /// pumps come first, then the listed heat pumps, micro CHP and biomass-fuelled devices,
        /// then the rest. Within each group the efficiency order holds, so generators without a
        /// given efficiency sort last. Example: gas boiler 0.9, ground heat pump 3.5, exhaust-air
        /// heat pump 0 gives exhaust-air, ground, gas.
        /// </summary>
        private static List<HotWaterGeneration> SortGeneratorsByPriority(HotWaterSystem HotWater)
        {
            List<HotWaterGeneration> byEfficiency = HotWater.GenerationSystems.OrderByDescending(x => x.Efficiency).ToList();
            List<HotWaterGeneration> exhaustAirHeatPumps = new List<HotWaterGeneration>();
            List<HotWaterGeneration> renewables = new List<HotWaterGeneration>();
            List<HotWaterGeneration> others = new List<HotWaterGeneration>();
            foreach (HotWaterGeneration generator in byEfficiency)
            {
                if (generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump || generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPumpCombi)
                {
                    exhaustAirHeatPumps.Add(generator);
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpWater
                    || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpGround
                    || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOutdoorAir
                    || generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOther
                    || generator.IndividualDeviceType == IndividualDeviceType.MicroCHP
                    || generator.Fuel == EnergyCarrierEnum.BiomassSolid
                    || generator.Fuel == EnergyCarrierEnum.BiomassLiquid
                    || generator.Fuel == EnergyCarrierEnum.BiomassGaseous)
                {
                    renewables.Add(generator);
                }
                else
                {
                    others.Add(generator);
                }
            }

            List<HotWaterGeneration> result = new List<HotWaterGeneration>();
            result.AddRange(exhaustAirHeatPumps);
            result.AddRange(renewables);
            result.AddRange(others);
            return result;
        }
    }
}
