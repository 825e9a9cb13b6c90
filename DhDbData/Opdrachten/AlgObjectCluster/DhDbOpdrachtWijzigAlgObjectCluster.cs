/*
 * Updates the name and type of one AlgObject cluster in table 1, matched on its Id, then applies
 * the same change to the in-memory cluster set. Verification comes first and returns the in-memory
 * record to change. The UPDATE command is built anew on each run, executed on the manager's
 * partition, and disposed in the finally block. The in-memory change and the level update happen
 * only when the UPDATE did not throw.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectCluster
{
    internal class DhDbOpdrachtWijzigAlgObjectCluster
        : AldeRenOpdrachtWijzig
    {
        private AldeRenAlgObjectCluster record;

        internal DhDbOpdrachtWijzigAlgObjectCluster(AldeRenAlgObjectCluster o, byte niveau)
        {
            record = o;
            mActieDbpNivo = niveau;

            // TraceLevelFysDb is reached through this class name, but it is the shared inherited
            // level. Setting it here also changes the level other change commands of the same base
            // trace at.
            DhDbLog.LogTrace("OPDRWIJZIGALGOBJCLUS_CTOR_ALGEMEEN"
                             , DhDbOpdrachtWijzigAlgObjectCluster.TraceLevelFysDb
                             , "Maak DB-opdracht:WYZ-AOC,id=" + o.Id.ToString());
            DhDbOpdrachtWijzigAlgObjectCluster.TraceLevelFysDb = DhDbLogSeverity.DebugExtremelyVerbose;
        }

        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRWIJZIGALGOBJCLUS_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGALGOBJCLUS_BEWERKDB_MEMDBISNULL");
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            AldeRenAlgObjectClusterRec SetRecord = MemDbpManager.AlgObjectClusterSet.VerifieerWijzigDoorUser(record);

            DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[1];
            DhDbVeld VeldId = Tabel.Velden[0];
            DhDbVeld VeldNaam = Tabel.Velden[1];
            DhDbVeld VeldType = Tabel.Velden[2];

            List<DhDbVeld> Velden = new List<DhDbVeld>();

            // The Id column is left out of the SET list; it appears only in the WHERE clause.
            Velden.Add(VeldNaam);
            Velden.Add(VeldType);

            string CommandStr = "UPDATE [" + Tabel.Naam + "] SET "
                                + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenWaardeIsParameter)
                                + " WHERE " + VeldId.Naam + "=@" + VeldId.Naam + ";";

            DbCommand Command = null;
            try
            {
                Command = db.CreateDbCommand();
                Command.CommandText = CommandStr;

                object Id = DhDbDataManager.GuidToObject(record.Id, false, "WIJZ-AOC-Id");
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldNaam, record.Naam);
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldType, record.AlgObjectClusterType);
                // The Id parameter is added last, after the two SET parameters, matching its place
                // at the end of the SQL text.
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldId, Id);
                DhDbOpdrachtWijzigAlgObjectCluster.BewerkDatabaseMetSql(db, MemDbpManager.DBPartitie, Command);
            }
            catch (Exception ex)
            {
                throw new DhDbException("OPDRWIJZIGALGOBJCLUS_BEWERKDB_FAAL", DhDbLogSeverity.UnexpectedError
                                        , "Uitvoering opdracht wijzig-algobjectcluster faalt", ex);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(Command);
            }

            // The record returned by verification is asserted non-null just before it is changed
            // in memory.
            DhDbLog.LogAssert(SetRecord != null, "OPDRWIJZIGALGOBJCLUS_BEWERKDB_RECNULL");
            MemDbpManager.AlgObjectClusterSet.WijzigDoorUser(SetRecord, record);
            UpdateCurDbNivo(DhDbFunctie.BcbData);
        }
    }
}
