/*
 * Builds two chapters of an intake form as document elements: general dwelling data (chapter 2)
 * and structural data (chapter 3). Each chapter is appended to the passed Document in the order it
 * is created. Every table is a TabelElement whose row and column counts are fixed when it is
 * constructed. A running row counter fills it through MaakTabelRij and styles it with
 * ZetOpmaakTabelRij, so the rows written must fit the count given to the constructor. Choice lists
 * use one row per option: MaakKeuzeTekst marks the option that matches the project data, building
 * result or calculation zone, and RowSpan merges the label cells beside those rows.
 */
using System;
using System.Linq;
using AlbeNia;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120
{
	public partial class Opnameformulier
	{
		/// <summary>
		/// Appends chapter 2 to Formulier, made of three tables. The first is a choice table for
		/// dwelling type, years, construction type and roof; the second holds floor area; the third
		/// holds building dimensions. Dwelling type and years come from project data, construction
		/// type and floor area from Rekenzone, and roof, storey choice and dimensions from
		/// GebouwResultaat.
		/// </summary>
		private void MaakHoofdstukWoning(Document Formulier, EPGResultaatGebouw GebouwResultaat, EPGRekenzone Rekenzone)
		{
			HoofdstukElement Hoofdstuk = new HoofdstukElement
			{
				PaginaInstelling = cPaginaInstellingen
			};

			
			// The heading is followed by two blank lines, and the same blank pair comes before
			// every later table in this chapter.
			Hoofdstuk.Elementen.Add(MaakTabelKop("2. Algemene woninggegevens"));
			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);

			// The 28 rows are laid out as: 0-19 dwelling type (4 single-family and 16 multi-family
			// options), 20-21 build and renovation year, 22-24 construction type, 25-27 roof type.
			// Adding or removing an option means changing this count and the RowSpan values below
			// together.
			var TabelAlgVlakdelen = new TabelElement(28, 3);
			TabelAlgVlakdelen.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			TabelAlgVlakdelen.Randen.Alle = cTabelRandLijn;
			TabelAlgVlakdelen.Kolommen[0].Breedte = new Eenheid(35, EenheidTypeEnum.Mm);
			TabelAlgVlakdelen.Kolommen[1].Breedte = new Eenheid(40, EenheidTypeEnum.Mm);
			TabelAlgVlakdelen.Kolommen[0].Randen.Rechts = cTabelRandLijn;
			TabelAlgVlakdelen.Kolommen[1].Randen.Rechts = cTabelRandLijn;
			
			// Every row gets the single row height before any content is written.
			foreach (TabelRijElement Rij in TabelAlgVlakdelen.Rijen)
			{
				Rij.Hoogte = cEnkeleRijHoogte;
			}

			int RijNummer = 0;
			MaakTabelRij(TabelAlgVlakdelen, RijNummer, "Woningtype", "Eengezinswoningen", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 1, "Vrijstaande woning"));
			ZetOpmaakTabelRij(TabelAlgVlakdelen, RijNummer, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard);
			// Column 0 'Woningtype' spans the 20 dwelling type rows 0-19, and column 1
			// 'Eengezinswoningen' spans rows 0-3. That is why the following rows pass empty
			// strings for these merged cells.
			TabelAlgVlakdelen.Cellen[RijNummer, 0].RowSpan = 20;
			TabelAlgVlakdelen.Cellen[RijNummer, 1].RowSpan = 4;
			RijNummer++;

			// GebouwType 2 is split by subtype: subtype 10 ticks '2 onder 1 kap' and subtype 9
			// ticks 'Rijwoning hoek'. Type 2 with any other subtype ticks neither row.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(
				ProjectGegevens.GebouwGegevens.GebouwType == 2 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 10, "2 onder 1 kap"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(
				ProjectGegevens.GebouwGegevens.GebouwType == 2 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 9, "Rijwoning hoek"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(
				ProjectGegevens.GebouwGegevens.GebouwType == 3, "Rijwoning tussen"));
			// All eight single-storey apartment rows share one test: GebouwType 4, 5, 7 or 8
			// combined with a specific GebouwSubtype. For example, type 7 with subtype 5 ticks
			// only this 'Tussen midden' row.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer, "", "Meergezinswoningen", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 5, "Appartement met 1 woonlaag - Tussen midden"));
			ZetOpmaakTabelRij(TabelAlgVlakdelen, RijNummer, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard);
			// Column 1 'Meergezinswoningen' spans rows 4-19, covering the eight single-storey and
			// eight multi-storey apartment options.
			TabelAlgVlakdelen.Cellen[RijNummer, 1].RowSpan = 16;
			RijNummer++;

			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 6, "Appartement met 1 woonlaag - Tussen vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 4, "Appartement met 1 woonlaag - Tussen dak"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 7, "Appartement met 1 woonlaag - Tussen dak vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 2, "Appartement met 1 woonlaag - Hoek midden"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 3, "Appartement met 1 woonlaag - Hoek vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 1, "Appartement met 1 woonlaag - Hoek dak"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst((
				ProjectGegevens.GebouwGegevens.GebouwType == 4 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 5 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 7 ||
				ProjectGegevens.GebouwGegevens.GebouwType == 8) &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 8, "Appartement met 1 woonlaag - Hoek dak vloer"));
			// Multi-storey apartments use GebouwType 6 with the same subtype numbers as the
			// single-storey rows, so subtype 5 again ticks 'Tussen midden', here in the
			// multi-storey group.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 5, "Appartement met meerdere woonlagen - Tussen midden"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 6, "Appartement met meerdere woonlagen - Tussen vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 4, "Appartement met meerdere woonlagen - Tussen dak"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 7, "Appartement met meerdere woonlagen - Tussen dak vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 2, "Appartement met meerdere woonlagen - Hoek midden"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 3, "Appartement met meerdere woonlagen - Hoek vloer"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 1, "Appartement met meerdere woonlagen - Hoek dak"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", "", MaakKeuzeTekst(ProjectGegevens.GebouwGegevens.GebouwType == 6 &&
				ProjectGegevens.GebouwGegevens.GebouwSubtype == 8, "Appartement met meerdere woonlagen - Hoek dak vloer"));
			// From row 20 on, the dwelling type merge has ended, so column 0 carries a label again
			// and each row passes only a label and a value.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "Bouwjaar", mProjectGegevens.GebouwGegevens.Bouwjaar);
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "Renovatiejaar", mProjectGegevens.GebouwGegevens.Renovatiejaar);
			// The construction type rows 22-24 tick the option equal to Rekenzone.Bouwtype. Column
			// 0 spans all three rows, so the next two rows pass an empty label.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer, "Opname: Bouwtype", MaakKeuzeTekst(Rekenzone.Bouwtype == NEN7120Data.BouwtypeEnum.TraditioneelGemengdZwaar, "Traditioneel/gemengd zwaar"));
			TabelAlgVlakdelen.Cellen[RijNummer, 0].RowSpan = 3;
			RijNummer++;
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", MaakKeuzeTekst(Rekenzone.Bouwtype == NEN7120Data.BouwtypeEnum.GemengdLicht, "Gemengd licht"));
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", MaakKeuzeTekst(Rekenzone.Bouwtype == NEN7120Data.BouwtypeEnum.VolledigHoutskeletbouw, "Volledig houtskelet"));

			// This is true for GebouwType 4 through 8, which covers both apartment groups above:
			// 4, 5, 7 and 8 for single-storey and 6 for multi-storey.
			var iAppartement =
				ProjectGegevens.GebouwGegevens.GebouwType >= 4 &&
				ProjectGegevens.GebouwGegevens.GebouwType <= 8;

			// Both sloped roof variants, with or without a roof structure, tick the same 'Hellend'
			// option.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer, "Type dak", MaakKeuzeTekst(
				GebouwResultaat.Daktype == DaktypeEnum.HellendDakZonderDakopbouw ||
				GebouwResultaat.Daktype == DaktypeEnum.HellendDakMetDakopbouw,
				"Hellend"));
			TabelAlgVlakdelen.Cellen[RijNummer, 0].RowSpan = 3;
			RijNummer++;
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", MaakKeuzeTekst(
				GebouwResultaat.Daktype == DaktypeEnum.Plat,
				"Plat"));
			// 'Geen' is ticked only when the integer value of Daktype is -1 and the dwelling is
			// not an apartment. For an apartment, this row stays unticked even with that value.
			MaakTabelRij(TabelAlgVlakdelen, RijNummer++, "", MaakKeuzeTekst(!iAppartement && (int)GebouwResultaat.Daktype == -1, "Geen"));
			
			Hoofdstuk.Elementen.Add(TabelAlgVlakdelen);

			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
			// The table has six rows by three columns: a heading row, four numbered storeys and
			// one row for further storeys. Each storey row holds a label, a value and the unit m².
			var TabelVerdiepingen = new TabelElement(6, 3);
			TabelVerdiepingen.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			TabelVerdiepingen.Randen.Alle = cTabelRandLijn;
			TabelVerdiepingen.Kolommen[0].Breedte = new Eenheid(50, EenheidTypeEnum.Mm);
			TabelVerdiepingen.Kolommen[2].Breedte = new Eenheid(50, EenheidTypeEnum.Mm);
			TabelVerdiepingen.Kolommen[0].Randen.Rechts = cTabelRandLijn;
			TabelVerdiepingen.Kolommen[1].Randen.Rechts = cTabelRandLijn;
			foreach (TabelRijElement Rij in TabelVerdiepingen.Rijen)
			{
				Rij.Hoogte = cEnkeleRijHoogte;
			}

			RijNummer = 0;
			var txtGbo = new TekstElement("Gebruiksoppervlakte", cFontKop3);
			MaakTabelRij(TabelVerdiepingen, RijNummer, txtGbo);
			// The whole Rekenzone floor area goes into a single row. It appears on the first
			// storey unless Verdieping is MeerDanVier, in which case it moves to 'Overige
			// bouwlagen'. The second to fourth storey rows are always left empty.
			MaakTabelRij(TabelVerdiepingen, ++RijNummer, "1e bouwlaag woning", GebouwResultaat.Verdieping != VerdiepingEnum.MeerDanVier ? Rekenzone.Gebruiksoppervlakte.ToStringOpp() : string.Empty, "m²");
			ZetOpmaakTabelRij(TabelVerdiepingen, RijNummer, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			MaakTabelRij(TabelVerdiepingen, ++RijNummer, "2e bouwlaag woning", string.Empty, "m²");
			ZetOpmaakTabelRij(TabelVerdiepingen, RijNummer, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			MaakTabelRij(TabelVerdiepingen, ++RijNummer, "3e bouwlaag woning", string.Empty, "m²");
			ZetOpmaakTabelRij(TabelVerdiepingen, RijNummer, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			MaakTabelRij(TabelVerdiepingen, ++RijNummer, "4e bouwlaag woning", string.Empty, "m²");
			ZetOpmaakTabelRij(TabelVerdiepingen, RijNummer, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			MaakTabelRij(TabelVerdiepingen, ++RijNummer, "Overige bouwlagen", GebouwResultaat.Verdieping == VerdiepingEnum.MeerDanVier ? Rekenzone.Gebruiksoppervlakte.ToStringOpp() : string.Empty, "m²");
			ZetOpmaakTabelRij(TabelVerdiepingen, RijNummer, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			Hoofdstuk.Elementen.Add(TabelVerdiepingen);

			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk.Elementen.Add(LeegElement.LegeRegel);
			// The table has six rows by four columns: a heading, three dimension rows sharing a
			// label in column 0, and two yes/no rows for the front wall.
			var TabelGeveltypes = new TabelElement(6, 4);
			TabelGeveltypes.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			TabelGeveltypes.Randen.Alle = cTabelRandLijn;
			TabelGeveltypes.Kolommen[0].Breedte = new Eenheid(50, EenheidTypeEnum.Mm);
			TabelGeveltypes.Kolommen[1].Breedte = new Eenheid(25, EenheidTypeEnum.Mm);
			TabelGeveltypes.Kolommen[3].Breedte = new Eenheid(50, EenheidTypeEnum.Mm);
			TabelGeveltypes.Kolommen[0].Randen.Rechts = cTabelRandLijn;
			TabelGeveltypes.Kolommen[1].Randen.Rechts = cTabelRandLijn;
			TabelGeveltypes.Kolommen[2].Randen.Rechts = cTabelRandLijn;
			foreach (TabelRijElement Rij in TabelGeveltypes.Rijen)
			{
				Rij.Hoogte = cEnkeleRijHoogte;
			}

			RijNummer = 0;
			var txtWaa = new TekstElement("Woningen in appartementencomplexen", cFontKop3);
			MaakTabelRij(TabelGeveltypes, RijNummer, txtWaa);
			// Column 0 'Gebouwafmetingen' is given a span of three rows here, so the width and
			// height rows pass an empty first cell.
			MaakTabelRij(TabelGeveltypes, ++RijNummer, "Gebouwafmetingen",  "Lengte", GebouwResultaat.Lengte.ToString(2), "m");
			ZetOpmaakTabelRij(TabelGeveltypes, RijNummer, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			TabelGeveltypes.Cellen[RijNummer, 0].RowSpan = 3;
			MaakTabelRij(TabelGeveltypes, ++RijNummer, "", "Breedte", GebouwResultaat.Breedte.ToString(2), "m");
			ZetOpmaakTabelRij(TabelGeveltypes, RijNummer, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			MaakTabelRij(TabelGeveltypes, ++RijNummer, "", "Hoogte", GebouwResultaat.Hoogte.ToString(2), "m");
			ZetOpmaakTabelRij(TabelGeveltypes, RijNummer, cCelStijlHeader, cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader);
			// The conditions for 'Ja' and 'Nee' are complementary, so exactly one of the two rows
			// is passed a true flag. Column 0 spans both rows.
			MaakTabelRij(TabelGeveltypes, ++RijNummer, "Voorzetgevel aanwezig", MaakKeuzeTekst(GebouwResultaat.Geveltype == GeveltypeEnum.VoorzetGevel, "Ja"));
			TabelGeveltypes.Cellen[RijNummer, 0].RowSpan = 2;
			MaakTabelRij(TabelGeveltypes, ++RijNummer, "", MaakKeuzeTekst(GebouwResultaat.Geveltype != GeveltypeEnum.VoorzetGevel, "Nee"));
			Hoofdstuk.Elementen.Add(TabelGeveltypes);

			// The chapter is added to the form only after all three tables are in it.
			Formulier.Elementen.Add(Hoofdstuk);
		}
		/// <summary>
		/// Appends chapter 3 as four HoofdstukElements in a fixed order: floor and crawl space;
		/// wall against ground, sloped roof and thatched roof; flat roof and wall against outside
		/// air; panel, glazing and door. Each table comes from its own builder method, and the
		/// order of the Add calls here decides the order in the form.
		/// </summary>
		private void MaakHoofdstukBouwkundig(Document Formulier, EPGRekenzone RekenZone, EPGResultaat ResultaatEpg)
		{
			HoofdstukElement Hoofdstuk0 = new HoofdstukElement
			{
				PaginaInstelling = cPaginaInstellingen
			};
			// Only the first of the four chapters carries the '3. Bouwkundig' heading; the other
			// three continue it with the same page settings.
			Hoofdstuk0.Elementen.Add(MaakTabelKop("3. Bouwkundig"));
			Hoofdstuk0.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk0.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk0.Elementen.Add(MaakTabelVloer(RekenZone));
			Hoofdstuk0.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk0.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk0.Elementen.Add(MaakTabelKruipruimte(RekenZone));
			Formulier.Elementen.Add(Hoofdstuk0);

			HoofdstukElement Hoofdstuk1 = new HoofdstukElement
			{
				PaginaInstelling = cPaginaInstellingen
			};
			Hoofdstuk1.Elementen.Add(MaakTabelWandGrond(RekenZone));
			Hoofdstuk1.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk1.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk1.Elementen.Add(MaakTabelHellendDak(RekenZone));
			Hoofdstuk1.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk1.Elementen.Add(LeegElement.LegeRegel);
			// The thatched roof table is the only builder here that takes no calculation zone.
			Hoofdstuk1.Elementen.Add(MaakTabelRietenDak());
			Formulier.Elementen.Add(Hoofdstuk1);

			HoofdstukElement Hoofdstuk2 = new HoofdstukElement
			{
				PaginaInstelling = cPaginaInstellingen
			};
			Hoofdstuk2.Elementen.Add(MaakTabelPlatDak(RekenZone));
			Hoofdstuk2.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk2.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk2.Elementen.Add(MaakTabelWandLucht(RekenZone));
			Formulier.Elementen.Add(Hoofdstuk2);

			HoofdstukElement Hoofdstuk3 = new HoofdstukElement
			{
				PaginaInstelling = cPaginaInstellingen
			};
			Hoofdstuk3.Elementen.Add(MaakTabelPaneel(RekenZone));
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk3.Elementen.Add(MaakTabelBeglazing(RekenZone));
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk3.Elementen.Add(MaakTabelDeur(RekenZone));
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Hoofdstuk3.Elementen.Add(LeegElement.LegeRegel);
			Formulier.Elementen.Add(Hoofdstuk3);
		}
		
		/// <summary>
		/// Builds the door table in this order: a heading row, two header rows, one row per door in
		/// the zone, blank filler rows up to row 6, then three footnote rows.
		/// </summary>
		private TabelElement MaakTabelDeur(EPGRekenzone Rekenzone)
		{
			// A construction counts as a door when its type is 'Deur' or its name contains 'deur'
			// in any letter case, and only when its area A is positive. A door with zero area is
			// left out entirely. When the type test fails, ToLower is called on Naam, so Naam must
			// not be null for such constructions.
			var kozijnen = Rekenzone.Constructies.Where(x =>
				(x.ConstructieType == "Deur" || x.Naam.ToLower().Contains("deur")) && x.A > 0);

			// The row count is at least 6 for heading, headers and doors, plus 3 for the
			// footnotes. With two doors, Max(6, 5) + 3 = 9; with five doors, Max(6, 8) + 3 = 11,
			// and the footnotes land on rows 8-10.
			var Tabel = new TabelElement(Math.Max(6, kozijnen.Count() + 3) + 3, 7);
			Tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);
			Tabel.Randen.Alle = cTabelRandLijn;
			Tabel.Kolommen[1].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			Tabel.Kolommen[2].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			Tabel.Kolommen[3].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			Tabel.Kolommen[4].Breedte = new Eenheid(20, EenheidTypeEnum.Mm);
			Tabel.Kolommen[5].Breedte = new Eenheid(15, EenheidTypeEnum.Mm);
			Tabel.Kolommen[6].Breedte = new Eenheid(30, EenheidTypeEnum.Mm);

			// Every column, the last one included, gets a right border, and every row gets a
			// bottom border.
			foreach (var Kolom in Tabel.Kolommen)
			{
				Kolom.Randen.Rechts = cTabelRandLijn;
			}

			foreach (var Rij in Tabel.Rijen)
			{
				Rij.Hoogte = cEnkeleRijHoogte;
				Rij.Randen.Onder = cTabelRandLijn;
			}

			int rijNummer = 0;
			var kopElement = new TekstElement("Deur (1)", cFontKop3);
			MaakTabelRij(Tabel, rijNummer, kopElement);

			rijNummer++;
			// Columns 0-4 span both header rows. Column 5 'Kwaliteitsverklaring' spans columns 5-6
			// in the first header row, and the second header row splits it into U-waarde and
			// Nummer.
			Tabel.Cellen[rijNummer, 0].Inhoud = new TekstElement("Naam bouwdeel", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 0].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 0].RowSpan = 2;
			Tabel.Cellen[rijNummer, 1].Inhoud = new TekstElement("Oppervlakte [m²]", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 1].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 1].RowSpan = 2;
			Tabel.Cellen[rijNummer, 2].Inhoud = new TekstElement("Type deur (2)", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 2].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 2].RowSpan = 2;
			Tabel.Cellen[rijNummer, 3].Inhoud = new TekstElement("Begrenzing (3)", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 3].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 3].RowSpan = 2;
			Tabel.Cellen[rijNummer, 4].Inhoud = new TekstElement("Oriëntatie", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 4].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 4].RowSpan = 2;
			Tabel.Cellen[rijNummer, 5].Inhoud = new TekstElement("Kwaliteitsverklaring", cFontStandaardKlein);
			Tabel.Cellen[rijNummer, 5].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer, 5].ColSpan = 2;
			Tabel.Cellen[rijNummer + 1, 5].Inhoud = new TekstElement("U-waarde", cFontStandaardKlein);
			Tabel.Cellen[rijNummer + 1, 5].Stijl = cCelStijlHeader;
			Tabel.Cellen[rijNummer + 1, 6].Inhoud = new TekstElement("Nummer", cFontStandaardKlein);
			Tabel.Cellen[rijNummer + 1, 6].Stijl = cCelStijlHeader;
			// Door rows start at row 3, below the heading and the two header rows.
			rijNummer += 2;

			foreach (var kozijn in kozijnen)
			{
				string u = string.Empty;
				string documentnummer = string.Empty;

				// The U-value and document number are filled in only when the door has a non-blank
				// name and ZoekGelijkwaardigheidsverklaring returns a 'u-waarde' declaration for
				// that name. Otherwise both cells hold empty text.
				if (!string.IsNullOrWhiteSpace(kozijn.U.ToString()) && !string.IsNullOrWhiteSpace(kozijn.Naam))
				{
					Gelijkwaardigheidsverklaring uWaardeVerklaring = ZoekGelijkwaardigheidsverklaring("u-waarde", kozijn.Naam);
					if (uWaardeVerklaring != null)
					{
						u = kozijn.U.ToString();
						documentnummer = uWaardeVerklaring.Documentnummer;
					}
				}
				Tabel.Rijen[rijNummer].Hoogte = cEnkeleRijHoogte;
				Tabel.Cellen[rijNummer, 0].Inhoud = new TekstElement(kozijn.Naam, cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 1].Inhoud = new TekstElement(kozijn.A.ToString(2), cFontStandaardKlein);
				// The door type follows Rc: 0.12 or lower gives B, anything higher gives A. For
				// example, Rc 0.10 gives B and Rc 1.0 gives A, matching footnote 2 where A is an
				// insulated door and B an uninsulated one.
				Tabel.Cellen[rijNummer, 2].Inhoud = new TekstElement(kozijn.Rc <= 0.12 ? "B" : "A", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 3].Inhoud = new TekstElement(GeefAfkortingBegrenzing(kozijn.Begrenzing), cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 4].Inhoud = new TekstElement(kozijn.Orientatie.ToShortString(), cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 5].Inhoud = new TekstElement(u, cFontStandaardKlein);
				// The document number uses the extra small font, unlike the other cells in the
				// row.
				Tabel.Cellen[rijNummer, 6].Inhoud = new TekstElement(documentnummer, cFontStandaardExtraKlein);
				rijNummer++;
			}

			// Pads with blank rows up to row 6 so at least three door rows appear. With one door,
			// rows 4 and 5 are filled with a single space; with three or more doors the loop does
			// not run.
			for (; rijNummer < 6; rijNummer++)
			{
				Tabel.Rijen[rijNummer].Hoogte = cEnkeleRijHoogte;
				Tabel.Cellen[rijNummer, 0].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 1].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 2].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 3].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 4].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 5].Inhoud = new TekstElement(" ", cFontStandaardKlein);
				Tabel.Cellen[rijNummer, 6].Inhoud = new TekstElement(" ", cFontStandaardKlein);
			}

			// The three footnotes go on consecutive rows directly after the last door or filler
			// row, using the space reserved by the + 3 in the row count. They are numbered 1 to 3
			// to match the markers in 'Deur (1)', 'Type deur (2)' and 'Begrenzing (3)'.
			VoegVoetnootToe(Tabel, rijNummer, 1, "Voor een deur met lichtdoorlatende delen geldt dat de deur beschouwd moet worden als raam als de oppervlakte van de lichtdoorlatende delen groter is of gelijk aan 65% van de totale oppervlakte van de deur inclusief kozijn.", 7);
			VoegVoetnootToe(Tabel, rijNummer += 1, 2, "Type deur, keuze uit: A: geïsoleerde deur, B: ongeïsoleerde deur.",4);
			VoegVoetnootToe(Tabel, rijNummer += 1, 3, "Begrenzing: buitenlucht of water (BW), naastliggende onverwarmde ruimte (NO), serre of atrium (SA), balkonafdichting (BA).",4);
			
			
			return Tabel;
		}
	}
}
