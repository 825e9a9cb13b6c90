/*
 * Carries the adjustable parameters of a maatwerkadvies run as settable properties and implements
 * IMWAData, so the values can be read through that interface. Only the four climate series get a
 * value in the constructor. They are empty arrays rather than null, so a reader can check Length
 * without a null test. All numbers and flags start at their type's default.
 */
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Parameters of a custom advice (maatwerkadvies) calculation: setpoints, corrections, use and
    /// climate. Numbers start at 0; the climate series start empty, which means the standard
    /// climate data of the calculation is used.
    /// </summary>
    public class MWAData : CYMELIA.RegelgevingDienst.IMWAData
    {
        public MWAData()
        {
            // A zero length tells an unset series apart from one whose months hold real values,
            // including 0.
            OutsideTemperature = new double[0];
            OutsideTemperatureSummerNight = new double[0];
            SolarRadiationHorizontal = new double[0];
            WindSpeed = new double[0];
        }

        /// <summary>
        /// The setpoints and corrections in this block are not checked or limited here, so any
        /// double is stored as given.
        /// </summary>
        public double SetpointCooling { get; set; }
        public double SetpointCoolingReductionDays { get; set; }
        public double SetpointHeating { get; set; }
        public double SetpointHeatingReductionDay { get; set; }
        public double SetpointHeatingReductionWeekend { get; set; }
        public double SetpointHeatingReductionHours { get; set; }
        public double SetpointHeatingReductionDays { get; set; }
        public double PartModeratelyHeated { get; set; }
        public double TimeModeratelyHeated { get; set; }
        public double InternalHeatExchange { get; set; }
        /// <summary>
        /// A whole number, unlike AveragePeoplePresent further down, which takes fractions.
        /// </summary>
        public int NumberOfPeople { get; set; }
        public double HotWaterNeed { get; set; }
        public double InternalHeat { get; set; }
        public double CorrectionResidentialOccupation { get; set; }
        public double CorrectionInfiltration { get; set; }
        public double CorrectionSystemVentilation { get; set; }
        public double CorrectionPurgeVentilation { get; set; }
        public double DeltaOutsideTemperature { get; set; }
        public double CorrectionSolarRadiation { get; set; }
        public double DeltaHeatResistance { get; set; }
        public double AbsorptionFactorOpaqueParts { get; set; }
        public double PartPipingUnheatedSpaces { get; set; }
        public double MaximumEmissionLossHeating { get; set; }
        public double MaximumEmissionLossCooling { get; set; }
        public double CorrectionThermalBridges { get; set; }
        public double CorrectionVerticalConduits { get; set; }
        public double CorrectionHeatResistanceWindowDoor { get; set; }
        public double CorrectionUtilizationFactorHeating { get; set; }
        public double CorrectionFactorAOR { get; set; }

        /// <summary>
        /// These series have no fixed length here, so a caller can assign any length.
        /// </summary>
        public double[] OutsideTemperature { get; set; }
        public double[] OutsideTemperatureSummerNight { get; set; }
        public double[] SolarRadiationHorizontal { get; set; }
        public double[] WindSpeed { get; set; }

        /// <summary>
        /// The use values in this block, like the rest, start at 0 until set.
        /// </summary>
        public double GasUseCooking { get; set; }
        public double ElectricityUseDevices { get; set; }
        public double PartElectricityInternalHeat { get; set; }
        public double CorrectionOccupationTime { get; set; }
        public double AveragePeoplePresent { get; set; }
        public double AverageHeatProductionPeople { get; set; }
        public double SpecificInternalHeatDevices { get; set; }
        public double LightingOnDaytime { get; set; }
        public double LightingOnEveningNight { get; set; }
        /// <summary>
        /// Defaults to false until it is set.
        /// </summary>
        public bool UseAdjustedInternalTemperatureFloor { get; set; }
    }
}
