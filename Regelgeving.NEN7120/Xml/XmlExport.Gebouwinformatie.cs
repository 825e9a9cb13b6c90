/*
 * Maps the energy-performance calculation results and building data onto the generated XML export
 * types, each method filling one part of the export. The building location, building information,
 * energy consumption and survey summary are filled in place on objects the caller passes in.
 * VulInstallaties runs the installation exporters in a fixed order, and they all share one list of
 * used declarations by reference. The solar export builds one array that holds collectors and PV
 * systems together. Small helpers turn enums, codes and numbers into the enum values and
 * culture-fixed strings that the XML types expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN7120;
using DBBCommon.DhXmlFile;
using Regelgeving.Energie.Xml;
using System.Xml.Serialization;
using System.Xml;


namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        /// <summary>
        /// Translates the calculation's boundary type into the export enum. Any value the switch
        /// does not list falls back to grenzend_onverwarmde_ruimte, which is the same result as an
        /// explicit GrensendOnverwarmd.
        /// </summary>
        private static BegrenzingEnumeration VertaalBegrenzing(BegrenzingTypeEnum BegrenzingType)
        {
            BegrenzingEnumeration EpxBegrenzing = BegrenzingEnumeration.grenzend_onverwarmde_ruimte;
            switch (BegrenzingType)
            {
                case BegrenzingTypeEnum.SerreConditioneerdOnverwarmd:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_serre_conditioneerd_onverwarmd;
                    break;
                case BegrenzingTypeEnum.SerreOnverwarmd:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_serre_onverwarmd;
                    break;
                case BegrenzingTypeEnum.Buiten:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_buiten;
                    break;
                case BegrenzingTypeEnum.Grond:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_grond;
                    break;
                case BegrenzingTypeEnum.GrensendOnverwarmd:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_onverwarmde_ruimte;
                    break;
                case BegrenzingTypeEnum.GrensendAangrenzendVerwarmd:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_verwarmde_ruimte;
                    break;
                case BegrenzingTypeEnum.Water:
                    EpxBegrenzing = BegrenzingEnumeration.grenzend_water;
                    break;
                case BegrenzingTypeEnum.Tussengelegen:
                    EpxBegrenzing = BegrenzingEnumeration.tussengelegen;
                    break;
            }
            return EpxBegrenzing;
        }

        /// <summary>
        /// Identifies the building by postcode, house number and suffix. The TPG object is attached
        /// to GebouwLocatie.Item before its fields are set, which is enough because the location
        /// keeps a reference to that object. BuildingAnnotation is explicitly cleared.
        /// </summary>
        private static void VulGebouwLocatie(RegelgevingGebouwGegevens GebouwGegevens, ObjectLocationType GebouwLocatie)
        {
            GebouwLocatie.IdentificationMethod = IdentificationMethodType.TPG;
            TPGIdentificationType IdentificatieMethode = new TPGIdentificationType();
            GebouwLocatie.Item = IdentificatieMethode;
            IdentificatieMethode.ZipCode = GebouwGegevens.Postcode;
            IdentificatieMethode.Number = GebouwGegevens.Huisnummer;
            IdentificatieMethode.Extension = GebouwGegevens.Toevoeging;

            IdentificatieMethode.BuildingAnnotation = null;
        }

        /// <summary>
        /// Each carrier amount takes one slot of EP_tot_ci: slot 0 is divided by the electricity
        /// factor, slot 1 by the gas factor, and slot 4 by the heat factor. The result is then
        /// divided by a fixed constant to reach the unit named in the variable. For example, with
        /// EP_tot_ci[0] = 720 and a factor of 2, electricity is 720 / 2 / 3.6 = 100.
        /// </summary>
        private static void VulEnergieVerbruik(DhGebouwModel.DhGebouwModel gebouwModel, EPGResultaat resultaat, EPCEPCSurveyEnergyConsumption EpcEnergieVerbruik)
        {
            double electriciteit_kWh = resultaat.EP_tot_ci[0] / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6;
            double gas_m3 = resultaat.EP_tot_ci[1] / Tabel5_4.f_P_del(EnergiedragerEnum.Gas) / 35.17;
            double warmte_GJ = resultaat.EP_tot_ci[4] / Tabel5_4.f_P_del(EnergiedragerEnum.Warmte) / 1000.0;
            EpcEnergieVerbruik.TotalValue = new ValueMJType();
            EpcEnergieVerbruik.TotalValue.scale = ValueMJTypeScale.Item0;
            // Every value is rounded with Afronden2, formatted with two decimals and parsed back
            // into a decimal. Both steps use the current culture, so they agree with each other,
            // and the stored decimal keeps exactly two decimals.
            EpcEnergieVerbruik.TotalValue.Value = Convert.ToDecimal(resultaat.Totaal.Afronden2().ToString("F2"));
            EpcEnergieVerbruik.ValueElectricity = new ValueElectricityType();
            EpcEnergieVerbruik.ValueElectricity.scale = ValueMJTypeScale.Item0;
            EpcEnergieVerbruik.ValueElectricity.Value = Convert.ToDecimal(electriciteit_kWh.Afronden2().ToString("F2"));
            EpcEnergieVerbruik.ValueGas = new ValueGasType();
            EpcEnergieVerbruik.ValueGas.scale = ValueMJTypeScale.Item0;
            EpcEnergieVerbruik.ValueGas.Value = Convert.ToDecimal(gas_m3.Afronden2().ToString("F2"));
            EpcEnergieVerbruik.ValueHeat = new ValueHeatType();
            EpcEnergieVerbruik.ValueHeat.scale = ValueMJTypeScale.Item0;
            EpcEnergieVerbruik.ValueHeat.Value = Convert.ToDecimal(warmte_GJ.Afronden2().ToString("F2"));
            EpcEnergieVerbruik.ValueCO2 = new ValueCO2Type();
            EpcEnergieVerbruik.ValueCO2.scale = ValueMJTypeScale.Item0;
            // CO2 is the sum of all CO2_tot_ci entries. It is not split per carrier as the energy
            // values are.
            EpcEnergieVerbruik.ValueCO2.Value = Convert.ToDecimal(resultaat.CO2_tot_ci.Sum().Afronden2().ToString("F2"));
        }

        /// <summary>
        /// Fills the building information from the project data and the building model. The
        /// renovation year is read from the model's "renovatiejaar" property. VulGebouwInformatie
        /// does the same work from an EPG result instead.
        /// </summary>
        private static void VulRepresentatiefInformatie(DhGebouwModel.DhGebouwModel Gebouwmodel, Guid GebouwId, GebouwResultaten gebouwResultatenData, RegelgevingProjectGegevens ProjectGegevens, EPGResultaat resultaat, ObjectInformationType GebouwInformatie)
        {
            GebouwInformatie.ConstructionYear = ProjectGegevens.GebouwGegevens.Bouwjaar;
           
            string GebouwRenovatieJaar = BepaalRenovatieJaar(Gebouwmodel, GebouwId);
            // The renovation-year lookup returns an empty string when no usable year exists. In
            // that case YearOfRenovation is left at whatever value it already had.
            if (!string.IsNullOrWhiteSpace(GebouwRenovatieJaar))
            {
                GebouwInformatie.YearOfRenovation = GebouwRenovatieJaar;
            }
            // SurfaceArea and EffectiveSurfaceArea both receive the same usable floor area,
            // formatted with a dot and two decimals.
            GebouwInformatie.SurfaceArea = GenereerEpbdNumericString(resultaat.Gebruiksoppervlakte);
            GebouwInformatie.EffectiveSurfaceArea = GenereerEpbdNumericString(resultaat.Gebruiksoppervlakte);

            // The comparison is an exact, case-sensitive match. "koop" maps to owned and "private
            // huur" maps to rented_privateowner. Any other text, including "Koop", an empty string
            // or null, maps to publicowner.
            if (ProjectGegevens.GebouwGegevens.Eigendomssituatie == "koop")
            {
                GebouwInformatie.Ownership = TypeOwnership.owned;
            }
            else if (ProjectGegevens.GebouwGegevens.Eigendomssituatie == "private huur")
            {
                GebouwInformatie.Ownership = TypeOwnership.rented_privateowner;
            }
            else
            {
                GebouwInformatie.Ownership = TypeOwnership.publicowner;
            }
        }

        /// <summary>
        /// Does the same as VulRepresentatiefInformatie, but the year of construction and the
        /// ownership come in as arguments. The renovation year comes from the EPG building result
        /// through the second BepaalRenovatieJaar overload.
        /// </summary>
        private static void VulGebouwInformatie(EPGResultaatGebouw GebouwGegevensEPG, string Bouwjaar, string Eigendomssituatie, EPGResultaat resultaat, ObjectInformationType GebouwInformatie)
        {
            GebouwInformatie.ConstructionYear = Bouwjaar;
            // When no renovation is allowed, that overload returns Bouwjaar. So YearOfRenovation
            // then equals the construction year, unless Bouwjaar is null or whitespace.
            string GebouwRenovatieJaar = BepaalRenovatieJaar(GebouwGegevensEPG, Bouwjaar);
            if (!string.IsNullOrWhiteSpace(GebouwRenovatieJaar))
            {
                GebouwInformatie.YearOfRenovation = GebouwRenovatieJaar;
            }
            GebouwInformatie.SurfaceArea = GenereerEpbdNumericString(resultaat.Gebruiksoppervlakte);
            GebouwInformatie.EffectiveSurfaceArea = GenereerEpbdNumericString(resultaat.Gebruiksoppervlakte);

            // The ownership mapping is the same exact-match rule as in
            // VulRepresentatiefInformatie: anything that is not "koop" or "private huur" becomes
            // publicowner.
            if (Eigendomssituatie == "koop")
            {
                GebouwInformatie.Ownership = TypeOwnership.owned;
            }
            else if (Eigendomssituatie == "private huur")
            {
                GebouwInformatie.Ownership = TypeOwnership.rented_privateowner;
            }
            else
            {
                GebouwInformatie.Ownership = TypeOwnership.publicowner;
            }
        }

        /// <summary>
        /// Converts a numeric dwelling subtype code from 1 to 10 into the export's supplement enum.
        /// </summary>
        private static void VulGebouwSubType(int WoningSubType, ObjectInformationType GebouwInformatie)
        {
            switch (WoningSubType)
            {
                case 1:
                   GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.appartement;
                    break;
                case 2:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.bovenwoning;
                    break;
                case 3:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.portiekflat;
                    break;
                case 4:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.portaalflat;
                    break;
                case 5:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.eengezinswoning;
                    break;
                case 6:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.tussenwoning;
                    break;
                case 7:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.eindwoning;
                    break;
                case 8:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.hoekwoning;
                    break;
                case 9:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.twee_onder_een_kapwoning;
                    break;
                case 10:
                    GebouwInformatie.BuildingCategorySupplement = TypeBuildingSupplement.vrijstaande_woning;
                    break;
            }
            // The Specified flag follows the XmlSerializer pattern: the element is written only
            // when the flag is true. For codes outside 1 to 10, such as 0 or 11, the switch
            // assigns nothing and the flag is false, so the element is left out rather than
            // written with a default value.
            GebouwInformatie.BuildingCategorySupplementSpecified = WoningSubType > 0 && WoningSubType < 11;

        }
        /// <summary>
        /// Converts a numeric dwelling type code from 1 to 8 into the export's building category.
        /// This is a separate numbering from the subtype codes.
        /// </summary>
        private static void VulGebouwType(int WoningType, ObjectInformationType GebouwInformatie)
        {
            switch (WoningType)
            {
                case 1:
                    GebouwInformatie.BuildingCategory = TypeBuilding.vrijstaand;
                    break;
                case 2:
                    GebouwInformatie.BuildingCategory = TypeBuilding.seriewoning;
                    break;
                case 3:
                    GebouwInformatie.BuildingCategory = TypeBuilding.brede_portiekflat;
                    break;
                case 4:
                    GebouwInformatie.BuildingCategory = TypeBuilding.smalle_portiekflat;
                    break;
                case 5:
                    GebouwInformatie.BuildingCategory = TypeBuilding.portaalflat;
                    break;
                case 6:
                    GebouwInformatie.BuildingCategory = TypeBuilding.maisonette;
                    break;
                case 7:
                    GebouwInformatie.BuildingCategory = TypeBuilding.grachtenpand;
                    break;
                case 8:
                    GebouwInformatie.BuildingCategory = TypeBuilding.appartement;
                    break;
            }
            // BuildingCategorySpecified is true only for codes 1 to 8. Any other code leaves
            // BuildingCategory untouched and keeps the element out of the XML.
            GebouwInformatie.BuildingCategorySpecified = WoningType > 0 && WoningType < 9;

        }

        /// <summary>
        /// Reads the integer "renovatiejaar" property of the given building from the model.
        /// </summary>
        private static string BepaalRenovatieJaar(DhGebouwModel.DhGebouwModel Gebouwmodel, Guid GebouwId)
        {
            string EpgRenovatieJaar = string.Empty;
            int GebouwRenovatieJaar;

            // A year is returned only when the read succeeds and the value is above 1900. For
            // example, 1901 returns "1901", while 1900, 0 or a failed read all return an empty
            // string, which callers treat as "no renovation year".
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebouwId, "renovatiejaar", out GebouwRenovatieJaar, null))
            {
                if (GebouwRenovatieJaar > 1900)
                {
                    EpgRenovatieJaar = GebouwRenovatieJaar.ToString();
                }
            }
            return EpgRenovatieJaar;
        }

        /// <summary>
        /// Unlike the model-based overload, this overload never applies a year threshold. If
        /// RenovatiejaarMag is set, it returns Renovatiejaar as text. Otherwise it returns the
        /// construction year it was given.
        /// </summary>
        private static string BepaalRenovatieJaar(EPGResultaatGebouw GebouwResultaatEPG, String Bouwjaar)
        {
            String EpgRenovatieJaar = string.Empty;
            if (GebouwResultaatEPG.RenovatiejaarMag)
            {
                EpgRenovatieJaar = GebouwResultaatEPG.Renovatiejaar.ToString();
            }
            else
            {
                EpgRenovatieJaar = Bouwjaar;
            }
            return EpgRenovatieJaar;
        }

        /// <summary>
        /// Fills the survey summary. EPCClass is cleared, and the energy index is the EPC value
        /// with two decimals.
        /// </summary>
        private static void VulOpnameSamenvatting(RegelgevingProjectGegevens ProjectGegevens, EPGResultaat resultaat, EPCEPCSurveySummary EpcOpnameSamenvatting)
        {
            EpcOpnameSamenvatting.EPCClass = null;
            EpcOpnameSamenvatting.EPCIndex = GeefEpcEnergieIndex(resultaat);
            // The survey date is written as eight digits: a four-digit year, then two-digit month
            // and day. The custom pattern has no separators.
            EpcOpnameSamenvatting.SurveyDate = ProjectGegevens.Opnamedatum.ToString("yyyyMMdd");
            EpcOpnameSamenvatting.SurveyMethod = new EPCEPCSurveySummarySurveyMethod();
            EpcOpnameSamenvatting.SurveyMethod.TypeCalculation = GeefBerekeningType();
            // The area effect is marked as not applicable. AreaEffectPercentageSpecified is false,
            // so the percentage of 0 is not serialized.
            EpcOpnameSamenvatting.SurveyMethod.AreaEffect = EpbdYesNo.nonapplicable;
            EpcOpnameSamenvatting.SurveyMethod.AreaEffectPercentage = 0;
            EpcOpnameSamenvatting.SurveyMethod.AreaEffectPercentageSpecified = false;
            EpcOpnameSamenvatting.SurveyMethod.Scope = Scope.Building;
        }

        /// <summary>
        /// Rounds EPC to two decimals by formatting it with "F2" in the current culture and parsing
        /// it back. For example, 0.4567 becomes 0.46m.
        /// </summary>
        private static decimal GeefEpcEnergieIndex(EPGResultaat resultaat)
        {
            return Convert.ToDecimal(resultaat.EPC.ToString("F2"));
        }

        /// <summary>
        /// Returns Class.A for every input; resultaat is not read.
        /// </summary>
        private static Regelgeving.Energie.Xml.Class GeefEpcLabelKlasse(EPGResultaat resultaat)
        {
            return Regelgeving.Energie.Xml.Class.A;

        }

        /// <summary>
        /// Uses the "en" culture so the decimal separator is always a dot, whatever the machine's
        /// culture is. The "f2" format adds no group separators. For example, 1234.567 becomes
        /// "1234.57".
        /// </summary>
        private static string GenereerEpbdNumericString(double Waarde)
        {
            return Waarde.ToString("f2", new System.Globalization.CultureInfo("en"));
        }

        /// <summary>
        /// Builds the fixed-point format string from the requested number of decimals, so a value
        /// of 2 gives "F2". With the default of 0, a value of 35.6 becomes "36". The output also
        /// uses the "en" culture for a dot separator.
        /// </summary>
        private static string MaakStringVanDouble(double Waarde, int AantalDecimalen = 0)
        {
            return Waarde.ToString("F" + AantalDecimalen.ToString(), new System.Globalization.CultureInfo("en"));
        }

        /// <summary>
        /// Runs the installation exporters in a fixed order. All of them receive the same
        /// GebruikteVerklaringen list by reference, so any declarations recorded by one are visible
        /// to the ones after it. Only the ventilation exporter gets the calculation zones.
        /// </summary>
        private static void VulInstallaties(GebouwInvoer gebouwInvoerData, Dictionary<Guid, EPGRekenzone> rekenZones, RegelgevingProjectGegevens ProjectGegevens, EPGResultaat resultaatEPG, ref List<int> GebruikteVerklaringen)
        {
            VulInstallatiesVerwarming(gebouwInvoerData, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
            VulInstallatiesTapwater(gebouwInvoerData, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
            VulInstallatiesKoeling(gebouwInvoerData, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
            VulInstallatiesBevochtiging(gebouwInvoerData, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
            VulInstallatiesVentilatie(gebouwInvoerData, rekenZones, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
            VulInstallatiesZonneEnergie(gebouwInvoerData, ProjectGegevens, resultaatEPG, ref GebruikteVerklaringen);
        }

        /// <summary>
        /// Writes every solar collector first and then every PV system into one array, numbering
        /// them consecutively. For example, two collector systems with 2 and 1 collectors plus 2 PV
        /// systems give five slots: the collectors get ids "0" to "2" and the PV systems get ids
        /// "3" and "4".
        /// </summary>
        private static void VulInstallatiesZonneEnergie(GebouwInvoer gebouwInvoerData, RegelgevingProjectGegevens projectGegevens, EPGResultaat resultaatEPG, ref List<int> GebruikteVerklaringen)
        {
            // The array holds one slot per collector and one per PV system, as the collector loop
            // below writes one entry per collector, and the PV loop continues from the same index.
            int AantalZonnesystemen = resultaatEPG.ZonnecollectorSystemen.Sum(s => s.Collectoren.Count()) + resultaatEPG.Productie.PVSystemen.Count();
            gebouwInvoerData.ZonneEnergiesystemen = new ZonneEnergiesystemenZonneEnergiesysteem[AantalZonnesystemen];
            // The index i serves as both the array position and the id, and it carries on from the
            // collector loop into the PV loop. This keeps ids unique and the array filled without
            // gaps.
            int i = 0;
            foreach (EPGResultaatZonnecollectorSysteem ZonnecollectorSysteem in resultaatEPG.ZonnecollectorSystemen)
            {
                foreach (EPGResultaatZonnecollectorCollector Collector in ZonnecollectorSysteem.Collectoren)
                {
                    ZonneEnergiesystemenZonneEnergiesysteem ZonneEnegieSysteem = new ZonneEnergiesystemenZonneEnergiesysteem();
                    ZonneEnegieSysteem.id = i.ToString();
                    ZonneEnegieSysteem.Omschrijving = Collector.Naam;
                    // The area, tilt and orientation are taken from the single collector. The
                    // after-heating type, contribution and hot-water reference are taken from the
                    // collector system it belongs to, so every collector of one system shares
                    // those values.
                    ZonneEnegieSysteem.A = Collector.A_col;
                    ZonneEnegieSysteem.Helling = MaakStringVanDouble(Collector.Helling, 0);
                    ZonneEnegieSysteem.Orientatie = VertaalOrientatie(Collector.Orientatie);
                    ZonneEnegieSysteem.BeschaduwingsreductiefactorJaar = Collector.F_sh_ob_an;

                    // ItemsElementName and Items are parallel arrays. Entry k of ItemsElementName
                    // names the XML element that Items[k] is written as, so both arrays must have
                    // the same length and matching positions. Each collector gets all 32 entries,
                    // and most of them are fixed values.
                    ZonneEnegieSysteem.ItemsElementName = new ItemsChoiceType2[32];
                    ZonneEnegieSysteem.Items = new object[32];
                    ZonneEnegieSysteem.ItemsElementName[0] = ItemsChoiceType2.Eta0;
                    ZonneEnegieSysteem.Items[0] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[1] = ItemsChoiceType2.InstReg;
                    ZonneEnegieSysteem.Items[1] = false;
                    ZonneEnegieSysteem.ItemsElementName[2] = ItemsChoiceType2.NaverwarmingsType;
                    // The result is a boxed enum that depends on whether the after-heater is
                    // integrated and, if so, whether it burns gas.
                    ZonneEnegieSysteem.Items[2] = BepaalTypeVerwarmer(ZonnecollectorSysteem.GeintegreerdeNaverwarmer, ZonnecollectorSysteem.NaverwarmingGas);
                    ZonneEnegieSysteem.ItemsElementName[3] = ItemsChoiceType2.Opslag;
                    ZonneEnegieSysteem.Items[3] = ZonnecollectorWarmteopslagEnumeration.warmteopslag_elektrisch;
                    ZonneEnegieSysteem.ItemsElementName[4] = ItemsChoiceType2.Ref;
                    ZonneEnegieSysteem.Items[4] = Collector.Zonnekeur;
                    ZonneEnegieSysteem.ItemsElementName[5] = ItemsChoiceType2.Toegepast;
                    ZonneEnegieSysteem.Items[5] = true;
                    ZonneEnegieSysteem.ItemsElementName[6] = ItemsChoiceType2.VermCollP;
                    ZonneEnegieSysteem.Items[6] = VermogenCollectorpompEnumeration.eenvoudige_waakvlam;
                    ZonneEnegieSysteem.ItemsElementName[7] = ItemsChoiceType2.CollectorType;
                    ZonneEnegieSysteem.Items[7] = new ZonneEnergiesystemenZonneEnergiesysteemCollectortype();
                    ZonneEnegieSysteem.ItemsElementName[8] = ItemsChoiceType2.V_Comp_ch;
                    ZonneEnegieSysteem.Items[8] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[9] = ItemsChoiceType2.InstWarm;
                    ZonneEnegieSysteem.Items[9] = false;
                    ZonneEnegieSysteem.ItemsElementName[10] = ItemsChoiceType2.CollOpslagWPInst_ref;
                    // A negative TapwatersysteemIndex means there is no linked hot-water system.
                    // Only a non-negative index is cast to uint and marked as specified, so the
                    // cast never sees a negative number.
                    if (ZonnecollectorSysteem.TapwatersysteemIndex >= 0) 
                    {
                        ZonneEnegieSysteem.Items[10] = new OptionalReference { @ref = (uint) ZonnecollectorSysteem.TapwatersysteemIndex, refSpecified = true };
                    }
                    else
                    {
                        ZonneEnegieSysteem.Items[10] = new OptionalReference { refSpecified = false };
                    }
                    ZonneEnegieSysteem.ItemsElementName[11] = ItemsChoiceType2.CollOpslagWPVerw_ref;
                    // The reference to a heating system is always left unspecified for collectors.
                    ZonneEnegieSysteem.Items[11] = new OptionalReference{ refSpecified = false }; 
                    ZonneEnegieSysteem.ItemsElementName[12] = ItemsChoiceType2.TheoOpCapIntern;
                    ZonneEnegieSysteem.Items[12] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[13] = ItemsChoiceType2.TheoNaverwarmingsCap;
                    // The system's solar contribution is written under the TheoNaverwarmingsCap
                    // element name.
                    ZonneEnegieSysteem.Items[13] = ZonnecollectorSysteem.Zonbijdrage;
                    ZonneEnegieSysteem.ItemsElementName[14] = ItemsChoiceType2.CollL_ch;
                    ZonneEnegieSysteem.Items[14] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[15] = ItemsChoiceType2.VeranderingInformatieWTWSysteem;
                    ZonneEnegieSysteem.Items[15] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[16] = ItemsChoiceType2.Afgedekt;
                    ZonneEnegieSysteem.Items[16] = true;
                    ZonneEnegieSysteem.ItemsElementName[17] = ItemsChoiceType2.AfvoerEnergie;
                    ZonneEnegieSysteem.Items[17] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[18] = ItemsChoiceType2.H_col_zp;
                    ZonneEnegieSysteem.Items[18] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[19] = ItemsChoiceType2.alfa1;
                    ZonneEnegieSysteem.Items[19] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[20] = ItemsChoiceType2.ConsFact;
                    ZonneEnegieSysteem.Items[20] = true;
                    ZonneEnegieSysteem.ItemsElementName[21] = ItemsChoiceType2.CollOpslagVol;
                    ZonneEnegieSysteem.Items[21] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[22] = ItemsChoiceType2.UitnutZP;
                    ZonneEnegieSysteem.Items[22] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[23] = ItemsChoiceType2.EnerZP;
                    ZonneEnegieSysteem.Items[23] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[24] = ItemsChoiceType2.SamenBufferOpslag;
                    ZonneEnegieSysteem.Items[24] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[25] = ItemsChoiceType2.Psishu;
                    ZonneEnegieSysteem.Items[25] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[26] = ItemsChoiceType2.CollOpslag_khwali;
                    ZonneEnegieSysteem.Items[26] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[27] = ItemsChoiceType2.Toegepast1;
                    ZonneEnegieSysteem.Items[27] = false;
                    ZonneEnegieSysteem.ItemsElementName[28] = ItemsChoiceType2.CollWPInst_N_P;
                    ZonneEnegieSysteem.Items[28] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[29] = ItemsChoiceType2.CollWPInst_N_h;
                    ZonneEnegieSysteem.Items[29] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[30] = ItemsChoiceType2.CollOpslagWPInst_theta;
                    ZonneEnegieSysteem.Items[30] = 0.0;
                    ZonneEnegieSysteem.ItemsElementName[31] = ItemsChoiceType2.Etaq60;
                    ZonneEnegieSysteem.Items[31] = false;

                    // Collectors are never marked as PVT. Only the PV loop sets these flags from
                    // its source data.
                    ZonneEnegieSysteem.PVTsysteem = false;
                    ZonneEnegieSysteem.PVTafgedekt = false;

                    gebouwInvoerData.ZonneEnergiesystemen[i] = ZonneEnegieSysteem;
                    i++;
                }
            }
            // Each PV system gets only four choice entries: area, integration type, production
            // factor and cell type. Its PVT flags come from the system itself.
            foreach (EPGResultaatPVSysteem PvSysteem in resultaatEPG.Productie.PVSystemen)
            {
                ZonneEnergiesystemenZonneEnergiesysteem ZonneEnegieSysteem = new ZonneEnergiesystemenZonneEnergiesysteem();
                ZonneEnegieSysteem.id = i.ToString();
                ZonneEnegieSysteem.Omschrijving = PvSysteem.Naam;
                ZonneEnegieSysteem.A = PvSysteem.A_PV;
                ZonneEnegieSysteem.Helling = MaakStringVanDouble(PvSysteem.Helling, 0);
                ZonneEnegieSysteem.Orientatie = VertaalOrientatie(PvSysteem.Orientatie);
                ZonneEnegieSysteem.BeschaduwingsreductiefactorJaar = PvSysteem.F_sh_ob_an;

                ZonneEnegieSysteem.ItemsElementName = new ItemsChoiceType2[4];
                ZonneEnegieSysteem.Items = new object[4];
                ZonneEnegieSysteem.ItemsElementName[0] = ItemsChoiceType2.PVArea;
                // S_PV is written as a whole-number string, for example 12.4 becomes "12". By
                // contrast, A is taken from A_PV without formatting.
                ZonneEnegieSysteem.Items[0] = MaakStringVanDouble(PvSysteem.S_PV, 0);
                ZonneEnegieSysteem.ItemsElementName[1] = ItemsChoiceType2.PVintegratietype;
                ZonneEnegieSysteem.Items[1] = VertaalBouwintegratietype(PvSysteem.Integratie);
                ZonneEnegieSysteem.ItemsElementName[2] = ItemsChoiceType2.PVProductiefactor;
                ZonneEnegieSysteem.Items[2] = PvSysteem.RF_PV;
                ZonneEnegieSysteem.ItemsElementName[3] = ItemsChoiceType2.PVceltype;
                ZonneEnegieSysteem.Items[3] = VertaalCeltype(PvSysteem.Celtype);
                ZonneEnegieSysteem.PVTsysteem = PvSysteem.IsPVT;
                ZonneEnegieSysteem.PVTafgedekt = PvSysteem.IsAfgedekt;

                gebouwInvoerData.ZonneEnergiesystemen[i] = ZonneEnegieSysteem;
                i++;
            }
        }

        /// <summary>
        /// Returns geen unless the after-heater is integrated. The gas flag is only checked for
        /// integrated heaters, where it chooses between the gas-burner value and the electric
        /// value.
        /// </summary>
        private static object BepaalTypeVerwarmer(bool GeintegreerdeNaverwarmer, bool NaverwarmingGas)
        {
            ZonnecollectorVoorNaVerwarmingEnumeration TypeNaverwarming = ZonnecollectorVoorNaVerwarmingEnumeration.geen;
            if(GeintegreerdeNaverwarmer)
            {
                if(NaverwarmingGas)
                {
                    TypeNaverwarming = ZonnecollectorVoorNaVerwarmingEnumeration.naverwarming_geintegreerd_tapwatervoorziening_gasbrander;
                }
                else
                {
                    TypeNaverwarming = ZonnecollectorVoorNaVerwarmingEnumeration.naverwarming_geintegreerd_tapwatervoorziening_elektrisch;
                }
            }

            return TypeNaverwarming;

        }

    }

}
