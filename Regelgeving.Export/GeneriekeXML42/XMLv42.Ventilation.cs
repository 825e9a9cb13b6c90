/*
 * Translates the building model's ventilation, humidification, cooling-distribution, heat-pump
 * source and energy-carrier inputs into the export objects of the GebouwInvoer document.
 * FillVentilationInstallations, FillHumidificationInstallations and FillEnergyCarriers each walk
 * the climate zones of an NTA8800Building and write one array onto the GebouwInvoer. Small
 * Translate and Determine helpers turn input enums, free-text codes and building-model lookups
 * into export enumerations. FillVentilationInstallations also records, in the class-level map
 * mZoneVentilationSystem, which ventilation system number each calculation zone belongs to. Most
 * translators start from a default and keep it for any input they do not list.
 */
using LorsaLin;
using DhGebouwModel;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Export.GeneriekeXML42
{
    internal static partial class XMLv42
    {
        /// <summary>
        /// Groups emission types by how cooling reaches the room. Radiant, recessed and
        /// chilled-beam emitters map to a water-borne system, and convector and air-cooling-coil
        /// emitters map to an air-borne one. Direct expansion and any unlisted emission type keep
        /// the direct-expansion default.
        /// </summary>
        private static KoeldistributieMediumEnumeration DetermineCoolingDistributionMedium(CoolingEmissionTypeEnum emissionType)
        {
            KoeldistributieMediumEnumeration koeldistributie = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
            switch (emissionType)
            {
                case CoolingEmissionTypeEnum.Radiant:
                case CoolingEmissionTypeEnum.Recessed:
                case CoolingEmissionTypeEnum.ChilledBeam:
                    koeldistributie = KoeldistributieMediumEnumeration.indirecteexpansiewatergedragendistributiesysteem;
                    break;
                case CoolingEmissionTypeEnum.ConvectorCooling:
                case CoolingEmissionTypeEnum.AirCoolingCoil:
                    koeldistributie = KoeldistributieMediumEnumeration.luchtgedragendistributiesysteem;
                    break;
                case CoolingEmissionTypeEnum.DirectExpansion:
                    koeldistributie = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
                    break;
            }

            return koeldistributie;
        }

        /// <summary>
        /// Finds the heating distribution linked to a system and translates its heat transport
        /// medium. The lookup first follows the given relation. Only if that yields no id does it
        /// fall back to the generic RelationIds.Distribution relation. If the system id is
        /// Guid.Empty or no distribution is found, the result stays "no water-borne distribution
        /// present".
        /// </summary>
        private static WarmtedistributieEnumeration DetermineDistributionMedium(DhGebouwModel.DhGebouwModel model, string systemId, string relation)
        {
            WarmtedistributieEnumeration warmtedistributie = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;

            // Guid's string constructor throws for a null or badly formatted string, so systemId
            // must be valid GUID text.
            var systemIdGuid = new Guid(systemId);
            if (systemIdGuid != Guid.Empty)
            {
                var distributionId = Guid.Empty;

                // HasRelation guards the first lookup, so a system without the given relation goes
                // straight to the fallback below.
                if (model.HasRelation(systemIdGuid, relation))
                {
                    distributionId = model.GeefBouwdeelOnderdelen(systemIdGuid, relation).GetFirstOrEmpty();
                }
                if (distributionId == Guid.Empty)
                {
                    distributionId = model.GeefBouwdeelOnderdelen(systemIdGuid, RelationIds.Distribution).GetFirstOrEmpty();
                }
                if (distributionId != Guid.Empty)
                {
                    // A missing transport property reads as an empty string, which
                    // TranslateDistributionMedium maps to the default.
                    warmtedistributie = TranslateDistributionMedium(model.ReadPropertyString(distributionId, PropertyIds.DistributionHeatTransport, ""));
                }
            }

            return warmtedistributie;
        }

        /// <summary>
        /// Matches the transport text exactly and case-sensitively. "water" gives a two-pipe system
        /// and "water en lucht" gives one-or-two-pipe unknown. "lucht", an empty string and any
        /// other text give no water-borne distribution.
        /// </summary>
        private static WarmtedistributieEnumeration TranslateDistributionMedium(string transportStr)
        {
            WarmtedistributieEnumeration warmtedistributie = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;
            if (transportStr == "water")
            {
                warmtedistributie = WarmtedistributieEnumeration.tweepijpssysteem;
            }
            else if (transportStr == "lucht")
            {
                warmtedistributie = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;
            }
            else if (transportStr == "water en lucht")
            {
                warmtedistributie = WarmtedistributieEnumeration.eenpijpsoftweepijpssysteemonbekend;
            }
            return warmtedistributie;
        }

        /// <summary>
        /// The source temperature class wins over the source kind: HT_2, HT_3 and HT_4 each map to
        /// their own high-temperature source. Only when none of those applies is the source kind
        /// translated. For example, any other temperature class combined with a Ground source gives
        /// Bodem, and an unlisted source kind stays Buitenlucht.
        /// </summary>
        private static BronWarmtepompEnumeration TranslateHeatPumpSource(HeatPumpSourceEnum heatPumpSource, HeatPumpSourceTemperatureEnum SourceTemperature)
        {
            BronWarmtepompEnumeration source = BronWarmtepompEnumeration.Buitenlucht;

            switch (SourceTemperature)
            {
                case HeatPumpSourceTemperatureEnum.HT_2:
                    source = BronWarmtepompEnumeration.hogetemperatuurbron15Cen20C;
                    break;
                case HeatPumpSourceTemperatureEnum.HT_3:
                    source = BronWarmtepompEnumeration.hogetemperatuurbron20Cen40C;
                    break;
                case HeatPumpSourceTemperatureEnum.HT_4:
                    source = BronWarmtepompEnumeration.hogetemperatuurbron40C;
                    break;
            }

            // Testing for Buitenlucht works as "no temperature class matched", because none of the
            // temperature mappings above yields Buitenlucht.
            if (source == BronWarmtepompEnumeration.Buitenlucht)
            {
                switch (heatPumpSource)
                {
                    case HeatPumpSourceEnum.Ground:
                        source = BronWarmtepompEnumeration.Bodem;
                        break;
                    case HeatPumpSourceEnum.Groundwater:
                        source = BronWarmtepompEnumeration.Grondwater;
                        break;
                    case HeatPumpSourceEnum.Surfacewater:
                        source = BronWarmtepompEnumeration.Oppervlaktewater;
                        break;
                    case HeatPumpSourceEnum.Air:
                        source = BronWarmtepompEnumeration.Buitenlucht;
                        break;
                    case HeatPumpSourceEnum.ReturnAir:
                        source = BronWarmtepompEnumeration.Retourlucht;
                        break;
                    // HT_1 as a source kind has no dedicated export value and becomes Overig.
                    case HeatPumpSourceEnum.HT_1:
                        source = BronWarmtepompEnumeration.Overig;
                        break;
                }
            }

            return source;
        }

        /// <summary>
        /// Builds one humidification system per climate zone, in climate-zone order, from each
        /// zone's HumidificationInput.
        /// </summary>
        private static void FillHumidificationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {
            List<Humidification> humidifications = NTA.ClimateZones.Select(c => c.HumidificationInput).ToList();

            BuildingInputData.Bevochtigingssystemen = new BevochtigingssystemenBevochtigingssysteem[humidifications.Count];
            for (var i=0; i < humidifications.Count; i++)
            {
                BevochtigingssystemenBevochtigingssysteem humidification = new BevochtigingssystemenBevochtigingssysteem();

                // Electricity maps to Energiedrager1, and every other generator type maps to
                // Energiedrager2.
                humidification.Energiedrager = humidifications[i].TypeOfGenerator == TypeOfGenerator.Electricity ? EnergiedragerEnumeration.Energiedrager1 : EnergiedragerEnumeration.Energiedrager2;
                // The id is the zero-based array position, so the first climate zone gets id 0.
                humidification.id = (uint)i;
                humidification.Omschrijving = humidifications[i].Description;
                humidification.Opwekkingsrendement = humidifications[i].eta_H_hum;
                humidification.Type = TranslateHumidificationType(humidifications[i].TypeOfHumidification, humidifications[i].TypeOfGenerator);
                // Any latent heat recovery type other than Without counts as moisture recovery.
                humidification.Vochtterugwinning = humidifications[i].TypeOfLatentHeatRecovery !=  TypeOfLatentHeatRecovery.Without;

                BuildingInputData.Bevochtigingssystemen[i] = humidification;
            }
        }

        /// <summary>
        /// Adiabatic humidification maps directly, while steam is split by whether its generator is
        /// electric. Any other humidification type keeps the electric-steam default.
        /// </summary>
        private static BevochtigingEnumeration TranslateHumidificationType(TypeOfHumidification typeOfHumidification, TypeOfGenerator typeOfGenerator)
        {
            BevochtigingEnumeration bevochtiging = BevochtigingEnumeration.StoomElektrisch;
            switch (typeOfHumidification)
            {
                case TypeOfHumidification.Adiabatic:
                    bevochtiging = BevochtigingEnumeration.Adiabatisch;
                break;
                case TypeOfHumidification.Steam:
                    if (typeOfGenerator == TypeOfGenerator.Electricity)
                    {
                        bevochtiging = BevochtigingEnumeration.StoomElektrisch;
                    }
                    else
                    {
                        bevochtiging = BevochtigingEnumeration.StoomNietElektrisch;
                    }
                break;
            }
            return bevochtiging;
        }


        /// <summary>
        /// Builds one ventilation system per climate zone from its VentilationInput, summarising
        /// the summer night ventilation of the zone's windows and the optional heat recovery, air
        /// handling unit and preheating parts. Each system's id is its position plus
        /// cOffsetVentilation, written as text.
        /// </summary>
        private static void FillVentilationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model)
        {
            // The array is sized from the climate-zone count and filled by the running index d,
            // which advances once per zone so the two stay in step.
            var lengte = NTA.ClimateZones.Count();
            BuildingInputData.Ventilatiesystemen = new VentilatiesystemenVentilatiesysteem[lengte];

            int d = 0;
            foreach (var climateZone in NTA.ClimateZones)
            {
                VentilatiesystemenVentilatiesysteem ventilation = new VentilatiesystemenVentilatiesysteem();
                ventilation.id = (d + cOffsetVentilation).ToString();

                var hasSummerNightVentilation = false;

                var summerNightVentilationType = BedieningZomernachtventilatieEnumeration.Handbediend;

                foreach (var calculationZone in climateZone.CalculationZones) 
                { 
                    // Only the first system number written for a calculation zone is kept. A zone
                    // id met again, under a later climate zone or a later export into the same
                    // map, keeps its earlier number.
                    if (!mZoneVentilationSystem.ContainsKey(calculationZone.ZoneId))
                    {
                        mZoneVentilationSystem[calculationZone.ZoneId] = (uint)(d + cOffsetVentilation);
                    }
                    // A calculation zone counts as having summer night ventilation when none of
                    // its windows reports NotPresent. A zone with no windows also passes, because
                    // its empty list contains no NotPresent.
                    var summerNightVentilationTypes = calculationZone.Windows.Select(w => (w.SummerNightVentilation)).ToList();

                    if (!summerNightVentilationTypes.Contains(SummerNightVentilationType.NotPresent))
                    {
                        hasSummerNightVentilation = true;
                        // Within a qualifying zone, manual operation takes precedence over
                        // automatic. Across zones, a later qualifying zone that lists manual or
                        // automatic operation overrides an earlier one; for example, a manual zone
                        // followed by an automatic zone yields Automatisch.
                        if (summerNightVentilationTypes.Contains(SummerNightVentilationType.ManualOperation))
                        {
                            summerNightVentilationType = BedieningZomernachtventilatieEnumeration.Handbediend;
                        } 
                        else if (summerNightVentilationTypes.Contains(SummerNightVentilationType.AutomaticOperation))
                        {
                            summerNightVentilationType = BedieningZomernachtventilatieEnumeration.Automatisch;
                        }
                        else if (summerNightVentilationTypes.Contains(SummerNightVentilationType.AutomaticOperation))
                        {
                            summerNightVentilationType = BedieningZomernachtventilatieEnumeration.AutomatischTemp;
                        }
                    }
                }

                ventilation.Omschrijving = climateZone.VentilationInput.Description;
                ventilation.AangeslotenOppervlak = climateZone.A_g;
                // The main type comes from the first letter of the system code and the subtype
                // from the whole code. For example, "D.5a1" gives Dc and D5a.
                ventilation.VentilatieHoofdtype = TranslateVentilationMainType(climateZone.VentilationInput.VentilationSystem);
                ventilation.VentilatieSubtype = TranslateVentilationSubType(climateZone.VentilationInput.VentilationSystem);

                // A flow control type is exported only when a fan power above zero is given.
                // Otherwise the Specified flag stays false and the field is left out.
                if (climateZone.VentilationInput.FanPower > 0)
                {
                    ventilation.TypeDebietregelingSpecified = true;
                    ventilation.TypeDebietregeling = TranslateFlowControl(climateZone.VentilationInput.FanControl);
                }
                else
                {
                    ventilation.TypeDebietregelingSpecified = false;
                }

                // Heat recovery counts as present only for an efficiency above zero. The WTW
                // object is always created, and its type stays Geen when heat recovery is absent.
                ventilation.WTWaanwezig = climateZone.VentilationInput.EfficiencyHRU > 0;

                ventilation.WTW = new VentilatiesystemenVentilatiesysteemWTW();
                ventilation.WTW.TypeWTW = TypeWTWEnumeration.Geen;

                if (ventilation.WTWaanwezig)
                {
                    // The HRU type is looked up in the building model through the ventilation
                    // input's Id.
                    ventilation.WTW.TypeWTW = TranslateHruType(Model, climateZone.VentilationInput.Id);

                    ventilation.WTW.ConstantVolumeregelingSpecified = true;
                    ventilation.WTW.ConstantVolumeregeling = climateZone.VentilationInput.SystemConstantVolumeControl? VolumeregelingEnumeration.JA: VolumeregelingEnumeration.NEE;

                    if (climateZone.VentilationInput.VentilationSystemBypass> 0)
                    {
                        ventilation.WTW.WTWBypassSpecified = true;
                        // The bypass written is the result of Extensions.Afronden1 on the input,
                        // multiplied by 100. It is written only when the input is above zero.
                        ventilation.WTW.WTWBypass = Extensions.Afronden1(climateZone.VentilationInput.VentilationSystemBypass)*100;
                    }
                    if (climateZone.VentilationInput.EfficiencyHRU > 0)
                    {
                        ventilation.WTW.RendementWTWSpecified = true;
                        ventilation.WTW.RendementWTW = climateZone.VentilationInput.EfficiencyHRU;
                    }

                    ventilation.WTW.InpandigeKanalenGeisoleerdSpecified = true;
                    // Supply ducts count as insulated for any insulation thickness above zero.
                    ventilation.WTW.InpandigeKanalenGeisoleerd = climateZone.VentilationInput.SupplyDuctInsulationThickness > 0;

                    ventilation.WTW.KoudeterugwinningSpecified = true;
                    ventilation.WTW.Koudeterugwinning = climateZone.VentilationInput.ColdRecovery;
                    ventilation.WTW.LengteToevoerkanaalVanBuitenNaarWTWSpecified = true;
                }

                ventilation.LBKaanwezigSpecified = true;
                // Any AHU location other than NoAHU marks an air handling unit as present. Its
                // inside-thermal-zone flag is true only for InsideAHU.
                ventilation.LBKaanwezig = climateZone.VentilationInput.AHULocation != LocationAHUType.NoAHU;

                if (ventilation.LBKaanwezig)
                {
                    ventilation.Luchtbehandelingskast = new VentilatiesystemenVentilatiesysteemLuchtbehandelingskast();
                    ventilation.Luchtbehandelingskast.BinnenThermischeZone = climateZone.VentilationInput.AHULocation == LocationAHUType.InsideAHU;
                }


                ventilation.LuchtdichtheidsklasseSpecified = true;
                // The duct air tightness class is always exported, falling back to the
                // translator's default for unlisted classes.
                ventilation.Luchtdichtheidsklasse = TranslateAirThightnessClass(climateZone.VentilationInput.DuctAirTightnessClass);

                // Ducts outside the thermal zone are always marked as not specified here.
                ventilation.KanalenBuitenThermischeZoneSpecified = false;

                // The AC fan flag is the inverse of DCFans and mirrors the Gelijkstroom value on
                // the single fan written below.
                ventilation.WisselstroomVentilatorAanwezig = !climateZone.VentilationInput.DCFans;

                // Exactly one fan entry is exported per system, with a fixed description.
                ventilation.Ventilatoren = new VentilatiesystemenVentilatiesysteemVentilator[1];

                ventilation.Ventilatoren[0] = new VentilatiesystemenVentilatiesysteemVentilator();                
                ventilation.Ventilatoren[0].Omschrijving = "ventilator";
                ventilation.Ventilatoren[0].Gelijkstroom = climateZone.VentilationInput.DCFans;

                // The fan's installation year band is derived from the input's production year.
                ventilation.Ventilatoren[0].Installatiejaar = TranslateVentilationInstallationYear(climateZone.VentilationInput.ProductionYear);

                ventilation.Zomernachtventilatie = new VentilatiesystemenVentilatiesysteemZomernachtventilatie();

                ventilation.Zomernachtventilatie.ZomernachtventilatieAanwezig = hasSummerNightVentilation;

                // The control type is written only when summer night ventilation is present.
                // Without it, only the false presence flag is exported.
                if (hasSummerNightVentilation)
                {
                    ventilation.Zomernachtventilatie.BedieningZomernachtventilatieSpecified = true;
                    ventilation.Zomernachtventilatie.BedieningZomernachtventilatie = summerNightVentilationType;
                    ventilation.Zomernachtventilatie.ZomernachtventilatieAanwezig = true;
                }
                // Preheating details are exported only when PreHeating is set; otherwise
                // Voorverwarming stays unset.
                if (climateZone.VentilationInput.PreHeating)
                {
                    ventilation.Voorverwarming = new VentilatiesystemenVentilatiesysteemVoorverwarming ();
                    
                    ventilation.Voorverwarming.VoorverwarmingAanwezig = climateZone.VentilationInput.PreHeating;

                    ventilation.Voorverwarming.AandeelVanVoorverwarmingSpecified = true;
                    // The preheated share, maximum power, switch-on outdoor temperature and
                    // maximum supply temperature are all copied from the input and marked as
                    // specified.
                    ventilation.Voorverwarming.AandeelVanVoorverwarming = TranslateVentilationPreheatShare(climateZone.VentilationInput.PreHeatAirFlowPart);
                    
                    ventilation.Voorverwarming.MaximaalVermogenVoorverwarming = climateZone.VentilationInput.PreHeatMaximumPower;
                    ventilation.Voorverwarming.MaximaalVermogenVoorverwarmingSpecified = true;

                    ventilation.Voorverwarming.BuitenluchttemperatuurWaarbijDeVoorverwarmingInschakelt = climateZone.VentilationInput.PreHeatTresholdTemperature;
                    ventilation.Voorverwarming.BuitenluchttemperatuurWaarbijDeVoorverwarmingInschakeltSpecified = true;

                    ventilation.Voorverwarming.MaximaleInblaastemperatuurWaaropDeVoorverwarmingRegelt = climateZone.VentilationInput.PreHeatMaximumTemperature;
                    ventilation.Voorverwarming.MaximaleInblaastemperatuurWaaropDeVoorverwarmingRegeltSpecified = true;

                }

                // Systems are stored in climate-zone order, matching the ids derived from d.
                BuildingInputData.Ventilatiesystemen[d] = ventilation;
                d++;
            }
        }

        /// <summary>
        /// Any share below 100 means preheating in part of the supply grilles, so 60, 0 or a
        /// negative value map to partial. A share of 100 or more maps to all grilles.
        /// </summary>
        private static AandeelVanVoorverwarmingEnumeration TranslateVentilationPreheatShare(double preHeatAirFlowPart)
        {
           if (preHeatAirFlowPart< 100)
           {
                return AandeelVanVoorverwarmingEnumeration.voorverwarmingindeeltoevoerroosters;
           }
           return AandeelVanVoorverwarmingEnumeration.voorverwarminginalletoevoerroosters;
        }

        /// <summary>
        /// Maps the production year to a year band by testing descending thresholds. For example,
        /// 2008 fails "&gt; 2009" but passes "&gt; 2006", giving 2007–2009. Years of 1980 or
        /// earlier, including 0, keep the _1980 band.
        /// </summary>
        private static VentilatorInstallatiejaarEnumeration TranslateVentilationInstallationYear(int productionYear)
        {
            VentilatorInstallatiejaarEnumeration installationYear = VentilatorInstallatiejaarEnumeration._1980;
            if (productionYear > 2009)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item2010_;
            }
            else if (productionYear > 2006)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item2007_2009;
            } 
            else if (productionYear > 1998)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item1999_2006;
            }
            else if (productionYear > 1990)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item1991_1998;
            }
            else if (productionYear > 1985)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item1986_1990;
            }
            else if (productionYear > 1980)
            {
                installationYear = VentilatorInstallatiejaarEnumeration.Item1981_1985;
            }

            return installationYear;
        }

        /// <summary>
        /// Classes A, B and C collapse into one ABC band, D maps to D and NotTested maps to Geen.
        /// Any other value keeps the Item default.
        /// </summary>
        private static LuchtdichtheidsklasseEnumeration TranslateAirThightnessClass(AirTightnessClass ductAirTightnessClass)
        {
            LuchtdichtheidsklasseEnumeration luchtdichtheidsklasse = LuchtdichtheidsklasseEnumeration.Item;
            switch (ductAirTightnessClass)
            {
                case AirTightnessClass.A:
                case AirTightnessClass.B:
                case AirTightnessClass.C:
                   luchtdichtheidsklasse = LuchtdichtheidsklasseEnumeration.ABC;
                   break;
                case AirTightnessClass.D:
                    luchtdichtheidsklasse = LuchtdichtheidsklasseEnumeration.D;
                    break;
                case AirTightnessClass.NotTested:
                    luchtdichtheidsklasse = LuchtdichtheidsklasseEnumeration.Geen;
                    break;
            }
            return luchtdichtheidsklasse;
        }

        /// <summary>
        /// Follows the system's central HRU relation, or the decentral one if that is empty, to the
        /// HRU instance. It then reads the instance's heat transfer technique and material names.
        /// Names are compared exactly and case-sensitively. An unknown name, a Guid.Empty system id
        /// or a system with neither relation yields Geen. Invalid GUID text makes the Guid
        /// constructor throw.
        /// </summary>
        private static TypeWTWEnumeration TranslateHruType(DhGebouwModel.DhGebouwModel model, string systemId)
        {
            TypeWTWEnumeration typeWtw = TypeWTWEnumeration.Geen;

            var systemIdGuid = new Guid(systemId);
            if (systemIdGuid != Guid.Empty)
            {
                var installationId = model.GetRelationId(systemIdGuid, RelationIds.HruCentral);
                if (installationId == Guid.Empty)
                {
                    installationId = model.GetRelationId(systemIdGuid, RelationIds.HruDecentral);
                }
                if (installationId != Guid.Empty)
                {
                    var instanceId = model.GetRelationId(installationId, RelationIds.Hru);

                    var cat = model.GeefInstantieDeelObjectNaam(instanceId, DorviNo.DhDbKlasseEnum.Warmtudragstechniek);
                    var mat = model.GeefInstantieDeelObjectNaam(instanceId, DorviNo.DhDbKlasseEnum.Materiaal);

                    // "buizen" and "platen" share one result, as do "intermitterend" and "langzaam
                    // roterend".
                    if (cat == "buizen")
                    {
                        typeWtw = TypeWTWEnumeration.PlatenOfBuizen;
                    }
                    else if (cat == "enthalpie")
                    {
                        typeWtw = TypeWTWEnumeration.Enthalpie;
                    }
                    else if (cat == "intermitterend")
                    {
                        typeWtw = TypeWTWEnumeration.RoterendIntermitterend;
                    }
                    else if (cat == "koude laden met lbk")
                    {
                        typeWtw = TypeWTWEnumeration.KoudeLaden;
                    }
                    else if (cat == "kruisstroom")
                    {
                        typeWtw = TypeWTWEnumeration.Kruisstroom;
                    }
                    else if (cat == "langzaam roterend")
                    {
                        typeWtw = TypeWTWEnumeration.RoterendIntermitterend;
                    }
                    else if (cat == "platen")
                    {
                        typeWtw = TypeWTWEnumeration.PlatenOfBuizen;
                    }
                    else if (cat == "tegenstroom")
                    {
                        // A counterflow exchanger needs a known material: only aluminium or
                        // plastic gives a type, and any other material leaves Geen.
                        if (mat == "aluminium")
                        {
                            typeWtw = TypeWTWEnumeration.AluminiumTegenstroom;
                        }
                        else if (mat == "kunststof")
                        {
                            typeWtw = TypeWTWEnumeration.KunststofTegenstroom;
                        }
                    }
                    else if (cat == "twee-elementen")
                    {
                        typeWtw = TypeWTWEnumeration.TweeElementen;
                    }
                    else if (cat == "warmtebuisapparaat")
                    {
                        typeWtw = TypeWTWEnumeration.WarmeBuis;
                    }
                }
            }

            return typeWtw;
        }

        /// <summary>
        /// Each listed fan control maps to its own flow control type. Unlisted values give Geen.
        /// </summary>
        private static TypeDebietregelingEnumeration TranslateFlowControl(FanControlType fanControl)
        {
            TypeDebietregelingEnumeration typeDebietregeling = TypeDebietregelingEnumeration.Geen;
            switch (fanControl)
            {
                case FanControlType.DampingControl:
                    typeDebietregeling = TypeDebietregelingEnumeration.Smoorregeling;
                    break;
                case FanControlType.StopFans:
                    typeDebietregeling = TypeDebietregelingEnumeration.InlaatklepWaaierschoep;
                    break;
                case FanControlType.SpeedControlled:
                    typeDebietregeling = TypeDebietregelingEnumeration.Toerenregeling;
                    break;
                case FanControlType.Other:
                    typeDebietregeling = TypeDebietregelingEnumeration.Overig;
                    break;
            }
            return typeDebietregeling;
        }

        /// <summary>
        /// Matches the system code exactly and case-sensitively. An unknown code, including a
        /// differently cased known one, falls back to A1.
        /// </summary>
        private static VentilatieSubtypeEnumeration TranslateVentilationSubType(string ventilationSystem)
        {
            VentilatieSubtypeEnumeration subType = VentilatieSubtypeEnumeration.A1;
            switch (ventilationSystem)
            {
                case "A.1":
                    subType = VentilatieSubtypeEnumeration.A1;
                    break;
                case "A.2a":
                    subType = VentilatieSubtypeEnumeration.A2a;
                    break;
                case "A.2b":
                    subType = VentilatieSubtypeEnumeration.A2b;
                    break;
                case "A.2c":
                    subType = VentilatieSubtypeEnumeration.A2c;
                    break;
                case "B.1":
                    subType = VentilatieSubtypeEnumeration.B1;
                    break;
                case "B.2":
                    subType = VentilatieSubtypeEnumeration.B2;
                    break;
                case "B.3":
                    subType = VentilatieSubtypeEnumeration.B3;
                    break;
                case "C.1":
                    subType = VentilatieSubtypeEnumeration.C1;
                    break;
                case "C.2a":
                    subType = VentilatieSubtypeEnumeration.C2a;
                    break;
                case "C.2b":
                    subType = VentilatieSubtypeEnumeration.C2b;
                    break;
                case "C.2c":
                    subType = VentilatieSubtypeEnumeration.C2c;
                    break;
                case "C.3a":
                    subType = VentilatieSubtypeEnumeration.C3a;
                    break;
                case "C.3b":
                    subType = VentilatieSubtypeEnumeration.C3b;
                    break;
                case "C.3c":
                    subType = VentilatieSubtypeEnumeration.C3c;
                    break;
                case "C.4a":
                    subType = VentilatieSubtypeEnumeration.C4a;
                    break;
                case "C.4b":
                    subType = VentilatieSubtypeEnumeration.C4b;
                    break;
                case "C.4c":
                    subType = VentilatieSubtypeEnumeration.C4c;
                    break;
                case "C.5a":
                    subType = VentilatieSubtypeEnumeration.C5a;
                    break;
                case "C.5b":
                    subType = VentilatieSubtypeEnumeration.C5b;
                    break;
                case "D.1":
                    subType = VentilatieSubtypeEnumeration.D1;
                    break;
                case "D.2":
                    subType = VentilatieSubtypeEnumeration.D2;
                    break;
                case "D.3":
                    subType = VentilatieSubtypeEnumeration.D3;
                    break;
                case "D.4a":
                    subType = VentilatieSubtypeEnumeration.D4a;
                    break;
                case "D.4b":
                    subType = VentilatieSubtypeEnumeration.D4b;
                    break;
                // The plain D.5a code and its variants 1 and 2 are all exported as D5a.
                case "D.5a":
                case "D.5a1":
                case "D.5a2":
                    subType = VentilatieSubtypeEnumeration.D5a;
                    break;
                case "D.5b":
                    subType = VentilatieSubtypeEnumeration.D5b;
                    break;
                case "D.5c":
                    subType = VentilatieSubtypeEnumeration.D5c;
                    break;
                case "E.1":
                    subType = VentilatieSubtypeEnumeration.E1;
                    break;

            }
            return subType; 
        }

        /// <summary>
        /// Only the first character counts, compared case-insensitively, so "c.4b" and "C" both
        /// give C. An empty code makes First throw InvalidOperationException, and a null code
        /// throws NullReferenceException. An unlisted first letter keeps A.
        /// </summary>
        private static VentilatieHoofdtypeEnumeration TranslateVentilationMainType(string ventilationSystem)
        {
            VentilatieHoofdtypeEnumeration mainType = VentilatieHoofdtypeEnumeration.A;
            switch (ventilationSystem.ToLower().First())
            {
                case 'a':
                    mainType = VentilatieHoofdtypeEnumeration.A;
                    break;
                case 'b':
                    mainType = VentilatieHoofdtypeEnumeration.B;
                    break;
                case 'c':
                    mainType = VentilatieHoofdtypeEnumeration.C;
                    break;
                // Main type D is exported as Dc.
                case 'd':
                    mainType = VentilatieHoofdtypeEnumeration.Dc;
                    break;
                case 'e':
                    mainType = VentilatieHoofdtypeEnumeration.E;
                    break;
            }
            return mainType;
        }

        /// <summary>
        /// Collects the energy carriers used by heating, cooling and hot-water generation in all
        /// climate zones. Each distinct carrier is written once, together with its primary and
        /// renewable energy factors.
        /// </summary>
        private static void FillEnergyCarriers(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {
            double f_P_del_dhA = 0;
            double f_Pren_dhA= 0;
            // District heating factors come from the generator itself. If several heating
            // generators use standard district heating, the last one seen wins. If none does, both
            // factors stay 0, even when cooling or hot water uses that carrier.
            foreach (var generator in NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators))
            {
                if (generator.EnergyCarrier == EnergyCarrierEnum.DistrictHeatingStandard)
                {
                     f_P_del_dhA = generator.f_P_del_dhA;
                     f_Pren_dhA = generator.f_Pren_dhA;
                }
            }

            var energiedragers = NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators).Select(g => g.EnergyCarrier).ToList();
            energiedragers.AddRange(NTA.ClimateZones.SelectMany(c => c.CoolingInput.Generators).Select(g => g.EnergyCarrier));
            // Hot-water generation systems contribute their Fuel, so a carrier used only for hot
            // water is still listed.
            energiedragers.AddRange(NTA.ClimateZones.SelectMany(h => h.HotWaterInput).SelectMany(h => h.GenerationSystems).Select(g => g.Fuel));

            // Distinct on the list keeps carriers in first-seen order, so the array size and the
            // loop below agree on count and order. For example, heating with X and Y plus cooling
            // with Y gives two entries, X then Y.
            BuildingInputData.Energiedragers = new EnergiedragersEnergiedrager[energiedragers.Distinct().Count()];
            int i = 0;
            foreach (var energiedrager in energiedragers.Distinct()) 
            {
                EnergiedragersEnergiedrager energy = new EnergiedragersEnergiedrager();
                energy.Naam = TranslateEnergycarrier(energiedrager);
                // Carriers other than standard district heating take their factors from Table5_2
                // and Table5_4.
                energy.Energiefactor = energiedrager == EnergyCarrierEnum.DistrictHeatingStandard ? f_P_del_dhA : Table5_2.f_P_del(energiedrager);
                energy.HernieuwbareEnergiefactor = energiedrager == EnergyCarrierEnum.DistrictHeatingStandard ? f_Pren_dhA : Table5_4.f_Pren(energiedrager);
                BuildingInputData.Energiedragers[i] = energy;
                i++;
            }
         }


    }
}
