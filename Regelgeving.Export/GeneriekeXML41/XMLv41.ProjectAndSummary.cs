/*
 * Copies project data and a thermal and installation summary from the building model and the NTA
 * 8800 calculation building into the XML export objects of the partial XMLv41 class.
 * FillProjectinformation takes the first building in the model, derives a date pair from
 * registration activities and fills the description and address. FillSummary gathers the envelope
 * parts of every calculation zone that border one of six listed boundary types. It averages their
 * thermal values through XmlExportNTA8800 helpers and picks the main heating, hot water, cooling
 * and ventilation types by floor area. Optional values are paired with ...Specified flags, which
 * XmlSerializer uses to decide whether the value is written.
 */
using LorsaLin;
using GalreLin;
using DhGebouwModel;
using DorviNo;
using Regelgeving.Common;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System;
using Regelgeving.CommonData;


using Regelgeving.Export.GeneriekeXML41;

namespace Regelgeving.Export.GeneriekeXML41
{
    internal static partial class XMLv41
    {

        /// <summary>
        /// Fills the project element only when the model holds at least one building; otherwise
        /// HousingProjectinformation is left untouched. Only the first GUID in the building list is
        /// used, even when the model contains more buildings.
        /// </summary>
        internal static void FillProjectinformation(Projectgegevens HousingProjectinformation, NTA8800Building NTABuilding, DhGebouwModel.DhGebouwModel Model)
        {
            // Zit de dat in de gebouwenlijst
            DhBasisGuidLijst gebouwenlijst = Model.GeefAlleGebouwen();
            if (gebouwenlijst.Count > 0)
            {
                Guid Gebouw = gebouwenlijst[0];
                // Nieuwbouw is simply the negation of the ExistingBuilding flag of the calculation
                // building.
                HousingProjectinformation.Nieuwbouw = !NTABuilding.ExistingBuilding;
                //Haal de begin en einddatum op
                string begin = string.Empty;
                // Both dates stay empty strings when no activity passes the IsAktiviteitAfmelden
                // check, so Datum and Wijzigingsdatum are then written as empty text.
                string eind = string.Empty;

                // Every qualifying activity overwrites begin and eind, so the last qualifying
                // activity in enumeration order decides the dates.
                foreach (Guid Aktiviteit in Model.GeefInstantieSubInstanties(Gebouw, DhDbKlasseEnum.Aktiviteit, StructureItem.BuildingActivity))
                {
                    if (RegelgevingDataExtractor.IsAktiviteitAfmelden(Model, Aktiviteit))
                    {
                        //Get the date
                        DateTime BegDat = Model.GeefInstantieEigenschapWaarde<DateTime>(Aktiviteit, Property.ActivityDateRegistration);
                        // The change date is the moment of export, not a model value; both dates
                        // are formatted as four-digit year, month and day separated by dashes.
                        DateTime EndDat = System.DateTime.Now;
                        begin = BegDat.ToString("yyyy-MM-dd");
                        eind = EndDat.ToString("yyyy-MM-dd");
                    }
                }
                HousingProjectinformation.Datum = begin;
                HousingProjectinformation.Wijzigingsdatum = eind;

                //Haal de omschrijving op
                string Omschrijving = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingName);
                string Plaatsnaam = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingPlace);
                string Straatnaam = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingStreetName);
                string Postcode = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingZipCode);
                string Huisnr = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingNumber);
                string toevHuisnr = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingNumberExtension);
                string toevLetHuisnr = Model.GeefInstantieEigenschapWaarde<string>(Gebouw, Property.BuildingNumberLetter);

                //Enter collected info into xml
                HousingProjectinformation.Omschrijving = "";
                // The building name only acts as a gate here: the text written is
                // NTABuilding.Description, and the field stays "" when the name is null, empty or
                // whitespace.
                if (!String.IsNullOrWhiteSpace(Omschrijving))
                {
                    HousingProjectinformation.Omschrijving = NTABuilding.Description;
                }
                // An address is created only when both postal code and house number are non-blank;
                // street and place name are copied as they are, even when empty.
                if (!String.IsNullOrWhiteSpace(Postcode) && !String.IsNullOrWhiteSpace(Huisnr))
                {
                    HousingProjectinformation.Adres = new ProjectgegevensAdres();
                    HousingProjectinformation.Adres.Straatnaam = Straatnaam;
                    // Number, letter and extension are joined without separators, e.g. "12", "A"
                    // and "2" become "12A2"; a null part adds nothing in C# string concatenation.
                    HousingProjectinformation.Adres.Huisnr = Huisnr + toevLetHuisnr + toevHuisnr;
                    HousingProjectinformation.Adres.Postcode = Postcode;
                    HousingProjectinformation.Adres.Plaatsnaam = Plaatsnaam;
                }
            }
        }

        //********************************************
        internal static void FillSummary(Gebouw xmlBuilding, NTA8800Building calculationBuilding)
        {
            // An existing Invoer is reused so data already set on it is kept, while Samenvatting
            // below is replaced by a new object on every call.
            if (xmlBuilding.Invoer == null) xmlBuilding.Invoer = new GebouwInvoer();

            // "Buitenscherm": verliesvlakken die aan de buitenkant grenzen
            List<BegrenzingTypeEnum> adjacentTypes = new List<BegrenzingTypeEnum>() { BegrenzingTypeEnum.buitenlucht,
                                                                                    BegrenzingTypeEnum.buitenluchts,
                                                                                    BegrenzingTypeEnum.grondgelegen,
                                                                                    BegrenzingTypeEnum.grondgelegens,
                                                                                    BegrenzingTypeEnum.geenbuur,
                                                                                    BegrenzingTypeEnum.geenburen };

            // Each of these six queries flattens all calculation zones of all climate zones and
            // keeps only parts whose AdjacentTo is in adjacentTypes; parts with other boundary
            // types take no part in any average or percentage below.
            List<EnvelopePart> gevels = (from c in calculationBuilding.ClimateZones
                                           from z in c.CalculationZones
                                           from f in z.Facades
                                           where adjacentTypes.Contains(f.AdjacentTo)
                                           select f).ToList();

            //Alle modellen gelden ook voor aangebouwde gebouwen
            List<NTA8800Floor> vloeren = (from c in calculationBuilding.ClimateZones
                                          from z in c.CalculationZones
                                          from f in z.Floors
                                          where adjacentTypes.Contains(f.AdjacentTo)
                                          select f).ToList();

            List<EnvelopePart> daken = (from c in calculationBuilding.ClimateZones
                                          from z in c.CalculationZones
                                          from f in z.Roofs
                                          where adjacentTypes.Contains(f.AdjacentTo)
                                          select f).ToList();

            List<NTA8800Window> ramen = (from c in calculationBuilding.ClimateZones
                                          from z in c.CalculationZones
                                          from f in z.Windows
                                          where adjacentTypes.Contains(f.AdjacentTo)
                                          select f).ToList();

            List<EnvelopePart> deuren = (from c in calculationBuilding.ClimateZones
                                 from z in c.CalculationZones
                                 from f in z.Doors
                                 where adjacentTypes.Contains(f.AdjacentTo)
                                 select f).ToList();

            List<EnvelopePart> panelen = (from c in calculationBuilding.ClimateZones
                                 from z in c.CalculationZones
                                 from f in z.Panels
                                 where adjacentTypes.Contains(f.AdjacentTo)
                                 select f).ToList();

            //Take the average of Rc-values of the wall, floor and roof
           
            

            //****************** Samenvatting**********************************************************************************

            xmlBuilding.Invoer.Samenvatting = new Samenvatting();
            // Wall Rc is always assigned, even for an empty wall list, whereas floors, roofs,
            // windows and panels are guarded by a count check and a Specified flag.
            xmlBuilding.Invoer.Samenvatting.RcGevels = XmlExportNTA8800.CalculateAverageRc(gevels);

            // With no qualifying floors the flag is set to false, so RcVloeren is not serialized
            // and the averaging helper is never called with an empty list.
            if (vloeren.Count>0)
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcVloeren = XmlExportNTA8800.CalculateAverageRc(vloeren);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = false;
            }

            if (daken.Count>0)
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcDaken = XmlExportNTA8800.CalculateAverageRc(daken);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = false;
            }
            
            
            // Window U and g values are emitted together or not at all, both computed from the
            // same filtered window list.
            if (ramen.Count>0)
            {
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.URamen = XmlExportNTA8800.CalculateAverageU(ramen);
                xmlBuilding.Invoer.Samenvatting.GRamen = XmlExportNTA8800.CalculateAverageG(ramen);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = false;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = false;
            }

            // Door U is assigned without a count check, so the helper also receives an empty list
            // when no door borders the listed boundary types.
            xmlBuilding.Invoer.Samenvatting.UDeuren = XmlExportNTA8800.CalculateAverageU(deuren);
            if (panelen.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.UPanelen = XmlExportNTA8800.CalculateAverageU(panelen);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = false;
            }
            // The window percentage uses the filtered walls as its reference, so it depends on the
            // same adjacentTypes filter as the Rc averages.
            xmlBuilding.Invoer.Samenvatting.PercentageRaam = XmlExportNTA8800.CalculateWindowPercentage(ramen, gevels);
            xmlBuilding.Invoer.Samenvatting.PercentageZonwering = XmlExportNTA8800.CalculateShadingPercentage(ramen);

            // vergrootfactor: de verhouding tussen het verliesoppervlak (oppervlak van schil) en het
            // (gecorrigeerd) gebruiksoppervlak
            if (calculationBuilding.Results.A_g_tot > 0)
            {
                // The guard above avoids division by zero; for example, summed A_ls of 300 over
                // A_g_tot of 120 gives 2.5 before Afronden2, and a total of zero or less yields 0.
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte =
                    ((calculationBuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls))) / (calculationBuilding.Results.A_g_tot)).Afronden2();
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte = 0;
            }
            xmlBuilding.Invoer.Samenvatting.Luchtdoorlatendheid = XmlExportNTA8800.CalculateAverageQv10(calculationBuilding);

            // Verwarming
            //  Pak het hoofdtype van het systeem: dit is gebaseerd op het systeem met de grootste verwarmde oppervlakte

            ClimateZone BiggestClimate = (from c in calculationBuilding.ClimateZones
                                          where c.A_g == calculationBuilding.ClimateZones.Max(z => z.A_g)
                                          select c).First();

            // BiggestClimate is the first climate zone whose A_g equals the maximum, so ties go to
            // the earlier zone, and First() throws when there are no climate zones. Only that
            // zone's first heating generator decides the heater type.
            HeatingGenerator HoofdGeneratorVerwarming = BiggestClimate.HeatingInput.Generators[0];

            xmlBuilding.Invoer.Samenvatting.OpwekkertypeVerwarming = TranslatePrimairyHeater(
                HoofdGeneratorVerwarming.GeneratorType,
                HoofdGeneratorVerwarming.BoilerType,
                HoofdGeneratorVerwarming.HeaterType,
                HoofdGeneratorVerwarming.EnergyCarrier);

            // The distribution medium comes only from the OnePipeSystem setting of the largest
            // climate zone.
            xmlBuilding.Invoer.Samenvatting.DistributiemediumVerwarming = DetermineHeatingDistributionMedium(BiggestClimate.HeatingInput.OnePipeSystem);

            // Within the largest climate zone, the hot water input with the largest A_g_si_W wins,
            // with the first one taken on ties, and only its first generation system is
            // translated.
            HotWaterGeneration HoofdTapHeatGenerator = (from h in BiggestClimate.HotWaterInput
                                                    where h.A_g_si_W == BiggestClimate.HotWaterInput.Max(i => i.A_g_si_W)
                                                    select h).First().GenerationSystems[0];
                          
            xmlBuilding.Invoer.Samenvatting.OpwekkertypeTapwater = TranslateHotWaterDevice(HoofdTapHeatGenerator);

            
            // True when any climate zone has a hot water input with at least one shower heat
            // recovery unit.
            xmlBuilding.Invoer.Samenvatting.DoucheWTWAanwezig = (from c in calculationBuilding.ClimateZones
                                                          where c.HotWaterInput.Any(h => h.ShowerHeatRecoveryUnits.Count > 0)
                                                                  select c).Any();
                                                                  
            //Koeling -> eerste niet-lege systeem pakken
            List<CoolingSystem> CSystem = (from c in calculationBuilding.ClimateZones.OrderByDescending(x =>x.A_g)
                                               select c.CoolingInput).Where(i => i.CoolingSystemPresent).ToList();

            // CSystem holds the cooling inputs of zones with CoolingSystemPresent, ordered by
            // descending A_g; OrderByDescending is stable, so the first entry is the cooling of
            // the largest cooled zone, the earlier zone on ties.
            if (CSystem.Count > 0)
            {
                CoolingSystem eersteSysteem = (CoolingSystem)CSystem[0];
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = true;
                // Only the first generator and the emission type of that single system describe
                // cooling for the whole building.
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TranslateCoolingGeneratorType(eersteSysteem.Generators[0].GeneratorType);
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = DetermineCoolingDistributionMedium(eersteSysteem.Emission.EmissionType);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = false;
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TypeKoeltoestelEnumeration.Onbekend;
                // Without any cooling system, the generator type is Onbekend and the medium is
                // still set to a fixed enumeration value.
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
            }

            // Ventilation main type: A_g is summed per leading letter of VentilationSystem, A is
            // the default, and each later letter replaces the winner only when its sum is strictly
            // larger. E.g. A 100, C 150, D 150 gives C, because D only ties. If all sums are zero,
            // A remains.
            double AgVentHyb = (from c in calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("A")).ToList() select c.A_g).Sum();
            xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.A;
            double AgVentNatureel = (from c in calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("B")).ToList() select c.A_g).Sum();
            if (AgVentNatureel > AgVentHyb)
            {
                AgVentHyb = AgVentNatureel;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.B;
            }
            double AgVentMechExtr = (from c in calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("C")).ToList() select c.A_g).Sum();
            if (AgVentMechExtr > AgVentHyb)
            {
                AgVentHyb = AgVentMechExtr;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.C;
            }
            double AgVentMechExtrTr = (from c in calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("D")).ToList() select c.A_g).Sum();
            if (AgVentMechExtrTr > AgVentHyb)
            {
                AgVentHyb = AgVentMechExtrTr;
                // Systems starting with "D" are mapped to the enumeration value Dc.
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.Dc;
            }
            double AgVentMechBalans = (from c in calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("E")).ToList() select c.A_g).Sum();
            if (AgVentMechBalans > AgVentHyb)
            {
                AgVentHyb = AgVentMechBalans;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.E;
            }
            
            // The heat recovery type is never emitted, as its Specified flag is always false.
            xmlBuilding.Invoer.Samenvatting.TypeWTWSpecified = false;

            // True as soon as any single climate zone reports DCFans as false.
            xmlBuilding.Invoer.Samenvatting.WisselstroomVentilator = (from c in calculationBuilding.ClimateZones
                                                          where c.VentilationInput.DCFans == false
                                                          select c).Any();
            // Lighting power is always written as 0, independent of the calculation building.
            xmlBuilding.Invoer.Samenvatting.GemiddeldvermogenVerlichting = 0;
            // Total PV area is the sum of Surface over all modules in all climate zones.
            xmlBuilding.Invoer.Samenvatting.OppervlaktePV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.Surface));

            // True when any climate zone has a hot water input with at least one solar water
            // heater.
            xmlBuilding.Invoer.Samenvatting.ZonneboilerAanwezig = (from c in calculationBuilding.ClimateZones
                                          where c.HotWaterInput.Any(h => h.SolarWaterHeaters.Count > 0)
                                          select c).Any();
            // Peak power is the sum of WattPeakPerM2 times Surface per module, e.g. 10 m² at 200
            // and 5 m² at 180 give 2000 + 900 = 2900.
            xmlBuilding.Invoer.Samenvatting.WattpiekvermogenPV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.WattPeakPerM2 * p.Surface));
        }  // FillSummary
    }  // end of class XMLv41
}   // end of namespace Regelgeving.Export.GeneriekeXML41
