/*
 * Finds borrowed properties with nothing to supply their value in the objects of classes of
 * deelobject type AlgemeenObject_2 or LandelijkGebied_4, counting each in AantError. Report and
 * delete modes come from global settings. In delete mode, one parameterized DELETE per problem
 * removes the row from data-model table 6 through the caller's Command, matched on object id and
 * item id. Delete mode is refused for bin-file or temporary-copy databases and needs the version
 * check to pass. These guards run before any scanning or change.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.Data.Common;

using LorsaLin;
using ValleZa;

using DhDbData;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

using DhDbQueueItem = DhDbData.MemoryDb.DhDbQueueItem;

namespace DhDbData.HealthChecks
{
	class DhDbChLegeLeenEigsInKms
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChLegeLeenEigsInKms(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}
		//--------------------------------------------------------------------------
		internal void CheckLegeLeenEigenschappenInKenmerken(string HcNaam, DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash, ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo)
		{
			// Simuleren is fixed false here, so the simulated branches below, which fake a deleted
			// row, do not run.
			bool Simuleren = false;
			bool Rapporteren = DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_RAPPORTAGE;

			bool Verwijderen = DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN;

			// de parameter-info :
			// DhDbKluisDatabase DB
			// DbCommand Command is de bestaande Command
			// bool ForceerCrash 
			// int AantError
			// string ExtraLogInfo

			string HCP = DhDbTools.Bools2String(new[] { Rapporteren, Verwijderen, Simuleren });
			DhDbLog.LogTrace("CHLLEIGIKM_CHLLEIGIK_START", DhDbLogSeverity.LOC_Trace, "Start Healtcheck " + HcNaam + HCP);

			// These guards throw before anything is counted or deleted, so a refused run leaves
			// the database and counters untouched.
			if (Verwijderen && !Simuleren)
			{
				if (DB.IsBinFile)
				{
					throw new DhDbException("CHLLEIGIKM_CHLLEIGIK_KILMAGBNF", DhDbLogSeverity.Error, "Mag lege leeneigenschappen in kenmerken niet verwijderen als Database is BinFile", null);
				}
				HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();

				if (DB.IsConnectieNaarTijdelijkDb)
				{
					throw new DhDbException("CHLLEIGIKM_CHLLEIGIK_KILMAGKOP", DhDbLogSeverity.Error, "Mag lege leeneigenschappen in kenmerken niet verwijderen uit kopie van echte Database", null);
				}
			}

			// The SQL builder must know the database kind before parameters are added for the
			// DELETE below.
			DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);

			//----

			int NfEigsInKms = 0;
			int NfLeegInKms = 0;
			int NfProblemen = 0;

			List<DhDbEigenschapRec> PrbEigSet = new List<DhDbEigenschapRec>();

			//-------------------

			DhDbKlasseTypeRec KlassenType = HC.MemDbpManager.KlasseTypeSet.Verzameling[2];

			for (int AoKlssNr = 0; AoKlssNr < KlassenType.RelatieKlasseType2KlasseRec.Length; AoKlssNr++)
			{
				DhDbKlasseRec KlasseRec = KlassenType.RelatieKlasseType2KlasseRec[AoKlssNr];

				if (KlasseRec.KlasseBasisRec.DeelobjectType == DorviNo.DhDbDeelobjectType.AlgemeenObject_2
				|| KlasseRec.KlasseBasisRec.DeelobjectType == DorviNo.DhDbDeelobjectType.LandelijkGebied_4)
				{
					for (int KlssAoIds = 0; KlssAoIds < KlasseRec.RelatieKlasse2KlasseEnAoType.Length; KlssAoIds++)
					{
						DhDbKlasseEnAoTypeRec KlSetAoSet = KlasseRec.RelatieKlasse2KlasseEnAoType[KlssAoIds];
						if (KlSetAoSet.QOmvatAlgObjecten != null)
						{
							// Queues are circular: walking starts at the head's Next and stops
							// when an item is its own QHead, so an empty queue yields no
							// iterations.
							for (DhDbQueueItem compGrKlssKoppKey = KlSetAoSet.QOmvatAlgObjecten.Next; !ReferenceEquals(compGrKlssKoppKey, compGrKlssKoppKey.QHead); compGrKlssKoppKey = compGrKlssKoppKey.Next)
							{
								DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)compGrKlssKoppKey.Data;

								for (DhDbQueueItem IncEigObj = AoRec.QOmvatEigenschappen.Next; !ReferenceEquals(IncEigObj, IncEigObj.QHead); IncEigObj = IncEigObj.Next)
								{
									DhDbEigenschapRec EigRec = (DhDbEigenschapRec)IncEigObj.Data;
									DhDbItemRec ItmRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

									// A property starts as a problem and is cleared by any source
									// of a value. These are a stored value, an item that belongs
									// to this very class (not borrowed), or a range. So is a
									// method that either has flag bit 0x01 set or is the
									// property's own method.
									bool Probleem = true;
									if (EigRec.Waarde != null)	// == waarde aanwezig
									{
										Probleem = false;
									}
									else if (ReferenceEquals(ItmRec.HoortBijKlasse, KlasseRec))	// == niet-leen-eigenschap
									{
										Probleem = false;
									}
									else if (EigRec.GeefBereik(true) != null)
									{
										Probleem = false;
									}
									else if (EigRec.HeeftMethode())
									{
										if ((EigRec.EigVlaggen & 0x01) != 0)
										{
											Probleem = false;
										}
										else if (EigRec.HeeftEigenMethodeEnCheckXml())	// == niet-afgeleide-methode
										{
											Probleem = false;
										}
									}

									// bij Probleem:
									if (Probleem && EigRec.HeeftDefaultWaardeInFlexdata(ItmRec.WaardeType))
									{
										Probleem = false;
									}
									if (Probleem && EigRec.HeeftForfaitaireWaardeInFlexdata(ItmRec.WaardeType))
									{
										Probleem = false;
									}
									if (Probleem && EigRec.HeeftDynBereik())
									{
										if ((EigRec.EigVlaggen & 0x01) != 0)
										{
											Probleem = false;
										}
										else if (EigRec.HeeftEigenDynamischBereikMethodeEnCheckXml())
										{
											Probleem = false;
										}
									}

									// Each problem property adds one to AantError; a failed
									// deletion later adds a second.
									if (Probleem)
									{
										AantError++;
										NfEigsInKms++;
										PrbEigSet.Add(EigRec);
									}
								}
							}
						}
					}
				}
			}
			// Sorting by class abbreviation, object name and item name only matters for output or
			// deletion order, so a count-only run skips it.
			if (Rapporteren | Verwijderen)
			{	// hoeft niet indien alleen tellen
				// eigenschappen per klasse per algobject per item sorteren
				PrbEigSet.Sort(DhDbEigenschapRec.CompareEigenschapRecsOpKlasseAfkoEnAlgObjNaamEnItemNaam);
			}

			DhDbVeld AoIdVeld = null;
			DhDbVeld ItIdVeld = null;
			bool FirstDel = true;

			for (int i = 0; i < PrbEigSet.Count; i++)
			{
				DhDbEigenschapRec EigRec = PrbEigSet[i];
				DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
				DhDbItemRec ItmRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

				string AoAnm = AoRec.MaakAlgObjStrMetType();
				string ItmAnm = ItmRec.MaakItemStr();

				if (Verwijderen)
				{
					// The DELETE text is built once, on the first problem; ForceerCrash is set
					// true for the caller before the first row is removed.
					if (FirstDel)
					{
						if (!Simuleren)
						{
							DhDbTabel AlgKnmTab = DhDbDataManager.DataModel().Tabellen[6];
							AoIdVeld = AlgKnmTab.Velden[0];
							ItIdVeld = AlgKnmTab.Velden[1];

							// Table and field names come from the data model and are concatenated,
							// while the id values go in as parameters.
							Command.CommandText = "DELETE FROM [" + AlgKnmTab.Naam + "] WHERE " + AoIdVeld.Naam + "=@" + AoIdVeld.Naam + " AND " + ItIdVeld.Naam + "=@" + ItIdVeld.Naam + ";";
							ForceerCrash = true;
						}
						FirstDel = false;
					}

					int Result;
					if (Simuleren)
					{
						Result = 1; // doe alsof verwijderen geslaagd is
					}
					else
					{
						// Parameters are cleared per row so each execution carries exactly one
						// object-id/item-id pair.
						Command.Parameters.Clear();
						object AoIdObj = DhDbDataManager.GuidToObject(AoRec.Id, false, "HC-CHLLEIGIKM-AoId");
						DhDbSqlBouwer.ParameterToevoegen(Command, AoIdVeld, AoIdObj);
						object ItIdObj = DhDbDataManager.GuidToObject(ItmRec.Id, false, "HC-CHLLEIGIKM-ItemId");
						DhDbSqlBouwer.ParameterToevoegen(Command, ItIdVeld, ItIdObj);

						Result = DB.QueryNietLees(Command);
					}
					// Only exactly one affected row counts as success; 0 or 2 rows both count as
					// failure, raising NfProblemen and AantError and logging a Critical message
					// with the count.
					if (Result == 1)
					{
						NfLeegInKms++;
						if (Rapporteren)
						{
							DhDbLog.LogError("CHLLEIGIKM_CHLLEIGIK_EIGVERWD", DhDbLogSeverity.Error, "(Groeps)kenmerk " + AoAnm + " heeft lege leeneigenschap " + ItmAnm + ", is verwijderd");
						}
					}
					else
					{
						NfProblemen++;
						AantError++;
						if (Rapporteren)
						{
							DhDbLog.LogError("CHLLEIGIKM_CHLLEIGIK_EIGVERWERR1", DhDbLogSeverity.Error, "(Groeps)kenmerk " + AoAnm + " heeft lege leeneigenschap " + ItmAnm + ", is te verwijderen");
						}
						DhDbLog.LogError("CHLLEIGIKM_CHLLEIGIK_EIGVERWERR2", DhDbLogSeverity.Critical, "Bij (groeps)kenmerk " + AoAnm + " poging verwijderen lege leeneigenschap " + ItmAnm + ", maar result-aantal=" + Result.ToString());
					}
				}
				else if (Rapporteren)
				{
					DhDbLog.LogError("CHLLEIGIKM_CHLLEIGIK_EIGERRZ", DhDbLogSeverity.Error, "(Groeps)kenmerk " + AoAnm + " heeft lege leeneigenschap " + ItmAnm);
				}
			}
			if (Verwijderen)
			{
				// With 5 problems and 4 successful deletes this logs "Verwijderd 4 … van de 5",
				// followed by a line with 1 failed deletion.
				DhDbLog.LogTrace("CHLLEIGIKM_CHLLEIGIK_VRWNLGLNEIGKM1", DhDbLogSeverity.LOC_Trace, "Verwijderd " + NfLeegInKms.ToString() + " lege leeneigenschappen bij (groeps)kenmerken van de " + NfEigsInKms.ToString() + " probleemgevallen");

				if (NfProblemen > 0)
				{
					DhDbLog.LogTrace("CHLLEIGIKM_CHLLEIGIK_VRWNLGLNEIGKM2", DhDbLogSeverity.LOC_Trace, "Gefaalde verwijderingen: " + NfProblemen.ToString());
				}
			}
			else
			{	// slechts voor info-doel
				DhDbLog.LogTrace("CHLLEIGIKM_CHLLEIGIK_FNDNLGLNEIGKM", DhDbLogSeverity.LOC_Trace, "Gevonden " + NfEigsInKms.ToString() + " lege leeneigenschappen bij (groeps)kenmerken");
			}
		}
	}
}
