using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ElteLin.Kluis2;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten
{
    /// <summary>
    /// Base for commands that collect a list across partition levels. Each row comes back as an
    /// object array with NVeld fields.
    /// </summary>
    internal abstract class AldeRenOpdrachtLeesLijst : AldeRenOpdracht
    {
        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelMemDbDoorUser = AldeRenLogSeverity.Level16;
        internal const AldeRenLogSeverity TraceLevelRegulierMemDbDoorUser = AldeRenLogSeverity.Level18;

        // tijdelijk TL-6 --> TL-7 voor nader onderzoek AldeRenKluisDbMgr.DatabaseIdVindEnEvtOpenSsDbDb te handhaven
        internal static volatile AldeRenLogSeverity TraceLevelFysDb = AldeRenLogSeverity.Level16;
        /// <summary>
        /// Level19 is the regular physical-database trace level, as for single reads.
        /// </summary>
        internal const AldeRenLogSeverity TraceLevelRegulierFysDb = AldeRenLogSeverity.Level19;

        /// <summary>
        /// Zet de dynamische tracelevels weer terug naar 'volgnummer-8' zoals bij initiële waarde
        /// </summary>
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
            AldeRenLog.LogAssert(db != null, "OPDLELY_BEWSQL_NODB");
            AldeRenLog.LogAssert(command != null, "OPDLELY_BEWSQL_NOCOM");
            db.CheckDatabaseConnectieStatus(true);

            // The read runs inside a transaction and is committed only after QueryLeesSet has
            // returned all rows.
            db.BeginTransactie(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access, command);
            List<object[]> LijstOutVelden;
            try
            {
                // NVeld, MaxNRecord and SchatNRecord pass to QueryLeesSet unchanged.
                LijstOutVelden = db.QueryLeesSet(command, NVeld, MaxNRecord, SchatNRecord);
                db.Commit(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
            }
            catch (Exception exc)
            {
                // An SsDb is closed by force instead of rolled back. The caller always gets an
                // exception, never a partial list.
                if (db.IsSsDb) db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
                else db.Rollback(eAldeRenTransactieContext.BasisOpdracht, eAldeRenTransactieConditie.Access);
                throw new AldeRenException("OPDLELY_BEWSQL_QUERFAAL", AldeRenLogSeverity.Level1,
                    "Uitvoering van query faalde", exc);
            }
            return LijstOutVelden;
        } // Bewerkdatabase
    } // AldeRenOpdrachtLeesLijst
} // namespace
