/*
 * Two NUnit tests build a building from scratch with SetupBuilding and run the HotWaterCalculation
 * steps in their dependency order: demand, system fractions, CalculateStep1, solar for one climate
 * zone, auxiliary energy, booster heat pumps and generation. Neither test asserts a value; each
 * passes when no step throws.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using NUnit.Framework;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800;
using System.Xml.Serialization;

namespace Regelgeving.NTA8800.NunitTests.HotWaterDemo
{
    public class HotWater
    {
        [Test]
        public void Calculate()
        {
            var sb = new SetupBuilding();
            sb.ByScratch();
            var Kantoor0 = sb.CreateClimateZone();
            sb.CrateCalculationZones(Kantoor0, false);
            var CalcZone = sb.CreateCalculationZone(100, Kantoor0);
            // A non-domestic zone sends demand through the UsageFunctions path.
            CalcZone.IsDomesticFunction = false;
            var HW = sb.CreateHotWaterConfiguration(Kantoor0);


            HotWaterCalculation hwc = new HotWaterCalculation(sb.Building);
            hwc.CalculateHotWaterRequirement();
            hwc.CalculateSystemFraction();
            hwc.CalculateStep1();
            hwc.CalculateSolarWaterHeater(Kantoor0);
            hwc.CalculateAuxilaryEnergyUse();
            hwc.CalculateBoosterHeatPump();
            hwc.CalculateHeatGeneration();
        }
    

        [Test]
        public void Calculate2()
        {
            var sb = new SetupBuilding();
            sb.ByScratch();
            var Kantoor0 = sb.CreateClimateZone();
            sb.CrateCalculationZones(Kantoor0, false);

            var Appartementen = sb.CreateClimateZone();
            sb.CrateCalculationZones(Appartementen, false);
            // A domestic zone of 232 takes the dwelling-based demand formula.
            var AppCalcZone = sb.CreateCalculationZone(232, Appartementen);
            AppCalcZone.IsDomesticFunction = true;

            HotWaterCalculation hwc = new HotWaterCalculation(sb.Building);
            hwc.CalculateHotWaterRequirement();
            hwc.CalculateSystemFraction();
            hwc.CalculateStep1();
            // Solar heaters are calculated only for Kantoor0, not for Appartementen.
            hwc.CalculateSolarWaterHeater(Kantoor0);
            hwc.CalculateAuxilaryEnergyUse();
            hwc.CalculateBoosterHeatPump();
            hwc.CalculateHeatGeneration();

        }
    }
}
