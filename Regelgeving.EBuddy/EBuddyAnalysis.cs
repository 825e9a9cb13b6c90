/*
 * Builds eBuddy input from a building instance model and reports problems as validation items
 * instead of throwing. AnalyseBuildingModel resets the static result list and calls
 * CollectBuildingInformation. That method resolves one building and requires exactly one
 * calculation zone, then runs three collectors on that zone. CollectSpecificInput reads thermostat
 * settings and household chores, CollectDevicesAndLights walks each room's parts, and
 * CollectPeople walks activities down to persons. The device path goes through
 * CreateAndReadDevice, which fills gaps from TableDeviceDefaults and rescales yearly, manufacturer
 * or per-use figures to the use frequency chosen for the device. Every collector reports through
 * GenerateError into the one static list that the entry method hands back.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using GalreLin;
using DhGebouwModel;
using DorviNo;
using Regelgeving;
using Regelgeving.Common;

namespace Regelgeving.EBuddy
{
    /// <summary>
    /// Implementation layer for input of Regelgeving.EBuddy
    /// Used for converting the Regelgeving.Bouw model to the Regelgeving.EBuddy model.
    /// Is completely seperated from any profession.
    /// </summary>
    public static class EBuddyAnalysis
    {
        /// <summary>
        /// The single validation list for the whole class. Every call shares this one field, and
        /// AnalyseBuildingModel replaces it at the start of each run, so the items returned belong
        /// to the latest run only.
        /// </summary>
        private static RegelgevingValidatie mResults;
        /// <summary>
        /// Source and category labels written into every validation item that GenerateError and
        /// GenerateWarning create.
        /// </summary>
        private const string cEBUDDY = "eBuddy";
        private const string cEBUDDYANALYSIS = "eBuddy analyse";

        /// <summary>
        /// Entry method performing analysis to retrieve eBuddy input data.
        /// </summary>
        /// <param name="Model">The Regelgeving.GebouwModel.</param>
        /// <param name="BuildingId">The building id.</param>
        /// <param name="Results">Returned validation results.</param>
        /// <returns>EBuddyData.</returns>
        public static EBuddyData AnalyseBuildingModel(DhInstantiesModel Model, Guid BuildingId, out RegelgevingValidatie Results)
        {
            // An out parameter must be assigned on every path. This instance is replaced by
            // mResults before the method returns.
            Results = new RegelgevingValidatie();
            // The shared list is reset before any collector runs, so errors from an earlier call
            // are not returned again.
            mResults = new RegelgevingValidatie();
            // A null model only records an error and does not return early. Collection still runs
            // with the null model.
            if (Model == null) GenerateError("Geen model gevonden om door te rekenen");

            // Initialize, check and collect data
            EBuddyData result = CollectBuildingInformation(Model, BuildingId);

            // The list filled by GenerateError during collection is what the caller receives.
            Results = mResults;
            return result;
        }

        #region Collecting Building Information

        /// <summary>
        /// Always returns a new EBuddyData. When no building or zone can be resolved it stays at
        /// its defaults and the reason is recorded as an error rather than thrown.
        /// </summary>
        private static EBuddyData CollectBuildingInformation(DhInstantiesModel Model, Guid BuildingId)
        {
            EBuddyData result = new EBuddyData();

            // An empty id lets the model supply the building. The id is re-checked below, because
            // that lookup can also give an empty id.
            if (BuildingId == Guid.Empty)
                BuildingId = Analysis.GetBuildingId(Model);

            if (BuildingId != Guid.Empty)
            {
                DhBasisGuidLijst zoneIds = Analysis.CollectBuildingCalculationZones(Model, BuildingId);

                // Exactly one calculation zone is accepted. With zero or several zones none of the
                // collectors run and only an error is recorded against the building id.
                if (zoneIds.Count == 1)
                {
                    // All three collectors write into the same result object for the same zone id.
                    CollectSpecificInput(Model, result, zoneIds[0]);
                    CollectDevicesAndLights(Model, result, zoneIds[0]);
                    CollectPeople(Model, result, zoneIds[0]);
                }
                else if (zoneIds.Count == 0)
                    GenerateError("Geen rekenzone gevonden", BuildingId);
                else
                    GenerateError("Meer dan één rekenzone aangetroffen", BuildingId);
            }
            else
                GenerateError("Geen gebouw gevonden om door te rekenen");

            return result;
        }

        /// <summary>
        /// Collect all people in the room-group structure.
        /// </summary>
        /// <param name="Model">The model</param>
        /// <param name="BuddyInput">The ebuddy input data</param>
        /// <param name="ZoneId">The calcuation zone id.</param>
        private static void CollectPeople(DhInstantiesModel Model, EBuddyData BuddyInput, Guid ZoneId)
        {
            // Three nested levels are walked: the zone's sub room-groups, each group's activities,
            // and each activity's persons. A person reached through several activities is added
            // once per activity.
            foreach (Guid levelId in Model.GeefRuimtegroepSubRuimtegroepen(ZoneId))
            {
                foreach (Guid activityId in Model.GeefRuimtegroepAktiviteiten(levelId))
                {
                    foreach (Guid personId in Model.GeefAktiviteitPersonen(activityId))
                    {
                        // Missing properties read as 0. A person with no count is then skipped
                        // below, and missing hours become 0 hours present.
                        double hoursPresent = Analysis.ReadPropertyDouble(Model, personId, "gemiddeld aantal uren thuis per dag", 0);
                        double numberOfPeople = Analysis.ReadPropertyDouble(Model, personId, "aantal", 0);
                        // The age stays -1 when the person fits none of the four categories, and
                        // -1 is passed unchanged to the heat production lookup.
                        int age = -1;
                        double heatProduction = 0;
                        // Only entries with a positive count are added. A count of 0 or a missing
                        // count leaves the person out entirely.
                        if (numberOfPeople > 0)
                        {
                            // The categories are tested in the order senior, adult, young person,
                            // child, and the first match sets a fixed age of 66, 36, 16 or 6.
                            if (RegelgevingDataExtractor.IsSenior(Model, personId))
                                age = 66;
                            else if (RegelgevingDataExtractor.IsVolwassene(Model, personId))
                                age = 36;
                            else if (RegelgevingDataExtractor.IsJongere(Model, personId))
                                age = 16;
                            else if (RegelgevingDataExtractor.IsKind(Model, personId))
                                age = 6;
                            heatProduction = Calculation.DetermineHeatProductionPerson(age);

                            // The bathing and showering fields are set to 0 here, because showers
                            // and baths are collected separately as devices from the rooms.
                            BuddyInput.People.Add(
                                new EBuddyPerson()
                                {
                                    Name = Model.GeefInstantieNaam(personId),
                                    NumberOfPeople = numberOfPeople,
                                    Age = age,
                                    BathsWeekly = 0,
                                    HoursPresent = hoursPresent,
                                    ShowerDuration = 0,
                                    ShowersWeekly = 0,
                                    HeatProduction = heatProduction,
                                }
                            );
                        }
                    }

                }
            }
            // The check runs after all loops, so it fires when every person had a count of 0 as
            // well as when none exist.
            if (BuddyInput.People.Count <= 0) GenerateError("Geen personen gevonden");
        }

        /// <summary>
        /// Collect the more general items in the room-group structure.
        /// </summary>
        /// <param name="Model">The model</param>
        /// <param name="BuddyInput">The ebuddy input data</param>
        /// <param name="ZoneId">The calcuation zone id.</param>
        private static void CollectSpecificInput(DhInstantiesModel Model, EBuddyData BuddyInput, Guid ZoneId)
        {
            // All zone settings default to 0 when missing.
            var temperatureHeatingHigh = Analysis.ReadPropertyDouble(Model, ZoneId, Property.RoomGroupThermostatSetting, 0, true);
            var heatingReductionDays = Analysis.ReadPropertyDouble(Model, ZoneId, Property.RoomGroupThermostatReduction, 0, true);
            var heatingReductionHours = Analysis.ReadPropertyDouble(Model, ZoneId, Property.RoomGroupThermostatNightReduction, 0, true);
            var fractionPartUnheated = Analysis.ReadPropertyPercentage(Model, ZoneId, Property.RoomGroupPercentageUnheated, 0);
            // The heating setpoint has a floor of 17. A missing setpoint (0) or a value of 15 both
            // become 17.
            if (temperatureHeatingHigh < 17) temperatureHeatingHigh = 17;

            BuddyInput.FractionPartUnheated = fractionPartUnheated;
            BuddyInput.TemperatureHeatingHigh = temperatureHeatingHigh;
            BuddyInput.HeatingReductionHours = heatingReductionHours;
            // Reduction days are divided by 52 before storing. For example, 104 is stored as 2.0.
            BuddyInput.HeatingReductionDays = heatingReductionDays/52.0;


            // Only sub room-groups with a dwelling function contribute. With several such groups
            // the three chore devices are assigned again each time, so the last group wins instead
            // of values adding up.
            foreach (Guid subLevelId in Model.GeefRuimtegroepSubRuimtegroepen(ZoneId))
            {
                // Determine Wet cleaning
                if (RegelgevingDataExtractor.IsWoonfunctie(Model, subLevelId))
                {
                    var numberOfWetCleaningsPerWeek = Analysis.ReadPropertyDouble(Model, subLevelId, Property.RoomGroupWeeklyWetCleaning, 0, true);
                    // The wet-cleaning device uses fixed values: one use per week, 5.3 water per
                    // use and half of its heat counted as internal.
                    var device = new EBuddyDevice()
                        {
                            Description = "nat reinigen",
                            Use = 1,
                            UseType = DeviceUseTypeEnum.Number,
                            UseFrequency = DeviceUseFrequencyEnum.Weekly,
                            FactorInternalHeat = 0.5,
                            Water = 5.3,
                        };
                    BuddyInput.WetCleaning = device;


                    // Hand dish washing takes its weekly count from the model, with fixed water
                    // and heat factors.
                    var numberOfHandWashes = Analysis.ReadPropertyDouble(Model, subLevelId, Property.RoomGroupHandWashDishes, 0, true);
                    device = new EBuddyDevice()
                        {
                            Description = "handafwas",
                            Use = numberOfHandWashes,
                            UseType = DeviceUseTypeEnum.Number,
                            UseFrequency = DeviceUseFrequencyEnum.Weekly,
                            FactorInternalHeat = 0.1,
                            Water = 3.5,
                        };
                    BuddyInput.HandWashDishes = device;

                    // This count comes from the hand-washing property and is stored as
                    // HandWashing, despite the variable's name.
                    var numberOfHandWashingDishes = Analysis.ReadPropertyDouble(Model, subLevelId, Property.RoomGroupHandWashing, 0, true);
                    device = new EBuddyDevice()
                        {
                            Description = "handwas",
                            Use = numberOfHandWashingDishes,
                            UseType = DeviceUseTypeEnum.Number,
                            UseFrequency = DeviceUseFrequencyEnum.Weekly,
                            FactorInternalHeat = 0,
                            Water = 1.3,
                        };
                    BuddyInput.HandWashing = device;
                }
            }
        }

        /// <summary>
        /// Collect devices and lights in the structure starting from the room-group.
        /// </summary>
        /// <param name="Model">The model</param>
        /// <param name="BuddyInput">The ebuddy input data</param>
        /// <param name="ZoneId">The calculation zone id.</param>
        private static void CollectDevicesAndLights(DhInstantiesModel Model, EBuddyData BuddyInput, Guid ZoneId)
        {
            // These counters give the flush-limiter fraction over all toilet combinations in the
            // zone's rooms.
            int numToilets = 0;
            int numToiletsWithFlushers = 0;
            // Each part of a room is classified by the first test that matches: device, lighting,
            // shower, bath, then toilet combination. Parts matching none of these are ignored.
            foreach (Guid roomId in Analysis.CollectCalculationZoneRooms(Model, ZoneId))
            {
                foreach (Guid partId in Model.GeefRuimteOnderdelen(roomId))
                {
                    if (RegelgevingDataExtractor.IsApparaat(Model, partId))
                    {
                        // The device is added only when the reader returns a non-null object.
                        var device = CreateAndReadDevice(Model, partId);
                        if (device != null)
                            BuddyInput.Devices.Add(device);
                    }
                    else if (RegelgevingDataExtractor.IsVerlichting(Model, partId))
                    {
                        // The room is passed along because the light's internal heat factor
                        // depends on the room type.
                        var device = CreateAndReadLight(Model, roomId, partId);
                        if (device != null)
                            BuddyInput.Lights.Add(device);
                    }
                    else if (RegelgevingDataExtractor.IsDouche(Model, partId))
                    {
                        // Showers are read per shower-head sub-part. CreateAndReadShower returns
                        // null for heads with no weekly use, so unused heads add nothing.
                        foreach (Guid subpartId in Model.GeefOnderdeelSubOnderdelen(partId, StructureItem.PartShowerHead))
                        {
                            var device = CreateAndReadShower(Model, subpartId);
                            if (device != null)
                                BuddyInput.Showers.Add(device);
                        }
                    }
                    else if (RegelgevingDataExtractor.IsBad(Model, partId))
                    {
                        // Baths are read per bath-tub material of the part. Tubs with no weekly
                        // use give null and are skipped.
                        foreach (Guid materialId in Model.GeefOnderdeelMaterialen(partId, StructureItem.PartBathTub))
                        {
                            var device = CreateAndReadBath(Model, materialId);
                            if (device != null)
                                BuddyInput.Baths.Add(device);
                        }
                    }
                    else if (RegelgevingDataExtractor.IsToiletcombinatie(Model, partId))
                    {
                        numToilets++;
                        // The flush limiter is read by its literal property name, and a missing
                        // value counts as no limiter.
                        bool combihasFlusher = Analysis.ReadPropertyBool(Model, partId, "spoelbegrenzer", false);
                        if (combihasFlusher)
                            numToiletsWithFlushers++;
                    }
                }
                bool isKitchen = Analysis.ReadPropertyBool(Model, roomId, Property.RoomSpaceForCookingAppliance, false);
                // Every room yields a value here, because a missing use label falls to the middle
                // category in DetermineExtraUseDevices.
                double totalEnergyUse = DetermineExtraUseDevices(Model, roomId, isKitchen);
                // Values are combined as a maximum over rooms, not a sum. A kitchen room whose
                // value does not exceed the current kitchen maximum falls through to the
                // comparison with OtherDevices.
                if (isKitchen && totalEnergyUse > BuddyInput.OtherKitchenDevices.Energy)
                    BuddyInput.OtherKitchenDevices.Energy = totalEnergyUse;
                else if (totalEnergyUse > BuddyInput.OtherDevices.Energy)
                    BuddyInput.OtherDevices.Energy = totalEnergyUse;
            }

            // The fraction is set only when toilets were found, which avoids a division by zero.
            // For example, 2 of 3 toilets with limiters gives about 0.667; with none the existing
            // value stays.
            if (numToilets > 0)
                BuddyInput.ToiletFractionFlushLimiters = (double)numToiletsWithFlushers / (double)numToilets;

        }

        #endregion

        #region Collecting Building Information

        /// <summary>
        /// Maps the room's use label to a fixed figure: "intensief" gives 750 (kitchen) or 500, and
        /// "spaarzaam" gives 250 or 125. Any other text, including the empty default, gives 500 or
        /// 250. Matching is exact and case-sensitive.
        /// </summary>
        private static double DetermineExtraUseDevices(DhInstantiesModel Model, Guid RoomId, bool IsKitchen)
        {
            double result = 0;
            string useElectricalDevices = Analysis.ReadPropertyString(Model, RoomId, Property.RoomUseElectricalDevices, "");
            if (useElectricalDevices == "intensief")
                result = IsKitchen ? 750 : 500;
            else if (useElectricalDevices == "spaarzaam")
                result = IsKitchen ? 250 : 125;
            else
                result = IsKitchen ? 500 : 250;
            return result;
        }

        /// <summary>
        /// Returns null when weekly use is 0 or missing. Otherwise Use is average daily minutes,
        /// and the water flow is looked up from the head's flow class.
        /// </summary>
        private static EBuddyDevice CreateAndReadShower(DhInstantiesModel Model, Guid ShowerHeadId)
        {
            double weeklyUse = Analysis.ReadPropertyDouble(Model, ShowerHeadId, Property.PartWeeklyUse, 0, true);
            if (weeklyUse > 0)
            {
                double averageTime = Analysis.ReadPropertyDouble(Model, ShowerHeadId, Property.PartAverageUse, 0, true);
                EBuddyData.ShowerHeadFlowClassEnum showerHeadFlowClass = DetermineShowerHeadFlowClass(Model, ShowerHeadId);
                return new EBuddyDevice()
                {
                    Description = "douchen",
                    UseFrequency = DeviceUseFrequencyEnum.Daily,
                    UseType = DeviceUseTypeEnum.Minutes,
                    Use = weeklyUse * averageTime / 7.0,
                    Water = TableDeviceDefaults.ShowerHeadWaterFlow(showerHeadFlowClass),
                    FactorInternalHeat = 0.1,
                };
            }
            return null;
        }

        /// <summary>
        /// An explicit flow class letter takes priority. Only when the property is empty or
        /// whitespace is the head's material consulted.
        /// </summary>
        private static EBuddyData.ShowerHeadFlowClassEnum DetermineShowerHeadFlowClass(DhInstantiesModel Model, Guid ShowerHeadId)
        {
            EBuddyData.ShowerHeadFlowClassEnum result = EBuddyData.ShowerHeadFlowClassEnum.Unknown;
            string flowClass = Analysis.ReadPropertyString(Model, ShowerHeadId, Property.PartFlowClass, "");
            if (!string.IsNullOrWhiteSpace(flowClass))
            {
                // Letters are matched exactly and case-sensitively. Any other text leaves Unknown,
                // and the material is then not checked.
                switch (flowClass)
                {
                    case "Z":
                        result = EBuddyData.ShowerHeadFlowClassEnum.Z;
                        break;
                    case "A":
                        result = EBuddyData.ShowerHeadFlowClassEnum.A;
                        break;
                    case "S":
                        result = EBuddyData.ShowerHeadFlowClassEnum.S;
                        break;
                    case "B":
                        result = EBuddyData.ShowerHeadFlowClassEnum.B;
                        break;
                    case "C":
                        result = EBuddyData.ShowerHeadFlowClassEnum.C;
                        break;
                    case "D":
                        result = EBuddyData.ShowerHeadFlowClassEnum.D;
                        break;
                }
            }
            else
            {
                // Without a class letter, the material object decides the class: Waterbesparend
                // gives Z, Standaard gives S, and either Luxe variant gives C. Any other material
                // keeps Unknown.
                if (Model.GeefInstantieDeelObjectId(ShowerHeadId, DhDbKlasseEnum.Materiaal) == ODKM.Waterbesparend)
                    result = EBuddyData.ShowerHeadFlowClassEnum.Z;
                else if (Model.GeefInstantieDeelObjectId(ShowerHeadId, DhDbKlasseEnum.Materiaal) == ODKM.Standaard)
                    result = EBuddyData.ShowerHeadFlowClassEnum.S;
                else if (Model.GeefInstantieDeelObjectId(ShowerHeadId, DhDbKlasseEnum.Materiaal) == ODKM.LuxeRond
                      || Model.GeefInstantieDeelObjectId(ShowerHeadId, DhDbKlasseEnum.Materiaal) == ODKM.LuxeVierkant)
                    result = EBuddyData.ShowerHeadFlowClassEnum.C;
            }

            return result;
        }

        /// <summary>
        /// Returns null when weekly use is 0 or missing. A missing liquid content falls back to 120
        /// as the water per bath.
        /// </summary>
        private static EBuddyDevice CreateAndReadBath(DhInstantiesModel Model, Guid BathTubId)
        {
            double weeklyUse = Analysis.ReadPropertyDouble(Model, BathTubId, Property.MaterialWeeklyUse, 0, true);
            if (weeklyUse > 0)
            {
                double liquidContent = Analysis.ReadPropertyDouble(Model, BathTubId, Property.MaterialLiquidContent, 0, true);
                return new EBuddyDevice()
                {
                    Description = "baden",
                    UseFrequency = DeviceUseFrequencyEnum.Weekly,
                    UseType = DeviceUseTypeEnum.Number,
                    Use = weeklyUse, // Da
                    Water = liquidContent > 0 ? liquidContent : 120, // W
                    FactorInternalHeat = 0.2,
                };
            }
            return null;
        }

        /// <summary>
        /// Always returns a device. Use is hours per day and Power comes from the part's power
        /// property in watts.
        /// </summary>
        private static EBuddyDevice CreateAndReadLight(DhInstantiesModel Model, Guid RoomId, Guid SubPartId)
        {
            double dailyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartDailyUse, 0, true);
            double power = Analysis.ReadPropertyPowerW(Model, SubPartId, Property.PartPower, 0);
            // Internal heat is 1 in rooms where people stay, 0 in outdoor spaces, and 0.5 in any
            // other room.
            double factorInternalHeat = 0.5;
            if (RegelgevingDataExtractor.IsVerblijfsruimte(Model, RoomId))
                factorInternalHeat = 1;
            else if (RegelgevingDataExtractor.IsBuitenruimte(Model, RoomId) || RegelgevingDataExtractor.IsBuiten(Model, RoomId))
                factorInternalHeat = 0;
            return new EBuddyDevice()
            {
                Description = "verlichting",
                Use = dailyUse,
                UseType = DeviceUseTypeEnum.Hours,
                UseFrequency = DeviceUseFrequencyEnum.Daily,
                Power = power,
                FactorInternalHeat = factorInternalHeat,
            };
        }

        /// <summary>
        /// Splits cooking appliances from all other devices. Both branches assign a new device, and
        /// the non-cooking branch then picks a use frequency from the part's classification.
        /// </summary>
        private static EBuddyDevice CreateAndReadDevice(DhInstantiesModel Model, Guid SubPartId)
        {
            EBuddyDevice result = null;
            // Daily use, weekly use and power are read for every cooking appliance before its kind
            // is known.
            if (RegelgevingDataExtractor.IsKookApparaat(Model, SubPartId))
            {
                double dailyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartDailyUse, 0, true);
                double weeklyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartWeeklyUse, 0, true);
                double power = Analysis.ReadPropertyPowerW(Model, SubPartId, Property.PartPower, 0);
                double factorInternalHeat = 0;
                string description = "kookplaat";
                bool isElektrisch = true;
                // For electric hobs, induction hobs and electric ovens, a missing or non-positive
                // power is replaced by the table default for that kind. A cooking part matching
                // none of the five kinds keeps the read power, an internal heat factor of 0, the
                // description "kookplaat" and electric handling.
                if (RegelgevingDataExtractor.IsElektrischeKookplaat(Model, SubPartId))
                {
                    power = power <= 0 ? TableDeviceDefaults.Power(DeviceTypeEnum.ElectricCooker) : power;
                    factorInternalHeat = TableDeviceDefaults.InternalHeat(DeviceTypeEnum.ElectricCooker);
                }
                else if (RegelgevingDataExtractor.IsInductieKookplaat(Model, SubPartId))
                {
                    power = power <= 0 ? TableDeviceDefaults.Power(DeviceTypeEnum.InductionCooker) : power;
                    factorInternalHeat = TableDeviceDefaults.InternalHeat(DeviceTypeEnum.InductionCooker);
                }
                else if (RegelgevingDataExtractor.IsElektrischeOven(Model, SubPartId))
                {
                    description = "oven";
                    power = power <= 0 ? TableDeviceDefaults.Power(DeviceTypeEnum.ElectricOven) : power;
                    factorInternalHeat = TableDeviceDefaults.InternalHeat(DeviceTypeEnum.ElectricOven);
                }
                else if (RegelgevingDataExtractor.IsGasKookplaat(Model, SubPartId))
                {
                    isElektrisch = false;
                    // Gas appliances get a fixed power of 1800 (hob) or 2000 (oven) whatever the
                    // model holds. Their heat factors are taken from the electric cooker and oven
                    // table entries.
                    power = 1800;
                    factorInternalHeat = TableDeviceDefaults.InternalHeat(DeviceTypeEnum.ElectricCooker);
                }
                else if (RegelgevingDataExtractor.IsGasoven(Model, SubPartId))
                {
                    description = "oven";
                    isElektrisch = false;
                    power = 2000;
                    factorInternalHeat = TableDeviceDefaults.InternalHeat(DeviceTypeEnum.ElectricOven);
                }
                result = new EBuddyDevice()
                {
                    Description = description,
                    ManufacturingYear = Analysis.ReadPropertyDoubleAsInteger(Model, SubPartId, Property.PartManufacturingYear, 0),
                    Power = power,
                    FactorInternalHeat = factorInternalHeat,
                };
                if (isElektrisch)
                {
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Daily;
                    // Converts uses per week times hours per use into average hours per day. For
                    // example, 5 × 1 h × 52 / 365 ≈ 0.712 h.
                    result.Use = (weeklyUse * dailyUse * 52.0) / 365.0;
                    // Daily kWh equals hours per day × watts / 1000. For example, 0.712 × 2000 /
                    // 1000 ≈ 1.42.
                    result.DailyUseElectricity = result.Use * power / 1000.0;
                }
                else
                {
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Weekly;
                    // For gas, Use is hours per week. For example, 5 uses of 1 h gives 5.
                    result.Use = weeklyUse * dailyUse;
                    result.DailyUseGas = 0.10164835164835165;
                    // Use is zero when weekly or daily use is missing, and the gas per use is then
                    // zero.
                    result.Gas = result.Use > 0 ? result.DailyUseGas * 7.0 / result.Use : 0; // Dagverbruik * 7 (dagen) / wekelijks aantal * duur = gas per afname.
                }
            }
            else
            {
                // Non-cooking devices are classified from the part object's name, and that type
                // drives every table lookup below.
                DeviceTypeEnum deviceType = DetermineDeviceType(Model, SubPartId);

                double power = Analysis.ReadPropertyPowerW(Model, SubPartId, Property.PartPower, 0);
                double elecricityPerUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartElectricityUsagePerUse, 0, true);
                double energy = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartYearlyElectricityUsage, 0, true);
                double energyManufacturer = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartYearlyElectricityUsageManufacturer, 0, true);
                double waterPerUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartWaterUsagePerUse, 0, true);
                double water = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartYearlyWaterUsage, 0, true);
                double waterManufacturer = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartYearlyWaterUsageManufacturer, 0, true);
                double electricityUse = 0;

                // The table fallback runs when either all electricity figures or all water figures
                // are missing. When only water is missing, electricityUse is still filled from the
                // efficiency table below and serves as a last-resort value.
                if ((power <= 0 && energy <= 0 && energyManufacturer <= 0 && elecricityPerUse <= 0)
                        || (water <= 0 && waterManufacturer <= 0 && waterPerUse <= 0))
                {
                    if (power <= 0 && energy <= 0 && energyManufacturer <= 0 && elecricityPerUse <= 0)
                    {
                        int manufacturingYear = Analysis.ReadPropertyDoubleAsInteger(Model, SubPartId, Property.PartManufacturingYear, 0);
                        // Televisions are looked up by screen diagonal. Other types are looked up
                        // by year only when it is after 1900, so the default 0 is skipped.
                        if ((deviceType == DeviceTypeEnum.TelevisionTube || deviceType == DeviceTypeEnum.TelevisionPlasma
                            || deviceType == DeviceTypeEnum.TelevisionLCD || deviceType == DeviceTypeEnum.TelevisionLED
                            || deviceType == DeviceTypeEnum.TelevisionOLED))
                        {
                            // Voor tv's kijken we naar de grootte van het scherm.
                            int screenSize = Analysis.ReadPropertyDoubleAsInteger(Model, SubPartId, Property.PartScreenDiagonal, 0);
                            if (screenSize > 0)
                                electricityUse = TableDeviceDefaults.ElectricityUse(deviceType, screenSize);
                        }
                        else if (manufacturingYear > 1900)
                            electricityUse = TableDeviceDefaults.ElectricityUse(deviceType, manufacturingYear);
                    }

                    DeviceEfficiencyEnum efficiency = DetermineDeviceEfficiency(Model, SubPartId);

                    // The efficiency-based table is used only when the size or year lookup
                    // produced nothing.
                    if (electricityUse <= 0)
                        electricityUse = TableDeviceDefaults.ElectricityUse(deviceType, efficiency);

                    if (waterPerUse <= 0)
                        waterPerUse = TableDeviceDefaults.WaterUse(deviceType, efficiency);
                }

                // The description is the Dutch name of the type. Types without a case in
                // ToStringNL, such as Other, get an empty description.
                result = new EBuddyDevice()
                {
                    Description = deviceType.ToStringNL()
                };

                // These types are handled as yearly devices even when the part is not classified
                // as yearly. The list is rebuilt on every call.
                List<DeviceTypeEnum> deviceTypesYearly = new List<DeviceTypeEnum>()
                    {
                        DeviceTypeEnum.Aquarium,
                        DeviceTypeEnum.BeerTap,
                        DeviceTypeEnum.Jacuzzi,
                        DeviceTypeEnum.PondPump,
                        DeviceTypeEnum.Sauna,
                        DeviceTypeEnum.SaunaInfrared,
                        DeviceTypeEnum.SwimmingPool,
                        DeviceTypeEnum.TanningBed,
                        DeviceTypeEnum.WaterbedHardside,
                        DeviceTypeEnum.WaterbedLightweight,
                        DeviceTypeEnum.WaterbedSoftside,
                    };

                // The frequency branches are tested in order: continuous, daily, weekly, yearly
                // (or a listed type), then air conditioner. A device matching none keeps only its
                // description.
                if (RegelgevingDataExtractor.IsContinuApparaat(Model, SubPartId)) // Continu meten...
                {
                    result.Power = power;
                    // Energy is taken from the first positive source: the yearly figure, then the
                    // manufacturer's figure, then the table value. Water follows the same order.
                    result.Energy = energy > 0 ? energy : (energyManufacturer > 0 ? energyManufacturer : electricityUse);
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Continuously;
                    // Continuous devices carry no use duration, so their consumption is carried
                    // only by the yearly totals.
                    result.Use = 0;
                    result.Water = water > 0 ? water : (waterManufacturer > 0 ? waterManufacturer : waterPerUse);
                }
                else if (RegelgevingDataExtractor.IsDagelijksApparaat(Model, SubPartId)) // Suggestie EBuddy.nl
                {
                    // Power is taken from the first usable source: stated power, then yearly
                    // energy spread over daily hours, then the manufacturer's energy over the
                    // type's standard use, then the table value spread over daily hours.
                    double dailyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartDailyUse, 0, true);
                    if (power > 0)
                    {
                        result.Power = power;
                    }
                    else if (energy > 0 && dailyUse > 0)
                    {
                        // Average power from yearly energy. For example, 365 kWh / (1 h × 365) × 1000
                        // = 1000 W.
                        result.Power = energy / (dailyUse * 365) * 1000;
                    }
                    else if (energyManufacturer > 0)
                    {
                        double standardUse = TableDeviceDefaults.StandardUse(deviceType);
                        // A standard use of 0 leaves Power unset instead of dividing by it.
                        if (standardUse > 0)
                            result.Power = energyManufacturer / standardUse * 1000;
                    }
                    else if (electricityUse > 0 && dailyUse > 0)
                    {
                        result.Power = electricityUse / (dailyUse * 365) * 1000;
                    }

                    if (water > 0 && dailyUse > 0)
                    {
                        // Yearly water is turned into water per hour of use. For example, 730 / (2
                        // h × 365) = 1.
                        result.Water = water / (dailyUse * 365);
                    }
                    else if (waterManufacturer > 0)
                    {
                        double standardUse = TableDeviceDefaults.StandardUse(deviceType);
                        if (standardUse > 0)
                            result.Water = waterManufacturer / standardUse;
                    }
                    else if (waterPerUse > 0)
                    {
                        result.Water = waterPerUse;
                    }
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Daily;
                    result.Use = dailyUse;
                }
                else if (RegelgevingDataExtractor.IsWekelijksApparaat(Model, SubPartId)) // Suggestie EBuddy.nl
                {
                    // Weekly devices store energy and water per use, and Use as uses per week.
                    double weeklyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartWeeklyUse, 0, true);
                    if (RegelgevingDataExtractor.IsWasApparaat(Model, SubPartId))
                    {
                        // Energy-conscious washing appliances get a reduction factor of 0.75.
                        // Tumble dryers among them get 0.65 instead.
                        if (Analysis.ReadPropertyBool(Model, SubPartId, Property.PartEnergyConscious, false))
                        {
                            result.ReductionFactor = 0.75;
                            if (RegelgevingDataExtractor.IsWasdroger(Model, SubPartId))
                                result.ReductionFactor = 0.65;
                        }
                    }
                    // Energy per use is taken from the first positive source: the per-use figure,
                    // yearly energy divided by uses per year, the manufacturer's figure over
                    // standard use, then the table value.
                    if (elecricityPerUse > 0)
                    {
                        result.Energy = elecricityPerUse;
                    }
                    else if (energy > 0 && weeklyUse > 0)
                    {
                        // Uses per year are weekly uses / 7 × 365. For example, 312 kWh at 3 uses
                        // a week is 312 / 156.4 ≈ 1.99 per use.
                        result.Energy = energy / ((weeklyUse / 7) * 365);
                    }
                    else if (energyManufacturer > 0)
                    {
                        double standardUse = TableDeviceDefaults.StandardUse(deviceType);
                        result.Energy = energyManufacturer / standardUse;
                    }
                    else if (electricityUse > 0)
                    {
                        result.Energy = electricityUse;
                    }

                    if (water > 0 && weeklyUse > 0)
                    {
                        // Yearly water is divided the same way, giving water per use.
                        result.Water = water / ((weeklyUse / 7) * 365);
                    }
                    else if (waterManufacturer > 0)
                    {
                        double standardUse = TableDeviceDefaults.StandardUse(deviceType);
                        result.Water = waterManufacturer / standardUse;
                    }
                    else if (waterPerUse > 0)
                    {
                        result.Water = waterPerUse;
                    }
                    result.UseType = DeviceUseTypeEnum.Number;
                    result.UseFrequency = DeviceUseFrequencyEnum.Weekly;
                    result.Use = weeklyUse;
                }
                else if (RegelgevingDataExtractor.IsJaarlijksApparaat(Model, SubPartId) || deviceTypesYearly.Contains(deviceType))
                {
                    // Yearly devices keep the yearly totals as they are. Use is hours per year and
                    // is not used to divide them.
                    double yearlyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartYearlyUse, 0, true);
                    result.Power = power;
                    result.Energy = energy > 0 ? energy : (energyManufacturer > 0 ? energyManufacturer : electricityUse);
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Yearly;
                    result.Use = yearlyUse;
                    result.Water = water > 0 ? water : (waterManufacturer > 0 ? waterManufacturer : waterPerUse);
                }
                else if (RegelgevingDataExtractor.IsAirco(Model, SubPartId))
                {
                    // The daily-use property is scaled by 9.5 / 365 before use. For example, 8
                    // becomes about 0.208 hours per day.
                    double dailyUse = Analysis.ReadPropertyDouble(Model, SubPartId, Property.PartDailyUse, 0, true) * 9.5 / 365;
                    if (power > 0)
                    {
                        result.Power = power;
                    }
                    else if (energy > 0 && dailyUse > 0)
                    {
                        // With that scaled value, yearly hours are the property × 9.5. For
                        // example, 760 kWh at 8 gives 760 / 76 × 1000 = 10000 W.
                        result.Power = energy / (dailyUse * 365) * 1000;
                    }
                    else if (energyManufacturer > 0)
                    {
                        double standardUse = TableDeviceDefaults.StandardUse(deviceType);
                        if (standardUse > 0)
                            result.Power = energyManufacturer / standardUse * 1000;
                    }
                    else if (electricityUse > 0 && dailyUse > 0)
                    {
                        result.Power = electricityUse / (dailyUse * 365) * 1000;
                    }
                    result.UseType = DeviceUseTypeEnum.Hours;
                    result.UseFrequency = DeviceUseFrequencyEnum.Daily;
                    result.Use = dailyUse;
                    // Air conditioners count no internal heat and get no water figure.
                    result.FactorInternalHeat = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Computer kinds are decided first. Otherwise the lowercased implementation text is
        /// searched for keywords in order, and the first hit wins.
        /// </summary>
        private static DeviceEfficiencyEnum DetermineDeviceEfficiency(DhInstantiesModel Model, Guid SubPartId)
        {
            DeviceEfficiencyEnum result = DeviceEfficiencyEnum.Unknown;
            if (RegelgevingDataExtractor.IsLaptop(Model, SubPartId))
                result = DeviceEfficiencyEnum.VeryEfficient;
            else if (RegelgevingDataExtractor.IsDesktopModern(Model, SubPartId))
                result = DeviceEfficiencyEnum.Efficient;
            else if (RegelgevingDataExtractor.IsDesktopOud(Model, SubPartId))
                result = DeviceEfficiencyEnum.Traditional;
            else
            {
                string implementation = Analysis.ReadPropertyString(Model, SubPartId, Property.PartImplementation, "");
                // "extra zuinig" is tested before "zuinig" because it contains it. Likewise "oled"
                // text hits "led" and becomes VeryEfficient. Plasma, "onbekend" and no match all
                // give Unknown.
                if (implementation.ToLower().Contains("extra zuinig")) result = DeviceEfficiencyEnum.VeryEfficient;
                else if (implementation.ToLower().Contains("zuinig")) result = DeviceEfficiencyEnum.Efficient;
                else if (implementation.ToLower().Contains("traditioneel")) result = DeviceEfficiencyEnum.Traditional;
                else if (implementation.ToLower().Contains("led")) result = DeviceEfficiencyEnum.VeryEfficient;
                else if (implementation.ToLower().Contains("lcd")) result = DeviceEfficiencyEnum.Efficient;
                else if (implementation.ToLower().Contains("plasma")) result = DeviceEfficiencyEnum.Unknown;
                else if (implementation.ToLower().Contains("hardside")) result = DeviceEfficiencyEnum.Traditional;
                else if (implementation.ToLower().Contains("softside")) result = DeviceEfficiencyEnum.Efficient;
                else if (implementation.ToLower().Contains("lichtgewicht")) result = DeviceEfficiencyEnum.VeryEfficient;
                else if (implementation.ToLower().Contains("onbekend")) result = DeviceEfficiencyEnum.Unknown;
            }
            return result;
        }

        /// <summary>
        /// Classifies a part by keywords in its object name; the first keyword found wins and no
        /// match gives Other. The match is case-insensitive because the name is lowercased.
        /// </summary>
        public static DeviceTypeEnum DetermineDeviceType(DhInstantiesModel Model, Guid SubPartId)
        {
            DeviceTypeEnum result = DeviceTypeEnum.Other;
            string deelobject = Model.GeefInstantieDeelObjectNaam(SubPartId, DhDbKlasseEnum.Onderdeel);
            if (deelobject.ToLower().Contains("koelkast"))
                result = DeviceTypeEnum.Refridgerator;
            else if (deelobject.ToLower().Contains("televisie"))
            {
                // A television whose implementation names no known screen technology is treated as
                // a tube set.
                result = DeviceTypeEnum.TelevisionTube;
                string implementation = Analysis.ReadPropertyString(Model, SubPartId, Property.PartImplementation, "").ToLower();
                // "oled" must be tested before "led", because every OLED label also contains
                // "led".
                if (implementation.Contains("oled"))
                    result = DeviceTypeEnum.TelevisionOLED;
                else if (implementation.Contains("led"))
                    result = DeviceTypeEnum.TelevisionLED;
                else if (implementation.Contains("lcd"))
                    result = DeviceTypeEnum.TelevisionLCD;
                else if (implementation.Contains("plasma"))
                    result = DeviceTypeEnum.TelevisionPlasma;
            }
            else if (deelobject.ToLower().Contains("computer"))
            {
                // A computer whose installation-component name contains "laptop" is a laptop; any
                // other computer counts as a desktop.
                if (Model.GeefInstantieDeelObjectNaam(SubPartId, DhDbKlasseEnum.Installatiecomponent).ToLower().Contains("laptop"))
                {
                    result = DeviceTypeEnum.Laptop;
                }
                else
                {
                    result = DeviceTypeEnum.PcDesktop;
                }
            }
            else if (deelobject.ToLower().Contains("wasmachine")) result = DeviceTypeEnum.WashingMachine;
            else if (deelobject.ToLower().Contains("vaatwasser")) result = DeviceTypeEnum.Dishwasher;
            else if (deelobject.ToLower().Contains("wasdroger")) result = DeviceTypeEnum.TumbleDryerDrain;
            else if (deelobject.ToLower().Contains("compressiekoelmachine")) result = DeviceTypeEnum.Airconditioner;
            else if (deelobject.ToLower().Contains("elektrische radiator")) result = DeviceTypeEnum.ElectricHeater;
            else if (deelobject.ToLower().Contains("aquarium")) result = DeviceTypeEnum.Aquarium;
            else if (deelobject.ToLower().Contains("sauna")) result = DeviceTypeEnum.Sauna;
            else if (deelobject.ToLower().Contains("waterbed"))
            {
                // A waterbed is softside unless its implementation says "hardside" or
                // "lichtgewicht".
                result = DeviceTypeEnum.WaterbedSoftside;
                string implementation = Analysis.ReadPropertyString(Model, SubPartId, Property.PartImplementation, "").ToLower();
                if (implementation.Contains("hardside"))
                    result = DeviceTypeEnum.WaterbedHardside;
                else if (implementation.Contains("lichtgewicht"))
                    result = DeviceTypeEnum.WaterbedLightweight;
            }
            else if (deelobject.ToLower().Contains("zonnebank")) result = DeviceTypeEnum.TanningBed;
            else if (deelobject.ToLower().Contains("zwembad")) result = DeviceTypeEnum.SwimmingPool;
            return result;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Records an error item in mResults with the class labels and an optional instance id. It
        /// relies on mResults having been set by AnalyseBuildingModel.
        /// </summary>
        private static void GenerateError(string Message, object InstanceId = null)
        {
            mResults.Items.Add(
                new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cEBUDDY, cEBUDDYANALYSIS, InstanceId));
        }

        /// <summary>
        /// Same as GenerateError, but the item is recorded as a warning.
        /// </summary>
        private static void GenerateWarning(string Message, object InstanceId = null)
        {
            mResults.Items.Add(
                new RegelgevingValidatieItem(
                    ValidatieResultaatEnum.Waarschuwing, Message, cEBUDDY, cEBUDDYANALYSIS, InstanceId));
        }

        #endregion
    }
}
