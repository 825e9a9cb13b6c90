/*
 * Checks whether one exact item-mapping row exists in the table at index 10 of the data model,
 * matching all four key columns: main object, main property item, mapped object and mapped
 * property item. BewerkDatabase builds a COUNT(*) query with one parameter per key column and runs
 * it through BewerkDatabaseMetSql on the partition of the memory-database manager. Any count above
 * zero counts as found, and only then is the location info updated. A fresh command is created and
 * disposed on each call, and UpdateCurDbNivo receives the result only when no exception was
 * thrown.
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
	/// Opdracht database 'bestaat itemmapping' tbv de onderstromen.
	/// De opdracht is gebaseerd op clientside data en e.e.a. o.b.v.
	/// de datastructuren bekend bij de memory database. Zie
	/// verdere commentaar bij de clientside functie |ElteLin|AldeRenOnderMapping.BestaatItemMapping.
	/// 
	/// Voorbeeld:
	/// Bepaal of er een klant 'KLT_Netwerk' is die een mapping heeft met 'GME_Utrecht'.
	/// |opdracht > testitemmapping
	///   |l=object|t=klt_com|n=
	///   |l=item|t=E_BeheerderOruimteren|n=
	///   |l=object|t=gme_gemeente|n=
	///   |l=item|t=E_Naam|n=Utrecht
	/// </summary>
	internal class AldeRenOpdrachtBestaatItemMapping : DhDbOpdrachtBestaat
	{
		/// <summary>
		/// All four values are bound as parameters and must all match; none of them is treated as a
		/// wildcard here.
		/// </summary>
		private Guid hoofdObjectId;
		private Guid hoofdEigenschapItemId;
		private Guid mapObjectId;
		private Guid mapEigenschapItemId;

		/// <summary>
		/// Updated only when the row is found, from the current level, the action level and the
		/// force flag.
		/// </summary>
		internal DhDbLocatieInfo
			Info = new DhDbLocatieInfo();

		internal AldeRenOpdrachtBestaatItemMapping(Guid hoofdObjectId,
		                                       Guid hoofdEigenschapItemId,
		                                       Guid mapObjectId,
		                                       Guid mapEigenschapItemId,
		                                       bool forceer, byte niveau)
		{
			this.hoofdObjectId = hoofdObjectId;
			this.hoofdEigenschapItemId = hoofdEigenschapItemId;
			this.mapObjectId = mapObjectId;
			this.mapEigenschapItemId = mapEigenschapItemId;
			mForce = forceer;
			mActieDbpNivo = niveau;

			DhDbLog.LogTrace("OPDRBESTAATITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:BEST-IMAP,id="+hoofdObjectId.ToString()+"|"+hoofdEigenschapItemId.ToString()+"|"+mapObjectId.ToString()+"|"+mapEigenschapItemId.ToString());
			// The trace level is changed after the constructor's own trace call, so that call
			// still uses the level that was in effect before.
			TraceLevelFysDb = DhDbLogSeverity.Opdrachten;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogAssert(db != null, "OPDRBESTAATITEMMAPPING_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATITEMMAPPING_BEWERKDB_MEMDBISNULL");

			// The fields are taken as Velden[0..3], and the parameters below must be added in this
			// same order and set.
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

			// Each of the four fields becomes an AND-joined condition whose value is a parameter,
			// giving one count over rows that match all four ids.
			string query = "SELECT COUNT (*) FROM " + tabel.Naam +
				" WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

			DbCommand cmd = null;
			bool resultaat = false;
			try
			{
				// The conversions sit inside try, so a failing conversion is also wrapped in
				// DhDbException.
				object hAoId = DhDbDataManager.GuidToObject(hoofdObjectId, false, "BEST-IMAP-HOId");
				object hItemId = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "BEST-IMAP-HItemId");
				object mAoId = DhDbDataManager.GuidToObject(mapObjectId, false, "BEST-IMAP-MOId");
				object mItemId = DhDbDataManager.GuidToObject(mapEigenschapItemId, false, "BEST-IMAP-MItemId");

				cmd = db.CreateDbCommand();
				cmd.CommandText = query;
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hItemId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mAoId);
				DhDbSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mItemId);

				// Any positive count is a hit, so duplicate rows (count 2) still give true.
				resultaat = BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, cmd) > 0;
				if ( resultaat )
				{
					Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
				}
			}
			catch (Exception ex)
			{
				throw new DhDbException("OPDRBESTAATITEMMAPPING_BEWERKDB_FAAL", DhDbLogSeverity.Ernstig,
					"Uitvoering opdracht bestaat-itemmapping faalt", ex);
			}
			finally
			{
				// Runs on both success and failure, so the per-call command is never left
				// undisposed.
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Reached only without an exception, and passes the found flag and force flag on to
			// the base class.
			UpdateCurDbNivo(resultaat, mForce, DhDbFunctie.BestaatPerSleutel);
		}
	}
}
