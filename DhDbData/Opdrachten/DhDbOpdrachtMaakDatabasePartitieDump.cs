/*
 * Dumps one database partition to a text file: the constructor keeps the file name and GUID-order
 * flag, and BewerkDatabase passes both, with a new command and the partition's HPid, to
 * DhDbOpdrachtHealthCheck.MaakDatabasePartitieDump.
 */
using System;
using System.Data.Common;

using DorviNo;

namespace DhDbData.Opdrachten
{
	/// <summary>
	/// Opdracht die een dump van een databasepartitie naar een tekstfile maakt.
	/// </summary>
	class DhDbOpdrachtMaakDatabasePartitieDump : AldeRenOpdracht
	{
		private string FileNaam;
		private bool StandaardGuidVolgorde;

		internal DhDbOpdrachtMaakDatabasePartitieDump(string FileNaam, bool StandaardGuidVolgorde)
		{
			this.FileNaam = FileNaam;
			this.StandaardGuidVolgorde = StandaardGuidVolgorde;
			// All three levels start at NivoNietAanwezig, and only mCurDbpNivo changes later,
			// after a successful dump.
			mCurDbpNivo = enumMemDbpNiveau.NivoNietAanwezig;
			mAantDbpNivo = enumMemDbpNiveau.NivoNietAanwezig;
			mActieDbpNivo = enumMemDbpNiveau.NivoNietAanwezig;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase DB, DhDbData.MemoryDb.IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogTrace("OPDRMKDBPDUMP_BEWERKDB_START", DhDbLogSeverity.Detail, "Start maken DB-dump naar tekstfile");

			DhDbLog.LogAssert(DB != null, "OPDRMKDBPDUMP_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRMKDBPDUMP_BEWERKDB_MEMDBISNULL");

			// BinFile databases are refused before any command is created.
			if (DB.IsBinFile)
			{
				throw new DhDbException("OPDRMKDBPDUMP_BEWERKDB_MAGBINFL", DhDbLogSeverity.Warning, "Kan database niet dumpen als Database is BinFile", null);
			}

			// The partition whose HPid is dumped comes from the concrete manager, and a manager of
			// another type makes this cast throw.
			DhDbData.MemoryDb.DhDbMemDbpManager MemoryDbpManager = (DhDbData.MemoryDb.DhDbMemDbpManager)IMemDbpManager;

			DbCommand command = null;
			try
			{
				command = DB.CreateDbCommand();

				DhDbOpdrachtHealthCheck.MaakDatabasePartitieDump(DB, MemoryDbpManager.DBPartitie.HPid, command, FileNaam, true, true, true, true, true, StandaardGuidVolgorde, true);
			}
			catch (Exception E)
			{
				throw new DhDbException("OPDRMKDBPDUMP_BEWERKDB_FAAL", DhDbLogSeverity.Error, "Uitvoering opdracht maak-DBP-dump faalt: " + FileNaam, E);
			}
			finally
			{
				// Runs whether or not the dump throws, so the command is always released.
				AldeRenOpdracht.DisposeCommand(command);
			}

			// Reached only when the dump succeeded, because every failure is rethrown above.
			mCurDbpNivo = enumMemDbpNiveau.NivoInMem;

		}

	}
}
