/*
 * Helpers for the energy-label and results part of a generic XML export, all working on NTA 8800
 * building data. They map a use function and a lowercase label key to a numeric bound, and turn a
 * value into an export label class. One overload checks the value against a dictionary of those
 * bounds keyed "a5" to "f", the same keys the threshold lookup accepts; the other uses fixed
 * bounds. Other helpers translate use functions and dwelling position into export enumerations,
 * and copy certificates into the output. FillBuildingInputData passes one certificate list by
 * reference through the installation and architectural fillers, and FillCertificates takes a list
 * of the same type. FillBuildingResults writes the totals and indicators from NTA.Results.
 */
using DhGebouwModel;
using Regelgeving.CommonData;
using Regelgeving.CommonData.Interfaces;
using Regelgeving.Export.Xml;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800Data.DataClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        /// <summary>
        /// Bepaalt de grenswaarden voor de bouwfuncties.
        /// </summary>
        private static double DetermineLabelThreshold(string label, GebruiksfunctieEnum function)
        {
            // 1000 is the fallback for any use function not handled by a case below, so such a
            // function gets the same bound as label "g" for every label.
            double Result = 1000;

            // Each case compares the label by exact, case-sensitive string equality, so "A" or "
            // a" misses every test and also gets 1000; for example Kantoorfunctie with "c" gives
            // 225.
            switch (function)
            {
                //woongebouw
                case GebruiksfunctieEnum.ContinueWoongebouw_Woonfunctie:
                // The three residential variants share one table; in it "a4" and "a5" are both 0,
                // so those two labels cannot be told apart by this bound.
                case GebruiksfunctieEnum.ContinueWoongebouw_NietWoonfunctie:
                case GebruiksfunctieEnum.NietContinueWoongebouw:
                    // Bounds fall from "f" down to "a5", so a lower value on the indicator means a
                    // better label; "g" is set to 1000 so it acts as the upper limit of the scale.
                    Result = label == "g" ? 1000 :
                             label == "f" ? 380  :
                             label == "e" ? 335  :
                             label == "d" ? 290  :
                             label == "c" ? 250  :
                             label == "b" ? 190  :
                             label == "a" ? 160  :
                             label == "a1" ? 105 :
                             label == "a2" ? 75  :
                             label == "a3" ? 50  :
                             label == "a4" ? 0   :
                             label == "a5" ? 0   : 1000;
                    break; 
                
                //kantoorfunctie
                case GebruiksfunctieEnum.Kantoorfunctie:
                    // Office table: unlike the residential one, "a4" here is 40, so every step
                    // from "f" to "a5" has its own bound.
                    Result = label == "g" ? 1000 :
                             label == "f" ? 300  :
                             label == "e" ? 275  :
                             label == "d" ? 250  :
                             label == "c" ? 225  :
                             label == "b" ? 200  :
                             label == "a" ? 180  :
                             label == "a1" ? 160 :
                             label == "a2" ? 120  :
                             label == "a3" ? 80 :
                             label == "a4" ? 40   :
                             label == "a5" ? 0   : 1000;
                    break;

                //winkelfunctie
                case GebruiksfunctieEnum.Winkelfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 385  :
                             label == "e" ? 335  :
                             label == "d" ? 320  :
                             label == "c" ? 285  :
                             label == "b" ? 255  :
                             label == "a" ? 230  :
                             label == "a1" ? 200 :
                             label == "a2" ? 150 :
                             label == "a3" ? 100 :
                             label == "a4" ? 50 :
                             label == "a5" ? 0   : 1000;                   
                    break;

                //bijeenkomstfunctie
                case GebruiksfunctieEnum.Bijeenkomstfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 445  :
                             label == "e" ? 405  :
                             label == "d" ? 365  :
                             label == "c" ? 330  :
                             label == "b" ? 290  :
                             label == "a" ? 265  :
                             label == "a1" ? 220 :
                             label == "a2" ? 165 :
                             label == "a3" ? 110 :
                             label == "a4" ? 55 :
                             label == "a5" ? 0   : 1000;                  
                    break;

                //sportfunctie
                case GebruiksfunctieEnum.Sportfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 395  :
                             label == "e" ? 360  :
                             label == "d" ? 330  :
                             label == "c" ? 295  :
                             label == "b" ? 260  :
                             label == "a" ? 235  :
                             label == "a1" ? 200 :
                             label == "a2" ? 150 :
                             label == "a3" ? 100 :
                             label == "a4" ? 50 :
                             label == "a5" ? 0   : 1000;                  
                    break;

                //cellfunctie
                case GebruiksfunctieEnum.Celfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 355  :
                             label == "e" ? 325  :
                             label == "d" ? 295  :
                             label == "c" ? 260  :
                             label == "b" ? 230  :
                             label == "a" ? 210  :
                             label == "a1" ? 180 :
                             label == "a2" ? 135 :
                             label == "a3" ? 90 :
                             label == "a4" ? 45 :
                             label == "a5" ? 0   : 1000;                  
                    break;

                //industriefunctie
                case GebruiksfunctieEnum.Industriefunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 715  :
                             label == "e" ? 655  :
                             label == "d" ? 595  :
                             label == "c" ? 530  :
                             label == "b" ? 470  :
                             label == "a" ? 430  :
                             label == "a1" ? 360 :
                             label == "a2" ? 270 :
                             label == "a3" ? 180 :
                             label == "a4" ? 90 :
                             label == "a5" ? 0   : 1000;                  
                    break;

                //overige gezondheidsfunctie
                case GebruiksfunctieEnum.OverigeGezondheidszorgfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 475  :
                             label == "e" ? 435  :
                             label == "d" ? 395  :
                             label == "c" ? 355  :
                             label == "b" ? 315  :
                             label == "a" ? 285  :
                             label == "a1" ? 240 :
                             label == "a2" ? 180 :
                             label == "a3" ? 120 :
                             label == "a4" ? 60 :
                             label == "a5" ? 0   : 1000;                 
                    break;

                //logiesfunctie
                case GebruiksfunctieEnum.Logiesfunctie:
                //Onderwijsfunctie
                case GebruiksfunctieEnum.Onderwijsfunctie:
                //SchoolgebouwBao
                case GebruiksfunctieEnum.SchoolgebouwBao:
                    // Logies, Onderwijs and SchoolgebouwBao share this table, matching the single
                    // Application value TranslateUseType gives these three functions.
                    Result = label == "g" ? 1000 :
                             label == "f" ? 260  :
                             label == "e" ? 240  :
                             label == "d" ? 215  :
                             label == "c" ? 195  :
                             label == "b" ? 170  :
                             label == "a" ? 155  :
                             label == "a1" ? 140 :
                             label == "a2" ? 105 :
                             label == "a3" ? 70 :
                             label == "a4" ? 35 :
                             label == "a5" ? 0   : 1000;                  
                    break;

                //Bibliotheekfunctie
                case GebruiksfunctieEnum.Bibliotheekfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 385  :
                             label == "e" ? 355  :
                             label == "d" ? 320  :
                             label == "c" ? 285  :
                             label == "b" ? 255  :
                             label == "a" ? 230  :
                             label == "a1" ? 200 :
                             label == "a2" ? 150 :
                             label == "a3" ? 100 :
                             label == "a4" ? 50  :
                             label == "a5" ? 0   : 1000;
                    break;

                //Gezondheidszorgfunctie
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    Result = label == "g" ? 1000 :
                             label == "f" ? 500  :
                             label == "e" ? 455  :
                             label == "d" ? 415  :
                             label == "c" ? 370  :
                             label == "b" ? 330  :
                             label == "a" ? 300  :
                             label == "a1" ? 240 :
                             label == "a2" ? 180 :
                             label == "a3" ? 120 :
                             label == "a4" ? 60  :
                             label == "a5" ? 0   : 1000;
                    break;
            }
                
            // Returns 1000 both for an unknown label and for an unlisted function, so callers
            // cannot tell those cases apart from a real "g" bound.
            return Result;
        }

        /// <summary>
        /// Herleid het gebouw type
        /// </summary>
        private static TypeBuildingSupplement TranslateBuildingCategorySupplement(string mainSubType)
        {
            // Item8 is the result both for any string not listed below, including null or
            // different casing, and for "hoek dak vloer" itself.
            TypeBuildingSupplement result = TypeBuildingSupplement.Item8;

            // The input is read as a position ("tussen" or "hoek") followed by the bordering
            // sides; only these exact space-separated forms are recognised.
            if (mainSubType == "tussen midden")
            {
                result = TypeBuildingSupplement.Item5;
            }
            else if (mainSubType == "tussen vloer")
            {
                result = TypeBuildingSupplement.Item6;
            }
            else if (mainSubType == "tussen dak")
            {
                result = TypeBuildingSupplement.Item4;
            }
            else if (mainSubType == "tussen dak vloer")
            {
                result = TypeBuildingSupplement.Item7;
            }            
            else if (mainSubType == "hoek midden")
            {
                result = TypeBuildingSupplement.Item2;
            }
            else if (mainSubType == "hoek vloer")
            {
                result = TypeBuildingSupplement.Item3;
            }            
            else if (mainSubType == "hoek dak")
            {
                result = TypeBuildingSupplement.Item1;
            }
            else if (mainSubType == "hoek dak vloer")
            {
                // This branch gives the same value as the default, so removing it would not change
                // the result.
                result = TypeBuildingSupplement.Item8;
            }

            return result;
        }

        /// <summary>
        /// Herleid het gebouw type
        /// </summary>
        private static TypeBuilding TranslateBuildingCategory(NTA8800Building building, string mainType, GebruiksfunctieEnum mainFunction)
        {
            // Item1 is the default for every function other than the three residential ones, and
            // for a residential building whose position matches none of the three tested below.
            TypeBuilding Result = TypeBuilding.Item1;

            // Layer and position are only looked at for this one function; the other residential
            // functions map straight to a fixed item.
            if (mainFunction == GebruiksfunctieEnum.ContinueWoongebouw_Woonfunctie)
            {
                // The layer test comes first, so an Onzelfstandig building gets Item7 or Item8
                // whatever its BuildingPosition is.
                if (building.BuildingLayer == BuildingLayerEnum.Onzelfstandig)
                {
                    // Only this branch reads mainType, so a null mainType throws here but is never
                    // touched on any other path; the substring test is case-sensitive.
                    if (mainType.Contains("onzelfstandig"))
                    {
                        Result = TypeBuilding.Item8;
                    }
                    else
                    {
                        Result = TypeBuilding.Item7;
                    }
                }
                else
                if (building.BuildingPosition == BuildingPositionEnum.Tussenwoning)
                {
                    Result = TypeBuilding.Item1;
                }
                else
                if (building.BuildingPosition == BuildingPositionEnum.Hoekwoning)
                {
                    Result = TypeBuilding.Item2;
                }
                else
                if (building.BuildingPosition == BuildingPositionEnum.Twee_onder_1_kapwoning)
                {
                    Result = TypeBuilding.Item3;
                }
            }
            else if (mainFunction == GebruiksfunctieEnum.NietContinueWoongebouw)
            {
                Result = TypeBuilding.Item16;
            }
            else if (mainFunction == GebruiksfunctieEnum.ContinueWoongebouw_NietWoonfunctie)
            {
                Result = TypeBuilding.Item14;
            }

            return Result;
        }

        /// <summary>
        /// Herleid de energielabel class o.b.v. de thresholds
        /// </summary>
        private static Xml.Class DetermineLabelClass(Dictionary<string, double> LabelThresholds, double Beng2)
        {
            // G is kept when Beng2 is above the "f" bound, and also when it is NaN, since every
            // comparison with NaN is false.
            Xml.Class result = Class.G;

            // A value at or below the "a5" bound yields A; otherwise the chain that follows applies.
            if (Beng2 <= LabelThresholds["a5"])
            {
                result = Class.A;
            }
            else

            if (Beng2 <= LabelThresholds["a4"])
            {
                result = Class.A1;
            }
            else
            if (Beng2 <= LabelThresholds["a3"])
            {
                result = Class.A2;
            }
            else
            if (Beng2 <= LabelThresholds["a2"])
            {
                result = Class.A3;
            }
            else
            if (Beng2 <= LabelThresholds["a1"])
            {
                // Class names run one step apart from the dictionary keys: the "a1" bound yields
                // A4 and, below, the "a" bound yields A5.
                result = Class.A4;
            }
            else
            if (Beng2 <= LabelThresholds["a"])
            {
                // Every key from "a5" to "f" is read only when all earlier tests failed, so a
                // missing key throws KeyNotFoundException for values that reach it and goes
                // unnoticed for values that stop earlier.
                result = Class.A5;
            }
            else
            if (Beng2 <= LabelThresholds["b"])
            {
                result = Class.B;
            }
            else
            if (Beng2 <= LabelThresholds["c"])
            {
                result = Class.C;
            }
            else
            if (Beng2 <= LabelThresholds["d"])
            {
                result = Class.D;
            }
            else
            if (Beng2 <= LabelThresholds["e"])
            {
                result = Class.E;
            }
            else
            if (Beng2 <= LabelThresholds["f"])
            {
                result = Class.F;
            }

            // With the residential table, where "a5" and "a4" are both 0, a value of 0 stops at
            // the first test, so no value can give A1.
            return result;
        }

        /// <summary>
        /// Uses fixed bounds instead of a dictionary; they equal the residential table's entries
        /// from "a4" (0) to "f" (380), checked in rising order so the first bound that is not
        /// exceeded decides the class.
        /// </summary>
        private static Xml.Class DetermineLabelClass(double Beng2)
        {
            Xml.Class result = Class.G;

            // Here a value at or below 0 gives A1, so this overload never returns Class.A; for
            // example 200 passes 0 to 190 and stops at 250, giving Class.C.
            if (Beng2 <= 0)
            {
                result = Class.A1;
            }
            else
            if (Beng2 <= 50)
            {
                result = Class.A2;
            }
            else
            if (Beng2 <= 75)
            {
                result = Class.A3;
            }
            else
            if (Beng2 <= 105)
            {
                result = Class.A4;
            }
            else
            if (Beng2 <= 160)
            {
                result = Class.A5;
            }
            else
            if (Beng2 <= 190)
            {
                result = Class.B;
            }
            else
            if (Beng2 <= 250)
            {
                result = Class.C;
            }
            else
            if (Beng2 <= 290)
            {
                result = Class.D;
            }
            else
            if (Beng2 <= 335)
            {
                result = Class.E;
            }
            else            
            if (Beng2 <= 380)
            {
                result = Class.F;
            }

            return result;
        }

        /// <summary>
        /// Vertaalt de RGBG functie naar de generieke variant
        /// </summary>
        private static Application TranslateUseType(GebruiksfunctieEnum Function)
        {
            // Item1 is both Kantoorfunctie's value and the default, so the three residential
            // functions, and any other function not listed, are exported as Item1 too.
            Application Result = Application.Item1;

            // Every case sets a fixed value; the braces and semicolons after each block are empty
            // statements and do not change the flow.
            switch (Function)
            {
                case GebruiksfunctieEnum.Winkelfunctie:
                    {
                        Result = Application.Item4;
                    };
                    break;
                case GebruiksfunctieEnum.Bijeenkomstfunctie:
                    {
                        Result = Application.Item13;
                    };
                    break;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    {
                        Result = Application.Item11;
                    };
                    break;
                case GebruiksfunctieEnum.Celfunctie:
                    {
                        Result = Application.Item3;
                    };
                    break;
                case GebruiksfunctieEnum.Industriefunctie:
                    {
                        Result = Application.Item2;
                    };
                    break;
                case GebruiksfunctieEnum.Kantoorfunctie:
                    {
                        Result = Application.Item1;
                    };
                    break;
                case GebruiksfunctieEnum.Bibliotheekfunctie:
                    {
                        Result = Application.Item9;
                    };
                    break;
                case GebruiksfunctieEnum.Sportfunctie:
                    {
                        Result = Application.Item6;
                    };
                    break;
                // These three fall through to a single assignment, like the shared threshold table
                // for the same functions.
                case GebruiksfunctieEnum.Logiesfunctie:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.SchoolgebouwBao:
                    {
                        Result = Application.Item7;
                    };
                    break;
                case GebruiksfunctieEnum.OverigeGezondheidszorgfunctie:
                    {
                        Result = Application.Item10;
                    };
                    break;
            }

            return Result;
        }

        internal static void FillCertificates(Energieprestatie energyPrestationExportData, NTA8800Building NTABuilding, List<BCRGCertificate> UsedCertificates)
        {
            // Replaces any array already present; its length is exactly the list count, so an
            // empty list gives an empty array, not null.
            energyPrestationExportData.Kwaliteitsverklaringen = new KwaliteitsverklaringenKwaliteitsverklaring[UsedCertificates.Count];

            // i follows the foreach so that certificate number n in list order fills slot n.
            int i = 0;
            foreach (BCRGCertificate cert in UsedCertificates)
            {
                energyPrestationExportData.Kwaliteitsverklaringen[i] = new KwaliteitsverklaringenKwaliteitsverklaring();
                energyPrestationExportData.Kwaliteitsverklaringen[i].id = cert.Id.ToString();
                energyPrestationExportData.Kwaliteitsverklaringen[i].Titel = cert.Title;
                energyPrestationExportData.Kwaliteitsverklaringen[i].Documentnummer = cert.DocumentId;
                // Setting the Specified flag to false makes XmlSerializer leave GeldigTot out of
                // the output, so no expiry date is written for any certificate.
                energyPrestationExportData.Kwaliteitsverklaringen[i].GeldigTotSpecified = false;
                energyPrestationExportData.Kwaliteitsverklaringen[i].Uitgever = cert.Publisher;
                
                int j = 0;
                // Sized from cert.Values.Count so each key gets exactly one slot; j restarts at 0
                // for each certificate.
                energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes = new KwaliteitsverklaringenKwaliteitsverklaringWaarde[cert.Values.Count];
                // Each name/value pair comes from the certificate's Values dictionary, keyed by
                // property name and read back per key, so the output order is the order in which
                // the dictionary enumerates its keys.
                foreach (string property in cert.Values.Keys)
                {
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j] = new KwaliteitsverklaringenKwaliteitsverklaringWaarde();
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j].naam = property;
                    energyPrestationExportData.Kwaliteitsverklaringen[i].Waardes[j].Value = cert.Values[property];
                    j++;
                }

                i++;
            }
        }

        /// <summary>
        /// UsedCertificates is passed by reference to both fillers, so whatever the first one
        /// leaves in the list, or puts in its place, is what the second one receives.
        /// </summary>
        internal static void FillBuildingInputData(GebouwInvoer BuildingInputData, NTA8800Building NTA, DhGebouwModel.DhGebouwModel Model, ref List<BCRGCertificate> UsedCertificates)
        {
            // Installations are filled before the architectural data; both write into the same
            // BuildingInputData object.
            FillInstallations(BuildingInputData, NTA, Model, ref UsedCertificates);
            FillArchitectural(BuildingInputData, NTA, ref UsedCertificates);
        }

        internal static void FillBuildingResults(GebouwResultaten BuildingResultData, NTA8800Building NTA)
        {
            // A new Informatief object is created on each call, so any earlier informative values
            // are dropped.
            BuildingResultData.Informatief = new Informatief();
            BuildingResultData.Informatief.TotaleCO2Emissie = NTA.Results.CO2_Tot.Sum();
            // Produced electricity adds the sums of two series taken from the NTA results; LINQ
            // Sum gives 0 for an empty series.
            BuildingResultData.Informatief.GeproduceerdeElectriciteit = NTA.Results.E_pr_EPus_el.Sum() + NTA.Results.E_pr_nEPus_el.Sum();
           
            // An empty array rather than null, so the attention-points element is present but has
            // no entries.
            BuildingResultData.Aandachtspunten = new string[0];
            BuildingResultData.Gebruiksoppervlakte = NTA.A_g;
            BuildingResultData.Verliesoppervlakte = NTA.A_ls;
           
            BuildingResultData.Energie = new Energie();
            BuildingResultData.Energie.EnergiebehoefteIndicator = NTA.Results.Ewe_HC_nd_ventsysC1;
            BuildingResultData.Energie.PrimaireFossieleEnergieIndicator = NTA.Results.Ewe_PTot;
            // The EMG variant is given the same value as the plain primary fossil energy
            // indicator.
            BuildingResultData.Energie.PrimaireFossieleEnergieIndicatorEMG = NTA.Results.Ewe_PTot;
            BuildingResultData.Energie.AandeelHernieuwbareEnergie = NTA.Results.RER_PrenTot;
            BuildingResultData.Energie.WarmtebehoefteGebouw = NTA.Results.E_H_nd;
            BuildingResultData.Energie.Energiebehoefte = NTA.Results.E_Tot.Sum();
            BuildingResultData.Energie.KarakteristiekePrimaireFossieleEnergiegebruik = NTA.Results.E_PTot.Sum();
            // The total renewable energy is written as text with two decimals by the NTA8800
            // export helper.
            BuildingResultData.Energie.HernieuwbareEnergie = XmlExportNTA8800.MakeStringFromDouble(NTA.Results.E_Pren_Tot, 2);
            
            // Each annual renewable total is spread evenly over twelve months; for example 1200
            // gives 100 for every month.
            double heatingPerMonth = NTA.Results.E_Pren_H / 12;
            // The twelve equal entries are what CreateMonthlyValuesStr turns into the monthly text
            // below; cooling, tap water and electricity follow the same pattern.
            double[] heatingPerMonthArray = new double[] { heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth, heatingPerMonth };
            // The same helper and arguments, two decimals and true, are used for all four monthly
            // renewable series, so they share one format.
            BuildingResultData.Energie.HernieuwbareEnergieVerwarming = XmlExportNTA8800.CreateMonthlyValuesStr(heatingPerMonthArray, 2, true);
            
            double coolingPerMonth = NTA.Results.E_Pren_C / 12;
            double[] coolingPerMonthArray = new double[] { coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth, coolingPerMonth };
            BuildingResultData.Energie.HernieuwbareEnergieKoeling = XmlExportNTA8800.CreateMonthlyValuesStr(coolingPerMonthArray, 2, true);
            
            double tapwaterPerMonth = NTA.Results.E_Pren_W / 12;
            double[] tapwaterPerMonthArray = new double[] { tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth, tapwaterPerMonth };
            BuildingResultData.Energie.HernieuwbaarEnergieTapwater = XmlExportNTA8800.CreateMonthlyValuesStr(tapwaterPerMonthArray, 2, true);

            double electricityPerMonth = NTA.Results.E_Pren_el / 12;
            double[] electricityPerMonthArray = new double[] { electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth, electricityPerMonth };
            BuildingResultData.Energie.HernieuwbaarOpgewekteElektriciteit = XmlExportNTA8800.CreateMonthlyValuesStr(electricityPerMonthArray, 2, true);
            
            // Exactly one per-carrier entry is written, and all of its values are zero or empty,
            // whatever the building data holds.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager = new EnergiePrimaireEnergiePerEnergieDrager[1];
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0] = new EnergiePrimaireEnergiePerEnergieDrager();
            // A zero-length array so the list of energy taken per carrier is present but has no
            // entries.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].AfgenomenPrimaireEnergiePerEnergiedrager = new EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager[0];
            // The three avoided-energy series use the CreateMonthlyValuesStr overload that takes
            // two numbers, here both 0.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieWarmteKoude = XmlExportNTA8800.CreateMonthlyValuesStr(0, 0);
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteit = XmlExportNTA8800.CreateMonthlyValuesStr(0, 0);
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].VermedenPrimaireFossieleEnergieElektriciteitEigenGebruik = XmlExportNTA8800.CreateMonthlyValuesStr(0, 0);
            // The three specific per-m2 usage figures are set to 0 rather than taken from the NTA
            // results.
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekElectriciteitsgebruikPerm2 = 0;
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikWarmteKoudeOverigPerm2 = 0;
            BuildingResultData.Energie.PrimaireEnergiePerEnergieDrager[0].SpecifiekEnergiegebruikOverigPerm2 = 0;
        }
     }
}
