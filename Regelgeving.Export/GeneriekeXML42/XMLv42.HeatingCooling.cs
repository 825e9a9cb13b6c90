/*
 * Translates the heating, cooling and hot-water parts of an NTA8800 building model into the
 * generated XML v4.2 input types on a GebouwInvoer. FillCoolingInstallations and
 * FillHeatingInstallations walk the climate zones and build one system per zone, with generators
 * in fixed-size arrays filled by a running index. As a side effect they write calculation-zone ids
 * and solar heater ids into the shared mZoneCoolingSystem, mZoneHeatingSystem and
 * mSolarHeatingSystem dictionaries, keeping the first system id recorded for each key. Generators
 * with a certificate code are registered in the caller's UsedCertificates list. The remaining
 * methods are small enum and value mappings used by those two fill methods or by other parts of
 * the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800Data;
using Regelgeving.CommonData;
using System.Xml.Schema;
using DHIndex;

namespace Regelgeving.Export.GeneriekeXML42
{
    internal static partial class XMLv42
    {
        /// <summary>
        /// Maps the shower heat recovery connection method to the XML enum. Group installations
        /// become Collectief, and any connection method not listed keeps the Item member set as the
        /// default.
        /// </summary>
        private static DoucheWTWEnumeration TranslateShowerHruType(ShowerHeatRecoveryUnitConnectionMethod connectionMethod)
        {
            DoucheWTWEnumeration dbWtwType = DoucheWTWEnumeration.Item;

            switch (connectionMethod)
            {
                case ShowerHeatRecoveryUnitConnectionMethod.BothColdPortAndFresh:
                    dbWtwType = DoucheWTWEnumeration.KoudepoortEnInlaat;
                    break;

                case ShowerHeatRecoveryUnitConnectionMethod.ColdPort:
                    dbWtwType = DoucheWTWEnumeration.Koudepoort;
                    break;
                case ShowerHeatRecoveryUnitConnectionMethod.Fresh:
                    dbWtwType = DoucheWTWEnumeration.Inlaat;
                    break;

                case ShowerHeatRecoveryUnitConnectionMethod.Group:
                    dbWtwType = DoucheWTWEnumeration.Collectief;
                    break;
            }
            return dbWtwType;
        }

        /// <summary>
        /// Picks where the hot water distribution lies by comparing pipe lengths. With no pipes in
        /// unheated rooms the result stays Binnen. Otherwise a circulation system longer than the
        /// unheated pipe length gives Combinatie, and anything else gives Buiten. For example, 5 m
        /// unheated with 12 m circulation gives Combinatie, 5 m unheated with 3 m circulation gives
        /// Buiten, and 0 m unheated gives Binnen whatever the circulation length.
        /// </summary>
        private static LocatieDistributiesysteemEnumeration DetermineHotWaterDistributionLocation(HotWaterDistribution distributionSystem)
        {
            LocatieDistributiesysteemEnumeration dbDistributionLocation = LocatieDistributiesysteemEnumeration.Binnen;

            // Method according NTA8800 2015, page 12.
            if (distributionSystem.LengthOfPipesInUnheatedRooms > 0)
            {
                if (distributionSystem.LengthOfCirculationSystem > distributionSystem.LengthOfPipesInUnheatedRooms)
                {
                    dbDistributionLocation = LocatieDistributiesysteemEnumeration.Combinatie;
                }
                else
                {
                    dbDistributionLocation = LocatieDistributiesysteemEnumeration.Buiten;
                }
            }
            return dbDistributionLocation;
        }

        /// <summary>
        /// Translates the tap water comfort class. CW4, CW5 and CW6 collapse into the single CW456
        /// member, so the distinction between them is lost in the export. CWNone and any value not
        /// listed both give the unknown class.
        /// </summary>
        private static CWKlasseEnumeration TranslateCwClass(CwClass cwClass)
        {
            CWKlasseEnumeration dbCwClass = CWKlasseEnumeration.CWklasseonbekend;

            switch (cwClass)
            {
                case CwClass.CWNone:
                    dbCwClass = CWKlasseEnumeration.CWklasseonbekend;
                    break;

                case CwClass.CW1:
                    dbCwClass = CWKlasseEnumeration.AanrechtgebruikCW1CW1;
                    break;

                case CwClass.CW2:
                    dbCwClass = CWKlasseEnumeration.CW2;
                    break;

                case CwClass.CW3:
                    dbCwClass = CWKlasseEnumeration.CW3;
                    break;

                case CwClass.CW4:
                case CwClass.CW5:
                case CwClass.CW6:
                    dbCwClass = CWKlasseEnumeration.CW456;
                    break;
            }

            return dbCwClass;
        }

        /// <summary>
        /// Classifies the hot water device in two stages. Indirectly heated storage is decided
        /// first by the vessel type, and everything else is decided by the installation type. The
        /// order of the tests matters. A Biomass, WKK or conventional combi vessel is matched
        /// before the heat pump test, so those keep their own type even when the installation is
        /// HeatPumpWarmWater. A vessel type with no matching branch leaves the result at Onbekend.
        /// </summary>
        private static TapwatertoesteltypeEnumeration TranslateHotWaterDevice(HotWaterGeneration generator)
        {
            TapwatertoesteltypeEnumeration dbGeneratorKind= TapwatertoesteltypeEnumeration.Onbekend;

            if (generator.TypeOfStorageSystem == TypeOfStorageVessel.Indirectlyheated)
            {
                if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.Biomass)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Biomassa;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.WKK)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WKK;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.ConventionalCombiBoiler)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Conventioneel;
                }
                else if ((generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.WP) ||
                    (generator.TypeOfInstallation == TypeOfInstallation.HeatPumpWarmWater))
                {
                    if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpGround)
                    {
                        dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompBodem;
                    }
                    else if ((generator.IndividualDeviceType == IndividualDeviceType.HeatPumpAir)
                        || (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpExhaustAir))
                    {
                        dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;
                    }
                    else if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpWater)
                    {
                        dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompGrondwater;
                    }
                    else
                    {
                        dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                    }
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.ExternalHeatSupplier)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.BoilerAndCoolBuffer)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.HR100;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.BoilerCondensing)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.HR107;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.None)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.VR;
                }
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.HeatPumpDeliveryHotWater)
            {
                dbGeneratorKind = TapwatertoesteltypeEnumeration.Boosterwarmtepomp;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.HeatingBoiler)
            {
                dbGeneratorKind = TapwatertoesteltypeEnumeration.Gasboiler;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.ExternalSupply)
            {
                dbGeneratorKind = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
            }
            else if (generator.TypeOfInstallation == TypeOfInstallation.Individual)
            {
                // For individual installations the device type decides. A device type that matches
                // none of the branches below leaves the result at Onbekend.
                if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpOther)
                {
                    // Overige warmtepomp luchtverwarmer
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.Boiler)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Elektroboiler;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.ElectricInstantWaterHeater)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.ElektrischDoorstroomtoestel;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpGround)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompBodem;
                }
                else if ((generator.IndividualDeviceType == IndividualDeviceType.HeatPumpAir) ||
                    (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpExhaustAir))
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.HeatPumpWater)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompGrondwater;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.CombiBoilerHRE)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.CombiGK;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.CombiBoilerHREAndCW)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.CombiGKHRCW;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.CombiBoilerWKK)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WKK;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.GeyserCentral)
                {
                    // Central and zone geysers both map to Badgeiser. Only point-of-use geysers
                    // become Keukengeiser.
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Badgeiser;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.GeyserZone)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Badgeiser;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.GeyserPoint)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Keukengeiser;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.CombiBoiler)
                {
                    // A plain combi boiler is written as Onbekend, while the HRE variants below
                    // map to CombiGK and CombiGKHRCW.
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Onbekend;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.HRBoiler)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Gasboiler;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.None)
                {
                    // An individual installation with no device type is exported as
                    // WarmtepompOverig, not as Onbekend.
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                }
                else if (generator.IndividualDeviceType == IndividualDeviceType.Biomass)
                {
                    dbGeneratorKind = TapwatertoesteltypeEnumeration.Biomassa;
                }

            }
            else
            {
                dbGeneratorKind = TapwatertoesteltypeEnumeration.Heetwater;
            }

            return dbGeneratorKind;
        }

        /// <summary>
        /// Builds one cooling system for each climate zone that has a cooling system present. Zones
        /// without cooling are skipped, so array positions and ids count only the cooling zones.
        /// The output array is sized from the same filter that drives the loop, so every slot is
        /// filled in order.
        /// </summary>
        private static void FillCoolingInstallations(GebouwInvoer BuildingInputData  , NTA8800Building NTA, 
            ref List<BCRGCertificate>UsedCertificates)
        {
            uint id = 0;
            // The count must use the same predicate as the foreach below. Otherwise
            // BuildingInputData.Koelsystemen[id] would run past the end of the array or leave null
            // slots.
            int coolingCount = NTA.ClimateZones.Count(c => c.CoolingInput.CoolingSystemPresent);

            BuildingInputData.Koelsystemen = new KoelsystemenKoelsysteem[coolingCount];
            // klimaatzone make coolings systems
            foreach (ClimateZone zone in NTA.ClimateZones.Where(c => c.CoolingInput.CoolingSystemPresent))
            {
                // koeling systeem
                KoelsystemenKoelsysteem koeling = new KoelsystemenKoelsysteem();

                // The exported id is the zero-based position plus cOffsetCooling. With an offset
                // of 100, for example, the third cooling zone would get id "102".
                koeling.id = (id + cOffsetCooling).ToString();

                // make lookup for zones              
                foreach (CalculationZone calcZone in zone.CalculationZones)
                {
                    // A calculation zone keeps the first cooling system it was assigned. Later
                    // zones listing the same ZoneId do not overwrite it, and entries already
                    // present in the shared dictionary are also left as they are.
                    if (!mZoneCoolingSystem.ContainsKey(calcZone.ZoneId))
                    {
                        mZoneCoolingSystem[calcZone.ZoneId] = (uint)(id + cOffsetCooling);
                    }
                }

                koeling.Omschrijving = zone.CoolingInput.Description;

                // distribution
                if (zone.CoolingInput.Distribution != null)
                {
                    // When distribution data exists, every optional value is marked as specified.
                    // The medium and the design temperature come from the emission, so this branch
                    // expects zone.CoolingInput.Emission to be set as well.
                    koeling.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();
                    koeling.Koudedistributie.Distributieleidingen = new KoelsystemenKoelsysteemKoudedistributieDistributieleidingen
                    {
                        DistributieMedium = DetermineCoolingDistributionMedium(zone.CoolingInput.Emission.EmissionType),
                        DistributiesysteemIngeregeldSpecified = true,
                        DistributiesysteemIngeregeld = TranslateCoolingHydraulicTuning(zone.CoolingInput.HydraulicTuning),

                        LeidingisolatieSpecified = true,
                        Leidingisolatie = DetermineDistributionInsulation( zone.CoolingInput.Distribution.InsulatedPiping, 
                                                                           zone.CoolingInput.Distribution.InsulationYear),

                        IngebedInConstructieSpecified = true,
                        IngebedInConstructie = Math.Abs(zone.CoolingInput.Distribution.PipingDepthInConstruction) > 0.0,

                        LeidingenInOnverwarmdeRuimteSpecified = true,
                        LeidingenInOnverwarmdeRuimte =  zone.CoolingInput.Distribution.PipingInUncooledSpaces,

                        Leidinglengte = zone.CoolingInput.Distribution.PipingLengthTotal
                    };

                    koeling.Koudedistributie.Ontwerptemperatuur = TranslateCoolingDesignTemperature(zone.CoolingInput.Emission);
                }
                else
                {
                    // Without distribution data the system is written as direct expansion in the
                    // room. All optional flags are false, and the design temperature is set to the
                    // unknown-temperature member.
                    koeling.Koudedistributie = new KoelsystemenKoelsysteemKoudedistributie();
                    koeling.Koudedistributie.Distributieleidingen = new KoelsystemenKoelsysteemKoudedistributieDistributieleidingen
                    {
                        DistributieMedium = KoeldistributieMediumEnumeration.directeexpansieinderuimte,
                        DistributiesysteemIngeregeldSpecified = false,
                        LeidingisolatieSpecified = false,
                        IngebedInConstructieSpecified = false,
                        LeidingenInOnverwarmdeRuimteSpecified = false
                    };
                    koeling.Koudedistributie.Ontwerptemperatuur = OntwerptemperatuurEnumeration.aanvoerenretourtemperatuuronbekendhelesysteemzelfdetypeafgiftesysteem;
                }



                // The generators are written into an array sized to the generator count, with
                // generatorId as the running slot index.
                uint generatorId = 0;
                uint generatorCount = (uint)zone.CoolingInput.Generators.Count;

                koeling.Koudeopwekkers = new KoelsystemenKoelsysteemKoudeopwekker[generatorCount];

                foreach (CoolingGenerator generator in zone.CoolingInput.Generators)
                {
                    KoelsystemenKoelsysteemKoudeopwekker gen = new KoelsystemenKoelsysteemKoudeopwekker();

                    gen.Omschrijving = generator.Description;
                    // ElektrVermogen is always set to the Item member for cooling generators.
                    gen.ElektrVermogen = ElektrischVermogenEnumeration.Item;
                    gen.Energiedrager = TranslateEnergycarrier(generator.EnergyCarrier);

                    // TypeKoeltoestel must be assigned before the certificate block, because that
                    // block writes kwaliteitsverklaring onto this same object.
                    gen.TypeKoeltoestel = TranslateCoolingGeneratorDevice(generator.GeneratorType);
                    gen.SubtypeKoeltoestel = TranslateCoolingGeneratorSubType(generator);

                    // Only generators with a non-blank certificate code are linked to a
                    // certificate. Blank or whitespace-only codes leave kwaliteitsverklaring
                    // unset.
                    if (!string.IsNullOrWhiteSpace(generator.CertificateCode))
                    {
                        bool found;
                        BCRGCertificate bc = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, generator.CertificateCode, out found);
                       
                        // Title and values are written only when the lookup reports found. The
                        // certificate id is linked to the generator either way.
                        if (found)
                        {
                            bc.Title = "koeling opwekker";

                            // add values 
                            if (!generator.Eta_gen_FromTable && generator.Eta_gen > 0)
                            {
                                bc.Values.Add("nCgen", generator.Eta_gen);
                            }

                            if ( generator.F_gen > 0)
                                bc.Values.Add("Fgen", generator.F_gen);

                            if (generator.NominalLoad > 0)
                                bc.Values.Add("vermogen", generator.NominalLoad);
                        }

                        gen.TypeKoeltoestel.kwaliteitsverklaring = bc.Id.ToString();
                    }

                    gen.VermogenOpwekker = generator.NominalLoad;

                    koeling.Koudeopwekkers[generatorId] = gen;
                    ++generatorId;
                }
               
                // id is a uint, so it doubles as the array index and as the base for the exported
                // id.
                BuildingInputData.Koelsystemen[id] = koeling;
                ++id;
            }
        }

        /// <summary>
        /// Recognises only four supply/return pairs by exact equality: 6/12, 12/16, 12/18 and
        /// 17/21. Any other combination, such as 7/12 or 12/17, falls back to the member for an
        /// unknown temperature.
        /// </summary>
        private static OntwerptemperatuurEnumeration TranslateCoolingDesignTemperature(CoolingEmission emission)
        {
            OntwerptemperatuurEnumeration dbTemp;
           
            if (emission.DesignSupplyTemperature == 6 && emission.DesignReturnTemperature == 12)
            {
                dbTemp = OntwerptemperatuurEnumeration.aanvoer6retour12;
            }
            else if (emission.DesignSupplyTemperature == 12 && emission.DesignReturnTemperature == 16)
            {
                dbTemp = OntwerptemperatuurEnumeration.aanvoer12retour16;
            }
            else if (emission.DesignSupplyTemperature == 12 && emission.DesignReturnTemperature == 18)
            {
                dbTemp = OntwerptemperatuurEnumeration.aanvoer12retour18;
            }
            else if (emission.DesignSupplyTemperature == 17 && emission.DesignReturnTemperature == 21)
            {
                dbTemp = OntwerptemperatuurEnumeration.aanvoer17retour21;
            }
            else
            {
                dbTemp = OntwerptemperatuurEnumeration.aanvoerenretourtemperatuuronbekendhelesysteemzelfdetypeafgiftesysteem;
            }

            return dbTemp;
        }

        /// <summary>
        /// Maps piping insulation to the XML enum. Uninsulated piping gives nietgeïsoleerd whatever
        /// the year. Insulated piping from pre1975 or pre1995 gives the before-1995 member,
        /// post1995 gives the 1995-or-later member, and any other period gives the unknown-year
        /// member.
        /// </summary>
        private static LeidingisolatieEnumeration DetermineDistributionInsulation(bool insulatedPiping,  InstallationPeriodEnum insulationYear)
        {
            LeidingisolatieEnumeration dbIsolation = LeidingisolatieEnumeration.geïsoleerdonbekendjaar;

            if (insulatedPiping)
            {
                if ((insulationYear == InstallationPeriodEnum.pre1975) || (insulationYear == InstallationPeriodEnum.pre1995))
                {
                    dbIsolation = LeidingisolatieEnumeration.geïsoleerdvoor1995;
                }
                else if (insulationYear == InstallationPeriodEnum.post1995)
                {
                    dbIsolation = LeidingisolatieEnumeration.geïsoleerd1995oflater;
                }
                else
                {
                    dbIsolation = LeidingisolatieEnumeration.geïsoleerdonbekendjaar;
                }
            }
            else
            {
                dbIsolation = LeidingisolatieEnumeration.nietgeïsoleerd;
            }

            return dbIsolation;
        }

        /// <summary>
        /// Returns the Item member for every generator.
        /// </summary>
        private static ElektrischVermogenEnumeration TranslateElectricalPower(CoolingGenerator generator)
        {
            // nooit ingevuld bij BRL voor excel
            return ElektrischVermogenEnumeration.Item;
        }

        /// <summary>
        /// Only passive, absorption, external supply and cogeneration generators get a subtype.
        /// Active and None generators, and any unmatched case below, keep the Item member.
        /// </summary>
        private static SubtypeKoeltoestelEnumeration TranslateCoolingGeneratorSubType(CoolingGenerator generator)
        {
            SubtypeKoeltoestelEnumeration st = SubtypeKoeltoestelEnumeration.Item; // leeg geen waarde

            if (generator.GeneratorType ==  CoolingGeneratorTypeEnum.Passive)
            {
                // A passive generator takes its subtype from the free cooling type. A dry cooler
                // maps to Dauwpunt, and a free cooling type not listed leaves Item.
                if (generator.SystemTypeFreeCooling == FreeCoolingType.Ground)   // bodem
                {
                    st = SubtypeKoeltoestelEnumeration.Bodemkoeling;
                }
                else  if (generator.SystemTypeFreeCooling ==  FreeCoolingType.GroundHeatExchanger    )  // warmte opname in grond
                {
                    st = SubtypeKoeltoestelEnumeration.Bodemwarmtewisselaar;
                }
                else if (generator.SystemTypeFreeCooling == FreeCoolingType.DryCooler) // drycooler
                {
                    st = SubtypeKoeltoestelEnumeration.Dauwpunt;
                }
                else if (generator.SystemTypeFreeCooling == FreeCoolingType.Surface) // oppervlaktewater
                {
                    st = SubtypeKoeltoestelEnumeration.Oppervlaktewater;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.Absorption)
            {
                // electricity or gas??
                if (generator.EnergyCarrier == EnergyCarrierEnum.Electricity)
                {
                    st = SubtypeKoeltoestelEnumeration.Elektriciteit;
                }
                else if (generator.EnergyCarrier == EnergyCarrierEnum.Gas)
                {
                    st = SubtypeKoeltoestelEnumeration.Gas;
                }
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.ExternalSupply)
            {
                st = SubtypeKoeltoestelEnumeration.ExterneLevering;
            }
            else if (generator.GeneratorType == CoolingGeneratorTypeEnum.Cogeneration)
            {
                st = SubtypeKoeltoestelEnumeration.WKK;
            }

            return st;
        }

        /// <summary>
        /// Wraps the translated type in the element object so a caller can attach a
        /// kwaliteitsverklaring to it afterwards.
        /// </summary>
        private static KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TranslateCoolingGeneratorDevice(CoolingGeneratorTypeEnum generatorType)
        {
            return new KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel() { Value = TranslateCoolingGeneratorType(generatorType) };
        }

        /// <summary>
        /// Absorption and cogeneration both map to Absorptie here. For cogeneration, the separate
        /// subtype (WKK) is what tells the two apart. None gives Onbekend, and any value not listed
        /// gives Overig.
        /// </summary>
        private static TypeKoeltoestelEnumeration TranslateCoolingGeneratorType(CoolingGeneratorTypeEnum generatorType)
        {
            TypeKoeltoestelEnumeration dbType= TypeKoeltoestelEnumeration.Overig;

            switch (generatorType)
            {
                case CoolingGeneratorTypeEnum.Absorption:
                case CoolingGeneratorTypeEnum.Cogeneration:
                    dbType = TypeKoeltoestelEnumeration.Absorptie;
                    break; 

                case CoolingGeneratorTypeEnum.Active:
                    dbType = TypeKoeltoestelEnumeration.Compressie;
                    break; 

                case CoolingGeneratorTypeEnum.ExternalSupply:
                    dbType = TypeKoeltoestelEnumeration.ExterneKoudelevering;
                    break; 

                case CoolingGeneratorTypeEnum.Passive:
                    dbType = TypeKoeltoestelEnumeration.PassiefVrij;
                    break;

                case CoolingGeneratorTypeEnum.None:
                    dbType = TypeKoeltoestelEnumeration.Onbekend;
                    break;
            }

            return dbType;
        }

        /// <summary>
        /// Builds one heating system for every climate zone, unlike cooling, which skips zones
        /// without a system. The array slot and the exported id both follow the zone's position in
        /// NTA.ClimateZones.
        /// </summary>
        private static void FillHeatingInstallations(GebouwInvoer BuildingInputData, NTA8800Building NTA, 
            ref List<BCRGCertificate> UsedCertificates)
        {
            uint id = 0;

            // assign ID's to climate zone
            BuildingInputData.Verwarmingssystemen = new VerwarmingssystemenVerwarmingssysteem[NTA.ClimateZones.Count];

            foreach (ClimateZone zone in NTA.ClimateZones)
            {
                // The generator count sizes the Opwekkers array, and each generator is placed at
                // its loop index.
                int nGenerators = zone.HeatingInput.Generators.Count();

                VerwarmingssystemenVerwarmingssysteem heat = new VerwarmingssystemenVerwarmingssysteem();
                // The exported id is the zone position plus cOffsetHeating, the same value stored
                // in the zone and solar heater lookups below.
                heat.id = (id + cOffsetHeating).ToString();

                // make lookup for zones
                foreach (CalculationZone calcZone in zone.CalculationZones)
                {
                    // Each calculation zone keeps the first heating system id recorded for it in
                    // the shared dictionary.
                    if (!mZoneHeatingSystem.ContainsKey(calcZone.ZoneId))
                    {
                        mZoneHeatingSystem[calcZone.ZoneId] = (uint)(id + cOffsetHeating);
                    }
                }                
                           
                // The connected floor area is passed through Afronden2 before export.
                heat.AangeslotenOppervlak = zone.A_g.Afronden2();
                heat.Omschrijving = zone.HeatingInput.Description;

                // make heating generators
                heat.Opwekkers = new VerwarmingssystemenVerwarmingssysteemOpwekker[nGenerators];
                // Set when any generator of the zone maps to ExterneWarmte. That one generator is
                // enough to change the system's TypeVerwarming below.
                bool boilerPresent = false;

                uint generatorId = 0;
                foreach (HeatingGenerator gen in zone.HeatingInput.Generators)
                {
                    VerwarmingssystemenVerwarmingssysteemOpwekker vgen = new VerwarmingssystemenVerwarmingssysteemOpwekker();
                    // vgen.id is zero-based within the zone, while VolgordeSchakeling below is
                    // one-based. The first generator gets id "0" and order "1".
                    vgen.id = generatorId.ToString();
                    vgen.Omschrijving = gen.Description;
                    vgen.Energiedrager = TranslateEnergycarrier(gen.EnergyCarrier);
                    // IsPreferent is always false for every generator.
                    vgen.IsPreferent = false;   // no support for this?

                    VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel ht = new VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel();
                    ht.Value = TranslatePrimairyHeater(gen.GeneratorType, gen.BoilerType, gen.HeaterType, gen.EnergyCarrier);

                    if (ht.Value == HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte)
                        boilerPresent = true;

                    // Certificate handling mirrors the cooling path: values are added only when
                    // the lookup reports found, and the certificate id is linked to the heater
                    // type in either case.
                    if (!string.IsNullOrWhiteSpace(gen.CertificateCode))
                    {
                        bool found;
                        BCRGCertificate bc = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, gen.CertificateCode, out found);

                        if (found)
                        {
                            bc.Title = "verwarming opwekker";

                            // add values 
                            if (!gen.Eta_gen_FromTable && gen.Eta_gen > 0)
                            {
                                bc.Values.Add("nHgen", gen.Eta_gen);
                            }

                            // add values for A.B,C
                            if (gen.DeviceConstantA > 0 && gen.DeviceConstantB > 0 && gen.DeviceConstantC > 0)
                            {
                                bc.Values.Add("A-factor", gen.DeviceConstantA);
                                bc.Values.Add("B-factor", gen.DeviceConstantB);
                                bc.Values.Add("C-factor", gen.DeviceConstantC);
                            }

                            if ( gen.NominalLoad > 0)
                                bc.Values.Add("Bnom", gen.NominalLoad);

                            if ( gen.AnnualAuxilaryEnergy > 0.0)
                                bc.Values.Add("WHaux", gen.AnnualAuxilaryEnergy);

                        }

                        ht.kwaliteitsverklaring = bc.Id.ToString();
                    }

                    vgen.HoofdtypeVerwarmingstoestel = ht;

                    vgen.VermogenOpwekker = gen.NominalLoad.Afronden1();
                    vgen.VolgordeSchakeling = (generatorId + 1).ToString();
                    // The design water temperature is taken from the zone's emission, not from the
                    // generator, so every generator of the zone gets the same value.
                    vgen.Ontwerpwatertemperatuur = XmlExportNTA8800.MakeStringFromDouble(zone.HeatingInput.Emission.DesignSupplyTemperature, 0);

                    vgen.PlaatsBinnenThermischeZone = gen.InsideThermalEnvelope;
                    // A heat pump source is written only for the WithHeatPumpBiomass and
                    // WithHeatPumpGas generator types. For all other types the Specified flag is
                    // cleared so the element is left out.
                    if ((gen.GeneratorType == HeatingGeneratorTypeEnum.WithHeatPumpBiomass) ||
                        (gen.GeneratorType == HeatingGeneratorTypeEnum.WithHeatPumpGas))
                    {
                        vgen.BronWarmtepompSpecified = true;
                        vgen.BronWarmtepomp = TranslateHeatPumpSource(gen.HeatPumpSource, gen.HeatPumpSourceTemperature);
                    }
                    else
                    {
                        vgen.BronWarmtepompSpecified = false;
                    }                    
                    vgen.OntwerpwatertemperatuurWarmtepomp = XmlExportNTA8800.MakeStringFromDouble(zone.HeatingInput.Emission.DesignSupplyTemperature, 0);
                    // The generator efficiency is passed to CreateMonthlyValuesStr with 3 as the
                    // second argument.
                    vgen.Opwekkingsrendement = XmlExportNTA8800.CreateMonthlyValuesStr(gen.Eta_gen, 3);

                    // Any pilot flame count above zero counts as a pilot flame being present.
                    vgen.Waakvlam = gen.NumberOfPilotFlames > 0;

                    heat.Opwekkers[generatorId] = vgen;
                    ++generatorId;
                }

                heat.Warmtedistributie = new VerwarmingssystemenVerwarmingssysteemWarmtedistributie();
                // Water distribution is always written as either one-pipe or two-pipe, based only
                // on the OnePipeSystem flag.
                heat.Warmtedistributie.DistributieMedium = DetermineHeatingDistributionMedium(zone.HeatingInput.OnePipeSystem);
                heat.Warmtedistributie.DistributiesysteemIngeregeld = DetermineHeatingDistributionTuning(zone.HeatingInput.HydraulicTuning);
                

                if (zone.HeatingInput.Distribution != null)
                {
                    heat.Warmtedistributie.Leidinglengte = zone.HeatingInput.Distribution.PipingLengthTotal.Afronden2();
                    heat.Warmtedistributie.Leidingisolatie = DetermineDistributionInsulation( zone.HeatingInput.Distribution.InsulatedPiping, zone.HeatingInput.Distribution.InsulationYear);
                    heat.Warmtedistributie.LeidingenInOnverwarmdeRuimte = zone.HeatingInput.Distribution.PipingInUnheatedSpaces;                    
                    // Here only a positive embedding depth counts as embedded, and the heat meter
                    // flag is true when at least one heat flow meter is listed.
                    heat.Warmtedistributie.IngebedInConstructie = zone.HeatingInput.Distribution.PipingDepthInConstruction > 0.0;
                    heat.Warmtedistributie.WarmtemeterAanwezig = zone.HeatingInput.Distribution.HeatFlowMeters > 0;
                    heat.Warmtedistributie.WarmtemeterAanwezigSpecified = true;
                }
                else
                {
                    // Without distribution data the piping is written as zero length and
                    // uninsulated, and the heat meter element is marked as not specified.
                    heat.Warmtedistributie.Leidinglengte = 0.0;
                    heat.Warmtedistributie.Leidingisolatie = LeidingisolatieEnumeration.nietgeïsoleerd;
                    heat.Warmtedistributie.LeidingenInOnverwarmdeRuimte = false;
                    heat.Warmtedistributie.IngebedInConstructie = false;                    
                    heat.Warmtedistributie.WarmtemeterAanwezig = false;
                    heat.Warmtedistributie.WarmtemeterAanwezigSpecified = false;                    
                }


                // ExterneWarmte from any generator makes the whole system WarmteleveringDerden.
                // Otherwise the IndividualInstallation flag chooses between Individueel and
                // Gemeenschappelijk.
                if (boilerPresent)
                {
                    // geen mee doen alleen ketel.
                    heat.TypeVerwarming = TypeVerwarmingEnumeration.WarmteleveringDerden;
                }
                else
                    heat.TypeVerwarming = zone.HeatingInput.IndividualInstallation ? TypeVerwarmingEnumeration.Individueel : TypeVerwarmingEnumeration.Gemeenschappelijk;                

                BuildingInputData.Verwarmingssystemen[id] = heat;
 
                // Solar water heaters are mapped to this zone's heating system id. This has to
                // happen before id is incremented, and a heater id already in the dictionary keeps
                // its first system.
                foreach (SolarWaterHeater solarheater in zone.HeatingInput.SolarWaterHeaters)
                {
                    // The solar heater's Id is converted with the Guid constructor, which needs a
                    // value it can parse as a GUID.
                    Guid tid = new Guid(solarheater.Id);

                    if ( !mSolarHeatingSystem.ContainsKey(tid) )
                        mSolarHeatingSystem.Add(tid, (uint)(id + cOffsetHeating));
                }

                ++id;
            }
        }

        /// <summary>
        /// Maps hydraulic tuning to the XML enum. HedNotTuned, HydraulicBalancingNotModulated and
        /// any value not listed all give inregelingonbekend. Every other listed value has its own
        /// static or dynamic member.
        /// </summary>
        private static WarmtedistributieIngeregeldEnumeration DetermineHeatingDistributionTuning(HydraulicTuningHeatingEnum hydraulicTuning)
        {
            WarmtedistributieIngeregeldEnumeration dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend;
            switch (hydraulicTuning)
            {
                case HydraulicTuningHeatingEnum.HedNotTuned:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend;
                    break;

                case HydraulicTuningHeatingEnum.HedPerCircuit:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischpercircuit;
                    break;

                case HydraulicTuningHeatingEnum.HedPerCircuitDynamically:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuit;
                    break;

                case HydraulicTuningHeatingEnum.HedPerCircuitDynamicallyModulated:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuitenafhankelijkvanbelasting;
                    break;

                case HydraulicTuningHeatingEnum.HedPerCircuitDynamicallyModulatedDT:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischpercircuitafhankelijkvanaanvoerretourverschil;
                    break;

                    // 8800
                case HydraulicTuningHeatingEnum.HydraulicBalancingNotModulated:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingonbekend;
                    break;
                case HydraulicTuningHeatingEnum.Static_NoGroupBalancing:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelzonderbalanceringgroepen;
                    break;
                case HydraulicTuningHeatingEnum.Static_GroupBalancing:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelmetbalanceringgroepen;
                    break;
                case HydraulicTuningHeatingEnum.Static_DynamicGroupBalancing:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingstatischperpaneelmetdynamischegroepsbalans;
                    break;
                case HydraulicTuningHeatingEnum.Dynamic_GroupBalancing:
                    dbTuning = WarmtedistributieIngeregeldEnumeration.inregelingdynamischgebalanceerdperpaneel;
                    break;

            }

            return dbTuning;
        }


        /// <summary>
        /// The initial "no water-based distribution" value is replaced in both branches, so this
        /// method only ever returns eenpijpssysteem or tweepijpssysteem.
        /// </summary>
        private static WarmtedistributieEnumeration DetermineHeatingDistributionMedium(bool onePipeSystem)
        {
            WarmtedistributieEnumeration dbDist = WarmtedistributieEnumeration.geenwatergedragendistributiesysteemaanwezig;

            if (onePipeSystem)
            {
                dbDist = WarmtedistributieEnumeration.eenpijpssysteem;
            }
            else
            {
                dbDist = WarmtedistributieEnumeration.tweepijpssysteem;
            }

            return dbDist;
        }
    }
}
