using System;
using System.Data.Common;
using DorviNo;
using ElteLin.Kluis2;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten
{
    /// <summary>
    /// Base for insert commands. Each command must add exactly one row.
    /// </summary>
    internal abstract class AldeRenOpdrachtVoegToe : AldeRenOpdracht
    {
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelMemDbVerifieerDoorUser = AldeRenLogSeverity.Level16;
        internal const AldeRenLogSeverity TraceLevelRegulierMemDbVerifieerDoorUser = AldeRenLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelMemDbDoorUser = AldeRenLogSeverity.Level16;
        internal const AldeRenLogSeverity TraceLevelRegulierMemDbDoorUser = AldeRenLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelFysDb = AldeRenLogSeverity.Level16;
        internal const AldeRenLogSeverity TraceLevelRegulierFysDb = AldeRenLogSeverity.Level18;

        internal static readonly bool GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE = false;
        internal static readonly bool GEBRUIK_SQLCERESULTSET_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE = true;

        /// <summary>
        /// Zet de dynamische tracelevels weer terug naar 'volgnummer-8' zoals bij initiële waarde
        /// </summary>
        internal static void ResetDynamischeTracelevels()
        {
            TraceLevelMemDbVerifieerDoorUser = AldeRenLogSeverity.Level16;
            TraceLevelMemDbDoorUser = AldeRenLogSeverity.Level16;
            TraceLevelFysDb = AldeRenLogSeverity.Level16;
        }

        internal abstract override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager);

        protected static void BewerkDatabaseMetSql(AldeRenKluisDatabase db, AldeRenDBPartitie Partitie, DbCommand command)
        {
            // A read-only database refuses the insert before a transaction is opened.
            if (MagModificeren(db) == false)
            {
                throw new AldeRenException("OPDVOTO_BEWSQL_MAGBINFL", AldeRenLogSeverity.Level6,
                    "Kan record niet toevoegen als database is BinFile", null);
            }

            AldeRenLog.LogAssert(db != null, "OPDVOTO_BEWSQL_NODB");
            AldeRenLog.LogAssert(command != null, "OPDVOTO_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);
            int AntRecords = 0;

            // The insert is committed inside the transaction before its row count is checked.
            db.BeginTransactie(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access, command);
            try
            {
                AntRecords = db.QueryNietLees(command);
                db.Commit(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                // An SsDb is closed by force rather than rolled back. The exception is wrapped and
                // rethrown.
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
                throw new AldeRenException("OPDVOTO_BEWSQL_QUERFAAL", AldeRenLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            // Zero rows and more than one row both fail at Level7, after the commit.
            if (AntRecords != 1)
            {
                throw new AldeRenException("OPDVOTO_BEWSQL_OUTAANT", AldeRenLogSeverity.Level7,
                    "Toevoegen aan database faalt, #rec=" + AntRecords.ToString(), null);
            }
        } // Bewerkdatabse

    } // AldeRenOpdrachtVoegToe

}
