/*
 * Runs regression tests of the tailored-advice energy calculation. Every test builds a fixed 96 m2
 * test building and an occupant-behaviour profile (MWAData). It then runs the V2 or V3 total
 * calculation on them and compares the yearly totals written to Building.Results with reference
 * values. Building builders start from CreateTestBuilding, which creates one climate zone; they
 * then add a calculation zone, and the Add helpers fill in heating, hot water, ventilation and,
 * for the utility buildings, cooling and lighting on that climate zone. Profile generators either
 * use fixed residential numbers or look up standard tables by usage function, and the Rotterdam
 * profile lays monthly climate data over the default one. The Theory tests go through
 * CalculateMaatWerkAdvies to choose the profile and calculation version, while the Fact tests call
 * CalculationV2 directly.
 */
using LorsaLin;
using Xunit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800.Tests
{
    /// <summary>
    /// Holds no fields; every test gets its building, profile and results from objects it creates
    /// itself, and xUnit creates a fresh instance of the class for each test case, so tests share
    /// no state.
    /// </summary>
    public class GALTANEXMaatWerkAdviesTest
    {
        /// <summary>
        /// Builds the occupant-behaviour profile for the given test profile and runs the full
        /// energy calculation, which writes its totals into Building.Results. UsageFunction only
        /// matters for the U profiles.
        /// </summary>
        private void CalculateMaatWerkAdvies(NTA8800Data.NTA8800Building Building, int Version, double CorrectionVentilation,
            MWATestProfileEnum TestProfile, GebruiksfunctieEnum UsageFunction = GebruiksfunctieEnum.woonfunctie_enkele_woning)
        {
            // Every case of the switch below, the default included, assigns this variable, so the
            // calculation never receives the null it starts with.
            NTA8800Data.MWAData _MaatWerkAdviesData = null;

            // Any profile not listed falls back to the default residential profile, so adding a
            // new enum member without a case here silently runs the default profile.
            switch (TestProfile)
            {
                case MWATestProfileEnum.DefaultW:
                    // All three residential cases pass true for UseAdjustedInternalTemperature, so
                    // the floor-temperature flag is on in every W profile built through this
                    // helper, the same as the fixed true inside the U profiles.
                    _MaatWerkAdviesData = GenerateMWAProfileDefault(CorrectionVentilation, true);
                    break;
                case MWATestProfileEnum.EnergyConsciousW:
                    _MaatWerkAdviesData = GenerateMWAProfileEnergyConscious(CorrectionVentilation, true);
                    break;
                case MWATestProfileEnum.NotEnergyConsciousW:
                    _MaatWerkAdviesData = GenerateMWAProfileNotEnergyConscious(CorrectionVentilation, true);
                    break;
                case MWATestProfileEnum.DefaultU:
                    // The utility (U) profiles take the usage function to look up table values;
                    // the residential (W) profiles ignore it and use fixed numbers.
                    _MaatWerkAdviesData = GenerateMWAProfileDefaultU(UsageFunction, CorrectionVentilation);
                    break;
                case MWATestProfileEnum.EnergyConsciousU:
                    _MaatWerkAdviesData = GenerateMWAProfileEnergyConsciousU(UsageFunction, CorrectionVentilation);
                    break;
                case MWATestProfileEnum.NotEnergyConsciousU:
                    _MaatWerkAdviesData = GenerateMWAProfileNotEnergyConsciousU(UsageFunction, CorrectionVentilation);
                    break;
                case MWATestProfileEnum.DefaultRotterdam:
                    // The two Rotterdam cases pass the same arguments except the last one,
                    // inclUrbanHeatEffect, which is false here and true for DefaultRotterdamUHE.
                    _MaatWerkAdviesData = GenerateMWAProfileDefaultRotterdam(CorrectionVentilation, true, false);
                    break;
                case MWATestProfileEnum.DefaultRotterdamUHE:
                    _MaatWerkAdviesData = GenerateMWAProfileDefaultRotterdam(CorrectionVentilation, true, true);
                    break;
                default:
                    _MaatWerkAdviesData = GenerateMWAProfileDefault(CorrectionVentilation, true);
                    break;
            }
            
            // Versions 2 and below (including 0, 1 and negative values) go to the V2 calculation;
            // every higher version goes to V3. The tests only pass 2 or 3.
            if (Version <= 2)
            {
                // Both branches pass the building, the profile and null as the second and fourth
                // arguments; the totals are read back from the same Building instance afterwards,
                // not from a return value.
                CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(Building, null, _MaatWerkAdviesData, null);
            }
            else
            {
                // Same argument pattern as the V2 call; the EPW Theory rows expect identical
                // totals for V2 and V3, so any change that makes the two versions diverge for
                // these buildings fails those rows.
                CalculationV3.CalculationTotalV3.CalculateBuildingEnergy(Building, null, _MaatWerkAdviesData, null);
            }
        }

        /// <summary>
        /// Both rows carry identical expected values, so this theory checks that V2 and V3 give the
        /// same totals for the EPW901 building with the default profile.
        /// </summary>
        [Theory]
        [InlineData(2, 279.568740559101, 2174.67266310066, 3982.95128115365)]
        [InlineData(3, 279.568740559101, 2174.67266310066, 3982.95128115365)]
        public void Test_EPW901(int Version, double Electricity, double Gas, double CO2)
        {
            // Building generators return a new object on each call, so the calculation's writes to
            // Results do not carry over into other theory rows.
            var _Building = GenerateTestBuildingEPW901();

            // 0.25 becomes the profile's CorrectionSystemVentilation; the EPW903 tests pass 0.75
            // and EPW904 passes 1.
            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.DefaultW);

            // The three-value overload expects 0 for external heat, biomass and PV, so this
            // building has to produce none of them.
            CheckMainResults(_Building, Electricity, Gas, CO2);
        }
        /// <summary>
        /// Same building as EPW901 with the energy-conscious profile; only the profile and
        /// description differ, and the expected electricity 192.57 and gas 1444.80 are below
        /// EPW901's 279.57 and 2174.67.
        /// </summary>
        [Theory]
        [InlineData(2, 192.573545023707, 1444.80164546957, 2648.50342709227)]
        [InlineData(3, 192.573545023707, 1444.80164546957, 2648.50342709227)]
        public void Test_EPW902a(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPW902a();

            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.EnergyConsciousW);

            CheckMainResults(_Building, Electricity, Gas, CO2);
        }

        /// <summary>
        /// Not-energy-conscious profile on the same building: expected gas rises from EPW901's
        /// 2174.67 to 3658.6876 and electricity from 279.57 to 469.20.
        /// </summary>
        [Theory]
        [InlineData(2, 469.200354921107, 3658.6876, 6700.56017438596)]
        [InlineData(3, 469.200354921107, 3658.6876, 6700.56017438596)]
        public void Test_EPW902b(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPW902b();

            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.NotEnergyConsciousW);

            CheckMainResults(_Building, Electricity, Gas, CO2);
        }

        /// <summary>
        /// EPW903a to EPW903c pair the three W profiles, in the same order as EPW901, EPW902a and
        /// EPW902b, with the 2021 insulated building and a ventilation correction of 0.75 instead
        /// of 0.25.
        /// </summary>
        [Theory]
        [InlineData(2, 384.926569580618, 675.177326788769, 1337.96268496809)]
        [InlineData(3, 384.926569580618, 675.177326788769, 1337.96268496809)]
        public void Test_EPW903a(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPW903a();

            CalculateMaatWerkAdvies(_Building, Version, 0.75, MWATestProfileEnum.DefaultW);

            CheckMainResults(_Building, Electricity, Gas, CO2);
        }
        /// <summary>
        /// Energy-conscious counterpart of EPW903a: expected electricity 372.85 and gas 503.03,
        /// against 384.93 and 675.18 for the default profile.
        /// </summary>
        [Theory]
        [InlineData(2, 372.850212546076, 503.029200264384, 1026.08886840833)]
        [InlineData(3, 372.850212546076, 503.029200264384, 1026.08886840833)]
        public void Test_EPW903b(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPW903b();

            CalculateMaatWerkAdvies(_Building, Version, 0.75, MWATestProfileEnum.EnergyConsciousW);

            CheckMainResults(_Building, Electricity, Gas, CO2);
        }
        /// <summary>
        /// Not-energy-conscious counterpart; its expected gas of 921.02 and electricity of 408.23
        /// are the highest of the three EPW903 cases.
        /// </summary>
        [Theory]
        [InlineData(2, 408.234096358725, 921.015616122652, 1785.39898639618)]
        [InlineData(3, 408.234096358725, 921.015616122652, 1785.39898639618)]
        public void Test_EPW903c(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPW903c();

            CalculateMaatWerkAdvies(_Building, Version, 0.75, MWATestProfileEnum.NotEnergyConsciousW);

            CheckMainResults(_Building, Electricity, Gas, CO2);
        }
        /// <summary>
        /// A plain fact rather than a theory; it calls CalculationV2 directly, so EPW904 is checked
        /// against the V2 calculation only.
        /// </summary>
        [Fact]
        public void Test_EPW904()
        {
            var _Building = GenerateTestBuildingEPW904();
            // Apart from the description, a ventilation correction of 1 (the integer literal
            // converts to double) is the only difference from EPW901, and all three expected
            // totals are higher than EPW901's.
            var _MaatWerkAdviesData = GenerateMWAProfileDefault(1, true);
            CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(_Building, null, _MaatWerkAdviesData, null);
            CheckMainResults(_Building, 315.163226314613, 2439.65087018799, 4468.78365309298);
        }

        /// <summary>
        /// Like EPW904, this fact runs only CalculationV2, with the default profile and a
        /// correction of 0.25.
        /// </summary>
        [Fact]
        public void Test_EPW905a()
        {
            var _Building = GenerateTestBuildingEPW905a();
            var _MaatWerkAdviesData = GenerateMWAProfileDefault(0.25, true);
            CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(_Building, null, _MaatWerkAdviesData, null);
            // The four-value overload maps its arguments in order: electricity 117.795301290848,
            // gas 0, external heat 67.9897228956878 and CO2 3250.67620584637; biomass and PV are
            // checked against 0.
            CheckMainResults(_Building, 117.795301290848, 0, 67.9897228956878, 3250.67620584637);
        }
        [Fact]
        public void Test_EPW905b()
        {
            var _Building = GenerateTestBuildingEPW905b();
            var _MaatWerkAdviesData = GenerateMWAProfileDefault(0.25, true);
            CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(_Building, null, _MaatWerkAdviesData, null);
            // The seven-value overload maps its arguments in order: electricity 0, gas
            // 419.525009340458, external heat 0, biomass 2777.71586528216, PV 0 and CO2
            // 5797.46410180925.
            CheckMainResults(_Building, 0, 419.525009340458, 0, 2777.71586528216, 0, 5797.46410180925);
        }


        /// <summary>
        /// EPW906a and EPW906b use the same building and the Rotterdam profile; they differ only in
        /// the urban heat effect flag passed to the profile generator.
        /// </summary>
        [Fact]
        public void Test_EPW906a()
        {
            var _Building = GenerateTestBuildingEPW906("a");
            var _MaatWerkAdviesData = GenerateMWAProfileDefaultRotterdam(0.25, true, false);
            CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(_Building, null, _MaatWerkAdviesData, null);
            CheckMainResults(_Building, 268.961552663092, 2095.70892556479, 3838.17280927122);
        }
        [Fact]
        public void Test_EPW906b()
        {
            var _Building = GenerateTestBuildingEPW906("b");
            var _MaatWerkAdviesData = GenerateMWAProfileDefaultRotterdam(0.25, true, true);
            CalculationV2.CalculationTotalV2.CalculateBuildingEnergy(_Building, null, _MaatWerkAdviesData, null);
            // With the urban heat effect on, expected electricity drops from 268.96 to 240.33 and
            // gas from 2095.71 to 1882.54 compared with EPW906a.
            CheckMainResults(_Building, 240.326559716624, 1882.53969640298, 3447.3311873637);
        }

        /// <summary>
        /// The utility tests have only a version 3 row, so these buildings are checked against
        /// CalculationV3 alone.
        /// </summary>
        [Theory]
        [InlineData(3, 4614.79143679103, 2277.7500429841, 5641.20959660628)]
        public void Test_EPU901(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPU("EPU901", GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);

            // The same usage function goes to the builder, which writes it into the zone's first
            // usage function, and to the helper, which uses it as the key for the U profile's
            // table lookups.
            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.DefaultU, GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);
            CheckMainResults(_Building, Electricity, Gas, CO2);
        }

        /// <summary>
        /// Energy-conscious U profile for the same gezondheidszorgfunctie_verpleeghuis building:
        /// expected electricity 3529.13 and gas 1739.99, against 4614.79 and 2277.75 with DefaultU.
        /// </summary>
        [Theory]
        [InlineData(3, 3529.12964574149, 1739.99094320842, 4310.67438774464)]
        public void Test_EPU902a(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPU("EPU902a", GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);

            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.EnergyConsciousU, GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);
            CheckMainResults(_Building, Electricity, Gas, CO2);
        }

        /// <summary>
        /// Not-energy-conscious U profile on the same building: expected electricity 5871.79 and
        /// gas 3057.99, both above the DefaultU values.
        /// </summary>
        [Theory]
        [InlineData(3, 5871.79258094867, 3057.99144788142, 7463.51207130701)]
        public void Test_EPU902b(int Version, double Electricity, double Gas, double CO2)
        {
            var _Building = GenerateTestBuildingEPU("EPU902b", GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);

            CalculateMaatWerkAdvies(_Building, Version, 0.25, MWATestProfileEnum.NotEnergyConsciousU, GebruiksfunctieEnum.gezondheidszorgfunctie_verpleeghuis);
            CheckMainResults(_Building, Electricity, Gas, CO2);
        }

        /// <summary>
        /// 27 rows: nine usage functions, each run with DefaultU, EnergyConsciousU and
        /// NotEnergyConsciousU, labelled a to z and then aa; the label only becomes part of the
        /// building description.
        /// </summary>
        [Theory]
        [InlineData("a", GebruiksfunctieEnum.woonfunctie_appartement, MWATestProfileEnum.DefaultU, 4567.9661232127, 2567.59366641335, 6143.47383531998)]
        [InlineData("b", GebruiksfunctieEnum.woonfunctie_appartement, MWATestProfileEnum.EnergyConsciousU, 3525.60946228806, 1942.33132372084, 4671.22334382042)]
        [InlineData("c", GebruiksfunctieEnum.woonfunctie_appartement, MWATestProfileEnum.NotEnergyConsciousU, 5745.81804464455, 3440.99676903022, 8105.42083382445)]

        [InlineData("d", GebruiksfunctieEnum.bijeenkomstfunctie, MWATestProfileEnum.DefaultU, 4508.50993225789, 2445.20524544446, 5904.45169148367)]
        [InlineData("e", GebruiksfunctieEnum.bijeenkomstfunctie, MWATestProfileEnum.EnergyConsciousU, 3499.68940431573, 1846.53211638066, 4491.13990290034)]
        [InlineData("f", GebruiksfunctieEnum.bijeenkomstfunctie, MWATestProfileEnum.NotEnergyConsciousU, 5634.27256535148, 3276.24756453115, 7772.95537015134)]

        [InlineData("g", GebruiksfunctieEnum.onderwijsfunctie, MWATestProfileEnum.DefaultU, 8330.62082832813, 2793.75436124203, 7827.10840994641)]
        [InlineData("h", GebruiksfunctieEnum.onderwijsfunctie, MWATestProfileEnum.EnergyConsciousU, 6453.96986424707, 2191.10266562942, 6111.62135864515)]
        [InlineData("i", GebruiksfunctieEnum.onderwijsfunctie, MWATestProfileEnum.NotEnergyConsciousU, 10283.558479794, 3558.55134448647, 9858.41763139739)]

        [InlineData("j", GebruiksfunctieEnum.celfunctie, MWATestProfileEnum.DefaultU, 9234.32639199549, 3419.21825765906, 9252.57786780681)]
        [InlineData("k", GebruiksfunctieEnum.celfunctie, MWATestProfileEnum.EnergyConsciousU, 7188.84555913945, 2720.6157386532, 7308.14697946943)]
        [InlineData("l", GebruiksfunctieEnum.celfunctie, MWATestProfileEnum.NotEnergyConsciousU, 11571.390565549, 4301.67252123787, 11624.8387730267)]

        [InlineData("m", GebruiksfunctieEnum.gezondheidszorgfunctie_instelling, MWATestProfileEnum.DefaultU, 4577.05471385206, 2364.21555667884, 5782.96287673644)]
        [InlineData("n", GebruiksfunctieEnum.gezondheidszorgfunctie_instelling, MWATestProfileEnum.EnergyConsciousU, 3518.98691440864, 1796.65211089286, 4408.52516685411)]
        [InlineData("o", GebruiksfunctieEnum.gezondheidszorgfunctie_instelling, MWATestProfileEnum.NotEnergyConsciousU, 5789.13277868752, 3163.54441326012, 7624.11620965031)]

        [InlineData("p", GebruiksfunctieEnum.sportfunctie, MWATestProfileEnum.DefaultU, 8184.78962970597, 2683.51328832838, 7580.43589358425)]
        [InlineData("q", GebruiksfunctieEnum.sportfunctie, MWATestProfileEnum.EnergyConsciousU, 6382.67611631915, 2064.47137275839, 5860.98900369408)]
        [InlineData("r", GebruiksfunctieEnum.sportfunctie, MWATestProfileEnum.NotEnergyConsciousU, 10148.739757244, 3501.22118247144, 9710.0839243286)]

        [InlineData("s", GebruiksfunctieEnum.winkelfunctie, MWATestProfileEnum.DefaultU, 3765.12563071128, 2549.35754637748, 5837.90538050172)]
        [InlineData("t", GebruiksfunctieEnum.winkelfunctie, MWATestProfileEnum.EnergyConsciousU, 2871.29076129985, 1929.57520363059, 4425.94948768608)]
        [InlineData("u", GebruiksfunctieEnum.winkelfunctie, MWATestProfileEnum.NotEnergyConsciousU, 4803.97657558336, 3419.68363989527, 7747.09094446678)]

        [InlineData("v", GebruiksfunctieEnum.logiesfunctie_hotel, MWATestProfileEnum.DefaultU, 4863.23399813483, 1727.10974389438, 4741.24075208142)]
        [InlineData("w", GebruiksfunctieEnum.logiesfunctie_hotel, MWATestProfileEnum.EnergyConsciousU, 3924.28258954439, 1234.35637066719, 3541.04868622698)]
        [InlineData("x", GebruiksfunctieEnum.logiesfunctie_hotel, MWATestProfileEnum.NotEnergyConsciousU, 5911.10980770635, 2245.23668956434, 6023.83019852904)]

        [InlineData("y", GebruiksfunctieEnum.kantoorfunctie, MWATestProfileEnum.DefaultU, 9863.73491293143, 2308.44497931617, 7480.72704145962)]
        [InlineData("z", GebruiksfunctieEnum.kantoorfunctie, MWATestProfileEnum.EnergyConsciousU, 7688.82433822226, 1779.93109360713, 5796.37591690551)]
        [InlineData("aa", GebruiksfunctieEnum.kantoorfunctie, MWATestProfileEnum.NotEnergyConsciousU, 12311.9232702064, 3043.61968676871, 9627.46255137266)]

        public void Test_EPU903(string sub, GebruiksfunctieEnum function, MWATestProfileEnum profile, double electricity, double gas, double CO2)
        {
            // The building's usage function and the profile's table key both come from the same
            // row value.
            var _Building = GenerateTestBuildingEPU("EPU903" + sub, function);

            // The version is fixed to 3 here rather than taken from the row.
            CalculateMaatWerkAdvies(_Building, 3, 0.25, profile, function);
            CheckMainResults(_Building, electricity, gas, CO2);
        }

        /// <summary>
        /// The numeric values are explicit, so reordering the members does not change their values;
        /// W profiles are residential and U profiles are non-residential.
        /// </summary>
        public enum MWATestProfileEnum
        {
            /// <summary>
            /// Values 0 to 2 are the residential profiles with fixed numbers, 3 to 5 the
            /// table-driven U profiles, and 6 and 7 the two Rotterdam variants of the default
            /// residential profile.
            /// </summary>
            DefaultW = 0,
            EnergyConsciousW = 1,
            NotEnergyConsciousW = 2,
            DefaultU = 3,
            EnergyConsciousU = 4,
            NotEnergyConsciousU = 5,
            DefaultRotterdam = 6,
            DefaultRotterdamUHE = 7
        }

        /// <summary>
        /// Default residential behaviour profile: a 20 degree heating setpoint reduced to 16, a 24
        /// degree cooling setpoint, 3 people and a hot water need of 545. Only the ventilation
        /// correction and the floor-temperature flag vary by caller.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileDefault(double CorrectionSystemVentilation, bool UseAdjustedInternalTemperature)
        {
           // A new object is built on every call, so GenerateMWAProfileDefaultRotterdam can
           // overwrite fields on its copy without touching profiles used elsewhere.
           // DeltaOutsideTemperature, CorrectionSolarRadiation, the envelope corrections (0.15,
           // 0.9, 0.7 and the 0.5 group), InternalHeatExchange, TimeModeratelyHeated,
           // PartPipingUnheatedSpaces and MaximumEmissionLossHeating have the same values in all
           // six profile generators; only the behaviour fields differ.
           return new NTA8800Data.MWAData
           {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = 20,
                SetpointHeatingReductionDay = 16,
                SetpointHeatingReductionWeekend = 16,
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0.6,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = UseAdjustedInternalTemperature,
                SetpointHeatingReductionHours = 10,
                SetpointHeatingReductionDays = 0,
                SetpointCooling = 24,
                SetpointCoolingReductionDays = 0,
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 3,
                InternalHeat = 180,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = 545,
                GasUseCooking = 0,
                ElectricityUseDevices = 0
           };
        }

        /// <summary>
        /// Energy-conscious residential profile: lower setpoints (18, reduced to 14), 8 reduction
        /// days, a higher cooling setpoint of 26, and less internal heat (152) and hot water (409)
        /// than the default.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileEnergyConscious(double CorrectionSystemVentilation, bool UseAdjustedInternalTemperature)
        {
            // Besides the values in the summary, PartModeratelyHeated rises from 0.6 to 0.8 and
            // SetpointHeatingReductionHours is 12 instead of 10. Internal heat and hot water sit
            // 28 and 136 below the default (180 - 28 = 152, 545 - 136 = 409).
            return new NTA8800Data.MWAData
            {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = 18,
                SetpointHeatingReductionDay = 14,
                SetpointHeatingReductionWeekend = 14,
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0.8,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = UseAdjustedInternalTemperature,
                SetpointHeatingReductionHours = 12,
                SetpointHeatingReductionDays = 8,
                SetpointCooling = 26,
                SetpointCoolingReductionDays = 0,
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 3,
                InternalHeat = 152,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = 409,
                GasUseCooking = 0,
                ElectricityUseDevices = 0
            };
        }
        /// <summary>
        /// Not-energy-conscious residential profile: higher setpoints (22, reduced to 18), no
        /// moderately heated part, a 22 degree cooling setpoint, and more internal heat (208) and
        /// hot water (681) than the default.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileNotEnergyConscious(double CorrectionSystemVentilation, bool UseAdjustedInternalTemperature)
        {
            // SetpointHeatingReductionHours drops to 8, and SetpointHeatingReductionDays stays 0
            // as in the default. Internal heat 208 and hot water 681 are the default plus 28 and
            // 136, the same steps the energy-conscious profile subtracts, so the three W profiles
            // lie symmetrically around the default on these two fields.
            return new NTA8800Data.MWAData
            {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = 22,
                SetpointHeatingReductionDay = 18,
                SetpointHeatingReductionWeekend = 18,
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = UseAdjustedInternalTemperature,
                SetpointHeatingReductionHours = 8,
                SetpointHeatingReductionDays = 0,
                SetpointCooling = 22,
                SetpointCoolingReductionDays = 0,
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 3,
                InternalHeat = 208,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = 681,
                GasUseCooking = 0,
                ElectricityUseDevices = 0
            };
        }

        /// <summary>
        /// Default behaviour profile for non-residential use, built from the standard table values
        /// for the given usage function. UsageFunction must be a key in each of those tables.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileDefaultU(GebruiksfunctieEnum UsageFunction, double CorrectionSystemVentilation)
        {
            // NumberOfPeople is 0 here; the profile instead fills AveragePeoplePresent,
            // AverageHeatProductionPeople, SpecificInternalHeatDevices, the two lighting times and
            // CorrectionResidentialOccupation, which the W profiles leave unset. SetpointCooling
            // reads Table7_11.Theta_int_set_C_stc_zi without an index, so it is one value for
            // every usage function. PartModeratelyHeated is 0.2, and the floor flag is fixed to
            // true because this method has no parameter for it.
            return new NTA8800Data.MWAData
            {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = Table7_11.Theta_int_set_H_stc_zi[UsageFunction],
                SetpointHeatingReductionDay = Table7_12.Theta_int_set_H_low_day[UsageFunction],
                SetpointHeatingReductionWeekend = Table7_12.Theta_int_set_H_low_wknd[UsageFunction],
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0.2,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = true,
                SetpointHeatingReductionHours = Table7_13.t_H_red_day[UsageFunction],
                SetpointHeatingReductionDays = Table7_13.t_H_red_wknd[UsageFunction],
                SetpointCooling = Table7_11.Theta_int_set_C_stc_zi,
                SetpointCoolingReductionDays = Table7_13.t_C_red_wknd[UsageFunction],
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 0,
                InternalHeat = 180,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = Table13_1.Qw_nd_spec[UsageFunction],
                GasUseCooking = 0,
                ElectricityUseDevices = 0,
                AveragePeoplePresent = Table7_2.f_T_usi[UsageFunction],
                AverageHeatProductionPeople = Table7_2.q_Oc[UsageFunction],
                SpecificInternalHeatDevices = Table7_3.q_A[UsageFunction],
                LightingOnDaytime = Table14_1.t_D[UsageFunction],
                LightingOnEveningNight = Table14_1.t_N[UsageFunction],
                CorrectionResidentialOccupation = 0                
            };
        }
        /// <summary>
        /// Energy-conscious U profile, built from the default U table values. Heating setpoints are
        /// the table value minus 2, SetpointHeatingReductionHours is the table value plus 2, both
        /// reduction-day fields are the table value plus 24, and SetpointCooling is the shared
        /// cooling value plus 2. Hot water, people present, device heat and both lighting times are
        /// scaled by 0.8. For a table heating setpoint of 20, the profile uses 18. None of these
        /// shifts is clamped.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileEnergyConsciousU(GebruiksfunctieEnum UsageFunction, double CorrectionSystemVentilation)
        {
            // PartModeratelyHeated stays 0.2 as in the default U profile, and
            // AverageHeatProductionPeople keeps the unscaled table value.
            return new NTA8800Data.MWAData
            {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = Table7_11.Theta_int_set_H_stc_zi[UsageFunction]-2,
                SetpointHeatingReductionDay = Table7_12.Theta_int_set_H_low_day[UsageFunction]-2,
                SetpointHeatingReductionWeekend = Table7_12.Theta_int_set_H_low_wknd[UsageFunction]-2,
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0.2,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = true,
                SetpointHeatingReductionHours = Table7_13.t_H_red_day[UsageFunction] + 2,
                SetpointHeatingReductionDays = Table7_13.t_H_red_wknd[UsageFunction] + 24,
                SetpointCooling = Table7_11.Theta_int_set_C_stc_zi + 2,
                SetpointCoolingReductionDays = Table7_13.t_C_red_wknd[UsageFunction] + 24,
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 0,
                InternalHeat = 180,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = Table13_1.Qw_nd_spec[UsageFunction] * 0.8,
                GasUseCooking = 0,
                ElectricityUseDevices = 0,
                AveragePeoplePresent = Table7_2.f_T_usi[UsageFunction] * 0.8,
                AverageHeatProductionPeople = Table7_2.q_Oc[UsageFunction],
                SpecificInternalHeatDevices = Table7_3.q_A[UsageFunction] * 0.8,
                LightingOnDaytime = Table14_1.t_D[UsageFunction] * 0.8,
                LightingOnEveningNight = Table14_1.t_N[UsageFunction] * 0.8,
                CorrectionResidentialOccupation = 0
            };
        }
        /// <summary>
        /// Not-energy-conscious U profile, the mirror of the energy-conscious one. Heating
        /// setpoints are the table value plus 2; the reduction hours, the two reduction-day fields
        /// and SetpointCooling are lowered by 2, 24, 24 and 2, each through Math.Max(0, ...), so
        /// none can go negative. Example: a t_H_red_wknd table value of 10 gives 10 - 24 = -14,
        /// which is clamped to 0. Hot water, people present, device heat and lighting times are
        /// scaled by 1.2.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileNotEnergyConsciousU(GebruiksfunctieEnum UsageFunction, double CorrectionSystemVentilation)
        {
            // The heating setpoint additions are not clamped, PartModeratelyHeated drops to 0.1,
            // and AverageHeatProductionPeople again keeps the unscaled table value.
            return new NTA8800Data.MWAData
            {
                DeltaOutsideTemperature = 0,
                CorrectionSolarRadiation = 1,
                SetpointHeating = Table7_11.Theta_int_set_H_stc_zi[UsageFunction]+2,
                SetpointHeatingReductionDay = Table7_12.Theta_int_set_H_low_day[UsageFunction]+2,
                SetpointHeatingReductionWeekend = Table7_12.Theta_int_set_H_low_wknd[UsageFunction]+2,
                TimeModeratelyHeated = 0.8,
                PartModeratelyHeated = 0.1,
                InternalHeatExchange = 1.5,
                UseAdjustedInternalTemperatureFloor = true,
                SetpointHeatingReductionHours = Math.Max(0, Table7_13.t_H_red_day[UsageFunction] - 2),
                SetpointHeatingReductionDays = Math.Max(0, Table7_13.t_H_red_wknd[UsageFunction] - 24),
                SetpointCooling = Math.Max(0, Table7_11.Theta_int_set_C_stc_zi - 2),
                SetpointCoolingReductionDays = Math.Max(0, Table7_13.t_C_red_wknd[UsageFunction] - 24),
                DeltaHeatResistance = 0.15,
                CorrectionHeatResistanceWindowDoor = 0.9,
                CorrectionFactorAOR = 0.7,
                CorrectionThermalBridges = 0.5,
                CorrectionVerticalConduits = 0.5,
                CorrectionInfiltration = 0.5,
                CorrectionSystemVentilation = CorrectionSystemVentilation,
                CorrectionPurgeVentilation = 0.5,
                NumberOfPeople = 0,
                InternalHeat = 180,
                PartPipingUnheatedSpaces = 0.1,
                MaximumEmissionLossHeating = 0.05,
                HotWaterNeed = Table13_1.Qw_nd_spec[UsageFunction] * 1.2,
                GasUseCooking = 0,
                ElectricityUseDevices = 0,
                AveragePeoplePresent = Table7_2.f_T_usi[UsageFunction] * 1.2,
                AverageHeatProductionPeople = Table7_2.q_Oc[UsageFunction],
                SpecificInternalHeatDevices = Table7_3.q_A[UsageFunction] * 1.2,
                LightingOnDaytime = Table14_1.t_D[UsageFunction] * 1.2,
                LightingOnEveningNight = Table14_1.t_N[UsageFunction] * 1.2,
                CorrectionResidentialOccupation = 0
            };
        }
        /// <summary>
        /// Starts from the default residential profile and replaces the climate with local monthly
        /// data. Each array holds 12 values, one per month from January to December.
        /// </summary>
        private NTA8800Data.MWAData GenerateMWAProfileDefaultRotterdam(double CorrectionSystemVentilation, bool UseAdjustedInternalTemperature, bool inclUrbanHeatEffect)
        {
            // GenerateMWAProfileDefault returns a new object, so overwriting its fields here
            // changes only this profile; every behaviour field keeps the default W value,
            // including the ventilation correction and floor flag passed through.
            var _MWARotterdam = GenerateMWAProfileDefault(CorrectionSystemVentilation, UseAdjustedInternalTemperature);
            // The four monthly climate arrays are set only by this generator; the other profile
            // generators never assign OutsideTemperature, OutsideTemperatureSummerNight,
            // SolarRadiationHorizontal or WindSpeed.
            _MWARotterdam.OutsideTemperature = new double[] { 3.17, 5.02, 6.05, 9.43, 14.56, 16.22, 18.02, 18.53, 16.04, 11.09, 8.25, 4.62 };
            // January and December are 0 in the summer-night temperature series; only the other
            // months carry a value.
            _MWARotterdam.OutsideTemperatureSummerNight = new double[] { 0, 13.67, 13.00, 13.50, 14.85, 15.26, 16.16, 17.03, 15.27, 15.39, 13.70, 0 };
            // Each of these arrays also has twelve entries, in the same month order.
            _MWARotterdam.SolarRadiationHorizontal = new double[] { 29.18, 50.20, 101.66, 169.00, 196.18, 212.11, 199.29, 181.50, 124.47, 71.74, 34.96, 19.78 };
            _MWARotterdam.WindSpeed = new double[] { 3.04, 4.15, 2.99, 3.06, 2.97, 2.78, 2.63, 2.51, 2.71, 2.78, 2.83, 2.83 };
            // The urban heat effect variant adds 1.2 degrees to the outside temperature; without
            // it there is no offset.
            _MWARotterdam.DeltaOutsideTemperature = inclUrbanHeatEffect ? 1.2 : 0;
            return _MWARotterdam;
        }


        #region Protected gebouw

        #region Data creators

        /// <summary>
        /// EPW901, EPW902a/b and EPW904 build an identical building; they differ only in the
        /// profile and ventilation correction passed in the tests, and in the description.
        /// </summary>
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPW901()
        {
            // Starts from the base building, which already holds one climate zone with A_g 96.
            var _Building =  CreateTestBuilding("EPW901");
            var _TestingZone = GenerateTestingZoneEPW901();
            // ClimateZones[0] is the single zone that CreateTestBuilding adds; the List indexer
            // would throw ArgumentOutOfRangeException if that list were empty.
            var _Zone = _Building.ClimateZones[0];
            // None of the three Add helpers called below reads CalculationZones, so their order
            // relative to this Add does not matter here; AddLightingSystemEPU901 is the one helper
            // that depends on it.
            _Zone.CalculationZones.Add(_TestingZone);
            // Each helper writes its own input on the climate zone: HeatingInput and
            // VentilationInput are replaced, while HotWaterInput is appended to.
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }
        /// <summary>
        /// Builds the EPW901 building under the description EPW902a; its test pairs it with the
        /// energy-conscious profile.
        /// </summary>
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW902a()
        {
            var _Building = CreateTestBuilding("EPW902a");
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }
        /// <summary>
        /// Builds the EPW901 building under the description EPW902b; its test pairs it with the
        /// not-energy-conscious profile.
        /// </summary>
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW902b()
        {
            var _Building = CreateTestBuilding("EPW902b");
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }
        /// <summary>
        /// EPW903 variants share a well-insulated zone, a D.2 ventilation system with heat recovery
        /// and a low-temperature heating system. Construction and renovation year are overwritten
        /// to 2021 after CreateTestBuilding sets them to 1964.
        /// </summary>
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW903a()
        {
            var _Building = CreateTestBuilding("EPW903a");
            _Building.ConstructionYear = 2021;
            _Building.RenovationYear = 2021;
            // All three EPW903 builders use the EPW903a zone and the EPW903a heating, hot water
            // and ventilation helpers; only the description differs.
            var _TestingZone = GenerateTestingZoneEPW903a();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW903a(_Zone);
            AddHotWaterSystemEPW903a(_Zone);
            AddVentilationSystemEPW903a(_Zone);
            return _Building;
        }
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW903b()
        {
            var _Building = CreateTestBuilding("EPW903b");
            _Building.ConstructionYear = 2021;
            _Building.RenovationYear = 2021;
            var _TestingZone = GenerateTestingZoneEPW903a();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW903a(_Zone);
            AddHotWaterSystemEPW903a(_Zone);
            AddVentilationSystemEPW903a(_Zone);
            return _Building;
        }
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW903c()
        {
            var _Building = CreateTestBuilding("EPW903c");
            _Building.ConstructionYear = 2021;
            _Building.RenovationYear = 2021;
            var _TestingZone = GenerateTestingZoneEPW903a();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW903a(_Zone);
            AddHotWaterSystemEPW903a(_Zone);
            AddVentilationSystemEPW903a(_Zone);
            return _Building;
        }
        /// <summary>
        /// Identical to the EPW901 builder apart from the description; Test_EPW904 supplies the
        /// ventilation correction of 1.
        /// </summary>
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW904()
        {
            var _Building = CreateTestBuilding("EPW904");
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }
        /// <summary>
        /// Same zone as EPW901 but with electric resistance heating and an electric boiler for hot
        /// water, which is why its test expects zero gas.
        /// </summary>
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPW905a()
        {
            var _Building = CreateTestBuilding("EPW905a");
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            // Only the heating and hot water helpers are swapped for the electric ones;
            // ventilation still comes from AddVentilationSystemEPW901.
            AddHeatingSystemEPW905a(_Zone);
            AddHotWaterSystemEPW905a(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }
        /// <summary>
        /// Coal stove with no distribution and no emitters; its test checks a nonzero biomass total
        /// and zero gas.
        /// </summary>
        private NTA8800Data.NTA8800Building GenerateTestBuildingEPW905b()
        {
            var _Building = CreateTestBuilding("EPW905b");
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW905b(_Zone);
            // Only the heating is changed; hot water still comes from AddHotWaterSystemEPW901,
            // whose generator has Fuel Aardgas, making it the only component in this building set
            // to that fuel.
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }

        /// <summary>
        /// Sub only changes the description; the building is the same for both variants, and the
        /// Rotterdam profile used in each test makes the difference.
        /// </summary>
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPW906(string Sub)
        {
            // The description is EPW906 followed by Sub; any string is accepted and nothing else
            // depends on it.
            var _Building = CreateTestBuilding("EPW906" + Sub);
            var _TestingZone = GenerateTestingZoneEPW901();
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            AddVentilationSystemEPW901(_Zone);
            return _Building;
        }


        #endregion

        #endregion

        #region Utility gebouw

        #region Building creators

        /// <summary>
        /// Reuses the residential test zone and turns it non-residential: the domestic flag is
        /// cleared, the first usage function is replaced and the first conduit is set to one floor
        /// layer. These indexed edits rely on GenerateTestingZoneEPW901 adding exactly one usage
        /// function and one conduit.
        /// </summary>
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU(string Name, GebruiksfunctieEnum Function)
               {
            // Starts from the same base building as the residential tests, including the 1964
            // years and the two-adjacent position.
            var _Building = CreateTestBuilding(Name);
            // GenerateTestingZoneEPW901 returns a new zone each time, so the edits below affect
            // only this building.
            var _TestingZone = GenerateTestingZoneEPW901();
            // The domestic flag is cleared for every Function, including woonfunctie_appartement,
            // which the EPU903 rows a to c pass.
            _TestingZone.IsDomesticFunction = false;
            _TestingZone.UsageFunctions[0].Function = Function;
            // Lowers the conduit's N_FloorLayer from the 2 set in GenerateTestingZoneEPW901 to 1.
            _TestingZone.VerticalConduits[0].N_FloorLayer = 1;
            var _Zone = _Building.ClimateZones[0];
            _Zone.CalculationZones.Add(_TestingZone);
            AddHeatingSystemEPW901(_Zone);
            AddHotWaterSystemEPW901(_Zone);
            // HotWaterInput[0] exists only because AddHotWaterSystemEPW901 has just added it, so
            // this must stay after that call.
            _Zone.HotWaterInput[0].DomesticUse = false;
            // DomesticUse and PipeLength are set only for the utility buildings; the residential
            // tests keep whatever HotWaterSystem starts with.
            _Zone.HotWaterInput[0].PipeLength = 2;
            AddVentilationSystemEPW901(_Zone);
            // Cooling and lighting are added only to the utility buildings; the residential tests
            // have neither.
            AddCoolingSystemEPU901(_Zone);
            AddLightingSystemEPU901(_Zone);
            return _Building;
        }
        /// <summary>
        /// These single-function builders reuse GenerateTestBuildingEPU with the name and function
        /// of the matching EPU903 test case.
        /// </summary>
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903d()
        {
            // Letters d, g, j, m, p, s, v and y are the DefaultU rows of each function group in
            // Test_EPU903; the building does not depend on the profile, so each of these builds
            // the same building as the next two rows of its group, apart from the description.
            return GenerateTestBuildingEPU("EPU903d", GebruiksfunctieEnum.bijeenkomstfunctie);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903g()
        {
            return GenerateTestBuildingEPU("EPU903g", GebruiksfunctieEnum.onderwijsfunctie);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903j()
        {
            return GenerateTestBuildingEPU("EPU903j", GebruiksfunctieEnum.celfunctie);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903m()
        {
            return GenerateTestBuildingEPU("EPU903m", GebruiksfunctieEnum.gezondheidszorgfunctie_instelling);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903p()
        {
            return GenerateTestBuildingEPU("EPU903p", GebruiksfunctieEnum.sportfunctie);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903s()
        {
            return GenerateTestBuildingEPU("EPU903s", GebruiksfunctieEnum.winkelfunctie);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903v()
        {
            return GenerateTestBuildingEPU("EPU903v", GebruiksfunctieEnum.logiesfunctie_hotel);
        }
        public NTA8800Data.NTA8800Building GenerateTestBuildingEPU903y()
        {
            return GenerateTestBuildingEPU("EPU903y", GebruiksfunctieEnum.kantoorfunctie);
        }


        #endregion

        #endregion

        #region General creators

        /// <summary>
        /// Residential test zone with 96 m2 of floor area: 48 m2 roof and ground floor, four
        /// facades and four 6 m2 south-facing windows. The areas match the building dimensions of 6
        /// by 8 over 2 floors.
        /// </summary>
        private NTA8800Data.CalculationZone GenerateTestingZoneEPW901()
        {
            // The zone's A_g of 96 equals the A_g of the building and the climate zone set in
            // CreateTestBuilding, and N_woon 1 matches the climate zone's N_woon.
            var _Zone = new NTA8800Data.CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1,
                IsDomesticFunction = true
            };
            // CreateEnvelopePart takes name, part type, adjacency, orientation, area, Rc, Rsi,
            // Rse, U and inclination in that order, so the roof has A 48 (the 6 x 8 footprint), Rc
            // 0.22, Rsi 0.10, Rse 0.04, U 0 and inclination 0.
            _Zone.Roofs.Add(CreateEnvelopePart("dak", Regelgeving.CommonData.EnvelopePartType.DAK, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.geen, 48, 0.22, 0.10, 0.04, 0, 0));
            // For CreateFloor the last argument is the perimeter length, not an inclination: 28 =
            // 2 x (6 + 8), the outline of the 6 by 8 footprint.
            _Zone.Floors.Add(CreateFloor("bg vloer", Regelgeving.CommonData.EnvelopePartType.VLOER, BegrenzingTypeEnum.Grond, OrientatieEnum.geen, 48, 0.15, 0.17, 0.04, 0, 28));
            // Facade areas exclude the windows: with the 5.4 height from CreateTestBuilding, the 8
            // m sides give 8 x 5.4 = 43.2 m2, so north is 43.2 and south is 43.2 - 4 x 6 = 19.2;
            // the 6 m sides give 6 x 5.4 = 32.4 for east and west.
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 19.2, 0.85, 0.13, 0.04, 0, 90));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 32.4, 0.85, 0.13, 0.04, 0, 90));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel West", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 32.4, 0.85, 0.13, 0.04, 0, 90));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 43.2, 0.85, 0.13, 0.04, 0, 90));
            // After orientation, CreateGlassPart takes area, Rsi, Rse, U, g_gl and inclination, so
            // each window is 6 m2 with U 5.4, g_gl 0.85 and inclination 90.
            _Zone.Windows.Add(CreateGlassPart("raam 1", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 5.4, 0.85, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 2", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 5.4, 0.85, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 3", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 5.4, 0.85, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 4", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 5.4, 0.85, 90));
            // One conduit over 2 floor layers, matching NumberOfFloors 2; GenerateTestBuildingEPU
            // lowers it to 1.
            _Zone.VerticalConduits.Add(new NTA8800Data.VerticalConduit { Name = "default conduit", N_FloorLayer = 2, Insulated = false });

            _Zone.NumberOfFloors = 2;
            _Zone.PartOfResidentialBuilding = false;
            _Zone.ConstructionMass = NTA8800Data.ConstructionMassType.Massief;
            _Zone.MassTypeFloor = NTA8800Data.ConstructionMethodMassType.Zwaar;
            _Zone.MassTypeWall = NTA8800Data.ConstructionMethodMassType.Zwaar;
            _Zone.LoweredCeiling = false;
            // One usage function covering the whole 96 m2; GenerateTestBuildingEPU replaces its
            // Function through index 0.
            _Zone.UsageFunctions.Add(new NTA8800Data.UsageFunction { Area = 96, Function = GebruiksfunctieEnum.woonfunctie_enkele_woning });
            return _Zone;
        }
        private NTA8800Data.CalculationZone GenerateTestingZoneEPW903a()
        {
            // Same areas, orientations, perimeter and conduit as the EPW901 zone; the thermal
            // values differ.
            var _Zone = new NTA8800Data.CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1,
                IsDomesticFunction = true
            };
            // Every opaque part gets Rc 6.0 here, instead of 0.22 for the roof, 0.15 for the floor
            // and 0.85 for the facades in the EPW901 zone.
            _Zone.Roofs.Add(CreateEnvelopePart("dak", Regelgeving.CommonData.EnvelopePartType.DAK, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.geen, 48, 6.0, 0.10, 0.04, 0, 0));
            _Zone.Floors.Add(CreateFloor("bg vloer", Regelgeving.CommonData.EnvelopePartType.VLOER, BegrenzingTypeEnum.Grond, OrientatieEnum.geen, 48, 6.0, 0.17, 0.04, 0, 28));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 19.2, 6.0, 0.13, 0.04, 0, 90));
            // The facade names West and Oost are swapped relative to their orientations here; the
            // calculation uses the orientation value, not the name.
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel West", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Oost, 32.4, 6.0, 0.13, 0.04, 0, 90));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.West, 32.4, 6.0, 0.13, 0.04, 0, 90));
            _Zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", Regelgeving.CommonData.EnvelopePartType.GEVEL, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Noord, 43.2, 6.0, 0.13, 0.04, 0, 90));
            // Windows get U 1.8 and g_gl 0.7 instead of 5.4 and 0.85.
            _Zone.Windows.Add(CreateGlassPart("raam 1", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 2", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 3", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
            _Zone.Windows.Add(CreateGlassPart("raam 4", Regelgeving.CommonData.EnvelopePartType.RAAM, BegrenzingTypeEnum.Buitenlucht, OrientatieEnum.Zuid, 6, 0.13, 0.04, 1.8, 0.7, 90));
            _Zone.VerticalConduits.Add(new NTA8800Data.VerticalConduit { Name = "default conduit", N_FloorLayer = 2, Insulated = false });

            // Unlike the EPW901 zone, no floor or wall mass type is set here, so those keep the
            // type's default.
            _Zone.NumberOfFloors = 2;
            _Zone.PartOfResidentialBuilding = false;
            _Zone.ConstructionMass = NTA8800Data.ConstructionMassType.Massief;
            _Zone.LoweredCeiling = false;
            _Zone.UsageFunctions.Add(new NTA8800Data.UsageFunction { Area = 96, Function = GebruiksfunctieEnum.woonfunctie_enkele_woning });
            return _Zone;
        }
        /// <summary>
        /// Assigns a new Ventilation object, so any earlier ventilation input on the zone is
        /// replaced.
        /// </summary>
        private static void AddVentilationSystemEPW901(NTA8800Data.ClimateZone Zone)
        {
            // VentilationSystem is a plain string code, so the compiler does not check its value;
            // it is A.1 here and D.2 in the EPW903 variant.
            Zone.VentilationInput = new NTA8800Data.Ventilation();
            Zone.VentilationInput.MaximumUtilizationVentingCapacity = false;
            Zone.VentilationInput.VentilationSystem = "A.1";
            Zone.VentilationInput.DuctAirTightnessClass = NTA8800Data.AirTightnessClass.GeenLeidingen;
        }
        private static void AddVentilationSystemEPW903a(NTA8800Data.ClimateZone Zone)
        {
            // D.2 system with a heat recovery efficiency of 0.8; its ProductionYear of 2021
            // matches the construction year the EPW903 builders set, and the matching heating
            // helper sets MechanicalVentilationPresent to true.
            Zone.VentilationInput = new NTA8800Data.Ventilation();
            Zone.VentilationInput.MaximumUtilizationVentingCapacity = true;
            Zone.VentilationInput.VentilationSystem = "D.2";
            Zone.VentilationInput.EfficiencyHRU = 0.8;
            Zone.VentilationInput.VentilationSystemBypass = 1;
            Zone.VentilationInput.EfficiencyIncludesDissipation = true;
            Zone.VentilationInput.SystemConstantVolumeControl = false;
            Zone.VentilationInput.SupplyDuctLength = 1;
            Zone.VentilationInput.SupplyDuctInsulationThickness = 0.05;
            Zone.VentilationInput.DuctAirTightnessClass = NTA8800Data.AirTightnessClass.Klasse1921;
            Zone.VentilationInput.ProductionYear = 2021;
            Zone.VentilationInput.DCFans = true;
        }
        /// <summary>
        /// Individual gas hot water system. A_g_si_W is copied from the climate zone area, so the
        /// zone's A_g must be set before this is called.
        /// </summary>
        private static void AddHotWaterSystemEPW901(NTA8800Data.ClimateZone Zone)
        {
            // A_g_si_W copies the climate zone's A_g, which CreateTestBuilding sets to 96.
            var _HotWater = new NTA8800Data.HotWaterSystem
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g
            };
            // A single generator with NumberOfDevices 1, Fuel Aardgas and Efficiency passed as 0.
            _HotWater.GenerationSystems.Add(new NTA8800Data.HotWaterGeneration
            {
                TypeOfInstallation = NTA8800Data.TypeOfInstallation.Individueel,
                Efficiency = 0,
                Fuel = NTA8800Data.EnergyCarrierEnum.Aardgas,
                NumberOfDevices = 1,
                IndividualDeviceType = NTA8800Data.IndividualDeviceType.Systeem0,
                CwClass = NTA8800Data.CwClass.ClassC,
                TypeOfStorageSystem = NTA8800Data.TypeOfStorageVessel.indirect_verwarmd,
                TypeOfIndirectHeatedVessel = NTA8800Data.TypeOfIndirectHeatedVessel.opslagvat_met_4jaarsreg2
            });
            // Add appends, so calling this twice on one zone would give two hot water systems;
            // GenerateTestBuildingEPU relies on this one being at index 0.
            Zone.HotWaterInput.Add(_HotWater);
        }
        /// <summary>
        /// Sets every field to the same value as AddHotWaterSystemEPW901, so the EPW903 buildings
        /// get the same hot water system as EPW901.
        /// </summary>
        private static void AddHotWaterSystemEPW903a(NTA8800Data.ClimateZone Zone)
        {
            var _HotWater = new NTA8800Data.HotWaterSystem
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g
            };
            _HotWater.GenerationSystems.Add(new NTA8800Data.HotWaterGeneration
            {
                TypeOfInstallation = NTA8800Data.TypeOfInstallation.Individueel,
                Efficiency = 0,
                Fuel = NTA8800Data.EnergyCarrierEnum.Aardgas,
                NumberOfDevices = 1,
                IndividualDeviceType = NTA8800Data.IndividualDeviceType.Systeem0,
                CwClass = NTA8800Data.CwClass.ClassC,
                TypeOfStorageSystem = NTA8800Data.TypeOfStorageVessel.indirect_verwarmd,
                TypeOfIndirectHeatedVessel = NTA8800Data.TypeOfIndirectHeatedVessel.opslagvat_met_4jaarsreg2
            });
            Zone.HotWaterInput.Add(_HotWater);
        }
        private static void AddHotWaterSystemEPW905a(NTA8800Data.ClimateZone Zone)
        {
            var _HotWater = new NTA8800Data.HotWaterSystem
            {
                IndividualInstallation = true,
                KitchenLength = 8.5,
                KitchenDiameter = 11,
                BathroomLength = 5,
                A_g_si_W = Zone.A_g
            };
            // Eigen_toestel with an electric Elec_Boj device; Efficiency and CwClass are not set
            // here, unlike in the gas generator.
            _HotWater.GenerationSystems.Add(new NTA8800Data.HotWaterGeneration
            {
                TypeOfInstallation = NTA8800Data.TypeOfInstallation.Eigen_toestel,
                Fuel = NTA8800Data.EnergyCarrierEnum.Elektriciteit,
                IndividualDeviceType = NTA8800Data.IndividualDeviceType.Elec_Boj,
                NumberOfDevices = 1,
                TypeOfStorageSystem = NTA8800Data.TypeOfStorageVessel.indirect_verwarmd,
                TypeOfIndirectHeatedVessel = NTA8800Data.TypeOfIndirectHeatedVessel.opslagvat_met_4jaarsreg2
            });
            // This is the only hot water helper that sets NumberOfDeliverySetsPerUnit, reached
            // through _HotWater.DistributionSystem after the initializer has created _HotWater.
            _HotWater.DistributionSystem.NumberOfDeliverySetsPerUnit = 1;
            Zone.HotWaterInput.Add(_HotWater);
        }
        /// <summary>
        /// Gas combi boiler with radiators at 80/60 degrees and no thermostat. The generator and
        /// emitter lists are created fresh, so each call replaces rather than adds to an earlier
        /// heating system.
        /// </summary>
        private static void AddHeatingSystemEPW901(NTA8800Data.ClimateZone Zone)
        {
            // MechanicalVentilationPresent is false, in line with the A.1 ventilation that the
            // EPW901-based builders add.
            Zone.HeatingInput = new NTA8800Data.HeatingSystem
            {
                IndividualInstallation = true,
                HydraulicTuning = NTA8800Data.HydraulicTuningHeatingEnum.GeenWeerstandsverminderende,
                OnePipeSystem = false,
                IntermittentOperation = true,
                TemperatureControl = NTA8800Data.TemperatureControlHeatingEnum.GeenThermostaat,
                ValidCertificateControl = false,
                MechanicalVentilationPresent = false,
                NumberOfSystems = 1
            };
            Zone.HeatingInput.Generators = new List<NTA8800Data.HeatingGenerator>();
            // Gas combi boiler, installed in 2018, with InsideThermalEnvelope set to true.
            var _Generator = new NTA8800Data.HeatingGenerator
            {
                EnergyCarrier = NTA8800Data.EnergyCarrierEnum.Aardgas,
                BoilerType = NTA8800Data.HeatingBoilerTypeEnum.CWKetel,
                GeneratorType = NTA8800Data.HeatingGeneratorTypeEnum.Combiketel,
                InsideThermalEnvelope = true,
                InstallationYear = 2018
            };
            Zone.HeatingInput.Generators.Add(_Generator);
            Zone.HeatingInput.Distribution = new NTA8800Data.HeatingDistribution
            {
                InsulationYear = NTA8800Data.InstallationPeriodEnum.Vanaf2005,
                InsulatedPiping = true,
                InsulatedValves = true,
                PipingInUnheatedSpaces = false,
                DistributionMedium = NTA8800Data.DistributionMediumEnum.Wandverwarming
            };
            // The 80 and 60 design temperatures apply to the single radiator emitter added below.
            Zone.HeatingInput.Emission = new NTA8800Data.HeatingEmission
            {
                DesignSupplyTemperature = 80,
                DesignReturnTemperature = 60
            };
            Zone.HeatingInput.Emission.Emitters = new List<NTA8800Data.HeatingEmitter>();
            var _Emitter = new NTA8800Data.HeatingEmitter()
            {
                EmitterType = NTA8800Data.EmitterTypeEnum.Radiator,
                EmitterPosition = NTA8800Data.RadiatorPositionEnum.AanHogeGevel,
                CombinedWithMechanicalVentilation = false
            };
            Zone.HeatingInput.Emission.Emitters.Add(_Emitter);
        }
        /// <summary>
        /// The 2021 variant: weather-compensated control, a low-temperature 45/40 design with floor
        /// heating combined with mechanical ventilation, and distribution insulated from 2020 on.
        /// </summary>
        private static void AddHeatingSystemEPW903a(NTA8800Data.ClimateZone Zone)
        {
            // Differs from the EPW901 heating in HydraulicTuning (WeerstandsverminderendWP),
            // TemperatureControl (Weersafhankelijk) and MechanicalVentilationPresent, which is
            // true here to go with the D.2 ventilation from AddVentilationSystemEPW903a.
            Zone.HeatingInput = new NTA8800Data.HeatingSystem
            {
                IndividualInstallation = true,
                HydraulicTuning = NTA8800Data.HydraulicTuningHeatingEnum.WeerstandsverminderendWP,
                OnePipeSystem = false,
                IntermittentOperation = true,
                TemperatureControl = NTA8800Data.TemperatureControlHeatingEnum.Weersafhankelijk,
                ValidCertificateControl = false,
                MechanicalVentilationPresent = true,
                NumberOfSystems = 1
            };
            Zone.HeatingInput.Generators = new List<NTA8800Data.HeatingGenerator>();
            // Same combi boiler settings as EPW901, except InstallationYear 2021.
            var _Generator = new NTA8800Data.HeatingGenerator
            {
                EnergyCarrier = NTA8800Data.EnergyCarrierEnum.Aardgas,
                BoilerType = NTA8800Data.HeatingBoilerTypeEnum.CWKetel,
                GeneratorType = NTA8800Data.HeatingGeneratorTypeEnum.Combiketel,
                InsideThermalEnvelope = true,
                InstallationYear = 2021
            };
            Zone.HeatingInput.Generators.Add(_Generator);
            Zone.HeatingInput.Distribution = new NTA8800Data.HeatingDistribution
            {
                InsulationYear = NTA8800Data.InstallationPeriodEnum.Vanaf2020,
                InsulatedPiping = true,
                InsulatedValves = true,
                PipingInUnheatedSpaces = false,
                DistributionMedium = NTA8800Data.DistributionMediumEnum.Wandverwarming
            };
            Zone.HeatingInput.Emission = new NTA8800Data.HeatingEmission
            {
                DesignSupplyTemperature = 45,
                DesignReturnTemperature = 40
            };
            Zone.HeatingInput.Emission.Emitters = new List<NTA8800Data.HeatingEmitter>();
            // A single floor heating emitter; EmitterPosition, which the radiator emitters in the
            // other helpers set, is left unset here.
            var _Emitter = new NTA8800Data.HeatingEmitter()
            {
                SurfaceHeatingType = NTA8800Data.SurfaceHeatingSystemEnum.Vloerverwarming,
                SurfaceInsulationType = NTA8800Data.SurfaceHeatingInsulationEnum.VloerisolatieWarmtegeleidingsweerstand,
                EmitterType = NTA8800Data.EmitterTypeEnum.Hoogtemperatuur,
                CombinedWithMechanicalVentilation = true
            };
            Zone.HeatingInput.Emission.Emitters.Add(_Emitter);
        }
        private static void AddHeatingSystemEPW905a(NTA8800Data.ClimateZone Zone)
        {
            // The system-level settings, distribution insulation and radiator emission match
            // AddHeatingSystemEPW901; the differences are the generator and the pump flag on the
            // distribution.
            Zone.HeatingInput = new NTA8800Data.HeatingSystem
            {
                IndividualInstallation = true,
                HydraulicTuning = NTA8800Data.HydraulicTuningHeatingEnum.GeenWeerstandsverminderende,
                OnePipeSystem = false,
                IntermittentOperation = true,
                TemperatureControl = NTA8800Data.TemperatureControlHeatingEnum.GeenThermostaat,
                ValidCertificateControl = false,
                MechanicalVentilationPresent = false,
                NumberOfSystems = 1
            };
            Zone.HeatingInput.Generators = new List<NTA8800Data.HeatingGenerator>();
            // Electric resistance generator with BoilerType geen_warmteopwekker and no
            // InsideThermalEnvelope value, which the gas generators set to true.
            var _Generator = new NTA8800Data.HeatingGenerator
            {
                EnergyCarrier = NTA8800Data.EnergyCarrierEnum.Elektriciteit,
                BoilerType = NTA8800Data.HeatingBoilerTypeEnum.geen_warmteopwekker,
                GeneratorType = NTA8800Data.HeatingGeneratorTypeEnum.Elektrischeweerstand,
                InstallationYear = 2018
            };
            Zone.HeatingInput.Generators.Add(_Generator);
            // AuxilaryEnergyPumpIncluded is set, to false, only in this heating distribution; the
            // other heating helpers leave it unset.
            Zone.HeatingInput.Distribution = new NTA8800Data.HeatingDistribution
            {
                InsulationYear = NTA8800Data.InstallationPeriodEnum.Vanaf2005,
                InsulatedPiping = true,
                InsulatedValves = true,
                PipingInUnheatedSpaces = false,
                AuxilaryEnergyPumpIncluded = false,
                DistributionMedium = NTA8800Data.DistributionMediumEnum.Wandverwarming
            };
            Zone.HeatingInput.Emission = new NTA8800Data.HeatingEmission
            {
                DesignSupplyTemperature = 80,
                DesignReturnTemperature = 60
            };
            Zone.HeatingInput.Emission.Emitters = new List<NTA8800Data.HeatingEmitter>();
            var _Emitter = new NTA8800Data.HeatingEmitter()
            {
                EmitterType = NTA8800Data.EmitterTypeEnum.Radiator,
                EmitterPosition = NTA8800Data.RadiatorPositionEnum.AanHogeGevel,
                CombinedWithMechanicalVentilation = false
            };
            Zone.HeatingInput.Emission.Emitters.Add(_Emitter);
        }
        private static void AddHeatingSystemEPW905b(NTA8800Data.ClimateZone Zone)
        {
            // HydraulicTuning and OnePipeSystem are left unset here, unlike in the other heating
            // helpers.
            Zone.HeatingInput = new NTA8800Data.HeatingSystem
            {
                IndividualInstallation = true,
                IntermittentOperation = true,
                TemperatureControl = NTA8800Data.TemperatureControlHeatingEnum.GeenThermostaat,
                ValidCertificateControl = false,
                MechanicalVentilationPresent = false,
                NumberOfSystems = 1
            };
            Zone.HeatingInput.Generators = new List<NTA8800Data.HeatingGenerator>();
            // Free-standing coal stove generator, manually operated and without a power plug; no
            // InstallationYear or BoilerType is given.
            var _Generator = new NTA8800Data.HeatingGenerator
            {
                EnergyCarrier = NTA8800Data.EnergyCarrierEnum.Steenkool,
                GeneratorType = NTA8800Data.HeatingGeneratorTypeEnum.KolenkachelmetBBI,
                HeaterType = NTA8800Data.HeaterTypeEnum.Vrijstaand,
                ManuallyOperated = true,
                WithPowerPlug = false,
                InsideThermalEnvelope = true
            };
            Zone.HeatingInput.Generators.Add(_Generator);
            // Distribution is explicitly null because a free-standing stove has no distribution
            // piping.
            Zone.HeatingInput.Distribution = null;
            // An emission object with 90 and 70 design temperatures is still created, although its
            // emitter list stays empty.
            Zone.HeatingInput.Emission = new NTA8800Data.HeatingEmission
            {
                DesignSupplyTemperature = 90,
                DesignReturnTemperature = 70
            };
            // Emitters is a new, empty list, and nothing is added to it.
            Zone.HeatingInput.Emission.Emitters = new List<NTA8800Data.HeatingEmitter>();
        }
        /// <summary>
        /// Electric cooling with fan convectors at a 12/16 degree design, so cooling electricity
        /// adds to the utility buildings' electricity total.
        /// </summary>
        private static void AddCoolingSystemEPU901(NTA8800Data.ClimateZone Zone)
        {
            // Sets CoolingSystemPresent to true; the residential builders never call this helper,
            // so they never assign CoolingInput.
            Zone.CoolingInput = new NTA8800Data.CoolingSystem
            {
                CoolingSystemPresent = true,
                IndividualInstallation = true,
                HydraulicTuning = NTA8800Data.HydraulicTuningCoolingEnum.GeenWeerstandsverminderende,
                TemperatureControl = NTA8800Data.TemperatureControlCoolingEnum.GeenThermostaat,
                ValidCertificateControl = false,
                f_gebouw = 1
            };
            // One electric generator with energy carrier Elektriciteit.
            Zone.CoolingInput.Generators = new List<NTA8800Data.CoolingGenerator>();
            var _Generator = new NTA8800Data.CoolingGenerator
            {
                GeneratorType = NTA8800Data.CoolingGeneratorTypeEnum.Elektrisch,
                EnergyCarrier = NTA8800Data.EnergyCarrierEnum.Elektriciteit
            };
            Zone.CoolingInput.Generators.Add(_Generator);
            // Supply 12 and return 16, so here the return side is the warmer one, the reverse of
            // the heating emission designs.
            Zone.CoolingInput.Emission = new NTA8800Data.CoolingEmission
            {
                EmissionType = NTA8800Data.CoolingEmissionTypeEnum.fanconvector,
                DesignSupplyTemperature = 12,
                DesignReturnTemperature = 16
            };
            // Piping and valves are insulated, the insulation period is Vanaf2005, there is no
            // piping in uncooled spaces, and pump energy is marked as not included.
            Zone.CoolingInput.Distribution = new NTA8800Data.CoolingDistribution
            {
                AuxilaryEnergyPumpIncluded = false,
                InsulationYear = NTA8800Data.InstallationPeriodEnum.Vanaf2005,
                PipingInUncooledSpaces = false,
                InsulatedPiping = true,
                InsulatedValves = true
            };
        }

        /// <summary>
        /// Writes to CalculationZones[0], so the testing zone must already be added to the climate
        /// zone before this runs.
        /// </summary>
        private static void AddLightingSystemEPU901(NTA8800Data.ClimateZone Zone)
        {
            // The lighting area of 96 matches the calculation zone's A_g.
            Zone.CalculationZones[0].Lighting.A_g = 96;
            // A new list replaces any lighting zones already on the calculation zone.
            Zone.CalculationZones[0].Lighting.LightingZones = new List<NTA8800Data.LightingZone>();

            // One lighting zone covering the full 96 m2, with DaylightControl Geen, detection
            // Anders and LEDPlafonnière technology.
            var _LightingZone = new NTA8800Data.LightingZone
            {
                A_g_vqj = 96,
                DaylightControl = NTA8800Data.DaylightControl.Geen,
                DetectionSystem = NTA8800Data.LightingDectectionSystem.Anders,
                LightingSystem = NTA8800Data.LightingSystem.Algemeen,
                LightingTechnology = NTA8800Data.LightingTechnology.LEDPlafonnière,
            };
            Zone.CalculationZones[0].Lighting.LightingZones.Add(_LightingZone);
        }

        /// <summary>
        /// The shortest overload forwards heat, biomass and PV as 0, for buildings that use only
        /// electricity and gas.
        /// </summary>
        private void CheckMainResults(NTA8800Data.NTA8800Building Building, double Electricity, double Gas, double CO2)
        {
            CheckMainResults(Building, Electricity, Gas, 0, 0, 0, CO2);
        }
        /// <summary>
        /// Adds an expected external heat value; biomass and PV are still forwarded as 0.
        /// </summary>
        private void CheckMainResults(NTA8800Data.NTA8800Building Building, double Electricity, double Gas, double Heat, double CO2)
        {
            CheckMainResults(Building, Electricity, Gas, Heat, 0, 0, CO2);
        }
        /// <summary>
        /// Asserts each yearly total to 3 decimal places; heat, biomass and PV default to 0 in the
        /// shorter overloads, so a building that produces any of them must use this overload or the
        /// test fails.
        /// </summary>
        private void CheckMainResults(NTA8800Data.NTA8800Building Building, double Electricity, double Gas, double Heat, double Biomass, double PV, double CO2)
        {
            // xUnit's precision overload rounds both values to 3 decimals before comparing: the
            // expected 279.568740559101 rounds to 279.569, so an actual 279.5686 passes and
            // 279.5683 fails.
            Assert.Equal(Electricity, Building.Results.ElectricityTotal, 3);
            Assert.Equal(Gas, Building.Results.GasTotal, 3);
            // ExternalHeatTotal and BiomassTotal are checked even when the expected value is 0, so
            // any unexpected heat or biomass fails the test.
            Assert.Equal(Heat, Building.Results.ExternalHeatTotal, 3);
            Assert.Equal(Biomass, Building.Results.BiomassTotal, 3);
            // PV output is the sum of E_pr_el over its entries, and CO2 is the sum of CO2_Tot, so
            // the reference values are yearly totals rather than per-period values.
            Assert.Equal(PV, Building.Results.E_pr_el.Sum(), 3);
            // Linq Sum returns 0 for an empty sequence and throws ArgumentNullException for null,
            // so both E_pr_el and CO2_Tot must be present in Results after the calculation.
            Assert.Equal(CO2, Building.Results.CO2_Tot.Sum(), 3);
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Base building shared by all tests: a 1964 two-storey house of 96 m2 with a single
        /// climate zone. CalculateMWA is set so that the tailored-advice calculation runs with the
        /// supplied profile.
        /// </summary>
        private static NTA8800Data.NTA8800Building CreateTestBuilding(string Description)
        {
            var _Building = new NTA8800Data.NTA8800Building();

            _Building.Description = Description;

            // Layer, position and dimensions are the same for every test building; only the EPW903
            // builders change anything at building level, and only the two years.
            _Building.BuildingLayer = NTA8800Data.BuildingLayerEnum.Uitwendige_scheidingsconstructie;
            _Building.BuildingPosition = NTA8800Data.BuildingPositionEnum.Twee_aangrenzende;
            _Building.ConstructionYear = 1964;
            _Building.RenovationYear = 1964;
            _Building.NumberOfFloors = 2;
            // 96 = 6 x 8 footprint x 2 floors, the same value used by the climate zone, the
            // calculation zone and the lighting.
            _Building.A_g = 96;
            _Building.Width = 6;
            _Building.Length = 8;
            _Building.Height = 5.4;
            _Building.FloorType = NTA8800Data.FloorTypeEnum.volledigBestaandeVloer;
            _Building.RoofType = NTA8800Data.RoofTypeEnum.volledigBestaandDak;
            _Building.GroundFloorSoil = true;

            // A new list, so the building starts with exactly the one zone added next.
            _Building.ClimateZones = new List<NTA8800Data.ClimateZone>();
            // The tests address this zone as ClimateZones[0] and add their calculation zones to
            // it.
            _Building.ClimateZones.Add(new NTA8800Data.ClimateZone { Description = "Klimatiseringszone", A_g = 96, N_woon = 1 });

            _Building.CalculateMWA = true;
            return _Building;
        }

        /// <summary>
        /// Copies every argument into a new EnvelopePart without checking it, so zero or negative
        /// areas and resistances are accepted as given, and no two parts share an instance.
        /// </summary>
        private Regelgeving.CommonData.EnvelopePart CreateEnvelopePart(string _Name, Regelgeving.CommonData.EnvelopePartType _PartType, BegrenzingTypeEnum _AdjacentTo,
    OrientatieEnum _Orientation, double _A, double _Rc, double _Rsi, double _Rse, double _U, int _Inclination)
        {
            return new Regelgeving.CommonData.EnvelopePart
            {
                Name = _Name,
                PartType = _PartType,
                AdjacentTo = _AdjacentTo,
                AdjacentRoomId = Guid.Empty,
                Orientation = _Orientation,
                A = _A,
                Rc = _Rc,
                Rsi = _Rsi,
                Rse = _Rse,
                U = _U,
                Inclination = _Inclination,
            };
        }
        private  NTA8800Data.NTA8800Window CreateGlassPart(string _Name, Regelgeving.CommonData.EnvelopePartType _PartType, BegrenzingTypeEnum _AdjacentTo,
        OrientatieEnum _Orientation,double _A, double _Rsi, double _Rse, double _U, double _g_gl, int _Inclination)
        {
            // Windows are passed an Rc of 0 and rely on their U value instead.
            var _Part = CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, 0, _Rsi, _Rse, _U, _Inclination);
            // The window is built from the envelope part and then gets g_gl, the only
            // window-specific value set here.
            var _Window = new NTA8800Data.NTA8800Window(_Part)
            {
                g_gl = _g_gl
            };
            return _Window;
        }
        /// <summary>
        /// The ground floor gets one perimeter thermal bridge of length _P with a fixed psi of 0.5;
        /// _U is passed through unchanged.
        /// </summary>
        private NTA8800Data.NTA8800Floor CreateFloor(string _Name, Regelgeving.CommonData.EnvelopePartType _PartType, BegrenzingTypeEnum _AdjacentTo,
        OrientatieEnum _Orientation, double _A, double _Rc, double _Rsi, double _Rse, double _U, double _P)
        {
            // Floors always get inclination 0, whatever orientation is passed.
            var _Part = CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, _Rc, _Rsi, _Rse, _U, 0);
            // Perimeters holds exactly one bridge, so every floor built here has a single
            // perimeter length; both test zones pass 28.
            var _Floor = new NTA8800Data.NTA8800Floor(_Part)
            {
                Perimeters = new List<Regelgeving.CommonData.ThermalBridge>()
                { new Regelgeving.CommonData.ThermalBridge() { Length = _P, Psi = 0.5} }
            };
            return _Floor;
        }

        #endregion

    }
}
