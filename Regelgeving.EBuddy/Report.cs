/*
 * Builds the eBuddy output for one building in two forms: a static list of information-only
 * validation items, and a multi-page report written through RegelgevingRapport calls.
 * GeneratePdfReport opens one chapter and calls its table builders in a fixed order. It mixes
 * shared NTA8800 and ISSO51 table methods with the private builders here. Each private table
 * follows the same cycle: NieuweTabel, rows via NieuweTabelRij with MaakCelBold called straight
 * after the row it styles, LegeTabelRij spacers, and SluitTabel. Data comes from the calculated
 * NTA8800Building, the eBuddy input objects, and per-month eBuddy total arrays indexed 0 to 11.
 */
using Regelgeving.CommonData;
using Regelgeving.ISSO51;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.Rapportage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.EBuddy
{
    /// <summary>
    /// GenerateResultsSummary is static and needs no instance. GeneratePdfReport and the private
    /// table builders are instance methods, so callers must create a Report for the document. The
    /// only instance state is the month label array at the end of the class.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Builds one flat list of label, symbol and value rows. EBuddyTotals arrays and
        /// Building.Results.W_aux_tot are summed over all their entries, while the other Results
        /// fields are used as single figures. Every value is rounded to a whole number with the
        /// standard "f0" format of the current culture. Building, its Results and ClimateZones, and
        /// all EBuddyTotals arrays are dereferenced directly, so none of them may be null.
        /// </summary>
        public static RegelgevingValidatie GenerateResultsSummary(NTA8800Building Building, CYMELIA.RegelgevingDienst.IEBuddyResults EBuddyTotals)
        {
            // Production adds up PV and PVT output over all climate zones. CHP output is summed
            // separately and both are shown in one "Productie" row.
            double PV_production = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_PV_out.Sum() + x.E_el_PVT_out.Sum()));
            // The CHP sum is kept apart from PV only until the Productie row adds them. For
            // example, 2950.6 from PV and 0 from CHP print as 2951.
            double CHP_production = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_chp_out.Sum()));

            // Rows made of blanks act as a section header and as spacers. All rows carry the
            // ValidatieResultaatEnum.Geen result, so this summary is information only.
            RegelgevingValidatie validatie = new RegelgevingValidatie()
            {
                Items =
                {
                    GenerateInfoItem("VERBRUIK", " ", " "," "),
                    GenerateInfoItem("Apparaten [kWh]","",EBuddyTotals.ElectricityDevices.Sum().ToString("f0")," "),
                    GenerateInfoItem("Apparaten [m³]","",EBuddyTotals.GasDevices.Sum().ToString("f0")," "),
                    GenerateInfoItem("Water [m³]","",EBuddyTotals.WaterTotal.Sum().ToString("f0")," "),
                    GenerateInfoItem(" ", " ", " "," "),
                    GenerateInfoItem("Verwarming [kWh]","E;H",Building.Results.E_H_tot.ToString("f0")," "),
                    GenerateInfoItem("Warm tapwater [kWh]","E;W",Building.Results.E_W_tot.ToString("f0")," "),
                    GenerateInfoItem("Koeling [kWh]","E;C",Building.Results.E_C_tot.ToString("f0")," "),
                    GenerateInfoItem("Bevochtiging [kWh]","E;hum",Building.Results.E_hum_tot.ToString("f0")," "),
                    GenerateInfoItem("Ventilatoren [kWh]","E;V",Building.Results.E_V_tot.ToString("f0")," "),
                    GenerateInfoItem("Verlichting [kWh]","E;L",Building.Results.E_L_tot.ToString("f0")," "),
                    GenerateInfoItem("Productie [kWh]","E;PV",(PV_production + CHP_production).ToString("f0")," "),
                    GenerateInfoItem("Hulpenergie [kWh]","W;aux;tot",Building.Results.W_aux_tot.Sum().ToString("f0")," "),
                    GenerateInfoItem(" ", " ", " "," "),
                    GenerateInfoItem("Gebruiksoppervlakte [m²]","A;g",Building.Results.A_g_tot.ToString("f0")," "),
                    GenerateInfoItem("Verliesoppervlakte [m²]","A;ls",Building.A_ls.ToString("f0")," "),
                },
            };

            // The returned object has all rows filled in. Callers get no validation outcome beyond
            // the informational rows.
            return validatie;
        }

        /// <summary>
        /// Required defaults to a single space, the same value every caller above passes
        /// explicitly. Note that the constructor takes Required before Value, the reverse of this
        /// method's parameter order, so swapping arguments here would move the figure into the
        /// wrong field.
        /// </summary>
        private static RegelgevingValidatieItem GenerateInfoItem(string Description, string Symbol, string Value, string Required = " ")
        {
            // Every item is tagged with the NTA8800 source and no reference value, whatever the
            // description says.
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Geen, Description, "NTA8800", Symbol, null, Required, Value);
        }

        /// <summary>
        /// Report, Building, EBuddyInput and EBuddyTotals are used without null checks, so they are
        /// required. Only BuildingISSO and ParametersMWA may be omitted. Every section writes into
        /// the same Report in sequence, so moving a call moves its tables in the output.
        /// </summary>
        public void GeneratePdfReport(RegelgevingRapport Report, NTA8800Building Building, EBuddyData EBuddyInput, CYMELIA.RegelgevingDienst.IEBuddyResults EBuddyTotals, ISSO51Building BuildingISSO = null, MWAData ParametersMWA = null)
        {
            // The order of the sections below sets the page order of the report. Optional sections
            // depend on the advice parameters, the eBuddy flag, and the ISSO51 flag together with
            // the presence of a building.
            Report.NieuwHoofdstuk("eBuddy");

            // The engine label is the first text line of the chapter and may be extended just
            // below before it is written.
            string RKName = "Ralvitia eBuddy rekenkern 2024.2.0.2";
            // The label is extended only when advice parameters are passed. Those same parameters
            // also control the advice table further down.
            if (ParametersMWA != null)
            {
                RKName += " inclusief Maatwerkadvies";
            }
            // The label is written only after the optional suffix has been appended, so it must
            // stay after the ParametersMWA check.
            Report.TekstRegel(RKName);
            Report.LegeRegel();

            // The shared building table comes first, followed by one table per calculation zone
            // from GenerateTableZones.
            NTA8800.Report.GenerateTableBuilding(Report, Building);
            Report.LegeRegel();
            GenerateTableZones(Report, Building, EBuddyInput);
            // The page break puts the per-carrier consumption tables on their own page after the
            // zone tables.
            Report.NieuwePagina();
            // This section is always printed, whatever the eBuddy and ISSO51 flags say, with one
            // table per energy carrier in the building results.
            GenerateTablesEnergyUse(Report, Building, EBuddyTotals);

            if (ParametersMWA != null)
            {
                Report.NieuwePagina();
                // The advice table gets its own page and appears only when advice parameters were
                // passed.
                NTA8800.Report.GenerateTableMaatwerkadvies(Report, Building, ParametersMWA);
            }
            if (EBuddyInput.CalculationUsingEBuddy)
            {
                Report.NieuwePagina();
                // The devices table and the internal heat table each start on a new page, and both
                // appear only when the eBuddy calculation flag is set.
                GenerateTableDevices(Report, EBuddyInput, EBuddyTotals);
                Report.NieuwePagina();
                // Internal heat follows the consumption table and lists the same devices, lights
                // and water uses from the heat point of view.
                GenerateTableInternalHeat(Report, EBuddyInput, EBuddyTotals);
            }
            // Both the flag and a non-null ISSO51 building are needed. If either is missing, the
            // room heat loss section is silently left out.
            if (EBuddyInput.CalculationUsingISSO51 && BuildingISSO != null)
            {
                Report.NieuwePagina();
                // The room heat loss tables come from the ISSO51 report code and are built from
                // the separate ISSO51 building object, not from the NTA8800 building.
                ISSO51.Report.GenerateTablesHeatLossRoom(Report, BuildingISSO, true);
            }

            Report.NieuwePagina();
            // The envelope block starts on a fresh page: opaque parts, transparent parts, unheated
            // adjacent rooms, then thermal bridges.
            NTA8800.Report.GenerateTableOpaqueParts(Report, Building);
            Report.LegeRegel();
            NTA8800.Report.GenerateTableTransparantParts(Report, Building);
            // There is no LegeRegel before this call, because the method adds its own blank line
            // per zone that has such rooms.
            GenerateTableUnheatedAdjacentRooms(Report, Building);
            // This blank line separates the thermal bridges from whatever came before, including
            // the last unheated-room table when one was written.
            Report.LegeRegel();
            NTA8800.Report.GenerateTableThermalBridges(Report, Building);

            Report.NieuwePagina();
            // The installation block spans two pages: heating and hot water on the first, and
            // ventilation, cooling and PV on the second.
            NTA8800.Report.GenerateTableHeating(Report, Building);
            Report.LegeRegel();
            NTA8800.Report.GenerateTableHotWater(Report, Building);
            Report.NieuwePagina();
            NTA8800.Report.GenerateTableVentilation(Report, Building);
            Report.LegeRegel();
            NTA8800.Report.GenerateTableCooling(Report, Building);
            Report.LegeRegel();
            NTA8800.Report.GenerateTablePV(Report, Building);

            Report.NieuwePagina();
            // The extended energy use table gets its own page. The three extended installation
            // tables that follow share one page with no blank lines between them.
            NTA8800.Report.GenerateExtendedTableEnergyUse(Report, Building);
            Report.NieuwePagina();
            NTA8800.Report.GenerateExtendedTableHeating(Report, Building);
            NTA8800.Report.GenerateExtendedTableCooling(Report, Building);
            NTA8800.Report.GenerateExtendedTableHotWater(Report, Building);
        }

        #region Private Methods
        /// <summary>
        /// For each energy carrier in E_EPus, writes a nine-column table with twelve month rows and
        /// one year row. Each row splits the carrier's use into installation parts plus eBuddy
        /// device use. EBuddyTotals.ElectricityDevices and GasDevices must have at least twelve
        /// entries, and so must every E_ci array and W_aux array read below.
        /// </summary>
        private void GenerateTablesEnergyUse(RegelgevingRapport Report, NTA8800Building Building, CYMELIA.RegelgevingDienst.IEBuddyResults EBuddyTotals)
        {
            // This list is filled but never read below. The tables iterate over E_EPus.Keys
            // instead.
            List<EnergyCarrierEnum> ExportedTypes = new List<EnergyCarrierEnum>();
            ExportedTypes.Add(EnergyCarrierEnum.Elektriciteit);
            ExportedTypes.Add(EnergyCarrierEnum.Gas);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_hout);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_pellets);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_bio_ethanol);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_bio_LPG);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_bio_methanol);
            ExportedTypes.Add(EnergyCarrierEnum.Biomassa_Waste);
            ExportedTypes.Add(EnergyCarrierEnum.LPG);
            ExportedTypes.Add(EnergyCarrierEnum.Stadsverwarming);

            // Building.Results.E_EPus is read only for its keys here. The figures themselves come
            // from the per-zone and per-system E_ci dictionaries.
            foreach (EnergyCarrierEnum Carrier in Building.Results.E_EPus.Keys)
            {
                // The nine titles line up with the nine cells built for every month and year row.
                // Adding a column means changing Titles, Sizes and both row lists together.
                var Titles = new List<string>() { "Maand", "Verwarming", "Tapwater", "Koeling", "Ventilatie", "Verlichting", "Hulpenergie", "Apparaten", "Totaal" };
                var Sizes = new List<int>() { 0, 1, 1, 1, 1, 1, 1, 1, 1 };
                Report.NieuweTabel("Verbruik " + Carrier.ToStringNL(), Titles, Sizes);

                // Each carrier gets its own table. The order follows the key order of E_EPus, so a
                // carrier without results produces no table at all.
                Report.LegeTabelRij();

                // These sums are declared inside the carrier loop, so they restart at zero for
                // each carrier's table.
                double TotalHeating = 0, TotalHotWater = 0, TotalCooling = 0, TotalVentilation = 0, TotalLighting = 0, TotalAux = 0, TotalDevices = 0, TotalSum = 0;

                // Each month row is computed on its own, so the per-cell percentages refer to that
                // month's total only. They do not refer to the year total.
                for (int i = 0; i < 12; i++)
                {
                    double[] Values;
                    // The factor depends only on the carrier, not on the month, yet it is fetched
                    // for each month. It is applied to the installation parts only: device energy
                    // from EBuddyTotals is added unconverted.
                    double MonthlyConversion = NTA8800.Conversion.GetConversionFactor(Carrier);

                    // Zones or systems that have no entry for this carrier contribute 0 rather
                    // than throwing. That way a carrier key in E_EPus never needs matching entries
                    // in every sub-result.
                    double EnergyHeating = MonthlyConversion * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.E_ci.TryGetValue(Carrier, out Values) ? Values[i] : 0));
                    // Hot water is a building-level system, so it is read once from
                    // Building.HotWater rather than summed over zones.
                    double EnergyHotWater = MonthlyConversion * (Building.HotWater.E_ci.TryGetValue(Carrier, out Values) ? Values[i] : 0);
                    double EnergyCooling = MonthlyConversion * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Cooling.E_ci.TryGetValue(Carrier, out Values) ? Values[i] : 0));
                    double EnergyVentilation = MonthlyConversion * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Ventilation.E_ci.TryGetValue(Carrier, out Values) ? Values[i] : 0));
                    double EnergyLighting = MonthlyConversion * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Lighting.E_ci.TryGetValue(Carrier, out Values) ? Values[i] : 0));
                    double EnergyAux = 0;
                    double EnergyDevices = 0;
                    if (Carrier == EnergyCarrierEnum.Elektriciteit)
                    {
                        // Electricity auxiliary energy adds the month's W_aux of heating in every
                        // calculation zone, of building hot water, and of cooling in every
                        // calculation zone. Ventilation has no auxiliary term here.
                        double W_aux_heating = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.W_aux[i]));
                        double W_aux_hotWater = Building.HotWater.W_aux[i];
                        double W_aux_cooling = Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Cooling.W_aux[i]));
                        EnergyAux = MonthlyConversion * (W_aux_heating + W_aux_hotWater + W_aux_cooling);
                        // Device use is added only for electricity and gas. For every other
                        // carrier the Apparaten column stays 0.
                        EnergyDevices = EBuddyTotals.ElectricityDevices[i];
                    }
                    else if (Carrier == EnergyCarrierEnum.Gas)
                    {
                        // For gas the auxiliary column holds only the heating generator's
                        // W_gen_aux_fi. Auxiliary energy for hot water and cooling appears only
                        // under electricity.
                        EnergyAux = MonthlyConversion * Building.ClimateZones.Sum(z => z.CalculationZones.Sum(x => x.Heating.W_gen_aux_fi[i]));
                        // Gas device use comes straight from the eBuddy monthly totals, in the
                        // same way as electricity devices in the branch above.
                        EnergyDevices = EBuddyTotals.GasDevices[i];
                    }

                    // The total can mix converted and unconverted values, because devices are not
                    // multiplied by MonthlyConversion. The unit printed in the last column comes
                    // from GetUnit(Carrier).
                    double TotalEnergyCarrier = EnergyHeating + EnergyHotWater + EnergyCooling + EnergyVentilation + EnergyLighting + EnergyAux + EnergyDevices;
                    // The year figures are plain sums of the already converted month values, so
                    // the year row always matches the twelve month rows added together.
                    TotalHeating += EnergyHeating;
                    TotalHotWater += EnergyHotWater;
                    TotalCooling += EnergyCooling;
                    TotalVentilation += EnergyVentilation;
                    TotalLighting += EnergyLighting;
                    TotalAux += EnergyAux;
                    TotalDevices += EnergyDevices;
                    TotalSum += TotalEnergyCarrier;

                    // Each part shows one decimal and its share of this month's total, and a part
                    // of zero or less prints as "0". For example, heating 300 with a month total
                    // of 400 gives 300.0 and 75 in brackets. The last cell is the rounded total
                    // followed by the carrier unit.
                    var newRow = new List<string>
                    {
                        cMonths[i],
                        EnergyHeating > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyHeating, EnergyHeating / TotalEnergyCarrier * 100) : "0",
                        EnergyHotWater > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyHotWater, EnergyHotWater / TotalEnergyCarrier * 100) : "0",
                        EnergyCooling > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyCooling, EnergyCooling / TotalEnergyCarrier * 100) : "0",
                        EnergyVentilation > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyVentilation, EnergyVentilation / TotalEnergyCarrier * 100) : "0",
                        EnergyLighting > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyLighting, EnergyLighting / TotalEnergyCarrier * 100) : "0",
                        EnergyAux > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyAux, EnergyAux / TotalEnergyCarrier * 100) : "0",
                        EnergyDevices > 0 ? string.Format("{0:f1} ({1:f0}%)", EnergyDevices, EnergyDevices / TotalEnergyCarrier * 100) : "0",
                        string.Format("{0:f0} {1}", TotalEnergyCarrier, GetUnit(Carrier))
                    };
                    // The month rows are added in index order, so cMonths[i] lines up with array
                    // index i of every monthly source.
                    Report.NieuweTabelRij(newRow, 0);
                    // Cell 8 is the month total. Only that cell is bold in the month rows, while
                    // the year row makes all nine cells bold.
                    Report.MaakCelBold(8);
                }

                // The blank row sets the year summary apart from the twelve month rows.
                Report.LegeTabelRij();

                // The year row uses whole numbers and shares of the year sum. For example, heating
                // 3600 out of 4800 prints 3600 with 75 in brackets. The label is lowercase "jaar"
                // to match the month abbreviations.
                var newRowSummary = new List<string>
                {
                    "jaar",
                    TotalHeating > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalHeating, TotalHeating / TotalSum * 100) : "0",
                    TotalHotWater > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalHotWater, TotalHotWater / TotalSum * 100) : "0",
                    TotalCooling > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalCooling, TotalCooling / TotalSum * 100) : "0",
                    TotalVentilation > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalVentilation, TotalVentilation / TotalSum * 100) : "0",
                    TotalLighting > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalLighting, TotalLighting / TotalSum * 100) : "0",
                    TotalAux > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalAux, TotalAux / TotalSum * 100) : "0",
                    TotalDevices > 0 ? string.Format("{0:f0} ({1:f0}%)", TotalDevices, TotalDevices / TotalSum * 100) : "0",
                    string.Format("{0:f0} {1}", TotalSum, GetUnit(Carrier))
                };
                Report.NieuweTabelRij(newRowSummary, 0);
                // All nine cells of the summary row are made bold one by one, after the row has
                // been added.
                Report.MaakCelBold(0);
                Report.MaakCelBold(1);
                Report.MaakCelBold(2);
                Report.MaakCelBold(3);
                Report.MaakCelBold(4);
                Report.MaakCelBold(5);
                Report.MaakCelBold(6);
                Report.MaakCelBold(7);
                Report.MaakCelBold(8);
                Report.LegeTabelRij();

                // Each carrier's table is closed inside the loop, so the next carrier starts a new
                // table.
                Report.SluitTabel();
            }

        }

        /// <summary>
        /// Writes one "Verbruik" table listing yearly electricity, gas and water for every eBuddy
        /// input item. Blank rows split it into groups: devices, lights, catch-all entries,
        /// cleaning and washing, showers and baths, and person-based water. Shares are taken
        /// against the yearly eBuddy totals rather than against the sum of the rows shown. Every
        /// yearly figure is a daily value times 365.
        /// </summary>
        private void GenerateTableDevices(RegelgevingRapport Report, EBuddyData EBuddyInput, CYMELIA.RegelgevingDienst.IEBuddyResults EBuddyTotals)
        {

            // There are eight titles, while rows pass seven values with the arguments 0, 1 and
            // false. The two leading empty titles and the row layout must be kept in step when
            // columns change.
            var titles = new List<string> { "", "", "Gebruik\naantal", "Gebruik\nfrequentie", "Vermogen of\nverbruik", "Elektriciteit\n[kWh/j]", "Aardgas\n[m³/j]", "Water\n[m³/j]" };
            var sizes = new List<int> { 0, 1, 1, 1, 1, 1, 1, 1 };

            Report.NieuweTabel("Verbruik", titles, sizes);
            Report.LegeTabelRij();

            // Lighting is part of the electricity total, so the device and lamp percentages
            // together cover all electricity. Gas and water totals come from the devices and the
            // overall water figure only.
            double totalElectricity = EBuddyTotals.ElectricityDevices.Sum() + EBuddyTotals.ElectricityLighting.Sum();
            double totalGas = EBuddyTotals.GasDevices.Sum();
            double totalWater = EBuddyTotals.WaterTotal.Sum();

            // Every device in the list gets a row, even when all three yearly figures are zero. In
            // that case only the description, use and frequency cells are filled.
            foreach (EBuddyDevice device in EBuddyInput.Devices)
            {
                // The daily values are turned into a year by multiplying by a fixed 365 days. For
                // example, 0.5 kWh/d gives 182.5 kWh/j.
                double yearlyElectricity = device.DailyUseElectricity * 365;
                double yearlyGas = device.DailyUseGas * 365;
                // Cold water is multiplied by 365 and divided by 1000, which assumes litres per
                // day. For example, 40 l/d gives 14.60 m³/j.
                double yearlWater = device.DailyUseColdWater * 365 / 1000;

                string UseNumberType = string.Empty;
                if (device.Use > 0)
                {
                    // The use type is appended only for non-daily frequencies, because for daily
                    // use the frequency column already says it. A device with Use 0 gets an empty
                    // cell.
                    UseNumberType = device.Use.ToString(2) + " " + (device.UseFrequency != DeviceUseFrequencyEnum.Daily ? device.UseType.ToStringNL() : "");
                }
                // An energy value, if present, wins over power. A reduction factor strictly
                // between 0 and 1 is shown as a percentage, so a factor of 1 or 0 adds nothing.
                string PowerEnergy = device.Energy > 0 ? device.Energy.ToString(2) + " kWh" : device.Power.ToString(0) + " W";
                // The power or energy text is built once and printed only when the device uses
                // electricity. For example, a reduction factor of 0.8 appends " x " and 80
                // followed by a percent sign.
                PowerEnergy += device.ReductionFactor > 0 && device.ReductionFactor < 1 ? " x " + (device.ReductionFactor * 100).ToString(0) + "%" : "";

                // Cells stay empty for a zero yearly figure. Each share checks that its total is
                // above zero, so a zero total gives a 0 share instead of the infinity or NaN that
                // a double division would produce.
                var rowSpecificContentSmall = new List<string>
                {
                    device.Description,
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    yearlyElectricity > 0 ? PowerEnergy : "",
                    yearlyElectricity > 0 ? string.Format("{0:f1} ({1:f0}%)", yearlyElectricity, (totalElectricity > 0 ? yearlyElectricity / totalElectricity * 100 : 0)) : "",
                    yearlyGas > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlyGas, totalGas > 0 ? yearlyGas / totalGas * 100 : 0) : "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            Report.LegeTabelRij();

            // Lights have no Use check here, so the use count is always printed. Their share is
            // shown with one decimal, where devices show whole percentages. The gas and water
            // cells hold a single space.
            foreach (EBuddyDevice light in EBuddyInput.Lights)
            {
                double yearlyElectricity = light.DailyUseElectricity * 365;
                // Unlike the device rows, UseNumberType is never left empty, because the count is
                // printed even when Use is zero.
                string UseNumberType = light.Use.ToString(2);
                UseNumberType += " " + (light.UseFrequency != DeviceUseFrequencyEnum.Daily ? light.UseType.ToStringNL() : "");
                var rowSpecificContentSmall = new List<string>
                {
                    light.Description,
                    UseNumberType,
                    light.UseFrequency.ToStringNL(),
                    light.Power.ToString(0) + " W",
                    string.Format("{0:f1} ({1:f1}%)", yearlyElectricity, (totalElectricity > 0 ? yearlyElectricity / totalElectricity * 100 : 0)),
                    " ",
                    " ",
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            Report.LegeTabelRij();

            // These two catch-all entries are single objects, not lists. They only get a row when
            // an energy value was entered.
            foreach (EBuddyDevice device in new List<EBuddyDevice>() { EBuddyInput.OtherKitchenDevices, EBuddyInput.OtherDevices })
            {
                if (device.Energy > 0)
                {
                    // The yearly figure comes from DailyUseElectricity, while the power cell shows
                    // the entered Energy value in kWh.
                    double yearlyElectricity = device.DailyUseElectricity * 365;
                    var rowSpecificContentSmall = new List<string>
                    {
                        device.Description,
                        "",
                        device.UseFrequency.ToStringNL(),
                        device.Energy.ToString(0) + " kWh",
                        string.Format("{0:f1} ({1:f1}%)", yearlyElectricity, (totalElectricity > 0 ? yearlyElectricity / totalElectricity * 100 : 0)),
                        " ",
                        " ",
                    };
                    Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
                }
            }
            Report.LegeTabelRij();

            // The washing and cleaning entries are optional: a row appears only when Use is
            // positive.
            if (EBuddyInput.WetCleaning.Use > 0)
            {
                // The cell shows the litres per use from Water, while the yearly m³ comes from
                // DailyUseColdWater. The use type is always appended here, whatever the frequency.
                double yearlWater = EBuddyInput.WetCleaning.DailyUseColdWater * 365 / 1000;
                string UseNumberType = EBuddyInput.WetCleaning.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.WetCleaning.UseType.ToStringNL();
                var rowSpecificContentSmall = new List<string>
                {
                    EBuddyInput.WetCleaning.Description,
                    UseNumberType,
                    EBuddyInput.WetCleaning.UseFrequency.ToStringNL(),
                    EBuddyInput.WetCleaning.Water.ToString(1) + " l",
                    "",
                    "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            // Hand dishwashing follows the same row layout and yearly water calculation as wet
            // cleaning above.
            if (EBuddyInput.HandWashDishes.Use > 0)
            {
                double yearlWater = EBuddyInput.HandWashDishes.DailyUseColdWater * 365 / 1000;
                string UseNumberType = EBuddyInput.HandWashDishes.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.HandWashDishes.UseType.ToStringNL();
                var rowSpecificContentSmall = new List<string>
                {
                    EBuddyInput.HandWashDishes.Description,
                    UseNumberType,
                    EBuddyInput.HandWashDishes.UseFrequency.ToStringNL(),
                    EBuddyInput.HandWashDishes.Water.ToString(1) + " l",
                    "",
                    "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            // Hand washing also follows that layout, and its row is skipped when Use is zero or
            // less.
            if (EBuddyInput.HandWashing.Use > 0)
            {
                double yearlWater = EBuddyInput.HandWashing.DailyUseColdWater * 365 / 1000;
                string UseNumberType = EBuddyInput.HandWashing.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.HandWashing.UseType.ToStringNL();
                var rowSpecificContentSmall = new List<string>
                {
                    EBuddyInput.HandWashing.Description,
                    UseNumberType,
                    EBuddyInput.HandWashing.UseFrequency.ToStringNL(),
                    EBuddyInput.HandWashing.Water.ToString(1) + " l",
                    "",
                    "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            Report.LegeTabelRij();

            // For showers the count is blank when Use is zero, but the use type is still appended
            // after a space. The water cell is a flow rate in litres per minute, unlike the litres
            // per use shown for baths.
            foreach (EBuddyDevice device in EBuddyInput.Showers)
            {
                double yearlWater = device.DailyUseColdWater * 365 / 1000;
                string UseNumberType = device.Use > 0 ? device.Use.ToString(2) : "";
                UseNumberType += " " + device.UseType.ToStringNL();
                var rowSpecificContentSmall = new List<string>
                {
                    device.Description,
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    device.Water.ToString(0) + " l/min",
                    "",
                    "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            // Baths show their water as litres per use, with no decimals.
            foreach (EBuddyDevice device in EBuddyInput.Baths)
            {
                double yearlWater = device.DailyUseColdWater * 365 / 1000;
                string UseNumberType = device.Use > 0 ? device.Use.ToString(2) : "";
                UseNumberType += " " + device.UseType.ToStringNL();
                var rowSpecificContentSmall = new List<string>
                {
                    device.Description,
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    device.Water.ToString(0) + " l",
                    "",
                    "",
                    yearlWater > 0 ? string.Format("{0:f2} ({1:f0}%)", yearlWater, totalWater > 0 ? yearlWater / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }

            // The water for toilets, drinking, cooking and miscellaneous use is listed only when
            // at least one person group exists. Toilets come from the input, while the other three
            // use fixed litres per person per day.
            if (EBuddyInput.People.Count > 0)
            {
                // NrPeople adds NumberOfPeople over all person groups, so it can be fractional. It
                // drives the three fixed per-person rows below.
                double NrPeople = EBuddyInput.People.Sum(p => p.NumberOfPeople);
                // Toilet water is a daily litre total for the whole household. For example, 20 l/d
                // gives 20 × 365 / 1000 = 7.30 m³/j.
                double toiletsYearly = EBuddyInput.ToiletsDailyUseColdWater * 365 / 1000;
                // The figure is people times litres per day times 365, divided by 1000. For
                // example, 2.5 people at 1.8 l/p gives 2.5 × 1.8 × 365 / 1000 = 1.64 m³/j.
                double drinkAloneYearly = NrPeople * 1.8 * 365 / 1000;
                // For example, 2 people at 1.4 l/p give 2 × 1.4 × 365 / 1000 = 1.02 m³/j.
                double cookingAloneYearly = NrPeople * 1.4 * 365 / 1000;
                // For example, 2 people at 5 l/p give 2 × 5 × 365 / 1000 = 3.65 m³/j.
                double personalCareAloneYearly = NrPeople * 5 * 365 / 1000;

                var rowSpecificContentSmall = new List<string>
                {
                    "toilet",
                    "",
                    DeviceUseFrequencyEnum.Daily.ToStringNL(),
                    EBuddyInput.ToiletsDailyUseColdWater.ToString(1) + " l",
                    "",
                    "",
                    toiletsYearly > 0 ? string.Format("{0:f2} ({1:f0}%)", toiletsYearly, totalWater > 0 ? toiletsYearly / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);

                Report.LegeTabelRij();

                // The same people label fills the count cell of all three per-person rows.
                string people = NrPeople.ToString(2) + " personen";
                rowSpecificContentSmall = new List<string>
                {
                    "drinken",
                    people,
                    DeviceUseFrequencyEnum.Daily.ToStringNL(),
                    (1.8).ToString(1) + " l/p",
                    "",
                    "",
                    drinkAloneYearly > 0 ? string.Format("{0:f2} ({1:f0}%)", drinkAloneYearly, totalWater > 0 ? drinkAloneYearly / totalWater * 100 : 0) : ""
                };
                // The litre figures printed in these rows are the same literals used in the yearly
                // calculations above. Changing one without the other makes the row disagree with
                // its own total.
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
                rowSpecificContentSmall = new List<string>
                {
                    "voedselbereiding",
                    people,
                    DeviceUseFrequencyEnum.Daily.ToStringNL(),
                    (1.4).ToString(1) + " l/p",
                    "",
                    "",
                    cookingAloneYearly > 0 ? string.Format("{0:f2} ({1:f0}%)", cookingAloneYearly, totalWater > 0 ? cookingAloneYearly / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
                rowSpecificContentSmall = new List<string>
                {
                    "diversen",
                    people,
                    DeviceUseFrequencyEnum.Daily.ToStringNL(),
                    (5d).ToString(1) + " l/p",
                    "",
                    "",
                    personalCareAloneYearly > 0 ? string.Format("{0:f2} ({1:f0}%)", personalCareAloneYearly, totalWater > 0 ? personalCareAloneYearly / totalWater * 100 : 0) : ""
                };
                Report.NieuweTabelRij(rowSpecificContentSmall, 0, 1, false);
            }
            Report.LegeTabelRij();

            // The table is closed only after the last group, so all groups share one table and one
            // header.
            Report.SluitTabel();
        }

        /// <summary>
        /// Writes one "Interne warmte" table for the same input items as the consumption table,
        /// grouped in a similar way and ending with one row per person group. Each row shows daily
        /// energy, the share turned into internal heat, and the heat production. This method only
        /// formats DailyEnergy, FactorInternalHeat and InternalHeat as it finds them on each object
        /// and computes none of them.
        /// </summary>
        private void GenerateTableInternalHeat(RegelgevingRapport Report, EBuddyData EBuddyInput, CYMELIA.RegelgevingDienst.IEBuddyResults EBuddyTotals)
        {
            var titles = new List<string> { "", "", "Gebruik\naantal", "Gebruik\nfrequentie", "Vermogen of\nverbruik", "Energie\n[Wh/d]", "Percentage\n[%]", "Warmte-\nproductie\n[W]" };
            var sizes = new List<int> { 0, 1, 1, 1, 1, 1, 1, 1 };

            Report.NieuweTabel("Interne warmte", titles, sizes);
            Report.LegeTabelRij();

            // The use and power text is built in the same way as in the consumption table, but
            // here it is printed for every device, not only for those that use electricity.
            foreach (EBuddyDevice device in EBuddyInput.Devices)
            {
                string UseNumberType = string.Empty;
                if (device.Use > 0)
                {
                    UseNumberType = device.Use.ToString(2) + " " + (device.UseFrequency != DeviceUseFrequencyEnum.Daily ? device.UseType.ToStringNL() : "");
                }
                string PowerEnergy = device.Energy > 0 ? device.Energy.ToString(2) + " kWh" : device.Power.ToString(0) + " W";
                PowerEnergy += device.ReductionFactor > 0 && device.ReductionFactor < 1 ? " x " + (device.ReductionFactor * 100).ToString(0) + "%" : "";

                var rowSpecificContent = new List<string>
                {
                    device.Description,
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    PowerEnergy,
                    device.DailyEnergy.ToString(1),
                    (device.FactorInternalHeat * 100).ToString(0),
                    device.InternalHeat.ToString(1)
                };

                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            Report.LegeTabelRij();

            foreach (EBuddyDevice light in EBuddyInput.Lights)
            {
                // Here a light with Use 0 gets a blank count, unlike the consumption table, which
                // always prints it.
                string UseNumberType = light.Use > 0 ? light.Use.ToString(2) : "";
                UseNumberType += " " + (light.UseFrequency != DeviceUseFrequencyEnum.Daily ? light.UseType.ToStringNL() : "");
                // Light power is printed with one decimal here and with none in the consumption
                // table.
                var rowSpecificContent = new List<string>
                {
                    light.Description,
                    UseNumberType,
                    light.UseFrequency.ToStringNL(),
                    light.Power.ToString(1) + " W",
                    light.DailyEnergy.ToString(1),
                    (light.FactorInternalHeat * 100).ToString(0),
                    light.InternalHeat.ToString(1)
                };

                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            Report.LegeTabelRij();

            // As in the consumption table, the two catch-all entries get a row only when their
            // Energy is above zero.
            foreach (EBuddyDevice device in new List<EBuddyDevice>() { EBuddyInput.OtherKitchenDevices, EBuddyInput.OtherDevices })
            {
                if (device.Energy > 0)
                {
                    var rowSpecificContent = new List<string>
                    {
                        device.Description,
                        "",
                        device.UseFrequency.ToStringNL(),
                        device.Energy.ToString(0) + " kWh",
                        device.DailyEnergy.ToString(1),
                        (device.FactorInternalHeat * 100).ToString(0),
                        device.InternalHeat.ToString(1)
                    };
                    Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
                }
            }

            Report.LegeTabelRij();

            foreach (EBuddyDevice device in EBuddyInput.Showers)
            {
                // Showers, baths and hand dishwashing take two rows. The first row carries the
                // description and water amount, spread by extra cells 3, and the second row
                // carries the energy figures.
                var rowSpecificContent = new List<string>
                {
                    device.Description,
                    device.Water.ToString("f1") + " " + cUnit_waterflow,
                    "",
                    "",
                    ""
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 3, false);

                // The shower count uses one decimal, where baths and the other water uses use two.
                string UseNumberType = device.Use > 0 ? device.Use.ToString(1) : "";
                UseNumberType += " " + device.UseType.ToStringNL();
                // The Wh per litre cell is a fixed literal formatted with two decimals and is not
                // read from the device. DailyEnergy and InternalHeat still come from the device
                // itself.
                rowSpecificContent = new List<string>
                {
                    "",
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    (17.499999999999996).ToString("f2") + " " + cUnit_Wh_l,
                    device.DailyEnergy.ToString(1),
                    (device.FactorInternalHeat * 100).ToString(0),
                    device.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            // Baths use the same two-row layout as showers, but print the water in whole litres
            // instead of a flow rate.
            foreach (EBuddyDevice device in EBuddyInput.Baths)
            {
                var rowSpecificContent = new List<string>
                {
                    device.Description,
                    device.Water.ToString("f0") + " " + "l",
                    "",
                    "",
                    ""
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 3, false);

                string UseNumberType = device.Use > 0 ? device.Use.ToString(2) : "";
                UseNumberType += " " + device.UseType.ToStringNL();
                rowSpecificContent = new List<string>
                {
                    "",
                    UseNumberType,
                    device.UseFrequency.ToStringNL(),
                    (17.499999999999996).ToString("f2") + " " + cUnit_Wh_l,
                    device.DailyEnergy.ToString(1),
                    (device.FactorInternalHeat * 100).ToString(0),
                    device.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            Report.LegeTabelRij();

            // Wet cleaning uses the two-row layout with the same fixed Wh per litre literal as
            // showers and baths.
            if (EBuddyInput.WetCleaning.Use > 0)
            {
                var rowSpecificContent = new List<string>
                {
                    EBuddyInput.WetCleaning.Description,
                    EBuddyInput.WetCleaning.Water.ToString("f1") + " " + "l",
                    "",
                    "",
                    ""
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 3, false);

                string UseNumberType = EBuddyInput.WetCleaning.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.WetCleaning.UseType.ToStringNL();
                rowSpecificContent = new List<string>
                {
                    "",
                    UseNumberType,
                    EBuddyInput.WetCleaning.UseFrequency.ToStringNL(),
                    (17.499999999999996).ToString("f2") + " " + cUnit_Wh_l,
                    EBuddyInput.WetCleaning.DailyEnergy.ToString(1),
                    (EBuddyInput.WetCleaning.FactorInternalHeat * 100).ToString(0),
                    EBuddyInput.WetCleaning.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            // Hand dishwashing prints a different fixed Wh per litre literal from showers, baths
            // and wet cleaning.
            if (EBuddyInput.HandWashDishes.Use > 0)
            {
                var rowSpecificContent = new List<string>
                {
                    EBuddyInput.HandWashDishes.Description,
                    EBuddyInput.HandWashDishes.Water.ToString("f1") + " " + "l",
                    "",
                    "",
                    ""
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 3, false);

                string UseNumberType = EBuddyInput.HandWashDishes.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.HandWashDishes.UseType.ToStringNL();
                rowSpecificContent = new List<string>
                {
                    "",
                    UseNumberType,
                    EBuddyInput.HandWashDishes.UseFrequency.ToStringNL(),
                    (23.333333333333336).ToString("f2") + " " + cUnit_Wh_l,
                    EBuddyInput.HandWashDishes.DailyEnergy.ToString(1),
                    (EBuddyInput.HandWashDishes.FactorInternalHeat * 100).ToString(0),
                    EBuddyInput.HandWashDishes.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            // Hand washing uses a single row, unlike the other water uses, and prints its water
            // amount in the column where the others print the Wh per litre figure.
            if (EBuddyInput.HandWashing.Use > 0)
            {
                string UseNumberType = EBuddyInput.HandWashing.Use.ToString(2);
                UseNumberType += " " + EBuddyInput.HandWashing.UseType.ToStringNL();
                var rowSpecificContent = new List<string>
                {
                    EBuddyInput.HandWashing.Description,
                    UseNumberType,
                    EBuddyInput.HandWashing.UseFrequency.ToStringNL(),
                    EBuddyInput.HandWashing.Water.ToString(1) + " l",
                    EBuddyInput.HandWashing.DailyEnergy.ToString(1),
                    (EBuddyInput.HandWashing.FactorInternalHeat * 100).ToString(0),
                    EBuddyInput.HandWashing.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            Report.LegeTabelRij();

            // Each person group gets one row. The count with one decimal comes before the group
            // name, presence is always shown as daily hours, and the heat share is a fixed "100".
            foreach (EBuddyPerson person in EBuddyInput.People)
            {
                string UseNumberType = person.HoursPresent.ToString(1);
                UseNumberType += " " + DeviceUseTypeEnum.Hours.ToStringNL();
                var rowSpecificContent = new List<string>
                {
                    person.NumberOfPeople.ToString("f1") + " " + person.Name,
                    UseNumberType,
                    DeviceUseFrequencyEnum.Daily.ToStringNL(),
                    person.HeatProduction.ToString("f0") + " " + "W",
                    person.DailyEnergy.ToString(1),
                    "100",
                    person.InternalHeat.ToString(1)
                };
                Report.NieuweTabelRij(rowSpecificContent, 0, 1, false);
            }
            Report.LegeTabelRij();

            Report.SluitTabel();
        }

        /// <summary>
        /// Writes one small table per calculation zone in every climate zone. Zone fields such as
        /// area, floors, conduits, mass, air permeability, transmission and usage functions vary
        /// per table. The thermostat and reduction settings come from the building-wide eBuddy
        /// input, so every zone table repeats the same values. All rows are added through
        /// AddTableRow with two extra cells.
        /// </summary>
        private void GenerateTableZones(RegelgevingRapport Report, NTA8800Building Building, EBuddyData EBuddyInput)
        {

            foreach (ClimateZone Zone in Building.ClimateZones)
            {
                foreach (CalculationZone Zonedefinition in Zone.CalculationZones)
                {
                    // The eight titles go with the sizes below, where the symbol column gets a
                    // size of 2 and the rest 0.
                    var TitlesSmall = new List<string> { "omschrijving", " ", " ", "symbool", "waarde", " ", " ", " " };
                    var SizesSmall = new List<int> { 0, 0, 0, 2, 0, 0, 0, 0 };
                    Report.NieuweTabel("Rekenzone " + Zonedefinition.Description, TitlesSmall, SizesSmall);

                    // Units are appended directly after the formatted value with no space added
                    // here, so any spacing has to come from the formatting helpers.
                    AddTableRow(Report, "Gebruiksoppervlakte", "A;g", Zonedefinition.A_g.ToStringOpp() + cUnit_area, 0, 2);
                    // With the ISSO51 room calculation these two settings are not shown here. The
                    // room heat loss tables are printed further on instead.
                    if (!EBuddyInput.CalculationUsingISSO51)
                    {
                        AddTableRow(Report, "Percentage onverwarmd", "f;mod;sp", (EBuddyInput.FractionPartUnheated * 100).ToString(0) + cUnit_perc, 0, 2);
                        AddTableRow(Report, "Thermostaatinstelling", "θ;int;set;H;stc", EBuddyInput.TemperatureHeatingHigh.ToString(1) + cUnit_temperature, 0, 2);
                    }
                    AddTableRow(Report, "Thermostaatverlaging per dag", "t;H;red;day", EBuddyInput.HeatingReductionHours.ToString(1) + cUnit_hours, 0, 2);
                    // The reduction hours row is always printed, but the days row only when days
                    // are above zero.
                    if (EBuddyInput.HeatingReductionDays > 0)
                    {
                        AddTableRow(Report, "Dagen onverwarmd", "t;H;red;wknd", EBuddyInput.HeatingReductionDays.ToString(1) + cUnit_days, 0, 2);
                    }
                    // The dwelling count is shown only for zones with a positive N_woon_zi.
                    if (Zonedefinition.N_woon_zi > 0)
                    {
                        AddTableRow(Report, "Aantal wooneenheden", "N;woon", Zonedefinition.N_woon_zi.ToString(1), 0, 2);
                    }
                    AddTableRow(Report, "Aantal verdiepingen", "", Zonedefinition.NumberOfFloors.ToString(), 0, 2);
                    // The count row is always printed, and the type row below only when the count
                    // is above zero, so indexing the first conduit cannot fail on an empty list.
                    AddTableRow(Report, "Aantal verticale leidingen", "", Zonedefinition.VerticalConduits.Count.ToString(), 0, 2);
                    if (Zonedefinition.VerticalConduits.Count > 0)
                    {
                        // Only the first conduit decides the insulated label, so a mix of
                        // insulated and uninsulated conduits is shown as the first one.
                        AddTableRow(Report, "Type verticale leidingen", "", (Zonedefinition.VerticalConduits[0].Insulated ? "" : "on") + "geïsoleerd", 0, 2);
                    }
                    
                    AddTableRow(Report, "Bouwtype", "", Zonedefinition.ConstructionMass.ToStringNL(), 0, 2);
                    // Air permeability is printed with three decimals, followed by the
                    // infiltration unit.
                    AddTableRow(Report, "Specifieke luchtdoorlatendheid", "q;v10", Zonedefinition.q_v10.ToString(3) + cUnit_infiltration, 0, 2);
                    // Only the January transmission value, index 0, is reported.
                    AddTableRow(Report, "Totale warmteoverdracht door transmissie", "Q;H;ht;jan", Zonedefinition.Heating.Q_ht[0].ToString(4) + cUnit_kWh, 0, 2);

                    // This finds the orientation with the highest July exceedance. If no value is
                    // above 0 the orientation stays the placeholder, which prints an empty label
                    // followed by ": 0".
                    double mostCritical = 0;
                    // The placeholder orientation marks that no July value above zero was found,
                    // and the output line tests for it.
                    OrientatieEnum tempOri = OrientatieEnum.Overig_Specificeren_in_Berekening;
                    foreach (KeyValuePair<OrientatieEnum, double> item in Zonedefinition.TO_jul)
                    {
                        // The comparison is strict, so on equal values the first orientation met
                        // is kept.
                        if (item.Value > mostCritical)
                        {
                            mostCritical = item.Value;
                            tempOri = item.Key;
                        }
                    }
                    // For example, TO_jul values of north 0.5 and south 1.2 give the south short
                    // label, a colon, and 1.2 formatted with two decimals.
                    string to_jul = $"{(tempOri != OrientatieEnum.Overig_Specificeren_in_Berekening ? tempOri.ToShortString() : "")}: {mostCritical.ToString(2)}";
                    AddTableRow(Report, "Temperatuuroverschrijding", "TO;juli", to_jul, 0, 2);

                    // This header row passes NrBold 1, so only its description is bold, and its
                    // symbol and value are empty.
                    AddTableRow(Report, "Gebruiksfuncties:", "", "", 1, 2);
                    foreach (UsageFunction UseFunction in Zonedefinition.UsageFunctions)
                    {
                        // The two leading spaces indent each usage function under the header row.
                        AddTableRow(Report, "  " + UseFunction.Function.ToStringNL(), "A;g", UseFunction.Area.ToStringOpp() + cUnit_area, 0, 2);
                    }

                    Report.LegeTabelRij();
                    Report.SluitTabel();
                }
            }
        }

        /// <summary>
        /// Writes one table per calculation zone that has unheated adjacent rooms or
        /// conservatories. Each room or conservatory becomes a bold description row followed by one
        /// row per envelope part. Rooms come before conservatories in the same table.
        /// </summary>
        private void GenerateTableUnheatedAdjacentRooms(RegelgevingRapport Report, NTA8800Building Building)
        {
            foreach (ClimateZone Zone in Building.ClimateZones)
            {
                foreach (CalculationZone Zonedefinition in Zone.CalculationZones)
                {
                    // The table is created per calculation zone and only when it has unheated
                    // rooms or conservatories, so zones without them add no blank line.
                    if (Zonedefinition.UnheatedAdjacentRooms.Count > 0 || Zonedefinition.UnheatedAdjacentConservatories.Count > 0)
                    {
                        Report.LegeRegel();
                        // The eight titles include line breaks so each header takes two lines. The
                        // row builder passes seven values with the arguments 0, 1 and false.
                        var titles = new List<string> { "naam\n ", "\n ", "begrenzing\noriëntatie", "helling\n[°]", "A\n[m²]", "U\n[W/m²·K]", "Rc\n[m²·K/W]", "g;gl\n " };
                        var sizes = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };
                            Report.NieuweTabel("Aangrenzend onverwarmde ruimtes / serres", titles, sizes);

                            foreach (UnheatedAdjacentRoom UAR in Zonedefinition.UnheatedAdjacentRooms)
                            {
                                FillTableUnheatedAdjacentRoom(Report, UAR);
                            }
                            foreach (UnheatedAdjacentRoom UAR in Zonedefinition.UnheatedAdjacentConservatories)
                            {
                                FillTableUnheatedAdjacentRoom(Report, UAR);
                            }
                        
                        Report.SluitTabel();
                    }
                }
            }
        }
        /// <summary>
        /// Writes the room's description as a single bold cell, then its parts grouped by kind in a
        /// fixed order: roofs, facades, doors, panels, floors, windows. A blank row follows each
        /// room.
        /// </summary>
        private void FillTableUnheatedAdjacentRoom(RegelgevingRapport Report, UnheatedAdjacentRoom UAR)
        {
            Report.NieuweTabelRij(UAR.Description);
            Report.MaakCelBold(0);
            AddUARPartsToTable(Report, UAR.Roofs);
            AddUARPartsToTable(Report, UAR.Facades);
            AddUARPartsToTable(Report, UAR.Doors);
            AddUARPartsToTable(Report, UAR.Panels);
            AddUARPartsToTable(Report, UAR.Floors);
            AddUARPartsToTable(Report, UAR.Windows);

            Report.LegeTabelRij();
        }
        /// <summary>
        /// List&lt;T&gt; is invariant in C#, so a List&lt;NTA8800Floor&gt; or
        /// List&lt;NTA8800Window&gt; can't be passed where a List&lt;EnvelopePart&gt; is expected.
        /// These overloads accept each list type and send every element to the shared row builder.
        /// </summary>
        private void AddUARPartsToTable(RegelgevingRapport Report, List<EnvelopePart> Parts)
        {
            foreach (EnvelopePart EP in Parts)
            {
                AddUARPartToTable(Report, EP);
            }
        }
        private void AddUARPartsToTable(RegelgevingRapport Report, List<NTA8800Floor> Parts)
        {
            // Floors and windows are walked as EnvelopePart so that one row builder serves all
            // part kinds.
            foreach (EnvelopePart EP in Parts)
            {
                AddUARPartToTable(Report, EP);
            }
        }
        private void AddUARPartsToTable(RegelgevingRapport Report, List<NTA8800Window> Parts)
        {
            foreach (EnvelopePart EP in Parts)
            {
                AddUARPartToTable(Report, EP);
            }
        }
        /// <summary>
        /// Builds one seven-cell row per envelope part. The boundary cell joins the boundary type
        /// and the orientation with " - " when an orientation applies.
        /// </summary>
        private static void AddUARPartToTable(RegelgevingRapport Report, EnvelopePart Part)
        {
            // Orientation is shown only for parts bordering outside air with a specified
            // orientation. Other boundaries show just the boundary type.
            string OrientationString = Part.AdjacentTo == BegrenzingTypeEnum.Buitenlucht && Part.Orientation != OrientatieEnum.Overig_Specificeren_in_Berekening ? Part.Orientation.ToShortString() : string.Empty;
            double g_gl = 0;
            // Only windows carry g_gl. Other parts, or windows with g_gl 0, leave that cell empty.
            if (Part is NTA8800Window)
            {
                // The cast is guarded by the type test above, so it cannot throw for parts of
                // other kinds.
                g_gl = ((NTA8800Window)Part).g_gl;
            }
            // Rc is left empty when zero or less. Inclination uses the plain ToString, unlike the
            // two-decimal area and U values.
            var newRowSmall = new List<string>
            {
                Part.Name,
                Part.AdjacentTo.ToShortStringNL() + (OrientationString != string.Empty ? " - " + OrientationString : ""),
                Part.Inclination.ToString(),
                Part.A.ToString(2),
                Part.U.ToString(2),
                Part.Rc > 0 ? Part.Rc.ToString(2) : "",
                g_gl > 0 ? g_gl.ToString(2) : ""
            };
            Report.NieuweTabelRij(newRowSmall, 0, 1, false);
        }
        /// <summary>
        /// Opens an eight-column table with the given title, where the symbol column gets a size of
        /// 2.
        /// </summary>
        private static void GenerateTableHeadersInstallation(RegelgevingRapport Report, string Title)
        {
            var TitlesSmallSide = new List<string> { "omschrijving", " ", "symbool", "waarde", " ", " ", " ", " " };
            var SizesSmallSide = new List<int> { 0, 0, 2, 0, 0, 0, 0, 0 };
            Report.NieuweTabel(Title, TitlesSmallSide, SizesSmallSide);
        }
        /// <summary>
        /// Adds a row with only description, symbol and value, and passes ExtraCells on to
        /// NieuweTabelRij. The default is 1, while the zone tables pass 2.
        /// </summary>
        private void AddTableRow(RegelgevingRapport Report, string Description, string Symbol, string Value, int NrBold = 0, int ExtraCells = 1)
        {
            var newRowSmallSide = new List<string> { Description, Symbol, Value };
            Report.NieuweTabelRij(newRowSmallSide, 0, ExtraCells, false);
            // The first NrBold cells of the row are made bold, so 1 makes the description bold and
            // 0 leaves the row plain.
            for (int i = 0; i < NrBold; i++)
            {
                Report.MaakCelBold(i);
            }
        }
        /// <summary>
        /// The value is formatted with Decimals and followed by Unit, then written through
        /// AddTableRow with the default of one extra cell.
        /// </summary>
        private void AddTableRowIfRelevant(RegelgevingRapport Report, string Description, string Symbol, double Value, int Decimals = 2, string Unit = "", int NrBold = 0)
        {
            // Zero or negative values are skipped entirely, so no row appears for them.
            if (Value > 0)
            {
                AddTableRow(Report, Description, Symbol, Value.ToString(Decimals) + Unit, NrBold);
            }
        }
        /// <summary>
        /// Supplies the unit text printed after each carrier total: kWh for electricity, m³ for
        /// gas, and GJ for bio methanol, waste, LPG and district heating.
        /// </summary>
        private string GetUnit(EnergyCarrierEnum Carrier)
        {
            // Carriers not listed here, such as wood, pellets and bio fuels, print their totals
            // without a unit.
            switch (Carrier)
            {
                case EnergyCarrierEnum.Elektriciteit:
                    return cUnit_kWh;
                case EnergyCarrierEnum.Gas:
                    return cUnit_volume;
                case EnergyCarrierEnum.Biomassa_bio_methanol:
                case EnergyCarrierEnum.Biomassa_Waste:
                case EnergyCarrierEnum.LPG:
                case EnergyCarrierEnum.Stadsverwarming:
                    return cUnit_GJ;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The twelve Dutch month abbreviations are indexed 0 to 11, matching the month loop and
        /// the monthly arrays in the energy tables.
        /// </summary>
        private readonly string[] cMonths = new string[] { "jan", "feb", "maa", "apr", "mei", "jun", "jul", "aug", "sep", "okt", "nov", "dec" };

        /// <summary>
        /// These unit strings are appended straight after formatted values. The zone rows add no
        /// separator before them, while the energy tables put the GetUnit result after a space in
        /// the format string.
        /// </summary>
        private const string cUnit_power_per_flow = "W/(dm³/s)";
        private const string cUnit_W = "W";
        private const string cUnit_Wh_day = "Wh/d";
        private const string cUnit_Wh_l = "Wh/l";
        private const string cUnit_power = "kW";
        private const string cUnit_kWh = "kWh";
        private const string cUnit_kWh_day = "kWh/d";
        private const string cUnit_kWh_year = "kWh/j";
        private const string cUnit_kWh_m2 = "kWh/m²";
        private const string cUnit_W_m2 = "W/m²";
        private const string cUnit_Wp = "Wp";
        private const string cUnit_volume = "m³";
        private const string cUnit_volume_year = "m³/j";
        private const string cUnit_holding_capacity = "l";
        private const string cUnit_l_p = "l/p";
        private const string cUnit_diameter = "mm";
        private const string cUnit_length = "m";
        private const string cUnit_area = "m²";
        private const string cUnit_perc = "%";
        private const string cUnit_temperature_delta = "K";
        private const string cUnit_temperature = "°C";
        private const string cUnit_inclination = "°";
        private const string cUnit_waterflow = "l/min";
        private const string cUnit_airflow = "dm³/s";
        private const string cUnit_infiltration = "dm³/(s·m²)";
        private const string cUnit_thermal_conductivity = "W/(m∙K)";
        private const string cUnit_GJ = "GJ";
        private const string cUnit_hours = "u";
        private const string cUnit_days = "d";
        #endregion
    }
}
