/*
 * Builds the hot-water (warm tapwater) input for the GALTANEX housing test cases, one static
 * helper per case. Each helper takes a climate zone and creates a Rg.HotWaterSystem with tap pipe
 * lengths and a floor area read from Zone.A_g. It then attaches one or more generators and,
 * depending on the case, storage vessels, solar water heaters, a shower heat recovery unit or
 * distribution settings. It finishes by appending the system to Zone.HotWaterInput. The helpers
 * share no state beyond the zone passed in, and none reads the others' results, so they can run in
 * any order. The zone's A_g should hold its final value first, and calling a helper twice appends
 * a second system.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows.Media.Media3D;
using System.Windows;
using DHDocument;
using Regelgeving.NTA8800.Tests.NTA8800.Input;
using Regelgeving.NTA8800.Tests.NTA8800.Weather;
using Regelgeving.NTA8800.Tests.NTA8800;
using Regelgeving.NTA8800;
using Regelgeving.Rapportage;
using Rg = Regelgeving.NTA8800Data;
using Regelgeving.NTA8800Data;
using Regelgeving.Data.TestCase.NTA;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        #region Warm tapwater
        /// <summary>
        /// Case 001 has one individual gas high-efficiency boiler with an integrated vessel and
        /// CwClass 5, and no storage, solar or distribution settings. Several later cases reuse
        /// this generator with CwClass 4 and change only the pipe lengths or add parts around it.
        /// </summary>
        private static void AddHotWaterSystemEPW001(Rg.ClimateZone Zone)
        {
            // A_g_si_W takes Zone.A_g as it stands when this line runs, so a later change to the
            // zone's area does not reach this system through this assignment. The three pipe
            // values (8.5, 11, 5) are shared by most cases in this file.
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // GenerationSystems is filled with Add and is never assigned here, so HotWaterSystem
            // must create the list itself; otherwise this line throws NullReferenceException. The
            // same holds for StorageSystems, SolarWaterHeaters and ShowerHeatRecoveryUnits below.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class5,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            // The system goes into the zone only after it is fully configured. Each call adds one
            // more entry, so running the helper twice on the same zone gives two identical
            // systems.
            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 206a uses an electric heat pump water heater serving 48 units, with auxiliary
        /// energy calculated. It is the only case here that sets N_sys on the system.
        /// </summary>
        private static void AddHotWaterSystemEPW206a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
                N_sys = 48,
            };

            // NumberOfDevices is 48, the same value as N_sys above, so the generator count and the
            // number of served units agree for this case.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 48,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_AfterOct2017,
                CalculateAuxilaryEnergy = true
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 401a uses the generator of case 001 with CwClass 4. Its pipe values are shorter:
        /// kitchen length 7, diameter 9 and bathroom length 3, against 8.5, 11 and 5 there.
        /// </summary>
        private static void AddHotWaterSystemEPW401a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 7,
                KitchenDiameter = 9,
                BathroomLength = 3,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 402a is a collective system (IndividualInstallation false, DomesticUse true) with a
        /// circulation loop, a separate gas boiler and one 1000-unit storage vessel on an unheated
        /// attic. Case 402e below keeps the generator and storage and changes only the distribution
        /// inputs.
        /// </summary>
        private static void AddHotWaterSystemEPW402a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = false,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
                DomesticUse = true,
            };

            // DistributionSystem is not assigned in the initializer above, so these lines change
            // the object the HotWaterSystem already holds. That object must exist before these
            // assignments run.
            V.DistributionSystem.TypeOfCirculationSystem = Rg.TypeOfCirculationSystem.WithCirculation;
            V.DistributionSystem.PipeDiameter = Diameter.Between13mm20mm;
            V.DistributionSystem.PipeInsulationThickness = InsulationThickness.Between20mm30mm;
            // In this case the pipe diameter and insulation thickness are set, and the length of
            // pipes in unheated rooms is 0. Compare case 402e, which leaves the first two unset
            // and uses -1 here.
            V.DistributionSystem.LengthOfPipesInUnheatedRooms = 0;
            V.DistributionSystem.InsulatedValvesBrackets = InsulatedValvesBrackets.AllInsulated;
            V.DistributionSystem.NumberOfDeliverySetsPerUnit = 1;

            // TypeOfInstallation is Collective here, in line with IndividualInstallation false on
            // the system. IndividualDeviceType is still set to HighEfficiencyBoiler.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Collective,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                TypeOfStorageSystem = TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V400_from800liter_Or_150_199liter_setpoint65C,
                InstallationLocation = InstallationLocation.InEnclosedSpace,
                CalculateAuxilaryEnergy = true,
            });

            // Storage is a list apart from the generator's own TypeOfStorageSystem. Here that
            // field is Separate, and one vessel with an A+ label and unknown connection losses is
            // added.
            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                NumberOfDevices = 1,
                HoldingCapacity = 1000,
                EnergyLabel = EnergyLabel.Aplus,
                LossesDueToConnections = LossesDueToConnections.Unknown,
                EnvironmentOfStorage = Rg.Environment.UnheatedAttic,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 402e matches case 402a in the system, generator and storage inputs. Its
        /// distribution differs: no pipe diameter or insulation thickness is set, and pump power
        /// and EEI are given instead.
        /// </summary>
        private static void AddHotWaterSystemEPW402e(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = false,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
                DomesticUse = true,
            };

            V.DistributionSystem.TypeOfCirculationSystem = Rg.TypeOfCirculationSystem.WithCirculation;
            // This case uses -1 where case 402a uses 0. Both values go to the same property, so
            // the calculation sees the two cases as different inputs.
            V.DistributionSystem.LengthOfPipesInUnheatedRooms = -1;
            V.DistributionSystem.InsulatedValvesBrackets = InsulatedValvesBrackets.AllInsulated;
            V.DistributionSystem.NumberOfDeliverySetsPerUnit = 1;
            // Pump power 0.04 and EEI 0.3 are set only in this case, which also has
            // CalculateAuxilaryEnergy true on its generator.
            V.DistributionSystem.PumpPower = 0.04;
            V.DistributionSystem.PumpEEI = 0.3;

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Collective,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                TypeOfStorageSystem = TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V400_from800liter_Or_150_199liter_setpoint65C,
                InstallationLocation = InstallationLocation.InEnclosedSpace,
                CalculateAuxilaryEnergy = true,
            });

            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                NumberOfDevices = 1,
                HoldingCapacity = 1000,
                EnergyLabel = EnergyLabel.Aplus,
                LossesDueToConnections = LossesDueToConnections.Unknown,
                EnvironmentOfStorage = Rg.Environment.UnheatedAttic,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 403a is case 401a's generator with the longer pipe values (9, 11, 5) plus one
        /// shower heat recovery unit. The unit sits in its own list on the system.
        /// </summary>
        private static void AddHotWaterSystemEPW403a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // The recovery unit is connected so that only the bathroom faucet gets the recovered
            // energy, and its orientation value is 0.4. No other case in this file fills
            // ShowerHeatRecoveryUnits.
            V.ShowerHeatRecoveryUnits.Add(new Rg.HotWaterShowerHeatRecoveryUnit()
            {
                ConnectionMethod = Rg.ShowerHeatRecoveryUnitConnectionMethod.OnlyEnergyToBathroomFaucet,
                OrientationShowerHeatRecoveryUnit = 0.4,
            });

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 404a is an individual gas boiler with a separate vessel in the 100–149 liter class.
        /// It has one storage entry whose label and environment are both Unknown, and auxiliary
        /// energy is turned off.
        /// </summary>
        private static void AddHotWaterSystemEPW404a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V100_149liter,
                CalculateAuxilaryEnergy=false,
            });

            // HoldingCapacity 100 falls inside the vessel class chosen on the generator above. All
            // descriptive fields are left Unknown, so the calculation gets only the count and the
            // capacity.
            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                NumberOfDevices = 1,
                HoldingCapacity = 100,
                EnergyLabel = EnergyLabel.Unknown,
                LossesDueToConnections = LossesDueToConnections.Unknown,
                EnvironmentOfStorage = Rg.Environment.Unknown,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 404b keeps case 404a's generator but marks the system as not individual while the
        /// generator stays TypeOfInstallation Individual. It also sets the generator's location and
        /// changes the storage to two labelled vessels on an unheated attic.
        /// </summary>
        private static void AddHotWaterSystemEPW404b(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = false,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V100_149liter,
                InstallationLocation = InstallationLocation.InEnclosedSpace,
                CalculateAuxilaryEnergy = false,
            });

            // Two devices are given with HoldingCapacity 200, a label of a, and connection losses
            // of Adherence2020. In case 404a these were one device of 100 with everything Unknown.
            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                NumberOfDevices = 2,
                HoldingCapacity = 200,
                EnergyLabel = EnergyLabel.a,
                LossesDueToConnections = LossesDueToConnections.Adherence2020,
                EnvironmentOfStorage = Rg.Environment.UnheatedAttic,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 405a adds an external solar water heater, with an indirect system and an external
        /// vessel, ahead of the usual individual gas boiler with integrated vessel. Cases 405b to
        /// 405d vary only the solar inputs, plus the generator in case 405d.
        /// </summary>
        private static void AddHotWaterSystemEPW405a(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // Collector area 5 with vacuum tubes, a 100 storage volume and a B label. The
            // collector faces west-south-west at 45 degrees with no obstruction, and no PVT.
            V.SolarWaterHeaters.Add(new Rg.SolarWaterHeater()
            {
                TypeOfSolarWaterHeaterSystem = TypeOfSolarWaterHeaterSystem.External,
                TypeOfCollector = TypeOfCollector.TwoVacuumTubes,
                TypeOfSolarWaterHeater = TypeOfSolarWaterHeater.IndirectWithExternalVessel,
                SurfaceOfTheCollector = 5,
                V_sto_tot = 100,
                EnergyLabel = EnergyLabel.B,
                Orientation = OrientatieEnum.WestSouthWest,
                Inclination = 45,
                Obstruction = TypeOfObstruction.None,
                PvtSystem = PvtSystem.NoPVT_or_PVTWithoutWWarmteuitwisseEtc,
            });

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 405b is case 405a with a flat-plate collector of area 3 and a 200 storage volume
        /// with an A+ label. It faces south-south-east at an inclination of 30.
        /// </summary>
        private static void AddHotWaterSystemEPW405b(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            V.SolarWaterHeaters.Add(new Rg.SolarWaterHeater()
            {
                TypeOfSolarWaterHeaterSystem = TypeOfSolarWaterHeaterSystem.External,
                TypeOfCollector = TypeOfCollector.FlatPlate,
                TypeOfSolarWaterHeater = TypeOfSolarWaterHeater.IndirectWithExternalVessel,
                SurfaceOfTheCollector = 3,
                V_sto_tot = 200,
                EnergyLabel = EnergyLabel.Aplus,
                Orientation = OrientatieEnum.SouthSouthEast,
                Inclination = 30,
                Obstruction = TypeOfObstruction.None,
                PvtSystem = PvtSystem.NoPVT_or_PVTWithoutWWarmteuitwisseEtc,
            });

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 405c uses the DirectFlow_1u5kV60 collector type, area 3 and volume 150, facing west
        /// at 60 degrees with an obstructed horizon.
        /// </summary>
        private static void AddHotWaterSystemEPW405c(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // This heater gives H_sto_ls_tot = 0.5 and no EnergyLabel, so the storage loss comes
            // from this value rather than from a label, unlike cases 405a and 405b.
            V.SolarWaterHeaters.Add(new Rg.SolarWaterHeater()
            {
                TypeOfSolarWaterHeaterSystem = TypeOfSolarWaterHeaterSystem.External,
                TypeOfCollector = TypeOfCollector.DirectFlow_1u5kV60,
                TypeOfSolarWaterHeater = TypeOfSolarWaterHeater.IndirectWithExternalVessel,
                SurfaceOfTheCollector = 3,
                V_sto_tot = 150,
                H_sto_ls_tot = 0.5,
                Orientation = OrientatieEnum.West,
                Inclination = 60,
                Obstruction = TypeOfObstruction.MoreThanOnce_horizon,
                PvtSystem = PvtSystem.NoPVT_or_PVTWithoutWWarmteuitwisseEtc,
            });

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 405d pairs an immersed-coil solar heater with a separate-vessel gas boiler placed
        /// by InstallationLocation. It is the only solar case here whose generator is not the
        /// integrated-vessel variant.
        /// </summary>
        private static void AddHotWaterSystemEPW405d(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // V_sto_bu is set only here, equal to V_sto_tot (both 150). As in case 405c, the loss
            // is given as H_sto_ls_tot 0.5 instead of a label.
            V.SolarWaterHeaters.Add(new Rg.SolarWaterHeater()
            {
                TypeOfSolarWaterHeaterSystem = TypeOfSolarWaterHeaterSystem.External,
                TypeOfCollector = TypeOfCollector.TwoVacuumTubes,
                TypeOfSolarWaterHeater = TypeOfSolarWaterHeater.IndirectWithImmersed,
                SurfaceOfTheCollector = 5,
                V_sto_tot = 150,
                V_sto_bu = 150,
                H_sto_ls_tot = 0.5,
                Orientation = OrientatieEnum.WestSouthWest,
                Inclination = 30,
                Obstruction = TypeOfObstruction.MoreThanOnce_horizon,
                PvtSystem = PvtSystem.NoPVT_or_PVTWithoutWWarmteuitwisseEtc,
            });

            // The generator changes to TypeOfStorageSystem Separate with the 100–149 liter class
            // and sets InstallationLocation. No StorageSystems entry is added for that separate
            // vessel.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V100_149liter,
                InstallationLocation = InstallationLocation.OutsideTheEnergySausage_Or_HeatedSpace,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406i is a booster heat pump with an injection heat recovery unit device type, a
        /// temperature level of 44, and both heat source and fuel left Unknown. The system has
        /// DomesticUse true and a distribution type without circulation.
        /// </summary>
        private static void AddHotWaterSystemEPW406i(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 9,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
                DomesticUse = true,
            };

            // Only the circulation type is set on the distribution system; pipe, valve and pump
            // inputs stay at whatever HotWaterSystem gives them.
            V.DistributionSystem.TypeOfCirculationSystem = Rg.TypeOfCirculationSystem.WithoutCirculation_Tc100;

            // TypeOfInstallation is the booster or circulation-cooling option, not Individual,
            // even though the system is IndividualInstallation true.
            // BoosterHeatPumpTemperatureLevel appears only in this case.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.BoosterHeatPump_Or_ElectricHeatPumpCirculationCooling_WarmWaterStorageTank,
                BoosterHeatPumpTemperatureLevel = 44,
                HeatSource = HeatSourceType.Unknown,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Unknown,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.InjectionHeatRecoveryUnit,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
                InstallationLocation = InstallationLocation.OutsideTheEnergySausage_Or_HeatedSpace,
                CalculateAuxilaryEnergy = true,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406m adds two systems to the zone, kitchen first and then bathroom. Each one zeroes
        /// out the other's tap by giving that pipe length as -1.
        /// </summary>
        private static void AddHotWaterSystemEPW406m(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 1,
                KitchenDiameter = 11,
                BathroomLength = -1,
                A_g_si_W = Zone.A_g,
            };

            // The kitchen is served by a small electric resistance boiler of HoldingCapacity 20.
            // The storage entry below repeats that capacity so the two lists agree.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.SimpleElectricBoilerResistanceLessThan70Liters_HotWaterTap_ElsewhereInTheResidence,
                HoldingCapacity = 20,
            });

            // HotOrBoilingWaterTapPresent is set to false only here. The label is c and the
            // environment and connection losses are Unknown.
            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                EnergyLabel = EnergyLabel.c,
                EnvironmentOfStorage = Rg.Environment.Unknown,
                HoldingCapacity = 20,
                HotOrBoilingWaterTapPresent = false,
                LossesDueToConnections = LossesDueToConnections.Unknown,
                NumberOfDevices = 1,
            });

            Zone.HotWaterInput.Add(V);

            // The bathroom system sets no KitchenDiameter, since its kitchen length is -1. Its own
            // gas boiler is the same one used in cases 401a and 403a.
            Rg.HotWaterSystem VBathroom = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = -1,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            VBathroom.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 0,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                TypeOfStorageSystem = TypeOfStorageVessel.Integrated,
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.V150_199liter,
            });
            // After this call Zone.HotWaterInput holds two entries from this helper, so any code
            // that reads that list must handle more than one system per zone.
            Zone.HotWaterInput.Add(VBathroom);

        }
        /// <summary>
        /// Case 406o is an individual electric heat pump water heater of at least 300 liters. It
        /// has Efficiency and COP 3, nominal power 5, power per flow rate 0.07, and annual
        /// renewable energy 1000.
        /// </summary>
        private static void AddHotWaterSystemEPW406o(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5.5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 3,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_GreaterThanOrEqualTo300Liters,
                NominalPower = 5,
                PowerPerFlowRate = 0.07,
                AnnualRenewableEnergy = 1000,
                COPHeatPump = 3,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406p is case 406o with much lower power figures (0.3 and 0.005), marked as a combi
        /// device and with auxiliary energy calculated. The pipe values are the same.
        /// </summary>
        private static void AddHotWaterSystemEPW406p(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5.5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Efficiency = 3,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_GreaterThanOrEqualTo300Liters,
                NominalPower = 0.3,
                PowerPerFlowRate = 0.005,
                AnnualRenewableEnergy = 1000,
                CalculateAuxilaryEnergy = true,
                IsCombiDevice = true,
                COPHeatPump = 3,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406t puts two generators in one system: an electric boiler with a separate vessel,
        /// and a gas high-efficiency boiler. One storage vessel of 150 is added, and neither
        /// generator sets TypeOfInstallation.
        /// </summary>
        private static void AddHotWaterSystemEPW406t(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g,
            };

            // Only the electric boiler sets InstallationLocation and YearOfInstallation, and it
            // has auxiliary energy off. The gas boiler below has it on, so the two generators
            // differ in both respects.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfStorageSystem = Rg.TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = Rg.TypeOfIndirectHeatedVessel.V135_149liter,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.ElectricBoiler,
                CwClass = CwClass.Class4,
                NominalPower = 0.3,
                InstallationLocation = InstallationLocation.OutsideTheEnergySausage_Or_HeatedSpace,
                YearOfInstallation = 2021,
                CalculateAuxilaryEnergy = false
            });

            // The gas boiler's 100–149 liter vessel class and the electric boiler's 135–149 liter
            // class overlap, while the one storage entry below is 150.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfStorageSystem = Rg.TypeOfStorageVessel.Separate,
                TypeOfIndirectHeatedVessel = Rg.TypeOfIndirectHeatedVessel.V100_149liter,
                Fuel = Rg.EnergyCarrierEnum.Gas_hs,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HighEfficiencyBoiler,
                CwClass = CwClass.Class4,
                NominalPower = 10,
                CalculateAuxilaryEnergy = true
            });

            V.StorageSystems.Add(new Rg.HotWaterStorage()
            {
                EnergyLabel = EnergyLabel.c,
                EnvironmentOfStorage = Rg.Environment.Unknown,
                HoldingCapacity = 150,
                LossesDueToConnections = LossesDueToConnections.Unknown,
                NumberOfDevices = 1,
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406u is the heat pump water heater of case 406o with only nominal power 2 set.
        /// Efficiency, COP and renewable energy are left at their defaults, and it is not a combi
        /// device.
        /// </summary>
        private static void AddHotWaterSystemEPW406u(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5.5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_GreaterThanOrEqualTo300Liters,
                IsCombiDevice = false,
                NominalPower = 2
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406v is case 406u with IsCombiDevice true and auxiliary energy calculated.
        /// Comparing the two isolates the effect of those two flags.
        /// </summary>
        private static void AddHotWaterSystemEPW406v(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5.5,
                A_g_si_W = Zone.A_g,
            };

            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_GreaterThanOrEqualTo300Liters,
                IsCombiDevice = true,
                NominalPower = 2,
                CalculateAuxilaryEnergy = true
            });

            Zone.HotWaterInput.Add(V);
        }
        /// <summary>
        /// Case 406w is a combi heat pump water heater with nominal power 1.5, Efficiency 3 and an
        /// explicit f_prac of 0.95. It is the only case here that sets f_prac.
        /// </summary>
        private static void AddHotWaterSystemEPW406w(Rg.ClimateZone Zone)
        {
            Rg.HotWaterSystem V = new Rg.HotWaterSystem()
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5.5,
                A_g_si_W = Zone.A_g,
            };

            // AnnualRenewableEnergy is given to seven decimals here, where cases 406o and 406p use
            // the round value 1000. COPHeatPump is not set, unlike those two cases.
            V.GenerationSystems.Add(new Rg.HotWaterGeneration()
            {
                TypeOfInstallation = Rg.TypeOfInstallation.Individual,
                Fuel = Rg.EnergyCarrierEnum.Elektra,
                NumberOfDevices = 1,
                IndividualDeviceType = Rg.IndividualDeviceType.HeatPumpWaterHeater_GreaterThanOrEqualTo300Liters,
                NominalPower = 1.5,
                Efficiency = 3,
                f_prac = 0.95,
                AnnualRenewableEnergy = 801.1639177,
                CalculateAuxilaryEnergy = true,
                IsCombiDevice = true,
            });

            Zone.HotWaterInput.Add(V);
        }
        #endregion
    }
}
