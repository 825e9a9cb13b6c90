// ***********************************************
// **                  XMLv42                   **
// ***********************************************

namespace Regelgeving
{
  namespace Export
  {
    namespace GeneriekeXML42
    {
      using Regelgeving.Export.GeneriekeXMLBeperkt;
      using Regelgeving.Export.XMLSpecifiek;
      using System;
      using System.Collections.Generic;
      using System.Linq;
      using System.Xml.Schema;
      using System.Xml.Serialization;

      internal static partial class XMLv42
      {
        /// <summary>
        /// Maps NTA 8800 building data onto export structures: a Monitoring90 schema and an
        /// energy-performance XML. It translates usage functions and building sub-types into schema
        /// enum items and looks up label thresholds per usage function. It classifies a BENG2 value
        /// into a label class, either against a threshold dictionary using the same label keys or
        /// against fixed limits. FillBuildingInputData hands the shared certificate list by
        /// reference to the installation and architectural fillers. FillCertificates copies a
        /// certificate list into the quality declarations, and FillBuildingResults copies computed
        /// results, spreading yearly renewable totals evenly over twelve months.
        /// </summary>
        private static double DetermineLabelThreshold(string label, GebruiksfunctieEnum function)
        {
          // Returned unchanged for any usage function without a case below, so such functions get
          // 1000 for every label.
          double result = 1000;

          switch (function)
          {
            case GebruiksfunctieEnum.Eengezinswoning:
            case GebruiksfunctieEnum.OverigeGebruiksfunctie:
            case GebruiksfunctieEnum.Meergezinswoning:
              // Labels match exact lowercase strings from "g" down to "a5"; an unknown label falls
              // through to 1000, the same as "g". Limits fall as the label improves: "c" gives
              // 250, "b" 190. Here "a4" and "a5" are both 0.
              result = label == "g" ? 1000 : label == "f" ? 380 : label == "e" ? 335 : label == "d" ? 290 : label == "c" ? 250 : label == "b" ? 190 : label == "a" ? 160 : label == "a1" ? 105 : label == "a2" ? 75 : label == "a3" ? 50 : label == "a4" ? 0 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Kantoorfunctie:
              // Same label chain with office limits, e.g. "a2" gives 120 and only "a5" gives 0.
              result = label == "g" ? 1000 : label == "f" ? 300 : label == "e" ? 275 : label == "d" ? 250 : label == "c" ? 225 : label == "b" ? 200 : label == "a" ? 180 : label == "a1" ? 160 : label == "a2" ? 120 : label == "a3" ? 80 : label == "a4" ? 40 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.GezondheidszorgfunctieAuto:
              result = label == "g" ? 1000 : label == "f" ? 385 : label == "e" ? 335 : label == "d" ? 320 : label == "c" ? 285 : label == "b" ? 255 : label == "a" ? 230 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Logiesfunctie:
              result = label == "g" ? 1000 : label == "f" ? 445 : label == "e" ? 405 : label == "d" ? 365 : label == "c" ? 330 : label == "b" ? 290 : label == "a" ? 265 : label == "a1" ? 220 : label == "a2" ? 165 : label == "a3" ? 110 : label == "a4" ? 55 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.GroepsaccommodatieOpvang:
              result = label == "g" ? 1000 : label == "f" ? 395 : label == "e" ? 360 : label == "d" ? 330 : label == "c" ? 295 : label == "b" ? 260 : label == "a" ? 235 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Samenkomstfunctie:
              result = label == "g" ? 1000 : label == "f" ? 355 : label == "e" ? 325 : label == "d" ? 295 : label == "c" ? 260 : label == "b" ? 230 : label == "a" ? 210 : label == "a1" ? 180 : label == "a2" ? 135 : label == "a3" ? 90 : label == "a4" ? 45 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Winkelfunctie:
              result = label == "g" ? 1000 : label == "f" ? 715 : label == "e" ? 655 : label == "d" ? 595 : label == "c" ? 530 : label == "b" ? 470 : label == "a" ? 430 : label == "a1" ? 360 : label == "a2" ? 270 : label == "a3" ? 180 : label == "a4" ? 90 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.GezondheidszorgfunktieHuisH:
              result = label == "g" ? 1000 : label == "f" ? 475 : label == "e" ? 435 : label == "d" ? 395 : label == "c" ? 355 : label == "b" ? 315 : label == "a" ? 285 : label == "a1" ? 240 : label == "a2" ? 180 : label == "a3" ? 120 : label == "a4" ? 60 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Cellenfunctie:
            // These two functions share one table, so their limits are identical.
            case GebruiksfunctieEnum.Bijeenkomstfunctie:
              result = label == "g" ? 1000 : label == "f" ? 260 : label == "e" ? 240 : label == "d" ? 215 : label == "c" ? 195 : label == "b" ? 170 : label == "a" ? 155 : label == "a1" ? 140 : label == "a2" ? 105 : label == "a3" ? 70 : label == "a4" ? 35 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.Onderwijsfunctie:
              result = label == "g" ? 1000 : label == "f" ? 385 : label == "e" ? 355 : label == "d" ? 320 : label == "c" ? 285 : label == "b" ? 255 : label == "a" ? 230 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
              break;
            case GebruiksfunctieEnum.SportfunktieSporthal:
              result = label == "g" ? 1000 : label == "f" ? 500 : label == "e" ? 455 : label == "d" ? 415 : label == "c" ? 370 : label == "b" ? 330 : label == "a" ? 300 : label == "a1" ? 240 : label == "a2" ? 180 : label == "a3" ? 120 : label == "a4" ? 60 : label == "a5" ? 0 : 1000;
              break;
          }

          return result;
        }

        /// <summary>
        /// Matches the exact, case-sensitive sub-type text. Any unmatched text, including null or
        /// an empty string, keeps the default Item8, which is also the explicit result for "hoek
        /// dak vloer".
        /// </summary>
        private static Monitoring90.TypeBuildingSupplement TranslateBuildingCategorySupplement(string mainSubType)
        {
          Monitoring90.TypeBuildingSupplement result = Monitoring90.TypeBuildingSupplement.Item8;
          if (mainSubType == "tussen midden")
            result = Monitoring90.TypeBuildingSupplement.Item5;
          else if (mainSubType == "tussen vloer")
            result = Monitoring90.TypeBuildingSupplement.Item6;
          else if (mainSubType == "tussen dak")
            result = Monitoring90.TypeBuildingSupplement.Item4;
          else if (mainSubType == "tussen dak vloer")
            result = Monitoring90.TypeBuildingSupplement.Item7;
          else if (mainSubType == "hoek midden")
            result = Monitoring90.TypeBuildingSupplement.Item2;
          else if (mainSubType == "hoek vloer")
            result = Monitoring90.TypeBuildingSupplement.Item3;
          else if (mainSubType == "hoek dak")
            result = Monitoring90.TypeBuildingSupplement.Item1;
          else if (mainSubType == "hoek dak vloer")
            result = Monitoring90.TypeBuildingSupplement.Item8;
          return result;
        }

        /// <summary>
        /// Only single-family dwellings look at the building geometry. Meergezinswoning gives
        /// Item16 and OverigeGebruiksfunctie gives Item14. Every other function keeps Item1.
        /// </summary>
        private static Monitoring90.TypeBuilding TranslateBuildingCategory(Regelgeving.NTA8800Data.NTA8800Building building, string mainType, GebruiksfunctieEnum mainFunction)
        {
          Monitoring90.TypeBuilding result = Monitoring90.TypeBuilding.Item1;
          if (mainFunction == GebruiksfunctieEnum.Eengezinswoning)
          {
            if (building.BuildingLayer == NTA8800Data.BuildingLayerEnum.Horizontaal)
            {
              // In this branch mainType must not be null, since Contains is called on it. Any type
              // text containing "onzelfstandig" gives Item8, otherwise Item7.
              if (mainType.Contains("onzelfstandig"))
                result = Monitoring90.TypeBuilding.Item8;
              else
                result = Monitoring90.TypeBuilding.Item7;
            }
            else
            {
              // A position other than Tussen, Hoek or Geheel_A leaves the default Item1, the same
              // result as Tussen.
              if (building.BuildingPosition == NTA8800Data.BuildingPositionEnum.Tussen)
                result = Monitoring90.TypeBuilding.Item1;
              else if (building.BuildingPosition == NTA8800Data.BuildingPositionEnum.Hoek)
                result = Monitoring90.TypeBuilding.Item2;
              else if (building.BuildingPosition == NTA8800Data.BuildingPositionEnum.Geheel_A)
                result = Monitoring90.TypeBuilding.Item3;
            }
          }
          else if (mainFunction == GebruiksfunctieEnum.Meergezinswoning)
            result = Monitoring90.TypeBuilding.Item16;
          else if (mainFunction == GebruiksfunctieEnum.OverigeGebruiksfunctie)
            result = Monitoring90.TypeBuilding.Item14;

          return result;
        }

        /// <summary>
        /// Tests thresholds from the strictest key ("a5") upward and returns the first class whose
        /// limit Beng2 does not exceed. Because the test is &lt;=, a value exactly on a limit gets
        /// the better class. Class names are shifted against the keys: "a5" yields A, "a4" yields
        /// A1, and so on up to "a", which yields A5. The dictionary needs all keys from "a5" to
        /// "f", otherwise a KeyNotFoundException is thrown; "g" is never read. Above "f", or for
        /// NaN where every comparison fails, the result is G. Example with the dwelling limits and
        /// Beng2 = 200: above "b" (190), not above "c" (250), so C.
        /// </summary>
        private static Monitoring90.Class DetermineLabelClass(Dictionary<string, double> LabelThresholds, double Beng2)
        {
          Monitoring90.Class result = Monitoring90.Class.G;

          // When "a4" and "a5" share a limit, as the dwelling table does at 0, every value up to
          // that limit becomes A and A1 is never returned.
          if (Beng2 <= LabelThresholds["a5"])
            result = Monitoring90.Class.A;
          else if (Beng2 <= LabelThresholds["a4"])
            result = Monitoring90.Class.A1;
          else if (Beng2 <= LabelThresholds["a3"])
            result = Monitoring90.Class.A2;
          else if (Beng2 <= LabelThresholds["a2"])
            result = Monitoring90.Class.A3;
          else if (Beng2 <= LabelThresholds["a1"])
            result = Monitoring90.Class.A4;
          else if (Beng2 <= LabelThresholds["a"])
            result = Monitoring90.Class.A5;
          else if (Beng2 <= LabelThresholds["b"])
            result = Monitoring90.Class.B;
          else if (Beng2 <= LabelThresholds["c"])
            result = Monitoring90.Class.C;
          else if (Beng2 <= LabelThresholds["d"])
            result = Monitoring90.Class.D;
          else if (Beng2 <= LabelThresholds["e"])
            result = Monitoring90.Class.E;
          else if (Beng2 <= LabelThresholds["f"])
            result = Monitoring90.Class.F;

          return result;
        }

        /// <summary>
        /// Fixed limits equal to the dwelling table of DetermineLabelThreshold, but this overload
        /// never returns Class.A. A value of 0 or below gives A1, where the dictionary overload
        /// with dwelling limits gives A. Example: Beng2 = 120 is above 105 and not above 160, so
        /// A5. NaN passes no test and gives G.
        /// </summary>
        private static Monitoring90.Class DetermineLabelClass(double Beng2)
        {
          Monitoring90.Class result = Monitoring90.Class.G;

          if (Beng2 <= 0)
            result = Monitoring90.Class.A1;
          else if (Beng2 <= 50)
            result = Monitoring90.Class.A2;
          else if (Beng2 <= 75)
            result = Monitoring90.Class.A3;
          else if (Beng2 <= 105)
            result = Monitoring90.Class.A4;
          else if (Beng2 <= 160)
            result = Monitoring90.Class.A5;
          else if (Beng2 <= 190)
            result = Monitoring90.Class.B;
          else if (Beng2 <= 250)
            result = Monitoring90.Class.C;
          else if (Beng2 <= 290)
            result = Monitoring90.Class.D;
          else if (Beng2 <= 335)
            result = Monitoring90.Class.E;
          else if (Beng2 <= 380)
            result = Monitoring90.Class.F;

          return result;
        }

        /// <summary>
        /// The dwelling functions and any function without a case keep the default Item1, the same
        /// item that Kantoorfunctie maps to explicitly.
        /// </summary>
        private static Monitoring90.Application TranslateUseType(GebruiksfunctieEnum Function)
        {
          Monitoring90.Application result = Monitoring90.Application.Item1;

          switch (Function)
          {
            case GebruiksfunctieEnum.GezondheidszorgfunctieAuto:
              result = Monitoring90.Application.Item4;
              break;
            case GebruiksfunctieEnum.Logiesfunctie:
              result = Monitoring90.Application.Item13;
              break;
            case GebruiksfunctieEnum.SportfunktieSporthal:
              result = Monitoring90.Application.Item11;
              break;
            case GebruiksfunctieEnum.Samenkomstfunctie:
              result = Monitoring90.Application.Item3;
              break;
            case GebruiksfunctieEnum.Winkelfunctie:
              result = Monitoring90.Application.Item2;
              break;
            case GebruiksfunctieEnum.Kantoorfunctie:
              result = Monitoring90.Application.Item1;
              break;
            case GebruiksfunctieEnum.Onderwijsfunctie:
              result = Monitoring90.Application.Item9;
              break;
            case GebruiksfunctieEnum.GroepsaccommodatieOpvang:
              result = Monitoring90.Application.Item6;
              break;
            case GebruiksfunctieEnum.Cellenfunctie:
            case GebruiksfunctieEnum.Bijeenkomstfunctie:
              result = Monitoring90.Application.Item7;
              break;
            case GebruiksfunctieEnum.GezondheidszorgfunktieHuisH:
              result = Monitoring90.Application.Item10;
              break;
          }

          return result;
        }

        /// <summary>
        /// Replaces the quality declarations with a new array sized to the list, so an empty list
        /// exports an empty array and earlier entries are dropped. Entries keep the list order.
        /// Each certificate's Values become name/value pairs in the order its key collection
        /// enumerates.
        /// </summary>
        internal static void FillCertificates(Energieprestatie energyPrestationExportData, NTA8800Data.NTA8800Building NTABuilding, List<BCRGCertificate> UsedCertificates)
        {
          energyPrestationExportData.Kwaliteitsverklaringen = new KwaliteitsverklaringenKwaliteitsverklaring[UsedCertificates.Count];
          int certCounter = 0;
          foreach (BCRGCertificate cert in UsedCertificates)
          {
            energyPrestationExportData.Kwaliteitsverklaringen[certCounter] = new KwaliteitsverklaringenKwaliteitsverklaring();
            energyPrestationExportData.Kwaliteitsverklaringen[certCounter].id = cert.Id.ToString();
            energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Titel = cert.Title;
            energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Documentnummer = cert.DocumentId;
            // Sized from Values.Count before the loop, so valCounter ends exactly at the array
            // length when every key is visited once.
            energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Waardes = new KwaliteitsverklaringenKwaliteitsverklaringWaarde[cert.Values.Count];
            int valCounter = 0;
            foreach (string key in cert.Values.Keys)
            {
              energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Waardes[valCounter] = new KwaliteitsverklaringenKwaliteitsverklaringWaarde();
              energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Waardes[valCounter].naam = key;
              energyPrestationExportData.Kwaliteitsverklaringen[certCounter].Waardes[valCounter].Value = cert.Values[key];
              valCounter++;
            }
            certCounter++;
          }
        }

        /// <summary>
        /// Installations are filled before the architectural data. Both receive the same
        /// certificate list by reference, so either may extend or replace it before
        /// FillCertificates uses it.
        /// </summary>
        internal static void FillBuildingInputData(GebouwInvoer BuildingInputData, NTA8800Data.NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
          FillInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
          FillArchitectural(BuildingInputData, NTA, ref UsedCertificates);
        }

        /// <summary>
        /// Overwrites Informatief and Energie with new objects, so values set on them earlier are
        /// lost.
        /// </summary>
        internal static void FillBuildingResults(GebouwResultaten BuildingResultData, NTA8800Data.NTA8800Building NTA)
        {
          BuildingResultData.Informatief = new Informatief();
          // The totals add up every element of the result arrays.
          BuildingResultData.Informatief.TotaleCO2Emissie = NTA.Results.CO2_Tot.Sum();
          // Produced electricity counts both the EPus and the nEPus electricity results.
          BuildingResultData.Informatief.GeproduceerdeElectriciteit = NTA.Results.E_pr_EPus_el.Sum() + NTA.Results.E_pr_nEPus_el.Sum();
          // Reads A_g through the CommonData.Building view of the object. If NTA8800Building
          // declares its own A_g, the cast picks the base-class member instead.
          BuildingResultData.Gebruiksoppervlakte = ((CommonData.Building)NTA).A_g;
          BuildingResultData.Verliesoppervlakte = NTA.A_ls;
          BuildingResultData.Energie = new Energie();
          BuildingResultData.Energie.EnergiebehoefteIndicator = NTA.Results.Ewe_HC_nd_ventsysC1;
          // The regular and the EMG fossil primary energy indicator are given the same result
          // value.
          BuildingResultData.Energie.PrimaireFossieleEnergieIndicator = NTA.Results.Ewe_PTot;
          BuildingResultData.Energie.PrimaireFossieleEnergieIndicatorEMG = NTA.Results.Ewe_PTot;
          BuildingResultData.Energie.AandeelHernieuwbareEnergie = NTA.Results.RER_PrenTot;
          BuildingResultData.Energie.WarmtebehoefteGebouw = NTA.Results.E_H_nd;
          BuildingResultData.Energie.Energiebehoefte = NTA.Results.E_Tot.Sum();
          BuildingResultData.Energie.KarakteristiekePrimaireFossieleEnergiegebruik = NTA.Results.E_PTot.Sum();
          // Written as a string through the shared formatter rather than as a number, unlike the
          // fields above.
          BuildingResultData.Energie.HernieuwbareEnergie = Regelgeving.Export.XMLSpecifiek.XmlExportNTA8800.MakeStringFromDouble(NTA.Results.E_Pren_Tot);
          // The yearly renewable heating total is spread evenly over twelve months, e.g. 1200
          // gives 100 per month. Cooling, tap water and electricity below follow the same pattern.
          double verw = NTA.Results.E_Pren_H / 12;
          double[] verwVals = new double[] { verw, verw, verw, verw, verw, verw, verw, verw, verw, verw, verw, verw };
          BuildingResultData.Energie.HernieuwbareEnergieVerwarming = Regelgeving.Export.XMLSpecifiek.XmlExportNTA8800.CreateMonthlyValuesStr(verwVals);
          double koel = NTA.Results.E_Pren_C / 12;
          double[] koelVals = new double[] { koel, koel, koel, koel, koel, koel, koel, koel, koel, koel, koel, koel };
          BuildingResultData.Energie.HernieuwbareEnergieKoeling = Regelgeving.Export.XMLSpecifiek.XmlExportNTA8800.CreateMonthlyValuesStr(koelVals);
          double tap = NTA.Results.E_Pren_W / 12;
          double[] tapVals = new double[] { tap, tap, tap, tap, tap, tap, tap, tap, tap, tap, tap, tap };
          BuildingResultData.Energie.HernieuwbaarEnergieTapwater = Regelgeving.Export.XMLSpecifiek.XmlExportNTA8800.CreateMonthlyValuesStr(tapVals);
          double elec = NTA.Results.E_Pren_el / 12;
          double[] elecVals = new double[] { elec, elec, elec, elec, elec, elec, elec, elec, elec, elec, elec, elec };
          BuildingResultData.Energie.HernieuwbaarOpgewekteElektriciteit = Regelgeving.Export.XMLSpecifiek.XmlExportNTA8800.CreateMonthlyValuesStr(elecVals);
          // Exports exactly one energy carrier entry. It has an empty withdrawn-energy array, zero
          // avoided-energy month values formatted with no decimals, and zero specific use per m2.
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager = new EnergiePrimaireEnergiePerEnergieDrager[1];
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0] = new EnergiePrimaireEnergiePerEnergieDrager();
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].AfgenomenPrimaireEnergiePerEnergiedrager = new EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager[0];
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieWarmteKoude = XmlExportNTA8800.CreateMonthlyValuesStr(0d, decimals: 0);
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteit = XmlExportNTA8800.CreateMonthlyValuesStr(0d, decimals: 0);
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteitEigenGebruik = XmlExportNTA8800.CreateMonthlyValuesStr(0d, decimals: 0);
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekElectriciteitsgebruikPerm2 = 0d;
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikWarmteKoudeOverigPerm2 = 0d;
          BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikOverigPerm2 = 0d;
        }
      }
    }
  }
}
