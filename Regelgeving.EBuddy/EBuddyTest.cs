/*
 * MSTest tests that run Calculation.CalculateTotal twice on the same generated EPW001 building.
 * The first run has the eBuddy route switched off and checks NTA8800 results. The second run uses
 * a household built by the private Add helpers and checks the eBuddy results. Each test creates
 * its own building and EBuddyData, so the tests share no objects. Each helper writes to different
 * members of the EBuddyData passed in, so the order of the helper calls does not change the data.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using DBB.Tests;
using DBB.SecurityProvider;

using DBBCommon;
using DBB.Geometry;
using DBB.Geometry.V201;
using DBB.DbAlgemeen;

using Regelgeving.NTA8800;
using CYMELIA.RegelgevingDienst;


namespace Regelgeving.EBuddy
{
    [TestClass]
    public class EBuddyTest
    {
        [TestMethod]
        public void Test_EPW001_NTA8800()
        {
            // A separate building instance per test, so nothing produced in one test carries into
            // the other.
            var nta8800Building = new NTA8800.Tests.GALTANEXWoningbouwTest().GenerateTestBuildingEPW001();

            var ebuddyData = new EBuddyData();
            // No household data is added here, so this test checks only values on the building's
            // Results.
            ebuddyData.CalculationUsingEBuddy = false;
            Calculation.CalculateTotal(nta8800Building, ebuddyData);

            // Each assertion passes when |expected − actual| ≤ 0.00005; for example, 74.04 accepts
            // anything from 74.03995 to 74.04005.
            var delta = 0.00005;

            Assert.AreEqual(74.04, nta8800Building.Results.Ewe_HC_nd_ventsysC1, delta);
            Assert.AreEqual(105.01, nta8800Building.Results.Ewe_PTot, delta);
            Assert.AreEqual(0.0, nta8800Building.Results.RER_PrenTot, delta);
            Assert.AreEqual(10080.6040133879, nta8800Building.Results.E_PTot.Sum(), delta);
            Assert.AreEqual(8.17, nta8800Building.Results.TO_juli, delta);
        }

        [TestMethod]
        public void Test_EPW001_eBuddy()
        {
            var nta8800Building = new NTA8800.Tests.GALTANEXWoningbouwTest().GenerateTestBuildingEPW001();

            var ebuddyData = new EBuddyData();
            AddPeople(ebuddyData);
            AddShowerBathToilet(ebuddyData);
            AddWashingCleaning(ebuddyData);
            AddDevices(ebuddyData);
            AddLights(ebuddyData);
            var ebuddyResults = Calculation.CalculateTotal(nta8800Building, ebuddyData);

            var delta = 0.00005;

            Assert.AreEqual(1647.617857, ebuddyResults.ElectricityDevices.Sum(), delta);
            // The expected 102.2 equals the four lights' daily watt-hours, 160 + 20 + 50 + 50 =
            // 280 Wh, times 365 days, expressed in kWh. Changing any light's Power or Use changes
            // this expectation.
            Assert.AreEqual(102.2, ebuddyResults.ElectricityLighting.Sum(), delta);
            // The expected water total is built from four named parts, so a change in one use
            // shows which part to update. The parts sum to about 185.697.
            double hotWaterBaths = 11.557903690000002;
            double hotWaterShowers = 133.593128;
            double hotWaterAppliances = 28.574286;
            double hotWaterSinks = 11.972;
            double Water = hotWaterBaths + hotWaterShowers + hotWaterAppliances + hotWaterSinks;
            Assert.AreEqual(Water, ebuddyResults.WaterTotal.Sum(), delta);

        }

        /// <summary>
        /// Assigns rather than adds, so the constructor's default devices for these three uses are
        /// discarded. The Water litres per use (5.3, 3.5, 1.3) equal Constants.ColdWaterCleaning,
        /// ColdWaterDishes and ColdWaterHandWash. The heat factors 0.5 and 0.1 equal
        /// FactorInternalHeatCleaning and FactorInternalHeatDishWashing.
        /// </summary>
        private void AddWashingCleaning(EBuddyData BuddyIn)
        {
            BuddyIn.WetCleaning = new EBuddyDevice()
            {
                Description = "Nat reinigen",
                Use = 1,
                UseType = DeviceUseTypeEnum.Number,
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                FactorInternalHeat = 0.5,
                Water = 5.3 // l per time
            };
            BuddyIn.HandWashDishes = new EBuddyDevice()
            {
                Description = "Handafwas",
                Use = 3,
                UseType = DeviceUseTypeEnum.Number,
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                FactorInternalHeat = 0.1,
                Water = 3.5  // l per time
            };
            BuddyIn.HandWashing = new EBuddyDevice()
            {
                Description = "Handwas",
                Use = 1,
                UseType = DeviceUseTypeEnum.Number,
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                FactorInternalHeat = 0.0,
                Water = 1.3 // l per time
            };
        }

        /// <summary>
        /// The shower's daily Use in minutes equals 160/7, so seven days of it add up to 160
        /// minutes. The bath runs twice a week at 80 l. Setting ToiletFractionFlushLimiters to 1.0
        /// replaces the 0.5 default.
        /// </summary>
        private void AddShowerBathToilet(EBuddyData BuddyIn)
        {
            BuddyIn.Showers.Add(new EBuddyDevice()
            {
                Description = "Douche",
                Use = 22.857142857142854,
                UseType = DeviceUseTypeEnum.Minutes,
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                FactorInternalHeat = 0.1,
                Water = 10.0
            });

            BuddyIn.Baths.Add(new EBuddyDevice()
            {
                Description = "Bad",
                Use = 2,
                UseType = DeviceUseTypeEnum.Number,
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                FactorInternalHeat = 0.2,
                Water = 80
            });

            BuddyIn.ToiletFractionFlushLimiters = 1.0;
        }

        /// <summary>
        /// Two entries of two people each, four persons in all. The groups differ in HoursPresent
        /// (17 and 19) and in HeatProduction (70 and 40).
        /// </summary>
        private void AddPeople(EBuddyData BuddyIn)
        {
            BuddyIn.People.Add(new EBuddyPerson()
            {
                Name = "ouders",
                NumberOfPeople = 2,
                HoursPresent = 17,
                HeatProduction = Constants.InternalHeatAdult
            });

            BuddyIn.People.Add(new EBuddyPerson()
            {
                Name = "kinderen",
                NumberOfPeople = 2,
                HoursPresent = 19,
                HeatProduction = Constants.InternalHeatChild
            });
        }

        /// <summary>
        /// Four lamps used daily, each with Use in hours and Power in watts. Their internal-heat
        /// factors vary from 1.0 for the two indoor lamps down to 0.0 for the outdoor one.
        /// </summary>
        private void AddLights(EBuddyData BuddyIn)
        {
            BuddyIn.Lights.Add(new EBuddyDevice()
            {
                Description = "Halogeen spot wk",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 4,
                Power = 40,
                FactorInternalHeat = 1.0
            });

            BuddyIn.Lights.Add(new EBuddyDevice()
            {
                Description = "LED-lamp keuken",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 4,
                Power = 5,
                FactorInternalHeat = 1.0
            });

            BuddyIn.Lights.Add(new EBuddyDevice()
            {
                Description = "Gloeilamp hal",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 1,
                Power = 50,
                FactorInternalHeat = 0.5
            });

            BuddyIn.Lights.Add(new EBuddyDevice()
            {
                Description = "Spaarlamp buiten",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 5,
                Power = 10,
                FactorInternalHeat = 0.0
            });
        }

        /// <summary>
        /// The devices mix several use patterns: hours per day with Power, Continuously with Power
        /// only, a number of uses per week with per-use Energy and Water, and hours per year.
        /// </summary>
        private void AddDevices(EBuddyData BuddyIn)
        {
            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Inductiekookplaat",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 0.5,
                Power = 1200,
                FactorInternalHeat = 0.09
            });

            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Elektrische oven",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 0.25,
                Power = 1800,
                FactorInternalHeat = 0.17
            });

            // UseType and Use are not set, so the fridge keeps the constructor defaults of Number
            // and 0 alongside Continuously.
            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Koelkast",
                UseFrequency = DeviceUseFrequencyEnum.Continuously,
                Power = 50,
                FactorInternalHeat = 1.0
            });

            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Televisie",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 3.5,
                Power = 70,
                FactorInternalHeat = 1.0
            });

            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Laptop",
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 2,
                Power = 40,
                FactorInternalHeat = 1.0
            });

            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Wasmachine",
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                UseType = DeviceUseTypeEnum.Number,
                Use = 8,
                Energy = 0.9,
                FactorInternalHeat = 0.15,
                Water = 55
            });

            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Vaatwasser",
                UseFrequency = DeviceUseFrequencyEnum.Weekly,
                UseType = DeviceUseTypeEnum.Number,
                Use = 6,
                Energy = 0.95,
                FactorInternalHeat = 0.25,
                Water = 18
            });

            // 13 hours a year at 2700 W comes to 35.1 kWh for the year.
            BuddyIn.Devices.Add(new EBuddyDevice()
            {
                Description = "Zonnebank",
                UseFrequency = DeviceUseFrequencyEnum.Yearly,
                UseType = DeviceUseTypeEnum.Hours,
                Use = 13,
                Power = 2700,
                FactorInternalHeat = 1.0
            });

        }
    }
}
