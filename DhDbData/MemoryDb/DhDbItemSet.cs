/*
 * Holds the in-memory set of item records and keeps several indexes over them: by Id, by Tid in a
 * multi-partition database, and by sequence number through a dense array or a dictionary. Records
 * arrive from a SQL Server CE table, from a binary stream or from user commands. Init must run
 * first; loading then adds each record to the Id index while only counting sequence numbers, and
 * MaakVolgNrIndex afterwards sizes and fills the sequence-number index. Most user commands have a
 * Verifieer method that only checks and throws, and a second method that makes the change. The
 * binary methods write, diff and merge item streams in ascending Id order, and a shared static
 * table maps class-and-name keys to special items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.Opdrachten;
using DhDbData.Info;



namespace DhDbData.MemoryDb
{
	/// <summary>
	/// Container met Item-records,
	/// plus indexen op Item-record,
	/// plus indexen op Item-record onderlinge relaties,
	/// plus indexen t.a.v. Item-records.
	/// </summary>
	internal class DhDbItemSet
	{
		#region Speciale Items constanten
		#region Speciale Bot- en/of DOT-items
		//
		// Op zichzelf staande constanten
		//
		internal const string NAAM_VAN_MERK_ITEM = "merk";
		/// <summary>
		/// Like the merk name above, this and the next name are appended after '|' to a class enum
		/// name to build SpecialeItemsDHash keys such as BD|NL-SfB tabel 1; the Dictionary compares
		/// keys case-sensitively, so stored item names must match exactly.
		/// </summary>
		internal const string NAAM_VAN_NLSFB_ITEM = "NL-SfB tabel 1";
		internal const string NAAM_VAN_RAAMKRAAM_ITEM = "GeschiktVoorRaamKraam";

		//
		// Deze moeten overeenkomen met de indeling van de DhDbSpecialeItemsEnum enum.
		//
		internal const DhDbSpecialeItemsEnum EersteSpecialeBedrijfVlag = DhDbSpecialeItemsEnum.BED_UitgebreidTonen;
		/// <summary>
		/// ZetAlleSpecialeBedrijfsVlaggen loops over this same range, and ZetSpecialeBedrijfsVlag
		/// turns each value in it into one bit of a byte, so the range can hold at most eight
		/// values.
		/// </summary>
		internal const DhDbSpecialeItemsEnum LaatsteSpecialeBedrijfVlag = DhDbSpecialeItemsEnum.BED_HeeftBestekService;

		#endregion
		#region Speciale Merk-items
		internal const DhDbSpecialeItemsEnum EersteSpecialeMerkItem = DhDbSpecialeItemsEnum.RU_Merk;
		internal const DhDbSpecialeItemsEnum LaatsteSpecialeMerkItem = DhDbSpecialeItemsEnum.BDG_Merk;
		/// <summary>
		/// Counts the merk range inclusively, which is right only while the merk values are
		/// consecutive; for example, if RU_Merk were n and BDG_Merk n+7, the count would be 8, the
		/// number of merk keys Init adds.
		/// </summary>
		internal const int AantalSpecialeMerkItems
									= (int)DhDbSpecialeItemsEnum.BDG_Merk
										- (int)DhDbSpecialeItemsEnum.RU_Merk + 1;
		#endregion
		#region Speciale NL-SfB-items
		internal const DhDbSpecialeItemsEnum EersteSpecialeNlsfbItem = DhDbSpecialeItemsEnum.BD_NLSfBtabel1;
		internal const DhDbSpecialeItemsEnum LaatsteSpecialeNlsfbItem = DhDbSpecialeItemsEnum.SFN_NLSfBtabel1;
		#endregion
		//
		// Aantal speciale items
		//
		internal static readonly int AantalSpecialeItems = Enum.GetValues(typeof(DhDbSpecialeItemsEnum)).Length;
		/// <summary>
		/// Shared by all instances and built once, by the first Init; keys are "&lt;class enum
		/// name&gt;|&lt;item name&gt;", values the special item. Reset leaves it in place.
		/// </summary>
		internal static Dictionary<string, DhDbSpecialeItemsEnum> SpecialeItemsDHash = null;
		/// <summary>
		/// One slot per DhDbSpecialeItemsEnum value, indexed by the value cast to byte, so the enum
		/// values must run from 0 upward without gaps; a null slot means that special item is
		/// absent from the data.
		/// </summary>
		internal DhDbItemRec[] SpecialeItemsArray;
		#endregion

		#region Mapping NL-Sfb-tabel 1 tussen Botklasse en DOTklasse
		/// <summary>
		/// Maps a class enum value to its NL-SfB special item: the slot is the class value minus
		/// BotNaarNlsfbSpecialItemIndexOffset, so a class value of 7 would use slot 6. Only class
		/// values 1 to 20 fit, and slots not set in the static constructor hold Onbepaald.
		/// </summary>
		internal readonly static DhDbSpecialeItemsEnum[] BotNaarNlsfbSpecialItemRow = new DhDbSpecialeItemsEnum[20];
		internal const int BotNaarNlsfbSpecialItemIndexOffset = 1; //27-12-2023 (1-DOT-BO ipv 2-DOT-BK-en-BO)
		#endregion

		#region ZoekbaarheidsRegels
		/// <summary>
		/// Each table has one entry per eItemWaardeType value, indexed by the value cast to int,
		/// and is filled once in the static constructor.
		/// </summary>
		private static readonly bool[] ZoekbareWaardeTypen;
		internal static readonly bool[] WaardeTypeIsIDhWaarde;
		internal static readonly bool[] KfboEigWaardeTypenZoekbaar;
		#endregion
		/// <summary>
		/// Runs once before the first use of the class. It first has the data manager check that
		/// initialisation is done, then builds the value-type tables and the NL-SfB mapping; sizes
		/// come from enum counts, so a new enum value resizes them.
		/// </summary>
		static DhDbItemSet()
		{
			DhDbDataManager.CheckInitialisatieIsGedaan();

			int Aant = Enum.GetValues(typeof(eItemWaardeType)).Length;
			ZoekbareWaardeTypen = new bool[Aant];
			WaardeTypeIsIDhWaarde = new bool[Aant];
			KfboEigWaardeTypenZoekbaar = new bool[Aant];

			// Every value type starts as an IDhWaarde type and the lines below clear the flag for
			// the exceptions, while the other two tables start all false.
			for (int n = 0; n < Aant; n++)
			{
				WaardeTypeIsIDhWaarde[n] = true;
			}

			// After these lines exactly DhString, DhBool and DhBereik are searchable;
			// WaardeTypeIsZoekbaar reads this table.
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhString] = true;
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhBool] = true;
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhString] = true;
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhString] = true;
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhBereik] = true;
			ZoekbareWaardeTypen[(int)eItemWaardeType.DhString] = true;

			// Leaves WaardeTypeIsIDhWaarde false for DhString and DhBool only.
			WaardeTypeIsIDhWaarde[(int)eItemWaardeType.DhString] = false;
			WaardeTypeIsIDhWaarde[(int)eItemWaardeType.DhBool] = false;
			WaardeTypeIsIDhWaarde[(int)eItemWaardeType.DhString] = false;
			WaardeTypeIsIDhWaarde[(int)eItemWaardeType.DhString] = false;
			WaardeTypeIsIDhWaarde[(int)eItemWaardeType.DhString] = false;

			// Leaves KfboEigWaardeTypenZoekbaar true for DhString and DhBool only, so DhBereik is
			// searchable in general but not in this table.
			KfboEigWaardeTypenZoekbaar[(int)eItemWaardeType.DhString] = true;
			KfboEigWaardeTypenZoekbaar[(int)eItemWaardeType.DhBool] = true;
			KfboEigWaardeTypenZoekbaar[(int)eItemWaardeType.DhString] = true;
			KfboEigWaardeTypenZoekbaar[(int)eItemWaardeType.DhString] = true;
			KfboEigWaardeTypenZoekbaar[(int)eItemWaardeType.DhString] = true;

			// Onbepaald marks classes that have no NL-SfB special item.
			for (int n = 0; n < BotNaarNlsfbSpecialItemRow.Length; n++)
			{
				BotNaarNlsfbSpecialItemRow[n] = DhDbSpecialeItemsEnum.Onbepaald;
			}

			// KlasseEnum-waarde - BotNaarNlsfbSpecialItemIndexOffset = index
			BotNaarNlsfbSpecialItemRow[(int)DhDbKlasseEnum.MAT - BotNaarNlsfbSpecialItemIndexOffset] = DhDbSpecialeItemsEnum.MAT_NLSfBtabel1;
			BotNaarNlsfbSpecialItemRow[(int)DhDbKlasseEnum.OD - BotNaarNlsfbSpecialItemIndexOffset] = DhDbSpecialeItemsEnum.OD_NLSfBtabel1;
			BotNaarNlsfbSpecialItemRow[(int)DhDbKlasseEnum.BD - BotNaarNlsfbSpecialItemIndexOffset] = DhDbSpecialeItemsEnum.BD_NLSfBtabel1;
			BotNaarNlsfbSpecialItemRow[(int)DhDbKlasseEnum.SFN - BotNaarNlsfbSpecialItemIndexOffset] = DhDbSpecialeItemsEnum.SFN_NLSfBtabel1;
		}
	
		#region Hashsets

		#region Indexen op Id (DHash) en TID (TidDHash)
		/// <summary>
		/// Primary index from Id to record, holding every item including Deelobject items; lookups,
		/// enumerations and BinWrite go through it. It is null until Init and again after Reset.
		/// </summary>
		internal Dictionary<Guid, DhDbItemRec> DHash = null;
		/// <summary>
		/// Created only in a multi-partition database and holding only non-Deelobject items;
		/// WisTids, VulTids and HerstelTids replace it wholesale.
		/// </summary>
		internal Dictionary<Guid, DhDbItemRec> TidDHash = null;
		#endregion
		#region Indexen op VolgNr
		/// <summary>
		/// Sequence numbers above MaxVolgNrInItemArray live in this dictionary, those up to it in
		/// ItemArray indexed directly by number. Number 0 means no sequence number and is in
		/// neither.
		/// </summary>
		private Dictionary<ushort, DhDbItemRec> VolgNrHash = null;
		private DhDbItemRec[] ItemArray = null;
		/// <summary>
		/// High-water mark read from the admin table; while loading, numbers up to it are counted
		/// for the array and higher ones for the hash.
		/// </summary>
		private ushort mVolgNrHwm = 0;

		//
		// Debug-info
		//
		private ushort AantalInItemArray = 0;
		/// <summary>
		/// Though labelled debug info, these counters drive MaakVolgNrIndex: they are raised while
		/// records are only counted, then decide between array and hash and set their sizes.
		/// </summary>
		private ushort AantalInVolgNrHash = 0;
		private ushort MaxVolgNrInItemArray = 0;
		#endregion

		#region Overige onderlinge koppeling tussen records

		/// <summary>
		/// ItemTypeSet keeps a queue of items per item type, walked by LeesLijstDoorUser and
		/// GeefEigItemsMetZekereNaam.
		/// </summary>
		internal DhDbItemTypeSet ItemTypeSet = new DhDbItemTypeSet();
		internal DhDbItemWaardeTypeSet ItemWaardeTypeSet = new DhDbItemWaardeTypeSet();

		//
		// Er kunnen Items zijn met InContainer-eigenschap-Eigenschappen of
		// ItemContainer-opbouwItemRelaties
		//	-	die niet bij een DOT-klasse horen. In dit geval klopt de ItemIsIC-vlag
		//		van de Item.ItemVlaggen niet, of
		//	-	die niet naar een IC-proxy verwijzen anders dan het eigen Item, of
		//	-	die helemaal geen eigenschap-Eigenschappen c.q. opbouwItemRelaties hebben.
		//
		internal int AantalEigItemsZonderIcEig = 0;
		/// <summary>
		/// Each counter rises when VoegToeAanIndexen indexes an Eigenschap/Eis resp.
		/// Opbouw/VrijeRelatie item and falls when VoegToeEigenschapRec resp.
		/// VoegToeOpbouwItemRelatieRec links it to an item-container object, so what remains counts
		/// items still without such a link.
		/// </summary>
		internal int AantalOpbouwItemsZonderIcOir = 0;

		/// <summary>
		/// Set by Init and cleared by Reset; most methods assert it so they are not used before the
		/// indexes exist.
		/// </summary>
		bool Geinitialiseerd = false;
		#endregion

		#endregion

		internal DhDbMemDbpManager MemDbpManager;
		/// <summary>
		/// Only stores the manager; Init must follow before records are added, since the indexes
		/// are created there.
		/// </summary>
		internal DhDbItemSet(DhDbMemDbpManager MemDbpManager)
		{
			this.MemDbpManager = MemDbpManager;
		}
		/// <summary>
		/// Loads the partition's non-Deelobject item rows: it counts them, streams them through
		/// VoegToe, compares the number read with the number expected and then builds the
		/// sequence-number index. Init must already have run.
		/// </summary>
		internal void  LeesTabelInUitSqlServerCe(
									List<DhDbTabel> DataModelTabellen,
									AldeRenTijdStatistiek TijdStats,
									DhDbKluisDatabase DB,
									SqlCeCommand Command
								)
		{
			TijdStats.Add("Item", 0);
			bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;

			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = DB.DbSoort;

			//
			// Bepaal aantal in te lezen Item-records
			//
			DhDbTabel ItemTabel = DataModelTabellen[(int)DhDbTabellen.Item];
			// Velden[5] is the column compared with DhDbItemType.Deelobject in the count and in
			// the filtered read; Velden[3] below restricts rows to this partition.
			DhDbVeld TypWaardeVeld = ItemTabel.Velden[5];

			string ExtraWhereClause = null;
			if (IsMultiPartitieDb)
			{
				DhDbVeld PidVeld = ItemTabel.Velden[3];
				// The partition value is appended as SQL text, so in a multi-partition database
				// both the count and the read see only this partition's rows.
				ExtraWhereClause = " AND " + PidVeld.Naam + "=" + MemDbpManager.HPidStr;
			}
			Command.CommandText =
				"SELECT COUNT(*) FROM " + ItemTabel.Naam
				+ string.Format(" WHERE {0}<>{1}{2};",
					TypWaardeVeld.Naam,
					(int)DhDbItemType.Deelobject,
					ExtraWhereClause
				);
			Command.CommandType = System.Data.CommandType.Text;
			// Adding AantDots puts the expected total on the same scale as VerwerktAantal, which
			// starts at AantDots; e.g. 100 rows and AantDots 5 give 105, reached after the 100th
			// row.
			int AantRecords = DB.QueryLeesScalarInt(Command)
									+ AldeRenDictionary.AantDots;

			//
			// Lees max VolgNr
			//
			VolgNrHwm = (ushort)MemDbpManager.VolgNrAdminTabelLeesWaarde(
										DhDbTabelVolgNrAdmin.VolgNrHwmItem, DB, Command);

			int TraceStapVolume = DhDbMemDbpManager.BepaalTraceStapVolume(AantRecords);
			int TeTraceren = TraceStapVolume;
			int VerwerktAantal = AldeRenDictionary.AantDots;

			//
			// Lees de Item-records in.
			//
			// Bij Multipartitie wordt weliswaar de Item-tabel geconverteerd,
			// maar alleen filiaalrelevante records lezen.
			int ErrIdx;
			int ExpAantVeld;
			// Multi-partition reads use a filtered SELECT, so rows arrive without Deelobject items
			// and all count as valid; otherwise the whole table is read with TableDirect and each
			// row's type byte in column ExpAantVeld is checked. LeesRecord gets ErrIdx slots, 15
			// or 13, and GetValues copies up to that many leading columns of each row.
			if (IsMultiPartitieDb)
			{
				ErrIdx = 15;
				ExpAantVeld = 4;
				Command.CommandType = System.Data.CommandType.Text;
				Command.CommandText =
						"SELECT * FROM " + ItemTabel.Naam
						+ string.Format(" WHERE {0}<>{1}{2};",
							TypWaardeVeld.Naam,
							(int)DhDbItemType.Deelobject,
							ExtraWhereClause
						);
			}
			else
			{
				ErrIdx = 13;
				ExpAantVeld = 2;
				Command.CommandType = System.Data.CommandType.TableDirect;
				Command.CommandText = ItemTabel.Naam;
			}
			SqlCeResultSet rs = null;
			object[] LeesRecord = new object[ErrIdx];

			try
			{
				rs = Command.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.None);
				bool Gelezen = rs.Read();
				while (Gelezen)
				{
					bool Valide;
					if (IsMultiPartitieDb)
					{
						Valide = true;
					}
					else
					{
						Valide = rs.GetByte(ExpAantVeld) != (byte)DhDbItemType.Deelobject;
					}
					if (Valide)
					{
						VerwerktAantal++;
						// With the example above, a 101st valid row makes the counter 106 and
						// stops the loop; the check after the loop then throws the too-many error.
						if (VerwerktAantal > AantRecords)
						{	// Kan gebeuren als er meer Items in de database zitten
							// dan KluisSaveAantalRecords aangeeft.
							break;
						}

						// LeesRecord is one array reused for every row and overwritten by each
						// GetValues.
						rs.GetValues(LeesRecord);

						VoegToe(LeesRecord, DbSoort);

						// Progress is logged every TraceStapVolume items, counting from the
						// AantDots start.
						if (VerwerktAantal == TeTraceren)
						{
							TijdStats.Add("Item", VerwerktAantal);
							TeTraceren += TraceStapVolume;
						}
					}
					Gelezen = rs.Read();
				}
				TijdStats.Add("Item", VerwerktAantal);
			}
			catch (Exception ex)
			{
				// Any failure while reading or adding, including a duplicate Id rejected by
				// DHash.Add, is rewrapped as a fatal DhDbException; the finally block closes the
				// result set in every case.
				throw new DhDbException("MDBITEMST_LSTABSSC_RESSETERR", DhDbLogSeverity.PrDie, DbTagDefault
													+ " Inlezen Items faalt", ex);
			}
			finally
			{
				if (rs != null)
				{
					rs.Close();
					rs.Dispose();
				}
			}

			// Fewer rows than counted, e.g. 98 of 100, also fails, since the loaded data would be
			// incomplete.
			if (VerwerktAantal < AantRecords)
			{
				throw new DhDbException("MDBITEMST_LSTABSSC_RECOP", DhDbLogSeverity.PrDie, DbTagDefault
													+ " Te weinig Item-records gelezen: " + VerwerktAantal
													+ " ipv " + AantRecords, null);
			}
			if (VerwerktAantal > AantRecords)
			{
				throw new DhDbException("MDBITEMST_LSTABSSC_RECMEER", DhDbLogSeverity.PrDie, DbTagDefault
													+ " Te veel Item-records gelezen: meer dan " + AantRecords, null);
			}

			// Built only now, when all counts for array and hash are known.
			MaakVolgNrIndex();
			DhDbLog.LogTrace("MDBITEMST_LSTABSSCE_EIND", DhDbLogSeverity.Info, DbTagDefault
											+ " Klaar met vullen Memory-Database met Item-records: "
											+ AantRecords);
		}

		/// <summary>
		/// Creates the Id indexes sized for AantItems (-1 for default capacity), the special-item
		/// array and, on the first call in the process, the shared key table, then initialises the
		/// type sets. A second call without Reset trips the assert.
		/// </summary>
		internal void Init(int AantItems)
		{
			DhDbLog.LogAssert(!Geinitialiseerd, "MDBITEMST_INIT_ALINIT");

			InitialiseerIndexenOpId(AantItems);

			SpecialeItemsArray = new DhDbItemRec[AantalSpecialeItems];
			// The table is static, so only the first Init of any instance builds it and later
			// instances reuse it.
			if (SpecialeItemsDHash == null)
			{
				string d = '|' + NAAM_VAN_MERK_ITEM;		// delimiter + merk
				string e = '|' + NAAM_VAN_NLSFB_ITEM;		// delimiter + NL-SfB tabel 1
				// Keys are looked up with the item's bouwobject class (DhDbItemRec), so the
				// company flags, held by the name part of a company, are keyed on BED.
				string n = DhDbKlasseEnum.BED + ('|').ToString();

				// The capacity leaves out Onbepaald, which gets no key; the assert below checks
				// that every other special item got exactly one key.
				SpecialeItemsDHash = new Dictionary<string, DhDbSpecialeItemsEnum>(AantalSpecialeItems - 1);

				// Adding a class enum value to a string uses its name, giving keys such as
				// "RU|merk".
				SpecialeItemsDHash.Add(DhDbKlasseEnum.RU + d, DhDbSpecialeItemsEnum.RU_Merk);		// Ruimte-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.BD + d, DhDbSpecialeItemsEnum.BD_Merk);		// Bedrijf-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.OD + d, DhDbSpecialeItemsEnum.OD_Merk);		// GebruiksInterieurDeel-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.MAT + d, DhDbSpecialeItemsEnum.MAT_Merk);		// Materiaal-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.AWS + d, DhDbSpecialeItemsEnum.AWS_Merk);		// ArchiefBouwfase-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.AW + d, DhDbSpecialeItemsEnum.AW_Merk);		// Specificatie-Archief-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.MTE + d, DhDbSpecialeItemsEnum.MTE_Merk);		// Specificatie-Bestek-Merk
				SpecialeItemsDHash.Add(DhDbKlasseEnum.BDG + d, DhDbSpecialeItemsEnum.BDG_Merk);		// Bureau-Merk

				// n ends in '|', so these keys read "BED|verkorte naam" and so on, all lower case;
				// lookups use the item name as stored, so case must match.
				SpecialeItemsDHash.Add(n + "verkorte naam", DhDbSpecialeItemsEnum.BED_VerkorteNaam);
				SpecialeItemsDHash.Add(n + "uitgebreid tonen", DhDbSpecialeItemsEnum.BED_UitgebreidTonen);
				SpecialeItemsDHash.Add(n + "heeftcad", DhDbSpecialeItemsEnum.BED_HeeftCad);
				SpecialeItemsDHash.Add(n + "heeftbestek", DhDbSpecialeItemsEnum.BED_HeeftBestek);
				SpecialeItemsDHash.Add(n + "heeftbrochure", DhDbSpecialeItemsEnum.BED_HeeftBrochure);
				SpecialeItemsDHash.Add(n + "heeftproducten", DhDbSpecialeItemsEnum.BED_HeeftProducten);		// Bedrijf-HeeftProducten
				SpecialeItemsDHash.Add(n + "heeftbestekservice", DhDbSpecialeItemsEnum.BED_HeeftBestekService);		// Bedrijf-HeeftBestekService

				SpecialeItemsDHash.Add(DhDbKlasseEnum.BD + e, DhDbSpecialeItemsEnum.BD_NLSfBtabel1);		// Bedrijf-NL-SfB tabel 1
				SpecialeItemsDHash.Add(DhDbKlasseEnum.OD + e, DhDbSpecialeItemsEnum.OD_NLSfBtabel1);		// GebruiksInterieurDeel-NL-SfB tabel 1
				SpecialeItemsDHash.Add(DhDbKlasseEnum.MAT + e, DhDbSpecialeItemsEnum.MAT_NLSfBtabel1);		// Materiaal-NL-SfB tabel 1
				SpecialeItemsDHash.Add(DhDbKlasseEnum.SFN + e, DhDbSpecialeItemsEnum.SFN_NLSfBtabel1);	// Ruimtevolume-NL-SfB tabel 1
				// The OD key is written out in the same "class|name" form.
				SpecialeItemsDHash.Add(
					DhDbKlasseEnum.OD.ToString() + "|" + NAAM_VAN_RAAMKRAAM_ITEM, 
					DhDbSpecialeItemsEnum.OD_GeschiktVoorRaamKraam);

				//
				// Aantal constanten verwijst naar aantal in DhDbSpecialeItemsEnum
				//
				DhDbLog.LogAssert(SpecialeItemsDHash.Count == AantalSpecialeItems - 1, "MDBITEMST_INIT_SPECITH");
			}

			ItemTypeSet.Init();
			ItemWaardeTypeSet.Init();

			Geinitialiseerd = true;
		}
		/// <summary>
		/// Drops all indexes and special items and clears the counters and the init flag, so Init
		/// can run again; the type sets are reset as well, while the shared SpecialeItemsDHash
		/// stays.
		/// </summary>
		internal void Reset()
		{
			RuimIndexenOp();

			ItemTypeSet.Reset();
			ItemWaardeTypeSet.Reset();

			SpecialeItemsArray = null;
			AantalEigItemsZonderIcEig = 0;
			AantalOpbouwItemsZonderIcOir = 0;

			Geinitialiseerd = false;
		}

		#region Metoden t.b.v. (Item)opbouwen

		/// <summary>
		/// Builds a record from a table row and adds it to the Id index; its sequence number is
		/// only counted (third argument false), so MaakVolgNrIndex must run after the last add
		/// before sequence-number lookups work.
		/// </summary>
		internal void  VoegToe(object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VOTO1_NOINIT");

			DhDbItemRec ri = new DhDbItemRec(Velden, this, DbSoort);
			VoegToeAanIndexen(ri, true, false);	// id en volgnummer
		}
		/// <summary>
		/// Same as above for a record built from a class base record, which is returned to the
		/// caller.
		/// </summary>
		internal DhDbItemRec  VoegToe(DhDbKlasseBasisRec DotBRec)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VOTO2_NOINIT");

			DhDbItemRec ir = new DhDbItemRec(DotBRec, this);
			VoegToeAanIndexen(ir, true, false);	// id en volgnummer
			return ir;
		}

		/// <summary>
		/// Reads AantItems records from a binary stream. Normally each is indexed by Id with its
		/// sequence number counted; with GenereerOnzoekbareEigHash nothing is indexed and only
		/// records whose TechId is not UInt16.MaxValue go into the property set's
		/// OnzoekbareItemsDHash. AantItemMet passes by reference through every record constructor
		/// and must end up within 16 bits and equal to AantItemMetTechId.
		/// </summary>
		internal void  BinRead(
										BinaryReader BinR,
										uint AantItems,
										uint AantItemMetTechId,
										bool GenereerOnzoekbareEigHash
									)
		{
			uint AantItemMet = 0;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_BINREA_NOINIT");

			for (uint n = 0; n < AantItems; n++)
			{
				DhDbItemRec ir = new DhDbItemRec(
											BinR,
											!GenereerOnzoekbareEigHash,
											GenereerOnzoekbareEigHash,
											null,
											this,
											ref AantItemMet
										);
				if (!GenereerOnzoekbareEigHash)
				{
					VoegToeAanIndexen(ir, true, false); // id en volgnummer
				}
				else
				{
					if (ir.TechId != UInt16.MaxValue)
					{
						MemDbpManager.EigenschapSet.OnzoekbareItemsDHash.Add(ir.Id, ir.TechId);
					}
				}
			}
			DhDbLog.LogAssert(AantItemMet <= UInt16.MaxValue, "MDBITEMST_BINREA_OVRFLWTID");
			DhDbLog.LogAssert(AantItemMetTechId == AantItemMet, "MDBITEMST_BINREA_TIDOK");
			// Runs in both modes; in the hash-only mode this call counted no sequence numbers.
			MaakVolgNrIndex();
		}
		/// <summary>
		/// Writes a delta between two item streams by merging them; both must be in ascending Id
		/// order under Guid.CompareTo. An Id only in the old stream is written with action
		/// Verwijder, one only in the new with VoegToe, and one in both gets its differences from
		/// BinWriteVerschillen. Example: old A, C and new B, C with A&lt;B&lt;C give Verwijder A,
		/// VoegToe B, differences for C, then the loop ends.
		/// </summary>
		internal void  BinMaakVerschilFile(
										BinaryReader BinRNew,
										BinaryReader BinROld,
										BinaryWriter BinWDelta,
										uint AantItemOld,
										uint AantItemNew
									)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_BINMVF_NOINIT");

			DhDbItemRec riOld = null;
			DhDbItemRec riNew = null;
			uint OldVerworven = 0;
			uint NewVerworven = 0;
			uint AantItemMetOld = 0;
			uint AantItemMetNew = 0;
			bool EenOfBeideRecLeeg = true;
			do
			{
				bool SchrijfAlsVerwijderd = false;
				bool SchrijfAlsNieuw = false;

				// A side is read only when its previous record was consumed and records remain, so
				// each record is read exactly once.
				if (riOld == null && OldVerworven < AantItemOld)
				{	// Oude geval nodig en nog niet gelezen
					riOld = new DhDbItemRec(
											BinROld,
											false,
											false,
											null,
											this,
											ref AantItemMetOld
										);
					OldVerworven++;
				}

				if (riNew == null && NewVerworven < AantItemNew)
				{	// Nieuwe geval nodig en nog niet gelezen
					riNew = new DhDbItemRec(
											BinRNew,
											false,
											false,
											null,
											this,
											ref AantItemMetNew
										);
					NewVerworven++;
				}

				if (riOld != null && riNew != null)
				{	// Beide records gelezen.
					int i = riOld.Id.CompareTo(riNew.Id);
					if (i < 0)
					{	// Oude record eerder dan nieuwe: Verwijder oude
						SchrijfAlsVerwijderd = true;
					}
					else if (i > 0)
					{	// Oude record later dan nieuwe: Voeg nieuwe toe
						SchrijfAlsNieuw = true;
					}
					else
					{	// Zelfde record
						// Bepaal de wijzigingsregels.
						riNew.BinWriteVerschillen(BinWDelta, riOld, MemDbpManager);

						riOld = null;
						riNew = null;
					}
				}
				else if (riOld != null)
				{	// Oud gelezen, nieuwe record niet gelezen
					SchrijfAlsVerwijderd = true;
				}
				else if (riNew != null)
				{	// Nieuwe gelezen, oud record niet gelezen
					SchrijfAlsNieuw = true;
				}
				else
				{	// Noch nieuw noch oud gelezen
					// Both streams are exhausted and nothing is pending; this is the only exit
					// from the loop.
					EenOfBeideRecLeeg = false;
				}

				if (SchrijfAlsVerwijderd)
				{
					riOld.BinWrite(
								BinWDelta,
								DhDbBinFileActie.Verwijder,
								null,
								MemDbpManager
							  );
					riOld = null;
				}
				else if (SchrijfAlsNieuw)
				{
					riNew.BinWrite(
								BinWDelta,
								DhDbBinFileActie.VoegToe,
								null,
								MemDbpManager
							  );
					riNew = null;
				}
			} while (EenOfBeideRecLeeg
					);
		}

		#endregion


		#region Aan de DataManager-gerelateerde Metoden

		/// <summary>
		/// The record goes straight into both the Id and the sequence-number index, since after
		/// loading the sequence-number layout already exists.
		/// </summary>
		internal void VoegToeDoorUser(DhDbItem Item, Guid Tid)
		{
			DhDbLog.LogTrace("MDBITEMST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser,
										DbTagMuteer + " VoegToe Item " + Item.Id);
			// The trace above uses the command's current level; resetting it to Info means later
			// calls trace at Info until it is raised again.
			AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VOTOUS_NOINIT");

			DhDbItemRec ir = new DhDbItemRec(Item, Tid, this);
			VoegToeAanIndexen(ir, true, true); // id en volgnummer
		}

		/// <summary>
		/// ACHTUNG !!! In aangeroepen DOT-DOTEIS-eigenschapsitems wordt de ICbereiken-cache aangepast !!!
		/// </summary>
		/// <param name="DeelobjectItemRelatieRec">Aantoevoegen oo-rec</param>
		/// <returns>Item aan welke DOTop is gekoppeld</returns>
		internal DhDbItemRec VoegToeDeelobjectItemRelatieRec(DhDbDeelobjectItemRelatieRec DeelobjectItemRelatieRec)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VTDOIRR_NOINIT");

			DhDbItemRec ir;
			// The Deelobject item is found by the relation's item Id and must exist, be a
			// Deelobject item and own no object queue; the relation record is not stored here,
			// only the item is returned after its check.
			DHash.TryGetValue(DeelobjectItemRelatieRec.DeelobjectItemId, out ir);
			DhDbLog.LogAssert(ir != null, "MDBITEMST_VTDOIRR_NOREC");
			DhDbLog.LogAssert(ir.ItemType == DhDbItemType.Deelobject, "MDBITEMST_VTDOIRR_ITEMTP");
			DhDbLog.LogAssert(ir.QOmvatObjecten == null, "MDBITEMST_VTDOIRR_NOREC2");

			// ACHTUNG !!! In de volgende methode wordt de ICbereiken-cache aangepast !!!
			ir.CheckOpOngebruikteDeelobjectItemsInDoirs(true);

			return ir;
		}
		/// <summary>
		/// Appends the relation to its Opbouw or VrijeRelatie item's object queue and returns the
		/// queue entry. When the relation's upper object, the head of QHoortBijBovenObject, is an
		/// item-container object, the relation also becomes the item's single container relation
		/// and AantalOpbouwItemsZonderIcOir drops by one; a second such relation trips the assert.
		/// </summary>
		internal DhDbQueueItem VoegToeOpbouwItemRelatieRec(DhDbOpbouwItemRelatieRec OpbouwItemRelatieRec)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VTOIRR_NOINIT");

			DhDbItemRec ir;
			DHash.TryGetValue(OpbouwItemRelatieRec.OpbouwItemId, out ir);
			DhDbLog.LogAssert(ir != null, "MDBITEMST_VTOIRR_NOREC");
			DhDbLog.LogAssert(ir.ItemType == DhDbItemType.Opbouw || ir.ItemType == DhDbItemType.VrijeRelatie, "MDBITEMST_VTOIRR_ITEMTP");
			DhDbLog.LogAssert(ir.QOmvatObjecten != null, "MDBITEMST_VTOIRR_NOREC2");

			DhDbQueueItem QRec = ir.QOmvatObjecten.VoegAanQToe(OpbouwItemRelatieRec);

			DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)OpbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data;
			if (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject
				|| AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject)
			{
				DhDbLog.LogAssert(ir.ItemContainerOpbouwItemRelatie == null, "MDBITEMST_VTOIRR_ITHASIC");
				ir.ItemContainerOpbouwItemRelatie = OpbouwItemRelatieRec;
				AantalOpbouwItemsZonderIcOir--;

				DhDbLog.LogAssert(AoRec.KlasseId == ir.KlasseId, "MDBITEMST_VTOIRR_AOITKLSTP");
			}

			return QRec;
		}
		/// <summary>
		/// Works like VoegToeOpbouwItemRelatieRec for properties: the item is passed in, or looked
		/// up by ItemId and checked. An item-container owner makes the property the item's
		/// container property and lowers AantalEigItemsZonderIcEig; the owner's class must equal
		/// the item's class.
		/// </summary>
		internal DhDbQueueItem VoegToeEigenschapRec(
											DhDbEigenschapRec EigenschapRec,
											DhDbItemRec ItemRec,
											Guid ItemId
										)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VTEIG_NOINIT");

			// Only the lookup path checks that the item exists, is an Eigenschap or Eis item and
			// has an object queue; a passed ItemRec skips these checks.
			if (ItemRec == null)
			{
				DHash.TryGetValue(ItemId, out ItemRec);
				DhDbLog.LogAssert(ItemRec != null, "MDBITEMST_VTEIG_NOREC");
				DhDbLog.LogAssert(ItemRec.ItemType == DhDbItemType.Eigenschap
									|| ItemRec.ItemType == DhDbItemType.Eis, "MDBITEMST_VTEIG_ITEMTP");
				DhDbLog.LogAssert(ItemRec.QOmvatObjecten != null, "MDBITEMST_VTEIG_NOREC2");
			}

			DhDbQueueItem QRec = ItemRec.QOmvatObjecten.VoegAanQToe(EigenschapRec);

			DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigenschapRec.QHoortBijAlgObject.QHead.Data;
			if (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject
				|| AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
			{
				DhDbLog.LogAssert(ItemRec.ItemContainerEigenschap == null, "MDBITEMST_VTEIG_ITHASIC");
				ItemRec.ItemContainerEigenschap = EigenschapRec;
				AantalEigItemsZonderIcEig--;

				DhDbLog.LogAssert(AoRec.KlasseId == ItemRec.KlasseId, "MDBITEMST_VTEIG_AOITKLSTP");
			}

			return QRec;
		}

		/// <summary>
		/// Throws, changing nothing, when the Id exists, when a sequence number is given while the
		/// data manager does not accept them, when that number is taken, when the type is Onbepaald
		/// or Deelobject, or when the value type is DhOnbepaald.
		/// </summary>
		internal void VerifieerVoegToeDoorUser(DhDbItem Item)
		{
			DhDbLog.LogTrace("MDBITEMST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser,
										DbTagMuteer + " Verificatie VoegToe Item " + Item.Id);
			AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VVOTOUS_NOINIT");

			if (DHash.ContainsKey(Item.Id))
			{
				throw new DhDbException("MDBITEMST_VVOTOUS_IDUNIEK",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Id van toe te voegen Item bestaat al: "
										+ Item.Id, null);
			}

			if (!DhDbDataManager.mAccepteerDataMetVolgNummer && Item.VolgNr != 0)
			{
				throw new DhDbException("MDBITEMST_VVOTOUS_SETVOLGNR",
										DhDbLogSeverity.SafeError,
										DbTagMuteer + " Toe te voegen Item " + Item.Id
										+ " mag geen VolgNr hebben: " + Item.VolgNr, null);
			}
			// BestaatMbvVolgNrIndex returns false for 0, so an item without a sequence number
			// always passes this test.
			if (BestaatMbvVolgNrIndex(Item.VolgNr))
			{
				throw new DhDbException("MDBITEMST_VVOTOUS_VNRUNIEK",
										DhDbLogSeverity.Error,
										DbTagMuteer + " VolgNr van toe te voegen Item " + Item.Id
										+ " bestaat al: " + Item.VolgNr, null);
			}
			if (Item.ItemType == DhDbItemType.Onbepaald || Item.ItemType == DhDbItemType.Deelobject)
			{
				throw new DhDbException("MDBITEMST_VVOTOUS_TYPEERR",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Type van toe te voegen Item is: "
										+ Item.ItemType, null);
			}
			if (Item.WaardeType == eItemWaardeType.DhOnbepaald)
			{
				throw new DhDbException("MDBITEMST_VVOTOUS_WTYPEERR",
										DhDbLogSeverity.Error,
										DbTagMuteer + " WaardeType van toe te voegen Item is: "
										+ Item.WaardeType, null);
			}
		}

		/// <summary>
		/// Returns the record to remove after checking that it exists, is not a Deelobject item and
		/// has an empty object queue; an item still holding properties or relations is refused.
		/// </summary>
		internal DhDbItemRec VerifieerVerwijderDoorUser(Guid Id)
		{
			DhDbLog.LogTrace("MDBITEMST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser,
										DbTagMuteer + " Verificatie Verwijder Item " + Id);
			AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VVERWUS_NOINIT");

			DhDbItemRec ir;
			DHash.TryGetValue(Id, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_VVERWUS_NOTEXIST",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Item " + Id + " bestaat niet", null);
			}
			if (ir.ItemType == DhDbItemType.Deelobject)
			{
				throw new DhDbException("MDBITEMST_VVERWUS_ITMTP",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Mag geen Item " + Id
										+ " van type " + DhDbItemType.Deelobject
										+ " verwijderen", null);
			}
			if (!ir.QOmvatObjecten.IsQHeadLeeg())
			{
				throw new DhDbException("MDBITEMST_VVERWUS_HEEFTOBJ",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Item " + Id + " bevat nog Objecten", null);
			}
			return ir;
		}
		/// <summary>
		/// The record first undoes its own links, then it is removed from every index.
		/// </summary>
		internal void VerwijderDoorUser(DhDbItemRec ItemRec)
		{
			DhDbLog.LogTrace("MDBITEMST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser,
										DbTagMuteer + " Verwijder Item " + ItemRec.Id);
			AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VERWUS_NOINIT");

			ItemRec.Verwijder(this);
			VerwijderUitIndexen(ItemRec);
		}

		/// <summary>
		/// Checks a change against the stored record and returns that record for WijzigDoorUser.
		/// Item type and class may not change; the value type may change except to DhOnbepaald. For
		/// Eigenschap and Eis items it also guards special-item names and searchability, and it may
		/// copy bit 1 of the stored flags into the incoming Item, so the check can alter its
		/// argument.
		/// </summary>
		internal DhDbItemRec VerifieerWijzigDoorUser(DhDbItem Item)
		{
			DhDbLog.LogTrace("MDBITEMST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser,
										DbTagMuteer + " Verificatie Wijzig Item " + Item.Id);
			AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_VWIJZUS_NOINIT");

			DhDbItemRec ir;
			DHash.TryGetValue(Item.Id, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_VWIJZUS_NOTEXIST",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Item " + Item.Id + " bestaat niet", null);
			}
			if (ir.ItemType == DhDbItemType.Deelobject)
			{
				throw new DhDbException("MDBITEMST_VWIJZUS_ITMTP",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Mag geen Item " + Item.Id
										+ " van type " + DhDbItemType.Deelobject
										+ " wijzigen", null);
			}
			if (ir.ItemType != Item.ItemType)
			{
				throw new DhDbException("MDBITEMST_VWIJZUS_WIJZITYPE",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Mag itemtype van item [" + ir.Naam
										+ "] niet wijzigen", null);
			}
			if (ir.KlasseId != Item.KlasseId)
			{
				throw new DhDbException("MDBITEMST_VWIJZUS_WIJZITKLAS",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Mag klasseid van item [" + ir.Naam
										+ "] niet wijzigen", null);
			}
			if (ir.WaardeType != Item.WaardeType && Item.WaardeType == eItemWaardeType.DhOnbepaald)
			{
				throw new DhDbException("MDBITEMST_VWIJZUS_WIJZWTYPE",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Nieuw WaardeType van te wijzigen item is: "
										+ Item.WaardeType, null);
			}
			// Een van de items heeft het reeds opgegeven volgnummer, een ander item mag die dan niet
			// ook krijgen.
			if (ir.VolgNr != 0 && Item.VolgNr != ir.VolgNr)
			{
				// Example: stored 12 with new 13, or with new 0, throws; a stored 0 lets any new
				// number through here.
				throw new DhDbException("MDBITEMST_VWIJZUS_WIJZVNR",
										DhDbLogSeverity.Error,
										DbTagMuteer + " Mag VolgNr van Item " + ir.Naam
										+ " niet wijzigen van " + ir.VolgNr + " naar " + Item.VolgNr, null);
			}
			if (ir.ItemType == DhDbItemType.Eigenschap || ir.ItemType == DhDbItemType.Eis)
			{
				//
				// Bepaal of nieuwe naam toegestaan is
				// Bij DOT-items met speciale items geldt dat.
				//
				if (ir.Naam != Item.Naam)
				{
					// A Deelobject class is replaced by its bouwobject class, because special-item
					// keys are built on bouwobject classes.
					DhDbKlasseRec kr = ir.HoortBijKlasse;
					DhDbKlasseRec BotKRec;
					if (kr.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
					{
						BotKRec = kr.BouwobjectKlasse;
					}
					else
					{
						BotKRec = kr;
					}
					DhDbSpecialeItemsEnum SpecItemEnum;
					if (SpecialeItemsDHash.TryGetValue(
									BotKRec.KlasseBasisRec.KlasseEnum.ToString() + "|" + Item.Naam,
									out SpecItemEnum))
					{
						byte EnumByte = (byte)SpecItemEnum;
						// A new name that maps to a special item whose slot is already filled is
						// refused, so a second record cannot claim that special item.
						if (SpecialeItemsArray[EnumByte] != null)
						{
							throw new DhDbException("MDBITEMST_VWIJZUS_SPECITERR",
													DhDbLogSeverity.Error,
													DbTagMuteer + " Nieuwe naam van te wijzigen Item is al bekend als speciaal Item binnen de BOT: "
													+ SpecItemEnum, null);
						}
					}
				}
				else
				{
					// With the name unchanged, bit 1 of the stored flags is copied into the
					// incoming Item so the change does not clear it.
					if ((ir.ItemVlaggen & 1) != 0)
					{
						Item.ItemVlaggen |= 1;
					}
				}

				if (ir.ItemContainerEigenschap != null)
				{
					// If the container property has bit 1 set in EigVlaggen, the new value type
					// must be DhString, DhBool or DhBereik, the types WaardeTypeIsZoekbaar
					// accepts.
					if ((ir.ItemContainerEigenschap.EigVlaggen & 1) != 0
						&& !WaardeTypeIsZoekbaar(Item.WaardeType))
					{
						throw new DhDbException("MDBITEMST_VWIJZUS_ICZKBRRWT",
												DhDbLogSeverity.Error,
												DbTagMuteer + " Item " + Item.Id
												+ " is zoekbaar volgens ItemContainer maar heeft waardetype : " + Item.WaardeType, null);
					}
				}
			}
			return ir;
		}

		/// <summary>
		/// Expects the record returned by VerifieerWijzigDoorUser; the record applies the change
		/// itself with this set as context.
		/// </summary>
		internal void WijzigDoorUser(DhDbItemRec ItemRec, DhDbItem Item)
		{
			DhDbLog.LogTrace("MDBITEMST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser,
										DbTagMuteer + " Wijzig Item " + Item.Id);
			AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_WIJZUS_NOINIT");
			DhDbLog.LogAssert(ItemRec != null, "MDBITEMST_WIJZUS_NULL");
			ItemRec.Wijzig(Item, this);
		}

		/// <summary>
		/// Answers from the Id index only; the alternative level is always reported as False.
		/// </summary>
		internal DhDbLocatieInfo BestaatDoorUser(Guid Id)
		{
			DhDbLog.LogTrace("MDBITEMST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser,
									DbTagLees + " Bestaat Item " + Id);
			DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_BESTUS_NOINIT");

			return new DhDbLocatieInfo()
			{ 
				InDefaultNivo = DHash.ContainsKey(Id),
				InAlternatiefNivo = DhDbInDbNivo.False
			};
		}

		// Onderstaande lees-routine kan op basis van
		// -	Id:		Guid (als key IS)
		// -	VolgNr:	ushort (als object 'anders')
		internal DhDbInfoItem LeesDoorUser(object IdOfVolgNr)
		{
			// The boxed key type selects the index: a Guid goes to DHash, a ushort to the
			// sequence-number index, where 0 finds nothing; a boxed int is not accepted. Unknown
			// keys return null instead of throwing.
			bool IsId = IdOfVolgNr is Guid;

			DhDbItemRec ir;
			string IdStr;

			if (IdOfVolgNr is Guid)
			{
				IdStr = ((Guid)IdOfVolgNr).ToString();
			}
			else
			{
				DhDbLog.LogAssert(IdOfVolgNr is ushort, "MDBITEMST_LEESUS_KEYTP");
				IdStr = ((ushort)IdOfVolgNr).ToString();
			}

			DhDbLog.LogTrace("MDBITEMST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser,
									DbTagLees + " Lees Item " + IdStr);
			AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_LEESUS_NOINIT");

			if (IsId)
			{
				DHash.TryGetValue((Guid)IdOfVolgNr, out ir);
			}
			else
			{
				ir = LeesMbvVolgNrIndex((ushort)IdOfVolgNr);
			}
			if (ir == null)
			{
				return null;
			}
			return ItemRec2InfoItem(ir);
		}

		/// <summary>
		/// ItemSpec is a DhDbItemType or DhDbItemTypeFlags. Type Onbepaald, no known flag, or all
		/// five flags return every item from DHash; a single type reads that type's queue; another
		/// flag set reads the queue for each set bit.
		/// </summary>
		internal List<DhDbInfoItem> LeesLijstDoorUser(object ItemSpec)
		{
			DhDbLog.LogTrace("MDBITEMST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser,
									DbTagLees + " LeesLijst Item: ItemSpec=["
									+ ItemSpec + "]");
			AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.Info;

			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_LELYUS_NOINIT");

			List<DhDbInfoItem> InfoRecordList;
			DhDbItemType Itt = DhDbItemType.Onbepaald;
			DhDbItemTypeFlags Ittf = DhDbItemTypeFlags.Onbepaald;
			bool OpAlleItems = false;
			bool OpEenItemType = false;
			if (ItemSpec is DhDbItemType)
			{
				Itt = (DhDbItemType)ItemSpec;
				if (Itt == DhDbItemType.Onbepaald)
				{
					OpAlleItems = true;
				}
				else
				{
					OpEenItemType = true;
				}
			}
			else if (ItemSpec is DhDbItemTypeFlags)
			{
				Ittf = (DhDbItemTypeFlags)ItemSpec;

				// Unknown bits are dropped first, so a value holding only unknown bits counts as
				// all items.
				Ittf &= DhDbItemTypeFlags.Eigenschap
						| DhDbItemTypeFlags.Eis
						| DhDbItemTypeFlags.Deelobject
						| DhDbItemTypeFlags.Opbouw
						| DhDbItemTypeFlags.VrijeRelatie;
				if (Ittf == DhDbItemTypeFlags.Onbepaald)
				{
					OpAlleItems = true;
				}
				else if (Ittf == (DhDbItemTypeFlags.Eigenschap
								| DhDbItemTypeFlags.Eis
								| DhDbItemTypeFlags.Deelobject
								| DhDbItemTypeFlags.Opbouw
								| DhDbItemTypeFlags.VrijeRelatie))
				{
					OpAlleItems = true;
				}
			}
			else
			{
				// If the assert does not stop execution, Ittf stays Onbepaald, the bit loop below
				// sees mask 0 and the list stays empty.
				DhDbLog.LogAssert(false, "MDBITEMST_LELYUS_ITMSPCTP");
			}

			if (OpAlleItems)
			{
				InfoRecordList = new List<DhDbInfoItem>(DHash.Count);
				foreach (var kvp in DHash)
				{
					DhDbInfoItem ii = ItemRec2InfoItem(kvp.Value);
					InfoRecordList.Add(ii);
				}
			} else if (OpEenItemType)
			{
				InfoRecordList = new List<DhDbInfoItem>();
				LeesLijstVoorItemType(ItemTypeSet.Verzameling[(int)Itt], InfoRecordList);
			}
			else
			{
				InfoRecordList = new List<DhDbInfoItem>();
				// Bits map to item types in order, bit 0 to Eigenschap and each higher bit to the
				// next type, so the flag bits must follow the DhDbItemType order from Eigenschap;
				// mask 101 in binary reads Eigenschap and the type two after it.
				DhDbItemType i = DhDbItemType.Eigenschap;
				int BitMask = (int)Ittf;
				while (BitMask != 0)
				{
					if ((BitMask & 1) != 0)
					{
						LeesLijstVoorItemType(ItemTypeSet.Verzameling[(int)i], InfoRecordList);
					}
					BitMask >>= 1;
					i++;
				}
			}

			return InfoRecordList;
		}

		/// <summary>
		/// Walks the circular queue from the entry after the head until it returns to the head; an
		/// empty queue adds nothing.
		/// </summary>
		private static
		void    LeesLijstVoorItemType(DhDbItemTypeRec ItemTyp, List<DhDbInfoItem> InfoRecordList)
		{
			DhDbQueueItem i = ItemTyp.QOmvatItems.Next;
			while (i != i.QHead)
			{
				DhDbInfoItem ii = ItemRec2InfoItem((DhDbItemRec)i.Data);
				InfoRecordList.Add(ii);

				i = i.Next;
			}
		}
		#endregion

		#region Diverse Metoden

		/// <summary>
		/// Copies the record into a DhDbItem and reports it in the default level only, the same
		/// location BestaatDoorUser gives.
		/// </summary>
		private static DhDbInfoItem  ItemRec2InfoItem(DhDbItemRec ItemRec)
		{
			DhDbItem s = new DhDbItem(ItemRec);
			DhDbInfoItem ii = new DhDbInfoItem();
			ii.Record = s;
			ii.LocatieInfo = new DhDbLocatieInfo();
			ii.LocatieInfo.InDefaultNivo = true;
			ii.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return ii;
		}

		/// <summary>
		/// Builds the key from the bouwobject class's enum name and the exact item name; an unknown
		/// key gives null, and so does a known special item absent from the data.
		/// </summary>
		internal DhDbItemRec  GeefSpeciaalItem(DhDbKlasseRec BotKlasseRec, string SpecItemNaam)
		{
			string SpecItemLookupKey =
						BotKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "|" + SpecItemNaam;

			DhDbSpecialeItemsEnum SpecItemEnum;
			if (!SpecialeItemsDHash.TryGetValue(SpecItemLookupKey, out SpecItemEnum))
			{
				return null;
			}
			return GeefSpeciaalItem(SpecItemEnum);
		}
		/// <summary>
		/// Reads the slot for the enum value; the assert checks that a record found there carries
		/// that same special item.
		/// </summary>
		internal DhDbItemRec  GeefSpeciaalItem(DhDbSpecialeItemsEnum SpecItemEnum)
		{
			DhDbLog.LogAssert(SpecItemEnum != DhDbSpecialeItemsEnum.Onbepaald
								, "MDBITEMST_GEEFSPIT2_NOSPIT");

			DhDbItemRec ir = SpecialeItemsArray[(byte)SpecItemEnum];
			if (ir != null)
			{
				DhDbLog.LogAssert(ir.SpecItemEnum == SpecItemEnum, "MDBITEMST_GEEFSPIT2_SPITERR");
			}
			return ir;
		}

		/// <summary>
		/// Bepaal bereiken van IC-eigenschap-item met Id
		/// </summary>
		/// <param name="ItemId">Gezocht</param>
		/// <param name="BereikAbsoluut">Resulterend</param>
		/// <param name="BereikBouwkundig">Resulterend</param>
		/// <param name="BereikCourant">Resulterend</param>
		internal void   GeefEigenschapItemContainerBereiken(
										Guid ItemId,
										out DhBereik BereikAbsoluut,
										out DhBereik BereikBouwkundig,
										out DhBereik BereikCourant
									)
		{
			DhDbItemRec ir;
			DHash.TryGetValue(ItemId, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_GFEICBRK_NOTITEM",
					DhDbLogSeverity.Error,
					DbTagLees + " ItemId onbekend: " + ItemId, null);
			}
			if (ir.ItemType != DhDbItemType.Eigenschap)
			{
				string ItemStr = ir.MaakItemStr();
				throw new DhDbException("MDBITEMST_GFEICBRK_NOTEIGITEM",
					DhDbLogSeverity.Error,
					DbTagLees + " Item is geen eigenschap-Item: " + ItemStr, null);
			}
			// An unknown Id or a non-Eigenschap item throws, but a missing or invalid range gives
			// three nulls rather than an error, so callers must check for null.
			DhDbBereik br = ir.GeefIcBereik();
			if (br == null || !br.IsValide)
			{
				BereikAbsoluut = null;
				BereikBouwkundig = null;
				BereikCourant = null;
				return;
			}
			BereikAbsoluut = br.BereikAbsoluut;
			BereikBouwkundig = br.BereikBouwkundig;
			BereikCourant = br.BereikCourant;
		}
		/// <summary>
		/// For an item of a bouwobject class, DotId is Guid.Empty and BotId the class Id; otherwise
		/// DotId is the item's own class Id and BotId that of its bouwobject class. An unknown Id
		/// throws.
		/// </summary>
		internal void   GeefDotIdEnBotId(Guid ItemId, out Guid DotId, out Guid BotId)
		{
			DhDbItemRec ir;
			DHash.TryGetValue(ItemId, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_GFDOTBOT_NOTITEM",
					DhDbLogSeverity.Error,
					DbTagLees + " ItemId onbekend: " + ItemId, null);
			}
			DhDbKlasseRec kr = ir.HoortBijKlasse;
			DhDbKlasseRec BotKRec;
			if (kr.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject)
			{
				DhDbLog.LogAssert(ir.ItemType != DhDbItemType.Deelobject, "MDBITEMST_GFDOTBOT_ITMKLTP1");
				BotKRec = kr;
				kr = null;
				DotId = Guid.Empty;
			}
			else
			{
				DhDbLog.LogAssert(ir.ItemType != DhDbItemType.VrijeRelatie, "MDBITEMST_GFDOTBOT_ITMKLTP2");
				BotKRec = kr.BouwobjectKlasse;
				DotId = kr.KlasseBasisRec.Id;
			}
			BotId = BotKRec.KlasseBasisRec.Id;
		}

		/// <summary>
		/// Indexes by the enum's int value; only DhString, DhBool and DhBereik return true.
		/// </summary>
		internal static bool WaardeTypeIsZoekbaar(eItemWaardeType WaardeType)
		{
			return ZoekbareWaardeTypen[(int)WaardeType];
		}
		/// <summary>
		/// Writes every non-Deelobject item as Opsomming, sorted with CompareItemsOpId, since the
		/// merge methods read streams in Id order. The assert expects exactly AantDots Deelobject
		/// items in DHash: 1005 entries with AantDots 5 must give 1000 written.
		/// </summary>
		internal   void   BinWrite(BinaryWriter BinW)
		{
			uint ArrLengte = (uint)(DHash.Count - AldeRenDictionary.AantDots);
			List<DhDbItemRec> irl = new List<DhDbItemRec>((int)ArrLengte);

			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				if (ir.ItemType != DhDbItemType.Deelobject)
				{
					irl.Add(ir);
				}
			}

			DhDbLog.LogAssert((uint)irl.Count == ArrLengte, "MDBITEMST_BINWRI_AANTERR");

			irl.Sort(DhDbItemRec.CompareItemsOpId);
			for (int i = 0; i < irl.Count; i++)
			{
				irl[i].BinWrite(BinW, DhDbBinFileActie.Opsomming, null, MemDbpManager);
			}
		}

		/// <summary>
		/// True while the delta header still belongs to the Item table; a header for another table
		/// ends the item part.
		/// </summary>
		private static bool  DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
		{
			return (DFileRecKop.Tabel == DhDbMemDbpTabellen.Item);
		}
		/// <summary>
		/// Applies a delta to an old item stream and writes the new stream, merging old records
		/// with delta headers by Id. DFileRecKop must already hold the first header and is left
		/// holding the first header after the item part. AantItemNew starts at the old count, rises
		/// per added and falls per deleted item, and must end equal to the output file's booked
		/// count: 10 old, 2 added, 1 deleted give 11.
		/// </summary>
		internal    void BinVerwerkVerschilFile(
									BinaryReader BinROld,
									BinaryReader BinRDelta,
									BinaryWriter BinWNew,
									uint AantItemOld,
									DhDbBinDeltaFileRecordKop DFileRecKop
								)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBITEMST_BINVVF_NOINIT");

			DhDbItemRec riOld = null;
			uint OldVerworven = 0;
			bool EenRecLeeg = true;
			uint AantItemMetOld = 0;
			uint AantItemMetNew = 0;
			uint AantItemNew = AantItemOld;
			bool DelDatIsFam = DeltaFileRecTabelIsFamilie(DFileRecKop);
			do
			{
				bool SchrijfAlsVerwijderd = false;
				bool SchrijfAlsNieuw = false;

				if (riOld == null && OldVerworven < AantItemOld)
				{	// Oude record nodig en nog niet gelezen
					riOld = new DhDbItemRec(
											BinROld,
											false,
											false,
											null,
											this,
											ref AantItemMetOld
										);
					OldVerworven++;
				}

				//
				// SchrijfAlsVerwijderd = 'Oude record eerder dan familie in delta file'
				// SchrijfAlsNieuw      = 'Oude record later dan familie in delta file'
				//
				if (riOld != null && DelDatIsFam)
				{	// Oude record al gelezen en dataregels nog niet verwerkt
					// An old Id below the header's is copied unchanged; a higher one means the
					// delta adds an item first.
					int i = riOld.Id.CompareTo(DFileRecKop.ItemId1);
					if (i < 0)
					{	// Oude record eerder dan familie in delta file: Verwijder oude
						SchrijfAlsVerwijderd = true;
					}
					else if (i > 0)
					{	// Oude record later dan familie in delta file: Voeg nieuwe familie toe
						SchrijfAlsNieuw = true;
					}
					else
					{	// Zelfde record
						// For a delete, the old record is dropped by not writing it, and the next
						// header is read at once.
						if (DFileRecKop.Tabel == DhDbMemDbpTabellen.Item
							&& DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
						{	// Dit betekent dat de familie verwijderd moet worden
							// Dat gebeurt door de nieuwe determinatie 'DelDatIsFam'
							// op 'false' te zetten en bij het lezen
							// de nog niet gebruikte familierecord-kop te lezen.
							AantItemNew--;
							DFileRecKop.Read(BinRDelta);
						}
						else
						{	// Bepaal de wijzigingsregels.
							// Otherwise the old record takes its changes from the delta body and
							// is written in updated form.
							riOld.BinVerwerkVerschilFile(BinRDelta, DFileRecKop);
							riOld.BinWrite(
										BinWNew,
										DhDbBinFileActie.Opsomming,
										null,
										MemDbpManager
									  );
						}

						riOld = null;
						DelDatIsFam = DeltaFileRecTabelIsFamilie(DFileRecKop);
					}
				}
				else if (riOld != null)
				{	// Oude record gelezen, dataregels verwerkt
					// The item part of the delta is used up, so each remaining old record is
					// copied as it is.
					SchrijfAlsVerwijderd = true;
				}
				else if (DelDatIsFam)
				{	// Oude record niet gelezen, maar dataregels nog niet verwerkt
					SchrijfAlsNieuw = true;
				}
				else
				{	// Oude record en dataregels verwerkt
					EenRecLeeg = false;
				}

				if (SchrijfAlsVerwijderd)
				{
					// Copies the old record to the new stream unchanged, as Opsomming.
					riOld.BinWrite(
								BinWNew,
								DhDbBinFileActie.Opsomming,
								null,
								MemDbpManager
							);
					riOld = null;
				}
				
				if (SchrijfAlsNieuw)
				{
					DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.Item, "MDBITEMST_BINVVF_TABERR");
					DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe, "MDBITEMST_BINVVF_ACTERR");

					// The added record is read from the delta body using the header already read,
					// written out, and then the next header is read.
					DhDbItemRec Nieuwir = new DhDbItemRec(
												BinRDelta,
												false,
												false,
												DFileRecKop,
												this,
												ref AantItemMetNew
											);
					Nieuwir.BinWrite(
								BinWNew,
								DhDbBinFileActie.Opsomming,
								null,
								MemDbpManager
							);
					AantItemNew++;

					DFileRecKop.Read(BinRDelta);
					DelDatIsFam = DeltaFileRecTabelIsFamilie(DFileRecKop);
				}
			} while (EenRecLeeg);

			DhDbLog.LogAssert(MemDbpManager.OutputBinFileBoekhouding.NItem == AantItemNew,
											"MDBITEMST_BINVVF_AANTERR");
		}

		/// <summary>
		/// For each company special item from BED_UitgebreidTonen to BED_HeeftBestekService that is
		/// present, every property whose value is exactly the string "True" sets the matching flag
		/// through its owning object; "true" or any other value sets nothing.
		/// </summary>
		internal void   ZetAlleSpecialeBedrijfsVlaggen()
		{
			int SpecItemEnumStart = (int)DhDbSpecialeItemsEnum.BED_UitgebreidTonen;
			int SpecItemEnumEind = (int)DhDbSpecialeItemsEnum.BED_HeeftBestekService;
			for (int i = SpecItemEnumStart; i <= SpecItemEnumEind; i++)
			{
				DhDbItemRec ItemRec = SpecialeItemsArray[i];
				if (ItemRec == null)
				{
					continue;
				}

				DhDbQueueItem eq = ItemRec.QOmvatObjecten.Next;
				while (eq != eq.QHead)
				{
					DhDbEigenschapRec er = (DhDbEigenschapRec)eq.Data;
					if (er.Waarde == "True")
					{
						DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)er.QHoortBijAlgObject.QHead.Data;
						ZetSpecialeBedrijfsVlag((DhDbSpecialeItemsEnum)i, AoRec, ItemRec);
					}
					eq = eq.Next;
				}
			}
		}
		/// <summary>
		/// Acts only for objects of class BEDNM. An item-container Deelobject with value True is an
		/// error; otherwise, when the object has Deelobject relations, the first relation's
		/// bouwobject gets the flag bit, and use in more than one bouwobject is an error. In
		/// COULANT_MODUS errors are logged and processing goes on, otherwise they throw.
		/// </summary>
		internal static
		void   ZetSpecialeBedrijfsVlag(DhDbSpecialeItemsEnum SpecItemEnum, DhDbAlgObjectRec DoRec, DhDbItemRec ItemRec)
		{
			// Itemcontainer-deelobjecten hebben geen bedrijfs-eigenschappen,
			// Bedrijfs-eigenschappen horen alleen bij DOT's behorend bij 'Bedrijf'.
			if (DoRec.GeefKlasseRec().KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.BEDNM)
			{
				// DhDbDeelobjectRelatieRec
				DhDbQueueItem dr = DoRec.QOmvatDeelobjectRelaties.Next;

				if (DoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
				{
					string AoRecStr = DoRec.MaakAlgObjStrMetType();
					string ItemStr = ItemRec.MaakItemStr();
					string ErrStr = "Itemcontainer-deelobject " + AoRecStr
									+ " heeft in speciale eigenschap " + ItemStr
									+ " niet-toegestane waarde [True]";
					if (DhDbDataManager.COULANT_MODUS)
					{
						DhDbLog.LogError("MDBITEMST_ZSPECBDVL_ICDOEIGVAL1", DhDbLogSeverity.Percentage, ErrStr);
					}
					else
					{
						throw new DhDbException("MDBITEMST_ZSPECBDVL_ICDOEIGVAL2", DhDbLogSeverity.Percentage,
													ErrStr, null);
					}
				}
				else if (dr != dr.QHead)
				{	// Komt voor bij PartiEs
					// The bouwobject is reached through the first relation's owning
					// Deelobject-item relation.
					DhDbAlgObjectRec BoRec = ((DhDbDeelobjectItemRelatieRec)
													((DhDbDeelobjectRelatieRec)dr.Data)
														.QDeelobjectItemRelatieOwnerRef
															.Owner).HoortBijBouwobject;
					if (BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
					{
						// The bit is the distance from BED_UitgebreidTonen: that value gives 0x01
						// and the third value in the range 0x04; Vlaggen is a byte, so eight flags
						// fit.
						int ShiftBits = (byte)SpecItemEnum - (int)DhDbSpecialeItemsEnum.BED_UitgebreidTonen;
						byte SpecVlag = (byte)(1 << ShiftBits);
						BoRec.Vlaggen |= SpecVlag;
					}

					// By the time this check runs, the flag is already set on the first
					// bouwobject.
					if (dr.Next != dr.QHead)
					{	// Als het doo in meer dan 1 bouwobject wordt gebruikt
						string AoRecStr = DoRec.MaakAlgObjStrMetType();
						string ErrStr = AoRecStr + " wordt in meer dan 1 BO's gebruikt, mag niet voor DOT BEDNM";
						if (DhDbDataManager.COULANT_MODUS)
						{
							DhDbLog.LogError("MDBITEMST_ZSPECBDVL_BEDNMIN2BO1", DhDbLogSeverity.Percentage, ErrStr);
						}
						else
						{
							throw new DhDbException("MDBITEMST_ZSPECBDVL_BEDNMIN2BO2", DhDbLogSeverity.Percentage,
														ErrStr, null);
						}
					}
				}
			}
		}
		/// <summary>
		/// Compares names case-insensitively through ToLower, among Eigenschap items only, not Eis
		/// items; no match gives an empty list.
		/// </summary>
		internal List<DhDbItemRec> GeefEigItemsMetZekereNaam(string Naam)
		{
			string NaamKleine = Naam.ToLower();

			List<DhDbItemRec> ItemSet = new List<DhDbItemRec>();
			DhDbQueueItem qr = ItemTypeSet.Verzameling[(byte)DhDbItemType.Eigenschap].QOmvatItems.Next;
			while (qr != qr.QHead)
			{
				DhDbItemRec ir = (DhDbItemRec)qr.Data;
				if (NaamKleine == ir.Naam.ToLower())
				{
					ItemSet.Add(ir);
				}
				qr = qr.Next;
			}
			return ItemSet;
		}
		/// <summary>
		/// Here the match uses the Hashtable's own key comparison on the stored name, so it is
		/// exact unless the Hashtable was built with another comparer.
		/// </summary>
		internal List<DhDbItemRec> GeefEigItemsMetZekereNaam(Hashtable ItemNamenHash)
		{
			List<DhDbItemRec> ItemSet = new List<DhDbItemRec>();
			DhDbQueueItem qr = ItemTypeSet.Verzameling[(byte)DhDbItemType.Eigenschap].QOmvatItems.Next;
			while (qr != qr.QHead)
			{
				DhDbItemRec ir = (DhDbItemRec)qr.Data;
				if (ItemNamenHash.ContainsKey(ir.Naam))
				{
					ItemSet.Add(ir);
				}
				qr = qr.Next;
			}
			return ItemSet;
		}
		/// <summary>
		/// Keeps items whose class, or for a Deelobject class its bouwobject class, is the same
		/// object as BotRec; this is reference equality, not a comparison of Ids.
		/// </summary>
		internal static 
		List<DhDbItemRec> GeefEigItemsMetGegevenBot(List<DhDbItemRec> ItemSetIn, DhDbKlasseRec BotRec)
		{
			List<DhDbItemRec> NieuweItemSet = new List<DhDbItemRec>();
			int i;
			for (i = 0; i < ItemSetIn.Count; i++)
			{
				DhDbItemRec ir = ItemSetIn[i];
				DhDbKlasseRec kr = ir.HoortBijKlasse;
				if (kr.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
				{
					kr = kr.BouwobjectKlasse;
				}
				if (kr == BotRec)
				{
					NieuweItemSet.Add(ir);
				}
			}

			return NieuweItemSet;
		}
		/// <summary>
		/// ORs the marks of all items, so a nonzero result shows that some item is marked and which
		/// bits are in use.
		/// </summary>
		internal ushort   GeefMarkeringenAlleItems()
		{
			ushort MaskBits = 0;
			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				MaskBits |= ir.Mark;
			}
			return MaskBits;
		}
		/// <summary>
		/// Clears each nonzero mark, logging the item, and returns how many were marked;
		/// OnMarkeerAlleItems below clears all marks without counting or logging.
		/// </summary>
		internal int     OnMarkeerAlleItemsEnTel()
		{
			int AantalMarked = 0;

			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				if (ir.Mark != 0)
				{
					string ItemStr = ir.MaakItemStr();
					DhDbLog.LogTrace("MDBITEMST_ONMRKITT_ITMARK", DhDbLogSeverity.LowestInfo,
											DbTagDefault + " Item " + ItemStr
											+ " heeft mark=" + ir.Mark);
					AantalMarked++;
					ir.Mark = (UInt16)0;
				}
			}
			return AantalMarked;
		}
		internal void    OnMarkeerAlleItems()
		{
			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				ir.Mark = (UInt16)0;
			}
		}

		/// <summary>
		/// Counts special items absent from SpecialeItemsArray, skipping the Onbepaald slot. With
		/// GeefErrors each gap is logged, a missing AW_Merk only as a warning and left out of the
		/// count; without it every gap is counted and reported in one warning, a shorter one when
		/// all are missing.
		/// </summary>
		internal int     ControleerOpOntbrekendeSpecialeItems(bool GeefErrors)
		{
			int Aantal = 0;
			string AlleAfwItems = null;
			//
			// Index van Onbepaald heeft geen speciaal Item
			//
			int AanwezigIndex = (int)DhDbSpecialeItemsEnum.Onbepaald;
			for (int i = 0; i < AantalSpecialeItems; i++)
			{
				if (SpecialeItemsArray[i] == null && i != AanwezigIndex)
				{
					DhDbSpecialeItemsEnum e = (DhDbSpecialeItemsEnum)i;
					if (GeefErrors)
					{
						string s = DbTagDefault + " Speciaal Item " + e
										+ " is niet in data aanwezig";
						if (e == DhDbSpecialeItemsEnum.AW_Merk)
						{
							DhDbLog.LogWarning("MDBITEMST_COOSPCIT_GAT11", DhDbLogSeverity.Warning1, s);
						}
						else
						{
							Aantal++;
							DhDbLog.LogError("MDBITEMST_COOSPCIT_GAT12", DhDbLogSeverity.SafeError, s);
						}
					}
					else
					{
						Aantal++;
						// Starts from null, which concatenation treats as empty, building e.g.
						// "RU_Merk|BD_Merk|".
						AlleAfwItems += ((e).ToString() + "|");
					}
				}
			}
			if (!GeefErrors && Aantal > 0)
			{
				// AantalSpecialeItems - 1 is every slot but Onbepaald, so here every special item
				// is missing.
				if (Aantal == AantalSpecialeItems - 1)
				{
					DhDbLog.LogWarning("MDBITEMST_COOSPCIT_GAT2", DhDbLogSeverity.Warning1,
								DbTagDefault + " Alle Speciale Items zijn niet in data aanwezig");
				}
				else
				{
					DhDbLog.LogWarning("MDBITEMST_COOSPCIT_GAT3", DhDbLogSeverity.Warning1,
								DbTagDefault + " Speciale Items |" + AlleAfwItems
								+ " zijn niet in data aanwezig");
				}
			}
			return Aantal;
		}
		#endregion

		#region Indexhandling

		/// <summary>
		/// Initialiseer de index op ID, en eventueel index op TID
		/// </summary>
		/// <param name="AantItems">
		/// -1	voor convertie, goedkoopst initialisatie-proces:
		///			bouw index op ID op door Dictionarty.Add, waarbij dictionary
		///			intern met default-capaciteit initialiseert
		/// niet -1	De gevraagde capaciteit wordt gebruikt.
		/// 
		/// Tabel rec ratio: Het aantal Item-rijen is minstens het dubbele van het
		/// aantal rijen in tabellen Opbouw, Eis en Res.
		/// </param>
		private void    InitialiseerIndexenOpId(int AantItems)
		{
			// TidDHash exists only in a multi-partition database and is sized without the AantDots
			// entries, as Deelobject items get no Tid entry.
			if (AantItems == -1)
			{
				DHash = new Dictionary<Guid, DhDbItemRec>();
				if (MemDbpManager.IsMultiPartitieDb)
				{
					TidDHash = new Dictionary<Guid, DhDbItemRec>();
				}
			}
			else
			{
				DHash = new Dictionary<Guid, DhDbItemRec>(AantItems);
				if (MemDbpManager.IsMultiPartitieDb)
				{
					TidDHash = new Dictionary<Guid, DhDbItemRec>(AantItems - AldeRenDictionary.AantDots);
				}
			}
		}
		/// <summary>
		/// Kan meermalen worden aangeroepen tijdens conversie (tweemaal door ValleZa
		/// en tweemaal vanuit de Memory-database)
		/// </summary>
		internal void   MaakVolgNrIndex()
		{
			string MkStr = DbTagDefault + " ITEM HWM=" + mVolgNrHwm
						+ " MaxVNrInArr=" + MaxVolgNrInItemArray
						+ " #InArr=" + AantalInItemArray
						+ " #InHash=" + AantalInVolgNrHash + " Keus=";
			string LogStr = "niets";
			// The array is chosen when its highest number is at most six times its count: 100
			// items up to 500 give an array of 501 slots; up to 700 all go to the hash and
			// MaxVolgNrInItemArray becomes 0, so every later lookup uses the hash.
			if (MaxVolgNrInItemArray > 0)
			{
				if (MaxVolgNrInItemArray <= 6 * AantalInItemArray)
				{	// Te weinig lege elementen
					ItemArray = new DhDbItemRec[MaxVolgNrInItemArray + 1];
					LogStr = "array";
				}
				else
				{	// Gebruik maken van hash
					AantalInVolgNrHash += AantalInItemArray;
					AantalInItemArray = 0;
					MaxVolgNrInItemArray = 0;
				}
			}

			if (AantalInVolgNrHash > 0)
			{
				// Sized from the counts gathered while adding; a fresh dictionary replaces any
				// earlier one.
				VolgNrHash = new Dictionary<ushort, DhDbItemRec>(AantalInVolgNrHash);
				if (ItemArray == null)
				{
					LogStr = "hash";
				}
				else
				{
					LogStr = "array+hash";
				}
			}
			DhDbLog.LogTrace("MDBITEMST_MKVNRIX_INFO", DhDbLogSeverity.LowestInfo, MkStr + LogStr);

			// Nu de index daadwerkelijk in mekaar zetten
			int AantalInHash = 0;
			// Filling walks DHash, so the index covers every item indexed by Id.
			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				if (ir.VolgNr != 0)
				{
					if (ir.VolgNr <= MaxVolgNrInItemArray)
					{	// Onderdeel in ItemArray
						// Two items on one array slot are a clash: logged in COULANT_MODUS,
						// keeping the first, otherwise fatal.
						if (ItemArray[ir.VolgNr] == null)
						{
							ItemArray[ir.VolgNr] = ir;
						}
						else
						{
							// Kijken of items dezelfde Guid-string hebben
							string s = ir.MaakItemStr();
							string t = ItemArray[ir.VolgNr].MaakItemStr();

							string ErrStr = DbTagDefault + " Items " + s + " en " + t
												+ " botsen op VolgNr=" + ir.VolgNr;
							if (DhDbDataManager.COULANT_MODUS)
							{
								DhDbLog.LogError("MDBITEMST_MKVNRIX_VNRBTS1",
													DhDbLogSeverity.Percentage,
													ErrStr);
							}
							else
							{
								throw new DhDbException("MDBITEMST_MKVNRIX_VNRBTS2",
														DhDbLogSeverity.Error,
														ErrStr, null);
							}
						}
					}
					else
					{	// Onderdeel in VolgNrHash
						// The indexer overwrites a duplicate number instead of throwing; the count
						// comparison below detects it, e.g. 50 placed but 48 keys means 2 clashes.
						VolgNrHash[ir.VolgNr] = ir;
						AantalInHash++;
					}
				}
			}
			if (VolgNrHash != null)
			{	// Alle items zijn er in gezet, de Dictionary-lengte mag
				//  nog kleiner zijn dan de vooraf bepaalde intern-interne lengte getal
				int Verschil = AantalInHash - VolgNrHash.Count;
				if (Verschil != 0)
				{
					string ErrStr = DbTagDefault
							+ " Er zijn Items met niet-uniek VolgNr groter dan "
							+ MaxVolgNrInItemArray + ", #=" + Verschil;
					if (DhDbDataManager.COULANT_MODUS)
					{
						DhDbLog.LogError("MDBITEMST_MKVNRIX_VNRBTS3",
											DhDbLogSeverity.Percentage,
											ErrStr);
					}
					else
					{
						throw new DhDbException("MDBITEMST_MKVNRIX_VNRBTS4",
												DhDbLogSeverity.Error,
												ErrStr, null);
					}
				}
			}
		}
		/// <summary>
		/// Maak indices leeg
		/// </summary>
		private void    RuimIndexenOp()
		{
			// Drops the index objects and resets counters and the high-water mark, so the next
			// Init and load start from zero.
			DHash = null;
			TidDHash = null;
			ItemArray = null;
			VolgNrHash = null;
			AantalInItemArray = 0;
			AantalInVolgNrHash = 0;
			MaxVolgNrInItemArray = 0;
			mVolgNrHwm = 0;
		}

		/// <summary>
		/// With VoorIdIndex the record enters DHash, and TidDHash for non-Deelobject items in a
		/// multi-partition database, which then need a Tid; it also raises the matching
		/// without-container counter, and a duplicate Id makes Dictionary.Add throw. A nonzero
		/// sequence number is placed directly with VoorVolgNrIndex, otherwise only counted for
		/// MaakVolgNrIndex.
		/// </summary>
		internal void   VoegToeAanIndexen(DhDbItemRec ItemRec, bool VoorIdIndex, bool VoorVolgNrIndex)
		{
			if (VoorIdIndex)
			{
				DHash.Add(ItemRec.Id, ItemRec);
				if (MemDbpManager.IsMultiPartitieDb && ItemRec.ItemType != DhDbItemType.Deelobject)
				{
					DhDbLog.LogAssert(ItemRec.Tid != Guid.Empty, "MDBITEMST_VOTOAIXN_NOTID");
					TidDHash.Add(ItemRec.Tid, ItemRec);
				}
				if (ItemRec.ItemType == DhDbItemType.Eigenschap || ItemRec.ItemType == DhDbItemType.Eis)
				{
					AantalEigItemsZonderIcEig++;
				}
				else if (ItemRec.ItemType == DhDbItemType.Opbouw || ItemRec.ItemType == DhDbItemType.VrijeRelatie)
				{
					AantalOpbouwItemsZonderIcOir++;
				}
			}
			if (ItemRec.VolgNr != 0)
			{
				if (VoorVolgNrIndex)
				{
					// Direct placement follows the layout MaakVolgNrIndex chose; numbers above the
					// array go to the hash, which is created on first need.
					if (ItemRec.VolgNr <= MaxVolgNrInItemArray)
					{
						DhDbLog.LogAssert(ItemArray[ItemRec.VolgNr] == null, "MDBITEMST_VOTOAIXN_ARFREPLEK");
						ItemArray[ItemRec.VolgNr] = ItemRec;
						AantalInItemArray++;
					}
					else
					{
						if (VolgNrHash == null)
						{
							DhDbLog.LogAssert(AantalInVolgNrHash == 0, "MDBITEMST_VOTOAIXN_NINHASH");
							VolgNrHash = new Dictionary<ushort, DhDbItemRec>();
						}
						VolgNrHash.Add(ItemRec.VolgNr, ItemRec);
						AantalInVolgNrHash++;
					}
				}
				else
				{	// Voor tellen benodigde aantal Item-records in array resp hash
					// Counting only: with mark 500 and numbers 3, 40 and 600, the array gets 2
					// with maximum 40 and the hash 1; MaakVolgNrIndex then finds 40 above 6 x 2
					// and sends all three to the hash.
					if (ItemRec.VolgNr <= mVolgNrHwm)
					{
						AantalInItemArray++;
						if (ItemRec.VolgNr > MaxVolgNrInItemArray)
						{
							MaxVolgNrInItemArray = ItemRec.VolgNr;
						}
					}
					else
					{
						AantalInVolgNrHash++;
					}
				}
			}
		}
		/// <summary>
		/// Mirrors direct placement in VoegToeAanIndexen; an array slot is cleared only if
		/// occupied, and must then hold this very record.
		/// </summary>
		private void   VerwijderUitIndexen(DhDbItemRec ItemRec)
		{
			DHash.Remove(ItemRec.Id);
			if (MemDbpManager.IsMultiPartitieDb)
			{
				TidDHash.Remove(ItemRec.Tid);
			}
			if (ItemRec.VolgNr != 0)
			{
				if (ItemRec.VolgNr <= MaxVolgNrInItemArray)
				{
					if (ItemArray[ItemRec.VolgNr] != null)
					{
						DhDbLog.LogAssert(ItemArray[ItemRec.VolgNr] == ItemRec, "MDBITEMST_VRWUIXN_OTHER");
						ItemArray[ItemRec.VolgNr] = null;
						AantalInItemArray--;
					}
				}
				else
				{
					if (VolgNrHash != null)
					{
						VolgNrHash.Remove(ItemRec.VolgNr);
						AantalInVolgNrHash--;
					}
				}
			}
		}

		// Afzonderlijke index-lees-routines, deze worden gerefereerd bij convertie en (internationale) rapportages.
		// Item-volgnrindices worden gebruikt bij convertie en rapportages.
		// Tid-indices worden gebruikt bij convertie en MultiPartieCliëntArtikelen.

		internal DhDbItemRec   LeesMbvVolgNrIndex(ushort VolgNr)
		{
			DhDbItemRec Item;
			// Number 0 and absent numbers give null; array or hash is chosen by the same
			// MaxVolgNrInItemArray split used when placing.
			if (VolgNr == 0)
			{
				Item = null;
			}
			else if (VolgNr <= MaxVolgNrInItemArray)
			{
				Item = ItemArray[VolgNr];
			}
			else
			{
				if (VolgNrHash == null)
				{
					Item = null;
				}
				else
				{
					VolgNrHash.TryGetValue(VolgNr, out Item);
				}
			}
			return Item;
		}
		/// <summary>
		/// Same split as LeesMbvVolgNrIndex, returning presence only.
		/// </summary>
		internal bool   BestaatMbvVolgNrIndex(ushort VolgNr)
		{
			bool Bestaat;
			if (VolgNr == 0)
			{
				Bestaat = false;
			}
			else if (VolgNr <= MaxVolgNrInItemArray)
			{
				Bestaat = ItemArray[VolgNr] != null;
			}
			else
			{
				if (VolgNrHash == null)
				{
					Bestaat = false;
				}
				else
				{
					Bestaat = VolgNrHash.ContainsKey(VolgNr);
				}
			}
			return Bestaat;
		}

		/// <summary>
		/// With MoetBestaan false an unknown Id returns null, otherwise it throws; the doubled
		/// braces print the Guid inside braces.
		/// </summary>
		internal DhDbItemRec GetItemRecAdhvId(Guid Id, bool MoetBestaan)
		{
			DhDbItemRec ir;
			DHash.TryGetValue(Id, out ir);
			if (MoetBestaan && ir == null)
			{
				throw new DhDbException("MDBITEMST_GETITEMRECID_NOITEM",
										DhDbLogSeverity.SafeError,
										String.Format("Geen ItemRec te vinden bij ID={{{0}}}", Id), null);
			}
			return ir;
		}
		/// <summary>
		/// TidDHash exists only in a multi-partition database; an unknown Tid throws.
		/// </summary>
		internal DhDbItemRec GetItemRecAdhvTid(Guid Tid)
		{
			DhDbItemRec ir;
			TidDHash.TryGetValue(Tid, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_GETITEMRECTID_NOITEM",
										DhDbLogSeverity.SafeError,
										String.Format("Geen ItemRec te vinden bij TID={{{0}}}", Tid), null);
			}
			return ir;
		}
		internal Guid       GetTidAdhvId(Guid Id)
		{
			DhDbItemRec ir;
			DHash.TryGetValue(Id, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_GETTIDID_NOITEM",
										DhDbLogSeverity.SafeError,
										String.Format("Geen ItemRec te vinden bij ID={{{0}}}", Id), null);
			}
			return ir.Tid;
		}
		/// <summary>
		/// Unknown Ids give Guid.Empty with Gevonden false, so only Gevonden tells them apart from
		/// a found item whose Tid is empty.
		/// </summary>
		internal Guid       GetTidAdhvId(Guid Id, out bool Gevonden)
		{
			DhDbItemRec ir;
			DHash.TryGetValue(Id, out ir);
			Gevonden = ir != null;
			if (Gevonden)
			{
				return ir.Tid;
			}
			else
			{
				return Guid.Empty;
			}
		}
		internal Guid       GetIdAdhvTid(Guid Tid)
		{
			DhDbItemRec ir;
			TidDHash.TryGetValue(Tid, out ir);
			if (ir == null)
			{
				throw new DhDbException("MDBITEMST_GETIDTID_NOITEM",
										DhDbLogSeverity.SafeError,
										String.Format("Geen ItemRec te vinden bij TID={{{0}}}", Tid), null);
			}
			return ir.Id;
		}
		/// <summary>
		/// Set by LeesTabelInUitSqlServerCe before loading, since VoegToeAanIndexen compares each
		/// counted number with it.
		/// </summary>
		internal ushort    VolgNrHwm { get { return mVolgNrHwm; } set { mVolgNrHwm = value; } }

		#endregion
	
		/// <summary>
		/// Read through the partition on each use, so the tags follow the current partition.
		/// </summary>
		private string  DbTagDefault    { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDefault; } }
		private string  DbTagLees       { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbLees; } }
		private string  DbTagMuteer     { get { return MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer; } }

		#region MultiPartieKlantArtikelen
		/// <summary>
		/// Sets every item's Tid to Guid.Empty and drops the Tid index. With BewaarOudeTids the old
		/// dictionary is handed back; its keys still hold the old Tids, which HerstelTids writes
		/// back.
		/// </summary>
		internal void   WisTids(bool BewaarOudeTids, out Dictionary<Guid, DhDbItemRec> OudeTidDHash)
		{
			DhDbLog.LogAssert(TidDHash != null, "MDBITEMST_WISTIDS_TIDDHASH");

			if(BewaarOudeTids)
			{
				OudeTidDHash = TidDHash;
			}
			else
			{
				OudeTidDHash = null;
			}
			TidDHash = null;

			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				ir.Tid = Guid.Empty;
			}
		}
		/// <summary>
		/// Gives every non-Deelobject item a new random Tid and refills the index. If Tids existed,
		/// the old index is handed back with BewaarOudeTids or else cleared and reused; if not,
		/// TidDHash must be null and a new one is created.
		/// </summary>
		internal void VulTids(bool  ErWarenAlTids, bool BewaarOudeTids,
									out Dictionary<Guid, DhDbItemRec> OudeTidDHash)
		{
			OudeTidDHash = null;

			bool CreeerNieuweTidDHash = false;
			if (ErWarenAlTids)
			{
				DhDbLog.LogAssert(TidDHash != null, "MDBITEMST_VULTIDS_TIDDHASH1");
				if (BewaarOudeTids)
				{
					OudeTidDHash = TidDHash;
					TidDHash = null;
					CreeerNieuweTidDHash = true;
				}
				else
				{
					TidDHash.Clear();
				}
			}
			else
			{
				DhDbLog.LogAssert(TidDHash == null, "MDBITEMST_VULTIDS_TIDDHASH2");
				CreeerNieuweTidDHash = true;
			}
			if (CreeerNieuweTidDHash)
			{
				int CapTidDHash = DHash.Count;
				TidDHash = new Dictionary<Guid, DhDbItemRec>(CapTidDHash - AldeRenDictionary.AantDots);
			}

			foreach (var kvp in DHash)
			{
				DhDbItemRec ir = kvp.Value;
				if (ir.ItemType != DhDbItemType.Deelobject)
				{
					ir.Tid = Guid.NewGuid();
					TidDHash.Add(ir.Tid, ir);
				}
			}
		}
		/// <summary>
		/// Writes each saved key back into its record and reinstates the saved dictionary; items
		/// absent from it keep their current Tid.
		/// </summary>
		internal void   HerstelTids(Dictionary<Guid, DhDbItemRec> OudeTidDHash)
		{
			foreach (var kvp in OudeTidDHash)
			{
				Guid Tid = kvp.Key;
				DhDbItemRec ir = kvp.Value;
				ir.Tid = Tid;
			}
			TidDHash = OudeTidDHash;
		}
		#endregion
	}
}
