/*
 * Turns a flat list of BIM nodes into an Excel quantity takeoff and, when configured, a second
 * sheet of totals. ExporteerExcelUittrekstaat creates the workbook and its styles, builds an
 * in-memory list of Row and Cell objects, then writes those cells and sizes the columns from the
 * same list. Nodes are grouped by main grouping, then by building layer, then by a name, user code
 * and length key. For each group, MaakRijen builds one element entry plus window-frame sub entries
 * through factories passed in by the caller, so the same grouping feeds both the spreadsheet and
 * the ExporteerHoeveelheden list. LaadExcelUittrekstaatOpties reads total definitions from an
 * options workbook, and GeefTotaal sums them over the nodes.
 */
using CylaZo;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CylaZo.Analyse
{
	public class ExcelUittrekstaatExporter
	{
		/// <summary>
		/// Sheet 1, "Hoeveelheden", is always written, while "Totalen" is added as sheet 2 only
		/// when the options hold at least one total. Styles are registered once on the workbook and
		/// shared by both sheets.
		/// </summary>
		public static void ExporteerExcelUittrekstaat(List<BIMNode> uittrekstaat, string filePath, ExcelUittrekstaatExportOpties opties)
		{
			XlsFile xlsFile = MaakNieuwExcelBestand();

			Dictionary<Styles, Style> styles = MaakStijlen(xlsFile);

			List<Row> spreadSheet = MaakHoeveelhedenSpreadsheet(uittrekstaat, styles, opties);

			VulSpreadsheet(spreadSheet, xlsFile);
			ZetKolomBreedtes(spreadSheet, xlsFile);

			if (opties.Totalen.Any())
			{
				xlsFile.AddSheet();
				xlsFile.ActiveSheet = 2;
				xlsFile.ClearSheet();
				xlsFile.SheetName = "Totalen";

				List<Row> totalenSpreadSheet = MaakTotalenSpreadsheet(uittrekstaat, styles, opties);

				VulSpreadsheet(totalenSpreadSheet, xlsFile);
				ZetKolomBreedtes(totalenSpreadSheet, xlsFile);
			}

			// Switches back to the first sheet so that it is the active sheet when the file is
			// saved.
			xlsFile.ActiveSheet = 1;
			xlsFile.Save(filePath);
		}

		/// <summary>
		/// Reads options from uittrekstaatopties.xlsx in the project folder. Without that file, the
		/// main grouping is STABU and there are no totals. The toonDebugInfo flag is passed through
		/// unchanged.
		/// </summary>
		public static ExcelUittrekstaatExportOpties LaadExcelUittrekstaatOpties(string projectDir, bool toonDebugInfo = false)
		{
			var optiesFilePath = Path.Combine(projectDir, "uittrekstaatopties.xlsx");
			if (!File.Exists(optiesFilePath))
				return new ExcelUittrekstaatExportOpties(ExcelUittrekstaatHoofdgroepering.STABU, new List<ExcelUittrekstaatTotaal>(), toonDebugInfo);

			var xlsFile = new XlsFile(false);
			xlsFile.Open(optiesFilePath);
			xlsFile.ActiveSheet = 1;

			// Total definitions start at row 4 and run down to the first row whose column A is
			// empty, so an empty row ends the list.
			var firstRow = 4;

			// Cell B1 selects the main grouping: "nlsfb" in any case gives NLSfb, and anything
			// else gives STABU. An empty B1, whose Value is null, also gives STABU.
			var hoofdGroepeering = string.Equals(xlsFile.GetStringFromCell(1, 2).Value, "nlsfb", StringComparison.InvariantCultureIgnoreCase) ? ExcelUittrekstaatHoofdgroepering.NLSfb : ExcelUittrekstaatHoofdgroepering.STABU;
			int rows = 0;
			var rij = firstRow;
			while (!string.IsNullOrEmpty(xlsFile.GetStringFromCell(rij, 1)))
			{
				rows++;
				rij++;
			}

			// Columns A to F map to name, chapter, description filter, user code filter, a comma
			// list of floors and the dimension. Floors are split without trimming, so "1, 2"
			// yields "1" and " 2". An empty column E yields a list holding one empty string.
			var totalen = Enumerable.Range(firstRow, rows)
				.Select(row => new ExcelUittrekstaatTotaal(
					xlsFile.GetStringFromCell(row, 1).Value,
					xlsFile.GetStringFromCell(row, 2).Value,
					xlsFile.GetStringFromCell(row, 3).Value,
					xlsFile.GetStringFromCell(row, 4).Value,
					(xlsFile.GetStringFromCell(row, 5).Value ?? "").Split(','),
					GeefDimensie(xlsFile.GetStringFromCell(row, 6).Value)))
				.ToList();

			return new ExcelUittrekstaatExportOpties(hoofdGroepeering, totalen, toonDebugInfo);
		}

		/// <summary>
		/// Uses the same three-level grouping as the spreadsheet, but it is always keyed on STABU.
		/// The result is a flat list of element quantities, and each element's window-frame sub
		/// quantities sit in its Kinderen instead of in separate entries.
		/// </summary>
		public static List<UittrekstaatHoeveelheid> ExporteerHoeveelheden(List<BIMNode> uittrekstaat)
		{
			List<UittrekstaatHoeveelheid> result = new List<UittrekstaatHoeveelheid>();

			foreach (var nlsfbGroep in uittrekstaat
				.GroupBy(element => element["STABU"] as string)
				.OrderBy(group => group.Key))
			{
				foreach (var bouwlaagGroep in nlsfbGroep
					.GroupBy(node => node["BouwlaagNaam"])
					.OrderBy(group => group.Key))
				{
					foreach (var groep in bouwlaagGroep
						.GroupBy(GroepeerOpNaamEnGebruikersCodeEnLengte)
						.OrderBy(groep => groep.Key)
						.ToList())
					{
						var rijen = MaakRijen(groep,
							(naam, gebruikersCode, aantal, lengte, oppervlakte, inhoud, herkomst) =>
								MaakElementHoeveelheid(naam, gebruikersCode, aantal, lengte, oppervlakte, inhoud, herkomst),
							(elementBeschrijving, eigenschap, aantal, lengte, oppervlakte) =>
								MaakKozijnHoeveelheid(elementBeschrijving, eigenschap, aantal, lengte, oppervlakte),
							(elem, kozijnInfo) => new[] { new UittrekstaatHoeveelheid(elem.Naam, elem.GebruikersCode, elem.Aantal, elem.Lengte, elem.Oppervlakte, elem.Inhoud, kozijnInfo) });
						result.AddRange(rijen);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps only the group totals (Item2). The count becomes null when the group has an area
		/// or volume total, matching the blank count in MaakElementRij.
		/// </summary>
		private static UittrekstaatHoeveelheid MaakElementHoeveelheid(string naam, string gebruikersCode, int aantal, Tuple<double?, double?> lengte, Tuple<double?, double?> oppervlakte, Tuple<double?, double?> inhoud, string herkomst)
		{
			int? _aantal = aantal;
			if (oppervlakte.Item2.HasValue || inhoud.Item2.HasValue)
				_aantal = null;

			return new UittrekstaatHoeveelheid(naam, gebruikersCode, _aantal, lengte.Item2, oppervlakte.Item2, inhoud.Item2);
		}

		/// <summary>
		/// The name is the description plus a property word, such as "… beglazing", and GeefTotaal
		/// compares this combined name with its description filter.
		/// </summary>
		private static UittrekstaatHoeveelheid MaakKozijnHoeveelheid(string elementBeschrijving, string eigenschap, int aantal, double? lengte, double? oppervlakte)
		{
			return new UittrekstaatHoeveelheid(elementBeschrijving + " " + eigenschap, null, aantal, lengte, oppervlakte, null);
		}

		/// <summary>
		/// Matches case-insensitively: "inhoud" or "m3", "oppervlakte" or "m2", and "lengte", "m1"
		/// or "m". Any other text, including empty or null, gives Stuks.
		/// </summary>
		private static Hoeveelheid GeefDimensie(string value)
		{
			value = value ?? "";
			if (value.Equals("inhoud", StringComparison.InvariantCultureIgnoreCase) || value.Equals("m3", StringComparison.InvariantCultureIgnoreCase))
				return Hoeveelheid.Inhoud;
			else if (value.Equals("oppervlakte", StringComparison.InvariantCultureIgnoreCase) || value.Equals("m2", StringComparison.InvariantCultureIgnoreCase))
				return Hoeveelheid.Oppervlakte;
			else if (value.Equals("lengte", StringComparison.InvariantCultureIgnoreCase) || value.Equals("m1", StringComparison.InvariantCultureIgnoreCase) || value.Equals("m", StringComparison.InvariantCultureIgnoreCase))
				return Hoeveelheid.Lengte;
			else
				return Hoeveelheid.Stuks;
		}

		private static XlsFile MaakNieuwExcelBestand()
		{
			XlsFile xlsFile = new XlsFile(true);
			xlsFile.NewFile(1);
			xlsFile.ActiveSheet = 1;
			xlsFile.ClearSheet();
			xlsFile.SheetName = "Hoeveelheden";
			return xlsFile;
		}

		/// <summary>
		/// Rows and columns are 1-based and start at 1. An empty Row writes nothing but still
		/// advances the row counter, which is how blank lines between groups appear. A cell without
		/// a Format keeps the default format.
		/// </summary>
		private static void VulSpreadsheet(List<Row> spreadSheet, XlsFile xlsFile)
		{
			var row = 1;

			foreach (var sheetRow in spreadSheet)
			{
				var col = 1;
				foreach (var cell in sheetRow.Cells)
				{
					if (cell.Format != null)
						xlsFile.SetCellFormat(row, col, cell.Format.Value);

					xlsFile.SetCellValue(row, col, cell.Content);

					col++;
				}

				row++;
			}
		}

		/// <summary>
		/// Each column is as wide as its widest cell plus two characters of padding. Excel widths
		/// are in 1/256 of a character, so a widest cell of 10 gives 256 * 12 = 3072. A row shorter
		/// than the column counts as 0 there. Both callers' lists begin with a header row, so Max
		/// always has input.
		/// </summary>
		private static void ZetKolomBreedtes(List<Row> spreadSheet, XlsFile xlsFile)
		{
			var maxCols = spreadSheet.Select(row => row.Cells.Count).Max();
			for (var col = 1; col <= maxCols; col++)
			{
				var maxWidth = spreadSheet.Select(row => row.Cells.Count >= col ? row.Cells[col - 1].Breedte() : 0).Max();
				xlsFile.SetColWidth(col, 256 * (2 + maxWidth));
			}
		}

		/// <summary>
		/// Each style is a clone of the workbook's default format with one change, registered on
		/// the workbook. HeaderRightStyle is built from HeaderStyle's format after the dictionary
		/// exists, so it is bold and top-aligned as well as right-aligned and wrapped. Wrapping
		/// lets the multi-line header titles show on separate lines.
		/// </summary>
		private static Dictionary<Styles, Style> MaakStijlen(XlsFile xlsFile)
		{
			var styles = new Dictionary<Styles, Style>
			{
				{ Styles.HeaderStyle, CreateStyle(xlsFile.GetDefaultFormat, xlsFile, format =>
					{
						format.Font.Style = TFlxFontStyles.Bold;
						format.VAlignment = TVFlxAlignment.top;
					})},
				{ Styles.BouwlaagStyle, CreateStyle(xlsFile.GetDefaultFormat, xlsFile, format =>
					{
						format.Font.Style = TFlxFontStyles.Italic;
					})},
				{ Styles.RightStyle, CreateStyle(xlsFile.GetDefaultFormat, xlsFile, format =>
					{
						format.HAlignment = THFlxAlignment.right;
						format.Format = "#,##0.00";
					})}
			};

			styles.Add(Styles.HeaderRightStyle, CreateStyle(styles[Styles.HeaderStyle].Format, xlsFile, format =>
			{
				format.HAlignment = THFlxAlignment.right;
				format.WrapText = true;
			}));

			return styles;
		}

		/// <summary>
		/// Cloning leaves the source format unchanged. The id is the FormatCount read just before
		/// AddFormat, which is the index the new format is expected to take, and VulSpreadsheet
		/// passes that id to SetCellFormat.
		/// </summary>
		private static Style CreateStyle(TFlxFormat source, XlsFile xlsFile, Action<TFlxFormat> setStyling)
		{
			var result = source.Clone() as TFlxFormat;
			setStyling(result);
			var formatCount = xlsFile.FormatCount;
			xlsFile.AddFormat(result);
			return new Style(formatCount, result);
		}

		/// <summary>
		/// The sheet starts with a header and a blank row. Each main group gets a bold title and a
		/// blank row, and each layer gets an italic layer row, its element rows and a blank row.
		/// Under NLSfb the node property "Laag" is the key instead of "STABU". All groups are
		/// ordered by key.
		/// </summary>
		private static List<Row> MaakHoeveelhedenSpreadsheet(List<BIMNode> uittrekstaat, Dictionary<Styles, Style> styles, ExcelUittrekstaatExportOpties opties)
		{
			var rows = new List<Row>
			{
				MaakHoeveelhedenHeader(styles, opties.ToonDebugInfo),
				new Row()
			};

			var hoofdGroepering = opties.Hoofdgroepering == ExcelUittrekstaatHoofdgroepering.STABU ? "STABU" : "Laag";

			foreach (var nlsfbGroep in uittrekstaat
				.GroupBy(element => element[hoofdGroepering] as string)
				.OrderBy(group => group.Key))
			{
				if (opties.Hoofdgroepering == ExcelUittrekstaatHoofdgroepering.STABU)
					rows.Add(new Row(new[] { new Cell(nlsfbGroep.Key + " - " + Stabu.GeefBeschrijving(nlsfbGroep.Key), styles[Styles.HeaderStyle].Id) }));
				else
					rows.Add(new Row(new[] { new Cell(nlsfbGroep.Key ?? "", styles[Styles.HeaderStyle].Id) }));
				rows.Add(new Row());

				foreach (var bouwlaagGroep in nlsfbGroep
					.GroupBy(node => node["BouwlaagNaam"])
					.OrderBy(group => group.Key))
				{
					rows.Add(new Row(new[] { new Cell(bouwlaagGroep.Key, styles[Styles.BouwlaagStyle].Id) }));

					foreach (var groep in bouwlaagGroep
						.GroupBy(GroepeerOpNaamEnGebruikersCodeEnLengte)
						.OrderBy(groep => groep.Key)
						.ToList())
					{
						// Prepend places each element row directly above its window-frame sub
						// rows.
						var rijen = MaakRijen(groep, 
							(naam, gebruikersCode, aantal, lengte, oppervlakte, inhoud, herkomst) => 
								MaakElementRij(naam, gebruikersCode, aantal, lengte, oppervlakte, inhoud, herkomst, styles[Styles.RightStyle].Id, opties.ToonDebugInfo),
							(elementBeschrijving, eigenschap, aantal, lengte, oppervlakte) =>
								MaakKozijnHoeveelheidRij(elementBeschrijving, eigenschap, aantal, lengte, oppervlakte, styles[Styles.RightStyle].Id),
							(elem, kozijnInfo) => kozijnInfo.Prepend(elem));

						rows.AddRange(rijen);
					}

					rows.Add(new Row());
				}
			}

			return rows;
		}

		/// <summary>
		/// Builds one row for each distinct combination of name, chapter, floor list and dimension,
		/// and sums option rows that share a combination: for example, 12.5 and 3.25 m² give 15.75.
		/// The floor list is joined into a string for the key because lists compare by reference.
		/// </summary>
		private static List<Row> MaakTotalenSpreadsheet(List<BIMNode> uittrekstaat, Dictionary<Styles, Style> styles, ExcelUittrekstaatExportOpties opties)
		{
			var rows = new List<Row>
			{
				MaakTotalenHeader(styles)
			};

			foreach (var totaalGroep in opties.Totalen.GroupBy(t => Tuple.Create(t.Naam, t.MJOPHoofdstuk, string.Join(",", t.VerdiepingsFilter), t.Hoeveelheid)))
			{
				var totaal = totaalGroep.Sum(t => GeefTotaal(uittrekstaat, t));
				// Counts are shown without decimals and measures with two, and the total is
				// written as text, not as a number.
				var totaalString = totaalGroep.First().Hoeveelheid == Hoeveelheid.Stuks ? $"{totaal:0}" : $"{totaal:0.00}";
				var totaalEenheid = totaalGroep.First().Hoeveelheid == Hoeveelheid.Inhoud ? "m³" :
					(totaalGroep.First().Hoeveelheid == Hoeveelheid.Oppervlakte ? "m²" :
						(totaalGroep.First().Hoeveelheid == Hoeveelheid.Lengte ? "m" : "st"));
				rows.Add(new Row(new[] {
					new Cell(totaalGroep.First().MJOPHoofdstuk, styles[Styles.RightStyle].Id),
					new Cell(totaalGroep.First().Naam),
					new Cell(string.Join(", ", totaalGroep.First().VerdiepingsFilter)),
					new Cell(totaalString, styles[Styles.RightStyle].Id),
					new Cell(totaalEenheid) }));
			}
			return rows;
		}

		/// <summary>
		/// The description filter falls back to the total's name when empty. A node is included
		/// when its description, or the name of one of its window-frame sub quantities (computed
		/// for a single element), equals the filter case-insensitively. It must also match the user
		/// code filter exactly, unless that filter is empty, and its Bouwlaag text must appear in
		/// the floor list. A matching sub quantity takes precedence over the node's own values.
		/// </summary>
		private static double GeefTotaal(List<BIMNode> uittrekstaat, ExcelUittrekstaatTotaal totaal)
		{
			var omschrijvingFilter = string.IsNullOrEmpty(totaal.OmschrijvingFilter) ? totaal.Naam : totaal.OmschrijvingFilter;

			return uittrekstaat
				.Select(node => new
				{
					node,
					kozijnHoeveelheden = GeefKozijnHoeveelheden((naam, eigenschap, aantal, lengte, oppervlakte) => MaakKozijnHoeveelheid(naam, eigenschap, aantal, lengte, oppervlakte), node, 1)
				})
				.Select(a => new
				{
					a,
					kozijnHoeveelheidMatch = a.kozijnHoeveelheden.FirstOrDefault(h => h.Naam.Equals(omschrijvingFilter, StringComparison.InvariantCultureIgnoreCase))
				})
				.Where(a =>
					(AnalyseCommon.ElementBeschrijving(a.a.node).Equals(omschrijvingFilter, StringComparison.InvariantCultureIgnoreCase) || a.kozijnHoeveelheidMatch != null) &&
					(string.IsNullOrEmpty(totaal.GebruikersCodeFilter) || (a.a.node["Gebruikerscode"] as string) == totaal.GebruikersCodeFilter) &&
					totaal.VerdiepingsFilter.Contains(a.a.node["Bouwlaag"].ToString())
					)
				.Select(a => new { a, hoeveelheid = a.kozijnHoeveelheidMatch != null ? GeefKozijnTotaal(a.kozijnHoeveelheidMatch, totaal) : (totaal.Hoeveelheid == Hoeveelheid.Stuks ? 1 : a.a.node[Enum.GetName(typeof(Hoeveelheid), totaal.Hoeveelheid)] as double?) })
				.Sum(a => a.hoeveelheid.GetValueOrDefault());
		}

		/// <summary>
		/// Missing values count as 0. Sub quantities never carry a volume, so an Inhoud total on a
		/// frame match adds 0, and Stuks returns Aantal, which GeefTotaal sets to 1.
		/// </summary>
		private static double GeefKozijnTotaal(UittrekstaatHoeveelheid kozijnHoeveelheid, ExcelUittrekstaatTotaal totaal)
		{
			return totaal.Hoeveelheid == Hoeveelheid.Inhoud ? kozijnHoeveelheid.Inhoud.GetValueOrDefault() :
				totaal.Hoeveelheid == Hoeveelheid.Oppervlakte ? kozijnHoeveelheid.Oppervlakte.GetValueOrDefault() :
				totaal.Hoeveelheid == Hoeveelheid.Lengte ? kozijnHoeveelheid.Lengte.GetValueOrDefault() :
				kozijnHoeveelheid.Aantal ?? 0;
		}

		/// <summary>
		/// Is generic so that the same aggregation can produce spreadsheet Rows or
		/// UittrekstaatHoeveelheid objects. The element entry gets the node count, per-element and
		/// total measures, the first node's description and user code, and the origin text.
		/// Window-frame sub entries come from the first node only and receive the group count as
		/// aantal, so the other nodes' frame values are not read.
		/// </summary>
		private static IEnumerable<T> MaakRijen<T>(IGrouping<Tuple<string, string, string>, BIMNode> groepering
			, Func<string, string, int, Tuple<double?, double?>, Tuple<double?, double?>, Tuple<double?, double?>, string, T> elementFunc
			, Func<string, string, int, double?, double?, T> kozijnFunc
			, Func<T, IEnumerable<T>, IEnumerable<T>> combineFunc)
		{
			var aantal = groepering.Count();

			var lengte = GeefMaat(groepering, "Lengte");
			var oppervlakte = GeefMaat(groepering, "Oppervlakte");
			var inhoud = GeefMaat(groepering, "Inhoud");

			var elementRij = elementFunc(AnalyseCommon.ElementBeschrijving(groepering.First())
				, groepering.First()["Gebruikerscode"] as string
				, aantal, lengte, oppervlakte, inhoud
				, GeefHerkomst(groepering));

			var kozijnRijen = GeefKozijnHoeveelheden(kozijnFunc, groepering.First(), aantal);

			return combineFunc(elementRij, kozijnRijen);
		}

		/// <summary>
		/// Item1 is the first non-null value, used as the per-element figure, and Item2 is the sum.
		/// For example, 2.5, missing and 3.0 give (2.5, 5.5). When no node has the property, both
		/// are null and the cells stay empty. When values exist but none is a double, the result is
		/// (null, 0).
		/// </summary>
		private static Tuple<double?, double?> GeefMaat(IGrouping<Tuple<string, string, string>, BIMNode> groepering, string eigenschapNaam)
		{
			if (groepering.Any(elem => elem[eigenschapNaam] != null))
			{
				var values = groepering.Select(elem => elem[eigenschapNaam] as double?).Where(d => d != null).ToList();
				return Tuple.Create(values.FirstOrDefault(), values.Sum());
			}
			return Tuple.Create<double?, double?>(null, null);
		}

		/// <summary>
		/// Each node's origin is its relation plus ".dhg", followed in parentheses by its
		/// placement-stack codes, each followed by " -&gt; ", and then the short CAD code.
		/// Identical origins collapse to "3x …", and distinct ones are joined with ", " in
		/// first-seen order.
		/// </summary>
		private static string GeefHerkomst(IGrouping<Tuple<string, string, string>, BIMNode> groepering)
		{
			var herkomsten = groepering.Select(node =>
			{
				var relatie = node["Relatie"] + ".dhg";
				var cadCode = AnalyseCommon.KortCodeIn(node["CadCode"] as string);
				var plaatsingInfo = "";
				// Draag de plaatsingsstack uit
				var plaatsingStackString = string.Join(plaatsingInfo, (node["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing)?.ModelPlaatsingStack?.Select(info =>
					AnalyseCommon.KortCodeIn(info.Code) + " -> ") ?? new string[0]);

				return relatie + " (" + plaatsingStackString + cadCode + ")";
			}).ToList();
			return string.Join(", ", herkomsten
				.GroupBy(herkomst => herkomst).Select(groep => groep.Skip(1).Any() ? $"{groep.Count()}x {groep.First()}" : groep.First()));
		}

		/// <summary>
		/// Only nodes whose instance definition has a "profiellengte" item get sub quantities, and
		/// all others get an empty list. There are at most four entries: profile length as a
		/// length, and glazing, panel and total area as areas. Each Waarde is cast to double and
		/// must hold a double.
		/// </summary>
		private static IEnumerable<T> GeefKozijnHoeveelheden<T>(Func<string, string, int, double?, double?, T> kozijnRij, BIMNode node, int aantal)
		{
			var instantieWaarde = node["InstantieWaarde"] as DhObject.DhInstantieDefinitie;
			if (instantieWaarde?.Items["profiellengte"] == null)
				return new List<T>();

			var elementBeschrijving = AnalyseCommon.ElementBeschrijving(node);

			var result = new List<T>();

			if (instantieWaarde.Items["profiellengte"]?.Waarde != null)
				result.Add(kozijnRij(elementBeschrijving, "profielen", aantal, (double)instantieWaarde.Items["profiellengte"].Waarde, null));
			if (instantieWaarde.Items["opp. beglazing"]?.Waarde != null)
				result.Add(kozijnRij(elementBeschrijving, "beglazing", aantal, null, (double)instantieWaarde.Items["opp. beglazing"].Waarde));
			if (instantieWaarde.Items["opp. panelen"]?.Waarde != null)
				result.Add(kozijnRij(elementBeschrijving, "panelen", aantal, null, (double)instantieWaarde.Items["opp. panelen"].Waarde));
			// Like the checks above, an item with a null Waarde is skipped.
			if (instantieWaarde.Items["oppervlakte"]?.Waarde != null)
				result.Add(kozijnRij(elementBeschrijving, "totaal oppervlak", aantal, null, (double)instantieWaarde.Items["oppervlakte"].Waarde));
			return result;
		}

		/// <summary>
		/// The nine columns follow the order that MaakElementRij and MaakKozijnHoeveelheidRij
		/// write, and Herkomst is a tenth column only with debug info, matching the element rows.
		/// </summary>
		private static Row MaakHoeveelhedenHeader(Dictionary<Styles, Style> styles, bool toonDebugInfo)
		{
			var header = new Row(new[] {
				new Cell("Uittrekstaat", styles[Styles.HeaderStyle].Id),
				new Cell("Gebruikerscode", styles[Styles.HeaderStyle].Id),
				new Cell("Aantal", styles[Styles.HeaderRightStyle].Id),
				new Cell("Lengte\nper element\n(in m)", styles[Styles.HeaderRightStyle].Id),
				new Cell("Lengte\ntotaal\n(in m)", styles[Styles.HeaderRightStyle].Id),
				new Cell("Oppervlakte\nper element\n(in m²)", styles[Styles.HeaderRightStyle].Id),
				new Cell("Oppervlakte\ntotaal\n(in m²)", styles[Styles.HeaderRightStyle].Id),
				new Cell("Inhoud\nper element\n(in m³)", styles[Styles.HeaderRightStyle].Id),
				new Cell("Inhoud\ntotaal\n(in m³)", styles[Styles.HeaderRightStyle].Id) });

			if (toonDebugInfo)
				header.Cells.Add(new Cell("Herkomst", styles[Styles.HeaderStyle].Id));
			return header;
		}

		/// <summary>
		/// The five titles follow the cell order of the rows built in MaakTotalenSpreadsheet.
		/// </summary>
		private static Row MaakTotalenHeader(Dictionary<Styles, Style> styles)
		{
			return new Row(new[] {
				new Cell("NLSfb", styles[Styles.HeaderRightStyle].Id),
				new Cell("Naam", styles[Styles.HeaderStyle].Id),
				new Cell("Verdiepingen", styles[Styles.HeaderStyle].Id),
				new Cell("Totaal", styles[Styles.HeaderRightStyle].Id),
				new Cell("Eenheid", styles[Styles.HeaderStyle].Id) });
		}

		/// <summary>
		/// The key is the description, the user code and a length formatted with two decimals. The
		/// length is used only for nodes that have a length and no area, and every other node gets
		/// "0.00". For example, 3.0 and 3.004 both give "3.00" and share a group, while 3.006 gives
		/// "3.01".
		/// </summary>
		private static Tuple<string, string, string> GroepeerOpNaamEnGebruikersCodeEnLengte(BIMNode node)
		{
			string gebruikersCode = node["Gebruikerscode"] as string;

			string cadCode = node["CadCode"] as string;
			// A CAD code that starts with a digit and ends in 1, 2, 4 or 5 is keyed on its first
			// seven characters instead of the description, with an empty length part.
			Match match = Regex.Match(cadCode, "^\\d.*[1245]$");
			if (match.Success)
				// Meerdere objecten met 'staafachtige' cadcode hebben verschillende breedtes (bij (trap)leuning)
				return Tuple.Create(cadCode.Substring(0, 7), gebruikersCode, "");

			double? lengte = 0.0;
			if (node["Oppervlakte"] == null && node["Lengte"] != null)
				lengte = node["Lengte"] as double?;

			return Tuple.Create(AnalyseCommon.ElementBeschrijving(node), gebruikersCode, string.Format("{0:0.00}", lengte));
		}

		/// <summary>
		/// The count is replaced by empty text when there is an area or volume total, so a number
		/// is shown only for elements measured by length or by count. Each measure fills a
		/// per-element column and a total column.
		/// </summary>
		private static Row MaakElementRij(string naam, string gebruikersCode, int aantal, Tuple<double?, double?> lengte, Tuple<double?, double?> oppervlakte, Tuple<double?, double?> inhoud, string herkomst, int rightFormatId, bool toonDebugInfo)
		{
			object _aantal = aantal;
			if (oppervlakte.Item2.HasValue || inhoud.Item2.HasValue)
				_aantal = "";

			var row = new Row(new[] {
				new Cell(naam),
				new Cell(gebruikersCode ?? ""),
				new Cell(_aantal),
				new Cell(lengte.Item1, rightFormatId),
				new Cell(lengte.Item2, rightFormatId),
				new Cell(oppervlakte.Item1, rightFormatId),
				new Cell(oppervlakte.Item2, rightFormatId),
				new Cell(inhoud.Item1, rightFormatId),
				new Cell(inhoud.Item2, rightFormatId) });
			if (toonDebugInfo)
				row.Cells.Add(new Cell(herkomst));
			return row;
		}

		/// <summary>
		/// The row is indented four spaces under its element, with empty user code and count cells.
		/// Totals are the per-element value times aantal: for example, 3 × 12.4 gives 37.2. A null
		/// value stays null and leaves the cell empty.
		/// </summary>
		private static Row MaakKozijnHoeveelheidRij(string elementBeschrijving, string eigenschap, int aantal, double? lengte, double? oppervlakte, int rightFormatId)
		{
			return new Row(new[] {
				new Cell("    " + elementBeschrijving + " " + eigenschap),
				new Cell(""),
				new Cell(""),
				new Cell(lengte, rightFormatId),
				new Cell(aantal * lengte, rightFormatId),
				new Cell(oppervlakte, rightFormatId),
				new Cell(aantal * oppervlakte, rightFormatId),
				new Cell(""),
				new Cell("")
			});
		}

		/// <summary>
		/// Selects which node property keys the main groups: "STABU", or "Laag" for NLSfb.
		/// </summary>
		public enum ExcelUittrekstaatHoofdgroepering
		{
			NLSfb,
			STABU
		}

		private enum Styles
		{
			HeaderStyle,
			BouwlaagStyle,
			RightStyle,
			HeaderRightStyle
		}

		/// <summary>
		/// Pairs the workbook format index that cells refer to with the format object that derived
		/// styles clone.
		/// </summary>
		private class Style
		{
			public int Id { get; }
			public TFlxFormat Format { get; }

			public Style(int id, TFlxFormat format)
			{
				Id = id;
				Format = format;
			}
		}

		/// <summary>
		/// One total definition row from the options workbook, whose filters GeefTotaal applies.
		/// </summary>
		public class ExcelUittrekstaatTotaal
		{
			public string Naam { get; }
			public string MJOPHoofdstuk { get; }
			public string OmschrijvingFilter { get; }
			public string GebruikersCodeFilter { get; }
			public List<string> VerdiepingsFilter { get; }
			public Hoeveelheid Hoeveelheid { get; }

			public ExcelUittrekstaatTotaal(string naam, string mjopHoofdstuk, string omschrijvingFilter, string gebruikersCodeFilter, IEnumerable<string> verdiepingsFilter, Hoeveelheid hoeveelheid)
			{
				Naam = naam;
				MJOPHoofdstuk = mjopHoofdstuk;
				OmschrijvingFilter = omschrijvingFilter;
				GebruikersCodeFilter = gebruikersCodeFilter;
				VerdiepingsFilter = verdiepingsFilter.ToList();
				Hoeveelheid = hoeveelheid;
			}
		}

		public class ExcelUittrekstaatExportOpties
		{
			public bool ToonDebugInfo { get; }
			public ExcelUittrekstaatHoofdgroepering Hoofdgroepering { get; }
			public List<ExcelUittrekstaatTotaal> Totalen { get; }

			public ExcelUittrekstaatExportOpties(ExcelUittrekstaatHoofdgroepering hoofdgroepering, IEnumerable<ExcelUittrekstaatTotaal> totalen, bool toonDebugInfo)
			{
				ToonDebugInfo = toonDebugInfo;
				Hoofdgroepering = hoofdgroepering;
				Totalen = totalen.ToList();
			}
		}

		/// <summary>
		/// Cells is a mutable list so that the Herkomst column can be appended after construction.
		/// </summary>
		public class Row
		{
			public List<Cell> Cells { get; } = new List<Cell>();

			public Row()
			{
			}

			public Row(IEnumerable<Cell> cells)
			{
				Cells = cells.ToList();
			}
		}

		/// <summary>
		/// Apart from Stuks, which counts nodes, the names equal the node properties GeefTotaal
		/// reads through Enum.GetName.
		/// </summary>
		public enum Hoeveelheid
		{
			Stuks,
			Lengte,
			Oppervlakte,
			Inhoud,
		}

		[System.Diagnostics.DebuggerDisplay("{Content}")]
		public class Cell
		{
			public object Content { get; private set; }
			public int? Format { get; private set; }

			public Cell(object content, int? format = null)
			{
				Content = content;
				Format = format;
			}

			/// <summary>
			/// Returns the character width ZetKolomBreedtes uses. A double is measured as formatted
			/// with "0.00", so 1234.5 gives "1234.50", which is 7. Other non-string values use the
			/// length of ToString.
			/// </summary>
			public int Breedte()
			{
				if (Content == null)
					return 0;

				if (Content is double)
				{
					return $"{Content:0.00}".Length;
				}

				if (Content is string)
				{
					string contentString = (Content as string);
					if (contentString == "")
						return 0;

					// Voor elke actieve regel, bepaal de breedte en neem de maximum breedte over.
					// Deze breedte moet zonder eventuele witruimte worden gepresenteerd. Deze zit toegevoegd, zodat getallen ook goed zichtbaar zijn.
					return contentString.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Length).Max();
				}

				return Content.ToString().Length;
			}
		}

		[System.Diagnostics.DebuggerDisplay("{Naam}")]
		public class UittrekstaatHoeveelheid
		{
			public string Naam { get; }
			public string GebruikersCode { get; }
			public int? Aantal { get; }
			public double? Lengte { get; }
			public double? Oppervlakte { get; }
			public double? Inhoud { get; }
			public List<UittrekstaatHoeveelheid> Kinderen { get; }

			public UittrekstaatHoeveelheid(string naam, string gebruikersCode, int? aantal, double? lengte, double? oppervlakte, double? inhoud, IEnumerable<UittrekstaatHoeveelheid> kinderen = null)
			{
				Naam = naam;
				GebruikersCode = gebruikersCode;
				Aantal = aantal;
				Lengte = lengte;
				Oppervlakte = oppervlakte;
				Inhoud = inhoud;
				Kinderen = (kinderen ?? new List<UittrekstaatHoeveelheid>()).ToList();
			}
		}
	}
}
