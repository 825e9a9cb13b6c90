/*
 * Builds two report layouts on a RegelgevingRapport: an eBuddy consumption forecast and an energy
 * performance report. Each top-level method writes chapters in a fixed order and calls helpers
 * that open a table with a header row, add data rows, add a closing total or average row, mark its
 * cells bold and then close the table. Monthly arrays use index 0 for the year total or average
 * and indices 1 to 12 for the months, whose labels come from cEPGMaand[ii - 1]. Both reports share
 * the building and installation chapters, which are built from one VerzamelGegevensRapport result
 * per run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Regelgeving.Rapportage;
using Regelgeving.NEN7120Data;
using DhGebouwModel;
using CYMELIA.RegelgevingDienst;
using Regelgeving.Common;
using Regelgeving.Ventilatie;

namespace Regelgeving.NEN7120
{
	public partial class Berekening
	{
		// ----------------------------------------------------------------------
		// ------------------------ eBuddy rapport ------------------------------
		// ----------------------------------------------------------------------

		private void MaakRapportEBuddy(RegelgevingRapport Rapport, IEzieUitvoer Totalen)
		{
			// The chapter order here is the order in which sections appear in the output. The
			// eBuddy results and climate table come first, followed by costs, consumption,
			// building data, installations and detailed results.
			Rapport.NieuwHoofdstuk("eBuddy berekening");

			Rapport.TekstRegel("voorspelling energieverbruik volgens eBuddy versie " + GeefEpgVersie());
			Rapport.LegeRegel();
			MaakRapportEBuddyResultaten(Rapport, Totalen);
			Rapport.LegeRegel();
			MaakRapportKlimaatgegevens(Rapport);

			Rapport.NieuwHoofdstuk("Kosten");
			Rapport.LegeRegel();
			MaakRapportEBuddyKosten(Rapport, Totalen);

			Rapport.NieuwHoofdstuk("Verbruiksgegevens");
			Rapport.LegeRegel();
			MaakRapportEBuddyVerbruik(Rapport);

			// The building data is gathered once and the same object is passed to every building
			// table below. Unlike MaakRapportEPG, this method does not copy the zones into
			// mResultaat.
			EPGResultaatGebouw Gebouwgegevens = VerzamelGegevensRapport();

			Rapport.NieuwHoofdstuk("Bouwkundige gegevens");
			Rapport.LegeRegel();
			MaakTabelGebouwgegevens(Rapport, Gebouwgegevens);
			Rapport.LegeRegel();
			MaakTabelKlimatiseringszones(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelRekenzones(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelSchillen(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelBelemmeringen(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelKoudebruggen(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.NieuwHoofdstuk("Installatie gegevens");
			Rapport.LegeRegel();
			MaakRapportVerwarmingssysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportTapwatersysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportKoelsysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportVentilatiesysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportVerlichtingssysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportZonnecollectorSysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportPVsysteem(Rapport);
			Rapport.NieuwHoofdstuk("Uitgebreide rekenresultaten");
			Rapport.LegeRegel();
			MaakUitgebreidRapportVerwarming(Rapport);
			Rapport.LegeRegel();
			MaakUitgebreidRapportKoeling(Rapport);
			// Page breaks come before the tap water and heat loss sections, while the other
			// sections are separated by an empty line.
			Rapport.NieuwePagina();
			MaakUitgebreidRapportTapwater(Rapport);
			Rapport.LegeRegel();
			MaakUitgebreidRapportTransmissie(Rapport);
			Rapport.NieuwePagina();
			MaakUitgebreidRapportWarmteverlies(Rapport);
		}

		private void MaakRapportKlimaatgegevens(RegelgevingRapport Rapport)
		{
			// The first header cell shows the climate file name without folder or extension, so a
			// path ending in "klimaat.dat" becomes "klimaat".
			string fileName = Path.GetFileNameWithoutExtension(mKlimaatBestand);
			List<string> cellWaarden = new List<string>();

			cellWaarden = new List<string>();
			cellWaarden.Add("\n" + fileName + "\n ");
			cellWaarden.Add("buiten\ntemperatuur\n[°C]");
			cellWaarden.Add("binnen\ntemperatuur\n[°C]");
			cellWaarden.Add("opvallende\nzonnestraling\n[W/m²]");
			Rapport.NieuweTabel("Klimaatgegevens", cellWaarden);
			// Month rows read indices 1 to 12 of the climate arrays, and index 0 is left for the
			// average row written after the loop.
			for (int ii = 1; ii <= 12; ii++)
			{
				// vul de cel waarden
				cellWaarden = new List<string>();
				cellWaarden.Add(cEPGMaand[ii - 1]);
				cellWaarden.Add(mKlimaatData.Buitentemperatuur[ii].ToString(1));
				// An indoor temperature of zero or below is shown as "-" rather than as a number,
				// both in the month rows and in the average row.
				cellWaarden.Add(mKlimaatData.Binnentemperatuur[ii] <= 0 ? "-" : mKlimaatData.Binnentemperatuur[ii].ToString(1));
				cellWaarden.Add(mKlimaatData.OpvallendeZonnestraling[ii].ToString(0));
				Rapport.NieuweTabelRij(cellWaarden);
			} // for
			cellWaarden = new List<string>();
			cellWaarden.Add("gemiddeld");
			cellWaarden.Add(mKlimaatData.Buitentemperatuur[0].ToString(1));
			cellWaarden.Add(mKlimaatData.Binnentemperatuur[0] <= 0 ? "-" : mKlimaatData.Binnentemperatuur[0].ToString(1));
			cellWaarden.Add(mKlimaatData.OpvallendeZonnestraling[0].ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			// The four bold calls follow the average row, one for each of the table's four
			// columns.
			Rapport.MaakCelBold(0);
			Rapport.MaakCelBold(1);
			Rapport.MaakCelBold(2);
			Rapport.MaakCelBold(3);
			Rapport.SluitTabel();
		}

		private void MaakRapportEBuddyKosten(RegelgevingRapport Rapport, IEzieUitvoer Totalen)
		{
			// The gas and external energy columns depend only on the year totals at index 0. A
			// total of zero or less drops both the fixed and the variable column for that carrier,
			// in the header and in every row.
			bool aardgas = Totalen.Aardgas[0].Gas_tot > 0;
			bool externeEnergie = Totalen.ExterneEnergie[0].EL_tot > 0;
			List<string> cellWaarden = new List<string>();

			// Headers and rows are built under the same aardgas and externeEnergie conditions, so
			// each row has as many cells as the header. With both carriers present, the table has
			// nine columns.
			cellWaarden.Add("\n\n ");
			if (aardgas)
			{
				cellWaarden.Add("vast\naardgas\n[€]");
				cellWaarden.Add("variabel\naardgas\n[€]");
			}
			cellWaarden.Add("vast\nelektriciteit\n[€]");
			cellWaarden.Add("variabel\nelektriciteit\n[€]");
			if (externeEnergie)
			{
				cellWaarden.Add("vast\nwarmte\n[€]");
				cellWaarden.Add("variabel\nwarmte\n[€]");
			}
			cellWaarden.Add("vast\nwater\n[€]");
			cellWaarden.Add("variabel\nwater\n[€]");
			Rapport.NieuweTabel("Kosten per maand", cellWaarden);
			for (int ii = 1; ii <= 12; ii++)
			{
				// vul de cel waarden
				cellWaarden = new List<string>();
				cellWaarden.Add(cEPGMaand[ii - 1]);
				if (aardgas)
				{
					// Each carrier gets a constant monthly fixed amount and a variable amount
					// equal to that month's quantity times a constant factor. For example, 100 m³
					// of gas gives 100 × 0.6519 = 65.19.
					cellWaarden.Add((14.5075).ToString(2));
					cellWaarden.Add((Totalen.Aardgas[ii].Gas_tot_m3 * 0.6519).ToString(2));
				}
				cellWaarden.Add((19.482499999999998).ToString(2));
				cellWaarden.Add((Totalen.Elektriciteit[ii].Elek_tot_kWh * 0.2287).ToString(2));
				if (externeEnergie)
				{
					cellWaarden.Add((28.566666666666666).ToString(2));
					cellWaarden.Add((Totalen.ExterneEnergie[ii].EL_tot_GJ * 19.69).ToString(2));
				}
				cellWaarden.Add((4.795).ToString(2));
				cellWaarden.Add((Totalen.Water[ii] * 1.19).ToString(2));
				Rapport.NieuweTabelRij(cellWaarden);
			} // for
			cellWaarden = new List<string>();
			// The fixed amounts in the total row are twelve times the monthly ones, for example
			// 14.5075 × 12 = 174.09 and 19.4825 × 12 = 233.79. The variable totals apply the same
			// factors to the year quantities at index 0.
			cellWaarden.Add(TOTAALNAAM);
			if (aardgas)
			{
				cellWaarden.Add((174.09).ToString(2));
				cellWaarden.Add((Totalen.Aardgas[0].Gas_tot_m3 * 0.6519).ToString(2));
			}
			cellWaarden.Add((233.79).ToString(2));
			cellWaarden.Add((Totalen.Elektriciteit[0].Elek_tot_kWh * 0.2287).ToString(2));
			if (externeEnergie)
			{
				cellWaarden.Add((342.8).ToString(2));
				cellWaarden.Add((Totalen.ExterneEnergie[0].EL_tot_GJ * 19.69).ToString(2));
			}
			cellWaarden.Add((57.54).ToString(2));
			cellWaarden.Add((Totalen.Water[0] * 1.19).ToString(2));
			Rapport.NieuweTabelRij(cellWaarden);
			// Nine bold calls follow the total row, one for each column index from 0 to 8.
			Rapport.MaakCelBold(0);
			Rapport.MaakCelBold(1);
			Rapport.MaakCelBold(2);
			Rapport.MaakCelBold(3);
			Rapport.MaakCelBold(4);
			Rapport.MaakCelBold(5);
			Rapport.MaakCelBold(6);
			Rapport.MaakCelBold(7);
			Rapport.MaakCelBold(8);
			Rapport.SluitTabel();
			// ==========================================================
			cellWaarden = new List<string>();
			// This second table lists quantities in each carrier's own unit with one decimal. All
			// five carriers always appear here, whatever their totals are.
			cellWaarden.Add("\n\n ");
			cellWaarden.Add("\naardgas\n[m³]");
			cellWaarden.Add("\nelektriciteit\n[kWh]");
			cellWaarden.Add("externe\nenergie\n[GJ]");
			cellWaarden.Add("biomassa/\nhout\n[kg]");
			cellWaarden.Add("\nstookolie\n[l]");
			Rapport.NieuweTabel("Verbruik per energiedrager per maand", cellWaarden);
			for (int ii = 1; ii <= 12; ii++)
			{
				cellWaarden = new List<string>();
				cellWaarden.Add(cEPGMaand[ii - 1]);
				cellWaarden.Add(Totalen.Aardgas[ii].Gas_tot_m3.ToString(1));
				cellWaarden.Add(Totalen.Elektriciteit[ii].Elek_tot_kWh.ToString(1));
				cellWaarden.Add(Totalen.ExterneEnergie[ii].EL_tot_GJ.ToString(1));
				cellWaarden.Add(Totalen.BiomassaHout[ii].Bio_tot_kg.ToString(1));
				cellWaarden.Add(Totalen.Stookolie[ii].Olie_tot_l.ToString(1));
				Rapport.NieuweTabelRij(cellWaarden);
			} // for
			cellWaarden = new List<string>();
			cellWaarden.Add(TOTAALNAAM);
			cellWaarden.Add(Totalen.Aardgas[0].Gas_tot_m3.ToString(1));
			cellWaarden.Add(Totalen.Elektriciteit[0].Elek_tot_kWh.ToString(1));
			cellWaarden.Add(Totalen.ExterneEnergie[0].EL_tot_GJ.ToString(1));
			cellWaarden.Add(Totalen.BiomassaHout[0].Bio_tot_kg.ToString(1));
			cellWaarden.Add(Totalen.Stookolie[0].Olie_tot_l.ToString(1));
			Rapport.NieuweTabelRij(cellWaarden);
			Rapport.MaakCelBold(0);
			Rapport.MaakCelBold(1);
			Rapport.MaakCelBold(2);
			Rapport.MaakCelBold(3);
			Rapport.MaakCelBold(4);
			Rapport.MaakCelBold(5);
			Rapport.SluitTabel();
		}

		private void MaakRapportEBuddyResultaten(RegelgevingRapport Rapport, IEzieUitvoer Totalen)
		{
			List<string> cellWaarden = new List<string>();

			// Five carrier columns follow the label column, and every value is a year figure taken
			// from index 0 and rounded to whole MJ.
			cellWaarden.Add("\n\n ");
			cellWaarden.Add("\naardgas\n[MJ]");
			cellWaarden.Add("\nelektriciteit\n[MJ]");
			cellWaarden.Add("externe\nenergie\n[MJ]");
			cellWaarden.Add("biomassa/\nhout\n[MJ]");
			cellWaarden.Add("\nstookolie\n[MJ]");
			Rapport.NieuweTabel("Totaalverbruik per energiedrager", cellWaarden);
			// A single-cell row, made bold, serves as the heading for the consumption rows below
			// it.
			Rapport.NieuweTabelRij("ENERGIEVERBRUIK");
			Rapport.MaakCelBold(0);
			cellWaarden = new List<string>();
			cellWaarden.Add("Verwarming, E;H");
			cellWaarden.Add(Totalen.Aardgas[0].E_H.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].E_H.ToString(0));
			cellWaarden.Add(Totalen.ExterneEnergie[0].E_H.ToString(0));
			cellWaarden.Add(Totalen.BiomassaHout[0].E_H.ToString(0));
			cellWaarden.Add(Totalen.Stookolie[0].E_H.ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("- hulpenergie, E;H;aux");
			// Auxiliary energy for heating reads E_H_aux for gas and oil but W_H_aux for
			// electricity. External energy and biomass have no value here and show "-".
			cellWaarden.Add(Totalen.Aardgas[0].E_H_aux.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].W_H_aux.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Stookolie[0].E_H_aux.ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("Warm tapwater, E;W");
			cellWaarden.Add(Totalen.Aardgas[0].E_W.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].E_W.ToString(0));
			cellWaarden.Add(Totalen.ExterneEnergie[0].E_W.ToString(0));
			cellWaarden.Add(Totalen.BiomassaHout[0].E_W.ToString(0));
			cellWaarden.Add(Totalen.Stookolie[0].E_W.ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("- hulpenergie, E;W;aux");
			// For tap water and cooling, only electricity has an auxiliary value, so the other
			// four carriers show "-".
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].W_W_aux.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("Koeling, E;C");
			cellWaarden.Add(Totalen.Aardgas[0].E_C.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].E_C.ToString(0));
			cellWaarden.Add(Totalen.ExterneEnergie[0].E_C.ToString(0));
			cellWaarden.Add(Totalen.BiomassaHout[0].E_C.ToString(0));
			cellWaarden.Add(Totalen.Stookolie[0].E_C.ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("- hulpenergie, E;C;aux");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].W_C_aux.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			// Summer comfort, fans, lighting and other use are electricity-only rows, so every
			// other carrier column shows "-".
			cellWaarden.Add("Zomercomfort, E;SC");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].E_SC.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("Ventilatoren, E;V");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].E_V.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("Verlichting, E;L");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].E_L.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			// Cooking has values for gas and electricity only.
			cellWaarden.Add("Koken, E;cook");
			cellWaarden.Add(Totalen.Aardgas[0].E_cook.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].E_cook.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			cellWaarden.Add("Overig, E;nEPus;el");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].E_nEPus_el.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			// Two empty rows separate the consumption block from the production block.
			Rapport.LegeTabelRij();
			Rapport.LegeTabelRij();
			Rapport.NieuweTabelRij("ENERGIEPRODUCTIE");
			Rapport.MaakCelBold(0);
			cellWaarden = new List<string>();
			cellWaarden.Add("Elektriciteit, E;pr;el");
			cellWaarden.Add("-");
			cellWaarden.Add(Totalen.Elektriciteit[0].E_pr_el.ToString(0));
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			cellWaarden.Add("-");
			Rapport.NieuweTabelRij(cellWaarden);
			cellWaarden = new List<string>();
			// The total row uses each carrier's own *_tot field rather than adding up the rows
			// shown above.
			cellWaarden.Add(TOTAALNAAM);
			cellWaarden.Add(Totalen.Aardgas[0].Gas_tot.ToString(0));
			cellWaarden.Add(Totalen.Elektriciteit[0].Elek_tot.ToString(0));
			cellWaarden.Add(Totalen.ExterneEnergie[0].EL_tot.ToString(0));
			cellWaarden.Add(Totalen.BiomassaHout[0].Bio_tot.ToString(0));
			cellWaarden.Add(Totalen.Stookolie[0].Olie_tot.ToString(0));
			Rapport.NieuweTabelRij(cellWaarden);
			Rapport.MaakCelBold(0);
			Rapport.MaakCelBold(1);
			Rapport.MaakCelBold(2);
			Rapport.MaakCelBold(3);
			Rapport.MaakCelBold(4);
			Rapport.MaakCelBold(5);
			Rapport.SluitTabel();
		}

		/// <summary>
		/// Maak rapport verbruiksgegevens
		/// </summary>
		private void MaakRapportEBuddyVerbruik(RegelgevingRapport Rapport)
		{
			// Nothing is written when the report is null or when there are no eBuddy zones. Each
			// zone then adds up to three tables, and only for those lists that have entries.
			if (Rapport != null && mEBuddyRekenzones.Count > 0)
			{
				foreach (Guid key in mEBuddyRekenzones.Keys)
				{
					EBuddyRekenzone ez = mEBuddyRekenzones[key];
					if (ez.WarmteProducenten.Count > 0)
					{
						Rapport.LegeRegel();
						List<string> cellWaarden = new List<string>();
						cellWaarden.Add("\nomschrijving");
						cellWaarden.Add("\ngebruik");
						cellWaarden.Add("\n ");
						cellWaarden.Add("\nvermogen");
						cellWaarden.Add("\npercentage");
						cellWaarden.Add("interne\nwarmte");
						// The heat table has six columns: description, two usage cells, power,
						// percentage and internal heat.
						Rapport.NieuweTabel("Interne warmte", cellWaarden);
						foreach (EBuddyVerbruiker vb in ez.WarmteProducenten)
						{
							cellWaarden = new List<string>();
							cellWaarden.Add(vb.Omschrijving);
							cellWaarden.Add(vb.Gebruik1);
							cellWaarden.Add(vb.Gebruik2);
							cellWaarden.Add(vb.Vermogen);
							cellWaarden.Add(vb.Percentage);
							cellWaarden.Add(vb.Verbruik);
							Rapport.NieuweTabelRij(cellWaarden);
						}
						cellWaarden = new List<string>();
						cellWaarden.Add(TOTAALNAAM);
						cellWaarden.Add("");
						cellWaarden.Add("");
						cellWaarden.Add("");
						cellWaarden.Add("");
						// The heat total is read from mRekenzones with the same Guid key, so that
						// collection must hold an entry for every eBuddy zone key. The value is
						// formatted with one decimal, for example 412.34 becomes "412.3 W".
						cellWaarden.Add(string.Format("{0:f1} W", mRekenzones[key].InterneWarmteWoning));
						Rapport.NieuweTabelRij(cellWaarden);
						Rapport.MaakCelBold(0);
						Rapport.MaakCelBold(5);
						Rapport.SluitTabel();
					}
					if (ez.ElektraVerbruikers.Count > 0)
					{
						Rapport.LegeRegel();
						List<string> cellWaarden = new List<string>();
						cellWaarden.Add("\nomschrijving");
						cellWaarden.Add("\ngebruik");
						cellWaarden.Add("\n ");
						cellWaarden.Add("\nvermogen");
						cellWaarden.Add("\nverbruik");
						// The electricity and water tables have five columns and drop the
						// percentage column.
						Rapport.NieuweTabel("Elektriciteitsverbruik", cellWaarden);
						foreach (EBuddyVerbruiker vb in ez.ElektraVerbruikers)
						{
							cellWaarden = new List<string>();
							cellWaarden.Add(vb.Omschrijving);
							cellWaarden.Add(vb.Gebruik1);
							cellWaarden.Add(vb.Gebruik2);
							cellWaarden.Add(vb.Vermogen);
							cellWaarden.Add(vb.Verbruik);
							Rapport.NieuweTabelRij(cellWaarden);
						}
						{
							cellWaarden = new List<string>();
							cellWaarden.Add(TOTAALNAAM);
							cellWaarden.Add("");
							cellWaarden.Add("");
							cellWaarden.Add("");
							// The total adds regular and cooking electricity, for example 2500.0 +
							// 180.26 gives "2680.3 kWh/jaar".
							cellWaarden.Add(string.Format("{0:f1} kWh/jaar", ez.VerbruikElektra + ez.VerbruikElektraKook));
							Rapport.NieuweTabelRij(cellWaarden);
							Rapport.MaakCelBold(0);
							Rapport.MaakCelBold(4);
							Rapport.SluitTabel();
						}
					}
					if (ez.WaterVerbruikers.Count > 0)
					{
						Rapport.LegeRegel();
						List<string> cellWaarden = new List<string>();
						cellWaarden.Add("\nomschrijving");
						cellWaarden.Add("\ngebruik");
						cellWaarden.Add("\n ");
						cellWaarden.Add("\n ");
						cellWaarden.Add("\nverbruik");
						// The fourth header here is blank, yet each row still fills that column
						// with vb.Vermogen.
						Rapport.NieuweTabel("Waterverbruik", cellWaarden);
						foreach (EBuddyVerbruiker vb in ez.WaterVerbruikers)
						{
							cellWaarden = new List<string>();
							cellWaarden.Add(vb.Omschrijving);
							cellWaarden.Add(vb.Gebruik1);
							cellWaarden.Add(vb.Gebruik2);
							cellWaarden.Add(vb.Vermogen);
							cellWaarden.Add(vb.Verbruik);
							Rapport.NieuweTabelRij(cellWaarden);
						}
						{
							cellWaarden = new List<string>();
							cellWaarden.Add(TOTAALNAAM);
							cellWaarden.Add("");
							cellWaarden.Add("");
							cellWaarden.Add("");
							// The water total is the zone's VerbruikWater with one decimal and the
							// unit m³/jaar.
							cellWaarden.Add(string.Format("{0:f1} m³/jaar", ez.VerbruikWater));
							Rapport.NieuweTabelRij(cellWaarden);
							Rapport.MaakCelBold(0);
							Rapport.MaakCelBold(4);
							Rapport.SluitTabel();
						}
					}
				}
			}
		}

		// ----------------------------------------------------------------------
		// ------------------------ EP rapport ----------------------------------
		// ----------------------------------------------------------------------

		private void MaakRapportEPG(RegelgevingRapport Rapport)
		{
			// The chapter title and the version line are built from GeefEpgNaam(false) and
			// GeefEpgVersie().
			Rapport.NieuwHoofdstuk("Energieprestatieberekening volgens " + GeefEpgNaam(false));

			Rapport.TekstRegel("Geattesteerde EPG software, rekenkern versie " + GeefEpgVersie());
			Rapport.LegeRegel();
			MaakTabelBerekeningen(Rapport);
			Rapport.LegeRegelLaag();
			MaakTabelResultaat(Rapport);
			// The conclusion table is written only for projects that are not existing buildings
			// (mBestaandeBouw is false).
			if (!mBestaandeBouw)
			{
				Rapport.LegeRegelLaag();
				MaakTabelConclusie(Rapport);
			}

			Rapport.NieuwHoofdstuk("Informatief");
			Rapport.LegeRegel();
			// The definitive label table is written only for existing buildings, and only when the
			// label or the CSJ code holds visible text. Concatenating the two means that two nulls
			// or two blank values skip the table.
			if (mBestaandeBouw && !String.IsNullOrWhiteSpace(mResultaat.DefinitiefEnergielabel + mResultaat.CSJ_Codering))
			{
				MaakTabelDefinitiefEnergielabel(Rapport);
				Rapport.LegeRegel();
			}
			MaakTabelCO2(Rapport);
			Rapport.LegeRegel();
			MaakTabelBeng(Rapport);

			// Gebouwenopzet in het algemeen
			EPGResultaatGebouw Gebouwgegevens = VerzamelGegevensRapport();
			// Report generation also copies the gathered zones into mResultaat, so that result
			// reflects the same zone data the tables print.
			mResultaat.Klimatiseringszones = Gebouwgegevens.Klimatiseringszones;

			Rapport.NieuwHoofdstuk("Bouwkundige gegevens");
			Rapport.LegeRegel();
			MaakTabelGebouwgegevens(Rapport, Gebouwgegevens);
			Rapport.LegeRegel();
			MaakTabelKlimatiseringszones(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelRekenzones(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelSchillen(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelBelemmeringen(Rapport, Gebouwgegevens.Klimatiseringszones);
			Rapport.LegeRegel();
			MaakTabelKoudebruggen(Rapport, Gebouwgegevens.Klimatiseringszones);

			Rapport.NieuwHoofdstuk("Installatie gegevens");
			Rapport.LegeRegel();
			MaakRapportVerwarmingssysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportTapwatersysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportKoelsysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportVentilatiesysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportVerlichtingssysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportZonnecollectorSysteem(Rapport);
			Rapport.LegeRegel();
			MaakRapportPVsysteem(Rapport);

			// This report ends after transmission and has no heat loss section, which the eBuddy
			// report does add.
			Rapport.NieuwHoofdstuk("Uitgebreide rekenresultaten");
			Rapport.LegeRegel();
			MaakUitgebreidRapportVerwarming(Rapport);
			Rapport.LegeRegel();
			MaakUitgebreidRapportKoeling(Rapport);
			Rapport.NieuwePagina();
			MaakUitgebreidRapportTapwater(Rapport);
			Rapport.LegeRegel();
			MaakUitgebreidRapportTransmissie(Rapport);
		}
    }
}
