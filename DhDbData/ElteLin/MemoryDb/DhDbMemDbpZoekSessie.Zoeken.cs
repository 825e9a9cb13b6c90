/*
 * Builds and propagates the search graph of a search session, downward from filter build objects
 * and Ors and upward from ebos to the records above them, and decides whether a Kfbo's properties
 * let an ebo pass. Upward passes fill the shared PropagZkEboWorkList and walk it with a cursor.
 * They keep MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten raised while they run and finish
 * by handling and emptying VirginZkOirLijstREUSE. Mark bits on ebos and items (2, 4, 0x40, 128)
 * carry state between calls. Kfbo property matching runs in up to three phases, and its result is
 * cached per Kfbo Id in a DhDbPlusFilterCache, whose hit and miss counters are static and so
 * shared by every cache.
 */
using System;
using System.Collections.Generic;

using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;


using ValleZa;

using DhDbData.Kluis2;

using static DhDbData.MemoryDb.DhDbFilterMatch;

namespace DhDbData.MemoryDb
{
	internal partial class DhDbMemDbpZoekSessie
	{
		/// <summary>
		/// Keeps the per-Kfbo cache up to date after a down match. On a hit, an entry that said
		/// "has filtering properties" is turned to false when no property mismatched. On a miss,
		/// the stored value is KfboHeeftFilterendeEigs AND ErIsNonMatchOpEigs. For example, a miss
		/// with filtering properties but no mismatch stores false.
		/// </summary>
		private static void UpdatePlusFilterHashEnCacheStatistiekDN(DhDbAlgObjectRec KfboRec, bool KfboGevondenInHash, bool KfboHeeftFilterendeEigsVolgensHash, bool KfboHeeftFilterendeEigs, bool ErIsNonMatchOpEigs, DhDbPlusFilterCache PlusFilterCache)
		{
			if (KfboGevondenInHash)
			{
				DhDbPlusFilterCache.NRaakKfboHeeftFilterendeEigsDHash++;
				if (KfboHeeftFilterendeEigsVolgensHash && !ErIsNonMatchOpEigs)
				{
					PlusFilterCache.KfboHeeftFilterendeEigsDHash[KfboRec.Id] = false;
				}
			}
			else
			{
				DhDbPlusFilterCache.NMisKfboHeeftFilterendeEigsDHash++;
				PlusFilterCache.KfboHeeftFilterendeEigsDHash.Add(KfboRec.Id, KfboHeeftFilterendeEigs & ErIsNonMatchOpEigs);
			}
		}

		/// <summary>
		/// When the out flag is set, the existing record is reused and its Bos are not walked
		/// again. Otherwise every Bo with an active cell in the Fbo's filter-match row is evaluated
		/// under this Fbo.
		/// </summary>
		private DhDbZkFboRec EvalFboDN(DhDbAlgObjectRec FboRec, bool FboDirectOnderOr, DhDbZkEboRec BovenEboRec, DhDbKlasseEnum OnderBotKlasseEnum)
		{
			DhDbZkFboRec dhDbZkFboRec = (DhDbZkFboRec)(object)PakOfMaakZkXfboRecDN(FboRec, out var NewZkXboRecIsInGemaakt);
			if (NewZkXboRecIsInGemaakt)
			{
				// DirectOnderOr only goes from false to true here. When it flips, each ebo the Fbo
				// already references is re-marked and queued for Down propagation, so that it
				// picks up the new status.
				if (FboDirectOnderOr && !dhDbZkFboRec.DirectOnderOr)
				{
					dhDbZkFboRec.DirectOnderOr = true;
					for (int i = 0; i < dhDbZkFboRec.ZkEboRefSet.Count; i++)
					{
						sDhDbZkEboRefRec sDhDbZkEboRefRec = dhDbZkFboRec.ZkEboRefSet.ElementRow[i];
						MarkeerEboEnZetEboInVirginPropagatieWorkList(sDhDbZkEboRefRec.ZkBoRec, sDhDbZkEboRefRec.EboNr, DhDbPropagatieModus.Down, BovenEboRec);
					}
				}
				return dhDbZkFboRec;
			}
			dhDbZkFboRec.DirectOnderOr = FboDirectOnderOr;
			// Class enum values map to bot slots by subtracting one, so enum value 4 reads slot 3.
			DhDbKlasseBotFilterMatchInfo klasseBotFilterMatchInfo = MemDbpZoekSessieBotRow[(int)(OnderBotKlasseEnum - 1)].BotRec.KlasseBotFilterMatchInfo;
			DhDbFilterMatch filterMatch = DhDbMemDbpZoekLib.GeefActueleFilterMatch(MemDbpZoekSessieBotRow[(int)(OnderBotKlasseEnum - 1)].BotRec, MemDbpManager);
			// FilterMatchFboCursorREUSE is an instance field rather than a local. A negative index
			// ends the walk.
			int num = filterMatch.GeefEersteBoIndexMetActieveCel(FboRec.FilterMatchVolgNr, FilterMatchFboCursorREUSE);
			while (num >= 0)
			{
				DhDbAlgObjectRec dhDbAlgObjectRec = klasseBotFilterMatchInfo.BoList.ElementRow[num];
				// Bos whose popularity fails the session's archive-skip setting get no search
				// record under this Fbo.
				if (ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(dhDbAlgObjectRec.Populariteit))
				{
					EvalBoVanuitXfboDN(dhDbAlgObjectRec, dhDbZkFboRec, FboDirectOnderOr, BovenEboRec, OnderBotKlasseEnum, null);
				}
				num = filterMatch.GeefVolgendeBoIndexMetActieveCel(FilterMatchFboCursorREUSE);
			}
			return dhDbZkFboRec;
		}

		/// <summary>
		/// Connects the upper ebo through each Or of the down Oir to every ebo below it. Where
		/// those ebos are found depends on the record kind: a Bo holds them in an array, a Kfbo in
		/// a set, and an Fbo only as (Bo, ebo number) references that are resolved through the Bo's
		/// array. Any other record kind trips the assert and is skipped.
		/// </summary>
		private void VerwerkOrsVanZkDnOirDN(DhDbZkDnOirRec ZkDnOirRec, DhDbZkEboRec BovenZkEboRec)
		{
			for (int i = 0; i < ZkDnOirRec.ZkDnOrSet.Count; i++)
			{
				sDhDbZkDnOrRec sDhDbZkDnOrRec = ZkDnOirRec.ZkDnOrSet.ElementRow[i];
				iDhDbZkXBoRec zkXboRec = sDhDbZkDnOrRec.ZkXBoRec;
				AldeRenOpbouwRelatieRec orRec = sDhDbZkDnOrRec.OrRec;
				if (zkXboRec is DhDbZkBoRec)
				{
					DhDbZkBoRec dhDbZkBoRec = (DhDbZkBoRec)zkXboRec;
					DhDbLog.LogAssert(dhDbZkBoRec.ZkEboRecSet != null, "MEMDBZS_VORZXBOODN_BNOEBOS");
					for (int j = 0; j < dhDbZkBoRec.ZkEboRecSet.Length; j++)
					{
						DhDbZkEboRec dhDbZkEboRec = dhDbZkBoRec.ZkEboRecSet[j];
						DhDbLog.LogAssert(dhDbZkEboRec != null, "MEMDBZS_VORZXBOODN_BNOEBO");
						VerbindEbosMetOrDN(BovenZkEboRec, orRec, dhDbZkEboRec);
					}
				}
				else if (zkXboRec is DhDbZkKfboRec)
				{
					DhDbZkKfboRec dhDbZkKfboRec = (DhDbZkKfboRec)zkXboRec;
					for (int k = 0; k < dhDbZkKfboRec.ZkEboSet.Count; k++)
					{
						DhDbZkEboRec onderZkEboRec = dhDbZkKfboRec.ZkEboSet.ElementRow[k];
						VerbindEbosMetOrDN(BovenZkEboRec, orRec, onderZkEboRec);
					}
				}
				else if (zkXboRec is DhDbZkFboRec)
				{
					DhDbZkFboRec dhDbZkFboRec = (DhDbZkFboRec)zkXboRec;
					for (int l = 0; l < dhDbZkFboRec.ZkEboRefSet.Count; l++)
					{
						sDhDbZkEboRefRec sDhDbZkEboRefRec = dhDbZkFboRec.ZkEboRefSet.ElementRow[l];
						DhDbZkBoRec zkBoRec = sDhDbZkEboRefRec.ZkBoRec;
						DhDbLog.LogAssert(zkBoRec.ZkEboRecSet != null, "MEMDBZS_VORZXBOODN_FNOEBOS");
						// EboNr indexes the referenced Bo's ebo array directly, so it must fall
						// within that array's length.
						DhDbZkEboRec dhDbZkEboRec2 = zkBoRec.ZkEboRecSet[sDhDbZkEboRefRec.EboNr];
						DhDbLog.LogAssert(dhDbZkEboRec2 != null, "MEMDBZS_VORZXBOODN_FBNOEBO");
						VerbindEbosMetOrDN(BovenZkEboRec, orRec, dhDbZkEboRec2);
					}
				}
				else
				{
					DhDbLog.LogAssert(Conditie: false, "MEMDBZS_VORZXBOODN_CLASTP");
				}
			}
		}

		/// <summary>
		/// The lower ebo must already carry down mark bit 2. Bit 0x40 on it decides the path:
		/// without the bit, a new fiat record is made and the bit is set; with it, the fiat record
		/// to this upper ebo must already exist, and the Or must not yet be in it. The Or is then
		/// added to the fiat's Or set.
		/// </summary>
		private static void VerbindEbosMetOrDN(DhDbZkEboRec BovenZkEboRec, AldeRenOpbouwRelatieRec OrRec, DhDbZkEboRec OnderZkEboRec)
		{
			DhDbLog.LogAssert((OnderZkEboRec.Mark & 2) != 0, "MEMDBZS_VBEBMORDN_NOMARKDN");
			AldeRenZkFiatRec dhDbZkFiatRec;
			if ((OnderZkEboRec.Mark & 0x40) == 0)
			{
				dhDbZkFiatRec = MaakNewFiatRecTussenEboRecs(BovenZkEboRec, OnderZkEboRec);
				OnderZkEboRec.Markeer(64);
			}
			else
			{
				dhDbZkFiatRec = VindFiatRecTussenEboRecs(BovenZkEboRec, OnderZkEboRec, MoetBestaan: true);
				ControleerOrRecZitNietInFiatRec(OrRec, dhDbZkFiatRec);
			}
			dhDbZkFiatRec.OrSet.Add1OpNRelatie(OrRec, DhDbMemDbpGlobals.ZkFiatOrMemberSetResizeInfo);
		}

		/// <summary>
		/// Runs one upward step. It moves the main ebo lists of the chosen bots (the active ones,
		/// or all of them) into the emptied worklist, but only for classes that allow an upward
		/// transition in this mode; those main lists are cleared by the move. Nothing happens and
		/// ErIsUpGepropageerd stays untouched when no ebo was collected.
		/// </summary>
		private void PropageerVirginEenStapNaarBovenUP(DhDbPropagatieModus PropagatieModus, bool GebruikActieveBotRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, DhDbPlusFilterCache PlusFilterCache, ref bool ErIsUpGepropageerd)
		{
			PropagZkEboWorkList.Clear();
			int num;
			DhDbMemDbpZoekSessieBot[] array;
			if (GebruikActieveBotRow)
			{
				num = AantActieveBot;
				array = ActieveBotRow;
			}
			else
			{
				num = MemDbpZoekSessieBotRow.Length;
				array = MemDbpZoekSessieBotRow;
			}
			for (int i = 0; i < num; i++)
			{
				DhDbMemDbpZoekSessieBot dhDbMemDbpZoekSessieBot = array[i];
				if (dhDbMemDbpZoekSessieBot.MainZkEboRecList.Count != 0)
				{
					DhDbKlasseEnum klasseEnum = dhDbMemDbpZoekSessieBot.BotRec.KlasseBasisRec.KlasseEnum;
					if (IsZoekOvergangToegestaanUp(klasseEnum, PropagatieModus) != 0)
					{
						PropagZkEboWorkList.AddList2Tail(dhDbMemDbpZoekSessieBot.MainZkEboRecList, ClearList2: true);
					}
				}
			}
			int countREUSE = PropagZkEboWorkList.Count;
			if (countREUSE != 0)
			{
				// The counter is raised only in this branch and lowered again at its end, so it
				// stays balanced when the worklist is empty.
				MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten++;
				VirginZkOirLijstREUSE.WisLijst();
				ErIsUpGepropageerd = true;
				bool flag = false;
				DhDbZkUpOirRec ZkUpOirRecVanAbstractBedrijf = null;
				// The abstract-bedrijf Oir can be made only when the mode includes UpNaarBotBed
				// and the bot in slot 3 is not empty.
				if ((PropagatieModus & DhDbPropagatieModus.UpNaarBotBed) != 0 && MemDbpZoekSessieBotRow[3].BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
				{
					flag = true;
				}
				DhDbKlasseEnum dhDbKlasseEnum = (DhDbKlasseEnum)0;
				DhDbKlasseRec OnderBotRec = null;
				DhDbPropagatieUpModus dhDbPropagatieUpModus = DhDbPropagatieUpModus.Geen;
				DhDbPropagatieWorkListCursor cursor;
				DhDbZkEboRec dhDbZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out cursor);
				int num2 = 0;
				while (dhDbZkEboRec != null)
				{
					// Only the first countREUSE entries are handled. Entries appended to the
					// worklist while this loop runs are walked past but not propagated in this
					// step.
					if (num2 < countREUSE)
					{
						DhDbKlasseEnum klasseEnum2 = dhDbZkEboRec.ZkBoRec.KlasseEnum;
						// The bot record, up mode and abstract-bedrijf Oir are looked up again
						// only when the class changes between consecutive entries. The Oir, once
						// made, is kept for the rest of the loop.
						if (dhDbKlasseEnum != klasseEnum2)
						{
							dhDbKlasseEnum = klasseEnum2;
							OnderBotRec = MemDbpZoekSessieBotRow[(int)(dhDbKlasseEnum - 1)].BotRec;
							dhDbPropagatieUpModus = IsZoekOvergangToegestaanUp(dhDbKlasseEnum, PropagatieModus);
							MaakZonodigZkUpOirRecVanAbstractBedrijf(flag, dhDbPropagatieUpModus, ref ZkUpOirRecVanAbstractBedrijf);
						}
						PropageerVirginUpVoorOnderEboUP(dhDbZkEboRec, ZkUpOirRecVanAbstractBedrijf, OnderBotRec, PropagatieModus, dhDbPropagatieUpModus, InputEigDieEboEigOverruledList, PlusFilterCache);
					}
					dhDbZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(cursor);
					num2++;
				}
				MarkeerProductBedrijfRelaties(MarkeerProductEbosVanFabrikant: true);
				OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, false);
				MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
			}
		}

		/// <summary>
		/// Splits each bot's main ebo list three ways. If the bot has no bron ebos, the whole list
		/// goes to the family-down list. If every main ebo is a bron ebo (equal counts), the whole
		/// list goes to the worklist. Otherwise the bron ebos are removed from the main list, the
		/// remainder goes to the family-down list, and the bron list is appended to the worklist
		/// without being cleared. The bron ebos are then propagated up to bedrijven and products,
		/// and after that the family-down ebos are propagated up to the bot bed.
		/// </summary>
		private void PropageerVirginUP(bool PassieveBronListIsInGebruik, string DbpStr, DhDbPlusFilterCache PlusFilterCache)
		{
			DhDbZkEboStaticDubbelLinkedListsInGebruik zkEboStaticDLLsInGebruik;
			int count;
			DhDbMemDbpZoekSessieBot dhDbMemDbpZoekSessieBot;
			MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten++;
			VirginZkOirLijstREUSE.WisLijst();
			DhDbZkUpOirRec ZkUpOirRecVanAbstractBedrijf = null;
			bool flag = MemDbpZoekSessieBotRow[3].BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
			AldeRenManagerRec zkEboFamilieDownListREUSE = DhDbZkEboRec.ZkEboFamilieDownListREUSE;
			zkEboFamilieDownListREUSE.Clear();
			int num;
			for (num = 0; num < MemDbpZoekSessieBotRow.Length; num++)
			{
				dhDbMemDbpZoekSessieBot = MemDbpZoekSessieBotRow[num];
				if (dhDbMemDbpZoekSessieBot.MainZkEboRecList.Count != 0)
				{
					if (dhDbMemDbpZoekSessieBot.BronZkEboRecList.Count == 0)
					{
						zkEboFamilieDownListREUSE.AddList2Tail(dhDbMemDbpZoekSessieBot.MainZkEboRecList, ClearList2: true);
					}
					else if (dhDbMemDbpZoekSessieBot.BronZkEboRecList.Count == dhDbMemDbpZoekSessieBot.MainZkEboRecList.Count)
					{
						// Appends to whatever the worklist already holds; unlike the one-step
						// version, this method does not clear it first.
						PropagZkEboWorkList.AddList2Tail(dhDbMemDbpZoekSessieBot.MainZkEboRecList, ClearList2: true);
					}
					else
					{
						dhDbMemDbpZoekSessieBot.BronZkEboRecList.VerwijderUitOmvattendeList(dhDbMemDbpZoekSessieBot.MainZkEboRecList);
						zkEboFamilieDownListREUSE.AddList2Tail(dhDbMemDbpZoekSessieBot.MainZkEboRecList, ClearList2: true);
						PropagZkEboWorkList.AddList2Tail(dhDbMemDbpZoekSessieBot.BronZkEboRecList, ClearList2: false);
					}
				}
			}
			// At least one bot must supply bron ebos, or the first pass has nothing to propagate.
			DhDbLog.LogAssert(PropagZkEboWorkList.Count > 0, "MEMDBZS_PRPVRGNUP_NOEBOS");
			DhDbPropagatieModus propagatieModus;
			if (SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT)
			{
				propagatieModus = DhDbPropagatieModus.UpNaarBotBed | DhDbPropagatieModus.UpNaarProductBots | DhDbPropagatieModus.SkipOnverplichteOirsBijUpNaarProductBots;
			}
			else
			{
				propagatieModus = DhDbPropagatieModus.UpNaarBotBed | DhDbPropagatieModus.UpNaarProductBots;
			}
			DhDbKlasseEnum dhDbKlasseEnum = (DhDbKlasseEnum)0;
			DhDbKlasseRec OnderBotRec = null;
			DhDbPropagatieUpModus dhDbPropagatieUpModus = DhDbPropagatieUpModus.Geen;
			DhDbPropagatieWorkListCursor cursor;
			DhDbZkEboRec dhDbZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out cursor);
			// This pass has no count limit, so ebos appended to the worklist during propagation
			// are handled in the same loop. Classes whose transition mode is Geen (0) are skipped.
			while (dhDbZkEboRec != null)
			{
				DhDbKlasseEnum klasseEnum = dhDbZkEboRec.ZkBoRec.KlasseEnum;
				if (dhDbKlasseEnum != klasseEnum)
				{
					dhDbKlasseEnum = klasseEnum;
					OnderBotRec = MemDbpZoekSessieBotRow[(int)(dhDbKlasseEnum - 1)].BotRec;
					dhDbPropagatieUpModus = MemDbpManager.KlasseSet.IsZoekOvergangMogelijkUpNaarBedrijvenEnOfProducten(dhDbKlasseEnum);
					MaakZonodigZkUpOirRecVanAbstractBedrijf(flag, dhDbPropagatieUpModus, ref ZkUpOirRecVanAbstractBedrijf);
				}
				if (dhDbPropagatieUpModus != 0)
				{
					PropageerVirginUpVoorOnderEboUP(dhDbZkEboRec, ZkUpOirRecVanAbstractBedrijf, OnderBotRec, propagatieModus, dhDbPropagatieUpModus, null, PlusFilterCache);
				}
				dhDbZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(cursor);
			}
			if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_UP1)
			{
				// FamilieDownList is reported as still in use here because its ebos have not yet
				// been moved to the worklist.
				if (PassieveBronListIsInGebruik)
				{
					zkEboStaticDLLsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.FamilieDownList | DhDbZkEboStaticDubbelLinkedListsInGebruik.PassieveBronList;
				}
				else
				{
					zkEboStaticDLLsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.FamilieDownList;
				}
				TestConsistentieZoekGraaf(false, false, false, true, zkEboStaticDLLsInGebruik, "na propageer virgin up1", DbpStr);
			}
			count = zkEboFamilieDownListREUSE.Count;
			if (count != 0)
			{
				// Moving the entries with ClearList2 empties the family-down list. That is why the
				// second consistency test no longer names it.
				PropagZkEboWorkList.AddList2Tail(zkEboFamilieDownListREUSE, ClearList2: true);
				// With the slot-3 bot empty there is no bot bed to reach, so the worklist is only
				// worked off.
				if (!flag)
				{
					WerkHelePropagatieWorkListWeg();
				}
				else
				{
					DunOirsUitInVirginZkBoLijstREUSETbvPropagerenNaarBedrijvenUP(VirginZkBoLijstREUSE);
					DhDbPropagatieWorkListCursor cursor2;
					DhDbZkEboRec dhDbZkEboRec2 = GeefEersteZkEboUitPropagatieWorkList(out cursor2);
					DhDbKlasseEnum dhDbKlasseEnum2 = (DhDbKlasseEnum)0;
					DhDbKlasseRec OnderBotRec2 = null;
					DhDbPropagatieUpModus dhDbPropagatieUpModus2 = DhDbPropagatieUpModus.Geen;
					int num2 = 0;
					// At most as many entries as the family-down list held are propagated, and
					// only toward the bot bed. Any further entries the cursor yields are walked
					// past.
					while (dhDbZkEboRec2 != null)
					{
						if (num2 < count)
						{
							DhDbKlasseEnum klasseEnum2 = dhDbZkEboRec2.ZkBoRec.KlasseEnum;
							if (dhDbKlasseEnum2 != klasseEnum2)
							{
								dhDbKlasseEnum2 = klasseEnum2;
								OnderBotRec2 = MemDbpZoekSessieBotRow[(int)(dhDbKlasseEnum2 - 1)].BotRec;
								dhDbPropagatieUpModus2 = MemDbpManager.KlasseSet.IsZoekOvergangToegestaanUpNaarBotBed(dhDbKlasseEnum2);
								MaakZonodigZkUpOirRecVanAbstractBedrijf(BotBedDoetMee: true, dhDbPropagatieUpModus2, ref ZkUpOirRecVanAbstractBedrijf);
							}
							if (dhDbPropagatieUpModus2 != 0)
							{
								PropageerVirginUpVoorOnderEboUP(dhDbZkEboRec2, ZkUpOirRecVanAbstractBedrijf, OnderBotRec2, DhDbPropagatieModus.UpNaarBotBed, dhDbPropagatieUpModus2, null, PlusFilterCache);
							}
						}
						dhDbZkEboRec2 = GeefVolgendeZkEboUitPropagatieWorkList(cursor2);
						num2++;
					}
				}
			}
			MemDbpManager.AantalMarkeringenInGebruikInAlgObjecten--;
			OnMarkeerEnWisVirginZkOirLijstREUSE(VirginZkOirLijstREUSE, false);
			if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_VIRGIN_UP2)
			{
				if (PassieveBronListIsInGebruik)
				{
					zkEboStaticDLLsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.PassieveBronList;
				}
				else
				{
					zkEboStaticDLLsInGebruik = DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen;
				}
				TestConsistentieZoekGraaf(false, false, false, true, zkEboStaticDLLsInGebruik, "na propageer virgin up2", DbpStr);
			}
		}

		/// <summary>
		/// Creates the abstract-bedrijf up Oir lazily, at most once per pass through the ref
		/// argument. If the lookup returns null, the next class change tries again.
		/// </summary>
		private void MaakZonodigZkUpOirRecVanAbstractBedrijf(bool BotBedDoetMee, DhDbPropagatieUpModus PropagatieUpModus, ref DhDbZkUpOirRec ZkUpOirRecVanAbstractBedrijf)
		{
			if (BotBedDoetMee && (PropagatieUpModus & DhDbPropagatieUpModus.UpNaarAbstractBedrijf) != 0 && ZkUpOirRecVanAbstractBedrijf == null)
			{
				ZkUpOirRecVanAbstractBedrijf = MaakZkUpOirRecVanAbstractBedrijf();
			}
		}

		/// <summary>
		/// Returns null when the opbouw relation set holds no entry for
		/// OirKeyRecVanAbstractBedrijf. Callers then skip the abstract-bedrijf link. Whether the
		/// Oir record was newly made is ignored.
		/// </summary>
		private DhDbZkUpOirRec MaakZkUpOirRecVanAbstractBedrijf()
		{
			DhDbZkUpOirRec result = null;
			MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(OirKeyRecVanAbstractBedrijf, out var Value);
			if (Value != null)
			{
				result = (DhDbZkUpOirRec)(object)PakOfMaakZkOirRec(DownPropagatie: false, Value, out var _);
			}
			return result;
		}

		/// <summary>
		/// Links one lower ebo to the upper ebos it qualifies for. With UpViaOpbouw, each upper Or
		/// of its Bo is tested against the object the Or hangs under. Fbos must match; Kfbos must
		/// match, their knijp Fbo must match if they have one, and their properties must pass.
		/// Other objects that can act as a Bo always pass. After that the abstract-bedrijf Oir is
		/// linked, and every upper ebo that owns one of this ebo's upper fiats gets mark 128.
		/// </summary>
		private void PropageerVirginUpVoorOnderEboUP(DhDbZkEboRec OnderZkEboRec, DhDbZkUpOirRec ZkUpOirRecVanAbstractBedrijf, DhDbKlasseRec OnderBotRec, DhDbPropagatieModus PropagatieModus, DhDbPropagatieUpModus PropagatieUpModus, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, DhDbPlusFilterCache PlusFilterCache)
		{
			DhDbZkBoRec zkBoRec = OnderZkEboRec.ZkBoRec;
			if ((PropagatieUpModus & DhDbPropagatieUpModus.UpViaOpbouw) != 0)
			{
				EvalBovenOrsBijBoUP(zkBoRec, PropagatieModus);
				if (zkBoRec.ZkUpOrRecSet.Count != 0)
				{
					// Scratch row 5 is shared. It is filled with this ebo's detail objects and
					// cleared after the Or loop, and only this branch fills it.
					DhDbAlgObjectRec[] eboDoRecRow = EboHandlingReuseKladblokRow[5].EboDoRecRow;
					zkBoRec.BoRec.GeefEboBijEboNr(OnderZkEboRec.EboNr, eboDoRecRow);
					for (int i = 0; i < zkBoRec.ZkUpOrRecSet.Count; i++)
					{
						sDhDbZkUpOrRec sDhDbZkUpOrRec = zkBoRec.ZkUpOrRecSet.ElementRow[i];
						DhDbAlgObjectRec dhDbAlgObjectRec = (DhDbAlgObjectRec)sDhDbZkUpOrRec.OrRec.QHoortBijOnderBouwobject.QHead.Data;
						bool flag;
						if (dhDbAlgObjectRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
						{
							flag = MatchXfboEnEbo(dhDbAlgObjectRec, OnderZkEboRec, eboDoRecRow);
						}
						else if (dhDbAlgObjectRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
						{
							DhDbAlgObjectRec dhDbAlgObjectRec2 = dhDbAlgObjectRec;
							flag = MatchXfboEnEbo(dhDbAlgObjectRec2, OnderZkEboRec, eboDoRecRow);
							bool viaFbo = false;
							if (flag)
							{
								// The knijp object is tested only when the Kfbo itself matched.
								// viaFbo records that an Fbo took part, for the property match and
								// its logging.
								DhDbAlgObjectRec dhDbAlgObjectRec3 = (DhDbAlgObjectRec)dhDbAlgObjectRec2.QHoortBijKnijpObject.QHead.Data;
								if (dhDbAlgObjectRec3.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
								{
									flag = MatchXfboEnEbo(dhDbAlgObjectRec3, OnderZkEboRec, eboDoRecRow);
									viaFbo = true;
								}
							}
							if (flag)
							{
								flag = MatchEventueleKfboEigsOpEboUP(dhDbAlgObjectRec2, zkBoRec.BoRec, OnderBotRec, PlusFilterCache, eboDoRecRow, InputEigDieEboEigOverruledList, viaFbo);
							}
						}
						else if (dhDbAlgObjectRec.KanAlsBoOptredenBijHetZoeken())
						{
							flag = true;
						}
						else
						{
							DhDbLog.LogAssert(Conditie: false, "MEMDBZS_VBEBOEUP_AOTP");
							flag = false;
						}
						if (flag)
						{
							DhDbZkUpOirRec zkUpOirRec = sDhDbZkUpOrRec.ZkUpOirRec;
							VerbindOnderEboMetBovenEbosUP(OnderZkEboRec, zkUpOirRec, sDhDbZkUpOrRec.OrRec, PropagatieModus);
						}
					}
					EboHandlingReuseKladblokRow[5].Clear();
				}
			}
			if (ZkUpOirRecVanAbstractBedrijf != null && (PropagatieUpModus & DhDbPropagatieUpModus.UpNaarAbstractBedrijf) != 0)
			{
				// A null Or is passed because the abstract-bedrijf link does not come from an Or
				// of this Bo.
				VerbindOnderEboMetBovenEbosUP(OnderZkEboRec, ZkUpOirRecVanAbstractBedrijf, null, PropagatieModus);
			}
			for (int j = 0; j < OnderZkEboRec.BovenFiatSet.Count; j++)
			{
				DhDbZkEboRec obj = (DhDbZkEboRec)(object)((AldeRenZkFiatRec)(object)OnderZkEboRec.BovenFiatSet.MemberRow[j]).OwnerBovenEbo.Owner;
				obj?.OnMarkeer(128);
			}
		}

		/// <summary>
		/// Consults the cache first. A cached false means the Kfbo has no filtering properties, so
		/// the ebo passes without evaluation. A missing entry or a cached true forces a full
		/// evaluation. Only a miss adds an entry; a hit never rewrites it, even when the new
		/// evaluation differs.
		/// </summary>
		private bool MatchEventueleKfboEigsOpEboUP(DhDbAlgObjectRec KfboRec, DhDbAlgObjectRec OnderBoRec, DhDbKlasseRec OnderBotRec, DhDbPlusFilterCache PlusFilterCache, DhDbAlgObjectRec[] EboDoRecRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, bool ViaFbo)
		{
			bool MaakPlusFilterStatistiekEnEvtLog;
			bool KfboHeeftFilterendeEigs;
			bool result = PlusFilterCache.KfboHeeftFilterendeEigsDHash.TryGetValue(KfboRec.Id, out KfboHeeftFilterendeEigs);
			if (!result || KfboHeeftFilterendeEigs)
			{
				MaakPlusFilterStatistiekEnEvtLog = MatchKfboEigsOpEboEigOfInputEig(KfboRec, OnderBoRec, OnderBotRec, PlusFilterCache, EboDoRecRow, InputEigDieEboEigOverruledList, PropageerUp: true, ViaFbo, out KfboHeeftFilterendeEigs);
			}
			else
			{
				MaakPlusFilterStatistiekEnEvtLog = true;
			}
			if (result)
			{
				DhDbPlusFilterCache.NRaakKfboHeeftFilterendeEigsDHash++;
			}
			else
			{
				DhDbPlusFilterCache.NMisKfboHeeftFilterendeEigsDHash++;
				PlusFilterCache.KfboHeeftFilterendeEigsDHash.Add(KfboRec.Id, KfboHeeftFilterendeEigs);
			}
			return MaakPlusFilterStatistiekEnEvtLog;
		}

		/// <summary>
		/// Bit 2 of Vlaggen is passed on as "Kfbo does not filter". A non-empty property queue
		/// means properties are held in memory, and a TechId other than uint.MaxValue means the
		/// Kfbo has a disk section. The method returns true with no filtering properties when phase
		/// 1 allows it. Otherwise phase 2 matches the in-memory properties, phase 3 runs only when
		/// input properties were given, and the Kfbo counts as filtering once at least one property
		/// was processed.
		/// </summary>
		private bool MatchKfboEigsOpEboEigOfInputEig(DhDbAlgObjectRec KfboRec, DhDbAlgObjectRec OnderBoRec, DhDbKlasseRec OnderBotRec, DhDbPlusFilterCache PlusFilterCache, DhDbAlgObjectRec[] EboDoRecRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, bool PropageerUp, bool ViaFbo, out bool KfboHeeftFilterendeEigs)
		{
			bool ZijnEigenschappenGestartInFase = InputEigDieEboEigOverruledList != null;
			bool flag = (KfboRec.Vlaggen & 2) != 0;
			bool flag2 = !DhDbQueueItem.IsQHeadNullOfLeeg(KfboRec.QOmvatEigenschappen);
			bool KfboIsGrafschrijfVhfBos = KfboRec.TechId != uint.MaxValue;
			bool SteekMatchVol = MatchKfboEigsOpEboEigOfInputEigFase1(ZijnEigenschappenGestartInFase, flag, flag2, KfboIsGrafschrijfVhfBos);
			if (SteekMatchVol)
			{
				KfboHeeftFilterendeEigs = false;
				return true;
			}
			SteekMatchVol = true;
			bool EvalueerPlusFilterStatistiek = false;
			DhDbPlusFilterStatistieken PlusFilterStatistieken = null;
			int AantFilterendeEigsVerwerkt = 0;
			if (!flag && flag2)
			{
				SteekMatchVol = MatchKfboEigsOpEboEigOfInputEigFase2(KfboRec, OnderBoRec, OnderBotRec, EboDoRecRow, InputEigDieEboEigOverruledList, ZijnEigenschappenGestartInFase, PropageerUp, ViaFbo, PlusFilterCache, ref AantFilterendeEigsVerwerkt, ref EvalueerPlusFilterStatistiek, ref PlusFilterStatistieken);
			}
			if (ZijnEigenschappenGestartInFase)
			{
				MatchKfboEigsOpEboEigOfInputEigFase3(KfboRec, OnderBoRec, OnderBotRec, EboDoRecRow, InputEigDieEboEigOverruledList, PropageerUp, ViaFbo, flag, flag2, KfboIsGrafschrijfVhfBos, PlusFilterCache, ref SteekMatchVol, ref AantFilterendeEigsVerwerkt, ref EvalueerPlusFilterStatistiek, ref PlusFilterStatistieken);
			}
			KfboHeeftFilterendeEigs = AantFilterendeEigsVerwerkt != 0;
			// Statistics and logging happen only if a single-property match asked for them, and
			// then once for the whole Kfbo.
			if (EvalueerPlusFilterStatistiek)
			{
				PlusFilterStatistieken.UpdateVoorHeleKfboOpEboMatching(SteekMatchVol, PropageerUp, AantFilterendeEigsVerwerkt, DOE_ALLE_KFBO_EIGS);
				LogPlusFilterMatching(KfboRec, null, SteekMatchVol, eDhDbPlusFilterMatchBepalend.Onbepaald, OnderBotRec, OnderBoRec, EboDoRecRow, PropageerUp, ViaFbo);
			}
			return SteekMatchVol;
		}

		/// <summary>
		/// Matches the input properties the ebo overrides. A property is looked up in the memory
		/// hash only for a Kfbo flagged as non-filtering that has properties in memory; failing
		/// that, it is read from the bin file in search mode. An input item without mark bit 4 is
		/// marked and skipped, so only items still carrying bit 4 are matched here. After a
		/// mismatch the remaining inputs are skipped unless DOE_ALLE_KFBO_EIGS is set.
		/// </summary>
		private void MatchKfboEigsOpEboEigOfInputEigFase3(DhDbAlgObjectRec KfboRec, DhDbAlgObjectRec OnderBoRec, DhDbKlasseRec OnderBotRec, DhDbAlgObjectRec[] EboDoRecRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, bool PropageerUp, bool ViaFbo, bool KfboFiltertNiet, bool KfboHeeftEigsInMemory, bool KfboHeeftEigsInDiskSectieVanBinFile, DhDbPlusFilterCache PlusFilterCache, ref bool KfboMatch, ref int AantFilterendeEigsVerwerkt, ref bool MaakPlusFilterStatistiekEnEvtLog, ref DhDbPlusFilterStatistieken PlusFilterStatistieken)
		{
			bool flag = KfboFiltertNiet && KfboHeeftEigsInMemory;
			bool flag2 = MemDbpManager.ZOEKMODUS && KfboHeeftEigsInDiskSectieVanBinFile;
			for (int i = 0; i < InputEigDieEboEigOverruledList.Count; i++)
			{
				DhDbMemDbpZoekSessie.sDhDbInputEigDieEboEigOverruled sDhDbInputEigDieEboEigOverruled = InputEigDieEboEigOverruledList[i];
				DhDbItemRec eigItemRec = sDhDbInputEigDieEboEigOverruled.EigItemRec;
				if ((eigItemRec.Mark & 4) == 0)
				{
					eigItemRec.Markeer(4);
					continue;
				}
				if (!KfboMatch && !DOE_ALLE_KFBO_EIGS)
				{
					continue;
				}
				bool KfboEigIsInFile = false;
				DhDbEigenschapRec Eigenschap = null;
				if (flag)
				{
					DhDbEigenschapKeyRec Key = new DhDbEigenschapKeyRec(KfboRec.Id, eigItemRec.Id);
					MemDbpManager.EigenschapSet.DHash.TryGetValue(Key, out Eigenschap);
				}
				if (Eigenschap == null && flag2 && eigItemRec.TechId != ushort.MaxValue)
				{
					// long.MaxValue from the hash means the property is not in the file. Otherwise
					// the shared BinFileStream is moved to that position and a full property
					// record is read from it, without hooking it onto the object.
					long num = MemDbpManager.EigenschapSet.HashNaarFilePositie(KfboRec.TechId, eigItemRec.TechId);
					if (num != long.MaxValue)
					{
						KfboEigIsInFile = true;
						MemDbpManager.BinFileStream.Position = num;
						Eigenschap = new DhDbEigenschapFullRec(MemDbpManager.BinFileReader, KfboRec, GenereerOnzoekbareEigHash: false, HangEigAanAlgObj: false, null, MemDbpManager.EigenschapSet);
					}
				}
				if (Eigenschap != null)
				{
					bool MaakPlusFilterStatistiekEnEvtLog2;
					Match1KfboEigOpEboEigOfInputEig(KfboRec, Eigenschap, eigItemRec, OnderBotRec, OnderBoRec, EboDoRecRow, null, sDhDbInputEigDieEboEigOverruled.Waarde, PropageerUp, MatchInputEig: true, KfboEigIsInFile, ViaFbo, PlusFilterCache, ref KfboMatch, ref AantFilterendeEigsVerwerkt, out MaakPlusFilterStatistiekEnEvtLog2, ref MaakPlusFilterStatistiekEnEvtLog, ref PlusFilterStatistieken);
				}
			}
		}

		/// <summary>
		/// Walks the Kfbo's circular property queue from the head's Next back to the head. A
		/// property is matched as an input property when input properties exist and its item
		/// carries mark 4; it is matched on its own value when EigVlaggen bit 1 is set. All other
		/// properties are ignored. KfboMatch starts true, and the walk stops early when a single
		/// match reports StopMetMatchen.
		/// </summary>
		private bool MatchKfboEigsOpEboEigOfInputEigFase2(DhDbAlgObjectRec KfboRec, DhDbAlgObjectRec OnderBoRec, DhDbKlasseRec OnderBotRec, DhDbAlgObjectRec[] EboDoRecRow, List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList, bool ErZijnInputEigs, bool PropageerUp, bool ViaFbo, DhDbPlusFilterCache PlusFilterCache, ref int AantFilterendeEigsVerwerkt, ref bool MaakPlusFilterStatistiekEnEvtLog, ref DhDbPlusFilterStatistieken PlusFilterStatistieken)
		{
			bool KfboMatch = true;
			DhDbQueueItem qHeadREUSE = KfboRec.QOmvatEigenschappen.Next;
			for (; qHeadREUSE != qHeadREUSE.QHead; qHeadREUSE = qHeadREUSE.Next)
			{
				DhDbEigenschapRec dhDbEigenschapRec = (DhDbEigenschapRec)qHeadREUSE.Data;
				DhDbItemRec dhDbItemRec = (DhDbItemRec)dhDbEigenschapRec.QHoortBijItem.QHead.Data;
				bool flag = false;
				bool flag2 = false;
				if (ErZijnInputEigs && (dhDbItemRec.Mark & 4) != 0)
				{
					flag = true;
					dhDbItemRec.OnMarkeer(4);
				}
				else if ((dhDbEigenschapRec.EigVlaggen & 1) != 0)
				{
					flag2 = true;
				}
				if (flag || flag2)
				{
					bool StopMetMatchen;
					Match1KfboEigOpEboEigOfInputEig(KfboRec, dhDbEigenschapRec, dhDbItemRec, OnderBotRec, OnderBoRec, EboDoRecRow, InputEigDieEboEigOverruledList, null, PropageerUp, flag, EigOpDisk: false, ViaFbo, PlusFilterCache, ref KfboMatch, ref AantFilterendeEigsVerwerkt, out StopMetMatchen, ref MaakPlusFilterStatistiekEnEvtLog, ref PlusFilterStatistieken);
					if (StopMetMatchen)
					{
						break;
					}
				}
			}
			return KfboMatch;
		}

		/// <summary>
		/// Decides whether the Kfbo matches without looking at any property. Without input
		/// properties it does so when the Kfbo does not filter or has no properties in memory. With
		/// input properties it does so only when there are no properties in memory and either
		/// search mode is off or the Kfbo has no disk section. For example, input properties,
		/// nothing in memory, search mode on and a disk section give false, so phase 3 reads from
		/// the file.
		/// </summary>
		private bool MatchKfboEigsOpEboEigOfInputEigFase1(bool ErZijnInputEigs, bool KfboFiltertNiet, bool KfboHeeftEigsInMemory, bool KfboHeeftEigsInDiskSectieVanBinFile)
		{
			bool result = false;
			if (!ErZijnInputEigs)
			{
				if (KfboFiltertNiet)
				{
					result = true;
				}
				else if (!KfboHeeftEigsInMemory)
				{
					result = true;
				}
			}
			else if (!KfboHeeftEigsInMemory)
			{
				if (!MemDbpManager.ZOEKMODUS)
				{
					result = true;
				}
				else if (!KfboHeeftEigsInDiskSectieVanBinFile)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
