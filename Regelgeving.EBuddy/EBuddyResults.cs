/*
 * Output container that implements IEBuddyResults. It holds twelve-entry double arrays, matching
 * the twelve entries of Constants.DaysPerMonth, and string-keyed dictionaries of yearly totals per
 * use or per device. The test sums the twelve entries of ElectricityDevices, ElectricityLighting
 * and WaterTotal from the calculation result to check yearly figures.
 */
using System.Collections.Generic;

namespace Regelgeving.EBuddy
{
    public class EBuddyResults : CYMELIA.RegelgevingDienst.IEBuddyResults
    {
        public EBuddyResults()
        {
            // Each array is allocated at length 12 and filled with zeros, so a sum over a fresh
            // instance gives 0 and indexes 0 to 11 are always valid.
            CO2Total = new double[12];
            ElectricityDevices = new double[12];
            ElectricityLighting = new double[12];
            GasDevices = new double[12];
            ElectricityTotal = new double[12];
            GasTotal = new double[12];
            ExternalHeatTotal = new double[12];
            BiomassTotal = new double[12];
            WaterTotal = new double[12];
            ProductionTotal = new double[12];
            
            // The dictionaries start empty. Reading a key that was never added through the indexer
            // throws KeyNotFoundException, so use TryGetValue when a use may be absent.
            YearlyGasPerUse      = new Dictionary<string, double>();
            YearlyElectricityPerUse = new Dictionary<string, double>();
            YearlyExternalHeatPerUse = new Dictionary<string, double>();
            YearlyExternalColdPerUse = new Dictionary<string, double>();
            YearlyBiomassPerUse    = new Dictionary<string, double>();
            YearlyWaterPerUse = new Dictionary<string, double>();

            YearlyElectricityPerDevice = new Dictionary<string, double>();

        }
        public double[] CO2Total { get; set; }
        public double[] ElectricityDevices { get; set; }
        public double[] ElectricityLighting { get; set; }
        public double[] GasDevices { get; set; }

        public double[] ElectricityTotal { get; set; }
        public double[] GasTotal { get; set; }
        public double[] ExternalHeatTotal { get; set; }
        public double[] BiomassTotal { get; set; }
        public double[] WaterTotal { get; set; }
        public double[] ProductionTotal { get; set; }

        public Dictionary<string, double> YearlyGasPerUse { get; set; }
        public Dictionary<string, double> YearlyElectricityPerUse { get; set; }
        public Dictionary<string, double> YearlyExternalHeatPerUse { get; set; }
        public Dictionary<string, double> YearlyExternalColdPerUse { get; set; }
        public Dictionary<string, double> YearlyBiomassPerUse { get; set; }
        public Dictionary<string, double> YearlyWaterPerUse { get; set; }

        public Dictionary<string, double> YearlyElectricityPerDevice { get; set; }

    }
}
