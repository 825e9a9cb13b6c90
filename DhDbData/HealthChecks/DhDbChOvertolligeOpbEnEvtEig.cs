/*
 * Reports opbouw of 'SjabloonBouwobject' objects that is made superfluous by their parent
 * bouwobjects. For each such object, opbouw items of its own class are checked against each parent
 * of type Bouwobject. A parent overrules an item when it has its own entry for that item directly,
 * or when the N&Es under its kenmerk-item (and, except for a deeltekening, its groepskenmerk-item)
 * have such entries. Filled opbouw is logged as an error and empty opbouw as a warning.
 * BoOverruledItem and AlleofEenKGDosOverrulenItem do the hash lookups and count them in a shared
 * counter, which ends up in ExtraLogInfo.
 */
using System;

using DorviNo;

using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
  {
  ///<summary>
  /// De HealthCheck "CheckOvertolligeOpbEn[Evt]Eig" controleert of er opbouw of eigenschappen bestaan
  /// die door de bovenliggende BO's overruled worden (en dus overbodig zijn).
  ///</summary>
  ///<remarks>
  /// VOORSCHRIFT<br></br>
  /// Voor ieder object wordt eerst alle opbouw en, als de extra verificatie aan staat, daarna alle eigenschappen
  /// doorlopen die bij een item van de eigen klasse horen. Voor ieder bovenliggend bouwobject wordt gekeken of het item
  /// daar overruled wordt: direct op het BO, via de N&Es van het kenmerk-item, of (behalve bij een deeltekening) via de
  /// N&Es van het groepskenmerk-item. Overtollige lege opbouw wordt als waarschuwing gemeld, overtollige gevulde
  /// opbouw en eigenschappen als fout.
  ///</remarks>
  internal class DhDbChOvertolligeOpbEnEvtEig {

    internal DhDbOpdrachtHealthCheck HC;
    
    ///<summary>
    /// constructor
    ///</summary>
    ///<param name="HC"></param>
    internal DhDbChOvertolligeOpbEnEvtEig(DhDbOpdrachtHealthCheck HC) {
      this.HC = HC;//constructor
      }//constructor

    ///<summary>
    /// Controleert op overtollige opbouw en eventueel overtollige eigenschappen.
    ///</summary>
    internal void CheckOpOvertolligeOpbouwEnEvtEigenschappen(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB) {
      // When this global flag is set, the method throws at once, before any object is visited, so
      // a normal run walks only opbouw.
      bool EXTRA_VERIFICATIES1 = DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN_MET_EIGS;
      if (EXTRA_VERIFICATIES1) {
        throw new DhDbException("CHOVTOPBEIG_CHOVRTLOE_EIGCHECK", DhDbLogSeverity.Fatal, "Test mag niet meer voor eigenschappen, functionaliteit is obsolete", null);
        }//if
      if (EXTRA_VERIFICATIES1 && HC.MemDbpManager.ZOEKMODUS) {
        throw new DhDbException("CHOVTOPBEIG_CHOVRTLOE_MEMDBZKMOD", DhDbLogSeverity.Fatal, "Test mag niet voor eigenschappen als MemoryDatabase-zoekmodus actief is voor DB", null);
        }//if
      int AantVerificatiesExtra1 = 0;
      // Only objects registered under the SjabloonBouwobject type are visited, across every
      // class-and-type record of that type.
      DhDbAlgObjectTypeRec AlgObjectTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.SjabloonBouwobject];
      for (int i=0; i<AlgObjectTypeRec.RelatieAoType2KlasseEnAoType.Length; i++) {
        DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = AlgObjectTypeRec.RelatieAoType2KlasseEnAoType[i];
        if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null) {
          for (DhDbQueueItem AlgosBwQueueItem=KlasseEnAoTypeRec.QOmvatAlgObjecten.Next;  AlgosBwQueueItem!=AlgosBwQueueItem.QHead; AlgosBwQueueItem=AlgosBwQueueItem.Next) {
            DhDbAlgObjectRec BoSjRec = (DhDbAlgObjectRec)AlgosBwQueueItem.Data;
            DhDbKlasseRec KlasseRec = BoSjRec.GeefKlasseRec();
            // Every visited object must belong to a class of type Deelobject; 'Objekt' deelobjects
            // are skipped entirely.
            DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "CHOVTOPBEIG_CHOVRTLOE_NOTDOT");
            if (KlasseRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Objekt) {
              // For a deeltekening, the groepskenmerk route is not tried, so only a direct entry
              // or the kenmerk-item N&Es can overrule.
              bool HebIkEenDTB = (KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Deeltekening);
              DhDbKlasseRec BoSjKlasseRec = KlasseRec.BouwobjectKlasse;
              // Either item may be null; AlleofEenKGDosOverrulenItem then returns false for that
              // route.
              DhDbItemRec KgItemRec = BoSjKlasseRec.GeefKenmerkItem();
              DhDbItemRec GKgItemRec = BoSjKlasseRec.GeefGroepsKenmerkItem();
              //Itereer eerst over alle opbouw en daarna eventueel over alle eigenschappen van het object
              DhDbEigenschapRec EigRec = null;
              bool IsExtraTestRondeOpbouw;
              DhDbQueueItem LoopQueueItem;
              // Picks the first queue to walk: opbouw if the object has any; otherwise
              // eigenschappen only with the flag set, else nothing is walked.
              if (BoSjRec.QOmvatOpbouwItemRelaties != null) {
                IsExtraTestRondeOpbouw = true;
                LoopQueueItem = BoSjRec.QOmvatOpbouwItemRelaties.Next;
              } else {
                IsExtraTestRondeOpbouw = false;
                if (EXTRA_VERIFICATIES1) {
                  LoopQueueItem = BoSjRec.QOmvatEigenschappen.Next;
                } else {
                  LoopQueueItem = null;
                  }//if
                }//if
              if (LoopQueueItem != null) {
                while (true) {
                  // Queues are circular, so returning to the head ends a pass; after the opbouw
                  // pass the loop restarts on the eigenschappen queue when the flag is set.
                  if (LoopQueueItem == LoopQueueItem.QHead) {
                    if (IsExtraTestRondeOpbouw && EXTRA_VERIFICATIES1) {
                      IsExtraTestRondeOpbouw = false;
                      LoopQueueItem = BoSjRec.QOmvatEigenschappen.Next;
                      continue;
                    }//if
                    break;
                    }//if
                  // The Is...Bepaald flags record which indicators are already computed, so the
                  // error message later computes only the missing ones.
                  bool TeControleren;//opbouw op een opbouw-item c.q. eigenschap met enige waarde
                  bool OpbouwLeeg;//true als de opbouw geen opbouwrelaties bevat
                  bool HeeftBereik = false, IsBereikBepaald = false;
                  bool HeeftMethode = false, IsMethodeBepaald = false;
                  bool HeeftDefault = false, IsDefaultBepaald = false;
                  bool HeeftForfaitaire = false, IsForfaitaireBepaald = false;
                  DhDbItemRec ItemRec;//item waarop de nu behandelde eigenschap of opbouw gedefinieerd is
                  if (IsExtraTestRondeOpbouw) {
                    DhDbOpbouwItemRelatieRec OpbouwItemRelatieRec = (DhDbOpbouwItemRelatieRec)LoopQueueItem.Data;
                    // Empty opbouw has no opbouw relations; it is checked with the opposite rule
                    // from filled opbouw.
                    OpbouwLeeg = OpbouwItemRelatieRec.QOmvatOpbouwRelaties.IsQHeadLeeg();
                    ItemRec = (DhDbItemRec)OpbouwItemRelatieRec.QHoortBijItem.QHead.Data;
                    // Opbouw relations on items that are not of type Opbouw are ignored.
                    TeControleren = ItemRec.ItemType == DhDbItemType.Opbouw;
                  } else {
                    EigRec = (DhDbEigenschapRec)LoopQueueItem.Data;
                    ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    OpbouwLeeg = false;//niet van toepassing
                    // An eigenschap counts as filled if it has a value, range, method, default or
                    // forfaitaire value, tested in that order and stopping at the first hit.
                    TeControleren = EigRec.Waarde != null;
                    if (!TeControleren) {
                      //^lui evalueren: flex-checks zijn relatief duur
                      HeeftBereik = EigRec.GeefBereik(true)!=null;
                      IsBereikBepaald = true;
                      TeControleren = HeeftBereik;
                      }//if
                    if (!TeControleren) {
                      HeeftMethode = EigRec.HeeftMethode();
                      IsMethodeBepaald = true;
                      TeControleren = HeeftMethode;
                      }//if
                    if (!TeControleren) {
                      HeeftDefault = EigRec.HeeftDefaultWaardeInFlexdata(ItemRec.WaardeType);
                      IsDefaultBepaald = true;
                      TeControleren = HeeftDefault;
                      }//if
                    if (!TeControleren) {
                      HeeftForfaitaire = EigRec.HeeftForfaitaireWaardeInFlexdata(ItemRec.WaardeType);
                      IsForfaitaireBepaald = true;
                      TeControleren = HeeftForfaitaire;
                      }//if
                    }//if
                  // Passed as the all-or-one switch: filled opbouw is overruled only when every
                  // N&E has its own entry, empty opbouw when at least one does.
                  bool IkBenTOP = !OpbouwLeeg;
                  DhDbKlasseRec IkBenKlasse = ItemRec.HoortBijKlasse;
                  // Reference comparison restricts the check to items defined on the object's own
                  // class, not on inherited or other classes.
                  bool OpbouwOfEigZelfdeKlasse = ((object)KlasseRec==(object)IkBenKlasse);
                  if (TeControleren && OpbouwOfEigZelfdeKlasse) {
                    //controleer alle parents
                    bool OverruledToponpunt = false;
                    bool EenBoGevonden = false;
                    // Each deelobject relation's owner is a deelobject-item relation whose
                    // bouwobject is a parent; only parents of type Bouwobject take part.
                    for (DhDbQueueItem QueueItem=BoSjRec.QOmvatDeelobjectRelaties.Next; QueueItem!=QueueItem.QHead; QueueItem=QueueItem.Next) {
                      DhDbDeelobjectRelatieRec DoRelRec = (DhDbDeelobjectRelatieRec)QueueItem.Data;
                      DhDbDeelobjectItemRelatieRec DoItemRelRec = (DhDbDeelobjectItemRelatieRec)DoRelRec.QDeelobjectItemRelatieOwnerRef.Owner;
                      DhDbAlgObjectRec BoRec = DoItemRelRec.HoortBijBouwobject;
                      if (BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject) {
                        EenBoGevonden = true;
                        // Route order: direct entry on the parent first, then the kenmerk-item
                        // N&Es, then (non-deeltekening only) the groepskenmerk-item N&Es.
                        if (BoOverruledItem(BoRec.Id, ItemRec.Id, IsExtraTestRondeOpbouw, ref AantVerificatiesExtra1)) {
                          OverruledToponpunt = true;
                        } else if (AlleofEenKGDosOverrulenItem(BoRec, ItemRec.Id, IsExtraTestRondeOpbouw, KgItemRec, IkBenTOP, ref AantVerificatiesExtra1)) {
                          OverruledToponpunt = true;
                        } else if (HebIkEenDTB) {
                          OverruledToponpunt = false;
                        } else if (AlleofEenKGDosOverrulenItem(BoRec, ItemRec.Id, IsExtraTestRondeOpbouw, GKgItemRec, IkBenTOP, ref AantVerificatiesExtra1)) {
                          OverruledToponpunt = true;
                        } else {
                          OverruledToponpunt = false;
                          }//if
                        // Stops at the first parent that decides the outcome. For filled opbouw,
                        // one non-overruling parent clears it; for empty opbouw, one overruling
                        // parent clears it. Example: filled opbouw, parents A overrules and B does
                        // not, so the loop breaks at B and nothing is reported.
                        if (OverruledToponpunt == OpbouwLeeg) {
                          break;
                          }//if
                        }//if
                      }//for
                    //der moet wel een BO inhangen
                    if (EenBoGevonden) {
                      bool IsFout;
                      if (OpbouwLeeg) {
                        // Reaching here without a break means the last value came from a parent
                        // that did not decide, so empty opbouw is reported when no parent
                        // overrules it, and filled opbouw when every parent does.
                        IsFout = (!OverruledToponpunt);
                      } else {
                        IsFout = OverruledToponpunt;
                        }//if
                      if (IsFout) {
                        String BoSjString = BoSjRec.MaakAlgObjStrMetType();
                        String ItemString = ItemRec.MaakItemStr();
                        String OpbeigOmsString = BoSjString + ",OpbouwItem=" + ItemString;
                        if (IsExtraTestRondeOpbouw) {
                          if (OpbouwLeeg) {
                            DhDbLog.LogWarning("CHOVTOPBEIG_CHOVRTLOE_OVERTOPBL", DhDbLogSeverity.Warning, "Overtollige lege opbouw: " + OpbeigOmsString);
                          } else {
                            AantError++;
                            DhDbLog.LogError("CHOVTOPBEIG_CHOVRTLOE_OVERTOPBV", DhDbLogSeverity.Error, "Overtollige gevulde opbouw: " + OpbeigOmsString);
                          }//if
                        } else {
                          AantError++;
                          DhDbLog.LogAssert(!OpbouwLeeg, "CHOVTOPBEIG_CHOVRTLOE_MODUS");
                          //bepaal de nog niet bepaalde indicaties tbv de melding
                          if (!IsBereikBepaald) {
                            HeeftBereik = EigRec.GeefBereik(true)!=null;
                            IsBereikBepaald = true;
                            }//if
                          if (!IsMethodeBepaald) {
                            HeeftMethode = EigRec.HeeftMethode();
                            IsMethodeBepaald = true;
                            }//if
                          if (!IsDefaultBepaald) {
                            HeeftDefault = EigRec.HeeftDefaultWaardeInFlexdata(ItemRec.WaardeType);
                            IsDefaultBepaald = true;
                            }//if
                          if (!IsForfaitaireBepaald) {
                            HeeftForfaitaire = EigRec.HeeftForfaitaireWaardeInFlexdata(ItemRec.WaardeType);
                            IsForfaitaireBepaald = true;
                            }//if
                          // Builds a comma-separated list of the indicators present; concatenating
                          // onto a null string yields just the added text, e.g. value and method
                          // give "waarde,methode".
                          string IndOmsStr = null;
                          if (EigRec.Waarde != null) {
                            IndOmsStr = "waarde";
                            }//if
                          if (HeeftBereik == true) {
                            if (IndOmsStr != null) {
                              IndOmsStr += ",";
                              }//if
                            IndOmsStr += "bereik";
                            }//if
                          if (HeeftMethode == true) {
                            if (IndOmsStr != null) {
                              IndOmsStr += ",";
                              }//if
                            IndOmsStr += "methode";
                            }//if
                          if (HeeftDefault == true)  {
                            if (IndOmsStr != null) {
                              IndOmsStr += ",";
                              }//if
                            IndOmsStr += "default-waarde";
                            }//if
                          if (HeeftForfaitaire == true) {
                            if (IndOmsStr != null) {
                              IndOmsStr += ",";
                              }//if
                            IndOmsStr += "forfaitaire-waarde";
                            }//if
                          DhDbLog.LogError("CHOVTOPBEIG_CHOVRTLOE_OVERTEIGV", DhDbLogSeverity.Error, "Overtollige gevulde eigenschap: " + OpbeigOmsString + ": " + IndOmsStr);
                          }//if
                        }//if
                      }//if 
                    }//if TeControleren...
                  LoopQueueItem = LoopQueueItem.Next;
                  }//while
                }//if
              }//if DhDbDeelobjectType.Objekt
            }//while AlgosBwQueueItem
          }//if
        }//for i
      // Overwrites ExtraLogInfo with the total number of hash lookups made by both helper methods.
      ExtraLogInfo = ",#verificatie=" + AantVerificatiesExtra1.ToString();
      }//Methode CheckOpOvertolligeOpbouwEnEvtEigenschappen()

    /// <summary>
    /// True when the bouwobject itself holds an opbouw-item relation (or eigenschap) for the item,
    /// looked up by the (bouwobject Id, item Id) key in the matching hash set.
    /// </summary>
    private bool BoOverruledItem(Guid BoId, Guid ItemId, bool ItemModusOpbouw, ref int AantVerificaties) {
      AantVerificaties++;
      bool Retval;
      if (ItemModusOpbouw) {
        DhDbOpbouwItemRelatieKeyRec OpbouwItemRelatieKeyRec = new DhDbOpbouwItemRelatieKeyRec(BoId, ItemId);
        Retval = HC.MemDbpManager.OpbouwItemRelatieSet.DHash.ContainsKey(OpbouwItemRelatieKeyRec);
      } else {
        DhDbEigenschapKeyRec EigenschapKeyRec = new DhDbEigenschapKeyRec(BoId, ItemId);
        Retval = HC.MemDbpManager.EigenschapSet.DHash.ContainsKey(EigenschapKeyRec);
        }//if
      return Retval;
      }//BoOverruledItem

    ///<summary>
    /// De methode berekent een bool om na te gaan of een item overruled wordt door alle N&Es
    /// dan wel door tenminste een N&E van het kenmerk-item van het BO.
    ///</summary>
    private bool AlleofEenKGDosOverrulenItem(DhDbAlgObjectRec BoRec, Guid ItemId, bool ItemModusOpbouw, DhDbItemRec KGdotItemRec, bool CheckAlleGKDOsHebbenDing, ref int AantVerificaties) {
      // A missing kenmerk- or groepskenmerk-item means this route cannot overrule.
      if (KGdotItemRec == null) { return false; }//if
      DhDbDeelobjectItemRelatieRec DoItemRelRec = null;
      // Finds the bouwobject's deelobject-item relation for the given kenmerk-item; empty slots in
      // the row are skipped.
      for (int i=0; i<BoRec.DeelobjectItemRelatieRow.Length; i++) {
        DhDbDeelobjectItemRelatieRec DoItemRelRecVraag = BoRec.DeelobjectItemRelatieRow[i];
        if (DoItemRelRecVraag == null) { continue; }
        if ((object)DoItemRelRecVraag.HoortBijItem == (object)KGdotItemRec) {//vergelijk op pointer
          DoItemRelRec = DoItemRelRecVraag;
          break;
          }//if
        }//for
      if (DoItemRelRec == null) { return false; }//if: die kg-item komt hier niet voor
      bool DoVrIsAanwezig = false;//minstens 1 DO aanwezig
      // With the switch true this starts as true and falls to false at the first N&E without an
      // entry (all mode); with it false it starts false and becomes true at the first N&E with an
      // entry (any mode). Example: all mode, three N&Es, the second lacks an entry, giving false
      // after two lookups.
      bool RetVal = CheckAlleGKDOsHebbenDing;
      for (int i=0; i<DoItemRelRec.QDeelobjectRelatieMemberSet.Count; i++) {
        DhDbDeelobjectRelatieRec DoVr = (DhDbDeelobjectRelatieRec)DoItemRelRec.QDeelobjectRelatieMemberSet.MemberRow[i];
        DhDbAlgObjectRec DoVrRec = (DhDbAlgObjectRec)DoVr.QHoortBijDeelobject.QHead.Data;
        DoVrIsAanwezig = true;
        AantVerificaties++;
        if (ItemModusOpbouw) {
          DhDbOpbouwItemRelatieKeyRec OpbouwItemRelatieKeyRec = new DhDbOpbouwItemRelatieKeyRec(DoVrRec.Id, ItemId);
          if (HC.MemDbpManager.OpbouwItemRelatieSet.DHash.ContainsKey(OpbouwItemRelatieKeyRec)==CheckAlleGKDOsHebbenDing) {
            continue;
          } else {
            RetVal = !CheckAlleGKDOsHebbenDing;
            break;
            }//if
        } else {
          DhDbEigenschapKeyRec EigenschapKeyRec = new DhDbEigenschapKeyRec(DoVrRec.Id, ItemId);
          if (HC.MemDbpManager.EigenschapSet.DHash.ContainsKey(EigenschapKeyRec)==CheckAlleGKDOsHebbenDing) {
            continue;
          } else {
            RetVal = !CheckAlleGKDOsHebbenDing;
            break;
            }//if
          }//if ItemModus
        }//for QDeelobjectRelatieMemberSet.Count
      // With no N&Es at all, the result is false, so all mode cannot succeed on an empty set.
      if (!DoVrIsAanwezig) {
        RetVal = false;
        }//if DoVrIsAanwezig
      return RetVal;
      }//AlleofEenKGDosOverrulenItem

    }//class of HC

  }//namespace
