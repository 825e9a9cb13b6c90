/*
 * Turns one heating system from the building instance model into a HeatingSystem data object for
 * the NTA 8800 calculation. CollectHeatingSystem picks the first qualifying system, then uses the
 * private Determine helpers and CreateAndReadGenerator to classify generators, distribution,
 * emitters, control and design temperatures. Most of these helpers match substrings of Dutch
 * option-set, device and property texts, and the first match wins. Besides its return value,
 * CollectHeatingSystem writes into the shared Ventilation input (heat-pump flow, heat-pump-boiler
 * fractions, open combustion devices), sets a free-cooling generator id, and adds errors and
 * warnings to the validation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using DhGebouwModel;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public partial class HeatingAnalysis
    {
        /// <summary>
        /// Builds the HeatingSystem for the first usable heating system in SystemIds. It also
        /// writes side results: VentilationInput gets heat-pump flow, heat-pump-boiler data and
        /// open combustion devices, FreeCoolingId gets a free-cooling generator, and Result gets
        /// errors and warnings. When no system is found or its parts cannot be resolved, an empty
        /// HeatingSystem, not null, is returned together with an error in Result.
        /// </summary>
        internal static HeatingSystem CollectHeatingSystem(DhInstantiesModel Model, LorsaLin.DhBasisGuidLijst SystemIds, Ventilation VentilationInput, double ZoneHeight, RegelgevingValidatie Result, out Guid FreeCoolingId)
        {
            // Stays empty unless a generator with an exhaust-air, integrated-exhaust-air or
            // outside-air heat-pump source is read below.
            FreeCoolingId = Guid.Empty;

            // True when the ventilation system code starts with B, C, D or E, compared
            // case-insensitively under the current culture. For example "D.2" gives true and "A"
            // gives false. The flag is copied onto every emitter and onto the result.
            bool MechanicalVentilationPresent =
                VentilationInput.VentilationSystem.StartsWith("B", StringComparison.CurrentCultureIgnoreCase) ||
                VentilationInput.VentilationSystem.StartsWith("C", StringComparison.CurrentCultureIgnoreCase) ||
                VentilationInput.VentilationSystem.StartsWith("D", StringComparison.CurrentCultureIgnoreCase) ||
                VentilationInput.VentilationSystem.StartsWith("E", StringComparison.CurrentCultureIgnoreCase);

            // Default result, returned unchanged when no heating system is found or its parts are
            // incomplete.
            HeatingSystem result = new Regelgeving.NTA8800Data.HeatingSystem();

            Guid HeatingSystemId = Guid.Empty;
            // Takes the first id that is a heating system without an air handling unit; later
            // matches are ignored, so the order of SystemIds decides which system is analysed.
            foreach (Guid SysId in SystemIds)
            {
                if (RegelgevingDataExtractor.IsVerwarmingssysteem(Model, SysId) && !RegelgevingDataExtractor.HeeftLuchtbehandelingskast(Model, SysId)) //Filters out heating part in air handelingskast (for ventilation analysis)
                {
                    HeatingSystemId = SysId;
                    break;
                }
            }

            if (HeatingSystemId != Guid.Empty)
            {
                // Defaults to false when the property is absent.
                bool IndividualInstallation = Common.Analysis.ReadPropertyBool(Model, HeatingSystemId, Regelgeving.CommonData.PropertyIds.SystemIndividual, false);

                Guid DistributionId;
                Guid EmissionId;
                Guid EmbeddedEmitterId;
                LorsaLin.DhBasisGuidLijst GeneratorIds;
                // Resolves the generators, an optional embedded emitter, the distribution and the
                // emission part. When this fails, the whole branch is skipped and only the
                // incomplete-system error is reported.
                if (SystemAnalysis.GetSystemIdsHeating(Model, HeatingSystemId, out GeneratorIds, out EmbeddedEmitterId, out DistributionId, out EmissionId))
                {
                    // Height-based default: 3.0 m gives true and 4.5 m gives false. An air-heater
                    // generator later replaces this value with whether it runs on electricity,
                    // whatever the height.
                    bool IntermittentOperation = ZoneHeight <= 4.0;

                    // Direct firing makes LocalHeating true as soon as any generator is read.
                    // Together with an air heater, it also adds a fan-driven air emitter below.
                    bool DirectFiredHeater = Model.GeefInstantieDeelObjectId(HeatingSystemId, DhDbKlasseEnum.BuildingPartTypes) == GalreLin.BDPAT.MetLokaleVerwarming;
                    // Exact, case-sensitive match on the distribution's option-set name. It also
                    // selects which set of hydraulic tuning phrases is recognised.
                    bool OnePipeSystem = Model.GeefInstantieDeelObjectNaam(DistributionId, DhDbKlasseEnum.OptionSets) == "een-pijpssysteem";
                    HydraulicTuningHeatingEnum HydraulicTuning = DetermineHydraulicTuningHeating(Model, DistributionId, OnePipeSystem);
                    InstallationPeriodEnum DistributionInsulationYear = SystemAnalysis.DetermineDistributionInstallationPeriod(Model, DistributionId);

                    // Lowercased once, so the start and substring checks below ignore case. An
                    // absent property gives an empty string, which makes both piping flags false.
                    string ImplementationStr = Common.Analysis.ReadPropertyString(Model, DistributionId, Regelgeving.CommonData.PropertyIds.SubPartImplementation, "").ToLower();

                    bool DistributionInsulatedPiping = ImplementationStr.StartsWith("geïsoleerde leiding");
                    // Only the exact text "ja" counts as insulated valves.
                    bool DistributionInsulatedValves = Common.Analysis.ReadPropertyString(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionInsulatedValves, "") == "ja";
                    bool DistributionPipingInUnheatedSpaces = ImplementationStr.Contains("ongeconditioneerd") || ImplementationStr.Contains("onverwarmd");
                    // Defaults to 0 heat flow meters when the property is missing.
                    int DistributionHeatFlowMeters = Common.Analysis.ReadPropertyInteger(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionHeatFlowMeters, 0, true);
                    DistributionMediumEnum DistributionMedium = DetermineDistributionMedium(Model, DistributionId);

                    bool TempCtrCertified;
                    // Also reports whether the control is certified, taken either from a property
                    // or from a certification text.
                    TemperatureControlHeatingEnum TempCtr = DetermineTemperatureControl(Model, EmissionId, out TempCtrCertified);

                    // Null means unknown. Each generator overwrites it, so the last generator read
                    // decides. A measured or ambient carrier turns a remaining null into false,
                    // and pump data found in the distribution later forces false.
                    bool? AuxilaryEnergyPumpIncluded = null;

                    // Recomputed from scratch for each generator, so only the last generator read
                    // decides it. When true, no distribution part is built.
                    bool LocalHeating = false;

                    bool AirHeaterPresent = false;

                    // Set only by the embedded emitter after the loop, when that emitter is newer
                    // than every regular generator.
                    bool RenovationGeneratorAdded = false;

                    // Highest installation year among the regular generators, starting at 0, so a
                    // generator without a year never lowers it.
                    int YearRenovationGenerator = 0;

                    // Like LocalHeating, this is overwritten per generator and reflects only the
                    // last one. It drives the design-temperature fallback and the
                    // supply-temperature warning.
                    bool HeaterHeatPumpPresent = false;

                    List<HeatingGenerator> Generators = new List<HeatingGenerator>();
                    foreach (Guid GeneratorId in GeneratorIds)
                    {
                        // CreateAndReadGenerator returns null only when the system id or the
                        // generator id is empty.
                        HeatingGenerator NewGenerator = CreateAndReadGenerator(Model, HeatingSystemId, GeneratorId);
                        // A null generator is skipped here. Flow in dm3/s times
                        // 3.6 gives m3/h; for example 10 dm3/s becomes 36 m3/h. When several
                        // generators have a minimum flow, the last one wins.
                        if (NewGenerator != null && NewGenerator.qV_hp_min > 0)
                        {
                            VentilationInput.q_v_hp_H = NewGenerator.qV_hp_min * 3.6;
                        }

                        if (NewGenerator != null)
                        {
                            // Exhaust-air, integrated-exhaust-air and outside-air heat pumps are
                            // free-cooling candidates; when there are several, the last one's id
                            // is kept.
                            if (NewGenerator.HeatPumpSource == HeatPumpSourceEnum.ExhaustAir ||
                                NewGenerator.HeatPumpSource == HeatPumpSourceEnum.IntegratedExhaustAir ||
                                NewGenerator.HeatPumpSource == HeatPumpSourceEnum.OutsideAir)
                            {
                                FreeCoolingId = GeneratorId;
                            }
                            else if (NewGenerator.HeatPumpSource == HeatPumpSourceEnum.HeatPumpBoiler)
                            {
                                // A heat pump boiler flags the ventilation input and may carry
                                // twelve monthly time fractions in one semicolon-separated
                                // property.
                                VentilationInput.HeatPumpBoilerHeating = true;
                                string PartTimeFractionStr = Common.Analysis.ReadPropertyString(Model, GeneratorId, GalreLin.Property.PartTimeFractionHeatingCalc, "");
                                if (!string.IsNullOrWhiteSpace(PartTimeFractionStr))
                                {
                                    string[] PartTimeStrList = PartTimeFractionStr.Split(';');
                                    // Exactly twelve parts are required; any other count leaves
                                    // the existing fractions untouched.
                                    if (PartTimeStrList.GetLength(0) == 12)
                                    {
                                        for (int i = 0; i < 12; i++)
                                        {
                                            VentilationInput.HeatPumpBoilerHeatingTimeFraction[i] = Convert.ToDouble(PartTimeStrList[i]);
                                        }
                                    }
                                }
                            }
                            // Example: generators from 1998 and 2010 leave 2010 here, and the
                            // embedded emitter must be newer than that to count as a renovation.
                            YearRenovationGenerator = Math.Max(YearRenovationGenerator, NewGenerator.InstallationYear);
                            AuxilaryEnergyPumpIncluded = NewGenerator.AuxilaryEnergyIncluded;
                            // A generator that leaves the inclusion unstated but reports positive
                            // annual auxiliary energy is taken to include pump energy.
                            if (!AuxilaryEnergyPumpIncluded.HasValue && NewGenerator.AnnualAuxilaryEnergy > 0)
                            {
                                AuxilaryEnergyPumpIncluded = true;
                            }

                            Generators.Add(NewGenerator);
                            // Local heating applies for a direct-fired system, a local boiler with
                            // or without drain, or an outside-air-to-air or air-to-air option set
                            // on this generator.
                            LocalHeating = DirectFiredHeater || NewGenerator.GeneratorType == HeatingGeneratorTypeEnum.LocalBoilerWithDrain || NewGenerator.GeneratorType == HeatingGeneratorTypeEnum.LocalBoilerWithoutDrain;
                            LocalHeating = LocalHeating || (Model.GeefInstantieDeelObjectId(GeneratorId, DhDbKlasseEnum.OptionSets) == GalreLin.ODOPB.Buitenlucht_lucht);
                            LocalHeating = LocalHeating || (Model.GeefInstantieDeelObjectId(GeneratorId, DhDbKlasseEnum.OptionSets) == GalreLin.ODOPB.Lucht_lucht);

                            // Text describing how the primary energy factors were obtained. When
                            // it is empty, the generator's own factors are never read.
                            string PreCalcStr = Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorPrimaryEnergyFactors, "");

                            if (NewGenerator.GeneratorType == HeatingGeneratorTypeEnum.AirHeater)
                            {
                                AirHeaterPresent = true;
                                // An electric air heater operates intermittently and any other
                                // carrier does not, overriding the height-based default.
                                IntermittentOperation = NewGenerator.EnergyCarrier == EnergyCarrierEnum.Electricity;
                            }

                            if (!string.IsNullOrWhiteSpace(PreCalcStr))
                            {
                                // The generator's own factors are considered only for an ambient
                                // carrier or a high or waste source temperature. In that case the
                                // practice factor is switched off first, and it is switched back
                                // on only for the exact text "gemeten en berekend".
                                if (NewGenerator.EnergyCarrier == EnergyCarrierEnum.Ambient || NewGenerator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.High || NewGenerator.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.Waste)
                                {
                                    NewGenerator.Use_f_prac = false;

                                    if (PreCalcStr.Contains("gemeten")) // Volgens NEN7120 ook als 'gemeten en berekend'
                                    {
                                        if (NewGenerator.GeneratorType != HeatingGeneratorTypeEnum.HeatPump)
                                        {
                                            // Heat pumps keep their carrier. Other generators
                                            // become Measured, which also makes the
                                            // auxiliary-energy default below apply to them.
                                            NewGenerator.EnergyCarrier = EnergyCarrierEnum.Measured;
                                        }

                                        // Lees f-waardes uit generator, dit overschrijft latere bepaling van f-waardes
                                        NewGenerator.f_P_del_dhA = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorPrimaryEnergyFactor, 0, true);
                                        // Each factor defaults to 0 when its property is missing.
                                        NewGenerator.f_Pren_dhA = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorPrimaryRenewableEnergyFactor, 0, true);
                                        NewGenerator.K_CO2_dhA = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorEmissionCoefficient, 0, true);

                                        NewGenerator.Use_f_prac = PreCalcStr == "gemeten en berekend";
                                    }
                                }
                            }

                            // For measured and ambient carriers, pump auxiliary energy defaults to
                            // not included when no earlier step decided it.
                            if (NewGenerator.EnergyCarrier == EnergyCarrierEnum.Measured || NewGenerator.EnergyCarrier == EnergyCarrierEnum.Ambient)
                            {
                                if (!AuxilaryEnergyPumpIncluded.HasValue)
                                {
                                    AuxilaryEnergyPumpIncluded = false;
                                }
                            }
                            else if (NewGenerator.EnergyCarrier == EnergyCarrierEnum.Unknown)
                            {
                                // One warning is added per generator whose energy carrier could
                                // not be determined, tagged with that generator's id.
                                Result.Items.Add(GenerateWarning("Opwekker voor verwarming heeft een onbekende energiedrager", GeneratorId));
                            }

                            // True only when this generator is an ordinary heat pump; the sorption
                            // variant does not count.
                            HeaterHeatPumpPresent = NewGenerator.GeneratorType == HeatingGeneratorTypeEnum.HeatPump;
                        }
                    }

                    // Handled after the loop, so the embedded emitter does not affect local
                    // heating, free cooling, auxiliary energy or the heat-pump flag. It does take
                    // part in the combustion-device check at the end.
                    if (EmbeddedEmitterId != Guid.Empty)
                    {
                        HeatingGenerator EmbeddedGenerator = CreateAndReadGenerator(Model, HeatingSystemId, EmbeddedEmitterId);
                        if (EmbeddedGenerator != null)
                        {
                            EmbeddedGenerator.AdditionalDevice = true;
                            // Example: regular generators up to 2005 and an embedded emitter from
                            // 2015 set this to true; equal years leave it false.
                            RenovationGeneratorAdded = EmbeddedGenerator.InstallationYear > YearRenovationGenerator;
                            Generators.Add(EmbeddedGenerator);
                        }
                    }

                    List<HeatingEmitter> BuildingHeatingEmitters = new List<HeatingEmitter>();
                    // An air emission option set gives a single air emitter, fan-driven when its
                    // fan power is positive. Otherwise the emitters are built from the emission's
                    // sub-parts.
                    if (Model.GeefInstantieDeelObjectId(EmissionId, DhDbKlasseEnum.OptionSets) == GalreLin.ODOPB.Lucht)
                    {
                        double FanPower = Common.Analysis.ReadPropertyPowerW(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionPowerFans, 0);
                        BuildingHeatingEmitters.Add(new HeatingEmitter() { EmitterType = EmitterTypeEnum.Air, EmitterPosition = RadiatorPositionEnum.NotApplicable, FanDriven = FanPower > 0, FanPower = FanPower, CombinedWithMechanicalVentilation = MechanicalVentilationPresent });
                    }
                    else
                    {
                        // Sub-parts from the heating-emitter relation and from the general emitter
                        // relation are merged. Each one becomes an emitter whose type, position,
                        // surface system and insulation are derived from its names and properties.
                        LorsaLin.DhBasisGuidLijst EmitterGroups = Model.GeefOnderdeelSubOnderdelen(EmissionId, Regelgeving.CommonData.RelationIds.EmitterHeating);
                        EmitterGroups.AddRange(Model.GeefOnderdeelSubOnderdelen(EmissionId, Regelgeving.CommonData.RelationIds.Emitter));

                        foreach (Guid EmitterId in EmitterGroups)
                        {
                            bool FanDriven;
                            EmitterTypeEnum TypeOfEmitter = DetermineEmitterType(Model, EmitterId, out FanDriven);
                            RadiatorPositionEnum RadiatorPosition = DetermineEmitterPosition(Model, EmitterId, TypeOfEmitter);
                            SurfaceHeatingSystemEnum SurfaceSystemType = DetermineSurfaceHeatingSystem(Model, EmitterId, TypeOfEmitter);

                            HeatingEmitter NewEmitter = new HeatingEmitter()
                            {
                                EmitterType = TypeOfEmitter,
                                EmitterPosition = RadiatorPosition,
                                FanDriven = FanDriven,
                                FanPower = Common.Analysis.ReadPropertyPowerW(Model, EmitterId, Regelgeving.CommonData.PropertyIds.EmissionPowerFans, 0),
                                SurfaceHeatingType = SurfaceSystemType,
                                SurfaceInsulationType = DetermineSurfaceInsulationType(Model, EmitterId, TypeOfEmitter),
                                CombinedWithMechanicalVentilation = MechanicalVentilationPresent,
                            };

                            BuildingHeatingEmitters.Add(NewEmitter);
                        }
                    }

                    // A direct-fired system with an air heater gets an extra fan-driven air
                    // emitter, but only when the emission part reports a positive fan power.
                    if (AirHeaterPresent && DirectFiredHeater)
                    {
                        double FanPower = Common.Analysis.ReadPropertyPowerW(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionPowerFans, 0);
                        if (FanPower > 0)
                        {
                            HeatingEmitter LuchtLuchtWarmtePomp = new HeatingEmitter()
                            {
                                EmitterType = EmitterTypeEnum.Air,
                                EmitterPosition = RadiatorPositionEnum.NotApplicable,
                                FanDriven = true,
                                FanPower = FanPower,
                                CombinedWithMechanicalVentilation = MechanicalVentilationPresent,
                            };

                            BuildingHeatingEmitters.Add(LuchtLuchtWarmtePomp);
                        }
                    }

                    // All() is true for an empty list, so a system without emitters counts as
                    // surface heating only and falls back to 45/40 when no design class is set.
                    bool SurfaceHeatingOnly = BuildingHeatingEmitters.All(e =>
                        (e.EmitterType == EmitterTypeEnum.Ceiling ||
                        e.EmitterType == EmitterTypeEnum.Floor ||
                        e.EmitterType == EmitterTypeEnum.Wall));

                    // An explicit design-temperature class takes priority; the two flags only
                    // choose the fallback.
                    DetermineSystemDesignTemperatures(Model, EmissionId, SurfaceHeatingOnly, HeaterHeatPumpPresent, out double SupplyTemperature, out double ReturnTemperature);

                    // Example: a heat pump with class 90/70 triggers the warning, while 70/50 does
                    // not, because the limit is strictly above 70.
                    if (HeaterHeatPumpPresent && SupplyTemperature > 70.0)
                    {
                        Result.Items.Add(GenerateWarning("Te hoge aanvoertemperatuur voor warmtepomp", HeatingSystemId));
                    }
                    
                    // Solar water heater linked to this system, if any; the storage-device id that
                    // is also returned is not used here.
                    SolarWaterHeater SolarHater = HotWaterAnalysis.CollectSolarHeater(Model, HeatingSystemId, out Guid SolarFluidStorageDeviceId);
                    string Description = Common.Analysis.ReadPropertyString(Model, HeatingSystemId, GalreLin.Property.BuildingPartName, "");
                    // The name falls back to the model's instance name when the name property is
                    // blank.
                    if (string.IsNullOrWhiteSpace(Description))
                    {
                        Description = Model.GeefInstantieNaam(HeatingSystemId);
                    }
                    
                    // Replaces the default result. The assigned area and the number of systems
                    // default to 0 when their properties are absent.
                    result = new HeatingSystem()
                    {
                        Id = HeatingSystemId.ToString(),
                        Description = Description,
                        A_g_si = Common.Analysis.ReadPropertyDouble(Model, HeatingSystemId, GalreLin.Property.BuildingPartAssignedAreaHeating, 0, true),
                        NumberOfSystems = Common.Analysis.ReadPropertyDoubleAsInteger(Model, HeatingSystemId, GalreLin.Property.BuildingPartQuantity, 0),
                        IndividualInstallation = IndividualInstallation,
                        HydraulicTuning = HydraulicTuning,
                        OnePipeSystem = OnePipeSystem,
                        IntermittentOperation = IntermittentOperation,
                        TemperatureControl = TempCtr,
                        ValidCertificateControl = TempCtrCertified,
                        MechanicalVentilationPresent = MechanicalVentilationPresent,
                        RenovationGeneratorAdded = RenovationGeneratorAdded,
                    };

                    result.Generators = Generators;

                    // Bepaal leidinglengtes e.d. alleen als het geen objecten betreft waar EPG geen leidingen voor kent (zie NEN7120/SBR154)
                    if (!LocalHeating)
                    {
                        // Built only in this branch, so for local heating result.Distribution
                        // keeps whatever the HeatingSystem object starts with.
                        result.Distribution = new HeatingDistribution()
                        {
                            Description = Model.GeefInstantieNaam(DistributionId),
                            InsulationYear = DistributionInsulationYear,
                            InsulatedPiping = DistributionInsulatedPiping,
                            InsulatedValves = DistributionInsulatedValves,
                            PipingInUnheatedSpaces = DistributionPipingInUnheatedSpaces,
                            PipingLengthTotal = Common.Analysis.ReadPropertyDistanceM(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionPipeLength, 0),
                            PipingLengthMaximum = Common.Analysis.ReadPropertyDistanceM(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionMaxPipeLength, 0),
                            PipingLengthUnheatedSpaces = Common.Analysis.ReadPropertyDistanceM(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionPipeLengthUnconditioned, 0),
                            HeatFlowMeters = DistributionHeatFlowMeters,
                            DistributionMedium = DistributionMedium,
                            AuxilaryEnergyPumpIncluded = AuxilaryEnergyPumpIncluded,
                        };

                        // Pipe data comes from the conduit related to the distribution. Without
                        // one, diameters, lambdas and depth keep their defaults.
                        Guid PipeId = SystemAnalysis.GetRelationId(Model, DistributionId, Regelgeving.CommonData.RelationIds.Conduit);
                        if (PipeId != Guid.Empty)
                        {
                            double PipingInsulation = Common.Analysis.ReadPropertyDistanceM(Model, PipeId, Regelgeving.CommonData.PropertyIds.DistributionPipeInsulation, 0);
                            double PipingOuterDiameter = Common.Analysis.ReadPropertyDistanceM(Model, PipeId, Regelgeving.CommonData.PropertyIds.DistributionPipeDiameter, 0);
                            result.Distribution.PipingOuterDiameter = PipingOuterDiameter;
                            // Outer diameter minus twice the insulation thickness, or 0 when the
                            // insulation would use up the whole diameter. Example: outer 0.05 m
                            // with 0.01 m insulation gives 0.03 m, and with 0.03 m insulation
                            // gives 0.
                            result.Distribution.PipingInnerDiameter = PipingOuterDiameter > 2.0 * PipingInsulation ? PipingOuterDiameter - 2.0 * PipingInsulation : 0;
                            result.Distribution.PipingConstructionLambda = Common.Analysis.ReadPropertyDouble(Model, PipeId, Regelgeving.CommonData.PropertyIds.SubPartLambdaEmbeddedConstruction, 0, true);
                            result.Distribution.PipingDepthInConstruction = Common.Analysis.ReadPropertyDistanceM(Model, PipeId, Regelgeving.CommonData.PropertyIds.SubPartDepthEmbeddedConstruction, 0);
                            // Only the first insulation material of the pipe supplies the
                            // insulation lambda.
                            Guid InsulationMaterialId = Common.Analysis.GetFirstOrEmpty(Model.GeefOnderdeelMaterialen(PipeId, Regelgeving.CommonData.RelationIds.Insulation));
                            if (InsulationMaterialId != Guid.Empty)
                            {
                                result.Distribution.PipingInsulationLambda = Common.Analysis.ReadPropertyDouble(Model, InsulationMaterialId, Regelgeving.CommonData.PropertyIds.MaterialLambdaDry, 0, false);
                            }
                        }

                        // These totals feed a power-weighted average EEI. If any counted pump
                        // lacks a positive power or EEI, the flag is cleared and no pump data is
                        // written.
                        bool TotalPumpPowerAvailable = true;
                        double TotalPumpPower = 0;
                        double TotalPumpEeiPowerProduct = 0;

                        foreach (Guid PumpId in Model.GeefOnderdeelSubOnderdelen(DistributionId, Regelgeving.CommonData.RelationIds.CirculationPump))
                        {
                            // A pump counts when its device variant name contains "aanvullend".
                            // When the generators explicitly exclude pump auxiliary energy, every
                            // pump counts. A null inclusion counts only the first kind.
                            bool CentralHeatingPump = Model.GeefInstantieDeelObjectNaam(PumpId, DhDbKlasseEnum.DeviceVariants).Contains("aanvullend");
                            if (CentralHeatingPump || (AuxilaryEnergyPumpIncluded.HasValue && AuxilaryEnergyPumpIncluded.Value == false))
                            {
                                double PumpPower = Common.Analysis.ReadPropertyDouble(Model, PumpId, Regelgeving.CommonData.PropertyIds.SubPartPower, 0, true);
                                double PumpEEI = Common.Analysis.ReadPropertyDouble(Model, PumpId, Regelgeving.CommonData.PropertyIds.SubPartEEI, 0, true);
                                if (PumpPower > 0 && PumpEEI > 0)
                                {
                                    TotalPumpPower += PumpPower;
                                    TotalPumpEeiPowerProduct += PumpPower * PumpEEI;
                                }
                                else
                                {
                                    TotalPumpPowerAvailable = false;
                                }
                            }
                        }

                        if (TotalPumpPowerAvailable && TotalPumpPower > 0)
                        {
                            result.Distribution.PumpsTotalPower = TotalPumpPower;
                            // Example: power 40 with EEI 0.20 and power 60 with EEI 0.25 give a
                            // total power of 100 and a product of 23, so the average EEI is 0.23.
                            result.Distribution.PumpsAverageEEI = TotalPumpEeiPowerProduct / TotalPumpPower;
                            // Once pump data is known, pump energy is treated as separate from the
                            // generators, overriding the value copied in above.
                            result.Distribution.AuxilaryEnergyPumpIncluded = false;
                        }
                    }

                    // Design temperatures, zone height and any delta-theta values present describe
                    // the emission; the emitters are appended next.
                    result.Emission = new HeatingEmission()
                    {
                        Description = Model.GeefInstantieNaam(EmissionId),
                        DesignSupplyTemperature = SupplyTemperature,
                        DesignReturnTemperature = ReturnTemperature,
                        RoomHeight = ZoneHeight,
                        DeltaThetas = DetermineDeltaThetas(Model, EmissionId),
                    };

                    result.Emission.Emitters.AddRange(BuildingHeatingEmitters);

                    if (SolarHater != null)
                    {
                        result.SolarWaterHeaters.Add(SolarHater);
                    }

                    // Every generator, including the embedded emitter, is checked for being an
                    // open combustion device that the ventilation calculation needs.
                    foreach (HeatingGenerator GeneratorHeating in Generators)
                    {
                        CombustionDevice CombDevice = new CombustionDevice();
                        // Only a boiler with a pilot flame, a drain and a conventional or
                        // high-efficiency boiler type is classified; every other combination stays
                        // Unknown.
                        if (GeneratorHeating.NumberOfPilotFlames > 0 && GeneratorHeating.WithDrain)
                        {
                            if (GeneratorHeating.BoilerType == HeatingBoilerTypeEnum.Conventional ||
                                GeneratorHeating.BoilerType == HeatingBoilerTypeEnum.High_efficiency)
                            {
                                CombDevice.DeviceType = CombustionDeviceType.GasBoilerConventionalOpenWithPilotFlame;
                            }
                        }
                        // Relies on a new CombustionDevice reporting Unknown until a type is set
                        // above. Classified devices carry the generator's nominal load in kW.
                        if (CombDevice.DeviceType != CombustionDeviceType.Unknown)
                        {
                            CombDevice.NominalPower = GeneratorHeating.NominalLoad;
                            VentilationInput.OpenCombustionDevices.Add(CombDevice);
                        }
                    }
                }
                else
                {
                    // GetSystemIdsHeating reported failure, so nothing of this system is filled
                    // in.
                    Result.Items.Add(GenerateError("Verwarmingssysteem niet compleet"));
                }
            }
            else
            {
                // No id in SystemIds qualified as a heating system without an air handling unit.
                Result.Items.Add(GenerateError("Geen verwarmingssysteem gevonden"));
            }

            return result;
        }

        /// <summary>
        /// Classifies the heat-transport medium from the lowercased transport text. "water" wins
        /// when both words appear, air counts as decentral only for the BuitenwandgebiedInblaas
        /// option set, and any other text is Undefined.
        /// </summary>
        private static DistributionMediumEnum DetermineDistributionMedium(DhInstantiesModel Model, Guid DistributionId)
        {
            string HeatTransportStr = Common.Analysis.ReadPropertyString(Model, DistributionId, GalreLin.Property.PartHeatTransport, "").ToLower();
            bool Decentral = Model.GeefInstantieDeelObjectId(DistributionId, DhDbKlasseEnum.OptionSets) == GalreLin.ODOPB.BuitenwandgebiedInblaas;

            if (HeatTransportStr.Contains("water"))
            {
                return DistributionMediumEnum.Liquid_heat_transfer_medium;
            }

            if (HeatTransportStr.Contains("lucht"))
            {
                return (Decentral) ? DistributionMediumEnum.Decentral_air : DistributionMediumEnum.Central_air;
            }

            return DistributionMediumEnum.Undefined;
        }

        /// <summary>
        /// Collects the eight optional delta-theta properties of the emission part. Only properties
        /// that exist become keys, so an emission without any of them returns an empty dictionary.
        /// Each key is added once to a fresh dictionary, so Add never meets a duplicate.
        /// </summary>
        private static Dictionary<DeltaThetaEnum, double> DetermineDeltaThetas(DhInstantiesModel Model, Guid EmissionId)
        {
            Dictionary<DeltaThetaEnum, double> result = new Dictionary<DeltaThetaEnum, double>();
            double? DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaStr, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Str, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaCtr, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Ctr, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaRad, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Rad, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaHydr, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Hydr, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaEmb, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Emb, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaImEmt, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.ImEmt, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaImCtr, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.ImCtr, DeltaTheta.Value);
            }

            DeltaTheta = Common.Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDeltaThetaRoomaut, true);
            if (DeltaTheta.HasValue && DeltaTheta.HasValue)
            {
                result.Add(DeltaThetaEnum.Roomaut, DeltaTheta.Value);
            }
            return result;
        }

        /// <summary>
        /// Maps an emitter type to a surface heating system. Ceiling and wall map directly, a floor
        /// depends on its implementation text, and every other type gives Not_applicable.
        /// </summary>
        private static SurfaceHeatingSystemEnum DetermineSurfaceHeatingSystem(DhInstantiesModel Model, Guid EmitterId, EmitterTypeEnum TypeOfEmitter)
        {
            switch (TypeOfEmitter)
            {
                case EmitterTypeEnum.Ceiling:
                    return SurfaceHeatingSystemEnum.Ceiling;
                case EmitterTypeEnum.Floor:
                    // This text is not lowercased, so the floor checks are case-sensitive. "dunne
                    // deklaag" is tested before "droog", and a floor matching neither gives
                    // Not_applicable.
                    string SurfTypeStr = Common.Analysis.ReadPropertyString(Model, EmitterId, Regelgeving.CommonData.PropertyIds.SubPartImplementation, "");
                    if (SurfTypeStr.Contains("dunne deklaag"))
                    {
                        return SurfaceHeatingSystemEnum.Thin_layer_screed;
                    }
                    else if (SurfTypeStr.Contains("droog"))
                    {
                        return SurfaceHeatingSystemEnum.Dry_system;
                    }
                    return SurfaceHeatingSystemEnum.Not_applicable;
                case EmitterTypeEnum.Wall:
                    return SurfaceHeatingSystemEnum.Wall;
                default:
                    return SurfaceHeatingSystemEnum.Not_applicable;
            }
        }
        /// <summary>
        /// Reads one generator into a HeatingGenerator by combining the helper classifications with
        /// raw properties. Returns null when either id is empty.
        /// </summary>
        private static HeatingGenerator CreateAndReadGenerator(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId)
        {
            if (SystemId != Guid.Empty && GeneratorId != Guid.Empty)
            {
                EnergyCarrierEnum EnergyCarrier = SystemAnalysis.DetermineEnergyCarrier(Model, GeneratorId);
                bool ManuallyOperated = Common.Analysis.ReadPropertyBool(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorManuallyOperated, false);
                HeaterTypeEnum HeaterType = DetermineHeaterType(Model, GeneratorId, ManuallyOperated);
                HeatingBoilerTypeEnum BoilerType = DetermineBoilerType(Model, GeneratorId);
                HeatingGeneratorTypeEnum GeneratorType = DetermineGeneratorType(Model, SystemId, GeneratorId);
                double EpsThermal = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartThermalConversion, 0, false);
                double Eff = DetermineGeneratorEfficiency(Model, GeneratorId);

                bool DesignImproved;
                // For combined heat and power, improved design means a fuel-cell boiler type and
                // an unknown carrier becomes natural gas. The thermal conversion also replaces the
                // efficiency, so a missing conversion (read as 0) marks the efficiency as coming
                // from the table.
                if (GeneratorType == HeatingGeneratorTypeEnum.CombinedHeatPower)
                {
                    DesignImproved = BoilerType == HeatingBoilerTypeEnum.Fuel_cell;
                    if (EnergyCarrier == EnergyCarrierEnum.Unknown)
                    {
                        EnergyCarrier = EnergyCarrierEnum.NaturalGas;
                    }
                    Eff = EpsThermal;
                }
                else
                {
                    DesignImproved = Common.Analysis.ReadPropertyBool(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorImprovedDesign, false);
                }
                // Read in W and divided by 1000 to give kW; for example 24000 W gives 24. A value
                // of 0 makes NominalLoad fall back to the nominal power property.
                double NominalGenerator = Common.Analysis.ReadPropertyPowerW(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorBnom, 0) / 1000.0;
                string HeatSourceStr = Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorHeatSource, "");
                HeatPumpSourceEnum HeatPumpSource = SystemAnalysis.DetermineHeatPumpSource(Model, SystemId, GeneratorId);
                HeatPumpSourceTemperatureEnum HeatPumpTemp = DetermineHeatPumpSourceTemperature(HeatSourceStr);

                // Minimum heating flow, which falls back to the general flow rate in dm3/s when it
                // is not positive. CollectHeatingSystem converts a positive value to m3/h.
                double qv_h_hp_min = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, GalreLin.Property.PartMinimalFlowHeating, 0, true);

                if (qv_h_hp_min <= 0)
                {
                    qv_h_hp_min = Common.Analysis.ReadPropertyFlowDm3s(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartFlowRate, 0);
                }

                // Eta_gen_FromTable and Use_f_prac are opposite readings of whether a positive
                // efficiency was found. AuxilaryEnergyIncluded is read as a nullable with a null
                // default, so an unstated value stays null. WithDrain needs the exact text "met
                // afvoer", a pilot flame counts as one flame, and NumberOfDevices is at least 1.
                HeatingGenerator NewGenerator = new HeatingGenerator()
                {
                    Description = Common.Analysis.DetermineDeviceName(Model, GeneratorId),
                    GeneratorId = GeneratorId,
                    EnergyCarrier = EnergyCarrier,
                    Eta_gen = Eff,
                    Eta_gen_FromTable = Eff <= 0,
                    F_gen = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorFractionHeatingCalc, 0, true),
                    Use_f_prac = Eff > 0,
                    Epsilon_th = EpsThermal,
                    Epsilon_el = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartElectricalConversion, 0, false),
                    BoilerType = BoilerType,
                    GeneratorType = GeneratorType,
                    HeaterType = HeaterType,
                    ManuallyOperated = ManuallyOperated,
                    WithPowerPlug = Common.Analysis.ReadPropertyBool(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartPowerPlug, true),
                    HeatPumpSource = HeatPumpSource,
                    HeatPumpSourceTemperature = HeatPumpTemp,
                    HeatPumpSourcePermitPre2013 = false,
                    InsideThermalEnvelope = Common.Analysis.ReadPropertyBool(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartInsideThermalEnvelope, true),
                    CertificateCode = Common.Analysis.ReadPropertyString(Model, GeneratorId, GalreLin.Property.PartCertificateCode, ""),
                    AnnualAuxilaryEnergy = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorAuxilaryEnergy, 0, true),
                    AuxilaryEnergyIncluded = Model.GeefInstantieEigenschapWaarde<bool?>(GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorAuxilaryEnergyIncluded, null, false, false),
                    InstallationYear = Common.Analysis.ReadPropertyDoubleAsInteger(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartInstallationYear, 0),
                    DeviceConstantA = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorFactorA, 0, true),
                    DeviceConstantB = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorFactorB, 0, true),
                    DeviceConstantC = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorFactorC, 0, true),
                    NominalLoad = (NominalGenerator > 0) ? NominalGenerator : Common.Analysis.ReadPropertyPowerW(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorNominalPower, 0) / 1000.0,
                    ImprovedDesign = DesignImproved,
                    WithDrain = Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorType, "") == "met afvoer",
                    NumberOfPilotFlames = (Common.Analysis.ReadPropertyBool(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorPilotFlame, false)) ? 1 : 0,
                    NumberOfDevices = Math.Max(1, Common.Analysis.ReadPropertyDoubleAsInteger(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorsQuantity, 0)),
                    AlsoFreeCooling = (HeatPumpSource == HeatPumpSourceEnum.ExhaustAir || HeatPumpSource == HeatPumpSourceEnum.IntegratedExhaustAir || HeatPumpSource == HeatPumpSourceEnum.OutsideAir),
                    qV_hp_min = qv_h_hp_min,

                };

                // Electric power is derived only for combined heat and power, from the device
                // variant name.
                if (GeneratorType == HeatingGeneratorTypeEnum.CombinedHeatPower)
                {
                    NewGenerator.ElectricPower = DetermineGeneratorElectricPower(Model, GeneratorId);
                }
                return NewGenerator;
            }
            return null;
        }

        /// <summary>
        /// Maps the heat-source text to a source-temperature band by substring, testing the bands
        /// from low to high. Text matching none of them, including empty text, gives Normal.
        /// </summary>
        private static HeatPumpSourceTemperatureEnum DetermineHeatPumpSourceTemperature(string SourceStr)
        {
            HeatPumpSourceTemperatureEnum SrcTemp = HeatPumpSourceTemperatureEnum.Normal;

            if (SourceStr.Contains(">= 15° en < 20°C"))
            {
                SrcTemp = HeatPumpSourceTemperatureEnum.Low;
            }
            else if (SourceStr.Contains(">= 20° en < 40°C"))
            {
                SrcTemp = HeatPumpSourceTemperatureEnum.High;
            }
            else if (SourceStr.Contains(">= 40°C"))
            {
                SrcTemp = HeatPumpSourceTemperatureEnum.Waste;
            }

            return SrcTemp;
        }

        /// <summary>
        /// Reads the electric power in kW from size labels in the lowercased device variant name.
        /// "25 mw" gives 25000, and a name with no listed label gives 0.
        /// </summary>
        private static double DetermineGeneratorElectricPower(DhInstantiesModel Model, Guid GeneratorId)
        {
            string PowerName = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.DeviceVariants).ToLower();

            if (PowerName.Contains("2 kw"))
            {
                return 2.0; // kW
            }
            else if (PowerName.Contains("20 kw"))
            {
                return 20.0;
            }
            else if (PowerName.Contains("200 kw"))
            {
                return 200.0;
            }
            else if (PowerName.Contains("500 kw"))
            {
                return 500.0;
            }
            else if (PowerName.Contains("1000 kw"))
            {
                return 1000.0;
            }
            else if (PowerName.Contains("25 mw"))
            {
                return 25000.0;
            }

            return 0;
        }

        /// <summary>
        /// Chooses the heating efficiency. When both readings are equal, the second property is
        /// read again with its final argument false. When they differ and the second is not
        /// positive, the first is used; for example 0.9 and 0 give 0.9. Otherwise the second
        /// reading is returned.
        /// </summary>
        private static double DetermineGeneratorEfficiency(DhInstantiesModel Model, Guid GeneratorId)
        {
            double EfficiencyTabelNEN = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorEfficiencyHeatingCalc, 0, true);
            double EfficiencyTabelEP = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorEfficiencyHeating, 0, true);

            if (EfficiencyTabelNEN == EfficiencyTabelEP)
            {
                EfficiencyTabelEP = Common.Analysis.ReadPropertyDouble(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorEfficiencyHeating, 0, false);
            }
            else if (EfficiencyTabelEP <= 0)
            {
                EfficiencyTabelEP = EfficiencyTabelNEN;
            }

            return EfficiencyTabelEP;
        }

        /// <summary>
        /// Classifies local heaters from the lowercased device-type and option-set names, and the
        /// first match wins. For example "houtpelletkachel" contains "hout" and becomes
        /// InsertFireplace or Conventional, not Pellet. Anything unmatched is NotApplicable.
        /// </summary>
        public static HeaterTypeEnum DetermineHeaterType(DhInstantiesModel Model, Guid GeneratorId, bool ManuallyOperated)
        {
            HeaterTypeEnum HeaterType = HeaterTypeEnum.NotApplicable;

            string TypeStr = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.DeviceTypes).ToLower();
            string BlckName = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.OptionSets).ToLower();
            // Only an installation type of exactly "inbouw" counts as built-in.
            bool IsInbouw = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.InstallationTypes).ToLower() == "inbouw";
            if (TypeStr.Contains("accumulerend"))
            {
                HeaterType = HeaterTypeEnum.Accumulating;
            }
            else if (TypeStr.Contains("biomassa") || BlckName.Contains("biomassa"))
            {
                // Manually operated biomass heaters count as open fireplace inserts; all others
                // count as automatic.
                if (ManuallyOperated)
                {
                    HeaterType = HeaterTypeEnum.OpenFirePlaceInsert;
                }
                else
                {
                    HeaterType = HeaterTypeEnum.BiomassAutomatic;
                }
            }
            else if (TypeStr.Contains("hout") || TypeStr.Contains("haard"))
            {
                if (IsInbouw)
                {
                    HeaterType = HeaterTypeEnum.InsertFireplace;
                }
                else
                {
                    HeaterType = HeaterTypeEnum.Conventional;
                }
            }
            else if (TypeStr.Contains("pellet"))
            {
                HeaterType = HeaterTypeEnum.Pellet;
            }

            return HeaterType;
        }

        /// <summary>
        /// Derives the generator type, and the first match wins: an air device, then a local
        /// system, then a boiler option set refined to CHP or electric, then a heat pump refined to
        /// sorption, then an electric device. A device name containing both "lucht" and
        /// "warmtepomp" therefore becomes AirHeater, and no match gives Unknown.
        /// </summary>
        private static HeatingGeneratorTypeEnum DetermineGeneratorType(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId)
        {
            HeatingGeneratorTypeEnum GeneratorType = HeatingGeneratorTypeEnum.Unknown;

            string SystemName = Model.GeefInstantieDeelObjectNaam(SystemId, DhDbKlasseEnum.BuildingPartTypes).ToLower();
            string DeviceStr = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.DeviceTypes).ToLower();
            string BlockStr = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.OptionSets).ToLower();

            if (DeviceStr.Contains("lucht"))
            {
                GeneratorType = HeatingGeneratorTypeEnum.AirHeater;
            }
            else if (SystemName.Contains("lokale"))
            {
                // Here the type text is lowercased before it is compared with "met afvoer",
                // whereas WithDrain in CreateAndReadGenerator compares it unchanged.
                GeneratorType = (Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorType, "").ToLower() == "met afvoer") ? HeatingGeneratorTypeEnum.LocalBoilerWithDrain : HeatingGeneratorTypeEnum.LocalBoilerWithoutDrain;
            }
            else if (BlockStr.Contains("ketel"))
            {
                GeneratorType = HeatingGeneratorTypeEnum.GasBoiler;

                // Inside the boiler branch, "wkk" takes precedence over the electric markers.
                if (BlockStr.Contains("wkk"))
                {
                    GeneratorType = HeatingGeneratorTypeEnum.CombinedHeatPower;
                }
                else if (BlockStr.Contains("elektra") || BlockStr.Contains("elektrisch"))
                {
                    GeneratorType = HeatingGeneratorTypeEnum.Electric;
                }
            }
            else if (DeviceStr.Contains("warmtepomp"))
            {
                GeneratorType = HeatingGeneratorTypeEnum.HeatPump;

                if (BlockStr.Contains("sorptie"))
                {
                    GeneratorType = HeatingGeneratorTypeEnum.HeatPumpSorption;
                }
            }
            else if (DeviceStr.Contains("elektrisch"))
            {
                GeneratorType = HeatingGeneratorTypeEnum.Electric;
            }

            return GeneratorType;
        }

        /// <summary>
        /// Derives the boiler type from substrings of the lowercased option-set name, tested in the
        /// order cr, vr, hr, then wkk or elektra. The first hit decides, so a name containing "cr"
        /// never reaches the later tests.
        /// </summary>
        private static HeatingBoilerTypeEnum DetermineBoilerType(DhInstantiesModel Model, Guid GeneratorId)
        {
            HeatingBoilerTypeEnum BoilerType = HeatingBoilerTypeEnum.NotApplicable;
            string BlockStr = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.OptionSets).ToLower();
            if (BlockStr.Contains("cr"))
            {
                BoilerType = HeatingBoilerTypeEnum.Conventional;
            }
            else if (BlockStr.Contains("vr"))
            {
                BoilerType = HeatingBoilerTypeEnum.High_efficiency;
            }
            else if (BlockStr.Contains("hr"))
            {
                // Condensing boilers are refined by their label text: "107" is tested before
                // "104", and anything else is plain Condensing.
                string HRLabel = Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.GeneratorHRLabel, "");
                if (HRLabel.Contains("107"))
                {
                    BoilerType = HeatingBoilerTypeEnum.Condensing_107;
                }
                else if (HRLabel.Contains("104"))
                {
                    BoilerType = HeatingBoilerTypeEnum.Condensing_104;
                }
                else
                {
                    BoilerType = HeatingBoilerTypeEnum.Condensing;
                }
            }
            else if (BlockStr.Contains("wkk") || BlockStr.Contains("elektra"))
            {
                // Only CHP or electric option sets whose implementation mentions "hre" become
                // Fuel_cell; all others keep NotApplicable.
                string ImplementationStr = Common.Analysis.ReadPropertyString(Model, GeneratorId, Regelgeving.CommonData.PropertyIds.SubPartImplementation, "").ToLower();
                if (ImplementationStr.Contains("hre"))
                {
                    BoilerType = HeatingBoilerTypeEnum.Fuel_cell;
                }
            }

            return BoilerType;
        }

        /// <summary>
        /// Radiators get a position from the lowercased position text, with "binnen" tested first.
        /// A radiator with no matching text is ExternalWallUnspecified, and any other emitter type
        /// is NotApplicable.
        /// </summary>
        private static RadiatorPositionEnum DetermineEmitterPosition(DhInstantiesModel Model, Guid EmitterId, EmitterTypeEnum EmitterType)
        {
            if (EmitterType == EmitterTypeEnum.Radiator)
            {
                string PositionStr = Common.Analysis.ReadPropertyString(Model, EmitterId, Regelgeving.CommonData.PropertyIds.EmissionPosition, "").ToLower();

                if (PositionStr.Contains("binnen"))
                {
                    return RadiatorPositionEnum.InternalWall;
                }
                else if (PositionStr.Contains("zonder stralings"))
                {
                    return RadiatorPositionEnum.ExternalWallNoReflector;
                }
                else if (PositionStr.Contains("met stralings"))
                {
                    return RadiatorPositionEnum.ExternalWallWithReflector;
                }

                return RadiatorPositionEnum.ExternalWallUnspecified;
            }
            return RadiatorPositionEnum.NotApplicable;
        }

        /// <summary>
        /// Only floor emitters get an insulation class, with "&gt; 100" tested before "minimum".
        /// Everything else, including any other emitter type, gives Not_applicable.
        /// </summary>
        private static SurfaceHeatingInsulationEnum DetermineSurfaceInsulationType(DhInstantiesModel Model, Guid EmitterId, EmitterTypeEnum EmitterType)
        {
            if (EmitterType == EmitterTypeEnum.Floor)
            {
                string SurfaceInsulStr = Common.Analysis.ReadPropertyString(Model, EmitterId, Regelgeving.CommonData.PropertyIds.EmissionInsulationNEN1264, "").ToLower();

                if (SurfaceInsulStr.Contains("> 100"))
                {
                    return SurfaceHeatingInsulationEnum.Above_100_mm;
                }
                else if (SurfaceInsulStr.Contains("minimum"))
                {
                    return SurfaceHeatingInsulationEnum.Minimum_requirement;
                }
            }

            return SurfaceHeatingInsulationEnum.Not_applicable;
        }
        /// <summary>
        /// Reads the emitter type from the lowercased device-type name, and the first match wins.
        /// Any other name, including an empty one, gives Radiator, and "vloerconvector" becomes
        /// Convector rather than Floor.
        /// </summary>
        private static EmitterTypeEnum DetermineEmitterType(DhInstantiesModel Model, Guid EmitterId, out bool FanDriven)
        {
            string DeviceStr = Model.GeefInstantieDeelObjectNaam(EmitterId, DhDbKlasseEnum.DeviceTypes).ToLower();

            // Set independently of the type, so any emitter whose name mentions a fan is
            // fan-driven.
            FanDriven = DeviceStr.Contains("ventilator");

            if (DeviceStr.Contains("lucht"))
            {
                return EmitterTypeEnum.Air;
            }
            else if (DeviceStr.Contains("plafond"))
            {
                return EmitterTypeEnum.Ceiling;
            }
            else if (DeviceStr.Contains("convector"))
            {
                return EmitterTypeEnum.Convector;
            }
            else if (DeviceStr.Contains("vloer"))
            {
                return EmitterTypeEnum.Floor;
            }
            else if (DeviceStr.Contains("paneel"))
            {
                return EmitterTypeEnum.Panel;
            }
            else if (DeviceStr.Contains("wand"))
            {
                return EmitterTypeEnum.Wall;
            }

            return EmitterTypeEnum.Radiator;
        }

        /// <summary>
        /// Sets the supply and return design temperatures. 90/70 applies when the class property is
        /// unusable and neither flag is set.
        /// </summary>
        public static void DetermineSystemDesignTemperatures(DhInstantiesModel Model, Guid EmissionId, bool JustSurfaceHeating, bool HeatPump, out double SupplyTemperature, out double ReturnTemperature)
        {
            SupplyTemperature = 90;
            ReturnTemperature = 70;

            string EmSystemDesignTemp = Common.Analysis.ReadPropertyString(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionDesignTemperatureClassHeating, "");
            string[] DesignTemperature = EmSystemDesignTemp.Split('/');

            if (DesignTemperature.Length == 2)
            {
                SupplyTemperature = Convert.ToDouble(DesignTemperature[0]);
                ReturnTemperature = Convert.ToDouble(DesignTemperature[1]);
            }
            else if (JustSurfaceHeating)
            {
                // Surface heating only is tested before the heat-pump fallback, so a heat pump
                // with only surface emitters gets 45/40.
                SupplyTemperature = 45;
                ReturnTemperature = 40;
            }
            else if (HeatPump)
            {
                SupplyTemperature = 55;
                ReturnTemperature = 47;
            }

            return;
        }

        /// <summary>
        /// Maps the lowercased control text by exact comparison, and unknown or empty text keeps
        /// Central. The EN215/EN15500 texts set the certificate flag without changing the control
        /// type, so certification can come either from the property or from the text.
        /// </summary>
        private static TemperatureControlHeatingEnum DetermineTemperatureControl(DhInstantiesModel Model, Guid EmissionId, out bool IsCertified)
        {
            IsCertified = Common.Analysis.ReadPropertyBool(Model, EmissionId, GalreLin.Property.BuildingPartTemperatureControlCertificate, false);

            TemperatureControlHeatingEnum TempCtrHeating = TemperatureControlHeatingEnum.Central;
            string TempCtr = Common.Analysis.ReadPropertyString(Model, EmissionId, Regelgeving.CommonData.PropertyIds.EmissionTemperatureControl, "").ToLower();

            if (TempCtr == "regeling in hoofdvertrek (kamerthermostaat)" || TempCtr == "centrale aanvoertemperatuur regeling")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.Central;
            }
            else if (TempCtr == "automatische temperatuurregeling per ruimte" || TempCtr == "individueel per ruimte")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.Room;
            }
            else if (TempCtr == "automatische temperatuurregeling per ruimte met handmatig overrulen (aan/uit)" || TempCtr == "individueel per ruimte met handmatig overrulen")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.IndividualRoomControlManuallyOverridden;
            }
            else if (TempCtr == "automatische temperatuurregeling per ruimte met handmatig overrulen (aan/uit) en adaptieve regeling" || TempCtr == "aangesloten op netwerk met handmatig overrulen en adaptieve regeling")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.IndividualRoomControlManuallyOverriddenAdaptiveControl;
            }
            else if (TempCtr == "centrale regeling met decentrale bijregeling")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.CentralControlWithDecentralControl;
            }
            else if (TempCtr == "regeling met p-regelaar per ruimte")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.PTypeControlPerRoom;
            }
            else if (TempCtr == "regeling met pi-regelaar per ruimte")
            {
                TempCtrHeating = TemperatureControlHeatingEnum.PITypeControlPerRoom;
            }
            else if (TempCtr == "regeling gecertificeerd volgens en215/en15500" || TempCtr == "verklaring vlgs en215/en15500")
            {
                IsCertified = true;
            }

            return TempCtrHeating;
        }

        /// <summary>
        /// Chooses the hydraulic tuning from the lowercased text, using different phrase sets for
        /// one-pipe and other systems. Longer phrases are tested before the shorter "dynamisch
        /// gebalanceerd" they contain, so changing the order would change the results.
        /// </summary>
        private static HydraulicTuningHeatingEnum DetermineHydraulicTuningHeating(DhInstantiesModel Model, Guid DistributionId, bool OnePipeSystem)
        {
            string HydraulicTuning = Common.Analysis.ReadPropertyString(Model, DistributionId, Regelgeving.CommonData.PropertyIds.DistributionHydraulicTuning, "").ToLower();
            if (OnePipeSystem)
            {
                if (HydraulicTuning.Contains("dynamisch gebalanceerd en dynamisch geregeld, verschil aan-/ retourtemperatuur"))
                {
                    return HydraulicTuningHeatingEnum.Collector_flow_and_return_temp;
                }
                else if (HydraulicTuning.Contains("dynamisch gebalanceerd en dynamisch geregeld, beperking retourtemperatuur"))
                {
                    return HydraulicTuningHeatingEnum.Collector_return_temperature;
                }
                else if (HydraulicTuning.Contains("dynamisch gebalanceerd"))
                {
                    return HydraulicTuningHeatingEnum.Pressure_difference_control;
                }
                else if (HydraulicTuning.Contains("statisch gebalanceerd"))
                {
                    return HydraulicTuningHeatingEnum.Static_balanced;
                }
            }
            else
            {
                if (HydraulicTuning.Contains("statisch gebalanceerd zonder groepsbalans"))
                {
                    return HydraulicTuningHeatingEnum.Static_balanced_without_group_balance;
                }
                else if (HydraulicTuning.Contains("statisch gebalanceerd met groepsbalans"))
                {
                    return HydraulicTuningHeatingEnum.Static_balanced_with_group_balance;
                }
                else if (HydraulicTuning.Contains("statisch gebalanceerd en dynamisch met groepsbalans"))
                {
                    return HydraulicTuningHeatingEnum.Static_balanced_static_group_balance;
                }
                else if (HydraulicTuning.Contains("dynamisch gebalanceerd"))
                {
                    return HydraulicTuningHeatingEnum.Dynamic_balanced;
                }
            }

            // Unmatched or empty text gives Unknown for one-pipe systems and
            // without_automatic_balancing for all others.
            return (OnePipeSystem) ? HydraulicTuningHeatingEnum.Unknown : HydraulicTuningHeatingEnum.without_automatic_balancing;
        }

        /// <summary>
        /// Builds an error item carrying this analysis' two labels. InstanceId is optional; both
        /// callers leave it null because their errors concern the whole system.
        /// </summary>
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        /// <summary>
        /// Builds a warning item carrying the same labels. The callers pass the id of the generator
        /// or system the warning concerns.
        /// </summary>
        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }
    }
}
