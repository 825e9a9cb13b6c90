/*
 * Turns the NTA 8800 building's solar water heaters and PV modules into the export's
 * solar-energy-system records, and holds helpers that map NTA and building-model enums to export
 * enums. FillSolarEnergyInstallations first writes one record for each solar water heater in every
 * climate zone's hot-water input. It then appends one record for each PV module that no PVT heater
 * has claimed through its PanelId. Certificates go into the caller's UsedCertificates list through
 * FindOrAddCertificate. Links to hot-water and heating systems are read from the
 * mSolarHotWaterSystem and mSolarHeatingSystem maps, so any link missing from those maps is
 * exported as an unspecified reference.
 */
namespace Regelgeving.Export.GeneriekeXML42
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using DhGebouwModel;
    using NTA8800 = Regelgeving.NTA8800;
    using NTA8800Data = Regelgeving.NTA8800Data;

    internal static partial class XMLv42
    {
        /// <summary>
        /// Builds BuildingInputData.ZonneEnergiesystemen in two passes: solar water heaters first,
        /// then stand-alone PV modules. Record ids are consecutive, starting at cOffsetSolar. The
        /// list passed by ref is shared with the rest of the export, so any certificate first seen
        /// here is added to it for later output.
        /// </summary>
        private static void FillSolarEnergyInstallations(
            GebouwInvoer BuildingInputData,
                                                         NTA8800Data.NTA8800Building NTA,
                                                         DhGebouwModel.DhGebouwModel Model,
                                                         ref List<BCRGCertificate> UsedCertificates)
        {
            // Shared by both passes: it is the slot index into result and then into the final
            // array, and it is the source of each record id. Example: with two heaters, they get
            // indices 0 and 1, and the first free PV module gets index 2 and id cOffsetSolar + 2.
            int solarCount = 0;
            // Collects the panel ids of PVT heaters so the PV pass leaves those modules out. A PVT
            // heater with a blank PanelId adds Guid.Empty.
            var UsedPanelIds = new List<Guid>();

            // Flattened only to size the result array. The nested loops below walk the same zones
            // and inputs in the same order, so exactly total slots are filled.
            var SolarSystems = NTA.ClimateZones.SelectMany(c => c.HotWaterInput).SelectMany(h => h.SolarWaterHeaters).ToList();
            var total = SolarSystems.Count();

            var result = new ZonneEnergiesystemenZonneEnergiesysteem[total];

            if (total > 0)
            {
                var hotwaterSystems = NTA.ClimateZones.SelectMany(c => c.HotWaterInput);
                foreach (var hotwaterSystem in hotwaterSystems)
                {
                    foreach (var solarSystem in hotwaterSystem.SolarWaterHeaters)
                    {
                        string certificateItem = string.Empty;
                        // With a blank certificate code, certificateItem stays empty. That makes
                        // QWsol45zuidAnForf true, and TranslatePanelType then falls back to the
                        // module type.
                        if (!string.IsNullOrWhiteSpace(solarSystem.CertificateCode))
                        {
                            var bcrgCertificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, solarSystem.CertificateCode, out var needToAdd);
                            // The title and Qren are set only when this call created the
                            // certificate. Later heaters that share the same code reuse the
                            // existing entry and its Id without adding values again.
                            if (needToAdd)
                            {
                                bcrgCertificate.Title = "Opbrengst zonne-energiesysteem";
                                // Qren is the sum of both renewable-yield series. Example: Q_W_ren
                                // summing to 120 and Q_H_ren summing to 30 gives 150.
                                bcrgCertificate.Values.Add("Qren", solarSystem.Q_W_ren.Sum() + solarSystem.Q_H_ren.Sum());
                            }

                            certificateItem = bcrgCertificate.Id.ToString();
                        }

                        // The Guid constructor throws FormatException if Id is not a valid GUID
                        // string. The parsed value is the key for the two link maps below.
                        var solarId = new Guid(solarSystem.Id);
                        // A blank PanelId becomes Guid.Empty rather than failing the parse.
                        var panelId = !string.IsNullOrWhiteSpace(solarSystem.PanelId) ? new Guid(solarSystem.PanelId) : Guid.Empty;

                        // PVTafgedekt is true for every PVT kind except PVTWithSummerCover. It is
                        // false whenever PVTsysteem is false.
                        var newItem = new ZonneEnergiesystemenZonneEnergiesysteem
                        {
                            id = (solarCount + cOffsetSolar).ToString(),
                            Omschrijving = solarSystem.Description,
                            Oppervlakte = solarSystem.SurfaceOfTheCollector,
                            Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(solarSystem.Inclination, 0),
                            Orientatie = TranslateOrientation(solarSystem.Orientation, solarSystem.Inclination),
                            PVTsysteem = solarSystem.PvtSystem != NTA8800Data.PvtSystem.NoPVT,
                            PVTafgedekt = solarSystem.PvtSystem != NTA8800Data.PvtSystem.NoPVT && solarSystem.PvtSystem != NTA8800Data.PvtSystem.PVTWithSummerCover,
                        };

                        // The Items and ItemsElementName arrays run in parallel: the name at index
                        // i tags the value at index i. A PVT heater needs 15 shared slots plus 4
                        // panel slots, so 19. C# reads the leading-zero literal 019 as decimal 19.
                        if (newItem.PVTsysteem == true)
                        {
                            int propNumber = 019;
                            newItem.ItemsElementName = new ItemsChoiceType1[propNumber];
                            newItem.Items = new object[propNumber];

                            // The id is recorded once, so the PV pass can skip the module behind
                            // this PVT collector.
                            if (!UsedPanelIds.Contains(panelId))
                            {
                                UsedPanelIds.Add(panelId);
                            }
                        }
                        else
                        {
                            // A plain thermal collector uses only the 15 shared slots, 0 to 14.
                            int propNumber = 015;
                            newItem.ItemsElementName = new ItemsChoiceType1[propNumber];
                            newItem.Items = new object[propNumber];
                        }

                        newItem.ItemsElementName[0] = ItemsChoiceType1.Vsto;
                        newItem.Items[0] = solarSystem.V_sto_tot;
                        newItem.ItemsElementName[1] = ItemsChoiceType1.MethodeBbijlageI;
                        newItem.Items[1] = false;
                        newItem.ItemsElementName[2] = ItemsChoiceType1.TypeVerwarming;
                        newItem.Items[2] = TranslateSolarHeaterType(solarSystem);
                        newItem.ItemsElementName[3] = ItemsChoiceType1.QWsol45zuidAnForf;
                        // Fixed-value flag: true exactly when no certificate was attached to this
                        // heater.
                        newItem.Items[3] = string.IsNullOrWhiteSpace(certificateItem);
                        newItem.ItemsElementName[4] = ItemsChoiceType1.VermogenCollectorpomp;
                        // Only a two-way choice is exported here: any positive pump power maps to
                        // Item25 and zero or less maps to Item0. The raw power is still written to
                        // slot 14.
                        newItem.Items[4] = solarSystem.P_sol_pmp > 0 ? VermogenCollectorpompEnumeration.Item25 : VermogenCollectorpompEnumeration.Item0;
                        newItem.ItemsElementName[5] = ItemsChoiceType1.Collectortype;
                        newItem.Items[5] = TranslateCollectorType(solarSystem);
                        newItem.ItemsElementName[6] = ItemsChoiceType1.GekoppeldTapwatersysteem;
                        // When the heater has no entry in the hot-water map, refSpecified is false
                        // and the reference falls back to 0.
                        newItem.Items[6] = new OptionalReference
                        {
                            refSpecified = mSolarHotWaterSystem.ContainsKey(solarId),
                            @ref = mSolarHotWaterSystem.ContainsKey(solarId) ? mSolarHotWaterSystem[solarId] : 0,
                        };
                        newItem.ItemsElementName[7] = ItemsChoiceType1.GekoppeldVerwarmingssysteem;
                        // Same pattern as slot 6, using the heating-system map.
                        newItem.Items[7] = new OptionalReference
                        {
                            refSpecified = mSolarHeatingSystem.ContainsKey(solarId),
                            @ref = mSolarHeatingSystem.ContainsKey(solarId) ? mSolarHeatingSystem[solarId] : 0,
                        };
                        newItem.ItemsElementName[8] = ItemsChoiceType1.Vbu;
                        newItem.Items[8] = solarSystem.V_sto_bu;
                        newItem.ItemsElementName[9] = ItemsChoiceType1.HStoForfaitair;
                        // True when H_sto_ls_tot is zero, negative or NaN, because the negated
                        // comparison is also true for NaN.
                        newItem.Items[9] = !(solarSystem.H_sto_ls_tot > 0);
                        newItem.ItemsElementName[10] = ItemsChoiceType1.n0;
                        newItem.Items[10] = solarSystem.eta_0;
                        newItem.ItemsElementName[11] = ItemsChoiceType1.a1;
                        newItem.Items[11] = solarSystem.a_1;
                        newItem.ItemsElementName[12] = ItemsChoiceType1.a2;
                        newItem.Items[12] = solarSystem.a_2;
                        newItem.ItemsElementName[13] = ItemsChoiceType1.IAM;
                        newItem.Items[13] = solarSystem.K_hem;
                        newItem.ItemsElementName[14] = ItemsChoiceType1.Ppump;
                        newItem.Items[14] = solarSystem.P_sol_pmp;

                        // Slots 15 to 18 are filled from the PV module linked by PanelId.
                        if (newItem.PVTsysteem == true)
                        {
                            // Modules are matched on the raw Id and PanelId strings here. The PV
                            // pass below compares parsed Guids instead.
                            var pvPanels = NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules).Where(m => m.Id == solarSystem.PanelId).ToList();

                            // If no module matches, slots 15 to 18 stay null in both arrays.
                            if (pvPanels.Count > 0)
                            {
                                // Only the first matching module is used.
                                var typeOfIntegrationAndVentilationOfSolarPanels = pvPanels[0].TypeOfIntegrationAndVentilationOfSolarPanels;
                                newItem.ItemsElementName[15] = ItemsChoiceType1.Spv;
                                newItem.Items[15] = XmlExportNTA8800.MakeStringFromDouble(pvPanels[0].WattPeakPerM2, 0);
                                newItem.ItemsElementName[16] = ItemsChoiceType1.Bouwintegratietype;
                                newItem.Items[16] = TranslateBuildingIntegration(typeOfIntegrationAndVentilationOfSolarPanels);
                                newItem.ItemsElementName[17] = ItemsChoiceType1.fperf;
                                newItem.Items[17] = NTA8800.Table16_2.f_perf(typeOfIntegrationAndVentilationOfSolarPanels);
                                newItem.ItemsElementName[18] = ItemsChoiceType1.Paneeltype;
                                // The panel type takes the heater's certificate, not the module's
                                // own. A certificate therefore turns this into
                                // Kwaliteitsverklaring.
                                newItem.Items[18] = TranslatePanelType(pvPanels[0].TypeOfPvModule, certificateItem);
                            }
                        }

                        // Written at the current count, so after this pass solarCount equals
                        // total.
                        result[solarCount] = newItem;
                        solarCount++;
                    }
                }
            }

            // Keeps only the modules not claimed by a PVT heater. Each module Id is parsed as a
            // Guid, so an invalid Id throws here.
            var PVPanels = NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules).Where(m => !UsedPanelIds.Contains(new Guid(m.Id))).ToList();
            var PVPanelsCount = PVPanels.Count;

            // Heater records are copied to the front, and PV records fill the slots from index
            // total onward. Example: 3 heaters and 2 free modules give an array of 5, with the PV
            // records at indices 3 and 4.
            BuildingInputData.ZonneEnergiesystemen = new ZonneEnergiesystemenZonneEnergiesysteem[total + PVPanelsCount];
            result.CopyTo(BuildingInputData.ZonneEnergiesystemen, 0);

            if (PVPanelsCount > 0)
            {
                foreach (var pvPanel in PVPanels)
                {
                    if (!UsedPanelIds.Contains(new Guid(pvPanel.Id)))
                    {
                        string certificateItem = string.Empty;
                        // Same certificate handling as for heaters, but the stored value is the
                        // module's peak watts per square metre.
                        if (!string.IsNullOrWhiteSpace(pvPanel.CertificateCode))
                        {
                            var bcrgCertificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, pvPanel.CertificateCode, out var needToAdd);
                            // The title and value are filled only when this call created the
                            // certificate entry.
                            if (needToAdd)
                            {
                                bcrgCertificate.Title = "Opbrengst PV-paneel";
                                bcrgCertificate.Values.Add("WP/m2", pvPanel.WattPeakPerM2);
                            }

                            certificateItem = bcrgCertificate.Id.ToString();
                        }

                        var newItem = new ZonneEnergiesystemenZonneEnergiesysteem
                        {
                            id = (solarCount + cOffsetSolar).ToString(),
                            Omschrijving = pvPanel.Description,
                            Oppervlakte = pvPanel.Surface,
                            Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(pvPanel.Inclination, 0),
                            Orientatie = TranslateOrientation(pvPanel.Orientation, pvPanel.Inclination),
                        };

                        // A stand-alone PV record carries only the 4 panel slots, in the same
                        // order as slots 15 to 18 of a PVT record.
                        int propNumber = 004;
                        newItem.ItemsElementName = new ItemsChoiceType1[propNumber];
                        newItem.Items = new object[propNumber];

                        newItem.ItemsElementName[0] = ItemsChoiceType1.Spv;
                        newItem.Items[0] = XmlExportNTA8800.MakeStringFromDouble(pvPanel.WattPeakPerM2, 0);
                        newItem.ItemsElementName[1] = ItemsChoiceType1.Bouwintegratietype;
                        newItem.Items[1] = TranslateBuildingIntegration(pvPanel.TypeOfIntegrationAndVentilationOfSolarPanels);
                        newItem.ItemsElementName[2] = ItemsChoiceType1.fperf;
                        newItem.Items[2] = NTA8800.Table16_2.f_perf(pvPanel.TypeOfIntegrationAndVentilationOfSolarPanels);
                        newItem.ItemsElementName[3] = ItemsChoiceType1.Paneeltype;
                        newItem.Items[3] = TranslatePanelType(pvPanel.TypeOfPvModule, certificateItem);

                        // Written directly into the output array; solarCount continues from the
                        // heater pass.
                        BuildingInputData.ZonneEnergiesystemen[solarCount] = newItem;
                        solarCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the label to its export string, with App becoming "A+". Unknown_or_NA and any value
        /// not listed both give "onbekend". The string is returned as object.
        /// </summary>
        private static object TranslateSolarEnergyEnergyLabel(NTA8800Data.EnergyLabel energyLabel)
        {
            string solarEnergyEnergyLabel;
            switch (energyLabel)
            {
                case NTA8800Data.EnergyLabel.App:
                    solarEnergyEnergyLabel = "A+";
                    break;
                case NTA8800Data.EnergyLabel.A:
                    solarEnergyEnergyLabel = "A";
                    break;
                case NTA8800Data.EnergyLabel.B:
                    solarEnergyEnergyLabel = "B";
                    break;
                case NTA8800Data.EnergyLabel.C:
                    solarEnergyEnergyLabel = "C";
                    break;
                case NTA8800Data.EnergyLabel.D:
                    solarEnergyEnergyLabel = "D";
                    break;
                case NTA8800Data.EnergyLabel.E:
                    solarEnergyEnergyLabel = "E";
                    break;
                case NTA8800Data.EnergyLabel.F:
                    solarEnergyEnergyLabel = "F";
                    break;
                case NTA8800Data.EnergyLabel.G:
                    solarEnergyEnergyLabel = "G";
                    break;
                case NTA8800Data.EnergyLabel.Unknown_or_NA:
                    solarEnergyEnergyLabel = "onbekend";
                    break;
                default:
                    solarEnergyEnergyLabel = "onbekend";
                    break;
            }

            return solarEnergyEnergyLabel;
        }

        /// <summary>
        /// Reads only the first storage entry. A null or empty list gives onbekend, a manufacturing
        /// year below 2018 gives voor2018, and anything else keeps the 2018-and-newer default.
        /// Example: 2017 gives voor2018, and 2018 gives Item2018ennieuwer.
        /// </summary>
        private static object TranslateSolarEnergyTankBuildYear(List<NTA8800Data.HotWaterStorage> storageSystems)
        {
            FabricagejaarBoilervatEnumeration result = FabricagejaarBoilervatEnumeration.Item2018ennieuwer;

            if (storageSystems == null)
            {
                result = FabricagejaarBoilervatEnumeration.onbekend;
            }
            else if (storageSystems.Count() == 0)
            {
                result = FabricagejaarBoilervatEnumeration.onbekend;
            }
            else if (storageSystems[0].ManufacturingYear < 2018)
            {
                result = FabricagejaarBoilervatEnumeration.voor2018;
            }

            return result;
        }

        /// <summary>
        /// Wraps the collector type in the export's collector-type object. Unknown and any type not
        /// listed keep the Kwaliteitsverklaring default.
        /// </summary>
        private static object TranslateCollectorType(NTA8800Data.SolarWaterHeater solarSystem)
        {
            var result = new ZonneEnergiesystemenZonneEnergiesysteemCollectortype
            {
                Value = CollectortypeEnumeration.Kwaliteitsverklaring,
            };
            switch (solarSystem.TypeOfCollector)
            {
                case NTA8800Data.TypeOfCollector.Vacuumbuis:
                    result.Value = CollectortypeEnumeration.Vacuumbuis;
                    break;
                case NTA8800Data.TypeOfCollector.Plaat_Geen_Afdekking:
                    result.Value = CollectortypeEnumeration.PlaatGeenAfdekking;
                    break;
                case NTA8800Data.TypeOfCollector.Plaat_Glas_Kunst_niet_Spectraal:
                    result.Value = CollectortypeEnumeration.PlaatGlasKunstNietSpectraal;
                    break;
                case NTA8800Data.TypeOfCollector.Unknown:
                    result.Value = CollectortypeEnumeration.Kwaliteitsverklaring;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only the After type maps to NaGas. Every other heater type is exported as Voor.
        /// </summary>
        private static object TranslateSolarHeaterType(NTA8800Data.SolarWaterHeater solarSystem)
        {
            ZonnecollectorVoorNaVerwarmingEnumeration result = ZonnecollectorVoorNaVerwarmingEnumeration.Voor;
            if (solarSystem.TypeOfSolarWaterHeater == NTA8800Data.TypeOfSolarWaterHeater.After)
            {
                result = ZonnecollectorVoorNaVerwarmingEnumeration.NaGas;
            }

            return result;
        }

        /// <summary>
        /// A non-blank certificate id takes precedence: the value becomes Kwaliteitsverklaring, the
        /// id is stored, and the module type is ignored. Without one, each listed module type maps
        /// to its export group, and unlisted types keep Multikristalijn.
        /// </summary>
        private static object TranslatePanelType(NTA8800Data.TypeOfPvModule typeOfPvModule, string certificateId)
        {
            var result = new ZonneEnergiesystemenZonneEnergiesysteemPaneeltype();
            // Heater callers pass the heater's certificate, and PV callers pass the module's
            // certificate.
            if (!string.IsNullOrWhiteSpace(certificateId))
            {
                result.Value = PaneeltypeEnum.Kwaliteitsverklaring;
                result.kwaliteitsverklaring = certificateId;
            }
            else
            {
                result.Value = PaneeltypeEnum.Multikristalijn;
                switch (typeOfPvModule)
                {
                    case NTA8800Data.TypeOfPvModule.A_Si__combination_of_amorphous_and_microcrystalline_thin_films:
                        result.Value = PaneeltypeEnum.AmorfEnkelvJunctie;
                        break;

                    case NTA8800Data.TypeOfPvModule.CdTe__cadmium_telluride:
                        result.Value = PaneeltypeEnum.Cadmium;
                        break;

                    case NTA8800Data.TypeOfPvModule.Cu2Te__Copper_Telluride:
                    case NTA8800Data.TypeOfPvModule.CIGS__Copper_indium_gallium_diselenide:
                        result.Value = PaneeltypeEnum.KoperGallium;
                        break;

                    case NTA8800Data.TypeOfPvModule.Monocrystalline_silicon_cells:
                    case NTA8800Data.TypeOfPvModule.c_Si__crystalline_silicon:
                    case NTA8800Data.TypeOfPvModule.mSi__TripleJunctionsAmorphous:
                    case NTA8800Data.TypeOfPvModule.OPV__Organic_Photovoltaics:
                    case NTA8800Data.TypeOfPvModule.DSSC__Dye_Sensitized_Solar_Cell:
                        result.Value = PaneeltypeEnum.Monokristalijn;
                        break;

                    case NTA8800Data.TypeOfPvModule.mSi:
                    case NTA8800Data.TypeOfPvModule.Polycrystalline_silicon_cells:
                    case NTA8800Data.TypeOfPvModule.Cr_Te__Chromium_Tellurium:
                    case NTA8800Data.TypeOfPvModule.Ni_Te__Nickel_telluride:
                    case NTA8800Data.TypeOfPvModule.Co_Te__Cobalt_telluride:
                        result.Value = PaneeltypeEnum.Multikristalijn;
                        break;

                    case NTA8800Data.TypeOfPvModule.III_V__gallium_arsenide_and_other_semiconductor:
                        result.Value = PaneeltypeEnum.AmorfMultiJunctie;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Three ventilation levels map one-to-one. Any other value keeps the NietGeventileerd
        /// default.
        /// </summary>
        private static object TranslateBuildingIntegration(NTA8800Data.TypeOfIntegrationAndVentilationOfSolarPanels typeOfIntegrationAndVentilationOfSolarPanels)
        {
            var result = new ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype
            {
                Value = BouwintegratietypeEnumeration.NietGeventileerd,
            };

            switch (typeOfIntegrationAndVentilationOfSolarPanels)
            {
                case NTA8800Data.TypeOfIntegrationAndVentilationOfSolarPanels.StrongVentilated:
                    result.Value = BouwintegratietypeEnumeration.SterkGeventileerd;
                    break;

                case NTA8800Data.TypeOfIntegrationAndVentilationOfSolarPanels.ModerateVentilated:
                    result.Value = BouwintegratietypeEnumeration.MatigGeventileerd;
                    break;

                case NTA8800Data.TypeOfIntegrationAndVentilationOfSolarPanels.NotVentilated:
                    result.Value = BouwintegratietypeEnumeration.NietGeventileerd;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps building-model use functions to export use functions. Both sport variants become
        /// Sport. Any value not listed, including Woonfunctie, yields Woning.
        /// </summary>
        private static GebruiksfunctieEnumeration TranslateGebruiksfunctie(GebruiksfunctieEnum gebruiksfunctieEnum)
        {
            var gebruiksfunctie = GebruiksfunctieEnumeration.Woning;
            switch (gebruiksfunctieEnum)
            {
                case GebruiksfunctieEnum.Woonfunctie:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Woning;
                    break;
                case GebruiksfunctieEnum.Woonwagen:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Woonwagen;
                    break;
                case GebruiksfunctieEnum.KinderopvangGroep_dagopvang:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Kinderopvang;
                    break;
                case GebruiksfunctieEnum.Bijeenkomst:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Bijeenkomst;
                    break;
                case GebruiksfunctieEnum.Kantoor:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Kantoor;
                    break;
                case GebruiksfunctieEnum.CelfunctieNietZelfstandig:
                    gebruiksfunctie = GebruiksfunctieEnumeration.CelInCellengebouw;
                    break;
                case GebruiksfunctieEnum.GezondheidszorgMetBed:
                    gebruiksfunctie = GebruiksfunctieEnumeration.ZorgMetBed;
                    break;
                case GebruiksfunctieEnum.GezondheidszorgZonderBed:
                    gebruiksfunctie = GebruiksfunctieEnumeration.ZorgZonderBed;
                    break;
                case GebruiksfunctieEnum.Logies_NIET_zelfstandig:
                    gebruiksfunctie = GebruiksfunctieEnumeration.LogiesInGebouw;
                    break;
                case GebruiksfunctieEnum.SportfunctieOverigeGebruiksfunctie:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Sport;
                    break;
                case GebruiksfunctieEnum.SportfunctieLichaamsbeweging:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Sport;
                    break;
                case GebruiksfunctieEnum.Onderwijs:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Onderwijs;
                    break;
                case GebruiksfunctieEnum.Winkelfunctie:
                    gebruiksfunctie = GebruiksfunctieEnumeration.Winkel;
                    break;
                case GebruiksfunctieEnum.Logies_zelfstandig:
                    gebruiksfunctie = GebruiksfunctieEnumeration.LogiesNietInGebouw;
                    break;
            }

            return gebruiksfunctie;
        }

        /// <summary>
        /// Listed compass directions map one-to-one. For Undefined and any other value the result
        /// is horizontaal whatever the inclination, because the range check assigns the same value
        /// as the default.
        /// </summary>
        private static OrientatieEnumeration TranslateOrientation(OrientatieEnum BCBOrientatie, int Inclination)
        {
            var orientatieEnumeration = OrientatieEnumeration.horizontaal;
            switch (BCBOrientatie)
            {
                case OrientatieEnum.Undefined:
                    if ((Inclination > -15 && Inclination < 15) || (Inclination > 345 && Inclination < 375))
                    {
                        orientatieEnumeration = OrientatieEnumeration.horizontaal;
                    }

                    break;
                case OrientatieEnum.N:
                    orientatieEnumeration = OrientatieEnumeration.N;
                    break;
                case OrientatieEnum.NO:
                    orientatieEnumeration = OrientatieEnumeration.NO;
                    break;
                case OrientatieEnum.O:
                    orientatieEnumeration = OrientatieEnumeration.O;
                    break;
                case OrientatieEnum.ZO:
                    orientatieEnumeration = OrientatieEnumeration.ZO;
                    break;
                case OrientatieEnum.Z:
                    orientatieEnumeration = OrientatieEnumeration.Z;
                    break;
                case OrientatieEnum.ZW:
                    orientatieEnumeration = OrientatieEnumeration.ZW;
                    break;
                case OrientatieEnum.W:
                    orientatieEnumeration = OrientatieEnumeration.W;
                    break;
                case OrientatieEnum.NW:
                    orientatieEnumeration = OrientatieEnumeration.NW;
                    break;
            }

            return orientatieEnumeration;
        }

        /// <summary>
        /// Both heat carriers become warmte and both cooling carriers become koude. Unknown is
        /// exported as gas, and any value not listed keeps the biomassa default.
        /// </summary>
        private static EnergiedragerEnumeration TranslateEnergycarrier(NTA8800Data.EnergyCarrierEnum EnergycarrierNTA)
        {
            var energiedragerEnumeration = EnergiedragerEnumeration.biomassa;
            switch (EnergycarrierNTA)
            {
                case NTA8800Data.EnergyCarrierEnum.Electricity:
                    energiedragerEnumeration = EnergiedragerEnumeration.elektriciteit;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Gas:
                    energiedragerEnumeration = EnergiedragerEnumeration.gas;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Oil:
                    energiedragerEnumeration = EnergiedragerEnumeration.olie;
                    break;
                case NTA8800Data.EnergyCarrierEnum.BiomassaActiviteitenbesluit:
                    energiedragerEnumeration = EnergiedragerEnumeration.biomassa_activiteitenbesluit;
                    break;
                case NTA8800Data.EnergyCarrierEnum.BiomassaBijlageR:
                    energiedragerEnumeration = EnergiedragerEnumeration.biomassa_bijlage_r;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Biomass:
                    energiedragerEnumeration = EnergiedragerEnumeration.biomassa;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Heat_low_temperature:
                    energiedragerEnumeration = EnergiedragerEnumeration.warmte;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Heat_high_temperature:
                    energiedragerEnumeration = EnergiedragerEnumeration.warmte;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Cold_PassiveCooling:
                    energiedragerEnumeration = EnergiedragerEnumeration.koude;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Cold_ActiveCooling:
                    energiedragerEnumeration = EnergiedragerEnumeration.koude;
                    break;
                case NTA8800Data.EnergyCarrierEnum.Unknown:
                    energiedragerEnumeration = EnergiedragerEnumeration.gas;
                    break;
            }

            return energiedragerEnumeration;
        }
    }
}
