/*
 * Describes calculation inputs as get/set properties only: heating and cooling setpoints with
 * their reduction periods, occupancy and internal heat, correction factors, climate series and
 * device use. Implementers store and return the values; no property computes anything, and the
 * interface fixes neither units nor ranges.
 */
namespace CYMELIA.RegelgevingDienst
{
    public interface IMWAData
    {
        double SetpointCooling { get; set; }
        double SetpointCoolingReductionDays { get; set; }
        double SetpointHeating { get; set; }
        double SetpointHeatingReductionDay { get; set; }
        double SetpointHeatingReductionWeekend { get; set; }
        double SetpointHeatingReductionHours { get; set; }
        double SetpointHeatingReductionDays { get; set; }
        double PartModeratelyHeated { get; set; }
        double TimeModeratelyHeated { get; set; }
        double InternalHeatExchange { get; set; }
        /// <summary>
        /// This is the only integer property; the average number of people present is a separate
        /// double.
        /// </summary>
        int NumberOfPeople { get; set; }
        double HotWaterNeed { get; set; }
        double InternalHeat { get; set; }
        double CorrectionResidentialOccupation { get; set; }
        double CorrectionInfiltration { get; set; }
        double CorrectionSystemVentilation { get; set; }
        double CorrectionPurgeVentilation { get; set; }
        double DeltaOutsideTemperature { get; set; }
        double CorrectionSolarRadiation { get; set; }
        double DeltaHeatResistance { get; set; }
        double AbsorptionFactorOpaqueParts { get; set; }
        double PartPipingUnheatedSpaces { get; set; }
        double MaximumEmissionLossHeating { get; set; }
        double MaximumEmissionLossCooling { get; set; }

        double CorrectionThermalBridges { get; set; }
        double CorrectionVerticalConduits { get; set; }
        double CorrectionHeatResistanceWindowDoor { get; set; }
        double CorrectionUtilizationFactorHeating { get; set; }
        double CorrectionFactorAOR { get; set; }

        /// <summary>
        /// Unlike the scalar properties around them, these four series are arrays whose length the
        /// interface does not fix, so callers should check the length before indexing.
        /// </summary>
        double[] OutsideTemperature { get; set; }
        double[] OutsideTemperatureSummerNight { get; set; }
        double[] SolarRadiationHorizontal { get; set; }
        double[] WindSpeed { get; set; }

        double GasUseCooking { get; set; }
        double ElectricityUseDevices { get; set; }
        double PartElectricityInternalHeat { get; set; }
        double CorrectionOccupationTime { get; set; }
        double AveragePeoplePresent { get; set; }
        double AverageHeatProductionPeople { get; set; }
        double SpecificInternalHeatDevices { get; set; }
        double LightingOnDaytime { get; set; }
        double LightingOnEveningNight { get; set; }

        /// <summary>
        /// The only boolean member, so it acts as an on/off choice rather than a quantity.
        /// </summary>
        bool UseAdjustedInternalTemperatureFloor { get; set; }
    }
};
