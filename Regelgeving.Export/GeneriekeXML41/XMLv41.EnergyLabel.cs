/*
 * Maps NTA 8800 calculation data onto the generic XML 4.1 energy-performance export and the
 * Monitoring 8.0 code lists. Private lookups turn a use function, building position, label string
 * or Beng2 value into enum codes or numeric thresholds. They use chained comparisons where the
 * first match wins, and a fixed fallback when nothing matches. The internal fill methods write
 * into export objects passed in by the caller: FillBuildingInputData passes the certificate list
 * by reference to FillInstallations and then FillArchitectural, FillCertificates copies such a
 * list into the export, and FillBuildingResults copies totals and evenly split monthly renewable
 * figures from the building's results. The lookups keep no state, and FillCertificates and
 * FillBuildingResults replace the sections they write rather than merging into them.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Regelgeving.NTA8800Data;
using Regelgeving.Export;
using Regelgeving.Export.Monitoring80;
using DhGebouwModel;

namespace Regelgeving.Export.GeneriekeXML41
{
    /// <summary>
    /// Contains methods to Fill The XML-41 standardexport
    /// </summary>
    internal static partial class XMLv41
    {
        #region Fill Methods

        /// <summary>
        /// Returns the upper limit for a label under a use function, taken from a per-function
        /// table. The label must be one of the lowercase strings "g", "f" to "a", or "a1" to "a5",
        /// matched exactly. Any other label, including upper case or null (== does not throw on
        /// null), and any use function without a case here, yields 1000, the same value as "g".
        /// Example: Kantoorfunctie with "c" gives 530, while Woonfunctie with "c" gives 250.
        /// </summary>
        private static double DetermineLabelThreshold(string label, GebruiksfunctieEnum function)
        {
            double value = 1000;
            switch (function)
            {
                // These three functions share one table; in it "a4" and "a5" are both 0, so a
                // value of 0 or below meets both limits.
                case GebruiksfunctieEnum.Woonfunctie:
                case GebruiksfunctieEnum.Logiesfunctie:
                case GebruiksfunctieEnum.BijeenkomstfunctieGroot:
                    value = label == "g" ? 1000 : label == "f" ? 380 : label == "e" ? 335 : label == "d" ? 290 : label == "c" ? 250 : label == "b" ? 190 :
                    label == "a" ? 160 : label == "a1" ? 105 : label == "a2" ? 75 : label == "a3" ? 50 : label == "a4" ? 0 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 300 : label == "e" ? 275 : label == "d" ? 250 : label == "c" ? 225 : label == "b" ? 200 :
                    label == "a" ? 180 : label == "a1" ? 160 : label == "a2" ? 120 : label == "a3" ? 80 : label == "a4" ? 40 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 385 : label == "e" ? 335 : label == "d" ? 320 : label == "c" ? 285 : label == "b" ? 255 :
                    label == "a" ? 230 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.CelfunctieOfOverigeBijeenkomstfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 445 : label == "e" ? 405 : label == "d" ? 365 : label == "c" ? 330 : label == "b" ? 290 :
                    label == "a" ? 265 : label == "a1" ? 220 : label == "a2" ? 165 : label == "a3" ? 110 : label == "a4" ? 55 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.SportfunctieOfKinderdagverblijffunctie:
                    value = label == "g" ? 1000 : label == "f" ? 395 : label == "e" ? 360 : label == "d" ? 330 : label == "c" ? 295 : label == "b" ? 260 :
                    label == "a" ? 235 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.Winkelfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 355 : label == "e" ? 325 : label == "d" ? 295 : label == "c" ? 260 : label == "b" ? 230 :
                    label == "a" ? 210 : label == "a1" ? 180 : label == "a2" ? 135 : label == "a3" ? 90 : label == "a4" ? 45 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 715 : label == "e" ? 655 : label == "d" ? 595 : label == "c" ? 530 : label == "b" ? 470 :
                    label == "a" ? 430 : label == "a1" ? 360 : label == "a2" ? 270 : label == "a3" ? 180 : label == "a4" ? 90 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.TerreinmetGebouwOfToeslagop:
                    value = label == "g" ? 1000 : label == "f" ? 475 : label == "e" ? 435 : label == "d" ? 395 : label == "c" ? 355 : label == "b" ? 315 :
                    label == "a" ? 285 : label == "a1" ? 240 : label == "a2" ? 180 : label == "a3" ? 120 : label == "a4" ? 60 : label == "a5" ? 0 : 1000;
                    break;
                // Industiefunctie, GroteBedrijfshallen and Overig share one table, the lowest "f"
                // limit (260) of all the tables here.
                case GebruiksfunctieEnum.Industiefunctie:
                case GebruiksfunctieEnum.GroteBedrijfshallen:
                case GebruiksfunctieEnum.Overig:
                    value = label == "g" ? 1000 : label == "f" ? 260 : label == "e" ? 240 : label == "d" ? 215 : label == "c" ? 195 : label == "b" ? 170 :
                    label == "a" ? 155 : label == "a1" ? 140 : label == "a2" ? 105 : label == "a3" ? 70 : label == "a4" ? 35 : label == "a5" ? 0 : 1000;
                    break;
                // Celfunctie uses the Gezondheidszorgfunctie numbers except for "e", which is 355
                // here against 335 there.
                case GebruiksfunctieEnum.Celfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 385 : label == "e" ? 355 : label == "d" ? 320 : label == "c" ? 285 : label == "b" ? 255 :
                    label == "a" ? 230 : label == "a1" ? 200 : label == "a2" ? 150 : label == "a3" ? 100 : label == "a4" ? 50 : label == "a5" ? 0 : 1000;
                    break;
                case GebruiksfunctieEnum.Bibliotheekfunctie:
                    value = label == "g" ? 1000 : label == "f" ? 500 : label == "e" ? 455 : label == "d" ? 415 : label == "c" ? 370 : label == "b" ? 330 :
                    label == "a" ? 300 : label == "a1" ? 240 : label == "a2" ? 180 : label == "a3" ? 120 : label == "a4" ? 60 : label == "a5" ? 0 : 1000;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Translate a description of building category into a monitoring 8.0 format
        /// </summary>
        /// <param name="mainSubType"></param>
        /// <returns></returns>
        private static TypeBuildingSupplement TranslateBuildingCategorySupplement(string mainSubType)
        {
            // Starts at Item8, which is also the code for "hoek dak vloer", so an unrecognised or
            // null description comes out the same as that explicit case.
            var translatedBuildingSupplement = TypeBuildingSupplement.Item8;

            // Descriptions are compared with ==, so they must match exactly, including case and
            // single spaces; "tussen" descriptions map to Item4 to Item7 and "hoek" ones to Item1
            // to Item3 and Item8.
            if (mainSubType == "tussen midden")
                translatedBuildingSupplement = TypeBuildingSupplement.Item5;
            else if (mainSubType == "tussen vloer")
                translatedBuildingSupplement = TypeBuildingSupplement.Item6;
            else if (mainSubType == "tussen dak")
                translatedBuildingSupplement = TypeBuildingSupplement.Item4;
            else if (mainSubType == "tussen dak vloer")
                translatedBuildingSupplement = TypeBuildingSupplement.Item7;
            else if (mainSubType == "hoek midden")
                translatedBuildingSupplement = TypeBuildingSupplement.Item2;
            else if (mainSubType == "hoek vloer")
                translatedBuildingSupplement = TypeBuildingSupplement.Item3;
            else if (mainSubType == "hoek dak")
                translatedBuildingSupplement = TypeBuildingSupplement.Item1;
            else if (mainSubType == "hoek dak vloer")
                translatedBuildingSupplement = TypeBuildingSupplement.Item8;

            return translatedBuildingSupplement;
        }


        /// <summary>
        /// Translate a description of building category into a monitoring 8.0 format
        /// </summary>
        /// <param name="mainType"></param>
        /// <returns></returns>
        private static TypeBuilding TranslateBuildingCategory(NTA8800Building building, string mainType, GebruiksfunctieEnum mainFunction)
        {
            // Item1 is both the code given to Vrijstaande_woning and the fallback. A Woonfunctie
            // building with an unlisted position gets it, and so does every function other than
            // Woonfunctie, Logiesfunctie and BijeenkomstfunctieGroot.
            var translatedBuilding = TypeBuilding.Item1;

            // Only the Woonfunctie branch reads building or mainType, so for other functions
            // either may be null without harm.
            if (mainFunction == GebruiksfunctieEnum.Woonfunctie)
            {
                // The split-level check runs before the position checks, so a SplitLevelVariant2
                // dwelling gets Item7 or Item8 whatever its BuildingPosition is.
                if (building.BuildingLayer == BuildingLayerEnum.SplitLevelVariant2)
                {
                    // Substring test, case-sensitive: any mainType containing "onzelfstandig"
                    // anywhere selects Item8, anything else Item7; a null mainType throws here.
                    if (mainType.Contains("onzelfstandig"))
                        translatedBuilding = TypeBuilding.Item8;
                    else
                        translatedBuilding = TypeBuilding.Item7;

                }
                else if (building.BuildingPosition == BuildingPositionEnum.Vrijstaande_woning)
                    translatedBuilding = TypeBuilding.Item1;
                else if (building.BuildingPosition == BuildingPositionEnum.Hoekwoning)
                    translatedBuilding = TypeBuilding.Item2;
                else if (building.BuildingPosition == BuildingPositionEnum.Tussenwoning)
                    translatedBuilding = TypeBuilding.Item3;
            }
            else if (mainFunction == GebruiksfunctieEnum.Logiesfunctie)
            {
                // Logiesfunctie always gets Item16, and the building's layer and position are not
                // consulted.
                translatedBuilding = TypeBuilding.Item16;
            }
            else if (mainFunction == GebruiksfunctieEnum.BijeenkomstfunctieGroot)
                translatedBuilding = TypeBuilding.Item14;

            return translatedBuilding;
        }

        /// <summary>
        /// Determine the label class from the given label thresholds
        /// </summary>
        /// <param name="LabelThresholds"></param>
        /// <param name="Beng2"></param>
        /// <returns></returns>
        private static Monitoring80.Class DetermineLabelClass(Dictionary<string, double> LabelThresholds, double Beng2)
        {
            // Starts at G, which is kept when Beng2 exceeds the "f" threshold, so the "g" key is
            // never read. A NaN Beng2 fails every comparison and also ends as G. Each key maps one
            // step along: passing "a5" gives A, "a4" gives A1, and so on down to "a" giving A5.
            var translatedClass = Monitoring80.Class.G;

            // Each key from "a5" to "f" must be present in LabelThresholds, or the indexer throws
            // KeyNotFoundException. The checks run from the strictest threshold upward, so the
            // first match in the chain wins.
            if (Beng2 <= LabelThresholds["a5"])
                translatedClass = Monitoring80.Class.A;
            // Example: for Woonfunctie, Beng2 = 120 fails a5 (0), a4 (0), a3 (50), a2 (75) and
            // a1 (105), then passes a (160), giving A5.
            else if (Beng2 <= LabelThresholds["a4"])
                translatedClass = Monitoring80.Class.A1;
            else if (Beng2 <= LabelThresholds["a3"])
                translatedClass = Monitoring80.Class.A2;
            else if (Beng2 <= LabelThresholds["a2"])
                translatedClass = Monitoring80.Class.A3;
            else if (Beng2 <= LabelThresholds["a1"])
                translatedClass = Monitoring80.Class.A4;
            else if (Beng2 <= LabelThresholds["a"])
                translatedClass = Monitoring80.Class.A5;
            else if (Beng2 <= LabelThresholds["b"])
                translatedClass = Monitoring80.Class.B;
            else if (Beng2 <= LabelThresholds["c"])
                translatedClass = Monitoring80.Class.C;
            else if (Beng2 <= LabelThresholds["d"])
                translatedClass = Monitoring80.Class.D;
            else if (Beng2 <= LabelThresholds["e"])
                translatedClass = Monitoring80.Class.E;
            else if (Beng2 <= LabelThresholds["f"])
                translatedClass = Monitoring80.Class.F;

            return translatedClass;
        }
        /// <summary>
        /// Same chain as the dictionary overload but with fixed limits, which equal the Woonfunctie
        /// table from "a3" (50) to "f" (380). Any Beng2 of 0 or below gives A1, and Class.A is
        /// never returned. Example: 200 fails 0, 50, 75, 105, 160 and 190, then passes 250, giving
        /// C.
        /// </summary>
        private static Monitoring80.Class DetermineLabelClass(double Beng2)
        {
            var translatedClass = Monitoring80.Class.G;

            if (Beng2 <= 0)
                translatedClass = Monitoring80.Class.A1;
            else if (Beng2 <= 50)
                translatedClass = Monitoring80.Class.A2;
            else if (Beng2 <= 75)
                translatedClass = Monitoring80.Class.A3;
            else if (Beng2 <= 105)
                translatedClass = Monitoring80.Class.A4;
            else if (Beng2 <= 160)
                translatedClass = Monitoring80.Class.A5;
            else if (Beng2 <= 190)
                translatedClass = Monitoring80.Class.B;
            else if (Beng2 <= 250)
                translatedClass = Monitoring80.Class.C;
            else if (Beng2 <= 290)
                translatedClass = Monitoring80.Class.D;
            else if (Beng2 <= 335)
                translatedClass = Monitoring80.Class.E;
            else if (Beng2 <= 380)
                translatedClass = Monitoring80.Class.F;

            // Values above 380, and NaN, keep the initial G.
            return translatedClass;
        }

        /// <summary>
        /// Translates a GebruiksfunctieEnum into a group of Application in energieprestatie
        /// </summary>
        /// <param name="Function"></param>
        /// <returns></returns>
        private static Monitoring80.Application TranslateUseType(GebruiksfunctieEnum Function)
        {
            // Item1 is the starting value and is also set for Woonfunctie, Logiesfunctie and
            // Onderwijsfunctie. BijeenkomstfunctieGroot has no case here and so returns Item1 as
            // well.
            var useType = Monitoring80.Application.Item1;

            switch (Function)
            {
                case GebruiksfunctieEnum.Woonfunctie:
                    useType = Monitoring80.Application.Item1;
                    break;
                case GebruiksfunctieEnum.Logiesfunctie:
                    useType = Monitoring80.Application.Item1;
                    break;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    useType = Monitoring80.Application.Item4;
                    break;
                case GebruiksfunctieEnum.CelfunctieOfOverigeBijeenkomstfunctie:
                    useType = Monitoring80.Application.Item13;
                    break;
                case GebruiksfunctieEnum.Bibliotheekfunctie:
                    useType = Monitoring80.Application.Item11;
                    break;
                case GebruiksfunctieEnum.Winkelfunctie:
                    useType = Monitoring80.Application.Item3;
                    break;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    useType = Monitoring80.Application.Item2;
                    break;
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    useType = Monitoring80.Application.Item1;
                    break;
                case GebruiksfunctieEnum.Celfunctie:
                    useType = Monitoring80.Application.Item9;
                    break;
                case GebruiksfunctieEnum.SportfunctieOfKinderdagverblijffunctie:
                    useType = Monitoring80.Application.Item6;
                    break;
                // These three share Item7, just as they share one threshold table in
                // DetermineLabelThreshold.
                case GebruiksfunctieEnum.Industiefunctie:
                case GebruiksfunctieEnum.GroteBedrijfshallen:
                case GebruiksfunctieEnum.Overig:
                    useType = Monitoring80.Application.Item7;
                    break;
                case GebruiksfunctieEnum.TerreinmetGebouwOfToeslagop:
                    useType = Monitoring80.Application.Item10;
                    break;
            }
            return useType;
        }


        /// <summary>
        /// Fill the certificates section of the XML data
        /// </summary>
        /// <param name="energyPrestationExportData"></param>
        internal static void FillCertificates(Energieprestatie energyPrestationExportData, NTA8800Building NTABuilding, List<BCRGCertificate> UsedCertificates)
        {
            // The array is sized from the list and replaces any earlier Kwaliteitsverklaringen; an
            // empty list gives an empty array, and a null list throws on Count.
            energyPrestationExportData.Kwaliteitsverklaringen = new KwaliteitsverklaringenKwaliteitsverklaring[UsedCertificates.Count];
            
            // i tracks the array slot because foreach supplies no index; it equals Count when the
            // loop ends, so every slot is filled.
            var i = 0;
            foreach (var usedCertificate in UsedCertificates)
            {
                energyPrestationExportData.Kwaliteitsverklaringen[i] = new KwaliteitsverklaringenKwaliteitsverklaring();
                energyPrestationExportData.Kwaliteitsverklaringen[i].id = usedCertificate.Id.ToString();
                energyPrestationExportData.Kwaliteitsverklaringen[i].Titel = usedCertificate.Title;
                energyPrestationExportData.Kwaliteitsverklaringen[i].Documentnummer = usedCertificate.DocumentId;
                // The values array is likewise sized from Values.Count, so each key visited below
                // fills exactly one slot.
                energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes = new KwaliteitsverklaringenKwaliteitsverklaringWaarde[usedCertificate.Values.Count];

                var j = 0;
                // Entries are written in the order Values.Keys enumerates them; each key becomes
                // naam, and the value looked up under it becomes Value.
                foreach (var k in usedCertificate.Values.Keys)
                {
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j] = new KwaliteitsverklaringenKwaliteitsverklaringWaarde();
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j].naam = k;
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j].Value = usedCertificate.Values[k];
                    j++;
                }
                i++;
            }
        }

        /// <summary>
        /// Fill the building inputdata for GeneriekeXML41 export
        /// </summary>
        /// <param name="BuildingInputData"></param>
        /// <param name="NTA"></param>
        internal static void FillBuildingInputData(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            // Installations are filled before architectural data. Both receive UsedCertificates by
            // reference, so if either assigns a new list the caller's variable holds it
            // afterwards, and the second call sees whatever list the first left.
            FillInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            FillArchitectural(BuildingInputData, NTA, ref UsedCertificates);
        }

        /// <summary>
        /// Fill the building results for GeneriekeXML41 export
        /// </summary>
        /// <param name="BuildingResultData"></param>
        /// <param name="NTA"></param>
        internal static void FillBuildingResults(GebouwResultaten BuildingResultData, NTA8800Building NTA)
        {
            // Informatief and Energie are created fresh, so anything set on them before this call
            // is discarded; NTA.Results must be non-null or the first read throws.
            BuildingResultData.Informatief = new Informatief();
            // Sequences such as CO2_Tot are collapsed with LINQ Sum into one total; an empty
            // sequence sums to 0.
            BuildingResultData.Informatief.TotaleCO2Emissie = NTA.Results.CO2_Tot.Sum();
            // Produced electricity is the EPus electricity sum plus the nEPus electricity sum.
            BuildingResultData.Informatief.GeproduceerdeElectriciteit = NTA.Results.E_pr_EPus_el.Sum() + NTA.Results.E_pr_nEPus_el.Sum();
            BuildingResultData.Gebruiksoppervlakte = NTA.A_g;
            BuildingResultData.Verliesoppervlakte = NTA.A_ls;
            BuildingResultData.Energie = new Energie();
            BuildingResultData.Energie.EnergiebehoefteIndicator = NTA.Results.Ewe_HC_nd_ventsysC1;
            // The plain and the EMG fossil primary energy indicator both receive the same Ewe_PTot
            // value.
            BuildingResultData.Energie.PrimaireFossieleEnergieIndicator = NTA.Results.Ewe_PTot;
            BuildingResultData.Energie.PrimaireFossieleEnergieIndicatorEMG = NTA.Results.Ewe_PTot;
            BuildingResultData.Energie.AandeelHernieuwbareEnergie = NTA.Results.RER_PrenTot;
            BuildingResultData.Energie.WarmtebehoefteGebouw = NTA.Results.E_H_nd;
            BuildingResultData.Energie.Energiebehoefte = NTA.Results.E_Tot.Sum();
            BuildingResultData.Energie.KarakteristiekePrimaireFossieleEnergiegebruik = NTA.Results.E_PTot.Sum();
            // This renewable total is written as a single string through MakeStringFromDouble with
            // 2 as its second argument, while the per-use renewable fields below are monthly
            // strings.
            BuildingResultData.Energie.HernieuwbareEnergie = XmlExportNTA8800.MakeStringFromDouble(NTA.Results.E_Pren_Tot, 2);
            // Only a single E_Pren_H figure is available, so it is split evenly over twelve
            // months. For example, 1200 becomes 100 in each month, and the twelve entries sum back
            // to the total.
            double totalE_Pren_H = NTA.Results.E_Pren_H / 12;
            double[] arrayE_Pren = { totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H, totalE_Pren_H };
            BuildingResultData.Energie.HernieuwbareEnergieVerwarming = XmlExportNTA8800.CreateMonthlyValuesStr(arrayE_Pren, 2, true);

            // Cooling follows the same even split, and is passed to CreateMonthlyValuesStr with
            // the same extra arguments as heating.
            double totalE_Pren_C = NTA.Results.E_Pren_C / 12;
            double[] arrayE_Pren1 = { totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C, totalE_Pren_C };
            BuildingResultData.Energie.HernieuwbareEnergieKoeling = XmlExportNTA8800.CreateMonthlyValuesStr(arrayE_Pren1, 2, true);

            // Tap water uses the same twelve-way split; E_Pren_W of 600 gives 50 per month.
            double totalE_Pren_w = NTA.Results.E_Pren_W / 12;
            double[] arrayE_Pren2 = { totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w, totalE_Pren_w };
            BuildingResultData.Energie.HernieuwbaarEnergieTapwater = XmlExportNTA8800.CreateMonthlyValuesStr(arrayE_Pren2, 2, true);
            
            // Produced renewable electricity is split the same way, so every monthly field here
            // shows a flat profile across the year.
            double totalE_Pren_el = NTA.Results.E_Pren_el / 12;
            double[] arrayE_Pren3 = { totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el, totalE_Pren_el };
            BuildingResultData.Energie.HernieuwbaarOpgewekteElektriciteit = XmlExportNTA8800.CreateMonthlyValuesStr(arrayE_Pren3, 2, true);
            // Exactly one energy-carrier entry is written, whatever carriers the building uses.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager = new EnergiePrimaireEnergiePerEnergieDrager[1];
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0] = new EnergiePrimaireEnergiePerEnergieDrager();
            // The taken-energy array has length zero, so no per-carrier amounts are exported,
            // though the array object itself is present.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].AfgenomenPrimaireEnergiePerEnergiedrager = new EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager[0];
            // All three avoided-energy fields are built from CreateMonthlyValuesStr(0), and the
            // three per-m² figures below are set to 0, so this entry carries only zero values.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieWarmteKoude = XmlExportNTA8800.CreateMonthlyValuesStr(0);
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteit = XmlExportNTA8800.CreateMonthlyValuesStr(0);
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteitEigenGebruik = XmlExportNTA8800.CreateMonthlyValuesStr(0);
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekElectriciteitsgebruikPerm2 = 0;
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikWarmteKoudeOverigPerm2 = 0;
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikOverigPerm2 = 0;
        }
        #endregion
    }
}
