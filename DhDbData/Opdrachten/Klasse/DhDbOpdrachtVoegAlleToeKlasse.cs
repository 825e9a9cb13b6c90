/*
 * Writes every class held in the in-memory class-type set into the class table, using one prepared
 * INSERT whose parameter values change per row. The column set depends on whether the database is
 * multi-partition: that kind gets DeelobjectItemId, the other gets BotZoekVerwerkVolgNr. Rows are
 * written per class type, with Deelobject classes last. The writes run inside a transaction on
 * SQLite and, when the flag allows, on SQL Server CE. Rows attempted are counted and checked
 * against the row counts the database reports.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData;
using DhDbData.MemoryDb;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData.Opdrachten.Klasse
{
	internal class DhDbOpdrachtVoegAlleToeKlasse : AldeRenOpdrachtVoegToe
	{
		internal DhDbOpdrachtVoegAlleToeKlasse() : base()
		{
			mActieDbpNivo = 0;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase KluDb, IDhDbMemDbpManager IMemDbpManager)
		{
			DhDbLog.LogTrace("OPDRVOEGALLETOEKLASSE_BEWERKDB_START", DhDbLogSeverity.Arbitrair, "Start Klassen naar DB schrijven");
			// Checks
			DhDbLog.LogAssert(KluDb != null, "OPDRVOEGALLETOEKLASSE_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOEKLASSE_BEWERKDB_MEMDBISNULL");
			DhDbMemDbpManager LocMemDbpManager = (DhDbMemDbpManager) IMemDbpManager;
			// Decides the column set below. The field list and the parameters must be added in the
			// same order, because values are later set by position.
			bool IsMultiPartitieDb = KluDb.DatabaseManager.Database.IsMultiPartitieDb;

			// Voorbereidingen
			DhDbDataManager.ZetDbSoortInSqlBouwer(KluDb.DbSoort);

			DhDbTabel TabKlasse = DhDbDataManager.DataModel().Tabellen[(int) DhDbTabellen.Klasse];
			DhDbVeld VeldKlasseId = TabKlasse.Velden[(int) DhDbTabelKlasse.Id];
			DhDbVeld VeldAfbeeldNaam = TabKlasse.Velden[(int) DhDbTabelKlasse.Naam];
			DhDbVeld VeldKlasseType = TabKlasse.Velden[(int) DhDbTabelKlasse.KlasseType];
			DhDbVeld VeldDeelobjectType = TabKlasse.Velden[(int) DhDbTabelKlasse.DeelobjectType];
			DhDbVeld VeldBouwobjectKlasseId = TabKlasse.Velden[(int) DhDbTabelKlasse.BouwobjectKlasseId];
			DhDbVeld VeldDeelobjectItemGuid = TabKlasse.Velden[(int) DhDbTabelKlasse.DeelobjectItemId];
			DhDbVeld VeldNaamAfkorting = TabKlasse.Velden[(int) DhDbTabelKlasse.Afkorting];
			DhDbVeld VeldHPid = TabKlasse.Velden[(int) DhDbTabelKlasse.BotZoekVerwerkVolgNr];
			DhDbVeld VeldVolgNrInBotVoorTonen = TabKlasse.Velden[(int) DhDbTabelKlasse.VolgNrTonenInBot];
			DhDbVeld VeldDotInBotItemIdVolgNr = TabKlasse.Velden[(int) DhDbTabelKlasse.ItemIdVolgNrInBot];

			// Without multi-partition the column order is Id, Naam, KlasseType, DeelobjectType,
			// BouwobjectKlasseId, Afkorting, BotZoekVerwerkVolgNr, VolgNrTonenInBot,
			// ItemIdVolgNrInBot. With multi-partition, DeelobjectItemId follows BouwobjectKlasseId
			// and BotZoekVerwerkVolgNr is left out; both layouts have nine columns.
			List<DhDbVeld> TeVeldenLijst1 = new List<DhDbVeld>();
			TeVeldenLijst1.Add(VeldKlasseId);
			TeVeldenLijst1.Add(VeldAfbeeldNaam);
			TeVeldenLijst1.Add(VeldKlasseType);
			TeVeldenLijst1.Add(VeldDeelobjectType);
			TeVeldenLijst1.Add(VeldBouwobjectKlasseId);
			if(IsMultiPartitieDb)
			{ TeVeldenLijst1.Add(VeldDeelobjectItemGuid); }
			TeVeldenLijst1.Add(VeldNaamAfkorting);
			if(!IsMultiPartitieDb)
			{ TeVeldenLijst1.Add(VeldHPid); }
			TeVeldenLijst1.Add(VeldVolgNrInBotVoorTonen);
			TeVeldenLijst1.Add(VeldDotInBotItemIdVolgNr);
			string Opdracht =
				"INSERT INTO " +
				TabKlasse.Naam +
				" (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheiden) +
				") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheidenParameter) +
				")";

			DbCommand CommandVoegAlleToe = null;
			DbCommand CommandTransactie = null;
			try
			{
				CommandVoegAlleToe = KluDb.CreateDbCommand();
				// SQL Server CE gets a transaction only when the flag is set, while SQLite gets a
				// plain begin transaction statement on its own command. Other database kinds run
				// without a transaction here.
				if(KluDb.IsSsceDb)
				{
					if(GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
					{
						KluDb.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, CommandVoegAlleToe);
					}
				}
				else if(KluDb.IsSqliteDb)
				{
					CommandTransactie = KluDb.CreateDbCommand();
					CommandTransactie.CommandText = "begin transaction;";
					KluDb.QueryNietLees(CommandTransactie);
				}
				CommandVoegAlleToe.CommandText = Opdracht;
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldKlasseId);
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldAfbeeldNaam);
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldKlasseType);
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldDeelobjectType);
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldBouwobjectKlasseId);
				if(IsMultiPartitieDb)
				{ DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldDeelobjectItemGuid); }
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldNaamAfkorting);
				if(!IsMultiPartitieDb)
				{ DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldHPid); }
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldVolgNrInBotVoorTonen);
				DhDbSqlBouwer.ParameterToevoegen(CommandVoegAlleToe, VeldDotInBotItemIdVolgNr);

				// Bepaal volgorde van klasseset-indexen
				int aant = LocMemDbpManager.KlasseTypeSet.Verzameling.Length;
				// The array has one slot fewer than the set: the loop skips Onbepaald and
				// Deelobject, and Deelobject is then put in the last slot. Example: with 5 types,
				// 3 other types fill slots 0 to 2 and Deelobject goes in slot 3. This needs both
				// values to lie in the range 0 to aant-1.
				DhDbKlasseType[] klasType = new DhDbKlasseType[aant - 1];
				// Eerst toevoegen alle overige klassetypen
				int j = 0;
				for(int i = 0; i < aant; i++)
				{
					// Index i is turned into the enum value, so the set is indexed by
					// DhDbKlasseType.
					DhDbKlasseType EnumKey = (DhDbKlasseType) Enum.ToObject(typeof(DhDbKlasseType), i);
					if(EnumKey == DhDbKlasseType.Onbepaald)
						{ continue; }
					if(EnumKey == DhDbKlasseType.Deelobject)
					{ continue; }
					klasType[j] = EnumKey;
					j++;
				}
				// Dan toevoegen de DT-klassen
				klasType[j] = DhDbKlasseType.Deelobject;

				int Teller1 = 0;
				int Teller2 = 0;
				foreach(DhDbKlasseType KlasSoort in klasType)
				{
					DhDbKlasseTypeRec KlasseTypeRec = LocMemDbpManager.KlasseTypeSet.Verzameling[(int) KlasSoort];
					for(int j2 = 0; j2 < KlasseTypeRec.RelatieKlasseType2KlasseRec.Length; j2++)
					{
						DhDbKlasseRec KlasseRec = KlasseTypeRec.RelatieKlasseType2KlasseRec[j2];

						// Parameters are addressed by position, matching the order of the
						// ParameterToevoegen calls above.
						CommandVoegAlleToe.Parameters[0].Value = KlasseRec.KlasseBasisRec.Id;
						if(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
						{
							// A Deelobject's name gets its Bouwobject class name as a prefix; for
							// example, names A and B give A|B. A Deelobject class therefore needs
							// a BouwobjectKlasse.
							DhDbKlasseRec BoKlasseRec = KlasseRec.BouwobjectKlasse;
							CommandVoegAlleToe.Parameters[1].Value = BoKlasseRec.KlasseBasisRec.AfbeeldNaam + "|" + KlasseRec.KlasseBasisRec.AfbeeldNaam;
						}
						else
						{
							CommandVoegAlleToe.Parameters[1].Value = KlasseRec.KlasseBasisRec.AfbeeldNaam;
						}
						CommandVoegAlleToe.Parameters[2].Value = KlasseRec.KlasseBasisRec.KlasseType;
						CommandVoegAlleToe.Parameters[3].Value = KlasseRec.KlasseBasisRec.DeelobjectType;
						// A class without a Bouwobject class gets NULL as its BouwobjectKlasseId.
						if(KlasseRec.BouwobjectKlasse == null)
						{
							CommandVoegAlleToe.Parameters[4].Value = DBNull.Value;
						}
						else
						{
							CommandVoegAlleToe.Parameters[4].Value = KlasseRec.BouwobjectKlasse.KlasseBasisRec.Id;
						}
						// Offset tracks the next parameter position, which shifts with the
						// multi-partition columns. Example: without multi-partition, Afkorting is
						// at 5, the NULL for BotZoekVerwerkVolgNr at 6, and the two sequence
						// numbers at 7 and 8.
						int Offset = 5;
						if(IsMultiPartitieDb)
						{
							if(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
								{ CommandVoegAlleToe.Parameters[Offset].Value = KlasseRec.KlasseBasisRec.DeelobjectItemGuid; }
							else
								{ CommandVoegAlleToe.Parameters[Offset].Value = DBNull.Value; }
							Offset++;
						}
						CommandVoegAlleToe.Parameters[Offset].Value = KlasseRec.KlasseBasisRec.NaamAfkorting;
						Offset++;
						if(!IsMultiPartitieDb)
						{
							CommandVoegAlleToe.Parameters[Offset].Value = DBNull.Value;
							Offset++;
						}
						// A value of 255 is written as NULL, here and for the next sequence
						// number.
						if(KlasseRec.KlasseBasisRec.VolgNrInBotVoorTonen == 255)
							{ CommandVoegAlleToe.Parameters[Offset].Value = DBNull.Value; }
						else
							{ CommandVoegAlleToe.Parameters[Offset].Value = KlasseRec.KlasseBasisRec.VolgNrInBotVoorTonen; }
						Offset++;
						if(KlasseRec.KlasseBasisRec.DotInBotItemIdVolgNr == 255)
							{ CommandVoegAlleToe.Parameters[Offset].Value = DBNull.Value; }
						else
							{ CommandVoegAlleToe.Parameters[Offset].Value = KlasseRec.KlasseBasisRec.DotInBotItemIdVolgNr; }

						// The row count that QueryNietLees reports goes into Teller2, to be
						// compared with the rows attempted in Teller1.
						int AantalGeschreven = KluDb.QueryNietLees(CommandVoegAlleToe);
						Teller1++;
						Teller2 += AantalGeschreven;
					}
				}
				DhDbLog.LogTrace("OPDRVOEGALLETOEKLASSE_BEWERKDB_END", DhDbLogSeverity.Arbitrair, "Klaar Klassen: #" + Teller1.ToString());
				// Each insert is expected to report exactly one row, so both counters should
				// match.
				DhDbLog.LogAssert(Teller1 == Teller2, "OPDRVOEGALLETOEKLASSE_BEWERKDB_AANT");

				if(KluDb.IsSsceDb)
				{
					if(GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
						{ KluDb.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE); }
				}
				else if(KluDb.IsSqliteDb)
				{
					CommandTransactie.CommandText = "commit;";
					KluDb.QueryNietLees(CommandTransactie);
				}
			}
			catch(Exception E)
			{
				// On SQL Server the connection, any transaction and any app lock are closed by
				// force. The error is then rethrown as a fatal DhDbException.
				if(KluDb.IsSsDb)
				{
					KluDb.DatabaseManager.CloseSsDbConnectionEnEvtTransactieEnEvtAppLockGeforceerd(null);
				}
				throw new DhDbException("OPDRVOEGALLETOEKLASSE_BEWERKDB_FAAL", DhDbLogSeverity.Fatal, "Uitvoering opdracht voegalletoe-klasse faalt", E);
			}
			finally
			{
				DisposeCommand(CommandVoegAlleToe);
				// CommandTransactie is only created for SQLite.
				if(KluDb.IsSqliteDb)
					{ DisposeCommand(CommandTransactie); }
			}
			// Reached only when no exception was thrown.
			UpdateCurDbNivo(DhDbFunctie.VoegToe);
		}
	}
}
