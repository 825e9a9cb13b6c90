/*
 * Builds an ISSO51Building from a DhGebouwModel by resolving one building, reading its
 * building-level properties, collecting its residential rooms with their envelope parts, and then
 * adding neighbour rooms and adjacent unheated rooms. Building-level data is read first because
 * room collection depends on it: room heating types use the building's LT flag and heating types,
 * and room ventilation uses the building's compliance flag, ventilation system and q_v10_char. The
 * full room dictionary is stored on the building before room extended properties are computed,
 * because the air supply temperature looks up neighbouring rooms through it. The static mResults
 * list gathers info and warning items during collection, and GenerateResults later copies them
 * into its report. GenerateResults therefore depends on mResults having been created by an earlier
 * CollectISSO51BuildingInformation call that resolved a building id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using GalreLin;
using Regelgeving.CommonData;
using Common = Regelgeving.Common;
using DorviNo;

namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Static-only analysis class; every method works on the model and building passed in, and the
    /// only shared state is the static message list below.
    /// </summary>
    public class ISSO51Analysis
    {
        /// <summary>
        /// Messages produced while collecting a building. It is replaced by a new instance at the
        /// start of each collection that resolves a building id, so items from an earlier building
        /// are dropped. GenerateResults reads it, so it must already have been set by then.
        /// </summary>
        private static RegelgevingValidatie mResults;
        private static string cISSO51NAME = "";
        /// <summary>
        /// Category label used for the per-room and total heat-loss result items in
        /// GenerateResults.
        /// </summary>
        private static string cISSO51CALCULATION = "warmteverlies";
        /// <summary>
        /// Category label used for the info, warning and error items written during the analysis.
        /// </summary>
        private static string cISSO51ANALYSIS = "gebouwanalyse";

        /// <summary>
        /// Returns the ids to analyse. A given non-empty id yields a list holding just that id.
        /// Guid.Empty instead asks the model for every instance of the building-type part object,
        /// which may give zero, one or several ids.
        /// </summary>
        private static DhBasisGuidLijst CollectBuildingIds(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid BuildingId)
        {
            DhBasisGuidLijst BuildingIds = new DhBasisGuidLijst();
            if (BuildingId != System.Guid.Empty)
            {
                // An explicit id is used as is; it is not checked against the model here.
                BuildingIds.Add(BuildingId);
            }
            else
            {
                // get building types
                DhBasisGuidLijst DeelIds = new DhBasisGuidLijst();
                DeelIds.Add(DeelObjectIds.GebouwType);
                // Replaces the empty list created above with the model's own list of all
                // building-type instances.
                BuildingIds = BuildingModel.GeefAlleInstanties(DeelIds);
            }

            return BuildingIds;
        }

        /// <summary>
        /// Entry point that fills an ISSO51Building. When no id is passed, a building is chosen
        /// only if the model holds exactly one. With zero or several buildings, the method returns
        /// an empty ISSO51Building without a BuildingId, and mResults is not reset in that case.
        /// </summary>
        public static ISSO51Building CollectISSO51BuildingInformation(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid BuildingId)
        {
            ISSO51Building Building = new ISSO51Building();
            
            // if no buildingid given get first building
            if (BuildingId == System.Guid.Empty)
            {
                DhBasisGuidLijst BuildingIds = CollectBuildingIds(BuildingModel, System.Guid.Empty);
                // Only an unambiguous model is accepted; with two buildings the id stays empty and
                // nothing below runs.
                if (BuildingIds.Count == 1)
                {
                    BuildingId = BuildingIds[0];
                }
            }

            if (BuildingId != System.Guid.Empty)
            {
                // Fresh message list for this run; the collectors below write info and warnings
                // into it.
                mResults = new RegelgevingValidatie();
                
                Building.BuildingId = BuildingId;
                // Building properties must come first: they set CompliesWithRegulations,
                // VentilationSystem, HeatingSystemLT and HeatingTypes, which the room collectors
                // read.
                CollectISSO51BuildingProperties(BuildingModel, Building);
                // Residential rooms are collected before neighbour and adjacent rooms. Those two
                // collectors skip any id already in Building.Rooms, so a room found here keeps its
                // full residential data.
                CollectISSO51Rooms(BuildingModel, Building);
                CollectISSO51NeighbourRooms(BuildingModel, Building);
                CollectISSO51AdjacentRooms(BuildingModel, Building);

                // The renovated share needs the rooms' envelope parts, so it runs after all rooms
                // are collected.
                DeterminePercentageRenovated(Building);

                // A building not already compliant by construction year can still qualify through
                // its renovation year, but only when at least 90% of the outer envelope counts as
                // improved. Because of the && short-circuit, the info or warning from
                // IsRenovationYearValid is only logged for buildings that are not yet compliant.
                if (!Building.CompliesWithRegulations && IsRenovationYearValid(Building))
                {
                    // Example: construction year 1975, renovation year 2005 and 92% improved gives
                    // true; the same data with renovation year 1985 stays false.
                    Building.CompliesWithRegulations = (Building.RenovationYear >= 1992);
                }
            }

            return Building;
        }

        /// <summary>
        /// Checks that PercentageRenovated, a fraction from 0 to 1, is at least 0.9. It writes one
        /// message either way: an info line naming the renovation year used, or a warning saying
        /// the year may not be used. The percentage in the message is the fraction times 100.
        /// </summary>
        private static bool IsRenovationYearValid(ISSO51Building Building)
        {
            // Exactly 0.9 passes; 0.89 fails.
            bool IsValid = (Building.PercentageRenovated >= 0.9);
            if (IsValid)
            {
                GenerateInfo(string.Format("Er wordt gerekend met renovatiejaar {0}. {1}% van de buitenschil is verbeterd", Building.RenovationYear, (Building.PercentageRenovated * 100.0).ToString(1)), Building.BuildingId);
            }
            else
            {
                GenerateWarning(string.Format("Renovatiejaar {0} mag niet gebruikt worden, omdat minder dan 90% ({1}%) van de buitenschil verbeterd is", Building.RenovationYear, (Building.PercentageRenovated * 100.0).ToString(1)), Building.BuildingId);
            }

            return IsValid;
        }

        /// <summary>
        /// Sets PercentageRenovated to the share of exterior (Buitenlucht) envelope area whose
        /// insulation beats the minimum for the construction year. Walls, panels, and roofs or
        /// ceilings count as improved when Rc is strictly above the limit. Glass and doors count
        /// when U is strictly below it. Other part types add to neither total. Example: 60 m² wall
        /// above the facade limit, 20 m² glass with U above the glass limit and 20 m² roof above
        /// the roof limit gives 80 of 100 m², which is 0.8.
        /// </summary>
        private static void DeterminePercentageRenovated(ISSO51Building Building)
        {
            // get constructive limits
            double MinimalRcFacade = Common.DefaultValues.MinimalRcFacade(Building.ConstructionYear);
            double MinimalRcPanel = Common.DefaultValues.MinimalRcPanel(Building.ConstructionYear);
            double MinimalUGlass = Common.DefaultValues.MinimalUGlass(Building.ConstructionYear);
            double MinimalUDoor = Common.DefaultValues.MinimalUDoor(Building.ConstructionYear);
            double MinimalRcRoof = Common.DefaultValues.MinimalRcRoof(Building.ConstructionYear);

            // Total counted exterior area; parts adjacent to anything other than outside air are
            // excluded by the filter below.
            double EnvelopeArea = 0.0;
            double EnvelopeAreaImproved = 0.0;

            foreach (ISSO51Room Room in Building.Rooms.Values)
            {
                // Rooms added by the neighbour and adjacent collectors are iterated too. Adjacent
                // rooms have envelope parts collected, so their exterior parts count here as well.
                foreach (ISSO51EnvelopePart EnvelopePart in Room.EnvelopeParts.Where(p => p.AdjacentTo == BegrenzingTypeEnum.Buitenlucht))
                {
                    switch (EnvelopePart.PartType)
                    {
                        case EnvelopePartType.Wall:
                            EnvelopeArea += EnvelopePart.A;
                            // A value equal to the minimum does not count as improved, because the
                            // comparison is strict.
                            if (EnvelopePart.Rc > MinimalRcFacade) { EnvelopeAreaImproved += EnvelopePart.A; }
                            break;
                        case EnvelopePartType.Panel:
                            EnvelopeArea += EnvelopePart.A;
                            if (EnvelopePart.Rc > MinimalRcPanel) { EnvelopeAreaImproved += EnvelopePart.A; }
                            break;
                        case EnvelopePartType.Roof:
                        // Ceilings facing outside air are judged against the roof limit, the same
                        // as roofs.
                        case EnvelopePartType.Ceiling:
                            EnvelopeArea += EnvelopePart.A;
                            if (EnvelopePart.Rc > MinimalRcRoof) { EnvelopeAreaImproved += EnvelopePart.A; }
                            break;
                        case EnvelopePartType.Glass:
                            EnvelopeArea += EnvelopePart.A;
                            // For transmittance, lower is better, so improvement means U below the
                            // limit.
                            if (EnvelopePart.U < MinimalUGlass) { EnvelopeAreaImproved += EnvelopePart.A; }
                            break;
                        case EnvelopePartType.Door:
                            EnvelopeArea += EnvelopePart.A;
                            if (EnvelopePart.U < MinimalUDoor) { EnvelopeAreaImproved += EnvelopePart.A; }
                            break;
                        default:
                            break;
                    }
                }
            }

            // calculate percentage
            Building.PercentageRenovated = 0.0;
            // With no counted exterior area the percentage stays 0.0, which later fails the 0.9
            // check instead of dividing by zero.
            if (EnvelopeArea > 0.0)
            {
                Building.PercentageRenovated = EnvelopeAreaImproved / EnvelopeArea;
            }
        }

        /// <summary>
        /// Adds rooms that belong to neighbouring properties. It walks every instance of the
        /// environment part object as a room group, takes its rooms, and keeps those not already
        /// collected that the extractor marks as neighbours. No envelope parts are collected for
        /// these rooms. Building is passed as null to the basic collector, so heating type and
        /// floor height are not derived for them.
        /// </summary>
        private static void CollectISSO51NeighbourRooms(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            DhBasisGuidLijst EnvironmentIds = new DhBasisGuidLijst();
            EnvironmentIds.Add(DeelObjectIds.Omgeving);
            DhBasisGuidLijst MezzaninGroupIds = BuildingModel.GeefAlleInstanties(EnvironmentIds);
            foreach (Guid MezzaninGroupId in MezzaninGroupIds)
            {
                // loop over all mezzanin groups
                DhBasisGuidLijst RoomIds = BuildingModel.GeefRuimtegroepRuimtes(MezzaninGroupId);
                foreach (Guid RoomId in RoomIds)
                {
                    // only collect information for neighbour rooms
                    if (!Building.Rooms.ContainsKey(RoomId) && RegelgevingDataExtractor.IsBuren(BuildingModel, RoomId))
                    {
                        ISSO51Room ISSO51Room = new ISSO51Room();
                        CollectISSO51RoomBasicProperties(BuildingModel, null, RoomId, ISSO51Room);

                        // A neighbour whose room temperature is 5 °C or more is treated as heated,
                        // even if its "verwarmd" property said otherwise. Below 5 °C, the value
                        // read from the model, or the default, is kept. Example: T_i 15 gives
                        // heated; T_i 0 leaves the flag as read.
                        if (ISSO51Room.T_i >= 5.0)
                        {
                            ISSO51Room.IsHeated = true;
                        }

                        Building.Rooms.Add(RoomId, ISSO51Room);
                    }
                }
            }
        }

        /// <summary>
        /// Adds every instance of the adjacent-unheated-room part object that is not yet in
        /// Building.Rooms. Unlike neighbour rooms, these get envelope parts, and they are always
        /// marked unheated.
        /// </summary>
        private static void CollectISSO51AdjacentRooms(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            DhBasisGuidLijst AdjacentIds = new DhBasisGuidLijst();
            AdjacentIds.Add(DeelObjectIds.AangrenzendOnverwarmdeRuimte);
            var RoomIds = BuildingModel.GeefAlleInstanties(AdjacentIds);
            foreach (var roomId in RoomIds)
            {
                if (!Building.Rooms.ContainsKey(roomId))
                {
                    ISSO51Room room = new ISSO51Room();
                    // Envelope parts are collected before the basic properties here, so
                    // IsHeatedSurface is decided from the room's HeatingType as it stands on a new
                    // ISSO51Room. The later basic call gets a null Building and does not set
                    // HeatingType.
                    CollectISSO51RoomEnvelopeParts(BuildingModel, Building, roomId, room);
                    CollectISSO51RoomBasicProperties(BuildingModel, null, roomId, room);
                    // Overrides any "verwarmd" value read by the basic collector: adjacent rooms
                    // always count as unheated.
                    room.IsHeated = false;

                    Building.Rooms.Add(roomId, room);
                }
            }
        }

        /// <summary>
        /// Reads the building's dimensions, volume, years, certainty class and implementation type
        /// from the model and stores them. It then derives building type, heating, ventilation,
        /// temperature drop and thermal mass in an order where each step only reads values set
        /// before it.
        /// </summary>
        private static void CollectISSO51BuildingProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            // get building properties
            int ConstructionYear;
            int RenovationYear;
            double Length;
            // Lengths are read through the distance helper, which returns meters; volume and years
            // are read as plain property values.
            RegelgevingDataExtractor.GeefAfstandInMeter(BuildingModel, Building.BuildingId, "lengte", out Length);
            double Width;
            RegelgevingDataExtractor.GeefAfstandInMeter(BuildingModel, Building.BuildingId, "breedte", out Width);
            double Height;
            RegelgevingDataExtractor.GeefAfstandInMeter(BuildingModel, Building.BuildingId, "hoogte", out Height);
            double Volume;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "bruto inhoud", out Volume);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "bouwjaar", out ConstructionYear);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "renovatiejaar", out RenovationYear);
            string CertaintyClassNeighbours;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "zekerheidsklasse buren", out CertaintyClassNeighbours);
            string BuildingImplementationType;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "uitvoering", out BuildingImplementationType);

            // Sets BuildingType, BuildingSubType and FacadeInfiltration. It runs before the
            // temperature drop, which matches on the subtype.
            DetermineBuildingTypeProperties(BuildingModel, Building);

            // always 0
            Building.A_g = 0;

            Building.ConstructionYear = ConstructionYear;
            Building.RenovationYear = RenovationYear;

            // First compliance decision, from the construction year alone.
            // CollectISSO51BuildingInformation may later raise it to true on the basis of the
            // renovation year.
            Building.CompliesWithRegulations = (ConstructionYear >= 1992);

            Building.CertaintyClassNeighbours = CertaintyClassNeighbours;
            Building.Length = Length;
            Building.Width = Width;
            Building.Height = Height;
            
            // Fallback when the model gives no positive gross volume. Example: 10 × 8 × 6 m gives
            // 480 m³. If a dimension is missing as well, the product is 0.
            if (Volume <= 0.0)
            {
                Volume = Length * Width * Height;
            }

            Building.Volume = Volume;
            Building.Description = "ISSO51 Gebouw";
            // Every building starts with the same design outdoor temperature; rooms ventilated
            // with outside air take this as their supply temperature.
            Building.T_e = Constants.T_e_0;
            Building.BuildingImplementationType = BuildingImplementationType;

            // Heating and ventilation are read before the temperature drop, because the drop
            // depends on VentilationHRU.
            DetermineBuildingHeatingProperties(BuildingModel, Building);
            DetermineBuildingVentilationProperties(BuildingModel, Building);

            DetermineBuildingTemperatureDrop(BuildingModel, Building);

            // Thermal mass is read from the first calculation zone.
            Building.BuildingThermalMass = DetermineBuildingThermalMassType(BuildingModel, Building.BuildingId);
        }

        /// <summary>
        /// Maps the first calculation zone's construction-type text to a thermal mass class.
        /// "bouwtype W" is tried first and "bouwtype" is used as the fallback. Heavy is the
        /// default: it is used when there are no zones, and it is kept for any text other than the
        /// three recognised values, since the comparison is exact and case-sensitive.
        /// </summary>
        private static ThermalMassType DetermineBuildingThermalMassType(DhGebouwModel.DhGebouwModel BuildingModel, Guid BuildingId)
        {
            var thermalMassType = ThermalMassType.Heavy;

            var zoneIds = CollectCalculationZones(BuildingModel, BuildingId);
            if (zoneIds.Count <= 0) return thermalMassType;

            var typeString = string.Empty;
            // The nested reads mean "bouwtype" is consulted only when "bouwtype W" could not be
            // read.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, zoneIds[0], "bouwtype W", out typeString))
            {
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, zoneIds[0], "bouwtype", out typeString))
                {
                    thermalMassType = ThermalMassType.Heavy;
                }
            }

            if (typeString == "traditioneel gemengd zwaar")
            {
                thermalMassType = ThermalMassType.Heavy;
            }
            else if (typeString == "gemengd licht")
            {
                thermalMassType = ThermalMassType.Medium;
            }
            else if (typeString == "volledig houtskeletbouw")
            {
                thermalMassType = ThermalMassType.Light;
            }

            return thermalMassType;
        }

        /// <summary>
        /// Copies type and subtype of the first residential function onto the building and
        /// classifies facade infiltration from keywords in the type. Apartment keywords are tested
        /// first, so a type containing both "flat" and "hoek" gives NonOpposingFacades. Every path
        /// returns FacadeInfiltrationType.Other; the classification itself is stored in
        /// Building.FacadeInfiltration. Without any residential function, nothing on the building
        /// is changed.
        /// </summary>
        private static FacadeInfiltrationType DetermineBuildingTypeProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            var ResidentialFunctionIds = CollectResidentialFunctions(BuildingModel, Building.BuildingId);
            if (ResidentialFunctionIds.Count > 0)
            {
                string Type;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, ResidentialFunctionIds[0], "type", out Type);

                string SubType;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, ResidentialFunctionIds[0], "subtype", out SubType);

                Building.BuildingType = Type;
                Building.BuildingSubType = SubType;

                // Matching is case-insensitive and by substring; "Galerijflat" matches through
                // both "galerij" and "flat".
                if (Type.ToLower().Contains("portiek") || Type.ToLower().Contains("galerij") || Type.ToLower().Contains("flat") || Type.ToLower().Contains("maisonette"))
                {
                   Building.FacadeInfiltration = FacadeInfiltrationType.NonOpposingFacades;
                   return FacadeInfiltrationType.Other;
                }
                if (Type.ToLower().Contains("vrijstaand") || Type.ToLower().Contains("2 onder 1") || Type.ToLower().Contains("hoek") || Type.ToLower().Contains("tussen"))
                {
                    Building.FacadeInfiltration = FacadeInfiltrationType.TwoOpposingFacades;
                    return FacadeInfiltrationType.Other;
                }

                // A residential type matching none of the keywords is classified as Other.
                Building.FacadeInfiltration = FacadeInfiltrationType.Other;
            }

            return FacadeInfiltrationType.Other;
        }

        /// <summary>
        /// Sets MaximumTemperatureDrop. Non-compliant buildings keep the 3.0 default. For compliant
        /// buildings, the value depends on the implementation type ("meerlaags" means
        /// multi-storey), then on keywords in the subtype or implementation type. Each outcome has
        /// a pair of values, and the lower value applies when VentilationHRU is true.
        /// </summary>
        private static void DetermineBuildingTemperatureDrop(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            // defaults to ventilation without HRU
            Building.MaximumTemperatureDrop = 3.0;

            // only compliant buildings can be different from standard
            if (Building.CompliesWithRegulations)
            {
                // multi-storey building
                if (Building.BuildingImplementationType.ToLower().Contains("meerlaags"))
                {
                    // middle-middle floor
                    if (Building.BuildingSubType == "tussen midden")
                    {
                        // Example: compliant multi-storey building with subtype "tussen midden"
                        // gives 1.0 with HRU and 1.5 without.
                        Building.MaximumTemperatureDrop = Building.VentilationHRU ? 1.0 : 1.5;
                    }
                    else if (Building.BuildingSubType == "tussen hoek" || Building.BuildingSubType == "tussen vloer")
                    {
                        // Subtype comparisons in the multi-storey branch are exact and
                        // case-sensitive; "Tussen hoek" would fall through to the else branch.
                        Building.MaximumTemperatureDrop = Building.VentilationHRU ? 1.5 : 2.0;
                    }
                    else
                    {
                        // Other multi-storey subtypes get the same pair as a detached
                        // single-storey building.
                        Building.MaximumTemperatureDrop = Building.VentilationHRU ? 2.0 : 3.0;
                    }
                }
                // single-storey building
                else
                {
                    // This branch matches the implementation text case-sensitively, unlike the
                    // ToLower test for "meerlaags" above. The "vrijstaand", "hoek" and "eind"
                    // keywords are tested before "tussen".
                    if (Building.BuildingImplementationType.Contains("vrijstaand") || Building.BuildingImplementationType.Contains("hoek") || Building.BuildingImplementationType.Contains("eind"))
                    {
                        Building.MaximumTemperatureDrop = Building.VentilationHRU ? 2.0 : 3.0;
                    }
                    else if (Building.BuildingImplementationType.Contains("tussen"))
                    {
                        Building.MaximumTemperatureDrop = Building.VentilationHRU ? 1.5 : 2.0;
                    }
                    else
                    {
                        // Implementation types without a position keyword fall back to the
                        // subtype. A roof position, or a floor position on a corner, gets the
                        // exposed pair. Any other floor or corner position gets the middle pair.
                        // "tussen" alone gets the sheltered pair. A subtype matching none of these
                        // keeps the 3.0 default.
                        if (Building.BuildingSubType.Contains("dak") || (Building.BuildingSubType.Contains("vloer") && Building.BuildingSubType.Contains("hoek")))
                        {
                            Building.MaximumTemperatureDrop = Building.VentilationHRU ? 2.0 : 3.0;
                        }
                        else if (Building.BuildingSubType.Contains("vloer") || Building.BuildingSubType.Contains("hoek"))
                        {
                            Building.MaximumTemperatureDrop = Building.VentilationHRU ? 1.5 : 2.0;
                        }
                        else if (Building.BuildingSubType.Contains("tussen"))
                        {
                            Building.MaximumTemperatureDrop = Building.VentilationHRU ? 1.0 : 1.5;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads q_v10_char and the ventilation system of the first calculation zone. The system
        /// type comes first from the system's kind text; only when that text is not recognised is
        /// it inferred from the components present. VentilationSystem starts as Unknown and stays
        /// so when there is no zone, no ventilation system, or no matching component combination.
        /// </summary>
        private static void DetermineBuildingVentilationProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            Building.VentilationSystem = RoomVentilationSystemType.Unknown;

            var zoneIds = CollectCalculationZones(BuildingModel, Building.BuildingId);
            if (zoneIds.Count <= 0) return;

            var zoneId = zoneIds[0];

            double q_v10_char;
            // q_v10_char is only overwritten when the property is found; otherwise the building
            // keeps its current value, and CollectISSO51RoomExtendedProperties may derive it
            // later.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, zoneId, "specifieke luchtdoorlatendheid", out q_v10_char))
            {
                Building.q_v10_char = q_v10_char;
            }

            // VentilationHRU is only assigned inside this branch, so without a ventilation system
            // it keeps its current value.
            System.Guid VentilationId = RegelgevingDataExtractor.GeefVentilatiesysteem(BuildingModel, zoneId);
            if (VentilationId != System.Guid.Empty)
            {
                // mechanical ventilation with HRU
                string componentName = "WTW centraal";
                // Only the central heat-recovery component sets VentilationHRU; the decentral one
                // further down only influences the system type.
                bool HRUCentral = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, componentName);
                Building.VentilationHRU = HRUCentral;

                string SystemUse;
                string SystemDiscipline;
                string SystemSoort;
                string SystemDetail;
                string SystemProduct;

                BuildingModel.GeefBouwdeelDeelObjecten(VentilationId, out SystemUse, out SystemDiscipline, out SystemSoort, out SystemDetail, out SystemProduct);
                // Exact match on the lower-cased kind text. Natural supply with mechanical exhaust
                // maps to system C, and mechanical supply with natural exhaust maps to system B.
                if (SystemSoort.ToLower() == "nat. toevoer, nat. afvoer")
                {
                    Building.VentilationSystem = RoomVentilationSystemType.SystemA_Natural;
                }
                else if (SystemSoort.ToLower() == "nat. toevoer, mech. afvoer")
                {
                    Building.VentilationSystem = RoomVentilationSystemType.SystemC_MechanicalDrain;
                }
                else if (SystemSoort.ToLower() == "mech. toevoer, nat. afvoer")
                {
                    Building.VentilationSystem = RoomVentilationSystemType.SystemB_MechanicalSupply;
                }
                else if (SystemSoort.ToLower() == "mech. toevoer, mech. afvoer")
                {
                    Building.VentilationSystem = RoomVentilationSystemType.SystemD_CentrallyBalanced;
                }
                else if (SystemSoort.ToLower() == "gecombineerd systeem")
                {
                    Building.VentilationSystem = RoomVentilationSystemType.SystemE_DecentrallyBalanced;
                }
                else
                {
                    string NaturalSupplyComponentName = "natuurlijke luchttoevoer";
                    string NaturalDrainComponentName = "natuurlijke luchtafvoer";
                    string MechanicalSupplyComponentName = "mechanische luchttoevoer";
                    string MechanicalDrainComponentName = "mechanische luchtafvoer";
                    string DecentralSupplyComponentName = "decentrale mechanische luchttoevoer";
                    string DecentralDrainComponentName = "decentrale mechanische luchtafvoer";
                    string HRUDecentralComponentName = "WTW decentraal";

                    bool HasNaturalSupply = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, NaturalSupplyComponentName);
                    // Mechanical supply and exhaust are each satisfied by either the central or
                    // the decentral component name.
                    bool HasMechanicalSupply = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, DecentralSupplyComponentName) || 
                                               RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, MechanicalSupplyComponentName);
                    bool HasNaturalDrain = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, NaturalDrainComponentName);
                    bool HasMechanicalDrain = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, DecentralDrainComponentName) ||
                                              RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, MechanicalDrainComponentName);
                    bool HRUDecentral = RegelgevingDataExtractor.HeeftOnderdeel(BuildingModel, VentilationId, HRUDecentralComponentName);

                    if (HasNaturalSupply && HasNaturalDrain)
                    {
                        Building.VentilationSystem = RoomVentilationSystemType.SystemA_Natural;
                    }
                    else if (HasNaturalSupply && HasMechanicalDrain)
                    {
                        Building.VentilationSystem = RoomVentilationSystemType.SystemC_MechanicalDrain;
                    }
                    else if (HasMechanicalSupply && HasNaturalDrain)
                    {
                        Building.VentilationSystem = RoomVentilationSystemType.SystemB_MechanicalSupply;
                    }
                    else if (HasMechanicalSupply && HasMechanicalDrain && HRUDecentral)
                    {
                        Building.VentilationSystem = RoomVentilationSystemType.SystemE_DecentrallyBalanced;
                    }
                    else if ((HasMechanicalSupply && HasMechanicalDrain) || HRUCentral)
                    {
                        Building.VentilationSystem = RoomVentilationSystemType.SystemD_CentrallyBalanced;
                    }
                }
            }
        }

        /// <summary>
        /// Returns residential functions found exactly two group levels below the building: the
        /// building's sub-groups, then their sub-groups, filtered by the residential-function test.
        /// Groups at other depths are not searched.
        /// </summary>
        private static DhBasisGuidLijst CollectResidentialFunctions(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid BuildingId)
        {
            DhBasisGuidLijst ResidentialFunctions = new DhBasisGuidLijst();

            var FunctionIds = BuildingModel.GeefRuimtegroepSubRuimtegroepen(BuildingId);
            foreach (var FunctionId in FunctionIds)
            {
                var SubFunctions = BuildingModel.GeefRuimtegroepSubRuimtegroepen(FunctionId);
                foreach (var subFunction in SubFunctions)
                {
                    if (RegelgevingDataExtractor.IsWoonfunctie(BuildingModel, subFunction))
                    {
                        ResidentialFunctions.Add(subFunction);
                    }
                }
            }

            return ResidentialFunctions;
        }

        /// <summary>
        /// Lists the room ids of all residential functions, one group level further down. The
        /// result can contain the same id more than once; CollectISSO51Rooms skips repeats.
        /// </summary>
        private static DhBasisGuidLijst CollectRooms(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid BuildingId)
        {
            DhBasisGuidLijst Rooms = new DhBasisGuidLijst();

            var ResidentialFunctions = CollectResidentialFunctions(BuildingModel, BuildingId);
            foreach (Guid ResidentialFunction in ResidentialFunctions)
            {
                var MezzaninGroupIds = BuildingModel.GeefRuimtegroepSubRuimtegroepen(ResidentialFunction);
                foreach (Guid MezzaninGroupId in MezzaninGroupIds)
                {
                    Rooms.AddRange(BuildingModel.GeefRuimtegroepRuimtes(MezzaninGroupId));
                }
            }

            return Rooms;
        }

        /// <summary>
        /// Collects the residential rooms in two passes. The first pass reads each room's own data
        /// and adds up the perimeter. The second pass runs after the dictionary is stored on the
        /// building, so per-room calculations can see every room. Finally the building-wide heat
        /// transfer corrections are computed. Building.Rooms is replaced here, so this must run
        /// before the neighbour and adjacent collectors add to it.
        /// </summary>
        private static void CollectISSO51Rooms(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            Dictionary<System.Guid, ISSO51Room> Rooms = new Dictionary<System.Guid, ISSO51Room>();

            var RoomIds = CollectRooms(BuildingModel, Building.BuildingId);
            foreach (Guid RoomId in RoomIds)
            {
                if (!Rooms.ContainsKey(RoomId))
                {
                    ISSO51Room ISSO51Room = new ISSO51Room();
                    // Basic properties come before envelope parts because IsHeatedSurface in the
                    // envelope collector depends on the HeatingType set here.
                    CollectISSO51RoomBasicProperties(BuildingModel, Building, RoomId, ISSO51Room);
                    CollectISSO51RoomEnvelopeParts(BuildingModel, Building, RoomId, ISSO51Room);
                    // Added only for rooms seen for the first time, so a room id listed twice is
                    // not counted twice in the perimeter.
                    Building.PerimeterLength += DeterminePerimeterLength(BuildingModel, RoomId);

                    Rooms.Add(RoomId, ISSO51Room);
                }
            }

            // set building room ids
            Building.Rooms = Rooms;

            // collect room properties that are depending on complete ISSO51 building
            foreach (Guid RoomId in Building.Rooms.Keys)
            {
                // Needs the complete dictionary: DetermineRoomAirSupplyTemperature looks up rooms
                // behind doors and walls in Building.Rooms.
                CollectISSO51RoomExtendedProperties(BuildingModel, Building, RoomId, Building.Rooms[RoomId]);
            }

            // determine diff building heat transfer of floors and walls
            DetermineHeatTransferCoefficients(Building);
        }

        /// <summary>
        /// Sets thermal bridge corrections on the envelope parts of the rooms present at call time,
        /// which are only the residential rooms. Neighbour and adjacent rooms are added afterwards
        /// and are not included. It also fills in missing U values from Rc, resets every DU_TB to
        /// 0, and computes one correction DU from the exterior walls and ceilings. When there is
        /// ground-contact floor area and a perimeter, it derives equivalent U values for the ground
        /// floor and ground walls.
        /// </summary>
        private static void DetermineHeatTransferCoefficients(ISSO51Building Building)
        {
            foreach (ISSO51Room room in Building.Rooms.Values)
            {
                foreach (var ep in room.EnvelopeParts)
                {
                    // A part with no positive U but a positive Rc gets U from the NEN 1068 formula
                    // with its surface resistances, rounded by Afronden2.
                    if ((ep.U <= 0) && (ep.Rc > 0))
                    {
                        ep.U = NEN1068.Formules2012.U_T(ep.Rsi, new List<double>() { ep.Rc }, ep.Rse).Afronden2();
                    }
                    // Resets the correction for every part; only the exterior walls and ceilings
                    // chosen below receive a non-zero value.
                    ep.DU_TB = 0;
                }
            }

            // collect areas and U values of outer walls and ceilings
            double DU = 0.0;
            var ConstructionIds = new List<ISSO51EnvelopePart>();
            var WallsUnderGroundLevelId = new List<ISSO51EnvelopePart>();
            var WallsAboveGroundLevelId = new List<ISSO51EnvelopePart>();
            // Despite its name, R_values holds the areas A of the selected parts; it is paired by
            // index with U_values for D_U_for.
            var R_values = new List<double>();
            var U_values = new List<double>();

            foreach (ISSO51Room room in Building.Rooms.Values)
            {
                // Only walls and ceilings facing outside air or water are selected; floors and
                // other part types are left out.
                var parts = room.EnvelopeParts.Where(x => (x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht || x.AdjacentTo == BegrenzingTypeEnum.Water) &&
                    ((x.PartType == EnvelopePartType.Wall || x.PartType == EnvelopePartType.Ceiling) && x.PartType != EnvelopePartType.Floor)).ToList();
                if (parts.Count > 0)
                {
                    foreach (var part in parts)
                    {
                        ConstructionIds.Add(part);
                        R_values.Add(part.A);
                        U_values.Add(part.U);
                    }
                }

                // floors adjacent to the ground
                WallsUnderGroundLevelId.AddRange(room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.AVR && x.PartType == EnvelopePartType.Floor).ToList());

                // walls adjacent to the ground
                WallsAboveGroundLevelId.AddRange(room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.AVR && x.PartType == EnvelopePartType.Wall).ToList());
            }

            // Without any exterior wall or ceiling area, DU stays 0.0 and D_U_for is not called.
            if (R_values.Sum() > 0.0)
            {
                DU = NEN1068.Formules2012.D_U_for(R_values, U_values);
            }
            // Every selected exterior part gets the same building-wide correction.
            foreach (ISSO51EnvelopePart part in ConstructionIds)
            {
                part.DU_TB = DU;
            }

            double U_equiv = 0.0;
            double P = Building.PerimeterLength;
            double A_under_ground = WallsUnderGroundLevelId.Sum(x => x.A);
            double A_above_ground = WallsAboveGroundLevelId.Sum(x => x.A);
            // Ground values are only computed when both the perimeter and the ground-floor area
            // are positive; otherwise U_equiv_floor and U_equiv_wall keep their current values.
            if (P > 0.0 && A_under_ground > 0.0)
            {
                // Twice the floor area over the perimeter. Example: 50 m² of ground floor with a
                // 30 m perimeter gives 3.33.
                U_equiv = 2.0 * A_under_ground / P;
                // Area-weighted U of the ground floors, sum(U × A) / A. Example: 30 m² at U 0.3
                // and 20 m² at U 0.5 gives (9 + 10) / 50 = 0.38.
                double U_sum = WallsUnderGroundLevelId.Sum(x => x.U * x.A) / A_under_ground;
                // Area-weighted U of the ground walls. With no such walls, this divides 0 by 0 and
                // gives NaN, but it is only used inside the A_above_ground > 0 check below.
                double U_avg = WallsAboveGroundLevelId.Sum(x => x.U * x.A) / A_above_ground;
                double depth = 0.0;
                // Only a negative floor height counts as depth below ground; a floor at or above
                // ground level uses depth 0.
                if (Building.FloorHeight < 0.0)
                {
                    depth = Math.Abs(Building.FloorHeight);
                }

                Building.U_equiv_floor = Formulas.U_equiv(U_equiv, depth, U_sum, DU, true).Afronden2();
                if (A_above_ground > 0.0)
                {
                    Building.U_equiv_wall = Formulas.U_equiv(U_equiv, 0.0, U_avg, DU, false).Afronden2();
                }
            }
        }

        /// <summary>
        /// Reads the room's own data from the model: name, type, floor area, inside and heated
        /// flags, set temperature, free-ventilation flag, and vent area for crawlspaces. Each value
        /// is assigned only when its read succeeds, so defaults of ISSO51Room survive missing
        /// properties. Building may be null, as it is for neighbour and adjacent rooms; heating
        /// type and floor height are then skipped.
        /// </summary>
        private static void CollectISSO51RoomBasicProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building, System.Guid RoomId, ISSO51Room ISSO51Room)
        {
            double A_g;
            bool IsInside;
            bool IsHeated;
            double T_i_set;
            bool IsFreelyVentilated;
            double AirVentsSurface;

            ISSO51Room.Name = RegelgevingDataExtractor.GeefInstantieNaam(BuildingModel, RoomId);
            // The room type is guessed from the name first; see DetermineRoomType for the keyword
            // order.
            ISSO51Room.Type = DetermineRoomType(BuildingModel, RoomId, ISSO51Room.Name);

            if (RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(BuildingModel, RoomId, out A_g))
            {
                ISSO51Room.A_g = A_g;
            }

            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "binnen", out IsInside))
            {
                ISSO51Room.IsInside = IsInside;
            }

            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "verwarmd", out IsHeated))
            {
                ISSO51Room.IsHeated = IsHeated;
            }

            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "ruimtetemperatuur", out T_i_set))
            {
                ISSO51Room.T_i_set = T_i_set;
                // T_i starts equal to the set temperature; the neighbour collector reads T_i to
                // decide whether a room counts as heated.
                ISSO51Room.T_i = T_i_set;
            }

            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "vrij geventileerd", out IsFreelyVentilated))
            {
                ISSO51Room.IsFreelyVentilated = IsFreelyVentilated;
            }

            // The vent opening area is only read for rooms whose name or part objects made them a
            // crawlspace.
            if (ISSO51Room.Type == RoomType.Crawlspace && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "oppervlakte ventilatie openingen", out AirVentsSurface))
            {
                ISSO51Room.AirVentsSurface = AirVentsSurface;
            }

            if (Building != null)
            {
                // Needs Building.HeatingSystemLT and Building.HeatingTypes, which are set earlier
                // by DetermineBuildingHeatingProperties.
                ISSO51Room.HeatingType = DetermineRoomHeatingType(BuildingModel, Building, RoomId);
            }

            if (Building != null && ISSO51Room.IsHeated)
            {
                // Floor height keeps the lowest value over heated rooms; a negative minimum later
                // becomes the ground depth in DetermineHeatTransferCoefficients.
                Building.FloorHeight = Math.Min(Building.FloorHeight, Common.Analysis.DetermineFloorHeight(BuildingModel, RoomId));
            }
        }

        /// <summary>
        /// Computes the room values that depend on the building and on other rooms: temperature
        /// allowances from the heating type, air type, infiltration q_is, ventilation q_v, supply
        /// temperature T_t and thermostat presence. Compliant buildings use table values. For other
        /// buildings, infiltration comes from q_v10_char or a wind-based formula, and ventilation
        /// from an air change rate times net volume.
        /// </summary>
        private static void CollectISSO51RoomExtendedProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building, System.Guid RoomId, ISSO51Room ISSO51Room)
        {
            ISSO51Room.DT1 = Tables.Table_2_2_DT1(ISSO51Room.HeatingType);
            // DT1 and DT2 depend only on the heating type.
            ISSO51Room.DT2 = Tables.Table_2_2_DT2(ISSO51Room.HeatingType);

            // average wall resistance
            var area = ISSO51Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht && x.Rc > 0.0).
                Sum(x => x.A * x.Rc);

            // Area-weighted Rc over exterior parts with known Rc. Example: 10 m² at Rc 2.5 and 5
            // m² at Rc 4.0 gives (25 + 20) / 15 = 3.0.
            double A_sum = ISSO51Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buitenlucht && x.Rc > 0.0).Sum(x => x.A);

            double avgWallResistance = 0.0;
            if (A_sum > 0.0)
            {
                avgWallResistance = area / A_sum;
            }

            ISSO51Room.DTv = Tables.Table_2_2_DTv(ISSO51Room.HeatingType, avgWallResistance);

            // initialisation of ventilation properties
            ISSO51Room.VentilationSystemType = Building.VentilationSystem;
            ISSO51Room.VentilationAirType = RoomVentilationAirType.OutsideAir;

            // A room without any exterior part with positive Rc is treated as non-enclosed.
            bool IsNonEnclosed = (A_sum <= 0.0);
            bool IsOccupiedSpace = false;

            // check whether the room is an occupied space
            if (new List<RoomType>() { RoomType.Bedroom, RoomType.LivingRoom, RoomType.Kitchen, RoomType.LivingRoomKitchen }.Contains(ISSO51Room.Type))
            {
                // Only bedrooms, living rooms, kitchens and living-kitchens count as occupied.
                IsOccupiedSpace = true;
            }

            // The test amounts to IsNonEnclosed || !IsOccupiedSpace, so only an occupied room with
            // exterior parts keeps outside air; every other room is supplied with inside air.
            if (IsNonEnclosed || (!IsNonEnclosed && !IsOccupiedSpace))
            {
                ISSO51Room.VentilationAirType = RoomVentilationAirType.InsideAir;
            }

            // when residental function, different calculation of q_is
            ISSO51Room.q_is = 0.0;
          
            // The compliant branch uses the NTA 8800 and ISSO tables; the non-compliant branch
            // below uses measured or formula-based infiltration and an air change rate.
            if (Building.CompliesWithRegulations)
            {
                double Table_4_17_q_v10_spec_req;
                double Table_4_9_f_y;
                double Table_4_7_f_type;

                // When the model gave no q_v10_char, it is derived as f_type × f_y × the reference
                // value and stored on the building. The first room computes it and later rooms
                // reuse the stored value.
                if (Building.q_v10_char <= 0.0)
                {
                    Table_4_7_f_type = Tables.NTA8800_11_14_f_type(Building.BuildingSubType, Building.BuildingImplementationType);
                    Table_4_9_f_y = Tables.NTA8800_11_13_f_y(Building.ConstructionYear);
                    Table_4_17_q_v10_spec_req = Tables.NTA8800_11_14_q_v10_spec_reken(Building.BuildingImplementationType);
                    Building.q_v10_char = Table_4_7_f_type * Table_4_9_f_y * Table_4_17_q_v10_spec_req;
                }

                ISSO51Room.q_is = Tables.Table_4_4_qis(Building.q_v10_char, ISSO51Room.VentilationSystemType, IsNonEnclosed, IsOccupiedSpace);
                
                double Table_4_8_qv_req = Tables.Table_4_8_qv_req(ISSO51Room.Type);
                double Table_4_8_qv_min = Tables.Table_4_8_qv_min(ISSO51Room.Type);

                // The table rate per floor area is compared with the table minimum, and the larger
                // is divided by 1000. Example: rate 0.9 with A_g 20 gives 18; against a minimum of
                // 7 that is 18, so q_v is 0.018.
                ISSO51Room.q_v = Math.Max(Table_4_8_qv_min, Table_4_8_qv_req * ISSO51Room.A_g) / 1000.0;
            }
            else
            {
                // A known q_v10_char up to 2.0 is used through the infiltration table; zero,
                // negative or larger values switch to the wind-based formula.
                if (Building.q_v10_char > 0.0 && Building.q_v10_char <= 2.0)
                {
                    ISSO51Room.q_is = Tables.Table_4_4_qis(Building.q_v10_char, ISSO51Room.VentilationSystemType, IsNonEnclosed, IsOccupiedSpace);
                }
                else
                {
                    double f_wind = NEN8088.Formules.f_wind(Building.Length, Building.Width, Building.Height);
                    // f_type defaults to 1.0 and is replaced only when the building's "uitvoering"
                    // property can be read and classified.
                    ISSO51Room.f_type = 1.0;
                    string uitvoering;
                    if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Building.BuildingId, "uitvoering", out uitvoering))
                    {
                        NEN8088.VerdiepingEnum verdieping = NEN8088.Analyse.BepaalVerdiepingType(uitvoering);
                        NEN8088.DaktypeEnum daktype = NEN8088.Analyse.BepaalDakType(uitvoering);
                        NEN8088.GeveltypeEnum geveltype = NEN8088.Analyse.BepaalGevelType(uitvoering);
                        ISSO51Room.f_type = NEN8088.Tabel9.f_type2(verdieping, daktype, geveltype, 0);
                    }
                    ISSO51Room.f_inf = Tables.Table_4_6_f_inf(ISSO51Room.VentilationSystemType);
                    ISSO51Room.q_i_spec = Tables.Table_4_7_q_i_spec(Building);
                    ISSO51Room.q_is = Formulas.q_is(f_wind, ISSO51Room.f_type, ISSO51Room.f_inf, ISSO51Room.q_i_spec);
                }

                double VolumeRoomNetto;
                // Net volume fallback order: the "netto inhoud" property, then A_g × room height,
                // then A_g × 2.6 m. Example: 12 m² with no height gives 31.2 m³.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "netto inhoud", out VolumeRoomNetto))
                {
                    double height;
                    if (RegelgevingDataExtractor.GeefAfstandInMeter(BuildingModel, RoomId, "hoogte", out height))
                    {
                        VolumeRoomNetto = ISSO51Room.A_g * height;
                    }
                    else
                    {
                        VolumeRoomNetto = ISSO51Room.A_g * 2.6;
                    }
                }

                double n_v;
                // Without a stored air change rate, 0.5 is used.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, RoomId, "ventilatievoud", out n_v))
                {
                    ISSO51Room.n_v = n_v;
                }
                else
                {
                    ISSO51Room.n_v = 0.5;
                }

                ISSO51Room.q_v = Formulas.q_v(ISSO51Room.n_v, VolumeRoomNetto);
            }

            // determine T_t
            DetermineRoomAirSupplyTemperature(BuildingModel, Building, ISSO51Room);
            
            // Without a known control type, only living rooms and living-kitchens get a
            // thermostat; with individual per-room control every room does; with central control
            // none does.
            if (Building.TemperatureControl == TemperatureControlType.Unknown)
            {
                ISSO51Room.HasThermostat = (ISSO51Room.Type == RoomType.LivingRoom || ISSO51Room.Type == RoomType.LivingRoomKitchen);
            }
            else
            {
                ISSO51Room.HasThermostat = (Building.TemperatureControl == TemperatureControlType.IndividualPerRoom);
            }
        }

        /// <summary>
        /// Sets T_t. Outside-air rooms take the building's design outdoor temperature. Inside-air
        /// rooms take the mean T_i of neighbouring rooms that are marked inside. Neighbours are
        /// found first through doors, and through walls of type UW only when no door leads to a
        /// known room. If no inside neighbour is found, the room's own T_i is kept. Example: doors
        /// to rooms at 20 and 18 give 19.
        /// </summary>
        private static void DetermineRoomAirSupplyTemperature(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building, ISSO51Room ISSO51Room)
        {
            // determine T_t
            if (ISSO51Room.VentilationAirType == RoomVentilationAirType.OutsideAir)
            {
                ISSO51Room.T_t = Building.T_e;
            }
            else
            {
                ISSO51Room.T_t = ISSO51Room.T_i;

                int NrOfNeighbourRooms = 0;
                double TotalTemperatureOfNeighbourRooms = 0.0;

                // Only doors whose adjacent room is already in Building.Rooms count. When this
                // runs, those are residential rooms only, because neighbour and adjacent rooms are
                // added later.
                var neighbourBoundaries = ISSO51Room.EnvelopeParts.Where(x => x.PartType == EnvelopePartType.Door &&
                                                                             (x.AdjacentRoomId != System.Guid.Empty && Building.Rooms.ContainsKey(x.AdjacentRoomId))).ToList();
                if (neighbourBoundaries.Count <= 0)
                {
                    neighbourBoundaries = ISSO51Room.EnvelopeParts.Where(x => x.PartType == EnvelopePartType.Wall && 
                    (x.AdjacentTo == BegrenzingTypeEnum.UW && (x.AdjacentRoomId != System.Guid.Empty && Building.Rooms.ContainsKey(x.AdjacentRoomId)))).ToList();
                }

                if (neighbourBoundaries.Count > 0)
                {
                    foreach (ISSO51EnvelopePart envelopePart in neighbourBoundaries)
                    {
                        var neighbour = Building.Rooms[envelopePart.AdjacentRoomId];
                        // Neighbours not marked inside are skipped, so they neither add to the sum
                        // nor to the count.
                        if (neighbour.IsInside)
                        {
                            NrOfNeighbourRooms++;
                            TotalTemperatureOfNeighbourRooms += neighbour.T_i;
                        }
                    }
                }

                if (NrOfNeighbourRooms > 0)
                {
                    ISSO51Room.T_t = TotalTemperatureOfNeighbourRooms / NrOfNeighbourRooms;
                }
            }
        }

        /// <summary>
        /// Classifies a room by lower-cased substrings of its name, Dutch and English, and the
        /// first matching test wins. A name with both a kitchen and a living-room word becomes
        /// LivingRoomKitchen. Because of the order, "Badkamer" becomes Bathroom and "meterkast"
        /// becomes StorageRoom through "kast" before "meter" is tested. Only when no keyword
        /// matches and the model is of the Klassiek type are the room's part objects used instead.
        /// </summary>
        private static RoomType DetermineRoomType(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid RoomId, string Name)
        {
            RoomType myRoomType = RoomType.Unknown;
            if ((Name.ToLower().Contains("keuken") || Name.ToLower().Contains("kitchen")) && (Name.ToLower().Contains("woonkamer") || Name.ToLower().Contains("living")))
            {
                myRoomType = RoomType.LivingRoomKitchen;
            }
            else if (Name.ToLower().Contains("keuken") || Name.ToLower().Contains("kitchen"))
            {
                myRoomType = RoomType.Kitchen;
            }
            else if (Name.ToLower().Contains("woonkamer") || Name.ToLower().Contains("living"))
            {
                myRoomType = RoomType.LivingRoom;
            }
            else if (Name.ToLower().Contains("slaap") || Name.ToLower().Contains("sleep"))
            {
                myRoomType = RoomType.Bedroom;
            }
            else if (Name.ToLower().Contains("bad") || Name.ToLower().Contains("bath"))
            {
                myRoomType = RoomType.Bathroom;
            }
            else if (Name.ToLower().Contains("toilet") || Name.ToLower().Contains("wc"))
            {
                myRoomType = RoomType.ToiletRoom;
            }
            else if (Name.ToLower().Contains("verkeer") || Name.ToLower().Contains("hal") || Name.ToLower().Contains("overloop") 
                || Name.ToLower().Contains("gang") || Name.ToLower().Contains("trappenhuis") || Name.ToLower().Contains("entree")
                || Name.ToLower().Contains("traffic") || Name.ToLower().Contains("hall") || Name.ToLower().Contains("landing")
                || Name.ToLower().Contains("stairwell") || Name.ToLower().Contains("entrance"))
            {
                myRoomType = RoomType.TrafficSpace;
            }
            else if (Name.ToLower().Contains("berg") || Name.ToLower().Contains("kast") || Name.ToLower().Contains("storage") || Name.ToLower().Contains("closet"))
            {
                myRoomType = RoomType.StorageRoom;
            }
            else if (Name.ToLower().Contains("zolder") || Name.ToLower().Contains("attic"))
            {
                myRoomType = RoomType.Attic;
            }
            else if (Name.ToLower().Contains("kelder") || Name.ToLower().Contains("basement"))
            {
                myRoomType = RoomType.Basement;
            }
            else if (Name.ToLower().Contains("serre") || Name.ToLower().Contains("conservatory"))
            {
                myRoomType = RoomType.Conservatory;
            }
            else if (Name.ToLower().Contains("kruip") || Name.ToLower().Contains("crawl"))
            {
                myRoomType = RoomType.Crawlspace;
            }
            else if (Name.ToLower().Contains("buiten") || Name.ToLower().Contains("outside"))
            {
                myRoomType = RoomType.Outside;
            }
            else if (Name.ToLower().Contains("meter") || Name.ToLower().Contains("overig") || Name.ToLower().Contains("other"))
            {
                myRoomType = RoomType.Other;
            }
            else if (BuildingModel.ModelType == InstantiesModelType.Klassiek)
            {
                // Assumes the instance can be cast to DhBouwObject in a Klassiek model. A
                // residence room is a bedroom, a kitchen or, by default, a living room; a sanitary
                // room is a toilet room or a bathroom.
                DhBasisGuidLijst DeelObjecten = ((DhBouwObject)BuildingModel.GeefInstantie(RoomId)).GeefDeelObjectIds();

                if (DeelObjecten.Contains(RUSO.VerblijfsRuimte))
                {
                    if (DeelObjecten.Contains(RUST.VoorSlapen))
                    {
                        myRoomType = RoomType.Bedroom;
                    }
                    else if (DeelObjecten.Contains(RUST.Woonkeuken) || DeelObjecten.Contains(RUST.Keuken))
                    {
                        myRoomType = RoomType.Kitchen;
                    }
                    else
                    {
                        myRoomType = RoomType.LivingRoom;
                    }
                }
                else if (DeelObjecten.Contains(RUSO.SanitaireRuimte))
                {
                    // A bathroom that includes a toilet is classified as ToiletRoom.
                    if (DeelObjecten.Contains(RUST.BadRuimteMetToilet) || DeelObjecten.Contains(RUST.ToiletRuimte))
                    {
                        myRoomType = RoomType.ToiletRoom;
                    }
                    else
                    {
                        myRoomType = RoomType.Bathroom;
                    }
                }
                else if (DeelObjecten.Contains(RUSO.VerkeersRuimte))
                {
                    myRoomType = RoomType.TrafficSpace;
                }
            }

            return myRoomType;
        }

        /// <summary>
        /// Chooses the room's heating type from the emitters in the room. One distinct type is used
        /// directly. Several types only give a result when floor heating is combined with
        /// high-temperature radiators, low-temperature radiators or wall heating, tested in that
        /// order; other mixes stay Unknown. A room without emitters falls back to the building's
        /// first heating type, if it has one.
        /// </summary>
        private static RoomHeatingType DetermineRoomHeatingType(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building, System.Guid RoomId)
        {
            RoomHeatingType myHeatingType = RoomHeatingType.Unknown;

            List<RoomHeatingType> RoomHeatingTypes = CollectRoomHeatingTypes(BuildingModel, RoomId, Building.HeatingSystemLT);
            if (RoomHeatingTypes.Count == 1)
            {
                myHeatingType = RoomHeatingTypes[0];
            }
            else if (RoomHeatingTypes.Count > 1)
            {
                // Example: floor heating plus HT radiators gives FloorAndRadiatorHT. Floor plus
                // ceiling heating stays Unknown.
                if (RoomHeatingTypes.Contains(RoomHeatingType.Floor))
                {
                    if (RoomHeatingTypes.Contains(RoomHeatingType.RadiatorHT))
                    {
                        myHeatingType = RoomHeatingType.FloorAndRadiatorHT;
                    }
                    else if (RoomHeatingTypes.Contains(RoomHeatingType.RadiatorLT))
                    {
                        myHeatingType = RoomHeatingType.FloorAndRadiatorLT;
                    }
                    else if (RoomHeatingTypes.Contains(RoomHeatingType.Wall))
                    {
                        myHeatingType = RoomHeatingType.FloorAndWall;
                    }
                }
            }
            else if (Building.HeatingTypes.Count > 0)
            {
                // use building value
                myHeatingType = Building.HeatingTypes[0];
            }

            return myHeatingType;
        }

        /// <summary>
        /// Reads heating data from the first calculation zone: the individual-system flag, whether
        /// the distribution runs at low temperature, the emitter types, the temperature control,
        /// the design setpoint, and whether a night reduction applies. HeatingTypes is set to an
        /// empty list first, so later Count checks work when there is no zone or no system.
        /// </summary>
        private static void DetermineBuildingHeatingProperties(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building)
        {
            Building.HeatingTypes = new System.Collections.Generic.List<RoomHeatingType>();

            var zoneIds = CollectCalculationZones(BuildingModel, Building.BuildingId);
            if (zoneIds.Count > 0)
            {
                System.Guid ZoneId = zoneIds[0];
                System.Guid Em_id = RegelgevingDataExtractor.GeefVerwarmingsysteem(BuildingModel, ZoneId);

                bool IndividualHeatingSystem = true;
                // The individual-system flag keeps its current building value unless the property
                // is found.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Em_id, "individueel systeem", out IndividualHeatingSystem))
                {
                    // do not override
                    Building.IndividualHeatingSystem = IndividualHeatingSystem;
                }

                System.Guid Dl_id;
                System.Guid Et_id;
                System.Guid El_id;
                System.Guid Od_id;
                // The LT flag, emitter types and control type are only set when the system ids can
                // be resolved; otherwise they keep their previous values.
                if(RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(BuildingModel, Em_id, out Dl_id, out Et_id, out El_id, out Od_id))
                {
                    string TemperatureTypeNames;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, Dl_id, "temperatuurniveau", out TemperatureTypeNames);
                    // Low temperature means the level text is not exactly "HT" and contains none
                    // of 60, 65, 70, 75, 80 or 90. Example: "55/45" gives LT; "70/50" does not.
                    Building.HeatingSystemLT = (TemperatureTypeNames != "HT" && !TemperatureTypeNames.Contains("60") && !TemperatureTypeNames.Contains("65") && !TemperatureTypeNames.Contains("70")
                                             && !TemperatureTypeNames.Contains("75") && !TemperatureTypeNames.Contains("80") && !TemperatureTypeNames.Contains("90"));

                    // collect the heat emitters of the emission system
                    DhBasisGuidLijst EmitterIds = BuildingModel.GeefOnderdeelSubOnderdelen(Od_id, "verwarmingslichaam");
                    // Building-wide emitter types; DetermineRoomHeatingType uses the first one for
                    // rooms without emitters of their own.
                    Building.HeatingTypes = DetermineHeatingTypes(BuildingModel, EmitterIds, Building.HeatingSystemLT);
                    // Control is read from the Od_id component, which is passed into the parameter
                    // named EmId.
                    Building.TemperatureControl = DetermineTemperatureControl(BuildingModel, Od_id);
                }
                double thermostatSetting = Common.Analysis.ReadPropertyDouble(BuildingModel, ZoneId, GalreLin.Property.RoomGroupThermostatSetting, 0.0, true);
                // A thermostat setting of 17 or lower, including the 0.0 returned when absent, is
                // replaced by Constants.T_i_default.
                Building.DesignSetpointTemperature = thermostatSetting > 17.0 ? thermostatSetting : Constants.T_i_default;
                double nightReduction = Common.Analysis.ReadPropertyDouble(BuildingModel, ZoneId, GalreLin.Property.RoomGroupThermostatNightReduction, 0.0, true);
                // Any positive night reduction enables the extra allowance for limited operating
                // time.
                Building.CalculateAdditionLimitedOperatingTime = nightReduction > 0.0;
            }
        }

        /// <summary>
        /// Maps the emission temperature control text to a control type by substring. The central
        /// keywords are tested first, so a text matching both groups counts as centrally
        /// controlled. An empty or unrecognised text stays Unknown.
        /// </summary>
        private static TemperatureControlType DetermineTemperatureControl(DhGebouwModel.DhGebouwModel BuildingModel, Guid EmId)
        {
            var tempControlType = TemperatureControlType.Unknown;
            var tempControlProperty = Common.Analysis.ReadPropertyString(BuildingModel, EmId, PropertyIds.EmissionTemperatureControl, "");

            if (tempControlProperty.Contains("hoofdvertrek") || tempControlProperty.Contains("kamerthermostaat") || tempControlProperty.Contains("centrale aanvoer"))
            {
                tempControlType = TemperatureControlType.CentrallyControlled;
            }
            else if (tempControlProperty.Contains("per ruimte") || tempControlProperty.Contains("netwerk") || tempControlProperty.Contains("gecertificeerd") || tempControlProperty.Contains("verklaring"))
            {
                tempControlType = TemperatureControlType.IndividualPerRoom;
            }

            return tempControlType;
        }

        /// <summary>
        /// Lists the heating types of the components placed in the room, using the building's LT
        /// flag to split radiators.
        /// </summary>
        private static List<RoomHeatingType> CollectRoomHeatingTypes(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid RoomId, bool LT)
        {
            var emitterIds = BuildingModel.GeefRuimteOnderdelen(RoomId);
            return DetermineHeatingTypes(BuildingModel, emitterIds, LT);
        }

        /// <summary>
        /// Maps each emitter's use text (lower-cased) to a heating type, taking the first keyword
        /// that matches. Convectors and radiators become fan-driven when the product text contains
        /// "ventilator"; otherwise they are low or high temperature depending on LT. Air heating is
        /// counted as a high-temperature radiator, and radiant systems as ceiling heating. Emitters
        /// matching nothing are ignored. Duplicates are removed, so two radiators in one room count
        /// as a single type in DetermineRoomHeatingType.
        /// </summary>
        private static List<RoomHeatingType> DetermineHeatingTypes(DhGebouwModel.DhGebouwModel BuildingModel, DhBasisGuidLijst EmitterIds, bool LT)
        {
            List<RoomHeatingType> RoomHeatingTypes = new List<RoomHeatingType>();

            foreach (System.Guid EmitterId in EmitterIds)
            {
                string useType;
                string disiplineType;
                string techRef;
                string onderdeelSoort;
                string onderdeelProduct;
                BuildingModel.GeefOnderdeelDeelObjecten(EmitterId, out useType, out disiplineType, out techRef, out onderdeelSoort, out onderdeelProduct);

                if (useType.ToLower().Contains("betonkernactivering"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.ConcreteCoreActivation);
                }
                else if (useType.ToLower().Contains("convector") || useType.ToLower().Contains("radiator"))
                {
                    if (onderdeelProduct.ToLower().Contains("ventilator"))
                    {
                        RoomHeatingTypes.Add(RoomHeatingType.FanDrivenRadiator);
                    }
                    else if (LT)
                    {
                        RoomHeatingTypes.Add(RoomHeatingType.RadiatorLT);
                    }
                    else
                    {
                        RoomHeatingTypes.Add(RoomHeatingType.RadiatorHT);
                    }
                }
                else if (useType.ToLower().Contains("ventilatorgedreven"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.FanDrivenRadiator);
                }
                else if (useType.ToLower().Contains("plintverwarming"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Base);
                }
                else if (useType.ToLower().Contains("infrarood"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Local);
                }
                else if (useType.ToLower().Contains("lucht"))
                {
                    // "lucht" is tested after the radiator and fan keywords, so only use texts
                    // without those words reach this branch.
                    RoomHeatingTypes.Add(RoomHeatingType.RadiatorHT);
                }
                else if (useType.ToLower().Contains("vloerverwarming"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Floor);
                }
                else if (useType.ToLower().Contains("wandverwarming"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Wall);
                }
                else if (useType.ToLower().Contains("plafondverwarming"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Ceiling);
                }
                else if (useType.ToLower().Contains("warmwaterstraling") || useType.ToLower().Contains("zwartebuis") || useType.ToLower().Contains("straling"))
                {
                    RoomHeatingTypes.Add(RoomHeatingType.Ceiling);
                }
            }

            return RoomHeatingTypes.Distinct().ToList();
        }

        /// <summary>
        /// Adds up the lengths of the perimeter floor components on the edges of the room's
        /// constructions. An edge part that is a construction-part group is expanded into its parts
        /// before their components are taken. Components whose length cannot be read add nothing.
        /// </summary>
        private static double DeterminePerimeterLength(DhGebouwModel.DhGebouwModel BuildingModel, Guid RoomId)
        {
            double PerimeterLength = 0.0;

            var roomConstructions = BuildingModel.GeefRuimteConstructies(RoomId);
            foreach (Guid roomConstruction in roomConstructions)
            {
                var edgeConstructionParts = BuildingModel.GeefRuimteConstructieGatKnooplijnBouwdelen(roomConstruction);
                foreach (Guid edgeConstructionPart in edgeConstructionParts)
                {
                    DhBasisGuidLijst ConstructionParts = new DhBasisGuidLijst();
                    // A group edge accumulates the components of every part in it; a single part
                    // gives its components directly.
                    if (BuildingModel.GeefInstantieType(edgeConstructionPart) == DorviNo.DhDbKlasseEnum.BouwdeelGroep)
                    {
                        var constructionGroups = BuildingModel.GeefBouwdeelgroepBouwdelen(edgeConstructionPart);
                        foreach (Guid constructionGroup in constructionGroups)
                        {
                            ConstructionParts.AddRange(BuildingModel.GeefBouwdeelOnderdelen(constructionGroup));
                        }
                    }
                    else
                    {
                        ConstructionParts = BuildingModel.GeefBouwdeelOnderdelen(edgeConstructionPart);
                    }

                    foreach (Guid ConstructionPart in ConstructionParts)
                    {
                        if (RegelgevingDataExtractor.IsPerimeterVloer(BuildingModel, ConstructionPart))
                        {
                            double Length;
                            if (RegelgevingDataExtractor.GeefLengteInMeter(BuildingModel, ConstructionPart, out Length))
                            {
                                PerimeterLength += Length;
                            }
                        }
                    }
                }
            }

            return PerimeterLength;

        }

        // collect constructions, openings and their corresponding properties that make up ISSO room
        private static void CollectISSO51RoomEnvelopeParts(DhGebouwModel.DhGebouwModel BuildingModel, ISSO51Building Building, System.Guid RoomId, ISSO51Room ISSO51Room)
        {
            // Replaces any existing list, so calling this twice for the same room does not
            // duplicate parts.
            ISSO51Room.EnvelopeParts = new List<ISSO51EnvelopePart>();

            var EnvelopeParts = Common.Analysis.CollectEnvelopeParts(BuildingModel, RoomId);
            foreach (var EnvelopePart in EnvelopeParts)
            {
                var ISSO51EnvelopePart = new ISSO51EnvelopePart(EnvelopePart);
                ISSO51EnvelopePart.U = EnvelopePart.U.Afronden2();

                if (EnvelopePart.AdjacentTo == BegrenzingTypeEnum.Buren)
                {
                    // The neighbour count comes from the building type and subtype, so it is the
                    // same for every neighbour part in the building.
                    int nrOfNeigbours = DetermineNrOfNeighbours(Building);
                    ISSO51EnvelopePart.c_z = Tables.Table_2_7_c_z(Building.CertaintyClassNeighbours, nrOfNeigbours);
                }
                else if (EnvelopePart.AdjacentTo == BegrenzingTypeEnum.AVR)
                {
                    // Unlike the basic collector, this lowers the floor height for any room with a
                    // ground part, heated or not.
                    Building.FloorHeight = Math.Min(Building.FloorHeight, Common.Analysis.DetermineFloorHeight(BuildingModel, RoomId));
                    double f_gw;
                    // f_gw keeps its default unless the adjacent space exists and carries a
                    // "grondwaterfactor".
                    if (EnvelopePart.AdjacentRoomId != System.Guid.Empty && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(BuildingModel, EnvelopePart.AdjacentRoomId, "grondwaterfactor", out f_gw))
                    {
                        ISSO51EnvelopePart.f_gw = f_gw;
                    }
                }

                ISSO51EnvelopePart.f = 1.0;

                // Floor-type heating, including concrete core activation, heats the floor;
                // combined floor and wall heating heats both; ceiling heating also marks roofs.
                // All other types, including Unknown, mark no surface as heated.
                switch (ISSO51Room.HeatingType)
                {
                    case RoomHeatingType.FloorAndRadiatorHT:
                    case RoomHeatingType.FloorAndRadiatorLT:
                    case RoomHeatingType.Floor:
                    case RoomHeatingType.ConcreteCoreActivation:
                        ISSO51EnvelopePart.IsHeatedSurface = (ISSO51EnvelopePart.PartType == EnvelopePartType.Floor);
                        break;

                    case RoomHeatingType.FloorAndWall:
                        ISSO51EnvelopePart.IsHeatedSurface = (ISSO51EnvelopePart.PartType == EnvelopePartType.Floor || ISSO51EnvelopePart.PartType == EnvelopePartType.Wall);
                        break;

                    case RoomHeatingType.Wall:
                        ISSO51EnvelopePart.IsHeatedSurface = (ISSO51EnvelopePart.PartType == EnvelopePartType.Wall);
                        break;

                    case RoomHeatingType.Ceiling:
                        ISSO51EnvelopePart.IsHeatedSurface = (ISSO51EnvelopePart.PartType == EnvelopePartType.Ceiling || ISSO51EnvelopePart.PartType == EnvelopePartType.Roof);
                        break;

                    default:
                        ISSO51EnvelopePart.IsHeatedSurface = false;
                        break;
                }
                ISSO51Room.EnvelopeParts.Add(ISSO51EnvelopePart);
            }
        }

        /// <summary>
        /// Estimates the number of neighbouring dwellings from substrings of the building type, and
        /// when none of those match, from the subtype. Detached gives 0, corner gives 1, terraced
        /// gives 2, "tussen midden" gives 4, "tussen vloer" or "hoek midden" gives 3, and "hoek
        /// vloer" gives 2. Any other text gives 0.
        /// </summary>
        private static int DetermineNrOfNeighbours(ISSO51Building building)
        {
            var nrOfNeigbours = 0;

            if (building.BuildingType.ToLower().Contains("vrijstaand"))
            {
                nrOfNeigbours = 0;
            }
            else if (building.BuildingType.ToLower().Contains("hoekligging"))
            {
                nrOfNeigbours = 1;
            }
            else if (building.BuildingType.ToLower().Contains("tussenligging"))
            {
                nrOfNeigbours = 2;
            }
            // SubType
            else if (building.BuildingSubType.ToLower().Contains("tussen midden"))
            {
                nrOfNeigbours = 4;
            }
            else if (building.BuildingSubType.ToLower().Contains("tussen vloer") || building.BuildingSubType.ToLower().Contains("tussen vloer") || building.BuildingSubType.ToLower().Contains("hoek midden"))
            {
                nrOfNeigbours = 3;
            }
            else if (building.BuildingSubType.ToLower().Contains("hoek vloer") || building.BuildingSubType.ToLower().Contains("tussen vloer"))
            {
                nrOfNeigbours = 2;
            }

            return nrOfNeigbours;
        }

        /// <summary>
        /// Finds calculation zones three group levels below the building: sub-groups that pass
        /// IsGBO, their climate zones, and the calculation-zone sub-groups of those. Callers in
        /// this class only use the first zone and return early or keep defaults when the list is
        /// empty.
        /// </summary>
        private static DhBasisGuidLijst CollectCalculationZones(DhGebouwModel.DhGebouwModel BuildingModel, System.Guid BuildingId)
        {
            DhBasisGuidLijst CalculationZoneIds = new DhBasisGuidLijst();

            var ResidentialFunctionIds = BuildingModel.GeefRuimtegroepSubRuimtegroepen(BuildingId);
            foreach (Guid ResidentialFunctionId in ResidentialFunctionIds)
            {
                if (RegelgevingDataExtractor.IsGBO(BuildingModel, ResidentialFunctionId))
                {
                    var KlimatiseringszoneIds = RegelgevingDataExtractor.GeefKlimatiseringszones(BuildingModel, ResidentialFunctionId);
                    foreach (Guid KlimatiseringszoneId in KlimatiseringszoneIds)
                    {
                        var SubRuimteIds = BuildingModel.GeefRuimtegroepSubRuimtegroepen(KlimatiseringszoneId);
                        foreach (Guid SubRuimteId in SubRuimteIds)
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(BuildingModel, SubRuimteId))
                            {
                                CalculationZoneIds.Add(SubRuimteId);
                            }
                        }
                    }
                }
            }

            return CalculationZoneIds;
        }

        /// <summary>
        /// Builds a report for an already calculated building. It copies the messages gathered
        /// during collection, adds a heading item, one item per room with its heat loss rounded by
        /// ToString(0), and a final item with the required power. Rooms from all collectors are
        /// listed, neighbour and adjacent rooms included. Nothing in this class assigns Phi_HL or
        /// Phi_source, so the report shows whatever values they hold at call time.
        /// </summary>
        public static RegelgevingValidatie GenerateResults(ISSO51Building Building)
        {
            RegelgevingValidatie myResults = new RegelgevingValidatie();
            // Reads the static list from the last collection; a new RegelgevingValidatie is
            // returned, so mResults itself is not changed.
            myResults.Items.AddRange(mResults.Items);

            myResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Juist, "WARMTEVERLIES PER VERTREK", " ", " ", null, " ", " ", " "));
            foreach (ISSO51Room Room in Building.Rooms.Values)
            {
                myResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Juist, Room.Name, cISSO51NAME, cISSO51CALCULATION, null, " ", Room.Phi_HL.ToString(0)));
            }

            myResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Juist, "Benodigd vermogen", cISSO51NAME, cISSO51CALCULATION, null, " ", Building.Phi_source.ToString(0)));

            return myResults;
        }

        /// <summary>
        /// Adds an item with result Onjuist to the shared message list.
        /// </summary>
        private static void GenerateError(string Message, object InstanceId)
        {
            mResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Onjuist, Message, cISSO51NAME, cISSO51ANALYSIS, InstanceId));
        }

        /// <summary>
        /// Adds an item with result MoetVerbeteren, used when the renovation year is rejected.
        /// </summary>
        private static void GenerateWarning(string Message, object InstanceId)
        {
            mResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.MoetVerbeteren, Message, cISSO51NAME, cISSO51ANALYSIS, InstanceId));
        }

        /// <summary>
        /// Adds an item with result Juist, used to report which renovation year is applied.
        /// </summary>
        private static void GenerateInfo(string Message, object InstanceId)
        {
            mResults.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Juist, Message, cISSO51NAME, cISSO51ANALYSIS, InstanceId));
        }
    }
}
