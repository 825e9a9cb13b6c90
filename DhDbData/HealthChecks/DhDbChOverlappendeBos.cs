using System;
using System.Collections;
using System.Collections.Generic;

using DorviNo;

using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
  {
  ///<summary>
  /// De HealthCheck "CheckOverlappendeBos" controleert de overlap tussen alle BOs en/of SJs in de database.
  ///</summary>
  ///<remarks>
  /// VOORSCHRIFT<br></br>
  /// Eerst wordt gemeld welke objecten een niet-toegestaan AlgObjectType hebben (alleen Bouwobject en SjabloonBouwobject
  /// zijn toegestaan). Daarna wordt per klasse bepaald of BOs en SJs elkaar overlappen, d.w.z. dezelfde combinatie van
  /// N&Es (EBO) bevatten. BOs/SJs zonder EBO worden als incompleet gemeld. Overlappende paren worden alleen gemeld als
  /// beide een POPULARITEIT<=<see cref="POPULARITEITSGRENS"/> hebben. Verder worden tellingen en een EBO-histogram gelogd.
  /// </remarks>
  internal class DhDbChOverlappendeBos {

    internal DhDbOpdrachtHealthCheck HC;

    ///<summary>
    /// constructor
    ///</summary>
    ///<param name="HC"></param>
    internal DhDbChOverlappendeBos(DhDbOpdrachtHealthCheck HC) {
      this.HC = HC;//constructor
      }//constructor

    ///<summary>
    /// Internal class die in HASH-Table wordt geplaatst betreffende combinaties van een BO|SJ gekoppeld aan (0 of meer) N&E.
    ///</summary>
    private class DhDbEboHashRec {
      ///<summary>
      /// Ref naar DhDbAlgObjectRec die BO|SJ axpresseert.
      ///</summary>
      internal DhDbAlgObjectRec BoRec;
      ///<summary>
      /// Ref naar DhDbAlgObjectRec(s) die N&E axpresseert.
      ///</summary>
      internal DhDbAlgObjectRec[] DoRecLijst;
      ///<summary>
      /// HashCode
      ///</summary>
      private int HashCode;

      ///<summary>
      /// Constructor
      ///</summary>
      ///<param name="BoRec"></param>
      ///<param name="DoRecLijst"></param>
      internal DhDbEboHashRec(DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] DoRecLijst) {
        this.BoRec = BoRec;
        this.DoRecLijst = DoRecLijst;
        //Bereken hashCode hier dan wel in getHashCode()
        HashCode = DoRecLijst[0].Id.GetHashCode();
        for (int i=1; i<DoRecLijst.Length; i++) {
          HashCode ^= DoRecLijst[i].Id.GetHashCode();
          }//for
        }//constructor

      ///<summary>
      /// Override van Equals(Object o) van Object. Dit is nodig voor hash!
      ///</summary>
      ///<remarks>
      /// Bij het testen van Equals(Object o) wordt gebruik gemaakt van de Algemene Id van alle N&Es
      /// (<see cref="DhDbData.MemoryDb.DhDbAlgObjectRec.Id"/>).
      /// GetHashCode() is de integer-exclusive-or van deze Ids.
      ///</remarks>
      public override bool Equals(Object Obj) {
        if (Obj is DhDbEboHashRec) {
          DhDbEboHashRec DhDbEboHashRecObj = (DhDbEboHashRec)Obj;
          // Lists of different length never match, even when one holds every Id of the other.
          if (DoRecLijst.Length != DhDbEboHashRecObj.DoRecLijst.Length) {
            return false;
            }//if
          for (int i=0; i<DoRecLijst.Length; i++) {
            // An array slot left null by BepaalEboDosVanuitEboCursor would throw here; the
            // comparison assumes every slot is filled.
            if (DoRecLijst[i].Id != DhDbEboHashRecObj.DoRecLijst[i].Id) {
              return false;
              }//if
            }//for
          return true;
        } else {
          return false;
          }//if
        }//public override bool

      ///<summary>
      /// Override <see cref="GetHashCode"/>()
      ///</summary>
      public override int GetHashCode() {
        // The hash is fixed at construction, so changing DoRecLijst after the record is in the
        // Hashtable would leave it in the wrong bucket.
        return HashCode;
        }//public int
      
      ///<summary>
      /// Maak string ter diagnostiek, tbv. test van de HashCode-methode.
      ///</summary>
      internal string MaakString() {
        string Retval = BoRec.MaakAlgObjStr();
        for (int i=0; i<DoRecLijst.Length; i++) {
          Retval += DoRecLijst[i].MaakAlgObjStr(); 
          }//for
        return Retval;
        }//internal Strings

      }//private class DhDbEboHashRec

    ///<summary>
    /// Internal class die in HASH-Table wordt geplaatst betreffende combinaties van overlappende BOs of SJs.
    ///</summary>
    private class DhDbBoBotsingRec {
      ///<summary>
      /// Ref naar DhDbAlgObjectRec die de eerste tegengekomen BO|SJ axpresseert in de overlap. De volgorden is niet relevant.
      ///</summary>
      internal DhDbAlgObjectRec BoRec1;
      ///<summary>
      /// Ref naar DhDbAlgObjectRec die de tweede tegengekomen BO|SJ axpresseert in de overlap. De volgorde is niet relevant.
      ///</summary>
      internal DhDbAlgObjectRec BoRec2;
      ///<summary>
      /// HashCode
      ///</summary>
      private int HashCode;

      ///<summary>
      /// Constructor
      ///</summary>
      ///<param name="BoRec1"></param>
      ///<param name="BoRec2"></param>
      internal DhDbBoBotsingRec(DhDbAlgObjectRec BoRec1, DhDbAlgObjectRec BoRec2) {
        this.BoRec1 = BoRec1;
        this.BoRec2 = BoRec2;
        //Bereken hashCode hier dan wel in getHashCode()
        HashCode = BoRec1.Id.GetHashCode() ^ BoRec2.Id.GetHashCode();
        }//constructor

      ///<summary>
      /// Override van Equals(Object o) van Object. Dit is nodig voor hash!
      ///</summary>
      ///<remarks>
      /// Bij het testen van Equals(Object o) wordt gebruik gemaakt van de Algemene Id van BOs c.q. SJs
      /// (<see cref="DhDbData.MemoryDb.DhDbAlgObjectRec.Id"/>), ongeacht de volgorde van beide.
      /// GetHashCode() is de integer-exclusive-or van deze Ids.
      ///</remarks>
      public override bool Equals(Object Obj)
        {
        if (Obj is DhDbBoBotsingRec) {
          DhDbBoBotsingRec DhDbBoBotsingRecObj = (DhDbBoBotsingRec)Obj;
          // Either order counts as the same pair, so a collision found as (x,y) and later as (y,x)
          // adds to one counter.
          return (BoRec1.Id==DhDbBoBotsingRecObj.BoRec1.Id && BoRec2.Id==DhDbBoBotsingRecObj.BoRec2.Id)
            || (BoRec1.Id==DhDbBoBotsingRecObj.BoRec2.Id && BoRec2.Id==DhDbBoBotsingRecObj.BoRec1.Id);
        } else {
          return false;
          }//if
        }//public override bool

      ///<summary>
      /// Override <see cref="GetHashCode"/>()
      ///</summary>
      public override int GetHashCode() {
        return HashCode;
        }//public int
      
      }//private class DhDbBoBotsingRec

    //private constants
    private const int MAX_ADMD = 2000;//maximum aantal deelobjecten in BO tbv dim van tabel bijhouden tbt verdeling over BOs
    /// <summary>
    /// Both the counters and the error report split on this value, so changing it moves objects
    /// between the "POP&lt;=" and "POP&gt;" totals and changes which overlaps are reported.
    /// </summary>
    private const int POPULARITEITSGRENS = 92;//alleen BOs/SJs met POP<=grens worden op overlap gemeld

    ///<summary>
    /// Controleert de overlap tussen alle BOs en/of SJs in de database.
    ///</summary>
    internal void CheckOverlappendeBos(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB) {
      //Alleen Bouwobject en SjabloonBouwobject zijn toegestaan
      CheckOpNietToegestaneAlgObjectTypen(DhDbAlgObjectType.InstantieDeelobject, ref AantError);
      // Every object of these types is logged as Critical and adds one to AantError before the
      // overlap check starts.
      CheckOpNietToegestaneAlgObjectTypen(DhDbAlgObjectType.InstantieFilterBouwobject, ref AantError);
      CheckOpNietToegestaneAlgObjectTypen(DhDbAlgObjectType.InstantieDefinitieBouwobject, ref AantError);
      CheckOpNietToegestaneAlgObjectTypen(DhDbAlgObjectType.InstantiePlaatsingBouwobject, ref AantError);
      //Controleer overlap met behulp van hash-Tables per klasse, met een hash-key bestaande uit alle N&Es per object
      bool LogEboHistogram = true;
      // The histogram array is only allocated when LogEboHistogram is set; every later use of
      // EboFreqArr sits behind the same flag.
      int[] EboFreqArr = null;
      if (LogEboHistogram) {
        //Init tbt bijhouden Histogram per BO
        EboFreqArr = new int[MAX_ADMD];
        }//if
      int OverflowCum = 0;
      int MaxAantEboInBo = -1;
      Guid MaxAantEboBoRecGuid = Guid.Empty;
      Hashtable EboHashTable = new Hashtable();//bevat DhDbEboHashRec gekoppeld aan een BO
      Hashtable OverlapBoTable = new Hashtable();//bevat DhDbBoBotsingRec nav botsing tussen twee BO's en Value met het aantal botsingen
      List<DhDbAlgObjectRec> botsendeEbos = new List<DhDbAlgObjectRec>(); //BOs/SJs zonder EBO (incompleet)
      int AantPopBo=0;//aantal BO/SJ LE 92
      int AantPopGtBo=0;
      int AantPopEbo=0;//aantal EBO op SJ/BO LE 92
      int AantPopGtEbo=0;
      int[] BotsTellerArray = new int[DhDbKlasseSet.MaxAantDotsInBots];
      // Only the class type at index 1 is walked; its classes each get their own tables below, so
      // overlap is only detected within one class.
      DhDbKlasseTypeRec KtRec = HC.MemDbpManager.KlasseTypeSet.Verzameling[1];
      DhDbAlgObjectType[] BoOrSjArr = new DhDbAlgObjectType[] { DhDbAlgObjectType.Bouwobject, DhDbAlgObjectType.SjabloonBouwobject };
      for (int i = 0; i < KtRec.RelatieKlasseType2KlasseRec.Length; i++) {
        // The tables are cleared per class, so a combination seen in one class never collides with
        // one from another class.
        EboHashTable.Clear();
        OverlapBoTable.Clear();
        botsendeEbos.Clear();
        DhDbKlasseRec KlasseRec = KtRec.RelatieKlasseType2KlasseRec[i];
        int AantPopBoIKls = 0;
        int AantPopGtBoIKls = 0;
        int AantPopEboIKls = 0;
        int AantPopGtEboIKls = 0;
        for (int j=0; j<BoOrSjArr.Length; j++) {
          DhDbAlgObjectType AoType = BoOrSjArr[j];//BO's en SJ's
          DhDbAlgObjectTypeRec AoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AoType];
          DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = KlasseRec.GeefKlasseEnAoTypeRec(AoTypeRec);
          if (KlasseEnAoTypeRec.QOmvatAlgObjecten == null) { continue; }//if ==
          for (DhDbQueueItem AoQueueItem=KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; AoQueueItem!=AoQueueItem.QHead; AoQueueItem=AoQueueItem.Next) {
            DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)AoQueueItem.Data;
            if (BoRec.Populariteit <= POPULARITEITSGRENS) {
              AantPopBoIKls++;
            } else {
              AantPopGtBoIKls++;
              }//if
            // The cursor lives in BotsTellerArray, which is shared across all objects and reset by
            // GeefEersteEbo for each one.
            bool More = BoRec.GeefEersteEbo(BotsTellerArray, false);
            if (!More) {
              //Lege BoAlgObjectRec: module-programmeerfout
              botsendeEbos.Add(BoRec);
            } else {
              int CurrentAantEboInBo = 0;
              while (More) {
                CurrentAantEboInBo++;
                if (BoRec.Populariteit <= POPULARITEITSGRENS) {
                  AantPopEboIKls++;
                } else {
                  AantPopGtEboIKls ++;
                  }//if
                //maak een lijst van alle meegenomen DOs: <em>Klasse.AantDeelobjectTypen</em> DO's
                DhDbAlgObjectRec[] DoRecLijst = new DhDbAlgObjectRec[KlasseRec.KlasseBasisRec.AantDeelobjectTypen];
                BoRec.BepaalEboDosVanuitEboCursor(BotsTellerArray, DoRecLijst);
                //Stop DoRecLijst+BO in hash-Table, en raadpleeg ook de Table op een eerder geconstateerde (inmiddels al in de hashtable staande) combi
                DhDbEboHashRec EboHashRec = new DhDbEboHashRec(BoRec, DoRecLijst);
                //Houdt m.b.v. een hashtable bij of de DOs-combi eerder is gevonden: zo ja, tel dan een botsing tussen beide BOs
                if (EboHashTable.ContainsKey(EboHashRec)) {
                  //BO's met onderliggende N&Es zijn overlappend: de combi is al eerder tegengekomen
                  DhDbEboHashRec EerderGevondenEboHashRec = (DhDbEboHashRec)EboHashTable[EboHashRec];
                  //Houdt een BO-BO combi bij die gelijklopend zijn
                  DhDbBoBotsingRec OverlapBoRec = new DhDbBoBotsingRec(BoRec, EerderGevondenEboHashRec.BoRec);
                  if (OverlapBoTable.ContainsKey(OverlapBoRec)) {
                    //verhoog het aantal botsingen
                    int OverlapCount = ((int)OverlapBoTable[OverlapBoRec]);
                    // Hashtable values are boxed ints, so the count is read, incremented and
                    // written back.
                    OverlapBoTable[OverlapBoRec] = OverlapCount + 1;
                  } else {
                    OverlapBoTable.Add(OverlapBoRec, 1);  
                    }//if !ContainsKey ..!
                } else {
                  // Only the first occurrence is stored; the key doubles as the value so the
                  // earlier BO can be read back on a later hit.
                  EboHashTable.Add(EboHashRec, EboHashRec);
                  }//if !EboHashTable.ContainsKey(...)
                //Wijs de tellerArray door
                More = BoRec.GeefVolgendeEbo(BotsTellerArray, null, -1);
                }//while (More)
              // Only objects with at least one EBO and POP<=limit enter the histogram, max and
              // overflow counters.
              if (LogEboHistogram 
                  && BoRec.Populariteit <= POPULARITEITSGRENS) {
                // Counts from 0 to MAX_ADMD-1 fit the array; with MAX_ADMD=2000 a BO with 2000 or
                // more EBOs is only counted in OverflowCum.
                if (CurrentAantEboInBo < MAX_ADMD) {
                  EboFreqArr[CurrentAantEboInBo]++;
                } else {
                  OverflowCum++;
                  }//if
                // The strict comparison keeps the first BO reached when several share the highest
                // count.
                if (CurrentAantEboInBo > MaxAantEboInBo) {
                  MaxAantEboInBo = CurrentAantEboInBo;
                  MaxAantEboBoRecGuid = BoRec.Id;
                  }//if
                }//if
              }//if
            }//while (Verzameling Items)
          }//for (BoOrSjArr)
        DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOSTTBOT", DhDbLogSeverity.Trace, "BOT " + KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + " heeft " + AantPopEboIKls.ToString() +
          " EBOs in " + AantPopBoIKls.ToString() + " BOs/SJs met POP<=" + POPULARITEITSGRENS.ToString() +
          " en " + AantPopGtEboIKls.ToString() +
          " EBOs in " + AantPopGtBoIKls.ToString() + " BOs/SJs met POP>" + POPULARITEITSGRENS.ToString());
        // Class totals are added to the overall totals only after the class trace has been logged.
        AantPopBo += AantPopBoIKls;
        AantPopGtBo += AantPopGtBoIKls;
        AantPopEbo += AantPopEboIKls;
        AantPopGtEbo += AantPopGtEboIKls;
        //Log incomplete BOs/SJs
        botsendeEbos.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpNaam);
        for (int k=0; k<botsendeEbos.Count; k++) {
          AantError++;
          String BoString = botsendeEbos[k].MaakAlgObjStrMetType();
          DhDbLog.LogError("CHOVERLBOS_CHOVERLBOS_BOINCOMPL", DhDbLogSeverity.Error,
              "Incompleet BO/SJ: " + BoString);
          }//for
        //Log overlappende BO-paren waarvan beide POP<=grens hebben
        foreach (DictionaryEntry ent in OverlapBoTable) {
          DhDbBoBotsingRec BoBotsingRec = (DhDbBoBotsingRec)ent.Key;//Value bevat het aantal botsingen
          // Overlaps are counted for all objects but only reported when both have POP<=limit; each
          // reported pair adds one error, however many times it collided.
          if (BoBotsingRec.BoRec1.Populariteit <= POPULARITEITSGRENS
              && BoBotsingRec.BoRec2.Populariteit <= POPULARITEITSGRENS) {
            AantError++;
            int AantKgs = (int)ent.Value;
            String HeadToLog = "BOs/SJs overlappen " + AantKgs.ToString() + " keer: ";
            String BoStr1 = BoBotsingRec.BoRec1.MaakAlgObjStr();
            String BoStr2 = BoBotsingRec.BoRec2.MaakAlgObjStr();
            String BoStr = HeadToLog + BoStr1 + " en " + BoStr2;
            // Pairs with the same name get their own log key, so they can be told apart from pairs
            // with different names.
            if (BoBotsingRec.BoRec1.Naam == BoBotsingRec.BoRec2.Naam) {
              DhDbLog.LogError("CHOVERLBOS_CHOVERLBOS_EBOBOTSNEQ", DhDbLogSeverity.Error,
                "Gelijknamige " + BoStr);
            } else {
              DhDbLog.LogError("CHOVERLBOS_CHOVERLBOS_EBOBOTSNNQ", DhDbLogSeverity.Error, BoStr);
              }//if
            }//if
          }//foreach (OverlapBoRecKey)
        }//for (KtRec)
      DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOSTTALL", DhDbLogSeverity.Trace, 
        "Totaal " + AantPopEbo.ToString() +
        " EBOs in " + AantPopBo.ToString() + " BOs/SJs met POP<=" + POPULARITEITSGRENS.ToString() +
        " en " + AantPopGtEbo.ToString() +
        " EBOs in " + AantPopGtBo.ToString() + " BOs/SJs met POP>" + POPULARITEITSGRENS.ToString());
      if (LogEboHistogram) {
        DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOHISTHD", DhDbLogSeverity.Trace, "EBO-histogram mbt BOs en Sjablonen. POP<=" + POPULARITEITSGRENS.ToString() + ":");
        int AantEbom2 = 0;
        for (int i=0; i<MAX_ADMD; i++) {
          if (EboFreqArr[i] > 0) {
            // Example: if 5 BOs each have 3 EBOs, this bucket adds 3*5=15 EBOs to the running
            // total.
            int Aant = i*EboFreqArr[i];
            AantEbom2 += Aant;
            DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOHISTOG", DhDbLogSeverity.Trace, "#EboInBo/Sj=" + i.ToString() + " Freq=" + EboFreqArr[i].ToString() +
                    " #Ebo=" + Aant.ToString() + " Cumulatief#Ebo=" + AantEbom2.ToString());
            }//if
          }//for
        if (OverflowCum > 0) {
          DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOHSTOFL", DhDbLogSeverity.Trace, "#EboInBo/Sj>=" + MAX_ADMD.ToString() + " #=" + OverflowCum.ToString());
          }//if
        DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_EBOHSTCUM", DhDbLogSeverity.Trace, "Cumulatief#Ebo=" + AantEbom2.ToString() + " (excl overflow)");
        DhDbAlgObjectRec AoRec;
        // When no BO was counted, the Guid stays empty and the lookup is expected to find nothing,
        // so the type string stays empty and the count logs as -1.
        HC.MemDbpManager.AlgObjectSet.DHash.TryGetValue(MaxAantEboBoRecGuid, out AoRec);
        String BoType = AoRec != null ? AoRec.MaakAlgObjStrMetType() : "";
        DhDbLog.LogTrace("CHOVERLBOS_CHOVERLBOS_MAXBO", DhDbLogSeverity.Trace, "BO/SJ met meeste EBOs=" + BoType + MaxAantEboBoRecGuid.ToString() + " #EBO=" + MaxAantEboInBo.ToString());
        }//if
      }//CheckOverlappendeBos

    ///<summary>
    /// Controleert of er objecten zijn met het opgegeven, niet toegestane type
    ///</summary>
    private void CheckOpNietToegestaneAlgObjectTypen(DhDbAlgObjectType AoTp, ref int AantError) {
      DhDbAlgObjectTypeRec AoTpRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AoTp];
      for (int i = 0; i < AoTpRec.RelatieAoType2KlasseEnAoType.Length; i++) {
        DhDbKlasseEnAoTypeRec KlasseEnAoTpRec = AoTpRec.RelatieAoType2KlasseEnAoType[i];
        // A class without objects of this type has no queue, and is skipped.
        if (KlasseEnAoTpRec.QOmvatAlgObjecten != null) {
          for (DhDbQueueItem AoQueueItem = KlasseEnAoTpRec.QOmvatAlgObjecten.Next;
              AoQueueItem != AoQueueItem.QHead;
              AoQueueItem = AoQueueItem.Next) {
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)AoQueueItem.Data;
            string AoOms = AoRec.MaakAlgObjStrMetType();
            DhDbLog.LogError("CHOVERLBOS_CHONTAOTP_AOTP", DhDbLogSeverity.Critical, "DB bevat " + AoOms + " met niet-toegestaan AlgObjectType: " + AoTp.ToString());
            AantError++;
            } // for AoQueuItem
          }//if
        } // for KlasseAoTpRec
      }//void
    
    }//internal class DhDbChOverlappendeBos

  }//namespace
