/*
 * Fills a preloaded Energieprestatie monitoring record from a building model and its NTA 8800
 * calculation results. The front-end part works out the dominant usage function by area, the
 * building class and dwelling count, the location identifiers, and the object information. The
 * back-end part totals energy use per carrier and writes the survey sources, the label class and
 * indicators, the requirements and the label class thresholds. One list of area-weighted
 * thresholds is built early and is used both to choose a non-domestic label class and to fill the
 * twelve threshold entries at the end.
 */
using LorsaLin;
using DhGebouwModel;
using GalreLin;
using Regelgeving.CommonData;
using Regelgeving.Export.Xml;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Regelgeving.Export.GeneriekeXML40
{
	internal static partial class XMLv40
	{
		#region volledig energielabel

		/// <summary>
		/// Overwrites EPMeta, EPObject and EPSurvey on the passed MonitoringFile in place and
		/// returns nothing. buildingModel supplies the address, name and activity properties, and
		/// NTABuilding supplies the zones, areas and results. NTAVersion is used only to build the
		/// tooling version string.
		/// </summary>
		internal static void FillMonitoringFile(DhGebouwModel.DhGebouwModel buildingModel, NTA8800Building NTABuilding, Energieprestatie MonitoringFile, int NTAVersion)
		{
			// Short alias so the many property lookups on the building model below stay readable.
			DhGebouwModel.DhGebouwModel d = buildingModel;
			#region Front-end Part

			MonitoringFile.EPMeta = new EnergieprestatieEPMeta();
			MonitoringFile.EPMeta.Version = Version.Item700;
			MonitoringFile.EPMeta.Country = Country.NL;
			MonitoringFile.EPMeta.Tooling = new EnergieprestatieEPMetaTooling();
			MonitoringFile.EPMeta.Tooling.VendorSoftwareKey = GiveModuleName();
			MonitoringFile.EPMeta.Tooling.VendorSoftwareVersionId = GiveModuleVersion(NTAVersion);
			MonitoringFile.EPObject = new EnergieprestatieEPObject();
			MonitoringFile.EPObject.MainBuilding = new EnergieprestatieEPObjectMainBuilding();
			// Starts as an enum value cast from -1, and stays so when no usage function reaches an
			// area above zero, for example when there are no usage functions at all.
			GebruiksfunctieEnum dominantUsageFunction = (GebruiksfunctieEnum) (-1);
			string dominantBuildingType = String.Empty;
			string dominantBuildingSubType = String.Empty;
			// Flattens every usage function of every calculation zone in every climate zone into
			// one list, which is used here and again for the TOjuli check near the end.
			List<UsageFunction> usageFunctions = NTABuilding.ClimateZones.SelectMany(c => c.CalculationZones.SelectMany(z => z.UsageFunctions)).ToList();
			double largestArea = 0;
			Dictionary<GebruiksfunctieEnum, double> totalAreaPerUsageFunction = new Dictionary<GebruiksfunctieEnum, double>();
			// Keeps a running total per usage function, and after each addition checks whether
			// that function's total is now the largest. Because the test is strict, a tie keeps
			// the earlier leader. The building type and subtype come from the entry that caused
			// the last takeover. Example: office 40, school 50, office 30 gives leaders office
			// (40), then school (50), then office (70), with the type taken from the third entry.
			foreach (UsageFunction uf in usageFunctions)
			{
				if (!totalAreaPerUsageFunction.ContainsKey(uf.Function))
				{
					totalAreaPerUsageFunction.Add(uf.Function, uf.Area);
				}
				else
				{
					totalAreaPerUsageFunction[uf.Function] += uf.Area;
				}
				if (totalAreaPerUsageFunction[uf.Function] > largestArea)
				{
					largestArea = totalAreaPerUsageFunction[uf.Function];
					dominantUsageFunction = uf.Function;
					dominantBuildingType = uf.BuildingType;
					dominantBuildingSubType = uf.BuildingSubType;
				}
			}
			// Sum of all accumulated areas, used as the denominator for every share and percentage
			// below.
			double allFunctionsCombinedArea = totalAreaPerUsageFunction.Values.Sum();
			Dictionary<string, double> labelClassGrenzen = new Dictionary<string, double>();
			// The order of these twelve keys matters, because the threshold entries at the end are
			// filled in this same order.
			List<string> labelClassGrenzenKeys = new List<string>
			{
				"a5",
				"a4",
				"a3",
				"a2",
				"a1",
				"a",
				"b",
				"c",
				"d",
				"e",
				"f",
				"g"
			};
			foreach (string key in labelClassGrenzenKeys)
			{
				labelClassGrenzen.Add(key, 0);
			}
			// Each threshold becomes an area-weighted average of the per-function thresholds.
			// Example: functions with 60 and 40 m2 and "b" thresholds of 100 and 150 give 0.6*100
			// + 0.4*150 = 120. With no usage functions this loop does not run and every threshold
			// stays 0.
			foreach (GebruiksfunctieEnum usageFunction in totalAreaPerUsageFunction.Keys)
			{
				double share = totalAreaPerUsageFunction[usageFunction] / allFunctionsCombinedArea;
				foreach (string key in labelClassGrenzenKeys)
				{
					labelClassGrenzen[key] += share * DetermineLabelThreshold(key, usageFunction);
				}
			}
			// True only when every calculation zone of every climate zone is domestic. All returns
			// true on empty collections, so a building without zones is also treated as domestic.
			Boolean IsDomesticBuilding = NTABuilding.ClimateZones.All(c => c.CalculationZones.All(z => z.IsDomesticFunction));
			if (!IsDomesticBuilding)
			{
				MonitoringFile.EPObject.MainBuilding.MainBuildingClass = BuildingClass.commercial;
				MonitoringFile.EPObject.MainBuilding.MainBuildingUse = new EnergieprestatieEPObjectMainBuildingMainBuildingUse();
				MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse = new BuildingUseType();
				MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.UseType = TranslateUseType(dominantUsageFunction);
				// The dominant function's share as a percentage, for example 70 of 100 m2 gives
				// 70.
				MonitoringFile.EPObject.MainBuilding.MainBuildingUse.PrimaryUse.Percentage = XmlExportNTA8800.MakeDecimalFromDouble2((largestArea / allFunctionsCombinedArea) * 100);
				if (totalAreaPerUsageFunction.Keys.Count > 1)
				{
					// The array is one shorter than the number of distinct functions, because the
					// dominant function is written as PrimaryUse and skipped in the loop below.
					MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse = new BuildingUseType[totalAreaPerUsageFunction.Keys.Count - 1];
					int secondaryIndex = 0;
					foreach (GebruiksfunctieEnum usageFunction in totalAreaPerUsageFunction.Keys)
					{
						if (usageFunction != dominantUsageFunction)
						{
							MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[secondaryIndex] = new BuildingUseType();
							MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[secondaryIndex].UseType = TranslateUseType(usageFunction);
							MonitoringFile.EPObject.MainBuilding.MainBuildingUse.SecondaryUse[secondaryIndex].Percentage = XmlExportNTA8800.MakeDecimalFromDouble2((totalAreaPerUsageFunction[usageFunction] / allFunctionsCombinedArea) * 100);
							secondaryIndex++;
						}
					}
				}
				// A non-domestic building reports its dwelling count as the string "0".
				MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "0";
			}
			else
			{
				MonitoringFile.EPObject.MainBuilding.MainBuildingClass = BuildingClass.residential;
				// The dwelling count is summed from N_woon only when every climate zone is part of
				// a residential building. Otherwise a single dwelling is reported.
				if (NTABuilding.ClimateZones.All(c => c.PartOfResidentialBuilding))
				{
					MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = NTABuilding.ClimateZones.Sum(c => c.N_woon).ToString();
				}
				else
				{
					MonitoringFile.EPObject.MainBuilding.NumberOfDwellings = "1";
				}
			}
			// Only the first building in the model provides location data. When there is no
			// building, ObjectLocation is never created.
			DhBasisGuidLijst allMainBuildings = d.GeefAlleGebouwen();
			if (allMainBuildings.Count > 0)
			{
				Guid gebouw = allMainBuildings[0];
				MonitoringFile.EPObject.MainBuilding.ObjectLocation = new ObjectLocationType();
				string BAGIDResidence = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingBAGIDResidence, null, true, true);
				string BAGIDBuilding = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingBAGIDBuilding, null, true, true);
				string ZipCode = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingZipCode, null, true, true);
				string BuildingNumber = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingNumber, null, true, true);
				// BAG identification needs both IDs, and TPG identification needs both zip code
				// and number. When both conditions hold, both blocks are written.
				Boolean BAGDataAvailable = !String.IsNullOrWhiteSpace(BAGIDResidence) && !String.IsNullOrWhiteSpace(BAGIDBuilding);
				Boolean TPGDataAvailable = !String.IsNullOrWhiteSpace(ZipCode) && !String.IsNullOrWhiteSpace(BuildingNumber);
				if (BAGDataAvailable || TPGDataAvailable)
				{
					if (BAGDataAvailable)
					{
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification = new BAGIdentificationType();
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId = new string[1];
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGResidenceId[0] = BAGIDResidence;
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId = new string[1];
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.BAGIdentification.BAGBuildingId[0] = BAGIDBuilding;
					}
					if (TPGDataAvailable)
					{
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification = new TPGIdentificationType();
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.ZipCode = ZipCode;
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Number = BuildingNumber;
						string BuildingNumberExtension = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingNumberExtension, null, true, true);
						string BuildingNumberLetter = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingNumberLetter, null, true, true);
						// String concatenation treats a null part as empty, so a letter "A" with
						// no extension gives "A", and "A" with "2" gives "A2".
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.TPGIdentification.Extension = BuildingNumberLetter + BuildingNumberExtension;
					}
				}
				else
				{
					// The provisional identification is the fallback when neither BAG nor TPG data
					// is complete. It is written only when both building name and project name are
					// present. If it is not written, ObjectLocation stays empty.
					string BuildingName = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingName, null, true, true);
					string ProjectName = d.GeefInstantieEigenschapWaarde<string>(gebouw, Property.BuildingProjectName, null, true, true);
					if (!String.IsNullOrWhiteSpace(BuildingName) && !String.IsNullOrWhiteSpace(ProjectName))
					{
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification = new ProvisionalIdentificationType();
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectName = ProjectName;
						MonitoringFile.EPObject.MainBuilding.ObjectLocation.ProvisionalIdentification.ProjectObject = BuildingName;
					}
				}
			}
			MonitoringFile.EPObject.MainBuilding.ObjectInformation = new ObjectInformationType();
			// A building category is written only when the dominant usage function is one of these
			// three. A supplement is added only when the category comes out as Item7, using the
			// subtype captured with the dominant function.
			if (dominantUsageFunction == GebruiksfunctieEnum.gezondheidszorg_voorzieningen || dominantUsageFunction == GebruiksfunctieEnum.gezondheidszorg_verpleeg || dominantUsageFunction == GebruiksfunctieEnum.sport_gebouwgebonden)
			{
				MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySpecified = true;
				MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory = TranslateBuildingCategory(NTABuilding, dominantBuildingType, dominantUsageFunction);
				if (MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategory == TypeBuilding.Item7)
				{
					MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplementSpecified = true;
					MonitoringFile.EPObject.MainBuilding.ObjectInformation.BuildingCategorySupplement = TranslateBuildingCategorySupplement(dominantBuildingSubType);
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
			MonitoringFile.EPObject.MainBuilding.ObjectInformation.ConstructionYear = NTABuilding.ConstructionYear.ToString();
			// Total usable floor area is the sum of A over all floors in all calculation zones.
			// The same two-decimal string is written to both area fields.
			double totalUsableFloorArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Floors.Sum(f => f.A)));
			MonitoringFile.EPObject.MainBuilding.ObjectInformation.SurfaceArea = XmlExportNTA8800.MakeStringFromDouble(totalUsableFloorArea, 2);
			MonitoringFile.EPObject.MainBuilding.ObjectInformation.EffectiveSurfaceArea = XmlExportNTA8800.MakeStringFromDouble(totalUsableFloorArea, 2);
			#endregion
			#region Back-end Part

			MonitoringFile.EPSurvey = new EnergieprestatieEPSurvey();
			// Every carrier key is added before it is used, so the electricity and gas additions
			// after the loop always find their keys.
			Dictionary<EnergyCarrierEnum, double> totalEnergyConsumption = new Dictionary<EnergyCarrierEnum, double>();
			foreach (var Carrier in new List<EnergyCarrierEnum> { EnergyCarrierEnum.gas, EnergyCarrierEnum.elektra, EnergyCarrierEnum.stadswarmte, EnergyCarrierEnum.koudenet })
			{
				totalEnergyConsumption.Add(Carrier, 0);
				// Each line adds one installation's per-carrier E_ci series over all zones. A
				// carrier missing from a dictionary contributes 0. Hot water is taken once at
				// building level, not per zone.
				totalEnergyConsumption[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.E_ci.ContainsKey(Carrier) ? z.Heating.E_ci[Carrier].Sum() : 0));
				totalEnergyConsumption[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.E_ci.ContainsKey(Carrier) ? z.Cooling.E_ci[Carrier].Sum() : 0));
				totalEnergyConsumption[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.E_ci.ContainsKey(Carrier) ? z.Humidification.E_ci[Carrier].Sum() : 0));
				totalEnergyConsumption[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Ventilation.E_ci.ContainsKey(Carrier) ? z.Ventilation.E_ci[Carrier].Sum() : 0));
				totalEnergyConsumption[Carrier] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Lighting.E_ci.ContainsKey(Carrier) ? z.Lighting.E_ci[Carrier].Sum() : 0));
				totalEnergyConsumption[Carrier] += NTABuilding.HotWater.E_ci.ContainsKey(Carrier) ? NTABuilding.HotWater.E_ci[Carrier].Sum() : 0;
			}
			// Auxiliary energy W_aux of heating, cooling, humidification and hot water is counted
			// as electricity. Ventilation and lighting add no W_aux here.
			totalEnergyConsumption[EnergyCarrierEnum.elektra] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_aux.Sum()));
			totalEnergyConsumption[EnergyCarrierEnum.elektra] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Cooling.W_aux.Sum()));
			totalEnergyConsumption[EnergyCarrierEnum.elektra] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Humidification.W_aux.Sum()));
			totalEnergyConsumption[EnergyCarrierEnum.elektra] += NTABuilding.HotWater.W_aux.Sum();
			// The heating W_gen_aux_fi series is counted as gas rather than electricity.
			totalEnergyConsumption[EnergyCarrierEnum.gas] += NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.Heating.W_gen_aux_fi.Sum()));
			// Example: a gas total of 1000 gives 1000 * 3.6 / 35.17, about 102.36.
			double valueGas = totalEnergyConsumption[EnergyCarrierEnum.gas] * 3.6d / 35.17d; // naar m3
			// District heating and the cold network are combined into one heat value. Example: 500
			// + 500 = 1000 gives 3.6.
			double valueHeat = (totalEnergyConsumption[EnergyCarrierEnum.stadswarmte] + totalEnergyConsumption[EnergyCarrierEnum.koudenet]) * 3.6d / 1000; // Naar GJ
			MonitoringFile.EPSurvey.EnergyConsumption = new EnergieprestatieEPSurveyEnergyConsumption();
			MonitoringFile.EPSurvey.EnergyConsumption.TotalValue = new ValueElectricityType();
			MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.scale = ValueElectricityTypeScale.m2;
			MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.dimension = ValueElectricityTypeDimension.kWh;
			// The total value comes from the E_PTot result series and not from the per-carrier
			// totals built above.
			MonitoringFile.EPSurvey.EnergyConsumption.TotalValue.Value = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_PTot.Sum());
			MonitoringFile.EPSurvey.EnergyConsumption.ValueGas = new ValueGasType();
			MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.scale = ValueElectricityTypeScale.m2;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.dimension = ValueGasTypeDimension.m3;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueGas.Value = XmlExportNTA8800.MakeDecimalFromDouble2(valueGas);
			MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity = new ValueElectricityType();
			MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.scale = ValueElectricityTypeScale.m2;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.dimension = ValueElectricityTypeDimension.kWh;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueElectricity.Value = XmlExportNTA8800.MakeDecimalFromDouble2(totalEnergyConsumption[EnergyCarrierEnum.elektra]);
			MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat = new ValueHeatType();
			MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.scale = ValueElectricityTypeScale.m2;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.dimension = ValueHeatTypeDimension.GJ;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueHeat.Value = XmlExportNTA8800.MakeDecimalFromDouble2(valueHeat);
			MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2 = new ValueCO2Type();
			MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.scale = ValueElectricityTypeScale.m2;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.dimension = ValueCO2TypeDimension.kg;
			MonitoringFile.EPSurvey.EnergyConsumption.ValueCO2.Value = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.CO2_Tot.Sum());
			var allActivities = d.GeefAlleAktiviteiten();
			string buildingBluePrint = String.Empty;
			string reasonSubmit = String.Empty;
			string levelSurvey = String.Empty;
			string registrationDate = String.Empty;
			string visitDate = String.Empty;
			// Every activity that passes IsAktiviteitAfmelden overwrites the five values, so the
			// last matching activity wins. When none matches, all five stay empty strings. A
			// default DateTime would format as "00010101".
			foreach (Guid activity in allActivities)
			{
				if (RegelgevingDataExtractor.IsAktiviteitAfmelden(d, activity))
				{
					buildingBluePrint = d.GeefInstantieEigenschapWaarde<string>(activity, Property.ActivitySourceBuildingData, null, true, true);
					reasonSubmit = d.GeefInstantieEigenschapWaarde<string>(activity, Property.ActivityReasonSubmit, null, true, true);
					levelSurvey = d.GeefInstantieEigenschapWaarde<string>(activity, Property.ActivityLevelSurvey, null, true, true);
					DateTime rawRegistrationDate = d.GeefInstantieEigenschapWaarde<DateTime>(activity, Property.ActivityDateRegistration, default(DateTime), true, true);
					DateTime rawVisitDate = d.GeefInstantieEigenschapWaarde<DateTime>(activity, Property.ActivityDateVisit, default(DateTime), true, true);
					registrationDate = rawRegistrationDate.ToString("yyyyMMdd");
					visitDate = rawVisitDate.ToString("yyyyMMdd");
				}
			}
			MonitoringFile.EPSurvey.SurveySources = new EnergieprestatieEPSurveySurveySources();
			// Without source text all three sources are No. Otherwise each is set by a
			// case-sensitive substring test on the same stored string. Calculation is Yes in every
			// case.
			if (String.IsNullOrWhiteSpace(buildingBluePrint))
			{
				MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = EpbdYesNo.No;
				MonitoringFile.EPSurvey.SurveySources.BuildingObservation = EpbdYesNo.No;
				MonitoringFile.EPSurvey.SurveySources.ClientInformation = EpbdYesNo.No;
			}
			else
			{
				MonitoringFile.EPSurvey.SurveySources.BuildingBluePrint = buildingBluePrint.Contains("schriftelijk") ? EpbdYesNo.Yes : EpbdYesNo.No;
				MonitoringFile.EPSurvey.SurveySources.BuildingObservation = buildingBluePrint.Contains("waarneming") ? EpbdYesNo.Yes : EpbdYesNo.No;
				MonitoringFile.EPSurvey.SurveySources.ClientInformation = buildingBluePrint.Contains("opdrachtgever") ? EpbdYesNo.Yes : EpbdYesNo.No;
			}
			MonitoringFile.EPSurvey.SurveySources.Calculation = EpbdYesNo.Yes;
			MonitoringFile.EPSurvey.Summary = new EnergieprestatieEPSurveySummary();

			// Domestic buildings get their class from Ewe_PTot alone. Non-domestic buildings
			// compare Ewe_PTot with the area-weighted thresholds built above.
			if (IsDomesticBuilding)
			{
				MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
				MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass(NTABuilding.Results.Ewe_PTot);
			}
			else
			{
				MonitoringFile.EPSurvey.Summary.LabelklasseSpecified = true;
				MonitoringFile.EPSurvey.Summary.Labelklasse = DetermineLabelClass(labelClassGrenzen, NTABuilding.Results.Ewe_PTot);
			}

			MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefteSpecified = true;
			MonitoringFile.EPSurvey.Summary.IndicatorEnergiebehoefte = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_HC_nd_ventsysC1);
			MonitoringFile.EPSurvey.Summary.IndicatorPrimaireFossieleEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Ewe_PTot);
			MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergieSpecified = true;
			// The renewable share is written with one decimal, while the other indicators use two.
			MonitoringFile.EPSurvey.Summary.IndicatorAandeelHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.RER_PrenTot);
			MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergieSpecified = true;
			// The renewable indicator is expressed per area by dividing E_Pren_Tot by A_g_tot.
			MonitoringFile.EPSurvey.Summary.IndicatorHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_Pren_Tot / NTABuilding.Results.A_g_tot);
			MonitoringFile.EPSurvey.Summary.EisEnergiebehoefteSpecified = true;
			MonitoringFile.EPSurvey.Summary.EisEnergiebehoefte = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng1_requirement);
			MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergieSpecified = true;
			MonitoringFile.EPSurvey.Summary.EisPrimaireFossieleEnergie = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Beng2_requirement);
			MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergieSpecified = true;
			MonitoringFile.EPSurvey.Summary.EisAandeelHernieuwbareEnergie = XmlExportNTA8800.MakeDecimalFromDouble1(NTABuilding.Results.Beng3_requirement);
			MonitoringFile.EPSurvey.Summary.TOjuliNTA8800Specified = true;
			MonitoringFile.EPSurvey.Summary.TOjuliNTA8800 = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TO_juli);
			// The TOjuli requirement is written only when no usage function anywhere in the
			// building is gezondheidszorg_verpleeg or sport_gebouwgebonden, even if that function
			// is not dominant. Otherwise its Specified flag is not set here.
			if (!usageFunctions.Any(f => f.Function == GebruiksfunctieEnum.gezondheidszorg_verpleeg || f.Function == GebruiksfunctieEnum.sport_gebouwgebonden))
			{
				MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800Specified = true;
				MonitoringFile.EPSurvey.Summary.EisTOjuliNTA8800 = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.TOjuli_requirement);
			}
			MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPVSpecified = true;
			MonitoringFile.EPSurvey.Summary.NettoWarmtevraagTbvEPV = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.E_H_nd);
			// The survey date is the visit date from the last matching activity, or an empty
			// string when no activity matched.
			MonitoringFile.EPSurvey.Summary.SurveyDate = visitDate;
			MonitoringFile.EPSurvey.Summary.SurveyMethod = new EnergieprestatieEPSurveySummarySurveyMethod();
			MonitoringFile.EPSurvey.Summary.SurveyMethod.Scope = Scope.specific;
			MonitoringFile.EPSurvey.Summary.SurveyMethod.TypeCalculation = TypeCalculation.NTA_8800;
			MonitoringFile.EPSurvey.Summary.SurveyMethod.PermitPreNTA = false;
			// Without a submit reason the building counts as existing. Otherwise "oplevering" is
			// tested before "vergunning", so a text containing both gives oplevering. Any other
			// text gives renovatie.
			if (String.IsNullOrWhiteSpace(reasonSubmit))
			{
				MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = BuildingStatus.bestaand;
			}
			else
			{
				MonitoringFile.EPSurvey.Summary.SurveyMethod.Status = reasonSubmit.Contains("oplevering") ? BuildingStatus.oplevering : reasonSubmit.Contains("vergunning") ? BuildingStatus.vergunning : BuildingStatus.renovatie;
			}
			MonitoringFile.EPSurvey.Summary.SurveyMethod.AreaEffect = EpbdYesNo.No; 
			// An empty survey level and any level containing "basis" both give the basic method.
			// Every other text gives the full protocol.
			if (String.IsNullOrWhiteSpace(levelSurvey))
			{
				MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = Opnametype.Opnameprotocolbasismethode;
			}
			else
			{
				MonitoringFile.EPSurvey.Summary.SurveyMethod.Opnametype = levelSurvey.Contains("basis") ? Opnametype.Opnameprotocolbasismethode : Opnametype.Opnameprotocol;
			}
			// Compactness is the loss area A_ls divided by usable area A_g, each summed over all
			// calculation zones.
			double totalLossSurfaceArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls));
			double totalUserAreaFunctionSurfaceArea = NTABuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
			double mainCompactness = totalUserAreaFunctionSurfaceArea > 0 ? totalLossSurfaceArea / totalUserAreaFunctionSurfaceArea : 0;
			MonitoringFile.EPSurvey.Summary.Gebruiksoppervlakte = XmlExportNTA8800.MakeDecimalFromDouble2(totalUserAreaFunctionSurfaceArea);
			MonitoringFile.EPSurvey.Summary.Verliesoppervlakte = XmlExportNTA8800.MakeDecimalFromDouble2(totalLossSurfaceArea);
			// Compactheid is written only when usable area is positive, which avoids a division by
			// zero. Example: 300 m2 of loss area over 150 m2 gives 2.00.
			if (totalUserAreaFunctionSurfaceArea > 0)
			{
				MonitoringFile.EPSurvey.Summary.CompactheidSpecified = true;
				MonitoringFile.EPSurvey.Summary.Compactheid = XmlExportNTA8800.MakeDecimalFromDouble2(totalLossSurfaceArea / totalUserAreaFunctionSurfaceArea);
			}
			MonitoringFile.EPSurvey.Summary.StandaardWoningbouwSpecified = true;
			MonitoringFile.EPSurvey.Summary.StandaardWoningbouw = XmlExportNTA8800.MakeDecimalFromDouble2(NTABuilding.Results.Standard);
			// All target values are written as 0.
			MonitoringFile.EPSurvey.Summary.StreefwaardeGevel = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeGevelpanelen = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeDak = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeVloer = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeRamen = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeDeuren = 0;
			MonitoringFile.EPSurvey.Summary.StreefwaardeLuchtdichtheid = 0;
			// The twelve entries pair index i with the i-th key of the threshold list, so Class.A
			// receives the "a5" value and Class.A5 receives the "a" value. These area-weighted
			// thresholds are written for domestic buildings as well.
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen = new EnergieprestatieEPSurveySummaryLabelklassegrens[12];
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].klasse = Class.A;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[0].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a5"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].klasse = Class.A1;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[1].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a4"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].klasse = Class.A2;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[2].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a3"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].klasse = Class.A3;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[3].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a2"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].klasse = Class.A4;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[4].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a1"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].klasse = Class.A5;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[5].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["a"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].klasse = Class.B;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[6].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["b"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].klasse = Class.C;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[7].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["c"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].klasse = Class.D;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[8].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["d"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].klasse = Class.E;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[9].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["e"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].klasse = Class.F;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[10].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["f"]);
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11] = new EnergieprestatieEPSurveySummaryLabelklassegrens();
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].klasse = Class.G;
			MonitoringFile.EPSurvey.Summary.Labelklassegrenzen[11].Value = XmlExportNTA8800.MakeDecimalFromDouble2(labelClassGrenzen["g"]);
			#endregion
		}
		#endregion
	}
}
