/*
 * Base for update operations. The helper refuses read-only databases, runs the update command in a
 * transaction, and commits. On failure it closes or rolls back and rethrows. It then expects
 * exactly one changed row and reports the other counts with different severities.
 */
using System;
using System.Data.Common;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
    internal abstract class AldeRenOpdrachtWijzig : AldeRenOpdracht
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

        internal override abstract void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager);

        /// <summary>
        /// Same transaction handling as the insert and delete helpers. An error from the query or
        /// from the commit ends with a force-closed SsDb connection or a rollback, and then a
        /// Level1 DhDbException.
        /// </summary>
        protected static void BewerkDatabaseMetSql(DhDbKluisDatabase db, DhDbDBPartitie Partitie, DbCommand command)
        {
            if (MagModificeren(db) == false)
            {
                throw new DhDbException("OPDWIJZ_BEWSQL_MAGBINFL", DhDbLogSeverity.Level6,
                    "Kan record niet wijzigen als database is BinFile", null);
            }

            DhDbLog.LogAssert(db != null, "OPDWIJZ_BEWSQL_NODB");
            DhDbLog.LogAssert(command != null, "OPDWIJZ_BEWSQL_NOCOM");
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
                throw new DhDbException("OPDWIJZ_BEWSQL_QUERFAAL", DhDbLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }

            // Example: 0 changed rows throws the Level12 "nothing changed" exception, so a caller
            // can tell a missing row apart from 2 or more changed rows, which throw at Level7.
            if (AntRecords != 1)
            {
                if (AntRecords == 0)
                {
                    throw new DhDbException("OPDWIJZ_BEWSQL_OUTAANT0", DhDbLogSeverity.Level12,
                        "Niets gewijzigd in database", null);
                }
                else
                {
                    throw new DhDbException("OPDWIJZ_BEWSQL_OUTAANT", DhDbLogSeverity.Level7,
                        "Wijzigen in database faalt, #rec=" + AntRecords.ToString(), null);
                }
            }
        } // BewerkDatabaseMetSql

    } // AldeRenOpdrachtWijzig

} // namespace
