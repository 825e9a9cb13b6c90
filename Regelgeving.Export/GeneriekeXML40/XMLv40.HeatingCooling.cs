/*
 * Translates the heating, cooling and humidification input of each NTA8800 climate zone into the
 * generic XML v4.0 export objects on a GebouwInvoer. Heating and humidification produce one system
 * per climate zone, while cooling produces one only for zones with a cooling system present. Each
 * system gets an array of generator records, a distribution block whose medium is read from the
 * DhGebouwModel's relations, and enum values translated by the private helpers below. Heating and
 * cooling also record, for each calculation zone, the id of the first system that claims it in the
 * class-level maps mZoneHeatingSystem and mZoneCoolingSystem. Generator certificates are shared
 * through the UsedCertificates list and get their values only when first added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using Regelgeving.Common;
using Regelgeving.Common.Schilwerk;
using Regelgeving.CommonData;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;

namespace Regelgeving.Export.GeneriekeXML40
{
    static partial class XMLv40
    {
        #region Installaties

        /// <summary>
        /// Cooling system ids are offset by 30, so the first cooling zone gets id "30" and the
        /// third gets "32", separate from the heating ids that start at 10.
        /// </summary>
        internal static void FillCoolingInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            int systemIndex = 0;
            // The count uses the same filter as the loop below, so every array slot from 0 to
            // arrSize - 1 is filled exactly once.
            int arrSize = NTA.ClimateZones.Where(c => c.CoolingInput.CoolingSystemPresent == true).Count();
            BuildingInputData.Koelsystemen = new KoelsystemenKoelsysteem[arrSize];
            foreach (var zone in NTA.ClimateZones.Where(c => c.CoolingInput.CoolingSystemPresent == true))
            {
                KoelsystemenKoelsysteem koelsystem = new KoelsystemenKoelsysteem();
                koelsystem.id = (systemIndex + 30).ToString();

                foreach (CalculationZone cz in zone.CalculationZones)
                {
                    // A calculation zone that is already in the map keeps the id of the first
                    // cooling system that listed it; later systems never overwrite that entry.
                    if (!mZoneCoolingSystem.ContainsKey(cz.ZoneId))
                    {
                        mZoneCoolingSystem[cz.ZoneId] = (UInt32)(systemIndex + 30);
                    }
                }
                koelsystem.Omschrijving = zone.CoolingInput.Description;

                // Set Distribution data for cooling
                if (zone.CoolingInput.Distribution != null)
                {
                    koelsystem.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();
                    // The medium comes from the building model through the cooling input's Id, not
                    // from the Distribution object tested above.
                    koelsystem.Koudedistributie.DistributieMedium = DetermineCoolingDistributionMedium(Model, zone.CoolingInput.Id);
                    koelsystem.Koudedistributie.DistributiesysteemIngeregeldSpecified = true;
                    // Only None yields false; every other tuning value is exported as a balanced
                    // system.
                    koelsystem.Koudedistributie.DistributiesysteemIngeregeld = zone.CoolingInput.HydraulicTuning != HydraulicTuningCoolingEnum.None;
                    koelsystem.Koudedistributie.GeisoleerdeLeidingenSpecified = true;
                    koelsystem.Koudedistributie.GeisoleerdeLeidingen = zone.CoolingInput.Distribution.InsulatedPiping;
                    koelsystem.Koudedistributie.IngebedInConstructieSpecified = true;
                    // Math.Abs makes any non-zero depth count as embedded, so both -0.05 and 0.05
                    // give true and only 0 gives false.
                    koelsystem.Koudedistributie.IngebedInConstructie = Math.Abs(zone.CoolingInput.Distribution.PipingDepthInConstruction) > 0;
                    koelsystem.Koudedistributie.LeidingenInOnverwarmdeRuimteSpecified = true;
                    koelsystem.Koudedistributie.LeidingenInOnverwarmdeRuimte = zone.CoolingInput.Distribution.PipingInUncooledSpaces;
                }
                else
                {
                    // No distribution data found: fill in local distribution, as the XSD requires a value.
                    koelsystem.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();
                    koelsystem.Koudedistributie.DistributieMedium = DistributieMediumEnumeration.Lokaal;
                    // Setting the Specified flags to false makes the XmlSerializer leave these
                    // optional elements out, so only the required medium is written.
                    koelsystem.Koudedistributie.DistributiesysteemIngeregeldSpecified = false;
                    koelsystem.Koudedistributie.GeisoleerdeLeidingenSpecified = false;
                    koelsystem.Koudedistributie.IngebedInConstructieSpecified = false;
                    koelsystem.Koudedistributie.LeidingenInOnverwarmdeRuimteSpecified = false;
                }


                int genCount = 0;
                int arrGenSize = zone.CoolingInput.Generators.Count;
                // The generator array is sized to the generator count, and genCount indexes it in
                // step with the loop.
                koelsystem.Koudeopwekkers = new KoelsystemenKoelsysteemKoudeopwekker[arrGenSize];

                foreach (CoolingGenerator generator in zone.CoolingInput.Generators)
                {
                    KoelsystemenKoelsysteemKoudeopwekker gen = new KoelsystemenKoelsysteemKoudeopwekker();

                    gen.Omschrijving = generator.Description;
                    // Every generator of a zone reports the zone's full floor area A_g as its
                    // connected area. The area is not divided among the generators.
                    gen.AangeslotenOppervlak = zone.A_g;
                    // The same constant that TranslateElectricalPower returns is assigned here
                    // directly.
                    gen.ElektrVermogen = ElektrischVermogenEnumeration.Item;
                    gen.Energiedrager = TranslateEnergycarrier(generator.EnergyCarrier);
                    gen.TypeKoeltoestel = TranslateCoolingGeneratorDevice(generator.GeneratorType);
                    gen.SubtypeKoeltoestel = TranslateCoolingGeneratorSubType(generator);

                    // Certificate
                    if (!string.IsNullOrWhiteSpace(generator.CertificateCode))
                    {
                        bool isNewRecord;
                        // Generators that share a certificate code share one certificate record.
                        // Only the call that creates it fills in the title and values, so a later
                        // generator with the same code adds nothing of its own.
                        var cert = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generator.CertificateCode, out isNewRecord);
                        if (isNewRecord)
                        {
                            cert.Title = "koeling opwekker";
                            // An efficiency taken from the standard table is not certified data,
                            // so it is written only when it was entered and is positive.
                            if (!generator.Eta_gen_FromTable && generator.Eta_gen > 0)
                            {
                                cert.Values.Add("nCgen", generator.Eta_gen);
                            }
                            if (generator.F_gen > 0)
                            {
                                cert.Values.Add("Fgen", generator.F_gen);
                            }
                            if (generator.NominalLoad > 0)
                            {
                                cert.Values.Add("vermogen", generator.NominalLoad);
                            }
                        }
                        // The type element refers to the certificate by Id, and its detail level
                        // is raised from the default to a quality declaration.
                        gen.TypeKoeltoestel.kwaliteitsverklaring = cert.Id.ToString();
                        gen.TypeKoeltoestel.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                    }

                    koelsystem.Koudeopwekkers[genCount] = gen;
                    genCount++;
                }

                BuildingInputData.Koelsystemen[systemIndex] = koelsystem;
                systemIndex++;
            }
        }
        /// <summary>
        /// Returns Item for every generator, whatever its data.
        /// </summary>
        private static ElektrischVermogenEnumeration TranslateElectricalPower(CoolingGenerator generator)
        {
            return ElektrischVermogenEnumeration.Item;
        }

        /// <summary>
        /// Only reversible and absorption heat pumps are refined by a second property. For example,
        /// a reversible heat pump with DewPoint free cooling gives Dauwpunt, and an absorption heat
        /// pump on Gas gives Gas. Combinations that are not listed, and other generator types such
        /// as compression, keep Item.
        /// </summary>
        private static SubtypeKoeltoestelEnumeration TranslateCoolingGeneratorSubType(CoolingGenerator generator)
        {
            SubtypeKoeltoestelEnumeration result = SubtypeKoeltoestelEnumeration.Item;

            if (generator.GeneratorType == CoolingGeneratorTypeEnum.ReversibleHeatPump)
            {
                switch (generator.SystemTypeFreeCooling)
                {
                    case FreeCoolingType.FreeGroundWaterCooling:
                        result = SubtypeKoeltoestelEnumeration.Bodemwarmtewisselaar;
                        break;
                    case FreeCoolingType.GroundHeatExchanger:
                        result = SubtypeKoeltoestelEnumeration.Bodemkoeling;
                        break;
                    case FreeCoolingType.DewPoint:
                        result = SubtypeKoeltoestelEnumeration.Dauwpunt;
                        break;
                    case FreeCoolingType.FreeSurfaceWaterCooling:
                        result = SubtypeKoeltoestelEnumeration.Oppervlaktewater;
                        break;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.AbsorptionHeatPump)
            {
                switch (generator.EnergyCarrier)
                {
                    case EnergyCarrierEnum.Electricity:
                        result = SubtypeKoeltoestelEnumeration.Elektriciteit;
                        break;
                    case EnergyCarrierEnum.Gas:
                        result = SubtypeKoeltoestelEnumeration.Gas;
                        break;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.ExternalDelivery)
            {
                result = SubtypeKoeltoestelEnumeration.ExterneLevering;
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.CombinedHeatPower)
            {
                result = SubtypeKoeltoestelEnumeration.WKK;
            }
            return result;
        }

        #region Model Cooling Generator translation
        /// <summary>
        /// Wraps the translated type in its XML element object so that FillCoolingInstallations can
        /// later set the certificate reference and detail level on it.
        /// </summary>
        private static KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TranslateCoolingGeneratorDevice(CoolingGeneratorTypeEnum generatorType)
        {
            KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel result = new KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel();
            result.Value = TranslateCoolingGeneratorType(generatorType);
            return result;
        }

        private static TypeKoeltoestelEnumeration TranslateCoolingGeneratorType(CoolingGeneratorTypeEnum generatorType)
        {
            TypeKoeltoestelEnumeration result = TypeKoeltoestelEnumeration.Overig;

            switch (generatorType)
            {
                // Combined heat and power falls through to the same Absorptie value as the
                // absorption heat pump.
                case CoolingGeneratorTypeEnum.AbsorptionHeatPump:
                case CoolingGeneratorTypeEnum.CombinedHeatPower:
                    result = TypeKoeltoestelEnumeration.Absorptie;
                    break;
                case CoolingGeneratorTypeEnum.CompressionHeatPump:
                    result = TypeKoeltoestelEnumeration.Compressie;
                    break;
                case CoolingGeneratorTypeEnum.ExternalDelivery:
                    result = TypeKoeltoestelEnumeration.ExterneKoudelevering;
                    break;
                case CoolingGeneratorTypeEnum.ReversibleHeatPump:
                    result = TypeKoeltoestelEnumeration.PassiefVrij;
                    break;
                case CoolingGeneratorTypeEnum.Unknown:
                    result = TypeKoeltoestelEnumeration.Onbekend;
                    break;
                // Any generator type without a case, including any added to the enum later, is
                // exported as Overig.
                default:
                    break;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Builds one heating system for every climate zone, with ids offset by 10, so two zones
        /// give ids "10" and "11". Calculation zones map to the first heating system that lists
        /// them.
        /// </summary>
        internal static void FillHeatingInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            int systemIndex = 0;
            BuildingInputData.Verwarmingssystemen = new VerwarmingssystemenVerwarmingssysteem[NTA.ClimateZones.Count];
            foreach (var zone in NTA.ClimateZones)
            {
                VerwarmingssystemenVerwarmingssysteem system = new VerwarmingssystemenVerwarmingssysteem();
                int nrOfGenerators = zone.HeatingInput.Generators.Count();

                system.id = (systemIndex + 10).ToString();
                foreach (CalculationZone cz in zone.CalculationZones)
                {
                    if (!mZoneHeatingSystem.ContainsKey(cz.ZoneId))
                    {
                        mZoneHeatingSystem[cz.ZoneId] = (UInt32)(systemIndex + 10);
                    }
                }
                system.AangeslotenOppervlak = (zone.A_g).Afronden2();
                system.Omschrijving = zone.HeatingInput.Description;
                // The generator array is sized from the count above, and genCount fills it in
                // order.
                system.Opwekkers = new VerwarmingssystemenVerwarmingssysteemOpwekker[nrOfGenerators];

                // External Heat Trigger
                bool systemUsesExternalHeatDelivery = false;

                #region Generator

                int genCount = 0;
                foreach (HeatingGenerator generator in zone.HeatingInput.Generators)
                {
                    VerwarmingssystemenVerwarmingssysteemOpwekker gen = new VerwarmingssystemenVerwarmingssysteemOpwekker();

                    // Generator ids restart at "0" in every system, so they are unique only within
                    // one system. The switching order below is the same index plus one.
                    gen.id = genCount.ToString();
                    gen.Omschrijving = generator.Description;
                    gen.Energiedrager = TranslateEnergycarrier(generator.EnergyCarrier);

                    gen.IsPreferent = false;
                    VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel HoofdTypeVerwarmingstoestel = new VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel();
                    HoofdTypeVerwarmingstoestel.Value = TranslatePrimairyHeater(generator.GeneratorType, generator.BoilerType, generator.HeaterType, generator.EnergyCarrier);
                    // Minimal is the default detail level, and it is raised below only when a
                    // certificate code is present.
                    HoofdTypeVerwarmingstoestel.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;

                    // Set external heat trigger
                    if (HoofdTypeVerwarmingstoestel.Value == HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte)
                    {
                        // One generator mapped to external heat is enough to mark the whole system
                        // as third-party heat delivery once the loop ends.
                        systemUsesExternalHeatDelivery = true;
                    }

                    // Certificate
                    if (!string.IsNullOrWhiteSpace(generator.CertificateCode))
                    {
                        bool isNewRecord;
                        var cert = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generator.CertificateCode, out isNewRecord);
                        if (isNewRecord)
                        {
                            cert.Title = "verwarming opwekker";
                            // As with cooling, an efficiency taken from the table is not a
                            // certified value, so it is skipped.
                            if (!generator.Eta_gen_FromTable && generator.Eta_gen > 0)
                            {
                                cert.Values.Add("nHgen", generator.Eta_gen);
                            }
                            // The three device constants are written only as a complete set. If
                            // any one of them is zero or negative, none of them is added.
                            if (generator.DeviceConstantA > 0 && generator.DeviceConstantB > 0 && generator.DeviceConstantC > 0)
                            {
                                cert.Values.Add("A-factor", generator.DeviceConstantA);
                                cert.Values.Add("B-factor", generator.DeviceConstantB);
                                cert.Values.Add("C-factor", generator.DeviceConstantC);
                            }

                            // Both the nominal load and the annual auxiliary energy are written
                            // only when positive, so a zero means the value is missing rather than
                            // zero.
                            if (generator.NominalLoad > 0)
                            {
                                cert.Values.Add("Bnom", generator.NominalLoad);
                            }

                            if (generator.AnnualAuxilaryEnergy > 0)
                            {
                                cert.Values.Add("WHaux", generator.AnnualAuxilaryEnergy);
                            }
                        }
                        HoofdTypeVerwarmingstoestel.kwaliteitsverklaring = cert.Id.ToString();
                        HoofdTypeVerwarmingstoestel.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                    }

                    gen.HoofdtypeVerwarmingstoestel = HoofdTypeVerwarmingstoestel;
                    gen.VermogenOpwekker = Extensions.Afronden1(generator.NominalLoad);
                    // A generator counts as modulating when its minimum modulation is below full
                    // load. For example, 0.3 gives true and 1.0 gives false, while the range value
                    // is still written in both cases.
                    gen.Modulatie = generator.MinimalModulation < 1.0;
                    gen.Modulatiebereik = Extensions.Afronden1(generator.MinimalModulation);
                    gen.VolgordeSchakeling = (genCount + 1).ToString();
                    gen.Schakeling = SchakelingEnumeration.Item;
                    // The zone's design supply temperature is formatted with no decimals and
                    // written both here and as the heat pump design temperature below, whatever
                    // the generator type.
                    gen.Ontwerpwatertemperatuur = XmlExportNTA8800.MakeStringFromDouble(zone.HeatingInput.Emission.DesignSupplyTemperature, 0);
                    gen.PlaatsBinnenThermischeZone = generator.InsideThermalEnvelope;
                    // The source element applies only to ground-source and water-source heat
                    // pumps. For every other type the Specified flag is false, so the element is
                    // left out.
                    if (generator.GeneratorType == HeatingGeneratorTypeEnum.Groundsourceheatpump || generator.GeneratorType == HeatingGeneratorTypeEnum.Watersourceheatpump)
                    {
                        gen.BronWarmtepompSpecified = true;
                        gen.BronWarmtepomp = TranslateHeatPumpSource(generator.HeatPumpSource);
                    }
                    else
                    {
                        gen.BronWarmtepompSpecified = false;
                    }
                    gen.OntwerpwatertemperatuurWarmtepomp = XmlExportNTA8800.MakeStringFromDouble(zone.HeatingInput.Emission.DesignSupplyTemperature, 0);

                    gen.Opwekkingsrendement = XmlExportNTA8800.CreateMonthlyValuesStr(generator.Eta_gen, 3);

                    system.Opwekkers[genCount] = gen;
                    genCount++;
                }
                #endregion

                #region Distribution
                // The heating distribution block is always written, and it is filled with zero or
                // false defaults when the zone has no distribution data.
                system.Warmtedistributie = new VerwarmingssystemenVerwarmingssysteemWarmtedistributie();
                system.Warmtedistributie.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                system.Warmtedistributie.DistributieMedium = DetermineHeatingDistributionMedium(Model, zone.HeatingInput.Id);

                // Unlike cooling, both None and Unknown count as not balanced here.
                system.Warmtedistributie.DistributiesysteemIngeregeld = zone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.None && zone.HeatingInput.HydraulicTuning != HydraulicTuningHeatingEnum.Unknown;
                if (zone.HeatingInput.Distribution != null)
                {
                    system.Warmtedistributie.Leidinglengte = zone.HeatingInput.Distribution.PipingLengthTotal.Afronden2();
                    system.Warmtedistributie.GeisoleerdeLeidingen = zone.HeatingInput.Distribution.InsulatedPiping;
                    system.Warmtedistributie.LeidingenInOnverwarmdeRuimte = zone.HeatingInput.Distribution.PipingInUnheatedSpaces;
                    // Only a positive depth counts as embedded here, because no Math.Abs is
                    // applied, unlike in the cooling export.
                    system.Warmtedistributie.IngebedInConstructie = zone.HeatingInput.Distribution.PipingDepthInConstruction > 0;
                }
                else
                {
                    // No distribution was found in the model.
                    system.Warmtedistributie.Leidinglengte = 0;
                    system.Warmtedistributie.GeisoleerdeLeidingen = false;
                    system.Warmtedistributie.LeidingenInOnverwarmdeRuimte = false;
                    system.Warmtedistributie.IngebedInConstructie = false;
                }
                #endregion

                // External heat delivery takes precedence over the individual or collective choice
                // of the heating input.
                if (systemUsesExternalHeatDelivery)
                {
                    system.TypeVerwarming = TypeVerwarmingEnumeration.WarmteleveringDerden;
                }
                else
                {
                    system.TypeVerwarming = zone.HeatingInput.IndividualInstallation ? TypeVerwarmingEnumeration.Individueel : TypeVerwarmingEnumeration.Collectief;
                }
                BuildingInputData.Verwarmingssystemen[systemIndex] = system;
                systemIndex++;
            }
        }

        /// <summary>
        /// This and the heating wrapper below differ only in the specific relation id they pass on.
        /// </summary>
        private static DistributieMediumEnumeration DetermineCoolingDistributionMedium(DhGebouwModel.DhGebouwModel model, string systemId)
        {
            return DetermineDistributionMedium(model, systemId, RelationIds.DistributionCooling);
        }

        private static DistributieMediumEnumeration DetermineHeatingDistributionMedium(DhGebouwModel.DhGebouwModel model, string systemId)
        {
            return DetermineDistributionMedium(model, systemId, RelationIds.DistributionHeating);
        }

        /// <summary>
        /// Parses systemId as a Guid, so a null or badly formed id throws rather than falling back.
        /// An empty Guid yields Lokaal. The specific heating or cooling relation is tried first,
        /// and then the general distribution relation. The first related part's heat-transport
        /// property string decides the medium.
        /// </summary>
        private static DistributieMediumEnumeration DetermineDistributionMedium(DhGebouwModel.DhGebouwModel model, string systemId, string relation)
        {
            DistributieMediumEnumeration result = DistributieMediumEnumeration.Lokaal;
            Guid sysGuid = new Guid(systemId);
            if (sysGuid != Guid.Empty)
            {
                Guid distGuid = Guid.Empty;
                // The relation is checked first so that GeefBouwdeelOnderdelen is called with the
                // specific relation only when the model holds it.
                if (model.HasRelation(sysGuid, relation))
                {
                    distGuid = model.GeefBouwdeelOnderdelen(sysGuid, relation).GetFirstOrEmpty();
                }
                // This fallback is also used when the specific relation exists but returns no
                // part.
                if (distGuid == Guid.Empty)
                {
                    // Fall back to the general distribution relation
                    distGuid = model.GeefBouwdeelOnderdelen(sysGuid, RelationIds.Distribution).GetFirstOrEmpty();
                }
                if (distGuid != Guid.Empty)
                {
                    // A missing property reads as an empty string, which
                    // TranslateDistributionMedium turns into Lokaal.
                    result = TranslateDistributionMedium(model.ReadPropertyString(distGuid, PropertyIds.DistributionHeatTransport, string.Empty));
                }
            }
            return result;
        }

        /// <summary>
        /// Matching is on exact, case-sensitive strings, so "water en lucht" gives LuchtWater while
        /// "Water" or an empty string falls through to Lokaal.
        /// </summary>
        private static DistributieMediumEnumeration TranslateDistributionMedium(string transportStr)
        {
            DistributieMediumEnumeration transport = DistributieMediumEnumeration.Lokaal;
            switch (transportStr)
            {
                case "water":
                    transport = DistributieMediumEnumeration.Water;
                    break;
                case "lucht":
                    transport = DistributieMediumEnumeration.Lucht;
                    break;
                case "water en lucht":
                    transport = DistributieMediumEnumeration.LuchtWater;
                    break;
                default:
                    break;
            }

            return transport;
        }
        /// <summary>
        /// Outdoor air is both an explicit case and the default, so unlisted sources are also
        /// exported as Buitenlucht.
        /// </summary>
        private static BronWarmtepompEnumeration TranslateHeatPumpSource(HeatPumpSourceEnum heatPumpSource)
        {
            var sourceType = BronWarmtepompEnumeration.Buitenlucht;

            switch (heatPumpSource)
            {
                case HeatPumpSourceEnum.Soil:
                    sourceType = BronWarmtepompEnumeration.Bodem;
                    break;
                case HeatPumpSourceEnum.Groundwater:
                    sourceType = BronWarmtepompEnumeration.Grondwater;
                    break;
                case HeatPumpSourceEnum.SurfaceWater:
                    sourceType = BronWarmtepompEnumeration.Oppervlaktewater;
                    break;
                case HeatPumpSourceEnum.Outdoorsair:
                    sourceType = BronWarmtepompEnumeration.Buitenlucht;
                    break;
                case HeatPumpSourceEnum.Exhaustair:
                    sourceType = BronWarmtepompEnumeration.Retourlucht;
                    break;
                default:
                    break;
            }

            return sourceType;
        }
        #endregion

        #region Humidification

        /// <summary>
        /// Builds one humidification system per climate zone, with zero-based ids taken from the
        /// list position, so the zone order decides the ids.
        /// </summary>
        internal static void FillHumidificationInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA)
        {

            List<Humidification> humGens = NTA.ClimateZones.Select(c => c.HumidificationInput).ToList();

            BuildingInputData.Bevochtigingssystemen = new BevochtigingssystemenBevochtigingssysteem[humGens.Count];

            for (int i = 0; i < humGens.Count; i++)
            {
                BevochtigingssystemenBevochtigingssysteem hsys = new BevochtigingssystemenBevochtigingssysteem();
                hsys.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                // Only the enum's integer value is tested here: 0 gives electricity, and any other
                // generator type gives heat.
                hsys.Energiedrager = Convert.ToInt32(humGens[i].TypeOfGenerator) == 0 ? EnergiedragerEnumeration.elektriciteit : EnergiedragerEnumeration.warmte;
                hsys.id = Convert.ToUInt32(i);
                hsys.Omschrijving = humGens[i].Description;
                // Dehumidification is always exported as false.
                hsys.Ontvochtiging = false;
                // The efficiency is passed through unchanged, without the rounding used for
                // heating generators.
                hsys.Opwekkingsrendement = humGens[i].eta_H_hum;
                hsys.Type = TranslateHumidificationType(humGens[i].TypeOfHumidification, humGens[i].TypeOfGenerator);
                // Moisture recovery is true only when the latent heat recovery enum's integer
                // value is 0.
                hsys.Vochtterugwinning = Convert.ToInt32(humGens[i].TypeOfLatentHeatRecovery) == 0;
                BuildingInputData.Bevochtigingssystemen[i] = hsys;
            }
        }

        /// <summary>
        /// Adiabatic humidification maps directly. Steam is split on whether the generator is
        /// electric, so a steam humidifier with a non-electric generator gives StoomNietElektrisch.
        /// Any other humidification type keeps the StoomElektrisch default.
        /// </summary>
        private static BevochtigingEnumeration TranslateHumidificationType(TypeOfHumidification typeOfHumidification, TypeOfGenerator typeOfGenerator)
        {
            BevochtigingEnumeration humType = BevochtigingEnumeration.StoomElektrisch;

            switch (typeOfHumidification)
            {
                case TypeOfHumidification.Adiabatic:
                    humType = BevochtigingEnumeration.Adiabatisch;
                    break;
                case TypeOfHumidification.Steam:
                    if (typeOfGenerator == TypeOfGenerator.Electric)
                    {
                        humType = BevochtigingEnumeration.StoomElektrisch;
                    }
                    else
                    {
                        humType = BevochtigingEnumeration.StoomNietElektrisch;
                    }
                    break;
                default:
                    break;
            }

            return humType;
        }

        #endregion
    }
}
