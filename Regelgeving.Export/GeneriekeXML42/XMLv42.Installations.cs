/*
 * Translates NTA8800 building-model values into the enumerations and objects of the generic XML
 * export, and fills the hot-water part of the export input. Each Translate method is a plain
 * mapping: it starts from a fallback value and replaces it only for the input cases it lists, so
 * any unmatched input gives the fallback. FillInstallations runs the fill steps for each kind of
 * installation in a fixed order, and several of them work on one shared certificate list.
 * FillHotWaterInstallations builds one Tapwatersysteem per hot-water input and calls the piping,
 * insulation and storage translators below for its fields. It also records in the shared maps
 * mZoneHotWaterSystem and mSolarHotWaterSystem which offset id belongs to each calculation zone
 * and to each solar water heater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhBasis.Exceptions;
using DhGebouwModel;
using Regelgeving.CommonData.RapportagesTotalen;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;

namespace Regelgeving.Export.GeneriekeXML42
{
  internal static partial class XMLv42
  {
    /// <summary>
    /// Colour only matters for outdoor blinds, roller shutters and screens; unlisted blind types
    /// become fixed shading.
    /// </summary>
    private static ZonweringEnumeration TranslateSunblinds(SunBlindsType sunBlinds, SunBlindsColorType SunBlindsColor)
    {
      var retVal = ZonweringEnumeration.vastezonwering;
      switch (sunBlinds)
      {
        case SunBlindsType.UitvalScherm:
          retVal = ZonweringEnumeration.uitvalscherm;
          break;
        case SunBlindsType.Jaloezieën:
          // For example Jaloezieën with colour Onbekend gives jaloezieënbuitenonbekendekleur,
          // while Jaloezieën with any other colour value gives jaloezieënbuitenoverigekleuren.
          // Rolluiken and Screen follow the same pattern below.
          retVal = SunBlindsColor == SunBlindsColorType.Onbekend
            ? ZonweringEnumeration.jaloezieënbuitenonbekendekleur
            : ZonweringEnumeration.jaloezieënbuitenoverigekleuren;
          break;
        case SunBlindsType.KnikarmScherm:
          retVal = ZonweringEnumeration.knikarmscherm;
          break;
        // Metallised fabric maps to one indoor value whatever the colour, so SunBlindsColor is
        // ignored here.
        case SunBlindsType.MetalliseerdWeefsel:
          retVal = ZonweringEnumeration.gemetalliseerdweefselbinnenzonwering;
          break;
        case SunBlindsType.Rolluiken:
          retVal = SunBlindsColor == SunBlindsColorType.Onbekend
            ? ZonweringEnumeration.rolluikenbuitenonbekendekleur
            : ZonweringEnumeration.rolluikenbuitenoverigekleuren;
          break;
        case SunBlindsType.Screen:
          retVal = SunBlindsColor == SunBlindsColorType.Onbekend
            ? ZonweringEnumeration.screenbuitenonbekendekleur
            : ZonweringEnumeration.screenbuitenoverigekleuren;
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Reads only CentralOnOff and DetectionSystem from the zone. A null lightingZone throws before
    /// any mapping happens.
    /// </summary>
    private static VerlichtingsregelingEnumeration TranslateLightingControl(LightingZone lightingZone)
    {
      // Returned unchanged when CentralOnOff is false and DetectionSystem matches none of the
      // cases below.
      VerlichtingsregelingEnumeration retVal = VerlichtingsregelingEnumeration.Geendetectiesysteemonbekend;
      // Central on/off takes precedence over any detection system setting.
      if (lightingZone.CentralOnOff)
      {
        retVal = VerlichtingsregelingEnumeration.Centraalaanuit;
      }
      else
      {
        // Each detection mode maps one-to-one. The two fully manual modes map to Geendetectie
        // values, so manual switching is reported as having no detection system.
        switch (lightingZone.DetectionSystem)
        {
          case LightingDectectionSystem.AutomatischAanteAngedimd:
            retVal = VerlichtingsregelingEnumeration.Detectieautomatischaangedimd;
            break;
          case LightingDectectionSystem.AutomatischAanteAutomatischUit:
            retVal = VerlichtingsregelingEnumeration.Detectieautomatischaanautomatischuit;
            break;
          case LightingDectectionSystem.HandmatigAanteAutomatischUit:
            retVal = VerlichtingsregelingEnumeration.Detectiehandmatigaanautomatischuit;
            break;
          case LightingDectectionSystem.HandmatigAanteAngedimd:
            retVal = VerlichtingsregelingEnumeration.Detectiehandmatigaangedimd;
            break;
          case LightingDectectionSystem.HandmatigAanteHandmatigUit:
            retVal = VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuit;
            break;
          case LightingDectectionSystem.HandmatigAanteHandmatigUitMetVeegschakelaar:
            retVal = VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuitmetveegschakelaar;
            break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Only LightingTechnology is read; each listed technology maps to the export member of the
    /// same name.
    /// </summary>
    private static VerlichtingstechnologieEnumeration TranslateLightingTechnology(LightingZone lightingZone)
    {
      // Item is the fallback, and any technology not listed below is returned as Item through the
      // empty default branch.
      var retVal = VerlichtingstechnologieEnumeration.Item;
      switch (lightingZone.LightingTechnology)
      {
        case LightingTechnology.FluorescentieCompact:
          retVal = VerlichtingstechnologieEnumeration.FluorescentieCompact;
          break;
        case LightingTechnology.Led:
          retVal = VerlichtingstechnologieEnumeration.Led;
          break;
        case LightingTechnology.FluorescentieT12:
          retVal = VerlichtingstechnologieEnumeration.FluorescentieT12;
          break;
        case LightingTechnology.FluorescentieT5:
          retVal = VerlichtingstechnologieEnumeration.FluorescentieT5;
          break;
        case LightingTechnology.FluorescentieT8Elektromagnetisch:
          retVal = VerlichtingstechnologieEnumeration.FluorescentieT8Elektromagnetisch;
          break;
        case LightingTechnology.FluorescentieT8Elektronisch:
          retVal = VerlichtingstechnologieEnumeration.FluorescentieT8Elektronisch;
          break;
        case LightingTechnology.ZonderOfGeintegreerdeBallast:
          retVal = VerlichtingstechnologieEnumeration.ZonderOfGeintegreerdeBallast;
          break;
        case LightingTechnology.Overig:
          retVal = VerlichtingstechnologieEnumeration.Overig;
          break;
        default:
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Any tuning value not listed below, including one outside the defined members, is exported as
    /// nietwaterzijdigingeregeld.
    /// </summary>
    private static WaterzijdigeInregelingtypeEnumeration TranslateCoolingHydraulicTuning(HydraulicTuningCoolingEnum hydraulicTuning)
    {
      var retVal = WaterzijdigeInregelingtypeEnumeration.nietwaterzijdigingeregeld;
      switch (hydraulicTuning)
      {
        case HydraulicTuningCoolingEnum.InregelingDynamischPerAfgiftesysteemEnDynamischeBalanceringGroepen:
          retVal = WaterzijdigeInregelingtypeEnumeration.inregelingdynamischperafgiftesysteemendynamischebalanceringgroepen;
          break;
        case HydraulicTuningCoolingEnum.InregelingStatischPerAfgiftesysteemZonderBalanceringGroepen:
          retVal = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemzonderbalanceringgroepen;
          break;
        case HydraulicTuningCoolingEnum.InregelingStatischPerAfgiftesysteemMetDynamischeBalanceringGroepen:
          retVal = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemmetdynamischebalanceringgroepen;
          break;
        case HydraulicTuningCoolingEnum.InregelingStatischPerAfgiftesysteemMetBalanceringGroepen:
          retVal = WaterzijdigeInregelingtypeEnumeration.inregelingstatischperafgiftesysteemmetbalanceringgroepen;
          break;
        // InregelingOnbekend gets its own export value, which is different from the fallback used
        // for unlisted input.
        case HydraulicTuningCoolingEnum.InregelingOnbekend:
          retVal = WaterzijdigeInregelingtypeEnumeration.inregelingonbekend;
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Only the three thermostatic variants are mapped; every other control value falls through the
    /// default branch to onbekend.
    /// </summary>
    private static KoudeafgifteregelingtypeEnumeration TranslateCoolingEmissionControl(TemperatureControlCoolingEnum temperatureControl)
    {
      var retVal = KoudeafgifteregelingtypeEnumeration.onbekend;
      switch (temperatureControl)
      {
        case TemperatureControlCoolingEnum.Thermostatisch:
          retVal = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimte;
          break;
        case TemperatureControlCoolingEnum.ThermostatischMetHandmatigOverruleNaarUit:
          retVal = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimtemethandmatigoverrulenaanuit;
          break;
        case TemperatureControlCoolingEnum.ThermostatischMetHandmatigOverruleNaarUitEnAdaptieveRegeling:
          retVal = KoudeafgifteregelingtypeEnumeration.automtemperatuurregelingperruimtemethandmatigoverrulenaanuitenadaptieveregeling;
          break;
        default:
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Only EmissionType is read; a null emission throws before the switch is reached.
    /// </summary>
    private static KoudeafgiftesysteemtypeEnumeration TranslateCoolingEmissionType(CoolingEmission emission)
    {
      var retVal = KoudeafgiftesysteemtypeEnumeration.luchtkoeling;
      switch (emission.EmissionType)
      {
        // Cold tap-water supply is exported as ceiling cooling; unlisted emission types fall back
        // to air cooling.
        case CoolingEmissionTypeEnum.KoudeTapwatervoorziening:
          retVal = KoudeafgiftesysteemtypeEnumeration.plafondkoeling;
          break;
        case CoolingEmissionTypeEnum.PlafondKoeling:
          retVal = KoudeafgiftesysteemtypeEnumeration.plafondkoeling;
          break;
        case CoolingEmissionTypeEnum.PlafondVentilator:
          retVal = KoudeafgiftesysteemtypeEnumeration.ventilatorbuitenmuur;
          break;
        case CoolingEmissionTypeEnum.VloerKoeling:
          retVal = KoudeafgiftesysteemtypeEnumeration.vloerkoeling;
          break;
        case CoolingEmissionTypeEnum.WandKoeling:
          retVal = KoudeafgiftesysteemtypeEnumeration.wandkoeling;
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Minimaal is both the fallback and the result of its own explicit case, so unlisted
    /// obstruction types cannot be told apart from Minimaal in the export.
    /// </summary>
    private static BelemmeringEnumeration TranslateObstructionType(TypeOfObstruction obstructionTypeHeating)
    {
      var retVal = BelemmeringEnumeration.Minimaal;
      switch (obstructionTypeHeating)
      {
        // A full front window and a high obstruction are combined into the single value Volledig.
        case TypeOfObstruction.Volledig_voorzetraam_of_hoge_obstructie:
          retVal = BelemmeringEnumeration.Volledig;
          break;
        case TypeOfObstruction.Constantehoogte:
          retVal = BelemmeringEnumeration.Constantehoogte;
          break;
        case TypeOfObstruction.Overstek:
          retVal = BelemmeringEnumeration.Overstek;
          break;
        // All three side-obstruction variants collapse into one export value.
        case TypeOfObstruction.Zijbelemmering_zijkant:
        case TypeOfObstruction.Zijbelemmering_rondom:
        case TypeOfObstruction.Zijbelemmering_midden:
          retVal = BelemmeringEnumeration.Zijbelemmering;
          break;
        case TypeOfObstruction.Minimaal:
          retVal = BelemmeringEnumeration.Minimaal;
          break;
      }
      return retVal;
    }

    /// <summary>
    /// Only the first emitter decides the type; with no emitters, or an unlisted type, radiant
    /// heating is reported.
    /// </summary>
    private static WarmteafgiftesysteemtypeEnumeration TranslateHeatingEmissionType(HeatingEmission emission)
    {
      // Emitters is accessed through Count and an indexer, so a null Emitters list throws rather
      // than falling back.
      var retVal = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;

      // The Count guard keeps the index 0 read below from throwing on an empty emitter list.
      if (emission.Emitters.Count > 0)
      {
        // For example, emitters [Radiator, VloerVerwarming] give stralingsverwarming, and
        // [VloerVerwarming, Radiator] give oppervlakteverwarming, because only index 0 is read.
        switch (emission.Emitters[0].EmitterType)
        {
          case EmitterTypeEnum.Verwarmingsspiraal:
            retVal = WarmteafgiftesysteemtypeEnumeration.luchtverwarming;
            break;
          case EmitterTypeEnum.VloerVerwarming:
          case EmitterTypeEnum.MuurVerwarming:
          case EmitterTypeEnum.PlafondVerwarming:
            retVal = WarmteafgiftesysteemtypeEnumeration.oppervlakteverwarming;
            break;
          case EmitterTypeEnum.MuurBuis:
          case EmitterTypeEnum.Voetplaat:
            retVal = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
            break;
          case EmitterTypeEnum.Radiator:
            retVal = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
            break;
          case EmitterTypeEnum.Convector:
            retVal = WarmteafgiftesysteemtypeEnumeration.stralingsverwarming;
            break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Matching ignores surrounding whitespace and case; any unrecognised text, including an empty
    /// string, maps to volgensbijlageB. A null value throws.
    /// </summary>
    private static BouwwijzeVloerenEnumeration TranslateConstructionTypeMethodFloor(string value)
    {
      // Example: "  Houten Vloeren " becomes "houten vloeren" and returns hsbsfbofhout; "houten
      // vloer" matches no case and returns volgensbijlageB.
      value = value.Trim().ToLower();
      // Each case returns directly, so no result variable or later fallback assignment is needed.
      switch (value)
      {
        case "houten vloeren":
        case "houtskeletbouw (hsb) vloeren":
        case "staalframebouw (sfb) vloeren":
          return BouwwijzeVloerenEnumeration.hsbsfbofhout;

        case "vloeren geïsoleerd aan binnenzijde":
          return BouwwijzeVloerenEnumeration.geïsoleerdaanbinnenzijde;

        case "staal-beton vloeren":
        case "niet-massieve betonnen vloeren zoals kanaalplaatvloeren en cassettevloeren":
          return BouwwijzeVloerenEnumeration.staalbetonofnietmassiefbeton;

        case "massieve betonnen vloeren":
          return BouwwijzeVloerenEnumeration.massiefbeton;

        default:
          return BouwwijzeVloerenEnumeration.volgensbijlageB;
      }
    }

    /// <summary>
    /// Same matching rules as the floor variant: trimmed, lower-cased, unknown text falls back to
    /// volgensbijlageB, null throws.
    /// </summary>
    private static BouwwijzeWandenEnumeration TranslateConstructionTypeMethodWall(string value)
    {
      // Example: "Dragend Metselwerk " is trimmed and lower-cased to "dragend metselwerk" and
      // returns dragendmetselwerk.
      value = value.Trim().ToLower();
      switch (value)
      {
        case "houtskeletbouw (hsb)":
        case "staalframebouw (sfb)":
        case "staalskeletbouw":
          return BouwwijzeWandenEnumeration.hsbsfbofstaalskeletbouw;

        case "wanden geïsoleerd aan binnenzijde":
          return BouwwijzeWandenEnumeration.geïsoleerdaanbinnenzijde;

        case "dragend metselwerk":
          return BouwwijzeWandenEnumeration.dragendmetselwerk;

        case "betonnen kolom-ligger skeletbouw":
          return BouwwijzeWandenEnumeration.betonnenkolomliggerskeletbouw;

        case "betonnen wand-vloer skeletbouw":
          return BouwwijzeWandenEnumeration.betonnenwandvloerskeletbouw;

        default:
          return BouwwijzeWandenEnumeration.volgensbijlageB;
      }
    }

    /// <summary>
    /// Unlisted boundary types, and walls on water facing outside air, are exported as outside.
    /// </summary>
    private static BegrenzingEnumeration TranslateBoundaries(BegrenzingTypeEnum BegrenzingType)
    {
      // Starts as Buiten, so only the boundary types listed below change the result.
      var retval = BegrenzingEnumeration.Buiten;

      switch (BegrenzingType)
      {
        case BegrenzingTypeEnum.AdjunctOnverwarmdeRuimte:
          retval = BegrenzingEnumeration.AOR;
          break;
        case BegrenzingTypeEnum.AdjunctOnverwarmdeServicesruimte:
          retval = BegrenzingEnumeration.AOS;
          break;
        case BegrenzingTypeEnum.AngrenzendeRekenzone:
          retval = BegrenzingEnumeration.AangrenzendeRekenzone;
          break;
        case BegrenzingTypeEnum.AngrenzendeVerwarmdeRuimteAnderGebouw:
          retval = BegrenzingEnumeration.AangrenzendeVerwarmdeRuimteAnderGebouw;
          break;
        case BegrenzingTypeEnum.Grond:
          retval = BegrenzingEnumeration.Grond;
          break;
        case BegrenzingTypeEnum.WandOpWaterNaarBuitenlucht:
          retval = BegrenzingEnumeration.Buiten;
          break;
        // A wall on water facing water is the only water case with its own export value.
        case BegrenzingTypeEnum.WandOpWaterNaarWater:
          retval = BegrenzingEnumeration.Water;
          break;
        case BegrenzingTypeEnum.Kruipruimte:
          retval = BegrenzingEnumeration.Kruipruimte;
          break;
        case BegrenzingTypeEnum.SterksVerluventileredeRuimte:
          retval = BegrenzingEnumeration.SterkGeventileerdeRuimte;
          break;
      }

      return retval;
    }

    /// <summary>
    /// Heating and hot water are filled before cooling and solar energy, and all share
    /// UsedCertificates, so this order decides which installation registers a certificate code
    /// first.
    /// </summary>
    private static void FillInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
    {
      // The same list instance is passed by reference to each certificate-using step, so a code
      // added during the heating step is found, and not re-added, by the later steps.
      FillHeatingInstallations(BuildingInputData, NTA, ref UsedCertificates);
      FillHotWaterInstallations(BuildingInputData, NTA, ref UsedCertificates);
      FillCoolingInstallations(BuildingInputData, NTA, ref UsedCertificates);
      // Humidification, ventilation and energy carriers take no certificate list; ventilation and
      // solar energy also receive the geometry Model.
      FillHumidificationInstallations(BuildingInputData, NTA);
      FillVentilationInstallations(BuildingInputData, NTA, Model);
      FillSolarEnergyInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
      FillEnergyCarriers(BuildingInputData, NTA);
    }

    /// <summary>
    /// Replaces BuildingInputData.Tapwatersystemen with a new array, fills one entry per hot-water
    /// input, and adds any new certificates to UsedCertificates. It only adds missing keys to
    /// mZoneHotWaterSystem and mSolarHotWaterSystem, so entries that are already present are kept.
    /// </summary>
    private static void FillHotWaterInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, ref List<BCRGCertificate> UsedCertificates)
    {
      // Declared once for the whole export and reset for each system, so only that system's own
      // generators decide whether its storage is reported as indirectly heated.
      var IndirectlyHeated = false;

      // One array slot is reserved per hot-water input across all climate zones; counter below
      // must advance exactly once per system so every slot is filled and none is overrun.
      var nHotWaterSystems = NTA.ClimateZones.Sum(c => c.HotWaterInput.Count());
      // Counter is both the array index and the base of the exported id; for example the third
      // system overall is stored at index 2 with id 2 + cOffsetHotWater.
      var counter = 0;
      // Allocating the array here discards any earlier Tapwatersystemen value on
      // BuildingInputData.
      BuildingInputData.Tapwatersystemen = new TapwatersystemenTapwatersysteem[nHotWaterSystems];
      foreach (var zone in NTA.ClimateZones)
      {
        foreach (var system in zone.HotWaterInput)
        {
          IndirectlyHeated = false;
          BuildingInputData.Tapwatersystemen[counter] = new TapwatersystemenTapwatersysteem();
          // Item refers to the same element as Tapwatersystemen[counter], so fields can be set
          // through either.
          var item = BuildingInputData.Tapwatersystemen[counter];
          // Exported ids are offset by cOffsetHotWater so they stay apart from ids of other
          // installation kinds; the same offset value is stored in mZoneHotWaterSystem and
          // mSolarHotWaterSystem, so all three must agree.
          item.id = (counter + cOffsetHotWater).ToString();
          foreach (var subzone in zone.CalculationZones)
          {
            // Only the first hot-water system of a climate zone is recorded for each calculation
            // zone; later systems in the same zone leave the existing mapping unchanged.
            if (!mZoneHotWaterSystem.ContainsKey(subzone.ZoneId))
            {
              mZoneHotWaterSystem[subzone.ZoneId] = (uint)(counter + cOffsetHotWater);
            }
          }
          BuildingInputData.Tapwatersystemen[counter].Omschrijving = system.Description;
          // Collectief is the inverse of IndividualInstallation: an individual installation is
          // exported as not collective.
          BuildingInputData.Tapwatersystemen[counter].Collectief = !system.IndividualInstallation;
          BuildingInputData.Tapwatersystemen[counter].AangeslotenOppervlak = system.A_g_si_W;
          // A uint index that serves both as the TapwaterOpwekking slot and as the generator id
          // string.
          uint i = 0;
          // Sized to GenerationSystems.Count, and i advances once per generator, so every slot is
          // filled and i never passes the end.
          BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking = new TapwatersystemenTapwatersysteemTapwatertoestel[system.GenerationSystems.Count];
          foreach (var generationSystem in system.GenerationSystems)
          {


            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i] = new TapwatersystemenTapwatersysteemTapwatertoestel();
            // Generator ids restart at 0 for every hot-water system, so they are unique only
            // within one system.
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].id = i.ToString();
            var toestel = new TapwatersystemenTapwatersysteemTapwatertoestelToestel
            {
              Value = TranslateHotWaterDevice(generationSystem)
            };
            // A null, empty or whitespace-only code means the generator gets no certificate and
            // its kwaliteitsverklaring stays unset.
            if (!string.IsNullOrWhiteSpace(generationSystem.CertificateCode))
            {
              // Certificates are shared across the export: a code already in UsedCertificates is
              // reused, and its values are set only when this call added it, so the first
              // generator with a given code determines the stored nWgen, COP and Pls.
              var certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generationSystem.CertificateCode, out var isAdded);
              if (isAdded)
              {
                // The title is set only for a newly added certificate, so a certificate added
                // earlier under the same code keeps its existing title.
                certificate.Title = "tapwater opwekker";
                // Values of zero or below are left out of the certificate rather than written as
                // zero.
                if (generationSystem.Efficiency > 0)
                {
                  // Example: Efficiency 0.9, COP 0 and P_ls 0 add only nWgen = 0.9 to the
                  // certificate.
                  certificate.Values.Add("nWgen", generationSystem.Efficiency);
                }

                if (generationSystem.COPHeatPump > 0)
                {
                  certificate.Values.Add("COP", generationSystem.COPHeatPump);
                }
                
                if (generationSystem.P_ls > 0)
                {
                  certificate.Values.Add("Pls", generationSystem.P_ls);
                }
              }

              // The generator points to the certificate through its Id, and this happens whether
              // the certificate was just added or reused.
              toestel.kwaliteitsverklaring = certificate.Id.ToString();
            }

            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].Toestel = toestel;
            // The description joins the Dutch texts of the installation type and the device type
            // with " - " between them.
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].Omschrijving = generationSystem.TypeOfInstallation.ToStringNL() + " - " + generationSystem.IndividualDeviceType.ToStringNL();
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].Energiedrager = TranslateEnergycarrier(generationSystem.Fuel);
            // Only the In location counts as inside the thermal envelope; every other location
            // value gives false.
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].BinnenThermischeSchil = (generationSystem.InstallationLocation == InstallationLocation.In);
            // The Specified flag is set before the class value, so CWklasse is always included for
            // every generator.
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].CWklasseSpecified = true;
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].CWklasse = TranslateCwClass(generationSystem.CwClass);
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].VermogenOpwekker = generationSystem.NominalPower;
            BuildingInputData.Tapwatersystemen[counter].TapwaterOpwekking[i].Waakvlam = generationSystem.PilotFlame;
            // Feeds IndirectlyHeated, which is only consulted further down when the system has
            // storage vessels and no solar water heaters.
            if (generationSystem.TypeOfStorageSystem == TypeOfStorageVessel.Geisoleerd)
            {
              IndirectlyHeated = true;
            }
            
            i++;
          }

                    // Recirculatie is true for any circulation type other than Geen. The two
                    // specific flags are each true only for their own type, so Tapwater gives
                    // Recirculatie and RecirculatieTapwater true and RecirculatieCVwater false.
                    BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie =
                        new TapwatersystemenTapwatersysteemTapwaterdistributie()
                        {
                            Recirculatie = system.DistributionSystem.TypeOfCirculationSystem !=
                                           TypeOfCirculationSystem.Geen,
                            LocatieDistributiesysteem =
                                DetermineHotWaterDistributionLocation(system
                                    .DistributionSystem),
                            RecirculatieTapwater = system.DistributionSystem.TypeOfCirculationSystem ==
                                                   TypeOfCirculationSystem.Tapwater,
                            RecirculatieCVwater = system.DistributionSystem.TypeOfCirculationSystem ==
                                                  TypeOfCirculationSystem.CVwater,
                            Distributieleidingen =
                                new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen()

                        };
          // Distributieleidingen was created in the initializer above, so these assignments to its
          // fields cannot meet a null reference.
          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.Leidingisolatie = TranslateInsulationPiping(system.DistributionSystem.PipeInsulationThickness);
          // The length in unheated rooms is stored apart from the total circulation length set
          // below.
          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.LeidinglengteOnverwarmd = system.DistributionSystem.LengthOfPipesInUnheatedRooms;
          // Any non-zero depth, positive or negative, counts as embedded in the construction.
          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.IngebedInConstructie = Math.Abs(system.DistributionSystem.PipeDepthInConstruction) > 0;
          // The pump object has to exist before its Value can be assigned further down.
          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.Circulatiepomp = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp();

          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.Leidinglengte =
                        system.DistributionSystem.LengthOfCirculationSystem;
          // The pump is always written as power and EEI unknown; no pump data from the input is
          // used.
          BuildingInputData.Tapwatersystemen[counter].Tapwaterdistributie.Distributieleidingen.Circulatiepomp.Value =
                        CirculatiepompEnumeration.pompvermogenenEEIonbekend;
          
                    BuildingInputData.Tapwatersystemen[counter].Afgifte =
                        new TapwatersystemenTapwatersysteemAfgifte();
                    BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten =
                        new TapwatersystemenTapwatersysteemAfgifteUittappunten();
                    // Domestic systems always get exactly two draw-off points, kitchen then
                    // bathroom; the bathroom diameter is fixed rather than taken from input.
                    if (system.DomesticUse)
                    {
                        BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten.Items =
                            new object[2];
                        var kitchen =
                            new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        // The kitchen diameter is banded; for example 9.5 gives Item10.
                        kitchen.Din = TranslatePipingDin(system.KitchenDiameter);
                        kitchen.LocatieTappunt = LocatieTappuntEnumeration.keukentappunt;
                        // The length is banded through TranslatePipingLength; for example 3.9
                        // gives Item4.
                        kitchen.LengteUittapleiding = TranslatePipingLength(system.KitchenLength);
                        BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten.Items[0] =
                            kitchen;
                        var bath =
                            new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        bath.Din = DinEnumeration.Item8;
                        bath.LocatieTappunt = LocatieTappuntEnumeration.badkamertappunt;
                        bath.LengteUittapleiding = TranslatePipingLength(system.BathroomLength);
                        BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten.Items[1] =
                            bath;
                    }
                    else
                    {
                        // Non-domestic systems get a single item holding a bool (pipe length of
                        // 3.0 or less), not a draw-off point object; Items is typed as object[] so
                        // both shapes fit.
                        BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten.Items =
                            new object[1];
                        // Example: PipeLength 3.0 stores true and 3.5 stores false.
                        BuildingInputData.Tapwatersystemen[counter].Afgifte.Uittappunten.Items[0] =
                            system.PipeLength <= 3.0;
                    }

                    if (system.ShowerHeatRecoveryUnits.Count > 0)
                    {
                        BuildingInputData.Tapwatersystemen[counter].DoucheWTW =
                            new TapwatersystemenTapwatersysteemDoucheWTW[system
                                .ShowerHeatRecoveryUnits.Count];
                      // idx fills the array in enumeration order; the array was sized to the same
                      // Count, so every slot is filled.
                      var idx = 0;
                      foreach (var doucheWTW in system.ShowerHeatRecoveryUnits)
                      {
                          var showerHRU = new TapwatersystemenTapwatersysteemDoucheWTW();
                          // Only ConnectionMethod decides the exported type.
                          showerHRU.Type = TranslateShowerHruType(doucheWTW.ConnectionMethod);
                          // The shower count is written as a string because the export field is a
                          // string.
                          showerHRU.AantalAangeslotenDouches = doucheWTW.NumberOfShowers.ToString();
                          // When eta_W_sh_rcd is null the orientation value is used as the
                          // efficiency.
                          showerHRU.Rendement = doucheWTW.eta_W_sh_rcd ?? doucheWTW.OrientationShowerHeatRecoveryUnit;

                          // Orientation below 0.39 is treated as horizontally connected; for
                          // example 0.3 gives true and 0.39 gives false.
                          showerHRU.HorizontaalAangesloten =
                            doucheWTW.OrientationShowerHeatRecoveryUnit < 0.39;
                          BuildingInputData.Tapwatersystemen[counter].DoucheWTW[idx++] = showerHRU;
                      }
                      
                    }
                    else
                    {
                        // Without shower heat-recovery units a single placeholder entry with zero
                        // efficiency is still written, so DoucheWTW is never empty.
                        BuildingInputData.Tapwatersystemen[counter].DoucheWTW =
                            new TapwatersystemenTapwatersysteemDoucheWTW[1];
                        var placeholder = new TapwatersystemenTapwatersysteemDoucheWTW();
                        // The placeholder uses the Item type and is never marked as horizontally
                        // connected.
                        placeholder.Type = DoucheWTWEnumeration.Item;
                        placeholder.Rendement = 0.0;
                        placeholder.HorizontaalAangesloten = false;
                        BuildingInputData.Tapwatersystemen[counter].DoucheWTW[0] = placeholder;
                    }

                  //Voorraadvaten
                    BuildingInputData.Tapwatersystemen[counter].Voorraadvaten =
                        new TapwatersystemenTapwatersysteemVoorraadvaten();
                    // The setup depends only on the number of StorageSystems, through
                    // TranslateHotWaterStorageSetup.
                    BuildingInputData.Tapwatersystemen[counter].Voorraadvaten.OpstellingVoorraadvaten = TranslateHotWaterStorageSetup(system);

          // The heating method is only specified when at least one storage vessel exists; with
          // none the Specified flag keeps it out of the output.
          if (BuildingInputData.Tapwatersystemen[counter].Voorraadvaten.OpstellingVoorraadvaten == OpstellingVoorraadvatenEnumeration.Geen)
          {
            BuildingInputData.Tapwatersystemen[counter].Voorraadvaten.StookmethodeVoorraadvatenSpecified = false;
          }
          else
          {
            BuildingInputData.Tapwatersystemen[counter].Voorraadvaten.StookmethodeVoorraadvatenSpecified = true;
            // IndirectlyHeated was reset at the start of this system, so only this system's
            // generators can make it true.
            BuildingInputData.Tapwatersystemen[counter].Voorraadvaten.StookmethodeVoorraadvaten = TranslateHotWaterStorageType(system, IndirectlyHeated);
          }

          foreach (var collectionToVn in system.SolarWaterHeaters)
                    {
                        // Throws when collectionToVn.Id is not a valid Guid string; duplicates
                        // keep the first hot-water system they were linked to.
                        var id = new Guid(collectionToVn.Id);
                        if (!mSolarHotWaterSystem.ContainsKey(id))
                        {
                            // The value is the same offset id as item.id, which links the solar
                            // water heater to this hot-water system.
                            mSolarHotWaterSystem.Add(id, (uint)(counter+ cOffsetHotWater));
                        }
                    }

          // Advanced only after the entry is complete, so the next system writes to the next slot
          // and gets the next id.
          counter += 1;
        }
      }
    }

    /// <summary>
    /// Checks in priority order: solar water heaters win, then the indirect flag, and otherwise
    /// Direct is returned.
    /// </summary>
    private static StookmethodeVoorraadvatenEnumeration
      TranslateHotWaterStorageType(HotWaterSystem system, bool indirectlyHeated)
    {
      StookmethodeVoorraadvatenEnumeration retVal = StookmethodeVoorraadvatenEnumeration.Direct;
      // Example: a system with one solar water heater whose generator has insulated storage still
      // returns Zonnewarmte, because the indirect flag is never consulted in that case.
      if (system.SolarWaterHeaters.Count > 0)
      {
        retVal = StookmethodeVoorraadvatenEnumeration.Zonnewarmte;
      }
      else
      {
        if (indirectlyHeated)
        {
          retVal = StookmethodeVoorraadvatenEnumeration.Indirect;
        }
      }
      return retVal;
    }
    /// <summary>
    /// Zero vessels give Geen, one gives Een, and two or more are reported as a series.
    /// </summary>
    private static OpstellingVoorraadvatenEnumeration
      TranslateHotWaterStorageSetup(HotWaterSystem HWS)
    {
      // HWS.StorageSystems must be non-null, because its Count is read directly.
      OpstellingVoorraadvatenEnumeration retVal = OpstellingVoorraadvatenEnumeration.Geen;
      if (HWS.StorageSystems.Count > 0)
      {
        if (HWS.StorageSystems.Count == 1)
        {
          retVal = OpstellingVoorraadvatenEnumeration.Een;
        }
        else
        {
          retVal = OpstellingVoorraadvatenEnumeration.Serie;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Each band covers lengths below its upper bound, for example 3.9 gives Item4 and 4.0 gives
    /// Item6; 12 and above, and NaN, fall through to Item14.
    /// </summary>
    private static LengteUittapleidingEnumeration TranslatePipingLength(double pipingLength)
    {
      // Starts at the top band, so a value is lowered only when one of the upper-bound tests below
      // succeeds.
      var retVal = LengteUittapleidingEnumeration.Item14;
      // Negative values and zero also pass this first test and give Item2.
      if (pipingLength < 2)
        retVal = LengteUittapleidingEnumeration.Item2;
      else if (pipingLength < 4)
        retVal = LengteUittapleidingEnumeration.Item4;
      else if (pipingLength < 6)
        retVal = LengteUittapleidingEnumeration.Item6;
      else if (pipingLength < 8)
        retVal = LengteUittapleidingEnumeration.Item8;
      else if (pipingLength < 10)
        retVal = LengteUittapleidingEnumeration.Item10;
      else if (pipingLength < 12)
        retVal = LengteUittapleidingEnumeration.Item12;

      return retVal;
    }

    /// <summary>
    /// The 0.01 margins keep values like 8.005 in the 8 band; anything above 10.01 maps to Item101.
    /// </summary>
    private static DinEnumeration TranslatePipingDin(double pipingDiameter)
    {
      // Example: 8.01 gives Item8, 8.02 gives Item10, and 10.02 gives Item101. Negative values
      // give Item8, and NaN fails both tests and gives Item101.
      var retVal = DinEnumeration.Item101;
      if (pipingDiameter <= 8.01)
        retVal = DinEnumeration.Item8;
      else if (pipingDiameter <= 10.01)
        retVal = DinEnumeration.Item10;

      return retVal;
    }

    /// <summary>
    /// Both the full-size and the thinner insulation options are reported as insulated; any other
    /// value, including unknown, stays onbekendeisolatie.
    /// </summary>
    private static TapwaterleidingisolatieEnumeration
      TranslateInsulationPiping(InsulationThickness pipeInsulationThickness)
    {
      var retVal = TapwaterleidingisolatieEnumeration.onbekendeisolatie;
      // Full-size insulation and insulation thicker than full size both count as insulated.
      if (pipeInsulationThickness == InsulationThickness.Zoals_waterleidingbuisgrootte ||
          pipeInsulationThickness == InsulationThickness.Meer_dan_waterleidingbuisgrootte)
      {
        retVal = TapwaterleidingisolatieEnumeration.geïsoleerd;
      }
      else if (pipeInsulationThickness == InsulationThickness.Geïsoleerd_tot_1_cm ||
               pipeInsulationThickness == InsulationThickness.Minder_dan_waterleidingbuisgrootte)
      {
        retVal = TapwaterleidingisolatieEnumeration.geïsoleerd;
      }
      else if (pipeInsulationThickness == InsulationThickness.Niet_geïsoleerd)
      {
        retVal = TapwaterleidingisolatieEnumeration.nietgeïsoleerd;
      }
      return retVal;
    }
  }
}
