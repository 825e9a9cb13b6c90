/*
 * Builds the solar energy part of the NTA 8800 XML building input from the calculated building and
 * the building model. FillSolarEnergyInstallations collects the PV modules and the solar water
 * heaters of every climate zone into one array, PV entries first and then heater entries, with one
 * running counter giving both the array index and the id. Each entry carries two parallel arrays,
 * ItemsElementName and Items, where the element name at an index labels the object at the same
 * index. Certificate codes go through the shared UsedCertificates list, so installations that
 * share a code share one certificate. The private Translate helpers map calculation enums onto the
 * XML enumerations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.Common;
using DhGebouwModel;
using GalreLin;
using DorviNo;

namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        /// <summary>
        /// Fills BuildingInputData.ZonneEnergiesystemen, replacing any array already there.
        /// UsedCertificates is only changed through FindOrAddCertificate; the list reference itself
        /// is not reassigned. Model is read for the heater parts that NTA does not carry, such as
        /// insulation, pump and frost protection values.
        /// </summary>
        internal static void FillSolarEnergyInstallations(XmlNTA8800.GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            // Aantal zonnepanelen
            var countSolarPanels = NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules).Count();
            // Aantal zonneboilers
            var countSolarBoilers = NTA.ClimateZones.SelectMany(c => c.HotWaterInput).SelectMany(h => h.SolarWaterHeaters).Count();

            // The array length is the sum of both counts, and the loops below run the same
            // queries, so every slot gets filled. For example, 2 PV modules and 1 solar water
            // heater give length 3: PV at indices 0 and 1 with ids "50" and "51", the heater at
            // index 2 with id "52".
            BuildingInputData.ZonneEnergiesystemen = new ZonneEnergiesystemenZonneEnergiesysteem[countSolarPanels + countSolarBoilers];
            // The counter is not reset between the two loops, so heater indices and ids continue
            // after the last PV module.
            int counter = 0;

            // Zonnepaneel toevoegen. ID's van het zonnepaneel start vanaf 50 omdat deze ID's moeten overeenkomen met ID's in het Rekenmodel
            if (countSolarPanels > 0)
            {
                // This is the same query as countSolarPanels, so the number of iterations matches
                // the slots reserved for PV modules.
                foreach (var p in NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules))
                {
                    // An empty cId means no certificate applies, and TranslatePanelType then falls
                    // back to the module type.
                    var cId = string.Empty;
                    if (!string.IsNullOrWhiteSpace(p.CertificateCode))
                    {
                        var certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, p.CertificateCode, out var newAdded);
                        // Title and value are set only when the certificate is reported as new. If
                        // a second module uses the same code, its own WattPeakPerM2 is not
                        // written, and the certificate keeps the value of the first module.
                        if (newAdded)
                        {
                            certificate.Title = "Opbrengst PV-paneel";
                            certificate.Values.Add("WP/m2", p.WattPeakPerM2);
                        }
                        // The certificate id is passed to TranslatePanelType, where a non-blank id
                        // makes the panel type Kwaliteitsverklaring.
                        cId = certificate.Id.ToString();
                    }

                    var solarPanel = new ZonneEnergiesystemenZonneEnergiesysteem();
                    solarPanel.id = (counter + 50).ToString();
                    solarPanel.Omschrijving = p.Description;
                    solarPanel.Oppervlakte = p.Surface;
                    solarPanel.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(p.Inclination, 0);
                    // The inclination is passed along because a horizontal orientation is accepted
                    // only when the inclination is near 0 or 360 degrees.
                    solarPanel.Orientatie = TranslateOrientation(p.Orientation, p.Inclination);
                    // A PV module always gets exactly four choice items. Each name index must line
                    // up with the Items index it labels.
                    solarPanel.ItemsElementName = new ItemsChoiceType1[4];
                    solarPanel.Items = new object[4];
                    solarPanel.ItemsElementName[0] = ItemsChoiceType1.Spv;
                    solarPanel.Items[0] = XmlExportNTA8800.MakeStringFromDouble(p.WattPeakPerM2, 0);
                    solarPanel.ItemsElementName[1] = ItemsChoiceType1.Bouwintegratietype;
                    solarPanel.Items[1] = TranslateBuildingIntegration(p.TypeOfIntegrationAndVentilationOfSolarPanels);
                    solarPanel.ItemsElementName[2] = ItemsChoiceType1.RFpv;
                    // The performance factor comes from Table16_2 for the same integration type
                    // that is translated into Bouwintegratietype on the line before.
                    solarPanel.Items[2] = Table16_2.f_perf(p.TypeOfIntegrationAndVentilationOfSolarPanels);
                    solarPanel.ItemsElementName[3] = ItemsChoiceType1.Paneeltype;
                    solarPanel.Items[3] = TranslatePanelType(p.TypeOfPvModule, cId);
                    BuildingInputData.ZonneEnergiesystemen[counter] = solarPanel;
                    counter++;
                }
            }

            // Zonneboiler toevoegen
            if (countSolarBoilers > 0)
            {
                // This is the same query as countSolarBoilers, so the iterations exactly fill the
                // slots left after the PV modules.
                foreach (var b in NTA.ClimateZones.SelectMany(c => c.HotWaterInput).SelectMany(h => h.SolarWaterHeaters))
                {
                    var cId = string.Empty;
                    if (!string.IsNullOrWhiteSpace(b.CertificateCode))
                    {
                        var certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, b.CertificateCode, out var newAdded);
                        if (newAdded)
                        {
                            certificate.Title = "Opbrengst zonne-energiesysteem";
                            // Qren is the total of the yearly sums of Q_W_ren and Q_H_ren, the
                            // same value written to QL further down.
                            certificate.Values.Add("Qren", b.Q_W_ren.Sum() + b.Q_H_ren.Sum());
                        }
                        cId = certificate.Id.ToString();
                    }

                    var hasIntegratedCollectorExchanger = false;
                    // b.Id must hold a GUID string. The Guid constructor throws for null or badly
                    // formatted text, which aborts the whole export.
                    var b2d = new Guid(b.Id);
                    // Zoals we ze nu allemaal hebben gemaakt is het een object met een collector uitwisselaar, maar dat is natuurlijk niet altijd zo!
                    var collectorExchangeItemRelationId = SystemAnalysis.GetRelationId(Model, b2d, StructureItem.PartSolarCollector);
                    // A Guid.Empty result means the heater has no solar collector part. The panel
                    // part is then used instead, and that id feeds Zonnekeur and the PVT values
                    // below.
                    if (collectorExchangeItemRelationId == Guid.Empty)
                    {
                        hasIntegratedCollectorExchanger = true;
                        collectorExchangeItemRelationId = SystemAnalysis.GetRelationId(Model, b2d, StructureItem.PartPanel);
                    }
                    var attachmentsItemRelationId = SystemAnalysis.GetRelationId(Model, b2d, StructureItem.PartAttachments);
                    var collectorCircuitItemRelationId = SystemAnalysis.GetRelationId(Model, b2d, StructureItem.PartCollectorCircuit);
                    var storageItemRelationId = SystemAnalysis.GetRelationId(Model, b2d, StructureItem.PartStorageVessel);

                    var solarBoiler = new ZonneEnergiesystemenZonneEnergiesysteem();
                    solarBoiler.id = (counter + 50).ToString();
                    solarBoiler.Omschrijving = b.Description;
                    solarBoiler.Oppervlakte = b.SurfaceOfTheCollector;
                    solarBoiler.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(b.Inclination, 0);
                    solarBoiler.Orientatie = TranslateOrientation(b.Orientation, b.Inclination);
                    // PVTsysteem is true for every PvtSystem except None. PVTafgedekt is
                    // additionally false for Open, so Open gives PVT true and covered false.
                    solarBoiler.PVTsysteem = b.PvtSystem != PvtSystem.None;
                    solarBoiler.PVTafgedekt = b.PvtSystem != PvtSystem.None && b.PvtSystem != PvtSystem.Open;
                    // The four extra slots, 32 to 35, are only filled when PVTsysteem is true, so
                    // only then are 36 slots made. Keep the array size and the PVT block
                    // consistent with each other.
                    if (solarBoiler.PVTsysteem)
                    {
                        solarBoiler.ItemsElementName = new ItemsChoiceType1[36];
                        solarBoiler.Items = new object[36];
                    } else
                    {
                        solarBoiler.ItemsElementName = new ItemsChoiceType1[32];
                        solarBoiler.Items = new object[32];
                    }
                    solarBoiler.ItemsElementName[0] = ItemsChoiceType1.Vsto;
                    // Slots 0 to 31 are filled for every heater in a fixed order. Changing one
                    // name requires changing the value at the same index.
                    solarBoiler.Items[0] = b.V_sto_tot;
                    solarBoiler.ItemsElementName[1] = ItemsChoiceType1.MethodeBbijlageI;
                    solarBoiler.Items[1] = false;
                    solarBoiler.ItemsElementName[2] = ItemsChoiceType1.TypeVerwarming;
                    solarBoiler.Items[2] = TranslateSolarHeaterType(b);
                    solarBoiler.ItemsElementName[3] = ItemsChoiceType1.Warmteopslag;
                    solarBoiler.Items[3] = TranslateSolarStorageEnvironment(b);
                    solarBoiler.ItemsElementName[4] = ItemsChoiceType1.Zonnekeur;
                    // Read from the collector part, or from the panel part when no collector
                    // exists. It defaults to false when the property is not found.
                    solarBoiler.Items[4] = Analysis.ReadPropertyBool(Model, collectorExchangeItemRelationId, Property.PartZonnekeurCertificate, false);
                    solarBoiler.ItemsElementName[5] = ItemsChoiceType1.QWsol45zuidAnForf;
                    // Written as fixed values, not read from the heater or the model.
                    solarBoiler.Items[5] = true;
                    solarBoiler.ItemsElementName[6] = ItemsChoiceType1.VermogenCollectorpomp;
                    solarBoiler.Items[6] = VermogenCollectorpompEnumeration.Forfaitair;
                    solarBoiler.ItemsElementName[7] = ItemsChoiceType1.Collectortype;
                    solarBoiler.Items[7] = TranslateCollectorType(b);

                    // Isol
                    var IsolMaanden = new double[12];
                    // Fills twelve monthly values, t from 0 to 11, for this heater's inclination
                    // and orientation. Only their sum is exported, in slot 8.
                    for (int t = 0; t < 12; t++)
                    {
                        IsolMaanden[t] = Table17_2.Isol_mi(t, b.Inclination, b.Orientation);
                    }

                    solarBoiler.ItemsElementName[8] = ItemsChoiceType1.Isol;
                    solarBoiler.Items[8] = IsolMaanden.Sum();
                    solarBoiler.ItemsElementName[9] = ItemsChoiceType1.NaverwOpNachtstroom;
                    // Read from the heater object itself through b2d, not from one of its parts.
                    solarBoiler.Items[9] = Analysis.ReadPropertyBool(Model, b2d, Property.PartOffPeakPower, false);
                    solarBoiler.ItemsElementName[10] = ItemsChoiceType1.GekoppeldTapwatersysteem;
                    // refSpecified false leaves these references unset, so no linked hot water or
                    // heating system is exported.
                    solarBoiler.Items[10] = new OptionalReference { refSpecified = false };
                    solarBoiler.ItemsElementName[11] = ItemsChoiceType1.GekoppeldVerwarmingssysteem;
                    solarBoiler.Items[11] = new OptionalReference { refSpecified = false };
                    solarBoiler.ItemsElementName[12] = ItemsChoiceType1.Vbu;
                    solarBoiler.Items[12] = b.V_sto_bu;
                    solarBoiler.ItemsElementName[13] = ItemsChoiceType1.QL;
                    solarBoiler.Items[13] = b.Q_W_ren.Sum() + b.Q_H_ren.Sum();
                    solarBoiler.ItemsElementName[14] = ItemsChoiceType1.Qpar;
                    // Qpar is the yearly sum of the auxiliary energy W_W_sol_aux.
                    solarBoiler.Items[14] = b.W_W_sol_aux.Sum();
                    solarBoiler.ItemsElementName[15] = ItemsChoiceType1.QauxNet;
                    solarBoiler.Items[15] = 0.0;
                    solarBoiler.ItemsElementName[16] = ItemsChoiceType1.HStoForfaitair;
                    // True whenever H_sto_ls_tot is not positive, including NaN. For example, 0
                    // gives true and 1.5 gives false.
                    solarBoiler.Items[16] = !(b.H_sto_ls_tot > 0);
                    solarBoiler.ItemsElementName[17] = ItemsChoiceType1.LambdaIso;
                    solarBoiler.Items[17] = 0.0;
                    solarBoiler.ItemsElementName[18] = ItemsChoiceType1.dIso;
                    // Both storage values come from the storage vessel part and fall back to 0.0
                    // when it is missing.
                    solarBoiler.Items[18] = Analysis.ReadPropertyDouble(Model, storageItemRelationId, Property.PartInsulationThickness, 0.0, true);
                    solarBoiler.ItemsElementName[19] = ItemsChoiceType1.Asto;
                    solarBoiler.Items[19] = Analysis.ReadPropertyDouble(Model, storageItemRelationId, Property.PartArea, 0.0, true);
                    solarBoiler.ItemsElementName[20] = ItemsChoiceType1.LeidTusWarmteopslagEnCollGeisoleerd;
                    // True only when the collector circuit part's ODOPB instance equals
                    // Geisoleerd.
                    solarBoiler.Items[20] = Model.GeefInstantieDeelObjectId(collectorCircuitItemRelationId, DhDbKlasseEnum.ODOPB) == ODOPB.Geisoleerd;
                    solarBoiler.ItemsElementName[21] = ItemsChoiceType1.n0;
                    solarBoiler.Items[21] = b.eta_0;
                    solarBoiler.ItemsElementName[22] = ItemsChoiceType1.a1;
                    solarBoiler.Items[22] = b.a_1;
                    solarBoiler.ItemsElementName[23] = ItemsChoiceType1.a2;
                    solarBoiler.Items[23] = b.a_2;
                    solarBoiler.ItemsElementName[24] = ItemsChoiceType1.IAM;
                    solarBoiler.Items[24] = b.K_hem;
                    solarBoiler.ItemsElementName[25] = ItemsChoiceType1.nLoop;
                    // nLoop is a fixed 0.9, and UstoHx below is a fixed 0.0.
                    solarBoiler.Items[25] = 0.9;
                    solarBoiler.ItemsElementName[26] = ItemsChoiceType1.UstoHx;
                    solarBoiler.Items[26] = 0.0;
                    solarBoiler.ItemsElementName[27] = ItemsChoiceType1.VorstbeveilingAanwezig;
                    // The frost protection, pump power and pump control values all come from the
                    // attachments part, with false or 0.0 as defaults.
                    solarBoiler.Items[27] = Analysis.ReadPropertyBool(Model, attachmentsItemRelationId, Property.PartFrostProtection, false);
                    solarBoiler.ItemsElementName[28] = ItemsChoiceType1.Pdefrost;
                    solarBoiler.Items[28] = Analysis.ReadPropertyDouble(Model, attachmentsItemRelationId, Property.PartPowerFrostProtection, 0.0, true);
                    solarBoiler.ItemsElementName[29] = ItemsChoiceType1.Ppump;
                    solarBoiler.Items[29] = Analysis.ReadPropertyDouble(Model, attachmentsItemRelationId, Property.PartPower, 0.0, true);
                    solarBoiler.ItemsElementName[30] = ItemsChoiceType1.Pctr;
                    solarBoiler.Items[30] = Analysis.ReadPropertyBool(Model, attachmentsItemRelationId, Property.PartPumpControl, false);
                    solarBoiler.ItemsElementName[31] = ItemsChoiceType1.Regeneratie;
                    solarBoiler.Items[31] = false;
                    if (solarBoiler.PVTsysteem)
                    {
                        // The integration type is taken from the model's collector or panel part,
                        // not from a heater field as it is for PV modules.
                        var typeOfIntegration = ProductionAnalysis.DetermineTypeOfIntegration(Model, collectorExchangeItemRelationId);
                        solarBoiler.ItemsElementName[32] = ItemsChoiceType1.Spv;
                        // The peak power is formatted with 1 as the second argument, where the PV
                        // modules use 0.
                        solarBoiler.Items[32] = XmlExportNTA8800.MakeStringFromDouble(Analysis.ReadPropertyDouble(Model, collectorExchangeItemRelationId, Property.PartWattPeakPerM2, 0.0, true), 1);
                        solarBoiler.ItemsElementName[33] = ItemsChoiceType1.Bouwintegratietype;
                        solarBoiler.Items[33] = TranslateBuildingIntegration(typeOfIntegration);
                        solarBoiler.ItemsElementName[34] = ItemsChoiceType1.RFpv;
                        solarBoiler.Items[34] = Table16_2.f_perf(typeOfIntegration);
                        solarBoiler.ItemsElementName[35] = ItemsChoiceType1.Paneeltype;
                        // Passing the heater's cId means a heater certificate overrides the module
                        // type read from the model.
                        solarBoiler.Items[35] = TranslatePanelType(ProductionAnalysis.DetermineTypeOfModule(Model, collectorExchangeItemRelationId), cId);
                    }
                    BuildingInputData.ZonneEnergiesystemen[counter] = solarBoiler;
                    counter++;
                }
            }
        }

        /// <summary>
        /// Wraps the collector type in the XML Collectortype object. Any TypeOfCollector not listed
        /// keeps the preset Kwaliteitsverklaring.
        /// </summary>
        private static object TranslateCollectorType(SolarWaterHeater solarSystem)
        {
            var c = new ZonneEnergiesystemenZonneEnergiesysteemCollectortype();
            c.Value = CollectortypeEnumeration.Kwaliteitsverklaring;
            switch (solarSystem.TypeOfCollector)
            {
                case TypeOfCollector.Vacuumbuis:
                    c.Value = CollectortypeEnumeration.Vacuumbuis;
                    break;
                case TypeOfCollector.PlaatGeenAfdekking:
                    c.Value = CollectortypeEnumeration.PlaatGeenAfdekking;
                    break;
                case TypeOfCollector.PlaatGlasKunstNietSpectraal:
                    c.Value = CollectortypeEnumeration.PlaatGlasKunstNietSpectraal;
                    break;
                case TypeOfCollector.Kwaliteitsverklaring:
                    c.Value = CollectortypeEnumeration.Kwaliteitsverklaring;
                    break;
            }
            return c;
        }

        /// <summary>
        /// Returns Verwarmd for every heater.
        /// </summary>
        private static object TranslateSolarStorageEnvironment(SolarWaterHeater solarSystem)
        {
            return ZonnecollectorWarmteopslagEnumeration.Verwarmd;
        }

        /// <summary>
        /// Only TypeOfSolarWaterHeater.Na maps to NaGas; every other value gives Voor.
        /// </summary>
        private static object TranslateSolarHeaterType(SolarWaterHeater solarSystem)
        {
            var c = ZonnecollectorVoorNaVerwarmingEnumeration.Voor;
            if (solarSystem.TypeOfSolarWaterHeater == TypeOfSolarWaterHeater.Na)
            {
                c = ZonnecollectorVoorNaVerwarmingEnumeration.NaGas;
            }
            return c;
        }

        /// <summary>
        /// A non-blank certificate id takes precedence over the module type and is stored as
        /// kwaliteitsverklaring. Without one, the colour and frame variants collapse to their base
        /// crystal type, CIS and CIGS both become KoperGallium, and unlisted types keep
        /// Multikristalijn.
        /// </summary>
        private static object TranslatePanelType(TypeOfPvModule typeOfPvModule, string certificateId)
        {
            var t = new ZonneEnergiesystemenZonneEnergiesysteemPaneeltype();
            if (!string.IsNullOrWhiteSpace(certificateId))
            {
                t.Value = PaneeltypeEnum.Kwaliteitsverklaring;
                t.kwaliteitsverklaring = certificateId;
            } else
            {
                t.Value = PaneeltypeEnum.Multikristalijn;
                switch (typeOfPvModule)
                {
                    case TypeOfPvModule.AmorfMultiJunctie:
                        t.Value = PaneeltypeEnum.AmorfMultiJunctie;
                        break;
                    case TypeOfPvModule.AmorfEnkelvoudigeJunctie:
                        t.Value = PaneeltypeEnum.AmorfEnkelvJunctie;
                        break;
                    case TypeOfPvModule.Monokristallijn:
                    case TypeOfPvModule.MonokristallijnWit:
                    case TypeOfPvModule.MonokristallijnBlauw:
                    case TypeOfPvModule.MonokristallijnRandloos:
                    case TypeOfPvModule.MonokristallijnVolledigZwart:
                        t.Value = PaneeltypeEnum.Monokristalijn;
                        break;
                    case TypeOfPvModule.Multikristallijn:
                    case TypeOfPvModule.MultikristallijnWit:
                    case TypeOfPvModule.MultikristallijnBlauw:
                    case TypeOfPvModule.MultikristallijnRandloos:
                    case TypeOfPvModule.MultikristallijnVolledigZwart:
                        t.Value = PaneeltypeEnum.Multikristalijn;
                        break;
                    case TypeOfPvModule.CIS:
                        t.Value = PaneeltypeEnum.KoperGallium;
                        break;
                    case TypeOfPvModule.CIGS:
                        t.Value = PaneeltypeEnum.KoperGallium;
                        break;
                    case TypeOfPvModule.Cadmium:
                        t.Value = PaneeltypeEnum.Cadmium;
                        break;
                }
            }
            return t;
        }

        /// <summary>
        /// Maps the three listed ventilation types one to one. Any other value keeps the preset
        /// NietGeventileerd.
        /// </summary>
        private static object TranslateBuildingIntegration(TypeOfIntegrationAndVentilationOfSolarPanels typeOfIntegrationAndVentilationOfSolarPanels)
        {
            var b = new ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype();
            b.Value = BouwintegratietypeEnumeration.NietGeventileerd;
            switch (typeOfIntegrationAndVentilationOfSolarPanels)
            {
                case TypeOfIntegrationAndVentilationOfSolarPanels.StrongVentilated:
                    b.Value = BouwintegratietypeEnumeration.SterkGeventileerd;
                    break;
                case TypeOfIntegrationAndVentilationOfSolarPanels.ModerateVentilated:
                    b.Value = BouwintegratietypeEnumeration.MatigGeventileerd;
                    break;
                case TypeOfIntegrationAndVentilationOfSolarPanels.NonVentilated:
                    b.Value = BouwintegratietypeEnumeration.NietGeventileerd;
                    break;
            }

            return b;
        }

        /// <summary>
        /// The three sport variants all become Sport, and any value not listed becomes Overig.
        /// </summary>
        private static GebruiksfunctieEnumeration TranslateGebruiksfunctie(GebruiksfunctieEnum gebruiksfunctieEnum)
        {
            GebruiksfunctieEnumeration b;
            switch (gebruiksfunctieEnum)
            {
                case GebruiksfunctieEnum.Woning:
                    b = GebruiksfunctieEnumeration.Woning;
                    break;
                case GebruiksfunctieEnum.Woonwagen:
                    b = GebruiksfunctieEnumeration.Woonwagen;
                    break;
                case GebruiksfunctieEnum.Kinderopvang:
                    b = GebruiksfunctieEnumeration.Kinderopvang;
                    break;
                case GebruiksfunctieEnum.Bijeenkomst:
                    b = GebruiksfunctieEnumeration.Bijeenkomst;
                    break;
                case GebruiksfunctieEnum.Kantoor:
                    b = GebruiksfunctieEnumeration.Kantoor;
                    break;
                case GebruiksfunctieEnum.Cel:
                    b = GebruiksfunctieEnumeration.Cel;
                    break;
                case GebruiksfunctieEnum.ZorgMetBed:
                    b = GebruiksfunctieEnumeration.ZorgMetBed;
                    break;
                case GebruiksfunctieEnum.ZorgZonderBed:
                    b = GebruiksfunctieEnumeration.ZorgZonderBed;
                    break;
                case GebruiksfunctieEnum.LogiesInGebouw:
                    b = GebruiksfunctieEnumeration.LogiesInGebouw;
                    break;
                case GebruiksfunctieEnum.SportMetGebruikNietGereedschap:
                    b = GebruiksfunctieEnumeration.Sport;
                    break;
                case GebruiksfunctieEnum.SportMetGebruikWelGereedschap:
                    b = GebruiksfunctieEnumeration.Sport;
                    break;
                case GebruiksfunctieEnum.SportZonderGebruikGereedschap:
                    b = GebruiksfunctieEnumeration.Sport;
                    break;
                case GebruiksfunctieEnum.Onderwijs:
                    b = GebruiksfunctieEnumeration.Onderwijs;
                    break;
                case GebruiksfunctieEnum.Winkel:
                    b = GebruiksfunctieEnumeration.Winkel;
                    break;
                case GebruiksfunctieEnum.Gemeenschappelijk:
                    b = GebruiksfunctieEnumeration.Gemeenschappelijk;
                    break;
                case GebruiksfunctieEnum.Overig:
                    b = GebruiksfunctieEnumeration.Overig;
                    break;
                case GebruiksfunctieEnum.LogiesNietInGebouw:
                    b = GebruiksfunctieEnumeration.LogiesNietInGebouw;
                    break;
                default:
                    b = GebruiksfunctieEnumeration.Overig;
                    break;
            }

            return b;
        }

        /// <summary>
        /// Convert the orientation from thermal calc DHvalue to the number as defined by the NTA 8800 XML.
        /// </summary>
        /// <param name="BCBOrientatie">The value from BCB.</param>
        /// <param name="Inclination">The inclination of the surface.</param>
        /// <returns>The enumerator correctly mapped.</returns>
        private static OrientatieEnumeration TranslateOrientation(OrientatieEnum BCBOrientatie, int Inclination)
        {
            // Voor OrientatieEnum staat er expliciet bij dat het Horizontaal niet bij GRO20 mag worden geleverd, dit gebruikt parameter inclinatie = 0!
            OrientatieEnumeration TranslatedOrientation = OrientatieEnumeration.onbekend;
            // OrientatieEnum is genummerd van -1 (Horiz) t/m 8 (overig), waarbij -1 t/m 7 samenvallen met OrientatieEnumeration. We werken van -1 af op, van het minste naar het meeste.
            switch ((int)BCBOrientatie + 1)
            {
                // The shifted value 0 becomes horizontaal only for inclinations strictly inside
                // the two ranges. For example, 10 or 350 gives horizontaal, while 15 or 20 leaves
                // onbekend.
                case 0: // - (Horiz): Hangt af van inclinatie of het hier wel of niet om gaat, anders UNKNOWN
                    if ((Inclination > -15 && Inclination < 15) || // een erg klein stukje doorvoeren naar 0 graden
                        (Inclination > 345 && Inclination < 375)) // en hetzelfde voor 360
                    {
                        TranslatedOrientation = OrientatieEnumeration.horizontaal;
                    }
                    break;
                case 1: // N
                    TranslatedOrientation = OrientatieEnumeration.N;
                    break;
                case 2: // NE
                    TranslatedOrientation = OrientatieEnumeration.NO;
                    break;
                case 3: // E
                    TranslatedOrientation = OrientatieEnumeration.O;
                    break;
                case 4: // SE
                    TranslatedOrientation = OrientatieEnumeration.ZO;
                    break;
                case 5: // S
                    TranslatedOrientation = OrientatieEnumeration.Z;
                    break;
                case 6: // SW
                    TranslatedOrientation = OrientatieEnumeration.ZW;
                    break;
                case 7: // W
                    TranslatedOrientation = OrientatieEnumeration.W;
                    break;
                case 8: // NW
                    TranslatedOrientation = OrientatieEnumeration.NW;
                    break;
                // Any shifted value outside 0 to 8, such as 9 for overig, gives onbekend.
                default:
                    TranslatedOrientation = OrientatieEnumeration.onbekend;
                    break;


            }
            return TranslatedOrientation;
        }
    }
}
