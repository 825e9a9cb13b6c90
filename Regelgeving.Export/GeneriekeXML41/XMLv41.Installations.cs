/*
 * Converts the building model's installation data into the objects and enumeration values of the
 * XML 4.1 export. Most of the members are small translate helpers, each a switch or a chain of
 * comparisons that starts from a default value and returns it unchanged when no case matches.
 * FillInstallations runs the per-installation fill routines in a fixed order and threads one
 * certificate list through them by reference. FillHotWaterInstallations builds one flat array of
 * hot water systems across all climate zones. It numbers each system by a running index plus
 * cOffsetHotWater and records that number in the class-level maps mZoneHotWaterSystem and
 * mSolarHotWaterSystem.
 */
namespace Regelgeving.Export.GeneriekeXML41
{
    using Regelgeving;
    using Regelgeving.Common;
    using Regelgeving.NTA8800Data;
    using DhGebouwModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Regelgeving.NTA8800;
    
    
    internal static partial class XMLv41
    {
        /// <summary>
        /// Maps TypeA to TypeF of SunBlindsType one-to-one onto export values. Any other
        /// SunBlindsType value matches no case and keeps the vastezonwering default set below.
        /// </summary>
        private static ZonweringEnumeration TranslateSunblinds(SunBlindsType sunBlinds)
        {
            ZonweringEnumeration sunBlindsEnum = ZonweringEnumeration.vastezonwering;
            switch(sunBlinds)
            {
                case SunBlindsType.TypeF:
                    sunBlindsEnum = ZonweringEnumeration.uitvalscherm;
                    break;
                case SunBlindsType.TypeB:
                    sunBlindsEnum = ZonweringEnumeration.jaloezieënbuitenoverigekleuren;
                    break;
                case SunBlindsType.TypeE:
                    sunBlindsEnum = ZonweringEnumeration.knikarmscherm;
                    break;
                case SunBlindsType.TypeD:
                    sunBlindsEnum = ZonweringEnumeration.gemetalliseerdweefselbinnenzonwering;
                    break;
                case SunBlindsType.TypeC:
                    sunBlindsEnum = ZonweringEnumeration.rolluikenbuitenoverigekleuren;
                    break;
                case SunBlindsType.TypeA:
                    sunBlindsEnum = ZonweringEnumeration.screenbuitenoverigekleuren;
                    break;
            }
            return sunBlindsEnum;
        }
        
        /// <summary>
        /// CentralOnOff takes precedence. When it is true, DetectionSystem is never examined, so a
        /// zone with central switching and presence detection still exports Centraalaanuit.
        /// Detection systems outside the six listed cases keep the Geendetectiesysteemonbekend
        /// default.
        /// </summary>
        private static VerlichtingsregelingEnumeration TranslateLightingControl(LightingZone lightingZone)
        {
            VerlichtingsregelingEnumeration lightingControlEnum = VerlichtingsregelingEnumeration.Geendetectiesysteemonbekend;
            if (lightingZone.CentralOnOff)
            {
                lightingControlEnum = VerlichtingsregelingEnumeration.Centraalaanuit;
            }
            else
            {
                switch(lightingZone.DetectionSystem)
                {
                    case LightingDectectionSystem.PresenceDetectionAutomaticOnDimming:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Detectieautomatischaangedimd;
                        break;
                    case LightingDectectionSystem.PresenceDetectionAutomaticOnAutomaticOff:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Detectieautomatischaanautomatischuit;
                        break;
                    case LightingDectectionSystem.PresenceDetectionManualOnAutomaticOff:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Detectiehandmatigaanautomatischuit;
                        break;
                    case LightingDectectionSystem.PresenceDetectionManualOnDimming:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Detectiehandmatigaangedimd;
                        break;
                    case LightingDectectionSystem.NoPresenceDetectionManualOnOff:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuit;
                        break;
                    case LightingDectectionSystem.NoPresenceDetectionManualOnOffWithSweepSwitch:
                        lightingControlEnum = VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuitmetveegschakelaar;
                        break;
                }
            }
            return lightingControlEnum;
        }
        
        /// <summary>
        /// Eight technologies are mapped explicitly. Any other LightingTechnology value returns the
        /// VerlichtingstechnologieEnumeration.Item default.
        /// </summary>
        private static VerlichtingstechnologieEnumeration TranslateLightingTechnology(LightingZone lightingZone)
        {
            VerlichtingstechnologieEnumeration lightingTecheEnum = VerlichtingstechnologieEnumeration.Item;
            switch(lightingZone.LightingTechnology)
            {
                case LightingTechnology.FluorescentCompact:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.FluorescentieCompact;
                    break;
                case LightingTechnology.Led:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.Led;
                    break;
                case LightingTechnology.FluorescentT12:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.FluorescentieT12;
                    break;
                case LightingTechnology.FluorescentT5:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.FluorescentieT5;
                    break;
                case LightingTechnology.FluorescentT8Electromagnetic:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.FluorescentieT8Elektromagnetisch;
                    break;
                case LightingTechnology.FluorescentT8Electronic:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.FluorescentieT8Elektronisch;
                    break;
                case LightingTechnology.NoComponent:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.ZonderOfGeintegreerdeBallast;
                    break;
                case LightingTechnology.Other:
                    lightingTecheEnum = VerlichtingstechnologieEnumeration.Overig;
                    break;
            }
            return lightingTecheEnum;
        }
        
        /// <summary>
        /// The source values are not matched in name order: TypeA is the static variant without
        /// balancing groups, TypeB1 is static with balancing groups, TypeB2StaticBalancing is
        /// static with dynamic balancing groups, and TypeB2 is dynamic. TypeUnknown gives
        /// inregelingonbekend. Any other value falls back to nietwaterzijdigingeregeld.
        /// </summary>
        private static WaterzijdigeInregelingtypeEnumeration TranslateCoolingHydraulicTuning(HydraulicTuningCoolingEnum hydraulicTuning)
        {
            WaterzijdigeInregelingtypeEnumeration hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.nietwaterzijdigingeregeld;
            switch(hydraulicTuning)
            {
                case HydraulicTuningCoolingEnum.TypeB2:
                    hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.inregelingdynamischperafgiftesysteemendynamischebalanceringgroepen;
                    break;
                case HydraulicTuningCoolingEnum.TypeA:
                    hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemzonderbalanceringgroepen;
                    break;
                case HydraulicTuningCoolingEnum.TypeB2StaticBalancing:
                    hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemmetdynamischebalanceringgroepen;
                    break;
                case HydraulicTuningCoolingEnum.TypeB1:
                    hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemmetbalanceringgroepen;
                    break;
                case HydraulicTuningCoolingEnum.TypeUnknown:
                    hydraulicTuningEnum = WaterzijdigeInregelingtypeEnumeration.inregelingonbekend;
                    break;
            }
            return hydraulicTuningEnum;
        }
        
        /// <summary>
        /// Only the three zone control types TypeEZone1 to TypeEZone3 are mapped. Every other
        /// TemperatureControlCoolingEnum value exports as onbekend.
        /// </summary>
        private static KoudeafgifteregelingtypeEnumeration TranslateCoolingEmissionControl(TemperatureControlCoolingEnum temperatureControl)
        {
            KoudeafgifteregelingtypeEnumeration emissionControlEnum = KoudeafgifteregelingtypeEnumeration.onbekend;
            switch(temperatureControl)
            {
                case TemperatureControlCoolingEnum.TypeEZone1:
                    emissionControlEnum = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimte;
                    break;
                case TemperatureControlCoolingEnum.TypeEZone2:
                    emissionControlEnum = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimtemethandmatigoverrulenaanuit;
                    break;
                case TemperatureControlCoolingEnum.TypeEZone3:
                    emissionControlEnum = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimtemethandmatigoverrulenaanuitenadaptieveregeling;
                    break;
            }
            return emissionControlEnum;
        }
        
        /// <summary>
        /// Both ceiling cooling variants, below concrete and lightweight, become plafondkoeling, so
        /// the export cannot tell them apart. Emission types without a case, air-based ones
        /// included, keep the luchtkoeling default.
        /// </summary>
        private static KoudeafgiftesysteemtypeEnumeration TranslateCoolingEmissionType(CoolingEmission emission)
        {
            KoudeafgiftesysteemtypeEnumeration emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.luchtkoeling;
            switch(emission.EmissionType)
            {
                case CoolingEmissionTypeEnum.TypedPlafonddCooling_belowConcrete:
                    emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.plafondkoeling;
                    break;
                case CoolingEmissionTypeEnum.TypeePlafonddCooling_lightweight:
                    emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.plafondkoeling;
                    break;
                case CoolingEmissionTypeEnum.TypecOutsidewallfans:
                    emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.ventilatorbuitenmuur;
                    break;
                case CoolingEmissionTypeEnum.TypebFloordCooling:
                    emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.vloerkoeling;
                    break;
                case CoolingEmissionTypeEnum.TypeadCoolingSystemWalls:
                    emissionTypeEnum = KoudeafgiftesysteemtypeEnumeration.wandkoeling;
                    break;
            }
            return emissionTypeEnum;
        }
        
        /// <summary>
        /// Side, Side3 and Side4 share one result, Zijbelemmering. Combination3 is listed
        /// explicitly but gives Minimaal, the same value as the default, so it exports exactly like
        /// any unlisted obstruction type.
        /// </summary>
        private static BelemmeringEnumeration TranslateObstructionType(TypeOfObstruction obstructionTypeHeating)
        {
            BelemmeringEnumeration obstructionEnum = BelemmeringEnumeration.Minimaal;
            switch(obstructionTypeHeating)
            {
                case TypeOfObstruction.Overall:
                    obstructionEnum = BelemmeringEnumeration.Volledig;
                    break;
                case TypeOfObstruction.ContantHeight:
                    obstructionEnum = BelemmeringEnumeration.Constantehoogte;
                    break;
                case TypeOfObstruction.Overhang:
                    obstructionEnum = BelemmeringEnumeration.Overstek;
                    break;
                case TypeOfObstruction.Side3:
                case TypeOfObstruction.Side4:
                case TypeOfObstruction.Side:
                    obstructionEnum = BelemmeringEnumeration.Zijbelemmering;
                    break;
                case TypeOfObstruction.Combination3:
                    obstructionEnum = BelemmeringEnumeration.Minimaal;
                    break;
            }
            return obstructionEnum;
        }
        
        /// <summary>
        /// Only the first emitter decides the result; later emitters in the list are ignored. With
        /// an empty Emitters list the switch is skipped and stralingsverwarming is returned, the
        /// same value that several emitter types map to explicitly.
        /// </summary>
        private static WarmteafgiftesysteemtypeEnumeration TranslateHeatingEmissionType(HeatingEmission emission)
        {
            WarmteafgiftesysteemtypeEnumeration emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
            if ((emission.Emitters.Count > 0))
            {
                switch(emission.Emitters[0].EmitterType)
                {
                    case EmitterTypeEnum.TypelUnits15KW:
                        emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.luchtverwarming;
                        break;
                    case EmitterTypeEnum.TypemFloorHeating:
                    case EmitterTypeEnum.TypenCeilingHeating:
                    case EmitterTypeEnum.TypeoDistributedFloorHeating:
                        emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.oppervlakteverwarming;
                        break;
                    case EmitterTypeEnum.TypegRadiantCeilingHeaterSystem:
                    case EmitterTypeEnum.TypefGltheaterIndividualRadiator:
                        emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
                        break;
                    case EmitterTypeEnum.TypehRadiant24KWInfraRed:
                        emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
                        break;
                    case EmitterTypeEnum.TypepOverhead:
                        emissionTypeEnum = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
                        break;
                }
            }
            return emissionTypeEnum;
        }
        
        /// <summary>
        /// Mass classes map to bands: Type50kgm2 gives MinderDan250, Type150kgm2 gives
        /// Item250tot500, Type350kgm2 gives Item500tot750, and Type1250kgm2 gives MeerDan750. Any
        /// other value also gets Item500tot750, the default.
        /// </summary>
        private static MassaVloerConstructieEnumeration TranslateFloorMass(ConstructionMassType constructionMass)
        {
            MassaVloerConstructieEnumeration floorMassEnum = MassaVloerConstructieEnumeration.Item500tot750;
            switch(constructionMass)
            {
                case ConstructionMassType.Type50kgm2:
                    floorMassEnum = MassaVloerConstructieEnumeration.MinderDan250;
                    break;
                case ConstructionMassType.Type150kgm2:
                    floorMassEnum = MassaVloerConstructieEnumeration.Item250tot500;
                    break;
                case ConstructionMassType.Type350kgm2:
                    floorMassEnum = MassaVloerConstructieEnumeration.Item500tot750;
                    break;
                case ConstructionMassType.Type1250kgm2:
                    floorMassEnum = MassaVloerConstructieEnumeration.MeerDan750;
                    break;
            }
            return floorMassEnum;
        }
        
        /// <summary>
        /// Derives the building method from the same mass class that TranslateFloorMass uses, so
        /// the two exported values always move together. For example, Type150kgm2 gives
        /// dragendmetselwerkmethoutenvloeren here and Item250tot500 there. An unlisted value gives
        /// the concrete column-and-beam default, which differs from the Type350kgm2 result.
        /// </summary>
        private static BouwwijzeEnumeration TranslateBuildingmethod(ConstructionMassType constructionMass)
        {
            BouwwijzeEnumeration buildingMethodEnum = BouwwijzeEnumeration.betonnenkolomliggerskeletbouwmetnietmassievebetonnenvloeren;
            switch(constructionMass)
            {
                case ConstructionMassType.Type50kgm2:
                    buildingMethodEnum = BouwwijzeEnumeration.houtskeletbouwhsbmethsbofsfbvloeren;
                    break;
                case ConstructionMassType.Type150kgm2:
                    buildingMethodEnum = BouwwijzeEnumeration.dragendmetselwerkmethoutenvloeren;
                    break;
                case ConstructionMassType.Type350kgm2:
                    buildingMethodEnum = BouwwijzeEnumeration.dragendmetselwerkmetnietmassievebetonnenvloeren;
                    break;
                case ConstructionMassType.Type1250kgm2:
                    buildingMethodEnum = BouwwijzeEnumeration.betonnenwandvloerskeletbouwmetmassieveennietmassievebetonnenvloeren;
                    break;
            }
            return buildingMethodEnum;
        }
        
        /// <summary>
        /// Both Lucht and any unlisted boundary type export as Buiten. AndereVerwarmdeZone becomes
        /// AangrenzendeRekenzone, and the other-building variant becomes its own value.
        /// </summary>
        private static BegrenzingEnumeration TranslateBoundaries(BegrenzingTypeEnum BegrenzingType)
        {
            BegrenzingEnumeration enumBegrenzing = BegrenzingEnumeration.Buiten;
            switch(BegrenzingType)
            {
                case BegrenzingTypeEnum.AOR:
                    enumBegrenzing = BegrenzingEnumeration.AOR;
                    break;
                case BegrenzingTypeEnum.AOS:
                    enumBegrenzing = BegrenzingEnumeration.AOS;
                    break;
                case BegrenzingTypeEnum.AndereVerwarmdeZone:
                    enumBegrenzing = BegrenzingEnumeration.AangrenzendeRekenzone;
                    break;
                case BegrenzingTypeEnum.AndereVerwarmdeZoneAnderGebouw:
                    enumBegrenzing = BegrenzingEnumeration.AangrenzendeVerwarmdeRuimteAnderGebouw;
                    break;
                case BegrenzingTypeEnum.Grond:
                    enumBegrenzing = BegrenzingEnumeration.Grond;
                    break;
                case BegrenzingTypeEnum.Lucht:
                    enumBegrenzing = BegrenzingEnumeration.Buiten;
                    break;
                case BegrenzingTypeEnum.Water:
                    enumBegrenzing = BegrenzingEnumeration.Water;
                    break;
                case BegrenzingTypeEnum.KruipRuimte:
                    enumBegrenzing = BegrenzingEnumeration.Kruipruimte;
                    break;
                case BegrenzingTypeEnum.SterkGeventileerdeRuimte:
                    enumBegrenzing = BegrenzingEnumeration.SterkGeventileerdeRuimte;
                    break;
            }
            return enumBegrenzing;
        }
        
        /// <summary>
        /// Builds all installation sections in a fixed order. The certificate list is passed by
        /// reference to the heating, hot water, cooling and solar steps, so certificates added by
        /// an earlier step are already in the list when a later step calls FindOrAddCertificate.
        /// Model is passed only to the ventilation and solar steps.
        /// </summary>
        private static void FillInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel Model, ref System.Collections.Generic.List<BCRGCertificate> UsedCertificates)
        {
            FillHeatingInstallations(BuildingInputData, NTA, ref UsedCertificates);
            FillHotWaterInstallations(BuildingInputData, NTA, ref UsedCertificates);
            FillCoolingInstallations(BuildingInputData, NTA, ref UsedCertificates);
            FillHumidificationInstallations(BuildingInputData, NTA);
            FillVentilationInstallations(BuildingInputData, NTA, Model);
            FillSolarEnergyInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            FillEnergyCarriers(BuildingInputData, NTA);
        }
        
        private static void FillHotWaterInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, ref System.Collections.Generic.List<BCRGCertificate> UsedCertificates)
        {
            // This flag is reset for each system. When one of its generators is Indirect, that
            // system's storage is exported as Indirect, unless it has solar water heaters.
            bool someInstallationsAreIndirect = false;
            // Counts hot water inputs over all climate zones so one flat array can hold them. For
            // example, two climate zones with 2 and 1 systems give an array of length 3.
            // hotwaterSystemIteration then runs 0, 1, 2 across both zones without restarting.
            int numberOfHotwaterSystems = NTA.ClimateZones.Sum(c => (c.HotWaterInput.Count()));
            int hotwaterSystemIteration = ((int)(0));
            // Assigning a new array replaces any Tapwatersystemen from an earlier call rather than
            // appending to it.
            BuildingInputData.Tapwatersystemen = new TapwatersystemenTapwatersysteem[numberOfHotwaterSystems];
            foreach (Regelgeving.NTA8800Data.ClimateZone climateZone in NTA.ClimateZones)
            {
                foreach (Regelgeving.NTA8800Data.HotWaterSystem hwSys in climateZone.HotWaterInput)
                {
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration] = new TapwatersystemenTapwatersysteem();
                    someInstallationsAreIndirect = false;
                    // The exported id is the flat index plus cOffsetHotWater. Index 2 gives the
                    // string of 2 + cOffsetHotWater, and the same number is stored in
                    // mZoneHotWaterSystem and mSolarHotWaterSystem below, so those entries point
                    // at this system's id.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].id = (hotwaterSystemIteration + cOffsetHotWater).ToString();
                    // Every calculation zone of the climate zone is linked to a hot water system,
                    // but the ContainsKey check keeps the first link. If a climate zone has two
                    // systems, all its zones stay mapped to the first one.
                    foreach (Regelgeving.NTA8800Data.CalculationZone zone in climateZone.CalculationZones)
                    {
                        if (!mZoneHotWaterSystem.ContainsKey(zone.ZoneId))
                        {
                            mZoneHotWaterSystem[zone.ZoneId] = ((uint)((hotwaterSystemIteration + cOffsetHotWater)));
                        }
                    }
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Omschrijving = hwSys.Description;
                    // IndividualInstallation is inverted, so an individual installation exports
                    // Collectief as false.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Collectief = !(hwSys.IndividualInstallation);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].AangeslotenOppervlak = hwSys.A_g_si_W;
                    // ieration is the generator index within this system only. It restarts at 0
                    // for each system, so generator ids read "0", "1", … per system.
                    int ieration = ((int)(0));
                    // Sized to the generator count, so a system with no generators exports an
                    // empty TapwaterOpwekking array and leaves the storage flag false.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking = new TapwatersystemenTapwatersysteemTapwatertoestel[hwSys.GenerationSystems.Count];
                    TapwatersystemenTapwatersysteemTapwatertoestelToestel deVice;
                    foreach (Regelgeving.NTA8800Data.HotWaterGeneration devices in hwSys.GenerationSystems)
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration] = new TapwatersystemenTapwatersysteemTapwatertoestel();
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].id = ieration.ToString();
                        deVice = new TapwatersystemenTapwatersysteemTapwatertoestelToestel();
                        deVice.Value = TranslateHotWaterDevice(devices);
                        // A certificate is linked only when the code has non-whitespace content;
                        // otherwise the device has no kwaliteitsverklaring.
                        if (!string.IsNullOrWhiteSpace(devices.CertificateCode))
                        {
                            bool isNewCertificate;
                            BCRGCertificate cERT = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, devices.CertificateCode, out isNewCertificate);
                            // Title and values are written only when the certificate is first
                            // created. If the same code appears on a later device with different
                            // figures, the first device's figures stay in the list.
                            if (isNewCertificate)
                            {
                                cERT.Title = "tapwater opwekker";
                                // Each value is added only when it is greater than zero, so a zero
                                // or negative efficiency, COP or Pls is left out of the
                                // certificate entirely.
                                if ((devices.Efficiency > 0))
                                {
                                    cERT.Values.Add("nWgen", devices.Efficiency);
                                }
                                if ((devices.COPHeatPump > 0))
                                {
                                    cERT.Values.Add("COP", devices.COPHeatPump);
                                }
                                if ((devices.P_ls > 0))
                                {
                                    cERT.Values.Add("Pls", devices.P_ls);
                                }
                            }
                            // The device refers to the certificate through its Id, as a string.
                            deVice.kwaliteitsverklaring = cERT.Id.ToString();
                        }
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].Toestel = deVice;
                        // The description joins the Dutch text of the installation type and the
                        // device type with " - " between them.
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].Omschrijving = (devices.TypeOfInstallation.ToStringNL() + (" - " + devices.IndividualDeviceType.ToStringNL()));
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].Energiedrager = TranslateEnergycarrier(devices.Fuel);
                        // Only InstallationLocation.Internal counts as inside the thermal shell;
                        // every other location exports false.
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].BinnenThermischeSchil = (devices.InstallationLocation == InstallationLocation.Internal);
                        // The Specified flag is always set, so a CW class is written for every
                        // generator, whatever TranslateCwClass returns.
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].CWklasseSpecified = true;
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].TapwaterOpwekking[ieration].CWklasse = TranslateCwClass(devices.CwClass);
                        // One Indirect generator is enough to set the flag for the whole system.
                        if ((devices.TypeOfStorageSystem == TypeOfStorageVessel.Indirect))
                        {
                            someInstallationsAreIndirect = true;
                        }
                        ieration = ((int)((ieration + 1)));
                    }
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie = new TapwatersystemenTapwatersysteemTapwaterdistributie();
                    // Recirculatie is true for any nonzero circulation type. The two flags below
                    // each match one specific type, so any other nonzero type sets only this
                    // general flag.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Recirculatie = (hwSys.DistributionSystem.TypeOfCirculationSystem != 0);
                    // The location depends on how the lengths of unheated pipes and circulation
                    // compare; see DetermineHotWaterDistributionLocation.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.LocatieDistributiesysteem = DetermineHotWaterDistributionLocation(hwSys.DistributionSystem);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.RecirculatieTapwater = (hwSys.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.DomesticHotWater);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.RecirculatieCVwater = (hwSys.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.CentralHeating);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen();
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen.Leidingisolatie = TranslateInsulationPiping(hwSys.DistributionSystem.PipeInsulationThickness);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen.LeidinglengteOnverwarmd = hwSys.DistributionSystem.LengthOfPipesInUnheatedRooms;
                    // Math.Abs makes a negative depth count as embedded too; only a depth of
                    // exactly zero exports false.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen.IngebedInConstructie = (Math.Abs(hwSys.DistributionSystem.PipeDepthInConstruction) > 0);
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen.Circulatiepomp = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp();
                    // The circulation pump is always exported as unknown power and EEI, whatever
                    // the source data holds.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Tapwaterdistributie.Distributieleidingen.Circulatiepomp.Value = CirculatiepompEnumeration.pompvermogenenEEIonbekend;
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte = new TapwatersystemenTapwatersysteemAfgifte();
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten = new TapwatersystemenTapwatersysteemAfgifteUittappunten();
                    // Domestic systems get two tap points. The first uses the kitchen diameter and
                    // length and is flagged as the kitchen tap. The second has a fixed Din of
                    // Item8 and takes its length band from BathroomLength. For example,
                    // KitchenDiameter 9 and KitchenLength 5 give Din Item10 and length Item6.
                    if (hwSys.DomesticUse)
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items = new object[2];
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items[0] = new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt inTappunt = ((TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt)(BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items[0]));
                        inTappunt.Din = TranslatePipingDin(hwSys.KitchenDiameter);
                        inTappunt.Keukentappunt = true;
                        inTappunt.LengteUittapleiding = TranslatePipingLength(hwSys.KitchenLength);
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items[1] = new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt kitcheNtap = ((TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt)(BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items[1]));
                        kitcheNtap.Din = DinEnumeration.Item8;
                        kitcheNtap.Keukentappunt = false;
                        kitcheNtap.LengteUittapleiding = TranslatePipingLength(hwSys.BathroomLength);
                    }
                    else
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Afgifte.Uittappunten.Items = new object[] {
                                hwSys.PipeLength <= 3d};
                    }
                    // One DoucheWTW entry is written per shower heat recovery unit, in list order.
                    if ((hwSys.ShowerHeatRecoveryUnits.Count > 0))
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].DoucheWTW = new TapwatersystemenTapwatersysteemDoucheWTW[hwSys.ShowerHeatRecoveryUnits.Count];
                        int hruIteration = ((int)(0));
                        foreach (HotWaterShowerHeatRecoveryUnit shwru in hwSys.ShowerHeatRecoveryUnits)
                        {
                            TapwatersystemenTapwatersysteemDoucheWTW doucheWtw = new TapwatersystemenTapwatersysteemDoucheWTW();
                            doucheWtw.Type = TranslateShowerHruType(shwru.ConnectionMethod);
                            doucheWtw.Rendement = (shwru.eta_W_sh_rcd ?? shwru.OrientationShowerHeatRecoveryUnit);
                            // The unit counts as horizontally connected when the orientation value
                            // is below 0.39. For example, 0.3 gives true, while 0.39 and above
                            // give false.
                            doucheWtw.HorizontaalAangesloten = (shwru.OrientationShowerHeatRecoveryUnit < 0.39);
                            BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].DoucheWTW[hruIteration] = doucheWtw;
                            hruIteration = ((int)((hruIteration + 1)));
                        }
                    }
                    else
                    {
                        // With no units, a single placeholder entry is written instead, with type
                        // Item, efficiency 0 and not horizontal. DoucheWTW is therefore never left
                        // null or empty.
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].DoucheWTW = new TapwatersystemenTapwatersysteemDoucheWTW[1];
                        TapwatersystemenTapwatersysteemDoucheWTW doucheWtw7 = new TapwatersystemenTapwatersysteemDoucheWTW();
                        doucheWtw7.Type = DoucheWTWEnumeration.Item;
                        doucheWtw7.Rendement = 0;
                        doucheWtw7.HorizontaalAangesloten = false;
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].DoucheWTW[0] = doucheWtw7;
                    }
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten = new TapwatersystemenTapwatersysteemVoorraadvaten();
                    // The setup is chosen from the number of storage vessels: none, one or in
                    // series.
                    BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten.OpstellingVoorraadvaten = TranslateHotWaterStorageSetup(hwSys);
                    // The heating method is emitted only when at least one storage vessel exists.
                    // With Geen, the Specified flag stays false and the method value is not
                    // written.
                    if ((BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten.OpstellingVoorraadvaten == OpstellingVoorraadvatenEnumeration.Geen))
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten.StookmethodeVoorraadvatenSpecified = false;
                    }
                    else
                    {
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten.StookmethodeVoorraadvatenSpecified = true;
                        // This passes the flag, so the result depends on this system's own
                        // generators only.
                        BuildingInputData.Tapwatersystemen[hotwaterSystemIteration].Voorraadvaten.StookmethodeVoorraadvaten = TranslateHotWaterStorageType(hwSys, someInstallationsAreIndirect);
                    }
                    // Solar water heater ids must be GUID strings, because new Guid throws
                    // FormatException on any other format. A heater already present in
                    // mSolarHotWaterSystem keeps the system it was first linked to.
                    foreach (Regelgeving.NTA8800Data.SolarWaterHeater solarWaterHeater in hwSys.SolarWaterHeaters)
                    {
                        System.Guid waterheaterId = new Guid(solarWaterHeater.Id);
                        if (!mSolarHotWaterSystem.ContainsKey(waterheaterId))
                        {
                            mSolarHotWaterSystem.Add(waterheaterId, (((uint)(hotwaterSystemIteration)) + cOffsetHotWater));
                        }
                    }
                    // Advanced once per system, after all of its arrays are filled, so the next
                    // system writes to the next array slot.
                    hotwaterSystemIteration = ((int)((hotwaterSystemIteration + 1)));
                }
            }
        }
        
        /// <summary>
        /// Solar heating takes precedence. A system with at least one solar water heater exports
        /// Zonnewarmte even when indirectlyHeated is true. Otherwise the result is Indirect when
        /// the flag is set and Direct when it is not.
        /// </summary>
        private static StookmethodeVoorraadvatenEnumeration TranslateHotWaterStorageType(HotWaterSystem system, bool indirectlyHeated)
        {
            StookmethodeVoorraadvatenEnumeration storageTypeEnum = StookmethodeVoorraadvatenEnumeration.Direct;
            if ((system.SolarWaterHeaters.Count > 0))
            {
                storageTypeEnum = StookmethodeVoorraadvatenEnumeration.Zonnewarmte;
            }
            else
            {
                if (indirectlyHeated)
                {
                    storageTypeEnum = StookmethodeVoorraadvatenEnumeration.Indirect;
                }
            }
            return storageTypeEnum;
        }
        
        /// <summary>
        /// The choice rests only on the number of vessels: 0 gives Geen, 1 gives Een, and 2 or more
        /// gives Serie.
        /// </summary>
        private static OpstellingVoorraadvatenEnumeration TranslateHotWaterStorageSetup(HotWaterSystem HWS)
        {
            OpstellingVoorraadvatenEnumeration storageTypeEnumeration = OpstellingVoorraadvatenEnumeration.Geen;
            if ((HWS.StorageSystems.Count > 0))
            {
                if ((HWS.StorageSystems.Count == 1))
                {
                    storageTypeEnumeration = OpstellingVoorraadvatenEnumeration.Een;
                }
                else
                {
                    storageTypeEnumeration = OpstellingVoorraadvatenEnumeration.Serie;
                }
            }
            return storageTypeEnumeration;
        }
        
        /// <summary>
        /// Each band's upper bound is exclusive: below 2 gives Item2, then [2,4) gives Item4, and
        /// so on up to [10,12), which gives Item12. Anything of 12 or more stays Item14. For
        /// example, 4 gives Item6 and 11.9 gives Item12. Negative lengths give Item2. NaN fails
        /// every comparison and so keeps Item14.
        /// </summary>
        private static LengteUittapleidingEnumeration TranslatePipingLength(double pipingLength)
        {
            LengteUittapleidingEnumeration LengthEnum = LengteUittapleidingEnumeration.Item14;
            if ((pipingLength < 2))
            {
                LengthEnum = LengteUittapleidingEnumeration.Item2;
            }
            else
            {
                if ((pipingLength < 4))
                {
                    LengthEnum = LengteUittapleidingEnumeration.Item4;
                }
                else
                {
                    if ((pipingLength < 6))
                    {
                        LengthEnum = LengteUittapleidingEnumeration.Item6;
                    }
                    else
                    {
                        if ((pipingLength < 8))
                        {
                            LengthEnum = LengteUittapleidingEnumeration.Item8;
                        }
                        else
                        {
                            if ((pipingLength < 10))
                            {
                                LengthEnum = LengteUittapleidingEnumeration.Item10;
                            }
                            else
                            {
                                if ((pipingLength < 12))
                                {
                                    LengthEnum = LengteUittapleidingEnumeration.Item12;
                                }
                            }
                        }
                    }
                }
            }
            return LengthEnum;
        }
        
        /// <summary>
        /// Diameters up to 8.01 give Item8 and up to 10.01 give Item10; anything larger keeps
        /// Item101. The 0.01 margin keeps values such as 8.005 in the lower class. For example, 9
        /// gives Item10 and 12 gives Item101.
        /// </summary>
        private static DinEnumeration TranslatePipingDin(double pipingDiameter)
        {
            DinEnumeration dinEnum = DinEnumeration.Item101;
            if ((pipingDiameter <= 8.01))
            {
                dinEnum = DinEnumeration.Item8;
            }
            else
            {
                if ((pipingDiameter <= 10.01))
                {
                    dinEnum = DinEnumeration.Item10;
                }
            }
            return dinEnum;
        }
        
        /// <summary>
        /// 4, 6, 8 and 12 mm all map to geïsoleerd, through two branches with the same result. None
        /// maps to nietgeïsoleerd. Any other thickness stays onbekendeisolatie.
        /// </summary>
        private static TapwaterleidingisolatieEnumeration TranslateInsulationPiping(Regelgeving.NTA8800Data.InsulationThickness pipeInsulationThickness)
        {
            TapwaterleidingisolatieEnumeration isolationEnum = TapwaterleidingisolatieEnumeration.onbekendeisolatie;
            if (((pipeInsulationThickness == Regelgeving.NTA8800Data.InsulationThickness.Type6mm) 
                        | (pipeInsulationThickness == InsulationThickness.Type12mm)))
            {
                isolationEnum = TapwaterleidingisolatieEnumeration.geïsoleerd;
            }
            else
            {
                if (((pipeInsulationThickness == InsulationThickness.Type4mm) 
                            | (pipeInsulationThickness == InsulationThickness.Type8mm)))
                {
                    isolationEnum = TapwaterleidingisolatieEnumeration.geïsoleerd;
                }
                else
                {
                    if ((pipeInsulationThickness == InsulationThickness.None))
                    {
                        isolationEnum = TapwaterleidingisolatieEnumeration.nietgeïsoleerd;
                    }
                }
            }
            return isolationEnum;
        }
        
        /// <summary>
        /// The four connection methods map one-to-one. Any other value, including one meaning no
        /// unit, keeps the Item default.
        /// </summary>
        private static DoucheWTWEnumeration TranslateShowerHruType(ShowerHeatRecoveryUnitConnectionMethod connectionMethod)
        {
            DoucheWTWEnumeration showerHruTypeEnum = DoucheWTWEnumeration.Item;
            switch(connectionMethod)
            {
                case ShowerHeatRecoveryUnitConnectionMethod.Collective:
                    showerHruTypeEnum = DoucheWTWEnumeration.Collectief;
                    break;
                case ShowerHeatRecoveryUnitConnectionMethod.ColdWaterInlet:
                    showerHruTypeEnum = DoucheWTWEnumeration.Koudepoort;
                    break;
                case ShowerHeatRecoveryUnitConnectionMethod.HotWaterOutlet:
                    showerHruTypeEnum = DoucheWTWEnumeration.Inlaat;
                    break;
                case ShowerHeatRecoveryUnitConnectionMethod.ColdWaterInletAndHotWaterOutlet:
                    showerHruTypeEnum = DoucheWTWEnumeration.KoudepoortEnInlaat;
                    break;
            }
            return showerHruTypeEnum;
        }
        
        /// <summary>
        /// Pipes count as outside only when some length lies in unheated rooms. If the circulation
        /// length is longer than that unheated length, part of the system runs inside, giving
        /// Combinatie. For example, unheated 5 and circulation 12 give Combinatie, while unheated 5
        /// and circulation 5 give Buiten. Zero or negative unheated length gives Binnen.
        /// </summary>
        private static LocatieDistributiesysteemEnumeration DetermineHotWaterDistributionLocation(Regelgeving.NTA8800Data.HotWaterDistribution distributionSystem)
        {
            LocatieDistributiesysteemEnumeration locationEnum = LocatieDistributiesysteemEnumeration.Binnen;
            if ((distributionSystem.LengthOfPipesInUnheatedRooms > 0))
            {
                if ((distributionSystem.LengthOfCirculationSystem > distributionSystem.LengthOfPipesInUnheatedRooms))
                {
                    locationEnum = LocatieDistributiesysteemEnumeration.Combinatie;
                }
                else
                {
                    locationEnum = LocatieDistributiesysteemEnumeration.Buiten;
                }
            }
            return locationEnum;
        }
    }
}
