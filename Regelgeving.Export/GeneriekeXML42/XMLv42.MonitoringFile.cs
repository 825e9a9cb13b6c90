/*
 * Builds the monitoring export object from the building model and the NTA8800 calculation results,
 * filling metadata, object data and survey data in that order. It first sums usage-function areas
 * per function to find the main function and to build area-weighted label class thresholds, both
 * of which are used again at the end of the summary. Activity fields read from the model (reason
 * for submission, survey level, source data, visit date, surveyor and registrator) are read into
 * locals and then drive the location, source and status choices further down. Energy totals per
 * carrier are summed from the zone and hot-water results and turned into the gas, electricity and
 * heat values. Each part of the tree is created before its members are set, so the steps run in
 * sequence on one shared instance.
 */
using System;
using System.Linq;

namespace Regelgeving.Export.GeneriekeXML42 {
    internal static partial class XMLv42 {
        /// <summary>
        /// Fills every section of MonitoringFile in place and returns nothing. NTAVersion is used
        /// only for the tooling version and the calculation type; all other values come from the
        /// model's activities and first building, or from NTABuilding's zones and Results.
        /// </summary>
        internal static void FillMonitoringFile(DhGebouwModel.DhGebouwModel buildingModel, Regelgeving.NTA8800Data.NTA8800Building NTABuilding, Regelgeving.Export.Monitoring90.Energieprestatie MonitoringFile, int NTAVersion) {
            DhGebouwModel.DhGebouwModel model = buildingModel;
            MonitoringFile.EPMeta = new Regelgeving.Export.Monitoring90.EnergieprestatieEPMeta() {
                Version = Regelgeving.Export.Monitoring90.Version.Item900,
                Country = Regelgeving.Export.Monitoring90.Country.NL,
                Tooling = new Regelgeving.Export.Monitoring90.EnergieprestatieEPMetaTooling()
            };
            MonitoringFile.EPMeta.Tooling.VendorSoftwareKey = GiveModuleName();
            MonitoringFile.EPMeta.Tooling.VendorSoftwareVersionId = GiveModuleVersion(NTAVersion);

            MonitoringFile.EPObject = new Regelgeving.Export.Monitoring90.EnergieprestatieEPObject();
            MonitoringFile.EPObject.MainBuilding = new Regelgeving.Export.Monitoring90.EnergieprestatieEPObjectMainBuilding();
            // Cast of -1 used as the "nothing chosen yet" value. It stays this way when no
            // calculation zone holds a usage function, because the loop below then never runs and
            // never assigns it.
            Regelgeving.Common.GebruiksfunctieEnum mainFunction = (Regelgeving.Common.GebruiksfunctieEnum)(-1);
            string mainBuildingType = String.Empty;
            string mainBuildingSubType = String.Empty;

            //gebruiksfunctie met grootste aandeel zoeken
            System.Collections.Generic.List<Regelgeving.NTA8800Data.UsageFunction> usageFunctions = NTABuilding.ClimateZones.SelectMany(c => c.CalculationZones.SelectMany(z => z.UsageFunctions)).ToList();
            double largestArea = 0;
            System.Collections.Generic.Dictionary<Regelgeving.Common.GebruiksfunctieEnum, double> areaPerFunction = new System.Collections.Generic.Dictionary<Regelgeving.Common.GebruiksfunctieEnum, double>();
            // Keeps a running area total per function and, after each addition, checks whether
            // that total is now the largest. Because the test is a strict greater-than, the first
            // function to reach a given total wins a tie. Example: entries Woonfunctie 40, another
            // function 50, Woonfunctie 30 give running totals 40, 50, then 70; Woonfunctie ends as
            // main with largestArea 70, and its type and subtype come from the third entry, the
            // one that pushed its total past 50.
            foreach (Regelgeving.NTA8800Data.UsageFunction GebruiksFunctie in usageFunctions) {
                if (!areaPerFunction.ContainsKey(GebruiksFunctie.Function)) { areaPerFunction.Add(GebruiksFunctie.Function, GebruiksFunctie.Area); } else { areaPerFunction[GebruiksFunctie.Function] += GebruiksFunctie.Area; }
                if (areaPerFunction[GebruiksFunctie.Function] > largestArea) {
                    largestArea = areaPerFunction[GebruiksFunctie.Function];
                    mainFunction = GebruiksFunctie.Function;
                    mainBuildingType = GebruiksFunctie.BuildingType;
                    mainBuildingSubType = GebruiksFunctie.BuildingSubType;
                }
            }
            // Sum of every function's area. When there are no usage functions it is 0, but the
            // share loop below then has no keys and never divides by it.
            double totalArea = areaPerFunction.Values.Sum();
            // One threshold per label key, each starting at 0 so the weighted sums below can
            // accumulate into it.
            System.Collections.Generic.Dictionary<string, double> labelThresholds = new System.Collections.Generic.Dictionary<string, double>();
            // The order of this list fixes the order of the keys read back into Labelklassegrenzen
            // at the end of the method.
            System.Collections.Generic.List<string> labelKeys = new System.Collections.Generic.List<string>() { "a5", "a4", "a3", "a2", "a1", "a", "b", "c", "d", "e", "f", "g" };
            foreach (string labelKey in labelKeys) {
                labelThresholds.Add(labelKey, 0);
            }
            // Builds each label threshold as an area-weighted average over the functions. Example:
            // two functions with 60 and 40 m2 and thresholds 100 and 150 for key "a" give 0.6 *
            // 100 + 0.4 * 150 = 120 for "a".
            foreach (Regelgeving.Common.GebruiksfunctieEnum GebruiksFunctie in areaPerFunction.Keys) {
                double share = areaPerFunction[GebruiksFunctie] / totalArea;
                foreach (string labelKey in labelKeys) {
                    labelThresholds[labelKey] += share * DetermineLabelThreshold(labelKey, GebruiksFunctie);
                }
            }
            // True only when every calculation zone in every climate zone reports a domestic
            // function. All() returns true on an empty collection, so a building with no zones is
            // treated as residential.
            bool isResidential = NTABuilding.ClimateZones.All(c => c.CalculationZones.All(z => z.IsDomesticFunction));
            if (!isResidential) {
                MonitoringFile.EPObject.MainBuilding.MainBuildingClass = Regelgeving.Export.Monitoring90.BuildingClass.commercial;

                MonitoringFile.EPObject.MainBuilding.MainBuildingUse = new Regelgeving.Export.Monitoring90.EnergieprestatieEPObjectMainBuildingMainBuildingUse();
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse = new Regelgeving.Export.Monitoring90.BuildingUseType();
                // The primary use is the function with the largest summed area, and its percentage
                // is that area over the total. Example: 70 of 120 m2 gives 58.33 before conversion
                // to decimal.
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.UseType = TranslateUseType(mainFunction);
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.Percentage = XmlExportNTA8800.MakeDecimalFromDouble2(largestArea / totalArea * 100);
                // The secondary array holds one slot per other function, so its length is the
                // number of distinct functions minus one. mainFunction is always one of the keys
                // here, so skipping it fills every slot exactly once and index never passes the
                // array end.
                if (areaPerFunction.Keys.Count > 1) {
                    MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse = new Regelgeving.Export.Monitoring90.BuildingUseType[areaPerFunction.Keys.Count - 1];
                    Int32 index = 0;
                    foreach (Regelgeving.Common.GebruiksfunctieEnum GebruiksFunctie in areaPerFunction.Keys) {
                        if (GebruiksFunctie != mainFunction) {
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[index] = new Regelgeving.Export.Monitoring90.BuildingUseType();
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[index].UseType = TranslateUseType(GebruiksFunctie);
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[index].Percentage = XmlExportNTA8800.MakeDecimalFromDouble2(areaPerFunction[GebruiksFunctie] / totalArea * 100);
                            index++;
                        }
                    }
                }

                // A commercial building reports zero dwellings.
                MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "0";
            }
            else {
                MonitoringFile.EPObject.MainBuilding.MainBuildingClass = Regelgeving.Export.Monitoring90.BuildingClass.residential;
                // When every climate zone is part of a residential building, the dwelling count is
                // the sum of N_woon over the zones; otherwise the building counts as one dwelling.
                if (NTABuilding.ClimateZones.All(c => c.PartOfResidentialBuilding)) {
                    MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = (NTABuilding.ClimateZones.Sum(c => c.N_woon)).ToString();
                }
                else {
                    MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "1";
                }

            }

            string sourceBuildingData = String.Empty;
            string reasonSubmit = String.Empty;
            string levelSurvey = String.Empty;
            string registratorName = String.Empty;
            string visitDate = String.Empty;
            string surveyorName = String.Empty;
            string surveyorNumber = String.Empty;
            string registratorNumber = String.Empty;
            // Walks all activities and reads data only from those that IsAktiviteitAfmelden
            // accepts. If several activities match, the last one overwrites the four text fields
            // and the visit date. The visit date is written as year, month, day digits with no
            // separators.
            foreach (Guid guid in model.GeefAlleAktiviteiten()) {
                if (RegelgevingDataExtractor.IsAktiviteitAfmelden(model, guid)) {
                    sourceBuildingData = model.GeefInstantieEigenschapWaarde<String>(guid, GalreLin.Property.ActivitySourceBuildingData);
                    reasonSubmit = model.GeefInstantieEigenschapWaarde<String>(guid, GalreLin.Property.ActivityReasonSubmit);
                    levelSurvey = model.GeefInstantieEigenschapWaarde<String>(guid, GalreLin.Property.ActivityLevelSurvey);
                    DateTime dateVisit = model.GeefInstantieEigenschapWaarde<DateTime>(guid, GalreLin.Property.ActivityDateVisit);
                    visitDate = dateVisit.ToString("yyyyMMdd");
                    // Each activity may link several surveyors or registrators; the last person in
                    // each list supplies the name and number. When an activity has no such person,
                    // values from an earlier matching activity stay.
                    foreach (Guid guidSurveyor in model.GeefAktiviteitPersonen(guid, GalreLin.StructureItem.ActivityPersonSurveyor)) {
                        surveyorName = Regelgeving.Common.Analysis.ReadPropertyString(model, guidSurveyor, GalreLin.Property.PersonName);
                        surveyorNumber = Regelgeving.Common.Analysis.ReadPropertyString(model, guidSurveyor, GalreLin.Property.PersonRegistrationNumber);
                    }
                    foreach (Guid guidRegistrator in model.GeefAktiviteitPersonen(guid, GalreLin.StructureItem.ActivityPersonRegistrator)) {
                        registratorName = Regelgeving.Common.Analysis.ReadPropertyString(model, guidRegistrator, GalreLin.Property.PersonName);
                        registratorNumber = Regelgeving.Common.Analysis.ReadPropertyString(model, guidRegistrator, GalreLin.Property.PersonRegistrationNumber);
                    }
                }
            }

            // Only the first building in the model supplies location data. When the model holds no
            // building, ObjectLocation is not created at all.
            LorsaLin.DhBasisGuidLijst buildings = model.GeefAlleGebouwen();
            if (buildings.Count > 0) {
                Guid buildingGuid = buildings[0];
                MonitoringFile.EPObject.MainBuilding.ObjectLocation = new Regelgeving.Export.Monitoring90.ObjectLocationType();
                string bagResidenceId = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingBAGIDResidence);
                string bagBuildingId = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingBAGIDBuilding);
                string zipCode = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingZipCode);
                string houseNumber = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingNumber);
                // A BAG identification is written only when both the residence id and the building
                // id are non-blank; the address block likewise needs both the zip code and the
                // house number.
                bool hasBagId = !string.IsNullOrWhiteSpace(bagResidenceId) && !string.IsNullOrWhiteSpace(bagBuildingId);
                bool hasAddress = !string.IsNullOrWhiteSpace(zipCode) && !string.IsNullOrWhiteSpace(houseNumber);
                // The provisional identification has two mutually exclusive forms. A reason
                // containing "omgevingsvergunning" uses the project and building names, and only
                // when both are non-blank. Any other reason containing "oplevering" uses
                // NTABuilding.ProvisionalId when that is non-blank. Because the permit test comes
                // first, a reason containing both words takes the name form.
                if (!string.IsNullOrWhiteSpace(reasonSubmit) && reasonSubmit.Contains("omgevingsvergunning")) {
                    string buildingName = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingName);
                    string projectName = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingProjectName);
                    if (!string.IsNullOrWhiteSpace(buildingName) && !string.IsNullOrWhiteSpace(projectName)) {
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification = new Regelgeving.Export.Monitoring90.ProvisionalIdentificationType();
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectName = projectName;
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectObject = buildingName;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(reasonSubmit) && reasonSubmit.Contains("oplevering") && !string.IsNullOrWhiteSpace(NTABuilding.ProvisionalId)) {
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification = new Regelgeving.Export.Monitoring90.ProvisionalIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProvisionalId = NTABuilding.ProvisionalId;
                }

                // Each BAG id is wrapped in a one-element array, as the element types are arrays.
                if (hasBagId) {
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification = new Regelgeving.Export.Monitoring90.BAGIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId = new string[1];
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId[0] = bagResidenceId;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId = new string[1];
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId[0] = bagBuildingId;
                }
                if (hasAddress) {
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification = new Regelgeving.Export.Monitoring90.TPGIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.ZipCode = zipCode;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Number = houseNumber;
                    // Letter and addition are copied as read, without a blank check, once the zip
                    // code and number are present.
                    string numberExtension = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingNumberExtension);
                    string numberLetter = model.GeefInstantieEigenschapWaarde<String>(buildingGuid, GalreLin.Property.BuildingNumberLetter);
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Letter = numberLetter;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Addition = numberExtension;
                }
            }
            MonitoringFile.EPObject.MainBuilding.ObjectInformation = new Regelgeving.Export.Monitoring90.ObjectInformationType();
            // The building category is written only when the main function is one of the three
            // dwelling-type functions. The supplement is added only when the translated category
            // equals Item7, and is derived from the main function's subtype.
            if (mainFunction == Regelgeving.Common.GebruiksfunctieEnum.Woonfunctie ||
                mainFunction == Regelgeving.Common.GebruiksfunctieEnum.VerblijfsfunctieEenpersoonshuishouden ||
                mainFunction == Regelgeving.Common.GebruiksfunctieEnum.VerblijfsfunctieMeerpersoonshuishoudens) {
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySpecified = true;
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory = TranslateBuildingCategory(NTABuilding, mainBuildingType, mainFunction);
                if (MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory == Regelgeving.Export.Monitoring90.TypeBuilding.Item7) {
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = true;
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplement = TranslateBuildingCategorySupplement(mainBuildingSubType);
                }
                else {
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = false;
                }
            }
            else {
                // For other main functions both Specified flags are cleared, so neither category
                // field is flagged for output.
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySpecified = false;
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = false;
            }
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.ConstructionYear = (NTABuilding.ConstructionYear).ToString();
            // Sums the area A of every floor in every calculation zone. The same total fills both
            // SurfaceArea and EffectiveSurfaceArea, rounded to two places by MakeStringFromDouble.
            double floorArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Floors.Sum(f => f.A)));
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.SurfaceArea = XmlExportNTA8800.MakeStringFromDouble(floorArea, 2);
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.EffectiveSurfaceArea = XmlExportNTA8800.MakeStringFromDouble(floorArea, 2);

            //survey
            MonitoringFile.EPSurvey = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurvey();
            System.Collections.Generic.Dictionary<Regelgeving.NTA8800Data.EnergyCarrierEnum, double> energyPerCarrier = new System.Collections.Generic.Dictionary<Regelgeving.NTA8800Data.EnergyCarrierEnum, double>();
            // The four carriers tracked for the survey. Each is added to the dictionary with Add,
            // so the list must not repeat a carrier or Add throws.
            System.Collections.Generic.List<Regelgeving.NTA8800Data.EnergyCarrierEnum> carriers = new System.Collections.Generic.List<Regelgeving.NTA8800Data.EnergyCarrierEnum>() {
                Regelgeving.NTA8800Data.EnergyCarrierEnum.GeneratieElektriciteit,
                Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity,
                Regelgeving.NTA8800Data.EnergyCarrierEnum.Hout,
                Regelgeving.NTA8800Data.EnergyCarrierEnum.Pellets
            };
            // For each carrier, adds up the E_ci entries of heating, cooling, humidification,
            // ventilation and lighting over all zones, plus the building's hot water. The
            // ContainsKey checks make a system without that carrier contribute 0 rather than
            // throw.
            foreach (Regelgeving.NTA8800Data.EnergyCarrierEnum Carrier in carriers) {
                energyPerCarrier.Add(Carrier, 0);
                energyPerCarrier[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.E_ci.ContainsKey(Carrier) ? z.Heating.E_ci[Carrier].Sum() : 0));
                energyPerCarrier[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.E_ci.ContainsKey(Carrier) ? z.Cooling.E_ci[Carrier].Sum() : 0));
                energyPerCarrier[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.E_ci.ContainsKey(Carrier) ? z.Humidification.E_ci[Carrier].Sum() : 0));
                energyPerCarrier[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Ventilation.E_ci.ContainsKey(Carrier) ? z.Ventilation.E_ci[Carrier].Sum() : 0));
                energyPerCarrier[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Lighting.E_ci.ContainsKey(Carrier) ? z.Lighting.E_ci[Carrier].Sum() : 0));
                energyPerCarrier[Carrier] += NTABuilding.HotWater.E_ci.ContainsKey(Carrier) ? NTABuilding.HotWater.E_ci[Carrier].Sum() : 0;
            }
            // Auxiliary energy W_aux of heating, cooling, humidification and hot water is added to
            // Electricity only after the carrier loop, which is why the dictionary entries must
            // already exist.
            energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_aux.Sum()));
            energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.W_aux.Sum()));
            energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.W_aux.Sum()));
            energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity] += NTABuilding.HotWater.W_aux.Sum();
            // The generator auxiliary W_gen_aux_fi of heating is added to the
            // GeneratieElektriciteit total, which then feeds the gas volume.
            energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.GeneratieElektriciteit] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_gen_aux_fi.Sum()));
            // Linear conversion of that total. Example: 100 becomes 100 * 3.6 / 35.17, about
            // 10.24.
            double gasVolume = energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.GeneratieElektriciteit] * 3.6 / 35.17;
            // Wood and pellet totals are added and scaled. Example: 200 plus 50 gives 250 * 3.6 /
            // 1000 = 0.9.
            double heatAmount = (energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Hout] + energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Pellets]) * 3.6 / 1000;

            MonitoringFile.EPSurvey.EnergyConsumption = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveyEnergyConsumption();
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue = new Regelgeving.Export.Monitoring90.ValueElectricityType();
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.scale = Regelgeving.Export.Monitoring90.ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.dimension = Regelgeving.Export.Monitoring90.ValueElectricityTypeDimension.kWh;
            // The total value is the sum of all entries of Results.E_PTot, not the per-carrier
            // totals above.
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.Value = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_PTot.Sum());
            // Each consumption value uses the m2 scale from ValueElectricityTypeScale, with its
            // own dimension type per quantity.
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas = new Regelgeving.Export.Monitoring90.ValueGasType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.scale = Regelgeving.Export.Monitoring90.ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.dimension = Regelgeving.Export.Monitoring90.ValueGasTypeDimension.m3;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.Value = XmlExportNTA8800.MakeDecimalFromDouble2(gasVolume);
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity = new Regelgeving.Export.Monitoring90.ValueElectricityType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.scale = Regelgeving.Export.Monitoring90.ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.dimension = Regelgeving.Export.Monitoring90.ValueElectricityTypeDimension.kWh;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.Value = XmlExportNTA8800.MakeDecimalFromDouble2((energyPerCarrier[Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity]));
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat = new Regelgeving.Export.Monitoring90.ValueHeatType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.scale = Regelgeving.Export.Monitoring90.ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.dimension = Regelgeving.Export.Monitoring90.ValueHeatTypeDimension.GJ;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.Value = XmlExportNTA8800.MakeDecimalFromDouble2(heatAmount);
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2 = new Regelgeving.Export.Monitoring90.ValueCO2Type();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.scale = Regelgeving.Export.Monitoring90.ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.dimension = Regelgeving.Export.Monitoring90.ValueCO2TypeDimension.kg;
            // CO2 is the sum of all entries of Results.CO2_Tot.
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.Value = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.CO2_Tot.Sum());

            MonitoringFile.EPSurvey.SurveySources = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySurveySources();
            // With no source text all three source flags are false and no surveyor is written.
            // Otherwise each flag is a plain substring test on the stored text, so one text can
            // set several flags at once.
            if (String.IsNullOrWhiteSpace(sourceBuildingData)) {
                MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = false;
                MonitoringFile.EPSurvey.SurveySources.BuildingObservation = false;
                MonitoringFile.EPSurvey.SurveySources.ClientInformation = false;
            }
            else {
                MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = sourceBuildingData.Contains("schriftelijk");
                MonitoringFile.EPSurvey.SurveySources.BuildingObservation = sourceBuildingData.Contains("waarneming");
                MonitoringFile.EPSurvey.SurveySources.ClientInformation = sourceBuildingData.Contains("opdrachtgever");
                // The surveyor block needs both a non-blank name and number. The same-advisor flag
                // is true only when the surveyor's name and number both equal the registrator's;
                // with no registrator those stay empty and the flag is false.
                if (!string.IsNullOrWhiteSpace(surveyorName) && !string.IsNullOrWhiteSpace(surveyorNumber)) {
                    MonitoringFile.EPSurvey.SurveySources.Surveyor = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySurveySourcesSurveyor();
                    MonitoringFile.EPSurvey.SurveySources.Surveyor.Name = surveyorName;
                    MonitoringFile.EPSurvey.SurveySources.Surveyor.ExamNumber = surveyorNumber;
                    bool sameAdvisor = (surveyorName == registratorName && surveyorNumber == registratorNumber);
                    MonitoringFile.EPSurvey.SurveySources.OpnameEnRegistratieZelfdeAdviseur = sameAdvisor;
                }
            }
            // Calculation is assigned only for a non-blank reason; otherwise it keeps whatever
            // value the new SurveySources object started with.
            if (!String.IsNullOrWhiteSpace(reasonSubmit)) {
                MonitoringFile.EPSurvey.SurveySources.Calculation = reasonSubmit.Contains("aanvraag omgevingsvergunning");
            }
            MonitoringFile.EPSurvey.Summary = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummary();
            // Residential buildings use the one-argument DetermineLabelClass overload on Ewe_PTot.
            // Other buildings pass the area-weighted thresholds built at the top of the method, so
            // the class follows their mix of functions.
            if (isResidential) {
                MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
                MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass((NTABuilding.Results.Ewe_PTot));
            }
            else {
                MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
                MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass(labelThresholds, (NTABuilding.Results.Ewe_PTot));
            }
            MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefteSpecified = true;
            MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefte = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_HC_nd_ventsysC1);
            MonitoringFile.EPSurvey.Summary.IndicatorPrimaireFossieleEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_PTot);
            MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergieSpecified = true;
            // The renewable share and its requirement use MakeDecimalFromDouble1, unlike the
            // two-place conversion used for the other indicators.
            MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.RER_PrenTot);
            MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergieSpecified = true;
            // Renewable energy indicator is E_Pren_Tot divided by A_g_tot from Results.
            MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_Pren_Tot / NTABuilding.Results.A_g_tot);
            MonitoringFile.EPSurvey.Summary.EisEnergiebehoefteSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisEnergiebehoefte = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng1_requirement);
            MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergieSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng2_requirement);
            MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergieSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.Beng3_requirement);
            MonitoringFile.EPSurvey.Summary.TOjuliNTA8800Specified = true;
            MonitoringFile.EPSurvey.Summary.TOjuliNTA8800 = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TO_juli);
            // The overheating requirement is written only when no usage function is Woonfunctie or
            // VerblijfsfunctieMeerpersoonshuishoudens. VerblijfsfunctieEenpersoonshuishouden is
            // not part of this test.
            if (!usageFunctions.Any(f => f.Function == Regelgeving.Common.GebruiksfunctieEnum.Woonfunctie || f.Function == Regelgeving.Common.GebruiksfunctieEnum.VerblijfsfunctieMeerpersoonshuishoudens)) {
                MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800Specified = true;
                MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800 = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TOjuli_requirement);
            }
            MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPVSpecified = true;
            MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPV = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_H_nd);
            // visitDate stays an empty string when no matching activity was found.
            MonitoringFile.EPSurvey.Summary.SurveyDate = visitDate;
            MonitoringFile.EPSurvey.Summary.SurveyMethod = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummarySurveyMethod();
            MonitoringFile.EPSurvey.Summary.SurveyMethod.Scope = Regelgeving.Export.Monitoring90.Scope.specific;
            MonitoringFile.EPSurvey.Summary.SurveyMethod.TypeCalculation = GiveCalculationType(NTAVersion);
            MonitoringFile.EPSurvey.Summary.SurveyMethod.PermitPreNTA = false;
            // Status is bestaand when the reason is blank. Otherwise "oplevering" is tested first
            // and gives nieuwbouw, then "vergunning" gives vergunde, and anything else gives
            // bestaand. Example: a reason "aanvraag omgevingsvergunning" has no "oplevering" but
            // contains "vergunning", so it maps to vergunde.
            if (String.IsNullOrWhiteSpace(reasonSubmit)) {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = Regelgeving.Export.Monitoring90.BuildingStatus.bestaand;
            }
            else {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = reasonSubmit.Contains("oplevering") ? Regelgeving.Export.Monitoring90.BuildingStatus.nieuwbouw : (reasonSubmit.Contains("vergunning") ? Regelgeving.Export.Monitoring90.BuildingStatus.vergunde : Regelgeving.Export.Monitoring90.BuildingStatus.bestaand);
            }
            MonitoringFile.EPSurvey.Summary.SurveyMethod.AreaEffect = false;
            // A blank survey level or one containing "basis" gives the basic protocol; any other
            // text gives the quality-assurance protocol.
            if (String.IsNullOrWhiteSpace(levelSurvey)) {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = Regelgeving.Export.Monitoring90.Opnametype.Opnameprotocolbasismethode;
            }
            else {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = levelSurvey.Contains("basis") ? Regelgeving.Export.Monitoring90.Opnametype.Opnameprotocolbasismethode : Regelgeving.Export.Monitoring90.Opnametype.Opnameprotocolkwaliteitsborging;
            }
            // Loss area A_ls and usable area A_g are summed over all calculation zones and written
            // as is.
            double lossArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls));
            double usableArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
            MonitoringFile.EPSurvey.Summary.Gebruiksoppervlakte = XmlExportNTA8800.MakeDecimalFromDouble2(usableArea);
            MonitoringFile.EPSurvey.Summary.Verliesoppervlakte = XmlExportNTA8800.MakeDecimalFromDouble2(lossArea);
            // Compactness is loss area over usable area and is only written when usable area is
            // positive, which keeps the division away from zero. Example: 300 m2 loss over 150 m2
            // usable gives 2.00.
            if (usableArea > 0) {
                MonitoringFile.EPSurvey.Summary.CompactheidSpecified = true;
                MonitoringFile.EPSurvey.Summary.Compactheid = XmlExportNTA8800.MakeDecimalFromDouble2(lossArea / usableArea);
            }
            MonitoringFile.EPSurvey.Summary.StandaardSpecified = true;
            MonitoringFile.EPSurvey.Summary.Standaard = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Standard);
            // Twelve entries, one for each label key, filled in the same order as labelKeys.
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens[12];

            // Each entry pairs a Class value with the weighted threshold of one key, in list
            // order. Key "a5" goes to Class.A, "a4" to A1, "a3" to A2, "a2" to A3, "a1" to A4 and
            // "a" to A5. Keys "b" through "g" map to the matching letters.
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].klasse = Regelgeving.Export.Monitoring90.Class.A;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a5"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].klasse = Regelgeving.Export.Monitoring90.Class.A1;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a4"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].klasse = Regelgeving.Export.Monitoring90.Class.A2;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a3"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].klasse = Regelgeving.Export.Monitoring90.Class.A3;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a2"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].klasse = Regelgeving.Export.Monitoring90.Class.A4;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a1"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].klasse = Regelgeving.Export.Monitoring90.Class.A5;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["a"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].klasse = Regelgeving.Export.Monitoring90.Class.B;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["b"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].klasse = Regelgeving.Export.Monitoring90.Class.C;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["c"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            // The remaining entries follow the same pattern, reading labelThresholds by key, which
            // must match the keys added to the dictionary at the top or the lookup throws.
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].klasse = Regelgeving.Export.Monitoring90.Class.D;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["d"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].klasse = Regelgeving.Export.Monitoring90.Class.E;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["e"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].klasse = Regelgeving.Export.Monitoring90.Class.F;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["f"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11] = new Regelgeving.Export.Monitoring90.EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].klasse = Regelgeving.Export.Monitoring90.Class.G;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelThresholds["g"]);
            
        }
    }
}
