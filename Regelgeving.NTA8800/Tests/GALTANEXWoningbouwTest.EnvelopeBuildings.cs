/*
 * Builds the NTA8800 residential test buildings for a series of named EPW cases. Each builder
 * follows the same steps: it creates a building from the case code, takes its first climate zone
 * and adds a calculation zone from a shared zone generator. It then attaches heating, hot water
 * and ventilation through the EPW001 helpers and overrides only the inputs that set this case
 * apart from its base. Nothing is shared between builders: every call starts from a new building
 * and a new zone, so one case's overrides cannot leak into another. EPW003d also builds a complete
 * unheated conservatory on the zone.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NEN1068;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {

        /// <summary>
        /// Extends the EPW001 zone with linear thermal bridges on every facade, the roof and the
        /// windows. It turns the south side into a boundary with a conservatory and then builds
        /// that conservatory, with its own facade, floor, glass roof, glazing and bridges. The
        /// bridges are appended to whatever lists the base zone already holds; none are removed.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW003d()
        {
            var testBuilding = CreateTestBuilding("EPW003d");
            var testingZone = GenerateTestingZoneEPW001();
            // Only the first climate zone is used, so CreateTestBuilding must return at least one.
            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Thermal bridges are switched on before any are added; the perimeter values below
            // overwrite the ones from the base zone for floor 0, perimeter 0.
            testingZone.HasThermalBridges = true;
            // This is the only negative psi in the file; every other bridge psi is positive.
            testingZone.Floors[0].Perimeters[0].Psi = -0.18;
            testingZone.Floors[0].Perimeters[0].Length = 24;

            // gevel groundfloor
            testingZone.Facades[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelZ-gevelOW", Psi = 0.1, Length = 2.7 });
            // Facade indices 0 to 3 must exist in the base zone; each facade receives its own
            // group of bridges.
            testingZone.Facades[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelZ-serre dak", Psi = 0.05, Length = 2.67 });
            // Evaluates to a length of 4, the same as the other roof junctions of the facades.
            testingZone.Facades[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelZ-dak", Psi = 0.04, Length = 4 * 1 });
            testingZone.Facades[1].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelO-gevelNZ", Psi = 0.1, Length = 4.95 });
            testingZone.Facades[1].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelO-dak", Psi = 0.04, Length = 3 });
            testingZone.Facades[2].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelW-gevelNZ", Psi = 0.1, Length = 4.95 });
            testingZone.Facades[2].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelW-dak", Psi = 0.04, Length = 3 });
            testingZone.Facades[3].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelN-gevelOW", Psi = 0.1, Length = 5.4 });
            testingZone.Facades[3].LineairThermalBridges.Add(new ThermalBridge { Name = "gevelN-dak", Psi = 0.04, Length = 4 });
            //Roof
            testingZone.Roofs[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevel-dak", Psi = 0.04, Length = 14 });
            //kozijn
            testingZone.Windows[0].LineairThermalBridges.Add(new ThermalBridge { Name = "kozijn-gevelZ", Psi = 0.05, Length = 10 });
            // Every window gets its own new ThermalBridge object with identical values, so a later
            // edit to one window's bridge leaves the other windows unchanged.
            testingZone.Windows[1].LineairThermalBridges.Add(new ThermalBridge { Name = "kozijn-gevelZ", Psi = 0.05, Length = 10 });
            testingZone.Windows[2].LineairThermalBridges.Add(new ThermalBridge { Name = "kozijn-gevelZ", Psi = 0.05, Length = 10 });
            testingZone.Windows[3].LineairThermalBridges.Add(new ThermalBridge { Name = "kozijn-gevelZ", Psi = 0.05, Length = 10 });


            //voor adjesting room controle
            testingZone.Facades[0].A = 9.6;
            // Windows 0 and 1 now border the unheated conservatory instead of the outside.
            testingZone.Windows[0].AdjacentTo = BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte;
            testingZone.Windows[1].AdjacentTo = BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte;
            // Scales the existing value in place, reading the current g_gl; running these two
            // lines twice would apply the factor twice.
            testingZone.Windows[0].g_gl = testingZone.Windows[0].g_gl * 0.85;
            testingZone.Windows[1].g_gl = testingZone.Windows[1].g_gl * 0.85;
            // Appended at the end of the facade list; it lands at index 4 only if the base zone
            // held exactly four facades, which the next lines rely on.
            testingZone.Facades.Add(CreateEnvelopePart("gevel binnen-serre Z", CommonData.EnvelopePartType.Wall,
                BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte, OrientatieEnum.Zuid, 9.6, 6, 0.13, 0.13, 0, 90));
            // Index 4 is the inner conservatory facade just added; an extra facade in the base
            // zone would shift these bridges onto the wrong part.
            testingZone.Facades[4].LineairThermalBridges.Add(new ThermalBridge { Name = "gevel binnen-gevelOW", Psi = 0.1, Length = 1.8 });
            testingZone.Facades[4].LineairThermalBridges.Add(new ThermalBridge { Name = "gevel binnen-serre dak", Psi = 0.05, Length = 2.67 });

            //adjecentroom parameters
            UnheatedAdjacentRoom serre_adj = new UnheatedAdjacentRoom();
            //facade binnenruimte serreZijde
            serre_adj.Facades.Add(CreateEnvelopePart("gevel serre-binnen", CommonData.EnvelopePartType.Wall,
                BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 9.6, 6, 0.13, 0.13, 0, 90));
            // Index 0 assumes the new room's facade list was empty before the Add above.
            serre_adj.Facades[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevel serreN-gevelOW", Psi = 0.1, Length = 1.8 });
            // Written as 8.0 / 3 so that it uses floating division, about 2.667; 8 / 3 would be
            // integer division and give 2. The zone side of the same junction uses the rounded
            // 2.67.
            serre_adj.Facades[0].LineairThermalBridges.Add(new ThermalBridge { Name = "gevel serreN-serre dak", Psi = 0.05, Length = 8.0 / 3 });


            // The order of the Windows.Add calls fixes the indices used below: 0 and 1 are the two
            // inner windows, 2 the glass roof, 3 the south glazing, 4 the east and 5 the west.
            serre_adj.Windows.Add(CreateGlassPart("raam 1 serre-binnen", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 6, 0.13, 0.13, 1.8, 0.7, 90));
            serre_adj.Windows.Add(CreateGlassPart("raam 2 serre-binnen", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 6, 0.13, 0.13, 1.8, 0.7, 90));
            // Indices 0 and 1 are the two inner windows added just above.
            serre_adj.Windows[0].LineairThermalBridges.Add(new ThermalBridge { Name = "raam 1 serre-gevelN", Psi = 0.05, Length = 10 });
            serre_adj.Windows[1].LineairThermalBridges.Add(new ThermalBridge { Name = "raam 2 serre-gevelN", Psi = 0.05, Length = 10 });

            // The conservatory floor is in full ground contact and gets no linear thermal bridges
            // of its own.
            serre_adj.Floors.Add(CreateFloor("serre vloer", CommonData.EnvelopePartType.Floor, BegrenzingTypeEnum.VolledigeGrondcontact, OrientatieEnum.Horizontaal, 16, 6, 0.17, 0.04, 0, 16));

            // The glass roof is stored as a window rather than a roof, so its bridges are added
            // through Windows[2].
            serre_adj.Windows.Add(CreateGlassPart("serre dak", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.BuitenluchtBoven, OrientatieEnum.Horizontaal, 16, 0.13, 0.04, 5.4, 0.765, 0));
            // The area expression evaluates to 21.6.
            serre_adj.Windows.Add(CreateGlassPart("serre raam Z", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.BuitenluchtBoven, OrientatieEnum.Zuid, 6*3.6, 0.13, 0.04, 5.4, 0.765, 90));
            serre_adj.Windows.Add(CreateGlassPart("serre raam O", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.BuitenluchtBoven, OrientatieEnum.Oost, 5.4, 0.13, 0.04, 5.4, 0.765, 90));
            serre_adj.Windows.Add(CreateGlassPart("serre raam W", CommonData.EnvelopePartType.Glass,
                BegrenzingTypeEnum.BuitenluchtBoven, OrientatieEnum.West, 5.4, 0.13, 0.04, 5.4, 0.765, 90));

            // Windows[2] is the glass roof; its four junctions connect to the inner south facade
            // and to the three glass walls of the conservatory.
            serre_adj.Windows[2].LineairThermalBridges.Add(new ThermalBridge { Name = "serre dak-gevelZ", Psi = 0.05, Length = 2.67 });
            serre_adj.Windows[2].LineairThermalBridges.Add(new ThermalBridge { Name = "serre dak-serre gevelZ", Psi = 0.04, Length = 4 });
            serre_adj.Windows[2].LineairThermalBridges.Add(new ThermalBridge { Name = "serre dak-serre gevelO", Psi = 0.04, Length = 1 });
            serre_adj.Windows[2].LineairThermalBridges.Add(new ThermalBridge { Name = "serre dak-serre gevelW", Psi = 0.04, Length = 1 });

            // Windows[3] is the south glazing; its corner junctions with east and west mirror the
            // ones added to Windows[4] and Windows[5].
            serre_adj.Windows[3].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelZ-gevelO", Psi = 0.1, Length = 1.35 });
            serre_adj.Windows[3].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelZ-gevelW", Psi = 0.1, Length = 1.35 });
            serre_adj.Windows[3].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelZ-dak", Psi = 0.04, Length = 4 });

            // Windows[4] is the east glazing.
            serre_adj.Windows[4].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelO-gevelZ", Psi = 0.1, Length = 1.35 });
            serre_adj.Windows[4].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelO-dak", Psi = 0.04, Length = 1 });
            serre_adj.Windows[4].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelO-gevelO", Psi = 0.1, Length = 0.9 });

            // Windows[5] is the west glazing, with the same values as the east side.
            serre_adj.Windows[5].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelW-gevelZ", Psi = 0.1, Length = 1.35 });
            serre_adj.Windows[5].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelW-dak", Psi = 0.04, Length = 1 });
            serre_adj.Windows[5].LineairThermalBridges.Add(new ThermalBridge { Name = "serre gevelW-gevelW", Psi = 0.1, Length = 0.9 });

            // The conservatory is attached only once all of its parts and bridges are filled in.
            testingZone.UnheatedAdjacentConservatories.Add(serre_adj);
            return testBuilding;
        }

        /// <summary>
        /// 4A woning als 006c maar met asymmetrische opbouw en hsteun -> gecopeerd vanuit A testen bouwmethode
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW004a()
        {
            // No inputs are overridden after set-up; everything that sets this case apart comes
            // from GenerateTestingZoneEPW004a.
            var testBuilding = CreateTestBuilding("EPW004a");
            var testingZone = GenerateTestingZoneEPW004a();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }

        /// <summary>
        /// 4A woning als 006c maar met asymmetrische opbouw en hsteun -> gecopeerd vanuit A testen bouwmethode
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW004b()
        {
            // Same steps as EPW004a; only the zone generator differs.
            var testBuilding = CreateTestBuilding("EPW004b");
            var testingZone = GenerateTestingZoneEPW004b();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }



        /// <summary>
        /// The EPW005 cases differ only in the mass types for wall and floor, set after the systems
        /// are attached: a is light and light, b is heavy exterior wall with a light floor, c is
        /// heavy and heavy.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW005a()
        {
            var testBuilding = CreateTestBuilding("EPW005a");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Both mass types are replaced on the zone, so whatever the base zone held is
            // discarded.
            testingZone.MassTypeWall = NTA8800Data.ConstructionMethodMassType.Lightweight;
            testingZone.MassTypeFloor = NTA8800Data.ConstructionMethodMassType.Lightweight;
            return testBuilding;
        }

        /// <summary>
        /// Only the wall mass type differs from EPW005a.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW005b()
        {
            var testBuilding = CreateTestBuilding("EPW005b");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Heavy exterior wall combined with a lightweight floor.
            testingZone.MassTypeWall = NTA8800Data.ConstructionMethodMassType.HeavyweightExterior;
            testingZone.MassTypeFloor = NTA8800Data.ConstructionMethodMassType.Lightweight;
            return testBuilding;
        }

        /// <summary>
        /// Both wall and floor use the heavy exterior mass type.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW005c()
        {
            var testBuilding = CreateTestBuilding("EPW005c");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            testingZone.MassTypeWall = NTA8800Data.ConstructionMethodMassType.HeavyweightExterior;
            testingZone.MassTypeFloor = NTA8800Data.ConstructionMethodMassType.HeavyweightExterior;
            return testBuilding;
        }


        /// <summary>
        /// The EPW006 cases set GroundFloorSoil to false on the building and use the EPW006 zone,
        /// each with its own floor variant.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006a()
        {
            var testBuilding = CreateTestBuilding("EPW006a");
            // Set on the building before the zone is made, and kept false in every EPW006 builder.
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW006();
            // The floor variant is added to the zone before the zone joins the climate zone; each
            // of a to d calls only its own AddFloor method.
            AddFloorEPW006a(testingZone);

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }
        
        /// <summary>
        /// Same as EPW006a except for the floor added by AddFloorEPW006b.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006b()
        {
            var testBuilding = CreateTestBuilding("EPW006b");
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW006();
            AddFloorEPW006b(testingZone);

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }

        /// <summary>
        /// Same as EPW006a except for the floor added by AddFloorEPW006c.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006c()
        {
            var testBuilding = CreateTestBuilding("EPW006c");
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW006();
            AddFloorEPW006c(testingZone);

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }
        

        /// <summary>
        /// Same as EPW006a except for the floor added by AddFloorEPW006d.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006d()
        {
            var testBuilding = CreateTestBuilding("EPW006d");
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW006();
            AddFloorEPW006d(testingZone);

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }
        /// <summary>
        /// Uses a zone generator of its own and adds no separate floor, unlike a to d.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006f()
        {
            var testBuilding = CreateTestBuilding("EPW006f");
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW006f();
            
            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }
        
        /// <summary>
        /// Opgetrokken vloer
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW006g()
        {
            // Starts from the EPW001 zone rather than the EPW006 one, but still sets
            // GroundFloorSoil to false.
            var testBuilding = CreateTestBuilding("EPW006g");
            testBuilding.GroundFloorSoil = false;
            var testingZone = GenerateTestingZoneEPW001();
            // Facade 3 becomes a wall in full ground contact, so its outside boundary changes from
            // the base value.
            testingZone.Facades[3].AdjacentTo = BegrenzingTypeEnum.VolledigeGrondcontact;
            // Both surface resistances and U are set to 0 for this ground-contact wall, so the
            // base zone's values for it no longer take part.
            testingZone.Facades[3].Rse = 0;
            testingZone.Facades[3].Rsi = 0;
            testingZone.Facades[3].U = 0;

            // Overwrites the base zone's perimeter length for floor 0, perimeter 0, the same
            // perimeter that EPW003d sets to 24.
            testingZone.Floors[0].Perimeters[0].Length = 28;
            // A_bw, R_bw, R_bf, z and z_bw are all set on floor 0 together, with z at 0 and z_bw
            // at 1.54.
            testingZone.Floors[0].A_bw = 43.2;
            testingZone.Floors[0].R_bw = 6;
            testingZone.Floors[0].R_bf = 6;
            testingZone.Floors[0].z = 0;
            testingZone.Floors[0].z_bw = 1.54;


            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return testBuilding;
        }
        /// <summary>
        /// Algemeen en warmtebronnen WOZ bouwjaar 1950
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW007a()
        {
            // EPW007a and EPW007b differ only in RenovationYear: a uses 1950 for both years, b
            // renovates in 1990.
            var testBuilding = CreateTestBuilding("EPW007a");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Construction year and renovation year are equal here.
            testBuilding.ConstructionYear = 1950;
            testBuilding.RenovationYear = 1950;

            // Runs after the system set-up calls, as in every builder here; Generators[0] must
            // exist when it is indexed.
            climateZone.HeatingInput.Generators[0].InstallationYear = 1950;
            climateZone.HeatingInput.Distribution.InsulationYear = NTA8800Data.InstallationPeriodEnum.Before1975;
            climateZone.VentilationInput.ProductionYear = 1950;

            return testBuilding;
        }
        /// <summary>
        /// Algemeen en warmtebronnen WOZ bouwjaar 1950, renovatiejaar 1990
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW007b()
        {
            var testBuilding = CreateTestBuilding("EPW007b");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            testBuilding.ConstructionYear = 1950;
            // The only difference from EPW007a: the renovation year is later than the construction
            // year.
            testBuilding.RenovationYear = 1990;

            climateZone.HeatingInput.Generators[0].InstallationYear = 1950;
            climateZone.HeatingInput.Distribution.InsulationYear = NTA8800Data.InstallationPeriodEnum.Before1975;
            climateZone.VentilationInput.ProductionYear = 1950;

            return testBuilding;
        }

        /// <summary>
        /// Only the zone's q_v10 is changed to 0.2; the building and systems stay as in the base
        /// case.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW007c()
        {
            var testBuilding = CreateTestBuilding("EPW007c");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);
            testingZone.q_v10 = 0.2;

            return testBuilding;
        }


        /// <summary>
        /// The EPW008 cases set obstruction types and h_o on the EPW001 windows. In a to c all four
        /// windows get Set_7m for heating and cooling and differ only in h_o; d and e change
        /// windows 0 and 2 only.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW008a()
        {
            var testBuilding = CreateTestBuilding("EPW008a");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Heating and cooling obstruction are set separately and here get the same type on
            // every window.
            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;

            // The same h_o of 0.2 on all four windows.
            testingZone.Windows[0].h_o = 0.2;
            testingZone.Windows[1].h_o = 0.2;
            testingZone.Windows[2].h_o = 0.2;
            testingZone.Windows[3].h_o = 0.2;

            return testBuilding;
        }

        private NTA8800Building GenerateTestBuildingEPW008b()
        {
            var testBuilding = CreateTestBuilding("EPW008b");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;

            // Same obstruction as EPW008a, with a different h_o written out in full double
            // precision on all four windows.
            testingZone.Windows[0].h_o = 0.5555555555555556;
            testingZone.Windows[1].h_o = 0.5555555555555556;
            testingZone.Windows[2].h_o = 0.5555555555555556;
            testingZone.Windows[3].h_o = 0.5555555555555556;

            return testBuilding;
        }


        private NTA8800Building GenerateTestBuildingEPW008c()
        {
            var testBuilding = CreateTestBuilding("EPW008c");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[1].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[3].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;

            // As EPW008b, only with another full-precision h_o value.
            testingZone.Windows[0].h_o = 0.45454545454545453;
            testingZone.Windows[1].h_o = 0.45454545454545453;
            testingZone.Windows[2].h_o = 0.45454545454545453;
            testingZone.Windows[3].h_o = 0.45454545454545453;

            return testBuilding;
        }

        private NTA8800Building GenerateTestBuildingEPW008d()
        {
            var testBuilding = CreateTestBuilding("EPW008d");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Only windows 0 and 2 are changed, and window 0 uses Fixed_Rectangular instead of
            // Set_7m; windows 1 and 3 keep what the base zone gave them.
            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;

            // Each of the two changed windows gets its own h_o.
            testingZone.Windows[0].h_o = 1.909090909090909;
            testingZone.Windows[2].h_o = 0.6818181818181818;

            return testBuilding;
        }

        private NTA8800Building GenerateTestBuildingEPW008e()
        {
            var testBuilding = CreateTestBuilding("EPW008e");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Set_7m;

            // 0.8400000000000001 is a different double from the literal 0.84, so writing it
            // shorter would change the input value.
            testingZone.Windows[0].h_o = 0.8400000000000001;
            testingZone.Windows[2].h_o = 0.3;
            
            return testBuilding;
        }

        /// <summary>
        /// Sets b_b to 2.5 on all four windows. Heating uses Shading_45_45 and cooling uses
        /// Fixed_Rectangular, the only builder in this file where the two obstruction types differ
        /// on the same window.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW009a()
        {
            var testBuilding = CreateTestBuilding("EPW009a");
            var testingZone = GenerateTestingZoneEPW001();

            var climateZone = testBuilding.ClimateZones[0];
            climateZone.CalculationZones.Add(testingZone);

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // The same b_b on windows 0 to 3; the base zone must provide at least four windows.
            testingZone.Windows[0].b_b = 2.5;
            testingZone.Windows[1].b_b = 2.5;
            testingZone.Windows[2].b_b = 2.5;
            testingZone.Windows[3].b_b = 2.5;

            testingZone.Windows[0].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Shading_45_45;
            testingZone.Windows[1].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Shading_45_45;
            testingZone.Windows[2].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Shading_45_45;
            testingZone.Windows[3].ObstructionTypeHeating = NTA8800Data.TypeOfObstruction.Shading_45_45;
            testingZone.Windows[0].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;
            testingZone.Windows[1].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;
            testingZone.Windows[2].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;
            testingZone.Windows[3].ObstructionTypeCooling = NTA8800Data.TypeOfObstruction.Fixed_Rectangular;

            return testBuilding;
        }
    }
}
