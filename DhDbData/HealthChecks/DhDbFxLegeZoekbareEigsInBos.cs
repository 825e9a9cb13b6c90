/*
 * Checks, for each item of type Eigenschap or Eis, whether the searchable properties held by
 * Deelobject and Bouwobject records agree with that item's ItemContainer property and its class.
 * Every mismatch is logged and added to the caller's AantError. Properties judged correctable are
 * collected, and when fixing is on and this call found no new errors, each gets its searchable
 * column set to 0 through one parameterised UPDATE on the given DbCommand. The checks depend on
 * mark bits on in-memory objects: popularity bits are set per Deelobject first, per-item emptiness
 * bits are set in a first pass and read in a second, and both are cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks {
  /// <summary>
  /// Runs one health check against the in-memory model reached through HC; the only instance state
  /// is that reference, so the check method can be called repeatedly on one instance.
  /// </summary>
  internal class DhDbFxLegeZoekbareEigsInBos {
    internal DhDbOpdrachtHealthCheck HC;

    // ---------------------------------------------------------------------------------------------

    internal DhDbFxLegeZoekbareEigsInBos(
               DhDbOpdrachtHealthCheck HC)
      : base() {
      this.HC = HC;
    } // DhDbFxLegeZoekbareEigsInBos

    // ---------------------------------------------------------------------------------------------

    internal void FixLegeZoekbareEigenschappenInBos(
                    String HcNaam,
                    DhDbKluisDatabase DB,
                    DbCommand Command,
              ref bool ForceerCrash,
          ref int AantError,
          ref string ExtraLogInfo,
          ref string ExtraErrorInfo) {
      // Simulatie-settings
      bool PagingTestJN = false; // True: fix ook uitvoeren als er fouten zijn
      // A true PseudoFix skips the write guards and the UPDATE text, and counts every listed
      // property as one fixed row. A true PagingTestJN runs the fix even when this call logged new
      // errors. Both are fixed at false here.
      bool PseudoFixZoekbareEigenschappenInBosJN = false; // True: doe (nog) geen fix

      // UserInput
      bool RapporteerAltijdJN = DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_RAPPORTAGE; // True: rapporteer ook verwachte fouten in RC-logging
      // Both switches come from global settings; FixenJN also decides whether the fix list is
      // created at all.
      bool FixenJN = DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN; // True: corrigeer actuele fouten

      // Init expliciete constanten
      const int Populariteit = 90;

      // Logvoet-constanten
      String LogInfo = " "+DhDbTools.Bools2String(new bool[] { RapporteerAltijdJN,
                                                               FixenJN,
                                                               PseudoFixZoekbareEigenschappenInBosJN,
                                                               PagingTestJN });
      // Message fragments such as "BO-pop<>90" and "BO-pop=90". MarkeerDosVoorGebruikInBos
      // compares with a literal 90 rather than this constant, so both must change together.
      String PopuOngelijk = "BO-pop<>" + Populariteit.ToString();
      String PopuGelijk = "BO-pop=" + Populariteit.ToString();

      // Init logging vars
      string Boodschapcode;
      // Boodschapcode and Boodschap are scratch strings filled with object or item texts just
      // before each log call.
      string Boodschap;

      // LogInfo holds the four flags in the order RapporteerAltijd, Fixen, PseudoFix, PagingTest,
      // as produced by Bools2String.
      DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_START", DhDbLogSeverity.Detail,
                       $"Start Healthcheck {HcNaam}{LogInfo}");

      // Zet DB-soort in SQL-bouwer
      DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);

      // Init rapportage
      int AantError1 = AantError;

      // Kopieer resources-interface
      DhDbMemDbpManager MemDbpManager = HC.MemDbpManager;

      // Inits
      int i;

      // Init interessant-set
      int LZCnt = 0; // Aantal zoekbare Eigenschappen dat te corrigeren

      // Guards run only for a real fix and before any marking, so a refused database throws a
      // Fatal DhDbException without leaving marks behind. Parameters are removed here and again
      // before each UPDATE.
      if (FixenJN  &
        !PseudoFixZoekbareEigenschappenInBosJN) {
        // Check of DB een BinFile is
        if (DB.IsBinFile) {
          throw new DhDbException("FXLZKEIGBO_FXLZKEIGBO_FIXMAGBNF", DhDbLogSeverity.Fatal,
                                  $"Mag Database niet wijzigen als het een BinFile is");
        } // if

        // Check Verouderde Db versie
        MemDbpManager.DBPartitie.Database.CheckOfDbMagWijzigenAfhVanDbVersie();

        // Check of DB een kopie van een echte DB is (ontstaan door selecteren)
        if (DB.IsConnectieNaarTijdelijkDb) {
          throw new DhDbException("FXLZKEIGBO_FXLZKEIGBO_FIXMAGKOP", DhDbLogSeverity.Fatal,
                                  $"Mag Database niet wijzigen als het een kopie van de echte Database is");
        } // if

        // Check of netwerk-db
        if (DB.IsNetwerkDb) {
          throw new DhDbException("FXLZKEIGBO_FXLZKEIGBO_FIXMAGNTWRK", DhDbLogSeverity.Fatal,
                                  $"Mag Database niet wijzigen als hij op een netwerk-disk staat");
        } // if

        // Ter plaatse aangemaakte Command wordt Parameterloos gebruikt
        Command.Parameters.Clear();
      } // if

      // Inits
      List<DhDbEigenschapRec> LijstFixEigenschapRec = null;
      // The list stays null when not fixing; every Add and the whole fix phase are guarded by
      // FixenJN, so it is never touched then.
      if (FixenJN) {
        LijstFixEigenschapRec = new List<DhDbEigenschapRec>(100);
      } // if

      // Lijst gemarkeerde AO's
      List<DhDbAlgObjectRec> LijstBoDoRec =  new List<DhDbAlgObjectRec>(200);

      // Markeer DO's naar gebruik in actieve en inactieve BO's
      MarkeerDosVoorGebruikInBos(MemDbpManager, true);

      // Natrekken
      foreach (var ItemType in new DhDbItemType[] { DhDbItemType.Eigenschap,
                                                    DhDbItemType.Eis}) {
        // The item-type set is indexed by the enum value, and each type record must own an item
        // queue, as the assert requires.
        DhDbItemTypeRec ItemTypeRec = MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)ItemType];
        DhDbLog.LogAssert(ItemTypeRec.QOmvatItems != null, "FXLZKEIGBO_FXLZKEIGBO_NOITEMQH");

        // Walks the item queue from the element after its head until an element is its own QHead,
        // visiting each item of this type once.
        for (DhDbQueueItem QIData2 = ItemTypeRec.QOmvatItems.Next; QIData2 != QIData2.QHead; QIData2 = QIData2.Next) {
          DhDbItemRec ItemRec = (DhDbItemRec)QIData2.Data;
          string ItemStr = ItemRec.MaakItemStr();
          // Items named archiefdatum or archief_reden are exempt from the rule that Bouwobjects of
          // a Bestaand class carry no property on Bouwobject level.
          bool IsArchiverenZelfdeZin = (ItemRec.Naam == "archiefdatum"  || ItemRec.Naam == "archief_reden");

          // Check aanwezigheid ItemContainer_Eigenschap
          DhDbEigenschapRec ICEigRec = ItemRec.ItemContainerEigenschap;
          // Without an ItemContainer property there is no reference for searchability or class, so
          // the item counts as one error and is skipped.
          if (ICEigRec == null) {
            ++AantError;
            DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_NOICEIG", DhDbLogSeverity.StandardSpecial,
                             $"Item {ItemStr} heeft geen ItemContainer-Eigenschap");
            continue;
          } // if

          // Haal vlaggen en rec op
          bool ICEigIsRequeired = IsEigenschapLeeg(ICEigRec, true);

          // ICEigIsRequeired above is true when the container property is empty per
          // IsEigenschapLeeg. Flags are tested by masking, so other bits in ItemVlaggen or
          // EigVlaggen don't matter.
          bool ItemIsZoek = ((ItemRec.ItemVlaggen & (uint)DhDbItemVlag.IsZoekbaar)==(uint)DhDbItemVlag.IsZoekbaar);
          bool ICEigIsZoek = ((ICEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar)==(uint)DhDbEigVlag.IsZoekbaar);

          // Bepaal eis-set
          bool ICEissen_ItemZoek_ICEigZoek = (!ItemIsZoek &  ICEigIsZoek);
          // Two exclusive rule sets, both only for a non-searchable item. With a searchable
          // container property every Deelobject or Bouwobject property must be searchable; with a
          // non-searchable one none may be. For a searchable item neither applies.
          bool ICEissen_ItemZoek_ICEigNiet = (!ItemIsZoek & !ICEigIsZoek);

          // Haal klasse en KLEF-atttr op
          DhDbKlasseRec KlasseRec = ((DhDbAlgObjectRec)ICEigRec.QHoortBijAlgObject.QHead.Data).GeefKlasseRec();
          // The class comes from the object owning the container property, the head of its
          // QHoortBijAlgObject queue. KlasseIsBestaand selects between the marking path and the
          // class-membership checks below.
          bool KlasseIsBestaand = (KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bestaand);
          byte KlasseDotVolgNr = KlasseRec.KlasseBasisRec.DotInBotItemIdVolgNr;
          // byte.MaxValue means no separate kenmerk or group Dot. A number is stored only when
          // that Dot's base class has a different DotInBotItemIdVolgNr than the class itself: for
          // class number 2, a KenmerkDot base of 5 gives 5, and a base of 2 leaves MaxValue.
          byte KleefKenmerkDotVolgNr = byte.MaxValue;
          byte KleefGroepDotVolgNr = byte.MaxValue;

          // Haal optionele Kleef-Dot-attr op
          if (KlasseRec.KenmerkDot != null) {
            byte WisselDotBasisKlasseDotVolgNr = KlasseRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
            if (WisselDotBasisKlasseDotVolgNr != KlasseDotVolgNr) {
              KleefKenmerkDotVolgNr = WisselDotBasisKlasseDotVolgNr;
            } // if
          } // if

          if (KlasseRec.GroepsKenmerkDot != null) {
            byte GroepDotBasisKlasseDotVolgNr = KlasseRec.GroepsKenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
            if (GroepDotBasisKlasseDotVolgNr != KlasseDotVolgNr) {
              KleefGroepDotVolgNr = GroepDotBasisKlasseDotVolgNr;
            } // if
          } // if

          // Eerst vullen zoekbaar-eis-tabel
          for (DhDbQueueItem QI = ItemRec.QOmvatObjecten.Next; QI != QI.QHead; QI = QI.Next) {
            // This first pass over the item's properties checks the searchability rules, and for a
            // Bestaand class it sets per-object marks that the second pass and the helpers read.
            // Only owners of type Deelobject, Bouwobject or SjabloonBouwobject take part; each
            // owner is the head entry of the property's QHoortBijAlgObject queue.
            DhDbEigenschapRec ItemEigRec = (DhDbEigenschapRec)QI.Data;
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)ItemEigRec.QHoortBijAlgObject.QHead.Data;
            bool AoIsDO = (AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject);
            bool AoIsBO = (AoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject  ||
                           AoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject);
            if (!(AoIsDO | AoIsBO)) {
              continue; // Alleen vullen bij (So_)DO or (So_)BO
            } // if

            // Haal eigenschap-vlag en AO-Klasse op
            bool ItemEigIsZoek = ((ItemEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar) == (uint)DhDbEigVlag.IsZoekbaar);
            DhDbKlasseRec AoKlasseRec = AoRec.GeefKlasseRec();

            // Zoekbaarheid moet overeenkomen met ItemContainer-Eigenschap
            if ((ICEissen_ItemZoek_ICEigZoek & !ItemEigIsZoek)) {
              ++AantError;
              Boodschapcode = AoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_SOLLZKBR", DhDbLogSeverity.StandardSpecial,
                                $"Eigenschap {Boodschapcode}{ItemStr} moet zoekbaar zijn");
            } // if

            // Zoekbaarheid moet overeenkomen met ItemContainer-Eigenschap
            if ((ICEissen_ItemZoek_ICEigNiet &  ItemEigIsZoek)) {
              ++AantError;
              Boodschapcode = AoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_SOLLNZKBR", DhDbLogSeverity.StandardSpecial,
                                $"Eigenschap {Boodschapcode}{ItemStr} mag niet zoekbaar zijn");
            } // if

            // BO's in bestaande BOT mogen geen EIG op BO-nivo hebben (behalve archivering)
            if ((AoIsBO & KlasseIsBestaand  & !IsArchiverenZelfdeZin)) {
              // For a Bestaand class, any property held directly by a Bouwobject is an error
              // whatever its searchability, unless the item is one of the two archive items.
              ++AantError;
              Boodschapcode = AoRec.MaakAlgObjStrMetType();
              DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_EIGAANBO", DhDbLogSeverity.StandardSpecial,
                               $"BO {Boodschapcode} heeft op BO-nivo EIG {ItemStr}");
            } // if

            // Vul per Item-zoekbare-zoekbaar-EIG
            if (ItemEigIsZoek) {
              // Reference equality of class records; false means the object belongs to a class
              // other than that of the container property's owner.
              bool b = (AoKlasseRec == KlasseRec);

              // True when this object's property is empty in the sense of IsEigenschapLeeg.
              bool ItemEigIsRequeired = IsEigenschapLeeg(ItemEigRec, true);

              // AO in bestaande BOT markeren als leeg of gevuld
              if (KlasseIsBestaand) {
                uint Markeren = 0;

                // An empty property sets M_HEEFT_GEVULDE_EIG and a non-empty one sets
                // M_HEEFT_LEGE_EIG, and every later test reads the bits by exactly this
                // assignment. Markeer receives LijstBoDoRec, the list handed to
                // OnMarkeerAlgObjecten after the second pass to remove these two bits.
                if (ItemEigIsRequeired) Markeren = (uint)DhDbAlgObjectRec.M_HEEFT_GEVULDE_EIG;
                else Markeren = (uint)DhDbAlgObjectRec.M_HEEFT_LEGE_EIG;

                AoRec.Markeer(Markeren, LijstBoDoRec);
              } // if

              else if (!b) { // De rest van deze iteratie komt alleen voor niet-Bestaande-BOT
                // Outside a Bestaand class, a searchable property may only sit on objects of the
                // container owner's class.
                ++AantError;
                Boodschapcode = AoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_BOEIGINDO", DhDbLogSeverity.StandardSpecial,
                                  $"EIG {ItemStr} mag alleen in BOs in BOT {KlasseRec.KlasseBasisRec.KlasseEnum.ToString()} zitten, maar zit in {Boodschapcode}");
              } // else-if

              else if (ICEigIsRequeired & ItemEigIsRequeired)  {
                // Within the class, this is an error only when both the container property and
                // this property are empty.
                ++AantError;
                Boodschapcode = AoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_LEGBOEIG", DhDbLogSeverity.StandardSpecial,
                                  $"BO {Boodschapcode} heeft lege EIG voor zoekbaar Item {ItemStr}");
              } // else-if
            } // if
          } // for

          // Filter vullen zoekbaar-eis-tabel
          if (!KlasseIsBestaand) {
            // The second pass applies only to Bestaand classes. Skipping here also skips the mark
            // reset, and no marks were set for this item because marking happens only when
            // KlasseIsBestaand.
            continue; // Breek af als Klasse niet Bestaand is
          } // if

          // Cross-ref zoekbaar DO,BO:-Item
          for (DhDbQueueItem QI = ItemRec.QOmvatObjecten.Next; QI != QI.QHead; QI = QI.Next) {
            // This second pass covers only the searchable properties, with the first-pass marks
            // complete for every object of this item. Afterwards the two per-item bits are removed
            // from the objects in LijstBoDoRec, so the next item starts without them.
            DhDbEigenschapRec DOInBOEigRec = (DhDbEigenschapRec)QI.Data;
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)DOInBOEigRec.QHoortBijAlgObject.QHead.Data;
            bool AoIsDO = (AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject);
            bool AoIsBO = (AoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject  ||
                           AoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject);
            if (!(AoIsDO | AoIsBO)) {
              continue; // Check-Filter: Alleen vullen bij (So_)DO or (So_)BO
            } // if

            // Check-Filter: de DOInBO-EigRec is pas zoekbaar
            if ((DOInBOEigRec.EigVlaggen & (uint)DhDbEigVlag.IsZoekbaar) == 0) {
              continue;
            } // if

            // Haal velden op
            bool b1 = (AoRec.GeefKlasseRec() == KlasseRec);
            bool AoIs_Populariteit90 = (AoRec.Populariteit == Populariteit);
            bool AoIs_Mark_JaItemZoek = (AoRec.Mark & (uint)DhDbAlgObjectRec.M_HEEFT_GEVULDE_EIG) != 0;
            // Masking both popularity bits and comparing with the inactive one is true only for a
            // Deelobject seen solely in Bouwobjects with popularity 90. Inactive alone gives true;
            // inactive plus active gives false; no marks gives false.
            bool AoIs_Mark_InActiefBo_Gemarkeerd = (AoRec.Mark & (uint)(DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_ACTIEVE_POP |
                                                                       DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_INACTIEVE_POP)) == (uint)DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_INACTIEVE_POP;
            // Set once this property is added to the fix list in the class branch, so the
            // popularity branch below doesn't add it a second time.
            bool b = false; // True: al opgenomen in Fix-Lijst

            // Check AO in eigen Klasse met lege eigen-EIG
            if (b1) {
              // This case covers an own-class object whose property of this item is empty while
              // the container property is also empty. It passes when some containing Bouwobject
              // with popularity other than 90 supplies a value, either itself or through a kenmerk
              // or group Dot.
              if (AoIs_Mark_JaItemZoek & ICEigIsRequeired && AoRec.QOmvatDeelobjectRelaties != null) {
                bool GevuldGevonden = false;

                for (DhDbQueueItem QIBo = AoRec.QOmvatDeelobjectRelaties.Next; QIBo != QIBo.QHead; QIBo = QIBo.Next) {
                  DhDbDeelobjectRelatieRec DeelobjectRelatieRec = (DhDbDeelobjectRelatieRec)QIBo.Data;
                  // The owning Bouwobject is reached through the relation's owner record, cast via
                  // object to DhDbDeelobjectItemRelatieRec.
                  DhDbAlgObjectRec AoRecBo = ((DhDbDeelobjectItemRelatieRec)(object)DeelobjectRelatieRec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                  bool b2 = (AoRecBo.AlgObjectType == DhDbAlgObjectType.Bouwobject  | AoRecBo.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject);

                  // Only Bouwobject or SjabloonBouwobject owners with popularity other than 90
                  // count. Each qualifying owner overwrites GevuldGevonden, but the loop breaks on
                  // true, so the result is true exactly when one of them qualified.
                  if (b2 & AoRecBo.Populariteit != Populariteit) {
                    // A set M_HEEFT_LEGE_EIG bit means the Bouwobject itself was marked for a
                    // non-empty searchable property of this item.
                    GevuldGevonden = (AoRecBo.Mark & (uint)DhDbAlgObjectRec.M_HEEFT_LEGE_EIG) != 0;
                    if (GevuldGevonden) break;

                    // The Dot checks run only when a separate Dot number was found above.
                    if (KleefKenmerkDotVolgNr != byte.MaxValue) {
                      GevuldGevonden = HeeftBoGevuldeLeenEig(AoRecBo, KleefKenmerkDotVolgNr);
                      if (GevuldGevonden) break;
                    } // if

                    if (KleefGroepDotVolgNr != byte.MaxValue) {
                      GevuldGevonden = HeeftBoGevuldeLeenEig(AoRecBo, KleefGroepDotVolgNr);
                      if (GevuldGevonden) break;
                    } // if
                  } //  if
                } // for

                // Onvoldoende
                if (!GevuldGevonden) {
                  // When the container property requires searchability, this is an error.
                  // Otherwise the property becomes a fix candidate, counted in LZCnt and, when
                  // fixing, listed once.
                  if (ICEissen_ItemZoek_ICEigZoek) {
                    ++AantError;
                    Boodschapcode = AoRec.MaakAlgObjStrMetType();
                    DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_NOFILLNEIG1", DhDbLogSeverity.StandardSpecial,
                                      $"DO {Boodschapcode} heeft lege verpicht-zoekbare eigen-EIG voor Item {ItemStr} maar er is in geen enkele betrokken EBO (met {PopuOngelijk}) een gevulde zoekbare leen-EIG");
                  } // if
                  else {
                    if (RapporteerAltijdJN) {
                      Boodschapcode = AoRec.MaakAlgObjStrMetType();
                      DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_NOFILLNEIG2", DhDbLogSeverity.Detail,
                                        $"DO {Boodschapcode} heeft lege onverpicht-zoekbare eigen-EIG voor Item {ItemStr} maar er is in geen enkele betrokken EBO (met {PopuOngelijk}) een gevulde zoekbare leen-EIG");
                    } // if
                    // LZCnt counts candidates even when FixenJN is false, so the statistics trace
                    // reports them in a check-only run.
                    ++LZCnt;

                    if (FixenJN) {
                      LijstFixEigenschapRec.Add(DOInBOEigRec); // Bewaar EigenschapRec-referentie in Fix-Lijst
                      b = true;
                    } // if
                  } // else
                } // if
              } // if
            } // if

            // Check AO buiten eigen Klasse zonder lege EIG
            else if (!AoIs_Mark_JaItemZoek) {
              // This case covers an object of another class whose property was not marked as
              // empty. A Bouwobject needs a marked Deelobject in the row of the class's own Dot to
              // back it.
              if (AoIsBO) {
                if (!HeeftBoFiatterendeEig(AoRec, KlasseDotVolgNr)) {
                  ++AantError;
                  Boodschapcode = AoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_NOFIATBO", DhDbLogSeverity.StandardSpecial,
                                    $"BO {Boodschapcode} heeft op BO-nivo gevulde leen-EIG voor Item {ItemStr} maar er is geen zoekbare fiatterende EIG in zijn DOs");
                } // if
              } // if
              else if (AoRec.QOmvatDeelobjectRelaties != null) {
                // For a Deelobject, c stays true only while no containing Bouwobject has backing,
                // and HeeftFoutieveOwner records that at least one Bouwobject owner was seen. Each
                // unbacked owner gives a warning, and the error follows only if none is backed:
                // two owners with one backed give one warning and no error.
                bool c = true;
                bool HeeftFoutieveOwner = false;

                // Check per BO waarin de DO zit
                for (DhDbQueueItem QIBo = AoRec.QOmvatDeelobjectRelaties.Next; QIBo != QIBo.QHead; QIBo = QIBo.Next) {
                  DhDbDeelobjectRelatieRec DeelobjectRelatieRec = (DhDbDeelobjectRelatieRec)QIBo.Data;
                  DhDbAlgObjectRec AoRecDo = ((DhDbDeelobjectItemRelatieRec)(object)DeelobjectRelatieRec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                  if (AoRecDo.AlgObjectType == DhDbAlgObjectType.Bouwobject  | AoRecDo.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject) {
                    HeeftFoutieveOwner = true;
                    if (HeeftBoFiatterendeEig(AoRecDo, KlasseDotVolgNr)) {
                      c = false;
                    } // if
                    else {
                      Boodschapcode = AoRecDo.MaakAlgObjStrMetType();
                      Boodschap = AoRec.MaakAlgObjStrMetType();
                      DhDbLog.LogWarning("FXLZKEIGBO_FXLZKEIGBO_NOFIATDO1", DhDbLogSeverity.Warning,
                                          $"BO {Boodschapcode} heeft in DO {Boodschap} gevulde leen-EIG voor Item {ItemStr} maar er is geen zoekbare fiatterende EIG in zijn andere DOs");
                    } // else
                  } // if
                } // for

                // Geen enkele BO met fiatterende EIG
                if ((HeeftFoutieveOwner & c)) {
                  ++AantError;
                  Boodschapcode = AoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_NOFIATDO2", DhDbLogSeverity.StandardSpecial,
                                    $"DO {Boodschapcode} met gevulde leen-EIG voor Item {ItemStr} heeft in geen van zijn BOs een fiatterende EIG in zijn andere DOs");
                } // if
              } // else-if
            } // else-if

            // Check DO/BO alleen in inactieve EBOs
            if ((AoIsDO & AoIs_Mark_InActiefBo_Gemarkeerd) ||
                (AoIsBO & AoIs_Populariteit90)) {
              // This applies to a Deelobject found only in popularity-90 Bouwobjects, or to a
              // Bouwobject that itself has popularity 90. Required searchability makes it an
              // error; otherwise it is a fix candidate.
              if (ICEissen_ItemZoek_ICEigZoek) {
                ++AantError;
                Boodschap = AoRec.MaakAlgObjStrMetType();
                DhDbLog.LogError("FXLZKEIGBO_FXLZKEIGBO_JSTINACTEBO1", DhDbLogSeverity.StandardSpecial,
                                  $"DO {Boodschap} heeft verpicht-zoekbare EIG voor Item {ItemStr} maar komt alleen voor in EBOs met {PopuGelijk}");
              } // if
              else {
                if (RapporteerAltijdJN) {
                  Boodschap = AoRec.MaakAlgObjStrMetType();
                  DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_JSTINACTEBO2", DhDbLogSeverity.Detail,
                                    $"DO {Boodschap} heeft onverpicht-zoekbare EIG voor Item {ItemStr} maar komt alleen voor in EBOs met {PopuGelijk}");
                } // if

                // Check eerdere insertie
                if (!b) {
                  // b keeps the same property from being listed twice, so LZCnt stays equal to the
                  // list size that the assert before fixing checks.
                  ++LZCnt;

                  if (FixenJN) {
                    LijstFixEigenschapRec.Add(DOInBOEigRec); // Bewaar EigenschapRec in Fix-Lijst
                  } // if
                } // if
              } // else
            } // if
          } // for

          // Reset AO-markering
          DhDbAlgObjectRec.OnMarkeerAlgObjecten(LijstBoDoRec,
                                                  (uint)(DhDbAlgObjectRec.M_HEEFT_GEVULDE_EIG |
                                                         DhDbAlgObjectRec.M_HEEFT_LEGE_EIG),
                                                  true);
        } // for
      } // for

      // Reset DO-markering
      MarkeerDosVoorGebruikInBos(MemDbpManager, false);

      // Detaillogging
      DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_STATS1", DhDbLogSeverity.Detail,
                       $"Aantal te corrigeren eigenschappen: {LZCnt.ToString()}");

      // Fix uitvoeren
      if (FixenJN) {
        // Every increment of LZCnt under fixing is paired with an Add, so the count and the list
        // size agree, as the assert checks.
        if (LZCnt > 0) {
          DhDbLog.LogAssert(LZCnt == LijstFixEigenschapRec.Count, "FXLZKEIGBO_FXLZKEIGBO_NFXEIGNOK");

          // Alleen fixen als er geen nieuwe fouten zijn
          int HeeftWelFout = AantError - AantError1;
          // HeeftWelFout counts only the errors added during this call, measured from the
          // AantError1 snapshot. Any new error blocks the whole fix unless PagingTestJN is set.
          if (HeeftWelFout == 0 | PagingTestJN) {
            // Scoping
            int LZCnt1 = 0;
            // LZCnt1 counts updates that changed exactly one row and LZCnt2 counts all others;
            // their sum must equal LZCnt.
            int LZCnt2 = 0;
            ValleZa.DhDbVeld DhDbVeld1 = null;
            ValleZa.DhDbVeld DhDbVeld2 = null;
            ValleZa.DhDbVeld DhDbVeld3 = null;

            // Stel UPDATE-opdracht op
            if (!PseudoFixZoekbareEigenschappenInBosJN) {
              // The UPDATE targets table index 6 of the data model. It sets the field at index 7
              // to 0 where fields 0 and 1 match parameters of the same names, and those field
              // objects are kept for binding. ForceerCrash is then set true through the ref
              // argument; in pseudo mode it is left unchanged.
              ValleZa.DhDbTabel t_DhDbTabel = DhDbDataManager.DataModel().Tabellen[6];
              DhDbVeld1 = t_DhDbTabel.Velden[0];
              DhDbVeld2 = t_DhDbTabel.Velden[1];
              DhDbVeld3 = t_DhDbTabel.Velden[7];
              String CommandTabel = t_DhDbTabel.Naam;
              String CommandVeldParamItemZoekbaar = DhDbVeld3.Naam;
              String CommandVeld1Param = DhDbVeld1.Naam;
              String CommandVeld2Param = DhDbVeld2.Naam;
              Command.CommandText = $"UPDATE {CommandTabel} SET {CommandVeldParamItemZoekbaar}=0 WHERE {CommandVeld1Param}=@{CommandVeld1Param} AND {CommandVeld2Param}=@{CommandVeld2Param};";

              // Onomkeerbare wijze fix
              ForceerCrash = true;
            } // if

            // Fix de eigenschappen uit de Fix-Lijst
            for (i = 0; i < LijstFixEigenschapRec.Count; ++i) {
              // The owner object and the item are read back from the property's own queues,
              // supplying the two ids for the WHERE clause.
              DhDbEigenschapRec EigRec = LijstFixEigenschapRec[i];
              DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
              DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

              // Holds the affected-row count. In pseudo mode it is fixed at 1, so every listed
              // property counts as fixed without a database call.
              int AantAlfixDoeniet;

              // Corrigeer per zoekbaar zoekbaarheid Eigenschap
              if (PseudoFixZoekbareEigenschappenInBosJN) {
                AantAlfixDoeniet = 1;
              } // if
              else {
                // Parameters are rebuilt per property, so each execution binds only this object's
                // id and this item's id, both converted by GuidToObject.
                Command.Parameters.Clear();

                // Init GUID-parameters
                object AoId = DhDbDataManager.GuidToObject(AoRec.Id, false, "HC-FXLZKEIGBO-AoId");
                DhDbSqlBouwer.ParameterToevoegen(Command, DhDbVeld1, AoId);
                object ItemId = DhDbDataManager.GuidToObject(ItemRec.Id, false, "HC-FXLZKEIGBO-ItemId");
                DhDbSqlBouwer.ParameterToevoegen(Command, DhDbVeld2, ItemId);

                // Voer UPDATE uit
                AantAlfixDoeniet = DB.QueryNietLees(Command);
              } // else

              // Exactly one changed row counts as success. Zero or several rows count as failure,
              // add to AantError and are traced with the row count.
              if (AantAlfixDoeniet == 1) {
                ++LZCnt1;
              } //if
              else {
                ++LZCnt2;
                ++AantError;
                Boodschapcode = AoRec.MaakAlgObjStrMetType();
                Boodschap = ItemRec.MaakItemStr();
                DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_DBWYZERR", DhDbLogSeverity.Detail,
                                  $"Poging wijzigen zoekbaarheid van eigenschap {Boodschapcode}{Boodschap}, maar result-aantal={AantAlfixDoeniet.ToString()}");
              } // else
            } // for

            // Statistieken
            DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_STATS2", DhDbLogSeverity.Detail,
                             $"Aantal geslaagde fixes={LZCnt1.ToString()}, aantal gefaalde fixes={LZCnt2.ToString()}");

            // Intern software-check: controleer aantalgegevens
            DhDbLog.LogAssert(LZCnt == (LZCnt1 + LZCnt2), "FXLZKEIGBO_FXLZKEIGBO_STATSNOK");
          } // if

          // Geen correctie wegens fouten
          else {
            // Nothing is written when new errors were found; the trace gives their number.
            DhDbLog.LogTrace("FXLZKEIGBO_FXLZKEIGBO_NOCORR", DhDbLogSeverity.Detail,
                             $"Zal geen eigenschappen corrigeren wegens {HeeftWelFout.ToString()} fouten");
          } // else
        } // if
      } // if
    } // FixLegeZoekbareEigenschappenInBos
    // ------------------------------------

    static private bool HeeftBoGevuldeLeenEig(DhDbAlgObjectRec BoRec,
                                              byte      LeenDotVolgNr) {
      // Init retour
      bool b = false;

      // Looks up the Bouwobject's relation row for the given Dot number. It returns true as soon
      // as one member Deelobject carries M_HEEFT_LEGE_EIG, which marks a non-empty searchable
      // property of the current item. A null row or no such member gives false.
      DhDbDeelobjectItemRelatieRec Rij = BoRec.DeelobjectItemRelatieRow[LeenDotVolgNr];
      if (Rij != null) {
        for (int i = 0; i < Rij.QDeelobjectRelatieMemberSet.Count; ++i) {
          b = (((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)Rij.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).Mark & (uint)DhDbAlgObjectRec.M_HEEFT_LEGE_EIG) != 0;
          if (b) break;
        } // for
      } // if

      // Eind methode
      return (b);
    } // HeeftBoGevuldeLeenEig
    // ----------------
    static private bool HeeftBoFiatterendeEig(DhDbAlgObjectRec BoRec,
                                              byte            BasisDotVolgNr) {
      // Inits zoekbaar BO via-DO-EIG
      bool b = false;

      // Zoek gemarkeerde DO in de basis-Dot
      DhDbDeelobjectItemRelatieRec Rij = BoRec.DeelobjectItemRelatieRow[BasisDotVolgNr];
      // Uses the same walk as HeeftBoGevuldeLeenEig over the row of the class's own Dot, but
      // either item mark counts. Any member Deelobject with a searchable property of the current
      // item, empty or not, therefore backs the Bouwobject.
      if (Rij != null) {
        for (int i = 0; i < Rij.QDeelobjectRelatieMemberSet.Count; ++i) {
          b = (((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)Rij.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).Mark & ((uint)DhDbAlgObjectRec.M_HEEFT_GEVULDE_EIG |
                                                                                                                                                           (uint)DhDbAlgObjectRec.M_HEEFT_LEGE_EIG)) != 0;
          if (b) break;
        } // for
      } // if

      // Eind methode
      return (b);
    } // HeeftBoFiatterendeEig
    // -----------------------------

    static private bool IsEigenschapLeeg(DhDbEigenschapRec EigRec,
                                         bool NegeerAbsoluutBereik) {
      // Init variabelen
      bool IsLeeg = false;
      // Returns true only when Waarde is null and nothing else supplies a value. With
      // NegeerAbsoluutBereik true, a range counts only with the DhAbsoluut or DhDynamisch
      // category; with false, any range counts. HeeftEigenMethodeEnCheckXml or
      // HeeftEigenDynamischBereikMethodeEnCheckXml being true also counts. All callers here pass
      // true.
      DhDbBereik t_DhDbBereik;

      // Check of eigenschap inhoud heeft
      if (EigRec.Waarde == null) {
        // Haal bereik op
        t_DhDbBereik = EigRec.GeefBereik(true);

        // Cast in Bereik of alleen absoluut bereik mag
        if (t_DhDbBereik != null) {
          // A null Waarde with a range of another category falls through to the method checks,
          // while a DhAbsoluut range returns false at once.
          if (NegeerAbsoluutBereik) {
            // Check actief absoluut bereik
            if (t_DhDbBereik.HeeftKat(LorsaLin.eBereikKategorie.DhAbsoluut) |
                t_DhDbBereik.HeeftKat(LorsaLin.eBereikKategorie.DhDynamisch)) {
              return (false);
            } // if
          } // if
          else {
            return (false);
          } // else
        } // if

        // Eigen methode maakt eigenschap niet leeg
        if (EigRec.HeeftEigenMethodeEnCheckXml()) {
          return false;
        } // if

        // Eigen dynamisch-bereik-methode maakt eigenschap niet leeg
        if (EigRec.HeeftEigenDynamischBereikMethodeEnCheckXml()) {
          return false;
        } // if

        // Geen inhoud, bereik of methode
        IsLeeg = true;
      } // if

      // Eind methode
      return (IsLeeg);
    } // IsEigenschapLeeg
    // -----------------

    static private void MarkeerDosVoorGebruikInBos(DhDbMemDbpManager MemDbpManager,
                                                   bool             MarkerenAan) {
      // Scoping
      DhDbAlgObjectTypeRec t_AlgObjectTypeRec = MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Deelobject];

      // Loop alle Klasse-en-AO-typen van DO's langs
      for (int i = 0; i < t_AlgObjectTypeRec.RelatieAoType2KlasseEnAoType.Length; ++i) {
        // With MarkerenAan true, each Deelobject in at least one Bouwobject or SjabloonBouwobject
        // gets the active bit when a container has popularity other than 90, and the inactive bit
        // when one has 90. With false, both bits are removed from every Deelobject.
        DhDbKlasseEnAoTypeRec t_KlasseEnAoTypeRec = t_AlgObjectTypeRec.RelatieAoType2KlasseEnAoType[i];
        // Loop alle DO's langs
        if (t_KlasseEnAoTypeRec.QOmvatAlgObjecten != null) {
          for (DhDbQueueItem QIData = t_KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; QIData != QIData.QHead; QIData = QIData.Next) {
            DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)QIData.Data;
            if (MarkerenAan) {
              if (DoRec.QOmvatDeelobjectRelaties != null) {
                bool ItemZoek = false;
                bool ItemZoekInActiefBo = false;

                // Zoek in DO-refencies
                for (DhDbQueueItem QIBo = DoRec.QOmvatDeelobjectRelaties.Next; QIBo != QIBo.QHead; QIBo = QIBo.Next) {
                  DhDbDeelobjectRelatieRec DeelobjectRelatieRec = (DhDbDeelobjectRelatieRec)QIBo.Data;
                  DhDbAlgObjectRec BoRec = ((DhDbDeelobjectItemRelatieRec)(object)DeelobjectRelatieRec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;

                  // Haal (So_)AlgObjectType op
                  if ((BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject |
                    BoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)) {
                    // DO zit in inactief BO
                    if (BoRec.Populariteit == 90) {
                      // The walk stops once both kinds have been seen, since further owners can't
                      // change the result; owners with popularity 90 and 50 give both bits after
                      // two steps.
                      ItemZoekInActiefBo = true;
                      if (!ItemZoek) {
                        continue;
                      } // if
                      else {
                        break;
                      } // else
                    } // if

                    // DO zit in actief BO
                    ItemZoek = true;
                    if (ItemZoekInActiefBo) {
                      break;
                    } // if
                  } // if
                } // for

                // Markeer DO naar gebruik
                if (ItemZoek | ItemZoekInActiefBo) {
                  // t_Mark combines the bits. Markeer is called here without a list, unlike the
                  // per-item marks, so the reset walks all Deelobjects instead.
                  uint t_Mark = 0;
                  if (ItemZoek) t_Mark = (uint)DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_ACTIEVE_POP;
                  if (ItemZoekInActiefBo) t_Mark |= (uint)DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_INACTIEVE_POP;

                  DoRec.Markeer(t_Mark);
                } // if
              } // if
            } // if

            // Reset markering
            else {
              // The reset ignores relations and clears both bits on every Deelobject of every
              // class.
              DoRec.OnMarkeer((uint)(DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_ACTIEVE_POP |
                                     DhDbAlgObjectRec.M_DO_ZIT_IN_BO_MET_INACTIEVE_POP));
            } // else
          } // for
        } // if
      } // for
    } //  MarkeerDosVoorGebruikInBos
    // -------------------------------
  } // DhDbFxLegeZoekbareEigsInBos
} // DhDbData.HealthChecks
