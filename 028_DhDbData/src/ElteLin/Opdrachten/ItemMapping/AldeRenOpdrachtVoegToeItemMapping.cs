using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using ElteLin.MemoryDb;

namespace ElteLin.Opdrachten.ItemMapping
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
		/// The mapping to insert. Its four ids are written as one row.
		/// </summary>
		private AldeRenItemMapping record;

		internal AldeRenOpdrachtVoegToeItemMapping(AldeRenItemMapping record, byte niveau)
		{
			this.record = record;
			mActieDbpNivo = niveau;

			// Dereferences record, so a null record fails here, in the constructor, before any
			// database work.
			AldeRenLog.LogTrace("OPDRVOEGTOEITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:VOTO-IMAP,id=" + record.HoofdAlgObjectId.ToString() + "|" +
			                 record.HoofdEigenschapItemId.ToString() + "|" + record.MapAlgObjectId.ToString() + "|" +
			                 record.MapEigenschapItemId.ToString());

			TraceLevelFysDb = AldeRenLogSeverity.OpdrachtenGedetailleerd;
		}

		internal override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager)
		{
			AldeRenLog.LogAssert(db != null, "OPDRVOEGTOEITEMMAPPING_BEWERKDB_DBISNULL");
			AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEITEMMAPPING_BEWERKDB_MEMDBISNULL");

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

			// Gives "INSERT INTO T (A, B, C, D) VALUES (@A, @B, @C, @D)". The column list and the
			// parameter list come from the same veldenLijst, so they stay aligned.
			string query = "INSERT INTO " + tabel.Naam + " (" + AldeRenSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.KommaGescheiden) +
			               ") VALUES (" +
			               AldeRenSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.KommaGescheidenParameter) + ")";

			DbCommand cmd = null;
			try
			{
				object hAoId = ElteLinManager.GuidToObject(record.HoofdAlgObjectId, false, "VOTO-IMAP-HAoId");
				object hItemId = ElteLinManager.GuidToObject(record.HoofdEigenschapItemId, false, "VOTO-IMAP-HItemId");
				object mAoId = ElteLinManager.GuidToObject(record.MapAlgObjectId, false, "VOTO-IMAP-MAoId");
				object mItemId = ElteLinManager.GuidToObject(record.MapEigenschapItemId, false, "VOTO-IMAP-MItemId");

				cmd = db.CreateDbCommand();
				cmd.CommandText = query;

				// Parameters follow the veldenLijst order used in both lists of the INSERT.
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hAoId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hItemId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mAoId);
				AldeRenSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mItemId);

				BewerkDatabaseMetSql(db, ((AldeRenMemDbpManager)IMemDbpManager).DBPartitie, cmd);
			}
			catch (Exception ex)
			{
				// Any failure, such as a conversion error or a database error, is wrapped. The
				// command is still disposed in finally.
				throw new AldeRenException("OPDRVOEGTOEITEMMAPPING_BEWERKDB_FAAL", AldeRenLogSeverity.Ernstig,
					"Uitvoering opdracht voegtoe-itemmapping faalt", ex);
			}
			finally
			{
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Runs only after the command has been disposed and no exception was thrown.
			UpdateCurDbNivo(AldeRenFunctie.VoegToe);
		}
	}
}
