/*
 * Builds a Monitoring80 energy-performance record from a building model and the NTA8800
 * calculation results, filling MonitoringFile in place. It first adds up usage-function areas
 * across all climate and calculation zones. From those it finds the dominant function and an
 * area-weighted set of label class thresholds. Those values then drive the building class, use
 * percentages, building category, label class and label threshold table. Activity data read early
 * (registration reason, survey initiator, survey type, surveyor and registrator) is reused further
 * down for identification, survey sources and survey method. Energy totals per carrier are summed
 * from zone and hot-water results before they are converted into gas volume and heat quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using GalreLin;
using GalreLin.Aktiviteiten;
using Regelgeving.Common;
using Regelgeving.Export.Monitoring80;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800Data.OverigeBouwkundigeElementen;
using Regelgeving.NTA8800Data.SchilBouwkundigeElementen;
using Regelgeving.NTA8800Data.ZoneTypen;
using Property = GalreLin.Property;

namespace Regelgeving.Export.GeneriekeXML41
{
    internal static partial class XMLv41
    {
        /// <summary>
        /// Writes into MonitoringFile and replaces EPMeta, EPObject and EPSurvey with new objects,
        /// so existing content in those branches is not kept. NTAVersion only selects the tooling
        /// version string and the calculation type.
        /// </summary>
        internal static void FillMonitoringFile(DhGebouwModel.DhGebouwModel buildingModel,
            NTA8800Building NTABuilding, Monitoring80.Energieprestatie MonitoringFile, int NTAVersion)
        {
            DhGebouwModel.DhGebouwModel gebouwModel = buildingModel;

            // Tooling must exist before its two properties are set on the next lines, so it is
            // created inside the EPMeta initializer.
            MonitoringFile.EPMeta = new EnergieprestatieEPMeta
            {
                Version = Monitoring80.Version.Item800,
                Country = Country.NL,
                Tooling = new EnergieprestatieEPMetaTooling()
            };
            // The vendor key and version come from helpers in the same partial class. Only the
            // version depends on NTAVersion.
            MonitoringFile.EPMeta.Tooling.VendorSoftwareKey = GiveModuleName();
            MonitoringFile.EPMeta.Tooling.VendorSoftwareVersionId = GiveModuleVersion(NTAVersion);

            MonitoringFile.EPObject = new EnergieprestatieEPObject();
            MonitoringFile.EPObject.MainBuilding = new EnergieprestatieEPObjectMainBuilding();

            // The -1 value stays in place when usageFunctions is empty or no running total is
            // positive, because the update below needs a strictly larger area.
            GebruiksfunctieEnum buildingGebruiksFuncDom = (GebruiksfunctieEnum)((-1)); // -1 is never used because . . . a building always has 1 or more functions  
            string buildingGebruiksFuncDomHoofdType = string.Empty;
            string buildingGebruiksFuncDomSubType = string.Empty;
            // Flattens every usage function of every calculation zone of every climate zone into
            // one list. The order is climate zone first, then calculation zone, and the list is
            // reused for the area totals and the TO-juli check further down.
            List<UsageFunction> usageFunctions = NTABuilding.ClimateZones.SelectMany(c => c.CalculationZones.SelectMany(z => z.UsageFunctions)).ToList();

            //determine primary gebruiksfunctie AND primary subtype (first used on building level then on calculation zone level when zone is dominant)
            double dominantArea = 0;
            // Running total of area per usage function. The same function can appear in several
            // zones and is merged into one key here.
            Dictionary<GebruiksfunctieEnum, double> funcArea = new Dictionary<GebruiksfunctieEnum, double>();
            foreach (UsageFunction function in usageFunctions)
            {
                if (!funcArea.ContainsKey(function.Function))
                {
                    funcArea.Add(function.Function, function.Area);
                }
                else
                {
                    funcArea[function.Function] += function.Area;
                }

                // Compares the running total, not the final one. The function whose total ends
                // highest wins, and on a tie the one that first reached that value wins, because
                // of the strict greater-than. Example: entries A 50, B 30, B 30 give A dominant
                // after the first entry and B after the third (60 > 50). The main type and subtype
                // come from the entry that caused the last switch.
                if (funcArea[function.Function] > dominantArea) //determine basic simmulation properties
                {
                    dominantArea = funcArea[function.Function];
                    buildingGebruiksFuncDom = function.Function;
                    buildingGebruiksFuncDomHoofdType = function.BuildingType;
                    buildingGebruiksFuncDomSubType = function.BuildingSubType;
                }
            }

            //determine label class thresholds
            double totalArea = funcArea.Values.Sum();
            // Maps each of the twelve label class keys to an area-weighted threshold. All keys are
            // seeded with 0 so the += below always finds its key.
            Dictionary<string, double> labelAreas = new Dictionary<string, double>();
            List<string> labelClasses = new List<string>() { "a5", "a4", "a3", "a2", "a1", "a", "b", "c", "d", "e", "f", "g" };
            foreach (string labelClass in labelClasses)
            {
                labelAreas.Add(labelClass, 0.0);
            }
            // Each function's threshold counts with its share of totalArea. Example: functions of
            // 60 and 40 m² with "b" thresholds of 100 and 150 give 0.6 × 100 + 0.4 × 150 = 120.
            foreach (GebruiksfunctieEnum values in funcArea.Keys)
            {
                var labelWeight = funcArea[values] / totalArea;
                foreach (string labelClass in labelClasses)
                {
                    // DetermineLabelThreshold is called once per function per class, so the result
                    // for every class is a weighted average over all functions present.
                    labelAreas[labelClass] += labelWeight * DetermineLabelThreshold(labelClass, values);
                }
            }

            //determine main building class
            bool isResidential = NTABuilding.ClimateZones.All(c => c.CalculationZones.All(z => z.IsDomesticFunction));

            // isResidential needs every calculation zone to be domestic. With no climate zones,
            // All returns true and the building is treated as residential.
            if (!isResidential)
            {
                MonitoringFile.EPObject.MainBuilding.MainBuildingClass = BuildingClass.commercial;
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse = new EnergieprestatieEPObjectMainBuildingMainBuildingUse();
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse = new BuildingUseType();
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.UseType =
                    TranslateUseType(buildingGebruiksFuncDom);
                // Percentage of the total usage-function area held by the dominant function.
                // Example: 300 of 400 m² gives 75.
                MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.Percentage =
                    XmlExportNTA8800.MakeDecimalFromDouble2(dominantArea / totalArea * 100);
                if (funcArea.Keys.Count > 1)
                {
                    // The array has one slot per function other than the dominant one. When the
                    // dominant function is a key of funcArea, the loop fills exactly those slots.
                    MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse =
                        new BuildingUseType[funcArea.Keys.Count - 1];
                    int idx = 0;
                    foreach (var function in funcArea)
                    {
                        // Skipping the dominant key keeps idx within the array. Each secondary
                        // percentage uses the same totalArea, so primary and secondary percentages
                        // together cover all function area.
                        if (function.Key != buildingGebruiksFuncDom)
                        {
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[idx] =
                                new BuildingUseType();
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[idx].UseType =
                                TranslateUseType(function.Key);
                            MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[idx].Percentage =
                                XmlExportNTA8800.MakeDecimalFromDouble2(function.Value / totalArea * 100);
                            idx += 1;
                        }
                    }
                }

                // Non-residential buildings always report zero dwellings.
                MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "0";
            }
            else
            {
                MonitoringFile.EPObject.MainBuilding.MainBuildingClass = BuildingClass.residential;
                // The dwelling count is summed from N_woon only when every climate zone belongs to
                // a residential building. Otherwise the residential building is reported as one
                // dwelling.
                if (NTABuilding.ClimateZones.All(c => c.PartOfResidentialBuilding))
                {
                    // Example: climate zones with N_woon 4 and 6 give "10".
                    MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = NTABuilding.ClimateZones.Sum(c => c.N_woon).ToString();
                }
                else
                {
                    MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "1";
                }

            }

            // These defaults remain when no activity matches the registration check below. Later
            // code relies on them being empty and tests them with IsNullOrWhiteSpace or Contains.
            string surveyInitiator = string.Empty;
            string buildingRegistrationReason = string.Empty;
            string surveyType = string.Empty;
            DateTime buildingRegistrationDate = new DateTime();
            string buildingSurveyDate = string.Empty;
            string surveyorName = string.Empty;
            string surveyorRegistrationNummer = string.Empty;
            string registratorName = string.Empty;
            string registratorRegistrationNummer = string.Empty;

            // Every activity is visited and each matching one overwrites the values. With several
            // matching activities, the last one in the order returned by GeefAlleAktiviteiten
            // wins.
            foreach (Guid gebouwAktiviteit in gebouwModel.GeefAlleAktiviteiten())
            {
                if (RegelgevingDataExtractor.IsAktiviteitAfmelden(gebouwModel, gebouwAktiviteit))
                {
                    surveyInitiator = gebouwModel.GeefInstantieEigenschapWaarde<string>(gebouwAktiviteit, Property.ActivitySourceBuildingData, null, true, true);
                    // The reason is coalesced to an empty string because it is later used with
                    // Contains without a null check. The initiator and survey type are only used
                    // after IsNullOrWhiteSpace checks, so they may stay null.
                    buildingRegistrationReason = gebouwModel.GeefInstantieEigenschapWaarde<string>(gebouwAktiviteit, Property.ActivityReasonSubmit, null, true, true) ?? string.Empty;
                    surveyType = gebouwModel.GeefInstantieEigenschapWaarde<string>(gebouwAktiviteit, Property.ActivityLevelSurvey, null, true, true);
                    buildingRegistrationDate = gebouwModel.GeefInstantieEigenschapWaarde(gebouwAktiviteit, Property.ActivityDateRegistration, default(DateTime), true, true);
                    var surveyDate = gebouwModel.GeefInstantieEigenschapWaarde(gebouwAktiviteit, Property.ActivityDateVisit, default(DateTime), true, true);
                    // Formats the visit date as eight digits: year, month, day.
                    buildingSurveyDate = surveyDate.ToString("yyyyMMdd");
                    // If several surveyor persons are linked, each overwrites the previous one, so
                    // only the last name and number remain. The registrator loop below works the
                    // same way.
                    foreach (var surveyorAktiviteitPerson in gebouwModel.GeefAktiviteitPersonen(gebouwAktiviteit, StructureItem.ActivityPersonSurveyor))
                    {
                        surveyorName = Analysis.ReadPropertyString(gebouwModel, surveyorAktiviteitPerson, Property.PersonName, "");
                        surveyorRegistrationNummer = Analysis.ReadPropertyString(gebouwModel, surveyorAktiviteitPerson, Property.PersonRegistrationNumber, "");
                    }
                    foreach (var registratorAktiviteitPerson in gebouwModel.GeefAktiviteitPersonen(gebouwAktiviteit, StructureItem.ActivityPersonRegistrator))
                    {
                        registratorName = Analysis.ReadPropertyString(gebouwModel, registratorAktiviteitPerson, Property.PersonName, "");
                        registratorRegistrationNummer = Analysis.ReadPropertyString(gebouwModel, registratorAktiviteitPerson, Property.PersonRegistrationNumber, "");
                    }

                }
            }

            // Only the first building returned is used for location data. When there is none,
            // ObjectLocation is not created at all.
            var gebouwen = gebouwModel.GeefAlleGebouwen();
            if (gebouwen.Count > 0)
            {
                Guid buildingEnvGuid = gebouwen[0];
                MonitoringFile.EPObject.MainBuilding.ObjectLocation = new ObjectLocationType();
                string bagidResidence = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingBAGIDResidence, null, true, true);
                string bagidBuilding = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingBAGIDBuilding, null, true, true);
                string buildingZipCode = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingZipCode, null, true, true);
                string buildingNumber = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingNumber, null, true, true);
                // Each identification scheme needs both of its parts to be non-blank. Otherwise
                // that identification is left out, while the other can still be written.
                bool BAGIdAvailable = !string.IsNullOrWhiteSpace(bagidResidence) && !string.IsNullOrWhiteSpace(bagidBuilding);
                bool TPGIdAvailable = !string.IsNullOrWhiteSpace(buildingZipCode) && !string.IsNullOrWhiteSpace(buildingNumber);

                //ProvisionalIdentification: only in case of oplevering or omgevingsvergunningen
                if (buildingRegistrationReason.Contains("omgevingsvergunning"))
                {
                    // The "omgevingsvergunning" test is checked first, so a reason containing both
                    // keywords takes this branch. Here the provisional identification is only
                    // created when both the building name and the project name are non-blank.
                    string projectObject = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingName, null, true, true);
                    string projectName = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingProjectName, null, true, true);
                    if (!string.IsNullOrWhiteSpace(projectObject) && !string.IsNullOrWhiteSpace(projectName))
                    {
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification = new ProvisionalIdentificationType();
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectName = projectName;
                        MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectObject = projectObject;
                    }
                }
                else if (buildingRegistrationReason.Contains("oplevering") && !string.IsNullOrWhiteSpace(NTABuilding.ProvisionalId))
                {
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification = new ProvisionalIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProvisionalId = NTABuilding.ProvisionalId;
                }

                //BAGIdentification
                if (BAGIdAvailable)
                {
                    // The BAG identifiers are written as single-element arrays, one residence and
                    // one building id.
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification = new BAGIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId = new string[1];
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId[0] = bagidResidence;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId = new string[1];
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId[0] = bagidBuilding;
                }
                // The letter and addition are read only when zip code and number are present, and
                // are written even if they are null.
                if (TPGIdAvailable)
                {
                    //TPGIdentification
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification = new TPGIdentificationType();
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.ZipCode = buildingZipCode;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Number = buildingNumber;
                    // This value is written to Addition and the letter value to Letter, so the
                    // pairing crosses over on the next two lines.
                    string buildingNumberExtension = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingNumberExtension, null, true, true);
                    string buildingNumberLetter = gebouwModel.GeefInstantieEigenschapWaarde<string>(buildingEnvGuid, Property.BuildingNumberLetter, null, true, true);
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Letter = buildingNumberLetter;
                    MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Addition = buildingNumberExtension;
                }
            }

            // The Specified flags follow the XmlSerializer convention that an optional value-type
            // element is written only when its Specified flag is true.
            MonitoringFile.EPObject.MainBuilding.ObjectInformation = new ObjectInformationType();
            // A building category is given only when the dominant function is one of these three.
            // Any other dominant function, including the -1 value, leaves both category flags
            // false.
            if (buildingGebruiksFuncDom == GebruiksfunctieEnum.woonfunctie ||
                buildingGebruiksFuncDom == GebruiksfunctieEnum.logiesfunctie ||
                buildingGebruiksFuncDom == GebruiksfunctieEnum.woonfunctieWestersVakantiehuis)
            {
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySpecified = true;
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory =
                    TranslateBuildingCategory(NTABuilding, buildingGebruiksFuncDomHoofdType,
                        buildingGebruiksFuncDom);
                // A category supplement, taken from the dominant entry's subtype, applies only to
                // category Item7.
                if (MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory == TypeBuilding.Item7)
                {
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified =
                        true;
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplement =
                        TranslateBuildingCategorySupplement(buildingGebruiksFuncDomSubType);
                }
                else
                {
                    MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = false;
                }
            }
            else
            {
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySpecified = false;
                MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = false;
            }

            // SurfaceArea sums the floor areas A of every zone, while EffectiveSurfaceArea reuses
            // totalArea from the usage functions, so the two can differ.
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.ConstructionYear =
                NTABuilding.ConstructionYear.ToString();
            double buildingEnclosedArea =
                NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Floors.Sum(f => f.A)));
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.SurfaceArea =
                XmlExportNTA8800.MakeStringFromDouble(buildingEnclosedArea, 2);
            MonitoringFile.EPObject.MainBuilding.ObjectInformation.EffectiveSurfaceArea =
                XmlExportNTA8800.MakeStringFromDouble(totalArea, 2);

            MonitoringFile.EPSurvey = new EnergieprestatieEPSurvey();
            // Delivered energy in the results' units, tracked for four carriers only. Entries are
            // created inside the loop, so each carrier key exists once.
            Dictionary<EnergyCarrierEnum, double> deliveredEnergy = new Dictionary<EnergyCarrierEnum, double>();
            foreach (EnergyCarrierEnum Carrier in new List<EnergyCarrierEnum>()
                     { EnergyCarrierEnum.AardGas, EnergyCarrierEnum.Electricity, EnergyCarrierEnum.Solar, EnergyCarrierEnum.HeatPurchased })
            {
                deliveredEnergy.Add(Carrier, 0.0);
                // Each service's E_ci per carrier holds a sequence that is summed. A zone without
                // an entry for the carrier adds 0 instead of throwing on a missing key.
                deliveredEnergy[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.E_ci.ContainsKey(Carrier) ? z.Heating.E_ci[Carrier].Sum() : 0));
                deliveredEnergy[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.E_ci.ContainsKey(Carrier) ? z.Cooling.E_ci[Carrier].Sum() : 0));
                deliveredEnergy[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.E_ci.ContainsKey(Carrier) ? z.Humidification.E_ci[Carrier].Sum() : 0));
                deliveredEnergy[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Ventilation.E_ci.ContainsKey(Carrier) ? z.Ventilation.E_ci[Carrier].Sum() : 0));
                deliveredEnergy[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Lighting.E_ci.ContainsKey(Carrier) ? z.Lighting.E_ci[Carrier].Sum() : 0));
                // Hot water comes from the building, not from the zones, so it is added once.
                deliveredEnergy[Carrier] += NTABuilding.HotWater.E_ci.ContainsKey(Carrier) ? NTABuilding.HotWater.E_ci[Carrier].Sum() : 0;
            }

            // Auxiliary energy of heating, cooling, humidification and hot water is counted as
            // electricity, whatever the carrier. Ventilation and lighting add no auxiliary term
            // here.
            deliveredEnergy[EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_aux.Sum()));
            deliveredEnergy[EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.W_aux.Sum()));
            deliveredEnergy[EnergyCarrierEnum.Electricity] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.W_aux.Sum()));
            deliveredEnergy[EnergyCarrierEnum.Electricity] += NTABuilding.HotWater.W_aux.Sum();

            // W_gen_aux_fi of heating is booked under natural gas and is therefore included in the
            // gas volume below.
            deliveredEnergy[EnergyCarrierEnum.AardGas] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_gen_aux_fi.Sum()));
            // Example: 1000 kWh gives 3600 MJ, divided by 35.17 gives about 102.36 m³.
            double deliveredEnergyGas = deliveredEnergy[EnergyCarrierEnum.AardGas] * 3.6 / 35.17; // kWh to MJ (1 kWh = 3.6 MJ); 35.17 MJ per m3 gas
            // Solar and purchased heat are combined into one value reported as ValueHeat. Example:
            // 1000 kWh gives 3.6 GJ.
            double deliveredEnergyLPG = (deliveredEnergy[EnergyCarrierEnum.Solar] + deliveredEnergy[EnergyCarrierEnum.HeatPurchased]) * 3.6 / 1000; // kWh to GJ
            MonitoringFile.EPSurvey.EnergyConsumption = new EnergieprestatieEPSurveyEnergyConsumption();
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue = new ValueElectricityType();
            // Every energy value in this block uses the m2 scale. TotalValue is the sum of E_PTot,
            // not of the carrier totals above.
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.scale = ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.dimension = ValueElectricityTypeDimension.kWh;
            MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_PTot.Sum());

            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas = new ValueGasType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.scale = ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.dimension = ValueGasTypeDimension.m3;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(deliveredEnergyGas);

            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity = new ValueElectricityType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.scale = ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.dimension =
                ValueElectricityTypeDimension.kWh;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(deliveredEnergy[EnergyCarrierEnum.Electricity]);

            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat = new ValueHeatType();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.scale = ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.dimension = ValueHeatTypeDimension.GJ;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(deliveredEnergyLPG);

            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2 = new ValueCO2Type();
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.scale = ValueElectricityTypeScale.m2;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.dimension = ValueCO2TypeDimension.kg;
            MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.CO2_Tot.Sum());

            // When there is no initiator text, all three sources are No and no Surveyor element is
            // created.
            MonitoringFile.EPSurvey.SurveySources = new EnergieprestatieEPSurveySurveySources();
            if (string.IsNullOrWhiteSpace(surveyInitiator)) //Rapport versie < 5.0 leveren geen inventarisatie informatie op, dus "nee" aannemen
            {
                MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = EpbdYesNo.No;
                MonitoringFile.EPSurvey.SurveySources.BuildingObservation = EpbdYesNo.No;
                MonitoringFile.EPSurvey.SurveySources.ClientInformation = EpbdYesNo.No;
            }
            else
            {
                // Each source is a substring test on the same initiator text, so several can be
                // Yes at once.
                MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = surveyInitiator.Contains("schriftelijk") ? EpbdYesNo.Yes : EpbdYesNo.No;
                MonitoringFile.EPSurvey.SurveySources.BuildingObservation = surveyInitiator.Contains("waarneming") ? EpbdYesNo.Yes : EpbdYesNo.No;
                MonitoringFile.EPSurvey.SurveySources.ClientInformation = surveyInitiator.Contains("opdrachtgever") ? EpbdYesNo.Yes : EpbdYesNo.No;
                // The surveyor element and the same-advisor flag are set only when both surveyor
                // name and number are non-blank. Otherwise neither is written.
                if (!string.IsNullOrWhiteSpace(surveyorName) && !string.IsNullOrWhiteSpace(surveyorRegistrationNummer))
                {
                    MonitoringFile.EPSurvey.SurveySources.Surveyor = new EnergieprestatieEPSurveySurveySourcesSurveyor();
                    MonitoringFile.EPSurvey.SurveySources.Surveyor.Name = surveyorName;
                    MonitoringFile.EPSurvey.SurveySources.Surveyor.ExamNumber = surveyorRegistrationNummer;
                    // Yes only when both name and registration number match the registrator. With
                    // no registrator found, the empty strings never match a non-blank surveyor.
                    bool fullyIdentical = surveyorName == registratorName && surveyorRegistrationNummer == registratorRegistrationNummer;
                    MonitoringFile.EPSurvey.SurveySources.OpnameEnRegistratieZelfdeAdviseur =
                        fullyIdentical ? EpbdYesNo.Yes : EpbdYesNo.No;
                }
            }

            // This test does not depend on the survey initiator, so it runs even when the sources
            // were defaulted to No.
            MonitoringFile.EPSurvey.SurveySources.Calculation =
                buildingRegistrationReason.Contains("aanvraag omgevingsvergunning") ? EpbdYesNo.Yes : EpbdYesNo.No;

            MonitoringFile.EPSurvey.Summary = new EnergieprestatieEPSurveySummary();
            // Both branches set the label class. Residential buildings use only the primary fossil
            // energy indicator, while other buildings compare it against the area-weighted
            // thresholds built above.
            if (isResidential)
            {
                MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
                MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass(NTABuilding.Results.Ewe_PTot);
            }
            else //not residential
            {
                MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
                MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass(labelAreas, NTABuilding.Results.Ewe_PTot);
            }

            // Each summary value is written with its Specified flag set to true, so the element
            // appears in the output whatever the value.
            MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefteSpecified = true;
            MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefte =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_HC_nd_ventsysC1);

            MonitoringFile.EPSurvey.Summary.IndicatorPrimaireFossieleEnergie =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_PTot);


            MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergieSpecified = true;
            // The renewable share and its requirement use MakeDecimalFromDouble1, where the other
            // summary values use the 2 variant.
            MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergie =
                XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.RER_PrenTot);

            MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergieSpecified = true;
            // Renewable energy per square metre: E_Pren_Tot divided by A_g_tot.
            MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergie =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_Pren_Tot /
                    NTABuilding.Results.A_g_tot);

            MonitoringFile.EPSurvey.Summary.EisEnergiebehoefteSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisEnergiebehoefte =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng1_requirement);

            MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergieSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergie =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng2_requirement);

            MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergieSpecified = true;
            MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergie =
                XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.Beng3_requirement);

            MonitoringFile.EPSurvey.Summary.TOjuliNTA8800Specified = true;
            MonitoringFile.EPSurvey.Summary.TOjuliNTA8800 =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TO_juli);

            // The TO-juli requirement is only written when no usage function in any zone is
            // woonfunctie or woonfunctieWestersVakantiehuis. A logiesfunctie does not suppress it.
            if (!usageFunctions.Any(f => f.Function == GebruiksfunctieEnum.woonfunctie || f.Function == GebruiksfunctieEnum.woonfunctieWestersVakantiehuis))
            {
                MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800Specified = true;
                MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800 =
                    XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TOjuli_requirement);
            }

            MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPVSpecified = true;
            MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPV =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_H_nd);

            MonitoringFile.EPSurvey.Summary.SurveyDate = buildingSurveyDate;

            MonitoringFile.EPSurvey.Summary.SurveyMethod = new EnergieprestatieEPSurveySummarySurveyMethod();
            MonitoringFile.EPSurvey.Summary.SurveyMethod.Scope = Scope.specific;
            MonitoringFile.EPSurvey.Summary.SurveyMethod.TypeCalculation = GiveCalculationType(NTAVersion);
            MonitoringFile.EPSurvey.Summary.SurveyMethod.PermitPreNTA = false;
            // A blank reason means existing building. Otherwise "oplevering" is tested before
            // "vergunning", so a reason containing both counts as nieuwbouw. Any text with
            // "vergunning", including "omgevingsvergunning", counts as vergunning.
            if (string.IsNullOrWhiteSpace(buildingRegistrationReason))
            {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = BuildingStatus.bestaand;
            }
            else
            {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = buildingRegistrationReason.Contains("oplevering") ?
                    BuildingStatus.nieuwbouw :
                    (buildingRegistrationReason.Contains("vergunning") ? BuildingStatus.vergunning : BuildingStatus.bestaand);
            }
            MonitoringFile.EPSurvey.Summary.SurveyMethod.AreaEffect = EpbdYesNo.No;
            // A missing survey type and any text containing "basis" both give the basic method.
            // Any other non-blank text gives the detailed method.
            if (string.IsNullOrWhiteSpace(surveyType))
            {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = Opnametype.Opnameprotocolbasismethode;
            }
            else
            {
                MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = surveyType.Contains("basis")
                    ? Opnametype.Opnameprotocolbasismethode
                    : Opnametype.Opnameprotocoldetailmethode;
            }

            // totEnclosedArea sums A_ls and totEnclosedVolume sums A_g. They go to
            // Verliesoppervlakte and Gebruiksoppervlakte respectively.
            double totEnclosedArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls));
            double totEnclosedVolume = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
            MonitoringFile.EPSurvey.Summary.Gebruiksoppervlakte =
                XmlExportNTA8800.MakeDecimalFromDouble2(totEnclosedVolume);
            MonitoringFile.EPSurvey.Summary.Verliesoppervlakte =
                XmlExportNTA8800.MakeDecimalFromDouble2(totEnclosedArea);
            // The compactness ratio is only computed with a positive divisor. Otherwise
            // CompactheidSpecified keeps its default false and the element is left out. Example:
            // 300 / 150 gives 2.00.
            if (totEnclosedVolume > 0)
            {
                MonitoringFile.EPSurvey.Summary.CompactheidSpecified = true;
                MonitoringFile.EPSurvey.Summary.Compactheid =
                    XmlExportNTA8800.MakeDecimalFromDouble2(totEnclosedArea / totEnclosedVolume);
            }

            MonitoringFile.EPSurvey.Summary.StandaardWoningbouwSpecified = true;
            MonitoringFile.EPSurvey.Summary.StandaardWoningbouw =
                XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Standard);

            // Fills twelve entries in the order of labelClasses: entry i pairs one Class value
            // with labelAreas[labelClasses[i]]. Adding a class means changing both this size and
            // the list above.
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen = new EnergieprestatieEPSurveySummaryLabelklassegrens[12];
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].klasse = Class.A;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a5"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].klasse = Class.A1;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a4"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].klasse = Class.A2;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a3"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].klasse = Class.A3;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a2"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].klasse = Class.A4;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a1"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].klasse = Class.A5;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["a"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].klasse = Class.B;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["b"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].klasse = Class.C;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["c"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].klasse = Class.D;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["d"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].klasse = Class.E;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["e"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].klasse = Class.F;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["f"]);
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].klasse = Class.G;
            MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].Value =
                XmlExportNTA8800.MakeDecimalFromDouble2(labelAreas["g"]);
        }
    }
}
