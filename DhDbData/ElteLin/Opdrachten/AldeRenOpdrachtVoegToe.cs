/*
 * Base for insert operations. The helper refuses read-only databases, runs the insert in a
 * transaction, and commits. On failure it closes or rolls back and rethrows. It then demands
 * exactly one affected row. The two static readonly flags are fixed at false and true and are not
 * read in the code here.
 */
using System;
using System.Data.Common;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdrachtVoegToe : AldeRenOpdracht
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

        internal static readonly bool GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE = false;
        internal static readonly bool GEBRUIK_SQLCERESULTSET_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE = true;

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
        /// Any exception from QueryNietLees or Commit becomes a Level1 DhDbException after the SsDb
        /// connection is force-closed, or after a rollback for other databases.
        /// </summary>
        protected static void BewerkDatabaseMetSql(DhDbKluisDatabase db, DhDbDBPartitie Partitie, DbCommand command)
        {
            if (MagModificeren(db) == false)
            {
                throw new DhDbException("OPDVOTO_BEWSQL_MAGBINFL", DhDbLogSeverity.Level6,
                    "Kan record niet toevoegen als database is BinFile", null);
            }

            DhDbLog.LogAssert(db != null, "OPDVOTO_BEWSQL_NODB");
            DhDbLog.LogAssert(command != null, "OPDVOTO_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);
            int AntRecords = 0;

            db.BeginTransactie(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access, command);
            try
            {
                AntRecords = db.QueryNietLees(command);
                db.Commit(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
                throw new DhDbException("OPDVOTO_BEWSQL_QUERFAAL", DhDbLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            // Example: 0 affected rows, as well as 2 affected rows, throws the Level7 exception
            // with the count in its message. Only 1 passes.
            if (AntRecords != 1)
            {
                throw new DhDbException("OPDVOTO_BEWSQL_OUTAANT", DhDbLogSeverity.Level7,
                    "Toevoegen aan database faalt, #rec=" + AntRecords.ToString(), null);
            }
        } // Bewerkdatabse

    } // AldeRenOpdrachtVoegToe

}
