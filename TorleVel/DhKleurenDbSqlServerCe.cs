using LorsaLin;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;


namespace TorleVel
{
  internal class DhKleurenDbSqlServerCe 
    : DhKleurenDbSql
  {
    /*--- Private constanten ---------------------------------------------------*/
    /// <summary>
    /// De naam van de provider in de DbProviderFactories.
    /// </summary>
    private const string cInvariantProvidernaam = "System.Data.SqlServerCe.4.0";
    /// <summary>
    /// De naam van de database.
    /// </summary>
    private const string cDatabaseNaam = "DhKleuren.sdf";
    /// <summary>
    /// De versie van het formaat van de database3. Deze moet afgestemd zijn met
    /// de inhoud van de database.
    /// </summary>
    private const string cDatabaseFormaatversie = "1.1";

    /*--- Protected properties -------------------------------------------------*/
    /// <summary>
    /// De naam van de provider in de DbProviderFactories.
    /// </summary>
    protected override string InvariantProvidernaam
    {
      get { return cInvariantProvidernaam; }
    }

    /// <summary>
    /// De naam van de database.
    /// </summary>
    protected override string DatabaseNaam
    {
      get { return cDatabaseNaam; }
    }

    /// <summary>
    /// De versie van het formaat van de database. Deze moet afgestemd zijn met
    /// de inhoud van de database.
    /// </summary>
    protected override string DatabaseFormaatversie
    {
      get { return cDatabaseFormaatversie; }
    }

    /*--- Protected methodes ---------------------------------------------------*/
    protected override string MaakDatabaseConnectionString(string DatabasePad)
    {
      // The builder escapes the path, so spaces or ';' in the folder name do not break the
      // connection string.
      SqlCeConnectionStringBuilder cnStrBuilder = new SqlCeConnectionStringBuilder();
      cnStrBuilder.DataSource = DatabasePad;
      return cnStrBuilder.ConnectionString;
    }

    /*--- Public methodes ------------------------------------------------------*/
    /// <summary>
    /// Deze methode maakt een lege database.
    /// </summary>
    /// <param name="Doelmap">De map, waarin de database wordt gemaakt.</param>
    /// <param name="Overschrijven">Indien 'true', dan wordt een bestaande database
    /// overschreven. Overschrijven van de database werkt alleen, indien de
    /// database niet in gebruik is.</param>
    /// <returns>'true' indien het aanmaken van de database is gelukt, anders
    /// 'false'.</returns>
    /// See also:
    /// https://technet.microsoft.com/en-us/library/aa226323(v=sql.80)
    public override bool   NieuweDatabase(
      string Doelmap, 
      bool   Overschrijven)
    {
      string lDatabasebestand = Path.Combine(Doelmap, cDatabaseNaam);
      // Without overwriting, an existing file returns false before anything is touched.
      if (File.Exists(lDatabasebestand))
      {
        if (!Overschrijven)
          return false;
        // Delete throws when the file is in use, so overwriting only works on a database that is
        // not open elsewhere.
        File.Delete(lDatabasebestand);
      }
      // The folder is created only after the old file is handled, since CreateDatabase needs an
      // existing folder.
      if (!Directory.Exists(Doelmap))
        Directory.CreateDirectory(Doelmap);
      string connectionstring = MaakDatabaseConnectionString(lDatabasebestand);
      using (SqlCeEngine engine = new SqlCeEngine(connectionstring))
      {
        engine.CreateDatabase();
      }
      // The bundled script is split on ';' after removing line breaks, because SQL Server Compact
      // runs one statement per command; a ';' inside a string literal would also split, and a line
      // break between two words would join them without a space.
      string[] query = TorleVel.Properties.Resources.DhKleuren_definitie_sql.Replace("\r", string.Empty).Replace("\n", string.Empty).
        Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      using (DbCommand command = mProviderFactory.CreateCommand())
      {
        using (DbConnection conn = mProviderFactory.CreateConnection()) // Haal hem uit het DbProviderFactories-element.
        {
          conn.ConnectionString = connectionstring;
          // A freshly created connection is always closed, so the statements only run after Open;
          // the method still returns true whether or not they ran.
          if (conn.State == System.Data.ConnectionState.Closed)
          {
            conn.Open();
            command.Connection = conn;
            foreach (string line in query)
            {
              command.CommandText = line;
              command.ExecuteNonQuery();
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Deze methode maakt een database met de opgegeven Lijst, waarna de korte
    /// tabel wordt bewerkt.
    /// </summary>
    /// <param name="Lijst">De lijst met kenmerkwaarden en bijbehorende ID's.</param>
    /// <param name="Doelmap">De map, waarin de korte database wordt gemaakt.</param>
    /// <param name="Overschrijven">Indien 'true', dan wordt een bestaande database
    /// overschreven. Overschrijven van de database werkt alleen, indien de
    /// database niet in gebruik is.</param>
    /// <returns>'true' indien het maken van de database is gelukt, anders
    /// 'false'.</returns>
    internal override bool NieuweDatabase(
      List<DhKleurverwijzing> Lijst, 
      string Doelmap, 
      bool Overschrijven)
    {
      #region 1. Maak een lege database
      // A separate instance creates and fills the database, so this object's own connection and
      // settings stay untouched.
      DhKleurenDbSqlServerCe KleurenDb = new DhKleurenDbSqlServerCe();
      if (KleurenDb.NieuweDatabase(Doelmap, Overschrijven))
      {
        // The database is initialised at the Short level before access is opened; if opening fails
        // the method returns false and the new empty file stays on disk.
        KleurenDb.Init(Doelmap, DhConfiguratie.NivoType.Onbepaald); // Niveau
        if (KleurenDb.OpenDatabaseToegang())
        {
          #endregion
          #region 2. Schrijf de tabel in de database
          using (DbCommand Cmd = KleurenDb.mProviderFactory.CreateCommand())
          {
            Cmd.CommandText = DhKleurenDbSql.cQueryInsertRecord;
            Cmd.Connection  = KleurenDb.mDatabaseConnection;
            Lijst.ForEach(delegate(DhKleurverwijzing Verw)
              {
                // Null entries and disconnected entries are skipped without counting as a failure,
                // so an empty list still yields an empty database and true.
                if (Verw != null && !Verw.IsDisconnected())
                  KleurenDb.ExecuteNonQuery(Cmd, Verw.ID, Verw.Kleur);
              });
          }
          // The mutation number is raised once after all inserts, not per record.
          KleurenDb.IncrementMutatienummer();
          #endregion
          #region 3. Deinitialisatie
          KleurenDb.SluitDatabaseToegang();
        }
        else
          return false;
      }
      else
        return false;
      return true;
      #endregion
    }
  } // class DhKleurenDbSql*
} // namespace DhKleuren
