/*
 * Finds bouwobject EBOs that cannot be reached from any main EBO, and reports them per bouwobject.
 * It first lists every EBO of every non-generated Bouwobject and SjabloonBouwobject. It then runs
 * one sub-product search per EBO in a dedicated search session, storing the EBOs found in one flat
 * list in which each source owns a contiguous slice. Starting from each main EBO, it marks
 * everything reachable through those slices. Finally it walks the EBOs grouped per bouwobject,
 * counting orphans (never returned by a search) and semi-orphans (returned, but only from
 * unreachable EBOs).
 */
using System;
using System.Collections.Generic;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Kluis2;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
  class DhDbChWeesSubObjecten
  {
    internal DhDbOpdrachtHealthCheck HC;

    internal DhDbChWeesSubObjecten(DhDbOpdrachtHealthCheck HC)
    {
      this.HC = HC;
    }

    /// <summary>
    /// One EBO of one bouwobject, identified by BoRec plus EboNr. Equals and GetHashCode use only
    /// these two values, so a reused probe can find the stored instance in a dictionary.
    /// </summary>
    class DhDbEbo
    {
      internal DhDbAlgObjectRec BoRec;
      internal ushort EboNr;
      /// <summary>
      /// Position of this EBO in AlleEboList; used to recurse from an EBO found by a search into
      /// that EBO's own slice.
      /// </summary>
      internal int AlleEboListIndex = -1;
      /// <summary>
      /// Main EBOs are the roots of reachability and are never counted as orphans.
      /// </summary>
      internal bool IsHoofdObject;
      internal bool IsVerbondenMetHoofdObject;
      /// <summary>
      /// Set when any search returned this EBO as a sub-EBO.
      /// </summary>
      internal bool HeeftBovenEbo ;
      /// <summary>
      /// Start of this EBO's slice in OnderEboList; the slice ends just before the start of the
      /// next entry's slice.
      /// </summary>
      internal int EersteOnderEboListIndex = -1;

      internal DhDbEbo(DhDbAlgObjectRec BoRec, ushort EboNr, bool IsHoofdObject, int AlleEboListIndex)
      {
        this.BoRec = BoRec;
        this.EboNr = EboNr;
        this.IsHoofdObject = IsHoofdObject;
        this.AlleEboListIndex = AlleEboListIndex;
      }

      public override int GetHashCode()
      {
        return BoRec.Id.GetHashCode() ^ EboNr.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        DhDbEbo boRec = (DhDbEbo)obj;

        return (BoRec == boRec.BoRec) && (EboNr == boRec.EboNr);
      }
    }

    /// <summary>
    /// All EBOs in insertion order, grouped per bouwobject with EboNr counting up from 0, followed
    /// by one trailing sentinel.
    /// </summary>
    List<DhDbEbo> AlleEboList;
    /// <summary>
    /// Search results of all EBOs, concatenated; an EBO appears once for every source that found
    /// it.
    /// </summary>
    List<DhDbEbo> OnderEboList;

    internal void CheckOpSemiWeesSubObjecten(
      string HcNaam,
      ref int AantError, // out
      ref string ExtraLogInfo,
      DhDbKluisDatabase DB)
    {
      // Global switches read by the search code; both are reset at the end of this method.
      DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = true;

      DhDbZoekApi.Initialiseer(
          null, null, out
          List<DhDbZkBotZoekMap> ReferentieToezichtActieveBot,
          out List<DhDbZkDotZoekMap> ReferentieToezichtActieveDot);

      DhDbMemDbpZoekSessie.ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN = true;
      Guid zoekSessieId =
          DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep(
              "MySessie",
              DhDbKluis2Manager.SuperDatabasePartitieGroepId,
              false, false);

      // A single sub-command reused for every EBO, by overwriting BoId and EboInBoNr before each
      // run.
      DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht boZkDo =
          new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(
              Guid.Empty, 0,
              null);
      List<DhDbZoekApi.iDhDbZoekDeelOpdracht> zoekOpdrachtList = new List<DhDbZoekApi.iDhDbZoekDeelOpdracht>(1);
      zoekOpdrachtList.Add(boZkDo);

      DhDbZoekSessie2 RecVoorZoekSessie;
      // Results are read directly from the session's single in-memory search session, so exactly
      // one must exist.
      DhDbLog.LogAssert(DhDbZoekSessie2Set.ZoekSessieHash.TryGetValue(zoekSessieId, out RecVoorZoekSessie), "CHWSSBOB_CHSWSSBOB_NOZKSES");
      DhDbLog.LogAssert(RecVoorZoekSessie != null, "CHWSSBOB_CHSWSSBOB_NULZKSES");
      DhDbLog.LogAssert(RecVoorZoekSessie.MemDbpZoekSessieList.Count == 1, "CHWSSBOB_CHSWSSBOB_NOMDBZKSS");
      DhDbMemDbpZoekSessie memDbpZoekSessie = RecVoorZoekSessie.MemDbpZoekSessieList[0];
      DhDbLog.LogAssert(memDbpZoekSessie != null, "CHWSSBOB_CHSWSSBOB_NULMDBZKSS");


      // These are initial capacities only; the lists and dictionary grow as needed.
      AlleEboList = new List<DhDbEbo>(40000);
      OnderEboList = new List<DhDbEbo>(120000);
      Dictionary<DhDbEbo, DhDbEbo> eboDict = new Dictionary<DhDbEbo, DhDbEbo>(40000);

      DhDbAlgObjectType[] TeControlerenTypen = new DhDbAlgObjectType[] {
        DhDbAlgObjectType.Bouwobject,
        DhDbAlgObjectType.SjabloonBouwobject
      };
      foreach (DhDbAlgObjectType aot in TeControlerenTypen)
      {
        DhDbAlgObjectTypeRec algObjectTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)aot];
        for (int i = 0; i < algObjectTypeRec.RelatieAoType2KlasseEnAoType.Length; i++)
        {
          DhDbKlasseEnAoTypeRec kEnaotRec = algObjectTypeRec.RelatieAoType2KlasseEnAoType[i];

          if (kEnaotRec.KlasRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.Gegenereerd)
            continue;

          if (kEnaotRec.QOmvatAlgObjecten == null)
            continue;

          for (DhDbQueueItem aoQi = kEnaotRec.QOmvatAlgObjecten.Next; aoQi != aoQi.QHead; aoQi = aoQi.Next)
          {
            DhDbAlgObjectRec aoRec = (DhDbAlgObjectRec)aoQi.Data;
            int aantEbo = aoRec.GeefAantalEbo(false);
            int pop = aoRec.Populariteit;
            // EBOs of objects with Populariteit 91 or 92 are not main EBOs, and any other value
            // makes them main; for example, 91 gives false and 93 gives true.
            bool alleenResourceResults = !((pop > 90) && (pop <= 92));
            for (ushort eboNr = 0; eboNr < aantEbo; eboNr++)
            {
              DhDbEbo ebo = new DhDbEbo(aoRec, eboNr, alleenResourceResults, AlleEboList.Count);
              AlleEboList.Add(ebo);
              // Dictionary.Add throws if the same BoRec and EboNr pair is added twice.
              eboDict.Add(ebo, ebo);
            }
          }
        }
      }


      // Reused lookup key, changed for each result to avoid allocating a new key per hit.
      DhDbEbo findEbo = new DhDbEbo(null, 0, true, -1);
      for (int idx = 0; idx < AlleEboList.Count; idx++)
      {
        DhDbEbo ebo = AlleEboList[idx];

        boZkDo.BoId = ebo.BoRec.Id;
        boZkDo.EboInBoNr = ebo.EboNr;
        // Records where this EBO's results begin before they are appended.
        ebo.EersteOnderEboListIndex = OnderEboList.Count;
        DhDbZoekApi.VerwerkZoekDeelOpdrachten(zoekSessieId, zoekOpdrachtList);

        for (int i = 0; i < memDbpZoekSessie.AantActieveBot; i++)
        {
          DhDbZkEboRec zkEboRec = memDbpZoekSessie.ActieveBotRow[i].MainZkEboRecList.Next as DhDbZkEboRec;
          while (zkEboRec != null)
          {
            // Results with bit 1 of Mark set are skipped. Every other result must already exist in
            // eboDict, because the indexer throws on an unknown key.
            if (((zkEboRec.Mark & 1) == 0))
            {
              findEbo.BoRec = zkEboRec.ZkBoRec.BoRec;
              findEbo.EboNr = zkEboRec.EboNr;
              DhDbEbo foundEbo = eboDict[findEbo];
              foundEbo.HeeftBovenEbo = true;
              OnderEboList.Add(foundEbo);
            }

            zkEboRec = zkEboRec.Next as DhDbZkEboRec;
          }
        }
      }

      // Sentinel with EboNr 0 and no BoRec. It gives the last real EBO an end for its slice and
      // triggers evaluation of the last bouwobject in the counting loop; being a main EBO, it is
      // never counted itself.
      DhDbEbo MainEbo = new DhDbEbo(null, 0, true, AlleEboList.Count);
      MainEbo.EersteOnderEboListIndex = OnderEboList.Count;
      AlleEboList.Add(MainEbo);

      // Stops before the sentinel, which has no following entry to bound a slice.
      for (int idx = 0; idx < AlleEboList.Count - 1; idx++)
      {
        if (AlleEboList[idx].IsHoofdObject)
        {
          MarkeerDirecteEnIndirecteSubObjecten(idx);
        }
      }

      int aantBoMetWees = 0;
      int aantBoMetToegestaneWees = 0;
      int aantBoMetSemiWees = 0;
      int aantBoMetMengsel = 0;
      int aantBoMetBeide = 0;
      int aantWees = 0;
      int aantToegestaneWees = 0;
      int aantSemiWees = 0;
      int aantEboSemiWeesInMengsel = 0;
      int aantEboWeesInMengsel = 0;
      int aantEboResterendInNietWees = 0;
      int aantEboSemiWeesInNietWees = 0;
      int aantEboWeesInNietWees = 0;

      DhDbAlgObjectRec[] MainAlgObjList = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots];

      int weesCnt = 0, semiWeesCnt = 0;
      int totWeesCnt = 0, totSemiWeesCnt = 0;
      int botStartIdx = 0;
      DhDbAlgObjectRec botRec = null;

      for (int idx = 0; idx < AlleEboList.Count; idx++)
      {
        DhDbEbo ebo = AlleEboList[idx];

        // EboNr 0 starts a new bouwobject, so the previous group [botStartIdx, idx) is complete
        // and is evaluated now. At idx 0 both counts are still zero, so evaluation is skipped.
        if (ebo.EboNr == 0)
        {
          if ((weesCnt != 0) || (semiWeesCnt != 0))
          {
            totWeesCnt += weesCnt;
            totSemiWeesCnt += semiWeesCnt;
            int myAantEbo = idx - botStartIdx;

            string str = botRec.MaakAlgObjStrMetType();

            // When every EBO of the bouwobject is an orphan or semi-orphan, one error is counted
            // for the whole object; otherwise each such EBO counts separately. For example, 4 EBOs
            // with 1 orphan and 1 semi-orphan add 2 errors and 2 regular EBOs.
            if ((weesCnt + semiWeesCnt) == myAantEbo)
            {
              if (weesCnt == myAantEbo)
              {
                string msg = "BO " + str + " heeft uitsluitend wees-EBOs (" + myAantEbo.ToString() + ")";
                // Fully orphaned objects whose name starts with "ZOEKOBJECT " are tolerated and
                // only logged at info level.
                if (botRec.Naam.StartsWith("ZOEKOBJECT "))
                {
                  aantBoMetToegestaneWees++;
                  aantToegestaneWees += myAantEbo;
                  DhDbLog.LogWarning("CHWSSBOB_CHSWSSBOB_WEESBOWR", DhDbLogSeverity.Info, "ZoekObject-" + msg);
                }
                else
                {
                  AantError++;
                  aantBoMetWees++;
                  aantWees += myAantEbo;
                  DhDbLog.LogError("CHWSSBOB_CHSWSSBOB_WEESBORR", DhDbLogSeverity.Err, msg);
                }
              }
              else if (semiWeesCnt == myAantEbo)
              {
                AantError++;
                aantBoMetSemiWees++;
                aantSemiWees += myAantEbo;
                DhDbLog.LogError("CHWSSBOB_CHSWSSBOB_SWEESBO", DhDbLogSeverity.Err,
                  "BO " + str + " heeft uitsluitend semiwees-EBOs (" + myAantEbo.ToString() + ")");
              }
              else
              {
                AantError++;
                aantBoMetMengsel++;
                aantEboWeesInMengsel += weesCnt;
                aantEboSemiWeesInMengsel += semiWeesCnt;
                DhDbLog.LogError("CHWSSBOB_CHSWSSBOB_WSWEESBO", DhDbLogSeverity.Err,
                  "BO " + str + " heeft uitsluitend wees- en semiwees-EBOs (" +
                  weesCnt.ToString() + "+" + semiWeesCnt.ToString() + "=" + myAantEbo.ToString() + ")");
              }
            }
            else
            {
              AantError += (weesCnt + semiWeesCnt);
              aantBoMetBeide++;
              aantEboWeesInNietWees += weesCnt;
              aantEboSemiWeesInNietWees += semiWeesCnt;
              aantEboResterendInNietWees += (myAantEbo - weesCnt - semiWeesCnt);
              for (int eboIdx = botStartIdx; eboIdx < idx; eboIdx++)
              {
                DhDbEbo myEbo = AlleEboList[eboIdx];
                if (!myEbo.IsVerbondenMetHoofdObject)
                {
                  string mainStr = null;
                  // Fills MainAlgObjList with the objects that make up this EBO, then concatenates
                  // the first AantalDeelobjectItemRelaties of them. mainStr starts as null, which
                  // string concatenation treats as empty.
                  botRec.GeefEboBijEboNr((int)myEbo.EboNr, MainAlgObjList);
                  for (int mainIdx = 0; mainIdx < botRec.AantalDeelobjectItemRelaties; mainIdx++)
                  {
                    mainStr += MainAlgObjList[mainIdx].MaakAlgObjStr();
                  }

                  if (myEbo.HeeftBovenEbo)
                  {
                    DhDbLog.LogError("CHWSSBOB_CHSWSSBOB_SWEESEBO", DhDbLogSeverity.Err,
                      "EBO is semiwees (" +
                      semiWeesCnt.ToString() + " op " + myAantEbo.ToString() +
                      "): " + mainStr + " in BO " + str);
                  }
                  else
                  {
                    DhDbLog.LogError("CHWSSBOB_CHSWSSBOB_WEESEBO", DhDbLogSeverity.Err,
                      "EBO is wees (" +
                      weesCnt.ToString() + " op " + myAantEbo.ToString() +
                      "): " + mainStr + " in BO " + str);
                  }
                }
              }
            }
          }

          weesCnt = semiWeesCnt = 0;
          botStartIdx = idx;
          botRec = ebo.BoRec;
        }

        // The sentinel and main EBOs are never counted. An unreached EBO is a semi-orphan when
        // some search returned it, and an orphan otherwise.
        if (!ebo.IsHoofdObject && !ebo.IsVerbondenMetHoofdObject)
        {
          if (ebo.HeeftBovenEbo)
            semiWeesCnt++;
          else
            weesCnt++;
        }
      }

      // Count minus one leaves out the sentinel.
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS1", DhDbLogSeverity.Note, "Er zijn " + (AlleEboList.Count - 1).ToString() +
        " BovenEbos verwerkt met in totaal " + OnderEboList.Count.ToString() + " OnderEbos (dubbeltelling)");
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS2ER", DhDbLogSeverity.Note, "Er zijn " + aantBoMetWees.ToString() +
        " complete niet-toegestane wees-BOs met totaal " + aantWees.ToString() + " EBOs");
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS2WR", DhDbLogSeverity.Note, "Er zijn " + aantBoMetToegestaneWees.ToString() +
        " complete wel-toegestane wees-BOs met totaal " + aantToegestaneWees.ToString() + " EBOs");
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS3", DhDbLogSeverity.Note, "Er zijn " + aantBoMetSemiWees.ToString() +
        " complete semiwees-BOs met totaal " + aantSemiWees.ToString() + " EBOs");
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS4", DhDbLogSeverity.Note, "Er zijn " + aantBoMetMengsel.ToString() +
        " complete wees+semiwees-BOs (EBO-mengsel) met totaal " + (aantEboWeesInMengsel).ToString() +
        "+" + (aantEboSemiWeesInMengsel).ToString() +
        "=" + (aantEboWeesInMengsel + aantEboSemiWeesInMengsel).ToString() + " EBOs");
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS5", DhDbLogSeverity.Note, "Er zijn " + aantBoMetBeide.ToString() +
        " partiële (semi)wees-BOs, #wees-EBO=" + aantEboWeesInNietWees.ToString() +
        ",#semiwees-EBO=" + aantEboSemiWeesInNietWees.ToString() +
        ",#gewone-EBO=" + aantEboResterendInNietWees.ToString());
      DhDbLog.LogTrace("CHWSSBOB_CHSWSSBOB_EBOSTATS6", DhDbLogSeverity.Note, "Er zijn " +
        totWeesCnt.ToString() + " wees-EBOs en " +
        totSemiWeesCnt.ToString() + " semiwees-EBOs, totaal=" +
        (totWeesCnt + totSemiWeesCnt).ToString());

      // Resets the search state, restores the sub-product flag and closes the session before
      // clearing the global switch, undoing the setup in reverse order.
      zoekOpdrachtList.Clear();
      zoekOpdrachtList.Add(new DhDbZoekApi.DhDbResetZoekDeelOpdracht());
      DhDbZoekApi.VerwerkZoekDeelOpdrachten(zoekSessieId, zoekOpdrachtList);

      DhDbMemDbpZoekSessie.ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN = false;
      DhDbKluis2Manager.CloseZoekSessie(zoekSessieId);

      DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF = false;

      // Releases the large lists; the recursive marking helper reads them, so it only works while
      // a check is running.
      AlleEboList = null;
      OnderEboList = null;
    }

    /// <summary>
    /// Marks every non-main EBO in this EBO's slice as connected and recurses into that EBO's own
    /// slice. Already-marked EBOs are skipped, so cycles terminate and each EBO is expanded at most
    /// once. Relies on an entry existing at Idx + 1. For example, a start of 10 and a next start of
    /// 13 visit entries 10 to 12, while equal starts visit none.
    /// </summary>
    internal void MarkeerDirecteEnIndirecteSubObjecten(int Idx)
    {
      int idx = AlleEboList[Idx].EersteOnderEboListIndex;
      int endIdx = AlleEboList[Idx + 1].EersteOnderEboListIndex - 1;

      for (int i = idx; i <= endIdx; i++)
      {
        DhDbEbo myEbo = OnderEboList[i];

        if ((!myEbo.IsHoofdObject) && (!myEbo.IsVerbondenMetHoofdObject))
        {
          myEbo.IsVerbondenMetHoofdObject = true;
          MarkeerDirecteEnIndirecteSubObjecten(myEbo.AlleEboListIndex);
        }
      }
    }
  }
}
