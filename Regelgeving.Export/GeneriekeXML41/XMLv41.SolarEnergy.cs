/*
 * Turns the NTA 8800 solar input into the XML v4.1 list of solar energy systems, and holds the
 * enum translations used by this export. FillSolarEnergyInstallations first writes one entry per
 * solar water heater found in the hot water input of every climate zone, then one entry per PV
 * module that no PVT heater has claimed. Both passes share a running counter that sets the entry
 * ids, and both share the certificate list passed by ref. Heater entries link to hot water and
 * heating systems through the mSolarHotWaterSystem and mSolarHeatingSystem lookups, which must be
 * filled before this runs or the links stay unspecified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DhGebouwModel;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using LorsaLin;
using DhBasis.Utilities.TypeConverters;
using Regelgeving.ExportNTA;
using Regelgeving.Maatregelen;

namespace Regelgeving.Export.GeneriekeXML41
{
  internal static partial class XMLv41
  {
    #region export NTA 8800

    /// <summary>
    /// Replaces BuildingInputData.ZonneEnergiesystemen with solar heater entries followed by the
    /// remaining PV panel entries. Certificates found by code are reused, and new ones are appended
    /// to UsedCertificates and filled in. Panels referenced by a PVT heater are left out of the
    /// panel pass, so each such module appears only inside its heater entry.
    /// </summary>
    private static void FillSolarEnergyInstallations(GebouwInvoer BuildingInputData,
                                                     NTA8800Building NTA,
                                                     DhGebouwModel.DhGebouwModel Model,
                                                     ref List<BCRGCertificate> UsedCertificates)
    {
      // Shared by both passes. It is the write index into the output arrays and, plus
      // cOffsetSolar, the exported id, so ids run on from heaters into panels without a gap.
      int installationCount = 0;
      // Collects the PanelId of every PVT heater, so the panel pass can leave those modules out.
      List<Guid> UsedPanelIds = new List<Guid>();

      // Counted with the same SelectMany chain the loop below walks, so the loop fills exactly
      // solarSystemCount slots in the same order. If one query changes, the other must change with
      // it, or the index overruns the array.
      int solarSystemCount = NTA.ClimateZones.SelectMany(c => c.HotWaterInput)
        .SelectMany(h => h.SolarWaterHeaters).Count();

      // Zero-length when there are no heaters, so the CopyTo below still works.
      ZonneEnergiesystemenZonneEnergiesysteem[] solarSystems = new ZonneEnergiesystemenZonneEnergiesysteem[solarSystemCount];
      if (solarSystemCount > 0)
      {
        foreach (Regelgeving.NTA8800Data.HotWaterSystem solarHotWaterSystem in NTA.ClimateZones.SelectMany(c => c.HotWaterInput))
        {
          foreach (Regelgeving.NTA8800Data.SolarWaterHeater solarSystem in solarHotWaterSystem.SolarWaterHeaters)
          {
            // zoek certificaat
            string certificateId = String.Empty;
            // A blank or missing certificate code leaves certificateId empty. That later marks the
            // yield as forfaitair and keeps PanelType from using a quality declaration.
            if (!String.IsNullOrWhiteSpace(solarSystem.CertificateCode))
            {
              bool isNew = false;
              BCRGCertificate certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, solarSystem.CertificateCode, out isNew);
              // Title and values are set only when the certificate was just created, so a code
              // shared by several systems keeps the values from its first user.
              if (isNew)
              {
                certificate.Title = "Opbrengst zonne-energiesysteem";
                // The certificate yield is the total of both series, hot water plus heating. For
                // example, Q_W_ren summing to 800 and Q_H_ren to 200 gives Qren 1000.
                certificate.Values.Add("Qren", solarSystem.Q_W_ren.Sum() + solarSystem.Q_H_ren.Sum());
              }
              certificateId = certificate.Id.ToString();
            }

            bool isPVT = (solarSystem.PvtSystem != Regelgeving.NTA8800Data.PvtSystem.None);
            // new Guid throws FormatException when Id is not a valid GUID string.
            System.Guid systemId = new System.Guid(solarSystem.Id);
            // A missing PanelId becomes Guid.Empty instead of throwing.
            System.Guid panelId = !String.IsNullOrWhiteSpace(solarSystem.PanelId) ? new System.Guid(solarSystem.PanelId) : System.Guid.Empty;

            ZonneEnergiesystemenZonneEnergiesysteem solarSystemData = new ZonneEnergiesystemenZonneEnergiesysteem();
            solarSystemData.id = (installationCount + cOffsetSolar).ToString();
            solarSystemData.Omschrijving = solarSystem.Description;
            solarSystemData.Oppervlakte = solarSystem.SurfaceOfTheCollector;
            solarSystemData.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(solarSystem.Inclination);
            solarSystemData.Orientatie = TranslateOrientation(solarSystem.Orientation, solarSystem.Inclination);
            solarSystemData.PVTsysteem = (solarSystem.PvtSystem != Regelgeving.NTA8800Data.PvtSystem.None);
            // Covered means any PVT variant except AirTransparent; a non-PVT system is never
            // covered.
            solarSystemData.PVTafgedekt = (solarSystem.PvtSystem != Regelgeving.NTA8800Data.PvtSystem.None) && (solarSystem.PvtSystem != Regelgeving.NTA8800Data.PvtSystem.AirTransparent);

            // PVT entries carry four more choice items (panel data in slots 15 to 18) than the 15
            // common to all heaters. ItemsElementName and Items are paired by index, so both
            // arrays must have the same length and each slot must name the element of its value.
            if (isPVT)
            {
              solarSystemData.ItemsElementName = new ItemsChoiceType1[19];
              solarSystemData.Items = new object[19];

              // Contains keeps the list free of duplicates when several heaters point to the same
              // panel.
              if (!UsedPanelIds.Contains(panelId))
              {
                UsedPanelIds.Add(panelId);
              }
            }
            else
            {
              solarSystemData.ItemsElementName = new ItemsChoiceType1[15];
              solarSystemData.Items = new object[15];
            }

            solarSystemData.ItemsElementName[0] = ItemsChoiceType1.Vsto;
            solarSystemData.Items[0] = solarSystem.V_sto_tot;

            solarSystemData.ItemsElementName[1] = ItemsChoiceType1.MethodeBbijlageI;
            solarSystemData.Items[1] = false;

            solarSystemData.ItemsElementName[2] = ItemsChoiceType1.TypeVerwarming;
            solarSystemData.Items[2] = TranslateSolarHeaterType(solarSystem);

            solarSystemData.ItemsElementName[3] = ItemsChoiceType1.QWsol45zuidAnForf;
            // The forfaitair flag is true exactly when no certificate was found, so a certificate
            // replaces the default yield.
            solarSystemData.Items[3] = String.IsNullOrWhiteSpace(certificateId);

            solarSystemData.ItemsElementName[4] = ItemsChoiceType1.VermogenCollectorpomp;
            // A pump power above zero gives Isw. Zero or negative gives Ivw.
            solarSystemData.Items[4] = (solarSystem.P_sol_pmp > 0) ? VermogenCollectorpompEnumeration.Isw : VermogenCollectorpompEnumeration.Ivw;

            solarSystemData.ItemsElementName[5] = ItemsChoiceType1.Collectortype;
            solarSystemData.Items[5] = TranslateCollectorType(solarSystem);

            solarSystemData.ItemsElementName[6] = ItemsChoiceType1.GekoppeldTapwatersysteem;
            var hotWaterRef = new OptionalReference();
            // A reference is written only when the heater's system id has an entry in the map.
            // Otherwise refSpecified is false and @ref stays unset, so the element is left
            // unbound.
            hotWaterRef.refSpecified = mSolarHotWaterSystem.ContainsKey(systemId);
            if (hotWaterRef.refSpecified)
            {
              hotWaterRef.@ref = mSolarHotWaterSystem[systemId];
            }
            solarSystemData.Items[6] = hotWaterRef;

            solarSystemData.ItemsElementName[7] = ItemsChoiceType1.GekoppeldVerwarmingssysteem;
            var heatingsystemsRef = new OptionalReference();
            // Same lookup as above, against the heating-system map, keyed by the same systemId.
            heatingsystemsRef.refSpecified = mSolarHeatingSystem.ContainsKey(systemId);
            if (heatingsystemsRef.refSpecified)
            {
              heatingsystemsRef.@ref = mSolarHeatingSystem[systemId];
            }
            solarSystemData.Items[7] = heatingsystemsRef;

            solarSystemData.ItemsElementName[8] = ItemsChoiceType1.Vbu;
            solarSystemData.Items[8] = solarSystem.V_sto_bu;

            solarSystemData.ItemsElementName[9] = ItemsChoiceType1.HStoForfaitair;
            // The storage loss counts as forfaitair unless H_sto_ls_tot is positive. Zero, a
            // negative value or NaN all give true.
            solarSystemData.Items[9] = !(solarSystem.H_sto_ls_tot > 0);

            // Prestatiecoefficienten
            solarSystemData.ItemsElementName[10] = ItemsChoiceType1.n0;
            // Slots 10 to 13 copy the collector performance coefficients unchanged.
            solarSystemData.Items[10] = solarSystem.eta_0;

            solarSystemData.ItemsElementName[11] = ItemsChoiceType1.a1;
            solarSystemData.Items[11] = solarSystem.a_1;

            solarSystemData.ItemsElementName[12] = ItemsChoiceType1.a2;
            solarSystemData.Items[12] = solarSystem.a_2;

            solarSystemData.ItemsElementName[13] = ItemsChoiceType1.IAM;
            solarSystemData.Items[13] = solarSystem.K_hem;


            solarSystemData.ItemsElementName[14] = ItemsChoiceType1.Ppump;
            solarSystemData.Items[14] = solarSystem.P_sol_pmp;

            if (isPVT) // PVT-system verwacht paneelgegevens noa ppump
            {
              // The panel is matched by string id here, while the panel pass below compares Guid
              // values. Only the first match is used if several modules share the id.
              var panel = NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules).Where(m => m.Id == solarSystem.PanelId).ToList();
              if (panel.Count > 0)
              {
                TypeOfIntegrationAndVentilationOfSolarPanels BouwIntegratieType3 = panel[0].TypeOfIntegrationAndVentilationOfSolarPanels;
                
                solarSystemData.ItemsElementName[15] = ItemsChoiceType1.Spv;
                // The panel's watt-peak per square metre is written as a string through
                // MakeStringFromDouble, as the panel pass does.
                solarSystemData.Items[15] = XmlExportNTA8800.MakeStringFromDouble(panel[0].WattPeakPerM2);

                solarSystemData.ItemsElementName[16] = ItemsChoiceType1.Bouwintegratietype;
                solarSystemData.Items[16] = TranslateBuildingIntegration(BouwIntegratieType3);

                solarSystemData.ItemsElementName[17] = ItemsChoiceType1.fperf;
                // f_perf comes from Table16_2 for the same integration type that is written to
                // slot 16, so the two stay consistent.
                solarSystemData.Items[17] = Table16_2.f_perf(BouwIntegratieType3);

                solarSystemData.ItemsElementName[18] = ItemsChoiceType1.Paneeltype;
                // With a certificate, the panel type becomes a quality declaration that points to
                // the heater's certificate id, and the module type is ignored.
                solarSystemData.Items[18] = TranslatePanelType(panel[0].TypeOfPvModule, certificateId);
              }
            }

            // Stored in the same order the count query enumerates, which keeps the index within
            // solarSystemCount.
            solarSystems[installationCount] = solarSystemData;

            installationCount++;
          }
        }
      }


      // Nu de solar pv panelen toevoegen
      var allPanels = NTA.ClimateZones.Select(c => c.ProductionInput).SelectMany(p => p.PvModules).Where(m => !UsedPanelIds.Contains(new System.Guid(m.Id))).ToList();
      // Modules whose id, parsed as a Guid, was recorded by a PVT heater are filtered out here.
      // The remaining count sizes the second part of the output.
      int allPanelsCount = allPanels.Count();
      // A new array replaces any earlier list. For example, 2 heaters and 3 panels, one of them
      // used by a PVT heater, give a length of 2 + 2 = 4.
      BuildingInputData.ZonneEnergiesystemen = new ZonneEnergiesystemenZonneEnergiesysteem[solarSystemCount + allPanelsCount];

      // Heaters fill slots 0 to solarSystemCount-1. installationCount already equals
      // solarSystemCount here, so panels continue from the next slot.
      solarSystems.CopyTo(BuildingInputData.ZonneEnergiesystemen, 0);

      if (allPanelsCount > 0)
      {
        foreach (Regelgeving.NTA8800Data.PvModule panel in allPanels)
        {
          // The same condition as the filter above, so every module in allPanels passes it.
          if (!UsedPanelIds.Contains(new System.Guid(panel.Id)))
          {
            // zoek certificaat
            string certificateId = String.Empty;
            if (!String.IsNullOrWhiteSpace(panel.CertificateCode))
            {
              bool isNew = false;
              // Uses the same find-or-add rule as for heaters. A code shared by a heater and a
              // panel gives one certificate whose title and values come from whichever created it.
              BCRGCertificate certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, panel.CertificateCode, out isNew);
              if (isNew)
              {
                certificate.Title = "Opbrengst PV-paneel";
                // The certificate records the panel's watt-peak per square metre under the key
                // "WP/m2".
                certificate.Values.Add("WP/m2", panel.WattPeakPerM2);
              }
              certificateId = certificate.Id.ToString();
            }

            ZonneEnergiesystemenZonneEnergiesysteem solarSystem = new ZonneEnergiesystemenZonneEnergiesysteem();
            solarSystem.id = (installationCount + cOffsetSolar).ToString();
            solarSystem.Omschrijving = panel.Description;
            solarSystem.Oppervlakte = panel.Surface;
            solarSystem.Hellingshoek = XmlExportNTA8800.MakeStringFromDouble(panel.Inclination);
            solarSystem.Orientatie = TranslateOrientation(panel.Orientation, panel.Inclination);
            // A plain PV entry carries only the four panel choice items, in the same order as
            // slots 15 to 18 of a PVT heater.
            solarSystem.ItemsElementName = new ItemsChoiceType1[4];
            solarSystem.Items = new object[4];

            solarSystem.ItemsElementName[0] = ItemsChoiceType1.Spv;
            solarSystem.Items[0] = XmlExportNTA8800.MakeStringFromDouble(panel.WattPeakPerM2);


            TypeOfIntegrationAndVentilationOfSolarPanels BouwIntegratieType3 = panel.TypeOfIntegrationAndVentilationOfSolarPanels;

            solarSystem.ItemsElementName[1] = ItemsChoiceType1.Bouwintegratietype;
            solarSystem.Items[1] = TranslateBuildingIntegration(BouwIntegratieType3);

            solarSystem.ItemsElementName[2] = ItemsChoiceType1.fperf;
            // f_perf is looked up for the same integration type used for Bouwintegratietype, as in
            // the PVT branch.
            solarSystem.Items[2] = Table16_2.f_perf(BouwIntegratieType3);

            solarSystem.ItemsElementName[3] = ItemsChoiceType1.Paneeltype;
            solarSystem.Items[3] = TranslatePanelType(panel.TypeOfPvModule, certificateId);


            // Written straight into the output array, since the copy of the heater entries has
            // already happened.
            BuildingInputData.ZonneEnergiesystemen[installationCount] = solarSystem;

            installationCount++;
          }
        }
      }
    }

    /// <summary>
    /// Maps the collector type to the XML collector type. Vacuum, NoSpectralSelective and Spectral
    /// have their own values; every other type, including any added later, falls back to
    /// Kwaliteitsverklaring.
    /// </summary>
    private static object TranslateCollectorType(Regelgeving.NTA8800Data.SolarWaterHeater solarSystem)
    {
      ZonneEnergiesystemenZonneEnergiesysteemCollectortype result = new ZonneEnergiesystemenZonneEnergiesysteemCollectortype();
      result.Value = CollectortypeEnumeration.Kwaliteitsverklaring;

      switch (solarSystem.TypeOfCollector)
      {
        case Regelgeving.NTA8800Data.TypeOfCollector.Vacuum:
          result.Value = CollectortypeEnumeration.Vacuumbuis;
          break;
        case Regelgeving.NTA8800Data.TypeOfCollector.NoSpectralSelective:
          result.Value = CollectortypeEnumeration.PlaatGeenAfdekking;
          break;
        case Regelgeving.NTA8800Data.TypeOfCollector.Spectral:
          result.Value = CollectortypeEnumeration.PlaatGlasKunstNietSpectraal;
          break;
        default:
          result.Value = CollectortypeEnumeration.Kwaliteitsverklaring;
          break;
      }

      return result;
    }

    /// <summary>
    /// Only the After heater type becomes NaGas. Every other value is exported as Voor.
    /// </summary>
    private static object TranslateSolarHeaterType(Regelgeving.NTA8800Data.SolarWaterHeater solarSystem)
    {
      ZonnecollectorVoorNaVerwarmingEnumeration result = ZonnecollectorVoorNaVerwarmingEnumeration.Voor;

      if (solarSystem.TypeOfSolarWaterHeater == TypeOfSolarWaterHeater.After)
      {
        result = ZonnecollectorVoorNaVerwarmingEnumeration.NaGas;
      }

      return result;
    }

    /// <summary>
    /// A non-blank certificate id always wins and gives Kwaliteitsverklaring with that id.
    /// Otherwise the module type picks the panel type, and types not listed stay Multikristalijn.
    /// </summary>
    private static object TranslatePanelType(TypeOfPvModule typeOfPvModule, string certificateId)
    {
      ZonneEnergiesystemenZonneEnergiesysteemPaneeltype result = new ZonneEnergiesystemenZonneEnergiesysteemPaneeltype();

      if (!String.IsNullOrWhiteSpace(certificateId))
      {
        result.Value = PaneeltypeEnum.Kwaliteitsverklaring;
        result.kwaliteitsverklaring = certificateId;
      }
      else
      {
        result.Value = PaneeltypeEnum.Multikristalijn;
        switch (typeOfPvModule)
        {
          case TypeOfPvModule.MonoSiliciumStandard:
          case TypeOfPvModule.MonoSiliciumEfficiency:
          case TypeOfPvModule.MonoSiliciumHighEfficiency:
          case TypeOfPvModule.MonoSiliconHeteroJunction:
          case TypeOfPvModule.MonoSiliciumHomoJunction:
            result.Value = PaneeltypeEnum.Monokristalijn;
            break;

          case TypeOfPvModule.MultikristallijnDysSilicium:
          case TypeOfPvModule.Perovskite:
          case TypeOfPvModule.OrganisPvModule:
          case TypeOfPvModule.PolyCrystallineSilicon:
          case TypeOfPvModule.TandemMultijunction:
            result.Value = PaneeltypeEnum.Multikristalijn;
            break;

          case TypeOfPvModule.CopperGalliumCellenStandard:
          case TypeOfPvModule.CopperGalliumCellenRendement:
            result.Value = PaneeltypeEnum.KoperGallium;
            break;

          case TypeOfPvModule.AmorphousSiliconSingleJunction:
            result.Value = PaneeltypeEnum.AmorfEnkelvJunctie;
            break;

          case TypeOfPvModule.AmorphousSiliconMultipleJunction:
            result.Value = PaneeltypeEnum.AmorfMultiJunctie;
            break;

          case TypeOfPvModule.CadmiumTelluride:
            result.Value = PaneeltypeEnum.Cadmium;
            break;
        }
      }

      return result;
    }

    /// <summary>
    /// StrongVentilated and ModerateVentilated map to their own values. NotVentilated and any
    /// unlisted value give NietGeventileerd.
    /// </summary>
    private static object TranslateBuildingIntegration(TypeOfIntegrationAndVentilationOfSolarPanels typeOfIntegrationAndVentilationOfSolarPanels)
    {
      ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype result = new ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype();
      result.Value = BouwintegratietypeEnumeration.NietGeventileerd;
      switch (typeOfIntegrationAndVentilationOfSolarPanels)
      {
        case TypeOfIntegrationAndVentilationOfSolarPanels.StrongVentilated:
          result.Value = BouwintegratietypeEnumeration.SterkGeventileerd;
          break;
        case TypeOfIntegrationAndVentilationOfSolarPanels.ModerateVentilated:
          result.Value = BouwintegratietypeEnumeration.MatigGeventileerd;
          break;
        case TypeOfIntegrationAndVentilationOfSolarPanels.NotVentilated:
          result.Value = BouwintegratietypeEnumeration.NietGeventileerd;
          break;
      }

      return result;
    }

    /// <summary>
    /// Most values map to the enumeration of the same name. Industrie maps to Kantoor; Zwembad,
    /// Gymnastiek and Overig map to Sport; Cel and Logies map to the in-building variants. Unlisted
    /// values give Woning.
    /// </summary>
    private static GebruiksfunctieEnumeration TranslateGebruiksfunctie(GebruiksfunctieEnum gebruiksfunctieEnum)
    {
      GebruiksfunctieEnumeration result = GebruiksfunctieEnumeration.Woning; ;
      switch (gebruiksfunctieEnum)
      {
        case GebruiksfunctieEnum.Woning:
          result = GebruiksfunctieEnumeration.Woning;
          break;
        case GebruiksfunctieEnum.Woonwagen:
          result = GebruiksfunctieEnumeration.Woonwagen;
          break;
        case GebruiksfunctieEnum.Kinderopvang:
          result = GebruiksfunctieEnumeration.Kinderopvang;
          break;
        case GebruiksfunctieEnum.Bijeenkomst:
          result = GebruiksfunctieEnumeration.Bijeenkomst;
          break;
        case GebruiksfunctieEnum.Industrie:
          result = GebruiksfunctieEnumeration.Kantoor;
          break;
        case GebruiksfunctieEnum.Cel:
          result = GebruiksfunctieEnumeration.CelInCellengebouw;
          break;
        case GebruiksfunctieEnum.ZorgMetBed:
          result = GebruiksfunctieEnumeration.ZorgMetBed;
          break;
        case GebruiksfunctieEnum.ZorgZonderBed:
          result = GebruiksfunctieEnumeration.ZorgZonderBed;
          break;
        case GebruiksfunctieEnum.Logies:
          result = GebruiksfunctieEnumeration.LogiesInGebouw;
          break;
        case GebruiksfunctieEnum.Zwembad:
          result = GebruiksfunctieEnumeration.Sport;
          break;
        case GebruiksfunctieEnum.Gymnastiek:
          result = GebruiksfunctieEnumeration.Sport;
          break;
        case GebruiksfunctieEnum.Overig:
          result = GebruiksfunctieEnumeration.Sport;
          break;
        case GebruiksfunctieEnum.Onderwijs:
          result = GebruiksfunctieEnumeration.Onderwijs;
          break;
        case GebruiksfunctieEnum.Winkel:
          result = GebruiksfunctieEnumeration.Winkel;
          break;
        case GebruiksfunctieEnum.LogiesNietInGebouw:
          result = GebruiksfunctieEnumeration.LogiesNietInGebouw;
          break;
        default:
          result = GebruiksfunctieEnumeration.Woning;
          break;
      }

      return result;
    }

    /// <summary>
    /// Compass directions map one to one. The starting value of horizontaal is also the result for
    /// Horizontaal and for any value not listed, whatever the inclination.
    /// </summary>
    private static OrientatieEnumeration TranslateOrientation(OrientatieEnum BCBOrientatie, int Inclination)
    {
      OrientatieEnumeration result = OrientatieEnumeration.horizontaal;
      switch (BCBOrientatie)
      {
        case OrientatieEnum.Horizontaal:
          {
            // For example, an inclination of 10 or 350 meets this test. Either way the result is
            // horizontaal, because that is already the starting value.
            if ((Inclination > -15 && Inclination < 15) || (Inclination > 345 && Inclination < 375))
            {
              result = OrientatieEnumeration.horizontaal;
            }
            break;
          }
        case OrientatieEnum.Noord:
          result = OrientatieEnumeration.N;
          break;
        case OrientatieEnum.Noordoost:
          result = OrientatieEnumeration.NO;
          break;
        case OrientatieEnum.Oost:
          result = OrientatieEnumeration.O;
          break;
        case OrientatieEnum.Zuidoost:
          result = OrientatieEnumeration.ZO;
          break;
        case OrientatieEnum.Zuid:
          result = OrientatieEnumeration.Z;
          break;
        case OrientatieEnum.Zuidwest:
          result = OrientatieEnumeration.ZW;
          break;
        case OrientatieEnum.West:
          result = OrientatieEnumeration.W;
          break;
        case OrientatieEnum.Noordwest:
          result = OrientatieEnumeration.NW;
          break;
      }

      return result;
    }

    /// <summary>
    /// Each listed carrier has an explicit mapping. Heat network and external heat both give
    /// warmte, the two cold carriers give koude, NoPreference gives gas, and any unlisted value
    /// falls back to biomassa.
    /// </summary>
    private static EnergiedragerEnumeration TranslateEnergycarrier(Regelgeving.NTA8800Data.EnergyCarrierEnum EnergycarrierNTA)
    {
      EnergiedragerEnumeration result = EnergiedragerEnumeration.biomassa;

      switch (EnergycarrierNTA)
      {
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.Electricity:
          result = EnergiedragerEnumeration.elektriciteit;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.Gas:
          result = EnergiedragerEnumeration.gas;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.Oil:
          result = EnergiedragerEnumeration.olie;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.OtherBiomass:
          result = EnergiedragerEnumeration.biomassa_activiteitenbesluit;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.Wood:
          result = EnergiedragerEnumeration.biomassa_bijlage_r;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.Pellets:
          result = EnergiedragerEnumeration.biomassa;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.ExternalHeat:
          result = EnergiedragerEnumeration.warmte;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.HeatNetwork:
          result = EnergiedragerEnumeration.warmte;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.ExternalCold:
          result = EnergiedragerEnumeration.koude;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.ColdNetwork:
          result = EnergiedragerEnumeration.koude;
          break;
        case Regelgeving.NTA8800Data.EnergyCarrierEnum.NoPreference:
          result = EnergiedragerEnumeration.gas;
          break;
      }
      return result;
    }

    /// <summary>
    /// Checks run in a fixed order. First, heat network or external heat always gives
    /// ExterneWarmte. Next, a wood or pellet carrier with a heater type uses that heater type.
    /// Otherwise the generator type decides, and the boiler type refines the oil and boiler cases.
    /// Unmatched combinations give Onbekend.
    /// </summary>
    private static HoofdtypeVerwarmingstoestelEnumeration TranslatePrimairyHeater(HeatingGeneratorTypeEnum generatorType, HeatingBoilerTypeEnum boilerType, HeaterTypeEnum heaterType, EnergyCarrierEnum carrier)
    {
      HoofdtypeVerwarmingstoestelEnumeration result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;

      if (carrier == EnergyCarrierEnum.HeatNetwork || carrier == EnergyCarrierEnum.ExternalHeat)
      {
        result = HoofdtypeVerwarmingstoestelEnumeration.ExterneWarmte;
      }
      else
      {
        // Both conditions are needed. A wood or pellet carrier with no heater type, or a heater
        // type on another carrier, falls through to the generator switch.
        if (heaterType != HeaterTypeEnum.None && (carrier == EnergyCarrierEnum.Pellets || carrier == EnergyCarrierEnum.Wood))
        {
          switch (heaterType)
          {
            case HeaterTypeEnum.FreestandingWoodenBurner:
              result = HoofdtypeVerwarmingstoestelEnumeration.VrijstaandeHoutkachel;
              break;
            case HeaterTypeEnum.InsetWoodenBurner:
              result = HoofdtypeVerwarmingstoestelEnumeration.InbouwInzetkachel;
              break;
            case HeaterTypeEnum.AccumulatingHeater:
              result = HoofdtypeVerwarmingstoestelEnumeration.AccumulerendToestel;
              break;
            case HeaterTypeEnum.PelletsHeater:
              result = HoofdtypeVerwarmingstoestelEnumeration.Pelletkachel;
              break;
            case HeaterTypeEnum.ManuallyHeatedboiler:
              result = HoofdtypeVerwarmingstoestelEnumeration.HandgestookteKetel;
              break;
            case HeaterTypeEnum.AutomaticHeatedBoiler:
              result = HoofdtypeVerwarmingstoestelEnumeration.AutomatischGestookteKetel;
              break;
            case HeaterTypeEnum.None:
              result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
              break;
          }
        }
        else
        {
          switch (generatorType)
          {
            case HeatingGeneratorTypeEnum.Electric:
              result = HoofdtypeVerwarmingstoestelEnumeration.LokaalCentraalElektrisch;
              break;
            case HeatingGeneratorTypeEnum.BatchGasFlowing:
              result = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasMetAfvoer;
              break;
            case HeatingGeneratorTypeEnum.BatchGasNonFlowing:
              result = HoofdtypeVerwarmingstoestelEnumeration.LokaalGasZonderAfvoer;
              break;

            case HeatingGeneratorTypeEnum.BatchOilFlowing:
              // Oil flowing generators map to the air variants of the boiler classes, for example
              // Hr107 becomes HR107Lucht.
              switch (boilerType)
              {
                case HeatingBoilerTypeEnum.Conventional:
                  result = HoofdtypeVerwarmingstoestelEnumeration.ConventioneelLucht;
                  break;
                case HeatingBoilerTypeEnum.Vr:
                  result = HoofdtypeVerwarmingstoestelEnumeration.VRLucht;
                  break;
                case HeatingBoilerTypeEnum.Hr100:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR100Lucht;
                  break;
                case HeatingBoilerTypeEnum.Hr104:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR104Lucht;
                  break;
                case HeatingBoilerTypeEnum.Hr107:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR107Lucht;
                  break;
                default:
                  result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                  break;
              }
              break;
            case HeatingGeneratorTypeEnum.BatchBoiler:
              // Batch boilers use the same boiler classes without the air suffix, for example
              // Hr104 becomes HR104.
              switch (boilerType)
              {
                case HeatingBoilerTypeEnum.Conventional:
                  result = HoofdtypeVerwarmingstoestelEnumeration.Conventioneel;
                  break;
                case HeatingBoilerTypeEnum.Vr:
                  result = HoofdtypeVerwarmingstoestelEnumeration.VR;
                  break;
                case HeatingBoilerTypeEnum.Hr100:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR100;
                  break;
                case HeatingBoilerTypeEnum.Hr104:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR104;
                  break;
                case HeatingBoilerTypeEnum.Hr107:
                  result = HoofdtypeVerwarmingstoestelEnumeration.HR107;
                  break;
                default:
                  result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
                  break;
              }
              break;

            case HeatingGeneratorTypeEnum.Chp:
              result = HoofdtypeVerwarmingstoestelEnumeration.WKK;
              break;
            case HeatingGeneratorTypeEnum.HeatPump:
              // For a heat pump, only the gas carrier gives a gas heat pump. Electricity, oil or
              // any other carrier gives an electric one.
              if (carrier == EnergyCarrierEnum.Gas)
              {
                result = HoofdtypeVerwarmingstoestelEnumeration.GasWarmtepomp;
              }
              else
              {
                result = HoofdtypeVerwarmingstoestelEnumeration.ElektrischeWarmtepomp;
              }
              break;
            case HeatingGeneratorTypeEnum.Sorption:
              result = HoofdtypeVerwarmingstoestelEnumeration.Absorptiewarmtepomp;
              break;
            default:
              result = HoofdtypeVerwarmingstoestelEnumeration.Onbekend;
              break;
          }
        }
      }

      return result;
    }

    #endregion
  }
}
