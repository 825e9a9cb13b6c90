/*
 * Resolves the component ids of a climate installation in the instance model. For heating,
 * cooling, hot water and ventilation it picks generators, an additional or non-preferred
 * generator, distribution, emission and ventilation parts by following named relations, and
 * reports whether a complete set was found. The heating, cooling and hot water methods first
 * classify the system through relation checks as hybrid, alternate hybrid, own combination or
 * plain. They then fetch generators through helpers that return a part only when exactly one is
 * linked. Finally they fall back from function-specific distribution and emission relations to the
 * generic ones. Further helpers map free-text property values to energy carrier, heat pump source
 * and installation period enums, and all state lives in the passed model.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NTA8800
{
    public class SystemAnalysis
    {
        /// <summary>
        /// Returns true only when at least one generator, a distribution and an emission id were
        /// found; AdditionalId may still be Guid.Empty. The branches are tested in order, so a
        /// system that satisfies both the hybrid and the alternate hybrid relation sets is handled
        /// as hybrid.
        /// </summary>
        internal static bool GetSystemIdsHeating(DhInstantiesModel Model, Guid SystemId, out DhBasisGuidLijst GeneratorIds, out Guid AdditionalId, out Guid DistributionId, out Guid EmissionId)
        {
            GeneratorIds = new DhBasisGuidLijst();

            // Both hybrid tests require the climate-system group. The own-combination test also
            // requires the free-choice combination type.
            bool isHybrdidSystem = IsHybridSystem(Model, SystemId);
            bool isAlternateHybridSystem = IsAlternateHybridSystem(Model, SystemId);
            bool isOwnCombination = IsOwnCombination(Model, SystemId);
            if (isHybrdidSystem)
            {
                // In a hybrid system the preferred heating generator is the main one and the
                // additional heating generator becomes AdditionalId. Either is Guid.Empty when
                // zero or several parts are linked.
                Guid generatorId = GetGeneratorHeating(Model, SystemId, true);
                if (generatorId != Guid.Empty)
                {
                    GeneratorIds.Add(generatorId);
                }

                AdditionalId = GetGeneratorHeating(Model, SystemId, false);
            }
            else if (isAlternateHybridSystem)
            {
                // The alternate layout links its main generator through the generic preferred
                // relation rather than the heating-specific one.
                Guid generatorId = GetGenerator(Model, SystemId, true);
                if (generatorId != Guid.Empty)
                {
                    GeneratorIds.Add(generatorId);
                }

                AdditionalId = GetGeneratorHeating(Model, SystemId, false);
            }
            else if (isOwnCombination)
            {
                // Own combinations merge the generic preferred generators with the
                // heating-specific preferred one, so GeneratorIds can hold several ids.
                GeneratorIds.AddRange(GetPreferredGenerators(Model, SystemId));

                Guid generatorId = GetGeneratorHeating(Model, SystemId, true);
                if (generatorId != Guid.Empty)
                {
                    GeneratorIds.Add(generatorId);
                }

                AdditionalId = GetGeneratorHeating(Model, SystemId, false);
            }
            else
            {
                // Plain systems use all generic preferred generators.
                GeneratorIds.AddRange(GetPreferredGenerators(Model, SystemId));

                // A booster heat pump linked as the generic additional generator is not reported
                // as an additional heater, so AdditionalId is cleared for it.
                AdditionalId = GetGenerator(Model, SystemId, false);
                if (AdditionalId != Guid.Empty)
                {
                    if (RegelgevingDataExtractor.IsBoosterwarmtepomp(Model, AdditionalId))
                    {
                        AdditionalId = Guid.Empty;
                    }
                }
            }

            // distributie verwarming
            DistributionId = GetSystemPart(Model, SystemId, RelationIds.DistributionHeating);

            // afgiftesysteem verwarming
            EmissionId = GetSystemPart(Model, SystemId, RelationIds.EmissionHeating);

            // The generic distribution and emission relations are used only when the
            // heating-specific relation yielded no single part.
            if (DistributionId == Guid.Empty)
            {
                DistributionId = GetSystemPart(Model, SystemId, RelationIds.Distribution);
            }

            if (EmissionId == Guid.Empty)
            {
                EmissionId = GetSystemPart(Model, SystemId, RelationIds.Emission);
            }

            return GeneratorIds.Count > 0 && DistributionId != Guid.Empty && EmissionId != Guid.Empty;
        }

        /// <summary>
        /// Starts from the preferred cooling generators, which the branches below may extend. Same
        /// return rule as for heating: generators, a distribution and an emission must all be
        /// found.
        /// </summary>
        internal static bool GetSystemIdsCooling(DhInstantiesModel Model, Guid SystemId, out DhBasisGuidLijst GeneratorIds, out Guid AdditionalId, out Guid DistributionId, out Guid EmissionId)
        {
            GeneratorIds = GetGeneratorsCooling(Model, SystemId, true);

            bool isHybrdidSystem = IsHybridSystem(Model, SystemId);
            bool isOwnCombination = IsOwnCombination(Model, SystemId);
            if (isHybrdidSystem)
            {
                // When a hybrid system has no explicit cooling generator, the candidates are the
                // generic preferred generators plus the preferred heating generator. A candidate
                // is kept only when its class name, lowercased, contains "met koeling".
                if (GeneratorIds.Count <= 0)
                {
                    DhBasisGuidLijst generatorIds = GetPreferredGenerators(Model, SystemId);
                    generatorIds.Add(GetGeneratorHeating(Model, SystemId, true));
                    foreach (Guid generatorId in generatorIds)
                    {
                        string generatorKlasse = Model.GeefInstantieDeelObjectNaam(generatorId, InstProperties.klasseNaam);

                        if (generatorKlasse.ToLower().Contains("met koeling"))
                        {
                            GeneratorIds.Add(generatorId);
                        }
                    }
                }

                // Hybrid systems never report an additional cooling generator.
                AdditionalId = Guid.Empty;
            }
            else if (isOwnCombination)
            {
                // Own combinations add the generic preferred generators even when cooling
                // generators were already found.
                GeneratorIds.AddRange(GetPreferredGenerators(Model, SystemId));

                AdditionalId = GetGenerator(Model, SystemId, false);
            }
            else
            {
                // Plain systems fall back to the generic preferred generators only when no
                // cooling-specific generator is linked.
                if (GeneratorIds.Count <= 0)
                {
                    GeneratorIds.AddRange(GetPreferredGenerators(Model, SystemId));
                }

                AdditionalId = GetGenerator(Model, SystemId, false);
                if (AdditionalId != Guid.Empty)
                {
                    // Unlike heating, a booster heat pump found as the additional generator is
                    // moved into the generator list for cooling instead of being dropped.
                    if (RegelgevingDataExtractor.IsBoosterwarmtepomp(Model, AdditionalId))
                    {
                        GeneratorIds.Add(AdditionalId);
                        AdditionalId = Guid.Empty;
                    }
                }
            }

            // koeldistributie
            DistributionId = GetSystemPart(Model, SystemId, RelationIds.DistributionCooling);

            // koude-emissie eenheid --> abp-diva: koelemissiesysteem
            EmissionId = GetSystemPart(Model, SystemId, RelationIds.EmissionCooling);

            // Falls back to the generic relations, in the same way as GetSystemIdsHeating.
            if (DistributionId == Guid.Empty)
            {
                DistributionId = GetSystemPart(Model, SystemId, RelationIds.Distribution);
            }

            if (EmissionId == Guid.Empty)
            {
                EmissionId = GetSystemPart(Model, SystemId, RelationIds.Emission);
            }

            return GeneratorIds.Count > 0 && DistributionId != Guid.Empty && EmissionId != Guid.Empty;
        }

        /// <summary>
        /// Collects the preferred hot water generators and at most one non-preferred generator.
        /// Returns true when at least one preferred generator, a distribution and an emission were
        /// found.
        /// </summary>
        internal static bool GetSystemIdsHotWater(DhInstantiesModel Model, Guid SystemId, out DhBasisGuidLijst PreferredIds, out Guid NonPreferredId, out Guid DistributionId, out Guid EmissionId)
        {
            PreferredIds = new DhBasisGuidLijst();

            bool isHybrdidSystem = IsHybridSystem(Model, SystemId);
            bool isAlternateHybridSystem = IsAlternateHybridSystem(Model, SystemId);
            bool isOwnCombination = IsOwnCombination(Model, SystemId);
            if (isHybrdidSystem)
            {
                // A hybrid system takes only its preferred hot water generator and reports no
                // non-preferred one.
                Guid generatorId = GetGeneratorHotWater(Model, SystemId, true);
                if (generatorId != Guid.Empty)
                {
                    PreferredIds.Add(generatorId);
                }

                NonPreferredId = Guid.Empty;
            }
            else if (isAlternateHybridSystem)
            {
                // Alternate hybrids pair the generic preferred generator with the hot-water
                // additional generator. Example: when the main generator is an external heat
                // supply and the additional one is a booster, generatorId is overwritten, giving
                // PreferredIds = [booster] and NonPreferredId = Guid.Empty.
                Guid generatorId = GetGenerator(Model, SystemId, true);
                NonPreferredId = GetGeneratorHotWater(Model, SystemId, false);

                // The booster check runs only on a non-empty id; an empty id counts as no booster.
                bool isBoosterWp = NonPreferredId != Guid.Empty ? RegelgevingDataExtractor.IsBoosterwarmtepomp(Model, NonPreferredId) : false;
                if (isBoosterWp)
                {
                    if (IsExternalHeatSupply(Model, generatorId) || IsCollectiveSystem(Model, SystemId))
                    {
                        generatorId = NonPreferredId;
                        NonPreferredId = Guid.Empty;
                    }
                }

                // An empty main generator is not added, so PreferredIds can stay empty and make
                // the method return false.
                if (generatorId != Guid.Empty)
                {
                    PreferredIds.Add(generatorId);
                }
            }
            else if (isOwnCombination)
            {
                // Own combinations combine the generic preferred generators with the hot-water
                // preferred one, and take the hot-water additional generator as non-preferred.
                PreferredIds.AddRange(GetPreferredGenerators(Model, SystemId));
                Guid generatorId = GetGeneratorHotWater(Model, SystemId, true);
                if (generatorId != Guid.Empty)
                {
                    PreferredIds.Add(generatorId);
                }

                NonPreferredId = GetGeneratorHotWater(Model, SystemId, false);
            }
            else
            {
                PreferredIds.AddRange(GetPreferredGenerators(Model, SystemId));

                // Plain systems try the generic additional generator first. If it is not a booster
                // heat pump, the hot-water additional generator replaces it only when that one is
                // a booster; otherwise NonPreferredId keeps the generic additional generator.
                NonPreferredId = GetGenerator(Model, SystemId, false);

                bool isBoosterWp = NonPreferredId != Guid.Empty ? RegelgevingDataExtractor.IsBoosterwarmtepomp(Model, NonPreferredId) : false;
                if (!isBoosterWp)
                {
                    Guid generatorId = GetGeneratorHotWater(Model, SystemId, false);
                    isBoosterWp = generatorId != Guid.Empty ? RegelgevingDataExtractor.IsBoosterwarmtepomp(Model, generatorId) : false;
                    if (isBoosterWp)
                    {
                        NonPreferredId = generatorId;
                    }
                }

                // A booster is promoted only when exactly one preferred generator exists and that
                // generator is an external heat supply or the system is collective. Example: one
                // preferred generator in a collective system plus a booster yields two
                // PreferredIds and NonPreferredId = Guid.Empty.
                if (isBoosterWp)
                {
                    if (PreferredIds.Count == 1)
                    {
                        if (IsExternalHeatSupply(Model, PreferredIds[0]) || IsCollectiveSystem(Model, SystemId))
                        {
                            PreferredIds.Add(NonPreferredId);
                            NonPreferredId = Guid.Empty;
                        }
                    }
                }
            }

            // warmwaterdistributie
            DistributionId = GetSystemPart(Model, SystemId, RelationIds.DistributionHotWater);

            // warmwaterafgifte
            EmissionId = GetSystemPart(Model, SystemId, RelationIds.EmissionHotWater);

            // Generic fallback, as for heating and cooling.
            if (DistributionId == Guid.Empty)
            {
                DistributionId = GetSystemPart(Model, SystemId, RelationIds.Distribution);
            }

            if (EmissionId == Guid.Empty)
            {
                EmissionId = GetSystemPart(Model, SystemId, RelationIds.Emission);
            }

            return PreferredIds.Count > 0 && DistributionId != Guid.Empty && EmissionId != Guid.Empty;
        }

        /// <summary>
        /// Resolves the ventilation parts of a system. Returns true when a distribution and a duct
        /// were found and either a fan id or the Hru ids are set.
        /// </summary>
        internal static bool GetSystemIdsVentilation(DhInstantiesModel Model, Guid SystemId, out Guid DistributionId, out Guid DuctId, out DhBasisGuidLijst DrainIds, out Guid FanId, out Guid HruUnitId, out Guid HruId, out Guid HruFansId)
        {
            DistributionId = Guid.Empty;
            DrainIds = new DhBasisGuidLijst();

            // The duct is looked up first through the first building part linked by
            // BuildingPartConduitInside, when there is one.
            Guid ductSystemId = Analysis.GetFirstOrEmpty(Model.GeefBouwdeelOnderdelen(SystemId, RelationIds.BuildingPartConduitInside));
            if (HasRelation(Model, SystemId, RelationIds.Distribution))
            {
                // Generic distribution parts whose class name contains "rookgasafvoer" (a
                // case-sensitive match) are collected as drains. The first other part becomes
                // DistributionId and later ones are ignored.
                foreach (Guid distributionId in Model.GeefBouwdeelOnderdelen(SystemId, RelationIds.Distribution))
                {
                    string distributionName = Model.GeefInstantieDeelObjectNaam(distributionId, InstProperties.klasseNaam);
                    if (distributionName.Contains("rookgasafvoer"))
                    {
                        DrainIds.Add(distributionId);
                    }
                    else if (DistributionId == Guid.Empty)
                    {
                        DistributionId = distributionId;
                    }
                }
            }

            // The ventilation-specific relation is used only when no generic distribution part
            // qualified.
            if (DistributionId == Guid.Empty)
            {
                DistributionId = GetRelationId(Model, SystemId, RelationIds.DistributionVentilation);
            }

            DuctId = Guid.Empty;
            // The conduit relation is read from the inside-conduit part if present, otherwise from
            // the chosen distribution. With neither, DuctId stays Guid.Empty.
            if (ductSystemId != Guid.Empty)
            {
                DuctId = GetRelationId(Model, ductSystemId, RelationIds.Conduit);
            }
            else if (DistributionId != Guid.Empty)
            {
                DuctId = GetRelationId(Model, DistributionId, RelationIds.Conduit);
            }

            // The extraction fan wins over the supply fan when both relations exist.
            FanId = GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalExtraction);
            if (FanId == Guid.Empty)
            {
                FanId = GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalSupply);
            }

            // A central Hru unit takes precedence over a decentral one.
            HruUnitId = GetRelationId(Model, SystemId, RelationIds.HruCentral);
            if (HruUnitId == Guid.Empty)
            {
                HruUnitId = GetRelationId(Model, SystemId, RelationIds.HruDecentral);
            }

            HruId = Guid.Empty;
            HruFansId = Guid.Empty;
            // When an Hru unit exists, its Fans relation replaces the fan found above, even if
            // that relation yields Guid.Empty.
            if (HruUnitId != Guid.Empty)
            {
                HruId = GetRelationId(Model, HruUnitId, RelationIds.Hru);

                FanId = GetRelationId(Model, HruUnitId, RelationIds.Fans);
            }

            return DistributionId != Guid.Empty && DuctId != Guid.Empty && (FanId != Guid.Empty || HruUnitId != Guid.Empty && HruId != Guid.Empty && HruFansId != Guid.Empty);
        }

        /// <summary>
        /// Repeats the fan selection of GetSystemIdsVentilation for callers that need only the fan.
        /// A change to the selection in one method should be mirrored in the other so both return
        /// the same fan.
        /// </summary>
        internal static Guid GetVentilationSystemFanId(DhInstantiesModel Model, Guid SystemId)
        {
            Guid fanId = GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalExtraction);
            if (fanId == Guid.Empty)
            {
                fanId = GetRelationId(Model, SystemId, RelationIds.VentilationMechanicalSupply);
            }

            Guid hruUnitId = GetRelationId(Model, SystemId, RelationIds.HruCentral);
            if (hruUnitId == Guid.Empty)
            {
                hruUnitId = GetRelationId(Model, SystemId, RelationIds.HruDecentral);
            }

            if (hruUnitId != Guid.Empty)
            {
                fanId = GetRelationId(Model, hruUnitId, RelationIds.Fans);
            }

            return fanId;
        }

        /// <summary>
        /// Returns the first sub-instance reached through the named relation, or Guid.Empty when
        /// the relation is absent or has no sub-instances. Unlike GetSystemPart, several linked
        /// instances still yield the first one.
        /// </summary>
        public static Guid GetRelationId(DhInstantiesModel Model, Guid InstanceId, string RelationName)
        {
            Guid relationId = Guid.Empty;

            if (HasRelation(Model, InstanceId, RelationName))
            {
                relationId = Analysis.GetFirstOrEmpty(Model.GeefInstantieSubInstanties(InstanceId, DhDbKlasseEnum.Relatie, RelationName));
            }

            return relationId;
        }

        /// <summary>
        /// Same as the name-based overload, with the relation identified by its structure id.
        /// </summary>
        public static Guid GetRelationId(DhInstantiesModel Model, Guid InstanceId, Guid StructureId)
        {
            Guid relationId = Guid.Empty;

            if (HasRelation(Model, InstanceId, StructureId))
            {
                relationId = Analysis.GetFirstOrEmpty(Model.GeefInstantieSubInstanties(InstanceId, DhDbKlasseEnum.Relatie, StructureId));
            }

            return relationId;
        }

        /// <summary>
        /// Maps the generator's energy-carrier text to an enum by substring tests on the lowercased
        /// value. The order of the tests settles overlaps: "gas" is tested first, so "aardgas", or
        /// any text that also names another carrier, becomes Gas. Text that matches nothing yields
        /// Undefined.
        /// </summary>
        internal static EnergyCarrierEnum DetermineEnergyCarrier(DhInstantiesModel Model, Guid GeneratorId)
        {
            EnergyCarrierEnum energyCarrier = EnergyCarrierEnum.Undefined;
            string energyCarrierString = Model.ReadPropertyString(GeneratorId, PropertyIds.GeneratorEnergyCarrier).ToLower();
            // The alternative property is read only when the primary one is empty.
            if (string.IsNullOrEmpty(energyCarrierString))
            {
                energyCarrierString = Model.ReadPropertyString(GeneratorId, PropertyIds.GeneratorEnergyCarrierAlt).ToLower();
            }

            if (energyCarrierString.Contains("gas"))
            {
                energyCarrier = EnergyCarrierEnum.Gas;
            }
            else if (energyCarrierString.Contains("olie"))
            {
                energyCarrier = EnergyCarrierEnum.Oil;
            }
            else if
                (energyCarrierString.Contains("vaste brandstof"))
            {
                energyCarrier = EnergyCarrierEnum.SolidFuel;
            }
            else if (energyCarrierString.Contains("vloeibare brandstof"))
            {
                // "vloeibare brandstof" maps to Oil, the same as "olie".
                energyCarrier = EnergyCarrierEnum.Oil;
            }
            else if (energyCarrierString.Contains("hout"))
            {
                energyCarrier = EnergyCarrierEnum.SolidFuel;
            }
            else if
                (energyCarrierString.Contains("elektriciteit") || energyCarrierString.Contains("elektrisch"))
            {
                energyCarrier = EnergyCarrierEnum.Electricity;
            }
            else if (energyCarrierString.Contains("biomassa activiteitenbesluit"))
            {
                // Of the biomass texts, the activiteitenbesluit variant maps to BiomassActBlth,
                // both bijlage variants map to BiomassBijlO, and "biomassa overig" maps to
                // SolidFuel.
                energyCarrier = EnergyCarrierEnum.BiomassActBlth;
            }
            else if (energyCarrierString.Contains("biomassa nen 7120 bijlage o"))
            {
                energyCarrier = EnergyCarrierEnum.BiomassBijlO;
            }
            else if (energyCarrierString.Contains("biomassa nta8800 bijlage r"))
            {
                energyCarrier = EnergyCarrierEnum.BiomassBijlO;
            }
            else if (energyCarrierString.Contains("biomassa overig"))
            {
                energyCarrier = EnergyCarrierEnum.SolidFuel;
            }
            else if (energyCarrierString.Contains("warmte"))
            {
                // "warmte" and "koude" are tested last, so a text that also contains an earlier
                // fuel keyword does not map to Heat or Cold.
                energyCarrier = EnergyCarrierEnum.Heat;
            }
            else if (energyCarrierString.Contains("koude"))
            {
                energyCarrier = EnergyCarrierEnum.Cold;
            }

            return energyCarrier;
        }

        /// <summary>
        /// Maps the generator's heat source text with case-sensitive substring tests, because this
        /// text is not lowercased. Order matters: "oppervlaktewater" matches "oppervlakte" before
        /// the later "water" test, giving SurfaceWater rather than Aquifer.
        /// </summary>
        internal static HeatPumpSourceEnum DetermineHeatPumpSource(DhInstantiesModel Model, Guid SystemId, Guid GeneratorId)
        {
            // The system's subsystem type is needed only to split the "brontemperatuur" case.
            Guid typebron = Model.GeefInstantieDeelObjectId(SystemId, InstProperties.deelsysteemtypeId);
            string heatSourceString = Model.ReadPropertyString(GeneratorId, PropertyIds.GeneratorHeatSource);
            HeatPumpSourceEnum heatPumpSource = HeatPumpSourceEnum.Undefined;

            if (heatSourceString.Contains("bodem"))
            {
                heatPumpSource = HeatPumpSourceEnum.Ground;
            }
            else if (heatSourceString.Contains("ventilatie"))
            {
                heatPumpSource = HeatPumpSourceEnum.Ventilation;
            }
            else if (heatSourceString.Contains("buitenlucht"))
            {
                heatPumpSource = HeatPumpSourceEnum.OutdoorAir;
            }
            else if (heatSourceString.Contains("oppervlakte"))
            {
                heatPumpSource = HeatPumpSourceEnum.SurfaceWater;
            }
            else if (heatSourceString.Contains("brontemperatuur") && typebron == BDKM.WarmtepompHTBrontemperatuur)
            {
                // Text with "brontemperatuur" becomes SurfaceWater only for the
                // WarmtepompHTBrontemperatuur type. For any other type it falls through to Aquifer
                // below.
                heatPumpSource = HeatPumpSourceEnum.SurfaceWater;
            }
            else if (heatSourceString.Contains("water") || heatSourceString.Contains("aquifer") || heatSourceString.Contains("brontemperatuur"))
            {
                heatPumpSource = HeatPumpSourceEnum.Aquifer;
            }

            return heatPumpSource;
        }


        /// <summary>
        /// Reads the insulation year from the distribution's conduit when one is linked, otherwise
        /// from the distribution itself.
        /// </summary>
        internal static InstallationPeriodEnum DetermineDistributionInstallationPeriod(DhInstantiesModel Model, Guid DistributionId)
        {
            string installationPeriod = string.Empty;
            Guid distributionConductor = GetRelationId(Model, DistributionId, RelationIds.Conduit);
            if (distributionConductor != Guid.Empty)
            {
                installationPeriod = Model.ReadPropertyString(distributionConductor, PropertyIds.DistributionInsulationYear);

            }
            else
            {
                installationPeriod = Model.ReadPropertyString(DistributionId, PropertyIds.DistributionInsulationYear);
            }

            // Spaces are removed and the text is lowercased before matching, so "1995 - Heden"
            // becomes "1995-heden" and maps to P1990. "1980 - 1994" becomes "1980-1994", matches
            // the "1980-199" prefix and maps to P1970. Any other text gives Undefined.
            string periodString = installationPeriod.Replace(" ", string.Empty).ToLower();
            if (periodString.Contains("1995-heden"))
            {
                return InstallationPeriodEnum.P1990;
            }
            else if (periodString.Contains("1980-199"))
            {
                return InstallationPeriodEnum.P1970;
            }
            else
            {
                return InstallationPeriodEnum.Undefined;
            }
        }


        /// <summary>
        /// Treats a system as collective whenever the SystemIndividual property reads false.
        /// </summary>
        private static bool IsCollectiveSystem(DhInstantiesModel Model, Guid SystemId)
        {
            bool isCollective = false;

            bool isIndividual = Model.ReadPropertyBool(SystemId, PropertyIds.SystemIndividual);
            if (isIndividual == false)
            {
                isCollective = true;
            }

            return isCollective;
        }

        // warmte/kracht gelijktijdige opwekkers --> abp-diva: externe warmtelevering --> https://www.hetmilieuloket.nl/bedrijven/activiteitenbesluitmilieubeheer/activiteiten-en-interactieve-vragenbomen-alfabetisch/chp-met-een-thermisch-en-elektrisch-vermogen-25/
        private static bool IsExternalHeatSupply(DhInstantiesModel Model, Guid GeneratorId)
        {
            bool isExternalHeatSupply = false;

            // Tests the lowercased subsystem class name of the generator, so any name containing
            // "externe warmte" counts.
            string klasseNaam = Model.GeefInstantieDeelObjectNaam(GeneratorId, InstProperties.deelsysteemKlasseNaam);
            if (klasseNaam.ToLower().Contains("externe warmte"))
            {
                isExternalHeatSupply = true;
            }

            return isExternalHeatSupply;
        }

        /// <summary>
        /// Picks the generic preferred or additional generator. Through GetSystemPart this is
        /// Guid.Empty unless exactly one part is linked.
        /// </summary>
        private static Guid GetGenerator(DhInstantiesModel Model, Guid SystemId, bool Preferred)
        {
            string relation = RelationIds.AdditionalGenerator;
            if (Preferred)
            {
                relation = RelationIds.PreferredGenerator;
            }

            return GetSystemPart(Model, SystemId, relation);
        }

        /// <summary>
        /// Returns all generic preferred generators, unlike GetGenerator, which accepts only a
        /// single one.
        /// </summary>
        private static DhBasisGuidLijst GetPreferredGenerators(DhInstantiesModel Model, Guid SystemId)
        {
            return GetSystemParts(Model, SystemId, RelationIds.PreferredGenerator);
        }
        /// <summary>
        /// Heating-specific counterpart of GetGenerator, with the same single-part rule.
        /// </summary>
        private static Guid GetGeneratorHeating(DhInstantiesModel Model, Guid SystemId, bool Preferred)
        {
            string relation = RelationIds.AdditionalGeneratorHeating;
            if (Preferred)
            {
                relation = RelationIds.PreferredGeneratorHeating;
            }

            return GetSystemPart(Model, SystemId, relation);
        }

        /// <summary>
        /// Hot-water counterpart of GetGeneratorHeating, with the same single-part rule.
        /// </summary>
        private static Guid GetGeneratorHotWater(DhInstantiesModel Model, Guid SystemId, bool Preferred)
        {
            string relation = RelationIds.AdditionalGeneratorHotWater;
            if (Preferred)
            {
                relation = RelationIds.PreferredGeneratorHotWater;
            }

            return GetSystemPart(Model, SystemId, relation);
        }

        /// <summary>
        /// Only the preferred cooling relation is read here; with Preferred false a new empty list
        /// is returned.
        /// </summary>
        private static DhBasisGuidLijst GetGeneratorsCooling(DhInstantiesModel Model, Guid SystemId, bool Preferred)
        {
            if (Preferred)
            {
                return GetSystemParts(Model, SystemId, RelationIds.PreferredGeneratorCooling);
            }

            return new DhBasisGuidLijst();
        }

        /// <summary>
        /// Returns the single linked part, or Guid.Empty when zero or several parts are linked.
        /// Example: two additional generators on one system give Guid.Empty, so callers treat that
        /// case as no generator.
        /// </summary>
        private static Guid GetSystemPart(DhInstantiesModel Model, Guid SystemId, string RelationName)
        {
            DhBasisGuidLijst systemParts = GetSystemParts(Model, SystemId, RelationName);
            if (systemParts.Count == 1)
            {
                return systemParts[0];
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Checks the relation first, so an absent relation or one without sub-instances yields a
        /// new empty list.
        /// </summary>
        private static DhBasisGuidLijst GetSystemParts(DhInstantiesModel Model, Guid SystemId, string RelationName)
        {
            if (HasRelation(Model, SystemId, RelationName))
            {
                return Model.GeefBouwdeelOnderdelen(SystemId, RelationName);
            }

            return new DhBasisGuidLijst();
        }

        /// <summary>
        /// True only for climate systems of the free-choice combination type. Both ids are read
        /// from the given building part.
        /// </summary>
        private static bool IsOwnCombination(DhInstantiesModel Model, Guid BuildingPartId)
        {
            return Model.GeefInstantieDeelObjectId(BuildingPartId, InstProperties.DeelSysteemTypeGroepId) == BDSO.Klimaatsysteem && Model.GeefInstantieDeelObjectId(BuildingPartId, InstProperties.deelsysteemtypeId) == BDKM.VrijeKeuzeCombinatie;
        }

        /// <summary>
        /// A hybrid climate system has the preferred heating, additional heating and preferred hot
        /// water relations, each with at least one sub-instance.
        /// </summary>
        private static bool IsHybridSystem(DhInstantiesModel Model, Guid BuildingPartId)
        {
            if (Model.GeefInstantieDeelObjectId(BuildingPartId, InstProperties.DeelSysteemTypeGroepId) == BDSO.Klimaatsysteem)
            {
                List<string> relationNames = new List<string>();
                relationNames.Add(RelationIds.PreferredGeneratorHeating);
                relationNames.Add(RelationIds.AdditionalGeneratorHeating);
                relationNames.Add(RelationIds.PreferredGeneratorHotWater);
                return HasRelations(Model, BuildingPartId, relationNames);
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// The alternate layout needs the generic preferred relation plus the additional heating
        /// and additional hot water relations. Callers test IsHybridSystem first, so a system
        /// matching both layouts ends up in the hybrid branch.
        /// </summary>
        private static bool IsAlternateHybridSystem(DhInstantiesModel Model, Guid BuildingPartId)
        {
            if (Model.GeefInstantieDeelObjectId(BuildingPartId, InstProperties.DeelSysteemTypeGroepId) == BDSO.Klimaatsysteem)
            {
                List<string> relationNames = new List<string>();
                relationNames.Add(RelationIds.PreferredGenerator);
                relationNames.Add(RelationIds.AdditionalGeneratorHeating);
                relationNames.Add(RelationIds.AdditionalGeneratorHotWater);
                return HasRelations(Model, BuildingPartId, relationNames);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A relation counts only when its name is listed on the instance and it yields at least
        /// one sub-instance. A relation that is listed but empty returns false.
        /// </summary>
        public static bool HasRelation(DhInstantiesModel Model, Guid InstanceId, string RelationName)
        {
            List<string> relationNames = Model.GeefInstantieRelatieNamen(InstanceId);

            if (relationNames.Contains(RelationName))
            {
                DhBasisGuidLijst systemIds = Model.GeefInstantieSubInstanties(InstanceId, DhDbKlasseEnum.Relatie, RelationName);
                if ((systemIds != null) && (systemIds.Count > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Id-based counterpart, which checks the instance's relation id list instead of its names.
        /// </summary>
        public static bool HasRelation(DhInstantiesModel Model, Guid InstanceId, Guid RelationId)
        {
            DhBasisGuidLijst relationIds = Model.GeefInstantieRelatieIds(InstanceId);

            if (relationIds.Contains(RelationId))
            {
                DhBasisGuidLijst systemIds = Model.GeefInstantieSubInstanties(InstanceId, DhDbKlasseEnum.Relatie, RelationId);
                if ((systemIds != null) && (systemIds.Count > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the instance has relation names at all and every requested relation is
        /// present with at least one sub-instance. Example: names {A, B}, both filled, with
        /// Relations = [A, C] give false because C is missing.
        /// </summary>
        public static bool HasRelations(DhInstantiesModel Model, Guid InstanceId, List<string> Relations)
        {
            List<string> relationNames = Model.GeefInstantieRelatieNamen(InstanceId);

            // Because the result starts from this count, an instance without relations fails,
            // while an empty Relations list returns true whenever the instance has any relation.
            bool result = relationNames.Count > 0;
            foreach (string relationName in Relations)
            {
                bool hasRelation = relationNames.Contains(relationName);
                if (hasRelation)
                {
                    DhBasisGuidLijst systemIds = Model.GeefInstantieSubInstanties(InstanceId, DhDbKlasseEnum.Relatie, relationName);
                    if ((systemIds == null) || (systemIds.Count <= 0))
                    {
                        result = false;
                    }
                }

                result &= hasRelation;
            }

            return result;
        }
    }
}
