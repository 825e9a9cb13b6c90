/*
 * Builds small utility-building models in code, runs the energy calculation on each and compares
 * four result figures with fixed expected values. Each test builds its case with a
 * GenerateTestBuilding method. That method starts from CreateTestBuilding's single climate zone,
 * adds a calculation zone from one of three GenerateTestingZone methods, fills heating, cooling,
 * hot water, ventilation and lighting through the Add helpers, and then changes a few inputs to
 * form the case. The helpers assign new system objects to the climate zone, so a change written
 * before its helper is discarded. CalculateBuildingEnergy then fills Building.Results, which
 * CheckMainResults reads against absolute tolerances.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

// Consistentietest voor EenvoudigeRekenmethodeUtiliteitbouw.xlsx met NTA8800EnnEenvoudigeRekenmethode.exe (versie 1.3.1.2)
//
// Testen met tijdstap = jaar, behalve geval EPU502b waarbij tijdsstap = maand is gekozen omdat anders vermogens van
// tapwaterinstallaties niet correct worden toegerekend.
namespace Regelgeving.NTA8800.Tests
{
    /// <summary>
    /// The class has no fields. Every test builds its own building from scratch, so the tests share
    /// no state and can run in any order or alone.
    /// </summary>
    [TestClass]
    public class GALTANEXUtiliteitTest
    {
        /// <summary>
        /// Reference case: the unchanged EPU001 building. Most other cases differ from it in one
        /// group of inputs, so setting their expected values against 92.05 / 126.12 / 0 / 12106.67
        /// shows the effect of that group.
        /// </summary>
        [TestMethod]
        public void Test_EPU001()
        {
            NTA8800Building Building = GenerateTestBuildingEPU001();
            // The calculation writes its results into the building object passed in, so
            // CheckMainResults has to run after this call and on the same object.
            CalculationTotal.CalculateBuildingEnergy(Building);

            // The four numbers are checked in order against Ewe_HC_nd_ventsysC1, Ewe_PTot,
            // RER_PrenTot and the sum of E_PTot. A third value of 0 means no renewable share is
            // expected for this installation set.
            CheckMainResults(Building, 92.05, 126.12, 0, 12106.6748254842);

        }

        /// <summary>
        /// Only the usage function differs from EPU001: gebEducatie over the full 96 m². The
        /// envelope is unchanged, yet the first figure moves from 92.05 to 149.35, so that figure
        /// depends on the usage function as well as on the geometry.
        /// </summary>
        [TestMethod]
        public void Test_EPU002a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 149.35, 154.12, 0, 14794.9162769227 );

        }

        /// <summary>
        /// Same building as EPU001 with gebGezond over all 96 m². It is the only single-function
        /// variant whose first figure, 87.01, is lower than the reference 92.05.
        /// </summary>
        [TestMethod]
        public void Test_EPU002b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 87.01, 134.62, 0, 12923.4701176609);

        }

        /// <summary>
        /// Same building with gebCel over all 96 m². Both the first figure and Ewe_PTot rise well
        /// above the reference, to 144.04 and 202.99.
        /// </summary>
        [TestMethod]
        public void Test_EPU002c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 144.04, 202.99, 0, 19487.0114234386);

        }

        /// <summary>
        /// Same building with gebSport. Every sport case in this class (EPU002d, EPU502b, EPU602d
        /// and EPU701b) expects 288.98 as its first figure, because they share the envelope and the
        /// usage function and differ only in installations.
        /// </summary>
        [TestMethod]
        public void Test_EPU002d()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002d();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 288.98, 264.12, 0, 25354.6995138717);

        }

        /// <summary>
        /// Same building with gebHoreca over all 96 m²; the results stay close to the reference, at
        /// 93.04 and 131.55.
        /// </summary>
        [TestMethod]
        public void Test_EPU002e()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002e();
            CalculationTotal.CalculateBuildingEnergy(Building);            

            CheckMainResults(Building, 93.04, 131.55, 0, 12628.1601784411);

        }

        /// <summary>
        /// Same building with gebWinkel over all 96 m². The first figure barely moves, to 101.12,
        /// while Ewe_PTot rises to 208.15.
        /// </summary>
        [TestMethod]
        public void Test_EPU002f()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002f();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 101.12, 208.15, 0, 19982.0251488697);

        }

        /// <summary>
        /// Same building with gebCultuur. EPU701c uses the same function and therefore also expects
        /// 173.53 as its first figure.
        /// </summary>
        [TestMethod]
        public void Test_EPU002g()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002g();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 173.53, 138.84, 0, 13328.297349751);

        }

        /// <summary>
        /// Mixed use: the zone gets two usage functions, 71 m² gebSportbad and 25 m²
        /// gebKinderopvang, which together cover the 96 m² zone.
        /// </summary>
        [TestMethod]
        public void Test_EPU002h()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002h();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 48.7, 129.99, 0, 12478.5170862725);

        }

        /// <summary>
        /// Same building with gebCelfunctieLang over all 96 m²; compare with EPU002c, which uses
        /// gebCel.
        /// </summary>
        [TestMethod]
        public void Test_EPU002i()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002i();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 80.16, 202.11, 0, 19401.927518417);

        }

        /// <summary>
        /// Mixed use split by fraction of Building.A_g: 70 % gebGezond and 30 % gebLogies.
        /// </summary>
        [TestMethod]
        public void Test_EPU002j()
        {
            NTA8800Building Building = GenerateTestBuildingEPU002j();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 90.05, 132.01, 0, 12672.7692642453);

        }

        /// <summary>
        /// Adds manually operated light external blinds to the four south windows. The first figure
        /// drops from 92.05 to 89.33 while the installations stay as in EPU001.
        /// </summary>
        [TestMethod]
        public void Test_EPU102a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU102a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 89.33, 127.35, 0, 12225.3555824293);  

        }

        /// <summary>
        /// Uses the rotated EPU102b zone with automatic medium blinds. Orientation and blind
        /// settings both change at once, so the difference from EPU001 combines the two.
        /// </summary>
        [TestMethod]
        public void Test_EPU102b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU102b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 95.19, 133.41, 0, 12806.8299337261);

        }

        /// <summary>
        /// Only the installed ventilation capacity changes, to 120. The first figure stays at 92.05
        /// and only the primary-energy figures move.
        /// </summary>
        [TestMethod]
        public void Test_EPU201a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU201a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 126.77, 0, 12169.0886175149);

        }

        /// <summary>
        /// Capacity 200 with 30 % recirculation; compare with EPU203a, which uses 20 %
        /// recirculation together with a fan-power override.
        /// </summary>
        [TestMethod]
        public void Test_EPU201c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU201c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 127.37, 0, 12226.8363801988);

        }

        /// <summary>
        /// Eight-storey variant, calculated once with CalculationTotal and once with
        /// CalculationTotalV2 so that both engines are held to their own expectations.
        /// </summary>
        [TestMethod]
        public void Test_EPU202a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU202a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 86.56, 116.53, 0, 44745.6105858175);

            // A second, freshly generated building is used so the V2 calculation starts from the
            // same untouched inputs, not from an object the first run has already filled.
            NTA8800Building Building2 = GenerateTestBuildingEPU202a();
            CalculationTotalV2.CalculateBuildingEnergy(Building2);

            // The V2 expectations differ only slightly from the first engine: Ewe_PTot 116.65
            // against 116.53, and an E_PTot sum that is higher by exactly 44.66.
            CheckMainResults(Building2, 86.56, 116.65, 0, 44790.2705858175);
        }

        /// <summary>
        /// Eight-storey building like EPU202a, with larger ventilation capacity, flow regulation, a
        /// fan power and constant-volume fan control. The first figure stays at 86.56 and Ewe_PTot
        /// drops to 113.55.
        /// </summary>
        [TestMethod]
        public void Test_EPU202b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU202b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 86.56, 113.55, 0, 43600.6415908585 );

        }
        
        /// <summary>
        /// Capacity 200, 20 % recirculation and a fixed fan power of 100 on the EPU001 ventilation.
        /// </summary>
        [TestMethod]
        public void Test_EPU203a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU203a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building,  92.05, 125.15, 0, 12013.9617788632 );

        }

        /// <summary>
        /// Heating emission with a 10 m room height and no intermittent operation.
        /// </summary>
        [TestMethod]
        public void Test_EPU301a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU301a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 126.63, 0, 12155.8837335841);

        }

        /// <summary>
        /// Heating distribution piping limited to heated spaces, with explicit total and maximum
        /// lengths.
        /// </summary>
        [TestMethod]
        public void Test_EPU302a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU302a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 126.15, 0, 12109.652075001);

        }

        /// <summary>
        /// Construction, renovation, generator and ventilation years set to 1950. Unlike most
        /// installation-only variants, this case expects a different first figure, 108.84 instead
        /// of 92.05, so the year inputs affect more than the installations.
        /// </summary>
        [TestMethod]
        public void Test_EPU302b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU302b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 108.84, 164.89, 0, 15828.9465113221);

        }

        /// <summary>
        /// The gas boiler is replaced by an electric heat pump (LuchtAanzuigkant) with 30/27 design
        /// temperatures. The third expected figure becomes non-zero (25.50) and Ewe_PTot falls to
        /// 96.86.
        /// </summary>
        [TestMethod]
        public void Test_EPU303a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 96.86, 25.50, 9298.164744);

        }

        /// <summary>
        /// Electric heat pump with source AardwarmtemindervanB at 35/30.
        /// </summary>
        [TestMethod]
        public void Test_EPU303b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 98.63, 24.50, 9468.049737);

        }

        /// <summary>
        /// Electric heat pump on OppervlaktewaterPompEnKoudemiddelcircuit at 40/35, with C.1
        /// ventilation in place of D.2. Unlike the other electric heat-pump cases it expects 0 as
        /// third figure; two inputs change at once here.
        /// </summary>
        [TestMethod]
        public void Test_EPU303c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 101.57, 0, 9750.23319493384);

        }

        /// <summary>
        /// Electric heat pump with source AardwarmtevanafDmsPrijs at 50/42. Of the heat-pump cases
        /// it expects the highest third figure (26.50) and the lowest Ewe_PTot (95.14).
        /// </summary>
        [TestMethod]
        public void Test_EPU303d()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303d();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 95.14, 26.50, 9133.228676);

        }

        /// <summary>
        /// Electric heat pump with source TweedeEnDerdeGroepsbeschermwater at 55/47.
        /// </summary>
        [TestMethod]
        public void Test_EPU303e()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303e();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 98.32, 24.70, 9437.78595585732);

        }

        /// <summary>
        /// Same heat-pump source as EPU303e but with carrier AardGas, a nominal load of 50 and no
        /// pump auxiliary energy in the distribution. The third figure drops to 16.40.
        /// </summary>
        [TestMethod]
        public void Test_EPU303f()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303f();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 105.93, 16.40, 10168.4266479877 );

        }

        /// <summary>
        /// A steam generator type on gas with an electric power of 100; the third figure is 0
        /// again.
        /// </summary>
        [TestMethod]
        public void Test_EPU303g()
        {
            NTA8800Building Building = GenerateTestBuildingEPU303g();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 131.45, 0, 12618.4714860607);

        }

        /// <summary>
        /// Cooling distribution piping given explicit lengths; compare with EPU302a, which sets the
        /// same values on heating.
        /// </summary>
        [TestMethod]
        public void Test_EPU402a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU402a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 126.28, 0, 12122.7672403262);

        }

        /// <summary>
        /// Non-individual hot water with a circulation loop and a storage vessel in a sport zone,
        /// with the heating generator outside the thermal envelope.
        /// </summary>
        [TestMethod]
        public void Test_EPU502b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU502b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 288.98, 384.81, 0, 36940.9940293543 );

        }

        /// <summary>
        /// Individual fluorescent lighting with one described fixture in place of the flat-rate
        /// lighting system.
        /// </summary>
        [TestMethod]
        public void Test_EPU601a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU601a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 98.58, 0, 9463.38611626294);
        }

        /// <summary>
        /// LED lighting with P_n_spec 10 and the default flat-rate system.
        /// </summary>
        [TestMethod]
        public void Test_EPU601b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU601b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 111.49, 0, 10702.8216694804);
        }

        /// <summary>
        /// Central lighting system with P_n_spec 14; Ewe_PTot rises to 115.83.
        /// </summary>
        [TestMethod]
        public void Test_EPU601c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU601c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 115.83, 0, 11119.6405536428);
        }

        /// <summary>
        /// Central on/off switching added to the default lighting zone.
        /// </summary>
        [TestMethod]
        public void Test_EPU602a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 133.62, 0, 12826.8844972176);
        }

        /// <summary>
        /// Detection set to Geen instead of the default Afwezigheidsdetectie.
        /// </summary>
        [TestMethod]
        public void Test_EPU602b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 131.63, 0, 12636.1484065265);
        }

        /// <summary>
        /// Detection set to AanwezigheidsdetectieLicht.
        /// </summary>
        [TestMethod]
        public void Test_EPU602c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 128.87, 0, 12371.3474476523);
        }

        /// <summary>
        /// Detection set to AanwezigheidsdetectieDonker on a sport zone, so the first figure is the
        /// sport value 288.98.
        /// </summary>
        [TestMethod]
        public void Test_EPU602d()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602d();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 288.98, 265.26, 0, 25464.332300857);
        }

        /// <summary>
        /// Detection set to Off. The expected values are identical to Test_EPU001 in all four
        /// figures.
        /// </summary>
        [TestMethod]
        public void Test_EPU602e()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602e();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 126.12, 0, 12106.6748254842);
        }

        /// <summary>
        /// Detection set to Dagverlichting; Ewe_PTot falls to 120.61.
        /// </summary>
        [TestMethod]
        public void Test_EPU602f()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602f();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05 , 120.61, 0, 11577.7150738892);

        }
        /// <summary>
        /// EPU601a's fixture with FixtureExtraction enabled. Ewe_PTot rises from 98.58 to 100.68.
        /// </summary>
        [TestMethod]
        public void Test_EPU602i()
        {
            NTA8800Building Building = GenerateTestBuildingEPU602i();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 100.68, 0, 9664.4691124671);
        }

        /// <summary>
        /// Humidification with a boiler and DirectFreeEvaporation added to the reference building.
        /// </summary>
        [TestMethod]
        public void Test_EPU701a()
        {
            NTA8800Building Building = GenerateTestBuildingEPU701a();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 92.05, 128.99, 0, 12382.2966843071);
        }

        /// <summary>
        /// Boiler humidification of type Indirect1000OrSpray2000 in a sport zone.
        /// </summary>
        [TestMethod]
        public void Test_EPU701b()
        {
            NTA8800Building Building = GenerateTestBuildingEPU701b();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 288.98, 332.4, 0, 31909.7771510584);
        }

        /// <summary>
        /// Direct generator with Indirect1000OrSpray2000 humidification in a gebCultuur zone.
        /// </summary>
        [TestMethod]
        public void Test_EPU701c()
        {
            NTA8800Building Building = GenerateTestBuildingEPU701c();
            CalculationTotal.CalculateBuildingEnergy(Building);

            CheckMainResults(Building, 173.53, 153.84, 0, 14768.3284370975);
        }

        /// <summary>
        /// Generates the test building with one climate zone used mainly when testing one system at the time.
        /// </summary>
        /// <returns></returns>
        NTA8800Building GenerateTestBuildingEPU001()
        {
            // The steps run in a fixed order. The calculation zone has to be in the climate zone
            // before the Add helpers run, because AddLightingSystemEPU001 reaches it as
            // Zone.CalculationZones[0], and AddHotWaterSystemEPU001 reads Zone.A_g at the moment
            // it is called.
            NTA8800Building Building = CreateTestBuilding("EPU001");
            // CreateTestBuilding puts exactly one climate zone in the list, so index 0 is that
            // zone.
            ClimateZone Zone = Building.ClimateZones[0];
            // A new calculation zone is made for every building, so no two tests share zone
            // objects.
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Assigning to index 0 replaces the gebLogies entry that GenerateTestingZoneEPU001
            // added, leaving one usage function; calling Add instead would keep both. Building.A_g
            // is 96 here, so the new function covers the whole zone.
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebEducatie,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Same replacement pattern as EPU002a, with gebGezond; it must come after
            // GenerateTestingZoneEPU001, since index 0 exists only once that method has added its
            // entry.
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebGezond,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebCel,
            };
            return Building;
        }
        NTA8800Building GenerateTestBuildingEPU002d()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002d");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebSport,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002e()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002e");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebHoreca,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002f()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002f");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebWinkel,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002g()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002g");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebCultuur,
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU002h()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002h");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The two areas are literals: 71 + 25 = 96 m², the zone area. Changing Building.A_g
            // would not change them, unlike the variants that use Building.A_g.
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = 71,
                Function = Common.GebruiksfunctieEnum.gebSportbad,
            };
            // Added rather than assigned, so this zone carries two usage functions.
            CalcZone.UsageFunctions.Add(new UsageFunction()
            {
                Area = 25,
                Function = Common.GebruiksfunctieEnum.gebKinderopvang,
            });
            return Building;

        }

        NTA8800Building GenerateTestBuildingEPU002i()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002i");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g,
                Function = Common.GebruiksfunctieEnum.gebCelfunctieLang,
            };
            return Building;
        }
        NTA8800Building GenerateTestBuildingEPU002j()
        {
            NTA8800Building Building = CreateTestBuilding("EPU002j");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // With A_g = 96 this gives 0.7 × 96 = 67.2 m² of gebGezond; the gebLogies entry below
            // gets 0.3 × 96 = 28.8 m², so the shares always sum to the building area.
            CalcZone.UsageFunctions[0] = new UsageFunction()
            {
                Area = Building.A_g * 0.7,
                Function = Common.GebruiksfunctieEnum.gebGezond,
            };
            CalcZone.UsageFunctions.Add(new UsageFunction()
            {
                Area = Building.A_g * 0.3,
                Function = Common.GebruiksfunctieEnum.gebLogies,
            });
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU102a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU102a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Indices 0 to 3 are the four windows GenerateTestingZoneEPU001 creates, all facing
            // Zuid. The same three blind settings go on each; a fifth index would not exist.
            CalcZone.Windows[0].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[0].SunBlindsColor = SunBlindsColorType.zonweringLicht;
            CalcZone.Windows[0].SunBlindsControl = SunBlindsControlType.handbediend;
            CalcZone.Windows[1].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[1].SunBlindsColor = SunBlindsColorType.zonweringLicht;
            CalcZone.Windows[1].SunBlindsControl = SunBlindsControlType.handbediend;
            CalcZone.Windows[2].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[2].SunBlindsColor = SunBlindsColorType.zonweringLicht;
            CalcZone.Windows[2].SunBlindsControl = SunBlindsControlType.handbediend;
            CalcZone.Windows[3].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[3].SunBlindsColor = SunBlindsColorType.zonweringLicht;
            CalcZone.Windows[3].SunBlindsControl = SunBlindsControlType.handbediend;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU102b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU102b");
            ClimateZone Zone = Building.ClimateZones[0];
            // The rotated zone is used here, so its four windows face Oost rather than Zuid.
            CalculationZone CalcZone = GenerateTestingZoneEPU102b();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Medium-coloured blinds under automatic medium control on all four windows, set after
            // the zone exists since the Windows entries come from GenerateTestingZoneEPU102b.
            CalcZone.Windows[0].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[0].SunBlindsColor = SunBlindsColorType.zonweringMiddel;
            CalcZone.Windows[0].SunBlindsControl = SunBlindsControlType.automatischMiddel;
            CalcZone.Windows[1].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[1].SunBlindsColor = SunBlindsColorType.zonweringMiddel;
            CalcZone.Windows[1].SunBlindsControl = SunBlindsControlType.automatischMiddel;
            CalcZone.Windows[2].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[2].SunBlindsColor = SunBlindsColorType.zonweringMiddel;
            CalcZone.Windows[2].SunBlindsControl = SunBlindsControlType.automatischMiddel;
            CalcZone.Windows[3].SunBlinds = SunBlindsType.buitenzonwering;
            CalcZone.Windows[3].SunBlindsColor = SunBlindsColorType.zonweringMiddel;
            CalcZone.Windows[3].SunBlindsControl = SunBlindsControlType.automatischMiddel;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU201a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU201a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Written after AddVentilationSystemEPU001, which assigns a new Ventilation object to
            // the zone; set earlier, the value would be replaced.
            Zone.VentilationInput.InstalledVentilationCapacity = 120;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU201c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU201c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Both values follow the ventilation helper for the same reason; recirculation is
            // given as a percentage, 30.
            Zone.VentilationInput.InstalledVentilationCapacity = 200;
            Zone.VentilationInput.PercentageRecirculation = 30;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU202a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU202a");
            // Eight storeys of the same 6 × 8 m footprint: 8 × 48 = 384 m². The height is 21.6 = 8
            // × 2.7 m, the same storey height as the default 5.4 m over two floors. Width and
            // Length stay at 6 and 8 from CreateTestBuilding.
            Building.A_g = 384;
            Building.Height = 21.6;
            Building.NumberOfFloors = 8;
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU202a();
            Zone.CalculationZones.Add(CalcZone);
            // Zone.A_g has to be 384 before AddHotWaterSystemEPU001 runs, because that helper sets
            // A_g_si_W from Zone.A_g at call time.
            Zone.A_g = 384;
            Zone.NumberOfFloors = 8;
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            // The EPU202a ventilation adds AHU settings: inside the thermal envelope, with air
            // heating and cooling but no humidification.
            AddVentilationSystemEPU202a(Zone);
            AddLightingSystemEPU001(Zone);
            // AddLightingSystemEPU001 sets the lighting area to 96 and builds a new LightingZones
            // list, so the areas are raised to 384 only after it has run.
            CalcZone.Lighting.A_g = 384;
            CalcZone.Lighting.LightingZones[0].A_g_vqj = 384;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU202b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU202b");
            Building.A_g = 384;
            Building.Height = 21.6;
            Building.NumberOfFloors = 8;
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU202a();
            Zone.CalculationZones.Add(CalcZone);
            Zone.A_g = 384;
            Zone.NumberOfFloors = 8;
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU202a(Zone);
            // These four values replace parts of the Ventilation object
            // AddVentilationSystemEPU202a has just created, so they have to follow that call.
            Zone.VentilationInput.InstalledVentilationCapacity = 1500;
            Zone.VentilationInput.PercentageFlowRegulation = 60;
            Zone.VentilationInput.FanPower = 100;
            Zone.VentilationInput.FanControl = FanControlType.constantVolumeControl;
            AddLightingSystemEPU001(Zone);
            // The same lighting-area correction as in EPU202a, after the lighting helper, so that
            // lighting covers all 384 m².
            CalcZone.Lighting.A_g = 384;
            CalcZone.Lighting.LightingZones[0].A_g_vqj = 384;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU203a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU203a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            Zone.VentilationInput.InstalledVentilationCapacity = 200;
            Zone.VentilationInput.PercentageRecirculation = 20;
            // Fan power is otherwise not set by AddVentilationSystemEPU001.
            Zone.VentilationInput.FanPower = 100; // Overschrijving
            AddLightingSystemEPU001(Zone);
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU301a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU301a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            // Placed right after AddHeatingSystemEPU001, because that call creates the
            // HeatingSystem and Emission objects being changed. The default emission sets no room
            // height and has IntermittentOperation true.
            Zone.HeatingInput.Emission.RoomHeight = 10;  // Overschrijving
            Zone.HeatingInput.IntermittentOperation = false; // Overschrijving
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU302a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU302a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // AddHeatingSystemEPU001 sets none of these four distribution properties, so this case
            // gives them explicit values: 80 m in total, 40 m maximum and none in unheated spaces.
            Zone.HeatingInput.Distribution.PipingInUnheatedSpaces = false; //  Overschrijving
            Zone.HeatingInput.Distribution.PipingLengthUnheatedSpaces = 0; //  Overschrijving
            Zone.HeatingInput.Distribution.PipingLengthTotal = 80; //  Overschrijving
            Zone.HeatingInput.Distribution.PipingLengthMaximum = 40; //  Overschrijving
            return Building;
        }

        // Zie FW 66162
        NTA8800Building GenerateTestBuildingEPU302b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU302b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Only the years change. Both InsulationYear values are set to After2000, the value
            // the helpers already use, so the building, generator and ventilation years are the
            // only inputs that differ from EPU001.
            Building.ConstructionYear = 1950;
            Building.RenovationYear = 1950;
            Zone.HeatingInput.Distribution.InsulationYear = InstallationPeriodEnum.After2000;
            Zone.HeatingInput.Generators[0].InstallationYear = 1950;
            Zone.CoolingInput.Distribution.InsulationYear = InstallationPeriodEnum.After2000;
            Zone.VentilationInput.ProductionYear = 1950;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The three generator fields are switched together; the generator at index 0 is the
            // only one AddHeatingSystemEPU001 creates.
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektriciteit;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.LuchtAanzuigkant;  // Overschrijving
            // Design temperatures are lowered from the 45/40 defaults of AddHeatingSystemEPU001.
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 30;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 27;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektriciteit;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.AardwarmtemindervanB;  // Overschrijving
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 35;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 30;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            // This case swaps in the C.1 ventilation helper as well as the heat pump.
            AddVentilationSystemEPU303c(Zone);
            AddLightingSystemEPU001(Zone);
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektriciteit;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.OppervlaktewaterPompEnKoudemiddelcircuit;  // Overschrijving
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 40;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 35;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303d()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303d");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektriciteit;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.AardwarmtevanafDmsPrijs;  // Overschrijving
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 50;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 42;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303e()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303e");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.Elektriciteit;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.TweedeEnDerdeGroepsbeschermwater;  // Overschrijving
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 55;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 47;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303f()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303f");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The carrier stays AardGas while the generator type becomes Warmtepomp; compare with
            // EPU303e, which has the same source on Elektriciteit.
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.AardGas;   // Overschrijving
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.Warmtepomp;  // Overschrijving
            Zone.HeatingInput.Generators[0].HeatPumpSource = HeatPumpSourceEnum.TweedeEnDerdeGroepsbeschermwater;  // Overschrijving
            // NominalLoad is not set by AddHeatingSystemEPU001, so this gives it a value of 50.
            Zone.HeatingInput.Generators[0].NominalLoad = 50;   // Overschrijving, voorheen 10%
            // This goes on the heating distribution; the cooling distribution already has
            // AuxilaryEnergyPumpIncluded false from AddCoolingSystemEPU001.
            Zone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = false;
            Zone.HeatingInput.Emission.DesignSupplyTemperature = 35;
            Zone.HeatingInput.Emission.DesignReturnTemperature = 30;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU303g()
        {
            NTA8800Building Building = CreateTestBuilding("EPU303g");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            Zone.HeatingInput.Generators[0].EnergyCarrier = EnergyCarrierEnum.AardGas;   // Overschrijving
            // No HeatPumpSource is set, since this generator type is not Warmtepomp.
            Zone.HeatingInput.Generators[0].GeneratorType = HeatingGeneratorTypeEnum.StoomO_verhitterW_LorIVB;  // Overschrijving
            Zone.HeatingInput.Generators[0].NominalLoad = 50;   // Overschrijving, voorheen 10%
            // ElectricPower is set only in this case.
            Zone.HeatingInput.Generators[0].ElectricPower = 100;
            Zone.HeatingInput.Distribution.AuxilaryEnergyPumpIncluded = false;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU402a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU402a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // PipingInUncooledSpaces is already false from AddCoolingSystemEPU001; the new inputs
            // are the zero uncooled length, the 80 m total and the 40 m maximum.
            Zone.CoolingInput.Distribution.PipingInUncooledSpaces = false;       //  Overschrijving
            Zone.CoolingInput.Distribution.PipingLengthUncooledSpaces = 0;       //  Overschrijving
            Zone.CoolingInput.Distribution.PipingLengthTotal = 80;               //  Overschrijving
            Zone.CoolingInput.Distribution.PipingLengthMaximum = 40;             //  Overschrijving
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU502b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU502b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            // The EPU502b hot-water helper replaces the EPU001 one; it adds circulation and
            // storage.
            AddHotWaterSystemEPU502b(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Changes the Function of the existing entry instead of replacing it, so its Area of
            // 96 is kept.
            CalcZone.UsageFunctions[0].Function = Common.GebruiksfunctieEnum.gebSport;
            // Set after AddHeatingSystemEPU001, which creates the generator with
            // InsideThermalEnvelope true.
            Zone.HeatingInput.Generators[0].InsideThermalEnvelope = false; //  Overschrijving
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU601a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU601a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The lighting zone created by AddLightingSystemEPU001 is edited in place. All three
            // properties change from the flat-rate defaults.
            CalcZone.Lighting.LightingZones[0].P_n_spec = 8;
            CalcZone.Lighting.LightingZones[0].LightingTechnology = LightingTechnology.FluorescerendLagedrukkwik;
            CalcZone.Lighting.LightingZones[0].LightingSystem = LightingSystem.Individueel;
            // A new fixture list replaces whatever the zone held. The single fixture has A_g_vz =
            // 96, the whole lighting zone, and repeats the zone's P_n_spec of 8.
            CalcZone.Lighting.LightingZones[0].LightingFixtures = new List<LightingFixture>()
            {
                new LightingFixture()
                {
                    A_g_vz = 96,
                    N_L = 1,
                    P_em = 10,
                    P_n_spec = 8,
                    P_pc = 20,
                }
            };
            return Building;
        }
        NTA8800Building GenerateTestBuildingEPU601b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU601b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Only power density and technology change; LightingSystem stays Forfaitair from the
            // helper.
            CalcZone.Lighting.LightingZones[0].P_n_spec = 10;
            CalcZone.Lighting.LightingZones[0].LightingTechnology = LightingTechnology.Ledlamp;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU601c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU601c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Central system with the highest P_n_spec of the lighting cases, 14.
            CalcZone.Lighting.LightingZones[0].P_n_spec = 14;
            CalcZone.Lighting.LightingZones[0].LightingTechnology = LightingTechnology.FluorescerendHologedrukkwik;
            CalcZone.Lighting.LightingZones[0].LightingSystem = LightingSystem.Central;
            return Building;   
        }

        NTA8800Building GenerateTestBuildingEPU602a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // CentralOnOff is added on top of the default Afwezigheidsdetectie detection.
            CalcZone.Lighting.LightingZones[0].CentralOnOff = true;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Replaces the helper's Afwezigheidsdetectie; this only works because the lighting
            // helper has already run.
            CalcZone.Lighting.LightingZones[0].DetectionSystem = LightingDectectionSystem.Geen;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Same pattern with AanwezigheidsdetectieLicht.
            CalcZone.Lighting.LightingZones[0].DetectionSystem = LightingDectectionSystem.AanwezigheidsdetectieLicht;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602d()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602d");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            // Set before the zone is added to the climate zone, unlike the other builders. The
            // order does not matter here, because the same CalculationZone object is added either
            // way and nothing reads the function before the calculation.
            CalcZone.UsageFunctions[0].Function = Common.GebruiksfunctieEnum.gebSport;
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The sport function above, together with this detection setting, is what separates
            // this case from EPU602c.
            CalcZone.Lighting.LightingZones[0].DetectionSystem = LightingDectectionSystem.AanwezigheidsdetectieDonker;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602e()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602e");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // With Off, the expected results equal those of the unchanged EPU001 building.
            CalcZone.Lighting.LightingZones[0].DetectionSystem = LightingDectectionSystem.Off;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602f()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602f");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);

            // Dagverlichting detection on the default lighting zone.
            CalcZone.Lighting.LightingZones[0].DetectionSystem = LightingDectectionSystem.Dagverlichting;
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU602i()
        {
            NTA8800Building Building = CreateTestBuilding("EPU602i");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            CalcZone.Lighting.LightingZones[0].P_n_spec = 8;
            CalcZone.Lighting.LightingZones[0].LightingTechnology = LightingTechnology.FluorescerendLagedrukkwik;
            CalcZone.Lighting.LightingZones[0].LightingSystem = LightingSystem.Individueel;
            // Same fixture as EPU601a except FixtureExtraction = true; the expected Ewe_PTot rises
            // from 98.58 to 100.68.
            CalcZone.Lighting.LightingZones[0].LightingFixtures = new List<LightingFixture>()
            {
                new LightingFixture()
                {
                    A_g_vz = 96,
                    N_L = 1,
                    P_em = 10,
                    P_n_spec = 8,
                    P_pc = 20,
                    FixtureExtraction = true,
                }
            };
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU701a()
        {
            NTA8800Building Building = CreateTestBuilding("EPU701a");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // Humidification goes on after the other systems; the helper only sets fields on the
            // zone's existing HumidificationInput.
            AddHumidificationSystemEPU701a(Zone);
            
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU701b()
        {
            NTA8800Building Building = CreateTestBuilding("EPU701b");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // The usage change and the humidification helper are independent, so their order here
            // does not matter.
            CalcZone.UsageFunctions[0].Function = Common.GebruiksfunctieEnum.gebSport;
            AddHumidificationSystemEPU701b(Zone);
            return Building;
        }

        NTA8800Building GenerateTestBuildingEPU701c()
        {
            NTA8800Building Building = CreateTestBuilding("EPU701c");
            ClimateZone Zone = Building.ClimateZones[0];
            CalculationZone CalcZone = GenerateTestingZoneEPU001();
            Zone.CalculationZones.Add(CalcZone);
            AddHeatingSystemEPU001(Zone);
            AddCoolingSystemEPU001(Zone);
            AddHotWaterSystemEPU001(Zone);
            AddVentilationSystemEPU001(Zone);
            AddLightingSystemEPU001(Zone);
            // gebCultuur, as in EPU002g, so the first figure matches that case's 173.53.
            CalcZone.UsageFunctions[0].Function = Common.GebruiksfunctieEnum.gebCultuur;
            AddHumidificationSystemEPU701c(Zone);
            return Building;
        }

        /// <summary>
        /// Builds the 96 m² reference zone for a 6 × 8 m block 5.4 m high. Roof and ground floor
        /// are 48 m² each, with a 28 m floor perimeter, 2 × (6 + 8). East and West facades are 6 ×
        /// 5.4 = 32.4 m² and North is 8 × 5.4 = 43.2 m². South is 19.2 m²: 43.2 minus the four 6 m²
        /// south windows.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPU001()
        {
            // Initializers such as Roofs = { ... } call Add on collections the CalculationZone
            // already holds. The U values passed match 1/(Rc + Rsi + Rse): roof 1/6.14 = 0.162866
            // and facades 1/6.17 = 0.162075. CreateEnvelopePart stores U unchanged, so keep it in
            // step if Rc changes.
            CalculationZone newZone = new CalculationZone()
            {
                A_g = 96,
                N_woon = 1,
                IsDomesticFunction = false,
                //Begrenzingsoppervlakken en ramen
                Roofs = { CreateEnvelopePart("dak", CommonData.EnvelopePartType.Dak, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Overige, 48, 6, 0.1, 0.04, 0.162866, 0)},
                Floors = { CreateFloor("bg vloer", CommonData.EnvelopePartType.Begane_grondvloer, CommonData.BegrenzingTypeEnum.Grond, CommonData.OrientatieEnum.Overige, 48, 6, 0.17, 0.04, 0.0, 28 + 0.0)},
                Facades = { CreateEnvelopePart("buitengevel Zuid",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht,CommonData.OrientatieEnum.Zuid,19.2, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel West",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht,CommonData.OrientatieEnum.West, 32.4, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Oost",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost, 32.4, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Noord", CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Noord, 43.2, 6, 0.13, 0.04, 0.162075, 90),
                },
                Windows = { CreateGlassPart("raam 1",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 2",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 3",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 4",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,6, 0.13, 0.04, 1.8, 0.7, 90),
                },
                VerticalConduits = { new VerticalConduit()
                {
                    // One uninsulated conduit over a single floor layer; the eight-storey zone
                    // uses N_FloorLayer 7.
                    Name = "default conduit",
                    N_FloorLayer = 1,
                    Insulated = false,
                }}
            };
            // Two floors, matching the building's NumberOfFloors. N_woon is assigned 1 again, the
            // same value as in the initializer.
            newZone.NumberOfFloors = 2;
            newZone.N_woon = 1;
            newZone.ConstructionMass = ConstructionMassType.Zwaar;
            newZone.LoweredCeiling = false;
            // The zone starts with exactly one usage function, gebLogies over all 96 m². The
            // GenerateTestBuilding variants replace or edit this entry at index 0.
            newZone.UsageFunctions.Add(new UsageFunction()
            {
                Area = 96,
                Function = Common.GebruiksfunctieEnum.gebLogies
            });
            return newZone;
        }

        /// <summary>
        /// Same areas and layers as GenerateTestingZoneEPU001, but each Orientation is rotated
        /// while the Name labels stay as before. The Zuid-labelled 19.2 m² facade faces Oost, West
        /// faces Zuid, Oost faces Noord, Noord faces West, and all four windows face Oost.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPU102b()
        {
            // Only the orientation arguments differ from the reference zone, so results change
            // through orientation alone, apart from any settings the caller adds.
            CalculationZone newZone = new CalculationZone()
            {
                A_g = 96,
                N_woon = 1,
                IsDomesticFunction = false,
                //Begrenzingsoppervlakken en ramen
                Roofs = { CreateEnvelopePart("dak", CommonData.EnvelopePartType.Dak, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Overige, 48, 6, 0.1, 0.04, 0.162866, 0)},
                Floors = { CreateFloor("bg vloer", CommonData.EnvelopePartType.Begane_grondvloer, CommonData.BegrenzingTypeEnum.Grond, CommonData.OrientatieEnum.Overige, 48, 6, 0.17, 0.04, 0.0, 28 + 0.0)},
                Facades = { CreateEnvelopePart("buitengevel Zuid",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht,CommonData.OrientatieEnum.Oost,19.2, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel West",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid, 32.4, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Oost",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Noord, 32.4, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Noord", CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.West, 43.2, 6, 0.13, 0.04, 0.162075, 90),
                },
                Windows = { CreateGlassPart("raam 1",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 2",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 3",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost,6, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 4",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost,6, 0.13, 0.04, 1.8, 0.7, 90),
                },
                VerticalConduits = { new VerticalConduit()
                {
                    Name = "default conduit",
                    N_FloorLayer = 1,
                    Insulated = false,
                }}
            };
            newZone.NumberOfFloors = 2;
            newZone.N_woon = 1;
            newZone.ConstructionMass = ConstructionMassType.Zwaar;
            newZone.LoweredCeiling = false;
            newZone.UsageFunctions.Add(new UsageFunction()
            {
                Area = 96,
                Function = Common.GebruiksfunctieEnum.gebLogies
            });
            return newZone;
        }

        /// <summary>
        /// Eight-storey version of the reference zone. Facades and windows are four times larger
        /// (21.6 m is four times 5.4 m): 76.8, 129.6, 129.6 and 172.8 m² of facade and 24 m² per
        /// window. South is still North minus the windows: 172.8 − 96 = 76.8. Roof and floor stay
        /// at 48 m² with the 28 m perimeter, since the footprint is the same.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPU202a()
        {
            CalculationZone newZone = new CalculationZone()
            {
                A_g = 384,
                N_woon = 1,
                IsDomesticFunction = false,
                //Begrenzingsoppervlakken en ramen
                Roofs = { CreateEnvelopePart("dak", CommonData.EnvelopePartType.Dak, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Overige, 48, 6, 0.1, 0.04, 0.162866, 0)},
                Floors = { CreateFloor("bg vloer", CommonData.EnvelopePartType.Begane_grondvloer, CommonData.BegrenzingTypeEnum.Grond, CommonData.OrientatieEnum.Overige, 48, 6, 0.17, 0.04, 0.0, 28 + 0.0)},
                Facades = { CreateEnvelopePart("buitengevel Zuid",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht,CommonData.OrientatieEnum.Zuid, 76.8, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel West",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.West, 129.6, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Oost",CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Oost, 129.6, 6, 0.13, 0.04, 0.162075, 90),
                            CreateEnvelopePart("buitengevel Noord", CommonData.EnvelopePartType.gevel, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Noord, 172.8, 6, 0.13, 0.04, 0.162075, 90),
                },
                Windows = { CreateGlassPart("raam 1",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,24, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 2",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,24, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 3",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,24, 0.13, 0.04, 1.8, 0.7, 90),
                            CreateGlassPart("raam 4",CommonData.EnvelopePartType.Raam, CommonData.BegrenzingTypeEnum.BuitenLucht, CommonData.OrientatieEnum.Zuid,24, 0.13, 0.04, 1.8, 0.7, 90),
                },
                VerticalConduits = { new VerticalConduit()
                {
                    // Seven floor layers for the conduit, against 1 in the two-storey zone.
                    Name = "default conduit",
                    N_FloorLayer = 7,
                    Insulated = false,
                }}
            };
            // Unlike the reference zone, N_woon is not assigned again here; it stays 1 from the
            // initializer.
            newZone.NumberOfFloors = 8;
            newZone.ConstructionMass = ConstructionMassType.Zwaar;
            newZone.LoweredCeiling = false;
            // One usage function over the full 384 m²; callers needing other functions must edit
            // index 0.
            newZone.UsageFunctions.Add(new UsageFunction()
            {
                Area = 384,
                Function = Common.GebruiksfunctieEnum.gebLogies
            });
            return newZone;
        }

        /// <summary>
        /// Assigns a new D.2 ventilation object with 0.8 heat-recovery efficiency and DC fans. Any
        /// earlier VentilationInput on the zone is replaced, so case-specific ventilation changes
        /// must be written after this call.
        /// </summary>
        private static void AddVentilationSystemEPU001(ClimateZone Zone)
        {
            Zone.VentilationInput = new Ventilation()
            {
                MaximumUtilizationVentingCapacity = true,
                VentilationSystem = "D.2",
                EfficiencyHRU = 0.8,
                VentilationSystemBypass = 1.0,
                EfficiencyIncludesDissipation = true,
                SystemConstantVolumeControl = false,
                SupplyDuctLength = 1,
                SupplyDuctInsulationThickness = 0.05, // 50 mm
                DuctAirTightnessClass = AirTightnessClass.DuctAirTightnessClass_C,
                ProductionYear = 2021,
                DCFans = true,
            };
        }

        /// <summary>
        /// Same settings as AddVentilationSystemEPU001 plus the AHU location and its heating,
        /// cooling and humidification flags.
        /// </summary>
        private static void AddVentilationSystemEPU202a(ClimateZone Zone)
        {
            Zone.VentilationInput = new Ventilation()
            {
                MaximumUtilizationVentingCapacity = true,
                VentilationSystem = "D.2",
                EfficiencyHRU = 0.8,
                VentilationSystemBypass = 1,
                EfficiencyIncludesDissipation = true,
                SystemConstantVolumeControl = false,
                SupplyDuctLength = 1,
                SupplyDuctInsulationThickness = 0.05, // 50 mm
                DuctAirTightnessClass = AirTightnessClass.DuctAirTightnessClass_C,
                ProductionYear = 2021,
                DCFans = true,
                AHULocation = LocationAHUType.InsideTheThermalEnvelope,
                AHUAirHeating = true,
                AHUAirCooling = true,
                AHUAirHumidification = false,
            };
        }

        /// <summary>
        /// C.1 ventilation. HRU efficiency, bypass, constant-volume control and the supply-duct
        /// properties are not set, so they keep whatever defaults Ventilation has.
        /// </summary>
        private static void AddVentilationSystemEPU303c(ClimateZone Zone)
        {
            Zone.VentilationInput = new Ventilation()
            {
                MaximumUtilizationVentingCapacity = true,
                VentilationSystem = "C.1",
                EfficiencyIncludesDissipation = true,
                DuctAirTightnessClass = AirTightnessClass.DuctAirTightnessClass_C,
                ProductionYear = 2021,
                DCFans = true,
            };
        }

        /// <summary>
        /// Adds one individual, non-domestic hot-water system with a 3 m pipe and one gas
        /// generation entry. No storage entry and no circulation are added, unlike
        /// AddHotWaterSystemEPU502b.
        /// </summary>
        private static void AddHotWaterSystemEPU001(ClimateZone Zone)
        {
            HotWaterSystem waterSystem = new HotWaterSystem()
            {
                IndividualInstallation = true,
                DomesticUse = false,
                PipeLength = 3,
                A_g_si_W = Zone.A_g
            };
            waterSystem.GenerationSystems.Add(new HotWaterGeneration()
            {
                TypeOfInstallation = TypeOfInstallation.Geen,
                Efficiency = 0,
                Fuel = EnergyCarrierEnum.AardGas,
                NumberOfDevices = 1,
                IndividualDeviceType = IndividualDeviceType.Closet_5_tot_10_liter,
                CwClass = CwClass.Standaard,
                TypeOfStorageSystem = TypeOfStorageVessel.geisoleerd,                                         // storage is in the test file, so defined
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.gemiddeld,
            });
            waterSystem.DistributionSystem = new HotWaterDistribution()
            {
                TypeOfCirculationSystem = TypeOfCirculationSystem.Geen,
            };
            // Adds to the zone's HotWaterInput collection rather than replacing it, so calling
            // this twice would give two systems.
            Zone.HotWaterInput.Add(waterSystem);
        }

        /// <summary>
        /// Non-individual hot-water system with an uninsulated pumped circulation loop and one
        /// 200-litre storage vessel.
        /// </summary>
        private static void AddHotWaterSystemEPU502b(ClimateZone Zone)
        {
            HotWaterSystem waterSystem = new HotWaterSystem()
            {
                IndividualInstallation = false,
                DomesticUse = false,
                PipeLength = 3,
                A_g_si_W = Zone.A_g
            };
            waterSystem.GenerationSystems.Add(new HotWaterGeneration()
            {
                TypeOfInstallation = TypeOfInstallation.Geen,
                Efficiency = 0,
                Fuel = EnergyCarrierEnum.AardGas,
                NumberOfDevices = 1,
                TypeOfStorageSystem = TypeOfStorageVessel.ongeisoleerd,                                         // storage is in the test file, so defined
                TypeOfIndirectHeatedVessel = TypeOfIndirectHeatedVessel.aquastaat,
                IndividualDeviceType = IndividualDeviceType.Closet_5_tot_10_liter,
                InstallationLocation = InstallationLocation.NietInStookruimte,     // ?? --> Geen keuze wanneer niet-individueel
            });
            waterSystem.DistributionSystem = new HotWaterDistribution()
            {
                TypeOfCirculationSystem = TypeOfCirculationSystem.BuizenNietGeisoleerdMetPomp,  
                InsulatedValvesBrackets = InsulatedValvesBrackets.Ja,
                LengthOfCirculationSystem = 80, 
                MaximumLengthOfCirculationSystem = 40, 
                NumberOfDeliverySetsPerUnit = 2, 
                PipeDiameter = Diameter.TweeProcentVermogenNietStookruimte,
                PipeInsulationThickness = InsulationThickness.VermogenBinnenGeisoleerd,
                PumpControl = PumpControl.TijdafhankelijkePomp,
                LengthOfPipesInUnheatedRooms = 0, 
            };
            // The only builder in the class that adds a storage entry; it is labelled APP and
            // placed insulated in a heated space.
            waterSystem.StorageSystems.Add(new HotWaterStorage()
            {
                EnergyLabel = EnergyLabel.APP,
                EnvironmentOfStorage = NTA8800Data.Environment.GeisoleerdInVerwarmdeRuimte,
                HoldingCapacity = 200,
                HotOrBoilingWaterTapPresent = false,
                LossesDueToConnections = LossesDueToConnections.VVerwarmdeRuimte,
                NumberOfDevices = 1
            });
            Zone.HotWaterInput.Add(waterSystem);
        }

        /// <summary>
        /// Replaces the zone's HeatingSystem with one individual gas-boiler system, its
        /// distribution and a single surface-heating emitter at 45/40.
        /// </summary>
        private static void AddHeatingSystemEPU001(ClimateZone Zone)
        {
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation = true,
                HydraulicTuning = HydraulicTuningHeatingEnum.hydraulischInEvenwichtGes,
                OnePipeSystem = false,
                IntermittentOperation = true,
                TemperatureControl = TemperatureControlHeatingEnum.ruimteTemperatuurContStandaard,
                ValidCertificateControl = false,
            };
            // A new list with exactly one generator, so index 0 in the callers always refers to
            // this gas boiler.
            Zone.HeatingInput.Generators = new List<HeatingGenerator>();
            HeatingGenerator generator = new HeatingGenerator()
            {
                EnergyCarrier = EnergyCarrierEnum.AardGas,
                BoilerType = HeatingBoilerTypeEnum.GIV_A,
                GeneratorType = HeatingGeneratorTypeEnum.Gasketel,
                InsideThermalEnvelope = true,
                InstallationYear = 2021,
            };
            Zone.HeatingInput.Generators.Add(generator);
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear = InstallationPeriodEnum.After2000,
                InsulatedPiping = true,
                InsulatedValves = true,
            };
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature = 45,
                DesignReturnTemperature = 40,
            };
            // Emitters gets a new list holding one floor-heating emitter, combined with mechanical
            // ventilation.
            Zone.HeatingInput.Emission.Emitters = new List<HeatingEmitter>();
            HeatingEmitter emitter = new HeatingEmitter()
            {
                EmitterType = EmitterTypeEnum.VloerverwarmingOvervloer,
                EmitterPosition = RadiatorPositionEnum.tegenBuitenmuur,
                SurfaceHeatingType = SurfaceHeatingSystemEnum.NeerlaagNatMens,
                SurfaceInsulationType = SurfaceHeatingInsulationEnum.PassendTegelsBlokkenOfLikevloeren,
                CombinedWithMechanicalVentilation = true,
            };
            Zone.HeatingInput.Emission.Emitters.Add(emitter);
        }
        /// <summary>
        /// Replaces the zone's CoolingSystem with one electric compression generator, 12/16
        /// emission temperatures and insulated distribution piping.
        /// </summary>
        private static void AddCoolingSystemEPU001(ClimateZone Zone)
        {
            Zone.CoolingInput = new CoolingSystem()
            {
                CoolingSystemPresent = true,
                IndividualInstallation = true,
                HydraulicTuning = HydraulicTuningCoolingEnum.NietBidirectioneel,
                TemperatureControl = TemperatureControlCoolingEnum.Geen,
                ValidCertificateControl = false,
                f_gebouw = 1.0
            };
            // One cooling generator only; no caller changes it.
            Zone.CoolingInput.Generators = new List<CoolingGenerator>();
            CoolingGenerator generator = new CoolingGenerator()
            {
                GeneratorType = CoolingGeneratorTypeEnum.ElectrischeCompressiekoeling,
                EnergyCarrier = EnergyCarrierEnum.Elektriciteit
            };
            Zone.CoolingInput.Generators.Add(generator);
            Zone.CoolingInput.Emission = new CoolingEmission()
            {
                EmissionType = CoolingEmissionTypeEnum.luchtkoelerFoutenvolSemiDirect,
                DesignSupplyTemperature = 12,
                DesignReturnTemperature = 16
            };
            // PipingInUncooledSpaces starts false and no lengths are set here; EPU402a supplies
            // them.
            Zone.CoolingInput.Distribution = new CoolingDistribution()
            {
                AuxilaryEnergyPumpIncluded = false,
                InsulationYear = InstallationPeriodEnum.After2000,  
                PipingInUncooledSpaces = false,
                InsulatedPiping = true,
                InsulatedValves = true,

            };

        }

        /// <summary>
        /// Needs a calculation zone already in Zone.CalculationZones, because it reaches it by
        /// index 0. It sets the lighting area to 96 m² regardless of the zone size, which is why
        /// the eight-storey builders correct both areas afterwards.
        /// </summary>
        private static void AddLightingSystemEPU001(ClimateZone Zone)
        {
            Zone.CalculationZones[0].Lighting.A_g = 96;
            // A new list discards any earlier lighting zones, so lighting changes in the callers
            // must follow this call.
            Zone.CalculationZones[0].Lighting.LightingZones = new List<LightingZone>();
            // The defaults, Forfaitair system, FluorescerendLagedrukkwik technology and
            // Afwezigheidsdetectie, are the values the lighting cases change one at a time.
            LightingZone Lzone = new LightingZone()
            {
                A_g_vqj = 96,
                DaylightControl = DaylightControl.GeenDaglichtbediening,
                DetectionSystem = LightingDectectionSystem.Afwezigheidsdetectie,
                LightingSystem = LightingSystem.Forfaitair,
                LightingTechnology = LightingTechnology.FluorescerendLagedrukkwik,
            };
            Zone.CalculationZones[0].Lighting.LightingZones.Add(Lzone);
        }

        /// <summary>
        /// The three humidification helpers set the same three fields on the zone's existing
        /// HumidificationInput and differ only in generator and humidification type; all three turn
        /// latent heat recovery off.
        /// </summary>
        private static void AddHumidificationSystemEPU701a(ClimateZone Zone)
        {
            Zone.HumidificationInput.TypeOfGenerator = TypeOfGenerator.Boiler;
            Zone.HumidificationInput.TypeOfHumidification = TypeOfHumidification.DirectFreeEvaporation;
            Zone.HumidificationInput.TypeOfLatentHeatRecovery = TypeOfLatentHeatRecovery.No;
        }

        /// <summary>
        /// Boiler generator as in EPU701a, but with Indirect1000OrSpray2000 humidification.
        /// </summary>
        private static void AddHumidificationSystemEPU701b(ClimateZone Zone)
        {
            Zone.HumidificationInput.TypeOfGenerator = TypeOfGenerator.Boiler;
            Zone.HumidificationInput.TypeOfHumidification = TypeOfHumidification.Indirect1000OrSpray2000;
            Zone.HumidificationInput.TypeOfLatentHeatRecovery = TypeOfLatentHeatRecovery.No;
        }

        /// <summary>
        /// Direct generator with Indirect1000OrSpray2000 humidification.
        /// </summary>
        private static void AddHumidificationSystemEPU701c(ClimateZone Zone)
        {
            Zone.HumidificationInput.TypeOfGenerator = TypeOfGenerator.Direct;
            Zone.HumidificationInput.TypeOfHumidification = TypeOfHumidification.Indirect1000OrSpray2000;
            Zone.HumidificationInput.TypeOfLatentHeatRecovery = TypeOfLatentHeatRecovery.No;
        }

        /// <summary>
        /// Compares the four headline results of a calculated building with the expected values and
        /// fails the test on the first mismatch.
        /// </summary>
        private void CheckMainResults(NTA8800Building Building, double Beng1, double Beng2, double Beng3, double EPTot)
        {
            // Absolute delta for the three figures given to two decimals. Assert.AreEqual passes
            // when |expected − actual| ≤ delta, so 92.05 accepts any result from 92.045 to 92.055,
            // that is, a result that rounds to the expected value.
            const double sigDigits = 5.0E-3;
            // The E_PTot sum is held to 5e-7, so its expected values must match almost to the last
            // digit. A change too small to move the rounded figures can still fail here.
            const double sigDigits2 = 5.0E-7;
            Assert.AreEqual(Beng1, Building.Results.Ewe_HC_nd_ventsysC1, sigDigits);
            Assert.AreEqual(Beng2, Building.Results.Ewe_PTot, sigDigits);
            Assert.AreEqual(Beng3, Building.Results.RER_PrenTot, sigDigits);
            // E_PTot is a series summed with LINQ's Sum before the comparison, so only its total
            // is checked, not the single entries.
            Assert.AreEqual(EPTot, Building.Results.E_PTot.Sum(), sigDigits2);
        }

        /// <summary>
        /// Creates a building with default settings (layer, position etc)
        /// </summary>
        /// <param name="Description">readable description, optional</param>
        /// <returns></returns>
        static NTA8800Building CreateTestBuilding(string Description)
        {
            // Default building: a free-standing 6 × 8 m block on two floors, so 2 × 48 = 96 m²
            // matches A_g. Height 5.4 m gives 2.7 m per storey, with construction and renovation
            // in 2021. Callers that change A_g, Height or NumberOfFloors must also adjust the
            // zones, which this method does not touch.
            NTA8800Building newBuilding = new NTA8800Building()
            {
                Description = Description,
                BuildingLayer = BuildingLayerEnum.OneBuildingLayerOrMFactorIs1,
                BuildingPosition = BuildingPositionEnum.Freestanding,
                ConstructionYear = 2021,
                RenovationYear = 2021,
                NumberOfFloors = 2,
                A_g = 96,
                Width = 6,
                Length = 8,
                Height = 5.4,
                FloorType = FloorTypeEnum.BG_vloer_op_staal,
                RoofType = RoofTypeEnum.Plat,
                GroundFloorSoil = true,
                ClimateZones = new List<ClimateZone>()
            };
            // Adds the only climate zone, 96 m² with N_woon 0, but no calculation zone; every
            // GenerateTestBuilding method adds its own.
            newBuilding.ClimateZones.Add(new ClimateZone()
            {
                Description = "Klimatiseringszone",
                A_g = 96,
                N_woon = 0,
            });
            return newBuilding;
        }

        /// <summary>
        /// Copies each argument into a new EnvelopePart one to one. U is stored as given and not
        /// derived from Rc, Rsi and Rse, so callers must keep these values consistent themselves.
        /// </summary>
        CommonData.EnvelopePart CreateEnvelopePart(string _Name, CommonData.EnvelopePartType _PartType, CommonData.BegrenzingTypeEnum _AdjacentTo, CommonData.OrientatieEnum _Orientation, double _A, double _Rc, double _Rsi, double _Rse, double _U, int _Inclination)
        {
            return new CommonData.EnvelopePart()
            {
                Name = _Name,
                PartType = _PartType,
                AdjacentTo = _AdjacentTo,
                AdjacentRoomId = System.Guid.Empty,
                Orientation = _Orientation,
                A = _A, // oppervlakte
                Rc = _Rc, // totale warmteweerstand
                Rsi = _Rsi, // warmteovergangsweerstand aan binnen zijde
                Rse = _Rse, // warmteovergangsweerstand aan buiten zijde
                U = _U, // (totale) warmte doorgangscoefficient
                Inclination = _Inclination,
            };
        }

        /// <summary>
        /// Builds a window from a plain envelope part with Rc fixed at 0, so glazing is described
        /// by U and g_gl alone; g_gl is set on the window after its construction.
        /// </summary>
        NTA8800Window CreateGlassPart(string _Name, CommonData.EnvelopePartType _PartType, CommonData.BegrenzingTypeEnum _AdjacentTo, CommonData.OrientatieEnum _Orientation, double _A, double _Rsi, double _Rse, double _U, double _g_gl, int _Inclination)
        {
            CommonData.EnvelopePart EnvelopePart = CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, 0, _Rsi, _Rse, _U, _Inclination);
            NTA8800Window Window = new NTA8800Window(EnvelopePart)
            {
                g_gl = _g_gl
            };
            return Window;
        }

        /// <summary>
        /// Wraps an envelope part in a floor with inclination 0 and one perimeter thermal bridge of
        /// length _P and Psi 0.5. Callers pass 28 m, the footprint perimeter.
        /// </summary>
        NTA8800Floor CreateFloor(string _Name, CommonData.EnvelopePartType _PartType, CommonData.BegrenzingTypeEnum _AdjacentTo, CommonData.OrientatieEnum _Orientation, double _A, double _Rc, double _Rsi, double _Rse, double _U, double _P)
        {
            return new NTA8800Floor(CreateEnvelopePart(_Name, _PartType, _AdjacentTo, _Orientation, _A, _Rc, _Rsi, _Rse, _U, 0))
            {
                Perimeters = new List<CommonData.ThermalBridge>()
                {
                    new CommonData.ThermalBridge() { Length = _P, Psi = 0.5},
                }
            };
        }

    }
}
