/*
 * Deletes one AlgObject cluster row from table 1 by its id, then removes the cluster from the
 * in-memory cluster set. The in-memory record is looked up first. The DELETE runs whether or not
 * that lookup found anything, but the in-memory removal happens only when it did. The command is
 * built fresh on each run and disposed in the finally block, whether the DELETE succeeds or fails.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectCluster
{
    internal class DhDbOpdrachtVerwijderAlgObjectCluster
        : AldeRenOpdrachtVerwijder
    {
        private Guid id;

        internal DhDbOpdrachtVerwijderAlgObjectCluster(Guid id, byte niveau)
        {
            this.id = id;
            mActieDbpNivo = niveau;

            DhDbLog.LogTrace("OPDRVERWIJDERALGOBJCLUS_CTOR_ALGEMEEN", AldeRenOpdrachtVerwijder.TraceLevelFysDb
                          , "Maak DB-opdracht:VERW-AOC,id=" + id.ToString());
            AldeRenOpdrachtVerwijder.TraceLevelFysDb = DhDbLogSeverity.DebugExtremelyVerbose;
        }

        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRVERWIJDERALGOBJCLUS_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERALGOBJCLUS_BEWERKDB_MEMDBISNULL");
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            // A null result is accepted here; it only skips the in-memory removal further down.
            AldeRenAlgObjectClusterRec SetRecord =  MemDbpManager.AlgObjectClusterSet.VerifieerVerwijderDoorUser(id);

            DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[1];
            DhDbVeld Veld = Tabel.Velden[0];
            string CommandStr = "DELETE FROM [" + Tabel.Naam + "] WHERE " + Veld.Naam + "=@" + Veld.Naam + ";";

            DbCommand Command = null;

            try
            {
                object Id = DhDbDataManager.GuidToObject(id, false, "VERW-AOC-Id");

                Command = db.CreateDbCommand();
                Command.CommandText = CommandStr;

                DhDbSqlBouwer.ParameterToevoegen(Command, Veld, Id);

                // If this call or the command setup fails, the error is wrapped in a
                // DhDbException. In that case the in-memory set and the database level stay as
                // they were.
                BewerkDatabaseMetSql(db, MemDbpManager.DBPartitie, Command, 1);
            }
            catch (Exception ex)
            {
                throw new DhDbException("OPDRVERWIJDERALGOBJCLUS_BEWERKDB_FAAL", DhDbLogSeverity.UnexpectedError
                                        , "Uitvoering opdracht verwijder-algobjectcluster faalt", ex);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(Command);
            }

            if (SetRecord != null)
            { MemDbpManager.AlgObjectClusterSet.VerwijderDoorUser(SetRecord); }
            UpdateCurDbNivo(DhDbFunctie.VerwijderBcbData);
        }
    }
}
