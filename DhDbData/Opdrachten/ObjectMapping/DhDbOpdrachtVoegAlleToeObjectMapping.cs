/*
 * Provides the database commands for the object mapping table, whose rows link a main object id, a
 * main property item id and a mapped object id. The commands are a bulk insert of every mapping in
 * DhDbObjectMappingSet.DHash, a single insert, an existence count, a filtered list read and a
 * delete. Each BewerkDatabase looks up the same three fields in the data model and builds
 * parameterized SQL with DhDbSqlBouwer. It runs that SQL on a fresh DbCommand that is disposed in
 * finally, wraps failures in a DhDbException and ends with UpdateCurDbNivo. The list read keys its
 * rows by DhDbHashKeyObjectMapping, so repeated triples collapse into one info object, and its
 * Beeindig must run after BewerkDatabase to turn that dictionary into InfoLijst.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Collections.Generic;

using DorviNo;
using ValleZa;
using LorsaLin;

using DhDbData.MemoryDb;
using DhDbData.Info;

namespace DhDbData.Opdrachten.ObjectMapping
{
  /// <summary>
  /// De DB-opdracht om alle objectmapping toe te voegen.
  /// </summary>
  internal class DhDbOpdrachtVoegAlleToeObjectMapping : AldeRenOpdrachtVoegToe
  {
    /// <summary>
    /// Class constructor
    /// </summary>
    internal DhDbOpdrachtVoegAlleToeObjectMapping()
    {
      // The bulk insert fixes its action level at 0, whereas the other commands in this file take
      // their level from a constructor argument.
      mActieDbpNivo = 0;
    }

    /// <summary>
    /// Pas de opdracht toe in de database.
    /// </summary>
    /// <param name="db">De database die gewijzigd moet worden.</param>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      // With no mappings in memory, no command is created and nothing is logged, but the current
      // level is still updated the same way as after a successful run.
      if (DhDbObjectMappingSet.DHash.Count == 0)
      {
        UpdateCurDbNivo(DhDbFunctie.Geen);
        return;
      }
      DhDbLog.LogTrace("OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_START", DhDbLogSeverity.Information, "Start ObjectMappings naar DB schrijven");

      // These asserts come after the empty-set return, so db and IMemDbpManager are not checked
      // when there is nothing to write.
      DhDbLog.LogAssert(db != null, "OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_MEMDBISNULL");

      // De tabel waarop de operatie wordt uitgevoerd.
      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      // The three field objects are picked by their enum positions in the object mapping table and
      // serve both the SQL text and the parameters, so column names and parameter names come from
      // one source.
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      List<DhDbVeld> Opsomming = new List<DhDbVeld>();
      Opsomming.Add(HafVeld); Opsomming.Add(HoifVeld); Opsomming.Add(MafVeld);

      // One INSERT text is built once, with the three column names and the matching parameter list
      // from KommaGescheidenParameter, and the same command is then run once per mapping.
      string Sql = "INSERT INTO " + Tabel.Naam + " (" + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.KommaGescheiden) +
                   ") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.KommaGescheidenParameter) + ")";

      DbCommand DbCmd = null;
      try
      {
        DbCmd = db.CreateDbCommand();
        DbCmd.CommandText = Sql;
        
        // Parameters are added without values in the order HoofdAlgObjectId,
        // HoofdEigenschapItemId, MapAlgObjectId, and the loop fills them by index 0, 1 and 2, so
        // this order and those indexes must stay aligned.
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HafVeld);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HoifVeld);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, MafVeld);

        int NumObjectMappings = 0;
        int NumRijen = 0;
        foreach (KeyValuePair<DhDbObjectMappingKeyRec, DhDbObjectMappingRec> Pair in DhDbObjectMappingSet.DHash)
        {
          DhDbObjectMappingRec ObjMapRec = Pair.Value;
          // Only the parameter values change per record; they are assigned straight from the
          // record, while the single-insert command passes its ids through GuidToObject first.
          DbCmd.Parameters[0].Value = ObjMapRec.HoofdAlgObjectId;
          DbCmd.Parameters[1].Value = ObjMapRec.HoofdEigenschapItemId;
          DbCmd.Parameters[2].Value = ObjMapRec.MapAlgObjectId;

          // QueryNietLees returns the affected row count, which is summed so the check after the
          // loop can compare it with the number of mappings sent.
          int NumLocalRows = db.QueryNietLees(DbCmd);
          NumObjectMappings++;
          NumRijen += NumLocalRows;
        }
        DhDbLog.LogTrace("OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_END", DhDbLogSeverity.Information, "Klaar ObjectMappings: #" + NumObjectMappings);
        // Each INSERT is expected to add exactly one row, so three mappings should give
        // NumObjectMappings 3 and NumRijen 3.
        DhDbLog.LogAssert(NumObjectMappings == NumRijen, "OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_AANT");
      }
      catch (Exception Exc)
      {
        // An exception from building the command or from any single record part-way through the
        // loop is rethrown as DhDbException with the original as inner exception; rows inserted
        // before the failure are not undone in this method.
        throw new DhDbException("OPDRVOEGALLETOEOBJECTMAPPING_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht voegalletoe-objectmapping faalt", Exc);
      }
      finally
      {
        // DbCmd can still be null here if CreateDbCommand threw.
        AldeRenOpdracht.DisposeCommand(DbCmd);
      }

      // The level update is reached only when the try block completed without an exception.
      UpdateCurDbNivo(DhDbFunctie.Geen);
    }
  }

  /// <summary>
  /// De key van de hashtable om de info over de objectmappings op te slaan en er snel toegang toe te hebben.
  /// </summary>
  internal class DhDbHashKeyObjectMapping
  {
    /// <summary>
    /// De info over de objectmapping
    /// </summary>
    internal DhDbInfoObjectMapping Info;

    /// <summary>
    /// De waarde die uit de key wordt berekend.
    /// </summary>
    private Int32 hashCode;

    /// <summary>
    /// Maak een object met de informatie over de objectmapping
    /// </summary>
    /// <param name="o">Het te onthouden object</param>
    internal DhDbHashKeyObjectMapping(DhDbInfoObjectMapping o)
    {
      // The hash is computed once, here, from the record's three ids, while Equals reads them
      // again on each call, so the record's ids must not change while this key is in a dictionary.
      Info = o;

      int hafHash = Info.Record.HoofdAlgObjectId.GetHashCode();
      int hoifHash = Info.Record.HoofdEigenschapItemId.GetHashCode();
      int mafHash = Info.Record.MapAlgObjectId.GetHashCode();
      // XOR of the three id hashes means two keys with the same three ids always get the same
      // hash, as Equals requires; the order of combining does not matter.
      hashCode = hafHash ^ hoifHash ^ mafHash;
    }

    public override bool Equals(Object obj)
    {
      bool e = false;

      // Null or any object that is not a DhDbHashKeyObjectMapping compares unequal; otherwise all
      // three ids must match.
      if (obj is DhDbHashKeyObjectMapping)
      {
        DhDbObjectMapping ObjMapOth = ((DhDbHashKeyObjectMapping)obj).Info.Record;
        e = (ObjMapOth.HoofdAlgObjectId == Info.Record.HoofdAlgObjectId) &&
              (ObjMapOth.HoofdEigenschapItemId == Info.Record.HoofdEigenschapItemId) &&
              (ObjMapOth.MapAlgObjectId == Info.Record.MapAlgObjectId);
      }
      return e;
    }

    /// <summary>
    /// Geef de HashCode van het object
    /// </summary>
    /// <returns>De hashcode</returns>
    public override Int32 GetHashCode()
    {
      return this.hashCode;
    }

  }

  /// <summary>
  /// De DB-opdracht die de vraag afhandelt of er een objectmapping bestaat
  /// </summary>
  internal class DhDbOpdrachtBestaatObjectMapping : DhDbOpdrachtBestaat
  {
    /// <summary>
    /// De te gebruiken criteria
    /// </summary>
    private Guid hoofdObjectId;
    private Guid hoofdEigenschapItemId;
    private Guid mapObjectId;

    /// <summary>
    /// Info receives location information only when the count finds at least one matching row.
    /// </summary>
    internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

    /// <summary>
    /// Class constructor
    /// </summary>
    internal DhDbOpdrachtBestaatObjectMapping(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, bool forceer, byte niveau)
    {
      this.hoofdObjectId = hoofdObjectId;
      this.hoofdEigenschapItemId = hoofdEigenschapItemId;
      this.mapObjectId = mapObjectId;
      
      mForce = forceer;
      mActieDbpNivo = niveau;

      // This trace uses TraceLevelFysDb as it stands before the next line sets it to Detail.
      DhDbLog.LogTrace("OPDRBESTAATOBJECTMAPPING_CTOR_ALGEMEEN", DhDbOpdrachtBestaat.TraceLevelFysDb, "Maak DB-opdracht:BEST-OMAP,id=" + hoofdObjectId.ToString() + "|" + hoofdEigenschapItemId.ToString() + "|" + mapObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Detail;
    }

    /// <summary>
    /// Informeer de database over de vraag 
    /// </summary>
    /// <param name="db">De te raadplegen database</param>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRBESTAATOBJECTMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATOBJECTMAPPING_BEWERKDB_MEMDBISNULL");

      // De tabel + velden waarop het schema gebaseerd is
      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      List<DhDbVeld> Opsomming = new List<DhDbVeld>();
      Opsomming.Add(HafVeld); Opsomming.Add(HoifVeld); Opsomming.Add(MafVeld);

      // The WHERE clause ANDs all three fields with parameters, so existence means an exact match
      // on the full triple; unlike the list read, no criterion is treated as a wildcard.
      string Sql = "SELECT COUNT (*) FROM " + Tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

      DbCommand DbCmd = null;
      bool Found = false;
      try
      {
        // The Guids are converted before the command is created, so a conversion failure leaves
        // DbCmd null when finally runs.
        object CrtM = DhDbDataManager.GuidToObject(hoofdObjectId, false, "BEST-OMAP-HOId");
        object CrtV = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "BEST-OMAP-HItemId");
        object CrtC = DhDbDataManager.GuidToObject(mapObjectId, false, "BEST-OMAP-MOId");
        DbCmd = db.CreateDbCommand();
        DbCmd.CommandText = Sql;
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HafVeld, CrtM);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HoifVeld, CrtV);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, MafVeld, CrtC);

        // The manager is cast to DhDbMemDbpManager to reach its partition; any count above zero
        // means found, so two matching rows give the same result as one.
        Found = DhDbOpdrachtBestaat.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, DbCmd) > 0;
        if (Found)
        {
          Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
        }
      }
      catch (Exception Exc)
      {
        throw new DorviNo.DhDbException("OPDRBESTAATOBJECTMAPPING_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht bestaat-objectmapping faalt", Exc);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(DbCmd);
      }

      // Found and mForce are passed to the level update together with the existence-read function.
      UpdateCurDbNivo(Found, mForce, DhDbFunctie.ObjMapBestLees);
    }
  }

  /// <summary>
  /// De DB-opdracht om alle objectmapping in de DB waarvan het hoofdobject gespecificeerd is terug te geven middels een lijst 
  /// van info-objecten waarvan de inhoud overeenkomt.
  /// </summary>
  internal class DhDbOpdrachtLeesLijstObjectMapping : AldeRenOpdrachtLeesLijst
  {
    /// <summary>
    /// De te gebruiken criteria
    /// </summary>
    private Guid hoofdObjectId;
    private Guid hoofdEigenschapItemId;
    private Guid mapObjectId;

    /// <summary>
    /// De onveranderlijke gevonden resultaten 
    /// </summary>
    internal List<DhDbInfoObjectMapping> InfoLijst;

    /// <summary>
    /// DHash gathers the rows of one run keyed by their three ids, so rows with the same triple end
    /// up as a single info object.
    /// </summary>
    private Dictionary<DhDbHashKeyObjectMapping, DhDbInfoObjectMapping> DHash = new Dictionary<DhDbHashKeyObjectMapping, DhDbInfoObjectMapping>();

    /// <summary>
    /// Class constructor
    /// </summary>
    internal DhDbOpdrachtLeesLijstObjectMapping(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, byte niveau)
    {
      this.hoofdObjectId = hoofdObjectId;
      this.hoofdEigenschapItemId = hoofdEigenschapItemId;
      this.mapObjectId = mapObjectId;

      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRLEESLIJSTOBJECTMAPPING_CTOR_ALGEMEEN", AldeRenOpdrachtLeesLijst.TraceLevelFysDb, "Maak DB-opdracht:LELY-OMAP,id=" + hoofdObjectId.ToString() + "|" + hoofdEigenschapItemId.ToString() + "|" + mapObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Detail;
    }

    /// <summary>
    /// Beeindig copies the values of DHash into a new list sized to DHash.Count; it depends on
    /// BewerkDatabase having filled DHash first, and yields an empty list when no rows were read.
    /// </summary>
    internal override void Beeindig()
    {
      // Maak de lijst met records 
      InfoLijst = new List<DhDbInfoObjectMapping>(DHash.Count);
      foreach (KeyValuePair<DhDbHashKeyObjectMapping, DhDbInfoObjectMapping> Pair in DHash)
      {
        DhDbInfoObjectMapping Info = Pair.Value;
        InfoLijst.Add(Info);
      }
    }

    /// <summary>
    /// Voer de query uit  
    /// </summary>
    /// <param name="db">De bij deze opdracht horende database</param>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTOBJECTMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTOBJECTMAPPING_BEWERKDB_MEMDBISNULL");

      // De tabel + velden waarop het schema gebaseerd is
      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      // MaakQuery and the parameter steps below both test each criterion against WildCardGuid, so
      // the SQL placeholders and the added parameters match one to one; a change to one side must
      // be made on the other as well.
      string Sql = MaakQuery();
      DbCommand DbCmd = null;
      try
      {

        DbCmd = db.CreateDbCommand();
        DbCmd.CommandText = Sql;
        // A criterion equal to WildCardGuid adds no parameter; for example hoofdObjectId set with
        // the other two as wildcard gives a single parameter, for the HoofdAlgObjectId field.
        if (hoofdObjectId != DhDbDataManager.WildCardGuid)
        {
          object CrtM = DhDbDataManager.GuidToObject(hoofdObjectId, false, "LELY-OMAP-HOId");
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, HafVeld, CrtM);
        }

        if (hoofdEigenschapItemId != DhDbDataManager.WildCardGuid)
        {
          {
            object CrtV = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "LELY-OMAP-HItemId");
            DhDbSqlBouwer.ParameterToevoegen(DbCmd, HoifVeld, CrtV);
          }
        }

        if (mapObjectId != DhDbDataManager.WildCardGuid)
        {
          object CrtC = DhDbDataManager.GuidToObject(mapObjectId, false, "LELY-OMAP-MOId");
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, MafVeld, CrtC);
        }

        // Voer de query uit
        List<object[]> VeldenLijst =
          AldeRenOpdrachtLeesLijst.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, DbCmd, 3, -1, -1);

        for (int i = 0; i < VeldenLijst.Count; i++)
        {
          // Each row array becomes a fresh info object with its own new location info.
          DhDbInfoObjectMapping Info = VeldenArrayNaarInfoObject(VeldenLijst[i]);
          DhDbHashKeyObjectMapping key = new DhDbHashKeyObjectMapping(Info);

          DhDbInfoObjectMapping TestInfo;
          // TryGetValue leaves TestInfo null when the triple is new, in which case the new info is
          // stored; otherwise the row is folded into the info already held.
          DHash.TryGetValue(key, out TestInfo);

          if (TestInfo == null)
          {
            DHash.Add(key, Info);
          }
          else
          {
            Info = TestInfo;
          }
          // Location info is updated for every row, duplicates included, always with force true,
          // so a triple returned twice gets two updates on the same location info.
          Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
        }

        // De DbCommand kan niet in de reuse-list worden geplaatst omdat de opdracht onvoldoende generiek is.
      }
      catch (Exception Exc)
      {
        throw new DorviNo.DhDbException("OPDRLEESLIJSTOBJECTMAPPING_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht leeslijst-objectmapping faalt", Exc);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(DbCmd);
      }

      // The level update is reached only when the read did not throw.
      UpdateCurDbNivo(DhDbFunctie.ObjMapLeesLijst);
    }

    /// <summary>
    /// Vul het object met data uit de resultaatset van een sql-opdracht die als parameter is gegeven.
    /// </summary>
    /// <param name="velden">De lijst met velden waaruit gekozen kan worden</param>
    /// <returns>Het te vullen infoObject.</returns>
    private static DhDbInfoObjectMapping VeldenArrayNaarInfoObject(object[] velden)
    {

      DhDbLog.LogAssert(velden != null, "OPDRLEESLIJSTOBJECTMAPPING_VA2IO_VELDENISNULL");

      DhDbInfoObjectMapping Info = new DhDbInfoObjectMapping();

      DhDbLog.LogAssert(false, "OPDRLEESLIJSTOBJECTMAPPING_VA2IO_CLANTUSEF");

      // Bepaalde velden selecteren voor opname in het record
      DhDbObjectMapping Rec = new DhDbObjectMapping();
      // The row array is indexed by the DhDbTabelObjectMapping enum values, which relies on SELECT
      // * returning the columns in the table's field order.
      Rec.HoofdAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId]);
      Rec.HoofdEigenschapItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId]);
      Rec.MapAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelObjectMapping.MapAlgObjectId]);

      Info.Record = Rec;

      // Opslag van de specifieke locatie-informatie van deze rij
      Info.LocatieInfo = new DhDbLocatieInfo();

      return Info;
    }

    /// <summary>
    /// Maak de sql-query aan.
    /// </summary>
    /// <returns>De opdracht in een string</returns>
    private string MaakQuery()
    {
      // De tabel + velden waarop het schema gebaseerd is
      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      // Each condition is written as the field name, =@, then the field name again; for example
      // with hoofdObjectId and mapObjectId set and the item id a wildcard, two conditions are
      // joined by AND, and with all three as wildcard no WHERE is added and the whole table is
      // read.
      StringBuilder Sql = new StringBuilder("SELECT * FROM " + Tabel.Naam);
      StringBuilder Where = new StringBuilder();
      // De criterium-delen
      if (hoofdObjectId != DhDbDataManager.WildCardGuid)
      {
        Where.Append(HafVeld.Naam + "=@" + HafVeld.Naam);
      }

      if (hoofdEigenschapItemId != DhDbDataManager.WildCardGuid)
      {
        {
          // AND is inserted only when an earlier condition is already present, so the first
          // condition never gets a leading AND.
          if (Where.Length != 0)
          {
            Where.Append(" AND ");
          }
          Where.Append(HoifVeld.Naam + "=@" + HoifVeld.Naam);
        }
      }

      if (mapObjectId != DhDbDataManager.WildCardGuid)
      {
        if (Where.Length != 0)
        {
          Where.Append(" AND ");
        }
        Where.Append(MafVeld.Naam + "=@" + MafVeld.Naam);
      }

      if (Where.Length != 0)
      {
        Sql.Append(" WHERE " + Where.ToString());
      }

      Sql.Append(";");

      return Sql.ToString();
    }
  }

  /// <summary>
  /// De DB-opdracht om de objectmapping te verwijderen die is genoemd
  /// </summary>
  internal class DhDbOpdrachtVerwijderObjectMapping : AldeRenOpdrachtVerwijder
  {
    /// <summary>
    /// De te verwijderen objectmapping
    /// </summary>
    private Guid hoofdObjectId;
    private Guid hoofdEigenschapItemId;
    private Guid mapObjectId;

    /// <summary>
    /// Class constructor
    /// </summary>
    internal DhDbOpdrachtVerwijderObjectMapping(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, byte niveau)
    {
      this.hoofdObjectId = hoofdObjectId;
      this.hoofdEigenschapItemId = hoofdEigenschapItemId;
      this.mapObjectId = mapObjectId;
     
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRVERWIJDEROBJECTMAPPING_CTOR_ALGEMEEN", AldeRenOpdrachtVerwijder.TraceLevelFysDb, "Maak DB-opdracht:VERW-OMAP,id=" + hoofdObjectId.ToString() + "|" + hoofdEigenschapItemId.ToString() + "|" + mapObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// Voer de opdracht uit op de DB.
    /// </summary>
    /// <param name="db">De database die gewijzigd moet worden.</param>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVERWIJDEROBJECTMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDEROBJECTMAPPING_BEWERKDB_MEMDBISNULL");

      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      List<DhDbVeld> Opsomming = new List<DhDbVeld>();
      Opsomming.Add(HafVeld); Opsomming.Add(HoifVeld); Opsomming.Add(MafVeld);

      // The delete matches all three ids exactly; wildcards are not handled in this command.
      string Sql = "DELETE FROM " + Tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

      DbCommand DbCmd = null;
      try
      {
        object CrtM = DhDbDataManager.GuidToObject(hoofdObjectId, false, "VERW-OMAP-HOId");
        object CrtV = DhDbDataManager.GuidToObject(hoofdEigenschapItemId, false, "VERW-OMAP-HItemId");
        object CrtC = DhDbDataManager.GuidToObject(mapObjectId, false, "VERW-OMAP-MOId");
        DbCmd = db.CreateDbCommand();
        DbCmd.CommandText = Sql;
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HafVeld, CrtM);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HoifVeld, CrtV);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, MafVeld, CrtC);

        AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, DbCmd, 1);

      }
      catch (Exception Exc)
      {
        throw new DorviNo.DhDbException("OPDRVERWIJDEROBJECTMAPPING_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht verwijder-objectmapping faalt", Exc);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(DbCmd);
      }

      UpdateCurDbNivo(DhDbFunctie.ObjMapVerwijder);
    }
  }

  /// <summary>
  /// De DB-opdracht om een objectmapping toe te voegen.
  /// </summary>
  internal class DhDbOpdrachtVoegToeObjectMapping : AldeRenOpdrachtVoegToe
  {
    /// <summary>
    /// De objectmapping die moet worden toegevoegd.
    /// </summary>
    private DhDbObjectMapping record;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="o">De toe te voegen objectmapping</param>
    internal DhDbOpdrachtVoegToeObjectMapping(DhDbObjectMapping o, byte niveau)
    {
      // o must not be null, since the trace below reads its three ids.
      record = o;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRVOEGTOEOBJECTMAPPING_CTOR_ALGEMEEN", AldeRenOpdrachtVoegToe.TraceLevelFysDb, "Maak DB-opdracht:VOTO-OMAP,id=" + o.HoofdAlgObjectId.ToString() + "|" + o.HoofdEigenschapItemId.ToString() + "|" + o.MapAlgObjectId.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// Voer de opdracht uit op de DB.
    /// </summary>
    /// <param name="db">De database die gewijzigd moet worden.</param>
    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null, "OPDRVOEGTOEOBJECTMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEOBJECTMAPPING_BEWERKDB_MEMDBISNULL");

      DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.ObjectMapping];
      DhDbVeld HafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdAlgObjectId];
      DhDbVeld HoifVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.HoofdEigenschapItemId];
      DhDbVeld MafVeld = Tabel.Velden[(int)DhDbTabelObjectMapping.MapAlgObjectId];

      List<DhDbVeld> Opsomming = new List<DhDbVeld>();
      Opsomming.Add(HafVeld); Opsomming.Add(HoifVeld); Opsomming.Add(MafVeld);

      string Sql = "INSERT INTO " + Tabel.Naam + " (" + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.KommaGescheiden) + 
                                                  ") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.KommaGescheidenParameter) + ")";

      DbCommand DbCmd = null;
      try
      {
        // Each id goes through GuidToObject before being bound, and the insert itself runs through
        // the shared helper against the manager's partition.
        object Ha = DhDbDataManager.GuidToObject(record.HoofdAlgObjectId, false, "VOTO-OMAP-HAoId");
        object Hv = DhDbDataManager.GuidToObject(record.HoofdEigenschapItemId, false, "VOTO-OMAP-HItemId");
        object Ht = DhDbDataManager.GuidToObject(record.MapAlgObjectId, false, "VOTO-OMAP-MAoId");
        DbCmd = db.CreateDbCommand();
        DbCmd.CommandText = Sql;
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HafVeld, Ha);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, HoifVeld, Hv);
        DhDbSqlBouwer.ParameterToevoegen(DbCmd, MafVeld, Ht);
        
        AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, DbCmd);
      }
      catch (Exception Exc)
      {
        throw new DorviNo.DhDbException("OPDRVOEGTOEOBJECTMAPPING_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht voegtoe-objectmapping faalt", Exc);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(DbCmd);
      }

      UpdateCurDbNivo(DhDbFunctie.Geen);
    }
  }
}
