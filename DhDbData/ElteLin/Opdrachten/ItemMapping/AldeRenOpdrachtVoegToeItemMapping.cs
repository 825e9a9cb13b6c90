/*
 * Inserts one item-mapping row, taken from the record passed to the constructor, into the table at
 * index 10. BewerkDatabase builds an INSERT whose column list and parameter list both come from
 * the same four fields in the same order. It binds the record's four ids after converting them
 * with GuidToObject and runs the command through BewerkDatabaseMetSql on the manager's partition.
 * Any failure is wrapped in DhDbException, the command is disposed on every path, and
 * UpdateCurDbNivo with VoegToe follows only a successful run.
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
	/// Opdracht database 'voegtoe itemmapping' tbv de onderstromen.
	/// De opdracht is gebaseerd op clientside data en e.e.a. o.b.v.
	/// de datastructuren bekend bij de memory database. Zie verder
	/// commentaar bij de clientside functie |ElteLin|AldeRenOnderMapping.VoegToe|.
	/// 
	/// Voorbeeld:
	/// Voeg de itemmapping toe waarbij een klant geshared wordt
	/// met de gemeente 'GME_Deventer'.
	/// |opdracht > testvoegtoeitemmapping
	///   |l=object|t=klt_com|n=
	///   |l=item|t=E_NetwBeDi_Met|n=
	///   |l=object|t=gme_gemeente|n=
	///   |l=item|t=E_Imgiv|n=Deventer
	/// </summary>
	internal class AldeRenOpdrachtVoegToeItemMapping : AldeRenOpdrachtVoegToe
	{
		/// <summary>
		/// Only the reference is stored, and its ids are read again in BewerkDatabase, so changes
		/// made to the record before execution end up in the insert.
		/// </summary>
		private DhDbItemMapping record;

		internal AldeRenOpdrachtVoegToeItemMapping(DhDbItemMapping record, byte niveau)
		{
			this.record = record;
			mActieDbpNivo = niveau;

			// The record is dereferenced here, so a null record fails at construction.
			DhDbLog.LogTrace("OPDRVOEGTOEITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:VOTO-IMAP,id=" + record.HoofdAlgObjectId.ToString() + "|" +
			                 record.HoofdEigenschapItemId.ToString() + "|" + record.MapAlgObjectId.ToString() + "|" +
			                 record.MapEigenschapItemId.ToString());

			TraceLevelFysDb = DhDbLogSeverity.OpdrachtenGedetailleerd;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogAssert(db != null, "OPDRVOEGTOEITEMMAPPING_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEITEMMAPPING_BEWERKDB_MEMDBISNULL");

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

			// Both the column names and the parameter placeholders come from the same field list,
			// which keeps them aligned position by position.
			string query = "INSERT INTO " + tabel.Naam + " (" + DhDbSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.KommaGescheiden) +
			               ") VALUES (" +
			               DhDbSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.KommaGescheidenParameter) + ")";

			DbCommand cmd = null;
			try
			{
				// The conversions are inside try, so a failure here is reported as the insert
				// failing.
				object hAoId = DhDbDataManager.GuidToObject(record.HoofdAlgObjectId, false, "VOTO-IMAP-HAoId");
				object hItemId = DhDbDataManager.GuidToObject(record.HoofdEigenschapItemId, false, "VOTO-IMAP-HItemId");
				object mAoId = DhDbDataManager.GuidToObject(record.MapAlgObjectId, false, "VOTO-IMAP-MAoId");
				object mItemId = DhDbDataManager.GuidToObject(record.MapEigenschapItemId, false, "VOTO-IMAP-MItemId");

				cmd = db.CreateDbCommand();
				cmd.CommandText = query;

				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hItemId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mItemId);

				// The affected-row count is ignored, and success depends only on no exception
				// being thrown.
				BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, cmd);
			}
			catch (Exception ex)
			{
				throw new DhDbException("OPDRVOEGTOEITEMMAPPING_BEWERKDB_FAAL", DhDbLogSeverity.Ernstig,
					"Uitvoering opdracht voegtoe-itemmapping faalt", ex);
			}
			finally
			{
				// Disposes the command whether the insert succeeded or failed.
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Reached only when the insert ran without an exception.
			UpdateCurDbNivo(DhDbFunctie.VoegToe);
		}
	}
}
