/*
 * Writes every AlgObject cluster held in the in-memory set to table 1, one INSERT per cluster,
 * reusing a single command whose three parameters are refilled for each record. Unlike the
 * single-cluster commands, it does no verification and does not change the in-memory set; it only
 * reads DHash. An assertion compares the number of inserts tried with the total of the counts
 * QueryNietLees returns.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.AlgObjectCluster
{
    internal class DhDbOpdrachtVoegAlleToeAlgObjectCluster
        : AldeRenOpdrachtVoegToe
    {
        internal DhDbOpdrachtVoegAlleToeAlgObjectCluster()
            : base()
        {
            // This command always carries database level 0.
            mActieDbpNivo = 0;
        }

        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_START", DhDbLogSeverity.Verbose
                          , "Start AlgObjectClusters naar DB schrijven");
            DhDbLog.LogAssert(db != null, "OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_MEMDBISNULL");
            DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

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
                Command = db.CreateDbCommand();
                Command.CommandText = CommandStr;
                // Parameters are added without values, in the same order as the column list,
                // because the loop below sets them by index 0, 1 and 2.
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldId);
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldNaam);
                DhDbSqlBouwer.ParameterToevoegen(Command, VeldType);

                int AantalObjectenGeprobeerd = 0;
                int AantalObjectenGelezen = 0;

                foreach (KeyValuePair<Guid, AldeRenAlgObjectClusterRec> HashItem in MemDbpManager.AlgObjectClusterSet.DHash)
                {
                    AldeRenAlgObjectClusterRec rec = HashItem.Value;
                    // The Id is assigned as the raw Guid, not converted through GuidToObject as in
                    // the single-cluster insert.
                    Command.Parameters[0].Value = rec.Id;
                    Command.Parameters[1].Value = rec.Naam;
                    Command.Parameters[2].Value = rec.AlgObjectClusterType;

                    // The returned counts are summed for the final check. Each insert is expected
                    // to count one, so three clusters give 3 tried and 3 counted.
                    int AantObjectenGelezen = db.QueryNietLees(Command);

                    AantalObjectenGeprobeerd++;
                    AantalObjectenGelezen = AantalObjectenGelezen + AantObjectenGelezen;
                }
                DhDbLog.LogTrace("OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_END", DhDbLogSeverity.Verbose
                              , "Klaar AlgObjectClusters: #" + AantalObjectenGeprobeerd.ToString());
                // With an empty set both counts are 0, and the assertion holds.
                DhDbLog.LogAssert(AantalObjectenGeprobeerd == AantalObjectenGelezen
                               , "OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_AANT");
            }
            catch (Exception ex)
            {
                throw new DhDbException("OPDRVOEGALLETOEALGOBJCLUS_BEWERKDB_FAAL", DhDbLogSeverity.UnexpectedError
                                        , "Uitvoering opdracht voegalletoe-algobjectcluster faalt", ex);
            }
            finally
            {
                // The single command is disposed once, after all rows are written or after a
                // failure.
                AldeRenOpdracht.DisposeCommand(Command);
            }

            UpdateCurDbNivo(DhDbFunctie.BcbData);
        }
    }
}
