/*
 * Converts enumeration values of the input building model into the enumeration codes that the
 * exchange-file schema expects, and starts the filling of every installation section. Each
 * translate helper is a private static method. It first sets a preset code and then overwrites it
 * only when the input matches one of its listed branches. No switch here has a default branch, so
 * an unmatched input quietly keeps the preset instead of throwing. FillInstallations runs the
 * heating, hot water, cooling, humidification, ventilation, solar and energy-carrier steps in that
 * fixed order, as one pass over the same exchange-file object.
 */
using System.Collections.Generic;
using Regelgeving.NTA8800Data;


namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {

        #region Translate enums
        /// <summary>
        /// Maps the input sun-blind type to the exchange-file shading code. Any type not listed
        /// here, including a missing choice, falls back to NietBeweegbaar.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.ZonweringEnumeration TranslateSunblinds(Regelgeving.NTA8800Data.SunBlindsType sunBlinds)
        {
            Regelgeving.Export.XmlNTA8800.ZonweringEnumeration result = new Regelgeving.Export.XmlNTA8800.ZonweringEnumeration();
            // The default is set first so that every unmatched branch still returns a defined
            // code. The value made on the line above is always overwritten here.
            result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.NietBeweegbaar;
            // The chain tests one input value per branch and stops at the first match. Every
            // tested value is different, so reordering the branches would not change any result.
            // For example, OutsideBlind fails the first test and matches the second, which gives
            // BuitenJaloezie.
            if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.Outside_white)
            {
                // Outside_white is exported as Uitvalscherm. No other input value in this chain
                // produces that code.
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.Uitvalscherm;
            }
            else if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.OutsideBlind)
            {
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.BuitenJaloezie;
            }
            else if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.Outside_elbow_Arm)
            {
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.Knikarmscherm;
            }
            else if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.InsideCoated)
            {
                // InsideCoated is the only inside type tested. Every other inside choice falls
                // through to the NietBeweegbaar preset.
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.BinnenGemetalliseerdeWeefsels;
            }
            else if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.Outside_grey_white)
            {
                // Outside_grey_white and OutsideScreen in the next branch both produce
                // BuitenScreen. The exported file therefore cannot tell these two input choices
                // apart.
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.BuitenScreen;
            }
            else if (sunBlinds == Regelgeving.NTA8800Data.SunBlindsType.OutsideScreen)
            {
                result = Regelgeving.Export.XmlNTA8800.ZonweringEnumeration.BuitenScreen;
            }
            // Any SunBlindsType member other than the six tested reaches this return still holding
            // NietBeweegbaar. The method therefore yields one of six codes.
            return result;
        }

        /// <summary>
        /// Maps a lighting zone's control settings to one exchange-file control code. When several
        /// settings are set, the central on/off switch takes precedence.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration TranslateLightingControl(Regelgeving.NTA8800Data.LightingZone lightingZone)
        {
            Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration result = new Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration();
            // This preset is the result only when CentralOnOff is not true and DetectionSystem
            // matches none of the six cases below.
            result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Geendetectiesysteemonbekend;
            // With central on/off set, the detection system is ignored completely, whatever its
            // value.
            if (lightingZone.CentralOnOff == true)
            {
                // Example: CentralOnOff true with DetectionSystem Automatic_ON_Automatic_output_0
                // gives Centraalaanuit. The switch that would map the detection system sits in the
                // else branch and is never reached.
                result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Centraalaanuit;
            }
            else { 
                // A detection system not listed in this switch keeps the default
                // Geendetectiesysteemonbekend.
                switch (lightingZone.DetectionSystem)
                {
                    // Each case maps one detection-system value to its own code, and no two cases
                    // share a target. Every switch result therefore identifies exactly one input
                    // value.
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.Automatic_ONOFF_dimmed:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Detectieautomatischaangedimd;
                        break;
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.Automatic_ON_Automatic_output_0:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Detectieautomatischaanautomatischuit;
                        break;
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.Manual_ON_OFF_dimmed:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Detectiehandmatigaanautomatischuit;
                        break;
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.ON_OFF_dimmed:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Detectiehandmatigaangedimd;
                        break;
                    // The two ON_OFF switch variants differ only in the sweep switch. The output
                    // keeps that difference as two separate codes, here and in the next case.
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.ON_OFF_without_sweep_switch:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuit;
                        break;
                    case Regelgeving.NTA8800Data.LightingDectectionSystem.ON_OFF_with_sweep_switch:
                        result = Regelgeving.Export.XmlNTA8800.VerlichtingsregelingEnumeration.Geendetectiehandmatigaanuitmetveegschakelaar;
                        break;
                }
            }
            // The method yields one of eight codes: Centraalaanuit, one of the six switch results,
            // or the preset.
            return result;
        }

        /// <summary>
        /// Maps the lamp technology of a lighting zone to the exchange-file code. Unlisted values
        /// return the placeholder member Item.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration TranslateLightingTechnology(Regelgeving.NTA8800Data.LightingZone lightingZone)
        {
            Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration result = new Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration();
            // Item is returned only for a LightingTechnology member that none of the eight cases
            // below names.
            result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.Item;
            switch (lightingZone.LightingTechnology)
            {
                case Regelgeving.NTA8800Data.LightingTechnology.Fluorescence_Compact:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.FluorescentieCompact;
                    break;
                // Example: a zone with Led skips the first case and matches this one, so the
                // result is the Led code and not the Item preset.
                case Regelgeving.NTA8800Data.LightingTechnology.Led:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.Led;
                    break;
                case Regelgeving.NTA8800Data.LightingTechnology.tube_12:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.FluorescentieT12;
                    break;
                case Regelgeving.NTA8800Data.LightingTechnology.tube_5:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.FluorescentieT5;
                    break;
                // The two tube_8 variants stay separate in the output, as electromagnetic and
                // electronic fluorescent codes.
                case Regelgeving.NTA8800Data.LightingTechnology.tube_8_electromagnetic:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.FluorescentieT8Elektromagnetisch;
                    break;
                case Regelgeving.NTA8800Data.LightingTechnology.tube_8_electronic:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.FluorescentieT8Elektronisch;
                    break;
                case Regelgeving.NTA8800Data.LightingTechnology.without_or_integrated_ballast:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.ZonderOfGeintegreerdeBallast;
                    break;
                // Other maps to its own code, Overig, so the explicit Other choice and an unlisted
                // member do not give the same result.
                case Regelgeving.NTA8800Data.LightingTechnology.Other:
                    result = Regelgeving.Export.XmlNTA8800.VerlichtingstechnologieEnumeration.Overig;
                    break;
            }
            // The method returns one of nine codes: the eight case results or the Item preset.
            return result;
        }

        /// <summary>
        /// Maps the water-side balancing of the cooling system. Both the explicit none case and any
        /// unlisted value give GeenBalancering.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration TranslateCoolingHydraulicTuning(Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum hydraulicTuning)
        {
            Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration hydraulicTuningCooling = new Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration();
            // The preset is the same code the none case assigns. The result for none is therefore
            // the same whether it comes from that case or from the preset.
            hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.GeenBalancering;
            switch (hydraulicTuning)
            {
                // Example: balancing_fully_dynamic gives DynamischeBalancering. The five cases map
                // to five distinct codes.
                case Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum.balancing_fully_dynamic:
                    hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.DynamischeBalancering;
                    break;
                case Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum.balancing_fully_static_without:
                    hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.StatischZonderBalancering;
                    break;
                // balancing_partly_without_dynamic becomes StatischMetDynamischeBalancering.
                // balancing_fully_static_without above becomes StatischZonderBalancering, so the
                // two static variants stay distinct.
                case Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum.balancing_partly_without_dynamic:
                    hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.StatischMetDynamischeBalancering;
                    break;
                case Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum.balancing_static:
                    hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.StatischMetBalancering;
                    break;
                case Regelgeving.NTA8800Data.HydraulicTuningCoolingEnum.none:
                    hydraulicTuningCooling = Regelgeving.Export.XmlNTA8800.WaterzijdigeInregelingtypeEnumeration.GeenBalancering;
                    break;
            }
            // Every input gives one of the five case codes, because the GeenBalancering preset is
            // also the code of the none case.
            return hydraulicTuningCooling;
        }

        /// <summary>
        /// Maps cooling emission control. Any value not listed here is exported as Onbekend.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration TranslateCoolingEmissionControl(Regelgeving.NTA8800Data.TemperatureControlCoolingEnum temperatureControl)
        {
            Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration KoudeafgifteregelingTypeEnination = new Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration();
            // Onbekend stays the result for every input other than the three named cases. An
            // unrecognised control type is therefore never reported as a more specific code.
            KoudeafgifteregelingTypeEnination = Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration.Onbekend;
            switch (temperatureControl)
            {
                // The two room cases differ only in self-adaptation, and each keeps its own code.
                case Regelgeving.NTA8800Data.TemperatureControlCoolingEnum.Room_without_self_adaptation:
                    KoudeafgifteregelingTypeEnination = Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration.RuimteZonderZelfadaptie;
                    break;
                case Regelgeving.NTA8800Data.TemperatureControlCoolingEnum.Room_with_self_adaptation:
                    KoudeafgifteregelingTypeEnination = Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration.RuimteMetZelfadaptie;
                    break;
                // Single_Integrated is exported as Geintegreerd.
                case Regelgeving.NTA8800Data.TemperatureControlCoolingEnum.Single_Integrated:
                    KoudeafgifteregelingTypeEnination = Regelgeving.Export.XmlNTA8800.KoudeafgifteregelingtypeEnumeration.Geintegreerd;
                    break;
            }
            // The method returns one of four codes: the three case results or Onbekend.
            return KoudeafgifteregelingTypeEnination;
        }

        /// <summary>
        /// Maps the cooling emitter type. Values not listed, including air-based emitters, return
        /// the default Lucht.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration TranslateCoolingEmissionType(Regelgeving.NTA8800Data.CoolingEmission emission)
        {
            Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration koudeafgifteSysteemtype = new Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration();
            // The method reads emission.EmissionType directly, so a null argument throws a
            // NullReferenceException before any mapping is done.
            koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.Lucht;
            switch (emission.EmissionType)
            {
                // The five cases map to five distinct codes. None of them produces Lucht, so Lucht
                // only ever comes from the preset.
                case Regelgeving.NTA8800Data.CoolingEmissionTypeEnum.Ceiling_cooling:
                    koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.Plafondkoeling;
                    break;
                // Ceiling_unit and Fan_coil_wall become the ceiling and wall fancoil codes
                // respectively.
                case Regelgeving.NTA8800Data.CoolingEmissionTypeEnum.Ceiling_unit:
                    koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.FancoilPlafond;
                    break;
                case Regelgeving.NTA8800Data.CoolingEmissionTypeEnum.Fan_coil_wall:
                    koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.FancoilMuur;
                    break;
                case Regelgeving.NTA8800Data.CoolingEmissionTypeEnum.Floor_cooling:
                    koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.Vloerkoeling;
                    break;
                case Regelgeving.NTA8800Data.CoolingEmissionTypeEnum.Wall_cooling:
                    koudeafgifteSysteemtype = Regelgeving.Export.XmlNTA8800.KoudeafgiftesysteemtypeEnumeration.Wandkoeling;
                    break;
            }
            // The method returns one of six codes: the five case results or the Lucht preset.
            return koudeafgifteSysteemtype;
        }

        /// <summary>
        /// Maps an obstruction type to the exchange-file obstruction code. The parameter name
        /// mentions heating, but the mapping does not depend on it.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration TranslateObstructionType(Regelgeving.NTA8800Data.TypeOfObstruction obstructionTypeHeating)
        {
            Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration belemmeringSoort = new Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration();
            // Minimaal is both the preset and the target of the Minimal case. Minimal and any
            // unlisted obstruction type therefore export the same code.
            belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Minimaal;
            switch (obstructionTypeHeating)
            {
                // Strong is exported as Volledig. Example: an input of Overhang skips the first
                // two cases and yields Overstek.
                case Regelgeving.NTA8800Data.TypeOfObstruction.Strong:
                    belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Volledig;
                    break;
                case Regelgeving.NTA8800Data.TypeOfObstruction.Constant_Height:
                    belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Constantehoogte;
                    break;
                case Regelgeving.NTA8800Data.TypeOfObstruction.Overhang:
                    belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Overstek;
                    break;
                // Left, right and left-and-right obstructions all collapse to a single
                // Zijbelemmering code, so the export does not record which side is obstructed.
                case Regelgeving.NTA8800Data.TypeOfObstruction.Left_and_right:
                case Regelgeving.NTA8800Data.TypeOfObstruction.Left:
                case Regelgeving.NTA8800Data.TypeOfObstruction.Right:
                    belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Zijbelemmering;
                    break;
                case Regelgeving.NTA8800Data.TypeOfObstruction.Minimal:
                    belemmeringSoort = Regelgeving.Export.XmlNTA8800.BelemmeringEnumeration.Minimaal;
                    break;
            }
            // The method returns one of five codes: Volledig, Constantehoogte, Overstek,
            // Zijbelemmering or Minimaal.
            return belemmeringSoort;
        }

        /// <summary>
        /// Derives one heating emission type for the whole emission system. Only the first emitter
        /// in the list is looked at, so a mix of emitter types is reported as the first one.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.WarmteafgiftesysteemtypeEnumeration TranslateHeatingEmissionType(Regelgeving.NTA8800Data.HeatingEmission emission)
        {
            Regelgeving.Export.XmlNTA8800.WarmteafgiftesysteemtypeEnumeration warmteafgiftesysteemtype = new Regelgeving.Export.XmlNTA8800.WarmteafgiftesysteemtypeEnumeration();
            warmteafgiftesysteemtype = Regelgeving.Export.XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.Straling;
            // With an empty emitter list, or an unlisted type on the first emitter, the result
            // stays Straling.
            if (emission.Emitters.Count > 0)
            {
                // The list is indexed only after the Count check, so an empty list never reaches
                // the index. The Emitters list itself must not be null. Example: emitters Electric
                // then Wall_heating give Elektrisch, while the same two in reverse order give
                // VloerWandPlafond.
                switch (emission.Emitters[0].EmitterType)
                {
                    // Airconditioning_unit gives Lucht. Split_Airconditioning_unit further down
                    // gives the separate AircoSplit code.
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Airconditioning_unit:
                        warmteafgiftesysteemtype = XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.Lucht;
                        break;
                    // Floor_cooling is grouped with the surface-heating types under
                    // VloerWandPlafond.
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Floor_cooling:
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Ceiling_integrated:
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Wall_heating:
                        warmteafgiftesysteemtype = XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.VloerWandPlafond;
                        break;
                    // Ceiling_between_surfaces and Cconvector share the RadConvFancoilInductie
                    // code.
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Ceiling_between_surfaces:
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Cconvector:
                        warmteafgiftesysteemtype = XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.RadConvFancoilInductie;
                        break;
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Electric:
                        warmteafgiftesysteemtype = XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.Elektrisch;
                        break;
                    case Regelgeving.NTA8800Data.EmitterTypeEnum.Split_Airconditioning_unit:
                        warmteafgiftesysteemtype = XmlNTA8800.WarmteafgiftesysteemtypeEnumeration.AircoSplit;
                        break;
                }
            }
            // The method returns one of six codes: the Straling preset, Lucht, VloerWandPlafond,
            // RadConvFancoilInductie, Elektrisch or AircoSplit.
            return warmteafgiftesysteemtype;
        }

        /// <summary>
        /// Maps construction mass to the floor-mass code used for cooling. Unlisted values default
        /// to MeerDan400, the same result as Above_400.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration TranslateFloorMass(Regelgeving.NTA8800Data.ConstructionMassType constructionMass)
        {
            Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration vloermassakoeling = new XmlNTA8800.MassaVloerConstructieEnumeration();
            vloermassakoeling = Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration.MeerDan400;
            switch (constructionMass)
            {
                // Example: Less_than_100 gives MinderDan100 here, but TranslateBuildingmethod
                // turns the same input into Houtskelet.
                case Regelgeving.NTA8800Data.ConstructionMassType.Less_than_100:
                    vloermassakoeling = Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration.MinderDan100;
                    break;
                // Between_100_And_400 gives Item100tot400 here and GemengdLicht in
                // TranslateBuildingmethod. One input value therefore feeds two different
                // exchange-file codes.
                case Regelgeving.NTA8800Data.ConstructionMassType.Between_100_And_400:
                    vloermassakoeling = Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration.Item100tot400;
                    break;
                case Regelgeving.NTA8800Data.ConstructionMassType.Above_400:
                    vloermassakoeling = Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration.MeerDan400;
                    break;
                case Regelgeving.NTA8800Data.ConstructionMassType.Concrete_core_activation:
                    vloermassakoeling = Regelgeving.Export.XmlNTA8800.MassaVloerConstructieEnumeration.BetonkernActivering;
                    break;
            }
            // The method returns one of four codes, one for each listed case. An unlisted input
            // shares MeerDan400.
            return vloermassakoeling;
        }

        /// <summary>
        /// Derives a building method from the same construction-mass value. This mapping is coarser
        /// than TranslateFloorMass: Above_400 and concrete core activation both become
        /// TraditioneelGemengdZwaar, so that distinction is kept only in the floor-mass code.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.BouwwijzeEnumeration TranslateBuildingmethod(Regelgeving.NTA8800Data.ConstructionMassType constructionMass)
        {
            // The result starts directly at its preset, as in TranslateBoundaries. That preset
            // equals the result of the two heavy cases, so an unlisted mass also exports as
            // TraditioneelGemengdZwaar.
            Regelgeving.Export.XmlNTA8800.BouwwijzeEnumeration result = Regelgeving.Export.XmlNTA8800.BouwwijzeEnumeration.TraditioneelGemengdZwaar;
            switch (constructionMass)
            {
                // Less_than_100 becomes Houtskelet and Between_100_And_400 becomes GemengdLicht.
                // These are the only inputs that move the result away from the preset.
                case Regelgeving.NTA8800Data.ConstructionMassType.Less_than_100:
                    result = Regelgeving.Export.XmlNTA8800.BouwwijzeEnumeration.Houtskelet;
                    break;
                case Regelgeving.NTA8800Data.ConstructionMassType.Between_100_And_400:
                    result = Regelgeving.Export.XmlNTA8800.BouwwijzeEnumeration.GemengdLicht;
                    break;
                case Regelgeving.NTA8800Data.ConstructionMassType.Above_400:
                case Regelgeving.NTA8800Data.ConstructionMassType.Concrete_core_activation:
                    result = XmlNTA8800.BouwwijzeEnumeration.TraditioneelGemengdZwaar;
                    break;
            }
            // The method returns one of three building-method codes.
            return result;
        }

        /// <summary>
        /// Maps a boundary type to the exchange-file boundary code. Unlisted types are exported as
        /// Buiten, so a new boundary type added to the input enum without a case here is silently
        /// treated as outside air.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration TranslateBoundaries(Regelgeving.Algemeen.BegrenzingTypeEnum BegrenzingType)
        {
            // This helper alone takes its input enum from Regelgeving.Algemeen rather than
            // NTA8800Data.
            Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.Buiten;
            switch (BegrenzingType)
            {
                // AOR and AOS keep their short names in the output. ARZ, AVR and SGOR below are
                // translated to spelled-out codes.
                case Regelgeving.Algemeen.BegrenzingTypeEnum.AOR:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.AOR;
                    break;
                case Regelgeving.Algemeen.BegrenzingTypeEnum.AOS:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.AOS;
                    break;
                case Regelgeving.Algemeen.BegrenzingTypeEnum.ARZ:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.AangrenzendeRekenzone;
                    break;
                case Regelgeving.Algemeen.BegrenzingTypeEnum.AVR:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.AangrenzendeVerwarmdeRuimteAnderGebouw;
                    break;
                // Bodem becomes Grond. Buitenwater, two cases on, becomes Water.
                case Regelgeving.Algemeen.BegrenzingTypeEnum.Bodem:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.Grond;
                    break;
                // The explicit Buiten case gives the same code as the preset.
                case Regelgeving.Algemeen.BegrenzingTypeEnum.Buiten:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.Buiten;
                    break;
                case Regelgeving.Algemeen.BegrenzingTypeEnum.Buitenwater:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.Water;
                    break;
                case Regelgeving.Algemeen.BegrenzingTypeEnum.Kruipruimte:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.Kruipruimte;
                    break;
                // SGOR becomes SterkGeventileerdeRuimte.
                case Regelgeving.Algemeen.BegrenzingTypeEnum.SGOR:
                    BegrenzingsType = Regelgeving.Export.XmlNTA8800.BegrenzingEnumeration.SterkGeventileerdeRuimte;
                    break;
            }
            // The nine cases map to nine distinct codes. Any unlisted boundary type shares Buiten.
            return BegrenzingsType;
        }
        #endregion Translate enums

        #region Installaties


        /// <summary>
        /// Fills every installation section of the exchange file from the input building.
        /// UsedCertificates is passed by reference so that the heating, hot water, cooling and
        /// solar steps can each add certificates to the one shared list. Humidification,
        /// ventilation and energy carriers are not given the list.
        /// </summary>
        internal static void FillInstallations(Regelgeving.Export.XmlNTA8800.GebouwInvoer BuildingInputData, Regelgeving.NTA8800Data.NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            // Verwarming
            FillHeatingInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            // Tapwater
            FillHotWaterInstallations(BuildingInputData, NTA,ref UsedCertificates);
            // Koeling
            FillCoolingInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            // Bevochtiging
            FillHumidificationInstallations(BuildingInputData, NTA);
            // Ventilatie
            FillVentilationInstallations(BuildingInputData, NTA, Model);
            // Zonthermie
            FillSolarEnergyInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            // Energiedragers
            FillEnergyCarriers(BuildingInputData, NTA);
        }

        #endregion Installaties
    }

}
