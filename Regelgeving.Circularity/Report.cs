/*
 * Turns a finished circularity Results object into two outputs: a RegelgevingValidatie summary of
 * informational items, and a PDF chapter written through a RegelgevingRapport. GeneratePdfReport
 * opens the chapter and then calls the table builders in a fixed order. Each builder follows the
 * same sequence: NieuweTabel with parallel header and width lists, an empty row, the data rows,
 * another empty row, then SluitTabel. Numbers are turned into text with ToString or string.Format,
 * so decimal and group separators follow the current culture.
 */
using System.Collections.Generic;
using Regelgeving.Rapportage;

namespace Regelgeving.Circularity
{
    /// <summary>
    /// Adds the main results with the highest scoring objects introduced in version 1.0 of the circularity calculation
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Generates standardized data
        /// </summary>
        /// <param name="circularityResults"></param>
        /// <returns>RegelgevingValidatie</returns>
        public static RegelgevingValidatie GenerateResultsSummary(Results circularityResults)
        {
            // Builds eight items in a fixed order: the overall MCI first, then one per brand
            // layer, with the Other group reported as Not Defined. The "%" goes in the symbol
            // argument, so each value string holds only the number.
            RegelgevingValidatie regelgevingValidatie = new RegelgevingValidatie
            {
                Items =
                {
                    GenerateInfoItem("WoonCirculariteit", "%", circularityResults.OverallMCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Site", "%", circularityResults.Site.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Structure", "%", circularityResults.Structure.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Skin", "%", circularityResults.Skin.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Services", "%", circularityResults.Services.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Space Plan", "%", circularityResults.SpacePlan.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Stuff", "%", circularityResults.Stuff.MCI.ToString()),
                    GenerateInfoItem("SystemCirculariteit - Not Defined", "%", circularityResults.Other.MCI.ToString())
                }
            };
            return regelgevingValidatie;
        }
        /// <summary>
        /// Function to create Info type Regelgeving Item
        /// </summary>
        /// <param name="Description">Describes data that the user should note</param>
        /// <param name="Symbol">% for percentages</param>
        /// <param name="Value">Actual value that the user should note</param>
        /// <param name="Required">Should always result in " " to prevent Onvoldoet from appearing</param>
        /// <returns>Regelgeving info item only displaying nuisance data</returns>
        static RegelgevingValidatieItem GenerateInfoItem(string Description, string Symbol, string Value, string Required = " ")
        {
            // Every item uses the Informatie result type and the fixed category "Circulariteit",
            // so these entries are informational rather than pass or fail checks; null fills the
            // slot between the symbol and the required value.
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, Description, "Circulariteit", Symbol, null, Required, Value);
        }
        /// <summary>
        /// Creates a pdf report in which the results are added in table form.
        /// </summary>
        /// <param name="Report"> The object belonging to the report of regelgeving</param>
        /// <param name="circularityResults"> The object belonging to the results of the circularity calculation</param>
        public void GeneratePdfReport(RegelgevingRapport Report, Results circularityResults)
        {
            // The chapter title repeats the description of the first summary item, so the PDF and
            // the validation summary use the same name.
            Report.NieuwHoofdstuk("WoonCirculariteit");
            Report.TekstRegel("Circularity calculation version 1.0");
            Report.LegeRegel();

            // Each builder opens and closes its own table, so the calls can be reordered without
            // breaking table nesting; the LegeRegel after each call separates consecutive tables.
            GenerageOverallBuildingCircularityTable(Report, circularityResults);
            Report.LegeRegel();

            GenerageSystemCircularityTable(Report, circularityResults);
            Report.LegeRegel();

            GenerateMaterialOriginTable(Report, circularityResults);
            Report.LegeRegel();

            GenerateMaterialWasteScenarioTable(Report, circularityResults);
            Report.LegeRegel();

            Report.NieuwePagina();
        }
        /// <summary>
        /// Add overall building circularity to pdf report
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="circularityResults"></param>
        void GenerageOverallBuildingCircularityTable(RegelgevingRapport Report, Results circularityResults)
        {
            // The seven headers alternate named columns with blank spacer columns; the widths list
            // has one entry per header, so both lists must grow or shrink together.
            List<string> overallBuildingColoumHeaders = new List<string> { "Building MCI", "    ", "Schaduwkosten", "    ", "Overall Disassembly Potential", "    ", "Building Circularity" };
            List<int> overallBuildingWidths = new List<int> { 0, 0, 2, 2, 2, 2, 2 };
            Report.NieuweTabel("WoonCirculariteit", overallBuildingColoumHeaders, overallBuildingWidths);
            Report.LegeTabelRij();

            // There are four values, one per named column: MCI, DP and BCI get a "%" suffix and
            // Schaduwkosten gets a "€" suffix; here the currency sign follows the number, while
            // the system table puts "€ " in front.
            List<string> valuesOverallBuilding = new List<string> { circularityResults.OverallMCI.ToString() + "%", circularityResults.Schaduwkosten.ToString() + "€", circularityResults.OverallDP.ToString() + "%", circularityResults.BCI.ToString() + "%" };
            Report.NieuweTabelRij(valuesOverallBuilding, 0, 1);
            Report.LegeTabelRij();
            Report.SluitTabel();
        }
        /// <summary>
        /// Add system circularity to pdf report
        /// System circularity is based on the Circular Brand Shearing Layer Model
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="circularityResults"></param>
        void GenerageSystemCircularityTable(RegelgevingRapport Report, Results circularityResults)
        {
            // Two blank leading headers and seven layer headers make nine columns; each data row
            // below has one label plus seven layer values in the same layer order.
            List<string> systemCircColoumnHeaders = new List<string> { " ", " ", "Site", "Structure", "Skin", "Services", "Space Plan", "Stuff", "Not defined" };
            List<int> systemCircWidths = new List<int> { 0, 0, 2, 2, 2, 2, 2, 2, 2 };
            Report.NieuweTabel("System Circularity - Brand Shearing Layers", systemCircColoumnHeaders, systemCircWidths);
            Report.LegeTabelRij();

            // The format "{0:n0}" rounds to whole kilograms and adds group separators, so 12345.6
            // becomes "12,346 kg" under an English culture.
            List<string> totalMaterialWeight = new List<string> { "Total Material Weight", string.Format("{0:n0}", circularityResults.Site.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.Structure.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.Skin.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.Services.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.SpacePlan.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.Stuff.totaalGewicht) + " kg", string.Format("{0:n0}", circularityResults.Other.totaalGewicht) + " kg" };
            Report.NieuweTabelRij(totalMaterialWeight, 0, 1);

            // DP is multiplied by 100 before "%" is appended, which treats it as a fraction (0.8
            // is shown as 80%), whereas the MCI row below appends "%" without scaling.
            List<string> avgReusabilityPerLevel = new List<string> { "Acc Disassembly Potential", (circularityResults.Site.DP * 100).ToString() + "%", (circularityResults.Structure.DP * 100).ToString() + "%", (circularityResults.Skin.DP * 100).ToString() + "%", (circularityResults.Services.DP * 100).ToString() + "%", (circularityResults.SpacePlan.DP * 100).ToString() + "%", (circularityResults.Stuff.DP * 100).ToString() + "%", (circularityResults.Other.DP * 100).ToString() + "%" };
            Report.NieuweTabelRij(avgReusabilityPerLevel, 0, 1);

            // Uses the same per-layer MCI values as the validation summary, so the PDF and summary
            // figures match.
            List<string> systemCircularity = new List<string> { "Circularity Index", circularityResults.Site.MCI.ToString() + "%", circularityResults.Structure.MCI.ToString() + "%", circularityResults.Skin.MCI.ToString() + "%", circularityResults.Services.MCI.ToString() + "%", circularityResults.SpacePlan.MCI.ToString() + "%", circularityResults.Stuff.MCI.ToString() + "%", circularityResults.Other.MCI.ToString() + "%" };
            Report.NieuweTabelRij(systemCircularity, 0, 1);

            // The currency symbol comes before the amount here, and the amount is printed with
            // plain ToString, so it is not rounded.
            List<string> systemCosts = new List<string> { "Schaduwkosten", "€ " + circularityResults.Site.schaduwkosten.ToString(), "€ " + circularityResults.Structure.schaduwkosten.ToString(), "€ " + circularityResults.Skin.schaduwkosten.ToString(), "€ " + circularityResults.Services.schaduwkosten.ToString(), "€ " + circularityResults.SpacePlan.schaduwkosten.ToString(), "€ " + circularityResults.Stuff.schaduwkosten.ToString(), "€ " + circularityResults.Other.schaduwkosten.ToString() };
            Report.NieuweTabelRij(systemCosts, 0, 1);
            Report.LegeTabelRij();
            Report.SluitTabel();
        }
        /// <summary>
        /// Add material origin to pdf report
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="circularityResults"></param>
        void GenerateMaterialOriginTable(RegelgevingRapport Report, Results circularityResults)
        {
            // Five headers pair named columns with blank spacers, and the widths list matches that
            // length; the single data row carries only the three named values.
            List<string> overallMaterialOriginColoumnHeaders = new List<string> { "Virgin Raw Material", " ", "Reused", " ", "Recycled" };
            List<int> overallMaterialOriginWidths = new List<int> { 0, 0, 2, 2, 2 };
            Report.NieuweTabel("Overall Origin of Material", overallMaterialOriginColoumnHeaders, overallMaterialOriginWidths);
            Report.LegeTabelRij();
            // The three input shares are printed exactly as stored with "%" appended, with no
            // scaling or rounding.
            List<string> overallMaterialOriginValues = new List<string> { circularityResults.InputVirgin.ToString() + "%", circularityResults.InputReused.ToString() + "%", circularityResults.InputRecycled.ToString() + "%" };
            Report.NieuweTabelRij(overallMaterialOriginValues, 0, 1);
            Report.LegeTabelRij();
            Report.SluitTabel();
        }
        /// <summary>
        /// /Add material waste scenario's to pdf report
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="circularityResults"></param>
        void GenerateMaterialWasteScenarioTable(RegelgevingRapport Report, Results circularityResults)
        {
            // Follows the same five-column layout as the material origin table, but covers the
            // end-of-life routes instead of the material sources.
            List<string> overallMaterialOriginColoumnHeaders = new List<string> { "Landfill/Incineration", " ", "Reuse", " ", "Recycle" };
            List<int> overallMaterialOriginWidths = new List<int> { 0, 0, 2, 2, 2 };
            Report.NieuweTabel("Overall Material Waste Scenarios", overallMaterialOriginColoumnHeaders, overallMaterialOriginWidths);
            Report.LegeTabelRij();
            // The values follow the header order: landfill or incineration, then reuse, then
            // recycle.
            List<string> overallMaterialOriginValues = new List<string> { circularityResults.OutputLandfill.ToString() + "%", circularityResults.OutputReused.ToString() + "%", circularityResults.OutputRecycled.ToString() + "%" };
            Report.NieuweTabelRij(overallMaterialOriginValues, 0, 1);
            Report.LegeTabelRij();
            Report.SluitTabel();
        }
        /// <summary>
        /// /Add reusable objects to pdf report
        /// </summary>
        /// <param name="Report"></param>
        /// <param name="circularityResults"></param>
        void GenerateReusableObjectsTable(RegelgevingRapport Report, Results circularityResults)
        {
            // Seven headers with spacer columns again; each object row fills the four named
            // columns: name, disassembly potential, shadow costs and link.
            List<string> reusableObjectsColoumnHeaders = new List<string> { "Object ", " ", "Disassembly Potential" , " ", "Schaduwkosten", " " , "Link"};
            List<int> reusableObjectsWidths = new List<int> { 0, 0, 2, 2, 2, 2, 2 };
            Report.NieuweTabel("BIM Objects with high reuse potential*", reusableObjectsColoumnHeaders, reusableObjectsWidths);
            Report.LegeTabelRij();

            // Adds one row per object in Reusable, in list order; when the list is empty the table
            // contains only the two empty rows.
            foreach (TheObject reusableObject in circularityResults.Reusable)
            {
                // As in the system table, DP is scaled by 100 before "%" is appended, so 0.9
                // prints as 90%, and the cost gets the "€ " prefix.
                List<string> values = new List<string> { reusableObject.naam, (reusableObject.DP * 100).ToString() + "%", "€ " + reusableObject.schaduwkosten.ToString(), reusableObject.bcblink };
                Report.NieuweTabelRij(values, 0, 1);
            }

            Report.LegeTabelRij();
            Report.SluitTabel();
        }
    }
}
