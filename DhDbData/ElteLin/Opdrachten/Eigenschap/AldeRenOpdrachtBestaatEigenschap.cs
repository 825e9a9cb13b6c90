using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.Eigenschap
{

	/// <summary>
	/// Dictionary key for a property, formed by object id plus property item id.
	/// </summary>
	internal class AldeRenHashKeyEigenschap
	{
		internal DhDbInfoEigenschap Info;

		private Int32 hashCode;

		internal AldeRenHashKeyEigenschap(DhDbInfoEigenschap info)
		{
			Info = info;

			var aoIdHashCode = Info.Record.AlgObjectId.GetHashCode();
			var eigenschapItemIdHashCode = Info.Record.EigenschapItemId.GetHashCode();

			// XOR of the two hashes. Swapping the two ids gives the same hash, so Equals is what
			// separates such keys.
			hashCode = (aoIdHashCode ^ eigenschapItemIdHashCode);
		}

        // Equals methode met de 2 velden in de sleutel

		public override bool Equals(Object obj)
		{
		    // Any other type, and null, compare as not equal.
		    if (!(obj is AldeRenHashKeyEigenschap))
				return false;

		    var ehashKey = (AldeRenHashKeyEigenschap)obj;
		    var record = ehashKey.Info.Record;
            return record.AlgObjectId == Info.Record.AlgObjectId &&
			       record.EigenschapItemId == Info.Record.EigenschapItemId;
		}

		public override int GetHashCode()
		{
			return hashCode;
		}
	}

	/// <summary>
	/// Opdracht database 'bestaat eigenschap' tbv
	/// de onderstromen.
	/// 
	/// De opdracht is op moment van bouwen gebaseerd op een
	/// economische werkwijze en e.e.a. o.b.v.
	/// de datastructuren bekend bij de memory database.
	/// 
	/// Deze opdracht is ontstaan uit de verwerking van de clientside
	/// functie |ElteLin|AldeRenOnderObject.BestaatAlgObjectEigenschap.
	/// De clientside functie heeft bij ontwikkeling een spin-off
	/// gehad nl. |ElteLin|AldeRenKluis.BestaatDoorUserEigenschapItem|
	/// die zelf geen datastroom dingen te zien krijgt.
	/// 
	/// Voor de daarna gevolgde gedachtegang/werkwijze zie verder
	/// commentaar bij de clientside functies genoemd bij Opdrachten.
	/// 
	/// Voorbeeld:
	/// Het kan soms zinvol zijn (in het kader van de redundantie) enkele
	/// basis eigenschappen van de tabel 'gme_gemeente' met een default waarde
	/// toe te voegen. Zoals hieronder gedemonstreerd.
	/// |opdracht > testbepaaleigenschappenvantabelmetforcedynstrom
	///   |l=object|t=gme_gemeente|n=GME_Utrecht
	///   |l=D|t=E_Versie|n=VersieOpHeden
	///   |l=D|t=E_OwGGT|n=HSD
	///   |l=D|t=E_OwAfhKse|n=HSD
	///</summary>
	internal class AldeRenOpdrachtBestaatEigenschap : DhDbOpdrachtBestaat
	{
		/// <summary>
		/// When InFysiekeDb is true the memory lookup is skipped and the check goes straight to
		/// disk.
		/// </summary>
		private Guid AlgObjectId;
		private Guid EigenschapItemId;
		private bool InFysiekeDb;
		
		internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

		internal AldeRenOpdrachtBestaatEigenschap(Guid objectId, Guid eigenschapItemId, bool forceer, bool InFysiekeDb, byte niveau)
		{
			AlgObjectId = objectId;
			EigenschapItemId = eigenschapItemId;
			mForce = forceer;
			mActieDbpNivo = niveau;
		    this.InFysiekeDb = InFysiekeDb;

            DhDbLog.LogTrace("OPDRBESTAATEIGENSCHAP_CTOR_ALGEMEEN", TraceLevelFysDb, 
			                 $"{"Maak DB-opdracht:"}BEST-EIG,Id={objectId}|{eigenschapItemId},Force={forceer},Nivo={niveau},InFDB={InFysiekeDb}");
			TraceLevelFysDb = DhDbLogSeverity.Opdrachten;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogAssert(Db != null, "OPDRBESTAATEIGENSCHAP_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATEIGENSCHAP_BEWERKDB_MEMDBISNULL");

		    var dbpManager = (DhDbMemDbpManager)IMemDbpManager;
		    bool resultaat = false;
            
		    bool gevonden = false;
            // SPEED: 10-12-2007 Zoek alleen in de memory db als er niet op disk gekeken moet worden
		    if (!InFysiekeDb)
		    {
			    // gevonden tells whether the memory database knows this property at all, whether
			    // it is present or not.
			    var locatieInfo = dbpManager.EigenschapSet.BestaatDoorUser(AlgObjectId, EigenschapItemId, out gevonden);
			    if (gevonden)
			    {
				    // A memory hit counts only when the property is in the default level. When
				    // gevonden is true, disk is not consulted.
				    resultaat = locatieInfo.InDefaultNivo;
				    if ( resultaat )
				    {
					    Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
				    }
			    }
			}
            // Reached on a memory miss, or always when InFysiekeDb is true.
            if (!gevonden)
            {
                bool multiPartitieDb = dbpManager.IsMultiPartitieDb;
                DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);				
				var cmd = Db.GetReuseDbCommand(eDhDbReuseDbCommand.EIG_BEST);


				// Indien reuse commando niet aanwezig dan base query 
				bool reuse = cmd == null;
				try
				{
					bool voldoetAanVoorwaarde = true;
				    Guid dbAoId;
				    Guid dbItemId = Guid.Empty;
					// In a multi-partition database the public ids are first translated to table
					// ids. If either one cannot be resolved, no query runs and resultaat stays
					// false.
					if ( multiPartitieDb )
					{
					    // Alleen opzoeken van de Id ivm evt. multi-partitie databases
						dbAoId = dbpManager.AlgObjectSet.GetTidAdhvId(AlgObjectId, out voldoetAanVoorwaarde);
						if (voldoetAanVoorwaarde)
						{
						    // The item is only looked up when the object was resolved.
						    dbItemId = dbpManager.ItemSet.GetTidAdhvId(EigenschapItemId, out voldoetAanVoorwaarde);
						}
					}
					else
					{
					    dbAoId = AlgObjectId;
						dbItemId = EigenschapItemId;
					}

					if ( voldoetAanVoorwaarde )
					{
						int veldIndex = 0;

						// Indien reuse commando niet aanwezig deze initialiseren met squery
						if (reuse)
						{
							// In a multi-partition database the property table has two leading
							// columns, so the id columns shift from indexes 0 and 1 to indexes 2
							// and 3.
							int suffIndex = multiPartitieDb?2:0;
							int eigenIndex = multiPartitieDb?3:1;
						    
							var tabel = DhDbDataManager.DataModel().Tabellen[6];  //Tabel Eigenschap
							var veldAoId = tabel.Velden[suffIndex];
							var veldEigenschapItemId = tabel.Velden[eigenIndex];

                            var veldenLijst = new System.Collections.Generic.List<DhDbVeld>();
							veldenLijst.Add(veldAoId);
							veldenLijst.Add(veldEigenschapItemId);

							
							string query = "SELECT COUNT (*) FROM " + tabel.Naam +
							               " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(veldenLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

							cmd = Db.CreateDbCommand();
							cmd.CommandText = query;

							object aoId = DhDbDataManager.GuidToObject(dbAoId, false, "BEST-EIG-AoId");
							object item = DhDbDataManager.GuidToObject(dbItemId, false, "BEST-EIG-ItemId");
							DhDbSqlBouwer.ParameterToevoegen(cmd, veldAoId, aoId);
							DhDbSqlBouwer.ParameterToevoegen(cmd, veldEigenschapItemId, item);
						}
						else
						{
							// A cached command already holds its query and parameters. Only the
							// values are set, by position, starting at veldIndex 0, in the order
							// of the object id and then the item id.
							DhDbSqlBouwer.ParameterZettenGuid(cmd, ref veldIndex, dbAoId, false, "BEST-AO-AoId");
							DhDbSqlBouwer.ParameterZettenGuid(cmd, ref veldIndex, dbItemId, false, "BEST-AO-ItemId");
						}

						resultaat = BewerkDatabaseMetSql(Db, dbpManager.DBPartitie, cmd) > 0;

						if ( resultaat ) Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);

						// Parameter values are cleared before the command is kept, so a later call
						// can't run with stale ids.
						AldeRenOpdracht.WisParameters(cmd);
						if (reuse)
						{
							Db.SetReuseDbCommand(eDhDbReuseDbCommand.EIG_BEST, cmd);
						}
					}
				}
				catch (Exception ex)
				{
					// On failure the new command is disposed and all cached commands are dropped,
					// so the next call rebuilds them. On success the command is not disposed,
					// because it stays cached.
					if (reuse) AldeRenOpdracht.DisposeCommand(cmd);
					Db.DisposeAlleReusableDbCommands();
					throw new DhDbException("OPDRBESTAATEIGENSCHAP_BEWERKDB_FAAL", DhDbLogSeverity.Ernstig,
						"Uitvoering opdracht bestaat-eigenschap faalt", ex);
				}
			}

			// Also reached when the multi-partition lookup failed, with resultaat false.
			UpdateCurDbNivo(resultaat, mForce, DhDbFunctie.BestaatPerSleutel);
		}
	}
}
