/*
 * Turns a building model instance graph into an NTA8800Building calculation input. It locates the
 * building, its climate zones and their calculation zones, reads envelope parts, thermal bridges,
 * floors, windows and adjacent unheated rooms, and hands installation data to the ventilation,
 * heating, cooling, hot water, humidification, production and lighting analyses.
 * AnalyseBuildingModel is the entry point: it resets the static validation collector that every
 * error and warning helper writes into, then CollectBuildingInformation walks the climate zones in
 * turn. After that walk, hot water areas and living units are rebalanced across all zones. Missing
 * values are mostly replaced by fallbacks read from other properties, and each gap is reported as
 * a warning or error item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NEN1068;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
	/// <summary>
	/// Stateless apart from the static mResults collector, so one analysis run must finish before
	/// the collected results are read.
	/// </summary>
	public class BuildingAnalysis
	{
		/* Constants */
		private const string cNTA8800 = "NTA8800";
		/// <summary>
		/// Together with cNTA8800 this tags every validation item created by GenerateError and
		/// GenerateWarning, so callers can group the messages of this analysis.
		/// </summary>
		private const string cNTA8800ANALYSIS = "gebouwanalyse";
		/// <summary>
		/// Boundary types that make a part count as zone envelope: facades, roofs, windows, doors,
		/// panels and floors whose AdjacentTo is not in this list are dropped by the filters in
		/// CollectCalculationZonesData.
		/// </summary>
		private static List<BegrenzingTypeEnum> cOutsideTypes = new List<BegrenzingTypeEnum>{ BegrenzingTypeEnum.NietVerwarmdeRuimte, BegrenzingTypeEnum.Grond, BegrenzingTypeEnum.Buitenlucht, BegrenzingTypeEnum.Serre, BegrenzingTypeEnum.Water, BegrenzingTypeEnum.Kruipruimte };
		/* Members */
		private static RegelgevingValidatie mResults;

		public static NTA8800Building AnalyseBuildingModel(DhInstantiesModel Model, Guid BuildingId, out RegelgevingValidatie Results)
		{
			// Assigned first so the out parameter is set even on the early return below; on the
			// normal path it is replaced by mResults.
			Results = new RegelgevingValidatie();
			if (Model == null)
			{
				// With no model there is nothing to walk, so the caller gets a single error item
				// and a null building.
				Results.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Geen model gevonden om door te rekenen", cNTA8800, cNTA8800ANALYSIS, null));
				return null;
			}
			// Must be reset before CollectBuildingInformation, because every helper reports
			// through mResults rather than through a parameter.
			mResults = new RegelgevingValidatie();
			NTA8800Building Building = CollectBuildingInformation(Model, BuildingId);
			// The caller receives the same instance the helpers filled, so it holds every error
			// and warning raised during the walk.
			Results = mResults;
			return Building;
		}

		/// <summary>
		/// Drives the whole collection for one building and always returns a building object; when
		/// no building id can be found it returns an empty one with an error item. For each climate
		/// zone it reads zone data, fills gaps from the calculation zones, collects the
		/// installation systems, derives area fractions, and splits hot water areas. After the loop
		/// it rebalances bathroom, kitchen and hot water areas against the total calculation zone
		/// area and spreads living units over the domestic zones.
		/// </summary>
		private static NTA8800Building CollectBuildingInformation(DhInstantiesModel Model, Guid BuildingId)
		{
			NTA8800Building Building = new NTA8800Building();
			// An empty id means the caller did not choose a building, so the building is resolved
			// from the model instead.
			if (BuildingId == Guid.Empty)
			{
				// Bepaal gebouw startend bij rekenzone
				BuildingId = Analysis.GetBuildingId(Model);
			}
			if (BuildingId != Guid.Empty)
			{
				Building.BuildingId = BuildingId;
				CollectBuildingProperties(Model, Building);
				CollectRegistrationProperties(Model, Building);
				// A combination building is treated like a residential one here; this flag changes
				// the f_gebouw and hot water area rules below and is passed to every zone.
				bool IsResidentialBuilding = RegelgevingDataExtractor.IsWoongebouw(Model, Building.BuildingId) || RegelgevingDataExtractor.IsCombinatiegebouw(Model, Building.BuildingId);
				// Despite the names, these two totals sum the bathroom and kitchen area shares
				// (A_g_si_bathroom, A_g_si_kitchen) over all climate zones, for the rebalancing
				// after the loop.
				double TotalBathroomLength = 0;
				double TotalKitchenLength = 0;
				foreach (Guid ClimateZoneId in GetBuildingClimateZones(Model, Building))
				{
					ClimateZone ClimateZone = CollectClimateZoneProperties(Model, ClimateZoneId, IsResidentialBuilding);
					DhBasisGuidLijst SystemIds, ZoneIds;
					double ZoneHeight;
					Dictionary<Guid, DhBasisGuidLijst> ConstructionPanelIds;
					// Yields the system ids, the calculation zone ids, the height of the
					// installation room and the panel ids per roof or calculation construction,
					// all for this climate zone only.
					GetSystemsAndZones(Model, ClimateZoneId, out SystemIds, out ZoneIds, out ZoneHeight, out ConstructionPanelIds);
					List<CalculationZone> CalculationZones = CollectCalculationZonesData(Model, Building, ZoneIds, IsResidentialBuilding);
					// Kept separately because the ventilation analysis receives both the climate
					// zone area and this calculated sum.
					double SumZoneAg = CalculationZones.Sum(x => x.A_g);
					// A climate zone without its own usage area or floor count takes the totals of
					// its calculation zones; for example, zones of 60 and 40 m² give A_g 100.
					if (ClimateZone.A_g <= 0)
					{
						ClimateZone.A_g = SumZoneAg;
					}
					if (ClimateZone.NumberOfFloors <= 0)
					{
						ClimateZone.NumberOfFloors = CalculationZones.Sum(x => x.NumberOfFloors);
					}

					// The zone is added before CollectBuildingZoneProperties runs, so that call
					// sees every climate zone processed so far; after the last iteration the
					// building values reflect all zones.
					Building.ClimateZones.Add(ClimateZone);
					ClimateZone.CalculationZones.AddRange(CalculationZones);
					CollectBuildingZoneProperties(Model, Building);

					// True when at least one calculation zone is domestic; the hot water analysis
					// uses it to choose domestic rules.
					bool DomesticFunction = CalculationZones.Count(x => x.IsDomesticFunction) > 0;
					ClimateZone.VentilationInput = VentilationAnalysis.CollectVentilationSystem(Model, ClimateZone.ClimateZoneId, ClimateZone.A_g, SumZoneAg, SystemIds, mResults);
					Guid HeatSupplySystemId;
					// Ventilation is collected first because heating and hot water both take the
					// ventilation input; heating also returns the heat supply system id that
					// cooling needs next.
					ClimateZone.HeatingInput = HeatingAnalysis.CollectHeatingSystem(Model, SystemIds, ClimateZone.VentilationInput, ZoneHeight, mResults, out HeatSupplySystemId);
					ClimateZone.CoolingInput = CoolingAnalysis.CollectCoolingSystem(Model, SystemIds, HeatSupplySystemId, mResults);
					ClimateZone.HotWaterInput = HotWaterAnalysis.CollectHotWaterSystems(Model, SystemIds, ClimateZone.VentilationInput, DomesticFunction, ClimateZone.A_g, mResults);
					ClimateZone.HumidificationInput = HumidificationAnalysis.CollectHumidificationSystem(Model, SystemIds, mResults);
					ClimateZone.ProductionInput = ProductionAnalysis.CollectProductionSystem(Model, SystemIds, ConstructionPanelIds, mResults);

					LightingAnalysis.CollectLightingSystem(Model, CalculationZones, mResults);

					// Candidates for the building's delivered-energy and CO2 factors are
					// generators running on electricity, or electric heat pumps whose source
					// temperature is Dompelwaarde or BodemWater.
					List<HeatingGenerator> HeatPumpGenerators = ClimateZone.HeatingInput.Generators.Where(g => g.EnergyCarrier == EnergyCarrierEnum.Elektriciteit || (g.GeneratorType == HeatingGeneratorTypeEnum.WarmtePompElektrisch && (g.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.Dompelwaarde || g.HeatPumpSourceTemperature == HeatPumpSourceTemperatureEnum.BodemWater))).ToList();
					if (HeatPumpGenerators.Count() > 0)
					{
						// Only a generator that has both factors filled is used; since this runs
						// per climate zone, a later zone with such a generator overwrites the
						// values set by an earlier one.
						HeatingGenerator HeatingGen = HeatPumpGenerators.FirstOrDefault(g => g.f_P_del_dhA > 0 && g.K_CO2_dhA > 0);
						if (HeatingGen != null)
						{
							Building.f_P_del_dhA = HeatingGen.f_P_del_dhA;
							Building.K_CO2_dhA = HeatingGen.K_CO2_dhA;
						}
					}

					// TotalArea sums the zone areas, while UsageFunctionTotalArea sums the usage
					// function areas inside them; these can differ after the extra area spread in
					// CollectZoneProperties.
					double TotalArea = ClimateZone.CalculationZones.Sum(x => x.A_g);
					double UsageFunctionTotalArea = ClimateZone.CalculationZones.Sum(x => x.UsageFunctions.Sum(y => y.Area));
					// A system area that was not read falls back to the usage function area of
					// this climate zone.
					if (ClimateZone.HeatingInput.A_g_si <= 0)
					{
						ClimateZone.HeatingInput.A_g_si = UsageFunctionTotalArea;
					}
					if (ClimateZone.CoolingInput.A_g_si <= 0)
					{
						ClimateZone.CoolingInput.A_g_si = UsageFunctionTotalArea;
					}
					// For a shared, non-individual installation in a residential building,
					// f_gebouw is the ratio of usage function area to climate zone area; for
					// example, 90 m² over 100 m² gives 0.9.
					if (IsResidentialBuilding == true && ClimateZone.HeatingInput.IndividualInstallation == false)
					{
						ClimateZone.HeatingInput.f_gebouw = UsageFunctionTotalArea / ClimateZone.A_g;
					}
					if (IsResidentialBuilding == true && ClimateZone.CoolingInput.IndividualInstallation == false)
					{
						ClimateZone.CoolingInput.f_gebouw = UsageFunctionTotalArea / ClimateZone.A_g;
					}

					// At least 1 so the area split below never divides by zero; with three hot
					// water systems of which two have a bathroom length, each of those two gets
					// half of its own A_g_si_W.
					int BathroomCount = Math.Max(1, ClimateZone.HotWaterInput.Count(h => h.BathroomLength > 0));
					int KitchenCount = Math.Max(1, ClimateZone.HotWaterInput.Count(h => h.KitchenLength > 0));
					foreach (HotWaterSystem HotWater in ClimateZone.HotWaterInput)
					{
						// A shared installation in a residential building defaults to the climate
						// zone area and keeps the area ratio as f_gebouw_si_W; any other system
						// defaults to the summed calculation zone area with a factor of 1.
						if (IsResidentialBuilding == true && HotWater.IndividualInstallation == false)
						{
							HotWater.A_g_si_W = (HotWater.A_g_si_W > 0) ? HotWater.A_g_si_W : ClimateZone.A_g;
							HotWater.f_gebouw_si_W = UsageFunctionTotalArea / HotWater.A_g_si_W;
						}
						else
						{
							HotWater.A_g_si_W = (HotWater.A_g_si_W > 0) ? HotWater.A_g_si_W : TotalArea;
							HotWater.f_gebouw_si_W = 1;
						}

						if (HotWater.BathroomLength > 0)
						{
							HotWater.A_g_si_bathroom = HotWater.A_g_si_W * (1 / (double)BathroomCount);
							TotalBathroomLength += HotWater.A_g_si_bathroom;
						}
						if (HotWater.KitchenLength > 0)
						{
							HotWater.A_g_si_kitchen = HotWater.A_g_si_W * (1 / (double)KitchenCount);
							TotalKitchenLength += HotWater.A_g_si_kitchen;
						}
					}
				}
				// Raised after all climate zones are walked, so one hot water system anywhere in
				// the building is enough to avoid it.
				if (Building.ClimateZones.Sum(c => c.HotWaterInput.Count) <= 0)
				{
					GenerateError("Geen tapwatersysteem gevonden", null);
				}
				// The reference area for the rebalancing below is the summed calculation zone area
				// of the whole building, not the climate zone areas.
				double TotalAg = Building.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_g));
				// When the bathroom shares fall short of the total area, the shortfall is added in
				// proportion to each share: TotalAg 200 with shares 60 and 40 gives Diff 100,
				// factors 0.6 and 0.4, and new shares 120 and 80, which sum to 200.
				if (TotalBathroomLength > 0 && TotalBathroomLength < TotalAg)
				{
					List<HotWaterSystem> BathroomSystems = Building.ClimateZones.SelectMany(c => c.HotWaterInput.Where(h => h.BathroomLength > 0)).ToList();
					double Diff = TotalAg - TotalBathroomLength;
					foreach (HotWaterSystem System in BathroomSystems)
					{
						double BathRoomFactor = System.A_g_si_bathroom / TotalBathroomLength;
						System.A_g_si_bathroom += Diff * BathRoomFactor;
					}
				}
				// Same proportional top-up as for bathrooms, applied to the kitchen shares of
				// every system that has a kitchen length.
				if (TotalKitchenLength > 0 && TotalKitchenLength < TotalAg)
				{
					List<HotWaterSystem> KitchenSystems = Building.ClimateZones.SelectMany(c => c.HotWaterInput.Where(h => h.KitchenLength > 0)).ToList();
					double Diff = TotalAg - TotalKitchenLength;
					foreach (HotWaterSystem System in KitchenSystems)
					{
						double KitchenFactor = System.A_g_si_kitchen / TotalKitchenLength;
						System.A_g_si_kitchen += Diff * KitchenFactor;
					}
				}

				// Only when both bathrooms and kitchens were found are the system areas themselves
				// scaled up so they sum to TotalAg; for example, 50 and 100 against 300 become 100
				// and 200.
				if (TotalBathroomLength > 0 && TotalKitchenLength > 0)
				{
					double SumArea = Building.ClimateZones.Sum(c => c.HotWaterInput.Sum(h => h.A_g_si_W));
					if (SumArea < TotalAg)
					{
						List<HotWaterSystem> HotWaterSystems = Building.ClimateZones.SelectMany(c => c.HotWaterInput).ToList();
						foreach (HotWaterSystem System in HotWaterSystems)
						{
							System.A_g_si_W = System.A_g_si_W / SumArea * TotalAg;
						}
					}
				}

				List<CalculationZone> ZoneSequence = Building.ClimateZones.SelectMany(c => c.CalculationZones).ToList();
				// The climate zone unit counts are summed so DetermineZonesNwoon can spread them
				// over the domestic calculation zones of the whole building.
				int TotalNwoon = Building.ClimateZones.Sum(c => c.N_woon);
				DetermineZonesNwoon(ZoneSequence, TotalNwoon);
			}
			else
			{
				GenerateError("Geen gebouw gevonden om door te rekenen", null);
			}
			return Building;
		}

		/// <summary>
		/// Looks up the first registration instance under the building and copies the registration
		/// number and implementation text from activities that IsAktiviteitAfmelden accepts;
		/// without a registration both fields stay unset.
		/// </summary>
		private static void CollectRegistrationProperties(DhInstantiesModel Model, NTA8800Building Building)
		{
			// Aktiviteitsregistratie ophalen
			Guid RegistrationId = Model.GeefSubInstantieInstanties(Building.BuildingId, DhDbKlasseEnum.OPRO_fiets)
									   .FirstOrDefault();
			if (RegistrationId != Guid.Empty)
			{
				DhBasisGuidLijst ActivityIds = Model.GeefInstantieSubInstanties(RegistrationId, DhDbKlasseEnum.AKTV, StructureItem.BuildingActivity);
				foreach (Guid ActivityId in ActivityIds)
				{
					// Controleer wat het type is (bij meerdere aktiviteiten wordt de laatste genomen)
					if (RegelgevingDataExtractor.IsAktiviteitAfmelden(Model, ActivityId))
					{
						Building.RegistrationId = Analysis.ReadPropertyString(Model, ActivityId, GalreLin.Property.ActivityRegistrationNumber, "");
						Building.ProvisionalId = Analysis.ReadPropertyString(Model, ActivityId, GalreLin.Property.ActivityImplementation, "");
					}
				}
			}
		}

		/// <summary>
		/// Gives each domestic zone a share of the living units in proportion to its area: zones of
		/// 60 and 40 m² with 5 units get 3 and 2. A zone holding all domestic area keeps its own
		/// N_woon, and a total of 0 or less is treated as 1.
		/// </summary>
		private static void DetermineZonesNwoon(List<CalculationZone> CalculationZones, int NrOfLivingUnits)
		{
			List<CalculationZone> DomesticZones = CalculationZones.Where(z => z.IsDomesticFunction).ToList();
			double DomesticTotalArea = DomesticZones.Sum(z => z.A_g);
			double TotalValue = (NrOfLivingUnits > 0) ? NrOfLivingUnits : 1;
			foreach (CalculationZone Zone in DomesticZones)
			{
				Zone.N_woon_zi = (DomesticTotalArea > Zone.A_g)? Zone.A_g / DomesticTotalArea * TotalValue : Zone.N_woon;
			}
		}

		/// <summary>
		/// Reads the climate zone description, usage area and number of units; a zero area or unit
		/// count is filled in later by CollectBuildingInformation or used as is.
		/// </summary>
		private static ClimateZone CollectClimateZoneProperties(DhInstantiesModel model, Guid climateZoneId, bool residentialBuilding)
		{
			var zoneOutput = new ClimateZone
			{
				ClimateZoneId = climateZoneId,
				Description = Analysis.ReadPropertyString(model, climateZoneId, PropertyIds.ZoneDescription),
				A_g = Analysis.ReadPropertyDouble(model, climateZoneId, PropertyIds.ZoneUsageArea, 0, true),
				N_woon = Analysis.ReadPropertyInteger(model, climateZoneId, PropertyIds.ZoneNumberOfUnits, 0, true),
				PartOfResidentialBuilding = residentialBuilding,
			};
			return zoneOutput;
		}

		/// <summary>
		/// Reads the building's descriptive and geometric properties and then derives the front
		/// orientation from the north direction.
		/// </summary>
		private static void CollectBuildingProperties(DhInstantiesModel Model, NTA8800Building Building)
		{
			Building.Description = Analysis.ReadPropertyString(Model, Building.BuildingId, PropertyIds.BuildingDescription);
			Building.ConstructionYear = Analysis.ReadPropertyInteger(Model, Building.BuildingId, PropertyIds.BuildingConstructionYear, 0, true);
			Building.RenovationYear = Analysis.ReadPropertyInteger(Model, Building.BuildingId, PropertyIds.BuildingRenovationYear, 0, true);
			Building.OrientationFront = DetermineOrientationFront(Model, Building);
			Building.Length = Analysis.ReadPropertyDistanceM(Model, Building.BuildingId, PropertyIds.BuildingLength);
			Building.Width = Analysis.ReadPropertyDistanceM(Model, Building.BuildingId, PropertyIds.BuildingWidth);
			Building.Height = Analysis.ReadPropertyDistanceM(Model, Building.BuildingId, PropertyIds.BuildingHeight);
			Building.Volume = Analysis.ReadPropertyDouble(Model, Building.BuildingId, PropertyIds.BuildingGrossVolume, 0, true);
			// Volume falls back from gross volume to plain volume and finally to length times
			// width times height; for example, 10 by 8 by 6 m gives 480.
			if (Building.Volume <= 0)
			{
				Building.Volume = Analysis.ReadPropertyDouble(Model, Building.BuildingId, PropertyIds.BuildingVolume, 0, true);
			}
			if (Building.Volume <= 0)
			{
				Building.Volume = Building.Length * Building.Width * Building.Height;
			}
			Building.NumberOfFloors = Analysis.ReadPropertyInteger(Model, Building.BuildingId, PropertyIds.BuildingNumberOfFloors, 0, true);
			// A missing height is reported, and it also feeds the conduit layer estimates of the
			// calculation zones, which read Building.Height.
			if (Building.Height <= 0)
			{
				GenerateError("De hoogte van het gebouw kan niet bepaald worden", Building.BuildingId);
			}
		}

		/// <summary>
		/// Maps the north direction angle, positive or negative, to a front orientation label in 45
		/// degree sectors; for example, 270 or -90 gives "Noord", 90 gives "Zuid" and 0 gives
		/// "Oost". Angles outside all listed ranges keep "onbekend".
		/// </summary>
		private static string DetermineOrientationFront(DhInstantiesModel model, NTA8800Building building)
		{
			string OrientationFront = "onbekend";
			double NorthDirection = Analysis.ReadPropertyDouble(model, building.BuildingId, Property.RoomGroupNorthDirection, 0, true);

			if (NorthDirection > 247 && NorthDirection <= 292 || NorthDirection > -113 && NorthDirection <= -68)
			{
				OrientationFront = "Noord";
			}
			else if (NorthDirection > 292 && NorthDirection <= 337 || NorthDirection > -68 && NorthDirection <= -23)
			{
				OrientationFront = "Noordoost";
			}
			else if (NorthDirection > 337 && NorthDirection <= 360 || NorthDirection > -23 && NorthDirection <= 0 || NorthDirection > 0 && NorthDirection <= 22 || NorthDirection > -360 && NorthDirection <= -338)
			{
				OrientationFront = "Oost";
			}
			else if (NorthDirection > 22 && NorthDirection <= 67 || NorthDirection > -338 && NorthDirection <= -293)
			{
				OrientationFront = "Zuidoost";
			}
			else if (NorthDirection > 67 && NorthDirection <= 112 || NorthDirection > -293 && NorthDirection <= -248)
			{
				OrientationFront = "Zuid";
			}
			else if (NorthDirection > 112 && NorthDirection <= 157 || NorthDirection > -248 && NorthDirection <= -203)
			{
				OrientationFront = "Zuidwest";
			}
			else if (NorthDirection > 157 && NorthDirection <= 202 || NorthDirection > -203 && NorthDirection <= -158)
			{
				OrientationFront = "West";
			}
			else if (NorthDirection > 202 && NorthDirection <= 247 || NorthDirection > -158 && NorthDirection < -113)
			{
				OrientationFront = "Noordwest";
			}

			return OrientationFront;
		}

		/// <summary>
		/// Sets the building area, layer, floor type, position, roof type and ground floor flag
		/// from the climate zones collected so far; it is called once per climate zone, so the last
		/// call sees all zones.
		/// </summary>
		private static void CollectBuildingZoneProperties(DhInstantiesModel Model, NTA8800Building Building)
		{
			Building.A_g = DetermineBuildingUsageArea(Model, Building);
			// A building counts as residential here when any calculation zone is domestic, which
			// differs from the model-based flag used in CollectBuildingInformation.
			bool ResidentialBuilding = Building.ClimateZones.Sum(y => y.CalculationZones.Count(x => x.IsDomesticFunction)) > 0;
			if (ResidentialBuilding)
			{
				Building.BuildingLayer = RegelgevingDataExtractor.IsWoongebouw(Model, Building.BuildingId) ? BuildingLayerEnum.WoonLaag : BuildingLayerEnum.AndereGebruiksfunctie;
				Building.FloorType = DetermineBuildingFloorType(Building);
			}
			else
			{
				// Without domestic zones the layer comes from the floor count alone: more than one
				// floor gives WoonLaag.
				Building.BuildingLayer = Building.NumberOfFloors > 1 ? BuildingLayerEnum.WoonLaag : BuildingLayerEnum.AndereGebruiksfunctie;
				Building.FloorType = FloorTypeEnum.Onbekend;
			}
			string Implementation = Analysis.ReadPropertyString(Model, Building.BuildingId, PropertyIds.BuildingImplementation);
			Building.BuildingType = Implementation;
			Building.BuildingPosition = DetermineBuildingPositionType(Building, Implementation);
			Building.RoofType = DetermineBuildingRoofType(Implementation);

			double FloorOnSoilArea = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Floors.Where(y => y.AdjacentTo == BegrenzingTypeEnum.Grond).Sum(y => y.A)));
			double TotalArea = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Floors.Sum(y => y.A)));
			// The ground floor counts as on soil when more than half of all floor area borders the
			// ground, for example 80 of 100 m² gives 0.8; with no floors at all the flag defaults
			// to true.
			Building.GroundFloorSoil = (TotalArea > 0) ? (FloorOnSoilArea / TotalArea > 0.5) : true;

			if (Building.A_g <= 0)
			{
				GenerateError("De gebruiksoppervlakte van het gebouw kan niet bepaald worden", Building.BuildingId);
			}
		}

		/// <summary>
		/// Sums the floor area of the building's sub room groups; when that sum is not positive,
		/// the climate zone areas are used instead.
		/// </summary>
		private static double DetermineBuildingUsageArea(DhInstantiesModel Model, NTA8800Building Building)
		{
			double AreaSum = 0;
			foreach (Guid BuildingPartGroupId in Model.GeefRuimtegroepSubRuimtegroepen(Building.BuildingId))
			{
				AreaSum += Analysis.ReadPropertyDouble(Model, BuildingPartGroupId, PropertyIds.RoomGroupFloorArea);
			}
			return (AreaSum > 0) ? AreaSum : Building.ClimateZones.Sum(x => x.A_g);
		}

		/// <summary>
		/// "half plat dak" and "deels plat dak" are tested before "plat dak" because that text is
		/// contained in both, so the order keeps partly flat roofs from being read as flat.
		/// </summary>
		private static RoofTypeEnum DetermineBuildingRoofType(string Implementation)
		{
			var RoofType = RoofTypeEnum.Onbekend;
			if (Implementation.Contains("hellend"))
			{
				RoofType = RoofTypeEnum.Hellend;
			}
			else if (Implementation.Contains("half plat dak") || Implementation.Contains("deels plat dak"))
			{
				RoofType = RoofTypeEnum.DeelsPlat;
			}
			else if (Implementation.Contains("plat dak"))
			{
				RoofType = RoofTypeEnum.Plat;
			}
			return RoofType;
		}

		/// <summary>
		/// Only a WoonLaag building is refined by the sub type of the first usage function of the
		/// first calculation zone in the first climate zone; any other layer gives
		/// VrijstaandVloeroppervlak, and with no usage function it stays Onbekend.
		/// </summary>
		private static FloorTypeEnum DetermineBuildingFloorType(NTA8800Building Building)
		{
			var FloorType = FloorTypeEnum.Onbekend;
			if (Building.BuildingLayer != BuildingLayerEnum.WoonLaag)
			{
				FloorType = FloorTypeEnum.VrijstaandVloeroppervlak;
			}
			else if (Building.ClimateZones.Count > 0 && Building.ClimateZones.First().CalculationZones.Count > 0 && Building.ClimateZones.First().CalculationZones.First().UsageFunctions.Count > 0)
			{
				string BuildingSubType = Building.ClimateZones.First().CalculationZones.First().UsageFunctions.First().BuildingSubType;
				if (BuildingSubType.Contains("vloer"))
				{
					FloorType = FloorTypeEnum.VrijstaandVloeroppervlak;
				}
				else if (BuildingSubType.Contains("midden"))
				{
					FloorType = FloorTypeEnum.VrijstaandMiddenVerdieping;
				}
				else if (BuildingSubType.Contains("dak"))
				{
					FloorType = FloorTypeEnum.VrijstaandDakverdieping;
				}
			}
			return FloorType;
		}

		/// <summary>
		/// The implementation text is checked first and the first usage function's sub type only
		/// when that text names no position; when neither matches, the result stays Vrijstaand.
		/// </summary>
		private static BuildingPositionEnum DetermineBuildingPositionType(NTA8800Building Building, string Implementation)
		{
			var BuildingPos = BuildingPositionEnum.Vrijstaand;
			if (Implementation.Contains("tussenligging"))
			{
				BuildingPos = BuildingPositionEnum.Tussen;
			}
			else if (Implementation.Contains("hoekligging") || Implementation.Contains("2onder1"))
			{
				BuildingPos = BuildingPositionEnum.Hoek;
			}
			else if (Implementation.Contains("vrijstaand"))
			{
				BuildingPos = BuildingPositionEnum.Vrijstaand;
			}
			else if (Building.ClimateZones.Count > 0 && Building.ClimateZones.First().CalculationZones.Count > 0 && Building.ClimateZones.First().CalculationZones.First().UsageFunctions.Count > 0)
			{
				string BuildingSubType = Building.ClimateZones.First().CalculationZones.First().UsageFunctions.First().BuildingSubType;
				if (BuildingSubType.Contains("vrijstaand"))
				{
					BuildingPos = BuildingPositionEnum.Vrijstaand;
				}
				else if (BuildingSubType.Contains("hoek") || BuildingSubType.Contains("2 onder 1"))
				{
					BuildingPos = BuildingPositionEnum.Hoek;
				}
				else if (BuildingSubType.Contains("rij") || BuildingSubType.Contains("tussen"))
				{
					BuildingPos = BuildingPositionEnum.Tussen;
				}
			}
			return BuildingPos;
		}

		/// <summary>
		/// Builds one CalculationZone per id that is a calculation zone, gathering its properties,
		/// envelope parts grouped by type and unheated neighbours, then reports gaps as warnings or
		/// errors. Ids of other kinds are skipped.
		/// </summary>
		private static List<CalculationZone> CollectCalculationZonesData(DhInstantiesModel Model, NTA8800Building Building, DhBasisGuidLijst ZoneIds, bool ResidentialBuilding)
		{
			var ZoneList = new List<CalculationZone>();
			foreach (Guid ZoneId in ZoneIds)
			{
				if (RegelgevingDataExtractor.IsRekenzone(Model, ZoneId))
				{
					var Zone = new CalculationZone();
					Zone.PartOfResidentialBuilding = ResidentialBuilding;
					// The building height is passed so CollectZoneProperties can estimate conduit
					// floor layers for non-domestic zones.
					CollectZoneProperties(Model, ZoneId, Zone, Building.Height);
					List<EnvelopePart> Parts = CollectZoneParts(Model, Zone.ZoneId);
					// Thermal bridges must be read before heat transfer values, since
					// CollectThermalBridges fills each part's bridge list and the returned flag is
					// passed to the heat transfer step.
					Zone.HasThermalBridges = CollectThermalBridges(Model, Parts);
					DetermineHeatTransferValues(Parts, Zone.HasThermalBridges);
					Zone.Facades = Parts.Where(x => x.PartType == EnvelopePartType.BouwkundigOnderdeel && cOutsideTypes.Contains(x.AdjacentTo)).ToList();
					Zone.Roofs = Parts.Where(x => x.PartType == EnvelopePartType.Dak && cOutsideTypes.Contains(x.AdjacentTo)).ToList();
					Zone.Windows = CollectNTA8800Windows(Model, Parts.Where(x => x.PartType == EnvelopePartType.TransparantOnderdeel && cOutsideTypes.Contains(x.AdjacentTo)).ToList());
					Zone.Doors = Parts.Where(x => x.PartType == EnvelopePartType.AftimmerbaarOnderdeel && cOutsideTypes.Contains(x.AdjacentTo)).ToList();
					Zone.Panels = Parts.Where(x => x.PartType == EnvelopePartType.Paneel && cOutsideTypes.Contains(x.AdjacentTo)).ToList();

					// Floors are built after Facades because the facade walls bordering the ground
					// feed the floor's wall values.
					Zone.Floors = CollectNTA8800Floors(Model, Parts.Where(x => x.PartType == EnvelopePartType.Vloer && cOutsideTypes.Contains(x.AdjacentTo)).ToList(), Zone.Facades, mResults);

					// Unheated rooms and conservatories are collected only for zones in which a
					// linear thermal bridge was found.
					if (Zone.HasThermalBridges)
					{
						Zone.UnheatedAdjacentRooms = CollectZoneUnheatedAdjacentRooms(Model, Zone, BegrenzingTypeEnum.NietVerwarmdeRuimte);
						Zone.UnheatedAdjacentConservatories = CollectZoneUnheatedAdjacentRooms(Model, Zone, BegrenzingTypeEnum.Serre);
					}

					ZoneList.Add(Zone);

					// A zone with neither facades nor windows is an error; a zone missing only
					// facades is a warning.
					if (Zone.Facades.Count <= 0 && Zone.Windows.Count <= 0)
					{
						GenerateError("Geen geveldelen en geen ramen gevonden", Zone.ZoneId);
					}
					if (Zone.Facades.Count <= 0)
					{
						GenerateWarning("Geen geveldelen gevonden", Zone.ZoneId);
					}
					else
					{
						foreach (EnvelopePart Facade in Zone.Facades.Where(x => x.Orientation == OrientationEnum.Onbekend))
						{
							GenerateWarning($"Geveldeel {Facade.Name} heeft geen oriëntatie", Facade.PartId);
						}
					}
					if (Zone.Floors.Count <= 0)
					{
						GenerateWarning("Geen vloeren gevonden", Zone.ZoneId);
					}
					if (Zone.Roofs.Count <= 0)
					{
						GenerateWarning("Geen dak gevonden", Zone.ZoneId);
					}
					else
					{
						// Only roofs inclined at 15 degrees or more are checked for orientation;
						// flatter roofs are not.
						foreach (EnvelopePart Roof in Zone.Roofs.Where(x => x.Inclination >= 15 && x.Orientation == OrientationEnum.Onbekend))
						{
							GenerateWarning($"Dak {Roof.Name} heeft geen oriëntatie", Roof.PartId);
						}
					}
					if (Zone.Windows.Count <= 0)
					{
						GenerateWarning("Geen ramen gevonden", Zone.ZoneId);
					}
					else
					{
						foreach (EnvelopePart Window in Zone.Windows.Where(x => x.Orientation == OrientationEnum.Onbekend))
						{
							GenerateWarning($"Raam {Window.Name} heeft geen oriëntatie", Window.PartId);
						}
					}
					if (Zone.Doors.Count <= 0)
					{
						GenerateWarning("Geen deur gevonden", Zone.ZoneId);
					}
					else
					{
						foreach (EnvelopePart Door in Zone.Doors.Where(x => x.Orientation == OrientationEnum.Onbekend))
						{
							GenerateWarning($"Deur {Door.Name} heeft geen oriëntatie", Door.PartId);
						}
					}
				}
			}
			return ZoneList;
		}

		/// <summary>
		/// Runs the shared heat transfer calculation on every part, passing the same thermal bridge
		/// flag to each.
		/// </summary>
		private static void DetermineHeatTransferValues(List<EnvelopePart> parts, bool hasThermalBridges)
		{
			foreach (EnvelopePart PartToCheck in parts)
			{
				Analysis.DetermineHeatTransferValues(PartToCheck, hasThermalBridges);
			}
		}

		/// <summary>
		/// Collects each distinct room that one of the zone's parts borders with the given boundary
		/// type, and reads all of that room's envelope parts without the outside filter. For a
		/// conservatory (Serre) it also scales the g_gl of the zone windows facing it by the
		/// area-weighted g_gl of the conservatory's own outside windows.
		/// </summary>
		private static List<UnheatedAdjacentRoom> CollectZoneUnheatedAdjacentRooms(DhInstantiesModel Model, CalculationZone Zone, BegrenzingTypeEnum AdjacentTo)
		{
			var RoomList = new List<UnheatedAdjacentRoom>();
			List<NTA8800Window> AdjacentWindows = Zone.Windows.Where(f => f.AdjacentTo == AdjacentTo).ToList();
			List<Guid> RoomIds = Zone.Facades.Where(f => f.AdjacentTo == AdjacentTo).Select(f => f.AdjacentRoomId).ToList();
			RoomIds.AddRange(Zone.Roofs.Where(f => f.AdjacentTo == AdjacentTo).Select(f => f.AdjacentRoomId).ToList());
			RoomIds.AddRange(Zone.Floors.Where(f => f.AdjacentTo == AdjacentTo).Select(f => f.AdjacentRoomId).ToList());
			RoomIds.AddRange(AdjacentWindows.Select(f => f.AdjacentRoomId).ToList());
			RoomIds.AddRange(Zone.Doors.Where(f => f.AdjacentTo == AdjacentTo).Select(f => f.AdjacentRoomId).ToList());
			RoomIds.AddRange(Zone.Panels.Where(f => f.AdjacentTo == AdjacentTo).Select(f => f.AdjacentRoomId).ToList());
			double WindowArea = 0;
			double WindowAreaWithGl = 0;
			// Several parts can border the same room, so duplicates are removed to build each room
			// only once.
			RoomIds = RoomIds.Distinct().ToList();
			foreach (Guid RoomId in RoomIds)
			{
				var RoomOutput = new UnheatedAdjacentRoom();
				RoomOutput.Description = Analysis.ReadPropertyString(Model, RoomId, PropertyIds.RoomDescription);
				RoomOutput.RoomId = RoomId;
				List<EnvelopePart> Parts = Analysis.CollectEnvelopeParts(Model, RoomId);
				bool HasThermalBridges = CollectThermalBridges(Model, Parts);
				DetermineHeatTransferValues(Parts, HasThermalBridges);
				RoomOutput.Facades = Parts.Where(x => x.PartType == EnvelopePartType.BouwkundigOnderdeel).ToList();
				RoomOutput.Roofs = Parts.Where(x => x.PartType == EnvelopePartType.Dak).ToList();
				RoomOutput.Windows = CollectNTA8800Windows(Model, Parts.Where(x => x.PartType == EnvelopePartType.TransparantOnderdeel).ToList());
				RoomOutput.Doors = Parts.Where(x => x.PartType == EnvelopePartType.AftimmerbaarOnderdeel).ToList();
				RoomOutput.Panels = Parts.Where(x => x.PartType == EnvelopePartType.Paneel).ToList();
				RoomOutput.Floors = CollectNTA8800Floors(Model, Parts.Where(x => x.PartType == EnvelopePartType.Vloer).ToList(), RoomOutput.Facades, mResults);
				RoomList.Add(RoomOutput);

				// For a conservatory only, the windows of the conservatory that face outside air
				// are summed by area and by g_gl times area.
				if (AdjacentTo == BegrenzingTypeEnum.Serre)
				{
					WindowArea += RoomOutput.Windows.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Buitenlucht).Sum(w => w.A);
					WindowAreaWithGl += RoomOutput.Windows.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Buitenlucht).Sum(w => w.g_gl * w.A);
				}
			}

			// Example: conservatory windows of 4 m² at 0.6 and 6 m² at 0.5 give (2.4 + 3) / 10 =
			// 0.54, and a zone window facing it with g_gl 0.7 becomes 0.378.
			if (AdjacentTo == BegrenzingTypeEnum.Serre && WindowArea > 0)
			{
				double SummedAvgGlFactor = WindowAreaWithGl / WindowArea;
				foreach (NTA8800Window W in AdjacentWindows)
				{
					W.g_gl = W.g_gl * SummedAvgGlFactor;
				}
			}

			return RoomList;
		}

		/// <summary>
		/// Replaces each part's linear thermal bridge list with the bridges found among its sub
		/// parts and returns true if any part had one. A part whose id is a building part group
		/// (BOGR) is expanded through all of its building parts first.
		/// </summary>
		private static bool CollectThermalBridges(DhInstantiesModel Model, List<EnvelopePart> Parts)
		{
			var Found = false;

			foreach (EnvelopePart Part in Parts)
			{
				Part.LineairThermalBridges = new List<ThermalBridge>();
				DhBasisGuidLijst SubPartIds = new DhBasisGuidLijst();
				if (Model.GeefInstantieType(Part.BuildingPartId) == DhDbKlasseEnum.BOGR)
				{
					foreach (Guid BuildingPartId in Model.GeefBouwdeelgroepBouwdelen(Part.BuildingPartId))
					{
						SubPartIds.AddRange(Model.GeefBouwdeelOnderdelen(BuildingPartId));
					}
				}
				else
				{
					SubPartIds = Model.GeefBouwdeelOnderdelen(Part.BuildingPartId);
				}

				foreach (Guid SubPartId in SubPartIds)
				{
					if (RegelgevingDataExtractor.IsLineaireKoudebrug(Model, SubPartId))
					{
						ThermalBridge Bridge = new ThermalBridge
						{
							Name = Model.GeefInstantieNaam(SubPartId),
							Psi = Analysis.ReadPropertyDouble(Model, SubPartId, PropertyIds.SubPartPsiValue, 0, true),
							Length = Analysis.ReadPropertyDistanceM(Model, SubPartId, PropertyIds.SubPartLength),
							Compliant = Analysis.ReadPropertyBool(Model, SubPartId, Property.PartThermalBridgeCompliant, true, true),
							Penalty = Analysis.ReadPropertyBool(Model, SubPartId, Property.PartThermalBridgePenalty, true, true),
							Source = Analysis.ReadPropertyString(Model, SubPartId, PropertyIds.SubPartType)
						};
						Part.LineairThermalBridges.Add(Bridge);
						Found = true;
					}
				}
			}
			return Found;
		}

		private static List<EnvelopePart> CollectZoneParts(DhInstantiesModel Model, Guid ZoneId)
		{
			var PartOutput = new List<EnvelopePart>();
			DhBasisGuidLijst Rooms = Analysis.CollectCalculationZoneRooms(Model, ZoneId);
			foreach (Guid RoomId in Rooms)
			{
				PartOutput.AddRange(Analysis.CollectEnvelopeParts(Model, RoomId));
			}
			return PartOutput;
		}

		/// <summary>
		/// Wraps each floor with its perimeter bridges, then adds wall-on-soil averages and, for
		/// floors above a crawl space, the crawl space resistances, ventilation and heights.
		/// Warnings and errors go to mResults, so AnalyseBuildingModel must have set it before this
		/// public method is called.
		/// </summary>
		public static List<NTA8800Floor> CollectNTA8800Floors(DhInstantiesModel Model, List<EnvelopePart> Floors, List<EnvelopePart> Walls, RegelgevingValidatie Results)
		{
			var FloorProcessedIds = new DhBasisGuidLijst();
			var Result = new List<NTA8800Floor>();
			foreach (EnvelopePart Floor in Floors)
			{
				var ExtendedFloor = new NTA8800Floor(Floor);
				ExtendedFloor.Perimeters = new List<ThermalBridge>();
				foreach (Guid BuildingPartId in Model.GeefBouwdeelOnderdelen(Floor.PartId))
				{
					// Omtrek vloeren verzamelen
					if (RegelgevingDataExtractor.IsPerimeterVloer(Model, BuildingPartId) && FloorProcessedIds.Contains(BuildingPartId) == false)
					{
						FloorProcessedIds.Add(BuildingPartId);
						ThermalBridge FoundPerimeter = CreateAndReadPerimeter(Model, BuildingPartId);
						if (FoundPerimeter != null)
						{
							ExtendedFloor.Perimeters.Add(FoundPerimeter);
						}
					}
				}
				Result.Add(ExtendedFloor);
			}

			double TotalPerimeter = Result.Sum(f => f.Perimeters.Sum(p => p.Length));
			if (TotalPerimeter <= 0)
			{
				GenerateWarning("Geen perimeter gevonden", null);
			}

			double z_bw = 0;
			double A_bw = 0;
			double R_bw = 0;
			// Walls bordering the ground are averaged by area: 10 m² at height 1.0 and Rc 2 with
			// 30 m² at height 2.0 and Rc 3 give A_bw 40, z_bw 1.75 and R_bw 2.75.
			List<EnvelopePart> WallsOnSoil = Walls.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Grond).ToList();
			if (WallsOnSoil.Count > 0)
			{
				A_bw = WallsOnSoil.Sum(w => w.A);
				z_bw = WallsOnSoil.Sum(w => w.Height * w.A) / A_bw;
				R_bw = WallsOnSoil.Sum(w => w.Rc * w.A) / A_bw;
				if (WallsOnSoil.All(w => w.Height > 0) == false)
				{
					GenerateWarning("Geen hoogte bij de wanden grenzend aan grond ingevuld", null);
				}
			}

			foreach (NTA8800Floor ExtendedFloor in Result)
			{
				// Only crawl space floors that know their neighbouring room get crawl space
				// values; the three values are zeroed first so a crawl space without walls or
				// floors keeps 0.
				if (ExtendedFloor.AdjacentTo == BegrenzingTypeEnum.Kruipruimte && ExtendedFloor.AdjacentRoomId != Guid.Empty)
				{
					List<EnvelopePart> RoomParts = Analysis.CollectEnvelopeParts(Model, ExtendedFloor.AdjacentRoomId);
					// The floor being processed is excluded so R_bf averages only the crawl
					// space's other floors.
					List<EnvelopePart> CrawlSpaceFloors = RoomParts.Where(x => x.PartType == EnvelopePartType.Vloer && x.PartId != ExtendedFloor.PartId).ToList();
					List<EnvelopePart> CrawlSpaceWalls = RoomParts.Where(x => x.PartType == EnvelopePartType.BouwkundigOnderdeel).ToList();
					ExtendedFloor.R_bf = 0;
					ExtendedFloor.R_bw = 0;
					ExtendedFloor.U_xw = 0;
					if (CrawlSpaceFloors.Count > 0)
					{
						ExtendedFloor.R_bf = CrawlSpaceFloors.Average(x => x.Rc);
					}
					if (CrawlSpaceWalls.Count > 0)
					{
						ExtendedFloor.R_bw = CrawlSpaceWalls.Average(x => x.Rc);
					}
					else
					{
						GenerateWarning("Geen kruipruimtewanden gevonden", ExtendedFloor.PartId);
					}

					ExtendedFloor.epsilon = Analysis.ReadPropertyDouble(Model, ExtendedFloor.AdjacentRoomId, PropertyIds.RoomAreaVentOpenings, 0, true);
					// Any positive ventilation opening area counts as a ventilation facility.
					ExtendedFloor.HasVentilationFacility = ExtendedFloor.epsilon > 0;
					// Bepaling z en h
					double ExtendedFloorH = ExtendedFloor.BottomHeight;
					double ExtendedFloorZ = Analysis.ReadPropertyDistanceM(Model, ExtendedFloor.AdjacentRoomId, PropertyIds.RoomFloorHeight);
					// A crawl space floor above the ground floor bottom is an error and leaves h
					// and z unset; otherwise h is the floor's bottom height and z is fixed at 0.5.
					if (ExtendedFloorZ > ExtendedFloorH)
					{
						GenerateError("Kruipruimtevloer ligt hoger dan begane grondvloer", ExtendedFloor.PartId);
					}
					else
					{
						ExtendedFloor.h = ExtendedFloorH;
						ExtendedFloor.z = 0.5;
					}
					if (ExtendedFloorH > 0)
					{
						ExtendedFloor.U_xw = 0;
						List<EnvelopePart> AirWalls = CrawlSpaceWalls.Where(w => w.AdjacentTo == BegrenzingTypeEnum.Buitenlucht).ToList();
						if (AirWalls.Count > 0)
						{
							// The outside wall U-value is computed from the average surface and
							// construction resistances of the crawl space walls that face outside
							// air.
							ExtendedFloor.U_xw = NEN1068.Formules2012.U_T(AirWalls.Average(w => w.Rsi), new List<double> { AirWalls.Average(w => w.Rc) }, AirWalls.Average(w => w.Rse));
						}
						else
						{
							GenerateWarning("Geen kruipruimtewanden grenzend aan buitenlucht gevonden", ExtendedFloor.PartId);
						}
					}
				}

				// When walls border the ground, every floor gets the soil wall averages; this also
				// overwrites the crawl space R_bw set above, while R_bf takes the floor's own Rc
				// only for floors that are not over a crawl space.
				if (WallsOnSoil.Count > 0)
				{
					if (ExtendedFloor.AdjacentTo != BegrenzingTypeEnum.Kruipruimte)
					{
						ExtendedFloor.R_bf = ExtendedFloor.Rc;
					}
					ExtendedFloor.R_bw = R_bw;
					ExtendedFloor.z_bw = z_bw;
					ExtendedFloor.A_bw = A_bw;
				}
			}
			return Result;
		}

		/// <summary>
		/// Returns null for a perimeter without positive length, so the caller adds only measured
		/// perimeters. Psi is looked up under three property keys in turn, and the first lookup
		/// that succeeds supplies the value.
		/// </summary>
		private static ThermalBridge CreateAndReadPerimeter(DhInstantiesModel Model, Guid PerimeterId)
		{
			ThermalBridge Result = null;
			double Length = Analysis.ReadPropertyDistanceM(Model, PerimeterId, PropertyIds.SubPartLength);
			if (Length > 0)
			{
				string Name = RegelgevingDataExtractor.GeefInstantieNaam(Model, PerimeterId);
				string Source = Analysis.ReadPropertyString(Model, PerimeterId, PropertyIds.SubPartType);
				double Psi;
				if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, PerimeterId, PropertyIds.SubPartPsiValue, out Psi) == false)
				{
					if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, PerimeterId, "psi-waarde", out Psi) == false)
					{
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, PerimeterId, "lineaire warmtedoorgangscoëfficiënt", out Psi);
					}
				}
				Result = new ThermalBridge();
				Result.Name = Name;
				Result.Length = Length;
				Result.Psi = Psi;
				Result.Compliant = Analysis.ReadPropertyBool(Model, PerimeterId, Property.PartThermalBridgeCompliant, true, true);
				Result.Penalty = Analysis.ReadPropertyBool(Model, PerimeterId, Property.PartThermalBridgePenalty, true, true);
				Result.Source = Source;
			}
			return Result;
		}

		/// <summary>
		/// Extends each window part with glazing values from its sub parts, obstruction and
		/// overhang geometry, summer night ventilation and sun blinds. When several sub parts
		/// match, the later one overwrites the values of the earlier one.
		/// </summary>
		private static List<NTA8800Window> CollectNTA8800Windows(DhInstantiesModel Model, List<EnvelopePart> Windows)
		{
			var Result = new List<NTA8800Window>();
			foreach (EnvelopePart Window in Windows)
			{
				string SunBlindsTypeStr = Analysis.ReadPropertyString(Model, Window.BuildingPartId, PropertyIds.WindowSunBlindsType);
				string SunBlindsControlStr = Analysis.ReadPropertyString(Model, Window.BuildingPartId, PropertyIds.WindowSunBlinds);
				NTA8800Window ExtendedWindow = new NTA8800Window(Window);
				foreach (Guid WindowSubPartId in Analysis.DetermineWindowSubParts(Model, Window.BuildingPartId))
				{
					// Glazing that is not a door gets angle, g_gl with the LTA value as fallback,
					// and the alternative and diffuse values; roof windows and skylights get only
					// angle and g_gl.
					if (RegelgevingDataExtractor.IsGlasvlak(Model, WindowSubPartId) && RegelgevingDataExtractor.IsDeur(Model, WindowSubPartId) == false)
					{
						ExtendedWindow.OpeningAngle = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowAngle, 0, true);
						ExtendedWindow.g_gl = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowGlazingGl, 0, true);
						if (ExtendedWindow.g_gl <= 0)
						{
							ExtendedWindow.g_gl = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowLTAValue, 0, true);
						}
						ExtendedWindow.g_gl_alt = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowGlazingGlAlt);
						ExtendedWindow.g_gl_dif = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowGlazingGlDif);
					}
					else if (RegelgevingDataExtractor.IsDakraam(Model, WindowSubPartId) || RegelgevingDataExtractor.IsLichtKoepel(Model, WindowSubPartId))
					{
						ExtendedWindow.OpeningAngle = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowAngle, 0, true);
						ExtendedWindow.g_gl = Analysis.ReadPropertyDouble(Model, WindowSubPartId, PropertyIds.WindowGlazingGl, 0, true);
					}
				}
				// The type is read twice because side obstructions count for cooling only when the
				// part has that flag set, and "meest ongunstig" means a full obstruction for
				// heating but none for cooling.
				ExtendedWindow.ObstructionTypeHeating = DetermineObstructionType(Model, Window.BuildingPartId, false);
				ExtendedWindow.ObstructionTypeCooling = DetermineObstructionType(Model, Window.BuildingPartId, true);
				// The current values of b_b, h_b and h_o are passed as defaults, so values set by
				// the NTA8800Window constructor stay when the property is missing.
				ExtendedWindow.b_b = Analysis.ReadPropertyDouble(Model, Window.BuildingPartId, Property.BuildingPartObstructionRelativeWidth, ExtendedWindow.b_b, true);
				ExtendedWindow.h_b = Analysis.ReadPropertyDouble(Model, Window.BuildingPartId, Property.BuildingPartObstructionRelativeHeight, ExtendedWindow.h_b, true);
				ExtendedWindow.h_o = Analysis.ReadPropertyDouble(Model, Window.BuildingPartId, Property.BuildingPartOverhangRelativeHeight, ExtendedWindow.h_o, true);
				ExtendedWindow.ObstructionDistance = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionDistance);
				ExtendedWindow.ObstructionHeight = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionHeight);
				ExtendedWindow.ObstructionLeftDepth = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionLeftDepth);
				ExtendedWindow.ObstructionLeftDistance = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionLeftDistance);
				ExtendedWindow.ObstructionLeftHeight = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionLeftHeight);
				ExtendedWindow.ObstructionRightDepth = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionRightDepth);
				ExtendedWindow.ObstructionRightDistance = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionRightDistance);
				ExtendedWindow.ObstructionRightHeight = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartObstructionRightHeight);
				ExtendedWindow.OverhangDepth = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartOverhangDepth);
				ExtendedWindow.OverhangHeight = Analysis.ReadPropertyDistanceM(Model, Window.BuildingPartId, Property.BuildingPartOverhangHeight);
				ExtendedWindow.SummerNightVentilation = SummerNightVentilationType.Geen;
				// Night ventilation values are read only when the part enables it; the path height
				// is the middle of the window, for example bottom 0.9 and height 1.2 give 1.5.
				if (Analysis.ReadPropertyBool(Model, Window.BuildingPartId, PropertyIds.SummerNightVentilation, false))
				{
					ExtendedWindow.SummerNightVentilation = DetermineSummerNightVentilationType(Model, Window.BuildingPartId);
					ExtendedWindow.A_w_max = Analysis.ReadPropertyDouble(Model, Window.BuildingPartId, PropertyIds.SummerNightVentilationThroughput, 0, true);
					ExtendedWindow.h_w_fa = Window.Height;
					ExtendedWindow.h_w_path = Window.BottomHeight + Window.Height / 2;
				}
				ExtendedWindow.SunBlinds = DetermineSunBlindsType(SunBlindsTypeStr);
				ExtendedWindow.SunBlindsColor = DetermineSunBlindsColor(SunBlindsTypeStr);
				ExtendedWindow.SunBlindsControl = DetermineSunBlindsControl(SunBlindsControlStr);
				Result.Add(ExtendedWindow);
			}
			return Result;
		}

		/// <summary>
		/// The shading text is compared with spaces removed and in lower case, so "Constante
		/// belemmering" matches "constantebelemmering". Unknown texts give Geen.
		/// </summary>
		private static TypeOfObstruction DetermineObstructionType(DhInstantiesModel Model, Guid BuildingPartId, bool Cooling)
		{
			TypeOfObstruction Result = TypeOfObstruction.Geen;
			// For heating this is always true, so side obstructions then always apply; for cooling
			// they apply only when the side obstruction cooling property is set.
			bool CoolingObstruction = !Cooling || Analysis.ReadPropertyBool(Model, BuildingPartId, Property.BuildingPartSideObstructionCooling, false);
			string ObstructionType = Analysis.ReadPropertyString(Model, BuildingPartId, PropertyIds.WindowShading).Replace(" ", string.Empty).ToLower();
			if (ObstructionType == "constantebelemmering")
			{
				Result = TypeOfObstruction.ConstanteBelemmering;
			}
			else if (ObstructionType == "constanteoverstek")
			{
				Result = TypeOfObstruction.ConstanteOverstek;
			}
			else if (CoolingObstruction && ObstructionType == "zijbelemmeringlinkerzijde")
			{
				Result = TypeOfObstruction.ZijBelemmeringLinkerzijde;
			}
			else if (CoolingObstruction && ObstructionType == "zijbelemmeringrechterzijde")
			{
				Result = TypeOfObstruction.ZijBelemmeringRechterzijde;
			}
			else if (CoolingObstruction && ObstructionType == "zijbelemmeringbeidezijden")
			{
				Result = TypeOfObstruction.ZijBelemmeringBeideZijden;
			}
			else if (ObstructionType == "volledigebelemmering")
			{
				Result = TypeOfObstruction.VolledigeBelemmering;
			}
			else if (ObstructionType == "meestongunstig")
			{
				if (Cooling)
				{
					Result = TypeOfObstruction.Geen;
				}
				else
				{
					Result = TypeOfObstruction.VolledigeBelemmering;
				}
			}
			return Result;
		}

		private static SummerNightVentilationType DetermineSummerNightVentilationType(DhInstantiesModel Model, Guid BuildingPartId)
		{
			SummerNightVentilationType SummerNightVentilation = SummerNightVentilationType.Geen;
			// "met temperatuurmeting" is tested before "automatisch", so a text that contains both
			// resolves to the more specific type.
			string ControlType = Analysis.ReadPropertyString(Model, BuildingPartId, PropertyIds.SummerNightVentilationControl).ToLower();
			if (ControlType.Contains("met temperatuurmeting"))
			{
				SummerNightVentilation = SummerNightVentilationType.MetTemperatuurMeting;
			}
			else if (ControlType.Contains("automatisch"))
			{
				SummerNightVentilation = SummerNightVentilationType.Automatisch;
			}
			else if (ControlType.Contains("handmatig"))
			{
				SummerNightVentilation = SummerNightVentilationType.Handmatig;
			}
			return SummerNightVentilation;
		}

		/// <summary>
		/// The text is matched as read, without lower casing, and the first matching word wins; no
		/// match gives GeenZomerNacht.
		/// </summary>
		private static SunBlindsControlType DetermineSunBlindsControl(string SunBlindsControlStr)
		{
			if (SunBlindsControlStr.Contains("automatisch"))
			{
				return SunBlindsControlType.Automatisch;
			}
			else if (SunBlindsControlStr.Contains("i.c.m. lichtwering"))
			{
				return SunBlindsControlType.ICMLichtwering;
			}
			else if (SunBlindsControlStr.Contains("handmatig"))
			{
				return SunBlindsControlType.Handmatig;
			}
			return SunBlindsControlType.GeenZomerNacht;
		}

		/// <summary>
		/// Checks are made in order, so a text containing both "wit" and "zwart" is Licht; anything
		/// unmatched is Onbekend.
		/// </summary>
		private static SunBlindsColorType DetermineSunBlindsColor(string SunBlindsStr)
		{
			if (SunBlindsStr.Contains("wit"))
			{
				return SunBlindsColorType.Licht;
			}
			else if (SunBlindsStr.Contains("zwart"))
			{
				return SunBlindsColorType.Donker;
			}
			else if (SunBlindsStr.Contains("onbekend"))
			{
				return SunBlindsColorType.Onbekend;
			}
			else if (SunBlindsStr.Contains("kleur"))
			{
				return SunBlindsColorType.Kleur;
			}
			return SunBlindsColorType.Onbekend;
		}

		/// <summary>
		/// First matching keyword wins; a text without any of these keywords means no sun blinds.
		/// </summary>
		private static SunBlindsType DetermineSunBlindsType(string SunBlindsStr)
		{
			if (SunBlindsStr.Contains("jaloezie"))
			{
				return SunBlindsType.Jaloezie;
			}
			else if (SunBlindsStr.Contains("gemetalliseerd"))
			{
				return SunBlindsType.GeMetaliseerd;
			}
			else if (SunBlindsStr.Contains("screen"))
			{
				return SunBlindsType.Screen;
			}
			else if (SunBlindsStr.Contains("uitvalscherm"))
			{
				return SunBlindsType.Uitvalscherm;
			}
			else if (SunBlindsStr.Contains("knikarmscherm"))
			{
				return SunBlindsType.Knikarmscherm;
			}
			else if (SunBlindsStr.Contains("rolluik"))
			{
				return SunBlindsType.Rolluik;
			}
			return SunBlindsType.Geen;
		}
		/// <summary>
		/// Reads the calculation zone's area, construction mass, ceiling, infiltration, floors and
		/// units, then builds its usage functions, spreads any other area over them, and creates
		/// vertical conduits. Missing area or usage functions are reported as errors.
		/// </summary>
		private static void CollectZoneProperties(DhInstantiesModel Model, Guid ZoneId, CalculationZone Zone, double BuildingHeight)
		{
			Zone.ZoneId = ZoneId;
			Zone.Description = Analysis.ReadPropertyString(Model, ZoneId, PropertyIds.ZoneDescription);
			Zone.A_g = Analysis.ReadPropertyDouble(Model, ZoneId, PropertyIds.ZoneUsageArea, 0, true);
			string ConstructionType = Analysis.ReadPropertyString(Model, ZoneId, PropertyIds.ZoneConstructionType);
			Zone.ConstructionMass = DetermineConstructionMass(ConstructionType);

			Zone.MassTypeFloorText = Analysis.ReadPropertyString(Model, ZoneId, Property.ConstructionMethodTypeFloor);
			Zone.MassTypeFloor = DetermineConstructionMethodTypeFloor(Zone.MassTypeFloorText);

			Zone.MassTypeWallText = Analysis.ReadPropertyString(Model, ZoneId, Property.ConstructionMethodTypeWall);
			Zone.MassTypeWall = DetermineConstructionMethodTypeWall(Zone.MassTypeWallText);



			string CeilingType = Analysis.ReadPropertyString(Model, ZoneId, PropertyIds.ZoneCeilingType);
			// Only a ceiling description containing "gesloten of verlaagd" marks the zone as
			// having a lowered ceiling.
			Zone.LoweredCeiling = CeilingType.Contains("gesloten of verlaagd");
			Zone.q_v10 = Analysis.ReadPropertyDouble(Model, ZoneId, PropertyIds.ZoneSpecificInfiltration, 0, true);
			Zone.NumberOfFloors = Analysis.ReadPropertyInteger(Model, ZoneId, PropertyIds.ZoneNumberOfFloors, 0, true);
			Zone.N_woon = Analysis.ReadPropertyInteger(Model, ZoneId, PropertyIds.ZoneNumberOfUnits, 0, true);

			double ConstructionMassArea = 0;
			double AdditionArea = 0;
			// Usage functions in this list become separate UsageFunction entries;
			// OverigeOppervlaktes is handled apart, and any other function is ignored.
			List<GebruiksfunctieEnum> SingleUsageTypes = new List<GebruiksfunctieEnum> { GebruiksfunctieEnum.Bedrijfsgebouw, GebruiksfunctieEnum.Bijeenkomstfunctie, GebruiksfunctieEnum.Celfunctie, GebruiksfunctieEnum.Cultureleindocaties, GebruiksfunctieEnum.Industriefunctie, GebruiksfunctieEnum.Kantoor, GebruiksfunctieEnum.Logiesfunctie, GebruiksfunctieEnum.Onderwijsfunctie, GebruiksfunctieEnum.Overige, GebruiksfunctieEnum.RestaurantCafe, GebruiksfunctieEnum.RestaurantCafeSnelbereidingsdeel, GebruiksfunctieEnum.Sporthal, GebruiksfunctieEnum.Sportvoorziening, GebruiksfunctieEnum.Verblijfsgebied, GebruiksfunctieEnum.Winkelfunctie };
			bool UsageFunctionFilled = true;
			foreach (Guid BuildingRoomGroupId in Model.GeefRuimtegroepSubRuimtegroepen(ZoneId))
			{
				if (RegelgevingDataExtractor.IsGebruiksfunctie(Model, BuildingRoomGroupId))
				{
					// The area including common parts is preferred; falling back to the plain area
					// also clears UsageFunctionFilled, which blocks the spread of the other area
					// below.
					double Value = Analysis.ReadPropertyDouble(Model, BuildingRoomGroupId, PropertyIds.UsageFunctionAreaInclCommon, 0, true);
					if (Value <= 0)
					{
						Value = Analysis.ReadPropertyDouble(Model, BuildingRoomGroupId, PropertyIds.UsageFunctionArea, 0, true);
						UsageFunctionFilled = false;
					}
					if (Value > 0)
					{
						GebruiksfunctieEnum UsageFunction = Analysis.DetermineUsageFunction(Model, BuildingRoomGroupId);
						// Overige oppervlakte verder verdelen over de huidige oppervlaktes
						if (UsageFunction == GebruiksfunctieEnum.OverigeOppervlaktes)
						{
							AdditionArea += Value;
						}
						// alle aparte gebruiksoppervlakten koppelen
						else if (SingleUsageTypes.Contains(UsageFunction))
						{
							var UsageFunctionOutput = new UsageFunction {
								Area = Value,
								Function = UsageFunction,
								BuildingType = Analysis.ReadPropertyString(Model, BuildingRoomGroupId, PropertyIds.UsageFunctionType),
								BuildingSubType = Analysis.ReadPropertyString(Model, BuildingRoomGroupId, PropertyIds.UsageFunctionSubType)
							};
							Zone.UsageFunctions.Add(UsageFunctionOutput);
							if (UsageFunctionOutput.Function == GebruiksfunctieEnum.Sportvoorziening)
							{
								// Only Sportvoorziening areas add up to A_g_sport.
								ConstructionMassArea += Value;
							}
						}
					}
				}
			}
			// Omver verdelen oppervlaktes alleen als alle gebruiksfuncties gevuld zijn
			if (UsageFunctionFilled && AdditionArea > 0)
			{
				// The other area is spread in proportion to each function: functions of 60 and 40
				// m² with 20 m² extra become 72 and 48.
				double TotalArea = Zone.UsageFunctions.Sum(f => f.Area);
				foreach (UsageFunction Usage in Zone.UsageFunctions)
				{
					double UsageRatio = Usage.Area / TotalArea;
					Usage.Area += AdditionArea * UsageRatio;
				}
			}

			Zone.A_g_sport = ConstructionMassArea;

			// A zone is domestic only when every usage function is Verblijfsgebied or Celfunctie;
			// with no usage functions both counts are 0, so the comparison also yields true.
			Zone.IsDomesticFunction = Zone.UsageFunctions.Count(x => x.Function == GebruiksfunctieEnum.Verblijfsgebied || x.Function == GebruiksfunctieEnum.Celfunctie) == Zone.UsageFunctions.Count();

			int VCNr = (int)Analysis.ReadPropertyDouble(Model, ZoneId, PropertyIds.ZoneNumberOfConduits, 0, true);
			ConduitType VCType = DetermineConduitType(Model, ZoneId);
			// An explicit conduit count creates that many conduits, each with the zone's floor
			// count for domestic zones or a layer count from the building height otherwise.
			if (VCNr > 0 && VCType != ConduitType.GeenDoorvoeren)
			{
				// QUATANO v5.2: aantal kanalen invullen per rekenzone
				// Is dit opgegeven dan het aantal geven anders default
				int NrOfConduitLayers = 0;
				if (Zone.IsDomesticFunction)
				{
					NrOfConduitLayers = Zone.NumberOfFloors; 
				}
				else
				{
					NrOfConduitLayers = FormulasEnergyNeeds.N_FloorLayer(BuildingHeight); 
				}
				for (int i = 0; i < VCNr; i++)
				{
					Zone.VerticalConduits.Add(new VerticalConduit { Name = "vertical conduit", N_FloorLayer = NrOfConduitLayers, Insulated = (VCType == ConduitType.GeIsoleerd) });
				}
			}
			else if (VCType != ConduitType.GeenDoorvoeren)
			{
				if (Zone.IsDomesticFunction)
				{
					if (Zone.PartOfResidentialBuilding)
					{
						Zone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = Zone.N_woon, Insulated = false });
					}
					else
					{
						Zone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = Zone.NumberOfFloors, Insulated = false });
					}
				}
				else
				{
					Zone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = (int)(BuildingHeight / 3.0), Insulated = false });
				}
			}

			if (Zone.A_g <= 0)
			{
				GenerateError("De gebruiksoppervlakte van de rekenzone kan niet bepaald worden", ZoneId);
			}
			if (Zone.UsageFunctions.Count <= 0)
			{
				GenerateError("De rekenzone heeft geen gebruiksfunctie", ZoneId);
			}
		}

		/// <summary>
		/// The text is lower cased and defaults to uninsulated; "ongeisoleerde" is tested before
		/// "geisoleerde" because the latter is contained in the former.
		/// </summary>
		private static ConduitType DetermineConduitType(DhInstantiesModel Model, Guid ZoneId)
		{
			ConduitType OutputType = ConduitType.Ongeisoleerd;
			string VC_Type = Analysis.ReadPropertyString(Model, ZoneId, PropertyIds.ZoneConduitType).ToLower();
			if (VC_Type.Contains("geen doorvoeren"))
			{
				OutputType = ConduitType.GeenDoorvoeren;
			}
			else if (VC_Type.Contains("ongeisoleerde") || VC_Type.Contains("ongeïsoleerde"))
			{
				OutputType = ConduitType.Ongeisoleerd;
			}
			else if (VC_Type.Contains("geisoleerde") || VC_Type.Contains("geïsoleerde"))
			{
				OutputType = ConduitType.GeIsoleerd;
			}
			return OutputType;
		}

		/// <summary>
		/// Spaces are removed and the text is lower cased before matching, so "250 - 500" matches
		/// "250-500"; no match gives Onbekend.
		/// </summary>
		private static ConstructionMassType DetermineConstructionMass(string ConstructionType)
		{
			ConstructionMassType TypeOutput = ConstructionMassType.Onbekend;
			string CleanConstructionType = ConstructionType.Replace(" ", string.Empty).ToLower();
			if (CleanConstructionType.Contains("<250"))
			{
				TypeOutput = ConstructionMassType.Lichtbouw;
			}
			else if (CleanConstructionType.Contains("250-500"))
			{
				TypeOutput = ConstructionMassType.Middelzwaru_250_500;
			}
			else if (CleanConstructionType.Contains("500-750"))
			{
				TypeOutput = ConstructionMassType.Middelzwaru_500_750;
			}
			else if (CleanConstructionType.Contains(">750"))
			{
				TypeOutput = ConstructionMassType.Zwarebouw;
			}
			return TypeOutput;
		}

		private static ConstructionMethodMassType DetermineConstructionMethodTypeFloor(string MethodType)
		{
			var TypeOutput = ConstructionMethodMassType.Onbekend;
			Extensions.FromStringNLFloor(ref TypeOutput, MethodType);
			return TypeOutput;
		}

		private static ConstructionMethodMassType DetermineConstructionMethodTypeWall(string MethodType)
		{
			var TypeOutput = ConstructionMethodMassType.Onbekend;
			Extensions.FromStringNLWall(ref TypeOutput, MethodType);
			return TypeOutput;
		}

		/// <summary>
		/// Returns, for one climate zone, the system ids found in installation constructions of its
		/// installation rooms, the ids of its calculation zones, and solar panel ids per roof or
		/// calculation construction. ZoneHeight is the height of the last installation room
		/// visited, or 0 if there is none.
		/// </summary>
		public static void GetSystemsAndZones(DhInstantiesModel Model, Guid ClimateZoneId, out DhBasisGuidLijst SystemIds, out DhBasisGuidLijst ZoneIds, out double ZoneHeight, out Dictionary<Guid, DhBasisGuidLijst> ConstructionPanelIds)
		{
			ZoneHeight = 0.0;
			SystemIds = new DhBasisGuidLijst();
			ConstructionPanelIds = new Dictionary<Guid, DhBasisGuidLijst>();
			ZoneIds = new DhBasisGuidLijst();
			// Zoek in installatieruimtes naar systemen
			foreach (Guid RoomId in Model.GeefRuimtegroepRuimtes(ClimateZoneId))
			{
				if (GebouwModelDataExtractor.IsInstallatieRuimte(Model, RoomId))
				{
					ZoneHeight = Analysis.ReadPropertyDistanceM(Model, RoomId, PropertyIds.RoomHeight);
					foreach (Guid ConstructionId in Model.GeefRuimteConstructies(RoomId))
					{
						if (GebouwModelDataExtractor.IsInstallatieConstructie(Model, ConstructionId))
						{
							SystemIds.AddRange(Model.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructionId));
						}
					}
				}
			}
			// Zoek in alle ruimtes van de zone naar rekenzonevloeren, paneelconstructiedelen en systemen
			foreach (Guid ZoneId in Model.GeefRuimtegroepSubRuimtegroepen(ClimateZoneId))
			{
				if (GebouwModelDataExtractor.IsRekenzone(Model, ZoneId))
				{
					ZoneIds.Add(ZoneId);
					foreach (Guid RoomId in GebouwModelDataExtractor.GeefRekenzoneRuimtes(Model, ZoneId, true, true))
					{
						foreach (Guid ConstructionId in Model.GeefRuimteConstructies(RoomId))
						{
							// Dakconstructies met panelen
							if (Model.GeefInstantieDeelObjectId(ConstructionId) == CONSO.Dakconstructie)
							{
								foreach (Guid ConstructionFillingId in Model.GeefInstantieSubInstanties(ConstructionId, DhDbKlasseEnum.BOGR, StructureItem.ConstructionFillings))
								{
									// Haal de panelen op van de construction filling
									DhBasisGuidLijst Panels = CollectSolarPanels(Model, ConstructionFillingId);
									// Haal de panelen op van iedere constructieonderdeelgroep
									foreach (Guid ConstructionCompostionGroupId in Model.GeefInstantieSubInstanties(ConstructionFillingId, DhDbKlasseEnum.BOGR, StructureItem.Composition))
									{
										Panels.AddRange(CollectSolarPanels(Model, ConstructionCompostionGroupId));
									}
									// The dictionary is keyed by construction id, so a later
									// filling or panel of the same construction replaces the list
									// stored earlier instead of adding to it.
									if (!ConstructionPanelIds.ContainsKey(ConstructionId))
									{
										ConstructionPanelIds.Add(ConstructionId, Panels);
									}
									else
									{
										ConstructionPanelIds[ConstructionId] = Panels;
									}
								}
							}
							else if (Model.GeefInstantieDeelObjectId(ConstructionId) == CONSO.RekenConstructie)
							{
								foreach (Guid FloorId in Model.GeefInstantieSubInstanties(ConstructionId, DhDbKlasseEnum.RKVL))
								{
									foreach (Guid PanelId in Model.GeefSubInstantieInstanties(FloorId, DhDbKlasseEnum.BOGR))
									{
										DhBasisGuidLijst Panels = CollectSolarPanels(Model, PanelId);
										if (!ConstructionPanelIds.ContainsKey(ConstructionId))
										{
											ConstructionPanelIds.Add(ConstructionId, Panels);
										}
										else
										{
											ConstructionPanelIds[ConstructionId] = Panels;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the panels of every top level panel group under the given building part group.
		/// </summary>
		private static DhBasisGuidLijst CollectSolarPanels(DhInstantiesModel Model, Guid BuildingPartGroupId)
		{
			var PanelList = new DhBasisGuidLijst();
			// Hoofdniveau paneelgroepen
			foreach (Guid PanelGroupId in Model.GeefInstantieSubInstanties(BuildingPartGroupId, DhDbKlasseEnum.PAGR, StructureItem.SolarPanels))
			{
				PanelList.AddRange(CollectSubSolarPanels(Model, PanelGroupId));
			}
			return PanelList;
		}

		/// <summary>
		/// Returns the panel parts directly under one panel group.
		/// </summary>
		private static DhBasisGuidLijst CollectSubSolarPanels(DhInstantiesModel Model, Guid SubPartId)
		{
			var PanelList = new DhBasisGuidLijst();
			PanelList.AddRange(Model.GeefInstantieSubInstanties(SubPartId, DhDbKlasseEnum.PAGR, StructureItem.PartPanel));
			return PanelList;
		}

		/// <summary>
		/// Only sub room groups that IsGBO accepts are searched, and only their sub zones that pass
		/// the climate zone check are returned, in model order.
		/// </summary>
		private static DhBasisGuidLijst GetBuildingClimateZones(DhInstantiesModel Model, NTA8800Building Building)
		{
			var ClimateZoneIds = new DhBasisGuidLijst();
			foreach (Guid BuildingPartGroupId in Model.GeefRuimtegroepSubRuimtegroepen(Building.BuildingId))
			{
				if (RegelgevingDataExtractor.IsGBO(Model, BuildingPartGroupId))
				{
					foreach (Guid ZoneId in RegelgevingDataExtractor.GeefKlimatiseringszones(Model, BuildingPartGroupId))
					{
						if (RegelgevingDataExtractor.IsKlimatiseringszone(Model, ZoneId))
						{
							ClimateZoneIds.Add(ZoneId);
						}
					}
				}
			}
			return ClimateZoneIds;
		}

		/// <summary>
		/// Writes to the shared mResults, so it must only run after AnalyseBuildingModel has
		/// created that collector; the instance id may be null for building-wide messages.
		/// </summary>
		private static void GenerateError(string Message, object InstanceId)
		{
			mResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId));
		}

		/// <summary>
		/// Same as GenerateError but with a warning result, which marks the message as not
		/// blocking.
		/// </summary>
		private static void GenerateWarning(string Message, object InstanceId)
		{
			mResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId));
		}
	}
}
