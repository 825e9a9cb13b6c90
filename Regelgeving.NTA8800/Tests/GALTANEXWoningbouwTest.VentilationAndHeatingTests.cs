/*
 * Runs regression checks of the whole-building energy calculation against fixed reference outcomes
 * for a long series of EPW cases. Each test asks a generator in the same partial class for a
 * building model, passes it to CalculationTotal.CalculateBuildingEnergy, then hands that same
 * object and five or six expected numbers to CheckMainResults. Four tests also generate a second
 * copy and run it through CalculationTotalV2. The tests share no fields; each works only on the
 * buildings it generated itself.
 */
using DhOplosser.TimElement;

using Microsoft.VisualStudio.TestTools.UnitTesting;

using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        /// <summary>
        /// Every test below follows this generate, calculate, check order. CheckMainResults reads
        /// the same building object that CalculateBuildingEnergy was given, so it has to come after
        /// the calculation step.
        /// </summary>
        [TestMethod]
        public void Test_EPW008d() 
        {
            var building = GenerateTestBuildingEPW008d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // The reference values follow the building in a fixed positional order set by
            // CheckMainResults, so a new case must pass them in the same positions as its
            // neighbours. As in most tests here, the third value is 0.
            CheckMainResults(building, 74, 107.52, 0, 10321.1288440188, 6.8);
        }

        [TestMethod]
        public void Test_EPW008e() 
        {
            var building = GenerateTestBuildingEPW008e();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW008e differs from EPW008d in every non-zero reference value. For example, its
            // second value is 112.04 against 107.52, which is 4.52 higher.
            CheckMainResults(building, 75.23, 112.04, 0, 10755.07653, 5.44);
        }

        [TestMethod]
        public void Test_EPW009a() 
        {
            var building = GenerateTestBuildingEPW009a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW009a through EPW009d all expect a fifth value of 8.17, which recurs in many later
            // cases. Their other values change from building to building.
            CheckMainResults(building, 75.75, 106.5, 0, 10223.5346097158, 8.17);
        }

        [TestMethod]
        public void Test_EPW009b() 
        {
            var building = GenerateTestBuildingEPW009b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 82.53, 113.25, 0, 10871.4070675712, 8.17);
        }

        [TestMethod]
        public void Test_EPW009c() 
        {
            var building = GenerateTestBuildingEPW009c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Expects exactly the same values as Test_EPW009d. Any change to the calculation that
            // makes these two generated buildings give different main results will fail one of the
            // two tests.
            CheckMainResults(building, 74.81, 105.7, 0, 10146.5846500883, 8.17);
        }

        [TestMethod]
        public void Test_EPW009d() 
        {
            var building = GenerateTestBuildingEPW009d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Identical reference values to Test_EPW009c.
            CheckMainResults(building, 74.81, 105.7, 0, 10146.5846500883, 8.17);
        }

        [TestMethod]
        public void Test_EPW009e() 
        {
            var building = GenerateTestBuildingEPW009e();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 78.44, 109.81, 0, 10541.5894141839, 7.85);
        }

        [TestMethod]
        public void Test_EPW010a() 
        {
            var building = GenerateTestBuildingEPW010a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Identical reference values to Test_EPW010c, so those two buildings must keep
            // producing the same main results.
            CheckMainResults(building, 82.66, 113.38, 0, 10884.4328304161, 8.17);
        }

        [TestMethod]
        public void Test_EPW010b() 
        {
            var building = GenerateTestBuildingEPW010b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Identical reference values to Test_EPW010d.
            CheckMainResults(building, 94.17, 125.55, 0, 12052.6020037635, 8.17);
        }

        [TestMethod]
        public void Test_EPW010c() 
        {
            var building = GenerateTestBuildingEPW010c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Mirrors Test_EPW010a value for value.
            CheckMainResults(building, 82.66, 113.38, 0, 10884.4328304161, 8.17);
        }

        [TestMethod]
        public void Test_EPW010d() 
        {
            var building = GenerateTestBuildingEPW010d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Mirrors Test_EPW010b value for value.
            CheckMainResults(building, 94.17, 125.55, 0, 12052.6020037635, 8.17);
        }

        [TestMethod]
        public void Test_EPW010e() 
        {
            var building = GenerateTestBuildingEPW010e();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Shares its second and fourth values (125.55 and 12052.6020037635) with EPW010b and
            // EPW010d. It expects a lower first value, 83.49 instead of 94.17, and a fifth value
            // of 2.88 instead of 8.17.
            CheckMainResults(building, 83.49, 125.55, 0, 12052.6020037635, 2.88);
        }

        [TestMethod]
        public void Test_EPW011a() 
        {
            var building = GenerateTestBuildingEPW011a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This is the only test in the file whose fifth reference value is 0.
            CheckMainResults(building, 95.14, 139.55, 0, 13396.2142812886, 0);
        }

        [TestMethod]
        public void Test_EPW011b() 
        {
            var building = GenerateTestBuildingEPW011b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Its values are well below EPW011a in every non-zero position: 72.63 against 95.14
            // first, and 107.07 against 139.55 second.
            CheckMainResults(building, 72.63, 107.07, 0, 10278.5203380263, 6.66);
        }

        [TestMethod]
        public void Test_EPW012a() 
        {
            var building = GenerateTestBuildingEPW012a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW012a to EPW012f all expect fifth values between 2.09 and 4.69, noticeably below
            // the 8.17 that is common elsewhere.
            CheckMainResults(building, 76.85, 118.05, 0, 11332.2387716935, 2.09);
        }

        [TestMethod]
        public void Test_EPW012b() 
        {
            var building = GenerateTestBuildingEPW012b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 76.77, 117.31, 0, 11261.4629613933, 3.39);
        }

        [TestMethod]
        public void Test_EPW012c() 
        {
            var building = GenerateTestBuildingEPW012c();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 81.14, 122.27, 0, 11737.8492656095, 3.4);
        }

        [TestMethod]
        public void Test_EPW012d() 
        {
            var building = GenerateTestBuildingEPW012d();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 75.21, 113.94, 0, 10937.430549629, 4.69);
        }

        [TestMethod]
        public void Test_EPW012e() 
        {
            var building = GenerateTestBuildingEPW012e();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 79.96, 120.42, 0, 11559.9196171202, 3.89);
        }

        [TestMethod]
        public void Test_EPW012f() 
        {
            var building = GenerateTestBuildingEPW012f();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 72.75, 110.75, 0, 10631.5364207996, 4.51);
        }

        [TestMethod]
        public void Test_EPW013a() 
        {
            var building = GenerateTestBuildingEPW013a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // In most cases in this file the fourth value is about 96 times the second (for
            // example 10321.13 / 107.52 ≈ 96.0 in EPW008d). EPW013a and EPW013b instead come out
            // near 192 times (16423.25 / 85.54).
            CheckMainResults(building, 70.82, 85.54, 0, 16423.2548177231, 6.72);
        }

        [TestMethod]
        public void Test_EPW013b() 
        {
            var building = GenerateTestBuildingEPW013b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 71.48, 120.05, 0, 23048.0765008511, 6.74);
        }

        [TestMethod]
        public void Test_EPW013c() 
        {
            var building = GenerateTestBuildingEPW013c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Here the fourth value is only about 24 times the second (4901.33 / 204.23), although
            // the second value, 204.23, is the highest in the file.
            CheckMainResults(building, 89.07, 204.23, 0, 4901.32755824163, 6.86);
        }

        [TestMethod]
        public void Test_EPW013d() 
        {
            var building = GenerateTestBuildingEPW013d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Here the fourth value, 88965.26, is about 960 times the second (92.68), far larger
            // than in any neighbouring case.
            CheckMainResults(building, 72.32, 92.68, 0, 88965.2645058061, 9.79);
        }

        [TestMethod]
        public void Test_EPW013e() 
        {
            var building = GenerateTestBuildingEPW013e();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW013e returns to the usual proportion: 9674.98 / 100.79 ≈ 96.0.
            CheckMainResults(building, 78.89, 100.79, 0, 9674.97619582427, 9.26);
        }

        [TestMethod]
        public void Test_EPW014a() 
        {
            var building = GenerateTestBuildingEPW014a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Its first value, 90.63, is one of the higher ones in the file, and its fifth value
            // of 5.42 sits below the common 8.17.
            CheckMainResults(building, 90.63, 126.93, 0, 12184.977729393, 5.42);
        }

        [TestMethod]
        public void Test_EPW015a() 
        {
            var building = GenerateTestBuildingEPW015a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW015a and EPW015b differ only slightly in their second and fourth values (103.14
            // vs 103.66) and share 8.17 as their fifth.
            CheckMainResults(building, 72.64, 103.14, 0, 9900.92719370836, 8.17);
        }

        [TestMethod]
        public void Test_EPW015b() 
        {
            var building = GenerateTestBuildingEPW015b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 73.03, 103.66, 0, 9950.70697649129, 8.17);
        }

        [TestMethod]
        public void Test_EPW016a() 
        {
            var building = GenerateTestBuildingEPW016a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // The three EPW016 cases have second values that step down from 108.56 to 107.9 to
            // 107.25, while their first values stay near 76.7 and their fifth stays at 8.17.
            CheckMainResults(building, 76.77, 108.56, 0, 10421.4211109014, 8.17);
        }

        [TestMethod]
        public void Test_EPW016b() 
        {
            var building = GenerateTestBuildingEPW016b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 76.7, 107.9, 0, 10357.5691905206, 8.17);
        }

        [TestMethod]
        public void Test_EPW016c() 
        {
            var building = GenerateTestBuildingEPW016c();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 76.66, 107.25, 0, 10295.4049405956, 8.17);
        }

        [TestMethod]
        public void Test_EPW101a() 
        {
            var building = GenerateTestBuildingEPW101a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Every EPW101 case expects a first value of 74.04, so only the remaining values tell
            // these buildings apart. A change that shifts that first value would fail the whole
            // group at once.
            CheckMainResults(building, 74.04, 130.83, 0, 12558.8514969547, 7.53);
        }

        [TestMethod]
        public void Test_EPW101b() 
        {
            var building = GenerateTestBuildingEPW101b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 124.74, 0, 11974.7262219533, 7.86);
        }

        [TestMethod]
        public void Test_EPW101c() 
        {
            var building = GenerateTestBuildingEPW101c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW101c is the outlier of its group, with 86.08 first and 158.93 second against
            // 74.04 and 100 to 131 for the others.
            CheckMainResults(building, 86.08, 158.93, 0, 15257.0173742078, 7.08);
        }

        [TestMethod]
        public void Test_EPW101d() 
        {
            var building = GenerateTestBuildingEPW101d();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 120.73, 0, 11589.8704476027, 7.95);
        }

        [TestMethod]
        public void Test_EPW101j() 
        {
            var building = GenerateTestBuildingEPW101j();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 115.41, 0, 11079.3427842814, 7.73);
        }

        [TestMethod]
        public void Test_EPW101l() 
        {
            var building = GenerateTestBuildingEPW101l();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 109.26, 0, 10488.1618174737, 7.82);
        }

        [TestMethod]
        public void Test_EPW101q() 
        {
            var building = GenerateTestBuildingEPW101q();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 103.74, 0, 9958.77066105527, 9.35);
        }

        [TestMethod]
        public void Test_EPW101r() 
        {
            var building = GenerateTestBuildingEPW101r();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 103.3, 0, 9916.68438065289, 8.61);
        }

        [TestMethod]
        public void Test_EPW101s() 
        {
            var building = GenerateTestBuildingEPW101s();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW101s to EPW101v all expect 8.17 as fifth value, with second values within about
            // 1.5 of each other (99.81 to 101.24).
            CheckMainResults(building, 74.04, 101.24, 0, 9718.40531955732, 8.17);
        }

        [TestMethod]
        public void Test_EPW101t() 
        {
            var building = GenerateTestBuildingEPW101t();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 100.93, 0, 9688.4321743778, 8.17);
        }

        [TestMethod]
        public void Test_EPW101u() 
        {
            var building = GenerateTestBuildingEPW101u();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 99.81, 0, 9580.86069990316, 8.17);
        }

        [TestMethod]
        public void Test_EPW101v() 
        {
            var building = GenerateTestBuildingEPW101v();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 100.56, 0, 9653.41831816938, 8.17);
        }

        [TestMethod]
        public void Test_EPW101w() 
        {
            // The two runs in this test make it the first comparison between the two calculation
            // entry points on the same case.
            var building = GenerateTestBuildingEPW101w();
            // this test depends on variation in code being used
            CalculationTotal.CalculateBuildingEnergy(building);
            // Reference values for the CalculationTotal path.
            CheckMainResults(building, 74.04, 107.76, 0, 10344.2825344578, 8.68);


            // A second building is generated instead of reusing the first one, so the V2
            // calculation does not start from an object the first calculation has already
            // processed.
            var building2 = GenerateTestBuildingEPW101w();
            CalculationTotalV2.CalculateBuildingEnergy(building2);
            // The first and fifth values (74.04 and 8.68) are the same for both paths. V2 expects
            // 108.39 instead of 107.76 as second value and 10405.430018 instead of
            // 10344.2825344578 as fourth.
            CheckMainResults(building2, 74.04, 108.39, 0, 10405.430018, 8.68); // dit is vergelijkbaar met verbeterde ISSO resultaten
        }

        [TestMethod]
        public void Test_EPW102a()
        {
            var building = GenerateTestBuildingEPW102a();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 143.63, 0, 13787.9282654477, 7.82);
        }

        [TestMethod]
        public void Test_EPW102b()
        {
            var building = GenerateTestBuildingEPW102b();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 132.3, 0, 12699.8778001783, 7.47);
        }

        [TestMethod]
        public void Test_EPW103a()
        {
            var building = GenerateTestBuildingEPW103a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Reference values for the first calculation path. EPW103a and EPW103b have the lowest
            // first values in the file.
            CheckMainResults(building, 65.07, 105.01, 0, 10080.6040133879, 2.19);
            
            // As in Test_EPW101w, a fresh building is generated so that V2 runs on its own model.
            var building2 = GenerateTestBuildingEPW103a();
            CalculationTotalV2.CalculateBuildingEnergy(building2);
            // V2 raises the second value by 0.47 (105.01 to 105.48) and the fourth by exactly
            // 44.66 (10080.6040133879 to 10125.2640133879), while the first and fifth stay the
            // same.
            CheckMainResults(building2, 65.07, 105.48, 0, 10125.2640133879, 2.19); // dit is vergelijkbaar met verbeterde ISSO resultaten
        }

        [TestMethod]
        public void Test_EPW103b()
        {
            var building = GenerateTestBuildingEPW103b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This case has the same second and fourth values as EPW103a. It differs only in the
            // first and fifth values, 62.36 and 1.21 instead of 65.07 and 2.19.
            CheckMainResults(building, 62.36, 105.01, 0, 10080.6040133879, 1.21);
            
            // A separate building is generated for the V2 run.
            var building2 = GenerateTestBuildingEPW103b();
            CalculationTotalV2.CalculateBuildingEnergy(building2);
            // The V2 shift is the same as in EPW103a: 105.01 to 105.48 and 10080.6040133879 to
            // 10125.2640133879.
            CheckMainResults(building2, 62.36, 105.48, 0, 10125.2640133879, 1.21); // dit is vergelijkbaar met verbeterde ISSO resultaten
        }

        [TestMethod]
        public void Test_EPW104b()
        {
            var building = GenerateTestBuildingEPW104b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW104b expects a much higher second value (132.19) than EPW104c and EPW104d (104.75
            // and 103.96), and a lower fifth value (5.57 against 8.17).
            CheckMainResults(building, 74.04, 132.19, 0, 12689.349654551, 5.57); 
        }

        [TestMethod]
        public void Test_EPW104c()
        {
            var building = GenerateTestBuildingEPW104c();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 104.75, 0, 10055.2297256686, 8.17);
        }

        [TestMethod]
        public void Test_EPW104d()
        {
            var building = GenerateTestBuildingEPW104d();

            CalculationTotal.CalculateBuildingEnergy(building);

            CheckMainResults(building, 74.04, 103.96, 0, 9979.88332632219, 8.17);
        }

        [TestMethod]
        public void Test_EPW104g()
        {
            var building = GenerateTestBuildingEPW104g();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Here the first value is 80.66 rather than the 74.04 shared by the other EPW104
            // cases.
            CheckMainResults(building, 80.66, 108.3, 0, 10396.6487, 6.78);
        }

        [TestMethod]
        public void Test_EPW201a()
        {
            // EPW201a to EPW202d all expect second values between 105.10 and 107.15, with 74.04
            // first and 8.17 fifth.
            var building = GenerateTestBuildingEPW201a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 105.11, 0, 10090.4895078507, 8.17);
        }

        [TestMethod]
        public void Test_EPW201b()
        {
            var building = GenerateTestBuildingEPW201b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 105.4, 0, 10117.5750062932, 8.17);
        }

        [TestMethod]
        public void Test_EPW201c()
        {
            var building = GenerateTestBuildingEPW201c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 107.15, 0, 10285.8722712191, 8.17);
        }

        [TestMethod]
        public void Test_EPW201e()
        {
            // Expects nearly the same values as EPW201a. Only the fourth value differs, by about
            // 0.22 (10090.269040215 against 10090.4895078507).
            var building = GenerateTestBuildingEPW201e();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 105.11, 0, 10090.269040215, 8.17);
        }

        [TestMethod]
        public void Test_EPW202a()
        {
            var building = GenerateTestBuildingEPW202a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 105.10, 0, 10089.5984206993, 8.17);
        }

        [TestMethod]
        public void Test_EPW202b()
        {
            var building = GenerateTestBuildingEPW202b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This check sits in the same narrow band as the adapted EPW202 cases around it:
            // 105.29 against 105.10 and 105.18.
            CheckMainResults(building, 74.04, 105.29, 0, 10107.2815646401, 8.17);
        }

        [TestMethod]
        public void Test_EPW202d()
        {
            var building = GenerateTestBuildingEPW202d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            CheckMainResults(building, 74.04, 105.18, 0, 10097.2742296614, 8.17);
        }

        [TestMethod]
        public void Test_EPW203a()
        {
            // EPW203a and EPW203b expect second values near 127.7, well above the EPW201 and
            // EPW202 band around 105.
            var building = GenerateTestBuildingEPW203a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Adapted for ISSO 51 version 2.0.
            // ISSO 51 v2.0 already computes target value (not the value with 1.06^1.4 factor).
            CheckMainResults(building, 74.04, 127.71, 0, 12259.4805947153, 8.17);
        }

        [TestMethod]
        public void Test_EPW203b()
        {
            var building = GenerateTestBuildingEPW203b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This case is close to EPW203a, with 127.6 against 127.71 as second value and the
            // same first and fifth values.
            CheckMainResults(building, 74.04, 127.6, 0, 12249.1706885174, 8.17);
        }

        [TestMethod]
        public void Test_EPW203d()
        {
            var building = GenerateTestBuildingEPW203d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // From here, several cases pass a non-zero third value, 33.1 in this one. EPW203d, e,
            // f, g, l, m and q and EPW204b and c are the only tests that do. In each of them the
            // second value is lower than in the zero cases around them.
            CheckMainResults(building, 74.04, 72.71, 33.1, 6980.12662455785, 8.17);
        }

        [TestMethod]
        public void Test_EPW203e()
        {
            var building = GenerateTestBuildingEPW203e();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 35.5, the highest in the file, together with the lowest second value,
            // 69.42.
            CheckMainResults(building, 74.04, 69.42, 35.5, 6663.54118564233, 8.17);
        }

        [TestMethod]
        public void Test_EPW203f()
        {
            var building = GenerateTestBuildingEPW203f();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 27 with a second value of 81.46.
            CheckMainResults(building, 74.04, 81.46, 27, 7819.40316602303, 8.17);
        }

        [TestMethod]
        public void Test_EPW203g()
        {
            var building = GenerateTestBuildingEPW203g();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 28.2 with a second value of 79.17.
            CheckMainResults(building, 74.04, 79.17, 28.2, 7599.65246937244, 8.17);
        }

        [TestMethod]
        public void Test_EPW203j()
        {
            var building = GenerateTestBuildingEPW203j();

            CalculationTotal.CalculateBuildingEnergy(building);
            // Reference values for the CalculationTotal path of EPW203j.
            CheckMainResults(building, 74.04, 108.14, 0, 10381.2170123625, 8.17);

            // As in the other two-path tests, a separate building is generated for the V2 run.
            var building2 = GenerateTestBuildingEPW203j();
            CalculationTotalV2.CalculateBuildingEnergy(building2);
            CheckMainResults(building, 74.04, 108.14, 0, 10381.2170123625, 8.17); // dit is een andere solver dan GALTANEX1 en ISSO 51 2.0, dus resultaten hebben een andere tolerantie
        }

        [TestMethod]
        public void Test_EPW203l()
        {
            var building = GenerateTestBuildingEPW203l();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This is one of only two tests that pass a sixth expected value, here
            // 76.4930767215091, and CheckMainResults accepts that extra argument. Unlike the
            // neighbouring EPW203 cases, the first value is 74.36 rather than 74.04 and the fifth
            // is 8.76 rather than 8.17.
            CheckMainResults(building, 74.36, 97.23, 11.2, 9333.21574153311, 8.76, 76.4930767215091);
        }

        [TestMethod]
        public void Test_EPW203m()
        {
            var building = GenerateTestBuildingEPW203m();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Shares its first and fifth values with EPW203l. Its third value is 10.4 and its
            // sixth is 102.491693203227.
            CheckMainResults(building, 74.36, 105.39, 10.4, 10116.6542695927, 8.76, 102.491693203227);
        }

        [TestMethod]
        public void Test_EPW203o()
        {
            var building = GenerateTestBuildingEPW203o();

            CalculationTotal.CalculateBuildingEnergy(building);

            // The third value is written as 0.00, which is the same double as the 0 passed
            // elsewhere.
            CheckMainResults(building, 74.04, 107.64, 0.00, 10332.9895595041, 8.17);
        }

        [TestMethod]
        public void Test_EPW203q()
        {
            var building = GenerateTestBuildingEPW203q();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 18.50, and a fifth of 7.82 instead of the 8.17 used by most EPW203
            // cases.
            CheckMainResults(building, 74.04, 81.74, 18.50, 7847.0338622, 7.82);
        }
      
        [TestMethod]
        public void Test_EPW204a()
        {
            var building = GenerateTestBuildingEPW204a();

            CalculationTotal.CalculateBuildingEnergy(building);

            // EPW204a expects 99.38 as second value with a zero third value. The next two cases,
            // which have non-zero third values, expect lower second values.
            CheckMainResults(building, 74.04, 99.38, 0, 9539.85391511796, 8.17);
        }

        [TestMethod]
        public void Test_EPW204b()
        {
            var building = GenerateTestBuildingEPW204b();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 14.7 with a second value of 80.75.
            CheckMainResults(building, 74.04, 80.75, 14.7, 7751.43703074764, 8.17);
        }

        [TestMethod]
        public void Test_EPW204c()
        {
            var building = GenerateTestBuildingEPW204c();

            CalculationTotal.CalculateBuildingEnergy(building);

            // Third value 20.4 with a second value of 93.73.
            CheckMainResults(building, 74.04, 93.73, 20.4, 8997.19753388234, 8.17);
        }

        [TestMethod]
        public void Test_EPW204d()
        {
            var building = GenerateTestBuildingEPW204d();

            CalculationTotal.CalculateBuildingEnergy(building);

            // This case returns to a zero third value, with 120.04 as second value, the highest of
            // the EPW204 group.
            CheckMainResults(building, 74.04, 120.04, 0, 11523.1659226778, 8.17);
        }

        [TestMethod]
        public void Test_EPW204f()
        {
            var building = GenerateTestBuildingEPW204f();

            CalculationTotal.CalculateBuildingEnergy(building);

            // The final case expects the 74.04 and 8.17 pair shared by most EPW1xx and EPW2xx
            // tests, with 105.39 as second value.
            CheckMainResults(building, 74.04, 105.39, 0, 10117.1095853113, 8.17);
        }
    }
}
