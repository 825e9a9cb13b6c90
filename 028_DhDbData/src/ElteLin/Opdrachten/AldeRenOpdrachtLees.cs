using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ElteLin.Kluis2;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten
{
    /// <summary>
    /// Base for read commands returning rows as object arrays. Subclasses pass mForce to
    /// UpdateCurDbNivo.
    /// </summary>
    internal abstract class AldeRenOpdrachtLees : AldeRenOpdracht
    {
        protected bool mForce;
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelMemDbDoorUser = AldeRenLogSeverity.Level16;
        internal const AldeRenLogSeverity TraceLevelRegulierMemDbDoorUser = AldeRenLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelFysDb = AldeRenLogSeverity.Level16;
        /// <summary>
        /// The regular level for physical-database tracing here is Level19, one above that of the
        /// change commands.
        /// </summary>
        internal const AldeRenLogSeverity TraceLevelRegulierFysDb = AldeRenLogSeverity.Level19;


        internal static void ResetDynamischeTracelevels()
        {
            TraceLevelMemDbDoorUser = AldeRenLogSeverity.Level16;
            TraceLevelFysDb = AldeRenLogSeverity.Level16;
        }

        internal abstract override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager);

        protected static List<object[]> BewerkDatabaseMetSql(AldeRenKluisDatabase db, 
                AldeRenDBPartitie Partitie, DbCommand command, 
                byte NVeld, int MaxNRecord, int SchatNRecord)
        {
            AldeRenLog.LogAssert(db != null, "OPDLEES_BEWSQL_NODB");
            AldeRenLog.LogAssert(command != null, "OPDLEES_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);

            // Even a read runs in a transaction, committed once the rows are read. A failure
            // therefore takes the same cleanup path as a change.
            db.BeginTransactie(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access, command);
            List<object[]> LijstOutVelden;
            try
            {
                // NVeld is the number of fields per row. MaxNRecord and SchatNRecord pass straight
                // to QueryLeesSet.
                LijstOutVelden = db.QueryLeesSet(command, NVeld, MaxNRecord, SchatNRecord);
                db.Commit(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                // An SsDb connection is closed by force rather than rolled back. The exception is
                // wrapped and rethrown, so no partial list is returned.
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
                throw new AldeRenException("OPDLEES_BEWSQL_QUERFAAL", AldeRenLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            return LijstOutVelden;
        } // Bewerkdatabase
    } // AldeRenOpdrachtLees
} // namespace
