/*
 * Translates the building model's heating description into the export's main-heater category, and
 * fills the project information block from the model's first building. TranslatePrimairyHeater is
 * a pure mapping over four enum inputs and touches no state. FillProjectinformation reads the
 * first building's activities and address properties from the model and writes dates, the
 * new-build flag, the description and the address into the Projectgegevens object it is given. The
 * two methods do not call each other in this code.
 */
using DhGebouwModel;
using Regelgeving.NTA8800Data;
using System;
using GalreLin;
using Regelgeving.CommonData;

namespace Regelgeving.Export.GeneriekeXML42
{
    static partial class XMLv42
    {
        /// <summary>
        /// The inputs are checked in a fixed priority. A PVT or WPVT carrier wins over everything
        /// else. Next comes the heater type, but only with a wood-pellet or wood-chip carrier. Last
        /// comes the generator type, with the boiler type used under it. For example,
        /// ElectricHeatpump with NaturalGasOrLPG gives GasWarmtepomp, while ElectricHeatpump with a
        /// PVT carrier gives ExterneWarmte.
        /// </summary>
        static HoofdtypeVerwarmingstoestelEnumeration TranslatePrimairyHeater(HeatingGeneratorTypeEnum generatorType, HeatingBoilerTypeEnum boilerType, HeaterTypeEnum heaterType, EnergyCarrierEnum carrier)
        {
            // Starting at Onbekend means any combination no branch matches is exported as unknown.
            HoofdtypeVerwarmingstoestelEnumeration result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
            if (carrier == EnergyCarrierEnum.PVT || carrier == EnergyCarrierEnum.WPVT)
            {
                result = HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte;
            }
            else
            {
                // Kachel
                if (heaterType != HeaterTypeEnum.None && (carrier == EnergyCarrierEnum.Houtkorrels || carrier == EnergyCarrierEnum.Woodchips))
                {
                    // A heater type set with any other carrier skips this switch and falls through
                    // to the generator-type mapping. The guard excludes None, so the None case
                    // here cannot be reached.
                    switch (heaterType)
                    {
                        case HeaterTypeEnum.FreestandingWoodstove:
                            result = HoofdtypeVerwarmingstoestelEnumeration.VrijstaandeHoutkachel;
                            break;
                        case HeaterTypeEnum.WoodstoveInsertModel:
                            result = HoofdtypeVerwarmingstoestelEnumeration.InbouwInzetkachel;
                            break;
                        case HeaterTypeEnum.AccumulatingHeater:
                            result = HoofdtypeVerwarmingstoestelEnumeration.AccumulerendToestel;
                            break;
                        case HeaterTypeEnum.Pellet:
                            result = HoofdtypeVerwarmingstoestelEnumeration.Pelletkachel;
                            break;
                        case HeaterTypeEnum.HandFiredBoiler:
                            result = HoofdtypeVerwarmingstoestelEnumeration.HandgestookteKetel;
                            break;
                        case HeaterTypeEnum.AutomaticBoiler:
                            result = HoofdtypeVerwarmingstoestelEnumeration.AutomatischGestookteKetel;
                            break;
                        case HeaterTypeEnum.None:
                            result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                            break;
                        // An unlisted heater type leaves result at its initial Onbekend.
                        default:
                            break;
                    }
                }
                else
                {
                    // Boiler
                    switch (generatorType)
                    {
                        case HeatingGeneratorTypeEnum.ElectricitySystem:
                            result = HoofdtypeVerwarmingstoestelEnumeration.LokaalCentraalElektrisch;
                            break;
                        case HeatingGeneratorTypeEnum.LocalHeaterWithFlue:
                            result = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasMetAfvoer;
                            break;
                        case HeatingGeneratorTypeEnum.LocalHeaterWithoutFlue:
                            result = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasZonderAfvoer;
                            break;
                        case HeatingGeneratorTypeEnum.BoilerRoomHeating:
                            // Boiler type only matters for the two boiler generators. Room heating
                            // maps to the "Lucht" variants, while water heating maps to the plain
                            // variants of the same efficiency class.
                            switch (boilerType)
                            {
                                case HeatingBoilerTypeEnum.Conventional:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.ConventioneelLucht;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingOnDemand:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.VRLucht;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingCottage:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR100Lucht;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingFlueGas:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR104Lucht;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingFullCondensing:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR107Lucht;
                                    break;
                                default:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                                    break;
                            }
                            break;
                        case HeatingGeneratorTypeEnum.BoilerWaterHeating:
                            switch (boilerType)
                            {
                                case HeatingBoilerTypeEnum.Conventional:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.Conventioneel;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingOnDemand:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.VR;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingCottage:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR100;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingFlueGas:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR104;
                                    break;
                                case HeatingBoilerTypeEnum.CondensingFullCondensing:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.HR107;
                                    break;
                                default:
                                    result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                                    break;
                            }
                            break;
                        case HeatingGeneratorTypeEnum.CombinedHeatAndPowerSystem:
                            result = HoofdtypeVerwarmingstoestelEnumeration.WKK;
                            break;
                        case HeatingGeneratorTypeEnum.ElectricHeatpump:
                            // The same generator value is split by carrier: a gas or LPG carrier
                            // gives the gas heat pump, and every other carrier gives the electric
                            // one.
                            if (carrier == EnergyCarrierEnum.NaturalGasOrLPG)
                            {
                                result = HoofdtypeVerwarmingstoestelEnumeration.GasWarmtepomp;
                            }
                            else
                            {

                                result = HoofdtypeVerwarmingstoestelEnumeration.ElektrischeWarmtepomp;
                            }
                            break;
                        case HeatingGeneratorTypeEnum.AbsorptionHeatpump:
                            result = HoofdtypeVerwarmingstoestelEnumeration.Absorptiewarmtepomp;
                            break;
                        case HeatingGeneratorTypeEnum.None:
                            result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                            break;
                        // Any generator value not listed above is exported as Onbekend.
                        default:
                            result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes into the passed Projectgegevens in place. If the model holds no buildings,
        /// nothing is written at all, and the object keeps whatever values it already had.
        /// </summary>
        internal static void FillProjectinformation(
          Projectgegevens HousingProjectinformation,
          NTA8800Building NTABuilding,
          DhGebouwModel.DhGebouwModel Model)
        {

            LorsaLin.DhBasisGuidLijst buildings = Model.GeefAlleGebouwen();

            if (buildings.Count > 0)
            {
                // Only the first building in the list is used; any further buildings are ignored.
                Guid MainBuildingInstanceID = buildings[0];

                // The new-build flag is the inverse of the NTA building's ExistingBuilding flag.
                HousingProjectinformation.Nieuwbouw = !NTABuilding.ExistingBuilding;
                string Datum = string.Empty;
                string Wijzigingsdatum = string.Empty;
                // Every activity that passes IsAktiviteitAfmelden overwrites both dates, so the
                // last matching activity in enumeration order wins. If none match, both dates stay
                // empty strings.
                foreach (var activityInstance in Model.GeefInstantieSubInstanties(
                  MainBuildingInstanceID, DorviNo.DhDbKlasseEnum.DBGebouwActiviteit, StructureItem.BuildingActivity))
                {

                    if (RegelgevingDataExtractor.IsAktiviteitAfmelden(Model, activityInstance))
                    {
                        // If the registration date is absent, the default DateTime is used, which
                        // formats as "0001-01-01".
                        var datumOpname = Model.GeefInstantieEigenschapWaarde<DateTime>(activityInstance, Property.ActivityDateRegistration, default(DateTime), true, true);
                        // The modification date is the moment of export, not a value stored in the
                        // model.
                        var wijzigingsdatum = DateTime.Now;
                        Datum = datumOpname.ToString("yyyy-MM-dd");
                        Wijzigingsdatum = wijzigingsdatum.ToString("yyyy-MM-dd");
                    }
                }
                HousingProjectinformation.Datum = Datum;
                HousingProjectinformation.Wijzigingsdatum = Wijzigingsdatum;
                // Each address part falls back to null when the property is missing. The null is
                // handled by the blank checks and the concatenation further down.
                string straatNaam = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingName, (string)null, true, true);
                string woonPlaats = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingPlace, (string)null, true, true);
                string streetname = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingStreetName, (string)null, true, true);
                string zipCode = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingZipCode, (string)null, true, true);
                string houseNumber = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingNumber, (string)null, true, true);
                string numberExtended = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingNumberExtension, (string)null, true, true);
                string numberLetter = Model.GeefInstantieEigenschapWaarde(MainBuildingInstanceID, Property.BuildingNumberLetter, (string)null, true, true);

                // Omschrijving is cleared first, so it ends up empty unless a building name is
                // present.
                HousingProjectinformation.Omschrijving = "";

                // The description is copied only when BuildingName is non-blank, although the
                // copied text comes from NTABuilding.Description, not from the name.
                if (!string.IsNullOrWhiteSpace(straatNaam))
                {
                    HousingProjectinformation.Omschrijving = NTABuilding.Description;
                }

                // Postcode and house number must both be non-blank before an address is created.
                // Otherwise Adres is not assigned here, even if street or place are filled.
                if ((!string.IsNullOrWhiteSpace(zipCode)) && (!string.IsNullOrWhiteSpace(houseNumber)))
                {
                    HousingProjectinformation.Adres = new ProjectgegevensAdres();
                    HousingProjectinformation.Adres.Straatnaam = streetname;
                    // String concatenation treats null as empty. For example, number "12", letter
                    // "A" and a null extension give "12A", and "12" with extension "bis" and no
                    // letter gives "12bis".
                    HousingProjectinformation.Adres.Huisnr = houseNumber + numberLetter + numberExtended;
                    HousingProjectinformation.Adres.Postcode = zipCode;
                    HousingProjectinformation.Adres.Plaatsnaam = woonPlaats;
                }
            }
        }
    }
}
