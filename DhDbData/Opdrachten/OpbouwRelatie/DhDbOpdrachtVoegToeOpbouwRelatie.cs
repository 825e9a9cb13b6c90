/*
 * Inserts one opbouwrelatie row into the database and then adds it to the in-memory set. The
 * in-memory set first verifies the record. A multi-partition database stores Tid values, looked up
 * from the ids through the object and item sets, while other databases store the ids themselves. A
 * cached INSERT command is reused when present; otherwise one is built and cached after success.
 * On failure, the commands are disposed and a DhDbException skips the in-memory add and the level
 * update.
 */
using System;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.OpbouwRelatie
{
  internal class DhDbOpdrachtVoegToeOpbouwRelatie : AldeRenOpdrachtVoegToe
  {
    /// <summary>
    /// The caller's record, used both for the SQL values and for the later in-memory add.
    /// </summary>
    private DhDbOpbouwRelatie Record;

    internal DhDbOpdrachtVoegToeOpbouwRelatie(DhDbOpbouwRelatie o,byte niveau = 0)
    {
      Record = o;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRVOEGTOEOPBREL_CTOR_ALGEMEEN",TraceLevelFysDb,"Maak DB-opdracht:VOTO-OR,id="+o.BovenObjectId.ToString()+"|"+o.OpbouwItemId.ToString()+"|"+o.OnderBouwobjectId.ToString()+",Nivo="+niveau.ToString());
      // The constructor trace above used the earlier level; Debug applies to later traces.
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db,IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,"OPDRVOEGTOEOPBREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,"OPDRVOEGTOEOPBREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager mdb = (DhDbMemDbpManager)IMemDbpManager;
      bool multipartitie = mdb.IsMultiPartitieDb;
  
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
      // Runs before any SQL, so a rejected record never reaches the database.
      mdb.OpbouwRelatieSet.VerifieerVoegToeDoorUser(Record,true);

      DbCommand dbc = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OR_VOTO);
      bool gencmd = (dbc==null);
      try
      {
        Guid trBovenObjectId,trOpbouwItemId,trOnderBouwobjectId;
        
        // Unlike the delete command, which walks record links, this looks each Tid up by id: both
        // objects through AlgObjectSet and the item through ItemSet.
        if (multipartitie)
        {
          trBovenObjectId = mdb.AlgObjectSet.GetTidAdhvId(Record.BovenObjectId);
          trOpbouwItemId = mdb.ItemSet.GetTidAdhvId(Record.OpbouwItemId);
          trOnderBouwobjectId = mdb.AlgObjectSet.GetTidAdhvId(Record.OnderBouwobjectId);
        }
        else
        {
          trBovenObjectId = Record.BovenObjectId;
          trOpbouwItemId = Record.OpbouwItemId;
          trOnderBouwobjectId = Record.OnderBouwobjectId;
        }
    
        // Building happens only when the cache had no OR_VOTO command.
        if (gencmd)
        {
          DhDbTabel tab = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwRelatie];

          int i2,i3,i4;
          if (multipartitie)
          {
            i2=AldeRenOpbouwRelatieRec.VEIDX_PARTBOVENOBJECTID;
            i3=AldeRenOpbouwRelatieRec.VEIDX_PARTOPBOUWITEMID;
            i4=AldeRenOpbouwRelatieRec.VEIDX_PARTONDERBOUWOBJECTID;
          }
          else
          {
            i2=AldeRenOpbouwRelatieRec.VEIDX_BOVENOBJECTID;
            i3=AldeRenOpbouwRelatieRec.VEIDX_OPBOUWITEMID;
            i4=AldeRenOpbouwRelatieRec.VEIDX_ONDERBOUWOBJECTID;
          }

          DhDbVeld v2 = tab.Velden[i2];
          DhDbVeld v3 = tab.Velden[i3];
          DhDbVeld v4 = tab.Velden[i4];
          DhDbVeld v5 = tab.Velden[AldeRenOpbouwRelatieRec.VEIDX_ISDEFAULT];
          DhDbVeld v6 = tab.Velden[AldeRenOpbouwRelatieRec.VEIDX_VOLGORDENR];
    
          string s;
  
          System.Collections.Generic.List<DhDbVeld> lijst = new System.Collections.Generic.List<DhDbVeld>();
          lijst.Add(v2);
          lijst.Add(v3);
          lijst.Add(v4);
          lijst.Add(v5);
          lijst.Add(v6);
    
          // The column list and the parameter list are built from the same lijst, so the values
          // line up with their columns.
          s = "INSERT INTO "+tab.Naam+" (" +
            DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.KommaGescheiden)+") VALUES ("+
            DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.KommaGescheidenParameter)+")";
          dbc = Db.CreateDbCommand();
          dbc.CommandText = s;
    
          object oBovenObjId = DhDbDataManager.GuidToObject(trBovenObjectId,false,"VOTO-OR-BovenId");
          object oOpbItemId = DhDbDataManager.GuidToObject(trOpbouwItemId,false,"VOTO-OR-ItemId");
          object oOnderBouwObjId = DhDbDataManager.GuidToObject(trOnderBouwobjectId,false,"VOTO-OR-OnderId");

          // Added in lijst order, which the reuse branch repeats.
          DhDbSqlBouwer.ParameterToevoegen(dbc,v2,oBovenObjId);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v3,oOpbItemId);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v4,oOnderBouwObjId);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v5,Record.IsDefault);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v6,Record.VolgordeNr);
        }
        else
        {
          // The values are refilled by position: the three Guids first, then IsDefault and
          // VolgordeNr, matching the build order.
          int idx=0;
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,trBovenObjectId,false,"VOTO-OR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,trOpbouwItemId,false,"VOTO-OR-ItemId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,trOnderBouwobjectId,false,"VOTO-OR-OnderId");
          DhDbSqlBouwer.ParameterZetten(dbc,ref idx,Record.IsDefault);
          DhDbSqlBouwer.ParameterZetten(dbc,ref idx,Record.VolgordeNr);
        }

        AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(Db,mdb.DBPartitie,dbc);
  
        // Wiped after each run, whether the command was built here or reused.
        AldeRenOpdracht.WisParameters(dbc);
        if (gencmd)
        {
          // Only a newly built command is handed to the cache.
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OR_VOTO,dbc);
        }
      }
      catch (Exception ex)
      {
        if (gencmd)
        {
          // A command taken from the cache is left to DisposeAlleReusableDbCommands instead.
          AldeRenOpdracht.DisposeCommand(dbc);
        }
        Db.DisposeAlleReusableDbCommands();
        throw new DhDbException("OPDRVOEGTOEOPBREL_BEWERKDB_FAAL",DhDbLogSeverity.Major,"Uitvoering opdracht voegtoe-opbouwrelatie faalt",ex);
      }

      mdb.OpbouwRelatieSet.VoegToeDoorUser(Record);
    
      // The in-memory add just before this runs only once the database insert has succeeded.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
