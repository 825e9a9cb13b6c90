/*
 * Writes every item mapping held in DhDbItemMappingSet.DHash to the database, one INSERT per
 * record, and defines a hash key that compares item mappings by their four ids. BewerkDatabase
 * builds a fresh four-parameter command on each run, assigns each record's values by parameter
 * index and executes it. It then checks that the total of affected rows matches the record count.
 * Unlike the single-item commands, this command is not cached and is disposed in every case.
 * DhDbHashKeyItemMapping combines the four ids into one hash code and treats two keys as equal
 * only when all four match.
 */
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.ItemMapping
{
  class DhDbOpdrachtVoegAlleToeItemMapping : AldeRenOpdrachtVoegToe
  {
    internal DhDbOpdrachtVoegAlleToeItemMapping ()
    {
      mActieDbpNivo = (byte)0x00;
    }


    internal override void BewerkDatabase (
        DhDbKluisDatabase db,
        MemoryDb.IDhDbMemDbpManager IMemDbpManager)
    {
      // With no mappings the method only records the level and returns, before the asserts and
      // before any command is created.
      if (DhDbItemMappingSet.DHash.Count == 0)
      {
        UpdateCurDbNivo (DhDbFunctie.VoegToe);
        return;
      }

      DhDbLog.LogTrace ("OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_START",
          DhDbLogSeverity.Fys_Opdr_Set,
          "Start ItemMappings naar DB schrijven");
      DhDbLog.LogAssert (db != null,
          "OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert (IMemDbpManager != null,
          "OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_MEMDBISNULL");

      /*
       * Alle in het geheugen bekende ItemMapping-records worden record
       * voor record naar de db geschreven.
       */
      DhDbTabel Tabel =
          DhDbDataManager.DataModel ().Tabellen[(int)DhDbTabellen.
          ItemMapping];

      DhDbVeld VHoofdAlgObjectId = Tabel.Velden[0];
      DhDbVeld VHoofdEigenschapItemId = Tabel.Velden[1];
      DhDbVeld VMapAlgObjectId = Tabel.Velden[2];
      DhDbVeld VMapEigenschapItemId = Tabel.Velden[3];

      // The order of ListVelden fixes both the column list and the parameter indexes 0 to 3 used
      // in the loop.
      List<DhDbVeld> ListVelden = new List<DhDbVeld> ();
      ListVelden.Add (VHoofdAlgObjectId);
      ListVelden.Add (VHoofdEigenschapItemId);
      ListVelden.Add (VMapAlgObjectId);
      ListVelden.Add (VMapEigenschapItemId);

      string sql =
          "INSERT INTO " + Tabel.Naam + " " + "(" +
              DhDbSqlBouwer.MaakVeldenOpsomming (ListVelden,
              VeldenOpsomming.KommaGescheiden)
          + ") " +
          "VALUES " + "(" +
          DhDbSqlBouwer.MaakVeldenOpsomming (ListVelden,
          VeldenOpsomming.KommaGescheidenParameter) + ")";

      DbCommand DbCommand = null;
      try
      {
        DbCommand = db.CreateDbCommand ();
        DbCommand.CommandText = sql;

        // Parameters are added without a value; each pass of the loop overwrites all four.
        DhDbSqlBouwer.ParameterToevoegen (DbCommand, VHoofdAlgObjectId);
        DhDbSqlBouwer.ParameterToevoegen (DbCommand, VHoofdEigenschapItemId);
        DhDbSqlBouwer.ParameterToevoegen (DbCommand, VMapAlgObjectId);
        DhDbSqlBouwer.ParameterToevoegen (DbCommand, VMapEigenschapItemId);

        int recTotal = 0;
        int recAffTotal = 0;
        foreach (KeyValuePair<DhDbItemMappingKeyRec, DhDbItemMappingRec> p in
            DhDbItemMappingSet.DHash)
        {
          DhDbItemMappingRec rec = p.Value;
          DbCommand.Parameters[0].Value =
              rec.HoofdAlgObjectId;
          DbCommand.Parameters[1].Value =
              rec.HoofdEigenschapItemId;
          DbCommand.Parameters[2].Value =
              rec.MapAlgObjectId;
          DbCommand.Parameters[3].Value =
              rec.MapEigenschapItemId;
          // For 100 mappings recTotal ends at 100, and recAffTotal must also reach 100, one row
          // per INSERT, or the assertion after the loop fires.
          int recAff = db.QueryNietLees (DbCommand);
          recTotal++;
          recAffTotal += recAff;
        }
        DhDbLog.LogTrace ("OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_END",
            DhDbLogSeverity.Fys_Opdr_Set,
            "Klaar ItemMappings: #" + recTotal);
        DhDbLog.LogAssert (recTotal == recAffTotal,
            "OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_AANT");
      }
      catch (System.Exception ex)
      {
        throw new DhDbException ("OPDRVOEGALLETOEITEMMAPPING_BEWERKDB_FAAL",
            DhDbLogSeverity.Error,
            "Uitvoering opdracht voegalletoe-itemmapping faalt",
            ex);
      }
      finally
      {
        // The command is disposed on success and on failure alike, because it is never handed to
        // the cache.
        AldeRenOpdracht.DisposeCommand (DbCommand);
      }
      UpdateCurDbNivo (DhDbFunctie.VoegToe);
    }
  }


  /// <summary>
  /// Key for dictionaries of item mappings: two keys are equal exactly when all four ids of their
  /// records are equal.
  /// </summary>
  class DhDbHashKeyItemMapping
  {
    internal DhDbInfoItemMapping Info;
    int hashCode;

    internal DhDbHashKeyItemMapping (DhDbInfoItemMapping rec)
    {
      this.Info = rec;

      int nHoofdAlgObjectId =
          this.Info.Record.HoofdAlgObjectId.GetHashCode ();
      int nHoofdEigenschapItemId =
          this.Info.Record.HoofdEigenschapItemId.GetHashCode ();
      int nMapAlgObjectId =
          this.Info.Record.MapAlgObjectId.GetHashCode ();
      int nMapEigenschapItemId =
          this.Info.Record.MapEigenschapItemId.GetHashCode ();
      // The four field hashes are combined by XOR, so keys with equal fields always get equal hash
      // codes, as Equals below requires.
      hashCode =
          nHoofdAlgObjectId ^ nHoofdEigenschapItemId ^ nMapAlgObjectId ^
              nMapEigenschapItemId;
    }

    public override bool Equals (object obj)
    {
      bool areSame = false;

      // An object of any other type, or null, is never equal to this key.
      if (obj is DhDbHashKeyItemMapping)
      {
        DhDbItemMapping rec =
            ((DhDbHashKeyItemMapping)obj).Info.Record;
        areSame =
            (rec.HoofdAlgObjectId ==
                this.Info.Record.HoofdAlgObjectId) &&
                (rec.HoofdEigenschapItemId ==
                this.Info.Record.HoofdEigenschapItemId) &&
                (rec.MapAlgObjectId ==
                this.Info.Record.MapAlgObjectId) &&
                (rec.MapEigenschapItemId ==
                this.Info.Record.MapEigenschapItemId);
      }
      return areSame;
    }

    public override int GetHashCode ()
    {
      // The hash code is computed once, in the constructor, so the record's four ids must not
      // change while the key is stored in a dictionary.
      return hashCode;
    }

  } //...end-class-DhDbHashKeyItemMapping.
} //...end-namespace-DhDbData.Opdrachten.ItemMapping.
