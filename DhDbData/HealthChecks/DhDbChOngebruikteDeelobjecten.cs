/*
 * Finds deelobjects (DOs) in the in-memory database that no bouwobject uses, counts and logs them,
 * and can remove them from the physical database. Leaf DOs with no relations and no tree children
 * form level 0. Each following level adds relation-free tree parents whose children are all
 * already unused, so every level sits one step higher in the tree. The level lists, the Hashtable
 * of all unused DOs and the error counter then drive optional sorted reporting and an SQL query
 * that recomputes the level sets in the database. Level by level, the method compares those sets,
 * checks they can be deleted and, when deletion is enabled, deletes them. A final query verifies
 * the result.
 */
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;

namespace DhDbData.HealthChecks
{
    // Part of DhDbOpdrachtHealthCheck
    class DhDbChOngebruikteDeelobjecten
    {
        /// <summary>
        /// Owning health check; the method reaches the in-memory partition, class set, object-type
        /// set and object hash through its MemDbpManager.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;
        /// <summary>
        /// Maximum length of each id string built by MaakAoIdVerzamelingList; the ids of one level
        /// are split over as many strings as this limit needs.
        /// </summary>
        const int MaxStringLengteVoorAoIdVerzameling = 2500;

        /// <summary>
        /// Keeps the owning health check for use by CheckOngebruikteDeelobjecten.
        /// </summary>
        internal DhDbChOngebruikteDeelobjecten( DhDbOpdrachtHealthCheck HC )
        {
            this.HC= HC;
        }

        // Verzamelt ongebruikte deelobjecten en geeft fouten wanneer ongebruikte deelobjecten gevonden worden,
        // verwijderd ongebruikt deelobjecten met een optie.
        internal void CheckOngebruikteDeelobjecten( string HcNaam, DhDbKluisDatabase DB, DbCommand Command, ref bool ForceerCrash,
            ref int AantError, ref string ExtraLogInfo, ref string ExtraErrorInfo )
        {
            bool CheckIsBinFile = DB.IsBinFile; // link naar BinFile impliceert geen fysieke DB check

            // Only a real database gets SQL queries later, so only then must stale parameters be
            // cleared from the shared command.
            if ( ! CheckIsBinFile )
                Command.Parameters.Clear();

            // mits true: rapporteer elk ongebruikt DO al tijdens het verzamelen
            bool IsInDetailRapportageMet = false;
            // mits true: geef extra/warning rapportage voor ongebruikte DO's
            // en/of DO's die slechts door SubObject-BOs en/of Archief-BOs genoemd worden
            bool IsInRapportageMet = DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_RAPPORTAGE; 
            // Deleting is refused with an exception for a BinFile or a temporary copy, and the
            // database-version check runs first. A later step can still switch deleting off when
            // unused BEDNM DOs exist.
            bool IsInVerwijderenMet = DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN;  
            if ( IsInVerwijderenMet )
            {
                if ( CheckIsBinFile )
                    throw new DhDbException( "CHONGDOS_CHONGBDO_KILBLMAGBNF", (DhDbLogSeverity) 6,
                        "Mag ongebruikte deelobjecten niet verwijderen als Database is BinFile" );

                // Called before any deletion; this method treats any refusal as that call's own
                // concern and does not catch it.
                HC.MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();
                if ( DB.IsConnectieNaarTijdelijkDb )
                    throw new DhDbException( "CHONGDOS_CHONGBDO_KILBLMAGKOP", (DhDbLogSeverity) 6,
                        "Mag ongebruikte deelobjecten niet verwijderen uit kopie van echte Database" );
            }

            // Counts every unused DO at every level, whether or not it counts as an error.
            int AantOnGebrDOs = 0; // = aantal ongebruikte DOs
            // Subtracted from AantError later, so that unused-DO errors alone do not count as a
            // reason to stop deleting.
            int AantOnGebrDOsMetFout = 0; // = aantal ongebruikte BEDNM-DOs die als fout tellen
            // Any nonzero value switches deleting off after collection.
            int AantOnGebrBEDNMDOs = 0;
            // Id of the class at index 30 of the class set; an object whose KlasseId equals it is
            // counted as BEDNM.
            Guid IdKlasseBEDNM = HC.MemDbpManager.KlasseSet.Verzameling[ 30 ].KlasseBasisRec.Id;
            string CommandText = null;
            // Maps id to record for every unused DO found so far. The parent-level pass tests
            // children against it, and reporting sorts its values.
            Hashtable AoSet = new Hashtable();

            // One list of ids per level: index 0 holds childless leaves, index n holds the parents
            // that became unused at pass n.
            List<List<Guid>> AoLevelList = new List<List<Guid>>();

            // Parents still to examine in the next pass, keyed by id so that a parent of several
            // unused children is examined once.
            Hashtable OuderSet = new Hashtable();

            // DOs used only by bouwobjects whose popularity is 90, 91 or 92.
            List<DhDbAlgObjectRec> AoSetMetOnjuisteBoOuder = new List<DhDbAlgObjectRec>();
            // DOs that have deelobject relations, none of which belongs to a bouwobject or
            // sjabloon-bouwobject.
            List<DhDbAlgObjectRec> AoSetMetOnjuisteBoOuder2 = new List<DhDbAlgObjectRec>();
            // DOs whose popularity is exactly 94; they are only listed in a trace at the end.
            List<DhDbAlgObjectRec> AoSetMetSpecPop = new List<DhDbAlgObjectRec>();

			List<DhDbTabel> Tabellen = DhDbDataManager.DataModel().Tabellen;

            { // VERZAMELEN ONGEBRUIKTE DEELOBJECTEN 
                // The object-type record for Deelobject links to every class that can hold DOs;
                // its queues give all candidate DOs.
                DhDbAlgObjectTypeRec AlgObjectType= HC.MemDbpManager.AlgObjectTypeSet.Verzameling[ (int) DhDbAlgObjectType.Deelobject ];// AoType deelobject
                List< Guid > AoMetOnGebrDOs = new List<Guid>();
                for ( int i= 0; i < AlgObjectType.RelatieAoType2KlasseEnAoType.Length; ++i )
                {
                    DhDbKlasseEnAoTypeRec KlasseEnAoType = AlgObjectType.RelatieAoType2KlasseEnAoType[ i ];

                    // Classes without an object queue hold no DOs to check.
                    if ( KlasseEnAoType.QOmvatAlgObjecten == null )
                        continue;
                    // The queues are circular with a sentinel head: the walk starts at Next and
                    // stops on return to QHead, so an empty queue yields no items.
                    for( DhDbQueueItem KlasseIt = KlasseEnAoType.QOmvatAlgObjecten.Next; KlasseIt != (DhDbQueueItem) KlasseIt.QHead; KlasseIt = KlasseIt.Next )
                    {
                        DhDbAlgObjectRec AlgObject = (DhDbAlgObjectRec) KlasseIt.Data;
                        // Popularity 94 only adds the DO to the trace list; every other check
                        // below still applies to it.
                        if ( AlgObject.Populariteit == 94 )
                        {
                            AoSetMetSpecPop.Add( AlgObject );
                        }

                        DhDbKlasseRec Klasse= AlgObject.GeefKlasseRec();
                        DhDbLog.LogAssert(  Klasse.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject,
                            "CHONGDOS_CHONGBDO_NOTDOT" ); // Hoort tot het ao type Deelobject

                        // Hoort mogelijk tot BO etc..
                        DhDbQueueItem Qit1;
                        // Each deelobject relation is traced to the bouwobject that owns it, to
                        // decide whether any bouwobject uses this DO.
                        Qit1= AlgObject.QOmvatDeelobjectRelaties.Next;
                        bool HeeftGeenDeelobjectRelaties= Qit1 == Qit1.QHead;
                        bool IsNietGebruikt= true;
                        // Stays true when the DO is not used by a bouwobject at all, or when every
                        // bouwobject that uses it has popularity 90 to 92.
                        bool HoortBijAlsMetKnmrkgrOfBEDNM = true;
                        for ( ; Qit1 != Qit1.QHead; Qit1 = Qit1.Next )
                        {
                            DhDbAlgObjectRec HoortBijAoBo = ( (DhDbDeelobjectItemRelatieRec) ((DhDbDeelobjectRelatieRec) Qit1.Data).QDeelobjectItemRelatieOwnerRef.Owner ).HoortBijBouwobject;
                            if ( HoortBijAoBo.AlgObjectType == DhDbAlgObjectType.Bouwobject || HoortBijAoBo.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject )
                            {
                                IsNietGebruikt = false;
                                // The condition accepts exactly 90, 91 and 92; such an owner still
                                // counts as use but does not clear the flag, so the walk goes on.
                                if ( ( HoortBijAoBo.Populariteit > 90 && HoortBijAoBo.Populariteit < 93 ) || HoortBijAoBo.Populariteit == 90 )
                                    continue;
                                HoortBijAlsMetKnmrkgrOfBEDNM = false;
                                // One owner outside 90 to 92 decides the case, so the rest of the
                                // relations are not inspected.
                                break;
                            }
                        }
                        // Read after the relation walk because it reuses Qit1, which now points
                        // back at the relation queue's head.
                        Qit1= AlgObject.QOmvatBoomkinderen.Next;
                        bool HeeftGeenKinderen= Qit1 == Qit1.QHead;

                        // Only a DO with neither relations nor tree children is unused on its own;
                        // a childless DO with relations is handled by the checks further down.
                        if ( HeeftGeenDeelobjectRelaties && HeeftGeenKinderen )
                        {
                            bool IsBednmDO = Klasse.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Bednm || Klasse.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.BednmBasis;
                            bool IsBednm = AlgObject.KlasseId == IdKlasseBEDNM;
                            // Only BEDNM DOs count as errors when unused; others are still
                            // collected and may still be deleted.
                            bool IsInFout = IsBednmDO || IsBednm;
                            if ( IsInFout )
                            {
                                ++AantError;
                                ++AantOnGebrDOsMetFout;
                            }
                            if ( IsBednm )
                                ++AantOnGebrBEDNMDOs;
                            ++AantOnGebrDOs;
                            AoMetOnGebrDOs.Add( AlgObject.Id );
                            // Hashtable.Add throws on a duplicate key, so each DO is expected to
                            // appear in only one class queue.
                            AoSet.Add( AlgObject.Id, AlgObject );
                            if ( AlgObject.QHoortBijBoomouder != null )
                            {
                                DhDbAlgObjectRec Ouder = (DhDbAlgObjectRec) AlgObject.QHoortBijBoomouder.QHead.Data;
                                // Indexer assignment, not Add: two unused siblings store the same
                                // parent once. For example, leaves X and Y under P give one
                                // OuderSet entry for P.
                                OuderSet[ Ouder.Id ] = Ouder;
                            }

                            if ( IsInDetailRapportageMet )
                            {
                                string s= AlgObject.MaakAlgObjStrMetType();
                                string ExtraMsg= "Kinderloos DO " + s + " pop=" + AlgObject.Populariteit + " wordt niet gebruikt door enig BO";
                                if ( IsInFout )
                                    DhDbLog.LogError( "CHONGDOS_CHONGBDO_NOTUSER", DhDbLogSeverity.Error, ExtraMsg );
                                else
                                    DhDbLog.LogWarning( "CHONGDOS_CHONGBDO_NOTUSEWR", DhDbLogSeverity.Warning, ExtraMsg );
                            }

                            // An unused DO must not have instance bouwobjects, knijpfilters or
                            // opbouw relations; a breach is asserted rather than counted.
                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( AlgObject.QOmvatInstantieBouwobjecten ), "CHONGDOS_CHONGBDO_HASINST1" );
                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( AlgObject.QOmvatKnijpFilters ), "CHONGDOS_CHONGBDO_HASKFBO1" );
                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( AlgObject.QOmvatOpbouwRelaties ), "CHONGDOS_CHONGBDO_HASOR1" );
                        }
                        // Used by a bouwobject, but only by ones with popularity 90 to 92. This is
                        // an error unless the DO's own popularity is 98 or more or exactly 94.
                        if ( ! IsNietGebruikt && HoortBijAlsMetKnmrkgrOfBEDNM &&
                            AlgObject.Populariteit < 98 &&  AlgObject.Populariteit != 94 )
                        {
                            ++AantError;
                            AoSetMetOnjuisteBoOuder.Add( AlgObject );
                        }
                        // Has relations, yet none leads to a bouwobject. It is always listed, but
                        // counted as an error only below popularity 98.
                        if ( ! HeeftGeenDeelobjectRelaties && IsNietGebruikt )
                        {
                            if ( AlgObject.Populariteit < 98 )
                                ++AantError;
                            AoSetMetOnjuisteBoOuder2.Add( AlgObject );
                        }
                    }
                }
                // Level 0 is added only when non-empty, so AoLevelList index equals level only as
                // long as earlier levels found something.
                if ( AoMetOnGebrDOs.Count > 0 )
                {
                    AoLevelList.Add( AoMetOnGebrDOs );
                    DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_NLEVERR0", DhDbLogSeverity.Detail, AoMetOnGebrDOs.Count + " ongebruikte deelobjecten gevonden op level 0" );
                }
                AoMetOnGebrDOs = null;
            }

            bool IsGroepLeeg = OuderSet.Count == 0;
            int LevelCtr = 0;
            // Bottom-up passes: each pass examines the parents collected by the previous one and
            // stops when no new parent was collected.
            while ( ! IsGroepLeeg )
            {
                ++LevelCtr;
                // The set being examined is swapped out so that grandparents found in this pass go
                // into a fresh set for the next pass.
                Hashtable Ouders = OuderSet;
                var AoMetOnGebrDOs = new List<Guid>(); ;
                OuderSet = new Hashtable();
                foreach ( DictionaryEntry Blad in Ouders )
                {
                    DhDbAlgObjectRec Ouder = (DhDbAlgObjectRec) Blad.Value;
                    // A parent with its own deelobject relations is used and stops the climb along
                    // this branch.
                    if ( Ouder.QOmvatDeelobjectRelaties.IsQHeadLeeg() )
                    {
                        DhDbQueueItem Qit2= Ouder.QOmvatBoomkinderen.Next;
                        bool NietAlleKinderenZijnOngebruikt= false;
                        while ( Qit2 != Qit2.QHead )
                        {
                            DhDbAlgObjectRec AlgObject = (DhDbAlgObjectRec) Qit2.Data;
                            // One child outside AoSet means some child is still used (or only
                            // becomes unused in this same pass), so the parent is not unused yet.
                            if ( ! AoSet.ContainsKey( AlgObject.Id ) )
                            {
                                NietAlleKinderenZijnOngebruikt = true;
                                break;
                            }
                            Qit2 = Qit2.Next;
                        }
                        if ( ! NietAlleKinderenZijnOngebruikt )
                        {
                            DhDbKlasseRec Klasse= Ouder.GeefKlasseRec();
                            bool IsBednmDO = Klasse.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Bednm || Klasse.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.BednmBasis;
                            bool IsBednm = Ouder.KlasseId == IdKlasseBEDNM;
                            bool IsInFout = IsBednmDO || IsBednm;
                            if ( IsInFout )
                            {
                                ++AantError;
                                ++AantOnGebrDOsMetFout;
                            }
                            if ( IsBednm )
                                ++AantOnGebrBEDNMDOs;
                            ++AantOnGebrDOs;
                            AoMetOnGebrDOs.Add( Ouder.Id );
                            if ( Ouder.QHoortBijBoomouder != null )
                            {
                                DhDbAlgObjectRec Grandparent = (DhDbAlgObjectRec) Ouder.QHoortBijBoomouder.QHead.Data;
                                // Grandparent is queued for the next pass, keyed by id like level
                                // 0.
                                OuderSet[ Grandparent.Id ] = Grandparent;
                            }
                            if ( IsInDetailRapportageMet )
                            {
                                string s= Ouder.MaakAlgObjStrMetType();
                                string ExtraMsg= "Indirect boomouderblad nivo " + LevelCtr + " DO " + s + " pop=" + Ouder.Populariteit + " wordt niet gebruikt door enig BO";
                                if ( IsInFout )
                                    DhDbLog.LogError( "CHONGDOS_CHONGBDO_NOTUSELEVRR", DhDbLogSeverity.Error, ExtraMsg );
                                else
                                    DhDbLog.LogWarning( "CHONGDOS_CHONGBDO_NOTUSELEVWR", DhDbLogSeverity.Warning, ExtraMsg );
                            }

                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( Ouder.QOmvatInstantieBouwobjecten ), "CHONGDOS_CHONGBDO_HASINST2" );
                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( Ouder.QOmvatKnijpFilters ), "CHONGDOS_CHONGBDO_HASKFBO2" );
                            DhDbLog.LogAssert( DhDbQueueItem.IsQHeadNullOfLeeg( Ouder.QOmvatOpbouwRelaties ), "CHONGDOS_CHONGBDO_HASOR2" );
                        }
                    }
                }
                // Ids are added to AoSet only after the whole pass, looked up again through the
                // object hash. If P and its child Q are both examined in one pass, P fails because
                // Q is not yet in AoSet. Once Q is found unused, P is queued again as Q's parent
                // and is checked in the next pass.
                for ( int i= 0; i < AoMetOnGebrDOs.Count; ++i )
                {
                    DhDbAlgObjectRec AlgObject;
                    HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue( AoMetOnGebrDOs[ i ], out AlgObject );
                    AoSet.Add( AlgObject.Id, AlgObject );
                }

                if ( AoMetOnGebrDOs.Count > 0 )
                {
                    AoLevelList.Add( AoMetOnGebrDOs );
                    DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_NLEVERR", DhDbLogSeverity.Detail, AoMetOnGebrDOs.Count + " ongebruikte deelobjecten gevonden op level " + LevelCtr );
                }
                AoMetOnGebrDOs = null;

                IsGroepLeeg = OuderSet.Count == 0;
            }
            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_NTOTERR", DhDbLogSeverity.Detail, "Totaal " + AantOnGebrDOs + " ongebruikte deelobjecten gevonden, waarvan " + AantOnGebrBEDNMDOs + " voor BEDNM-DO's" );

            // Deletion is disabled as soon as any unused BEDNM DO exists, while reporting and
            // comparison still run.
            if ( IsInVerwijderenMet && AantOnGebrBEDNMDOs > 0 )
            {
                DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_BEDNMERR", DhDbLogSeverity.Detail, "Zal ongebruikte deelobjecten niet verwijderen vanwege " + AantOnGebrBEDNMDOs + " ongebruikte BEDNM-DO's" );
                IsInVerwijderenMet = false;
            }

            // rapporteer de ongebruikte DOs en de DOs met een onjuiste BO-ouder
            if ( IsInRapportageMet )
            {
                // Prefix made from the integer value of a popularity enum member; only DOs with
                // popularity 99 get it in their message.
                string u = "POP";
                int number = (int)DhDbDeelobjectPopulariteit.DeelobjectWelGebruiktDoorSubObjectEnNietZoekbaar;
                string GebrSubObjNietZoekbaar = u + number + "-";

                // The Hashtable has no order, so values are copied into a list and sorted before
                // printing.
                var SortedAoList= new List<DhDbAlgObjectRec>( AoSet.Count );
                // Set -> List om gesorteerd te kunnen printen
                foreach ( DictionaryEntry item in AoSet )
                {
                    DhDbAlgObjectRec v= item.Value as DhDbAlgObjectRec;
                    SortedAoList.Add( v );
                }
                // Covers every level, not only leaves, because AoSet was filled by all passes.
                SortedAoList.Sort( DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam );
                // The counter is declared outside the loop because the two later report loops
                // reuse it.
                int i;
                for ( i= 0; i < SortedAoList.Count; ++i )
                {
                    DhDbAlgObjectRec AlgObjRec1 = SortedAoList[ i ];

                    string AlgObjStr = AlgObjRec1.MaakAlgObjStrMetType();
                    DhDbKlasseRec KlasseRec = AlgObjRec1.GeefKlasseRec();

                    bool IsBednmDO = KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Bednm || KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.BednmBasis;
                    bool IsBednm = AlgObjRec1.KlasseId == IdKlasseBEDNM;
                    bool IsInFout = IsBednmDO || IsBednm;

                    string ExtraMsg;
                    if ( AlgObjRec1.Populariteit == 99 )
                    {
                        ExtraMsg= GebrSubObjNietZoekbaar + "DO " + AlgObjStr + " en zijn eventuele boomkinderen worden niet gebruikt door enig BO";

                        if ( IsInFout )
                            DhDbLog.LogError( "CHONGDOS_CHONGBDO_NOTUSESRTE1", DhDbLogSeverity.Error, ExtraMsg );
                        else
                            DhDbLog.LogWarning( "CHONGDOS_CHONGBDO_NOTUSESRTW1", DhDbLogSeverity.Warning, ExtraMsg );
                    }
                    else
                    {
                        ExtraMsg= "DO " + AlgObjStr + " en zijn eventuele boomkinderen worden niet gebruikt door enig BO";

                        if ( IsInFout )
                            DhDbLog.LogError( "CHONGDOS_CHONGBDO_NOTUSESRTE2", DhDbLogSeverity.Error, ExtraMsg );
                        else
                            DhDbLog.LogWarning( "CHONGDOS_CHONGBDO_NOTUSESRTW2", DhDbLogSeverity.Warning, ExtraMsg );
                    }
                }

                // The same sort is used so that all three reports list DOs in the same order.
                if ( AoSetMetOnjuisteBoOuder.Count > 0 )
                {
                        AoSetMetOnjuisteBoOuder.Sort( DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam );
                        for ( i = 0; i < AoSetMetOnjuisteBoOuder.Count; ++i )
                        {
                            string AlgObjStr = AoSetMetOnjuisteBoOuder[ i ].MaakAlgObjStrMetType();
                            DhDbLog.LogError( "CHONGDOS_CHONGBDO_USESBAROBJ", DhDbLogSeverity.Error, "Zoekbaar DO " + AlgObjStr + " wordt uitsluitend gebruikt door SubObject-BOs en/of Archief-BOs" );
                        }
                }

                if ( AoSetMetOnjuisteBoOuder2.Count > 0 )
                {
                    AoSetMetOnjuisteBoOuder2.Sort( DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam );
                    for ( i = 0; i < AoSetMetOnjuisteBoOuder2.Count; ++i )
                    {
                        DhDbAlgObjectRec AlgObjRec1 = AoSetMetOnjuisteBoOuder2[ i ];
                        string AlgObjStr = AlgObjRec1.MaakAlgObjStrMetType();
                        // Mirrors the error count made during collection: below 98 it is an error,
                        // from 98 up only a warning.
                        if ( AlgObjRec1.Populariteit < 98 )
                            DhDbLog.LogError( "CHONGDOS_CHONGBDO_USEXFBO1", DhDbLogSeverity.Error, "Zoekbaar DO " + AlgObjStr + " wordt uitsluitend gebruikt door (knijp)filters" );
                        else
                            DhDbLog.LogWarning( "CHONGDOS_CHONGBDO_USEXFBO2", DhDbLogSeverity.Warning, "Niet-zoekbaar DO " + AlgObjStr + " wordt uitsluitend gebruikt door (knijp)filters" );
                    }
                }

            }

            // The value printed comes from a popularity enum member, while the list itself was
            // filled with DOs of popularity 94.
            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_NDODIUDOMV", DhDbLogSeverity.Detail, "Er zijn " + AoSetMetSpecPop.Count + " DOs met specifieke populariteit=" + (int) DhDbDeelobjectPopulariteit.DeelobjectGebruiktDoorBouwobject );
            if ( AoSetMetSpecPop.Count > 0 )
            {
                AoSetMetSpecPop.Sort( DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam );
                for ( int i= 0; i < AoSetMetSpecPop.Count; ++i )
                {
                    DhDbAlgObjectRec AlgObjRec1= AoSetMetSpecPop[ i ];
                    string AlgObjStr = AlgObjRec1.MaakAlgObjStrMetType();

                    DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_DODIUDOMV", DhDbLogSeverity.Detail, "DO " + AlgObjStr + " heeft specifieke populariteit: " + AlgObjRec1.Populariteit );
                }
            }

            // For a BinFile no SQL is built and CommandText stays null; the comparison and
            // deletion steps below are then skipped.
            if ( ! CheckIsBinFile )
            {
                // Select AO1.id
                // from AlgObject as AO2 
                // right join
                // (AlgObject as AO1
                // left join DeelobjectRelatie as DOR
                // on AO1.id = DOR.deelobject_id
                // )
                // on AO2.Doorgevoert_Op = AO1.id
                // where AO1.AlgObjectType=6
                // and DOR.deelobject_id is null
                // and AO2.Doorgevoert_Op is null;
                ValleZa.DhDbTabel TabAlgObject = Tabellen[ 0 ];
                // Tables and fields are taken from the data model by position, so these indices
                // must match the model's column order.
                DhDbVeld FldId = TabAlgObject.Velden[ 0 ];
                DhDbVeld FldDoorgevoertOp = TabAlgObject.Velden[ 11 ];
                DhDbVeld FldAoType= TabAlgObject.Velden[ 8 ];
                DhDbTabel TabDeelobjectRelatie = Tabellen[ 5 ];
                DhDbVeld FldDeelobjectId = TabDeelobjectRelatie.Velden[ 2 ];
                // Selects the ids of deelobject rows that have no DeelobjectRelatie row and are
                // not referred to by another row's Doorgevoert_Op field, which is the SQL shown in
                // the comment above.
                CommandText= "SELECT AO1." + FldId.Naam + " FROM " + TabAlgObject.Naam + " AS AO2 RIGHT JOIN (" + TabAlgObject.Naam + " AS AO1 LEFT JOIN " + TabDeelobjectRelatie.Naam + " AS DOR ON AO1." + FldId.Naam + " = DOR." + FldDeelobjectId.Naam + ") ON AO2." + FldDoorgevoertOp.Naam + " = AO1." + FldId.Naam + " WHERE AO1." + FldAoType.Naam + "=" + (int) DhDbAlgObjectType.Deelobject + " AND DOR." + FldDeelobjectId.Naam + " Is Null AND AO2." + FldDoorgevoertOp.Naam + " Is Null;";
            }

            // Deel 2: maak de fdb schoon

            bool IsDbFysiekOngelijkAanMem = false;
            // There is something to compare with the database only when some unused DO was found
            // in memory.
            bool IsForceVh = AantOnGebrDOs != 0;

            // After the loop its value is the number of levels processed, which the verify step
            // prints.
            int AoLevel = 0; // AoLevel moet NA deze loop bekend zijn
            // Stap 0: check fbd is no binfile
            if ( IsForceVh && CheckIsBinFile )
            {
                DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_BNFLIPVFDB", DhDbLogSeverity.Detail, "Zal fysieke DB niet checken want ik werk op een BinFile" );
                IsForceVh = false;
            }

            // Processes one level per iteration and stops at the first failure, because IsForceVh
            // is set to false on any mismatch or blocking error.
            while ( IsForceVh && AoLevel < AoLevelList.Count )
            {

                // Sets van te verwijderen AoIds in MemDb en DB moeten gelijk zijn.
                List<string> AoIdVerzamelingList= null;
                // Above level 0, the same query can only return that level's ids after the
                // previous level has been deleted, so higher levels are compared only when
                // deleting.
                if ( AoLevel == 0 || IsInVerwijderenMet )
                {
                    var ToTestIdsBinFile = AoLevelList[ AoLevel ];
                    // Sorting the in-memory ids allows the positional comparison with the sorted
                    // database ids below.
                    ToTestIdsBinFile.Sort();
                    Command.CommandText = CommandText;
                    // The third argument passes the expected row count; any difference in count is
                    // reported before ids are compared.
                    List<object[]> AoLevelListDB = DB.QueryLeesSet( Command, 1, -1, ToTestIdsBinFile.Count );
                    if ( AoLevelListDB.Count != ToTestIdsBinFile.Count )
                    {
                        DhDbLog.LogError( "CHONGDOS_CHONGBDO_CHKAANT", DhDbLogSeverity.Error, "Aantal ongebruikte DOs in MemDb=" + ToTestIdsBinFile.Count + ", aantal ongebruikte DOs in DB=" + AoLevelListDB.Count + " op level " + AoLevel );
                        ++AantError;
                        IsForceVh = false;
                    }
                    else
                    {
                        List<Guid> ToTestIdsFile= new List<Guid>( ToTestIdsBinFile.Count );
                        for ( int i = 0; i < ToTestIdsBinFile.Count; ++i )
                        {
                            Guid AoId= (Guid) AoLevelListDB[ i ][ 0 ];
                            ToTestIdsFile.Add( AoId );
                        }
                        ToTestIdsFile.Sort();

                        // Counts the positions where the two sorted lists differ. For example,
                        // memory [a,b,c] against database [a,b,d] gives u=1 and blocks the level.
                        int u= 0;
                        for ( int i = 0; i < ToTestIdsBinFile.Count; ++i )
                            if ( ToTestIdsBinFile[ i ] != ToTestIdsFile[ i ] )
                                ++u;
                        if ( u == 0 )
                        {
                            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_CHKFDOSOK", DhDbLogSeverity.Result, "Sets ongebruikte DOs in MemDb en in DB zijn gelijk op level " + AoLevel + ": #=" + ToTestIdsBinFile.Count );
                            // Built only when both sets match exactly, so later steps work on ids
                            // confirmed in both places.
                            AoIdVerzamelingList= DhDbLibVerwijderAOsUitFdb.MaakAoIdVerzamelingList( ToTestIdsBinFile, MaxStringLengteVoorAoIdVerzameling );
                        }
                        else
                        {
                            DhDbLog.LogError( "CHONGDOS_CHONGBDO_CHKFDOSNOK", DhDbLogSeverity.Error, "Sets ongebruikte DOs wijken " + u +" keer af op level " + AoLevel + ": #=" + ToTestIdsBinFile.Count );
                            ++AantError;
                            IsForceVh = false;
                        }
                    }
                }

                // Stap 1: check of de te verwijderen AlgObjecten verwijderbaar zijn uit de DB
                if ( IsForceVh && ( AoLevel == 0 || IsInVerwijderenMet ) )
                {
                    // Every problem found is added to AantError, and any nonzero result stops
                    // processing before a delete.
                    int AantFoutenTwv= DhDbLibVerwijderAOsUitFdb.CheckAlgObjectenZijnVerwijderbaarUitFdb( AoIdVerzamelingList, Tabellen, HC.MemDbpManager, DB, Command );

                    if ( AantFoutenTwv != 0 )
                    {
                        AantError += AantFoutenTwv;
                        IsForceVh = false;
                    }
                }

                // Stap 2: VerwijderenNietGebruikteDeelobjecten
                if ( IsInVerwijderenMet )
                {
                    // The loop runs only while IsForceVh holds, so reaching this branch means an
                    // earlier step of this same level turned it off.
                    if ( ! IsForceVh )
                    {
                        // uitputtend antwoord op checks en mogelijke oorzaken
                        bool OkToStop= false;
                        if ( AantOnGebrDOs == 0 )
                        {
                            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_STOP1", DhDbLogSeverity.Detail, "Zal database NIET aanpassen want geen ongebruikte DOs gevonden" );
                            OkToStop = true;
                        }
                        // AantError may also hold errors from the caller's earlier checks.
                        // Removing the unused-DO errors leaves the count of everything else that
                        // blocks deletion.
                        int BulkAantError= AantError - AantOnGebrDOsMetFout;
                        if ( BulkAantError != 0 )
                        {
                            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_STOP2", DhDbLogSeverity.Detail, "Zal database NIET aanpassen wegens " + BulkAantError + " fouten (excl. ongebruikte DO's)" );
                            OkToStop = true;
                        }
                        // At least one stop reason must have been logged, or the assert fires.
                        DhDbLog.LogAssert( OkToStop, "CHONGDOS_CHONGBDO_STOP3" );
                    }
                    else
                    {
                        // Set before the first delete, and only when a delete is about to happen.
                        if ( AoLevel == 0 )
                            ForceerCrash = true;

                        DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_STARTDEL", DhDbLogSeverity.Detail, "Start verwijderen FDB-objecten op level " + AoLevel );
                        // Runs only on ids that matched between memory and database and passed the
                        // deletability check for this level.
                        DhDbLibVerwijderAOsUitFdb.VerwijderAlgObjectenUitFdb( AoIdVerzamelingList, Tabellen, DB, Command );
                        // Marks the physical database as no longer matching memory, which enables
                        // the final verification query.
                        IsDbFysiekOngelijkAanMem = true;
                        DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_EINDDEL", DhDbLogSeverity.Detail, "Einde verwijderen FDB-objecten op level " + AoLevel );
                    }
                }

                ++AoLevel;
            }

            // Verify
            if ( ! CheckIsBinFile )
            {
                // Verification runs when memory found nothing unused, or when deleting happened
                // and no step failed; in both cases the database should hold no unused DOs.
                if ( AantOnGebrDOs == 0 || ( IsDbFysiekOngelijkAanMem && IsForceVh ) )
                {
                    Command.CommandText = CommandText;
                    // No expected count is passed here, so the query returns all remaining rows.
                    List<object[]> AoBedrLevelListDB = DB.QueryLeesSet( Command, 1, -1, -1 );
                    if ( AoBedrLevelListDB.Count == 0 )
                        DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_CHKFDOSOKLAST", DhDbLogSeverity.Result, "Sets ongebruikte DOs MemDb en DB zijn 0 op level " + AoLevel );
                    else
                    {
                        DhDbLog.LogError( "CHONGDOS_CHONGBDO_CHKAANTLAST", DhDbLogSeverity.Error, "Aantal ongebruikte DOs in MemDb=0, aantal ongebruikte DOs in DB=" + AoBedrLevelListDB.Count + " op level " + AoLevel );
                        ++AantError;
                        IsForceVh = false;
                    }
                }
            }

            DhDbLog.LogTrace( "CHONGDOS_CHONGBDO_NONGBRDO", DhDbLogSeverity.Detail, "Aantal ongebruikte deelobjecten=" + AantOnGebrDOs + ", waarvan " + AantOnGebrBEDNMDOs + " voor BEDNM-DO's" );
            // Overwrites the caller's string rather than appending, and gives only the count of
            // unused BEDNM DOs that were counted as errors.
            ExtraErrorInfo= " waarvan #" + AantOnGebrDOsMetFout  + " voor ongebruikte (groeps)kenmerk-DO's en/of BEDNM-DO's";
        }//CheckOngebruikteDeelobjecten
    }//class DhDbChOngebruikteDeelobjecten
}//namespace DhDbData.HealthChecks
