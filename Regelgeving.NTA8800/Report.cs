/*
 * Turns a calculated NTA8800Building into report output in two independent ways.
 * GenerateResultsSummary returns a RegelgevingValidatie whose items are built one at a time
 * through GenerateInfoItem. GeneratePdfReport writes a chapter into a RegelgevingRapport by
 * calling the GenerateTable writers in a fixed sequence. Each table writer keeps the same order of
 * calls on the report: open a table with NieuweTabel (directly or through
 * GenerateTableHeadersInstallation), add rows through the AddTableRow overloads or NieuweTabelRij,
 * and finish with SluitTabel before the next table opens. The AddTableRowIfRelevant and
 * AddTableRowIfNotZero wrappers decide which rows appear, and the AddPartsToTable overloads group
 * envelope parts by orientation and inclination before writing each part. No state is kept between
 * calls apart from the report passed in; unit suffixes and month names are constants, and the
 * monthly writers read every series at indexes 0 to 11.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using Regelgeving.Rapportage;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Builds the energy-performance part of the assessment report: a flat summary list for
    /// validation, and the PDF chapter with its result, input and monthly tables.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Each unit text starts with a space so it can be appended straight after a formatted
        /// number, for example "12.5" + " m²" gives "12.5 m²".
        /// </summary>
        private const string cUnit_power_per_flow = " W/(dm³/s)";
        /// <summary>
        /// Generator nominal loads and pump powers in the installation tables all carry this kW
        /// suffix, so those values are labelled as kilowatts.
        /// </summary>
        private const string cUnit_power = " kW";
        private const string cUnit_GJ = " GJ";
        private const string cUnit_kg = " kg";
        private const string cUnit_W = " W";
        private const string cUnit_kWh = " kWh";
        private const string cUnit_kWh_m2 = " kWh/m²";
        private const string cUnit_W_m2 = " W/m²";
        private const string cUnit_Wp = " Wp";
        /// <summary>
        /// Shared by the building volume and the gas consumption rows, which are both labelled in
        /// cubic metres.
        /// </summary>
        private const string cUnit_volume = " m³";
        private const string cUnit_aeq = " m³aeq";
        /// <summary>
        /// Storage vessel contents in the hot-water table are labelled in litres with this suffix.
        /// </summary>
        private const string cUnit_holding_capacity = " l";
        /// <summary>
        /// Only the kitchen pipe diameter uses this suffix; the pipe diameters in the heating and
        /// cooling distribution blocks carry the metre suffix.
        /// </summary>
        private const string cUnit_diameter = " mm";
        private const string cUnit_length = " m";
        private const string cUnit_area = " m²";
        private const string cUnit_perc = " %";
        /// <summary>
        /// Used for the individual heating temperature corrections, which are differences; absolute
        /// temperatures and the total correction use the °C suffix below.
        /// </summary>
        private const string cUnit_temperature_delta = " K";
        private const string cUnit_temperature = " °C";
        private const string cUnit_inclination = " °";
        private const string cUnit_flow = " dm³/s";
        private const string cUnit_airflow = " m³/h";
        private const string cUnit_infiltration = " dm³/(s·m²)";
        private const string cUnit_thermal_conductivity = " W/(m∙K)";
        private const string cUnit_heat_exchange = " W/(m²∙K)";
        private const string cUnit_heat_resistance = " (m²∙K)/W";
        private const string cUnit_heat_loss = " W/K";
        private const string cUnit_hour = " h";

        /// <summary>
        /// Bracketed unit labels for table headers, as opposed to the cUnit_ suffixes that follow
        /// values.
        /// </summary>
        private const string cHeader_GJ = "[GJ]";
        private const string cHeader_kg = "[kg]";
        private const string cHeader_kWh = "[kWh]";
        private const string cHeader_kWh_m2 = "[kWh/m²]";
        private const string cHeader_volume = "[m³]";
        private const string cHeader_aeq = "[m³aeq]";
        private const string cHeader_length = "[m]";
        private const string cHeader_area = "[m²]";
        private const string cHeader_inclination = "[°]";
        private const string cHeader_perc = "[%]";

        /// <summary>
        /// Dutch month abbreviations; index 0 is January, matching the 0..11 index used for the
        /// monthly arrays.
        /// </summary>
        private static readonly string[] cMonths = { "jan", "feb", "maa", "apr", "mei", "jun", "jul", "aug", "sep", "okt", "nov", "dec" };

        /// <summary>
        /// Returns the results as info items. The first block is always present; the second depends
        /// on CalculateMWA and, without it, on ExistingBuilding.
        /// </summary>
        public static RegelgevingValidatie GenerateResultsSummary(NTA8800Building Building)
        {
            // Solar production counts both PV and PVT output, summed over all months and
            // production entries of every climate zone.
            var E_PV_delivery = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_PV_out.Sum() + x.E_el_PVT_out.Sum()));
            // CHP output is summed the same way as solar, over every production entry and month of
            // every climate zone, and is kept as a separate total so it can be added to the solar
            // figure below.
            var E_WKK_delivery = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_chp_out.Sum()));
            // Items receive the lines in the order of the Add calls that follow, so the order of
            // these calls sets the order of the summary.
            RegelgevingValidatie Validatie = new RegelgevingValidatie();

            // The single-space value and requirement make this a section heading row rather than a
            // result.
            Validatie.Items.Add(GenerateInfoItem("ENERGIEVERBRUIK", " ", " ", " "));
            // Totals are formatted with "f0", which rounds to whole kWh in the current culture;
            // for example 1234.4 becomes "1234".
            Validatie.Items.Add(GenerateInfoItem($"Verwarming [kWh]", "E;H", Building.Results.E_H_tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Warm tapwater [kWh]", "E;W", Building.Results.E_W_tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Koeling [kWh]", "E;C", Building.Results.E_C_tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Bevochtiging [kWh]", "E;hum", Building.Results.E_hum_tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Ventilatoren [kWh]", "E;V", Building.Results.E_V_tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Verlichting [kWh]", "E;L", Building.Results.E_L_tot.ToString("f0")));
            // The single "Productie" line adds solar and CHP output together; the PDF overview
            // lists them on separate lines.
            Validatie.Items.Add(GenerateInfoItem($"Productie [kWh]", "E;PV", (E_PV_delivery + E_WKK_delivery).ToString("f0")));
            // W_aux_tot is a series and is summed here, while the E_..._tot values above are
            // single numbers formatted directly.
            Validatie.Items.Add(GenerateInfoItem($"Hulpenergie [kWh]", "W;aux;tot", Building.Results.W_aux_tot.Sum().ToString("f0")));

            Validatie.Items.Add(GenerateInfoItem($"TOTAAL", " ", " ", " "));
            // E_PTot is also a series that is summed before formatting, unlike E_Pren_Tot on the
            // next line, which is a single value.
            Validatie.Items.Add(GenerateInfoItem($"Karakteristiek energiegebruik [kWh]", "E;P;tot", Building.Results.E_PTot.Sum().ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Jaarlijks hernieuwbaar energiegebruik [kWh]", "E;Pren;tot", Building.Results.E_Pren_Tot.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Jaarlijkse warmtebehoefte [kWh]", "Q;H+C;nd;BENG", Building.Results.Q_HC_nd_ventsysC1.ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Netto warmtebehoefte [kWh/m²]", "Q;H;nd;net", Building.Results.E_H_nd.ToString("f0")));
            // The source energy is summed over every generator in every climate zone; any
            // generator's Q_HD_hp_in_bron series counts, whatever its type.
            Validatie.Items.Add(GenerateInfoItem($"Bron-energie warmtepomp [kWh]", "Q;HD;hp;in;bron", Building.ClimateZones.Sum(z => z.HeatingInput.Generators.Sum(g => g.Q_HD_hp_in_bron.Sum())).ToString("f0")));
            Validatie.Items.Add(GenerateInfoItem($"Gebruiksoppervlakte [m²]", "A;g", Building.Results.A_g_tot.ToStringOpp()));
            Validatie.Items.Add(GenerateInfoItem($"Verliesoppervlakte [m²]", "A;ls", Building.A_ls.ToStringOpp()));

            // With tailored advice, consumption per carrier replaces the performance indicators
            // and the label.
            if (Building.CalculateMWA)
            {
                Validatie.Items.Add(GenerateInfoItem($"MAATWERKADVIES", " ", " ", " "));
                // The advice lines pass an empty symbol rather than a single space, and they keep
                // the default requirement of one space.
                Validatie.Items.Add(GenerateInfoItem($"Elektriciteitsverbruik [kWh]", "", Building.Results.ElectricityTotal.ToString("f0")));
                Validatie.Items.Add(GenerateInfoItem($"Gasverbruik [m³]", "", Building.Results.GasTotal.ToString("f0")));
                Validatie.Items.Add(GenerateInfoItem($"Biomassa verbruik [m³aeq]", "", Building.Results.BiomassTotal.ToString("f0")));
                Validatie.Items.Add(GenerateInfoItem($"Externe warmtelevering [GJ]", "", Building.Results.ExternalHeatTotal.ToString("f0")));
                // External cooling delivery is always reported as 0 here.
                Validatie.Items.Add(GenerateInfoItem($"Externe koudelevering [GJ]", "", 0.ToString("f0")));
                Validatie.Items.Add(GenerateInfoItem($"Opbrengst PV [kWh]", "", Building.Results.E_pr_el.Sum().ToString("f0")));
                // In this summary the CO2 total appears only with tailored advice, whereas the PDF
                // overview also lists it for the performance-indicator case.
                Validatie.Items.Add(GenerateInfoItem($"Totale CO2-uitstoot [kg]", "m;CO2;tot", Building.Results.CO2_Tot.Sum().ToString("f0")));
            }
            else
            {
                Validatie.Items.Add(GenerateInfoItem($"ENERGIEPRESTATIE INDICATOREN", " ", " ", " "));
                // Existing buildings get no requirement column; new buildings show the legal limit
                // next to each indicator.
                if (Building.ExistingBuilding)
                {
                    // Indicators per m² use two decimals and the renewable share uses one, the
                    // same precision as the requirements in the new-building branch.
                    Validatie.Items.Add(GenerateInfoItem($"Energiebehoefte gebouw [kWh/m²]", "Ewe;HC;nd;ventsysC1", Building.Results.Ewe_HC_nd_ventsysC1.ToString("f2")));
                    Validatie.Items.Add(GenerateInfoItem($"Primair energiegebruik [kWh/m²]", "Ewe;PTot", Building.Results.Ewe_PTot.ToString("f2")));
                    Validatie.Items.Add(GenerateInfoItem($"Aandeel hernieuwbare energie [%]", "RER;PrenTot", Building.Results.RER_PrenTot.ToString("f1")));
                    Validatie.Items.Add(GenerateInfoItem($"Hernieuwbare energie [kWh/m²]", "Ewe;PrenTot", Building.Results.Ewe_PrenTot.ToString("f2")));
                    // Here the overheating value is printed even when it is zero or negative,
                    // unlike the PDF overview, which replaces such values with "-".
                    Validatie.Items.Add(GenerateInfoItem($"Temperatuuroverschrijding", "TO;juli;max", Building.Results.TO_juli.ToString("f2")));
                }
                else
                {
                    // The fourth argument fills the item's Required field, so each indicator
                    // carries its limit next to the value.
                    Validatie.Items.Add(GenerateInfoItem($"Energiebehoefte gebouw [kWh/m²]", "Ewe;HC;nd;ventsysC1", Building.Results.Ewe_HC_nd_ventsysC1.ToString("f2"), Building.Results.Beng1_requirement.ToString("f2")));
                    Validatie.Items.Add(GenerateInfoItem($"Primair energiegebruik [kWh/m²]", "Ewe;PTot", Building.Results.Ewe_PTot.ToString("f2"), Building.Results.Beng2_requirement.ToString("f2")));
                    Validatie.Items.Add(GenerateInfoItem($"Aandeel hernieuwbare energie [%]", "RER;PrenTot", Building.Results.RER_PrenTot.ToString("f1"), Building.Results.Beng3_requirement.ToString("f1")));
                    // The renewable energy indicator has no limit, so a single space is passed
                    // explicitly to keep the requirement field blank.
                    Validatie.Items.Add(GenerateInfoItem($"Hernieuwbare energie [kWh/m²]", "Ewe;PrenTot", Building.Results.Ewe_PrenTot.ToString("f2"), " "));
                    Validatie.Items.Add(GenerateInfoItem($"Temperatuuroverschrijding", "TO;juli;max", Building.Results.TO_juli.ToString("f2"), Building.Results.TOjuli_requirement.ToString("f2")));
                }
                // The value is shown with 1 decimal and the limit with 0, the same rounding as the
                // "De Standaard" table.
                Validatie.Items.Add(GenerateInfoItem($"Standaard [kWh/m²]", " ", Building.Results.E_H_nd.ToString(1), Building.Results.Standard.ToString(0)));
                // EnergyLabel is already text and is placed without formatting, with a blank
                // requirement.
                Validatie.Items.Add(GenerateInfoItem($"Energielabel", " ", Building.Results.EnergyLabel, " "));

            }
            return Validatie;
        }

        /// <summary>
        /// Every summary line is an Info item tagged "NTA8800", so none of them counts as a pass or
        /// a fail.
        /// </summary>
        private static RegelgevingValidatieItem GenerateInfoItem(string Description, string Symbol, string Value, string Required = " ")
        {
            // The constructor receives Required before Value, the reverse of this method's
            // parameter order, so the two strings must not be swapped when the call is edited.
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Info, Description, "NTA8800", Symbol, null, Required, Value);
        }



        /// <summary>
        /// Writes the whole chapter in a fixed order. The NieuwePagina and LegeRegel calls between
        /// sections set the page layout, so moving a section also moves its page break.
        /// </summary>
        public void GeneratePdfReport(RegelgevingRapport Report, NTA8800Building Building, int Version, MWAData ParametersMWA = null)
        {
            // Opens the chapter under which every table written below appears; all later calls add
            // to this chapter.
            Report.NieuwHoofdstuk("Energieprestatie");

            // Starts empty, so with no tailored-advice parameters and a Version outside 1 to 3 an
            // empty text line is written.
            string methode = "";
            // The tailored-advice prefix is placed before the calculation-core text, so it must be
            // set before the version text is appended.
            if (ParametersMWA != null)
            {
                // The "\n" splits the method text over two lines, with the version text following
                // on the second.
                methode = "Smart Twin Maatwerkadvies 1.0 volgens Modelbeschrijving v007,\ngebaseerd op ";
            }
            // Only versions 1 to 3 add a core description; any other value adds nothing to the
            // method line.
            if (Version == 1) { methode += "Ralvitia NTA8800 rekenkern 2.0 volgens NTA8800:2020+A1"; }
            else if (Version == 2) { methode += "Ralvitia NTA8800 rekenkern 3.0 volgens NTA8800:2022"; }
            else if (Version == 3) { methode += "Smart Twin NTA8800 rekenkern 4.0 volgens NTA8800:2023"; }
            // The prefix and version text are written as one text call, so they always appear
            // together.
            Report.TekstRegel(methode);

            // The registration line is only written when an id with visible characters is present.
            if (!string.IsNullOrWhiteSpace(Building.RegistrationId))
            {
                // The registration id is placed in the sentence exactly as stored.
                Report.TekstRegel($"Dit gebouw is geregistreerd bij EP-Online onder registratienummer {Building.RegistrationId}");
            }




            // A blank line separates the method and registration text from the first table.
            Report.LegeRegel();
            // The overview and Standard tables follow each other directly; the Standard table adds
            // its own blank line before it closes.
            GenerateTableOverview(Report, Building);
            GenerateTableStandard(Report, Building);
            Report.LegeRegel();
            // The per-carrier energy table closes the first section; the tailored-advice table or
            // the building table follows on a new page.
            GenerateTableEnergyUse(Report, Building);
            // The tailored-advice parameter table is only written when parameters are passed, and
            // it starts on its own page.
            if (ParametersMWA != null)
            {
                Report.NieuwePagina();
                // GenerateTableMaatwerkadvies reads the first calculation zone of the first
                // climate zone, so this call needs a building with at least one of each.
                GenerateTableMaatwerkadvies(Report, Building, ParametersMWA);
            }

            // Resultaten indeling gebouw zones, instellingen, installaties
            Report.NieuwePagina();
            // Building properties open the input section; the zone tables follow on the same page
            // after a blank line.
            GenerateTableBuilding(Report, Building);

            Report.LegeRegel();
            // Writes one table per calculation zone, so buildings with many zones make this page
            // run on.
            GenerateTableZones(Report, Building);

            // opaak en transparant
            Report.NieuwePagina();
            // Opaque and transparent parts share a page and are each written per calculation zone.
            GenerateTableOpaqueParts(Report, Building);
            Report.LegeRegel();
            GenerateTableTransparantParts(Report, Building);
            // Writes nothing for zones where no window has summer-night ventilation.
            GenerateTableSummerNightVentilation(Report, Building);
            // Writes its own blank line before each table it creates, so no LegeRegel is needed
            // before this call.
            GenerateTableUnheatedAdjacentRooms(Report, Building);
            Report.LegeRegel();
            // Thermal bridges close the envelope section, grouped per calculation zone.
            GenerateTableThermalBridges(Report, Building);

            // verwarming
            Report.NieuwePagina();
            // Heating writes one table per climate zone, starting a new page.
            GenerateTableHeating(Report, Building);

            // warm tapwater
            Report.LegeRegel();
            // Hot water writes one table per hot-water system in each climate zone.
            GenerateTableHotWater(Report, Building);

            // ventilatie
            Report.NieuwePagina();
            // Ventilation starts a new page and writes one table per climate zone.
            GenerateTableVentilation(Report, Building);

            // Koeling
            Report.LegeRegel();
            // Climate zones without a cooling system add nothing here, leaving only the blank line
            // above.
            GenerateTableCooling(Report, Building);

            // Verlichting
            Report.LegeRegel();
            // Lighting writes one table per lighting zone in each calculation zone.
            GenerateTableLighting(Report, Building);

            // PV
            Report.LegeRegel();
            // PV writes one table per module in each climate zone's production input.
            GenerateTablePV(Report, Building);

            Report.NieuwePagina();
            // Monthly totals start a new page, with one table for electricity and one for natural
            // gas.
            GenerateExtendedTableEnergyUse(Report, Building);

            Report.NieuwePagina();
            // The monthly detail tables read series at indexes 0 to 11, so every heating, cooling
            // and hot-water series they use must hold at least 12 values.
            GenerateExtendedTableHeating(Report, Building);
            GenerateExtendedTableCooling(Report, Building);
            // Hot water gives a single building-level table, unlike heating and cooling, which
            // give one table per calculation zone.
            GenerateExtendedTableHotWater(Report, Building);
        }

        /// <summary>
        /// Lists the input parameters used for tailored advice. Usage-dependent setpoints come
        /// first, once per distinct usage function, followed by building-wide constants and the
        /// supplied parameters.
        /// </summary>
        public static void GenerateTableMaatwerkadvies(RegelgevingRapport report, NTA8800Building building, MWAData parameters)
        {

            // Opens the eight-column installation table that every row below fills; the rows pass
            // NrBold 0 and ExtraCells 1, which match the overload's defaults.
            GenerateTableHeadersInstallation(report, "Maatwerkadvies parameters");


            // Distinct() makes a usage function that occurs in several zones appear only once.
            foreach (var usage in building.ClimateZones.SelectMany(c => c.CalculationZones.SelectMany(z => z.UsageFunctions.Select(u => u.Function))).Distinct())
            {
                // The usage name in capitals serves as a sub-heading row with empty symbol and
                // value cells.
                AddTableRow(report, usage.ToStringNL().ToUpper(), "", "", 0, 1);
                // Heating setpoints are looked up by usage function, so each usage found in the
                // zones must have an entry in these tables.
                AddTableRow(report, "Setpointtemperatuur verwarming", "θ;int;set;H;stc", Table7_11.Theta_int_set_H_stc_zi[usage].ToString(1) + cUnit_temperature, 0, 1);
                AddTableRow(report, "Verlaagde setpoint verwarming", "θ;int;set;H;low;day", Table7_12.Theta_int_set_H_low_day[usage].ToString(1) + cUnit_temperature, 0, 1);
                AddTableRow(report, "Verlaagde setpoint verwarming", "θ;int;set;H;low;wknd", Table7_12.Theta_int_set_H_low_wknd[usage].ToString(1) + cUnit_temperature, 0, 1);
                AddTableRow(report, "Setpoint verlaging verwarming", "t;H;red;day", Table7_13.t_H_red_day[usage].ToString(1) + cUnit_hour, 0, 1);
                AddTableRow(report, "Setpoint verlaging verwarming", "t;H;red;wknd", Table7_13.t_H_red_wknd[usage].ToString(1) + cUnit_hour, 0, 1);

                // The blank row separates the heating setpoints of a usage from its cooling rows.
                report.LegeTabelRij();
                // The cooling setpoint is one value for all usages, unlike the heating setpoints,
                // which are looked up per usage.
                AddTableRow(report, "Setpointtemperatuur koeling", "θ;int;set;C;stc", Table7_11.Theta_int_set_C_stc_zi.ToString(1) + cUnit_temperature, 0, 1);
                // The weekend cooling time is looked up per usage, even though the cooling
                // setpoint above is a single value.
                AddTableRow(report, "Setpoint verhoging koeling", "t;C;red;wknd", Table7_13.t_C_red_wknd[usage].ToString(1) + cUnit_hour, 0, 1);
                report.LegeTabelRij();
            }

            // These building-wide values come from Constants and are the same for every building;
            // each is shown with two decimals.
            AddTableRow(report, "Fractie oppervlakte matig verwarmd", "f;mod;sp", Constants.f_mod_sp_calc.ToString(2), 0, 1);
            AddTableRow(report, "Tijdfractie matig verwarmd", "f;mod;t", Constants.f_mod_t_calc.ToString(2), 0, 1);
            AddTableRow(report, "Interne warmte-uitwisseling", "H;H;int;spec", Constants.H_H_int_spec_calc.ToString(2) + cUnit_heat_exchange, 0, 1);
            report.LegeTabelRij();

            // NumberOfPeople is printed with its default ToString, without a decimal format.
            AddTableRow(report, "Aantal personen", "N;P;woon", parameters.NumberOfPeople.ToString(), 0, 1);
            AddTableRow(report, "Specifieke behoefte warmtapwater", "Q;W;nd;spec;p", Constants.Q_W_nd_spec_p_calc.ToString(1) + cUnit_kWh, 0, 1);
            AddTableRow(report, "Interne warmte productie", "H;HC;int;dir;spec", Constants.q_HC_int_dir_spec_calc.ToString(0) + cUnit_W, 0, 1);
            // The residential occupation correction uses two decimals, while the non-residential
            // one further down uses one.
            AddTableRow(report, "Correctiefactor bezettingstijd", "f;t;woon", parameters.CorrectionResidentialOccupation.ToString(2), 0, 1);
            report.LegeTabelRij();

            // This block lists the practical correction factors: the first two from Constants, the
            // other three from the supplied parameters.
            AddTableRow(report, "Correctiefactor verticale doorvoeren", "f;prac;p", Constants.f_H_p_calc.ToString(2), 0, 1);
            AddTableRow(report, "Correctiefactor koudebruggen", "f;∆U;TB;prac", Constants.f_Delta_U_calc.ToString(2), 0, 1);
            AddTableRow(report, "Correctiefactor U-waarde", "f;U;prac", parameters.CorrectionHeatResistanceWindowDoor.ToString(2), 0, 1);
            AddTableRow(report, "Correctie Rc-waarde", "∆Rc;prac", parameters.DeltaHeatResistance.ToString(2) + cUnit_heat_resistance, 0, 1);
            // The AOR correction factor is taken from the parameters and has no unit.
            AddTableRow(report, "Correctiefactor AOR", "b;U", parameters.CorrectionFactorAOR.ToString(2), 0, 1);
            report.LegeTabelRij();

            // Reads the first calculation zone of the first climate zone, so the building must
            // have at least one of each.
            AddTableRow(report, "Correctiefactor systeemventilatie", "f;prac;vent;sys", building.ClimateZones[0].CalculationZones[0].Ventilation.f_qV_ODA_req.ToString(2), 0, 1);
            // The airing correction comes from Constants rather than from the zone, unlike the
            // system ventilation factor above.
            AddTableRow(report, "Correctiefactor spuiventilatie", "f;prac;argI", Constants.f_qV_argI_in_calc.ToString(2), 0, 1);
            report.LegeTabelRij();

            // Occupancy, appliance and lighting-hour parameters only apply when some zone has a
            // non-domestic function.
            if (building.ClimateZones.Any(c => c.CalculationZones.Any(z => !z.IsDomesticFunction)))
            {
                // Parameters in this block are printed only when at least one zone is
                // non-domestic, so a purely residential building shows none of them.
                AddTableRow(report, "Correctiefactor bezettingstijd", "f;t;usi", parameters.CorrectionOccupationTime.ToString(1), 0, 1);
                AddTableRow(report, "Gemiddelde aantal personen", "N;P;usi", parameters.AveragePeoplePresent.ToString(2), 0, 1);
                AddTableRow(report, "Warmteproductie per persoon", "q;oc;p;usi", parameters.AverageHeatProductionPeople.ToString(1) + cUnit_W, 0, 1);
                AddTableRow(report, "Specifieke warmteproductie apparatuur", "q;A;usi", parameters.SpecificInternalHeatDevices.ToString(1) + cUnit_W_m2, 0, 1);
                report.LegeTabelRij();

                // Lighting hours are given per period, day and evening, each with one decimal and
                // an hour suffix.
                AddTableRow(report, "Branduren dagperiode", "t;PD", parameters.LightingOnDaytime.ToString(1) + cUnit_hour, 0, 1);
                AddTableRow(report, "Branduren avondperiode", "t;N", parameters.LightingOnEveningNight.ToString(1) + cUnit_hour, 0, 1);
                report.LegeTabelRij();
            }

            // The monthly rows stay empty unless the array has exactly 12 values (see
            // MakeStringFromMonthArray).
            AddTableRow(report, "Buitentemperatuur weerstation", "θ;e;avg;mi;wst", MakeStringFromMonthArray(parameters.OutsideTemperature), 0, 1);
            // The outside temperature supplement is shown as a single value with one decimal and
            // the °C suffix, between the two monthly series.
            AddTableRow(report, "Toeslag buitentemperatuur", "∆θ;uhi;site", parameters.DeltaOutsideTemperature.ToString(1) + cUnit_temperature, 0, 1);
            // The table series goes through the same 12-value check as the weather-station series,
            // so a series of another length leaves its row empty.
            AddTableRow(report, "Buitentemperatuur", "θ;e;avg;mi", MakeStringFromMonthArray(Table17_1.Theta_e_avg), 0, 1);
            AddTableRow(report, "Correctie opvallende zonnestraling", "f;I;sol;mi", MakeStringFromMonthArray(Table17_2.Correction_I_sol), 0, 1);
            report.LegeTabelRij();

            // Cooking gas is printed in whole cubic metres.
            AddTableRow(report, "Gasverbruik koken", "E;us;gas", parameters.GasUseCooking.ToString(0) + cUnit_volume, 0, 1);
            // The appliance electricity uses the default ToString without a decimal format, unlike
            // the other values in this block.
            AddTableRow(report, "Elektriciteitsverbruik apparaten", "E;us;el", parameters.ElectricityUseDevices.ToString() + cUnit_kWh, 0, 1);
            // The electricity share of internal heat has no unit and is shown with two decimals.
            AddTableRow(report, "Aandeel elektriciteit interne warmteproductie", "f;HC;int", parameters.PartElectricityInternalHeat.ToString(2), 0, 1);
            // Closes the table that GenerateTableHeadersInstallation opened at the start of this
            // method.
            report.SluitTabel();
        }

        /// <summary>
        /// Writes the main results table: the indicators or tailored-advice consumption first, then
        /// the energy totals per use.
        /// </summary>
        private void GenerateTableOverview(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Holds "-" unless a positive overheating value replaces it below.
            var TOjuli = "-";
            // A TO_juli of zero or less shows "-" instead of orientation and value.
            if (Building.Results.TO_juli > 0)
            {
                // The text is the orientation's short form, a colon and the value with two
                // decimals.
                TOjuli = Building.Results.TO_juli_or.ToShortString() + ": " + Building.Results.TO_juli.ToString(2);
            }

            // The requirement column header is blank when no legal requirement applies, that is
            // for existing buildings or tailored advice.
            var Titles = new List<string>() { "post", " ", "symbool", Building.ExistingBuilding || Building.CalculateMWA ? " " : "bouwbesluit eis", "waarde", "eenheid" };
            // Same sums as in GenerateResultsSummary, but here solar and CHP stay separate so each
            // gets its own row further down.
            var E_PV_delivery = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_PV_out.Sum() + x.E_el_PVT_out.Sum()));
            var E_WKK_delivery = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_chp_out.Sum()));

            // There is one more width than titles, which matches the extra cell that
            // NieuweTabelRij is asked to add on each row.
            var ColumnWidth = new List<int>() { 0, 0, 0, 2, 2, 2, 0 };
            // Creates the results table with the titles and widths above; every row below is
            // written into it until SluitTabel.
            Report.NieuweTabel("Resultaten", Titles, ColumnWidth);
            // A blank row separates the column titles from the first result.
            Report.LegeTabelRij();

            // CalculateMWA is tested first and ExistingBuilding second, the same order of choices
            // as in GenerateResultsSummary.
            if (Building.CalculateMWA)
            {
                // This call binds to the unit overload, which writes description, symbol,
                // requirement, value and unit; the requirement is "" and AllBold makes the whole
                // row bold.
                AddTableRow(Report, $"Elektriciteitsverbruik", "E;EPus;el", Building.Results.ElectricityTotal.ToString("f2"), cUnit_kWh, "", true);
                AddTableRow(Report, $"Gasverbruik", "e;EPus;gas", Building.Results.GasTotal.ToString("f2"), cUnit_volume, "", true);
                AddTableRow(Report, $"Biomassa verbruik", "e;EPus;bio", Building.Results.BiomassTotal.ToString("f2"), cUnit_aeq, "", true);
                AddTableRow(Report, $"Externe warmtelevering", "e;EPus;dh", Building.Results.ExternalHeatTotal.ToString("f2"), cUnit_GJ, "", true);
                // External cooling is written as the literal "0", matching the summary list.
                AddTableRow(Report, $"Externe koudelevering", "e;EPus;dc", "0", cUnit_GJ, "", true);
                AddTableRow(Report, $"Opbrengst PV", "E;pr;el", Building.Results.E_pr_el.Sum().ToString("f2"), cUnit_kWh, "", true);
                // CO2 is rounded to whole kilograms, while the consumption rows above use two
                // decimals.
                AddTableRow(Report, $"Totale CO2-uitstoot", "m;CO2;tot", Building.Results.CO2_Tot.Sum().ToString(0), cUnit_kg, "", true);
            }
            else
            {

                if (Building.ExistingBuilding)
                {
                    // Existing buildings pass an empty requirement, which matches the blank
                    // requirement header chosen above.
                    AddTableRow(Report, $"EP 1: Energiebehoefte (BENG1)", "Ewe;HC;nd;ventsysC1", Building.Results.Ewe_HC_nd_ventsysC1.ToString("f2"), cUnit_kWh_m2, "", true);
                    AddTableRow(Report, $"EP 2: Primair fossiel energiegebruik (BENG2)", "Ewe;PTot", Building.Results.Ewe_PTot.ToString("f2"), cUnit_kWh_m2, "", true);
                    AddTableRow(Report, $"EP 3: Aandeel hernieuwbare energie (BENG3)", "RER;PrenTot", Building.Results.RER_PrenTot.ToString("f1"), cUnit_perc, "", true);
                    AddTableRow(Report, $"Hernieuwbare-energie-indicator", "Ewe;PrenTot", Building.Results.Ewe_PrenTot.ToString("f2"), cUnit_kWh_m2, "", true);
                    // The overheating text already holds orientation and value, so no unit is
                    // passed.
                    AddTableRow(Report, $"Maximale temperatuuroverschrijding", "TO;juli;max", TOjuli, "", "", true);
                }
                else
                {
                    // Requirements are shown with their direction: BENG 1, BENG 2 and TOjuli are
                    // maximums, while BENG 3 is a minimum.
                    AddTableRow(Report, $"EP 1: Energiebehoefte (BENG1)", "Ewe;HC;nd;ventsysC1", Building.Results.Ewe_HC_nd_ventsysC1.ToString("f2"), cUnit_kWh_m2, "<= " + Building.Results.Beng1_requirement.ToString("f2"), true);
                    AddTableRow(Report, $"EP 2: Primair fossiel energiegebruik (BENG2)", "Ewe;PTot", Building.Results.Ewe_PTot.ToString("f2"), cUnit_kWh_m2, "<= " + Building.Results.Beng2_requirement.ToString("f2"), true);
                    AddTableRow(Report, $"EP 3: Aandeel hernieuwbare energie (BENG3)", "RER;PrenTot", Building.Results.RER_PrenTot.ToString("f1"), cUnit_perc, ">= " + Building.Results.Beng3_requirement.ToString("f1"), true);
                    AddTableRow(Report, $"Hernieuwbare-energie-indicator", "Ewe;PrenTot", Building.Results.Ewe_PrenTot.ToString("f2"), cUnit_kWh_m2, "", true);
                    AddTableRow(Report, $"Maximale temperatuuroverschrijding", "TO;juli;max", TOjuli, "", "<= " + Building.Results.TOjuli_requirement.ToString("f2"), true);
                }
                // CO2 and the energy label are added for both existing and new buildings.
                AddTableRow(Report, $"Totale CO2-uitstoot", "m;CO2;tot", Building.Results.CO2_Tot.Sum().ToString(0), cUnit_kg, "", true);
                // The label text is written as is, in bold like the indicators above.
                AddTableRow(Report, $"Energielabel", "", Building.Results.EnergyLabel, "", "", true);
            }

            // A blank row separates the bold indicator block from the energy totals.
            Report.LegeTabelRij();
            // Totals pass a single space as requirement and are not bold; only the characteristic
            // total further down is bold.
            AddTableRow(Report, $"Verwarming", "E;H", Building.Results.E_H_tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Warm tapwater", "E;W", Building.Results.E_W_tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Koeling", "E;C", Building.Results.E_C_tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Bevochtiging", "E;hum", Building.Results.E_hum_tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Ventilatoren", "E;V", Building.Results.E_V_tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Verlichting", "E;L", Building.Results.E_L_tot.ToString(2), cUnit_kWh, " ");
            // Solar and CHP production get their own rows here, whereas the summary list adds them
            // into one "Productie" line.
            AddTableRow(Report, $"Productie zonnepanelen", "E;PV", E_PV_delivery.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Productie WKK", "E;WKK", E_WKK_delivery.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Totale hulpenergie", "W;aux;tot", Building.Results.W_aux_tot.Sum().ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Elektriciteitsproductie energiefuncties", "E;pr;EPus", Building.Results.E_pr_EPus_el.Sum().ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Elektriciteitsproductie overig", "E;pr;nEPus", Building.Results.E_pr_nEPus_el.Sum().ToString(2), cUnit_kWh, " ");
            // This is the only bold row in the totals block, marking the characteristic energy
            // use.
            AddTableRow(Report, $"Totaal karakteristiek energiegebruik", "E;P;tot", Building.Results.E_PTot.Sum().ToString(2), cUnit_kWh, " ", true);
            AddTableRow(Report, $"Jaarlijks hernieuwbaar primair energiegebruik", "E;Pren;tot", Building.Results.E_Pren_Tot.ToString(2), cUnit_kWh, " ");
            AddTableRow(Report, $"Jaarlijkse warmtebehoefte", "Q;H+C;nd;BENG", Building.Results.Q_HC_nd_ventsysC1.ToString(2), cUnit_kWh, " ");
            // The heat-pump source energy line is left out when it is zero or negative.
            AddTableRowIfRelevant(Report, $"Bron-energie warmtepomp", "Q;HD;hp;in;bron", Building.ClimateZones.Sum(z => z.HeatingInput.Generators.Sum(g => g.Q_HD_hp_in_bron.Sum())), cUnit_kWh, 2, " ");

            Report.LegeTabelRij();
            // Closes the results table after a final blank row.
            Report.SluitTabel();
        }

        /// <summary>
        /// The building passes when the net heat demand is at most the Standard. Equality passes,
        /// for example 70.0 against 70 gives "voldoet".
        /// </summary>
        private void GenerateTableStandard(RegelgevingRapport Report, NTA8800Building Building)
        {
            // The test uses unrounded values while the table rounds them, so 70.04 against a
            // Standard of 70 prints as 70.0 and 70 yet reads "niet".
            var Compliant = Building.Results.E_H_nd > Building.Results.Standard ? "niet " : "";
            var Advice = $"Het gebouw voldoet {Compliant}aan de Standaard";

            // Each title holds a line break so the unit sits below the name.
            var Titles = new List<string>() { "Netto warmtebehoefte\n[kWh/m²]", "Standaard\n[kWh/m²]", " ", " " };
            var ColumnWidth = new List<int>() { 1, 1, 0, 0 };
            Report.NieuweTabel("De Standaard", Titles, ColumnWidth);
            Report.LegeTabelRij();

            // Value and Standard are formatted with the same decimals as the Standard line in
            // GenerateResultsSummary.
            var Values = new List<string>() { Building.Results.E_H_nd.ToString(1), Building.Results.Standard.ToString(0), Advice };
            // The three values fill the first cells and the advice text takes the remaining span.
            Report.NieuweTabelRij(Values, 2, 1, false);

            Report.LegeRegel();
            Report.SluitTabel();
        }

        /// <summary>
        /// Writes one row per energy carrier with yearly totals per use, followed by a totals row
        /// taken from Results.
        /// </summary>
        private void GenerateTableEnergyUse(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Every title contains "\n", so the header is two lines high: name above, unit below.
            var Titles = new List<string>() { " \nenergiedrager", " ", "E;H;ci\n[kWh]", "E;W;ci\n[kWh]", "E;C;ci\n[kWh]", "E;hum;ci\n[kWh]", "E;V;ci\n[kWh]", "E;L;ci\n[kWh]", "Totaal\n[kWh]" };
            var ColumnWidth = new List<int>() { 0, 0, 2, 2, 2, 2, 2, 2, 2 };
            // Opens the nine-column table that the carrier rows and the totals row fill.
            Report.NieuweTabel("Energiegebruik per energiedrager", Titles, ColumnWidth);
            Report.LegeTabelRij();

            // This fixed list sets both which carriers appear and their order. A carrier with no
            // entry in a use's E_ci counts as 0 rather than being skipped.
            var EnergyCarriers = new List<EnergyCarrierEnum>() { EnergyCarrierEnum.Electriciteit, EnergyCarrierEnum.Aardgas, EnergyCarrierEnum.Biomassa, EnergyCarrierEnum.PropaanButaan, EnergyCarrierEnum.Stadsverwarming, EnergyCarrierEnum.Stadsverkoeling, EnergyCarrierEnum.Omgevingswarmte, EnergyCarrierEnum.Steenkool, EnergyCarrierEnum.Stookolie, EnergyCarrierEnum.Anders };
            foreach (var Carrier in EnergyCarriers)
            {
                // Heating is summed over every calculation zone of every climate zone; a zone
                // whose E_ci lacks this carrier adds 0.
                double E_H = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                // Hot water is read from the building-level HotWater object, not per zone, so it
                // is looked up once per carrier.
                double E_W = Building.HotWater.E_ci.TryGetValue(Carrier, out var Values2) ? Values2.Sum() : 0;
                double E_C = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Cooling.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                double E_hum = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Humidification.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                double E_V = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Ventilation.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                double E_L = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Lighting.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));

                // Each cell is rounded on its own while the last one rounds the unrounded sum, so
                // 0.4 kWh of heating and 0.4 kWh of lighting show as 0 and 0 with a total of 1.
                var Row = new List<string>() { Carrier.ToStringNL(), E_H.ToString("f0"), E_W.ToString("f0"), E_C.ToString("f0"), E_hum.ToString("f0"), E_V.ToString("f0"), E_L.ToString("f0"), (E_H + E_W + E_C + E_hum + E_V + E_L).ToString("f0") };
                Report.NieuweTabelRij(Row, 0, 1, false);
                // Cell 8 is the per-carrier total column.
                Report.MaakCelBold(8);
            }

            // The totals row uses Results values, not the sum of the rows above, and leaves the
            // grand-total cell blank.
            var Totalen = new List<string>() { "Totaal", Building.Results.E_H_tot.ToString("f0"), Building.Results.E_W_tot.ToString("f0"), Building.Results.E_C_tot.ToString("f0"), Building.Results.E_hum_tot.ToString("f0"), Building.Results.E_V_tot.ToString("f0"), Building.Results.E_L_tot.ToString("f0"), " " };

            // Totals come from Results, so they can differ from a column sum of the rounded rows
            // above.
            Report.NieuweTabelRij(Totalen, 0, 1, false);
            // Bolds all 9 cells of the totals row, including the leading label column.
            for (int i = 0; i < 9; i++)
            {
                Report.MaakCelBold(i);
            }

            Report.LegeTabelRij();
            // Closes the carrier table after a blank row.
            Report.SluitTabel();
        }

        /// <summary>
        /// Four-argument AddTableRow calls here bind to the NrBold/ExtraCells overload, because the
        /// unit overload has no default for Unit; adding a fifth string argument would switch the
        /// row to the five-column layout.
        /// </summary>
        public static void GenerateTableBuilding(RegelgevingRapport Report, NTA8800Building Building)
        {
            GenerateTableHeadersInstallation(Report, "Gebouweigenschappen");

            // The description is written without formatting, with no symbol.
            AddTableRow(Report, $"Omschrijving", "", Building.Description);
            // The subtype is appended only when it is not an empty string.
            AddTableRow(Report, $"Type", "", Building.BuildingType + (Building.BuildingSubType != "" ? " - " + Building.BuildingSubType : "" ));
            AddTableRow(Report, $"Uitvoering", "", Building.BuildingPosition.ToStringNL());
            // Only MultiLayer reads "ja"; every other BuildingLayer value reads "nee".
            AddTableRow(Report, $"Meerlaags", "", Building.BuildingLayer == BuildingLayerEnum.MultiLayer ? "ja" : "nee");
            AddTableRow(Report, $"Aantal verdiepingen", "", Building.NumberOfFloors.ToString());
            AddTableRow(Report, $"Daktype", "", Building.RoofType.ToStringNL());
            // The construction year is printed as stored, while the renovation year below is shown
            // only when positive.
            AddTableRow(Report, $"Bouwjaar", "", Building.ConstructionYear.ToString());
            // The renovation year row is shown only for a positive year.
            if (Building.RenovationYear > 0)
            {
                AddTableRow(Report, $"Renovatiejaar", "", Building.RenovationYear.ToString());
            }
            AddTableRow(Report, $"Oriëntatie voorgevel", "", Building.OrientationFront);
            // The first two dimensions carry an inline " m" and the last uses cUnit_length; for
            // example 10.0, 8.5 and 6.2 read "10.0 m x 8.5 m x 6.2 m".
            AddTableRow(Report, $"Afmetingen", "L x B x H", Building.Length.ToString(1) + " m x " + Building.Width.ToString(1) + " m x " + Building.Height.ToString(1) + cUnit_length);
            // Volume is printed in whole cubic metres.
            AddTableRow(Report, $"Volume", "V", Building.Volume.ToString(0) + cUnit_volume);
            AddTableRow(Report, $"Gebruiksoppervlakte", "A;g", Building.Results.A_g_tot.ToStringOpp() + cUnit_area);
            AddTableRow(Report, $"Verliesoppervlakte", "A;ls", Building.A_ls.ToStringOpp() + cUnit_area);
            // The hot-water distribution series is summed to a yearly value with one decimal.
            AddTableRow(Report, $"Bruto-warmtebehoefte warmtapwater", "Q;W;dis;nren;an", Building.HotWater.Q_W_dis_nren.Sum().ToString(1) + cUnit_kWh);
            Report.LegeTabelRij();
            // Closes the building properties table after a blank row.
            Report.SluitTabel();
        }

        /// <summary>
        /// Writes one table per calculation zone, across all climate zones.
        /// </summary>
        private void GenerateTableZones(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Every calculation zone gets its own table, titled with the zone description,
            // whichever climate zone it belongs to.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {
                    // Eight titles and eight widths; the rows below pass ExtraCells 2 to fill the
                    // layout.
                    var Titles = new List<string>() { "omschrijving", " ", " ", "symbool", "waarde", " ", " ", " " };
                    var ColumnWidth = new List<int>() { 0, 0, 0, 2, 0, 0, 0, 0 };
                    Report.NieuweTabel($"Rekenzone - {CalculationZone.Description}", Titles, ColumnWidth);

                    // All rows in this table use ExtraCells 2, one more than the installation
                    // tables.
                    AddTableRow(Report, $"Gebruiksoppervlakte", "A;g", CalculationZone.A_g.ToStringOpp() + cUnit_area, 0, 2);
                    // The number of dwellings is shown only when positive, with one decimal.
                    if (CalculationZone.N_woon_zi > 0)
                    {
                        AddTableRow(Report, $"Aantal wooneenheden", "N;woon", CalculationZone.N_woon_zi.ToString(1), 0, 2);
                    }
                    AddTableRow(Report, $"Aantal verdiepingen", "", CalculationZone.NumberOfFloors.ToString(), 0, 2);
                    // The count is always shown, so a zone without vertical conduits reads "0".
                    AddTableRow(Report, $"Aantal verticale leidingen", "", CalculationZone.VerticalConduits.Count.ToString(), 0, 2);
                    if (CalculationZone.VerticalConduits.Count > 0)
                    {
                        // The pipe type is taken from the first vertical conduit alone, and only
                        // when at least one conduit exists.
                        AddTableRow(Report, $"Type verticale leidingen", "", (CalculationZone.VerticalConduits.First().Insulated ? "" : "on") + "geïsoleerd", 0, 2);
                    }
                    Report.LegeTabelRij();

                    AddTableRow(Report, $"Bouwtype", "", CalculationZone.ConstructionMass.ToStringNL(), 0, 2);
                    AddTableRow(Report, $"Bouwwijze type vloer", "", CalculationZone.MassTypeFloor.ToStringNL(), 0, 2);
                    AddTableRow(Report, $"Bouwwijze type muur", "", CalculationZone.MassTypeWall.ToStringNL(), 0, 2);
                    // Air permeability is shown with three decimals and the dm³/(s·m²) suffix.
                    AddTableRow(Report, $"Specifieke luchtdoorlatendheid", "q;v10", CalculationZone.q_v10.ToString(3) + cUnit_infiltration, 0, 2);
                    AddTableRow(Report, $"Ontwerpluchtvolumestroom", "q;V;ODA;req;des", CalculationZone.Ventilation.q_V_ODA_req_des_H.ToString(3) + cUnit_airflow, 0, 2);
                    // This row shows January only (index 0) of the heat transfer, not a yearly
                    // sum.
                    AddTableRow(Report, $"Totale warmteoverdracht", "Q;H;ht;jan", CalculationZone.Heating.Q_ht[0].ToString(4) + cUnit_kWh, 0, 2);
                    // Unlike the January-only transfer above, the heat demand is summed over the
                    // whole series.
                    AddTableRow(Report, $"Warmtebehoefte voor verwarming", "Q;H;nd", CalculationZone.Heating.Q_nd.Sum().ToString(1) + cUnit_kWh, 0, 2);

                    // Finds the orientation with the highest overheating. The search starts at 0,
                    // so when no value is positive the row reads ": 0.00" with no orientation.
                    var MaxTO_jul = 0.0;
                    // Ongespecificeerd marks that no positive value has been found yet and is
                    // later turned into an empty orientation text.
                    var MaxOrientation = OrientatieEnum.Ongespecificeerd;
                    foreach (var Oriëntation in CalculationZone.TO_jul)
                    {
                        // The strict greater-than keeps the first orientation reached when two
                        // have the same maximum.
                        if (Oriëntation.Value > MaxTO_jul)
                        {
                            MaxTO_jul = Oriëntation.Value;
                            MaxOrientation = Oriëntation.Key;
                        }
                    }
                    // The text is the short orientation, a colon and the value, or just ": value"
                    // when no orientation was chosen.
                    var TOjuli = $"{(MaxOrientation != OrientatieEnum.Ongespecificeerd ? MaxOrientation.ToShortString() : "")}: {MaxTO_jul.ToString(2)}";
                    AddTableRow(Report, $"Temperatuuroverschrijding", "TO;juli", TOjuli, 0, 2);
                    Report.LegeTabelRij();

                    // The total correction is labelled in °C, while the individual terms below use
                    // K.
                    AddTableRow(Report, $"Temperatuurcorrectie", "∆θ;int;inc", CalculationZone.Heating.Delta_Theta_int_inc.ToString(1) + cUnit_temperature, 0, 2);
                    // Each temperature correction term is listed only when it is not zero;
                    // negative corrections are shown too.
                    AddTableRowIfNotZero(Report, $" - waterzijdig inregelen", "∆θ;hydr", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_hydr], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - stratificatie", "∆θ;str", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_str], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - regeling", "∆θ;ctr", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_ctr], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - straling", "∆θ;rad", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_rad], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - oppervlakteverwarming", "∆θ;emb", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_emb], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - intermitterend bedrijf", "∆θ;im", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_im], 1, cUnit_temperature_delta, 0, 2);
                    // The two intermittent-operation terms share a label and differ only in their
                    // symbol.
                    AddTableRowIfNotZero(Report, $" - intermitterend bedrijf", "∆θ;im;ctr", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_im_ctr], 1, cUnit_temperature_delta, 0, 2);
                    AddTableRowIfNotZero(Report, $" - ruimte automatisering", "∆θ;roomaut", CalculationZone.Heating.DeltaThetas[DeltaThetaEnum.θ_roomaut], 1, cUnit_temperature_delta, 0, 2);

                    Report.LegeTabelRij();
                    // This heading row has empty symbol and value cells and bolds only its first
                    // cell.
                    AddTableRow(Report, $"Gebruiksfuncties:", "", "", 1, 2);
                    foreach (var UF in CalculationZone.UsageFunctions)
                    {
                        // Two leading spaces indent each usage function under the heading.
                        AddTableRow(Report, $"  {UF.Function.ToStringNL()}", "A;g", UF.Area.ToStringOpp() + cUnit_area, 0, 2);
                    }
                    Report.LegeTabelRij();

                    // Closing inside the inner loop ends each zone's table before the next zone's
                    // table opens.
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes the opaque parts per zone in a fixed group order: roofs, facades, doors, panels,
        /// then floors.
        /// </summary>
        public static void GenerateTableOpaqueParts(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Each calculation zone gets its own opaque-parts table, even when it has no parts, in
            // which case it holds only a blank row.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {
                    // Eight titles, while AddPartToTable writes seven values with one extra cell.
                    var Titles = new List<string>() { "naam\n ", "\n ", "oriëntatie\nbegrenzing", "helling\n[°]", "A\n[m²]", "U\n[W/m²·K]", "Rc\n[m²·K/W]", "dikte\n[mm]" };
                    var ColumnWidth = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
                    Report.NieuweTabel($"Dichte delen - {CalculationZone.Description}", Titles, ColumnWidth);
                    // Each call writes its own orientation groups, each ending in a blank row, so
                    // groups of different part types do not run together.
                    AddPartsToTable(Report, CalculationZone.Roofs);
                    AddPartsToTable(Report, CalculationZone.Facades);
                    AddPartsToTable(Report, CalculationZone.Doors);
                    AddPartsToTable(Report, CalculationZone.Panels);
                    // Floors go through the floor overload, which writes one subtotal for all
                    // floors and adds crawlspace rows.
                    AddPartsToTable(Report, CalculationZone.Floors);
                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes one transparent-parts table per calculation zone; a zone without windows still
        /// gets a table holding only a blank row.
        /// </summary>
        public static void GenerateTableTransparantParts(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {
                    // There are nine widths for eight titles, one for the extra cell added to each
                    // row.
                    var Titles = new List<string>() { "naam\n ", "\n ", "begrenzing\noriëntatie", "A\n[m²]", "U\n[W/m²·K]", "g;gl\n ", "belemmering\ntype", "\nh;b   h;o   b;b" };
                    var ColumnWidth = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
                    Report.NieuweTabel($"Transparante delen - {CalculationZone.Description}", Titles, ColumnWidth);
                    // Windows are grouped by orientation and inclination, with the inclination
                    // shown in the group's label cell.
                    AddPartsToTable(Report, CalculationZone.Windows);

                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// The windows are counted with the filter first and then filtered again for the rows, so
        /// both steps must use the same condition.
        /// </summary>
        public static void GenerateTableSummerNightVentilation(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {
                    // A summer-night ventilation table is written only for zones with at least one
                    // window whose setting is not 0, and only those windows are listed.
                    if (CalculationZone.Windows.Count(w => w.SummerNightVentilation!=0) > 0)
                    {
                        var Titles = new List<string>() { "naam\n ", "\n ", "oriëntatie\ntype", "\n ", "openings-\nhoek [°]", "A;w;max\n[m²]", "h;w;fa\n[m]", "h;w;path\n[m]" };
                        var ColumnWidth = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
                        Report.NieuweTabel($"Zomernachtventilatie - {CalculationZone.Description}", Titles, ColumnWidth);
                        // Only the filtered windows reach the row writer, so windows with a
                        // setting of 0 never appear in this table.
                        AddSummerNightPartsToTable(Report, CalculationZone.Windows.Where(w => w.SummerNightVentilation != 0).ToList());

                        Report.LegeTabelRij();
                        Report.SluitTabel();
                    }
                }
            }
        }
        /// <summary>
        /// Walks every calculation zone and writes one shared table per zone that has unheated
        /// adjacent rooms or conservatories.
        /// </summary>
        private void GenerateTableUnheatedAdjacentRooms(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var Building_ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in Building_ClimateZone.CalculationZones)
                {
                    // The table is written only when the zone has unheated adjacent rooms or
                    // conservatories; both kinds share one table.
                    if (CalculationZone.UnheatedAdjacentRooms.Count > 0 || CalculationZone.UnheatedAdjacentConservatories.Count > 0)
                    {
                        // The blank line is written inside the loop, before each table this method
                        // creates.
                        Report.LegeRegel();
                        var Titles = new List<string>() { "naam\n ", "\n ", "begrenzing\noriëntatie", "helling\n[°]", "A\n[m²]", "U\n[W/m²·K]", "Rc\n[m²·K/W]", "g;gl\n " };
                        var ColumnWidth = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
                        // The title has no zone description, so tables of different zones share
                        // the same heading.
                        Report.NieuweTabel("Aangrenzend onverwarmde ruimtes / serres", Titles, ColumnWidth);

                        // Rooms are written before conservatories, each through the same fill
                        // method.
                        foreach (var UAR in CalculationZone.UnheatedAdjacentRooms)
                        {
                            FillTableUnheatedAdjacentRoom(Report, UAR);
                        }

                        // Conservatories are passed to the method that takes an
                        // UnheatedAdjacentRoom, so both lists hold items of that type.
                        foreach (var UAR in CalculationZone.UnheatedAdjacentConservatories)
                        {
                            FillTableUnheatedAdjacentRoom(Report, UAR);
                        }

                        // No blank row precedes SluitTabel because each room already ends with one
                        // in FillTableUnheatedAdjacentRoom.
                        Report.SluitTabel();
                    }
                }
            }
        }

        /// <summary>
        /// One bold name row per room, then its parts in the order roofs, facades, doors, panels,
        /// floors, windows.
        /// </summary>
        private void FillTableUnheatedAdjacentRoom(RegelgevingRapport Report, UnheatedAdjacentRoom UAR)
        {
            // The single-string row holds only the room description, which the next call makes
            // bold.
            Report.NieuweTabelRij(UAR.Description);
            Report.MaakCelBold(0);
            // The part lists are written flat, in list order, without the grouping and subtotals
            // of the zone tables.
            AddUARPartsToTable(Report, UAR.Roofs);
            AddUARPartsToTable(Report, UAR.Facades);
            AddUARPartsToTable(Report, UAR.Doors);
            AddUARPartsToTable(Report, UAR.Panels);
            AddUARPartsToTable(Report, UAR.Floors);
            // Windows pass through AddUARPartToTable(EnvelopePart), which reads g_gl only for
            // parts that are NTA8800Window.
            AddUARPartsToTable(Report, UAR.Windows);
            // The blank row separates this room from the next one in the shared table.
            Report.LegeTabelRij();
        }
        /// <summary>
        /// Thermal bridges are grouped under their envelope part. Each part gets a header row only
        /// if it has bridges; floors use their perimeters instead.
        /// </summary>
        public static void GenerateTableThermalBridges(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Every calculation zone gets its own thermal-bridge table, even when none of its
            // parts has bridges.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {
                    // Nine titles; group rows give six values with three extra cells, and bridge
                    // rows do the same.
                    var Titles = new List<string>() { "naam\n ", "\n ", "\n ", "\n ", "oriëntatie\n ", "lengte\n[m]", "voldoet aan\nvoorwaarde", "25% toeslag\n ", "Ψ\n[W/(m∙K)]" };
                    var ColumnWidth = new List<int>() { 0, 0, 0, 0, 1, 1, 1, 1, 1 };
                    Report.NieuweTabel($"Lineaire koudebruggen - {CalculationZone.Description}", Titles, ColumnWidth);

                    // Floors come first here, whereas the opaque-parts table lists them last.
                    foreach (var Floor in CalculationZone.Floors)
                    {
                        if (Floor.Perimeters.Count > 0)
                        {
                            var Values = new List<string>() { Floor.Name, " ", " ", " ", " ", " " };
                            // The group row uses ExtraCells 3, like the bridge rows below it.
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in Floor.Perimeters)
                            {
                                // Perimeter bridges are written under their floor with the same
                                // row writer as the other bridges.
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    foreach (var EnvelopePart in CalculationZone.Roofs)
                    {
                        if (EnvelopePart.LineairThermalBridges.Count > 0)
                        {
                            // Only roofs blank out an unspecified orientation; the other part
                            // types print the enum name as it is.
                            var orientation = EnvelopePart.Orientation != OrientatieEnum.Ongespecificeerd ? EnvelopePart.Orientation.ToString() : string.Empty;
                            var Values = new List<string>() { EnvelopePart.Name, orientation, " ", " ", " ", " " };
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in EnvelopePart.LineairThermalBridges)
                            {
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    foreach (var EnvelopePart in CalculationZone.Facades)
                    {
                        if (EnvelopePart.LineairThermalBridges.Count > 0)
                        {
                            var Values = new List<string>() { EnvelopePart.Name, EnvelopePart.Orientation.ToString(), " ", " ", " ", " " };
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in EnvelopePart.LineairThermalBridges)
                            {
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    foreach (var EnvelopePart in CalculationZone.Doors)
                    {
                        if (EnvelopePart.LineairThermalBridges.Count > 0)
                        {
                            var Values = new List<string>() { EnvelopePart.Name, EnvelopePart.Orientation.ToString(), " ", " ", " ", " " };
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in EnvelopePart.LineairThermalBridges)
                            {
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    foreach (var EnvelopePart in CalculationZone.Panels)
                    {
                        if (EnvelopePart.LineairThermalBridges.Count > 0)
                        {
                            var Values = new List<string>() { EnvelopePart.Name, EnvelopePart.Orientation.ToString(), " ", " ", " ", " " };
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in EnvelopePart.LineairThermalBridges)
                            {
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    // Window bridges are listed here as well, grouped under each window.
                    foreach (var EnvelopePart in CalculationZone.Windows)
                    {
                        if (EnvelopePart.LineairThermalBridges.Count > 0)
                        {
                            var Values = new List<string>() { EnvelopePart.Name, EnvelopePart.Orientation.ToString(), " ", " ", " ", " " };
                            Report.NieuweTabelRij(Values, 0, 3, false);
                            foreach (var Bridge in EnvelopePart.LineairThermalBridges)
                            {
                                AddThermalBridgeToTable(Report, Bridge);
                            }
                        }
                    }

                    // Closes the zone's thermal-bridge table after a blank row.
                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes one heating table per climate zone: general settings, then generators,
        /// distribution and emission.
        /// </summary>
        public static void GenerateTableHeating(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Every climate zone gets one heating table, whether or not it has generators.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                // The title has two lines: climate zone and system kind, then the heating
                // description.
                GenerateTableHeadersInstallation(Report, $"{ClimateZone.Description} - verwarming:\n" + ClimateZone.HeatingInput.Description);

                AddTableRow(Report, $"Aangewezen oppervlakte", "A;g;si", ClimateZone.HeatingInput.A_g_si.ToStringOpp() + cUnit_area);
                AddTableRow(Report, $"Gebouwfractie", "f;gebouw", ClimateZone.HeatingInput.f_gebouw.ToString(2));
                AddTableRow(Report, $"Individueel systeem", "", ClimateZone.HeatingInput.IndividualInstallation.ToStringNL());
                AddTableRow(Report, $"Waterzijdig ingeregeld", "", ClimateZone.HeatingInput.HydraulicTuning.ToStringNL());
                AddTableRow(Report, $"Ruimtetemperatuurregeling", "", ClimateZone.HeatingInput.TemperatureControl.ToStringNL());
                // The heat demand sums Q_nd over the calculation zones of this climate zone only,
                // rounded to whole kWh.
                AddTableRow(Report, $"Warmtebehoefte verwarming", "Q;nd", ClimateZone.CalculationZones.Sum(z => z.Heating.Q_nd.Sum()).ToString(0) + cUnit_kWh);
                // With an int fifth argument this binds to the Decimals overload: no decimals, kWh
                // suffix, no bold cells, and the row is hidden when the sum is not positive.
                AddTableRowIfRelevant(Report, $"Bijdrage zonne-energie", "Q;ren;soli;prac", ClimateZone.HeatingInput.Q_H_ren.Sum(), 0, cUnit_kWh, 0);
                Report.LegeTabelRij();

                // Each generator gets its own bold description row followed by indented detail
                // rows.
                foreach (var Generator in ClimateZone.HeatingInput.Generators)
                {
                    // The int fifth argument is NrBold, so only the description cell is bold.
                    AddTableRow(Report, $"Opwekker", "", Generator.Description, 1);
                    // The boiler type row is left out when the type is unspecified.
                    if (Generator.BoilerType != HeatingBoilerTypeEnum.Ongespecificeerd)
                    {
                        AddTableRow(Report, $"  Type ketel", "", Generator.BoilerType.ToStringNL());
                    }
                    // The generator type decides below whether a heat-pump source or an energy
                    // carrier is shown.
                    AddTableRow(Report, $"  Type opwekker", "", Generator.GeneratorType.ToStringNL());
                    // Heat-pump generators of these two types show their source instead of an
                    // energy carrier.
                    if (Generator.GeneratorType == HeatingGeneratorTypeEnum.WarmtepompbinnenluchtLucht || Generator.GeneratorType == HeatingGeneratorTypeEnum.WarmtepompbuitenluchtWater)
                    {
                        AddTableRow(Report, $"  Bron warmtepomp", "", Generator.HeatPumpSource.ToStringNL());
                    }
                    else
                    {
                        AddTableRow(Report, $"  Energiedrager", "", Generator.EnergyCarrier.ToStringNL());
                    }
                    // The installation year is printed even when zero, whereas the cooling table
                    // hides a non-positive year.
                    AddTableRow(Report, $"  Installatiejaar", "", Generator.InstallationYear.ToString());
                    // Nominal load is shown with one decimal in kW.
                    AddTableRow(Report, $"  Nominaal vermogen", "B;nom", Generator.NominalLoad.ToString("f1") + cUnit_power);
                    // The device constants row is shown only when at least one constant is
                    // positive.
                    if (Generator.DeviceConstantA_calc > 0 || Generator.DeviceConstantB_calc > 0 || Generator.DeviceConstantC_calc > 0)
                    {
                        // The constants use different precisions, one, three and two decimals,
                        // joined by " / ".
                        AddTableRow(Report, $"  Toestelafhankelijke constantes", "A/B/C", Generator.DeviceConstantA_calc.ToString("f1") + " / " + Generator.DeviceConstantB_calc.ToString("f3") + " / " + Generator.DeviceConstantC_calc.ToString("f2"));
                    }
                    // The generation efficiency is printed with three decimals for every
                    // generator.
                    AddTableRow(Report, $"  Opwekkingsrendement", "η;gen", Generator.Eta_gen.ToString("f3"));
                    // When the monthly fractions differ from January's by more than 0.0001 on
                    // average, all months are printed; otherwise the single January value stands
                    // for the year. For example, all 0.800 gives one value.
                    if (Math.Abs(Generator.F_gen_pref.Average() - Generator.F_gen_pref[0]) > 0.0001)
                    {
                        // With January at 0.8, one later month at 0.9 and the rest at 0.8, the
                        // average is about 0.8083, 0.0083 from January, so the whole series is
                        // printed.
                        AddTableRow(Report, $"  Energiefractie", "F;gen;gpref", Generator.F_gen_pref.ToString(3, false));
                    }
                    else
                    {
                        // Only the average is compared with January, so offsetting months also end
                        // here: 0.7 in February and 0.9 in March with 0.8 in every other month
                        // average 0.8, and only 0.800 is printed.
                        AddTableRow(Report, $"  Energiefractie", "F;gen;gpref", Generator.F_gen_pref[0].ToString(3));
                    }
                    // Empty or whitespace codes hide the row through the string overload.
                    AddTableRowIfRelevant(Report, $"  Code gelijkwaardigheidsverklaring", "", Generator.CertificateCode);
                }

                Report.LegeTabelRij();
                // A missing distribution system shows "quatano" and skips every distribution detail.
                if (ClimateZone.HeatingInput.Distribution == null)
                {
                    // The int fifth argument bolds only the label cell of this row.
                    AddTableRow(Report, $"Distributiesysteem", "", "quatano", 1);
                }
                else
                {
                    AddTableRow(Report, $"Distributiesysteem", "", ClimateZone.HeatingInput.Distribution.Description, 1);
                    AddTableRow(Report, $"  Distributiemedium", "", ClimateZone.HeatingInput.Distribution.DistributionMedium.ToStringNL());

                    // The insulation year is shown only for insulated piping.
                    if (ClimateZone.HeatingInput.Distribution.InsulatedPiping)
                    {
                        AddTableRow(Report, $"  Isolatiejaar leidingen", "", ClimateZone.HeatingInput.Distribution.InsulationYear.ToStringNL());
                    }

                    // Pipe and pump details only apply to water-based distribution.
                    if (ClimateZone.HeatingInput.Distribution.DistributionMedium == DistributionMediumEnum.Water)
                    {
                        // These calls bind to the Decimals overload, so every pipe value that is
                        // zero or negative hides its row.
                        AddTableRowIfRelevant(Report, $"  Leidinglengte", "L;si", ClimateZone.HeatingInput.Distribution.PipingLengthTotal, 2, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Maximale leidinglengte", "L;max;si", ClimateZone.HeatingInput.L_max, 2, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Leidinglengte ongeconditioneerde ruimte", "L;si;j", ClimateZone.HeatingInput.Distribution.PipingLengthUnheatedSpaces, 2, cUnit_length);
                        // Diameters are shown with three decimals and the metre suffix.
                        AddTableRowIfRelevant(Report, $"  Binnendiameter leiding", "d;i", ClimateZone.HeatingInput.Distribution.PipingInnerDiameter, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Buitendiameter leiding", "d;a", ClimateZone.HeatingInput.Distribution.PipingOuterDiameter, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Thermische geleidbaarheid isolatie", "λ;D", ClimateZone.HeatingInput.Distribution.PipingInsulationLambda, 3, cUnit_thermal_conductivity);
                        AddTableRowIfRelevant(Report, $"  Diepte in de vloer", "z", ClimateZone.HeatingInput.Distribution.PipingDepthInConstruction, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Thermische geleidbaarheid constructie", "λ;em", ClimateZone.HeatingInput.Distribution.PipingConstructionLambda, 3, cUnit_thermal_conductivity);
                        // The valve insulation row is always shown for water distribution, as text
                        // rather than a flag.
                        AddTableRow(Report, $"  Geïsoleerde kleppen/beugels", "", ClimateZone.HeatingInput.Distribution.InsulatedValves ? "geïsoleerd" : "niet geïsoleerd");
                        AddTableRowIfRelevant(Report, $"  Vermogen distributiepomp", "P;el;pmp", ClimateZone.HeatingInput.Distribution.PumpsTotalPower, 3, cUnit_power);
                        // EEI has no unit and is hidden when not positive.
                        AddTableRowIfRelevant(Report, $"  Efficiëntie distributiepomp", "EEI", ClimateZone.HeatingInput.Distribution.PumpsAverageEEI, 2);
                        // The count of heat meters is always printed, including 0.
                        AddTableRow(Report, $"  Aantal warmtemeters", "", ClimateZone.HeatingInput.Distribution.HeatFlowMeters.ToString());
                    }
                }

                Report.LegeTabelRij();
                // Emission and its description are read directly, so every heating input needs an
                // emission system.
                AddTableRow(Report, $"Afgiftesysteem", "", ClimateZone.HeatingInput.Emission.Description, 1);
                AddTableRow(Report, $"  Aanvoertemperatuur", "θ;sup", ClimateZone.HeatingInput.Emission.DesignSupplyTemperature.ToString(0) + cUnit_temperature);
                AddTableRow(Report, $"  Retourtemperatuur", "θ;ret", ClimateZone.HeatingInput.Emission.DesignReturnTemperature.ToString(0) + cUnit_temperature);
                // Each emitter gets a row without a symbol, in list order.
                foreach (var Emitter in ClimateZone.HeatingInput.Emission.Emitters)
                {
                    // The fan-driven prefix ends in a space so the emitter type text follows it
                    // directly.
                    AddTableRow(Report, $"  Afgiftelichaam", "", (Emitter.FanDriven ? "ventilatorgedreven " : "") + Emitter.EmitterType.ToStringNL());
                }
                Report.LegeTabelRij();


                Report.SluitTabel();
            }
        }
        /// <summary>
        /// Climate zones without a cooling system get no cooling table.
        /// </summary>
        public static void GenerateTableCooling(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Climate zones are handled in the same order as in the heating section, each cooling
            // table opening with the same two-line title style.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                if (ClimateZone.CoolingInput.CoolingSystemPresent)
                {
                    GenerateTableHeadersInstallation(Report, $"{ClimateZone.Description} - koeling:\n" + ClimateZone.CoolingInput.Description);

                    AddTableRow(Report, $"Aangewezen oppervlakte", "A;g;si", ClimateZone.CoolingInput.A_g_si.ToStringOpp() + cUnit_area);
                    AddTableRow(Report, $"Individueel systeem", "", ClimateZone.CoolingInput.IndividualInstallation.ToStringNL());
                    AddTableRow(Report, $"Waterzijdig ingeregeld", "", ClimateZone.CoolingInput.HydraulicTuning.ToStringNL());
                    AddTableRow(Report, $"Ruimtetemperatuurregeling", "", ClimateZone.CoolingInput.TemperatureControl.ToStringNL());

                    Report.LegeTabelRij();
                    foreach (var Generator in ClimateZone.CoolingInput.Generators)
                    {
                        AddTableRow(Report, $"Opwekker", "", Generator.Description, 1);
                        AddTableRow(Report, $"  Type opwekker", "", Generator.GeneratorType.ToStringNL());
                        AddTableRow(Report, $"  Energiedrager", "", Generator.EnergyCarrier.ToStringNL());
                        // The int overload hides the installation year when it is zero or
                        // negative.
                        AddTableRowIfRelevant(Report, $"  Installatiejaar", "", Generator.InstallationYear);
                        AddTableRowIfRelevant(Report, $"  Nominaal vermogen", "B;nom", Generator.NominalLoad, 1, cUnit_power);
                        AddTableRow(Report, $"  Opwekkingsrendement", "η;gen", Generator.Eta_gen.ToString("f3"));
                    }

                    Report.LegeTabelRij();
                    if (ClimateZone.CoolingInput.Distribution == null)
                    {
                        AddTableRow(Report, $"Distributiesysteem", "", "quatano", 1);
                    }
                    else
                    {
                        AddTableRow(Report, $"Distributiesysteem", "", ClimateZone.CoolingInput.Distribution.Description, 1);

                        if (ClimateZone.CoolingInput.Distribution.InsulatedPiping)
                        {
                            AddTableRow(Report, $"  Isolatiejaar leidingen", "", ClimateZone.CoolingInput.Distribution.InsulationYear.ToStringNL());
                        }

                        // Cooling has no medium check, so every pipe row is tried whenever a
                        // distribution exists, each hidden when not positive.
                        AddTableRowIfRelevant(Report, $"  Leidinglengte", "L;si", ClimateZone.CoolingInput.Distribution.PipingLengthTotal, 2, cUnit_length);
                        // The maximum length comes from the distribution itself here, whereas
                        // heating takes it from HeatingInput.
                        AddTableRowIfRelevant(Report, $"  Maximale leidinglengte", "L;max;si", ClimateZone.CoolingInput.Distribution.L_max, 2, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Leidinglengte ongeconditioneerde ruimte", "L;si;j", ClimateZone.CoolingInput.Distribution.PipingLengthUncooledSpaces, 2, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Binnendiameter leiding", "d;i", ClimateZone.CoolingInput.Distribution.PipingInnerDiameter, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Buitendiameter leiding", "d;a", ClimateZone.CoolingInput.Distribution.PipingOuterDiameter, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Thermische geleidbaarheid isolatie", "λ;D", ClimateZone.CoolingInput.Distribution.PipingInsulationLambda, 3, cUnit_thermal_conductivity);
                        AddTableRowIfRelevant(Report, $"  Diepte in de vloer", "z", ClimateZone.CoolingInput.Distribution.PipingDepthInConstruction, 3, cUnit_length);
                        AddTableRowIfRelevant(Report, $"  Thermische geleidbaarheid constructie", "λ;em", ClimateZone.CoolingInput.Distribution.PipingConstructionLambda, 3, cUnit_thermal_conductivity);
                        // The verbatim strings give the same texts as the heating table.
                        AddTableRow(Report, $"  Geïsoleerde kleppen/beugels", "", ClimateZone.CoolingInput.Distribution.InsulatedValves ? @"geïsoleerd" : @"niet geïsoleerd");
                        AddTableRowIfRelevant(Report, $"  Vermogen distributiepomp", "P;el;pmp", ClimateZone.CoolingInput.Distribution.PumpPower, 3, cUnit_power);
                        AddTableRowIfRelevant(Report, $"  Efficiëntie distributiepomp", "EEI", ClimateZone.CoolingInput.Distribution.PumpEEI, 2);
                        // Cooling prints 1 or 0 from a flag, while heating prints a stored count
                        // of meters.
                        AddTableRow(Report, $"  Aantal koudemeters", "", ClimateZone.CoolingInput.HeatFlowMeterPresent ? "1" : "0");
                        // This blank row sits inside the else branch, so without a distribution
                        // the emission block follows straight after the distribution row.
                        Report.LegeTabelRij();
                    }

                    // The cooling emission is read without a null check, like the heating
                    // emission.
                    AddTableRow(Report, $"Afgiftesysteem", "", ClimateZone.CoolingInput.Emission.Description, 1);
                    AddTableRow(Report, $"  Aanvoertemperatuur", "θ;sup", ClimateZone.CoolingInput.Emission.DesignSupplyTemperature.ToString(0) + cUnit_temperature);
                    AddTableRow(Report, $"  Retourtemperatuur", "θ;ret", ClimateZone.CoolingInput.Emission.DesignReturnTemperature.ToString(0) + cUnit_temperature);

                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes one table per hot-water system in each climate zone.
        /// </summary>
        public static void GenerateTableHotWater(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Every hot-water system in a climate zone gets its own table.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var whs in ClimateZone.HotWaterInput)
                {

                    // The title names the climate zone and the system description on two lines.
                    GenerateTableHeadersInstallation(Report, $"{ClimateZone.Description} - warmtapwater:\n" + whs.Description);
                    AddTableRow(Report, $"Aangewezen gebruiksoppervlakte", "Ag;si", whs.A_g_si_W.ToStringOpp() + cUnit_area);
                    AddTableRow(Report, $"Individueel systeem", "", whs.IndividualInstallation.ToStringNL());
                    // Domestic systems show bathroom and kitchen data; other systems show a single
                    // pipe length.
                    if (whs.DomesticUse)
                    {
                        AddTableRow(Report, $"Aangewezen oppervlakte badkamer", "Ag;si;b", whs.A_g_si_bathroom.ToStringOpp() + cUnit_area);
                        // A negative length means not applicable and shows "quatano"; zero is printed
                        // as 0.0 m.
                        AddTableRow(Report, $"Leidinglengte badkamer", "l;b", whs.BathroomLength < 0d ? "quatano" : (whs.BathroomLength.ToString(@"f1") + cUnit_length));
                        AddTableRow(Report, $"Aangewezen oppervlakte keuken", "Ag;si;k", whs.A_g_si_kitchen.ToStringOpp() + cUnit_area);
                        AddTableRow(Report, $"Leidinglengte keuken", "l;k", whs.KitchenLength < 0d ? "quatano" : (whs.KitchenLength.ToString(@"f1") + cUnit_length));
                        // The kitchen diameter is shown only when there is a positive kitchen pipe
                        // length.
                        if (whs.KitchenLength > 0d)
                        {
                            AddTableRow(Report, $"Leidingdiameter keuken", "d;k", whs.KitchenDiameter.ToString(@"f0") + cUnit_diameter);
                        }
                    }
                    else
                    {
                        // The pipe length is printed as stored with one decimal, without the
                        // negative-value test used for the bathroom and kitchen lengths.
                        AddTableRow(Report, $"Leidinglengte", "l", whs.PipeLength.ToString(@"f1") + cUnit_length);
                    }
                    // The fraction row is hidden at 1.0 or more, because the full demand then
                    // belongs to this system.
                    if (whs.F_W_zi_si < 1.0)
                    {
                        AddTableRow(Report, $"Fractie", "F;zi;si", whs.F_W_zi_si.ToString(@"f2"));
                    }
                    // The system's share of the demand. For example, 0.5 × 3000 kWh gives 1500
                    // kWh.
                    var Q_W_nd_si = whs.F_W_zi_si * whs.Q_W_nd.Sum();
                    // The share is rounded to whole kWh after the multiplication.
                    AddTableRow(Report, $"Warmtebehoefte warm tapwater", "Q;nd", Q_W_nd_si.ToString(@"f0") + cUnit_kWh);
                    AddTableRowIfRelevant(Report, $"Bijdrage zonne-energie", "Q;ren;soli;prac", whs.Q_W_ren_prac.Sum(), 0, cUnit_kWh, 0);
                    Report.LegeTabelRij();

                    // The distribution rows follow after a blank row and apply to every hot-water
                    // system.
                    AddTableRow(Report, $"Geïsoleerde kleppen/beugels", "", whs.DistributionSystem.InsulatedValvesBrackets.ToStringNL());
                    // The int overload hides the number of delivery sets when it is zero or
                    // negative.
                    AddTableRowIfRelevant(Report, $"Aantal afleversets", "", whs.DistributionSystem.NumberOfDeliverySetsPerUnit);
                    AddTableRow(Report, $"Leidingdiameter", "d", whs.DistributionSystem.PipeDiameter.ToStringNL());
                    AddTableRow(Report, $"Isolatiedikte", "", whs.DistributionSystem.PipeInsulationThickness.ToStringNL());
                    AddTableRowIfRelevant(Report, $"Vermogen distributiepomp", "P;el;pmp", whs.DistributionSystem.PumpPower, 3, cUnit_power);
                    AddTableRowIfRelevant(Report, $"Efficiëntie distributiepomp", "EEI", whs.DistributionSystem.PumpEEI, 2);
                    AddTableRow(Report, $"Pompregeling", "", whs.DistributionSystem.PumpControl.ToStringNL());
                    // Holds the default text until a non-negative length replaces it.
                    var LengthOfPipesInUnheatedRooms = "forfaitair";
                    // A negative length means the default value is used and is shown as
                    // "forfaitair".
                    if (whs.DistributionSystem.LengthOfPipesInUnheatedRooms >= 0.0)
                    {
                        LengthOfPipesInUnheatedRooms = whs.DistributionSystem.LengthOfPipesInUnheatedRooms.ToString(@"f1") + cUnit_length;
                    }
                    AddTableRow(Report, $"Leidinglengte in onverwarmde ruimte", "", LengthOfPipesInUnheatedRooms);

                    // The circulation rows are shown only when some circulation system is present.
                    if (whs.DistributionSystem.TypeOfCirculationSystem != TypeOfCirculationSystem.Geen)
                    {
                        AddTableRow(Report, $"Type circulatiesysteem", "", whs.DistributionSystem.TypeOfCirculationSystem.ToStringNL());
                        AddTableRow(Report, $"Lengte circulatiesysteem", "L;si", whs.DistributionSystem.LengthOfCirculationSystem.ToString(@"f1") + cUnit_length);
                        AddTableRow(Report, $"Maximale lengte circulatiesysteem", "L;max", whs.DistributionSystem.MaximumLengthOfCirculationSystem.ToString(@"f1") + cUnit_length);
                    }

                    Report.LegeTabelRij();
                    // Each generation system writes a bold first row, then shared detail rows.
                    foreach (var wo in whs.GenerationSystems)
                    {
                        // Collective installations are described by storage type, individual ones
                        // by device type.
                        if (wo.TypeOfInstallation == TypeOfInstallation.Collectief)
                        {


                            // For collective systems the bold row shows the installation type
                            // under the label "Type opwekker" instead of a description.
                            AddTableRow(Report, $"Type opwekker", "", wo.TypeOfInstallation.ToStringNL(), 1);
                            AddTableRow(Report, $"  Type collectief systeem", "", wo.TypeOfStorageSystem.ToStringNL());
                            AddTableRow(Report, $"  Type indirect gestookt voorraadvat", "", wo.TypeOfIndirectHeatedVessel.ToStringNL());

                        }
                        else
                        {
                            // Individual generators show their description as the bold row.
                            AddTableRow(Report, $"Opwekker", "", wo.Description, 1);
                            AddTableRow(Report, $"  Type toestel", "", wo.IndividualDeviceType.ToStringNL());
                        }
                        // From here on the rows are common to both kinds of generator.
                        AddTableRow(Report, $"  Installatielocatie", "", wo.InstallationLocation.ToStringNL());
                        // The int overload hides a non-positive installation year.
                        AddTableRowIfRelevant(Report, $"  Installatiejaar", "", wo.YearOfInstallation);
                        AddTableRow(Report, $"  Energiedrager", "", wo.Fuel.ToStringNL());
                        AddTableRow(Report, $"  CW klasse", "", wo.CwClass.ToStringNL());
                        // Efficiency is always printed with three decimals, while its correction
                        // below is hidden when not positive.
                        AddTableRow(Report, $"  Opwekkingsrendement", "η;gen", wo.Efficiency.ToString("f3"));
                        // The correction factor uses the Decimals overload with three decimals.
                        AddTableRowIfRelevant(Report, $"  Correctiefactor opwekkingsrendement", "c;gen", wo.EfficiencyCorrection, 3);
                        AddTableRowIfRelevant(Report, $"  Code gelijkwaardigheidsverklaring", "", wo.CertificateCode);
                    }

                    foreach (var Storage in whs.StorageSystems)
                    {
                        Report.LegeTabelRij();
                        AddTableRow(Report, $"Voorraadvat", "", Storage.Description, 1);
                        AddTableRow(Report, $"  Aantal", "", Storage.NumberOfDevices.ToString());
                        // Capacity is printed in whole litres.
                        AddTableRow(Report, $"  Inhoud", "V", Storage.HoldingCapacity.ToString("f0") + cUnit_holding_capacity);
                        AddTableRow(Report, $"  Energielabel", "", Storage.EnergyLabel.ToStringNL());
                        // The data namespace is spelled out because the System import also brings
                        // System.Environment into scope; every value other than Verwarmd reads
                        // "onverwarmd".
                        AddTableRow(Report, $"  Omgeving", "", Storage.EnvironmentOfStorage == Regelgeving.NTA8800Data.Environment.Verwarmd ? "verwarmd" : "onverwarmd");
                        AddTableRow(Report, $"  Heetwaterkraan", "", Storage.HotOrBoilingWaterTapPresent.ToStringNL());
                        AddTableRow(Report, $"  Verliezen leidingen en hulpstukken", "", Storage.LossesDueToConnections.ToStringNL());
                        // Vessel losses are shown in W/K with two decimals and hidden when not
                        // positive.
                        AddTableRowIfRelevant(Report, $"  Transmissiefactor warmteverlies", "H;sto;ls", Storage.SpecificVesselLosses, 2, cUnit_heat_loss);
                    }

                    foreach (var shru in whs.ShowerHeatRecoveryUnits)
                    {
                        Report.LegeTabelRij();
                        AddTableRow(Report, $"Douche WTW", "", shru.Description, 1);
                        AddTableRow(Report, $"  Aansluitwijze", "", shru.ConnectionMethod.ToStringNL());
                        // eta_W_sh_rcd is nullable, and its Value is read only after HasValue
                        // confirms it.
                        if (shru.eta_W_sh_rcd.HasValue)
                        {
                            AddTableRow(Report, $"  Rendement", "η;sh;rcd", shru.eta_W_sh_rcd.Value.ToString("f2"));
                        }
                        else
                        {
                            AddTableRow(Report, $"  Rendement", "η;sh;rcd", shru.OrientationShowerHeatRecoveryUnit.ToString("f2"));

                        }
                        // A unit with one shower gets no shower-count row.
                        if (shru.NumberOfShowers > 1)
                        {
                            AddTableRow(Report, $"  Aantal douches", "", shru.NumberOfShowers.ToString());
                        }
                        // This row repeats the building-wide avoided demand for every unit, not
                        // that unit's own share.
                        AddTableRow(Report, $"  Vermeden tapvraag", "Q;W;rcd", Building.HotWater.Q_W_rcd.Sum().ToString("f0") + cUnit_kWh);
                    }

                    // Each solar water heater gets its own bold block after a blank row.
                    foreach (var swh in whs.SolarWaterHeaters)
                    {
                        Report.LegeTabelRij();
                        AddTableRow(Report, $"Zonne-energiesysteem", "", swh.Description, 1);
                        AddTableRow(Report, $"  Apertuuroppervlakte", "A;col", swh.SurfaceOfTheCollector.ToString("f1") + cUnit_area);
                        // Inclination uses its default ToString with the degree suffix.
                        AddTableRow(Report, $"  Hellingshoek", "", swh.Inclination.ToString() + cUnit_inclination);
                        AddTableRow(Report, $"  Oriëntatie", "", swh.Orientation.ToString());
                        // The buffer volume is printed in whole units with the m³ suffix.
                        AddTableRow(Report, $"  Volume buffervat", "V;sto", swh.V_sto_tot.ToString("f0") + cUnit_volume);
                        // Both yields share the symbol and differ only in label; each is hidden
                        // when its yearly sum is not positive.
                        AddTableRowIfRelevant(Report, $"  Jaaropbrengst tapwater", "Q;ren;si;an", swh.Q_W_ren.Sum(), 0, cUnit_kWh);
                        AddTableRowIfRelevant(Report, $"  Jaaropbrengst verwarming", "Q;ren;si;an", swh.Q_H_ren.Sum(), 0, cUnit_kWh);
                    }
                    Report.LegeTabelRij();


                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes one ventilation table per climate zone.
        /// </summary>
        public static void GenerateTableVentilation(RegelgevingRapport Report, NTA8800Building Building)
        {
            // aanvoer- en afvoerkanalen en- ventilatoren
            foreach (var ClimateZone in Building.ClimateZones)
            {
                // One ventilation table per climate zone, titled with the zone and the ventilation
                // description.
                GenerateTableHeadersInstallation(Report, $"{ClimateZone.Description} - ventilatie:\n" + ClimateZone.VentilationInput.Description);

                // The system text is written as stored.
                AddTableRow(Report, $"Systeem", "", ClimateZone.VentilationInput.VentilationSystem);
                // The area split for system E is shown only when an "other" system is named.
                if (!string.IsNullOrWhiteSpace(ClimateZone.VentilationInput.SystemE_VentSysOther))
                {
                    AddTableRow(Report, $"Systeem overig", "", ClimateZone.VentilationInput.SystemE_VentSysOther);
                    AddTableRow(Report, $"Verblijfsgebiedoppervlakte systeem D", "A;VG;BALDEC", ClimateZone.VentilationInput.SystemE_AreaD.ToStringOpp() + cUnit_area);
                    AddTableRow(Report, $"Verblijfsgebiedoppervlakte overig", "A;VG;overig", ClimateZone.VentilationInput.SystemE_AreaOther.ToStringOpp() + cUnit_area);
                }
                // The fraction is shown only when the system serves less than the whole building.
                if (ClimateZone.VentilationInput.f_gebouw < 1)
                {
                    AddTableRow(Report, $"Fractie gebruiksoppervlakte", "f;gebouw", ClimateZone.VentilationInput.f_gebouw.ToString(2));
                }
                AddTableRow(Report, $"Bediening", "", ClimateZone.VentilationInput.SystemControl);
                // The production year is printed as stored, even when zero.
                AddTableRow(Report, $"Fabricagejaar", "", ClimateZone.VentilationInput.ProductionYear.ToString());
                // The installed capacity uses one decimal and is hidden when not positive.
                AddTableRowIfRelevant(Report, $"Geïnstalleerde ventilatiecapaciteit", "q;vInst", ClimateZone.VentilationInput.InstalledVentilationCapacity, 1, cUnit_flow);
                AddTableRow(Report, $"Gelijkstroom ventilatoren", "", ClimateZone.VentilationInput.DCFans.ToStringNL());
                // A fan power of zero or less means the default applies and shows "forfaitair".
                if (ClimateZone.VentilationInput.FanPower > 0)
                {
                    AddTableRow(Report, $"Vermogen ventilatoren", "P;nom;el", ClimateZone.VentilationInput.FanPower.ToString(1) + cUnit_W);
                }
                else
                {
                    AddTableRow(Report, $"Vermogen ventilatoren", "P;nom;el", "forfaitair");
                }
                AddTableRow(Report, $"Luchtdichtheidsklasse", "", ClimateZone.VentilationInput.DuctAirTightnessClass.ToStringNL());
                Report.LegeTabelRij();

                // The flag is printed always; the three detail rows below follow only when it is
                // set.
                AddTableRow(Report, $"Voorverwarming", "", ClimateZone.VentilationInput.PreHeating.ToStringNL());
                if (ClimateZone.VentilationInput.PreHeating)
                {
                    AddTableRow(Report, $"Aan temperatuur", "θ;aan", ClimateZone.VentilationInput.PreHeatTresholdTemperature.ToString(1) + cUnit_temperature);
                    AddTableRow(Report, $"Maximale temperatuursprong", "∆θ;preh;max", ClimateZone.VentilationInput.PreHeatTresholdTemperature.ToString(1) + cUnit_temperature_delta);
                    // The maximum power is labelled per unit of flow, W/(dm³/s).
                    AddTableRow(Report, $"Maximale vermogen", "P;elvv;max", ClimateZone.VentilationInput.PreHeatMaximumPower.ToString(1) + cUnit_power_per_flow);
                }

                // The same EfficiencyHRU value also gates the cold recovery row below.
                AddTableRowIfRelevant(Report, $"Rendement wtw", "η;wtw", ClimateZone.VentilationInput.EfficiencyHRU, 3);
                AddTableRowIfRelevant(Report, $"Bypassaandeel", "", ClimateZone.VentilationInput.VentilationSystemBypass, 2);
                // Cold recovery is listed only with heat recovery present and a bypass share of at
                // least 1.
                if (ClimateZone.VentilationInput.EfficiencyHRU > 0 && ClimateZone.VentilationInput.VentilationSystemBypass >= 1)
                {
                    AddTableRow(Report, $"Koudeterugwinning", "", ClimateZone.VentilationInput.ColdRecovery.ToStringNL());
                }

                // Air-handling unit details are shown only when its location is specified.
                if (ClimateZone.VentilationInput.AHULocation != LocationAHUType.Ongespecificeerd)
                {
                    Report.LegeTabelRij();
                    // These rows appear as one block after a blank row, only for a specified
                    // location.
                    AddTableRow(Report, $"Locatie luchtbehandelingskast", "", ClimateZone.VentilationInput.AHULocation.ToStringNL());
                    AddTableRow(Report, $"Luchtbehandeling verwarming", "", ClimateZone.VentilationInput.AHUAirHeating.ToStringNL());
                    AddTableRow(Report, $"Luchtbehandeling koeling", "", ClimateZone.VentilationInput.AHUAirCooling.ToStringNL());
                    AddTableRow(Report, $"Luchtbehandeling bevochtiging", "", ClimateZone.VentilationInput.AHUAirHumidification.ToStringNL());
                    // Length and insulation rows share the positive-length condition, so both
                    // appear or neither does.
                    AddTableRowIfRelevant(Report, $"Lengte kanaal buiten", "", ClimateZone.VentilationInput.AHUConduitLengthOutside, 0, cUnit_length);
                    if (ClimateZone.VentilationInput.AHUConduitLengthOutside > 0.0)
                    {
                        AddTableRow(Report, $"Kanaal geïsoleerd", "", ClimateZone.VentilationInput.AHUConduitInsulated.ToStringNL());
                    }
                }
                Report.LegeTabelRij();
                // The certificate code row is hidden for empty or whitespace codes.
                AddTableRowIfRelevant(Report, $"Code gelijkwaardigheidsverklaring", "", ClimateZone.VentilationInput.CodeCertificate);
                Report.LegeTabelRij();

                Report.SluitTabel();
            }
        }
        /// <summary>
        /// Writes one table per lighting zone in each calculation zone.
        /// </summary>
        private void GenerateTableLighting(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Lighting tables are written per lighting zone, so a calculation zone without
            // lighting zones adds nothing.
            foreach (var ClimateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in ClimateZone.CalculationZones)
                {

                    // Each lighting zone opens and closes its own table.
                    foreach (var LightingZone in CalculationZone.Lighting.LightingZones)
                    {
                        GenerateTableHeadersInstallation(Report, $"Verlichtingszone: {LightingZone.Description}");

                        AddTableRow(Report, $"Verlichtingsoppervlakte", "A;g;vqj", LightingZone.A_g_vqj.ToStringOpp() + cUnit_area);
                        AddTableRow(Report, $"Verlichtingssysteem", "", LightingZone.LightingSystem.ToStringNL());
                        AddTableRow(Report, $"Verlichtingstechnologie", "", LightingZone.LightingTechnology.ToStringNL());
                        AddTableRow(Report, $"Centraal aan/uit", "", LightingZone.CentralOnOff.ToStringNL());
                        AddTableRow(Report, $"Daglichtregeling", "", LightingZone.DaylightControl.ToStringNL());
                        AddTableRow(Report, $"Aanwezigheidsdetectie", "", LightingZone.DetectionSystem.ToStringNL());
                        AddTableRow(Report, $"Geïnstalleerd vermogen", "P;n;spec", LightingZone.P_n_spec.ToString(1) + cUnit_W_m2);
                        // The daylight factor uses three decimals and is hidden when not positive.
                        AddTableRowIfRelevant(Report, $"Daglichttoetredingsfactor", "F;D", LightingZone.F_D, 3);
                        Report.LegeTabelRij();
                        Report.SluitTabel();
                    }
                }
            }
        }
        /// <summary>
        /// Writes one table per PV module in each climate zone's production input, in list order.
        /// </summary>
        public static void GenerateTablePV(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var Building_ClimateZone in Building.ClimateZones)
            {
                // Climate zones without modules add nothing here.
                foreach (var Module in Building_ClimateZone.ProductionInput.PvModules)
                {
                    GenerateTableHeadersInstallation(Report, $"PV-systeem: {Module.Description}");

                    AddTableRow(Report, $"Apertuuroppervlakte", "A;pv", Module.Surface.ToStringOpp() + cUnit_area);
                    AddTableRow(Report, $"Hellingshoek", "", Module.Inclination.ToString() + cUnit_inclination);
                    // Orientation uses the short form, as in the overview's overheating text.
                    AddTableRow(Report, $"Oriëntatie", "", Module.Orientation.ToShortString());
                    AddTableRow(Report, $"Beschaduwing", "", Module.TypeOfObstruction.ToStringNL());
                    // P_pk is multiplied by 1000 to print watt-peak. For example, 3.2 gives 3200
                    // Wp.
                    AddTableRow(Report, $"Totaal Wattpiek vermogen", "", (Module.P_pk * 1000).ToString("f0") + cUnit_Wp);
                    AddTableRow(Report, $"Totale opbrengst", "", Module.E_el_PV_out.ToString("f0") + cUnit_kWh);
                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes monthly tables for electricity and natural gas only, with auxiliary energy as
        /// extra columns.
        /// </summary>
        public static void GenerateExtendedTableEnergyUse(RegelgevingRapport Report, NTA8800Building Building)
        {
            // Only these two carriers get monthly tables; the other carriers appear only in the
            // yearly per-carrier table.
            var EnergyCarriers = new List<EnergyCarrierEnum>() { EnergyCarrierEnum.Electriciteit, EnergyCarrierEnum.Aardgas };

            foreach (var Carrier in EnergyCarriers)
            {
                // Ten titles for ten values per row: the month, six uses, two auxiliary columns
                // and the total.
                var Titles = new List<string>() { " \nmaand", "E;H\n[kWh]", "E;W\n[kWh]", "E;C\n[kWh]", "E;hum\n[kWh]", "E;V\n[kWh]", "E;L\n[kWh]", "W;H;aux\n[kWh]", "W;C;aux\n[kWh]", "Totaal\n[kWh]" };
                var ColumnWidth = new List<int>() { 0, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
                Report.NieuweTabel($"Verbruik {Carrier.ToStringNL()} per maand", Titles, ColumnWidth);
                Report.LegeTabelRij();

                // The auxiliary totals restart at zero for each carrier.
                double totaal_W_H_aux = 0;
                double totaal_W_C_aux = 0;
                // Each monthly array is indexed 0..11, so every E_ci and W_aux series must hold at
                // least 12 values.
                for (int i = 0; i < 12; i++)
                {
                    // The loop variable i is captured by the lambdas and picks the month from each
                    // series.
                    var E_H = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.E_ci.TryGetValue(Carrier, out var Values) ? Values[i] : 0));
                    var E_W = Building.HotWater.E_ci.TryGetValue(Carrier, out var Values2) ? Values2[i] : 0;
                    var E_C = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Cooling.E_ci.TryGetValue(Carrier, out var Values) ? Values[i] : 0));
                    var E_hum = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Humidification.E_ci.TryGetValue(Carrier, out var Values) ? Values[i] : 0));
                    var E_V = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Ventilation.E_ci.TryGetValue(Carrier, out var Values) ? Values[i] : 0));
                    var E_L = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Lighting.E_ci.TryGetValue(Carrier, out var Values) ? Values[i] : 0));
                    var W_H_aux = 0.0;
                    var W_C_aux = 0.0;
                    // Auxiliary energy goes to electricity as heating and cooling aux. For gas
                    // only heating's W_gen_aux_fi is used, and the cooling aux stays 0.
                    if (Carrier == EnergyCarrierEnum.Electriciteit)
                    {
                        // Heating and cooling W_aux are summed over every calculation zone for
                        // this month.
                        W_H_aux = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.W_aux[i]));
                        W_C_aux = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Cooling.W_aux[i]));
                    }
                    else if (Carrier == EnergyCarrierEnum.Aardgas)
                    {
                        // For gas only the heating generator's W_gen_aux_fi contributes.
                        W_H_aux = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.W_gen_aux_fi[i]));
                    }
                    // The aux totals are built from the monthly values, while the E totals below
                    // are summed again from the full series.
                    totaal_W_H_aux += W_H_aux;
                    totaal_W_C_aux += W_C_aux;
                    // The row total adds unrounded monthly values, so it can differ in the last
                    // digit from the sum of the printed cells.
                    var Row = new List<string>() { cMonths[i], E_H.ToString("f2"), E_W.ToString("f2"), E_C.ToString("f2"), E_hum.ToString("f2"), E_V.ToString("f2"), E_L.ToString("f2"), W_H_aux.ToString("f2"), W_C_aux.ToString("f2"), (E_H + E_W + E_C + E_hum + E_V + E_L + W_H_aux + W_C_aux).ToString("f2") };
                    // The single-argument overload writes the row without the extra settings used
                    // in the other tables.
                    Report.NieuweTabelRij(Row);
                    // Cell 9 is the monthly total column.
                    Report.MaakCelBold(9);
                }

                var totaal_E_H = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                var totaal_E_W = Building.HotWater.E_ci.TryGetValue(Carrier, out var TotalValues) ? TotalValues.Sum() : 0;
                var totaal_E_C = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Cooling.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                var totaal_E_hum = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Humidification.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                var totaal_E_V = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Ventilation.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));
                var totaal_E_L = Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Lighting.E_ci.TryGetValue(Carrier, out var Values) ? Values.Sum() : 0));

                // The totals row combines re-summed E series with the accumulated auxiliary
                // values.
                var Totalen = new List<string>() { "Totaal", totaal_E_H.ToString("f2"), totaal_E_W.ToString("f2"), totaal_E_C.ToString("f2"), totaal_E_hum.ToString("f2"), totaal_E_V.ToString("f2"), totaal_E_L.ToString("f2"), totaal_W_H_aux.ToString("f2"), totaal_W_C_aux.ToString("f2"), (totaal_E_H + totaal_E_W + totaal_E_C + totaal_E_hum + totaal_E_V + totaal_E_L + totaal_W_H_aux + totaal_W_C_aux).ToString("f2") };

                Report.NieuweTabelRij(Totalen);
                // Bolds all 10 cells of the totals row.
                for (int i = 0; i < 10; i++)
                {
                    Report.MaakCelBold(i);
                }

                Report.LegeTabelRij();
                Report.SluitTabel();
            }
        }
        /// <summary>
        /// Writes one monthly heating table per calculation zone, with the zone description in
        /// quotes in the title.
        /// </summary>
        public static void GenerateExtendedTableHeating(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var climateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in climateZone.CalculationZones)
                {
                    var Titles = new List<string>() { " \nmaand", "Q;H;nd\n[kWh]", "Q;H;nd;ex\n[kWh]", "Q;H;dis;in\n[kWh]", "Q;H;dis;ls\n[kWh]", "Q;H;em;in\n[kWh]", "W;H;dis;aux\n[kWh]", "W;H;gen;aux\n[kWh]" };
                    var ColumnWidth = new List<int>() { 0, 1, 1, 1, 1, 1, 1, 1 };
                    Report.NieuweTabel($"Deelresultaten verwarming zone \"{CalculationZone.Description}\" per maand", Titles, ColumnWidth);
                    Report.LegeTabelRij();
                    for (int i = 0; i < 12; i++)
                    {
                        // Each of the seven series is read at index i, so each must have at least
                        // 12 entries.
                        var Values = new List<string>() { cMonths[i], CalculationZone.Heating.Q_nd[i].ToString("f2"), CalculationZone.Heating.Q_nd_excl_ls_rbl[i].ToString("f2"), CalculationZone.Heating.Q_dis_in[i].ToString("f2"), CalculationZone.Heating.Q_dis_ls[i].ToString("f2"), CalculationZone.Heating.Q_em_in[i].ToString("f2"), CalculationZone.Heating.W_dis_aux[i].ToString("f2"), CalculationZone.Heating.W_gen_aux[i].ToString("f2") };
                        Report.NieuweTabelRij(Values);
                    }
                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Builds the same monthly layout as the heating table, using the cooling series of each
        /// calculation zone.
        /// </summary>
        public static void GenerateExtendedTableCooling(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (var climateZone in Building.ClimateZones)
            {
                foreach (var CalculationZone in climateZone.CalculationZones)
                {
                    var Titles = new List<string>() { " \nmaand", "Q;C;nd\n[kWh]", "Q;C;nd;ex\n[kWh]", "Q;C;dis;in\n[kWh]", "Q;C;dis;ls\n[kWh]", "Q;C;em;in\n[kWh]", "W;C;dis;aux\n[kWh]", "W;C;gen;aux\n[kWh]" };
                    var ColumnWidth = new List<int>() { 0, 1, 1, 1, 1, 1, 1, 1 };
                    Report.NieuweTabel($"Deelresultaten koeling zone \"{CalculationZone.Description}\" per maand", Titles, ColumnWidth);
                    Report.LegeTabelRij();
                    for (int i = 0; i < 12; i++)
                    {
                        // The cooling series are read at index i, so each needs at least 12
                        // values.
                        var Values = new List<string>() { cMonths[i], CalculationZone.Cooling.Q_nd[i].ToString("f2"), CalculationZone.Cooling.Q_nd_excl_ls_rbl[i].ToString("f2"), CalculationZone.Cooling.Q_dis_in[i].ToString("f2"), CalculationZone.Cooling.Q_dis_ls[i].ToString("f2"), CalculationZone.Cooling.Q_em_in[i].ToString("f2"), CalculationZone.Cooling.W_dis_aux[i].ToString("f2"), CalculationZone.Cooling.W_gen_aux[i].ToString("f2") };
                        Report.NieuweTabelRij(Values);
                    }
                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }
        /// <summary>
        /// Writes one building-level table of monthly hot-water values, with nine series.
        /// </summary>
        public static void GenerateExtendedTableHotWater(RegelgevingRapport Report, NTA8800Building Building)
        {
            var Titles = new List<string>() { " \nmaand", "Q;W;nd\n[kWh]", "Q;W;em\n[kWh]", "Q;W;dis\n[kWh]", "Q;W;ren;prac\n[kWh]", "Q;W;rcd\n[kWh]", "Q;W;ls;rbl\n[kWh]", "W;W;aux;gen\n[kWh]", "W;W;aux;ngen\n[kWh]", "W;W;aux;sto\n[kWh]" };
            var ColumnWidth = new List<int>() { 0, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            Report.NieuweTabel($"Deelresultaten warmtapwater per maand", Titles, ColumnWidth);
            Report.LegeTabelRij();
            for (int i = 0; i < 12; i++)
            {
                // All nine HotWater series are read at index i and formatted with two decimals.
                var Values = new List<string>() { cMonths[i], Building.HotWater.Q_W_nd[i].ToString("f2"), Building.HotWater.Q_W_em[i].ToString("f2"), Building.HotWater.Q_W_dis[i].ToString("f2"), Building.HotWater.Q_W_ren_prac[i].ToString("f2"), Building.HotWater.Q_W_rcd[i].ToString("f2"), Building.HotWater.Q_W_ls_rbl[i].ToString("f2"), Building.HotWater.W_aux_gen[i].ToString("f2"), Building.HotWater.W_aux_ngen[i].ToString("f2"), Building.HotWater.W_aux_sto[i].ToString("f2") };
                Report.NieuweTabelRij(Values);
            }
            Report.LegeTabelRij();
            Report.SluitTabel();
        }
        /// <summary>
        /// Adds two rows for a crawlspace floor. The wall area is (z + h) times the total perimeter
        /// length; for example, (0.5 + 0.3) × 20 m gives 16.00 m². Thicknesses are converted from m
        /// to mm and left blank when not positive.
        /// </summary>
        private static void AddCrawlspaceToTable(RegelgevingRapport Report, NTA8800Floor Part)
        {
            // The crawlspace floor row uses the seven-slot layout of AddPartToTable, with R_bf in
            // the Rc slot and d_bf_eq in the thickness slot; for example 0.25 m of equivalent
            // thickness reads 250.
            var Values = new List<string>() { "   kruipruimtevloer", "", "", Part.A.ToString(2), "", Part.R_bf > 0 ? Part.R_bf.ToString(2) : "", Part.d_bf_eq > 0 ? (Part.d_bf_eq * 1000).ToString(0) : "" };
            Report.NieuweTabelRij(Values, 0, 1, false);
            // The perimeter lengths come from the floor's own Perimeters list, the same list the
            // thermal-bridge table prints under this floor.
            Values = new List<string> { "   kruipruimtewanden", "", "", ((Part.z + Part.h) * Part.Perimeters.Sum(p => p.Length)).ToString(2), "", Part.R_bw > 0 ? Part.R_bw.ToString(2) : "", Part.d_bw_eq > 0 ? (Part.d_bw_eq * 1000).ToString(0) : "" };
            Report.NieuweTabelRij(Values, 0, 1, false);
        }

        /// <summary>
        /// Groups parts by compass orientation in a fixed order, N through NW with unspecified
        /// last, then by distinct inclination. Each group gets a bold subtotal row before its
        /// parts.
        /// </summary>
        private static void AddPartsToTable(RegelgevingRapport Report, List<EnvelopePart> Parts)
        {
            // Only orientations in this list are written, each as its own group.
            var Orientations = new List<OrientatieEnum>() { OrientatieEnum.Noord, OrientatieEnum.Noordoost, OrientatieEnum.Oost, OrientatieEnum.Zuidoost, OrientatieEnum.Zuid, OrientatieEnum.Zuidwest, OrientatieEnum.West, OrientatieEnum.Noordwest, OrientatieEnum.Ongespecificeerd };
            foreach (var Orientation in Orientations)
            {
                var OrientationParts = Parts.Where(p => p.Orientation == Orientation).ToList();
                if (OrientationParts.Count > 0)
                {
                    // Each distinct inclination within an orientation gets its own subtotal row.
                    var Inclinations = OrientationParts.Select(p => p.Inclination).Distinct().ToList();
                    foreach (var Inclination in Inclinations)
                    {
                        // Totaalregel
                        var Values = new List<string>() { OrientationParts.First().PartType.ToStringNL().ToUpper(), Orientation != OrientatieEnum.Ongespecificeerd ? Orientation.ToString().ToLower() : "", Inclination.ToString(), OrientationParts.Where(o => o.Inclination == Inclination).Sum(p => p.A).ToString(2), "", "", "" };
                        // The part type comes from the first part of the orientation, and the area
                        // sums the parts with this inclination; for example two north facades at
                        // 90° of 10 and 12.5 m² give 22.5.
                        Report.NieuweTabelRij(Values, 0, 1, false);
                        // Cells 0, 2, 3 and 4 are bold; cell 1, the orientation text, stays
                        // regular.
                        Report.MaakCelBold(0);
                        Report.MaakCelBold(2);
                        Report.MaakCelBold(3);
                        Report.MaakCelBold(4);

                        // OrderBy is a stable sort, so the second OrderBy sorts by U and parts
                        // with equal U keep their name order.
                        var Part_Array = OrientationParts.Where(p => p.Inclination == Inclination).OrderBy(i => i.Name).OrderBy(i => i.U).ToList();
                        // The parts follow their subtotal row, sorted by U and then by name.
                        foreach (var EnvelopePart in Part_Array)
                        {
                            AddPartToTable(Report, EnvelopePart);
                        }
                    }
                    // The blank row comes after each orientation, not after each inclination.
                    Report.LegeTabelRij();
                }
            }
        }
        /// <summary>
        /// Floors form one group. The first floor's inclination is shown for all of them, and
        /// crawlspace floors get their extra rows.
        /// </summary>
        private static void AddPartsToTable(RegelgevingRapport Report, List<NTA8800Floor> Parts)
        {
            // An empty floor list writes nothing, not even a subtotal row.
            if (Parts.Count > 0)
            {
                // The first floor's inclination stands for the whole group.
                var Inclination = Parts.First().Inclination;

                // The orientation cell always reads "horizontaal" for floors.
                var Values = new List<string>() { EnvelopePartType.Floor.ToStringNL().ToUpper(), "horizontaal", Inclination.ToString(), Parts.Sum(p => p.A).ToString(2), "", "", "" };
                Report.NieuweTabelRij(Values, 0, 1, false);
                Report.MaakCelBold(0);
                Report.MaakCelBold(2);
                Report.MaakCelBold(3);
                Report.MaakCelBold(4);

                // Like the other groups, floors are sorted by U, with name order kept for equal U.
                var Part_Array = Parts.OrderBy(i => i.Name).OrderBy(i => i.U).ToList();
                foreach (var EnvelopePart in Part_Array)
                {
                    AddPartToTable(Report, EnvelopePart);
                    // Crawlspace rows are placed directly after the floor they belong to.
                    if (EnvelopePart.AdjacentTo == BegrenzingTypeEnum.Grond_kruipruimte)
                    {
                        AddCrawlspaceToTable(Report, EnvelopePart);
                    }
                }
            }
        }
        /// <summary>
        /// Same grouping as for opaque parts, but with the inclination folded into the label cell,
        /// because window tables have no inclination column.
        /// </summary>
        private static void AddPartsToTable(RegelgevingRapport Report, List<NTA8800Window> Parts)
        {
            // Windows use the same fixed orientation order as the opaque parts.
            var Orientations = new List<OrientatieEnum>() { OrientatieEnum.Noord, OrientatieEnum.Noordoost, OrientatieEnum.Oost, OrientatieEnum.Zuidoost, OrientatieEnum.Zuid, OrientatieEnum.Zuidwest, OrientatieEnum.West, OrientatieEnum.Noordwest, OrientatieEnum.Ongespecificeerd };
            foreach (var Orientation in Orientations)
            {
                var OrientationParts = Parts.Where(p => p.Orientation == Orientation).ToList();
                if (OrientationParts.Count > 0)
                {
                    var Inclinations = OrientationParts.Select(p => p.Inclination).Distinct().ToList();
                    foreach (var Inclination in Inclinations)
                    {
                        // Totaalregel
                        var Values = new List<string>() { OrientationParts.First().PartType.ToStringNL().ToUpper() + " - " + Inclination.ToString() + cUnit_inclination, Orientation.ToString().ToLower(), OrientationParts.Where(o => o.Inclination == Inclination).Sum(p => p.A).ToString(2), "", "", "", "" };
                        // Unlike the opaque subtotal, an unspecified orientation prints here as
                        // its lowercase enum name.
                        Report.NieuweTabelRij(Values, 0, 1, false);
                        Report.MaakCelBold(0);
                        Report.MaakCelBold(2);
                        Report.MaakCelBold(3);

                        // Windows within a group are ordered by U, then by name.
                        var Part_Array = OrientationParts.Where(p => p.Inclination == Inclination).OrderBy(i => i.Name).OrderBy(i => i.U).ToList();
                        foreach (var EnvelopePart in Part_Array)
                        {
                            AddPartToTable(Report, EnvelopePart);
                        }
                    }
                    Report.LegeTabelRij();
                }
            }
        }
        /// <summary>
        /// Uses the same grouping as the window table, but without area subtotals.
        /// </summary>
        private static void AddSummerNightPartsToTable(RegelgevingRapport Report, List<NTA8800Window> Parts)
        {
            // The summer-night table uses the same fixed orientation order as the window table.
            var Orientations = new List<OrientatieEnum>() { OrientatieEnum.Noord, OrientatieEnum.Noordoost, OrientatieEnum.Oost, OrientatieEnum.Zuidoost, OrientatieEnum.Zuid, OrientatieEnum.Zuidwest, OrientatieEnum.West, OrientatieEnum.Noordwest, OrientatieEnum.Ongespecificeerd };
            foreach (var Orientation in Orientations)
            {
                var OrientationParts = Parts.Where(p => p.Orientation == Orientation).ToList();
                if (OrientationParts.Count > 0)
                {
                    var Inclinations = OrientationParts.Select(p => p.Inclination).Distinct().ToList();
                    foreach (var Inclination in Inclinations)
                    {
                        // Totaalregel
                        var Values = new List<string>() { OrientationParts.First().PartType.ToStringNL().ToUpper() + " - " + Inclination.ToString() + cUnit_inclination, Orientation.ToString().ToLower(), "", "", "", "", "" };
                        // The group row holds only the label and orientation, followed by empty
                        // cells.
                        Report.NieuweTabelRij(Values, 0, 1, false);
                        Report.MaakCelBold(0);
                        Report.MaakCelBold(2);

                        // The rows are still ordered by U, though U is not a column in this table.
                        var Part_Array = OrientationParts.Where(p => p.Inclination == Inclination).OrderBy(i => i.Name).OrderBy(i => i.U).ToList();
                        foreach (var EnvelopePart in Part_Array)
                        {
                            AddSummerNightPartToTable(Report, EnvelopePart);
                        }
                    }
                    Report.LegeTabelRij();
                }
            }
        }

        /// <summary>
        /// Each overload forwards every part as is, without grouping or subtotals, and all of them
        /// reach AddUARPartToTable(EnvelopePart).
        /// </summary>
        private void AddUARPartsToTable(RegelgevingRapport Report, List<EnvelopePart> Parts)
        {
            foreach (var Part in Parts)
            {
                AddUARPartToTable(Report, Part);
            }
        }
        private void AddUARPartsToTable(RegelgevingRapport Report, List<NTA8800Floor> Parts)
        {
            foreach (var Part in Parts)
            {
                AddUARPartToTable(Report, Part);
            }
        }
        private void AddUARPartsToTable(RegelgevingRapport Report, List<NTA8800Window> Parts)
        {
            foreach (var Part in Parts)
            {
                AddUARPartToTable(Report, Part);
            }
        }

        /// <summary>
        /// Writes one indented row for an opaque part in the zone tables.
        /// </summary>
        private static void AddPartToTable(RegelgevingRapport Report, EnvelopePart Part)
        {
            // Thickness is converted from m to mm and left blank when zero or less.
            var Thick = Part.Thickness > 0 ? (Part.Thickness * 1000).ToString(0) : string.Empty;

            // U is always printed, while Rc is left blank when zero or less; the third slot stays
            // empty.
            var Values = new List<string>() { "  " + Part.Name, Part.AdjacentTo.ToShortStringNL(), "", Part.A.ToString(2), Part.U.ToString(2), Part.Rc > 0 ? Part.Rc.ToString(2) : "", Thick };
            Report.NieuweTabelRij(Values, 0, 1, false);
        }
        /// <summary>
        /// Writes one row for a window and, when it has sun blinds, a second row describing them.
        /// </summary>
        private static void AddPartToTable(RegelgevingRapport Report, NTA8800Window Part)
        {
            // Starts from the short text of the heating obstruction; the checks below may replace
            // it or append to it.
            var Obstruction = Part.ObstructionTypeHeating.ToShortStringNL();
            // Obstruction text: unfavourable heating obstruction with no cooling obstruction reads
            // "ongunstig", and any of the three cooling types adds "+C".
            if (Part.ObstructionTypeHeating == TypeOfObstruction.Ongunstig && Part.ObstructionTypeCooling == TypeOfObstruction.Geen)
            {
                Obstruction = "ongunstig";
            }
            if (Part.ObstructionTypeCooling == TypeOfObstruction.ECtype || Part.ObstructionTypeCooling == TypeOfObstruction.RECtype || Part.ObstructionTypeCooling == TypeOfObstruction.ZECtype)
            {
                Obstruction += "+C";
            }

            // The three obstruction dimensions go into one cell, two decimals each with two spaces
            // between, for example "1.20  0.50  2.00".
            var Values = new List<string>() { "  " + Part.Name, Part.AdjacentTo.ToShortStringNL(), Part.A.ToString(2), Part.U.ToString(2), Part.g_gl.ToString(3), Obstruction, Part.h_b.ToString(2) + "  " + Part.h_o.ToString(2) + "  " + Part.b_b.ToString(2) };
            Report.NieuweTabelRij(Values, 0, 1, false);
            // Sun blinds get their own row under the window.
            if (Part.SunBlinds != SunBlindsType.Geen)
            {
                var SunBlinds = $"  + {Part.SunBlinds.ToStringNL()} {Part.SunBlindsColor.ToStringNL()} {Part.SunBlindsControl.ToStringNL()}";
                // The single-string overload writes the sun-blind text as a row of its own.
                Report.NieuweTabelRij(SunBlinds);
            }
        }
        private static void AddSummerNightPartToTable(RegelgevingRapport Report, NTA8800Window Part)
        {
            // Six values: name, ventilation setting, opening angle, maximum area and the two
            // heights.
            var Values = new List<string>() { "  " + Part.Name, Part.SummerNightVentilation.ToStringNL(), Part.OpeningAngle.ToString(0), Part.A_w_max.ToString(2), Part.h_w_fa.ToString(2), Part.h_w_path.ToString(2) };
            // The list gives the cells that receive an extra span.
            Report.NieuweTabelRij(Values, new List<int> { 0, 2 }, 1, false);
        }
        /// <summary>
        /// Writes one unindented row per part of an unheated adjacent room, including windows,
        /// which are passed here as EnvelopePart.
        /// </summary>
        private static void AddUARPartToTable(RegelgevingRapport Report, EnvelopePart Part)
        {
            // The orientation is added only for parts bordering outside air with a specified
            // orientation.
            var Orientation = Part.AdjacentTo == BegrenzingTypeEnum.Buitenlucht && Part.Orientation != OrientatieEnum.Ongespecificeerd ? Part.Orientation.ToShortString() : string.Empty;
            // Stays 0 for non-window parts, which leaves the g_gl cell blank.
            double g_gl = 0;
            if (Part is NTA8800Window)
            {
                g_gl = ((NTA8800Window)Part).g_gl;
            }

            // The adjacency text gets " - " and the orientation appended when one was found, and
            // g_gl uses two decimals here against three in the window table.
            var Values = new List<string>() { Part.Name, Part.AdjacentTo.ToShortStringNL() + (Orientation != string.Empty ? " - " + Orientation : ""), Part.Inclination.ToString(), Part.A.ToString(2), Part.U.ToString(2), Part.Rc > 0 ? Part.Rc.ToString(2) : "", g_gl > 0 ? g_gl.ToString(2) : "" };
            Report.NieuweTabelRij(Values, 0, 1, false);
        }
        /// <summary>
        /// A nullable flag prints "ja" or "nee", or "quatano" when it is not set.
        /// </summary>
        private static void AddThermalBridgeToTable(RegelgevingRapport Report, ThermalBridge Bridge)
        {
            // Length uses two decimals and Psi three; the row uses ExtraCells 3 like the group
            // rows above it.
            var Values = new List<string>() { "  " + Bridge.Name, "", Bridge.Length.ToString(2), Bridge.Compliant != null ? (Bridge.Compliant.Value ? "ja" : "nee") : "quatano", Bridge.Penalty != null ? (Bridge.Penalty.Value ? "ja" : "nee") : "quatano", Bridge.Psi.ToString(3) };
            Report.NieuweTabelRij(Values, 0, 3, false);
        }

        /// <summary>
        /// Opens the shared eight-column layout for the installation tables; callers add rows and
        /// close the table themselves.
        /// </summary>
        private static void GenerateTableHeadersInstallation(RegelgevingRapport Report, string Title)
        {
            var Titles = new List<string>() { "omschrijving", " ", "symbool", "waarde", " ", " ", " ", " " };
            var ColumnWidth = new List<int>() { 0, 0, 2, 0, 0, 0, 0, 0 };
            Report.NieuweTabel(Title, Titles, ColumnWidth);
        }
        /// <summary>
        /// The "IfRelevant" variants skip zero and negative values; AddTableRowIfNotZero shows
        /// negatives.
        /// </summary>
        private static void AddTableRowIfRelevant(RegelgevingRapport Report, string Description, string Symbol, double Value, string Unit, int Decimals = 2, string Required = " ", bool AllBold = false)
        {
            // NaN also fails this test, so a NaN value hides the row.
            if (Value > 0)
            {
                AddTableRow(Report, Description, Symbol, Value.ToString(Decimals), Unit, Required, AllBold);
            }
        }
        /// <summary>
        /// Writes the five-column row used by the results overview, with optional bolding of every
        /// cell.
        /// </summary>
        private static void AddTableRow(RegelgevingRapport Report, string Description, string Symbol, string Value, string Unit, string Required = " ", bool AllBold = false)
        {
            // Column order is description, symbol, requirement, value, unit, which matches the
            // overview table's titles.
            var Values = new List<string>() { Description, Symbol, Required, Value, Unit };
            Report.NieuweTabelRij(Values, 0, 1, false);
            if (AllBold)
            {
                // The loop runs to Values.Count + 1, six cells, so the extra cell added by
                // NieuweTabelRij is also bold.
                for (int i = 0; i < Values.Count + 1; i++)
                {
                    Report.MaakCelBold(i);
                }
            }
        }
        /// <summary>
        /// NrBold bolds that many leading cells; for example, 1 bolds only the description.
        /// </summary>
        private static void AddTableRow(RegelgevingRapport Report, string Description, string Symbol, string Value, int NrBold = 0, int ExtraCells = 1)
        {
            // Three cells; ExtraCells is passed on so the zone tables can ask for 2.
            var Values = new List<string>() { Description, Symbol, Value };
            Report.NieuweTabelRij(Values, 0, ExtraCells, false);
            for (int i = 0; i < NrBold; i++)
            {
                Report.MaakCelBold(i);
            }
        }
        /// <summary>
        /// Writes a row for any non-zero value, so negative values are listed, unlike the
        /// IfRelevant variants.
        /// </summary>
        private static void AddTableRowIfNotZero(RegelgevingRapport Report, string Description, string Symbol, double Value, int Decimals = 2, string Unit = "", int NrBold = 0, int ExtraCells = 1)
        {
            // NaN is not equal to zero, so a NaN value is printed.
            if (Value != 0)
            {
                AddTableRow(Report, Description, Symbol, Value.ToString(Decimals) + Unit, NrBold, ExtraCells);
            }
        }
        /// <summary>
        /// Binds when the fifth argument is an int; rows use the default ExtraCells of 1.
        /// </summary>
        private static void AddTableRowIfRelevant(RegelgevingRapport Report, string Description, string Symbol, double Value, int Decimals = 2, string Unit = "", int NrBold = 0)
        {
            if (Value > 0)
            {
                AddTableRow(Report, Description, Symbol, Value.ToString(Decimals) + Unit, NrBold);
            }
        }
        /// <summary>
        /// The int value is printed without decimals and hidden when zero or negative.
        /// </summary>
        private static void AddTableRowIfRelevant(RegelgevingRapport Report, string Description, string Symbol, int Value, string Unit = "", int NrBold = 0)
        {
            if (Value > 0)
            {
                AddTableRow(Report, Description, Symbol, Value.ToString() + Unit, NrBold);
            }
        }
        /// <summary>
        /// Empty or whitespace-only text hides the row.
        /// </summary>
        private static void AddTableRowIfRelevant(RegelgevingRapport Report, string Description, string Symbol, string Value, string Unit = "", int NrBold = 0)
        {
            // Null, empty or whitespace text leaves the row out entirely.
            if (!string.IsNullOrWhiteSpace(Value))
            {
                AddTableRow(Report, Description, Symbol, Value + Unit, NrBold);
            }
        }
        /// <summary>
        /// Joins 12 monthly values with two spaces between them, using 2 decimals each. Any other
        /// count gives an empty string.
        /// </summary>
        private static string MakeStringFromMonthArray(double[] outsideTemperature)
        {
            // Count() throws on a null array, so callers must pass an array.
            if (outsideTemperature.Count() != 12)
            {
                return string.Empty;
            }
            // The first value starts the string without a separator; each later value adds two
            // spaces before it.
            var Output = outsideTemperature[0].ToString(2);
            for (int i = 1; i < 12; i++)
            {
                Output += "  " + outsideTemperature[i].ToString(2);
            }
            return Output;
        }
    }
}
