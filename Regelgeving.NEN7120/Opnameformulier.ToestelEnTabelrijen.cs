/*
 * Builds table elements for the recording form from an EPG result: a heating-device table whose
 * circles are filled from the first heating system and its generators, a space-heating table, and
 * a one-cell heading table. Both content tables are created at a fixed size and then filled top to
 * bottom with a running row counter through the MaakTabelRij overloads. These overloads write
 * text, cell styles and a bottom border, and stretch the last written cell across any unused
 * columns. Row and column spans are set after the row that starts them is written, so each span
 * count must match the rows written below it. MaakKeuzeTekst renders the checkboxes, and
 * GeefWoningType turns two numeric type codes into a short label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlbeNia;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
	public partial class Opnameformulier
	{
		/// <summary>
		/// Fills a 39-row, 5-column table in which each option shows a filled or empty circle. The
		/// circles depend on the first heating system (item), its first generator not flagged
		/// AdditioneelToestel (the main one) and its first flagged one (the additional one, read
		/// only in the Bijstook rows). The row count passed to the constructor must equal the rows
		/// written below, 0 through 38.
		/// </summary>
		private TabelElement MaakTabelVerwarmingToestel( EPGResultaat ResultaatEpg)
		{
			// With no systems, item and the main generator stay empty objects, so the comparisons
			// below read their properties without null checks. The additional generator stays null
			// and is tested with != null wherever it is read.
			EPGResultaatVerwarmingSysteem item = new EPGResultaatVerwarmingSysteem();
			EPGResultaatVerwarmingOpwekker ePGResultaatVerwarmingOpwekker = new EPGResultaatVerwarmingOpwekker();
			EPGResultaatVerwarmingOpwekker ePGResultaatVerwarmingOpwekker1 = null;
			if (ResultaatEpg.Verwarming.Systemen.Count > 0)
			{
				item = ResultaatEpg.Verwarming.Systemen[0];
				IEnumerable<EPGResultaatVerwarmingOpwekker> ePGResultaatVerwarmingOpwekkers = 
					from x in item.Opwekkers
					where !x.AdditioneelToestel
					select x;
				// Count() and ElementAt(0) each enumerate the query; the first match in Opwekkers
				// order wins.
				if (ePGResultaatVerwarmingOpwekkers.Count<EPGResultaatVerwarmingOpwekker>() > 0)
				{
					ePGResultaatVerwarmingOpwekker = ePGResultaatVerwarmingOpwekkers.ElementAt<EPGResultaatVerwarmingOpwekker>(0);
				}
				IEnumerable<EPGResultaatVerwarmingOpwekker> ePGResultaatVerwarmingOpwekkers1 = 
					from x in item.Opwekkers
					where x.AdditioneelToestel
					select x;
				if (ePGResultaatVerwarmingOpwekkers1.Count<EPGResultaatVerwarmingOpwekker>() > 0)
				{
					ePGResultaatVerwarmingOpwekker1 = ePGResultaatVerwarmingOpwekkers1.ElementAt<EPGResultaatVerwarmingOpwekker>(0);
				}
			}
			// 39 rows: heading (0), boiler block (1–7), micro-WKK (8–18), heat pump (19–35), WKK
			// (36–37) and Warmtelevering derden (38).
			TabelElement tabelElement = new TabelElement(39, 5)
			{
				CelSpacing = new Eenheid(0, EenheidTypeEnum.Percentage),
				Randen = { Alle = this.cTabelRandLijn }
			};
			// Column 1 keeps its default width.
			tabelElement.Kolommen[0].Breedte = new Eenheid(40, EenheidTypeEnum.Percentage);
			tabelElement.Kolommen[2].Breedte = new Eenheid(30, EenheidTypeEnum.Percentage);
			tabelElement.Kolommen[3].Breedte = new Eenheid(15, EenheidTypeEnum.Percentage);
			tabelElement.Kolommen[4].Breedte = new Eenheid(35, EenheidTypeEnum.Percentage);
			foreach (TabelKolomElement rijen in tabelElement.Kolommen)
			{
				rijen.Randen.Rechts = this.cTabelRandLijn;
			}

			foreach (TabelRijElement rijen1 in tabelElement.Rijen)
			{
				rijen1.Hoogte = this.cEnkeleRijHoogte;
			}
			// Three style patterns for the list overload of MaakTabelRij: all standard; column 2
			// as header, used under 'Distributie warmte' in rows 3–7; and column 1 as header, used
			// for labels such as 'Bijstook' and 'Vermogen'.
			List<TabelCelStijl> tabelCelStijls = new List<TabelCelStijl>()
			{
				this.cCelStijlStandaard,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard
			};
			List<TabelCelStijl> tabelCelStijls1 = new List<TabelCelStijl>()
			{
				this.cCelStijlStandaard,
				this.cCelStijlStandaard,
				this.cCelStijlHeader,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard
			};
			List<TabelCelStijl> tabelCelStijls2 = new List<TabelCelStijl>()
			{
				this.cCelStijlStandaard,
				this.cCelStijlHeader,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard,
				this.cCelStijlStandaard
			};
			int num = 0;
			TekstElement tekstElement = new TekstElement("Verwarmingstoestel", this.cFontKop3);
			// Row 0: the DocumentElement overload makes the heading span all five columns.
			this.MaakTabelRij(tabelElement, num, tekstElement);
			// Without a heating system, or without a non-additional generator, item and
			// ePGResultaatVerwarmingOpwekker keep their empty defaults (Onbekend), so no box is ticked.
			bool systeemType = item.SysteemType == VerwarmingssysteemEnum.Centraal && (ePGResultaatVerwarmingOpwekker.Energiedrager == EnergiedragerEnum.Gas || ePGResultaatVerwarmingOpwekker.Energiedrager == EnergiedragerEnum.Stookolie);
			List<string> strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Lokale gas of oliekachel")
			};
			// A single string fills column 0, and the list overload then sets its ColSpan to 5 - 0
			// = 5, so the option covers the whole row.
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			systeemType = item.SysteemType == VerwarmingssysteemEnum.Centraal && ePGResultaatVerwarmingOpwekker.Energiedrager == EnergiedragerEnum.Elektriciteit;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Elektrische verwarming")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			// toestelType is true when the main generator is any of the five boiler types, and it
			// gates the distribution and temperature options of rows 3–5. It is reassigned later
			// for the heat-pump block.
			bool toestelType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.EnkeleKetel || ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.VrKetel || ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr100Ketel || ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr104Ketel || ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr107Ketel;
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.EnkeleKetel;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Conventionele ketel of moederhaard"),
				"",
				"Distributie warmte",
				this.MaakKeuzeTekst(toestelType && item.SysteemType == VerwarmingssysteemEnum.Lucht, "Lucht")
			};
			// Four strings, so the list overload already gives cell 3 a ColSpan of 5 - 3 = 2. Cell
			// 2 ('Distributie warmte') then spans rows 3–7 vertically.
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls1);
			tabelElement.Cellen[num, 0].ColSpan = 2;
			tabelElement.Cellen[num, 2].RowSpan = 5;
			tabelElement.Cellen[num, 3].ColSpan = 2;
			// Aanvoertemperatuur is lowered before the IsNullOrWhiteSpace test below; a null value
			// is treated as empty here.
			bool flag = (ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur ?? "").ToLower().Contains("lt");
			bool flag1 = false;
			// Values without 'lt' or 'ht' are read as a limit: flag (low temperature) is set
			// unless the text contains '<= 70', and flag1 (very low) is set when it names 45, 35,
			// 40 or 30. For example, '<= 55' gives flag true and flag1 false, and '<= 40' gives
			// both true. '<= 70' gives both false, so the HT option is ticked. A text containing
			// 'ht' but not 'lt' also leaves both false.
			if (!string.IsNullOrWhiteSpace(ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur) && !ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("lt") && !ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("ht"))
			{
				flag = !ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("<= 70");
				flag1 = (ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("<= 45") || ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("<= 35") || ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("<= 40") ? true : ePGResultaatVerwarmingOpwekker.Aanvoertemperatuur.ToLower().Contains("<= 30"));
			}
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.VrKetel;
			// The electronic-ignition entry starts with a literal letter O rather than a
			// MaakKeuzeTekst circle, so it never shows as ticked.
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "VR ketel"),
				"O Elektronische ontsteking",
				"",
				this.MaakKeuzeTekst(toestelType && item.SysteemType == VerwarmingssysteemEnum.Water, "Water"),
				this.MaakKeuzeTekst(toestelType && !flag && !flag1, "HT: Tgem > 50 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls1);
			// 'Water' in column 3 covers rows 4–7, below the two-column 'Lucht' cell of row 3.
			tabelElement.Cellen[num, 3].RowSpan = 4;
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr100Ketel;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "HR100 ketel"),
				"",
				"",
				"",
				this.MaakKeuzeTekst(toestelType & flag, "LT: Tgem <= 50 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls1);
			tabelElement.Cellen[num, 0].ColSpan = 2;
			// The LT cell in column 4 covers rows 5–7, and rows 5–7 also join columns 0 and 1 for
			// the boiler name.
			tabelElement.Cellen[num, 4].RowSpan = 3;
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr104Ketel;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "HR104 ketel"),
				"",
				"",
				"",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls1);
			tabelElement.Cellen[num, 0].ColSpan = 2;
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.Hr107Ketel;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "HR107 ketel"),
				"",
				"",
				"",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls1);
			tabelElement.Cellen[num, 0].ColSpan = 2;
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.MicroWkk;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Micro-WKK"),
				this.MaakKeuzeTekst(systeemType && ePGResultaatVerwarmingOpwekker.HReLabel, "Met HRE-label")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			// Row 8 opens the micro-WKK block, and its name cell spans 11 rows, 8 through 18. The
			// two strings here with all-standard styles make column 1 span 5 - 1 = 4 columns.
			tabelElement.Cellen[num, 0].RowSpan = 11;
			strs = new List<string>()
			{
				"",
				this.MaakKeuzeTekst(systeemType && !ePGResultaatVerwarmingOpwekker.HReLabel, "Zonder HRE-label")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			strs = new List<string>()
			{
				"",
				"Vermogen micro-WKK (thermisch) [kW]",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// Double height for the power row, whose value cell (column 2, stretched over 3
			// columns) is written empty.
			tabelElement.Rijen[num].Hoogte = this.cDubbeleRijHoogte;
			// N.v.t. under Bijstook is ticked only for a micro-WKK main generator without an
			// additional generator.
			bool flag2 = systeemType && ePGResultaatVerwarmingOpwekker1 == null;
			strs = new List<string>()
			{
				"",
				"Bijstook",
				this.MaakKeuzeTekst(flag2, "N.v.t.")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// The 'Bijstook' label covers rows 11–16, and the 'Gas' cell written on row 12 covers
			// rows 12–16 through the RowSpan set after it.
			tabelElement.Cellen[num, 1].RowSpan = 6;
			bool flag3 = systeemType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.EnkeleKetel;
			// Gas is ticked for any additional generator of a micro-WKK without reading its
			// Energiedrager. The boiler rows below compare the additional generator's ToestelType.
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(systeemType && ePGResultaatVerwarmingOpwekker1 != null, "Gas"),
				this.MaakKeuzeTekst(flag3, "CR-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			tabelElement.Cellen[num, 2].RowSpan = 5;
			flag3 = systeemType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.VrKetel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag3, "VR-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag3 = systeemType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr100Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag3, "HR100-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag3 = systeemType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr104Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag3, "HR104-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag3 = systeemType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr107Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag3, "HR107-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// The temperature rows reuse systeemType, still true only for a micro-WKK main
			// generator, together with the same flag and flag1 as the boiler block.
			strs = new List<string>()
			{
				"",
				"Wateraanvoertemperatuur",
				this.MaakKeuzeTekst(systeemType & !flag & !flag1, "HT: Tgem > 50 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			tabelElement.Cellen[num, 1].RowSpan = 2;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(systeemType & flag, "LT: Tgem <= 50 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// toestelType now means a heat-pump main generator, air or water. Every option in rows
			// 19–35 is gated by it, except the two Aandrijving choices, which compare ToestelType
			// directly.
			toestelType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.WarmtepompLucht || ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.WarmtepompWater;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(toestelType, "Warmtepomp"),
				"Aandrijving WP",
				this.MaakKeuzeTekst(ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.WarmtepompWater, "Gas")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// The heat-pump name cell spans rows 19–35 (17 rows), and 'Aandrijving WP' covers rows
			// 19 and 20.
			tabelElement.Cellen[num, 0].RowSpan = 17;
			tabelElement.Cellen[num, 1].RowSpan = 2;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.WarmtepompLucht, "Elektrisch")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			strs = new List<string>()
			{
				"",
				"Vermogen WP [kW]",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			strs = new List<string>()
			{
				"",
				this.MaakKeuzeTekst(toestelType && ePGResultaatVerwarmingOpwekker.Warmtepompkeur, "Met WP-keur")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			strs = new List<string>()
			{
				"",
				this.MaakKeuzeTekst(toestelType && !ePGResultaatVerwarmingOpwekker.Warmtepompkeur, "Geen WP-keur")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls);
			strs = new List<string>()
			{
				"",
				"Bron",
				this.MaakKeuzeTekst(toestelType && ePGResultaatVerwarmingOpwekker.WarmtepompBron == WarmtepompTypeEnum.Bodemwater, "Bodem")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// 'Bron' covers the three source rows 24–26, each of which compares WarmtepompBron.
			tabelElement.Cellen[num, 1].RowSpan = 3;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(toestelType && ePGResultaatVerwarmingOpwekker.WarmtepompBron == WarmtepompTypeEnum.Grond, "Grondwater/aquifer")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(toestelType && ePGResultaatVerwarmingOpwekker.WarmtepompBron == WarmtepompTypeEnum.Buitenlucht, "Buitenlucht")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// Unlike the micro-WKK block, this Bijstook list has an Elektrisch row and decides Gas
			// from the additional generator's Energiedrager.
			bool flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 == null;
			strs = new List<string>()
			{
				"",
				"Bijstook",
				this.MaakKeuzeTekst(flag4, "N.v.t.")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// The 'Bijstook' label covers rows 27–33, and the Gas cell written on row 29 covers
			// rows 29–33.
			tabelElement.Cellen[num, 1].RowSpan = 7;
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.Energiedrager == EnergiedragerEnum.Elektriciteit;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(flag4, "Elektrisch")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.EnkeleKetel;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.Energiedrager == EnergiedragerEnum.Gas, "Gas"),
				this.MaakKeuzeTekst(flag4, "CR-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			tabelElement.Cellen[num, 2].RowSpan = 5;
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.VrKetel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag4, "VR-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr100Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag4, "HR100-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr104Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag4, "HR104-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			flag4 = toestelType && ePGResultaatVerwarmingOpwekker1 != null && ePGResultaatVerwarmingOpwekker1.ToestelType == VerwarmingstoestelEnum.Hr107Ketel;
			strs = new List<string>()
			{
				"",
				"",
				"",
				this.MaakKeuzeTekst(flag4, "HR107-ketel")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// Heat pumps use two levels from the same flags: LT when flag is set without flag1,
			// and ZLT when flag1 is set. With '<= 40' both flags are true, so only ZLT is ticked.
			strs = new List<string>()
			{
				"",
				"Wateraanvoertemperatuur",
				this.MaakKeuzeTekst(toestelType & flag & !flag1, "LT: 45 gr C < Taanv <= 55 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			tabelElement.Cellen[num, 1].RowSpan = 2;
			strs = new List<string>()
			{
				"",
				"",
				this.MaakKeuzeTekst(toestelType & flag1, "ZLT: Taanv <= 45 gr C")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// systeemType is recomputed with the same MicroWkk test, so the WKK option matches the
			// micro-WKK one.
			systeemType = ePGResultaatVerwarmingOpwekker.ToestelType == VerwarmingstoestelEnum.MicroWkk;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Gebouwgebonden warmtekracht (WKK)"),
				"Vermogen WKK (elektrisch) [kW]",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			tabelElement.Cellen[num, 0].RowSpan = 2;
			strs = new List<string>()
			{
				"",
				"Vermogen WKK (thermisch) [kW]",
				""
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			// Last row (38): a single string spans all five columns.
			systeemType = item.SysteemType == VerwarmingssysteemEnum.WarmteleveringOpAfstand;
			strs = new List<string>()
			{
				this.MaakKeuzeTekst(systeemType, "Warmtelevering derden")
			};
			this.MaakTabelRij(tabelElement, (num = num + 1), strs, tabelCelStijls2);
			return tabelElement;
		}

		/// <summary>
		/// Five rows by two columns: heading, three choice rows and a footnote row. 'Collectief' is
		/// ticked when the first system is not Individueel; with no systems, count stays false and
		/// 'Individueel' is ticked. 'Warmtelevering derden' is ticked when the first generator's
		/// Energiedrager is Overig.
		/// </summary>
		private TabelElement MaakTabelRuimteverwarming( EPGResultaat ResultaatEpg)
		{
			bool count = false;
			bool energiedrager = false;
			if (ResultaatEpg.Verwarming.Systemen.Count > 0)
			{
				count = !ResultaatEpg.Verwarming.Systemen[0].Individueel;
				if (ResultaatEpg.Verwarming.Systemen[0].Opwekkers.Count > 0)
				{
					energiedrager = ResultaatEpg.Verwarming.Systemen[0].Opwekkers[0].Energiedrager == EnergiedragerEnum.Overig;
				}
			}
			TabelElement tabelElement = new TabelElement(5, 2)
			{
				CelSpacing = new Eenheid(0, EenheidTypeEnum.Percentage),
				Randen = { Alle = this.cTabelRandLijn }
			};
			tabelElement.Kolommen[0].Breedte = new Eenheid(50, EenheidTypeEnum.Percentage);
			tabelElement.Kolommen[0].Randen.Rechts = this.cTabelRandLijn;
			foreach (TabelRijElement rijen in tabelElement.Rijen)
			{
				rijen.Hoogte = this.cEnkeleRijHoogte;
			}
			int num = 0;
			TekstElement tekstElement = new TekstElement("Ruimteverwarming", this.cFontKop3);
			this.MaakTabelRij(tabelElement, num, tekstElement);
			MaakTabelRij(tabelElement, (num = num + 1), "Type verwarming", MaakKeuzeTekst(!count, "Individueel"));
			// The 'Type verwarming' label spans the three choice rows 1–3, whose own column-0
			// cells hold a single space.
			tabelElement.Cellen[num, 0].RowSpan = 3;
			MaakTabelRij(tabelElement, (num = num + 1), " ", MaakKeuzeTekst(count, "Collectief"));
			MaakTabelRij(tabelElement, (num = num + 1), " ", MaakKeuzeTekst(energiedrager, "Warmtelevering derden (1)"));
			this.VoegVoetnootToe(tabelElement, (num = num + 1), 1, "Indien hier gekozen is voor warmtelevering derden dan hieronder bij 'verwarmingstoestel' ook 'warmtelevering derden' opgeven.", 7);
			return tabelElement;
		}

		/// <summary>
		/// One-cell heading table with a fixed 8 % row height, the heading background colour, the
		/// heading cell style and the Kop2 font.
		/// </summary>
		private TabelElement MaakTabelKop( string Titel)
		{
			TabelElement tabelElement = new TabelElement(1, 1)
			{
				Randen = { 
					Alle = this.cTabelRandLijn
				}
			};
			tabelElement.Rijen[0].Hoogte = new Eenheid(8, EenheidTypeEnum.Percentage);
			tabelElement.Rijen[0].AchtergrondKleur = this.cAchtergrondkleurKop;
			tabelElement.Cellen[0, 0].Stijl = this.cCelStijlKop;
			tabelElement.Cellen[0, 0].Inhoud = new TekstElement(Titel, this.cFontKop2);
			return tabelElement;
		}

		/// <summary>
		/// Wraps the text in a TekstElement with its default font and hands it to the
		/// DocumentElement overload.
		/// </summary>
		private void MaakTabelRij( TabelElement TabelInhoud,  int Rij,  string Header)
		{
			this.MaakTabelRij(TabelInhoud, Rij, new TekstElement(Header));
		}

		/// <summary>
		/// Heading row: content goes into column 0, which then spans every column, and cells 1 to
		/// count - 1 are removed so the row keeps a single cell. Only column 0 gets a style,
		/// because the other styles are passed as null.
		/// </summary>
		private void MaakTabelRij( TabelElement TabelInhoud,  int Rij,  DocumentElement CelInhoud)
		{
			TabelInhoud.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			TabelInhoud.Cellen[Rij, 0].Inhoud = CelInhoud;
			this.ZetOpmaakTabelRij(TabelInhoud, Rij, this.cCelStijlHeader, null, null, null);

			int count = TabelInhoud.Kolommen.Count;
			if (count > 1)
			{
				TabelInhoud.Cellen[Rij, 0].ColSpan = count;
				for (int i = 1; i < count; i++)
				{
					TabelInhoud.Cellen.RemoveAt(Rij, i);
				}
			}
		}

		/// <summary>
		/// Label plus one value: column 1 takes the remaining count - 1 columns (1 in the
		/// two-column space-heating table, 4 in a five-column one), and cells from 2 on are
		/// removed.
		/// </summary>
		private void MaakTabelRij( TabelElement TabelInhoud,  int Rij,  string Header, string Kolom)
		{
			TabelInhoud.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			TabelInhoud.Cellen[Rij, 0].Inhoud = new TekstElement(Header);
			TabelInhoud.Cellen[Rij, 1].Inhoud = new TekstElement(Kolom);
			this.ZetOpmaakTabelRij(TabelInhoud, Rij, this.cCelStijlHeader, this.cCelStijlStandaard, null, null);

			int count =  TabelInhoud.Kolommen.Count;
			if (count > 2)
			{
				TabelInhoud.Cellen[Rij, 1].ColSpan =  count - 1;
				for (int i = 2; i < count; i++)
				{
					TabelInhoud.Cellen.RemoveAt(Rij, i);
				}
			}
		}

		/// <summary>
		/// Same pattern for two values: column 2 spans count - 2 columns, and cells from 3 on are
		/// removed.
		/// </summary>
		private void MaakTabelRij( TabelElement TabelInhoud,  int Rij,  string Header,  string Kolom1,  string Kolom2)
		{
			TabelInhoud.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			TabelInhoud.Cellen[Rij, 0].Inhoud = new TekstElement(Header);
			TabelInhoud.Cellen[Rij, 1].Inhoud = new TekstElement(Kolom1);
			TabelInhoud.Cellen[Rij, 2].Inhoud = new TekstElement(Kolom2);
			this.ZetOpmaakTabelRij(TabelInhoud, Rij, this.cCelStijlHeader, this.cCelStijlStandaard, this.cCelStijlStandaard, null);

			int count =  TabelInhoud.Kolommen.Count;
			if (count > 3)
			{
				TabelInhoud.Cellen[Rij, 2].ColSpan = count -2;
				for (int i = 3; i < count; i++)
				{
					TabelInhoud.Cellen.RemoveAt(Rij, i);
				}
			}
		}

		/// <summary>
		/// Three values: column 3 spans count - 3 columns, and cells from 4 on are removed.
		/// </summary>
		private void MaakTabelRij( TabelElement TabelInhoud,  int Rij,  string Header,  string Kolom1,  string Kolom2,  string Kolom3)
		{
			TabelInhoud.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			TabelInhoud.Cellen[Rij, 0].Inhoud = new TekstElement(Header);
			TabelInhoud.Cellen[Rij, 0].Stijl = this.cCelStijlHeader;
			TabelInhoud.Cellen[Rij, 1].Inhoud = new TekstElement(Kolom1);
			TabelInhoud.Cellen[Rij, 2].Inhoud = new TekstElement(Kolom2);
			TabelInhoud.Cellen[Rij, 3].Inhoud = new TekstElement(Kolom3);
			this.ZetOpmaakTabelRij(TabelInhoud, Rij, this.cCelStijlHeader, this.cCelStijlStandaard, this.cCelStijlStandaard, this.cCelStijlStandaard);

			int count =  TabelInhoud.Kolommen.Count;
			if (count > 4)
			{
				TabelInhoud.Cellen[Rij, 3].ColSpan = count - 3;
				for (int i = 4; i < count; i++)
				{
					TabelInhoud.Cellen.RemoveAt(Rij, i);
				}
			}
		}

		/// <summary>
		/// Writes one cell per string, left to right, each with the style at the same index. When
		/// there are more strings than styles, only the bottom border is written. The last written
		/// cell is stretched to the right edge; for example, 3 strings in a 5-column table give
		/// cell 2 a ColSpan of 5 - 2 = 3. Unlike the fixed-argument overloads, this one does not
		/// remove the covered cells.
		/// </summary>
		private void MaakTabelRij( TabelElement Tabel,  int Rij,  List<string> Kolommen,  List<TabelCelStijl> Stijlen)
		{
			Tabel.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			if (Kolommen.Count <= Stijlen.Count)
			{
				for (int i = 0; i < Kolommen.Count; i++)
				{
					Tabel.Cellen[Rij, i].Inhoud = new TekstElement(Kolommen[i]);
					Tabel.Cellen[Rij, i].Stijl = Stijlen[i];
				}

				int count =  Tabel.Kolommen.Count;
				if (count > Kolommen.Count)
				{
					Tabel.Cellen[Rij, Kolommen.Count - 1].ColSpan =  count - (Kolommen.Count - 1);
				}
			}
		}

		/// <summary>
		/// Same as the previous overload, with every cell's text set in the given font.
		/// </summary>
		private void MaakTabelRij( TabelElement Tabel,  int Rij,  List<string> Kolommen,  List<TabelCelStijl> Stijlen,  Font Lettertype)
		{
			Tabel.Rijen[Rij].Randen.Onder = this.cTabelRandLijn;
			if (Kolommen.Count <= Stijlen.Count)
			{
				for (int i = 0; i < Kolommen.Count; i++)
				{
					Tabel.Cellen[Rij, i].Inhoud = new TekstElement(Kolommen[i], Lettertype);
					Tabel.Cellen[Rij, i].Stijl = Stijlen[i];
				}

				int count =  Tabel.Kolommen.Count;
				if (count > Kolommen.Count)
				{
					Tabel.Cellen[Rij, Kolommen.Count - 1].ColSpan =  count - (Kolommen.Count - 1);
				}
			}
		}

		/// <summary>
		/// Writes a two-option group on the two rows after Rij and leaves Rij on the second. With
		/// Rij = 3, rows 4 and 5 are written and Rij returns as 5. The label spans both rows, so
		/// the second row's column-0 cell is removed after being written.
		/// </summary>
		private void MaakTabelKeuzeRij( TabelElement TabelInhoud,  ref int Rij,  string Header,  string Keuze1,  string Keuze2)
		{
			Rij = Rij + 1;
			this.MaakTabelRij(TabelInhoud, Rij, Header, Keuze1);
			TabelInhoud.Cellen[Rij, 0].RowSpan = 2;
			this.MaakTabelRij(TabelInhoud,  (Rij = Rij + 1),  " ", Keuze2);
			TabelInhoud.Cellen.RemoveAt( Rij, 0);
		}

		/// <summary>
		/// Extends the two-option group to three rows. rij remembers the group's first row, so its
		/// label span can be raised to 3 after the inner call has advanced Rij. With Rij = 3, rows
		/// 4–6 are written and Rij returns as 6.
		/// </summary>
		private void MaakTabelKeuzeRij( TabelElement TabelInhoud,  ref int Rij,  string Header,  string Keuze1,  string Keuze2,  string Keuze3)
		{
			int rij =  Rij + 1;
			this.MaakTabelKeuzeRij(TabelInhoud, ref Rij, Header, Keuze1, Keuze2);
			TabelInhoud.Cellen[rij, 0].RowSpan = 3;
			this.MaakTabelRij(TabelInhoud,  (Rij = Rij + 1),  " ", Keuze3);
			TabelInhoud.Cellen.RemoveAt( Rij, 0);
		}

		/// <summary>
		/// Gives a filled circle when ticked and an empty one when not, with a space between circle
		/// and text only for non-blank text. MaakKeuzeTekst(true, "Gas") gives "● Gas", and
		/// MaakKeuzeTekst(false) gives "○".
		/// </summary>
		private string MaakKeuzeTekst( bool Aangevinkt,  string Tekst = null)
		{
			return string.Format("{0}{1}{2}", (Aangevinkt ? "●" : "○"), (string.IsNullOrWhiteSpace(Tekst) ? "" : " "), Tekst);
		}

		/// <summary>
		/// Applies up to four styles to columns 0–3 of one row; a null style leaves that cell's
		/// current style in place.
		/// </summary>
		private void ZetOpmaakTabelRij( TabelElement Tabel,  int Rij,  TabelCelStijl StijlHeader,  TabelCelStijl StijlKolom1,  TabelCelStijl StijlKolom2,  TabelCelStijl StijlKolom3 = null)
		{
			if (StijlHeader != null && Tabel.Rijen.Count > 0)
			{
				Tabel.Cellen[Rij, 0].Stijl = StijlHeader;
			}
			if (StijlKolom1 != null && Tabel.Rijen.Count > 1)
			{
				Tabel.Cellen[Rij, 1].Stijl = StijlKolom1;
			}
			if (StijlKolom2 != null && Tabel.Rijen.Count > 2)
			{
				Tabel.Cellen[Rij, 2].Stijl = StijlKolom2;
			}
			if (StijlKolom3 != null && Tabel.Rijen.Count > 3)
			{
				Tabel.Cellen[Rij, 3].Stijl = StijlKolom3;
			}
		}

		/// <summary>
		/// Returns an empty string unless Hoofdtype is 1–8. Otherwise the number is kept and, for
		/// Hoofdtype 4–7, a letter chosen by Subtype is appended; Subtypes outside 1–8 add nothing.
		/// </summary>
		public static string GeefWoningType( int Hoofdtype,  int Subtype)
		{
			string str = "";
			if (Hoofdtype > 0 && Hoofdtype < 9)
			{
				string str1 = Hoofdtype.ToString();
				string str2 = "";
				// Hoofdtype 2 with Subtype 10 is printed as "8" without a letter; Hoofdtype 2 with
				// any other Subtype gives "2".
				if (Hoofdtype == 2 && Subtype == 10)
				{
					str1 = "8";
				}
				else
				{
					if (Hoofdtype >= 4 && Hoofdtype <= 7)
					{
						// Subtypes 1–6 map to a–f, so (5, 3) gives "5c".
						switch (Subtype)
						{
							case 1:
							{
								str2 = "a";
								break;
							}
							case 2:
							{
								str2 = "b";
								break;
							}
							case 3:
							{
								str2 = "c";
								break;
							}
							case 4:
							{
								str2 = "d";
								break;
							}
							case 5:
							{
								str2 = "e";
								break;
							}
							case 6:
							{
								str2 = "f";
								break;
							}
							// Subtypes 7 and 8 give g and h only for Hoofdtype 7. For Hoofdtypes
							// 4–6 they give d and a, so (6, 7) gives "6d" and (4, 8) gives "4a".
							case 7:
							{
								str2 = (Hoofdtype == 7 ? "g" : "d");
								break;
							}
							case 8:
							{
								str2 = (Hoofdtype == 7 ? "h" : "a");
								break;
							}
						}
					}
					else if (Hoofdtype == 8)
					{
						// Hoofdtype 8 always becomes "7i", whatever the Subtype.
						str1 = "7";
						str2 = "i";
					}
				}
				str = string.Concat(str1, str2);
			}
			return str;
		}
	}
}
