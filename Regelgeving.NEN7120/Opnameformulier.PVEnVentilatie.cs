/*
 * Builds four tables for the EPG intake form: PV cells, ventilation type, tap-water distribution
 * and tap-water generator. Each method creates a TabelElement with a fixed row and column count,
 * then sets column widths, right borders and row heights. It reads only the first entry of the
 * relevant result list, or the preferred generator, and turns it into booleans. It then writes
 * rows in order through MaakTabelRij, passing each flag with its label to MaakKeuzeTekst. Cells
 * are merged only after the row holding them has been written. Border, height, style and font
 * constants come from the rest of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNia;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120
{
	///<summary>
	///Opnameformulier EPG
	///</summary>
	public partial class Opnameformulier
	{
		/// <summary>
		/// The 18 rows are one title row, two cell-type rows, seven slope rows and eight
		/// orientation rows. Only the first PV system is read, so any further systems never show on
		/// the form.
		/// </summary>
		TabelElement MaakTabelPV(EPGResultaat ResultaatEpg)
		{
			TabelElement tabel = new TabelElement(18, 5);
			tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			tabel.Randen.Alle = cTabelRandLijn;

			// Column 1, the option-text column, gets no fixed width.
			tabel.Kolommen[0].Breedte = new Eenheid(45, EenheidTypeEnum.Mm);
			tabel.Kolommen[2].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			tabel.Kolommen[3].Breedte = new Eenheid(25, EenheidTypeEnum.Mm);
			tabel.Kolommen[4].Breedte = new Eenheid(8, EenheidTypeEnum.Mm);
			foreach (var kolom in tabel.Kolommen)
			{
				kolom.Randen.Rechts = cTabelRandLijn;
			}
			foreach (var tabelRij in tabel.Rijen)
			{
				tabelRij.Hoogte = cEnkeleRijHoogte;
			}

			// These defaults apply when there is no PV system. Every option also tests pvaanwezig,
			// which then stays false, so no slope, orientation or type row is marked, including
			// for the -1 orientation placeholder.
			bool pvaanwezig = false;
			bool cristallijn = false;
			double oppAntraciet = 0;
			double oppHelling = 0;
			OrientatieEnum oriëntatie = (OrientatieEnum)(-1);
			if (ResultaatEpg.Productie.PVSystemen.Count > 0)
			{
				EPGResultaatPVSysteem pvsysteem = ResultaatEpg.Productie.PVSystemen[0];
				// Monocrystalline and multicrystalline count as crystalline. Organic cells always
				// fall to the amorphous row. Any other cell type is decided by S_PV; for example,
				// S_PV = 150 marks the crystalline row and S_PV = 100 marks the amorphous row.
				cristallijn = (pvsysteem.Celtype == ZonnestroompaneelCelTypeEnum.Monokristallijn) || (pvsysteem.Celtype == ZonnestroompaneelCelTypeEnum.Multikristallijn);
				if (!cristallijn && (pvsysteem.Celtype != ZonnestroompaneelCelTypeEnum.Organisch))
				{
					cristallijn = pvsysteem.S_PV > 120;
				}
				oppAntraciet = pvsysteem.A_PV;
				oppHelling = pvsysteem.Helling;
				oriëntatie = pvsysteem.Orientatie;
				// A system with A_PV of 0 or less counts as absent, so it leaves every option
				// unmarked.
				pvaanwezig = oppAntraciet > 0;
			}

			// Columns alternate header and standard style: label, choice, label, value, unit.
			var stijlHeader = new List<TabelCelStijl>{ cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader };
			int rij = 0;

			var sectie1Titel = new TekstElement("Fotovoltaïsche cellen (PV)", cFontKop3);
			MaakTabelRij(tabel, rij++, sectie1Titel);

			// The area value is written only in the crystalline row, through the ToString(2)
			// overload. The amorphous row's area cell stays empty even when that row is marked.
			MaakTabelRij(tabel, rij++, new List<string>{"Type",
					MaakKeuzeTekst(pvaanwezig && cristallijn, "Monokristallijn/multikristallijn(polykristallijn)"),
					"Cellen opp.",
					oppAntraciet > 0 ? oppAntraciet.ToString(2) : "",
					"m²"},
					stijlHeader);
			// rij has already been advanced, so rij - 1 is the row just written. Spanning two rows
			// lets the "Type" label cover both cell-type rows.
			tabel.Cellen[rij - 1, 0].RowSpan = 2;
			MaakTabelRij(tabel, rij++, new List<string>{ "",
					MaakKeuzeTekst(pvaanwezig && (!cristallijn), "Amorf"),
					"Cellen opp.",
					"",
					"m²"},
					stijlHeader);
			// Slopes are binned to the nearest 15 degrees with bounds 7.5 degrees either side,
			// upper bound exclusive. For example, 20 falls in [7.5, 22.5) and marks "15 gr", and
			// 37.5 marks "45 gr". The "0 gr" bin requires a slope strictly above 0.
			MaakTabelRij(tabel, rij++, new List<string>{ "Helling fotovoltaïsche cellen (0 gr = hor, 90 gr = vert)",
					MaakKeuzeTekst(pvaanwezig && oppHelling > 0 && oppHelling < 7.5, "0 gr") }, stijlHeader);
			// The slope label spans its seven bin rows, from "0 gr" down to "90 gr".
			tabel.Cellen[rij - 1, 0].RowSpan = 7;
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 7.5 && oppHelling < 22.5, "15 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 22.5 && oppHelling < 37.5, "30 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 37.5 && oppHelling < 52.5, "45 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 52.5 && oppHelling < 67.5, "60 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 67.5 && oppHelling < 82.5, "75 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oppHelling >= 82.5, "90 gr") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "Oriëntatie fotovoltaïsche cellen",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.Noord, "Noord") }, stijlHeader);
			// The orientation label spans the eight compass rows. Exactly one row is marked when
			// the orientation equals one of these eight enum members.
			tabel.Cellen[rij - 1, 0].RowSpan = 8;
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.NoordOost, "Noordoost") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.Oost, "Oost") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.ZuidOost, "Zuidoost") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.Zuid, "Zuid") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.ZuidWest, "Zuidwest") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.West, "West") }, stijlHeader);
			MaakTabelRij(tabel, rij++, new List<string> { "",
					MaakKeuzeTekst(pvaanwezig && oriëntatie == OrientatieEnum.NoordWest, "Noordwest") }, stijlHeader);
			return tabel;
		}

		/// <summary>
		/// The 11 rows are the title, A1, A2, C1, C3, C4, D1, D2, D4b, D5b and E1. Column 0 holds
		/// the system options and column 1 the year label. Column 2 holds the year bins and column
		/// 3 the current type. Columns 4 to 6 hold the WTW label, WTW presence and exchanger type.
		/// </summary>
		TabelElement MaakTabelVentilatie(EPGResultaat ResultaatEpg)
		{
			TabelElement tabel = new TabelElement(11, 7);
			tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			tabel.Randen.Alle = cTabelRandLijn;
			tabel.Kolommen[1].Breedte = new Eenheid(15, EenheidTypeEnum.Mm);
			tabel.Kolommen[2].Breedte = new Eenheid(25, EenheidTypeEnum.Mm);
			tabel.Kolommen[3].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			tabel.Kolommen[4].Breedte = new Eenheid(10, EenheidTypeEnum.Mm);
			tabel.Kolommen[5].Breedte = new Eenheid(23, EenheidTypeEnum.Mm);
			tabel.Kolommen[6].Breedte = new Eenheid(23, EenheidTypeEnum.Mm);
			foreach (var kolom in tabel.Kolommen)
			{
				kolom.Randen.Rechts = cTabelRandLijn;
			}
			foreach (var tabelRij in tabel.Rijen)
			{
				tabelRij.Randen.Onder = cTabelRandLijn;
				tabelRij.Hoogte = cDubbeleRijHoogte;
			}
			// The title and the two short A rows use single height, while the remaining rows keep
			// double height for their longer texts.
			tabel.Rijen[0].Hoogte = cEnkeleRijHoogte;
			tabel.Rijen[1].Hoogte = cEnkeleRijHoogte;
			tabel.Rijen[2].Hoogte = cEnkeleRijHoogte;

			// The -1 casts act as placeholders when no ventilation system exists, so no A, C, D or
			// E option row is marked. Only the first ventilation system is read.
			VentilatiesysteemEnum ventsysteem = (VentilatiesysteemEnum)(-1);
			VentilatieregelsysteemEnum toevoerregelsysteem = (VentilatieregelsysteemEnum)(-1);
			VentilatieregelsysteemEnum afvoerregelsysteem = (VentilatieregelsysteemEnum)(-1);
			int laagsteBouwjaar = 0;
			bool ventStroom = true;
			bool WTWaanwezig = false;
			bool tegenstroom = false;
			if (ResultaatEpg.Ventilatie.Systemen.Count > 0)
			{
				EPGResultaatVentilatieSysteem ventilatieSysteem = ResultaatEpg.Ventilatie.Systemen[0];
				ventsysteem = ventilatieSysteem.Type;
				toevoerregelsysteem = ventilatieSysteem.Toevoer;
				afvoerregelsysteem = ventilatieSysteem.Afvoer;
				// Fan year, current type and WTW data are read only for mechanical systems. For
				// natural supply and exhaust they keep their defaults.
				if (ventsysteem != (VentilatiesysteemEnum)(-1) && ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer)
				{
					// If a mechanical system has no provision marked IsVentilator, laagsteBouwjaar is 0.
					// All() returns true on an empty set.
					laagsteBouwjaar = ventilatieSysteem.Voorzieningen.Where(x => x.IsVentilator).Select(x => x.Installatiejaar).DefaultIfEmpty().Min();
					// ventStroom stays true only if every fan is marked Gelijkstroom. A single fan
					// without that mark selects "Wisselstroom" instead of "Gelijkstroom".
					ventStroom = ventilatieSysteem.Voorzieningen.Where(x => x.IsVentilator).All(x => x.Gelijkstroom);
					WTWaanwezig = ventilatieSysteem.WTWUnits.Count > 0;
					if (WTWaanwezig)
					{
						// The exchanger kind is taken from the first WTW unit by a
						// case-insensitive substring test on its type text. The result decides
						// between the HR-WTW option and the two-element option.
						tegenstroom = ventilatieSysteem.WTWUnits[0].Type.ToLower().Contains("tegenstroom");
					}
				}
			}

			var stijlVeld = new List<TabelCelStijl> { cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard, cCelStijlStandaard, cCelStijlStandaard, cCelStijlStandaard, cCelStijlStandaard };
			// stijlWTW differs from stijlVeld only in column 4, which holds the "WTW" label.
			var stijlWTW = new List<TabelCelStijl> { cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard, cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard, cCelStijlStandaard };
			int rij = 0;

			var titel = new TekstElement("Ventilatie type", cFontKop3);
			MaakTabelRij(tabel, rij++, titel);
			// A1 and A2 are both natural systems and are told apart only by whether supply control
			// is wind-pressure driven.
			bool keuze = ventsysteem == VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && toevoerregelsysteem != VentilatieregelsysteemEnum.Winddrukgestuurd;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "A1 Volledig natuurlijke ventilatie") }, stijlVeld, cFontStandaardExtraKlein);
			keuze = ventsysteem == VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && toevoerregelsysteem == VentilatieregelsysteemEnum.Winddrukgestuurd;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "A2 Volledig natuurlijke ventilatie met winddruk gestuurde toevoer roosters") }, stijlVeld,
					cFontStandaardExtraKlein);

			// C1 covers exhaust control set to hand or to unknown.
			keuze = ventsysteem == VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer && (afvoerregelsysteem == VentilatieregelsysteemEnum.Hand || afvoerregelsysteem == VentilatieregelsysteemEnum.Onbekend);
			// The year bins are <= 1980, (1980, 1985], (1985, 1990], (1990, 1998] and > 1998. For
			// example, fans installed in 1984 and 1995 give a minimum of 1984, which marks "1980 <
			// J <= 1985".
			bool keuzebouwjaar = ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && laagsteBouwjaar <= 1980;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "C1 Natuurlijke toever/mechanische afvoer, handmatige bediening"),
					"Installatie- jaar",
					MaakKeuzeTekst(keuzebouwjaar, "<= 1980"),
					MaakKeuzeTekst(ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && !ventStroom, "Wisselstroom") }, stijlVeld, cFontStandaardExtraKlein);
			// The "Installatie- jaar" label in column 1 spans the eight rows C1 through E1.
			tabel.Cellen[rij - 1, 1].RowSpan = 8;
			keuze = ventsysteem == VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer && (afvoerregelsysteem == VentilatieregelsysteemEnum.Tijdgestuurd);
			keuzebouwjaar = ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && laagsteBouwjaar > 1980 && laagsteBouwjaar <= 1985;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "C3 Natuurlijke toever/mechanische afvoer, tijdsturing"),
					"",
					MaakKeuzeTekst(keuzebouwjaar, "1980 < J <= 1985"),
					MaakKeuzeTekst(ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && ventStroom, "Gelijkstroom"),
					"" }, stijlVeld, cFontStandaardExtraKlein);
			// From the C3 row on, column 3 spans seven rows, so the "Gelijkstroom" cell covers C3
			// to E1 while "Wisselstroom" sits alone in the C1 row. Column 4 spans C3 and C4 as an
			// empty block above the WTW label.
			tabel.Cellen[rij - 1, 3].RowSpan = 7;
			tabel.Cellen[rij - 1, 4].RowSpan = 2;
			keuze = ventsysteem == VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer && (afvoerregelsysteem == VentilatieregelsysteemEnum.CO2gestuurd || afvoerregelsysteem == VentilatieregelsysteemEnum.RF);
			keuzebouwjaar = ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && laagsteBouwjaar > 1985 && laagsteBouwjaar <= 1990;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "C4 Natuurlijke toever/mechanische afvoer, CO2-sturing"),
					"",
					MaakKeuzeTekst(keuzebouwjaar, "1985 < J <= 1990"),
					"",
					"" }, stijlVeld, cFontStandaardExtraKlein);

			// D1 is keyed on supply control alone. D2 is keyed on WTW presence alone, so one
			// system can mark both rows.
			keuze = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && toevoerregelsysteem == VentilatieregelsysteemEnum.Hand;
			keuzebouwjaar = ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && laagsteBouwjaar > 1990 && laagsteBouwjaar <= 1998;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "D1 Mechanische toe- en afvoer, handmatige bediening (in hele woning)"),
					"",
					MaakKeuzeTekst(keuzebouwjaar, "1990 < J <= 1998"),
					"",
					"WTW",
					MaakKeuzeTekst(ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && !WTWaanwezig, "Geen WTW") }, stijlWTW,
					cFontStandaardExtraKlein);
			// The "WTW" label in column 4 spans the five rows D1 through E1.
			tabel.Cellen[rij - 1, 4].RowSpan = 5;
			keuze = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && WTWaanwezig;
			keuzebouwjaar = ventsysteem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer && laagsteBouwjaar > 1998;
			bool keuzewtw = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && WTWaanwezig && tegenstroom;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "D2 WTW-installatie zonder zonering en zonder sturing, handmatige bediening"),
					"",
					MaakKeuzeTekst(keuzebouwjaar, "> 1998"),
					"",
					"",
					MaakKeuzeTekst(ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && WTWaanwezig, "WTW aanwezig"),
					MaakKeuzeTekst(keuzewtw, "Tegenstroom warmtewisselaar (HR-WTW)") }, stijlWTW,
					cFontStandaardExtraKlein);
			// The "> 1998" cell and the "WTW aanwezig" cell each span the four rows D2 through E1.
			tabel.Cellen[rij - 1, 2].RowSpan = 4;
			tabel.Cellen[rij - 1, 5].RowSpan = 4;
			keuze = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && (toevoerregelsysteem == VentilatieregelsysteemEnum.Tijdgestuurd || toevoerregelsysteem == VentilatieregelsysteemEnum.CO2gestuurd || toevoerregelsysteem == VentilatieregelsysteemEnum.RF);
			// With a WTW present, exactly one exchanger option is marked, depending on the
			// "tegenstroom" test.
			keuzewtw = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && WTWaanwezig && !tegenstroom;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "D4b Centrale mechanische toevoer en mechanische afvoer met tijdsturing, of CO2-sturing voor 2 of meer zones"),
					"",
					"",
					"",
					"",
					"",
					MaakKeuzeTekst(keuzewtw, "Twee elementen warmtewisselaar") }, stijlWTW, cFontStandaardExtraKlein);
			// The two-element exchanger cell spans D4b through E1.
			tabel.Cellen[rij - 1, 6].RowSpan = 3;
			keuze = ventsysteem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer && toevoerregelsysteem == VentilatieregelsysteemEnum.Winddrukgestuurd;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze,"D5b Decentrale mechanische toevoer en mechanische afvoer, vraaggestuurd"),
					"",
					"",
					"",
					"",
					"",
					"" }, stijlWTW, cFontStandaardExtraKlein);
			// E1 is marked for the Ander system type, whatever its control settings are.
			keuze = ventsysteem == VentilatiesysteemEnum.Ander;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "E1 Natuurlijke toevoer en mechanische afvoer in combinatie met decentrale mechanische toe- en afvoer met WTW en CO2-sturing"),
					"",
					"",
					"",
					"",
					"",
					"" }, stijlWTW, cFontStandaardExtraKlein);
			return tabel;
		}
		/// <summary>
		/// The 10 rows are the title, three kitchen-length rows, four bathroom-length rows and two
		/// shower-WTW rows. Only the first delivery system is read. Without one, every length
		/// option is unmarked, but the shower-WTW rows are still filled.
		/// </summary>
		TabelElement MaakTabelTapwaterDistributie(EPGResultaatTapwaterSysteem TapSysteem)
		{
			TabelElement tabel = new TabelElement(10, 2);
			tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			tabel.Randen.Alle = cTabelRandLijn;
			tabel.Kolommen[0].Breedte = new Eenheid(70, EenheidTypeEnum.Mm);
			foreach (var kolom in tabel.Kolommen)
			{
				kolom.Randen.Rechts = cTabelRandLijn;
			}
			foreach (var rij in tabel.Rijen)
			{
				rij.Hoogte = cEnkeleRijHoogte;
			}

			EPGResultaatTapwaterAfgifte afgifte = null;
			if (TapSysteem.Afgiftesystemen.Count > 0)
			{
				afgifte = TapSysteem.Afgiftesystemen[0];
			}

			int RijIndex = 0;
			TekstElement kop3 = new TekstElement("Distributie", cFontKop3);
			// RijIndex is pre-incremented before each later row, so it already points at the row
			// just written when spans are set.
			MaakTabelRij(tabel, RijIndex, kop3);
			// The kitchen bins are [0.001, 2], (2, 6] and > 6 metres. A length below 0.001 marks
			// none of them, because the kitchen has no N.v.t. row.
			bool keuze = afgifte != null && afgifte.LeidingLengteAanrecht >= 0.001 && afgifte.LeidingLengteAanrecht <= 2;
			MaakTabelRij(tabel, ++RijIndex, "Leidinglengte naar keuken", MaakKeuzeTekst(keuze, "0-2 m"));
			tabel.Cellen[RijIndex, 0].RowSpan = 3;
			keuze = afgifte != null && afgifte.LeidingLengteAanrecht > 2 && afgifte.LeidingLengteAanrecht <= 6;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(keuze, "2-6 m"));
			keuze = afgifte != null && afgifte.LeidingLengteAanrecht > 6;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(keuze, "> 6 m"));
			// The bathroom's first bin starts strictly above 0.001 and N.v.t. requires strictly
			// below 0.001. A length of exactly 0.001 therefore marks none of the four rows.
			keuze = afgifte != null && afgifte.LeidingLengteBadkamer > 0.001 && afgifte.LeidingLengteBadkamer <= 2;
			MaakTabelRij(tabel, ++RijIndex, "Leidinglengte naar badkamer", MaakKeuzeTekst(keuze, "0-2 m"));
			tabel.Cellen[RijIndex, 0].RowSpan = 4;
			keuze = afgifte != null && afgifte.LeidingLengteBadkamer > 2 && afgifte.LeidingLengteBadkamer <= 6;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(keuze, "2-6 m"));
			keuze = afgifte != null && afgifte.LeidingLengteBadkamer > 6;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(keuze, "> 6 m"));
			keuze = afgifte != null && afgifte.LeidingLengteBadkamer < 0.001;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(keuze, "N.v.t."));
			// Any shower WTW unit counts, so exactly one of "Ja" and "Nee" is marked.
			bool wtw = TapSysteem.DoucheWTWs.Count > 0;
			MaakTabelRij(tabel, ++RijIndex, "Douchewater WTW aanwezig?", MaakKeuzeTekst(wtw, "Ja"));
			tabel.Cellen[RijIndex, 0].RowSpan = 2;
			MaakTabelRij(tabel, ++RijIndex, "", MaakKeuzeTekst(!wtw, "Nee"));

			return tabel;
		}

		/// <summary>
		/// The 14 rows are the title, three simple generator rows, six gas-keur rows, three
		/// heat-pump rows and the flow-through row. Every mark is derived from the preferred
		/// generator's Toestelnummer and Klasse.
		/// </summary>
		TabelElement MaakTabelTapwaterOpwekker(EPGResultaatTapwaterSysteem TapSysteem)
		{
			TabelElement tabel = new TabelElement(14, 5);
			tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			tabel.Randen.Alle = cTabelRandLijn;
			tabel.Kolommen[0].Breedte = new Eenheid(45, EenheidTypeEnum.Mm);
			tabel.Kolommen[2].Breedte = new Eenheid(30, EenheidTypeEnum.Mm);
			tabel.Kolommen[3].Breedte = new Eenheid(25, EenheidTypeEnum.Mm);
			tabel.Kolommen[4].Breedte = new Eenheid(15, EenheidTypeEnum.Mm);
			foreach (var kolom in tabel.Kolommen)
			{
				kolom.Randen.Rechts = cTabelRandLijn;
			}
			foreach (var tabelRij in tabel.Rijen)
			{
				tabelRij.Hoogte = cEnkeleRijHoogte;
			}
			// The first row is double height because the title text is long.
			tabel.Rijen[0].Hoogte = cDubbeleRijHoogte;

			EPGResultaatTapwaterOpwekker opwekker = Hulpfuncties.BepaalPreferenteOpwekkerTapwater(TapSysteem);
			EPGResultaatTapwaterOpwekker opwekker2 = Hulpfuncties.BepaalAdditioneleOpwekkerTapwater(TapSysteem);

			var stijlVeld = new List<TabelCelStijl> { cCelStijlStandaard, cCelStijlStandaard, cCelStijlStandaard, cCelStijlHeader, cCelStijlStandaard };
			int rij = 0;

			TekstElement kop3 = new TekstElement("Type opwekker (individueel compleet toestel, individueel samengesteld toestel; bij warmtelevering derden niet van toepassing)", cFontKop3);
			MaakTabelRij(tabel, rij++, kop3);
			// Each Toestelnummer selects one row. 8 is the boiler, 2 the geyser, 0 the unspecified
			// gas appliance, 1 and 3 to 7 the gas-keur rows, 10 to 12 the heat pump and 9 the
			// flow-through appliance.
			bool keuze = opwekker.Toestelnummer == 8;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Elektrische boiler") }, stijlVeld);
			keuze = opwekker.Toestelnummer == 2;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookte keukengeiser/badgeiser") }, stijlVeld);
			keuze = opwekker.Toestelnummer == 0;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt warmwater- of combitoestel < 70 kW (zonder nadere aanduiding)") }, stijlVeld);
			// The CW class column is filled only for the gas-keur appliances 1 and 3 to 7. An
			// unknown class is shown as CW1.
			bool gaskeur = opwekker.Toestelnummer == 1 || (opwekker.Toestelnummer >= 3 && opwekker.Toestelnummer <= 7);
			keuze = opwekker.Toestelnummer == 1;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt warmwatertoestel met Gaskeur CW"),
					"",
					"",
					"CW-klasse gastoestel",
					MaakKeuzeTekst(gaskeur && (opwekker.Klasse == CWklasseEnum.Onbekend || opwekker.Klasse == CWklasseEnum.CW1), "CW1") }, stijlVeld);
			// Merging columns 0 to 2 gives the long label room. The "CW-klasse gastoestel" label
			// in column 3 spans nine rows, covering this row through the last heat-pump row.
			tabel.Cellen[rij - 1, 0].ColSpan = 3;
			tabel.Cellen[rij - 1, 3].RowSpan = 9;
			keuze = opwekker.Toestelnummer == 3;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt warmwatertoestel met Gaskeur HRww label"),
					"",
					"",
					"",
					MaakKeuzeTekst(gaskeur && opwekker.Klasse == CWklasseEnum.CW2, "CW2") }, stijlVeld);
			tabel.Cellen[rij - 1, 0].ColSpan = 3;
			keuze = opwekker.Toestelnummer == 4;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt combitoestel met Gaskeur CW"),
					"",
					"",
					"",
					MaakKeuzeTekst(gaskeur && opwekker.Klasse == CWklasseEnum.CW3, "CW3") }, stijlVeld);
			tabel.Cellen[rij - 1, 0].ColSpan = 3;
			keuze = opwekker.Toestelnummer == 5;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt combitoestel met Gaskeur HR/CW"),
					"",
					"",
					"",
					MaakKeuzeTekst(gaskeur && opwekker.Klasse == CWklasseEnum.CW4, "CW4") }, stijlVeld);
			tabel.Cellen[rij - 1, 0].ColSpan = 3;
			keuze = opwekker.Toestelnummer == 6;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt combitoestel met Gaskeur HRww label"),
					"",
					"",
					"",
					MaakKeuzeTekst(gaskeur && opwekker.Klasse == CWklasseEnum.CW5, "CW5") }, stijlVeld);
			tabel.Cellen[rij - 1, 0].ColSpan = 3;
			keuze = opwekker.Toestelnummer == 7;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Gasgestookt (combi)toestel met micro-WKK t.b.v. de tapfunctie"),
					"",
					"",
					"",
					MaakKeuzeTekst(gaskeur && opwekker.Klasse == CWklasseEnum.CW6, "CW6") }, stijlVeld);
			tabel.Cellen[rij - 1, 0].ColSpan = 3;

			// The heat-pump row is marked for numbers 10, 11 and 12, while "Combi" is marked only
			// for 12.
			keuze = opwekker.Toestelnummer == 10 || opwekker.Toestelnummer == 11 || opwekker.Toestelnummer == 12;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Elektrische warmtepomp"),
					MaakKeuzeTekst(opwekker.Toestelnummer == 12, "Combi"),
					"",
					"",
					"" }, stijlVeld);
			// Column 0 and column 4 span the three heat-pump rows. Columns 1 and 2 merge so
			// "Combi" fills both.
			tabel.Cellen[rij - 1, 0].RowSpan = 3;
			tabel.Cellen[rij - 1, 1].ColSpan = 2;
			tabel.Cellen[rij - 1, 4].RowSpan = 3;
			// "Elektrisch (ventilatieretourlucht)" is marked for all three heat-pump numbers. Of
			// the keur options, 10 marks "Geen WP-keur" and 12 marks "Met WP-keur", while 11 marks
			// neither.
			keuze = opwekker.Toestelnummer == 10 || opwekker.Toestelnummer == 11 || opwekker.Toestelnummer == 12;
			MaakTabelRij(tabel, rij++, new List<string> {
					"",
					MaakKeuzeTekst(keuze, "Elektrisch (ventilatieretourlucht)"),
					MaakKeuzeTekst(opwekker.Toestelnummer == 10, "Geen WP-keur"),
					"",
					"" }, stijlVeld);
			// The ventilation-exhaust-air cell spans this row and the next, so both keur options
			// sit beside it.
			tabel.Cellen[rij - 1, 1].RowSpan = 2;
			MaakTabelRij(tabel, rij++, new List<string> {
					"",
					"",
					MaakKeuzeTekst(opwekker.Toestelnummer == 12, "Met WP-keur"),
					"",
					"" }, stijlVeld);
			keuze = opwekker.Toestelnummer == 9;
			MaakTabelRij(tabel, rij++, new List<string> {
					MaakKeuzeTekst(keuze, "Elektrisch doorstroom toestel") }, stijlVeld);
			return tabel;
		}
	}
}
