/*
 * Converts the hot water installations of a building model into NTA8800 calculation input.
 * CollectHotWaterSystems walks the given ids and keeps the tap water systems. For each one it
 * reads emission, distribution, conduit, storage vessel, solar, shower heat recovery and
 * circulation pump properties from the model and builds one HotWaterSystem. Generator data comes
 * from CreateAndReadGenerator, which classifies each device through private Determine helpers that
 * mostly search lower-cased Dutch text in property values or object names. Along the way it writes
 * heat pump air flow, part-time fractions and open combustion devices into the passed Ventilation
 * input and adds warnings to the validation result, so both are changed as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using DhObject;
using GalreLin;
using Environment = Regelgeving.NTA8800Data.Environment;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Holds no state of its own: data comes in through the model and the method parameters and
    /// leaves through return values, the passed Ventilation object and the validation result.
    /// </summary>
    public class HotWaterAnalysis
    {
        //----------------------------------------------------------------------
        // C\ L A S S   C\ O N S T A N T S
        //----------------------------------------------------------------------
        private const string cNTA8800 = "NTA8800";
        private const string cNTA8800ANALYSIS = "tapwater analyse";

        //----------------------------------------------------------------------
        // C\ L A S S   M\ E T H O D S
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        /// <summary>
        /// Collect all hot water systems
        /// </summary>
        /// <param name="SystemIds">List with hot water system ids</param>
        /// <param name="VentilationInput">Ventilation input data that will be updated with energy for hot water</param>
        /// <param name="Domestic">Is it a domestic building (or a non-domestic)</param>
        /// <param name="A_g_climate">Building thermal envelop floor surface</param>
        /// <param name="Result">Analysis report</param>
        /// <returns>Return list of hot water systems</returns>
        public static List<HotWaterSystem> CollectHotWaterSystems(DhInstantiesModel Model, DhBasisGuidLijst SystemIds,
            Ventilation VentilationInput, bool Domestic, double A_g_climate, RegelgevingValidatie Result)
        {
            // One entry per tap water system whose sub-system ids could be resolved. Ids that are
            // not tap water systems, or whose resolution fails, leave no entry and no message.
            var HotWaterSystemList = new List<HotWaterSystem>();
            foreach (var SystemId in SystemIds)
            {
                // Default method used for NTA8800 for multisystems
                if (RegelgevingDataExtractor.IsTapwatersysteem(Model, SystemId))
                {
                    // The individual flag goes to every generator read below. When no other
                    // classification matches, it decides between the Central and Exterior
                    // installation types.
                    var IndividualInstallation = Analysis.ReadPropertyBool(Model, SystemId, PropertyIds.SystemIndividual, false);

                    // Get all sub-system ids
                    Guid GeneratorId, DistributionId, EmissionId;
                    DhBasisGuidLijst StorageIds;
                    // Resolves the system into its storage ids, one generator, one distribution
                    // and one emission id. When this returns false the whole system is skipped.
                    if (SystemAnalysis.GetSystemIdsHotWater(Model, SystemId, out StorageIds, out GeneratorId, out DistributionId, out EmissionId))
                    {
                        // The assigned area falls back to the climate floor area when it is
                        // missing or not positive. For example, 0 with A_g_climate 150 gives 150.
                        // The area then drives the at-most-500 test below, which chooses the
                        // default pipe diameter class.
                        var A_g_si_W = Analysis.ReadPropertyDouble(Model, SystemId, Property.BuildingPartAssignedAreaHotWater, 0, true);
                        if (A_g_si_W <= 0)
                            A_g_si_W = A_g_climate;

                        // Read emission attributes
                        var EmissionPipeLengthKitchen = Analysis.ReadPropertyDistanceM(Model, EmissionId, PropertyIds.EmissionPipeLengthKitchen, 0);
                        var EmissionPipeLengthBathroom = Analysis.ReadPropertyDistanceM(Model, EmissionId, PropertyIds.EmissionPipeLengthBathroom, 0);
                        var EmissionPipeLength = Analysis.ReadPropertyDistanceM(Model, EmissionId, PropertyIds.EmissionPipeLength, 0);
                        var EmissionPipeDiameter = Analysis.ReadPropertyString(Model, EmissionId, PropertyIds.EmissionPipeDiameter, "");
                        // The kitchen diameter is picked from the diameter text. Text containing
                        // "<= 8" gives 7; otherwise text containing "<= 10" gives 9; anything
                        // else, including an empty value, gives 11.
                        var DiameterKitchen = EmissionPipeDiameter.Contains("<= 8") ? 7 : EmissionPipeDiameter.Contains("<= 10") ? 9 : 11;
                        var EmissionNumberOfShowers = Analysis.ReadPropertyInteger(Model, EmissionId, PropertyIds.EmissionNumberOfShowers, 0, true);

                        // Determine whether or not the utility area is at most 500 m2
                        var LargeUtilityArea = (A_g_si_W <= 500);

                        // Read distribution attributes
                        var InsulatedValvesBrackets = Analysis.ReadPropertyString(Model, DistributionId, PropertyIds.DistributionInsulatedValves, "") == "ja" ? Regelgeving.NTA8800Data.InsulatedValvesBrackets.Yes : Regelgeving.NTA8800Data.InsulatedValvesBrackets.No;
                        // In the line above, only the exact value "ja" yields Yes for insulated
                        // valves; any other text, or a missing value, yields No. Delivery sets
                        // default to 0 when absent.
                        var DistributionDeliverySets = Analysis.ReadPropertyInteger(Model, DistributionId, PropertyIds.DistributionDeliverySets, 0, false);
                        var DistributionPipeLength = Analysis.ReadPropertyDistanceM(Model, DistributionId, PropertyIds.DistributionPipeLength, 0);
                        var DistributionMaxPipeLength = Analysis.ReadPropertyDistanceM(Model, DistributionId, PropertyIds.DistributionMaxPipeLength, 0);
                        // Unlike the other lengths this one defaults to -1, so an absent value
                        // stays distinct from a measured zero when it is passed on as
                        // LengthOfPipesInUnheatedRooms.
                        var DistributionPipeLengthUnconditioned = Analysis.ReadPropertyDistanceM(Model, DistributionId, PropertyIds.DistributionPipeLengthUnconditioned, -1);

                        // These defaults remain when the distribution has no conduit relation:
                        // insulation class Other, diameter class C15 when the area is at most 500
                        // and C28 otherwise, inner and outer diameter -1, and lambda and depth
                        // values 0.
                        var PipeInsulationThickness = InsulationThickness.Other;
                        var ConduitId = SystemAnalysis.GetRelationId(Model, DistributionId, RelationIds.Conduit);
                        var PipeDiameter = LargeUtilityArea ? Diameter.C15 : Diameter.C28;
                        double PipeInnerDiameter = -1;
                        double PipeOuterDiameter = -1;
                        double PipeInsulationLambda = 0;
                        double PipeConstructionLambda = 0;
                        double PipeDepthInConstruction = 0;

                        if (ConduitId != Guid.Empty)
                        {
                            var insulation = Analysis.ReadPropertyDistanceM(Model, ConduitId, PropertyIds.DistributionPipeInsulation, 0);
                            // The insulation read here serves twice: banded into a thickness
                            // class, and subtracted from the outer diameter below.
                            PipeInsulationThickness = DetermineInsulationThickness(insulation);
                            PipeOuterDiameter = Analysis.ReadPropertyDistanceM(Model, ConduitId, PropertyIds.DistributionPipeDiameter, -1);
                            // The inner diameter subtracts the insulation on both sides. For
                            // example, outer 0.028 with 0.005 insulation gives 0.018, which
                            // DeterminePipeDiameter places in GreaterThan1OR2and3OR4. A missing
                            // outer value of -1 gives a negative result, which falls back to C15
                            // or C28.
                            PipeInnerDiameter = PipeOuterDiameter - 2 * insulation;
                            PipeDiameter = DeterminePipeDiameter(PipeInnerDiameter, LargeUtilityArea);
                            PipeConstructionLambda = Analysis.ReadPropertyDouble(Model, ConduitId, PropertyIds.SubPartLambdaEmbeddedConstruction, 0, true);
                            PipeDepthInConstruction = Analysis.ReadPropertyDistanceM(Model, ConduitId, PropertyIds.SubPartDepthEmbeddedConstruction, 0);
                            // Only the first insulation material of the conduit is read for its
                            // dry lambda. Without such a material the lambda stays 0.
                            var partId = Analysis.GetFirstOrEmpty(Model.GeefOnderdeelMaterialen(ConduitId, RelationIds.Insulation));
                            if(partId != Guid.Empty)
                                PipeInsulationLambda = Analysis.ReadPropertyDouble(Model, partId, PropertyIds.MaterialLambdaDry, 0, false);
                        }

                        // Storage systems
                        double HoldingCapacity = 0;
                        Guid StorageVesselId = Guid.Empty;
                        var StorageSystemList = new List<HotWaterStorage>();
                        // Every storage vessel part becomes a HotWaterStorage counted as one
                        // device, except those whose ODPAT value is VrijTekenen. Their volumes are
                        // summed: vessels of 120 and 80 give a HoldingCapacity of 200, which is
                        // later copied onto every generator.
                        foreach (var storageId in Model.GeefBouwdeelOnderdelen(SystemId, RelationIds.StorageVessel))
                        {
                            var description = Model.GeefInstantieDeelObjectId(storageId, DhDbKlasseEnum.ODPAT);
                            if (description != GalreLin.ODPAT.VrijTekenen)
                            {
                                // Ends up holding the last counted vessel. Only whether it is
                                // non-empty matters below, where it marks the system as having
                                // separate storage.
                                StorageVesselId = storageId;
                                var HeatedEnvironment = Analysis.ReadPropertyBool(Model, storageId, PropertyIds.SubPartHeatedEnvironment, false);
                                var storage = new HotWaterStorage()
                                {
                                    Description = Model.GeefInstantieNaam(storageId),
                                    NumberOfDevices = 1,
                                    ManufacturingYear = Analysis.ReadPropertyDoubleAsInteger(Model, storageId, PropertyIds.SubPartInstallationYear, 0),
                                    EnergyLabel = DetermineEnergyLabel(Model, storageId),
                                    EnvironmentOfStorage = HeatedEnvironment ? Environment.Inside : Environment.Outside,
                                    HoldingCapacity = Analysis.ReadPropertyDouble(Model, storageId, PropertyIds.SubPartVolume, 0, true),
                                    HotOrBoilingWaterTapPresent = Analysis.ReadPropertyBool(Model, storageId, PropertyIds.SubPartHotBoilingTap, false),
                                    LossesDueToConnections = DetermineConnectionLosses(Model, storageId),
                                    SpecificVesselLosses = Analysis.ReadPropertyDouble(Model, storageId, PropertyIds.SubPartHeatLoss, 0, true),
                                };
                                StorageSystemList.Add(storage);
                                HoldingCapacity += storage.HoldingCapacity;
                            }
                        }

                        // Collect solar heater if present
                        var solarHeater = CollectSolarHeater(Model, SystemId, out Guid SolarStorageId);

                        // Add the generator to the list of generators
                        if (GeneratorId != Guid.Empty)
                            StorageIds.Add(GeneratorId);

                        // Generation systems
                        var GenerationSystemList = new List<HotWaterGeneration>();
                        // GetSystemIdsHotWater's generator was appended to StorageIds just above,
                        // so this loop reads the storage ids and the generator alike as
                        // HotWaterGeneration entries. With no storage ids and no generator the
                        // list stays empty.
                        foreach (var storageId in StorageIds)
                        {
                            // Every entry reuses the system id and the individual flag read at the
                            // top, so all generators of a system share the same installation
                            // context.
                            var generation = CreateAndReadGenerator(Model, SystemId, storageId, IndividualInstallation);

                            // Add generator data to ventilation model
                            if (generation.FlowRate > 0)
                                VentilationInput.q_v_hp_W += generation.FlowRate * 3.6;   // Factor 3.6 for conversion dm3/s to m3/h
                            // Each generator overwrites the same twelve-entry array with its own
                            // part-time fraction repeated in every slot, so the last id in
                            // StorageIds decides the stored value. A missing value gives an array
                            // of zeros.
                            var partTime = Analysis.ReadPropertyDouble(Model, storageId, Property.PartTimeFractionHotWaterCalc, 0, true);
                            VentilationInput.HeatPumpBoilerHotWaterTimeFraction = new double[] { partTime, partTime, partTime, partTime, partTime, partTime, partTime, partTime, partTime, partTime, partTime, partTime };

                            // Separate storage counts as present when a counted vessel or a solar
                            // storage vessel exists. Together with a solar heater of type
                            // Separate, it selects the storage vessel type of each generator.
                            var separate = StorageVesselId != Guid.Empty || SolarStorageId != Guid.Empty;
                            var solarPrevHeater = (solarHeater != null) ? solarHeater.TypeOfSolarWaterHeater == TypeOfSolarWaterHeater.Separate : false;
                            generation.TypeOfStorageSystem = DetermineTypeOfStorageVessel(generation.IndividualDeviceType, separate, solarPrevHeater);
                            // The summed vessel volume is copied onto every generator rather than
                            // split between them.
                            generation.HoldingCapacity = HoldingCapacity;
                            // A generator whose energy carrier resolves to Other adds a warning
                            // carrying its id, but is still added to the list.
                            if (generation.Fuel == EnergyCarrierEnum.Other)
                                Result.Items.Add(GenerateWarning("Opwekker voor tapwater heeft een onbekende energiedrager", storageId));
                            GenerationSystemList.Add(generation);
                        }

                        // Showerheat recovery units
                        var ShowerHruList = new List<HotWaterShowerHeatRecoveryUnit>();
                        // Each shower heat recovery part becomes one unit. Its orientation factor
                        // is 0.2 or 0.4 depending on its name, and its efficiency is read as a
                        // percentage.
                        foreach (var EmissionSubPartId in Model.GeefBouwdeelOnderdelen(SystemId, RelationIds.ShowerHeatRecovery))
                        {
                            var shr = new HotWaterShowerHeatRecoveryUnit()
                            {
                                Description = Model.GeefInstantieNaam(EmissionSubPartId),
                                ConnectionMethod = DetermineShowerHruConnection(Model, EmissionSubPartId),
                                eta_W_sh_rcd = Analysis.ReadPropertyPercentage(Model, EmissionSubPartId, PropertyIds.SubPartEfficiency, 0),
                                OrientationShowerHeatRecoveryUnit = DetermineShowerHruOrientationEfficiency(Model, EmissionSubPartId),
                                NumberOfShowers = Analysis.ReadPropertyInteger(Model, EmissionSubPartId, PropertyIds.EmissionNumberOfShowers, 0, true),
                            };
                            ShowerHruList.Add(shr);
                        }

                        // Circulation pump
                        var CirculationPumpPower = 0d;
                        var CirculationPumpEEI = 0d;
                        // Defaults apply when the distribution has no circulation pump: power and
                        // EEI 0, control One and circulation type No.
                        var CirculationPumpSpeedControl = PumpControl.One;
                        var CirculationSystem = TypeOfCirculationSystem.No;
                        var CirculationPumpId = SystemAnalysis.GetRelationId(Model, DistributionId, RelationIds.CirculationPump);
                        if (CirculationPumpId != Guid.Empty)
                        {
                            var type = Analysis.ReadPropertyString(Model, CirculationPumpId, PropertyIds.SubPartType, "");
                            // Text containing "verwarming" wins over "tapwater" because it is
                            // tested first. Text containing neither keeps type No, while the
                            // pump's power and EEI are still read.
                            if (type.Contains("verwarming"))
                                CirculationSystem = TypeOfCirculationSystem.HeatingCirculation;
                            else if (type.Contains("tapwater"))
                                CirculationSystem = TypeOfCirculationSystem.TapwaterCirculation;

                            CirculationPumpPower = Analysis.ReadPropertyDouble(Model, CirculationPumpId, PropertyIds.SubPartPower, 0, true);
                            CirculationPumpEEI = Analysis.ReadPropertyDouble(Model, CirculationPumpId, PropertyIds.SubPartEEI, 0, true);
                            var control = Analysis.ReadPropertyString(Model, CirculationPumpId, PropertyIds.SubPartPumpControlSystem, "");
                            // Any control text containing "constant" yields NoControl; all other
                            // text, including an empty value, yields One.
                            CirculationPumpSpeedControl = control.Contains("constant") ? PumpControl.NoControl : PumpControl.One;
                        }

                        // Name of HotWaterSystem
                        var dhomName = Analysis.ReadPropertyString(Model, SystemId, Property.BuildingPartName, "");
                        // Falls back to the instance name when the name property is empty or
                        // whitespace.
                        if (string.IsNullOrWhiteSpace(dhomName))
                            dhomName = Model.GeefInstantieNaam(SystemId);

                        // Create the hot water system!
                        var NTA8800HwS = new HotWaterSystem()
                        {
                            DomesticUse = Domestic,
                            IndividualInstallation = IndividualInstallation,
                            Description = dhomName,
                            PipeLength = EmissionPipeLength,
                            KitchenLength = EmissionPipeLengthKitchen > 0 ? EmissionPipeLengthKitchen : -1,
                            KitchenDiameter = DiameterKitchen,
                            BathroomLength = EmissionPipeLengthBathroom > 0 ? EmissionPipeLengthBathroom : -1,
                            NumberOfShowers = EmissionNumberOfShowers,
                            A_g_si_W = A_g_si_W,
                            N_sys = (int)GenerationSystemList.Average(g => g.NumberOfDevices),
                        };
                        // In the initializer above, kitchen and bathroom lengths of zero or less
                        // become -1. N_sys is the mean NumberOfDevices cut to an int: generators
                        // with 1 and 2 devices give 1.5 and thus 1. Average needs at least one
                        // generator in the list.
                        NTA8800HwS.GenerationSystems = GenerationSystemList;
                        // Combines the distribution, conduit and circulation pump values read
                        // earlier; the specific heat loss of pipes is always set to 0 here.
                        NTA8800HwS.DistributionSystem = new HotWaterDistribution()
                        {
                            InsulatedValvesBrackets = InsulatedValvesBrackets,
                            LengthOfCirculationSystem = DistributionPipeLength,
                            MaximumLengthOfCirculationSystem = DistributionMaxPipeLength,
                            NumberOfDeliverySetsPerUnit = DistributionDeliverySets,
                            PipeInnerDiameter = PipeInnerDiameter,
                            PipeOuterDiameter = PipeOuterDiameter,
                            PipeDiameter = PipeDiameter,
                            PipeInsulationThickness = PipeInsulationThickness,
                            PipeInsulationLambda = PipeInsulationLambda,
                            PipeConstructionLambda = PipeConstructionLambda,
                            PipeDepthInConstruction = PipeDepthInConstruction,
                            PumpPower = CirculationPumpPower,
                            PumpEEI = CirculationPumpEEI,
                            PumpControl = CirculationPumpSpeedControl,
                            LengthOfPipesInUnheatedRooms = DistributionPipeLengthUnconditioned,
                            SpecificHeatLossOfPipes = 0,
                            TypeOfCirculationSystem = CirculationSystem,
                        };
                        // Storage vessels are attached unless exactly one generator is of type
                        // GasBoiler; no gas boiler, or two gas boilers, both attach them. Without
                        // counted vessels, StorageSystems is never assigned here.
                        if (StorageSystemList.Count > 0)
                        {
                            // Devices with an internal storage vessel are 'Opslag tot 25 liter volume' - no additional storage vessel is required
                            if (GenerationSystemList.Count(g => g.IndividualDeviceType == IndividualDeviceType.GasBoiler) != 1)
                            {
                                NTA8800HwS.StorageSystems = new List<HotWaterStorage>();
                                NTA8800HwS.StorageSystems.AddRange(StorageSystemList);
                            }
                        }
                        // Add shower heat recovery units
                        if (ShowerHruList.Count > 0)
                        {
                            // Shower unit and solar heater lists are created only when there is
                            // something to put in them. Otherwise those properties are left
                            // untouched.
                            NTA8800HwS.ShowerHeatRecoveryUnits = new List<HotWaterShowerHeatRecoveryUnit>();
                            NTA8800HwS.ShowerHeatRecoveryUnits.AddRange(ShowerHruList);
                        }

                        // Add solar heater (maximum one is allowed)
                        if (solarHeater != null)
                        {
                            NTA8800HwS.SolarWaterHeaters = new List<SolarWaterHeater>();
                            NTA8800HwS.SolarWaterHeaters.Add(solarHeater);
                        }

                        // Add system to list
                        HotWaterSystemList.Add(NTA8800HwS);

                        // Default values for open combustion devices - can add to the other ventilation systems
                        foreach (var device in GenerationSystemList)
                        {
                            // Only these three types of open combustion devices should be added
                            var Open = new CombustionDevice();
                            // A device gets a combustion type only when it has both a pilot flame
                            // and a drain (generator type "met afvoer"). CWSmallFlowRate,
                            // CombiHREfficiency or CW, and GasBoiler then map to three different
                            // combustion types.
                            if (device.PilotFlame && device.WithDrain)
                            {
                                if (device.IndividualDeviceType == IndividualDeviceType.CWSmallFlowRate)
                                    Open.DeviceType = CombustionDeviceType.GasBoilerPilotDrain;
                                else if (device.IndividualDeviceType == IndividualDeviceType.CombiHREfficiency ||
                                         device.IndividualDeviceType == IndividualDeviceType.CW)
                                    Open.DeviceType = CombustionDeviceType.GasBoilerPilotDrain1;
                                else if (device.IndividualDeviceType == IndividualDeviceType.GasBoiler)
                                    Open.DeviceType = CombustionDeviceType.GasWaterHeater;
                            }
                            // Only devices whose type differs from Other are added, each carrying
                            // its generator's nominal power. Entries pile up in the shared
                            // ventilation input across all systems in the loop.
                            if (Open.DeviceType != CombustionDeviceType.Other)
                            {
                                Open.NominalPower = device.NominalPower;
                                VentilationInput.OpenCombustionDevices.Add(Open);
                            }
                        }
                    }

                }
            }

            // Systems appear in the order of SystemIds.
            return HotWaterSystemList;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Collect solar heater information
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="SystemId"></param>
        /// <param name="SolarStorageId"></param>
        /// <returns></returns>
        public static SolarWaterHeater CollectSolarHeater(DhInstantiesModel Model, Guid SystemId, out Guid SolarStorageId)
        {
            // The out value is reset first, so callers see Guid.Empty whenever no solar system or
            // no solar storage vessel is found. The caller relies on it to decide on separate
            // storage even when no heater is returned.
            SolarStorageId = Guid.Empty;
            SolarWaterHeater solarHeater = null;

            // Check whether or not the system has a solar energy component
            var SolarEnergySystemId = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.SolarEnergySystem);
            if (SolarEnergySystemId != Guid.Empty)
            {
                // Solar collector in energy system, or dig deeper in solar panel subsystem
                var SolarCollectorId = SystemAnalysis.GetRelationId(Model, SolarEnergySystemId, RelationIds.SolarCollector);
                // Without a direct collector relation, the first panel is used. If that panel's
                // ODOPT name is "paneelverdeling", its first sub-panel is taken instead; a
                // distribution without sub-panels leaves the collector empty.
                if (SolarCollectorId == Guid.Empty)
                {
                    var panels = Model.GeefOnderdeelSubOnderdelen(SolarEnergySystemId, RelationIds.Panel);
                    if (panels.Count > 0)
                    {
                        DhBasisGuidLijst pVs = new DhBasisGuidLijst();
                        if (Model.GeefInstantieDeelObjectNaam(panels[0], DhDbKlasseEnum.ODOPT) == "paneelverdeling")
                            pVs.AddRange(Model.GeefOnderdeelSubOnderdelen(panels[0], RelationIds.Panel));
                        else
                            pVs.Add(panels[0]);

                        if (pVs.Count > 0)
                            SolarCollectorId = pVs[0];
                    }
                }

                // The storage vessel is looked up on the solar energy system itself, not on the
                // hot water system. Its id is returned through the out parameter whether or not a
                // heater is built.
                SolarStorageId = SystemAnalysis.GetRelationId(Model, SolarEnergySystemId, RelationIds.StorageVessel);
                if (SolarStorageId == Guid.Empty)
                    HotWaterAnalysis.GenerateWarning("Geen buffervat gevonden bij zonne-energiesysteem", SolarEnergySystemId);

                // A heater is built only when both a collector and a storage vessel were found.
                // Otherwise null is returned, while SolarStorageId may still be set.
                if (SolarCollectorId != Guid.Empty && SolarStorageId != Guid.Empty)
                {
                    // Tilt, shading, orientation, area, collector type and certificate come from
                    // the collector part. Energy label, heat loss and volumes come from the
                    // storage vessel. Heater type and system type come from the solar energy
                    // system.
                    solarHeater = new SolarWaterHeater()
                    {
                        Id = SolarEnergySystemId.ToString(),
                        Description = Model.GeefInstantieNaam(SolarEnergySystemId),
                        EnergyLabel = DetermineEnergyLabel(Model, SolarStorageId),
                        Inclination = (int)Analysis.ReadPropertyDouble(Model, SolarCollectorId, PropertyIds.SubPartInclination, 0, true).Afronden(),
                        Obstruction = DetermineObstruction(Model, SolarCollectorId),
                        Orientation = Analysis.ReadPropertyString(Model, SolarCollectorId, PropertyIds.SubPartOrientation, "").VanStringNaarOrientatie(),
                        PvtSystem = DeterminePvtSystem(Model, SolarCollectorId),
                        SurfaceOfTheCollector = Analysis.ReadPropertyDouble(Model, SolarCollectorId, PropertyIds.SubPartApertureArea, 0, true),
                        TypeOfCollector = DetermineCollectorType(Model, SolarCollectorId),
                        CertificateCode = Analysis.ReadPropertyString(Model, SolarCollectorId, Property.PartCertificateCode, ""),
                        TypeOfSolarWaterHeater = DetermineSolarHeaterType(Model, SolarEnergySystemId),
                        TypeOfSolarWaterHeaterSystem = DetermineSolarHeaterSystem(Model, SolarEnergySystemId),
                        H_sto_ls_tot = Analysis.ReadPropertyDouble(Model, SolarStorageId, PropertyIds.SubPartHeatLoss, 0, true),
                        V_sto_bu = Analysis.ReadPropertyDouble(Model, SolarStorageId, PropertyIds.SubPartVolumeHeatingBackup, 0, true),
                        V_sto_tot = Analysis.ReadPropertyDouble(Model, SolarStorageId, PropertyIds.SubPartVolume, 0, true),
                    };
                    // The panel id is filled only for PVT collectors; for all others it is an
                    // empty string.
                    solarHeater.PanelId = (solarHeater.PvtSystem != PvtSystem.NoPvt) ? SolarCollectorId.ToString() : string.Empty;

                    // If a pump is present - get the power
                    var pumpId = SystemAnalysis.GetRelationId(Model, SolarEnergySystemId, StructureItem.PartAttachments);
                    // Pump power is read from the first attachment of the solar system. Without an
                    // attachment, P_sol_pmp is not assigned here.
                    if (pumpId != Guid.Empty)
                        solarHeater.P_sol_pmp = Analysis.ReadPropertyDouble(Model, pumpId, Property.PartPower, 0, true);
                }
            }

            return solarHeater;
        }
        //----------------------------------------------------------------------
        // I N T E R N A L S
        //----------------------------------------------------------------------

        //----------------------------------------------------------------------
        // Create and determine all generator characteristics
        //----------------------------------------------------------------------
        private static HotWaterGeneration CreateAndReadGenerator(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId, bool IndividualSystem)
        {
            // Determination of device type
            bool IsCombiDevice;
            // Device classification also yields the combi flag. Together with the installation
            // type, that flag decides below how the auxiliary energy setting is read and
            // interpreted.
            var DeviceType = DetermineIndividualDeviceType(Model, GeneratorId, out IsCombiDevice);
            var InstallationType = DetermineTypeOfInstallation(Model, GeneratorId, IndividualSystem);

            // Manually operated, heater type
            var ManuallyOperated = Analysis.ReadPropertyBool(Model, GeneratorId, PropertyIds.GeneratorManuallyOperated, false);
            var HeaterType = HeatingAnalysis.DetermineHeaterType(Model, GeneratorId, ManuallyOperated);

            // Included auxilary energy - inverse option
            bool? calculateAux = null;
            // For non-combi devices not classed ExteriorNonElectric, the stored setting is kept as
            // read, and the final assignment inverts it. A stored true therefore gives
            // CalculateAuxilaryEnergy false, and a stored false gives true.
            if (!IsCombiDevice && InstallationType != TypeOfInstallation.ExteriorNonElectric)
            {
                var aux = Analysis.ReadPropertyBool(Model, GeneratorId, PropertyIds.GeneratorAuxilaryEnergyIncluded, false, false);
                calculateAux = aux;
            }
            else
            {
                if (IsCombiDevice)
                {
                    if (DeviceType == IndividualDeviceType.CombiWithHPVentilationAir ||
                        DeviceType == IndividualDeviceType.CombiWithElectricInstantaneousWaterHeater1WithPump)
                    {
                        var csvTapOverride = Analysis.ReadPropertyBool(Model, GeneratorId, PropertyIds.GeneratorAuxilaryEnergyIncluded, false, false);
                        // For these two combi types the read value is inverted here and inverted
                        // again in the final assignment, so a stored true ends as true. A null
                        // read stays null and ends as false, as do all other combi types and
                        // ExteriorNonElectric devices.
                        calculateAux = (csvTapOverride == null) ? csvTapOverride : !csvTapOverride.Value;
                    }
                }
            }

            // Generator inside or outside thermal envelope
            var InsideThermalEnvelope = Analysis.ReadPropertyBool(Model, GeneratorId, PropertyIds.SubPartInsideThermalEnvelope, false);

            // Generator nominal power
            var NominalPower = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorNominalPower, 0, true);
            // Nominal power falls back to the plain power property when the nominal value is
            // missing or not positive.
            if (NominalPower <= 0)
                NominalPower = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorPower, 0, true);

            // Generator electric power consumption
            var HRe = false;
            var ElectricPower = DetermineGeneratorElectricPower(Model, GeneratorId, out HRe);

            // The raw heat source text feeds only the high-temperature source test. The heat pump
            // source enum read next decides AlsoFreeCooling.
            var heatSourceStr = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorHeatSource, "");

            // Generator hot water source
            var HeatSource = SystemAnalysis.DetermineHeatPumpSource(Model, SystemId, GeneratorId);

            // Generator minimal hot water capacity - reading minimal flow
            var flowRate = Analysis.ReadPropertyDouble(Model, GeneratorId, Property.PartMinimalFlowHotWater, 0, true);
            // Minimal hot water flow falls back to the generic flow rate, read through the flow
            // reader, when missing or not positive. A positive result is what the caller adds to
            // the ventilation heat pump flow.
            if (flowRate <= 0)
                flowRate = Analysis.ReadPropertyFlowDm3s(Model, GeneratorId, PropertyIds.SubPartFlowRate, 0);

            // Create and fill data model HotWaterGeneration
            var generation = new HotWaterGeneration()
            {
                GeneratorId = GeneratorId,
                Description = Analysis.DetermineDeviceName(Model, GeneratorId),
                Efficiency = DetermineGeneratorEfficiency(Model, GeneratorId),
                Fuel = SystemAnalysis.DetermineEnergyCarrier(Model, GeneratorId),
                NominalPower = NominalPower,
                ElectricPower = ElectricPower,
                FlowRate = flowRate,
                PowerPerFlowRate = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorCapacityPerAirFlow, 0, true),
                Epsilon_th = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.SubPartThermalConversion, 0, false),
                Epsilon_el = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.SubPartElectricalConversion, 0, false),
                HReLabel = HRe,
                NumberOfDevices = Math.Max(1, Analysis.ReadPropertyDoubleAsInteger(Model, GeneratorId, PropertyIds.GeneratorsQuantity, 0)),
                TypeOfInstallation = InstallationType,
                IndividualDeviceType = DeviceType,
                IsCombiDevice = IsCombiDevice,
                HeaterType = HeaterType,
                ManuallyOperated = ManuallyOperated,
                InstallationLocation = InsideThermalEnvelope ? InstallationLocation.Inside : InstallationLocation.Outside,
                CwClass = DetermineCwClass(Model, GeneratorId),

                BoosterHeatPumpTemperatureLevel = DetermineBoosterHeatPumpTemperature(Model, GeneratorId),
                COPHeatPump = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorHeatPumpCOP, 0, true),
                P_ls = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorPls, 0, true),
                HeatSource = DetermineGeneratorHeatSource(Model, GeneratorId),

                TypeOfIndirectHeatedVessel = DetermineTypeOfIndirectHeatedVessel(Model, GeneratorId),
                EnvironmentGasBoiler = InsideThermalEnvelope ? Environment.Inside : Environment.Outside,
                GasBoilerStandbyLoss = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.SubPartStandByLoss, 0, true),
                PilotFlame = Analysis.ReadPropertyBool(Model, GeneratorId, PropertyIds.GeneratorPilotFlame, false),
                WithDrain = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorType, "") == "met afvoer",

                YearOfInstallation = Analysis.ReadPropertyDoubleAsInteger(Model, GeneratorId, PropertyIds.SubPartInstallationYear, 0),
                AlsoFreeCooling = HeatSource == HeatPumpSourceEnum.Ventilation ||
                                  HeatSource == HeatPumpSourceEnum.Water ||
                                  HeatSource == HeatPumpSourceEnum.Soil, // any other heatsource no freecooling possible

                CalculateAuxilaryEnergy = (calculateAux.HasValue) ? !calculateAux.Value : false,
                CertificateCode = Analysis.ReadPropertyString(Model, GeneratorId, Property.PartCertificateCode, ""),

                HeatPumpWithHTsource = DetermineHeatPumpHTsource(heatSourceStr),
            };

            // NumberOfDevices is at least 1 because of Math.Max, so a missing quantity read as 0
            // becomes 1. This keeps the caller's N_sys average from reaching 0 for a non-empty
            // list.
            return generation;
        }

        /// <summary>
        /// True only when the text contains "brontemperatuur" and also one of the two upper
        /// temperature ranges; an empty text gives false.
        /// </summary>
        private static Boolean DetermineHeatPumpHTsource(string sourceStr)
        {
            if (sourceStr.Contains("brontemperatuur"))
            {
                if (sourceStr.Contains(">= 20° en < 40°C") || sourceStr.Contains(">= 40°C"))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The combined phrase is tested first because it also contains both single words. "warmte
        /// en koude" therefore gives HeatCold, not Heat; text with neither word gives None.
        /// </summary>
        private static HeatSourceType DetermineGeneratorHeatSource(DhInstantiesModel Model, Guid GeneratorId)
        {
            var ret = HeatSourceType.None;
            var resultStr = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorHeatSource, "");
            if (resultStr.Contains("warmte en koude"))
                ret = HeatSourceType.HeatCold;
            else if (resultStr.Contains("warmte"))
                ret = HeatSourceType.Heat;
            else if (resultStr.Contains("koude"))
                ret = HeatSourceType.Cold;
            return ret;
        }

        /// <summary>
        /// HRe is set from "volgens hre" independently of the power. The power comes from the first
        /// matching fragment of the lower-cased ODPOP name, in kW, so "25 mw" gives 25000 and a
        /// name with no listed fragment gives 0.
        /// </summary>
        private static double DetermineGeneratorElectricPower(DhInstantiesModel Model, Guid GeneratorId, out bool HRe)
        {
            var subPart = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODPOP).ToLower();
            HRe = subPart.Contains("volgens hre");
            if (subPart.Contains("2 kw"))
                return 2;
            if (subPart.Contains("20 kw"))
                return 20;
            if (subPart.Contains("200 kw"))
                return 200;
            if (subPart.Contains("500 kw"))
                return 500;
            if (subPart.Contains("1000 kw"))
                return 1000;
            if (subPart.Contains("25 mw"))
                return 25000;
            return 0;
        }

        /// <summary>
        /// Clamps the supply temperature into 20 to 44. A missing value of 0 becomes 20, 60 becomes
        /// 44, and 35 stays 35.
        /// </summary>
        private static double DetermineBoosterHeatPumpTemperature(DhInstantiesModel Model, Guid GeneratorId)
        {
            var temp = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorSupplyTemperature, 0, true);
            return Math.Max(20, Math.Min(44, temp));
        }

        /// <summary>
        /// The first read uses false as its last argument. If that gives a positive value, it is
        /// returned. Otherwise both the calculated and the plain property are read with true, and
        /// the calculated value is returned only when the two differ. Equal values, such as both 0,
        /// give 0.
        /// </summary>
        private static double DetermineGeneratorEfficiency(DhInstantiesModel Model, Guid GeneratorId)
        {
            double nI = 0;
            var eff = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyHotWater, 0, false);
            if (eff <= 0)
            {
                var eff1 = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyHotWaterCalc, 0, true);
                eff = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyHotWater, 0, true);

                if (eff != eff1)
                    nI = eff1;
            }
            else
                nI = eff;

            return nI;
        }

        private static LossesDueToConnections DetermineConnectionLosses(DhInstantiesModel Model, Guid StorageVesselId)
        {
            // Spaces are removed and text is lower-cased so phrasing variants match. The "niet"
            // variant must be tested before the insulated one because "geïsoleerd" alone would
            // also match inside it. Both accented and unaccented spellings are accepted.
            var conn = Analysis.ReadPropertyString(Model, StorageVesselId, PropertyIds.SubPartInsulationConnections, "").Replace(" ", "").ToLower();
            if (conn.Contains("warmtapwaterleidinggeisoleerd"))
                return LossesDueToConnections.LongerTapwaterSupplyInsulated;

            if (conn.Contains("meerdan4aansluitingen"))
                return LossesDueToConnections.MoreThan4Connections;

            if (conn.Contains("tstukkenenkleppennietgeïsoleerd") || conn.Contains("tstukkenenkleppennietgeisoleerd"))
                return LossesDueToConnections.TValvesNotInsulated;

            if (conn.Contains("tstukkenenkleppengeïsoleerd") || conn.Contains("tstukkenenkleppengeisoleerd"))
                return LossesDueToConnections.TValvesValvesInsulated;

            // Checked after the T-piece cases so those more specific phrases take priority. Any
            // text matching none of the fragments gives Other.
            if (conn.Contains("ongeïsoleerd"))
                return LossesDueToConnections.Uninsulated;

            if (conn.Contains("geenthermischebruggen"))
                return LossesDueToConnections.NoThermalLeaks;

            return LossesDueToConnections.Other;

        }

        private static TypeOfObstruction DetermineObstruction(DhInstantiesModel Model, Guid SubPartId)
        {
            // "volledig" means Full; "constant" or "zijbelemmering" means Constant. Any other
            // text, including empty, counts as Without.
            var obs = Analysis.ReadPropertyString(Model, SubPartId, PropertyIds.SubPartShading, "").ToLower();
            if (obs.Contains("volledig"))
                return TypeOfObstruction.Full;

            if (obs.Contains("constant") || obs.Contains("zijbelemmering"))
                return TypeOfObstruction.Constant;

            return TypeOfObstruction.Without;
        }

        /// <summary>
        /// Both names come from the panel's model object. Only a category containing "pvt" can give
        /// a PVT result, and then only with one of the two cover phrases; everything else is NoPvt.
        /// </summary>
        private static PvtSystem DeterminePvtSystem(DhInstantiesModel Model, Guid PanelId)
        {
            var category = Model.GeefInstantieDeelObjectNaam(PanelId, DhDbKlasseEnum.ODPAF).ToLower();
            var implementation = Model.GeefInstantieDeelObjectNaam(PanelId, DhDbKlasseEnum.ODOPT).ToLower();
            if (category.Contains("pvt"))
            {
                if (implementation.Contains("met afdekking"))
                    return PvtSystem.CoveredUnglazed;
                if (implementation.Contains("zonder afdekking"))
                    return PvtSystem.UncoveredUnglazed;
            }
            return PvtSystem.NoPvt;
        }

        private static TypeOfCollector DetermineCollectorType(DhInstantiesModel Model, Guid CollectorId)
        {
            // "vacuumbuis" is tested before the cover phrases, so a tube collector is never
            // classed as Covered or Uncovered. Unmatched names give Unknown.
            var implementation = Model.GeefInstantieDeelObjectNaam(CollectorId, DhDbKlasseEnum.ODOPT).ToLower();
            if (implementation.Contains("vacuumbuis"))
                return TypeOfCollector.WaterheatPipes;
            if (implementation.Contains("met afdekking"))
                return TypeOfCollector.Covered;
            if (implementation.Contains("zonder afdekking"))
                return TypeOfCollector.Uncovered;

            return TypeOfCollector.Unknown;
        }

        private static TypeOfSolarWaterHeater DetermineSolarHeaterType(DhInstantiesModel Model, Guid SolarHeaterId)
        {
            var implementation = Analysis.ReadPropertyString(Model, SolarHeaterId, PropertyIds.SubPartImplementation, "").ToLower();
            // Only an implementation mentioning a separate after-heater gives Separate. The caller
            // then treats the solar heater as a preheater when choosing the storage vessel type.
            if (implementation.Contains("met losse naverwarmer"))
                return TypeOfSolarWaterHeater.Separate;

            return TypeOfSolarWaterHeater.Combined;             // All the rest
        }

        private static TypeOfSolarWaterHeaterSystem DetermineSolarHeaterSystem(DhInstantiesModel Model, Guid SolarHeaterId)
        {
            // Exact comparisons after lower-casing, so extra words or spaces fall through.
            // Anything unmatched, including an empty name, gives Heater.
            var instDescrip = Model.GeefInstantieDeelObjectNaam(SolarHeaterId, DhDbKlasseEnum.ODOPT).ToLower();
            if (instDescrip == "voor tapwater" || instDescrip == "voor warmtapwater")
                return TypeOfSolarWaterHeaterSystem.Tapwater;

            if (instDescrip == "voor verwarming en tapwater" || instDescrip == "voor verwarming en warmtapwater")
                return TypeOfSolarWaterHeaterSystem.TapAndHeat;

            return TypeOfSolarWaterHeaterSystem.Heater;
        }

        private static EnergyLabel DetermineEnergyLabel(DhInstantiesModel Model, Guid SubPartId)
        {
            // The user comment is used when the label property is empty or whitespace. Matching is
            // exact after lower-casing, so "A+" works but " A" with a space gives None.
            var eLabel = Analysis.ReadPropertyString(Model, SubPartId, PropertyIds.SubPartEnergyLabel, "").ToLower();
            if (string.IsNullOrWhiteSpace(eLabel))
                eLabel = Analysis.ReadPropertyString(Model, SubPartId, PropertyIds.SubPartUserComment, "").ToLower();
            if (eLabel == "a+")
                return EnergyLabel.A_Plus;
            if (eLabel == "a")
                return EnergyLabel.A;
            if (eLabel == "b")
                return EnergyLabel.B;
            if (eLabel == "c")
                return EnergyLabel.C;
            if (eLabel == "d")
                return EnergyLabel.D;
            if (eLabel == "e")
                return EnergyLabel.E;
            if (eLabel == "f")
                return EnergyLabel.F;
            if (eLabel == "g")
                return EnergyLabel.G;
            return EnergyLabel.None;
        }

        private static ShowerHeatRecoveryUnitConnectionMethod DetermineShowerHruConnection(DhInstantiesModel Model, Guid ShowerHruId)
        {
            var impl = Analysis.ReadPropertyString(Model, ShowerHruId, PropertyIds.SubPartImplementation, "").ToLower();
            // The first matching fragment wins in the order combination, mixer, inlet; anything
            // else is Other.
            if (impl.Contains("combinatie"))
                return ShowerHeatRecoveryUnitConnectionMethod.Combi;

            if (impl.Contains("mengkraan"))
                return ShowerHeatRecoveryUnitConnectionMethod.Mixer;

            if (impl.Contains("inlaat"))
                return ShowerHeatRecoveryUnitConnectionMethod.Prescribed;

            return ShowerHeatRecoveryUnitConnectionMethod.Other;
        }

        private static double DetermineShowerHruOrientationEfficiency(DhInstantiesModel Model, Guid ShowerHruId)
        {
            var impl = Model.GeefInstantieDeelObjectNaam(ShowerHruId, DhDbKlasseEnum.ODOPT).ToLower();
            // Returns 0.4 when the ODOPT name contains "pijp", otherwise 0.2, including for an
            // empty name.
            if (!impl.Contains("pijp"))
                return 0.2;

            return 0.4;
        }

        private static InsulationThickness DetermineInsulationThickness(double ThicknessInsulation)
        {
            // Bands use strict less-than. For example, 0.012 is below 0.015 and gives
            // Thickness10to15mm; exactly 0.015 gives Thickness15to20mm; values of 0.025 and above
            // give ThicknessLarger25mm.
            if (ThicknessInsulation < 0.010)
                return InsulationThickness.ThicknessSmaller10mm;

            if (ThicknessInsulation < 0.015)
                return InsulationThickness.Thickness10to15mm;

            if (ThicknessInsulation < 0.020)
                return InsulationThickness.Thickness15to20mm;

            if (ThicknessInsulation < 0.025)
                return InsulationThickness.Thickness20to25mm;

            return InsulationThickness.ThicknessLarger25mm;
        }

        private static Diameter DeterminePipeDiameter(double OuterDiameter, bool IndividualSystem)
        {
            // Only positive values up to 0.0801 are banded, each band inclusive at its upper edge;
            // 0.0101 gives LessOrEqual1OR1. Zero, negative or larger values fall back to C15 when
            // the flag is true and C28 otherwise.
            if (OuterDiameter > 0)
            {
                if (OuterDiameter <= 0.0101)
                    return Diameter.LessOrEqual1OR1;

                if (OuterDiameter <= 0.0121)
                    return Diameter.GreaterThan1and1OR4to18of2OR1;

                if (OuterDiameter <= 0.0151)
                    return Diameter.GreaterThan11OR4and1OR2;

                if (OuterDiameter <= 0.0221)
                    return Diameter.GreaterThan1OR2and3OR4;

                if (OuterDiameter <= 0.0281)
                    return Diameter.GreaterThan3OR4and1;

                if (OuterDiameter <= 0.0351)
                    return Diameter.GreaterThan1and11OR2;

                if (OuterDiameter <= 0.0421)
                    return Diameter.GreaterThan11OR2and2;

                if (OuterDiameter <= 0.0541)
                    return Diameter.GreaterThan2and21OR2;

                if (OuterDiameter <= 0.0671)
                    return Diameter.GreaterThan21OR2and3;

                if (OuterDiameter <= 0.0801)
                    return Diameter.GreaterThan4;
            }

            if (IndividualSystem)
                return Diameter.C15;

            return Diameter.C28;
        }

        private static TypeOfInstallation DetermineTypeOfInstallation(DhInstantiesModel Model, Guid GeneratorId, bool IndividualSystem)
        {
            // Order decides ties: the booster name wins over a heat pump sub-part, and the gas
            // boiler name wins over "extern". Central applies only when nothing matched and the
            // system is not individual; otherwise Exterior remains.
            var type = TypeOfInstallation.Exterior;
            var subPart = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODPAF).ToLower();
            var impl = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODOPT).ToLower();
            if (impl.Contains("boosterwarmtepomp"))
                type = TypeOfInstallation.HeatPumpWithHRE;
            else if (subPart.Contains("warmtepomp"))
                type = TypeOfInstallation.HeatPumpWithHRW;
            else if (impl.Contains("gasboiler"))
                type = TypeOfInstallation.GasBoiler;
            else if (subPart.Contains("extern"))
                type = TypeOfInstallation.ExteriorNonElectric;
            else if (!IndividualSystem)
                type = TypeOfInstallation.Central;

            return type;
        }

        private static TypeOfIndirectHeatedVessel DetermineTypeOfIndirectHeatedVessel(DhInstantiesModel Model, Guid GeneratorId)
        {
            var ret = TypeOfIndirectHeatedVessel.WithoutIndirectHeating;
            var subPart = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODPAF).ToLower();
            var impl = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODOPT).ToLower();

            // Biomass or pellet names win over every sub-part test. The "hre" sub-part is tested
            // before "externe warmte" and the boiler words, and the heat pump sub-part last.
            if (impl.Contains("biomassa") || impl.Contains("pellet"))
            {
                ret = TypeOfIndirectHeatedVessel.BiomassBoiler;
            }
            else if (subPart.Contains("hre"))
            {
                ret = TypeOfIndirectHeatedVessel.WithHre;
            }
            else if (subPart.Contains("externe warmte"))
            {
                ret = TypeOfIndirectHeatedVessel.WithExternalHeat;
            }
            else if (subPart.Contains("ketel") || impl.Contains("ketel"))
            {
                // Tests "cr" before "vr" before "hr" on the implementation name. A boiler matching
                // none of them stays WithoutIndirectHeating.
                if (impl.Contains("cr"))
                {
                    ret = TypeOfIndirectHeatedVessel.CR;
                }
                else if (impl.Contains("vr"))
                {
                    ret = TypeOfIndirectHeatedVessel.VR;
                }
                else if (impl.Contains("hr"))
                {
                    // Only the exact label "107" gives HR107; any other label, including empty,
                    // gives HR104.
                    var label = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorHRLabel, "");
                    if (label == "107")
                        ret = TypeOfIndirectHeatedVessel.HR107;
                    else
                        ret = TypeOfIndirectHeatedVessel.HR104;
                }
            }
            else if (subPart.Contains("warmtepomp"))
            {
                ret = TypeOfIndirectHeatedVessel.WithHrwHreBoilerHp;
            }

            return ret;
        }

        private static TypeOfStorageVessel DetermineTypeOfStorageVessel(IndividualDeviceType DeviceType, bool StoragePresent, bool SolarPreHeater)
        {
            var ret = TypeOfStorageVessel.WithoutStorage;
            // Electric and gas boilers always get hot water management. Other devices get it only
            // with storage present and a separate solar preheater; storage without that preheater
            // gives combi storage, and no storage gives WithoutStorage.
            if (DeviceType == IndividualDeviceType.ElectricBoiler)
                ret = TypeOfStorageVessel.Withhotwatermanagement;
            else if (DeviceType == IndividualDeviceType.GasBoiler)
                ret = TypeOfStorageVessel.Withhotwatermanagement;
            else if (StoragePresent)
            {
                if (SolarPreHeater)
                    ret = TypeOfStorageVessel.Withhotwatermanagement;
                else
                    ret = TypeOfStorageVessel.CombistorageNoSolarPreheater;
            }

            return ret;
        }

        private static CwClass DetermineCwClass(DhInstantiesModel Model, Guid GeneratorId)
        {
            var ret = CwClass.None;
            var cwclass = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorCWClass, "").ToLower();
            // Classes are tested from CW6 downward, so text naming several classes takes the
            // highest. "aanrecht" also counts as CW1, and unmatched text gives None.
            if (cwclass.Contains("cw6"))
                ret = CwClass.CW6;
            else if (cwclass.Contains("cw5"))
                ret = CwClass.CW5;
            else if (cwclass.Contains("cw4"))
                ret = CwClass.CW4;
            else if (cwclass.Contains("cw3"))
                ret = CwClass.CW3;
            else if (cwclass.Contains("cw2"))
                ret = CwClass.CW2;
            else if (cwclass.Contains("cw1") || cwclass.Contains("aanrecht"))
                ret = CwClass.CW1;
            return ret;
        }

        private static IndividualDeviceType DetermineIndividualDeviceType(DhInstantiesModel Model, Guid GeneratorId, out bool Combi)
        {
            // GasStoragetype0501 is the result when no branch below matches. Names are tested in a
            // fixed order, so the earlier fragment wins when several occur.
            var type = IndividualDeviceType.GasStoragetype0501;
            var subPart = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODPAF).ToLower();
            var cmpName = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.ODOPT).ToLower();
            // The combi flag comes from the sub-part name. The HRE branch below forces it to true.
            Combi = subPart.Contains("combi");
            var generatorType = Analysis.ReadPropertyString(Model, GeneratorId, Property.PartImplementation, "");

            var csv = Analysis.ReadPropertyBool(Model, GeneratorId, Property.PartGaskeurCertificate, false);
            var cw = Analysis.ReadPropertyBool(Model, GeneratorId, Property.PartGaskeurCW, false);

            if (cmpName.Contains("boosterwarmtepomp"))
            {
                type = IndividualDeviceType.HeatPumpBoiler;
            }
            else if (cmpName.Contains("elektroboiler"))
            {
                type = IndividualDeviceType.ElectricBoiler;
            }
            else if (cmpName.Contains("elektrische doorstroom") || cmpName.Contains("elektrische geiser"))
            {
                type = IndividualDeviceType.ElectricWaterHeater;
            }
            else if (cmpName.Contains("gasboiler"))
            {
                type = IndividualDeviceType.GasBoiler;
            }
            else if (cmpName.Contains("biomassa"))
            {
                type = IndividualDeviceType.BiomassHeater;
            }
            else if (subPart.Contains("warmtepomp") || cmpName.Contains("warmtepompboiler"))
            {
                // The heat source is lower-cased with spaces removed. Only the outside-air case
                // also requires the combi flag; the ventilation air, water and soil cases set
                // their Combi types regardless of it, and anything else is a heat pump boiler.
                var heatSource = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorHeatSource, "").ToLower().Replace(" ", "");
                if (Combi && heatSource.Contains("buitenlucht"))
                {
                    type = IndividualDeviceType.CombiWithHPAirOutside;
                }
                else if (heatSource.Contains("ventilatieretourlucht"))
                {
                    type = IndividualDeviceType.CombiWithHPVentilationAir;
                }
                else if (heatSource.Contains("water"))
                {
                    type = IndividualDeviceType.CombiWithHPWater;
                }
                else if (heatSource.Contains("bodem"))
                {
                    type = IndividualDeviceType.CombiWithHPEarth;
                }
                else
                {
                    type = IndividualDeviceType.HeatPumpBoiler;
                }
            }
            else if (subPart.Contains("warmwatertoestel") || subPart.Contains("warmwater toestel"))
            {
                // Within hot water appliances, the CW flag read above decides between the CW types
                // and GasBoiler. A gas water heater with that flag is CWSmallFlowRate when its
                // implementation mentions "keukengeiser", otherwise CW.
                if (cmpName.Contains("cw/hrww"))
                {
                    type = IndividualDeviceType.CombiHREfficiency;
                }
                else if (cmpName.Contains("gasgeiser"))
                {
                    // gas doorstromer
                    if (cw)
                    {
                        if (generatorType.Contains("keukengeiser"))
                            type = IndividualDeviceType.CWSmallFlowRate;
                        else
                            type = IndividualDeviceType.CW;
                    }
                    else
                        type = IndividualDeviceType.GasBoiler;
                }
                else if (cw)
                {
                    type = IndividualDeviceType.CW;
                }
                else
                {
                    type = IndividualDeviceType.GasBoiler;
                }
            }
            else if (subPart.Contains("hre"))
            {
                type = IndividualDeviceType.HreCombi;
                Combi = true;
            }
            else if (subPart.Contains("combiketel"))
            {
                // Combi boilers split into electric, condensing and normal types by name and CW
                // flag. Without the flag, and with no matching name, they become GasBoiler.
                if (cmpName.Contains("elektra ketel"))
                {
                    type = IndividualDeviceType.ElectricWaterHeater;
                }
                else if (cmpName.Contains("cw/hrww"))
                {
                    type = IndividualDeviceType.Combiwithcondensingboiler1;
                }
                else if (cw)
                {
                    type = IndividualDeviceType.Combiwithnormalboiler1;
                }
                else
                {
                    type = IndividualDeviceType.GasBoiler;
                }
            }

            return type;
        }

        //----------------------------------------------------------------------
        // Message generation
        //----------------------------------------------------------------------
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            // Builds an error item. The warning builder below differs only in severity, and both
            // attach the optional instance id as given.
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }
    }
}
