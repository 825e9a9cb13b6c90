/*
 * Collects the MWA input and correction values for an NTA8800 calculation from the building model
 * into one MWAData object, together with a list of validation errors. AnalyseParametersMWA is the
 * only public entry point. It resets the shared static result list and finds the building. It then
 * fills the data in a fixed order: environment, building, the single calculation zone, each usage
 * function with its persons, and finally the ventilation system of the first climate zone. The
 * Collect methods write straight into the shared MWAData, so a later step overwrites any field an
 * earlier step already set. Messages go through GenerateError into the static list, which exists
 * only once AnalyseParametersMWA has created it.
 */
using Regelgeving.NTA8800Data;
using LorsaLin;
using GalreLin;
using DhGebouwModel;
using System;
using System.Linq;
using Regelgeving.Common;
using Regelgeving.CommonData;
using static Regelgeving.ValidatieResultaatEnum;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Analysis parameters
    /// </summary>
    public class MaatwerkadviesAnalysis
    {
        /// <summary>
        /// Shared by every method in the class. Each AnalyseParametersMWA call replaces it and
        /// hands it out through the out parameter, so GenerateError and GenerateWarning must only
        /// run after that call has created it.
        /// </summary>
        private static RegelgevingValidatie mResults;
        private const String cNTA8800 = "NTA8800";
        private const String cNTA8800ANALYSIS = "maatwerkadvies analyse";
        /// <summary>
        /// Returns null when the model is missing or no building can be found. In every other case
        /// it returns an MWAData object, even when zone errors were recorded, so callers must check
        /// results as well as the return value.
        /// </summary>
        public static MWAData AnalyseParametersMWA(DhInstantiesModel model, NTA8800Building building, out RegelgevingValidatie results)
        {
            // A fresh list for each call, so later calls no longer write to the list handed out by
            // an earlier call.
            mResults = new RegelgevingValidatie();
            MWAData parametersMWA = null;

            if (model == null)
            {
                GenerateError($"Geen model gevonden om door te rekenen", null);
            }
            else
            {
                // The building id held by the NTA8800 building is used first; only an empty Guid
                // falls back to looking the building up in the model.
                var buildingId = building.BuildingId;
                if (buildingId == Guid.Empty)
                {
                    buildingId = Analysis.GetBuildingId(model);
                }
                if (buildingId != Guid.Empty)
                {
                    parametersMWA = new MWAData();
                    // Environment and building values are read before the zone count is checked,
                    // so they are filled even when a zone error follows.
                    CollectEnvironmentParameters(model, parametersMWA);
                    CollectBuildingParameters(model, parametersMWA, buildingId);

                    DhBasisGuidLijst zoneId = Analysis.CollectBuildingCalculationZones(model, buildingId);
                    // Only exactly one calculation zone is handled. With zero or several zones,
                    // the zone, function and person values stay at their MWAData defaults and an
                    // error naming the building is recorded.
                    if (zoneId.Count == 1)
                    {
                        CollectZoneParameters(model, parametersMWA, zoneId[0]);
                        // Every usage function under the zone writes to the same MWAData fields,
                        // so a field written by several functions ends with the last one's value.
                        // CollectPersonParameters runs after CollectFunctionParameters so that its
                        // per-person hot water need replaces the function's value whenever people
                        // are found.
                        foreach (Guid functionId in model.GeefRuimtegroepSubRuimtegroepen(zoneId[0]))
                        {
                            if (RegelgevingDataExtractor.IsGebruiksfunctie(model, functionId))
                            {
                                CollectFunctionParameters(model, parametersMWA, functionId);
                                CollectPersonParameters(model, parametersMWA, functionId);
                            }
                        }
                    }
                    else if (zoneId.Count == 0)
                    {
                        GenerateError($"Geen rekenzone gevonden", buildingId);
                    }
                    else
                    {
                        GenerateError($"Meer dan één rekenzone aangetroffen", buildingId);
                    }

                    // Se the uses gloabl ventilation, it has been verified that uses unique NTA8800 ventilation system
                    if (building.ClimateZones.Count > 0 && !string.IsNullOrWhiteSpace(building.ClimateZones[0].VentilationInput.Id))
                    {
                        // Only the first climate zone's ventilation input is used. Its Id must be
                        // Guid text, because the Guid constructor throws FormatException on
                        // anything else, and an empty Guid skips the ventilation values.
                        var systemId = new Guid(building.ClimateZones[0].VentilationInput.Id);
                        if (systemId != Guid.Empty)
                        {
                            CollectVentilationParameters(model, parametersMWA, systemId);
                        }
                    }
                }
                else
                {
                    GenerateError($"Geen gebouw gevonden om door te rekenen", null);
                }
            }
            // Assigned on every path, including the null-model one, so the caller always receives
            // the list of this call.
            results = mResults;

            return parametersMWA;
        }


        /// <summary>
        /// Collect all parameters relevant for occupancy and people
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        /// <param name="functionId"></param>
        static void CollectPersonParameters(DhInstantiesModel model, MWAData parametersMWA, Guid functionId)
        {
            // Counts every person of every activity in the function and sums their heat production
            // and hot water need, with 0 passed to ReadPropertyDouble as the default value.
            int aantalPersonen = 0;
            double aantalpersonenf = 0;
            double tapwater = 0;
            double warmteintern = 0;

            // Query Persons for each Activity Inside the Function (SubRuimtegroep)
            foreach (Guid activityId in model.GeefRuimtegroepAktiviteiten(functionId))
            {
                foreach (Guid personId in model.GeefAktiviteitPersonen(activityId))
                {
                    aantalPersonen++;
                    warmteintern += Analysis.ReadPropertyDouble(model, personId, Property.PersonAverageHeatProduction, 0, true);
                    tapwater += Analysis.ReadPropertyDouble(model, personId, Property.PersonHotWaterNeed, 0, true);
                }
            }

            aantalpersonenf = (double)aantalPersonen;
            // The values are per-person averages: two people producing 80 and 100 give an
            // InternalHeat of 90. With no people, all three fields keep their earlier values, such
            // as the HotWaterNeed written by CollectFunctionParameters.
            if (aantalpersonenf > 0)
            {
                parametersMWA.NumberOfPeople = aantalPersonen;
                parametersMWA.InternalHeat = warmteintern / aantalpersonenf;
                parametersMWA.HotWaterNeed = tapwater / aantalpersonenf;
            }

        }


        /// <summary>
        /// Include all MWA related to ventilation system
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        /// <param name="ventSysId"></param>
        static void CollectVentilationParameters(DhInstantiesModel model, MWAData parametersMWA, Guid ventSysId)
        {
            // NTA8800 - Manual WKO - BuildingPartMWA
            parametersMWA.CorrectionSystemVentilation = Analysis.ReadPropertyDouble(model, ventSysId, Property.BuildingPartMWACorrectionSystemVentilation, 0, true);
            // Both corrections are read from the ventilation system instance whose id came from
            // the first climate zone, not from the zone or the building.
            parametersMWA.CorrectionPurgeVentilation = Analysis.ReadPropertyDouble(model, ventSysId, Property.BuildingPartMWACorrectionPurgeVentilation, 0, true);
        }

        /// <summary>
        /// Include all MWA parameters relative to the Function Zone
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        /// <param name="functionId"></param>
        static void CollectFunctionParameters(DhInstantiesModel model, MWAData parametersMWA, Guid functionId)
        {
            // Read for every function passed in, whatever its kind.
            parametersMWA.CorrectionThermalBridges = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWACorrectionThermalBridges, 0, true);

            // A function for which IsWoonfunctie holds takes only this branch, so it gets no
            // occupation, lighting, people heat or hot water values. The other branch sets
            // GasUseCooking back to 0, so a value from an earlier residential function does not
            // remain.
            if (RegelgevingDataExtractor.IsWoonfunctie(model, functionId))
            {
                parametersMWA.GasUseCooking = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAGasUseCooking, 0, true);
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(model, functionId))
            {
                parametersMWA.GasUseCooking = 0.0;
                parametersMWA.CorrectionOccupationTime = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWACorrectionOccupationTime, 0, true);
                parametersMWA.AveragePeoplePresent = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAAveragePeoplePresent, 0, true);
                parametersMWA.AverageHeatProductionPeople = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAAverageHeatProductionPeople, 0, true);
                parametersMWA.SpecificInternalHeatDevices = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAAverageHeatProductionDevices, 0, true);
                parametersMWA.LightingOnDaytime = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAOnTimeDay, 0, true);
                parametersMWA.LightingOnEveningNight = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWAOnTimeNight, 0, true);
                parametersMWA.HotWaterNeed = Analysis.ReadPropertyDouble(model, functionId, Property.RoomGroupMWASpecHotWaterNeed, 0, true);
            }
        }

        /// <summary>
        /// Include all MWA parameters relative to the Calculation Zone.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        /// <param name="zoneId"></param>
        static void CollectZoneParameters(DhInstantiesModel model, MWAData parametersMWA, Guid zoneId)
        {
            parametersMWA.CorrectionVerticalConduits = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWACorrectionVerticalConduits, 0, true);
            // The only value here read through ReadPropertyPercentage instead of
            // ReadPropertyDouble.
            parametersMWA.PartModeratelyHeated = Analysis.ReadPropertyPercentage(model, zoneId, Property.RoomGroupPercentageUnheated, 0);

            // Cooling
            parametersMWA.SetpointCooling = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWASetpointCooling, 0, true);
            parametersMWA.SetpointCoolingReductionDays = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWASetpointReductionCoolingWeekend, 0, true);

            // Heating
            parametersMWA.SetpointHeating = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupThermostatSetting, 0, true);
            // The base heating setpoint comes from the regular thermostat setting and the
            // reduction hours from the night-reduction property, while the day and weekend
            // reductions come from MWA-specific properties.
            parametersMWA.SetpointHeatingReductionDay = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWAReducedSetpointDay, 0, true);
            parametersMWA.SetpointHeatingReductionWeekend = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWAReducedSetpointWeekend, 0, true);
            parametersMWA.SetpointHeatingReductionHours = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupThermostatNightReduction, 0, true);
            parametersMWA.SetpointHeatingReductionDays = Analysis.ReadPropertyDouble(model, zoneId, Property.RoomGroupMWASetpointReductionWeekend, 0, true);
        }

        /// <summary>
        /// Include all MWA paramters relative to the Building.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        /// <param name="buildingId"></param>
        static void CollectBuildingParameters(DhInstantiesModel model, MWAData parametersMWA, Guid buildingId)
        {
            // These RoomGroup properties are read from the building instance itself, not from a
            // room group.
            parametersMWA.DeltaHeatResistance = Analysis.ReadPropertyDouble(model, buildingId, Property.RoomGroupMWADeltaHeatResistance, 0, true);
            parametersMWA.CorrectionHeatResistanceWindowDoor = Analysis.ReadPropertyDouble(model, buildingId, Property.RoomGroupMWACorrectionHeatResistanceWindowDoor, 0, true);
            parametersMWA.InternalHeatExchange = Analysis.ReadPropertyDouble(model, buildingId, Property.RoomGroupMWAInternalHeatExchange, 0, true);
            parametersMWA.CorrectionFactorAOR = Analysis.ReadPropertyDouble(model, buildingId, Property.RoomGroupMWAReductionFactorAOR, 0, true);
        }

        /// <summary>
        /// Include all MWA parameters from Environment.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parametersMWA"></param>
        static void CollectEnvironmentParameters(DhInstantiesModel model, MWAData parametersMWA)
        {
            // Environment
            Guid environmentId = Analysis.GetEnvironmentId(model);
            // Without an environment instance, all weather fields keep their MWAData defaults and
            // no temperature check is made.
            if (environmentId != Guid.Empty)
            {
                // Lowercased so the comparisons below ignore case; a missing property gives the
                // empty default, which also skips the series.
                string weatherStation = Analysis.ReadPropertyString(model, environmentId, Property.RoomGroupWeatherStation, "").ToLower();

                // If not exists or equals nta8800 --> Do not fill with property string as-is
                if (!string.IsNullOrEmpty(weatherStation) && !string.Equals(weatherStation,"nta8800") && !string.Equals(weatherStation,"nen5600"))
                {
                    // Get weather stations properties string as array
                    parametersMWA.OutsideTemperature = Analysis.ReadPropertyStringAsArray(model, environmentId, Property.RoomGroupTe, ';');
                    // Each weather series is a ';'-separated property turned into an array by
                    // ReadPropertyStringAsArray; the urban heat delta below is a single number
                    // instead.
                    parametersMWA.OutsideTemperatureSummerNight = Analysis.ReadPropertyStringAsArray(model, environmentId, Property.RoomGroupTzom, ';');
                    parametersMWA.WindSpeed = Analysis.ReadPropertyStringAsArray(model, environmentId, Property.RoomGroupWnd, ';');
                    parametersMWA.SolarRadiationHorizontal = Analysis.ReadPropertyStringAsArray(model, environmentId, Property.RoomGroupQhor, ';');
                    parametersMWA.DeltaOutsideTemperature = Analysis.ReadPropertyDouble(model, environmentId, Property.RoomGroupDeltaUrbanHeatEffect, 0, true);
                }
                // This check runs whether or not the series were read above, so OutsideTemperature
                // must be non-null even while it holds its default. Any value above 99, such as
                // 100, records one error against the environment.
                if (parametersMWA.OutsideTemperature.Any(x => x > 99))
                {
                    GenerateError($"Een gemiddelde buitentemperatuur hoger dan 99 graden wordt niet ondersteund", environmentId);
                }
            }
        }

        /// <summary>
        /// Add error info to the result structure.
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="InstanceId"></param>
        private static void GenerateError(string Message, object InstanceId)
        {
            // Appends to the list of the current AnalyseParametersMWA call and throws nothing, so
            // collection carries on after an error.
            mResults.Items.Add(new RegelgevingValidatieItem(Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId));
        }

        /// <summary>
        /// Add warning info to the result structure.
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="InstanceId"></param>
        private static void GenerateWarning(string Message, object InstanceId)
        {
            mResults.Items.Add(new RegelgevingValidatieItem(Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId));
        }
    }
}
