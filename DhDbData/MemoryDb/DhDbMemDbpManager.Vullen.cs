/*
 * Fills the in-memory database partition from the physical database, then checks the loaded data
 * and reports on it. It also keeps per-class filter-match lists and reads and writes single values
 * in the configuration and sequence-number admin tables. VulMemoryDbp resets an earlier fill and
 * picks one of two table readers depending on the database kind. String interning stays open for
 * the whole read and the post-load checks. The read and write methods for the sequence-number
 * admin table share the VolgNrAdminRecordAanwezigInFysiekeDatabase flag: a read sets it from
 * whether a row came back, and a write uses it to choose between UPDATE and INSERT. Every SQL
 * method overwrites CommandText on the caller's Command.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

using DorviNo;
using ValleZa;
using DhDbData.Kluis2;

using RESID_LIB_DHDBDATA = DhDbData.Properties.Resources;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Manager van de MemoryDatabasePartitie.
    /// </summary>
    /// <remarks>
    /// De enige referenties naar de MemoryDatabasePartitie verlopen via deze klasse. Achter deze interface
    /// is voor de klanten van deze klasse onzichtbaar hoe en met wat voor datastructuren de Partitie is opgebouwd.
    /// </remarks>
    public partial class DhDbMemDbpManager : IDhDbMemDbpManager
    {
        #region Overwegend private operationele code

        #region Vullen memory-database

        // Attribuut-initialisatie voor de Boltypen die deze instelling hebben.
        internal void InitialiseerFilterMatchInfoInBots()
        {
            // Makes the method run once: the flag is set only after every class record has been
            // handled, so an exception part-way leaves it false and a later call starts again from
            // the first record.
            if (FilterMatchInfoInBotsZijnGeinitialiseerd) return;

            // Only the class type at index 1 of the collection is walked, one iteration per class
            // record in its relation array.
            DhDbKlasseTypeRec BoT = KlasseTypeSet.Verzameling[1];
            for (int i = 0; i < BoT.RelatieKlasseType2KlasseRec.Length; i++)
            {
                DhDbKlasseRec Bo = BoT.RelatieKlasseType2KlasseRec[i];
                // Each class record gets a new info object, which replaces any earlier one before
                // its lists are rebuilt.
                Bo.KlasseBotFilterMatchInfo = new DhDbKlasseBotFilterMatchInfo();

                // Tel het aantal te verwerken Bo-indexen voor dit Bo.
                UInt32 aantalBoIndexen = 0;
                // Two-pass build: first the counts for all filter-match Bo types are summed into
                // aantalBoIndexen (flag true), then a list of exactly that size is allocated and
                // filled in a second pass over the same types.
                foreach (DhDbAlgObjectType BoType in DhDbAlgObjectTypeSet.BoAlgObjectTypenVoorFilterMatch)
                {
                    TelAantallenAlgObjectenOp(Bo, BoType, true, ref aantalBoIndexen);
                }
                // Maak het bijbehorende BouwObject-array aan en vul het met FilterMatch-nummers.
                Bo.KlasseBotFilterMatchInfo.BoList.Alloceer1OpNRelatie(aantalBoIndexen, MemDbpGlobals.FilterMatchBoListResizeInfo);
                // An empty list is still allocated when the count is zero, but the fill pass is
                // skipped then.
                if (aantalBoIndexen != 0)
                {
                    foreach (DhDbAlgObjectType BoType in DhDbAlgObjectTypeSet.BoAlgObjectTypenVoorFilterMatch)
                    {
                        // The list field is passed by ref, so the callee can assign it directly on
                        // the class record's info object.
                        DeelFilterMatchNummersUit(Bo, BoType, ref Bo.KlasseBotFilterMatchInfo.BoList, MemDbpGlobals.FilterMatchBoListResizeInfo, true);
                    }
                }

                // Analoog aan het zojuist gedane Bo werk voor Fbo's.
                UInt32 aantalFboIndexen = 0;
                // Same count, allocate and fill sequence for the Fbo types, with flag false and a
                // separate resize setting.
                foreach (DhDbAlgObjectType FboType in DhDbAlgObjectTypeSet.FboAlgObjectTypenVoorFilterMatch)
                {
                    TelAantallenAlgObjectenOp(Bo, FboType, false, ref aantalFboIndexen);
                }
                Bo.KlasseBotFilterMatchInfo.FboList.Alloceer1OpNRelatie(aantalFboIndexen, MemDbpGlobals.FilterMatchFboListResizeInfo);
                if (aantalFboIndexen != 0)
                {
                    foreach (DhDbAlgObjectType FboType in DhDbAlgObjectTypeSet.FboAlgObjectTypenVoorFilterMatch)
                    {
                        DeelFilterMatchNummersUit(Bo, FboType, ref Bo.KlasseBotFilterMatchInfo.FboList, MemDbpGlobals.FilterMatchFboListResizeInfo, false);
                    }
                }

                // Relevants evalueren.
                DhDbMemDbpZoekLib.EvalueerFilterMatchVoorBot(Bo, this);
            }

            // Reached only when the loop has finished for every class record.
            FilterMatchInfoInBotsZijnGeinitialiseerd = true;
        }

        /// <summary>
        /// Vult de memory-databasepartitie vanuit de fysieke database.
        /// </summary>
        /// <param name="DB">Momenteel werkende DB-koppeling.</param>
        /// <param name="Command">Momenteel te gebruiken command/transactie.</param>
        internal void VulMemoryDbp(DhDbKluisDatabase DB, DbCommand Command)
        {
            // Een eerder gevulde partitie eerst leegmaken.
            if (MemDbpStatus != DhDbMemDbpStatus.Initieel)
                Reset();

            // The status leaves Initieel before any table is read, so a later call resets the
            // partition first.
            MemDbpStatus = DhDbMemDbpStatus.StartVullen;
            // The global sort setting is read once and handed to the readers negated.
            bool LeesTabellenGesorteerdIn = DhDbGlobals.LeesTabellenGesorteerdIn;
            String KluisObjectNrTag = DBPartitie.KluisObjectNrTagDefault;
            DhDbLog.LogTrace("MDBPMAN_VULMDBP_STARTALL", DhDbLogSeverity.LOG_TRACE,
                             KluisObjectNrTag + " Start vullen Memory-DatabasePartitie, zoekmod=" + DhDbTools.Bool2String(ZOEKMODUS) + ", sorteer=" + DhDbTools.Bool2String(LeesTabellenGesorteerdIn));

            // MemInfoD.Meet records a labelled measurement point, here before the physical
            // database is read and later around closing interning.
            MemInfoD.Meet("Voor lezen FDB");
            // Interning is opened before any table is read and closed only after the checks and
            // the status change to Operationeel.
            StringInterner.OpenInterning(true);
            // SQL Server Compact databases go through their own reader, and every other database
            // kind goes through the normal reader with the same arguments.
            if (DB.IsSsceDb)
            {   // SQL Server Compact Edition. 
                LeesTabellenInVoorSqlServerCe(DB, Command, ZOEKMODUS, !LeesTabellenGesorteerdIn);
            }
            else
            {   // Overige SQL Server varianten.
                LeesTabellenInNormaal(DB, Command, ZOEKMODUS, !LeesTabellenGesorteerdIn);
            }

            // The checks run in a fixed order on the fully loaded data: missing special items,
            // classes with unused sub-object types, item containers, broken instances, then the
            // statistics report tagged with the partition's object-number tag.
            ItemSet.ControleerOpOntbrekendeSpecialeItems(false);
            SignaleerBotsMetOngebruikteDots();
            {   // DbpStatistiek.
                CheckDbpVoorItemContainers();
                CheckDbpVoorKapotteInstanties();
                MemDbpGlobals.DbPartitieStatistiekBijOpenen.MaakRapportageString(KluisObjectNrTag);
            }

            // The partition counts as operational before interning is closed, so the closing and
            // its measurements come after that status change.
            MemDbpStatus = DhDbMemDbpStatus.Operationeel;
            MemInfoD.Meet("Voor closen interning");
            StringInterner.CloseInterning();
            MemInfoD.Meet("Na closen interning");
            DhDbLog.LogTrace("MDBPMAN_VULMDBP_EINDALL", DhDbLogSeverity.LOG_TRACE,
                              KluisObjectNrTag + " Klaar met vullen Memory-DatabasePartitie");
        }

        /// <summary>
        /// Rapporteert "te lange" flexdata of bereikdata.
        /// </summary>
        private void RapporteerTeLangeFlexdataEnBereiken()
        {
            // Walks every property record in the hash and flags flex data or range data of 10000
            // characters or more.
            foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> kvp in EigenschapSet.DHash)
            {
                DhDbEigenschapRec Eig = kvp.Value;
                bool flx = Eig.FlexData.Length >= 10000;
                bool brk = Eig.Bereik.Length >= 10000;
                if (flx || brk)
                {
                    // The owning object and item are the data of the first element in each of the
                    // property's two membership queues.
                    DhDbAlgObjectRec Pfl = (DhDbAlgObjectRec)Eig.QHoortBijAlgObject.QHead.Data;
                    DhDbItemRec Itm = (DhDbItemRec)Eig.QHoortBijItem.QHead.Data;
                    String AlgObjStr = Pfl.MaakAlgObjStrMetType();
                    String ItmStr = Itm.MaakItemStr();
                    String EigStr = null;
                    // Example: flex data of 12000 characters and range data of 500 gives "flexdata
                    // (12000)", and if both are long the text becomes "flexdata (12000) en
                    // bereikdata (15000)".
                    if (flx) EigStr = "flexdata (" + Eig.FlexData.Length.ToString() + ")";
                    if (brk)
                    {
                        // With only long range data, EigStr is still null here, and C# string
                        // concatenation treats null as empty, so the text starts directly with
                        // "bereikdata".
                        if (EigStr != null) EigStr += " en ";
                        EigStr += "bereikdata (" + Eig.Bereik.Length.ToString() + ")";
                    }
                    DhDbLog.LogTrace("MDBPMAN_RPLNGXML_LONGXML", DhDbLogSeverity.LOG_TRACE,
                        "EIG " + AlgObjStr + ItmStr + " heeft te lange " + EigStr);
                }
            }
        }

        /// <summary>
        /// Rapporteert BouwObjecttypen die niet al hun deelobjecttypen gebruiken.
        /// </summary>
        private void SignaleerBotsMetOngebruikteDots()
        {
            // Checks the same class type at index 1 as the filter-match set-up and counts class
            // records whose sub-object types are not all used.
            DhDbKlasseTypeRec BoT = KlasseTypeSet.Verzameling[1];
            int TeKappenBouwTypen = 0;
            String BoTNamen = null;
            String KluisObjectNrTag = DBPartitie.KluisObjectNrTagDefault;
            for (int i = 0; i < BoT.RelatieKlasseType2KlasseRec.Length; i++)
            {
                DhDbKlasseRec Bo = BoT.RelatieKlasseType2KlasseRec[i];
                if (!Bo.AlleDeelobjectTypenDoorDoirsGebruikt)
                {
                    TeKappenBouwTypen++;
                    // BoTNamen starts as null, and += on null yields just the right operand, so
                    // names pile up as "A|B|".
                    BoTNamen += Bo.KlasseBasisRec.NaamAfkorting + "|";

                    // Knot de bots ook af in geval de db alleen-lezen is.
                    if (DBPartitie.MagAlleenLezen)
                        Bo.HeeftNooitEbos = true;
                }
            }

            if (TeKappenBouwTypen > 0)
            {
                String TekstStart = KluisObjectNrTag + " BouwobjectTypen gebruiken niet al hun DeelobjectTypen: ";
                // If every class record is affected, the warning says "allemaal" instead of
                // listing names; otherwise the names follow an extra '|', as in ": |A|B|".
                if (TeKappenBouwTypen == BoT.RelatieKlasseType2KlasseRec.Length)
                    DhDbLog.LogWarning("MDBPMAN_SIBOTONGDOT_DOTUNUSED1", DhDbLogSeverity.LOG_WARNING, TekstStart + "allemaal");
                else
                    DhDbLog.LogWarning("MDBPMAN_SIBOTONGDOT_DOTUNUSED2", DhDbLogSeverity.LOG_WARNING, TekstStart + "|" + BoTNamen);
            }
        }
        #endregion vullen memory-database

        /// <summary>
        /// Schrijft een waarde in de configuratie-tabel.
        /// </summary>
        /// <param name="Key">De sleutel van de te schrijven waarde.</param>
        /// <param name="Waarde">De te schrijven waarde.</param>
        /// <param name="DB">De momenteel gebruikte DB-instantie.</param>
        /// <param name="Command">Het momenteel gebruikte Command-object.</param>
        private void ConfiguratieTabelSchrijfWaarde(DhDbTabelConfiguratieSleutels Key, String Waarde,
                                                    DhDbKluisDatabase DB, DbCommand Command)
        {
            DhDbLog.LogAssert(!String.IsNullOrEmpty(Waarde), "MDBPMAN_CNFTSCHR_NOWAARD");

            DhDbTabel ConfigTabel = DhDbDataManager.DataModel().Tabellen[(UInt16)DhDbTabellen.Configuratie];
            DhDbVeld SleutelVeld = ConfigTabel.Velden[(UInt16)DhDbTabelConfiguratie.Naam];
            DhDbVeld WaardeVeld = ConfigTabel.Velden[(UInt16)DhDbTabelConfiguratie.Waarde];

            // The value goes in as the @Waarde parameter, while the key's enum name is placed
            // between quotes in the WHERE clause.
            DbParameter WaardeParameter = Command.CreateParameter();
            WaardeParameter.ParameterName = "@Waarde";
            WaardeParameter.Value = Waarde ?? String.Empty;
            Command.Parameters.Add(WaardeParameter);
            Command.CommandText = "UPDATE " + ConfigTabel.Naam + " SET " + WaardeVeld.Naam + "=@Waarde" +
                                  " WHERE " + SleutelVeld.Naam + "='" + Key.ToString() + "';";
            // The finally block removes the added parameter, even if the query throws, so the
            // shared Command does not keep it for its next use.
            try
            {
                DB.QueryNietLees(Command, 1);
            }
            finally
            {
                Command.Parameters.Remove(WaardeParameter);
            }
        }

        /// <summary>
        /// Boekhoudt een volgnr in de fysieke db.
        /// </summary>
        /// <param name="Key">De id van welke boekhouding onderhanden is: EigVolgNr of ItemVolgNr.</param>
        /// <param name="Waarde">De momenteel genoteerde waarde.</param>
        /// <param name="DB">De momenteel gebruikte DB-instantie.</param>
        /// <param name="Command">Het momenteel gebruikte Command-object.</param>
        internal void VolgNrAdminTabelSchrijfWaarde(DhDbTabelVolgNrAdmin Key, String Waarde,
                                                    DhDbKluisDatabase DB, DbCommand Command)
        {
            DhDbTabel VolgNrTabel = DhDbDataManager.DataModel().Tabellen[(UInt16)DhDbTabellen.VolgNrAdmin];
            DhDbVeld HpidVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.Pid];
            DhDbVeld EigVolgNrVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject];
            DhDbVeld ItemVolgNrVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrHwmItem];
            // Becomes true only after an INSERT has been run, so that the shared flag is updated
            // at the end.
            Boolean InsertNeeded = false;

            // When the flag says a row exists, only the column for this key is updated; when it is
            // missing and Waarde is "0", nothing is written and the flag stays false.
            if (VolgNrAdminRecordAanwezigInFysiekeDatabase)
            {   // In beginsel maar 1 record per db.
                DhDbVeld VVeld;
                // Only the two high-water-mark keys map to a column here, and any other key
                // asserts and leaves VVeld null.
                switch (Key)
                {
                    case DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject: VVeld = EigVolgNrVeld; break;
                    case DhDbTabelVolgNrAdmin.VolgNrHwmItem: VVeld = ItemVolgNrVeld; break;
                    default: DhDbLog.LogAssert(false, "MDBPMAN_VNRATSCHR_KEY1"); VVeld = null; break;
                }

                String RecordUpdateCommandText = "UPDATE " + VolgNrTabel.Naam + " SET " + VVeld.Naam + "=" + Waarde;
                // In a multi-partition database the update is limited to the row whose Pid equals
                // HPidStr, and otherwise it applies to the whole table.
                if (IsMultiPartitieDb)
                    Command.CommandText = RecordUpdateCommandText + " WHERE " + HpidVeld.Naam + "=" + HPidStr + ";";
                else
                    Command.CommandText = RecordUpdateCommandText + ";";
                DB.QueryNietLees(Command, 1);
            }
            else
            {
                // Het administratie-record ontbreekt nog in de fysieke database.
                if (Waarde != "0")
                {   // voeg voor niet-nul-waarden een record toe, met 0 voor de andere waarde
                    String VljWaarden;
                    switch (Key)
                    {
                        // The values follow the column order (AlgObject mark, Item mark); example:
                        // Waarde "42" gives "42, 0" for the object key and "0, 42" for the item
                        // key.
                        case DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject: VljWaarden = Waarde + ", 0"; break;
                        case DhDbTabelVolgNrAdmin.VolgNrHwmItem: VljWaarden = "0, " + Waarde; break;
                        default: DhDbLog.LogAssert(false, "MDBPMAN_VNRATSCHR_KEY2"); VljWaarden = null; break;
                    }

                    // The new row also gets the lock column, set to 1 in both INSERT forms.
                    DhDbVeld LVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrLock];
                    String RecordInsertCommandText;
                    if (IsMultiPartitieDb)
                    {
                        // In a multi-partition database the Pid column comes first and is filled
                        // with HPidStr.
                        String Kolommen = String.Format("({0},{1},{2},{3})", HpidVeld.Naam, EigVolgNrVeld.Naam, ItemVolgNrVeld.Naam, LVeld.Naam);
                        RecordInsertCommandText = "INSERT INTO " + VolgNrTabel.Naam + Kolommen + " ";
                        Command.CommandText = RecordInsertCommandText +
                            "VALUES(" + HPidStr + ", " + VljWaarden + ", 1);";
                    }
                    else
                    {
                        String Kolommen = "(" + EigVolgNrVeld.Naam + "," + ItemVolgNrVeld.Naam + "," + LVeld.Naam + ")";
                        RecordInsertCommandText = "INSERT INTO " + VolgNrTabel.Naam + Kolommen + " ";
                        Command.CommandText = RecordInsertCommandText +
                            "VALUES(" + VljWaarden + ", 1);";
                    }
                    DB.QueryNietLees(Command, 1);
                    InsertNeeded = true;
                }
            }
            // After an INSERT the flag is set, so the next write for the other key runs an UPDATE
            // rather than a second INSERT.
            if (InsertNeeded)
                VolgNrAdminRecordAanwezigInFysiekeDatabase = true;
        }

        /// <summary>
        /// Leest een volgnr van de fysieke db terug.
        /// </summary>
        /// <param name="Key">De id van het record in de tabel waarin het gezocht moet worden.</param>
        /// <param name="DB">Het database object met de momenteel geclaimde kluis</param>
        /// <param name="Command">Het momenteel gebruikte Command-object.</param>
        /// <returns>De terugontvangen waarde.</returns>
        internal UInt32 VolgNrAdminTabelLeesWaarde(DhDbTabelVolgNrAdmin Key, DhDbKluisDatabase DB, DbCommand Command)
        {
            DhDbTabel VolgNrTabel = DhDbDataManager.DataModel().Tabellen[(UInt16)DhDbTabellen.VolgNrAdmin];

            DhDbVeld VVeld;
            // Unlike the writer, this method can also read the lock column.
            switch (Key)
            {
                case DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject: VVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject]; break;
                case DhDbTabelVolgNrAdmin.VolgNrHwmItem: VVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrHwmItem]; break;
                case DhDbTabelVolgNrAdmin.VolgNrLock: VVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.VolgNrLock]; break;
                default: DhDbLog.LogAssert(false, "MDBPMAN_VNRATLEES_SLEUTEL1"); VVeld = null; break;
            }

            String RecordSelectCommandText = "SELECT " + VVeld.Naam + " FROM " + VolgNrTabel.Naam;
            Object WaardeObj;
            UInt32 Waarde;
            if (IsMultiPartitieDb)
            {
                DhDbVeld HpidVeld = VolgNrTabel.Velden[(UInt16)DhDbTabelVolgNrAdmin.Pid];
                Command.CommandText = RecordSelectCommandText +
                                      " WHERE " + HpidVeld.Naam + "=" + HPidStr + ";";
            }
            else
            {
                Command.CommandText = RecordSelectCommandText + ";";
            }
            // The query returns one scalar from the first matching row, or null when there is
            // none.
            WaardeObj = DB.QueryLeesScalar(Command);

            // No row: the flag is cleared so the next write inserts one, and the default is 1 for
            // the lock and 0 for both marks.
            if (WaardeObj == null)
            {
                VolgNrAdminRecordAanwezigInFysiekeDatabase = false;
                Waarde = (Key == DhDbTabelVolgNrAdmin.VolgNrLock) ? 1U : 0U;
            }
            else
            {
                VolgNrAdminRecordAanwezigInFysiekeDatabase = true;
                // A row with a NULL in the requested column is a fatal error rather than a
                // default.
                if (WaardeObj is System.DBNull)
                    throw new DhDbException("MDBPMAN_VNRATLEES_DBNULL", DhDbLogSeverity.SEVERITY_FATAL,
                                            "Veldwaarde " + VolgNrTabel.Naam + "." + VVeld.Naam + " is System.DBNull", null);
                try
                {
                    switch (Key)
                    {
                        // Unboxing needs the exact stored type (Int32 for the object mark, Int16
                        // for the item mark, Boolean for the lock); any other type throws
                        // InvalidCastException, which the catch turns into a fatal DhDbException.
                        case DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject: Waarde = (UInt32)(Int32)WaardeObj; break;
                        // A negative stored value wraps when cast to UInt32, so -1 becomes
                        // 4294967295; if overflow checking is on, the exception is caught below
                        // instead.
                        case DhDbTabelVolgNrAdmin.VolgNrHwmItem: Waarde = (UInt32)(Int16)WaardeObj; break;
                        case DhDbTabelVolgNrAdmin.VolgNrLock: Waarde = ((Boolean)WaardeObj) ? 1U : 0U; break;
                        default: DhDbLog.LogAssert(false, "MDBPMAN_VNRATLEES_SLEUTEL2"); Waarde = 0; break;
                    }
                }
                catch (Exception VoorVal)
                {
                    throw new DhDbException("MDBPMAN_VNRATLEES_TYPECAST", DhDbLogSeverity.SEVERITY_FATAL,
                                            String.Format("Veldwaarde {0}.{1} is niet numeriek: {2}", VolgNrTabel.Naam, VVeld.Naam, WaardeObj),
                                            VoorVal);
                }
            }
            // Holds either the default from the no-row branch or the converted column value.
            return Waarde;
        }

        #endregion overwegend private operationele code
    }
}
