/*
 * Builds the NTA8800Building fixtures for a series of residential test cases, one private method
 * per case code. Most methods follow the same path. They create the building with
 * CreateTestBuilding, take a calculation zone from GenerateTestingZoneEPW001 (EPW014a uses its own
 * zone generator) and append it to the building's first climate zone. They then attach heating,
 * hot water and ventilation through the Add*System helpers, and finally apply the few overrides
 * that set the case apart. Each override that reaches into HeatingInput, HotWaterInput or
 * VentilationInput comes after the helper for that system, so the override is the last write to
 * the value.
 */
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800.Data;
using System.Collections.Generic;
using Regelgeving.Rapportage;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        /// <summary>
        /// Generates test building EPW014a, a zone with a window
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW014a()
        {
            NTA8800Building testBuilding;
            // EPW014a is the one case here that does not start from the EPW001 zone. It also sets
            // the building's own length, width, height and roof type before any zone is attached.
            testBuilding = CreateTestBuilding("EPW014a");
            // Set additional building parameters
            testBuilding.Length = 8;
            // Length 8 and width 6 give an 8 × 6 = 48 footprint in whatever unit the building
            // model uses for these dimensions.
            testBuilding.Width = 6;
            testBuilding.Height = 11.4;
            testBuilding.RoofType = RoofTypeEnum.Slanted;

            // Create a test zone
            CalculationZone testingZone = GenerateTestingZoneEPW014a();

            // Add zone to the climate zone
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            // ClimateZones[0] assumes CreateTestBuilding returns a building with at least one
            // climate zone. The zone is appended with Add, so any calculation zones already in
            // that climate zone stay in place.
            testClimateZone.CalculationZones.Add(testingZone);
            // The system helpers take the climate zone, not the calculation zone, so heating, hot
            // water and ventilation are configured once per climate zone. The EPW001 versions of
            // all three are reused by most cases in this file.
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW015a, a zone with multiple entry point thermal bridges and no vertical conduit
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW015a()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW015a");
            // EPW015a uses the standard EPW001 zone and changes only its vertical conduits.
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            // Assigning a new empty list discards the conduits the EPW001 zone came with.
            // GenerateTestBuildingEPW104g indexes VerticalConduits[0] on the same zone, so that
            // zone starts with at least one conduit. This case therefore runs with zero conduits.
            testingZone.VerticalConduits = new List<VerticalConduit>();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW015b, a zone with multiple entry point thermal bridges and vertical conduits
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW015b()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW015b");
            // EPW015b matches EPW015a, except that the conduit list is refilled after being
            // cleared.
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            testingZone.VerticalConduits = new List<VerticalConduit>();
            // The list is replaced first and then filled, so the zone ends up with exactly these
            // two conduits. Both are insulated and on floor layer 1, and no conduit from the
            // EPW001 zone remains.
            testingZone.VerticalConduits.Add(new VerticalConduit { Name = "conduit 1", N_FloorLayer = 1, Insulated = true });
            testingZone.VerticalConduits.Add(new VerticalConduit { Name = "conduit 2", N_FloorLayer = 1, Insulated = true });
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW016a, a zone with door
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW016a()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW016a");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            // Facades[3] requires the EPW001 zone to have at least four facades. The same area
            // override of 41.2 is applied in all three EPW016 cases, so they differ only in the
            // door parts added below.
            testingZone.Facades[3].A = 41.2;
            // The door is added to Doors as an opaque external part facing north. The value passed
            // right after the orientation is 2 here.
            testingZone.Doors.Add(CreateEnvelopePart("Deur", EnvelopePartType.Opaque, BegrenzingTypeEnum.Extern, OrientatieEnum.Noord, 2, 0, 0.13, 0.04, 3.4, 90));
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW016b, a zone with door and window
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW016b()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW016b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            // Same facade override as EPW016a, so EPW016a, EPW016b and EPW016c start from
            // identical facade geometry.
            testingZone.Facades[3].A = 41.2;
            // In this variant the door is split in two. The opaque part gets 1 after the
            // orientation, where EPW016a used 2.
            testingZone.Doors.Add(CreateEnvelopePart("Deur dicht", EnvelopePartType.Opaque, BegrenzingTypeEnum.Extern, OrientatieEnum.Noord, 1, 0, 0.13, 0.04, 3.4, 90));
            // The glass half goes into Windows and is built with CreateGlassPart, which takes its
            // own argument list. The 1 after the orientation together with the opaque part's 1
            // adds up to the 2 used for the single door in EPW016a and EPW016c.
            testingZone.Windows.Add(CreateGlassPart("Deur glas", EnvelopePartType.Glass, BegrenzingTypeEnum.Extern, OrientatieEnum.Noord, 1, 0.13, 0.04, 2.8, 0.7, 90));
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW016c, a zone with glass door
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW016c()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW016c");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            // Facade area override shared with the other EPW016 cases.
            testingZone.Facades[3].A = 41.2;
            // The glass door is added only to Windows, with no entry in Doors. Here it carries the
            // full 2 after the orientation, where EPW016b split that value between an opaque part
            // and a glass part.
            testingZone.Windows.Add(CreateGlassPart("Deur glas", EnvelopePartType.Glass, BegrenzingTypeEnum.Extern, OrientatieEnum.Noord, 2, 0.13, 0.04, 2.8, 0.7, 90));
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW101a
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101a()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101a");
            // EPW101a keeps the standard zone, heating and hot water, and swaps in the EPW101a
            // ventilation helper.
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW101a(testClimateZone);
            // These three emitter edits must follow AddHeatingSystemEPW001, because they write
            // into the heating input that the helper has just set up. Emitters[0] assumes that the
            // helper leaves at least one emitter.
            testClimateZone.HeatingInput.Emission.Emitters[0].CombinedWithMechanicalVentilation = false;
            testClimateZone.HeatingInput.Emission.Emitters[0].SurfaceHeatingType = SurfaceHeatingSystemEnum.Concrete;
            testClimateZone.HeatingInput.Emission.Emitters[0].SurfaceInsulationType = SurfaceHeatingInsulationEnum.With;
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101b
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101b()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101b applies the same three emitter overrides as EPW101a, so the only difference
            // between the two cases is the ventilation helper.
            AddVentilationSystemEPW101b(testClimateZone);
            // Same ordering rule as in EPW101a: Emitters[0] is reached only after
            // AddHeatingSystemEPW001 has run.
            testClimateZone.HeatingInput.Emission.Emitters[0].CombinedWithMechanicalVentilation = false;
            testClimateZone.HeatingInput.Emission.Emitters[0].SurfaceHeatingType = SurfaceHeatingSystemEnum.Concrete;
            testClimateZone.HeatingInput.Emission.Emitters[0].SurfaceInsulationType = SurfaceHeatingInsulationEnum.With;

            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101c
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101c()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101c");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW101c(testClimateZone);
            // ConstructionYear and RenovationYear are both 1985. This places them before the
            // period named by the insulation year set below.
            testBuilding.ConstructionYear = 1985;
            testBuilding.RenovationYear = 1985;
            // Non conform the ConstructionYear
            testClimateZone.HeatingInput.Distribution.InsulationYear = InstallationPeriodEnum.Year19912010;
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101d
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101d()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101d");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // In EPW101d the method body matches the EPW001 setup line for line, apart from this
            // ventilation helper. The same holds for the EPW101j to EPW101w and EPW102 cases that
            // follow.
            AddVentilationSystemEPW101d(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101j
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101j()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101j");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101j differs from EPW101d only in this call.
            AddVentilationSystemEPW101j(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101l
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101l()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101l");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101l: only the ventilation helper changes.
            AddVentilationSystemEPW101l(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101q
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101q()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101q");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101q: only the ventilation helper changes. Zone, heating and hot water are the
            // EPW001 versions.
            AddVentilationSystemEPW101q(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW101r
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101r()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101r");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101r: only the ventilation helper changes.
            AddVentilationSystemEPW101r(testClimateZone);
             return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101s
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101s()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101s");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101s: only the ventilation helper changes.
            AddVentilationSystemEPW101s(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101t
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101t()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101t");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101t: only the ventilation helper changes.
            AddVentilationSystemEPW101t(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101u
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101u()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101u");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101u: only the ventilation helper changes.
            AddVentilationSystemEPW101u(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101v
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101v()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101v");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101v: only the ventilation helper changes.
            AddVentilationSystemEPW101v(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW101w
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW101w()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW101w");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW101w: only the ventilation helper changes.
            AddVentilationSystemEPW101w(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW102a
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW102a()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW102a");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW102a follows the same pattern as the EPW101 series, with its own ventilation
            // helper and no further overrides.
            AddVentilationSystemEPW102a(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW102b
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW102b()
        {
            NTA8800Building testBuilding;
            testBuilding = CreateTestBuilding("EPW102b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            // EPW102b: only the ventilation helper differs from EPW102a.
            AddVentilationSystemEPW102b(testClimateZone);
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW103a, a living zone with fan-fully assisted ventilation
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW103a()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW103a");
            // EPW103a keeps all EPW001 systems and changes only the settings of the zone's
            // windows.
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Configure the windows, they don't have to be realistic
            for (int i = 0; i < 4; i++)
            {
                // The loop runs over indices 0 to 3, so the EPW001 zone must have at least four
                // windows. Any window at index 4 or higher keeps its original settings.
                testingZone.Windows[i].SummerNightVentilation = SummerNightVentilationType.WindowsOpenAuto;
                testingZone.Windows[i].A_w_max = 2.5;
                testingZone.Windows[i].h_w_fa = 2;
                testingZone.Windows[i].OpeningAngle = 90;
                // The windows are split by index. Indices 0 and 1 get an h_w_path of 1.2, and
                // indices 2 and 3 get 3.9. A_w_max, h_w_fa and OpeningAngle are the same for all
                // four.
                if (i < 2)
                {
                    testingZone.Windows[i].h_w_path = 1.2;
                }
                else
                {
                    testingZone.Windows[i].h_w_path = 3.9;
                }
            }

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW103b, a living zone with fan-assisted ventilation
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW103b()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW103b");
            // EPW103b builds the same zone and systems as EPW103a.
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Configure the windows, they don't have to be realistic
            for (int i = 0; i < 4; i++)
            {
                // This is the only line that differs from EPW103a: the summer night ventilation
                // type is WindowsSlightlyOpen instead of WindowsOpenAuto. All window dimensions
                // and the 1.2/3.9 split by index stay the same.
                testingZone.Windows[i].SummerNightVentilation = SummerNightVentilationType.WindowsSlightlyOpen;
                testingZone.Windows[i].A_w_max = 2.5;
                testingZone.Windows[i].h_w_fa = 2;
                testingZone.Windows[i].OpeningAngle = 90;
                if (i < 2)
                {
                    testingZone.Windows[i].h_w_path = 1.2;
                }
                else
                {
                    testingZone.Windows[i].h_w_path = 3.9;
                }
            }

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW104b, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW104b()
        {
            NTA8800Building testBuilding; 

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW104b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            // Set a non-zero InstalledVentilationCapacity value
            testClimateZone.VentilationInput.InstalledVentilationCapacity = 150d;
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW104c, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW104c()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW104c");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            // Set a non-zero FanPower value
            testClimateZone.VentilationInput.FanPower = 100d; // [W]
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW104d, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW104d()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW104d");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            // Overrule the Fan defaults
            testClimateZone.VentilationInput.DCFans = false;
            testClimateZone.VentilationInput.FanPower = 80d; // Fan Power is made realistic, not necessary, just start up power is used in this case
            testClimateZone.VentilationInput.FanVoltage = 220d; // [V]
            testClimateZone.VentilationInput.FanAmperage = 0.6d; // [A]
            // For a single-phase load, real power is voltage × current × power factor: 220 × 0.6 ×
            // 0.8 = 105.6 W. That differs from the 80 W FanPower set above.
            testClimateZone.VentilationInput.FanPowerFactor = 0.8d;
            testClimateZone.VentilationInput.SinglePhaseFans = true;
            return testBuilding;
        }

        /// <summary>
        /// EPW104g is a more extensive variant. It changes building-level properties, trims the
        /// EPW001 zone, and overrides heating distribution and hot water details before adding its
        /// own ventilation helper.
        /// </summary>
        private NTA8800Building GenerateTestBuildingEPW104g()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW104g");
            // Building-level settings: construction year 1945, RenovationYear 0, flagged as an
            // existing single-layer building with a ground floor, a flat roof, an enclosed
            // position and a height of 10.8.
            testBuilding.ConstructionYear = 1945;
            testBuilding.RenovationYear = 0;
            testBuilding.ExistingBuilding = true;
            testBuilding.BuildingLayer = BuildingLayerEnum.SingleLayer;
            testBuilding.FloorType = FloorTypeEnum.FloorOnTheGround;
            testBuilding.RoofType = RoofTypeEnum.Flat;
            testBuilding.BuildingPosition = BuildingPositionEnum.Enclosed;
            testBuilding.Height = 10.8;
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            testingZone.PartOfResidentialBuilding = true;
            // Indexing VerticalConduits[0] requires the EPW001 zone to carry at least one conduit.
            testingZone.VerticalConduits[0].N_FloorLayer = 1;
            // All roof parts are removed from the zone. The building-level RoofType above is still
            // set to Flat.
            testingZone.Roofs.Clear();
            // RemoveAt(1) drops the facade at index 1 and shifts every later facade down one
            // place. The facade that was Facades[3] in the EPW016 cases is Facades[2] in this
            // zone.
            testingZone.Facades.RemoveAt(1);
            // Floors[0].Perimeters[0] assumes the EPW001 zone has at least one floor with at least
            // one perimeter. Its length, psi value and penalty flag are all replaced.
            testingZone.Floors[0].Perimeters[0].Length = 22;
            testingZone.Floors[0].Perimeters[0].Psi = 0.27;
            testingZone.Floors[0].Perimeters[0].Penalty = false;
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            // These heating overrides must follow AddHeatingSystemEPW001. The A_g_si value of 96
            // matches the three hot water area values set further down.
            testClimateZone.HeatingInput.A_g_si = 96;
            testClimateZone.HeatingInput.Distribution.InsulationYear = InstallationPeriodEnum.Year19912010;
            testClimateZone.HeatingInput.Distribution.PipingInnerDiameter = 0.024;
            testClimateZone.HeatingInput.Distribution.PipingOuterDiameter = 0.044;
            AddHotWaterSystemEPW001(testClimateZone);
            // HotWaterInput[0] and GenerationSystems[0] are indexed only after
            // AddHotWaterSystemEPW001, which must leave at least one hot water input with at least
            // one generation system.
            testClimateZone.HotWaterInput[0].A_g_si_W = 96;
            testClimateZone.HotWaterInput[0].A_g_si_kitchen = 96;
            testClimateZone.HotWaterInput[0].A_g_si_bathroom = 96;
            // A pipe length of -1 is passed here, the same negative value the EPW202d case uses
            // for heating piping in unheated spaces.
            testClimateZone.HotWaterInput[0].DistributionSystem.LengthOfPipesInUnheatedRooms = -1;
            testClimateZone.HotWaterInput[0].DistributionSystem.PipeDiameter = Diameter.LargerThanOrEqualTo28mmSmallerThan35mm;
            testClimateZone.HotWaterInput[0].DistributionSystem.PipeInsulationThickness = InsulationThickness.LargerThanOrEqualTo10mmSmallerThan20mm;
            testClimateZone.HotWaterInput[0].DistributionSystem.InsulatedValvesBrackets = InsulatedValvesBrackets.All;
            testClimateZone.HotWaterInput[0].GenerationSystems[0].CwClass = CwClass.Class3;
            testClimateZone.HotWaterInput[0].GenerationSystems[0].YearOfInstallation = 2021;
            // The ventilation helper runs last, after all heating and hot water edits. Unlike the
            // other cases, it is the EPW104g-specific helper rather than
            // AddVentilationSystemEPW001.
            AddVentilationSystemEPW104g(testClimateZone);
            return testBuilding;
        }
        /// <summary>
        /// Generates test building EPW201a, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW201a()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW201a");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            // Adapt HeatingInput
            testClimateZone.HeatingInput.HydraulicTuning = HydraulicTuningHeatingEnum.With;
            testClimateZone.HeatingInput.TemperatureControl = TemperatureControlHeatingEnum.CentralControl;
            // Overwrite the surface insulation type
            testClimateZone.HeatingInput.Emission.Emitters[0].SurfaceInsulationType = SurfaceHeatingInsulationEnum.DoNotKnow;
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW201b, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW201b()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW201b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Adapt HeatingInput
            testClimateZone.HeatingInput.HydraulicTuning = HydraulicTuningHeatingEnum.With;
            // EPW201b combines hydraulic tuning with central control that feeds back to the zone.
            testClimateZone.HeatingInput.TemperatureControl = TemperatureControlHeatingEnum.CentralAndFeedbackToZone;
            // Adapt EmitterInput
            testClimateZone.HeatingInput.Emission.Emitters[0].EmitterType = EmitterTypeEnum.Convectors;
            testClimateZone.HeatingInput.Emission.Emitters[0].EmitterPosition = RadiatorPositionEnum.AgainstTheOutsideWall;
            // Design supply 55 and return 47 give an 8-degree temperature difference across the
            // emitter.
            testClimateZone.HeatingInput.Emission.DesignSupplyTemperature = 55;
            testClimateZone.HeatingInput.Emission.DesignReturnTemperature = 47;

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW201c, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW201c()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW201c");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Adapt HeatingInput
            testClimateZone.HeatingInput.HydraulicTuning = HydraulicTuningHeatingEnum.With;
            // EPW201c uses zone temperature control with hydraulic tuning.
            testClimateZone.HeatingInput.TemperatureControl = TemperatureControlHeatingEnum.ZoneTemperatureControl;
            // Adapt EmitterInput
            testClimateZone.HeatingInput.Emission.Emitters[0].EmitterType = EmitterTypeEnum.FanConvectors;
            testClimateZone.HeatingInput.Emission.Emitters[0].EmitterPosition = RadiatorPositionEnum.AgainstTheInsideWall;
            testClimateZone.HeatingInput.Emission.Emitters[0].FanDriven = true;
            testClimateZone.HeatingInput.Emission.Emitters[0].FanPower = 240;
            // Design supply 90 and return 70 give a 20-degree difference, compared with 8 in
            // EPW201b.
            testClimateZone.HeatingInput.Emission.DesignSupplyTemperature = 90;
            testClimateZone.HeatingInput.Emission.DesignReturnTemperature = 70;

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW201e, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW201e()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW201e");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Adapt HeatingInput
            testClimateZone.HeatingInput.HydraulicTuning = HydraulicTuningHeatingEnum.With;
            // EPW201e sets no temperature control, while still enabling hydraulic tuning.
            testClimateZone.HeatingInput.TemperatureControl = TemperatureControlHeatingEnum.NoControl;
            // Adapt EmitterInput
            testClimateZone.HeatingInput.Emission.Emitters[0].EmitterType = EmitterTypeEnum.Floorheating;
            testClimateZone.HeatingInput.ValidCertificateControl = true;

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW202a, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW202a()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW202a");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);
            // Set zero piping in unheated spaces
            testClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces = true;
            testClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces = 0;
            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW202b, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW202b()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW202b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Set insulation values
            testClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces = true;
            // EPW202b uses a positive length of 20 in unheated spaces and marks the valves as not
            // insulated.
            testClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces = 20; //negative is also possible
            testClimateZone.HeatingInput.Distribution.InsulatedValves = false;


            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW202d, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW202d()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW202d");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW001(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            // Set insulation values
            testClimateZone.HeatingInput.Distribution.PipingInUnheatedSpaces = true;
            // EPW202d uses a negative length of -1 together with insulated piping and insulated
            // valves.
            testClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces = -1; //negative is also possible
            testClimateZone.HeatingInput.Distribution.InsulatedPiping = true;
            testClimateZone.HeatingInput.Distribution.InsulatedValves = true;

            // Set Auxilary values
            testClimateZone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = false;
            testClimateZone.HeatingInput.Distribution.PumpsTotalPower = 0.05;
            testClimateZone.HeatingInput.Distribution.PumpsAverageEEI = 0.3;

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW203a, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW203a()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW203a");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW203a(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            return testBuilding;
        }

        /// <summary>
        /// Generates test building EPW203b, living zone
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW203b()
        {
            NTA8800Building testBuilding;

            // Create the building and add the test zone
            testBuilding = CreateTestBuilding("EPW203b");
            CalculationZone testingZone = GenerateTestingZoneEPW001();
            ClimateZone testClimateZone = testBuilding.ClimateZones[0];
            testClimateZone.CalculationZones.Add(testingZone);
            // Add zone systems
            AddHeatingSystemEPW203b(testClimateZone);
            AddHotWaterSystemEPW001(testClimateZone);
            AddVentilationSystemEPW001(testClimateZone);

            return testBuilding;
        }
    }
}
