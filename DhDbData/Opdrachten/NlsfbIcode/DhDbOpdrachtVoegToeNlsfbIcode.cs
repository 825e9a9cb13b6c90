/*
 * Inserts a single NLSFB icode row for one general object, built from the DhDbNlsfbIcode record
 * given to the constructor. A new command is filled with the object Id, the icode and the
 * VanBereik flag. It is run through the shared BewerkDatabaseMetSql helper and disposed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DhDbData.Info;
using static DhDbData.DhDbKluis2Manager;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData;

namespace DhDbData.Opdrachten.NlsfbIcode
{
	internal class DhDbOpdrachtVoegToeNlsfbIcode : AldeRenOpdrachtVoegToe
	{
		private DhDbNlsfbIcode record;

		internal DhDbOpdrachtVoegToeNlsfbIcode(DhDbNlsfbIcode o, byte niveau) : base()
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRVOEGTOENLSFBICODE_CTOR_OBSOLETE");
			#endregion // Checks

			record = o;
			mActieDbpNivo = niveau;
			// The trace uses the static level as set before this call; afterwards the level is set
			// to FysDbSchrijven for later commands of this kind.
			DhDbLog.LogTrace("OPDRVOEGTOENLSFBICODE_CTOR_ALGEMEEN", AldeRenOpdrachtVoegToe.TraceLevelFysDb, 
				"Maak DB-opdracht:VOTO-NSFB,id=" + o.AlgObjectId.ToString() + "|" + o.NlsfbIcode.ToString());
			AldeRenOpdrachtVoegToe.TraceLevelFysDb = DhDbLogSeverity.FysDbSchrijven;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRVOEGTOENLSFBICODE_BEWERKDB_OBSOLETE");
			DhDbLog.LogAssert(db != null, "OPDRVOEGTOENLSFBICODE_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOENLSFBICODE_BEWERKDB_MEMDBISNULL");
			#endregion // Checks

			DhDbDataManager.ZetDbSoortInSqlBouwer(db.DbSoort);

			DhDbTabel tabRel = DhDbDataManager.DataModel().Tabellen[(int) DhDbTabellen.NlsfbIcode];
			DhDbVeld veldAlgObjectId = tabRel.Velden[(int) DhDbTabelNlsfbIcode.AlgObjectId];
			DhDbVeld veldNlsfbIcode = tabRel.Velden[(int) DhDbTabelNlsfbIcode.NlsfbIcode];
			DhDbVeld veldVanBereik = tabRel.Velden[(int) DhDbTabelNlsfbIcode.VanBereik];

			// Only the columns AlgObjectId, NlsfbIcode and VanBereik are written, in this order.
			List<DhDbVeld> TeVeldenLijst1 = new List<DhDbVeld>();
			TeVeldenLijst1.Add(veldAlgObjectId);
			TeVeldenLijst1.Add(veldNlsfbIcode);
			TeVeldenLijst1.Add(veldVanBereik);
			string Opdracht =
				"INSERT INTO " +
				tabRel.Naam +
				" (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheiden) +
				") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheidenParameter) +
				")";

			DbCommand CommandAlgObjectNlsfb = null;
			try
			{
				// The object Id is converted to a database value before it is bound.
				object IdObj = DhDbDataManager.GuidToObject(record.AlgObjectId, false, "VOTO-NLSFB-AoId");
				CommandAlgObjectNlsfb = db.CreateDbCommand();
				CommandAlgObjectNlsfb.CommandText = Opdracht;
				DhDbSqlBouwer.ParameterToevoegen(CommandAlgObjectNlsfb, veldAlgObjectId, IdObj);
				DhDbSqlBouwer.ParameterToevoegen(CommandAlgObjectNlsfb, veldNlsfbIcode, record.NlsfbIcode);
				DhDbSqlBouwer.ParameterToevoegen(CommandAlgObjectNlsfb, veldVanBereik, record.VanBereik);

				// Runs the insert against the partition held by the memory manager. Any exception
				// is rethrown as a fatal DhDbException, and the command is disposed in finally
				// either way.
				AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager) IMemDbpManager).DBPartitie, CommandAlgObjectNlsfb);
			}
			catch(Exception E) { throw new DhDbException("OPDRVOEGTOENLSFBICODE_BEWERKDB_FAAL", DhDbLogSeverity.Fatal, "Uitvoering opdracht voegtoe-nlsfbicode faalt", E); }
			finally
			{
				AldeRenOpdracht.DisposeCommand(CommandAlgObjectNlsfb);
			}
			// Reached only when the insert did not throw.
			UpdateCurDbNivo(DhDbFunctie.VoegToe);
		}
	}
}
