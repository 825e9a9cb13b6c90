/*
 * Writes every cluster-object relation in the in-memory set to the data model's third table. It
 * reuses one prepared INSERT command and changes only its two parameter values for each record. It
 * counts the records sent and the rows the database reports, and asserts that the two counts
 * match. Unlike the single-record commands, it does no verification and changes nothing in memory.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectClusterRelatie
{
  /// <summary>
  /// Opdracht tot het van de harde schijf schrijven van de gehele AlgObjectClusterRelatie model
  /// </summary>
  internal class DhDbOpdrachtVoegAlleToeAlgObjectClusterRelatie : AldeRenOpdrachtVoegToe
  {
    internal DhDbOpdrachtVoegAlleToeAlgObjectClusterRelatie()
    {
      mActieDbpNivo = 0;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_START", DhDbLogSeverity.Good, "Start AlgObjectClusterRelaties naar DB schrijven");
      DhDbLog.LogAssert(db != null, "OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[2];
      DhDbVeld idveld0 = tabel.Velden[0];
      DhDbVeld idveld1 = tabel.Velden[1];

      List<DhDbVeld> velden = new List<DhDbVeld>();
      velden.Add(idveld0);
      velden.Add(idveld1);

      // The column list and the parameter placeholders come from the same list, so their order
      // always matches.
      String sqlstring = "INSERT INTO [" + tabel.Naam + "] (" +
                      DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheiden) +
                      ") VALUES (" +
                      DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheidenParameter) +
                      ")";

      DbCommand dbc = null;
      try
      {
        dbc = db.CreateDbCommand();
        dbc.CommandText = sqlstring;
        // Parameters are added without values. Their positions 0 and 1 follow the order of these
        // two calls and are filled in for each record below.
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld0);
        DhDbSqlBouwer.ParameterToevoegen(dbc, idveld1);

        int telAantal = 0;    // voor logische verificatie
        int telAantalReq = 0; // voor logische verificatie
        foreach (KeyValuePair<AldeRenAlgObjectClusterRelatieKeyRec, AldeRenAlgObjectClusterRelatieRec> entry in MemDbpManager.AlgObjectClusterRelatieSet.DHash)
        {
          AldeRenAlgObjectClusterRelatieRec rec = entry.Value;
          dbc.Parameters[0].Value = rec.AlgObjectClusterId;
          dbc.Parameters[1].Value = rec.AlgObjectId;
          // n is the number of affected rows. With 3 records each reporting 1, both counters end
          // at 3. An empty set leaves both at 0, so the assertion still holds.
          int n = db.QueryNietLees(dbc);
          telAantal++;
          telAantalReq += n;
        }

        DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_END", DhDbLogSeverity.Good, "Klaar AlgObjectClusterRelaties: #" + telAantal.ToString());
        DhDbLog.LogAssert(telAantal == telAantalReq, "OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_AANT");
      }
      catch (Exception E)
      {
        throw new DhDbException("OPDRVOEGALLETOEALGOBJCLUSREL_BEWERKDB_FAAL", DhDbLogSeverity.Standard, "Uitvoering opdracht voegalletoe-algobjectclusterrelatie faalt", E);
      }
      finally
      {
        // ALTIJD dbc disposen is OP
        AldeRenOpdracht.DisposeCommand(dbc);
      }

      // Reached only if no exception was thrown while writing.
      UpdateCurDbNivo(DhDbFunctie.VoegToe);
    }
  }
}
