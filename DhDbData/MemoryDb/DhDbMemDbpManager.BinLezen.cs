/*
 * Reads a partition's binary file into the in-memory sets, and writes, reads and compares its
 * companion binary files. BinFileLeesDataInNaarMemDbp resets the partition, wraps BinReadIntern in
 * string interning and runs consistency checks before marking it operational. Three static
 * wrappers lock DhDbDataManager.LOCK_OBJECT, resolve a partition from a spec id and level, and
 * delegate to it. BinReadIntern walks the table of contents, header, bookkeeping, MemDb segment,
 * optionally the DiscDb segment, and trailer; in hash-generation mode it only collects
 * unsearchable properties and writes the 'H' hash file. In search mode the DiscDb segment is
 * skipped, the hash file is read and the stream stays open.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DhDbData.Kluis2;

using DorviNo;

namespace DhDbData.MemoryDb
{
	// ============================================================================
	// ============================================================================
	// DhDbMemDbpManager
	//
	// Deze class behandelt functionaliteit met betrekking tot de MemoryDbp.
	//
	// De meeste publieke functies zijn gedefinieerd in de interface IDhDbMemDbpManager.
	// ============================================================================

	// Er wordt verondersteld dat "initialisatie" functies ook de externe objecten
	// intialiseren, zoals ItemSet, EigenschapSet, NlsfbAdmin, etc.

	public partial class DhDbMemDbpManager : IDhDbMemDbpManager
	{

		// ========================================================================
		// INLEZEN NAAR RAM
		//
		// Hier wordt de database uit de binaire file gelezen.
		// ========================================================================

		internal void BinFileLeesDataInNaarMemDbp(
						  string FilePad, string Versie, string PostFix)
		{
			// O is the partition's vault-object tag; it prefixes the start and end trace messages.
			string O = DBPartitie.KluisObjectNrTagDefault;

			// The Versie derived here is the one used for the file name and later stored in
			// BinFileTimeStampVersie.
			if (Versie == null)
			{
				// Versie en PostFix bepalen uit de directory
				BinFileBepaalVersieEnPostfixBijDir(FilePad, null, true, true, out Versie, out PostFix);
			}

			// A partition in any state other than Initieel goes through Reset before anything is
			// read, so a second load does not start from the previous contents.
			if (MemDbpStatus != DhDbMemDbpStatus.Initieel)
			{
				this.Reset();
			}

			// The status stays StartVullen through the read and the checks and only becomes
			// Operationeel once all of them have returned, so an exception leaves the partition
			// marked as still filling.
			MemDbpStatus = DhDbMemDbpStatus.StartVullen;


			DhDbLog.LogTrace( "MDBPMAN_LSDVBINFL_STARTALL",
							  DhDbLogSeverity.Level_16,
							  O + " Start vullen Memory-DatabasePartitie uit BinFile, zoekmod=" + ZOEKMODUS.ToString());


			MemInfoD.Meet("Voor lezen BinFile");
			// Interning spans the whole read and the checks below, and is closed only after the
			// status becomes Operationeel; the final true passed to BinReadIntern makes it size
			// the sets from the file's bookkeeping.
			StringInterner.OpenInterning(true);
			BinReadIntern(FilePad, Versie, PostFix, false, false, true);


			// These checks run on the fully loaded data, after BinReadIntern has also filled the
			// references between objects.
			ItemSet.ControleerOpOntbrekendeSpecialeItems(false);
			SignaleerBotsMetOngebruikteDots();
			CheckDbpVoorItemContainers();
			CheckDbpVoorKapotteInstanties();

			MemDbpGlobals.DbPartitieStatistiekBijOpenen.MaakRapportageString(O);

			MemDbpStatus = DhDbMemDbpStatus.Operationeel;
			
			BinFileTimeStampVersie = Versie;
				
			MemInfoD.Meet("Voor closen interning");
			StringInterner.CloseInterning();
			MemInfoD.Meet("Na closen interning");

			DhDbLog.LogTrace( "MDBPMAN_LSDVBINFL_EINDALL",
							  DhDbLogSeverity.Level_16,
							  O + " Klaar met vullen Memory-DatabasePartitie uit BinFile");

		} // BinFileLeesDataInNaarMemDbp


		// ========================================================================
		private void InitMemDbMetBinFileBoekhouding(DhDbBinFileBoekhouding BinFileBoekhouding,
									 bool MemDbZoekModus)
		{
			// Each set is sized from a count in the file's bookkeeping block before any record is
			// read, so the reads that follow fill space reserved to match the file.
			AlgObjectClusterSet.Init((int)BinFileBoekhouding.NAlgObjClusters);
			AlgObjectClusterRelatieSet.Init((int)BinFileBoekhouding.NAlgObjClusterRelaties);
			
			AlgObjectSet.Init((int)BinFileBoekhouding.NAlgObjectInMemDbSegment);
			
			DeelobjectRelatieSet.Init((int)BinFileBoekhouding.NDeelobjectRelaties);
			DeelobjectItemRelatieSet.Init((int)BinFileBoekhouding.NDeelobjectItemRelaties);
			
			OpbouwRelatieSet.Init((int)BinFileBoekhouding.NOpbouwRelaties);
			OpbouwItemRelatieSet.Init((int)BinFileBoekhouding.NOpbouwItemRelaties);

			uint NEigenschappenTeInitialiseren;
			// Example: with NEigInMemDbSegment 1000 and NEigInDiscDbSegment 4000, search mode
			// reserves 1000 property slots and a normal load 5000, in line with BinReadIntern
			// reading the DiscDb segment only outside search mode.
			if (MemDbZoekModus)
			{
				// In zoekmodus alleen ruimte voor de eigenschappen uit het MemDb-segment.
				NEigenschappenTeInitialiseren = BinFileBoekhouding.NEigInMemDbSegment;
			}
			else
			{
				// Anders ook ruimte voor de eigenschappen uit het DiscDb-segment.
				NEigenschappenTeInitialiseren  = BinFileBoekhouding.NEigInMemDbSegment;
				NEigenschappenTeInitialiseren += BinFileBoekhouding.NEigInDiscDbSegment;
			}

			EigenschapSet.Init((int)NEigenschappenTeInitialiseren);

			// The mapping sets get their counts from the file only outside search mode and when
			// DhDbGlobals.LEES_ITEMMAPPING_OBJECTMAPPINGS is set; in every other case they are
			// initialised with zero.
			if (!MemDbZoekModus && DhDbGlobals.LEES_ITEMMAPPING_OBJECTMAPPINGS)
			{
				DhDbItemMappingSet.Init((int)BinFileBoekhouding.NItemMappings);
			}
			else
			{
				DhDbItemMappingSet.Init(0);
			}

			if (!MemDbZoekModus && DhDbGlobals.LEES_ITEMMAPPING_OBJECTMAPPINGS)
			{
				// Passes NObjectMappings to the object-mapping set, and the item-mapping set
				// gets NItemMappings.
				DhDbObjectMappingSet.Init((int)BinFileBoekhouding.NObjectMappings);
			}
			else
			{
				DhDbObjectMappingSet.Init(0);
			}

		} // InitMemDbMetBinFileBoekhouding


		// ========================================================================
		internal void InitMemDbpMetNullen(bool InitOokNlsfbAdmin)
		{
			// Puts every set at size zero, giving an empty partition without reading any file.
			AlgObjectClusterSet.Init(0);
			AlgObjectClusterRelatieSet.Init(0);
			AlgObjectSet.Init(0);
			DeelobjectRelatieSet.Init(0);
			DeelobjectItemRelatieSet.Init(0);
			OpbouwRelatieSet.Init(0);
			OpbouwItemRelatieSet.Init(0);
			EigenschapSet.Init(0);

			if (InitOokNlsfbAdmin)
			{
				// The Nlsfb administration is touched only when asked; it is initialised with the
				// arguments (-1, 0) and then completed with MaakAdministratieAf.
				NlsfbAdmin.InitialiseerNlsfbAdmin(-1,0);
				NlsfbAdmin.MaakAdministratieAf();
			}

			DhDbItemMappingSet.Init(0);
			DhDbObjectMappingSet.Init(0);
		}


		/// <summary>
		/// Test entry that reads a binary file into the partition found from DbPartitieSpecId and
		/// Niveau, under DhDbDataManager.LOCK_OBJECT. Unlike BinFileLeesDataInNaarMemDbp it changes
		/// no status, does not reset the partition and runs no consistency checks.
		/// </summary>
		public static void BinRead_TESTFUNCTIE(
				   string   FilePad,       string Versie, string Postfix, bool InitMemDb,
				   Guid     DbPartitieSpecId, byte Niveau = 0)
		{
			lock(DhDbDataManager.LOCK_OBJECT)
			{
				DhDbLog.LogTrace("MDBPMAN_BINREATST_START", DhDbLogSeverity.Level_16,
								 "BinRead_TESTFUNCTIE start");

				DhDbDBPartitie localDbPartitie;
				// Niveau is passed by ref, so the level actually resolved may differ from the one
				// given; the partition found here does the real work.
				DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false,
															  out localDbPartitie);
				localDbPartitie.MemDbpManager.BinReadIntern_TESTFUNCTIE(FilePad, Versie, Postfix, InitMemDb);
			}
		}

		private void BinReadIntern_TESTFUNCTIE(string FilePad, string Versie, string Postfix, bool InitMemDb)
		{
			// CylebexInfoAanwezig is cleared before reading; apart from that the read matches the
			// one in BinFileLeesDataInNaarMemDbp, with InitMemDb chosen by the caller.
			CylebexInfoAanwezig = false;
			
			MemInfoD.Meet("Voor lezen BinFile");
			StringInterner.OpenInterning(true);
			BinReadIntern(FilePad, Versie, Postfix, false, false, InitMemDb);
			MemInfoD.Meet("Voor closen interning");
			StringInterner.CloseInterning();
			MemInfoD.Meet("Na closen interning");

		}


		/// <summary>
		/// Regenerates the hash file of unsearchable properties for one partition: it locks,
		/// resolves the partition and runs BinReadIntern in hash-generation mode, passing
		/// AnalyseerHash on to the step that completes the hash.
		/// </summary>
		public static void MaakOnzoekbareEigenschappenHashFile(
				   string   FilePad,       string Versie, string Postfix,
				   bool AnalyseerHash,
				   Guid     DbPartitieSpecId, byte Niveau = 0)
		{
			lock(DhDbDataManager.LOCK_OBJECT)
			{
				DhDbLog.LogTrace("MDBPMAN_MONZEIGHFL_START", DhDbLogSeverity.Level_16,
								 "MaakOnzoekbareEigenschappenHashFile start");

				DhDbDBPartitie localDbPartitie;
				DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false,
														  out localDbPartitie);
				localDbPartitie.MemDbpManager.MaakOnzoekbareEigenschappenHashFileIntern(FilePad,
						 Versie, Postfix, AnalyseerHash);
			}
		}

		/// <summary>
		/// InitMemDb is passed as false, so the sets are not resized from the bookkeeping during
		/// hash generation.
		/// </summary>
		internal void MaakOnzoekbareEigenschappenHashFileIntern(string FilePad, string Versie,
						 string Postfix, bool AnalyseerHash)
		{
			// BinReadIntern leest de binfile en schrijft met GenereerOnzoekbareEigHash=true
			// de hashfile met onzoekbare eigenschappen.

			BinReadIntern(FilePad, Versie, Postfix, true, AnalyseerHash, false);
		}


		// ========================================================================
		//
		// Deze functie leest het bestand met het gegeven pad, versie en postfix in.
		//
		// ========================================================================

		private void BinReadIntern(
						 string FilePad, string Versie, string Postfix,
						 bool GenereerOnzoekbareEigHash, bool AnalyseerHash,
						 bool InitMemDb)
		{
			// StreamIsOpenGelaten becomes true only when the DiscDb segment is read; the trailer
			// read then needs an explicit seek, because the position is no longer right after the
			// MemDb segment.
			bool StreamIsOpenGelaten;
			StreamIsOpenGelaten = false;

			Stream s = null;
			BinaryReader r = null;

			string O = DBPartitie.KluisObjectNrTagDefault;
			string ZoekmodusStr = DhDbTools.Bool2String(ZOEKMODUS);
			string GenHashStr   = DhDbTools.Bool2String(GenereerOnzoekbareEigHash);

			// In zoekmodus zonder hash genereren blijft de binfile na het lezen open.
			string BinFileOpenStr = DhDbTools.Bool2String(ZOEKMODUS && !GenereerOnzoekbareEigHash);

			// Mode tag for the timing log: the search-mode and hash-generation flags as strings,
			// joined.
			string GenBinFileModeStr = ZoekmodusStr + GenHashStr;

			DhDbLog.LogTrace( "MDBPMAN_BINREA_START", DhDbLogSeverity.Level_16,
							  O + " Start lezen MemoryDbp van binaire file ["
							  + Versie + "][" + Postfix + "], zoekmod=" + ZoekmodusStr
							  + ", genhash=" + GenHashStr
							  + ", binflmod=" + BinFileOpenStr);


			string LocBinFileNaam, LocBinFilePad;

			// Bepaal de naam van de binfile
			LocBinFileNaam = BinFileNaam(Versie, Postfix, 'C', null);
			// 'C' selects the main binary file name; the hash file is named from the same Versie
			// and Postfix with 'H'.
			LocBinFilePad  = DhDbFiler.PathCombine(FilePad, LocBinFileNaam);

			try
			{
				// Create the infile with a sequential scan buffering.
				s = new FileStream(LocBinFilePad, FileMode.Open, FileAccess.Read,
						   FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
				// FileShare.Read lets other readers open the file while it is read here, mostly
				// front to back with a few seeks to table-of-contents addresses.
				r = new BinaryReader(s, BINFILE_ENCODING);

				// Inhoudsopgave
				List<DhDbBinFileSegmentInfo> Inhoudsopgave = BinFileReadInhoudsopgave(r,
						 "Binaire file", 5);

				BinFileTraceInhoudsopgave(Inhoudsopgave, "Binaire file");

				// The start address of table entry 2, the DiscDb segment, is handed to
				// EigenschapSet as the hash-file position offset before any segment is read.
				EigenschapSet.OnzoekbareEigenschapHashFilePosOffset
										= Inhoudsopgave[2].StartAdres;


				// Step1: Header lezen

				DhDbBinFileMetaInfo LocBinFileMetaInfo   = new DhDbBinFileMetaInfo();
				// The header is read directly after the table of contents and then checked against
				// the requested Versie by ControleerHeaderCompleteFile.
				LocBinFileMetaInfo.BinRead(r, true, "Binaire file");
				LocBinFileMetaInfo.LogPrint( "Lees binaire file");

				LocBinFileMetaInfo.ControleerHeaderCompleteFile( Versie, "Binaire file",
																 "CUR");

				// Step2: lees boekhouding

				BinFileCheckSegmentId(r, 3, "Binaire file");
				// The bookkeeping block follows the header directly behind segment id 3; its
				// counts drive every sizing and every read count below.
				DhDbBinFileBoekhouding BinFileBoekhouding = new DhDbBinFileBoekhouding(r);


				// In hash-generation mode the bookkeeping is neither traced nor used to size the
				// sets; outside it the sets are sized only when the caller passed InitMemDb.
				if (!GenereerOnzoekbareEigHash)
				{
					// Boekhouding traceren
					BinFileBoekhouding.Trace();

					// De MemDb inrichten met bergingsruimte voor het te lezen bestand
					if (InitMemDb)
					{
						InitMemDbMetBinFileBoekhouding(BinFileBoekhouding, ZOEKMODUS);
					}
				}


				// The hash structure has to exist before ItemSet.BinRead, which already receives
				// NItemOnzoekbareEigs and the generation flag; this happens in search mode and in
				// generation mode, but not in a plain full load.
				if (ZOEKMODUS || GenereerOnzoekbareEigHash)
				{
					EigenschapSet.InitialiseerOnzoekbareEigHash(
								  BinFileBoekhouding.NAlgObjMetOnzoekbareEigs,
								  BinFileBoekhouding.NItemOnzoekbareEigs,
								  BinFileBoekhouding.NEigInDiscDbSegment,
								  GenereerOnzoekbareEigHash );
				}

				// Step3: Lees statische info

				TimeSpan TD = new TimeSpan(0,2,0);
				// One timing statistic is shared by both AlgObjectSet.BinRead calls and is closed
				// after the last segment read.
				AldeRenTijdStatistiek TijdStatistiek =
						   new AldeRenTijdStatistiek("Inlezen BinFile", TD, 50,
											  "segment ", (int)1E6, "/Mb",
											  "byte");


				// Positioneer op begin van het MemDb-segment
				s.Position = Inhoudsopgave[3].StartAdres;

				// The read jumps over entry 2 to the MemDb segment at entry 3 and checks its id 5;
				// the static hash control info and then the globals open that segment and must be
				// read in this order.
				BinFileCheckSegmentId(r, 5, "Binaire file");
				DhDbEigenschapSet.BinReadStatischeOnzEigHashControlInfo(r,true);
				DhDbBinFileGlobals BinFileGlobals = new DhDbBinFileGlobals(r);
				// BergInfoOp stores the globals read from the file in this manager.
				BinFileGlobals.BergInfoOp(this);

				// Timing starts here, after the header, bookkeeping and globals, so Tijdelapsed
				// covers only the record reads.
				DateTime begintijdLocal = DateTime.Now;

				// Step4: Lees Item

				ItemSet.BinRead(r, BinFileBoekhouding.NItem, BinFileBoekhouding.NItemOnzoekbareEigs,
								GenereerOnzoekbareEigHash);


				// Hash generation needs only the items and the DiscDb objects, so the MemDb
				// objects, clusters and Nlsfb data are not read; the stream stays at the end of
				// the items until the seek below.
				if (!GenereerOnzoekbareEigHash)
				{
					// Step5: Lees AlgObjectInMemDb

					AlgObjectSet.BinRead(r,
								 BinFileBoekhouding.NAlgObjectInMemDbSegment,
								 BinFileBoekhouding.NAlgObjMetOnzoekbareEigs,
								 true, false, TijdStatistiek);

					// Step6: Lees AlgObjectCluster
					
					AlgObjectClusterSet.BinRead(r, BinFileBoekhouding.NAlgObjClusters);

					// Step7: Lees Nlsfb

					NlsfbAdmin.BinRead(r, BinFileBoekhouding.NNlsfbIcodes,
										  BinFileBoekhouding.NNlsfbIcodeRelaties);
				}

				TimeSpan Tijdelapsed = DateTime.Now - begintijdLocal;

				// The DiscDb segment at entry 2 is read in a full load and in hash generation.
				// Example: ZOEKMODUS true with GenereerOnzoekbareEigHash false gives false here,
				// so only the MemDb segment ends up in memory.
				if (!ZOEKMODUS || GenereerOnzoekbareEigHash)
				{
					// SEEK naar AlgObjectInDiscDb

					s.Position = Inhoudsopgave[2].StartAdres;
					StreamIsOpenGelaten = true;
				
					// Controle startpositie in file

					BinFileCheckSegmentId(r, 4, "Binaire file");

					uint Teveeldoen;
					// Only hash generation passes NAlgObjMetOnzoekbareEigs as the count of objects
					// with unsearchable properties to the DiscDb read; a normal load passes 0.
					if (GenereerOnzoekbareEigHash)
					{
						Teveeldoen = BinFileBoekhouding.NAlgObjMetOnzoekbareEigs;
					}
					else
					{
						Teveeldoen = 0;
					}


					DateTime begintijdDiscDb = DateTime.Now;
					AlgObjectSet.BinRead(r,
								 BinFileBoekhouding.NAlgObjectInDiscDbSegment,
								 Teveeldoen,
								 false, GenereerOnzoekbareEigHash,
								 TijdStatistiek);
					// Tijdelapsed adds the DiscDb read time to the MemDb read time and leaves out
					// the seek and id check in between; for example 3 s plus 5 s gives 8 s in the
					// timing log.
					Tijdelapsed = Tijdelapsed + (DateTime.Now - begintijdDiscDb);


					// Once all DiscDb objects have been seen, the hash is completed, written to
					// the 'H' file with the main file's FileId as source id, and its final
					// structures are released.
					if (GenereerOnzoekbareEigHash)
					{
						EigenschapSet.MaakOnzoekbareEigHashAf(AnalyseerHash);

						BinWriteOnzoekbareEigenschappenHashFile(FilePad, Versie, Postfix,
														LocBinFileMetaInfo.FileId);	

						EigenschapSet.ResetOnzEigHashDefinitieveDatastructuren();
					}
				}
					
				// Closed once, after the last segment read, whichever segments were read.
				TijdStatistiek.Close();

				DhDbLog.LogBulkFileTiming(DhDbLog.LogBulkFileTimingActie.LeesSsceDatabaseIn, GenBinFileModeStr,
							begintijdLocal, Tijdelapsed, LocBinFilePad);


				// References between objects are filled only after every segment that will be
				// loaded has been read, so targets in either segment can be found; in search mode
				// the hash file is read after that.
				if (!GenereerOnzoekbareEigHash)
				{
					DeelobjectRelatieSet.VulDeelobjectRef();
					OpbouwRelatieSet.VulOnderBouwobjectRef();
					AlgObjectSet.VulZelfRefs();
					ItemSet.ZetAlleSpecialeBedrijfsVlaggen();


					// In ZOEKMODUS lees hashfile
					if (ZOEKMODUS)
					{
						
						BinReadOnzoekbareEigenschappenHashInfo(FilePad, Versie, Postfix,
														BinFileBoekhouding);
					}
				}


				// Positioneren op de trailer

				if (StreamIsOpenGelaten)
				{
					// Without the DiscDb read the position is still right after the MemDb segment
					// and the trailer is read there directly, so the file must have that segment
					// directly before the trailer.
					s.Position = Inhoudsopgave[4].StartAdres;
				}


				// Trailer Binaire file lezen
				DhDbBinFileMetaInfo LocalTrailer = new DhDbBinFileMetaInfo();
				LocalTrailer.BinRead(r, false, "Binaire file");
				LocalTrailer.LogPrintAlsZinvol("Trailer Binaire file");

				// The trailer must carry the same FileId as the header read at the start of this
				// file.
				LocalTrailer.ControleerTrailer(LocBinFileMetaInfo.FileId, "Binaire file");


				// Controle dataload
				if (!GenereerOnzoekbareEigHash)
				{
					// Compares the filled sets with the bookkeeping counts; the first argument is
					// true exactly when the DiscDb segment was loaded into memory.
					BinFileBoekhouding.CheckMetVullingMemDb(!ZOEKMODUS, this);
				}

			} // try
			catch (Exception E)
			{
				// Het doel van deze melding is dat duidelijk is in welke file de fout het eerst is opgetreden
				// als er meerder files in verband met mekaar gebruikt worden.
				throw new DhDbException("MDBPMAN_BINREA_EXCEP", DhDbLogSeverity.Level_1,
								O + " Lezen van binaire file faalt",
								E);
			}
			finally
			{
				// The reader and stream are closed in a full load and in hash generation; in
				// search mode without generation they are stored in BinFileStream and
				// BinFileReader instead.
				if (!ZOEKMODUS || GenereerOnzoekbareEigHash)
				{
					if (r != null)
					{
						r.Close();
					}


					if (s != null)
					{
						s.Close();
					}
				}
				else
				{
					// In zoekmodus blijft de binfile open
					BinFileIsOpenModus = true;

					BinFileStream      = s;
					BinFileReader      = r;
				}
			}


			DhDbLog.LogTrace( "MDBPMAN_BINREA_END", DhDbLogSeverity.Level_16,
							  O + " Klaar lezen MemoryDbp van binaire file");

		} // DhDbMemDbpManager.BinRead


		/// <summary>
		/// Reads the 'H' file strictly front to back, in the order
		/// BinWriteOnzoekbareEigenschappenHashFile writes it: table of contents, header, segment id
		/// 6 with the hash, trailer. Unlike the main file in search mode, this file is closed in
		/// the finally block whatever happens.
		/// </summary>
		private void BinReadOnzoekbareEigenschappenHashInfo(string FilePad,
						 string Versie, string Postfix,
						 DhDbBinFileBoekhouding BinFileBoekhouding)
		{
			Stream s = null;
			BinaryReader r = null;


			DhDbLog.LogTrace("MDBPMAN_BINREAOEHF_START", DhDbLogSeverity.Level_16,
							 "Start lezen onzoekbare eigenschappen hash van binaire file "
							 + Versie + " " + Postfix);

			// Genereer bestandsnaam (Naam) en pad
			string LocBinFileNaam = BinFileNaam(Versie, Postfix, 'H', null);
			string LocBinFilePad  = DhDbFiler.PathCombine(FilePad, LocBinFileNaam);

			try
			{
				// Create the infile with a sequential scan buffering.

				s = new FileStream(LocBinFilePad, FileMode.Open, FileAccess.Read,
						   FileShare.Read, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
				r = new BinaryReader(s, BINFILE_ENCODING);

				// Inhoudsopgave
				List<DhDbBinFileSegmentInfo> Inhoudsopgave = BinFileReadInhoudsopgave(r,
						 "Binaire hashfile", 3);
				BinFileTraceInhoudsopgave(Inhoudsopgave, "Binaire hashfile");


				// Step1: Header lezen

				DhDbBinFileMetaInfo LocalHeader   = new DhDbBinFileMetaInfo();
				LocalHeader.BinRead(r, true, "Binaire hashfile");
				LocalHeader.LogPrint( "Lees binaire hashfile");


				LocalHeader.ControleerHeaderOnzoekbareEigenschappenHashFile( Versie,
											   "Binaire hashfile",
											   "HFILE");


				// Step2: Onzoekbare eigenschappen-hash

				EigenschapSet.InitialiseerOnzoekbareEigHash(
									 BinFileBoekhouding.NAlgObjMetOnzoekbareEigs,
									 BinFileBoekhouding.NItemOnzoekbareEigs,
									 BinFileBoekhouding.NEigInDiscDbSegment,
									 false);


				// The hash was first sized from the main file's bookkeeping with the generation
				// flag false, since it is loaded rather than built; the id byte 6 in front of the
				// hash is checked before the hash itself is read.
				BinFileCheckSegmentId(r, 6, "Binaire hashfile");
				EigenschapSet.BinReadOnzoekbareEigenschappenHash(r);


				// Trailer Binaire file lezen
				DhDbBinFileMetaInfo LocalTrailer = new DhDbBinFileMetaInfo();
				LocalTrailer.BinRead(r, false, "Binaire hashfile");
				LocalTrailer.LogPrintAlsZinvol("Trailer Binaire hashfile");

				// The trailer's FileId must match this hash file's own header, not the main
				// file's.
				LocalTrailer.ControleerTrailer(LocalHeader.FileId, "Binaire hashfile");

			} // try
			catch (Exception E)
			{
				// Het doel van deze melding is dat duidelijk is in welke file de fout het eerst is opgetreden
				// als er meerder files in verband met mekaar gebruikt worden.
				throw new DhDbException("MDBPMAN_BINREAOEHF_EXCEP", DhDbLogSeverity.Level_1,
								"Lezen van binaire hashfile faalt", E);
			}
			finally
			{
				if (r != null)
				{
					r.Close();
				}


				if (s != null)
				{
					s.Close();
				}
			}

			DhDbLog.LogTrace("MDBPMAN_BINREAOEHF_END", DhDbLogSeverity.Level_16,
							 "Klaar lezen onzoekbare eigenschappen hash van binaire file");

		} // BinReadOnzoekbareEigenschappenHashInfo


		/// <summary>
		/// Writes the hash file in the order the reader expects. A placeholder table of contents is
		/// written first to reserve its space; each entry is then filled with a segment id and
		/// start position, and the table is written again once the file is complete.
		/// </summary>
		private void BinWriteOnzoekbareEigenschappenHashFile(
						 string FilePad, string Versie, string Postfix,
						 Guid BronFileId)
		{
			DhDbLog.LogTrace("MDBPMAN_BINWRIOEHF_START", DhDbLogSeverity.Level_16,
							 "Start schrijven onzoekbare eigenschappen hash naar binaire file " + Versie + " " + Postfix);

			// Create a file stream.
			Stream                   s = null;
			BinaryWriter             w = null;

			// Prepare the .bin file
			string LocBinFileNaam = BinFileNaam(Versie, Postfix, 'H', null);
			string LocBinFilePad  = DhDbFiler.PathCombine(FilePad, LocBinFileNaam);

			// Entries 0 to 3 are used below: header (2), hash (6), trailer (254) and end of file
			// (255).
			List<DhDbBinFileSegmentInfo> Inhoudsopgave
									 = MaakDummyBinFileInhoud(3);
			try
			{
				// FileMode.Create creates or overwrites the hash file, and FileShare.None keeps
				// other openers out while it is written.
				s = new FileStream(LocBinFilePad, FileMode.Create, FileAccess.Write,
						   FileShare.None, BINFILE_BUFFERSIZE, FileOptions.SequentialScan);
				w = new BinaryWriter(s, BINFILE_ENCODING);


				// Step0: Schrijf file inhoudsopgave

				BinFileWriteInhoudsopgave(w, Inhoudsopgave);


				// Step1: Header schrijven

				Inhoudsopgave[0].ZetData(2, s.Position);

				// The header carries Versie, type 'H' and BronFileId, the FileId of the main
				// binary file from which the hash was generated.
				DhDbBinFileMetaInfo LocalHeader = new DhDbBinFileMetaInfo();
				LocalHeader.Versie              = Versie;
				LocalHeader.FileType            = 'H';
				LocalHeader.BronNewId           = BronFileId;
				LocalHeader.Aanvullen();
				LocalHeader.BinWrite(w, true);
				LocalHeader.LogPrint( "Schrijf binaire hashfile");


				// Step2: Schrijf onzoekbare eigenschappen-hash

				Inhoudsopgave[1].ZetData(6, s.Position);
				// Segment id byte, checked by BinReadOnzoekbareEigenschappenHashInfo before it
				// reads the hash.
				w.Write( (byte)6 );
				EigenschapSet.BinWriteOnzoekbareEigenschappenHash(w);


				// Trailer schrijven

				Inhoudsopgave[2].ZetData(254, s.Position);
				// The trailer gets the header's FileId so that ControleerTrailer can pair them
				// when the file is read.
				DhDbBinFileMetaInfo LocalTrailer = new DhDbBinFileMetaInfo();
				LocalTrailer.FileId              = LocalHeader.FileId;

				LocalTrailer.BinWrite(w, false);


				// End-of-file indicatie schrijven

				long Posloc = s.Position;
				// Position after the trailer, recorded as the end-of-file entry and logged as the
				// file length.
				Inhoudsopgave[3].ZetData(255, Posloc);


				// Inhoudsopgave uitschrijven (file is dan immers al compleet)
				BinFileWriteInhoudsopgave(w, Inhoudsopgave);
				BinFileTraceInhoudsopgave(Inhoudsopgave, "Binaire hashfile");


				// Nu kan worden gezegd dat de file compleet is
				BinFileRewriteValidMarker(w);

				DhDbLog.LogTrace("MDBPMAN_BINWRIOEHF_FILELEN", DhDbLogSeverity.Level_17,
								 "Nieuwe file heeft lengte " + Posloc.ToString());
			} // try
			catch (Exception E)
			{
				throw new DhDbException("MDBPMAN_BINWRIOEHF_EXCEP", DhDbLogSeverity.Level_1,
								"Schrijven van binaire hashfile faalt", E);
			}
			finally
			{
				// Sluit files
				if (w != null)
				{
					// Flush intern boekhouding en evt resterend inhoud naar de stream
					w.Close();
				}

				if (s != null)
				{
					// Sluit ook de stream
					s.Close();
				}
			}

			DhDbLog.LogTrace("MDBPMAN_BINWRIOEHF_END", DhDbLogSeverity.Level_16,
							 "Klaar schrijven onzoekbare eigenschappen hash naar binaire file");

		}


		// ================================================================
		// Bepaalt begin en lengte van het datadeel van een binaire file.
		// ================================================================

		public static void BinFileBepaalDatadeel(string FilePad, string Versie,
						 string Postfix, char BinFileType, string VersieOld,
						 out long StartPos, out long Lengte)
		{
		
			// Takes DhDbDataManager.LOCK_OBJECT itself; a call from
			// BinFileCheckDataDelen2FilesZijnGelijk, which already holds it, works because a C#
			// lock can be re-entered by the same thread.
			lock(DhDbDataManager.LOCK_OBJECT)
			{
				Stream s = null;
				BinaryReader r = null;
				string FullFileNaam = null;


				try
				{
					// Open source file

					FullFileNaam = BinFileNaam(
									   Versie, Postfix, BinFileType, VersieOld);

					// Opened with FileShare.None, so this open throws while another stream still
					// holds the file, such as a main file kept open in search mode.
					s = new FileStream(
								DhDbFiler.PathCombine(FilePad, FullFileNaam),
								FileMode.Open, FileAccess.Read,
								FileShare.None, BINFILE_BUFFERSIZE, FileOptions.SequentialScan );
			
					r = new BinaryReader(s, BINFILE_ENCODING);



					// ========================================================
					// Read file inhoudsopgave.
					// InhoudsOpgave[0]              = Header segment.
					// InhoudsOpgave[Count -2]       = Trailer segment.
					// InhoudsOpgave[Count -1]       = End of file
					// ========================================================
					
					int aantal = (BinFileType == 'H') ? 3 : 5;
					// 'H' files are read with 3 and other types with 5, the same counts used by
					// the readers above for the hash file and the main file.
					List<DhDbBinFileSegmentInfo> Inhoudsopgave = BinFileReadInhoudsopgave(r, "Binaire file", aantal);

					DhDbBinFileSegmentInfo SegmentInfoLoc;

					// Header segment controleren.
					SegmentInfoLoc = Inhoudsopgave[0];
					if (SegmentInfoLoc.SegmentId != 2)
					{
						throw new DhDbException("MDBPMAN_BNBPDTDL_SEGHDRID",
												DhDbLogSeverity.Level_1,
												"Header-segment-id in binfile " + FullFileNaam +
												" is fout: " + SegmentInfoLoc.SegmentId.ToString(),
												null);
					}

					SegmentInfoLoc = Inhoudsopgave[1];
					// The data part starts at entry 1, the first segment after the header.
					StartPos = SegmentInfoLoc.StartAdres;


					// End-of-file controleren.
					SegmentInfoLoc = Inhoudsopgave[Inhoudsopgave.Count -1];
					if (SegmentInfoLoc.SegmentId != 255)
					{
						throw new DhDbException("MDBPMAN_BNBPDTDL_SEGEOFID",
												DhDbLogSeverity.Level_1,
												"EnfOfFile-segment-id in binfile " + FullFileNaam +
												" is fout: " + SegmentInfoLoc.SegmentId.ToString(),
												null);
					}


					// Trailer segment controleren.
					SegmentInfoLoc = Inhoudsopgave[Inhoudsopgave.Count -2];
					if (SegmentInfoLoc.SegmentId != 254)
					{
						throw new DhDbException("MDBPMAN_BNBPDTDL_SEGTRLID",
												DhDbLogSeverity.Level_1,
												"Trailer-segment-id in binfile " + FullFileNaam +
												" is fout: " + SegmentInfoLoc.SegmentId.ToString(),
												null);
					}

					// Het datadeel eindigt bij het begin van de trailer.

					long LocalEndPos = SegmentInfoLoc.StartAdres;
					
					// Example: entry 1 at 120 and the trailer at 5120 give StartPos 120 and Lengte
					// 5000; the trailer and end-of-file entries fall outside the range. The out
					// values are only returned when every check passed.
					Lengte = LocalEndPos - StartPos;

					DhDbLog.LogTrace("MDBPMAN_BNBPDTDL_RESULT", DhDbLogSeverity.Level_20,
									 "Datadeel van " + FullFileNaam +
									 ": start=" + StartPos.ToString() +
									 " len=" + Lengte.ToString());

				} // try
				catch (Exception E)
				{
					throw new DhDbException("MDBPMAN_BNBPDTDL_EXCEP", DhDbLogSeverity.Level_1,
									"Bepalen datadeel van binaire file " + FullFileNaam + " faalt", E);
				}
				finally
				{
					if (r != null)
					{
					   r.Close();
					}


					if (s != null)
					{
						s.Close();
					}
				}
			}

		} // BinFileBepaalDatadeel





		/// <summary>
		/// Compares the data parts of two files of the same type byte by byte and returns normally
		/// only when the compared bytes match and both lengths are equal; every failure, its own
		/// checks included, is rethrown wrapped with code MDBPMAN_CDDVBFZG_EXCEP.
		/// </summary>
		public static void BinFileCheckDataDelen2FilesZijnGelijk(string FilePad,
										  char BinFileType,
										  string Versie1, string Postfix1, string VersieOld1,
										  string Versie2, string Postfix2, string VersieOld2 = null)
		{

			// Vergelijk de datadelen van twee binaire files.

			lock(DhDbDataManager.LOCK_OBJECT)
			{
				try
				{
					string Naam1 = BinFileNaam(Versie1, Postfix1, BinFileType, VersieOld1);
					string Naam2 = BinFileNaam(Versie2, Postfix2, BinFileType, VersieOld2);

					long StartPos1, Lengte1;
					long StartPos2, Lengte2;

					BinFileBepaalDatadeel(FilePad, Versie1, Postfix1, BinFileType, VersieOld1,
										  out StartPos1, out Lengte1);

					BinFileBepaalDatadeel(FilePad, Versie2, Postfix2, BinFileType, VersieOld2,
										  out StartPos2, out Lengte2);

					// Lengths are compared separately because only the shorter length is compared
					// byte-wise. Example: lengths 5000 and 5008 with equal first 5000 bytes give
					// Resultaat -1 and still throw for the length.
					bool LengteVerschiltIets = (Lengte1 != Lengte2);

					long MinLengte = Math.Min(Lengte1, Lengte2);

					string FullFileNaam1 = DhDbFiler.PathCombine(FilePad, Naam1);
					string FullFileNaam2 = DhDbFiler.PathCombine(FilePad, Naam2);
				
					// CompareBinFiles returns -1 for equal ranges and otherwise a position, which
					// is reported in the error below.
					long Resultaat = 
							DhDbFiler.CompareBinFiles(
								FullFileNaam1, FullFileNaam2,
								StartPos1,     StartPos2,
								MinLengte,     0);

					DhDbLog.LogTrace("MDBPMAN_CDDVBFZG_COMPAR1", DhDbLogSeverity.Level_16,
									 "Binfiles vergeleken v.a. " + StartPos1.ToString() + "/" + StartPos2.ToString()
									 + " len=" + MinLengte.ToString()
									 + " result=" + Resultaat.ToString() + "(-1=OK)");

					// In hex, -1 prints as a run of F digits, which the OK hint refers to.
					DhDbLog.LogTrace("MDBPMAN_CDDVBFZG_COMPAR2", DhDbLogSeverity.Level_16,
									 "Binfiles vergeleken v.a. 0x" + StartPos1.ToString("X") + "/0x" + StartPos2.ToString("X")
									 + " len=0x" + MinLengte.ToString("X")
									 + " result=0x" + Resultaat.ToString("X") + "(0xF*=OK)");

					if (Resultaat == (long)-1)
					{
						// Beide files helemaal gelijk
						if (LengteVerschiltIets)
						{
							throw new DhDbException("MDBPMAN_CDDVBFZG_LENERR",
											DhDbLogSeverity.Level_1,
											"Lengtes datadelen van binfiles ongelijk: " 
											+ Naam1 + "=" + Lengte1.ToString()
													+ "(0x" + Lengte1.ToString("X") + ") "
											+ Naam2 + "=" + Lengte2.ToString()
													+ "(0x" + Lengte2.ToString("X") + ")",
											null);
						}
					}
					else
					{
						// Verschil in files gevonden
						string msgTail;
						// The message tail tells whether the lengths differ as well as the bytes.
						if (LengteVerschiltIets)
						{
							msgTail = "en niet even lang: " + Lengte1.ToString()
													 + "(0x" + Lengte1.ToString("X") + ")"
								 + "," + Lengte2.ToString()
													 + "(0x" + Lengte2.ToString("X") + ")";
						}
						else
						{
							msgTail = "maar wel even lang: " + MinLengte.ToString();
						}
						throw new DhDbException("MDBPMAN_CDDVBFZG_COMPERR",
										DhDbLogSeverity.Level_1,
										"Datadelen van binfiles ongelijk op positie=" + Resultaat.ToString()
											+ "(0x" + Resultaat.ToString("X") + "): "
											+ Naam1 + "," + Naam2
											+ ", " + msgTail,
										null);
					}
				}
				catch (Exception E)
				{
					// Het doel van deze melding is dat duidelijk is in welke file de fout het eerst is opgetreden
					// als er meerder files in verband met mekaar gebruikt worden.
					throw new 
							DhDbException("MDBPMAN_CDDVBFZG_EXCEP", DhDbLogSeverity.Level_6,
										  "Fout in BinFileCheckDataDelen2FilesZijnGelijk",
										  E);
				}
			}
		}






		/// <summary>
		/// Locks, resolves the partition from DbPartitieSpecId and Niveau, and lets its manager
		/// build the difference file from the old and new versions and postfixes under
		/// PostfixDelta.
		/// </summary>
		public static void BinMaakVerschilFile(
						 string   FilePad,       string VersieOld, string VersieNew,
						 string   PostfixOld,    string PostfixNew, string PostfixDelta,
						 Guid     DbPartitieSpecId, byte Niveau = 0)
		{
			lock(DhDbDataManager.LOCK_OBJECT)
			{
				DhDbLog.LogTrace("MDBPMAN_BNMKVRSFL_START", DhDbLogSeverity.Level_16,
								 "BinMaakVerschilFile start");

				DhDbDBPartitie localDbPartitie;
				DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false,
															  out localDbPartitie);
				localDbPartitie.MemDbpManager.BinMaakVerschilFileIntern(FilePad,
						 VersieOld, VersieNew, PostfixOld, PostfixNew, PostfixDelta);
			}
		}


	} // class DhDbMemDbpManager

} // namespace DhDbData.MemoryDb
