/*
 * Changes the default flag and order number of one construction relation, first in the database
 * and then in the in-memory set. BewerkDatabase has the memory set verify the change and return
 * the stored record. It takes the keys from that record's links in a multi-partition database, or
 * from the given ids otherwise, and fills a cached UPDATE command or builds one. On success the
 * command is cleared and, if new, cached under OR_WIJZ; any failure drops the cached commands and
 * rethrows wrapped, leaving memory unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.OpbouwRelatie
{
  /// <summary>
  /// Update command that changes only the default flag and order number of an existing relation;
  /// its key ids stay the same.
  /// </summary>
  internal class DhDbOpdrachtWijzigOpbouwRelatie : AldeRenOpdrachtWijzig
  {
    /// <summary>
    /// Holds the new values and, outside a multi-partition database, also the three key ids of the
    /// row to update.
    /// </summary>
    private DhDbOpbouwRelatie Record;

    internal DhDbOpdrachtWijzigOpbouwRelatie(DhDbOpbouwRelatie o,byte niveau)
    {
      Record = o;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRWIJZIGOPBREL_CTOR_ALGEMEEN",TraceLevelFysDb,"Maak DB-opdracht:WYZ-OR,id="+o.BovenObjectId.ToString()+"|"+o.OpbouwItemId.ToString()+"|"+o.OnderBouwobjectId.ToString()+",Nivo="+niveau.ToString());
      // The constructor's own trace uses the inherited level; later traces use Debug.
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// The steps run in a fixed order: verify in memory, update the row, update the memory copy,
    /// then the level; a failure in the database step skips the last two.
    /// </summary>
    internal override void BewerkDatabase(DhDbKluisDatabase Db,IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,"OPDRWIJZIGOPBREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,"OPDRWIJZIGOPBREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager mdb = (DhDbMemDbpManager)IMemDbpManager;
      bool multipartitie = mdb.IsMultiPartitieDb;
  
      // Set before any SQL text or parameter is built, so the builder calls below work for this
      // database kind.
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

      /* Verifieer of wijzigen mag */
      AldeRenOpbouwRelatieRec rec = mdb.OpbouwRelatieSet.VerifieerWijzigDoorUser(Record);

      DbCommand dbc = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OR_WIJZ);
      // Null means nothing is cached yet; this call then builds the SQL and, after success, hands
      // the command to the cache.
      bool gencmd = (dbc==null);
      try
      {
        Guid tidBovenObj, tidOpbItem, tidOnderBouwObj;
        // The multi-partition keys come from rec, the record the memory set returned, through its
        // links; a missing link throws inside the try and is reported as a failed update.
        if (multipartitie)
        {
          /* Voor multi-partitie database */
          DhDbOpbouwItemRelatieRec oirrec = (DhDbOpbouwItemRelatieRec)rec.QHoortBijOpbouwItemRelatie.QHead.Data;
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
          tidBovenObj = Record.BovenObjectId;
          tidOpbItem = Record.OpbouwItemId;
          tidOnderBouwObj = Record.OnderBouwobjectId;
        }

        // The parameter order for SET values followed by WHERE keys must match the order used for
        // a cached command below.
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
  
          List<DhDbVeld> lijst = new List<DhDbVeld>();
          // Only these two columns go in the SET list; the key columns appear only in the WHERE
          // clause, so the update cannot move a row to another key.
          lijst.Add(v5);
          lijst.Add(v6);
    
          s = "UPDATE "+tab.Naam+" SET " +
            DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.KommaGescheidenWaardeIsParameter)+
            " WHERE "+v2.Naam+"=@"+v2.Naam+" AND "+v3.Naam+"=@"+v3.Naam+" AND "+v4.Naam+"=@"+v4.Naam+";";
          dbc = Db.CreateDbCommand();
          dbc.CommandText = s;

          DhDbSqlBouwer.ParameterToevoegen(dbc,v5,Record.IsDefault);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v6,Record.VolgordeNr);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v2,tidBovenObj);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v3,tidOpbItem);
          DhDbSqlBouwer.ParameterToevoegen(dbc,v4,tidOnderBouwObj);
          // Starting at 2 skips the two SET parameters; the three key parameters just added are
          // then set again through ParameterZettenGuid, as the cached path sets them.
          int kidx=2;
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref kidx,tidBovenObj,false,"WIJZ-OR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref kidx,tidOpbItem,false,"WIJZ-OR-ItemId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref kidx,tidOnderBouwObj,false,"WIJZ-OR-OnderId");
        }
        else
        {
          // A cached command is filled by position: default flag, order number, then the three
          // keys.
          int idx=0;
          DhDbSqlBouwer.ParameterZetten(dbc,ref idx,Record.IsDefault);
          DhDbSqlBouwer.ParameterZetten(dbc,ref idx,Record.VolgordeNr);
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidBovenObj,false,"WIJZ-OR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidOpbItem,false,"WIJZ-OR-ItemId");
          DhDbSqlBouwer.ParameterZettenGuid(dbc,ref idx,tidOnderBouwObj,false,"WIJZ-OR-OnderId");
        }

        AldeRenOpdrachtWijzig.BewerkDatabaseMetSql(Db,mdb.DBPartitie,dbc);
  
        // Cleared on every success, whether the command came from the cache or was just built.
        AldeRenOpdracht.WisParameters(dbc);
        if (gencmd)
        {
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OR_WIJZ,dbc);
        }
      }
      catch (Exception ex)
      {
        if (gencmd)
        {
          // Only a command built in this call is disposed here.
          AldeRenOpdracht.DisposeCommand(dbc);
        }
        // After any failure all cached commands are dropped so none is left in an unknown state.
        Db.DisposeAlleReusableDbCommands();
        throw new DhDbException("OPDRWIJZIGOPBREL_BEWERKDB_FAAL",DhDbLogSeverity.Major,"Uitvoering opdracht wijzig-opbouwrelatie faalt",ex);
      }

      // The memory copy changes only after the database update has succeeded.
      mdb.OpbouwRelatieSet.WijzigDoorUser(rec,Record);
    
      // Reached only after the database and memory updates have both completed.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
