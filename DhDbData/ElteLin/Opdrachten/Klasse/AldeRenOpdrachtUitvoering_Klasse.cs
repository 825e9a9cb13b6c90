using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;

using ValleZa;

using DhDbData.Info;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.Klasse
{
   internal class AldeRenOpdrachtVerwijderKlasse : AldeRenOpdrachtVerwijder
   {
      private Guid id;

      internal AldeRenOpdrachtVerwijderKlasse(Guid id, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         DhDbLog.LogAssert(false, "OPDRVERWIJDERKLASSE_CTOR_OBSOLETE");

         this.id = id;
         this.mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRVERWIJDERKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-KLAS,id=" + id.ToString());
         // The trace level is raised only after the constructor trace, so that trace still uses
         // the previous level.
         TraceLevelFysDb = DhDbLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         DhDbLog.LogAssert(false, "OPDRVERWIJDERKLASSE_BEWERKDB_OBSOLETE");

         DhDbLog.LogAssert(db != null, "OPDRVERWIJDERKLASSE_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         DhDbDataManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         DhDbTabel klassenTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Klasse];
         DhDbVeld IdVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.Id];

         // Definieer de query.
         // DELETE FROM [Klassen] WHERE Id=@Id;
         string Query = "DELETE FROM " + klassenTabel.Naam +
            " WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object OIdVeld = DhDbDataManager.GuidToObject(this.id, false, "VERW-KLAS-Id");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OIdVeld);

            // De database-records worden geupdate.
            BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, Opdracht, 1);
         }
         catch (Exception e)
         {
            // Any failure, including building the parameters, is rethrown as a fatal error with
            // the cause attached.
            throw new DhDbException("OPDRVERWIJDERKLASSE_BEWERKDB_FAAL",
                DhDbLogSeverity.Fatal, "Uitvoering opdracht verwijder-klasse faalt", e);
         }
         finally
         {
            // The command is disposed in all cases, and also when it was never created, in which
            // case it is still null.
            DisposeCommand(Opdracht);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(DhDbFunctie.Verwijder);
      }
   }



   internal class AldeRenOpdrachtVoegToeKlasse : AldeRenOpdrachtVoegToe
   {
      private DhDbKlasse record;

      internal AldeRenOpdrachtVoegToeKlasse(DhDbKlasse o, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         DhDbLog.LogAssert(false, "OPDRVOEGTOEKLASSE_CTOR_OBSOLETE");

         record = o;
         this.mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRVOEGTOEKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VOTO-KLAS,id=" + o.Id.ToString());
         TraceLevelFysDb = DhDbLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(DhDbKluisDatabase  db, IDhDbMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         DhDbLog.LogAssert(false, "OPDRVOEGTOEKLASSE_BEWERKDB_OBSOLETE");

         DhDbLog.LogAssert(db != null, "OPDRVOEGTOEKLASSE_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         DhDbDataManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         DhDbTabel klassenTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Klasse];
         DhDbVeld IdVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.Id];
         DhDbVeld titelVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.Naam];
         DhDbVeld TypeVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.KlasseType];
         DhDbVeld BotIdVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.BouwobjectKlasseId];

         // Bepaal de velden waar data in gezet wordt.
         List<DhDbVeld> Velden = new List<DhDbVeld>();
         // The order of the fields here sets the order of both the column list and the parameter
         // list in the INSERT.
         Velden.Add(IdVeld);
         Velden.Add(titelVeld);
         Velden.Add(TypeVeld);
         Velden.Add(BotIdVeld);

         // Definieer de query.
         //INSERT INTO [Klassen] (Id,Titel,Type,BotId) VALUES (@Id,@Titel,@Type,@BotId)
         string Query = "INSERT INTO " + klassenTabel.Naam +
            " (" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden) +
            ") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter) +
            ")";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object OId = DhDbDataManager.GuidToObject(record.Id, false, "VOTO-KLAS-Id");
            // Passing true allows the building-object class id to be empty, unlike the class id
            // itself.
            object Botid = DhDbDataManager.GuidToObject(record.BouwobjectKlasseId, true, "VOTO-KLAS-BotId");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OId);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, TypeVeld, record.KlasseType);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, BotIdVeld, Botid);


            // De opdracht wordt naar de database gestuurd.
            BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, Opdracht);
         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRVOEGTOEKLASSE_BEWERKDB_FAAL",
                DhDbLogSeverity.Fatal, "Uitvoering opdracht voegtoe-klasse faalt", e);
         }
         finally
         {
            DisposeCommand(Opdracht);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(DhDbFunctie.VoegToe);
      }
   }



   internal class AldeRenOpdrachtWijzigKlasse : AldeRenOpdrachtWijzig
   {
      private DhDbKlasse record;

      internal AldeRenOpdrachtWijzigKlasse(DhDbKlasse o, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         DhDbLog.LogAssert(false, "OPDRWIJZIGKLASSE_CTOR_OBSOLETE");

         record = o;
         this.mActieDbpNivo = niveau;
         DhDbLog.LogTrace("OPDRWIJZIGKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:WYZ-KLAS,id=" + o.Id.ToString());
         TraceLevelFysDb = DhDbLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         DhDbLog.LogAssert(false, "OPDRWIJZIGKLASSE_BEWERKDB_OBSOLETE");

         DhDbLog.LogAssert(db != null, "OPDRWIJZIGKLASSE_BEWERKDB_DBISNULL");
         DhDbLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         DhDbDataManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         DhDbTabel klassenTabel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Klasse];
         DhDbVeld IdVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.Id];
         DhDbVeld titelVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.Naam];
         DhDbVeld TypeVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.KlasseType];
         DhDbVeld BotIdVeld = klassenTabel.Velden[(int)DhDbTabelKlasse.BouwobjectKlasseId];

         // Bepaal de velden waar data in gezet wordt.
         List<DhDbVeld> Velden = new List<DhDbVeld>();
         Velden.Add(titelVeld);
         Velden.Add(TypeVeld);
         Velden.Add(BotIdVeld);

         // Definieer de query.
         //UPDATE Klassen SET titel=@Titel,type=@Type,BotId=@BotId WHERE Id=@Id;
         string Query = "UPDATE [" + klassenTabel.Naam +
            "] SET " + DhDbSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenWaardeIsParameter) +
            " WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object Botid = DhDbDataManager.GuidToObject(record.BouwobjectKlasseId, true, "WIJZ-KLAS-BotId");
            object OId = DhDbDataManager.GuidToObject(record.Id, false, "WIJZ-KLAS-Id");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, TypeVeld, record.KlasseType);
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, BotIdVeld, Botid);
            // The Id parameter is added last because it only appears in the WHERE clause, after
            // the SET list.
            DhDbSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OId);

            BewerkDatabaseMetSql(db, ((DhDbMemDbpManager)IMemDbpManager).DBPartitie, Opdracht);
         }
         catch (Exception e)
         {
            throw new DhDbException("OPDRWIJZIGKLASSE_BEWERKDB_FAAL",
                DhDbLogSeverity.Fatal, "Uitvoering opdracht wijzig-algobject faalt", e);
         }
         finally
         {
            DisposeCommand(Opdracht);
         }


         //Werk het DbNivo bij.
         UpdateCurDbNivo(DhDbFunctie.VoegToe);
      }
   }



}
