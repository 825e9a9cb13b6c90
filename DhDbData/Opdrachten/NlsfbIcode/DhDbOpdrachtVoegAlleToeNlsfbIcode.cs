/*
 * Writes the NLSFB icode of every general object in the in-memory NLSFB admin into the NlsfbIcode
 * table, using one prepared INSERT. NlsfbIndexLijst splits AlgObjectenMetNlsfb into consecutive
 * ranges, one per icode, and each non-null object in a range gets a row with that icode. On
 * multi-partition databases each row also carries the partition id. The transaction is committed
 * and restarted every 10000 rows, with a progress trace each time. This happens on SQLite, and on
 * SQL Server CE when the flag allows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DorviNo;
using ValleZa;
using DhDbData;
using DhDbData.MemoryDb;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData.Opdrachten.NlsfbIcode
{
	internal class DhDbOpdrachtVoegAlleToeNlsfbIcode : AldeRenOpdrachtVoegToe
	{
		internal DhDbOpdrachtVoegAlleToeNlsfbIcode() : base()
		{
			mActieDbpNivo = 0;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
		{
            #region Checks
            DhDbLog.LogTrace("OPDRVOEGALLETOENLSFBICODE_BEWERKDB_START", DhDbLogSeverity.Arbitrair, "Start NlsfbICodes naar DB schrijven");
            DhDbLog.LogAssert(Db != null, "OPDRVOEGALLETOENLSFBICODE_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRVOEGALLETOENLSFBICODE_BEWERKDB_MEMDBISNULL");
            #endregion // Checks

            DhDbMemDbpManager LocMemDbpManager = (DhDbMemDbpManager) IMemDbpManager;
            // Here the multi-partition flag is taken from the memory manager, not from the
            // database.
            bool IsMultiPartitieDb = LocMemDbpManager.IsMultiPartitieDb;

            // Voorbereidingen
			DhDbDataManager.ZetDbSoortInSqlBouwer(Db.DbSoort);

            // The partition id written into every row when the database is multi-partition.
            Guid DbpId = LocMemDbpManager.DBPartitie.HPid;
			DhDbTabel TabRel = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.NlsfbIcode];
			DhDbVeld VeldNlsfbIcode = TabRel.Velden[(int)DhDbTabelNlsfbIcode.NlsfbIcode];
			DhDbVeld VeldVanBereik = TabRel.Velden[(int)DhDbTabelNlsfbIcode.VanBereik];

            DhDbVeld VeldAlgObjectId;
            DhDbVeld VeldMpAlgObjectId;
            DhDbVeld VeldHPid;
			// Only the fields of the chosen layout are fetched; the others stay null and never
			// enter the column list.
			if(IsMultiPartitieDb)
			{
                VeldAlgObjectId = null;
                VeldMpAlgObjectId = TabRel.Velden[(int)DhDbTabelNlsfbIcode.AlgObjectFid];
                VeldHPid = TabRel.Velden[(int)DhDbTabelNlsfbIcode.Pid];
			}
			else
			{
                VeldAlgObjectId = TabRel.Velden[(int)DhDbTabelNlsfbIcode.AlgObjectId];
                VeldMpAlgObjectId = null;
                VeldHPid = null;
			}
			List<DhDbVeld> TeVeldenLijst1 = new List<DhDbVeld>();
            if(IsMultiPartitieDb)
            {
                TeVeldenLijst1.Add(VeldMpAlgObjectId);
                TeVeldenLijst1.Add(VeldHPid);
            }
            else
            {
                TeVeldenLijst1.Add(VeldAlgObjectId);
            }
			TeVeldenLijst1.Add(VeldNlsfbIcode);
			TeVeldenLijst1.Add(VeldVanBereik);
			string Opdracht =
				"INSERT INTO " +
				TabRel.Naam +
				" (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheiden) +
				") VALUES (" + DhDbSqlBouwer.MaakVeldenOpsomming(TeVeldenLijst1, VeldenOpsomming.KommaGescheidenParameter) +
				")";

			DbCommand CommandRelAlgNlsfb = null;
            DbCommand CommandTransactie = null;
			try
			{
                CommandRelAlgNlsfb = Db.CreateDbCommand();
                if(Db.IsSsceDb)
                {
                    if(GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
                    {
                        Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE, CommandRelAlgNlsfb);
                    }
                }
                else if(Db.IsSqliteDb)
                {
                    CommandTransactie = Db.CreateDbCommand();
                    CommandTransactie.CommandText = "begin transaction;";
                    Db.QueryNietLees(CommandTransactie);
                }
				CommandRelAlgNlsfb.CommandText = Opdracht;
                if(IsMultiPartitieDb)
                {
                    DhDbSqlBouwer.ParameterToevoegen(CommandRelAlgNlsfb, VeldMpAlgObjectId);
                    DhDbSqlBouwer.ParameterToevoegen(CommandRelAlgNlsfb, VeldHPid);
                }
                else
                {
                    DhDbSqlBouwer.ParameterToevoegen(CommandRelAlgNlsfb, VeldAlgObjectId);
                }
				DhDbSqlBouwer.ParameterToevoegen(CommandRelAlgNlsfb, VeldNlsfbIcode);
				DhDbSqlBouwer.ParameterToevoegen(CommandRelAlgNlsfb, VeldVanBereik);
				// Teller1 counts the rows attempted and Teller2 the rows the database reports.
				// Toename is the row count at which the transaction is next committed and
				// reopened.
				int Teller1 = 0;
				int Teller2 = 0;
				int Toename = 10000;

			    // The last entry of NlsfbIndexLijst only marks where the previous range ends, so n
			    // icode ranges are walked. Example: entries with EersteIndex 0, 3 and 7 give two
			    // ranges, objects 0 to 2 and objects 3 to 6.
			    uint n = (uint) (LocMemDbpManager.NlsfbAdmin.NlsfbIndexLijst.Count - 1);
			    // Shifts the icode and VanBereik parameters one place up when the partition id
			    // parameter takes position 1.
			    short Offset = (short)(IsMultiPartitieDb ? 1 : 0);
			    for(int i = 0; i < n; i++)
			    {
                    short IcodeType = LocMemDbpManager.NlsfbAdmin.NlsfbIndexLijst[i].ICode;
			        for(int j = LocMemDbpManager.NlsfbAdmin.NlsfbIndexLijst[i].EersteIndex; j < LocMemDbpManager.NlsfbAdmin.NlsfbIndexLijst[i + 1].EersteIndex; j++)
			        {
			            var Algobj = LocMemDbpManager.NlsfbAdmin.AlgObjectenMetNlsfb[j];
			            // Null slots in AlgObjectenMetNlsfb are skipped and not counted.
			            if (Algobj != null)
			            {
			                // Becomes the VanBereik value: true only when the code came from a
			                // property range.
			                bool IsFornuisAanyway = Algobj.NlsfbCodeOorsprong ==
			                                        DhDbNlsfbCodeOorsprong.VanEigenschapBereik;

			                CommandRelAlgNlsfb.Parameters[0].Value = Algobj.Id;

			                if (IsMultiPartitieDb)
			                {
			                    CommandRelAlgNlsfb.Parameters[1].Value = DbpId;
			                }

			                CommandRelAlgNlsfb.Parameters[1 + Offset].Value = IcodeType;
			                CommandRelAlgNlsfb.Parameters[2 + Offset].Value = IsFornuisAanyway;

			                int AantalGeschreven = Db.QueryNietLees(CommandRelAlgNlsfb);
			                Teller1++;
			                Teller2 += AantalGeschreven;

			                // Example: at 10000 rows the transaction is committed and a new one
			                // begun, and the next commit comes at 20000.
			                if (Teller1 == Toename)
			                {
			                    if (Db.IsSsceDb)
			                    {
			                        if (GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
			                        {
			                            Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE);
			                            Db.BeginTransactie(eDhDbTransactieContext.VoegAlleToe,
			                                eDhDbTransactieConditie.SqlServerCE, CommandRelAlgNlsfb);
			                        }
			                    }
			                    else if (Db.IsSqliteDb)
			                    {
			                        CommandTransactie.CommandText = "commit;";
			                        Db.QueryNietLees(CommandTransactie);
			                        CommandTransactie.CommandText = "begin transaction;";
			                        Db.QueryNietLees(CommandTransactie);
			                    }
			                    DhDbLog.LogTrace("OPDRVOEGALLETOENLSFBICODE_BEWERKDB_GOON",
			                        DhDbLogSeverity.Voortgang,
			                        "Aantal nlsfb-icode-records geschreven: " + Teller1.ToString());
			                    Toename += 10000;
			                }
			            }
			        }
			    }
				DhDbLog.LogTrace("OPDRVOEGALLETOENLSFBICODE_BEWERKDB_END", 
					DhDbLogSeverity.Arbitrair, "Klaar NlsfbICodes: #" + Teller1.ToString());
				// Each insert is expected to report one row.
				DhDbLog.LogAssert(Teller1 == Teller2, "OPDRVOEGALLETOENLSFBICODE_BEWERKDB_AANT");
				// Final commit for the rows written since the last batch commit.
				if(Db.IsSsceDb)
				{
					if(GEBRUIK_TRANSACTIES_BIJ_VOEGALLETOE_VOOR_SQLSERVERCE)
						{ Db.Commit(eDhDbTransactieContext.VoegAlleToe, eDhDbTransactieConditie.SqlServerCE); }
                }
				else if(Db.IsSqliteDb)
				{
                    CommandTransactie.CommandText = "commit;";
                    Db.QueryNietLees(CommandTransactie);
                }
            }
            catch(Exception E) { throw new DhDbException("OPDRVOEGALLETOENLSFBICODE_BEWERKDB_FAAL", DhDbLogSeverity.Fatal, "Uitvoering opdracht voegalletoe-nlsfbicode faalt", E); }
            finally
            {
                DisposeCommand(CommandRelAlgNlsfb);
                // CommandTransactie exists only for SQLite.
                if(Db.IsSqliteDb)
                    { DisposeCommand(CommandTransactie); }
            }
            UpdateCurDbNivo(DhDbFunctie.VoegToe);
		}
	}
}
