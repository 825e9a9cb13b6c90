/*
 * Evaluates KFBO properties against the property of an EBO or against an overriding input value,
 * and links bottom-up search records to the parent build relations of a BO.
 * Match1KfboEigOpEboEigOfInputEig gets a range rule for each KFBO property from
 * BepaalKfboEigBereikCriterium and caches it in the PlusFilterCache. It then evaluates the rule
 * and feeds the outcome into a per-KFBO statistics record and an optional trace log. Those records
 * live in the static PlusFilterMatchingStatistiekenDHash, which is created on first use and then
 * printed and cleared by VerwerkPlusFilterStatistieken, so matching runs come before that call.
 * The UP methods walk circular queues of opbouw relations and attach each admissible parent
 * relation to a ZkBoRec.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using ValleZa;

namespace DhDbData.MemoryDb
{
	internal partial class DhDbMemDbpZoekSessie
	{
		// Match 1 KFBO eigenschap op de EBO eigenschap of op de waarde van een input eigenschap
		private void Match1KfboEigOpEboEigOfInputEig(DhDbAlgObjectRec KfboRec, DhDbEigenschapRec KfboEigRec, DhDbItemRec EigItemRec, DhDbKlasseRec OnderBotRec, DhDbAlgObjectRec OnderBoRec, DhDbAlgObjectRec[] EboDoRecRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, object InputWaardeObj, bool PropageerUp, bool MatchInputEig, bool EigOpDisk, bool ViaFbo, DhDbPlusFilterCache PlusFilterCache, ref bool KfboMatch, ref int AantFilterendeEigsVerwerkt, out bool BreakUitKfboEigLoop, ref bool MaakPlusFilterStatistiekEnEvtLog, ref DhDbPlusFilterStatistieken PlusFilterStatistieken)
		{
			// Cleared first, so every return path, including the early one below, leaves the
			// caller's property loop running.
			BreakUitKfboEigLoop = false;

			bool IsGeenFullKfboEig = !(KfboEigRec is DhDbEigenschapFullRec);
			eItemWaardeType WaardeType = EigItemRec.WaardeType;
			bool EigWaardeTypeIsZoekbaar = DhDbItemSet.KfboEigWaardeTypenZoekbaar[(int)WaardeType];
			bool HasWaarde = KfboEigRec.Waarde != null;
			// Skips properties whose value type is not marked searchable or that carry neither a
			// value nor a range; such a property is not counted in AantFilterendeEigsVerwerkt and
			// cannot set KfboMatch to false.
			if (!EigWaardeTypeIsZoekbaar || !(HasWaarde || KfboEigRec.Bereik.Length != 0)) {
				return;
			}
			bool Continue = true;
			eDhDbPlusFilterMatchBepalend PlusFilterMatchBepalend = eDhDbPlusFilterMatchBepalend.Onbepaald;
			// String properties are matched as substrings, which also makes an empty value invalid
			// and requires a list-type range rule during derivation.
			bool MatchAlsSubString = WaardeType == eItemWaardeType.DhString;


			DhBereikRegel RegelBereikCriterium = null;
			bool IsRaakKfboEig2Criterium = false;
			if (IsGeenFullKfboEig) {
				// Only non-Full property records are cached, keyed by reference; a
				// DhDbEigenschapFullRec is derived again on every call. A cached null means an
				// earlier derivation failed, so a hit with null marks the property invalid without
				// repeating the work.
				IsRaakKfboEig2Criterium = PlusFilterCache.KfboEig2BereikRegelDHash.TryGetValue(KfboEigRec, out RegelBereikCriterium);
			}
			if (IsRaakKfboEig2Criterium) {
				// The hit and miss counters are static on DhDbPlusFilterCache, so they are shared
				// by every caller rather than kept per cache.
				DhDbPlusFilterCache.NRaakKfboEig2BereikRegelDHash++;
				if (RegelBereikCriterium == null) {// Helaas er was geen valide bereikcriterium voor deze KfboEig
					Continue = false;
					PlusFilterMatchBepalend = eDhDbPlusFilterMatchBepalend.KfboEigInvalid;
				}
			} else {
				DhDbPlusFilterCache.NMisKfboEig2BereikRegelDHash++;
				// A parse failure inside the derivation throws, so nothing is cached in that case;
				// a false return is cached as a null rule.
				Continue = BepaalKfboEigBereikCriterium(KfboEigRec, WaardeType, HasWaarde, MatchAlsSubString, out RegelBereikCriterium);
				if (IsGeenFullKfboEig) {
					PlusFilterCache.KfboEig2BereikRegelDHash.Add(KfboEigRec, RegelBereikCriterium);
				}
				if (!Continue) {// Helaas kan geen 1 valide bereikcriterium worden afgeleid voor deze KfboEig
					PlusFilterMatchBepalend = eDhDbPlusFilterMatchBepalend.KfboEigInvalid;
				}
			}
			if (Continue) {
				if (MatchInputEig) {
					// InputWaardeObj is filled in only when it is still null; it is a by-value
					// parameter here, so the value found is used for this evaluation only.
					ZetInputWaardeObject(EigItemRec, InputEigDieEboEigOverruledList, ref InputWaardeObj);
					Continue = DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(RegelBereikCriterium, InputWaardeObj, MatchAlsSubString, null, WaardeType);
					// The input path always reports InputEigWaarde as the deciding reason, whether
					// the comparison matched or not.
					PlusFilterMatchBepalend = eDhDbPlusFilterMatchBepalend.InputEigWaarde;
				} else { // Match de EBO eigenschap met het gegeven bereik
					// On the EBO path the evaluator itself reports, through
					// PlusFilterMatchBepalend, which element decided the outcome.
					Continue = DhDbMemDbpZoekLib.EvalueerPlusFilterEigenschapCriteriumVoorEbo(MemDbpManager, OnderBoRec, EboDoRecRow, OnderBotRec, EigItemRec, RegelBereikCriterium, MatchAlsSubString, PlusFilterCache, KfboEigRec, out PlusFilterMatchBepalend);
				}
			}
			// Maak #Matches en #NoMatches bij
			if (MAAK_PLUSFILTER_STATISTIEK) {
				// Whether to collect statistics and log is decided only at the first filtering
				// property of a KFBO, while the counter is still 0, and the ref flag carries that
				// decision to the following properties. A null id set selects every KFBO.
				if (AantFilterendeEigsVerwerkt == 0) {
					if (PlusFilterStatistiekEnLogKfboIds == null || PlusFilterStatistiekEnLogKfboIds.Contains(KfboRec.Id)) {
						MaakPlusFilterStatistiekEnEvtLog = true;
						PlusFilterStatistieken = GeefPlusFilterStatistiekenVoorKfbo(KfboRec, ViaFbo);
					}
				}
				if (MaakPlusFilterStatistiekEnEvtLog) {
					// Runs before the counter is incremented below, so the update receives the
					// zero-based position of this property within the KFBO.
					PlusFilterStatistieken.UpdateVoor1EigMatching(Continue, PropageerUp, EigOpDisk, AantFilterendeEigsVerwerkt, KfboEigRec);
					LogPlusFilterMatching(KfboRec, EigItemRec, Continue, PlusFilterMatchBepalend, OnderBotRec, OnderBoRec, EboDoRecRow, PropageerUp, ViaFbo);
				}
			}
			// Counts every property that reached evaluation, matched or not.
			AantFilterendeEigsVerwerkt++;
			if (!Continue) {
				KfboMatch = false;
				// With DOE_ALLE_KFBO_EIGS set, the loop continues after a mismatch so the
				// statistics see every property; otherwise it stops at the first mismatch, and the
				// counts become lower bounds, which the printouts mark with '>'.
				BreakUitKfboEigLoop = DOE_ALLE_KFBO_EIGS ? false : true;
			}
		}
			
		#region REGION_BEGIN_VISIE_ONLY
		// Functie waarin InputWaardeObj lazy kan worden gezet bij de eerste matchpoging,
		// de functie wordt bij elke poging aangeroepen.
		// De waarde wordt gehaald uit de sDhDbInputEigDieEboEigOverruled met de gegeven EigItemRec.
		private static void ZetInputWaardeObject(DhDbItemRec EigItemRec, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, ref object InputWaardeObj)
		{
			// The list is scanned for the entry whose EigItemRec is the very same object and stops
			// at the first one. An empty list leaves the default struct with a null EigItemRec,
			// which trips the assertion.
			if (InputWaardeObj == null) {
				// InputWaardeObj moet worden afgeleid mbv gematchte inputEig
				sDhDbInputEigDieEboEigOverruled InputEigDieEboEigOverruled = new sDhDbInputEigDieEboEigOverruled();
				for (int I = 0; I < InputEigDieEboEigOverruledList.Count; I++) {
					InputEigDieEboEigOverruled = InputEigDieEboEigOverruledList[I];
					if (ReferenceEquals(InputEigDieEboEigOverruled.EigItemRec, EigItemRec)) {
						break;
					}
				}
				DhDbLog.LogAssert(InputEigDieEboEigOverruled.EigItemRec != null, "MEMDBZS_ZTWRDOBJ_NTFOUND");
				InputWaardeObj = InputEigDieEboEigOverruled.Waarde;
			}
		}
		

		// Log matching van KfboEig en InputEig
		private static void LogPlusFilterMatching(DhDbAlgObjectRec KfboRec, DhDbItemRec EigItemRec, bool Match, eDhDbPlusFilterMatchBepalend PlusFilterMatchBepalend, DhDbKlasseRec OnderBotRec, DhDbAlgObjectRec OnderBoRec, DhDbAlgObjectRec[] EboDoRecRow, bool PropageerUp, bool ViaFbo)
		{
			// All work is skipped unless LOG_PLUSFILTER_MATCHING is set. A non-null EigItemRec
			// means the outcome of a single property, while null means the outcome of a whole KFBO
			// on an EBO; each of the four combinations with match or mismatch has its own switch.
			if (LOG_PLUSFILTER_MATCHING) {

				bool IsEigOutStr = EigItemRec != null;

				bool LogMatchVoor1Eig = IsEigOutStr && Match && LOG_PLUSFILTER_MATCH_PER_EIG;
				bool LogNoMatchVoor1Eig = IsEigOutStr && !Match && LOG_PLUSFILTER_NOMATCH_PER_EIG;
				bool LogMatchVoorKfboOpEbo = !IsEigOutStr && Match && LOG_PLUSFILTER_MATCH_PER_KFBO_OP_EBO;
				bool LogNoMatchVoorKfboOpEbo = !IsEigOutStr && !Match && LOG_PLUSFILTER_NOMATCH_PER_KFBO_OP_EBO;

				if (LogMatchVoor1Eig || LogNoMatchVoor1Eig || LogMatchVoorKfboOpEbo || LogNoMatchVoorKfboOpEbo) {
					// The naming context comes from the first entry of the KFBO's opbouw relation
					// queue: its item relation, that relation's item and the parent object. The
					// assertion catches an empty queue before Next is dereferenced.
					DhDbLog.LogAssert(!DhDbQueueItem.IsQHeadNullOfLeeg(KfboRec.QOmvatOpbouwRelaties), "MEMDBZS_LGPLSFLTRM_NOOR");
					AldeRenOpbouwRelatieRec OpbouwRelatieRec = (AldeRenOpbouwRelatieRec)KfboRec.QOmvatOpbouwRelaties.Next.Data;
					DhDbOpbouwItemRelatieRec OrKfboInKfboRelatieRec = (DhDbOpbouwItemRelatieRec)OpbouwRelatieRec.QHoortBijOpbouwItemRelatie.QHead.Data;
					DhDbItemRec OrItemKfboInKfboRec = (DhDbItemRec)OrKfboInKfboRelatieRec.QHoortBijItem.QHead.Data;
					DhDbAlgObjectRec OpbouwObjKfbo = (DhDbAlgObjectRec)OrKfboInKfboRelatieRec.QHoortBijBovenObject.QHead.Data;

					string ItemNaam = OrItemKfboInKfboRec.MaakItemStr();
					string OpbouwObjKfboNaam = OpbouwObjKfbo.MaakAlgObjStr();
					string KfboNaam = KfboRec.MaakAlgObjStr();
					string ViaFboText = (ViaFbo) ? (" met"): (" zonder");
					string UpEnDownText = (PropageerUp) ? ("up-"): ("down-");
					string MatchText = (Match) ? ("Match") : ("NonMatch");
					string OnderBotNaam = OnderBotRec.KlasseBasisRec.KlasseEnum.ToString();
					string OnderBoWithOnderBoGuidStr = OnderBotRec.KlasseBasisRec.KlasseEnum.ToString()  + "{" + OnderBoRec.Id.ToString() + "}";
					
					// Appends one EboDoRecRow entry per deelobject item relation of OnderBoRec, so
					// the row must hold at least that many elements; with two relations the text
					// reads Klasse{id}|a|b.
					for (int I = 0; I < OnderBoRec.AantalDeelobjectItemRelaties; I++) {
						string AoStr = EboDoRecRow[I].MaakAlgObjStr();
						OnderBoWithOnderBoGuidStr += "|" + AoStr;
					}
					
					
					// Example shape: "KFBO k in opbouw p<item> met FBO heeft down-NonMatch in EIG
					// e wegens KfboEigInvalid op EBO Klasse{id}|a".
					string OutStr = "KFBO " + KfboNaam + " in opbouw " + OpbouwObjKfboNaam + ItemNaam + ViaFboText + " FBO heeft " + UpEnDownText + MatchText;
					if (IsEigOutStr) {
						string EigNaam = EigItemRec.MaakItemStr();
						OutStr += " in EIG " + EigNaam + " wegens " + PlusFilterMatchBepalend;
					}
					OutStr += " op EBO " + OnderBoWithOnderBoGuidStr;
					
					LogPlusFilterMatchingOut(OutStr, LogMatchVoor1Eig, LogNoMatchVoor1Eig, LogMatchVoorKfboOpEbo, LogNoMatchVoorKfboOpEbo);
				}

			}
		}
		#endregion REGION_END_VISIE_ONLY
		
		#region REGION_BEGIN_VISIE_ONLY
		/// <summary>
		/// At most one flag is true for a call from LogPlusFilterMatching, because they split on
		/// property versus KFBO and on match versus mismatch; each one selects its own trace code
		/// at Informational severity.
		/// </summary>
		private static void LogPlusFilterMatchingOut(string OutStr, bool LogMatchVoor1Eig, bool LogNoMatchVoor1Eig, bool LogMatchVoorKfboOpEbo, bool LogNoMatchVoorKfboOpEbo)
		{
			if (LogMatchVoor1Eig) {
				DhDbLog.LogTrace("MEMDBZS_LGPLSFLTRM_MATCHV1EIG", DhDbLogSeverity.Informational, OutStr);
			} else if (LogNoMatchVoor1Eig) {
				DhDbLog.LogTrace("MEMDBZS_LGPLSFLTRM_NMTCHV1EIG", DhDbLogSeverity.Informational, OutStr);
			} else if (LogMatchVoorKfboOpEbo) {
				DhDbLog.LogTrace("MEMDBZS_LGPLSFLTRM_MATCHVKFEB", DhDbLogSeverity.Informational, OutStr);
			} else if (LogNoMatchVoorKfboOpEbo) {
				DhDbLog.LogTrace("MEMDBZS_LGPLSFLTRM_NMTCHVKFEB", DhDbLogSeverity.Informational, OutStr);
			}
		}
		#endregion REGION_END_VISIE_ONLY
		
		#region REGION_BEGIN_VISIE_ONLY

		// Haalt de plusfilter statistiek voor de gegeven KfboRec op uit de hash,
		// of maakt deze aan en voegt hem toe indien nog niet aanwezig.
		private static DhDbPlusFilterStatistieken GeefPlusFilterStatistiekenVoorKfbo(DhDbAlgObjectRec KfboRec, bool ViaFbo)
		{

			DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken PlusFilterStatistieken;
			// The static dictionary is created on first demand with room for 100 KFBOs, and a new
			// one needs no lookup. ViaFbo is stored only when a record is first made, so later
			// calls with a different ViaFbo keep the first value.
			if (PlusFilterMatchingStatistiekenDHash == null) {
				PlusFilterMatchingStatistiekenDHash = new Dictionary<DhDbAlgObjectRec, DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken>(100);
				PlusFilterStatistieken = null;
			} else {
				PlusFilterMatchingStatistiekenDHash.TryGetValue(KfboRec, out PlusFilterStatistieken);
			}
			if (PlusFilterStatistieken == null) {
				PlusFilterStatistieken = new DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken(KfboRec.Id, ViaFbo);
				PlusFilterMatchingStatistiekenDHash.Add(KfboRec, PlusFilterStatistieken);
			}
			return PlusFilterStatistieken;
		}
		#endregion REGION_END_VISIE_ONLY

		#region REGION_BEGIN_VISIE_ONLY
		// Print de verzamelde plusfilter statistieken en/of fouten, bewaart evt. de pivot statistiek
		// en reset daarna de statistieken
		internal static void VerwerkPlusFilterStatistieken()
		{

			// Does nothing if no statistics were gathered since the last reset.
			if (PlusFilterMatchingStatistiekenDHash != null) {

				// The full statistics path also runs the error check; otherwise only errors are
				// reported.
				if (LOG_PLUSFILTER_STATISTIEK) {
					PrintPlusFilterStatistiekenEnEvtFouten();
				} else {
					PrintPlusFilterEvtFouten();
				}
				
				// With exactly one KFBO and ZOEKEN_VANUIT_HC_ACTIEF set, that KFBO's record is
				// kept as PivotPlusFilterStatistieken, because the reset below drops the
				// dictionary.
				if(PlusFilterMatchingStatistiekenDHash.Count == 1 && DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF) {
					PivotPlusFilterStatistieken = PlusFilterMatchingStatistiekenDHash.First().Value;
				}

				ResetPlusFilterStatistieken();
			}
		}
		
		/// <summary>
		/// Checks only KFBOs that have downward EBO results; KFBOs seen only upward are never
		/// checked. The error total is logged only when errors occurred and ZOEKEN_VANUIT_HC_ACTIEF
		/// is off.
		/// </summary>
		internal static void PrintPlusFilterEvtFouten()
		{
			
			int AantError = 0;
		
			
			string PerBijEvtMeer = null;
			// '>' marks the per-property counts as lower bounds when matching stops at the first
			// mismatch; null adds nothing when concatenated.
			if(!DOE_ALLE_KFBO_EIGS) {
				PerBijEvtMeer = ">";
			}

			
			foreach(KeyValuePair<DhDbAlgObjectRec, DhDbPlusFilterStatistieken> KeyValueKfboPF in PlusFilterMatchingStatistiekenDHash) {
				DhDbAlgObjectRec KfboRec = KeyValueKfboPF.Key;
				DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken PlusFilterStatistieken = KeyValueKfboPF.Value;
				PlusFilterStatistieken.ControleerConsistentie();
				string OutStr1 = null;
				
				// Log evt errors
				if(PlusFilterStatistieken.AantMatchEboDown + PlusFilterStatistieken.AantNoMatchEboDown != 0) {
					LogEvtPlusFilterError(PlusFilterStatistieken, KfboRec, PerBijEvtMeer, ref OutStr1, ref AantError);
				}
			}
		
			if (AantError != 0 && !DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF) {
				DhDbLog.LogTrace("MEMDBZS_PRPLFLTRFT_NFOUT", DhDbLogSeverity.Informational, "#PlusFilter-fouten (in MemDbZoekSessie): " + AantError.ToString("N0"));
			}
		}
		
		/// <summary>
		/// Logs one statistics line per KFBO, then a totals line. A KFBO without downward results
		/// counts as Up, even if it has no upward results either; one with only downward results
		/// counts as Down, and one with both as UpEnDown. Conclusions, errors and per-property
		/// counts are produced only for KFBOs with downward results.
		/// </summary>
		internal static void PrintPlusFilterStatistiekenEnEvtFouten()
		{
			
			int AantError = 0;
			int AantKfboNietFilterend = 0;
			int AantKfboUp = 0;
			int AantKfboDown = 0;
			int AantKfboUpEnDown = 0;
			int AantEigFilterend = 0;
			int AantEigNietFilterend = 0;
			int AantEigOpDisk = 0;
		

			
			string PerBijEvtMeer = null;
			if(!DOE_ALLE_KFBO_EIGS) {
				PerBijEvtMeer = ">";
			}

			foreach(KeyValuePair<DhDbAlgObjectRec, DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken> KeyValueKfboPF in PlusFilterMatchingStatistiekenDHash) {
				DhDbAlgObjectRec KfboRec = KeyValueKfboPF.Key;
				DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken PlusFilterStatistieken = KeyValueKfboPF.Value;
				PlusFilterStatistieken.ControleerConsistentie();
				string OutStr1 = null;
				
				// The prefix is built here for every KFBO, so LogEvtPlusFilterError below reuses
				// it instead of building it again.
				MaakPlusFilterStatistiekBasisString(KfboRec, PlusFilterStatistieken, PerBijEvtMeer, ref OutStr1);
				
				bool HeeftMatchDownEbo = PlusFilterStatistieken.AantMatchEboDown + PlusFilterStatistieken.AantNoMatchEboDown != 0;
				bool HeeftMatchUpEbo = PlusFilterStatistieken.AantMatchEboUp + PlusFilterStatistieken.AantNoMatchEboUp != 0;
				if(!HeeftMatchDownEbo) {
					AantKfboUp++;
				} else if(!HeeftMatchUpEbo) {
					AantKfboDown++;
				} else {
					AantKfboUpEnDown++;
				}
				
				
				
				string ConclusieStr = null;
				string OutStrUp = null;
				string OutStrDown = null;
				string OutStrPerEig = null;
				string OutStrEigOpDisk = null;
				
				if(HeeftMatchDownEbo) {
					OutStrDown = " down|#MatchEbo=" + PlusFilterStatistieken.AantMatchEboDown.ToString("N0") + "|#NoMatchEbo=" + PlusFilterStatistieken.AantNoMatchEboDown.ToString("N0") + "|#MatchEig" + PerBijEvtMeer + "=" + PlusFilterStatistieken.AantMatchEigDown.ToString("N0") + "|#NoMatchEig" + PerBijEvtMeer + "=" + PlusFilterStatistieken.AantNoMatchEigDown.ToString("N0") + "|";
					
					TrekPlusFilterConclusie(PlusFilterStatistieken, OutStr1, ref ConclusieStr, ref AantKfboNietFilterend);
					
					// Log evt errors
					LogEvtPlusFilterError(PlusFilterStatistieken, KfboRec, PerBijEvtMeer, ref OutStr1, ref AantError);

					// Per-property mismatch counters are listed only if some downward property
					// mismatched; otherwise every listed property is counted as not filtering.
					if(PlusFilterStatistieken.AantNoMatchEigDown != 0) {
						// Log per EIG het aantal NoMatches
						OutStrPerEig = "PerEig:|";
						for(int I = 0; I < PlusFilterStatistieken.AantNoMatchEigDownPerEig.Count; I++) {
							DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken.DhDbTellerPerKfboEig TellerPerKfboEig = PlusFilterStatistieken.AantNoMatchEigDownPerEig[I];
							DhDbItemRec EigItemRec = (DhDbItemRec)TellerPerKfboEig.KfboEigRec.QHoortBijItem.QHead.Data;
							// Naam verkort tot de eerste en laatste 2 tekens
							string Naam = EigItemRec.Naam;
							// Names are cut to their first and last two characters: "Lengte" gives
							// "Lete", and a three-character name overlaps, so "Abc" gives "Abbc".
							// Null and one-character names are appended whole.
							if(Naam == null || Naam.Length < 2) {
								OutStrPerEig += Naam;
							} else {
								OutStrPerEig += Naam.Substring(0, 2) + Naam.Substring(Naam.Length - 2);
							}
							// The first two characters of the Id's string form follow, so
							// Id.ToString() must yield at least two characters.
							OutStrPerEig += EigItemRec.Id.ToString().Substring(0, 2);
							OutStrPerEig += ":" + TellerPerKfboEig.Teller.ToString() + "|";
							// A property with zero mismatches never rejected an EBO and counts as
							// not filtering.
							if(TellerPerKfboEig.Teller == 0) {
								AantEigNietFilterend++;
							} else {
								AantEigFilterend++;
							}
						}
					} else {
						AantEigNietFilterend += PlusFilterStatistieken.AantNoMatchEigDownPerEig.Count;
					}
				}
				
				if (HeeftMatchUpEbo) {
					OutStrUp = " up|#MatchEbo=" + PlusFilterStatistieken.AantMatchEboUp.ToString("N0") + "|#NoMatchEbo=" + PlusFilterStatistieken.AantNoMatchEboUp.ToString("N0") + "|#MatchEig" + PerBijEvtMeer + "=" + PlusFilterStatistieken.AantMatchEigUp.ToString("N0") + "|#NoMatchEig" + PerBijEvtMeer + "=" + PlusFilterStatistieken.AantNoMatchEigUp.ToString("N0") + "|";
					
					if(DOE_ALLE_KFBO_EIGS) {
						// When every property is evaluated, each up EBO adds one outcome per
						// filtering property; with 3 filtering properties and 4 up EBOs, the match
						// and mismatch counts must total 12.
						DhDbLog.LogAssert(PlusFilterStatistieken.AantFilterendeKfboEigs * (PlusFilterStatistieken.AantMatchEboUp + PlusFilterStatistieken.AantNoMatchEboUp) == PlusFilterStatistieken.AantMatchEigUp + PlusFilterStatistieken.AantNoMatchEigUp, "MEMDBZS_PRTPLFLTRST_UPCHECK");
					}

				}
				
				AantEigOpDisk += PlusFilterStatistieken.AantEigOpDisk;
				OutStrEigOpDisk = " #EigOpDisk" + PerBijEvtMeer + "=" + PlusFilterStatistieken.AantEigOpDisk.ToString("N0");
					
				string OutStr = OutStr1 + "statistiek:" + OutStrDown + OutStrPerEig + OutStrUp + OutStrEigOpDisk + ConclusieStr;
				DhDbLog.LogTrace("MEMDBZS_PRPLFLTRSTEF_STATS", DhDbLogSeverity.Informational, OutStr);
			}
			
			string NstrAantKfboNietFilterend;
			string NstrAantError;
			string NstrAantEigFilterend;
			string NstrAantEigNietFilterend;
			// Without any downward KFBO there are no conclusions or errors, so those totals read
			// "quatano" instead of 0.
			if(AantKfboDown + AantKfboUpEnDown == 0) {	
				NstrAantKfboNietFilterend = "quatano";
				NstrAantError = "quatano";
				NstrAantEigFilterend = "quatano";
				NstrAantEigNietFilterend = "quatano";
			} else {
				NstrAantKfboNietFilterend = AantKfboNietFilterend.ToString("N0");
				NstrAantError = AantError.ToString("N0");
				NstrAantEigFilterend = AantEigFilterend.ToString("N0");
				NstrAantEigNietFilterend = AantEigNietFilterend.ToString("N0");
			}
	
			string TotStr = "PlusFilter statistieken (in MemDbZoekSessie): #Kfbo=" + PlusFilterMatchingStatistiekenDHash.Count.ToString("N0") + ",#UpEnDown=" + AantKfboUpEnDown.ToString("N0") + ",#Down=" + AantKfboDown.ToString("N0") + ",#Up=" + AantKfboUp.ToString("N0") + ",#NietFilterend=" + NstrAantKfboNietFilterend + ",#Errors=" + NstrAantError + ",#EigFilterend=" + NstrAantEigFilterend + ",#EigNietFilterend=" + NstrAantEigNietFilterend + ",#EigOpDisk=" + AantEigOpDisk.ToString("N0");
			DhDbLog.LogTrace("MEMDBZS_PRPLFLTRSTEF_TOTSTATS", DhDbLogSeverity.Informational, TotStr);

		}			
		
		// Helper functie: maak (eerste) deel van statistiek/error uitvoer, alleen indien nog niet gemaakt
		private static void MaakPlusFilterStatistiekBasisString(DhDbAlgObjectRec KfboRec, DhDbPlusFilterStatistieken PlusFilterStatistieken, string EVT_MEER, ref string OutStr1)
		{
			
			// Built once per KFBO; a non-null OutStr1 is left untouched, which lets callers share
			// it. EVT_MEER gives "en met >3 filterende EIGs" or, when null, "en met 3 filterende
			// EIGs".
			if(OutStr1 == null) {
				DhDbLog.LogAssert(!DhDbQueueItem.IsQHeadNullOfLeeg(KfboRec.QOmvatOpbouwRelaties), "MEMDBZS_MKPFSTTBSSTR_NOOR");
				AldeRenOpbouwRelatieRec OpbouwRelatieRec = (AldeRenOpbouwRelatieRec)KfboRec.QOmvatOpbouwRelaties.Next.Data;
				
				DhDbOpbouwItemRelatieRec OrKfboInKfboRelatieRec = (DhDbOpbouwItemRelatieRec)OpbouwRelatieRec.QHoortBijOpbouwItemRelatie.QHead.Data;
				DhDbItemRec OrItemKfboInKfboRec = (DhDbItemRec)OrKfboInKfboRelatieRec.QHoortBijItem.QHead.Data;
				DhDbAlgObjectRec OpbouwObjKfbo = (DhDbAlgObjectRec)OrKfboInKfboRelatieRec.QHoortBijBovenObject.QHead.Data;

				string ItemNaam = OrItemKfboInKfboRec.MaakItemStr();
				string OpbouwObjKfboNaam = OpbouwObjKfbo.MaakAlgObjStr();
				string KfboNaam = KfboRec.MaakAlgObjStr();
				string ViaFboText = (PlusFilterStatistieken.ViaFbo) ? (" met"): (" zonder");
				
				OutStr1 = "KFBO " + KfboNaam + " in opbouw " + OpbouwObjKfboNaam + ItemNaam + ViaFboText + " FBO" + " en met " + EVT_MEER + PlusFilterStatistieken.AantFilterendeKfboEigs.ToString() + " filterende EIGs heeft ";
			}
		}
		
		// Helper functie: geeft AantKfboNietFilterend, ConclusieStr terug
		private static void TrekPlusFilterConclusie(DhDbMemDbpZoekSessie.DhDbPlusFilterStatistieken PlusFilterStatistieken, string OutStr1, ref string ConclusieStr, ref int AantKfboNietFilterend)
		{
			// Only the downward counters count here. The tests are ranked: no matching property,
			// checked only when all properties are evaluated, beats no matching EBO, which beats
			// "does not filter". Only the last one increments AantKfboNietFilterend, and if none
			// applies ConclusieStr stays null and adds nothing.
			bool HadGeenMatchEig = false;
			bool MatchGeenEbo = false;
			bool filtertNietOfWasOpDisk = false;
					
			if(PlusFilterStatistieken.AantMatchEboDown == 0) {
				MatchGeenEbo = true;
			}
			if(PlusFilterStatistieken.AantMatchEigDown == 0 && DOE_ALLE_KFBO_EIGS){
				HadGeenMatchEig = true;
			}
			// A KFBO does not filter if it never rejected an EBO or none of its properties ever
			// mismatched; for example, 5 matched and 0 rejected EBOs gives FiltertNiet.
			if(PlusFilterStatistieken.AantNoMatchEboDown == 0 || PlusFilterStatistieken.AantNoMatchEigDown == 0) {
				filtertNietOfWasOpDisk = true;
			}

			if(HadGeenMatchEig) {
				ConclusieStr = " MatchtGeenEigs";
			}  else if(MatchGeenEbo) {
				ConclusieStr = " MatchtGeenEbos";
			} else if(filtertNietOfWasOpDisk) {
				AantKfboNietFilterend++;
				ConclusieStr = " FiltertNiet";
			}
		}
		
		// Helper functie voor detectie evt fouten in DhDbMemoryDatabase
		private static void LogEvtPlusFilterError(DhDbPlusFilterStatistieken PlusFilterStatistieken, DhDbAlgObjectRec KfboRec, string EVT_MEER, ref string OutStr1, ref int AantError)
		{
			// Uses the same first two tests as TrekPlusFilterConclusie but logs them as critical
			// errors, at most one per KFBO, counted in AantError.
			bool HadGeenMatchEig = false;
			bool MatchGeenEbo = false;
						
			if(PlusFilterStatistieken.AantMatchEboDown == 0) {
				MatchGeenEbo = true;
			}
			if(PlusFilterStatistieken.AantMatchEigDown == 0 && DOE_ALLE_KFBO_EIGS){
				HadGeenMatchEig = true;
			}
			if(HadGeenMatchEig) {
				MaakPlusFilterStatistiekBasisString(KfboRec, PlusFilterStatistieken, EVT_MEER, ref OutStr1);
				string OutStr = OutStr1 + "geen enkele matchende EIG";
				DhDbLog.LogError("MEMDBZS_LGEVPLFLER_NOMATCHEIG", DhDbLogSeverity.Critical, OutStr);
				AantError++;
			} else if(MatchGeenEbo) {
				MaakPlusFilterStatistiekBasisString(KfboRec, PlusFilterStatistieken, EVT_MEER, ref OutStr1);
				string OutStr = OutStr1 + "geen enkele matchende EBO";
				DhDbLog.LogError("MEMDBZS_LGEVPLFLER_NOMATCHEBO", DhDbLogSeverity.Critical, OutStr);
				AantError++;
			}
		}
		
		internal static void ResetPlusFilterStatistieken()
		{
			// Drops the whole dictionary, so the next GeefPlusFilterStatistiekenVoorKfbo call
			// creates a new one; PivotPlusFilterStatistieken is not touched.
			PlusFilterMatchingStatistiekenDHash = null;
			
		}
		#endregion REGION_END_VISIE_ONLY
		

		
		// Bepaal bereik regel voor de waarde van de KFBO eigenschap
		private static bool BepaalKfboEigBereikCriterium(DhDbEigenschapRec KfboEigRec, eItemWaardeType WaardeType, bool HeeftWaarde, bool MatchAlsSubString, out DhBereikRegel BereikCriterium)
		{
			bool Continue;
			// A value takes precedence over a range when both are present. On failure the out rule
			// is forced to null, which is what the caller caches as invalid.
			if(HeeftWaarde) {
				Continue = BepaalKfboEigBereikCriteriumVanuitWaarde(KfboEigRec, WaardeType, MatchAlsSubString, out BereikCriterium);
			} else {
				Continue = BepaalKfboEigBereikCriteriumVanuitBereik(KfboEigRec, MatchAlsSubString, out BereikCriterium);
			}
			if(!Continue) {
				BereikCriterium = null;
			}
			return Continue;
		}
		
		// Deel 1 van BepaalKfboEigBereikCriterium
		private static bool BepaalKfboEigBereikCriteriumVanuitWaarde(DhDbEigenschapRec KfboEigRec, eItemWaardeType WaardeType, bool MatchAlsSubString, out DhBereikRegel BereikCriterium)
		{
			BereikCriterium = null;
			bool Continue = true;
			// An empty string used for substring matching yields no rule and returns false.
			if (MatchAlsSubString && KfboEigRec.Waarde.Length == 0) {// Lege substring: geen filtering op deze EIG
				Continue = false;
			} else {
				object Waarde;
				try {
					// The text is parsed with the fixed CULTURE_INFO_STANDAARD culture, and any
					// parse exception is wrapped in a critical DhDbException that propagates to
					// the caller.
					Waarde = DhWaarde.WaardeFromString(WaardeType, KfboEigRec.Waarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
				} catch(Exception Ex) {
					throw new DhDbException("MEMDBZS_VBEBOEUP_VAL2OBJ", DhDbLogSeverity.Critical, "Kan stringwaarde [" + KfboEigRec.Waarde + "] van type " + WaardeType.ToString() + " niet omzetten naar object", Ex);
				}
				// The single parsed value becomes a one-element list rule, so a value and a range
				// reach the evaluator in the same rule form.
				DhBereikLijst Bereik = new DhBereikLijst();
				Bereik.Waarden.Add(Waarde);
				BereikCriterium = Bereik;
			}
			return Continue;
		}
		
		
		// Deel 2 van BepaalKfboEigBereikCriterium
		private static bool BepaalKfboEigBereikCriteriumVanuitBereik(DhDbEigenschapRec KfboEigRec, bool MatchAlsSubString, out DhBereikRegel BereikCriterium)
		{
			BereikCriterium = null;
			bool Continue = true;
			// Accepted only when the range exists and is valid, has exactly one category range,
			// that range is the DhCourant category and holds exactly one rule, the rule is
			// non-null and, for substring matching, the rule is a DhBereikLijst. Each test runs
			// only if the earlier ones passed, so no null is dereferenced.
			DhDbBereik BereikWaarLTE = KfboEigRec.GeefBereik(false);
			if (BereikWaarLTE == null || !BereikWaarLTE.IsValide) {
				Continue = false;
			}
			// A range spread over two categories is rejected, even if one of them is DhCourant.
			if (Continue && BereikWaarLTE.GeefAantalKatBereiken() != 1) {
				Continue = false;
			}
			DhBereik KatBereik = null;
			if (Continue) {
				// geef bereikregellijst
				KatBereik = BereikWaarLTE.GeefKatBereik(eBereikKategorie.DhCourant);
				if (KatBereik == null) {
					Continue = false;
				}
			}
			if (Continue && KatBereik.Count != 1) {
				Continue = false;
			}
			if (Continue) {
				BereikCriterium = KatBereik[0];
				if (BereikCriterium == null) {
					Continue = false;
				}
			}
			if (Continue && MatchAlsSubString && !(BereikCriterium is DhBereikLijst)) {
				Continue = false;
			}
			return Continue;
		}
		
		
		// Evalueert de ZkUpOirRec en verbindt alle EBO's daarvan via de OrRec met de onder EBO
		private void VerbindOnderEboMetBovenEbosUP(DhDbZkEboRec OnderZkEboRec, DhDbZkUpOirRec ZkUpOirRec, AldeRenOpbouwRelatieRec OrRec, DhDbPropagatieModus PropagatieModus)
		{
			// Evaluation runs before the loop, so the loop links the EBOs in ZkEboSet as they
			// stand afterwards, each one through OrRec to the lower EBO.
			EvalZkUpOirRecUP(ZkUpOirRec, OnderZkEboRec, PropagatieModus);
			for (int I = 0; I < ZkUpOirRec.ZkEboSet.Count; I++) {
				VerbindEbosMetOrUP(ZkUpOirRec.ZkEboSet.ElementRow[I], OrRec, OnderZkEboRec);
			}		
		}
		
		// Koppelt de boven OR's van de BO, zijn KFBO's en evt. de actieve FBO's aan de gegeven ZkBoRec
		private void EvalBovenOrsBijBoUP(DhDbZkBoRec ZkBoRec, DhDbPropagatieModus PropagatieModus)
		{
			// Evalueer aub alleen 1 maal
			if ((ZkBoRec.Mark & 2) != 0) {
				return;
			}
			// Bit 2 of Mark is set before any linking, so a re-entry for the same ZkBoRec during
			// this evaluation also returns at once.
			ZkBoRec.Markeer(2);

			DhDbAlgObjectRec AoRec = ZkBoRec.BoRec;
			KoppelBovenOrsVanAoEnZijnKfbosAanBoUP(ZkBoRec, AoRec, PropagatieModus);

			
			// In every mode other than exactly UpNaarBotBed, the parent relations of each FBO with
			// an active cell for this BO in the current filter match are linked too. The bot row
			// is indexed by the klasse enum value minus one.
			if(PropagatieModus != DhDbPropagatieModus.UpNaarBotBed) {
				DhDbKlasseBotFilterMatchInfo ZkBoKlasseBotFilterMatchInfo = MemDbpZoekSessieBotRow[(int)ZkBoRec.KlasseEnum - 1].BotRec.KlasseBotFilterMatchInfo;
				DhDbFilterMatch FilterMatch = DhDbMemDbpZoekLib.GeefActueleFilterMatch(MemDbpZoekSessieBotRow[(int)ZkBoRec.KlasseEnum - 1].BotRec, MemDbpManager);
				// FilterMatchBoCursorREUSE is a shared cursor: the first call positions it and
				// each next call advances it until a negative index is returned, so another walk
				// on the same cursor inside this loop would disturb it.
				int FboIndex = FilterMatch.GeefEersteFboIndexMetActieveCel(AoRec.FilterMatchVolgNr, FilterMatchBoCursorREUSE);
				while(FboIndex >= 0) {
					DhDbAlgObjectRec FboRec = ZkBoKlasseBotFilterMatchInfo.FboList.ElementRow[FboIndex];
					KoppelBovenOrsVanAoEnZijnKfbosAanBoUP(ZkBoRec, FboRec, PropagatieModus);
					FboIndex = FilterMatch.GeefVolgendeFboIndexMetActieveCel(FilterMatchBoCursorREUSE);
				}
			}
		}
		
		// Koppelt de boven OR's van de gegeven Ao en van zijn knijpfilters aan de ZkBoRec
		private void KoppelBovenOrsVanAoEnZijnKfbosAanBoUP(DhDbZkBoRec ZkBoRec, DhDbAlgObjectRec AoRec, DhDbPropagatieModus PropagatieModus)
		{
			// The object's own relations come first, then those of each entry in its knijpfilter
			// queue; a null queue adds nothing.
			KoppelBovenOrsVanAoAanBoUP(ZkBoRec, AoRec, PropagatieModus);
			
			if (AoRec.QOmvatKnijpFilters != null) {
				// The queue is circular: iteration starts at the head's Next and stops on reaching
				// the item that is its own head.
				for (DhDbQueueItem QItem = AoRec.QOmvatKnijpFilters.Next; !ReferenceEquals(QItem, QItem.QHead); QItem = QItem.Next) {
					DhDbAlgObjectRec FboRec = (DhDbAlgObjectRec)QItem.Data;
					KoppelBovenOrsVanAoAanBoUP(ZkBoRec, FboRec, PropagatieModus);
				}
			}
		}
		
		
		// Koppelt alle boven or's van opbouw items voor het gegeven Algo object aan de ZkBoRec.
		private void KoppelBovenOrsVanAoAanBoUP(DhDbZkBoRec ZkBoRec, DhDbAlgObjectRec AoRec, DhDbPropagatieModus PropagatieModus)
		{
			if (AoRec.QOmvatOpbouwRelaties != null) {
				for (DhDbQueueItem QItem = AoRec.QOmvatOpbouwRelaties.Next; !ReferenceEquals(QItem, QItem.QHead); QItem = QItem.Next) {
					AldeRenOpbouwRelatieRec BovenOrRec = (AldeRenOpbouwRelatieRec)QItem.Data;
					// Only relations whose item has ItemType Opbouw qualify; the item is reached
					// through the queue heads of the item relation and of the item.
					if (((DhDbItemRec)((DhDbOpbouwItemRelatieRec)BovenOrRec.QHoortBijOpbouwItemRelatie.QHead.Data).QHoortBijItem.QHead.Data).ItemType == DhDbItemType.Opbouw) {
						KoppelBovenOrAanBoUP(BovenOrRec, ZkBoRec, PropagatieModus);
					}
				}
			}
		}
		
		// Koppelt de BovenOrRec aan de gegeven ZkBoRec
		private void KoppelBovenOrAanBoUP(AldeRenOpbouwRelatieRec BovenOrRec, DhDbZkBoRec ZkBoRec, DhDbPropagatieModus PropagatieModus)
		{
			DhDbOpbouwItemRelatieRec BovenOrIOR = (DhDbOpbouwItemRelatieRec)BovenOrRec.QHoortBijOpbouwItemRelatie.QHead.Data;
			DhDbKlasseEnum BoKlasseEnum = ((DhDbItemRec)BovenOrIOR.QHoortBijItem.QHead.Data).GeefBot().KlasseBasisRec.KlasseEnum;
			// Parents of the Product klasse are linked only when the mode includes the
			// UpNaarBotBed flag. Other parents are skipped when the mode is exactly UpNaarBotBed,
			// and also when SkipOnverplichteOirsBijUpNaarProductBots is set and bit 1 of
			// OirVlaggen is clear.
			if(BoKlasseEnum == DhDbKlasseEnum.Product) {
				if((PropagatieModus & DhDbPropagatieModus.UpNaarBotBed) == 0) {
					return;
				}
			} else {
				if(PropagatieModus == DhDbPropagatieModus.UpNaarBotBed) {
					return;
				} else if((PropagatieModus & DhDbPropagatieModus.SkipOnverplichteOirsBijUpNaarProductBots) != 0 && ((BovenOrIOR.OirVlaggen & 1) == 0)) {
					return;
				}
			}
			
			DhDbKlasseEnum ZkBoKlasseEnum = ZkBoRec.KlasseEnum;
			// The parent klasse's search bot must not be Leeg, and the klasse set must allow an
			// upward transition from the BO's klasse to it.
			if (MemDbpZoekSessieBotRow[(int)BoKlasseEnum - 1].BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg && DhDbKlasseSet.IsZoekOvergangToegestaanUpVoorEenOpbouwRelatie(ZkBoKlasseEnum, BoKlasseEnum)) {
				bool ZkUpOrRecAddWasDone;
				// PakOfMaakZkOirRec is called with false to get the up record for this item
				// relation; that record, paired with the concrete relation, is then added to the
				// BO's up set.
				DhDbZkUpOirRec ZkUpOrRec = (DhDbZkUpOirRec)PakOfMaakZkOirRec(false, BovenOrIOR, out ZkUpOrRecAddWasDone);
				sDhDbZkUpOrRec ZkUpOpRec = new sDhDbZkUpOrRec(ZkUpOrRec, BovenOrRec);
				ZkBoRec.ZkUpOrRecSet.Add1OpNRelatie(ZkUpOpRec, DhDbMemDbpGlobals.ZkBoZkUpOrMemberSetResizeInfo);
			}
		}
	}
}
