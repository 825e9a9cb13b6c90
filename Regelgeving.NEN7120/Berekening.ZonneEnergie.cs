/*
 * Gathers the building-model inputs for the tap-water and solar-energy parts of the calculation.
 * It resolves which generator, distribution and emission parts serve a tap-water system, and reads
 * a shower heat-recovery unit. For a solar water heater it first resolves the part ids with
 * BepaalSysteemIdsZonneEnergie. It then reads collector, circuit, storage and accessory
 * properties, chooses a roof when the collector is roof-integrated, derives a shading factor, and
 * fills an optional result object. Every method assigns all its out parameters up front and
 * returns whether enough data was found. mGebruikteDakvlakken persists between calls and records
 * remaining roof area, so systems processed earlier get first pick of the roofs.
 */
using System;
using System.Linq;

using CYMELIA;
using LorsaLin;
using DhGebouwModel;
using DorviNo;
using DorviNo.Producten;
using DhGeometrie;
using Regelgeving.NEN7120Data;
using DhObject.Utilities;
using AlbeNia;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Returns true only when the preferred generator, distribution and emission ids are all
        /// found. The non-preferred generator may stay empty. The branch chosen decides which
        /// generator lookup (general or tap-water specific) supplies each role.
        /// </summary>
        private bool BepaalSysteemIdsTapwater(Guid SysteemId, out Guid PreferentId, out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
			// bepaling opwekker
			if (IsHybrideSysteem(SysteemId))
			{
				// In a hybrid system only the preferred tap-water generator counts, so the
				// non-preferred slot is always cleared.
				PreferentId = GeefOpwekkerTapwater(SysteemId, true);
				NietPreferentId = Guid.Empty;
			}
			else if (IsAlternatiefHybrideSysteem(SysteemId))
			{
				// In an alternative hybrid, the preferred generator comes from the general lookup
				// and the non-preferred one from the tap-water lookup.
				PreferentId = GeefOpwekker(SysteemId, true);
				NietPreferentId = GeefOpwekkerTapwater(SysteemId, false);

				// The booster check runs only on a found non-preferred generator, because an empty
				// id is never tested against the model.
				if (NietPreferentId != Guid.Empty && RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, NietPreferentId))
				{
					// When the second generator is a booster heat pump and the first is external
					// heat delivery, or the system is collective, the booster is promoted to sole
					// generator. Both paths then leave NietPreferentId empty.
					if (IsExterneWarmtelevering(PreferentId) || IsSysteemCollectief(SysteemId))
					{
						PreferentId = NietPreferentId;
						NietPreferentId = Guid.Empty;
					}
				}
			}
			else
			{
				PreferentId = GeefOpwekker(SysteemId, true);
				NietPreferentId = GeefOpwekker(SysteemId, false);

				// The general non-preferred generator is tested first. The tap-water one replaces
				// it only when that one is a booster, so a non-booster general generator is
				// otherwise kept.
				var vIsBw = NietPreferentId != Guid.Empty && RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, NietPreferentId);
				if (!vIsBw)
				{
					var vNietPreferentTw = GeefOpwekkerTapwater(SysteemId, false);
					vIsBw = vNietPreferentTw != Guid.Empty && RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, vNietPreferentTw);
					if (vIsBw)
					{
						NietPreferentId = vNietPreferentTw;
					}
				}

				// This is the same promotion as in the alternative-hybrid branch. It applies
				// whichever lookup supplied the booster.
				if (vIsBw)
				{
					if ((IsExterneWarmtelevering(PreferentId) || IsSysteemCollectief(SysteemId)))
					{
						PreferentId = NietPreferentId;
						NietPreferentId = Guid.Empty;
					}
				}
			}

			// bepaling distributiesysteem en afgiftesysteem
			if (RegelgevingDataExtractor.IsKlimaatsysteemTapwater(Gebouwmodel, SysteemId)) // gemengd systeem
			{
				// The tap-water climate-system test comes first, so such a system uses the shared
				// distribution and emission relations, not the tap-water-specific ones.
				DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
				AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
			}
			else if (RegelgevingDataExtractor.IsKlimaatsysteem(Gebouwmodel, SysteemId)) // gescheiden systeem
			{
				// A separate climate system keeps its tap-water parts under their own relations.
				DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributieTapwater);
				AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifteTapwater);
			}
			else // combiapparaat of wtw
			{
				DistributieId = GeefSysteemOnderdeel(SysteemId, cRelatieDistributie);
				AfgifteId = GeefSysteemOnderdeel(SysteemId, cRelatieAfgifte);
			}

            return PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty;
        }

        /// <summary>
        /// Reads only the first linked shower heat-recovery unit. It returns true only when that
        /// unit's "uitvoering" maps to a known connection type. (DWTWAansluitEnum)(-1) serves as
        /// the "unknown" marker.
        /// </summary>
        private Boolean BepaalSysteemDoucheWTW(Guid SysteemId, out Guid DWTWId, out DWTWAansluitEnum Aansluitwijze, out Double Rendement)
		{
			Rendement = 0.0;
			Aansluitwijze = (DWTWAansluitEnum)(-1);

			DWTWId = Guid.Empty;
			if (HeeftRelatie(SysteemId, cRelatieDoucheWTW))
			{
				var vOnderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieDoucheWTW);
				if (vOnderdelen.Count > 0)
				{
					DWTWId = vOnderdelen[0];

					var vUitvoering = String.Empty;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DWTWId, "uitvoering", out vUitvoering);
					RegelgevingDataExtractor.GeefRendement(Gebouwmodel, DWTWId, "rendement", out Rendement);
					// cTolerantie is added before snapping to a 0.05 step. This keeps a value that
					// floating-point error puts a hair under a step from dropping a whole step,
					// for example 0.4999999 staying at 0.50.
					Rendement = (Rendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);

					Aansluitwijze = Regelgeving.NEN7120Data.Enumeratie.VanStringNaarAansluitwijze(vUitvoering);

					// DWTWId and Rendement are already filled here even when the method returns
					// false for an unmapped "uitvoering".
					return Aansluitwijze != (DWTWAansluitEnum)(-1);
				}
			}

			return false;
		}
		
        /// <summary>
        /// Returns true only when the ids resolve, a boiler exists, the collector area is positive,
        /// the orientation is known and the slope is at most 180. F_sh_ob_an defaults to 1.0, which
        /// is its value when no collector is found. Validation messages and result fields are
        /// produced only when SysteemResult is not null. The method also writes "jaarlijkse
        /// tapvraag" back into the model.
        /// </summary>
        private bool BepaalSysteemZonneEnergie(Guid SysteemId, out Double Q_sav, out Double Q_dis_an, out Double F_sh_ob_an, out Double Collectoroppervlakte, 
            out Double Helling, out OrientatieEnum Orientatie, out Boolean Naverwarming, out Boolean NaverwarmingGas, out Double Volume, out Boolean Zonnekeur,
            EPGResultaatZonnecollectorSysteem SysteemResult)
		{
			Q_sav = 0.0;
			Q_dis_an = 0.0;
			F_sh_ob_an = 1.0;
			Collectoroppervlakte = 0.0;
            Helling = 0.0;
			Orientatie = (OrientatieEnum)(-1);
			Naverwarming = false;
			NaverwarmingGas = false;
			Volume = 0.0;
			Zonnekeur = false;

			var vZonneboilerId = Guid.Empty;
			var vNaverwarmerId = Guid.Empty;
			var vCollectorId = Guid.Empty;
			var vCircuitId = Guid.Empty;
			var vOpslagvatId = Guid.Empty;
			var vToebehorenId = Guid.Empty;

			if (BepaalSysteemIdsZonneEnergie(SysteemId, out vZonneboilerId, out vNaverwarmerId, out vCollectorId, out vCircuitId, out vOpslagvatId, out vToebehorenId))
			{
				if (vZonneboilerId != Guid.Empty)
				{
					// Q_dis_an is computed before the collector block because that block stores it
					// on the collector.
					Q_dis_an = Bereken_Q_dis_an(SysteemId);

					// This default name reaches the result only when the boiler has no
					// "uitvoering" text.
					var vNaverwarmerNaam = "niet geïntegreerd";
					var vCollectoren = String.Empty;
					var vCollectorType = String.Empty;
					var vCircuitNaam = String.Empty;
					var vOpslagvat = String.Empty;
					var vSituatie = (BeschaduwingSituatieEnum)(-1);

					// Naverwarmer: geïntegreerd en gasgestookt
					var vNaverwarmerIntegratie = String.Empty;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vZonneboilerId, "uitvoering", out vNaverwarmerIntegratie);
					// With an "uitvoering" text, integration is detected by the substring
					// "geïntegreerde" and gas firing by "gas". The fallback below tests
					// "gasgestookt" instead. Both use case-sensitive Contains.
					if (vNaverwarmerIntegratie != String.Empty)
					{
						vNaverwarmerNaam = vNaverwarmerIntegratie;
						Naverwarming = vNaverwarmerIntegratie.Contains("geïntegreerde");
						if (Naverwarming)
						{
							NaverwarmingGas = vNaverwarmerIntegratie.Contains("gas");
						}
					}
					else
					{
						var vOnderdeelTekst = String.Empty;
						var vOralv = String.Empty;
						var vIntegraaleNaverwarming = String.Empty;
						var vVulMedium = String.Empty;
						var vOnderdeelverbruikerstype = String.Empty;
						// Without an "uitvoering", the flags come from the boiler's sub-object
						// texts. Naverwarmer keeps its default name in that case.
						Gebouwmodel.GeefOnderdeelDeelObjecten(vZonneboilerId, out vOnderdeelTekst, out vOralv, out vIntegraaleNaverwarming, out vVulMedium, out vOnderdeelverbruikerstype);
						Naverwarming = vIntegraaleNaverwarming.Contains("geïntegreerde");
						if (Naverwarming)
						{
							NaverwarmingGas = vOnderdeelverbruikerstype.Contains("gasgestookt");
						}
					}

					// Collectoren
					if (vCollectorId != Guid.Empty)
					{
						// Hellingshoek en orientatie
						var vIntegratieDak = false;
						var vOrientatie = String.Empty;

						// The boolean results record whether area, slope and orientation were
						// actually filled in. They drive the validation messages below.
						var vAertuurOppervlakteIngevuld = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "apertuuroppervlakte", out Collectoroppervlakte);
						var vHellingsHoekIngevuld = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "hellingshoek", out Helling);
						var vIngevuld = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "oriëntatie", out vOrientatie);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "geïntegreerd", out vIntegratieDak);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "zonnekeur certificaat", out Zonnekeur);

						// An unrecognised orientation text becomes (OrientatieEnum)(-1), which
						// makes the final return false.
						Orientatie = vOrientatie.VanStringNaarOrientatie();

						// For a PVT system roof integration is forced off, so the entered slope
						// and orientation are always used.
						if (RegelgevingDataExtractor.IsPVTsysteem(Gebouwmodel, vZonneboilerId))
							vIntegratieDak = false;

						Guid vOptimaalDakId = Guid.Empty;
						var vOptimaalDak = String.Empty;
						if (vIntegratieDak)
						{
							// When a roof is found, the entered slope and orientation are
							// overwritten by the roof's values. When none is found, they keep
							// their entered values.
							BepaalOptimaleHellingEnOrientatie(Collectoroppervlakte, ref Helling, ref Orientatie, out vOptimaalDakId);
							if (vOptimaalDakId != Guid.Empty)
							{
								vOptimaalDak = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, vOptimaalDakId);
							}
						}

						// Melding indien hellingshoek en oriëntatie niet correct bekend gemaakt zijn door ontwikkelaar
						if (SysteemResult != null)
						{
							// Area is validated whether or not the collector is roof-integrated.
							// Slope and orientation are validated only when not integrated,
							// because roof values replace them otherwise.
							if (!vAertuurOppervlakteIngevuld || Collectoroppervlakte <= 0)
							{
								mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
									"Geen geldige appertuuroppervlakte ingevuld",
									GeefEpgNaam(true), "Bijdrage zonne-energiesysteem", SysteemId, " ", " "));
							}

							if (!vIntegratieDak)
								if (!vHellingsHoekIngevuld || Helling < 0 || Helling > 180)
									mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
										"Geen geldige hellingshoek ingevuld",
										GeefEpgNaam(true), "Bijdrage zonne-energiesysteem", SysteemId, " ", " "));
							if (!vIntegratieDak)
								if (!vIngevuld || Orientatie == (OrientatieEnum)(-1))
									mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
										"Geen geldige oriëntatie ingevuld",
										GeefEpgNaam(true), "Bijdrage zonne-energiesysteem", SysteemId, " ", " "));

							// The else pairs with the inner if. Without a roof a Tekort message is
							// added; with a roof, a message naming that roof is added.
							if (vIntegratieDak)
								if (vOptimaalDakId == Guid.Empty)
									mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Tekort,
										"Geen geschikt dakvlak gevonden",
										GeefEpgNaam(true), "Bijdrage zonne-energiesysteem", SysteemId, " ", " "));
								else
									mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
										"De zonnecollector volgt de hellingshoek en oriëntatie van dakvlak " + vOptimaalDak,
										GeefEpgNaam(true), "Bijdrage zonne-energiesysteem", SysteemId, " ", " "));
						}

						// vOptimaalDak is empty when no roof was chosen, so the name then ends in
						// " - ".
						vCollectoren = Gebouwmodel.GeefInstantieNaam(vCollectorId) + " - " + vOptimaalDak;
						vCollectorType = Gebouwmodel.GeefInstantieDeelObjectNaam(vCollectorId, DhDbKlasseEnum.DhDbProduct);

						// Beschaduwing
						vSituatie = GeefBeschaduwingSituatie(vCollectorId);

						var vA = 0.0;
						var vB = 0.0;
						var vC = 0.0;
						// Shading is built in three steps. Relative values a, b and c come from
						// the collector and the possibly roof-adjusted slope, the situation
						// combines them into one relative value, and that value gives F_sh_ob_an
						// together with slope and orientation.
						BepaalRelatieveWaardesBeschaduwing(vCollectorId, Helling, out vA, out vB, out vC);
						var vRelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(vSituatie, vA, vB, vC);
						F_sh_ob_an = Bepaal_F_sh_ob_zon(vSituatie, Helling, Orientatie, vRelatieveWaardeBeschaduwing);

                        // Q_dis_an is divided by 1000, the same factor used for Q_sav below, and
                        // rounded to three decimals. For example, 2345678 is stored as 2345.678.
                        Gebouwmodel.WijzigInstantieEigenschapWaarde(vCollectorId, "jaarlijkse tapvraag", Extensions.Afronden(Q_dis_an / 1000, 3));

                        // Jaarlijkse energiebesparing conform certificaat
                        // bij voorkeur de rekenwaarde, anders de jaarlijkse energiebesparing
                        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "jaarlijkse energiebesparing reken", out Q_sav))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorId, "jaarlijkse energiebesparing", out Q_sav);
                        }
                        // kWh naar Wh
                        Q_sav = Q_sav * 1000;

					}

					//Circulatiepomp circuit
					var vCollectorCircuitIsGeisoleerd = false;
					var vCollectorGeisoleerdIsolatiedikte = 0.0;
					if (vCircuitId != Guid.Empty)
					{
						vCircuitNaam = Gebouwmodel.GeefInstantieNaam(vCircuitId);
						// Insulation is recognised only from "geïsoleerd" in the product name.
						// Only the first pipe's insulation thickness is read.
						vCollectorCircuitIsGeisoleerd = Gebouwmodel.GeefInstantieDeelObjectNaam(vCircuitId, DhDbKlasseEnum.DhDbProduct).Contains("geïsoleerd");

						var vLeidingIds = Gebouwmodel.GeefOnderdeelSubOnderdelen(vCircuitId, cRelatieLeiding);
						if (vLeidingIds.Count > 0)
						{
							RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vLeidingIds[0], "isolatiedikte", out vCollectorGeisoleerdIsolatiedikte);
						}
					}

					//Zonneboiler opslagvat
					var vTapwaterOpslagvatGeisoleerd = false;
					var vTapwaterIsolatiedikte = 0.0;

                    if (vOpslagvatId != Guid.Empty)
                    {
						// Volume comes from the boiler's own storage sub-part. It is also passed
						// back to the caller and copied into the result.
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vOpslagvatId, "vloeistof inhoud", out Volume);

						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vOpslagvatId, "isolatiedikte", out vTapwaterIsolatiedikte);

						vOpslagvat = Gebouwmodel.GeefInstantieNaam(vOpslagvatId);
						vTapwaterOpslagvatGeisoleerd = Gebouwmodel.GeefInstantieDeelObjectNaam(vOpslagvatId, DhDbKlasseEnum.DhDbProduct).Contains("geïsoleerd");
					}

					//Zonneboiler toebehoren
					var vIsPomp = false;
					var vIsVorstbeveiliging = false;
					if (vToebehorenId != Guid.Empty)
					{
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vToebehorenId, "regeling pomp", out vIsPomp);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vToebehorenId, "vorstbeveiliging", out vIsVorstbeveiliging);
					}

					//Is het geval B, met een gelijkwaardigheidsverklaring?
					var vGelijkwaardigheid = false;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vZonneboilerId, "gelijkwaardigheidsverklaring", out vGelijkwaardigheid);

					// Certificates are collected only when the boiler carries an equivalence
					// declaration.
					if (vGelijkwaardigheid)
					{
						VerzamelCertificaten(vZonneboilerId);
					}


					// Zet de waarden in het resultaat
					if (SysteemResult != null)
					{
						SysteemResult.Naam = Gebouwmodel.GeefInstantieNaam(vZonneboilerId);
						SysteemResult.Naverwarmer = vNaverwarmerNaam;
						SysteemResult.GeintegreerdeNaverwarmer = Naverwarming;
						SysteemResult.NaverwarmingGas = NaverwarmingGas;
						SysteemResult.Collector = vCollectoren;
						SysteemResult.CollectorCircuit = vCircuitNaam;
						SysteemResult.Opslagvat = vOpslagvat;
						// The method label follows Q_sav > 0, not the vGelijkwaardigheid flag,
						// which is stored separately below.
						if (Q_sav > 0)
						{
							SysteemResult.Methode = "gelijkwaardigheidsverklaring";
						}
						else
						{
							SysteemResult.Methode = "a";
						}

						SysteemResult.Gelijkwaardigheid = vGelijkwaardigheid;

						// zet de gegevens van de collector
						var vC = new EPGResultaatZonnecollectorCollector();
						vC.Naam = vCollectoren;
						vC.Type = vCollectorType;
						vC.A_col = Collectoroppervlakte;
						vC.Helling = Helling;
						vC.Orientatie = Orientatie;
						vC.Beschaduwing = vSituatie;
						vC.F_sh_ob_an = F_sh_ob_an;
						vC.Zonnekeur = Zonnekeur;
						SysteemResult.Collectoren.Add(vC);

						// zet de gegevens van het distributiesysteem
						SysteemResult.Distributie.CircuitGeisoleerd = vCollectorCircuitIsGeisoleerd;
						SysteemResult.Distributie.CircuitIsolatiedikte = vCollectorGeisoleerdIsolatiedikte;
						SysteemResult.Distributie.Pompregeling = vIsPomp;
						SysteemResult.Distributie.Vorstbeveiliging = vIsVorstbeveiliging;
						SysteemResult.Distributie.Opslagvat = vOpslagvat;
						SysteemResult.Distributie.OpslagvatGeisoleerd = vTapwaterOpslagvatGeisoleerd;
						SysteemResult.Distributie.OpslagvatIsolatiedikte = vTapwaterIsolatiedikte;
						SysteemResult.Distributie.OpslagvatInhoud = Volume;
					}

					// Slope is checked only against 180 here. Negative slopes are reported above
					// but do not block a true result.
					return Collectoroppervlakte > 0 && Orientatie != (OrientatieEnum)(-1) && Helling <= 180;
				}
			}

			return false;
		}
		
        /// <summary>
        /// Searches the roofs bounding the spaces of every calculation zone for room for a panel of
        /// PaneelOppervlakte. A flat roof wins outright and sets 36 degrees south. Otherwise the
        /// sloped roof with the lowest OptimaleOrientatieEnum value that has enough area is kept.
        /// Helling and Orientatie are changed only when a roof is chosen. The area used is then
        /// booked in mGebruikteDakvlakken for later calls.
        /// </summary>
        private void BepaalOptimaleHellingEnOrientatie(Double PaneelOppervlakte, ref Double Helling, ref OrientatieEnum Orientatie, out Guid OptimaalDakId)
        {
			OptimaalDakId = Guid.Empty;

			// vBesteOrientatie starts at geen. A sloped roof is taken only when its enum value is
			// lower, so the member order of OptimaleOrientatieEnum decides preference.
			var vBesteHelling = -1.0;
			var vBesteOrientatie = OptimaleOrientatieEnum.geen;

			var vBrutoOppervlakte = 0.0;
			var vOppervlakte = 0.0;
			var vGekozenOppervlakte = 0.0;

			var vUitgekozenDak = false;
			var vUitgekozenSchuin = false;

			foreach (var vRkz in mRekenzones.Keys)
			{
				// alleen ruimtes mogen geteld worden die bij deze rekenzone horen
				// er mogen ook ruimtes zijn die verwarmd of gekoeld worden maar niet bij deze rekenzone horen, bijv zone C.
				var vRuimteIds = GeefRekenzoneRuimtes(vRkz, true);
				foreach (var vRuimteId in vRuimteIds)
				{
					foreach (var vConstructieId in Gebouwmodel.GeefRuimteConstructies(vRuimteId))
					{
						var vConstructieOppervlakte = 0.0;
						var vConstructieOrientatie = String.Empty;

						RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, vConstructieId, out vConstructieOppervlakte);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vConstructieId, "oriëntatie", out vConstructieOrientatie);

						// Alle dakvlakken in aanmerking nemen
						var vBouwdelen = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(Gebouwmodel, vConstructieId, false);
						foreach (var vBouwdeelId in vBouwdelen)
						{
							if (!vUitgekozenDak && RegelgevingDataExtractor.IsDak(Gebouwmodel, vBouwdeelId))
							{
								var vHellingsHoek = -1.0;
								RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vBouwdeelId, "hellingshoek", out vHellingsHoek);

								var vOrientatie = vConstructieOrientatie.VanStringNaarOptimaleOrientatie();

								// A slope within 5 degrees either way counts as flat. That needs
								// gross area 2.5/1.5 times the panel, so a 6 m² panel needs 10 m².
								var vVlakkeCollector = (Math.Abs(vHellingsHoek) <= 5);
								vOppervlakte = PaneelOppervlakte;
								if (vVlakkeCollector)
									vOppervlakte = 2.5 * PaneelOppervlakte / 1.5; // bruto
								var vSchuinCollector = (vHellingsHoek > 5 && vHellingsHoek <= 90);

								var vOppervlakteToetsen = false;
								// A roof already booked by an earlier system is eligible only
								// while its remaining area covers the need. An unbooked roof is
								// always eligible.
								if (mGebruikteDakvlakken.Keys.Contains(vBouwdeelId))
								{
									vOppervlakteToetsen = mGebruikteDakvlakken[vBouwdeelId] >= vOppervlakte;
								}
								
								if (!mGebruikteDakvlakken.Keys.Contains(vBouwdeelId) || vOppervlakteToetsen)
								{
									if (vVlakkeCollector)
									{
										// The comparison uses the area of the bounding
										// construction, not of the roof part itself. A flat match
										// overrides any earlier sloped choice, and vUitgekozenDak
										// then stops the search.
										if (vConstructieOppervlakte >= vOppervlakte)
										{
											vBesteHelling = 36.0;
											vBesteOrientatie = OptimaleOrientatieEnum.Z;
											vUitgekozenDak = true;
											OptimaalDakId = vBouwdeelId;
											vBrutoOppervlakte = vConstructieOppervlakte;
											vGekozenOppervlakte = vOppervlakte;
										}
									}
									else if (vOrientatie != OptimaleOrientatieEnum.geen)
									{
										if (vSchuinCollector)
										{
											if (vConstructieOppervlakte >= vOppervlakte && vOrientatie - vBesteOrientatie < 0)
											{
												vBesteOrientatie = vOrientatie;
												vBesteHelling = vHellingsHoek;
												vUitgekozenSchuin = true;
												OptimaalDakId = vBouwdeelId;
												vBrutoOppervlakte = vConstructieOppervlakte;
												vGekozenOppervlakte = vOppervlakte;
											}
										}
									}
								}
							}
						}
					}
				}
			}

			if (vUitgekozenDak || vUitgekozenSchuin)
			{
				Helling = vBesteHelling;
				// The chosen enum is converted through its name into OrientatieEnum, so the
				// members of both enums must share names.
				Orientatie = vBesteOrientatie.ToString().VanStringNaarOrientatie();
				
				// On first use the roof's gross area minus the used area is stored; later uses
				// subtract. For example, a 30 m² roof holding 10 m² keeps 20, and a second 10 m²
				// need leaves 10.
				if (!mGebruikteDakvlakken.Keys.Contains(OptimaalDakId))
				{
					mGebruikteDakvlakken.Add(OptimaalDakId, vBrutoOppervlakte - vGekozenOppervlakte);
				}
				else
				{
					mGebruikteDakvlakken[OptimaalDakId] -= vGekozenOppervlakte;
				}
			}
		}
        
        /// <summary>
        /// Reads the collector characteristics used by method "b". It returns true only when IAM,
        /// a_1 and V_bu are all positive. VlakkePlaat starts true and stays true when no collector
        /// is linked. Methode is set to "b" whenever a solar relation exists, which overwrites the
        /// label set by BepaalSysteemZonneEnergie if the same result object is passed afterwards.
        /// </summary>
        private bool BepaalSysteemExtraZonneEnergie(Guid SysteemId, out bool VlakkePlaat, out bool Afdekking, out Boolean SpectraalSelectief, 
            out Boolean Nachtstroom, out Boolean Geisoleerd, out Double a_1, out Double a_2, out Double IAM, out Double V_bu,
            EPGResultaatZonnecollectorSysteem SysteemResult)
		{
			VlakkePlaat = true;
            Afdekking = false;
			SpectraalSelectief = false;
			Nachtstroom = false;
			Geisoleerd = false;

			a_1 = 0.0;
			a_2 = 0.0;
			IAM = 0.0;
			V_bu = 0.0;

			if (HeeftRelatie(SysteemId, cRelatieZonneEnergieSysteem)) // Zonnesysteem
			{
				var vOnderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
				if (vOnderdelen.Count > 0)
				{
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vOnderdelen[0], "nachtstroom", out Nachtstroom);

					// Zonnecollector
					var vCollectorCollectoren = new DhBasisGuidLijst();

					// PVT systems take their collector from the panel relation and others from the
					// collector relation, matching BepaalSysteemIdsZonneEnergie.
					if (RegelgevingDataExtractor.IsPVTsysteem(Gebouwmodel, vOnderdelen[0]))
					{
						if (HeeftRelatie(vOnderdelen[0], cRelatiePaneel))
						{
							vCollectorCollectoren = Gebouwmodel.GeefOnderdeelSubOnderdelen(vOnderdelen[0], cRelatiePaneel);
						}
					}
					else if (HeeftRelatie(vOnderdelen[0], cRelatieZonnecollector))
					{
						vCollectorCollectoren = Gebouwmodel.GeefOnderdeelSubOnderdelen(vOnderdelen[0], cRelatieZonnecollector);
					}
                    if (vCollectorCollectoren.Count > 0)
					{
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorCollectoren[0], "hoekafhankelijkheidscoëfficiënt", out IAM);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorCollectoren[0], "spectraal selectief", out SpectraalSelectief);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorCollectoren[0], "warmteverliescoëfficiënt", out a_1);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vCollectorCollectoren[0], "warmteverliescoëfficiënt temperatuurafhankelijk", out a_2);
						var vConstructieSoort = Gebouwmodel.GeefInstantieDeelObjectNaam(vCollectorCollectoren[0], DhDbKlasseEnum.DhDbProduct);
						// Lower-casing makes these two product-name tests case-insensitive, unlike
						// the "geïsoleerd" test below.
						VlakkePlaat = vConstructieSoort.ToLower().Contains("vlakke plaat");
						Afdekking = vConstructieSoort.ToLower().Contains("met afdekking");
					}

					// Collectorcircuit geisoleerd
					if (HeeftRelatie(vOnderdelen[0], cRelatieCollectorCircuit))
					{
						var vSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(vOnderdelen[0], cRelatieCollectorCircuit);
						if (vSubOnderdelen.Count > 0)
						{
							Geisoleerd = Gebouwmodel.GeefInstantieDeelObjectNaam(vSubOnderdelen[0], DhDbKlasseEnum.DhDbProduct).Contains("geïsoleerd");
						}
					}
				}

				// Volume opslagvat
				if (HeeftRelatie(SysteemId, cRelatieOpslagvat))
				{
					// V_bu is read from a storage relation on the system itself. Volume in
					// BepaalSysteemZonneEnergie instead comes from the boiler's own storage
					// relation.
					var vOpslagvatOnderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
					if (vOpslagvatOnderdelen.Count > 0)
					{
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, vOpslagvatOnderdelen[0], "vloeistof inhoud", out V_bu);
					}
				}

				if (SysteemResult != null)
				{
					SysteemResult.Methode = "b";
				}

				return IAM > 0 && a_1 > 0 && V_bu > 0;
			}

			return false;
		}
		
		/// <summary>
		/// Takes the first item of each relation. It returns true only when boiler, collector and
		/// circuit are all found; the after-heater, storage and accessories are optional and may
		/// stay empty.
		/// </summary>
		private bool BepaalSysteemIdsZonneEnergie(Guid SysteemId, out Guid ZonneboilerId, out Guid NaverwarmerId, out Guid CollectorId, out Guid CircuitId,
            out Guid OpslagvatId, out Guid ToebehorenId)
		{
			ZonneboilerId = Guid.Empty;
			NaverwarmerId = Guid.Empty;
			CollectorId = Guid.Empty;
			CircuitId = Guid.Empty;
			OpslagvatId = Guid.Empty;
            ToebehorenId = Guid.Empty;

            if (HeeftRelatie(SysteemId, cRelatieZonneEnergieSysteem)) // Zonnesysteem
            {
				var vOnderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
				if (vOnderdelen.Count > 0)
				{
					ZonneboilerId = vOnderdelen[0];

					// Naverwarmer
					if (HeeftRelatie(ZonneboilerId, cRelatieNaverwarmer))
					{
						var vSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieNaverwarmer);
						if (vSubOnderdelen.Count > 0)
						{
							NaverwarmerId = vSubOnderdelen[0];
						}
					}

					// Zonnecollector
					var vCollectorCollectoren = new DhBasisGuidLijst();

					// The PVT test runs on the boiler, so a PVT system with only a collector
					// relation yields no collector and the method returns false.
					if (RegelgevingDataExtractor.IsPVTsysteem(Gebouwmodel, ZonneboilerId))
					{
						if (HeeftRelatie(ZonneboilerId, cRelatiePaneel))
						{
							vCollectorCollectoren = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatiePaneel);
						}
					}
					else if (HeeftRelatie(ZonneboilerId, cRelatieZonnecollector))
					{
						vCollectorCollectoren = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieZonnecollector);
					}
					if (vCollectorCollectoren.Count > 0)
					{
						CollectorId = vCollectorCollectoren[0];
					}

					// Collectorcircuit
					if (HeeftRelatie(ZonneboilerId, cRelatieCollectorCircuit))
					{
						var vSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieCollectorCircuit);
						if (vSubOnderdelen.Count > 0)
						{
							CircuitId = vSubOnderdelen[0];
						}
					}

					//Opslagvat
					if (HeeftRelatie(ZonneboilerId, cRelatieOpslagvat))
					{
						var vSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieOpslagvat);
						if (vSubOnderdelen.Count > 0)
						{
							OpslagvatId = vSubOnderdelen[0];
						}
					}

					//Zonneboiler toebehoren
					if (HeeftRelatie(ZonneboilerId, cRelatieToebehoren))
					{
						var vSubOnderdelen = Gebouwmodel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieToebehoren);
						if (vSubOnderdelen.Count > 0)
						{
							ToebehorenId = vSubOnderdelen[0];
						}
					}

					return ZonneboilerId != Guid.Empty && CollectorId != Guid.Empty && CircuitId != Guid.Empty;
				}
			}

			return false;
        }
    }
}
