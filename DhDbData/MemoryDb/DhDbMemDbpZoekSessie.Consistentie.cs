/*
 * Answers two kinds of per-bot queries on the in-memory search graph and checks that graph's
 * consistency. GeefDoInfoIntern and GeefEigenschapInfoIntern both walk the main ZkEbo list of one
 * bot session. The first counts how many EBOs reach each DO. The second gathers the values of one
 * property item over those EBOs into a value and interval result. TestConsistentieZoekGraaf walks
 * every bot session's main list, together with three static ZkEbo lists shared by all bots. It
 * uses ToegevoegdMarkering and NorootlijstMarkering as visited flags and checks that EBOs, BOs and
 * their link sets agree. GeefDoInfoIntern and the consistency test expect the marks they use to be
 * zero on entry, and they clear them again before returning.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using ValleZa;
using DhDbData.Kluis2;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb
{
  internal partial class DhDbMemDbpZoekSessie
  {
    /// <summary>
    /// Returns one entry for each distinct DO reached by the main EBO list of the given bot class,
    /// holding the number of EBOs that reach it. Each DO's Mark serves as that counter, so every DO
    /// must have Mark 0 on entry; the marks are reset before return. Example: EBOs e1, e2 and e3
    /// reaching DOs A, A and B give entries A with 2 and B with 1, in first-seen order.
    /// </summary>
    private DhDbDatabaseDoInfo GeefDoInfoIntern(int DbPartitieIndex, DhDbKlasseEnum BotKlasEnum, DhDbGeefDoInfoZoekDeelOpdracht GeefDoInfoZoekDeelOpdracht, string DbpStr)
    {
      // The bot row is indexed from zero while the enum value is one higher, so enum value 1 maps
      // to slot 0.
      DhDbMemDbpZoekSessieBot MemDbZoekSessieBot = this.MemDbpZoekSessieBotRow[(int)BotKlasEnum - 1];
      DhDbLog.LogAssert(MemDbZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_GFDOINFOI_LEEGINFO");
      DhDbDatabaseDoInfo DatabaseDoInfo = new DhDbDatabaseDoInfo(-1); // NB: De database weet niet welke index de PartitieKlient heeft.
      DhDbZkDoBasisInfo DoBasisInfo = null;
      // Position of the requested DO class within a BO's per-EBO DO lookup; it is taken from the
      // DO class of the request, not from the bot class.
      byte DotInBotIndex = this.MemDbpManager.KlasseSet.Verzameling[(int)GeefDoInfoZoekDeelOpdracht.DotKlasseEnum].KlasseBasisRec.DotInBotItemIdVolgNr;

      // The shared reuse list collects each DO once. It is cleared first so that entries left by
      // an earlier caller are not counted, and it is cleared again at the end.
      BotZoekResultMarkedAoLijstREUSE.WisLijst();
      DhDbZkEboRec MainZkEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec;
      while (MainZkEboRec != null)
      {
        DhDbAlgObjectRec BoObjectDo = MainZkEboRec.ZkBoRec.BoRec.GeefDoBijEboNrEnBijDotIndex(MainZkEboRec.EboNr, DotInBotIndex);
        // Mark 0 means the DO has not been seen in this pass, so it is recorded once and its
        // counter starts at 1; later EBOs reaching the same DO only raise the counter.
        if (BoObjectDo.Mark == 0)
        {
          BotZoekResultMarkedAoLijstREUSE.Lijst.Add(BoObjectDo);
          BoObjectDo.MarkeerAlsGetal(1);
        }
        else
        {
          BoObjectDo.MarkeerAlsGetalIncrement();
        }

        MainZkEboRec = MainZkEboRec.Next as DhDbZkEboRec;
      }

      for (int i = 0; i < BotZoekResultMarkedAoLijstREUSE.Lijst.Count; i++)
      {
        DhDbAlgObjectRec AoDo = BotZoekResultMarkedAoLijstREUSE.Lijst[i];
        // DoBasisInfo is declared outside the loop and is only set here, so without MetBasisInfo
        // every entry gets null basis info.
        if (GeefDoInfoZoekDeelOpdracht.MetBasisInfo)
        {
          DoBasisInfo = new DhDbZkDoBasisInfo(AoDo.Naam, AoDo.Synoniemen, AoDo.Populariteit);
        }

        // At this point the mark holds the EBO count. It is read before OnMarkeerAlsGetal resets
        // it, which leaves the DO ready for the next query.
        DhDbZkDoInfo ResultDoInfoItem = new DhDbZkDoInfo(AoDo.Id, (int)AoDo.Mark, DoBasisInfo);
        AoDo.OnMarkeerAlsGetal();
        DatabaseDoInfo.DoInfoList.Add(ResultDoInfoItem);
      }
      BotZoekResultMarkedAoLijstREUSE.WisLijst();

      DhDbLog.LogTrace("MEMDBZS_GFDOINFOI_STATS", DhDbLogSeverity.SevereLoggingIsEnabled, "DO-info: #DO=" + DatabaseDoInfo.DoInfoList.Count.ToString() + DbpStr);

      return DatabaseDoInfo;
    }

    /// <summary>
    /// Fills DatabaseEigInfo with the values and ranges of one property item, found over the main
    /// EBOs of MemDbZoekSessieBot and limited to the requested sort DOs. It returns early, leaving
    /// WaardenLijst and BereikIntervallen unset, when the item is unknown or when none of the sort
    /// DOs exists. Ao2EvalInfoDHashREUSE is passed to the per-EBO value collection; here its count
    /// is only logged.
    /// </summary>
    private void GeefEigenschapInfoIntern
    (
      DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
      DhDbKlasseBasisRec EigItemKlaBasRec,
      DhDbKlasseEnum BotKlasseEnum,
      DhDbGeefEigenschapInfoZoekDeelOpdracht GeefEigenschapInfoZoekDeelOpdracht,
      DhDbDatabaseEigenschapInfo DatabaseEigInfo,
      Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHashREUSE,
      string DbpStr
    )
    {
      string TeLoggenStr = null;

      // Initialisatie van de ResultEigzoek.
      DhDbItemRec ZoekEigItem;
      // TryGetValue leaves ZoekEigItem null on a miss, and the next test turns that into a logged
      // early return.
      MemDbpManager.ItemSet.DHash.TryGetValue(GeefEigenschapInfoZoekDeelOpdracht.ZoekEigItemId, out ZoekEigItem);
      if (ZoekEigItem == null)
      {
        DhDbLog.LogTrace("MEMDBZS_GFEIGINFOI_ITNTFND", DhDbLogSeverity.NormalLoggingIsEnabled, "EigItem niet gevonden: " + GeefEigenschapInfoZoekDeelOpdracht.ZoekEigItemId.ToString() + DbpStr);
        return;
      }

      // Precondition: the item is a property with a property container, and it belongs to the same
      // class as EigItemKlaBasRec.
      DhDbLog.LogAssert(ZoekEigItem.ItemType == DhDbItemType.Eigenschap, "MEMDBZS_GFEIGINFOI_ITMNOTEIG");
      DhDbLog.LogAssert(ZoekEigItem.ItemContainerEigenschap != null, "MEMDBZS_GFEIGINFOI_NOICEIG");
      DhDbLog.LogAssert(ZoekEigItem.HoortBijKlasse.KlasseBasisRec.KlasseEnum == EigItemKlaBasRec.KlasseEnum, "MEMDBZS_GFEIGINFOI_KLASNEQ");

      // The value type is set before the second early exit below, so callers see it even when no
      // sort DO is found.
      DatabaseEigInfo.WaardeType = ZoekEigItem.WaardeType;

      // Initialisatie van de SoortDoRows.
      TeLoggenStr = "EigItem=" + ZoekEigItem.MaakItemStr(false, true);

      TeLoggenStr += ",SoortDos=|";
      // Each requested sort DO is looked up; unknown ids are noted in the log string and skipped
      // instead of failing the whole request.
      for (int i = 0; i < GeefEigenschapInfoZoekDeelOpdracht.SoortDoIds.Count; i++)
      {
        Guid SoortDoId = GeefEigenschapInfoZoekDeelOpdracht.SoortDoIds[i];
        DhDbAlgObjectRec SodoAo;
        MemDbpManager.AlgObjectSet.DHash.TryGetValue(SoortDoId, out SodoAo);
        if (SodoAo == null)
        {
          TeLoggenStr += SoortDoId.ToString() + "=NietGevonden|";
          DhDbLog.LogTrace("MEMDBZS_GFEIGINFOI_SDNTFND1", DhDbLogSeverity.NormalLoggingIsEnabled, "SoortDo niet gevonden: " + SoortDoId.ToString() + DbpStr);
          continue;
        }

        TeLoggenStr += SodoAo.MaakAlgObjStr() + "|";
        DhDbLog.LogAssert(SodoAo.AlgObjectType == DhDbAlgObjectType.Deelobject, "MEMDBZS_GFEIGINFOI_AONOTDO");

        DhDbKlasseRec SoDoKlaRec = SodoAo.GeefKlasseRec();
        DhDbLog.LogAssert(SoDoKlaRec.BouwobjectKlasse.KlasseBasisRec.KlasseEnum == BotKlasseEnum, "MEMDBZS_GFEIGINFOI_BOTNEQ");
        DhDbLog.LogAssert(SoDoKlaRec.SoortDotVoorEigZoeken == SoDoKlaRec, "MEMDBZS_GFEIGINFOI_NTSRTDOT");

        // Marks each found sort DO with value 16 and passes the shared marking list. The emptiness
        // test after the loop reads that list, so it must be empty when this method starts.
        SodoAo.Markeer(16, AlgObjectMarkeerLijstREUSE.Lijst);
      }

      if (AlgObjectMarkeerLijstREUSE.Lijst.Count == 0)
      {
        DhDbLog.LogTrace("MEMDBZS_GFEIGINFOI_SDNTFND2", DhDbLogSeverity.NormalLoggingIsEnabled, "Geen enkele SoortDo gevonden" + DbpStr);
        return;
      }

      // The request summary is logged only after at least one sort DO was found.
      DhDbLog.LogTrace("MEMDBZS_GFEIGINFOI_OPDRLOG", DhDbLogSeverity.NormalLoggingIsEnabled, "GeefEigInfo: " + TeLoggenStr + DbpStr);

      DhDbLog.LogAssert(MemDbZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_GFEIGINFOI_LEEGINFO");
      // Slot 3 of the reuse scratchpad row supplies the DO buffer that is passed to
      // VerzamelZoekMatchWaardenVoorEbo for each EBO.
      DhDbAlgObjectRec[] EboDoRecRow = EboHandlingReuseKladblokRow[3].EboDoRecRow;
      DhDbKlasseRec BotKlaRec = MemDbpManager.KlasseSet.Verzameling[(int)BotKlasseEnum];
      DhDbLog.LogAssert(BotKlaRec.SoortDotVoorEigZoeken != null, "MEMDBZS_GFEIGINFOI_NOSODOT");
      // Position, within the bot's DO lookup, of the sort DO class used for property searches; the
      // assertion above requires the bot class to define one.
      int BotNaarSoDoIndex = BotKlaRec.SoortDotVoorEigZoeken.KlasseBasisRec.DotInBotItemIdVolgNr;

      DhDbEigenschapBasisInfo ZoekEigBasisInfoVoorBasispunt = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo(ZoekEigItem, false, false, BotKlaRec);
      int NmberOfFoundValPairs = 0;

      // The first accumulator receives the matches of the EBOs. The second is built only when
      // frequencies are requested, and it collects the per-EBO results.
      DhDbVerenigdBereik MatchedWaardenVerenigdBereik = new DhDbVerenigdBereik(ZoekEigItem.WaardeType, true);
      DhDbVerenigdBereik MatchedWaardenVerenigdBereikForFrequentie = null;
      if (GeefEigenschapInfoZoekDeelOpdracht.MetWaardeFrequenties)
        MatchedWaardenVerenigdBereikForFrequentie = new DhDbVerenigdBereik(ZoekEigItem.WaardeType, false);

      for (DhDbZkEboRec ZkEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; ZkEboRec != null; ZkEboRec = ZkEboRec.Next as DhDbZkEboRec)
      {
        DhDbAlgObjectRec RElmAo = ZkEboRec.ZkBoRec.BoRec;
        // EBOs skipped here contribute no values, do not touch AbstracteEboMetLegeEigAanwezig and
        // add no found pairs. Example: Populariteit 91 is included, while 90 and 93 are excluded.
        if (RElmAo.Populariteit > 92 || RElmAo.Populariteit == 90)
          continue;

        DhDbMemDbpZoekLib.VerzamelZoekMatchWaardenVoorEbo(this, ZkEboRec, EboDoRecRow, BotKlaRec, BotNaarSoDoIndex, ZoekEigBasisInfoVoorBasispunt, Ao2EvalInfoDHashREUSE, MatchedWaardenVerenigdBereik,
          ref DatabaseEigInfo.AbstracteEboMetLegeEigAanwezig, ref NmberOfFoundValPairs);

        // With frequencies, each EBO's matches are resolved onto intervals and added to the total
        // right after that EBO is collected. Without frequencies this step is skipped, and the
        // first accumulator alone gathers the values of all EBOs.
        if (GeefEigenschapInfoZoekDeelOpdracht.MetWaardeFrequenties)
        {
          MatchedWaardenVerenigdBereik.MatchWaardenOpIntervallen();
          DhDbVerenigdBereik.VoegEboVerenigdBereikToeAanTotaalVerenigdBereik(MatchedWaardenVerenigdBereik, MatchedWaardenVerenigdBereikForFrequentie);
        }
      }

      // The total needs a final interval match and merge. Without frequencies the first
      // accumulator takes its place, so VerzamelResultaat below always works on a non-null object.
      if (GeefEigenschapInfoZoekDeelOpdracht.MetWaardeFrequenties)
      {
        MatchedWaardenVerenigdBereikForFrequentie.MatchWaardenOpIntervallen();
        MatchedWaardenVerenigdBereikForFrequentie.MergeIntervallenInTotaalVerenigdBereik();
      }
      else
      {
        MatchedWaardenVerenigdBereikForFrequentie = MatchedWaardenVerenigdBereik;
      }

      // Verzamel de resultaten op basis van de global values.
      MatchedWaardenVerenigdBereikForFrequentie.VerzamelResultaat(out DatabaseEigInfo.WaardenLijst, out DatabaseEigInfo.BereikIntervallen, GeefEigenschapInfoZoekDeelOpdracht.MetWaardeFrequenties);

      DhDbLog.LogTrace("MEMDBZS_GFEIGINFOI_STATS", DhDbLogSeverity.SevereLoggingIsEnabled, "EIG-info: " +
        "#EBO=" + MemDbZoekSessieBot.MainZkEboRecList.Count.ToString() +
        ", #waarden=" + DatabaseEigInfo.WaardenLijst.Count.ToString() +
        ", #interval=" + DatabaseEigInfo.BereikIntervallen.Count.ToString() +
        ", AbstrEboMetLegeEigAanw=" + DatabaseEigInfo.AbstracteEboMetLegeEigAanwezig.ToString() +
        ", caching reuse " + NmberOfFoundValPairs.ToString() + " op de " + Ao2EvalInfoDHashREUSE.Count.ToString() + DbpStr);
    }

    /// <summary>
    /// Flags telling TestConsistentieZoekGraaf which of the three shared static ZkEbo lists may
    /// hold entries. Each value is a single bit so they can be combined; for example, KandidaatList
    /// | PassieveBronList is 0x5.
    /// </summary>
    public enum DhDbZkEboStaticDubbelLinkedListsInGebruik
    {
      Geen = 0x0,
      KandidaatList = 0x1,
      FamilieDownList = 0x2,
      PassieveBronList = 0x4
    }

    /// <summary>
    /// Checks the search graph and reports each broken rule through LogAssert. Phase 1 walks each
    /// bot's main EBO list and that bot's stretch of each in-use static list, setting
    /// ToegevoegdMarkering on every visited EBO and NorootlijstMarkering on its BO. Phase 2 walks
    /// the bot's BO list and checks those marks and counts against each BO's EBO set. Marks are
    /// cleared per bot, so no EBO or BO may carry either mark on entry.
    /// </summary>
    private void TestConsistentieZoekGraaf(bool TestEboTotalen, bool VolgSessieStatusVoorProductVanBedrijfMark, bool ProductenVanBedrijvenZijnGemarkeerd,
      bool StaZkBosZonderEboToe, DhDbZkEboStaticDubbelLinkedListsInGebruik ZkEboStaticDllsInGebruik, string LogTag, string DbpStr)
    {
      // These are the low three mark bits that denote static-list membership: a candidate EBO must
      // have none of them, and a family-down EBO must have exactly 0x2.
      const int ZkEboLijstMarkeringen = 0x7;
      const int ZkEboFamilieDownLijstWaarde = 0x2;

      DhDbLog.LogTrace("MEMDBZS_TSTCZKGR_START", DhDbLogSeverity.NormalLoggingIsEnabled, "Start test consistentie ZoekGraaf [" + LogTag + "]" + DbpStr);

      // When asked, the caller's flag is replaced by the session status: company products count as
      // marked only in the Gepropageerd, CriteriaActief or NegatiefCriteriaActief states.
      if (VolgSessieStatusVoorProductVanBedrijfMark)
        ProductenVanBedrijvenZijnGemarkeerd = ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd || ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief || ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief;

      int TotaalAantalZkEbos = 0, TotaalAantalPassieveZkEbos = 0;
      DhDbZkEboRec KandidaatZkEboRec = null, FamilieDownZkEboRec = null, PassieveBronZkEboRec = null;
      bool KandidaatStaticListIstInGebruik = false, FamilieDownStaticListIstInGebruik = false, PassieveBronStaticListIstInGebruik = false;

      // The three static lists are shared by all bots. The candidate and family-down lists must be
      // closed lists, while the passive source list may be open in any of the listed shapes.
      AldeRenManagerRec AlleKandidatenDllManager = DhDbZkEboRec.ZkEboKandidaatListREUSE;
      AldeRenManagerRec AlleFamilieDownDllManager = DhDbZkEboRec.ZkEboFamilieDownListREUSE;
      AldeRenManagerRec AlleBronnenDllManager = DhDbZkEboRec.ZkEboPassieveBronListREUSE;
      AlleKandidatenDllManager.TestListStructuur<DhDbZkEboRec>(AldeRenListToestand.GeslotenList);
      AlleFamilieDownDllManager.TestListStructuur<DhDbZkEboRec>(AldeRenListToestand.GeslotenList);
      AlleBronnenDllManager.TestListStructuur<DhDbZkEboRec>(AldeRenListToestand.OpenList | AldeRenListToestand.OpenListHeadPrevNull | AldeRenListToestand.OpenListHeadPrevElt | AldeRenListToestand.OpenListTailNextNull | AldeRenListToestand.OpenListTailNextElt | AldeRenListToestand.OpenListTailNextMan);

      // A list not flagged as in use must be empty. A list that is flagged but empty leaves its
      // cursor null and needs no end check.
      if ((ZkEboStaticDllsInGebruik & DhDbZkEboStaticDubbelLinkedListsInGebruik.KandidaatList) == 0)
      {
        DhDbLog.LogAssert(AlleKandidatenDllManager.Count == 0, "MEMDBZS_TSTCZKGR_NLGKANDL");
      }
      else if (AlleKandidatenDllManager.Count != 0)
      {
        KandidaatStaticListIstInGebruik = true;
        KandidaatZkEboRec = AlleKandidatenDllManager.Next as DhDbZkEboRec;
      }

      if ((ZkEboStaticDllsInGebruik & DhDbZkEboStaticDubbelLinkedListsInGebruik.FamilieDownList) == 0)
      {
        DhDbLog.LogAssert(AlleFamilieDownDllManager.Count == 0, "MEMDBZS_TSTCZKGR_NLGFADNL");
      }
      else if (AlleFamilieDownDllManager.Count != 0)
      {
        FamilieDownStaticListIstInGebruik = true;
        FamilieDownZkEboRec = AlleFamilieDownDllManager.Next as DhDbZkEboRec;
      }

      if ((ZkEboStaticDllsInGebruik & DhDbZkEboStaticDubbelLinkedListsInGebruik.PassieveBronList) == 0)
      {
        DhDbLog.LogAssert(AlleBronnenDllManager.Count == 0, "MEMDBZS_TSTCZKGR_NLGPABRL");
      }
      else if (AlleBronnenDllManager.Count != 0)
      {
        PassieveBronStaticListIstInGebruik = true;
        PassieveBronZkEboRec = AlleBronnenDllManager.Next as DhDbZkEboRec;
      }

      // Each static list is consumed by one cursor across the bots. For each bot the cursor
      // advances only while the EBO's BO class equals that bot's class, so the lists must be
      // grouped by class in the same order as MemDbpZoekSessieBotRow. Example: with bots A then B,
      // a list ordered B, A does not move during bot A, stops at the A entry during bot B, and is
      // still non-null at the end.
      for (int BotIndex = 0; BotIndex < this.MemDbpZoekSessieBotRow.Length; BotIndex++)
      {
        DhDbMemDbpZoekSessieBot MemDbZoekSessieBot = this.MemDbpZoekSessieBotRow[BotIndex];

        TotaalAantalZkEbos += MemDbZoekSessieBot.MainZkEboRecList.Count;
        TotaalAantalPassieveZkEbos += MemDbZoekSessieBot.BronZkEboRecList.Count;
        // The first BronZkEboRecList.Count main entries must be source EBOs (checked below), so
        // the source count may not exceed the main count.
        DhDbLog.LogAssert(MemDbZoekSessieBot.MainZkEboRecList.Count >= MemDbZoekSessieBot.BronZkEboRecList.Count, "MEMDBZS_TSTCZKGR_NBREBNEB");

        // Cursor positions at the start of this bot, kept so that the marks set on this bot's
        // stretch of each static list can be cleared afterwards.
        DhDbZkEboRec KandidaatBotOudZkEboRec = KandidaatZkEboRec;
        DhDbZkEboRec FamilieDownBotOudZkEboRec = FamilieDownZkEboRec;
        DhDbZkEboRec PassieveBronBotOudZkEboRec = PassieveBronZkEboRec;
        MemDbZoekSessieBot.MainZkEboRecList.TestListStructuur<DhDbZkEboRec>(AldeRenListToestand.GeslotenList);
        MemDbZoekSessieBot.BronZkEboRecList.TestListStructuur<DhDbZkEboRec>(AldeRenListToestand.OpenList | AldeRenListToestand.OpenListHeadPrevNull | AldeRenListToestand.OpenListHeadPrevElt | AldeRenListToestand.OpenListTailNextNull | AldeRenListToestand.OpenListTailNextElt | AldeRenListToestand.OpenListTailNextMan | AldeRenListToestand.OpenListHeadPrevMan);
        MemDbZoekSessieBot.ZkBoRecList.TestListStructuur<DhDbZkBoRec>(AldeRenListToestand.GeslotenList);

        int AantEboFase1 = 0, AantBoMetEbosFase1 = 0;
        int AantBroneboFase1 = MemDbZoekSessieBot.BronZkEboRecList.Count;
        DhDbZkEboRec MainZkEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec;
        int AantBroneboFase = 0;
        // Source EBOs must lead the main list: with 3 source EBOs, entries 0 to 2 need
        // BronnenlijstMarkering and every later entry must lack it.
        while (MainZkEboRec != null)
        {
          if (AantBroneboFase < AantBroneboFase1)
          {
            DhDbLog.LogAssert((MainZkEboRec.Mark & DhDbEboMark.BronnenlijstMarkering) != 0, "MEMDBZS_TSTCZKGR_NOTBRON");
          }
          else
          {
            DhDbLog.LogAssert((MainZkEboRec.Mark & DhDbEboMark.BronnenlijstMarkering) == 0, "MEMDBZS_TSTCZKGR_TOCHBRON");
          }
          AantBroneboFase++;
          // The stripped state passed on comes from the session member ZkBosZijnGestript, not from
          // a parameter.
          TestConsistentieZoekGraafVoorEbo
            (MainZkEboRec, ZkBosZijnGestript, ProductenVanBedrijvenZijnGemarkeerd, ref AantEboFase1, ref AantBoMetEbosFase1);
          MainZkEboRec = MainZkEboRec.Next as DhDbZkEboRec;
        }

        DhDbKlasseEnum BotKlasseEnum = MemDbZoekSessieBot.BotRec.KlasseBasisRec.KlasseEnum;
        // Only the stretch whose BOs have this bot's class is checked here; the cursor stays where
        // it stops, ready for the next bot.
        while (KandidaatZkEboRec != null && KandidaatZkEboRec.ZkBoRec.KlasseEnum == BotKlasseEnum)
        {
          TestConsistentieZoekGraafVoorEbo
            (KandidaatZkEboRec, ZkBosZijnGestript, ProductenVanBedrijvenZijnGemarkeerd, ref AantEboFase1, ref AantBoMetEbosFase1);
          DhDbLog.LogAssert((KandidaatZkEboRec.Mark & ZkEboLijstMarkeringen) == 0, "MEMDBZS_TSTCZKGR_KANMARK");
          KandidaatZkEboRec = KandidaatZkEboRec.Next as DhDbZkEboRec;
        }

        while (FamilieDownZkEboRec != null && FamilieDownZkEboRec.ZkBoRec.KlasseEnum == BotKlasseEnum)
        {
          TestConsistentieZoekGraafVoorEbo
            (FamilieDownZkEboRec, ZkBosZijnGestript, ProductenVanBedrijvenZijnGemarkeerd, ref AantEboFase1, ref AantBoMetEbosFase1);
          DhDbLog.LogAssert((FamilieDownZkEboRec.Mark & ZkEboLijstMarkeringen) == ZkEboFamilieDownLijstWaarde, "MEMDBZS_TSTCZKGR_FDNMARK");
          FamilieDownZkEboRec = FamilieDownZkEboRec.Next as DhDbZkEboRec;
        }

        while (PassieveBronZkEboRec != null && PassieveBronZkEboRec.ZkBoRec.KlasseEnum == BotKlasseEnum)
        {
          TestConsistentieZoekGraafVoorEbo
            (PassieveBronZkEboRec, ZkBosZijnGestript, ProductenVanBedrijvenZijnGemarkeerd, ref AantEboFase1, ref AantBoMetEbosFase1);
          DhDbLog.LogAssert((PassieveBronZkEboRec.Mark & DhDbEboMark.BronnenlijstMarkering) != 0, "MEMDBZS_TSTCZKGR_PBRMARK");
          PassieveBronZkEboRec = PassieveBronZkEboRec.Next as DhDbZkEboRec;
        }

        // Phase 2 recounts from the BO side, and the phase 1 marks show whether each BO and EBO
        // was reached from the walked EBO lists.
        int AantBoMetEbosFase2 = 0, AantEboFase2 = 0;
        for (DhDbZkBoRec MainZkBoRec = MemDbZoekSessieBot.ZkBoRecList.Next as DhDbZkBoRec; MainZkBoRec != null; MainZkBoRec = MainZkBoRec.Next as DhDbZkBoRec)
        {
          // A BO without EBOs is allowed only when StaZkBosZonderEboToe is set. It must have no
          // EBO set, and it must lack NorootlijstMarkering because phase 1 marks only BOs reached
          // through an EBO.
          if (MainZkBoRec.AantalEbosInEboSet == 0)
          {
            DhDbLog.LogAssert(StaZkBosZonderEboToe, "MEMDBZS_TSTCZKGR_BOZNDREBO");
            DhDbLog.LogAssert(MainZkBoRec.ZkEboRecSet == null, "MEMDBZS_TSTCZKGR_BOEBORCST");
            if ((MainZkBoRec.Mark & DhDbBoMark.NorootlijstMarkering) != 0)
            {
              DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGR_BOMARK3"); // Een Bo zonder EBOs in de zoekgraaf mag geen markering 1 hebben.
            }

            continue;
          }

          AantBoMetEbosFase2++;
          // Stripped BOs have no EBO set, so their EBOs cannot be recounted here; for that reason
          // the EBO totals are compared only when the BOs are not stripped.
          if (ZkBosZijnGestript)
          {
            DhDbLog.LogAssert(MainZkBoRec.ZkEboRecSet == null, "MEMDBZS_TSTCZKGR_BOEBOSTR2");
          }
          else
          {
            DhDbLog.LogAssert(MainZkBoRec.ZkEboRecSet != null, "MEMDBZS_TSTCZKGR_BONOEBO2");
            int AantEbosInEboSet = 0;
            // The EBO set is indexed by EboNr and may contain null gaps. Each non-null slot i must
            // hold an EBO whose EboNr is i, whose BO is this BO, and which phase 1 reached.
            // Example: the set [e0, null, e2] gives a count of 2, which must equal
            // AantalEbosInEboSet.
            for (int i = 0; i < MainZkBoRec.ZkEboRecSet.Length; i++)
            {
              DhDbZkEboRec MainZkEboRec2 = MainZkBoRec.ZkEboRecSet[i];
              if (MainZkEboRec2 == null)
              {
                continue;
              }

              AantEboFase2++;
              AantEbosInEboSet++;
              if (MainZkEboRec2.ZkBoRec != MainZkBoRec)
              {
                DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGR_EBOREF2a");
              }

              if (MainZkEboRec2.EboNr != i)
              {
                DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGR_EBOREF2b");
              }

              if ((MainZkEboRec2.Mark & DhDbEboMark.ToegevoegdMarkering) == 0)
              {
                DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGR_EBOMARK2");
              }
            }

            DhDbLog.LogAssert(MainZkBoRec.AantalEbosInEboSet == AantEbosInEboSet, "MEMDBZS_TSTCZKGR_NEBO2");
          }

          // A BO with EBOs that phase 1 did not mark was not reached from any of the walked EBO
          // lists.
          if ((MainZkBoRec.Mark & DhDbBoMark.NorootlijstMarkering) == 0)
          {
            DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGR_BOMARK2");
          }
        }

        // Both phases must agree on the BO count, and on the EBO count too whenever the EBO sets
        // are present.
        DhDbLog.LogAssert(AantBoMetEbosFase1 == AantBoMetEbosFase2, "MEMDBZS_TSTCZKGR_NBOF1F2");
        if (!ZkBosZijnGestript)
        {
          DhDbLog.LogAssert(AantEboFase1 == AantEboFase2, "MEMDBZS_TSTCZKGR_NEBOF1F2");
        }

        // Clears the visited marks of this bot's main EBOs, static-list stretches and BOs, so that
        // the next bot starts from unmarked records. An EBO visited twice within one bot has still
        // already failed the duplicate check.
        MainZkEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec;
        while (MainZkEboRec != null)
        {
          MainZkEboRec.OnMarkeer(DhDbEboMark.ToegevoegdMarkering);
          MainZkEboRec = MainZkEboRec.Next as DhDbZkEboRec;
        }

        // The stretch runs from the saved start up to, but not including, the current cursor,
        // which is either the first entry of a later bot or null.
        if (KandidaatBotOudZkEboRec != KandidaatZkEboRec)
        {
          while (KandidaatBotOudZkEboRec != KandidaatZkEboRec)
          {
            KandidaatBotOudZkEboRec.OnMarkeer(DhDbEboMark.ToegevoegdMarkering);
            KandidaatBotOudZkEboRec = KandidaatBotOudZkEboRec.Next as DhDbZkEboRec;
          }
        }

        if (FamilieDownBotOudZkEboRec != FamilieDownZkEboRec)
        {
          while (FamilieDownBotOudZkEboRec != FamilieDownZkEboRec)
          {
            FamilieDownBotOudZkEboRec.OnMarkeer(DhDbEboMark.ToegevoegdMarkering);
            FamilieDownBotOudZkEboRec = FamilieDownBotOudZkEboRec.Next as DhDbZkEboRec;
          }
        }

        if (PassieveBronBotOudZkEboRec != PassieveBronZkEboRec)
        {
          while (PassieveBronBotOudZkEboRec != PassieveBronZkEboRec)
          {
            PassieveBronBotOudZkEboRec.OnMarkeer(DhDbEboMark.ToegevoegdMarkering);
            PassieveBronBotOudZkEboRec = PassieveBronBotOudZkEboRec.Next as DhDbZkEboRec;
          }
        }


        // Clearing NorootlijstMarkering on all of this bot's BOs undoes the marks set by
        // TestConsistentieZoekGraafVoorEbo in phase 1.
        DhDbZkBoRec MainZkBoRec2 = MemDbZoekSessieBot.ZkBoRecList.Next as DhDbZkBoRec;
        while (MainZkBoRec2 != null)
        {
          MainZkBoRec2.OnMarkeer(DhDbBoMark.NorootlijstMarkering);
          MainZkBoRec2 = MainZkBoRec2.Next as DhDbZkBoRec;
        }
      }

      // A cursor left non-null means the static list holds entries whose class matched no bot in
      // the row order.
      if (KandidaatStaticListIstInGebruik)
      {
        DhDbLog.LogAssert(KandidaatZkEboRec == null, "MEMDBZS_TSTCZKGR_KANLSTROND");
      } 

      if (FamilieDownStaticListIstInGebruik)
      {
        DhDbLog.LogAssert(FamilieDownZkEboRec == null, "MEMDBZS_TSTCZKGR_FDNLSTROND");
      }

      if (PassieveBronStaticListIstInGebruik)
      {
        DhDbLog.LogAssert(PassieveBronZkEboRec == null, "MEMDBZS_TSTCZKGR_PBRLSTROND");
      }

      // Example: with TotaalAantalEbos 10 and TotaalAantalNietBronEbos 7, the main lists must hold
      // 10 EBOs in total and the source lists 3.
      if (TestEboTotalen)
      {
        DhDbLog.LogAssert(TotaalAantalZkEbos == this.TotaalAantalEbos, "MEMDBZS_TSTCZKGR_NEBOTOT");
        DhDbLog.LogAssert(TotaalAantalPassieveZkEbos == this.TotaalAantalEbos - this.TotaalAantalNietBronEbos, "MEMDBZS_TSTCZKGR_NBREBOTOT");
      }
    }

    /// <summary>
    /// Checks one EBO and its links, and records the visit for phase 1. It sets ToegevoegdMarkering
    /// and counts the EBO, and on the first visit to its BO it also sets NorootlijstMarkering and
    /// counts the BO. A second visit of the same EBO before the marks are cleared fails EBOMARK1
    /// without being counted.
    /// </summary>
    private void TestConsistentieZoekGraafVoorEbo(DhDbZkEboRec ZkEboRec, bool ZkBosZijnGestript, bool ProductenVanBedrijvenZijnGemarkeerd, ref int AantEboFase1, ref int AantBoMetEbosFase1)
    {
      DhDbLog.LogAssert(ZkEboRec.ZkBoRec.AantalEbosInEboSet > 0, "MEMDBZS_TSTCZKGRE_BO0EBO1");
        
      if (ZkBosZijnGestript)
      {
        DhDbLog.LogAssert(ZkEboRec.ZkBoRec.ZkEboRecSet == null, "MEMDBZS_TSTCZKGRE_BOEBOSTR1");
      }
      else
      {
        DhDbLog.LogAssert(ZkEboRec.ZkBoRec.ZkEboRecSet != null, "MEMDBZS_TSTCZKGRE_BONOEBO1");
        DhDbLog.LogAssert(ZkEboRec.ZkBoRec.ZkEboRecSet.Length > ZkEboRec.EboNr, "MEMDBZS_TSTCZKGRE_NEBO1");
      }

      // The stripped test comes first so that the null EBO set is never indexed.
      if (!ZkBosZijnGestript && ZkEboRec.ZkBoRec.ZkEboRecSet[ZkEboRec.EboNr] != ZkEboRec)
      {
        DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGRE_EBOREF1");
      }
      
      if ((ZkEboRec.Mark & DhDbEboMark.ToegevoegdMarkering) == 0)
      {
        ZkEboRec.Markeer(DhDbEboMark.ToegevoegdMarkering);
        AantEboFase1++;
      }
      else
      {
        DhDbLog.LogAssert(false, "MEMDBZS_TSTCZKGRE_EBOMARK1");
      }

      // Only the first EBO of a BO raises the BO count, because later EBOs of the same BO find the
      // mark already set.
      if ((ZkEboRec.ZkBoRec.Mark & DhDbBoMark.NorootlijstMarkering) == 0)
      {
        ZkEboRec.ZkBoRec.Markeer(DhDbBoMark.NorootlijstMarkering);
        AantBoMetEbosFase1++;
      }

      ZkEboRec.OnderFiatSet.Test1OpNOp1Relatie(ZkEboRec, 602);
      ZkEboRec.BovenFiatSet.Test1OpNOp1Relatie(ZkEboRec, 601);

      // A company BO other than the abstract company BO counts as a product holder; while product
      // marks are active, its lower EBOs must carry FabrikantlijstMarkering.
      bool MijnZkBoRecIsEenProduct = ZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.Bedrijf && ZkEboRec.ZkBoRec.BoRec.Id != DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID;
      for (int i = 0; i < ZkEboRec.OnderFiatSet.Count; i++)
      {
        DhDbZkEboRec OnderZkEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)ZkEboRec.OnderFiatSet.MemberRow[i]).OwnerOnderEbo.Owner; // NB: De Owner kan hier alleen een ZkEbo zijn.
        DhDbLog.LogAssert(OnderZkEboRec != null, "MEMDBZS_TSTCZKGRE_ONDREBO");
        // Lower links never lead to a company EBO. Together with the final check that company EBOs
        // have no upper links, this keeps companies at the top of the graph.
        DhDbLog.LogAssert(OnderZkEboRec.ZkBoRec.KlasseEnum != DhDbKlasseEnum.Bedrijf, "MEMDBZS_TSTCZKGRE_ONDERBED");

        if (ProductenVanBedrijvenZijnGemarkeerd && MijnZkBoRecIsEenProduct)
        {
          DhDbLog.LogAssert((OnderZkEboRec.Mark & DhDbEboMark.FabrikantlijstMarkering) != 0, "MEMDBZS_TSTCZKGRE_FABRMARK1");
        }
      }
      
      for (int i = 0; i < ZkEboRec.BovenFiatSet.Count; i++)
      {
        DhDbZkEboRec BovenZkEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)ZkEboRec.BovenFiatSet.MemberRow[i]).OwnerBovenEbo.Owner;
        // A null upper owner is allowed only once BegonnenMetOpbouwZoeken is set, and only for a
        // non-company EBO carrying OpbouwBaselijstMarkering.
        if (BovenZkEboRec == null)
        {
          DhDbLog.LogAssert(ZoekSessie.BegonnenMetOpbouwZoeken, "MEMDBZS_TSTCZKGRE_OPBZK");
          DhDbLog.LogAssert(ZkEboRec.ZkBoRec.KlasseEnum != DhDbKlasseEnum.Bedrijf, "MEMDBZS_TSTCZKGRE_BOTBED1");
          DhDbLog.LogAssert((ZkEboRec.Mark & DhDbEboMark.OpbouwBaselijstMarkering) != 0, "MEMDBZS_TSTCZKGRE_OPBBASEBO1");
        }
        else
        {
          if (ZoekSessie.BegonnenMetOpbouwZoeken)
          {
            bool DitIsEeneVanDeBasisEbos = (ZkEboRec.Mark & DhDbEboMark.OpbouwBaselijstMarkering) != 0;

            // With PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN set, an EBO that has a real upper owner
            // must also carry OpbouwBaselijstMarkering.
            if (PROPAGEER_DN_1_STAP_BIJ_OPBOUW_ZOEKEN)
            {
              DhDbLog.LogAssert(DitIsEeneVanDeBasisEbos, "MEMDBZS_TSTCZKGRE_OPBBASEBO2");
            }
          }

          // This mirrors the lower-side check: an EBO below a company other than the abstract one
          // must itself carry FabrikantlijstMarkering.
          if (ProductenVanBedrijvenZijnGemarkeerd && BovenZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.Bedrijf && BovenZkEboRec.ZkBoRec.BoRec.Id != DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID)
          {
            DhDbLog.LogAssert((ZkEboRec.Mark & DhDbEboMark.FabrikantlijstMarkering) != 0, "MEMDBZS_TSTCZKGRE_FABRMARK2");
          }
        }
      }

      if (ZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.Bedrijf)
      {
        DhDbLog.LogAssert(ZkEboRec.BovenFiatSet.Count == 0, "MEMDBZS_TSTCZKGRE_BOVENBED");
      }
    }

    /// <summary>
    /// Calls OnMarkeer with the same mask on each bot session in the row; an empty row does
    /// nothing.
    /// </summary>
    private void OnmarkeerBots(byte Mask)
    {
      for (int i = 0; i < this.MemDbpZoekSessieBotRow.Length; i++)
      {
        this.MemDbpZoekSessieBotRow[i].OnMarkeer(Mask);
      }
    }
  }
}
