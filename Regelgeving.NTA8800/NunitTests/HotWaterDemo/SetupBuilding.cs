/*
 * Builds test buildings either from the ExcelSchoolTest fixture or by hand, and adds climate
 * zones, calculation zones and hot-water systems to them. Each new object gets its nested inputs
 * so that later code meets no null inputs. Every helper works on the shared Building property, so
 * ByExcel or ByScratch runs first. CreateClimateZone and CreateCalculationZone add to the
 * building's lists and return the new object, while CrateCalculationZones either seeds one zone or
 * re-splits the area of the zones already there. CreateHotWaterConfiguration adds a system with
 * one generator and then copies the climate zone's inputs and results into an export record, so
 * that zone needs at least one calculation zone.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using NUnit.Framework;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.Common.ExternalData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800.NunitTests.HotWaterDemo
{
    /// <summary>
    /// Builds minimal building objects for the hot-water tests and collects export data.
    /// </summary>
    public class SetupBuilding
    {
        /// <summary>
        /// Every helper reads and writes this building. ByExcel and ByScratch replace it with a new
        /// instance instead of resetting it, so objects made before that call stay on the old
        /// building.
        /// </summary>
        public Regelgeving.NTA8800Data.NTA8800Building Building { get; set; }
        /// <summary>
        /// Gets one record per CreateHotWaterConfiguration call and is never cleared, so records
        /// from earlier configurations stay in the list.
        /// </summary>
        public List<DataExportHeatingCooling> ExportCalcZones { get; set; } = new List<DataExportHeatingCooling>();
        /// <summary>
        /// Replaces Building with a fresh instance and lets the fixture fill it. The fixture object
        /// itself is not kept.
        /// </summary>
        public void ByExcel()
        {
            var esch = Regelgeving.NTA8800Data.ExcelSchoolTest.Create();
            Building = new NTA8800Building();
            esch.Setup(Building);
        }
        /// <summary>
        /// Sets only the building-level fields the hot-water helpers need, then makes sure a first
        /// climate zone and the collector and storage tables exist.
        /// </summary>
        public void ByScratch()
        {
            Building = new NTA8800Building();
            Building.NumberOfFloors = 1;
            Building.BuildYear = 1955;
            Building.BuildingType = BuildingTypeEnum.Kantoor_overig;
            Building.BuildingTypeEnum = BuildingTypeEnum.Kantoor_overig;
            // With no cooling units, only HybridCooling decides below whether cooling inputs are
            // created.
            Building.NumberOfCoolingUnits = 0;
            Building.NumberOfVentilationUnits = 1;
            Building.UsageFunction = UsageFunction.Kantoorfunctie;
            // With CalculateMWA set, a first zone made by CrateCalculationZones always takes the
            // summed climate-zone areas, never A_use.
            Building.CalculateMWA = true;
            // A new building gets a default first climate zone with empty sub-inputs, so later
            // code finds no null inputs.
            if (Building.ClimateZones.Count() == 0)
            {
                Building.ClimateZones.Add(new Regelgeving.NTA8800Data.ClimateZone());
                Building.ClimateZones[0].Name = "KlimaZone1";
                Building.ClimateZones[0].HeatingInput = new Regelgeving.NTA8800Data.BuildingHeatingInput();
                Building.ClimateZones[0].HeatingInput.AdditionalHeatingInput = new BuildingHeatingInputAdditionalSystem();
                Building.ClimateZones[0].VentilationInput = new Regelgeving.NTA8800Data.BuildingVentilationInput();
                Building.ClimateZones[0].VentilationInput.Ventilationsystem1 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
                Building.ClimateZones[0].VentilationInput.Ventilationsystem2 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
                Building.ClimateZones[0].VentilationInput.Ventilationsystem3 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
                // Cooling inputs are made only for buildings with cooling units or one of the two
                // listed hybrid cooling modes. Otherwise CoolingInput is left as the new zone has
                // it.
                if (Building.NumberOfCoolingUnits > 0 || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.Cooling || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.AlleenMechanisch)
                {
                    Building.ClimateZones[0].CoolingInput = new Regelgeving.NTA8800Data.BuildingCoolingInput();
                    Building.ClimateZones[0].CoolingInput.CoolingSystem = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                    Building.ClimateZones[0].CoolingInput.CoolingSystem2 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                    Building.ClimateZones[0].CoolingInput.CoolingSystem3 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                }
                Building.ClimateZones[0].LightingInput = new Regelgeving.NTA8800Data.BuildingLightingInput();
                Building.ClimateZones[0].HotWaterInput = new Regelgeving.NTA8800Data.BuildingHotWaterInput();
                Building.ClimateZones[0].ProductionInput = new Regelgeving.NTA8800Data.BuildingProductionInput();
                Building.ClimateZones[0].ProductionInput.Onsite = new Regelgeving.NTA8800Data.ProductionInputOnSite();
                // Two empty PV installations are added, the same as CreateClimateZone does for
                // each new zone.
                Building.ClimateZones[0].ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
                Building.ClimateZones[0].ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
                // Set on the building only in this branch, so a building that already had a
                // climate zone keeps its own.
                Building.EnergyPerformanceCalculation = new Regelgeving.NTA8800Data.BuildingEnergyPerformanceCalculation();
            }

            // Default collector and storage tables are used unless different table values are
            // supplied.
            if (Building.NTA8800.Generic.Tables.AfwijkendeTabelWaarden.Table13_14.Count == 0)
            {
                Building.Table13_14 = new Table13_14Collector(Constants.Usedin01_2024);
            }
            else
            {
                Building.Table13_14 = new Table13_14Collector(Building.NTA8800.Generic.Tables.AfwijkendeTabelWaarden.Table13_14);
            }

            if (Building.NTA8800.Generic.Tables.AfwijkendeTabelWaarden.Table13_15.Count == 0)
            {
                Building.Table13_15 = new Table13_15Collector(Constants.Usedin01_2024);
            }
            else
            {
                Building.Table13_15 = new Table13_15Collector(Building.NTA8800.Generic.Tables.AfwijkendeTabelWaarden.Table13_15);
            }
        }
        /// <summary>
        /// Adds a new climate zone to the building and returns it. The building must already exist,
        /// so ByExcel or ByScratch runs first.
        /// </summary>
        public ClimateZone CreateClimateZone()
        {
            // Settings are copied from the first climate zone when one exists.
            ClimateZone Default = Building.ClimateZones.Count > 0 ? Building.ClimateZones[0] : new Regelgeving.NTA8800Data.ClimateZone();
            // Only the defaults object gets a production input here. The new zone gets its own
            // further down.
            if (Default.ProductionInput == null)
            {
                Default.ProductionInput = new Regelgeving.NTA8800Data.BuildingProductionInput();
                Default.ProductionInput.Onsite = new Regelgeving.NTA8800Data.ProductionInputOnSite();
                Default.ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
                Default.ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
            }
            var cz = new Regelgeving.NTA8800Data.ClimateZone();
            // The zone is added before it is filled, so the name below already counts it.
            Building.ClimateZones.Add(cz);
            cz.CalculateMechanicalSystemsMonthly = false;
            cz.ChauffageCirculationSurface = false;
            cz.ChauffagePipesInUnheatedRooms = false;
            cz.ChauffagePresent = Default.ChauffagePresent;
            cz.CoolingCirculationSurface = false;
            cz.CoolingPipesInUnheatedRooms = false;
            cz.CoolingPresent = Default.CoolingPresent;
            cz.DHWPipesInUnheatedRooms = false;
            cz.EnergyPerformanceCalculation = Default.EnergyPerformanceCalculation;
            // Each new zone starts with an empty list of forced month results.
            cz.ForcedUserMonthResults = new List<ResultsOutput>();
            cz.HasHumidification = Default.HasHumidification;

            cz.LightingPresent = Default.LightingPresent;
            cz.LightingUsed = Default.LightingUsed;

            // The name uses the index of the new zone. Example: the third zone is named KZ_2.
            cz.Name = "KZ_" + (Building.ClimateZones.Count - 1);
            cz.VentilationInput = new Regelgeving.NTA8800Data.BuildingVentilationInput();
            cz.VentilationInput = new Regelgeving.NTA8800Data.BuildingVentilationInput();
            cz.VentilationInput.Ventilationsystem1 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
            cz.VentilationInput.Ventilationsystem2 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
            cz.VentilationInput.Ventilationsystem3 = new Regelgeving.NTA8800Data.VentilationInputVentilationSystem();
            // Same cooling rule as in ByScratch: without cooling units or the listed hybrid modes,
            // no cooling input is built.
            if (Building.NumberOfCoolingUnits > 0 || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.Cooling || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.AlleenMechanisch)
            {
                cz.CoolingInput = new Regelgeving.NTA8800Data.BuildingCoolingInput();
                cz.CoolingInput.CoolingSystem = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                cz.CoolingInput.CoolingSystem2 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                cz.CoolingInput.CoolingSystem3 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
            }
            cz.LightingInput = new Regelgeving.NTA8800Data.BuildingLightingInput();
            cz.HotWaterInput = new Regelgeving.NTA8800Data.BuildingHotWaterInput();
            // The new hot-water input starts with one empty system, so a later
            // CreateHotWaterConfiguration on this zone makes its second system.
            cz.HotWaterInput.WaterSystems.Add(new Regelgeving.NTA8800Data.HotWaterSystem());
            cz.ProductionInput = new Regelgeving.NTA8800Data.BuildingProductionInput();
            cz.ProductionInput.Onsite = new Regelgeving.NTA8800Data.ProductionInputOnSite();
            cz.ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
            cz.ProductionInput.Onsite.PVInstallations.Add(new Regelgeving.NTA8800Data.BuildingProductionPVInstallation());
            return cz;
        }
        /// <summary>
        /// With no zones, one zone is made with the total area. Otherwise the area is split evenly
        /// and the last zone takes the rounding rest.
        /// </summary>
        public void CrateCalculationZones(Regelgeving.NTA8800Data.ClimateZone cz, bool UseConcept, double AreaToUse = 1)
        {
            // With no calculation zones, one zone is seeded with the whole area. Otherwise the
            // existing zones are resized and only their missing inputs are filled.
            if (cz.CalculationZones.Count == 0)
            {
                cz.CalculationZones.Add(new Regelgeving.NTA8800Data.CalculationZone());
                cz.CalculationZones[0].HeatingInput = new Regelgeving.NTA8800Data.CalculationZoneHeatingInput();
                cz.CalculationZones[0].LightingInput = new Regelgeving.NTA8800Data.CalculationZoneLightingInput();
                cz.CalculationZones[0].VentilationInput = new Regelgeving.NTA8800Data.CalculationZoneVentilationInput();
                cz.CalculationZones[0].VentilationInput.Ventilationsystem1 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
                cz.CalculationZones[0].VentilationInput.Ventilationsystem2 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
                cz.CalculationZones[0].VentilationInput.Ventilationsystem3 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
                if (Building.NumberOfCoolingUnits > 0 || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.Cooling || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.AlleenMechanisch)
                {
                    cz.CalculationZones[0].CoolingInput = new Regelgeving.NTA8800Data.CalculationZoneCoolingInput();
                    cz.CalculationZones[0].CoolingInput.CoolingSystem = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                    cz.CalculationZones[0].CoolingInput.CoolingSystem2 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                    cz.CalculationZones[0].CoolingInput.CoolingSystem3 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                }
                if (UseConcept)
                {
                    cz.CalculationZones[0].ConceptInput = new Regelgeving.NTA8800Data.CalculationZoneConceptInput();
                }
                // Below 1500 m² the area source depends on CalculateMWA. From 1500 m² up it is
                // always the sum of the climate-zone areas, which includes this zone's own A_g.
                if (Building.A_g < 1500)
                {
                    if (Building.CalculateMWA)
                    {
                        cz.CalculationZones[0].A_g = Building.ClimateZones.Sum( x => x.A_g);
                    }
                    else
                    {
                        // A_use is used only for buildings below 1500 m² without CalculateMWA.
                        cz.CalculationZones[0].A_g = Building.A_use;
                    }
                }
                else
                {
                    cz.CalculationZones[0].A_g = Building.ClimateZones.Sum(x => x.A_g);
                }
            }
            else
            {
                foreach (var zone in cz.CalculationZones)
                {
                    // Each zone first gets an even share divided by AreaToUse. Example: 100 m²
                    // over 2 zones with AreaToUse 2 gives 25 each, and the last zone is then set
                    // to 100 − 25 = 75.
                    zone.A_g = Constants.RoundTo0001To(cz.A_g / cz.CalculationZones.Count / AreaToUse, Constants.RoundingOnArea);
                }
                for (var i = 0; i < cz.CalculationZones.Count(); i++)
                {
                    // Only the last index is overwritten, so every other zone keeps its even
                    // share.
                    if (i + 1 == cz.CalculationZones.Count())
                    {
                        // The last zone gets the climate-zone area minus the other zones, so the
                        // zones add up to the total.
                        cz.CalculationZones[i].A_g = Constants.RoundTo0001To(cz.A_g - cz.CalculationZones.Where(x => cz.CalculationZones.IndexOf(x) != i).Sum(x => x.A_g), Constants.RoundingOnArea);
                    }
                    // Inputs already present are kept and only null ones are created. In this
                    // branch the ventilation sub-systems are not added.
                    if (cz.CalculationZones[i].HeatingInput == null)
                    {
                        cz.CalculationZones[i].HeatingInput = new Regelgeving.NTA8800Data.CalculationZoneHeatingInput();
                    }
                    if (cz.CalculationZones[i].LightingInput == null)
                    {
                        cz.CalculationZones[i].LightingInput = new Regelgeving.NTA8800Data.CalculationZoneLightingInput();
                    }
                    if (cz.CalculationZones[i].VentilationInput == null)
                    {
                        cz.CalculationZones[i].VentilationInput = new Regelgeving.NTA8800Data.CalculationZoneVentilationInput();
                    }                    
                    if (Building.NumberOfCoolingUnits > 0 || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.Cooling || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.AlleenMechanisch)
                    {
                        if (cz.CalculationZones[i].CoolingInput == null)
                        {
                            cz.CalculationZones[i].CoolingInput = new Regelgeving.NTA8800Data.CalculationZoneCoolingInput();
                        }

                    }
                    if (UseConcept)
                    {
                        if (cz.CalculationZones[i].ConceptInput == null)
                        {
                            cz.CalculationZones[i].ConceptInput = new Regelgeving.NTA8800Data.CalculationZoneConceptInput();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a fully set-up zone with the given rounded area and adds it to the climate zone.
        /// Existing zone areas are not changed, so the climate-zone total is not rebalanced.
        /// </summary>
        public CalculationZone CreateCalculationZone(double area, Regelgeving.NTA8800Data.ClimateZone cz)
        {

            // list is the climate zone's own list, so the Add below changes cz directly.
            List<CalculationZone> list = cz.CalculationZones;
            var czn = new CalculationZone();
            czn.HeatingInput = new Regelgeving.NTA8800Data.CalculationZoneHeatingInput();
            czn.LightingInput = new Regelgeving.NTA8800Data.CalculationZoneLightingInput();
            czn.VentilationInput = new Regelgeving.NTA8800Data.CalculationZoneVentilationInput();
            czn.VentilationInput.Ventilationsystem1 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
            czn.VentilationInput.Ventilationsystem2 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
            czn.VentilationInput.Ventilationsystem3 = new Regelgeving.NTA8800Data.CalculationZoneVentilationInputsystem();
            czn.A_g = Constants.RoundTo0001To(area);
            if (Building.NumberOfCoolingUnits > 0 || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.Cooling || Building.HybridCooling == Regelgeving.NTA8800Data.HybridCooling.AlleenMechanisch)
            {
                czn.CoolingInput = new Regelgeving.NTA8800Data.CalculationZoneCoolingInput();
                czn.CoolingInput.CoolingSystem = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                czn.CoolingInput.CoolingSystem2 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
                czn.CoolingInput.CoolingSystem3 = new Regelgeving.NTA8800Data.CoolingInputCoolingSystem();
            }
            list.Add(czn);
            return czn;


        }
        /// <summary>
        /// Adds a system and a generator, and returns the newest system.
        /// </summary>
        public HotWaterSystem CreateHotWaterConfiguration(ClimateZone cz)
        {
            // A missing hot-water input is created so that the system list can be added to.
            if (cz.HotWaterInput == null)
            {
                cz.HotWaterInput = new BuildingHotWaterInput();
            }
            cz.HotWaterInput.WaterSystems.Add(new HotWaterSystem());
            // The system just added is the last in the list, so this picks it up.
            var hw = cz.HotWaterInput.WaterSystems[cz.HotWaterInput.WaterSystems.Count - 1];
            // The name is Warmw followed by what MakeUnique returns for the current name checked
            // against the zone's systems.
            hw.Name = "Warmw" + Constants.MakeUnique(hw.Name, cz.HotWaterInput.WaterSystems, false);

            // Each configuration starts with exactly one default generator.
            hw.GenerationSystems.Add(new HotWaterGeneration());

            // Export data is gathered before any calculation has run, so the result fields hold
            // their starting values.
            Toelicht(cz);



            // Returns the new system, not the export record. The record stays in ExportCalcZones
            // and on the first climate zone.
            return hw;
        }

        /// <summary>
        /// Copies input and result figures of the climate zone into an export record on the first
        /// climate zone.
        /// </summary>
        private void Toelicht(ClimateZone cz)
        {
            // A new record is added on every call, and Data below refers to that record.
            ExportCalcZones.Add(new DataExportHeatingCooling());

            // Only the first calculation zone is reported. This indexer throws when the climate
            // zone has none.
            var CalcZone = cz.CalculationZones[0];
            var Data = ExportCalcZones.Last();
            Data.A_g = CalcZone.A_g;
            Data.CalculationZoneName = CalcZone.Name;
            Data.ClimateZoneName = cz.Name;
            // Set here from NumberOfDataUnits, but replaced by N_sys inside the loop whenever the
            // zone has any system.
            Data.HotWaterProductionNumberOfSystems = cz.HotWaterInput.WaterSystems.Sum(x => x.NumberOfDataUnits);
            Data.HotWaterDistributionNonRecoverableSystemLosses = cz.HotWater.Result_Q_W_dis_in;
            Data.HotWaterDistributionRecoverableSystemLosses = cz.HotWater.Result_Q_W_ls_rbl;
            // Stays 0 and is written unchanged as the PV combination figure.
            double FonproductieEnergy = 0.000;
            double GenerationAuxiliaryEnergy = 0.000;
            // Read once and written again for every system.
            double ShowerHeatRecoverd = cz.HotWater.Q_W_rcd.Sum();
            foreach (var water in cz.HotWaterInput.WaterSystems)
            {
                // These fields are overwritten for each system, so the last system's values are
                // kept.
                Data.HotWaterProductionNumberOfSystems = water.N_sys;
                Data.HotWaterDistributionPipeLength = water.DistributionSystem.LengthOfPipesInUnheatedRooms;
                Data.HotWaterDistributionCirculationLength = water.DistributionSystem.LengthOfCirculationSystem;
                if (!water.DomesticUse)
                {
                    Data.HotWaterDistributionNonDwellingsPipeLength = water.PipeLength;
                }
                Data.HotWaterDistributionPipeDiameter = water.DistributionSystem.PipeDiameter;
                Data.HotWaterDistributionPipeInsulationCoverage = water.DistributionSystem.PipeInsulationCoverageLevel.ToString("");
                Data.HotWaterDistributionPipeInsulationThickness = water.DistributionSystem.PipeInsulationThickness;

                Data.HotWaterProductionAFloor = water.A_g_si_W;
                Data.HotWaterProductionWaterEmissionLosses = cz.HotWater.Q_W_em.Sum();
                Data.HotWaterProductionShowerHeatRecoveryEfficiencyShowers = ShowerHeatRecoverd;
                foreach (var generator in water.GenerationSystems)
                {
                    // Generators are grouped by the name of their device type. A matching entry
                    // gets Add called with the device count instead of a new entry being made.
                    if (Data.Generators.Exists(x => generator.IndividualDeviceType.ToString() == x.Type.ToString()))
                    {
                        Data.Generators.Find(x => generator.IndividualDeviceType.ToString() == x.Type.ToString()).Add(generator.NumberOfDevices);
                    }
                    else
                    {
                        Data.Generators.Add(new HotWaterExport.GInfo { Type = generator.IndividualDeviceType.ToString(), Aantal = generator.NumberOfDevices });
                    }

                    // A generator with all four sizing values at zero adds a warning line, so
                    // several such generators give several lines.
                    if (generator.AnnualRenewableEnergy == 0 && generator.ElectricPower == 0 && generator.NominalPower == 0 && generator.HoldingCapacity == 0)
                    {
                        var comming = "WARNING: probably HotWater is not properly done" + System.Environment.NewLine;
                        Data.Warnings += comming;
                    }
                    // Renewable output is written only when it is positive, and each such
                    // generator overwrites the value before it.
                    if (generator.AnnualRenewableEnergy > 0)
                    {
                        Data.HotWaterProductionAnnualOutput = generator.AnnualRenewableEnergy;
                    }
                    // These three totals add up over all generators of all systems in the zone.
                    Data.HotWaterProductionPowerOfHeatingElement += generator.ElectricPower;
                    Data.HotWaterProductionNominalVesselPower += generator.NominalPower;
                    Data.HotWaterProductionHoldingCapacity += generator.HoldingCapacity;
                    // A fuel other than NotSet reads the building-wide yearly energy for that
                    // carrier, not the zone's, and each later generator overwrites it.
                    if (generator.Fuel.ToString() != "NotSet")
                    {
                        // This indexer throws when E_ci has no entry for the fuel.
                        Data.HotWaterProductionAnnualEnergyConsumption = Building.HotWater.E_ci[generator.Fuel].Sum();
                    }
                    else
                    {
                        // With no fuel set, AnnualOutput is overwritten with this generator's
                        // renewable energy, even when that is 0.
                        Data.HotWaterProductionAnnualOutput = generator.AnnualRenewableEnergy;
                    }
                    // The climate-zone total is taken once, however many generators there are.
                    GenerationAuxiliaryEnergy = cz.HotWater.W_aux_gen.Sum();
                }
                // The storage count starts from N_sys and adds every vessel's device count.
                // Example: N_sys 1 and two vessels of 2 devices each give 5.
                int Store = water.N_sys;
                foreach (var store in water.StorageSystems)
                {
                    Store += store.NumberOfDevices;
                }
                Data.HotWaterProductionNumberOfStorages = Store;
                // Each solar heater overwrites these fields, so only the last heater of the last
                // system remains.
                foreach (var solar in water.SolarWaterHeaters)
                {
                    Data.HotWaterProductionSurfaceOfSolarWaterHeater = solar.SurfaceOfTheCollector;
                    Data.HotWaterProductionSolarWaterHeaterStorageheatlosstotal = solar.HeatLossesWaterStorage;
                    Data.HotWaterProductionSolarWaterHeaterCollectorBH = solar.TypeOfSolarWaterHeater.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterCollector = solar.TypeOfCollector.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterSocket = solar.Socket.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterStorageconfiguration = solar.StorageConfiguration.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterCombibufferSize = solar.ComboBufferSize;
                    Data.HotWaterProductionSolarWaterHeaterCollectorAzimuth = solar.Orientation.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterCollectorInclination = solar.Inclination;
                    Data.HotWaterProductionSolarWaterHeaterConnectionToStorage = solar.DiameterWaterStorage;
                    Data.HotWaterProductionSolarWaterHeaterEhdejacent = solar.EnergyLabel.ToString("");
                    Data.HotWaterProductionSolarWaterHeaterVtotUserdefined = solar.V_sto_tot;
                    Data.HotWaterProductionSolarWaterHeaterVLacted = solar.V_sto_bu;
                    Data.HotWaterProductionSolarWaterHeaterAhamKolkom = solar.Kolkomfactor;
                    Data.HotWaterProductionSolarWaterHeaterUserDefinedHHemf50 = solar.YearlyAverageConversionFactorHeatTransfer;
                    Data.HotWaterProductionSolarWaterHeateraUserDefinedah1 = solar.a_1;
                    Data.HotWaterProductionSolarWaterHeaterAUserDefinedna = solar.a_2;
                    Data.HotWaterProductionSolarWaterHeateraUserDefinedn0 = solar.eta_0;
                }
                // Overwritten for each system with the same climate-zone total.
                Data.HotWaterProductionSolarWaterHeaterPVTCombination = cz.HotWater.Q_W_ren_prac.Sum();
                Data.HotWaterProductionPVCombination = FonproductieEnergy;
                // Set to the zone's W_aux for each system. The generation share is added once
                // after the loop.
                Data.HotWaterProductionAuxiliaryEnergyConsumption = cz.HotWater.W_aux.Sum();
            }


            // Generation auxiliary energy is added on top of W_aux. Example: W_aux 120 and
            // W_aux_gen 30 give 150; with no generators it adds 0.
            Data.HotWaterProductionAuxiliaryEnergyConsumption += GenerationAuxiliaryEnergy;
            Data.HotWaterProductionGenerationAuxiliaryEnergyConsumption = GenerationAuxiliaryEnergy;
            // The record always goes on the first climate zone, whichever zone was passed, and a
            // later call replaces it there.
            Building.ClimateZones[0].HotWaterInput.ExportData = Data;

        }
    }
}
