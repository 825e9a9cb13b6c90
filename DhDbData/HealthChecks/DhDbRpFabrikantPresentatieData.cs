/*
 * Reads the fabrikant and product structure from the in-memory database and writes it as
 * tab-separated text files. It writes one basis file and complete (C) files for DOs/BOs and EBOs.
 * For the IJkFiles found beside the basis file it also writes plus/minus (PM) and plus/minus-delta
 * (PMD) files. RaporteerFabrikantPresentatieData runs fixed steps in order: set up codes, class
 * order and paths; read an optional BEDNM hot list; collect DB objects into two hashes; sort them
 * into lists; write basis and C files; then compare the DB and the IJkFiles. Every record carries
 * a mutation status that is switched between comparisons, so one set of lists serves all pairs.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
	/// <summary>
	/// Deze klasse maakt en verwerkt (delta-)output-files met data
	/// voor Fabrikant-Presentatie. De filenamen en de file-inhoud zijn
	/// aangepast aan interfaces uitgevraagd bij Fabrikanten in Augustus 2024
	/// </summary>
	/// <remarks>
	/// 	<para>
	/// Taakmelding #7281: Fabrikant-Presentatie
	/// </para>
	/// </remarks>
	
	internal class DhDbRpFabrikantPresentatieData
	{
		private const char TABCHAR = '\t';
		private const char SPATIE = ' ';
		private const string TAB = "\t";

		/// <summary>
		/// Every object name written to or read from the files is wrapped in these brackets, and so
		/// is the timestamp in a header line.
		/// </summary>
		private const char NAAM_START = '[';
		private const char NAAM_EINDE = ']';

		/// <summary>
		/// Lines starting with this, and empty lines, are skipped by both the hot-list parser and
		/// the IJkFile parser.
		/// </summary>
		private const string COMMENT_REGEL_START = "//";
		
		/// <summary>
		/// Separates the new side's version and timestamp from the old side's in the header line of
		/// each delta file.
		/// </summary>
		private const char KOPREGEL_SCHEIDER_VOOR_DELTA_FILE = '/';
		/// <summary>
		/// Line prefixes in delta files: + only on the new side, - only on the old side, =
		/// unchanged; a renamed object gives a &lt; line with the old name followed by a &gt; line
		/// with the new one.
		/// </summary>
		private const string MUT_TOEGEVOEGD = "+";
		private const string MUT_VERWIJDERD = "-";
		private const string MUT_ONGEWIJZIGD = "=";
		private const string MUT_GEWIJZIGD_OLD = "<";
		private const string MUT_GEWIJZIGD_NEW = ">";

		/// <summary>
		/// Length of a header timestamp including both brackets, as checked in
		/// ParseIJkFileKopRegel, so the text between the brackets is 12 characters.
		/// </summary>
		private const int TIMESTAMP_LENGTE = 14;

		/// <summary>
		/// Extra capacity reserved in the two lists for records that are appended while IJkFiles
		/// are parsed; see VulLijstenEnSorteer.
		/// </summary>
		private const int GROEI_PERCENTAGE_VOOR_PARSEN = 10;	// 10%

		// Is = 36
		private static readonly int GUID_STRING_LENGTE = Guid.Empty.ToString().Length;
		// Is = 13
		private static readonly int AANT_OUTPUTFILES = Enum.GetValues(typeof(eDhDbOutputFiles)).Length;

		/// <summary>
		/// OpenOutputFiles and SluitOutputFiles walk these enum ranges inclusively, so the order of
		/// eDhDbOutputFiles decides which files form the basis/C set and which form the delta set.
		/// </summary>
		private const eDhDbOutputFiles EERSTE_B_OF_C_FILE = eDhDbOutputFiles.B;
		private const eDhDbOutputFiles LAATSTE_B_OF_C_FILE = eDhDbOutputFiles.EboHC;
		
		private const eDhDbOutputFiles EERSTE_VERSCHIL_FILE = eDhDbOutputFiles.DoBoPM;
		private const eDhDbOutputFiles LAATSTE_VERSCHIL_FILE = eDhDbOutputFiles.EboHPMD;
		
		/// <summary>
		/// Characters after FILE_IJK that form the date code in an IJkFile name: year digit, month
		/// character and two day digits.
		/// </summary>
		private const int DATUM_CODE_LENGTE = 4;

		//	Bereik van de klasse-enums van BOT's
		private const int EERSTE_BOT_KLASSE = 1;
		/// <summary>
		/// Enum values in this range are BOTs, as tested by IsKlasseEnumEenBot; BO counting, BO
		/// rename handling and the class order all rely on this test.
		/// </summary>
		private const int LAATSTE_BOT_KLASSE = 20;

		/// <summary>
		/// Used for writing every output file and for reading IJkFiles; the hot list is instead
		/// read with byte-order-mark detection.
		/// </summary>
		private static readonly Encoding FILE_ENCODING = Encoding.UTF8;

		/// <summary>
		/// Output names are FILE_STAM plus a tag plus either DatumCode or a delta postfix; the
		/// extension is .part while a file is written and .txt once its trailer is in place.
		/// </summary>
		private const string FILE_STAM = "FabrPres_";
		private const string BASISFILE_TAG = "B_";
		private const string FILE_EXTENSIE_KLAAR = ".txt";
		private const string FILE_EXTENSIE_BEZIG = ".part";
		private const string FILE_BASIS =	   FILE_STAM + BASISFILE_TAG;
		private const string FILE_IJK =		   FILE_STAM + "Y_";
		private const string FILE_DOBO_C =	   FILE_STAM + "DoBo_C_";
		private const string FILE_DOBO_HC =	   FILE_STAM + "DoBo_HC_";
		private const string FILE_DOBO_PM =	   FILE_STAM + "DoBo_PM_";
		private const string FILE_DOBO_HPM =   FILE_STAM + "DoBo_HPM_";
		private const string FILE_DOBO_PMD =   FILE_STAM + "DoBo_PMD_";
		private const string FILE_DOBO_HPMD =  FILE_STAM + "DoBo_HPMD_";
		private const string FILE_EBO_C =	   FILE_STAM + "Ebo_C_";
		private const string FILE_EBO_HC =	   FILE_STAM + "Ebo_HC_";
		private const string FILE_EBO_PM =	   FILE_STAM + "Ebo_PM_";
		private const string FILE_EBO_HPM =    FILE_STAM + "Ebo_HPM_";
		private const string FILE_EBO_PMD =    FILE_STAM + "Ebo_PMD_";
		private const string FILE_EBO_HPMD =   FILE_STAM + "Ebo_HPMD_";
		/// <summary>
		/// The hot list has a fixed name and is looked for in the DB directory only.
		/// </summary>
		private const string FILE_BEDNM_HOTLIST = FILE_STAM + "BedNmHotList" + FILE_EXTENSIE_KLAAR;

		// Tekens die niet in een naam in de outputfiles mogen voorkomen
		private static readonly char[] VERBODEN_CHARS_IN_FILE = { TABCHAR, '\r', '\n' };

		/// <summary>
		/// Tags of the header, middle and trailer lines; the middle line separates the DO/BO
		/// segment from the EBO segment in the basis file and in IJkFiles.
		/// </summary>
		private const string REGEL_TAG_KOP =	"START";
		private const string REGEL_TAG_STAART =	"EINDE";
		private const string REGEL_TAG_MIDDEN =	"MIDDEN";
		
		/// <summary>
		/// Written into every header; an IJkFile whose header carries another version is rejected
		/// with an exception.
		/// </summary>
		private const string VERSIE = "V00.01";	

		/// <summary>
		/// Open readers are kept in fields so that the exception handler in
		/// RaporteerFabrikantPresentatieData can close them.
		/// </summary>
		private StreamReader SrIJkFile;
		private StreamReader SrHotBedNmsFile;
		
		private string LogDirPad;
		private string DbDirPad;

		/// <summary>
		/// Indexed by DateTime.Month (1 to 12), so MaakDatumCode never uses index 0: month 10 gives
		/// 'a', 11 'b' and 12 'c'. IJkFile names are checked against the same set.
		/// </summary>
		private const string ValidMonthChars = "0123456789abc";
		
		private DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC;

		/// <summary>
		/// Bracketed timestamp of this run; it goes into the basis and C headers and serves as the
		/// DB side's timestamp in delta headers.
		/// </summary>
		private string TimeStamp;
		
		/// <summary>
		/// Four characters built by MaakDatumCode; part of the basis and C file names and the
		/// reference year for JaarVolgNr of IJkFiles.
		/// </summary>
		private string DatumCode;

		/// <summary>
		/// Sizes of the counter arrays in DhDbStatistieken and of KlasseVolgorde; both enums are
		/// used as indexes, so their values must run from 0 without gaps.
		/// </summary>
		private static int AANT_MUTATIE_STATUSSEN = Enum.GetValues(typeof(eDhDbMutatieStatus)).Length;
		private static int AANT_KLASSE_ENUM = Enum.GetValues(typeof(DhDbKlasseEnum)).Length;

		//	Lijst gesorteerd op klasse-volgorde en Id
		private List<DhDbAlgObjInfo> DoEnBoList;
		/// <summary>
		/// Sorted by BEDNM, then BOT order, BO Id and DO Ids, so all EBOs of one fabrikant are
		/// adjacent and its Fabrikant header is written once per group.
		/// </summary>
		private List<DhDbEboRec> EboList;

		/// <summary>
		/// Hot-list BEDNMs by Id; null when the hot list is missing or has no valid lines, in which
		/// case ErIsEenBedNmHotList stays false and no hot file is opened.
		/// </summary>
		private Dictionary<Guid, DhDbAlgObjInfo> HotBedNmDHash;
		private bool ErIsEenBedNmHotList;

		/// <summary>
		/// Indexed by eDhDbOutputFiles; the basis and C entries are set once, and the delta entries
		/// are replaced for each compared pair.
		/// </summary>
		private DhDbOutputFile[] OutputFiles = new DhDbOutputFile[AANT_OUTPUTFILES];

		//	Doorloop-volgorde van Klasse-Enums voor presentatie in alle Basis en Complete outputfiles:
		//	ItemType, ItemTypeOptParenteerd, Titel, Assortiment, BoundingRectangle, Item, Container.
		private int[] KlasseVolgorde = new int[AANT_KLASSE_ENUM];

		/// <summary>
		/// Maps each enum name as written in the files back to its value; filled in
		/// BepaalKlasseVolgordeVoorDots and used whenever a DO/BO line is parsed.
		/// </summary>
		private Dictionary<string, DhDbKlasseEnum> KlasseEnumStr2EnumDHash = new
			Dictionary<string, DhDbKlasseEnum>(AANT_KLASSE_ENUM);
		/// <summary>
		/// Every DO, BO and BEDNM DO by Id, from the DB and from parsed files; DoEnBoList holds the
		/// same objects, so a status change made through either is seen by both.
		/// </summary>
		private Dictionary<Guid, DhDbAlgObjInfo> DoEnBoDHash = new Dictionary<Guid, DhDbAlgObjInfo>(25000);
		/// <summary>
		/// EBOs are keyed by themselves: lookups use the record's own HashCode and Equals, so a
		/// freshly parsed record finds the DB record with the same BEDNM, BO and DO Ids.
		/// </summary>
		private Dictionary<DhDbEboRec, DhDbEboRec> EboDHash = new Dictionary<DhDbEboRec, DhDbEboRec>(25000);

		private DhDbStatistieken Statistieken = new DhDbStatistieken();
		
		/// <summary>
		/// Scratch buffers sized for the largest BOT and reused for every EBO and delta line; their
		/// content is only valid until the next call that fills them.
		/// </summary>
		private int[] EboCursorREUSE = new int[DhDbKlasseSet.MaxAantDotsInBots];
		private DhDbAlgObjectRec[] DoRecRowREUSE = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots];
		/// <summary>
		/// Slot 0 holds the BEDNM, slot 1 the BO and slots 2 onward the DOs, filled by
		/// ZetAoMutatieString; the second array holds the same strings, but with the old name for a
		/// renamed object.
		/// </summary>
		private string[] PrintStringsREUSE = new string[DhDbKlasseSet.MaxAantDotsInBots + 2];	// 1 BedNm + 1 Bo + Dots
		private string[] PrintStringsMetEvtOudeNaamREUSE = new
			string[DhDbKlasseSet.MaxAantDotsInBots + 2];	// 1 BedNm + 1 Bo + Dots
			
		/// <summary>
		/// Target for parsing one EBO line; it is replaced by a new record whenever it is stored in
		/// EboDHash, because a stored key must not change afterwards.
		/// </summary>
		private DhDbEboRec ParsedEboRecREUSE = new DhDbEboRec(0);

		/// <summary>
		/// Only keeps the health-check command; its MemDbpManager supplies the DB objects and the
		/// klasse set during the run.
		/// </summary>
		internal DhDbRpFabrikantPresentatieData(DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}
		
		/// <summary>
		/// Entry point. Any exception from the steps closes every open writer and reader and is
		/// rethrown wrapped as a Severe DhDbException. Files still named .part stay behind and are
		/// deleted by VerwijderFilesZonodig at the start of the next run.
		/// </summary>
		internal void RaporteerFabrikantPresentatieData(string HcNaam, ref int AantError,
			ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			try
			{
				RaporteerFabrikantPresentatieDataIntern(HcNaam, ref AantError,
					ref ExtraLogInfo, DB);
			}
			catch(Exception exc)
			{
				//	Sluit alle nog openstaande files
				if(OutputFiles != null)
				{
					// Entries that were never filled, or never opened because they are hot files
					// without a hot list, are passed over by CloseStreamWriterZonodig.
					for(int FileIndx = 0; FileIndx < OutputFiles.Length; FileIndx++)
					{
						CloseStreamWriterZonodig(OutputFiles[FileIndx]);
					}
				}

				CloseStreamReaderZonodig(SrIJkFile);
				CloseStreamReaderZonodig(SrHotBedNmsFile);
				
				throw new DhDbException(
					"RPFABPRESDAT_RPFABPRESDAT_FAAL",
					DhDbLogSeverity.Severe,
					"Functie RaporteerFabrikantPresentatieData faalt",
					exc);
			}
		}

		private static void CloseStreamWriterZonodig(DhDbOutputFile OutputFile)
		{
			if(OutputFile != null && OutputFile.SW != null)
			{
				OutputFile.SW.Close();
			}
		}

		private static void CloseStreamReaderZonodig(StreamReader SR)
		{
			if(SR != null)
			{
				SR.Close();
			}
		}

		/// <summary>
		/// The order matters. The class order and the name-to-enum hash must exist before any line
		/// is parsed. The hot list must be read before the DB walk flags hot BEDNMs. The lists must
		/// be sorted before anything is written.
		/// </summary>
		private void RaporteerFabrikantPresentatieDataIntern(string HcNaam, ref int AantError,
			ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			//	1. Maak Datumcode en TimeStamp, bepaal klasse-volgorde en filepaden,
			//	   verwijder oude en incomplete files
			DoeInitieleActies(DB);
			
			// Read before the DB walk because KijkOfBedNmHotIs looks up each BEDNM in
			// HotBedNmDHash.
			ParseBedNmHotList(ref AantError);

			//	2. Haal data uit MemDB in DO/BO- en EBO-DHashes
			HaalInfoOpUitMemDbp(ref AantError);
			
			//	3. Maak Lijsten en sorteer ze
			VulLijstenEnSorteer();
			
			//	4. Maak Basis- en Complete-files
			SchrijfNaarBasisFileEnDeCFiles();
			
			//	5. Maak verschilfiles voor evt IJkFiles
			VerwerkEventueleIJkFiles();
		}
		
		/// <summary>
		/// Clears Hot on every DO and BO but leaves BEDNM flags, so that the delta pass can set the
		/// flags again from changed hot EBOs only. Does nothing without a hot list, since no flag
		/// was set then.
		/// </summary>
		private void VerwijderDoEnBoHotVlaggen()
		{
			if(ErIsEenBedNmHotList)
			{
				for(int AoIndx = 0; AoIndx < DoEnBoList.Count; AoIndx++)
				{
					DhDbAlgObjInfo AoInfo = DoEnBoList[AoIndx];

					if(AoInfo.KlasseEnum != DhDbKlasseEnum.BEDRIJF_DO_BEDNM)
					{
						AoInfo.Vlaggen = eDhDbVlaggen.Geen;
					}
				}
			}
		}

		/// <summary>
		/// A missing hot list is only traced. An existing file with no usable lines is treated as
		/// no hot list at all: the hash is dropped and the flag stays false.
		/// </summary>
		private void ParseBedNmHotList(ref int AantError)
		{
			string FileNaam = DhDbFiler.PathCombine(DbDirPad, FILE_BEDNM_HOTLIST);
			if(DhDbFiler.FileBestaat(FileNaam))
			{
				HotBedNmDHash = new Dictionary<Guid, DhDbAlgObjInfo>(40);
				// The second argument turns on byte-order-mark detection, so the hot list's
				// encoding is taken from its BOM.
				SrHotBedNmsFile = new StreamReader(FileNaam, true);
				ParseBedNmHotListBody(ref AantError);
				SrHotBedNmsFile.Close();
				SrHotBedNmsFile = null;

				if(HotBedNmDHash.Count == 0)
				{
					HotBedNmDHash = null;
					DhDbLog.LogTrace("RPFABPRESDAT_PRSBEDNMHTLST_HOTLST0RGL", DhDbLogSeverity.Trace,
						"File " + FILE_BEDNM_HOTLIST + "" +
						" gelezen maar bevat geen valide BEDNM-regels");
				}
				else
				{
					ErIsEenBedNmHotList = true;
					DhDbLog.LogTrace("RPFABPRESDAT_PRSBEDNMHTLST_HOTLSTNRGL", DhDbLogSeverity.Trace,
						"File " + FILE_BEDNM_HOTLIST + "" +
						" gelezen, bevat " + HotBedNmDHash.Count +
						" valide BEDNM-regels");
				}
			}
			else
			{
				DhDbLog.LogTrace("RPFABPRESDAT_PRSBEDNMHTLST_HOTLSTNTXST", DhDbLogSeverity.Trace,
					"File " + FileNaam + " bestaat niet"
				);
			}
		}

		/// <summary>
		/// Each non-empty, non-comment line uses the DO/BO line layout. A repeated Id throws. The
		/// abstract BEDNM Id is counted as an error and skipped. Any other line is stored with
		/// status Skip, and its constructor throws if the class is not BEDRIJF_DO_BEDNM.
		/// </summary>
		private void ParseBedNmHotListBody(ref int AantError)
		{
			string InStr = SrHotBedNmsFile.ReadLine();
			
			while(InStr != null)
			{
				if(InStr.Length != 0 && !InStr.StartsWith(COMMENT_REGEL_START))
				{
					ParseDoOfBoRegelInInputFile(InStr, FILE_BEDNM_HOTLIST, out Guid Id,
						out string KlasseEnumStr, out string NaamStr);

					DhDbAlgObjInfo AoInfo;
					HotBedNmDHash.TryGetValue(Id, out AoInfo);
					if(AoInfo != null)
					{						
						string PrintableString = MaakPrintableString(InStr);
						throw new DhDbException(
							"RPFABPRESDAT_PRSBEDNMHTLSTB_DUBBEL", DhDbLogSeverity.Severe,
							"BEDNM komt dubbel voor in file " + FILE_BEDNM_HOTLIST + "" +
							": [" + PrintableString + "]", null
						);
	
					}

					if(Id == DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID)
					{
						AantError++;
						string PrintableString = MaakPrintableString(InStr);
						DhDbLog.LogError("RPFABPRESDAT_PRSBEDNMHTLSTB_ABSTRACT", DhDbLogSeverity.Severe,
							"BEDNM abtract komt voor in file " + FILE_BEDNM_HOTLIST + "" +
							": [" + PrintableString + "]" +
							", wordt genegeerd", null
						);
					}
					else
					{
						AoInfo = new DhDbAlgObjInfo(Id, KlasseEnumStr, NaamStr, false, this,
							FILE_BEDNM_HOTLIST, InStr);
						HotBedNmDHash.Add(Id, AoInfo);
					}
				}

				InStr = SrHotBedNmsFile.ReadLine();
			}
		}

		/// <summary>
		/// Turns tabs into spaces so that a file line fits readably into one log message.
		/// </summary>
		private static string MaakPrintableString(string InStr)
		{
			return InStr.Replace(TABCHAR, SPATIE);
		}

		/// <summary>
		/// Without any IJkFile nothing more is written; the basis and C files are already complete
		/// at this point.
		/// </summary>
		private void VerwerkEventueleIJkFiles()
		{
			//	Voor iedere IJkFile:
			//	 - eerste slag: verschilfiles t.o.v. MemDb
			//	 - daarna verschilfiles tussen opeenvolgende IJkFiles

			string IJkFileTemplate = FILE_IJK + "*" + FILE_EXTENSIE_KLAAR;

			// Returns null when no file matches the wildcard, and an empty list when every match
			// was dropped for its extension.
			InventariseerIJkFiles(IJkFileTemplate, out List<DhDbIJkFileInfo> IJkFileList);

			if(IJkFileList != null)
			{
				if(IJkFileList.Count == 0)
				{
					DhDbLog.LogTrace("RPFABPRESDAT_VWEVTYKFLS_IJKFLEXT", DhDbLogSeverity.Trace,
						"Er is geen IJkFile met correcte extensie [" + IJkFileTemplate + "]");
				}
				else
				{
					//	Hot-vlaggen van DO's en BO's worden opnieuw bepaald in de verschilfiles
					VerwijderDoEnBoHotVlaggen();
					
					DoeDeIJkFileLoop(IJkFileList);

					// Phase 1 makes n sets (the DB against each file), and phase 2 makes n - 1
					// (each pair of adjacent files); with 3 IJkFiles that is 3 + 2 = 5.
					int NAantIJkInputFiles = 2 * IJkFileList.Count - 1;
					DhDbLog.LogTrace("RPFABPRESDAT_VWEVTYKFLS_VRSFLKLAR", DhDbLogSeverity.Trace,
						"Klaar met maken alle verschilfiles: #setjes=" + NAantIJkInputFiles);
				}
			}
		}

		/// <summary>
		/// DatumCode must exist before the paths that contain it, and the class order before any
		/// object is built. The paths must be set before the deletion of old files, which uses
		/// them.
		/// </summary>
		private void DoeInitieleActies(DhDbKluisDatabase DB)
		{
			MaakDatumCode();

			TimeStamp = "[" + DhDbTools.GeefTimeStampYMDHM() + "]";
			
			BepaalKlasseVolgorde();

			BepaalDirEnFilePadenExclVerschilFiles(DB);
			
			VerwijderFilesZonodig();
		}

		/// <summary>
		/// The basis file goes to the DB directory, where IJkFiles are also searched; C files go to
		/// the log directory. Names are stored without extension, which is added when opening
		/// (.part) and closing (.txt).
		/// </summary>
		private void BepaalDirEnFilePadenExclVerschilFiles(DhDbKluisDatabase DB)
		{
			LogDirPad = DhDbFiler.GeefLogDirPad();
			DbDirPad = DhDbOpdrachtHealthCheck.GeefHulpDbDirPad(DB, "IJkFile en BasisFile");

			string PathBasis = DhDbFiler.PathCombine(DbDirPad, FILE_BASIS + DatumCode);			
			OutputFiles[(Int32)eDhDbOutputFiles.B] = new DhDbOutputFile(PathBasis, false);
			
			string PathC = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_C + DatumCode);
			OutputFiles[(Int32)eDhDbOutputFiles.DoBoC] = new DhDbOutputFile(PathC, false);

			string PathEboC = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_C + DatumCode);
			OutputFiles[(Int32)eDhDbOutputFiles.EboC] = new DhDbOutputFile(PathEboC, false);

			string PathHC = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_HC + DatumCode);
			OutputFiles[(int)eDhDbOutputFiles.DoBoHC] = new DhDbOutputFile(PathHC, true);

			string PathEboHC = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_HC + DatumCode);
			OutputFiles[(int)eDhDbOutputFiles.EboHC] = new DhDbOutputFile(PathEboHC, true);
		}

		/// <summary>
		/// Deletes leftover .part files in both directories, today's basis and C files, and every
		/// earlier PM/PMD file, because delta postfixes differ per IJkFile. Basis and C files with
		/// another date code are kept.
		/// </summary>
		private void VerwijderFilesZonodig()
		{
			//	Verwijder alle incomplete files
			VerwijderFilesMetWildcardNaam(DbDirPad, FILE_STAM + "*" + FILE_EXTENSIE_BEZIG, "incomplete IJk/Basis-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_STAM + "*" + FILE_EXTENSIE_BEZIG, "incomplete C/PM/PMD-Files");
			
			//	Verwijder oude files van vandaag
			DhDbFiler.DeleteFile(OutputFiles[(Int32)eDhDbOutputFiles.B].FileNaam + FILE_EXTENSIE_KLAAR,
				"Oude BasisFile", "RPFABPRESDAT_VERWFLSZND_OLDBASISFL");
			DhDbFiler.DeleteFile(OutputFiles[(Int32)eDhDbOutputFiles.DoBoC].FileNaam + FILE_EXTENSIE_KLAAR,
				"Oude DoBoC-file", "RPFABPRESDAT_VERWFLSZND_OLDDOBOCFL");
			DhDbFiler.DeleteFile(OutputFiles[(Int32)eDhDbOutputFiles.DoBoHC].FileNaam + FILE_EXTENSIE_KLAAR,
				"Oude DoBoHC-file", "RPFABPRESDAT_VERWFLSZND_OLDDOBOHCFL");
			DhDbFiler.DeleteFile(OutputFiles[(Int32)eDhDbOutputFiles.EboC].FileNaam + FILE_EXTENSIE_KLAAR,
				"Oude EboC-file", "RPFABPRESDAT_VERWFLSZND_OLDEBOCFL");
			DhDbFiler.DeleteFile(OutputFiles[(Int32)eDhDbOutputFiles.EboHC].FileNaam + FILE_EXTENSIE_KLAAR,
				"Oude EboHC-file", "RPFABPRESDAT_VERWFLSZND_OLDEBOHCFL");

			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_DOBO_PM + "*" + FILE_EXTENSIE_KLAAR,
				"oude DoBoPM-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_DOBO_HPM + "*" + FILE_EXTENSIE_KLAAR,
				"oude DoBoHPM-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_DOBO_PMD + "*" + FILE_EXTENSIE_KLAAR,
				"oude DoBoPMD-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_DOBO_HPMD + "*" + FILE_EXTENSIE_KLAAR,
				"oude DoBoHPMD-Files");

			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_EBO_PM + "*" + FILE_EXTENSIE_KLAAR,
				"oude EboPM-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_EBO_HPM + "*" + FILE_EXTENSIE_KLAAR,
				"oude EboHPM-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_EBO_PMD + "*" + FILE_EXTENSIE_KLAAR,
				"oude EboPMD-Files");
			VerwijderFilesMetWildcardNaam(LogDirPad, FILE_EBO_HPMD + "*" + FILE_EXTENSIE_KLAAR,
				"oude EboHPMD-Files");
		}

		private void InventariseerIJkFiles(string IJkFileTemplate, out List<DhDbIJkFileInfo> IJkFileList)
		{
			string[] IJkFilePaden = Directory.GetFiles(DbDirPad, IJkFileTemplate);
			if(IJkFilePaden.Length == 0)
			{
				DhDbLog.LogTrace("RPFABPRESDAT_INVNYKFLS_IJKFLAFW", DhDbLogSeverity.Trace,
					"Er is geen IJkFile [" + IJkFileTemplate + "]");
				IJkFileList = null;
			}
			else
			{
				IJkFileList = new List<DhDbIJkFileInfo>(IJkFilePaden.Length);
				VulDeIJkFileList(IJkFileList, IJkFilePaden);
			}
		}

		/// <summary>
		/// Copies each hash into a list and sorts it. Capacity is the count plus 10% rounded up:
		/// for 25 objects (250 + 99) / 100 = 3, giving 28; for 0 objects the reserve is 0.
		/// </summary>
		private void VulLijstenEnSorteer()
		{
			int GroeiRuimte = (DoEnBoDHash.Count * GROEI_PERCENTAGE_VOOR_PARSEN + 99) / 100;
			DoEnBoList = new List<DhDbAlgObjInfo>(DoEnBoDHash.Count + GroeiRuimte);
			DoEnBoList.AddRange(DoEnBoDHash.Values);
			DoEnBoList.Sort(DhDbAlgObjInfo.Compare);

			GroeiRuimte = (EboDHash.Count * GROEI_PERCENTAGE_VOOR_PARSEN + 99) / 100;
			EboList = new List<DhDbEboRec>(EboDHash.Count + GroeiRuimte);
			EboList.AddRange(EboDHash.Values);
			EboList.Sort(DhDbEboRec.Compare);
		}

		/// <summary>
		/// Both object kinds go into the one basis file: DO/BO lines, the middle line, then EBO
		/// lines, between header and trailer. At this point every record in the lists came from the
		/// DB and has status Toegevoegd.
		/// </summary>
		private void SchrijfNaarBasisFileEnDeCFiles()
		{
			DhDbLog.LogTrace("RPFABPRESDAT_SCHRBCFLS_MKBCOUTPFLS", DhDbLogSeverity.Trace,
				"Maak Basis en Complete outputfiles");

			string KopRegel = TAB + VERSIE + TAB + TimeStamp;

			OpenOutputFiles(EERSTE_B_OF_C_FILE, LAATSTE_B_OF_C_FILE, REGEL_TAG_KOP + KopRegel);

			MaakDoBoBasisEnCompleetFiles();
			
			// LeesInIJkFileHetDoEnBoSegment stops at exactly this text, so the middle line must
			// stay MIDDEN, TAB, version, TAB, timestamp, matching the header.
			OutputFiles[(int)eDhDbOutputFiles.B].SW.WriteLine(REGEL_TAG_MIDDEN + KopRegel);

			MaakEboBasisEnCompleetFiles();
			
			SluitOutputFiles(EERSTE_B_OF_C_FILE, LAATSTE_B_OF_C_FILE, REGEL_TAG_STAART + KopRegel);

			DhDbLog.LogTrace("RPFABPRESDAT_SCHRBCFLS_BCOUTPFLSKLAR", DhDbLogSeverity.Trace,
				"Klaar met maken Basis en Complete outputfiles");
			
			Statistieken.PrintStatistiekenVoorBEnCFiles(ErIsEenBedNmHotList);
		}

		/// <summary>
		/// A '*.txt' search can also return names whose extension only begins with .txt, so only
		/// names whose last dot is exactly four characters from the end are kept. The IJkFile
		/// constructor then checks prefix, date code and .txt.
		/// </summary>
		private void VulDeIJkFileList(List<DhDbIJkFileInfo> IJkFileList, string[] IJkFilePaden)
		{
			//	Met filter op laatste extensie .txt
			for(int IJkFileIndx = 0; IJkFileIndx < IJkFilePaden.Length; IJkFileIndx++)
			{
				string IJkPlusExtensie = Path.GetFileName(IJkFilePaden[IJkFileIndx]);

				int LastDotPos = IJkPlusExtensie.LastIndexOf('.');
				if(LastDotPos >= 0 &&
					LastDotPos == (IJkPlusExtensie.Length - FILE_EXTENSIE_KLAAR.Length))
				{
					IJkFileList.Add(new DhDbIJkFileInfo(IJkPlusExtensie, this));
				}
				else
				{
					DhDbLog.LogWarning(
						"RPFABPRESDAT_VLYKFLLST_IJKFLEXTNS", DhDbLogSeverity.Warning,
						"Skip IJkFile met afwijkende extensie: ["+ IJkPlusExtensie + "]"
					);
				}
			}
		}

		/// <summary>
		/// Files are sorted oldest first. Phase 1 walks indexes 0 to n - 1 and compares each file
		/// (old side) with the DB (new side). After the last file, BrengDoEnBoEnEboDataInOldModus
		/// makes that file the new side, and phase 2 walks back from n - 2 to 0, comparing each
		/// file with its successor. With 3 files the new/old pairs are DB/0, DB/1, DB/2, 2/1, 1/0.
		/// </summary>
		private void DoeDeIJkFileLoop(List<DhDbIJkFileInfo> IJkFileList)
		{
			// The DB side is represented by an info without a file name; its postfix B_ plus
			// DatumCode goes into the delta file names, e.g. (B_4b07)(Y_4a30).
			DhDbIJkFileInfo MemDbInfo = new DhDbIJkFileInfo(BASISFILE_TAG + DatumCode, VERSIE, TimeStamp);

			//	Sorteer de IJkFiles van oud naar nieuw
			IJkFileList.Sort(DhDbIJkFileInfo.Compare);

			// Remembered counts let SorteerLijstenZonodig detect records that were appended while
			// a file was parsed.
			int DoEnBoListOudeCount = DoEnBoList.Count;
			int EboListOudeCount = EboList.Count;
			bool MaakVerschilFileTovDb = true;
			
			DhDbLog.LogTrace("RPFABPRESDAT_DOYKFLLOP_FASE1", DhDbLogSeverity.Trace,
				"Fase 1: Maak verschilfiles tussen MemoryDB en alle IJkFiles: #setjes=" +
					IJkFileList.Count);

			int IJkFileIndx = 0;
			bool GaDoorInIJkFileLoop = true;
			
			do
			{
				DhDbIJkFileInfo IJkFileInfoOld = IJkFileList[IJkFileIndx];
				LeesIJkFileEnSlaHemOp(IJkFileInfoOld);

				//	Na inlezen zijn er evt nieuwe items toegevoegd: sorteer dan opnieuw
				SorteerLijstenZonodig(ref DoEnBoListOudeCount, ref EboListOudeCount);
				
				//	In fase 1 wordt de IJkFile vergeleken met MemDb,
				//	in fase 2 met de volgende IJkFile
				DhDbIJkFileInfo IJkFileInfoNew = KiesIJkFileInfoNew(MaakVerschilFileTovDb, MemDbInfo,
					IJkFileList, IJkFileIndx);
				
				// Delta file names come from both postfixes, so every pair writes its own set of
				// files.
				SchrijfVerschilFiles(IJkFileInfoNew, IJkFileInfoOld);
				
				BereidVolgendeSlagInIJkFileLoopVoor(IJkFileList.Count, ref GaDoorInIJkFileLoop,
					ref MaakVerschilFileTovDb, ref IJkFileIndx);
			}
			while(GaDoorInIJkFileLoop);
		}

		/// <summary>
		/// Parsing only appends records and never removes them, so a changed count means unsorted
		/// entries at the end. The list is then sorted again and the new count kept.
		/// </summary>
		private void SorteerLijstenZonodig(ref int DoEnBoListOudeCount, ref int EboListOudeCount)
		{
			if(DoEnBoList.Count != DoEnBoListOudeCount)
			{
				DoEnBoList.Sort(DhDbAlgObjInfo.Compare);
				DoEnBoListOudeCount = DoEnBoList.Count;
			}
			if(EboList.Count != EboListOudeCount)
			{
				EboList.Sort(DhDbEboRec.Compare);
				EboListOudeCount = EboList.Count;
			}
		}

		/// <summary>
		/// In phase 1 the new side is always the DB; in phase 2 it is the next newer file. Indx + 1
		/// stays in range because phase 2 starts at n - 2.
		/// </summary>
		private static DhDbIJkFileInfo KiesIJkFileInfoNew(bool MaakVerschilfileTovDb,
			DhDbIJkFileInfo MemDbInfo, List<DhDbIJkFileInfo> IJkFileList, int Indx)
		{
			DhDbIJkFileInfo IJkFileInfoNew;
			if(MaakVerschilfileTovDb)
			{
				IJkFileInfoNew = MemDbInfo;
			}
			else
			{
				IJkFileInfoNew = IJkFileList[Indx + 1];
			}

			return IJkFileInfoNew;
		}

		/// <summary>
		/// Chooses the next index and phase. It also switches the record statuses so they describe
		/// the next pair's new side before that pair's old file is read.
		/// </summary>
		private void BereidVolgendeSlagInIJkFileLoopVoor(int AantIJkFiles, ref bool GaDoorInIJkFileLoop,
			ref bool MaakVerschilFileTovDb, ref int Indx)
		{
			if(MaakVerschilFileTovDb)
			{
				// With one file there is no pair of adjacent files, so the loop ends after the
				// single DB comparison.
				if(AantIJkFiles == 1)
				{
					GaDoorInIJkFileLoop = false;
					
					DhDbLog.LogTrace("RPFABPRESDAT_BRDVSLIYFLP_NOFASE2", DhDbLogSeverity.Trace,
						"Skip fase 2: verschilfiles tussen opeenvolgende IJkFiles, want er is maar 1 IJkFile");
				}
				else
				{
					// The newest file has just been compared with the DB. Old mode makes that file
					// the new side, and the index steps back to the next older file for phase 2.
					if(Indx == AantIJkFiles - 1)
					{
						MaakVerschilFileTovDb = false;
						DhDbLog.LogTrace("RPFABPRESDAT_BRDVSLIYFLP_FASE2", DhDbLogSeverity.Trace,
							"Fase 2: Maak verschilfiles tussen opeenvolgende IJkFiles: #setjes=" +
							(AantIJkFiles - 1));

						BrengDoEnBoEnEboDataInOldModus();

						Indx--;
					}
					else
					{
						// Another file remains for phase 1, so the DB view is restored as the new
						// side and the index moves to the next newer file.
						BrengDoEnBoEnEboDataInNewModus();

						Indx++;
					}
				}
			}
			else
			{
				// Index 0 means the pair of files 1 and 0 has just been written, which is the last
				// pair of phase 2.
				if(Indx == 0)
				{
					GaDoorInIJkFileLoop = false;
				}
				else
				{
					//	De IJkFiles worden in omgekeerde volgorde verwerkt
					BrengDoEnBoEnEboDataInOldModus();

					Indx--;
				}
			}
		}

		/// <summary>
		/// Builds four characters: the last digit of the year, the month character from
		/// ValidMonthChars and a two-digit day. For year digit 4, month 11 and day 7 the result is
		/// 4b07.
		/// </summary>
		private void MaakDatumCode()
		{
			DateTime Now = DateTime.Now;
			int JaarCode = Now.Year % 10;
			
			char MaandCode = ValidMonthChars[Now.Month];
			
			int DagCode = Now.Day;

			DatumCode = JaarCode.ToString() + MaandCode +  DagCode.ToString("D2");
		}

		/// <summary>
		/// Non-dot classes come first, because each dot class's key is derived from the key of its
		/// BOT.
		/// </summary>
		private void BepaalKlasseVolgorde()
		{
			BepaalKlasseVolgordeVoorNonDots();
			
			BepaalKlasseVolgordeVoorDots();
		}

		/// <summary>
		/// Gives each non-dot class a multiple of SpringGrootte (MaxAantDotsInBots + 1). The seven
		/// listed classes get 1 to 7 times it in list order, the remaining BOT values 1 to 20
		/// follow, and then values 0 and 21. With MaxAantDotsInBots = 4, ITEMTYPE gets 5 and
		/// ITEMCONTAINER 35; the gaps leave room for the dot classes of each BOT.
		/// </summary>
		private void BepaalKlasseVolgordeVoorNonDots()
		{
			// DhDbKlasseEnum-zonder dots in klasse-volgorde voor presentatie
			DhDbKlasseEnum[] Klasses = new DhDbKlasseEnum[]{
				DhDbKlasseEnum.ITEMTYPE, DhDbKlasseEnum.ITEMTYPE_OptioneelParenteerd,
				DhDbKlasseEnum.TITEL_2_BOUNDINGRECT,	DhDbKlasseEnum.ASSORTIMENTSTITEL_2_TITEL, 
				DhDbKlasseEnum.ONDERSTEUNINGSRECHT_STATISCH, DhDbKlasseEnum.ITEM, DhDbKlasseEnum.ITEMCONTAINER
			};
			
			int SpringGrootte = DhDbKlasseSet.MaxAantDotsInBots + 1;
			
			Int32 NonDotsIndx = 0;
			for(int KlasseEnumIndx = 0 ; KlasseEnumIndx < Klasses.Length ; KlasseEnumIndx++)
			{
				DhDbKlasseEnum KlasseEnum = Klasses[KlasseEnumIndx];
				KlasseVolgorde[(Int32) KlasseEnum] = (KlasseEnumIndx + 1) * SpringGrootte;
			}
			NonDotsIndx = Klasses.Length;

			for(Int32 KlasseIndx = EERSTE_BOT_KLASSE; KlasseIndx <= LAATSTE_BOT_KLASSE; KlasseIndx++)
			{
				// Listed classes that are also BOTs already have a key and are passed over.
				if(KlasseVolgorde[KlasseIndx] == 0)
				{
					KlasseVolgorde[KlasseIndx] = (NonDotsIndx + 1) * SpringGrootte;
					NonDotsIndx++;
				}
			}
			// Values 0 and 21 take the two slots after the last BOT.
			KlasseVolgorde[0] = (NonDotsIndx + 1) * SpringGrootte;
			NonDotsIndx++;
			KlasseVolgorde[21] = (NonDotsIndx + 1) * SpringGrootte;
		}

		/// <summary>
		/// Walks every enum value and registers its name for parsing. Each deelobject class gets
		/// its BOT's key plus VolgNrInBotVoorTonen + 1. A BOT at key 40 with MaxAantDotsInBots = 4
		/// gives its dots 41 to 44, below the next non-dot key 45, as long as VolgNrInBotVoorTonen
		/// stays below MaxAantDotsInBots. Any other class must already have a nonzero key, or an
		/// assert is logged.
		/// </summary>
		private void BepaalKlasseVolgordeVoorDots()
		{
			for(Int32 KlasseVolgordeIndx = 0; KlasseVolgordeIndx < KlasseVolgorde.Length; KlasseVolgordeIndx++)
			{
				// Casting the index assumes the enum values run from 0 to KlasseVolgorde.Length -
				// 1.
				DhDbKlasseEnum KlasseEnum = (DhDbKlasseEnum) KlasseVolgordeIndx;
				KlasseEnumStr2EnumDHash.Add(KlasseEnum.ToString(), KlasseEnum);
				
				DhDbKlasseBasisRec KlasseBasisRec = DhDbKlasseSet.VerzamelingBasis[KlasseVolgordeIndx]; 
				if(KlasseBasisRec != null && KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
				{
					Int32 BotVolgordeNr = KlasseVolgorde[(Int32) KlasseBasisRec.BotKlasseEnum];
					
					KlasseVolgorde[KlasseVolgordeIndx] = BotVolgordeNr + KlasseBasisRec.VolgNrInBotVoorTonen + 1;
				}
				else
				{
					DhDbLog.LogAssert(KlasseVolgorde[KlasseVolgordeIndx] != 0, "RPFABPRESDAT_BPKLASVLGRD_VOLGRDE0");
				}
			}
		}

		private void VerwijderFilesMetWildcardNaam(string DirStr, string FileNaamTemplate, string Context)
		{
			// The pattern is matched only in DirStr itself; each match is deleted with Context as
			// its log description.
			string[] Files = Directory.GetFiles(DirStr, FileNaamTemplate);
			foreach(string File in Files)
			{
				DhDbFiler.DeleteFile(File, Context, "RPFABPRESDAT_VRWFLMWC_DELFIL");
			}
		}

		/// <summary>
		/// Walks the relation items of the assortiment item through a circular queue: it starts at
		/// the head's Next and stops on returning to the head. Afterwards it warns about hot-list
		/// BEDNMs whose flag KijkOfBedNmHotIs never set, meaning they were not found among the DB's
		/// BEDNMs.
		/// </summary>
		private void HaalInfoOpUitMemDbp(ref int AantError)
		{
			DhDbLog.LogTrace("RPFABPRESDAT_HLINFOUMDB_DATSTART", DhDbLogSeverity.Trace, "Start data ophalen uit MemDB");

			HC.MemDbpManager.ItemSet.DHash.TryGetValue(DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD, out DhDbItemRec ItemRec);
			DhDbLog.LogAssert(ItemRec != null, "RPFABPRESDAT_HLINFOUMDB_NOASSORT");
			DhDbLog.LogAssert(!DhDbQueueItem.IsQHeadNullOfLeeg(ItemRec.QOmvatObjecten), "RPFABPRESDAT_HLINFOUMDB_ASSORTEMPT");

			for(DhDbQueueItem QItem = ItemRec.QOmvatObjecten.Next; QItem != QItem.QHead; QItem = QItem.Next)
			{
				DhDbOpbouwItemRelatieRec OirRec = (DhDbOpbouwItemRelatieRec)QItem.Data;
				VerwerkOirRecUitMemDb(OirRec, ref AantError);
			}

			if(ErIsEenBedNmHotList)
			{
				foreach(DhDbAlgObjInfo BedNmInfo in HotBedNmDHash.Values)
				{
					if(BedNmInfo.Vlaggen == eDhDbVlaggen.Geen)
					{
						DhDbLog.LogWarning("RPFABPRESDAT_HLINFOUMDB_HOTBEDNMNUSED", DhDbLogSeverity.Warning,
							string.Format("Hot-BEDNM niet gevonden in DB: {0} {{{1}}}",
							BedNmInfo.Naam, BedNmInfo.Id));
					}
				}
			}

			DhDbLog.LogTrace("RPFABPRESDAT_HLINFOUMDB_DATKLAR", DhDbLogSeverity.Trace, "Klaar data ophalen uit MemDB");
		}

		/// <summary>
		/// Only a DO of class BEDRIJF_DO_BEDNM that is a plain Deelobject and not the abstract
		/// BEDNM is processed. A wrong class or object type counts an error; IC-DOs and the
		/// abstract BEDNM are skipped without one.
		/// </summary>
		private void VerwerkOirRecUitMemDb(DhDbOpbouwItemRelatieRec OirRec,	ref int AantError)
		{
			DhDbAlgObjectRec BedNmDoRec = (DhDbAlgObjectRec) OirRec.QHoortBijBovenObject.QHead.Data;
			DhDbKlasseRec BedNmDo = BedNmDoRec.GeefKlasseRec();
			bool DoorGaanMet = true;
			if(BedNmDo.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.BEDRIJF_DO_BEDNM)
			{
				DoorGaanMet = false;
				AantError++;
				DhDbLog.LogError("RPFABPRESDAT_VWOIRRCUMDB_NOTBEDNM", DhDbLogSeverity.SoftError,
					"AlgObject " + BedNmDoRec.MaakAlgObjStrMetType() +
					" heeft assortiment-opbouw maar is geen BEDNM-DO"
				);
			}
			
			if(DoorGaanMet)
			{
				if(BedNmDoRec.AlgObjectType != DhDbAlgObjectType.Deelobject)
				{
					DoorGaanMet = false;
					//	IC-DO's worden zonder foutmelding overgeslagen
					if(BedNmDoRec.AlgObjectType != DhDbAlgObjectType.ItemContainerDeelobject)
					{
						AantError++;
						DhDbLog.LogError("RPFABPRESDAT_VWOIRRCUMDB_NOTDOICDO", DhDbLogSeverity.SoftError,
							"AlgObject " + BedNmDoRec.MaakAlgObjStrMetType() +
							" heeft assortiment-opbouw maar is geen DO of IC-DO: " + BedNmDoRec.AlgObjectType
						);
					}
				}
			}

			if(DoorGaanMet)
			{
				if(BedNmDoRec.Id == DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID)
				{
					DoorGaanMet = false;
				}
			}

			if(DoorGaanMet)
			{
				bool BedNmIsHot = KijkOfBedNmHotIs(BedNmDoRec);
				GrijpObjectenInMemDbEnBewaarZe(OirRec, BedNmDoRec, BedNmIsHot, ref AantError);
			}
		}

		/// <summary>
		/// Marks the hot-list entry as in use and compares names. The DB name is bracketed first,
		/// because hot-list names are parsed with their brackets.
		/// </summary>
		private bool KijkOfBedNmHotIs(DhDbAlgObjectRec BedNmDoRec)
		{
			DhDbAlgObjInfo HotBedNmInfo = null;
			if(ErIsEenBedNmHotList)
			{
				HotBedNmDHash.TryGetValue(BedNmDoRec.Id, out HotBedNmInfo);
				if(HotBedNmInfo != null)
				{
					HotBedNmInfo.Vlaggen = eDhDbVlaggen.HotListBedNmInGebruik;
					string DbNaam = "[" + BedNmDoRec.Naam + "]";
					if(DbNaam != HotBedNmInfo.Naam)
					{
						DhDbLog.LogWarning("RPFABPRESDAT_KKOBEDNMHTIS_HOTBEDNMNAM", DhDbLogSeverity.Warning,
							"Hot-BEDNM in file " + FILE_BEDNM_HOTLIST + "" +
							" heeft naam " + HotBedNmInfo.Naam +
							" die afwijkt van naam in DB: " + DbNaam
						);
					}
				}
			}

			return HotBedNmInfo != null;
		}

		/// <summary>
		/// Processes every opbouw relation of the BEDNM. The BEDNM itself is only stored and
		/// counted when at least one product BO passed the checks, so a fabrikant without products
		/// appears in no file.
		/// </summary>
		private void GrijpObjectenInMemDbEnBewaarZe(DhDbOpbouwItemRelatieRec OirRec,
			DhDbAlgObjectRec BedNmDoRec, bool IsHotBedNmDo, ref int AantError)
		{
			bool BedNmHeeftProductEbos = false;
			
			DhDbLog.LogAssert(OirRec.QOmvatOpbouwRelaties != null, "RPFABPRESDAT_GRPOBJMDBBW_OIRNOOR");
			for(DhDbQueueItem QItem = OirRec.QOmvatOpbouwRelaties.Next; QItem != QItem.QHead; QItem = QItem.Next)
			{
				AldeRenOpbouwRelatieRec OrRec = (AldeRenOpbouwRelatieRec)QItem.Data;
				VerwerkOrRecUitMemDb(OrRec, BedNmDoRec, IsHotBedNmDo, ref BedNmHeeftProductEbos, ref AantError);
			}

			if(BedNmHeeftProductEbos)
			{
				DhDbAlgObjInfo BedNmInfo = new DhDbAlgObjInfo(BedNmDoRec, this, ref AantError);
				if(IsHotBedNmDo)
				{
					BedNmInfo.Vlaggen = eDhDbVlaggen.Hot;
				}
				DoEnBoDHash.Add(BedNmDoRec.Id, BedNmInfo);
				Statistieken.Increment(DhDbStatistieken.eDbDbStatistiekCategorie.BedNmDo,
					eDhDbMutatieStatus.Toegevoegd, IsHotBedNmDo);
			}
			else
			{
				if(IsHotBedNmDo)
				{
					DhDbAlgObjInfo HotInfo = HotBedNmDHash[BedNmDoRec.Id];					
					DhDbLog.LogWarning("RPFABPRESDAT_GRPOBJMDBBW_HOTBEDNMNOPRD", DhDbLogSeverity.Warning,
							string.Format("Hot-BEDNM gevonden in DB, maar heeft geen producten in DB: {0} {{{1}}}",
							HotInfo.Naam, HotInfo.Id));
				}
			}
		}

		/// <summary>
		/// A BO seen before belongs to another fabrikant, so its info is reused. Its DOs are only
		/// walked again when this fabrikant is hot and the BO was not hot yet, so they get the Hot
		/// flag and the hot count. EBOs are taken for every fabrikant, because an EBO's key
		/// includes the BEDNM Id.
		/// </summary>
		private void VerwerkOrRecUitMemDb(AldeRenOpbouwRelatieRec OrRec, DhDbAlgObjectRec BedNmDoRec,
			bool IsHotBedNmDo, ref bool BedNmHeeftProductEbos, ref int AantError)
		{
			DhDbAlgObjectRec ProductBoRec = (DhDbAlgObjectRec)OrRec.QHoortBijOnderBouwobject.QHead.Data;
			bool GaDoorMetProductBo = true;
			bool BoAlEerderGezien = false;
			DoeChecksOpObjectOnderOrRec(ProductBoRec, BedNmDoRec, ref GaDoorMetProductBo,
				ref BoAlEerderGezien, ref AantError);

			if(GaDoorMetProductBo)
			{
				DhDbAlgObjInfo AoMetSubInfo;
				if(BoAlEerderGezien)
				{
					AoMetSubInfo = DoEnBoDHash[ProductBoRec.Id];
				}
				else
				{
					AoMetSubInfo = new DhDbAlgObjInfo(ProductBoRec, this, ref AantError);
					DoEnBoDHash.Add(ProductBoRec.Id, AoMetSubInfo);
					Statistieken.Increment(DhDbStatistieken.eDbDbStatistiekCategorie.ProductBo,
						eDhDbMutatieStatus.Toegevoegd, IsHotBedNmDo);
				}

				bool IsHotProductBo = false;

				if(IsHotBedNmDo)
				{
					// A new BO was already counted as hot by Increment, so only a BO seen before
					// and not yet hot adds to the hot count here.
					IsHotProductBo = BoAlEerderGezien && (AoMetSubInfo.Vlaggen == eDhDbVlaggen.Geen);
					if(IsHotProductBo)
					{
						Statistieken.IncrementHot(DhDbStatistieken.eDbDbStatistiekCategorie.ProductBo);
					}

					AoMetSubInfo.Vlaggen = eDhDbVlaggen.Hot;
				}

				if( !BoAlEerderGezien || IsHotProductBo)
				{
					GrijpDosInBoInMemDb(ProductBoRec, IsHotBedNmDo, BoAlEerderGezien, ref AantError);
				}

				// Set only after the BO passed every check, so a BEDNM whose BOs were all dropped
				// stays out of the hash.
				BedNmHeeftProductEbos = true;
				GrijpEbosInMemDb(BedNmDoRec, ProductBoRec, IsHotBedNmDo);
			}
		}

		/// <summary>
		/// Drops a non-BO with an error, and silently drops a BO whose Populariteit is above 87
		/// unless it equals 93. A BO seen before is logged as an error but still processed, and
		/// only a BO seen for the first time is checked for completeness.
		/// </summary>
		private void DoeChecksOpObjectOnderOrRec(DhDbAlgObjectRec ProductBoRec,
			DhDbAlgObjectRec BedNmDoRec, ref bool GaDoorMetProductBo, ref bool BoAlEerderGezien,
			ref int AantError)
		{
			if(ProductBoRec.AlgObjectType != DhDbAlgObjectType.Bouwobject)
			{
				GaDoorMetProductBo = false;
				AantError++;
				DhDbLog.LogError("RPFABPRESDAT_DCHOBJOORRC_OR2NOTBO", DhDbLogSeverity.SoftError,
					BedNmDoRec.MaakAlgObjStrMetType() +
					" heeft assortiment-opbouw naar " + ProductBoRec.MaakAlgObjStrMetType() +
					" die geen BO is: " + ProductBoRec.AlgObjectType
				);
			}

			if(GaDoorMetProductBo)
			{
				if(ProductBoRec.Populariteit > 87 && ProductBoRec.Populariteit != 93)
				{
					GaDoorMetProductBo = false;
				}
			}
			
			if(GaDoorMetProductBo)
			{
				BoAlEerderGezien = DoEnBoDHash.ContainsKey(ProductBoRec.Id);
				if(BoAlEerderGezien)
				{
					AantError++;
					DhDbLog.LogError("RPFABPRESDAT_DCHOBJOORRC_BOMULTI", DhDbLogSeverity.SoftError,
						"BO " + ProductBoRec.MaakAlgObjStrMetType() +
						" is van meerdere fabrikanten, o.m. " + BedNmDoRec.MaakAlgObjStrMetType()
					);
				}
				else
				{
					CheckOpIncompleteBo(ProductBoRec, ref GaDoorMetProductBo, ref AantError);
				}
			}
		}

		/// <summary>
		/// A BO counts as incomplete when any slot of DeelobjectItemRelatieRow is null; one error
		/// is logged and the scan stops at the first such slot.
		/// </summary>
		private static void CheckOpIncompleteBo(DhDbAlgObjectRec ProductBoRec, ref bool GaDoorMetProductBo, ref int AantError)
		{
			for(int VolgNrInBo = 0; VolgNrInBo < ProductBoRec.DeelobjectItemRelatieRow.Length; VolgNrInBo++)
			{
				if(ProductBoRec.DeelobjectItemRelatieRow[VolgNrInBo] == null)
				{
					GaDoorMetProductBo = false;
					AantError++;
					DhDbLog.LogError("RPFABPRESDAT_CHINCMPLTBO_BOINCOMPLT", DhDbLogSeverity.SoftError,
						"BO " + ProductBoRec.MaakAlgObjStrMetType() + " is incompleet"
					);

					break;
				}
			}
		}

		/// <summary>
		/// The cursor in EboCursorREUSE steps through every EBO of the BO. For each one
		/// DoRecRowREUSE receives its DOs, whose Ids the EBO record copies into its own array
		/// before the buffer is refilled.
		/// </summary>
		private void GrijpEbosInMemDb(DhDbAlgObjectRec BedNmDoRec,DhDbAlgObjectRec ProductBoRec,
			bool IsHotBedNmDo)
		{
			bool EboGevonden = ProductBoRec.GeefEersteEbo(EboCursorREUSE, false);

			while(EboGevonden)
			{
				ProductBoRec.BepaalEboDosVanuitEboCursor(EboCursorREUSE, DoRecRowREUSE);
				DhDbEboRec EboRec = new DhDbEboRec(BedNmDoRec, ProductBoRec, DoRecRowREUSE, IsHotBedNmDo, this);
				EboDHash.Add(EboRec, EboRec);

				EboGevonden = ProductBoRec.GeefVolgendeEbo(EboCursorREUSE, null, -1);
			}
		}

		/// <summary>
		/// Adds each DO of each slot to the hash and counts it. The assert states that a BO seen
		/// before already has all its DOs stored. For a hot BEDNM every DO becomes Hot, and a DO
		/// that was stored but not yet hot adds to the hot count.
		/// </summary>
		private void GrijpDosInBoInMemDb(DhDbAlgObjectRec ProductBoRec, bool IsHotBedNmDo,
			bool BoAlEerderGezien, ref int AantError)
		{
			for(int VolgNrInBo = 0; VolgNrInBo < ProductBoRec.DeelobjectItemRelatieRow.Length; VolgNrInBo++)
			{
				DhDbDeelobjectItemRelatieRec DiRec = ProductBoRec.DeelobjectItemRelatieRow[VolgNrInBo];

				for(int RelIndx = 0; RelIndx < DiRec.QDeelobjectRelatieMemberSet.Count; RelIndx++)
				{
					DhDbDeelobjectRelatieRec DRec = (DhDbDeelobjectRelatieRec)DiRec.QDeelobjectRelatieMemberSet.MemberRow[RelIndx];
					DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)DRec.QHoortBijDeelobject.QHead.Data;

					DhDbAlgObjInfo DoInfo;
					bool DoInMemDbAlEerderGezien = DoEnBoDHash.TryGetValue(DoRec.Id, out DoInfo);
					if(!DoInMemDbAlEerderGezien)
					{
						DhDbLog.LogAssert(!BoAlEerderGezien, "RPFABPRESDAT_GRDOSIBOIMDB_DOKWIJT");
						DoInfo = new DhDbAlgObjInfo(DoRec, this, ref AantError);
						DoEnBoDHash.Add(DoRec.Id, DoInfo);
						Statistieken.Increment(DhDbStatistieken.eDbDbStatistiekCategorie.ProductDo,
							eDhDbMutatieStatus.Toegevoegd,
							IsHotBedNmDo);
					}

					if(IsHotBedNmDo)
					{
						//	Een DO die al eerder gezien is maar nog niet hot was, telt alsnog mee als hot
						if(DoInMemDbAlEerderGezien && (DoInfo.Vlaggen == eDhDbVlaggen.Geen))
						{
							Statistieken.IncrementHot(DhDbStatistieken.eDbDbStatistiekCategorie.ProductDo);
						}
						DoInfo.Vlaggen = eDhDbVlaggen.Hot;
					}
				}
			}
		}

		/// <summary>
		/// Reads one IJkFile as the old side: header, DO/BO segment up to the middle line, EBO
		/// segment up to the trailer. DOs and BOs come first, so their statuses are final before
		/// the EBO lines check for renamed DOs.
		/// </summary>
		private void LeesIJkFileEnSlaHemOp(DhDbIJkFileInfo IJkFileInfo)
		{
			ParseIJkFileKopRegel(IJkFileInfo);
			
			// The middle and trailer lines must match the file's own header version and timestamp
			// exactly, or the segment readers run to the end of the file.
			string MidRegel = REGEL_TAG_MIDDEN + "\t" + IJkFileInfo.FileVersie + "\t" + IJkFileInfo.FileTimeStamp;
			string StaartRegel = REGEL_TAG_STAART + "\t" + IJkFileInfo.FileVersie + 
				"\t" + IJkFileInfo.FileTimeStamp;

			LeesInIJkFileHetDoEnBoSegment(MidRegel, IJkFileInfo.FileNaam);

			LeesInIJkFileHetEboSegment(StaartRegel);

			//	Na de staartregel mag niets meer volgen
			DhDbLog.LogAssert(SrIJkFile.ReadLine() == null, "RPFABPRESDAT_LSYKFLSLOP_IJKFLTAIL");

			SrIJkFile.Close();
			SrIJkFile = null;
			DhDbLog.LogTrace("RPFABPRESDAT_LSYKFLSLOP_IJKFLKLAR", DhDbLogSeverity.Trace,
				"Klaar lezen IJkFile [" + IJkFileInfo.FileNaam + "]");
		}

		/// <summary>
		/// The header must be START, version and timestamp separated by tabs. A version other than
		/// VERSIE throws; the other checks only log asserts. SrIJkFile stays open for the two
		/// segment readers.
		/// </summary>
		private void ParseIJkFileKopRegel(DhDbIJkFileInfo IJkFileInfo)
		{
			string IJkFullName = DhDbFiler.PathCombine(DbDirPad, IJkFileInfo.FileNaam);

			SrIJkFile = new StreamReader(IJkFullName, FILE_ENCODING);

			
			string InStr = SrIJkFile.ReadLine();
			string PrintableString = InStr.Replace(TABCHAR, SPATIE);
			DhDbLog.LogTrace("RPFABPRESDAT_PRSYKFLKPRG_IJKFLKOPRGL", DhDbLogSeverity.Trace,
				"Lees IJkFile [" + IJkFileInfo.FileNaam + "] kopregel=[" + PrintableString + "]");
			
			DhDbLog.LogAssert(InStr != null, "RPFABPRESDAT_PRSYKFLKPRG_IJKFLLEEG");

			string[] Tokens = InStr.Split(TABCHAR);
			DhDbLog.LogAssert(Tokens.Length >= 2, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLNVLD1");

			string Versie = Tokens[1];
			if(Versie != VERSIE)
			{
				throw new DhDbException("RPFABPRESDAT_PRSYKFLKPRG_KOPRGLVERS", DhDbLogSeverity.Severe,
				"Versie [" + Versie + "] niet toegestaan, huidige versie is [" + VERSIE + "]", null);
			}
			
			DhDbLog.LogAssert(Tokens.Length == 3, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLNVLD2");
			DhDbLog.LogAssert(Tokens[0] == REGEL_TAG_KOP, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLTAG");

			string FileTimeStamp = Tokens[2];
			DhDbLog.LogAssert(FileTimeStamp.Length == TIMESTAMP_LENGTE, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLTSLEN");
			DhDbLog.LogAssert(FileTimeStamp[0] == NAAM_START, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLTSSTRT");
			DhDbLog.LogAssert(FileTimeStamp[TIMESTAMP_LENGTE - 1] == NAAM_EINDE, "RPFABPRESDAT_PRSYKFLKPRG_KOPRGLTSEND");

			IJkFileInfo.FileVersie = Versie;
			IJkFileInfo.FileTimeStamp = FileTimeStamp;
		}

		/// <summary>
		/// For each object line of the old file: a new Id becomes a Verwijderd record appended to
		/// the list, which is sorted later, and a hot-list BEDNM also gets Hot. A known Id gets its
		/// status from VerwerkBestaandeDoOfBoUitIJkFile. Reading stops at the middle line or at end
		/// of file, and only the latter fails the assert.
		/// </summary>
		private void LeesInIJkFileHetDoEnBoSegment(string MidRegel, string Filenaam)
		{
			string InStr = SrIJkFile.ReadLine();

			while(InStr != null && InStr != MidRegel)
			{
				if(InStr.Length != 0 && !InStr.StartsWith(COMMENT_REGEL_START))
				{
					ParseDoOfBoRegelInInputFile(InStr, Filenaam, out Guid Id,
						out string KlasseEnumStr, out string NaamStr);

					DhDbAlgObjInfo ExistingAoInfo;
					DoEnBoDHash.TryGetValue(Id, out ExistingAoInfo);
					if(ExistingAoInfo == null)
					{
						ExistingAoInfo = new DhDbAlgObjInfo(Id, KlasseEnumStr,
							NaamStr, true, this, Filenaam, InStr);
						DoEnBoDHash.Add(Id, ExistingAoInfo);
						DoEnBoList.Add(ExistingAoInfo);
						
						// A hot-list BEDNM that is found only in a file gets Hot, so its delta
						// lines also reach the hot files.
						if (ErIsEenBedNmHotList && ExistingAoInfo.KlasseEnum == DhDbKlasseEnum.BEDRIJF_DO_BEDNM &&
								HotBedNmDHash.ContainsKey(Id))
						{
							ExistingAoInfo.Vlaggen = eDhDbVlaggen.Hot;
						}
					}
					else
					{
						VerwerkBestaandeDoOfBoUitIJkFile(ExistingAoInfo, NaamStr, KlasseEnumStr);
					}
					
				}
				
				InStr = SrIJkFile.ReadLine();

			}
			
			DhDbLog.LogAssert(InStr == MidRegel, "RPFABPRESDAT_LSYKFLDOBOS_IJKDOBOINCMPLT");

		}

		/// <summary>
		/// Layout: class name, TAB, 36-character Id, TAB, bracketed name, optionally TAB and more
		/// text. For class ITEM the first tab is at 4, so the minimum length is 4 + 1 + 36 + 1 + 2
		/// = 44 and the second tab must be at 41. Every violation throws, with the line shown
		/// without tabs.
		/// </summary>
		private static void ParseDoOfBoRegelInInputFile(string InStr, string Filenaam,
			out Guid Id, out string KlasseEnumStr, out string GelezenNaam)
		{
			int FirstTabPos = InStr.IndexOf(TABCHAR);

			// A tab at position 0 means an empty class name, so it is rejected just like a missing
			// tab.
			if(FirstTabPos <= 0)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLTAB1POS", DhDbLogSeverity.Error,
					"File " + Filenaam + ": DOT/BOT is afwezig in regel [" + PrintableString + "]", null);
			}
			
			int KlasseEnumEndIndx = FirstTabPos;
			int FileRegelMinLen = FirstTabPos + 1 + GUID_STRING_LENGTE + 1 + 2; // Beide NaamEinde-chars
			if(InStr.Length < FileRegelMinLen)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLSTRLEN", DhDbLogSeverity.Error,
					string.Format("File {0}: Regellengte ({1}) kleiner dan berekende" +
					" minimumlengte ({2}) in regel [{3}]",
					Filenaam, InStr.Length, FileRegelMinLen, PrintableString), null);
			}

			int TabTweedePos = KlasseEnumEndIndx + 1 + GUID_STRING_LENGTE;
			if(InStr[TabTweedePos] != TABCHAR)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLTAB2POS", DhDbLogSeverity.Error,
					string.Format("File {0}: TAB verwacht op positie={1} (na de Id) in regel [{2}]",
					Filenaam, TabTweedePos, PrintableString), null);
			}
			
			KlasseEnumStr = InStr.Substring(0, KlasseEnumEndIndx);
			string IdStr = InStr.Substring(FirstTabPos + 1, GUID_STRING_LENGTE);
			
			// Text after a third tab is ignored; without a third tab the name runs to the end of
			// the line.
			int NaamEndIndx = InStr.IndexOf(TABCHAR, TabTweedePos + 1);
			if(NaamEndIndx < 0)
			{
				GelezenNaam = InStr.Substring(TabTweedePos + 1);
			}
			else
			{
				GelezenNaam = InStr.Substring(TabTweedePos + 1, NaamEndIndx - TabTweedePos - 1);
			}
			if(GelezenNaam.Length == 0)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLNAMLEEG", DhDbLogSeverity.Error,
					"File " + Filenaam + ": Gelezen naam is leeg in regel [" + PrintableString + "]", null);
			}
			if(GelezenNaam[0] != NAAM_START)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLNAMSTRT", DhDbLogSeverity.Error,
					"File " + Filenaam + ": Gelezen naam begint niet met blokhaak-openen" +
					" in regel [" + PrintableString + "]", null);
			}
			if(GelezenNaam[GelezenNaam.Length - 1] != NAAM_EINDE)
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLNAMEND", DhDbLogSeverity.Error,
					"File " + Filenaam + ": Gelezen naam eindigt niet op blokhaak-sluiten" +
					" in regel [" + PrintableString + "]", null);
			}
			if(GelezenNaam.Contains(TABCHAR))
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLNAMTAB", DhDbLogSeverity.Error,
					"File " + Filenaam + ": Gelezen naam bevat TAB in regel [" + PrintableString + "]", null);
			}

			// The Id is parsed last, after the layout checks that locate it.
			if(!Guid.TryParse(IdStr, out Id))
			{
				string PrintableString = MaakPrintableString(InStr);
				throw new DhDbException("RPFABPRESDAT_PRSDOBORGLIF_INPFLIDPRS", DhDbLogSeverity.Error,
					"File " + Filenaam + ": kan Id [" + IdStr + "] niet parsen" + " in regel [" + PrintableString + "]", null);
			}
		}

		/// <summary>
		/// Skip means the object is not on the new side, so it becomes Verwijderd and shows the old
		/// file's name. Toegevoegd means it is on both sides: a BO counts as unchanged whatever its
		/// name, and another object becomes Gewijzigd, keeping OudeNaam, when the bracketed names
		/// differ. Any other status means the Id appeared twice in this file. The statistics move
		/// one count from the old status to the new.
		/// </summary>
		private void VerwerkBestaandeDoOfBoUitIJkFile(DhDbAlgObjInfo AoInfo,
			string GelezenNaam, string KlasseEnumStr)
		{
			DhDbLog.LogAssert(AoInfo.KlasseEnum.ToString() == KlasseEnumStr,
				"RPFABPRESDAT_VWBSTDOBOYF_AOKLAS");
			
			eDhDbMutatieStatus MutatieStatusNew;
			if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Skip)
			{
				MutatieStatusNew = eDhDbMutatieStatus.Verwijderd;
				AoInfo.Naam = GelezenNaam;

			}
			else if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
			{				
				if(IsKlasseEnumEenBot(AoInfo.KlasseEnum))
				{
					//	Naamwijziging van een BO telt niet als wijziging
					MutatieStatusNew = eDhDbMutatieStatus.Ongewijzigd;
				}
				else
				{
					if(AoInfo.Naam == GelezenNaam)
					{
						MutatieStatusNew = eDhDbMutatieStatus.Ongewijzigd;
					}
					else
					{
						MutatieStatusNew = eDhDbMutatieStatus.Gewijzigd;
						AoInfo.OudeNaam = GelezenNaam;
					}
				}
			}
			else
			{
				DhDbLog.LogAssert(false, "RPFABPRESDAT_VWBSTDOBOYF_AOMUTSTT");
				MutatieStatusNew = eDhDbMutatieStatus.Skip;
			}
			Statistieken.Wijzig(AoInfo.KlasseEnum, AoInfo.MutatieStatus, MutatieStatusNew);
			AoInfo.MutatieStatus = MutatieStatusNew;
		}

		/// <summary>
		/// Each EBO line is parsed into ParsedEboRecREUSE and matched against EboDHash; reading
		/// ends at the trailer line built from this file's header.
		/// </summary>
		private void LeesInIJkFileHetEboSegment(string StaartRegel)
		{
			string InStr = SrIJkFile.ReadLine();
			while(InStr != null && InStr != StaartRegel)
			{
				if(InStr.Length != 0 && !InStr.StartsWith(COMMENT_REGEL_START))
				{
					ParseEboInIJkFile(InStr, out byte AantDot, out bool ErIsDoGewijzigd);

					VerwerkGeparsteEboUitIJkFile(AantDot, ErIsDoGewijzigd);
				}

				InStr = SrIJkFile.ReadLine();
			}
			
			DhDbLog.LogAssert(InStr == StaartRegel, "RPFABPRESDAT_LSYKFLEBOS_IJKEBOINCMPLT");
		}

		/// <summary>
		/// Layout: BEDNM Id, TAB, BO Id, TAB, then one Id per DO, tab-separated, each Id 36
		/// characters. The tabs therefore sit at 36 and 73, and three Ids need at least 3 × 37 - 1
		/// = 110 characters. The BO is looked up first, because its class gives the DO count and
		/// the sort key. All checks here only log asserts.
		/// </summary>
		private void ParseEboInIJkFile(string InStr, out byte AantDot, out bool ErIsDoGewijzigd)
		{
			//	Ebo-regel: BedNmId TAB BoId TAB DoId ... , minimaal 3 Id's
			DhDbLog.LogAssert(InStr.Length >= 3 * (GUID_STRING_LENGTE + 1) - 1, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOSTRLEN1");
			int BotIdEndIndx = GUID_STRING_LENGTE;
			int DoEnBoidEndIndx = 2 * GUID_STRING_LENGTE + 1;
			DhDbLog.LogAssert(InStr[BotIdEndIndx] == TABCHAR, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOTAB1POS");
			DhDbLog.LogAssert(InStr[DoEnBoidEndIndx] == TABCHAR, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOTAB2POS");

			bool BoIdIsGeparsed = Guid.TryParse(InStr.Substring(BotIdEndIndx + 1, GUID_STRING_LENGTE), out ParsedEboRecREUSE.BoId);
			DhDbLog.LogAssert(BoIdIsGeparsed, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOBOPRS");
			DhDbAlgObjInfo BoInfo;
			DoEnBoDHash.TryGetValue(ParsedEboRecREUSE.BoId, out BoInfo);
			DhDbLog.LogAssert(BoInfo != null, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOBOXST");
			DhDbKlasseRec WerkEboKlasseRec = HC.MemDbpManager.KlasseSet.Verzameling[(int) BoInfo.KlasseEnum];

			ParsedEboRecREUSE.BotKlasseVolgordeNr = KlasseVolgorde[(int) BoInfo.KlasseEnum];

			AantDot = WerkEboKlasseRec.KlasseBasisRec.AantDeelobjectTypen;

			DhDbLog.LogAssert(InStr.Length >= (2 + AantDot) * (GUID_STRING_LENGTE + 1) - 1, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOSTRLEN2");
			bool BedNmIdIsGeparsed = Guid.TryParse(InStr.Substring(0, GUID_STRING_LENGTE), out ParsedEboRecREUSE.BedNmId);
			DhDbLog.LogAssert(BedNmIdIsGeparsed, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOBEDNMPRS");
			// BoInfo is reused for the BEDNM lookup, only to assert that the BEDNM is known.
			DoEnBoDHash.TryGetValue(ParsedEboRecREUSE.BedNmId, out BoInfo);
			DhDbLog.LogAssert(BoInfo != null, "RPFABPRESDAT_PRSEBOYKFL_IJKEBOBEDNMXST");

			// Same hash as the DB constructor computes: the XOR of the BEDNM, BO and DO Id hashes,
			// so equal Ids give equal hashes.
			ParsedEboRecREUSE.HashCode = ParsedEboRecREUSE.BedNmId.GetHashCode() ^ ParsedEboRecREUSE.BoId.GetHashCode();

			// The array is only reallocated when the dot count differs; otherwise it is
			// overwritten, which is allowed because this record is not stored in the hash yet.
			if(ParsedEboRecREUSE.DoIds.Length != AantDot)
			{
				ParsedEboRecREUSE.DoIds = new Guid[AantDot];
			}

			ParseDosInEboInIJkFile(InStr, AantDot, out ErIsDoGewijzigd);
		}

		/// <summary>
		/// DO i starts right after the tab at (2 + i) × 37 - 1: for i = 0 that tab is at 73, for i
		/// = 1 at 110. A DO known as Gewijzigd marks the EBO as changed. Right after the last DO
		/// only a tab may follow, e.g. at 147 for two DOs.
		/// </summary>
		private void ParseDosInEboInIJkFile(string InStr, byte AantDot, out bool ErIsDoGewijzigd)
		{
			ErIsDoGewijzigd = false;
			
			for(int ArrReadIndx = 0; ArrReadIndx < AantDot; ArrReadIndx++)
			{
				int DoEnBoidEndIndx = (2 + ArrReadIndx) * (GUID_STRING_LENGTE + 1) - 1;
				
				DhDbLog.LogAssert(InStr[DoEnBoidEndIndx] == TABCHAR, "RPFABPRESDAT_PRSDOSEBOYF_IJKEBOTABDOPOS");
				bool DoIdIsGeparsed = Guid.TryParse(InStr.Substring(DoEnBoidEndIndx + 1, GUID_STRING_LENGTE),
					out ParsedEboRecREUSE.DoIds[ArrReadIndx]);
				DhDbLog.LogAssert(DoIdIsGeparsed, "RPFABPRESDAT_PRSDOSEBOYF_IJKEBODOPRS");
				DoEnBoDHash.TryGetValue(ParsedEboRecREUSE.DoIds[ArrReadIndx], out DhDbAlgObjInfo DoInfo);
				DhDbLog.LogAssert(DoInfo != null, "RPFABPRESDAT_PRSDOSEBOYF_IJKEBODOXST");

				ParsedEboRecREUSE.HashCode ^= ParsedEboRecREUSE.DoIds[ArrReadIndx].GetHashCode();
				if(DoInfo.MutatieStatus == eDhDbMutatieStatus.Gewijzigd)
				{
					ErIsDoGewijzigd = true;
				}
			}

			int EerdereEindeDoMinEenTab = (2 + AantDot) * (GUID_STRING_LENGTE + 1) - 1;
			if(InStr.Length > EerdereEindeDoMinEenTab)
			{
				DhDbLog.LogAssert(InStr[EerdereEindeDoMinEenTab] == TABCHAR, "RPFABPRESDAT_PRSDOSEBOYF_IJKEBOTABCMMPOS");
			}
		}
		
		/// <summary>
		/// An EBO unknown on the new side becomes Verwijderd. The scratch record itself is stored
		/// in both hash and list, so a new scratch record is made for the next line. A known EBO
		/// gets its status from VerwerkBestaandeEboUitIJkFile, and the scratch record is reused.
		/// </summary>
		private void VerwerkGeparsteEboUitIJkFile(byte AantDot, bool ErIsDoGewijzigd)
		{
			EboDHash.TryGetValue(ParsedEboRecREUSE, out DhDbEboRec ScratchEboRec);

			if(ScratchEboRec == null)
			{
				if(ErIsEenBedNmHotList)
				{
					if(HotBedNmDHash.ContainsKey(ParsedEboRecREUSE.BedNmId))
					{
						ParsedEboRecREUSE.Vlaggen = eDhDbVlaggen.Hot;
					}
				}
				EboDHash.Add(ParsedEboRecREUSE, ParsedEboRecREUSE);
				
				EboList.Add(ParsedEboRecREUSE);
				
				// Counted without the hot flag, so the hot totals only describe the DB.
				Statistieken.Increment(DhDbStatistieken.eDbDbStatistiekCategorie.Ebo,
					eDhDbMutatieStatus.Verwijderd, false);

				//	Het geparste record is opgenomen: maak een nieuw record voor de volgende regel
				ParsedEboRecREUSE = new DhDbEboRec(AantDot);
			}
			else
			{
				VerwerkBestaandeEboUitIJkFile(ScratchEboRec, ErIsDoGewijzigd);
			}
		}

		/// <summary>
		/// Skip becomes Verwijderd. Toegevoegd becomes Gewijzigd when any of its DOs was renamed,
		/// and Ongewijzigd otherwise. Any other status means a duplicate EBO line in this file.
		/// </summary>
		private void VerwerkBestaandeEboUitIJkFile(DhDbEboRec EboRecInHash, bool ErIsDoGewijzigd)
		{
			DhDbLog.LogAssert(EboRecInHash.BotKlasseVolgordeNr == ParsedEboRecREUSE.BotKlasseVolgordeNr, "RPFABPRESDAT_VWBSTEBOYF_EBOVLGNREQ");

			eDhDbMutatieStatus MutatieStatusNew;
			if(EboRecInHash.MutatieStatus == eDhDbMutatieStatus.Skip)
			{
				MutatieStatusNew = eDhDbMutatieStatus.Verwijderd;
			}
			else if(EboRecInHash.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
			{
				MutatieStatusNew = ErIsDoGewijzigd ? eDhDbMutatieStatus.Gewijzigd : eDhDbMutatieStatus.Ongewijzigd;
			}
			else
			{
				DhDbLog.LogAssert(false, "RPFABPRESDAT_VWBSTEBOYF_EBOMUTSTT");
				MutatieStatusNew = eDhDbMutatieStatus.Skip;
			}
			Statistieken.Wijzig(DhDbStatistieken.eDbDbStatistiekCategorie.Ebo, EboRecInHash.MutatieStatus, MutatieStatusNew);
			EboRecInHash.MutatieStatus = MutatieStatusNew;
		}

		/// <summary>
		/// BOT classes are exactly the enum values 1 to 20.
		/// </summary>
		private static bool IsKlasseEnumEenBot(DhDbKlasseEnum KlasseEnum)
		{
			return (Int32) KlasseEnum >= EERSTE_BOT_KLASSE && (Int32) KlasseEnum <= LAATSTE_BOT_KLASSE;
		}
		
		/// <summary>
		/// Writes one pair of PM/PMD files and their hot variants. EBOs are written before DOs and
		/// BOs because the EBO pass sets Hot on the BOs and DOs of changed hot EBOs, which the
		/// DO/BO pass reads and then clears.
		/// </summary>
		private void SchrijfVerschilFiles(DhDbIJkFileInfo IJkFileInfoNew, DhDbIJkFileInfo IJkFileInfoOld)
		{
			string DeltaFilePostfix = "(" + IJkFileInfoNew.Postfix + ")(" + IJkFileInfoOld.Postfix + ")";
			DhDbLog.LogTrace("RPFABPRESDAT_SCHVRSFLS_MKVOUTPFLS", DhDbLogSeverity.Trace,
				"Maak verschil-outputfiles " + DeltaFilePostfix);
			
			BepaalFilePadenVoorVerschilFiles(DeltaFilePostfix);

			// The header holds the new version and timestamp, then '/', then the old version and
			// timestamp.
			string KopRegel = TAB + IJkFileInfoNew.FileVersie + TAB + IJkFileInfoNew.FileTimeStamp + TAB +
				KOPREGEL_SCHEIDER_VOOR_DELTA_FILE + TAB + IJkFileInfoOld.FileVersie + TAB + IJkFileInfoOld.FileTimeStamp;

			OpenOutputFiles(EERSTE_VERSCHIL_FILE, LAATSTE_VERSCHIL_FILE, REGEL_TAG_KOP + KopRegel);

			//	Maak Ebo-verschilfiles en markeer hot BO's en DO's
			MaakEboVerschilFilesEnMarkeerHotBosEnDos();

			//	Maak DoBo-verschilfiles en verwijder de hot-markering van BO's en DO's
			MaakDoBoVerschilFilesEnOnmarkeerHotBosEnDos();

			SluitOutputFiles(EERSTE_VERSCHIL_FILE, LAATSTE_VERSCHIL_FILE, REGEL_TAG_STAART + KopRegel);
			
			Statistieken.PrintStatistiekenVoorDeltaFiles("Statistieken voor verschil-outputfiles " + DeltaFilePostfix);
				
			DhDbLog.LogTrace("RPFABPRESDAT_SCHVRSFLS_VOUTPFLSKLAR", DhDbLogSeverity.Trace,
				"Klaar met maken verschil-outputfiles " + DeltaFilePostfix );
		}

		/// <summary>
		/// Only the PM/PMD entries of OutputFiles are replaced; the postfix names both sides, so
		/// each pair gets its own files.
		/// </summary>
		private void BepaalFilePadenVoorVerschilFiles(string DeltaFilePostfix)
		{
			string PathPM = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_PM + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.DoBoPM] = new DhDbOutputFile(PathPM, false);
			string PathPMD = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_PMD + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.DoBoPMD] = new DhDbOutputFile(PathPMD, false);

			string PathEboPM = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_PM + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.EboPM] = new DhDbOutputFile(PathEboPM, false);
			string PathEboPMD = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_PMD + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.EboPMD] = new DhDbOutputFile(PathEboPMD, false);

			string PathHotPM = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_HPM + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.DoBoHPM] = new DhDbOutputFile(PathHotPM, true);
			string PathHotPMD = DhDbFiler.PathCombine(LogDirPad, FILE_DOBO_HPMD + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.DoBoHPMD] = new DhDbOutputFile(PathHotPMD, true);

			string PathHotEboPM = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_HPM + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.EboHPM] = new DhDbOutputFile(PathHotEboPM, true);
			string PathHotEboPMD = DhDbFiler.PathCombine(LogDirPad, FILE_EBO_HPMD + DeltaFilePostfix);
			OutputFiles[(Int32) eDhDbOutputFiles.EboHPMD]= new DhDbOutputFile(PathHotEboPMD, true);
		}

		/// <summary>
		/// Writers go to .part files. Hot files are opened only when there is a hot list, so their
		/// SW stays null otherwise; Hot flags are likewise only set when a hot list was read, so
		/// WriteLineRegulierEnEvtHot never writes to those null writers.
		/// </summary>
		private void OpenOutputFiles(eDhDbOutputFiles EersteFile, eDhDbOutputFiles LaatsteFile, string KopRegel)
		{
			for(eDhDbOutputFiles FileIndx = EersteFile; FileIndx <= LaatsteFile; FileIndx = FileIndx + 1)
			{
				DhDbOutputFile OutputFile = OutputFiles[(Int32) FileIndx];
				if(ErIsEenBedNmHotList || !OutputFile.Hot)
				{
					OutputFile.SW = new StreamWriter(OutputFile.FileNaam + FILE_EXTENSIE_BEZIG, false, FILE_ENCODING);
			
					OutputFile.SW.WriteLine(KopRegel);
				}
			}
		}
		
		/// <summary>
		/// Uses the same condition as OpenOutputFiles, so exactly the opened files are closed and
		/// renamed.
		/// </summary>
		private void SluitOutputFiles(eDhDbOutputFiles EersteFile, eDhDbOutputFiles LaatsteFile, string StaartRegel)
		{
			for(eDhDbOutputFiles FileIndx = EersteFile; FileIndx <= LaatsteFile; FileIndx = FileIndx + 1)
			{
				DhDbOutputFile OutputFile = OutputFiles[(Int32) FileIndx];
				if(ErIsEenBedNmHotList || !OutputFile.Hot)
				{
					SluitStreamWriterNetjesAf(ref OutputFile.SW, OutputFile.FileNaam, StaartRegel, FileIndx + "-File");
				}
			}
		}
		
		/// <summary>
		/// Trailer, close, then rename .part to .txt, so a file only gets .txt after its trailer is
		/// written. SW is cleared through ref so the exception handler will not close it again.
		/// </summary>
		private void SluitStreamWriterNetjesAf(ref StreamWriter SW, string FilePad, string StaartRegel, string Tag)
		{
			SW.WriteLine(StaartRegel);
			SW.Close();
			SW = null;
			
			DhDbFiler.MoveFile(FilePad + FILE_EXTENSIE_BEZIG, FilePad + FILE_EXTENSIE_KLAAR, Tag);
			
		}

		/// <summary>
		/// Writes one line per object, with class, Id and bracketed name, to the basis and C files,
		/// and hot objects also to the hot C file.
		/// </summary>
		private void MaakDoBoBasisEnCompleetFiles()
		{
			StreamWriter Basis1SW = OutputFiles[(int)eDhDbOutputFiles.B].SW;
			StreamWriter CompleetSW = OutputFiles[(int)eDhDbOutputFiles.DoBoC].SW;
			StreamWriter HotCompleetSW = OutputFiles[(int)eDhDbOutputFiles.DoBoHC].SW;
			
			for(int DoEnBoIndx = 0; DoEnBoIndx < DoEnBoList.Count; DoEnBoIndx++)
			{
				DhDbAlgObjInfo AoInfo = DoEnBoList[DoEnBoIndx];
				if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
				{
					string Deel1Str = AoInfo.KlasseEnum + TAB + AoInfo.Id + TAB + AoInfo.Naam;

					Basis1SW.WriteLine(Deel1Str);
					
					bool ErIsHot = AoInfo.Vlaggen == eDhDbVlaggen.Hot;
					WriteLineRegulierEnEvtHot(Deel1Str, CompleetSW, HotCompleetSW, ErIsHot);
				}
				else
				{
					DhDbLog.LogAssert(AoInfo.MutatieStatus == eDhDbMutatieStatus.Skip,
						"RPFABPRESDAT_MKDOBOBECFLS_MUTSTAT");
				}
			}
		}

		/// <summary>
		/// Added and removed objects go to PM and PMD with + or -. A renamed object goes only to
		/// PMD, as a &lt; line with the old name followed by a &gt; line. Afterwards every
		/// non-BEDNM loses its Hot flag for the next pair, whether written or not.
		/// </summary>
		private void MaakDoBoVerschilFilesEnOnmarkeerHotBosEnDos()
		{
			StreamWriter PlusMinSW = OutputFiles[(int)eDhDbOutputFiles.DoBoPM].SW;
			StreamWriter HotPlusMinSW = OutputFiles[(int)eDhDbOutputFiles.DoBoHPM].SW;
			StreamWriter PlusMinDeltaSW = OutputFiles[(int)eDhDbOutputFiles.DoBoPMD].SW;
			StreamWriter HotPlusMinDeltaSW = OutputFiles[(int)eDhDbOutputFiles.DoBoHPMD].SW;
			for(Int32 DoEnBoIndx = 0; DoEnBoIndx < DoEnBoList.Count; DoEnBoIndx++)
			{
				DhDbAlgObjInfo AoInfo = DoEnBoList[DoEnBoIndx];

				if(AoInfo.MutatieStatus != eDhDbMutatieStatus.Ongewijzigd &&
					AoInfo.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					bool ErIsHot = AoInfo.Vlaggen == eDhDbVlaggen.Hot;
					MaakDoBoDeltaStrings(AoInfo, out string DeltaStr, out string DeltaOudStr,
						out bool NaarPMFile);

					if(NaarPMFile)
					{
						WriteLineRegulierEnEvtHot(DeltaStr, PlusMinSW, HotPlusMinSW, ErIsHot);
					}
					if(DeltaOudStr != null)
					{
						WriteLineRegulierEnEvtHot(DeltaOudStr, PlusMinDeltaSW, HotPlusMinDeltaSW, ErIsHot);
					}
					WriteLineRegulierEnEvtHot(DeltaStr, PlusMinDeltaSW, HotPlusMinDeltaSW, ErIsHot);
				}

				if(AoInfo.KlasseEnum != DhDbKlasseEnum.BEDRIJF_DO_BEDNM)
				{
					AoInfo.Vlaggen = eDhDbVlaggen.Geen;
				}
			}
		}

		/// <summary>
		/// Only called for Toegevoegd, Verwijderd and Gewijzigd, so the last branch handles
		/// renames.
		/// </summary>
		private static void MaakDoBoDeltaStrings(DhDbAlgObjInfo AoInfo, out string DeltaStr,
			out string DeltaOudStr, out bool NaarPMFile)
		{
			string DeltaStrStart = AoInfo.KlasseEnum + TAB + AoInfo.Id + TAB + AoInfo.Naam;
			DeltaOudStr = null;
			NaarPMFile = true;
			if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Verwijderd)
			{
				DeltaStr = MUT_VERWIJDERD + TAB + DeltaStrStart;
			}
			else if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
			{
				DeltaStr = MUT_TOEGEVOEGD + TAB + DeltaStrStart;
			}
			else
			{
				NaarPMFile = false;
				DeltaStr = MUT_GEWIJZIGD_NEW + TAB + DeltaStrStart;
				DeltaOudStr = MUT_GEWIJZIGD_OLD + TAB + AoInfo.KlasseEnum +
					TAB + AoInfo.Id + TAB + AoInfo.OudeNaam;
			}
		}

		/// <summary>
		/// Basis lines hold only Ids (BEDNM, BO, DOs). C lines hold the BO's class and Id plus each
		/// DO's class, Id and name, with a Fabrikant header before the first EBO of each BEDNM.
		/// Because EboList is sorted by BEDNM first, each header appears once per BEDNM.
		/// </summary>
		private void MaakEboBasisEnCompleetFiles()
		{
			//	Onthoud de laatst geprinte BEDNM om herhaling van de fabrikantregel te vermijden
			Guid LaatstGeprinteBedNmIdInCFile = Guid.Empty;

			StreamWriter Basis2SW = OutputFiles[(int)eDhDbOutputFiles.B].SW;
			StreamWriter CSW = OutputFiles[(int)eDhDbOutputFiles.EboC].SW;
			StreamWriter HotCSW = OutputFiles[(int)eDhDbOutputFiles.EboHC].SW;

			for(int EboIndx = 0; EboIndx < EboList.Count; EboIndx++)
			{
				DhDbEboRec EboRec = EboList[EboIndx];
				if(EboRec.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
				{
					MaakEboBasisEnCompleetStrings(EboRec, out string Deel2Str, out string DeelCStr,
						ref LaatstGeprinteBedNmIdInCFile);

					bool ErIsHot = EboRec.Vlaggen == eDhDbVlaggen.Hot;
					Basis2SW.WriteLine(Deel2Str);
					WriteLineRegulierEnEvtHot(DeelCStr, CSW, HotCSW, ErIsHot);
				}
				else
				{
					DhDbLog.LogAssert(EboRec.MutatieStatus == eDhDbMutatieStatus.Skip,
						"RPFABPRESDAT_MKEBOBECFLS_MUTSTAT");
				}

			}
		}

		/// <summary>
		/// The Fabrikant header is written to the C files inside this method, before the caller
		/// writes the EBO line, so it precedes that line. Its hot state follows the EBO's flag,
		/// which for DB records equals the BEDNM's.
		/// </summary>
		private void MaakEboBasisEnCompleetStrings(DhDbEboRec EboRec, out string BasisStr,
			out string CompleetStr, ref Guid LaatstGeprinteBedNmIdInCFile)
		{
			Guid BedNmId = EboRec.BedNmId;
			Guid BoId = EboRec.BoId;
			DhDbAlgObjInfo BoInfo = DoEnBoDHash[BoId];
			BasisStr = BedNmId + TAB + BoId;
			CompleetStr = BoInfo.GeefPrintString(false, false);

			for(int Indx = 0; Indx < EboRec.DoIds.Length; Indx++)
			{
				Guid DoId = EboRec.DoIds[Indx];
				DhDbAlgObjInfo DoInfo = DoEnBoDHash[DoId];
				BasisStr = BasisStr + TAB + DoId;
				CompleetStr = CompleetStr + TAB + DoInfo.GeefPrintString(true, false);
			}
			
			if(BedNmId != LaatstGeprinteBedNmIdInCFile)
			{
				DhDbAlgObjInfo BedNmInfo = DoEnBoDHash[BedNmId];
				string BedNmPrintString = "Fabrikant:" + TAB +
					BedNmInfo.GeefPrintString(true, false);
				bool BedNmHot = EboRec.Vlaggen == eDhDbVlaggen.Hot;

				StreamWriter OutputW = OutputFiles[(int)eDhDbOutputFiles.EboC].SW;
				StreamWriter HotOutputW = OutputFiles[(int)eDhDbOutputFiles.EboHC].SW;
				
				WriteLineRegulierEnEvtHot(BedNmPrintString, OutputW, HotOutputW, BedNmHot);

				LaatstGeprinteBedNmIdInCFile = BedNmId;				
			}
		}

		/// <summary>
		/// Keeps separate last-printed BEDNM trackers for PM and PMD, because a renamed BEDNM or
		/// EBO appears only in PMD. An unchanged EBO still writes the header of a changed BEDNM;
		/// Skip EBOs are left out.
		/// </summary>
		private void MaakEboVerschilFilesEnMarkeerHotBosEnDos()
		{
			Guid LaatstGeprinteBedNmIdInPMFile = Guid.Empty;
			Guid LaatstGeprinteBedNmIdInPMDFile = Guid.Empty;
			
			for(int EboIndx = 0; EboIndx < EboList.Count; EboIndx++)
			{
				DhDbEboRec EboRec = EboList[EboIndx];
				
				if(EboRec.MutatieStatus == eDhDbMutatieStatus.Ongewijzigd)
				{
					//	Bij een ongewijzigde Ebo kan de BEDNM wel gewijzigd zijn
					DhDbAlgObjInfo BedNmInfo = DoEnBoDHash[EboRec.BedNmId];
					if(BedNmInfo.MutatieStatus != eDhDbMutatieStatus.Ongewijzigd)
					{
														
						SchrijfBedNmMutatieVoorOngewijzigdeEbo(BedNmInfo, ref LaatstGeprinteBedNmIdInPMFile,
							ref LaatstGeprinteBedNmIdInPMDFile);
					}				
				}
				else if(EboRec.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					SchrijfEboMutatieEnMarkeerHotBosEnDos(EboRec, ref LaatstGeprinteBedNmIdInPMFile,
						ref LaatstGeprinteBedNmIdInPMDFile);
				}
			}
		}

		/// <summary>
		/// A BEDNM that was not renamed gets its header, with its status prefix, in both PM and
		/// PMD. A renamed one goes only to PMD, first as &lt; with the old name and then as &gt;
		/// with the new. ErIsStringGezet avoids filling the print slots twice.
		/// </summary>
		private void SchrijfBedNmMutatieVoorOngewijzigdeEbo(DhDbAlgObjInfo BedNmInfo,
			ref Guid LaatstGeprinteBedNmIdInPMFile, ref Guid LaatstGeprinteBedNmIdInPMDFile)
		{
			bool BedNmHot = BedNmInfo.Vlaggen == eDhDbVlaggen.Hot;
			bool ErIsStringGezet = false;
			if(BedNmInfo.MutatieStatus != eDhDbMutatieStatus.Gewijzigd)
			{
				if (BedNmInfo.Id != LaatstGeprinteBedNmIdInPMFile)
				{
					ZetAoMutatieString(BedNmInfo, 0, true);
					ErIsStringGezet = true;
					
					string BedNmPrintString1 = "Fabrikant: " + TAB + PrintStringsREUSE[0];

					StreamWriter PlusMinSW = OutputFiles[(int)eDhDbOutputFiles.EboPM].SW;
					StreamWriter HotPlusMinSW = OutputFiles[(int)eDhDbOutputFiles.EboHPM].SW;
					WriteLineRegulierEnEvtHot(BedNmPrintString1, PlusMinSW,
						HotPlusMinSW, BedNmHot);
					LaatstGeprinteBedNmIdInPMFile = BedNmInfo.Id;
				}
			}			

			if (BedNmInfo.Id != LaatstGeprinteBedNmIdInPMDFile)
			{
				if(!ErIsStringGezet)
				{
					ZetAoMutatieString(BedNmInfo, 0, true);
				}

				StreamWriter DeltaSW = OutputFiles[(int)eDhDbOutputFiles.EboPMD].SW;
				StreamWriter HotDeltaSW = OutputFiles[(int)eDhDbOutputFiles.EboHPMD].SW;
				if(BedNmInfo.MutatieStatus == eDhDbMutatieStatus.Gewijzigd)
				{
					string BedNmPrintString2Old = "Fabrikant: " + TAB + PrintStringsMetEvtOudeNaamREUSE[0];

					WriteLineRegulierEnEvtHot(BedNmPrintString2Old, DeltaSW, HotDeltaSW, BedNmHot);
				}
				
				string BedNmPrintString2 = "Fabrikant: " + TAB + PrintStringsREUSE[0];
				WriteLineRegulierEnEvtHot(BedNmPrintString2, DeltaSW, HotDeltaSW, BedNmHot);
				LaatstGeprinteBedNmIdInPMDFile = BedNmInfo.Id;
			}
		}

		/// <summary>
		/// Fills the print slots: slot 0 the BEDNM with name, slot 1 the BO without name, slots 2
		/// onward the DOs with names, each prefixed with its own status. For a hot EBO the BO and
		/// DOs are flagged Hot for the DO/BO pass that follows. The EBO line starts with the BO
		/// string and appends each DO.
		/// </summary>
		private void SchrijfEboMutatieEnMarkeerHotBosEnDos(DhDbEboRec EboRec,
			ref Guid LaatstGeprinteBedNmIdInPMFile, ref Guid LaatstGeprinteBedNmIdInPMDFile)
		{
			//	Zet alle objecten van de Ebo om in strings (met OudeNaam voor gewijzigde namen)
			bool ErIsHot = EboRec.Vlaggen == eDhDbVlaggen.Hot;
			DhDbAlgObjInfo BedNmInfo = DoEnBoDHash[EboRec.BedNmId];
			DhDbAlgObjInfo ProductBoInfo = DoEnBoDHash[EboRec.BoId];

			ZetAoMutatieString(BedNmInfo, 0, true);
			ZetAoMutatieString(ProductBoInfo, 1, false);

			if(ErIsHot)
			{
				ProductBoInfo.Vlaggen = eDhDbVlaggen.Hot;
			}

			string DeltaStrOld = null;

			string DeltaStr = PrintStringsREUSE[1];
			bool NaarPMFile = true;
			for(Int32 Indx = 0; Indx < EboRec.DoIds.Length; Indx++)
			{
				DhDbAlgObjInfo ProductDoInfo = DoEnBoDHash[EboRec.DoIds[Indx]];

				ZetAoMutatieString(ProductDoInfo, Indx + 2, true);

				if(ErIsHot)
				{
					ProductDoInfo.Vlaggen = eDhDbVlaggen.Hot;
				}

				DeltaStr = DeltaStr + TAB + PrintStringsREUSE[Indx + 2];
			}

			MaakDeltaStringsAfVoorEboMutatie(EboRec, ref DeltaStr, ref DeltaStrOld, ref NaarPMFile);

			SchrijfEboMutatieNaarPmFile(NaarPMFile, BedNmInfo, DeltaStr,
				ref LaatstGeprinteBedNmIdInPMFile);

			SchrijfEboMutatieNaarPmdFile(BedNmInfo, DeltaStr, DeltaStrOld,
				ref LaatstGeprinteBedNmIdInPMDFile);
		}
		
		/// <summary>
		/// Prepends the EBO's own status. A changed EBO goes only to PMD, as a &lt; line built from
		/// the old-name strings followed by a &gt; line such as '&gt;', '=', BOT, BoId, '&gt;',
		/// DOT, DoId, [new name], tab-separated.
		/// </summary>
		private void MaakDeltaStringsAfVoorEboMutatie(DhDbEboRec EboRec, ref string DeltaStr,
			ref string DeltaOudStr, ref bool NaarPMFile)
		{
			if(EboRec.MutatieStatus == eDhDbMutatieStatus.Verwijderd)
			{
				DeltaStr = MUT_VERWIJDERD + TAB + DeltaStr;
			}
			else if(EboRec.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
			{
				DeltaStr = MUT_TOEGEVOEGD + TAB + DeltaStr; 
			}
			else
			{
				NaarPMFile = false;
				DeltaStr = MUT_GEWIJZIGD_NEW + TAB + DeltaStr; 
				DeltaOudStr = MUT_GEWIJZIGD_OLD + TAB + PrintStringsMetEvtOudeNaamREUSE[1];
				for(Int32 Indx = 0; Indx < EboRec.DoIds.Length; Indx++)
				{
					DeltaOudStr = DeltaOudStr + TAB + PrintStringsMetEvtOudeNaamREUSE[Indx + 2];
				}
			}
		}

		/// <summary>
		/// Only added and removed EBOs reach PM. A new BEDNM group gets a header, preceded by a
		/// &lt; line when the BEDNM was renamed. Hot routing here follows the BEDNM's flag.
		/// </summary>
		private void SchrijfEboMutatieNaarPmFile(bool NaarPMFile, DhDbAlgObjInfo BedNmInfo,
			string DeltaStr, ref Guid LaatstGeprinteBedNmIdInPMFile)
		{
			if(NaarPMFile)
			{
				bool BedNmHot = BedNmInfo.Vlaggen == eDhDbVlaggen.Hot;
				StreamWriter PlusMinusSW = OutputFiles[(int)eDhDbOutputFiles.EboPM].SW;
				StreamWriter HotPlusMinusSW = OutputFiles[(int)eDhDbOutputFiles.EboHPM].SW;

				if(BedNmInfo.Id != LaatstGeprinteBedNmIdInPMFile)
				{
					if(BedNmInfo.MutatieStatus == eDhDbMutatieStatus.Gewijzigd)
					{
						string BedNmPrintStrOld = "Fabrikant: " + TAB + PrintStringsMetEvtOudeNaamREUSE[0];
						WriteLineRegulierEnEvtHot(BedNmPrintStrOld, PlusMinusSW, HotPlusMinusSW, BedNmHot);
					}

					string BedNmPrintStr = "Fabrikant: " + TAB + PrintStringsREUSE[0];
					WriteLineRegulierEnEvtHot(BedNmPrintStr, PlusMinusSW, HotPlusMinusSW, BedNmHot);
					
					LaatstGeprinteBedNmIdInPMFile = BedNmInfo.Id;
				}
				
				WriteLineRegulierEnEvtHot(DeltaStr, PlusMinusSW, HotPlusMinusSW, BedNmHot);
			}
		}

		/// <summary>
		/// Every changed EBO is written here. The header logic matches the PM writer, followed by
		/// the optional &lt; line and then the &gt;, + or - line.
		/// </summary>
		private void SchrijfEboMutatieNaarPmdFile(DhDbAlgObjInfo BedNmInfo, string DeltaStr,
			string DeltaOudStr, ref Guid LaatstGeprinteBedNmIdInPMDFile)
		{
			StreamWriter DeltaSW = OutputFiles[(int)eDhDbOutputFiles.EboPMD].SW;
			StreamWriter HotDeltaSW = OutputFiles[(int)eDhDbOutputFiles.EboHPMD].SW;
			bool BedNmHot = BedNmInfo.Vlaggen == eDhDbVlaggen.Hot;

			if (BedNmInfo.Id != LaatstGeprinteBedNmIdInPMDFile)
			{
				if(BedNmInfo.MutatieStatus == eDhDbMutatieStatus.Gewijzigd)
				{
					string BedNmPrintStrOld = "Fabrikant: " + TAB +
						PrintStringsMetEvtOudeNaamREUSE[0];
					WriteLineRegulierEnEvtHot(BedNmPrintStrOld, DeltaSW, HotDeltaSW, BedNmHot);
				}

				string BedNmPrintStr = "Fabrikant: " + TAB + PrintStringsREUSE[0];
				WriteLineRegulierEnEvtHot(BedNmPrintStr, DeltaSW, HotDeltaSW, BedNmHot);
				LaatstGeprinteBedNmIdInPMDFile = BedNmInfo.Id;
			}
			
			if(DeltaOudStr != null)
			{
				WriteLineRegulierEnEvtHot(DeltaOudStr, DeltaSW, HotDeltaSW, BedNmHot);
			}
			WriteLineRegulierEnEvtHot(DeltaStr, DeltaSW, HotDeltaSW, BedNmHot);
		}

		/// <summary>
		/// The regular writer always gets the line; the hot writer only gets it when IsHot.
		/// </summary>
		private static void WriteLineRegulierEnEvtHot(string OutStr, StreamWriter SwGewoon,
			StreamWriter SwHot, bool IsHot)
		{
			SwGewoon.WriteLine(OutStr);
			if(IsHot)
			{
				SwHot.WriteLine(OutStr);
			}
		}

		/// <summary>
		/// Fills slot StringIndex of both arrays. For a renamed object the normal slot gets '&gt;'
		/// with the current name and the old-name slot gets '&lt;' with OudeNaam. Otherwise both
		/// slots hold the same string, prefixed with '-', '+' or '='.
		/// </summary>
		private void ZetAoMutatieString(DhDbAlgObjInfo AoInfo, Int32 StringIndex, bool MetNaam)
		{
			string NieuwStr = TAB + AoInfo.GeefPrintString(MetNaam, false);
			if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Gewijzigd)
			{
				PrintStringsREUSE[StringIndex] = MUT_GEWIJZIGD_NEW + NieuwStr;
				PrintStringsMetEvtOudeNaamREUSE[StringIndex] = MUT_GEWIJZIGD_OLD + TAB +
					AoInfo.GeefPrintString(MetNaam, true);
			}
			else
			{
				if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Verwijderd)
				{
					PrintStringsREUSE[StringIndex] = MUT_VERWIJDERD + NieuwStr;
				}
				else if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
				{
					PrintStringsREUSE[StringIndex] = MUT_TOEGEVOEGD + NieuwStr;
				}
				else
				{
					PrintStringsREUSE[StringIndex] = MUT_ONGEWIJZIGD + NieuwStr;
				}
			
				PrintStringsMetEvtOudeNaamREUSE[StringIndex] = PrintStringsREUSE[StringIndex];
			}
		}

		/// <summary>
		/// Prepares the next phase-1 pass, where the DB is the new side again. Objects found only
		/// in the old file (Verwerwijderd) become Skip, everything else returns to Toegevoegd, and
		/// OudeNaam is dropped so Naam stays the DB name.
		/// </summary>
		private void BrengDoEnBoEnEboDataInNewModus()
		{
			BrengDoEnBoEnEboDataInNewModusVoorDosEnBos();

			BrengDoEnBoEnEboDataInNewModusVoorEbos();
		}

		private void BrengDoEnBoEnEboDataInNewModusVoorDosEnBos()
		{
			for(int DoEnBoIndx = 0; DoEnBoIndx < DoEnBoList.Count; DoEnBoIndx++)
			{
				DhDbAlgObjInfo AoInfo = DoEnBoList[DoEnBoIndx];
				
				AoInfo.OudeNaam = null;

				if(AoInfo.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					eDhDbMutatieStatus NieuwSt;
					
					if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Verwijderd)
					{
						NieuwSt =  eDhDbMutatieStatus.Skip;
					}
					else
					{
						NieuwSt = eDhDbMutatieStatus.Toegevoegd;
					}

					Statistieken.Wijzig(AoInfo.KlasseEnum, AoInfo.MutatieStatus, NieuwSt);
					
					AoInfo.MutatieStatus = NieuwSt;
				}
			}
		}

		private void BrengDoEnBoEnEboDataInNewModusVoorEbos()
		{
			for(int EboIndx = 0; EboIndx < EboList.Count; EboIndx++)
			{
				DhDbEboRec EboRec = EboList[EboIndx];
				if(EboRec.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					eDhDbMutatieStatus NieuwSt;

					if(EboRec.MutatieStatus == eDhDbMutatieStatus.Verwijderd)
					{
						NieuwSt =  eDhDbMutatieStatus.Skip;
					}
					else
					{
						NieuwSt = eDhDbMutatieStatus.Toegevoegd;
					}
					
					Statistieken.Wijzig(DhDbStatistieken.eDbDbStatistiekCategorie.Ebo,
						EboRec.MutatieStatus, NieuwSt);

					EboRec.MutatieStatus = NieuwSt;
				}
			}
		}

		/// <summary>
		/// Makes the file just compared the new side. Toegevoegd objects, which are missing from
		/// that file, become Skip, and everything the file contains becomes Toegevoegd. A renamed
		/// object takes back that file's name through OudeNaam.
		/// </summary>
		private void BrengDoEnBoEnEboDataInOldModus()
		{
			BrengDoEnBoEnEboDataInOldModusVoorDosEnBos();

			BrengDoEnBoEnEboDataInOldModusVoorEbos();
		}

		private void BrengDoEnBoEnEboDataInOldModusVoorDosEnBos()
		{
			for(int DoEnBoIndx = 0; DoEnBoIndx < DoEnBoList.Count; DoEnBoIndx++)
			{
				DhDbAlgObjInfo AoInfo = DoEnBoList[DoEnBoIndx];

				if(AoInfo.OudeNaam != null)
				{
					AoInfo.Naam = AoInfo.OudeNaam;
					AoInfo.OudeNaam = null;
				}

				if(AoInfo.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					eDhDbMutatieStatus NieuwSt;

					if(AoInfo.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
					{
						NieuwSt =  eDhDbMutatieStatus.Skip;
					}
					else
					{
						NieuwSt = eDhDbMutatieStatus.Toegevoegd;
					}
					
					Statistieken.Wijzig(AoInfo.KlasseEnum, AoInfo.MutatieStatus, NieuwSt);

					AoInfo.MutatieStatus = NieuwSt;
				}
			}
		}

		private void BrengDoEnBoEnEboDataInOldModusVoorEbos()
		{
			for(int EboIndx = 0; EboIndx < EboList.Count; EboIndx++)
			{
				DhDbEboRec EboRec = EboList[EboIndx];

				if(EboRec.MutatieStatus != eDhDbMutatieStatus.Skip)
				{
					eDhDbMutatieStatus NieuwSt;

					if(EboRec.MutatieStatus == eDhDbMutatieStatus.Toegevoegd)
					{
						NieuwSt =  eDhDbMutatieStatus.Skip;
					}
					else
					{
						NieuwSt = eDhDbMutatieStatus.Toegevoegd;
					}

					Statistieken.Wijzig(DhDbStatistieken.eDbDbStatistiekCategorie.Ebo, EboRec.MutatieStatus, NieuwSt);

					EboRec.MutatieStatus = NieuwSt;
				}
			}
		}

		/// <summary>
		/// One output file: its path without extension, whether it is a hot variant, and its writer
		/// while it is open.
		/// </summary>
		private class DhDbOutputFile
		{
			internal StreamWriter SW;
			internal string FileNaam;
			internal bool Hot;

			internal DhDbOutputFile(string FileNaam, bool Hot)
			{
				this.FileNaam = FileNaam;
				this.Hot = Hot;
			}
		}

		//	Tellers per mutatiestatus voor Ebo's, BEDNM-DO's, product-DO's en product-BO's
		private class DhDbStatistieken
		{
			/// <summary>
			/// The values double as indexes into HotTellersInDb, which
			/// PrintStatistiekenVoorBEnCFiles reads by number.
			/// </summary>
			internal enum eDbDbStatistiekCategorie : byte
			{
				Ebo = 0,
				BedNmDo = 1,
				ProductBo = 2,
				ProductDo = 3,
			}
			private static readonly int AANT_STAT_CATS = Enum.GetValues(typeof(eDbDbStatistiekCategorie)).Length;

			/// <summary>
			/// One counter per eDhDbMutatieStatus; Wijzig moves one count between statuses, so the
			/// totals always describe the current pair.
			/// </summary>
			private int [] EboTellers = new int[AANT_MUTATIE_STATUSSEN];
			private int [] BedNmDoTellers = new int[AANT_MUTATIE_STATUSSEN];
			private int [] ProductDoTellers = new int[AANT_MUTATIE_STATUSSEN];
			private int [] ProductBoTellers = new int[AANT_MUTATIE_STATUSSEN];

			//	Alleen DB-telling
			private int [] HotTellersInDb = new int[AANT_STAT_CATS];

			/// <summary>
			/// The prod-BO row leaves out its Gewijzigd counter and asserts that it is zero,
			/// because BO renames count as unchanged.
			/// </summary>
			internal void PrintStatistiekenVoorDeltaFiles(string KopRegel)
			{
				DhDbLog.LogTrace("RPFPDSTATS_PRSTVDFIL_KOPRGL",
					DhDbLogSeverity.Trace,
					KopRegel);
				PrintStatistiekenVanCategorie("prod-EBOs",
					EboTellers,
					false);
				PrintStatistiekenVanCategorie("BEDNMs",
					BedNmDoTellers,
					false);
				PrintStatistiekenVanCategorie("prod-DOs",
					ProductDoTellers,
					false);
				PrintStatistiekenVanCategorie("prod-BOs",
					ProductBoTellers,
					true);
			}

			/// <summary>
			/// Index 0 is Toegevoegd, so these are the DB totals at the time of the basis and C
			/// files, before any IJkFile has been read.
			/// </summary>
			internal void PrintStatistiekenVoorBEnCFiles(bool ErIsEenBedNmHotList)
			{
				int StatTeller = 0;
				string DbStatStr = "DB-statistiek: "
					+ "#prod-EBOs="
					+ EboTellers[StatTeller].ToString("N0")
					+ " #BEDNMs="
					+ BedNmDoTellers[StatTeller].ToString("N0")
					+ " #prod-DOs="
					+ ProductDoTellers[StatTeller].ToString("N0")
					+ " #prod-BOs=" + ProductBoTellers[StatTeller].ToString("N0");
				DhDbLog.LogTrace("RPFPDSTATS_PRSTVBCFL_DBSTATS", DhDbLogSeverity.Trace,
					DbStatStr);

				if(ErIsEenBedNmHotList)
				{
					string DbHotStatStr = "Hot DB-statistiek: "
						+ "#prod-EBOs="
						+ HotTellersInDb[0].ToString("N0")
						+ " #BEDNMs="
						+ HotTellersInDb[1].ToString("N0")
						+ " #prod-DOs="
						+ HotTellersInDb[3].ToString("N0")
						+ " #prod-BOs=" + HotTellersInDb[2].ToString("N0");
					DhDbLog.LogTrace("RPFPDSTATS_PRSTVBCFL_DBHOTSTATS", DhDbLogSeverity.Trace,
						DbHotStatStr);
				}
			}

			private void PrintStatistiekenVanCategorie(string Tag, int[] Tellers, bool KanNietWijzigen)
			{
				string OutStr = Tag + ":";
				for(int TellerIndx = 0; TellerIndx < Tellers.Length; TellerIndx++)
				{
					if(KanNietWijzigen && TellerIndx == (int)eDhDbMutatieStatus.Gewijzigd)
					{
						DhDbLog.LogAssert(Tellers[TellerIndx] == 0, "RPFPDSTATS_PRSTVCAT_WYZKANNIET");
					}
					else
					{
						OutStr = OutStr + " #" + (eDhDbMutatieStatus)TellerIndx + "=" + Tellers[TellerIndx].ToString("N0");
					}
				}
				DhDbLog.LogTrace("RPFPDSTATS_PRSTVCAT_STATS", DhDbLogSeverity.Trace, OutStr);
			}

			/// <summary>
			/// Used by the parse constructor of DhDbAlgObjInfo; GeefRow chooses the row from the
			/// class.
			/// </summary>
			internal void Increment(DhDbKlasseEnum KlasseEnum, eDhDbMutatieStatus MutatieStatus)
			{
				GeefRow(KlasseEnum)[(Int32) MutatieStatus]++;
			}
			
			internal void Increment(eDbDbStatistiekCategorie StatCat, eDhDbMutatieStatus MutatieStatus, bool IsHot)
			{
				GeefRow(StatCat)[(Int32) MutatieStatus]++;
				if(IsHot)
				{
					HotTellersInDb[(Int32)StatCat]++;
				}
			}

			internal void IncrementHot(eDbDbStatistiekCategorie StatCat)
			{
				HotTellersInDb[(Int32)StatCat]++;
			}

			internal void Wijzig(DhDbKlasseEnum KlasseEnum, eDhDbMutatieStatus MutatieStatusOld,
				eDhDbMutatieStatus MutatieStatusNew)
			{
				Int32[] TellersOld = GeefRow(KlasseEnum);

				TellersOld[(Int32) MutatieStatusOld]--;
				TellersOld[(Int32) MutatieStatusNew]++;
			}

			internal void Wijzig(eDbDbStatistiekCategorie StatCat, eDhDbMutatieStatus MutatieStatusOld,
				eDhDbMutatieStatus MutatieStatusNew)
			{
				Int32[] TellersOld = GeefRow(StatCat);

				TellersOld[(Int32) MutatieStatusOld]--;
				TellersOld[(Int32) MutatieStatusNew]++;
			}

			/// <summary>
			/// DhDb_DUMMY_0 selects the EBO row, BOT classes the product-BO row, BEDRIJF_DO_BEDNM
			/// the BEDNM row and every other class the product-DO row.
			/// </summary>
			private Int32[] GeefRow(DhDbKlasseEnum KlasseEnum)
			{
				Int32[] Row;
				if(KlasseEnum == DhDbKlasseEnum.DhDb_DUMMY_0)
				{
					Row = EboTellers;
				}
				else if(IsKlasseEnumEenBot(KlasseEnum))
				{
					Row = ProductBoTellers;
				}
				else if(KlasseEnum == DhDbKlasseEnum.BEDRIJF_DO_BEDNM)
				{
					Row = BedNmDoTellers;
				}
				else
				{
					Row = ProductDoTellers;
				}

				return Row;
			}

			private Int32[] GeefRow(eDbDbStatistiekCategorie DbDbStatistiekCategorie)
			{
				Int32[] Row;
				switch(DbDbStatistiekCategorie)
				{
					case eDbDbStatistiekCategorie.Ebo:
						Row = EboTellers;
						break;
					case eDbDbStatistiekCategorie.BedNmDo:
						Row = BedNmDoTellers;
						break;
					case eDbDbStatistiekCategorie.ProductDo:
						Row = ProductDoTellers;
						break;
					case eDbDbStatistiekCategorie.ProductBo:
						Row = ProductBoTellers;
						break;
					default:
						DhDbLog.LogAssert(false,"RPFPDSTATS_GEEFROW2_STATCAT");
						Row = null;
						break;
				}
				return Row;
			}
		}

		/// <summary>
		/// Describes one IJkFile or the DB side; JaarVolgNr and the file name order the files from
		/// old to new.
		/// </summary>
		private class DhDbIJkFileInfo
		{
			internal Int32 JaarVolgNr;
			
			internal string Postfix;
			
			internal string FileNaam;
			internal string FileVersie;
			internal string FileTimeStamp;
			
			/// <summary>
			/// Checks the name: at least 19 characters (11 for FabrPres_Y_, 4 for the date code, 4
			/// for .txt), a case-insensitive prefix and extension, and valid year, month and day
			/// characters. Postfix is the name without FabrPres_ and .txt, e.g. Y_4b07.
			/// </summary>
			internal DhDbIJkFileInfo(string FileNaam, DhDbRpFabrikantPresentatieData
				RpFabrikantPresentatieData)
			{
				this.FileNaam = FileNaam;
				
				if(FileNaam.Length < FILE_IJK.Length + DATUM_CODE_LENGTE+ FILE_EXTENSIE_KLAAR.Length)
				{
					throw new DhDbException("RPFPDYKFLI_CTR_FLNMLEN", DhDbLogSeverity.Error,
						"Filenaam van IJkFile [" + FileNaam + "] is te kort", null);
				}
				
				if(string.Compare(FileNaam, 0, FILE_IJK, 0, FILE_IJK.Length, true) != 0)
				{
					throw new DhDbException("RPFPDYKFLI_CTR_FLNMBGN", DhDbLogSeverity.Error,
						"Filenaam van IJkFile [" + FileNaam + "] begint niet met [" + FILE_IJK + "]", null);
				}

				if(string.Compare(FileNaam, FileNaam.Length - FILE_EXTENSIE_KLAAR.Length,
					FILE_EXTENSIE_KLAAR, 0, FILE_EXTENSIE_KLAAR.Length, true) != 0)
				{
					throw new DhDbException("RPFPDYKFLI_CTR_FLNMEND", DhDbLogSeverity.Error,
						"Filenaam van IJkFile [" + FileNaam + 
						"] heeft niet de vereiste extensie [" + FILE_EXTENSIE_KLAAR + "]", null);
				}

				
				char JaarCode = FileNaam[FILE_IJK.Length];
				if(JaarCode < '0' || JaarCode > '9')
				{
					throw new DhDbException("RPFPDYKFLI_CTR1_JAARCHAR", DhDbLogSeverity.Error,
						string.Format(
							"Filenaam van IJkFile [{0}] heeft ongeldig jaar-character [{1}]: niet in set [0123456789]",
							FileNaam, JaarCode), null);
				}				
				// Needs DatumCode, so MaakDatumCode must have run first. With current year digit
				// 4, a file digit of 4 gives (0 + 9) % 10 = 9, digit 3 gives 8 and digit 5 gives
				// 0. The difference lies between -9 and 9, so the result is never negative.
				char Basis = RpFabrikantPresentatieData.DatumCode[0];

				//	Volgnummer van het jaar t.o.v. het huidige jaar: huidig jaar = 9, vorig jaar = 8, enz.
				JaarVolgNr = (JaarCode - Basis + 9) % 10;
				
				char MaandCode = FileNaam[FILE_IJK.Length + 1];
				if(!ValidMonthChars.Contains(MaandCode))
				{
					throw new DhDbException("RPFPDYKFLI_CTR1_MNDCHAR", DhDbLogSeverity.Error,
						string.Format("Filenaam van IJkFile [{0}] heeft ongeldig maand-character [{1}]: niet in set [0123456789abc]",
						FileNaam, MaandCode), null);
				}
				
				char DagTien = FileNaam[FILE_IJK.Length + 2];
				if(DagTien < '0' || DagTien > '3')
				{
					throw new DhDbException("RPFPDYKFLI_CTR1_DAG10TALCHAR", DhDbLogSeverity.Error,
						string.Format("Filenaam van IJkFile [{0}] heeft ongeldig dag-10tal-character [{1}]: niet in set [0123]",
						FileNaam, DagTien), null);
				}

				char Dag = FileNaam[FILE_IJK.Length + 3];
				if(Dag < '0' || Dag > '9')
				{
					throw new DhDbException("RPFPDYKFLI_CTR1_DAG1TALCHAR", DhDbLogSeverity.Error,
						string.Format("Filenaam van IJkFile [{0}] heeft ongeldig dag-1tal-character [{1}]: niet in set [0123456789]",
						FileNaam, Dag), null);
				}

				Postfix = FileNaam.Substring(FILE_STAM.Length,
					FileNaam.Length - FILE_STAM.Length - FILE_EXTENSIE_KLAAR.Length);
			}

			//	Voor de MemDb-data als nieuwste 'IJkFile'
			internal DhDbIJkFileInfo(string Postfix, string FileVersie, string FileTimeStamp)
			{
				this.Postfix = Postfix;
				this.FileVersie = FileVersie;
				this.FileTimeStamp = FileTimeStamp;

				// JaarVolgNr and FileNaam are only placeholders, because this info is never added
				// to the sorted file list.
				JaarVolgNr = -1;
				FileNaam = null;
			}

			/// <summary>
			/// Compares the year rank first, then the name case-insensitively. Month codes run 1 to
			/// 9 and then a to c, and days have two digits, so name order within one year follows
			/// the calendar.
			/// </summary>
			internal static Int32 Compare(DhDbIJkFileInfo IJkFileInfo1, DhDbIJkFileInfo IJkFileInfo2)
			{
				Int32 Resultaat = IJkFileInfo1.JaarVolgNr.CompareTo(IJkFileInfo2.JaarVolgNr);

				if(0 == Resultaat)
				{
					Resultaat = string.Compare(IJkFileInfo1.FileNaam, IJkFileInfo2.FileNaam, true);
				}

				return Resultaat;
			}
		}

		/// <summary>
		/// One DO, BO or BEDNM DO as shown in the files. Naam is always bracketed, and OudeNaam is
		/// only set while a rename within the current pair is known.
		/// </summary>
		private class DhDbAlgObjInfo
		{
			internal Guid Id;
			internal DhDbKlasseEnum KlasseEnum;
			internal Int32 KlasseVolgordeNr;
			
			internal eDhDbMutatieStatus MutatieStatus;
			internal eDhDbVlaggen Vlaggen;
			
			internal string Naam;
			internal string OudeNaam;

			/// <summary>
			/// Builds the DB-side record with status Toegevoegd. Tab, CR and LF in the name become
			/// '?' and count one error per object, then the name is bracketed, so 'a', TAB, 'b'
			/// becomes [a?b].
			/// </summary>
			internal DhDbAlgObjInfo(DhDbAlgObjectRec AoRec, DhDbRpFabrikantPresentatieData
				RpFabrikantPresentatieData, ref int AantError)
			{
				Id = AoRec.Id;
				DhDbKlasseRec Klasse = AoRec.GeefKlasseRec();
				KlasseEnum = Klasse.KlasseBasisRec.KlasseEnum;
				KlasseVolgordeNr = RpFabrikantPresentatieData.KlasseVolgorde[(Int32)KlasseEnum];
				MutatieStatus = eDhDbMutatieStatus.Toegevoegd;
				Naam = AoRec.Naam;

				int Schoonheidsindex = Naam.IndexOfAny(VERBODEN_CHARS_IN_FILE);
				if(Schoonheidsindex >= 0)
				{
					for(int CharIndx = 0; CharIndx < VERBODEN_CHARS_IN_FILE.Length; CharIndx++)
					{
						Naam = Naam.Replace(VERBODEN_CHARS_IN_FILE[CharIndx], '?');
					}
					AantError++;
					DhDbLog.LogError("RPFPDAOINF_CTR1_NAMVRBCH",
						DhDbLogSeverity.SoftError,
						"Verboden char(s) in naam van "
						+ AoRec.MaakAlgObjStrMetType()
						+ " vanaf positie="
						+ Schoonheidsindex + ", wordt: ["
						+ Naam + "]");
				}
				
				Naam = NAAM_START + Naam + NAAM_EINDE;
			}
			
			/// <summary>
			/// Builds a record from a parsed line; an unknown class name throws. From an IJkFile
			/// the record is Verwijderd and counted. From the hot list it is Skip, must be
			/// BEDRIJF_DO_BEDNM and is not counted.
			/// </summary>
			internal DhDbAlgObjInfo(Guid Id, string KlasseEnumStr, string NaamStr, bool VoorIJkFile, DhDbRpFabrikantPresentatieData RpFabrikantPresentatieData,
				string Filenaam, string InStr)
			{
				this.Id = Id;
				if(!RpFabrikantPresentatieData.KlasseEnumStr2EnumDHash.TryGetValue(KlasseEnumStr, out KlasseEnum))
				{
					string PrintableString = MaakPrintableString(InStr);
					throw new DhDbException("RPFPDAOINF_CTR2_KLASENUM", DhDbLogSeverity.Error,
						"File " + Filenaam + ": DOT/BOT " + KlasseEnumStr + 
						" onbekend in regel [" + PrintableString + "]", null);
				}
				KlasseVolgordeNr = RpFabrikantPresentatieData.KlasseVolgorde[(int)KlasseEnum];
				
				Naam = NaamStr;
				
				if(VoorIJkFile)
				{
					MutatieStatus = eDhDbMutatieStatus.Verwijderd;
					RpFabrikantPresentatieData.Statistieken.Increment(KlasseEnum, eDhDbMutatieStatus.Verwijderd);
				}
				else
				{
					MutatieStatus = eDhDbMutatieStatus.Skip;
					
					if(KlasseEnum != DhDbKlasseEnum.BEDRIJF_DO_BEDNM)
					{
						string PrintableString = MaakPrintableString(InStr);
						throw new DhDbException("RPFPDAOINF_CTR2_NOTBEDNM", DhDbLogSeverity.Error,
							string.Format("File {0}: DOT/BOT {1} zou {2} moeten zijn in regel [{3}]",
							Filenaam, KlasseEnum, DhDbKlasseEnum.BEDRIJF_DO_BEDNM, PrintableString), null);
					}
				}
			}

			/// <summary>
			/// Compares the class key first, so objects are grouped class by class in
			/// KlasseVolgorde order, and then the Id.
			/// </summary>
			internal static int Compare(DhDbAlgObjInfo AlgObjInfo1, DhDbAlgObjInfo AlgObjInfo2)
			{
				Int32 Resultaat = AlgObjInfo1.KlasseVolgordeNr.CompareTo(AlgObjInfo2.KlasseVolgordeNr);

				if(0 == Resultaat)
				{
					Resultaat = AlgObjInfo1.Id.CompareTo(AlgObjInfo2.Id);
				}

				return Resultaat;
			}

			/// <summary>
			/// Returns class and Id, plus the name when MetNaam is set; VoorkeurVoorOud picks
			/// OudeNaam when one is set.
			/// </summary>
			internal string GeefPrintString(bool MetNaam, bool VoorkeurVoorOud)
			{
				string Deel = KlasseEnum + TAB + Id;
				
				if(MetNaam)
				{
					string NaamStr = null;
					if(VoorkeurVoorOud && OudeNaam != null)
					{
						NaamStr = OudeNaam;						
					}
					else
					{
						NaamStr = Naam;
					}
					Deel = Deel + TAB + NaamStr;
				}

				return Deel;
			}
		}

		/// <summary>
		/// One EBO: BEDNM, BO and DO Ids in display order. Equality and hash cover exactly these
		/// Ids, so a record parsed from a file matches the DB record with the same Ids.
		/// </summary>
		private class DhDbEboRec
		{
			internal Guid BedNmId;
			internal Guid BoId;
			internal Guid[] DoIds;
			internal Int32 BotKlasseVolgordeNr;
			internal eDhDbMutatieStatus MutatieStatus;
			internal eDhDbVlaggen Vlaggen;

			//	Wordt bij constructie of bij parsen bepaald
			internal int HashCode = 0;
			
			//	Normaal
			internal DhDbEboRec(DhDbAlgObjectRec BedNmRec, DhDbAlgObjectRec BoRec,
				DhDbAlgObjectRec[] DoRecRow, bool IsHotBedNmDo,
				DhDbRpFabrikantPresentatieData RpFabrikantPresentatieData)
			{
				BedNmId = BedNmRec.Id;
				BoId = BoRec.Id;

				// The BO's class gives the number of DO types, which sizes DoIds.
				DhDbKlasseRec BoKlasse = BoRec.GeefBot(true);

				byte AantDots = BoKlasse.KlasseBasisRec.AantDeelobjectTypen;

				DoIds = new Guid[AantDots];

				HashCode = BedNmId.GetHashCode() ^ BoId.GetHashCode();

				for(Int32 DotTypenIndx = 0; DotTypenIndx < DoIds.Length; DotTypenIndx++)
				{
					DhDbAlgObjectRec DoRec = DoRecRow[DotTypenIndx];
					Guid DoId = DoRec.Id;
					Int32 VolgNrInBotVoorTonen = BoKlasse.OmvatDeelobjectKlassen[DotTypenIndx].KlasseBasisRec.VolgNrInBotVoorTonen;

					// Each DO is stored at its display position rather than its position in
					// DoRecRow, so the file order follows VolgNrInBotVoorTonen.
					DoIds[VolgNrInBotVoorTonen] = DoId;
					HashCode = HashCode ^ DoId.GetHashCode();
				}

				BotKlasseVolgordeNr = RpFabrikantPresentatieData.KlasseVolgorde[(int)BoKlasse.KlasseBasisRec.KlasseEnum];

				MutatieStatus = eDhDbMutatieStatus.Toegevoegd;
				if(IsHotBedNmDo)
				{
					Vlaggen = eDhDbVlaggen.Hot;
				}
				RpFabrikantPresentatieData.Statistieken.Increment(DhDbStatistieken.eDbDbStatistiekCategorie.Ebo,
					eDhDbMutatieStatus.Toegevoegd, IsHotBedNmDo);
			}

			//	Alleen voor PARSE
			internal DhDbEboRec(Int32 AantDot)
			{
				// Starts as Verwerwijderd because a parsed EBO that is not found on the new side
				// is stored unchanged.
				DoIds = new Guid[AantDot];
				MutatieStatus = eDhDbMutatieStatus.Verwijderd;
			}

			/// <summary>
			/// Returns the cached XOR value; it must be set before the record is used as a key, as
			/// the DB constructor and ParseEboInIJkFile do.
			/// </summary>
			public override int GetHashCode()
			{
				return HashCode;
			}

			/// <summary>
			/// Compares the dot count, BEDNM, BO and every DO in order. The XOR hash ignores DO
			/// order, but equality does not.
			/// </summary>
			public override bool Equals(object Obj)
			{
				if(!(Obj is DhDbEboRec)) return false;

				DhDbEboRec RecToComp = (DhDbEboRec) Obj;
				
				if(DoIds.Length != RecToComp.DoIds.Length ||
					BedNmId != RecToComp.BedNmId || BoId != RecToComp.BoId)
				{
					return false;
				}
				
				for(Int32 DotIndx = 0; DotIndx < DoIds.Length; DotIndx++)
				{
					if(DoIds[DotIndx] != RecToComp.DoIds[DotIndx])
					{
						return false;
					}
				}

				return true;
			}
			
			/// <summary>
			/// Sorts by BEDNM first, so each fabrikant's EBOs are adjacent, then by BOT key, BO Id
			/// and DO Ids. Equal BOT keys mean the same BOT and thus the same dot count, which the
			/// assert checks.
			/// </summary>
			internal static int Compare(DhDbEboRec Ebo1, DhDbEboRec Ebo2)
			{
				Int32 Resultaat = Ebo1.BedNmId.CompareTo(Ebo2.BedNmId);
				
				if(Resultaat == 0)
				{
					Resultaat = Ebo1.BotKlasseVolgordeNr.CompareTo(Ebo2.BotKlasseVolgordeNr);

					if(Resultaat == 0)
					{
						DhDbLog.LogAssert(Ebo1.DoIds.Length == Ebo2.DoIds.Length, "RPFPDEBO_COMPAR_NDO");

						Resultaat = Ebo1.BoId.CompareTo(Ebo2.BoId);

						if(Resultaat == 0)
						{
							for(Int32 DoIndx = 0; DoIndx < Ebo1.DoIds.Length; DoIndx++)
							{
								Resultaat = Ebo1.DoIds[DoIndx].CompareTo(Ebo2.DoIds[DoIndx]);
								if(Resultaat != 0)
								{
									break;
								}
							}
						}
					}
				}

				return Resultaat;
			}
		}

		/// <summary>
		/// Hot marks objects that are copied to hot files; HotListBedNmInGebruik is only set on
		/// hot-list entries, so that unused ones can be reported.
		/// </summary>
		[Flags]
		private enum eDhDbVlaggen : byte
		{
			Geen = 0,
			Hot = 1,
			HotListBedNmInGebruik = 2,
		}
		
		/// <summary>
		/// Order matters: B to EboHC and DoBoPM to EboHPMD are the ranges opened and closed
		/// together, and each value indexes OutputFiles.
		/// </summary>
		private enum eDhDbOutputFiles : byte
		{
			B = 0,	//	Basisfile
			DoBoC,
			DoBoHC,
			EboC,
			EboHC,
			
			DoBoPM,
			DoBoHPM,
			DoBoPMD,
			DoBoHPMD,
			
			EboPM,
			EboHPM,
			EboPMD,
			EboHPMD
		}

		/// <summary>
		/// Numeric values index the counter arrays in DhDbStatistieken. Statuses always describe
		/// the current pair, with the new side as the reference.
		/// </summary>
		private enum eDhDbMutatieStatus : byte
		{
			Toegevoegd = 0,		//	In nieuw wel, in oud niet
			Verwijderd,			//	In nieuw niet, in oud wel
			Ongewijzigd,
			Gewijzigd,
			Skip	//	Intern: niet opnemen in de outputfiles
		}
	}
}
