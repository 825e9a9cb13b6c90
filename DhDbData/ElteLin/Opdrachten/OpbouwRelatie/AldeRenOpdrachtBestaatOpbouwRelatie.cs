/*
 * Checks whether a build relation (upper object, item, lower object) exists, either in the
 * in-memory set or in the physical database. In the physical case the ids are first translated to
 * per-database ids when the database has several partitions. A COUNT query is then run through a
 * command that is cached on the database for reuse. A hit is recorded in Info, and the level walk
 * is then advanced with the outcome.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.OpbouwRelatie
{
    internal class AldeRenOpdrachtBestaatOpbouwRelatie : DhDbOpdrachtBestaat
    {
        private readonly Guid BovenObjectId;
        private readonly Guid OpbouwItemId;
        private readonly Guid OnderBouwobjectId;
        private readonly bool InFysiekeDb;
        /// <summary>
        /// Filled only on a hit, with the current level, the action level and the force flag. A
        /// caller can read from it where the relation was found.
        /// </summary>
        internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

        /// <summary>
        /// The level passed as niveau becomes the fixed action level, so Initialiseer starts this
        /// operation at that level.
        /// </summary>
        internal AldeRenOpdrachtBestaatOpbouwRelatie(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId,
                bool forceer, bool InFysiekeDb, byte niveau)
        {
            this.BovenObjectId = BovenObjectId;
            this.OpbouwItemId = OpbouwItemId;
            this.OnderBouwobjectId = OnderBouwobjectId;
            this.mForce = forceer;
            this.mActieDbpNivo = niveau;
            this.InFysiekeDb = InFysiekeDb;
            DhDbLog.LogTrace("OPDRBESTAATOPBREL_CTOR_ALGEMEEN", DhDbOpdrachtBestaat.TraceLevelFysDb,
                    "Maak DB-opdracht:BEST-OR," +
                    "Id=" + BovenObjectId.ToString() + "|" + OpbouwItemId.ToString() + "|" + OnderBouwobjectId.ToString()
                            + ",Force=" + forceer.ToString()
                            + ",Nivo=" + niveau.ToString()
                            + ",InFDB=" + InFysiekeDb.ToString());
            // The trace level is lowered after the first construction: the first instance logs at
            // the previous value, and later ones at Level19.
            DhDbOpdrachtBestaat.TraceLevelFysDb = DhDbLogSeverity.Level19;
        }

        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRBESTAATOPBREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATOPBREL_BEWERKDB_MEMDBISNULL");
            // The cast throws InvalidCastException for any other IDhDbMemDbpManager
            // implementation.
            var memDbpManager = (DhDbMemDbpManager)IMemDbpManager;

            bool gevonden = false;

            if (!this.InFysiekeDb)
            {
                // Only the InDefaultNivo part of the memory lookup's result counts as found here.
                gevonden = memDbpManager.OpbouwRelatieSet.BestaatDoorUser(this.BovenObjectId, this.OpbouwItemId,
                    this.OnderBouwobjectId).InDefaultNivo;
                if (gevonden)
                    this.Info.UpdateLocatieInfo(this.mCurDbpNivo, this.mActieDbpNivo, this.mForce);
            }
            else
            {
                bool IsMultiPartitieDb = memDbpManager.IsMultiPartitieDb;
                DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);
                DbCommand Command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.OR_BEST);
                // A null result means no cached command exists yet. The command is then built
                // below and stored for reuse after a successful run.
                bool CommandIsNieuw = (Command == null);
                try
                {
                    bool ObjectsGevonden = true;
                    Guid BIAdhvId;
                    Guid OIAdhvId = Guid.Empty;
                    Guid OBAdhvId = Guid.Empty;
                    // Each lookup runs only if the previous one succeeded. The first unknown id
                    // leaves ObjectsGevonden false, the query is skipped, and gevonden stays
                    // false.
                    if (IsMultiPartitieDb)
                    {
                        BIAdhvId = memDbpManager.AlgObjectSet.GetTidAdhvId(this.BovenObjectId, out ObjectsGevonden);
                        if (ObjectsGevonden)
                            OIAdhvId = memDbpManager.ItemSet.GetTidAdhvId(this.OpbouwItemId, out ObjectsGevonden);
                        if (ObjectsGevonden)
                            OBAdhvId = memDbpManager.AlgObjectSet.GetTidAdhvId(this.OnderBouwobjectId, out ObjectsGevonden);
                    }
                    else
                    {
                        BIAdhvId = this.BovenObjectId;
                        OIAdhvId = this.OpbouwItemId;
                        OBAdhvId = this.OnderBouwobjectId;
                    }
                    if (ObjectsGevonden)
                    {
                        if (CommandIsNieuw)
                        {
                            DhDbTabel Tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwRelatie];
                            int Indx_BovenObjectId;
                            int Indx_OpbouwItemId;
                            int Indx_OnderBouwobjectId;
                            // The three id columns sit at positions 3–5 in the multi-partition
                            // table layout and at 0–2 in the other layout.
                            if (IsMultiPartitieDb)
                            {
                                Indx_BovenObjectId = 3;
                                Indx_OpbouwItemId = 4;
                                Indx_OnderBouwobjectId = 5;
                            }
                            else
                            {
                                Indx_BovenObjectId = 0;
                                Indx_OpbouwItemId = 1;
                                Indx_OnderBouwobjectId = 2;
                            }
                            DhDbVeld VldBIAdhvId = Tabel.Velden[Indx_BovenObjectId];
                            DhDbVeld VldOIAdhvId = Tabel.Velden[Indx_OpbouwItemId];
                            DhDbVeld VldOBAdhvId = Tabel.Velden[Indx_OnderBouwobjectId];
                            var VeldLijst = new System.Collections.Generic.List<DhDbVeld>();
                            VeldLijst.Add(VldBIAdhvId);
                            VeldLijst.Add(VldOIAdhvId);
                            VeldLijst.Add(VldOBAdhvId);
                            // Builds SELECT COUNT (*) with the three columns joined by AND, each
                            // compared to a parameter. The parameters are then added in the order
                            // upper, item, lower.
                            string QueryString = "SELECT COUNT (*) FROM " + Tabel.Naam
                                    + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(VeldLijst, VeldenOpsomming.AndGescheidenWaardeIsParameter)
                                    + ";";
                            Command = Db.CreateDbCommand();
                            Command.CommandText = QueryString;
                            object BIPar = DhDbDataManager.GuidToObject(BIAdhvId, false, "BEST-OR-BovenId");
                            object OIPar = DhDbDataManager.GuidToObject(OIAdhvId, false, "BEST-OR-ItemId");
                            object OBPar = DhDbDataManager.GuidToObject(OBAdhvId, false, "BEST-OR-OnderId");
                            DhDbSqlBouwer.ParameterToevoegen(Command, VldBIAdhvId, BIPar);
                            DhDbSqlBouwer.ParameterToevoegen(Command, VldOIAdhvId, OIPar);
                            DhDbSqlBouwer.ParameterToevoegen(Command, VldOBAdhvId, OBPar);
                        }
                        else
                        {
                            // AantPar counts up through the existing parameters. The values must
                            // therefore be set in the same order in which the parameters were
                            // added when the command was built.
                            int AantPar = 0;
                            DhDbSqlBouwer.ParameterZettenGuid(Command, ref AantPar, BIAdhvId, false, "BEST-OR-BovenId");
                            DhDbSqlBouwer.ParameterZettenGuid(Command, ref AantPar, OIAdhvId, false, "BEST-OR-ItemId");
                            DhDbSqlBouwer.ParameterZettenGuid(Command, ref AantPar, OBAdhvId, false, "BEST-OR-OnderId");
                        }
                        // Any count above 0 counts as found.
                        gevonden =
                            DhDbOpdrachtBestaat.BewerkDatabaseMetSql(Db, memDbpManager.DBPartitie, Command) > 0;
                        if (gevonden)
                            this.Info.UpdateLocatieInfo(this.mCurDbpNivo, this.mActieDbpNivo, this.mForce);
                        // Parameters are cleared before the command is cached, so a stored command
                        // keeps no ids.
                        AldeRenOpdracht.WisParameters(Command);
                        if (CommandIsNieuw)
                            Db.SetReuseDbCommand(eDhDbReuseDbCommand.OR_BEST, Command);
                    }
                }
                catch (Exception Exc)
                {
                    // Only a command built in this call is disposed here. All reusable commands of
                    // the database are then cleared as well, which includes a cached OR_BEST
                    // command.
                    if (CommandIsNieuw)
                        AldeRenOpdracht.DisposeCommand(Command);
                    Db.DisposeAlleReusableDbCommands();
                    throw new DhDbException("OPDRBESTAATOPBREL_BEWERKDB_FAAL", DhDbLogSeverity.Level1,
                            "Uitvoering opdracht bestaat-opbouwrelatie faalt", Exc);
                }
            }
            // Runs for both the memory and the physical path. A hit ends the level walk unless
            // mForce is set and the level is 0.
            this.UpdateCurDbNivo(gevonden, this.mForce, DhDbFunctie.Bestaat);
        }
    } // AldeRenOpdrachtBestaatOpbouwRelatie
}
