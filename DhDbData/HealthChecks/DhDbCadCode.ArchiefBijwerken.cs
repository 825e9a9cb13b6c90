/*
 * Reconciles the CCA archive table with the in-memory property data for each CadCode
 * specification. VerwerkCcaReserveringenInBezettingen reads archive tags into the spec's occupancy
 * administration and collects reusable word and cluster numbers, which ToonHerbruikbaarheidCca
 * then logs with their usage history. UpdateEnOfRapporteerCadCodeArchief runs one archive pass: it
 * marks the active rows, matches every property value through VerwerkAlleCadCodeEigsVoorCca and
 * VerwerkCadCodeEigMetWaardeVoorCca, and then closes the rows that stayed marked. All of these
 * methods share one DbCommand, so each query clears its parameters before the next query reuses
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using DorviNo;
using DhDbData.MemoryDb;   // Voor: DhDbAlgObjectRec, DhDbItemRec, DhDbQueueItem, DhDbEigenschapRec

namespace DhDbData.HealthChecks {
  internal partial class DhDbCadCode {

    /// <summary> Hulpje van VerifieerCadCodeArchiefVrijheid </summary>
    /// <remarks>Zie remarks in VerifieerCadCodeEigVrijheid</remarks>
    private static void VerwerkCcaReserveringenInBezettingen(
      CadCodeSpecificatie Spec
    , String Merk
    , DhDbDatabaser CcaDb, DbCommand CcaCommand
    , ref int AantFouteTagsInCca
    , out Hashtable HerbruikbareWoordNrs, out Hashtable HerbruikbareClusterNrs
    ) {
      DhDbLog.LogAssert(CcaDb != null, "CADCODE_VCCARIB_CCABD0");
      DhDbLog.LogAssert(CcaCommand != null, "CADCODE_VCCARIB_CCACOMM0");
      // Both tables are used only as sets of Int32 keys, and their values stay null. They are
      // created before the try, so the out parameters are always assigned, even when the query
      // throws.
      HerbruikbareWoordNrs = new Hashtable();
      HerbruikbareClusterNrs = new Hashtable();

      // When there is no merk, the sentinel CCA_GEEN_MERK is used instead, because the merk column
      // is always filtered with equality. The asserts check that a null merk matches a spec that
      // is not in MerkModus.
      String MerkOfNul;
      if (Merk == null) {
        DhDbLog.LogAssert(!Spec.MerkModus, "CADCODE_VCCARIB_MRKMOD1");
        MerkOfNul = CCA_GEEN_MERK;
      } else {
        DhDbLog.LogAssert(Spec.MerkModus, "CADCODE_VCCARIB_MRKMOD2");
        MerkOfNul = Merk;
      }
      // These are snapshots taken before any CCA tag is applied. The asserts at the end require
      // each counted change to add exactly one to these totals.
      Int32 AantBezetteWoordenVoorCca = Spec.WoordenAdmin.AantalBezetteWoordenNormaal;
      Int32 AantBezetteClustersVoorCca = Spec.ClusterAdmin.AantalBezetteWoordenNormaal;

      Int32 AantClusterBezetGemaaktMbvCca = 0;
      Int32 AantWoordBezetGemaaktMbvCca = 0;
      Int32 AantTeLangBezetgemaktMbvCca = 0;
      Int32 AantFoutBezetgemaaktMbvCca = 0;
      Int32 AantWoordTagsInCca = 0;
      Int32 AantClusterTagsInCca = 0;
      try {
        // LOSSE ARCHIEF RECORDS

        String SelectTags = "select distinct "
          + "tag"
          + " from archief"
          + " where dotgroep = @dotgroep1"
          + " and merk = @merk1"
          + " and tag not in ("
            + "select tag"
            + " from herbruikbaar"
            + " where dotgroep = @dotgroep2"
            + " and merk = @merk2"
          + ");"
        ;
        CcaCommand.CommandText = SelectTags;
        DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "dotgroep1", DbType.String, Spec.DotGroepTag);
        DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "merk1", DbType.String, MerkOfNul);
        DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "dotgroep2", DbType.String, Spec.DotGroepTag);
        DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "merk2", DbType.String, MerkOfNul);
        // Returns one column per row. The tags already listed in herbruikbaar for the same
        // dotgroep and merk are excluded by the subquery.
        List<Object[]> BezRows = CcaDb.QueryLeesSet(CcaCommand, 1, -1, -1);
        CcaCommand.Parameters.Clear();

        for (Int32 RowIdx = 0; RowIdx < BezRows.Count; RowIdx++) {
          Object[] BezRow = BezRows[RowIdx];
          String BezTag = DhDbDataManager.GeefStringVeldWaarde(BezRow[0], true);

          Int32 BezWoordNr;
          Int32 BezClusterNr;
          Boolean TagWasEscaped;
          Boolean BezWordIsLang;
          Boolean BezWordIsBuiten02FFRange;
          // The order of the checks below matters. An out-of-range tag is rejected first, then a
          // long tag, then an invalid cluster (a negative number). Only after that does a
          // non-negative word number make the tag a word tag; otherwise it is a cluster tag. This
          // puts each row in exactly one of the four counters.
          Spec.Word2Nrs(BezTag, out BezWoordNr, out BezClusterNr, out TagWasEscaped, out BezWordIsLang, out BezWordIsBuiten02FFRange);
          if (BezWordIsBuiten02FFRange) {
            AantFoutBezetgemaaktMbvCca++;
            DhDbLog.LogWarning("CADCODE_VCCARIB_CCATGBTRNG", DhDbLogSeverity.ERROR, "CCA bevat buiten-range-tag [" + BezTag + "] voor " + Spec.DotGroepTag + " merk=" + MerkOfNul);
          } else if (BezWordIsLang) {
            // A long tag is tolerated only when it is not escaped. A long escaped tag counts as an
            // error.
            if (TagWasEscaped) {
              AantFoutBezetgemaaktMbvCca++;
              DhDbLog.LogWarning("CADCODE_VCCARIB_CCATGSCLNG", DhDbLogSeverity.ERROR, "CCA bevat lange tag met escape [" + BezTag + "] voor " + Spec.DotGroepTag + " merk=" + MerkOfNul);
            } else {
              AantTeLangBezetgemaktMbvCca++;
            }
          } else if (BezClusterNr < 0) {
            AantFoutBezetgemaaktMbvCca++;
            DhDbLog.LogWarning("CADCODE_VCCARIB_CCATAGERR", DhDbLogSeverity.ERROR, "CCA bevat foute tag [" + BezTag + "] voor " + Spec.DotGroepTag + " merk=" + MerkOfNul);
          } else if (BezWoordNr >= 0) {
            AantWoordTagsInCca++;

            // A false return counts as a newly occupied word; assertion NDLTWRD relies on this.
            // The word is reusable only when its enclosing cluster is not held by a normal do.
            if (!Spec.MaakBezet(BezWoordNr, false, true, true)) {
              AantWoordBezetGemaaktMbvCca++;
              Int32 OverigeClusterNr = Spec.WordNr2ClusterNr(BezWoordNr);
              if (!Spec.IsBezetDoorNormaalDo(OverigeClusterNr, false)) {
                HerbruikbareWoordNrs[BezWoordNr] = null;
              }
            }
          } else {
            AantClusterTagsInCca++;
            // A cluster tag is only collected here. It is marked occupied after the loop, so each
            // distinct cluster is handled once even when several rows map to it.
            if (!Spec.IsBezetDoorNormaalDo(BezClusterNr, false)) {
              HerbruikbareClusterNrs[BezClusterNr] = null;
            }

          }
        }

        foreach (DictionaryEntry HrbrClusterEntry in HerbruikbareClusterNrs) {
          Int32 HrbrClusterNr = (Int32)HrbrClusterEntry.Key;
          // As with words, a false return means a new occupation, and it feeds assertion NDLTCLS.
          if (!Spec.MaakBezet(HrbrClusterNr, false, true, false)) AantClusterBezetGemaaktMbvCca++;
        }

        // Controle 

        Int32 TotaalReserveringenInCca = AantTeLangBezetgemaktMbvCca + AantFoutBezetgemaaktMbvCca + AantWoordTagsInCca + AantClusterTagsInCca;
        // The statistics are logged only when the CCA actually added occupations.
        if ((AantWoordBezetGemaaktMbvCca > 0) || (AantClusterBezetGemaaktMbvCca > 0)) {
          DhDbLog.LogTrace("CADCODE_VCCARIB_STATCCADB"
            , DhDbLogSeverity.DETAIL
            , "In CCA: " + Spec.DotGroepTag + "[" + MerkOfNul + "] #TeLang=" + AantTeLangBezetgemaktMbvCca.ToString()
            + " #Fout=" + AantFoutBezetgemaaktMbvCca.ToString()
            + " #Woord=" + AantWoordTagsInCca.ToString() + " #Cluster=" + AantClusterTagsInCca.ToString()
            + " #Totaal=" + TotaalReserveringenInCca.ToString() + " (dubbeltelling)"
          );

          DhDbLog.LogTrace("CADCODE_VCCARIB_STATDB"
            , DhDbLogSeverity.DETAIL
            , "Bezet mbv CCA: " + Spec.DotGroepTag + "[" + MerkOfNul + "] #woord="
            + AantBezetteWoordenVoorCca.ToString() + "+" + AantWoordBezetGemaaktMbvCca.ToString()
            + "=" + Spec.WoordenAdmin.AantalBezetteWoordenNormaal.ToString()
            + " #cluster=" + AantBezetteClustersVoorCca.ToString() + "+" + AantClusterBezetGemaaktMbvCca.ToString()
            + "=" + Spec.ClusterAdmin.AantalBezetteWoordenNormaal.ToString()
          );
        }
        // Every returned row lands in exactly one counter. For example, 2 long, 1 faulty, 5 word
        // and 3 cluster tags must equal 11 rows.
        DhDbLog.LogAssert(TotaalReserveringenInCca == BezRows.Count, "CADCODE_VCCARIB_NCCAREC");
        DhDbLog.LogAssert(AantBezetteWoordenVoorCca + AantWoordBezetGemaaktMbvCca == Spec.WoordenAdmin.AantalBezetteWoordenNormaal, "CADCODE_VCCARIB_NDLTWRD");
        DhDbLog.LogAssert(AantBezetteClustersVoorCca + AantClusterBezetGemaaktMbvCca == Spec.ClusterAdmin.AantalBezetteWoordenNormaal, "CADCODE_VCCARIB_NDLTCLS");
      } catch (Exception e) {
        // Any failure, including a failed assertion raised inside the try, is rethrown wrapped as
        // a FATAL exception. In that case AantFouteTagsInCca is left untouched.
        throw new DhDbException("CADCODE_VCCARIB_COMMFAAL", DhDbLogSeverity.FATAL, "DB-LeesReservering-opdracht op CCA faalt", e);
      }
      // The caller's error count is raised only after the whole pass has succeeded.
      AantFouteTagsInCca += AantFoutBezetgemaaktMbvCca;
    }

    /// <summary> Hulpje van VerifieerCadCodeArchiefVrijheid </summary>
    /// <remarks>Zie remarks in VerifieerCadCodeEigVrijheid</remarks>
    private static void ToonHerbruikbaarheidCca(
      CadCodeSpecificatie Spec, String Merk
    , DhDbDatabaser CcaDb, DbCommand CcaCommand
    , Hashtable HerbruikbareWoordNrs, Hashtable HerbruikbareClusterNrs
    ) {
      String MerkOfNul;
      if (Merk == null) {
        DhDbLog.LogAssert(!Spec.MerkModus, "CADCODE_THRBRCCA_MRKMOD1");
        MerkOfNul = CCA_GEEN_MERK;
      } else {
        DhDbLog.LogAssert(Spec.MerkModus, "CADCODE_THRBRCCA_MRKMOD2");
        MerkOfNul = Merk;
      }

      try {
        // ONTVANG DE GEBRUIKSGEGEVENS VAN DE HERBRUIKBARE WAARDES UIT ARCHIEF
        String SelectTags = "select tagescaped,dot,tijdstart,tijdeind,algobjectnaam"
          + " from archief"
          + " where dotgroep = @dotgroep and merk = @merk and tag = @tag;";
        // The command text is set once. Only the three parameters change per tag, and they are
        // cleared after each query.
        CcaCommand.CommandText = SelectTags;

        // Presenteer eerst de herbruikbare clusters
        List<Int32> ClusterNrs = new List<Int32>(HerbruikbareClusterNrs.Count);
        foreach (DictionaryEntry ClusterEntry in HerbruikbareClusterNrs) {
          Int32 ClusterNr = (Int32)ClusterEntry.Key;
          ClusterNrs.Add(ClusterNr);
        }
        // The Hashtable keys come out in no defined order. Sorting gives ascending numbers in the
        // log.
        ClusterNrs.Sort();

        for (Int32 ClusterNrIdx = 0; ClusterNrIdx < ClusterNrs.Count; ClusterNrIdx++) {
          Int32 ClusterNr = ClusterNrs[ClusterNrIdx];
          // The cluster number is turned back into its tag text, because archief is keyed on the
          // tag string.
          String ClusterTag = Spec.Nr2Cluster(ClusterNr);
          DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "dotgroep", DbType.String, Spec.DotGroepTag);
          DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "merk", DbType.String, MerkOfNul);
          DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "tag", DbType.String, ClusterTag);
          List<Object[]> BezRows = CcaDb.QueryLeesSet(CcaCommand, 5, -1, -1);
          CcaCommand.Parameters.Clear();
          for (Int32 RowIdx = 0; RowIdx < BezRows.Count; RowIdx++) {
            Object[] BezRow = BezRows[RowIdx];
            // The boolean column is read with the Access convention, as are the other boolean
            // reads in this file.
            Boolean TagWasEscaped = DhDbDataManager.GeefBoolVeldWaarde(BezRow[0], DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
            String Dot = DhDbDataManager.GeefStringVeldWaarde(BezRow[1], true);
            String TijdStart = DhDbDataManager.GeefStringVeldWaarde(BezRow[2], true);
            String TijdEind = DhDbDataManager.GeefStringVeldWaarde(BezRow[3], true);
            String AoNaam = DhDbDataManager.GeefStringVeldWaarde(BezRow[4], true);
            // A NULL end time means the usage is still open. The text then reads "t/m laatste"
            // instead of "tot <end>".
            if (TijdEind == null) {
              TijdEind = " t/m laatste";
            } else {
              TijdEind = " tot " + TijdEind;
            }
            String EscInfo;
            // EscInfo stays null for unescaped tags. C# concatenation turns null into an empty
            // string, so the message simply drops that part.
            if (TagWasEscaped) {
              EscInfo = "als [" + CadCodeSpecificatie.MaakEscapedWoord(ClusterTag) + "] ";
            } else {
              EscInfo = null;
            }
            DhDbLog.LogTrace("CADCODE_THRBRCCA_CHERBRK", DhDbLogSeverity.DETAIL
              , "DotGroep=" + Spec.DotGroepTag + ",Merk=" + MerkOfNul + ",Cluster [" + ClusterTag + "] is herbruikbaar, gebruikt " + EscInfo + "van " + TijdStart + TijdEind + " door [" + AoNaam + " " + Dot + "]"
            );
          }
        }

        // Presenteer vervolgens de herbruikbare woorden
        {
          // The same procedure as for clusters, now for reusable words, using Nr2Word instead of
          // Nr2Cluster.
          List<Int32> WoordNrs = new List<Int32>(HerbruikbareWoordNrs.Count);
          foreach (DictionaryEntry WoordEntry in HerbruikbareWoordNrs) {
            Int32 WoordNr = (Int32)WoordEntry.Key;
            WoordNrs.Add(WoordNr);
          }
          WoordNrs.Sort();

          for (Int32 WoordNrIdx = 0; WoordNrIdx < WoordNrs.Count; WoordNrIdx++) {
            Int32 WoordNr = WoordNrs[WoordNrIdx];
            String WoordTag = Spec.Nr2Word(WoordNr);
            DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "dotgroep", DbType.String, Spec.DotGroepTag);
            DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "merk", DbType.String, MerkOfNul);
            DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "tag", DbType.String, WoordTag);
            List<Object[]> BezRows = CcaDb.QueryLeesSet(CcaCommand, 5, -1, -1);
            CcaCommand.Parameters.Clear();
            for (Int32 RowIdx = 0; RowIdx < BezRows.Count; RowIdx++) {
              Object[] BezRow = BezRows[RowIdx];
              Boolean TagWasEscaped = DhDbDataManager.GeefBoolVeldWaarde(BezRow[0], DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
              String Dot = DhDbDataManager.GeefStringVeldWaarde(BezRow[1], true);
              String TijdStart = DhDbDataManager.GeefStringVeldWaarde(BezRow[2], true);
              String TijdEind = DhDbDataManager.GeefStringVeldWaarde(BezRow[3], true);
              String AoNaam = DhDbDataManager.GeefStringVeldWaarde(BezRow[4], true);
              if (TijdEind == null) {
                TijdEind = " t/m laatste";
              } else {
                TijdEind = " tot " + TijdEind;
              }
              String EscInfo;
              if (TagWasEscaped) {
                EscInfo = "als [" + CadCodeSpecificatie.MaakEscapedWoord(WoordTag) + "] ";
              } else {
                EscInfo = null;
              }
              // One trace line is written per archive row, so a word used by several objects over
              // time produces several lines.
              DhDbLog.LogTrace("CADCODE_THRBRCCA_WHERBRK", DhDbLogSeverity.DETAIL
                , "DotGroep=" + Spec.DotGroepTag + ",Merk=" + MerkOfNul + ",Woord [" + WoordTag + "] is herbruikbaar, gebruikt " + EscInfo + "van " + TijdStart + TijdEind + " door [" + AoNaam + " " + Dot + "]"
              );
            }
          }
        }
      } catch (Exception e) {
        throw new DhDbException("CADCODE_THRBRCCA_COMMFAAL", DhDbLogSeverity.FATAL, "DB-LeesHerbruikbaarheid-opdracht op CCA faalt", e);
      }
    }

    private static void UpdateEnOfRapporteerCadCodeArchief(
      Boolean Update, Boolean Rapporteer
    , List<CadCodeSpecificatie> CadCodeSpecList, Hashtable Dot2EigItemHash
    , String UpdateTijdStr
    , DhDbDatabaser CcaDb, DbCommand CcaCommand
    ) {
      // The asserts require a live connection and command, and a non-empty timestamp. That
      // timestamp becomes both the start time of new rows and the end time of lost rows.
      DhDbLog.LogAssert(CcaDb != null, "CADCODE_UPDRAPCCA_CCABD0");
      DhDbLog.LogAssert(CcaCommand != null, "CADCODE_UPDRAPCCA_CCACOMM0");
      DhDbLog.LogAssert(!String.IsNullOrEmpty(UpdateTijdStr), "CADCODE_UPDRAPCCA_UPDTYD0");

      try {
        // The steps run in a fixed order: open the action, count the rows, mark the active rows,
        // match all properties, close the leftovers, then recount and validate. Each
        // UpdateCcaArchiveerActie call records how far the run got.
        StartCcaArchiveerActie(UpdateTijdStr, CcaDb, CcaCommand);

        Int32 AantarchiefRecsActiefBegin, AantarchiefRecsActiefBeginNieuweDB;
        TelEnEvtControleerAantalCcaRecs("OLD"
          , -1, -1, out AantarchiefRecsActiefBegin, out AantarchiefRecsActiefBeginNieuweDB, CcaDb, CcaCommand
        );

        // The marking must come before the matching. VerwerkCadCodeEigMetWaardeVoorCca treats a
        // tijdeind of '@' as a row that stays active, and anything still marked afterwards is
        // taken as lost.
        MarkeerCcaActievenAlsEindtijdOnzeker(CcaDb, CcaCommand, AantarchiefRecsActiefBegin);
        UpdateCcaArchiveerActie(UpdateTijdStr, "marked", CcaDb, CcaCommand);

        Int32 AantRecsToegevoegdVariaNu;
        Int32 AantRecsUnlostVariaNu;
        Int32 AantRecsBlijftActiefVariaNu;
        Int32 AantRecsVerlorenNu;
        Int32 AantDbRecGeskipped;
        // When Rapporteer is false, AantRecsVerlorenNu comes back as -1. This disables the
        // cross-check in MarkeerCcaRecsMetEindtijdOnzekerAlsVerloren.
        VerwerkAlleCadCodeEigsVoorCca(
          Update, Rapporteer
        , CadCodeSpecList, Dot2EigItemHash, UpdateTijdStr, CcaDb, CcaCommand
        , out AantRecsToegevoegdVariaNu, out AantRecsUnlostVariaNu, out AantRecsBlijftActiefVariaNu, out AantRecsVerlorenNu, out AantDbRecGeskipped
        );

        UpdateCcaArchiveerActie(UpdateTijdStr, "alles verwerkt", CcaDb, CcaCommand);

        Int32 AantRecsVerlorenVariaNu;
        // The lost count used from here on is the number of rows this statement affected, not the
        // pre-counted value.
        MarkeerCcaRecsMetEindtijdOnzekerAlsVerloren(Update, UpdateTijdStr, CcaDb, CcaCommand, AantRecsVerlorenNu, out AantRecsVerlorenVariaNu);

        if (Update) {
          DhDbLog.LogTrace("CADCODE_UPDRAPCCA_STAT1", DhDbLogSeverity.DETAIL,
            "CCA Update: #Toegevoegd=" + AantRecsToegevoegdVariaNu.ToString()
          + " #Verloren=" + AantRecsVerlorenVariaNu.ToString()
          + " #BlijftActief=" + AantRecsBlijftActiefVariaNu.ToString()
          + " #Unlost=" + AantRecsUnlostVariaNu.ToString()
          + " #GeskippedInDb=" + AantDbRecGeskipped.ToString()
          );
        } else {
          DhDbLog.LogTrace("CADCODE_UPDRAPCCA_STAT2", DhDbLogSeverity.DETAIL,
            "CCA TeUpdaten: #ToeTeVoegen=" + AantRecsToegevoegdVariaNu.ToString()
          + " #TeVerliezen=" + AantRecsVerlorenVariaNu.ToString()
          + " #BlijftActief=" + AantRecsBlijftActiefVariaNu.ToString()
          + " #TeUnlosen=" + AantRecsUnlostVariaNu.ToString()
          + " #TeSkippenInDb=" + AantDbRecGeskipped.ToString()
          );
        }

        // Every row active at the start must have either stayed active or been lost. For example,
        // 10 at the start gives 7 still active and 3 lost.
        if (AantarchiefRecsActiefBegin != (AantRecsBlijftActiefVariaNu + AantRecsVerlorenVariaNu)) {
          throw new DhDbException("CADCODE_UPDRAPCCA_RECAANT", DhDbLogSeverity.ASSERT ,"CCA: #ActiefOld <> #BlijftActief + #Verloren: " + AantarchiefRecsActiefBegin.ToString() + "<>" + AantRecsBlijftActiefVariaNu.ToString() + "+" + AantRecsVerlorenVariaNu.ToString(), null);
        }
        Int32 AantArchiefRecsActiefBerekenModel;
        Int32 AantArchiefRecsActiefBerekenModelNieuweDB;
        // Worked example with Update: 7 stay active, 2 are unlost and 4 are added, so 13 active
        // rows are expected. With 20 at the start for the second count, 2 unlost and 3 lost, it
        // becomes 20-2+3=21. Without Update, nothing may change, so the start values are expected
        // again.
        if (Update) {
          AantArchiefRecsActiefBerekenModel = AantRecsBlijftActiefVariaNu + AantRecsUnlostVariaNu + AantRecsToegevoegdVariaNu;
          AantArchiefRecsActiefBerekenModelNieuweDB = AantarchiefRecsActiefBeginNieuweDB - AantRecsUnlostVariaNu + AantRecsVerlorenVariaNu;
        } else {
          AantArchiefRecsActiefBerekenModel = AantarchiefRecsActiefBegin;
          AantArchiefRecsActiefBerekenModelNieuweDB = AantarchiefRecsActiefBeginNieuweDB;
        }
        Int32 AantarchiefRecsOud;
        Int32 AantarchiefRecsOudNieuweDB;
        TelEnEvtControleerAantalCcaRecs("NEW"
          , AantArchiefRecsActiefBerekenModel, AantArchiefRecsActiefBerekenModelNieuweDB
          , out AantarchiefRecsOud, out AantarchiefRecsOudNieuweDB, CcaDb, CcaCommand
        );
        // The action is stamped "klaar" only after the final count and the validity check have
        // passed.
        CheckCcaValide(false, CcaDb, CcaCommand);
        UpdateCcaArchiveerActie(UpdateTijdStr, "klaar", CcaDb, CcaCommand);
      } catch (Exception e) {
        throw new DhDbException("CADCODE_UPDRAPCCA_COMMFAAL", DhDbLogSeverity.FATAL, "DB-update/rapporteer-opdracht op CCA faalt", e);
      }
    }

    /// <summary> Hulpje van VerwerkAlleCadCodeEigsVoorCca </summary>
    /// <remarks>Zie remarks in VerifieerCadCodeEigVrijheid</remarks>
    private static void VerwerkCadCodeEigMetWaardeVoorCca(
        Boolean Update, Boolean Rapporteer  // moet expliciet gezet worden.
      , CadCodeSpecificatie Spec            // Biedt zowel gegevens voor Eigenschap als BuurSpec
      , String EigRecWaarde                   // Waarde uit Eigenschap-rec
      , DhDbAlgObjectRec AoRec                // Te verwerken rec
      , String UpdateTijdStr                  // Tijdstempel bij update
      , DhDbDatabaser CcaDb, DbCommand Command  // DB-connectie
      , String ToevoegActieStr, String UnloseActieStr // Keuze-teksten
      , ref Int32 AantRecToegevoegdNu         // Verwerkingsteller
      , ref Int32 AantRecUnlostNu             // Verwerkingsteller
      , ref Int32 AantRecBlijftActiefNu       // Verwerkingsteller
      , ref Int32 AantDbRecGeskipped          // Verwerkingsteller
      ) {
      // At least one of Update and Rapporteer must be set; otherwise the call would have no
      // effect.
      DhDbLog.LogAssert(Update | Rapporteer, "CADCODE_VCCEVCCA_UPDRAPP");

      String AlgObjAanduiding = AoRec.MaakAlgObjStrMetType();
      
      String RealMerk;
      CadCodeSpecificatie RealSpec;
      // In MerkModus the merk comes from MerkBijDos, looked up by object id. An object without a
      // merk is counted as skipped and is not written. An abstract merk uses the neighbouring spec
      // to decode the tag, while the dotgroep and the frozen flag still come from Spec.
      if (Spec.MerkModus) {
        RealMerk = (String)Spec.MerkBijDos[AoRec.Id];
        if (RealMerk == null) {
          AantDbRecGeskipped++;
          DhDbLog.LogWarning("CADCODE_VCCEVCCA_MERKLOOS", DhDbLogSeverity.ERROR, AlgObjAanduiding + " heeft geen merk, niet op CCA te matchen");
          return;
        }

        if (RealMerk == MERK_ABSTRACT) {
          RealSpec = Spec.BuurSpec;
        } else {
          RealSpec = Spec;
        }
      } else {
        RealMerk = CCA_GEEN_MERK;
        RealSpec = Spec;
      }

      // The merk is appended so that every log line below identifies the object together with its
      // merk.
      AlgObjAanduiding = AlgObjAanduiding + "[" + RealMerk + "]";

      Int32 SpecWoordNr;
      Int32 SpecClusterNr;
      Boolean TagWasEscaped;
      Boolean BezWordIsLang;
      Boolean BezWordIsBuiten02FFRange;
      RealSpec.Word2Nrs(EigRecWaarde, out SpecWoordNr, out SpecClusterNr, out TagWasEscaped, out BezWordIsLang, out BezWordIsBuiten02FFRange);
      // An out-of-range value is dropped silently only when the spec says to ignore such values.
      // Such a value is not added to any counter.
      if (BezWordIsBuiten02FFRange && Spec.NegeerCadCodesBuitenRange) {
        return;
      }

      String CcaTagStr;	// De tag die in de cca-tabel moet worden geplaatst
      // The archive stores the unescaped tag and keeps the escaping in the separate tagescaped
      // column. For that reason the stored tag is stripped, while log messages show EigRecWaarde.
      if (TagWasEscaped) {
        CcaTagStr = CadCodeSpecificatie.StripEscapeVanWoord(EigRecWaarde);
        // De entry in Archief is niet ge-escaped.
      } else {
        CcaTagStr = EigRecWaarde;
      }
      // The filter identifies one archive row by dotgroep, merk, escape flag, tag and object id.
      // The id is embedded as a braced GUID literal, and the escape flag is embedded through
      // bool.ToString().
      String WherePlus = " where dotgroep=@dotgroep"
        + " and merk=@merk"
        + " and tagescaped=" + TagWasEscaped.ToString()
        + " and tag=@tag"
        + " and algobjectid='{" + AoRec.Id.ToString() + "}';"
        ;
      Object ArTijdEindVanVorigeZitOfNu;
      String Select = "select tijdeind from archief" + WherePlus;
      Command.CommandText = Select;
      DhDbSqlBouwer.ParameterToevoegen(Command, "dotgroep", DbType.String, Spec.DotGroepTag);
      DhDbSqlBouwer.ParameterToevoegen(Command, "merk", DbType.String, RealMerk);
      DhDbSqlBouwer.ParameterToevoegen(Command, "tag", DbType.String, CcaTagStr);
      // A null result means there is no row yet, so the value must be added. Otherwise the result
      // holds that row's tijdeind.
      ArTijdEindVanVorigeZitOfNu = CcaDb.QueryLeesScalar(Command);
      Command.Parameters.Clear();	// Bij oracle ook parameter-clearen vóór een ander type query?! Raar gedoe is dat...

      if (ArTijdEindVanVorigeZitOfNu == null) {
        // TOEVOEGEN!
        if (Spec.SpecIsbevroren) {
          DhDbLog.LogWarning("CADCODE_VCCEVCCA_TOEVOEG1", DhDbLogSeverity.ERROR, "CCA " + ToevoegActieStr + " voor bevroren set: groep=" + Spec.DotGroepTag + " " + AlgObjAanduiding + " met tag [" + EigRecWaarde + "]");
        } else {
          if (Rapporteer) {
            DhDbLog.LogTrace("CADCODE_VCCEVCCA_TOEVOEG2", DhDbLogSeverity.DETAIL, "CCA " + ToevoegActieStr + ": groep=" + Spec.DotGroepTag + " " + AlgObjAanduiding + " met tag [" + EigRecWaarde + "]");
          }
        }

        if (Update) {
          String AoKlasseNaam = AoRec.GeefKlasseRec().KlasseBasisRec.KlasseEnum.ToString();
          String TagNrStr;
          // A negative word or cluster number is stored as SQL NULL. A cluster tag therefore has a
          // NULL tagnr.
          if (SpecWoordNr >= 0) {
            TagNrStr = SpecWoordNr.ToString();
          } else {
            TagNrStr = "NULL";
          }
          String ClusterNrStr;
          if (SpecClusterNr >= 0) {
            ClusterNrStr = SpecClusterNr.ToString();
          } else {
            ClusterNrStr = "NULL";
          }

          // The new row gets tijdeind NULL, which makes it active. Its start time is the timestamp
          // of this run.
          String Insert = "insert into archief (dotgroep,merk,tagescaped,tag,algobjectid,dot,tijdstart,tijdeind,clusternr,tagnr,algobjectnaam)"
            + " values ("
            + "@dotgroep" + ",@merk" + "," + TagWasEscaped.ToString() + ",@tag" + ",'{" + AoRec.Id.ToString() + "}'" + ",'" + AoKlasseNaam + "'" + ",@tijdstart" + ",NULL"
            + "," + ClusterNrStr + "," + TagNrStr + ",@aonaam"
            + ");"
          ;
          Command.CommandText = Insert;
          DhDbSqlBouwer.ParameterToevoegen(Command, "dotgroep", DbType.String, Spec.DotGroepTag);
          DhDbSqlBouwer.ParameterToevoegen(Command, "merk", DbType.String, RealMerk);
          DhDbSqlBouwer.ParameterToevoegen(Command, "tag", DbType.String, CcaTagStr);
          DhDbSqlBouwer.ParameterToevoegen(Command, "tijdstart", DbType.String, UpdateTijdStr);
          DhDbSqlBouwer.ParameterToevoegen(Command, "aonaam", DbType.String, AoRec.Naam);
          // The call is given an expected count of 1, so one affected row is expected per insert.
          CcaDb.QueryNietLees(Command, true, 1, "CADCODE_VCCEVCCA_RECADD", "CCA voegtoe Archief record");
          Command.Parameters.Clear();  // Bij oracle ook parameter-clearen vóór een ander type query?! Raar gedoe is dat...
        }
        // This counts in both modes. Without Update it is the number of rows that would be added.
        AantRecToegevoegdNu++;
      } else {
        // The asserts expect a found row to carry a string end time, never NULL.
        DhDbLog.LogAssert(!(ArTijdEindVanVorigeZitOfNu is System.DBNull), "CADCODE_VCCEVCCA_DBNULL");
        DhDbLog.LogAssert(ArTijdEindVanVorigeZitOfNu is String, "CADCODE_VCCEVCCA_STRING");

        String UpdateType;
        Boolean EffectWegschrijvenNaarHetArchief;
        // '@' means the row was active at the start of this run. Clearing the mark keeps it
        // active, and this is written even without Update so the row does not end up counted as
        // lost.
        if ((String)ArTijdEindVanVorigeZitOfNu == "@") {
          UpdateType = "onmarkeer";
          AantRecBlijftActiefNu++;
          EffectWegschrijvenNaarHetArchief = true;  // Wijziging in aonaam toestaan
        } else {
          if (Spec.SpecIsbevroren) {
            DhDbLog.LogWarning("CADCODE_VCCEVCCA_UNLOSE1", DhDbLogSeverity.ERROR, "CCA " + UnloseActieStr + " voor bevroren set: groep=" + Spec.DotGroepTag + " " + AlgObjAanduiding + " met tag [" + EigRecWaarde + "]");
          } else {
            DhDbLog.LogTrace("CADCODE_VCCEVCCA_UNLOSE2", DhDbLogSeverity.DETAIL, "CCA " + UnloseActieStr + ": groep=" + Spec.DotGroepTag + " " + AlgObjAanduiding + " met tag [" + EigRecWaarde + "]");
          }
          UpdateType = "unlose";
          AantRecUnlostNu++;
          EffectWegschrijvenNaarHetArchief = Update;
        }
        if (EffectWegschrijvenNaarHetArchief) {
          // Setting tijdeind to NULL reopens or keeps the row active. The object name is refreshed
          // in the same statement.
          String UpdateOpdracht = "update archief"
            + " set tijdeind=NULL,algobjectnaam=@aonaam"
            + WherePlus
          ;
          Command.CommandText = UpdateOpdracht;
          DhDbSqlBouwer.ParameterToevoegen(Command, "aonaam", DbType.String, AoRec.Naam);
          DhDbSqlBouwer.ParameterToevoegen(Command, "dotgroep", DbType.String, Spec.DotGroepTag);
          DhDbSqlBouwer.ParameterToevoegen(Command, "merk", DbType.String, RealMerk);
          DhDbSqlBouwer.ParameterToevoegen(Command, "tag", DbType.String, CcaTagStr);
          CcaDb.QueryNietLees(Command, true, 1, "CADCODE_VCCEVCCA_RECWYZ", "CCA wijzig (" + UpdateType + ") Archief record");
          Command.Parameters.Clear();  // Bij oracle ook parameter-clearen vóór een ander type query?! Raar gedoe is dat...
        }
      }
    }

    /// <summary> Hulpje van UpdateEnOfRapporteerCadCodeArchief </summary>
    private static void VerwerkAlleCadCodeEigsVoorCca(
        Boolean Update, Boolean Rapporteer
      , List<CadCodeSpecificatie> CadCodeSpecList, Hashtable Dot2EigItemHash
      , String UpdateTijdStr
      , DhDbDatabaser CcaDb, DbCommand CcaCommand
      , out Int32 AantRecToegevoegdNu
      , out Int32 AantRecUnlostNu
      , out Int32 AantRecBlijftActiefNu
      , out Int32 AantRecVerlorenNu
      , out Int32 AantDbRecGeskipped
      ) {
      // The output counters are reset here, because VerwerkCadCodeEigMetWaardeVoorCca increments
      // them by ref.
      DhDbLog.LogAssert(Update | Rapporteer, "CADCODE_VACCEVCCA_UPDRAPP");

      AantRecToegevoegdNu = 0;
      AantRecUnlostNu = 0;
      AantRecBlijftActiefNu = 0;
      AantDbRecGeskipped = 0;

      // -1 marks that the lost rows are not pre-counted when there is no report. The later
      // consistency check depends on this.
      if (Rapporteer) {
        AantRecVerlorenNu = 0;
      } else {
        AantRecVerlorenNu = -1;
      }
      Int32 AantEigsVerwerktTotaal = 0;
      Int32 AantEigsBlokVerwerkt = 0;
      String ToevoegActieStr;
      String UnloseActieStr;
      String VerliesActieStr;
      // The action words shift between a past form ("Toegevoegd") and a to-do form
      // ("ToeTeVoegen"), depending on whether the archive is written.
      if (Update) {
        ToevoegActieStr = "Toegevoegd";
        UnloseActieStr = "GeHerActiveerd";
        VerliesActieStr = "Verloren";
      } else {
        ToevoegActieStr = "ToeTeVoegen";
        UnloseActieStr = "TeHerActiveren";
        VerliesActieStr = "TeVerliezen";
      }

      CcaCommand.Parameters.Clear();

      for (Int32 SpecIdx = 0; SpecIdx < CadCodeSpecList.Count; SpecIdx++) {
        CadCodeSpecificatie Spec = CadCodeSpecList[SpecIdx];
        // A spec with an abstract merk is skipped here. Its values are decoded through the
        // BuurSpec of its concrete counterpart, which the asserts require to be present, in
        // MerkModus and abstract.
        if ((Spec.MerkModus) && Spec.MerkIsAbstract) {
          continue;
        } else {
          if (Spec.MerkModus) {
            DhDbLog.LogAssert(Spec.BuurSpec != null, "CADCODE_VACCEVCCA_NOBUUR");
            DhDbLog.LogAssert(Spec.BuurSpec.MerkModus, "CADCODE_VACCEVCCA_BUURMRKMOD");
            DhDbLog.LogAssert(Spec.BuurSpec.MerkIsAbstract, "CADCODE_VACCEVCCA_BUURMRKABS");
          }
          for (Int32 DotRowIdx = 0; DotRowIdx < Spec.DotRow.Length; DotRowIdx++) {
            DhDbKlasseEnum DotRec = Spec.DotRow[DotRowIdx];
            // The property item is looked up by the dot name plus the tag extension, joined by
            // '|'. A dot without an item is skipped completely, including its report and progress
            // stamp.
            String Key = DotRec.ToString() + "|" + Spec.HashTagExtensie.ToString();
            DhDbItemRec EigRec = (DhDbItemRec)Dot2EigItemHash[Key];
            if (EigRec != null) {
              DhDbKlasseEnum KenmerkDotRec = Spec.KenmerkDotRow[DotRowIdx];
              // A kenmerk dot with enum value 0 counts as not given.
              Boolean KenmerkDotWasOpgegeven = (int)KenmerkDotRec != 0;
              // The queue is circular. The walk starts after the head and stops on returning to
              // the head, so an empty queue does no iterations.
              for (DhDbQueueItem QCurrent = EigRec.QOmvatObjecten.Next; QCurrent != QCurrent.QHead; QCurrent = QCurrent.Next) {
                DhDbEigenschapRec CurrentEigRec = (DhDbEigenschapRec)QCurrent.Data;
                DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)CurrentEigRec.QHoortBijAlgObject.QHead.Data;

                // Alleen eigenschappen met een waarde van deelobjecten worden verwerkt
                if ((AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject) && (CurrentEigRec.Waarde != null)) {
                  AantEigsVerwerktTotaal++;
                  AantEigsBlokVerwerkt++;
                  VerwerkCadCodeEigMetWaardeVoorCca(
                      Update, Rapporteer
                    , Spec, CurrentEigRec.Waarde, AoRec, UpdateTijdStr
                    , CcaDb, CcaCommand
                    , ToevoegActieStr, UnloseActieStr
                    , ref AantRecToegevoegdNu, ref AantRecUnlostNu, ref AantRecBlijftActiefNu, ref AantDbRecGeskipped
                  );
                  // Every 2500 processed properties a debug line reports the running total.
                  if (AantEigsBlokVerwerkt == 2500) {
                    AantEigsBlokVerwerkt = 0;
                    DhDbLog.LogTrace("CADCODE_VACCEVCCA_BLOKCNT", DhDbLogSeverity.DEBUG, "CCA #verwerkte eigenschappen = " + AantEigsVerwerktTotaal.ToString());
                  }
                }
              }

              // Once this dot's values are processed, only the master spec of the group lists the
              // rows still marked '@' for it, across all merken. Those rows are about to be lost.
              if (Rapporteer && Spec.MasterOfDotGroep) {
                ////////////////////////////////////////////////

                String ForWhere = "dot='";
                if (!Spec.MagAlleenInKenmerkVullen) {
                  ForWhere += DotRec.ToString();
                }
                if (!Spec.MagAlleenInKenmerkVullen & KenmerkDotWasOpgegeven) {
                  ForWhere += "' or dot='";
                }
                if (KenmerkDotWasOpgegeven) {
                  ForWhere += KenmerkDotRec.ToString();
                }

                String SelectCcaNietUpToDate = " select"
                  + " merk,tagescaped,tag,algobjectid,dot,tijdstart,algobjectnaam"
                  + " from archief"
                  + " where dotgroep=@dotgroep"
                  + " and (" + ForWhere + "')"
                  + " and tijdeind='@';";

                CcaCommand.CommandText = SelectCcaNietUpToDate;
                DhDbSqlBouwer.ParameterToevoegen(CcaCommand, "dotgroep", DbType.String, Spec.DotGroepTag);
                List<Object[]> CcaNietUpToDate = CcaDb.QueryLeesSet(CcaCommand, 7, -1, -1);
                CcaCommand.Parameters.Clear();
                // This sum is later compared with the number of rows the final update affects.
                AantRecVerlorenNu += CcaNietUpToDate.Count;

                for (Int32 RecIdx = 0; RecIdx < CcaNietUpToDate.Count; RecIdx++) {
                  Object[] CcaRec = CcaNietUpToDate[RecIdx];
                  String Merk = DhDbDataManager.GeefStringVeldWaarde(CcaRec[0], true);
                  Boolean TagWasEscaped = DhDbDataManager.GeefBoolVeldWaarde(CcaRec[1], DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
                  String CcaTag = DhDbDataManager.GeefStringVeldWaarde(CcaRec[2], true);
                  Guid AoGuid = DhDbDataManager.GeefGuidVeldWaarde(CcaRec[3]);
                  String AoDot = DhDbDataManager.GeefStringVeldWaarde(CcaRec[4], true);
                  String TijdStart = DhDbDataManager.GeefStringVeldWaarde(CcaRec[5], true);
                  String AoNaam = DhDbDataManager.GeefStringVeldWaarde(CcaRec[6], true);
                  String LtrEsc;
                  if (TagWasEscaped) {
                    LtrEsc = CadCodeSpecificatie.MaakEscapedWoord(CcaTag);
                  } else {
                    LtrEsc = CcaTag;
                  }
                  String AlgObjAanduiding = "[" + AoNaam + " " + AoDot + " " + AoGuid.ToString() + "][" + Merk + "]";
                  DhDbLog.LogTrace("CADCODE_VACCEVCCA_LOST", DhDbLogSeverity.DETAIL, "CCA " + VerliesActieStr + ": groep=" + Spec.DotGroepTag + " " + AlgObjAanduiding + " met tag [" + LtrEsc + "]");
                }

                ///////////////////////////////////////////////
              }
              // One stamp per processed dot. The dot group is prefixed when it differs from the
              // dot's own name, for example G/B.
              if (Spec.MasterOfDotGroep) {
                // Na iedere verwerkte dot een stempeltje zetten om overzichtelijk te houden hoe lang wat duurt.
                String ActieStr;
                if (KenmerkDotWasOpgegeven) {
                  ActieStr = KenmerkDotRec.ToString();
                } else {
                  ActieStr = DotRec.ToString();
                }
                if (Spec.DotGroepTag != ActieStr) {
                  ActieStr = Spec.DotGroepTag + "/" + ActieStr;
                }
                UpdateCcaArchiveerActie(UpdateTijdStr, ActieStr + " verwerkt", CcaDb, CcaCommand);
              }
            }
          }
        }
      }
      CcaCommand.Parameters.Clear();

      DhDbLog.LogTrace("CADCODE_VACCEVCCA_TOTCNT", DhDbLogSeverity.DEBUG, "CCA totaal #verwerkte eigenschappen = " + AantEigsVerwerktTotaal.ToString());
    }

    /// <summary> Hulpje van UpdateEnOfRapporteerCadCodeArchief </summary>
    private static void MarkeerCcaRecsMetEindtijdOnzekerAlsVerloren(
        Boolean Update  // Alleen beinvloedt hoe je de AantalRecordsLost bepaalt.
      , String UpdateTijdStr
      , DhDbDatabaser CcaDb, DbCommand Command
      , Int32 AantRecVerlorenNuHulpje
      , out Int32 AantRecVerlorenNu
      ) {
      // With Update the leftover rows are closed at this run's timestamp. Without it their
      // tijdeind is set back to NULL, so the marked rows become plain active rows again.
      String Tijdstr;
      if (Update) {
        Tijdstr = "@tijdeind";
      } else {
        Tijdstr = "null";
      }
      String Update2 = "update archief"
        + " set tijdeind=" + Tijdstr
        + " where tijdeind='@';";
      ;
      Command.CommandText = Update2;
      if (Update) {
        DhDbSqlBouwer.ParameterToevoegen(Command, "tijdeind", DbType.String, UpdateTijdStr);
      }
      // The affected-row count of this statement is the number of lost rows.
      AantRecVerlorenNu = CcaDb.QueryNietLees(Command);
      Command.Parameters.Clear();
      // The cross-check is done only when the count was pre-counted during reporting (0 or more).
      // A mismatch means the report and the update did not cover the same rows.
      if ((AantRecVerlorenNuHulpje >= 0) && (AantRecVerlorenNu != AantRecVerlorenNuHulpje)) {
        throw new DhDbException("CADCODE_MCCRMETOAV_NLOSTERR", DhDbLogSeverity.ASSERT, "CCA: ongelijk: #Verloren1=" + AantRecVerlorenNuHulpje.ToString() + " #Verloren2=" + AantRecVerlorenNu.ToString(), null);
      }
    }
  }
}
