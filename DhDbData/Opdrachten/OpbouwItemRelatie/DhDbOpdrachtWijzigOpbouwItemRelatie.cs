/*
 * Applies a change of one opbouwitemrelatie record first to the database and then to the in-memory
 * set. BewerkDatabase lets the memory set verify the change and return its stored record, then
 * picks the key ids either from the linked memory records or from the given record, depending on
 * whether the database has multiple partitions. It then runs an UPDATE of the presentation
 * sequence number and four flag columns. That UPDATE command is cached per database under
 * OIR_WIJZ: the first run builds the SQL and the parameters, and later runs only reset the
 * parameter values in the same order.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

using DorviNo;
using ValleZa;
using LorsaLin;

using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  /// <summary>
  /// De DB-opdracht om de opbouwitemrelatie te wijzigen. 
  /// </summary>
  internal class DhDbOpdrachtWijzigOpbouwItemRelatie : AldeRenOpdrachtWijzig
  {
    /// <summary>
    /// De opbouwitemrelatie die moet worden gewijzigd
    /// </summary>
    private DhDbOpbouwItemRelatie Record;

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="o">De te wijzigen opbouwitemrelatie</param>
    /// <param name="niveau">Het niveau van de actie van deze opdracht</param>
    internal DhDbOpdrachtWijzigOpbouwItemRelatie(DhDbOpbouwItemRelatie o, byte niveau)
    {
      // o must not be null, since its ids are traced here; the record is then kept for
      // BewerkDatabase.
      Record = o;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRWIJZIGOPBITEMREL_CTOR_ALGEMEEN", AldeRenOpdrachtWijzig.TraceLevelFysDb, "Maak DB-opdracht:WYZ-OIR,id=" + o.BovenObjectId.ToString() + "|" + o.OpbouwItemId.ToString() + ",Nivo=" + niveau.ToString());
      TraceLevelFysDb = DhDbLogSeverity.Debug;
    }

    /// <summary>
    /// Pas de wijziging toe in de database.
    /// </summary>
    /// <param name="Db">De database die gewijzigd moet worden.</param>
    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null, "OPDRWIJZIGOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGOPBITEMREL_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      bool MultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

      // The database kind is handed to the SQL builder before any SQL is made, and verification
      // runs before the database is touched; both are outside the try, so an exception from them
      // is not wrapped and cached commands are kept.
      DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
      DhDbData.MemoryDb.DhDbOpbouwItemRelatieRec OirRec =
                        MemDbpManager.OpbouwItemRelatieSet.VerifieerWijzigDoorUser(Record);

      // Maak en/of bind de DbCommand 
      DbCommand DbCmd = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OIR_WIJZ);
      // A null from the cache means no reusable command exists yet, so this call builds one and
      // stores it after a successful run.
      bool CmdCreated = (DbCmd == null);

      // Maak de criteria 
      try
      {
        Guid BoId, OiId;

        // In a multi-partition database the key ids are the Tid values of the records at the head
        // of the relation's parent object and item queues, not the ids in the given record.
        if (MultiPartitieDb)
        {
          DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)OirRec.QHoortBijBovenObject.QHead.Data;
          DhDbItemRec IbRec = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
          
          BoId = AoRec.Tid;
          OiId = IbRec.Tid;
        }
        else
        {
          BoId = Record.BovenObjectId;
          OiId = Record.OpbouwItemId;
        }

        if (CmdCreated)
        {
          DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwItemRelatie];
          // The key columns sit at field positions 2 and 3 in a multi-partition database and at 0
          // and 1 otherwise; the SET columns are positions 4 through 8 in both cases.
          int LOffset = MultiPartitieDb ? 2 : 0;
          int ROffset = MultiPartitieDb ? 3 : 1;

          DhDbVeld BoVeld = Tabel.Velden[LOffset];
          DhDbVeld OiVeld = Tabel.Velden[ROffset];
          DhDbVeld PvVeld = Tabel.Velden[4];
          DhDbVeld NbVeld = Tabel.Velden[5];
          DhDbVeld NgVeld = Tabel.Velden[6];
          DhDbVeld NwVeld = Tabel.Velden[7];
          DhDbVeld NvVeld = Tabel.Velden[8];

          List<DhDbVeld> Opsomming = new List<DhDbVeld>();
          Opsomming.Add(PvVeld);
          Opsomming.Add(NbVeld);
          Opsomming.Add(NgVeld);
          Opsomming.Add(NwVeld);
          Opsomming.Add(NvVeld);

          string Sql = "UPDATE " + Tabel.Naam + " SET " +
                        DhDbSqlBouwer.MaakVeldenOpsomming(Opsomming, VeldenOpsomming.KommaGescheidenWaardeIsParameter) +
                        " WHERE " + BoVeld.Naam + "=@" + BoVeld.Naam +
                        " AND " + OiVeld.Naam + "=@" + OiVeld.Naam + ";";

          DbCmd = Db.CreateDbCommand();
          DbCmd.CommandText = Sql;

          // Parameters are added in the order sequence number, four flags, parent object id, item
          // id, and the reuse branch relies on that same order.
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, PvVeld, Record.PresentatieVolgnummer);   // int
          // Each flag bit is stored as a separate bit column. For example, flags with only
          // Vastgelegd set give false, true, false, false.
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, NbVeld, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0);   // bit
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, NgVeld, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD) != 0);   // bit
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, NwVeld, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG) != 0);   // bit
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, NvVeld, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN) != 0);   // bit
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, BoVeld, BoId);
          DhDbSqlBouwer.ParameterToevoegen(DbCmd, OiVeld, OiId);
        }
        else
        {
          // Werk de waarden bij 
          int n = 0;
          // n counts parameter positions from 0, so each call sets the next parameter in the order
          // they were added when the command was built; here the Guids go through
          // ParameterZettenGuid, while the build path passes them directly.
          DhDbSqlBouwer.ParameterZetten(DbCmd, ref n, Record.PresentatieVolgnummer);   // int
          DhDbSqlBouwer.ParameterZetten(DbCmd, ref n, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0);   // bit
          DhDbSqlBouwer.ParameterZetten(DbCmd, ref n, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD) != 0);   // bit
          DhDbSqlBouwer.ParameterZetten(DbCmd, ref n, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG) != 0);   // bit
          DhDbSqlBouwer.ParameterZetten(DbCmd, ref n, (Record.OirVlaggen & (int)DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN) != 0);   // bit
          DhDbSqlBouwer.ParameterZettenGuid(DbCmd, ref n, BoId, false, "WIJZ-OIR-BovenId");
          DhDbSqlBouwer.ParameterZettenGuid(DbCmd, ref n, OiId, false, "WIJZ-OIR-ItemId");
        }

        // Bewerk de database met sql.
        AldeRenOpdrachtWijzig.BewerkDatabaseMetSql(Db, MemDbpManager.DBPartitie, DbCmd);
        // This runs after the update and before the command is cached.
        WisParameters(DbCmd);

        if (CmdCreated)
        {
          Db.SetReuseDbCommand(eDhDbReuseDbCommand.OIR_WIJZ, DbCmd);
        }
      }
      catch (Exception Exc)
      {
        // Only a command built by this call is disposed here; one taken from the cache is left to
        // DisposeAlleReusableDbCommands on the next line.
        if (CmdCreated)
        {
          AldeRenOpdracht.DisposeCommand(DbCmd);
        }

        // De databaseopdracht is mislukt, maak alle gereserveerde DbCommand objecten vrij.
        Db.DisposeAlleReusableDbCommands();

        throw new DhDbException("OPDRWIJZIGOPBITEMREL_BEWERKDB_FAAL",
                                    DhDbLogSeverity.Error,
                                    "Uitvoering opdracht wijzig-opbouwitemrelatie faalt", Exc);
      }

      // The memory set receives the verified record and the new values only after the database
      // update succeeded; when the update throws, this method leaves memory unchanged.
      MemDbpManager.OpbouwItemRelatieSet.WijzigDoorUser(OirRec, Record);
      UpdateCurDbNivo(DhDbFunctie.Geen);
    }
  }
}
