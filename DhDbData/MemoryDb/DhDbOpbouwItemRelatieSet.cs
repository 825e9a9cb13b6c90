using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using DorviNo;
using ValleZa;
using DhDbData.Opdrachten;
using DhDbData.Info;

namespace DhDbData.MemoryDb {
	internal class DhDbOpbouwItemRelatieSet {

		// Dit object heeft geen partner, er moeten dus geen wederzijdse verwijzingen tussen deze partners worden georganiseerd.

		// ================================================================
		//   Wederzijdse verwijzingen
		// ================================================================

		internal DhDbMemDbpManager                                  MemDbpManager;

		// ================================================================
		//   Set- en recordgegevens
		// ================================================================

		internal Dictionary<DhDbOpbouwItemRelatieKeyRec, DhDbOpbouwItemRelatieRec> DHash;		// Gebruik Count voor AantalRecords
		private bool                                                               Geinitialiseerd;

		// ================================================================
		//   Statische data
		// ================================================================
		
		// ================================================================
		//   Hulp-objecten
		// ================================================================

		internal DhDbOpbouwItemRelatieKeyRec                OirKeyRecREUSE = new DhDbOpbouwItemRelatieKeyRec();

		// ================================================================
		//   Constructors
		// ================================================================

		internal DhDbOpbouwItemRelatieSet( DhDbMemDbpManager MemDbpManager ) {
			this.MemDbpManager = MemDbpManager;
		}

		// ================================================================
		//   Methoden - Vanuit alg laden / opslaan
		// ================================================================

		internal void LeesTabelInUitSqlServerCe( List<DhDbTabel> DataModelTabellen, AldeRenTijdStatistiek TijdStats, DhDbKluisDatabase DB, SqlCeCommand Command, bool LeesTabellenOnGesorteerdIn, List<DhDbQueueItem> QItemList ) {

			TijdStats.Add("OpbouwItemRelatie", 0);

			bool IsMultiPartitieDb = MemDbpManager.IsMultiPartitieDb;
			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = DB.DbSoort;
			DhDbTabel Tabel = DataModelTabellen[14];
			string FromQryStr = " FROM " + Tabel.Naam + " AS OIR";
			// In a multi-partition db the local table can also hold relations whose object belongs
			// to another partner. The join on the general-object table keeps only rows whose
			// partner id equals this manager's. The same FROM clause serves the COUNT and the row
			// SELECT, so the two stay in agreement.
			if (IsMultiPartitieDb) {			// MultiPartitieDb: in Eigen D(SqlServer)b kunnen ook OIRs liggen die ander object(soort)en hebben. Deze moeten we dus weren.
				DhDbVeld OIRAOIdVeld = Tabel.Velden[2];
				DhDbTabel AlgObjctTabel = DataModelTabellen[0];
				DhDbVeld AOIdVeld = AlgObjctTabel.Velden[1];
				DhDbVeld AODhDbPartnerIdVeld = AlgObjctTabel.Velden[3];
				FromQryStr += ("," + AlgObjctTabel.Naam + " AS AO WHERE AO." + AOIdVeld.Naam + "=OIR." + OIRAOIdVeld.Naam + " AND AO." + AODhDbPartnerIdVeld.Naam + "=" + MemDbpManager.HPidStr);
			}
			// The count is taken first so the dictionary can be sized once, and so the row loop
			// below has an upper bound to check the read against.
			Command.CommandText = "SELECT COUNT(*)" + FromQryStr + ";";
			Command.CommandType = System.Data.CommandType.Text;
			int AantRecs = DB.QueryLeesScalarInt(Command);
			this.Init( AantRecs );

			int TraceStapVlm = DhDbMemDbpManager.BepaalTraceStapVolume(AantRecs);
			int AlzDn = TraceStapVlm;
			int AantRecsCount = 0;

			int FldCount;
			if( IsMultiPartitieDb ) {
				FldCount = 7;
				Command.CommandText = "SELECT OIR.*" + FromQryStr + ";";
				Command.CommandType = System.Data.CommandType.Text;
			} else {
				// Table-direct access returns all columns in table order. The field array
				// therefore has the same width as OIR.* in the joined query.
				FldCount = 7;				// Direct-table-access, dus uiteraard alle velden
				Command.CommandText = Tabel.Naam;
				Command.CommandType = System.Data.CommandType.TableDirect;
			}
			SqlCeResultSet ResultSet = null;
			object[] Flds = new object[FldCount];
			try {
				ResultSet = Command.ExecuteResultSet( 0 );
				for( bool Lezen = ResultSet.Read() ; Lezen ; Lezen = ResultSet.Read() ) {
					AantRecsCount++;
					// Reading stops at the counted number. Any extra row makes AantRecsCount
					// exceed AantRecs, and that is reported after the result set is closed.
					if( AantRecsCount > AantRecs ) {		// SqlCe kan onbekend opofferen, neem aan dat er méér records in de Db zitten dan verwacht kon worden (gelukkig gaat SqlServer niet zo om)
						break;
					}
					ResultSet.GetValues( Flds );
					this.VoegToe( Flds, DbSoort );
					// Progress is logged every TraceStapVlm rows. For example, with a step of 1000
					// the log fires at 1000, 2000 and so on, and once more with the final total.
					if( AantRecsCount == AlzDn ) {
						TijdStats.Add("OpbouwItemRelatie", AantRecsCount);
						AlzDn += TraceStapVlm;
					}
				}
				TijdStats.Add("OpbouwItemRelatie", AantRecsCount);
			} catch( Exception Ex ) {
				throw new DhDbException( "MDBOIRST_LSTABSSC_RESSETERR", DhDbLogSeverity.Major, DbTagDefault + " Inlezen OpbouwItemRelaties faalt", Ex );
			} finally {
				if( ResultSet != null ) {
					ResultSet.Close();
					ResultSet.Dispose();
				}
			}

			// Any mismatch with the count is fatal. Neither a short nor an overlong read is
			// accepted, so the in-memory set never silently differs from the table.
			if( AantRecsCount < AantRecs ) {
				throw new DhDbException( "MDBOIRST_LSTABSSC_RECOP", DhDbLogSeverity.Major, DbTagDefault + " Te weinig OpbouwItemRelatie-records gelezen: " + AantRecsCount + " ipv " + AantRecs, null );
			} else if( AantRecsCount > AantRecs ) {
				throw new DhDbException( "MDBOIRST_LSTABSSC_RECMEER", DhDbLogSeverity.Major, DbTagDefault + " Te veel OpbouwItemRelatie-records gelezen: meer dan " + AantRecs, null );
			}

			// Sorting must come after all rows are loaded, because it rearranges each object's
			// complete relation queue.
			this.SorteerOirsPerAlgObject( LeesTabellenOnGesorteerdIn, QItemList );

			DhDbLog.LogTrace("MDBOIRST_LSTABSSCE_EIND", DhDbLogSeverity.UltraVerbose, DbTagDefault + " Klaar met vullen Memory-Database met OpbouwItemRelatie-records: " + AantRecs );
		}

		/// <summary>
		/// Puts every object's relation queue in order of item id. BinVerwerkVerschilFile relies on
		/// this order for its forward-only merge. When the tables were read already sorted, nothing
		/// is done.
		/// </summary>
		private void SorteerOirsPerAlgObject( bool LeesTabellenOnGesorteerdIn, List<DhDbQueueItem> QItemList ) {
			if( !LeesTabellenOnGesorteerdIn ) {
				// Oir-lists sorteren naar Item.Id
				DhDbAlgObjectTypeRec[] AoTyps = MemDbpManager.AlgObjectTypeSet.Verzameling;
				// Type index 0 is skipped and the walk runs up to and including
				// VERZAMELING_MAX_INDEX.
				for( int IDent = 1 ; IDent <= DhDbAlgObjectTypeSet.VERZAMELING_MAX_INDEX ; IDent++ ) {
					DhDbAlgObjectTypeRec             AoTypRec = AoTyps[IDent];
					if( AoTypRec.KanOpbouwItemRelatiesHebben_Opbouw || AoTypRec.KanOpbouwItemRelatiesHebben_VrijeRelatie ) {
						for( int KallIndex = 0 ; KallIndex < AoTypRec.RelatieAoType2KlasseEnAoType.Length ; KallIndex++ ) {
							DhDbKlasseEnAoTypeRec KallRec = AoTypRec.RelatieAoType2KlasseEnAoType[KallIndex];
							// Only object types that can carry build or free relations are
							// visited. Objects without a relation queue, or with an empty one, are
							// skipped.
							if( KallRec.QOmvatAlgObjecten != null ) {
								for( DhDbQueueItem QAo = KallRec.QOmvatAlgObjecten.Next ; QAo != QAo.QHead ; QAo = QAo.Next ) {
									DhDbQueueItem QOics = ((DhDbAlgObjectRec)QAo.Data).QOmvatOpbouwItemRelaties;
									if( !DhDbQueueItem.IsQHeadNullOfLeeg(QOics) ) {
										// QItemList is a scratch list supplied by the caller and
										// reused for every queue. The queue is copied out, sorted,
										// and relinked in the new order.
										DhDbQueueItem.MaakListUitQueue(QOics,QItemList);
										QItemList.Sort(CompareOirQItemsOpItemId);
										DhDbQueueItem.MaakQueueUitList(QItemList,QOics);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Orders two relations by the id of the item each one belongs to. Each relation has
		/// exactly one item at the head of QHoortBijItem.
		/// </summary>
		private static int CompareOirQItemsOpItemId( DhDbQueueItem QI1, DhDbQueueItem QI2 ) {
			DhDbOpbouwItemRelatieRec OirRec1 = (DhDbOpbouwItemRelatieRec)QI1.Data;
			DhDbOpbouwItemRelatieRec OirRec2 = (DhDbOpbouwItemRelatieRec)QI2.Data;
			DhDbItemRec ItmRec1 = (DhDbItemRec)OirRec1.QHoortBijItem.QHead.Data;		// altijd één Item voor de Oir in QHoortBijItem
			DhDbItemRec ItmRec2 = (DhDbItemRec)OirRec2.QHoortBijItem.QHead.Data;		// altijd één Item voor de Oir in QHoortBijItem
			return ItmRec1.Id.CompareTo(ItmRec2.Id);
		}

		/// <summary>
		/// May only be called once between resets. The capacity is the expected row count, so
		/// loading does not cause the dictionary to grow.
		/// </summary>
		internal void Init( int AantOpbouwItemRelaties ) {
			DhDbLog.LogAssert((!Geinitialiseerd), "MDBOIRST_INIT_ALINIT");									// TRAP	// verwacht dat dit object nog niet geïnitialiseerd geweest is (mag ook met Clear/Sluit eerder geweest zijn)
			this.DHash = new Dictionary<DhDbOpbouwItemRelatieKeyRec,DhDbOpbouwItemRelatieRec>( AantOpbouwItemRelaties );
			this.Geinitialiseerd = true;
		}
		
		/// <summary>
		/// After Reset, Init may be called again. Any call other than Init asserts until then.
		/// </summary>
		internal void Reset() {
			this.DHash = null;																				// laat voorraad-GC opruimen.
			this.Geinitialiseerd = false;
		}

		internal void VoegToe( object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort ) {
			DhDbLog.LogAssert(Geinitialiseerd, "MDBOIRST_VOTO1_NOINIT");										// TRAP	// object moet geïnitialiseerd zijn
			DhDbOpbouwItemRelatieRec OpbItmRelRec = new DhDbOpbouwItemRelatieRec(Velden,MemDbpManager,DbSoort);
			// The record is its own key, so Add throws on a duplicate parent/item pair.
			DHash.Add( OpbItmRelRec, OpbItmRelRec );												// DHash wordt gebruikt als Set: Key=Value
		}

		/// <summary>
		/// The count is always read and every record is always consumed, so the reader stays
		/// aligned with the stream. Records are stored in DHash only when NaarMemDb is set.
		/// </summary>
		internal void BinRead( System.IO.BinaryReader BinR, DhDbAlgObjectRec AoRec, bool NaarMemDb ) {
			DhDbLog.LogAssert(Geinitialiseerd, "MDBOIRST_BINREA_NOINIT");									// TRAP	// object moet geïnitialiseerd zijn
			UInt32 AantRecs = DhDbFiler.BinFileReadAantal(BinR);
			for( UInt32 Vanaf1=0 ; Vanaf1<AantRecs ; Vanaf1++ ) {
				DhDbOpbouwItemRelatieRec OpbItmRelRec = new DhDbOpbouwItemRelatieRec(BinR,AoRec,NaarMemDb,null,MemDbpManager);
				if( NaarMemDb ) {
					DHash.Add( OpbItmRelRec, OpbItmRelRec );										// DHash wordt gebruikt als Set: Key=Value
				}
			}
		}

		// ================================================================
		//   Methoden - Vooraf laden
		// ================================================================

		// ================================================================
		//   Methoden - Muteren
		// ================================================================

		// ------

		internal void VoegToeDoorUser( DhDbOpbouwItemRelatie OpbItmRel ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_VOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser, DbTagMuteer + " VoegToe OpbouwItemRelatie " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId );
			// The trace level is lowered after the first call, so only the first add is traced at
			// the configured level.
			AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;				// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_VOTOUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
				// Handeling zelf
			DhDbOpbouwItemRelatieRec OpbItmRelRec = new DhDbOpbouwItemRelatieRec( OpbItmRel, MemDbpManager );
			DHash.Add( OpbItmRelRec, OpbItmRelRec );												// DHash wordt gebruikt als Set: Key=Value
		}

		/// <summary>
		/// Attaches a child OpbouwRelatie to its parent relation's own queue. The parent relation
		/// must already exist in DHash, and this is asserted rather than thrown.
		/// </summary>
		internal DhDbQueueItem VoegToeOpbouwRelatieRec( AldeRenOpbouwRelatieRec OpbouwRelatieRec ) {
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_VTORR_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec(OpbouwRelatieRec.BovenObjectId,OpbouwRelatieRec.OpbouwItemId);
			DhDbOpbouwItemRelatieRec OpbItmRelRec;
			this.DHash.TryGetValue(Key, out OpbItmRelRec);
			DhDbLog.LogAssert( OpbItmRelRec!=null, "MDBOIRST_VTORR_NOREC" );									// TRAP
			DhDbLog.LogAssert( OpbItmRelRec.QOmvatOpbouwRelaties!=null, "MDBOIRST_VTORR_NOREC2" );				// TRAP
			return OpbItmRelRec.QOmvatOpbouwRelaties.VoegAanQToe(OpbouwRelatieRec);					// Belangrijk: toevoegen op basis van OpbouwItemRelatieRecord: een aparte queue per OpbItmRel voor zijn rel recs
		}

		/// <summary>
		/// Checks an add without changing anything. Besides the unique key, it enforces that the
		/// item is a build or free-relation item, and that the object type accepts that item type.
		/// </summary>
		internal void VerifieerVoegToeDoorUser( DhDbOpbouwItemRelatie OpbItmRel, bool GerelateerdeObjectenMoetenBestaan ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_VVOTOUS_START", AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie VoegToe OpbouwItemRelatie " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId );
			AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.UltraVerbose;			// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd	                                                     , "MDBOIRST_VVOTOUS_NOINIT"  );				// TRAP	// verwacht dat object al geïnitialiseerd is
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec(OpbItmRel.BovenObjectId, OpbItmRel.OpbouwItemId);
				// Verificatie zelf
			if( DHash.ContainsKey(Key) ) {
				throw new DhDbException( "MDBOIRST_VVOTOUS_IDUNIEK", DhDbLogSeverity.Underwater, DbTagMuteer + " Id van toe te voegen OpbouwItemRelatie bestaat al: " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId, null );
			}
			if( GerelateerdeObjectenMoetenBestaan ) {
				DhDbAlgObjectRec AoRec;
				MemDbpManager.AlgObjectSet.DHash.TryGetValue( OpbItmRel.BovenObjectId, out AoRec );
				if( AoRec == null ) {
					throw new DhDbException( "MDBOIRST_VVOTOUS_NOAOBJ", DhDbLogSeverity.Underwater, DbTagMuteer + " AlgObjectId van toe te voegen OpbouwItemRelatie bestaat niet: " + OpbItmRel.BovenObjectId, null );
				}
				DhDbItemRec ItmRec;
				MemDbpManager.ItemSet.DHash.TryGetValue( OpbItmRel.OpbouwItemId, out ItmRec );
				if( ItmRec == null ) {
					throw new DhDbException( "MDBOIRST_VVOTOUS_NOITEM", DhDbLogSeverity.Underwater, DbTagMuteer + " Item van toe te voegen OpbouwItemRelatie bestaat niet: " + OpbItmRel.OpbouwItemId, null );
				}
				if( ItmRec.ItemType!=DhDbItemType.Opbouw && ItmRec.ItemType!=DhDbItemType.VrijeRelatie ) {
					throw new DhDbException( "MDBOIRST_VVOTOUS_ITEMTP", DhDbLogSeverity.Underwater, DbTagMuteer + " Item van toe te voegen OpbouwItemRelatie heeft verkeerd type: " + ItmRec.ItemType, null );
				}
				if( !AoRec.KanOpbouwItemRelatiesHebben(ItmRec.ItemType) ) {
					throw new DhDbException( "MDBOIRST_VVOTOUS_AOBJTP", DhDbLogSeverity.Underwater, DbTagMuteer + " AlgObject van toe te voegen OpbouwItemRelatie van type " + ItmRec.ItemType + " heeft verkeerd type: " + AoRec.AlgObjectType, null );
				}
				// An item-container object can represent an item only when the item has no
				// container relation yet, so each item has at most one.
				if( AoRec.AlgObjectType==DhDbAlgObjectType.ItemContainerBouwobject || AoRec.AlgObjectType==DhDbAlgObjectType.ItemContainerDeelobject ) {
					if( ItmRec.ItemContainerOpbouwItemRelatie!=null ) {
						throw new DhDbException( "MDBOIRST_VVOTOUS_ITHASIC", DhDbLogSeverity.Underwater, DbTagMuteer + " Item van toe te voegen OpbouwItemRelatie hoort al bij een ItemContainer: " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId, null );
					}
				} else {									// is Opm en deze nieuwe OIR gaat niet een IC representeren
					if( ItmRec.ItemContainerOpbouwItemRelatie==null ) {
						string TraceBoodschap = DbTagMuteer + " Er bestaat nog geen IC-OpbouwItemRelatie voor OpbouwItemRelatie " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId + " bij het betrokken Item " + ItmRec.MaakItemStr();
						if( DhDbDataManager.COULANT_MODUS ) {
							DhDbLog.LogError("MDBOIRST_VVOTOUS_ICEIGAFW1", DhDbLogSeverity.Error, TraceBoodschap );
						} else {
							throw new DhDbException( "MDBOIRST_VVOTOUS_ICEIGAFW2", DhDbLogSeverity.Error, TraceBoodschap, null );
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns the record that VerwijderDoorUser should remove. When related objects may still
		/// exist, the child-relation and container checks are skipped.
		/// </summary>
		internal DhDbOpbouwItemRelatieRec VerifieerVerwijderDoorUser( Guid BovenObjectId, Guid OpbouwItemId, bool GerelateerdeObjectenMogenNogBestaan ) {
			string OirIdTag = BovenObjectId.ToString() + "|" + OpbouwItemId.ToString();
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_VVERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie Verwijder OpbouwItemRelatie " + OirIdTag );
			AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.UltraVerbose;		// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_VVERWUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec( BovenObjectId, OpbouwItemId );
			DhDbOpbouwItemRelatieRec OpbItmRelRec;
			DHash.TryGetValue( Key, out OpbItmRelRec );
				// Verificatie zelf
			if( OpbItmRelRec==null ) {
				throw new DhDbException( "MDBOIRST_VVERWUS_NOTEXIST", DhDbLogSeverity.Minor, DbTagMuteer + " Te verwijderen OpbouwItemRelatie bestaat niet: " + OirIdTag, null );
			}
			if( !GerelateerdeObjectenMogenNogBestaan ) {
				if( !OpbItmRelRec.QOmvatOpbouwRelaties.IsQHeadLeeg() ) {
					throw new DhDbException( "MDBOIRST_VVERWUS_HASOPBREL", DhDbLogSeverity.Underwater, DbTagMuteer + " OpbouwItemRelatie " + BovenObjectId + "|" + OpbouwItemId + " heeft nog OpbouwRelaties", null );
				}
				DhDbItemRec ItmRec = (DhDbItemRec)OpbItmRelRec.QHoortBijItem.QHead.Data;
				// Bij IC verwijderen: andere (O)Oirs kunnen nog bestaan, mits deze omvat worden door een ItemContainerObject (dan zijn deze namelijk bijzaak!)
				// Dit is een flink omweg van de eenvoudige test of een Item nog niet Omvat-object in zijn QOmvatObjecten-queue heeft staan. Maar dit is de enige mogelijkheid omdat
				// een IC-AoRec nog diens Oics heeft staan in hun QOmvatOpbouwItemRelaties. Wij moeten hier dan ook daarop toetsen, na er voor gezorgd te hebben dat er ook maar één
				// omvatende Oic kan zijn.
				if( ItmRec.ItemContainerOpbouwItemRelatie==OpbItmRelRec ) {
					if( !DhDbQueueItem.HeeftQueuePrecies1Item(ItmRec.QOmvatObjecten) ) {
						DhDbLog.LogAssert( !DhDbQueueItem.IsQHeadNullOfLeeg(ItmRec.QOmvatObjecten), "MDBOIRST_VVERWUS_ITMNOOIRS" );		// alleen item-container-aoRecs hebben een IC-OIRec, die zitten ook in de Oic-queue van het bijbehorende Item
						string TraceBoodschap = DbTagMuteer + " Naast IC-OpbouwItemRelatie " + BovenObjectId + "|" + OpbouwItemId + " bestaan nog gewone OpbouwItemRelaties bij het betrokken Item " + ItmRec.MaakItemStr();
						if( DhDbDataManager.COULANT_MODUS ) {
							DhDbLog.LogError("MDBOIRST_VVERWUS_ICOIRUSD1", DhDbLogSeverity.Error, TraceBoodschap );
						} else {
							throw new DhDbException( "MDBOIRST_VVERWUS_ICOIRUSD2", DhDbLogSeverity.Error, TraceBoodschap, null );
						}
					}
				}
			}
			return OpbItmRelRec;
		}
		internal void VerwijderDoorUser( DhDbOpbouwItemRelatieRec OpbItmRelRec ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_VERWUS_START", AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser, DbTagMuteer + " Verwijder OpbouwItemRelatie " + OpbItmRelRec.BovenObjectId + "|" + OpbItmRelRec.OpbouwItemId );
			AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;			// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_VERWUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
				// Handeling zelf
			OpbItmRelRec.Verwijder();
			DHash.Remove( OpbItmRelRec );	// Key aan de hand van record
		}

		// ------

		internal DhDbOpbouwItemRelatieRec VerifieerWijzigDoorUser( DhDbOpbouwItemRelatie OpbItmRel ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_VWIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser, DbTagMuteer + " Verificatie Wijzig OpbouwItemRelatie " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId );
			AldeRenOpdrachtWijzig.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.UltraVerbose;			// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_VWIJZUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec(OpbItmRel.BovenObjectId, OpbItmRel.OpbouwItemId);
			DhDbOpbouwItemRelatieRec OpbItmRelRec;
			DHash.TryGetValue(Key, out OpbItmRelRec);
				// Verificatie zelf
			if( OpbItmRelRec==null ) {
				throw new DhDbException( "MDBOIRST_VWIJZUS_NOTEXIST", DhDbLogSeverity.Underwater, DbTagMuteer + " OpbouwItemRelatie " + OpbItmRel.BovenObjectId + "|" + OpbItmRel.OpbouwItemId + " bestaat niet", null );
			}
			return OpbItmRelRec;
		}

		internal void WijzigDoorUser( DhDbOpbouwItemRelatieRec OpbItmRelRec, DhDbOpbouwItemRelatie OpbItmRel ) {

				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_WIJZUS_START", AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser, DbTagMuteer + " Wijzig OpbouwItemRelatie " + OpbItmRelRec.BovenObjectId + "|" + OpbItmRelRec.OpbouwItemId );
			AldeRenOpdrachtWijzig.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;					// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_WIJZUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
			DhDbLog.LogAssert( OpbItmRelRec!=null, "MDBOIRST_WIJZUS_NULL" );										// TRAP	// verwacht dat OpbItmRelRec niet null is
				// Handeling zelf
			OpbItmRelRec.Wijzig( OpbItmRel );
		}

		// ------

		internal DhDbLocatieInfo BestaatDoorUser( Guid BovenObjectId, Guid OpbouwItemId ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_BESTUS_START", DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser, DbTagLees + " Bestaat OpbouwItemRelatie " + BovenObjectId + "|" + OpbouwItemId );
			DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;					// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_BESTUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
				// Handeling zelf
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec( BovenObjectId, OpbouwItemId );
			// This set has only the default level, so the alternative level is always reported as
			// absent.
			return new DhDbLocatieInfo { InDefaultNivo=DHash.ContainsKey(Key), InAlternatiefNivo=DhDbInDbNivo.False };
		}

		// ------

		internal DhDbInfoOpbouwItemRelatie LeesDoorUser( Guid BovenObjectId, Guid OpbouwItemId ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_LEESUS_START", AldeRenOpdrachtLees.TraceLevelMemDbDoorUser, DbTagLees + " Lees OpbouwItemRelatie " + BovenObjectId + "|" + OpbouwItemId );
			AldeRenOpdrachtLees.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;					// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_LEESUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
				// Handeling zelf
			DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec(BovenObjectId,OpbouwItemId);
			DhDbOpbouwItemRelatieRec OpbItmRelRec;
			DHash.TryGetValue(Key,out OpbItmRelRec);
			if( OpbItmRelRec==null ) {
				return null;
			} else {
				return OpbItmRelRec2InfoOpbItmRel(OpbItmRelRec);
			}
		}

		/// <summary>
		/// ItemSpec may be a Guid (one item, or the wildcard), a DhDbItemType, or
		/// DhDbItemTypeFlags. BovenObjectId may be the wildcard, meaning all objects. Any other
		/// ItemSpec type only raises an assert, and the result then depends on the flags still
		/// being false.
		/// </summary>
		internal List<DhDbInfoOpbouwItemRelatie> LeesLijstDoorUser( Guid BovenObjectId, object ItemSpec ) {
				// Handeling ivm opzoeken
			DhDbLog.LogTrace("MDBOIRST_LELYUS_START", AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser, DbTagLees + " LeesLijst OpbouwItemRelatie: par=" + BovenObjectId + "|[" + ItemSpec + "]" );
			AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.UltraVerbose;				// éénmalig trace
			DhDbLog.LogAssert( Geinitialiseerd, "MDBOIRST_LELYUS_NOINIT" );										// TRAP	// verwacht dat object al geïnitialiseerd is
				// Handeling zelf
			Guid               ItemSpecGuid  = Guid.Empty;						// alle DhDbItems, maar vanuit één DhDbAlgObject
			DhDbItemType       ItemSpecType  = DhDbItemType.Onbepaald;			// alle DhDbItems (van specifiek type), in alle DhDbAlgObjects
			DhDbItemTypeFlags  ItemSpecFlags = DhDbItemTypeFlags.Onbepaald;		// alle DhDbItems (van diverse typen), in alle DhDbAlgObjects
			bool               ItemIsSpecifiek     = false;						// maakt uit bij BovenObject-een-of-alle
			bool               ItemIsWildcard      = false;						// maakt uit bij BovenObject-een-of-alle
			bool               ItemIsItemType      = false;						// maakt uit bij BovenObject-een-of-alle
			if( ItemSpec is Guid ) {										// specifiek item
				ItemSpecGuid = (Guid)ItemSpec;
				if( ItemSpecGuid == DhDbDataManager.WildCardGuid ) {									// "*"  =  alle items in alle DhDbAlgObjects
					ItemIsWildcard = true;
				} else {																				// specifiek Item
					ItemIsSpecifiek = true;
				}
			} else if( ItemSpec is DhDbItemType ) {							// één item-type
				ItemSpecType = (DhDbItemType)ItemSpec;
				if( ItemSpecType == DhDbItemType.Onbepaald ) {					// opbouw- en vrije relaties
					ItemIsWildcard = true;
				} else {														// welk itemtype dan ook, maar slechts één
					DhDbLog.LogAssert( ItemSpecType==DhDbItemType.Opbouw || ItemSpecType==DhDbItemType.VrijeRelatie, "MDBOIRST_LELYUS_ITMTP" );		// Opm en Vrije-relatie zijn alleen relevant m.b.t. OIR's
					ItemIsItemType = true;
				}
			} else if( ItemSpec is DhDbItemTypeFlags ) {													// wildcard, evt met restrictie
				ItemSpecFlags = (DhDbItemTypeFlags)ItemSpec;
				if( ItemSpecFlags == DhDbItemTypeFlags.Onbepaald ) {											// alle item-types
					ItemIsWildcard = true;
				} else {
					// Flags other than Opbouw and VrijeRelatie cannot occur on a relation, so they
					// are masked off. When both remain, the request is the same as a wildcard.
					ItemSpecFlags &= (DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie);				// Opm en Vrije-relatie zijn alleen relevant m.b.t. OIR's, de rest is gewoon niet aanwezig
					DhDbLog.LogAssert( ItemSpecFlags!=DhDbItemTypeFlags.Onbepaald, "MDBOIRST_LELYUS_ITMTPFL" );		// er moet wat over blijven
					if( ItemSpecFlags == (DhDbItemTypeFlags.Opbouw | DhDbItemTypeFlags.VrijeRelatie) ) {		// alle item-types behorend bij relevante OIR's
						ItemIsWildcard = true;
					}
				}
			} else {
				DhDbLog.LogAssert( false, "MDBOIRST_LELYUS_ITMSPCTP" );										// bad spec
			}
			List<DhDbInfoOpbouwItemRelatie> InfoRecordList;
			if( BovenObjectId == DhDbDataManager.WildCardGuid ) {											// mag over alle AlgObjects worden gelezen
				if( !ItemIsSpecifiek ) {																	// dus ItemIsItemType ||	ItemIsWildcard
					if( ItemIsWildcard ) {																		// alle OIRs
						InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>(this.DHash.Count);
						foreach( KeyValuePair<DhDbOpbouwItemRelatieKeyRec,DhDbOpbouwItemRelatieRec> KeyValue in this.DHash ) {
							DhDbInfoOpbouwItemRelatie InfoOiRec = OpbItmRelRec2InfoOpbItmRel(KeyValue.Value);
							InfoRecordList.Add( InfoOiRec );
						}
					} else if( ItemIsItemType ) {																// OIRs behorend bij items van één bepaald itemtype
						InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>();							// hier weten we van tevoren geen aantallen: gewoon lijst
						LeesLijstVoorItemType( MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)ItemSpecType], InfoRecordList );
					} else {																					// OIRs behorend bij items van bepaalde itemtypen
						InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>();							// hier weten we van tevoren geen aantallen: gewoon lijst
						DhDbItemType ItemTypeActueelIter = DhDbItemType.Opbouw;
						// The shift by 3 lines bit 0 up with DhDbItemType.Opbouw, and each further
						// bit with the next item type. For example, a value of 8 shifted right by
						// 3 gives 1, which selects only Opbouw.
						int ItemSpecFlagsShifted = ((int)ItemSpecFlags)>>3;													// Overslaan voor opm, vr, en it
						do {
							if( (ItemSpecFlagsShifted&1) != 0 ) {
								LeesLijstVoorItemType( MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)ItemTypeActueelIter], InfoRecordList );
							}
							ItemSpecFlagsShifted >>= 1;
							ItemTypeActueelIter++;
						} while( ItemSpecFlagsShifted!=0 );
					}
				} else {			// dus !ItemIsWildcard: ItemIsSpecifiek
					InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>();								// hier weten we van tevoren geen aantallen: gewoon lijst
					// A specific item that is unknown or not a relation type gives an empty list,
					// not an error.
					MemDbpManager.ItemSet.DHash.TryGetValue( ItemSpecGuid, out DhDbItemRec ItemRec );
					if( ItemRec != null && (ItemRec.ItemType==DhDbItemType.Opbouw || ItemRec.ItemType==DhDbItemType.VrijeRelatie) ) {		// OIRs behorend bij één specifiek item
						LeesLijstVoorItemRec( ItemRec, InfoRecordList );
					}
				}
			} else {																									// beperkt tot één AlgObject
				if( !ItemIsSpecifiek ) {																		// dus ItemIsItemType ||	ItemIsWildcard
					InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>();								// hier weten we van tevoren geen aantallen: gewoon lijst
					MemDbpManager.AlgObjectSet.DHash.TryGetValue( BovenObjectId, out DhDbAlgObjectRec AlgObjectRec );
					if( AlgObjectRec != null && AlgObjectRec.QOmvatOpbouwItemRelaties != null ) {
						for( DhDbQueueItem QOirIter=AlgObjectRec.QOmvatOpbouwItemRelaties.Next ; QOirIter != QOirIter.QHead ; QOirIter=QOirIter.Next ) {
							DhDbOpbouwItemRelatieRec OpbItmRelRec = (DhDbOpbouwItemRelatieRec)QOirIter.Data;
							bool Toevoegen = false;
							if( ItemIsWildcard ) {															// OIRs van alle items (en itemypen) van dit AlgObject
								Toevoegen = true;
							} else {
								DhDbItemRec ItmRec = (DhDbItemRec)OpbItmRelRec.QHoortBijItem.QHead.Data;	// altijd één Item voor de Oir in QHoortBijItem
								if( ItemIsItemType ) {	// => !ItemIsWildcard
									Toevoegen = ((ItmRec.ItemType == ItemSpecType));
								} else {
									Toevoegen = (DorviNo.AldeRenFlagsEnumTools.FlatEnumInFlagsEnum((int)ItmRec.ItemType, 1, (int)ItemSpecFlags));
								}
							}
							if( Toevoegen ) {
								DhDbInfoOpbouwItemRelatie InfoOiRec = OpbItmRelRec2InfoOpbItmRel(OpbItmRelRec);
								InfoRecordList.Add( InfoOiRec );
							}
						}
					}
				} else {			// dus !ItemIsWildcard: ItemIsSpecifiek
					// A specific object and a specific item form the full key, so at most one
					// match is possible.
					InfoRecordList = new List<DhDbInfoOpbouwItemRelatie>(1);							// maximaal 1; lijst
					DhDbOpbouwItemRelatieKeyRec Key = new DhDbOpbouwItemRelatieKeyRec(BovenObjectId, ItemSpecGuid);
					DhDbOpbouwItemRelatieRec OpbItmRelRec;
					DHash.TryGetValue( Key, out OpbItmRelRec );
					if( OpbItmRelRec != null ) {												// OIR van bepaald item van dit AlgObject
						DhDbInfoOpbouwItemRelatie InfoOiRec = OpbItmRelRec2InfoOpbItmRel(OpbItmRelRec);
						InfoRecordList.Add( InfoOiRec );
					}
				}
			}
			return InfoRecordList;
		}

		private static void LeesLijstVoorItemType( DhDbItemTypeRec ItemTyp, List<DhDbInfoOpbouwItemRelatie> InfoRecordList ) {
			for( DhDbQueueItem QItemIter=ItemTyp.QOmvatItems.Next ; QItemIter != QItemIter.QHead ; QItemIter=QItemIter.Next ) {
				LeesLijstVoorItemRec( (DhDbItemRec)QItemIter.Data, InfoRecordList );
			}
		}
		/// <summary>
		/// Lists every relation found in the item's QOmvatObjecten queue.
		/// </summary>
		private static void LeesLijstVoorItemRec( DhDbItemRec ItemRec, List<DhDbInfoOpbouwItemRelatie> InfoRecordList ) {
			for( DhDbQueueItem QOirIter=ItemRec.QOmvatObjecten.Next ; QOirIter != QOirIter.QHead ; QOirIter=QOirIter.Next ) {
				DhDbInfoOpbouwItemRelatie InfoOiRec = DhDbOpbouwItemRelatieSet.OpbItmRelRec2InfoOpbItmRel( (DhDbOpbouwItemRelatieRec)QOirIter.Data );
				InfoRecordList.Add( InfoOiRec );
			}
		}

		/// <summary>
		/// Builds a new public record on every call, so callers get copies and changing them does
		/// not alter the set.
		/// </summary>
		private static DhDbInfoOpbouwItemRelatie OpbItmRelRec2InfoOpbItmRel( DhDbOpbouwItemRelatieRec OpbItmRelRec ) {
			DhDbOpbouwItemRelatie OpbItmRel = new DhDbOpbouwItemRelatie(OpbItmRelRec.BovenObjectId,OpbItmRelRec.OpbouwItemId,OpbItmRelRec.PresentatieVolgnummer, OpbItmRelRec.OirVlaggen);
			DhDbInfoOpbouwItemRelatie InfoOiRec = new DhDbInfoOpbouwItemRelatie();
			InfoOiRec.Record = OpbItmRel;
			InfoOiRec.LocatieInfo = new DhDbLocatieInfo();
			InfoOiRec.LocatieInfo.InDefaultNivo = true;
			InfoOiRec.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return InfoOiRec;
		}

		// ------

		// ================================================================
		//   Methoden - Bewaren en Opruimen op verlaten van de Applicatie voor Sluiten
		// ================================================================



		// ================================================================
		//   Methoden - SCRATCH-uitwisseling (beperkt tot partitie-db's)
		// ================================================================

		private static bool DeltaFileRecTabelIsFamilie( DhDbBinDeltaFileRecordKop DFileRecKop ) {
			return( DFileRecKop.Tabel==DhDbMemDbpTabellen.OpbouwItemRelatie || DFileRecKop.Tabel==DhDbMemDbpTabellen.OpbouwRelatie );
		}

		/// <summary>
		/// Merges one object's run of delta-file records into its relation queue in a single sorted
		/// pass. The queue must already be ordered by item id and the records must arrive in the
		/// same order, because the walk only moves forward. The loop keeps going while the current
		/// header belongs to this table family and to this mother object, so the first foreign
		/// header ends the merge and is left for the next reader.
		/// </summary>
		internal void BinVerwerkVerschilFile( System.IO.BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbAlgObjectRec MoederAlgObject ) {
			bool VerwerkenDezeFile = (DeltaFileRecTabelIsFamilie(DFileRecKop) && DFileRecKop.AlgObjectId1==MoederAlgObject.Id);
			if( !VerwerkenDezeFile ) {
				return;
			}
			DhDbQueueItem QFirst = MoederAlgObject.QOmvatOpbouwItemRelaties;
			if( QFirst == null ) {
				QFirst = DhDbQueueItem.MaakQHead(MoederAlgObject);
				MoederAlgObject.QOmvatOpbouwItemRelaties = QFirst;
			}
			DhDbQueueItem QActueel = QFirst.Next;
			DhDbOpbouwItemRelatieRec OpbItmRelRec = null;
			// Each pass either advances the queue cursor or consumes the delta record. Every
			// branch that consumes one reads the next header, so the loop always makes progress.
			do {
				bool SchuifNaarNext = false;
				bool NieuwItemRelatieNodig = false;
				bool DeltaFileRecVerdwenen = false;
				// OpbItmRelRec caches the record under QActueel. It is reset to null whenever the
				// cursor moves, so a stale record is never compared against the next header.
				if( OpbItmRelRec==null && QActueel!=QFirst ) {
					OpbItmRelRec = (DhDbOpbouwItemRelatieRec)QActueel.Data;
				}
				if( OpbItmRelRec != null ) {
					int Vergelijking = OpbItmRelRec.OpbouwItemId.CompareTo( DFileRecKop.ItemId1 );
					// The queue item sorts before the delta item, so this relation is untouched
					// and the cursor moves past it.
					if( Vergelijking < 0 ) {													// Kan verwerkt worden, maar betreft niet deze miveau-record
						SchuifNaarNext = true;
					} else if( Vergelijking > 0 ) {												// Exact gelijk niveau-ID maar een item dat we nog niet in onze list hebben staan: er moet een IR bij
						NieuwItemRelatieNodig = true;
					} else {																	// dit OIRRec bestaat in beide situaties en we moeten actie ondernemen
						// Gelijke MiveauId's						=> Verdere verwerking per Actie-type
						if( DFileRecKop.Tabel==DhDbMemDbpTabellen.OpbouwItemRelatie && DFileRecKop.Actie==DhDbBinFileActie.Verwijder ) {
							// The unlink returns the next item, so the cursor stays valid. This
							// removes the entry from the object's queue only and does not touch
							// DHash.
							QActueel = QActueel.VerwijderUitQEnStapVerder();
							OpbItmRelRec = null;
							DFileRecKop.Read( BinR );
							DeltaFileRecVerdwenen = true;
						} else {
							OpbItmRelRec.BinVerwerkVerschilFile( BinR, DFileRecKop );
							OpbItmRelRec = null;
							QActueel = QActueel.Next;
							DeltaFileRecVerdwenen = true;
						}
					}
				} else {																		// Geen OIRRecord of geen lijst-del meer => er moet een IR bij
					NieuwItemRelatieNodig = true;
				}
				if( SchuifNaarNext ) {												// altijd tenminste 1 element in de queue: QFirst. Dus dit kan wel.
					OpbItmRelRec = null;
					QActueel = QActueel.Next;
				} else if( NieuwItemRelatieNodig ) {
					// Inserting is only valid for an add on the relation table. A delete or change
					// for an unknown relation reaching this point means the queue and the delta
					// file disagree.
					DhDbLog.LogAssert( DFileRecKop.Tabel==DhDbMemDbpTabellen.OpbouwItemRelatie, "MDBOIRST_BINVVF_TABERR" );
					DhDbLog.LogAssert( DFileRecKop.Actie==DhDbBinFileActie.VoegToe        , "MDBOIRST_BINVVF_ACTERR" );
					// The new record is linked into the object's queue but not added to DHash. The
					// null and false arguments match how BinRead builds records that are not kept
					// in the memory db.
					DhDbOpbouwItemRelatieRec NieuwOpbItmRelRec = new DhDbOpbouwItemRelatieRec(BinR,null,false,DFileRecKop,MemDbpManager);
					NieuwOpbItmRelRec.QHoortBijBovenObject = QActueel.VoegAanQToeVlakVoor(NieuwOpbItmRelRec);
					DFileRecKop.Read( BinR );
					DeltaFileRecVerdwenen = true;
				}
				if( DeltaFileRecVerdwenen ) {														// Alle gevallen waar de DeltaFileRec verwerkt is
					VerwerkenDezeFile = (DeltaFileRecTabelIsFamilie(DFileRecKop) && DFileRecKop.AlgObjectId1==MoederAlgObject.Id);
				}
			} while( VerwerkenDezeFile );
			// A head with no members is put back to null, so that other code's null checks on
			// QOmvatOpbouwItemRelaties keep meaning "no relations". The head created at the start
			// is then dropped again when nothing was added.
			if( QFirst.IsQHeadLeeg() ) {
				MoederAlgObject.QOmvatOpbouwItemRelaties = null;
			}
		}

		// ================================================================
		//   Methoden - SCRATCH-Marks
		// ================================================================

		internal int OnMarkeerAlleOpbouwItemRelatiesEnTel() {
			// When marks are a dummy on the record, all mark operations report zero and change
			// nothing.
			if( DhDbOpbouwItemRelatieRec.MARK_IN_OIRREC_IS_DUMMY ) {
				return 0;
			}
			int AantMarkers = 0;
			foreach( KeyValuePair<DhDbOpbouwItemRelatieKeyRec,DhDbOpbouwItemRelatieRec> KeyValue in this.DHash ) {
				DhDbOpbouwItemRelatieRec OpbItmRelRec = KeyValue.Value;
				// Counts the marked relations and clears them in the same pass.
				if( OpbItmRelRec.Mark!=0 ) {
					AantMarkers++;
					OpbItmRelRec.Mark=0;
				}
			}
			return AantMarkers;
		}
		internal void OnMarkeerAlleOpbouwItemRelaties() {
			if( DhDbOpbouwItemRelatieRec.MARK_IN_OIRREC_IS_DUMMY ) {
				return;
			}
			foreach( KeyValuePair<DhDbOpbouwItemRelatieKeyRec,DhDbOpbouwItemRelatieRec> KeyValue in this.DHash ) {
				DhDbOpbouwItemRelatieRec OpbItmRelRec = KeyValue.Value;
				OpbItmRelRec.Mark=0;
			}
		}
		internal UInt16 GeefMarkeringenAlleOpbouwItemRelaties() {
			if( DhDbOpbouwItemRelatieRec.MARK_IN_OIRREC_IS_DUMMY ) {
				return 0;
			}
			UInt16 Markers = 0;
			foreach( KeyValuePair<DhDbOpbouwItemRelatieKeyRec,DhDbOpbouwItemRelatieRec> KeyValue in this.DHash ) {
				DhDbOpbouwItemRelatieRec OpbItmRelRec = KeyValue.Value;
				// The result is the OR of all marks, so it is zero only when no relation is
				// marked.
				Markers |= OpbItmRelRec.Mark;
			}
			return Markers;
		}

		// ================================================================
		//   Eigenschappen (virtual)
		// ================================================================

		string DbTagDefault { get { return this.MemDbpManager.DBPartitie.KluisObjectNrTagDefault; } }
		string DbTagLees    { get { return this.MemDbpManager.DBPartitie.KluisObjectNrTagDbLees;  } }
		string DbTagMuteer  { get { return this.MemDbpManager.DBPartitie.KluisObjectNrTagDbMuteer; } }		// Ten behoeve van Trace-handelingen
	}
}
