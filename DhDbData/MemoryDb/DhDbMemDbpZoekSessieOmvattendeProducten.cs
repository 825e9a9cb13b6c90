/*
 * Runs one search step of an in-memory search session that starts from a single BO, and writes a
 * search dump of the session's result graph to report files. ZoekOmvattendeProducten first calls
 * the Analyseer helpers, which look up the BO, its DOs or EBO number and any given property
 * values, build a readable ZoekStr for OpdrachtHistorieVoorZoekDump, and report through GaDoor
 * whether the search may run; structural violations throw DhDbException instead. On success it
 * seeds the BO's session bot with the virgin source EBO, runs the special criterion, propagates
 * down or up depending on ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN, sets bot statuses and clears
 * the virgin list; on failure it empties the session. MaakZoekDump later reads the same session
 * state (TotaalAantalEbos, the bots' main EBO lists and the recorded history) and writes sorted,
 * numbered EBO, BO and FIAT sections, with optional hot-EBO marks that it removes again before
 * closing the writers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LorsaLin;
using DorviNo;
using DhDbData.Kluis2;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb
{
  internal partial class DhDbMemDbpZoekSessie
  {

    /// <summary>
    /// Seeds and propagates one search from the BO named in the request, on partition
    /// DbPartitieIndex. When the analysis reports GaDoor false the session is emptied and nothing
    /// is propagated, but the consistency test at the end runs in both cases. PlusFilterCache is
    /// handed to the propagation and is cleared only on the success path.
    /// </summary>
    internal void ZoekOmvattendeProducten( DhDbZoekOmvattendeProductenZoekDeelOpdracht ZoekOmvattendeProductenZoekDeelOpdracht , 
                                           int DbPartitieIndex, DhDbPlusFilterCache PlusFilterCache )
    {
      // DbpStr is only appended to log texts, so that each log line shows which partition ran the
      // search.
      string  DbpStr = this.MaakDbpStr( DbPartitieIndex );

      DhDbAlgObjectRec                        BoRec ;
      bool                                    GaDoor ;
      DhDbKlasseRec                           BotRec ;
      int[]                                   EboCursor ;
      List<sDhDbInputEigDieEboEigOverruled>   InputEigDieEboEigOverruledList ;
      string                                  ZoekStr ;

      // -------------------------------------------------------------------------------------------
      // (0) Analyseer input, bouw zoek-opdracht op voor OpdrachtHistorieVoorZoekDump
      // -------------------------------------------------------------------------------------------
      AnalyseerZoekOmvattendeProductenOpdracht( ZoekOmvattendeProductenZoekDeelOpdracht , out BoRec , out BotRec , out EboCursor , out InputEigDieEboEigOverruledList , out GaDoor , out ZoekStr ) ;
      // The history is recorded even when the analysis failed, so a later dump of the empty
      // session still shows why, e.g. "ZoekOmvattendeProducten:
      // BO=<id>=NietGevonden,EIGs=quatano".
      OpdrachtHistorieVoorZoekDump.Add( "ZoekOmvattendeProducten: "+ZoekStr ) ;

      // -------------------------------------------------------------------------------------------
      // (1) Bij fouten zoeksessie leeg maken
      // -------------------------------------------------------------------------------------------
      if ( !GaDoor )
      {
        // A missing or incomplete BO, an EBO number out of range, an unknown DO id or a DO not
        // linked to the BO all end here with an empty session instead of an exception.
        DhDbLog.LogTrace( "MEMDBZS_ZKOMVPROD_LEGRESLT", DhDbLogSeverity.Trace, "ZoekOmvattendeProducten: Leeg resultaat: "+ZoekStr + DbpStr ) ;
        this.MaakMemDbZoekSessieLeeg() ;
      }
      else
      {
        // -------------------------------------------------------------------------------------------
        //  (A) Vul het start-BotSet met de virgin bron-EBO
        // -------------------------------------------------------------------------------------------
        VirginZkBoLijstREUSE.WisLijst();

        // Session bots are stored by class enum minus one, so class value 1 uses slot 0; the BO's
        // class selects the bot that receives the start EBO.
        DhDbMemDbpZoekSessieBot   VirginBotZoekSessieBot = MemDbpZoekSessieBotRow[ (int) BotRec.KlasseBasisRec.KlasseEnum - 1 ] ;
        // A non-negative EboInBoNr names the EBO directly and no cursor is passed; otherwise the
        // per-slot cursor built from DoIds locates it and -1 is passed as the number.
        if ( ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr >= 0 )
          this.SlaVirginBronZkEboEnEvtZkBoOp( BoRec , null      , ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr , VirginBotZoekSessieBot ) ;
        else
          this.SlaVirginBronZkEboEnEvtZkBoOp( BoRec , EboCursor , -1                                                , VirginBotZoekSessieBot ) ;

        VirginBotZoekSessieBot.MainZkEboRecList.CopyNaarOpenList( VirginBotZoekSessieBot.BronZkEboRecList ) ;
        // VirginMetCriteria marks this bot as the starting point of the search before any
        // propagation runs.
        VirginBotZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria ;
        // The session restarts with exactly one EBO, the virgin source; the snapshot lets the
        // final log show growth, e.g. "#EBO: 1-->37 Delta=36".
        this.TotaalAantalEbos       = 1 ;
        int GroeiTotaalAantEbo = this.TotaalAantalEbos ; // Voor ZKBO-delta-berekening 

        // The start bot is appended as an active bot at index AantActieveBot; the counter must
        // move with it so later appends do not overwrite this entry.
        ActieveBotRow[ AantActieveBot ] = VirginBotZoekSessieBot ;
        AantActieveBot++ ;
        

        // -------------------------------------------------------------------------------------------
        //  (B)    Doe het start-botSet
        // -------------------------------------------------------------------------------------------
        this.DoeVirginSpeciaalCriterium() ;



        // Set to false before either propagation; only the upward call can change it through ref,
        // and OnMarkeerEnWisVirginZkBoLijstREUSE receives the result when it clears the virgin
        // list.
        bool DownZitNamelijkBijEvtSpeciaalPlusFilterEboZkEboRec = false ;
        // -------------------------------------------------------------------------------------------
        //  (C)    Propageer de zoekopdracht vanaf het start-BotSet.
        // -------------------------------------------------------------------------------------------
        if ( ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN )
        {
          DownZitNamelijkBijEvtSpeciaalPlusFilterEboZkEboRec = false ;
          // Downward mode takes no property values: the analysis asserts that GezetteEigenschappen
          // is empty when this flag is set.
          PropageerVirginDN( true , true , true , true , false , true , PlusFilterCache , DbpStr ) ;
        }
        else
        {
          // The property items carry mark 4 only for the duration of the upward propagation and
          // are unmarked right after it, so the marks and the counter in MemDbpManager end as they
          // were; a null list skips both calls.
          this.MarkeerInputEigItems( InputEigDieEboEigOverruledList ) ;
          DownZitNamelijkBijEvtSpeciaalPlusFilterEboZkEboRec = false ;
          // Upward mode with DhDbPropagatieModus.UpNaarProductBots and the validated property
          // values, which may be null when none were given or none passed validation.
          this.PropageerVirginEenStapNaarBovenUP( DhDbPropagatieModus.UpNaarProductBots , true , InputEigDieEboEigOverruledList , PlusFilterCache , ref DownZitNamelijkBijEvtSpeciaalPlusFilterEboZkEboRec ) ;
          this.OnmarkeerInputEigItems( InputEigDieEboEigOverruledList ) ;
        }



        // ------------------------------------------------------------------------------------------
        // (D) Bepaal nu statussen (top naar beneden).
        // ------------------------------------------------------------------------------------------
        this.BepaalBotStatussenEnZoNaPropageren( false , this.MemDbpZoekSessieBotRow , this.MemDbpZoekSessieBotRow.Length ) ;
        // Cleared after the statuses are set, so the caller's cache holds no entries from this
        // search afterwards; the failure path neither passes nor clears it.
        PlusFilterCache.Clear() ;


        // ------------------------------------------------------------------------------------------
        // (F) Onmarkeer en wis de virgin-lijst.
        // ------------------------------------------------------------------------------------------
        OnMarkeerEnWisVirginZkBoLijstREUSE( VirginZkBoLijstREUSE , DownZitNamelijkBijEvtSpeciaalPlusFilterEboZkEboRec , STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE , this ) ;
        // Recorded on the session so later steps can tell that ZkBo records were stripped after
        // the virgin propagation.
        if ( STRIP_ZKBOS_NA_VIRGIN_PROPAGATIE )
          this.ZkBosZijnGestript = true ;

        
        // ------------------------------------------------------------------------------------------
        // Log aantallen
        // ------------------------------------------------------------------------------------------
        int GroeiNaAantEbo = this.TotaalAantalEbos ;
        int GroeiDelta     = GroeiNaAantEbo - GroeiTotaalAantEbo ;

        DhDbLog.LogTrace( "MEMDBZS_ZKOMVPROD_EBOSTATS" , DhDbLogSeverity.Trace, $"ZoekOmvattendeProducten: #EBO: {GroeiTotaalAantEbo}-->{GroeiNaAantEbo} Delta={GroeiDelta}{DbpStr}" ) ;
      }


      // --------------------------------
      // (G) Test de ZoekGraaf-interne consistentie.
      // --------------------------------
      if ( TEST_CONSISTENTIE_ZOEKGRAAF_NA_ZOEK_OMVATTENDE_PRODUCTEN )
        this.TestConsistentieZoekGraaf( true , false , false , false , DhDbZkEboStaticDubbelLinkedListsInGebruik.Geen , "na zoek omvattende producten" , DbpStr ) ;
      
    }


// #########################################################################################################################################################################################################
//  HULP-METHODEN
// #########################################################################################################################################################################################################


    private void AnalyseerZoekOmvattendeProductenOpdracht( DhDbZoekOmvattendeProductenZoekDeelOpdracht ZoekOmvattendeProductenZoekDeelOpdracht , 
                                                           out DhDbAlgObjectRec BoRec , out DhDbKlasseRec BotRec , out int[] EboCursor , out List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList , out bool GaDoor , out string ZoekStr )
    {
      // Validates the request in a fixed order: BO lookup, BO checks, then either the EBO number
      // or the DO ids, and finally the property values. Soft failures set GaDoor false and are
      // described in ZoekStr; structural violations throw DhDbException. The property values are
      // analysed even after an earlier failure, so ZoekStr always ends with an EIGs part. The
      // outputs start as null so every failure path returns defined values.
      ZoekStr                       = null ;
      GaDoor                        = true ;
      BotRec                        = null ;
      EboCursor                     = null ;
      InputEigDieEboEigOverruledList = null ;
      // AantDot -1 and BoStr null are only placeholders; they are read only after the BO checks
      // passed and set them.
      int AantDot = -1 ; string BoStr = null ;


      // --------------------------------
      // (A) Fouilleer de BO uit de zoekopdracht
      // --------------------------------
      this.MemDbpManager.AlgObjectSet.DHash.TryGetValue( ZoekOmvattendeProductenZoekDeelOpdracht.BoId , out BoRec ) ;
      // TryGetValue leaves BoRec null on a miss; BotRec then stays null as well, which is why the
      // property check later tolerates a null BotRec.
      if ( BoRec == null )
      {
        ZoekStr = "BO="+ZoekOmvattendeProductenZoekDeelOpdracht.BoId.ToString()+"=NietGevonden" ;
        GaDoor  = false ;
      }

      // --------------------------------
      // (B) Controleeer de BO
      // --------------------------------
      if ( GaDoor )
        AnalyseerZoekOmvattendeProductenBo( BoRec , out BotRec , out AantDot , out BoStr , ref GaDoor , ref ZoekStr ) ;


      // --------------------------------
      // (C) Fouilleer de EBOs
      // --------------------------------
      DhDbAlgObjectRec[] DoRecRow ;
      if ( GaDoor )
      {
        // ZoekStr is rebuilt here; any earlier text was only written on failure paths, which skip
        // this block.
        ZoekStr   = "BO=" + BoStr + ",EBO=";
        // DoRecRow has one slot per DO type of the BO's class and is filled by slot number, not by
        // input order.
        DoRecRow  = new DhDbAlgObjectRec[AantDot];
        if ( ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr >= 0 )
          AnalyseerZoekOmvattendeProductenEboNr( ZoekOmvattendeProductenZoekDeelOpdracht , BoRec , DoRecRow , ref GaDoor , ref ZoekStr ) ;
        else
        {
          // The cursor uses the same slot layout: per DO type, the position of the chosen DO
          // within the BO's relation set for that type.
          EboCursor = new int[AantDot];


          // -----------------------------
          // (1) Fouilleer de opgegeven set DOs
          // -----------------------------
          this.AnalyseerZoekOmvattendeProductenDoIds( ZoekOmvattendeProductenZoekDeelOpdracht , BoRec , BoStr , BotRec , AantDot , DoRecRow , EboCursor , ref GaDoor , ref ZoekStr ) ;
        }
      }

      // ------------------------------------------
      // Fouilleer nu de EIG-restrictie (zo meegegeven)
      // ------------------------------------------
      ZoekStr += ",EIGs=" ;
      List<DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap>  GezetteEigenschappenList = ZoekOmvattendeProductenZoekDeelOpdracht.GezetteEigenschappen ;
      // Without properties the list stays null, which later makes marking and unmarking do
      // nothing.
      if (  GezetteEigenschappenList == null || GezetteEigenschappenList.Count == 0 )
      {
        ZoekStr += "quatano" ;
      }
      else
      {
        // Property values are only supported for the upward search; a request with values in
        // downward mode is checked by this assertion.
        DhDbLog.LogAssert( !ZOEK_SUBPRODUCTEN_IPV_OMVATTENDE_PRODUCTEN , "MEMDBZS_ANZKOMVPRO_DOWNMETEIGS" ) ;
        InputEigDieEboEigOverruledList = new List<sDhDbInputEigDieEboEigOverruled>( GezetteEigenschappenList.Count ) ;
        ZoekStr += "|" ;
        for ( int i = 0 ; i < GezetteEigenschappenList.Count ; i++ )
        {
          DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap GezetteEigenschap = GezetteEigenschappenList[i] ;
          // Each call either throws, skips an invalid item with a note in ZoekStr, or adds one
          // record; a skipped item does not stop the search.
          this.AnalyseerZoekOmvattendeProductenInputEig( GezetteEigenschap , BotRec , InputEigDieEboEigOverruledList , ref ZoekStr ) ;
        }

        // Opschonen geheugen
        if ( InputEigDieEboEigOverruledList.Count == 0 )
          InputEigDieEboEigOverruledList = null ;
      }
    }



    /// <summary>
    /// Checks that the BO's class has type Bouwobject and that the BO can have EBOs, throwing
    /// otherwise, and returns its class, its readable string and the number of DO types of that
    /// class. A BO whose number of DO relations differs from that count is reported as Incompleet
    /// without an exception, e.g. a class with 3 DO types and a BO with only 2 relations.
    /// </summary>
    private static void AnalyseerZoekOmvattendeProductenBo(  DhDbAlgObjectRec                       BoRec , out DhDbKlasseRec BotRec , out int AantDot , out string BoStr , 
                                                             ref bool GaDoor , ref string ZoekStr )
    {

      BoStr = BoRec.MaakAlgObjStrMetType() ;
      BotRec = BoRec.GeefKlasseRec();
      if (BotRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Bouwobject)
        throw new DhDbException( "MEMDBZS_ANZKOMVPRB_NOTBO", DhDbLogSeverity.Hoog, "Is geen BO: " + BoStr);

      if (!BoRec.KanEbosHebben())
        throw new DhDbException( "MEMDBZS_ANZKOMVPRB_AOTPERR", DhDbLogSeverity.Hoog, $"BO: {BoStr} heeft fout AlgObjectType: {BoRec.AlgObjectType}" ) ;

      // AantDot sizes DoRecRow and EboCursor in the caller, so it is taken from the class, not
      // from the BO.
      AantDot = BotRec.KlasseBasisRec.AantDeelobjectTypen;
      if ( BoRec.AantalDeelobjectItemRelaties != AantDot)
      {
        ZoekStr = "BO="+BoStr+"=Incompleet";
        GaDoor  = false ;
      }
    }



    /// <summary>
    /// Handles a request that names the EBO by number. Valid numbers run from 0 to the BO's EBO
    /// count minus one: with 4 EBOs, number 4 gives "bestaat niet" and GaDoor false. The caller
    /// only comes here for EboInBoNr &gt;= 0. For a valid number the EBO's DOs are written into
    /// DoRecRow and listed in ZoekStr, each followed by '|'.
    /// </summary>
    private static void AnalyseerZoekOmvattendeProductenEboNr( DhDbZoekOmvattendeProductenZoekDeelOpdracht  ZoekOmvattendeProductenZoekDeelOpdracht , 
                                                               DhDbAlgObjectRec BoRec , DhDbAlgObjectRec[] DoRecRow , ref bool GaDoor , ref string ZoekStr )
    {
      // --------------------------------
      // (A) Controleeer de EBO
      // --------------------------------
      ZoekStr += ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr.ToString() ;
      int AantaEbos = BoRec.GeefAantalEbo( CheckOfEbosMagHebben: false ) ;
      if ( ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr >= AantaEbos )
      { ZoekStr += $" bestaat niet";
        GaDoor = false ;
      }
      else
      {
        ZoekStr += "|" ;
        BoRec.GeefEboBijEboNr( ZoekOmvattendeProductenZoekDeelOpdracht.EboInBoNr , DoRecRow) ;
        // Every slot is read, so DoRecRow's length, AantDot, fixes how many DOs are listed.
        for (int i = 0; i < DoRecRow.Length; i++)
        {
          string  DoStr = DoRecRow[i].MaakAlgObjStr();
          ZoekStr += DoStr + "|" ;
        }
      }
    }



    /// <summary>
    /// Handles a request that names the EBO by its DOs, one per DO type of the BO's class. Wrong
    /// counts, a non-DO, a DO of another class, or two DOs of the same DO type throw; a DO id not
    /// in the database, or a DO not linked to this BO, only sets GaDoor false, and the loop goes on
    /// so ZoekStr lists every such problem. For each DO the cursor slot of its DO type receives the
    /// DO's position in the BO's relation set for that type.
    /// </summary>
    private void AnalyseerZoekOmvattendeProductenDoIds( DhDbZoekOmvattendeProductenZoekDeelOpdracht ZoekOmvattendeProductenZoekDeelOpdracht , 
                                                        DhDbAlgObjectRec BoRec , string BoStr , DhDbKlasseRec BotRec , int AantDot , 
                                                        DhDbAlgObjectRec[] DoRecRow , int[] EboCursor , ref bool GaDoor , ref string ZoekStr )
    {
      // --------------------------------
      // (A) Controleeer of de DO's bestaan & bereken de cursor(s)
      // --------------------------------
      ZoekStr += "|" ;
      // Null and empty DoIds are both rejected, and so is a count different from AantDot, e.g. 2
      // ids for a class with 3 DO types.
      if ( ZoekOmvattendeProductenZoekDeelOpdracht.DoIds == null || ZoekOmvattendeProductenZoekDeelOpdracht.DoIds.Count == 0 )
        throw new DhDbException( "MEMDBZS_ANZKOMVPRDI_NODOS", DhDbLogSeverity.Hoog, "Bij BO: " + BoStr + " geen DOs gegeven");

      else if ( ZoekOmvattendeProductenZoekDeelOpdracht.DoIds.Count != AantDot)
        throw new DhDbException( "MEMDBZS_ANZKOMVPRDI_NDOS", DhDbLogSeverity.Hoog, $"Bij BO: {BoStr} fout aantal DOs gegeven");

      else
      {
        for (int i = 0; i < ZoekOmvattendeProductenZoekDeelOpdracht.DoIds.Count; i++)
        {
          Guid DoId = ZoekOmvattendeProductenZoekDeelOpdracht.DoIds[i];
          DhDbAlgObjectRec DoRec ;
          this.MemDbpManager.AlgObjectSet.DHash.TryGetValue( DoId, out DoRec);
          // A missing DO is a soft failure: it is noted and the remaining ids are still checked.
          if ( DoRec == null )
          { ZoekStr += DoId.ToString()+"=NietGevonden|" ;
            GaDoor   = false ;
          }
          else
          {
            string DoStr = DoRec.MaakAlgObjStrMetType() ;
            ZoekStr += DoStr ; 
            DhDbKlasseRec DotRec = DoRec.GeefKlasseRec();
            if (DotRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Deelobject)
              throw new DhDbException( "MEMDBZS_ANZKOMVPRDI_NOTDO", DhDbLogSeverity.Hoog, $"Is geen DO: {DoStr}");

            // The DO's class must belong to the BO's class, compared by reference on the class
            // base record.
            if ( DotRec.KlasseBasisRec.BotKlasseBasisRec != BotRec.KlasseBasisRec )
              throw new DhDbException( "MEMDBZS_ANZKOMVPRDI_DOTBOTERR", DhDbLogSeverity.Hoog, $"DO: {DoStr} zit niet in BOT {BotRec.KlasseBasisRec}");

            // The DO type's sequence number inside the BO class is the slot; a second DO for a
            // filled slot throws. Example: ids [B, A] where A's type has slot 0 and B's slot 1
            // give DoRecRow [A, B].
            int DotInBotItemIdVolgNr = DotRec.KlasseBasisRec.DotInBotItemIdVolgNr ;
            if (DoRecRow[DotInBotItemIdVolgNr] != null)
            {
              string  DoStrEerder = DoRecRow[DotInBotItemIdVolgNr].MaakAlgObjStrMetType();
              throw new DhDbException( "MEMDBZS_ANZKOMVPRDI_DOTBOTS", DhDbLogSeverity.Hoog, $"DO: {DoStr} en DO {DoStrEerder} zitten in zelfde DOT" ) ;
            }
            DoRecRow[ DotInBotItemIdVolgNr ] = DoRec ;

            // The cursor starts at -1 and becomes the index of the first relation member whose DO
            // is this same record; -1 after the loop means the DO exists but is not among this
            // BO's relations of that type.
            EboCursor[DotInBotItemIdVolgNr] = -1 ;
            DhDbDeelobjectItemRelatieRec DoitRec = BoRec.DeelobjectItemRelatieRow[ DotInBotItemIdVolgNr ] ;
            for ( int i2 = 0 ; i2 < DoitRec.QDeelobjectRelatieMemberSet.Count ; i2++ )
            {
              // Each member is a DO relation; the head of its QHoortBijDeelobject chain holds the
              // DO it belongs to, compared here by reference.
              if ( (DhDbAlgObjectRec) ( (DhDbDeelobjectRelatieRec) DoitRec.QDeelobjectRelatieMemberSet.MemberRow[ i2 ] ).QHoortBijDeelobject.QHead.Data == DoRec )
              {
                EboCursor[DotInBotItemIdVolgNr] = i2 ; break ;
              }
            }
            if ( EboCursor[DotInBotItemIdVolgNr] == -1 )
            { 
              ZoekStr += "=NietGevondenInBo" ;
              GaDoor = false ;
            }
            // Every found DO's entry ends with '|', placed after any "=NietGevondenInBo" note.
            ZoekStr += '|' ;
          }
        }
      }
    }


    /// <summary>
    /// Validates one property value from the request against the item database and the BO's class,
    /// and appends one record when it passes. An unknown item id or a value type not marked
    /// searchable are soft: the item is noted in ZoekStr and skipped, and the search goes on. A
    /// non-property item, an item of another class, a null value, or a value not fitting the type
    /// throw. The local GaDoor only governs this one item.
    /// </summary>
    private void AnalyseerZoekOmvattendeProductenInputEig( DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap GezetteEigenschap , DhDbKlasseRec BotRec , List<sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList , ref string ZoekStr )
    {
      // -------------------------------------------------------------------------------------
      //  (A) Controleeer de EIG.
      // -------------------------------------------------------------------------------------
      bool                          GaDoor        = true ;
      string                        EigItemStr    = null ;
      LorsaLin.eItemWaardeType            EigWaardeType = 0 ;

      DhDbItemRec EigItemRec ;
      this.MemDbpManager.ItemSet.DHash.TryGetValue( GezetteEigenschap.EigItemId , out EigItemRec ) ;
      if ( EigItemRec == null )
      {
        GaDoor = false ;
        ZoekStr += GezetteEigenschap.EigItemId.ToString()+"=NietGevonden|" ;
      }

      // --------------
      // Analyse ITEM
      // --------------    
      if ( GaDoor )
      {
        EigItemStr = EigItemRec.MaakItemStr( MetSynoniemen: false , MetId: true) ;
        if (EigItemRec.ItemType != DhDbItemType.Eigenschap)
          throw new DhDbException( "MEMDBZS_ANZKOMVPRIE_NOTEIGITM", DhDbLogSeverity.Hoog, "Is geen EIG-ITEM: " + EigItemStr);

        // BotRec is null when the BO was not found; the class comparison is then skipped.
        if (BotRec != null)
        {
          DhDbKlasseRec EigItemBotRec = EigItemRec.GeefBot();
          if ( BotRec != EigItemBotRec )
            throw new DhDbException( "MEMDBZS_ANZKOMVPRIE_BOTSNOTEQ", DhDbLogSeverity.Hoog, $"{EigItemStr} heeft BOT {EigItemBotRec.KlasseBasisRec.BotKlasseEnum} maar BO heeft BOT {BotRec.KlasseBasisRec.BotKlasseEnum}");
        }

        // Controleer of het type goed is..
        EigWaardeType = EigItemRec.WaardeType ;
        // The searchable table is indexed by the numeric value type, and a rejected type is
        // written into ZoekStr as that number.
        if ( !DhDbItemSet.KfboEigWaardeTypenZoekbaar[ (int) EigWaardeType ] )
        {
          GaDoor = false ;
          ZoekStr +=  EigItemStr + "=FoutWaardeType=" + ( (int) EigWaardeType).ToString() + "|"  ;
        }
      }

      // --------------
      // Analyse WAARDE
      // --------------    
      if ( GaDoor )
      {
        if (GezetteEigenschap.Waarde == null)
          throw new DhDbException( "MEMDBZS_ANZKOMVPRIE_NULLVALU", DhDbLogSeverity.Hoog, $"{EigItemStr} heeft null-waarde");

        // A value of type eDhDbSpeciaalMatching is accepted without a type check; any other value
        // must pass DhWaarde.CheckType for the item's value type.
        if ( !( GezetteEigenschap.Waarde is DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap.eDhDbSpeciaalMatching ) && !DhWaarde.CheckType( EigWaardeType, GezetteEigenschap.Waarde ) )
          throw new DhDbException( "MEMDBZS_ANZKOMVPRIE_WRDPSTNT", DhDbLogSeverity.Hoog, $"{EigItemStr} heeft waarde die niet bij waardetype {EigWaardeType} past");

        // ---------
        ZoekStr +=  EigItemStr + "=[" + GezetteEigenschap.Waarde.ToString() + "]|"  ;

        // The record pairs the item with the given value; the list is non-null here because the
        // caller creates it before its loop.
        DhDbMemDbpZoekSessie.sDhDbInputEigDieEboEigOverruled ietsRec = new DhDbMemDbpZoekSessie.sDhDbInputEigDieEboEigOverruled( EigItemRec , GezetteEigenschap.Waarde );
        InputEigDieEboEigOverruledList.Add( ietsRec );
      }
    }


    /// <summary>
    /// Marks every property item with mark 4 and counts one more marking in use in MemDbpManager;
    /// it must be paired with OnmarkeerInputEigItems on the same list after the propagation. A null
    /// list does nothing and leaves the counter unchanged.
    /// </summary>
    private void MarkeerInputEigItems( List<DhDbMemDbpZoekSessie.sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList )
    {
      if ( InputEigDieEboEigOverruledList != null )
      {
        this.MemDbpManager.AantalMarkeringenInGebruikInItems++ ;
        for (int i = 0; i < InputEigDieEboEigOverruledList.Count; i++)
          InputEigDieEboEigOverruledList[i].EigItemRec.Markeer( (ushort) 4 );
      }
    }


    /// <summary>
    /// Reverses MarkeerInputEigItems: clears mark 4 on the same items, then decrements the counter,
    /// so it returns to its value before marking; a null list does nothing.
    /// </summary>
    private void OnmarkeerInputEigItems( List<DhDbMemDbpZoekSessie.sDhDbInputEigDieEboEigOverruled> InputEigDieEboEigOverruledList )
    {
      if ( InputEigDieEboEigOverruledList != null )
      {
        for ( int i = 0 ; i < InputEigDieEboEigOverruledList.Count ; i++ )
          InputEigDieEboEigOverruledList[ i ].EigItemRec.OnMarkeer( (ushort) 4 );
        this.MemDbpManager.AantalMarkeringenInGebruikInItems-- ;
      }
    }

// #########################################################################################################################################################################################################
//  ZOEKDUMP
// #########################################################################################################################################################################################################




    internal void MaakZoekDump( string DirpadRapport , string FilenaamRapport , string RAPPORT_EXTENSIE , bool ProdBotSetBijBedEboOnbetrouwbaar , int DbPartitieIndex , string ZoekSessieTag )
    {
      // Writes the search dump of the current session to report files under DirpadRapport and
      // FilenaamRapport. Section 1 always gets the request log, a header line numbered 0 followed
      // by each history entry numbered from 1, and an empty session ends there. Otherwise all EBOs
      // of all bots are collected, sorted and numbered from 1, optionally classified hot or cold,
      // and written, followed by optional BO sections and all FIATs; hot marks are removed and the
      // writers closed at the end.
      string  DbpStr = this.MaakDbpStr( DbPartitieIndex );

      DhDbLog.LogTrace( "MEMDBZS_MKZKDMP_MKZKDMP" , DhDbLogSeverity.Info, $"Maak ZoekDump [{FilenaamRapport}]{DbpStr}{ZoekSessieTag}" );

      // An empty session is recognised by TotaalAantalEbos being 0, not by inspecting the bot
      // lists.
      bool  ZoekRestSetIsLeeg = this.TotaalAantalEbos == 0 ;


      // ------------------------------
      // # Hot-Ebo's
      // ------------------------------

      List<AldeRenConfig.AldeRenZoekDumpHotEbo>   HOT_EBO_LIST_LOCAL_VALUE  = DhDbGlobals.ZOEKDUMP_HOT_EBO_LIST ;
      // Hot-EBO handling is active only with a non-empty configured list; the flag is narrowed
      // later if none of the listed EBOs occur.
      bool  HotEboConfigIsGravierd =   HOT_EBO_LIST_LOCAL_VALUE != null && HOT_EBO_LIST_LOCAL_VALUE.Count != 0 ;


      // ---------------------------------
      // Open rapport-Writers.
      // ---------------------------------
      string  RapportPad = DorviNo.DhDbFiler.PathCombine( DirpadRapport , FilenaamRapport ) ;
      // Whether knot and branch files are written is a static setting, read once here and passed
      // to the writers and to the BO section.
      bool    metKnopen = iDhDbZoekDeelOpdracht.MaakOokKnoopEnTakFilesBijZoekDump ;
      DhDbZoekDumpStreamWriters ZoekDumpStreamWriters = new DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters( RapportPad , RAPPORT_EXTENSIE , HotEboConfigIsGravierd , metKnopen ) ;

      // ---------------------------------------------
      // Vul de Ebo-nesting-Hash
      // ---------------------------------------------
      Dictionary<Guid,DhDbEboNestingInfo> EboIdNestingInfoHashOrNull =  null ;
      // The nesting hash is only built for a non-empty session, from bot slot 13; otherwise it
      // stays null, and within this method it is read only after a null test.
      if ( !ZoekRestSetIsLeeg )
        VulEboNestingHash( this.MemDbpZoekSessieBotRow[13] , ref EboIdNestingInfoHashOrNull );


      // -------------------------------
      // Schrijf eerste logregel ( = opdracht)
      // -------------------------------
      DhDbZoekApi.sDhDbBotVerzameling  GevuldeBotVerzameling = new DhDbZoekApi.sDhDbBotVerzameling();
      // Collects the classes of all bots that have at least one EBO in their main list, for the
      // first dump line.
      for ( int i = 0 ; i < this.MemDbpZoekSessieBotRow.Length ; i++ )
      {
        DhDbMemDbpZoekSessieBot ZoekSessieBot = this.MemDbpZoekSessieBotRow[i];
        if ( ZoekSessieBot.MainZkEboRecList.Count != 0 )
          GevuldeBotVerzameling.SetBot( ZoekSessieBot.BotRec.KlasseBasisRec.KlasseEnum ) ;
      }
      string  BotlijstNaarString = GevuldeBotVerzameling.NaarString() ;

      // Section 1 lines are tab-separated: section number 1, line number, text; this header line
      // has number 0.
      string  Temp = "1\t0\tOpdrachtLog van ZS " + this.ZoekSessie.LogTag + DbpStr + ",GevuldeBOTs=" + BotlijstNaarString ;


      ZoekDumpStreamWriters.Sectie1WriteLine( Temp );


      // Schrijf nu de historie/opdracht
      for ( int i = 0 ; i < this.OpdrachtHistorieVoorZoekDump.Count ; i++ )
      {
        // History entries follow with numbers 1, 2, ... in recording order, e.g.
        // "1\t1\tZoekOmvattendeProducten: BO=...".
        Temp = "1" + '\t' + ( i+1 ).ToString() + '\t' + this.OpdrachtHistorieVoorZoekDump[i] ;
        ZoekDumpStreamWriters.Sectie1WriteLine( Temp );
      }


      // -------------------------------
      // Schrijf leeg-message en stop 
      // -------------------------------
      
      if ( ZoekRestSetIsLeeg )
      {
        // An empty session gets one closing message and no EBO, BO or FIAT sections; the writers
        // are closed before the early return.
        Temp = "De zoek-restset is leeg" ;
        ZoekDumpStreamWriters.Sectie1WriteLine( Temp );
        ZoekDumpStreamWriters.Close();
        return ;
      }


      // -------------------------------
      // ZoekDump vullen
      // -------------------------------
        bool  ToonVolgNummersInZoekDump   = iDhDbZoekDeelOpdracht.ToonVolgNummersInZoekDump ;
        bool  ToonRelatiesBijEbosKort     = iDhDbZoekDeelOpdracht.ToonRelatiesBijEbosKort ;



        // Both lists are filled from the bots' main lists below and then sorted; each FIAT comes
        // from the BovenFiatSet of an EBO.
        List<DhDbZkEboRec>                            ZkEboRecList                    = new List<DhDbZkEboRec>( this.TotaalAantalEbos ) ;
        List<AldeRenZkFiatRec>                           ZkFiatRecList                   = new List<AldeRenZkFiatRec>( this.TotaalAantalEbos ) ;
        List<AldeRenZkFiatRec>                           ZkFiatRecTopList                = new List<AldeRenZkFiatRec>( 10 ) ;

        // These stay null unless sequence numbers are requested, and are then passed as null to
        // the writing methods.
        Dictionary<Guid,int>                          ZkEboIdVolgNummerHashOrEmpty    = null;
        Dictionary<Guid,int>                          ZkBoIdVolgNummerHashOrEmpty     = null; 
        List<DhDbZkBoRec>                             ZkBoRecList                     = null; 
        
        DorviNo.DhDbKlasseEnum[]                 ZkBoTypeRow                     = null;
        string[]                                      ZkBoAfstandRow                  = null;
        string[]                                      ZkBoResultNivoStringRow         = null;


        DhDbZkEboRec.eDhDbHotColdType[]               ZkEboHotColdTypeRow             = null;
        DhDbZoekApi.sDhDbBotVerzameling               ZkBoHotBotVerzameling           = new DhDbZoekApi.sDhDbBotVerzameling();
        HashSet<Guid>                                 HotEboSecundairIdHashOrNull     = null;

        List<DhDbZkEboRec>                            HotEboUpList                    = null;
        List<DhDbZkEboRec>                            HotEboDownList                  = null;
        if ( HotEboConfigIsGravierd )
        {
          HotEboUpList      = new List<DhDbZkEboRec>( HOT_EBO_LIST_LOCAL_VALUE.Count ) ;
          HotEboDownList    = new List<DhDbZkEboRec>( HOT_EBO_LIST_LOCAL_VALUE.Count ) ;
        }

        if ( ToonVolgNummersInZoekDump )
        {
          ZkEboIdVolgNummerHashOrEmpty  = new Dictionary<Guid, int>( this.TotaalAantalEbos );
          ZkBoIdVolgNummerHashOrEmpty   = new Dictionary<Guid, int>( 64 );
          if ( ToonRelatiesBijEbosKort )
          {
            // Per-EBO arrays are indexed by the 1-based EBO sequence number, so they need
            // TotaalAantalEbos + 1 entries, with index 0 unused.
            ZkBoTypeRow               = new DorviNo.DhDbKlasseEnum[ this.TotaalAantalEbos + 1 ] ;
            ZkBoAfstandRow            = new string     [ this.TotaalAantalEbos + 1 ] ;
            if ( EboIdNestingInfoHashOrNull != null )
              ZkBoResultNivoStringRow = new string     [ this.TotaalAantalEbos + 1 ] ;
          }
          // ZkBoRecList only exists with both knot files and sequence numbers, the same condition
          // that guards the BO section later.
          if ( metKnopen )
            ZkBoRecList                     = new List<DhDbZkBoRec>( 64 );
        }



        // -----------------------
        // Vul alle ZkEboRec- en ZkFiatRec-lijsten
        // -----------------------
        DhDbAlgObjectRec[]  DoRecRow  = new DhDbAlgObjectRec[ DhDbKlasseSet.MaxAantDotsInBots ] ;
        for ( int i = 0 ; i < this.MemDbpZoekSessieBotRow.Length ; i++ )
        {
          // Walks each bot's main EBO list starting at the header's Next link; the walk stops when
          // Next is null or not a DhDbZkEboRec.
          DhDbZkEboRec ZkEboRec = ( (AldeRenDubbelLinkedList.AldeRenBasisRec) this.MemDbpZoekSessieBotRow[i].MainZkEboRecList ).Next as DhDbZkEboRec ;
          while ( ZkEboRec != null )
          {
            ZkEboRecList.Add( ZkEboRec ) ;

            for ( int t = 0 ; t < ZkEboRec.BovenFiatSet.Count ; t++ )
            {
              AldeRenZkFiatRec ZkFiatRec = (AldeRenZkFiatRec) ZkEboRec.BovenFiatSet.MemberRow[ t ] ;
              ZkFiatRecList.Add( ZkFiatRec ) ;
              // FIATs whose upper EBO has no owner also go to the top list, which is written
              // first, before the numbered EBOs.
              if ( ZkFiatRec.OwnerBovenEbo.Owner == null )
                ZkFiatRecTopList.Add( ZkFiatRec ) ;
            }
            ZkEboRec = ( (AldeRenDubbelLinkedList.AldeRenBasisRec) ZkEboRec ).Next as DhDbZkEboRec ;
          }
        }

        // --------------------------
        //  Sorteer de ZkEbo's
        // --------------------------
         ZkEboRecList.Sort( DhDbZkEboRec.CompareEbosOpBotEnBoIdEnEboNr );


        // -----------------------
        //  Sorteer ook de ZkFiat's
        // -----------------------
        if ( iDhDbZoekDeelOpdracht.GroepeerRelatiesPerBovenEboInZoekDump )
          ZkFiatRecList.Sort( AldeRenZkFiatRec.CompareFiatsOpBovenEboEnOnderEbo );   
        else
          ZkFiatRecList.Sort( AldeRenZkFiatRec.CompareFiatsOpOnderEboEnBovenEbo );
        // The top list is always ordered by lower EBO first, regardless of the grouping setting
        // used for the full FIAT list.
        ZkFiatRecTopList.Sort( AldeRenZkFiatRec.CompareFiatsOpOnderEboEnBovenEbo );



        // --------------------------
        // KLEIN LOOPJE: Indien gevraagd - vul Ids, volgnummers en typerefs
        // --------------------------
        if ( ToonVolgNummersInZoekDump || HotEboConfigIsGravierd )
        {
          // The EBO list is sorted by bot, BO id and EBO number, so all EBOs of one BO are
          // adjacent; comparing with the previous BO id then gives each BO exactly one number, and
          // the dictionary Add never sees a BO twice.
          Guid  PreviousZkBoId = Guid.Empty ;
          int   ZkBoCounterVoorVolgnr = 0 ;
          for ( int i = 0 ; i < ZkEboRecList.Count ; i++ )
          {
            DhDbZkEboRec ZkEboRec     = ZkEboRecList[i] ;
            // Sequence number is the position after sorting plus one, so the third EBO gets 3,
            // matching the 1-based arrays.
            int          ZkEboVolgNr  = i + 1 ;

            // ------------------------
            // Vul de volgnr-hashes 
            // ------------------------
            if ( ToonVolgNummersInZoekDump )
            {
            ZkEboIdVolgNummerHashOrEmpty.Add( ZkEboRec.Id, ZkEboVolgNr );

            Guid ZkBoId = ZkEboRec.ZkBoRec.BoRec.Id ;
            // Example: EBOs of BOs X, X, Y get BO numbers 1, 1, 2, and with knot files only X and
            // Y enter ZkBoRecList, in that order.
            if ( ZkBoId != PreviousZkBoId )
            {
              ZkBoCounterVoorVolgnr++ ;
              ZkBoIdVolgNummerHashOrEmpty.Add( ZkBoId, ZkBoCounterVoorVolgnr );
              if ( metKnopen )
                ZkBoRecList.Add( ZkEboRec.ZkBoRec );
              PreviousZkBoId = ZkBoId ;
            }
            }


            // ------------------------
            // Vul de Hot-EBO-lijsten
            // ------------------------
            if ( HotEboConfigIsGravierd )
              VulHotEboLijsten( HOT_EBO_LIST_LOCAL_VALUE , ToonVolgNummersInZoekDump , HotEboUpList , HotEboDownList , ZkEboVolgNr , ZkEboRec );



            // ------------------------
            // Vul per EBO het type en de afstandsstring.
            // ------------------------
            if ( ToonRelatiesBijEbosKort && ToonVolgNummersInZoekDump )
            {
              DorviNo.DhDbKlasseEnum  ZkBoType = ZkEboRec.ZkBoRec.KlasseEnum ;
              ZkBoTypeRow[ZkEboVolgNr] = ZkBoType ;
              
              // Writes for example "u2d1" into ZkBoAfstandRow at this EBO's number.
              BepaalAfstandVanEboNr( ZkEboRec , ZkEboVolgNr , ZkBoAfstandRow ) ;
              // Result-level strings are only made for EBOs whose BO class is BotET and only when
              // the nesting hash exists; the indexer throws if such an EBO is missing from the
              // hash.
              if ( ZkBoType == DorviNo.DhDbKlasseEnum.BotET && EboIdNestingInfoHashOrNull != null )
              {
                DhDbEboNestingInfo NestingInfo = EboIdNestingInfoHashOrNull[ZkEboRec.Id] ;
                ZkBoResultNivoStringRow[ZkEboVolgNr] = NestingInfo.GeefResultNivoStr();
              }
            }
          }
        }



        // -----------------------
        // Controleer of er Hot-EBOs gevonden zijn
        // -----------------------
        if ( HotEboConfigIsGravierd )
        {
          // The flag is narrowed to whether any configured EBO was actually found; from here on it
          // also tells whether marks were set, which the cleanup at the end relies on.
          HotEboConfigIsGravierd = HotEboUpList.Count !=0 || HotEboDownList.Count !=0 ;
          if ( !HotEboConfigIsGravierd )
            DhDbLog.LogTrace( "MEMDBZS_MKZKDMP_NOHOTEBOS" , DhDbLogSeverity.Info, "ZoekDump: geen Hot-EBOs gevonden in de restset, ondanks Hot-EBO-definities in ConfigFile" ) ;
        }

        int[]  BotHotSumRow = null ;
        if ( HotEboConfigIsGravierd )
        {
          MarkeerRelevanteEbos( HotEboUpList , HotEboDownList ) ;
          if ( ToonRelatiesBijEbosKort )
            ZkEboHotColdTypeRow = new DhDbZkEboRec.eDhDbHotColdType[ this.TotaalAantalEbos + 1 ] ;

          // One counter per hot/cold category, indexed by the enum's numeric value.
          BotHotSumRow = new int[ Enum.GetValues( typeof(DhDbZkEboRec.eDhDbHotColdType)).Length ] ;
          if ( metKnopen )
            HotEboSecundairIdHashOrNull = new HashSet<Guid>() ;
          // Runs after MarkeerRelevanteEbos; fills the per-EBO hot/cold row, the set of hot bots
          // used by the BO section, the secondary id set and the category counts printed next.
          BepaalHotColdZaken( ZkEboRecList , ZkEboIdVolgNummerHashOrEmpty , ToonRelatiesBijEbosKort , metKnopen , ZkEboHotColdTypeRow , HotEboSecundairIdHashOrNull , ref ZkBoHotBotVerzameling , BotHotSumRow ) ;

          PrintHotColdStatistiek( BotHotSumRow , ZkEboRecList.Count );
        }


        // -----------------------------
        // Nesting-stack indien gevraagd
        // -----------------------------
        List<ulong> NestingChainRecordValueStackEmptyOrNull = null ;
        // The nesting stack is created only for the short relation display and passed as null
        // otherwise.
        if ( ToonRelatiesBijEbosKort )
          NestingChainRecordValueStackEmptyOrNull = new List<ulong>( 100 );



        // * *****************************
        // Uitvoer
        // * *****************************

        // * * *********************
        //  Schrijf de kop
        // * * *********************
        DhDbZkEboRec.MaakZoekDumpKopRegels( ZoekDumpStreamWriters , this.ZoekSessie.BegonnenMetOpbouwZoeken );
        // Writes only the FIAT header lines for the EBO part here (false); the FIAT section's own
        // header is written with true just before the FIAT list.
        AldeRenZkFiatRec.MaakZoekDumpKopRegels( ZoekDumpStreamWriters , false );


        // * * *****************
        // Schrijf BpoEbo's eerst (als die er zijn)
        // * * *****************
        if ( ZkFiatRecTopList.Count != 0 )
          DhDbZkEboRec.MaakZoekDumpVoorOpbouwZoekenBron( ZkFiatRecTopList , ZkEboIdVolgNummerHashOrEmpty , ZkBoIdVolgNummerHashOrEmpty , ZkBoTypeRow , ZkBoAfstandRow , ZkBoResultNivoStringRow , ZkEboHotColdTypeRow , NestingChainRecordValueStackEmptyOrNull , EboIdNestingInfoHashOrNull , HotEboConfigIsGravierd , ZoekDumpStreamWriters );


        // * * * ****************
        // Schrijf de zoekresultaten
        // * * * ****************
        string  ProdBotSetIndicatorOrNull = ProdBotSetBijBedEboOnbetrouwbaar ? "[?]" : null ;
        int     i2     = 0 ;
        // Each EBO is written with its 1-based number i2; ProdBotSetIndicatorOrNull is "[?]" when
        // product bot sets are flagged unreliable and null otherwise, and one DoRecRow, sized to
        // DhDbKlasseSet.MaxAantDotsInBots, is shared by all calls.
        for ( int i = 0 ; i < ZkEboRecList.Count ; i++ )
        {
          DhDbZkEboRec ZkEboRec = ZkEboRecList[i] ;
          i2 = i + 1 ;
          ZkEboRec.MaakZoekDump( i2 , DoRecRow , ZkEboIdVolgNummerHashOrEmpty , ZkBoIdVolgNummerHashOrEmpty , ZkBoTypeRow , ZkBoAfstandRow , ZkBoResultNivoStringRow , ZkEboHotColdTypeRow , NestingChainRecordValueStackEmptyOrNull , EboIdNestingInfoHashOrNull , ProdBotSetIndicatorOrNull , HotEboConfigIsGravierd , ZoekDumpStreamWriters );
        }


        // * * * ***************
        // Schrijf de input-sets
        // * * * ***************
          if ( metKnopen && ToonVolgNummersInZoekDump )
          {
            DhDbKlasseEnum PreviousDbKlasseType    = DhDbKlasseEnum.X ;

            for ( int i = 0 ; i < ZkBoRecList.Count ; i++ )
            {
              DhDbZkBoRec ZkBoRec = ZkBoRecList[i] ;

              // ZkBoRecList follows the EBO sort, so BOs of one class are adjacent; the flag is
              // true at each class change, and for the first BO unless its class is X, the
              // starting value.
              bool BotHoortBijVorigEboNeemEersteKnoopResetVolgnummerCounterVoorEboTakken = PreviousDbKlasseType != ZkBoRec.KlasseEnum ;
              PreviousDbKlasseType   = ZkBoRec.KlasseEnum ;
              // The BO number comes from the hash filled in the numbering loop, so it matches the
              // numbers shown with the EBOs.
              int  ZkBoVolgNr       = ZkBoIdVolgNummerHashOrEmpty[ ZkBoRec.BoRec.Id ] ;

              ZkBoRec.MaakZoekDump( ZkBoVolgNr , BotHoortBijVorigEboNeemEersteKnoopResetVolgnummerCounterVoorEboTakken , HotEboConfigIsGravierd , ZkBoHotBotVerzameling , HotEboSecundairIdHashOrNull , ZoekDumpStreamWriters );
            }
          }



        // * * *
        // Schrijf de (lijst met) FIATs
        // * * *
        AldeRenZkFiatRec.MaakZoekDumpKopRegels( ZoekDumpStreamWriters , true );
        for ( int i = 0 ; i < ZkFiatRecList.Count ; i++ )
        {
          AldeRenZkFiatRec ZkFiatRec = ZkFiatRecList[i] ;
          // FIATs are numbered from 1 in their sorted order, independent of the EBO numbers.
          int ZkFiatVolgNr = i+1 ;
          ZkFiatRec.MaakZoekDump( ZkFiatVolgNr , false , ZkEboIdVolgNummerHashOrEmpty , ZkBoIdVolgNummerHashOrEmpty , HotEboConfigIsGravierd , ZoekDumpStreamWriters );
        }


        // **************************
        // Klein OPRUIMLOOPJE: ontmarkeer wat er gemarkeerd is
        // **************************        
        OnmarkeerEbosMbtHotMarks( HotEboConfigIsGravierd , ZkEboRecList );

        // --------
        // Sluit bestanden
        // --------
        ZoekDumpStreamWriters.Close();

    }

// #########################################################################################################################################################################################################
//  HULP-methoden
// #########################################################################################################################################################################################################


    private static void BepaalAfstandVanEboNr( DhDbZkEboRec ZkEboRec , int ZkEboVolgNr , string[]  AfstandVanEboNr )
    {
      // Builds the distance text for one EBO: "u" plus the upward distance and "d" plus the
      // downward distance, each left out when it equals 255. Examples: up 2, down 255 gives "u2";
      // up 255, down 1 gives "d1", since appending to a null string yields just the appended text;
      // both 255 leave the entry null.
      string  Afstand = null ;
      if ( ZkEboRec.AfstandUp != 255 )
        Afstand = "u" + ZkEboRec.AfstandUp.ToString();
      if ( ZkEboRec.AfstandDown != 255 )
        Afstand +=  "d" + ZkEboRec.AfstandDown.ToString();
      AfstandVanEboNr[ZkEboVolgNr] = Afstand ;
    }


    /// <summary>
    /// Checks one EBO against every configured hot-EBO entry, by BO id, EBO number and sequence
    /// number, and adds it to the up or down list once per matching entry, so an EBO matched by two
    /// entries is added twice. Each match is logged, with the sequence number prefix only when
    /// numbers are shown.
    /// </summary>
    private static void VulHotEboLijsten( List<DorviNo.AldeRenConfig.AldeRenZoekDumpHotEbo> HOT_EBO_LIST , bool ToonVolgNummersInZoekDump , List<DhDbZkEboRec> HotEboUpList , List<DhDbZkEboRec> HotEboDownList , int ZkEboVolgNr , DhDbZkEboRec ZkEboRec )
    {
      for ( int ii = 0 ; ii < HOT_EBO_LIST.Count ; ii++ )
      {
        DorviNo.AldeRenConfig.AldeRenZoekDumpHotEbo ZoekDumpHotEbo = HOT_EBO_LIST[ii] ;
        if ( ZoekDumpHotEbo.EboIsHot( ZkEboRec.ZkBoRec.BoRec.Id , (int) ZkEboRec.EboNr , ZkEboVolgNr ) )
        {
          string UpOrDown ;
          if ( ZoekDumpHotEbo.Up )
          { HotEboUpList.Add( ZkEboRec ) ;
            UpOrDown = "up";
          }
          else
          { HotEboDownList.Add( ZkEboRec );
            UpOrDown = "down";
          }
          string ZkEboVolgNrStr = null ;
          if ( ToonVolgNummersInZoekDump )
            ZkEboVolgNrStr = ZkEboVolgNr.ToString() + " = ";
          DorviNo.DhDbLog.LogTrace( "MEMDBZS_VLHTEBOLST_SHOTEBO" , DhDbLogSeverity.Info, "ZoekDump: start-Hot-EBO [" + UpOrDown + "] gevonden: " + ZkEboVolgNrStr + ZkEboRec.ZkBoRec.BoRec.Id.ToString() + "." + ZkEboRec.EboNr.ToString());
        }
      }
    }
  }


}
