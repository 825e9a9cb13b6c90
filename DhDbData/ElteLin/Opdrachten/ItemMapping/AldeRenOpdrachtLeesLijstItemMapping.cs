/*
 * Reads the rows of the table at index 10 whose key columns match the given ids, where an id equal
 * to DhDbDataManager.WildCardGuid drops that column from the filter. MaakQuery builds the SELECT
 * with only the non-wildcard conditions, and BewerkDatabase adds parameters for exactly those same
 * columns using the same wildcard tests. Each returned row is turned into an info object and
 * collected in DHash by key. A row whose key was already seen, for example in a later call at
 * another level, reuses the first entry and only updates its location info. Beeindig copies the
 * collected entries into InfoLijst, which stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.ItemMapping
{
	/// <summary>
	/// Opdracht database 'leeslijst itemmapping' tbv de onderstromen.
	/// De opdracht is gebaseerd op clientside data en e.e.a. o.b.v.
	/// de datastructuren bekend bij de memory database. Zie
	/// verdere commentaar bij de clientside functie 
	/// |ElteLin.AldeRenOnderMapping.LeesLijstItemMapping|.
	/// 
	/// Voorbeeld:
	/// Toon de itemmappings waarbij een gemeente van 'Noord-Nederland' een
	/// bevoegde instantie onder u heeft.
	/// |opdracht > testleeslijstimappingmethlimiet
	///   |l=object|t=org_onder|n=
	///   |l=item|t=e_beoi|n=
	///   |l=object|t=gme_gemeente|n=
	///   |l=item|t=E_Regioclustering|n=Noord-Nederland
	/// </summary>
	internal class AldeRenOpdrachtLeesLijstItemMapping : AldeRenOpdrachtLeesLijst
	{
		private Guid hoofdObjectId;
		private Guid hoofdEigenschapItemId;
		private Guid mapObjectId;
		private Guid mapEigenschapItemId;
		/// <summary>
		/// Null until Beeindig runs, and then holds one entry per distinct key.
		/// </summary>
		internal List<DhDbInfoItemMapping> InfoLijst;

		/// <summary>
		/// A field, so entries persist across BewerkDatabase calls on the same instance and
		/// duplicates from several calls collapse into one entry.
		/// </summary>
		private Dictionary<DhDbHashKeyItemMapping, DhDbInfoItemMapping>
			DHash = new Dictionary<DhDbHashKeyItemMapping, DhDbInfoItemMapping>();

		internal AldeRenOpdrachtLeesLijstItemMapping(Guid hoofdObjectId,
		                                          Guid hoofdEigenschapItemId,
		                                          Guid mapObjectId,
		                                          Guid mapEigenschapItemId, byte niveau)
		{
			this.hoofdObjectId = hoofdObjectId;
			this.hoofdEigenschapItemId = hoofdEigenschapItemId;
			this.mapObjectId = mapObjectId;
			this.mapEigenschapItemId = mapEigenschapItemId;
			mActieDbpNivo = niveau;

			DhDbLog.LogTrace("OPDRLEESLIJSTITEMMAPPING_CTOR_ALGEMEEN", TraceLevelFysDb,
			                 "Maak DB-opdracht:LELY-IMAP,id=" + hoofdObjectId.ToString() + "|" +
			                 hoofdEigenschapItemId.ToString() + "|" + mapObjectId.ToString() + "|" +
			                 mapEigenschapItemId.ToString());
			TraceLevelFysDb = DhDbLogSeverity.Opdrachten;
		}

		internal override void Beeindig()
		{
			// Capacity equals the number of distinct keys, and the order is whatever the
			// dictionary enumeration gives, with no sorting.
			InfoLijst = new List<DhDbInfoItemMapping>(DHash.Count);
			foreach (KeyValuePair<DhDbHashKeyItemMapping, DhDbInfoItemMapping> kvp in DHash)
			{
				DhDbInfoItemMapping hashInfo = kvp.Value;
				InfoLijst.Add(hashInfo);
			}
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTITEMMAPPING_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTITEMMAPPING_BEWERKDB_MEMDBISNULL");

			// Must use the same fields as MaakQuery, because the parameter names added here must
			// match the placeholders it writes.
			DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[10];

			DhDbVeld veldHAoId = tabel.Velden[0];
			DhDbVeld veldHItemId = tabel.Velden[1];
			DhDbVeld veldMAoId = tabel.Velden[2];
			DhDbVeld veldMItemId = tabel.Velden[3];

			// The query text and the parameters below are built with the same four wildcard
			// checks; changing one without the other would leave placeholders without parameters
			// or parameters without placeholders.
			string query = MaakQuery();

			DbCommand cmd = null;
			try
			{
				cmd = db.CreateDbCommand();
				cmd.CommandText = query;

				// A wildcard id gets no parameter, matching MaakQuery, which leaves out its
				// condition.
				if ( hoofdObjectId != DhDbDataManager.WildCardGuid )
				{
					object hoofdObj = DhDbDataManager.GuidToObject(hoofdObjectId, false, "LELY-IMAP-HOId");
					DhDbSqlBouwer.ParameterToevoegen(cmd, veldHAoId, hoofdObj);
				}
				if ( hoofdEigenschapItemId != DhDbDataManager.WildCardGuid )
				{
					object hoofdItem = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "LELY-IMAP-HItemId");
					DhDbSqlBouwer.ParameterToevoegen(cmd, veldHItemId, hoofdItem);
				}
				if ( mapObjectId != DhDbDataManager.WildCardGuid )
				{
					object mapObj = DhDbDataManager.GuidToObject(mapObjectId, false, "LELY-IMAP-MOId");
					DhDbSqlBouwer.ParameterToevoegen(cmd, veldMAoId, mapObj);
				}
				if ( mapEigenschapItemId != DhDbDataManager.WildCardGuid )
				{
					object mapItem = DhDbDataManager.GuidToObject(mapEigenschapItemId, false, "LELY-IMAP-MItemId");
					DhDbSqlBouwer.ParameterToevoegen(cmd, veldMItemId, mapItem);
				}

				// Each entry is an object array of column values for one row, converted below.
				List<object[]> veldenLijst = BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, cmd, 4, -1, -1);

				for ( int i = 0; i < veldenLijst.Count; i++ )
				{
					DhDbInfoItemMapping info = VeldenArrayNaarInfoObject(veldenLijst[i]);
					DhDbHashKeyItemMapping hashKey = new DhDbHashKeyItemMapping(info);
					DhDbInfoItemMapping hashInfo;

					// TryGetValue leaves hashInfo null when the key is absent, so the first
					// occurrence is stored and later ones are redirected to it.
					DHash.TryGetValue(hashKey, out hashInfo);
					if ( hashInfo == null )
					{
						DHash.Add(hashKey, info);
					}
					else
					{
						info = hashInfo;
					}
					// Runs for new and existing entries alike, always with force true, so a
					// duplicate row still records its level.
					info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
				}

			}
			catch (System.Exception ex)
			{
				throw new DhDbException("OPDRLEESLIJSTITEMMAPPING_BEWERKDB_FAAL", DhDbLogSeverity.Ernstig,
					"Uitvoering opdracht leeslijst-itemmapping faalt", ex);
			}
			finally
			{
				AldeRenOpdracht.DisposeCommand(cmd);
			}

			// Reached only when the query and all row handling succeeded.
			UpdateCurDbNivo(DhDbFunctie.LeesLijstPerSleutel);
		}

		private static DhDbInfoItemMapping VeldenArrayNaarInfoObject(object[] velden)
		{
			DhDbLog.LogAssert(velden != null, "OPDRLEESLIJSTITEMMAPPING_VA2IO_VELDENISNULL");

			DhDbInfoItemMapping info = new DhDbInfoItemMapping();

			DhDbLog.LogAssert(false, "OPDRLEESLIJSTITEMMAPPING_VA2IO_CLANTUSEF");
            DhDbItemMapping itemmapping = null;

            itemmapping.HoofdAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[0]);
            itemmapping.HoofdEigenschapItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[1]);
            itemmapping.MapAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[2]);
            itemmapping.MapEigenschapItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[3]);

			info.Record = itemmapping;
			info.LocatieInfo = new DhDbLocatieInfo();

			return info;
		}

		/// <summary>
		/// Example: with all ids wildcards the result is "SELECT * FROM &lt;naam&gt;;" with no
		/// WHERE, and with only the mapped item id given it is "SELECT * FROM &lt;naam&gt; WHERE
		/// &lt;veld3&gt;=@&lt;veld3&gt;;".
		/// </summary>
		private string MaakQuery()
		{
			DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[10];

			DhDbVeld veldHAoId = tabel.Velden[0];
			DhDbVeld veldHItemId = tabel.Velden[1];
			DhDbVeld veldMAoId = tabel.Velden[2];
			DhDbVeld veldMItemId = tabel.Velden[3];

			StringBuilder query = new StringBuilder("SELECT * FROM " + tabel.Naam);

			StringBuilder where = new StringBuilder();

			if ( hoofdObjectId != DhDbDataManager.WildCardGuid ) where.Append(veldHAoId.Naam + "=@" + veldHAoId.Naam);
			if ( hoofdEigenschapItemId != DhDbDataManager.WildCardGuid )
			{
				// AND is added only after an earlier condition, so the first condition present
				// never starts with AND.
				if ( where.Length != 0 ) where.Append(" AND ");
				where.Append(veldHItemId.Naam + "=@" + veldHItemId.Naam);
			}
			if ( mapObjectId != DhDbDataManager.WildCardGuid )
			{
				if ( where.Length != 0 ) where.Append(" AND ");
				where.Append(veldMAoId.Naam + "=@" + veldMAoId.Naam);
			}
			if ( mapEigenschapItemId != DhDbDataManager.WildCardGuid )
			{
				if ( where.Length != 0 ) where.Append(" AND ");
				where.Append(veldMItemId.Naam + "=@" + veldMItemId.Naam);
			}
			// With all four ids wildcards the WHERE is left out entirely, and every row of the
			// table is read.
			if ( where.Length != 0 ) query.Append(" WHERE " + where.ToString());
			query.Append(";");
			return query.ToString();
		}
	}
}
