/*
 * Upgrades an existing database in place, one schema version at a time, from 04.13 up to 05.00|0,
 * by running SQL through a single DbCommand. BewerkDatabase runs one block per version step. Each
 * block writes a "from_to" marker into the 'versie' row of the configuration table, makes its
 * schema and data changes, and then writes the target version. It then advances the local version
 * so that the next block also runs. The 04.17 step branches on the constructor's single- or
 * multi-partition flag and database kind before a shared part. That shared part calls
 * VerwijderConstraintVanKolomInSs on SqlServer to clear a default constraint before a column is
 * dropped. Failures inside the steps are rewrapped as one DhDbException, the command is always
 * disposed, and mCurDbpNivo is set only after success.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten
{
  /// <summary>
  /// Deze klasse bevat de opdracht om de Database te converteren naar de vigerende versie van het databasemodel.
  /// </summary>
  /// <seealso cref="DhDbData.Opdrachten.DhDbOpdracht" />
  internal class DhDbOpdrachtConversie : AldeRenOpdracht
  {
    /// <summary>
    /// Versie van oude DB-model
    /// </summary>
    private DhDbDatabaseVersie OudeDbVersie;

    /// <summary>
    /// SoortDB: SqlServerCE of SqlServer
    /// </summary>
    private DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort;

    /// <summary>
    /// IsMultiPartitieDb
    /// </summary>
    private bool IsMultiPartitieDb;

    /// <summary>
    /// Initialiseert een nieuw exemplaar van de <see cref="DhDbOpdrachtConversie"/> class.
    /// </summary>
    /// <param name="OudeDbVersie">Versie van oude DB-model</param>
    /// <param name="DbSoort">SoortDB: SqlServerCE of SqlServer</param>
    /// <param name="IsMultiPartitieDb">IsMultiPartitieDb</param>
    internal DhDbOpdrachtConversie(DhDbDatabaseVersie OudeDbVersie, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort, bool IsMultiPartitieDb)
    {
      // The three values are only read by BewerkDatabase. For the 04.17 step the flag and kind
      // must pair up: single-partition with SqlServerCE, multi-partition with SqlServer. Any other
      // pairing is rejected there, before that step writes anything.
      this.OudeDbVersie = OudeDbVersie;
      this.DbSoort = DbSoort;
      this.IsMultiPartitieDb = IsMultiPartitieDb;
    }

    /// <summary>
    /// Bewerkt de Database.
    /// </summary>
    /// <param name="DB">De Database.</param>
    /// <param name="IMemDbpManager">De Memory-manager.</param>
    /// <exception cref="DorviNo.DhDbException"></exception>
    internal override void BewerkDatabase(DhDbKluisDatabase DB, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogTrace("OPDRCONV_BEWERKDB_START", DhDbLogSeverity.Debug, "Start opdracht converteren Database");

      DhDbLog.LogAssert((DB != null), "OPDRCONV_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(!DB.IsBinFile, "OPDRCONV_BEWERKDB_DBISBINFL");
      DhDbLog.LogAssert((IMemDbpManager == null), "OPDRCONV_BEWERKDB_MEMDBMNL");

      // dbVersieOud is the running version. It starts at the constructor value and is moved
      // forward at the end of each completed step. dbVersieNieuw is assigned inside each step
      // block before it is used.
      DhDbDatabaseVersie dbVersieOud = this.OudeDbVersie, dbVersieNieuw;

      // This rejection happens before the try block. It therefore reaches the caller as this exact
      // DhDbException, not wrapped as OPDRCONV_BEWERKDB_FAAL, and no command has been created yet.
      if (dbVersieOud == DhDbDatabaseVersie.V04_12)
      {
        throw new DhDbException("OPDRCONV_BEWERKDB_NOCONVERT", DhDbLogSeverity.Error, string.Format("Conversie voor Database met versie [{0}] is niet ondersteund", dbVersieOud.ToString()), null);
      }

      // Starting at null lets the finally block hand Command to DisposeCommand even when
      // CreateDbCommand itself throws.
      DbCommand Command = null;

      try
      {
        //Create a command 
        Command = DB.CreateDbCommand();

        // The step blocks are separate ifs, not else-ifs, so they chain. A database at 04.13
        // passes through 04.14, 04.15, 04.16 and 04.17 and ends at 05.00 in one call. A database
        // at 04.16 runs only the last two blocks. A version that matches no block passes through
        // with no SQL executed.
        if (dbVersieOud == DhDbDatabaseVersie.V04_13)
        {
          // The target is the next enum member, so the enum members must stay in chain order.
          // V04_13 + 1 is the version logged as the target of this step.
          dbVersieNieuw = dbVersieOud + 1;

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_STRT0413TO0414", DhDbLogSeverity.Debug,
            "Start converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());

          // Update van de versie van het databasemodel
          ValleZa.DhDbTabel TabelConfiguratie = DhDbDataManager.DataModel().Tabellen[3];
          const string TabelNaamApplicatieParameter = "ApplicatieParameter";
          ValleZa.DhDbTabel TabelEigenschap = DhDbDataManager.DataModel().Tabellen[6];
          const string ConfiguratieKolomNaam_Naam = "naam";
          const string ConfiguratieKolomNaam_Waarde = "waarde";
          // The intermediate marker is written before any schema change. If a later statement in
          // this step throws, the 'versie' row keeps '04.13_naar_04.14' instead of either real
          // version, so a half-done conversion stays visible in the database.
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set " + ConfiguratieKolomNaam_Waarde + "='04.13_naar_04.14' " +
                                "where " + ConfiguratieKolomNaam_Naam + "='versie';";
          int recaant = Command.ExecuteNonQuery();
          // Exactly one row must change. Zero means there is no 'versie' row, and more than one
          // means it is duplicated. Either case aborts before the index and table are dropped.
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS011", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          // Appparameter wordt vervangen door MemMetenData bij meetgerelateerde objecten
          Command.CommandText = "DROP INDEX " + TabelNaamApplicatieParameter + ".ind_appr_fk_eig;";
          recaant = Command.ExecuteNonQuery();
          // The index on ApplicatieParameter is dropped before the table itself. This table is
          // named by a literal, while the other tables come from the data model.
          Command.CommandText = "DROP TABLE " + TabelNaamApplicatieParameter + ";";
          Command.ExecuteNonQuery();

          // The new column is nullable, so existing Eigenschap rows need no value when it is
          // added.
          Command.CommandText = "ALTER TABLE " + TabelEigenschap.Naam +
                                " ADD COLUMN MeetFlexData ntext NULL;";
          Command.ExecuteNonQuery();

          // Update van de versie van het databasemodel
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set " + ConfiguratieKolomNaam_Waarde + "='04.14' " +
                                "where " + ConfiguratieKolomNaam_Naam + "='versie';";
          // The final version for this step replaces the marker only after the drop and the column
          // addition have both succeeded.
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS012", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END0413TO0414", DhDbLogSeverity.Debug,
            "Klaar converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());
          // Advancing here is what lets the 04.14 block below run in this same call.
          dbVersieOud = dbVersieNieuw;
        }

        if (dbVersieOud == DhDbDatabaseVersie.V04_14)
        {
          dbVersieNieuw = dbVersieOud + 1;

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_STRT0414TO0415", DhDbLogSeverity.Debug,
            "Start converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());

          // Update van de versie van het databasemodel
          ValleZa.DhDbTabel TabelConfiguratie = DhDbDataManager.DataModel().Tabellen[3];
          // This step repeats the marker pattern, with the column names written as literals
          // instead of the constants used in the previous step.
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set waarde='04.14_naar_04.15' " +
                                "where naam='versie';";
          int recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS021", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          // Verwijderen van de Item-en en Classificatie-gerelateerde gegevens (oud DBM)
          ValleZa.DhDbTabel TabelItem = DhDbDataManager.DataModel().Tabellen[9];
          ValleZa.DhDbTabel TabelEigenschap = DhDbDataManager.DataModel().Tabellen[6];
          ValleZa.DhDbTabel TabelDeelobjectRelatie = DhDbDataManager.DataModel().Tabellen[5];
          ValleZa.DhDbTabel TabelOpbouwRelatie = DhDbDataManager.DataModel().Tabellen[15];
          ValleZa.DhDbTabel TabelOpbouwItemRelatie = DhDbDataManager.DataModel().Tabellen[14];
          ValleZa.DhDbTabel TabelNlSfbIcode = DhDbDataManager.DataModel().Tabellen[12];
          ValleZa.DhDbTabel TabelAlgObject = DhDbDataManager.DataModel().Tabellen[0];
          ValleZa.DhDbTabel TabelKlasse = DhDbDataManager.DataModel().Tabellen[11];

          // These are the two class ids whose items, objects, dependent rows and class records
          // this step deletes from every table it touches.
          const string Klas_Classificatie_Guid = "{FBC89370-B19C-462b-B4A7-8B6F4FD46463}";
          const string Klas_Zlaag_Guid = "{1906CF67-7EF0-4200-AC1B-96D2D34453F7}";

          // Dependent tables are cleared first because their subqueries select ids from Item (and
          // later AlgObject) by class. If the Item or AlgObject rows were deleted first, these
          // subqueries would match nothing and the dependent rows would remain. The row counts are
          // only logged, so zero matches is accepted.
          Command.CommandText = "DELETE FROM " + TabelEigenschap.Naam +
                                " WHERE EigenschapItemId IN (SELECT Id FROM Item " +
                                "WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "');";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWEIG02", DhDbLogSeverity.Debug, "Eigenschappen verwijderd #" + recaant);

          Command.CommandText = "DELETE FROM " + TabelDeelobjectRelatie.Naam +
                                " WHERE DeelobjectItemId IN (SELECT Id FROM Item " +
                                "WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "');";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWDOR02", DhDbLogSeverity.Debug, "DeelobjectRelaties verwijderd #" + recaant);
          
          Command.CommandText = "DELETE FROM " + TabelOpbouwRelatie.Naam +
                                " WHERE OpbouwItemId IN (SELECT Id FROM Item " +
                                "WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "');";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWOR02", DhDbLogSeverity.Debug, "OpbouwRelaties verwijderd #" + recaant);

          Command.CommandText = "DELETE FROM " + TabelOpbouwItemRelatie.Naam +
                                " WHERE OpbouwItemId IN (SELECT Id FROM Item " +
                                "WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "');";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWOIR02", DhDbLogSeverity.Debug, "OpbouwItemRelaties verwijderd #" + recaant);

          // NLSFB codes hang off AlgObject rather than Item, so this subquery reads AlgObject. It
          // must run before the AlgObject delete further down.
          Command.CommandText = "DELETE FROM " + TabelNlSfbIcode.Naam +
                                " WHERE AlgObjectId IN (SELECT Id FROM AlgObject " +
                                "WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "');";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWNSF02", DhDbLogSeverity.Debug, "NLSFB-Icodes verwijderd #" + recaant);
          
          // Items are deleted only after the four deletes that look them up have run.
          Command.CommandText = "DELETE FROM " + TabelItem.Naam +
                                " WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "'";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWITM02", DhDbLogSeverity.Debug, "Items verwijderd #" + recaant);

          // AlgObject rows of the two classes go after the NLSFB codes that reference them by
          // AlgObjectId.
          Command.CommandText = "DELETE FROM " + TabelAlgObject.Naam +
                                " WHERE KlasseId = '" + Klas_Classificatie_Guid + "' OR KlasseId = '" + Klas_Zlaag_Guid + "'";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWAO02", DhDbLogSeverity.Debug, "AlgObjecten verwijderd #" + recaant);

          // The class records themselves are deleted last, by Id, once no Item or AlgObject row
          // with these KlasseId values is left.
          Command.CommandText = "DELETE FROM " + TabelKlasse.Naam +
                                " WHERE Id = '" + Klas_Classificatie_Guid + "' OR Id = '" + Klas_Zlaag_Guid + "';";
          recaant = Command.ExecuteNonQuery();
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_VRWKL02", DhDbLogSeverity.Debug, "Klassen verwijderd #" + recaant);

          // Update van de versie van het databasemodel
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set waarde='04.15' " +
                                "where naam='versie';";
          // Reaching this point means every delete ran. The version is raised only then, even if
          // some of the deletes removed no rows.
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS022", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END0414TO0415", DhDbLogSeverity.Debug,
            "Klaar converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());
          dbVersieOud = dbVersieNieuw;
        }

        if (dbVersieOud == DhDbDatabaseVersie.V04_15)
        {
          dbVersieNieuw = dbVersieOud + 1;

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_STRT0415TO0416", DhDbLogSeverity.Debug,
            "Start converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());

          // Update van de versie van het databasemodel
          ValleZa.DhDbTabel TabelConfiguratie = DhDbDataManager.DataModel().Tabellen[3];
          // The 04.15 step uses the same marker-then-final pattern around a single column change.
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam + 
                                " set waarde='04.15_naar_04.16' " + 
                                "where naam='versie';";
          int recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS031", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          ValleZa.DhDbTabel TabelAlgObject = DhDbDataManager.DataModel().Tabellen[0];
          // FlexData on AlgObject is altered to ntext NULL. Like the other DDL statements in this
          // method, its ExecuteNonQuery result is not checked.
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ALTER COLUMN FlexData ntext NULL";
          Command.ExecuteNonQuery();

          // Update van de versie van het databasemodel
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set waarde='04.16' " +
                                "where naam='versie';";
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS032", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END0415TO0416", DhDbLogSeverity.Debug,
            "Klaar converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());
          dbVersieOud = dbVersieNieuw;
        }

        if (dbVersieOud == DhDbDatabaseVersie.V04_16)
        {
          dbVersieNieuw = dbVersieOud + 1;

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_STRT0416TO0417", DhDbLogSeverity.Debug,
            "Start converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());

          // Update van de versie van het databasemodel
          ValleZa.DhDbTabel TabelConfiguratie = DhDbDataManager.DataModel().Tabellen[3];
          // The 04.16 step changes nothing but the version, so it writes '04.17' directly without
          // a marker. A single statement leaves no in-between state to show.
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
                                " set waarde='04.17' " +
                                "where naam='versie';";
          int recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS042", DhDbLogSeverity.Error, string.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END0416TO0417", DhDbLogSeverity.Debug,
            "Klaar converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString());
          dbVersieOud = dbVersieNieuw;
        }

        if (dbVersieOud == DhDbDatabaseVersie.V04_17)
        {
          // ---Overgang van 04.17 naar 05.00|0:
          dbVersieNieuw = dbVersieOud + 1;

          // The target of this step is logged with a "|0" suffix appended to the enum name,
          // matching the '05.00|0' value written at the end of the step.
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_STRT0417TO05000", DhDbLogSeverity.Debug,
            "Start converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString() + "|0");

          ValleZa.DhDbTabel TabelConfiguratie = DhDbDataManager.DataModel().Tabellen[3];
          // All tables used by both branches and by the shared part are fetched once here.
          ValleZa.DhDbTabel TabelPartitie = DhDbDataManager.DataModel().Tabellen[16];
          ValleZa.DhDbTabel TabelVolgNrAdmin = DhDbDataManager.DataModel().Tabellen[18];
          ValleZa.DhDbTabel TabelOpbouwRelatie = DhDbDataManager.DataModel().Tabellen[15];
          ValleZa.DhDbTabel TabelEigenschap = DhDbDataManager.DataModel().Tabellen[6];
          ValleZa.DhDbTabel TabelItem = DhDbDataManager.DataModel().Tabellen[9];
          ValleZa.DhDbTabel TabelAlgObject = DhDbDataManager.DataModel().Tabellen[0];

          // Hulpvariabelen voor SPDB of MPDB conversies
          int recaant;
          int AantalEigenschappen;
          object Res_DbTag_Obj;
          bool IsBestaandeDbTag;
          object Res_VolgNrHwmAlgObject_Obj, Res_VolgNrHwmItem_Obj, Res_VolgNrLock_Obj;
          string VolgNrHwmAlgObject_Str, VolgNrHwmItem_Str, VolgNrLock_Str;
          uint VolgNrHwmAlgObject_UInt, VolgNrHwmItem_UInt;
          byte VolgNrLock_ByteAantal;
          bool IsBestaandeVolgNrInfo;
          string DbTag_Str;

          // The single-partition path builds the Partitie and VolgNrAdmin tables from scratch. The
          // multi-partition path only extends an existing Partitie table. Both paths then fall
          // through to the shared changes below.
          if (!this.IsMultiPartitieDb)
          {
            //
            // *** Start SPDB conversie logica ***
            //

            if (DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
            {
              // The database-kind check comes before any read or write, so a mismatch leaves the
              // database untouched.
              throw new DhDbException("OPDRCONV_BEWERKDB_DBSRT01", DhDbLogSeverity.Error, string.Format("Conversie SPDB kan alleen voor soort={0}, niet voor soort={1}", DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE, DbSoort), null);
            }

            // Eerst de bestaande DbTag uit de DB lezen, om te zien of deze al bestaat:
            Command.CommandText = "SELECT waarde" +
              " FROM " + TabelConfiguratie.Naam + 
              " WHERE naam = 'DbTag';";

            // ExecuteScalar gives null when no 'DbTag' row exists, DBNull.Value when the row holds
            // NULL, and the first row's value otherwise. Only a missing row is acceptable; a NULL
            // or non-string value aborts.
            Res_DbTag_Obj = Command.ExecuteScalar();
            if (Res_DbTag_Obj == null)
            {
              // Neem aan dat DbTag nog niet bestaat
              IsBestaandeDbTag = false;
              DhDbLog.LogTrace("OPDRCONV_BEWERKDB_NODBTAG", DhDbLogSeverity.Debug, "DbTag bestaat nog niet in de DB");
            }
            else
            {
              // Comparing with == against DBNull.Value works because DBNull has a single instance.
              if ( Res_DbTag_Obj == DBNull.Value )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_DBTAGDBNULL", DhDbLogSeverity.Error, "Bestaande DbTag in DB is null", null);
              }

              if (!(Res_DbTag_Obj is string))
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_DBTAGNSTR", DhDbLogSeverity.Error, string.Format("Bestaande DbTag in DB is geen string: [{0}]", Res_DbTag_Obj), null);
              }

              IsBestaandeDbTag = true;
              DbTag_Str = (string) Res_DbTag_Obj;
              DhDbLog.LogTrace("OPDRCONV_BEWERKDB_DBTAGOLD", DhDbLogSeverity.Debug, "DbTag bestaat al in DB: [" + DbTag_Str + "]");
            }

            // Eerst de bestaande VolgNr-info uit de DB lezen, om te zien of het een geldige is:
            Command.CommandText = "SELECT waarde" +
              " FROM " + TabelConfiguratie.Naam + 
              " WHERE naam = 'VolgNrHwmAlgObject';";

            // Unlike DbTag, all three VolgNr values must exist. All of these reads happen before
            // the version marker is written, so any failure here leaves the database unchanged.
            Res_VolgNrHwmAlgObject_Obj = Command.ExecuteScalar();
            if ( Res_VolgNrHwmAlgObject_Obj == null )
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_VNRHAOMISS", DhDbLogSeverity.Error, "VolgNrHwmAlgObject ontbreekt in DB", null);
            }
            else
            {
              if ( Res_VolgNrHwmAlgObject_Obj == DBNull.Value )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHAONULL", DhDbLogSeverity.Error, "VolgNrHwmAlgObject in DB is null", null);
              }

              if ( !(Res_VolgNrHwmAlgObject_Obj is string) )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHAONSTR", DhDbLogSeverity.Error, string.Format("VolgNrHwmAlgObject in DB is geen string: [{0}]", Res_VolgNrHwmAlgObject_Obj), null);
              }
              VolgNrHwmAlgObject_Str = (string) Res_VolgNrHwmAlgObject_Obj;   // Guaranteed not null...
              // uint.TryParse accepts surrounding whitespace but rejects a sign, other characters
              // or an empty string. For example, " 42 " gives 42, while "-1" or "12a" throws
              // OPDRCONV_BEWERKDB_VNRHAONINT.
              if ( !uint.TryParse(VolgNrHwmAlgObject_Str, out VolgNrHwmAlgObject_UInt) )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHAONINT", DhDbLogSeverity.Error, "VolgNrHwmAlgObject in DB is geen int: [" + VolgNrHwmAlgObject_Str + "]", null);
              }
            }

            Command.CommandText = "SELECT waarde" +
              " FROM " + TabelConfiguratie.Naam + 
              " WHERE naam = 'VolgNrHwmItem';";

            // The item high-water mark gets the same missing, NULL and string checks, plus the
            // range check below.
            Res_VolgNrHwmItem_Obj = Command.ExecuteScalar();
            if (Res_VolgNrHwmItem_Obj == null)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_VNRHITMISS", DhDbLogSeverity.Error, "VolgNrHwmItem ontbreekt in DB", null);
            }
            else
            {
              if ( Res_VolgNrHwmItem_Obj == DBNull.Value )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHITNULL", DhDbLogSeverity.Error, "VolgNrHwmItem in DB is null", null);
              }

              if (!(Res_VolgNrHwmItem_Obj is string))
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHITNSTR", DhDbLogSeverity.Error, string.Format("VolgNrHwmItem in DB is geen string: [{0}]", Res_VolgNrHwmItem_Obj), null);
              }
              VolgNrHwmItem_Str = (string) Res_VolgNrHwmItem_Obj;   // Guaranteed not null...
              // Parsed as uint here, but the VolgNrAdmin column created below is smallint. A value
              // above the smallint range is therefore rejected here, before anything is changed.
              if ( !uint.TryParse(VolgNrHwmItem_Str, out VolgNrHwmItem_UInt) )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHITNINT", DhDbLogSeverity.Error, "VolgNrHwmItem in DB is geen int: [" + VolgNrHwmItem_Str + "]", null);
              }
              if ( VolgNrHwmItem_UInt > short.MaxValue )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRHITRANGE", DhDbLogSeverity.Error, "VolgNrHwmItem in DB past niet in smallint: [" + VolgNrHwmItem_Str + "]", null);
              }
            }

            Command.CommandText = "SELECT waarde" +
              " FROM " + TabelConfiguratie.Naam + 
              " WHERE naam = 'VolgNrLock';";

            // VolgNrLock must be stored as text that reads as a boolean. It is turned into a 0 or
            // 1 for the bit column created later.
            Res_VolgNrLock_Obj = Command.ExecuteScalar();
            if (Res_VolgNrLock_Obj == null)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_VNRLCKMISS", DhDbLogSeverity.Error, "VolgNrLock ontbreekt in DB", null);
            }
            else
            {
              if ( Res_VolgNrLock_Obj == DBNull.Value )
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRLCKNULL", DhDbLogSeverity.Error, "VolgNrLock in DB is null", null);
              }

              if (!(Res_VolgNrLock_Obj is string))
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRLCKNSTR", DhDbLogSeverity.Error, string.Format("VolgNrLock in DB is geen string: [{0}]", Res_VolgNrLock_Obj), null);
              }
              VolgNrLock_Str = (string) Res_VolgNrLock_Obj;   // Guaranteed not null...
              // Lowercasing makes the match case-insensitive, so "True" and "TRUE" give 1 and
              // "False" gives 0. Values such as "1" or "yes" are rejected.
              VolgNrLock_Str = VolgNrLock_Str.ToLower();
              if ( VolgNrLock_Str == "true" )
              {
                VolgNrLock_ByteAantal = 1;
              }
              else if ( VolgNrLock_Str == "false" )
              {
                VolgNrLock_ByteAantal = 0;
              }
              else
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_VNRLCKNBOOL", DhDbLogSeverity.Error, "VolgNrLock in DB is geen bool: [" + VolgNrLock_Str + "]",  null);
              }

              // Only the combination 0, 0, true counts as the dummy info; anything else is treated
              // as real. For example, 0, 0, "false" gives true because the lock is 0. With 0, 0,
              // "true" the result is false, and the VolgNrAdmin table is left empty.
              IsBestaandeVolgNrInfo = ( ( VolgNrHwmAlgObject_UInt != 0 ) || ( VolgNrHwmItem_UInt != 0 ) || ( VolgNrLock_ByteAantal == 0 ) );
              if (IsBestaandeVolgNrInfo)
              {
                DhDbLog.LogTrace("OPDRCONV_BEWERKDB_DBVLGNROLD", DhDbLogSeverity.Debug, string.Format("DB bevat al echte VolgNr-info: [{0}|{1}|{2}]", Res_VolgNrHwmAlgObject_Obj, Res_VolgNrHwmItem_Obj, Res_VolgNrLock_Obj));
              }
              else
              {
                DhDbLog.LogTrace("OPDRCONV_BEWERKDB_DBVLGNRDUM", DhDbLogSeverity.Debug, "DB bevat de dummy VolgNr-info");
              }
            }

            // Nu eerst de tijdelijke versie schrijven, zodat multi-users geblokkeerd worden
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W01", DhDbLogSeverity.Debug, "SPDB: Zet tijdelijke versie in Configuratie-tabel: [04.17_naar_05.00|0]");
            // The extra condition waarde='04.17' makes this update act as a guard. Only the first
            // process to run it changes a row. A second process gets 0 rows and throws, before it
            // has inserted a DbTag or created any table.
            Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
              " set waarde='04.17_naar_05.00|0' " +
              "where naam='versie'" +
              " and waarde='04.17';";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS051", DhDbLogSeverity.Error, String.Format("Kan versie in Database niet updaten: #rec={0}, misschien is een ander proces al bezig met de DB-update", recaant), null);
            }

            // Nu pas de DbTag in Configuratie-tabel schrijven in het geval hij nog niet bestaat
            if ( !IsBestaandeDbTag )
            {
              DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W02", DhDbLogSeverity.Debug, "Voeg DbTag toe in Configuratie-tabel");
              // A new DbTag is built from a fresh Guid with the upd tail. It is written only after
              // the guard has succeeded.
              string DbTag_Str2 = DhDbDatabaseManager.GenereerDbTag(Guid.NewGuid(), DhDbDatabaseManager.eDhDbDbTagTail.upd);
              DhDbLog.LogTrace("OPDRCONV_BEWERKDB_DBTAGNEW", DhDbLogSeverity.Debug, "Nieuwe DbTag naar DB schrijven: [" + DbTag_Str2 + "]");
              
              Command.CommandText = "INSERT INTO " + TabelConfiguratie.Naam + 
                " (naam, waarde) " +
                "VALUES ('DbTag', '" + DbTag_Str2 + "');";
              recaant = Command.ExecuteNonQuery();
              if (recaant != 1)
              {
                  throw new DhDbException("OPDRCONV_BEWERKDB_ADDDBTAG", DhDbLogSeverity.Error, String.Format("Kan DbTag niet naar DB schrijven: #rec={0}", recaant), null);
              }
            }

            // Creëer de Partitietabel met het initiële partitierecord één-partitie-DB
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W03", DhDbLogSeverity.Debug, "Creëer Partitie-tabel");
            // The table is created empty, so its columns can be declared NOT NULL straight away
            // without defaults.
            Command.CommandText = 
              "CREATE TABLE " + TabelPartitie.Naam + " " +
              "(" +
              "ModusEncoding smallint NOT NULL, " +
              "Modus nvarchar(4000) NOT NULL, " +
              "PwGroep tinyint default 0 NOT NULL, " +
              "PwSessieId uniqueidentifier NOT NULL, " +
              "PwPrioriteit tinyint default 0 NOT NULL, " +
              "PwUserName nvarchar(4000) NOT NULL, " +
              "PwServerName nvarchar(4000) NOT NULL, " +
              "PwTimeStamp datetime NOT NULL" + 
              ");";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W04", DhDbLogSeverity.Debug, "Voeg het initieële record toe aan Partitie-tabel");
            // With no column list, the values must follow the column order of the CREATE TABLE
            // above. The multi-partition branch writes the same values into existing rows, so both
            // layouts start with identical partition data.
            Command.CommandText = "INSERT INTO " + TabelPartitie.Naam + " " + 
                                  "VALUES (0, '0', 0, " +
                                  "CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), 220, " +
                                  "'___UN_QUATANO', " +
                                  "'___SN_QUATANO', " +
                                  "N'2000-01-01T12:00:00');";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_ADDPARTREC", DhDbLogSeverity.Error, string.Format("Kan het initiele record niet naar tabel {0} in de DB schrijven: #rec={1}", TabelPartitie.Naam, recaant), null);
            }

            // Creëer VolgNrAdmin-tabel met de VolgNr-info
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W05", DhDbLogSeverity.Debug, "Creëer VolgNrAdmin-tabel");
            // VolgNrHwmItem is smallint here, which is why the value read earlier was limited to
            // short.MaxValue.
            Command.CommandText = 
              "CREATE TABLE " + TabelVolgNrAdmin.Naam + " " +
              "(" +
              "VolgNrHwmAlgObject integer default 0 NOT NULL, " +
              "VolgNrHwmItem smallint default 0 NOT NULL, " +
              "VolgNrLock bit default 1 NOT NULL" +
              ");";
            Command.ExecuteNonQuery();

            // When only the dummy info was found, no row is inserted and VolgNrAdmin stays empty.
            if (IsBestaandeVolgNrInfo)
            {            
              DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W06", DhDbLogSeverity.Debug, 
                string.Format("Voeg record toe aan VolgNrAdmin-tabel: [{0}|{1}|{2}]", VolgNrHwmAlgObject_UInt, VolgNrHwmItem_UInt, VolgNrLock_ByteAantal));
              // The parsed numbers are formatted straight into the SQL text, and the lock goes in
              // as 0 or 1 for the bit column.
              Command.CommandText = "INSERT INTO " + TabelVolgNrAdmin.Naam + " " +
                                    string.Format("VALUES ({0}, {1}, {2});", VolgNrHwmAlgObject_UInt, VolgNrHwmItem_UInt, VolgNrLock_ByteAantal);
              recaant = Command.ExecuteNonQuery();
              if (recaant != 1)
              {
                throw new DhDbException("OPDRCONV_BEWERKDB_ADDVLGNRREC", DhDbLogSeverity.Error, string.Format("Kan de VolgNr-info niet naar tabel {0} in de DB schrijven: #rec={1}", TabelVolgNrAdmin.Naam, recaant), null);
              }
            }

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W07", DhDbLogSeverity.Debug, "Verwijder VolgNrLock-record uit Configuratie-tabel");
            // Each of the three deletes must remove exactly one row. The earlier reads only proved
            // that the first matching row was present and valid. A duplicated name therefore shows
            // up here as a count of 2 and aborts the step.
            Command.CommandText = "DELETE FROM " + TabelConfiguratie.Naam +
              " " + "WHERE naam = 'VolgNrLock';";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_DELVNRLCK", DhDbLogSeverity.Error, string.Format("Kan het VolgNrLock-record niet uit tabel {0} in de DB verwijderen: #rec={1}", TabelConfiguratie.Naam, recaant), null);
            }

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W08", DhDbLogSeverity.Debug, "Verwijder VolgNrHwmItem-record uit Configuratie-tabel");
            Command.CommandText = "DELETE FROM " + TabelConfiguratie.Naam +
              " " + "WHERE naam = 'VolgNrHwmItem';";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_DELVNRHIT", DhDbLogSeverity.Error, string.Format("Kan het VolgNrHwmItem-record niet uit tabel {0} in de DB verwijderen: #rec={1}", TabelConfiguratie.Naam, recaant), null);
            }

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W09", DhDbLogSeverity.Debug, "Verwijder VolgNrHwmAlgObject-record uit Configuratie-tabel");
            Command.CommandText = "DELETE FROM " + TabelConfiguratie.Naam +
              " " + "WHERE naam = 'VolgNrHwmAlgObject';";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_DELVNRHAO", DhDbLogSeverity.Error, string.Format("Kan het VolgNrHwmAlgObject-record niet uit tabel {0} in de DB verwijderen: #rec={1}", TabelConfiguratie.Naam, recaant), null);
            }
            //
            // *** Einde SPDB conversie logica ***
            //
          }
          else
          {
            //
            // *** Start MPDB conversie logica ***
            //

            if (DbSoort != DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer)
            {
              // The multi-partition path requires SqlServer and is checked before its guard
              // update.
              throw new DhDbException("OPDRCONV_BEWERKDB_DBSRT02", DhDbLogSeverity.Error, string.Format("Conversie MPDB kan alleen voor soort={0}, niet voor soort={1}", DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer, DbSoort), null);
            }

            // Nu alleen de tijdelijke versie schrijven, zodat multi-users geblokkeerd worden
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W10", DhDbLogSeverity.Debug, "MPDB: Zet tijdelijke versie in Configuratie-tabel: [04.17_naar_05.00|0]");
            // This is the same guarded marker write as in the single-partition path. A concurrent
            // second converter again gets 0 rows and stops.
            Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
              " set waarde='04.17_naar_05.00|0' " +
              "where naam='versie'" +
              " and waarde='04.17';";
            recaant = Command.ExecuteNonQuery();
            if (recaant != 1)
            {
              throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS052", DhDbLogSeverity.Error, String.Format("Kan versie in Database niet updaten: #rec={0}, misschien is een ander proces al bezig met de DB-update", recaant), null);
            }

            // Creëer de nieuwe velden in de Partitietabel met het initiële partitierecord multi-partitie-DB
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W11", DhDbLogSeverity.Debug, "Voeg 8 kolommen toe aan Partitie-tabel");
            // SQL Server refuses to add a NOT NULL column without a default to a table that
            // already has rows. The six columns without defaults are therefore added as nullable,
            // while PwGroep and PwPrioriteit can be NOT NULL at once because their defaults fill
            // existing rows.
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ADD " +
              "ModusEncoding smallint NULL, " +
              "Modus nvarchar(4000) NULL, " +
              "PwGroep tinyint default 0 NOT NULL, " +
              "PwSessieId uniqueidentifier NULL, " +
              "PwPrioriteit tinyint default 0 NOT NULL, " +
              "PwUserName nvarchar(4000) NULL, " +
              "PwServerName nvarchar(4000) NULL, " +
              "PwTimeStamp datetime NULL" + 
              ";";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W12", DhDbLogSeverity.Debug, "Vul 8 nieuwe kolommen in Partitie-tabel");
            // This update has no WHERE clause, so every partition row gets the same values. It
            // must run before the six ALTER COLUMN statements, which would fail on any row still
            // holding NULL.
            Command.CommandText = "UPDATE " + TabelPartitie.Naam +
              " SET " +
              "ModusEncoding=0, " +
              "Modus='0', " +
              "PwGroep=0, " +
              "PwSessieId=CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), " +
              "PwPrioriteit=220, " +
              "PwUserName='___UN_QUATANO', " +
              "PwServerName='___SN_QUATANO', " +
              "PwTimeStamp=N'2000-01-01T12:00:00';";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W13", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 1 van 6");
            // The columns are tightened one per statement. Each statement is logged with its
            // position, 1 to 6, so a failure points to a single column.
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "ModusEncoding smallint NOT NULL;";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W14", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 2 van 6");
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "Modus nvarchar(4000) NOT NULL;";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W15", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 3 van 6");
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "PwSessieId uniqueidentifier NOT NULL;";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W16", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 4 van 6");
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "PwUserName nvarchar(4000) NOT NULL;";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W17", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 5 van 6");
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "PwServerName nvarchar(4000) NOT NULL;";
            Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W18", DhDbLogSeverity.Debug, "Maak nieuwe kolom in Partitie-tabel not-null: 6 van 6");
            Command.CommandText = "ALTER TABLE " + TabelPartitie.Naam + " ALTER COLUMN " +
              "PwTimeStamp datetime NOT NULL;";
            Command.ExecuteNonQuery();

            //
            // *** Einde MPDB conversie logica ***
            //
          }

          //
          // *** Start MpdbSpdbIndependent conversie logica ***
          //

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W19", DhDbLogSeverity.Debug, "Voeg kolom VolgordeNr toe aan OpbouwRelatie-tabel");
          // From here on, both layouts run the same statements. The default of 0 fills VolgordeNr
          // in existing OpbouwRelatie rows.
          Command.CommandText = "ALTER TABLE " + TabelOpbouwRelatie.Naam + " ADD " +
            "VolgordeNr smallint default 0 NOT NULL" +
            ";";
          Command.ExecuteNonQuery();

          // Totaal aantal Eigenschappen, ter controle van het vullen van de Classificaties
          Command.CommandText = "SELECT COUNT(*) FROM Eigenschap;";
          // The total count is taken before any Disciplines update. Those updates do not change
          // the number of rows, so this count is the reference for the assert after the
          // Classificaties fill.
          AantalEigenschappen = DB.QueryLeesScalarInt(Command);

          // The prefix opens a parenthesis and names the column to test. Each use appends " IN
          // (...))" to close it. The single-partition form matches on EigenschapItemId, while the
          // SqlServer multi-partition form joins Item on Tid and tests Item.Fid.
          bool IsDisciplinesAanpasbaar = true;
          string DisciplinesUpdateSql = null;
          if (!IsMultiPartitieDb)
          {
            DisciplinesUpdateSql = "UPDATE " + TabelEigenschap.Naam + " SET Disciplines = 255 WHERE (EigenschapItemId ";
          }
          else if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE)
          {
            DhDbLog.LogWarning("OPDRCONV_BEWERKDB_WRNEIGDISC", DhDbLogSeverity.Alert, "Kan EIG.Disciplines niet aanpassen, want is SSCE-MPDB");
            IsDisciplinesAanpasbaar = false;
          }
          else
          {
            DisciplinesUpdateSql = "UPDATE " + TabelEigenschap.Naam + " SET Disciplines = 255 FROM " + TabelEigenschap.Naam +
              " INNER JOIN " + TabelItem.Naam + " ON " + TabelEigenschap.Naam + ".EigenschapItemTid = " + TabelItem.Naam + ".Tid" +
              " WHERE (" + TabelItem.Naam + ".Fid ";
          }

          if (IsDisciplinesAanpasbaar)
          {
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W20", DhDbLogSeverity.Debug, "Wijzig Disciplines naar 255 voor Eigenschappen: [gebruikers code]");
            // Setting Disciplines to 255 for the matched rows means they later receive the single
            // byte 0xFF in Classificaties.
            Command.CommandText = DisciplinesUpdateSql +
              " IN ('{65f2afc0-131c-471d-9260-22c1d5adca3f}', '{6e285564-c639-4753-b45e-fbf2e93c6c6e}', '{16262533-58dd-4b20-9b20-5b1bdb5d51c6}'));";
            int recaantGebrCode = Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W21", DhDbLogSeverity.Debug, "Wijzig Disciplines naar 255 voor Eigenschappen: [gebruikers opmerking]");
            Command.CommandText = DisciplinesUpdateSql +
              " IN ('{9a706fb8-5884-4103-9040-ed83a4b7ba01}', '{48345c18-36e5-4e54-9ae1-de4c2ef3a2e9}', '{5c1f0c46-3f12-4c49-aecc-55fa29feb1b2}'));";
            int recaantGebrOpmrk = Command.ExecuteNonQuery();

            // Opschonen:
            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W22", DhDbLogSeverity.Debug, "Wijzig Disciplines=-1 naar 0");
            // This clean-up makes a -1 value produce NULL in the 0-byte update below instead of
            // the two bytes FF FF in the 2-byte update. It only runs when the Disciplines updates
            // are allowed.
            Command.CommandText = "UPDATE Eigenschap SET Disciplines = 0 WHERE (Disciplines = -1);";
            int recaantOpschonen = Command.ExecuteNonQuery();

            DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W23", DhDbLogSeverity.Debug,
              string.Format("#wijzigingen: GebrCode:{0}, GebrOpmrk:{1}, Disciplines=-1:{2}", recaantGebrCode, recaantGebrOpmrk, recaantOpschonen));
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W24", DhDbLogSeverity.Debug, "Voeg kolom Classificaties toe aan Eigenschap-tabel");
          // The column starts as NULL for every row, and the three updates below fill it.
          Command.CommandText = "ALTER TABLE " + TabelEigenschap.Naam + " ADD " +
            "Classificaties varbinary(32) NULL;";
          Command.ExecuteNonQuery();

          // 2-byters
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W25", DhDbLogSeverity.Debug, "Vul Eigenschap.Classificaties met 2-byters");
          // The low byte comes first, then the high byte. For 300: (300 & 255) * 256 = 11264, and
          // ((300 + 65536) / 256) & 255 = 257 & 255 = 1, giving 11265, stored as 2C 01. For -2 the
          // result is 65279, stored as FE FF. Adding 65536 keeps the dividend non-negative for
          // values down to -65536.
          Command.CommandText = "UPDATE " + TabelEigenschap.Naam + 
            " SET Classificaties" + 
                  " = " + "CAST(" +
                           "((Disciplines & 255) * 256) + " +
                           "(((Disciplines + 65536) / 256) & 255)" +
                         " AS binary(2))" +
                  " WHERE " +
                    "(Disciplines >= 256) OR " +
                    "(Disciplines < 0)" +
                  ";";
          int recaant2byters = Command.ExecuteNonQuery();

          // 1-byters
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W26", DhDbLogSeverity.Debug, "Vul Eigenschap.Classificaties met 1-byters");
          // Values from 1 to 255 become one byte; for example, 255 becomes 0xFF. The three WHERE
          // ranges do not overlap and together cover every non-NULL integer, so each row is
          // updated at most once.
          Command.CommandText = "UPDATE " + TabelEigenschap.Naam + 
            " SET Classificaties" + 
                  " = " + "CAST(Disciplines AS binary(1))" +
                  " WHERE " +
                    "(Disciplines >= 1) AND " +
                    "(Disciplines <= 255)" +
                  ";";
          int recaant1byter = Command.ExecuteNonQuery();

          // 0-byters: laten we NULL
          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W27", DhDbLogSeverity.Debug, "Vul Eigenschap.Classificaties met 0-byters");
          // The column is already NULL after the ADD. This update sets it explicitly so that the
          // zero rows are counted.
          Command.CommandText = "UPDATE " + TabelEigenschap.Naam + 
            " SET Classificaties" + 
                  " = NULL" +
                  " WHERE " +
                    "(Disciplines = 0)" +
                  ";";
          int recaant0byter = Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W28", DhDbLogSeverity.Debug, 
            string.Format("#Classificaties gevuld: 2byters:{0}, 1byters:{1}, 0byters:{2}, Totaal #EIG={3}",
            recaant2byters, recaant1byter, recaant0byter, AantalEigenschappen));
          // The three counts add up to the total only when no row has a NULL Disciplines value,
          // because such rows match none of the three updates.
          DhDbLog.LogAssert((recaant2byters + recaant1byter + recaant0byter) == AantalEigenschappen, "OPDRCONV_BEWERKDB_LOG05000W29");

          // The single-partition path always runs on SqlServerCE, so the constraint removal only
          // happens in the multi-partition conversion.
          if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServer)
          {
            // Verwijder eerst een standaard-constraint
            VerwijderConstraintVanKolomInSs(DB, Command, TabelEigenschap.Naam, "Disciplines");
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W30", DhDbLogSeverity.Debug, "Verwijder oude kolom Disciplines uit Eigenschap-tabel");
          // Disciplines is dropped only after Classificaties has been derived from it.
          Command.CommandText = "ALTER TABLE " + TabelEigenschap.Naam + " DROP COLUMN " +
            "Disciplines" + 
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W31", DhDbLogSeverity.Debug, "Voeg kolom Toelichting toe aan Eigenschap-tabel");
          Command.CommandText = "ALTER TABLE " + TabelEigenschap.Naam + " ADD " +
            "Toelichting nvarchar(4000) NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W32", DhDbLogSeverity.Debug, "Voeg kolom BCB toe aan AlgObject-tabel");
          // The default of 1 fills BCB, and CYLEBEX below, for every existing AlgObject row.
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ADD " +
            "BCB bit default 1 NOT NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W33", DhDbLogSeverity.Debug, "Voeg kolom CYLEBEX toe aan AlgObject-tabel");
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ADD " +
            "CYLEBEX bit default 1 NOT NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W34", DhDbLogSeverity.Debug, "Voeg kolom CYLEBEX_datum toe aan AlgObject-tabel");
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ADD " +
            "CYLEBEX_datum datetime NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W35", DhDbLogSeverity.Debug, "Voeg kolom CYLEBEX_gebruiker toe aan AlgObject-tabel");
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ADD " +
            "CYLEBEX_gebruiker nvarchar(4000) NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W36", DhDbLogSeverity.Debug, "Voeg kolom CYLEBEX_opmerking toe aan AlgObject-tabel");
          Command.CommandText = "ALTER TABLE " + TabelAlgObject.Naam + " ADD " +
            "CYLEBEX_opmerking nvarchar(4000) NULL" +
            ";";
          Command.ExecuteNonQuery();

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W37", DhDbLogSeverity.Debug, "Voeg Format toe in Configuratie-tabel");
          // Formatting an enum value into the string writes its member name, so the Format row
          // holds MP or SP.
          var Klassegegevensformaat = IsMultiPartitieDb ? eDhDbTabelConfiguratieFormats.MP : eDhDbTabelConfiguratieFormats.SP;
          Command.CommandText = string.Format("INSERT INTO {0} (naam, waarde) VALUES ('Format', '{1}');", TabelConfiguratie.Naam, Klassegegevensformaat);
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_ADDFORMAT", DhDbLogSeverity.Error, String.Format("Kan Format niet naar DB schrijven: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W38", DhDbLogSeverity.Debug, "Voeg DbModus toe in Configuratie-tabel");
          Command.CommandText = "INSERT INTO " + TabelConfiguratie.Naam + 
            " (naam, waarde) " +
            "VALUES ('DbModus', '0|0');";
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_ADDDBMODUS", DhDbLogSeverity.Error, String.Format("Kan DbModus niet naar DB schrijven: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W39", DhDbLogSeverity.Debug, "Verwijder MultiPartitie-record uit Configuratie-tabel");
          // Both layouts require exactly one MultiPartitie row, and its absence aborts the step
          // before the final version is written.
          Command.CommandText = "DELETE FROM " + TabelConfiguratie.Naam +
            " " + "WHERE naam = 'MultiPartitie';";
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_DELMULTPT", DhDbLogSeverity.Error, string.Format("Kan het MultiPartitie-record niet uit tabel {0} in de DB verwijderen: #rec={1}", TabelConfiguratie.Naam, recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_LOG05000W40", DhDbLogSeverity.Debug, "Zet definitieve versie in Configuratie-tabel: [05.00|0]");
          // Unlike the guard update, this final write has no condition on the current value. It
          // simply replaces the marker with '05.00|0'.
          Command.CommandText = "UPDATE " + TabelConfiguratie.Naam +
            " set waarde='05.00|0' " +
            "where naam='versie';";
          recaant = Command.ExecuteNonQuery();
          if (recaant != 1)
          {
            throw new DhDbException("OPDRCONV_BEWERKDB_UPDVERS053", DhDbLogSeverity.Error, String.Format("Kan versie in Database niet updaten: #rec={0}", recaant), null);
          }

          DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END0417TO05000", DhDbLogSeverity.Debug,
            "Klaar converteren Database van " + dbVersieOud.ToString() + " naar " + dbVersieNieuw.ToString() + "|0");
          // No later block exists, but advancing keeps the running version consistent with what
          // was written to the database.
          dbVersieOud = dbVersieNieuw;
        }

        DhDbLog.LogTrace("OPDRCONV_BEWERKDB_END", DhDbLogSeverity.Debug, "Einde opdracht converteren Database");
      }
      catch (Exception e)
      {
        // Every exception thrown inside the try block is rewrapped with the original as its inner
        // exception, including the DhDbExceptions raised by the steps themselves. This method
        // starts no transaction and rolls nothing back, so statements that already ran stay
        // applied.
        throw new DhDbException("OPDRCONV_BEWERKDB_FAAL", DhDbLogSeverity.Emerg, "Uitvoering opdracht converteer Database faalt", e);
      }
      finally
      {
        // This runs on both success and failure, including the case where Command is still null.
        DisposeCommand(Command);
      }

      // This line is reached only when no exception was thrown. It is set even when no step block
      // matched the starting version.
      this.mCurDbpNivo = 252;
    }

    /// <summary>
    /// Verwijdert de constraint van een kolom in een SqlServer-Database.
    /// </summary>
    /// <param name="Db">De Database.</param>
    /// <param name="Command">Het te gebruiken commando.</param>
    /// <param name="TabelNaam">Naam van de tabel.</param>
    /// <param name="KolomNaam">Naam van de kolom.</param>
    private void VerwijderConstraintVanKolomInSs(DhDbKluisDatabase Db, DbCommand Command, string TabelNaam, string KolomNaam)
    {
      DhDbLog.LogTrace("OPDRCONV_VWCNSTRVKIS_GETKOLNR", DhDbLogSeverity.Debug, "Vraag KolomNr op: [" + TabelNaam + "].[" + KolomNaam + "]");
      // The column's ordinal position from INFORMATION_SCHEMA is then used as the colid in the
      // sysconstraints lookup.
      Command.CommandText = "SELECT ORDINAL_POSITION FROM INFORMATION_SCHEMA.COLUMNS" +
        " WHERE Table_Name = '" + TabelNaam + "' AND COLUMN_NAME = '" + KolomNaam + "';";
      int KolomNr = Db.QueryLeesScalarInt(Command);

      DhDbLog.LogTrace("OPDRCONV_VWCNSTRVKIS_GETCNSTRNAM", DhDbLogSeverity.Debug,
        string.Format("Vraag naam van constraint op: [{0}].[{1}], KolomNr={2}", TabelNaam, KolomNaam, KolomNr));
      // sysconstraints is matched by the table's object name and that column id, and the query
      // returns the name of the constraint object.
      Command.CommandText = string.Format("SELECT OBJECT_NAME(constid) FROM sysconstraints WHERE OBJECT_NAME(id) = '{0}' AND colid={1};", TabelNaam, KolomNr);
      string ConstraintNaam = Db.QueryLeesScalarString(Command, true, true);

      DhDbLog.LogTrace("OPDRCONV_VWCNSTRVKIS_VERWCNSTR", DhDbLogSeverity.Debug, "Verwijder constraint [" + ConstraintNaam + "] uit [" + TabelNaam + "].[" + KolomNaam + "]");
      // Dropping the constraint is what allows the later DROP COLUMN on Disciplines to succeed on
      // SqlServer, which will not drop a column that a default constraint is bound to.
      Command.CommandText = "ALTER TABLE " + TabelNaam + " DROP CONSTRAINT " + ConstraintNaam + ";";
      Command.ExecuteNonQuery();
    }
  }
}
