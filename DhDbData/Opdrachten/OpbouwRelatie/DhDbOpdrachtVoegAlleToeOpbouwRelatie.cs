/*
 * Writes every opbouwrelatie held in the in-memory set to the database with a single parameterized
 * INSERT, whose values are refilled for each record. A transaction wraps the writes: on SQL Server
 * CE only when GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE is set, and on SQLite through
 * a second command carrying the transaction statements. Every 10000 records the work is committed
 * and a new transaction is opened, and a last commit follows the loop. The commands are disposed
 * in finally, and the level is updated only if no exception was raised.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.OpbouwRelatie
{
  internal class DhDbOpdrachtVoegAlleToeOpbouwRelatie : AldeRenOpdrachtVoegToe
  {
    internal DhDbOpdrachtVoegAlleToeOpbouwRelatie()
    {
      // Starts at GeenActiviteit, as there is no single record and no caller-given level.
      mActieDbpNivo = DhDbActieNivo.GeenActiviteit;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db,IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogTrace("OPDRVOEGALLETOEOPBREL_BEWERKDB_START",DhDbLogSeverity.Info,"Start alle OpbouwRelaties naar DB schrijven");
      DhDbLog.LogAssert(Db != null,"OPDRVOEGALLETOEOPBREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,"OPDRVOEGALLETOEOPBREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager mdb = (DhDbMemDbpManager)IMemDbpManager;
      bool multipartitie = mdb.IsMultiPartitieDb;
  
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
  
      DhDbTabel tab = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwRelatie];
      int i2,i3,i4;
      // Partitioned databases store Tids in the partition columns; the two value columns are the
      // same either way.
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
  
      List<DhDbVeld> lijst = new List<DhDbVeld>();
      lijst.Add(v2);
      lijst.Add(v3);
      lijst.Add(v4);
      lijst.Add(v5);
      lijst.Add(v6);
  
      string s;
      // The column list and the parameter list come from the same lijst, so they line up. For
      // example, five fields give INSERT INTO tab (five columns) VALUES (five parameters).
      s = "INSERT INTO "+tab.Naam+" (" +
        DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.KommaGescheiden)+") VALUES ("+
        DhDbSqlBouwer.MaakVeldenOpsomming(lijst,VeldenOpsomming.KommaGescheidenParameter)+")";

      // Declared outside try so that finally can reach both commands.
      DbCommand dbc   = null;
      DbCommand dbcsc = null;
      try
      {
        dbc = Db.CreateDbCommand();
        if (Db.IsSsceDb)
        {
          if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
          {
            Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe,eDhDbTransactieConditie.SqlServerCE,dbc);
          }
        }
        else if (Db.IsSqliteDb)
        {
          // A separate command carries the transaction statements, so dbc's text and parameters
          // stay untouched.
          dbcsc = Db.CreateDbCommand(); dbcsc.CommandText = "begin transaction;"; Db.QueryNietLees(dbcsc);
        }
        dbc.CommandText = s;
  
        /* Opzetten voor alle record-velden */
        DhDbSqlBouwer.ParameterToevoegen(dbc,v2);
        // The parameters are added without values; positions 0 to 4 follow lijst, and the loop
        // fills them by index.
        DhDbSqlBouwer.ParameterToevoegen(dbc,v3);
        DhDbSqlBouwer.ParameterToevoegen(dbc,v4);
        DhDbSqlBouwer.ParameterToevoegen(dbc,v5);
        DhDbSqlBouwer.ParameterToevoegen(dbc,v6);
  
        int ctr = 0;
        int aant = 0;
        // Batch size for the intermediate commits.
        const int nCommit = 10000;
        // Moving threshold: with 25000 records, commits happen at 10000 and 20000, and the last
        // 5000 are committed after the loop.
        int nuCommit = nCommit;

        /* Eerst elk record opsporen in de alle records die in geheugen staan */
        foreach(KeyValuePair<AldeRenOpbouwRelatieKeyRec,AldeRenOpbouwRelatieRec> kwr in mdb.OpbouwRelatieSet.DHash)
        {
          AldeRenOpbouwRelatieRec rec = kwr.Value;
  
          /* Velden per record inwisselen */
          if (multipartitie)
          {
            // Same walk as the single delete: the relation record leads to its item relation, then
            // to the boven object and the item, and the onderbouwobject hangs directly off the
            // relation record. Their Tids are the stored values.
            DhDbOpbouwItemRelatieRec oirrec = (DhDbOpbouwItemRelatieRec)rec.QHoortBijOpbouwItemRelatie.QHead.Data;
            DhDbAlgObjectRec boarec = (DhDbAlgObjectRec)oirrec.QHoortBijBovenObject.QHead.Data;
            DhDbItemRec item = (DhDbItemRec)oirrec.QHoortBijItem.QHead.Data;
            DhDbAlgObjectRec onarec = (DhDbAlgObjectRec)rec.QHoortBijOnderBouwobject.QHead.Data;
            dbc.Parameters[0].Value = boarec.Tid;
            dbc.Parameters[1].Value = item.Tid;
            dbc.Parameters[2].Value = onarec.Tid;
          }
          else
          {
            dbc.Parameters[0].Value = rec.BovenObjectId;
            dbc.Parameters[1].Value = rec.OpbouwItemId;
            dbc.Parameters[2].Value = rec.OnderBouwobjectId;
          }
          // Parameters 3 and 4 get the same values in both database modes.
          dbc.Parameters[3].Value = rec.IsDefault;
          dbc.Parameters[4].Value = rec.VolgordeNr;
  
          // i is the row count returned for this insert; aant sums those counts for the check
          // after the loop.
          int i = Db.QueryNietLees(dbc);
          ctr++;
          aant += i;
  
          /* Tussentijds committen zodat langere update geen storing voor anderen geeft. */
          if (ctr==nuCommit)
          {
            // Without the SQL Server CE flag and on other databases, nothing is committed midway.
            if (Db.IsSsceDb)
            {
              if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
              {
                Db.Commit(eDhDbTransactieContext.VoegAlleToe,eDhDbTransactieConditie.SqlServerCE);
                Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe,eDhDbTransactieConditie.SqlServerCE,dbc);
              }
            }
            else if (Db.IsSqliteDb)
            {
              dbcsc.CommandText = "commit;"; Db.QueryNietLees(dbcsc);
              dbcsc.CommandText = "begin transaction;"; Db.QueryNietLees(dbcsc);
            }
  
            DhDbLog.LogTrace("OPDRVOEGALLETOEOPBREL_BEWERKDB_GOON",DhDbLogSeverity.Trace,"Aantal opbouwrelatie-records geschreven: "+ctr.ToString());
            // Moves the next commit point one batch further on.
            nuCommit += nCommit;
          }
        }
        DhDbLog.LogTrace("OPDRVOEGALLETOEOPBREL_BEWERKDB_END",DhDbLogSeverity.Info,"Klaar OpbouwRelaties: #"+ctr.ToString());
        // Each insert should add one row, so the executed inserts and the summed row counts must
        // agree. With an empty set both stay 0.
        DhDbLog.LogAssert(ctr==aant,"OPDRVOEGALLETOEOPBREL_BEWERKDB_AANT");
  
        // The final commit covers the records written since the last intermediate commit; on
        // SQLite it runs even when the set was empty.
        if (Db.IsSsceDb)
        {
          if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
          {
            Db.Commit(eDhDbTransactieContext.VoegAlleToe,eDhDbTransactieConditie.SqlServerCE);
          }
        }
        else if (Db.IsSqliteDb)
        {
          dbcsc.CommandText = "commit;"; Db.QueryNietLees(dbcsc);
        }
      }
      catch (Exception ex)
      {
        // No rollback is issued here, so the state of any open transaction is left to the database
        // layer.
        throw new DhDbException("OPDRVOEGALLETOEOPBREL_BEWERKDB_FAAL",DhDbLogSeverity.Major,"Uitvoering opdracht voegalletoe-opbouwrelatie faalt",ex);
      }
      finally
      {
        AldeRenOpdracht.DisposeCommand(dbc);
        if (Db.IsSqliteDb)
        {
          // dbcsc exists only on SQLite, where it was created.
          AldeRenOpdracht.DisposeCommand(dbcsc);
        }
      }
      // Reached only after the whole write succeeded, since the catch rethrows.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
