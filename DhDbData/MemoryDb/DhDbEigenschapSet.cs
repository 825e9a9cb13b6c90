/*
 * Keeps the in-memory set of Eigenschap records, keyed on the pair of AlgObject id and Item id,
 * and serves the add, change, delete, exist and read requests made on it. Records are loaded once
 * after a single Init, either from SQL Server CE through LeesTabelInUitSqlServerCe or from a
 * binary file through BinRead; Reset allows a new load. In ZOEKMODUS many records live only in a
 * bin file, found through a second hash that maps tech ids to file positions. That hash is built
 * with InitialiseerOnzoekbareEigHash, repeated VoegEigAanOnzoekbareEigHashToe and
 * MaakOnzoekbareEigHashAf, or reloaded with BinReadOnzoekbareEigenschappenHash. Verify methods
 * check a change before the matching DoorUser method applies it.
 */
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.Opdrachten;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;

namespace DhDbData.MemoryDb
{
	/// <summary>
	/// De lijst met eigenschapen.
	/// </summary>
	internal class DhDbEigenschapSet
	{
		/// <summary>
		/// Gives access to the neighbouring sets (AlgObjectSet, ItemSet), the mode flags ZOEKMODUS
		/// and BinFileIsOpenModus, and the bin file stream and reader used for disk lookups.
		/// </summary>
		internal DhDbMemDbpManager MemDbpManager;

		// Alle Eigenschapen geïndexeerd op (AlgObjectId,EigenschapItemId).
		internal Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapRec> DHash;

		/// <summary>
		/// Set by Init and cleared by Reset. Init asserts it is false, so Init runs once per load.
		/// VoegToe, BinRead, the mapping methods and most DoorUser methods assert it is true.
		/// </summary>
		private Boolean Geinitialiseerd;

		/// <summary>REUSE_EigenschapsRec ivm performance: hergebruik record dat alleen dient voor het opzoeken van een eigenschapsrec in de dictionary.</summary>
		internal DhDbEigenschapKeyRec EigKeyRecREUSE = new DhDbEigenschapKeyRec();

		/// <summary>
		/// Byte written as the control type of the dynamic hash section;
		/// BinReadDynamischeOnzEigHashControlInfo throws on any other value.
		/// </summary>
		private const Byte DYNAMISCHE_ONZ_EIGS_HASHCONTROL_TYPE = 0;
		/// <summary>
		/// Byte written as the control type of the static hash section;
		/// BinReadStatischeOnzEigHashControlInfo throws on any other value.
		/// </summary>
		private const Byte STATISCHE_ONZ_EIGS_HASHCONTROL_TYPE = 0;

		/// <summary>
		/// These four counts start at their type's maximum, which marks the disk hash as not set
		/// up. InitialiseerOnzoekbareEigHash fills them, and
		/// ResetOnzEigHashDefinitieveDatastructuren restores the maximum.
		/// </summary>
		private uint AantAlgObjectMetTechId	= UInt32.MaxValue;
		/// <summary>
		/// Number of Items with a tech id. HashNaarHashAdres uses it as the multiplier that turns
		/// an AlgObject tech id and an Item tech id into one key.
		/// </summary>
		private ushort AantItemMetTechId	= UInt16.MaxValue;
		private uint AantOnzoekbareEigs		= UInt32.MaxValue;
		/// <summary>
		/// Bucket count, about one bucket per 25 disk-only records; HashNaarHashAdres reduces every
		/// hash modulo this value.
		/// </summary>
		private uint AantHashBuckets		= UInt32.MaxValue;
		/// <summary>
		/// Upper bound for AlgObject count times Item count, so every combined key fits in UInt32.
		/// LeesLijstDoorUser also compares AlgObjRec.OnzoekbareEigFilePos against it to see whether
		/// the AlgObject has records on disk.
		/// </summary>
		private const uint MAX_ONZ_EIGS_HASHKEY = UInt32.MaxValue-1;

		/// <summary>
		/// While VoegEigAanOnzoekbareEigHashToe runs, each entry counts the records in its bucket.
		/// MaakOnzoekbareEigHashAf and BinReadOnzoekbareEigenschappenHash turn the counts into
		/// start offsets. One extra entry holds the total, so bucket b spans Hash[b] up to but not
		/// including Hash[b+1].
		/// </summary>
		private uint[] OnzoekbareEigenschapHash;		// Geeft voor hashadres het beginadres van bucket in OnzoekbareEigenschapHashRecRow.

		/// <summary>
		/// Build-time note for one disk-only record: its combined key, its file position relative
		/// to OnzoekbareEigenschapHashFilePosOffset, its bucket, and its slot within that bucket in
		/// arrival order.
		/// </summary>
		private struct DhDbOnzoekbareEigenschapHashInformatie
		{
			internal DhDbOnzoekbareEigenschapHashInformatie(uint HashKey, uint FilePos, uint HashAdres, uint BucketIndex)
			{
				this.HashKey		= HashKey;
				this.FilePos		= FilePos;
				this.HashAdres		= HashAdres;
				this.BucketIndex	= BucketIndex;
			}

			internal uint HashKey;
			internal uint FilePos;
			internal uint HashAdres;
			internal uint BucketIndex;
		}

		/// <summary>
		/// Final slot of the disk hash, holding the combined key and the relative file position;
		/// HashNaarFilePositie binary-searches these within one bucket.
		/// </summary>
		private struct DhDbOnzoekbareEigenschapHashRecord
		{
			internal DhDbOnzoekbareEigenschapHashRecord(uint HashKey, uint FilePos)
			{
				this.HashKey		= HashKey;
				this.FilePos		= FilePos;
			}

			internal uint HashKey;
			internal uint FilePos;
		}

		/// <summary>
		/// All disk hash slots grouped by bucket, in the order set by the offsets in
		/// OnzoekbareEigenschapHash.
		/// </summary>
		private DhDbOnzoekbareEigenschapHashRecord[] OnzoekbareEigenschapHashRecRow;

		// Deze tabellen worden alleen gebruikt tijdens de initialisatie, daarna gaan ze weg.
		private DhDbOnzoekbareEigenschapHashInformatie[] OnzoekbareEigenschapHashInfoRow;
		/// <summary>
		/// Next free slot in OnzoekbareEigenschapHashInfoRow; MaakOnzoekbareEigHashAf asserts it
		/// has reached AantOnzoekbareEigs.
		/// </summary>
		private int OnzoekbareEigenschapHashInfoRowIndex;

		/// <summary>
		/// Base position in the bin file. Each stored FilePos is relative to it, so a lookup seeks
		/// to this offset plus FilePos.
		/// </summary>
		internal long OnzoekbareEigenschapHashFilePosOffset = Int64.MaxValue;

		// Key = ItemGuid.
		// Value = TechId.
		// Alle ITEM die gebruikt worden bij onzoekbare Eigenschappen.
		internal Dictionary<Guid, UInt16> OnzoekbareItemsDHash;

		#pragma warning disable 0162	// unreachable code.
		/// <summary>
		/// Copied once from DhDbGlobals in the static constructor. When true,
		/// VerifieerWijzigEnVoegtoeDoorUserSub skips the matching consistency check against the
		/// ItemContainer Eigenschap.
		/// </summary>
		private static readonly Boolean	NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR;
		private static readonly Boolean	NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR;
		#pragma warning restore 0162
		/// <summary>
		/// Runs before the class is first used. It asserts data manager initialisation first, so
		/// the globals it copies already hold their values.
		/// </summary>
		static DhDbEigenschapSet()
		{
			DhDbDataManager.CheckInitialisatieIsGedaan();
			NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR	= DhDbGlobals.NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR;
			NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR	= DhDbGlobals.NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR;
		}
		/// <summary>
		/// Only stores the manager; DHash stays null until Init runs.
		/// </summary>
		internal DhDbEigenschapSet(DhDbMemDbpManager MemDbpManager)
		{
			this.MemDbpManager	= MemDbpManager;
		}

		/// <summary>
		/// Counts the expected rows first and sizes DHash with that count. It then reads every row,
		/// builds a record per row through VoegToe, and finally sorts each AlgObject's queue. The
		/// read must match the count exactly: reading stops at the first row beyond it, and either
		/// a shortfall or an excess throws. Example: with 100 expected and 105 present, the 101st
		/// row ends the loop and the 'Te veel' exception follows.
		/// </summary>
		internal void LeesTabelInUitSqlServerCe(List<DhDbTabel> DataModelTabellen, AldeRenTijdStatistiek TijdStats, DhDbKluisDatabase DB, SqlCeCommand Command, Boolean LeesTabellenOnGesorteerdIn, Boolean MemDbZoekModus, List<DhDbQueueItem> QItemList)
		{
			TijdStats.Add("Eigenschap", 0);

			Boolean IsMultiPartitie	= MemDbpManager.IsMultiPartitieDb;
			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort	= DB.DbSoort;
			// Table 6 of the data model is the one read here; table 0 supplies the AlgObject
			// fields for the partition join.
			DhDbTabel EigTabel	= DataModelTabellen[6];
			String FromClause	= " FROM "+EigTabel.Naam+" AS EIG";
			// In a multi-partition database, the join keeps only rows whose AlgObject partition
			// field equals this partition's HPidStr. Otherwise the whole table is counted and
			// read.
			if(IsMultiPartitie)
			{
				// Alleen de Eigenschappen van AlgObjecten in deze partitie.
				DhDbVeld EigAoVeld		= EigTabel.Velden[2];
				DhDbTabel AoTabel		= DataModelTabellen[0];
				DhDbVeld AoIdVeld		= AoTabel.Velden[1];
				DhDbVeld AoPartitieVeld	= AoTabel.Velden[3];
				FromClause	= FromClause+","+AoTabel.Naam+" AS AO WHERE AO."+AoIdVeld.Naam+"=EIG."+EigAoVeld.Naam+" AND AO."+AoPartitieVeld.Naam+"="+MemDbpManager.HPidStr;
			}

			Int32 AantVelden	= 14;
			String VeldenStr	= "EIG.*";
			String CountQuery	= "SELECT COUNT(*)"+FromClause+";";
			// The select text is used only in the multi-partition case; the other case opens the
			// table directly by name further on.
			String SelectQuery	= IsMultiPartitie ? "SELECT "+VeldenStr+FromClause+";" : "DUMMY";

			// Each array slot is one phase, and a null entry ends the loops early. Per-phase flags
			// are passed on to VoegToe; with one slot, NegeerEigMetSpeciaalItem is the default
			// false.
			String[] SelectQueries	= new String[1];
			String[] CountQueries	= new String[1];
			CountQueries[0]		= CountQuery;
			SelectQueries[0]	= SelectQuery;
			Boolean[] NegeerEigMetSpeciaalItemPerFase	= new Boolean[1];

			// Tel het verwachte aantal records.
			Command.CommandType	= CommandType.Text;
			Int32 AantVerwacht		= 0;
			String AantVerwachtStr	= null;
			// The expected total sums the counts of all phases. AantVerwachtStr joins them with
			// '+' for the log, for example '40+2' for two phases.
			for(Int32 Fase = 0; Fase < CountQueries.Length; Fase++)
			{
				if(CountQueries[Fase] == null)
				{
					break;
				}
				Command.CommandText	= CountQueries[Fase];
				Int32 Aant	= DB.QueryLeesScalarInt(Command);
				AantVerwacht	+= Aant;
				if(AantVerwachtStr != null)
				{
					AantVerwachtStr	+= "+";
				}
				AantVerwachtStr	+= Aant.ToString();
			}
			DhDbLog.LogTrace("MDBEIGST_LSTABSSCE_AANTREC", DhDbLogSeverity.Info, DbTagDefault+" Verwacht #Eigenschap-rec="+AantVerwacht+" ("+AantVerwachtStr+")");

			// Init must follow the count, so DHash gets the exact capacity, and must precede
			// VoegToe, which asserts it.
			Init(AantVerwacht);

			// Progress goes to TijdStats each time the running count reaches the next multiple of
			// TraceStapVolume, and once more after each phase.
			Int32 TraceStapVolume	= DhDbMemDbpManager.BepaalTraceStapVolume(AantVerwacht);
			Int32 AantGelezen		= 0;
			Int32 AantOpgeslagen	= 0;
			Int32 VolgendeTraceStap	= TraceStapVolume;
			SqlCeResultSet ResultSet	= null;
			Object[] Velden			= null;
			for(Int32 Fase = 0; Fase < SelectQueries.Length; Fase++)
			{
				if(SelectQueries[Fase] == null)
				{
					break;
				}
				Boolean NegeerEigMetSpeciaalItem	= NegeerEigMetSpeciaalItemPerFase[Fase];
				try
				{
					// Multi-partition reads run the join query; otherwise the table is opened
					// directly by name with TableDirect.
					if(IsMultiPartitie)
					{
						Command.CommandType	= CommandType.Text;
						Command.CommandText	= SelectQueries[Fase];
					}
					else
					{
						Command.CommandText	= EigTabel.Naam;
						Command.CommandType	= CommandType.TableDirect;
					}
					ResultSet	= Command.ExecuteResultSet(ResultSetOptions.None);
					// One buffer of 14 values is reused for all rows. GetValues overwrites it for
					// each row, so VoegToe must take what it needs before the next read.
					Velden		= new Object[AantVelden];
					while(ResultSet.Read())
					{
						AantGelezen++;
						// Reading one row past the expected count is enough to prove there are too
						// many, so the loop stops there instead of reading the rest.
						if(AantGelezen > AantVerwacht)
						{
							break;
						}
						ResultSet.GetValues(Velden);
						// AantOpgeslagen grows only when the record constructor keeps the row, so
						// gelezen minus opgeslagen in the final log is the number skipped.
						VoegToe(Velden, NegeerEigMetSpeciaalItem, DbSoort, ref AantOpgeslagen);
						if(AantGelezen == VolgendeTraceStap)
						{
							TijdStats.Add("Eigenschap", AantGelezen);
							VolgendeTraceStap	+= TraceStapVolume;
						}
					}
					TijdStats.Add("Eigenschap", AantGelezen);
				}
				catch(Exception Ex)
				{
					// Any failure while reading is wrapped with the phase number; the finally
					// block still closes and disposes the result set.
					throw new DhDbException("MDBEIGST_LSTABSSC_RESSETERR", DhDbLogSeverity.FatalDatabase, DbTagDefault+" Inlezen Eigenschappen faalt, fase="+Fase, Ex);
				}
				finally
				{
					if(ResultSet != null)
					{
						ResultSet.Close();
						ResultSet.Dispose();
					}
				}
				// Leaves the phase loop as well, so the excess check below throws.
				if(AantGelezen > AantVerwacht)
				{
					break;
				}
			}

			// The shortfall is checked after all phases, since a later phase may supply the
			// missing rows.
			if(AantGelezen < AantVerwacht)
			{
				throw new DhDbException("MDBEIGST_LSTABSSCE_RECLSLESS", DhDbLogSeverity.FatalDatabase, DbTagDefault+" Te weinig Eigenschap-records gelezen: "+AantGelezen+" ipv "+AantVerwacht);
			}
			if(AantGelezen > AantVerwacht)
			{
				throw new DhDbException("MDBEIGST_LSTABSSCE_RECLSMORE", DhDbLogSeverity.FatalDatabase, DbTagDefault+" Te veel Eigenschap-records gelezen: meer dan "+AantVerwacht);
			}

			// Sorting runs only after all rows are in, because each AlgObject queue is filled row
			// by row in table order.
			SorteerEigenschappenPerAlgObject(LeesTabellenOnGesorteerdIn, QItemList);

			DhDbLog.LogTrace("MDBEIGST_LSTABSSCE_EIND", DhDbLogSeverity.Trace, DbTagDefault+" Klaar met vullen Memory-Database met Eigenschap-records: gelezen="+AantGelezen+",opgeslagen="+AantOpgeslagen+",geskipt="+(AantGelezen-AantOpgeslagen));
		}
		/// <summary>
		/// Runs only when LeesTabellenOnGesorteerdIn is false, and reorders each AlgObject's
		/// Eigenschap queue by Item id. QItemList is a scratch list reused for every AlgObject: the
		/// queue is copied out, sorted, and written back into the same head. Null or empty queues
		/// are skipped. BinVerwerkVerschilFile merges delta records against these queues by
		/// comparing Item ids.
		/// </summary>
		private void SorteerEigenschappenPerAlgObject(Boolean LeesTabellenOnGesorteerdIn, List<DhDbQueueItem> QItemList)
		{
			if(!LeesTabellenOnGesorteerdIn)
			{
				// Sorteer per AlgObject de Eigenschappen op ItemId.
				foreach(KeyValuePair<Guid, DhDbAlgObjectRec> AoPaar in MemDbpManager.AlgObjectSet.DHash)
				{
					DhDbQueueItem EigenschappenQHead	= AoPaar.Value.QOmvatEigenschappen;
					if(!DhDbQueueItem.IsQHeadNullOfLeeg(EigenschappenQHead))
					{
						DhDbQueueItem.MaakListUitQueue(EigenschappenQHead, QItemList);
						QItemList.Sort(new Comparison<DhDbQueueItem>(CompareEigQItemsOpItemId));
						DhDbQueueItem.MaakQueueUitList(QItemList, EigenschappenQHead);
					}
				}
			}
		}
		/// <summary>
		/// Compares the Id of the Item record at the head of each Eigenschap's item queue, using
		/// Guid ordering; equal ids return 0.
		/// </summary>
		private static Int32 CompareEigQItemsOpItemId(DhDbQueueItem QI1, DhDbQueueItem QI2)
		{
			DhDbEigenschapRec Rec1	= (DhDbEigenschapRec)QI1.Data;
			DhDbEigenschapRec Rec2	= (DhDbEigenschapRec)QI2.Data;
			DhDbItemRec ItemRec1	= (DhDbItemRec)Rec1.QHoortBijItem.QHead.Data;
			DhDbItemRec ItemRec2	= (DhDbItemRec)Rec2.QHoortBijItem.QHead.Data;
			return ItemRec1.Id.CompareTo(ItemRec2.Id);
		}

		/// <summary>
		/// A negative count gives a dictionary of default capacity. Zero or more presizes it, which
		/// avoids regrowing during a large load.
		/// </summary>
		internal void Init(Int32 AantEigenschappen)
		{
			//p13n: Init mag maar 1x gebeuren.
			DhDbLog.LogAssert(!Geinitialiseerd, "MDBEIGST_INIT_ALINIT");

			// AantEigenschappen < 0: gebruik default.
			if(AantEigenschappen < 0)
			{
				DHash	= new Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapRec>();
			}
			else
			{
				DHash	= new Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapRec>(AantEigenschappen);
			}

			// Klaar.
			Geinitialiseerd	= true;
		}
		/// <summary>
		/// Drops the main dictionary and every disk-hash table and count, returning the set to its
		/// state before Init, so Init's assert passes again.
		/// </summary>
		internal void Reset()
		{
			DHash	= null;

			ResetOnzEigHashHulpDatastructuren();
			ResetOnzEigHashDefinitieveDatastructuren();

			Geinitialiseerd	= false;
		}

		/// <summary>
		/// The record constructor reads the row and reports through EigOpgeslagen whether it is
		/// kept. Only kept records enter DHash and raise the counter. The record is its own key, so
		/// a second row with the same pair makes Dictionary.Add throw.
		/// </summary>
		internal void VoegToe(Object[] Velden, Boolean NegeerEigMetSpeciaalItem, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort, ref Int32 AantEigOpgeslagen)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VOTO1_NOINIT");

			// Geef het nieuwe Rec een sleutel eigen object dat gegeneerd wordt door de constructor.
			Boolean EigOpgeslagen;
			DhDbEigenschapRec Rec	= new DhDbEigenschapRec(Velden, NegeerEigMetSpeciaalItem, MemDbpManager, DbSoort, out EigOpgeslagen);
			if(EigOpgeslagen)
			{
				DHash.Add(Rec, Rec);
				AantEigOpgeslagen++;
			}
		}
		/// <summary>
		/// Reads a count and then that many records from BinR. With NaarMemDb each record goes into
		/// DHash. Otherwise a full record is still built from BinR, with this set and the
		/// GenereerOnzoekbareEigHash flag passed along, but it is not kept here.
		/// </summary>
		internal void BinRead(BinaryReader BinR, DhDbAlgObjectRec AoRec, Boolean NaarMemDb, Boolean GenereerOnzoekbareEigHash)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_BINREA_NOINIT");

			// Lees het (nieuwe) record in.
			UInt32 NEigenschappen	= DhDbFiler.BinFileReadAantal(BinR);
			for(UInt32 RecNr = 0; RecNr < NEigenschappen; RecNr++)
			{
				if(NaarMemDb)
				{
					DhDbEigenschapRec Rec	= new DhDbEigenschapRec(BinR, AoRec, NaarMemDb, MemDbpManager);
					DHash.Add(Rec, Rec);
				}
				else
				{
					// Gooien we overboord.
					new DhDbEigenschapFullRec(BinR, AoRec, GenereerOnzoekbareEigHash, true, null, this);
				}
			}
		}

		/// <summary>
		/// Builds the record from the request and adds it. A key already present makes
		/// Dictionary.Add throw; VerifieerVoegToeDoorUser rejects such a key beforehand.
		/// </summary>
		internal void VoegToeDoorUser(DhDbEigenschap Eigenschap)
		{
			DhDbLog.LogTrace("MDBEIGST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, DbTagMuteer+" VoegToe Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
			// After the first logged call the level drops to Trace, so only the first add logs at
			// the configured level. Every DoorUser method here follows the same pattern.
			AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VOTOUS_NOINIT");

			DhDbEigenschapRec EigenschapRec	= new DhDbEigenschapRec(Eigenschap, MemDbpManager);
			DHash.Add(EigenschapRec, EigenschapRec);
		}
		/// <summary>
		/// Hoofd selects which key of the mapping is looked up and which queue of the found
		/// Eigenschap receives it: the Hoofd pair fills QOmvatHoofdItemMappings, the Map pair fills
		/// QOmvatMapItemMappings. The Eigenschap must already be loaded, as both branches assert.
		/// The queue item is returned to the caller.
		/// </summary>
		internal DhDbQueueItem VoegToeItemMappingRec(DhDbItemMappingRec ItemMappingRec, Boolean Hoofd)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VTIMAPR_NOINIT");

			DhDbQueueItem QItem;
			if(Hoofd)
			{
				// EigKeyRecREUSE is refilled with Vul before each lookup, so no new key object is
				// created per mapping.
				EigKeyRecREUSE.Vul(ItemMappingRec.HoofdAlgObjectId, ItemMappingRec.HoofdEigenschapItemId);
				DhDbEigenschapRec Rec;
				DHash.TryGetValue(EigKeyRecREUSE, out Rec);
				DhDbLog.LogAssert(Rec != null, "MDBEIGST_VTHIMAPR_NOREC");
				DhDbLog.LogAssert(Rec.QOmvatHoofdItemMappings != null, "MDBEIGST_VTHIMAPR_NOREC2");
				QItem	= Rec.QOmvatHoofdItemMappings.VoegAanQToe(ItemMappingRec);
			}
			else
			{
				EigKeyRecREUSE.Vul(ItemMappingRec.MapAlgObjectId, ItemMappingRec.MapEigenschapItemId);
				DhDbEigenschapRec Rec;
				DHash.TryGetValue(EigKeyRecREUSE, out Rec);
				DhDbLog.LogAssert(Rec != null, "MDBEIGST_VTMIMAPR_NOREC");
				DhDbLog.LogAssert(Rec.QOmvatMapItemMappings != null, "MDBEIGST_VTMIMAPR_NOREC2");
				QItem	= Rec.QOmvatMapItemMappings.VoegAanQToe(ItemMappingRec);
			}

			return QItem;
		}
		/// <summary>
		/// Adds an ObjectMapping to the queue of the Eigenschap named by its Hoofd pair; that
		/// Eigenschap and its queue must already exist.
		/// </summary>
		internal DhDbQueueItem VoegToeObjectMappingRec(DhDbObjectMappingRec ObjectMappingRec)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VTOMAPR_NOINIT");

			EigKeyRecREUSE.Vul(ObjectMappingRec.HoofdAlgObjectId, ObjectMappingRec.HoofdEigenschapItemId);
			DhDbEigenschapRec Rec;
			DHash.TryGetValue(EigKeyRecREUSE, out Rec);
			DhDbLog.LogAssert(Rec != null, "MDBEIGST_VTOMAPR_NOREC");
			DhDbLog.LogAssert(Rec.QOmvatObjectMappings != null, "MDBEIGST_VTOMAPR_NOREC2");
			return Rec.QOmvatObjectMappings.VoegAanQToe(ObjectMappingRec);
		}
		/// <summary>
		/// Checks an add before VoegToeDoorUser runs, and decides through OpTeSlaanInMemDb whether
		/// the record belongs in memory. The key must be new. When related objects must exist, the
		/// AlgObject must exist, and so must an Item of type Eigenschap or Eis.
		/// </summary>
		internal void VerifieerVoegToeDoorUser(DhDbEigenschap Eigenschap, Boolean GerelateerdeObjectenMoetenBestaan, out Boolean OpTeSlaanInMemDb)
		{
			DhDbLog.LogTrace("MDBEIGST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer+" Verificatie VoegToe Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
			AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VVOTOUS_NOINIT");


			// Een Eigenschap met deze sleutel mag nog niet bestaan.
			DhDbEigenschapKeyRec EigenschapRecKey	= new DhDbEigenschapKeyRec(Eigenschap.AlgObjectId, Eigenschap.EigenschapItemId);
			if(DHash.ContainsKey(EigenschapRecKey))
			{
				throw new DhDbException("MDBEIGST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Warning, DbTagMuteer+" Id van toe te voegen Eigenschap bestaat al: "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
			}


			// Garandeer integriteit met evt. Item of AlgObject van dit object.
			if(GerelateerdeObjectenMoetenBestaan)
			{
				DhDbAlgObjectRec AoRec;
				MemDbpManager.AlgObjectSet.DHash.TryGetValue(Eigenschap.AlgObjectId, out AoRec);
				if(AoRec==null)
				{
					throw new DhDbException("MDBEIGST_VVOTOUS_NOAOBJ", DhDbLogSeverity.Warning, DbTagMuteer+" AlgObjectId van toe te voegen Eigenschap bestaat niet: "+Eigenschap.AlgObjectId);
				}

				DhDbItemRec ItemRec;
				MemDbpManager.ItemSet.DHash.TryGetValue(Eigenschap.EigenschapItemId, out ItemRec);
				if(ItemRec==null)
				{
					throw new DhDbException("MDBEIGST_VVOTOUS_NOITEM", DhDbLogSeverity.Warning, DbTagMuteer+" Item van toe te voegen Eigenschap bestaat niet: "+Eigenschap.EigenschapItemId);
				}
				if(ItemRec.ItemType != DhDbItemType.Eigenschap && ItemRec.ItemType != DhDbItemType.Eis)
				{
					throw new DhDbException("MDBEIGST_VVOTOUS_ITEMTP", DhDbLogSeverity.Warning, DbTagMuteer+" Item van toe te voegen Eigenschap heeft verkeerd type: "+ItemRec.ItemType);
				}

				// For an ItemContainer AlgObject, the Item must not yet have an
				// ItemContainerEigenschap. For any other AlgObject it must have one; COULANT_MODUS
				// only logs that failure instead of throwing.
				Boolean IsItemContainer	= (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject);
				if(IsItemContainer)
				{
					if(ItemRec.ItemContainerEigenschap != null)
					{
						throw new DhDbException("MDBEIGST_VVOTOUS_ITHASIC", DhDbLogSeverity.Warning, DbTagMuteer+" Item van toe te voegen Eigenschap hoort al bij een ItemContainer: "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
					}
				}
				else if(ItemRec.ItemContainerEigenschap == null)
				{
					String Bericht	= DbTagMuteer+" Er bestaat nog geen IC-Eigenschap voor Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bij het betrokken Item "+ItemRec.MaakItemStr();
					if(DhDbDataManager.COULANT_MODUS)
					{
						DhDbLog.LogError("MDBEIGST_VVOTOUS_ICEIGAFW1", DhDbLogSeverity.ErrorIntegriteit, Bericht);
					}
					else
					{
						throw new DhDbException("MDBEIGST_VVOTOUS_ICEIGAFW2", DhDbLogSeverity.ErrorIntegriteit, Bericht);
					}
				}

				VerifieerWijzigEnVoegtoeDoorUserSub(Eigenschap, AoRec, ItemRec, IsItemContainer);

				// Als we niet in ZOEKMODUS zitten of de eigenschap is zoekbaar dan gewoon opslaan in MemDb.
				Boolean ISZB	= (Eigenschap.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0;
				Boolean IC_ISZB	= (ItemRec.ItemVlaggen & DhDbItemVlag.IsZoekbaarInDelenDoorBgg) != 0;
				// Example: in ZOEKMODUS, a non-searchable Eigenschap of an ordinary AlgObject
				// whose Item lacks IsZoekbaarInDelenDoorBgg gives false, so the record is not kept
				// in memory.
				OpTeSlaanInMemDb	= ISZB || IsItemContainer || IC_ISZB || !MemDbpManager.ZOEKMODUS;
			}
			else
			{
				// Without the integrity checks, every added Eigenschap is stored in memory.
				OpTeSlaanInMemDb	= true;
			}
		}
		/// <summary>
		/// Returns the record to delete, or null in ZOEKMODUS when it is not in memory; outside
		/// ZOEKMODUS a missing record throws. Unless related objects may remain, deletion requires
		/// all three mapping queues to be empty.
		/// </summary>
		internal DhDbEigenschapRec VerifieerVerwijderDoorUser(Guid AlgObjectId, Guid EigenschapItemId, Boolean GerelateerdeObjectenMogenNogBestaan)
		{
			String EigIdStr	= AlgObjectId.ToString()+"|"+EigenschapItemId.ToString();
			DhDbLog.LogTrace("MDBEIGST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer+" Verificatie Verwijder Eigenschap "+EigIdStr);
			AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VVERWUS_NOINIT");

			DhDbEigenschapKeyRec EigenschapRecKey	= new DhDbEigenschapKeyRec(AlgObjectId, EigenschapItemId);
			DhDbEigenschapRec EigenschapRec;
			DHash.TryGetValue(EigenschapRecKey, out EigenschapRec);

			// ZOEKMODUS: Als hij niet gevonden wordt dan moet ie blijkbaar in de BinFile staan.
			if(EigenschapRec == null)
			{
				if(MemDbpManager.ZOEKMODUS)
				{
					return null;
				}
				else
				{
					throw new DhDbException("MDBEIGST_VVERWUS_NOTEXIST", DhDbLogSeverity.Error, DbTagMuteer+" Te verwijderen Eigenschap bestaat niet: "+EigIdStr);
				}
			}

			// Garandeer integriteit met onderliggende tabellen.
			if(!GerelateerdeObjectenMogenNogBestaan)
			{
				if(!EigenschapRec.QOmvatObjectMappings.IsQHeadLeeg())
				{
					throw new DhDbException("MDBEIGST_VVERWUS_HASOMAP", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+AlgObjectId+"|"+EigenschapItemId+" heeft nog ObjectMappings");
				}
				if(!EigenschapRec.QOmvatHoofdItemMappings.IsQHeadLeeg())
				{
					throw new DhDbException("MDBEIGST_VVERWUS_HASHIMAP", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+AlgObjectId+"|"+EigenschapItemId+" heeft nog Hoofd-ItemMappings");
				}
				if(!EigenschapRec.QOmvatMapItemMappings.IsQHeadLeeg())
				{
					throw new DhDbException("MDBEIGST_VVERWUS_HASMIMAP", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+AlgObjectId+"|"+EigenschapItemId+" heeft nog Map-ItemMappings");
				}
				// An IC-Eigenschap may go only when its Item's object queue holds exactly one
				// entry. Example: the IC-Eigenschap plus two ordinary Eigenschappen gives three
				// entries, an integrity error that COULANT_MODUS only logs.
				DhDbItemRec ItemRec	= (DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data;
				if(ItemRec.ItemContainerEigenschap == EigenschapRec && !DhDbQueueItem.HeeftQueuePrecies1Item(ItemRec.QOmvatObjecten))
				{
					DhDbLog.LogAssert(!DhDbQueueItem.IsQHeadNullOfLeeg(ItemRec.QOmvatObjecten), "MDBEIGST_VVERWUS_ITMNOEIGS");
					String Bericht	= DbTagMuteer+" Naast IC-Eigenschap "+AlgObjectId+"|"+EigenschapItemId+" bestaan nog gewone Eigenschappen bij het betrokken Item "+ItemRec.MaakItemStr();
					if(DhDbDataManager.COULANT_MODUS)
					{
						DhDbLog.LogError("MDBEIGST_VVERWUS_ICEIGUSD1", DhDbLogSeverity.ErrorIntegriteit, Bericht);
					}
					else
					{
						throw new DhDbException("MDBEIGST_VVERWUS_ICEIGUSD2", DhDbLogSeverity.ErrorIntegriteit, Bericht);
					}
				}
			}
			return EigenschapRec;
		}
		/// <summary>
		/// VerwijderFase1 runs while the record is still in DHash, the removal follows, and
		/// VerwijderFase2 runs last. The record is its own key, so Remove finds it by the same
		/// pair.
		/// </summary>
		internal void VerwijderDoorUser(DhDbEigenschapRec EigenschapRec)
		{
			DhDbLog.LogTrace("MDBEIGST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, DbTagMuteer+" Verwijder Eigenschap "+EigenschapRec.KeyString());
			AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VERWUS_NOINIT");

			// Eerst uit afhankelijkheden halen.
			EigenschapRec.VerwijderFase1();

			//Uit MemDb halen.
			DHash.Remove(EigenschapRec);

			EigenschapRec.VerwijderFase2();
		}
		/// <summary>
		/// Returns the in-memory record to change. In ZOEKMODUS it returns null when the record may
		/// live only in the bin file; outside ZOEKMODUS a missing record throws.
		/// </summary>
		internal DhDbEigenschapRec VerifieerWijzigDoorUser(DhDbEigenschap Eigenschap, Boolean GerelateerdeObjectenMoetenBestaan)
		{
			DhDbLog.LogTrace("MDBEIGST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer+" Verificatie Wijzig Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
			AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_VWIJZUS_NOINIT");

			// Als hij niet gevonden wordt dan is dat een fout.
			DhDbItemRec ItemRec	= null;
			DhDbAlgObjectRec AoRec	= null;		// Mag blijven null.
			Boolean IsItemContainer	= false;
			DhDbEigenschapKeyRec EigenschapRecKey	= new DhDbEigenschapKeyRec(Eigenschap.AlgObjectId, Eigenschap.EigenschapItemId);
			DhDbEigenschapRec EigenschapRec;
			DHash.TryGetValue(EigenschapRecKey, out EigenschapRec);
			if(EigenschapRec == null)
			{
				// In ZOEKMODUS kan hij in de BinFile staan.
				if(MemDbpManager.ZOEKMODUS)
				{
					// A missing record is accepted only if it could be a disk-only one. Under
					// VerifieerVoegToeDoorUser's rule, Eigenschappen of Items flagged
					// IsZoekbaarInDelenDoorBgg and of ItemContainer AlgObjects are kept in memory,
					// so absence in those cases means the Eigenschap does not exist.
					if(GerelateerdeObjectenMoetenBestaan)
					{
						MemDbpManager.ItemSet.DHash.TryGetValue(Eigenschap.EigenschapItemId, out ItemRec);
						if(ItemRec == null)
						{
							throw new DhDbException("MDBEIGST_VWIJZUS_ITNOTEXIST", DhDbLogSeverity.Warning, DbTagMuteer+" Item van eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bestaat niet");
						}
						if(ItemRec.ItemType != DhDbItemType.Eigenschap && ItemRec.ItemType != DhDbItemType.Eis)
						{
							throw new DhDbException("MDBEIGST_VWIJZUS_ITTYPEERR", DhDbLogSeverity.Warning, DbTagMuteer+" Item van eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" heeft verkeerd type");
						}
						if((ItemRec.ItemVlaggen & DhDbItemVlag.IsZoekbaarInDelenDoorBgg) != 0)
						{
							throw new DhDbException("MDBEIGST_VWIJZUS_NOTEXIST2", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bestaat niet");
						}

						MemDbpManager.AlgObjectSet.DHash.TryGetValue(Eigenschap.AlgObjectId, out AoRec);
						if(AoRec == null)
						{
							throw new DhDbException("MDBEIGST_VWIJZUS_AONOTEXIST", DhDbLogSeverity.Warning, DbTagMuteer+" AlgObject van eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bestaat niet");
						}

						IsItemContainer	= (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject);
						if(IsItemContainer)
						{
							throw new DhDbException("MDBEIGST_VWIJZUS_NOTEXIST3", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bestaat niet");
						}
					}
				}
				else
				{
					throw new DhDbException("MDBEIGST_VWIJZUS_NOTEXIST1", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" bestaat niet");
				}
			}
			else
			{
				if(GerelateerdeObjectenMoetenBestaan)
				{
					// For an in-memory record, the Item and AlgObject come from the heads of its
					// own queues, not from the sets.
					ItemRec	= (DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data;
					AoRec	= (DhDbAlgObjectRec)EigenschapRec.QHoortBijAlgObject.QHead.Data;
					IsItemContainer	= (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject || AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject);
				}
			}

			// Garandeer integriteit met evt. Item of Algobject van dit object.
			if(GerelateerdeObjectenMoetenBestaan)
			{
				// AoRec is non-null here: every path with GerelateerdeObjectenMoetenBestaan either
				// fills it or throws.
				VerifieerWijzigEnVoegtoeDoorUserSub(Eigenschap, AoRec, ItemRec, IsItemContainer);
			}

			return EigenschapRec;
		}
		/// <summary>
		/// Shared by the add and change checks. For AlgObjects other than the two filter kinds, a
		/// searchable Eigenschap needs an Item whose value type is searchable. For a non-container
		/// AlgObject whose Item has an IC-Eigenschap, the searchable and must-show flags must match
		/// those of the IC-Eigenschap. An Item's matching ZonderReferentie flag or the global
		/// NEGEER flag lifts that rule, and filter AlgObjects skip only the searchable comparison.
		/// </summary>
		internal void VerifieerWijzigEnVoegtoeDoorUserSub(DhDbEigenschap Eigenschap, DhDbAlgObjectRec AoRec, DhDbItemRec ItemRec, Boolean AoIsItemContainer)
		{
			Boolean IsFilterBouwObg	= (AoRec.AlgObjectType==DhDbAlgObjectType.KnijpFilterBouwobject || AoRec.AlgObjectType==DhDbAlgObjectType.FilterBouwobject);
			if(!IsFilterBouwObg)
			{
				if((Eigenschap.EigVlaggen&DhDbEigVlag.IsZoekbaar) != 0 && !DhDbItemSet.WaardeTypeIsZoekbaar(ItemRec.WaardeType))
				{
					throw new DhDbException("MDBEIGST_VWVTUSS_ZKBRWRDTP", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" is zoekbaar maar Item-waardetype is "+ItemRec.WaardeType);
				}
			}

			// Controle op zoekbaarheid overgeslagen voor FilterBouwobject.

			// Doe de consistentiecheck niet voor de IC zelf.
			if(!AoIsItemContainer)
			{
				// Als het item een ItemContainer-Eigenschap heeft, dan moeten zoekbaarheid en verplicht tonen daarmee overeenkomen, tenzij het Item dat toestaat.
				DhDbEigenschapRec ItemContainerEigenschap	= ItemRec.ItemContainerEigenschap;
				if(ItemContainerEigenschap != null)
				{
					if(!IsFilterBouwObg && !NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR)
					{
						Boolean IsZoekbaar		= (ItemContainerEigenschap.EigVlaggen&DhDbEigVlag.IsZoekbaar) != 0;
						Boolean IsZoekbaarArg	= (Eigenschap.EigVlaggen&DhDbEigVlag.IsZoekbaar) != 0;

						// Example: the IC-Eigenschap is searchable, the new one is not, and the
						// Item lacks IsZoekbaarZonderReferentie. The values differ, so the check
						// throws.
						if((ItemRec.ItemVlaggen&DhDbItemVlag.IsZoekbaarZonderReferentie) == 0 && IsZoekbaarArg != IsZoekbaar)
						{
							throw new DhDbException("MDBEIGST_VWVTUSS_ZKBRCRIT", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" wijkt af van zoekbaarheid in ItemContainer maar dit is niet-overrulebaar in Item");
						}
					}
					if(!NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR)
					{
						Boolean IsVerplicht		= (ItemContainerEigenschap.EigVlaggen&DhDbEigVlag.IsVerplichtOmTeTonen) != 0;
						Boolean IsVerplichtArg	= (Eigenschap.EigVlaggen&DhDbEigVlag.IsVerplichtOmTeTonen) != 0;

						if((ItemRec.ItemVlaggen&DhDbItemVlag.IsVerplichtInvoerbaarZonderReferentie) == 0 && IsVerplichtArg != IsVerplicht)
						{
							throw new DhDbException("MDBEIGST_VWVTUSS_VPINVCRIT", DhDbLogSeverity.Warning, DbTagMuteer+" Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId+" wijkt af van verplicht-invoerbaar in ItemContainer maar dit is niet-overrulebaar in Item");
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Asserts a record is passed. VerifieerWijzigDoorUser returns null for disk-only records,
		/// so such a change must take another route, as WijzigOfVoegToeOfVerwijderDoorUser shows.
		/// </summary>
		internal void WijzigDoorUser(DhDbEigenschapRec EigenschapRec, DhDbEigenschap Eigenschap)
		{
			DhDbLog.LogTrace("MDBEIGST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser, DbTagMuteer+" Wijzig Eigenschap "+Eigenschap.AlgObjectId+"|"+Eigenschap.EigenschapItemId);
			AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_WIJZUS_NOINIT");

			DhDbLog.LogAssert(EigenschapRec != null, "MDBEIGST_WIJZUS_NULL");

			EigenschapRec.Wijzig(Eigenschap, MemDbpManager);
		}
		/// <summary>
		/// Applies a change while keeping memory consistent with the storage rule of
		/// VerifieerVoegToeDoorUser. A record not in memory is added only if the new flags make it
		/// searchable. A record in memory is removed when, in ZOEKMODUS, it is not searchable, its
		/// Item lacks IsZoekbaarInDelenDoorBgg and its AlgObject is no ItemContainer. Otherwise it
		/// is changed in place.
		/// </summary>
		internal void WijzigOfVoegToeOfVerwijderDoorUser(DhDbEigenschapRec EigenschapRec, DhDbEigenschap Eigenschap)
		{
			if(EigenschapRec == null)
			{
				if((Eigenschap.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0)
				{
					VoegToeDoorUser(Eigenschap);
				}
			}
			else
			{
				// Simpel geredeneerd: als we in ZOEKMODUS zitten en het is geen zoekbare eigenschap, geen zoekbaar item en geen container dan weg ermee.
				Boolean VerlijderEig	= MemDbpManager.ZOEKMODUS;
				if(VerlijderEig)
				{
					VerlijderEig	= (Eigenschap.EigVlaggen & DhDbEigVlag.IsZoekbaar) == 0;
				}
				if(VerlijderEig)
				{
					VerlijderEig	= (((DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data).ItemVlaggen & DhDbItemVlag.IsZoekbaarInDelenDoorBgg) == 0;
				}
				if(VerlijderEig)
				{
					DhDbAlgObjectRec AoRec	= (DhDbAlgObjectRec)EigenschapRec.QHoortBijAlgObject.QHead.Data;
					VerlijderEig	= (AoRec.AlgObjectType != DhDbAlgObjectType.ItemContainerDeelobject && AoRec.AlgObjectType != DhDbAlgObjectType.ItemContainerBouwobject);
				}
				// Example: in ZOEKMODUS, a record changed from searchable to non-searchable on an
				// ordinary AlgObject with an ordinary Item leaves memory.
				if(VerlijderEig)
				{
					VerwijderDoorUser(EigenschapRec);
				}
				else
				{
					WijzigDoorUser(EigenschapRec, Eigenschap);
				}
			}
		}
		/// <summary>
		/// Reports existence as LocatieInfo. A hit in DHash, or any miss outside ZOEKMODUS, is
		/// final and sets GelezenUitMemDbOfBinFile. In ZOEKMODUS a miss is checked in the disk hash
		/// only when the bin file is open; when it is closed the flag is false, so the answer is
		/// not conclusive.
		/// </summary>
		internal DhDbLocatieInfo BestaatDoorUser(Guid AlgObjectId, Guid EigenschapItemId, out Boolean GelezenUitMemDbOfBinFile)
		{
			DhDbLog.LogTrace("MDBEIGST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, DbTagLees+" Bestaat Eigenschap "+AlgObjectId+"|"+EigenschapItemId);
			DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_BESTUS_NOINIT");

			DhDbEigenschapKeyRec EigenschapRecKey = new DhDbEigenschapKeyRec(AlgObjectId, EigenschapItemId);

			DhDbLocatieInfo LI	= new DhDbLocatieInfo();
			LI.InDefaultNivo		= DHash.ContainsKey(EigenschapRecKey);
			LI.InAlternatiefNivo	= DhDbInDbNivo.False;

			if(LI.InDefaultNivo || !MemDbpManager.ZOEKMODUS)
			{
				GelezenUitMemDbOfBinFile	= true;
			}
			else
			{
				GelezenUitMemDbOfBinFile	= MemDbpManager.BinFileIsOpenModus;
				if(MemDbpManager.BinFileIsOpenModus)
				{
					DhDbAlgObjectRec AoRec;
					MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out AoRec);
					// A tech id equal to its type's maximum means the object has none. No
					// disk-hash key can then be formed, and the record is reported absent.
					if(AoRec != null && AoRec.TechId != UInt32.MaxValue)
					{
						DhDbItemRec ItemRec;
						MemDbpManager.ItemSet.DHash.TryGetValue(EigenschapItemId, out ItemRec);
						if(ItemRec != null && ItemRec.TechId != UInt16.MaxValue)
						{
							// The disk hash answers Int64.MaxValue for absent, so any other value
							// means the record is on disk.
							Int64 EigFilePos	=  HashNaarFilePositie(AoRec.TechId, ItemRec.TechId);
							LI.InDefaultNivo	= (EigFilePos != Int64.MaxValue);
						}
					}
				}
			}
			return LI;
		}
		/// <summary>
		/// Returns the record as info, or null when it is not found. In ZOEKMODUS a memory miss is
		/// looked up in the disk hash, read directly at the returned position, and not added to
		/// DHash. GelezenUitMemDbOfBinFile is false when the bin file is closed.
		/// </summary>
		internal DhDbInfoEigenschap LeesDoorUser(Guid AlgObjectId, Guid EigenschapItemId, out Boolean GelezenUitMemDbOfBinFile)
		{
			DhDbLog.LogTrace("MDBEIGST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser, DbTagLees+" Lees Eigenschap "+AlgObjectId+"|"+EigenschapItemId);
			AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_LEESUS_NOINIT");

			// Kijk of het record in het geheugen staat.
			DhDbEigenschapKeyRec EigenschapRecKey	= new DhDbEigenschapKeyRec(AlgObjectId, EigenschapItemId);
			DhDbEigenschapRec EigenschapRec;
			DHash.TryGetValue(EigenschapRecKey, out EigenschapRec);
			if(EigenschapRec==null && MemDbpManager.ZOEKMODUS)
			{
				// Als het record niet in het geheugen gevonden wordt, dan moet ie blijkbaar in de onzoekbare disk-eigenschappenhash voorkomen.
				GelezenUitMemDbOfBinFile	= MemDbpManager.BinFileIsOpenModus;
				if(MemDbpManager.BinFileIsOpenModus)
				{
					DhDbAlgObjectRec AoRec;
					MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out AoRec);
					if(AoRec != null && AoRec.TechId != UInt32.MaxValue)
					{
						DhDbItemRec ItemRec;
						MemDbpManager.ItemSet.DHash.TryGetValue(EigenschapItemId, out ItemRec);
						if(ItemRec != null && ItemRec.TechId != UInt16.MaxValue)
						{
							Int64 EigFilePos	= HashNaarFilePositie(AoRec.TechId, ItemRec.TechId);
							if(EigFilePos!=Int64.MaxValue)
							{
								// Direct positioneren ipv Queue-wandelen.
								MemDbpManager.BinFileStream.Position	= EigFilePos;
								// The full record carries its own ids, which EigRec2InfoEig uses
								// instead of queue heads.
								EigenschapRec	= new DhDbEigenschapFullRec(MemDbpManager.BinFileReader, AoRec, false, false, null, this);

								// We houden het record niet bij.
							}
						}
					}
				}
			}
			else
			{
				GelezenUitMemDbOfBinFile	= true;
			}

			if(EigenschapRec != null)
			{
				return EigRec2InfoEig(EigenschapRec, true);
			}
			return null;
		}
		/// <summary>
		/// Lists Eigenschappen for an AlgObject, an Item, both or neither, where WildCardGuid means
		/// any. A named Item must exist and be of type Eigenschap or Eis, and a named AlgObject
		/// must exist, or an empty list is returned. A bin-file-only list throws as unsupported. A
		/// list that needs the closed bin file returns null with GelezenUitMemDbOfBinFile false;
		/// every other result comes from memory and is a list.
		/// </summary>
		internal List<DhDbInfoEigenschap> LeesLijstDoorUser(Guid AlgObjectId, Guid EigenschapItemId, Boolean AlleenZoekbareEigs, Boolean InclFlexData, out Boolean GelezenUitMemDbOfBinFile)
		{
			DhDbLog.LogTrace("MDBEIGST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser, DbTagLees+" LeesLijst Eigenschap: par="+AlgObjectId+"|"+EigenschapItemId+"|"+AlleenZoekbareEigs+"|"+InclFlexData);
			AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Trace;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBEIGST_LELYUS_NOINIT");

			// True als het betreffende id geen wildcard is.
			Boolean IsAlRecWildcard	= AlgObjectId != DhDbDataManager.WildCardGuid;
			Boolean IsItRecWildcard	= EigenschapItemId != DhDbDataManager.WildCardGuid;

			List<DhDbInfoEigenschap>		EigenschappenList	= null;

			DhDbAlgObjectRec AlgObjRec = null;
			DhDbItemRec ItemRec = null;

			GelezenUitMemDbOfBinFile = false;

			Boolean LijstNietInMem	= false;
			Boolean LijstUitMem	= false;
			Boolean LijstUitMemBinHash	= false;
			Boolean LijstUitBin	= false;
			Boolean LijstLeeg = false;

			// Bestaan het Item en het AlgObject wel?
			if(IsItRecWildcard)
			{
				MemDbpManager.ItemSet.DHash.TryGetValue(EigenschapItemId, out ItemRec);
				// Example: a real Item id that names an Item of another type yields an empty list
				// straight away, with GelezenUitMemDbOfBinFile true.
				LijstLeeg	= ItemRec == null || (ItemRec.ItemType != DhDbItemType.Eigenschap && ItemRec.ItemType != DhDbItemType.Eis);
			}
			if(!LijstLeeg && IsAlRecWildcard)
			{
				MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out AlgObjRec);
				LijstLeeg	= AlgObjRec == null;
			}
			if(LijstLeeg)
			{
				GelezenUitMemDbOfBinFile	= true;
				EigenschappenList	= new List<DhDbInfoEigenschap>(0);
				return EigenschappenList;
			}

			Boolean ItemIsZoekbaar	= ItemRec != null && (ItemRec.ItemVlaggen & DhDbItemVlag.IsZoekbaarInDelenDoorBgg) != 0;
			Boolean AoIsItemContainer	= AlgObjRec != null && (AlgObjRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject || AlgObjRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject);

			// Bepaal waar de lijst vandaan komt.
			if(AlleenZoekbareEigs || !MemDbpManager.ZOEKMODUS)
			{
				// Memory is the source when only searchable records are asked for or ZOEKMODUS is
				// off, matching VerifieerVoegToeDoorUser's rule, which keeps searchable records in
				// memory.
				LijstUitMem	= true;
			}
			else if(IsAlRecWildcard)
			{
				// A single pair is served from memory when the AlgObject is an ItemContainer or
				// the Item is searchable in parts, both cases the storage rule keeps in memory.
				// Otherwise it needs the bin file.
				if(IsItRecWildcard)
				{
					if(AoIsItemContainer || ItemIsZoekbaar)
					{
						LijstUitMem	= true;
					}
					else if(MemDbpManager.BinFileIsOpenModus)
					{
						LijstUitBin	= true;
					}
					else
					{
						LijstNietInMem	= true;
					}
				}
				else if(AoIsItemContainer)
				{
					LijstUitMem	= true;
				}
				else if(MemDbpManager.BinFileIsOpenModus)
				{
					// For an ordinary AlgObject with the bin file open, memory gives its in-memory
					// records. When its OnzoekbareEigFilePos is not the MAX_ONZ_EIGS_HASHKEY
					// marker, its disk block adds the rest.
					LijstUitMem	= true;
					if(AlgObjRec.OnzoekbareEigFilePos != MAX_ONZ_EIGS_HASHKEY)
					{
						LijstUitMemBinHash	= true;
					}
				}
				else
				{
					LijstNietInMem	= true;
				}
			}
			else if(IsItRecWildcard)
			{
				if(ItemIsZoekbaar)
				{
					LijstUitMem	= true;
				}
				else if(MemDbpManager.BinFileIsOpenModus)
				{
					LijstUitBin	= true;
				}
				else
				{
					LijstNietInMem	= true;
				}
			}
			else if(MemDbpManager.BinFileIsOpenModus)
			{
				LijstUitBin	= true;
			}
			else
			{
				LijstNietInMem	= true;
			}

			// Lijst uit Bin file.
			if(LijstUitBin)
			{
				// Every path that sets LijstUitBin ends in one of these throws; the first two name
				// which id shape was not accepted.
				if(!IsAlRecWildcard)
				{
					throw new DhDbException("MDBEIGST_LELYUS_BFAOWLD", DhDbLogSeverity.Fatal, DbTagLees+" AlgObjectId mag niet wildcard zijn voor eig-leeslijst uit binfile");
				}
				if(IsItRecWildcard)
				{
					throw new DhDbException("MDBEIGST_LELYUS_BFITMWLD", DhDbLogSeverity.Fatal, DbTagLees+" ItemId moet wildcard zijn voor eig-leeslijst uit binfile");
				}
				throw new DhDbException("MDBEIGST_LELYUS_BFNTSUPP", DhDbLogSeverity.Fatal, DbTagLees+" Deze eig-leeslijst uit binfile is niet ondersteund");
			}

			if(LijstNietInMem)
			{
				GelezenUitMemDbOfBinFile	= false;
				return null;
			}

			// From here, one of four memory walks fills the list: a single pair lookup, the
			// AlgObject's queue, the Item's object queue, or all of DHash.
			DhDbLog.LogAssert(LijstUitMem, "MDBEIGST_LELYUS_LSUTMEMDB");
			if(IsAlRecWildcard)
			{
				if(IsItRecWildcard)
				{
					// Een AlgObject plus Item heeft 0 of 1 record.
					DhDbEigenschapKeyRec EigenschapRecKey	= new DhDbEigenschapKeyRec(AlgObjectId, EigenschapItemId);
					DhDbEigenschapRec EigenschapRec;
					DHash.TryGetValue(EigenschapRecKey, out EigenschapRec);

					if(EigenschapRec != null && (!AlleenZoekbareEigs || (EigenschapRec.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0))
					{
						EigenschappenList	= new List<DhDbInfoEigenschap>(1);
						DhDbInfoEigenschap E	= EigRec2InfoEig(EigenschapRec, InclFlexData);
						EigenschappenList.Add(E);
					}
				}
				else
				{
					// Alle Eigenschappen van het AlgObject.
					EigenschappenList	= new List<DhDbInfoEigenschap>();
					// The queue is circular with a head node. The walk starts after the head and
					// stops on returning to it, so an empty queue yields no entries.
					DhDbQueueItem NEigenschapRec	= AlgObjRec.QOmvatEigenschappen.Next;
					for(; NEigenschapRec!=NEigenschapRec.QHead; NEigenschapRec=NEigenschapRec.Next)
					{
						DhDbEigenschapRec H	= (DhDbEigenschapRec)NEigenschapRec.Data;
						if(!AlleenZoekbareEigs || (H.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0)
						{
							DhDbInfoEigenschap E	= EigRec2InfoEig(H, InclFlexData);
							EigenschappenList.Add(E);
						}
					}

					if(LijstUitMemBinHash)
					{
						// Voeg de onzoekbare Eigenschappen uit de BinFile toe.
						DhDbLog.LogAssert(AlgObjRec.OnzoekbareEigFilePos != UInt32.MaxValue, "MDBEIGST_LELYUS_FLPOSONBP");
						// The AlgObject's disk block is read as a temporary AlgObject record whose
						// queue holds the disk-only Eigenschappen. They are added without the
						// searchable filter, since this path is reached only when
						// AlleenZoekbareEigs is false, and at least one must be there.
						MemDbpManager.BinFileStream.Position	= OnzoekbareEigenschapHashFilePosOffset + AlgObjRec.OnzoekbareEigFilePos;
						UInt64 BinFileBufferPosMet0	= 0;
						DhDbAlgObjectRec AoRec	= new DhDbAlgObjectRec(MemDbpManager.BinFileReader, false, false, false, MemDbpManager, ref BinFileBufferPosMet0, null);

						Boolean LUitBinHash = false;
						NEigenschapRec	= AoRec.QOmvatEigenschappen.Next;
						for(; NEigenschapRec!=NEigenschapRec.QHead; NEigenschapRec=NEigenschapRec.Next)
						{
							LUitBinHash =true;
							DhDbInfoEigenschap E	= EigRec2InfoEig((DhDbEigenschapRec)NEigenschapRec.Data, InclFlexData);
							EigenschappenList.Add(E);
						}
						DhDbLog.LogAssert(LUitBinHash, "MDBEIGST_LELYUS_NOBNFLEIGS");
					}
				}
			}
			else if(IsItRecWildcard)
			{
				// Alle Eigenschappen van het Item.
				EigenschappenList	= new List<DhDbInfoEigenschap>();
				for(DhDbQueueItem NEigenschapRec=ItemRec.QOmvatObjecten.Next;NEigenschapRec!=NEigenschapRec.QHead;NEigenschapRec=NEigenschapRec.Next)
				{
					DhDbEigenschapRec H	= (DhDbEigenschapRec)NEigenschapRec.Data;
					if(!AlleenZoekbareEigs || (H.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0)
					{
						DhDbInfoEigenschap E	= EigRec2InfoEig(H, InclFlexData);
						EigenschappenList.Add(E);
					}
				}
			}
			else
			{
				// Alle Eigenschappen.
				if(AlleenZoekbareEigs)
				{
					EigenschappenList	= new List<DhDbInfoEigenschap>();
				}
				else
				{
					// Without the filter every record is listed, so the list is presized to
					// DHash.Count.
					EigenschappenList	= new List<DhDbInfoEigenschap>(DHash.Count);
				}
				foreach(KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> Paar in DHash)
				{
					DhDbEigenschapRec H	= Paar.Value;
					if(!AlleenZoekbareEigs || (H.EigVlaggen & DhDbEigVlag.IsZoekbaar) != 0)
					{
						DhDbInfoEigenschap E	= EigRec2InfoEig(H, InclFlexData);
						EigenschappenList.Add(E);
					}
				}
			}

			// An empty result is replaced by a fresh zero-capacity list, so memory paths never
			// return null.
			if (EigenschappenList == null || EigenschappenList.Count == 0)
			{
				EigenschappenList	= new List<DhDbInfoEigenschap>(0);
			}
			GelezenUitMemDbOfBinFile	= true;
			return EigenschappenList;
		}
		/// <summary>
		/// Converts a record into the public info form, with the location set to the default level.
		/// A null Waarde becomes the text '&lt;geen waarde&gt;', and FlexData is left empty unless
		/// asked for.
		/// </summary>
		private static DhDbInfoEigenschap EigRec2InfoEig(DhDbEigenschapRec EigenschapRec, Boolean InclFlexData)
		{
			String FlexData;
			if(InclFlexData)
			{
				FlexData	= EigenschapRec.FlexData;
			}
			else
			{
				FlexData	= String.Empty;
			}

			String Waarde;
			if(EigenschapRec.Waarde == null)
			{
				Waarde	= "<geen waarde>";
			}
			else
			{
				Waarde	= EigenschapRec.Waarde;
			}

			Guid AlgObjectId, EigenschapItemId;
			// A full record, read from the bin file, carries its own ids; a memory record takes
			// them from the AlgObject and Item at the heads of its queues.
			DhDbEigenschapFullRec EigenschapFullRec	= EigenschapRec as DhDbEigenschapFullRec;
			if(EigenschapFullRec == null)
			{
				AlgObjectId			= ((DhDbAlgObjectRec)EigenschapRec.QHoortBijAlgObject.QHead.Data).Id;
				EigenschapItemId	= ((DhDbItemRec)EigenschapRec.QHoortBijItem.QHead.Data).Id;
			}
			else
			{
				AlgObjectId			= EigenschapFullRec.AlgObjectId;
				EigenschapItemId	= EigenschapFullRec.EigenschapItemId;
			}

			DhDbEigenschap DataModelEigenschap	= new DhDbEigenschap(AlgObjectId, EigenschapItemId, Waarde,
				EigenschapRec.Classificaties, EigenschapRec.EigVlaggen, EigenschapRec.Toelichting,
				EigenschapRec.Bereik, FlexData,
				EigenschapRec.MeetFlexData);

			DhDbInfoEigenschap InfoEigenschap	= new DhDbInfoEigenschap();
			InfoEigenschap.Record			= DataModelEigenschap;
			InfoEigenschap.LocatieInfo		= new DhDbLocatieInfo();
			InfoEigenschap.LocatieInfo.InDefaultNivo		= true;
			InfoEigenschap.LocatieInfo.InAlternatiefNivo	= DhDbInDbNivo.False;

			return InfoEigenschap;
		}

		/// <summary>
		/// Eigenschap, ItemMapping and ObjectMapping records form one family, applied per
		/// AlgObject.
		/// </summary>
		static private Boolean DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
		{
			DhDbMemDbpTabellen Tabel	= DFileRecKop.Tabel;
			return Tabel==DhDbMemDbpTabellen.Eigenschap || Tabel==DhDbMemDbpTabellen.ItemMapping || Tabel==DhDbMemDbpTabellen.ObjectMapping;
		}
		/// <summary>
		/// Merges the delta records for one AlgObject into its Eigenschap queue, walking both
		/// together by Item id as two ascending sequences. DFileRecKop holds the current delta
		/// header. A lower queue id moves the queue on. A higher id, or the end of the queue,
		/// inserts a new Eigenschap before the current entry. An equal id deletes the entry or
		/// hands the change to it. After each consumed delta record, the next header decides
		/// whether the loop goes on.
		/// </summary>
		internal void BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbAlgObjectRec MoederAlgObject)
		{
			// Ga deze familie-tabel alleen doen als ie bij dit algobject hoort.
			Boolean IsHoortBijAlgObj	= DeltaFileRecTabelIsFamilie(DFileRecKop) && DFileRecKop.AlgObjectId1==MoederAlgObject.Id;
			if(!IsHoortBijAlgObj)
			{
				return;
			}

			// Begin aan de bovenkant van de eigenschappenqueue.
			DhDbQueueItem EigenschappenQHead	= MoederAlgObject.QOmvatEigenschappen;
			DhDbQueueItem EigenschapQI			= EigenschappenQHead.Next;

			// Loop tot we door de familie-tabellen heen zijn.
			DhDbEigenschapFullRec EigenschappenRec	= null;
			// Trace with queue items A and C and delta headers 'B add' then 'C delete': A < B
			// moves on. C > B inserts B before C and reads the next header. C equals C, so C is
			// removed and the next header is read; the loop ends once that header belongs to
			// another AlgObject or table family.
			do
			{
				Boolean KeyEigInVOvVBinFile				= false;
				Boolean KeyEigIsAchterVOvVBinFile		= false;
				Boolean DoEerstVolgendFileRecVanVOvV	= false;

				// Loop door het aangeleverde bin-bestand een voor een de eigenschapsrecords.
				if(EigenschappenRec==null && EigenschapQI!=EigenschappenQHead)
				{
					EigenschappenRec	= (DhDbEigenschapFullRec)EigenschapQI.Data;
				}

				// Is het einde van huidige Q bereikt, Doe dan een extra beweging op het einde van de iteratie.
				if(EigenschappenRec != null)
				{
					// Item ids are compared with Guid ordering, the same ordering used by the sort
					// of each AlgObject's queue.
					Int32 Cmp	= EigenschappenRec.EigenschapItemId.CompareTo(DFileRecKop.ItemId1);
					if(Cmp < 0)
					{
						KeyEigInVOvVBinFile	= true;
					}
					else if(Cmp > 0)
					{
						KeyEigIsAchterVOvVBinFile	= true;
					}
					else
					{
						// Only a delete of the Eigenschap itself removes the queue entry; a change
						// to it or to one of its mappings is passed to the record with the same
						// header and reader.
						if(DFileRecKop.Tabel==DhDbMemDbpTabellen.Eigenschap && DFileRecKop.Actie==DhDbBinFileActie.Verwijder)
						{
							// Removal returns the following queue item, so the walk continues
							// without skipping one.
							EigenschapQI		= EigenschapQI.VerwijderUitQEnStapVerder();
							EigenschappenRec	= null;
							DFileRecKop.Read(BinR);
							DoEerstVolgendFileRecVanVOvV	= true;
						}
						else
						{
							EigenschappenRec.BinVerwerkVerschilFile(BinR, DFileRecKop);
							EigenschappenRec	= null;
							EigenschapQI		= EigenschapQI.Next;
							DoEerstVolgendFileRecVanVOvV	= true;
						}
					}
				}
				else
				{
					// An exhausted queue means every remaining delta record for this AlgObject
					// comes after all entries and must be an add.
					KeyEigIsAchterVOvVBinFile	= true;
				}

				if(KeyEigInVOvVBinFile)
				{
					EigenschappenRec	= null;
					EigenschapQI		= EigenschapQI.Next;
				}
				else if(KeyEigIsAchterVOvVBinFile)
				{
					// Maak een nieuw record van het type Eigenschap en hang het voor de huidige in de queue.
					DhDbLog.LogAssert(DFileRecKop.Tabel==DhDbMemDbpTabellen.Eigenschap, "MDBEIGST_BINVVF_TABERR");
					DhDbLog.LogAssert(DFileRecKop.Actie==DhDbBinFileActie.VoegToe, "MDBEIGST_BINVVF_ACTERR");
					// The new record is built from the delta stream and linked just before the
					// current queue item, or before the head (that is, at the end) when the queue
					// is exhausted, which keeps Item id order. The returned queue item becomes its
					// link to the AlgObject.
					DhDbEigenschapFullRec Nieuw	= new DhDbEigenschapFullRec(BinR, null, false, false, DFileRecKop, this);
					Nieuw.QHoortBijAlgObject	= EigenschapQI.VoegAanQToeVlakVoor(Nieuw);
					// The header of the next delta record is read only after the record body.
					DFileRecKop.Read(BinR);
					DoEerstVolgendFileRecVanVOvV	= true;
				}

				if(DoEerstVolgendFileRecVanVOvV)
				{
					// Only a consumed delta record changes the header, so the family and AlgObject
					// test is redone only then.
					IsHoortBijAlgObj	= DeltaFileRecTabelIsFamilie(DFileRecKop) && DFileRecKop.AlgObjectId1==MoederAlgObject.Id;
				}
			} while(IsHoortBijAlgObj);
		}

		/// <summary>
		/// Finds the relative position of a disk-only Eigenschap and adds
		/// OnzoekbareEigenschapHashFilePosOffset, or returns Int64.MaxValue when it is absent. The
		/// bucket's slots run from Hash[b] to Hash[b+1]-1 and are binary-searched on the combined
		/// key, which relies on each bucket being in ascending key order. For an empty bucket End
		/// is below Beg, so the loop never runs.
		/// </summary>
		internal Int64 HashNaarFilePositie(UInt32 AlgObjTechId, UInt16 ItemTechId)
		{
			UInt32 EigTechId;
			UInt32 HashAdres	= HashNaarHashAdres(AlgObjTechId, ItemTechId, out EigTechId);

			Int64 Beg	= OnzoekbareEigenschapHash[HashAdres];
			Int64 End	= (Int64)OnzoekbareEigenschapHash[HashAdres+1]-1;

			Boolean Found	= false;
			Int64 MID		= -1;
			// Example: bucket starts 8 and 11 give slots 8, 9 and 10, and the first probe is slot
			// 9.
			while(Beg <= End)
			{
				MID	= (Beg+End)/2;
				UInt32 Key	= OnzoekbareEigenschapHashRecRow[MID].HashKey;

				if(Key > EigTechId)
				{
					End	= MID-1;
				}
				else if(Key < EigTechId)
				{
					Beg	= MID+1;
				}
				else
				{
					Found	= true;
					break;
				}
			}

			if(Found)
			{
				return OnzoekbareEigenschapHashFilePosOffset+OnzoekbareEigenschapHashRecRow[MID].FilePos;
			}
			return Int64.MaxValue;
		}

		/// <summary>
		/// Builds the combined key from both tech ids, hashes it, and reduces the hash modulo
		/// AantHashBuckets to a bucket number. Example: with 100 Items, AlgObject tech id 3 and
		/// Item tech id 7 give key 307. CheckOnzoekbareEigHashKeyOverflow keeps such keys within
		/// UInt32.
		/// </summary>
		private UInt32 HashNaarHashAdres(UInt32 AlgObjTechId, UInt16 ItemTechId, out UInt32 EigTechId)
		{
			// Geef een unieke getal aan deze combinatie van AlgObjTechId en ItemTechId.
			EigTechId	= AlgObjTechId*AantItemMetTechId+ItemTechId;

			// Jenkins one-at-a-time hash over de 4 bytes.
			UInt32 H	= 0;
			UInt32 RestSleutel	= EigTechId;
			// Bytes are taken from the least significant end, so key 307 feeds 51, 1, 0 and 0.
			for(Int32 BytenVanKluisGetalLoopteller = 0; BytenVanKluisGetalLoopteller < 4; BytenVanKluisGetalLoopteller++)
			{
				UInt32 Byte	= RestSleutel&255;
				RestSleutel	= RestSleutel>>8;

				H	+= Byte;
				H	+= H << 10;
				H	^= H >> 6;
			}

			// The final shifts spread the last byte's bits through the whole word before the
			// modulo picks the bucket.
			H	+= H << 3;
			H	^= H >> 11;
			H	+= H << 15;

			H	%= AantHashBuckets;

			return H;
		}

		/// <summary>
		/// Build step for one disk-only record. The bucket's current counter becomes the record's
		/// slot in that bucket and is then raised, so records keep their arrival order inside a
		/// bucket. Example: a third record hashed to bucket 5 gets BucketIndex 2, and the counter
		/// goes to 3. The Item must be in OnzoekbareItemsDHash; the lookup inside the assert fills
		/// ItemTechId.
		/// </summary>
		internal void VoegEigAanOnzoekbareEigHashToe(DhDbAlgObjectRec AlgObjRec, DhDbEigenschapFullRec EigFullRec, UInt32 FilePos)
		{
			UInt16 ItemTechId;
			DhDbLog.LogAssert(OnzoekbareItemsDHash.TryGetValue(EigFullRec.EigenschapItemId, out ItemTechId), "MDBEIGST_VEAOZEHT_NOITEM");
			UInt32 EigTechId;
			UInt32 HashAdres	= HashNaarHashAdres(AlgObjRec.TechId, ItemTechId, out EigTechId);

			UInt32 BucketIndex	= OnzoekbareEigenschapHash[HashAdres];
			OnzoekbareEigenschapHashInfoRow[OnzoekbareEigenschapHashInfoRowIndex]	= new DhDbOnzoekbareEigenschapHashInformatie(EigTechId, FilePos, HashAdres, BucketIndex);

			++OnzoekbareEigenschapHashInfoRowIndex;
			++OnzoekbareEigenschapHash[HashAdres];
		}

		/// <summary>
		/// The Item count must stay below UInt16.MaxValue, which marks an Item without a tech id.
		/// The product of both counts must be nonzero and at most MAX_ONZ_EIGS_HASHKEY; the largest
		/// key is that product minus one, so every key fits. Example: 100000 AlgObjects times 40000
		/// Items is 4,000,000,000 and passes, while 120000 times 40000 is too large.
		/// </summary>
		internal static void CheckOnzoekbareEigHashKeyOverflow(UInt32 NAlgObjectMetTechId, UInt32 NItemMetTechId)
		{
			DhDbLog.LogAssert(NItemMetTechId<UInt16.MaxValue, "MDBEIGST_CHOZEIGHKO_NOZITEM");

			UInt64 LongOZEIGGetalNaderRekenen	= (UInt64)NAlgObjectMetTechId*(UInt64)NItemMetTechId;
			DhDbLog.LogAssert(LongOZEIGGetalNaderRekenen != 0, "MDBEIGST_CHOZEIGHKO_WORCAS0");
			DhDbLog.LogAssert(LongOZEIGGetalNaderRekenen <= MAX_ONZ_EIGS_HASHKEY, "MDBEIGST_CHOZEIGHKO_OFLOWOZEIG");
		}
		/// <summary>
		/// Sets the counts and allocates the final disk-hash tables. The bucket count is the record
		/// count divided by 25, rounded up: 1000 records give 40 buckets, 1001 give 41. The offset
		/// table has one extra entry for the end of the last bucket. With BerekenHashInfo, the
		/// build-only tables are allocated too; without it only the final tables exist, as
		/// BinReadOnzoekbareEigenschappenHash needs.
		/// </summary>
		internal void InitialiseerOnzoekbareEigHash(UInt32 NAlgObjectMetTechId, UInt32 NItemMetTechId, UInt32 NEigInDiscDbSegment, Boolean BerekenHashInfo)
		{
			CheckOnzoekbareEigHashKeyOverflow(NAlgObjectMetTechId, NItemMetTechId);

			DhDbLog.LogAssert(NEigInDiscDbSegment<Int32.MaxValue, "MDBEIGST_INIOZEIGHA_NOZEIGS");

			AantAlgObjectMetTechId	= NAlgObjectMetTechId;
			AantItemMetTechId	= (UInt16)NItemMetTechId;
			AantOnzoekbareEigs	= NEigInDiscDbSegment;											// 25 gem
			AantHashBuckets		= (AantOnzoekbareEigs + 25-1)/25;								// Aantal segmenten in de hash.
			OnzoekbareEigenschapHash	= new UInt32 [AantHashBuckets+1];
			OnzoekbareEigenschapHashRecRow	= new DhDbOnzoekbareEigenschapHashRecord[AantOnzoekbareEigs];

			// Deze tabellen worden alleen gebruikt tijdens de initialisatie, daarna gaan ze weg.
			if(BerekenHashInfo)
			{
				OnzoekbareEigenschapHashInfoRow	= new DhDbOnzoekbareEigenschapHashInformatie[AantOnzoekbareEigs];
				OnzoekbareEigenschapHashInfoRowIndex	= 0;
				OnzoekbareItemsDHash = new Dictionary<Guid, UInt16>((Int32)AantItemMetTechId);

				// Fingerprint.
				UInt64 N		= AantAlgObjectMetTechId*AantItemMetTechId;
				UInt64 Space	= MAX_ONZ_EIGS_HASHKEY/N;
				DhDbLog.LogTrace("MDBEIGST_INIOZEIGHA_OZEIGSSTAT", DhDbLogSeverity.Trace, DbTagDefault+" Statistiek voor hashing: #OZEIG="+NEigInDiscDbSegment+" #buckets="+AantHashBuckets+" #AO="+AantAlgObjectMetTechId+" #IT="+AantItemMetTechId+" space="+Space);
			}
		}

		/// <summary>
		/// Turns the build-time counters into the final hash after every disk-only record has been
		/// added. The asserts require one note per record and one tech id per Item. Counts become
		/// start offsets from the top down, and each note lands at its bucket start plus its slot.
		/// The build-only tables are then dropped. With AnalyseerHash, bucket statistics are logged
		/// and the compact-form check in DhDbHashHulp runs.
		/// </summary>
		internal void MaakOnzoekbareEigHashAf(Boolean AnalyseerHash)
		{
			//p13n: Alle gegevens om de hash samen te stellen moeten nu zijn ingevuld.
			DhDbLog.LogAssert(AantOnzoekbareEigs==OnzoekbareEigenschapHashInfoRowIndex, "MDBEIGST_MKOZEIGHA_NOZEIG");
			DhDbLog.LogAssert(AantItemMetTechId==OnzoekbareItemsDHash.Count, "MDBEIGST_MKOZEIGHA_NOZITEM");

			// Maak de hashtabellen af: de bucket-adressen
			OnzoekbareEigenschapHash[AantHashBuckets]	= AantOnzoekbareEigs;
			// Example: counts 2, 0 and 3 with 5 records give Hash[3]=5, Hash[2]=2, Hash[1]=2 and
			// Hash[0]=0. A start of 0 confirms that the counts summed to the total.
			for(Int32 IDX = (Int32)AantHashBuckets-1; IDX >= 0; IDX--)
			{
				OnzoekbareEigenschapHash[IDX]	= OnzoekbareEigenschapHash[IDX+1]-OnzoekbareEigenschapHash[IDX];
			}
			DhDbLog.LogAssert(OnzoekbareEigenschapHash[0]==0, "MDBEIGST_MKOZEIGHA_BUCKET0");

			// Maak de hashtabellen af: de structuren.
			for(Int32 Tel=0; Tel<AantOnzoekbareEigs; Tel++)
			{
				DhDbOnzoekbareEigenschapHashInformatie Row	= OnzoekbareEigenschapHashInfoRow[Tel];

				UInt32 NieuweIDX	= OnzoekbareEigenschapHash[Row.HashAdres]+Row.BucketIndex;
				// Example: with starts 0, 2 and 2, a note in bucket 2 with slot 1 goes to slot 3.
				OnzoekbareEigenschapHashRecRow[NieuweIDX]	= new DhDbOnzoekbareEigenschapHashRecord(Row.HashKey, Row.FilePos);
			}
			// An unfilled slot keeps the struct default FilePos of zero, so this check treats zero
			// as empty, which requires every real relative position to be nonzero.
			for(Int32 Tel=0; Tel<AantOnzoekbareEigs; Tel++)
			{
				DhDbLog.LogAssert(OnzoekbareEigenschapHashRecRow[Tel].FilePos!=UInt32.MinValue, "MDBEIGST_MKOZEIGHA_NOREC");
			}

			// Alle hulpmiddelen zijn niet meer nodig.
			ResetOnzEigHashHulpDatastructuren();

			if(AnalyseerHash)
			{
				// Laatste bucket: >= 200.
				Int32[] BucketLengtePopulaties	= new Int32[200+1];
				for(Int32 IDX=0; IDX <= 200; IDX++)
				{
					BucketLengtePopulaties[IDX]	= 0;
				}

				UInt64 PositieveZoektijd		= 0;
				Double NegatieveZoektijd		= 0;
				UInt64 NegatieveZoektijdOrdinair= 0;
				UInt64 NegatieveZoektijdRand	= 0;
				UInt64 MaxBucketLen				= 0;
				UInt64 OverflowGetal			= 0;
				Double PositieveZoekSchatting	= 0;
				Double NegatieveZoekSchatting	= 0;

				for(UInt32 Pos=0; Pos < AantHashBuckets; Pos++)
				{
					UInt64 BucketLen=  OnzoekbareEigenschapHash[Pos+1]-OnzoekbareEigenschapHash[Pos];
					if(BucketLen > 200)
					{
						BucketLengtePopulaties[200]++;
					}
					else
					{
						BucketLengtePopulaties[BucketLen]++;
					}

					if(BucketLen != 0)
					{
						// Summing L(L+1) and dividing by twice the record count gives the mean
						// compares for a hit with a linear scan, since a bucket of L costs
						// 1+...+L. Example: buckets of 3 and 1 over 4 records give (12+2)/8 =
						// 1.75.
						PositieveZoektijd	+= BucketLen*(BucketLen+1);
						NegatieveZoektijd	+= BucketLen*(0.5+1.0/(BucketLen+1));

						NegatieveZoektijdOrdinair	+= BucketLen;
						NegatieveZoektijdRand		+= 2;

						// Log2(L+1) stands for binary-search steps in a bucket of L; it is
						// weighted per record for hits and per bucket for misses.
						Double BucketLenDouble		= Math.Log(BucketLen+1, 2);
						PositieveZoekSchatting	+= BucketLen*BucketLenDouble;
						NegatieveZoekSchatting	+= BucketLenDouble;

						if(BucketLen > 1)
						{
							// Every record after the first in its bucket counts as overflow;
							// buckets of 3 and 1 over 4 records give 2, reported as 50%.
							OverflowGetal	+= BucketLen-1;
						}

						if(BucketLen > MaxBucketLen)
						{
							MaxBucketLen	= BucketLen;
						}
					}
					else
					{
						NegatieveZoektijdRand	+= 1;
					}
				}

				Double PositieveZoekEnergie	= ((Double)PositieveZoektijd/(AantOnzoekbareEigs*2));
				Double NegatieveZoekEnergieG= NegatieveZoektijd/AantHashBuckets;
				Double NegatieveZoekEnergieR= (Double)NegatieveZoektijdOrdinair/AantHashBuckets;
				Double NegatieveZoekEnergieD= (Double)NegatieveZoektijdRand/AantHashBuckets;

				Double Discipline	= (Double)OverflowGetal/AantOnzoekbareEigs*100;
				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_MAATSTAF1", DhDbLogSeverity.Trace, DbTagDefault+" Onzoekbare EIG hash: PosZoektijd="+PositieveZoekEnergie.ToString("G")+" NegZoektijdOrd="+NegatieveZoekEnergieG.ToString("G")+" NegZoektijdRand="+NegatieveZoekEnergieR.ToString("G")+" NegZoekDiscFactor="+NegatieveZoekEnergieD.ToString("G")+" Overflow="+Discipline.ToString("G")+"% WorstBucketLen="+MaxBucketLen+" AantEig="+AantOnzoekbareEigs+" AantBucket="+AantHashBuckets);

				Double PositieveZoekTijdSchatting			= PositieveZoekSchatting/AantOnzoekbareEigs;
				Double NegatieveZoekTijdSchatting			= NegatieveZoekSchatting/AantHashBuckets;
				Double PositieveZoekTijdSchattingLBA		= PositieveZoekTijdSchatting*1.41;
				Double NegatieveZoekTijdSchattingLBA		= NegatieveZoekTijdSchatting*1.56;

				Double Nlog2NSchatting				= Math.Log(AantOnzoekbareEigs+1, 2);
				Double PositieveNlog2NSchattingLBA	= Nlog2NSchatting*1.41;
				Double NegatieveNlog2NSchattingLBA	= Nlog2NSchatting*1.56;

				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_MAATSTAF21", DhDbLogSeverity.Trace, DbTagDefault+" PosBinSearch: factor=1 Zoektijd="+PositieveZoekTijdSchatting.ToString("G")+" OpN="+Nlog2NSchatting.ToString("G"));
				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_MAATSTAF22", DhDbLogSeverity.Trace, DbTagDefault+" PosBinSearch: factor="+1.41.ToString("G")+" Zoektijd="+PositieveZoekTijdSchattingLBA.ToString("G")+" OpN="+PositieveNlog2NSchattingLBA.ToString("G"));
				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_MAATSTAF23", DhDbLogSeverity.Trace, DbTagDefault+" NegBinSearch: factor=1 Zoektijd="+NegatieveZoekTijdSchatting.ToString("G")+" OpN="+Nlog2NSchatting.ToString("G"));
				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_MAATSTAF24", DhDbLogSeverity.Trace, DbTagDefault+" NegBinSearch: factor="+1.56.ToString("G")+" Zoektijd="+NegatieveZoekTijdSchattingLBA.ToString("G")+" OpN="+NegatieveNlog2NSchattingLBA.ToString("G"));

				Int32 Controle	= 0;
				StringBuilder Fingerprint	= new StringBuilder();
				// Starting at -6 makes the first nonzero length always open a '|Len:count' group.
				Int32 FingerPrintBeginLen	= -6;
				for(Int32 Len=0; Len < 200; Len++)
				{
					if(BucketLengtePopulaties[Len] != 0)
					{
						Int32 BucketDekking	= BucketLengtePopulaties[Len]*Len;
						Single B			= ((Single)BucketDekking)/AantOnzoekbareEigs*100;
						Single BO;
						if(Len > 1)
						{
							BO = ((Single)BucketLengtePopulaties[Len]*(Len-1))/AantOnzoekbareEigs*100;
						}
						else
						{
							BO = 0;
						}

						DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_BUCSTAT1", DhDbLogSeverity.Trace, DbTagDefault+" #buckets met len="+Len+": "+BucketLengtePopulaties[Len]+"\t->\t"+B.ToString("G")+"%\toverflowaandeel\t"+BO.ToString("G")+"%");
						Controle	+= BucketDekking;

						// Lengths more than 3 apart start a new '|Len:count' group; closer ones
						// append one comma per step and then the count. Example: populations 5, 10
						// and 2 at lengths 0, 1 and 3, then 1 at length 9, give '|0:5,10,,2|9:1',
						// and the closing step adds '|9|'.
						if(Len-FingerPrintBeginLen > 3)
						{
							Fingerprint.Append("|"+Len+":"+BucketLengtePopulaties[Len]);
						}
						else
						{
							Fingerprint.Append(',',Len-FingerPrintBeginLen);
							Fingerprint.Append(BucketLengtePopulaties[Len]);
						}
						FingerPrintBeginLen	= Len;
					}
				}
				Fingerprint.Append("|"+FingerPrintBeginLen+"|");

				// Controle van de laatste bucket.
				if(BucketLengtePopulaties[200] != 0)
				{
					DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_BUCSTAT2", DhDbLogSeverity.Trace, DbTagDefault+" #buckets met len>="+200+": "+BucketLengtePopulaties[200]);
				}
				else
				{
					// Buckets of 200 or more are not counted in Controle, so the sum of length
					// times population is checked against the record count only when there are
					// none.
					DhDbLog.LogAssert(Controle==AantOnzoekbareEigs, "MDBEIGST_MKOZEIGHA_BUCSTATERR");
				}

				DhDbLog.LogTrace("MDBEIGST_MKOZEIGHA_FINGPRT", DhDbLogSeverity.Trace, DbTagDefault+" FingerPrint: \t"+Fingerprint);

				// The compact-form check needs more than one record and more than one bucket, as
				// its constructor asserts.
				DhDbHashHulp DHashHulp	= new DhDbHashHulp(AantOnzoekbareEigs, AantHashBuckets, OnzoekbareEigenschapHash);
				DHashHulp.EvalueerVoorMiniOpslag();
			}
		}

		/// <summary>
		/// Checks whether the bucket start offsets could be stored compactly. Each offset would be
		/// a point on a straight line from 0 to N plus, per group of buckets, an anchor and a
		/// one-byte deviation. N is the record count, M the bucket count, and Row the M+1 start
		/// offsets.
		/// </summary>
		private class DhDbHashHulp
		{
			/// <summary>
			/// List node holding a bucket number X and its deviation Y; Prev and Next link it into
			/// the Y-ordered list built by BepaalStride.
			/// </summary>
			private class DhDbPunt
			{
				internal Int32 X;
				internal Int32 Y;

				internal DhDbPunt Prev;
				internal DhDbPunt Next;

				internal DhDbPunt(Int32 X, Int32 Y)
				{
					this.X	= X;
					this.Y	= Y;
				}
			}

			private UInt32 N;
			private UInt32 M;
			private UInt32[] Row;
			private Int64 Long2N;
			private Int64 Long2M;
			private Int64 LongM;

			/// <summary>
			/// Row must run from 0 at index 0 to N at index M, as MaakOnzoekbareEigHashAf produces,
			/// and both counts must exceed 1.
			/// </summary>
			internal DhDbHashHulp(UInt32 N, UInt32 M, UInt32[] Row)
			{
				DhDbLog.LogAssert(N>1, "MDBEIGSTHH_CTR_N");
				DhDbLog.LogAssert(M>1, "MDBEIGSTHH_CTR_M");
				DhDbLog.LogAssert(Row.Length==M+1, "MDBEIGSTHH_CTR_ROWLEN");
				DhDbLog.LogAssert(Row[0]==0, "MDBEIGSTHH_CTR_ROWFRST");
				DhDbLog.LogAssert(Row[M]==N, "MDBEIGSTHH_CTR_ROWLST");

				this.N	= N;
				this.M	= M;
				this.Row	= Row;

				LongM		= M;
				Long2M		= 2*LongM;
				Long2N		= 2*N;
			}

			/// <summary>
			/// Returns N*X/M rounded to the nearest integer, the offset bucket X would have if
			/// records were spread evenly, computed as (2NX+M) divided by 2M. Example: N=1000,
			/// M=40, X=10 gives 20040/80 = 250. The Int64 arithmetic keeps 2NX from overflowing.
			/// </summary>
			private UInt32 HellingFactor(Int32 X)
			{
				Int64 RetL	= Long2N*X+LongM;
				UInt32 RetI	= (UInt32)(RetL/Long2M);
				return RetI;
			}

			/// <summary>
			/// Deviation of the real start from the even line; in the example above, a real start
			/// of 262 gives 12.
			/// </summary>
			private Int32 RowMinHelling(Int32 X)
			{
				return (Int32)Row[X]-(Int32)HellingFactor(X);
			}

			/// <summary>
			/// Scans buckets 0 to M and returns the smallest bucket distance it records over which
			/// the deviation changes by more than 255, the limit of one byte, or Int32.MaxValue
			/// when it records none. The list between DimHead and VertIHead is ordered by Y: left
			/// of the newest point lie earlier points with smaller Y, right of it earlier points
			/// with larger Y, and points passed over are unlinked. StepCount counts list moves for
			/// the log.
			/// </summary>
			private Int32 BepaalStride(out Int32 StepCount)
			{
				Int32 DeltaX		= Int32.MaxValue;
				Int32 DeltaXMetYX	= -1;
				StepCount			= 0;

				// The first point starts as the only list member between the two sentinels, and as
				// both MaxHi and MinHi.
				DhDbPunt H0		= new DhDbPunt(0, RowMinHelling(0));
				DhDbPunt MaxHi	= H0;
				DhDbPunt MinHi	= H0;

				DhDbPunt DimHead		= new DhDbPunt(Int32.MinValue, Int32.MinValue);
				DhDbPunt VertIHead	= new DhDbPunt(Int32.MinValue, Int32.MaxValue);

				H0.Prev	= DimHead;
				DimHead.Next	= H0;
				H0.Next		= VertIHead;
				VertIHead.Prev	= H0;

				// Loop op de array.
				for(Int32 X=1; X <= M; X++)
				{
					DhDbPunt P		= H0;

					H0	= new DhDbPunt(X, RowMinHelling(X));
					DhDbPunt QX		= P;

					// Eerst naar onder toe.
					while(QX.Y >= H0.Y)
					{
						// Walks left, starting at the previous point, past every point not below
						// the new one. It ends on the nearest earlier point with smaller Y, or on
						// DimHead, whose Y is Int32.MinValue.
						QX=QX.Prev;
						StepCount++;
					}

					// Daarna naar boven toe.
					DhDbPunt MinLQ	= P;
					while(MinLQ.Y <= H0.Y)
					{
						// Likewise walks right to the nearest earlier point with larger Y, or to
						// VertIHead, whose Y is Int32.MaxValue. Equal Y values are passed in both
						// walks, so a point level with the new one leaves the list.
						MinLQ=MinLQ.Next;
						StepCount++;
					}

					// Relinking places the new point between the two points found; the points
					// walked past leave the list.
					QX.Next			= H0;
					H0.Prev			= QX;

					MinLQ.Prev		= H0;
					H0.Next			= MinLQ;

					// MaxHi.X < X == H0.X && MaxHi.Y < H0.Y.
					// H0.Y - MaxHi.Y <= 255 ?
					Int32 DY		= H0.Y - MaxHi.Y;
					// MaxHi tracks a low point to measure rises against. A point at or below it
					// replaces it. A rise of more than 255 moves it to the latest point found more
					// than 255 below the new one, and the distance becomes a candidate stride.
					if(DY <= 0)
					{
						MaxHi	= H0;
					}
					else if(DY > 255)
					{
						// H0 is veel hoger dan MaxHi.
						DhDbPunt MaxLo		= MaxHi.Next;
						StepCount++;
						Boolean AanpassenMin= false;
						while(H0.Y-MaxLo.Y > 255)
						{
							if(MaxLo.X > MaxHi.X)
							{
								MaxHi			= MaxLo;
								AanpassenMin	= true;
							}
							MaxLo=MaxLo.Next;
							StepCount++;
						}

						// DeltaX verkleinen.
						if(H0.X-MaxHi.X < DeltaX)
						{
							DeltaX			= H0.X - MaxHi.X;
							DeltaXMetYX		= MaxHi.X;
						}

						// The points left of the moved MaxHi are cut off by linking it straight to
						// DimHead.
						if(AanpassenMin)
						{
							MaxHi.Prev	= DimHead;
							DimHead.Next	= MaxHi;
						}
					}

					// MinHi.X < X == H0.X && MinHi.Y > H0.Y.
					// MinHi.Y - H0.Y <= 255 ?
					DY		= MinHi.Y - H0.Y;
					// The same steps mirrored: MinHi tracks a high point, and a drop of more than
					// 255 below it gives a candidate stride.
					if(DY <= 0)
					{
						MinHi	= H0;
					}
					else if(DY > 255)
					{
						// H0 is veel lager dan MinHi.
						DhDbPunt MinLo		= MinHi.Prev;
						StepCount++;
						Boolean AanpassenMax= false;
						while(MinLo.Y-H0.Y > 255)
						{
							if(MinLo.X > MinHi.X)
							{
								MinHi			= MinLo;
								AanpassenMax	= true;
							}
							MinLo=MinLo.Prev;
							StepCount++;
						}

						// DeltaX verkleinen.
						if(H0.X-MinHi.X < DeltaX)
						{
							DeltaX			= H0.X - MinHi.X;
							DeltaXMetYX		= MinHi.X;
						}

						if(AanpassenMax)
						{
							MinHi.Next	= VertIHead;
							VertIHead.Prev	= MinHi;
						}
					}
				}

				// DeltaXMetYX stays -1 when no change above 255 was seen; otherwise the chosen
				// pair is logged with both deviations.
				if(DeltaXMetYX==-1)
				{
					DhDbLog.LogTrace("MDBEIGSTHH_BEPSTRI_NOSTRID", DhDbLogSeverity.Trace, "Geen stride gevonden");
				}
				else
				{
					Int32 X0	= DeltaXMetYX;
					Int32 X1	= DeltaXMetYX+DeltaX;

					Int32 Y0	= RowMinHelling(X0);
					Int32 Y1	= RowMinHelling(X1);

					Int32 DeltaY= Y1-Y0;

					DhDbLog.LogTrace("MDBEIGSTHH_BEPSTRI_STRID", DhDbLogSeverity.Trace, "Stride=("+X0+","+Y0+")->("+X1+","+Y1+") DX="+DeltaX+" DY="+DeltaY);
				}

				return DeltaX;
			}

			/// <summary>
			/// Splits buckets 0 to M into equal groups no wider than the stride from BepaalStride.
			/// The lowest deviation of each group is stored as its anchor, and each bucket's
			/// deviation minus its anchor as one byte. Example: M=40 and stride 16 give (40+16)/16
			/// = 3 anchors and a group size of (40+3)/3 = 14. The last loop asserts that anchor
			/// plus byte plus HellingFactor gives back every Row entry.
			/// </summary>
			internal void EvalueerVoorMiniOpslag()
			{
				Int32 StepCount;
				Int32 XStride	= BepaalStride(out StepCount);

				// This is the number of anchors needed for M+1 points at this stride, rounded up.
				// The sum is divided as Int64, so Int32.MaxValue from BepaalStride gives one anchor.
				Int32 AantalAankers		= (Int32)((M+XStride)/XStride);
				// The group size spreads the M+1 buckets evenly over the anchors and is never
				// wider than the stride.
				Int32 YStride			= (Int32)(M+AantalAankers)/AantalAankers;

				Int32[] Anker			= new Int32[AantalAankers];

				Int32 YMin	= Int32.MaxValue;
				Int32 YMax	= Int32.MinValue;
				Int32 YMaxMax	= Int32.MinValue;

				for(Int32 Stride=0; Stride < AantalAankers; Stride++)
				{
					Int32 T0		= Stride*YStride;

					Int32 P0MinLin	= RowMinHelling(T0);
					Int32 P0MaxLin	= P0MinLin;

					// Alle marge scannen op minima en maxima.
					for(Int32 I=1; I < YStride; I++)
					{
						Int32 TI	= T0+I;
						// The last group may be shorter; its scan stops at bucket M.
						if(TI > M)
						{
							break;
						}

						Int32 PI	= RowMinHelling(TI);

						if(PI < P0MinLin)
						{
							P0MinLin	= PI;
						}
						else if(PI > P0MaxLin)
						{
							P0MaxLin	= PI;
						}
					}

					DhDbLog.LogTrace("MDBEIGSTHH_EVALVMO_STRDRAP", DhDbLogSeverity.Trace, "Stride="+Stride+" YMIN="+P0MinLin+" YMAX="+P0MaxLin+" Dy="+(P0MaxLin-P0MinLin));

					// Each group's deviations must fit in one byte above its anchor.
					DhDbLog.LogAssert(P0MaxLin-P0MinLin <= Byte.MaxValue, "MDBEIGSTHH_EVALVMO_DELTAY");

					Anker[Stride]	= P0MinLin;

					if(P0MinLin < YMin)
					{
						YMin	= P0MinLin;
					}
					if(P0MinLin > YMax)
					{
						YMax	= P0MinLin;
					}
					if(P0MaxLin > YMaxMax)
					{
						YMaxMax	= P0MaxLin;
					}
				}

				DhDbLog.LogTrace("MDBEIGSTHH_EVALVMO_RAPPORT", DhDbLogSeverity.Trace, "N="+N+" M="+M+" Stride="+XStride+"->"+YStride+" StepCount="+StepCount+" #Strides="+AantalAankers+" Offsets in "+YMin+".."+YMax+" ("+(YMax-YMin)+") YRange in "+YMin+".."+YMaxMax+" ("+(YMaxMax-YMin)+")");

				// Omzetting naar tabel.
				Byte[] Help	= new Byte[M+1];
				for(Int32 T=0; T <= M; T++)
				{
					Int32 R0	= RowMinHelling(T);
					// Bucket T belongs to group T divided by the group size, as in the scan above.
					Int32 IStr	= T/YStride;
					Int32 Y		= R0-Anker[IStr];
					DhDbLog.LogAssert(Y <= Byte.MaxValue, "MDBEIGSTHH_EVALVMO_YINCBIG");
					DhDbLog.LogAssert(Y >= Byte.MinValue, "MDBEIGSTHH_EVALVMO_YINCSML");
					Help[T]		= (Byte)Y;
				}

				for(Int32 I=0; I <= M; I++)
				{
					Int32 AnkerIndex	= I/YStride;
					// Rebuilds each offset from its three parts; any mismatch means the compact
					// form lost information.
					DhDbLog.LogAssert(Anker[AnkerIndex]+Help[I]+(Int32)HellingFactor(I)==Row[I], "MDBEIGSTHH_EVALVMO_ENDRES");
				}
			}
		}

		/// <summary>
		/// Writes the disk hash in the layout BinReadOnzoekbareEigenschappenHash reads: control
		/// byte, bucket count, each bucket's length, record count, then key and relative position
		/// for each slot in bucket order. Lengths, not offsets, are stored, and the reader rebuilds
		/// the offsets.
		/// </summary>
		internal void BinWriteOnzoekbareEigenschappenHash(BinaryWriter BinW)
		{
			BinWriteDynamischeOnzEigHashControlInfo(BinW);

			// Eerst het aantal buckets en per bucket de lengte.
			BinW.Write(AantHashBuckets);

			for(Int32 IDX=0; IDX < AantHashBuckets; IDX++)
			{
				UInt32 BucketLen	= OnzoekbareEigenschapHash[IDX+1]-OnzoekbareEigenschapHash[IDX];
				DhDbFiler.BinFileWriteAantal(BinW, BucketLen);
			}

			BinW.Write(AantOnzoekbareEigs);
			for(Int32 IDX=0; IDX < AantOnzoekbareEigs; IDX++)
			{
				DhDbOnzoekbareEigenschapHashRecord Row	= OnzoekbareEigenschapHashRecRow[IDX];
				BinW.Write(Row.HashKey);
				BinW.Write(Row.FilePos);
			}
		}
		/// <summary>
		/// Requires InitialiseerOnzoekbareEigHash to have run with the same counts: the tables must
		/// exist, and both stored counts must match. The lengths read fill the offset table and are
		/// converted to start offsets the same way as in MaakOnzoekbareEigHashAf.
		/// </summary>
		internal void BinReadOnzoekbareEigenschappenHash(BinaryReader BinR)
		{
			BinReadDynamischeOnzEigHashControlInfo(BinR);

			DhDbLog.LogAssert(BinR.ReadUInt32()==AantHashBuckets, "MDBEIGST_BNREAOZEIGHA_NBUCKETS");
			for(Int32 IDX=0; IDX < AantHashBuckets; IDX++)
			{
				OnzoekbareEigenschapHash[IDX]	= DhDbFiler.BinFileReadAantal(BinR);
			}

			DhDbLog.LogAssert(BinR.ReadUInt32()==AantOnzoekbareEigs, "MDBEIGST_BNREAOZEIGHA_NOZEIGS");
			for(Int32 IDX=0; IDX < AantOnzoekbareEigs; IDX++)
			{
				OnzoekbareEigenschapHashRecRow[IDX].HashKey	= BinR.ReadUInt32();
				OnzoekbareEigenschapHashRecRow[IDX].FilePos	= BinR.ReadUInt32();
			}

			OnzoekbareEigenschapHash[AantHashBuckets]	= AantOnzoekbareEigs;
			for(Int32 IDX = (Int32)AantHashBuckets-1; IDX >= 0; IDX--)
			{
				OnzoekbareEigenschapHash[IDX]	= OnzoekbareEigenschapHash[IDX+1]-OnzoekbareEigenschapHash[IDX];
			}
			DhDbLog.LogAssert(OnzoekbareEigenschapHash[0]==0, "MDBEIGST_BNREAOZEIGHA_BUCKET0");
		}

		/// <summary>
		/// Drops the build-only tables; lookups need only the final tables, so they keep working.
		/// </summary>
		private void ResetOnzEigHashHulpDatastructuren()
		{
			OnzoekbareEigenschapHashInfoRow		= null;
			OnzoekbareEigenschapHashInfoRowIndex	= 0;

			OnzoekbareItemsDHash				= null;
		}
		/// <summary>
		/// Drops the final tables and restores the not-set-up maximum in every count.
		/// </summary>
		internal void ResetOnzEigHashDefinitieveDatastructuren()
		{
			OnzoekbareEigenschapHash	= null;
			OnzoekbareEigenschapHashRecRow	= null;

			AantAlgObjectMetTechId	= UInt32.MaxValue;
			AantItemMetTechId		= UInt16.MaxValue;
			AantOnzoekbareEigs		= UInt32.MaxValue;
			AantHashBuckets			= UInt32.MaxValue;
		}

		//Hash control-info.
		internal static void BinWriteDynamischeOnzEigHashControlInfo(BinaryWriter BinW)
		{
			BinW.Write(DYNAMISCHE_ONZ_EIGS_HASHCONTROL_TYPE);
		}
		/// <summary>
		/// Throws a FatalBinFile exception when the byte read differs from the expected control
		/// type.
		/// </summary>
		internal static void BinReadDynamischeOnzEigHashControlInfo(BinaryReader BinR)
		{
			Byte DYN_CNTRL_TYPE	= BinR.ReadByte();
			if(DYN_CNTRL_TYPE != DYNAMISCHE_ONZ_EIGS_HASHCONTROL_TYPE)
			{
				throw new DhDbException("MDBEIGST_BNREADOEHCI_DYNHSHCNT", DhDbLogSeverity.FatalBinFile, "Dynamische onzoekbare eigenschappen hash controle type in BinFile is "+DYN_CNTRL_TYPE+" ipv "+DYNAMISCHE_ONZ_EIGS_HASHCONTROL_TYPE);
			}
		}
		/// <summary>
		/// Records that the static control info takes one byte in the output file, matching the
		/// single byte written.
		/// </summary>
		internal void BinWriteStatischeOnzEigHashControlInfo(BinaryWriter BinW)
		{
			BinW.Write(STATISCHE_ONZ_EIGS_HASHCONTROL_TYPE);

			MemDbpManager.OutputBinFileBoekhouding.LengteStatischeOnzEigHashControlInfo	= 1;
		}
		internal static void BinReadStatischeOnzEigHashControlInfo(BinaryReader BinR, Boolean Onthouden)
		{
			Byte STATstaticControlType	= BinR.ReadByte();
			if(STATstaticControlType != STATISCHE_ONZ_EIGS_HASHCONTROL_TYPE)
			{
				throw new DhDbException("MDBEIGST_BNREASOEHCI_STTHSHCNT", DhDbLogSeverity.FatalBinFile, "Statische onzoekbare eigenschappen hash controle type in BinFile is "+STATstaticControlType+" ipv "+STATISCHE_ONZ_EIGS_HASHCONTROL_TYPE);
			}
		}

		/// <summary>
		/// Reads and checks the control byte from the old file and then the new one, so both
		/// readers move past this section, and writes a fresh byte to the delta.
		/// </summary>
		internal void BinMaakVerschilFileStatischeOnzEigHashControlInfo(BinaryReader BinRNew, BinaryReader BinROld, BinaryWriter BinWDelta)
		{
			BinReadStatischeOnzEigHashControlInfo(BinROld, false);

			BinReadStatischeOnzEigHashControlInfo(BinRNew, true);

			// Wegschrijven in delta-file.
			BinWriteStatischeOnzEigHashControlInfo(BinWDelta);
		}
		/// <summary>
		/// Reads and checks the control byte from the old file and the delta before writing one to
		/// the new file, so all three streams pass this section together.
		/// </summary>
		internal void BinVerwerkVerschilFileStatischeOnzEigHashControlInfo(BinaryReader BinROld, BinaryReader BinRDelta, BinaryWriter BinWNew)
		{
			BinReadStatischeOnzEigHashControlInfo(BinROld, false);

			BinReadStatischeOnzEigHashControlInfo(BinRDelta, true);

			// Wegschrijven.
			BinWriteStatischeOnzEigHashControlInfo(BinWNew);
		}
		#region Hulpmethoden
		/// <summary>
		/// With MoetBestaan, the record and its value must exist. Otherwise a missing record gives
		/// null, and a present one gives its Waarde, which may itself be null.
		/// </summary>
		internal String GeefWaarde(DhDbAlgObjectRec AoRec, DhDbItemRec ItemRec, Boolean MoetBestaan)
		{
			DhDbEigenschapKeyRec EigRecKey	= new DhDbEigenschapKeyRec(AoRec.Id, ItemRec.Id);
			DhDbEigenschapRec EigenschapRec;
			DHash.TryGetValue(EigRecKey, out EigenschapRec);

			if(MoetBestaan)
			{
				DhDbLog.LogAssert(EigenschapRec != null, "MDBEIGRC_GFWRD_NOEIG");
				DhDbLog.LogAssert(EigenschapRec.Waarde != null, "MDBEIGRC_GFWRD_NOVAL");
				return EigenschapRec.Waarde;
			}
			else
			{
				if(EigenschapRec == null)
				{
					return null;
				}
				return EigenschapRec.Waarde;
			}
		}
		#endregion Hulpmethoden

		#region Kluisobjectnrtaghelpers.
		/// <summary>
		/// The tags are read from the partition on every use and prefix log and exception texts for
		/// default, read and change operations.
		/// </summary>
		private String DbTagDefault	{get{return MemDbpManager.DBPartitie.KluisObjectNrTagDefault;}}
		private String DbTagLees{get{return MemDbpManager.DBPartitie.KluisObjectNrTagDbLees;}}
		private String DbTagMuteer	{get{return MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer;}}
		#endregion Kluisobjectnrtaghelpers.
	}
}
