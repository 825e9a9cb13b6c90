/*
 * Builds the input buildings for test cases EPW009b to EPW013e, each a small variation on a shared
 * base case. Every generator follows the same order. CreateTestBuilding makes the labelled
 * building, a GenerateTestingZone method supplies the calculation zone, and the zone is added to
 * the building's first climate zone. The EPW001 heating, hot-water and ventilation helpers are
 * then attached to that climate zone. Case-specific values are then written on top of what these
 * helpers produce: window factors, obstruction types, overhang depths, glazing values and blinds,
 * or building and climate-zone dimensions. Only EPW013b and EPW013d also change system inputs, and
 * they do so after the systems are attached.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
    /// <summary>
    /// This testclass contains testcases from the GALTANEX woningbouw Excel sheet
    /// </summary>
    public partial class GALTANEXWoningbouwTest
    {
        /// <summary>
        /// EPW009b based on EPW009a with different window. new B-factors and an extra obstruction should be added in the cooling case
        /// (niet bepaald)	Niet-bepaalde zijn voor alle woningen gelijk
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW009b()
        {
            // Each case labels its building with its own name. The base zone and systems of EPW001
            // follow, so in EPW009b only the window fields set below differ.
            NTA8800Building building = CreateTestBuilding("EPW009b");
            // The edits below index Windows[0] to Windows[3] without a check, so the zone returned
            // here must hold at least four windows.
            CalculationZone zone = GenerateTestingZoneEPW001();
            // Only the first climate zone is used, and it is read by index without a check, so the
            // building must already have one.
            ClimateZone climateZone = building.ClimateZones[0];
            // Adding the zone links it into the returned building. Its windows are edited
            // afterwards through the same zone variable.
            climateZone.CalculationZones.Add(zone);
            // Every case in this file reuses the EPW001 system set-up, even those built on EPW004
            // or EPW013 zones. The systems therefore differ only where a case changes them
            // afterwards, as EPW013b and EPW013d do.
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            // This is the last set-up step; from here on the method only overwrites fields.
            AddVentilationSystemEPW001(climateZone);

            // B-factors
            zone.Windows[0].b_b = 0.75;
            // Together with index 0 above, all four windows get the same factor 0.75. EPW009c to
            // EPW009e instead give windows 0 and 1 a different factor from windows 2 and 3.
            zone.Windows[1].b_b = 0.75;
            zone.Windows[2].b_b = 0.75;
            zone.Windows[3].b_b = 0.75;

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.CloseSurrounding;
            // Heating obstruction is CloseSurrounding on every window, not just the first.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.CloseSurrounding;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.CloseSurrounding;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.CloseSurrounding;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            // For cooling the same windows are set to NoObstruction, so heating and cooling use
            // different obstruction types on every window in this case.
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            // The zone edited above is part of the returned building through
            // ClimateZones[0].CalculationZones.
            return building;

        }

        /// <summary>
        /// EPW009c based on EPW009b with different B-factors
        /// (niet bepaald)	Niet-bepaalde zijn voor alle woningen gelijk
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW009c()
        {
            // EPW009c keeps the base zone and systems and changes only B-factors and obstruction
            // types.
            NTA8800Building building = CreateTestBuilding("EPW009c");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // B-factors
            zone.Windows[0].b_b = 3.3333333333333335;
            // Windows 0 and 1 share 3.3333333333333335, the double nearest 10/3, and windows 2 and
            // 3 get 10, three times as much. EPW009d and EPW009e halve both values at each step:
            // 10/3 to 5/3 to 5/6, and 10 to 5 to 2.5.
            zone.Windows[1].b_b = 3.3333333333333335;
            zone.Windows[2].b_b = 10;
            zone.Windows[3].b_b = 10;

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            // Heating obstruction follows the same split as the factors: AlmostNoObstruction on
            // windows 0 and 1, NoObstruction on windows 2 and 3.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.AlmostNoObstruction;
            // For cooling only window 0 keeps AlmostNoObstruction. Window 1 changes to
            // NoObstruction, so heating and cooling differ on that one window.
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            return building;
        }

        /// <summary>
        /// EPW009d based on EPW009b with different B-factors
        /// (niet bepaald)	Niet-bepaalde zijn voor alle woningen gelijk
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW009d()
        {
            // EPW009d differs from EPW009c only in the B-factors; the obstruction types below are
            // identical for heating and cooling.
            NTA8800Building building = CreateTestBuilding("EPW009d");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // B-factors
            zone.Windows[0].b_b = 1.6666666666666667;
            // 1.6666666666666667 is the double nearest 5/3 and pairs with 5 on windows 2 and 3.
            // Both are half the EPW009c values, and the 1 to 3 ratio between the window pairs is
            // kept.
            zone.Windows[1].b_b = 1.6666666666666667;
            zone.Windows[2].b_b = 5;
            zone.Windows[3].b_b = 5;

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            // Same heating split as EPW009c, so a change in results between the two cases comes
            // from the factors alone.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            return building;
        }

        /// <summary>
        /// EPW009e based on EPW009b with different B-factors
        /// (niet bepaald)	Niet-bepaalde zijn voor alle woningen gelijk
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW009e()
        {
            // EPW009e halves the factors again and also changes the obstruction pattern, so it
            // differs from EPW009d in both.
            NTA8800Building building = CreateTestBuilding("EPW009e");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // B-factors
            zone.Windows[0].b_b = 0.8333333333333334;
            // 0.8333333333333334 is the double nearest 5/6, half of EPW009d's 5/3, and 2.5 is half
            // of 5.
            zone.Windows[1].b_b = 0.8333333333333334;
            zone.Windows[2].b_b = 2.5;
            zone.Windows[3].b_b = 2.5;

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            // Unlike EPW009c and EPW009d, all four windows get AlmostNoObstruction for heating.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.AlmostNoObstruction;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.AlmostNoObstruction;
            // For cooling, windows 0 and 2 get AlmostNoObstruction and windows 1 and 3 get
            // NoObstruction, so each overhang-free pair is split differently than for heating.
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.AlmostNoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            return building;
        }

        /// <summary>
        /// EPW010a based on EPW009a with different obstructions, overhangs, reveal depth
        /// Obstructions, Overhangs, h_b worden rechtstreeks in window ingevoerd, krijgen voorrang op obstructions-tabel.
        /// H_b Vast (in GALTANEX Woningbouw niet beschikbaar in programma, direct opgegeven bij vensters) = max (0.5 , (d_vr – d_v), 0 );
        /// Toelichting: EPW010	projectpakketten past de overstekdiepte aan op d_v. Let op: In Vabi zijn beide velden als voorraang opgenomen
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW010a()
        {
            // EPW010a leaves the base zone's B-factors untouched and sets only obstruction types
            // and h_b.
            NTA8800Building building = CreateTestBuilding("EPW010a");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            // Only windows 0 and 1 get OverhangBuilding; windows 2 and 3 are left unobstructed.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            // Cooling mirrors heating exactly in this case, unlike the EPW009 cases.
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            // Overhangs
            zone.Windows[0].h_b = 2.5;
            // h_b follows the obstruction type: 2.5 on the two overhang windows and 0 on the two
            // unobstructed ones.
            zone.Windows[1].h_b = 2.5;
            zone.Windows[2].h_b = 0;
            zone.Windows[3].h_b = 0;

            return building;
        }

        /// <summary>
        /// EPW010b based on EPW010a with different obstructions, overhangs, reveal depth
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW010b()
        {
            // EPW010b extends the overhang to every window and deepens the values set in EPW010a.
            NTA8800Building building = CreateTestBuilding("EPW010b");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            // All four windows get OverhangBuilding for heating and, below, for cooling, so none
            // of the h_b values below sits on an unobstructed window.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;

            // Overhangs
            zone.Windows[0].h_b = 7.000000000000001;
            // The literals carry floating-point residue: 7.000000000000001 rather than 7, and
            // 2.500000000000001 rather than 2.5. They are assigned as written, so rounding them
            // would shift the input by a few units in the last place.
            zone.Windows[1].h_b = 7.000000000000001;
            zone.Windows[2].h_b = 2.500000000000001;
            zone.Windows[3].h_b = 2.500000000000001;

            return building;
        }

        /// <summary>
        /// EPW010c based on EPW009a with different obstructions, overhangs, reveal depth
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW010c()
        {
            // EPW010c uses the same obstruction pattern as EPW010a, so h_b is its only change from
            // that case.
            NTA8800Building building = CreateTestBuilding("EPW010c");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.NoObstruction;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.NoObstruction;

            // Overhangs
            zone.Windows[0].h_b = 1.2500000000000002;
            // 1.2500000000000002 is half of EPW010a's 2.5 apart from rounding residue. Windows 2
            // and 3 stay at 0, matching their NoObstruction type.
            zone.Windows[1].h_b = 1.2500000000000002;
            zone.Windows[2].h_b = 0;
            zone.Windows[3].h_b = 0;

            return building;
        }

        /// <summary>
        /// EPW010d based on EPW009a with different obstructions, overhangs, reveal depth
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW010d()
        {
            // EPW010d uses the same all-overhang pattern as EPW010b and changes only the depths.
            NTA8800Building building = CreateTestBuilding("EPW010d");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.OverhangBuilding;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.OverhangBuilding;

            // Overhangs
            zone.Windows[0].h_b = 3.5000000000000004;
            // 3.5000000000000004 and 1.2500000000000004 are half of EPW010b's 7.000000000000001
            // and 2.500000000000001, apart from residue. EPW010d thus relates to EPW010b as
            // EPW010c does to EPW010a.
            zone.Windows[1].h_b = 3.5000000000000004;
            zone.Windows[2].h_b = 1.2500000000000004;
            zone.Windows[3].h_b = 1.2500000000000004;

            return building;
        }

        /// <summary>
        /// EPW010e based on EPW010a with different obstructions, overhangs, reveal depth
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW010e()
        {
            // EPW010e swaps the obstruction type on every window and sets no depths.
            NTA8800Building building = CreateTestBuilding("EPW010e");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].ObstructionTypeHeating = TypeOfObstruction.OverhangAndSides;
            // OverhangAndSides on all four windows, for heating here and for cooling below.
            zone.Windows[1].ObstructionTypeHeating = TypeOfObstruction.OverhangAndSides;
            zone.Windows[2].ObstructionTypeHeating = TypeOfObstruction.OverhangAndSides;
            zone.Windows[3].ObstructionTypeHeating = TypeOfObstruction.OverhangAndSides;

            // Shadings (cooling)
            zone.Windows[0].ObstructionTypeCooling = TypeOfObstruction.OverhangAndSides;
            zone.Windows[1].ObstructionTypeCooling = TypeOfObstruction.OverhangAndSides;
            zone.Windows[2].ObstructionTypeCooling = TypeOfObstruction.OverhangAndSides;
            zone.Windows[3].ObstructionTypeCooling = TypeOfObstruction.OverhangAndSides;

            // No h_b is assigned in this case, so each window keeps whatever h_b
            // GenerateTestingZoneEPW001 gave it.
            return building;
        }

        /// <summary>
        /// EPW011a based on EPW009a with different g_gl_alt and g_gl_dif
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW011a()
        {
            // EPW011a touches only the two glazing values below and leaves obstruction, factors
            // and blinds as the base zone has them.
            NTA8800Building building = CreateTestBuilding("EPW011a");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].g_gl_alt = 0.045;
            // Windows 0 to 3 each get the same pair, g_gl_alt 0.045 and g_gl_dif 0.2.
            zone.Windows[0].g_gl_dif = 0.2;
            zone.Windows[1].g_gl_alt = 0.045;
            zone.Windows[1].g_gl_dif = 0.2;
            zone.Windows[2].g_gl_alt = 0.045;
            zone.Windows[2].g_gl_dif = 0.2;
            zone.Windows[3].g_gl_alt = 0.045;
            zone.Windows[3].g_gl_dif = 0.2;

            return building;
        }

        /// <summary>
        /// EPW011b based on EPW009a with different U-value and g_gl
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW011b()
        {
            // EPW011b changes the thermal and glazing values of the windows and nothing else.
            NTA8800Building building = CreateTestBuilding("EPW011b");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            ((EnvelopePart)zone.Windows[0]).U = 1.7;
            // The cast binds the U assignment to the member as declared on EnvelopePart, rather
            // than to any member of the same name on the window's own type. U 1.7 and g_gl 0.6 are
            // set alike on all four windows.
            zone.Windows[0].g_gl = 0.6;
            ((EnvelopePart)zone.Windows[1]).U = 1.7;
            zone.Windows[1].g_gl = 0.6;
            ((EnvelopePart)zone.Windows[2]).U = 1.7;
            zone.Windows[2].g_gl = 0.6;
            ((EnvelopePart)zone.Windows[3]).U = 1.7;
            zone.Windows[3].g_gl = 0.6;

            return building;
        }

        /// <summary>
        /// EPW012a based on EPW009a with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012a()
        {
            // The EPW012 cases vary the blind type and color and pick different base zones.
            // EPW012a and EPW012f use the EPW001 zone, while EPW012b to EPW012e use EPW004 zones.
            NTA8800Building building = CreateTestBuilding("EPW012a");
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.FixedOuter;
            // Each fixed blind in this series comes with a color: Light here, Medium in EPW012b,
            // Dark in EPW012c. The None, DayNightOuter and RetractableOuter cases use Undefined.
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Light;
            zone.Windows[1].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Light;
            zone.Windows[2].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Light;
            zone.Windows[3].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Light;

            return building;
        }

        /// <summary>
        /// EPW012b based on EPW004g with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012b()
        {
            NTA8800Building building = CreateTestBuilding("EPW012b");
            // The zone comes from the EPW004g generator, yet the EPW001 systems are attached. Its
            // windows must still number at least four for the edits below.
            CalculationZone zone = GenerateTestingZoneEPW004g();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.FixedInner;
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Medium;
            zone.Windows[1].SunBlinds = SunBlindsType.FixedInner;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Medium;
            zone.Windows[2].SunBlinds = SunBlindsType.FixedInner;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Medium;
            zone.Windows[3].SunBlinds = SunBlindsType.FixedInner;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Medium;

            return building;
        }

        /// <summary>
        /// EPW012c based on EPW004f with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012c()
        {
            NTA8800Building building = CreateTestBuilding("EPW012c");
            // Built on the EPW004f zone; the blinds are fixed and outer as in EPW012a, but Dark
            // instead of Light.
            CalculationZone zone = GenerateTestingZoneEPW004f();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Dark;
            zone.Windows[1].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Dark;
            zone.Windows[2].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Dark;
            zone.Windows[3].SunBlinds = SunBlindsType.FixedOuter;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Dark;

            return building;
        }

        /// <summary>
        /// EPW012d based on EPW004a with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012d()
        {
            NTA8800Building building = CreateTestBuilding("EPW012d");
            // Built on the EPW004a zone. Setting None with an Undefined color writes an explicit
            // no-blind state over whatever that zone supplied.
            CalculationZone zone = GenerateTestingZoneEPW004a();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.None;
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[1].SunBlinds = SunBlindsType.None;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[2].SunBlinds = SunBlindsType.None;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[3].SunBlinds = SunBlindsType.None;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Undefined;

            return building;
        }

        /// <summary>
        /// EPW012e based on EPW004b with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012e()
        {
            NTA8800Building building = CreateTestBuilding("EPW012e");
            // Built on the EPW004b zone, with DayNightOuter blinds and an Undefined color on all
            // four windows.
            CalculationZone zone = GenerateTestingZoneEPW004b();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.DayNightOuter;
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[1].SunBlinds = SunBlindsType.DayNightOuter;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[2].SunBlinds = SunBlindsType.DayNightOuter;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[3].SunBlinds = SunBlindsType.DayNightOuter;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Undefined;

            return building;
        }

        /// <summary>
        /// EPW012f based on EPW001 with different SunBlind
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW012f()
        {
            NTA8800Building building = CreateTestBuilding("EPW012f");
            // Built on the EPW001 zone like EPW012a, but with RetractableOuter blinds and no
            // color.
            CalculationZone zone = GenerateTestingZoneEPW001();
            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // Shadings (heating)
            zone.Windows[0].SunBlinds = SunBlindsType.RetractableOuter;
            zone.Windows[0].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[1].SunBlinds = SunBlindsType.RetractableOuter;
            zone.Windows[1].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[2].SunBlinds = SunBlindsType.RetractableOuter;
            zone.Windows[2].SunBlindsColor = SunBlindsColorType.Undefined;
            zone.Windows[3].SunBlinds = SunBlindsType.RetractableOuter;
            zone.Windows[3].SunBlindsColor = SunBlindsColorType.Undefined;

            return building;
        }

        /// <summary>
        /// EPW013a based on EPW001 with different floor area and compactness
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW013a()
        {
            NTA8800Building building = CreateTestBuilding("EPW013a");
            // This case takes its geometry from its own zone generator rather than from a base
            // zone plus window edits.
            CalculationZone zone = GenerateTestingZoneEPW013a();

            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            ((Building)building).A_g = 192.0;
            ((Building)building).Length = 16;
            // The same 192.0 is written on the building, through the cast to Building, and on its
            // climate zone. Changing one without the other leaves the two levels out of step.
            climateZone.A_g = 192.0;

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return building;
        }

        /// <summary>
        /// EPW013b based on EPW004b with different floor area and compactness
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW013b()
        {
            NTA8800Building building = CreateTestBuilding("EPW013b");
            // EPW013b pairs its own zone with building-level settings that EPW013a leaves alone:
            // new building, layer, floor type and an N_woon of 4.
            CalculationZone zone = GenerateTestingZoneEPW013b();

            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            building.ExistingBuilding = false;
            ((Building)building).A_g = 192.0;
            ((Building)building).Length = 16;
            building.BuildingLayer = BuildingLayerEnum.FourSidesHalfExposed;
            building.FloorType = FloorTypeEnum.GroundFloorSoilVentilatedCrawlSpace; // Op volle grond/ventilerende kruipruimte
            // 192.0 again matches the building-level A_g above.
            climateZone.A_g = 192.0;
            climateZone.N_woon = 4;
            climateZone.PartOfResidentialBuilding = true;

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);
            // The count 4 mirrors N_woon above. This and the next line index Generators[0] and
            // HotWaterInput[0], so they must stay after the Add calls that attach those systems.
            climateZone.HeatingInput.Generators[0].NumberOfDevices = 4;
            climateZone.HotWaterInput[0].N_sys = 4;
            return building;
        }
        /// <summary>
        /// EPW013c based on EPW001 with different compactness
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW013c()
        {
            // Building dimensions are set before the zone is made here. A_g 24 matches the
            // climate-zone value set below.
            NTA8800Building building = CreateTestBuilding("EPW013c");
            ((Building)building).A_g = 24;
            ((Building)building).Height = 2.7;
            ((Building)building).Length = 4.0;
            ((Building)building).NumberOfFloors = 1;

            CalculationZone zone = GenerateTestingZoneEPW013c();

            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            // Kept equal to the building's A_g of 24.
            climateZone.A_g = 24;

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return building;
        }

        /// <summary>
        /// EPW013d based on EPW004b with different floor area and compactness
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW013d()
        {
            NTA8800Building building = CreateTestBuilding("EPW013d");

            CalculationZone zone = GenerateTestingZoneEPW013d();

            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            // Same building-level settings as EPW013b, but for 960.0 over 20 floors. 54 divided by
            // 20 gives 2.7, the same figure as EPW013c's one-floor Height.
            building.ExistingBuilding = false;
            ((Building)building).A_g = 960.0;
            ((Building)building).Height = 54;
            ((Building)building).NumberOfFloors = 20;
            building.BuildingLayer = BuildingLayerEnum.FourSidesHalfExposed;
            building.FloorType = FloorTypeEnum.GroundFloorSoilVentilatedCrawlSpace; // Op volle grond/ventilerende kruipruimte
            climateZone.A_g = 960.0;
            climateZone.N_woon = 10;
            climateZone.PartOfResidentialBuilding = true;
            // Unlike EPW013b, the calculation zone is flagged here as well, not only the climate
            // zone.
            zone.PartOfResidentialBuilding = true;
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);
            // 10 matches N_woon 10 above. 960 divided by 10 gives 96, the climate-zone A_g that
            // EPW013e uses.
            climateZone.HeatingInput.Generators[0].NumberOfDevices = 10;
            climateZone.HotWaterInput[0].N_sys = 10;
            return building;
        }
        /// <summary>
        /// EPW013e based on EPW001 with global compactness
        /// </summary>
        /// <returns></returns>
        private NTA8800Building GenerateTestBuildingEPW013e()
        {
            NTA8800Building building = CreateTestBuilding("EPW013e");
            building.ExistingBuilding = true; // Compacheid only for new buildings
            ((Building)building).A_g = 960.0;
            ((Building)building).Height = 54;
            ((Building)building).NumberOfFloors = 20;
            // The building carries the same 960.0, 54 and 20 as EPW013d, while its climate zone
            // below gets 96.0, one tenth of that.
            building.BuildingLayer = BuildingLayerEnum.FourSidesHalfExposed;
            building.BuildingPosition = BuildingPositionEnum.ObjectInTheMiddle;
            building.FloorType = FloorTypeEnum.IntermediateFloor; // Een tussenverdiepingsvloer

            CalculationZone zone = GenerateTestingZoneEPW001();
            // Replacing Floors with an empty list drops every floor the base zone had.
            zone.Floors = new List<NTA8800Floor>();
            // Reads VerticalConduits[0] without a check, so the base zone must hold at least one
            // vertical conduit.
            zone.VerticalConduits[0].N_FloorLayer = 1;
            zone.PartOfResidentialBuilding = true;

            ClimateZone climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);
            // 96.0 here against 960.0 on the building. No N_woon is set in this case, unlike
            // EPW013b and EPW013d.
            climateZone.A_g = 96.0;
            climateZone.PartOfResidentialBuilding = true;

            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return building;
        }
    }
}
