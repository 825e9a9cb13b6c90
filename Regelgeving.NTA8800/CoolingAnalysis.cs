/*
 * Builds a `CoolingSystem` calculation object for NTA8800 from the building instance model.
 * `CollectCoolingSystem` picks the first listed system that is a cooling system without an air
 * handling unit. It resolves the system's vent generators, free-cooling generator, comfort
 * (distribution) part and emission part through `SystemAnalysis.GetSystemIdsCooling`. It then
 * reads each part through the private `Determine*` and `CreateAndReadGenerator` helpers, which
 * turn model properties and lowercased Dutch class names into enum values. Problems are added as
 * warnings to the caller's `RegelgevingValidatie`.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhOplosser;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Stateless static helpers; the only shared data are the two constants that label every
    /// validation item this class creates.
    /// </summary>
    public class CoolingAnalysis
    {
        /// <summary>
        /// Source label passed into every `RegelgevingValidatieItem` built by `GenerateError` and
        /// `GenerateWarning`.
        /// </summary>
        private const string cNTA8800 = "NTA8800";
        /// <summary>
        /// Category label passed alongside `cNTA8800` into every validation item.
        /// </summary>
        private const string cNTA8800ANALYSIS = "koeling analyse";

        /// <summary>
        /// Returns a bare `new CoolingSystem()`, with no warning, when no id qualifies, and the
        /// same bare object plus a "Koelsysteem niet compleet" warning when the system's part ids
        /// cannot be resolved. `FreeCoolingId` is only tested against `Guid.Empty`: when it is set,
        /// condenser data and a free-cooling type are read for each vent generator.
        /// </summary>
        public static CoolingSystem CollectCoolingSystem(DhInstantiesModel Model, DhBasisGuidLijst SystemIds, Guid FreeCoolingId, RegelgevingValidatie Result)
        {
            CoolingSystem resultSystem = new CoolingSystem();
            Guid coolingId = Guid.Empty;
            // The loop stops at the first match, so list order decides which system is used when
            // several qualify.
            foreach (Guid systemId in SystemIds)
            {
                if (RegelgevingDataExtractor.IsKoelsysteem(Model, systemId) &&
                    !RegelgevingDataExtractor.HeeftLuchtbehandelingskast(Model, systemId))
                {
                    coolingId = systemId;
                    break;
                }
            }

            if (coolingId != Guid.Empty)
            {
                // Defaults to false when the property is absent.
                bool individual = Analysis.ReadPropertyBool(Model, coolingId, PropertyIds.SystemIndividual, false);
                Guid generatorComfortId, generatorFreeCoolingId, emissionId;
                DhBasisGuidLijst generatorsVentId;
                if (SystemAnalysis.GetSystemIdsCooling(Model, coolingId, out generatorsVentId, out generatorFreeCoolingId, out generatorComfortId, out emissionId))
                {
                    // Energy carriers for which the comfort part has no separate distribution
                    // stage; with either of them the Distribution block below is skipped.
                    List<Guid> distributionExcepts = new List<Guid>() { ODOPB.Koelmiddel, ODOPB.Lokaal };
                    bool oneStageSystem = distributionExcepts.Contains(Model.GeefInstantieDeelObjectId(generatorComfortId, DhDbKlasseEnum.Energiedrager));
                    // A one-pipe system is recognised by the energy carrier's name, and it forces
                    // hydraulic tuning to None.
                    bool onePipeSystem = Model.GeefInstantieDeelObjectNaam(generatorComfortId, DhDbKlasseEnum.Energiedrager).Contains("een-pijpssysteem");
                    HydraulicTuningCoolingEnum hydraulicTuning = DetermineHydraulicTuningCooling(Model, generatorComfortId, onePipeSystem);
                    InstallationPeriodEnum insulationYear = SystemAnalysis.DetermineDistributionInstallationPeriod(Model, generatorComfortId);
                    // Lowercased here so that the prefix and substring tests on the next lines
                    // ignore case.
                    string implementation = Analysis.ReadPropertyString(Model, generatorComfortId, PropertyIds.SubPartImplementation, "").ToLower();
                    bool pipesInsulated = implementation.StartsWith("geïsoleerde leiding");
                    // Exact, case-sensitive comparison; any other text, including an empty value,
                    // counts as not insulated.
                    bool valvesInsulated = Analysis.ReadPropertyString(Model, generatorComfortId, PropertyIds.DistributionInsulatedValves, "") == "ja";
                    bool pipesUncooled = implementation.Contains("ongeconditioneerd") || implementation.Contains("onverwarmd");
                    TemperatureControlCoolingEnum temperatureControl = DetermineTemperatureControl(Model, emissionId);
                    bool validCertificate = Analysis.ReadPropertyBool(Model, emissionId, PropertyIds.SubPartCertificate, false);
                    double designSupplyTemperature, designReturnTemperature;
                    DetermineSystemDesignTemperatures(Model, emissionId, out designSupplyTemperature, out designReturnTemperature);
                    // Defaults kept when the emission part has no emitter relation: convective
                    // emission and zero fan power.
                    CoolingEmissionTypeEnum coolingEmission = CoolingEmissionTypeEnum.Convective;
                    double emissionFans = 0;
                    Guid emitterId = SystemAnalysis.GetRelationId(Model, emissionId, RelationIds.Emitter);
                    if (emitterId != Guid.Empty)
                    {
                        bool driven;
                        EmitterTypeEnum emitterType = DetermineEmitterType(Model, emissionId, emitterId, out driven);
                        // A fan-driven emitter is reclassified by its position alone. If the
                        // position contains "plafond" it becomes Ceiling, otherwise Wall. For
                        // example, a "ventilatorconvector" comes back as Convector with `driven`
                        // true, then becomes Wall, giving WallCoolingForced.
                        if (driven)
                        {
                            string zone = Analysis.ReadPropertyString(Model, emitterId, PropertyIds.EmissionPosition, "");
                            emitterType = zone.Contains("plafond") ? EmitterTypeEnum.Ceiling : EmitterTypeEnum.Wall;
                        }
                        coolingEmission = DetermineEmissionType(emitterType, driven);
                        emissionFans = Analysis.ReadPropertyPowerW(Model, emitterId, PropertyIds.EmissionPowerFans, 0);
                    }

                    bool silencerPresent = false;
                    CondensorSystemType condensorType = CondensorSystemType.None;
                    bool isHeatingLT = false;
                    // Stays null when no vent generator is created; otherwise it holds the value
                    // of the last generator read, since each iteration overwrites it.
                    bool? auxilaryEnergyGeneratorIncluded = null;
                    List<CoolingGenerator> generators = new List<CoolingGenerator>();
                    foreach (Guid generatorVentId in generatorsVentId)
                    {
                        // Returns null only when the system or generator id is empty, so empty ids
                        // in the list are skipped silently.
                        CoolingGenerator createdGenerator = CreateAndReadGenerator(Model, coolingId, generatorVentId);
                        if (createdGenerator != null)
                        {
                            generators.Add(createdGenerator);
                            auxilaryEnergyGeneratorIncluded = Model.GeefInstantieEigenschapWaarde<bool?>(generatorVentId, PropertyIds.GeneratorAuxilaryEnergyIncluded);
                            // Only for combined heat-and-cold generators: the heating design
                            // temperatures of the same emission part decide the LT flag. The
                            // natural ceiling, floor and wall emission types pass true as the
                            // third argument. If several such generators exist, the last one sets
                            // `isHeatingLT`.
                            if (createdGenerator.GeneratorType == CoolingGeneratorTypeEnum.WarmteEnKoude)
                            {
                                bool warm = coolingEmission == CoolingEmissionTypeEnum.CeilingCoolingNatural || coolingEmission == CoolingEmissionTypeEnum.FloorCoolingNatural || coolingEmission == CoolingEmissionTypeEnum.WallCoolingNatural;
                                double tVLHeating, tRLHeating;
                                HeatingAnalysis.DetermineSystemDesignTemperatures(Model, emissionId, warm, false, out tVLHeating, out tRLHeating);
                                isHeatingLT = Table9_26.IsLT(tVLHeating, tRLHeating);
                            }
                            if (FreeCoolingId != Guid.Empty)
                            {
                                HeatPumpSourceEnum source = SystemAnalysis.DetermineHeatPumpSource(Model, coolingId, generatorVentId);
                                // Condenser type and silencer are passed by ref and so carry over
                                // between generators. A later generator only changes them when
                                // `DetermineCondensorSystem` assigns a value.
                                DetermineCondensorSystem(Model, generatorVentId, source, ref condensorType, ref silencerPresent);
                                createdGenerator.SystemTypeFreeCooling = DetermineFreeCoolingType(source);
                            }
                            // A generator with an unknown energy carrier is still added; only a
                            // warning tagged with its id is reported.
                            if (createdGenerator.EnergyCarrier == EnergyCarrierEnum.None)
                            {
                                Result.Items.Add(GenerateWarning("Opwekker voor koeling heeft een onbekende energiedrager", generatorVentId));
                            }
                        }
                    }
                    // The separate free-cooling generator is added after the vent generators. It
                    // gets no energy-carrier warning and no `SystemTypeFreeCooling`.
                    if (generatorFreeCoolingId != Guid.Empty)
                    {
                        CoolingGenerator createdGenerator = CreateAndReadGenerator(Model, coolingId, generatorFreeCoolingId);
                        if (createdGenerator != null)
                        {
                            generators.Add(createdGenerator);
                        }
                    }

                    string name = Analysis.ReadPropertyString(Model, coolingId, Property.BuildingPartName, "");
                    // Falls back to the instance name when the building-part name property is
                    // empty or whitespace.
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        name = Model.GeefInstantieNaam(coolingId);
                    }
                    // Replaces the empty initial object, so the caller only receives a populated
                    // system when all part ids were resolved.
                    resultSystem = new CoolingSystem()
                    {
                        Id = coolingId.ToString(),
                        CoolingSystemPresent = true,
                        Description = name,
                        A_g_si = Analysis.ReadPropertyDouble(Model, coolingId, Property.BuildingPartAssignedAreaCooling, 0, true),
                        IndividualInstallation = individual,
                        HydraulicTuning = hydraulicTuning,
                        TemperatureControl = temperatureControl,
                        ValidCertificateControl = validCertificate
                    };
                    resultSystem.Generators = generators;
                    // Distribution stays unset for single-stage systems (energy carrier Koelmiddel
                    // or Lokaal).
                    if (!oneStageSystem)
                    {
                        resultSystem.Distribution = new CoolingDistribution()
                        {
                            Description = Model.GeefInstantieNaam(generatorComfortId),
                            InsulationYear = insulationYear,
                            InsulatedPiping = pipesInsulated,
                            InsulatedValves = valvesInsulated,
                            PipingInUncooledSpaces = pipesUncooled,
                            PipingLengthTotal = Analysis.ReadPropertyDistanceM(Model, generatorComfortId, PropertyIds.DistributionPipeLength, 0),
                            PipingLengthMaximum = Analysis.ReadPropertyDistanceM(Model, generatorComfortId, PropertyIds.DistributionMaxPipeLength, 0),
                            PipingLengthUncooledSpaces = Analysis.ReadPropertyDistanceM(Model, generatorComfortId, PropertyIds.DistributionPipeLengthUnconditioned, 0),
                            AuxilaryEnergyPumpIncluded = auxilaryEnergyGeneratorIncluded,
                            CondensorType = condensorType,
                            SilencerPresent = silencerPresent
                        };
                        // Pipe geometry is only read when the comfort part has a conduit relation;
                        // otherwise these fields keep their defaults.
                        Guid conduitId = SystemAnalysis.GetRelationId(Model, generatorComfortId, RelationIds.Conduit);
                        if (conduitId != Guid.Empty)
                        {
                            double pipeInsulation = Analysis.ReadPropertyDistanceM(Model, conduitId, PropertyIds.DistributionPipeInsulation, 0);
                            double outerDiameter = Analysis.ReadPropertyDistanceM(Model, conduitId, PropertyIds.DistributionPipeDiameter, 0);
                            resultSystem.Distribution.PipingOuterDiameter = outerDiameter;
                            // Inner diameter is the outer diameter minus twice the insulation
                            // value, clamped to 0. For example, 0.05 m outer with 0.01 m gives
                            // 0.03 m, while 0.02 m outer with 0.01 m gives 0.
                            resultSystem.Distribution.PipingInnerDiameter = outerDiameter > (2 * pipeInsulation) ? outerDiameter - 2 * pipeInsulation : 0;
                            resultSystem.Distribution.PipingConstructionLambda = Analysis.ReadPropertyDouble(Model, conduitId, PropertyIds.SubPartLambdaEmbeddedConstruction, 0);
                            resultSystem.Distribution.PipingDepthInConstruction = Analysis.ReadPropertyDistanceM(Model, conduitId, PropertyIds.SubPartDepthEmbeddedConstruction, 0);
                            // Only the first insulation material of the conduit is used. Without
                            // one, `PipingInsulationLambda` is left at its default.
                            Guid insulationID = Analysis.GetFirstOrEmpty(Model.GeefOnderdeelMaterialen(conduitId, RelationIds.Insulation));
                            if (insulationID != Guid.Empty)
                            {
                                resultSystem.Distribution.PipingInsulationLambda = Analysis.ReadPropertyDouble(Model, insulationID, PropertyIds.MaterialLambdaDry, 0, false);
                            }
                        }

                        // Pump power and EEI default to 0 when the properties are missing, and
                        // stay unset when there is no circulation pump relation.
                        Guid pumpId = SystemAnalysis.GetRelationId(Model, generatorComfortId, RelationIds.CirculationPump);
                        if (pumpId != Guid.Empty)
                        {
                            resultSystem.Distribution.PumpPower = Analysis.ReadPropertyDouble(Model, pumpId, PropertyIds.SubPartPower, 0);
                            resultSystem.Distribution.PumpEEI = Analysis.ReadPropertyDouble(Model, pumpId, PropertyIds.SubPartEEI, 0);
                        }
                    }

                    // Emission data is filled even when there is no emitter, using the Convective
                    // default and the 6/12 design temperatures if no class is set.
                    resultSystem.Emission = new CoolingEmission()
                    {
                        Description = Model.GeefInstantieNaam(emissionId),
                        DesignSupplyTemperature = designSupplyTemperature,
                        DesignReturnTemperature = designReturnTemperature,
                        EmissionType = coolingEmission,
                        TotalPowerFans = emissionFans,
                        DeltaThetas = DetermineDeltaThetas(Model, emissionId),
                        IsHeatingLT = isHeatingLT
                    };
                }
                else
                {
                    // Reported without an instance id because no single part can be pointed at.
                    Result.Items.Add(GenerateWarning("Koelsysteem niet compleet"));
                }
            }
            return resultSystem;
        }

        /// <summary>
        /// Only writes the ref arguments when a rule applies, so the caller's earlier values
        /// survive otherwise. Nothing changes when the type is "geen verdere specificaties", or
        /// when either the circuit or the implementation text is blank.
        /// </summary>
        private static void DetermineCondensorSystem(DhInstantiesModel Model, Guid GeneratorId, HeatPumpSourceEnum Source, ref CondensorSystemType CondensorType, ref bool Silencer)
        {
            string circuit = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.GeneratorCoolingCircuit, "");
            string implementation = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.SubPartImplementation, "");
            string type = Analysis.ReadPropertyString(Model, GeneratorId, PropertyIds.SubPartType, "");
            if (type == "geen verdere specificaties")
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(circuit) && !string.IsNullOrWhiteSpace(implementation))
            {
                // Ground and above-ground water sources set the condenser type directly, and the
                // silencer flag is left untouched for them.
                if (Source == HeatPumpSourceEnum.Ground)
                {
                    CondensorType = CondensorSystemType.Ground;
                }
                else if (Source == HeatPumpSourceEnum.WaterAbove)
                {
                    CondensorType = CondensorSystemType.WaterOpenAboveGround;
                }
                else
                {
                    // For all other sources the silencer follows the circuit text. A dry condenser
                    // takes precedence over the circuit's closed or open wording. If none of the
                    // three words match, `CondensorType` is not changed.
                    Silencer = circuit.Contains("met geluiddemper");
                    if (implementation.Contains("droge"))
                    {
                        CondensorType = CondensorSystemType.Dry;
                    }
                    else if (circuit.Contains("gesloten"))
                    {
                        CondensorType = CondensorSystemType.WaterClosed;
                    }
                    else if (circuit.Contains("open"))
                    {
                        CondensorType = CondensorSystemType.WaterOpen;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call holding only the delta-theta components present on
        /// the emission part. If none of the eight properties exist, the result is an empty
        /// dictionary, so each key appears at most once.
        /// </summary>
        private static Dictionary<DeltaThetaEnum, double> DetermineDeltaThetas(DhInstantiesModel Model, Guid EmissionId)
        {
            Dictionary<DeltaThetaEnum, double> result = new Dictionary<DeltaThetaEnum, double>();
            double? value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaStr);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.Str, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaCtr);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.Ctr, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaRad);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.Rad, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaHydr);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.Hydr, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaEmb);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.Emb, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaImEmt);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.ImEmt, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaImCtr);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.ImCtr, value.Value);
            }
            value = Analysis.ReadPropertyDoubleIfExists(Model, EmissionId, PropertyIds.EmissionDeltaThetaRoomaut);
            if (value != null && value.HasValue)
            {
                result.Add(DeltaThetaEnum.RoomAut, value.Value);
            }
            return result;
        }

        /// <summary>
        /// Returns null unless both ids are non-empty. The energy carrier is adjusted in two steps:
        /// an External generator first becomes IndirectDistrict, then any IndirectDistrict
        /// generator with a positive efficiency becomes Electricity. An external generator with
        /// efficiency 4.0 therefore ends up as Electricity.
        /// </summary>
        private static CoolingGenerator CreateAndReadGenerator(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId)
        {
            if (SystemId != Guid.Empty && GeneratorId != Guid.Empty)
            {
                EnergyCarrierEnum energyCarrier = SystemAnalysis.DetermineEnergyCarrier(Model, GeneratorId);
                CoolingGeneratorTypeEnum generatorType = DetermineGeneratorType(Model, SystemId, GeneratorId);
                if (generatorType == CoolingGeneratorTypeEnum.External)
                {
                    energyCarrier = EnergyCarrierEnum.IndirectDistrict;
                }

                // An efficiency of 0 or less marks that the efficiency must come from a table, via
                // `Eta_gen_FromTable`.
                double etaGen = DetermineGeneratorEfficiency(Model, GeneratorId);
                if (etaGen > 0 && energyCarrier == EnergyCarrierEnum.IndirectDistrict)
                {
                    energyCarrier = EnergyCarrierEnum.Electricity;
                }
                // Nominal load uses `GeneratorBnom` when positive, otherwise falls back to
                // `GeneratorNominalPower`, and is 0 if neither is set.
                double powerNominal = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorBnom, 0);

                CoolingGenerator createdGenerator = new CoolingGenerator()
                {
                    Description = Analysis.DetermineDeviceName(Model, GeneratorId),
                    EnergyCarrier = energyCarrier,
                    Eta_gen = etaGen,
                    Eta_gen_FromTable = etaGen <= 0,
                    GeneratorType = generatorType,
                    HeatPumpSource = SystemAnalysis.DetermineHeatPumpSource(Model, SystemId, GeneratorId),
                    NominalLoad = powerNominal > 0 ? powerNominal : Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorNominalPower, 0),
                    InstallationYear = Analysis.ReadPropertyDoubleAsInteger(Model, GeneratorId, PropertyIds.SubPartInstallationYear, 0),
                };
                return createdGenerator;
            }
            return null;
        }

        /// <summary>
        /// Maps the heat pump source to the free-cooling type: above-ground water gives surface,
        /// ground gives earth, air gives ventilation. Every other source, including unknown ones,
        /// gives None.
        /// </summary>
        private static FreeCoolingType DetermineFreeCoolingType(HeatPumpSourceEnum SourceHeatPump)
        {
            switch (SourceHeatPump)
            {
                case HeatPumpSourceEnum.WaterAbove:
                    return FreeCoolingType.Surface;
                case HeatPumpSourceEnum.Ground:
                    return FreeCoolingType.Earth;
                case HeatPumpSourceEnum.Air:
                    return FreeCoolingType.Ventilation;
                default:
                    return FreeCoolingType.None;
            }
        }

        /// <summary>
        /// Uses the stored cooling efficiency when positive. Otherwise it reads the calculated
        /// efficiency and re-reads the stored one with the last argument true. The calculated value
        /// is returned only when the two differ. Example: stored 0, calculated 3.5, re-read 0 gives
        /// 3.5. If the re-read also gives 3.5, the result stays 0.
        /// </summary>
        private static double DetermineGeneratorEfficiency(DhInstantiesModel Model, Guid GeneratorId)
        {
            double result = 0;
            double value = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyCooling, 0, false);
            if (value <= 0)
            {
                double gca = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyCoolingCalc, 0);
                value = Analysis.ReadPropertyDouble(Model, GeneratorId, PropertyIds.GeneratorEfficiencyCooling, 0, true);
                if (value != gca)
                {
                    result = gca;
                }
            }
            else
            {
                result = value;
            }

            return result;
        }

        /** Generator typen als VWClassificatieKlasse (Leidingsysteem):
            Weergave PowerBrowser | ODOPB.Id                 | Logische naam               | VWClassificatieKlasse (Leidingsysteem)
            ----------------------|--------------------------|-----------------------------|---------------------------------------
            elek.comp.koeling	  | ODOPB.Mechanisch_koelen	 | Mechanisch_koelen           | "Koeling.Desuperheater"
            absorptie	          | ODOPB.Absorptiekoelmachine	 | Absorptiekoelmachine        | "Koeling.Adsorptie.Absorptie"
            absorptie	          | ODOPB.Absorptiekoelmachine	 | Absorptiekoelmachine        | "Koeling.Adsorptie.Adsorptie"
            absorptie WKK	      | ODOPB.WKK_koelen	         | WKK_koelen	               | "Koeling.Adsorptie.Absorptie.WKK"
            absorptie WKK	      | ODOPB.WKK_koelen	         | WKK_koelen	               | "Koeling.Adsorptie.Adsorptie.WKK"
            extern koelnet	      | ODOPB.Extern_koelnet	     | Extern_koelnet	           | "Koeling.Extern" 
            koeling…	          | ODOPB.Koelmiddel	         | Koelmiddel              	   | "Koeling.*.*" niet absorptie, geen WKK, geen extern
            koeling	              | ODOPB.Koudeopslag	         | Koudeopslag	               | "Koeling.*.*" Alleen bij bron bodem, grondwater of oppervlaktewater
            Als op generatorniveau geen vw-classifcatie wordt aangetroffen (hetgeen nog niet mag voorkomen) dient ter aanvulling de vwclassificatie van het leidingsysteem te worden aangetroffen.
        */
        internal static CoolingGeneratorTypeEnum DetermineGeneratorType(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId)
        {
            // Order of tests decides the type: absorptie first (WKK in the energy carrier name
            // gives WarmteEnKoude), then extern. Only after that does the system's piping class
            // have to contain "koeling". Generators matching none of these return None, which also
            // happens when the piping class lacks "koeling".
            CoolingGeneratorTypeEnum result = CoolingGeneratorTypeEnum.None;
            string systemType = Model.GeefInstantieDeelObjectNaam(SystemId, DhDbKlasseEnum.Leidingsysteem).ToLower();
            string generatorType = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.VWClassificatieKlasse).ToLower();
            string source = Model.GeefInstantieDeelObjectNaam(GeneratorId, DhDbKlasseEnum.Energiedrager).ToLower();
            if (generatorType.Contains("absorptie"))
            {
                if (source.Contains("wkk"))
                {
                    result = CoolingGeneratorTypeEnum.WarmteEnKoude;
                }
                else
                {
                    result = CoolingGeneratorTypeEnum.Absorption;
                }
            }
            else if (generatorType.Contains("extern"))
            {
                result = CoolingGeneratorTypeEnum.External;
            }
            else if (systemType.Contains("koeling"))
            {
                // Cold storage is detected either from the classification or from a ground,
                // groundwater or surface-water energy carrier.
                if (generatorType.Contains("koudeopslag") || source.Contains("bodem") || source.Contains("grondwater") || source.Contains("oppervlaktewater"))
                {
                    result = CoolingGeneratorTypeEnum.Vessel;
                }
                else
                {
                    result = CoolingGeneratorTypeEnum.Cooling;
                }
            }

            return result;
        }

        /// <summary>
        /// Only ceiling and wall emitters distinguish fan-driven from natural. Floor emitters are
        /// always natural, and radiators, convectors and panels are treated as natural wall
        /// cooling. Air, None and any other value fall back to Convective.
        /// </summary>
        private static CoolingEmissionTypeEnum DetermineEmissionType(EmitterTypeEnum Emitter, bool FanDriven)
        {
            switch (Emitter)
            {
                case EmitterTypeEnum.Air:
                    return CoolingEmissionTypeEnum.Convective;
                case EmitterTypeEnum.Ceiling:
                    if (!FanDriven)
                    {
                        return CoolingEmissionTypeEnum.CeilingCoolingNatural;
                    }
                    return CoolingEmissionTypeEnum.CeilingCoolingForced;
                case EmitterTypeEnum.Wall:
                    if (!FanDriven)
                    {
                        return CoolingEmissionTypeEnum.WallCoolingNatural;
                    }
                    return CoolingEmissionTypeEnum.WallCoolingForced;
                case EmitterTypeEnum.Floor:
                    return CoolingEmissionTypeEnum.FloorCoolingNatural;
                case EmitterTypeEnum.Radiator:
                case EmitterTypeEnum.Convector:
                case EmitterTypeEnum.Panel:
                    return CoolingEmissionTypeEnum.WallCoolingNatural;
                default:
                    return CoolingEmissionTypeEnum.Convective;
            }
        }

        /// <summary>
        /// `FanDriven` is reset to false first and is only set from the emitter's classification
        /// name, so the two early returns (Lucht and Lokaal_afgifte energy carriers) always report
        /// no fan.
        /// </summary>
        private static EmitterTypeEnum DetermineEmitterType(DhInstantiesModel Model, Guid EmissionId, Guid EmitterId, out bool FanDriven)
        {
            FanDriven = false;
            Guid emitterType = Model.GeefInstantieDeelObjectId(EmissionId, DhDbKlasseEnum.Energiedrager);
            if (emitterType == ODOPB.Lucht)
            {
                return EmitterTypeEnum.Air;
            }
            else if (emitterType == ODOPB.Lokaal_afgifte)
            {
                return EmitterTypeEnum.None;
            }
            string name = Model.GeefInstantieDeelObjectNaam(EmitterId, DhDbKlasseEnum.VWClassificatieKlasse).ToLower();
            // Fan detection is independent of the type chosen below, so a name containing both
            // "ventilator" and "lucht" returns Air with `FanDriven` true.
            FanDriven = name.Contains("ventilator");
            // First match wins, so a name containing several keywords is classified by the
            // earliest test in this chain.
            if (name.Contains("lucht"))
            {
                return EmitterTypeEnum.Air;
            }
            else if (name.Contains("plafond"))
            {
                return EmitterTypeEnum.Ceiling;
            }
            else if (name.Contains("convector"))
            {
                return EmitterTypeEnum.Convector;
            }
            else if (name.Contains("vloer"))
            {
                return EmitterTypeEnum.Floor;
            }
            else if (name.Contains("paneel"))
            {
                return EmitterTypeEnum.Panel;
            }
            else if (name.Contains("wand"))
            {
                return EmitterTypeEnum.Wall;
            }
            else if (name.Contains("radiator"))
            {
                return EmitterTypeEnum.Radiator;
            }
            return EmitterTypeEnum.None;
        }

        /// <summary>
        /// Case-insensitive prefix test on the name of the emission-system part of the given id.
        /// </summary>
        private static bool DetermineDistributionInsulatedPipes(DhInstantiesModel Model, Guid DistributionId)
        {
            string vwClassificatieKlasse = Model.GeefInstantieDeelObjectNaam(DistributionId, DhDbKlasseEnum.WarmteAfgiftesysteem);
            return vwClassificatieKlasse.ToLower().StartsWith("geïsoleerde leiding");
        }

        private static void DetermineSystemDesignTemperatures(DhInstantiesModel Model, Guid EmissionId, out double SupplyTemperature, out double ReturnTemperature)
        {
            SupplyTemperature = 6;
            ReturnTemperature = 12;
            string temperatureClass = Analysis.ReadPropertyString(Model, EmissionId, PropertyIds.EmissionDesignTemperatureClassCooling, "");
            string[] parts = temperatureClass.Split(new char[] { '/' });
            if (parts.Length == 2)
            {
                SupplyTemperature = Convert.ToDouble(parts[0]);
                ReturnTemperature = Convert.ToDouble(parts[1]);
            }
        }

        /// <summary>
        /// Lowercased exact matches only; each level accepts two alternative phrasings, and any
        /// other text yields None.
        /// </summary>
        private static TemperatureControlCoolingEnum DetermineTemperatureControl(DhInstantiesModel Model, Guid EmissionId)
        {
            TemperatureControlCoolingEnum temperatureControl = TemperatureControlCoolingEnum.None;
            string temperatureControlType = Analysis.ReadPropertyString(Model, EmissionId, PropertyIds.EmissionTemperatureControl, "").ToLower();
            if (temperatureControlType == "automatische temperatuurregeling per ruimte met handmatig overrulen (aan/uit) en adaptieve regeling" || temperatureControlType == "aangesloten op netwerk met handmatig overrulen en adaptieve regeling")
            {
                temperatureControl = TemperatureControlCoolingEnum.AuutomaticWithOverruleAndAdaptive;
            }
            else if (temperatureControlType == "automatische temperatuurregeling per ruimte met handmatig overrulen (aan/uit)" || temperatureControlType == "individueel per ruimte met handmatig overrulen")
            {
                temperatureControl = TemperatureControlCoolingEnum.AutomaticWithOverrule;
            }
            else if (temperatureControlType == "automatische temperatuurregeling per ruimte" || temperatureControlType == "individueel per ruimte")
            {
                temperatureControl = TemperatureControlCoolingEnum.Automatic;
            }

            return temperatureControl;
        }

        /// <summary>
        /// The tuning text is read before the one-pipe test, but a one-pipe system returns None
        /// regardless of it. The substring tests do not overlap, so their order does not change the
        /// outcome for the listed phrases.
        /// </summary>
        private static HydraulicTuningCoolingEnum DetermineHydraulicTuningCooling(DhInstantiesModel Model, Guid DistributionId, bool OnePipeSystem)
        {
            string tuning = Analysis.ReadPropertyString(Model, DistributionId, PropertyIds.DistributionHydraulicTuning, "").ToLower();
            if (OnePipeSystem)
            {
                return HydraulicTuningCoolingEnum.None;
            }
            else if (tuning.Contains("statisch gebalanceerd zonder groepsbalans"))
            {
                return HydraulicTuningCoolingEnum.Static;
            }
            else if (tuning.Contains("statisch gebalanceerd met groepsbalans"))
            {
                return HydraulicTuningCoolingEnum.StaticByGroup;
            }
            else if (tuning.Contains("statisch gebalanceerd en dynamisch met groepsbalans"))
            {
                return HydraulicTuningCoolingEnum.StaticDynamicGroup;
            }
            else if (tuning.Contains("dynamisch gebalanceerd"))
            {
                return HydraulicTuningCoolingEnum.Dynamic;
            }
            return HydraulicTuningCoolingEnum.None;
        }

        /// <summary>
        /// Builds an error item labelled with this class's source and category constants; the
        /// instance id is optional.
        /// </summary>
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        /// <summary>
        /// Same labelling as `GenerateError`, but with warning severity; this is what
        /// `CollectCoolingSystem` reports.
        /// </summary>
        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }
    }
}
