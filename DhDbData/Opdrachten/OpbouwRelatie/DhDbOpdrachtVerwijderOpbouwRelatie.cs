/*
 * Deletes one opbouwrelatie row from the database and then from the in-memory set. The in-memory
 * set first verifies the delete and returns the relation record. A multi-partition database keys
 * rows by the Tid values of the linked records, while other databases use the given ids. A cached
 * DELETE command is reused when present; otherwise one is built and handed to the cache after it
 * succeeds. On any failure, the commands are disposed and a DhDbException is thrown, so the
 * in-memory removal and level update are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.OpbouwRelatie
{
  internal class DhDbOpdrachtVerwijderOpbouwRelatie : AldeRenOpdrachtVerwijder
  {
    private Guid BovenObjectId;
    private Guid OpbouwItemId;
    private Guid OnderBouwobjectId;

    internal DhDbOpdrachtVerwijderOpbouwRelatie(
      Guid BovenObjectId,Guid OpbouwItemId,Guid OnderBouwobjectId,byte niveau)
    {
      this.BovenObjectId = BovenObjectId;
      this.OpbouwItemId = OpbouwItemId;
      this.OnderBouwobjectId = OnderBouwobjectId;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRVERWIJDEROPBREL_CTOR_ALGEMEEN",TraceLevelFysDb,"Maak DB-opdracht:VERW-OR,id="+BovenObjectId.ToString()+"|"+OpbouwItemId.ToString()+"|"+OnderBouwobjectId.ToString()+",Nivo="+niveau.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db,IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,"OPDRVERWIJDEROPBREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,"OPDRVERWIJDEROPBREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager mdb = (DhDbMemDbpManager)IMemDbpManager;
      bool multipartitie = mdb.IsMultiPartitieDb;
  
      // Set before any SQL is built, so the builder produces text for this database kind.
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

      /* Verifieer of verwijderen mag */
      AldeRenOpbouwRelatieRec rec = mdb.OpbouwRelatieSet.VerifieerVerwijderDoorUser(BovenObjectId,OpbouwItemId,OnderBouwobjectId);

      // rec, returned by the verify step, is needed below to reach the linked records. A null from
      // the cache means this call builds the command and owns it until SetReuseDbCommand takes it
      // over.
      DbCommand dbc = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OR_VERW);
      bool gencmd = (dbc==null);
      try
      {
        Guid tidBovenObj, tidOpbItem, tidOnderBouwObj;
  
        if (multipartitie)
        {
          /* Voor multi-partitie database */
          DhDbOpbouwItemRelatieRec oirrec = (DhDbOpbouwItemRelatieRec)rec.QHoortBijOpbouwItemRelatie.QHead.Data;
          // The relation record leads to its opbouw-item-relatie record, which leads on to the
          // boven object and the item. The onderbouwobject hangs directly off the relation record.
          // Each QHead is read without a check, so these links must exist.
          DhDbAlgObjectRec boarec = (DhDbAlgObjectRec)oirrec.QHoortBijBovenObject.QHead.Data;
          DhDbItemRec item = (DhDbItemRec)oirrec.QHoortBijItem.QHead.Data;
          DhDbAlgObjectRec onarec = (DhDbAlgObjectRec)rec.QHoortBijOnderBouwobject.QHead.Data;
          tidBovenObj = boarec.Tid;
          tidOpbItem = item.Tid;
          tidOnderBouwObj = onarec.Tid;
        }
        else
        {
          /* Voor niet-multipartitie database */
          tidBovenObj = BovenObjectId;
          // Without partitions, the caller's ids are the stored key values as they stand.
          tidOpbItem = OpbouwItemId;
          tidOnderBouwObj = OnderBouwobjectId;
        }
    
        if (gencmd)
        {
          DhDbTabel tab = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwRelatie];

          int i2,i3,i4;
          // The column set must match the id kind chosen above: partition columns for Tids, plain
          // id columns otherwise.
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
    
          List<DhDbVeld> lijst = new List<DhDbVeld>();
          lijst.Add(v2);
          lijst.Add(v3);
          lijst.Add(v4);
    
          string s;
          // The three columns become equality tests joined by AND, each compared with a parameter.
          // The ids therefore never go into the SQL text, and the same text can be cached and
          // reused.
          s = "DELETE FROM "+tab.Naam+" WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.AndGescheidenWaardeIsParameter)+";";
          dbc = Db.CreateDbCommand();
          dbc.CommandText = s;
  
          object oBovenObjId = DhDbDataManager.GuidToObject(tidBovenObj,false,"VERW-OR-BovenId");
          object oOpbItemId = DhDbDataManager.GuidToObject(tidOpbItem,false,"VERW-OR-ItemId");
          object oOnderBouwObjId = DhDbDataManager.GuidToObject(tidOnderBouwObj,false,"VERW-OR-OnderId");

          // Parameters are added in the same order as the columns in lijst, and the reuse branch
          // below relies on that order.
          DhDbSqlBouwer.ParameterToevoegen(dbc,v2,oBovenObjId);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v3,oOpbItemId);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v4,oOnderBouwObjId);
        }
        else
        {
          // On a cached command, idx advances once per call, so values are filled by position:
          // boven, item, onder, exactly as the command was built.
          int idx=0;
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidBovenObj,false,"VERW-OR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidOpbItem,false,"VERW-OR-ItemId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidOnderBouwObj,false,"VERW-OR-OnderId");
        }

        // All three key columns must match for a row to be deleted.
        AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(Db,mdb.DBPartitie,dbc,1);
  
        // Wiped after each run, whether the command was built here or taken from the cache.
        AldeRenOpdracht.WisParameters(dbc);
        if (gencmd)
        {
          // Only a command built in this call is stored, so the cache keeps a single OR_VERW
          // command.
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OR_VERW,dbc);
        }
      }
      catch (Exception ex)
      {
        if (gencmd)
        {
          // A command taken from the cache is not disposed here but left to
          // DisposeAlleReusableDbCommands.
          AldeRenOpdracht.DisposeCommand(dbc);
        }
        Db.DisposeAlleReusableDbCommands();
        throw new DhDbException("OPDRVERWIJDEROPBREL_BEWERKDB_FAAL",DhDbLogSeverity.Major,"Uitvoering opdracht verwijder-opbouwrelatie faalt",ex);
      }
    
      /* Eventuele synchronisatie met geheugendatabase, en onthouden dat niet meer up to date. */
      mdb.OpbouwRelatieSet.VerwijderDoorUser(rec);
    
      // Runs after the in-memory removal, which itself happens only once the SQL delete has
      // succeeded.
      UpdateCurDbNivo(DhDbFunctie.Verwijder);
    }
  }
}
