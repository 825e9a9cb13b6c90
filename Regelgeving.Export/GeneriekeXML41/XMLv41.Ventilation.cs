/*
 * Builds the ventilation, humidification and energy-carrier sections of the XML v4.1 export from
 * the climate zones of an NTA8800Building, and maps internal enums and type codes to the export
 * enumerations. FillVentilationInstallations and FillHumidificationInstallations each write one
 * array entry per climate zone, in climate-zone order. FillEnergyCarriers writes one entry per
 * distinct carrier. FillVentilationInstallations also writes the static mZoneVentilationSystem
 * dictionary, so that dictionary must be created before the call (a null dictionary throws on
 * ContainsKey). Its entries persist across calls until replaced. The Translate methods are pure
 * lookups that return a fixed default for any input they do not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.CommonData;

namespace Regelgeving.Export.GeneriekeXML41
{
    internal static partial class XMLv41
    {
        /// <summary>
        /// Maps a calculation-zone id to the id of the ventilation system of the climate zone that
        /// contains it. FillVentilationInstallations only adds zones that are not yet present, so
        /// the first id written for a zone is kept.
        /// </summary>
        private static Dictionary<Guid, uint> mZoneVentilationSystem;
        /// <summary>
        /// Added to the zero-based climate-zone counter to form ventilation system ids. For
        /// example, with an offset of 10 the third climate zone (counter 2) gets id "12", and 12 is
        /// also stored in mZoneVentilationSystem.
        /// </summary>
        private static uint cOffsetVentilation;

        /// <summary>
        /// Maps the heat pump source one to one. ExternalAir and any value not listed give
        /// Buitenlucht, while Unknown gives Overig.
        /// </summary>
        private static BronWarmtepompEnumeration TranslateHeatPumpSource(HeatPumpSourceEnum heatPumpSource)
        {
            BronWarmtepompEnumeration source = BronWarmtepompEnumeration.Buitenlucht;
            switch (heatPumpSource)
            {
                case HeatPumpSourceEnum.Geothermal:
                    source = BronWarmtepompEnumeration.Bodem;
                    break;
                case HeatPumpSourceEnum.Groundwater:
                    source = BronWarmtepompEnumeration.Grondwater;
                    break;
                case HeatPumpSourceEnum.SurfaceWater:
                    source = BronWarmtepompEnumeration.Oppervlaktewater;
                    break;
                case HeatPumpSourceEnum.ExternalAir:
                    source = BronWarmtepompEnumeration.Buitenlucht;
                    break;
                case HeatPumpSourceEnum.ReturnAir:
                    source = BronWarmtepompEnumeration.Retourlucht;
                    break;
                case HeatPumpSourceEnum.Unknown:
                    source = BronWarmtepompEnumeration.Overig;
                    break;

            }
            return source;
        }

        /// <summary>
        /// Writes one humidification system per climate zone. The array is sized from the same list
        /// that is indexed, so entry i and id i belong to climate zone i.
        /// </summary>
        private static void FillHumidificationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {
            List<Humidification> humidificationInput = NTA.ClimateZones.Select(c => c.HumidificationInput).ToList();
            BuildingInputData.Bevochtigingssystemen = new BevochtigingssystemenBevochtigingssysteem[humidificationInput.Count];
            for (int i = 0; i < humidificationInput.Count; i++)
            {
                BevochtigingssystemenBevochtigingssysteem system = new BevochtigingssystemenBevochtigingssysteem();
                // Only an Unknown generator gives carrier Geen, and every other generator type
                // gives Overig. The same Unknown test selects electric steam in
                // TranslateHumidificationType.
                system.Energiedrager = humidificationInput[i].TypeOfGenerator == TypeOfGenerator.Unknown ? EnergiedragerEnumeration.Geen : EnergiedragerEnumeration.Overig;
                // Ids are the plain zero-based index, without the offset used for ventilation ids.
                system.id = (uint)i;
                system.Omschrijving = humidificationInput[i].Description;
                system.Opwekkingsrendement = humidificationInput[i].eta_H_hum;
                system.Type = TranslateHumidificationType(humidificationInput[i].TypeOfHumidification, humidificationInput[i].TypeOfGenerator);
                // The flag is true exactly when the type is not NoLatentHeatRecovery. The value is
                // exported as it stands.
                system.Vochtterugwinning = humidificationInput[i].TypeOfLatentHeatRecovery != TypeOfLatentHeatRecovery.NoLatentHeatRecovery ? true : false;
                BuildingInputData.Bevochtigingssystemen[i] = system;
            }
        }

        /// <summary>
        /// Adiabatic gives Adiabatisch. Steam gives StoomElektrisch when the generator is Unknown
        /// and StoomNietElektrisch otherwise. Any other humidification type keeps the default
        /// StoomElektrisch.
        /// </summary>
        private static BevochtigingEnumeration TranslateHumidificationType(TypeOfHumidification typeOfHumidification, TypeOfGenerator typeOfGenerator)
        {
            BevochtigingEnumeration result = BevochtigingEnumeration.StoomElektrisch;
            switch (typeOfHumidification)
            {
                case TypeOfHumidification.Adiabatic:
                    result = BevochtigingEnumeration.Adiabatisch;
                    break;
                case TypeOfHumidification.Steam:
                    if (typeOfGenerator == TypeOfGenerator.Unknown)
                    {
                        result = BevochtigingEnumeration.StoomElektrisch;
                    }
                    else
                    {
                        result = BevochtigingEnumeration.StoomNietElektrisch;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes one ventilation system per climate zone. The inner loop over calculation zones
        /// records each zone's system id and gathers the summer-night ventilation state from window
        /// settings. The remaining fields come from the climate zone's VentilationInput.
        /// </summary>
        private static void FillVentilationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel model)
        {
            // Count() sizes the array that counter indexes, so the foreach below must see the same
            // number of zones.
            int ventilationCount = NTA.ClimateZones.Count();
            BuildingInputData.Ventilatiesystemen = new VentilatiesystemenVentilatiesysteem[ventilationCount];
            int counter = 0;
            foreach (ClimateZone climZone in NTA.ClimateZones)
            {
                VentilatiesystemenVentilatiesysteem ventilationSys = new VentilatiesystemenVentilatiesysteem();
                // counter + cOffsetVentilation is the same value stored for each calculation zone
                // on the line below, which keeps the zone map and the exported ids consistent.
                ventilationSys.id = (counter + cOffsetVentilation).ToString();
                Boolean hasSummerNightVentilation = false;
                BedieningZomernachtventilatieEnumeration summerNightVentilationControl = BedieningZomernachtventilatieEnumeration.Handbediend;
                foreach (CalculationZone calcZone in climZone.CalculationZones)
                {
                    // Because the dictionary is static, a zone already present from an earlier
                    // climate zone or an earlier call keeps its old id.
                    if (!mZoneVentilationSystem.ContainsKey(calcZone.ZoneId))
                    {
                        mZoneVentilationSystem[calcZone.ZoneId] = (uint)(counter + cOffsetVentilation);
                    }
                    // Collects the window settings of one calculation zone. Only the presence of
                    // each value matters below, not how often it occurs.
                    List<SummerNightVentilationType> summerNightVentilationTypesInZone = calcZone.Windows.Select(w => w.SummerNightVentilation).ToList();
                    // A zone counts as having summer-night ventilation only when none of its
                    // windows is NoVentilation. A zone with no windows passes this test, sets the
                    // flag and leaves the control unchanged.
                    if (!summerNightVentilationTypesInZone.Contains(SummerNightVentilationType.NoVentilation))
                    {
                        hasSummerNightVentilation = true;
                        // Within a zone, ManualOperation outranks Operation, which outranks
                        // OperationTempGain. Across zones, a later qualifying zone overwrites the
                        // control. For example, zone 1 with [Operation] gives Automatisch, then
                        // zone 2 with [OperationTempGain] leaves AutomatischTemp.
                        if (summerNightVentilationTypesInZone.Contains(SummerNightVentilationType.ManualOperation))
                        {
                            summerNightVentilationControl = BedieningZomernachtventilatieEnumeration.Handbediend;
                        }
                        else
                        {
                            if (summerNightVentilationTypesInZone.Contains(SummerNightVentilationType.Operation))
                            {
                                summerNightVentilationControl = BedieningZomernachtventilatieEnumeration.Automatisch;
                            }
                            else
                            {
                                if (summerNightVentilationTypesInZone.Contains(SummerNightVentilationType.OperationTempGain))
                                {
                                    summerNightVentilationControl = BedieningZomernachtventilatieEnumeration.AutomatischTemp;
                                }
                            }
                        }
                    }
                }

                ventilationSys.Omschrijving = climZone.VentilationInput.Description;
                ventilationSys.AangeslotenOppervlak = climZone.A_g;
                // Main type and subtype both come from one code string. For example, "C.4a" gives
                // main type C and subtype C4a. An empty code throws here in First().
                ventilationSys.VentilatieHoofdtype = TranslateVentilationMainType(climZone.VentilationInput.VentilationSystem);
                ventilationSys.VentilatieSubtype = TranslateVentilationSubType(climZone.VentilationInput.VentilationSystem);
                // Flow control is only exported when fan power is positive. With Specified set to
                // false, XmlSerializer leaves the element out.
                if (climZone.VentilationInput.FanPower > 0)
                {
                    ventilationSys.TypeDebietregelingSpecified = true;
                    ventilationSys.TypeDebietregeling = TranslateFlowControl(climZone.VentilationInput.FanControl);
                }
                else
                {
                    ventilationSys.TypeDebietregelingSpecified = false;
                }

                // HRU presence depends only on a positive efficiency. The WTW element is created
                // either way and keeps type Geen when no HRU is present.
                ventilationSys.WTWaanwezig = climZone.VentilationInput.EfficiencyHRU > 0;
                ventilationSys.WTW = new VentilatiesystemenVentilatiesysteemWTW();
                ventilationSys.WTW.TypeWTW = TypeWTWEnumeration.Geen;
                if (ventilationSys.WTWaanwezig)
                {
                    // Looks up the HRU type in the building model through the ventilation input's
                    // Id, which must parse as a Guid.
                    ventilationSys.WTW.TypeWTW = TranslateHruType(model, climZone.VentilationInput.Id);
                    ventilationSys.WTW.ConstantVolumeregelingSpecified = true;
                    ventilationSys.WTW.ConstantVolumeregeling = climZone.VentilationInput.SystemConstantVolumeControl ? VolumeregelingEnumeration.Ja : VolumeregelingEnumeration.Nee;
                    if (climZone.VentilationInput.VentilationSystemBypass > 0)
                    {
                        ventilationSys.WTW.WTWBypassSpecified = true;
                        // Exported only for a positive bypass. The value goes through
                        // Extensions.Afronden1 and is then multiplied by 100; for example, a
                        // result of 0.5 exports as 50.
                        ventilationSys.WTW.WTWBypass = Extensions.Afronden1(climZone.VentilationInput.VentilationSystemBypass) * 100;
                    }
                    if (climZone.VentilationInput.EfficiencyHRU > 0)
                    {
                        ventilationSys.WTW.RendementWTWSpecified = true;
                        ventilationSys.WTW.RendementWTW = climZone.VentilationInput.EfficiencyHRU;
                    }
                    ventilationSys.WTW.InpandigeKanalenGeisoleerdSpecified = true;
                    // Any positive supply-duct insulation thickness counts as insulated.
                    ventilationSys.WTW.InpandigeKanalenGeisoleerd = climZone.VentilationInput.SupplyDuctInsulationThickness > 0;
                }
                ventilationSys.LBKaanwezigSpecified = true;
                // The air handling unit is present unless its location is NoAirHandlingUnit. Only
                // then is Luchtbehandelingskast created, so it stays null otherwise.
                ventilationSys.LBKaanwezig = climZone.VentilationInput.AHULocation != LocationAHUType.NoAirHandlingUnit;
                if (ventilationSys.LBKaanwezig)
                {
                    ventilationSys.Luchtbehandelingskast = new VentilatiesystemenVentilatiesysteemLuchtbehandelingskast();
                    ventilationSys.Luchtbehandelingskast.BinnenThermischeZone = climZone.VentilationInput.AHULocation == LocationAHUType.WithinThermalZone;
                }
                ventilationSys.LuchtdichtheidsklasseSpecified = true;
                ventilationSys.Luchtdichtheidsklasse = TranslateAirThightnessClass(climZone.VentilationInput.DuctAirTightnessClass);
                // This field is always marked as not specified, so it never appears in the output.
                ventilationSys.KanalenBuitenThermischeZoneSpecified = false;
                // The system-level AC flag is the inverse of DCFans, while the single fan below
                // carries DCFans directly as Gelijkstroom.
                ventilationSys.WisselstroomVentilatorAanwezig = !climZone.VentilationInput.DCFans;
                // Every system gets exactly one fan with a fixed description. Its Item holds the
                // production-year band.
                ventilationSys.Ventilatoren = new VentilatiesystemenVentilatiesysteemVentilator[1];
                ventilationSys.Ventilatoren[0] = new VentilatiesystemenVentilatiesysteemVentilator();
                ventilationSys.Ventilatoren[0].Omschrijving = "ventilator";
                ventilationSys.Ventilatoren[0].Gelijkstroom = climZone.VentilationInput.DCFans;
                ventilationSys.Ventilatoren[0].Item = TranslateVentilationInstallationYear(climZone.VentilationInput.ProductionYear);


                ventilationSys.Zomernachtventilatie = new VentilatiesystemenVentilatiesysteemZomernachtventilatie();
                // The control element is only marked as specified when summer-night ventilation is
                // present.
                ventilationSys.Zomernachtventilatie.ZomernachtventilatieAanwezig = hasSummerNightVentilation;
                if (hasSummerNightVentilation)
                {
                    ventilationSys.Zomernachtventilatie.BedieningZomernachtventilatieSpecified = true;
                    ventilationSys.Zomernachtventilatie.BedieningZomernachtventilatie = summerNightVentilationControl;
                    ventilationSys.Zomernachtventilatie.ZomernachtventilatieAanwezig = true;
                }

                BuildingInputData.Ventilatiesystemen[counter] = ventilationSys;
                counter++;
            }
        }

        /// <summary>
        /// Maps a production year to a band by testing thresholds from the newest down. For
        /// example, 2008 gives Item2007_2009 and 1985 gives Item1981_1985. The years 1980 and
        /// earlier, including 0 or negative values, keep the default _1980.
        /// </summary>
        private static VentilatorInstallatiejaarEnumeration TranslateVentilationInstallationYear(int productionYear)
        {
            VentilatorInstallatiejaarEnumeration result = VentilatorInstallatiejaarEnumeration._1980;
            if (productionYear > 2009)
            {
                result = VentilatorInstallatiejaarEnumeration.Item2010_;
            }
            else
            {
                if (productionYear > 2006)
                {
                    result = VentilatorInstallatiejaarEnumeration.Item2007_2009;
                }
                else
                {
                    if (productionYear > 1998)
                    {
                        result = VentilatorInstallatiejaarEnumeration.Item1999_2006;
                    }
                    else
                    {
                        if (productionYear > 1990)
                        {
                            result = VentilatorInstallatiejaarEnumeration.Item1991_1998;
                        }
                        else
                        {
                            if (productionYear > 1985)
                            {
                                result = VentilatorInstallatiejaarEnumeration.Item1986_1990;
                            }
                            else
                            {
                                if (productionYear > 1980)
                                {
                                    result = VentilatorInstallatiejaarEnumeration.Item1981_1985;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Classes A, B and C collapse to ABC, D maps to D, and Unknown maps to Geen. Any other
        /// value keeps the default Item.
        /// </summary>
        private static LuchtdichtheidsklasseEnumeration TranslateAirThightnessClass(AirTightnessClass ductAirTightnessClass)
        {
            LuchtdichtheidsklasseEnumeration result = LuchtdichtheidsklasseEnumeration.Item;
            switch (ductAirTightnessClass)
            {
                case AirTightnessClass.ClassA:
                case AirTightnessClass.classB:
                case AirTightnessClass.ClassC:
                    result = LuchtdichtheidsklasseEnumeration.ABC;
                    break;
                case AirTightnessClass.ClassD:
                    result = LuchtdichtheidsklasseEnumeration.D;
                    break;
                case AirTightnessClass.Unknown:
                    result = LuchtdichtheidsklasseEnumeration.Geen;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Follows relations in the building model. It tries HruCentral on the ventilation system
        /// first, then falls back to HruDecentral, then follows Hru from whichever was found. The
        /// type is chosen from the HRU's description name and, for counterflow units, its body
        /// name. Any missing relation or unmatched name leaves Geen.
        /// </summary>
        private static TypeWTWEnumeration TranslateHruType(DhGebouwModel.DhGebouwModel model, string systemId)
        {
            TypeWTWEnumeration result = TypeWTWEnumeration.Geen;
            // new Guid throws when systemId is null or not in a Guid format. Only an all-empty
            // Guid skips the lookup and returns Geen.
            Guid systemGuid = new Guid(systemId);
            if (systemGuid != Guid.Empty)
            {
                Guid HruCentralId = SystemAnalysis.GetRelationId(model, systemGuid, RelationIds.HruCentral);
                if (HruCentralId == Guid.Empty)
                {
                    HruCentralId = SystemAnalysis.GetRelationId(model, systemGuid, RelationIds.HruDecentral);
                }
                if (HruCentralId != Guid.Empty)
                {
                    Guid HruId = SystemAnalysis.GetRelationId(model, HruCentralId, RelationIds.Hru);
                    string hruDescriptionName = model.GeefInstantieDeelObjectNaam(HruId, DhDbKlasseEnum.HruBeschrijving);
                    string hruBodyName = model.GeefInstantieDeelObjectNaam(HruId, DhDbKlasseEnum.HruKast);
                    // The names are compared with ==, which is exact and case-sensitive. For
                    // example, "Platen" would not match and leaves Geen.
                    if (hruDescriptionName == "buizen") { result = TypeWTWEnumeration.PlatenOfBuizen; }
                    else if (hruDescriptionName == "enthalpie") { result = TypeWTWEnumeration.Enthalpie; }
                    else if (hruDescriptionName == "intermitterend") { result = TypeWTWEnumeration.RoterendIntermitterend; }
                    else if (hruDescriptionName == "koude laden met lbk") { result = TypeWTWEnumeration.KoudeLaden; }
                    else if (hruDescriptionName == "kruisstroom") { result = TypeWTWEnumeration.Kruisstroom; }
                    else if (hruDescriptionName == "langzaam roterend") { result = TypeWTWEnumeration.RoterendIntermitterend; }
                    else if (hruDescriptionName == "platen") { result = TypeWTWEnumeration.PlatenOfBuizen; }
                    else if (hruDescriptionName == "tegenstroom")
                    {
                        // A "tegenstroom" description with a body name other than these two leaves
                        // Geen.
                        if (hruBodyName == "aluminium") { result = TypeWTWEnumeration.AluminiumTegenstroom; }
                        else if (hruBodyName == "kunststof") { result = TypeWTWEnumeration.KunststofTegenstroom; }
                    }
                    else if (hruDescriptionName == "twee-elementen") { result = TypeWTWEnumeration.TweeElementen; }
                    else if (hruDescriptionName == "warmtebuisapparaat") { result = TypeWTWEnumeration.WarmeBuis; }
                }
            }
            return result;
        }

        /// <summary>
        /// DampingControl, InletVaneFlow and Invertor map to their export values and Unknown maps
        /// to Overig. Any other fan control keeps Geen.
        /// </summary>
        private static TypeDebietregelingEnumeration TranslateFlowControl(FanControlType fanControl)
        {
            TypeDebietregelingEnumeration result = TypeDebietregelingEnumeration.Geen;
            switch (fanControl)
            {
                case FanControlType.DampingControl:
                    result = TypeDebietregelingEnumeration.Smoorregeling;
                    break;
                case FanControlType.InletVaneFlow:
                    result = TypeDebietregelingEnumeration.InlaatklepWaaierschoep;
                    break;
                case FanControlType.Invertor:
                    result = TypeDebietregelingEnumeration.Toerenregeling;
                    break;
                case FanControlType.Unknown:
                    result = TypeDebietregelingEnumeration.Overig;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Matches the code string exactly and case-sensitively. "D.5a", "D.5a1" and "D.5a2" all
        /// give D5a. An unmatched or null code falls back to A1, so a lowercase "c.2a" would export
        /// subtype A1 while TranslateVentilationMainType still gives C.
        /// </summary>
        private static VentilatieSubtypeEnumeration TranslateVentilationSubType(string ventilationSystem)
        {
            VentilatieSubtypeEnumeration result = VentilatieSubtypeEnumeration.A1;
            switch (ventilationSystem)
            {
                case ("A.1"):
                    result = VentilatieSubtypeEnumeration.A1;
                    break;
                case ("A.2a"):
                    result = VentilatieSubtypeEnumeration.A2a;
                    break;
                case ("A.2b"):
                    result = VentilatieSubtypeEnumeration.A2b;
                    break;
                case ("A.2c"):
                    result = VentilatieSubtypeEnumeration.A2c;
                    break;
                case ("B.1"):
                    result = VentilatieSubtypeEnumeration.B1;
                    break;
                case ("B.2"):
                    result = VentilatieSubtypeEnumeration.B2;
                    break;
                case ("B.3"):
                    result = VentilatieSubtypeEnumeration.B3;
                    break;
                case ("C.1"):
                    result = VentilatieSubtypeEnumeration.C1;
                    break;
                case ("C.2a"):
                    result = VentilatieSubtypeEnumeration.C2a;
                    break;
                case ("C.2b"):
                    result = VentilatieSubtypeEnumeration.C2b;
                    break;
                case ("C.2c"):
                    result = VentilatieSubtypeEnumeration.C2c;
                    break;
                case ("C.3a"):
                    result = VentilatieSubtypeEnumeration.C3a;
                    break;
                case ("C.3b"):
                    result = VentilatieSubtypeEnumeration.C3b;
                    break;
                case ("C.3c"):
                    result = VentilatieSubtypeEnumeration.C3c;
                    break;
                case ("C.4a"):
                    result = VentilatieSubtypeEnumeration.C4a;
                    break;
                case ("C.4b"):
                    result = VentilatieSubtypeEnumeration.C4b;
                    break;
                case ("C.4c"):
                    result = VentilatieSubtypeEnumeration.C4c;
                    break;
                case ("C.5a"):
                    result = VentilatieSubtypeEnumeration.C5a;
                    break;
                case ("C.5b"):
                    result = VentilatieSubtypeEnumeration.C5b;
                    break;
                case ("D.1"):
                    result = VentilatieSubtypeEnumeration.D1;
                    break;
                case ("D.2"):
                    result = VentilatieSubtypeEnumeration.D2;
                    break;
                case ("D.3"):
                    result = VentilatieSubtypeEnumeration.D3;
                    break;
                case ("D.4a"):
                    result = VentilatieSubtypeEnumeration.D4a;
                    break;
                case ("D.4b"):
                    result = VentilatieSubtypeEnumeration.D4b;
                    break;
                case ("D.5a"):
                    result = VentilatieSubtypeEnumeration.D5a;
                    break;
                case ("D.5a1"):
                    result = VentilatieSubtypeEnumeration.D5a;
                    break;
                case ("D.5a2"):
                    result = VentilatieSubtypeEnumeration.D5a;
                    break;
                case ("D.5b"):
                    result = VentilatieSubtypeEnumeration.D5b;
                    break;
                case ("D.5c"):
                    result = VentilatieSubtypeEnumeration.D5c;
                    break;
                case ("E.1"):
                    result = VentilatieSubtypeEnumeration.E1;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Uses only the first character, lowercased. For example, "D.5a1" gives Dc. Any other
        /// first character keeps A, and an empty string throws in First().
        /// </summary>
        private static VentilatieHoofdtypeEnumeration TranslateVentilationMainType(string ventilationSystem)
        {
            VentilatieHoofdtypeEnumeration result = VentilatieHoofdtypeEnumeration.A;
            switch (ventilationSystem.ToLower().First())
            {
                case ('a'):
                    result = VentilatieHoofdtypeEnumeration.A;
                    break;
                case ('b'):
                    result = VentilatieHoofdtypeEnumeration.B;
                    break;
                case ('c'):
                    result = VentilatieHoofdtypeEnumeration.C;
                    break;
                case ('d'):
                    result = VentilatieHoofdtypeEnumeration.Dc;
                    break;
                case ('e'):
                    result = VentilatieHoofdtypeEnumeration.E;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Collects the carriers of heating generators, cooling generators and hot-water generation
        /// systems across all climate zones, and writes one export entry per distinct carrier. A
        /// thermal network takes its factors from a heating generator. Every other carrier takes
        /// them from Table5_2 and Table5_4.
        /// </summary>
        private static void FillEnergyCarriers(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {
            Double district_Heating_f_P_del = 0;
            Double district_Heating_f_Pren = 0;
            // Each matching generator overwrites the values, so the last thermal-network heating
            // generator wins. If a thermal network appears only in cooling or hot water, both
            // factors stay 0.
            foreach (HeatingGenerator generator in NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators))
            {
                if (generator.EnergyCarrier == EnergyCarrierEnum.Thermal_Network)
                {
                    district_Heating_f_P_del = generator.f_P_del_dhA;
                    district_Heating_f_Pren = generator.f_Pren_dhA;
                }
            }
            List<EnergyCarrierEnum> exportEnergyCarriers = NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators).Select(g => g.EnergyCarrier).ToList();
            exportEnergyCarriers.AddRange(NTA.ClimateZones.SelectMany(c => c.CoolingInput.Generators).Select(g => g.EnergyCarrier).ToList());
            exportEnergyCarriers.AddRange(NTA.ClimateZones.SelectMany(c => c.HotWaterInput).SelectMany(h => h.GenerationSystems).Select(g => g.Fuel).ToList());
            // Distinct is evaluated twice, once here for the size and once for the loop. counter
            // indexes the array, so both evaluations must yield the same number of carriers.
            BuildingInputData.Energiedragers = new EnergiedragersEnergiedrager[exportEnergyCarriers.Distinct().Count()];
            int counter = 0;
            foreach (EnergyCarrierEnum energyCarrier in exportEnergyCarriers.Distinct())
            {
                EnergiedragersEnergiedrager exportEnergyCarrier = new EnergiedragersEnergiedrager();
                exportEnergyCarrier.Naam = TranslateEnergycarrier(energyCarrier);
                // Only Thermal_Network uses the factors collected above. Every other carrier uses
                // the fixed table value.
                exportEnergyCarrier.Energiefactor = energyCarrier == EnergyCarrierEnum.Thermal_Network ? district_Heating_f_P_del : Table5_2.f_P_del(energyCarrier);
                exportEnergyCarrier.HernieuwbareEnergiefactor = energyCarrier == EnergyCarrierEnum.Thermal_Network ? district_Heating_f_Pren : Table5_4.f_Pren(energyCarrier);
                BuildingInputData.Energiedragers[counter] = exportEnergyCarrier;
                counter++;
            }
        }

    }
}
