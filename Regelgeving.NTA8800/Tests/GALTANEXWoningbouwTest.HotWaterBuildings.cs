/*
 * Builds the in-memory building models for the hot water cases (EPW403–EPW407) and solar power
 * cases (EPW501) of the partial GALTANEXWoningbouwTest class. Each GenerateTestBuilding method
 * starts from CreateTestBuilding and attaches a newly built calculation zone to the first climate
 * zone. It then calls the heating, hot water and ventilation helpers for that case, and in a few
 * cases a cooling or PV helper as well. Case-specific values are assigned after those helper
 * calls, so they override whatever the helpers set on the same objects. Those values reach objects
 * through index 0, so the lists they index must be non-empty at that point.
 * GenerateTestingZoneEPW001 supplies the shared calculation zone used by nearly every case.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using Regelgeving.Rapportage;
using Regelgeving.Common.Visitors;
using System.Reflection;
using System.Collections.Generic;
using Xunit;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        #region EPW403a

            /// <summary>
            /// Baseline hot water case: the EPW001 zone, heating and ventilation combined with the
            /// EPW403a hot water system and no further overrides. EPW403b and EPW403c start from
            /// this same setup.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW403a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW403a");             
                // Each call returns a new CalculationZone, so no two test buildings share a
                // calculation zone object.
                CalculationZone ca = GenerateTestingZoneEPW001();
                // Assumes CreateTestBuilding gives the building at least one climate zone; the
                // whole case is built inside the first one.
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                // The heating, hot water and ventilation helpers each receive the climate zone and
                // configure it in place. Across the EPW403–EPW405 cases only the hot water helper
                // varies.
                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW403a(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }

        #endregion

        #region EPW403b

            /// <summary>
            /// Same setup as EPW403a; only the first shower heat recovery unit is changed
            /// afterwards.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW403b()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW403b");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW403a(cz);
                AddVentilationSystemEPW001(cz);
                
                // Index 0 needs at least one hot water input and one shower heat recovery unit to
                // exist after AddHotWaterSystemEPW403a; with an empty list the indexer throws.
                cz.HotWaterInput[0].ShowerHeatRecoveryUnits[0].OrientationShowerHeatRecoveryUnit = 0.2;
                // Set together with the 0.2 value above, so this case changes the orientation
                // value and the connection method at the same time.
                cz.HotWaterInput[0].ShowerHeatRecoveryUnits[0].ConnectionMethod = ShowerHeatRecoveryUnitConnectionMethod.ToDhwShowerBath;

                return nta8800Building;
            }
            #endregion

        #region EPW403c

            /// <summary>
            /// Second variant of EPW403a. It differs from EPW403b only in the two shower heat
            /// recovery unit values set below.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW403c()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW403c");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW403a(cz);
                AddVentilationSystemEPW001(cz);
                
                // 0.45 here against 0.2 in EPW403b, and PreHeatingDhwShowerBathAfterCompletion
                // against ToDhwShowerBath. The two cases therefore cover different combinations of
                // both settings.
                cz.HotWaterInput[0].ShowerHeatRecoveryUnits[0].OrientationShowerHeatRecoveryUnit = 0.45;
                cz.HotWaterInput[0].ShowerHeatRecoveryUnits[0].ConnectionMethod = ShowerHeatRecoveryUnitConnectionMethod.PreHeatingDhwShowerBathAfterCompletion;

                return nta8800Building;
            }
            #endregion

        #region EPW404a

            /// <summary>
            /// Uses the EPW404a hot water helper with no overrides. EPW404c reuses that helper and
            /// then reconfigures its storage and generation entries.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW404a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW404a");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW404a(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }
            #endregion

        #region EPW404b
            /// <summary>
            /// The only EPW404 case with its own hot water helper, and the only one that changes
            /// the heating generator.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW404b()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW404b");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW404b(cz);
                AddVentilationSystemEPW001(cz);
                // Assigned after AddHeatingSystemEPW001, so it replaces the value that helper gave
                // the generator; Generators must hold at least one entry here.
                cz.HeatingInput.Generators[0].InsideThermalEnvelope = false;
                return nta8800Building;
            }
            #endregion

        #region EPW404c

            /// <summary>
            /// Starts from the EPW404a hot water system and makes it an individual gas combi setup
            /// by overriding the first storage system and the first generation system.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW404c()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW404c");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW404a(cz);
                AddVentilationSystemEPW001(cz);

                // Marks the hot water input itself as individual. The storage and generation
                // values below all go on index 0 and replace what AddHotWaterSystemEPW404a set
                // there.
                cz.HotWaterInput[0].IndividualInstallation = true;
                cz.HotWaterInput[0].StorageSystems[0].HotOrBoilingWaterTapPresent = true;
                // The vessel loss of 2.08, the connection losses and the energy label together
                // replace the storage values that came from the helper.
                cz.HotWaterInput[0].StorageSystems[0].SpecificVesselLosses = 2.08;
                cz.HotWaterInput[0].StorageSystems[0].LossesDueToConnections = LossesDueToConnections.Assembly;
                cz.HotWaterInput[0].StorageSystems[0].EnergyLabel = EnergyLabel.B;

                // Fuel, storage vessel type, installation type and device type all go on the first
                // generation system, which must therefore exist after AddHotWaterSystemEPW404a.
                cz.HotWaterInput[0].GenerationSystems[0].Fuel = EnergyCarrierEnum.Gas;
                cz.HotWaterInput[0].GenerationSystems[0].TypeOfStorageSystem = TypeOfStorageVessel.Normal;
                cz.HotWaterInput[0].GenerationSystems[0].TypeOfInstallation = TypeOfInstallation.Combi;
                cz.HotWaterInput[0].GenerationSystems[0].IndividualDeviceType = IndividualDeviceType.GasBoilerAtmosphericHRe2;
                return nta8800Building;
            }
            #endregion

        #region EPW405a

            /// <summary>
            /// The four EPW405 cases differ only in which hot water helper they call; all four use
            /// the EPW001 zone, heating and ventilation unchanged.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW405a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW405a");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW405a(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }
            #endregion

        #region EPW405b

            /// <summary>
            /// Same as EPW405a except for the EPW405b hot water helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW405b()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW405b");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW405b(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }
            #endregion

        #region EPW405c

            /// <summary>
            /// Same as EPW405a except for the EPW405c hot water helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW405c()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW405c");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW405c(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }
            #endregion

        #region EPW405d

            /// <summary>
            /// Same as EPW405a except for the EPW405d hot water helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW405d()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW405d");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW405d(cz);
                AddVentilationSystemEPW001(cz);
                return nta8800Building;
            }
            #endregion

        #region EPW406a

            /// <summary>
            /// Uses the plain EPW001 hot water system and swaps the device type and Cw class of its
            /// first generator, keeping everything else from that helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406a");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                // Overrides the device type set by AddHotWaterSystemEPW001; EPW406g overrides the
                // same field with Direct instead.
                cz.HotWaterInput[0].GenerationSystems[0].IndividualDeviceType = IndividualDeviceType.SpaceHeater1992;
                cz.HotWaterInput[0].GenerationSystems[0].CwClass = CwClass.CwClass3;
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }

        #endregion

        #region EPW406g

            /// <summary>
            /// Also starts from the EPW001 hot water system. It then gives the first generator a
            /// Direct device type, a holding capacity, an installation year, a boiler environment
            /// and the auxiliary energy flag.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406g()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406g");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                cz.HotWaterInput[0].GenerationSystems[0].IndividualDeviceType = IndividualDeviceType.Direct;
                // The holding capacity of 100 and the installation year of 1990 are this case's
                // inputs for the device, and they replace any values the helper gave.
                cz.HotWaterInput[0].GenerationSystems[0].HoldingCapacity = 100;
                cz.HotWaterInput[0].GenerationSystems[0].YearOfInstallation = 1990;
                // The fully qualified name is needed because with using System in scope, a bare
                // Environment would be ambiguous with System.Environment.
                cz.HotWaterInput[0].GenerationSystems[0].EnvironmentGasBoiler = Regelgeving.NTA8800Data.Environment.Outside;
                cz.HotWaterInput[0].GenerationSystems[0].CalculateAuxilaryEnergy = true;
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }

        #endregion

        #region EPW406i

            /// <summary>
            /// Places the EPW001 zone in a climate zone and building of 384 spread over four
            /// floors, and sets the building-level position, layer and floor type here. Heating and
            /// hot water come from the EPW406i helpers. EPW406j and EPW406k copy this whole setup.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406i()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406i");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                // These building-level values are set after the zone is attached and replace
                // whatever CreateTestBuilding assigned.
                nta8800Building.BuildingPosition = BuildingPositionEnum.Eindgeval;
                nta8800Building.BuildingLayer = BuildingLayerEnum.Meerlaags;
                nta8800Building.FloorType = FloorTypeEnum.BeganeGrondVloerBoven;

                // 384 is four times ca's 96, the same factor as the four floors set below.
                nta8800Building.A_g = 384;
                nta8800Building.Height = 10.8;
                nta8800Building.NumberOfFloors = 4;

                // cz.A_g is set to the same 384 as the building, and it is the divisor for
                // f_gebouw further down.
                cz.A_g = 384;
                // Empties the floor list of the first calculation zone. When that zone is ca, this
                // drops the "bg vloer" ground floor added by GenerateTestingZoneEPW001.
                cz.CalculationZones[0].Floors = new List<NTA8800Floor>();
                cz.PartOfResidentialBuilding = true;
                cz.N_woon = 1;
                // Changes the floor-layer count of the first vertical conduit to 1. When the zone
                // is ca, that conduit is the "default conduit" created with 2.
                cz.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;
                // Needed because GenerateTestingZoneEPW001 returns the zone with
                // PartOfResidentialBuilding set to false.
                ca.PartOfResidentialBuilding = true;

                AddHeatingSystemEPW406i(cz);
                AddHotWaterSystemEPW406i(cz);
                AddVentilationSystemEPW001(cz);

                // Runs after AddHeatingSystemEPW406i, so it overrides any f_gebouw that helper
                // set. The value divides ca's A_g of 96 by the 384 given to cz.
                cz.HeatingInput.f_gebouw = ca.A_g / cz.A_g;

                // 96 equals ca.A_g, so f_gebouw_si_W on the next line comes out as 96 / 96 = 1.
                // That line must follow this one because it reads the value stored here.
                cz.HotWaterInput[0].A_g_si_W = 96;
                cz.HotWaterInput[0].f_gebouw_si_W = ca.A_g / cz.HotWaterInput[0].A_g_si_W;

                return nta8800Building;
            }

        #endregion

            #region EPW406j

            /// <summary>
            /// EPW406i's setup with a COP of 3.5 and a P_ls of 0.03 added on the first hot water
            /// generator. The area ratios at the end are computed the same way as in EPW406i.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406j()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406j");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                nta8800Building.BuildingPosition = BuildingPositionEnum.Eindgeval;
                nta8800Building.BuildingLayer = BuildingLayerEnum.Meerlaags;
                nta8800Building.FloorType = FloorTypeEnum.BeganeGrondVloerBoven;

                nta8800Building.A_g = 384;
                nta8800Building.Height = 10.8;
                nta8800Building.NumberOfFloors = 4;

                cz.A_g = 384;
                cz.CalculationZones[0].Floors = new List<NTA8800Floor>();
                cz.PartOfResidentialBuilding = true;
                cz.N_woon = 1;
                cz.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;
                ca.PartOfResidentialBuilding = true;

                AddHeatingSystemEPW406i(cz);
                AddHotWaterSystemEPW406i(cz);

                // Set after AddHotWaterSystemEPW406i, so the values replace the helper's; the
                // generator list must be non-empty at this point.
                cz.HotWaterInput[0].GenerationSystems[0].COPHeatPump = 3.5;
                cz.HotWaterInput[0].GenerationSystems[0].P_ls = 0.03;
                AddVentilationSystemEPW001(cz);

                cz.HeatingInput.f_gebouw = ca.A_g / cz.A_g;

                cz.HotWaterInput[0].A_g_si_W = 96;
                cz.HotWaterInput[0].f_gebouw_si_W = ca.A_g / cz.HotWaterInput[0].A_g_si_W;

                return nta8800Building;
            }

            #endregion

            #region EPW406k

            /// <summary>
            /// EPW406i's setup plus the EPW406k cooling helper and a PassiveCooling heat source on
            /// the first hot water generator. It uses the same COP and P_ls as EPW406j.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406k()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406k");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                nta8800Building.BuildingPosition = BuildingPositionEnum.Eindgeval;
                nta8800Building.BuildingLayer = BuildingLayerEnum.Meerlaags;
                nta8800Building.FloorType = FloorTypeEnum.BeganeGrondVloerBoven;

                nta8800Building.A_g = 384;
                nta8800Building.Height = 10.8;
                nta8800Building.NumberOfFloors = 4;

                cz.A_g = 384;
                cz.CalculationZones[0].Floors = new List<NTA8800Floor>();
                cz.PartOfResidentialBuilding = true;
                cz.N_woon = 1;
                cz.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;
                ca.PartOfResidentialBuilding = true;

                AddHeatingSystemEPW406i(cz);
                // Only this case adds a cooling system, alongside the PassiveCooling heat source
                // chosen for the hot water generator below.
                AddCoolingSystemEPW406k(cz);
                AddHotWaterSystemEPW406i(cz);

                cz.HotWaterInput[0].GenerationSystems[0].HeatSource = HeatSourceType.PassiveCooling;
                cz.HotWaterInput[0].GenerationSystems[0].COPHeatPump = 3.5;
                cz.HotWaterInput[0].GenerationSystems[0].P_ls = 0.03;
                AddVentilationSystemEPW001(cz);

                cz.HeatingInput.f_gebouw = ca.A_g / cz.A_g;

                cz.HotWaterInput[0].A_g_si_W = 96;
                cz.HotWaterInput[0].f_gebouw_si_W = ca.A_g / cz.HotWaterInput[0].A_g_si_W;

                return nta8800Building;
            }

            #endregion

        #region EPW406m

            /// <summary>
            /// Only the hot water helper is specific to this case; the zone, heating and
            /// ventilation are the EPW001 ones.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406m()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406m");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW406m(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }

            #endregion

        #region EPW406o

            /// <summary>
            /// Both hot water and ventilation come from EPW406o helpers. EPW406p reuses the same
            /// ventilation helper with its own hot water helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406o()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406o");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW406o(cz);
                AddVentilationSystemEPW406o(cz);

                return nta8800Building;
            }

            #endregion

        #region EPW406p

            /// <summary>
            /// Shares the EPW406o ventilation helper with the previous case and differs from it
            /// only in the EPW406p hot water helper.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406p()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406p");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW406p(cz);
                AddVentilationSystemEPW406o(cz);

                return nta8800Building;
            }

            #endregion

        #region EPW406t

            /// <summary>
            /// Heating and hot water both come from EPW406t helpers, while ventilation stays
            /// EPW001.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406t()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406t");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW406t(cz);
                AddHotWaterSystemEPW406t(cz);
                AddVentilationSystemEPW001(cz);
                return nta8800Building;
            }
            #endregion

        #region EPW406u

            /// <summary>
            /// The only case here that changes the building's construction and renovation years,
            /// both set to 1900 before the zone is attached. Heating stays EPW001, while hot water
            /// and ventilation use the EPW406u helpers.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406u()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406u");
                nta8800Building.ConstructionYear = 1900;
                nta8800Building.RenovationYear = 1900;

                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW406u(cz);
                AddVentilationSystemEPW406u(cz);
                return nta8800Building;
            }

        #endregion

       #region EPW406v

            /// <summary>
            /// Heating, hot water and ventilation all come from the EPW406v helpers.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406v()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406v");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW406v(cz);
                AddHotWaterSystemEPW406v(cz);
                AddVentilationSystemEPW406v(cz);
                return nta8800Building;
            }
            #endregion

       #region EPW406w

            /// <summary>
            /// Heating, hot water and ventilation all come from the EPW406w helpers; EPW406x reuses
            /// the ventilation one.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406w()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406w");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW406w(cz);
                AddHotWaterSystemEPW406w(cz);
                AddVentilationSystemEPW406w(cz);
                return nta8800Building;
            }
            #endregion

       #region EPW406x

            /// <summary>
            /// Uses the EPW406x heating and hot water helpers with the EPW406w ventilation helper,
            /// then adjusts two ventilation values.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW406x()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW406x");             
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW406x(cz);
                AddHotWaterSystemEPW406x(cz);
                AddVentilationSystemEPW406w(cz);

                // Assigned after AddVentilationSystemEPW406w, so both values replace any the
                // helper set; q_v_hp_H and q_v_hp_W get the same 180.
                cz.VentilationInput.q_v_hp_H = 180;
                cz.VentilationInput.q_v_hp_W = 180;
                return nta8800Building;
            }
            #endregion

            #region EPW407a

            /// <summary>
            /// Scales the case up to a building of twelve floors with N_woon of 48. It uses
            /// GenerateTestingZoneEPW407a instead of the EPW001 zone and marks the building as not
            /// existing.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW407a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW407a");             
                CalculationZone ca = GenerateTestingZoneEPW407a();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                nta8800Building.ExistingBuilding = false;
                // 384 * 12 = 4608. It is written as a product so the factor of twelve stays
                // visible, and cz.A_g below uses the same expression.
                nta8800Building.A_g = 384 * 12;
                nta8800Building.BuildingLayer = BuildingLayerEnum.Meerlaags;
                nta8800Building.FloorType = FloorTypeEnum.BeganeGrondVloerOnder;
                nta8800Building.Height = 32.4;
                nta8800Building.Width = 64;
                nta8800Building.Length = 6;
                nta8800Building.NumberOfFloors = 12;

                cz.PartOfResidentialBuilding = true;
                cz.A_g = 384 * 12;
                // The 48 for N_woon is repeated as the generator's NumberOfDevices and the hot
                // water N_sys below. Both are set after their helpers, so they replace the
                // helpers' values.
                cz.N_woon = 48;

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                AddVentilationSystemEPW001(cz);
                cz.HeatingInput.Generators[0].NumberOfDevices = 48;
                cz.HotWaterInput[0].N_sys = 48;
                return nta8800Building;
            }

            #endregion

            #region EPW407b

            /// <summary>
            /// Same building as EPW407a, but the heating changes: the installation is not
            /// individual, the generator sits outside the thermal envelope, NominalLoad is 100 and
            /// the pump's auxiliary energy is excluded. Hot water comes from the EPW407b helper
            /// instead of EPW001.
            /// </summary>
            private NTA8800Building GenerateTestBuildingEPW407b()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW407b");             
                CalculationZone ca = GenerateTestingZoneEPW407a();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                nta8800Building.ExistingBuilding = false;
                nta8800Building.A_g = 384 * 12;
                nta8800Building.BuildingLayer = BuildingLayerEnum.Meerlaags;
                nta8800Building.FloorType = FloorTypeEnum.BeganeGrondVloerOnder;
                nta8800Building.Height = 32.4;
                nta8800Building.Width = 64;
                nta8800Building.Length = 6;
                nta8800Building.NumberOfFloors = 12;

                cz.PartOfResidentialBuilding = true;
                cz.A_g = 384 * 12;
                cz.N_woon = 48;

                AddHeatingSystemEPW001(cz);
                // These heating overrides come after AddHeatingSystemEPW001 and before
                // AddHotWaterSystemEPW407b, so the hot water helper runs against the already
                // changed heating input.
                cz.HeatingInput.IndividualInstallation = false;
                cz.HeatingInput.Generators[0].InsideThermalEnvelope = false;
                cz.HeatingInput.Generators[0].NominalLoad = 100;
                cz.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = false;
                AddHotWaterSystemEPW407b(cz);
                AddVentilationSystemEPW001(cz);

                return nta8800Building;
            }


            #endregion


            //zonnestroom
        #region EPW501a

            private NTA8800Building GenerateTestBuildingEPW501a()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW501a");
                // Solar power cases EPW501a to EPW501c keep the EPW001 zone and systems and differ
                // only in the PV helper called last. EPW501d also uses its own hot water helper.
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                AddVentilationSystemEPW001(cz);

                // The PV system is added after heating, hot water and ventilation, as in every
                // EPW501 case.
                AddPVSystemEPW501a(cz);
                return nta8800Building;
            }
            #endregion

        #region EPW501b

            private NTA8800Building GenerateTestBuildingEPW501b()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW501b");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                AddVentilationSystemEPW001(cz);

                // Only the PV helper differs from EPW501a.
                AddPVSystemEPW501b(cz);
                return nta8800Building;
            }
            #endregion

        #region EPW501c

            private NTA8800Building GenerateTestBuildingEPW501c()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW501c");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                AddHotWaterSystemEPW001(cz);
                AddVentilationSystemEPW001(cz);

                // Only the PV helper differs from EPW501a.
                AddPVSystemEPW501c(cz);
                return nta8800Building;
            }
            #endregion

        #region EPW501d

            private NTA8800Building GenerateTestBuildingEPW501d()
            {
                //create del1 building
                NTA8800Building nta8800Building = CreateTestBuilding("EPW501d");
                CalculationZone ca = GenerateTestingZoneEPW001();
                ClimateZone cz = nta8800Building.ClimateZones[0];
                cz.CalculationZones.Add(ca);

                AddHeatingSystemEPW001(cz);
                // Unlike the other EPW501 cases, the hot water system comes from a case-specific
                // helper.
                AddHotWaterSystemEPW501d(cz);
                AddVentilationSystemEPW001(cz);

                AddPVSystemEPW501d(cz);
                return nta8800Building;
            }
            #endregion

        #region support methods

        /// <summary>
        /// Builds the shared calculation zone used by most cases. It has A_g 96, N_woon and
        /// N_woon_zi of 1, a roof, a ground floor, four facades, four south windows, one
        /// uninsulated vertical conduit and one Woonfunctie usage function. A new CalculationZone
        /// is created on each call, so callers can change the result without affecting other cases.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW001()
        {
            // A_g of 96 here is repeated as the usage function area at the end of the method.
            CalculationZone ca = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1,
                IsDomesticFunction = true
            };
            // The roof and the ground floor share the same first numeric argument, 48. The ground
            // floor goes through CreateFloor, and it is the entry that EPW406i, EPW406j and
            // EPW406k discard by emptying the floor list.
            ca.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Exterieur,
                               OrientatieEnum.NietVanToepassing, 48, 6, 0.1, 0.04, 0, 0));
            ca.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.BeganeGrondvloer, BegrenzingTypeEnum.Aarde,
                                OrientatieEnum.NietVanToepassing, 48, 6, 0.17, 0.04, 0, 28));
            // Four facades, one per orientation. South, east, west and north take 19.2, 32.4, 32.4
            // and 43.2 as their first numeric argument, and their other arguments are the same.
            ca.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Exterieur,
                                OrientatieEnum.Zuid, 19.2, 6, 0.13, 0.04, 0, 90));
            ca.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Exterieur,
                                OrientatieEnum.Oost, 32.4, 6, 0.13, 0.04, 0, 90));
            ca.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Exterieur,
                                OrientatieEnum.West, 32.4, 6, 0.13, 0.04, 0, 90));
            ca.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Exterieur,
                                OrientatieEnum.Noord, 43.2, 6, 0.13, 0.04, 0, 90));

            // Four windows with identical arguments, all facing south.
            ca.Windows.Add(CreateGlassPart("raam 1", CommonData.EnvelopePartType.Window, BegrenzingTypeEnum.Exterieur, OrientatieEnum.Zuid,
                6, 0.13, 0.04, 1.8, 0.7, 90));
            ca.Windows.Add(CreateGlassPart("raam 2", CommonData.EnvelopePartType.Window, BegrenzingTypeEnum.Exterieur, OrientatieEnum.Zuid,
                6, 0.13, 0.04, 1.8, 0.7, 90));
            ca.Windows.Add(CreateGlassPart("raam 3", CommonData.EnvelopePartType.Window, BegrenzingTypeEnum.Exterieur, OrientatieEnum.Zuid,
                6, 0.13, 0.04, 1.8, 0.7, 90));
            ca.Windows.Add(CreateGlassPart("raam 4", CommonData.EnvelopePartType.Window, BegrenzingTypeEnum.Exterieur, OrientatieEnum.Zuid,
                6, 0.13, 0.04, 1.8, 0.7, 90));

            //add part of construction: vertical conduit
            ca.VerticalConduits.Add(new VerticalConduit
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            });
            // NumberOfFloors of 2 matches the N_FloorLayer of 2 given to the conduit above.
            ca.NumberOfFloors = 2;
            // False here; EPW406i, EPW406j and EPW406k set it to true on the returned zone.
            ca.PartOfResidentialBuilding = false;
            ca.ConstructionMass = ConstructionMassType.Four;
            ca.LoweredCeiling = false;

            // The area of 96 equals the A_g set at the top, so change both together.
            ca.UsageFunctions.Add(new UsageFunction { Area = 96, Function = GebruiksfunctieEnum.Woonfunctie });
            // The zone is returned unattached; each caller adds it to a climate zone itself.
            return ca;
        }

        #endregion

    }
}
