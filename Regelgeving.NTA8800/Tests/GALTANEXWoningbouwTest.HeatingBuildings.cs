/*
 * Builds test buildings for heating, cooling and hot-water cases, each tagged with a case code
 * passed to CreateTestBuilding. Every method takes the building's first climate zone, attaches
 * calculation zones from a zone generator, then calls Add… helpers for heating, optionally
 * cooling, hot water and ventilation, and finally overrides a few fields on the objects those
 * helpers attached. Several cases reuse another case's helper and differ only in the overrides, so
 * comparing their results isolates the effect of those fields. Nothing is shared between methods;
 * each returns a fresh building.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace Regelgeving.NTA8800.Tests
{
    using Regelgeving.CommonData;
	using Regelgeving.NTA8800Data;
	using DBBCommon;
	
	public partial class GALTANEXWoningbouwTest
	{
		#region WoningbouwTests

		#region Verwarming

		/// <summary>
		/// Warmtepomp - lucht/lucht
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203d()
		{
			// The code relies on this building already holding at least one climate zone, because
			// ClimateZones[0] is read next without a check.
			NTA8800Building building = CreateTestBuilding("EPW203d");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			// The calculation zone is attached before any system helper runs, so the helpers see a
			// climate zone that already contains it.
			cl_zone.CalculationZones.Add(zone);
			// Reuses the EPW203e heating setup; this case differs from EPW203e only in the
			// generator and design-temperature overrides below.
			AddHeatingSystemEPW203e(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);
			// The overrides come after the Add… calls so that they change the generator those
			// calls attached. Only the first generator is changed.
			cl_zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.LuchtLucht;
			cl_zone.HeatingInput.Generators[0].ImprovedDesign = false;


			// Low-temperature design: 35 supply minus 30 return gives a 5 K spread.
			cl_zone.HeatingInput.Emission.DesignSupplyTemperature = 35;
			cl_zone.HeatingInput.Emission.DesignReturnTemperature = 30;

			return building;
		}

		/// <summary>
		/// Warmtepomp - lucht/water
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203e()
		{
			// Baseline for the EPW203d, f and g variants, which use the same helper calls and then
			// change fields.
			NTA8800Building building = CreateTestBuilding("EPW203e");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203e(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		/// <summary>
		/// Warmtepomp - lucht/water - nieuwe generator, zonder EEI -> hybride warmtepomsysteem 
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203f()
		{
			NTA8800Building building = CreateTestBuilding("EPW203f");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203e(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// nieuwe generator, zonder EEI -> hybride warmtepomsysteem 
			cl_zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.GroundWater;
			// Together with the GroundWater source set above, this marks the new generator without
			// EEI that the summary calls a hybrid system.
			cl_zone.HeatingInput.Generators[0].ImprovedDesign = true;

			// Design spread 55 − 47 = 8 K, at a higher supply temperature than EPW203d.
			cl_zone.HeatingInput.Emission.DesignSupplyTemperature = 55;
			cl_zone.HeatingInput.Emission.DesignReturnTemperature = 47;
			return building;
		}

		/// <summary>
		/// Warmtepomp - aardwater/water - Radiatoren - design temp -> default rendementen
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203g()
		{
			NTA8800Building building = CreateTestBuilding("EPW203g");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203e(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// design temperatures -> rendementen volgens default methode
			cl_zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.GroundWater;
			// Changes only the first emitter to radiators. Together with the 50/42 design
			// temperatures below, this selects the default-efficiency route named in the comment
			// above.
			cl_zone.HeatingInput.Emission.Emitters[0].EmitterType = EmitterTypeEnum.Radiator;

			// 50 − 42 gives an 8 K design spread.
			cl_zone.HeatingInput.Emission.DesignSupplyTemperature = 50;
			cl_zone.HeatingInput.Emission.DesignReturnTemperature = 42;
			return building;
		}

		/// <summary>
		/// Gascombketel Bouwjaar 2011
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203j()
		{
			NTA8800Building building = CreateTestBuilding("EPW203j");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			// Uses its own heating helper instead of the EPW203e one; hot water and ventilation
			// match the other cases.
			AddHeatingSystemEPW203j(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		/// <summary>
		/// EPW 203 - Verwarming - Warmtepomp - lucht/water - meerdere rekenzones  
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203l()
		{
			// Two calculation zones share one climate zone, so the single set of systems added
			// below serves both.
			NTA8800Building building = CreateTestBuilding("EPW203l");

			ClimateZone cl_zone_bg = building.ClimateZones[0];

			CalculationZone zone_bg = GenerateTestingZoneEPW203l_bg();
			cl_zone_bg.CalculationZones.Add(zone_bg);

			CalculationZone zone_1e = GenerateTestingZoneEPW203l_1e();
			cl_zone_bg.CalculationZones.Add(zone_1e);

			// Systems are added once, after both calculation zones are attached, so they belong to
			// the climate zone that holds both.
			AddHeatingSystemEPW203l(cl_zone_bg);
			AddHotWaterSystemEPW001(cl_zone_bg);
			AddVentilationSystemEPW001(cl_zone_bg);

			return building;
		}

		/// <summary>
		/// EPW 203 - Verwarming - Warmtepomp - lucht/water - meerdere rekenzones  
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW203m()
		{
			// Same two calculation zones as EPW203l, but split over two climate zones, each with
			// its own systems.
			NTA8800Building building = CreateTestBuilding("EPW203m");

			ClimateZone cl_zone_bg = building.ClimateZones[0];
			cl_zone_bg.Description = "klimaatzone bg";
			// Each climate zone gets a usable floor area of 48, so the building's two zones total
			// 96.
			cl_zone_bg.A_g = 48;
			CalculationZone zone_bg = GenerateTestingZoneEPW203l_bg();
			cl_zone_bg.CalculationZones.Add(zone_bg);

			// Created directly rather than through CreateTestBuilding, so it carries only what is
			// set here and what the helpers below add.
			ClimateZone cl_zone_1e = new ClimateZone();
			cl_zone_1e.Description = "klimaatzone 1e";
			cl_zone_1e.A_g = 48;
			// Registered on the building before its systems are added. The building ends up with
			// two climate zones.
			building.ClimateZones.Add(cl_zone_1e);

			CalculationZone zone_1e = GenerateTestingZoneEPW203l_1e();
			cl_zone_1e.CalculationZones.Add(zone_1e);

			// Systems are added separately to each climate zone, so each has its own HeatingInput
			// and HotWaterInput list.
			AddHeatingSystemEPW203l(cl_zone_bg);
			AddHotWaterSystemEPW001(cl_zone_bg);
			AddVentilationSystemEPW001(cl_zone_bg);

			// The pump auxiliary-energy flag is set here and again for the second zone, so both
			// zones are configured the same way.
			cl_zone_bg.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = true;
			// A_g_si_W matches this climate zone's A_g of 48. The kitchen area of 96 is the sum of
			// both zones (2 × 48). The bathroom length is set to -1 here, while the second zone
			// swaps these roles.
			cl_zone_bg.HotWaterInput[0].A_g_si_W = 48;
			cl_zone_bg.HotWaterInput[0].A_g_si_kitchen = 96;
			cl_zone_bg.HotWaterInput[0].BathroomLength = -1;

			AddHeatingSystemEPW203l(cl_zone_1e);
			AddHotWaterSystemEPW001(cl_zone_1e);
			AddVentilationSystemEPW001(cl_zone_1e);

			// Mirrors the first zone, except that here the bathroom area is 96 and the kitchen
			// length is -1.
			cl_zone_1e.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = true;
			cl_zone_1e.HotWaterInput[0].A_g_si_W = 48;
			cl_zone_1e.HotWaterInput[0].A_g_si_bathroom = 96;
			cl_zone_1e.HotWaterInput[0].KitchenLength = -1;

			return building;
		}
		/// <summary>
		/// Uses its own heating helper; hot water and ventilation match the base case.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW203o()
		{
			NTA8800Building building = CreateTestBuilding("EPW203o");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203o(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		/// <summary>
		/// Uses its own heating and ventilation helpers; only hot water is shared with the base
		/// case.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW203q()
		{
			NTA8800Building building = CreateTestBuilding("EPW203q");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203q(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW203q(cl_zone);

			return building;
		}

		/// <summary>
		/// Reference case for EPW204b and EPW204i, which call the same heating helper and then
		/// override fields.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204a()
		{
			NTA8800Building building = CreateTestBuilding("EPW204a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}
		/// <summary>
		/// Same calls as EPW204a; only the carrier and factor overrides below differ.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204b()
		{
			NTA8800Building building = CreateTestBuilding("EPW204b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Switches the carrier to Hout. The generator's f_Pren_dhA is 0.3, while f_P_del_dhA
			// and K_CO2_dhA are set on the building itself, not on the generator.
			cl_zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Hout;
			cl_zone.HeatingInput.Generators[0].f_Pren_dhA = 0.3;
			building.f_P_del_dhA = 0.5;
			building.K_CO2_dhA = 0.1;

			return building;
		}
		/// <summary>
		/// Uses its own heating helper and no overrides.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204c()
		{
			NTA8800Building building = CreateTestBuilding("EPW204c");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204c(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}
		/// <summary>
		/// Uses its own heating helper and no overrides.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204d()
		{
			NTA8800Building building = CreateTestBuilding("EPW204d");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204d(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		/// <summary>
		/// Uses its own heating helper and no overrides.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204f()
		{
			NTA8800Building building = CreateTestBuilding("EPW204f");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204f(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		/// <summary>
		/// Identical to EPW204b except for Use_f_prac, so comparing the two results shows the
		/// effect of that flag alone.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW204i()
		{
			NTA8800Building building = CreateTestBuilding("EPW204i");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW204a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			cl_zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Hout;
			cl_zone.HeatingInput.Generators[0].f_Pren_dhA = 0.3;
			// The only setting that differs from EPW204b.
			cl_zone.HeatingInput.Generators[0].Use_f_prac = true;
			building.f_P_del_dhA = 0.5;
			building.K_CO2_dhA = 0.1;

			return building;
		}

		/// <summary>
		/// Places one calculation zone inside a larger residential building whose heating is shared
		/// by several dwellings.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW205a()
		{
			NTA8800Building building = CreateTestBuilding("EPW205a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW205a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			building.BuildingPosition = BuildingPositionEnum.Tussen;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Begane_grond_met_kruipruimte;
			((Building)building).A_g = 384;
			((Building)building).Height = 10.8;
			((Building)building).NumberOfFloors = 4;
			// The climate zone's A_g equals the building's 384. With N_woon = 4 below this gives
			// 384 / 4 = 96 per dwelling. The height of 10.8 over 4 floors gives 2.7 per floor.
			cl_zone.A_g = 384;
			// Replaces the calculation zone's floor list with an empty one.
			cl_zone.CalculationZones[0].Floors = new List<NTA8800Floor>();
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 4;
			// Reads the first vertical conduit without a check, so the zone from
			// GenerateTestingZoneEPW001 must already contain one.
			cl_zone.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;

			// The building share is the zone area over the climate-zone area; for example, a 96
			// zone gives 96 / 384 = 0.25. It must run after cl_zone.A_g is set above, or it would
			// divide by the earlier value.
			cl_zone.HeatingInput.f_gebouw = zone.A_g / cl_zone.A_g;
			// Marks the heating as not individual, which fits the shared building share set just
			// above.
			cl_zone.HeatingInput.IndividualInstallation = false;
			// The hot-water area is the zone's own area, not the climate zone's 384.
			cl_zone.HotWaterInput[0].A_g_si_W = zone.A_g;
			// Sets the same residential flag on the calculation zone that was set on the climate
			// zone.
			zone.PartOfResidentialBuilding = true;

			return building;
		}
		/// <summary>
		/// Same building and zone setup as EPW205a, plus a renovation generator and high design
		/// temperatures.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW205b()
		{
			NTA8800Building building = CreateTestBuilding("EPW205b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW205a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			building.BuildingPosition = BuildingPositionEnum.Tussen;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Begane_grond_met_kruipruimte;
			((Building)building).A_g = 384;
			((Building)building).Height = 10.8;
			((Building)building).NumberOfFloors = 4;
			cl_zone.A_g = 384;
			cl_zone.CalculationZones[0].Floors = new List<NTA8800Floor>();
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 4;
			cl_zone.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;

			cl_zone.HeatingInput.f_gebouw = zone.A_g / cl_zone.A_g;
			cl_zone.HeatingInput.IndividualInstallation = false;
			// The only heating flag not present in EPW205a.
			cl_zone.HeatingInput.RenovationGeneratorAdded = true;

			// High-temperature design: 75 − 65 gives a 10 K spread.
			cl_zone.HeatingInput.Emission.DesignSupplyTemperature = 75;
			cl_zone.HeatingInput.Emission.DesignReturnTemperature = 65;

			cl_zone.HotWaterInput[0].A_g_si_W = zone.A_g;

			zone.PartOfResidentialBuilding = true;

			return building;
		}
		/// <summary>
		/// Uses the EPW205c heating helper on a larger building: 960 over 10 dwellings is again 96
		/// per dwelling. IndividualInstallation is not set here, unlike EPW205a.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW205c()
		{
			NTA8800Building building = CreateTestBuilding("EPW205c");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW205c(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			building.BuildingPosition = BuildingPositionEnum.Tussen;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Begane_grond_met_kruipruimte;
			((Building)building).A_g = 960;
			((Building)building).Height = 10.8;
			((Building)building).NumberOfFloors = 4;
			cl_zone.A_g = 960;
			cl_zone.CalculationZones[0].Floors = new List<NTA8800Floor>();
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 10;
			cl_zone.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;

			// Same ratio as EPW205a, now over 960; a 96 zone would give 0.1.
			cl_zone.HeatingInput.f_gebouw = zone.A_g / cl_zone.A_g;

			cl_zone.HotWaterInput[0].A_g_si_W = zone.A_g;
			zone.PartOfResidentialBuilding = true;

			return building;
		}
		/// <summary>
		/// Here the geometry is set before the system helpers run, unlike most cases, so those
		/// helpers see the final A_g, N_woon and floor settings.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW206a()
		{
			NTA8800Building building = CreateTestBuilding("EPW206a");
			CalculationZone zone = GenerateTestingZoneEPW206a();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);

			// New building: 4608 over 48 dwellings is 96 each, and 32.4 over 12 floors is 2.7 per
			// floor.
			building.ExistingBuilding = false;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Vloer_boven_buitenlucht_of_open_ruimte;
			((Building)building).A_g = 4608;
			((Building)building).Height = 32.4;
			((Building)building).NumberOfFloors = 12;
			cl_zone.A_g = 4608;
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 48;
			zone.PartOfResidentialBuilding = true;

			// Systems are added only after all building and zone fields are set.
			AddHeatingSystemEPW206a(cl_zone);
			AddHotWaterSystemEPW206a(cl_zone);
			AddVentilationSystemEPW001(cl_zone);


			return building;
		}

		/// <summary>
		/// Same building as EPW206a, but with heating narrowed to a two-floor group.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW206c()
		{
			NTA8800Building building = CreateTestBuilding("EPW206c");
			CalculationZone zone = GenerateTestingZoneEPW206a();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);

			building.ExistingBuilding = false;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Vloer_boven_buitenlucht_of_open_ruimte;
			((Building)building).A_g = 4608;
			((Building)building).Height = 32.4;
			((Building)building).NumberOfFloors = 12;
			cl_zone.A_g = 4608;
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 48;
			zone.PartOfResidentialBuilding = true;
			// The calculation zone covers 2 floors of the 12-floor building.
			zone.NumberOfFloors = 2;

			AddHeatingSystemEPW206a(cl_zone);
			// These overrides follow AddHeatingSystemEPW206a so that they replace what it set. 384
			// × 12 systems = 4608, which matches cl_zone.A_g. 4608 / 12 floors also gives 384 per
			// floor.
			cl_zone.NumberOfFloors = 2;
			cl_zone.HeatingInput.A_g_si = 384;
			cl_zone.HeatingInput.NumberOfSystems = 12;
			// Hot water is added after the heating overrides, so the climate zone's NumberOfFloors
			// is already 2 when this runs.
			AddHotWaterSystemEPW206a(cl_zone);
			AddVentilationSystemEPW001(cl_zone);


			return building;
		}

		#endregion Verwarming 

		#region Koeling

		/// <summary>
		/// First cooling case: base heating plus the EPW301a cooling system.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW301a()
		{
			NTA8800Building building = CreateTestBuilding("EPW301a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW301a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}

		private NTA8800Building GenerateTestBuildingEPW301b()
		{
			NTA8800Building building = CreateTestBuilding("EPW301b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW301a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Changes the cooling emission to air and sets the control type. Everything else
			// matches EPW301a.
			cl_zone.CoolingInput.Emission.EmissionType = CoolingEmissionTypeEnum.Lucht;
			cl_zone.CoolingInput.TemperatureControl = TemperatureControlCoolingEnum.Collectief_Thermostaskraan;

			return building;
		}
		private NTA8800Building GenerateTestBuildingEPW301c()
		{
			NTA8800Building building = CreateTestBuilding("EPW301c");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW301a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Replaces any delta-theta table the helper may have set, so only the eight entries
			// below exist. Adding a key twice would throw, because Dictionary.Add rejects
			// duplicates.
			cl_zone.CoolingInput.Emission.DeltaThetas = new Dictionary<DeltaThetaEnum, double>();
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Vloer, -1);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Wand_0_1_meter, -1.4);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Wand_0_1_en_2_meter, -0.8);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Plafondkoeling_Configuratie_1, 0);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Plafondkoeling_Configuratie_2, 0);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Verticale_parallelstroomvolooppijp, -1);
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Vloerkoeling_Pijp_in_wapening, 0);
			// -1 / 1 is integer division and gives -1, which is stored as -1.0.
			cl_zone.CoolingInput.Emission.DeltaThetas.Add(DeltaThetaEnum.Wand_0_1_Verticale, -1 / 1);

			return building;
		}

		/// <summary>
		/// Base heating plus the EPW302a cooling system, with no overrides.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW302a()
		{
			NTA8800Building building = CreateTestBuilding("EPW302a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW302a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}
		private NTA8800Building GenerateTestBuildingEPW302b()
		{
			NTA8800Building building = CreateTestBuilding("EPW302b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW302a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Adds 20 of piping in uncooled spaces with uninsulated valves. All other fields match
			// EPW302a.
			cl_zone.CoolingInput.Distribution.PipingInUncooledSpaces = true;
			cl_zone.CoolingInput.Distribution.PipingLengthUncooledSpaces = 20;
			cl_zone.CoolingInput.Distribution.InsulatedValves = false;

			return building;
		}


		/// <summary>
		/// Base heating plus the EPW303a cooling system, with no overrides.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW303a()
		{
			NTA8800Building building = CreateTestBuilding("EPW303a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW303a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}
		private NTA8800Building GenerateTestBuildingEPW303b()
		{
			NTA8800Building building = CreateTestBuilding("EPW303b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddCoolingSystemEPW303a(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Only the first cooling generator changes: outdoor-air type and an electricity
			// carrier.
			cl_zone.CoolingInput.Generators[0].GeneratorType = CoolingGeneratorTypeEnum.Buitenlucht;
			cl_zone.CoolingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektra;

			return building;
		}


		/// <summary>
		/// A cooling case built on the EPW203e heat pump, reconfigured as in EPW203d.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW303d()
		{
			NTA8800Building building = CreateTestBuilding("EPW303d");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW203e(cl_zone);
			// These generator overrides sit before AddCoolingSystemEPW303d, so the generator
			// already has AlsoFreeCooling set when the cooling helper runs.
			cl_zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.LuchtLucht;
			cl_zone.HeatingInput.Generators[0].ImprovedDesign = false;
			cl_zone.HeatingInput.Generators[0].AlsoFreeCooling = true;
			AddCoolingSystemEPW303d(cl_zone);
			AddHotWaterSystemEPW001(cl_zone);
			AddVentilationSystemEPW001(cl_zone);


			return building;
		}

		#endregion Koeling
		#region Tapwater

		/// <summary>
		/// First hot-water case: base heating and no cooling.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW401a()
		{
			NTA8800Building building = CreateTestBuilding("EPW401a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddHotWaterSystemEPW401a(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			return building;
		}
		private NTA8800Building GenerateTestBuildingEPW401b()
		{
			NTA8800Building building = CreateTestBuilding("EPW401b");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);
			AddHeatingSystemEPW001(cl_zone);
			AddHotWaterSystemEPW401a(cl_zone);
			AddVentilationSystemEPW001(cl_zone);

			// Changes only the first hot-water system's pipe data: kitchen length 3, diameter 7
			// and bathroom length 1.
			cl_zone.HotWaterInput[0].KitchenLength = 3;
			cl_zone.HotWaterInput[0].KitchenDiameter = 7;
			cl_zone.HotWaterInput[0].BathroomLength = 1;
			return building;
		}

		/// <summary>
		/// One dwelling of 96 inside a 384 building, whose hot-water system serves the whole
		/// building.
		/// </summary>
		private NTA8800Building GenerateTestBuildingEPW402a()
		{
			NTA8800Building building = CreateTestBuilding("EPW402a");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);

			building.BuildingPosition = BuildingPositionEnum.Tussen;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Begane_grond_met_kruipruimte;
			((Building)building).A_g = 384;
			((Building)building).Height = 10.8;
			((Building)building).NumberOfFloors = 4;
			// The climate zone is 96 while the building is 384, so this zone is one of four
			// shares.
			cl_zone.A_g = 96;
			cl_zone.CalculationZones[0].Floors = new List<NTA8800Floor>();
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 1;
			cl_zone.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;
			zone.PartOfResidentialBuilding = true;

			// Systems are added after the geometry, so the helpers see the final areas and flags.
			AddHeatingSystemEPW001(cl_zone);
			AddHotWaterSystemEPW402a(cl_zone);
			AddVentilationSystemEPW001(cl_zone);
			//sommige berekende groepen bevatten meerdere tapwatersystemen
			cl_zone.HotWaterInput[0].A_g_si_W = 384;
			// Runs after A_g_si_W is set to 384, so the share is zone.A_g / 384; for example, a 96
			// zone gives 0.25.
			cl_zone.HotWaterInput[0].f_gebouw_si_W = zone.A_g / cl_zone.HotWaterInput[0].A_g_si_W;

			return building;
		}

		/// <summary>
		/// generate hotwaterinput with length of pipes in unheated rooms = -1
		/// </summary>
		/// <returns></returns>
		private NTA8800Building GenerateTestBuildingEPW402e()
		{
			// Same setup as EPW402a, plus distribution overrides.
			NTA8800Building building = CreateTestBuilding("EPW402e");
			CalculationZone zone = GenerateTestingZoneEPW001();
			ClimateZone cl_zone = building.ClimateZones[0];
			cl_zone.CalculationZones.Add(zone);

			building.BuildingPosition = BuildingPositionEnum.Tussen;
			building.BuildingLayer = BuildingLayerEnum.Tussen;
			building.FloorType = FloorTypeEnum.Begane_grond_met_kruipruimte;
			((Building)building).A_g = 384;
			((Building)building).Height = 10.8;
			((Building)building).NumberOfFloors = 4;
			cl_zone.A_g = 96;
			cl_zone.CalculationZones[0].Floors = new List<NTA8800Floor>();
			cl_zone.PartOfResidentialBuilding = true;
			cl_zone.N_woon = 1;
			cl_zone.CalculationZones[0].VerticalConduits[0].N_FloorLayer = 1;
			zone.PartOfResidentialBuilding = true;

			AddHeatingSystemEPW001(cl_zone);
			AddHotWaterSystemEPW402a(cl_zone);

			// These distribution overrides come right after the hot-water helper and before
			// ventilation: pipe length -1, pump power 0.04 and pump EEI 0.3.
			cl_zone.HotWaterInput[0].DistributionSystem.LengthOfPipesInUnheatedRooms = -1;
			cl_zone.HotWaterInput[0].DistributionSystem.PumpPower = 0.04;
			cl_zone.HotWaterInput[0].DistributionSystem.PumpEEI = 0.3;

			AddVentilationSystemEPW001(cl_zone);

			//sommige berekende groepen bevatten meerdere tapwatersystemen
			cl_zone.HotWaterInput[0].A_g_si_W = 384;
			// Same share as EPW402a: zone area over the 384 set just above.
			cl_zone.HotWaterInput[0].f_gebouw_si_W = zone.A_g / cl_zone.HotWaterInput[0].A_g_si_W;
			return building;
		}


		#endregion Tapwater

		#endregion WoningbouwTests
	}
}
