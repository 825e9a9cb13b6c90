/*
 * Builds fixture data for the GALTANEX residential scenario tests. The Generate methods each
 * return a newly built CalculationZone holding envelope parts, one vertical conduit and one usage
 * function. The static AddVentilationSystem methods install a scenario-specific ventilation
 * configuration on a ClimateZone. Each builder starts from a new object, so repeated calls share
 * no state. The derived EPW203l variants call the base builder and then add one extra envelope
 * part to the zone it returns. Ventilation setup touches only VentilationInput and replaces it
 * wholesale, so applying two ventilation methods to one zone leaves only the second one's
 * settings.
 */
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
	public partial class GALTANEXWoningbouwTest
	{
		#region Tests GALTANEX-Woningbouw maatgevende scenario's

		/// <summary>
		/// EPW014a: WEOZI voldoet als EPW014 voorschrijft. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW014a()
		{
			// A_g is 96 here, and the usage function added at the end also has Area 96. Every zone
			// builder in this file keeps A_g equal to its usage function area, so changing one
			// without the other breaks that match.
			CalculationZone myZone = new CalculationZone
			{
				A_g = 96,
				N_woon = 1,
				N_woon_zi = 1,
				IsDomesticFunction = true
			};

			// Schil
			myZone.Roofs.Add(
				CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 67.9, 6, 0.13, 0.04, 0.162075, 45));
			// This CreateFloor call has exactly the same arguments as the one
			// GenerateTestingZoneEPW203l_bg adds, so those two scenarios share an identical ground
			// floor.
			myZone.Floors.Add(
				CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.Grond, OrientatieEnum.Horizontaal, 48, 6, 0.17, 0.04, 0, 28));

			// buitengevels
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 19.2, 6, 0.13, 0.04, 0.162075, 90));
			// West and east facades get the same first numeric value, 50.4, while south is 19.2
			// and north 91.2. All four share the remaining arguments, including 0.162075 where the
			// EPW203l facades pass 0.
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel West", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 50.4, 6, 0.13, 0.04, 0.162075, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Oost", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 50.4, 6, 0.13, 0.04, 0.162075, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Noord", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 91.2, 6, 0.13, 0.04, 0.162075, 90));

			// The four window calls differ only in name and all face south, so this zone has no
			// glazing on any other orientation.
			myZone.Windows.Add(
				CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
			myZone.Windows.Add(
				CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
			myZone.Windows.Add(
				CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
			myZone.Windows.Add(
				CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));

			// N_FloorLayer is 2 here; the other builders use 1 (EPW203l) or 48 (the multi-dwelling
			// zones), always with Insulated false.
			myZone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = 2, Insulated = false });
			myZone.N_woon = 1; // Gebleken dat dit gezet moet worden ...

			// Unlike the other builders, this one sets neither NumberOfFloors nor
			// PartOfResidentialBuilding. Both keep whatever value a new CalculationZone starts
			// with.
			myZone.ConstructionMass = ConstructionMassType.VeryHeavy;
			myZone.LoweredCeiling = false;
			// Area 96 repeats A_g from the object initializer.
			myZone.UsageFunctions.Add(new UsageFunction { Area = 96, Function = GebruiksfunctieEnum.Woonfunctie });
			// A new zone is returned on every call, so a test may modify it freely without
			// affecting other tests.
			return myZone;
		}

		/// <summary>
		/// EPW203l: WEO voldoet als EPW203 voorschrijft voor vloer boven buitenlucht. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW203l()
		{
			// A smaller zone with A_g 48, N_woon 1 and N_woon_zi 0.5. It gets facades, windows and
			// a conduit but no roof or floor; the _bg and _1e variants each add exactly one of
			// those.
			CalculationZone myZone = new CalculationZone
			{
				A_g = 48,
				N_woon = 1,
				N_woon_zi = 0.5,
				IsDomesticFunction = true,
			};

			// buitengevels
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 9.6, 6, 0.13, 0.04, 0, 90));
			// These facades follow the EPW014a pattern but with smaller first values (9.6, 16.2,
			// 16.2, 21.6) and 0 in the place where EPW014a passes 0.162075.
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel West", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 16.2, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Oost", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 16.2, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Noord", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 21.6, 6, 0.13, 0.04, 0, 90));

			// Both windows use the same arguments as the EPW014a windows, so the glazing differs
			// from that scenario only in count (two instead of four).
			myZone.Windows.Add(
				CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
			myZone.Windows.Add(
				CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));

			// N_FloorLayer 1 equals the NumberOfFloors value set just below.
			myZone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = 1, Insulated = false });

			myZone.NumberOfFloors = 1;
			// This zone is marked as not part of a residential building, while the 48-dwelling
			// builders set true.
			myZone.PartOfResidentialBuilding = false;
			myZone.ConstructionMass = ConstructionMassType.VeryHeavy;
			myZone.LoweredCeiling = false;
			// Area 48 again equals A_g.
			myZone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });
			return myZone;
		}

		/// <summary>
		/// EPW203l_bg: WEO voldoet als EPW203 voorschrijft voor vloer boven buitenlucht. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// baseren gebruik van EPW203l, met een bg vloer erbij
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW203l_bg()
		{
			// The base builder creates a new zone on each call, so adding a floor here never
			// changes zones returned by other calls to GenerateTestingZoneEPW203l.
			var myZone = GenerateTestingZoneEPW203l();
			// bg (toegevoegd)
			myZone.Floors.Add(
				CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.Grond, OrientatieEnum.Horizontaal, 48, 6, 0.17, 0.04, 0, 28));
			// The result is the EPW203l zone plus one ground floor, still without a roof.
			return myZone;
		}

		/// <summary>
		/// EPW203l_1e: WEO voldoet als EPW203 voorschrijft voor vloer boven buitenlucht. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// baseren gebruik van EPW203l
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW203l_1e()
		{
			// The same base zone is used, but this variant adds only a roof and no ground floor.
			var myZone = GenerateTestingZoneEPW203l();
			// skip bg (causes diff in Basis-EPV, niet het doel van Test 1B)

			// dak instoppen
			myZone.Roofs.Add(
				CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Horizontaal, 48, 6, 0.1, 0.04, 0, 0));
			// The result is EPW203l plus one horizontal roof whose first numeric argument, 48,
			// equals the zone's A_g.
			return myZone;
		}

		/// <summary>
		/// EPW206a: WEO voldoet als EPW206 voorschrijft voor vloer boven buitenlucht. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW206a()
		{
			// A_g is 48 * 96 = 4608, with N_woon and N_woon_zi both 48. The usage function at the
			// end repeats the same product, so the two areas stay equal.
			CalculationZone myZone = new CalculationZone
			{
				A_g = 48 * 96,
				N_woon = 48,
				N_woon_zi = 48,
				IsDomesticFunction = true
			};

			// Roof and ground floor both take 4 * 96 = 384 as their first numeric argument. That
			// is one twelfth of A_g (4608 / 384 = 12), the same as the NumberOfFloors value set
			// below.
			myZone.Roofs.Add(
				CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Horizontaal, 4 * 96, 6, 0.1, 0.04, 0, 0));
			myZone.Floors.Add(
				CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.Grond, OrientatieEnum.Horizontaal, 4 * 96, 6, 0.17, 0.04, 0, 140));

			// buitengevels
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 1036.8 - 115.2, 6, 0.13, 0.04, 0, 90));
			// The south facade added just before this one passes 1036.8 - 115.2, which the
			// compiler folds to 921.6. West and east both use 194.4, and north uses 2073.6.
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel West", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 194.4, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Oost", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 194.4, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Noord", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 2073.6, 6, 0.13, 0.04, 0, 90));

			// All glazing is one south-facing part whose first numeric argument is 4 * 288 = 1152,
			// instead of the separate per-window entries used in the smaller zones.
			myZone.Windows.Add(
				CreateGlassPart("beglazing", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 4 * 288, 0.13, 0.04, 1.8, 0.7, 90));

			// N_FloorLayer 48 equals the N_woon value in the initializer.
			myZone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = 48, Insulated = false });

			// Twelve floors times the 384 used for roof and floor gives 4608, the zone's A_g.
			myZone.NumberOfFloors = 12;
			myZone.PartOfResidentialBuilding = true;
			myZone.ConstructionMass = ConstructionMassType.VeryHeavy;
			myZone.LoweredCeiling = false;
			// Area 48 * 96 = 4608 keeps the usage area equal to A_g.
			myZone.UsageFunctions.Add(new UsageFunction { Area = 48 * 96, Function = GebruiksfunctieEnum.Woonfunctie });
			return myZone;
		}

		/// <summary>
		/// EPW407a: WEO voldoet als EPW407 voorschrijft voor vloer boven buitenlucht. We nemen een woning met alle uitbreidingen en dan nog peil  EPW  0.3 
		/// Kopie van EPW406a maar anders beglaasd.
		/// </summary>
		/// <returns></returns>
		private CalculationZone GenerateTestingZoneEPW407a()
		{
			// Uses the same numeric values as GenerateTestingZoneEPW206a for A_g, dwelling counts,
			// every envelope part, the conduit and the usage area.
			CalculationZone myZone = new CalculationZone
			{
				A_g = 48 * 96,
				N_woon = 48,
				N_woon_zi = 48,
				IsDomesticFunction = true
			};

			myZone.Roofs.Add(
				CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Horizontaal, 4 * 96, 6, 0.1, 0.04, 0, 0));
			myZone.Floors.Add(
				CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.Grond, OrientatieEnum.Horizontaal, 4 * 96, 6, 0.17, 0.04, 0, 140));

			// buitengevels
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 1036.8 - 115.2, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel West", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 194.4, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Oost", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 194.4, 6, 0.13, 0.04, 0, 90));
			myZone.Facades.Add(
				CreateEnvelopePart("buitengevel Noord", EnvelopePartType.ExternalWall, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 2073.6, 6, 0.13, 0.04, 0, 90));

			// The single glazing part here is named for all windows and carries the full 1152 on
			// the south side.
			myZone.Windows.Add(
				CreateGlassPart("alle ramen", EnvelopePartType.Window, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 4 * 288, 0.13, 0.04, 1.8, 0.7, 90));

			myZone.VerticalConduits.Add(new VerticalConduit { Name = "default conduit", N_FloorLayer = 48, Insulated = false });

			// NumberOfFloors 12 with 384 per floor again yields 4608.
			myZone.NumberOfFloors = 12;
			myZone.PartOfResidentialBuilding = true;
			myZone.ConstructionMass = ConstructionMassType.VeryHeavy;
			myZone.LoweredCeiling = false;
			// The usage area repeats 4608 so it matches A_g.
			myZone.UsageFunctions.Add(new UsageFunction { Area = 48 * 96, Function = GebruiksfunctieEnum.Woonfunctie });
			return myZone;
		}

		/// <summary>
		/// EPW001: WEOZI voldoet als EPW001 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW001(ClimateZone Zone)
		{
			// Every AddVentilationSystem method begins by assigning a new Ventilation, which
			// discards whatever the zone held before. Properties a method does not set keep the
			// values a new Ventilation starts with. This one configures system D.2 with HRU
			// efficiency 0.8 and bypass 1.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.2";
			Zone.VentilationInput.EfficiencyHRU = 0.8;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.SystemConstantVolumeControl = false;
			Zone.VentilationInput.SupplyDuctLength = 1;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			// Year 2021 is used by every ventilation method in this file except EPW101c (1985) and
			// EPW104g (2020).
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
		}

		/// <summary>
		/// EPW101a: WEO voldoet als EPW001 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101a(ClimateZone Zone)
		{
			// This is a minimal input: only four properties are set after construction. EPW101b
			// differs from it solely by the system code, A.2a instead of A.1.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "A.1";
			// Air tightness class D appears only in EPW101a and EPW101b.
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.D;
			Zone.VentilationInput.ProductionYear = 2021;
		}

		/// <summary>
		/// EPW101b: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101b(ClimateZone Zone)
		{
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "A.2a";
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.D;
			Zone.VentilationInput.ProductionYear = 2021;
		}

		/// <summary>
		/// EPW101c: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101c(ClimateZone Zone)
		{
			// System B.1 keeps EPW001's duct length 1 and insulation thickness 0.05 but sets no
			// HRU or bypass values.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "B.1";
			Zone.VentilationInput.SupplyDuctLength = 1;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			// This is the only method that uses AirTightnessClass.None.
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.None;
			// Year 1985 appears only here.
			Zone.VentilationInput.ProductionYear = 1985;
			// This is the only method that sets DCFans to false; EPW101a and EPW101b leave it
			// unset.
			Zone.VentilationInput.DCFans = false;
		}

		/// <summary>
		/// EPW101d: EPW001 nu met systeem B.2 (met bestaande kanalen dus geen luchtdichtheidsclasse); bedoeld om 101d/101job te testen, want deze levert voorheen inputfout in Domestic
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101d(ClimateZone Zone)
		{
			// Shares duct length 1, insulation thickness 0.05, year 2021 and DCFans true with
			// EPW001. It sets no HRU, bypass or volume-control values, uses system B.2 and class
			// A.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "B.2";
			Zone.VentilationInput.SupplyDuctLength = 1;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			// AirTightnessClass.A appears only in this method.
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.A;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
		}

		/// <summary>
		/// EPW101j: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101j(ClimateZone Zone)
		{
			// System C.3c sets no duct length or insulation values at all.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.3c";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			// ExtraordinaryLow appears only here.
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.ExtraordinaryLow;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
		}

		/// <summary>
		/// EPW101l: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101l(ClimateZone Zone)
		{
			// Identical to EPW101j except for the system code C.4b and air tightness class B.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.4b";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
		}

		/// <summary>
		/// EPW101q: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101q(ClimateZone Zone)
		{
			// System D.3 takes the EPW101l property set and adds duct length 2.0, insulation 0.05,
			// bypass 0.0 and HRU efficiency 0.75. EfficiencyHRUfromTable stays unset, unlike the
			// D.4 and D.5 methods that follow.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.3";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 2.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			// No other method sets the bypass to 0.0; the others use 1, except EPW101r with 0.7.
			Zone.VentilationInput.VentilationSystemBypass = 0.0;
			Zone.VentilationInput.EfficiencyHRU = 0.75;
		}

		/// <summary>
		/// EPW101r: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101r(ClimateZone Zone)
		{
			// System D.4a gives an explicit HRU efficiency of 0.85 and sets EfficiencyHRUfromTable
			// to false, so the value stated here rather than a table value is the one on record.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.4a";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			// A bypass of 0.7 is the only fractional bypass value among these scenarios.
			Zone.VentilationInput.VentilationSystemBypass = 0.7;
			Zone.VentilationInput.EfficiencyHRU = 0.85;
			Zone.VentilationInput.EfficiencyHRUfromTable = false;
		}

		/// <summary>
		/// EPW101s: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101s(ClimateZone Zone)
		{
			// System D.4b is the only configuration here with EfficiencyIncludesDissipation false.
			// It also sets insulation thickness 0.0 with a duct length of 1.0.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.4b";
			Zone.VentilationInput.EfficiencyIncludesDissipation = false;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.0;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyHRU = 0.85;
			Zone.VentilationInput.EfficiencyHRUfromTable = false;
		}

		/// <summary>
		/// EPW101t: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>

		private static void AddVentilationSystemEPW101t(ClimateZone Zone)
		{
			// System D.5a begins the run of methods (EPW101t to EPW101w) that set
			// EfficiencyHRUfromTable to true while still giving EfficiencyHRU 0.8.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.5a";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = -1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.0;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyHRU = 0.8;
			Zone.VentilationInput.EfficiencyHRUfromTable = true;
		}

		/// <summary>
		/// EPW101u: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101u(ClimateZone Zone)
		{
			// Same as EPW101t except duct length 1.0 and insulation 0.05. It is also the only
			// method that sets SupplyDuctInsulationLambda, here 0.04.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.5b";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			Zone.VentilationInput.SupplyDuctInsulationLambda = 0.04;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyHRU = 0.8;
			Zone.VentilationInput.EfficiencyHRUfromTable = true;
		}

		/// <summary>
		/// EPW101v: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101v(ClimateZone Zone)
		{
			// Same as EPW101u without the insulation lambda, plus SystemConstantVolumeControl
			// true. No other method sets that flag true; EPW001 and EPW104g set it false.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "D.5c";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			Zone.VentilationInput.SystemConstantVolumeControl = true;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyHRU = 0.8;
			Zone.VentilationInput.EfficiencyHRUfromTable = true;
		}

		/// <summary>
		/// EPW101w: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW101w(ClimateZone Zone)
		{
			// System E.1 sets no bypass and is the only method that fills the SystemE_ fields.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "E.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
			Zone.VentilationInput.EfficiencyHRU = 0.8;
			Zone.VentilationInput.EfficiencyHRUfromTable = true;
			// The other part of this E.1 system is given as a C.1 system.
			Zone.VentilationInput.SystemE_VentSysOther = "C.1";
			Zone.VentilationInput.SystemE_AreaOther = 30;
			// Area 40 is assigned to the D part and 30 to the other system, so the two SystemE_
			// areas sum to 70.
			Zone.VentilationInput.SystemE_AreaD = 40;
		}

		/// <summary>
		/// EPW102a: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW102a(ClimateZone Zone)
		{
			// System C.1 with PreHeating on but no preheat parameters. EPW102b repeats these
			// settings and supplies them.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = true;
		}

		/// <summary>
		/// EPW102b: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW102b(ClimateZone Zone)
		{
			// Extends EPW102a with an installed capacity and the five preheat values below.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			// InstalledVentilationCapacity is set only in this method.
			Zone.VentilationInput.InstalledVentilationCapacity = 60;
			Zone.VentilationInput.PreHeating = true;
			// The preheat parameters (air flow part 0.5, power 10.0, temperature jump 5.0,
			// threshold 18.0, maximum 15.0) appear only here.
			Zone.VentilationInput.PreHeatAirFlowPart = 0.5;
			Zone.VentilationInput.PreHeatMaximumPower = 10.0;
			Zone.VentilationInput.PreHeatTemperatureJump = 5.0;
			Zone.VentilationInput.PreHeatTresholdTemperature = 18.0;
			Zone.VentilationInput.PreHeatMaximumTemperature = 15.0;
		}

		/// <summary>
		/// EPW104g: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW104g(ClimateZone Zone)
		{
			// Another D.4a configuration. Compared with EPW101r it has
			// MaximumUtilizationVentingCapacity false, bypass 1 instead of 0.7, insulation 0.01,
			// year 2020 and explicit constant-volume control false.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "D.4a";
			Zone.VentilationInput.EfficiencyHRU = 0.85;
			Zone.VentilationInput.EfficiencyHRUfromTable = false;
			Zone.VentilationInput.VentilationSystemBypass = 1;
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.SystemConstantVolumeControl = false;
			Zone.VentilationInput.SupplyDuctLength = 1.0;
			Zone.VentilationInput.SupplyDuctInsulationThickness = 0.01;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2020;
			Zone.VentilationInput.DCFans = true;
			// ColdRecovery is set only in this method.
			Zone.VentilationInput.ColdRecovery = true;
		}

		/// <summary>
		/// EPW203q: WEO voldoet als EPW201 voorschrijft voor vloer boven buitenlucht.
		/// We nemen een woning met alle uitbreidingen en EPW0.7, dus bijbehorende WOZ, met grote waarden voor verwarming en voorverwarming,
		/// zodat AirTreatmentcapacity_heat noodzakelijk wordt.
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW203q(ClimateZone Zone)
		{
			// Same C.1 settings as EPW102a, but PreHeating is explicitly false and
			// HeatPumpBoilerHeating is turned on.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = false;
			// HeatPumpBoilerHeating is true here and in EPW406v and EPW406w; EPW406u sets it
			// false.
			Zone.VentilationInput.HeatPumpBoilerHeating = true;
		}

		/// <summary>
		/// EPW406o: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW406o(ClimateZone Zone)
		{
			// C.1 with PreHeating false and no HeatPumpBoiler flags, but with q_v_hp_W set.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = false;
			// q_v_hp_W is set only here (200) and in EPW406w (198).
			Zone.VentilationInput.q_v_hp_W = 200;
		}

		/// <summary>
		/// EPW406u: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW406u(ClimateZone Zone)
		{
			// Unlike EPW406o, MaximumUtilizationVentingCapacity is false here, and only the
			// hot-water heat pump boiler flag is on.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = false;
			Zone.VentilationInput.HeatPumpBoilerHeating = false;
			Zone.VentilationInput.HeatPumpBoilerHotWater = true;
		}

		/// <summary>
		/// EPW406v: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW406v(ClimateZone Zone)
		{
			// Differs from EPW406u only in HeatPumpBoilerHeating, which is true here, so both
			// boiler flags are on.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = false;
			Zone.VentilationInput.HeatPumpBoilerHeating = true;
			Zone.VentilationInput.HeatPumpBoilerHotWater = true;
		}

		/// <summary>
		/// EPW406w: WEO voldoet als EPW101 voorschrijft
		/// </summary>
		/// <param name="Zone"></param>
		private static void AddVentilationSystemEPW406w(ClimateZone Zone)
		{
			// Repeats EPW406v exactly and adds q_v_hp_W 198, so these two scenarios differ in that
			// single value.
			Zone.VentilationInput = new Ventilation();
			Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
			Zone.VentilationInput.VentilationSystem = "C.1";
			Zone.VentilationInput.EfficiencyIncludesDissipation = true;
			Zone.VentilationInput.DuctAirTightnessClass = AirTightnessClass.B;
			Zone.VentilationInput.ProductionYear = 2021;
			Zone.VentilationInput.DCFans = true;
			Zone.VentilationInput.PreHeating = false;
			Zone.VentilationInput.HeatPumpBoilerHeating = true;
			Zone.VentilationInput.HeatPumpBoilerHotWater = true;
			Zone.VentilationInput.q_v_hp_W = 198;
		}
		#endregion Tests GALTANEX-Woningbouw maatgevende scenario's

	}
}
