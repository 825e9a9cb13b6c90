/*
 * Inserts one new AlgObject cluster into table 1 and, once the INSERT has run without error, adds
 * it to the in-memory cluster set. The in-memory set verifies the record first. A fresh INSERT
 * with Id, name and type parameters is then built, executed on the manager's partition, and
 * disposed in the finally block. A failure is rethrown as a DhDbException and skips both the
 * in-memory add and the level update.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectCluster
{
    internal class DhDbOpdrachtVoegToeAlgObjectCluster
        : AldeRenOpdrachtVoegToe
    {
        private AldeRenAlgObjectCluster record;

        internal DhDbOpdrachtVoegToeAlgObjectCluster(AldeRenAlgObjectCluster o, byte niveau)
        {
            record = o;
            // niveau becomes the inherited database level for this command.
            mActieDbpNivo = niveau;

            // Traces at the shared TraceLevelFysDb, then sets that shared level to
            // DebugExtremelyVerbose for every later add command.
            DhDbLog.LogTrace("OPDRVOEGTOEALGOBJCLUS_CTOR_ALGEMEEN", AldeRenOpdrachtVoegToe.TraceLevelFysDb
                          , "Maak DB-opdracht:VOTO-AOC,id=" + o.Id.ToString());
            AldeRenOpdrachtVoegToe.TraceLevelFysDb = DhDbLogSeverity.DebugExtremelyVerbose;
        }

        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRVOEGTOEALGOBJCLUS_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEALGOBJCLUS_BEWERKDB_MEMDBISNULL");
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            MemDbpManager.AlgObjectClusterSet.VerifieerVoegToeDoorUser(record);

            DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[1];
            DhDbVeld VeldId = Tabel.Velden[0];
            DhDbVeld VeldNaam = Tabel.Velden[1];
            DhDbVeld VeldType = Tabel.Velden[2];

            List<DhDbVeld> Velden = new List<DhDbVeld>();

            Velden.Add(VeldId);
            Velden.Add(VeldNaam);
            Velden.Add(VeldType);

            string CommandStr = "INSERT INTO [" + Tabel.Naam + "] ("
                                + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden)
                                + ") VALUES ("
                                + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter)
                                + ")";

            DbCommand Command = null;
            try
            {
                // The Id is converted through GuidToObject before binding, whereas the bulk insert
                // binds the raw Guid.
                object Id = DhDbDataManager.GuidToObject(record.Id, false, "VOTO-AOC-Id");

                Command = db.CreateDbCommand();
                Command.CommandText = CommandStr;

                DhDbSqlBouwer.ParameterToevoegen(Command, VeldId, Id);
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldNaam, record.Naam);
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldType, record.AlgObjectClusterType);

                BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, Command);
            }
            catch (Exception ex)
            {
                throw new DhDbException("OPDRVOEGTOEALGOBJCLUS_BEWERKDB_FAAL", DhDbLogSeverity.UnexpectedError
                                        , "Uitvoering opdracht voegtoe-algobjectcluster faalt", ex);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(Command);
            }

            // The in-memory add follows the database write, so the set gains only clusters whose
            // INSERT did not throw.
            MemDbpManager.AlgObjectClusterSet.VoegToeDoorUser(record);
            UpdateCurDbNivo(DhDbFunctie.BcbData);
        }
    }
}
