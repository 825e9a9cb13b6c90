/*
 * Base for delete operations. The helper refuses to run on a read-only database, then runs the
 * delete command inside a transaction, committing on success. On failure it closes or rolls back
 * and rethrows. Afterwards it compares the number of affected rows with the expected count: fewer
 * is only traced, and more throws.
 */
using System;
using System.Data.Common;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdrachtVerwijder : AldeRenOpdracht
    {
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierMemDbVerifieerDoorUser = DhDbLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierMemDbDoorUser = DhDbLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelFysDb = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierFysDb = DhDbLogSeverity.Level18;

        /// <summary>
        /// Zet de dynamische tracelevels weer terug naar 'volgnummer-8' zoals bij initiële waarde
        /// </summary>
        internal static void ResetDynamischeTracelevels()
        {
            TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Level16;
            TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
            TraceLevelFysDb = DhDbLogSeverity.Level16;
        }

        internal abstract override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager);

        /// <summary>
        /// SollAantal is the expected number of deleted rows. A negative value turns the count
        /// check off.
        /// </summary>
        protected static void BewerkDatabaseMetSql(DhDbKluisDatabase db, DhDbDBPartitie Partitie, DbCommand command, int SollAantal)
        {
            // This check runs before the null asserts on db, because it reads DbIsReadOnly.
            if (MagModificeren(db) == false)
            {
                throw new DhDbException("OPDVERW_BEWSQL_MAGBINFL", DhDbLogSeverity.Level6,
                    "Kan record niet verwijderen als database is BinFile", null);
            }

            DhDbLog.LogAssert(db != null, "OPDVERW_BEWSQL_NODB");
            DhDbLog.LogAssert(command != null, "OPDVERW_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);
            int AntRecords = 0;

            db.BeginTransactie(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access, command);
            try
            {
                // QueryNietLees returns the number of affected rows, which the count check below
                // compares with SollAantal.
                AntRecords = db.QueryNietLees(command);
                db.Commit(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
                throw new DhDbException("OPDVERW_BEWSQL_QUERFAAL", DhDbLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }

            // Example: SollAantal 3 with 2 deleted rows writes a Level16 trace and returns. With 4
            // deleted rows it throws a Level7 exception. SollAantal -1 accepts any count,
            // including 0.
            if (!(SollAantal < 0) && AntRecords != SollAantal)
            {
                if (AntRecords < SollAantal)
                {

                    string Txt = string.Format("Verwijder-actie treft minder records dan verwacht: soll={0}, ist={1}",
                        SollAantal, AntRecords);
                    DhDbLog.LogTrace("OPDVERW_BEWSQL_PARTDEL", DhDbLogSeverity.Level16, Txt);
                }
                else
                {
                    throw new DhDbException("OPDVERW_BEWSQL_OUTAANT", DhDbLogSeverity.Level7,
                           "Verwijderen in database faalt, #rec=" + AntRecords.ToString()
                           + ", #soll=" + SollAantal.ToString(), null);
                }
            }
        } // Bewerkdatabse

    } // AldeRenOpdrachtVerwijder
} // namespace
