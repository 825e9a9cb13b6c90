/*
 * Reads, deletes and adds deelobjectrelaties through three command classes that share a pattern.
 * The list read takes records from the in-memory DeelobjectRelatieSet and merges them into a
 * dictionary keyed by relation, so repeated records count once; Beeindig then turns the dictionary
 * into InfoLijst. Delete and add first verify the change in memory, then run SQL on a DbCommand
 * that is cached per command kind on the database and reused on later calls, and only after the
 * database succeeds apply the change in memory. On a multi-partition database the object keys
 * become Tid columns whose values come from memory. On a database failure the commands are
 * disposed and the error is wrapped, leaving memory unchanged.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;
using System.Data.Common;


namespace DhDbData.Opdrachten.DeelobjectRelatie
{
    /// <summary>
    /// Geeft een lijst met dor-records gegeven BouwobjectId, DeelobjectItemId en DeelobjectId
    /// </summary>
    internal class DhDbOpdrachtLeesLijstDeelobjectRelatie : AldeRenOpdrachtLeesLijst
    {
        #region | Constructor en variabelen |

        /// <summary>
        /// The three ids passed to the in-memory list lookup.
        /// </summary>
        private Guid BouwobjectId;
        private Guid DeelobjectItemId;
        private Guid DeelobjectId;

        /// <summary>
        /// Null until Beeindig fills it.
        /// </summary>
        internal List<DhDbInfoDeelobjectRelatie> InfoLijst;

        /// <summary>
        /// Collects the records from every BewerkDatabase call on this object; records with the
        /// same key share one entry.
        /// </summary>
        private Dictionary<DhDbHashKeyDeelobjectRelatie, DhDbInfoDeelobjectRelatie> DHash = new Dictionary<DhDbHashKeyDeelobjectRelatie, DhDbInfoDeelobjectRelatie>();

        /// <summary>
        /// Unlike the other commands there is no force flag; the merge below always passes true.
        /// </summary>
        internal DhDbOpdrachtLeesLijstDeelobjectRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid deelobjectId, byte niveau)
		{
            this.BouwobjectId = bouwobjectId;
            this.DeelobjectItemId = deelobjectItemId;
            this.DeelobjectId = deelobjectId;
            mActieDbpNivo = niveau;

            DhDbLog.LogTrace("OPDRLEESLIJSTDEELOBJREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:LELY-DOR,id=" + bouwobjectId + "|" + deelobjectItemId + "|" + deelobjectId + ",Nivo=" + niveau);
            TraceLevelFysDb = DhDbLogSeverity.Alert;
		}

        #endregion

        #region | MemoryDb <-> Db |

        /// <summary>
        /// Copies the merged values into InfoLijst, sized to the dictionary count; the order
        /// follows dictionary enumeration, not read order, and the list is empty when nothing was
        /// merged.
        /// </summary>
        internal override void Beeindig()
        {
            this.InfoLijst = new List<DhDbInfoDeelobjectRelatie>(DHash.Count);

            foreach (KeyValuePair<DhDbHashKeyDeelobjectRelatie, DhDbInfoDeelobjectRelatie> kvp in DHash)
            {
                DhDbInfoDeelobjectRelatie Info = kvp.Value;
                this.InfoLijst.Add(Info);
            }
        }

        /// <summary>
        /// Reads the matching records from the in-memory set, not through SQL, and merges each into
        /// DHash before recording the level.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTDEELOBJREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTDEELOBJREL_BEWERKDB_MEMDBISNULL");

            List<DhDbInfoDeelobjectRelatie> resultaat = ((DhDbMemDbpManager)IMemDbpManager).DeelobjectRelatieSet.LeesLijstDoorUser(this.BouwobjectId, this.DeelobjectItemId, this.DeelobjectId);
            for (int t = 0; t < resultaat.Count; t++)
            {
                MergeRecordErBij(resultaat[t]);
            }

            UpdateCurDbNivo(DhDbFunctie.LeesLijstDeelobjectRelatie);
        }

        /// <summary>
        /// Adds the record when its key is new; when the key exists, the stored info object is kept
        /// and the new one dropped. Either way the kept object's location info is updated with
        /// force, so a record read twice keeps one entry updated twice.
        /// </summary>
        private void MergeRecordErBij(DhDbInfoDeelobjectRelatie InfoDor)
        {
            DhDbHashKeyDeelobjectRelatie mKey = new DhDbHashKeyDeelobjectRelatie(InfoDor);
            DhDbInfoDeelobjectRelatie mInfoDOR;
            // TryGetValue leaves mInfoDOR null when the key is absent, which selects the add
            // branch.
            this.DHash.TryGetValue(mKey, out mInfoDOR);
            if (mInfoDOR == null)
            {
                this.DHash.Add(mKey, InfoDor);
            }
            else
            {
                InfoDor = mInfoDOR;
            }
            InfoDor.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);            
        }

        /// <summary>
        /// Reads the three ids from fixed positions 0, 1 and 2 of the array rather than by table
        /// enum, and gives the result a fresh LocatieInfo.
        /// </summary>
        private static DhDbInfoDeelobjectRelatie VeldenArrayNaarInfoObject(object[] velden)
        {
            DhDbLog.LogAssert(velden != null, "OPDRLEESLIJSTDEELOBJREL_VA2IO_VELDENISNULL");

            DhDbInfoDeelobjectRelatie resultaat = new DhDbInfoDeelobjectRelatie();
            DhDbDeelobjectRelatie dor = new DhDbDeelobjectRelatie();
            dor.BouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[0]);
            dor.DeelobjectItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[1]);
            dor.DeelobjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[2]);
            resultaat.Record = dor;
            resultaat.LocatieInfo = new DhDbLocatieInfo();
            return resultaat;
        }
        #endregion
    }

    #region | Verwijderopdracht: VERW-DOR |

    /// <summary>
    /// De opbouw van het opdracht-object is compleet.
    /// 
    /// De nu te verwijderen DeelobjectRelatie wordt 
    /// 1) als door de kritiek gestemde versie opgezocht, nadat tegelijk de kritieke versie is geverifieerd.
    /// 2) in de Db verwijderd.
    /// 3) in de Memory verwijderd.
    /// </summary>
    internal class DhDbOpdrachtVerwijderDeelobjectRelatie : AldeRenOpdrachtVerwijder
    {
        #region | Geometrie |

        /// <summary>
        /// The key of the relation to delete; the object keys may be swapped for Tids on a
        /// multi-partition database.
        /// </summary>
        private Guid BouwobjectId;
        private Guid DeelobjectItemId;
        private Guid DeelobjectId;

        /// <summary>
        /// The trace is written at the earlier level; later traces of this command use Forbidden.
        /// </summary>
        internal DhDbOpdrachtVerwijderDeelobjectRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid deelobjectId, byte niveau)
        {
            this.BouwobjectId = bouwobjectId;
            this.DeelobjectItemId = deelobjectItemId;
            this.DeelobjectId = deelobjectId;
            mActieDbpNivo = niveau;

            DhDbLog.LogTrace("OPDRVERWIJDERDEELOBJREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-DOR,id=" + bouwobjectId + "|" + deelobjectItemId + "|" + deelobjectId + ",Nivo=" + niveau);
            TraceLevelFysDb = DhDbLogSeverity.Forbidden;
        }

        #endregion

        #region | MemoryDb <-> Db |

        /// <summary>
        /// Order matters: verify and find the critical record in memory, delete the row in the Db,
        /// then delete in memory. A database failure therefore never leaves memory out of step with
        /// the Db.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRVERWIJDERDEELOBJREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERDEELOBJREL_BEWERKDB_MEMDBISNULL");

            DhDbMemDbpManager MemDbp = (DhDbMemDbpManager)IMemDbpManager;
            bool IsMultiPartitie = MemDbp.IsMultiPartitieDb;

            // Sets the database kind in the SQL builder before any query or parameter is built for
            // this database.
            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // Outside the try, so an exception from the verification is neither wrapped nor
            // disposes any commands, and nothing is deleted.
            DhDbDeelobjectRelatieRec KritiekeVersieDeelobjectRelatie = MemDbp.DeelobjectRelatieSet.VerifieerVerwijderDoorUser(BouwobjectId, DeelobjectItemId, DeelobjectId);

            // Null the first time for this database; after a successful run it holds the cached
            // delete command.
            DbCommand command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.DOR_VERW);
            bool CommandIsNieuw = command == null;
            try
            {
                Guid bouwobjectSleutel, deelobjectSleutel;
                if (IsMultiPartitie)
                {
                    // On a multi-partition database the keys are the Tids of the owning
                    // bouwobject, reached through the item-relation owner, and of the first
                    // deelobject in the record's QHoortBijDeelobject queue; DeelobjectItemId is
                    // used as is.
                    DhDbAlgObjectRec bouwobject = ((DhDbDeelobjectItemRelatieRec)KritiekeVersieDeelobjectRelatie.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                    DhDbAlgObjectRec deelobject = (DhDbAlgObjectRec)KritiekeVersieDeelobjectRelatie.QHoortBijDeelobject.QHead.Data;
                    bouwobjectSleutel = bouwobject.Tid;
                    deelobjectSleutel = deelobject.Tid;
                }
                else
                {
                    bouwobjectSleutel = BouwobjectId;
                    deelobjectSleutel = DeelobjectId;
                }

                // A new command is built with Tid or Id columns depending on IsMultiPartitie at
                // that moment, and that column choice stays with the cached command on reuse.
                if (CommandIsNieuw)
                {
                    DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
                    DhDbVeld bouwobjectId = tabel.Velden[IsMultiPartitie ? (int)DhDbTabelDeelobjectRelatie.BouwobjectTid : (int)DhDbTabelDeelobjectRelatie.BouwobjectId];
                    DhDbVeld deelobjectItemId = tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId];
                    DhDbVeld deelobjectId = tabel.Velden[IsMultiPartitie ? (int)DhDbTabelDeelobjectRelatie.DeelobjectTid : (int)DhDbTabelDeelobjectRelatie.DeelobjectId];

                    List<DhDbVeld> velden = new List<DhDbVeld>();
                    velden.Add(bouwobjectId);
                    velden.Add(deelobjectItemId);
                    velden.Add(deelobjectId);
                    String query = "DELETE FROM " + tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

                    command = Db.CreateDbCommand();
                    command.CommandText = query;

                    object waardeBouwobject = DhDbDataManager.GuidToObject(bouwobjectSleutel, false, "VERW-DOR-BoId");
                    object waardeItem = DhDbDataManager.GuidToObject(DeelobjectItemId, false, "VERW-DOR-ItemId");
                    object waardeDeelobject = DhDbDataManager.GuidToObject(deelobjectSleutel, false, "VERW-DOR-DoId");

                    DhDbSqlBouwer.ParameterToevoegen(command, bouwobjectId, waardeBouwobject);
                    DhDbSqlBouwer.ParameterToevoegen(command, deelobjectItemId, waardeItem);
                    DhDbSqlBouwer.ParameterToevoegen(command, deelobjectId, waardeDeelobject);
                }
                else
                {
                    // For a reused command only the values are set, in the same order as the
                    // fields were added when it was built: bouwobject, item, deelobject.
                    int code = 0;
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, bouwobjectSleutel, false, "VERW-DOR-BoId");
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, DeelobjectItemId, false, "VERW-DOR-ItemId");
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, deelobjectSleutel, false, "VERW-DOR-DoId");
                }

                AldeRenOpdrachtVerwijder.BewerkDatabaseMetSql(Db, MemDbp.DBPartitie, command, 1);

                AldeRenOpdracht.WisParameters(command);

                // Only a command that ran without error is cached.
                if (CommandIsNieuw) // Als de DbCommand nieuw was
                {
                    Db.SetReuseDbCommand(eDhDbReuseDbCommand.DOR_VERW, command); // dan de nieuwe waarde bewaren voor hergebruik
                }
            }
            catch (Exception e)
            {
                // Only a newly created command is disposed directly; a reused one comes from the
                // cache, which the next call clears as a whole.
                if (CommandIsNieuw)
                {
                    AldeRenOpdracht.DisposeCommand(command);
                }
                Db.DisposeAlleReusableDbCommands();

                // Rethrowing here skips the memory delete and the level update.
                throw new DhDbException("OPDRVERWIJDERDEELOBJREL_BEWERKDB_FAAL", DhDbLogSeverity.Warning, "Uitvoering opdracht verwijder-deelobjectrelatie faalt", e);
            }

            // Deletes the record found during verification, not a new lookup by ids.
            MemDbp.DeelobjectRelatieSet.VerwijderDoorUser(KritiekeVersieDeelobjectRelatie);
            UpdateCurDbNivo(DhDbFunctie.VerwijderDeelobjectRelatie);
        }
        #endregion
    }
    #endregion

    #region | Voegtoeopdracht: VOTO-DOR |

    /// <summary>
    /// De opbouw van het opdracht-object is compleet.
    /// 
    /// Eerst wordt de toevoeging in de Memory geverifieerd. Daarna wordt de informatieset in de Db en vervolgens in de Memory toegevoegd.
    /// </summary>
    internal class DhDbOpdrachtVoegToeDeelobjectRelatie : AldeRenOpdrachtVoegToe
    {
        #region | Geometrie |

        /// <summary>
        /// The relation to add; its ids are passed to the Db and the record itself to memory.
        /// </summary>
        private DhDbDeelobjectRelatie Record;
        /// <summary>
        /// Passed to the memory verification to allow an instance relation.
        /// </summary>
        private bool StaInstantieDorToe;

        /// <summary>
        /// niveau defaults to 0 when left out.
        /// </summary>
        internal DhDbOpdrachtVoegToeDeelobjectRelatie(DhDbDeelobjectRelatie dor, bool staInstantieDorToe, byte niveau = 0)
        {
            this.Record = dor;
            this.StaInstantieDorToe = staInstantieDorToe;
            mActieDbpNivo = niveau;
            DhDbLog.LogTrace("OPDRVOEGTOEDEELOBJREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VOTO-DOR,id=" + dor.BouwobjectId + "|" + dor.DeelobjectItemId + "|" +
                dor.DeelobjectId + ",InstDorMag=" + staInstantieDorToe + ",Nivo=" + niveau);
            TraceLevelFysDb = DhDbLogSeverity.Forbidden;
        }

        #endregion

        #region | MemoryDb <-> Db |

        /// <summary>
        /// Verify in memory, insert in the Db, then add in memory; memory only changes once the
        /// insert has succeeded.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRVOEGTOEDEELOBJREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEDEELOBJREL_BEWERKDB_MEMDBISNULL");

            DhDbMemDbpManager MemDbp = (DhDbMemDbpManager)IMemDbpManager;
            bool IsMultiPartitie = MemDbp.IsMultiPartitieDb;

            DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // Called outside the try, so a rejected addition throws before any Db work and without
            // touching the command cache.
            MemDbp.DeelobjectRelatieSet.VerifieerVoegToeDoorUser(this.Record, this.StaInstantieDorToe, true);

            DbCommand command = Db.GetReuseDbCommand(eDhDbReuseDbCommand.DOR_VOTO);
            bool CommandIsNieuw = command == null;
            try
            {
                Guid bouwobjectId, deelobjectId;
                if (IsMultiPartitie)
                {
                    // Maps each object id to its Tid through the in-memory object set, since the
                    // multi-partition table stores Tids.
                    bouwobjectId = MemDbp.AlgObjectSet.GetTidAdhvId(this.Record.BouwobjectId);
                    deelobjectId = MemDbp.AlgObjectSet.GetTidAdhvId(this.Record.DeelobjectId);
                }
                else
                {
                    bouwobjectId = this.Record.BouwobjectId;
                    deelobjectId = this.Record.DeelobjectId;
                }

                if (CommandIsNieuw)
                {
                    DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectRelatie];
                    DhDbVeld BouwobjectId = tabel.Velden[IsMultiPartitie ? (int)DhDbTabelDeelobjectRelatie.BouwobjectTid : (int)DhDbTabelDeelobjectRelatie.BouwobjectId];
                    DhDbVeld DeelobjectItemId = tabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectItemId];
                    DhDbVeld DeelobjectId = tabel.Velden[IsMultiPartitie ? (int)DhDbTabelDeelobjectRelatie.DeelobjectTid : (int)DhDbTabelDeelobjectRelatie.DeelobjectId];

                    List<DhDbVeld> velden = new List<DhDbVeld>();
                    velden.Add(BouwobjectId);
                    velden.Add(DeelobjectItemId);
                    velden.Add(DeelobjectId);
                    // Column list and parameter list come from the same three fields in the same
                    // order, so each value lands in its own column.
                    String query = "INSERT INTO " + tabel.Naam + " (" + DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheiden) + ") VALUES (" +  DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.KommaGescheidenParameter) + ")";

                    command = Db.CreateDbCommand();
                    command.CommandText = query;

                    object waardeBouwobject = DhDbDataManager.GuidToObject(bouwobjectId, false, "VOTO-DOR-BoId");
                    object waardeItem = DhDbDataManager.GuidToObject(this.Record.DeelobjectItemId, false, "VOTO-DOR-ItemId");
                    object waardeDeelobject = DhDbDataManager.GuidToObject(deelobjectId, false, "VOTO-DOR-DoId");

                    DhDbSqlBouwer.ParameterToevoegen(command, BouwobjectId, waardeBouwobject);
                    DhDbSqlBouwer.ParameterToevoegen(command, DeelobjectItemId, waardeItem);
                    DhDbSqlBouwer.ParameterToevoegen(command, DeelobjectId, waardeDeelobject);
                }
                else
                {
                    // Reused command: the values are set in the order bouwobject, item,
                    // deelobject, matching how it was built.
                    int code = 0;
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, bouwobjectId, false, "VOTO-DOR-BoId");
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, this.Record.DeelobjectItemId, false, "VOTO-DOR-ItemId2");
                    DhDbSqlBouwer.ParameterZettenGuid(command, ref code, deelobjectId, false, "VOTO-DOR-DoId");
                }

                AldeRenOpdrachtVoegToe.BewerkDatabaseMetSql(Db, MemDbp.DBPartitie, command);

                AldeRenOpdracht.WisParameters(command);

                if (CommandIsNieuw) // Als de DbCommand nieuw was
                {
                    Db.SetReuseDbCommand(eDhDbReuseDbCommand.DOR_VOTO, command); // dan de nieuwe waarde bewaren voor hergebruik
                }
            }
            catch (Exception e)
            {
                // As with delete: a new command is disposed, every cached command is dropped, and
                // the wrapped error skips the memory add.
                if (CommandIsNieuw)
                {
                    AldeRenOpdracht.DisposeCommand(command);
                }
                Db.DisposeAlleReusableDbCommands();

                throw new DorviNo.DhDbException("OPDRVOEGTOEDEELOBJREL_BEWERKDB_FAAL", DhDbLogSeverity.Warning, "Uitvoering opdracht voegtoe-deelobjectrelatie faalt", e);
            }

            // Adds the record to memory only after the Db insert has succeeded.
            MemDbp.DeelobjectRelatieSet.VoegToeDoorUser(this.Record);
            UpdateCurDbNivo(DhDbFunctie.VoegToeDeelobjectRelatie);

        }
        #endregion
    }
    #endregion
}
