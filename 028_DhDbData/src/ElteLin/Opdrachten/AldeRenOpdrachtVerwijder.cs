using System;
using System.Data.Common;
using DorviNo;
using ElteLin.Kluis2;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten
{
    /// <summary>
    /// Base for delete commands. Subclasses give the expected number of rows, or a negative number
    /// to accept any count.
    /// </summary>
    internal abstract class AldeRenOpdrachtVerwijder : AldeRenOpdracht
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

        protected static void BewerkDatabaseMetSql(AldeRenKluisDatabase db, AldeRenDBPartitie Partitie, DbCommand command, int SollAantal)
        {
            // A read-only database refuses the delete before a transaction is opened.
            if (MagModificeren(db) == false)
            {
                throw new AldeRenException("OPDVERW_BEWSQL_MAGBINFL", AldeRenLogSeverity.Level6,
                    "Kan record niet verwijderen als database is BinFile", null);
            }

            AldeRenLog.LogAssert(db != null, "OPDVERW_BEWSQL_NODB");
            AldeRenLog.LogAssert(command != null, "OPDVERW_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);
            int AntRecords = 0;

            // The delete runs and is committed inside one transaction before the count is checked.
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
                throw new AldeRenException("OPDVERW_BEWSQL_QUERFAAL", AldeRenLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }

            // A negative SollAantal skips the check. Fewer rows than expected are only traced:
            // soll 3, ist 2 logs at Level16. More rows throw: soll 3, ist 4 raises Level7. Either
            // way the delete is already committed.
            if (!(SollAantal < 0) && AntRecords != SollAantal)
            {
                if (AntRecords < SollAantal)
                {

                    string Txt = string.Format("Verwijder-actie treft minder records dan verwacht: soll={0}, ist={1}",
                        SollAantal, AntRecords);
                    AldeRenLog.LogTrace("OPDVERW_BEWSQL_PARTDEL", AldeRenLogSeverity.Level16, Txt);
                }
                else
                {
                    throw new AldeRenException("OPDVERW_BEWSQL_OUTAANT", AldeRenLogSeverity.Level7,
                           "Verwijderen in database faalt, #rec=" + AntRecords.ToString()
                           + ", #soll=" + SollAantal.ToString(), null);
                }
            }
        } // Bewerkdatabse

    } // AldeRenOpdrachtVerwijder
} // namespace
