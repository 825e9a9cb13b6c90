/*
 * Computes the yearly and monthly heating energy of one candidate solution in the branch-and-bound
 * search, for the energy carrier that is asked for. BepaalEnergiegebruikVerwarming reads the
 * chosen option of each option type, using mOptieTypePakket positions as indexes into both
 * Probleem.OptieTypes and the Oplossing vector. It calls BerekenGeleverdeEnergieVerwarming once
 * per month, which sums every zone's demand from BepaalWarmtebehoefte after emission and
 * distribution efficiency. The monthly totals are then split over a preferred and a non-preferred
 * generator, and divided by their efficiencies together with auxiliary energy.
 * BepaalEnergieFractieTapwater and BepaalRendementVerliesTapwater work out the same kind of
 * preferred-generator share for tap water.
 */
using DhGebouwModel;
using Regelgeving.DBB;
using Regelgeving.DBB.Extensions;
using Regelgeving.DBB.Extraheer;
using Regelgeving.DBB.Validatie;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.NEN8088.Molliertabellen;
using System;
using System.Linq;

namespace Regelgeving.EPGOptimalisatie
{
	/// <summary>
	/// <para>Deze klasse bevat methodes m.b.t. de EPGOptimalisatie.</para>
	/// <para>Hier worden de optieTypen gevuld met de verschillende opties</para>
	/// </summary>
	public partial class SelvaToOptimalisatie : DhOplosser.DhBranchBound
	{
		#region Private berekeningsmethodes

		#region Toegevoegd

		/// <summary>
		/// Splits tap-water demand into a preferred share and a non-preferred share. A positive
		/// "energiefractie tapwater reken" property in the building model takes precedence, capped
		/// at 1. Otherwise the share is computed from nominal power, annual demand and storage
		/// efficiency. When neither path applies, F_gen_pref keeps its default.
		/// </summary>
		private void BepaalEnergieFractieTapwater(DhTapwaterOpwekkerOptie TapwaterOpwekkerOptie, DhTapwaterDistributieOptie TapwaterDistributieOptie, double Q_dis_nren_an, out double F_gen_pref, out double F_gen_npref, RegelgevingTrace Trace)
		{
			// A default of 1.0 gives all demand to the preferred generator when no property or
			// power data leads to another share.
			F_gen_pref = 1.0;
			bool bepaalZelf = true;
			double energiefractie = 0;
			// Only a value that is read successfully and is strictly positive counts; zero or a
			// negative value falls through to the computed path below.
			if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(TapwaterOpwekkerOptie.GebouwModel, TapwaterOpwekkerOptie.OpwekkerId, "energiefractie tapwater reken", out energiefractie) && energiefractie > 0)
			{
				// Clamps the share from above, so a stored 1.4 becomes 1.0.
				if (energiefractie > 1)
					energiefractie = 1;
				F_gen_pref = energiefractie;
				F_gen_npref = Formules.F_gen(F_gen_pref, Trace);
				// Clearing the flag skips the computed path, so the stored fraction is not
				// overwritten.
				bepaalZelf = false;
			}

			// b_gen_Hw - berekenen
			if (bepaalZelf)
			{
				double nominaalVermogen = TapwaterOpwekkerOptie.NominaalVermogen;

				// If either the nominal power or the annual demand is zero or negative, F_gen_pref
				// stays at its default of 1.0 and the formula is not called.
				if (nominaalVermogen > 0 && Q_dis_nren_an > 0)
				{
					double n_gen_sto = 0;
					// The storage efficiency comes from the insulation thickness of the storage
					// vessel (see below).
					BepaalRendementVerliesTapwater(TapwaterOpwekkerOptie, TapwaterDistributieOptie, out n_gen_sto);

					F_gen_pref = Formules.F_gen(nominaalVermogen, Q_dis_nren_an, n_gen_sto, Trace);
					// The computed share is capped at 1, in the same way as the stored fraction.
					if (F_gen_pref > 1)
						F_gen_pref = 1;
				}
			}
			// The non-preferred share is always derived from the final preferred share, whichever
			// path produced it.
			F_gen_npref = Formules.F_gen(F_gen_pref, Trace);
		}

		/// <summary>
		/// Het doel van deze functie is het bepalen van het rendementsverlies ten gevolge van de hoofdleiding en opslagvat.
		/// </summary>
		private void BepaalRendementVerliesTapwater(DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, out double n_gen_sto)
		{
			// Step lookup with a default of 0.5. A thickness of 20 or more gives 0.9, and 10 to
			// just under 20 gives 0.8. For example, 15 gives 0.8 and 5 keeps 0.5.
			n_gen_sto = 0.5;

			double isolatieDikteLeidingen = TapwaterDistributie.IsolatieDikteLeidingen;
			double isolatieDikteOpslagVat = TapwaterOpwekker.IsolatieDikteOpslagVat;

			// The higher threshold must be tested first. In the reverse order, a thickness of 25
			// would stop at 0.8.
			if (isolatieDikteOpslagVat >= 20)
				n_gen_sto = 0.9;
			else if (isolatieDikteOpslagVat >= 10)
				n_gen_sto = 0.8;
		}

		#endregion Toegevoegd

		/// <summary>
		/// Methode die gebruikt wordt om de energie voor verwarming te berekenen
		/// </summary>
		private double BepaalEnergiegebruikVerwarming(DhOplosser.DhBranchBound Probleem, DhOplosser.DhBranchBoundOplossing Oplossing, EnergiedragerEnum ci, out double E_H_npref, out EnergiedragerEnum ci_H_npref, out double E_hum_pref, out double E_hum_npref, out double E_pr_el, out double[] E_H_mi, out double[] E_H_npref_mi, out double[] E_H_aux_mi, out double[] W_H_aux_mi, out double Hulpenergie, RegelgevingTrace Trace)
		{
			// De rendementen van de opwek, distributie en afgifte
			E_H_npref = 0;
			// Every out value is initialised first. When the generator's carrier differs from ci,
			// the method returns 0 with all-zero monthly arrays, and Hulpenergie is computed from
			// empty lists.
			ci_H_npref = EnergiedragerEnum.Geen;
			E_hum_pref = 0;
			E_hum_npref = 0;
			E_pr_el = 0;
			// Each monthly array has twelve slots, and month m (1..12) is stored at index m-1.
			E_H_mi = new double[12];
			E_H_npref_mi = new double[12];
			E_H_aux_mi = new double[12];
			W_H_aux_mi = new double[12];
			Hulpenergie = 0;

			double E_H = 0;

			// Ophalen van de eenheid
			int indexRekenZone = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
			DhRekenZoneOptieType rekenZonesType = Probleem.OptieTypes[indexRekenZone] as DhRekenZoneOptieType;
			// The type object is kept next to the chosen option, because the zone list and the
			// AlleZonesWoningBouw flag are read from the type.
			DhRekenZoneOptie rekenZones = rekenZonesType.Opties[Oplossing[indexRekenZone]] as DhRekenZoneOptie;

			// Ophalen van de ventilatievoorziening
			int indexVentilatieVoorziening = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieVoorziening);
			DhVentilatieVoorzieningOptie ventilatievoorziening = Probleem.OptieTypes[indexVentilatieVoorziening].Opties[Oplossing[indexVentilatieVoorziening]] as DhVentilatieVoorzieningOptie;

			// Ophalen van de ventilatietypes en -verdeling
			int indexVentilatieDistributie = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieDistributie);
			DhVentilatieDistributieOptie ventilatieDistributie = Probleem.OptieTypes[indexVentilatieDistributie].Opties[Oplossing[indexVentilatieDistributie]] as DhVentilatieDistributieOptie;

			// Ophalen van de gebouwopties
			int indexGebouw = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
			DhGebouwOptie gebouw = Probleem.OptieTypes[indexGebouw].Opties[Oplossing[indexGebouw]] as DhGebouwOptie;

			// Ophalen van de verwarmings- en/of koelingsopties
			int indexVerwarmingOpwekker = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
			DhVerwarmingOpwekkerOptie verwarmingOpwekker = Probleem.OptieTypes[indexVerwarmingOpwekker].Opties[Oplossing[indexVerwarmingOpwekker]] as DhVerwarmingOpwekkerOptie;

			int indexVerwarmingDistributie = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingDistributie);
			DhVerwarmingDistributieOptie verwarmingDistributie = Probleem.OptieTypes[indexVerwarmingDistributie].Opties[Oplossing[indexVerwarmingDistributie]] as DhVerwarmingDistributieOptie;

			int indexVerwarmingAfgifte = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingAfgifte);
			DhVerwarmingAfgifteOptie verwarmingAfgifte = Probleem.OptieTypes[indexVerwarmingAfgifte].Opties[Oplossing[indexVerwarmingAfgifte]] as DhVerwarmingAfgifteOptie;

			// Ophalen ventilatietype uit oplossing
			int indexOpenVerbrender = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
			var OpenVerbrandingstoestel = Probleem.OptieTypes[indexOpenVerbrender].Opties[Oplossing[indexOpenVerbrender]] as DhOpenVerbrandingstoestelOptie;

			// Ophalen van de tapwaterinstallatieopties
			int indexTapwaterOpwekker = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
			DhTapwaterOpwekkerOptie tapwaterOpwekker = Probleem.OptieTypes[indexTapwaterOpwekker].Opties[Oplossing[indexTapwaterOpwekker]] as DhTapwaterOpwekkerOptie;

			int indexTapwaterDistributie = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
			DhTapwaterDistributieOptie tapwaterDistributie = Probleem.OptieTypes[indexTapwaterDistributie].Opties[Oplossing[indexTapwaterDistributie]] as DhTapwaterDistributieOptie;

			int indexTapwaterAfgifte = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
			DhTapwaterAfgifteOptie tapwaterAfgifte = Probleem.OptieTypes[indexTapwaterAfgifte].Opties[Oplossing[indexTapwaterAfgifte]] as DhTapwaterAfgifteOptie;

			int indexDoucheWarmteTerugwinning = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
			DhDoucheWarmteTerugwinningOptie doucheWarmteTerugwinning = Probleem.OptieTypes[indexDoucheWarmteTerugwinning].Opties[Oplossing[indexDoucheWarmteTerugwinning]] as DhDoucheWarmteTerugwinningOptie;

			// Zonneboiler
			int indexZonneboiler = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
			DhZonneboilerOptie zonneboiler = Probleem.OptieTypes[indexZonneboiler].Opties[Oplossing[indexZonneboiler]] as DhZonneboilerOptie;

			// En het koelen
			int indexKoellingOpwekker = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingOpwekker);
			DhKoelingOpwekkerOptie koellingOpwekker = Probleem.OptieTypes[indexKoellingOpwekker].Opties[Oplossing[indexKoellingOpwekker]] as DhKoelingOpwekkerOptie;

			int indexKoellingDistributie = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingDistributie);
			DhKoelingDistributieOptie koellingDistributie = Probleem.OptieTypes[indexKoellingDistributie].Opties[Oplossing[indexKoellingDistributie]] as DhKoelingDistributieOptie;

			int indexKoellingAfgifte = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingAfgifte);
			var koellingAfgifte = Probleem.OptieTypes[indexKoellingAfgifte].Opties[Oplossing[indexKoellingAfgifte]];

			// Dakisolatie
			var DakopbouwIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.DakIsolatie);
			var DakIsolaties = new System.Collections.Generic.List<DhDakIsolatieOptie>(DakopbouwIndices.Count);

			for (var i = 0; i < DakopbouwIndices.Count; i++)
			{
				var newDak = Probleem.OptieTypes[DakopbouwIndices[i]].Opties[Oplossing[DakopbouwIndices[i]]] as DhDakIsolatieOptie;
				DakIsolaties.Add(newDak);
			}

			var GevelIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.GevelIsolatie);
			var GevelIsolaties = new System.Collections.Generic.List<DhGevelIsolatieOptie>(GevelIndices.Count);

			for (var i = 0; i < GevelIndices.Count; i++)
			{
				var newGevel = Probleem.OptieTypes[GevelIndices[i]].Opties[Oplossing[GevelIndices[i]]] as DhGevelIsolatieOptie;
				GevelIsolaties.Add(newGevel);
			}

			// Deuren
			var KozijnDeurIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnDeur);
			var DeurOpties = new System.Collections.Generic.List<DhKozijnDeurOptie>(KozijnDeurIndices.Count);

			for (var i = 0; i < KozijnDeurIndices.Count; i++)
			{
				var newOptie = Probleem.OptieTypes[KozijnDeurIndices[i]].Opties[Oplossing[KozijnDeurIndices[i]]] as DhKozijnDeurOptie;
				DeurOpties.Add(newOptie);
			}

			// Beglazing
			var BeglazingIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnGlas);

			var GlasOpties = new System.Collections.Generic.List<DhKozijnGlasOptie>(BeglazingIndices.Count);

			for (var i = 0; i < BeglazingIndices.Count; i++)
			{
				var newGlas = Probleem.OptieTypes[BeglazingIndices[i]].Opties[Oplossing[BeglazingIndices[i]]] as DhKozijnGlasOptie;
				GlasOpties.Add(newGlas);
			}

			// Panelen
			var PaneelIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnPaneel);

			var PaneelOpties = new System.Collections.Generic.List<DhKozijnPaneelOptie>(PaneelIndices.Count);

			for (var i = 0; i < PaneelIndices.Count; i++)
			{
				var newPaneel = Probleem.OptieTypes[PaneelIndices[i]].Opties[Oplossing[PaneelIndices[i]]] as DhKozijnPaneelOptie;
				PaneelOpties.Add(newPaneel);
			}

			// Profielen
			var ProfielIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.KozijnProfiel);

			var ProfielOpties = new System.Collections.Generic.List<DhKozijnProfielOptie>(ProfielIndices.Count);

			for (var i = 0; i < ProfielIndices.Count; i++)
			{
				var newProfiel = Probleem.OptieTypes[ProfielIndices[i]].Opties[Oplossing[ProfielIndices[i]]] as DhKozijnProfielOptie;
				ProfielOpties.Add(newProfiel);
			}

			// Vloerisolatie
			var VloerIsoIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.VloerIsolatie);

			var VloerOpties = new System.Collections.Generic.List<DhVloerIsolatieOptie>(VloerIsoIndices.Count);

			for (var i = 0; i < VloerIsoIndices.Count; i++)
			{
				var newVloer = Probleem.OptieTypes[VloerIsoIndices[i]].Opties[Oplossing[VloerIsoIndices[i]]] as DhVloerIsolatieOptie;
				VloerOpties.Add(newVloer);
			}

			// Zonwering
			var ZonweringIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Zonwering);

			var ZonweringOpties = new System.Collections.Generic.List<DhZonweringOptie>(ZonweringIndices.Count);

			for (var i = 0; i < ZonweringIndices.Count; i++)
			{
				var newZonwering = Probleem.OptieTypes[ZonweringIndices[i]].Opties[Oplossing[ZonweringIndices[i]]] as DhZonweringOptie;
				ZonweringOpties.Add(newZonwering);
			}

			// Afstandhouders
			var AfstandhouderIndices = mOptieTypePakket.GeefIndexen(EPGOptimalisatieOptieType.Afstandhoudertje);

			var AfstandhouderOpties = new System.Collections.Generic.List<DhAfstandhoudertjeOptie>(AfstandhouderIndices.Count);

			for (var i = 0; i < AfstandhouderIndices.Count; i++)
			{
				var newAfstandhouder = Probleem.OptieTypes[AfstandhouderIndices[i]].Opties[Oplossing[AfstandhouderIndices[i]]] as DhAfstandhoudertjeOptie;
				AfstandhouderOpties.Add(newAfstandhouder);
			}

			// Hulpenergie per maand t.b.v. de hulpenergie kengetallen bepaling.
			System.Collections.Generic.List<double> wa_h_aux_mi = new System.Collections.Generic.List<double>();
			System.Collections.Generic.List<double> wa_tap_aux_mi = new System.Collections.Generic.List<double>();
			System.Collections.Generic.List<double> wa_c_aux_mi = new System.Collections.Generic.List<double>();

			// Energielevering tbv verwarming en of koeling per maand voor zowel 'ci=elektriciteiten' als 'ci=overige' en elektriciteit.

			if (verwarmingOpwekker.EnergieDrager == ci)
			{
				bool Woningbouw = rekenZonesType.AlleZonesWoningBouw;

				int aantalWoonEenheden = gebouw.AantalWoonEenheden;

				// Bepaal de verhouding tussen de zones
				System.Collections.Generic.List<double> verhoudingZones = new System.Collections.Generic.List<double>();

				// Collects the usable floor area of every zone. Only the sum is used, for the
				// hybrid efficiency.
				foreach (DhRekenZoneVast z in rekenZonesType.RekenZones)
					verhoudingZones.Add(z.GebruiksOppervlakte);

				#region Totaal berekenen

				// Bereken alle warmteverliezen
				double E_H_totaal = 0;
				System.Collections.Generic.List<double> qu_hl_mi = new System.Collections.Generic.List<double>();
				// Each monthly call loops over all zones. qu_hl_mi keeps the values in month
				// order, so later code can read month m at index m-1.
				for (int m = 1; m <= 12; m++)
				{
					// Berekenen bruto energielevering per maand
					double E_H_maand = BerekenGeleverdeEnergieVerwarming(rekenZonesType, rekenZones, verwarmingOpwekker, verwarmingDistributie, verwarmingAfgifte, koellingOpwekker, koellingDistributie, ventilatievoorziening, ventilatieDistributie, gebouw, tapwaterOpwekker, tapwaterDistributie, tapwaterAfgifte, doucheWarmteTerugwinning, zonneboiler, OpenVerbrandingstoestel, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, VloerOpties, ZonweringOpties, AfstandhouderOpties, m, Woningbouw, Trace);
					qu_hl_mi.Add(E_H_maand);

					// Bepaal het totaal van alle maanden
					E_H_totaal = E_H_totaal + E_H_maand;
				}

				// Bereken de gemiddelde geleverde energie per maand
				double qu = Formules.P_em(qu_hl_mi, Trace);

				#endregion Totaal berekenen

				// Ophalen van de nodige gegevens
				VerwarmingssysteemEnum h_gen = verwarmingDistributie.VerwarmingsSysteem;
				System.Collections.Generic.List<WarmteAfgifteEnum> h_em_list = verwarmingAfgifte.AfgifteLichamen;
				double n_em = verwarmingAfgifte.AfgifteRendement;
				bool automatischeTemperatuurRegeling = verwarmingAfgifte.IndividueleBemetering;

				// Toekennen van warmteopwekker vermogen aan de maanden, bijhouden elektriciteitsverbruik
				double F_gen_pref = 1;
				double F_gen_npref = 0;
				double F_hp = 0;
				// A non-collective generator, together with Woningbouw, selects the variant of the
				// Tabel14_9 lookup used below.
				bool isVerwarmingsOpwekkerKachelKetel = !verwarmingOpwekker.IsCollectief;
				bool isHybride = verwarmingOpwekker.IsHybrideSysteem;
				bool toekennenOpwekkervermogen = true;
				// A positive generator energy fraction overrides the computed split. For example,
				// 0.7 gives a preferred share of 0.7 and a non-preferred share of 0.3, and 1.3 is
				// capped to 1 and 0.
				double energieFractie = verwarmingOpwekker.EnergieFractie;
				if (energieFractie > 0)
				{
					if (energieFractie > 1)
						energieFractie = 1;
					F_gen_pref = energieFractie;
					F_gen_npref = 1 - energieFractie;
					toekennenOpwekkervermogen = false;
				}
				// Without a fraction, the split comes from nominal power compared with qu. If
				// either is not positive, the preferred share stays 1 and the non-preferred share
				// stays 0.
				if (toekennenOpwekkervermogen)
				{
					// Bereken de maximale geleverde energie en pas hier het opwekkingsrendement aan
					double b_gen_h = verwarmingOpwekker.NominaalVermogen;
					if (b_gen_h > 0 && qu > 0)
					{
						// For a residential building with several dwellings, the nominal power is
						// multiplied by the number of dwellings. For example, 10 and 4 dwellings
						// give 40, which is compared with qu for the whole building.
						if (gebouw.IsWoonGebouw && aantalWoonEenheden > 1)
							b_gen_h = b_gen_h * aantalWoonEenheden;
						F_gen_pref = Tabel14_9.F_gen(Formules.b_gen_H(b_gen_h, qu, Trace), Woningbouw && isVerwarmingsOpwekkerKachelKetel);
						F_gen_npref = Formules.F_gen(F_gen_pref, Trace);
					}
				}

				// Bepaal het opwekkingsrendement
				double n_gen_H = 0;
				double n_gen_H_npref = 0;
				double n_gen_H_extra = 0;

				// For a hybrid, the efficiency comes from annual demand and total floor area. A
				// result of zero or less falls back to the general efficiency lookup.
				if (isHybride)
				{
					n_gen_H = BepaalOpwekkingsrendementVerwarmingHybride(verwarmingOpwekker, E_H_totaal, verhoudingZones.Sum());
					if (n_gen_H <= 0)
						n_gen_H = BepaalOpwekkingsrendementVerwarming(verwarmingOpwekker, false, h_gen, Woningbouw);
				}
				else
				{
					n_gen_H = BepaalOpwekkingsrendementVerwarming(verwarmingOpwekker, false, h_gen, Woningbouw);
				}

				// Berekenen rendement alternatieve opwekker t.b.v. niet voorkeursbron
				if (verwarmingOpwekker.HeeftAdditioneelToestel)
					n_gen_H_extra = BepaalOpwekkingsrendementVerwarming(verwarmingOpwekker, true, h_gen, Woningbouw);

				// Bereken het uiteindelijke energiegebruik en optellen bij het eerder berekende energiegebruik
				if (n_gen_H > 0)
					E_H = E_H + Formules.E(E_H_totaal, F_gen_pref, n_gen_H, Trace);
				if (n_gen_H_extra > 0)
				{
					// The non-preferred carrier is only set when the additional device has a
					// positive efficiency; otherwise it stays Geen.
					ci_H_npref = verwarmingOpwekker.AdditioneelEnergieDrager;
					E_H_npref = E_H_npref + Formules.E(E_H_totaal, F_gen_npref, n_gen_H_extra, Trace);
				}

				//  Toevoegen van verbruik waakvlam
				if (verwarmingOpwekker.HeeftWaakVlam)
				{
					// The fixed 2500 for a pilot flame is added to the annual E_H. In the monthly
					// arrays it goes into E_H_aux_mi rather than E_H_mi, so the sum of E_H_mi
					// differs from E_H by this amount.
					E_H = E_H + 2500;
				}

				// Bepaal de maandelijkse energiehoeveelheid
				for (int m = 1; m <= 12; m++)
				{
					// Monthly values use the same shares and efficiencies as the annual total,
					// applied to each month's delivered energy.
					if (n_gen_H > 0)
						E_H_mi[m - 1] = E_H_mi[m - 1] + Formules.E(qu_hl_mi[m - 1], F_gen_pref, n_gen_H, Trace);
					if (n_gen_H_extra > 0)
						E_H_npref_mi[m - 1] = E_H_npref_mi[m - 1] + Formules.E(qu_hl_mi[m - 1], F_gen_npref, n_gen_H_extra, Trace);

					// Toevoegen van verbruik waakvlam
					if (verwarmingOpwekker.HeeftWaakVlam)
					{
						// Conversie ('Omrekenen') naar de maandelijkse waarde.
						E_H_aux_mi[m - 1] = E_H_aux_mi[m - 1] + 2500 * (Tabel21_1.t(m) / Tabel21_1.t_an());
					}
				}

				// Bereken het hulpenergieverbruik

				bool hulpopwekingLeveringVoorkeur = false; // Variabele om op te geven of de opwekking vanuit de energiedrager van de 'verwarmingOpwekker' komt. Dit wordt het gebruikt om te kijken of de hulpenergie van de opwekker berekend moet worden.
				double W_H_aux_opw = 0;
				double W_H_aux_dis = 0;
				double W_H_aux_em = 0;
				// The flag is true only when there is no additional device. It goes to the
				// auxiliary-energy call of the main generator.
				hulpopwekingLeveringVoorkeur = !verwarmingOpwekker.HeeftAdditioneelToestel;

				// W_H_aux_mi is filled by each of these calls. isHybride is overwritten as an out
				// parameter by each call, so the value left by the last call decides the choice at
				// the hybrid check below.
				W_H_aux_opw = BepaalHulpenergieVerwarmingOpwekker(verwarmingOpwekker, hulpopwekingLeveringVoorkeur, E_H, F_gen_pref, qu_hl_mi, out isHybride, W_H_aux_mi, Trace);

				// Opwekkers met een eigen brander
				if (verwarmingOpwekker.HeeftAdditioneelToestel)
					W_H_aux_opw += BepaalHulpenergieVerwarmingOpwekkerAdditioneel(verwarmingOpwekker, hulpopwekingLeveringVoorkeur, E_H, F_gen_npref, qu_hl_mi, out isHybride, W_H_aux_mi, Trace);

				// The distribution auxiliary energy uses qu, the zone floor areas and the monthly
				// demand, and it also writes into W_H_aux_mi.
				W_H_aux_dis = BepaalHulpenergieVerwarmingDistributie(verwarmingDistributie, h_gen, qu, Woningbouw, verhoudingZones, qu_hl_mi, W_H_aux_mi, Trace);
				W_H_aux_em = BepaalHulpenergieVerwarmingZon();

				wa_h_aux_mi.Add(W_H_aux_opw);

				// Hulpenergie leveringsvoorkeur mag niet 2 keer in de berekening meegenomen worden.
				if (!isHybride)
					wa_tap_aux_mi.Add(W_H_aux_dis);
				else
					wa_tap_aux_mi.Add(0);

				wa_c_aux_mi.Add(W_H_aux_em);

				// Primary electricity is only added for an HR electric boiler, and only when both
				// conversion numbers are positive.
				if (verwarmingOpwekker.IsHRElektraKetel)
				{
					double omzettingselectrisch = verwarmingOpwekker.ElektrischOmzettingsGetal;
					double omzettingsthermisch = verwarmingOpwekker.ThermischOmzettingsGetal;
					if (omzettingselectrisch > 0 && omzettingsthermisch > 0)
					{
						// Bereken het primaire elektriciteitsverbruik
						double E_primair = Formules.E_pr_el(F_gen_pref, E_H_totaal, omzettingselectrisch, omzettingsthermisch, Trace);
						E_pr_el = E_pr_el + E_primair;
					}
				}

				// Bereken het humiliteitverlies
				double n_hum = 0;

				if (n_hum > 0)
				{
					if (n_gen_H > 0)
						E_hum_pref += F_gen_pref * n_hum / n_gen_H;
					if (n_gen_H_extra > 0)
						E_hum_npref += F_gen_npref * n_hum / n_gen_H_extra;
				}
			}

			// This runs even when the carrier branch was skipped, and then works on three empty
			// lists.
			Hulpenergie = Formules.W_aux(wa_tap_aux_mi, wa_h_aux_mi, wa_c_aux_mi, Trace);

			// Only the preferred annual energy is returned; every other result goes through the
			// out parameters.
			return E_H;
		}

		/// <summary>
		/// Tijdelijke gemaakt om te kunnen kijken welke warmteversporing het grootste deel berekend ivm geleverde energie
		/// </summary>
		private double BerekenGeleverdeEnergieVerwarming(DhRekenZoneOptieType RekenZoneOptieType, DhRekenZoneOptie RekenZoneOptie, DhVerwarmingOpwekkerOptie VerwarmingOpwekker, DhVerwarmingDistributieOptie VerwarmingDistributie, DhVerwarmingAfgifteOptie VerwarmingAfgifte, DhKoelingOpwekkerOptie KoelingOpwekker, DhKoelingDistributieOptie KoelingDistributie, DhVentilatieVoorzieningOptie VentilatieVoorziening, DhVentilatieDistributieOptie VentilatieDistributie, DhGebouwOptie GebouwOptie, DhTapwaterOpwekkerOptie TapwaterOpwekker, DhTapwaterDistributieOptie TapwaterDistributie, DhTapwaterAfgifteOptie TapwaterAfgifte, DhDoucheWarmteTerugwinningOptie DoucheWTWOptie, DhZonneboilerOptie ZonneboilerOptie, DhOpenVerbrandingstoestelOptie OpenVerbrandingsToestel, System.Collections.Generic.List<DhDakIsolatieOptie> DakIsolaties, System.Collections.Generic.List<DhGevelIsolatieOptie> GevelIsolaties, System.Collections.Generic.List<DhKozijnDeurOptie> DeurOpties, System.Collections.Generic.List<DhKozijnGlasOptie> GlasOpties, System.Collections.Generic.List<DhKozijnPaneelOptie> PaneelOpties, System.Collections.Generic.List<DhKozijnProfielOptie> ProfielOpties, System.Collections.Generic.List<DhVloerIsolatieOptie> VloerOpties, System.Collections.Generic.List<DhZonweringOptie> ZonweringOpties, System.Collections.Generic.List<DhAfstandhoudertjeOptie> AfstandhouderOpties, int Maand, bool Woningbouw, RegelgevingTrace Trace)
		{
			// For one month, sums each zone's heat demand after emission and distribution
			// efficiency. It returns 0 early when there is no heating system, no emitter, or, for
			// residential buildings, a negative distribution option reference.
			double E_H = 0;

			// The system type comes from the generator. When the generator reports Onbekend, the
			// distribution's system type is used instead.
			VerwarmingssysteemEnum h_gen = VerwarmingOpwekker.VerwarmingsSysteem;

			// Check of opwekker aanwezig is, anders dan zijn het de kenmerken van de distributie
			if (h_gen == VerwarmingssysteemEnum.Onbekend)
				h_gen = VerwarmingDistributie.VerwarmingsSysteem;

			System.Collections.Generic.List<WarmteAfgifteEnum> h_em_list = VerwarmingAfgifte.AfgifteLichamen;
			double n_em = VerwarmingAfgifte.AfgifteRendement;
			bool automatischeTemperatuurRegeling = VerwarmingAfgifte.IndividueleBemetering;

			// Without a system or without emitters, this month contributes nothing.
			if (h_gen == VerwarmingssysteemEnum.Geen || h_em_list.Count <= 0)
				return 0;

			TransportEnum h_medium_dis = VerwarmingDistributie.TransportMedium;
			TransportEnum c_medium_dis = KoelingDistributie.TransportMedium;

			bool verwarmingLageTemperatuur = VerwarmingOpwekker.IsLageTemperatuur;
			bool koelingLageTemperatuur = KoelingOpwekker.IsLageTemperatuur;

			// Bepaal of het systeemnummer 1, 2 of 3 is corresponderend met de ingaande, uitgaande en eind opwekker.
			int systeemnummer = Tabel14_5.Systeemnummer(h_medium_dis, c_medium_dis);

			// Distributie
			double temperatuur = 55;
			if (verwarmingLageTemperatuur)
				temperatuur = 45;
			bool individueleRegeling = VerwarmingAfgifte.IndividueleRegeling;

			int optieRef = VerwarmingDistributie.OptieRef;
			int optieCor = VerwarmingDistributie.OptieCor;

			double n_dis_int = 0;
			// Residential buildings combine a reference table value with a correction table value.
			// A negative OptieRef or OptieCor means the month yields 0.
			if (Woningbouw)
			{
				if (optieRef < 0 || optieCor < 0)
					return 0;

				double n_dis_int_ref = Tabel14_2.n_dis_int_ref(h_gen, optieRef, verwarmingLageTemperatuur);
				double n_dis_int_cor = Tabel14_3.n_dis_int_cor(h_gen, optieCor, verwarmingLageTemperatuur);

				// Bepaal of er een bufferVat aanwezig is
				double dV_dis = 0;
				// A buffer vessel adds 0.03 as dV_dis to the internal distribution efficiency.
				if (VerwarmingOpwekker.HeeftBufferVat)
					dV_dis = 0.03;

				n_dis_int = Formules.n_dis_int(n_dis_int_ref, n_dis_int_cor, dV_dis, Trace);
			}
			else
			{
				// Non-residential buildings take their value from Tabel14_5, and only when both
				// transport media are known; otherwise n_dis_int stays 0.
				bool HeeftGeisoleerdeLeidingen = VerwarmingDistributie.HeeftGeisoleerdeLeidingen;

				if (h_medium_dis != TransportEnum.Onbekend && c_medium_dis != TransportEnum.Onbekend)
				{
					n_dis_int = Formules.n_dis_int(Tabel14_5.a_H_dis(h_medium_dis, c_medium_dis, individueleRegeling, HeeftGeisoleerdeLeidingen), Trace);
				}
			}

			// Tabel 14.8.
			double f_p_em = 1;
			// Tabel 14.9.
			double f_p_dis = 1;

			// With both factors fixed at 1, n_dis is computed once per month and shared by every
			// zone.
			double n_dis = Formules.n_dis(n_dis_int, f_p_em, f_p_dis, Trace);

			foreach (DhRekenZoneVast z in RekenZoneOptieType.RekenZones)
			{
				// The heat demand of this zone for this month.
				double q_hl_mi = BepaalWarmtebehoefte(RekenZoneOptieType, RekenZoneOptie, z, VerwarmingOpwekker, KoelingOpwekker, VentilatieVoorziening, VentilatieDistributie, GebouwOptie, TapwaterOpwekker, TapwaterDistributie, TapwaterAfgifte, DoucheWTWOptie, ZonneboilerOptie, OpenVerbrandingsToestel, DakIsolaties, GevelIsolaties, DeurOpties, GlasOpties, PaneelOpties, ProfielOpties, VloerOpties, ZonweringOpties, AfstandhouderOpties, systeemnummer, Maand, Trace);

				// Emissie
				double n_em_mi = n_em;
				// The afgifte option's efficiency is used unless it is zero or less. In that case
				// the table values of all emitters are summed, with mBestaandeBouw choosing the
				// existing-building table, while the other table also uses room height.
				if (n_em_mi <= 0)
					if (h_gen != VerwarmingssysteemEnum.Geen && h_gen != VerwarmingssysteemEnum.Onbekend && h_em_list.Count > 0)
					{
						for (int i = 0; i < h_em_list.Count; i++)
						{
							if (mBestaandeBouw)
								n_em_mi += Tabel14_1.n_em_bb(h_gen, h_em_list[i], automatischeTemperatuurRegeling, temperatuur, z.IsWoningbouw);
							else
								n_em_mi += Tabel14_1.n_em(h_gen, h_em_list[i], automatischeTemperatuurRegeling, temperatuur, z.RuimteHoogte, z.IsWoningbouw);
						}

						// Bij een individuele regeling mag er niet voor een automatische temperatuur geregeld worden
						if (Woningbouw)
						{
							// A residential building without individual regulation multiplies the
							// summed efficiency by 0.8 before averaging.
							if (!individueleRegeling)
								n_em_mi *= 0.8;
						}

						// The value is averaged over the emitters, then rounded down to a multiple
						// of 0.01 within cTolerantie. For example, 0.95 and 0.90 sum to 1.85,
						// times 0.8 gives 1.48, and divided by 2 gives 0.74. Without the reduction
						// it would be 0.925, which rounds down to 0.92.
						n_em_mi = (n_em_mi / h_em_list.Count).AfrondenOpVeelVoudNaarOnder(0.01, cTolerantie);
					}

				// Verzamel alles
				System.Collections.Generic.List<double> q_em_block = new System.Collections.Generic.List<double>();
				System.Collections.Generic.List<double> q_gen_block = new System.Collections.Generic.List<double>();
				double Q_hl_em = 0;

				// With no positive emission efficiency, this zone's emission value stays 0 but is
				// still added to the list.
				if (n_em_mi > 0)
					Q_hl_em = Formules.Q_em(q_hl_mi, n_em_mi, Trace);
				q_em_block.Add(Q_hl_em);

				// Bereken Q_hl_dist
				double Q_hl_dist = 0;
				// With no positive distribution efficiency, the zone's distribution value stays 0.
				if (n_dis > 0)
					Q_hl_dist = Formules.Q_dis(q_em_block, q_gen_block, n_dis, Trace);

				// Bereken Qhl
				double Qhl_em_ht = 0;
				// Each zone's contribution is added to the monthly total that the caller collects
				// per month.
				E_H += Formules.Q_dis_nren(Q_hl_dist, Qhl_em_ht, Trace);
			}

			return E_H;
		}

		#endregion Private berekeningsmethodes
	}
}
