/*
 * Applies a range criterion restricted to a set of soort-deelobjects to one BOT's in-memory search
 * state, collects the soort-deelobjects whose property matches across a BOT's EBOs, and turns a
 * BOT's EBO list into search result records. Each BOT's session is taken from
 * MemDbpZoekSessieBotRow at index (int)BotKlasse - 1. The BOT's BotZoekStatus decides which EBO
 * list (main or bron) is processed. The Mark fields of objects, EBOs and items serve as scratch
 * space that is reset through the reusable mark lists. The running totals TotaalAantalEbos and
 * TotaalAantalNietBronEbos are kept in step by subtracting a count before a list is rewritten and
 * adding it back afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using DorviNo;
using LorsaLin;
using DhDbData.Kluis2;

namespace DhDbData.MemoryDb
{
  internal partial class DhDbMemDbpZoekSessie
  {
    /// <summary>
    /// First decides whether the property item itself satisfies the criterion, treating a missing
    /// item or an empty soort-deelobject mark list as a failure. Depending on the BOT status it
    /// then empties the BOT, reverts it to candidates, or filters its EBOs through a
    /// DhDbEboBereikDiscriminatorRec. ZoekPartStr is only ever appended to, so it builds up a
    /// readable trace of the item and each soort-deelobject. DbpStr is just a suffix for log
    /// messages.
    /// </summary>
    private void PasBereikCriteriumMetSoortDosToeSub(DhDbKlasseBasisRec EigItemKlaBasRec,
      Guid ZoekEigItemId,
      List<Guid> SoortDoIds,				  //De lijst met soorten deelobjecten, die fungeren als "democratische set" voor het Eig criterium
      DhBereikRegel NewBereikCriterium,
      bool MatchAlsSubString,
      Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHashREUSE,
      string DbpStr,
      ref string ZoekPartStr)
    {
      DhDbKlasseEnum BotKlasse;
      // A property on a deelobject class belongs to the BOT of that class, while a property on a
      // bouwobject class is its own BOT.
      if (EigItemKlaBasRec.KlasseType == DhDbKlasseType.Deelobject)
        BotKlasse = EigItemKlaBasRec.BotKlasseBasisRec.KlasseEnum;
      else
        BotKlasse = EigItemKlaBasRec.KlasseEnum;

      //Het item moet uit de huidige Zoeksessie komen
      DhDbMemDbpZoekSessieBot MemDbpZoekSessieBot = MemDbpZoekSessieBotRow[(int)BotKlasse - 1];
      // Once a BOT is empty no criterion can shrink it further, so the method leaves the totals
      // and ZoekPartStr untouched.
      if (MemDbpZoekSessieBot.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg) {
        DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_BOTLEEG", DhDbLogSeverity.Medium, "BOT " + BotKlasse.ToString() + " is al leeg" + DbpStr);
        return;
      }

      // Only checks the status at this point; the real handling comes in the second switch below,
      // once the item has been evaluated. The negative status and unknown statuses are only
      // asserted and are not rejected.
      switch (MemDbpZoekSessieBot.BotZoekStatus) {
        //A.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
          break;
        //B.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
          break;
        //C.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
          break;
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
          DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTSDS_NCABRCRT");
          break;
        default:
          DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTSDS_VRGNBRCRT");
          break;
      }

      //Evalueer ook het item zelf
      bool ItemVoldoetAanCrit = true;
      DhDbItemRec EigItemRec;
      // A missing key leaves EigItemRec null, and the null check below handles that case instead
      // of an exception.
      MemDbpManager.ItemSet.DHash.TryGetValue(ZoekEigItemId, out EigItemRec);
      if (EigItemRec == null) {
        //Het item bestaat misschien niet in de database
        ItemVoldoetAanCrit = false;
        ZoekPartStr += ",EigItem=[" + ZoekEigItemId + "=NietGevonden]";

        DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_ITNTFND", DhDbLogSeverity.Medium, "EigItem niet gevonden: " + ZoekEigItemId + DbpStr);
      }
      else {
        ZoekPartStr += ",EigItem=" + EigItemRec.MaakItemStr(false, true);

        DhDbLog.LogAssert(EigItemRec.ItemType == DhDbItemType.Eigenschap, "MEMDBZS_PBRCRTSDS_ITMNOTEIG");
        DhDbLog.LogAssert(EigItemRec.ItemContainerEigenschap != null, "MEMDBZS_PBRCRTSDS_NOICEIG");
        DhDbLog.LogAssert(EigItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum == EigItemKlaBasRec.KlasseEnum, "MEMDBZS_PBRCRTSDS_KLASNEQ");
        // The criterion is first matched against the absolute range of the item's container. If
        // even that fails, no EBO can match, so every branch below treats the BOT as failing
        // without running the discriminator.
        ItemVoldoetAanCrit = EigItemRec.MatchBereikCriteriumOpAbsBereikInItemContainer(NewBereikCriterium, MatchAlsSubString);
        if (!ItemVoldoetAanCrit)
          DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_ABSBERNM", DhDbLogSeverity.Medium, "Criterium matcht niet op absoluut bereik in ItemContainer" + DbpStr);
      }


      //Pas evt alleen de eigenschap en helpmiddel-criterium-matcher toe op Ebo's met de gegeven deelobjecten
      ZoekPartStr += ",SoortDos=|";
      // Ids that are not found are only recorded in ZoekPartStr and skipped, so a partly unknown
      // list still works with the remaining soort-deelobjects.
      for (int SDoInd = 0; SDoInd < SoortDoIds.Count; SDoInd++) {
        Guid SoortDoId = SoortDoIds[SDoInd];

        DhDbAlgObjectRec SoortDoRec;
        MemDbpManager.AlgObjectSet.DHash.TryGetValue(SoortDoId, out SoortDoRec);
        if (SoortDoRec == null) {
          ZoekPartStr += SoortDoId + "=NietGevonden|";
          DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_SDNTFND1", DhDbLogSeverity.Medium, "SoortDo niet gevonden: " + SoortDoId + DbpStr);
          continue;
        }

        string SoortDoStr = SoortDoRec.MaakAlgObjStr();
        ZoekPartStr += SoortDoStr + "|";

        DhDbLog.LogAssert(SoortDoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "MEMDBZS_PBRCRTSDS_AONOTDO");
        DhDbKlasseRec SoortDoKlasse = SoortDoRec.GeefKlasseRec();
        DhDbLog.LogAssert(SoortDoKlasse.BouwobjectKlasse.KlasseBasisRec.KlasseEnum == BotKlasse, "MEMDBZS_PBRCRTSDS_BOTNEQ");
        DhDbLog.LogAssert(SoortDoKlasse.SoortDotVoorEigZoeken == SoortDoKlasse, "MEMDBZS_PBRCRTSDS_NTSRTDOT");
        // Each soort-deelobject found is marked with 8 and registered in the shared
        // AlgObjectMarkeerLijstREUSE, which the discriminator can then use to tell which
        // deelobjects take part in the set.
        SoortDoRec.Markeer(8u, AlgObjectMarkeerLijstREUSE.Lijst);
      }
      // If the shared mark list holds nothing after the loop, there is no soort-deelobject set to
      // apply, and the criterion is treated as not met even when the item matched.
      if (AlgObjectMarkeerLijstREUSE.Lijst.Count == 0) {
        ItemVoldoetAanCrit = false;
        DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_SDNTFND2", DhDbLogSeverity.Medium, "Geen enkele SoortDo gevonden" + DbpStr);
      }

      // Main and bron counts are captured before any change so that the trace further down can
      // report the deltas.
      int BotNAao = MemDbpZoekSessieBot.MainZkEboRecList.Count;
      int BotNBao = MemDbpZoekSessieBot.BronZkEboRecList.Count;
      DhDbEboBereikDiscriminatorRec EboBereikDiscriminator = null;

      // Slot 7 of the scratch pad supplies a reusable array of deelobject records to the
      // discriminator, so no array is allocated per call.
      DhDbAlgObjectRec[] EboDoRecRow = EboHandlingReuseKladblokRow[7].EboDoRecRow;

      DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum BotZoekStatusOrg = MemDbpZoekSessieBot.BotZoekStatus;
      // The original status is kept for the consistency-test label, because branch B changes
      // BotZoekStatus.
      switch (MemDbpZoekSessieBot.BotZoekStatus) {
        //A.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria, "MEMDBZS_PBRCRTSDS_ZSSTTSVMC");
          if (!ItemVoldoetAanCrit) {
            if (MemDbpZoekSessieBot.MainZkEboRecList.Count != 0) {
              // Worked example: with TotaalAantalEbos 100 and 40 EBOs in this BOT, a failed
              // criterion leaves 60 and an empty BOT.
              TotaalAantalEbos -= MemDbpZoekSessieBot.MainZkEboRecList.Count;
              MemDbpZoekSessieBot.MaakLeeg();
            }
          }
          else if (MemDbpZoekSessieBot.MainZkEboRecList.Count != 0) {
            // Same bookkeeping as above: with a total of 100 and 40 EBOs, subtracting gives 60; if
            // 25 EBOs survive filtering, adding back gives 85, a net change of -15.
            TotaalAantalEbos -= MemDbpZoekSessieBot.MainZkEboRecList.Count;
            EboBereikDiscriminator = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium, MatchAlsSubString, true,
              MemDbpZoekSessieBot.BotRec, Ao2EvalInfoDHashREUSE, EboDoRecRow);
            VerwerkEboCriteriumVoorVirginMetCriteria(MemDbpZoekSessieBot, EboBereikDiscriminator);
            TotaalAantalEbos += MemDbpZoekSessieBot.MainZkEboRecList.Count;
          }
          break;
        //B.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
          DhDbLog.LogAssert(MemDbpZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_PBRCRTSDS_PRP0EBOS");
          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd ||
            ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief, "MEMDBZS_PBRCRTSDS_ZSSTTSGP");
          // A propagated BOT whose item fails is not emptied; MaakEbosInBotKandidaat with false is
          // used instead, and the status still moves to CriteriaActief below.
          if (!ItemVoldoetAanCrit) {
            MaakEbosInBotKandidaat(false, MemDbpZoekSessieBot);
          }
          else {
            // Only non-bron EBOs (main minus bron) are counted in this total, so the difference is
            // taken before and after filtering. Example: 30 main and 10 bron gives 20; after
            // filtering to 18 main and 6 bron the total grows by 12.
            TotaalAantalNietBronEbos -= MemDbpZoekSessieBot.MainZkEboRecList.Count - MemDbpZoekSessieBot.BronZkEboRecList.Count;
            EboBereikDiscriminator = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium, MatchAlsSubString, true, //De check, dat het criterium deelobject-specfiek is, is al eerder gedaan
              MemDbpZoekSessieBot.BotRec, Ao2EvalInfoDHashREUSE, EboDoRecRow);
            VerwerkEboCriteriumNaPropagatie(MemDbpZoekSessieBot, EboBereikDiscriminator);
            TotaalAantalNietBronEbos += MemDbpZoekSessieBot.MainZkEboRecList.Count - MemDbpZoekSessieBot.BronZkEboRecList.Count;
          }
          // After the first criterion has been applied to a propagated BOT, later criteria on it
          // go through branch C.
          MemDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;
          break;
        //C.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
          DhDbLog.LogAssert(MemDbpZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_PBRCRTSDS_CA0EBOS");
          DhDbLog.LogAssert(ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief, "MEMDBZS_PBRCRTSDS_ZSSTTSCAC");
          // In the active state the bron list drives the work; with no bron EBOs both the failure
          // path and the filter path are skipped.
          if (!ItemVoldoetAanCrit) {
            if (MemDbpZoekSessieBot.BronZkEboRecList.Count != 0) {
              MaakEbosInBotKandidaat(true, MemDbpZoekSessieBot);
            }
          }
          //De operaties worden ook nog uitgevoerd als er niets gemarkeerd was: ook no-opsituatie moet werken
          else if (MemDbpZoekSessieBot.BronZkEboRecList.Count != 0) {
            // Same main-minus-bron bookkeeping as branch B, here around the positive variant
            // (true) of the pos/neg active-criteria handler.
            TotaalAantalNietBronEbos -= MemDbpZoekSessieBot.MainZkEboRecList.Count - MemDbpZoekSessieBot.BronZkEboRecList.Count;
            EboBereikDiscriminator = new DhDbEboBereikDiscriminatorRec(MemDbpManager, EigItemRec, NewBereikCriterium, MatchAlsSubString, true, //De check, dat het criterium deelobject-specfiek is, is al eerder gedaan
              MemDbpZoekSessieBot.BotRec, Ao2EvalInfoDHashREUSE, EboDoRecRow);
            VerwerkEboCriteriumVoorPosNegCriteriaActief(true, MemDbpZoekSessieBot, EboBereikDiscriminator);
            TotaalAantalNietBronEbos += MemDbpZoekSessieBot.MainZkEboRecList.Count - MemDbpZoekSessieBot.BronZkEboRecList.Count;
          }
          break;
        default:
          DhDbLog.LogAssert(false, "MEMDBZS_PBRCRTSDS_BOTSTATUS");
          break;
      }

      // A discriminator exists only when one of the filtering branches ran.
      if (EboBereikDiscriminator != null)
        EboBereikDiscriminator.DoeLogging();
      int BotNAaNa = MemDbpZoekSessieBot.MainZkEboRecList.Count;
      int NAaDelta = BotNAaNa - BotNAao;
      int BotNBaNa = MemDbpZoekSessieBot.BronZkEboRecList.Count;
      int NBaDelta = BotNBaNa - BotNBao;

      DhDbLog.LogTrace("MEMDBZS_PBRCRTSDS_EBOSTATS", DhDbLogSeverity.Medium, "BereikCriteriumMetSoortDos: BOT " + BotKlasse.ToString() + " #EBO: " + BotNAao + "-->"
        + BotNAaNa + " (Delta=" + NAaDelta + ") #BronEBO: " + BotNBao + "-->" + BotNBaNa + " (Delta=" + NBaDelta + ")" + DbpStr);

      // The optional graph consistency check runs after every range criterion, and its label
      // carries the status the BOT had on entry.
      if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_BEREIK_ZOEK_CRITERIUM) {
        TestConsistentieZoekGraaf(true, true, false, false, DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen, "na bereik-criterium op BotStat=" + BotZoekStatusOrg, DbpStr);
      }

      return;
    }

    /// <summary>
    /// Adds one BotSoortDoSetInZoekResultaat for the BOT to DatabaseSoortDoSet and appends the
    /// matching soort-deelobjects of its EBOs to the shared DoSoortDoRes list. The BOT entry stores
    /// the DoSoortDoRes count at creation as its start, so its own entries are those added after
    /// it. The entry is added before any check, so a missing item or an empty BOT still leaves an
    /// entry with no soort-deelobjects.
    /// </summary>
    private void GeefSoortDoSetVoorEigItemVoorEenBotEnItem(DhDbKlasseEnum EigItemKlas,
      Guid ZoekEigItemId,
      DhDbDatabaseSoortDoSet DatabaseSoortDoSet,
      string DbpStr)
    {
      //2a. bepaal BOT klasse
      DhDbKlasseBasisRec EigItemKlaBasRec = DhDbKlasseSet.VerzamelingBasis[(int)EigItemKlas];
      DhDbKlasseBasisRec BotKlaBasRec;
      int DotInBotItemIdVolgNr;

      // For a bouwobject property the basis is the bouwobject itself, which the collector below
      // recognises through the index -1.
      if (EigItemKlaBasRec.KlasseType == DhDbKlasseType.Bouwobject) {
        BotKlaBasRec = EigItemKlaBasRec;
        DotInBotItemIdVolgNr = -1;
      }
      else {
        BotKlaBasRec = EigItemKlaBasRec.BotKlasseBasisRec;
        DotInBotItemIdVolgNr = EigItemKlaBasRec.DotInBotItemIdVolgNr;
      }

      DhDbKlasseEnum BotKlasse = BotKlaBasRec.KlasseEnum;
      byte SoortDotVolgNr = BotKlaBasRec.SoortDotVoorEigZoeken.DotInBotItemIdVolgNr;

      bool SoortDotIsBasisDot;
      // When the property lives on the same deelobject type as the one used for property searches,
      // that deelobject can be checked directly. Otherwise the basis object is checked first and
      // the soort-deelobject is reached through it.
      if (SoortDotVolgNr == DotInBotItemIdVolgNr)
        SoortDotIsBasisDot = true;
      else
        SoortDotIsBasisDot = false;


      // The start index is DoSoortDoRes.Count, taken before collecting. Example: if 12 entries
      // already exist from earlier BOTs, this BOT's entries start at index 12.
      DhDbBotSoortDoSetInZoekResultaat BotSoortDoSetInZoekResultaat = new DhDbBotSoortDoSetInZoekResultaat(BotKlasse, DatabaseSoortDoSet.DoSoortDoRes.Count);
      DatabaseSoortDoSet.BotSoortDoRes.Add(BotSoortDoSetInZoekResultaat);
      List<DhDbSoortDoInZoekResultaat> DoSoortDoRes = DatabaseSoortDoSet.DoSoortDoRes;

      DhDbItemRec ZoekEigItem;
      MemDbpManager.ItemSet.DHash.TryGetValue(ZoekEigItemId, out ZoekEigItem);
      if (ZoekEigItem == null) {
        DhDbLog.LogTrace("MEMDBZS_GSDSVEIBI_ITNTFND", DhDbLogSeverity.Medium, "EigItem niet gevonden: " + ZoekEigItemId + " Klas=" + EigItemKlas + DbpStr);
        return;
      }

      DhDbLog.LogAssert(ZoekEigItem.ItemType == DhDbItemType.Eigenschap, "MEMDBZS_GSDSVEIBI_ITMNOTEIG");
      DhDbLog.LogAssert(ZoekEigItem.ItemContainerEigenschap != null, "MEMDBZS_GSDSVEIBI_NOICEIG");
      DhDbLog.LogAssert(ZoekEigItem.HoortBijKlasse.KlasseBasisRec.KlasseEnum == EigItemKlas, "MEMDBZS_GSDSVEIBI_KLASNEQ");


      //We voegen de deelobject-set toe aan dit item
      DhDbMemDbpZoekSessieBot MemDbpZoekSessieBot = MemDbpZoekSessieBotRow[(int)BotKlasse - 1];

      AldeRenDubbelLinkedList.AldeRenManagerRec ZkEboRecList = null;
      string Bron = null;
      // Before criteria are active, every EBO in the main list counts. Once criteria are active,
      // only the bron EBOs are walked, and the log label becomes "bron-".
      switch (MemDbpZoekSessieBot.BotZoekStatus) {
        //A.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
          ZkEboRecList = MemDbpZoekSessieBot.MainZkEboRecList;
          break;
        //B.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
          ZkEboRecList = MemDbpZoekSessieBot.MainZkEboRecList;
          break;
        //C.
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
          ZkEboRecList = MemDbpZoekSessieBot.BronZkEboRecList;
          Bron = "bron-";
          break;
        case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
          DhDbLog.LogAssert(false, "MEMDBZS_GSDSVEIBI_BOTSTTNCAC");
          break;
        default:
          DhDbLog.LogTrace("MEMDBZS_GSDSVEIBI_NOEBOS1", DhDbLogSeverity.Medium, "Geen EBOs in BOT " + BotKlasse + " met status=" + MemDbpZoekSessieBot.BotZoekStatus + DbpStr);
          return;
      }

      // The count is taken once and bounds the walk below, so the collectors follow exactly this
      // many links from the first EBO.
      int EboAantGenest = ZkEboRecList.Count;
      if (EboAantGenest == 0) {
        DhDbLog.LogTrace("MEMDBZS_GSDSVEIBI_NOEBOS2", DhDbLogSeverity.Medium, "Geen " + Bron + "EBOs in BOT " + BotKlasse + " met status=" + MemDbpZoekSessieBot.BotZoekStatus + DbpStr);
        return;
      }

      // The list manager acts as the head; its Next is the first real EBO.
      DhDbZkEboRec CurEboRec = (DhDbZkEboRec)ZkEboRecList.Next;

      // Both collectors fill DoSoortDoRes and mark deelobjects into AlgObjectMarkeerLijstREUSE;
      // those marks are undone right after the collector returns.
      if (SoortDotIsBasisDot) {
        VerzamelSoortDosAlsSoortDotIsBasisDot(ZoekEigItemId, DotInBotItemIdVolgNr, SoortDotVolgNr, DoSoortDoRes, EboAantGenest, CurEboRec);
      }
      else {
        VerzamelSoortDosAlsSoortDotIsNietBasisDot(ZoekEigItemId, DotInBotItemIdVolgNr, SoortDotVolgNr, DoSoortDoRes, EboAantGenest, CurEboRec);
      }

      //De markeringen van de ControleDOs weer ongedaan maken
      OnMarkeerEnWisAlgObjectLijstREUSE(AlgObjectMarkeerLijstREUSE);
    }


    //4.1 Voor het geval SoortDot == BasisDot in BOT
    private void VerzamelSoortDosAlsSoortDotIsBasisDot(
      Guid ZoekEigItemId,
      int BasisDotIndex,
      byte SoortDotIndex,
      List<DhDbSoortDoInZoekResultaat> DoSoortDoRes,
      int AantEbo,
      DhDbZkEboRec CurEboRec)
    {
      // Walks the EBO chain and checks the soort-deelobject of each EBO against the property key.
      // Each deelobject's Mark caches the outcome: 0 means not yet seen, uint.MaxValue means it
      // does not have the property, and any other value is its 1-based position in DoSoortDoRes.
      // This lets a deelobject shared by many EBOs be looked up in EigenschapSet only once.
      for (int EbItNr = 0; EbItNr < AantEbo; EbItNr++) {
        DhDbAlgObjectRec BoRec = CurEboRec.ZkBoRec.BoRec;
        // Bouwobjects with these Populariteit values are left out of the soort-deelobject result.
        if (BoRec.Populariteit > 92 || BoRec.Populariteit == 90) {
          CurEboRec = CurEboRec.Next as DhDbZkEboRec;
          continue;
        }

        DhDbAlgObjectRec DoRec = BoRec.GeefDoBijEboNrEnBijDotIndex(CurEboRec.EboNr, SoortDotIndex);
        // A deelobject already found to lack the property is skipped without another hash lookup.
        if (DoRec.Mark == uint.MaxValue) {
          CurEboRec = CurEboRec.Next as DhDbZkEboRec;
          continue;
        }

        // EigKeyRecREUSE is refilled for each lookup, so it must not be kept past the ContainsKey
        // call.
        if (DoRec.Mark == 0) {
          DhDbEigenschapKeyRec EigKeyRec = EigKeyRecREUSE;
          EigKeyRec.Vul(DoRec.Id, ZoekEigItemId);
          if (MemDbpManager.EigenschapSet.DHash.ContainsKey(EigKeyRec)) {
            byte BesteAfstandTotBron = CurEboRec.GeefResultaatAfstandTotBron();
            DhDbSoortDoInZoekResultaat SoortDoInZoekResultaat = new DhDbSoortDoInZoekResultaat(DoRec.Id, BesteAfstandTotBron, DoRec.Populariteit);
            DoSoortDoRes.Add(SoortDoInZoekResultaat);
            AlgObjectMarkeerLijstREUSE.Lijst.Add(DoRec);
            // The mark is the count after Add, i.e. index plus one. Example: the first hit makes
            // Count 1 and Mark 1, so a later lookup DoSoortDoRes[Mark - 1] finds index 0.
            DoRec.MarkeerAlsGetal((uint)DoSoortDoRes.Count);
          }
          else {
            AlgObjectMarkeerLijstREUSE.Lijst.Add(DoRec);
            DoRec.MarkeerAlsGetal(uint.MaxValue);
          }
        }
        else {
          //Bijwerken bereik-afstand
          DhDbSoortDoInZoekResultaat DoInZoekEigResultaat = DoSoortDoRes[(int)DoRec.Mark - 1];
          // A deelobject reached through several EBOs keeps the smallest distance to the bron.
          // Example: stored 3, this EBO gives 2, so the stored value becomes 2.
          byte AfstandTotBron = CurEboRec.GeefResultaatAfstandTotBron();
          if (AfstandTotBron < DoInZoekEigResultaat.BesteAfstandTotBron)
            DoInZoekEigResultaat.BesteAfstandTotBron = AfstandTotBron;
        }

        CurEboRec = CurEboRec.Next as DhDbZkEboRec;
      }
    }

    //4.2. Voor het geval SoortDot != BasisDot in BOT
    private void VerzamelSoortDosAlsSoortDotIsNietBasisDot(
      Guid ZoekEigItemId,
      int BasisDotIndex,
      byte SoortDotIndex,
      List<DhDbSoortDoInZoekResultaat> DoSoortDoRes,
      int AantEbo,
      DhDbZkEboRec CurEboRec)
    {
      // First checks whether the basis object (the bouwobject itself when BasisDotIndex is
      // negative, otherwise its deelobject at that index) carries the property. Only then does it
      // record the EBO's soort-deelobject. Marks on basis objects cache the check: uint.MaxValue
      // means no match, and 4294967294u (one below uint.MaxValue) means a match. Marks on
      // soort-deelobjects hold their 1-based position in DoSoortDoRes, as in 4.1.
      for (int EbItNr = 0; EbItNr < AantEbo; EbItNr++) {
        DhDbAlgObjectRec BoRec = CurEboRec.ZkBoRec.BoRec;
        if (BoRec.Populariteit > 92 || BoRec.Populariteit == 90) {
          CurEboRec = CurEboRec.Next as DhDbZkEboRec;
          continue;
        }

        DhDbAlgObjectRec BasisDoRec;
        if (BasisDotIndex < 0)
          BasisDoRec = BoRec;
        else
          BasisDoRec = BoRec.GeefDoBijEboNrEnBijDotIndex(CurEboRec.EboNr, (byte)BasisDotIndex);

        // A basis object already found without the property makes the whole EBO irrelevant.
        if (BasisDoRec.Mark == uint.MaxValue) {
          CurEboRec = CurEboRec.Next as DhDbZkEboRec;
          continue;
        }

        // A basis object seen earlier with the property skips the hash lookup; one with Mark 0
        // falls through to the lookup below.
        bool OpgemerktMatchMetEigenschap = (BasisDoRec.Mark == 4294967294u);
        //Matched het Basis deelobject
        if (!OpgemerktMatchMetEigenschap) {
          DhDbEigenschapKeyRec EigKeyRec = EigKeyRecREUSE;
          EigKeyRec.Vul(BasisDoRec.Id, ZoekEigItemId);
          if (MemDbpManager.EigenschapSet.DHash.ContainsKey(EigKeyRec)) {
            OpgemerktMatchMetEigenschap = true;
            AlgObjectMarkeerLijstREUSE.Lijst.Add(BasisDoRec);
            BasisDoRec.MarkeerAlsGetal(4294967294u);
          }
          else {
            AlgObjectMarkeerLijstREUSE.Lijst.Add(BasisDoRec);
            BasisDoRec.MarkeerAlsGetal(uint.MaxValue);
          }
        }

        //Als het BasisDo matcht met het EigItem: handel het soort deelobject af
        if (OpgemerktMatchMetEigenschap) {
          // The soort-deelobject is picked from the same EBO number, so it belongs to the EBO
          // whose basis object matched.
          DhDbAlgObjectRec SoortDoRec = BoRec.GeefDoBijEboNrEnBijDotIndex(CurEboRec.EboNr, SoortDotIndex);
          // A Mark of 0 means a first sighting, so a new result is added with position-plus-one as
          // its mark. Any other value is a position, and the existing result only has its best
          // distance lowered.
          if (SoortDoRec.Mark == 0) {
            byte BesteAfstandTotBron = CurEboRec.GeefResultaatAfstandTotBron();
            DhDbSoortDoInZoekResultaat SoortDoInZoekResultaat = new DhDbSoortDoInZoekResultaat(SoortDoRec.Id, BesteAfstandTotBron, SoortDoRec.Populariteit);
            DoSoortDoRes.Add(SoortDoInZoekResultaat);
            AlgObjectMarkeerLijstREUSE.Lijst.Add(SoortDoRec);
            SoortDoRec.MarkeerAlsGetal((uint)DoSoortDoRes.Count);
          }
          else {
            //Bijwerken bereik-afstand
            DhDbSoortDoInZoekResultaat SoortDoInZoekResultaat = DoSoortDoRes[(int)SoortDoRec.Mark - 1];
            byte AfstandTotBron = CurEboRec.GeefResultaatAfstandTotBron();
            if (AfstandTotBron < SoortDoInZoekResultaat.BesteAfstandTotBron)
              SoortDoInZoekResultaat.BesteAfstandTotBron = AfstandTotBron;
          }
        }

        CurEboRec = CurEboRec.Next as DhDbZkEboRec;
      }
    }

    /// <summary>
    /// Appends one result record per EBO in the BOT's main list, optionally only those marked with
    /// 256, then lets LeverEboZoekResultaatOp add that EBO's deelobject and fiatteerder results. If
    /// requested, it then picks parent deelobjects from the marked objects and adds the searchable
    /// items. The reusable mark lists are cleared at the start and again after use, so they are
    /// empty between calls.
    /// </summary>
    private void LeverBotZoekResultaatOp(
      DhDbMemDbpZoekSessieBot MemDbZoekSessieBot,
      int DbPartitieIndex,
      bool AlleenGemarkeerdeEbos,
      DhDbDatabaseZoekResultaat DatabaseZoekResultaat,
      string DbpStr)
    {
      DhDbKlasseRec BotKlasseRec = MemDbZoekSessieBot.BotRec;

      // These counters exist only for the final trace line. For ouder-deelobjects and searchable
      // items, -1 in the trace means the list was not requested.
      int BotEboAant = 0;
      int BotDoAant = 0;
      int BotFiatAant = 0;
      int OuderDoAant, ZbItAant;

      // Whether parent deelobjects and searchable items are delivered is decided only by whether
      // the result object has those lists.
      bool LeverOuderDos = DatabaseZoekResultaat.OuderDos != null;
      if (DatabaseZoekResultaat.OuderDos == null)
        OuderDoAant = -1;
      else {
        OuderDoAant = 0;
      }
      bool LeverBoZbItems = DatabaseZoekResultaat.ZoekbareItems != null;
      if (LeverBoZbItems)
        ZbItAant = 0;
      else
        ZbItAant = -1;

      if (LeverBoZbItems)
        BotZoekResultMarkedItemLijstREUSE.WisLijst();

      //Wis de lijst van BotZoek-resultaten
      if (LeverOuderDos | LeverBoZbItems) {
        // Both outputs collect marked objects in the same reusable list, so it is cleared if
        // either is requested.
        BotZoekResultMarkedAoLijstREUSE.WisLijst();
      }

      // Only the main list is walked; bron EBOs are also in it, which is why branch C above counts
      // non-bron EBOs as main minus bron.
      DhDbZkEboRec CurZkEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec;
      while (CurZkEboRec != null) {
        bool LeverEbo;
        if (AlleenGemarkeerdeEbos) {
          // Bit 256 selects the EBO and is cleared again at once, so a later delivery does not see
          // it.
          LeverEbo = (CurZkEboRec.Mark & 256) != 0;
          if (LeverEbo) {
            CurZkEboRec.OnMarkeer(256);
          }
        }
        else
          LeverEbo = true;

        if (LeverEbo) {
          DhDbAlgObjectRec BoRec = CurZkEboRec.ZkBoRec.BoRec;
          byte BesteAfstandTotBron = CurZkEboRec.GeefResultaatAfstandTotBron();

          // The BO record stores the current DoZoekRes count (and, with fiatteerders, the
          // FiatteerdersRes count) before LeverEboZoekResultaatOp appends to them. Those counts
          // therefore point at the start of this EBO's entries in those lists.
          if (ZoekSessie.BegonnenMetOpbouwZoeken) {
            if (CurZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.DzclBedrijvenVestiging) {
              DhDbZkBedEboRec BedEboRec = (DhDbZkBedEboRec)CurZkEboRec;
              // Bedrijven-vestiging EBOs are a DhDbZkBedEboRec, and their result also carries the
              // connected product BOTs.
              DhDbZkBedEboMetFiatZoekResultaat ZkBedEboMetFiatZoekRes = new DhDbZkBedEboMetFiatZoekResultaat(BoRec.Id, BedEboRec.Id,
                BoRec.Populariteit, (byte)DbPartitieIndex, DatabaseZoekResultaat.DoZoekRes.Count, DatabaseZoekResultaat.FiatteerdersRes.Count,
                BedEboRec.VerbondenProductBots, BesteAfstandTotBron);
              DatabaseZoekResultaat.BoZoekRes.Add(ZkBedEboMetFiatZoekRes);
            }
            else {
              DhDbZkBoMetFiatZoekResultaat ZkEboMetFiatZoekRes = new DhDbZkBoMetFiatZoekResultaat(BoRec.Id, CurZkEboRec.Id,
                BoRec.Populariteit, (byte)DbPartitieIndex, DatabaseZoekResultaat.DoZoekRes.Count, DatabaseZoekResultaat.FiatteerdersRes.Count,
                BesteAfstandTotBron);
              DatabaseZoekResultaat.BoZoekRes.Add(ZkEboMetFiatZoekRes);
            }
          }
          else {
            if (CurZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.DzclBedrijvenVestiging) {
              DhDbZkBedEboRec BedEboRec = (DhDbZkBedEboRec)CurZkEboRec;
              DhDbZkBedEboZoekResultaat ZkBedEboZoekRes = new DhDbZkBedEboZoekResultaat(BoRec.Id, BedEboRec.Id,
                BoRec.Populariteit, (byte)DbPartitieIndex, DatabaseZoekResultaat.DoZoekRes.Count,
                BedEboRec.VerbondenProductBots, BesteAfstandTotBron);
              DatabaseZoekResultaat.BoZoekRes.Add(ZkBedEboZoekRes);
            }
            else {
              DhDbZkBoZoekResultaat ZkBoZoekRes = new DhDbZkBoZoekResultaat(BoRec.Id, CurZkEboRec.Id, BoRec.Populariteit,
                (byte)DbPartitieIndex, DatabaseZoekResultaat.DoZoekRes.Count, BesteAfstandTotBron);
              DatabaseZoekResultaat.BoZoekRes.Add(ZkBoZoekRes);
            }
          }

          BotEboAant++;

          // Receives the marked-object list and OuderDoRootIndexRowREUSE, which the parent walk
          // below reads, and raises BotDoAant and BotFiatAant through ref.
          LeverEboZoekResultaatOp(BotKlasseRec, CurZkEboRec, BoRec.Populariteit, DatabaseZoekResultaat.DoZoekRes, DatabaseZoekResultaat.FiatteerdersRes,
            ref BotDoAant, ref BotFiatAant, LeverOuderDos, BotZoekResultMarkedAoLijstREUSE.Lijst, OuderDoRootIndexRowREUSE, LeverBoZbItems,
            BotZoekResultMarkedItemLijstREUSE.Lijst, DbpStr);
        }

        CurZkEboRec = CurZkEboRec.Next as DhDbZkEboRec;
      }

      if (LeverOuderDos) {
        List<DhDbAlgObjectRec> BotZoekResultMarkedAoLijst = BotZoekResultMarkedAoLijstREUSE.Lijst;
        if (BotZoekResultMarkedAoLijst.Count != 0) {
          //Zoek van elk deelobjecttype de hoogste boom omhoog
          DhDbKlasseBasisRec BotKlassBasisRec = BotKlasseRec.KlasseBasisRec;

          int DoTypAant = BotKlassBasisRec.AantDeelobjectTypen;
          // OuderDoRootIndexRowREUSE holds, per deelobject type, an index into the marked-object
          // list: -2 means nothing to walk, and -1 is the reset value, which is asserted not to
          // appear here.
          int[] OuderDoRootIndexRow = OuderDoRootIndexRowREUSE;
          for (int DoTypInd = 0; DoTypInd < DoTypAant; DoTypInd++) {
            int RootMarkedI = OuderDoRootIndexRow[DoTypInd];
            if (RootMarkedI != -2) {
              DhDbLog.LogAssert(RootMarkedI != -1, "MEMDBZS_LBOTZOEKRES_NOROOTDO");

              int AoMarkedI = RootMarkedI;
              // Walks backwards through the marked list, so parents are expected to come before
              // their children. The walk stops at bit 512, or after flagging an object whose bits
              // 1024 and 2048 are both set.
              while (true) {
                DhDbAlgObjectRec AlgObj = BotZoekResultMarkedAoLijst[AoMarkedI];

                // 3584 masks bits 512, 1024 and 2048. Example: with a root at index 3 marked 1024
                // and index 2 marked 3072, both get 4096 and the walk stops at index 2.
                uint AoMarkeerRang = AlgObj.Mark & 3584u;
                if (AoMarkeerRang == 512u)
                  break;

                if (AoMarkeerRang == 1024u) {
                  AlgObj.Markeer(4096u);
                }
                else if (AoMarkeerRang == 3072u) {
                  AlgObj.Markeer(4096u);
                  break;
                }
                else {
                  DhDbLog.LogAssert(true, "MEMDBZS_LBOTZOEKRES_OUDERMARKS");
                }

                //We gaan naar de ouders
                AoMarkedI = AoMarkedI - 1;
              }
            }

            // The slot is reset to -1 so the next BOT starts from the reset value.
            OuderDoRootIndexRow[DoTypInd] = -1;
          }


          for (int BaMarkedI = 0; BaMarkedI < BotZoekResultMarkedAoLijst.Count; BaMarkedI++) {
            DhDbAlgObjectRec AlgObj = BotZoekResultMarkedAoLijst[BaMarkedI];

            // 5632 masks bits 512, 1024 and 4096, so only deelobjects with 1024 set and neither
            // 512 nor 4096 set, and with Populariteit at most 97, are delivered. In the example
            // above, the objects flagged with 4096 are excluded, while earlier objects marked only
            // 1024 are delivered.
            if (AlgObj.AlgObjectType == DhDbAlgObjectType.Deelobject &&
              (AlgObj.Mark & 5632u) == 1024u &&
              AlgObj.Populariteit <= 97)  {
              DhDbZkDoZoekResultaat DoZoekRes = new DhDbZkDoZoekResultaat(AlgObj.Id, AlgObj.Populariteit);
              DatabaseZoekResultaat.OuderDos.Add(DoZoekRes);
              OuderDoAant++;
            }

            // 15872 covers bits 512 through 8192, clearing every mark this delivery used, whether
            // or not the object was delivered.
            AlgObj.OnMarkeer(15872u);
          }

          BotZoekResultMarkedAoLijstREUSE.WisLijst();
        }
      }
      else if (LeverBoZbItems) {
        // Without parent deelobjects only bit 8192 needs clearing on the marked objects.
        DhDbAlgObjectRec.OnMarkeerAlgObjecten(BotZoekResultMarkedAoLijstREUSE.Lijst, 8192u, false);
        BotZoekResultMarkedAoLijstREUSE.WisLijst();
      }

      if (LeverBoZbItems) {
        //Voeg hier de informatie over de ingevoegde items toe aan het zoekresultaat
        List<DhDbItemRec> ItemLijst = BotZoekResultMarkedItemLijstREUSE.Lijst;
        // Each searchable item gathered during the EBO walk becomes a result, and its mark 2 is
        // cleared so the item can be collected again by a later BOT or search.
        for (int BaItemInd = 0; BaItemInd < ItemLijst.Count; BaItemInd++) {
          DhDbItemRec ItemRec = ItemLijst[BaItemInd];

          DhDbZkItemZoekResultaat ZbItemZoekRes = new DhDbZkItemZoekResultaat(ItemRec.Id);
          DatabaseZoekResultaat.ZoekbareItems.Add(ZbItemZoekRes);
          ZbItAant++;
          ItemRec.OnMarkeer(2);
        }
        BotZoekResultMarkedItemLijstREUSE.WisLijst();
      }
      DhDbLog.LogTrace("MEMDBZS_LBOTZOEKRES_STATS", DhDbLogSeverity.Medium, "Zoekresultaat: BOT=" + BotKlasseRec.KlasseBasisRec.NaamAfkorting + ",#EBO=" +
        BotEboAant + ",#DO=" + BotDoAant + ",#FIAT=" + BotFiatAant + ",#OuderDO=" + OuderDoAant + ",#ZkbrItms=" + ZbItAant + DbpStr);
    }
  }
}
