using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;

using DhGebouwModel;
using Regelgeving.Bouwbesluit;
using Regelgeving.Rapportage;

namespace Regelgeving.GGG97
{
	/// <summary>
	/// Het rekenobject geluid GGG97. Het Bouwbesluit verwijst in tabel 3.1 naar deze berekening.
	/// De rekenresultaten worden opgeslagen en kunnen desgewenst in een rapport worden weergegeven.
	/// </summary>
	public class Berekening
	{
		/// <summary>
		/// Results build up over each call and are never cleared, so a second call on the same
		/// object adds to the first call's tables.
		/// </summary>
		private Resultaat mResultaat;

		private const double cMaxIsolatieWaarde = 999.0;
		private const string cArtikelNr = "3.1";
		private const string cBerekeningNaam = "GGG97";
		private const string cOnderdeelAlgemeen = "Algemeen";
		private const string cOnderdeelGebied = "Verblijfsgebied";
		private const string cOnderdeelRuimte = "Verblijfsruimte";
		private const string cOnderdeelKozijn = "Daglichtopening";
		private const string cOnderdeelElement = "Gevelelement";

		/// <summary>
		/// Constructor, initialiseert de interne berekeningsdatastructuur.
		/// </summary>
		public Berekening()
		{
			Gebouwmodel = null;
			mResultaat = new Resultaat();
		}

		/// <summary>
		/// Het gebouwmodel waarvoor de berekening wordt uitgevoerd.
		/// </summary>
		public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

		/// <summary>
		/// Voer de berekening uit en geef aan of alles voldoet aan de geluidseisen.
		/// Geef desgewenst een rapport en split de validatiefouten.
		/// </summary>
		/// <param name="Rapport">Optioneel rapport om op te nemen</param>
		/// <param name="Opmerkingen">Opmerkingen en eventuele foutmeldingen.</param>
		/// <returns></returns>
		public bool VoldoetGeluid(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
		{
			bool result = true;

			if (Gebouwmodel == null)			{
				throw new DhException("Er is nog geen gebouwmodel geopend");			}

			Opmerkingen = new RegelgevingValidatie();
			BerekenGeluid(Opmerkingen);

			// Any error from the whole run, including unreadable values, marks the building as
			// failing.
			if (Opmerkingen.Fouten.Count > 0) 	{
				var tekst = "Het gebouw voldoet niet aan de Bouwbesluiteisen voor geluidwering";
				Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT, tekst,
					cBerekeningNaam, cOnderdeelAlgemeen, null, " ", " ", " ", cArtikelNr));
				result = false;			}

			// The report reads the results gathered during the calculation, so it must be made
			// after BerekenGeluid.
			if (Rapport != null) 				MaakRapportGeluid(Rapport);

			return result;
		}

		/// <summary>
		/// Voer de brutegeluidberekening uit.
		/// </summary>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		private void BerekenGeluid(RegelgevingValidatie Opmerkingen)
		{
			DhBasisGuidLijst lijstFun = RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel);
			for (int i = 0; i < lijstFun.Count; i++)			{
				DhBasisGuidLijst lijstGeb = RegelgevingDataExtractor.GeefVerblijfsgebieden(Gebouwmodel, lijstFun[i]);
				for (int j = 0; j < lijstGeb.Count; j++)				{
					BerekenGebied(lijstGeb[j], lijstFun[i], Opmerkingen);				}			}
		}

		/// <summary>
		/// Voer de brutegeluidberekening uit voor één geluidgevoelig gebied (verblijfsgebied).
		/// Het aantal ruimten in een geluidgevoelig gebied mag maximaal 4 zijn.
		/// Over het algemeen bestaat een geluidgevoelig gebied uit 1 ruimte.
		/// </summary>
		/// <param name="GebiedId"></param>
		/// <param name="FunctieId"></param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		private void BerekenGebied(Guid GebiedId, Guid FunctieId, RegelgevingValidatie Opmerkingen)
		{
			double geluidbelasting = 0.0;
			string naam = "";
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebiedId, "naam", out naam);

			GebruiksfunctieEnum gf = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieId);
			LawaaiSoortEnum lawaaisoort = BepaalSoortLawaai(GebiedId, out geluidbelasting, Opmerkingen);
			// An area with no loaded outdoor space adjacent is skipped without any note.
			if (lawaaisoort == LawaaiSoortEnum.NTB)			{
				return;			}

			bool isBedgebied = RegelgevingDataExtractor.IsBedgebied(Gebouwmodel, GebiedId);
			double GA_kg_req = Tabel3_1.GA_kg_req(gf, lawaaisoort, isBedgebied);
			double GA_diff = geluidbelasting - GA_kg_req;

			double SUr_total = 0.0;
			// Only when the outdoor load exceeds the allowed indoor level is a calculation needed;
			// e.g. a load of 58 dB and an allowed level of 33 dB gives a required insulation of 25
			// dB.
			if (GA_diff > 0.0)			{
				double GAkg_eigenschap = 0.0;

				// Bepaal totaal Sur en invoernis Lbinj per verblijfsruimte
				var ListLbinj = new List<double>();
				var ListVr = new List<double>();

				var ruimteLijst = RegelgevingDataExtractor.GeefVerblijfsruimtes(Gebouwmodel, GebiedId);
				for (int i = 0; i < ruimteLijst.Count; i++)				{
					double Vr = 0.0;
					double Lbinj = 0.0;
					double SUr = 0.0;
					if (BerekenRuimte(ruimteLijst[i], gf, naam, GA_diff, out Vr, out Lbinj, out SUr, Opmerkingen))				{
						// Only rooms that have exposed constructions add to the area total and the
						// lists, so the lists of levels and volumes stay the same length and in
						// the same order.
						SUr_total += SUr;
						ListLbinj.Add(Lbinj);
						ListVr.Add(Vr);					}				}

				// If no room has exposed area, the achieved insulation stays 0.0, and the "not
				// needed" note below is written instead of a check.
				if (SUr_total > 0.0)				{
					// Bereken nagalmtijd en GAkg
					double nagalmtijd = BepaalNagalmtijd(gf);
					GAkg_eigenschap = Formules.GAkg(ListLbinj, Constanten.c, nagalmtijd, SUr_total, ListVr);

					// opnemen in validatieverlsag
					if (Opmerkingen != null)					{
						var tekst = "Minimaal vereiste karakteristieke geluidwering van een verblijfsgebied";
						RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.INFORMATIE,
							tekst, cBerekeningNaam, naam, GebiedId, GA_diff.ToString(1), GAkg_eigenschap.ToString(1), gf.ToStringNL(), cArtikelNr);
						Opmerkingen.Items.Add(item);
						if (GAkg_eigenschap < GA_diff)						{
							tekst = naam + " voldoet niet aan de eis uit het Bouwbesluit";
							item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
								tekst, cBerekeningNaam, cOnderdeelGebied, GebiedId,
								GA_diff.ToString(1), GAkg_eigenschap.ToString(1), gf.ToStringNL(), cArtikelNr);
							Opmerkingen.Items.Add(item);						}					}				}

				// Opslag gegevens voor rapport
				GebiedInfo gebied = default(GebiedInfo);
				gebied.FunctieId = FunctieId;
				gebied.Naam = naam;
				gebied.VereisteGeluidwering = GA_diff;
				gebied.BehaaldeGeluidwering = GAkg_eigenschap;
				gebied.MaxBinnenniveau = GA_kg_req;
				gebied.Geluidbelasting = geluidbelasting;
				mResultaat.Gebieden.Add(gebied);			}

			if (Opmerkingen != null)			{
				// This note covers both an area that is not loaded enough and one whose rooms have
				// no exposed area.
				if (GA_diff <= 0.0 || SUr_total <= 0.0)				{
					string tekst = naam + ": geluidberekening is niet nodig";
					RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.INFORMATIE,
						tekst, cBerekeningNaam, cOnderdeelGebied, GebiedId, "",
						"", gf.ToStringNL(), cArtikelNr);
					Opmerkingen.Items.Add(item);				}			}
		}

		/// <summary>
		/// Bereken de specifieke geluidwering van een ruimte.
		/// </summary>
		/// <param name="RuimteId">Id van de verblijfsruimte.</param>
		/// <param name="Gebruiksfunctie"></param>
		/// <param name="GebiedNaam">Naam van het geluidgevoelig gebied.</param>
		/// <param name="GebiedEisGAk">Geluidwering volgens Bouwbesluit voor gebied.</param>
		/// <param name="GAr">Uitkomst speciefieke geluidwering van de ruimte [dB]</param>
		/// <param name="Vr">Uitkkomst inhoud van de verblijfsruimte [m3]</param>
		/// <param name="Sur">Invoer totaal door ruimte begrensd oppervlak [m2]</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns></returns>
		private bool BerekenRuimte(Guid RuimteId, GebruiksfunctieEnum Gebruiksfunctie,
			string GebiedNaam, double GebiedEisGAk, out double GAr, out double Vr, out double Sur, RegelgevingValidatie Opmerkingen)
		{
			bool result = false;
			GAr = 0.0;
			Vr = 0.0;
			Sur = 0.0;
			// A single room must reach 2 dB less than the area: with an area requirement of 25 dB,
			// each room needs 23 dB.
			double eisGAkg = GebiedEisGAk - 2.0;

			string ruimteNaam = "";
			double Geluidbelasting = 0.0;
			List<double> Spectrum = new List<double>();
			List<double> ListLbinj = new List<double>();

			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "naam", out ruimteNaam, Opmerkingen);
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "netto inhoud", out Vr, Opmerkingen);
			var conList = GeefGeluidbelasteElementen(RuimteId, out Geluidbelasting, out Spectrum, Opmerkingen);
			// Only a room with at least one noise-exposed construction counts; its return value
			// decides whether its area and levels join the area totals.
			result = conList.Count > 0;
			// A room without a positive net volume gets an error and no level calculation, because
			// the volume feeds the absorption and the rounding of the room insulation.
			if (Vr <= 0.0 & result)			{
				string tekst = ruimteNaam + " heeft geen waarde voor netto inhoud";
				RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
					tekst, cBerekeningNaam, cOnderdeelRuimte, RuimteId,
					" ", " ", Gebruiksfunctie.ToStringNL(), cArtikelNr);
				Opmerkingen.Items.Add(item);			}
			else if (result)			{
				// Bepaal nagalmtijd
				double nagalmtijd = BepaalNagalmtijd(Gebruiksfunctie);

				for (int i = 0; i < conList.Count; i++)				{
					// Bepaal geluidniveau per constructie
					OrientatieEnum orientatie = OrientatieEnum.Ongedefinieerd;
					var listI = new List<double>();
					var listO = new List<ElementInfo>();
					double eloppervlak = BepaalElementOppervlakte(conList[i], out orientatie);
					string elnaam = BepaalElementNaam(conList[i]);
					double Lbinj = BerekenLbinj(conList[i], RuimteId, Geluidbelasting, Spectrum, Vr, nagalmtijd,
						out listI, out listO, Opmerkingen);
					ListLbinj.Add(Lbinj);
					Sur += eloppervlak;

					ElementInfo element = default(ElementInfo);
					element.RuimteNaam = ruimteNaam;
					element.ElementNaam = elnaam;
					element.ElementType = string.Empty;
					element.Oppervlakte = eloppervlak;
					element.Orientatie = orientatie;
					element.BronNr = -1;
					element.Geluidniveau = Lbinj;
					element.IsolatieOktaafband = new List<double>();
					// The band list is only kept for the report when at most two bands are
					// missing; with more, an empty list is shown instead.
					if (listI.FindAll(IsMaxIsolatieWaarde).Count <= 2) 						element.IsolatieOktaafband = listI;
					element.IsolatieWaarde = -1.0;
					element.Rpart = -1.0;
					mResultaat.Elementen.Add(element);
					foreach (ElementInfo info in listO)					{
						mResultaat.Elementen.Add(info);					}				}

				// Bereken ruimteniveau en specifieke geluidwering van de ruimte
				double ListLbin = Formules.LbinA(ListLbinj);
				// The room insulation is the highest outdoor load on the room minus its total
				// indoor level, e.g. 60 dB outside and 33 dB inside gives 27 dB.
				GAr = Geluidbelasting - ListLbin;
				double GArOpgerond = Formules.GAkr(GAr, Vr, Constanten.c, nagalmtijd, Sur);

				// Bepaal absorptie van de ruimte
				double absorptie = Formules.A(Vr, nagalmtijd);

				// opnemen in validatieverlsag
				if (Opmerkingen != null)				{
					var tekst = "Minimaal vereiste karakteristieke geluidwering van een verblijfsruimte";
					RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.INFORMATIE,
						tekst, cBerekeningNaam, ruimteNaam, RuimteId, eisGAkg.ToString(1), GArOpgerond.ToString(1),
						Gebruiksfunctie.ToStringNL(), cArtikelNr);
					Opmerkingen.Items.Add(item);
					if (GArOpgerond < eisGAkg)					{
						tekst = ruimteNaam + " voldoet niet aan de eis uit het Bouwbesluit";
						item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
							tekst, cBerekeningNaam, cOnderdeelRuimte, RuimteId,
							eisGAkg.ToString(1), GArOpgerond.ToString(1), Gebruiksfunctie.ToStringNL(), cArtikelNr);
						Opmerkingen.Items.Add(item);					}				}

				// Opslag gegevens voor rapport
				RuimteInfo ruimte = default(RuimteInfo);
				ruimte.RuimteNaam = ruimteNaam;
				ruimte.GebiedNaam = GebiedNaam;
				ruimte.OppervlakteElementen = Sur;
				ruimte.Volume = Vr;
				ruimte.VereisteGeluidwering = eisGAkg;
				ruimte.BehaaldeGeluidwering = GArOpgerond;
				ruimte.Binnenniveau = ListLbin;
				ruimte.Geluidsabsorptie = absorptie;
				ruimte.MaxGeluidbelasting = Geluidbelasting;
				ruimte.Nagalmtijd = nagalmtijd;
				mResultaat.Ruimtes.Add(ruimte);			}

			return result;
		}

		/// <summary>
		/// Bepaal de geluidniveaubijdrage (invoer niveau) van een constructie of een kozijn.
		/// Als er meerdere onderdelen in het kozijn aanwezig zijn wordt
		/// er voor elk onderdeel per oktaafband een berekening uitgevoerd en
		/// later weer ingevoerd in lgk 27 formule voor berekening van de Lbinj.
		/// </summary>
		/// <param name="ElementId">Id van het element(Rekenconstructie of Kozijn) waarvan het geluidniveau wordt bepaald</param>
		/// <param name="Geluidbelasting">Geluidbelasting op de svh</param>
		/// <param name="Spectrum">Spectrumlijst met geluidbelasting in 1/1 oktaafbanden ter hoogte van de gevel</param>
		/// <param name="VolumeRuimte"></param>
		/// <param name="Nagalmtijd"></param>
		/// <param name="R">Lijst met Gelstbg waarden</param>
		/// <param name="Onderdelen">geluidbelastingsgegevens naar rapport</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns></returns>
		private double BerekenLbinj(Guid ElementId, Guid RuimteId, double Geluidbelasting, List<double> Spectrum, double VolumeRuimte,
			double Nagalmtijd, out List<double> R, out List<ElementInfo> Onderdelen, RegelgevingValidatie Opmerkingen)
		{
			R = new List<double>();
			Onderdelen = new List<ElementInfo>();
			Guid bouwdeelIid = BepaalElementBouwdeel(ElementId);
			string bouwdeelNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, bouwdeelIid);

			// berekening per oktaafband
			List<double> ListLbinj = new List<double>();

			double HmTovWegdek = BepaalHoogteMiddenGevelTovWegdek(ElementId, RuimteId);
			double afstand_tot_bron = BepaalAfstandGevelTotGeluidbron(ElementId);
			double gevelvlakfactor = BepaalGevelvlakfactor(ElementId, Opmerkingen);
			double gevelstructuurfactor = BepaalGevelstructuurfactor(ElementId, Opmerkingen);

			if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, bouwdeelIid))
			{
				DhBasisGuidLijst lijstOnderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(bouwdeelIid);
				// The parts of a window frame come both from its part list and from every named
				// relation, so all are merged before the loop.
				foreach (string rname in Gebouwmodel.GeefInstantieRelatieNamen(bouwdeelIid))
				{
					lijstOnderdelen.AddRange(Gebouwmodel.GeefInstantieSubInstanties(bouwdeelIid, DhDbKlasseEnum.BOUWDEEL, rname));
				}

				for (int i = 0; i < lijstOnderdelen.Count; i++)				{
					List<double> listLbijF = new List<double>();
					double oppervlakte = 0.0;
					double lengte = 0.0;
					List<double> lstGstlbg = new List<double>();
					string onderdeelnaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, lijstOnderdelen[i]);

					if (IsSuskastOfRooster(lijstOnderdelen[i]))					{
						// bij suskast: bereken invoerwaar per oktaafband, corrigeer met kdw
						RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, lijstOnderdelen[i], out lengte);
						if (lengte > 0.0)						{
							double DneA = 0.0;
							RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lijstOnderdelen[i], "Dn,e,A", out DneA, Opmerkingen);
							double Csk1 = Formules.Csk1(HmTovWegdek, afstand_tot_bron, DneA);

							if (LeesGeluidisolatieWaardes(lijstOnderdelen[i], out lstGstlbg))							{
								// Bepaal de totale correctiefactor voor het kozijn(svh + suskast) volgens formule in LAGA97
								CorrectiefactorenInfo corr = new CorrectiefactorenInfo();
								double dvBi = 0.0;
								double dvBu = 0.0;
								double abs = Formules.A(VolumeRuimte, Nagalmtijd);
								for (int j = 0; j < lstGstlbg.Count; j++)								{
									// A band marked with the sentinel is skipped, so listLbijF may
									// hold fewer than seven entries and its positions no longer
									// line up with the band index j.
									if (lstGstlbg[j] != cMaxIsolatieWaarde)									{
										// Spectrum is indexed by the same band index as the
										// insulation list; both are built by
										// LeesGeluidisolatieWaardes with seven entries, so the two
										// stay aligned.
										double LbuI = Spectrum[j];
										double LbuIf = Formules.Lbuji(Formules.Lbui(Geluidbelasting, LbuI),
											gevelvlakfactor, gevelstructuurfactor);

										// The sound-field factor depends on the band index j, so
										// it is looked up per band, while Csk1 holds for the whole
										// vent.
										double csk2f = BepaalGeluidveldfactor(lijstOnderdelen[i], j, out dvBi, out dvBu, Opmerkingen);
										double Lbinji = Formules.Lbinji(LbuIf, lstGstlbg[j], Csk1, csk2f, lengte, abs);
										listLbijF.Add(Lbinji);
										corr.Csk2.Add(csk2f);									}								}
								corr.RuimteNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, RuimteId);
								corr.ElementNaam = onderdeelnaam;
								corr.ElementType = BepaalOnderdeelType(lijstOnderdelen[i]);
								corr.HoogteTovWegdek = HmTovWegdek;
								corr.AfstandTotBron = afstand_tot_bron;
								corr.Csk1 = Csk1;
								corr.DneA = DneA;
								corr.AfstandReflectievlakBinnen = dvBi;
								corr.AfstandReflectievlakBuiten = dvBu;
								mResultaat.Correctiefactoren.Add(corr);							}						}					}

					else if (IsKierNaadOfRand(lijstOnderdelen[i]))					{
						RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, lijstOnderdelen[i], out lengte);
						if (lengte > 0.0 && LeesGeluidisolatieWaardes(lijstOnderdelen[i], out lstGstlbg))						{
							for (int j = 0; j < lstGstlbg.Count; j++)							{
								if (lstGstlbg[j] != cMaxIsolatieWaarde)								{
									double LbuI = Spectrum[j];
									double LbuIf = Formules.Lbuji(Formules.Lbui(Geluidbelasting, LbuI),
										gevelvlakfactor, gevelstructuurfactor);
									double abs = Formules.A(VolumeRuimte, Nagalmtijd);
									double Lbinji = Formules.Lbinji(LbuIf, lstGstlbg[j], lengte, abs);
									listLbijF.Add(Lbinji);								}							}						}					}

					else					{
						// bij constructie of kozijn
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel,
							lijstOnderdelen[i], "oppervlakte", out oppervlakte);
						if (oppervlakte > 0.0 && LeesGeluidisolatieWaardes(lijstOnderdelen[i], out lstGstlbg))						{
							// bij constructie
							for (int j = 0; j < lstGstlbg.Count; j++)							{
								if (lstGstlbg[j] != cMaxIsolatieWaarde)								{
									double LbuI = Spectrum[j];
									double LbuIf = Formules.Lbuji(Formules.Lbui(Geluidbelasting, LbuI),
										gevelvlakfactor, gevelstructuurfactor);
									double abs = Formules.A(VolumeRuimte, Nagalmtijd);
									double Lbinji = Formules.Lbinji(LbuIf, lstGstlbg[j], oppervlakte, abs);
									listLbijF.Add(Lbinji);								}							}						}					}

					ListLbinj.AddRange(listLbijF);

					// Parts without a positive area or length let no sound in and are left out of
					// the report.
					if (oppervlakte > 0.0 || lengte > 0.0)					{
						// opslag gegevens als er geluid binnenkomt
						ElementInfo onderdeel = default(ElementInfo);
						onderdeel.RuimteNaam = "";
						onderdeel.ElementNaam = onderdeelnaam;
						onderdeel.ElementType = BepaalOnderdeelType(lijstOnderdelen[i]);
						// For grilles and seams the length in metres is put into the area column,
						// which is why that report column reads "[m²] / [m]".
						if (lengte > 0.0)							onderdeel.Oppervlakte = lengte;
						else												onderdeel.Oppervlakte = oppervlakte;
						onderdeel.Orientatie = OrientatieEnum.Ongedefinieerd;
						onderdeel.BronNr = -1;
						onderdeel.Geluidniveau = Formules.LbinA(listLbijF);
						onderdeel.IsolatieOktaafband = lstGstlbg;
						onderdeel.IsolatieWaarde = -1.0;
						onderdeel.Rpart = -1.0;
						Onderdelen.Add(onderdeel);
						// More than two unreadable bands count as an error, which matches the rule
						// above that keeps at most two missing bands in the report.
						if (lstGstlbg.FindAll(IsMaxIsolatieWaarde).Count > 2)						{
							string tekst = "De geluidisolatiewaardes van " + onderdeelnaam +
								" in " + bouwdeelNaam + " kunnen niet uitgelezen worden";
							RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
								tekst, cBerekeningNaam, cOnderdeelKozijn, lijstOnderdelen[i]);
							// Seams, joints and edges hang under a part both as plain sub-parts
							// and through the named relations "kier", "naad" and "rand", so both
							// sources are gathered into one list.
							Opmerkingen.Items.Add(item);						}						DhBasisGuidLijst lstSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(lijstOnderdelen[i]);
						List<string> relaties = new List<string>();
						relaties.Add("kier");
						relaties.Add("naad");
						relaties.Add("rand");
						foreach (string relatie in relaties)
						{
							if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, lijstOnderdelen[i], relatie))
							{
								lstSubOnderdelen.AddRange(Gebouwmodel.GeefOnderdeelSubOnderdelen(lijstOnderdelen[i], relatie));
							}
						}						for (int s = 0; s < lstSubOnderdelen.Count; s++)						{
							if (IsKierNaadOfRand(lstSubOnderdelen[s]))							{
								RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, lstSubOnderdelen[s], out lengte);
								if (lengte > 0.0)								{
									// A new list is started per sub-part so its own level in the
									// report holds only its own bands; the same bands are also
									// added to the element total.
									listLbijF = new List<double>();
									if (LeesGeluidisolatieWaardes(lstSubOnderdelen[s], out lstGstlbg))									{
										for (int j = 0; j < lstGstlbg.Count; j++)										{
											if (lstGstlbg[j] != cMaxIsolatieWaarde)											{
												double LbuI = Spectrum[j];
												double LbuIf = Formules.Lbuji(Formules.Lbui(Geluidbelasting, LbuI),
													gevelvlakfactor, gevelstructuurfactor);
												double abs = Formules.A(VolumeRuimte, Nagalmtijd);
												double Lbinji = Formules.Lbinji(LbuIf, lstGstlbg[j], lengte, abs);
												listLbijF.Add(Lbinji);											}										}
										ListLbinj.AddRange(listLbijF);									}
									string subnaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, lstSubOnderdelen[s]);
									ElementInfo info = default(ElementInfo);
									info.RuimteNaam = "";
									info.ElementNaam = subnaam;
									info.ElementType = BepaalOnderdeelType(lstSubOnderdelen[s]);
									info.Oppervlakte = lengte;
									info.Orientatie = OrientatieEnum.Ongedefinieerd;
									info.BronNr = -1;
									info.Geluidniveau = Formules.LbinA(listLbijF);
									info.IsolatieOktaafband = lstGstlbg;
									info.IsolatieWaarde = -1.0;
									info.Rpart = -1.0;
									Onderdelen.Add(info);
									if (lstGstlbg.FindAll(IsMaxIsolatieWaarde).Count > 2)									{
										string tekst = "De geluidisolatiewaardes van " + subnaam + " in " +
											onderdeelnaam + " kunnen niet uitgelezen worden";
										RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
											tekst, cBerekeningNaam, cOnderdeelKozijn, lstSubOnderdelen[s]);
										Opmerkingen.Items.Add(item);									}								}							}						}					}				}			}
			else if (LeesGeluidisolatieWaardes(bouwdeelIid, out R))			{
				// alleen voor constructies (2018 nieuwbouw)
				List<double> listOktaafbandI = new List<double>();
				OrientatieEnum orientatie = OrientatieEnum.Ongedefinieerd;
				double oppervlakte = BepaalElementOppervlakte(ElementId, out orientatie);
				for (int i = 0; i < R.Count; i++)				{
					if (R[i] != cMaxIsolatieWaarde)					{
						double LbuI = Spectrum[i];
						double LbuIf = Formules.Lbuji(Formules.Lbui(Geluidbelasting, LbuI),
							gevelvlakfactor, gevelstructuurfactor);
						double abs = Formules.A(VolumeRuimte, Nagalmtijd);
						double Lbinji = Formules.Lbinji(LbuIf, R[i], oppervlakte, abs);
						listOktaafbandI.Add(Lbinji);					}				}
				ListLbinj.AddRange(listOktaafbandI);			}
			else			{
				string tekst = "De geluidisolatiewaardes van " + bouwdeelNaam + " kunnen niet uitgelezen worden";
				RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
					tekst, cBerekeningNaam, cOnderdeelKozijn, bouwdeelIid);
				Opmerkingen.Items.Add(item);			}

			return Formules.LbinA(ListLbinj);
		}

		/// <summary>
		/// Bereken de afstand van de gevel tot de geluidbron. Deze waarde wordt altijd
		/// minimaal als 10 m aangenomen. Dit volgens het Handboek Bouwakoestiek, cursus Geluidwering, 2005 (blz 2.4-3).
		/// </summary>
		/// <param name="ElementId">In te voeren element.</param>
		/// <returns>Bronafstand in meter.</returns>
		private double BepaalAfstandGevelTotGeluidbron(Guid ElementId)
		{
			// The source distance is at least 10 m.
			double result = 10.0;
			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ElementId))
			{
				double breedte = 0.0;
				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ElementId, "breedte geluidbelaste gevel", out breedte);
				if (breedte <= 0.0)				{
					// A missing facade width is filled in as 3333.33 and written back to the
					// model, so later runs read it as given; that value gives exactly 3333.33 × 3
					// / 1000 = 10 m.
					breedte = 3333.33;
					Gebouwmodel.WijzigInstantieEigenschapWaarde(ElementId, "breedte geluidbelaste gevel", breedte);				}
				// The width is taken in millimetres; three times it in metres is the distance,
				// e.g. 5000 mm gives 15 m.
				breedte = (breedte * 3.0) / 1000;
				result = Math.Max(result, breedte);			}
			return result;
		}

		/// <summary>
		/// Bepaal de hoogte van het midden van de constructie tov het wegdek.
		/// Bijvoorbeeld voor suskast boven kozijn: H1 = H + z + hi / 2
		/// waarbij hi = de hoogte van de ruimte.
		/// </summary>
		/// <param name="ElementId">Element.</param>
		/// <param name="RuimteId">Verblijfsruimte.</param>
		/// <returns>Hoogte in meter.</returns>
		private double BepaalHoogteMiddenGevelTovWegdek(Guid ElementId, Guid RuimteId)
		{
			double Hwegdek = 0.0;
			double Hverd = 0.0;
			double HRuimte = 0.0;

			// hoogte = wegdekniveau + vloerhoogte t.o.v. peil + (hoogte ruimte / 2)
			RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteId, "hoogte", out HRuimte);
			RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteId, "vloerhoogte t.o.v. peil", out Hverd);

			// bepaal hoogte aangrenzende wegdek bij silhoutt
			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ElementId))			{
				Guid idangrruimte = RegelgevingDataExtractor.GeefAangrenzendeRuimte(Gebouwmodel, RuimteId, ElementId);
				if (idangrruimte != Guid.Empty)				{
					RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, idangrruimte, "wegdekniveau", out Hwegdek);				}			}

			// Example: road level 0.5 m, floor 3.0 m above datum, room height 2.6 m gives 0.5 +
			// 3.0 + 1.3 = 4.8 m.
			return Hwegdek + Hverd + (HRuimte / 2);
		}

		/// <summary>
		/// Bepaal het object onderdeeltype.
		/// </summary>
		/// <param name="OnderdeelId">Id van het onderdeel waarvan het type wordt gezocht.</param>
		/// <returns>
		/// Het onderdeeltype.
		/// </returns>
		private string BepaalOnderdeelType(Guid OnderdeelId)
		{
			if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.BOUWDEEL)
			{
				string klasse, voorgrond, objtype, param1, param2;
				Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out klasse, out voorgrond, out objtype, out param1, out param2);
				// Type names are compared in lower case, so the report shows them in lower case.
				if (klasse.ToLower() == "knoop") return objtype.ToLower();				else if (klasse.ToLower().Contains("profiel")) return "profiel";				else if (klasse.ToLower().Contains("rooster")) return "rooster";				else if (klasse.ToLower().Contains("glas") || klasse.ToLower().Contains("beglazing")) return "glas";				else return klasse.ToLower();			}
			return string.Empty;		}

		/// <summary>
		/// Oktaafspecificatielijst. Deze bevat een geluidisolatiewaarde per frequentie.
		/// Als een geluidisolatiewaarde gelijk is aan cMaxIsolatieWaarde mag
		/// deze niet berekend worden. De isolatiewaarde staat niet in het
		/// specificatiebestand of heeft een b.k.w. waarde.
		/// </summary>
		/// <param name="IsolatieWaarde">Te controleren waarde.</param>
		/// <returns>
		/// Waar als de waarde de maximale isolatiewaarde is of overschrijdt.
		/// </returns>
		private bool IsMaxIsolatieWaarde(double IsolatieWaarde)
		{
			return IsolatieWaarde >= cMaxIsolatieWaarde;
		}

		/// <summary>
		/// Bepaal geluidveldfactor voor een frequentiespectrum van een object (langs de in- of uitvallende zijde).
		/// DvB_i is de afstand tot het reflecterende vlak binnen de ruimte
		/// DvB_u is de afstand tot het reflecterende vlak buiten de ruimte
		/// </summary>
		/// <param name="OnderdeelId">Id van het onderdeel.</param>
		/// <param name="OktaafbandIndex">Index van de oktaafband.</param>
		/// <param name="DvBi">Uitkomst afstand tot reflectievlak binnen.</param>
		/// <param name="DvBu">Uitkomst afstand tot reflectievlak buiten.</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns>
		/// De geluidveldfactor.
		/// </returns>
		private double BepaalGeluidveldfactor(Guid OnderdeelId, int OktaafbandIndex,
			out double DvBi, out double DvBu, RegelgevingValidatie Opmerkingen)
		{
			double result = 0.0;	// default geluidveldfactor
			DvBi = 0.0;
			DvBu = 0.0;

			// Alleen van toepassing als suskast of rooster.
			if (RegelgevingDataExtractor.IsSuskastOfRooster(Gebouwmodel, OnderdeelId)) 			{
				// Each reflecting surface inside and outside that has a distance set adds its own
				// Csk2; without either the factor stays 0.
				if (RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, OnderdeelId, "afstand tot plafond binnen", out DvBi))
					result += Tabel5.Csk2(OktaafbandIndex, DvBi);
				if (RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, OnderdeelId, "afstand tot plafond buiten", out DvBu))
					result += Tabel5.Csk2(OktaafbandIndex, DvBu);			}
			return result;		}

		/// <summary>
		/// Controleer of het een suskast of rooster betreft.
		/// </summary>
		/// <param name="OnderdeelId">Id van het kozijnonderdeel.</param>
		/// <returns>
		/// Waar als het een suskast of rooster betreft.
		/// </returns>
		private bool IsSuskastOfRooster(Guid OnderdeelId)
		{
			if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.BOUWDEEL)			{
				// Alleen voor onderdelen (van een kozijn)
				string klasse, voorgrond, objtype, param1, param2;
				Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out klasse, out voorgrond, out objtype, out param1, out param2);
				// This check is case sensitive, unlike BepaalOnderdeelType.
				return klasse.Contains("suskast") || klasse.Contains("ventilatie") ||
					klasse.Contains("brandrooster") || klasse.Contains("deurrooster") ||
					klasse.Contains("kozijnrooster") || klasse.Contains("muurrooster");			}
			return false;
		}

		/// <summary>
		/// Controleer of het een kier, naad of beglazingsrand betreft.
		/// </summary>
		/// <param name="OnderdeelId">onderdeel van het kozijnsubonderdeel.</param>
		/// <returns></returns>
		private bool IsKierNaadOfRand(Guid OnderdeelId)
		{
			// Ids that are not in the model, such as Guid.Empty, are rejected before their type is
			// asked for.
			if (Gebouwmodel.GeefAlleInstanties().Contains(OnderdeelId))			{
				if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.BOUWDEEL)				{
					// Alleen voor sub-onderdelen van (van een kozijn)
					string klasse, voorgrond, objtype, param1, param2;
					Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out klasse, out voorgrond, out objtype, out param1, out param2);
					return klasse == "knoop" && (objtype == "kier" || objtype == "naad" || objtype == "beglazingsrand");				}			}
			return false;
		}

		/// <summary>
		/// Bepaal de gevelstructuurfactor.
		/// </summary>
		/// <param name="ElementId">Id van het element.</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns>
		/// De gevelstructuurfactor.
		/// </returns>
		private double BepaalGevelstructuurfactor(Guid ElementId, RegelgevingValidatie Opmerkingen)
		{
			return 0.0;		}

		/// <summary>
		/// Bepaal de gevelvlakfactor.
		/// </summary>
		/// <param name="ElementId">Id van het element.</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns></returns>
		private double BepaalGevelvlakfactor(Guid ElementId, RegelgevingValidatie Opmerkingen)
		{
			return 0.0;		}

		/// <summary>
		/// Geef geluidbelasting en spectrum van de buitenruimte op de gevel.
		/// </summary>
		/// <param name="ElementId">Id van het element waarvan de geluidbelastingswaarden worden opgevraagd.</param>
		/// <param name="Geluidbelasting">Geluidbelasting op gevel.</param>
		/// <param name="Spectrum">Spectrumwaarden (7) van de geluidbelasting.</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns></returns>
		private bool GeefGeluidbelasting(Guid ElementId, out double Geluidbelasting, out List<double> Spectrum, RegelgevingValidatie Opmerkingen)
		{
			Geluidbelasting = 0.0;
			Spectrum = new List<double>(7);

			Guid ruimteId = RegelgevingDataExtractor.GeefBuitenRuimte(Gebouwmodel, ElementId);
			if (ruimteId != Guid.Empty)
			{
				string klasse, voorgrond, objtype, param;
				Gebouwmodel.GeefRuimteDeelObjecten(ruimteId, out klasse, out voorgrond, out objtype, out param);
				// Only an outdoor space of class "buiten" with foreground "lucht" and a positive
				// load counts as a noise source.
				if (klasse.ToLower() == "buiten" && voorgrond.ToLower() == "lucht")
				{
					double geluidbelasting = 0.0;
					if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimteId, "geluidbelasting", out geluidbelasting)
						&& geluidbelasting > 0.0)					{
						Geluidbelasting = geluidbelasting;
						if (LeesGeluidisolatieWaardes(ruimteId, out Spectrum))							return true;						else						{
							string tekst = "De correctiefactoren van spectrum " + param + " kunnen niet uitgelezen worden";
							RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VALIDATIE_FOUT,
								tekst, cBerekeningNaam, cOnderdeelAlgemeen, ruimteId);
							Opmerkingen.Items.Add(item);						}					}				}			}
			return false;
		}

		/// <summary>
		/// Vind de constructies van de ruimte die geluidbelast zijn
		/// en sla de maximale geluidbelasting en spectrum op.
		/// </summary>
		/// <param name="RuimteId">Te berekenen ruimte.</param>
		/// <param name="MaxBelasting">Maximale geluidbelasting van een rekenconstructie.</param>
		/// <param name="MaxSpectrum">Geluidbelasting op gevel uitgesplitst per oktaafband.</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns>
		/// Lijst met geluidbelaste constructies.
		/// </returns>
		private DhBasisGuidLijst GeefGeluidbelasteElementen(Guid RuimteId, out double MaxBelasting, out List<double> MaxSpectrum, RegelgevingValidatie Opmerkingen)
		{
			MaxBelasting = 0.0;
			MaxSpectrum = new List<double>(7);
			DhBasisGuidLijst lijst = new DhBasisGuidLijst();

			DhBasisGuidLijst verwezenLijst = Gebouwmodel.GeefRuimteConstructies(RuimteId);
			for (int i = 0; i < verwezenLijst.Count; i++)			{
				double belasting = 0.0;
				List<double> spectrum = new List<double>();
				if (GeefGeluidbelasting(verwezenLijst[i], out belasting, out spectrum, Opmerkingen))				{
					lijst.Add(verwezenLijst[i]);
					// The room uses the highest load of all its exposed constructions and that
					// construction's spectrum for all of them.
					if (belasting > MaxBelasting)					{
						MaxBelasting = belasting;
						MaxSpectrum = spectrum;					}				}			}
			return lijst;		}

		/// <summary>
		/// Bepaal het element BOUWDEEL.
		/// </summary>
		/// <param name="ElementId"></param>
		/// <returns>Id van het bouwdeel, of Guid.Empty.</returns>
		private Guid BepaalElementBouwdeel(Guid ElementId)		{
			Guid resultatenId = Guid.Empty;

			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ElementId))			{
				DhBasisGuidLijst lijst = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ElementId);
				if (lijst.Count == 1)				{
					resultatenId = lijst[0];				}			}
			return resultatenId;		}

		/// <summary>
		/// Naam van het BOUWDEEL.
		/// </summary>
		/// <param name="ElementId">Id van het element</param>
		/// <returns>
		/// De naam van het gevelelement.
		/// </returns>
		private string BepaalElementNaam(Guid ElementId)		{
			string resultaat = string.Empty;

			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ElementId))			{
				// uit elementnaam bepalen
				DhBasisGuidLijst lijst = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ElementId);
				if (lijst.Count > 0)					resultaat = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, lijst[0]);			}			else			{
				resultaat = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ElementId);			}
			return resultaat;		}

		/// <summary>
		/// Berekenen van het volledige oppervlak van een gevel.
		/// </summary>
		/// <param name="ElementId">Id.</param>
		/// <returns>
		/// Oppervlakte van de gevel in m2.
		/// </returns>
		private double BepaalElementOppervlakte(Guid ElementId, out OrientatieEnum Orientatie)
		{
			double oppervlakte = 0.0;
			Orientatie = OrientatieEnum.Ongedefinieerd;

			if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, ElementId))			{
				// Bepaal bruto oppervlakte plus kozijn
				RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, ElementId, out oppervlakte);

				// bepaal oriëntatie
				string orientatiestr = string.Empty;
				if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ElementId, "oriëntatie", out orientatiestr)) 					Orientatie = Enumeratie.VanStringNaarOrientatie(orientatiestr);
				
				// bepaal netto oppervlakte van het kozijn als geen totaal oppervlak opgegeven is
				if (oppervlakte <= 0.0)				{
					DhBasisGuidLijst lstsub = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ElementId);
					if (lstsub.Count == 1 && RegelgevingDataExtractor.IsKozijn(Gebouwmodel, lstsub[0]))					{
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lstsub[0], "oppervlakte", out oppervlakte);					}				}			}

			return oppervlakte;		}

		/// <summary>
		/// Lees de Geluidisolatie waarde van een kozijnonderdeel of een constructie uit.
		/// Deze waardes dienen opgeslagen te zijn in het opgegeven frequentiespectrum.
		/// </summary>
		/// <param name="ObjectId">Id van het op te vragen object met geluidisolatiespecten.</param>
		/// <param name="Oktaafband">Geluidoktaafspecten (63, 125, 250, 500, 1000, 2000, 4000)</param>
		/// <returns></returns>
		private bool LeesGeluidisolatieWaardes(Guid ObjectId, out List<double> Oktaafband)
		{
			Oktaafband = new List<double>(7);
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "0063"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "0125"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "0250"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "0500"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "1000"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "2000"));
			Oktaafband.Add(LeesGeluidisolatieWaarde(ObjectId, "4000"));

			// Only the 125 to 2000 Hz bands must be positive for the read to count as successful;
			// the 63 Hz and 4000 Hz bands may be missing and then stay at cMaxIsolatieWaarde.
			return (Oktaafband[1] > 0.0 && Oktaafband[2] > 0.0 && Oktaafband[3] > 0.0
				&& Oktaafband[4] > 0.0 && Oktaafband[5] > 0.0);		}

		/// <summary>
		/// Lees de specifieke geluidisolatiewaarde in bij een ObjectId:
		/// R in dB bij een element METNAAM = 'Luchtgeluidisolatie 125Hz' en 'Luchtgeluidisolatie 125 Hz'
		/// Corrigeerwaarde in dB bij een ruimte 'Correctiefactor 125 Hz'
		/// </summary>
		/// <param name="ObjectId">objectId met een geluidisolatie specificatie</param>
		/// <param name="Frequentie">Frequentie als string 0063 tot 4000 Hz</param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns></returns>
		private double LeesGeluidisolatieWaarde(Guid ObjectId, string Frequentie, RegelgevingValidatie Opmerkingen = null)
		{
			// A missing value is stored as cMaxIsolatieWaarde (999), and that sentinel is how
			// every later loop skips the band, so an unread band never enters the level sum.
			double isolatieWaarde = cMaxIsolatieWaarde;
			double isolatie = 0.0;

			// For a space (the outdoor space) the property read is the spectrum correction factor,
			// not an insulation value, so the same seven-band list shape serves as the outdoor
			// spectrum.
			if (Gebouwmodel.GeefInstantieType(ObjectId) == DhDbKlasseEnum.RUIMTE)			{
				if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ObjectId, "correctiefactor " + Frequentie + " Hz", out isolatie, Opmerkingen)) 
					isolatieWaarde = isolatie;
			}			else if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ObjectId, "luchtgeluidisolatie " + Frequentie + "Hz", out isolatie, Opmerkingen))			{
				isolatieWaarde = isolatie;
			}			else if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ObjectId, "luchtgeluidisolatie " + Frequentie + " Hz", out isolatie, Opmerkingen))			{
				isolatieWaarde = isolatie;
			}			return isolatieWaarde;		}

		/// <summary>
		/// Bepaal nagalmtijd voor algemeen en voor onderwijsfunctie.
		/// </summary>
		/// <param name="Gebruiksfunctie">De gebruiksfunctie.</param>
		/// <returns></returns>
		private double BepaalNagalmtijd(GebruiksfunctieEnum Gebruiksfunctie)
		{
			// Education uses a reverberation time of 0.8 s, every other function 0.5 s.
			if (Gebruiksfunctie == GebruiksfunctieEnum.Onderwijsfunctie) return 0.8;
			return 0.5;		}

		/// <summary>
		/// Bepaal soort geluid voor geluidgevoelig gebied volgens Bouwbesluit (nacht, dagavond, weg, spoor, mix)
		/// </summary>
		/// <param name="GebiedId">Id van een geluidgevoelig gebied.</param>
		/// <param name="LawaaiBelasting"></param>
		/// <param name="Opmerkingen">Eventueel opmerkingenverslag.</param>
		/// <returns>
		/// Lawaaisoort op basis van gebiedsruimten en de belasting aangrenzende buitenruimte.
		/// </returns>
		private LawaaiSoortEnum BepaalSoortLawaai(Guid GebiedId, out double LawaaiBelasting, RegelgevingValidatie Opmerkingen)
		{
			LawaaiSoortEnum result = LawaaiSoortEnum.NTB;
			LawaaiBelasting = 0.0;

			// Alle ruimtes in het gebied
			DhBasisGuidLijst ruimteLijst = Gebouwmodel.GeefRuimtegroepRuimtes(GebiedId);

			// Voor elke ruimte: loop aangrenzende buitenruimtes af en kijk welke geluidbelasting optreedt.
			// van aangrenzende buitenruimten
			for (int i = 0; i < ruimteLijst.Count; i++)			{
				DhBasisGuidLijst buitenLijst = RegelgevingDataExtractor.GeefAangrenzendeBuitenRuimtes(Gebouwmodel, ruimteLijst[i]);
				for (int j = 0; j < buitenLijst.Count; j++)				{
					string klasse, voorgrond, objtype, param;
					Gebouwmodel.GeefRuimteDeelObjecten(buitenLijst[j], out klasse, out voorgrond, out objtype, out param);
					if (klasse.ToLower() == "buiten" && voorgrond.ToLower() == "lucht")
					{
						double belasting = 0.0;
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, buitenLijst[j], "geluidbelasting", out belasting);
						// The noise type comes from the loudest adjacent outdoor space; on equal
						// loads the first one found stays.
						if (belasting > LawaaiBelasting)
						{
							LawaaiBelasting = belasting;
							result = Regelgeving.Bouwbesluit.Enumeratie.VanStringNaarLawaaiSoort(param);
						}							
					}
				}			}
			return result;		}

		/// <summary>
		/// Maak rapport geluid
		/// </summary>
		/// <param name="Rapport">Te vullen geluidrapport.</param>
		private void MaakRapportGeluid(RegelgevingRapport Rapport)
		{
			Rapport.NieuwHoofdstuk("Geluidberekening volgens GGG97");
			Rapport.LegeRegel();

			if (mResultaat.Bronnen.Count > 0)			{
				List<string> kolommen = new List<string>();
				kolommen.Add("\nnummer\n ");
				kolommen.Add("\nomschrijving\n ");
				kolommen.Add("\noriëntatie\n ");
				kolommen.Add("correctiefactor\nper oktaafband\n ");
				kolommen.Add("\ngeluidbelasting\n(Lden) [dB]");
				Rapport.NieuweTabel("Overzicht van de geluidbelaste elementen", kolommen);
				foreach (BronInfo bron in mResultaat.Bronnen) 				{
					BronInfo b = bron;
					List<string> rij = new List<string>();
					rij.Add(b.Nummer.ToString());
					rij.Add(b.Naam);
					rij.Add(b.Orientatie.ToString());
					rij.Add(VanOktaafArrayNaarString(b.Lawaaispectrum));
					rij.Add(b.Geluidbelasting.ToString(1));
					Rapport.NieuweTabelRij(rij);				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();			}
			if (mResultaat.Gebieden.Count > 0)			{
				List<string> kolommen = new List<string>();
				kolommen.Add("naam\n ");
				kolommen.Add("max. binnenniveau\n(LbinA) [dB]");
				kolommen.Add("geluidbelasting\n(Lden) [dB]");
				kolommen.Add("vereiste geluidwering\n[dB]");
				kolommen.Add("behaalde geluidwering\n[dB]");
				kolommen.Add("conclusie\n ");
				Rapport.NieuweTabel("Overzicht van de geluidbelaste gebieden", kolommen);
				Guid functieId = Guid.Empty;
				foreach (GebiedInfo gebied in mResultaat.Gebieden) 				{
					// A heading row with the function name is added each time the function
					// changes, so areas of one function should be stored next to each other.
					if (functieId == Guid.Empty || functieId != gebied.FunctieId)					{
						functieId = gebied.FunctieId;
						string functieNaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, functieId);
						Rapport.NieuweTabelRij(functieNaam);
						Rapport.MaakCelBold(0);					}
					List<string> rij = new List<string>();
					rij.Add("  " + gebied.Naam);
					rij.Add(gebied.MaxBinnenniveau.ToString(1));
					rij.Add(gebied.Geluidbelasting.ToString(1));
					rij.Add(gebied.VereisteGeluidwering.ToString(1));
					rij.Add(gebied.BehaaldeGeluidwering.ToString(1));
					if (gebied.BehaaldeGeluidwering >= gebied.VereisteGeluidwering)					{
						rij.Add("voldoet");					}					else					{
						rij.Add("voldoet niet");					}
					Rapport.NieuweTabelRij(rij);				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();			}

			if (mResultaat.Ruimtes.Count > 0)			{
				List<string> kolommen = new List<string>();
				kolommen.Add("\nnaam\n ");
				kolommen.Add("\nvolume\n[m³]");
				kolommen.Add("\nnagalmtijd\n[s]");
				kolommen.Add("geluids\nabsorptie\n(Ai)");
				kolommen.Add("opp. belaste\nschillen\n[m²]");
				kolommen.Add("max.\nbelasting\n(Lden) [dB]");
				kolommen.Add("binnen\nniveau\n(LbinA) [dB]");
				kolommen.Add("vereiste\ngeluidwering\n[dB]");
				kolommen.Add("behaalde\ngeluidwering\n[dB]");
				kolommen.Add("\nconclusie\n ");
				Rapport.NieuweTabel("Overzicht van de geluidbelaste ruimten", kolommen);
				string gebiedNaam = string.Empty;
				foreach (RuimteInfo ruimte in mResultaat.Ruimtes) 				{
					// A new area heading is written only when the area name changes from the row
					// before.
					if (gebiedNaam == string.Empty || gebiedNaam != ruimte.GebiedNaam)					{
						gebiedNaam = ruimte.GebiedNaam;
						Rapport.NieuweTabelRij(gebiedNaam);					}
					List<string> rij = new List<string>();
					rij.Add("  " + ruimte.RuimteNaam);
					rij.Add(ruimte.Volume.ToString(2));
					rij.Add(ruimte.Nagalmtijd.ToString(1));
					rij.Add(ruimte.Geluidsabsorptie.ToString(1));
					rij.Add(ruimte.OppervlakteElementen.ToString(2));
					rij.Add(ruimte.MaxGeluidbelasting.ToString(1));
					rij.Add(ruimte.Binnenniveau.ToString(1));
					rij.Add(ruimte.VereisteGeluidwering.ToString(1));
					rij.Add(ruimte.BehaaldeGeluidwering.ToString(1));
					if (ruimte.BehaaldeGeluidwering >= ruimte.VereisteGeluidwering)					{
						rij.Add("voldoet");					}					else					{
						rij.Add("voldoet niet");					}
					Rapport.NieuweTabelRij(rij);				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();			}

			if (mResultaat.Elementen.Count > 0)			{
				List<string> kolommen = new List<string>();
				kolommen.Add("naam\n ");
				kolommen.Add("oppervlakte / lengte\n    [m²] / [m]");
				kolommen.Add(" 63   125   250   500    1k    2k    4k\n ");
				kolommen.Add("geluidniveau\n(Lbin) [dB]");
				Rapport.NieuweTabel("Overzicht van de geluidbelaste elementen", kolommen);
				string ruimteNaam = string.Empty;
				foreach (ElementInfo element in mResultaat.Elementen) 				{
					// Parts are stored with an empty room name, so they fall under the heading of
					// the element before them.
					if (ruimteNaam == string.Empty || ruimteNaam != element.RuimteNaam)					{
						ruimteNaam = element.RuimteNaam;
						Rapport.NieuweTabelRij(ruimteNaam);					}
					List<string> rij = new List<string>();
					if (element.ElementType != string.Empty)						rij.Add("    " + element.ElementType + ": " + element.ElementNaam);					else						rij.Add("    " + element.ElementNaam);
					if (element.Oppervlakte < 0.0)						rij.Add("");					else						rij.Add(element.Oppervlakte.ToString(2));
					rij.Add(VanOktaafArrayNaarString(element.IsolatieOktaafband));
					rij.Add(element.Geluidniveau.ToString(1));
					Rapport.NieuweTabelRij(rij);				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();			}

			// Correctiefactoren
			bool suskastAanwezig = false;
			if (mResultaat.Correctiefactoren.Count > 0) 			{
				foreach (CorrectiefactorenInfo corr in mResultaat.Correctiefactoren) 					suskastAanwezig |= corr.ElementType.ToLower().Contains("suskast");			}
			// This table is only written when at least one of the correction rows is a vent box.
			if (mResultaat.Correctiefactoren.Count > 0 && suskastAanwezig)			{
				List<string> lijst = new List<string>();
				lijst.Add("\nnaam\n ");
				lijst.Add("hoogte schil\ntov wegdek\n(H) [m]");
				lijst.Add("afstand\ntot bron\n(D) [m]");
				lijst.Add("\nDne;A\n[dB(A)]");
				lijst.Add("\nCsk1\n[dB(A)]");
				lijst.Add("afstand tot\nreflectievlak\n(bi/bu) [m]");
				lijst.Add("Csk2\n125 250 500 1k 2k\n ");
				Rapport.NieuweTabel("Correctiefactoren bij suskasten", lijst);
				string ruimteNaam = string.Empty;
				foreach (CorrectiefactorenInfo corr in mResultaat.Correctiefactoren.OrderBy(x => x.RuimteNaam)) 				{
					if (corr.ElementType.ToLower().Contains("suskast"))					{
						if (ruimteNaam == string.Empty || ruimteNaam != corr.RuimteNaam)						{
							ruimteNaam = corr.RuimteNaam;
							Rapport.NieuweTabelRij(ruimteNaam);						}
						string binnenwaarde = corr.AfstandReflectievlakBinnen.ToString(1);
						// Distances above 0.5 m are shown as ">0,5" rather than as the number.
						if (corr.AfstandReflectievlakBinnen > 0.5) 							binnenwaarde = ">0,5";
						string buitenwaarde = corr.AfstandReflectievlakBuiten.ToString(1);
						if (corr.AfstandReflectievlakBuiten > 0.5) 							buitenwaarde = ">0,5";
						Rapport.NieuweTabelRij("    " + corr.ElementNaam);
						List<string> rij = new List<string>();
						rij.Add(" ");
						rij.Add(corr.HoogteTovWegdek.ToString(1));
						rij.Add(corr.AfstandTotBron.ToString(1));
						rij.Add(corr.DneA.ToString(1));
						rij.Add(corr.Csk1.ToString(1));
						rij.Add(binnenwaarde + " / " + buitenwaarde);
						rij.Add(VanOktaafArrayNaarString(corr.Csk2));
						Rapport.NieuweTabelRij(rij);					}				}
				Rapport.SluitTabel();
				Rapport.LegeRegel();			}
		}

		/// <summary>
		/// Conversie van oktaafwaarden naar een string.
		/// </summary>
		/// <param name="OktaafArray">Lijst met waarden per oktaafband.</param>
		/// <returns></returns>
		private string VanOktaafArrayNaarString(List<double> OktaafArray)
		{
			string result = string.Empty;
			foreach (double waarde in OktaafArray) 			{
				if (result != string.Empty)					result += "  ";
				// A band with the sentinel is shown as "-".
				if (waarde == cMaxIsolatieWaarde)					result += "-";
				else																result += waarde.ToString(1);			}
			return result;		}
	}
}
