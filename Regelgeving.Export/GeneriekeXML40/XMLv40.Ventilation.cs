/*
 * Builds the ventilation-system and energy-carrier sections of the export input from the NTA 8800
 * building data. FillVentilationInstallations walks the climate zones and writes one ventilation
 * system per zone, numbering them from 40. It also records that number for each calculation zone
 * in the class-level mZoneVentilationSystem map, so other parts of the export can refer to the
 * system. The private Translate helpers map domain enums, code strings and building-model
 * relations onto export enumerations, with a fixed default whenever nothing matches.
 * FillEnergyCarriers collects the distinct carriers used by heating, cooling and hot-water
 * generators and attaches primary and renewable energy factors to each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.CommonData;

namespace Regelgeving.Export.GeneriekeXML40
{
    /// <summary>
    /// Export building properties and systems
    /// </summary>
    internal static partial class XMLv40
    {
        /// <summary>
        /// Add ventilation systems (one for each climateZone)
        /// </summary>
        /// <param name="BuildingInputData"></param>
        /// <param name="NTA"></param>
        /// <param name="Model"></param>
        internal static void FillVentilationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model)
        {
            // The array is sized to the zone count and each loop pass fills exactly one slot, so
            // ventSystemsCounter is always the next free index.
            int numberOfVentSystems = NTA.ClimateZones.Count();
            BuildingInputData.Ventilatiesystemen = new VentilatiesystemenVentilatiesysteem[numberOfVentSystems];
            int ventSystemsCounter = 0;

            foreach (var climateZone in NTA.ClimateZones)
            {
                VentilatiesystemenVentilatiesysteem vs = new VentilatiesystemenVentilatiesysteem();
                // The id and the number stored in mZoneVentilationSystem share the same offset, so
                // a zone reference matches the system id; the first climate zone gets "40", the
                // second "41".
                vs.id = (ventSystemsCounter + 40).ToString();
                // These two values accumulate over all calculation zones of this climate zone; the
                // control type starts as manual and is only overwritten by a zone that qualifies.
                bool zomernachtvent = false;
                BedieningZomernachtventilatieEnumeration zomernachtventType = BedieningZomernachtventilatieEnumeration.Handbediend;
                foreach (var zone in climateZone.CalculationZones)
                {
                    // The first mapping for a zone id is kept, so a zone already present in the
                    // shared map is not reassigned to this system.
                    if (!mZoneVentilationSystem.ContainsKey(zone.ZoneId))
                    {
                        mZoneVentilationSystem[zone.ZoneId] = (uint)ventSystemsCounter + 40;
                    }

                    // A zone counts as having summer night ventilation only when none of its
                    // windows is NotPresent. A zone without windows gives an empty list and also
                    // counts, but then none of the branches below match and the control type is
                    // left unchanged.
                    List<SummerNightVentilationType> ventilations = zone.Windows.Select(w => w.SummerNightVentilation).ToList();
                    if (ventilations.Contains(SummerNightVentilationType.NotPresent) == false)
                    {
                        zomernachtvent = true;
                        // Within a zone, Manual wins over Automatic, which wins over
                        // AutomaticMaxIndoorTemperature. A later qualifying zone overwrites the
                        // choice of an earlier one: an all-Automatic zone followed by a zone
                        // mixing Manual and Automatic ends as Handbediend.
                        if (ventilations.Contains(SummerNightVentilationType.Manual))
                        {
                            zomernachtventType = BedieningZomernachtventilatieEnumeration.Handbediend;
                        }
                        else if (ventilations.Contains(SummerNightVentilationType.Automatic))
                        {
                            zomernachtventType = BedieningZomernachtventilatieEnumeration.Automatisch;
                        }
                        else if (ventilations.Contains(SummerNightVentilationType.AutomaticMaxIndoorTemperature))
                        {
                            zomernachtventType = BedieningZomernachtventilatieEnumeration.AutomatischTemp;
                        }
                    }
                }

                vs.Omschrijving = climateZone.VentilationInput.Description;
                vs.AangeslotenOppervlak = climateZone.A_g;
                vs.VentilatieHoofdtype = TranslateVentilationMainType(climateZone.VentilationInput.VentilationSystem);
                vs.VentilatieSubtype = TranslateVentilationSubType(climateZone.VentilationInput.VentilationSystem);
                
                // Flow control is only written when a fan power is given. Otherwise the Specified
                // flag stays false, so the element is left out of the serialized output.
                if (climateZone.VentilationInput.FanPower > 0)
                {
                    vs.TypeDebietregelingSpecified = true;
                    vs.TypeDebietregeling = TranslateFlowControl(climateZone.VentilationInput.FanControl);
                }
                else
                {
                    vs.TypeDebietregelingSpecified = false;
                }
                // A heat recovery unit counts as present purely because its efficiency is
                // positive; the other HRU input fields play no part in this test.
                vs.WTWaanwezig = climateZone.VentilationInput.EfficiencyHRU > 0;
                
                // The WTW element is always created and defaults to Geen, so a system without heat
                // recovery still carries an explicit WTW type.
                vs.WTW = new VentilatiesystemenVentilatiesysteemWTW();
                vs.WTW.TypeWTW = TypeWTWEnumeration.Geen;
                if (vs.WTWaanwezig == true)
                {
                    // The HRU type comes from the building model relations of the ventilation
                    // input id, not from the NTA input itself.
                    vs.WTW.TypeWTW = TranslateHruType(Model, climateZone.VentilationInput.Id);
                    vs.WTW.ConstantVolumeregelingSpecified = true;
                    vs.WTW.ConstantVolumeregeling = climateZone.VentilationInput.SystemConstantVolumeControl;
                    if (climateZone.VentilationInput.VentilationSystemBypass > 0)
                    {
                        vs.WTW.WTWBypassSpecified = true;
                        // The bypass share is rounded with Afronden1 and then multiplied by 100
                        // before export.
                        vs.WTW.WTWBypass = climateZone.VentilationInput.VentilationSystemBypass.Afronden1() * 100;
                    }
                    // Inside this branch the efficiency is already positive, so RendementWTW is
                    // written whenever a WTW is exported.
                    if (climateZone.VentilationInput.EfficiencyHRU > 0)
                    {
                        vs.WTW.RendementWTWSpecified = true;
                        vs.WTW.RendementWTW = climateZone.VentilationInput.EfficiencyHRU;
                    }
                    vs.WTW.InpandigeKanalenGeisoleerdSpecified = true;
                    // Supply ducts are reported as insulated whenever any insulation thickness
                    // above zero is entered.
                    vs.WTW.InpandigeKanalenGeisoleerd = climateZone.VentilationInput.SupplyDuctInsulationThickness > 0;
                }
                vs.LBKaanwezigSpecified = true;
                // An air handling unit is present for every location except NotPresent. The unit
                // element is only created when one exists, and it lies inside the thermal zone
                // only for WithinHeatedVolume.
                vs.LBKaanwezig = climateZone.VentilationInput.AHULocation != LocationAHUType.NotPresent;

                if (vs.LBKaanwezig == true)
                {
                    vs.Luchtbehandelingskast = new VentilatiesystemenVentilatiesysteemLuchtbehandelingskast();
                    vs.Luchtbehandelingskast.BinnenThermischeZone = climateZone.VentilationInput.AHULocation == LocationAHUType.WithinHeatedVolume;
                }
                vs.LuchtdichtheidsklasseSpecified = true;
                vs.Luchtdichtheidsklasse = TranslateAirThightnessClass(climateZone.VentilationInput.DuctAirTightnessClass);
                // Ducts outside the thermal zone are never reported; only the Specified flag is
                // set, here to false.
                vs.KanalenBuitenThermischeZoneSpecified = false;
                // The AC-fan flag is always the inverse of the DC-fan input, so the two outputs
                // cannot disagree.
                vs.WisselstroomVentilatorAanwezig = !climateZone.VentilationInput.DCFans;
                // Exactly one fan is exported per system, whatever the input describes.
                vs.Ventilatoren = new VentilatiesystemenVentilatiesysteemVentilator[1];
                vs.Ventilatoren[0] = new VentilatiesystemenVentilatiesysteemVentilator();
                vs.Ventilatoren[0].Omschrijving = "ventilator";
                vs.Ventilatoren[0].Gelijkstroom = climateZone.VentilationInput.DCFans;
                // The fan's choice element is picked in order of preference: measured axis power,
                // then nominal fan power, then the installation-year class when neither power is
                // positive.
                if (climateZone.VentilationInput.FanAxisPower > 0)
                {
                    vs.Ventilatoren[0].ItemElementName = ItemChoiceType.Pas;
                    vs.Ventilatoren[0].Item = climateZone.VentilationInput.FanAxisPower.Afronden1();
                }
                else if (climateZone.VentilationInput.FanPower > 0)
                {
                    vs.Ventilatoren[0].ItemElementName = ItemChoiceType.Pnom;
                    vs.Ventilatoren[0].Item = climateZone.VentilationInput.FanPower.Afronden1();
                }
                else
                {
                    vs.Ventilatoren[0].ItemElementName = ItemChoiceType.Installatiejaar;
                    vs.Ventilatoren[0].Item = TranslateVentilationInstallationYear(climateZone.VentilationInput.ProductionYear);
                }
                vs.Zomernachtventilatie = new VentilatiesystemenVentilatiesysteemZomernachtventilatie();
                vs.Zomernachtventilatie.ZomernachtventilatieAanwezig = zomernachtvent;
                if (zomernachtvent == true)
                {
                    vs.Zomernachtventilatie.BedieningZomernachtventilatieSpecified = true;
                    vs.Zomernachtventilatie.BedieningZomernachtventilatie = zomernachtventType;
                    // EnkelzijdigeZomernachtventilatie gets a value, but its Specified flag is
                    // false. Under the XmlSerializer Specified convention that value is therefore
                    // not written.
                    vs.Zomernachtventilatie.EnkelzijdigeZomernachtventilatieSpecified = false;
                    vs.Zomernachtventilatie.EnkelzijdigeZomernachtventilatie = true;
                }

                // The system is stored at the index matching its id offset, so slot 0 holds id
                // "40".
                BuildingInputData.Ventilatiesystemen[ventSystemsCounter] = vs;
                ventSystemsCounter++;
            }
        }

        /// <summary>
        /// Maps a production year to its class by checking the thresholds from newest to oldest.
        /// For example, 2007 gives Item2007_, 2006 gives Item1999_2006, 1986 gives Item1986_1990,
        /// and 1980 or any lower value, including 0, gives _1980.
        /// </summary>
        private static VentilatorInstallatiejaarEnumeration TranslateVentilationInstallationYear(int productionYear)
        {
            VentilatorInstallatiejaarEnumeration years = VentilatorInstallatiejaarEnumeration._1980;
            if (productionYear > 2006) { years = VentilatorInstallatiejaarEnumeration.Item2007_; }
            else if (productionYear > 1998) { years = VentilatorInstallatiejaarEnumeration.Item1999_2006; }
            else if (productionYear > 1990) { years = VentilatorInstallatiejaarEnumeration.Item1991_1998; }
            else if (productionYear > 1985) { years = VentilatorInstallatiejaarEnumeration.Item1986_1990; }
            else if (productionYear > 1980) { years = VentilatorInstallatiejaarEnumeration.Item1981_1985; }
            return years;
        }

        /// <summary>
        /// Classes 1 to 4 map to A to D and the unknown class to Geen. Any other enum value keeps
        /// the Item default.
        /// </summary>
        private static LuchtdichtheidsklasseEnumeration TranslateAirThightnessClass(AirTightnessClass ductAirTightnessClass)
        {
            LuchtdichtheidsklasseEnumeration airClass = LuchtdichtheidsklasseEnumeration.Item;
            switch (ductAirTightnessClass)
            {
                case AirTightnessClass.Class1: airClass = LuchtdichtheidsklasseEnumeration.A; break;
                case AirTightnessClass.Class2: airClass = LuchtdichtheidsklasseEnumeration.B; break;
                case AirTightnessClass.Class3: airClass = LuchtdichtheidsklasseEnumeration.C; break;
                case AirTightnessClass.Class4: airClass = LuchtdichtheidsklasseEnumeration.D; break;
                case AirTightnessClass.ClassUnknown: airClass = LuchtdichtheidsklasseEnumeration.Geen; break;
            }
            return airClass;
        }

        /// <summary>
        /// Get ventilationtype for HRU of this system
        /// For a system giving energy consumption for heating/cooling. So only checks if system
        /// has connection to a HRU
        /// If there is no HRU 'Geen' is returned. A central HRU is preferred; a decentral HRU
        /// is only used when there is no central HRU
        /// </summary>
        /// <param name="model"></param>
        /// <param name="systemId"></param>
        /// <returns></returns>
        private static TypeWTWEnumeration TranslateHruType(DhGebouwModel.DhGebouwModel model, string systemId)
        {
            TypeWTWEnumeration hruType = TypeWTWEnumeration.Geen;
            // The Guid constructor throws when systemId is null or not a valid Guid string, so the
            // ventilation input id must hold a parseable Guid.
            var sysuid = new Guid(systemId);
            if (sysuid != Guid.Empty)
            {
                //read recu system for central systems or decentral systems
                var hruRecuId = SystemAnalysis.GetRelationId(model, sysuid, RelationIds.HruCentral);
                if (hruRecuId == Guid.Empty)
                    hruRecuId = SystemAnalysis.GetRelationId(model, sysuid, RelationIds.HruDecentral);
                if (hruRecuId != Guid.Empty)
                {
                    // From the relation object, the Hru relation leads to the actual unit. The
                    // unit's principle name and material name are then read from the instance
                    // model.
                    var hruId = SystemAnalysis.GetRelationId(model, hruRecuId, RelationIds.Hru);
                    var princName = ((DhInstantiesModel)model).GeefInstantieDeelObjectNaam(hruId, DhDbKlasseEnum.PrincipeKlasse);
                    var materName = ((DhInstantiesModel)model).GeefInstantieDeelObjectNaam(hruId, DhDbKlasseEnum.MateriaalKlasse);
                    // Names are compared exactly and case-sensitively, and any unmatched name
                    // leaves Geen. Two different principles map to RoterendIntermitterend and two
                    // map to PlatenOfBuizen.
                    if (princName == "buizen")
                        hruType = TypeWTWEnumeration.PlatenOfBuizen;
                    else if (princName == "enthalpie")
                        hruType = TypeWTWEnumeration.Enthalpie;
                    else if (princName == "intermitterend")
                        hruType = TypeWTWEnumeration.RoterendIntermitterend;
                    else if (princName == "koude laden met lbk")
                        hruType = TypeWTWEnumeration.KoudeLaden;
                    else if (princName == "kruisstroom")
                        hruType = TypeWTWEnumeration.Kruisstroom;
                    else if (princName == "langzaam roterend")
                        hruType = TypeWTWEnumeration.RoterendIntermitterend;
                    else if (princName == "platen")
                        hruType = TypeWTWEnumeration.PlatenOfBuizen;
                    else if (princName == "tegenstroom")
                    {
                        // For counterflow units the material decides the type. Counterflow with a
                        // material other than aluminium or kunststof stays Geen.
                        if (materName == "aluminium")
                            hruType = TypeWTWEnumeration.AluminiumTegenstroom;
                        else if (materName == "kunststof")
                            hruType = TypeWTWEnumeration.KunststofTegenstroom;
                    }
                    else if (princName == "twee-elementen")
                        hruType = TypeWTWEnumeration.TweeElementen;
                    else if (princName == "warmtebuisapparaat")
                        hruType = TypeWTWEnumeration.WarmeBuis;
                }
            }
            return hruType;
        }

        /// <summary>
        /// Translate NTA controlType to export controlType
        /// </summary>
        /// <param name="fanControl"></param>
        /// <returns></returns>
        private static TypeDebietregelingEnumeration TranslateFlowControl(FanControlType fanControl)
        {
            // Any fan control value not listed below is exported as Geen.
            TypeDebietregelingEnumeration controlType = TypeDebietregelingEnumeration.Geen;
            switch (fanControl)
            {
                case FanControlType.Throttling: controlType = TypeDebietregelingEnumeration.Smoorregeling; break;
                case FanControlType.Cockcontrol: controlType = TypeDebietregelingEnumeration.Inlaatklep; break;
                case FanControlType.Revolutiodcontrol: controlType = TypeDebietregelingEnumeration.Toerenregeling; break;
                case FanControlType.Other: controlType = TypeDebietregelingEnumeration.Overig; break;
            }
            return controlType;
        }

        /// <summary>
        /// Translate NTA 'subtype' of systeemID to export sublevel VentilatieSubtypeEnumeration structure
        /// </summary>
        /// <param name="ventilationSystem"></param>
        /// <returns></returns>
        private static VentilatieSubtypeEnumeration TranslateVentilationSubType(string ventilationSystem)
        {
            // The match is exact and case-sensitive on the full code, including the dot. An
            // unknown code such as "c.2a" or "F.1" falls back to A1.
            VentilatieSubtypeEnumeration subType = VentilatieSubtypeEnumeration.A1;
            switch (ventilationSystem)
            {
                case "A.1": subType = VentilatieSubtypeEnumeration.A1; break;
                case "A.2a": subType = VentilatieSubtypeEnumeration.A2a; break;
                case "A.2b": subType = VentilatieSubtypeEnumeration.A2b; break;
                case "A.2c": subType = VentilatieSubtypeEnumeration.A2c; break;
                case "B.1": subType = VentilatieSubtypeEnumeration.B1; break;
                case "B.2": subType = VentilatieSubtypeEnumeration.B2; break;
                case "B.3": subType = VentilatieSubtypeEnumeration.B3; break;
                case "C.1": subType = VentilatieSubtypeEnumeration.C1; break;
                case "C.2a": subType = VentilatieSubtypeEnumeration.C2a; break;
                case "C.2b": subType = VentilatieSubtypeEnumeration.C2b; break;
                case "C.2c": subType = VentilatieSubtypeEnumeration.C2c; break;
                case "C.3a": subType = VentilatieSubtypeEnumeration.C3a; break;
                case "C.3b": subType = VentilatieSubtypeEnumeration.C3b; break;
                case "C.3c": subType = VentilatieSubtypeEnumeration.C3c; break;
                case "C.4a": subType = VentilatieSubtypeEnumeration.C4a; break;
                case "C.4b": subType = VentilatieSubtypeEnumeration.C4b; break;
                case "C.4c": subType = VentilatieSubtypeEnumeration.C4c; break;
                case "C.5a": subType = VentilatieSubtypeEnumeration.C5a; break;
                case "C.5b": subType = VentilatieSubtypeEnumeration.C5b; break;
                case "D.1": subType = VentilatieSubtypeEnumeration.D1; break;
                case "D.2": subType = VentilatieSubtypeEnumeration.D2; break;
                case "D.3": subType = VentilatieSubtypeEnumeration.D3; break;
                case "D.4a": subType = VentilatieSubtypeEnumeration.D4a; break;
                case "D.4b": subType = VentilatieSubtypeEnumeration.D4b; break;
                case "D.5a": subType = VentilatieSubtypeEnumeration.D5a; break;
                case "D.5a1": subType = VentilatieSubtypeEnumeration.D5a1; break;
                case "D.5a2": subType = VentilatieSubtypeEnumeration.D5a2; break;
                case "D.5b": subType = VentilatieSubtypeEnumeration.D5b; break;
                case "D.5c": subType = VentilatieSubtypeEnumeration.D5c; break;
                case "E.1": subType = VentilatieSubtypeEnumeration.E1; break;
            }
            return subType;
        }

        /// <summary>
        /// Translate NTA 'subtype' of systeemID to export sublevel VentilatieHoofdtypeEnumeration structure
        /// </summary>
        /// <param name="ventilationSystem"></param>
        /// <returns></returns>
        private static VentilatieHoofdtypeEnumeration TranslateVentilationMainType(string ventilationSystem)
        {
            VentilatieHoofdtypeEnumeration mainType = VentilatieHoofdtypeEnumeration.A;
            // Only the first character decides the main type, lowercased, so "C.2a" gives C. An
            // empty string makes First throw, and any unlisted letter keeps A.
            switch (ventilationSystem.ToLower().First())
            {
                case 'a': mainType = VentilatieHoofdtypeEnumeration.A; break;
                case 'b': mainType = VentilatieHoofdtypeEnumeration.B; break;
                case 'c': mainType = VentilatieHoofdtypeEnumeration.C; break;
                case 'd': mainType = VentilatieHoofdtypeEnumeration.D; break;
                case 'e': mainType = VentilatieHoofdtypeEnumeration.E; break;
            }
            return mainType;
        }


        /// <summary>
        /// Add EnergyCarriers to Input
        /// </summary>
        /// <param name="BuildingInputData"></param>
        /// <param name="NTA"></param>
        internal static void FillEnergyCarriers(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {
            double el_primair = 0;
            double el_renewable = 0;

            // The electricity factors come from heating generators only, and the last electric
            // generator found wins. If no heating generator is electric, both factors stay 0, so
            // electricity used only by cooling or hot-water generators is exported with factors of
            // 0.
            foreach (var hg in NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators))
            {
                if (hg.EnergyCarrier == EnergyCarrierEnum.ElectricalEnergy)
                {
                    el_primair = hg.f_P_del_dhA;
                    el_renewable = hg.f_Pren_dhA;
                }
            }

            // Carriers from heating, cooling and hot-water generation are gathered into one list
            // with duplicates. Hot-water systems contribute their Fuel value rather than an
            // EnergyCarrier property.
            var energyCarriers = NTA.ClimateZones.SelectMany(c => c.HeatingInput.Generators).Select(g => g.EnergyCarrier).ToList();
            energyCarriers.AddRange(NTA.ClimateZones.SelectMany(c => c.CoolingInput.Generators).Select(g => g.EnergyCarrier).ToList());
            energyCarriers.AddRange(NTA.ClimateZones.SelectMany(c => c.HotWaterInput).SelectMany(h => h.GenerationSystems).Select(g => g.Fuel).ToList());

            // Both Distinct calls run over the same unchanged list, so the array length equals the
            // number of iterations and every slot is filled.
            BuildingInputData.Energiedragers = new Regelgeving.Export.XmlNTA8800.EnergiedragersEnergiedrager[energyCarriers.Distinct().Count()];
            int count = 0;
            foreach (var ec in energyCarriers.Distinct())
            {
                EnergiedragersEnergiedrager ed = new EnergiedragersEnergiedrager();
                ed.Naam = TranslateEnergycarrier(ec);
                // Electricity uses the building-specific factors collected above; every other
                // carrier takes its factors from the Table5_2 and Table5_4 lookups.
                ed.Energiefactor = ec == EnergyCarrierEnum.ElectricalEnergy ? el_primair : Table5_2.f_P_del(ec);
                ed.HernieuwbareEnergiefactor = ec == EnergyCarrierEnum.ElectricalEnergy ? el_renewable : Table5_4.f_Pren(ec);
                BuildingInputData.Energiedragers[count] = ed;
                count++;
            }
        }
    }

}
