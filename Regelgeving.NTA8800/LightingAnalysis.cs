/*
 * Fills in lighting input for each non-domestic calculation zone from the building model. Each
 * such zone gets a fresh LightingInOut holding its area and a list of lighting zones. That list is
 * built from sub-groups flagged as lighting zones, or, if none are flagged, from the zone itself.
 * Each lighting zone is read property by property, and its free-text control, technology and
 * maintenance settings are lowercased and matched by substring to enum values, where the first
 * match wins. Two helpers wrap messages as validation items tagged with this class's fixed source
 * labels.
 */
using DhGebouwModel;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class LightingAnalysis
    {
        /// <summary>
        /// Both constants are passed unchanged into every validation item built by GenerateError
        /// and GenerateWarning.
        /// </summary>
        private const string cNTA8800 = "NTA8800";
        private const string cNTA8800ANALYSIS = "verlichting analyse";

        /// <summary>
        /// Changes the zones in place. Zones whose IsDomesticFunction is true are skipped, so their
        /// Lighting is left as it was.
        /// </summary>
        internal static void CollectLightingSystem(DhInstantiesModel Model, List<CalculationZone> Zones, RegelgevingValidatie Result)
        {

            foreach (CalculationZone Zone in Zones)
            {

                if (!Zone.IsDomesticFunction)
                {
                    // A new object replaces any earlier Lighting, so running this twice rebuilds
                    // the data rather than adding to it. The += on the fresh object therefore acts
                    // as a plain copy of the zone area.
                    Zone.Lighting = new LightingInOut();
                    Zone.Lighting.A_g += Zone.A_g;
                    Zone.Lighting.LightingZones = new List<LightingZone>();

                    // neem onderliggende ruimte(-groep-)en mee
                    foreach (Guid SubRuimteGroepId in Model.GeefRuimtegroepSubRuimtegroepen(Zone.ZoneId))
                    {
                        // Sub-groups that fail this check add nothing, even though they belong to
                        // the zone.
                        if (RegelgevingDataExtractor.IsVerlichtingszone(Model, SubRuimteGroepId))
                        {
                            LightingZone lz = CreateAndReadLightingZone(Model, SubRuimteGroepId);
                            Zone.Lighting.LightingZones.Add(lz);
                        }
                    }

                    // Guarantees at least one lighting zone per non-domestic zone. For example, a
                    // zone with three sub-groups, none flagged, gets one lighting zone read from
                    // the zone's own properties.
                    if (Zone.Lighting.LightingZones.Count <= 0)
                    {
                        // wanneer er geen lightingzones gemaakt zijn: maak er zelf 1
                        LightingZone lz = CreateAndReadLightingZone(Model, Zone.ZoneId);
                        Zone.Lighting.LightingZones.Add(lz);
                    }
                }

            }
        }

        private static LightingZone CreateAndReadLightingZone(DhInstantiesModel Model, Guid LightingZoneId)
        {
            // Missing numeric properties default to 0, so an unset area or power reads as zero
            // rather than failing.
            double A_g_vqj = Analysis.ReadPropertyDouble(Model, LightingZoneId, PropertyIds.ZoneUsageArea, 0, true);

            double P_n_spec_nom = Analysis.ReadPropertyDouble(Model, LightingZoneId, PropertyIds.ZoneSpecificInstalledPower, 0, true);
            double P_em = Analysis.ReadPropertyDouble(Model, LightingZoneId, PropertyIds.ZoneEmergencyLightingInstalledPower, 0, true);
            double P_pc = Analysis.ReadPropertyDouble(Model, LightingZoneId, PropertyIds.ZoneEmergencyLightingStandbyPower, 0, true);
            // Lowercasing makes the later substring tests case-insensitive. An unset property
            // becomes an empty string, which matches nothing and so falls through to each method's
            // default enum value.
            string Control_str = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneLightingControl, "").ToLower();
            string Daylight_Control_str = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneDaylightControl, "").ToLower();
            Boolean Extraction = Analysis.ReadPropertyBool(Model, LightingZoneId, PropertyIds.ZoneLightingExtraction, false); ;
            double Daylight_Factor = Analysis.ReadPropertyDouble(Model, LightingZoneId, PropertyIds.ZoneDaylightFactor, 0, true);

            // CentralOnOff is set by its own substring test on the control text. DetectionSystem
            // is derived from that same text by separate rules.
            LightingZone lz = new LightingZone
            {
                Description = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneDescription, ""),
                A_g_vqj = A_g_vqj,
                CentralOnOff = Control_str.Contains("centraal aan/uit"),
                DaylightControl = DetermineDaylightControl(Daylight_Control_str),
                DetectionSystem = DetermineDetectionSystem(Control_str),
                LightingSystem = DetermineCompensationType(Model, LightingZoneId),
                LightingTechnology = DetermineLightingTechnology(Model, LightingZoneId),
                P_n_spec = P_n_spec_nom,
                F_D = Daylight_Factor
            };
            // An emergency fixture is added only when both powers are positive. With P_em = 5 and
            // P_pc = 0, the zone gets no fixture.
            if ((P_em > 0) && (P_pc > 0))
            {
                // Models the emergency lighting as a single fixture (N_L = 1) spanning the whole
                // usage area, with the same specific power as the zone.
                LightingFixture lf = new LightingFixture
                {
                    A_g_vz = A_g_vqj,
                    N_L = 1,
                    P_em = P_em,
                    P_pc = P_pc,
                    P_n_spec = P_n_spec_nom,
                    FixtureExtraction = Extraction
                };
                lz.LightingFixtures.Add(lf);
            }

            return lz;
        }

        /// <summary>
        /// The dimming value needs both "daglichtsensoren" and "dimmen". Sensors without dimming,
        /// or just "automatisch", give the non-dimming sensor value. Any other text, including
        /// empty, means no daylight control.
        /// </summary>
        private static DaylightControl DetermineDaylightControl(string ControlStr)
        {
            if (ControlStr.Contains("daglichtsensoren"))
            {
                if (ControlStr.Contains("dimmen"))
                {
                    return DaylightControl.DaylightControlSensorsDimming;
                }

                return DaylightControl.DaylightControlSensorsNoOsDaylight;
            }

            if (ControlStr.Contains("automatisch"))
            {
                return DaylightControl.DaylightControlSensorsNoOsDaylight;
            }

            return DaylightControl.NoDaylightControl;
        }

        /// <summary>
        /// The tests run in a fixed order and the first hit wins. So "centraal aan/uit met
        /// automatisch aan gedimd" stops at "centraal aan" and returns ManualAdjustmentNoPresence
        /// before the dimmed check is reached.
        /// </summary>
        private static LightingDectectionSystem DetermineDetectionSystem(string ControlStr)
        {
            if (ControlStr.Contains("veegpulsschakeling"))
            {
                return LightingDectectionSystem.IntermittentActuationForLimitedTimePeriod;
            }

            if (ControlStr.Contains("daglichtschakeling"))
            {
                return LightingDectectionSystem.ConstantlyOnWithDaylightControl;
            }

            if (ControlStr.Contains("vertrekschakeling"))
            {
                // vertrekschakeling...geen standaard definitie in NEN7120
                return LightingDectectionSystem.ManualAdjustmentNoPresence;
            }

            // This test also matches any text containing "centraal aan/uit", the same phrase that
            // sets CentralOnOff.
            if (ControlStr.Contains("centraal aan"))
            {
                return LightingDectectionSystem.ManualAdjustmentNoPresence;
            }

            if (ControlStr.Contains("automatisch aan"))
            {
                if (ControlStr.Contains("gedimd"))
                {
                    // onderscheid tussen de categorien wordt niet gemaakt omdat dat bij de schakelhoogte wel het geval is
                    return LightingDectectionSystem.AutomaticAdjustmentPermanentlyDimmed;
                }

                return LightingDectectionSystem.ConstantlyOnWithDaylightControl;
            }

            // Within manual switch-on, "gedimd" is checked before "handmatig uit". "handmatig aan
            // / handmatig uit" gives ManualAdjustmentNoPresence, while "handmatig aan" alone gives
            // ManualAdjustmentAutomaticAdjustment.
            if (ControlStr.Contains("handmatig aan"))
            {
                if (ControlStr.Contains("gedimd"))
                {
                    return LightingDectectionSystem.ConstantlyOnManualMomentarySwitching;
                }

                if (ControlStr.Contains("handmatig uit"))
                {
                    return LightingDectectionSystem.ManualAdjustmentNoPresence;
                }

                return LightingDectectionSystem.ManualAdjustmentAutomaticAdjustment;
            }

            // Reached for empty or unrecognised text, so the default matches the vertrekschakeling
            // and central cases.
            return LightingDectectionSystem.ManualAdjustmentNoPresence;
        }

        /// <summary>
        /// When the technology property is blank, this reads the maintenance-factor property
        /// instead, the same one DetermineCompensationType reads, and classifies that text.
        /// </summary>
        private static LightingTechnology DetermineLightingTechnology(DhInstantiesModel Model, Guid LightingZoneId)
        {
            string LightingTechnology_str = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneLightingTechnology, "").ToLower();
            if (string.IsNullOrWhiteSpace(LightingTechnology_str))
            {
                LightingTechnology_str = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneMaintainanceFactorLighting, "").ToLower();
            }

            // Checked first, so text with "zonder separate ballast" is classed as gas discharge
            // even if it also names another technology.
            if (LightingTechnology_str.Contains("zonder separate ballast"))
            {
                return LightingTechnology.GasDischargeLamp;
            }

            if (LightingTechnology_str.Contains("led"))
            {
                return LightingTechnology.Led;
            }

            if (LightingTechnology_str.Contains("fluorescentie"))
            {
                // T5 is tested before T8 and T12. The high-frequency electronic ballast case is
                // told apart only among T8 lamps. Fluorescent text naming no known tube type gives
                // OtherLightingTechnologyFluorescence.
                if (LightingTechnology_str.Contains("t5"))
                {
                    return LightingTechnology.FluorescentLampT5;
                }
                else if (LightingTechnology_str.Contains("t8"))
                {
                    if (LightingTechnology_str.Contains("hoogfrequent"))
                    {
                        return LightingTechnology.FluorescentLampT8ElectronicBallastHighFrequency;
                    }

                    return LightingTechnology.FluorescentLampT8MagneticBallast;
                }
                if (LightingTechnology_str.Contains("t12"))
                {
                    return LightingTechnology.FluorescentLampT12;
                }

                return LightingTechnology.OtherLightingTechnologyFluorescence;
            }

            return LightingTechnology.OtherLightingTechnology;
        }

        /// <summary>
        /// "led met nieuwwaarde" must be tested before "met nieuwwaarde", because the longer phrase
        /// contains the shorter one. Swapping them would class LED luminaires as
        /// LuminariesWithNewValueMaintained. Empty or other text falls back to
        /// maintenance-factor-based luminaires.
        /// </summary>
        private static LightingSystem DetermineCompensationType(DhInstantiesModel Model, Guid LightingZoneId)
        {
            string CompensationMethod_str = Analysis.ReadPropertyString(Model, LightingZoneId, PropertyIds.ZoneMaintainanceFactorLighting, "").ToLower();

            if (CompensationMethod_str.Contains("led met nieuwwaarde"))
            {
                return LightingSystem.LedBased;
            }

            if (CompensationMethod_str.Contains("met nieuwwaarde"))
            {
                return LightingSystem.LuminariesWithNewValueMaintained;
            }

            return LightingSystem.LuminairesBasedOnMaintenanceFactor;
        }

        #region Generate messages

        /// <summary>
        /// Builds an item with result Afwijkend and the class's standard and analysis labels.
        /// InstanceId is optional and defaults to null.
        /// </summary>
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Afwijkend, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        /// <summary>
        /// Same as GenerateError, but with result Onvolledig.
        /// </summary>
        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Onvolledig, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        #endregion Generate messages
    }
}
