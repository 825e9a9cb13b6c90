/*
 * Answers whether a class record with a given Id exists and records where it was found in a
 * DhDbLocatieInfo. It checks either the in-memory class set or the class table, using a COUNT
 * query for the table. DhDbHashKeyKlasse wraps a DhDbInfoKlasse so that dictionaries can key it by
 * record Id. The database path caches its prepared command on the database under KLAS_BEST, so
 * later checks only rebind the Id parameter.
 */
using System;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData.Opdrachten.Klasse
{
	/// <summary>
	/// Dictionary key under which two wrappers are equal when their records share an Id. The hash
	/// is taken once in the constructor, so Record.Id must not change while the key sits in a
	/// dictionary.
	/// </summary>
	internal class DhDbHashKeyKlasse
	{
		internal DhDbInfoKlasse Info;

		private int hashCode;

		internal DhDbHashKeyKlasse(DhDbInfoKlasse o)
		{
			Info = o;
			hashCode = Info.Record.Id.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			bool locTest = false;
			// Any object that is not a DhDbHashKeyKlasse, null included, compares as unequal.
			if(obj is DhDbHashKeyKlasse)
			{
				DhDbHashKeyKlasse OtherObj = (DhDbHashKeyKlasse) obj;
				locTest = OtherObj.Info.Record.Id == Info.Record.Id;
			}
			return locTest;
		}

		public override int GetHashCode()
		{
			return hashCode;
		}
	}

	internal class DhDbOpdrachtBestaatKlasse : DhDbOpdrachtBestaat
	{
		private Guid id;
		/// <summary>
		/// Chooses the path in BewerkDatabase: true queries the physical database, false asks the
		/// in-memory class set.
		/// </summary>
		private bool InFysiekeDb;
		internal DhDbLocatieInfo Info = new DhDbLocatieInfo();

		internal DhDbOpdrachtBestaatKlasse(Guid id, bool forceer, bool InFysiekeDb, byte niveau) : base()
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRBESTAATKLASSE_CTOR_OBSOLETE");
			#endregion // Checks

			this.id = id;
			mForce = forceer;
			mActieDbpNivo = niveau;
			this.InFysiekeDb = InFysiekeDb;
			// The trace uses the static level as it stood before this call; the next line then
			// sets it to FysDbLezen for later commands of this kind.
			DhDbLog.LogTrace("OPDRBESTAATKLASSE_CTOR_ALGEMEEN",
				DhDbOpdrachtBestaat.TraceLevelFysDb, 
				"Maak DB-opdracht:BEST-KLAS,id=" + id.ToString());
			DhDbOpdrachtBestaat.TraceLevelFysDb = DhDbLogSeverity.FysDbLezen;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRBESTAATKLASSE_BEWERKDB_OBSOLETE");
			DhDbLog.LogAssert(db != null, "OPDRBESTAATKLASSE_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRBESTAATKLASSE_BEWERKDB_MEMDBISNULL");
			#endregion // Checks

			bool locTest = false;
			if(!InFysiekeDb)
			{
				// On the memory path a class counts as found only when it is present in the
				// default level.
				locTest = ((DhDbMemDbpManager) IMemDbpManager).KlasseSet.BestaatDoorUser(id).InDefaultNivo;
				if(locTest)
				{
					Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
				}
			}
			else
			{
				DhDbDataManager.ZetDbSoortInSqlBouwer(db.DbSoort);

				// Null means no command is cached yet for this database. One is then built here
				// and, after a successful run, cached for later calls.
				DbCommand CommandKlasseBestaat = db.GetReuseDbCommand(eDhDbReuseDbCommand.KLAS_BEST);
				bool NewAanvulling = (CommandKlasseBestaat == null);
				try
				{
					object IdObj;
					if(NewAanvulling)
					{
                        DhDbTabel TabKlasse = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.Klasse];
                        DhDbVeld Veld = TabKlasse.Velden[(int)DhDbTabelKlasse.Id];
						string Opdracht = "SELECT COUNT (*) FROM " + TabKlasse.Naam +
							" WHERE " + Veld.Naam + "=@" + Veld.Naam + ";";
						IdObj = DhDbDataManager.GuidToObject(id, false, "BEST-KLAS-Id");
						CommandKlasseBestaat = db.CreateDbCommand();
						CommandKlasseBestaat.CommandText = Opdracht;
						DhDbSqlBouwer.ParameterToevoegen(CommandKlasseBestaat, Veld, IdObj);
					}
					else
					{
						// Teller 0 addresses the single Id parameter that the cached command was
						// built with.
						int Teller = 0;
						DhDbSqlBouwer.ParameterZettenGuid(CommandKlasseBestaat, ref Teller, id, false, "BEST-KLAS-Id");
					}
					// The query returns a row count, so any count above zero means the class
					// exists.
					locTest = DhDbOpdrachtBestaat.BewerkDatabaseMetSql(db, ((DhDbMemDbpManager) IMemDbpManager).DBPartitie, CommandKlasseBestaat) > 0;
					if(locTest)
					{
						Info.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
					}
					AldeRenOpdracht.WisParameters(CommandKlasseBestaat);
					if(NewAanvulling)
					{
						db.SetReuseDbCommand(eDhDbReuseDbCommand.KLAS_BEST, CommandKlasseBestaat);
					}
				}
				catch(Exception E)
				{
					// A newly built command is not cached yet, so it must be disposed here. All
					// cached commands of the database are dropped as well, so the next call builds
					// a fresh one.
					if(NewAanvulling)
					{
						AldeRenOpdracht.DisposeCommand(CommandKlasseBestaat);
				    }
					db.DisposeAlleReusableDbCommands();
					throw new DhDbException("OPDRBESTAATKLASSE_BEWERKDB_FAAL", DhDbLogSeverity.Fatal, "Uitvoering opdracht bestaat-klasse faalt",E);
				}
			}
			// Runs on both paths, with locTest telling whether the class was found, so the current
			// level is updated even when nothing was found.
			UpdateCurDbNivo(locTest, mForce, DhDbFunctie.Bestaat);
		}
	}
}
