/*
 * Fixture half of a partial test class that builds NTA 8800 building inputs and checks calculated
 * outputs. CreateTestBuilding returns a fixed detached dwelling with exactly one climate zone. The
 * Add helpers then equip a zone with a cooling system or PV modules. Each one replaces the zone's
 * whole CoolingInput or ProductionInput, so calling two cooling helpers or two PV helpers on one
 * zone keeps only the last. CreateGlassPart and CreateFloor both build their underlying part
 * through CreateEnvelopePart. The CheckMainResults overloads chain: each longer one runs the
 * shorter one and then asserts one more value read from Building.Results.
 */
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800.Tests
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;


    [TestClass]
    public partial class GALTANEXWoningbouwTest
    {
        /// <summary>
        /// Returns a new building on every call, so tests cannot leak changes into each other. The
        /// geometry is consistent: Width 6 by Length 8 gives 48 per floor, and with NumberOfFloors
        /// 2 that gives 96, which equals A_g.
        /// </summary>
        private static NTA8800Building CreateTestBuilding(string Description)
        {
            var Building = new NTA8800Building();
            Building.Description = Description;
            Building.BuildingLayer = BuildingLayerEnum.Detached;
            Building.BuildingPosition = BuildingPositionEnum.Intermediate;
            Building.ConstructionYear = 2021;
            Building.RenovationYear = 2021;
            Building.NumberOfFloors = 2;
            Building.A_g = 96;

            Building.Width = 6;
            Building.Length = 8;
            // Spread over NumberOfFloors 2, this height gives 2.7 per floor.
            Building.Height = 5.4; // theoretische waarde

            Building.FloorType = FloorTypeEnum.Concrete_construction_ShallowSoilDrying;
            Building.RoofType = RoofTypeEnum.Heavy_construction;
            Building.GroundFloorSoil = true;

            // Assigning a new list drops any earlier zones. The one zone's A_g of 96 equals the
            // building's A_g, and N_woon is 1.
            Building.ClimateZones = new List<ClimateZone>();
            Building.ClimateZones.Add(new ClimateZone { Description = "Klimatiseringszone", A_g = 96, N_woon = 1 });

            return Building;
        }

        /// <summary>
        /// The three indicators use a tolerance of 0.005, so an expected 50.000 accepts 50.004 and
        /// fails at 50.006. The E_PTot total uses the much tighter 0.00005.
        /// </summary>
        private void CheckMainResults(NTA8800Building Building, double Beng1, double Beng2, double Beng3, double EPTot)
        {
            double epsilon = 0.005;
            double epsilon0 = 0.00005;
            Assert.AreEqual(Beng1, Building.Results.Ewe_HC_nd_ventsysC1, epsilon);
            Assert.AreEqual(Beng2, Building.Results.Ewe_PTot, epsilon);
            Assert.AreEqual(Beng3, Building.Results.RER_PrenTot, epsilon);
            // E_PTot is a series, and the LINQ Sum totals all its entries before the comparison,
            // so an error in one entry can be offset by another.
            Assert.AreEqual(EPTot, Building.Results.E_PTot.Sum(), epsilon0);
        }

        /// <summary>
        /// Adds the TO_juli check with the coarse 0.005 tolerance. Any failure in the base overload
        /// stops the test before this value is read.
        /// </summary>
        private void CheckMainResults(NTA8800Building Building, double Beng1, double Beng2, double Beng3, double EPTot, double TOjul)
        {
            double epsilon = 0.005;
            CheckMainResults(Building, Beng1, Beng2, Beng3, EPTot);
            Assert.AreEqual(TOjul, Building.Results.TO_juli, epsilon);
        }

        /// <summary>
        /// Extends the TO_juli overload with a W_aux_tot check. Like E_PTot, it is summed over all
        /// entries and compared within 0.00005.
        /// </summary>
        private void CheckMainResults(NTA8800Building Building, double Beng1, double Beng2, double Beng3, double EPTot, double TOjul, double Waux)
        {
            double epsilon0 = 0.00005;
            CheckMainResults(Building, Beng1, Beng2, Beng3, EPTot, TOjul);
            Assert.AreEqual(Waux, Building.Results.W_aux_tot.Sum(), epsilon0);
        }

        /* verblijfsgebied EPW303a */
        private static void AddCoolingSystemEPW303a(ClimateZone Zone)
        {
            // The replacement system is individual, with regular hydraulic tuning, normal control,
            // no valid control certificate and f_gebouw 1.0. The other two cooling helpers use the
            // same settings.
            Zone.CoolingInput = new CoolingSystem { CoolingSystemPresent = true, IndividualInstallation = true, HydraulicTuning = HydraulicTuningCoolingEnum.Regular, TemperatureControl = TemperatureControlCoolingEnum.Normal, ValidCertificateControl = false, f_gebouw = 1.0 };

            Zone.CoolingInput.Generators = new List<CoolingGenerator>();
            // The only generator is gas-fired absorption cooling, with no NominalLoad given.
            CoolingGenerator generator = new CoolingGenerator { GeneratorType = CoolingGeneratorTypeEnum.AbsorptionCooling, EnergyCarrier = EnergyCarrierEnum.Gas };
            Zone.CoolingInput.Generators.Add(generator);

            // Design supply 12 and return 16 give a spread of 4. All three cooling helpers use the
            // same emission.
            Zone.CoolingInput.Emission = new CoolingEmission { EmissionType = CoolingEmissionTypeEnum.RadiatorCooling, DesignSupplyTemperature = 12, DesignReturnTemperature = 16 };
            Zone.CoolingInput.Distribution = new CoolingDistribution { AuxilaryEnergyPumpIncluded = false, InsulationYear = InstallationPeriodEnum.NEN5128_2017, PipingInUncooledSpaces = false, InsulatedPiping = true, InsulatedValves = true };
        }

        /* verblijfsgebied EPW303d */
        private static void AddCoolingSystemEPW303d(ClimateZone Zone)
        {
            // Same system header as EPW303a. This variant differs in its generator list and in its
            // distribution.
            Zone.CoolingInput = new CoolingSystem { CoolingSystemPresent = true, IndividualInstallation = true, HydraulicTuning = HydraulicTuningCoolingEnum.Regular, TemperatureControl = TemperatureControlCoolingEnum.Normal, ValidCertificateControl = false, f_gebouw = 1.0 };

            Zone.CoolingInput.Generators = new List<CoolingGenerator>();
            // First generator installed is the 'free cooling unit', by convention the 1st gen have to be in the list if there is free cooling
            CoolingGenerator generator1 = new CoolingGenerator { GeneratorType = CoolingGeneratorTypeEnum.Free_cooling_with_recooling, SystemTypeFreeCooling = FreeCoolingType.DryCoolerMediaRecooling, EnergyCarrier = EnergyCarrierEnum.TapWarm, NominalLoad = 2.0 };
            Zone.CoolingInput.Generators.Add(generator1);
            // Both generators use EnergyCarrierEnum.TapWarm, as does the generator in EPW406k.
            CoolingGenerator generator = new CoolingGenerator { GeneratorType = CoolingGeneratorTypeEnum.ElektricityCompanionDriveCooling, EnergyCarrier = EnergyCarrierEnum.TapWarm, NominalLoad = 8.0 };
            Zone.CoolingInput.Generators.Add(generator);

            // Only this helper sets CondensorType (wet cooling). The other two distributions leave
            // it at whatever CoolingGenerator's sibling type CoolingDistribution defaults to.
            Zone.CoolingInput.Distribution = new CoolingDistribution { AuxilaryEnergyPumpIncluded = false, InsulationYear = InstallationPeriodEnum.NEN5128_2017, PipingInUncooledSpaces = false, InsulatedPiping = true, InsulatedValves = true, CondensorType = CondensorSystemType.Wet_cooling };

            Zone.CoolingInput.Emission = new CoolingEmission { EmissionType = CoolingEmissionTypeEnum.RadiatorCooling, DesignSupplyTemperature = 12, DesignReturnTemperature = 16 };
        }

        /* verblijfsgebied EPW406k */
        private static void AddCoolingSystemEPW406k(ClimateZone Zone)
        {
            Zone.CoolingInput = new CoolingSystem { CoolingSystemPresent = true, IndividualInstallation = true, HydraulicTuning = HydraulicTuningCoolingEnum.Regular, TemperatureControl = TemperatureControlCoolingEnum.Normal, ValidCertificateControl = false, f_gebouw = 1.0 };

            Zone.CoolingInput.Generators = new List<CoolingGenerator>();
            // Unlike in EPW303d, NominalLoad is not set here, so the generator keeps the type's
            // default.
            CoolingGenerator generator = new CoolingGenerator { GeneratorType = CoolingGeneratorTypeEnum.ElektricityCompanionDriveCooling, EnergyCarrier = EnergyCarrierEnum.TapWarm };
            Zone.CoolingInput.Generators.Add(generator);

            Zone.CoolingInput.Emission = new CoolingEmission { EmissionType = CoolingEmissionTypeEnum.RadiatorCooling, DesignSupplyTemperature = 12, DesignReturnTemperature = 16 };
            Zone.CoolingInput.Distribution = new CoolingDistribution { AuxilaryEnergyPumpIncluded = false, InsulationYear = InstallationPeriodEnum.NEN5128_2017, PipingInUncooledSpaces = false, InsulatedPiping = true, InsulatedValves = true };
        }


        /// <summary>
        /// Each PV helper creates a fresh Production and adds to its PvModules straight away. This
        /// relies on a new Production already holding a PvModules list, or Add would throw a
        /// NullReferenceException.
        /// </summary>
        private static void AddPVSystemEPW501a(ClimateZone Zone)
        {
            Zone.ProductionInput = new Production();

            // Gives TypeOfPvModule but no WattPeakPerM2, whereas EPW501b gives only WattPeakPerM2
            // and EPW501d gives both.
            PvModule Module = new PvModule { Surface = 16.0, TypeOfPvModule = TypeOfPvModule.CrystallineSilicon, Orientation = OrientatieEnum.Zuid_west, Inclination = 30, TypeOfIntegrationAndVentilationOfSolarPanels = TypeOfIntegrationAndVentilationOfSolarPanels.PanelsOnFacade, TypeOfObstruction = TypeOfObstruction.NoObstructions };
            Zone.ProductionInput.PvModules.Add(Module);
        }

        private static void AddPVSystemEPW501b(ClimateZone Zone)
        {
            Zone.ProductionInput = new Production();

            // Two modules with different peak ratings, orientations and mounting. Their surfaces
            // of 16.0 and 3.2 add up to 19.2.
            PvModule Module = new PvModule { Surface = 16.0, WattPeakPerM2 = 170, Orientation = OrientatieEnum.Oost, Inclination = 45, TypeOfIntegrationAndVentilationOfSolarPanels = TypeOfIntegrationAndVentilationOfSolarPanels.PanelsOnSlopedRoof_collective_integration, TypeOfObstruction = TypeOfObstruction.NoObstructions };
            Zone.ProductionInput.PvModules.Add(Module);

            // This second module is the only one across the PV helpers with an obstruction other
            // than NoObstructions.
            Module = new PvModule { Surface = 3.2, WattPeakPerM2 = 140, Orientation = OrientatieEnum.Zuid_oost, Inclination = 30, TypeOfIntegrationAndVentilationOfSolarPanels = TypeOfIntegrationAndVentilationOfSolarPanels.PanelsOnTerrain_or_in_other_topology_not_shaded, TypeOfObstruction = TypeOfObstruction.MountainsWithMoreThanMinusSixtyDegreesSouth };
            Zone.ProductionInput.PvModules.Add(Module);
        }

        private static void AddPVSystemEPW501c(ClimateZone Zone)
        {
            Zone.ProductionInput = new Production();

            // Like EPW501a, it states only the module type. It is amorphous with surface 6.40,
            // facade-mounted at inclination 15.
            PvModule Module = new PvModule { Surface = 6.40, TypeOfPvModule = TypeOfPvModule.Amorphous, Orientation = OrientatieEnum.Oost_zuid_oost, Inclination = 15, TypeOfIntegrationAndVentilationOfSolarPanels = TypeOfIntegrationAndVentilationOfSolarPanels.PanelsOnFacade, TypeOfObstruction = TypeOfObstruction.NoObstructions };
            Zone.ProductionInput.PvModules.Add(Module);
        }

        private static void AddPVSystemEPW501d(ClimateZone Zone)
        {
            Zone.ProductionInput = new Production();

            // The only PV helper that also sets TypeOfCover. It combines an amorphous type with an
            // explicit WattPeakPerM2 of 150.
            PvModule Module = new PvModule { Surface = 10, TypeOfPvModule = TypeOfPvModule.Amorphous, WattPeakPerM2 = 150, Orientation = OrientatieEnum.West_noord_west, Inclination = 60, TypeOfIntegrationAndVentilationOfSolarPanels = TypeOfIntegrationAndVentilationOfSolarPanels.PanelsOnSlopedRoof_collective_integration, TypeOfObstruction = TypeOfObstruction.NoObstructions, TypeOfCover = TypeOfCover.NoCover };
            Zone.ProductionInput.PvModules.Add(Module);
        }



        /// <summary>
        /// Copies each argument one-to-one into a new CommonData.EnvelopePart. AdjacentRoomId is
        /// always Guid.Empty, so the part is never linked to a specific adjacent room. No instance
        /// state is read.
        /// </summary>
        private Regelgeving.CommonData.EnvelopePart CreateEnvelopePart(string _Name, EnvelopePartType _PartType, BegrenzingTypeEnum _AdjacentTo, OrientatieEnum _Orientation, double _A, double _Rc, double _Rsi, double _Rse, double _U, int _Inclination)
        {
            Regelgeving.CommonData.EnvelopePart part = new Regelgeving.CommonData.EnvelopePart
            {
                Name = _Name,
                PartType = _PartType,
                AdjacentTo = _AdjacentTo,
                AdjacentRoomId = Guid.Empty,
                Orientation = _Orientation,
                A = _A,
                Rc = _Rc,
                Rsi = _Rsi,
                Rse = _Rse,
                U = _U,
                Inclination = _Inclination
            };
            return part;
        }

        private NTA8800Window CreateGlassPart(
            string _Name,
            EnvelopePartType _PartType,
            BegrenzingTypeEnum _AdjacentTo,
            OrientatieEnum _Orientation,
            double _A,
            double _Rsi,
            double _Rse,
            double _U,
            double _g_gl,
            int _Inclination
            )
        {
            // Rc is passed as 0 for glazing, so only the given U, Rsi and Rse describe its thermal
            // values.
            Regelgeving.CommonData.EnvelopePart part = CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, 0, _Rsi, _Rse, _U, _Inclination);
            // Wraps the base part through the NTA8800Window constructor, then sets the glass g_gl,
            // which the plain envelope part lacks.
            NTA8800Window glazing = new NTA8800Window(part)
            {
                g_gl = _g_gl
            };
            return glazing;
        }

        private NTA8800Floor CreateFloor(
            string _Name,
            EnvelopePartType _PartType,
            BegrenzingTypeEnum _AdjacentTo,
            OrientatieEnum _Orientation,
            double _A,
            double _Rc,
            double _Rsi,
            double _Rse,
            double _U,
            double _P)
        {
            // Floors get inclination 0 and exactly one perimeter thermal bridge of length _P with
            // a fixed Psi of 0.5. For the 6 by 8 test building the perimeter would be 2 × (6 + 8)
            // = 28.
            NTA8800Floor floor = new NTA8800Floor(CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, _Rc, _Rsi, _Rse, _U, 0))
            {
                Perimeters = new List<ThermalBridge>
                {
                    new ThermalBridge
                    {
                        Length = _P,
                        Psi = 0.5
                    }
                }
            };
            return floor;
        }
    }
}
