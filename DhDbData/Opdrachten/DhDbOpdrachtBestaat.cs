#region Using directives

using System;
using System.Data.Common;

using DorviNo;
#endregion

namespace DhDbData.Opdrachten
{
	/// <summary>
	/// Opdracht van DhDbSession aan DhDbMemDbOpdracht die iets met een (deel van de)
	/// fysieke database doet, zonder dat de fysieke database daarbij door MemDbp wordt opengetrokken.
	/// </summary>
	abstract internal class DhDbOpdrachtBestaat : AldeRenOpdracht
	{
		protected bool mForce = false;

		internal static volatile DhDbLogSeverity TraceLevelMemDbDoorUser = DhDbLogSeverity.Detail;

		internal const DhDbLogSeverity TraceLevelRegulierMemDbDoorUser = (DhDbLogSeverity)(DhDbLogSeverity.Detail + 2); // Kan resoluut zootje veel logging geven

		internal static volatile DhDbLogSeverity TraceLevelFysDb = DhDbLogSeverity.Detail;

		internal const DhDbLogSeverity TraceLevelRegulierFysDb = (DhDbLogSeverity)(DhDbLogSeverity.Detail + 3); // Kan resoluut zootje veel logging geven


		internal override abstract void BewerkDatabase(DhDbKluisDatabase db, DhDbData.MemoryDb.IDhDbMemDbpManager IMemDbpManager);

		/// <summary>
		/// Executeo a Select SQL via the db connection protected by a transaction.
		/// Return the resulting data as an Int32
		/// </summary>
		protected static int BewerkDatabaseMetSql(DhDbKluisDatabase db, DhDbData.Kluis2.DhDbDBPartitie Partitie, DbCommand command)
		{
			DhDbLog.LogAssert(db != null, "OPDBEST_BEWSQL_NODB");
			DhDbLog.LogAssert(command != null, "OPDBEST_BEWSQL_NOCOM");

			// The connection must be usable before a transaction is opened on it; the check runs
			// outside the try so a failure here needs no rollback.
			db.CheckDatabaseConnectieStatus(true);
			int retval = 0;
			db.BeginTransactie(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access, command);
			try
			{
				retval = db.QueryLeesScalarInt(command);
				db.Commit(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
			}
			catch (Exception E)
			{
				// On SSDB a plain rollback is not used; the connection, transaction and app lock
				// are released forcibly so the shared connection is not left half-open.
				if (db.IsSsDb)
				{
					// In case of SSDB, close the DB connection, release the transaction and app lock forcibly
					db.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(Partitie);
				}
				else
				{
					db.Rollback(eDhDbTransactieContext.BasisOpdracht, eDhDbTransactieConditie.Access);
				}
				// Every query failure is rethrown wrapped, with the original exception kept as
				// inner, after the transaction has been ended either way.
				throw new DhDbException("OPDBEST_BEWSQL_QUERFAAL", DhDbLogSeverity.Error, "Uitvoering van query faalde", E);
			}

			// Stays 0 only if the query itself returned 0; failures never reach this line.
			return retval;
		}

		/// <summary>
		/// Puts both volatile levels back to Detail; the Regulier constants are higher levels that
		/// may give very much logging.
		/// </summary>
		internal static void ResetDynamischeTracelevels() 
		{
			TraceLevelMemDbDoorUser = DhDbLogSeverity.Detail;
			TraceLevelFysDb = DhDbLogSeverity.Detail;
		}
	}
}
