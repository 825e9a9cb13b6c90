/*
 * Checks whether a deelobjectitemrelatie exists (BEST-DOIR) and reads one (LEES-DOIR), both by
 * BouwobjectId and DeelobjectItemId, and supplies a hash key that compares relations by those two
 * ids. Each command builds a parameterized SELECT for the DeelobjectItemRelatie table, runs it
 * through its base class against the memory manager's DBPartitie, and updates location info only
 * when a row was found. A failure is wrapped in a DhDbException and the command is disposed either
 * way. Only on success does the command call UpdateCurDbNivo, passing whether a row was found.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;
using System.Data.Common;


namespace DhDbData.Opdrachten.DeelobjectItemRelatie
{
    #region | Mededelingsopdracht: BEST-DOIR |

    /// <summary>
    /// Stelt vast of een deelobjectitemrelatie met gegeven BouwobjectId en DeelobjectItemId in de Db bestaat
    /// en werkt bij een gevonden record de locatie-informatie bij.
    /// </summary>
    internal class DhDbOpdrachtBestaatDeelobjectItemRelatie : DhDbOpdrachtBestaat
    {
        #region | Geometrie |

        /// <summary>
        /// Lookup key of the relation, fixed at construction and bound as the two query parameters.
        /// </summary>
        private Guid bouwobjectId, deelobjectItemId;
        /// <summary>
        /// Created up front, so a caller can read it even when nothing was found; it is only
        /// updated on a hit.
        /// </summary>
        internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

        #endregion

        /// <summary>
        /// The trace below is written with the TraceLevelFysDb in force before this constructor
        /// sets it to Alert.
        /// </summary>
        internal DhDbOpdrachtBestaatDeelobjectItemRelatie(Guid bouwobjectId, Guid deelobjectItemId, bool forceer, byte niveau)
        {
            this.bouwobjectId = bouwobjectId;
            this.deelobjectItemId = deelobjectItemId;
            mForce = forceer;
            mActieDbpNivo = niveau;
            DhDbLog.LogTrace("OPDRBESTAATDEELOBJITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:BEST-DOIR,id=" + bouwobjectId + "|" + deelobjectItemId);
            TraceLevelFysDb = DhDbLogSeverity.Alert;
        }

        #region | MemoryDb <-> Db |

        /// <summary>
        /// Counts the rows matching both ids; a count above zero counts as found, which drives both
        /// the location-info update and the value reported to UpdateCurDbNivo.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRBESTAATDEELOBJITEMREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");

            DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];
            DhDbVeld bouwobjectId = tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];

            DhDbVeld deelobjectItemId = tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];
            List<DhDbVeld> velden = new List<DhDbVeld>();
            velden.Add(bouwobjectId);
            velden.Add(deelobjectItemId);
            // The WHERE clause and the parameters added below come from the same two field
            // objects, so the clause and its bound values refer to the same columns.
            String query = "SELECT Count (*) FROM " + tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

            DbCommand command = null;
            bool resultaatGevonden = false;
            try
            {
                object waardeBouwobject = DhDbDataManager.GuidToObject(this.bouwobjectId, false, "BEST-DOIR-BoId");
                object waardeItem = DhDbDataManager.GuidToObject(this.deelobjectItemId, false, "BEST-DOIR-ItemId"); 

                // Everything from the value conversion on sits inside the try, so any failure is
                // wrapped and still reaches the disposal in finally.
                command = db.CreateDbCommand();

                command.CommandText = query;
                DhDbSqlBouwer.ParameterToevoegen(command, bouwobjectId, waardeBouwobject);
                DhDbSqlBouwer.ParameterToevoegen(command, deelobjectItemId, waardeItem);

                // The interface is cast to the concrete DhDbMemDbpManager to reach DBPartitie;
                // another implementation throws InvalidCastException here, which the catch below
                // wraps.
                resultaatGevonden = DhDbOpdrachtBestaat.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command) > 0;
                if (resultaatGevonden)
                {
                    // Runs only for an existing record, passing the current level, the action
                    // level and the force flag.
                    Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
                }
            }
            catch (Exception e)
            {
                // Rethrowing leaves this method before UpdateCurDbNivo, so a failed check never
                // changes the current level.
                throw new DhDbException("OPDRBESTAATDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.Warning, "Uitvoering opdracht bestaat-deelobjectitemrelatie faalt", e);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(command);
            }

            // Reached only when the query succeeded; reports found or not together with mForce.
            UpdateCurDbNivo(resultaatGevonden, mForce, DhDbFunctie.BestaatDeelobjectItemRelatie);
        }
        #endregion
    }
    #endregion

    #region | Hashkey Deelobjectitemrelatie |

    /// <summary>
    /// Dictionary key for a deelobjectitemrelatie info object: two keys are equal when their
    /// records have the same BouwobjectId and DeelobjectItemId.
    /// </summary>
    internal class DhDbHashKeyDeelobjectItemRelatie
    {
        internal DhDbInfoDeelobjectItemRelatie Info;
        /// <summary>
        /// Computed once in the constructor, so the record's two ids must not change while the key
        /// is stored in a dictionary.
        /// </summary>
        private int hashCode;

        internal DhDbHashKeyDeelobjectItemRelatie(DhDbInfoDeelobjectItemRelatie info)
        {
            this.Info = info;
            int code1 = this.Info.Record.BouwobjectId.GetHashCode();
            int code2 = this.Info.Record.DeelobjectItemId.GetHashCode();
            // XOR of the two Guid hashes: equal id pairs always give equal hashes, and a swapped
            // pair gives the same hash too, but Equals still tells them apart.
            this.hashCode = code1 ^ code2;
        }

        public override bool Equals(object obj)
        {
            bool resultaat = false;
            // An `is` test is false for null and for other types, so those compare unequal without
            // an exception.
            if (obj is DhDbHashKeyDeelobjectItemRelatie)
            {
                DhDbDeelobjectItemRelatie Dor = ((DhDbHashKeyDeelobjectItemRelatie)obj).Info.Record;
                resultaat = ((Dor.BouwobjectId == this.Info.Record.BouwobjectId) &&
                             (Dor.DeelobjectItemId == this.Info.Record.DeelobjectItemId));
            }
            return resultaat;
        }

        public override int GetHashCode() // noodzakelijk vanwege dictionary-gebruik
        {
            return this.hashCode;
        }
    }
    #endregion

    #region | Leesopdracht: LEES-DOIR |

    /// <summary>
    /// Leest de deelobjectitemrelatie met gegeven BouwobjectId en DeelobjectItemId uit de Db.
    /// </summary>
    internal class DhDbOpdrachtLeesDeelobjectItemRelatie : AldeRenOpdrachtLees
    {
        #region | Geometrie |

        /// <summary>
        /// Lookup key, bound as the two query parameters.
        /// </summary>
        private Guid bouwobjectId, deelobjectItemId;
        /// <summary>
        /// Stays null until a matching row is read, unless it was set beforehand.
        /// </summary>
        internal DhDbInfoDeelobjectItemRelatie Info = null;
        #endregion

        /// <summary>
        /// As with BEST-DOIR, the constructor trace uses the earlier TraceLevelFysDb before it is
        /// set to Alert.
        /// </summary>
        internal DhDbOpdrachtLeesDeelobjectItemRelatie(Guid bouwobjectId, Guid deelobjectItemId, bool forceer, byte niveau)
        {
            this.bouwobjectId = bouwobjectId;
            this.deelobjectItemId = deelobjectItemId;
            mForce = forceer;
            mActieDbpNivo = niveau;
            DhDbLog.LogTrace("OPDRLEESDEELOBJITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:LEES-DOIR,id=" + bouwobjectId + "|" + deelobjectItemId);
            TraceLevelFysDb = DhDbLogSeverity.Alert;
        }

        #region | MemoryDb <-> Db |

        /// <summary>
        /// Selects the full row for both ids, turns the first result row into an info object and
        /// updates its location info; found means at least one row came back.
        /// </summary>
        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRLEESDEELOBJITEMREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESDEELOBJITEMREL_BEWERKDB_MEMDBISNULL");

            DhDbTabel tabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.DeelobjectItemRelatie];
            DhDbVeld bouwobjectId = tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId];
            DhDbVeld deelobjectItemId = tabel.Velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId];

            List<DhDbVeld> velden = new List<DhDbVeld>();
            velden.Add(bouwobjectId);
            velden.Add(deelobjectItemId);
            String query = "SELECT * FROM " + tabel.Naam + " WHERE " + DhDbSqlBouwer.MaakVeldenOpsomming(velden, VeldenOpsomming.AndGescheidenWaardeIsParameter) + ";";

            DbCommand command = null;
            bool resultaatGevonden = false;
            try
            {
                object waardeBouwobject = DhDbDataManager.GuidToObject(this.bouwobjectId, false, "LEES-DOIR-BoId");
                object waardeItem = DhDbDataManager.GuidToObject(this.deelobjectItemId, false, "LEES-DOIR-ItemId");

                command = db.CreateDbCommand();
                command.CommandText = query;

                DhDbSqlBouwer.ParameterToevoegen(command, bouwobjectId, waardeBouwobject);
                DhDbSqlBouwer.ParameterToevoegen(command, deelobjectItemId, waardeItem);

                byte kolommenLezen = 4;
                int kolommenSystemInzetten = 1; 
                int velInzetten = 1;

                // The cast to DhDbMemDbpManager gives access to DBPartitie; the three counts above
                // are passed on together with the command.
                List<Object[]> resultaat = AldeRenOpdrachtLees.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, command, kolommenLezen, kolommenSystemInzetten, velInzetten);

                resultaatGevonden = (resultaat.Count != 0);

                if (resultaatGevonden)
                {
                    // An Info already present is kept and only its location info is updated;
                    // otherwise only row 0 is converted, even if more rows came back.
                    if (this.Info == null)
                    {
                        Object[] veldenArray = resultaat[0];
                        this.Info = VeldenArrayNaarInfoObject(veldenArray);
                    }

                    Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a failed conversion, is wrapped; UpdateCurDbNivo is then
                // skipped.
                throw new DorviNo.DhDbException("OPDRLEESDEELOBJITEMREL_BEWERKDB_FAAL", DhDbLogSeverity.Warning, "Uitvoering opdracht lees-deelobjectitemrelatie faalt", e);
            }
            finally
            {
                AldeRenOpdracht.DisposeCommand(command);
            }

            UpdateCurDbNivo(resultaatGevonden, mForce, DhDbFunctie.LeesDeelobjectItemRelatie);
        }

        /// <summary>
        /// Picks each id out of the row by its DhDbTabelDeelobjectItemRelatie index, so the row
        /// must be in table column order; the result always gets a fresh LocatieInfo.
        /// </summary>
        internal static DhDbInfoDeelobjectItemRelatie VeldenArrayNaarInfoObject(Object[] velden)
		{
            DhDbLog.LogAssert(velden != null, "OPDRLEESDEELOBJITEMREL_VA2IO_VELDENISNULL");

            DhDbInfoDeelobjectItemRelatie resultaat = new DhDbInfoDeelobjectItemRelatie();
            DhDbDeelobjectItemRelatie doir = new DhDbDeelobjectItemRelatie();
            doir.BouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelDeelobjectItemRelatie.BouwobjectId]);
            doir.DeelobjectItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelDeelobjectItemRelatie.DeelobjectItemId]);
            doir.BronBouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[(int)DhDbTabelDeelobjectItemRelatie.BronBouwobjectId]);
            resultaat.Record = doir;
            resultaat.LocatieInfo = new DhDbLocatieInfo();
            return resultaat;
		}
        #endregion
    }
    #endregion
}
