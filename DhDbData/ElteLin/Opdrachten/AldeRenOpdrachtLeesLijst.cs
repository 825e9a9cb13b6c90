/*
 * Base for reads that collect a list across levels. Its query helper wraps a single read in a
 * transaction, commits, and returns the rows. On failure it closes or rolls back before
 * rethrowing. The volatile static trace levels are shared by all instances: constructors may
 * change them, and ResetDynamischeTracelevels restores Level16.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdrachtLeesLijst : AldeRenOpdracht
    {
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierMemDbDoorUser = DhDbLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelFysDb = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierFysDb = DhDbLogSeverity.Level19;

        /// <summary>
        /// Zet de dynamische tracelevels weer terug naar 'volgnummer-8' zoals bij initiële waarde
        /// </summary>
        internal static void ResetDynamischeTracelevels()
        {
            TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
            TraceLevelFysDb = DhDbLogSeverity.Level16;
        }

        internal abstract override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager);

        /// <summary>
        /// Steps: check the connection, begin a transaction bound to the command, run QueryLeesSet,
        /// then commit. A failure in either of the last two calls force-closes the SsDb connection
        /// of Partitie, or otherwise rolls back. It then surfaces as a Level1 DhDbException.
        /// </summary>
        protected static List<object[]> BewerkDatabaseMetSql(DhDbKluisDatabase db, 
                DhDbDBPartitie Partitie, DbCommand command, 
                byte NVeld, int MaxNRecord, int SchatNRecord)
        {
            DhDbLog.LogAssert(db != null, "OPDLELY_BEWSQL_NODB");
            DhDbLog.LogAssert(command != null, "OPDLELY_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);

            db.BeginTransactie(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access, command);
            List<object[]> LijstOutVelden;
            try
            {
                LijstOutVelden = db.QueryLeesSet(command, NVeld, MaxNRecord, SchatNRecord);
                db.Commit(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
                throw new DhDbException("OPDLELY_BEWSQL_QUERFAAL", DhDbLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            return LijstOutVelden;
        } // Bewerkdatabase
    } // AldeRenOpdrachtLeesLijst
} // namespace
