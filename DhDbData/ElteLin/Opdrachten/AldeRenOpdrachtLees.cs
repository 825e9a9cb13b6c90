/*
 * Base for reads that return rows. The shared helper runs one query inside a transaction and
 * returns its rows, or wraps any failure in a DhDbException after releasing the transaction. The
 * static trace levels are shared by all instances, and ResetDynamischeTracelevels sets them back
 * to Level16.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdrachtLees : AldeRenOpdracht
    {
        /// <summary>
        /// Kept for subclasses. It is meant to be passed as the Force argument of UpdateCurDbNivo,
        /// where it keeps a hit at level 0 from ending the walk.
        /// </summary>
        protected bool mForce;
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierMemDbDoorUser = DhDbLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile DhDbLogSeverity TraceLevelFysDb = DhDbLogSeverity.Level16;
        internal const DhDbLogSeverity TraceLevelRegulierFysDb = DhDbLogSeverity.Level19;


        internal static void ResetDynamischeTracelevels()
        {
            TraceLevelMemDbDoorUser = DhDbLogSeverity.Level16;
            TraceLevelFysDb = DhDbLogSeverity.Level16;
        }

        internal abstract override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager);

        /// <summary>
        /// Commit sits inside the try block, so a failing commit is handled like a failing query.
        /// For a SsDb the connection of Partitie is closed by force; otherwise the transaction is
        /// rolled back. Either way the caller receives a Level1 DhDbException holding the cause.
        /// NVeld, MaxNRecord and SchatNRecord are passed unchanged to QueryLeesSet.
        /// </summary>
        protected static List<object[]> BewerkDatabaseMetSql(DhDbKluisDatabase db, 
                DhDbDBPartitie Partitie, DbCommand command, 
                byte NVeld, int MaxNRecord, int SchatNRecord)
        {
            DhDbLog.LogAssert(db != null, "OPDLEES_BEWSQL_NODB");
            DhDbLog.LogAssert(command != null, "OPDLEES_BEWSQL_NOCOM");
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
                throw new DhDbException("OPDLEES_BEWSQL_QUERFAAL", DhDbLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            return LijstOutVelden;
        } // Bewerkdatabase
    } // AldeRenOpdrachtLees
} // namespace
