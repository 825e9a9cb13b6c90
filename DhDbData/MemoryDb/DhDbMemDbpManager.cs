/*
 * Holds the in-memory copy of one database partition: the sets of classes, items, general objects,
 * properties and relations, and the shared static state for the binary storage files. The full
 * constructor builds every set with a back reference to this manager, then builds the derived
 * in-memory info. LeesTabellenInVoorSqlServerCe fills the sets from the physical database in a
 * fixed order. The CheckDbp methods then walk the filled sets' circular queues and either log or
 * throw on missing item containers, a missing ModelInfo record or broken instances, depending on
 * the lenient modes. TelAantallenAlgObjectenOp and DeelFilterMatchNummersUit apply the same
 * filter, so a count taken first matches the numbers handed out afterwards.
 */
using DorviNo;
using ValleZa;
using DhDbData.Kluis2;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DhDbData.MemoryDb
{
	public partial class DhDbMemDbpManager : IDhDbMemDbpManager
	{
		/// <summary>
		/// Partition this manager serves; its HPid sets HPidStr, and its KluisObjectNrTagDefault
		/// prefixes every check message.
		/// </summary>
		internal DhDbDBPartitie DBPartitie;

		internal DhDbAlgObjectTypeSet AlgObjectTypeSet;

		internal DhDbKlasseEnAoTypeSet KlasseEnAoTypeSet;

		internal DhDbKlasseTypeSet KlasseTypeSet;

		internal DhDbKlasseSet KlasseSet;

		internal DhDbItemSet ItemSet;

		internal DhDbAlgObjectSet AlgObjectSet;

		internal DhDbEigenschapSet EigenschapSet;

		internal DhDbDeelobjectRelatieSet DeelobjectRelatieSet;

		internal DhDbDeelobjectItemRelatieSet DeelobjectItemRelatieSet;

		internal DhDbOpbouwRelatieSet OpbouwRelatieSet;

		internal DhDbOpbouwItemRelatieSet OpbouwItemRelatieSet;

		internal AldeRenAlgObjectClusterRelatieSet AlgObjectClusterRelatieSet;

		internal DhDbAlgObjectClusterSet AlgObjectClusterSet;

		internal DhDbNlsfbAdmin NlsfbAdmin;

		internal DhDbMemDbpGlobals MemDbpGlobals;

		/// <summary>
		/// Flags about the loaded partition, kept as state on the manager for later use.
		/// </summary>
		internal bool VolgNrAdminRecordAanwezigInFysiekeDatabase;

		internal bool CylebexInfoAanwezig;

		internal bool FilterMatchInfoInBotsZijnGeinitialiseerd;

		/// <summary>
		/// Status of the in-memory partition.
		/// </summary>
		private DhDbMemDbpStatus MemDbpStatus;

		internal string BinFileTimeStampVersie;

		/// <summary>
		/// Shared by every manager; the static constructor starts it at Onbepaald with a null
		/// string form.
		/// </summary>
		internal static DhDbBinFileVersie BinFileVersieInGebruik;

		internal static string BinFileVersieInGebruikStr;

		/// <summary>
		/// The versions are "00.13" and HOOGSTE_BINFILE_VERSIE_STR must equal the last entry of
		/// BINFILE_VERSIE_ROW, which the static constructor asserts.
		/// </summary>
		internal const string BINFILE_VERSIE_V00_13 = "00.13";

		internal const string HOOGSTE_BINFILE_VERSIE_STR = "00.13";

		internal const DhDbBinFileVersie HOOGSTE_BINFILE_VERSIE = DhDbBinFileVersie.V00_13;

		/// <summary>
		/// Two-entry version table: slot 0 stays null and the last slot holds the highest version
		/// string.
		/// </summary>
		internal static readonly string[] BINFILE_VERSIE_ROW;

		internal DhDbBinFileBoekhouding OutputBinFileBoekhouding;

		internal bool BinFileIsOpenModus;

		/// <summary>
		/// Open binary file stream and its reader, used while BinFileIsOpenModus is set.
		/// </summary>
		internal Stream BinFileStream;

		internal BinaryReader BinFileReader;

		/// <summary>
		/// Set from the constructor's ZoekModus argument; table reading from SQL Server CE asserts
		/// that search mode is off.
		/// </summary>
		internal bool ZOEKMODUS;

		internal string HPidStr;

		/// <summary>
		/// Head versus other partition; CheckDbpVoorKapotteInstanties only looks for a head
		/// partition manager when this one is not the head.
		/// </summary>
		private DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType;

		/// <summary>
		/// Counts of markings in use, kept separately for general objects, items and opbouw item
		/// relations.
		/// </summary>
		internal int AantalMarkeringenInGebruikInAlgObjecten;

		internal int AantalMarkeringenInGebruikInItems;

		internal int AantalMarkeringenInGebruikInOirs;

		/// <summary>
		/// Both flags are set to true in the static constructor and never changed, being readonly.
		/// </summary>
		private static readonly bool ALTIJD_MEMDB_STATUS_CONTROLEREN;

		private static readonly bool STOP_BIJ_FALEN_MEMDB_STATUS_CONTROLE;

		/// <summary>
		/// Parts of the storage names: database stem, binary file prefix and the ".dat" extension.
		/// </summary>
		private const string DATABASE_NAAM_STAM = "Opslag";

		private const string BINFILE_NAAM_PREFIX = "Opslag_";

		private const string BINFILE_NAAM_EXTENSIE = ".dat";

		/// <summary>
		/// File type codes written in a binary file; 'X' is not in BINFILE_FILETYPESET, which lists
		/// only the four concrete types C, H, D and E.
		/// </summary>
		public const char BINFILE_FILETYPE_COMPLEET = 'C';

		public const char BINFILE_FILETYPE_OZEIGHASH = 'H';

		internal const char BINFILE_FILETYPE_DELTA = 'D';

		internal const char BINFILE_FILETYPE_EMPTYDELTA = 'E';

		public const char BINFILE_FILETYPE_DELTAOREMPTYDELTA = 'X';

		private const string BINFILE_FILETYPE_COMPLEET_STR = "C";

		private const string BINFILE_FILETYPESET = "CHDE";

		/// <summary>
		/// 1048576 = 1024 * 1024 bytes, a 1 MiB buffer.
		/// </summary>
		private const int BINFILE_BUFFERSIZE = 1048576;

		/// <summary>
		/// Marker bytes for a valid or invalid file and for its default encoding.
		/// </summary>
		private const byte BINFILE_VALID = 2;

		private const byte BINFILE_INVALID = 238;

		private const byte BINFILE_VALID_ENCODING_DEFAULT = 1;

		private const byte BINFILE_INVALID_ENCODING_DEFAULT = 255;

		/// <summary>
		/// Segment ids; TRAILER and ENDOFFILE sit at the top of the byte range, apart from the data
		/// segments.
		/// </summary>
		private const byte BINFILESEGMENTID_ONBEPAALD = 0;

		private const byte BINFILESEGMENTID_INHOUDSOPGAVE = 1;

		private const byte BINFILESEGMENTID_HEADER = 2;

		private const byte BINFILESEGMENTID_BOEKHOUDING = 3;

		private const byte BINFILESEGMENTID_DATADISCDB = 4;

		private const byte BINFILESEGMENTID_DATAMEMDB = 5;

		private const byte BINFILESEGMENTID_OZEIGHASH = 6;

		private const byte BINFILESEGMENTID_TRAILER = 254;

		private const byte BINFILESEGMENTID_ENDOFFILE = byte.MaxValue;

		/// <summary>
		/// A complete file has five segments at positions 0 to 4; ENDOFFILE takes position 5, one
		/// past the last segment.
		/// </summary>
		private const byte BINFILE_MAG_AANT_SEGMENTEN = 5;

		private const byte BINFILESEGMENTPOS_MAG_HEADER = 0;

		private const byte BINFILESEGMENTPOS_MAG_BOEKHOUDING = 1;

		private const byte BINFILESEGMENTPOS_MAG_DATADISCDB = 2;

		private const byte BINFILESEGMENTPOS_MAG_DATAMEMDB = 3;

		private const byte BINFILESEGMENTPOS_MAG_TRAILER = 4;

		private const byte BINFILESEGMENTPOS_MAG_ENDOFFILE = 5;

		/// <summary>
		/// A hash-type file has three segments at positions 0 to 2, with ENDOFFILE at position 3.
		/// </summary>
		private const byte BINFILE_OZH_AANT_SEGMENTEN = 3;

		private const byte BINFILESEGMENTPOS_OZH_HEADER = 0;

		private const byte BINFILESEGMENTPOS_OZH_OZEIGHASH = 1;

		private const byte BINFILESEGMENTPOS_OZH_TRAILER = 2;

		private const byte BINFILESEGMENTPOS_OZH_ENDOFFILE = 3;

		/// <summary>
		/// Shared by all managers; DoeWatLaatsteMemoryLogging reports its statistics together with
		/// MemInfoD.
		/// </summary>
		internal static AldeRenStringInterner StringInterner;

		internal static AldeRenMemoryInfoDelta MemInfoD;

		private const bool GEBRUIK_TWEEHASHMODUS_VOOR_STRING_INTERNING = true;

		/// <summary>
		/// Set to UTF-8 in the static constructor, in line with BINFILES_ZIJN_UTF8_ENCODED.
		/// </summary>
		private static readonly Encoding BINFILE_ENCODING;

		internal const bool BINFILES_ZIJN_UTF8_ENCODED = true;

		static DhDbMemDbpManager()
		{
			DhDbMemDbpManager.BinFileVersieInGebruik = DhDbBinFileVersie.Onbepaald;
			DhDbMemDbpManager.BinFileVersieInGebruikStr = null;
			// Only index 1 is filled, so index 0 keeps its default null, which the asserts below
			// rely on.
			string[] array = new string[2];
			array[1] = "00.13";
			DhDbMemDbpManager.BINFILE_VERSIE_ROW = array;
			DhDbMemDbpManager.ALTIJD_MEMDB_STATUS_CONTROLEREN = true;
			DhDbMemDbpManager.STOP_BIJ_FALEN_MEMDB_STATUS_CONTROLE = true;
			DhDbMemDbpManager.StringInterner = new AldeRenStringInterner();
			DhDbMemDbpManager.MemInfoD = new AldeRenMemoryInfoDelta();
			DhDbMemDbpManager.BINFILE_ENCODING = Encoding.UTF8;
			// Runs after every static field is assigned, so the asserts that follow see the final
			// values.
			DhDbDataManager.CheckInitialisatieIsGedaan();
			DhDbLog.LogAssert(true, "MDBPMAN_CTRSTAT_BFVERSHI1");
			DhDbLog.LogAssert(true, "MDBPMAN_CTRSTAT_BFVERSHI2");
			// The table must have exactly two entries, end with "00.13" and start with null; any
			// change to BINFILE_VERSIE_ROW has to keep these three asserts true.
			int num = DhDbMemDbpManager.BINFILE_VERSIE_ROW.Length;
			DhDbLog.LogAssert(num == 2, "MDBPMAN_CTRSTAT_BFVRW1");
			DhDbLog.LogAssert(DhDbMemDbpManager.BINFILE_VERSIE_ROW[num - 1] == "00.13", "MDBPMAN_CTRSTAT_BFVRW2");
			DhDbLog.LogAssert(DhDbMemDbpManager.BINFILE_VERSIE_ROW[0] == null, "MDBPMAN_CTRSTAT_BFVRW3");
		}

		/// <summary>
		/// Builds only the class type set and class set. Both objects exist before either Init
		/// runs, because KlasseTypeSet.Init receives this manager. The asserts require DHashBasis
		/// to hold every class and Verzameling to have one slot more than the class count.
		/// </summary>
		internal DhDbMemDbpManager()
		{
			KlasseTypeSet = new DhDbKlasseTypeSet();
			KlasseSet = new DhDbKlasseSet(this);
			KlasseTypeSet.Init(this);
			KlasseSet.Init(false);
			KlasseTypeSet.CheckRelaties(true);
			KlasseSet.CheckRelaties(true);
			DhDbLog.LogAssert(DhDbKlasseSet.DHashBasis.Count == AldeRenDictionary.AantKlassen, "MDBPMAN_CTR2_NKLAS1");
			DhDbLog.LogAssert(KlasseSet.Verzameling.Length == AldeRenDictionary.AantKlassen + 1, "MDBPMAN_CTR2_NKLAS2");
		}

		internal DhDbMemDbpManager(DhDbDBPartitie DbPartitie, bool ZoekModus, bool CylebexInfoAanwezig, DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType)
		{
			// Asserted first, because ZetHPidString dereferences DBPartitie.HPid two lines below.
			DhDbLog.LogAssert(DbPartitie != null, "MDBPMAN_CTR1_NULLDBP");
			DBPartitie = DbPartitie;
			ZOEKMODUS = ZoekModus;
			this.CylebexInfoAanwezig = CylebexInfoAanwezig;
			ZetHPidString(DBPartitie.HPid);
			this.DbPartitieType = DbPartitieType;
			// Every set except the two type sets gets this manager as a back reference, so all
			// sets exist before MaakKoudeInfoInMemDbp runs.
			AlgObjectTypeSet = new DhDbAlgObjectTypeSet();
			KlasseEnAoTypeSet = new DhDbKlasseEnAoTypeSet(this);
			KlasseTypeSet = new DhDbKlasseTypeSet();
			KlasseSet = new DhDbKlasseSet(this);
			ItemSet = new DhDbItemSet(this);
			AlgObjectSet = new DhDbAlgObjectSet(this);
			EigenschapSet = new DhDbEigenschapSet(this);
			DeelobjectRelatieSet = new DhDbDeelobjectRelatieSet(this);
			DeelobjectItemRelatieSet = new DhDbDeelobjectItemRelatieSet(this);
			OpbouwRelatieSet = new DhDbOpbouwRelatieSet(this);
			OpbouwItemRelatieSet = new DhDbOpbouwItemRelatieSet(this);
			AlgObjectClusterRelatieSet = new AldeRenAlgObjectClusterRelatieSet(this);
			AlgObjectClusterSet = new DhDbAlgObjectClusterSet(this);
			NlsfbAdmin = new DhDbNlsfbAdmin(this);
			MemDbpGlobals = new DhDbMemDbpGlobals(this);
			// These are static, so each newly built manager replaces the one the mapping sets
			// point to; the latest one wins.
			DhDbItemMappingSet.MemDbpManager = this;
			DhDbObjectMappingSet.MemDbpManager = this;
			MaakKoudeInfoInMemDbp();
			DhDbMemDbpZoekLib.Initialiseer();
		}

		/// <summary>
		/// Fills the in-memory sets from a SQL Server CE database through one command. The command
		/// must be a SqlCeCommand and search mode must be off. Items are read first, then general
		/// objects, the relation sets and properties, and last the NLSFB administration. The opbouw
		/// item relation, opbouw relation and property readers all add to the same RetourQIs list.
		/// </summary>
		private void LeesTabellenInVoorSqlServerCe(DhDbKluisDatabase DB, DbCommand Command, bool MemDbZoekModus, bool LeesTabellenOnGesorteerdIn)
		{
			DhDbLog.LogAssert(!MemDbZoekModus, "MDBPMAN_LTBSSCE_ZOEKMOD");
			List<DhDbQueueItem> RetourQIs = new List<DhDbQueueItem>();
			SqlCeCommand sqlCeCommand = Command as SqlCeCommand;
			DhDbLog.LogAssert(sqlCeCommand != null, "MDBPMAN_LTBSSCE_NOCOMM");
			List<DhDbTabel> tabellen = DhDbDataManager.DataModel().Tabellen;
			// Two minutes is the expected upper bound passed to the timing statistic, which is
			// closed once every table has been read.
			TimeSpan maximaalNodigeTijd = new TimeSpan(0, 2, 0);
			AldeRenTijdStatistiek statistiek = new AldeRenTijdStatistiek("Inlezen fysieke DB", maximaalNodigeTijd, 100, "tabel ", 1000, "/kRec", "Rec");
			DateTime now = DateTime.Now;
			ItemSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand);
			// Clusters are only initialised empty here; the mapping sets and the cluster relation
			// set are reset the same way after the properties.
			AlgObjectClusterSet.Init(0);
			AlgObjectSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand);
			DeelobjectRelatieSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand, LeesTabellenOnGesorteerdIn);
			OpbouwItemRelatieSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand, LeesTabellenOnGesorteerdIn, RetourQIs);
			OpbouwRelatieSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand, LeesTabellenOnGesorteerdIn, RetourQIs);
			EigenschapSet.LeesTabelInUitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand, LeesTabellenOnGesorteerdIn, MemDbZoekModus, RetourQIs);
			DhDbItemMappingSet.Init(0);
			DhDbObjectMappingSet.Init(0);
			AlgObjectClusterRelatieSet.Init(0);
			NlsfbAdmin.ResetEnLeesNlsfbAdminInVanuitSqlServerCe(tabellen, statistiek, DB, sqlCeCommand, LeesTabellenOnGesorteerdIn);
			TimeSpan duration = DateTime.Now - now;
			statistiek.Close();
			string dbFysiekPad = DBPartitie.Database.DatabaseManager.GeefDbFysiekPad();
			// Records the open timing: start time, duration, the physical database path and the
			// unsorted-read flag as a string.
			DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.OpenStorageFile, DhDbTools.Bool2String(LeesTabellenOnGesorteerdIn), now, duration, dbFysiekPad, null, -1L);
			// Puts the shared command back to plain text with no statement, so later use of it
			// does not carry the last table's settings.
			Command.CommandType = CommandType.Text;
			Command.CommandText = null;
		}

		/// <summary>
		/// Walks all Eigenschap or Eis items of one type and finds those without an ItemContainer
		/// property. Each one adds to ObjZonderIcObjTeller and to the opening statistics. An item
		/// that no object contains is only logged as information. One that is in use adds to
		/// FoutTeller and is logged as critical.
		/// </summary>
		private void CheckDbpVoorEigOfEisItemContainers(DhDbItemType ItemType, ref int FoutTeller, ref int ObjZonderIcObjTeller)
		{
			string kluisObjectNrTagDefault = DBPartitie.KluisObjectNrTagDefault;
			DhDbItemTypeRec dhDbItemTypeRec = ItemSet.ItemTypeSet.Verzameling[(int)ItemType];
			if (dhDbItemTypeRec.QOmvatItems != null)
			{
				// Circular queue with a head sentinel: the walk starts after the head and stops on
				// returning to it, so an empty queue runs zero times.
				for (DhDbQueueItem next = dhDbItemTypeRec.QOmvatItems.Next; next != next.QHead; next = next.Next)
				{
					DhDbItemRec dhDbItemRec = (DhDbItemRec)next.Data;
					if (dhDbItemRec.ItemContainerEigenschap == null)
					{
						ObjZonderIcObjTeller++;
						MemDbpGlobals.DbPartitieStatistiekBijOpenen.AantOngebruikteEigItemsZonderIcEig++;
						string arg = dhDbItemRec.MaakItemStr(false, true);
						// The message is completed with " Ong" or " G", giving "Ongebruikt ..."
						// for unused items and "Gebruikt ..." for used ones.
						string text = "ebruikt " + ItemType.ToString() + "-Item " + arg + " heeft geen ItemContainer-Eigenschap";
						if (DhDbQueueItem.IsQHeadNullOfLeeg(dhDbItemRec.QOmvatObjecten))
						{
							DhDbLog.LogWarning("MDBPMAN_CHDBPVEEICS_ICEIGNUS", DhDbLogSeverity.Information, kluisObjectNrTagDefault + " Ong" + text);
						}
						else
						{
							FoutTeller++;
							DhDbLog.LogError("MDBPMAN_CHDBPVEEICS_ICEIGUSD", DhDbLogSeverity.Kritiek, kluisObjectNrTagDefault + " G" + text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same walk as CheckDbpVoorEigOfEisItemContainers, but for Opbouw and VrijeRelatie items
		/// lacking an ItemContainer opbouw item relation, with its own statistics counter and log
		/// tags.
		/// </summary>
		private void CheckDbpVoorOpbouwOfVrijeRelatieItemContainers(DhDbItemType ItemType, ref int FoutTeller, ref int ObjZonderIcObjTeller)
		{
			string kluisObjectNrTagDefault = DBPartitie.KluisObjectNrTagDefault;
			DhDbItemTypeRec dhDbItemTypeRec = ItemSet.ItemTypeSet.Verzameling[(int)ItemType];
			if (dhDbItemTypeRec.QOmvatItems != null)
			{
				for (DhDbQueueItem next = dhDbItemTypeRec.QOmvatItems.Next; next != next.QHead; next = next.Next)
				{
					DhDbItemRec dhDbItemRec = (DhDbItemRec)next.Data;
					if (dhDbItemRec.ItemContainerOpbouwItemRelatie == null)
					{
						ObjZonderIcObjTeller++;
						MemDbpGlobals.DbPartitieStatistiekBijOpenen.AantOngebruikteOpbouwItemsZonderIcOir++;
						string arg = dhDbItemRec.MaakItemStr(false, true);
						string text = "ebruikt " + ItemType.ToString() + "-Item " + arg + " heeft geen ItemContainer-OpbouwItemRelatie";
						if (DhDbQueueItem.IsQHeadNullOfLeeg(dhDbItemRec.QOmvatObjecten))
						{
							DhDbLog.LogWarning("MDBPMAN_CHDBVOVRICS_ICOPBNUS", DhDbLogSeverity.Information, kluisObjectNrTagDefault + " Ong" + text);
						}
						else
						{
							FoutTeller++;
							DhDbLog.LogError("MDBPMAN_CHDBVOVRICS_ICOPBUSD", DhDbLogSeverity.Kritiek, kluisObjectNrTagDefault + " G" + text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks each class of a class type for a missing ItemContainer. Used classes are errors
		/// counted in FoutTeller. Unused ones are gathered into one information line. Example:
		/// three classes where A and B lack a container and have no objects, giving text "A|B|" and
		/// the message "...: |A|B|".
		/// </summary>
		private void CheckDbpVoorBotDotItemContainers(DhDbKlasseType KlasseType, string BotOfDotStr, ref int FoutTeller, ref int ObjZonderIcObjTeller)
		{
			string kluisObjectNrTagDefault = DBPartitie.KluisObjectNrTagDefault;
			string text = string.Empty;
			int num = 0;
			DhDbKlasseTypeRec dhDbKlasseTypeRec = KlasseTypeSet.Verzameling[(int)KlasseType];
			if (dhDbKlasseTypeRec.RelatieKlasseType2KlasseRec == null)
			{
				return;
			}
			for (int i = 0; i < dhDbKlasseTypeRec.RelatieKlasseType2KlasseRec.Length; i++)
			{
				DhDbKlasseRec dhDbKlasseRec = dhDbKlasseTypeRec.RelatieKlasseType2KlasseRec[i];
				if (dhDbKlasseRec.ItemContainer != null)
				{
					continue;
				}
				ObjZonderIcObjTeller++;
				if (dhDbKlasseRec.AantalAlgObjecten == 0)
				{
					num++;
					text = text + dhDbKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "|";
				}
				else
				{
					FoutTeller++;
					DhDbLog.LogError("MDBPMAN_CHDBPVBDICS_ICAOUSD", DhDbLogSeverity.Kritiek, kluisObjectNrTagDefault + " Gebruikte " + BotOfDotStr + "-klasse " + dhDbKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + " heeft geen ItemContainer-AlgObject");
				}
			}
			if (num <= 0)
			{
				return;
			}
			string text2 = kluisObjectNrTagDefault + " Ongebruikte " + BotOfDotStr + "-klassen hebben geen ItemContainer-AlgObject: ";
			// Only equal when every class of the type lacks a container and is unused; then the
			// list is replaced by "allemaal".
			if (num == dhDbKlasseTypeRec.RelatieKlasseType2KlasseRec.Length)
			{
				DhDbLog.LogWarning("MDBPMAN_CHDBVBDICS_ICAONUS1", DhDbLogSeverity.Information, text2 + "allemaal");
			}
			else
			{
				DhDbLog.LogWarning("MDBPMAN_CHDBVBDICS_ICAONUS2", DhDbLogSeverity.Information, text2 + "|" + text);
			}
		}

		/// <summary>
		/// Runs each item container check only when the set's precomputed count of missing
		/// containers is nonzero, then asserts that the walk found exactly that many. All checks
		/// share the error count num. If num ends above zero, lenient mode only logs, otherwise a
		/// FatalError exception is thrown.
		/// </summary>
		private void CheckDbpVoorItemContainers()
		{
			string kluisObjectNrTagDefault = DBPartitie.KluisObjectNrTagDefault;
			int num = 0;
			if (ItemSet.AantalEigItemsZonderIcEig != 0)
			{
				int objZonderIcObjTeller = 0;
				DhDbLog.LogAssert(ItemSet.AantalEigItemsZonderIcEig > 0, "MDBPMAN_CHDBPVICS_NICEIG1");
				CheckDbpVoorEigOfEisItemContainers(DhDbItemType.Eigenschap, ref num, ref objZonderIcObjTeller);
				CheckDbpVoorEigOfEisItemContainers(DhDbItemType.Eis, ref num, ref objZonderIcObjTeller);
				DhDbLog.LogAssert(objZonderIcObjTeller == ItemSet.AantalEigItemsZonderIcEig, "MDBPMAN_CHDBPVICS_NICEIG2");
			}
			if (ItemSet.AantalOpbouwItemsZonderIcOir != 0)
			{
				int objZonderIcObjTeller2 = 0;
				DhDbLog.LogAssert(ItemSet.AantalOpbouwItemsZonderIcOir > 0, "MDBPMAN_CHDBPVICS_NICOIR1");
				CheckDbpVoorOpbouwOfVrijeRelatieItemContainers(DhDbItemType.Opbouw, ref num, ref objZonderIcObjTeller2);
				CheckDbpVoorOpbouwOfVrijeRelatieItemContainers(DhDbItemType.VrijeRelatie, ref num, ref objZonderIcObjTeller2);
				DhDbLog.LogAssert(objZonderIcObjTeller2 == ItemSet.AantalOpbouwItemsZonderIcOir, "MDBPMAN_CHDBPVICS_NICOIR2");
			}
			if (KlasseSet.AantalBotsZonderIcBo != 0)
			{
				int objZonderIcObjTeller3 = 0;
				DhDbLog.LogAssert(KlasseSet.AantalBotsZonderIcBo > 0, "MDBPMAN_CHDBPVICS_NICBO1");
				CheckDbpVoorBotDotItemContainers(DhDbKlasseType.Bouwobject, "BOT", ref num, ref objZonderIcObjTeller3);
				DhDbLog.LogAssert(objZonderIcObjTeller3 == KlasseSet.AantalBotsZonderIcBo, "MDBPMAN_CHDBPVICS_NICBO2");
			}
			if (KlasseSet.AantalDotsZonderIcDo != 0)
			{
				int objZonderIcObjTeller4 = 0;
				DhDbLog.LogAssert(KlasseSet.AantalDotsZonderIcDo > 0, "MDBPMAN_CHDBPVICS_NICDO1");
				CheckDbpVoorBotDotItemContainers(DhDbKlasseType.Deelobject, "DOT", ref num, ref objZonderIcObjTeller4);
				DhDbLog.LogAssert(objZonderIcObjTeller4 == KlasseSet.AantalDotsZonderIcDo, "MDBPMAN_CHDBPVICS_NICDO2");
			}
			// A missing ModelInfo is an error only when the partition holds general objects; an
			// empty partition passes.
			if (MemDbpGlobals.ModelInfo == null && AlgObjectSet.DHash.Count != 0)
			{
				num++;
				DhDbLog.LogError("MDBPMAN_CHDBPVBDICS_MODINFO", DhDbLogSeverity.Kritiek, kluisObjectNrTagDefault + " Er is geen ModelInfo-record");
			}
			if (num > 0)
			{
				string memoLogInfo = kluisObjectNrTagDefault + " Check op ItemContainers en ModelInfo faalt";
				if (DhDbDataManager.COULANT_MODUS)
				{
					DhDbLog.LogError("MDBPMAN_CHDBPVICS_ICTSTFL1", DhDbLogSeverity.Kritiek, memoLogInfo);
					return;
				}
				throw new DhDbException("MDBPMAN_CHDBPVICS_ICTSTFL2", DhDbLogSeverity.FatalError, memoLogInfo, null);
			}
			DhDbLog.LogTrace("MDBPMAN_CHDBPVICS_ICTSTOK", DhDbLogSeverity.Trace, kluisObjectNrTagDefault + " Check op ItemContainers en ModelInfo geslaagd");
		}

		/// <summary>
		/// For one general object type, visits every object through its class-and-type records and
		/// checks three rules. Each object must have exactly one EBO. It must name a definition. If
		/// that definition is external and a head partition manager is given, the definition must
		/// be able to have EBOs. Each failure adds to the opening statistics and is then logged or
		/// thrown, depending on COULANT_MODUS_INSTANTIES_INLEZEN.
		/// </summary>
		private void CheckDbpVoorKapotteInstantiesVoor1AlgObjectType(DhDbAlgObjectTypeRec AoTpRec, DhDbMemDbpManager ReferentieHoofdDbpMemDbpManager)
		{
			string kluisObjectNrTagDefault = DBPartitie.KluisObjectNrTagDefault;
			if (AoTpRec.AantalAlgObjecten == 0)
			{
				return;
			}
			for (int i = 0; i < AoTpRec.RelatieAoType2KlasseEnAoType.Length; i++)
			{
				DhDbKlasseEnAoTypeRec dhDbKlasseEnAoTypeRec = AoTpRec.RelatieAoType2KlasseEnAoType[i];
				if (dhDbKlasseEnAoTypeRec.AantalAlgObjecten <= 0)
				{
					continue;
				}
				for (DhDbQueueItem next = dhDbKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; next != next.QHead; next = next.Next)
				{
					DhDbAlgObjectRec dhDbAlgObjectRec = (DhDbAlgObjectRec)next.Data;
					if (!dhDbAlgObjectRec.BouwobjectHeeftExact1Ebo(false))
					{
						MemDbpGlobals.DbPartitieStatistiekBijOpenen.AantInstantiesDieGeenEboZijn++;
						string arg = dhDbAlgObjectRec.MaakAlgObjStrMetType();
						string memoLogInfo = kluisObjectNrTagDefault + " Instantie " + arg + " is geen EBO";
						if (DhDbDataManager.COULANT_MODUS_INSTANTIES_INLEZEN)
						{
							DhDbLog.LogError("MDBPMAN_CHDBPVKINS1_INSTEBO1", DhDbLogSeverity.Kritiek, memoLogInfo);
						}
						else
						{
							throw new DhDbException("MDBPMAN_CHDBPVKINS1_INSTEBO2", DhDbLogSeverity.FatalError, memoLogInfo, null);
						}
					}
					// An empty definition id and the external definition check exclude each other;
					// only one of the two runs per object.
					if (dhDbAlgObjectRec.DefinitieBouwobjectId == Guid.Empty)
					{
						MemDbpGlobals.DbPartitieStatistiekBijOpenen.AantInstantiesDieGeenDefinitieVerwijzingHebben++;
						string arg2 = dhDbAlgObjectRec.MaakAlgObjStrMetType();
						string memoLogInfo2 = kluisObjectNrTagDefault + " Instantie " + arg2 + " verwijst niet naar een Definitie";
						if (DhDbDataManager.COULANT_MODUS_INSTANTIES_INLEZEN)
						{
							DhDbLog.LogError("MDBPMAN_CHDBPVKINS1_INSTDEF01", DhDbLogSeverity.Kritiek, memoLogInfo2);
						}
						else
						{
							throw new DhDbException("MDBPMAN_CHDBPVKINS1_INSTDEF02", DhDbLogSeverity.FatalError, memoLogInfo2, null);
						}
					}
					else if (!dhDbAlgObjectRec.DefinitieBouwobjectIsIntern && ReferentieHoofdDbpMemDbpManager != null)
					{
						// A definition not found in the head partition is passed over, because
						// value stays null.
						ReferentieHoofdDbpMemDbpManager.AlgObjectSet.DHash.TryGetValue(dhDbAlgObjectRec.DefinitieBouwobjectId, out DhDbAlgObjectRec value);
						if (value != null && !value.KanEbosHebben())
						{
							MemDbpGlobals.DbPartitieStatistiekBijOpenen.AantInstantiesDieEenExterneDefinitieMetFoutAoTpHebben++;
							string arg3 = dhDbAlgObjectRec.MaakAlgObjStrMetType();
							string arg4 = value.MaakAlgObjStrMetType();
							string memoLogInfo3 = kluisObjectNrTagDefault + " Instantie " + arg3 + " verwijst naar een Definitie met verkeerd type: " + arg4;
							if (DhDbDataManager.COULANT_MODUS_INSTANTIES_INLEZEN)
							{
								DhDbLog.LogError("MDBPMAN_CHDBPVKINS1_INSTDEFTP1", DhDbLogSeverity.Kritiek, memoLogInfo3);
							}
							else
							{
								throw new DhDbException("MDBPMAN_CHDBPVKINS1_INSTDEFTP2", DhDbLogSeverity.FatalError, memoLogInfo3, null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks for the head partition's manager as the reference for external definitions. It is
		/// found only when this partition is not the head and exactly one head exists. A second
		/// head resets it to null, and the check then skips the external definition step. Only the
		/// entries at indexes 11 and 12 of the type table are checked.
		/// </summary>
		private void CheckDbpVoorKapotteInstanties()
		{
			DhDbMemDbpManager dhDbMemDbpManager = null;
			if (DbPartitieType != DhDbKluis2Manager.DhDbDbPartitieType.Hoofd)
			{
				foreach (KeyValuePair<Guid, DhDbDBPartitie> item in DhDbDBPartitieSet.DBPartitieHash)
				{
					DhDbMemDbpManager dhDbMemDbpManager2 = item.Value.MemDbpManager;
					if (dhDbMemDbpManager2.DbPartitieType != DhDbKluis2Manager.DhDbDbPartitieType.Hoofd)
					{
						continue;
					}
					if (dhDbMemDbpManager == null)
					{
						dhDbMemDbpManager = dhDbMemDbpManager2;
						continue;
					}
					dhDbMemDbpManager = null;
					break;
				}
			}
			DhDbAlgObjectTypeRec aoTpRec = AlgObjectTypeSet.Verzameling[11];
			CheckDbpVoorKapotteInstantiesVoor1AlgObjectType(aoTpRec, dhDbMemDbpManager);
			aoTpRec = AlgObjectTypeSet.Verzameling[12];
			CheckDbpVoorKapotteInstantiesVoor1AlgObjectType(aoTpRec, dhDbMemDbpManager);
		}

		/// <summary>
		/// Does nothing until StringInterner is set; otherwise logs its statistics and takes a
		/// memory measurement under the same tag.
		/// </summary>
		internal static void DoeWatLaatsteMemoryLogging(string Tag)
		{
			if (DhDbMemDbpManager.StringInterner != null)
			{
				DhDbMemDbpManager.StringInterner.LogStatistiek(Tag);
				DhDbMemDbpManager.MemInfoD.Meet(Tag);
			}
		}

		/// <summary>
		/// Adds to Teller, without resetting it, the number of objects of one type under one class.
		/// When VoorBos is set, only objects with Populariteit at most 91 and as many deelobject
		/// item relations as the class has deelobject types are counted. Otherwise the record's
		/// whole AantalAlgObjecten is added. Example: with three deelobject types, objects with
		/// (Populariteit, relations) of (10, 3), (95, 3) and (50, 2) add 1.
		/// </summary>
		private void TelAantallenAlgObjectenOp(DhDbKlasseRec BotRec, DhDbAlgObjectType AoTp, bool VoorBos, ref uint Teller)
		{
			DhDbAlgObjectTypeRec aoTpRec = AlgObjectTypeSet.Verzameling[(int)AoTp];
			DhDbKlasseEnAoTypeRec dhDbKlasseEnAoTypeRec = BotRec.GeefKlasseEnAoTypeRec(aoTpRec);
			if (VoorBos)
			{
				if (dhDbKlasseEnAoTypeRec.QOmvatAlgObjecten == null)
				{
					return;
				}
				byte aantDeelobjectTypen = BotRec.KlasseBasisRec.AantDeelobjectTypen;
				for (DhDbQueueItem next = dhDbKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; next != next.QHead; next = next.Next)
				{
					DhDbAlgObjectRec dhDbAlgObjectRec = (DhDbAlgObjectRec)next.Data;
					if (dhDbAlgObjectRec.Populariteit <= 91 && dhDbAlgObjectRec.AantalDeelobjectItemRelaties == aantDeelobjectTypen)
					{
						Teller++;
					}
				}
			}
			else
			{
				Teller += dhDbKlasseEnAoTypeRec.AantalAlgObjecten;
			}
		}

		/// <summary>
		/// Appends the objects of one type under one class to AoList and numbers them.
		/// FilterMatchVolgNr is the list count just before the add, so numbers are 0-based
		/// positions that continue across calls sharing the list. Example: a list of 4 with two
		/// matching objects numbers them 4 and 5. When VoorBos is set the filter is the same as in
		/// TelAantallenAlgObjectenOp.
		/// </summary>
		private void DeelFilterMatchNummersUit(DhDbKlasseRec BotRec, DhDbAlgObjectType AoTp, ref DhDbRelaties.sDhDbR1NElementSet<DhDbAlgObjectRec> AoList, DhDbRelaties.DhDbRResizeInfo ResizeInfo, bool VoorBos)
		{
			DhDbAlgObjectTypeRec aoTpRec = AlgObjectTypeSet.Verzameling[(int)AoTp];
			DhDbKlasseEnAoTypeRec dhDbKlasseEnAoTypeRec = BotRec.GeefKlasseEnAoTypeRec(aoTpRec);
			if (dhDbKlasseEnAoTypeRec.QOmvatAlgObjecten == null)
			{
				return;
			}
			byte aantDeelobjectTypen = BotRec.KlasseBasisRec.AantDeelobjectTypen;
			for (DhDbQueueItem next = dhDbKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; next != next.QHead; next = next.Next)
			{
				DhDbAlgObjectRec dhDbAlgObjectRec = (DhDbAlgObjectRec)next.Data;
				bool flag;
				if (VoorBos)
				{
					flag = dhDbAlgObjectRec.Populariteit <= 91 && dhDbAlgObjectRec.AantalDeelobjectItemRelaties == aantDeelobjectTypen;
				}
				else
				{
					flag = true;
				}
				if (flag)
				{
					dhDbAlgObjectRec.FilterMatchVolgNr = (uint)AoList.Count;
					AoList.Add1OpNRelatie(dhDbAlgObjectRec, ResizeInfo);
				}
			}
		}
	}
}
