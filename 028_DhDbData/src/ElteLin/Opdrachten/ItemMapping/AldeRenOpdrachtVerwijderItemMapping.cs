using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten.ItemMapping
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
		/// All four ids are bound in the delete, so only the row with that exact key is removed.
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

			AldeRenLog.LogTrace("OPDRVERWIJDERITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:VERW-IMAP,id=" + hoofdObjectId.ToString() + "|" + hoofdEigenschapItemId.ToString() +
			                 "|" + mapObjectId.ToString() + "|" + mapEigenschapItemId.ToString());

			TraceLevelFysDb = AldeRenLogSeverity.OpdrachtenGedetailleerd;
		}

		/// <summary>
		/// Deletes the one mapping row with this four-part key on the current partition.
		/// </summary>
		internal override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager)
		{
			AldeRenLog.LogAssert(db != null, "OPDRVERWIJDERITEMMAPPING_BEWERKDB_DBISNULL");
			AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERITEMMAPPING_BEWERKDB_MEMDBISNULL");

			AldeRenTabel tabel = ElteLinManager.DataModel().Tabellen[10];

			AldeRenVeld veldHAoId = tabel.Velden[0];
			AldeRenVeld veldHItemId = tabel.Velden[1];
			AldeRenVeld veldMAoId = tabel.Velden[2];
			AldeRenVeld veldMItemId = tabel.Velden[3];

			List<AldeRenVeld> veldenLijst = new List<AldeRenVeld>();
			veldenLijst.Add(veldHAoId);
			veldenLijst.Add(veldHItemId);
			veldenLijst.Add(veldMAoId);
			veldenLijst.Add(veldMItemId);

			// Gives "DELETE FROM T WHERE A=@A AND B=@B AND C=@C AND D=@D;". The parameters must
			// follow veldenLijst order.
			string query = "DELETE FROM " + tabel.Naam +
				" WHERE " + AldeRenSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

			DbCommand cmd = null;
			try
			{
				object hAoId = ElteLinManager.GuidToObject(hoofdObjectId, false, "VERW-IMAP-HOId");
				object hItemId = ElteLinManager.GuidToObject(hoofdEigenschapItemId, false, "VERW-IMAP-HItemId");
				object mAoId = ElteLinManager.GuidToObject(mapObjectId, false, "VERW-IMAP-MOId");
				object mItemId = ElteLinManager.GuidToObject(mapEigenschapItemId, false, "VERW-IMAP-MItemId");

				cmd = db.CreateDbCommand();
				cmd.CommandText = query;

				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hAoId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hItemId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mAoId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mItemId);

				BewerkDatabaseMetSql(db, ((AldeRenMemDbpManager)IMemDbpManager).DBPartitie, cmd, 1 /*minimaal nivo*/);
			}
			catch (System.Exception ex)
			{
				// Failures are wrapped, and the finally block disposes the command whether the
				// delete failed or not.
				throw new AldeRenException("OPDRVERWIJDERITEMMAPPING_BEWERKDB_FAAL", AldeRenLogSeverity.Ernstig,
					"Uitvoering opdracht verwijder-itemmapping faalt", ex);
			}
			finally
			{
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Runs only after the command has been disposed and no exception was thrown.
			UpdateCurDbNivo(AldeRenFunctie.Verwijder);
		}
	}
}
