/*
 * Converts NTA8800 calculation data into the Projectgegevens section of the generic XML export,
 * and translates energy carriers and heating appliances into that export's enumerations. The two
 * translation methods are pure lookups: each starts from a default value and returns it when no
 * case matches. Both FillProjectinformation overloads fill a caller-supplied Projectgegevens in
 * place rather than returning a new one. One overload reads from the building model and the
 * NTA8800 building, and the other copies from a RegelgevingProjectGegevens record. They share no
 * state, and the caller can use either one.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using GalreLin;
using Regelgeving.CommonData;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800Data;
using System;


namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        /// <summary>
        /// Maps an NTA8800 energy carrier onto the export's carrier enumeration. Several carriers
        /// fold into one export value: both district heat variants become warmte, and both district
        /// cooling variants become koude.
        /// </summary>
        private static Regelgeving.Export.XmlNTA8800.EnergiedragerEnumeration TranslateEnergycarrier(Regelgeving.NTA8800Data.EnergyCarrierEnum EnergycarrierNTA)
        {
            // Starting value. Any carrier not listed in the switch below is returned as biomassa.
            Regelgeving.Export.XmlNTA8800.EnergiedragerEnumeration _energiedragerEnumeration = EnergiedragerEnumeration.biomassa;

            switch (EnergycarrierNTA)
            {

                case NTA8800Data.EnergyCarrierEnum.Electricity:
                    _energiedragerEnumeration = EnergiedragerEnumeration.elektriciteit;
                    break;

                case NTA8800Data.EnergyCarrierEnum.NaturalGas:
                    _energiedragerEnumeration = EnergiedragerEnumeration.gas;
                    break;

                case NTA8800Data.EnergyCarrierEnum.FuelOil:
                    _energiedragerEnumeration = EnergiedragerEnumeration.olie;
                    break;

                case NTA8800Data.EnergyCarrierEnum.WoodAnnex:
                    _energiedragerEnumeration = EnergiedragerEnumeration.biomassa_activiteitenbesluit;
                    break;

                case NTA8800Data.EnergyCarrierEnum.WoodR:
                    _energiedragerEnumeration = EnergiedragerEnumeration.biomassa_bijlage_r;
                    break;

                case NTA8800Data.EnergyCarrierEnum.WoodSpecificLocal:
                    _energiedragerEnumeration = EnergiedragerEnumeration.biomassa;
                    break;

                case NTA8800Data.EnergyCarrierEnum.DistrictHeat:
                    _energiedragerEnumeration = EnergiedragerEnumeration.warmte;
                    break;

                case NTA8800Data.EnergyCarrierEnum.DistrictHeat2:
                    _energiedragerEnumeration = EnergiedragerEnumeration.warmte;
                    break;

                case NTA8800Data.EnergyCarrierEnum.DistrictCool:
                    _energiedragerEnumeration = EnergiedragerEnumeration.koude;
                    break;

                case NTA8800Data.EnergyCarrierEnum.DistrictCool2:
                    _energiedragerEnumeration = EnergiedragerEnumeration.koude;
                    break;

                // NotExistent is exported as gas, the same value that NaturalGas produces, so the
                // export cannot tell the two apart.
                case NTA8800Data.EnergyCarrierEnum.NotExistent:
                    _energiedragerEnumeration = EnergiedragerEnumeration.gas;
                    break;
            }

            return _energiedragerEnumeration;
        }

        /// <summary>
        /// Chooses the export's main heater type from four NTA8800 inputs. The checks run in
        /// priority order: the carrier is tested first, then the wood-heater type, and only after
        /// that the generator and boiler types. For example, Ketel with HR107lucht and NaturalGas
        /// gives HR107Lucht, but the same Ketel fed by DistrictHeat gives ExterneWarmte.
        /// </summary>
        private static HoofdtypeVerwarmingstoestelEnumeration TranslatePrimairyHeater(HeatingGeneratorTypeEnum generatorType, HeatingBoilerTypeEnum boilerType, HeaterTypeEnum heaterType, EnergyCarrierEnum carrier)
        {
            // Onbekend is the result for any combination that no branch below assigns.
            HoofdtypeVerwarmingstoestelEnumeration _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;

            // District heat wins over everything else, so generatorType, boilerType and heaterType
            // are ignored for both district heat carriers.
            if (
                (carrier == EnergyCarrierEnum.DistrictHeat2) ||
                (carrier == EnergyCarrierEnum.DistrictHeat)
               )
            {
                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte;
            }
            else if (heaterType != HeaterTypeEnum.Notexistent &&
                      ((carrier == EnergyCarrierEnum.WoodSpecificLocal) || (carrier == EnergyCarrierEnum.WoodR))
                )
            {
                // This branch runs only for WoodSpecificLocal and WoodR with a real heater type.
                // WoodAnnex does not enter it and is classified by generatorType in the else
                // branch instead.
                switch (heaterType)
                {
                    case HeaterTypeEnum.VrijstaandeHoutkachel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.VrijstaandeHoutkachel;
                        break;
                    case HeaterTypeEnum.InbouwInzetkachel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.InbouwInzetkachel;
                        break;
                    case HeaterTypeEnum.AccumulerendToestel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.AccumulerendToestel;
                        break;
                    case HeaterTypeEnum.Pelletkachel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Pelletkachel;
                        break;
                    case HeaterTypeEnum.HandgestookteKetel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HandgestookteKetel;
                        break;
                    case HeaterTypeEnum.AutomatischGestookteKetel:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.AutomatischGestookteKetel;
                        break;
                    case HeaterTypeEnum.Notexistent:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                        break;

                }
            }
            else
            {
                // Covers every carrier other than district heat, plus the wood carriers when
                // heaterType is Notexistent. Generator types not listed here leave the result at
                // Onbekend.
                switch (generatorType)
                {
                    case HeatingGeneratorTypeEnum.HybrideWarmtepomp:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.LokaalCentraalElektrisch;
                        break;
                    case HeatingGeneratorTypeEnum.LokaalGasMetAfvoer:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasMetAfvoer;
                        break;
                    case HeatingGeneratorTypeEnum.LokaalGasZonderAfvoer:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasZonderAfvoer;
                        break;
                    // Ketel and KetelZNL read the same boiler-type values but map them to
                    // different export families. Ketel gives the ...Lucht variants, for example
                    // HR104lucht becomes HR104Lucht, while KetelZNL gives the plain ones, for
                    // example HR104.
                    case HeatingGeneratorTypeEnum.Ketel:
                        switch (boilerType)
                        {
                            case HeatingBoilerTypeEnum.ketelLucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.ConventioneelLucht;
                                break;
                            case HeatingBoilerTypeEnum.VRlucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.VRLucht;
                                break;
                            case HeatingBoilerTypeEnum.HR100lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR100Lucht;
                                break;
                            case HeatingBoilerTypeEnum.HR104lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR104Lucht;
                                break;
                            case HeatingBoilerTypeEnum.HR107lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR107Lucht;
                                break;
                            default:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                                break;
                        }
                        break;
                    case HeatingGeneratorTypeEnum.KetelZNL:
                        switch (boilerType)
                        {
                            case HeatingBoilerTypeEnum.ketelLucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Conventioneel;
                                break;
                            case HeatingBoilerTypeEnum.VRlucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.VR;
                                break;
                            case HeatingBoilerTypeEnum.HR100lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR100;
                                break;
                            case HeatingBoilerTypeEnum.HR104lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR104;
                                break;
                            case HeatingBoilerTypeEnum.HR107lucht:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.HR107;
                                break;
                            default:
                                _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                                break;
                        }
                        break;
                    case HeatingGeneratorTypeEnum.WKK:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.WKK;
                        break;
                    // An EaHPRoom heat pump counts as gas-driven only when the carrier is
                    // NaturalGas. Every other carrier, including FuelOil or a wood carrier, yields
                    // ElektrischeWarmtepomp.
                    case HeatingGeneratorTypeEnum.EaHPRoom:
                        if (carrier == EnergyCarrierEnum.NaturalGas)
                        {
                            _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.GasWarmtepomp;
                        }
                        else
                        {
                            _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.ElektrischeWarmtepomp;
                        }
                        break;
                    case HeatingGeneratorTypeEnum.SwHPRoom:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Absorptiewarmtepomp;
                        break;
                    case HeatingGeneratorTypeEnum.notExistent:
                        _verwarmingstoestelEnumeration = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                        break;
                }
            }

            return _verwarmingstoestelEnumeration;
        }

        /// <summary>
        /// Fills the project data from the model and the NTA8800 building. Dates, Nieuwbouw, the
        /// description and the address are written only when the model holds at least one building.
        /// The other-building text and the three calculation detail levels are always written.
        /// </summary>
        internal static void FillProjectinformation(Regelgeving.Export.XmlNTA8800.Projectgegevens HousingProjectinformation, NTA8800Building NTABuilding, DhGebouwModel.DhGebouwModel Model)
        {
            DhBasisGuidLijst buildings = Model.GeefAlleGebouwen();
            string Bouwprojectbeschrijving;

            // With no buildings, Datum, Wijzigingsdatum, Nieuwbouw, Omschrijving and Adres keep
            // whatever values the target already had.
            if (buildings.Count > 0)
            {

                // Only the first building in the model's list is used, even when the model holds
                // several.
                Guid buildingid = buildings[0];

                HousingProjectinformation.Nieuwbouw = !NTABuilding.ExistingBuilding;

                string startdate = string.Empty;
                string wijzigingsdatum = string.Empty;

                DhBasisGuidLijst activities;
                // Each activity that passes the IsAktiviteitAfmelden check overwrites both dates.
                // When several activities match, the last one in list order decides Datum.
                activities = Model.GeefInstantieSubInstanties(buildingid, DhDbKlasseEnum.Activiteit, StructureItem.BuildingActivity);
                foreach (var _activity in activities)
                {

                    if (RegelgevingDataExtractor.IsAktiviteitAfmelden(Model, _activity))
                    {

                        // Datum comes from the activity's registration date. Wijzigingsdatum is
                        // the moment of export, so exporting the same model on two different days
                        // gives two different Wijzigingsdatum values.
                        DateTime Registrationdate = Model.GeefInstantieEigenschapWaarde<DateTime>(_activity, Property.ActivityDateRegistration);
                        DateTime vandaag = DateTime.Now;

                        startdate = Registrationdate.ToString("yyyy-MM-dd");
                        wijzigingsdatum = vandaag.ToString("yyyy-MM-dd");

                    }
                }

                // If no activity matched, both dates stay empty strings even though the export
                // marks them as required.
                HousingProjectinformation.Datum = startdate; // verplicht
                HousingProjectinformation.Wijzigingsdatum = wijzigingsdatum; // verplicht
                // Adres
                // Projectdefinitie omschrijving overnemen
                string naam = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingName);
                string plaats = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingPlace);
                string straatnaam = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingStreetName);
                string postcode = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingZipCode);

                string huisnummer = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingNumber);
                string huisnummerExtensie = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingNumberExtension);
                string huisnummerLetter = Model.GeefInstantieEigenschapWaarde<string>(buildingid, Property.BuildingNumberLetter);

                // The building name serves only as a presence test. When the name is non-blank,
                // the text written is NTABuilding.Description; otherwise the description stays
                // empty.
                HousingProjectinformation.Omschrijving = "";
                if (!string.IsNullOrWhiteSpace(naam))
                {
                    HousingProjectinformation.Omschrijving = NTABuilding.Description;
                }

                // The address is created only when both postcode and house number are non-blank.
                // Straatnaam and Plaatsnaam are copied as read, so they may be blank or null even
                // though they are marked as required.
                if (!string.IsNullOrWhiteSpace(postcode) && !string.IsNullOrWhiteSpace(huisnummer))
                {
                    HousingProjectinformation.Adres = new ProjectgegevensAdres();
                    HousingProjectinformation.Adres.Straatnaam = straatnaam; // verplicht
                    // The house number, letter and extension are joined with no separators. For
                    // example, "12" + "a" + "2" gives "12a2". A null part adds nothing to the
                    // result.
                    HousingProjectinformation.Adres.Huisnr = huisnummer + huisnummerLetter + huisnummerExtensie; // verplicht
                    HousingProjectinformation.Adres.Postcode = postcode; // verplicht
                    HousingProjectinformation.Adres.Plaatsnaam = plaats; // verplicht
                }
            }
            // Berekeningsinformatie

            HousingProjectinformation.OverigeGebouwGegevens = "";
            // This value is read through NTABuilding.BuildingId with PropertyIds, not through the
            // first model building's id. It is therefore read even when the model holds no
            // buildings.
            Bouwprojectbeschrijving = Model.GeefInstantieEigenschapWaarde<string>(NTABuilding.BuildingId, PropertyIds.BuildingDescription);
            if (!string.IsNullOrWhiteSpace(Bouwprojectbeschrijving))
            {
                HousingProjectinformation.OverigeGebouwGegevens = Bouwprojectbeschrijving; // verplicht
            }

            // Each of the three detail levels below is fixed at minimaal regardless of the model's
            // contents, and each uses the Koudebruggen detail enumeration type.
            HousingProjectinformation.BerekeningKoudebruggen = new ProjectgegevensBerekeningKoudebruggen();
            HousingProjectinformation.BerekeningKoudebruggen.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal; // verplicht  hard gecodeerd

            HousingProjectinformation.BerekeningVerlichting = new ProjectgegevensBerekeningVerlichting();
            HousingProjectinformation.BerekeningVerlichting.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal; // verplicht hard gecodeerd

            HousingProjectinformation.BerekeningVentilatoren = new ProjectgegevensBerekeningVentilatoren();
            HousingProjectinformation.BerekeningVentilatoren.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;  // verplicht hard gecodeerd
        }


        /// <summary>
        /// Fills the project data from a stored project record instead of the model. This overload
        /// writes no address and no calculation detail levels, so those fields keep their previous
        /// values on the target.
        /// </summary>
        internal static void FillProjectinformation(Regelgeving.Export.XmlNTA8800.Projectgegevens HousingProjectinformation, RegelgevingProjectGegevens projectinformation)
        {
            // The date pattern uses literal dashes, so the result is always year-month-day, for
            // example 2021-03-05 for 5 March 2021.
            HousingProjectinformation.Datum = projectinformation.Datum.ToString("yyyy-MM-dd"); // verplicht
            HousingProjectinformation.Wijzigingsdatum = projectinformation.WijzigDatum.ToString("yyyy-MM-dd"); // verplicht
            HousingProjectinformation.Omschrijving = projectinformation.Omschrijving; // verplicht
            // When ProjectInformatie is blank or null, Projectinformatie on the target is not
            // cleared and keeps its earlier value.
            if (!string.IsNullOrWhiteSpace(projectinformation.ProjectInformatie))
            {
                HousingProjectinformation.Projectinformatie = projectinformation.ProjectInformatie; // verplicht
            }
            // Nieuwbouw is always false here, whatever the record describes, and
            // OverigeGebouwGegevens is reset to empty.
            HousingProjectinformation.Nieuwbouw = false;
            HousingProjectinformation.OverigeGebouwGegevens = "";
        }
    }
}
