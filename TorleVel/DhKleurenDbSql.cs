/*
 * Keeps an in-memory copy of a colour table stored in an ADO.NET database and applies additions,
 * removals and changes to both the database and that copy. InitDatabase opens the database file,
 * checks its format version, loads every record through SelectAll and LeesKleurverwijzingen, and
 * stores the resulting list and dictionary together with the database's mutation counter. Every
 * later mutation first refreshes the copy, and the refresh rereads the table only when the stored
 * counter differs from the cached one. After a successful write, IncrementMutatienummer raises the
 * counter and the cache is updated in place, so the next refresh can skip the reread. Queries work
 * only on the cached list and dictionary, under the same lock object the mutations hold.
 */
namespace TorleVel
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Linq;
    using LorsaLin;
    using NivoType = LorsaLin.DhConfiguratie.NivoType;
    
    /// <summary>
    /// Provider-neutral base: a subclass supplies the invariant provider name, the expected format
    /// version and the connection string. Everything else is built through the provider factory.
    /// </summary>
    internal abstract class DhKleurenDbSql : DhKleurenDb
    {
        #region Instance data fields
        
        /// <summary>
        /// Creates every connection, command and parameter, so no code here depends on a concrete
        /// provider type.
        /// </summary>
        protected readonly DbProviderFactory mProviderFactory;
        /// <summary>
        /// Created in InitDatabase. It is set back to null by Dispose, by
        /// SluitDatabaseVerbindingNoodstop and by a failed initialisation, so methods that use it
        /// assume initialisation succeeded.
        /// </summary>
        protected DbConnection mDatabaseConnection;
        
        #endregion
        
        #region Tabelnamen
        
        private const string cTabelnaamKleuren = "Tab_Kleuren";
        /// <summary>
        /// The table and column names are compile-time constants, so these static strings can refer
        /// to constants declared further down without any initialisation-order problem.
        /// </summary>
        private static readonly string cQuerySelectMetadata = String.Format("SELECT * FROM {0}", cTabelnaamMetadata);
        private static readonly string cQuerySelectMutatienummer = String.Format("SELECT {1} FROM {0}", cTabelnaamMetadata, cKolomnaamMutatienummer);
        /// <summary>
        /// The counter is raised inside the database itself, so the new value is read back
        /// afterwards by GeefMutatienummer rather than computed here.
        /// </summary>
        private static readonly string cQueryIncrementMutatienummer = String.Format("UPDATE {0} SET {1} = {1} + 1", cTabelnaamMetadata, cKolomnaamMutatienummer);
        private static readonly string cQueryResetMutatienummer = String.Format("UPDATE {0} SET {1} = 1", cTabelnaamMetadata, cKolomnaamMutatienummer);
        private static readonly string cQuerySelectAllRecords = String.Format("SELECT * FROM {0}", cTabelnaamKleuren);
        private static readonly string cQuerySelectRecord = String.Format("SELECT {2}, {3}, {4}, {5}, {6}, {7}, {8} FROM {0} WHERE {1} = @{1}", cTabelnaamKleuren, cKolomnaamID, cKolomnaamNaam, cKolomnaamAlias, cKolomnaamGamma, cKolomnaamR, cKolomnaamG, cKolomnaamB, cKolomnaamA);
        /// <summary>
        /// Shared by Add and by any caller within the assembly. ExecuteNonQuery fills all eight
        /// parameters this statement expects.
        /// </summary>
        protected internal static readonly string cQueryInsertRecord = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES (@{1}, @{2}, @{3}, @{4}, @{5}, @{6}, @{7}, @{8})", cTabelnaamKleuren, cKolomnaamID, cKolomnaamNaam, cKolomnaamAlias, cKolomnaamGamma, cKolomnaamR, cKolomnaamG, cKolomnaamB, cKolomnaamA);
        private static readonly string cQueryDeleteRecord = String.Format("DELETE FROM {0} WHERE {1} = @{1}", cTabelnaamKleuren, cKolomnaamID);
        private static readonly string cQueryUpdateRecord = String.Format("UPDATE {0} SET {2} = @{2}, {3} = @{3}, {4} = @{4}, {5} = @{5}, {6} = @{6}, {7} = @{7}, {8} = @{8} WHERE {1} = @{1}", cTabelnaamKleuren, cKolomnaamID, cKolomnaamNaam, cKolomnaamAlias, cKolomnaamGamma, cKolomnaamR, cKolomnaamG, cKolomnaamB, cKolomnaamA);
        private const string cTabelnaamMetadata = "Tab_Metadata";
        
        #endregion
        
        #region Kolomnamen
        
        private const string cKolomnaamID = "ID";
        private const string cKolomnaamNaam = "Naam";
        private const string cKolomnaamAlias = "Alias";
        private const string cKolomnaamGamma = "Gamma";
        private const string cKolomnaamR = "R";
        private const string cKolomnaamG = "G";
        private const string cKolomnaamB = "B";
        private const string cKolomnaamA = "A";
        private const string cKolomnaamFormaatversie = "Formaatversie";
        private const string cKolomnaamMutatienummer = "Mutatienummer";
        private const string cKolomnaamLaatstGewijzigd = "LaatstGewijzigd";
        
        #endregion
        
        #region Provider-specifieke eigenschappen
        
        /// <summary>
        /// Read from the base constructor, before the subclass constructor body runs, so an
        /// implementation must not depend on fields that body sets.
        /// </summary>
        protected abstract string InvariantProvidernaam { get; }
        /// <summary>
        /// Compared with the Formaatversie value in the metadata row during InitDatabase. A
        /// mismatch aborts initialisation.
        /// </summary>
        protected abstract string DatabaseFormaatversie { get; }
        
        #endregion
        
        #region Constructeur en destructie
        
        protected DhKleurenDbSql()
        {
            // Calls the abstract property through the subclass override during construction. An
            // unknown provider name makes DbProviderFactories throw here, so the object is never
            // created.
            mProviderFactory = DbProviderFactories.GetFactory(InvariantProvidernaam);
        }
        
        /// <summary>
        /// Runs under the same lock as the mutations, so a connection cannot be closed halfway
        /// through an Add, Remove or Modify.
        /// </summary>
        public override void Dispose()
        {
            lock (mThreadLockingObject)
            {
                base.Dispose();
                
                if (mDatabaseConnection != null)
                {
                    mDatabaseConnection.Close();
                    // Clearing the field lets a repeated Dispose skip the Close call.
                    mDatabaseConnection = null;
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// The steps run in a fixed order: resolve the path, create the connection, open it, read
        /// and check the metadata, read all records, close the connection, and only then build the
        /// cache. Any failure after the path check restores the uninitialised state and rethrows.
        /// </summary>
        protected override void InitDatabase(string Map, NivoType Niveau)
        {
            lock (mThreadLockingObject)
            {                
                // State is cleared first so that a failure cannot leave the cache of a previously
                // loaded database in place. A counter of 0 makes SelectAll treat any stored
                // counter other than 0 as changed, so the table is read.
                mDatabaseMap = null;
                mBiebNiveau = (NivoType)(-1);
                mDatabaseCacheMutatienummer = 0;
                mDatabaseCacheLijst = null;
                mDatabaseCacheDict = null;
                
                string lDatabasePad;
                
                // Pad dat de kleurentabel bevat opslaan, inclusief database.
                try
                {
                    // Turns a relative folder into an absolute one, so the stored mDatabaseMap
                    // does not depend on the current directory. GetFullPath throws on an invalid
                    // path; that exception is wrapped with the resource message and logged.
                    Map = System.IO.Path.GetFullPath(Map);
                }
                catch (Exception lExc)
                {
                    Exception lExc1 = new Exception(String.Format("{0} : '{1}'", Properties.Resources.excPathInvalid, Map), lExc);
                    Log(DhKleurenLog.TraceLevel.Fout, false, "Database initiatie gefaald", lExc1.ToString());
                    throw lExc1;
                }
                // Checks that the database file exists in the folder before any connection is
                // made, so a missing file produces its own error instead of a provider connection
                // error.
                lDatabasePad = System.IO.Path.Combine(Map, DatabaseNaam); if (!System.IO.File.Exists(lDatabasePad)) {Exception lExc2 = new Exception(String.Format("{0} : '{1}'", Properties.Resources.excPathAbsent, Map)); Log(DhKleurenLog.TraceLevel.Fout, false, "Database initiatie gefaald", lExc2.ToString()); throw lExc2;}
                // Folder and level are stored before the connection attempt. The catch block below
                // resets them if anything later fails.
                mDatabaseMap = Map;
                mBiebNiveau = Niveau;
                
                try
                {
                    string lFormaatversie;
                    uint lMutatienummer;
                    DateTime lLaatstGewijzigd;
                    DataTable lRuweKleurverwijzingen = null;
                    
                    // Database connection string samenstellen
                    try
                    {
                        mDatabaseConnection = mProviderFactory.CreateConnection();
                        // The subclass builds the provider-specific connection string from the
                        // full file path.
                        mDatabaseConnection.ConnectionString = MaakDatabaseConnectionString(lDatabasePad);
                    }
                    catch (Exception lExc1)
                    {
                        throw new Exception(Properties.Resources.excConnectionError + " : creating", lExc1);
                    }
                    
                    // Database connection openen
                    try
                    {
                        OpenDatabaseToegang();
                    }
                    catch (Exception lExc1)
                    {
                        throw new Exception(Properties.Resources.excConnectionError + " : opening", lExc1);
                    }
                    
                    // Databaseparameters uitlezen
                    try
                    {
                        // GeefMetadata requires the connection opened just above and throws if the
                        // metadata row is missing or has the wrong types.
                        GeefMetadata(out lFormaatversie, out lMutatienummer, out lLaatstGewijzigd);
                        if (lFormaatversie != DatabaseFormaatversie) {throw new Exception(String.Format("{0} : verwacht = '{1}'; aangetroffen = '{2}'", Properties.Resources.excIllegalVersion, lFormaatversie, DatabaseFormaatversie));}
                    }
                    catch
                    {
                        throw;
                    }
                    
                    // Kleurverwijzingen lezen
                    try
                    {
                        // Because the cached counter was reset to 0 above, this normally loads the
                        // full table and returns the current counter. That counter, not the one
                        // from the metadata read, becomes the cache's counter.
                        SelectAll(out lRuweKleurverwijzingen, out lMutatienummer);
                        Log(DhKleurenLog.TraceLevel.Actualisatie, true, "Actualisatie GEINITIEERD", String.Format("mutatienummer is {0}", lMutatienummer));
                    }
                    catch
                    {
                        // The partially loaded table is disposed before the exception travels on
                        // to the outer catch.
                        if (lRuweKleurverwijzingen != null) {lRuweKleurverwijzingen.Dispose();}
                        throw;
                    }
                    
                    // Database connection sluiten
                    try
                    {
                        // The connection is closed before the cache is built, because building the
                        // cache works only on the DataTable already in memory.
                        SluitDatabaseToegang();
                    }
                    catch (Exception lExc1)
                    {
                        throw new Exception(Properties.Resources.excConnectionError + " : closing", lExc1);
                    }

                    // Kleuren lezen
                    LeesKleurverwijzingen(lRuweKleurverwijzingen, out mDatabaseCacheLijst, out mDatabaseCacheDict);
                    // The counter is stored only after the list and dictionary were built without
                    // error, so a failed conversion leaves the counter at 0.
                    mDatabaseCacheMutatienummer = lMutatienummer;
                }
                catch (Exception lExc)
                {
                    // Restores exactly the cleared state set at the start of the method, then logs
                    // and rethrows the original exception.
                    SluitDatabaseToegangNoodstop();
                    mDatabaseConnection = null;
                    mDatabaseMap = null;
                    mBiebNiveau = (NivoType)(-1);
                    mDatabaseCacheMutatienummer = 0;
                    mDatabaseCacheLijst = null;
                    mDatabaseCacheDict = null;
                    
                    Log(DhKleurenLog.TraceLevel.Fout, false, "Database initiatie gefaald", lExc.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Receives the absolute path to the database file, built from the folder and DatabaseNaam.
        /// </summary>
        protected abstract string MaakDatabaseConnectionString(string DatabasePad);
        
        
        /// <summary>
        /// Opens the connection only when it is not already open, so a repeated call has no effect.
        /// The connection must already have been created by InitDatabase.
        /// </summary>
        protected override void OpenDatabaseVerbinding()
        {
            if (!IsDatabaseVerbonden())
            {
                // Database connection openen.
                mDatabaseConnection.Open();
            }
        }
        
        protected override void SluitDatabaseVerbinding()
        {
            // Database connection sluiten.
            mDatabaseConnection.Close();
        }
        
        /// <summary>
        /// Tolerates a missing connection and discards it afterwards, so it can run from error
        /// paths where the connection may never have been created.
        /// </summary>
        protected override void SluitDatabaseVerbindingNoodstop()
        {
            if (mDatabaseConnection != null)
            {
                mDatabaseConnection.Close();
                mDatabaseConnection = null;
            }
        }
        
        /// <summary>
        /// Only the Open state counts; Closed, Connecting and Broken all report false.
        /// </summary>
        protected override bool IsDatabaseVerbonden()
        {
            return (mDatabaseConnection.State == ConnectionState.Open);
        }
        
        /// <summary>
        /// Reads the single metadata row into a DataTable and checks the type of each field before
        /// returning it. Requires an open connection.
        /// </summary>
        private void GeefMetadata(out string Formaatversie, out uint Mutatienummer, out DateTime LaatstGewijzigd)
        {
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            
            // The out values get defaults first because the compiler requires them to be assigned
            // even on the throwing path.
            Formaatversie = null;
            Mutatienummer = 0;
            LaatstGewijzigd = DateTime.MinValue;
            
            using (DataTable lMetadata = new DataTable())
            {
                // Lees DataReader uit.
                using (DbCommand lCmd = mProviderFactory.CreateCommand())
                {
                    lCmd.CommandText = cQuerySelectMetadata;
                    lCmd.Connection = mDatabaseConnection;
                    using (DbDataReader lDataReader = lCmd.ExecuteReader())
                    {
                        lMetadata.BeginLoadData();
                        lMetadata.Load(lDataReader);
                        lMetadata.EndLoadData();
                    }
                }
                
                // Only the first row is used. An empty metadata table makes Rows[0] throw before
                // any type check runs.
                DataRow lMetadataRij = lMetadata.Rows[0];
                object lFormaatversie = lMetadataRij[cKolomnaamFormaatversie];
                object lMutatienummer = lMetadataRij[cKolomnaamMutatienummer];
                object lLaatstGewijzigd = lMetadataRij[cKolomnaamLaatstGewijzigd];
                
                // The counter column must come back as a 64-bit integer that is not negative, and
                // the date must be a DateTime. Any other shape, including DBNull, is reported as a
                // wrongly formatted entry.
                if (lFormaatversie is string && lMutatienummer is long && ((long)lMutatienummer >= 0) && lLaatstGewijzigd is DateTime)
                {
                    Formaatversie = lFormaatversie as string;
                    // Values above uint.MaxValue wrap without an error: for example, 4294967296
                    // becomes 0.
                    Mutatienummer = unchecked((uint)(long)lMutatienummer);
                    LaatstGewijzigd = (DateTime)lLaatstGewijzigd;
                }
                else
                {
                    throw new Exception(Properties.Resources.excEntryWrongFormat);
                }
            }
        }
        
        /// <summary>
        /// Reads the current counter with a scalar query on the open connection. The counter is
        /// what SelectAll compares against the cached value to decide whether to reload.
        /// </summary>
        protected override uint GeefMutatienummer()
        {
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            
            using (DbCommand lCmd = mProviderFactory.CreateCommand())
            {
                lCmd.CommandText = cQuerySelectMutatienummer;
                lCmd.Connection = mDatabaseConnection;
                object lMutatienummerObj = lCmd.ExecuteScalar();
                
                // A null result (no metadata row), DBNull or a negative value all fail this test
                // and raise the format exception.
                if (lMutatienummerObj is long && (long)lMutatienummerObj >= 0)
                {
                    return unchecked((uint)(long)lMutatienummerObj);
                }
                else
                {
                    throw new Exception(Properties.Resources.excEntryWrongFormat);
                }
            }
        }
        
        /// <summary>
        /// Raises the database counter by one and returns the new value read back from the
        /// database. When the new value reaches uint.MaxValue, the counter is set to 1 instead. The
        /// counter therefore runs from 1 to 4294967294 and then restarts at 1.
        /// </summary>
        protected override uint IncrementMutatienummer()
        {
            uint lMutatienummer;
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            
            using (DbCommand lCmd = mProviderFactory.CreateCommand())
            {
                lCmd.CommandText = cQueryIncrementMutatienummer;
                lCmd.Connection = mDatabaseConnection;
                // The update must touch exactly one row; a metadata table with no rows or with
                // several rows makes this throw.
                if (lCmd.ExecuteNonQuery() != 1) {throw new Exception(Properties.Resources.excQueryExecutionFailed);}
            }
            
            lMutatienummer = GeefMutatienummer();
            switch (lMutatienummer)
            {
                // Example: a stored value of 4294967294 is raised to 4294967295, which equals
                // uint.MaxValue, so the database is reset to 1 and 1 is returned.
                case uint.MaxValue:
                    using (DbCommand lCmd = mProviderFactory.CreateCommand())
                    {
                        lCmd.CommandText = cQueryResetMutatienummer;
                        lCmd.Connection = mDatabaseConnection;
                        if (lCmd.ExecuteNonQuery() != 1) {throw new Exception(Properties.Resources.excQueryExecutionFailed);}
                    }
                    return 1;
                    
                default:
                    return lMutatienummer;
            }
        }
        
        /// <summary>
        /// Rereads the table only if the database counter differs from the cached one, then swaps
        /// in the new list, dictionary and counter together. Add, Remove and Modify call it inside
        /// the lock after opening the connection.
        /// </summary>
        protected override void ActualiseerCache()
        {
            Log(DhKleurenLog.TraceLevel.Actualisatie, true, "Actualisatie AANVANG", null);
            
            List<DhKleurverwijzing> lLijst;
            Dictionary<Guid, DhKleurverwijzing> lDict;
            uint lMutatienummer;
            
            try
            {
                // The new collections are assigned only when SelectAll reports a change, so an
                // unchanged database keeps the existing cache objects.
                if (SelectAll(out lLijst, out lDict, out lMutatienummer))
                {
                    mDatabaseCacheLijst = lLijst;
                    mDatabaseCacheDict = lDict;
                    mDatabaseCacheMutatienummer = lMutatienummer;
                    
                    Log(DhKleurenLog.TraceLevel.Actualisatie, true, "Actualisatie UITGEVOERD", String.Format("mutatienummer is nu {0}", mDatabaseCacheMutatienummer));
                }
                else
                {
                    Log(DhKleurenLog.TraceLevel.Actualisatie, true, "Actualisatie ONNODIG", String.Format("mutatienummer blijft {0}", mDatabaseCacheMutatienummer));
                }
            }
            catch (Exception lExc)
            {
                // The failure is logged and the exception is passed on; the cache keeps its
                // previous contents.
                Log(DhKleurenLog.TraceLevel.Fout, false, "Actualisatie gefaald", lExc.ToString());
                throw;
            }
        }
        
        #region Kleurselecties
        
        /// <summary>
        /// Combines the counter check and the table read with the conversion to cache collections.
        /// When nothing changed, it returns false and leaves both outputs null.
        /// </summary>
        private bool SelectAll(out List<DhKleurverwijzing> ResultaatLijst, out Dictionary<Guid, DhKleurverwijzing> ResultaatDict, out uint ResultaatMutatienummer)
        {
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            ResultaatLijst = null;
            ResultaatDict = null;
            
            DataTable lKleurtabel;
            if (SelectAll(out lKleurtabel, out ResultaatMutatienummer))
            {
                LeesKleurverwijzingen(lKleurtabel, out ResultaatLijst, out ResultaatDict);
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Reads the counter first and loads the full table only when the counter differs from
        /// mDatabaseCacheMutatienummer. On false, Resultaat is null and ResultaatMutatienummer
        /// still holds the counter just read.
        /// </summary>
        private bool SelectAll(out DataTable Resultaat, out uint ResultaatMutatienummer)
        {
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            Resultaat = null;
            
            ResultaatMutatienummer = GeefMutatienummer();
            if (ResultaatMutatienummer != mDatabaseCacheMutatienummer)
            {
                using (DbCommand lCmd = mProviderFactory.CreateCommand())
                {
                    lCmd.CommandText = cQuerySelectAllRecords;
                    lCmd.Connection = mDatabaseConnection;
                    using (DbDataReader lDataReader = lCmd.ExecuteReader())
                    {
                        // The new DataTable is handed to the caller, which takes over
                        // responsibility for it.
                        Resultaat = new DataTable();
                        Resultaat.BeginLoadData();
                        Resultaat.Load(lDataReader);
                        Resultaat.EndLoadData();
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Converts each row into a colour reference with its colour cached. Any row with a wrong
        /// type aborts the whole conversion with a format exception, so the caller gets either a
        /// complete pair of collections or none.
        /// </summary>
        private void LeesKleurverwijzingen(DataTable RuweKleurverwijzingen, out List<DhKleurverwijzing> Lijst, out Dictionary<Guid, DhKleurverwijzing> Dict)
        {
            // A null table occurs when SelectAll found no change; passing it here raises an error
            // rather than producing empty collections.
            if (RuweKleurverwijzingen == null) {throw new Exception(Properties.Resources.excArgumentNull);}
            
            Lijst = new List<DhKleurverwijzing>();
            Dict = new Dictionary<Guid, DhKleurverwijzing>();
            for (int lIndex = 0; lIndex < RuweKleurverwijzingen.Rows.Count; lIndex++)
            {
                DhKleurverwijzing lKleurverwijzing;
                DhKleur lKleur;
                
                Guid lIDGuid;
                string lNaamStr;
                string lAliasStr;
                string lGammaStr;
                Color? lKleurColor;
                
                object lIDObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamID];
                object lNaamObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamNaam];
                object lAliasObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamAlias];
                object lGammaObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamGamma];
                object lRObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamR];
                object lGObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamG];
                object lBObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamB];
                object lAObj = RuweKleurverwijzingen.Rows[lIndex][cKolomnaamA];
                
                // The ID column must come back as a Guid; string or binary IDs are rejected.
                if (lIDObj is Guid)
                {lIDGuid = (Guid)lIDObj; lKleurverwijzing = new DhKleurverwijzing(lIDGuid);}
                else
                {throw new Exception(Properties.Resources.excEntryWrongFormat);}
                
                // If any one of the four channels is DBNull, the colour is treated as absent.
                // Otherwise all four must be bytes, and FromArgb takes them in alpha, red, green,
                // blue order: for example, R 255, G 0, B 0, A 255 gives opaque red.
                if (Convert.IsDBNull(lRObj) || Convert.IsDBNull(lGObj) || Convert.IsDBNull(lBObj) || Convert.IsDBNull(lAObj))
                { lKleurColor = null;}
                else if (lRObj is byte && lGObj is byte && lBObj is byte && lAObj is byte)
                {lKleurColor = Color.FromArgb((byte)lAObj, (byte)lRObj, (byte)lGObj, (byte)lBObj);}
                else
                {throw new Exception(Properties.Resources.excEntryWrongFormat);}

                // Naam and Gamma are required strings, while Alias may be DBNull, in which case
                // "as string" yields null.
                if ((lNaamObj is string) && (Convert.IsDBNull(lAliasObj) || (lAliasObj is string)) && (lGammaObj is string))
                {lNaamStr = (string)lNaamObj; lAliasStr = (lAliasObj as string); lGammaStr = (string)lGammaObj; lKleur = new DhKleur(lNaamStr, lAliasStr, lGammaStr, lKleurColor);}
                else
                {throw new Exception(Properties.Resources.excEntryWrongFormat);}
                
                // Cache entries are stored with level -1, the same value InitDatabase uses for "no
                // level loaded". Find(string, string, string) gives its copies the real level
                // instead.
                lKleurverwijzing.ZetCache(lKleur, (NivoType)(-1));
                Lijst.Add(lKleurverwijzing);
                // Dictionary.Add throws on a duplicate ID, so a table with the same ID twice fails
                // the conversion.
                Dict.Add(lKleurverwijzing.ID, lKleurverwijzing);
            }
        }
        
        #endregion
        
        /// <summary>
        /// Fills the eight column parameters for the insert or update statement already set on Cmd
        /// and executes it. Returns true only when exactly one row was affected.
        /// </summary>
        protected internal bool ExecuteNonQuery(DbCommand Cmd, Guid ID, DhKleur Kleur)
        {
            if (mDatabaseConnection.State == ConnectionState.Closed) {throw new Exception(Properties.Resources.excConnectionClosed);}
            
            // Clearing first lets the same command be reused without duplicate parameter names.
            Cmd.Parameters.Clear();
            // ID
            AddParameter(Cmd, cKolomnaamID, DbType.Guid, ID);
            // Naam en Alias en Gamma
            AddParameter(Cmd, cKolomnaamNaam, DbType.String, Kleur.Naam);
            AddParameter(Cmd, cKolomnaamAlias, DbType.String, Kleur.Alias);
            AddParameter(Cmd, cKolomnaamGamma, DbType.String, Kleur.Gamma);
            // R en G en B en A
            if (Kleur.RGBA != null)
            {
                // System.Drawing.Color stores the channels as one ARGB value; each channel is
                // written to its own byte column.
                Color lKleurAARRGGBB = Kleur.RGBA.Value;
                AddParameter(Cmd, cKolomnaamR, DbType.Byte, lKleurAARRGGBB.R);
                AddParameter(Cmd, cKolomnaamG, DbType.Byte, lKleurAARRGGBB.G);
                AddParameter(Cmd, cKolomnaamB, DbType.Byte, lKleurAARRGGBB.B);
                AddParameter(Cmd, cKolomnaamA, DbType.Byte, lKleurAARRGGBB.A);
            }
            else
            {
                // A missing colour writes DBNull to all four channels, which LeesKleurverwijzingen
                // reads back as a null colour.
                AddParameter(Cmd, cKolomnaamR, DbType.Byte, (byte?)null);
                AddParameter(Cmd, cKolomnaamG, DbType.Byte, (byte?)null);
                AddParameter(Cmd, cKolomnaamB, DbType.Byte, (byte?)null);
                AddParameter(Cmd, cKolomnaamA, DbType.Byte, (byte?)null);
            }
            
            return (Cmd.ExecuteNonQuery() == 1);
        }
        
        /// <summary>
        /// Prefixes the name with "@" to match the query placeholders. A null value, including a
        /// null Alias or a boxed null byte?, is stored as DBNull.Value.
        /// </summary>
        private void AddParameter(DbCommand Cmd, string Naam, DbType Typ, object Waarde)
        {
            DbParameter lParam = mProviderFactory.CreateParameter();
            lParam.ParameterName = String.Format("@{0}", Naam);
            lParam.DbType = Typ;
            lParam.Value = Waarde ?? DBNull.Value;
            Cmd.Parameters.Add(lParam);
        }
        
        #region Mutaties
        
        /// <summary>
        /// Looks up the ID only in the cache, without contacting the database. Guid.Empty returns
        /// null before the lock is taken.
        /// </summary>
        public override DhKleur Find(Guid ID)
        {
            if (ID == Guid.Empty) {return null;}
            
            lock (mThreadLockingObject)
            {
                DhKleurverwijzing lKleurverwijzing;
                
                if (mDatabaseCacheDict.TryGetValue(ID, out lKleurverwijzing))
                {
                    // A copy is returned so that callers cannot change the cached colour.
                    return lKleurverwijzing.Kleur.Copy();
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Filters a copy of the cached list by name, alias and gamma, and returns copies of the
        /// matching references. All three arguments must be non-null because Trim is called on
        /// them. A field that is empty after trimming is not filtered.
        /// </summary>
        public override List<DhKleurverwijzing> Find(string Naam, string Alias, string Gamma)
        {
            lock (mThreadLockingObject)
            {
                #region Selectie
                
                // Maak kopie van tabel
                List<DhKleurverwijzing> lLijst = new List<DhKleurverwijzing>(mDatabaseCacheLijst);
                
                
                // Stap 2: pas naam filter toe
                Naam = Naam.Trim();
                // Text with * or ? becomes an anchored, case-insensitive regular expression. Other
                // text must match the whole field exactly, ignoring case.
                if (Naam != String.Empty)
                {
                    // IsFilter rewrites Naam through ref, and the lambda reads Naam when it runs,
                    // so it uses the converted pattern: for example, "rood*" becomes "^rood.*$".
                    if (IsFilter(ref Naam))
                        {lLijst.RemoveAll(Verw => !Regex.IsMatch(Verw.Kleur.Naam, Naam, RegexOptions.IgnoreCase));}
                    else
                        {lLijst.RemoveAll(Verw => !StringComparer.OrdinalIgnoreCase.Equals(Verw.Kleur.Naam, Naam));}
                }
                
                
                // Stap 3: pas alias filter toe
                Alias = Alias.Trim();
                if (Alias != String.Empty)
                {
                    // A null alias is matched as an empty string, so "*" also keeps colours
                    // without an alias. In the exact-comparison branch a null alias never equals
                    // the non-empty search text.
                    if (IsFilter(ref Alias))
                        {lLijst.RemoveAll(Verw => !Regex.IsMatch(Verw.Kleur.Alias ?? String.Empty, Alias, RegexOptions.IgnoreCase));}
                    else
                        {lLijst.RemoveAll(Verw => !StringComparer.OrdinalIgnoreCase.Equals(Verw.Kleur.Alias, Alias));}
                }
                
                // Stap 4: pas gamma filter toe
                Gamma = Gamma.Trim();
                if (Gamma != String.Empty)
                {
                    if (IsFilter(ref Gamma))
                        {lLijst.RemoveAll(Verw => !Regex.IsMatch(Verw.Kleur.Gamma, Gamma, RegexOptions.IgnoreCase));}
                    else
                        {lLijst.RemoveAll(Verw => !StringComparer.OrdinalIgnoreCase.Equals(Verw.Kleur.Gamma, Gamma));}
                }

                #endregion
                
                #region Converteer items tot kopie
                
                // Both the reference and its colour are copied, with the current level attached,
                // so changes made by the caller never reach the cache.
                lLijst = lLijst.ConvertAll(Verw =>
                {
                    var lKleurverwijzing = Verw.Copy();
                    lKleurverwijzing.ZetCache(Verw.Kleur.Copy(), this.mBiebNiveau);
                    return lKleurverwijzing;
                });
                
                #endregion
                
                return lLijst;
            }
        }

        /// <summary>
        /// Reads the dictionary without taking the lock. Add, Remove and Modify call it while they
        /// already hold the lock, after refreshing the cache.
        /// </summary>
        public override bool Exists(Guid ID)
        {
            return mDatabaseCacheDict.ContainsKey(ID);
        }

        /// <summary>
        /// Gathers the values of one field from every cached colour and removes duplicates with the
        /// default, case-sensitive string comparison. Empty or null aliases are left out; an
        /// unknown field value throws.
        /// </summary>
        public override List<string> Compile(DhKleurenManager.BenamingVeld Veld)
        {
            lock (mThreadLockingObject)
            {
                List<string> Resultaat = new List<string>();
                
                switch (Veld)
                {
                    case DhKleurenManager.BenamingVeld.Naam:
                        mDatabaseCacheLijst.ForEach(Verw => {Resultaat.Add(Verw.Kleur.Naam);});
                        break;
                    case DhKleurenManager.BenamingVeld.Alias:
                        mDatabaseCacheLijst.ForEach(Verw => {if (!String.IsNullOrEmpty(Verw.Kleur.Alias)) {Resultaat.Add(Verw.Kleur.Alias);}});
                        break;
                    case DhKleurenManager.BenamingVeld.Gamma:
                        mDatabaseCacheLijst.ForEach(Verw => {Resultaat.Add(Verw.Kleur.Gamma);});
                        break;
                    default: throw new Exception(Properties.Resources.excEnumerationInvalid);
                }
                
                Resultaat = Resultaat.Distinct().ToList();
                
                return Resultaat;
            }
        }
        
        /// <summary>
        /// The ID and the name–gamma pair must both be new. After a successful insert, the counter
        /// is raised and the new reference is added to the cache, so the next refresh finds no
        /// change. Each step runs only while the result is still Geslaagd.
        /// </summary>
        public override MutatieResultaat Add(Guid ID, DhKleur Kleur)
        {
            // Input is rejected before the lock or the database is touched.
            if ((ID == Guid.Empty) || (Kleur == null))
            {
                return MutatieResultaat.InvoerOntbreekt;
            }
            
            lock (mThreadLockingObject)
            {
                // Database connection openen.
                if (OpenDatabaseToegang())
                {
                    // Actualiseer cache.
                    ActualiseerCache();
                    
                    // Each check below runs only while the result is still Geslaagd, so the first
                    // failure decides the returned value and the rest are skipped.
                    MutatieResultaat lResultaat = MutatieResultaat.Geslaagd;
                    
                    // Controleer of ID niet reeds bestaat.
                    if (Exists(ID)) {lResultaat = MutatieResultaat.IDOngeldig;  LogMutatie(false, "Mutatie ADD gefaald vanwege bestaand ID", ID, null, Kleur);}
                    
                    // Controleer of naam-gamma combinatie niet reeds bestaat.
                    if ((lResultaat == MutatieResultaat.Geslaagd) && Exists(Kleur.Naam, Kleur.Gamma)) {lResultaat = MutatieResultaat.InvoerOngeldig;  LogMutatie(false, "Mutatie ADD gefaald vanwege bestaande naam-gamma combinatie", ID, null, Kleur);}
                    
                    // Voer toe te voegen record in.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        bool lResultaatInsert;
                        using (DbCommand lCmd = mProviderFactory.CreateCommand())
                        {
                            lCmd.CommandText = cQueryInsertRecord;
                            lCmd.Connection = mDatabaseConnection;
                            lResultaatInsert = ExecuteNonQuery(lCmd, ID, Kleur);
                        }
                        
                        // A statement that affected a number of rows other than one counts as a
                        // failed query; the counter and cache stay unchanged.
                        if (!lResultaatInsert) {lResultaat = MutatieResultaat.QueryNietUitgevoerd;  LogMutatie(false, "Mutatie ADD gefaald vanwege falen query", ID, null, Kleur);}
                    }
                    
                    // Verhoog mutatienummer in database en in cache.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        // Storing the new counter in the cache marks the cache as current, so the
                        // next ActualiseerCache skips the reread unless another writer raised the
                        // counter since.
                        uint lMutatienummer = IncrementMutatienummer();
                        DhKleurverwijzing lKleurverwijzing = new DhKleurverwijzing(ID);
                        // A copy is cached so that later changes by the caller to Kleur do not
                        // alter the cache.
                        lKleurverwijzing.ZetCache(Kleur.Copy(), ((NivoType)(-1)));
                        mDatabaseCacheMutatienummer = lMutatienummer;
                        mDatabaseCacheLijst.Add(lKleurverwijzing);
                        mDatabaseCacheDict.Add(lKleurverwijzing.ID, lKleurverwijzing);
                    }
                    
                    // Database connection sluiten.
                    SluitDatabaseToegang();
                    
                    // The event and the success log come after the connection is closed.
                    if (lResultaat == MutatieResultaat.Geslaagd) {OnMutatie(); LogMutatie(true, "Mutatie ADD geslaagd", ID, null, Kleur);}
                    return lResultaat;
                }
                // Kan database niet openen.
                else
                {
                    LogMutatie(false, "Mutatie ADD gefaald vanwege niet verkrijgen toegang", ID, null, Kleur);
                    return MutatieResultaat.ToegangNietVerkregen;
                }
            }
        }
        
        /// <summary>
        /// Only IDs present in the refreshed cache can be removed. The old colour is kept for
        /// logging, and after a one-row delete the counter is raised and the entry is removed from
        /// both the list and the dictionary.
        /// </summary>
        public override MutatieResultaat Remove(Guid ID)
        {           
            lock (mThreadLockingObject)
            {
                // Database connection openen.
                if (OpenDatabaseToegang())
                {
                    // Actualiseer cache.
                    ActualiseerCache();
                    
                    MutatieResultaat lResultaat = MutatieResultaat.Geslaagd;
                    
                    // Controleer of ID bestaat.
                    if (!Exists(ID)) {lResultaat = MutatieResultaat.IDOngeldig;  LogMutatie(false, "Mutatie REMOVE gefaald vanwege niet-bestaand ID", ID, null, null);}
                    
                    int lIndexInCacheLijst = -1;
                    DhKleur lKleur = null;
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        // Exists just confirmed the ID through the dictionary, and list and
                        // dictionary hold the same references, so the index is found.
                        lIndexInCacheLijst = mDatabaseCacheLijst.FindIndex(Verw => Verw.ID == ID);
                        lKleur = mDatabaseCacheLijst[lIndexInCacheLijst].Kleur;
                    }
                    
                    // Verwijder record.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        bool lResultaatDelete;
                        using (DbCommand lCmd = mProviderFactory.CreateCommand())
                        {
                            lCmd.CommandText = cQueryDeleteRecord;
                            lCmd.Connection = mDatabaseConnection;
                            AddParameter(lCmd, cKolomnaamID, DbType.Guid, ID);
                            // The delete counts as successful only when exactly one row was
                            // removed.
                            lResultaatDelete = (lCmd.ExecuteNonQuery() == 1);
                        }
                        
                        if (!lResultaatDelete) {lResultaat = MutatieResultaat.QueryNietUitgevoerd;  LogMutatie(false, "Mutatie REMOVE gefaald vanwege falen query", ID, lKleur, null);}
                    }
                    
                    // Verhoog mutatienummer in database en in cache.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        uint lMutatienummer = IncrementMutatienummer();
                        mDatabaseCacheMutatienummer = lMutatienummer;
                        // The position found earlier is used, and the list and dictionary stay in
                        // step.
                        mDatabaseCacheLijst.RemoveAt(lIndexInCacheLijst);
                        mDatabaseCacheDict.Remove(ID);
                    }
                    
                    // Database connection sluiten.
                    SluitDatabaseToegang();
                    
                    if (lResultaat == MutatieResultaat.Geslaagd) {OnMutatie(); LogMutatie(true, "Mutatie REMOVE geslaagd", ID, lKleur, null);}
                    return lResultaat;
                }
                // Kan database niet openen.
                else
                {
                    LogMutatie(false, "Mutatie REMOVE gefaald vanwege niet verkrijgen toegang", ID, null, null);
                    return MutatieResultaat.ToegangNietVerkregen;
                }
            }
        }
        
        /// <summary>
        /// Replaces the colour of an existing ID in the database and then in the cache. The old
        /// colour is kept for logging. The list entry keeps its position, so the order of Find and
        /// Compile results does not change.
        /// </summary>
        public override MutatieResultaat Modify(Guid ID, DhKleur NieuweKleur)
        {
            if (NieuweKleur == null)
            {
                return MutatieResultaat.InvoerOntbreekt;
            }
            
            lock (mThreadLockingObject)
            {
                // Database connection openen.
                if (OpenDatabaseToegang())
                {
                    // Actualiseer cache.
                    ActualiseerCache();
                    
                    MutatieResultaat lResultaat = MutatieResultaat.Geslaagd;
                    
                    // Controleer of ID bestaat.
                    if (!Exists(ID)) {lResultaat = MutatieResultaat.IDOngeldig;  LogMutatie(false, "Mutatie MODIFY gefaald vanwege niet-bestaand ID", ID, null, NieuweKleur);}
                    
                    // The cached position and the current colour are fetched only when the ID
                    // exists; the colour serves as the "before" value in the log messages.
                    int lIndexInCacheLijst = -1;
                    DhKleur lKleur = null;
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        lIndexInCacheLijst = mDatabaseCacheLijst.FindIndex(Verw => Verw.ID == ID);
                        lKleur = mDatabaseCacheLijst[lIndexInCacheLijst].Kleur;
                    }
                    
                    // Wijzig het record met ID.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        bool lResultaatUpdate;
                        using (DbCommand lCmd = mProviderFactory.CreateCommand())
                        {
                            lCmd.CommandText = cQueryUpdateRecord;
                            lCmd.Connection = mDatabaseConnection;
                            // ExecuteNonQuery binds the ID used in the WHERE clause together with
                            // the seven new values.
                            lResultaatUpdate = ExecuteNonQuery(lCmd, ID, NieuweKleur);
                        }
                        
                        if (!lResultaatUpdate) {lResultaat = MutatieResultaat.QueryNietUitgevoerd;  LogMutatie(false, "Mutatie MODIFY gefaald vanwege falen query", ID, lKleur, NieuweKleur);}
                    }
                    
                    // Verhoog mutatienummer in database en in cache.
                    if (lResultaat == MutatieResultaat.Geslaagd)
                    {
                        // After a one-row update, the counter is raised and the cache entry is
                        // replaced with a new reference holding a copy of the new colour.
                        uint lMutatienummer = IncrementMutatienummer();
                        DhKleurverwijzing lKleurverwijzing = new DhKleurverwijzing(ID);
                        lKleurverwijzing.ZetCache(NieuweKleur.Copy(), (NivoType)(-1));
                        mDatabaseCacheMutatienummer = lMutatienummer;
                        mDatabaseCacheLijst[lIndexInCacheLijst] = lKleurverwijzing;
                        mDatabaseCacheDict[ID] = lKleurverwijzing;
                    }
                    
                    // Database connection sluiten.
                    SluitDatabaseToegang();
                    
                    if (lResultaat == MutatieResultaat.Geslaagd) {OnMutatie(); LogMutatie(true, "Mutatie MODIFY geslaagd", ID, lKleur, NieuweKleur);}
                    return lResultaat;
                }
                // Kan database niet openen.
                else
                {
                    LogMutatie(false, "Mutatie MODIFY gefaald vanwege niet verkrijgen toegang", ID, null, NieuweKleur);
                    return MutatieResultaat.ToegangNietVerkregen;
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// Returns true when the text contains * or ?, and in that case rewrites it into a
        /// whole-string regular expression. Text without wildcards is left unchanged for exact
        /// comparison.
        /// </summary>
        private bool IsFilter(ref string Tekst)
        {
            if (Tekst.IndexOfAny(new char[] {'*', '?'}) >= 0)
            {
                // Tekst bevat wildcards. Maak geschikt als filterstring.
                if (Tekst.IndexOfAny(new char[] {'.', '^', '$'}) >= 0)
                {
                    // The escaping has to happen before the wildcard replacement, or the dots
                    // inserted for * and ? would be escaped as well. Only ., ^ and $ are escaped
                    // here.
                    Tekst = Tekst.Replace(".", "\\.");
                    Tekst = Tekst.Replace("^", "\\^");
                    Tekst = Tekst.Replace("$", "\\$");
                }
                
                // Example: "a.b*" first becomes "a\.b*", then "a\.b.*", and finally "^a\.b.*$".
                Tekst = Tekst.Replace("*", ".*");
                Tekst = Tekst.Replace("?", ".");
                // The anchors make the pattern match the whole field rather than any substring.
                Tekst = String.Concat("^", Tekst, "$");
                return true;
            }
            else
            {
                // Tekst is geen filterstring.
                return false;
            }
        }
    }
}
