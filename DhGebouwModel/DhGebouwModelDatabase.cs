using System;
using DhDbData;
using System.Runtime.InteropServices;
using DhObject;
using Common.Logging;
using LorsaLin;
using DhDocument;
using DhDbData.Kluis2;
using DhGeometrie;
using DhStramien;
using TorleVel;

namespace DhGebouwModel
{
    /// <summary>
    ///   Contains information about one open database
    /// </summary>
    public class DhGebouwModelDatabase
    {
        #region Constructors

        /// <summary>
        ///   Private constructor to ensure that DbGebouwModelDatabase object can't be instantiated without a database being attached
        /// </summary>
        private DhGebouwModelDatabase()
        {
        }

        #endregion

        #region Attributes

        /// <summary>
        ///   Obtain the DataBaseId of the database managed by this instance
        /// </summary>
        public Guid DbId { get; private set; }

        /// <summary>
        /// True only for databases opened through Open; both SqlCe paths set it to false.
        /// </summary>
        public bool IsSqlServer { get; internal set; }

        #endregion

        #region Open

        /// <summary>
        ///   Open a database returning a new DhGebouwModelDatabase instance
        /// </summary>
        /// <param name = "connectionstring">In SQL Server, the database name, data source and logon credentials identify the database.</param>
        /// <param name = "WilAlleenLezen">True if we are intend not to write to this database</param>
        /// <param name = "DbVersieUpdatenMag">True if this version of the application is allowed to update the version of the database when it opens the database</param>
        /// <param name = "DbLogName">For debugging purposes we keep track of the logfile name in which we will write the Dhb, DhBasis and DhGebouwModel log lines that occur when performing API calls.</param>
        /// <returns>Een new instance of a database. Object cannot be null.</returns>
        public static DhGebouwModelDatabase Open(string connectionstring, bool WilAlleenLezen, bool DbVersieUpdatenMag, string DbLogName)
        {
            DhGebouwModelDatabase DatabaseModel = new DhGebouwModelDatabase();

            // Every open goes through the shared LOCK_OBJECT, so the database manager is never
            // entered by two threads at the same time.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                var dbSpec = new DhDbKluis2Manager.DhDbSqlServerDatabaseSpec(connectionstring, true, WilAlleenLezen, DbVersieUpdatenMag, DbLogName);
                
                // Both out values are discarded; only the database id is kept.
                DatabaseModel.DbId = DhDbKluis2Manager.OpenBestaandeDatabase(dbSpec, out _, out _);
                DatabaseModel.IsSqlServer = true;
                return DatabaseModel;
            }
        }

        /// <summary>
        /// This creates a new single-file database, always writable, where OpenSqlCe opens an
        /// existing one.
        /// </summary>
        public static DhGebouwModelDatabase MaakSqlCe(string DbPad, string DbLogName)
        {
            DhGebouwModelDatabase DatabaseModel = new DhGebouwModelDatabase();

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                var dbSoortSpec = new DhDbKluis2Manager.DhDbDatabaseSoortSpecSqlServerCE(false);
                // The fourth argument is the read-only flag, fixed to false here because a new
                // database has to be written.
                var dbSpec = new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(DbPad, dbSoortSpec, true, false, DbLogName);
                // A creation that fails throws out of the lock, so no half-filled instance is
                // returned.
                DatabaseModel.DbId = DhDbKluis2Manager.OpenNieuweDatabase(dbSpec);
                DatabaseModel.IsSqlServer = false;
                return DatabaseModel;
            }
        }

        /// <summary>
        ///   Open a database returning a new DhGebouwModelDatabase instance
        /// </summary>
        /// <param name = "WilAlleenLezen">True if we are intend not to write to this database</param>
        /// <param name = "DbLogName">For debugging purposes we keep track of the logfile name in which we will write the Dhb, DhBasis and DhGebouwModel log lines that occur when performing API calls.</param>
        /// <returns>Een new instance of a database. Object cannot be null.</returns>
        public static DhGebouwModelDatabase OpenSqlCe(string DbPad, bool WilAlleenLezen, string DbLogName)
        {
            DhGebouwModelDatabase DatabaseModel = new DhGebouwModelDatabase();

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                var dbSoortSpec = new DhDbKluis2Manager.DhDbDatabaseSoortSpecSqlServerCE(false);
                var dbSpec = new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(DbPad, dbSoortSpec, true, WilAlleenLezen, DbLogName);
                DatabaseModel.DbId = DhDbKluis2Manager.OpenBestaandeDatabase(dbSpec, out _, out _);
                DatabaseModel.IsSqlServer = false;
                return DatabaseModel;
            }
        }

        #endregion
    }
}
