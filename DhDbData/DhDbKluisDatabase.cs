/*
 * Wraps one ADO.NET connection, owned by a DhDbDatabaseManager, and runs every SQL command of the
 * data layer through it. Each query method first binds the command to DbConnection and to the
 * current transaction, then runs it as a non-query, scalar, full result set, single record, single
 * column, or a streamed read series, and wraps provider errors in DhDbException with a dump of the
 * SQL. At most one transaction is tracked, keyed by a context value so that only the context that
 * began it can end it. A running read series blocks both the other query methods and transaction
 * begin and end. It also reads and validates items of the configuration table, updates the lock
 * record with retries, keeps a per-enum table of reusable commands, and hands path and
 * connection-state questions to the manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;
using DorviNo;
using LorsaLin;
using ValleZa;

namespace DhDbData
{
    /// <summary>
    /// Deze class bevat alle database-dependend code. In principe zou het mogelijk moeten zijn alleen deze class aan te passen om andere soorten databases te ondersteunen.
    /// </summary>
    internal class DhDbKluisDatabase
    {
        /// <summary>
        /// SchrijfSlotRecord writes this value straight into its WHERE clause, so the Slot table
        /// must hold a row with this Id, or the check that exactly one row was updated fails.
        /// </summary>
        private const int SLOTTABSLOTIDITEM = 1; //waarde in SLOT.SLOT_ID
        /// <summary>
        /// Counts attempts, not sleeps: SchrijfSlotRecord sleeps only between failed attempts, so
        /// 30 attempts give at most 29 sleeps of SLOTRETRYSLAAPTIJD, about 1.45 s of waiting plus
        /// the time of the attempts themselves.
        /// </summary>
        private const int MAXAANTSLOTRETRY = 30;        //1,5 seconden
        private const int SLOTRETRYSLAAPTIJD = 50;      //50ms

        #region Member variables

        /// <summary>
        /// Set once the first change has been marked and never cleared in this class, so
        /// ZetChangeMark is reached at most once per instance through QueryNietLeesIntern and
        /// MarkeerWijziging.
        /// </summary>
        private bool mDbIsGewijzigd;

        /// <summary>
        /// Filled by LeesDbVersie with the part of the stored version text before the first '.',
        /// for example "03" for "03.00".
        /// </summary>
        internal string mDbVersie;


        internal bool IsConnectieNaarTijdelijkDb;
        /// <summary>
        /// The connection every command is bound to just before it runs; the manager opens and
        /// closes it, and CheckDatabaseConnectieStatus(true) asserts it is open before each query.
        /// </summary>
        internal DbConnection DbConnection;
        private DbProviderFactory mProviderFactory;
        
        internal DbTransaction mTransactie;             //null indien geen transactie
        /// <summary>
        /// At most one command carries mTransactie at a time; BindTransactieAanCommand unhooks the
        /// previous one before binding the next, and ending the transaction unhooks it too.
        /// </summary>
        internal DbCommand CommandMetTransactie;
        /// <summary>
        /// Geen means no transaction is active; BeginTransactie sets it, and EindeTransactie only
        /// ends the transaction when the caller passes this same value.
        /// </summary>
        internal eDhDbTransactieContext mTransactieContext;
        internal DhDbDatabaseManager DatabaseManager;

        /// <summary>
        /// True between QueryLeesSerieStart and QueryLeesSerieStop; while set, the other query
        /// methods assert and transaction begin and end throw, because the open data reader still
        /// occupies the connection.
        /// </summary>
        private bool mLeesSerieBezig;
        private DbDataReader mLeesSerieDataReader;
        /// <summary>
        /// Number of fields expected per streamed record; -1 whenever no read series runs.
        /// </summary>
        private int mLeesSerieNVeld = -1;
        #endregion

        /// <summary>
        /// Built once in the static constructor, so MaakStandaardDatumEnTijdString yields text in
        /// the culture-independent form yyyy-MM-dd HH:mm:ss, since the "G" format is the short date
        /// pattern followed by the long time pattern.
        /// </summary>
        private static readonly DateTimeFormatInfo mDateTimeFormatInfo;
        private const string mDateTimeFormatStr = "G"; //vgl http://msdn.microsoft.com/en-us/library/system.globalization.datetimeformatinfo.general%28v=vs.110%29.aspx

        /// <summary>
        /// Runs before first use of the class; it demands that the data manager is initialised,
        /// then sets up the fixed date and time patterns used for the lock-record timestamp.
        /// </summary>
        static DhDbKluisDatabase()
        {
            DhDbDataManager.CheckInitialisatieIsGedaan();
            mDateTimeFormatInfo = new DateTimeFormatInfo();
            mDateTimeFormatInfo.ShortDatePattern = "yyyy-MM-dd";
            mDateTimeFormatInfo.LongTimePattern = "HH:mm:ss";
        }
        #region Header bij Database

        /// <summary>
        /// Only a normal database gets the reusable-command table; for a bin-file reader or a clone
        /// the array stays null, so GetReuseDbCommand and SetReuseDbCommand must not be called on
        /// those instances.
        /// </summary>
        internal DhDbKluisDatabase(DhDbDatabaseManager DatabaseManager, bool IsKloonDb)
        {
            DhDbLog.LogAssert(DatabaseManager != null, "DTKLUDB_CTR_NODBMAN");
            this.DatabaseManager = DatabaseManager;
            if(!IsBinFile && !IsKloonDb) //geen reusable voor bin-file reader en geen reusable voor kloon
            {
                Int32 aantReuseDbCommands = REUSE_DB_COMMAND_ARRAY_LEN;
                ReuseDbCommandRow = new DbCommand[aantReuseDbCommands];
            }
        }

        internal bool DbIsGewijzigd
        {
            get {return mDbIsGewijzigd;}
        }
        internal DbProviderFactory ProviderFactory
        {
            get {return mProviderFactory;}
            set { mProviderFactory = value;}
        }

        /// <summary>
        /// Does nothing unless the condition matches the database kind, as decided by
        /// ToetsTransactieConditie. Otherwise it requires an open connection, no active transaction
        /// and no read series, in that order of checks. It clears any leftover transaction, records
        /// the context and starts the provider transaction. The optional command is bound right
        /// away so it can run inside it.
        /// </summary>
        internal void BeginTransactie(eDhDbTransactieContext TransactieContext, eDhDbTransactieConditie TransactieConditie, DbCommand Command)
        {
            DhDbLog.LogAssert(TransactieContext != eDhDbTransactieContext.Geen, "DTKLUDB_BTRANS_NOTRCNTXT");
            if (ToetsTransactieConditie(TransactieConditie, false,false))
            {
                string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                if (DbConnection == null)
                {
                    throw new DhDbException("DTKLUDB_BTRANS_NODBCON", DhDbLogSeverity.Blocking, objnrtag + " Er is geen DB-connectie");
                }
                else
                {
                    if (mTransactieContext != eDhDbTransactieContext.Geen)
                    {
                        throw new DhDbException("DTKLUDB_BTRANS_ALACT", DhDbLogSeverity.Fatal, objnrtag + " Transactie is al gestart voor context=" + TransactieContext.ToString());
                    }
                    else
                    {
                        if (mLeesSerieBezig)
                        {
                            throw new DhDbException("DTKLUDB_BTRANS_LESER", DhDbLogSeverity.Severe, objnrtag + " Er is nog een LeesSerie bezig");
                        }
                        else
                        {
                            // A transaction object can exist while the context is Geen only if it
                            // was left behind; clearing it here logs an error and keeps
                            // mTransactie and mTransactieContext consistent before the new one
                            // starts.
                            RuimOudeTransactieOp(); //transactie die niet was opgeruimd

                            mTransactieContext = TransactieContext;
                            mTransactie = DbConnection.BeginTransaction();
                            if(Command != null)
                            {
                                BindTransactieAanCommand(Command);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Commit and Rollback must pass the same context and a condition for the same database
        /// kind as BeginTransactie; otherwise the call is skipped or throws in EindeTransactie.
        /// </summary>
        internal void Commit(eDhDbTransactieContext TransactieContext, eDhDbTransactieConditie TransactieConditie)
        {
            EindeTransactie(true, TransactieContext, TransactieConditie, false);
        }
        internal void Rollback(eDhDbTransactieContext TransactieContext, eDhDbTransactieConditie TransactieConditie)
        {
            EindeTransactie(false, TransactieContext, TransactieConditie, false);

        }
        /// <summary>
        /// Passes the current context, so the context check in EindeTransactie always matches, and
        /// uses the SqlServerCE_Access condition, so the rollback only happens for SQL Server CE
        /// and Access databases.
        /// </summary>
        internal void RollbackBijOpruimen()
        {
            eDhDbTransactieContext ctxt = mTransactieContext;
            EindeTransactie(false, ctxt, eDhDbTransactieConditie.SqlServerCE_Access, true);
        }
        /// <summary>
        /// Ends the transaction only when the context matches the one that started it, so nested
        /// callers cannot end someone else's transaction. If Commit or Rollback throws, the
        /// transaction is disposed and the context cleared before the exception leaves.
        /// </summary>
        private void EindeTransactie(bool IsCommit, eDhDbTransactieContext TransactieContext, eDhDbTransactieConditie TransactieConditie, bool TbvOpruimen)
        {
            DhDbLog.LogAssert(TransactieContext != eDhDbTransactieContext.Geen, "DTKLUDB_ENDTRANS_NOTRCNTXT");
            if (ToetsTransactieConditie(TransactieConditie, IsCommit, TbvOpruimen))
            {
                string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                if (mLeesSerieBezig)
                {
                    throw new DhDbException("DTKLUDB_ENDTRANS_LESER", DhDbLogSeverity.Severe, objnrtag + " Er is nog een LeesSerie bezig");
                }
                else
                {
                    if (mTransactieContext == eDhDbTransactieContext.Geen)
                    {
                        throw new DhDbException("DTKLUDB_ENDTRANS_NOTACT", DhDbLogSeverity.Fatal, objnrtag + " Transactie is niet gestart");
                    }
                    else
                    {
                        if (mTransactieContext != TransactieContext)
                        {
                            throw new DhDbException("DTKLUDB_ENDTRANS_OTHERACT", DhDbLogSeverity.Fatal, objnrtag + " Transactie is actief voor context=" + mTransactieContext + " ipv " + TransactieContext);
                        }
                        else
                        {
                            DhDbLog.LogAssert(mTransactie != null, "DTKLUDB_ENDTRANS_NOTRNSACT");
                            
                            // Holds the name of the attempted operation, so the error message can
                            // say whether the commit or the rollback failed.
                            string iscommit = null;
                            try
                            {
                                if (IsCommit)
                                {
                                    iscommit = "Commit";
                                    mTransactie.Commit();
                                }
                                else
                                {
                                    iscommit = "Rollback";
                                    mTransactie.Rollback();
                                }
                                mTransactie.Dispose();
                            }
                            catch (Exception Ex)
                            {
                                // The context is copied before the state is cleared, so the
                                // exception text still names the context that failed.
                                eDhDbTransactieContext ctxt = mTransactieContext;
                                if (CommandMetTransactie != null)
                                {
                                    CommandMetTransactie.Transaction = null;
                                    CommandMetTransactie = null;
                                }
                                DbTransaction trans = mTransactie;
                                mTransactie = null;
                                mTransactieContext = eDhDbTransactieContext.Geen;
                                trans.Dispose();
                                throw new DhDbException("DTKLUDB_ENDTRANS_ENDTRANS", DhDbLogSeverity.Fatal, objnrtag + " " + iscommit + " faalt voor context=" + ctxt + " en conditie=" + TransactieConditie, Ex);
                            }

                            // Reached only after success; the same unhooking and reset as in the
                            // catch block leave the instance ready for a new BeginTransactie.
                            if(CommandMetTransactie != null)
                            {
                                CommandMetTransactie.Transaction = null; //na commit/rollback de transactie van het command afkoppelen
                                CommandMetTransactie = null;
                            }
                            mTransactie = null;
                            mTransactieContext = eDhDbTransactieContext.Geen;
                        }
                    }
                }
            }
        }

        private bool IsTransactieActief
        {
            get { return mTransactieContext != eDhDbTransactieContext.Geen; }
        }

        /// <summary>
        /// Returns whether the transaction call applies to the current database kind; callers treat
        /// false as "skip silently". Access, SqlServerCE and SqlServer each match one kind.
        /// SqlServerCE_Access matches two kinds but is only allowed for a rollback during cleanup,
        /// as the asserts state. Any other value asserts and yields false.
        /// </summary>
        private bool ToetsTransactieConditie(eDhDbTransactieConditie TransactieConditie, bool IsCommit, bool TbvOpruimen)
        {
            bool req;
            switch (TransactieConditie)
            {
                case eDhDbTransactieConditie.Access:
                    req = (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
                    break;
                case eDhDbTransactieConditie.SqlServerCE:
                    req = (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE);
                    break;
                case eDhDbTransactieConditie.SqlServer:
                    req = (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer);
                    break;
                case eDhDbTransactieConditie.SqlServerCE_Access:
                    DhDbLog.LogAssert(!IsCommit, "DTKLUDB_TTSTRNSCND_ROLLBACK");
                    DhDbLog.LogAssert(TbvOpruimen, "DTKLUDB_TTSTRNSCND_RUIMOP");
                    req = (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE || DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access);    
                    break;
                default:
                    DhDbLog.LogAssert(false, "DTKLUDB_TTSTRNSCND_TRNSCOND");
                    req = false;
                break;
            }
            return req;
        }

        /// <summary>
        /// Without an active transaction the command is left as it is, and any previously bound
        /// command is still unhooked. With one, this command becomes the only holder of
        /// mTransactie.
        /// </summary>
        internal void BindTransactieAanCommand(DbCommand Command)
        {
            if (CommandMetTransactie != null)
            {
                CommandMetTransactie.Transaction = null; //cleanup oude command
                CommandMetTransactie = null;
            }
            if (mTransactie != null)
            {
                DhDbLog.LogAssert(mTransactieContext != eDhDbTransactieContext.Geen, "DTKLUDB_BNDTRACOMM_CONTEXT");
                CommandMetTransactie = Command;
                CommandMetTransactie.Transaction = mTransactie;
            }
        }
        /// <summary>
        /// Discards a transaction without commit or rollback, only disposing it, and logs this as
        /// severe. It also resets the context and unhooks the bound command so no command keeps a
        /// disposed transaction.
        /// </summary>
        internal void RuimOudeTransactieOp()
        {
            if (mTransactie != null)
            {
                string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                DhDbLog.LogError("DTKLUDB_RMOLDTROP_OLDTRANS", DhDbLogSeverity.Severe,objnrtag + " Er was nog oude transactie aanwezig");
                mTransactie.Dispose();
                mTransactie = null;
                mTransactieContext = eDhDbTransactieContext.Geen;
                if (CommandMetTransactie != null)
                {
                    CommandMetTransactie.Transaction = null;
                    CommandMetTransactie = null;
                }
            }
        }

        #endregion Einde Header Database

        #region ExecuteNonQuery

        /// <summary>
        /// Returns the affected-row count and marks the database as changed when rows were
        /// affected.
        /// </summary>
        internal int QueryNietLees(DbCommand Command)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QNTLEES1_NOCOMM");
            return QueryNietLeesIntern(Command, true);
        }
        /// <summary>
        /// Throws with the dumped SQL when the affected-row count differs from SollResult, for
        /// example an UPDATE expected to hit 1 row that hits 0; the change mark may already be set
        /// by then.
        /// </summary>
        internal void QueryNietLees(DbCommand Command, int SollResult)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QNTLEES2_NOCOMM");
            int res = QueryNietLeesIntern(Command, true);
            if (res != SollResult)
            {
                string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                string sql = DumpCommand(Command);
                throw new DhDbException("DTKLUDB_QNTLEES2_RESLT", DhDbLogSeverity.Critical, objnrtag + " NietLeesQuery geeft resultaat " + res + " ipv " + SollResult + ": " + sql);
            }
        }
        /// <summary>
        /// Same execution path, but never sets the change mark, for statements that must not count
        /// as a database change.
        /// </summary>
        internal int QueryNietLeesNietMarkerenAlsWijziging(DbCommand Command)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QNTLSNMAW_NOCOMM");
            return QueryNietLeesIntern(Command, false);
        }

        #endregion ExecuteNonQuery

        #region Paden

        internal string DbPad
        {
            get { return DatabaseManager.DbPad; }
        }
        internal string DbDirPad
        {
            get { return DatabaseManager.DbDirPad; }
        }

        internal string SqlServerConnectionString
        {
            get
            {
                return DatabaseManager.SqlServerConnectionString;
            }
        }

        internal string GeefDbFysiekPad()
        {
            return DatabaseManager.GeefDbFysiekPad();
        }

        internal string GeefSpecifiekPad(DhConfiguratie.PadType PadType, Boolean MoetValideZijn, String EigenTopDirPad)
        {
            return DatabaseManager.GeefSpecifiekPad(PadType, MoetValideZijn, EigenTopDirPad);
        }

        #endregion Paden

        #region ExecuteScalar

        /// <summary>
        /// Shared body of the QueryNietLees variants: it binds the command to the connection and
        /// transaction, runs ExecuteNonQuery and decides whether to set the change mark.
        /// </summary>
        private int QueryNietLeesIntern(DbCommand Command, bool MarkeerWijziging)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QNTLEESI_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QNLEES_LESER");
            CheckDatabaseConnectieStatus(true);

            // Decided before execution, and only when the mark is wanted and not yet set, so a
            // database already marked never calls ZetChangeMark again.
            bool doeChange = MarkeerWijziging && !mDbIsGewijzigd;

            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);
            int res = -1;
            try
            {
                res = Command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // After a failed statement it is unknown what reached the database, so the change
                // mark is set anyway before the error is raised; the command is disposed by
                // DumpEnDisposeCommand.
                if (doeChange)
                {
                    DatabaseManager.ZetChangeMark();
                    mDbIsGewijzigd = true;
                }
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QNLEES_QUERY", DhDbLogSeverity.Critical, objnrtag + " Query faalt: " + sql, ex);
            }

            // Only a positive count marks a change; an UPDATE that matched no rows returns 0, and
            // statements for which the provider reports -1 leave the mark unset.
            if (doeChange && res > 0)
            {
                DatabaseManager.ZetChangeMark();
                mDbIsGewijzigd = true;
            }
            return res;
        }

        /// <summary>
        /// Lets callers that changed data by other means set the change mark, at most once per
        /// instance.
        /// </summary>
        internal void MarkeerWijziging()
        {
            if (!mDbIsGewijzigd)
            {
                DatabaseManager.ZetChangeMark();
                mDbIsGewijzigd = true;
            }
        }


        /// <summary>
        /// Returns what ExecuteScalar gives: null when there is no row, DBNull when the first field
        /// is empty, otherwise the value. On failure the command is disposed and wrapped in
        /// DhDbException.
        /// </summary>
        internal object QueryLeesScalar(DbCommand Command)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEESSCL_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QLEESSCL_LESER");
            CheckDatabaseConnectieStatus(true);

            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);
            object res = null;
            try
            {
                res = Command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QLEESSCL_QUERY", DhDbLogSeverity.Critical, objnrtag + " Query faalt: " + sql, ex);
            }
            return res;
        }

        /// <summary>
        /// ObjectToInt throws on null, DBNull or a non-integer type, so a missing row never shows
        /// up as 0 here.
        /// </summary>
        internal int QueryLeesScalarInt(DbCommand Command)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEESSCLI_NOCOMM");
            object id = QueryLeesScalar(Command);

            return ObjectToInt(id); //breekt af bij fout
        }
        /// <summary>
        /// Four outcomes: no row gives null, or throws when RecordMoetBestaan; an empty field gives
        /// null, or throws when VeldMoetWaardeHebben; a string is returned; any other type always
        /// throws, even when both flags are false.
        /// </summary>
        internal string QueryLeesScalarString(DbCommand Command, bool RecordMoetBestaan, bool VeldMoetWaardeHebben)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEESSCLS_NOCOMM");
            string txt = null;
            Object obj = QueryLeesScalar(Command);
            if (obj == null)
            {
                if (RecordMoetBestaan)
                {
                    throw new DhDbException("DTKLUDB_QLEESSCLS_NOREC", DhDbLogSeverity.Serious, objnrtag + " Geen record gevonden voor string-waarde [" + Command.CommandText + "]");
                }
            }
            else
            {
                if (obj is System.DBNull)
                {
                    if (VeldMoetWaardeHebben)
                    {
                        throw new DhDbException("DTKLUDB_QLEESSCLS_NOVAL", DhDbLogSeverity.Serious, objnrtag + " Record heeft in veld geen string-waarde [" + Command.CommandText + "]");
                    }
                }
                else
                {
                    if (obj is string)
                    {
                        txt = (string)obj;
                    }
                    else
                    {
                        throw new DhDbException("DTKLUDB_QLEESSCLS_NOSTR", DhDbLogSeverity.Serious, objnrtag + " Veldwaarde in record is geen string: " + obj.GetType().ToString() + " [" + Command.CommandText + "]");
                    }
                }
            }
            return txt;
        }
        #endregion ExecuteScalar

        #region ExecuteReader

        /// <summary>
        /// Reads up to MaxNRecord rows, each copied into its own array of NVeld values. The reader
        /// is closed before any field-count error is raised, so the connection is free again when
        /// the exception leaves.
        /// </summary>
        internal List<object[]> QueryLeesSet(DbCommand Command, byte NVeld, Int32 MaxNRecord, Int32 SchatNRecord)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEESSET_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QLEESSET_LESER");
            CheckDatabaseConnectieStatus(true);

            object[] rrij;
            List<object[]> rset = null;
            int n;
            int aantafwijking = 0;
            int maxafwijking = 0;

            // SchatNRecord only presets the list capacity; 0 or a negative value uses the default
            // growth.
            if (SchatNRecord > 0)
            {
                rset = new List<object[]>(SchatNRecord);
            }
            else
            {
                rset = new List<object[]>();
            }

            int i = 0;
            int m = MaxNRecord;
            // A negative MaxNRecord means no limit; 0 reads no rows at all, but the query still
            // runs.
            if (m < 0) { m = Int32.MaxValue; }

            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);
            DbDataReader rd = null;
            try
            {
                rd = Command.ExecuteReader();
            }
            catch (Exception ex)
            {
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QLEESSET_QUERY", DhDbLogSeverity.Critical, objnrtag + "Query faalt: [" + sql + "]", ex);
            }

            // i < m is tested before Read, so once the limit is reached no further row is fetched
            // and the rest of the result is dropped when the reader closes.
            while (i < m && rd.Read())
            {
                rrij = new object[NVeld];
                // GetValues copies at most the array length, so n is the smaller of the row's
                // field count and NVeld; a query with 3 columns read with NVeld 5 gives n = 3 and
                // diff = -2.
                n = rd.GetValues(rrij);
                if (n != NVeld)
                {
                    aantafwijking++;
                    Int32 diff = n - NVeld;
                    if (Math.Abs(diff) > Math.Abs(maxafwijking))
                    {
                        maxafwijking = diff;
                    }
                }
                rset.Add(rrij);
                i++;
            }
            rd.Close();
            rd.Dispose();
            // Rows with the wrong field count are still collected, so the message can report how
            // many of the rows were off and the largest difference; the caller never receives a
            // partial list.
            if (aantafwijking != 0)
            {
                throw new DhDbException("DTKLUDB_QLEESSET_NVELD", DhDbLogSeverity.Fatal, objnrtag + " DB datareader: NVeld fout: " + aantafwijking + " van de " + rset.Count + " records, max afwijking " + maxafwijking);
            }
            return rset;
        }

        /// <summary>
        /// Reads the first row, or returns null when there is none. MeerRecords tells whether a
        /// second row exists. CheckIsMax1Record turns a second row into an error.
        /// </summary>
        internal object[] QueryLees1Record(DbCommand Command, byte NVeld, bool CheckIsMax1Record, out bool MeerRecords)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEESSET_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QLEESSET_LESER");
            CheckDatabaseConnectieStatus(true);
            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);

            int n = 0;
            DbDataReader rd;
            try
            {
                rd = Command.ExecuteReader();
            }
            catch (Exception ex)
            {
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QLEES1REC_QUERY", DhDbLogSeverity.Critical, objnrtag + "Query faalt: [" + sql + "]", ex);
            }
            object[] rrij;
            if (rd.Read())
            {
                rrij = new object[NVeld];
                n = rd.GetValues(rrij);
                // n now holds the difference from NVeld; it stays 0 when no row exists, so an
                // empty result never raises the field-count error.
                n = n - NVeld;

                // Only peeks at whether another row follows; that row's values are not read.
                MeerRecords = rd.Read();
            }
            else
            {
                rrij = null;
                MeerRecords = false;
            }

            rd.Close();
            rd.Dispose();

            // The field-count check comes first, so a wrongly shaped query is reported as such
            // even when more rows also exist.
            if (n != 0)
            {
                throw new DhDbException("DTKLUDB_QLEES1REC_NVELD", DhDbLogSeverity.Fatal, objnrtag + " DB datareader: NVeld-fout, afwijking=" + n.ToString() + ", query=[" + Command.CommandText + "]");
            }
            else if (CheckIsMax1Record & MeerRecords)
            {
                throw new DhDbException("DTKLUDB_QLEES1REC_NVELD", DhDbLogSeverity.Fatal, objnrtag + " DB datareader: meerdere records aanwezig, query=[" + Command.CommandText + "]");
            }
            return rrij;
        }

        /// <summary>
        /// Like QueryLeesSet, but each row must have exactly one field, and the list holds the bare
        /// values instead of arrays.
        /// </summary>
        internal List<object> QueryLees1Kolom(DbCommand Command, Int32 MaxNRecord, Int32 SchatNRecord)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLEES1KOL_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QLEES1KOL_LESER");
            CheckDatabaseConnectieStatus(true);


            // One array is reused for every row; only element 0 is stored, so reuse does not make
            // list entries share data.
            object[] rrij = new object[1];
            List<object> rset = null;
            int n;
            int aantafwijking = 0;
            int maxafwijking = 0;

            if (SchatNRecord > 0)
            {
                rset = new List<object>(SchatNRecord);
            }
            else
            {
                rset = new List<object>();
            }

            int i = 0;
            int m = MaxNRecord;
            if (m < 0) { m = Int32.MaxValue; }

            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);
            DbDataReader rd = null;
            try
            {
                rd = Command.ExecuteReader();
            }
            catch(Exception ex)
            {
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QLEES1KOL_QUERY", DhDbLogSeverity.Critical, objnrtag + "Query faalt: [" + sql + "]", ex);
            }
            while(i < m && rd.Read())
            {
                n = rd.GetValues(rrij);
                // A multi-column query still yields n = 1 because the array has length 1, so this
                // only catches rows with no fields.
                if(n != 1)
                {
                    aantafwijking++;
                    Int32 diff = n - 1;
                    if (Math.Abs(diff) > Math.Abs(maxafwijking))
                    {
                        maxafwijking = diff;
                    }
                }
                rset.Add(rrij[0]);
                i++;
            }
            rd.Close();
            rd.Dispose();
            if (aantafwijking != 0)
            {
                throw new DhDbException("DTKLUDB_QLEES1KOL_NVELD", DhDbLogSeverity.Fatal, objnrtag + " DB datareader: NVeld fout: " + aantafwijking + " van de " + rset.Count + " records, max afwijking " + maxafwijking);
            }
            return rset;
        }

        #endregion ExecuteReader

        #region DbDataReader (Streamed record set reading)

        /// <summary>
        /// Opens a data reader and keeps it open for the series: call QueryLeesSerieRecord until it
        /// returns null, then QueryLeesSerieStop. Until then, other queries and transaction begin
        /// and end on this instance are refused.
        /// </summary>
        internal void QueryLeesSerieStart(DbCommand Command,byte NVeld)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_QLSSERS_NOCOMM");
            DhDbLog.LogAssert(!mLeesSerieBezig, "DTKLUDB_QLSSERS_LESER");
            CheckDatabaseConnectieStatus(true);

            Command.Connection = DbConnection;
            BindTransactieAanCommand(Command);

            DbDataReader rd = null;
            try
            {
                rd = Command.ExecuteReader();
                // The series flags are set only after ExecuteReader succeeds, so a failing query
                // leaves no half-started series behind.
                mLeesSerieBezig = true;
                mLeesSerieNVeld = NVeld;
                mLeesSerieDataReader = rd;
            }
            catch (Exception ex)
            {
                string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                string sql = DumpEnDisposeCommand(Command);
                throw new DhDbException("DTKLUDB_QLESERSTRT_QUERY", DhDbLogSeverity.Critical, objnrtag + " Query faalt: " + sql, ex);
            }
        }

        /// <summary>
        /// Returns null once the reader is exhausted; it does not stop the series itself. On a
        /// field-count mismatch it throws and leaves the reader open, so QueryLeesSerieStop or
        /// RuimOp must still be called.
        /// </summary>
        internal object[] QueryLeesSerieRecord()
        {
            DhDbLog.LogAssert(mLeesSerieBezig, "DTKLUDB_QLSSERR_LESER");

            object[] rrij = null;
            if (mLeesSerieDataReader.Read())
            {
                rrij = new object[mLeesSerieNVeld];
                int n = mLeesSerieDataReader.GetValues(rrij);
                if (n != mLeesSerieNVeld)
                {
                    Int32 diff = n - mLeesSerieNVeld;
                    string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
                    throw new DhDbException("DTKLUDB_QLSSERR_NVELD", DhDbLogSeverity.Fatal, objnrtag + " DB datareader: NVeld fout: afwijking=" + diff);
                }
            }
            return rrij;
        }

        /// <summary>
        /// Requires an open connection and a running series, then closes the reader and resets the
        /// series state.
        /// </summary>
        internal void QueryLeesSerieStop()
        {
            DhDbLog.LogAssert(mLeesSerieBezig, "DTKLUDB_QLSSERF_LESER");
            CheckDatabaseConnectieStatus(true);
            StopLeesSerie();
        }

        #endregion DbDataReader (Streamed record set reading)

        #region Standby etc

        internal void Standby()
        {
        }
        /// <summary>
        /// Cleanup before closing. An open read series is always closed first. An unfinished
        /// transaction on a non-SQL Server database is then rolled back and reported as fatal. The
        /// read-series error is thrown only when no transaction error came first. On a SQL Server
        /// database an active transaction is left as it is.
        /// </summary>
        internal void RuimOp()
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            bool isleeseriebezig = false;
            if (mLeesSerieBezig)
            {
                isleeseriebezig = true;
                StopLeesSerie();
            }
            if (IsTransactieActief && !IsSsDb)
            {
                RollbackBijOpruimen();
                throw new DhDbException("DTKLUDB_RUIMOP_ACTEND", DhDbLogSeverity.Fatal, objnrtag + " Transactie was niet beeindigd");
            }
            if (isleeseriebezig)
            {
                throw new DhDbException("DTKLUDB_RUIMOP_LESEREND", DhDbLogSeverity.Fatal, objnrtag + " LeesSerie was niet beeindigd");
            }
        }

        internal bool IsLeesSerieBezig()
        {
            return mLeesSerieBezig;
        }
        #endregion

        #region DbHelper Intern

        /// <summary>
        /// Accepts a boxed int on every database. It accepts a long only for SQLite, whose scalar
        /// queries return long. Null, DBNull and every other type throw.
        /// </summary>
        private int ObjectToInt(Object Obj)
        {
            int id;
            if (Obj == null || Obj is System.DBNull)
            {
                throw new DhDbException("DTKLUDB_OBJ2INT_NOP", DhDbLogSeverity.Fatal,  "Geen valide object voor integer");
            }
            else
            {
                if (Obj is int)
                {
                    id = (int)Obj;
                }
                else //SQLite geeft long terug
                {
                    if (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SQLite && Obj is long)
                    {
                        id = (int)(long)Obj;
                    }
                    else
                    {
                        throw new DhDbException("DTKLUDB_OBJ2INT_NOINT", DhDbLogSeverity.Fatal, "Object is geen integer: " + Obj.GetType().ToString());
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, for example
        /// it's becomes it''s; null stays null.
        /// </summary>
        private static string SqlTekst(string Tekst)
        {
            return Tekst == null ? null : Tekst.Replace("'", "''");
        }
        #endregion DbHelper Intern

        #region Configuratie

        /// <summary>
        /// Returns the Waarde column for the named configuration item, or null when no row exists.
        /// The command is built from literal SQL and disposed in all cases. Any failure, including
        /// a non-string value, is wrapped in the DTKLUDB_LCONF_EXCEP error.
        /// </summary>
        private string LeesConfigItem(string ItemNaam)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            string item;
            DbCommand comm = null;

            DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Configuratie];
            DhDbVeld fld0 = tbl.Velden[(int)DhDbTabelConfiguratie.Naam];
            DhDbVeld fld1 = tbl.Velden[(int)DhDbTabelConfiguratie.Waarde];
            // The item name is embedded as a quoted literal, escaped by SqlTekst, rather than
            // passed as a parameter.
            string sql = "SELECT " + fld1.Naam + " FROM " + tbl.Naam + " WHERE " + fld0.Naam + "='" + SqlTekst(ItemNaam) + "';";

            try
            {
                comm = mProviderFactory.CreateCommand();
                comm.CommandText = sql;
                // The command gets only the connection; it is not bound through
                // BindTransactieAanCommand, so it runs without mTransactie.
                comm.Connection = DbConnection;
                object obj = comm.ExecuteScalar();
                if (obj == null)
                {
                    item = null;
                }
                else
                {
                    if (obj is String)
                    {
                        item = (String)obj;
                    }
                    else
                    {
                        throw new DhDbException("DTKLUDB_LCONF_NOSTRNG", DhDbLogSeverity.Serious, objnrtag + " Gelezen waarde is geen string: " + obj);
                    }
                }
                string txt = (item == null ? "NULL" : item);
                DhDbLog.LogTrace("DTKLUDB_LCONF_ITEM", DhDbLogSeverity.MajorInternal, objnrtag + " Database configuratie item gelezen: " + ItemNaam + "=" + txt);
            }
            catch (System.Exception ex)
            {
                throw new DhDbException("DTKLUDB_LCONF_EXCEP", DhDbLogSeverity.Error, objnrtag + " Kan item niet uit configuratietabel lezen: " + ItemNaam, ex);
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }
            }
            return item;
        }

        /// <summary>
        /// Inserts one name and value pair into the configuration table and requires exactly one
        /// affected row. As with reading, it runs on the bare connection without the transaction
        /// and does not set the change mark.
        /// </summary>
        internal void VoegToeConfigItem(string ItemNaam, string ItemWaarde)
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;

            DbCommand comm = null;
            
            string sql = MaakSqlInsertIntoConfiguratie(ItemNaam, ItemWaarde);
            try
            {
                comm = mProviderFactory.CreateCommand();
                comm.CommandText = sql;
                comm.Connection = DbConnection;
                int r = comm.ExecuteNonQuery();
                if (r != 1)
                {
                    throw new DhDbException("DTKLUDB_VTCONF_NRNE1", DhDbLogSeverity.Serious, objnrtag + " Toevoegen item+waarde faalt: aantal=" + r);
                }
                DhDbLog.LogTrace("DTKLUDB_VTCONF_VOTO", DhDbLogSeverity.Minor, objnrtag + " Database configuratie toegevoegd: item=" + ItemNaam + ", waarde=" + ItemWaarde);
            }
            catch (System.Exception ex)
            {
                throw new DhDbException("DTKLUDB_VTCONF_EXCEP", DhDbLogSeverity.Error, objnrtag + " Kan niet aan configuratietabel toevoegen: item=" + ItemNaam + ", waarde=" + ItemWaarde, ex);
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }
            }
        }

        /// <summary>
        /// Creeer een SQL-string voor het toevoegen van item + waarde aan de configuratietabel
        /// </summary>
        /// <PARAM name="ItemNaam">Naam van het item</PARAM>
        /// <PARAM name="ItemWaarde">Waarde van het item</PARAM>
        internal static string MaakSqlInsertIntoConfiguratie(string ItemNaam, string ItemWaarde)
        {
            DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Configuratie];
            DhDbVeld fld0 = tbl.Velden[(int)DhDbTabelConfiguratie.Naam];
            DhDbVeld fld1 = tbl.Velden[(int)DhDbTabelConfiguratie.Waarde];
            // Both values are escaped by SqlTekst and quoted; the table and column names come from
            // the data model, so the statement follows any renaming there.
            string sql = "INSERT INTO " + tbl.Naam + " (" + fld0.Naam + "," + fld1.Naam + ") " + "VALUES ('" + SqlTekst(ItemNaam) + "','" + SqlTekst(ItemWaarde) + "');";
            return sql;
        }

        /// <summary>
        /// Parses the version item as HardeVersie optionally followed by '|' and a non-negative
        /// Int16: "X|3" gives X and 3, "X" gives X and -1, and "X|", "X|-1", "|3" or "X|1|2" throw.
        /// </summary>
        internal void LeesDatabaseVersie(out string HardeVersie, out short ZachteVersie)
        {
            string itemnaam = DhDbTabelConfiguratieSleutels.versie.ToString();
            string tekst = LeesConfigItem(itemnaam);
            if (tekst == null)
            {
                throw new DhDbException("DTKLUDB_LDBVERS_ONTBREEKT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt vereist item=" + itemnaam);
            }
            string[] tekstdeel = tekst.Split('|');
            if (tekstdeel.Length > 2)
            {
                throw new DhDbException("DTKLUDB_LDBVERS_FORMAT", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout format: [" + tekst + "]: te veel delen");
            }
            else
            {
                HardeVersie = tekstdeel[0];
                if (HardeVersie.Length == 0)
                {
                    throw new DhDbException("DTKLUDB_LDBVERS_HVERSLEEG", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout format: [" + tekst + "]: HardeVersie is leeg");
                }
                // -1 marks "no soft version present"; a stored soft version can never be -1
                // because negative values are rejected.
                ZachteVersie = -1;
                if (tekstdeel.Length == 2)
                {
                    if (!Int16.TryParse(tekstdeel[1], out ZachteVersie))
                    {
                        throw new DhDbException("DTKLUDB_LDBVERS_ZVERSINT", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout format: [" + tekst + "]: ZachteVersie is geen int16");
                    }
                    else if (ZachteVersie < 0)
                    {
                        throw new DhDbException("DTKLUDB_LDBVERS_ZVERSNEG", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout format: [" + tekst + "]: ZachteVersie is negatief");
                    }
                }
            }
        }
        /// <summary>
        /// The stored Format item must be exactly "SP" or "MP"; the comparison is case-sensitive,
        /// and a missing item or any other text throws.
        /// </summary>
        internal eDhDbTabelConfiguratieFormats LeesDbFormat()
        {
            string itemnaam = DhDbTabelConfiguratieSleutels.Format.ToString();
            string tekst = LeesConfigItem(itemnaam);
            if (tekst == null)
            {
                throw new DhDbException("DTKLUDB_LDBFORMAT_ONTBREEKT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt vereist item=" + itemnaam);
            }
            eDhDbTabelConfiguratieFormats format;
            switch(tekst)
            {
                case "SP": format = eDhDbTabelConfiguratieFormats.SP; break;
                case "MP": format = eDhDbTabelConfiguratieFormats.MP; break;
                default: throw new DhDbException("DTKLUDB_LDBFORMAT_FOUT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt heeft item=" + itemnaam + " een niet-toegestane waarde: [" + tekst + "]");
            }

            return format;
        }

        /// <summary>
        /// Expects "encoding|modus" with the encoding exactly 0 and a modus starting with an
        /// upper-case hex digit, and returns that digit's value: "0|A" gives 10 and "0|7" gives 7.
        /// </summary>
        internal byte LeesDbModus()
        {
            string itemnaam = DhDbTabelConfiguratieSleutels.DbModus.ToString();
            string tekst = LeesConfigItem(itemnaam);
            if (tekst == null)
            {
                throw new DhDbException("DTKLUDB_LDBMODUS_ONTBREEKT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt vereist item=" + itemnaam);
            }
            string[] tekstdeel = tekst.Split('|');
            if (tekstdeel.Length != 2)
            {
                throw new DhDbException("DTKLUDB_LDBMODUS_FORMAT", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout format: [" + tekst + "]: te veel of te weinig delen");
            }            
            else 
            {
                uint enc;
                if (!UInt32.TryParse(tekstdeel[0], out enc))
                {
                    throw new DhDbException("DTKLUDB_LDBMODUS_ENCODUINT", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een encoding die geen uint is: [" + tekst + "]");
                }
                if (enc != 0)
                {
                    throw new DhDbException("DTKLUDB_LDBMODUS_ENCODVALU", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " een fout encoding-getal: [" + tekst + "]");
                }
                string modus = tekstdeel[1];
                if (modus.Length == 0)
                {
                    throw new DhDbException("DTKLUDB_LDBMODUS_MODUS", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " geen Modus: [" + tekst + "]");
                }

                // Only the first character counts, so "0|AB" also gives 10; a lower-case "a" is
                // not in the lookup string and throws.
                char mod = modus[0];
                Int32 m = "0123456789ABCDEF".IndexOf(mod);
                if (m < 0)
                {
                    throw new DhDbException("DTKLUDB_LDBMODUS_MODUSHEX", DhDbLogSeverity.Serious, "In configuratietabel heeft de waarde van item=" + itemnaam + " geen Modus als hex-char: [" + tekst + "]");
                }
                return (byte)m;
            }
        }

        /// <summary>
        /// Reads the MultiPartitie flag, compared case-insensitively, so "True" and "TRUE" both
        /// give true. When the item is missing and MagOntbreken is set, the result is false, and on
        /// a writable file the value "false" is stored. Later reads then find the item.
        /// </summary>
        internal bool LeesDatabaseIsMultiPartitieEnVulEvtAan(bool MagOntbreken)
        {
            bool resultaat;
            string item = "MultiPartitie";

            string tekst = LeesConfigItem(item);
            if(tekst == null)
            {
                if (MagOntbreken)
                {
                    resultaat = false;
                    if (!DatabaseManager.FileIsReadOnly)
                    {
                        //ivm geen update-rechten
                        DhDbLog.LogTrace("DTKLUDB_LDBIMPEVEA_TOEVOEG", DhDbLogSeverity.Minor, "Voegtoe in DB in Configuratie-tabel: [" + item + "=false]");
                        VoegToeConfigItem(item, "false");
                    }
                }
                else
                {
                    throw new DhDbException("DTKLUDB_LDBIMPEVEA_ONTBREEKT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt vereist item=" + item);
                }
            }
            else 
            {
                tekst = tekst.ToLower();
                if (tekst == "true")
                {
                    resultaat = true;
                }
                else if (tekst == "false")
                {
                    resultaat = false;
                }
                else
                {
                    throw new DhDbException("DTKLUDB_LDBIMPEVEA_VALU", DhDbLogSeverity.Serious, "Waarde=" + tekst + " is incorrect in configuratietabel voor item=" + item);
                }
            }
            return resultaat;
        }



        /// <summary>
        /// Returns null for a missing DbTag only when MagOntbreken is true; otherwise a missing
        /// item throws.
        /// </summary>
        internal string LeesDbTag(bool MagOntbreken)
        {
            string item = (DhDbTabelConfiguratieSleutels.DbTag.ToString());
            string tekst = LeesConfigItem(item);
            if (tekst == null && !MagOntbreken)
            {
                throw new DhDbException("DTKLUDB_LDBTAG_ONTBREEKT", DhDbLogSeverity.Serious, "In configuratietabel ontbreekt vereist item=" + item);
            }
            return tekst;
        }
        /// <summary>
        /// Splits the version item at the first '.' and stores the main part in mDbVersie. Only
        /// main versions "03" and "04" with subversion "00" are accepted: "04.00" passes, while
        /// "04" (empty subversion), "04.01" and "05.00" throw.
        /// </summary>
        internal string LeesDbVersie()
        {
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;
            string versie;
            string itemnaam = DhDbTabelConfiguratieSleutels.versie.ToString();
            string tekst = LeesConfigItem(itemnaam);
            int i = tekst.IndexOf('.');
            if (i < 0)
            {
                mDbVersie = tekst;
                versie = "";
            }
            else
            {
                mDbVersie = tekst.Substring(0, i);
                versie = tekst.Substring(i + 1, tekst.Length - i - 1);
            }
            switch (mDbVersie)
            {
                case "03":
                case "04":
                    if (versie != "00")
                    {
                        throw new DhDbException("DTKLUDB_LEDBVERS_SUBVERS", DhDbLogSeverity.Error, objnrtag + " Database heeft niet-toegestane subversie in versie: " + tekst);
                    }
                    break;

                default:
                    throw new DhDbException("DTKLUDB_LEDBVERS_VERS", DhDbLogSeverity.Error, objnrtag + " Database heeft niet-toegestane versie: " + tekst);
            }
            return mDbVersie;
        }

        #endregion Configuratie
        #region Slot-tabel in Database

        /// <summary>
        /// Overwrites the Waarde of the lock row with the current time, inside the active
        /// transaction if any. The UPDATE is retried while it fails, up to MAXAANTSLOTRETRY
        /// attempts. One updated row is then required.
        /// </summary>
        private void SchrijfSlotRecord()
        {
            DhDbLog.LogAssert(DatabaseManager.Database.DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE, "DTKLUDB_SLOTREC_SSCEMOD");
            DbCommand comm = null;
            string objnrtag = DatabaseManager.Database.KluisObjectNrTagDefault;

            string now;
            if (DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
            {
                now = MaakStandaardDatumEnTijdString();
            }
            else
            {
                now = DateTime.Now.ToString(mDateTimeFormatStr);
            }
            DhDbTabel tbl = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Slot];
            DhDbVeld fld0 = tbl.Velden[(int)DhDbTabelSlot.Id];
            DhDbVeld fld1 = tbl.Velden[(int)DhDbTabelSlot.Waarde];
            string sql = "UPDATE " + tbl.Naam + " SET " + fld1.Naam + "='" + now + "' WHERE " + fld0.Naam + "=" + SLOTTABSLOTIDITEM ;

            try
            {
                comm = mProviderFactory.CreateCommand();
                comm.CommandText = sql;
                comm.Connection = DbConnection;
                BindTransactieAanCommand(comm);
                Exception lastex = null;
                bool retry = true;
                // i is the number of the current attempt: failure k sets i to k+1 and sleeps only
                // while i <= 30, so after the 30th failure i is 31 and the loop ends without a
                // sleep.
                int i = 1;
                int rw=0;
                while(retry)
                {
                    try
                    {
                        rw = comm.ExecuteNonQuery();
                        retry = false;
                    }
                    catch(Exception ex)
                    {
                        DhDbLog.LogTrace("DTKLUDB_SLOTREC_MIS", DhDbLogSeverity.Detail, objnrtag + " Database-slotrecord nog niet gekregen,poging=" + i);
                        i++;
                        retry = (i <= MAXAANTSLOTRETRY);
                        lastex = ex;
                        if(retry)
                        {
                            System.Threading.Thread.Sleep(SLOTRETRYSLAAPTIJD);
                        }
                    }
                }
                // i can only exceed the maximum when all attempts failed, so this separates "never
                // got the lock row" from a success on attempt i.
                if(i > MAXAANTSLOTRETRY)
                {
                    throw new DhDbException("DTKLUDB_SLOTREC_EXCL", DhDbLogSeverity.Warning, objnrtag + " Kom niet aan de beurt om slotrecord te updaten",lastex);
                }
                else
                {
                    DhDbLog.LogTrace("DTKLUDB_SLOTREC_GET", DhDbLogSeverity.Debug, objnrtag + " Database-slotrecord gekregen,poging=" + i);                    
                }
                if (rw != 1)
                {
                    throw new DhDbException("DTKLUDB_SLOTREC_NUPD", DhDbLogSeverity.Error, objnrtag + " Aantal geupdate slotrecords != 1: " + rw);
                }
            }
            catch (Exception ex)
            {
                // The specific errors above, the retry limit and a wrong row count, are wrapped
                // again in this general error, with the original as inner exception.
                throw new DhDbException("DTKLUDB_SLOTREC_EXCEP", DhDbLogSeverity.Error, objnrtag + " Kan slottabel niet updaten", ex);
            }
            finally
            {
                if (comm != null)
                {
                    comm.Dispose();
                }
            }
        }

        /// <summary>
        /// Always formats with the fixed patterns from the static constructor, so the text does not
        /// depend on the machine's culture.
        /// </summary>
        internal static String MaakStandaardDatumEnTijdString()
        {
            return (DateTime.Now.ToString(mDateTimeFormatStr, mDateTimeFormatInfo));
        }

        #endregion Slot-tabel in Database

        /// <summary>
        /// Safe to call when no series runs: the reader is only closed when present, and the flag
        /// and field count are reset in every case; the reader field itself is not cleared.
        /// </summary>
        private void StopLeesSerie()
        {
            if (mLeesSerieDataReader != null)
            {
                mLeesSerieDataReader.Close(); mLeesSerieDataReader.Dispose();
            }
            mLeesSerieBezig = false;
            mLeesSerieNVeld = -1;
        }

        /// <summary>
        /// Used in the error paths of the query methods: the caller's command is disposed before
        /// the exception is thrown, so it must not be reused afterwards.
        /// </summary>
        private string DumpEnDisposeCommand(DbCommand Command)
        {
            string sql = DumpCommand(Command);
            if (Command != null)
            {
                Command.Dispose();
            }
            return sql;
        }

        /// <summary>
        /// Produces the command text followed by each parameter value behind a '|', giving
        /// text|v1|v2 for two parameters, so errors show the actual values used.
        /// </summary>
        private string DumpCommand(DbCommand Command)
        {
            StringBuilder sb = new StringBuilder();
            if (Command != null)
            {
                sb.Append(Command.CommandText);
                for (int i = 0; i < Command.Parameters.Count; i++)
                {
                    string param = Command.Parameters[i].Value.ToString();
                    if (param.Length > 100)
                    {
                        // Long values are cut to 100 characters plus "...", so a 150-character
                        // value shows as its first 100 characters and the marker.
                        param = param.Substring(0, 100) + "...";
                    }
                    sb.Append("|" + param);
                }
            }
            else
            {
                sb.Append("SQL ONBEKEND");
            }
            return sb.ToString();
        }

        #region Database ophalen vanuit Database
        /// <summary>
        /// For SQL Server CE the command is created as a SqlCeCommand on the typed connection,
        /// which must then be a SqlCeConnection. For other kinds it comes from the provider
        /// factory. In both cases the SQL text is left for the caller to set.
        /// </summary>
        internal DbCommand CreateDbCommand()
        {
            if(DatabaseManager.Database.DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
            {
                SqlCeConnection conn = DbConnection as SqlCeConnection;
                DhDbLog.LogAssert(conn != null, "DTKLUDB_CRDBCON_NTSSCEC");
                return new SqlCeCommand(null, conn); //statement wordt express later gezet
            }
            else
            {
                DbCommand comm = mProviderFactory.CreateCommand();
                comm.Connection = DbConnection;
                return comm;
            }
        }
        #endregion Database ophalen vanuit Database


        #region Database ophalen uit DbManager

        internal void Close(bool CheckLockFile, bool MagCompacten)
        {
            DatabaseManager.Close(CheckLockFile, MagCompacten,false);
        }

        internal void OpenNieuweLegeTeVullenHulpDB(DhDbDatabaseManager.eDhDbDbTagTail DbTagTail, bool GebruikHulpNaam)
        {
            DatabaseManager.OpenNieuweLegeTeVullenHulpDB(DbTagTail, GebruikHulpNaam);
        }
        internal void VerwijderNieuweLegeTeVullenHulpDB()
        {
            DatabaseManager.VerwijderNieuweLegeTeVullenHulpDB();
        }

        internal void CompactSqlServerCeDatabase(Boolean MoetSsceDbZijn, Boolean MetLocking)
        {
            DatabaseManager.CompactSqlServerCeDatabase(MoetSsceDbZijn, MetLocking);
        }
        /// <summary>
        /// All query methods call this with true before running; what happens when the state does
        /// not match is decided by the manager.
        /// </summary>
        internal void CheckDatabaseConnectieStatus(bool MoetOpenZijn)
        {
            DatabaseManager.CheckDatabaseConnectieStatus(MoetOpenZijn);
        }

        internal bool IsBinFile
        {
            get { return DatabaseManager.IsBinFile;}
        }

        internal bool DbIsReadOnly
        {
            get { return DatabaseManager.DbIsReadOnly;}
        }
        internal bool IsSsceDb
        {
            get { return DatabaseManager.Database.IsSsceDb;}
        }
        internal bool IsSsDb
        {
            get { return DatabaseManager.Database.IsSsDb;}
        }
        internal bool IsAccessDb
        {
            get {return DatabaseManager.Database.IsAccessDb;}
        }
        internal DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort
        {
            get { return DatabaseManager.Database.DbSoort; }
        }
        internal bool IsSqliteDb
        {
            get { return DatabaseManager.Database.IsSqliteDb; }
        }

        #endregion

        #region ReuseDbCommand

        /// <summary>
        /// The table has one slot per value of eDhDbReuseDbCommand, indexed by the enum value cast
        /// to Int32, so it holds only when the enum values run from 0 to count minus 1.
        /// </summary>
        private static readonly int REUSE_DB_COMMAND_ARRAY_LEN = Enum.GetValues(typeof(eDhDbReuseDbCommand)).Length;
        private DbCommand[] ReuseDbCommandRow;
        /// <summary>
        /// Counts the commands stored through SetReuseDbCommand; DisposeAlleReusableDbCommands
        /// compares it with the non-null slots it finds and logs a mismatch.
        /// </summary>
        private int AantReuseDbCommands;

        /// <summary>
        /// Disposes every stored command and empties its slot, even when an earlier dispose failed.
        /// It then resets the count to 0, so commands can be stored again afterwards. With a count
        /// of 0 it only traces, and not at all for a bin file, whose table is null.
        /// </summary>
        internal void DisposeAlleReusableDbCommands()
        {
            if (AantReuseDbCommands == 0)
            {
                if (!IsBinFile)
                {
                    DhDbLog.LogTrace("DTKLUDB_DARUDBC_GEEN", DhDbLogSeverity.Debug, "Geen herbruikbare DbCommands te disposen");
                }
            }
            else
            {
                Int32 aantReusable = 0;
                // Starts as a lone "|" and gains "name|" for each failed dispose, so a length of 1
                // means none failed; only the first exception is kept.
                String failures = "|";
                Exception fex = null;
                for (int i = 0; i < ReuseDbCommandRow.Length; i++)
                {
                    DbCommand dbc = ReuseDbCommandRow[i];
                    if (dbc != null)
                    {
                        aantReusable++;
                        try
                        {
                            dbc.Dispose();
                        }
                        catch (Exception ex)
                        {
                            failures += ((eDhDbReuseDbCommand)i).ToString() + "|";
                            if (fex == null)
                            {
                                fex = ex;
                            }
                        }
                        ReuseDbCommandRow[i] = null;
                    }
                }
                if (aantReusable != AantReuseDbCommands)
                {
                    DhDbLog.LogError("DTKLUDB_DARUDBC_NDISPERR", DhDbLogSeverity.Severe, "#Herbruikbare DbCommands geteld=" + aantReusable + ", soll=" + AantReuseDbCommands);
                }
                String txt = "Herbruikbare DbCommands disposed: #" + aantReusable;
                if (failures.Length == 1)
                {
                    DhDbLog.LogTrace("DTKLUDB_DARUDBC_NDISPOK", DhDbLogSeverity.Minor, txt);
                }
                else
                {
                    new DhDbException("DTKLUDB_DARUDBC_NDISPFL", DhDbLogSeverity.Attention, txt + ", gefaald=" + failures, fex);
                }
                AantReuseDbCommands = 0;
            }
        }

        /// <returns>Kan null zijn indien nog niet gezet via SetReuseDbCommand</returns>
        internal DbCommand GetReuseDbCommand(eDhDbReuseDbCommand ReuseDbCommand)
        {
            // Returns the cached command for the enum slot, or null when none has been stored
            // since creation or since the last DisposeAlleReusableDbCommands.
            return ReuseDbCommandRow[(Int32)ReuseDbCommand];
        }

        /// <summary>
        /// Each slot may be filled once between disposals; setting a filled slot asserts, and the
        /// count rises by one so the later disposal can check it.
        /// </summary>
        internal void SetReuseDbCommand(eDhDbReuseDbCommand ReuseDbCommand, DbCommand Command)
        {
            DhDbLog.LogAssert(Command != null, "DTKLUDB_STRUDBCM_COMMNULL");
            DhDbLog.LogAssert(ReuseDbCommandRow[(Int32)ReuseDbCommand] == null, "DTKLUDB_STRUDBCM_ALGEZET");
            AantReuseDbCommands++;
            ReuseDbCommandRow[(Int32)ReuseDbCommand] = Command;
        }
        #endregion
        internal Boolean IsMultiPartitieDb
        {
            get {
                return DatabaseManager.Database.IsMultiPartitieDb;
            }
        }
        internal Boolean IsNetwerkDb
        {
            get { return DatabaseManager.Database.IsNetwerkFileDb; }
        }
    }
}
