/*
 * Holds the working records and tests for a search over the in-memory object store. Each
 * DhDbZkBoRec wraps one DhDbAlgObjectRec and fills an array of per-Ebo search records on demand,
 * choosing a subtype by class. The discriminator classes implement a common interface that answers
 * whether one Ebo record (or one Ebo cursor position) meets a criterion: a mark bit on a
 * sub-object, a range rule, product placement above or below, or NLSFB marks.
 * DhDbPropagatieWorkListCursor seeds a linked work list with one start Ebo. The nesting-info and
 * plus-filter cache types hold per-Ebo marks and levels, and dictionaries that can be reused
 * across evaluations.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhDbData.MemoryDb;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb {
	//***********************************************************************************************

	internal class DhDbZkBedEboRec : DhDbZkEboRec {
		/// <summary>
		/// MaakNewEboRecord creates this subtype instead of the base record when the owning
		/// DhDbZkBoRec has KlasseEnum ProdukttKlasse; it adds a bot collection next to the base Ebo
		/// data.
		/// </summary>
		internal sDhDbBotVerzameling VerbondenProductBots;
		internal DhDbZkBedEboRec( DhDbZkBoRec ZkBoRec, ushort EboNr ) : base( ZkBoRec, EboNr ) { }
	}

	//***********************************************************************************************

	internal class DhDbZkBoRec : AldeRenDubbelLinkedList.AldeRenElementRec, iDhDbZkXBoRec {
		/// <summary>
		/// The search-side wrapper of one object, linked into a doubly linked list through its base
		/// class; BoRec also supplies the Ebo count that sizes ZkEboRecSet on first use.
		/// </summary>
		internal DhDbAlgObjectRec BoRec;
		internal DhDbKlasseEnum KlasseEnum;
		/// <summary>
		/// Indexed directly by EboNr; stays null until the first VoegToeEbo call, and unfilled
		/// slots stay null, so AantalEbosInEboSet counts filled slots and not the array length.
		/// </summary>
		internal DhDbZkEboRec[] ZkEboRecSet;
		internal ushort AantalEbosInEboSet;
		internal DhDbRelaties.sDhDbR1NElementSet<sDhDbZkUpOrRec> ZkUpOrRecSet;
		/// <summary>
		/// Bit set combined from the M_ flags below; Markeer and OnMarkeer change only the bits
		/// they are given.
		/// </summary>
		internal byte Mark;

		internal const byte M_TEST = 0x01;
		internal const byte M_BOVENORS_ZIJN_GEEVALUEERD = 0x02;

		internal DhDbZkBoRec( DhDbAlgObjectRec BoRec, DhDbKlasseEnum KlasseEnum ) {
			this.BoRec = BoRec;
			this.KlasseEnum = KlasseEnum;
		}

		/// <summary>
		/// OR sets the given bits; OnMarkeer ANDs with the complement, e.g. Mark 0x03 with
		/// OnMarkeer(0x01) leaves 0x02.
		/// </summary>
		internal void Markeer( byte Mark ) { this.Mark |= Mark; }
		internal void OnMarkeer( byte Mask ) { Mark &= ( byte ) ~Mask; }


		/// <summary>
		/// Returns the record for EboNr, creating it when its slot is empty; BestondAl tells the
		/// caller which case happened. EboNr must be below BoRec.GeefAantalEbo(false), because that
		/// count fixes the array length.
		/// </summary>
		internal DhDbZkEboRec VoegToeEbo( ushort EboNr, bool MagAlBestaan, out bool BestondAl ) {
			DhDbZkEboRec NewEboRec;
			// First insert: the array is allocated with one slot per Ebo of the object, so the
			// count starts at 1 for this single filled slot.
			if ( ZkEboRecSet == null ) {
				BestondAl = false;
				var mAantalEboInBotLijn = BoRec.GeefAantalEbo( false );
				ZkEboRecSet = new DhDbZkEboRec[mAantalEboInBotLijn];
				NewEboRec = MaakNewEboRecord( EboNr );
				ZkEboRecSet[EboNr] = NewEboRec;
				AantalEbosInEboSet =1;
				return NewEboRec;
			}
			else {
				// Later inserts: an empty slot gets a new record and raises the filled-slot count
				// by one.
				DhDbZkEboRec CurEboRec = ZkEboRecSet[EboNr];
				if ( CurEboRec == null ) {
					BestondAl = false;
					var NewEboRec0 = MaakNewEboRecord( EboNr );
					ZkEboRecSet[EboNr] = NewEboRec0;
					AantalEbosInEboSet++;
					return NewEboRec0;
				}
				else {
					// A filled slot means a duplicate insert; MagAlBestaan is checked through
					// LogAssert, and then the existing record is returned with BestondAl true.
					DhDbLog.LogAssert( MagAlBestaan, "ZKENCLZBR_VOTO_EXIST" );
					BestondAl = true;
					return CurEboRec;
				}
			}
		}

		/// <summary>
		/// Chooses the record type by class: product-class owners get DhDbZkBedEboRec, all others
		/// the plain DhDbZkEboRec.
		/// </summary>
		private DhDbZkEboRec MaakNewEboRecord( ushort EboNr )
			{
			DhDbZkEboRec NewEboRec;
			if ( KlasseEnum == DhDbKlasseEnum.ProdukttKlasse )
				NewEboRec = new DhDbZkBedEboRec( this, EboNr );
			else
				NewEboRec = new DhDbZkEboRec( this, EboNr );
			return NewEboRec;
			}

		/// <summary>
		/// Shared static instance with no BoRec and class Geen.
		/// </summary>
		internal static DhDbZkBoRec OpbouwZoekenDummyZkBoRec = new DhDbZkBoRec( null,DhDbKlasseEnum.Geen );


		/// <summary>
		/// Writes tab-separated node and edge lines for one object. Example: type label "T",
		/// BoVolgNr 7 and class ProdukttKlasse give the class node "BOT-ProdukttKlasse", the object
		/// node "T-7" and an "Undirected" edge labelled "ProdukttKlasse-T-7" that joins them. Each
		/// line goes to Writeline with its hot flag and the matching hot writer.
		/// </summary>
		internal void MaakZoekDump( int BoVolgNr, bool MaakOokBotKnoop,
									bool ErZijnHotEbos, sDhDbBotVerzameling HotBotSet, HashSet<Guid> HotBoSet,
									DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters ) {
			string s;

			string BoTypeLabel = BoRec.MaakAlgObjTypeStr();

			var mBotKnoopLabel = "BOT-" + KlasseEnum.ToString();

			string BoKnoopLabel= BoTypeLabel + "-" + BoVolgNr.ToString();

			bool BoRecIsHot;


			// The class node line is written only on request. Its hot flag comes from HotBotSet,
			// which is consulted only when ErZijnHotEbos is true.
			if ( MaakOokBotKnoop ) {
				string BotTypeLabelNoSpaces = KlasseEnum.ToString() + "-BOT";
				bool BotIsHot = ErZijnHotEbos && HotBotSet.GetBot( KlasseEnum );

				s = mBotKnoopLabel + "\t" + 
					mBotKnoopLabel + "\t" +
					KlasseEnum.ToString() + "\t" + 
					BotTypeLabelNoSpaces + "\t"	+ 
					"x" + "\t" + 
					mBotKnoopLabel;

				ZoekDumpStreamWriters.Writeline( s, ZoekDumpStreamWriters.SwKnopen, BotIsHot, ZoekDumpStreamWriters.SwHotKnopen );
			}

			// Short-circuit evaluation means HotBoSet is not read when ErZijnHotEbos is false.
			BoRecIsHot = ErZijnHotEbos && HotBoSet.Contains( BoRec.Id );
			string ObjVolgCodeLabel = BoKnoopLabel + "-" + KlasseEnum.ToString();
			string LabelVoorSynoniemen=BoRec.MaakBoLabel(4);
			string ObjectOfzijnType = BoKnoopLabel + "-" + LabelVoorSynoniemen;
			string BoTypeLabelNoSpaces2 = KlasseEnum.ToString() + "-" + BoTypeLabel;

			s = BoKnoopLabel + "\t" + 
				ObjVolgCodeLabel + "\t" +
				KlasseEnum.ToString() + "\t" + 
				BoTypeLabelNoSpaces2	+ "\t" + 
				"x" + "\t" + 
				ObjectOfzijnType;

			ZoekDumpStreamWriters.Writeline( s, ZoekDumpStreamWriters.SwKnopen, BoRecIsHot, ZoekDumpStreamWriters.SwHotKnopen );

			string BotTypeLabelNoSpaces3 = KlasseEnum.ToString() + "-" + BoKnoopLabel;

			// Edge line from the class node to the object node; the same label fills both label
			// columns.
			s = mBotKnoopLabel + "\t" + 
				BoKnoopLabel + "\t" +
				"Undirected" + "\t" + 
				BotTypeLabelNoSpaces3 + "\t" + 
				BotTypeLabelNoSpaces3 + "\t" + 
				"4";

			ZoekDumpStreamWriters.Writeline( s, ZoekDumpStreamWriters.SwTakken, BoRecIsHot, ZoekDumpStreamWriters.SwHotTakken );
		}

	}


	//***********************************************************************************************

	internal class DhDbPropagatieWorkListCursor{

		/// <summary>
		/// Passed to the list manager's constructor as its closed-list flag.
		/// </summary>
		private const bool BotZkEboListIsGesloten=false;
												

		internal AldeRenDubbelLinkedList.AldeRenManagerRec BotZkEboList;

		internal DhDbKlasseEnum CurBotEnum;

	/// <summary>
	/// Seeds the list with StartEbo as its only element by pointing the manager's Next and Prev at
	/// it and setting Count to 1. StartEbo's own links are not touched here. CurBotEnum starts as
	/// the class of StartEbo's owner.
	/// </summary>
	internal DhDbPropagatieWorkListCursor( DhDbZkEboRec StartEbo) {
		BotZkEboList = new AldeRenDubbelLinkedList.AldeRenManagerRec( BotZkEboListIsGesloten) ;
		BotZkEboList.Next = StartEbo;
		BotZkEboList.Prev = StartEbo;
		BotZkEboList.Count=1;
		CurBotEnum = StartEbo.ZkBoRec.KlasseEnum;
	}

}

	//***********************************************************************************************

	internal class DhDbEboDoDiscriminatorRec : iDhDbEboDiscriminatorRec {

		/// <summary>
		/// Positive criteria expect low mark bit 1 and negative ones expect 0; this bit is held in
		/// MarkDiscriminator.
		/// </summary>
		internal bool IsPositiefDoCriterium;
		internal byte PivotDotIndex;
		internal uint MarkDiscriminator;
		internal DhDbEboDoDiscriminatorRec( bool IsPositiefDoCriterium, byte PivotDotIndex ) {
			this.IsPositiefDoCriterium = IsPositiefDoCriterium;
			this.PivotDotIndex = PivotDotIndex;
			if ( IsPositiefDoCriterium ) MarkDiscriminator = 0x01;
			else MarkDiscriminator = 0;
		}

		/// <summary>
		/// Looks up the sub-object of this Ebo at PivotDotIndex and compares bit 0x01 of its Mark.
		/// E.g. Mark 0x05 satisfies a positive criterion (0x01 == 0x01) and fails a negative one.
		/// </summary>
		public bool EboVoldoet( DhDbZkEboRec ZkEboRec ) {
			return ( ZkEboRec.ZkBoRec.BoRec.GeefDoBijEboNrEnBijDotIndex( ZkEboRec.EboNr, PivotDotIndex ).Mark & 0x01u ) == MarkDiscriminator;
		}
	}

	//***********************************************************************************************

	internal class DhDbEboBereikDiscriminatorRec : iDhDbEboDiscriminatorRec {

		/// <summary>
		/// Tests a range rule on a property for each Ebo and counts outcomes for DoeLogging. The
		/// evaluation dictionary and reusable row are the caller's objects, stored by reference,
		/// and the evaluation call uses them.
		/// </summary>
		private DhDbMemDbpManager MemDbpManager;
		private DhBereikRegel BereikCriterium;
		private bool MatchAlsSubString;
		private int SoortDotIndex;
		private DhDbKlasseRec BotRec;
		private DhDbEigenschapBasisInfo EigenschapBasisInfo;
		private Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash;		// key=IAlgObject.Id, val=DhDbEigenschapEvalInfo
		private DhDbAlgObjectRec[] EboDoRecRowREUSE;
		private int Ao2EvalInfoDHashHitCount;
		private int AantWaardeMatches;
		private int AantEbosDieVoldoen;
		private int AantEbosDieNietVoldoen;
		/// <summary>
		/// Field initializers run at construction, so these keep the static call counters as they
		/// were then; DoeLogging subtracts them to report only the calls made since.
		/// </summary>
		private int AantCallsEvalueerReceptVoorEboOud = DhDbMemDbpZoekLib.mAantCallsEvalueerReceptVoorEbo;
		private int AantCallsEvalueerDynBereikVoorEboOud = DhDbMemDbpZoekLib.mAantCallsEvalueerDynBereikVoorEbo;


		internal DhDbEboBereikDiscriminatorRec( DhDbMemDbpManager MemDbpManager, DhDbItemRec ItemRec, DhBereikRegel BereikCriterium, bool MatchAlsSubString, bool ToetsSoortDoOpMarkering,
												DhDbKlasseRec BotRec, Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash, 
												DhDbAlgObjectRec[] EboDoRecRowREUSE ) {
			this.MemDbpManager = MemDbpManager;
			this.BereikCriterium = BereikCriterium;
			this.MatchAlsSubString = MatchAlsSubString;
			this.BotRec = BotRec;
			this.Ao2EvalInfoDHash = Ao2EvalInfoDHash;
			this.EboDoRecRowREUSE = EboDoRecRowREUSE;
			// With the check on, the class must have a SoortDotVoorEigZoeken, and its dot position
			// is used. Otherwise -1 is passed to signal that there is no soort dot.
			if ( ToetsSoortDoOpMarkering ) {
				DhDbLog.LogAssert( BotRec.SoortDotVoorEigZoeken != null, "ZKENCLEBD_CTR_NOSODOT" );
				SoortDotIndex = BotRec.SoortDotVoorEigZoeken.KlasseBasisRec.DotInBotItemIdVolgNr;
			}
			else SoortDotIndex = -1;
			EigenschapBasisInfo = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo( ItemRec, false, false, BotRec );
			DhDbEigenschapEvalInfo.ResetStatistiek();
		}


		/// <summary>
		/// Delegates to the search library. The hit count and value-match count are passed by ref
		/// so the library updates this instance's totals. Each result is then tallied as pass or
		/// fail.
		/// </summary>
		public bool EboVoldoet( DhDbZkEboRec ZkEboRec ) {

			bool Match = DhDbMemDbpZoekLib.EvalueerZoekEigenschapCriteriumVoorEbo( MemDbpManager, ZkEboRec, SoortDotIndex, 
																					 EboDoRecRowREUSE, BotRec, EigenschapBasisInfo, BereikCriterium, MatchAlsSubString,
																					 Ao2EvalInfoDHash, ref Ao2EvalInfoDHashHitCount, ref AantWaardeMatches ) ;	

			if ( Match ) AantEbosDieVoldoen++; else AantEbosDieNietVoldoen++;
			return Match;
		}


		/// <summary>
		/// Reports deltas and tallies. E.g. 30 passes and 70 fails log "van 100 EBOs voldoen 30".
		/// </summary>
		internal void DoeLogging() {
			int AantCallsEvalueerReceptVoorEbo = DhDbMemDbpZoekLib.mAantCallsEvalueerReceptVoorEbo - AantCallsEvalueerReceptVoorEboOud;
			int AantCallsEvalueerDynBereikVoorEbo = DhDbMemDbpZoekLib.mAantCallsEvalueerDynBereikVoorEbo - AantCallsEvalueerDynBereikVoorEboOud;
			int AantX = AantEbosDieVoldoen + AantEbosDieNietVoldoen;
			DhDbLog.LogTrace( "ZKENCLEBD_DOELOG_STATS", DhDbLogSeverity.Information, "BOT " + BotRec.KlasseBasisRec.NaamAfkorting
							+ ": van " + AantX.ToString()
							+ " EBOs voldoen " + AantEbosDieVoldoen.ToString()
							+ " EBOs aan bereik-criterium, caching reuse " + Ao2EvalInfoDHashHitCount.ToString()
							+ " op de " + Ao2EvalInfoDHash.Count.ToString()
							+ ", #Recept=" + AantCallsEvalueerReceptVoorEbo.ToString()
							+ ", #DBereik=" + AantCallsEvalueerDynBereikVoorEbo.ToString()
							+ ", #WaardeMatch=" + AantWaardeMatches.ToString()
							+ ", #B-BereikMatch=" + DhDbEigenschapEvalInfo.AantBereikMatchesBouwkundig.ToString()
							+ ", #C-BereikMatch=" + DhDbEigenschapEvalInfo.AantBereikMatchesCourant.ToString()
							);
		}

	}

	//***********************************************************************************************

	internal class DhDbProductBovenbladEboDiscriminatorRec_OLD : iDhDbEboDiscriminatorRec {
		/// <summary>
		/// Stateless singleton: the private constructor leaves the static instance as the one this
		/// class provides.
		/// </summary>
		private DhDbProductBovenbladEboDiscriminatorRec_OLD() { }
		internal static DhDbProductBovenbladEboDiscriminatorRec_OLD ProductBovenbladEboDiscriminatorRec = new DhDbProductBovenbladEboDiscriminatorRec_OLD();
		public bool EboVoldoet( DhDbZkEboRec ZkEboRec ) {
			// Rejects product-class Ebos and those with mark bit 0x0800. Any non-null owner Ebo
			// above that is not product-class also rejects; null owners are skipped. With bit
			// 0x1000 set, at least one product owner above is required, so an empty BovenFiatSet
			// then fails; without that bit it passes.
			if ( ZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.ProdukttKlasse ) return false;
			if ( ( ZkEboRec.Mark & 0x0800 ) != 0 ) return false;
			bool HeeftBovenProduct = false;						
			for ( int i = 0; i < ZkEboRec.BovenFiatSet.Count; i++ ) {
				var ZkBovenFiat = ( AldeRenZkFiatRec ) ZkEboRec.BovenFiatSet.MemberRow[i];
				var ZkBovenEbo = ( DhDbZkEboRec ) ZkBovenFiat.OwnerBovenEbo.Owner;
				if ( ZkBovenEbo != null ) {
					if ( !( ZkBovenEbo.ZkBoRec.KlasseEnum == DhDbKlasseEnum.ProdukttKlasse ) ) return false; ;
					HeeftBovenProduct = true;
				}
			}
			if ( ( ZkEboRec.Mark & 0x1000 ) != 0 && !HeeftBovenProduct ) return false;
			return true;
		}
	}

	//***********************************************************************************************

	internal class DhDbProductOnderbladEboDiscriminatorRec_OLD : iDhDbEboDiscriminatorRec {
		/// <summary>
		/// Stateless singleton, like the bovenblad variant.
		/// </summary>
		private DhDbProductOnderbladEboDiscriminatorRec_OLD() { }
		internal static DhDbProductOnderbladEboDiscriminatorRec_OLD ProductOnderbladEboDiscriminatorRec = new DhDbProductOnderbladEboDiscriminatorRec_OLD();
		public bool EboVoldoet( DhDbZkEboRec ZkEboRec ) {
			// Rejects product-class Ebos, mark bit 0x0400 and any non-empty OnderFiatSet. With bit
			// 0x1000 set, it also needs some owner Ebo in BovenFiatSet of product class.
			if ( ZkEboRec.ZkBoRec.KlasseEnum == DhDbKlasseEnum.ProdukttKlasse ) return false;
			if ( ( ZkEboRec.Mark & 0x0400 ) != 0 ) return false;
			if ( ZkEboRec.OnderFiatSet.Count != 0 ) return false;
			if ( ( ZkEboRec.Mark & 0x1000 ) != 0 ) {
				bool HeeftOnderProduct = false;
				for ( int i = 0; i < ZkEboRec.BovenFiatSet.Count; i++ ) {
					var ZkBovenFiat = ( AldeRenZkFiatRec ) ZkEboRec.BovenFiatSet.MemberRow[i];
					var ZkBovenEbo = ( DhDbZkEboRec ) ZkBovenFiat.OwnerBovenEbo.Owner;
					if ( ZkBovenEbo != null  && ZkBovenEbo.ZkBoRec.KlasseEnum == DhDbKlasseEnum.ProdukttKlasse ) {
						HeeftOnderProduct = true;
						break;
					}
				}
				if ( !HeeftOnderProduct ) return false;
			}
			return true;
		}
	}

	//***********************************************************************************************


	internal class DhDbEboCursorNlsfbDiscriminatorRec : iDhDbEboCursorDiscriminatorRec {
		/// <summary>
		/// Set to -1 when the class has no such dot; that skips the matching check in EboVoldoet.
		/// </summary>
		internal int KDotIndex = -1;
		internal int GDotIndex = -1;

		internal DhDbEboCursorNlsfbDiscriminatorRec( DhDbKlasseRec BotRec ) {
			if ( BotRec.KenmerkDot != null ) KDotIndex = BotRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
			if ( BotRec.GroepsKenmerkDot != null ) GDotIndex = BotRec.GroepsKenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
		}

		/// <summary>
		/// For each dot in turn, EboCursor gives the member index into that dot's relation set,
		/// which leads to the current sub-object. The first sub-object with a nonzero
		/// NlsfbCodeOorsprong decides the result through its mark bit 0x04, so the K dot takes
		/// precedence over the G dot. If neither decides, the Ebo passes.
		/// </summary>
		public bool EboVoldoet( DhDbAlgObjectRec BoRec, int[] EboCursor ) {
			if ( KDotIndex >= 0 ) {
				var QRelSet = BoRec.DeelobjectItemRelatieRow[KDotIndex].QDeelobjectRelatieMemberSet;
				int DeelobjectIndex = EboCursor[KDotIndex];
				var CurDeelobject = ( DhDbAlgObjectRec ) ( ( DhDbDeelobjectRelatieRec ) QRelSet.MemberRow[DeelobjectIndex] ).QHoortBijDeelobject.QHead.Data;
				if ( ( byte ) CurDeelobject.NlsfbCodeOorsprong != 0 ) return ( CurDeelobject.Mark & 0x04u ) != 0;
			}
			if ( GDotIndex >= 0 ) {
				var QRelSet = BoRec.DeelobjectItemRelatieRow[GDotIndex].QDeelobjectRelatieMemberSet;
				int DeelobjectIndex = EboCursor[GDotIndex];
				var CurDeelobject = ( DhDbAlgObjectRec ) ( ( DhDbDeelobjectRelatieRec ) QRelSet.MemberRow[DeelobjectIndex] ).QHoortBijDeelobject.QHead.Data;
				if ( ( byte ) CurDeelobject.NlsfbCodeOorsprong != 0 ) return ( CurDeelobject.Mark & 0x04u ) != 0;
			}
			return true;		
		}
	}

	//***********************************************************************************************

	internal class DhDbEboNestingInfo {
		internal const string RESULTNIVO_QUATANO_STR = "x";

		/// <summary>
		/// Bit set of the M_ flags below; M_TOP_AND_BOTTOM_EBO tests or sets both end bits at once.
		/// </summary>
		internal byte Mark;

		internal const byte M_TOP_EBO = 0x01;
		internal const byte M_BOTTOM_EBO = 0x02;
		internal const byte M_IN_CURRENT_PAD = 0x04;

		internal const byte M_TOP_AND_BOTTOM_EBO = M_TOP_EBO | M_BOTTOM_EBO;

		internal sbyte DownNivo = -1;  // Nivo wanneer BK aanschuift door de EBODU van EBO ( 0=EBO zelf ) zie ook ZoekResultaatNivo  (1)
		internal sbyte UpNivo = -1;    // Nivo wanneer BK aanschuift door de EBOUP bereik van EBO ( 0=EBO zelf )
			
        internal DhDbEboNestingInfo() { }

		internal void Markeer( byte Mark ) { this.Mark |= Mark; }
		internal void OnMarkeer( byte Mask ) { Mark &= ( byte ) ~Mask; }

		/// <summary>
		/// Shows both levels, -1 included. E.g. DownNivo 2 and UpNivo -1 give "[2--1]".
		/// </summary>
		internal string GeefResultNivoStr() {
			return "[" + DownNivo.ToString() + "-" + UpNivo.ToString() + "]";
		}
	}

	//***********************************************************************************************

	internal class DhDbPlusFilterCache {

		/// <summary>
		/// Four instance dictionaries, each created with capacity 100. The N counters are static,
		/// so they are shared by all caches and Clear does not reset them.
		/// </summary>
		internal Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapEvalInfo> Eig2EvalInfoDHash = new Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapEvalInfo>( 100 );

        internal Dictionary<DhDbEigenschapRec, DhBereikRegel> KfboEig2BereikRegelDHash
                              = new Dictionary<DhDbEigenschapRec, DhBereikRegel> (100);


		internal static uint NMisEig2EvalInfoDHash;
		internal static uint NRaakEig2EvalInfoDHash;

		internal static uint NMisKfboEig2BereikRegelDHash;
		internal static uint NRaakKfboEig2BereikRegelDHash;

		internal Dictionary<sDhDbKfboEigEnDoOfBoEigEvalInfo, DhDbMatchKfboEigOpDoOfBoEig> KfboEigEnDoEig2MatchDHash
							 = new Dictionary<sDhDbKfboEigEnDoOfBoEigEvalInfo, DhDbMatchKfboEigOpDoOfBoEig> (100);

		internal static uint NMisKfboEigEnDoEig2MatchDHash;
		internal static uint NRaakKfboEigEnDoEig2MatchDHash;
		internal static uint NAfwezigKfboEigEnDoEig2MatchDHash;
		internal static uint NAanwezigKfboEigEnDoEig2MatchDHash;


		internal Dictionary<Guid, bool> KfboHeeftFilterendeEigsDHash = new Dictionary<Guid, bool>( 100 );

		internal static uint NMisKfboHeeftFilterendeEigsDHash;
		internal static uint NRaakKfboHeeftFilterendeEigsDHash;


		internal DhDbPlusFilterCache() { }

		/// <summary>
		/// Empties all four dictionaries and leaves the static counters unchanged.
		/// </summary>
		internal void Clear() {
			Eig2EvalInfoDHash.Clear();
			KfboEig2BereikRegelDHash.Clear();
			KfboEigEnDoEig2MatchDHash.Clear();
			KfboHeeftFilterendeEigsDHash.Clear();
		}
	}

	//***********************************************************************************************
}
