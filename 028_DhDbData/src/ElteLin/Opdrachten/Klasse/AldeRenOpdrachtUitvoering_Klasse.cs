using System;
using System.Collections.Generic;
using System.Data.Common;

using DorviNo;

using ValleZa;

using ElteLin.Info;
using ElteLin.MemoryDb;


namespace ElteLin.Opdrachten.Klasse
{
   internal class AldeRenOpdrachtVerwijderKlasse : AldeRenOpdrachtVerwijder
   {
      private Guid id;

      internal AldeRenOpdrachtVerwijderKlasse(Guid id, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRVERWIJDERKLASSE_CTOR_OBSOLETE");

         this.id = id;
         this.mActieDbpNivo = niveau;
         AldeRenLog.LogTrace("OPDRVERWIJDERKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VERW-KLAS,id=" + id.ToString());
         // The trace level is raised only after the constructor trace, so that trace still uses
         // the previous level.
         TraceLevelFysDb = AldeRenLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRVERWIJDERKLASSE_BEWERKDB_OBSOLETE");

         AldeRenLog.LogAssert(db != null, "OPDRVERWIJDERKLASSE_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVERWIJDERKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         ElteLinManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         AldeRenTabel klassenTabel = ElteLinManager.DataModel().Tabellen[(int)ElteLinModelDefinitie.eTable.KLASSEN];
         AldeRenVeld IdVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.ID];

         // Definieer de query.
         // DELETE FROM [Klassen] WHERE Id=@Id;
         string Query = "DELETE FROM " + klassenTabel.Naam +
            " WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object OIdVeld = ElteLinManager.GuidToObject(this.id, false, "VERW-KLAS-Id");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OIdVeld);

            // De database-records worden geupdate.
            BewerkDatabaseMetSql(db, ((AldeRenMemDbpManager)IMemDbpManager).DBPartitie, Opdracht, 1);
         }
         catch (Exception e)
         {
            // Any failure, including building the parameters, is rethrown as a fatal error with
            // the cause attached.
            throw new AldeRenException("OPDRVERWIJDERKLASSE_BEWERKDB_FAAL",
                AldeRenLogSeverity.Fatal, "Uitvoering opdracht verwijder-klasse faalt", e);
         }
         finally
         {
            // The command is disposed in all cases, and also when it was never created, in which
            // case it is still null.
            DisposeCommand(Opdracht);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(AldeRenFunctie.Verwijder);
      }
   }



   internal class AldeRenOpdrachtVoegToeKlasse : AldeRenOpdrachtVoegToe
   {
      private AldeRenKlasse record;

      internal AldeRenOpdrachtVoegToeKlasse(AldeRenKlasse o, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRVOEGTOEKLASSE_CTOR_OBSOLETE");

         record = o;
         this.mActieDbpNivo = niveau;
         AldeRenLog.LogTrace("OPDRVOEGTOEKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:VOTO-KLAS,id=" + o.Id.ToString());
         TraceLevelFysDb = AldeRenLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(AldeRenKluisDatabase  db, IAldeRenMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRVOEGTOEKLASSE_BEWERKDB_OBSOLETE");

         AldeRenLog.LogAssert(db != null, "OPDRVOEGTOEKLASSE_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRVOEGTOEKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         ElteLinManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         AldeRenTabel klassenTabel = ElteLinManager.DataModel().Tabellen[(int)ElteLinModelDefinitie.eTable.KLASSEN];
         AldeRenVeld IdVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.ID];
         AldeRenVeld titelVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.TITEL];
         AldeRenVeld TypeVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.TYPE];
         AldeRenVeld BotIdVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.BOTID];

         // Bepaal de velden waar data in gezet wordt.
         List<AldeRenVeld> Velden = new List<AldeRenVeld>();
         // The order of the fields here sets the order of both the column list and the parameter
         // list in the INSERT.
         Velden.Add(IdVeld);
         Velden.Add(titelVeld);
         Velden.Add(TypeVeld);
         Velden.Add(BotIdVeld);

         // Definieer de query.
         //INSERT INTO [Klassen] (Id,Titel,Type,BotId) VALUES (@Id,@Titel,@Type,@BotId)
         string Query = "INSERT INTO " + klassenTabel.Naam +
            " (" + AldeRenSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheiden) +
            ") VALUES (" + AldeRenSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenParameter) +
            ")";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object OId = ElteLinManager.GuidToObject(record.Id, false, "VOTO-KLAS-Id");
            // Passing true allows the building-object class id to be empty, unlike the class id
            // itself.
            object Botid = ElteLinManager.GuidToObject(record.BouwobjectKlasseId, true, "VOTO-KLAS-BotId");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OId);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, TypeVeld, record.KlasseType);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, BotIdVeld, Botid);


            // De opdracht wordt naar de database gestuurd.
            BewerkDatabaseMetSql(db, ((AldeRenMemDbpManager)IMemDbpManager).DBPartitie, Opdracht);
         }
         catch (Exception e)
         {
            throw new AldeRenException("OPDRVOEGTOEKLASSE_BEWERKDB_FAAL",
                AldeRenLogSeverity.Fatal, "Uitvoering opdracht voegtoe-klasse faalt", e);
         }
         finally
         {
            DisposeCommand(Opdracht);
         }

         //Werk het DbNivo bij.
         UpdateCurDbNivo(AldeRenFunctie.VoegToe);
      }
   }



   internal class AldeRenOpdrachtWijzigKlasse : AldeRenOpdrachtWijzig
   {
      private AldeRenKlasse record;

      internal AldeRenOpdrachtWijzigKlasse(AldeRenKlasse o, byte niveau)
      {
         // This assert always fires, so every construction of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRWIJZIGKLASSE_CTOR_OBSOLETE");

         record = o;
         this.mActieDbpNivo = niveau;
         AldeRenLog.LogTrace("OPDRWIJZIGKLASSE_CTOR_ALGEMEEN", TraceLevelFysDb, "Maak DB-opdracht:WYZ-KLAS,id=" + o.Id.ToString());
         TraceLevelFysDb = AldeRenLogSeverity.DatabaseDetail;
      }


      internal override void BewerkDatabase(AldeRenKluisDatabase db, IAldeRenMemDbpManager IMemDbpManager)
      {
         // This assert always fires, so every run of this command is reported.
         AldeRenLog.LogAssert(false, "OPDRWIJZIGKLASSE_BEWERKDB_OBSOLETE");

         AldeRenLog.LogAssert(db != null, "OPDRWIJZIGKLASSE_BEWERKDB_DBISNULL");
         AldeRenLog.LogAssert(IMemDbpManager != null, "OPDRWIJZIGKLASSE_BEWERKDB_MEMDBISNULL");

         // Zorg dat de query builder bekend is met de database-soort.
         ElteLinManager.ZetDbSoortInSqlBouwer(db.DbSoort);

         // Zorg ervoor dat we over alle tabel- en veldinformatie beschikken.
         AldeRenTabel klassenTabel = ElteLinManager.DataModel().Tabellen[(int)ElteLinModelDefinitie.eTable.KLASSEN];
         AldeRenVeld IdVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.ID];
         AldeRenVeld titelVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.TITEL];
         AldeRenVeld TypeVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.TYPE];
         AldeRenVeld BotIdVeld = klassenTabel.Velden[(int)ElteLinModelDefinitie.eKlasseVeld.BOTID];

         // Bepaal de velden waar data in gezet wordt.
         List<AldeRenVeld> Velden = new List<AldeRenVeld>();
         Velden.Add(titelVeld);
         Velden.Add(TypeVeld);
         Velden.Add(BotIdVeld);

         // Definieer de query.
         //UPDATE Klassen SET titel=@Titel,type=@Type,BotId=@BotId WHERE Id=@Id;
         string Query = "UPDATE [" + klassenTabel.Naam +
            "] SET " + AldeRenSqlBouwer.MaakVeldenOpsomming(Velden, VeldenOpsomming.KommaGescheidenWaardeIsParameter) +
            " WHERE " + IdVeld.Naam + "=@" + IdVeld.Naam + ";";

         DbCommand Opdracht = null;
         try
         {
            // Maak de DB-Command aan.
            object Botid = ElteLinManager.GuidToObject(record.BouwobjectKlasseId, true, "WIJZ-KLAS-BotId");
            object OId = ElteLinManager.GuidToObject(record.Id, false, "WIJZ-KLAS-Id");

            Opdracht = db.CreateDbCommand();
            Opdracht.CommandText = Query;

            // Nu kan worden begonnen met het invullen van de parameters.
            // Alle velden die niet verplicht zijn moeten van te voren al in de DataRow gescreend worden op aanwezigheid.
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, TypeVeld, record.KlasseType);
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, BotIdVeld, Botid);
            // The Id parameter is added last because it only appears in the WHERE clause, after
            // the SET list.
            AldeRenSqlBouwer.ParameterToevoegen(Opdracht, IdVeld, OId);

            BewerkDatabaseMetSql(db, ((AldeRenMemDbpManager)IMemDbpManager).DBPartitie, Opdracht);
         }
         catch (Exception e)
         {
            throw new AldeRenException("OPDRWIJZIGKLASSE_BEWERKDB_FAAL",
                AldeRenLogSeverity.Fatal, "Uitvoering opdracht wijzig-algobject faalt", e);
         }
         finally
         {
            DisposeCommand(Opdracht);
         }


         //Werk het DbNivo bij.
         UpdateCurDbNivo(AldeRenFunctie.VoegToe);
      }
   }



}
