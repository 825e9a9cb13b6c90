/*
 * Holds the in-memory deelobject relations, keyed by bouwobject id, deelobject item id and
 * deelobject id, and keeps them tied to the deelobject-item-relation set of the same manager. In
 * that set, each relation is a member of the record for its bouwobject and item pair. The set is
 * filled after Init, either from SQL Server CE by LeesTabelInUitSqlServerCe or per item relation
 * by BinRead, and VulDeelobjectRef hangs every relation in DHash under its deelobject. User
 * changes are first checked by the Verifieer methods and then applied by VoegToeDoorUser or
 * VerwijderDoorUser, which keep DHash, the item-relation members and the bouwobject's filter
 * administration in step. BinVerwerkVerschilFile merges delta-file records into the ordered member
 * row of one item relation.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using System.IO;
using ValleZa;
using DorviNo;
using DhDbData.Info;
using DhDbData.Opdrachten;

namespace DhDbData.MemoryDb
{
	/*REC
    # DhDbDeelobjectRelatieSet: Set van #DeelobjectRelatieRec.
    */
	internal class DhDbDeelobjectRelatieSet
	{
		/// <summary>
		/// Owning manager: gives access to the sibling sets (AlgObjectSet, ItemSet,
		/// DeelobjectItemRelatieSet), the partition tags and the resize settings for member sets.
		/// </summary>
		internal DhDbMemDbpManager MemDbpManager;

		/// <summary>
		/// Relations by their three-part key. Each record is stored as its own key, so a
		/// DhDbDeelobjectRelatieRec is used as a DhDbDeelobjectRelatieKeyRec. The dictionary is
		/// null until Init and again after Reset.
		/// </summary>
		internal Dictionary<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec> DHash;

		/// <summary>
		/// Lifecycle guard: Init asserts it is false, and every read or mutate method asserts it is
		/// true.
		/// </summary>
		bool Geinitialiseerd;

		/// <summary>
		/// Partition tag strings prefixed to log and exception texts: the default tag for loading,
		/// the Lees tag for queries and the Muteer tag for adds and removals.
		/// </summary>
		private string DbTagDefault
		{ get { return MemDbpManager.DBPartitie.KluisObjectNrTagDefault; } }
		private string DbTagLees
		{ get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbLees; } }
		private string DbTagMuteer
		{ get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer; } }
		/*REC
        Set2Sql-reused...:
        */
		internal DhDbDeelobjectRelatieKeyRec DorKeyRecREUSE = new DhDbDeelobjectRelatieKeyRec();

		/*DOC
        # algemeen

        * Deze set is gerelateerd aan de set DeelobjectItemRelatieSet via DOIR-DOR (..Set, ..ItemSet).
        */
		internal DhDbDeelobjectRelatieSet(DhDbMemDbpManager MemDbpManager)
		{
			// DHash stays null here; Init must run before any method that asserts Geinitialiseerd.
			this.MemDbpManager = MemDbpManager;
		}
		/*DOC #LeesTabel
        De tabel DeelobjectRelatie eenmalig in.

        * Met een SqlCeResultSet 3 databaseveldwaarden per record uitlezen uit de Sql-Serverdatabase.

        * Een bijbehorend record maken in deze DeelobjectRelatie-set  en bij deze veldwaarden als input
			#DhDbDeelobjectRelatieRec.

            * <b>#voorbeeld</b>
            ```
            DhDbDeelobjectRelatieRec DorRec = new DhDbDeelobjectRelatieRec(Velden);
            ```
        * De DeelobjectItemRelatie-set wordt hier geïnitialiseerd en tijdens het lezen gevuld.
        */
		internal void LeesTabelInUitSqlServerCe(
			List<DhDbTabel> DataModelTabellen,
			AldeRenTijdStatistiek TijdStats, DhDbKluisDatabase DB,
			SqlCeCommand Command, bool LeesTabellenOnGesorteerdIn)
		{
			// Starts the timing statistic at zero records; the same key is updated per block and
			// once at the end.
			TijdStats.Add("DeelobjectRelatie", 0);

			// aantal records bepalen
			bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
			// Sums the objects of every type that can own deelobject item relations; slots 1
			// through VERZAMELING_MAX_INDEX are scanned and slot 0 is not.
			uint AantXbo = 0;
			DhDbAlgObjectTypeRec[] AoArr = MemDbpManager.AlgObjectTypeSet.Verzameling;
			for (int AoVerzIx = 1; AoVerzIx <= DhDbAlgObjectTypeSet.VERZAMELING_MAX_INDEX; AoVerzIx++) 
			{
				DhDbAlgObjectTypeRec AlgObjectTypeRec = AoArr[AoVerzIx];
				if (!AlgObjectTypeRec.KanDeelobjectItemRelatiesHebben) 
				{
					continue;
				}
				AantXbo += AlgObjectTypeRec.AantalAlgObjecten;
			}

			// Capacity and warning bounds assume about five item relations per such object. For
			// 1000 objects this reserves 5000; the upper bound is then 5000 and the lower bound
			// Math.Round(4500.0) = 4500.
			int TeReserverenDeelobjectItemRelaties = (Convert.ToInt32(Math.Round((double)(AantXbo*5))));
			int AantRelatiesVulHi = TeReserverenDeelobjectItemRelaties;
			int AantRelatiesVulLo = Convert.ToInt32(Math.Round((double)(AantXbo*5*0.9)));

			DhDbTabel DorTabel = DataModelTabellen[(int)DhDbTabellen.DeelobjectRelatie];
			// The same FROM clause feeds the count query and, for multi-partition databases, the
			// data query, so both see the same rows.
			string SqlDorTabel = " FROM " + DorTabel.Naam + " AS DOR";
			// In a multi-partition database, only relations are kept whose deelobject row in the
			// AlgObject table holds this manager's HPidStr in the field at index 3.
			if (IsMultiPartitieDb) 
			{
				DhDbVeld DorDoIdVeld = DorTabel.Velden[(int)DhDbTabelDeelobjectRelatie.DeelobjectId];
				DhDbTabel XboTabel = DataModelTabellen[(int)DhDbTabellen.AlgObject];
				DhDbVeld XboIdVeld = XboTabel.Velden[(int)DhDbTabelAlgObject.Id];
				DhDbVeld XboBasisPartField = XboTabel.Velden[3];
				SqlDorTabel += "," + XboTabel.Naam + " AS AO"
					+ " WHERE AO." + XboIdVeld.Naam + "=DOR." + DorDoIdVeld.Naam
					+ " AND AO." + XboBasisPartField.Naam + "=" + MemDbpManager.HPidStr;
			}

			// The count fixes both the dictionary capacity and the exact number of rows the read
			// loop may accept.
			Command.CommandText = "SELECT COUNT(*)" + SqlDorTabel + ";";
			Command.CommandType = CommandType.Text;
			int Cnt = DB.QueryLeesScalarInt(Command);

			// Init asserts the set was not initialised yet, so a second load without Reset trips
			// the assertion.
			Init(Cnt);

			// The item-relation set is initialised here with the estimate, because its records are
			// created while relations are read.
			MemDbpManager.DeelobjectItemRelatieSet.Init(TeReserverenDeelobjectItemRelaties);
			// Progress is recorded every BlokGrootte records; BlokTeller holds the next record
			// number at which to record it.
			int BlokGrootte = DhDbMemDbpManager.BepaalTraceStapVolume(Cnt);
			int BlokTeller = BlokGrootte;

			int RecTel = 0;


			int AantDorVelden;
			// Both branches read three columns. Multi-partition needs the join query; otherwise
			// TableDirect opens the table itself without SQL text.
			if (IsMultiPartitieDb) 
			{
				AantDorVelden = 3;
				Command.CommandText = "SELECT DOR.*" + SqlDorTabel + ";";
				Command.CommandType = CommandType.Text;
			}
			else 
			{
				AantDorVelden = 3;
				Command.CommandText = DorTabel.Naam;
				Command.CommandType = CommandType.TableDirect;
			}

			SqlCeResultSet ReadDor = null;
			// One value array is reused for every row; VoegToe builds its record from the values
			// the array holds at that moment.
			object[] ArrDOR = new object[AantDorVelden];
			try 
			{
				ReadDor = Command.ExecuteResultSet(ResultSetOptions.None);
				while(ReadDor.Read())
				{
					RecTel++;
					// A row beyond the counted total stops reading with RecTel equal to Cnt+1,
					// which the check after the loop turns into a fatal exception.
					if (RecTel > Cnt) break;
					ReadDor.GetValues(ArrDOR);
					DhDbDeelobjectRelatieRec DoRRec = this.VoegToe(ArrDOR);
					// The item-relation set's reusable key object is refilled per row to look up
					// the (bouwobject, item) pair without allocating a new key.
					DhDbDeelobjectItemRelatieKeyRec DoiRKeyRec = MemDbpManager.DeelobjectItemRelatieSet.DoirKeyRecREUSE;
					DoiRKeyRec.Vul(DoRRec.BouwobjectId, DoRRec.DeelobjectItemId);
					DhDbDeelobjectItemRelatieRec DoiRRec;
					MemDbpManager.DeelobjectItemRelatieSet.DHash.TryGetValue(DoiRKeyRec, out DoiRRec);
					// First relation for this pair: the bouwobject and the item must already be
					// loaded, and a new item relation is created from them.
					if (DoiRRec == null) 
					{
						DhDbAlgObjectRec AoRec;
						MemDbpManager.AlgObjectSet.DHash.TryGetValue(DoRRec.BouwobjectId, out AoRec);
						DhDbLog.LogAssert(AoRec != null, "MDBDORST_LSTABSSC_NOXBO");

						DhDbItemRec DoItemRec;
						MemDbpManager.ItemSet.DHash.TryGetValue(DoRRec.DeelobjectItemId, out DoItemRec);
						DhDbLog.LogAssert(DoItemRec != null, "MDBDORST_LSTABSSC_NOITEM");

						DoiRRec = MemDbpManager.DeelobjectItemRelatieSet.VoegToe(AoRec, DoItemRec);
					}
					// Appends the relation to the item relation's member row and stores owner and
					// position in the relation's owner reference, which sorting, removal and
					// merging read back later.
					DoiRRec.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
						ref DoRRec.QDeelobjectItemRelatieOwnerRef, DoiRRec, DoRRec, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);

					if (RecTel == BlokTeller) 
					{
						TijdStats.Add("DeelobjectRelatie", RecTel);
						BlokTeller += BlokGrootte;
					}
				}
				TijdStats.Add("DeelobjectRelatie", RecTel);
			} 
			catch (Exception e)
			{
				// Any exception raised while reading is wrapped as a fatal DhDbException; the
				// finally block closes and disposes the result set in every case.
				throw new DhDbException("MDBDORST_LSTABSSC_RESSETERR", DhDbLogSeverity.Fatal, DbTagDefault + " Inlezen DeelobjectRelaties faalt", e);
			} 
			finally 
			{ 
				if (ReadDor != null) 
				{ 
					ReadDor.Close(); 
					ReadDor.Dispose(); 
				} 
			}

			// The real item-relation count is compared with the estimate only to warn; a count
			// outside AantRelatiesVulLo..AantRelatiesVulHi does not stop the load.
			int AantDoiR = MemDbpManager.DeelobjectItemRelatieSet.DHash.Count;
			if (AantDoiR > AantRelatiesVulHi) 
			{
				DhDbLog.LogWarning("MDBDORST_LSTABSSC_DOIRVULHI", DhDbLogSeverity.Warning, 
					DbTagDefault + " #DOIR=" + AantDoiR.ToString() + " groter dan bovengrens=" + AantRelatiesVulHi
					+ " bij #XBO=" + AantXbo); 
			}
			else if (AantDoiR < AantRelatiesVulLo) 
			{
				DhDbLog.LogWarning("MDBDORST_LSTABSSC_DOIRVULLO", DhDbLogSeverity.Warning, 
					DbTagDefault + " #DOIR=" + AantDoiR.ToString() + " kleiner dan ondergrens=" + AantRelatiesVulLo
					+ " bij #XBO=" + AantXbo); 
			}

			// A mismatch with the counted total is fatal in both directions and is checked after
			// the warnings.
			if (RecTel < Cnt) 
			{
				throw new DhDbException("MDBDORST_LSTABSSC_RECOP", DhDbLogSeverity.Fatal, 
					DbTagDefault + " Te weinig DeelobjectRelatie-records gelezen: " + RecTel + " ipv " + Cnt); 
			}
			if (RecTel > Cnt) 
			{
				throw new DhDbException("MDBDORST_LSTABSSC_RECMEER", DhDbLogSeverity.Fatal, 
					DbTagDefault + " Te veel DeelobjectRelatie-records gelezen: meer dan " + Cnt); 
			}

			// Unless the caller says the table was read in sorted order, the members of each item
			// relation are sorted and renumbered here, before KrimpDorSets.
			if (!LeesTabellenOnGesorteerdIn) 
			{
				// sorteer DORs per DOIR
				this.SorteerDorsPerDoirInAlgObject();
			}

			MemDbpManager.DeelobjectItemRelatieSet.KrimpDorSets(MemDbpManager);
			// Average number of item relations per counted object, used only in the trace text.
			// With zero objects this floating-point division gives NaN or infinity rather than an
			// exception.
			double DoiRPerXbo = ((double)AantDoiR) / AantXbo;
			DhDbLog.LogTrace("MDBDORST_LSTABSSCE_EIND", DhDbLogSeverity.Trace, 
				DbTagDefault + " Klaar met vullen Memory-Database met DeelobjectRelatie-records: " 
				+ Cnt + ", #DeelobjectItemRelatie-records=" + AantDoiR + ", DoirPerXBoFactor=" + DoiRPerXbo); 
		}

		/// <summary>
		/// Sorts the member row of every item relation with DhDbCompareDorRecsOpDoId and renumbers
		/// the owner references. Item relations are reached via type, then class-and-type links,
		/// then object queues, then each object's item-relation row.
		/// </summary>
		void SorteerDorsPerDoirInAlgObject()
		{
			var CompareDorRecsOpDoId = new DhDbCompareDorRecsOpDoId();
			DhDbAlgObjectTypeRec[] AoArr = MemDbpManager.AlgObjectTypeSet.Verzameling;
			for (int AoVerzIx = 1; AoVerzIx <= DhDbAlgObjectTypeSet.VERZAMELING_MAX_INDEX; AoVerzIx++)
			{
				DhDbAlgObjectTypeRec AlgObjectTypeRec = AoArr[AoVerzIx];
				if (!AlgObjectTypeRec.KanDeelobjectItemRelatiesHebben)
				{ continue; }

				for (int RelIx = 0; RelIx < AlgObjectTypeRec.RelatieAoType2KlasseEnAoType.Length; RelIx++)
				{
					DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = AlgObjectTypeRec.RelatieAoType2KlasseEnAoType[RelIx];
					if (KlasseEnAoTypeRec.QOmvatAlgObjecten == null)
					{ continue; }

					// QOmvatAlgObjecten is a circular queue with a head item: the walk starts at
					// the head's Next and stops when it is back at QHead.
					for (DhDbQueueItem xbo_qitem = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; xbo_qitem != xbo_qitem.QHead; xbo_qitem = xbo_qitem.Next)
					{
						var XboRec = (DhDbAlgObjectRec)xbo_qitem.Data;
						// Objects without a row, or with zero item relations, are skipped; single
						// slots in a row can also be null.
						if (XboRec.DeelobjectItemRelatieRow == null || XboRec.AantalDeelobjectItemRelaties == 0)
						{ continue; }
						for (int DoiRIx = 0; DoiRIx < XboRec.DeelobjectItemRelatieRow.Length; DoiRIx++)
						{
							DhDbDeelobjectItemRelatieRec DoiRRec = XboRec.DeelobjectItemRelatieRow[DoiRIx];
							if (DoiRRec == null)
							{ continue; }
							// Only the first Count entries are sorted, since entries beyond Count
							// are not members of the set.
							Array.Sort(DoiRRec.QDeelobjectRelatieMemberSet.MemberRow, 0, DoiRRec.QDeelobjectRelatieMemberSet.Count, CompareDorRecsOpDoId);
							// After sorting, each relation's owner reference must hold its new
							// slot; otherwise IndexNr would still point at its slot from insertion
							// order.
							for (int DorIx = 0; DorIx < DoiRRec.QDeelobjectRelatieMemberSet.Count; DorIx++)
							{
								((DhDbDeelobjectRelatieRec)DoiRRec.QDeelobjectRelatieMemberSet.MemberRow[DorIx]).QDeelobjectItemRelatieOwnerRef.IndexNr = DorIx;
							}
						}
					}
				}
			}
		}

		/*REC
        # Inline's
        */
		private static int CompareDoirQItemsOpItemNr(DhDbQueueItem QI1, DhDbQueueItem QI2)
		{
			// Orders two queue items holding item relations by the DotInBotItemIdVolgNr of the
			// base record of their items' classes.
			var DoiRRec1 = (DhDbDeelobjectItemRelatieRec)QI1.Data;
			var DoiRRec2 = (DhDbDeelobjectItemRelatieRec)QI2.Data;
			DhDbItemRec DoiRItemRec1 = DoiRRec1.HoortBijItem;
			DhDbItemRec DoiRItemRec2 = DoiRRec2.HoortBijItem;
			DhDbKlasseRec DoiRDoTRec1 = DoiRItemRec1.HoortBijKlasse;
			DhDbKlasseRec DoiRDoTRec2 = DoiRItemRec2.HoortBijKlasse;
			return DoiRDoTRec1.KlasseBasisRec.DotInBotItemIdVolgNr.CompareTo(DoiRDoTRec2.KlasseBasisRec.DotInBotItemIdVolgNr);
		}

		private static int CompareDorQItemsOpDoId(DhDbQueueItem QI1, DhDbQueueItem QI2)
		{
			// Orders two queue items holding relations by the Id of the object stored as Data of
			// the queue head that each relation was added to in VulDeelobjectRef.
			var DoRefRRec1 = (DhDbDeelobjectRelatieRec)QI1.Data;
			var DoRefRRec2 = (DhDbDeelobjectRelatieRec)QI2.Data;
			DhDbAlgObjectRec DoRAoRec1 = (DhDbAlgObjectRec)(DoRefRRec1.QHoortBijDeelobject.QHead.Data);
			DhDbAlgObjectRec DoRAoRec2 = (DhDbAlgObjectRec)(DoRefRRec2.QHoortBijDeelobject.QHead.Data);
			return DoRAoRec1.Id.CompareTo(DoRAoRec2.Id);
		}

		/*DOC
        # Initialisatie/Reset
        */
		internal void Init(int AantDeelobjectRelaties)
		{
			// Capacity is the expected number of relations, so the dictionary does not grow while
			// loading; a second Init without Reset trips the assertion.
			DhDbLog.LogAssert(!Geinitialiseerd, "MDBDORST_INIT_ALINIT");
			DHash = new Dictionary<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec>(AantDeelobjectRelaties);
			Geinitialiseerd = true;
		}

		internal void Reset()
		{
			// Drops the dictionary so its records are no longer reachable from this set, and
			// allows Init to run again.
			DHash = null;
			Geinitialiseerd = false;
		}

		internal DhDbDeelobjectRelatieRec VoegToe(object[] Velden)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_VOTO1_NOINIT");
			// The record is built from one row's raw column values and serves as its own key;
			// Dictionary.Add throws ArgumentException when that key is already present.
			DhDbDeelobjectRelatieRec DorRec = new DhDbDeelobjectRelatieRec(Velden, MemDbpManager);
			this.DHash.Add(DorRec, DorRec);
			return DorRec;
		}

		/*DOC #BinLees
        Lees de records in vanaf de beginBINpartitiefile: DeelobjectRelatieRecords.
        */
		internal void BinRead(BinaryReader BinR, DhDbDeelobjectItemRelatieRec DoirRec, bool NaarMemDb, DhDbMemDbpManager MemDbpManager)
		{
			DhDbLog.LogAssert(this.Geinitialiseerd, "MDBDORST_BINREA_NOINIT");

			// Reads the relation count for one item relation and preallocates its member row for
			// that many entries before the records follow in the stream.
			uint AantDor = DhDbFiler.BinFileReadAantal(BinR);
			DoirRec.QDeelobjectRelatieMemberSet.Alloceer1OpNOp1Relatie(AantDor, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
			for (uint DorTel=1; DorTel <= AantDor; DorTel++) 
			{
				// Every record is constructed from the reader so the stream advances; when
				// NaarMemDb is false, the record is simply not added to DHash.
				var DoRRec = new DhDbDeelobjectRelatieRec(BinR, DoirRec, NaarMemDb, null, MemDbpManager);
				if (NaarMemDb) 
				{
					this.DHash.Add(DoRRec, DoRRec);
				}
			}
		}
		
		internal void VoegToeDoorUser(DhDbDeelobjectRelatie DoRel) 
		{
			// Logs at the level held in the shared static
			// AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser. The next line sets that static to
			// Trace, so later calls log at Trace until it is changed again; the other user methods
			// follow the same pattern.
			DhDbLog.LogTrace("MDBDORST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, 
				DbTagMuteer + " VoegToe DeelobjectRelatie " + DoRel.BouwobjectId.ToString() + "|" + DoRel.DeelobjectItemId.ToString() + "|" + DoRel.DeelobjectId.ToString()); 
			AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
        
			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_VOTOUS_NOINIT");
				
			// vul DeelobjectItemRelatieSet en DeelobjectRelatieSet

			// Bestaat de achterliggende set DeelobjectItemRelatieSet niet, maak deze aan
			DhDbDeelobjectItemRelatieKeyRec DoiRKeyRec = new DhDbDeelobjectItemRelatieKeyRec(DoRel.BouwobjectId, DoRel.DeelobjectItemId);
			DhDbDeelobjectItemRelatieRec DoiRRec;
			// Looks up the item relation for (bouwobject, item); unlike loading, a fresh key
			// object is built here.
			MemDbpManager.DeelobjectItemRelatieSet.DHash.TryGetValue(DoiRKeyRec, out DoiRRec);
			// No item relation yet: one is created from the ids and registered in the
			// item-relation set before the relation is attached to it.
			if (DoiRRec == null) 
			{
				DoiRRec = new DhDbDeelobjectItemRelatieRec(DoRel.BouwobjectId, DoRel.DeelobjectItemId, MemDbpManager);

				MemDbpManager.DeelobjectItemRelatieSet.DHash.Add(DoiRRec, DoiRRec);
			}
			// maak DoR-rec, relateer aan DoI-rec
			DhDbDeelobjectRelatieRec DorNieuw = new DhDbDeelobjectRelatieRec(DoRel, DoiRRec, MemDbpManager);

			// A duplicate key makes Dictionary.Add throw; VerifieerVoegToeDoorUser checks the same
			// three-part key beforehand.
			this.DHash.Add(DorNieuw/*keyobject*/, DorNieuw/*DorRec*/);

			// The bouwobject's relations changed, so it is marked for re-evaluation in the filter
			// match administration where needed.
			DoiRRec.HoortBijBouwobject.ZetZonodigAlsTeEvaluerenInFilterMatchAdmin(MemDbpManager);
		}


		internal void VulDeelobjectRef()
		{
			// Needs AlgObjectSet to be loaded, since every relation's DeelobjectId must resolve to
			// an object there.
			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_VULDO_NOINIT");
			int DoRefCnt = 0;

			// relateer _elk_ aan bijbehorend deelobject
			foreach (KeyValuePair<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec> DoRKeyEnRec in this.DHash) 
			{
				DhDbDeelobjectRelatieRec DoRRec = DoRKeyEnRec.Value;

				DhDbAlgObjectRec DoRec;
				MemDbpManager.AlgObjectSet.DHash.TryGetValue(DoRRec.DeelobjectId, out DoRec);
				DhDbLog.LogAssert(DoRec != null, "MDBDORST_VULDO_NOTEXST");

				
				// Adds the relation to the deelobject's queue and keeps the returned queue item.
				// LeesLijstDoorUser walks that queue when a deelobject is given, and
				// CompareDorQItemsOpDoId follows the stored item back to the deelobject.
				DoRRec.QHoortBijDeelobject = DoRec.QOmvatDeelobjectRelaties.VoegAanQToe(DoRRec);
				DoRefCnt++;
			}
			DhDbLog.LogTrace("MDBDORST_VULDO_NDOREF", DhDbLogSeverity.Engine, 
				DbTagDefault + " Deelobject-referenties voor tabel DeelobjectRelatie (#" + DHash.Count + ") gemaakt: " 
				+ DoRefCnt);
		}

		/// <summary>
		/// Validates a user add without changing anything and throws DhDbException at the first
		/// failed rule. The order is: unique key; bouwobject exists and can own item relations;
		/// deelobject exists and can have relations; item exists and is a deelobject item; item and
		/// class point at each other; and, unless StaInstantieDorToe is set, the bouwobject is not
		/// an instance.
		/// </summary>
		internal void VerifieerVoegToeDoorUser(DhDbDeelobjectRelatie DoObjRel, bool StaInstantieDorToe, bool GerelateerdeObjectenMoetenBestaan) 
		{
			string DorStr = DoObjRel.BouwobjectId.ToString() + "|" + DoObjRel.DeelobjectItemId.ToString() + "|" + DoObjRel.DeelobjectId.ToString();
			DhDbLog.LogTrace("MDBDORST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, 
				DbTagMuteer + " Verificatie VoegToe DeelobjectRelatie " + DorStr);  
			AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_VVOTOUS_NOINIT");

			DhDbDeelobjectRelatieKeyRec DorKeyRec = new DhDbDeelobjectRelatieKeyRec(DoObjRel.BouwobjectId, DoObjRel.DeelobjectItemId, DoObjRel.DeelobjectId);
			if (DHash.ContainsKey(DorKeyRec)) 
			{
				throw new DhDbException("MDBDORST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Error, 
					DbTagMuteer + " Id van toe te voegen DeelobjectRelatie bestaat al: " + DorStr); 
			}

			// With GerelateerdeObjectenMoetenBestaan false, only key uniqueness is checked.
			if (!GerelateerdeObjectenMoetenBestaan) 
			{
				return;
			}

			DhDbAlgObjectRec XboRec;
			MemDbpManager.AlgObjectSet.DHash.TryGetValue(DoObjRel.BouwobjectId, out XboRec);
			if (XboRec == null) 
			{
				throw new DhDbException("MDBDORST_VVOTOUS_NOAOBJ1", DhDbLogSeverity.Error, 
					DbTagMuteer + " AlgObjectId (bouwobject) van toe te voegen DeelobjectRelatie bestaat niet: " + DoObjRel.BouwobjectId); 
			}
			else if (!XboRec.KanDeelobjectItemRelatiesHebben())
			{
				throw new DhDbException("MDBDORST_VVOTOUS_AOBJTP1", DhDbLogSeverity.Error, 
					DbTagMuteer + " AlgObject (bouwobject) van toe te voegen DeelobjectRelatie heeft verkeerd type: " + XboRec.AlgObjectType); 
			}

			DhDbAlgObjectRec DoRec;
			MemDbpManager.AlgObjectSet.DHash.TryGetValue(DoObjRel.DeelobjectId, out DoRec);
			if (DoRec == null) 
			{
				throw new DhDbException("MDBDORST_VVOTOUS_NOAOBJ2", DhDbLogSeverity.Error, 
					DbTagMuteer + " AlgObjectId (deelobject) van toe te voegen DeelobjectRelatie bestaat niet: " + DoObjRel.DeelobjectId); 
			}
			else if (!DoRec.KanDeelobjectRelatiesHebben())
			{
				throw new DhDbException("MDBDORST_VVOTOUS_AOBJTP2", DhDbLogSeverity.Error, 
					DbTagMuteer + " AlgObject (deelobject) van toe te voegen DeelobjectRelatie heeft verkeerd type: " + DoRec.AlgObjectType); 
			}

			DhDbItemRec DoItemRec;
			MemDbpManager.ItemSet.DHash.TryGetValue(DoObjRel.DeelobjectItemId, out DoItemRec);
			if (DoItemRec == null) 
			{
				throw new DhDbException("MDBDORST_VVOTOUS_NOITEM", DhDbLogSeverity.Error, 
					DbTagMuteer + " Item van toe te voegen DeelobjectRelatie bestaat niet: " + DoObjRel.DeelobjectItemId); 
			}
			else if (DoItemRec.ItemType != DhDbItemType.Deelobject)
			{
				throw new DhDbException("MDBDORST_VVOTOUS_ITEMTP", DhDbLogSeverity.Error, 
					DbTagMuteer + " Item van toe te voegen DeelobjectRelatie heeft verkeerd type: " + DoItemRec.ItemType); 
			}

			DhDbKlasseRec DoKlasseRec = DoRec.GeefKlasseRec();
			// The coupling must hold both ways: the item's class is the deelobject's class, and
			// that class's DeelobjectItem is this item. If neither side is set, the else branch
			// throws; each one-sided or mismatched link throws its own code.
			if (DoItemRec.HoortBijKlasse != null || DoKlasseRec.DeelobjectItem != null) 
			{
				if (DoItemRec.HoortBijKlasse == null) 
				{
					throw new DhDbException("MDBDORST_VVOTOUS_ITMDOTKOP1", DhDbLogSeverity.Error, 
						DbTagMuteer + " Item van toe te voegen DeelobjectRelatie is niet aan DeelobjectType gekoppeld: "
						+ "DOT=" + DoKlasseRec.KlasseBasisRec.Id + " ITEM=" + DoItemRec.Id); 
				}
				else if (DoItemRec.HoortBijKlasse != DoKlasseRec) 
				{
					throw new DhDbException("MDBDORST_VVOTOUS_ITMDOTKOP2", DhDbLogSeverity.Error, 
						DbTagMuteer + " Item van toe te voegen DeelobjectRelatie is aan ander DeelobjectType gekoppeld: "
						+ "DOT=" + DoItemRec.HoortBijKlasse.KlasseBasisRec.Id + " ipv " + DoKlasseRec.KlasseBasisRec.Id
						+ " ITEM=" + DoItemRec.Id); 
				}
				else if (DoKlasseRec.DeelobjectItem == null) 
				{
					string ToelichtDo = DoRec.MaakAlgObjStrMetType();
					string ToelichtXbo = XboRec.MaakAlgObjStrMetType();
					string ToelichtItem = DoItemRec.MaakItemStr();
					throw new DhDbException("MDBDORST_VVOTOUS_DOTITMKOP1", DhDbLogSeverity.Error, 
						DbTagMuteer + " DeelobjectType van Deelobject van toe te voegen DeelobjectRelatie is niet aan Item gekoppeld: "
						+ "DOT=" + DoKlasseRec.KlasseBasisRec.Id + " " + DoKlasseRec.KlasseBasisRec.NaamAfkorting
						+ " ITEM=" + DoItemRec.Id + ToelichtItem + " BO=" + ToelichtXbo + " Do=" + ToelichtDo); 
				}
				else if (DoKlasseRec.DeelobjectItem != DoItemRec) 
				{
					throw new DhDbException("MDBDORST_VVOTOUS_DOTITMKOP2", DhDbLogSeverity.Error, 
						DbTagMuteer + " DeelobjectType van Deelobject van toe te voegen DeelobjectRelatie is aan ander Item gekoppeld: "
						+ "ITEM=" + DoKlasseRec.DeelobjectItem.Id + " ipv " + DoItemRec.Id
						+ " DOT=" + DoKlasseRec.KlasseBasisRec.Id); 
				}
			}
			else 
			{
				throw new DhDbException("MDBDORST_VVOTOUS_DOTITMNOTKOP", DhDbLogSeverity.Error, 
					DbTagMuteer + " DeelobjectType van Deelobject van toe te voegen DeelobjectRelatie en Item zijn niet gekoppeld: "
					+ "ITEM=" + DoItemRec.Id + " DOT=" + DoKlasseRec.KlasseBasisRec.Id);
			}

			// Instance bouwobjects (definition or placement) may only receive relations when
			// StaInstantieDorToe is set. In coulant mode the violation is only logged and the
			// method returns.
			if (!StaInstantieDorToe) 
			{
				if (XboRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject ||
					XboRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject) 
				{
					string ToelichtXbo = XboRec.MaakAlgObjStrMetType();
					string Toelichting = DbTagMuteer + " DeelobjectRelatie " + DorStr
						+ " hoort bij een instantie: " + ToelichtXbo;
					if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
					{
						DhDbLog.LogError("MDBDORST_VVOTOUS_INSTDOR1", DhDbLogSeverity.Information, Toelichting);
						return;
					}
					else
					{
						throw new DhDbException("MDBDORST_VVOTOUS_INSTDOR2", DhDbLogSeverity.Error, Toelichting);
					}
				}
			}
		}

		/// <summary>
		/// Existence is answered from DHash only; InAlternatiefNivo is always False here.
		/// </summary>
		internal DhDbLocatieInfo BestaatDoorUser(System.Guid BouwobjectId, System.Guid DeelobjectItemId, System.Guid DeelobjectId)
		{
			DhDbLog.LogTrace("MDBDORST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, 
				DbTagLees + " Bestaat DeelobjectRelatie " 
				+ BouwobjectId.ToString() + "|" + DeelobjectItemId.ToString() + "|" + DeelobjectId.ToString());  
			DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;
        
			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_BESTUS_NOINIT");
			DhDbDeelobjectRelatieKeyRec DorKeyRec = new DhDbDeelobjectRelatieKeyRec(BouwobjectId, DeelobjectItemId, DeelobjectId);
			DhDbLocatieInfo LocatieInfo = new DhDbLocatieInfo();
			LocatieInfo.InDefaultNivo = this.DHash.ContainsKey(DorKeyRec);
			LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return LocatieInfo;
		}

		/// <summary>
		/// An id equal to WildCardGuid means any value. Each of the eight combinations takes a path
		/// through the linked sets; only the all-wildcard case walks DHash.
		/// </summary>
		internal List<DhDbInfoDeelobjectRelatie> LeesLijstDoorUser(System.Guid BouwobjectId, System.Guid DeelobjectItemId, System.Guid DeelobjectId)
		{
			DhDbLog.LogTrace("MDBDORST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser, 
				DbTagLees + " LeesLijst DeelobjectRelatie: par=" + BouwobjectId.ToString() 
				+ "|" + DeelobjectItemId.ToString() + "|" + DeelobjectId.ToString()); 
			AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_LELYUS_NOINIT");
			bool XboGekozen = (BouwobjectId != DhDbDataManager.WildCardGuid);
			bool ItemGekozen = (DeelobjectItemId != DhDbDataManager.WildCardGuid);
			bool DoGekozen = (DeelobjectId != DhDbDataManager.WildCardGuid);

			List<DhDbInfoDeelobjectRelatie> DhDbInfoDoRelList;
			if (XboGekozen) 
			{
				if (ItemGekozen) 
				{
					// All three ids given: one direct key lookup, so at most one result.
					if (DoGekozen) 
					{
						DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>(1);
						var DoRKeyRec = new DhDbDeelobjectRelatieKeyRec(BouwobjectId, DeelobjectItemId, DeelobjectId);
						DhDbDeelobjectRelatieRec DoRRec;
						DHash.TryGetValue(DoRKeyRec, out DoRRec);
						if (DoRRec != null) 
						{
							DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DoRRec);
							DhDbInfoDoRelList.Add(DoRInfo);
						}
					}
					else 
					{
						// Bouwobject and item given: the members of that one item relation, in
						// member-row order.
						DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
						var DoiRKeyRec = new DhDbDeelobjectItemRelatieKeyRec(BouwobjectId, DeelobjectItemId);
						DhDbDeelobjectItemRelatieRec DoiRRec;
						MemDbpManager.DeelobjectItemRelatieSet.DHash.TryGetValue(DoiRKeyRec, out DoiRRec);
						if (DoiRRec != null) 
						{
							for (int DorIx = 0; DorIx < DoiRRec.QDeelobjectRelatieMemberSet.Count; DorIx++)
							{
								DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel((DhDbDeelobjectRelatieRec)DoiRRec.QDeelobjectRelatieMemberSet.MemberRow[DorIx]);
								DhDbInfoDoRelList.Add(DoRInfo);
							}
						}
					}
				}
				else // geen Item gekozen
				{
					// Bouwobject and deelobject given: the deelobject's class decides the path.
					if (DoGekozen) 
					{
						DhDbAlgObjectRec DoRec;
						MemDbpManager.AlgObjectSet.DHash.TryGetValue(DeelobjectId, out DoRec);
						DhDbKlasseRec DoTRec = (DoRec == null) ? null : DoRec.GeefKlasseRec();
						// A missing deelobject, or a class that is not a deelobject class, gives
						// an empty list.
						if (DoTRec == null || DoTRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Deelobject) 
						{
							DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>(1);
						}
						else 
						{
							// The class has a fixed item, so the full key is known. For bouwobject
							// B and deelobject D whose class item is I, one lookup of key (B, I,
							// D) follows.
							DhDbItemRec DotItemRec = DoTRec.DeelobjectItem; 
							if (DotItemRec != null) 
							{
								DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>(1);
								var DoRKeyRec = new DhDbDeelobjectRelatieKeyRec(BouwobjectId, DotItemRec.Id, DeelobjectId);
								DhDbDeelobjectRelatieRec DoRRec;
								DHash.TryGetValue(DoRKeyRec, out DoRRec);
								if (DoRRec != null) 
								{
									DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DoRRec);
									DhDbInfoDoRelList.Add(DoRInfo);
								}
							}
							else // geen Item gekozen en DoT heeft geen Item
							{
								// The class has no item: every item relation of the bouwobject is
								// scanned, keeping members whose DeelobjectId matches.
								DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
								DhDbAlgObjectRec XboRec;
								MemDbpManager.AlgObjectSet.DHash.TryGetValue(BouwobjectId, out XboRec);
								if (XboRec != null && XboRec.KanDeelobjectItemRelatiesHebben()) 
								{
									for (int DoiRIx = 0; DoiRIx < XboRec.DeelobjectItemRelatieRow.Length; DoiRIx++)
									{
										DhDbDeelobjectItemRelatieRec DoiRRec = XboRec.DeelobjectItemRelatieRow[DoiRIx];
										if (DoiRRec != null)
										{
											for (int DorIx = 0; DorIx < DoiRRec.QDeelobjectRelatieMemberSet.Count; DorIx++)
											{
												DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec)DoiRRec.QDeelobjectRelatieMemberSet.MemberRow[DorIx];
												if (DorRec.DeelobjectId != DeelobjectId) {continue;}
												DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DorRec);
												DhDbInfoDoRelList.Add(DoRInfo);
											}
										}
									}
								}
							}
						}
					}
					else // geen Item en Do gekozen
					{
						// Only the bouwobject given: every member of every non-null item relation
						// of that bouwobject.
						DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
						DhDbAlgObjectRec XboRec;
						MemDbpManager.AlgObjectSet.DHash.TryGetValue(BouwobjectId, out XboRec);
						if (XboRec != null && XboRec.KanDeelobjectItemRelatiesHebben()) 
						{
							for (int DoiRIx = 0; DoiRIx < XboRec.DeelobjectItemRelatieRow.Length; DoiRIx++)
							{
								DhDbDeelobjectItemRelatieRec DoiRRec = XboRec.DeelobjectItemRelatieRow[DoiRIx];
								if (DoiRRec != null)
								{
									for (int DorIx = 0; DorIx < DoiRRec.QDeelobjectRelatieMemberSet.Count; DorIx++)
									{
										DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel((DhDbDeelobjectRelatieRec)DoiRRec.QDeelobjectRelatieMemberSet.MemberRow[DorIx]);
										DhDbInfoDoRelList.Add(DoRInfo);
									}
								}
							}
						}
					}
				}
			}
			else if (ItemGekozen) 
			{
				if (DoGekozen) 
				{
					// Item and deelobject given: walks the deelobject's own relation queue,
					// keeping entries with this item. The walk is skipped when the class is tied
					// to a different item.
					DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
					DhDbAlgObjectRec DoRec;
					MemDbpManager.AlgObjectSet.DHash.TryGetValue(DeelobjectId, out DoRec);
					if (DoRec != null && DoRec.KanDeelobjectRelatiesHebben()) 
					{
						DhDbKlasseRec DoTRec = DoRec.GeefKlasseRec();
						if (DoTRec.DeelobjectItem == null || DoTRec.DeelobjectItem.Id == DeelobjectItemId) 
						{
							for (DhDbQueueItem q_item = DoRec.QOmvatDeelobjectRelaties.Next; q_item != q_item.QHead; q_item = q_item.Next) 
							{
								DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec)q_item.Data;
								if (DorRec.DeelobjectItemId != DeelobjectItemId) {continue;}
								DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DorRec);
								DhDbInfoDoRelList.Add(DoRInfo);
							}
						}
					}
				}
				else 
				{
					// Only the item given: the objects of the item's class are reached through its
					// class-and-type links, and from each object that can have relations, those
					// with this item are collected.
					DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
					DhDbItemRec DotItemRec;
					MemDbpManager.ItemSet.DHash.TryGetValue(DeelobjectItemId, out DotItemRec);
					if (DotItemRec != null && DotItemRec.ItemType == DhDbItemType.Deelobject) 
					{
						DhDbKlasseRec DoTRec = DotItemRec.HoortBijKlasse;
						// The loop below dereferences the class, so a deelobject item is required
						// to belong to one.
						DhDbLog.LogAssert(DoTRec != null, "MDBDORST_LELYUS_NODOTRC");
						for (int RelIx = 0; RelIx < DoTRec.RelatieKlasse2KlasseEnAoType.Length; RelIx++)
						{
							DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = DoTRec.RelatieKlasse2KlasseEnAoType[RelIx];
							if (KlasseEnAoTypeRec.QOmvatAlgObjecten == null) {continue;}
							for (DhDbQueueItem xbo_qitem = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; xbo_qitem != xbo_qitem.QHead; xbo_qitem = xbo_qitem.Next)
							{
								DhDbAlgObjectRec XboRec = (DhDbAlgObjectRec)xbo_qitem.Data;
								if (!XboRec.KanDeelobjectRelatiesHebben()) {continue;}
								for (DhDbQueueItem do_qitem = XboRec.QOmvatDeelobjectRelaties.Next; do_qitem != do_qitem.QHead; do_qitem = do_qitem.Next)
								{
									DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec)do_qitem.Data;
									if (DorRec.DeelobjectItemId != DeelobjectItemId) {continue;}
									DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DorRec);
									DhDbInfoDoRelList.Add(DoRInfo);
								}
							}
						}
					}
				}
			}
			else if (DoGekozen) 
			{
				// Only the deelobject given: every relation in its queue.
				DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>();
				DhDbAlgObjectRec DoRec;
				MemDbpManager.AlgObjectSet.DHash.TryGetValue(DeelobjectId, out DoRec);
				if (DoRec != null && DoRec.KanDeelobjectRelatiesHebben()) 
				{
					for (DhDbQueueItem q_item = DoRec.QOmvatDeelobjectRelaties.Next; q_item != q_item.QHead; q_item = q_item.Next) 
					{
						DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec)q_item.Data;
						DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DorRec);
						DhDbInfoDoRelList.Add(DoRInfo);
					}
				}
			}
			else 
			{
				// Nothing given: every relation in the set, with capacity DHash.Count.
				DhDbInfoDoRelList = new List<DhDbInfoDeelobjectRelatie>(DHash.Count);
				foreach (KeyValuePair<DhDbDeelobjectRelatieKeyRec, DhDbDeelobjectRelatieRec> DorKeyEnRec in this.DHash) 
				{
					DhDbInfoDeelobjectRelatie DoRInfo = DoRelRec2InfoDoRel(DorKeyEnRec.Value);
					DhDbInfoDoRelList.Add(DoRInfo);
				}
			}
			return DhDbInfoDoRelList;
		}

		/// <summary>
		/// Finds the record to remove and applies the instance rule, then returns the record so the
		/// caller can pass it to VerwijderDoorUser. A missing key throws with UserError severity.
		/// </summary>
		internal DhDbDeelobjectRelatieRec VerifieerVerwijderDoorUser(
			System.Guid BouwobjectId, System.Guid DeelobjectItemId, System.Guid DeelobjectId)
		{
			string DorStr = BouwobjectId.ToString() + "|" + DeelobjectItemId.ToString() + "|" + DeelobjectId.ToString();
			DhDbLog.LogTrace("MDBDORST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, 
				DbTagMuteer + " Verificatie Verwijder DeelobjectRelatie " + DorStr);  
			AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDDOBRST_VVERWUS_NOINIT");
			DhDbDeelobjectRelatieKeyRec DorKeyRec = new DhDbDeelobjectRelatieKeyRec(BouwobjectId, DeelobjectItemId, DeelobjectId);
			DhDbDeelobjectRelatieRec DorRec = null;
			DHash.TryGetValue(DorKeyRec, out DorRec);
			if (DorRec == null) 
			{
				throw new DhDbException("MDDOBRST_VVERWUS_NOTEXIST", DhDbLogSeverity.UserError, DbTagMuteer + " Te verwijderen DeelobjectRelatie bestaat niet: " + DorStr); 
			}

			// The bouwobject is reached through the owning item relation in the owner reference,
			// not by a lookup on BouwobjectId.
			DhDbAlgObjectRec XboRec = ((DhDbDeelobjectItemRelatieRec)DorRec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
			if (XboRec.AlgObjectType == DhDbAlgObjectType.InstantieDefinitieBouwobject ||
				XboRec.AlgObjectType == DhDbAlgObjectType.InstantiePlaatsingBouwobject) 
			{
				string ToelichtXbo = XboRec.MaakAlgObjStrMetType();
				string Toelichting = DbTagMuteer + " DeelobjectRelatie " + BouwobjectId.ToString() + "|" + DeelobjectItemId.ToString() + "|" + DeelobjectId.ToString()
					+ " hoort bij een instantie: " + ToelichtXbo;
				// In coulant mode the violation is only logged and the record is still returned to
				// the caller.
				if (DhDbDataManager.COULANT_MODUS_INSTANTIES_MUTEREN)
				{
					DhDbLog.LogError("MDDOBRST_VVERWUS_INSTDOR1", DhDbLogSeverity.Information, Toelichting);
				}
				else
				{
					throw new DhDbException("MDDOBRST_VVERWUS_INSTDOR2", DhDbLogSeverity.Error, Toelichting);
				}
			}

			return DorRec;
		}

		internal void VerwijderDoorUser(DhDbDeelobjectRelatieRec DoRelRec) 
		{
			DhDbLog.LogTrace("MDBDORST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, 
				DbTagMuteer + " Verwijder DeelobjectRelatie " 
				+ DoRelRec.BouwobjectId.ToString() + "|" + DoRelRec.DeelobjectItemId.ToString() + "|" + DoRelRec.DeelobjectId.ToString()); 
			AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBDORST_VERWUS_NOINIT");

			// Owner and bouwobject are read before Verwijder runs, so they come from the record as
			// it was on entry.
			DhDbDeelobjectItemRelatieRec DoirRec = (DhDbDeelobjectItemRelatieRec)DoRelRec.QDeelobjectItemRelatieOwnerRef.Owner;
			DhDbAlgObjectRec XboRec = DoirRec.HoortBijBouwobject;

			DoRelRec.Verwijder();
			// Removal uses the record itself as the key.
			DHash.Remove(DoRelRec);
			// if DOIR has no DORs, remove DOIR from db
			if (DoirRec.QDeelobjectRelatieMemberSet.Count == 0) 
			{ 
				// An item relation left with zero members is removed as well, both through its own
				// Verwijder and from the item-relation set's dictionary.
				DoirRec.Verwijder(MemDbpManager); 
				MemDbpManager.DeelobjectItemRelatieSet.DHash.Remove(DoirRec);
			}

			// The bouwobject is marked for filter re-evaluation whether or not its item relation
			// was removed.
			XboRec.ZetZonodigAlsTeEvaluerenInFilterMatchAdmin(MemDbpManager);
		}

		private static DhDbInfoDeelobjectRelatie DoRelRec2InfoDoRel(DhDbDeelobjectRelatieRec DoRelRec) 
		{
			// Builds a separate info object holding the three ids; InDefaultNivo is always true
			// here, because only in-memory records are passed in.
			DhDbInfoDeelobjectRelatie DoRInfo = new DhDbInfoDeelobjectRelatie();
			DhDbDeelobjectRelatie DoR = new DhDbDeelobjectRelatie(DoRelRec.BouwobjectId, DoRelRec.DeelobjectItemId, DoRelRec.DeelobjectId);
			DoRInfo.Record = DoR;
			DoRInfo.LocatieInfo = new DhDbLocatieInfo();
			DoRInfo.LocatieInfo.InDefaultNivo = true;
			DoRInfo.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return DoRInfo;
		}

		private static bool DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
		{
			// Matches on the table only; callers add the bouwobject and item id checks.
			return DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectRelatie;
		}

		/// <summary>
		/// Merges delta-file records for one item relation into its member row, consuming records
		/// from BinR until a header belongs to another table, bouwobject or item. Existing records
		/// and delta records are walked side by side by DeelobjectId: earlier existing records are
		/// kept, additions are inserted, and a delete with an equal id drops the existing one.
		/// Example: row [A,C,E] plus an addition D keeps A and C in place, takes E out, appends D,
		/// then re-appends E, giving [A,C,D,E].
		/// </summary>
		internal static void BinVerwerkVerschilFile(System.IO.BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, 
			DhDbDeelobjectItemRelatieRec MoederDoirObject, DhDbMemDbpManager MemDbpManager)
		{
			// The header passed in has already been read; when it is not for this item relation,
			// nothing is consumed.
			bool DfileRecordBehoortBijMij = DeltaFileRecTabelIsFamilie(DFileRecKop) &&
				DFileRecKop.AlgObjectId1 == MoederDoirObject.BouwobjectId &&
				DFileRecKop.ItemId1 == MoederDoirObject.DeelobjectItemId;
			if (!DfileRecordBehoortBijMij)
			{ return; }

			// herbruik array in 1e fase maar index verhogen ipv erin stoppen
			bool StapOverEnHerbruikDorRijArray = false;
			// DorSoFarIx is the row length kept when rebuilding starts; TeHerbruikenDorRow and
			// TeHerbruikenDorIx hold the moved tail and the next entry to take from it. DorRijIx
			// counts consumed original records against DorRijCount. SDorRec is the existing record
			// being compared, held over iterations until it is placed or dropped.
			int DorSoFarIx = 0;
			int TeHerbruikenDorIx = -1;
			DhDbDeelobjectRelatieRec[] TeHerbruikenDorRow = null;
			int DorRijIx = 0;
			int DorRijCount = MoederDoirObject.QDeelobjectRelatieMemberSet.Count;
			DhDbDeelobjectRelatieRec SDorRec = null;

			do 
			{
				bool BestBij = true;
				bool Overslaan = false;
				bool Inserten = false;
				bool GenNoop_DeletenDor = false;

				// bepaal vorige Sdor (SDorRec of DMemDb.Sdor[DorRijIx]) 
				if ((SDorRec == null) && (DorRijIx != DorRijCount))
				{ 
					// After the switch, existing records come from the helper array and each slot
					// is cleared as it is taken; before the switch they are read in place.
					if (StapOverEnHerbruikDorRijArray)
					{ 
						SDorRec = TeHerbruikenDorRow[TeHerbruikenDorIx];
						TeHerbruikenDorRow[TeHerbruikenDorIx] = null; // herbruiken: verwijderen uit hulplijst
						TeHerbruikenDorIx++;
					} 
					else
					{
						SDorRec = (DhDbDeelobjectRelatieRec)MoederDoirObject.QDeelobjectRelatieMemberSet.MemberRow[DorRijIx];
					}
				}


				// No existing record left: the delta record can only be an addition, which is
				// handled as Overslaan.
				if (SDorRec == null)
				{ Overslaan = true; } 
				else 
				{
					// Dif<0: the existing record sorts first and is kept, needing a re-append only
					// after the switch. Dif>0: the delta record sorts first and is read and
					// inserted. Equal: only a delete is valid, and it drops the existing record.
					int Dif = SDorRec.DeelobjectId.CompareTo(DFileRecKop.AlgObjectId2);
					if (Dif < 0)
					{ BestBij = StapOverEnHerbruikDorRijArray; Inserten  = true; } 
					else if (Dif > 0)
					{ Overslaan = true; }
					else if (DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectRelatie &&
						DFileRecKop.Actie == DhDbBinFileActie.Verwijder) 
					{ GenNoop_DeletenDor = true; }
					else 
					{
						DhDbLog.LogAssert(false, "MDBDORST_BINVVF_HIERCHERR"); 
					}
				}

				

				// Every outcome except keeping an existing record before the switch needs the
				// rebuild state.
				if (BestBij) 
				{
					if (!StapOverEnHerbruikDorRijArray) 
					{
						// The switch moves everything after DorRijIx into the helper array and
						// cuts Count to DorRijIx+1, then takes the current record out as well.
						// With [A,C,E] and DorRijIx 2, no tail is moved, E's slot is cleared and
						// Count becomes 2.
						StapOverEnHerbruikDorRijArray = true;
						DorSoFarIx = DorRijIx+1; // soFar: huidige + eventueel bewaard en net deleten
						// When DorRijIx equals DorRijCount this is -1, so no helper array is made
						// and Count is left as is.
						int TeHerbruikenDorCnt = DorRijCount-DorSoFarIx; // any not seen yet, including deleted
						if (TeHerbruikenDorCnt > 0)
						{
							TeHerbruikenDorRow = new DhDbDeelobjectRelatieRec[TeHerbruikenDorCnt];
							for (int RowCopyIx=DorSoFarIx; RowCopyIx<DorRijCount; RowCopyIx++)
							{
								DhDbDeelobjectRelatieRec TeHerDorRec = (DhDbDeelobjectRelatieRec)MoederDoirObject.QDeelobjectRelatieMemberSet.MemberRow[RowCopyIx];
								// Owner references are cleared so that re-adding with
								// Add1OpNOp1Relatie sets a fresh owner and index.
								TeHerDorRec.QDeelobjectItemRelatieOwnerRef.Owner = null;
								TeHerDorRec.QDeelobjectItemRelatieOwnerRef.IndexNr = -1;
								TeHerbruikenDorRow[RowCopyIx-DorSoFarIx] = TeHerDorRec;
								MoederDoirObject.QDeelobjectRelatieMemberSet.MemberRow[RowCopyIx] = null;
							}
							TeHerbruikenDorIx = 0;
							MoederDoirObject.QDeelobjectRelatieMemberSet.Count = DorSoFarIx;
						} 
						if (SDorRec != null) 
						{
							// SDorRec bij het rommelen met de Array rijn vlakke array (en in Qlink?) niet geleakt worden: uitchecken
							SDorRec.QDeelobjectItemRelatieOwnerRef.Owner = null;
							SDorRec.QDeelobjectItemRelatieOwnerRef.IndexNr = -1;
							MoederDoirObject.QDeelobjectRelatieMemberSet.MemberRow[DorRijIx] = null;
							MoederDoirObject.QDeelobjectRelatieMemberSet.Count--;
						}
					}
					bool GenIncDorFile = false;
					if (Inserten)
					{
						// The kept record is re-appended after the earlier ones, and DorRijIx
						// moves to the next original record.
						MoederDoirObject.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
							ref SDorRec.QDeelobjectItemRelatieOwnerRef,
							MoederDoirObject, SDorRec, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
						SDorRec = null;
						DorRijIx++;
					}
					else if (Overslaan)
					{
						// Only additions can sort before the current existing record, so any other
						// table or action trips the assertions.
						DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.DeelobjectRelatie, "MDBDORST_BINVVF_TABERR");
						DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBDORST_BINVVF_ACTERR");
						// The new record is read from BinR using the header and appended, then the
						// next header is read. SDorRec stays for the next comparison.
						DhDbDeelobjectRelatieRec DMDoRec = new DhDbDeelobjectRelatieRec(BinR, null, false, DFileRecKop, MemDbpManager);

						MoederDoirObject.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
							ref DMDoRec.QDeelobjectItemRelatieOwnerRef,
							MoederDoirObject, DMDoRec, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
						DFileRecKop.Read(BinR);
						GenIncDorFile = true;
					}
					else if (GenNoop_DeletenDor)
					{
						// niet verwijderen uit temp-array of uit nieuwe array
						DorRijIx++;
						// The deleted record is not re-added to the row; the next header is read
						// after it.
						SDorRec = null;
						DFileRecKop.Read(BinR);
						GenIncDorFile = true;
					}
					else
					{
						// DM<DF en Attr of Verwijder (beide niet mogelijk) 
						// or DM>DF (ook niet mogelijk) 
						DhDbLog.LogAssert(false, "MDBDORST_BINVVF_NOTWIJZG"); 
					}

					// The next header is checked only after a delta record was consumed; the loop
					// ends at the first header for another table, bouwobject or item.
					if (GenIncDorFile)
					{
						DfileRecordBehoortBijMij = DeltaFileRecTabelIsFamilie(DFileRecKop) &&
							DFileRecKop.AlgObjectId1 == MoederDoirObject.BouwobjectId &&
							DFileRecKop.ItemId1 == MoederDoirObject.DeelobjectItemId;
					}
				}
				else // (!BestBij)
				{
					// Before the switch, a kept record simply stays in its slot and the walk moves
					// on.
					DhDbLog.LogAssert(Inserten, "MDBDORST_BINVVF_NOTUNKOLD"); 
					SDorRec = null;
					DorRijIx++;
				}
			} while (DfileRecordBehoortBijMij);

			// A record still held for comparison when the delta records ran out belongs after the
			// inserted ones.
			if (SDorRec != null)
			{
				MoederDoirObject.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
					ref SDorRec.QDeelobjectItemRelatieOwnerRef,
					MoederDoirObject, SDorRec, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
				SDorRec = null;
			}

			if (TeHerbruikenDorRow != null) 
			{
				// The remaining moved records follow in their original order, completing the
				// rebuilt row.
				for (int rem_ix = TeHerbruikenDorIx; rem_ix < TeHerbruikenDorRow.Length; rem_ix++)
				{
					DhDbDeelobjectRelatieRec TebewaarDorRec = TeHerbruikenDorRow[rem_ix];
					TeHerbruikenDorRow[rem_ix] = null;
					MoederDoirObject.QDeelobjectRelatieMemberSet.Add1OpNOp1Relatie(
						ref TebewaarDorRec.QDeelobjectItemRelatieOwnerRef,
						MoederDoirObject, TebewaarDorRec, MemDbpManager.MemDbpGlobals.DeelobjectRelatieMemberSetResizeInfo);
				}
			}

		}

	}
}
