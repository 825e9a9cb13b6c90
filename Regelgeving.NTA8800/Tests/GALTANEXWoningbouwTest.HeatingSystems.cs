/*
 * Builds fixed input fixtures for the GALTANEX housing tests. Each static helper takes a
 * ClimateZone and attaches either a hot-water system or a heating system described entirely by
 * literal values. The hot-water helpers build a HotWaterSystem, fill its generation, storage or
 * solar collections, and append it to Zone.HotWaterInput. The heating helpers instead assign a
 * fresh HeatingSystem to Zone.HeatingInput, then hang new generator and emitter lists off it, so
 * the last heating helper called for a zone is the one that remains. Only EPW203q computes
 * anything: before attaching its generators it derives a 27-entry array.
 */
using Regelgeving.NEN7120;
using Regelgeving.NTA8800Data;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Xunit.Assert;

namespace Regelgeving.NTA8800.Tests
{
  public partial class GALTANEXWoningbouwTest
  {
    /// <summary>
    /// Attaches an individual hot-water system whose only generator is a single room-heating device
    /// marked as a combi device. Efficiency, f_prac and AnnualRenewableEnergy are supplied as fixed
    /// numbers rather than left open. CalculateAuxilaryEnergy is switched on and no annual
    /// auxiliary figure is given. No storage entry or solar heater is added.
    /// </summary>
    private static void AddHotWaterSystemEPW406x(ClimateZone Zone)
    {
      // A_g_si_W is read from Zone.A_g when this helper runs, so the zone's area must already be
      // set before the helper is called.
      HotWaterSystem hotWaterInput = new HotWaterSystem()
      {
        IndividualInstallation = true,
        KitchenLength = 8.5,
        KitchenDiameter = 11,
        BathroomLength = 5.5,
        A_g_si_W = Zone.A_g
      };
      HotWaterGeneration hwRoomHeating = new HotWaterGeneration()
      {
        TypeOfInstallation = TypeOfInstallation.RoomHeatingDevice,
        Fuel = EnergyCarrierEnum.Electricity,
        NumberOfDevices = 1,
        IndividualDeviceType = IndividualDeviceType.NaturalGasMid,
        NominalPower = 4,
        Efficiency = 1.7,
        f_prac = 0.90904950648490132,
        AnnualRenewableEnergy = 394.4768477,
        CalculateAuxilaryEnergy = true,
        IsCombiDevice = true
      };
      // GenerationSystems is not created here, so HotWaterSystem has to provide the collection
      // itself; the same holds for StorageSystems and SolarWaterHeaters in the helpers below.
      hotWaterInput.GenerationSystems.Add(hwRoomHeating);
      // The system is appended, not swapped in, so calling two hot-water helpers on one zone
      // leaves two systems in Zone.HotWaterInput.
      Zone.HotWaterInput.Add(hotWaterInput);
    }

    /// <summary>
    /// Attaches a collective domestic hot-water system (IndividualInstallation false, DomesticUse
    /// true). One natural-gas condensing boiler heats an indirect storage vessel through an
    /// internal heat exchanger, a separate storage entry describes that vessel, and the
    /// distribution uses an active circulation system with a pump.
    /// </summary>
    private static void AddHotWaterSystemEPW407b(ClimateZone Zone)
    {
      HotWaterSystem hotWaterInput = new HotWaterSystem()
      {
        IndividualInstallation = false,
        KitchenLength = 9,
        KitchenDiameter = 11,
        BathroomLength = 5,
        A_g_si_W = Zone.A_g,
        DomesticUse = true
      };

      // The distribution settings are written onto the DistributionSystem object that
      // HotWaterSystem already holds. Nothing in this helper creates that object, so these
      // assignments depend on it existing.
      hotWaterInput.DistributionSystem.TypeOfCirculationSystem = TypeOfCirculationSystem.ActiveSystemWithPump;
      hotWaterInput.DistributionSystem.PipeDiameter = Diameter.PipeDiameterTen;
      hotWaterInput.DistributionSystem.PipeInsulationThickness = InsulationThickness.Compliant;
      // Pipe length in unheated rooms and delivery sets per unit are both set explicitly to zero
      // rather than left at their defaults.
      hotWaterInput.DistributionSystem.LengthOfPipesInUnheatedRooms = 0;
      hotWaterInput.DistributionSystem.InsulatedValvesBrackets = InsulatedValvesBrackets.Sufficient;
      hotWaterInput.DistributionSystem.NumberOfDeliverySetsPerUnit = 0;

      // The boiler sits in heated space and feeds an indirectly heated vessel.
      // CalculateAuxilaryEnergy is off, and unlike the EPW406x device no efficiency, f_prac or
      // annual energy figures are given.
      HotWaterGeneration hwBoilerHeating = new HotWaterGeneration()
      {
        TypeOfInstallation = TypeOfInstallation.BoilerHeating,
        Fuel = EnergyCarrierEnum.NaturalGas,
        NumberOfDevices = 1,
        IndividualDeviceType = IndividualDeviceType.CondensingBoilerStandard,
        TypeOfStorageSystem = TypeOfStorageVessel.VesselIndirectHeated,
        TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.StorageVesselIndirectWithInternalHeatExchanger,
        InstallationLocation = InstallationLocation.HeatedSpace,
        CalculateAuxilaryEnergy = false
      };
      hotWaterInput.GenerationSystems.Add(hwBoilerHeating);

      // This single storage entry pairs with the vessel named on the boiler: one device with
      // holding capacity 2000 and label C. It is placed in heated space, matching the boiler's
      // InstallationLocation, and has no secondary heater on its connections.
      HotWaterStorage hotWaterStorage = new HotWaterStorage()
      {
        NumberOfDevices = 1,
        HoldingCapacity = 2000,
        EnergyLabel = EnergyLabel.LabelC,
        LossesDueToConnections = LossesDueToConnections.WithoutSecondaryHeater,
        EnvironmentOfStorage = Environment.HeatedSpace
      };
      hotWaterInput.StorageSystems.Add(hotWaterStorage);
      Zone.HotWaterInput.Add(hotWaterInput);
    }

    /// <summary>
    /// Attaches an individual hot-water system that combines a solar water heater with a
    /// natural-gas condensing boiler entered as a room-heating device. The solar heater and the
    /// boiler go into separate collections of the same HotWaterSystem, so the order in which they
    /// are added does not place them in one list.
    /// </summary>
    private static void AddHotWaterSystemEPW501d(ClimateZone Zone)
    {
      HotWaterSystem hotWaterInput = new HotWaterSystem()
      {
        IndividualInstallation = true,
        KitchenLength = 8.5,
        KitchenDiameter = 11,
        BathroomLength = 5,
        A_g_si_W = Zone.A_g,
      };

      // A direct system with a glazed flat-plate collector and an external heat exchanger.
      // Collector surface 10, total storage volume V_sto_tot 100, inclination 60, orientation Zuid
      // and label A are passed as given, with no obstruction and PvtSystem set to
      // ZonderWarmtepomp.
      SolarWaterHeater solarWaterHeater = new SolarWaterHeater()
      {
        TypeOfSolarWaterHeaterSystem = TypeOfSolarWaterHeaterSystem.Direct,
        TypeOfCollector = TypeOfCollector.FlatPlateGlazed,
        TypeOfSolarWaterHeater = TypeOfSolarWaterHeater.ExternalHeatExchanger,
        SurfaceOfTheCollector = 10,
        V_sto_tot = 100,
        EnergyLabel = EnergyLabel.LabelA,
        Orientation = OrientatieEnum.Zuid,
        Inclination = 60,
        Obstruction = TypeOfObstruction.NoObstruction,
        PvtSystem = PvtSystem.ZonderWarmtepomp
      };
      hotWaterInput.SolarWaterHeaters.Add(solarWaterHeater);

      // Efficiency is given explicitly as 0. The device carries CwClass Class4 and a directly
      // heated vessel, and no annual energy figures are supplied.
      HotWaterGeneration hwBoiler = new HotWaterGeneration()
      {
        TypeOfInstallation = TypeOfInstallation.RoomHeatingDevice,
        Efficiency = 0,
        Fuel = EnergyCarrierEnum.NaturalGas,
        NumberOfDevices = 1,
        IndividualDeviceType = IndividualDeviceType.CondensingBoilerStandard,
        CwClass = CwClass.Class4,
        TypeOfStorageSystem = TypeOfStorageVessel.VesselDirectHeated,
        TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.Ots5000000,
      };
      hotWaterInput.GenerationSystems.Add(hwBoiler);

      Zone.HotWaterInput.Add(hotWaterInput);
    }

    /// <summary>
    /// Replaces the zone's heating input with an individual installation. It has balanced hydraulic
    /// tuning (Uitgebalanceerd), intermittent operation, on/off thermostat control and mechanical
    /// ventilation. One natural-gas condensing boiler with a fan inside the thermal envelope feeds
    /// water surface heating on external walls at a design supply of 45 and return of 40.
    /// </summary>
    private static void AddHeatingSystemEPW001(ClimateZone Zone)
    {

      // Assigning a new HeatingSystem drops any heating input set earlier on this zone. Every step
      // below attaches parts to this new object, which is why this assignment has to come first.
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      // The generator list is assigned before Add, so it starts empty whatever HeatingSystem
      // provides. The same pattern is used for Emission.Emitters further down and in every heating
      // helper.
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.CondensingBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.BoilerWithWaterWithFan,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      // Emission has to exist before Emitters is assigned, because the emitter list is a property
      // of this object; swapping the two statements would dereference Emission before it holds the
      // new HeatingEmission.
      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 45,
        DesignReturnTemperature = 40,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);

    }
    /// <summary>
    /// Heating fixture with one natural-gas atmospheric low-temperature boiler and design
    /// temperatures of 90 supply and 70 return. Unlike EPW001 it sets no hydraulic tuning, no
    /// one-pipe flag, no distribution and no emitter list. Those parts keep whatever a fresh
    /// HeatingSystem and HeatingEmission contain.
    /// </summary>
    private static void AddHeatingSystemEPW203a(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      // WithPowerPlug is set to false here, while the EPW001 generator leaves it unset.
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.LowTemperatureBoiler,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
        WithPowerPlug = false,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 90.0,
        DesignReturnTemperature = 70.0,
      };
    }

    /// <summary>
    /// Same layout as EPW001, with two differences in the generator and emission: a standard boiler
    /// with one pilot flame, and design temperatures of 90/70 instead of 45/40.
    /// MechanicalVentilationPresent is not set on the system.
    /// </summary>
    private static void AddHeatingSystemEPW203b(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.StandardBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.BoilerWithWaterWithFan,
        NumberOfPilotFlames = 1,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 90,
        DesignReturnTemperature = 70,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }

    /// <summary>
    /// Same system, distribution, emission and emitter as EPW203b, except that the design
    /// temperatures are 45/40. The generator is an electric compression heat pump with an AirAir
    /// source and ImprovedDesign set.
    /// </summary>
    private static void AddHeatingSystemEPW203e(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.Electricity,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.ElectricCompressionHeatPump,
        HeatPumpSource = HeatPumpSourceEnum.AirAir,
        ImprovedDesign = true,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 45,
        DesignReturnTemperature = 40,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }

    /// <summary>
    /// Same system, distribution and emitter as EPW001. The condensing boiler's behaviour is
    /// supplied directly: Eta_gen 0.975, device constants A 10, B 0.12 and C 0.3, nominal load 20,
    /// and Use_f_prac switched on.
    /// </summary>
    private static void AddHeatingSystemEPW203j(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      // F_gen_pref on the generator below is a twelve-element array with every entry 1, so the
      // value is the same at every index. The array's length has to match however many entries the
      // calculation reads from it.
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      //First heating generator
      HeatingGenerator generator = new HeatingGenerator
      {
        //P136
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.CondensingBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.BoilerWithWaterWithFan,
        InsideThermalEnvelope = true,
        //P128, P158-161
        Eta_gen = 0.975,
        Use_f_prac = true,
        F_gen_pref = new double[12]
        {
          1,1,1,1,1,1,1,1,1,1,1,1
        },
        DeviceConstantA = 10,
        DeviceConstantB = 0.12,
        DeviceConstantC = 0.3,
        NominalLoad = 20,
        InstallationYear = 2021,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        //P137
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        //P138
        DesignSupplyTemperature = 45,
        DesignReturnTemperature = 40,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        //P139
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }

    /// <summary>
    /// Hybrid fixture with two generators in one list, and no MechanicalVentilationPresent on the
    /// system. Distribution, emission and emitter settings match EPW203j.
    /// </summary>
    private static void AddHeatingSystemEPW203l(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();

      //P150
      //First heating generator: the heat pump (which is a electric device)
      HeatingGenerator generator1 = new HeatingGenerator
      {
        //P135
        EnergyCarrier = EnergyCarrierEnum.Electricity,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.ElectricCompressionHeatPump,
        HeatPumpSource = HeatPumpSourceEnum.AircoolingAirwaterHighTemperature,
        //P151
        NominalLoad = 10,
        //P152
        InsideThermalEnvelope = true,
        AdditionalDevice = false,
        //P148-149
        InstallationYear = 2021,
      };
      // The heat pump is added first, with nominal load 10 and AdditionalDevice false. The boiler
      // added next has nominal load 35 and is the only generator with AdditionalDevice true.
      Zone.HeatingInput.Generators.Add(generator1);

      //Second heating generator: the boiler with natural gas
      HeatingGenerator generator2 = new HeatingGenerator
      {
        //P146
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.CondensingBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.BoilerWithWaterWithFan,
        //P151
        NominalLoad = 35,
        //P152
        InsideThermalEnvelope = true,
        AdditionalDevice = true,
        //P148-149
        InstallationYear = 2021,
      };
      Zone.HeatingInput.Generators.Add(generator2);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        //P136
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      //P137
      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 45,
        DesignReturnTemperature = 40,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }
    /// <summary>
    /// Fixture with a single Wood/Biomass generator of nominal load 5 with a power plug.
    /// IntermittentOperation is false here, while every other heating helper sets it to true. No
    /// hydraulic tuning or distribution is assigned.
    /// </summary>
    private static void AddHeatingSystemEPW203o(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        IntermittentOperation = false,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();

      //P160
      //First heating generator: the wood
      HeatingGenerator generator1 = new HeatingGenerator
      {
        //P146
        EnergyCarrier = EnergyCarrierEnum.NaturalGas,
        BoilerType = HeatingBoilerTypeEnum.Wood,
        GeneratorType = HeatingGeneratorTypeEnum.Biomass,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
        //P161
        NominalLoad = 5,
        WithPowerPlug = true,
      };
      Zone.HeatingInput.Generators.Add(generator1);

      //P162
      //J28 and J30
      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 90, //pruefdaten!J28
        DesignReturnTemperature = 70, //pruefdaten!J30
      };
      // The emitter is a fan-driven convector with FanPower 94.22. Unlike the surface-heating
      // fixtures it sets no surface heating or surface insulation type.
      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        //P162
        FanDriven = true,
        FanPower = 94.22, //pruefdaten!J31
        EmitterType = EmitterTypeEnum.FanConvectorHeater,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }

    /// <summary>
    /// Hybrid heat-pump fixture. It first fills the heating system's P_hp_pr_Theta series from two
    /// 27-entry tables, then attaches a water-water high-temperature heat pump with fixed
    /// efficiency, F_gen and annual energy figures, plus a direct electric heater. Both generators
    /// feed surface heating at 55 supply and 47 return.
    /// </summary>
    private static void AddHeatingSystemEPW203q(ClimateZone Zone)
    {
      #region Input COP data
      //COP formula has been applied in the pruefrechnungeb, the data is displayed
      double PrefTemp = 42.442105;//中间变量
      // t_min and t_max are passed with PrefTemp to Formules.InterpoleerLineair. PrefTemp lies
      // 2.442105 above t_min in a span of 10, which is a fraction of 0.2442105 of the way from
      // t_min to t_max.
      double t_min = 40;
      double t_max = 50;
      // Both tables hold exactly 27 entries, one for each index the loop writes. Neither ever
      // rises from one index to the next: A2W35 runs from 1.59 down to 1.44 and A7W35 from 1.65
      // down to 1.48.
      double[] A2W35 = new double[27] { 1.59, 1.59, 1.59, 1.59, 1.59, 1.58, 1.57, 1.57, 1.56, 1.55, 1.55, 1.54, 1.53, 1.53, 1.52, 1.51, 1.51, 1.50, 1.49, 1.48, 1.48, 1.47, 1.46, 1.46, 1.45, 1.44, 1.44 };
      double[] A7W35 = new double[27] { 1.65, 1.65, 1.65, 1.65, 1.65, 1.65, 1.64, 1.63, 1.62, 1.62, 1.61, 1.60, 1.59, 1.58, 1.58, 1.57, 1.56, 1.55, 1.55, 1.54, 1.53, 1.52, 1.51, 1.51, 1.50, 1.49, 1.48 };


      // HeatingInput has to be created before the loop, because the loop writes into this new
      // object's P_hp_pr_Theta. The array is not allocated here, so HeatingSystem must supply one
      // with at least 27 slots, or the writes throw.
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };

      // Each index i passes the pair A2W35[i] and A7W35[i], together with the same three
      // temperatures, and fills entries 0 through 26. For i = 0 the helper receives 42.442105, 40,
      // 50, 1.59 and 1.65.
      for (int i = 0; i < 27; i++)
        Zone.HeatingInput.P_hp_pr_Theta[i] = Formules.InterpoleerLineair(PrefTemp, t_min, t_max, A2W35[i], A7W35[i]);


      #endregion
      #region country spectific setting
      // The new generator list replaces any earlier one. The heat pump's figures are all fixed
      // here: Eta_gen 5, F_gen, annual auxiliary and renewable energy, with Use_f_prac on. The
      // back-up heater added after it has Eta_gen 1 and an annual auxiliary energy of 1e-06 rather
      // than zero.
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();

      //P153
      //First heating generator: the hybride Water-Water (lucht-water) warmtepomp
      HeatingGenerator generator1 = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.Electricity,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.ElectricCompressionHeatPump,
        HeatPumpSource = HeatPumpSourceEnum.WaterWaterHighTemperature,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
        Eta_gen = 5,
        F_gen = 0.889853028,
        AnnualAuxilaryEnergy = 59.80529442,
        AnnualRenewableEnergy = 1787.95654,
        Use_f_prac = true,
      };
      Zone.HeatingInput.Generators.Add(generator1);

      //Second heating generator: a ideal electric heater with efficiency 100%
      HeatingGenerator generator2 = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.Electricity,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.ElectricityDirect,
        InsideThermalEnvelope = true,
        InstallationYear = 2021,
        Eta_gen = 1,
        AnnualAuxilaryEnergy = 1e-06,
      };
      Zone.HeatingInput.Generators.Add(generator2);

      // Distribution and emitter match the other surface-heating fixtures; the only difference is
      // the design temperatures of 55 supply and 47 return.
      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
      };

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 55,
        DesignReturnTemperature = 47,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
      #endregion

    }

    /// <summary>
    /// Fixture with a single generator that has a DistrictHeating carrier and GeneratorType
    /// Cogeneration, with no installation year and no envelope flag. The distribution sets
    /// AuxilaryEnergyPumpIncluded to false; emission and emitter match EPW001.
    /// </summary>
    private static void AddHeatingSystemEPW204a(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        HydraulicTuning = HydraulicTuningHeatingEnum.Uitgebalanceerd,
        OnePipeSystem = false,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.DistrictHeating,
        BoilerType = HeatingBoilerTypeEnum.AtmosphericBoiler,
        GeneratorType = HeatingGeneratorTypeEnum.Cogeneration,
        HeatPumpSource = HeatPumpSourceEnum.AirAir,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Distribution = new HeatingDistribution()
      {
        InsulationYear = InstallationPeriodEnum.AfterJanuary2015,
        InsulatedPiping = true,
        InsulatedValves = true,
        AuxilaryEnergyPumpIncluded = false
      };

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 45,
        DesignReturnTemperature = 40,
      };

      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
      HeatingEmitter emitter = new HeatingEmitter
      {
        EmitterType = EmitterTypeEnum.SurfaceHeating,
        EmitterPosition = RadiatorPositionEnum.ExternalWall,
        SurfaceHeatingType = SurfaceHeatingSystemEnum.WatersurfaceHeatingAllConstructions,
        SurfaceInsulationType = SurfaceHeatingInsulationEnum.Walls,
        CombinedWithMechanicalVentilation = true,
      };
      Zone.HeatingInput.Emission.Emitters.Add(emitter);
    }

    /// <summary>
    /// Fixture with one manually operated radiation heater on CokeGas and no power plug. It assigns
    /// no distribution, and the emission has design temperatures of 90/70 but no emitter entries.
    /// </summary>
    private static void AddHeatingSystemEPW204c(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.CokeGas,
        HeaterType = HeaterTypeEnum.RadiationGasHeater,
        GeneratorType = HeatingGeneratorTypeEnum.LowTemperatureBoiler,
        ManuallyOperated = true,
        WithPowerPlug = false,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 90.0,
        DesignReturnTemperature = 70.0,
      };
      // An empty list is assigned instead of leaving Emitters untouched, so anything reading it
      // finds an empty collection rather than whatever HeatingEmission holds by default.
      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
    }
    /// <summary>
    /// Same shape as EPW204c; only the energy carrier and heater type change, to
    /// OilPeatKeroseneDieselFuel and a radiation oil heater.
    /// </summary>
    private static void AddHeatingSystemEPW204d(ClimateZone Zone)
    {
      Zone.HeatingInput = new HeatingSystem()
      {
        IndividualInstallation = true,
        IntermittentOperation = true,
        TemperatureControl = TemperatureControlHeatingEnum.ThermostatOnThermostatOff,
        ValidCertificateControl = false,
        MechanicalVentilationPresent = true,
      };
      Zone.HeatingInput.Generators = new List<HeatingGenerator>();
      HeatingGenerator generator = new HeatingGenerator
      {
        EnergyCarrier = EnergyCarrierEnum.OilPeatKeroseneDieselFuel,
        HeaterType = HeaterTypeEnum.RadiationOilHeater,
        GeneratorType = HeatingGeneratorTypeEnum.LowTemperatureBoiler,
        ManuallyOperated = true,
        WithPowerPlug = false,
      };
      Zone.HeatingInput.Generators.Add(generator);

      Zone.HeatingInput.Emission = new HeatingEmission()
      {
        DesignSupplyTemperature = 90.0,
        DesignReturnTemperature = 70.0,
      };
      // As in EPW204c, Emitters is explicitly an empty list, so this zone has an emission with no
      // emitters.
      Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
    }
  }
}
