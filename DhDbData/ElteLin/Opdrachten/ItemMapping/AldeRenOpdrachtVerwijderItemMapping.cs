/*
 * Deletes the item-mapping rows in the table at index 10 that match all four given ids exactly.
 * BewerkDatabase builds a DELETE with an AND-joined parameter per key column, creates a fresh
 * command and binds the four converted ids in field order. It runs the command through
 * BewerkDatabaseMetSql on the manager's partition, and any failure is wrapped in DhDbException.
 * The command is disposed on every path, and UpdateCurDbNivo with Verwijder is called only after
 * success.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.ItemMapping
{
	/// <summary>
	/// Opdracht database 'verwijder itemmapping' tbv de onderstromen.
	/// De opdracht is gebaseerd op clientside data en e.e.a. o.b.v.
	/// de datastructuren bekend bij de memory database. Zie verder
	/// commentaar bij de clientside functie |ElteLin|AldeRenOnderMapping.Verwijder|.
	/// 
	/// Voorbeeld:
	/// Verwijder de itemmapping waarbij een klant geshared wordt
	/// met de gemeente 'GME_Deventer'.
	/// |opdracht > testverwijderitemmapping
	///   |l=object|t=klt_com|n=
	///   |l=item|t=E_NetwBeDi_Met|n=
	///   |l=object|t=gme_gemeente|n=
	///   |l=item|t=E_Imgiv|n=Deventer
	/// </summary>
	internal class AldeRenOpdrachtVerwijderItemMapping : AldeRenOpdrachtVerwijder
	{
		/// <summary>
		/// Unlike the read-list command, there is no wildcard check here; every value is bound, so
		/// all four must match for a row to be deleted.
		/// </summary>
		private Guid hoofdObjectId;
		private Guid hoofdEigenschapItemId;
		private Guid mapObjectId;
		private Guid mapEigenschapItemId;

		internal AldeRenOpdrachtVerwijderItemMapping(Guid hoofdObjectId,
		                                          Guid hoofdEigenschapItemId,
		                                          Guid mapObjectId,
		                                          Guid mapEigenschapItemId, byte niveau)
		{
			this.hoofdObjectId = hoofdObjectId;
			this.hoofdEigenschapItemId = hoofdEigenschapItemId;
			this.mapObjectId = mapObjectId;
			this.mapEigenschapItemId = mapEigenschapItemId;
			mActieDbpNivo = niveau;

			DhDbLog.LogTrace("OPDRVERWIJDERITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:VERW-IMAP,id=" + hoofdObjectId.ToString() + "|" + hoofdEigenschapItemId.ToString() +
			                 "|" + mapObjectId.ToString() + "|" + mapEigenschapItemId.ToString());

			// Deletes trace at the detailed level, while the exists and read-list commands use
			// Opdrachten.
			TraceLevelFysDb = DhDbLogSeverity.OpdrachtenGedetailleerd;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogAssert(db != null, "OPDRVERWIJDERITEMMAPPING_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERITEMMAPPING_BEWERKDB_MEMDBISNULL");

			DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[10];

			DhDbVeld veldHAoId = tabel.Velden[0];
			DhDbVeld veldHItemId = tabel.Velden[1];
			DhDbVeld veldMAoId = tabel.Velden[2];
			DhDbVeld veldMItemId = tabel.Velden[3];

			List<DhDbVeld> veldenLijst = new List<DhDbVeld>();
			veldenLijst.Add(veldHAoId);
			veldenLijst.Add(veldHItemId);
			veldenLijst.Add(veldMAoId);
			veldenLijst.Add(veldMItemId);

			// The four fields give four AND-joined conditions with parameters, and the parameters
			// added below follow the same field order.
			string query = "DELETE FROM " + tabel.Naam +
				" WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

			DbCommand cmd = null;
			try
			{
				// The conversions are inside try, so their failures are also reported as the
				// delete failing.
				object hAoId = DhDbDataManager.GuidToObject(hoofdObjectId, false, "VERW-IMAP-HOId");
				object hItemId = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "VERW-IMAP-HItemId");
				object mAoId = DhDbDataManager.GuidToObject(mapObjectId, false, "VERW-IMAP-MOId");
				object mItemId = DhDbDataManager.GuidToObject(mapEigenschapItemId, false, "VERW-IMAP-MItemId");

				cmd = db.CreateDbCommand();
				cmd.CommandText = query;

				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hItemId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mItemId);

				// The return value is not checked, so deleting zero rows is not treated as an
				// error here.
				BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, cmd, 1 /*minimaal nivo*/);
			}
			catch (System.Exception ex)
			{
				throw new DhDbException("OPDRVERWIJDERITEMMAPPING_BEWERKDB_FAAL", DhDbLogSeverity.Ernstig,
					"Uitvoering opdracht verwijder-itemmapping faalt", ex);
			}
			finally
			{
				// Disposes the command on both success and failure.
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Skipped when an exception was thrown, because the catch rethrows.
			UpdateCurDbNivo(DhDbFunctie.Verwijder);
		}
	}
}
