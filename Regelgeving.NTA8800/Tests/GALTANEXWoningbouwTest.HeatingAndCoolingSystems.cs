/*
 * Static helpers that overwrite a ClimateZone's HeatingInput or CoolingInput with a fixed,
 * hard-coded installation, one helper per named case. Each heating helper builds a new
 * HeatingSystem and assigns it to the zone. It then attaches a new generator list, a distribution
 * and an emission with its own emitter list to that same object, so the system has to be assigned
 * before any of those parts. The two cooling helpers follow the same pattern with CoolingSystem.
 * The only state touched is the zone passed in, and a second helper of the same kind replaces
 * everything the first one wrote.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        #region Methods
        #region EPW relevant methods

        /// <summary>
        /// Add heating system as in case of EPW204f.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW204f(ClimateZone Zone)
        {
            // Replacing HeatingInput with a new object discards any heating configuration the zone
            // held before, so every later step in this method writes into this instance only. The
            // installation here is individual, with TBEL tuning, intermittent operation and on/off
            // control. Unlike the EPW406 helpers it leaves MechanicalVentilationPresent unset, so
            // that property keeps whatever default HeatingSystem gives it.
            Zone.HeatingInput      = new HeatingSystem()
            {
                IndividualInstallation              = true,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
            };

            // The Add further down dereferences Generators, so the list must be assigned first.
            // Assigning a new list also replaces any list the new HeatingSystem may already carry,
            // so the zone ends up with exactly the generators added in this method.
            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // A single natural-gas generator with HR_100 as both boiler type and generator type.
            // It is the only generator in these helpers that sets ElectricPower, here 2.0, and the
            // only gas generator with ImprovedDesign set.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.HR_100,
                GeneratorType                           = HeatingGeneratorTypeEnum.HR_100,
                ElectricPower                           = 2.0,
                InstallationYear                        = 2021,
                ImprovedDesign                          = true,
            };

            // After this Add the list holds exactly one generator.
            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Distribution uses post-2000 insulation with insulated piping and valves.
            // AuxilaryEnergyPumpIncluded is true here, while EPW205a, 205c, 206a and 406i assign
            // it false and EPW406t, v, w and x leave it unset.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                      = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                     = true,
                InsulatedValves                     = true,
                AuxilaryEnergyPumpIncluded          = true,
            };

            // Supply 75 and return 65 give a 10 degree drop across the emitters. The other heating
            // helpers use 80/60 (20 degrees), 50/42 (8 degrees) or 45/40 (5 degrees).
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature             = 75.0,
                DesignReturnTemperature             = 65.0,
            };

            // Emitters lives inside Emission, so Emission must be assigned just above before this
            // list can be set on it.
            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            // Water-based floor heating in screed on an external wall with the least-insulation
            // option. Every heating helper in this file uses these same emitter values, so the
            // cases differ only in their system, generator, distribution and emission settings.
            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            // One emitter is added, so the emission side consists of a single floor-heating
            // surface.
            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating system as in case of EPW205a.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW205a(ClimateZone Zone)
        {
            // This is a collective installation (IndividualInstallation false) with
            // RenovationGeneratorAdded explicitly false. Only this helper and EPW205c set that
            // flag.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation              = false,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
                RenovationGeneratorAdded            = false,
            };

            // A fresh list, so the two generators added below are its only entries.
            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // First of two gas generators. Both have NominalLoad 10, both sit outside the thermal
            // envelope and both use GeneratorType STANDARD_HR. They differ only in BoilerType,
            // which is STANDARD_HR here and CONVENTIONEEL in the second.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.STANDARD_HR,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                InsideThermalEnvelope                   = false,
                InstallationYear                        = 2021,
                NominalLoad                             = 10
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Reusing the local variable leaves the first generator intact, because its reference
            // is already stored in the list. Assigning a new object to heatGenerator does not
            // change the entry that was added.
            heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                InsideThermalEnvelope                   = false,
                InstallationYear                        = 2021,
                NominalLoad                             = 10
            };

            // The list now holds two generators in insertion order: the STANDARD_HR boiler first
            // and the CONVENTIONEEL boiler second.
            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Same distribution as EPW204f except that AuxilaryEnergyPumpIncluded is false.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                      = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                     = true,
                InsulatedValves                     = true,
                AuxilaryEnergyPumpIncluded          = false,
            };

            // Supply 80 and return 60 give a 20 degree drop, the widest spread among these
            // helpers.
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature             = 80.0,
                DesignReturnTemperature             = 60.0,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            // The emitter repeats the one used in EPW204f, so only the generators and temperatures
            // separate this case from it.
            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating system as in case of EPW205c.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW205c(ClimateZone Zone)
        {
            // System settings are identical to EPW205a, including RenovationGeneratorAdded false.
            // The two cases differ in their generator list and design temperatures.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation              = false,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
                RenovationGeneratorAdded            = false,
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // Unlike EPW205a, none of the three generators in this helper sets InstallationYear,
            // so each keeps that property's default.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.STANDARD_HR,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                InsideThermalEnvelope                   = false,
                NominalLoad                             = 10
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // The second and third generators are built with identical values, including one pilot
            // flame and one device each. They are still two separate objects, so the list contains
            // both rather than one merged entry.
            heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                InsideThermalEnvelope                   = false,
                NominalLoad                             = 10,
                NumberOfPilotFlames                     = 1,
                NumberOfDevices                         = 1,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // A copy of the previous generator. Removing it would lower the generator count from
            // three to two.
            heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                InsideThermalEnvelope                   = false,
                NominalLoad                             = 10,
                NumberOfPilotFlames                     = 1,
                NumberOfDevices                         = 1,
            };

            // The list now holds three generators: one STANDARD_HR boiler followed by two
            // CONVENTIONEEL boilers with pilot flames.
            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Same distribution values as EPW205a.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true,
                AuxilaryEnergyPumpIncluded              = false,
            };

            // Supply 50 and return 42 give an 8 degree drop, lower than EPW205a's 80/60 but with
            // the same emitter.
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 50.0,
                DesignReturnTemperature                 = 42.0,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating system as in case of EPW206a.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW206a(ClimateZone Zone)
        {
            // Same system settings as EPW205a except that RenovationGeneratorAdded is not assigned
            // and keeps its default.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation              = false,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // One gas generator, matching EPW205a's first generator in type, load, position and
            // installation year.
            var heatGenerator   = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.STANDARD_HR,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                NominalLoad                             = 10,
                InsideThermalEnvelope                   = false,
                InstallationYear                        = 2021,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Besides the usual insulation flags, this distribution marks piping in unheated
            // spaces and passes -1 as that piping length unchanged. Only this helper and EPW406i
            // set these two properties.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true,
                AuxilaryEnergyPumpIncluded              = false,
                PipingInUnheatedSpaces                  = true,
                PipingLengthUnheatedSpaces              = -1,
            };

            // Supply 45 and return 40 give a 5 degree drop, the same pair used by every EPW406
            // helper.
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 45,
                DesignReturnTemperature                 = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating generator system as in case of EPW406-i.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW406i(ClimateZone Zone)
        {
            // Still a collective installation, but MechanicalVentilationPresent is now true. Every
            // EPW406 helper sets that flag, while the EPW204 to EPW206 helpers do not.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation              = false,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
                MechanicalVentilationPresent        = true
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // Identical to EPW206a's generator except that NominalLoad is 100 instead of 10.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.NATURAL_GAS,
                BoilerType                              = HeatingBoilerTypeEnum.STANDARD_HR,
                GeneratorType                           = HeatingGeneratorTypeEnum.STANDARD_HR,
                NominalLoad                             = 100,
                InsideThermalEnvelope                   = false,
                InstallationYear                        = 2021,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // The same values as EPW206a's distribution, including the -1 piping length, written
            // in a different order.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                PipingInUnheatedSpaces                  = true,
                PipingLengthUnheatedSpaces              = -1,
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true,
                AuxilaryEnergyPumpIncluded              = false,
            };

            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 45,
                DesignReturnTemperature                 = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating generator system as in case of EPW406-t.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW406t(ClimateZone Zone)
        {
            // Same system as EPW406i except that the installation is individual.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation      = true,
                HydraulicTuning             = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem               = false,
                IntermittentOperation       = true,
                TemperatureControl          = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl     = false,
                MechanicalVentilationPresent= true
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // An electric heat pump drawing on outside air and placed inside the thermal envelope.
            // It has no BoilerType, and ImprovedDesign is true.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                GeneratorType                           = HeatingGeneratorTypeEnum.ELECTRIC_HP,
                HeatPumpSource                          = HeatPumpSourceEnum.OUTSIDE_AIR,
                NominalLoad                             = 0.3,      // set to 0.3 since the use of f_prac should not be sufficient for the target.
                ImprovedDesign                          = true,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Only insulation period and insulation flags are set. AuxilaryEnergyPumpIncluded and
            // the unheated-piping properties keep their defaults.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping         = true,
                InsulatedValves         = true
            };

            // Supply 45 and return 40 give the same 5 degree drop as the other EPW406 cases.
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature = 45,
                DesignReturnTemperature = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating generator system as in case of EPW406-v.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW406v(ClimateZone Zone)
        {   
            // Same system settings as EPW406t.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation              = true,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
                MechanicalVentilationPresent        = true
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // A ground-source electric heat pump inside the envelope with NominalLoad 2.
            // BoilerType is also assigned, as CONVENTIONEEL.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.ELECTRIC_HP,
                HeatPumpSource                          = HeatPumpSourceEnum.GROUND,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
                NominalLoad                             = 2,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Same distribution values as EPW406t.
            Zone.HeatingInput.Distribution= new HeatingDistribution()
            {
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true
            };

            // Supply 45 and return 40 give a 5 degree drop.
            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 45,
                DesignReturnTemperature                 = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating generator system as in case of EPW406-w.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW406w(ClimateZone Zone)
        {
            // These locals exist only to feed the loop below that fills P_hp_pr_Theta. None of
            // them is stored on the zone.
            double m_prim_used_EPW406_sh, Theta_supply, Theta_return;
            double[] P_hp_pr_A7_W35, P_hp_pr_A2_W35;

            // This value is passed as the first argument of every Formules.InterpoleerLineair call
            // below and stays the same across all 27 configurations.
            m_prim_used_EPW406_sh   = 42.4421052631579;
            // These two are passed as the second and third arguments in that order, return (40)
            // before supply (50).
            Theta_return            = 40;
            Theta_supply            = 50;
            // Two tables of 27 values, one entry per configuration index. The explicit size 27
            // makes the compiler reject an initializer with any other count, and the loop below
            // reads index 0 through 26 from each table.
            P_hp_pr_A7_W35          = new double[27] { 1.59, 1.59, 1.59, 1.59, 1.59, 1.58, 1.58, 1.57, 1.57, 1.56, 1.56, 1.55, 1.55, 1.54, 1.54, 1.53, 1.53, 1.52, 1.52, 1.51, 1.51, 1.50, 1.50, 1.49, 1.49, 1.48, 1.48 };
            P_hp_pr_A2_W35          = new double[27] { 1.65, 1.65, 1.65, 1.65, 1.65, 1.65, 1.64, 1.64, 1.63, 1.63, 1.62, 1.61, 1.61, 1.60, 1.60, 1.59, 1.59, 1.58, 1.57, 1.57, 1.56, 1.56, 1.55, 1.54, 1.54, 1.53, 1.53};
            // The new HeatingSystem must be assigned before the loop, because the loop writes into
            // this object's P_hp_pr_Theta. Running the loop first would fill the previous system,
            // which this assignment then throws away.
            Zone.HeatingInput       = new HeatingSystem()
            {
                IndividualInstallation              = true,
                HydraulicTuning                     = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                       = false,
                IntermittentOperation               = true,
                TemperatureControl                  = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl             = false,
                MechanicalVentilationPresent        = true
            };

            // The bound 27 is written out and must match both table lengths. Raising it without
            // lengthening the tables would throw IndexOutOfRangeException.
            for (int config = 0; config < 27; config++)       // loop over 27 configurations
            {
                // P_hp_pr_Theta is indexed here without being allocated, so the new HeatingSystem
                // must already provide an array with at least 27 slots, or this line throws. For
                // config 0 the call receives 42.4421052631579, 40, 50, 1.59 and 1.65, and its
                // result lands in slot 0.
                Zone.HeatingInput.P_hp_pr_Theta[config] = Formules.InterpoleerLineair(m_prim_used_EPW406_sh, Theta_return, Theta_supply,
                                                                                      P_hp_pr_A7_W35[config], P_hp_pr_A2_W35[config]);
            }

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // A ground-source heat pump whose performance figures are given as literals: Eta_gen
            // 5.2, F_gen, annual auxiliary and renewable energy, with Use_f_prac switched on.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.ELECTRIC_HP,
                HeatPumpSource                          = HeatPumpSourceEnum.GROUND,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
                Eta_gen                                 = 5.2,
                F_gen                                   = 0.886611513845,
                AnnualAuxilaryEnergy                    = 59.04404862063,
                AnnualRenewableEnergy                   = 1879.89545517454,
                Use_f_prac                              = true,
            };

            // The heat pump is added first, so it sits at index 0 of the generator list.
            Zone.HeatingInput.Generators.Add(heatGenerator);

            // A second generator of type WKK_BUFFERVAT_BYPASS_OPEUR_EN_RET with Eta_gen 1 and a
            // small non-zero AnnualAuxilaryEnergy. It has no HeatPumpSource, and reusing the
            // variable leaves the heat pump already in the list untouched.
            heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.WKK_BUFFERVAT_BYPASS_OPEUR_EN_RET,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
                Eta_gen                                 = 1,
                AnnualAuxilaryEnergy                    = 0.000001,
            };

            // The list ends with two generators: the heat pump first and this one second.
            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Same distribution values as EPW406t and EPW406v.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true,
            };

            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 45,
                DesignReturnTemperature                 = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add heating generator system as in case of EPW406-x.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddHeatingSystemEPW406x(ClimateZone Zone)
        {
            // Same system settings as EPW406w.
            Zone.HeatingInput = new HeatingSystem()
            {
                IndividualInstallation          = true,
                HydraulicTuning                 = HydraulicTuningHeatingEnum.TBEL,
                OnePipeSystem                   = false,
                IntermittentOperation           = true,
                TemperatureControl              = TemperatureControlHeatingEnum.ON_OFF_CONTROL,
                ValidCertificateControl         = false,
                MechanicalVentilationPresent    = true
            };

            // Unlike EPW406w, this helper assigns the whole array, so it does not depend on the
            // HeatingSystem arriving with one preallocated. All 27 entries are 1.40, and the
            // explicit size forces exactly 27 initializers.
            Zone.HeatingInput.P_hp_pr_Theta    = new double[27]     // heat pump power at design conditions for the 27 scenarios
            {
                1.40, 1.40, 1.40, 1.40, 1.40,
                1.40, 1.40, 1.40, 1.40,1.40,
                1.40, 1.40, 1.40, 1.40, 1.40,
                1.40, 1.40, 1.40, 1.40, 1.40,
                1.40, 1.40, 1.40, 1.40, 1.40,
                1.40, 1.40
            };

            Zone.HeatingInput.Generators = new System.Collections.Generic.List<HeatingGenerator>();

            // Built the same way as EPW406w's heat pump with different literals: Eta_gen 4.2
            // instead of 5.2, plus its own F_gen, auxiliary and renewable figures.
            var heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.ELECTRIC_HP,
                HeatPumpSource                          = HeatPumpSourceEnum.GROUND,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
                Eta_gen                                 = 4.2,
                F_gen                                   = 0.988507078,
                AnnualAuxilaryEnergy                    = 155.8336291,
                AnnualRenewableEnergy                   = 2700.617767,
                Use_f_prac                              = true,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Identical in every value to EPW406w's second generator.
            heatGenerator = new HeatingGenerator()
            {
                EnergyCarrier                           = EnergyCarrierEnum.ELECTRICITY,
                BoilerType                              = HeatingBoilerTypeEnum.CONVENTIONEEL,
                GeneratorType                           = HeatingGeneratorTypeEnum.WKK_BUFFERVAT_BYPASS_OPEUR_EN_RET,
                InsideThermalEnvelope                   = true,
                InstallationYear                        = 2021,
                Eta_gen                                 = 1,
                AnnualAuxilaryEnergy                    = 0.000001,
            };

            Zone.HeatingInput.Generators.Add(heatGenerator);

            // Same distribution values as EPW406w.
            Zone.HeatingInput.Distribution = new HeatingDistribution()
            {
                InsulationYear                          = InstallationPeriodEnum.POST_2000,
                InsulatedPiping                         = true,
                InsulatedValves                         = true,
            };

            Zone.HeatingInput.Emission = new HeatingEmission()
            {
                DesignSupplyTemperature                 = 45,
                DesignReturnTemperature                 = 40,
            };

            Zone.HeatingInput.Emission.Emitters = new System.Collections.Generic.List<HeatingEmitter>();

            var floorHeat = new HeatingEmitter()
            {
                EmitterType                                 = EmitterTypeEnum.SURFACE_HEATING,
                EmitterPosition                             = RadiatorPositionEnum.EXTERNAL_WALL,
                SurfaceHeatingType                          = SurfaceHeatingSystemEnum.WATER_BASED_FLOOR_HEATING_CONCRETE_IN_SCREED,
                SurfaceInsulationType                       = SurfaceHeatingInsulationEnum.LEAST_WERKBESLUIT,
                CombinedWithMechanicalVentilation           = true     // Important!
            };

            Zone.HeatingInput.Emission.Emitters.Add(floorHeat);
        }

        /// <summary>
        /// Add cooling generator as in case of EPW301a.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddCoolingSystemEPW301a(ClimateZone Zone)
        {
            // Replacing CoolingInput discards any earlier cooling setup while leaving HeatingInput
            // untouched. The system is marked present and individual, with OHC tuning, on/off
            // control and f_gebouw 1.
            Zone.CoolingInput = new CoolingSystem()
            {
                CoolingSystemPresent        = true,
                IndividualInstallation      = true,
                HydraulicTuning             = HydraulicTuningCoolingEnum.OHC,
                TemperatureControl          = TemperatureControlCoolingEnum.ON_OFF_CONTROL,
                ValidCertificateControl     = false,
                f_gebouw                    = 1
            };

            // A fresh list, so the single generator below is the only cooling generator.
            Zone.CoolingInput.Generators = new System.Collections.Generic.List<CoolingGenerator>();

            // Only the generator type and energy carrier are set. Every other CoolingGenerator
            // property keeps its default.
            var coolGenerator = new CoolingGenerator
            {
                GeneratorType               = CoolingGeneratorTypeEnum.ELECTRIC_HP,
                EnergyCarrier               = EnergyCarrierEnum.ELECTRICITY,
            };

            Zone.CoolingInput.Generators.Add(coolGenerator);

            // Supply 12 and return 16 put the return 4 degrees above the supply, the reverse of
            // the heating helpers, where supply is always the higher value.
            Zone.CoolingInput.Emission = new CoolingEmission()
            {
                EmissionType                = CoolingEmissionTypeEnum.CONVENTIONAL,
                DesignSupplyTemperature     = 12,
                DesignReturnTemperature     = 16
            };

            // PipingInUncooledSpaces false is the only value that differs from EPW302a. Every
            // other setting in the two cooling helpers matches.
            Zone.CoolingInput.Distribution = new CoolingDistribution()
            {
                AuxilaryEnergyPumpIncluded  = false,
                InsulationYear              = InstallationPeriodEnum.POST_2000,
                PipingInUncooledSpaces      = false,
                InsulatedPiping             = true,
                InsulatedValves             = true
            };
        }


        /// <summary>
        /// Add cooling generator as in case of EPW302a.
        /// Use this method only for non-dynamic cases.
        /// </summary>
        /// <param name="Zone"></param>
        private static void AddCoolingSystemEPW302a(ClimateZone Zone)
        {
            // All system, generator and emission values match EPW301a.
            Zone.CoolingInput = new CoolingSystem()
            {
                CoolingSystemPresent        = true,
                IndividualInstallation      = true,
                HydraulicTuning             = HydraulicTuningCoolingEnum.OHC,
                TemperatureControl          = TemperatureControlCoolingEnum.ON_OFF_CONTROL,
                ValidCertificateControl     = false,
                f_gebouw                    = 1
            };

            Zone.CoolingInput.Generators = new System.Collections.Generic.List<CoolingGenerator>();

            // Same single electric heat pump generator as EPW301a.
            var coolGenerator = new CoolingGenerator
            {
                GeneratorType               = CoolingGeneratorTypeEnum.ELECTRIC_HP,
                EnergyCarrier               = EnergyCarrierEnum.ELECTRICITY,
            };

            Zone.CoolingInput.Generators.Add(coolGenerator);

            Zone.CoolingInput.Emission = new CoolingEmission()
            {
                EmissionType                = CoolingEmissionTypeEnum.CONVENTIONAL,
                DesignSupplyTemperature     = 12,
                DesignReturnTemperature     = 16
            };

            // PipingInUncooledSpaces is true here, and this is what distinguishes the case from
            // EPW301a.
            Zone.CoolingInput.Distribution = new CoolingDistribution()
            {
                AuxilaryEnergyPumpIncluded  = false,
                InsulationYear              = InstallationPeriodEnum.POST_2000,
                PipingInUncooledSpaces      = true,
                InsulatedPiping             = true,
                InsulatedValves             = true
            };
        }
        #endregion // EPW relevant methods
        #endregion // Methods
    }
}
