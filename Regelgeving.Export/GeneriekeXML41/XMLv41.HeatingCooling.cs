/*
 * Translates the NTA 8800 building model's climate zones into the heating and cooling system
 * records of the export document (GebouwInvoer), together with small enum translations for hot
 * water, cooling and distribution. FillHeatingInstallations builds one heating system for every
 * climate zone, while FillCoolingInstallations builds one cooling system only for zones that have
 * cooling. Both methods fill each system's generator array, register non-blank certificate codes
 * in the caller's UsedCertificates list through XmlExportNTA8800.FindOrAddCertificate, and write
 * zone-to-system ids into the class-level maps mZoneHeatingSystem, mZoneCoolingSystem and
 * mSolarHeatingSystem. Those ids are the loop counter plus cOffsetHeating or cOffsetCooling, so
 * other export steps can refer to a system by the same id. Most translators start from an unknown
 * or catch-all value and keep it when no case matches.
 */
using LorsaLin;
using Regelgeving.Common;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.CommonData;
using GalreLin;
using DorviNo;
using DhGebouwModel;

namespace Regelgeving.Export.GeneriekeXML41
{
    internal static partial class XMLv41
    {
        /// <summary>
        /// Maps the model's domestic hot water class onto the export's CW class, one step up. For
        /// example, CwClass0 becomes the kitchen-sink class CW1, CwClass1 becomes CW2 and CwClass2
        /// becomes CW3. Any value without a case keeps the unknown class.
        /// </summary>
        private static CWKlasseEnumeration TranslateCwClass(CwClass cwClass)
        {
            // Default value for CWKlasseEnumeration.
            var translatedClass = CWKlasseEnumeration.CWklasseonbekend;

            switch (cwClass)
            {
                case CwClass.CwClassUnknown: translatedClass = CWKlasseEnumeration.CWklasseonbekend; break;
                case CwClass.CwClass0: translatedClass = CWKlasseEnumeration.AanrechtgebruikCW1CW1; break;
                case CwClass.CwClass1: translatedClass = CWKlasseEnumeration.CW2; break;
                case CwClass.CwClass2: translatedClass = CWKlasseEnumeration.CW3; break;
                case CwClass.CwClass3:
                case CwClass.CwClass4:
                // Classes 3, 4 and 5 share the single export code CW456, so the exported value
                // can't tell these three apart.
                case CwClass.CwClass5: translatedClass = CWKlasseEnumeration.CW456; break;
                default: break;
            }

            return translatedClass;
        }

        /// <summary>
        /// Picks the export's hot water device type in a fixed priority. The storage vessel type is
        /// tested first, then TypeOfInstallation, and the sub-choice inside a branch comes from
        /// TypeOfIndirectHeatedVessel or IndividualDeviceType. The first matching test wins, so the
        /// order of the branches decides the result when several fields are set.
        /// </summary>
        private static TapwatertoesteltypeEnumeration TranslateHotWaterDevice(HotWaterGeneration generator)
        {
            // Default value for TapwatertoesteltypeEnumeration is "Onbekend".
            var translatedDevice = TapwatertoesteltypeEnumeration.Onbekend;

            // An indirectly heated vessel is classified by what heats it. A vessel whose heater
            // matches none of the tests below keeps Onbekend.
            if (generator.TypeOfStorageSystem == TypeOfStorageVessel.IndirectLiquidHeater) // do not use generator.InstallationType here
            {
                // Example: an indirect vessel heated by biomass gives Biomassa, even if
                // TypeOfInstallation names some other device.
                if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.Biomass)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.Biomassa;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.MicroCHPStandard)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.WKK;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.ConventionalBoiler) // CV-ketel zonder backup elektrische bijverwarming (collectieve installaties) of Combiketel (individuele installaties)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.Conventioneel;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.ThermalHeatPump || (generator.TypeOfInstallation == TypeOfInstallation.HeatPump)) // Warmtepomp (collectief of individueel) of
                {
                    // This heat pump branch is entered when the vessel is heated by a thermal heat
                    // pump or when the installation type is HeatPump. The heat source then comes
                    // from IndividualDeviceType, and any device type not listed falls back to
                    // WarmtepompOverig.
                    if (generator.IndividualDeviceType == IndividualDeviceType.GroundSourceHeatPump)
                        translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompBodem;  // Bodemgekoppelde warmtepomp
                    else if (generator.IndividualDeviceType == IndividualDeviceType.AirSourceHeatPump ||
                             generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump)
                        translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;  // Warmtepomp zonder backup elektrische bijverwarming met retourlucht als warmtebron
                    else if (generator.IndividualDeviceType == IndividualDeviceType.WaterSourceHeatPump)
                        translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompGrondwater; // Warmtepomp zonder backup elektrische bijverwarming met grondwater als warmtebron
                    else
                        translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.CentralHeatingNetwork) // Stadsverwarming
                {
                    // A district heating network feeding the vessel gets the same export code as
                    // an ExternalHeatingNetwork installation further down.
                    translatedDevice = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.HR100Boiler)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.HR100;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.HR107Boiler)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.HR107;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.VRBoiler)
                {
                    translatedDevice = TapwatertoesteltypeEnumeration.VR;
                }
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.BoosterHeatPump)
            {
                // The installation-type branches below are reached only when the storage type is
                // not an indirect liquid heater.
                translatedDevice = TapwatertoesteltypeEnumeration.Boosterwarmtepomp;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.GasStorageBoiler)
            {
                translatedDevice = TapwatertoesteltypeEnumeration.Gasboiler;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.ExternalHeatingNetwork)
            {
                translatedDevice = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.ResistanceHeater)
            {
                // Inside the ResistanceHeater installation type the export code is chosen by
                // IndividualDeviceType alone, and this also covers gas, heat pump, micro CHP and
                // biomass devices. For example, SpaceHeating gives WarmtepompOverig, and
                // GasStorageBoilerAP and GasStorageBoilerHRW both give Badgeiser. A device type
                // with no test here keeps Onbekend.
                if (generator.IndividualDeviceType == IndividualDeviceType.SpaceHeating)
                    translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompOverig;    // Combinatie van verwarming en waterafgifte (Warmtepomp)
                else if (generator.IndividualDeviceType == IndividualDeviceType.ResistanceHeater)
                    translatedDevice = TapwatertoesteltypeEnumeration.Elektroboiler;   // Elektrisch vat zonder backup elektrische bijverwarming
                else if (generator.IndividualDeviceType == IndividualDeviceType.InstantHeater)
                    translatedDevice = TapwatertoesteltypeEnumeration.ElektrischDoorstroomtoestel;    // Elektrisch doorstroomtoestel (niet collectief)
                else if (generator.IndividualDeviceType == IndividualDeviceType.GroundSourceHeatPump)
                    translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompBodem;  // Bodemgekoppelde warmtepomp
                else if (generator.IndividualDeviceType == IndividualDeviceType.AirSourceHeatPump ||
                         generator.IndividualDeviceType == IndividualDeviceType.ExhaustAirHeatPump)
                    translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;  // Warmtepomp zonder backup elektrische bijverwarming met retourlucht als warmtebron
                else if (generator.IndividualDeviceType == IndividualDeviceType.WaterSourceHeatPump)
                    translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompGrondwater; // Warmtepomp zonder backup elektrische bijverwarming met grondwater als warmtebron
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasCombiWallMounted)
                    translatedDevice = TapwatertoesteltypeEnumeration.CombiGK; // Combiketel (gas)
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasCombiHRCW)
                    translatedDevice = TapwatertoesteltypeEnumeration.CombiGKHRCW;// HR-combiketel (gas)
                else if (generator.IndividualDeviceType == IndividualDeviceType.MicroCHPStandard)
                    translatedDevice = TapwatertoesteltypeEnumeration.WKK; // Warmte-kracht-systeem
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasStorageBoilerAP)
                    translatedDevice = TapwatertoesteltypeEnumeration.Badgeiser;   // Combi-opslagtoestel zonder condensatie
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasStorageBoilerHRW)
                    translatedDevice = TapwatertoesteltypeEnumeration.Badgeiser;   // Combi-opslagtoestel met condensatie
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasKitchenGeyser)
                    translatedDevice = TapwatertoesteltypeEnumeration.Keukengeiser;
                else if (generator.IndividualDeviceType == IndividualDeviceType.Unknown)
                    translatedDevice = TapwatertoesteltypeEnumeration.Onbekend;
                else if (generator.IndividualDeviceType == IndividualDeviceType.GasStorageBoiler)
                    translatedDevice = TapwatertoesteltypeEnumeration.Gasboiler;
                else if (generator.IndividualDeviceType == IndividualDeviceType.OtherHeatPump)
                    translatedDevice = TapwatertoesteltypeEnumeration.WarmtepompOverig;    // Warmtepomp, type onbekend
                else if (generator.IndividualDeviceType == IndividualDeviceType.Biomass)
                    translatedDevice = TapwatertoesteltypeEnumeration.Biomassa;
            }
            else
            {
                // Any other installation type gets Heetwater rather than Onbekend. Here Onbekend
                // comes only from the indirect-vessel branch, the ResistanceHeater branch, or an
                // explicit Unknown device type.
                translatedDevice = TapwatertoesteltypeEnumeration.Heetwater;
            }

            return translatedDevice;
        }

        /// <summary>
        /// Builds one export cooling system for each climate zone with CoolingSystemPresent, in
        /// zone order, and links each of its calculation zones to that system's id. Generators are
        /// translated in turn, and certificate data is added to UsedCertificates only the first
        /// time a code is seen.
        /// </summary>
        private static void FillCoolingInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA,
            ref List<BCRGCertificate> UsedCertificates)
        {
            int coolingSystemCount = 0;
            // The array is sized with the same predicate that the loop below filters on, so each
            // slot gets exactly one system and coolingSystemCount never runs past the array.
            int Count = NTA.ClimateZones.Where(c => c.CoolingInput.CoolingSystemPresent).Count();

            BuildingInputData.Koelsystemen = new KoelsystemenKoelsysteem[Count];

            // Add non empty cooling systems as building cooling systems.
            foreach (var climateZone in NTA.ClimateZones.Where(c => c.CoolingInput.CoolingSystemPresent))
            {
                //  Fill basic data
                var coolingInstallation = new KoelsystemenKoelsysteem();
                // System ids are offset by cOffsetCooling so they are separate from the zero-based
                // array index. For example, the second cooling zone gets id cOffsetCooling + 1.
                coolingInstallation.id = (coolingSystemCount + cOffsetCooling).ToString();

                foreach (var item in climateZone.CalculationZones)
                {
                    // A calculation zone that is already in the map keeps its first cooling
                    // system. A later climate zone listing the same zone id does not reassign it,
                    // and entries already in the class-level map also stay.
                    if (!mZoneCoolingSystem.ContainsKey(item.ZoneId))
                    {
                        mZoneCoolingSystem[item.ZoneId] = (UInt32)(coolingSystemCount + cOffsetCooling);
                    }
                }

                //  Fill attributes                
                coolingInstallation.Omschrijving = climateZone.CoolingInput.Description;

                //  Distribution
                if (climateZone.CoolingInput.Distribution != null)
                {
                    // Within this branch the medium is read from CoolingInput.Emission, so a zone
                    // with a distribution is expected to have a non-null emission object as well.
                    coolingInstallation.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();

                    //  Distribution medium is based on the emission type
                    coolingInstallation.Koudedistributie.DistributieMedium =
                        DetermineCoolingDistributionMedium(climateZone.CoolingInput.Emission.EmissionType);

                    //  Tuning of the installation
                    coolingInstallation.Koudedistributie.DistributiesysteemIngeregeldSpecified = true;
                    // Each value below is paired with a Specified flag set to true. With
                    // XmlSerializer's Specified pattern, a false flag would leave the element out
                    // of the output.
                    coolingInstallation.Koudedistributie.DistributiesysteemIngeregeld =
                        TranslateCoolingHydraulicTuning(climateZone.CoolingInput.HydraulicTuning);

                    //  Insolation
                    coolingInstallation.Koudedistributie.LeidingisolatieSpecified = true;
                    coolingInstallation.Koudedistributie.Leidingisolatie = DetermineDistributionInsulation(
                        climateZone.CoolingInput.Distribution.InsulatedPiping,
                        climateZone.CoolingInput.Distribution.InsulationYear);

                    coolingInstallation.Koudedistributie.IngebedInConstructieSpecified = true;
                    // Any non-zero depth counts as embedded, including a negative one. For
                    // example, a depth of -0.05 gives true, and only exactly 0 gives false.
                    coolingInstallation.Koudedistributie.IngebedInConstructie =
                        Math.Abs(climateZone.CoolingInput.Distribution.PipingDepthInConstruction) > 0;

                    coolingInstallation.Koudedistributie.LeidingenInOnverwarmdeRuimteSpecified = true;
                    coolingInstallation.Koudedistributie.LeidingenInOnverwarmdeRuimte =
                        climateZone.CoolingInput.Distribution.PipingInUncooledSpaces;
                }
                else
                {
                    // Without distribution data a Koudedistributie object is still created, set to
                    // direct expansion in the room. All Specified flags are false, so the medium
                    // is the only distribution value that is serialized.
                    coolingInstallation.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();
                    coolingInstallation.Koudedistributie.DistributieMedium = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
                    coolingInstallation.Koudedistributie.DistributiesysteemIngeregeldSpecified = false;
                    coolingInstallation.Koudedistributie.LeidingisolatieSpecified = false;
                    coolingInstallation.Koudedistributie.IngebedInConstructieSpecified = false;
                    coolingInstallation.Koudedistributie.LeidingenInOnverwarmdeRuimteSpecified = false;
                }

                //  Fill generators
                int generatorCounter = 0, genTotal = climateZone.CoolingInput.Generators.Count;
                // The array holds exactly Generators.Count entries, and generatorCounter indexes
                // it in enumeration order.
                coolingInstallation.Koudeopwekkers = new KoelsystemenKoelsysteemKoudeopwekker[genTotal];
                foreach (var generator in climateZone.CoolingInput.Generators)
                {
                    var coolingGenerator = new KoelsystemenKoelsysteemKoudeopwekker();

                    //  Fill basic data
                    coolingGenerator.Omschrijving = generator.Description;
                    // TranslateElectricalPower ignores the generator and returns the same code
                    // every time.
                    coolingGenerator.ElektrVermogen = TranslateElectricalPower(generator);
                    coolingGenerator.Energiedrager = TranslateEnergycarrier(generator.EnergyCarrier);
                    // TypeKoeltoestel is an object rather than a bare enum, so the certificate id
                    // can be attached to it further down.
                    coolingGenerator.TypeKoeltoestel = TranslateCoolingGeneratorDevice(generator.GeneratorType);
                    coolingGenerator.SubtypeKoeltoestel = TranslateCoolingGeneratorSubType(generator);

                    // Only a non-blank certificate code creates or reuses a certificate entry.
                    // Otherwise the generator has no kwaliteitsverklaring.
                    if (!string.IsNullOrWhiteSpace(generator.CertificateCode))
                    {
                        bool newCertificate;
                        // FindOrAddCertificate returns the certificate for this code and reports
                        // through newCertificate whether it was just added. Values are filled only
                        // on that first encounter, so a code shared by several generators carries
                        // the values of the first generator processed.
                        var certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generator.CertificateCode, out newCertificate);
                        if (newCertificate)
                        {
                            certificate.Title = "koeling opwekker";
                            // The efficiency is written only when it was entered rather than taken
                            // from a table, and only when it is positive. Zero or negative values
                            // are left out, as they are for Fgen and the nominal load below.
                            if (!generator.Eta_gen_FromTable && generator.Eta_gen > 0.0)
                            {
                                certificate.Values.Add("nCgen", generator.Eta_gen);
                            }
                            if (generator.F_gen > 0.0)
                            {
                                certificate.Values.Add("Fgen", generator.F_gen);
                            }
                            if (generator.NominalLoad > 0.0)
                            {
                                certificate.Values.Add("vermogen", generator.NominalLoad);
                            }
                        }

                        // Links the generator to the certificate entry by its id, whether the
                        // entry was new or already existed.
                        coolingGenerator.TypeKoeltoestel.kwaliteitsverklaring = certificate.Id.ToString();
                    }

                    //  Fill "Opwekker" of installation.
                    coolingInstallation.Koudeopwekkers[generatorCounter] = coolingGenerator;
                    ++generatorCounter;
                }

                //  Fill "Koelsysteem" of the calculation.
                BuildingInputData.Koelsystemen[coolingSystemCount] = coolingInstallation;

                //  Increment counter.
                ++coolingSystemCount;
            }
        }

        /// <summary>
        /// Maps the pipe insulation flag and installation period onto the export's insulation code,
        /// and both the heating and cooling exports use it. Uninsulated piping gives nietgeïsoleerd
        /// whatever the year is.
        /// </summary>
        private static LeidingisolatieEnumeration DetermineDistributionInsulation(bool insulatedPiping, InstallationPeriodEnum insulationYear)
        {
            // Every branch below overwrites this initial value.
            var insulation = LeidingisolatieEnumeration.geïsoleerdonbekendjaar;

            if (insulatedPiping)
            {
                // Relies on the declared order of InstallationPeriodEnum: every period before
                // Installed_Since_1995 maps to "before 1995". Installed_Since_1995 and
                // Installed_Latest_2009 map to "1995 or later", and any other period maps to the
                // unknown-year code.
                if (insulationYear < InstallationPeriodEnum.Installed_Since_1995)
                {
                    insulation = LeidingisolatieEnumeration.geïsoleerdvoor1995;
                }
                else if ((insulationYear == InstallationPeriodEnum.Installed_Since_1995) ||
                         (insulationYear == InstallationPeriodEnum.Installed_Latest_2009))
                {
                    insulation = LeidingisolatieEnumeration.geïsoleerd1995oflater;
                }
                else
                {
                    insulation = LeidingisolatieEnumeration.geïsoleerdonbekendjaar;
                }
            }
            else
            {
                insulation = LeidingisolatieEnumeration.nietgeïsoleerd;
            }
            return insulation;
        }

        /// <summary>
        /// Returns the fixed code Item without reading the generator.
        /// </summary>
        private static ElektrischVermogenEnumeration TranslateElectricalPower(CoolingGenerator generator)
        {
            return ElektrischVermogenEnumeration.Item;
        }

        /// <summary>
        /// Chooses the cooling generator subtype from the generator type, and for some types also
        /// from a second field. For example, Absorption with NaturalGas gives Gas, Absorption with
        /// any carrier other than electricity or gas stays Item, and Trigeneration gives WKK. Any
        /// type or free-cooling variant without a test keeps Item.
        /// </summary>
        private static SubtypeKoeltoestelEnumeration TranslateCoolingGeneratorSubType(CoolingGenerator generator)
        {
            var subType = SubtypeKoeltoestelEnumeration.Item;
            if (generator.GeneratorType == CoolingGeneratorTypeEnum.PassiveCooling)
            {
                if (generator.SystemTypeFreeCooling == FreeCoolingType.ThermalWell)
                {
                    subType = SubtypeKoeltoestelEnumeration.Bodemwarmtewisselaar;
                }
                else if (generator.SystemTypeFreeCooling == FreeCoolingType.StoragePassiveCooling)
                {
                    subType = SubtypeKoeltoestelEnumeration.Bodemkoeling;
                }
                else if (generator.SystemTypeFreeCooling == FreeCoolingType.DragonFlyPoint)
                {
                    subType = SubtypeKoeltoestelEnumeration.Dauwpunt;
                }
                else if (generator.SystemTypeFreeCooling == FreeCoolingType.SurfaceWaterPassiveCooling)
                {
                    subType = SubtypeKoeltoestelEnumeration.Oppervlaktewater;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.Absorption)
            {
                if (generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
                {
                    subType = SubtypeKoeltoestelEnumeration.Elektriciteit;
                }
                else if (generator.EnergyCarrier == EnergyCarrierEnum.NaturalGas)
                {
                    subType = SubtypeKoeltoestelEnumeration.Gas;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.ExternalCoolingNetwork)
            {
                subType = SubtypeKoeltoestelEnumeration.ExterneLevering;
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.Trigeneration)
            {
                subType = SubtypeKoeltoestelEnumeration.WKK;
            }
            return subType;
        }

        /// <summary>
        /// Wraps the translated type in the TypeKoeltoestel element, leaving kwaliteitsverklaring
        /// empty until FillCoolingInstallations sets it for a certified generator.
        /// </summary>
        private static KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TranslateCoolingGeneratorDevice(CoolingGeneratorTypeEnum generatorType)
        {
            return new KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel() { Value = TranslateCoolingGeneratorType(generatorType) };
        }

        /// <summary>
        /// Maps the cooling generator type onto the export's main device type. Absorption and
        /// Trigeneration both give Absorptie and are told apart only by the subtype, and unmatched
        /// values give Overig.
        /// </summary>
        private static TypeKoeltoestelEnumeration TranslateCoolingGeneratorType(CoolingGeneratorTypeEnum generatorType)
        {
            var type = TypeKoeltoestelEnumeration.Overig;
            switch (generatorType)
            {
                case CoolingGeneratorTypeEnum.Absorption:
                case CoolingGeneratorTypeEnum.Trigeneration:
                    type = TypeKoeltoestelEnumeration.Absorptie;
                    break;
                case CoolingGeneratorTypeEnum.HeatPumpCooling:
                    type = TypeKoeltoestelEnumeration.Compressie;
                    break;
                case CoolingGeneratorTypeEnum.ExternalCoolingNetwork:
                    type = TypeKoeltoestelEnumeration.ExterneKoudelevering;
                    break;
                case CoolingGeneratorTypeEnum.PassiveCooling:
                    type = TypeKoeltoestelEnumeration.PassiefVrij;
                    break;
                // None gives Onbekend, whereas an unmatched value gives Overig through the default
                // case.
                case CoolingGeneratorTypeEnum.None:
                    //  In actual practice this will never be the case.
                    //  Because building cannot have climate zone with cooling
                    //  installation without a generator.
                    type = TypeKoeltoestelEnumeration.Onbekend;
                    break;
                default:
                    break;
            }

            return type;
        }

        /// <summary>
        /// Builds one export heating system for every climate zone, including zones with no
        /// generators, and fills its generators, distribution and heating type. It also links
        /// calculation zones and solar water heaters to the system's id, which is the counter plus
        /// cOffsetHeating.
        /// </summary>
        private static void FillHeatingInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA,
            ref List<BCRGCertificate> UsedCertificates)
        {
            int heatingSystemCount = 0;

            // Unlike cooling, no zone is filtered out, so the array length equals the number of
            // climate zones.
            BuildingInputData.Verwarmingssystemen = new VerwarmingssystemenVerwarmingssysteem[NTA.ClimateZones.Count];

            foreach (var climateZone in NTA.ClimateZones)
            {
                var generatorCount = climateZone.HeatingInput.Generators.Count();

                //  Fill basic data
                var heatingSystem = new VerwarmingssystemenVerwarmingssysteem();
                heatingSystem.id = (heatingSystemCount + cOffsetHeating).ToString();

                foreach (var item in climateZone.CalculationZones)
                {
                    // The first heating system that claims a calculation zone keeps it, including
                    // a claim already in the class-level map before this call.
                    if (!mZoneHeatingSystem.ContainsKey(item.ZoneId))
                    {
                        mZoneHeatingSystem[item.ZoneId] = (UInt32)(heatingSystemCount + cOffsetHeating);
                    }
                }

                //  Fill attributes
                heatingSystem.AangeslotenOppervlak = Extensions.Afronden2(climateZone.A_g);
                heatingSystem.Omschrijving = climateZone.HeatingInput.Description;
                heatingSystem.Opwekkers = new VerwarmingssystemenVerwarmingssysteemOpwekker[generatorCount];

                // Set when any generator of this zone is external heat delivery, and the flag then
                // decides TypeVerwarming below.
                bool isExternalHeatDelivery = false;

                //  Fill generators
                int generatorCounter = 0;
                foreach (var generator in climateZone.HeatingInput.Generators)
                {
                    // The generator id is its zero-based position within this system, so ids start
                    // again at 0 for every heating system.
                    var heatingGenerator = new VerwarmingssystemenVerwarmingssysteemOpwekker();

                    //  Fill basic data
                    heatingGenerator.id = generatorCounter.ToString();
                    heatingGenerator.Omschrijving = generator.Description;
                    heatingGenerator.Energiedrager = TranslateEnergycarrier(generator.EnergyCarrier);
                    // No generator is marked as preferent by this export.
                    heatingGenerator.IsPreferent = false;

                    var warmholder = new VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel();
                    // The main heater type is derived from four fields together: generator type,
                    // boiler type, heater type and energy carrier.
                    warmholder.Value = TranslatePrimairyHeater(generator.GeneratorType, generator.BoilerType, generator.HeaterType, generator.EnergyCarrier);

                    // Keep track of whether some of the generators does heat delivery
                    if (warmholder.Value == HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte)
                        isExternalHeatDelivery = true;

                    if (!string.IsNullOrWhiteSpace(generator.CertificateCode))
                    {
                        bool newCertificate;
                        // As with cooling, the values of a certificate are written only when its
                        // code is seen for the first time, so later generators sharing the code
                        // add nothing.
                        var certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generator.CertificateCode, out newCertificate);
                        if (newCertificate)
                        {
                            certificate.Title = "verwarming opwekker";
                            if (!generator.Eta_gen_FromTable && generator.Eta_gen > 0.0)
                            {
                                certificate.Values.Add("nHgen", generator.Eta_gen);
                            }
                            // The three device constants are written only as a set, when all three
                            // are positive. For example, A = 1.2, B = 0.5 and C = 0 writes none of
                            // them.
                            if (generator.DeviceConstantA > 0.0 && generator.DeviceConstantB > 0.0 && generator.DeviceConstantC > 0.0)
                            {
                                certificate.Values.Add("A-factor", generator.DeviceConstantA);
                                certificate.Values.Add("B-factor", generator.DeviceConstantB);
                                certificate.Values.Add("C-factor", generator.DeviceConstantC);
                            }
                            if (generator.NominalLoad > 0.0)
                            {
                                certificate.Values.Add("Bnom", generator.NominalLoad);
                            }
                            if (generator.AnnualAuxilaryEnergy > 0.0)
                            {
                                certificate.Values.Add("WHaux", generator.AnnualAuxilaryEnergy);
                            }
                        }

                        warmholder.kwaliteitsverklaring = certificate.Id.ToString();
                    }

                    heatingGenerator.HoofdtypeVerwarmingstoestel = warmholder;
                    // The nominal load is passed through Afronden1, while the surface and pipe
                    // length in this method use Afronden2.
                    heatingGenerator.VermogenOpwekker = Extensions.Afronden1 (generator.NominalLoad);
                    // The switching order is one-based and follows the enumeration order, while
                    // the id is zero-based. For example, the third generator gets id "2" and order
                    // "3".
                    heatingGenerator.VolgordeSchakeling = (generatorCounter + 1).ToString();

                    // The zone's design supply temperature is written with 0 decimals, and the
                    // same string also fills the heat-pump design temperature below.
                    heatingGenerator.Ontwerpwatertemperatuur =
                        XmlExportNTA8800.MakeStringFromDouble(climateZone.HeatingInput.Emission.DesignSupplyTemperature, 0);

                    heatingGenerator.PlaatsBinnenThermischeZone = generator.InsideThermalEnvelope;
                    // A heat pump source is exported only for water-based biomass stoves and
                    // electric heat pumps. For every other type the Specified flag is false and
                    // the element is left out.
                    if (generator.GeneratorType == HeatingGeneratorTypeEnum.BiomassStoveWaterBased ||
                        generator.GeneratorType == HeatingGeneratorTypeEnum.ElectricHeatPump)
                    {
                        heatingGenerator.BronWarmtepompSpecified = true;
                        heatingGenerator.BronWarmtepomp = TranslateHeatPumpSource(generator.HeatPumpSource);
                    }
                    else
                    {
                        heatingGenerator.BronWarmtepompSpecified = false;
                    }
                    heatingGenerator.OntwerpwatertemperatuurWarmtepomp =
                        XmlExportNTA8800.MakeStringFromDouble(climateZone.HeatingInput.Emission.DesignSupplyTemperature, 0);
                    // The single efficiency value is passed to CreateMonthlyValuesStr with 3
                    // decimals.
                    heatingGenerator.Opwekkingsrendement = XmlExportNTA8800.CreateMonthlyValuesStr(generator.Eta_gen, 3);

                    //  Fill "Opwekker" of installation.
                    heatingSystem.Opwekkers[generatorCounter] = heatingGenerator;
                    ++generatorCounter;
                }

                //  Fill attributes of heating installation
                heatingSystem.Warmtedistributie = new VerwarmingssystemenVerwarmingssysteemWarmtedistributie();
                // The medium depends only on the one-pipe flag: true gives the one-pipe code and
                // false gives the two-pipe code. The "no water-based system" code is never
                // produced here.
                heatingSystem.Warmtedistributie.DistributieMedium =
                    DetermineHeatingDistributionMedium(climateZone.HeatingInput.OnePipeSystem);
                heatingSystem.Warmtedistributie.DistributiesysteemIngeregeld =
                    DetermineHeatingDistributionTuning(climateZone.HeatingInput.HydraulicTuning);

                // Without distribution data the fields are zeroed: length 0, not insulated, and
                // both flags false. Unlike the cooling export, no Specified flags are involved.
                if (climateZone.HeatingInput.Distribution != null)
                {
                    heatingSystem.Warmtedistributie.Leidinglengte = Extensions.Afronden2(climateZone.HeatingInput.Distribution.PipingLengthTotal);
                    heatingSystem.Warmtedistributie.Leidingisolatie =
                        DetermineDistributionInsulation(climateZone.HeatingInput.Distribution.InsulatedPiping,
                        climateZone.HeatingInput.Distribution.InsulationYear);
                    heatingSystem.Warmtedistributie.LeidingenInOnverwarmdeRuimte =
                        climateZone.HeatingInput.Distribution.PipingInUnheatedSpaces;
                    // Only a positive depth counts as embedded here, whereas the cooling export
                    // counts any non-zero depth.
                    heatingSystem.Warmtedistributie.IngebedInConstructie = climateZone.HeatingInput.Distribution.PipingDepthInConstruction > 0;
                }
                else
                {
                    heatingSystem.Warmtedistributie.Leidinglengte = 0;
                    heatingSystem.Warmtedistributie.Leidingisolatie = LeidingisolatieEnumeration.nietgeïsoleerd;
                    heatingSystem.Warmtedistributie.LeidingenInOnverwarmdeRuimte = false;
                    heatingSystem.Warmtedistributie.IngebedInConstructie = false;
                }

                // External heat delivery by any generator takes priority over the individual or
                // collective setting of the zone.
                if (isExternalHeatDelivery)
                {
                    heatingSystem.TypeVerwarming = TypeVerwarmingEnumeration.WarmteleveringDerden;
                }
                else
                {
                    heatingSystem.TypeVerwarming = (climateZone.HeatingInput.IndividualInstallation) ?
                        (TypeVerwarmingEnumeration.Individueel) : (TypeVerwarmingEnumeration.Collectief);
                }

                //  Fill "Verwarmingssysteem" of the calculation.
                BuildingInputData.Verwarmingssystemen[heatingSystemCount] = heatingSystem;

                
                //  Adding the zones of with actife solar collectors
                foreach (var sysEntry in climateZone.HeatingInput.SolarWaterHeaters)
                {
                    // new Guid(string) throws on a null or malformed id. Each solar water heater
                    // is linked to the first heating system that lists it, and later zones listing
                    // the same id leave it unchanged.
                    Guid id = new Guid(sysEntry.Id);
                    if (!mSolarHeatingSystem.ContainsKey(id))
                    {
                        mSolarHeatingSystem.Add(id, (UInt32)(heatingSystemCount + cOffsetHeating));
                    }
                }

                //  Increment counter.
                ++heatingSystemCount;
            }
        }

        /// <summary>
        /// Maps the hydraulic tuning option onto the export's tuning code one to one, except
        /// Radiant_standard_glass_dome, which gives the unknown code. Unmatched values also give
        /// the unknown code.
        /// </summary>
        private static WarmtedistributieIngeregeldEnumeration DetermineHeatingDistributionTuning(HydraulicTuningHeatingEnum hydraulicTuning)
        {
            var tuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend;
            switch (hydraulicTuning)
            {
                case HydraulicTuningHeatingEnum.Tuning_Unknown: tuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend; break;
                case HydraulicTuningHeatingEnum.Static: tuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischpercircuit; break;
                case HydraulicTuningHeatingEnum.Dynamic: tuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuit; break;
                case HydraulicTuningHeatingEnum.Outside_temp_and_load_dependent_control: tuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuitenafhankelijkvanbelasting; break;
                case HydraulicTuningHeatingEnum.Outside_temp_dependent_control: tuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuitafhankelijkvanaanvoerretourverschil; break;
                case HydraulicTuningHeatingEnum.Radiant_standard_glass_dome: tuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend; break;
                case HydraulicTuningHeatingEnum.Tuning_Static_per_panel_without_flow_groups: tuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelzonderbalanceringgroepen; break;
                case HydraulicTuningHeatingEnum.Tuning_Static_per_panel_with_flow_groups: tuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelmetbalanceringgroepen; break;
                case HydraulicTuningHeatingEnum.Tuning_Static_with_dynamic_flow_equivalent_per_panel: tuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelmetdynamischegroepsbalans; break;
                case HydraulicTuningHeatingEnum.Tuning_Dynamic_balanced_per_panel: tuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischgebalanceerdperpaneel; break;
                default: break;
            }

            return tuning;
        }

        /// <summary>
        /// Both branches overwrite the initial value, so the "no water-based distribution" code is
        /// never returned.
        /// </summary>
        private static WarmtedistributieEnumeration DetermineHeatingDistributionMedium(bool onePipeSystem)
        {
            var dist = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;
            if (onePipeSystem)
            {
                dist = WarmtedistributieEnumeration.eenpijpssysteem;
            }
            else
            {
                dist = WarmtedistributieEnumeration.tweepijpssysteem;
            }

            return dist;
        }

        /// <summary>
        /// Derives the cooling distribution medium from the emission type. Chilled ceilings, fan
        /// convectors and water-based support give water-based indirect expansion, air-based
        /// support and split convectors give air-based distribution, and ConstantSlotValve and
        /// unmatched types give direct expansion in the room.
        /// </summary>
        private static KoeldistributieMediumEnumeration DetermineCoolingDistributionMedium(CoolingEmissionTypeEnum emissionType)
        {
            var medium = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
            switch (emissionType)
            {
                case CoolingEmissionTypeEnum.ChilledCeiling:
                case CoolingEmissionTypeEnum.FanConvector:
                case CoolingEmissionTypeEnum.WaterbasedSupport:
                    medium = KoeldistributieMediumEnumeration.indirecteexpansiewatergedragendistributiesysteem;
                    break;
                case CoolingEmissionTypeEnum.AirbasedSupport:
                case CoolingEmissionTypeEnum.SplitConvector:
                    medium = KoeldistributieMediumEnumeration.luchtgedragendistributiesysteem;
                    break;
                case CoolingEmissionTypeEnum.ConstantSlotValve:
                    medium = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
                    break;
                default: break;
            }
            return medium;
        }

        /// <summary>
        /// Looks up the distribution element of a system in the DhGebouwModel, first through the
        /// given relation and then through the general Distribution relation. It reads that
        /// element's heat transport string and translates it. new Guid(systemId) throws on a
        /// malformed id, and an empty Guid or a missing element gives the "no water-based
        /// distribution" code.
        /// </summary>
        private static WarmtedistributieEnumeration DetermineDistributionMedium(DhGebouwModel.DhGebouwModel model, string systemId, string relation)
        {
            var distributionType = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;

            // Find distribution element in building's relations.
            Guid guid = new Guid(systemId);
            if (guid != Guid.Empty)
            {
                Guid distrId = Guid.Empty;
                // The specific relation is queried only when it exists. Otherwise distrId stays
                // empty and the general relation is tried.
                if (SystemAnalysis.HasRelation(model, guid, relation))
                {
                    distrId = Analysis.GetFirstOrEmpty(model.GeefBouwdeelOnderdelen(guid, relation));
                }

                // If no element is found look at the general distribution relation.
                if (distrId == Guid.Empty)
                {
                    distrId = Analysis.GetFirstOrEmpty(model.GeefBouwdeelOnderdelen(guid, RelationIds.Distribution));
                }

                // If a distribution element is found, look for the heat transport property.
                if (distrId != Guid.Empty)
                {
                    // A missing property reads as the empty string, which
                    // TranslateDistributionMedium maps to the "no water-based distribution" code.
                    distributionType = TranslateDistributionMedium(Analysis.ReadPropertyString(model, distrId, PropertyIds.DistributionHeatTransport, ""));
                }
            }
            return distributionType;
        }

        /// <summary>
        /// Matches the transport string exactly, so case and spacing count. "water" gives the
        /// two-pipe code, "lucht" gives no water-based system, "water en lucht" gives one- or
        /// two-pipe unknown, and any other string keeps the "no water-based distribution" code.
        /// </summary>
        private static WarmtedistributieEnumeration TranslateDistributionMedium(string transportStr)
        {
            WarmtedistributieEnumeration distributionTypeIntern = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;

            // make dependency on media string values explicit
            string mediaWater = "water";
            string mediaAir = "lucht";
            // The combined value is built from the two single values, so it only matches a string
            // of the form "water en lucht".
            string mediaWaterAir = mediaWater + " en " + mediaAir;

            if (transportStr == mediaWater)
            {
                distributionTypeIntern = WarmtedistributieEnumeration.tweepijpssysteem;
            }
            else if (transportStr == mediaAir)
            {
                distributionTypeIntern = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;
            }
            else if (transportStr == mediaWaterAir)
            {
                distributionTypeIntern = WarmtedistributieEnumeration.eenpijpsoftweepijpssysteemonbekend;
            }

            return distributionTypeIntern;
        }
    }
}
