/*
 * Turns the calculation result held in mResultaat into report tables for cooling, hot tap water,
 * ventilation, humidification, lighting, PV and solar-collector systems. Each method makes the
 * same calls on the RegelgevingRapport it receives, in the same order: NieuweTabel with a title
 * and header list, one NieuweTabelRij per row, then SluitTabel before the next table opens. Header
 * captions use "\n" to break over lines, and a leading "\n" or trailing "\n " pads short captions
 * to the line count of their neighbours. Boolean flags set before or while one table is written
 * decide whether later columns or whole tables appear, so the order of tables inside a method
 * matters.
 */
using DbBouwBasis;
using System;
using System.Collections.Generic;
using System.Linq;

using GalreLin.Data;
using GalreLin.Reference;

using DhBasis.Utility;
using DhBasis.Interface;
using DhBasis.Tabellen;
using DhBasis.Common;
using DhBasis.Common.Exceptions;

using DhGeometrie.Interface;

using DorviNo.Types;

using DhGebouwModel.Rapportage;
using DhGebouwModel.Rapportage.Data;


using AlbeNia.Locatie;

using Regelgeving.Common;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;
using Regelgeving.CommonData;

using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120
{
	public partial class Berekening
	{
		/// <summary>
		/// Writes four cooling tables: systems, generators, distribution and emission. When there
		/// are no cooling systems it writes nothing. Each row list lines up one-to-one with its
		/// header list, so a column added or removed in one must be mirrored in the other.
		/// </summary>
		private void MaakRapportKoelsysteem(RegelgevingRapport Rapport)
		{
			if (mResultaat.Koeling.Systemen.Count > 0)
			{
				// Captions that fit on one line start with "\n" so the word sits on the second
				// line, level with two-line captions such as "individueel\nsysteem".
				List<string> aKoppen = new List<string>();
                aKoppen.Add("\nnaam");
				aKoppen.Add("individueel\nsysteem");
				aKoppen.Add("energie\nfractie");
				aKoppen.Add("koude-\ntransport");
				aKoppen.Add("\nopwekker");
				aKoppen.Add("distributie\nsysteem");
				aKoppen.Add("afgifte\nsysteem");

				Rapport.NieuweTabel("Koeling", aKoppen);

				foreach (EPGResultaatKoelSysteem koelsysteem in mResultaat.Koeling.Systemen)
				{
					List<string> aData = new List<string>();

                    aData.Add(koelsysteem.Naam);
					aData.Add(koelsysteem.Individueel.ToStringNL());	
					aData.Add(koelsysteem.Energiefractie.ToString(3));
					aData.Add(koelsysteem.Transport);

					// Generator names of one system are joined with "\n" so they stack in one
					// cell. The empty-string check keeps a separator from appearing before the
					// first name. Generators A and B give "A\nB", and no generators leave the cell
					// empty. The distribution and emission cells below are built the same way.
					string opwekkers = string.Empty;
					foreach (EPGResultaatKoelingOpwekker opwekker in koelsysteem.Opwekkers)
					{
						if (opwekkers != string.Empty)
							opwekkers += "\n";

						opwekkers += opwekker.Naam;
					}

					aData.Add(opwekkers);

					string distributie = string.Empty;
					foreach (EPGResultaatKoelingDistributie distr in koelsysteem.Distributiesystemen)
					{
						if (distributie != string.Empty)
							distributie += "\n";

						distributie += distr.Naam;
					}

					aData.Add(distributie);

					string afgifte = string.Empty;
					foreach (EPGResultaatKoelingAfgifte afgf in koelsysteem.Afgiftesystemen)
					{
						if (afgifte != string.Empty)
							afgifte += "\n";

						afgifte += afgf.Naam;
					}

					aData.Add(afgifte);

					Rapport.NieuweTabelRij(aData, 0);
				}

				// The systems table has to be closed before the generators table is opened with
				// NieuweTabel.
				Rapport.SluitTabel();

				aKoppen = new List<string>();
                aKoppen.Add("\nnaam");
				aKoppen.Add("\ntype");
				aKoppen.Add("\nenergiedrager");
				aKoppen.Add("gesloten\ncircuit");
				aKoppen.Add("droge\nkoeler");
				aKoppen.Add("opwekkings-\nrendement");
				aKoppen.Add("eigen\nwaarde");
				aKoppen.Add("additioneel\ntoestel");
				aKoppen.Add("gelijkwaardig-\nheidsverklaring");

				Rapport.NieuweTabel("Koeling - opwekkers", aKoppen);

				// Generators from all cooling systems are flattened into one table, so only a
				// row's name shows which system it belongs to.
				foreach (EPGResultaatKoelSysteem koelsysteem in mResultaat.Koeling.Systemen)
				{
					foreach (EPGResultaatKoelingOpwekker opwekker in koelsysteem.Opwekkers)
					{
						List<string> aData = new List<string>();

						aData.Add(opwekker.Naam);
						aData.Add(opwekker.SysteemType.ToStringNL());
						aData.Add(opwekker.Energiedrager.ToStringNL().ToLower());
						aData.Add(opwekker.GeslotenCircuit.ToStringNL());
						aData.Add(opwekker.DrogeKoeler.ToStringNL());
						aData.Add(opwekker.Opwekkingsrendement.ToString(3));
						aData.Add(opwekker.EigenWaarde.ToStringNL());
						aData.Add(opwekker.AdditioneelToestel.ToStringNL().ToLower());
						aData.Add(opwekker.Gelijkwaardigheidsverklaring.ToStringNL().ToLower());

						Rapport.NieuweTabelRij(aData, 0);
					}
				}

				Rapport.SluitTabel();

				aKoppen = new List<string>();
				aKoppen.Add("naam\n");
				aKoppen.Add("intern distributie\nrendement");
				aKoppen.Add("extern distributie\nrendement");
                aKoppen.Add("distributie\nrendement");
				aKoppen.Add("Q;C;dis;nren\n[MJ]");

				Rapport.NieuweTabel("Koeling - distributiesysteem", aKoppen);

				foreach (EPGResultaatKoelSysteem koelsysteem in mResultaat.Koeling.Systemen)
				{
					foreach (EPGResultaatKoelingDistributie distributie in koelsysteem.Distributiesystemen)
					{
						List<string> aData = new List<string>();
						aData.Add(distributie.Naam);
						aData.Add(distributie.RendementIntern.ToString(3));
						aData.Add(distributie.RendementExtern.ToString(3));
                        aData.Add(distributie.Rendement.ToString(3));
						// The cold demand belongs to the system, not to the distribution entry. A
						// system with two distribution systems therefore prints the same
						// KoudeBehoefte on both rows, rounded to whole MJ.
						aData.Add(koelsysteem.KoudeBehoefte.ToString(0));

						Rapport.NieuweTabelRij(aData, 0);
					}
				}

				Rapport.SluitTabel();

				aKoppen = new List<string>();
                aKoppen.Add("\nnaam");
				aKoppen.Add("HT afgifte\nsysteem");
				aKoppen.Add("afgifte\nrendement");
				aKoppen.Add("eigen\nwaarde");

				Rapport.NieuweTabel("Koeling - afgiftesystemen", aKoppen);

				foreach (EPGResultaatKoelSysteem koelsysteem in mResultaat.Koeling.Systemen)
				{
					foreach (EPGResultaatKoelingAfgifte afgifte in koelsysteem.Afgiftesystemen)
					{
						List<string> aData = new List<string>();

						aData.Add(afgifte.Naam);
						aData.Add(afgifte.HT.ToStringNL());
						aData.Add(afgifte.Afgifterendement.ToString(3));
						aData.Add(afgifte.EigenWaarde.ToStringNL());

						Rapport.NieuweTabelRij(aData, 0);
					}
				}

				Rapport.SluitTabel();
			}
		}

		/// <summary>
		/// Writes the hot tap water tables. Unlike cooling there is no guard on an empty system
		/// list, so the four fixed tables are opened and closed even when they get no rows. Only
		/// the shower heat-recovery table is skipped when there is nothing to show.
		/// </summary>
		private void MaakRapportTapwatersysteem(RegelgevingRapport Rapport)
		{
			// alleen tonen als het bewezen overal conform is
			bool toonindividueel = false;
			// The flag turns true as soon as one system has Individueel false, and stays false
			// when there are no systems. It controls the "binnen EPC schil" column here and the
			// type column in the distribution table.
			foreach (EPGResultaatTapwaterSysteem item in mResultaat.Tapwater.Systemen)
			{
				if (!item.Individueel)
					toonindividueel = true;
			}

			// Rapporteer indien nodig DouchewTW
			bool toondouchewtw = false;
			// Q_W_ren is summed once over the whole collection. When the total is positive, a
			// solar-contribution column is added and every system row shows this same total
			// rounded to whole MJ, not a per-system share.
			double Q_W_ren = mResultaat.Tapwater.Q_W_ren.Sum();

			// systemen
			List<string> aKoppen = new List<string>();
            
			aKoppen.Add("\nnaam");
			aKoppen.Add("individueel\nsysteem");
			// Header and row cells use the same toonindividueel condition, so the column count
			// stays equal.
			if (toonindividueel)
				aKoppen.Add("binnen\nEPC schil");
			aKoppen.Add("energie-\nfractie");
			aKoppen.Add("\nopwekker");
			aKoppen.Add("distributie\nsysteem");
			aKoppen.Add("afgifte\nsysteem");
			if (Q_W_ren > 0)
				aKoppen.Add("zonbijdrage\nQ;W;ren [MJ]");

			Rapport.NieuweTabel("Warm tapwater - systemen", aKoppen);

			foreach (EPGResultaatTapwaterSysteem tappsys in mResultaat.Tapwater.Systemen)
			{
				// This flag is set while the systems table is written and is read only at the end
				// of the method. The loop therefore has to run before the shower heat-recovery
				// check.
				if (tappsys.DoucheWTWs.Count > 0)
					toondouchewtw = true;

				List<string> aData = new List<string>();
				aData.Add(tappsys.Naam);
				aData.Add(tappsys.Individueel.ToStringNL().ToLower());

				if (toonindividueel)
					aData.Add(tappsys.BinnenEPCschil.ToStringNL().ToLower());

				aData.Add(tappsys.Energiefractie.ToString(3));

				string opwekkers = string.Empty;
				foreach (EPGResultaatTapwaterOpwekker opwekker in tappsys.Opwekkers)
				{
					if (opwekkers != string.Empty)
						opwekkers += "\n";

					opwekkers += opwekker.Naam;
				}
				aData.Add(opwekkers);

				string distributie = string.Empty;
				foreach (EPGResultaatTapwaterDistributie distr in tappsys.Distributiesystemen)
				{
					if (distributie != string.Empty)
						distributie += "\n";

					distributie += distr.Naam;
				}
				aData.Add(distributie);
				
				string afgifte = string.Empty;
				foreach (EPGResultaatTapwaterAfgifte afgf in tappsys.Afgiftesystemen)
				{
					if (afgifte != string.Empty)
						afgifte += "\n";

					afgifte += afgf.Naam;
				}
				aData.Add(afgifte);

				// zonbijdrage
				if (Q_W_ren > 0)
					aData.Add(Q_W_ren.ToString(0));

				Rapport.NieuweTabelRij(aData, 0);
			}

			Rapport.SluitTabel();

			// opwekkers
			aKoppen = new List<string>();
			aKoppen.Add("\nnaam");
			aKoppen.Add("\ntype");
			aKoppen.Add("\nklasse");
			aKoppen.Add("\nenergiedrager");
			aKoppen.Add("opwekkings-\nrendement");
			aKoppen.Add("eigen\nwaarde");
			aKoppen.Add("additioneel\ntoestel");
			aKoppen.Add("gelijkwaardig-\nheidsverklaring");

			Rapport.NieuweTabel("Warm tapwater - opwekkers", aKoppen);

			foreach (EPGResultaatTapwaterSysteem tappsys in mResultaat.Tapwater.Systemen)
			{
				foreach (EPGResultaatTapwaterOpwekker opwekker in tappsys.Opwekkers)
				{
					List<string> aData = new List<string>();

					aData.Add(opwekker.Naam);
					aData.Add(opwekker.Type);
					aData.Add(opwekker.Klasse.ToStringNL());
					
					// For these two generator numbers the energy carrier column shows the fixed
					// text "warmte" instead of the generator's own Energiedrager.
					if (opwekker.Toestelnummer == 13 || opwekker.Toestelnummer == 14) // LT-ketel & HT-ketel				
						aData.Add("warmte");
					else
						aData.Add(opwekker.Energiedrager.ToStringNL().ToLower());
					
					aData.Add(opwekker.Opwekkingsrendement.ToString(3));
					aData.Add(opwekker.EigenWaarde.ToStringNL());
					aData.Add(opwekker.AdditioneelToestel.ToStringNL().ToLower());
					aData.Add(opwekker.Gelijkwaardigheidsverklaring.ToStringNL().ToLower());

					Rapport.NieuweTabelRij(aData, 0);
				}
			}

			Rapport.SluitTabel();

			// distributiesystemen
			aKoppen = new List<string>();
			aKoppen.Add("\nnaam");
			if (toonindividueel)
				aKoppen.Add("\ntype");
			aKoppen.Add("intern+extern\nrendement");
			aKoppen.Add("distributie-\nrendement");
			aKoppen.Add("Q;W;dis;nren\n[MJ]");

            Rapport.NieuweTabel("Warm tapwater - distributiesystemen", aKoppen);

			foreach (EPGResultaatTapwaterSysteem tappsys in mResultaat.Tapwater.Systemen)
			{
				foreach (EPGResultaatTapwaterDistributie distr in tappsys.Distributiesystemen)
				{
					List<string> aData = new List<string>();
					aData.Add(distr.Naam);

					// This cell follows the optional type header above. Both depend on the flag
					// computed at the start of the method.
					if (toonindividueel)
						aData.Add(distr.Type);

					aData.Add(distr.RendementIntExt.ToString(3));
					aData.Add(distr.Rendement.ToString(3));
					// Q_W_dis_nren comes from the system, so every distribution row of one system
					// repeats the same value.
					aData.Add(tappsys.Q_W_dis_nren.ToString(0));

                    Rapport.NieuweTabelRij(aData, 0);
				}
			}

			Rapport.SluitTabel();

			// afgiftesystemen
			aKoppen = new List<string>();
			aKoppen.Add("\nnaam\n ");
			aKoppen.Add("\ndiameter\n[mm]");
			aKoppen.Add("leidinglengte\naanrecht\n[m]");
			aKoppen.Add("leidinglengte\nbadkamer\n[m]");
			aKoppen.Add("rendement\naanrecht\n ");
			aKoppen.Add("rendement\nbadkamer\n ");
			aKoppen.Add("afgifte-\nrendement\n ");

			Rapport.NieuweTabel("Warm tapwater - afgiftesystemen", aKoppen);

			foreach (EPGResultaatTapwaterSysteem tappsys in mResultaat.Tapwater.Systemen)
			{
				foreach (EPGResultaatTapwaterAfgifte afgifte in tappsys.Afgiftesystemen)
				{
					List<string> aData = new List<string>();

					aData.Add(afgifte.Naam);
					// Only emission entries marked Woning have kitchen and bathroom values. The
					// others show "-" for diameter, bathroom length and both partial efficiencies,
					// but still print the kitchen pipe length, so every row keeps seven cells.
					if (afgifte.Woning)
					{
						aData.Add(afgifte.DiameterAanrecht.ToStringNL());
						aData.Add(afgifte.LeidingLengteAanrecht.ToString(2));
						aData.Add(afgifte.LeidingLengteBadkamer.ToString(2));
						aData.Add(afgifte.RendementAanrecht.ToString(3));
						aData.Add(afgifte.RendementBadkamer.ToString(3));
					}
					else
					{
						aData.Add("-");
						aData.Add(afgifte.LeidingLengteAanrecht.ToString(2));
						aData.Add("-");
						aData.Add("-");
						aData.Add("-");
					}

					aData.Add(afgifte.Rendement.ToString(3));

					Rapport.NieuweTabelRij(aData, 0);
				}
			}

			Rapport.SluitTabel();

			// douche-wtw
			// Alleen rapporteren als er douche-wtw's zijn
			if (toondouchewtw)
			{
				// This block is reached only when at least one system had entries in DoucheWTWs
				// during the systems loop.
				aKoppen = new List<string>();
				aKoppen.Add("naam\n ");
				aKoppen.Add("aansluitwijze\n ");
				aKoppen.Add("rendement\n ");

				Rapport.NieuweTabel("Warm tapwater - douche wtw", aKoppen);

				foreach (EPGResultaatTapwaterSysteem tappsys in mResultaat.Tapwater.Systemen)
				{
					foreach (EPGResultaatTapwaterDoucheWTW douchewtw in tappsys.DoucheWTWs)
					{
						List<string> aData = new List<string>();

						aData.Add(douchewtw.Naam);
						aData.Add(douchewtw.Aansluitwijze);
						aData.Add(douchewtw.Rendement.ToString(3));

						Rapport.NieuweTabelRij(aData, 0);
					}
				}
				Rapport.SluitTabel();
			}
        }

		/// <summary>
		/// Writes the ventilation tables: systems, supply and exhaust provisions, heat-recovery
		/// units when any exist, and distribution systems. As with tap water, there is no check for
		/// an empty system list.
		/// </summary>
		private void MaakRapportVentilatiesysteem(RegelgevingRapport Rapport)
		{
			bool toonwtwunits = false;

			// systemen
			List<string> aKoppen = new List<string>();
			aKoppen.Add("\nnaam\n ");
			aKoppen.Add("\ntoevoer\n ");
			aKoppen.Add("\nafvoer\n ");
			aKoppen.Add("\nWTW\n ");
			aKoppen.Add("\ndistributie\n ");
			aKoppen.Add("gelijk-\nwaardigheids-\nverklaring");
			aKoppen.Add("eigen\nwaarde\n ");

			Rapport.NieuweTabel("Ventilatie - systemen", aKoppen);

			foreach (EPGResultaatVentilatieSysteem ventsys in mResultaat.Ventilatie.Systemen)
			{
				// Records whether any heat-recovery unit exists. The wtw-units table further down
				// depends on this being set here.
				if (ventsys.WTWUnits.Count > 0)
					toonwtwunits = true;

				List<string> aData = new List<string>();

				aData.Add(ventsys.Naam);
				aData.Add(ventsys.Toevoer.ToStringNL());
				aData.Add(ventsys.Afvoer.ToStringNL());

				string wtw = string.Empty;
				foreach (EPGResultaatVentilatieWTW ventwtw in ventsys.WTWUnits)
				{
					if (wtw != string.Empty)
						wtw += "\n";

					wtw += ventwtw.Naam;
				}

                // A system without heat-recovery units gets "-" rather than an empty cell. The
                // distribution cell next to it stays empty when there are none.
                if (string.IsNullOrEmpty(wtw))
                    wtw = "-";
                
				aData.Add(wtw);

				string distributie = string.Empty;
				foreach (EPGResultaatVentilatieDistributie distr in ventsys.Distributiesystemen)
				{
					if (distributie != string.Empty)
						distributie += "\n";

					distributie += distr.Naam;
				}

				aData.Add(distributie);
				aData.Add(ventsys.Gelijkwaardigheid.ToStringNL());

				// A control factor that is not flat-rate is printed as "f;reg = " followed by its
				// value to two decimals. Flat-rate systems show "-".
				if (!ventsys.f_reg_forfaitair)
					aData.Add("f;reg = " + ventsys.f_reg.ToString(2));
				else
					aData.Add("-");

				Rapport.NieuweTabelRij(aData, 0);
			}

			Rapport.SluitTabel();

			// toe en afvoer
			aKoppen = new List<string>();
			aKoppen.Add("\nnaam\n ");
			aKoppen.Add("\nregeling\n ");
			aKoppen.Add("\nasvermogen\n[W]");
			aKoppen.Add("rendement\nelektromotor\n ");
			aKoppen.Add("\nvermogen\n[W]");
			aKoppen.Add("\nzonering\n ");

			Rapport.NieuweTabel("Ventilatie - toe- en afvoer", aKoppen);

			foreach (EPGResultaatVentilatieSysteem ventsys in mResultaat.Ventilatie.Systemen)
			{
				foreach (EPGResultaatVentilatieVoorziening vent in ventsys.Voorzieningen)
				{
					List<string> aData = new List<string>();
					aData.Add(vent.Naam);
					aData.Add(vent.Regeling);

					// Only fans fill the three power columns. Other provisions get single spaces
					// so the row still has six cells.
					if (vent.IsVentilator)
					{
						// The flat-rate switch is read from the ventilation result as a whole, not
						// from this fan. In flat-rate mode every fan shows "-", "-" and
						// "forfaitair" in place of shaft power, motor efficiency and nominal
						// power.
						if (mResultaat.Ventilatie.Forfaitair)
						{
							aData.Add("-");
							aData.Add("-");
							aData.Add("forfaitair");
						}
						else
						{
							aData.Add(vent.Asvermogen.ToStringOpp());
							aData.Add(vent.Rendement.ToString(2));
							aData.Add(vent.P_nom_el.ToStringOpp());
						}
					}
					else
					{
						aData.Add(" ");
						aData.Add(" ");
						aData.Add(" ");
					}

					// Zoning is a property of the system, so all provisions of one system show the
					// same text.
					if (ventsys.Zonering)
						aData.Add("2 of meer zones");
					else
						aData.Add("geen zonering");

					Rapport.NieuweTabelRij(aData, 0);
				}
			}

			Rapport.SluitTabel();

			// wtw's
			// Alleen rapporteren als er wtw-units aanwezig zijn
			if (toonwtwunits)
			{
				// The header list, NieuweTabel and SluitTabel all sit inside the flag check, so
				// the open and close calls stay paired when the table is skipped.
				aKoppen = new List<string>();
				aKoppen.Add("\nnaam\n ");
				aKoppen.Add("\ntype\n ");
				aKoppen.Add("bypass\naandeel\n[%]");
				aKoppen.Add("rendement\nWTW\n ");

				Rapport.NieuweTabel("Ventilatie - wtw-units", aKoppen);

				foreach (EPGResultaatVentilatieSysteem ventsys in mResultaat.Ventilatie.Systemen)
				{
					foreach (EPGResultaatVentilatieWTW ventwtw in ventsys.WTWUnits)
					{
						List<string> aData = new List<string>();

						aData.Add(ventwtw.Naam);
						aData.Add(ventwtw.Type);
						// The bypass share is stored as a fraction and printed as a whole
						// percentage, so 0.25 becomes "25".
						aData.Add((ventwtw.Bypassaandeel * 100).ToString(0));
						aData.Add(ventwtw.Rendement.ToString(2));

						Rapport.NieuweTabelRij(aData, 0);
					}
				}

				Rapport.SluitTabel();
			}

			// The distribution table is written whether or not the wtw table appeared.
			aKoppen = new List<string>();
            aKoppen.Add("\nnaam");
			aKoppen.Add("\ntype");
			aKoppen.Add("luchtdichtheids-\nklasse");

			Rapport.NieuweTabel("Ventilatie - distributiesystemen", aKoppen);

			foreach (EPGResultaatVentilatieSysteem ventsys in mResultaat.Ventilatie.Systemen)
			{
				foreach (EPGResultaatVentilatieDistributie distrib in ventsys.Distributiesystemen)
				{
					List<string> aData = new List<string>();

					aData.Add(distrib.Naam);
					aData.Add(distrib.Type);
					aData.Add(distrib.Luchtdichtheidsklasse.ToString());

					Rapport.NieuweTabelRij(aData, 0);
				}
			}

			Rapport.SluitTabel();
		}

		/// <summary>
		/// Writes a humidification table with two captions and one row of two blank cells. No
		/// result data is read, so this table looks the same in every report.
		/// </summary>
		private void MaakRapportBevochtingssysteem(RegelgevingRapport Rapport)
		{
			List<string> aKoppen = new List<string>();
            aKoppen.Add("\nnaam");
			aKoppen.Add("\ntype");

			Rapport.NieuweTabel("Bevochtiging", aKoppen);

			List<string> aData = new List<string>();
			aData.Add(" ");
			aData.Add(" ");

			Rapport.NieuweTabelRij(aData, 0);
			Rapport.SluitTabel();
		}

		/// <summary>
		/// Writes one lighting row per system, or no table at all when the list is empty.
		/// </summary>
		private void MaakRapportVerlichtingssysteem(RegelgevingRapport Rapport)
		{
			if (mResultaat.Verlichting.Systemen.Count > 0)
			{
				List<string> aKoppen = new List<string>();
				aKoppen.Add("\nnaam\n ");
				aKoppen.Add("\nregeling\n ");
				aKoppen.Add("aanwezigheids-\ndetectie\n ");
				aKoppen.Add("afzuiging\narmatuur\n ");
				aKoppen.Add("geïnstalleerd\nvermogen\n[W/m²]");
				aKoppen.Add("geïnstalleerd\nvermogen\n[W]");
				aKoppen.Add("\nforfaitair\n ");

				Rapport.NieuweTabel("Verlichting", aKoppen);

				foreach (EPGResultaatVerlichtingSysteem verlsys in mResultaat.Verlichting.Systemen)
				{
					List<string> aData = new List<string>();
					
					aData.Add(verlsys.Naam);
					aData.Add(verlsys.Regeling);
					aData.Add(verlsys.Detectie);
					aData.Add(verlsys.Afzuiging);

					// A specific power of zero or below leaves a blank cell rather than printing
					// zero.
					if (verlsys.P_n_spec > 0)
						aData.Add(verlsys.P_n_spec.ToString(1));
					else
						aData.Add(" ");

					// The cell holds P_n rounded to whole watts, with Vermogen in parentheses on a
					// second line when positive. P_n 1200 and Vermogen 1500 give "1200\n(1500)";
					// with Vermogen 0 only "1200" remains.
					string vermogen = verlsys.P_n.ToString(0);
					if (verlsys.Vermogen > 0)
						vermogen += "\n(" + verlsys.Vermogen.ToString(0) + ")";

					aData.Add(vermogen);
					aData.Add(verlsys.Forfaitair.ToStringNL());

					Rapport.NieuweTabelRij(aData, 0);
				}

				Rapport.SluitTabel();
			}
		}

		/// <summary>
		/// Writes one row per PV system, or no table when there are none.
		/// </summary>
		private void MaakRapportPVsysteem(RegelgevingRapport Rapport)
		{
			if (mResultaat.Productie.PVSystemen.Count > 0)
			{
				List<string> aKoppen = new List<string>();
				aKoppen.Add("\nnaam\n ");
				aKoppen.Add("\ntype cel\n ");
				aKoppen.Add("\nuitvoering\n "); 
				aKoppen.Add("apertuur\noppervlakte\n[m²]");
				aKoppen.Add("totaal\npiekvermogen\n[Wp]");
				aKoppen.Add("\nhelling\n[°]");
				aKoppen.Add("\noriëntatie\n ");
				aKoppen.Add("situatie\nbeschaduwing\n ");
				aKoppen.Add("besch.\nreductie\nfactor");

				Rapport.NieuweTabel("PV-systemen", aKoppen);

				foreach (EPGResultaatPVSysteem pvsys in mResultaat.Productie.PVSystemen)
				{
					List<string> aData = new List<string>();

					aData.Add(pvsys.Naam);
					// An unknown cell type shows as a blank cell instead of the text of the enum
					// value.
					if (pvsys.Celtype != PVCeltype.Unknown)
						aData.Add(pvsys.Celtype.ToStringNL().ToLower());
					else
						aData.Add(" ");
					aData.Add(pvsys.Integratie.ToStringNL());
					aData.Add(pvsys.A_PV.ToString(2));
					// The peak-power column is derived, not stored: S_PV times the aperture area
					// A_PV, rounded to a whole number. For example, S_PV 150 and A_PV 20.00 give
					// "3000".
					aData.Add((pvsys.S_PV * pvsys.A_PV).ToString(0));
					aData.Add(pvsys.Helling.ToString(0));
					aData.Add(pvsys.Orientatie.ToString().ToLower());
					aData.Add(pvsys.Beschaduwing.ToStringNL().ToLower());
					aData.Add(pvsys.F_sh_ob_an.ToString(2));

					Rapport.NieuweTabelRij(aData, 0);
				}

				Rapport.SluitTabel();
			}
		}

		/// <summary>
		/// Writes the solar-collector tables, or none when the list is empty. Three tables always
		/// follow; the yield table is added only when at least one system carries an equivalence
		/// declaration.
		/// </summary>
		private void MaakRapportZonnecollectorSysteem(RegelgevingRapport Rapport)
		{
			if (mResultaat.ZonnecollectorSystemen.Count > 0)
			{
				// opbrengsten alleen tonen bij gelijkwaardigheid
				bool toongelijkwaardig = false;

				// systemen
				List<string> aKoppen = new List<string>();
				aKoppen.Add("\nnaam");
				aKoppen.Add("type\nnaverwarmer");
				aKoppen.Add("zonne-\ncollector");
				aKoppen.Add("collector-\ncircuit");
				aKoppen.Add("\nopslagvat");
				aKoppen.Add("\nmethode");
				aKoppen.Add("gelijkwaardig-\nheidsverklaring");

				Rapport.NieuweTabel("Zonnecollector - systemen", aKoppen);

				foreach (EPGResultaatZonnecollectorSysteem zonccsys in mResultaat.ZonnecollectorSystemen)
				{
					List<string> aData = new List<string>();

					aData.Add(zonccsys.Naam);
					aData.Add(zonccsys.Naverwarmer);
					aData.Add(zonccsys.Collector);
					aData.Add(zonccsys.CollectorCircuit);
					aData.Add(zonccsys.Opslagvat);
					aData.Add(zonccsys.Methode);
					aData.Add(zonccsys.Gelijkwaardigheid.ToStringNL());

					Rapport.NieuweTabelRij(aData, 0);

					// The flag is set after the row is written. One system with Gelijkwaardigheid
					// is enough to switch on the yield table.
					if (zonccsys.Gelijkwaardigheid)
						toongelijkwaardig = true;
				}

				Rapport.SluitTabel();

				// collectoren
				aKoppen = new List<string>();
				aKoppen.Add("\nnaam\n ");
				aKoppen.Add("\ntype\n ");
				aKoppen.Add("\nAcol\n[m²]");
				aKoppen.Add("\nhelling\n[°]");
				aKoppen.Add("\noriëntatie\n ");
				aKoppen.Add("\nbeschaduwing\n ");
				aKoppen.Add("beschaduwings-\nreductie-\nfactor");
				aKoppen.Add("\nzonnekeur\n ");

				Rapport.NieuweTabel("Zonnecollector - collectoren", aKoppen);

				foreach (EPGResultaatZonnecollectorSysteem zonccsys in mResultaat.ZonnecollectorSystemen)
				{
					foreach (EPGResultaatZonnecollectorCollector zonccol in zonccsys.Collectoren)
					{
						List<string> aData = new List<string>();

						aData.Add(zonccol.Naam);
						aData.Add(zonccol.Type);
						aData.Add(zonccol.A_col.ToString(2));
						aData.Add(zonccol.Helling.ToString(0));
						aData.Add(zonccol.Orientatie.ToString().ToLower());
						aData.Add(zonccol.Beschaduwing.ToStringNL().ToLower());
						aData.Add(zonccol.F_sh_ob_an.ToString(2));
						aData.Add(zonccol.Zonnekeur.ToStringNL());

						Rapport.NieuweTabelRij(aData, 0);
					}
				}

				Rapport.SluitTabel();

				// distributie en opslag
				aKoppen = new List<string>();
				aKoppen.Add("\ncircuit\n ");
				aKoppen.Add("geïsoleerd\ncircuit\n ");
				aKoppen.Add("isolatie-\ndikte\n[mm]");
				aKoppen.Add("pomp\nregeling\n ");
				aKoppen.Add("vorst-\nbeveiliging\n ");
				aKoppen.Add("\nopslagvat\n ");
				aKoppen.Add("geïsoleerd\nopslagvat\n ");
				aKoppen.Add("isolatie-\ndikte\n[mm]");
				aKoppen.Add("vloeistof\ninhoud\n[l]");

				Rapport.NieuweTabel("Zonnecollector - distributie & opslag", aKoppen);

				// There is one row per system, not per collector. Circuit and storage-vessel
				// values come from each system's Distributie object, and the circuit name is
				// reused as the row label.
				foreach (EPGResultaatZonnecollectorSysteem zonccsys in mResultaat.ZonnecollectorSystemen)
				{
					List<string> aData = new List<string>();

					aData.Add(zonccsys.CollectorCircuit);
					aData.Add(zonccsys.Distributie.CircuitGeisoleerd.ToStringNL());
					aData.Add(zonccsys.Distributie.CircuitIsolatiedikte.ToString(0));
					aData.Add(zonccsys.Distributie.Pompregeling.ToStringNL());
					aData.Add(zonccsys.Distributie.Vorstbeveiliging.ToStringNL());
					aData.Add(zonccsys.Distributie.Opslagvat);
					aData.Add(zonccsys.Distributie.OpslagvatGeisoleerd.ToStringNL());
					aData.Add(zonccsys.Distributie.OpslagvatIsolatiedikte.ToString(0));
					aData.Add(zonccsys.Distributie.OpslagvatInhoud.ToString(0));

					Rapport.NieuweTabelRij(aData, 0);
				}

				Rapport.SluitTabel();

				// berekeningsresultaten -- alleen tonen bij daadwerkelijke gelijkwaardigheidsverklaring
				if (toongelijkwaardig)
				{
					aKoppen = new List<string>();
					aKoppen.Add("\nnaam\n ");
					aKoppen.Add("tapbehoefte\nQ;W;dis;an\n[MJ/jr]");
					aKoppen.Add("zonbijdrage\nQ;W;sol;45;zuid;an\n[MJ/jr]");
					aKoppen.Add("hulpenergie pomp\nW;W;aux;sol;pump\n[MJ/jr]");
					aKoppen.Add("hulpenergie vorstbeveiliging\nW;W;aux;sol;defrost;an\n[MJ/jr]");

					Rapport.NieuweTabel("Zonnecollector - opbrengst volgens gelijkwaardigheidsverklaring", aKoppen);

					// Once shown, the yield table lists every solar-collector system, including
					// those without an equivalence declaration.
					foreach (EPGResultaatZonnecollectorSysteem zonccsys in mResultaat.ZonnecollectorSystemen)
					{
						List<string> aData = new List<string>();

						aData.Add(zonccsys.Naam);
						aData.Add(zonccsys.Tapbehoefte.ToString(0));
						aData.Add(zonccsys.Zonbijdrage.ToString(0));
						aData.Add(zonccsys.HulpenergiePomp.ToString(0));
						aData.Add(zonccsys.HulpenergieVorstbeveiliging.ToString(0));

						Rapport.NieuweTabelRij(aData, 0);
					}

					Rapport.SluitTabel();
				}
			}
		}
	}
}
