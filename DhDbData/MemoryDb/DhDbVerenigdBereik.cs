/*
 * Builds, for one value type, the combined set of discrete values and intervals that one or more
 * Ebo ranges cover, and counts how often each entry occurs. Each instance owns two circular queues
 * with sentinel heads, one of values and one of intervals, both kept in ascending order so that an
 * insert can resume from where the previous one landed. Per Ebo, AddWaardeVoorEbo and
 * AddBereikVoorEbo fill the queues: small integer intervals are expanded into single values and
 * overlapping intervals are folded together. MatchWaardenOpIntervallen marks values that lie
 * inside an interval. VoegEboVerenigdBereikToeAanTotaalVerenigdBereik moves an Ebo instance's
 * content into a total instance, where MergeIntervallenInTotaalVerenigdBereik folds overlaps
 * between Ebos and VerzamelResultaat produces a value list and a DhBereik.
 */
using System;
using DorviNo;
using LorsaLin;
using System.Collections.Generic;

namespace DhDbData.MemoryDb {
  /// <summary>
  /// An instance serves either as one Ebo's range or as the running total;
  /// VoegEboVerenigdBereikToeAanTotaalVerenigdBereik empties the Ebo instance's queues as it fills
  /// the total.
  /// </summary>
  internal class DhDbVerenigdBereik {

    /// <summary>
    /// Integer intervals whose inclusive range holds at most this many integers are stored as
    /// separate discrete values; e.g. &lt;4;15&gt; nets to [5;14], which holds 10 integers, so 5 to
    /// 14 are added one by one, while [1;20] holds 20 and stays an interval.
    /// </summary>
    private const int MAX_AANTAL_DISCRETE_ITEMS_IN_INTERVAL_TE_VERWERKEN_ALS_VERZAMELING_WAARDEN = 
          10;

    /// <summary>
    /// Value type passed to every type check and comparison in this class; Reset keeps the current
    /// type when it is given DhOnbepaald.
    /// </summary>
    internal eItemWaardeType   WaardeType;
    /// <summary>
    /// MergeIntervallenInTotaalVerenigdBereik asserts this is false on entry and sets it
    /// afterwards, so merging twice without a Reset trips the assertion.
    /// </summary>
    internal bool              IntervallenZijnGemerged;
    /// <summary>
    /// Sentinel head of a circular queue of DhDbDiscreetBereikElement; iteration runs from Next
    /// until it returns to the head, and AddWaarde keeps the items ascending with no two comparing
    /// equal.
    /// </summary>
    internal DhDbQueueItem     DiscreetSetQHead;
    /// <summary>
    /// Sentinel head of a circular queue of DhDbIntervalBereikElement, ordered by minimum and then
    /// by maximum as DhDbIntervalBereikElement.Compare defines.
    /// </summary>
    internal DhDbQueueItem     IntervalSetQHead;
    /// <summary>
    /// Set on the total when a second Ebo's intervals are inserted beside existing ones;
    /// AddBereikIntervalVoorTotaal only sorts and never folds, so
    /// MergeIntervallenInTotaalVerenigdBereik walks the queue only when this is true.
    /// </summary>
    private bool               IntervallenVanMeerdereEbosAanwezig;

    /// <summary>
    /// Calls DhDbDataManager.CheckInitialisatieIsGedaan before the class is first used.
    /// </summary>
    static DhDbVerenigdBereik() {
      DhDbDataManager.CheckInitialisatieIsGedaan();
    }

    internal DhDbVerenigdBereik(eItemWaardeType WaardeType,
                                bool            IntervallenZijnGemerged) {
      this.WaardeType             = WaardeType;
      this.IntervallenZijnGemerged = IntervallenZijnGemerged;
      // Both heads are made by MaakQHead with this instance passed in, and start out empty.
      DiscreetSetQHead             = DhDbQueueItem.MaakQHead(this);
      IntervalSetQHead             = DhDbQueueItem.MaakQHead(this);
    }

    /// <summary>
    /// Empties both queues and clears the multi-Ebo flag so that the instance can be reused.
    /// </summary>
    internal void Reset(eItemWaardeType WaardeType,
                        bool            IntervallenZijnGemerged) {
      // DhOnbepaald means "keep the current type", so a reset never leaves the instance without a
      // type.
      if (WaardeType != eItemWaardeType.DhOnbepaald)
      {
        this.WaardeType = WaardeType;
      }
      this.IntervallenZijnGemerged = IntervallenZijnGemerged;
      DiscreetSetQHead.ResetQHead();
      IntervalSetQHead.ResetQHead();
      IntervallenVanMeerdereEbosAanwezig = false;
    }

    /// <summary>
    /// Returns the discrete values in ascending order, each wrapped in a DhDbZkWaardeInfo that is
    /// given MetWaardeFrequenties, and a new DhBereik with Kategorie DhVoldoet that holds every
    /// interval in queue order. The queues themselves are not changed.
    /// </summary>
    internal void VerzamelResultaat(out List<DhDbZkWaardeInfo>    WaardenLijst,
                                    out LorsaLin.DhBereik          BereikIntervallen,
                                    bool                          MetWaardeFrequenties) {
      DhDbQueueItem QI;
      DhDbIntervalBereikElement  IntervalRec;

      // The counts are used only as initial capacities for the two result lists.
      uint CountWaarden   = DhDbQueueItem.TelAantalQItemsInQueue(DiscreetSetQHead);
      uint CountIntervals = DhDbQueueItem.TelAantalQItemsInQueue(IntervalSetQHead);
      WaardenLijst = new List<DhDbZkWaardeInfo>((int)CountWaarden);
      BereikIntervallen = new LorsaLin.DhBereik((int)CountIntervals);
      BereikIntervallen.Kategorie = eBereikKategorie.DhVoldoet;

      for (QI = DiscreetSetQHead.Next; QI!=DiscreetSetQHead; QI = QI.Next) {
        DhDbZkWaardeInfo WaardeInfo = new DhDbZkWaardeInfo((DhDbDiscreetBereikElement)QI.Data,
                                                           MetWaardeFrequenties);
        WaardenLijst.Add(WaardeInfo);
      }

      for (QI = IntervalSetQHead.Next; QI!=IntervalSetQHead; QI = QI.Next) {
        IntervalRec = (DhDbIntervalBereikElement)QI.Data;
        // The element's own Interval object is handed to the DhBereik, so any widening done by
        // earlier merges shows up in the result.
        BereikIntervallen.Add(IntervalRec.Interval);
      }
    }

    /// <summary>
    /// Folds overlapping or touching intervals of the total in one pass, relying on the queue being
    /// sorted by minimum. The pivot is the last interval kept; each following interval either
    /// starts beyond the pivot's end and becomes the new pivot, or is absorbed into the pivot.
    /// Example: [1;5] freq 2, [3;8] freq 1 and [10;12] freq 1 become [1;8] freq 3 and [10;12] freq
    /// 1.
    /// </summary>
    internal void MergeIntervallenInTotaalVerenigdBereik() {
      DhDbQueueItem       PivotQI;
      DhDbQueueItem       CurQI;
      DhDbIntervalBereikElement   PivotIntervalRec;
      DhDbIntervalBereikElement   CurIntervalRec;

      DorviNo.DhDbLog.LogAssert(!IntervallenZijnGemerged, "MDBVNGBRK_MRGIITOTVB_MERGED");
      // Without intervals from several Ebos nothing is walked and only the flag is set. When the
      // flag is true, the queue is known to be non-empty, so the first item is a real interval.
      if (IntervallenVanMeerdereEbosAanwezig) {
        PivotQI = IntervalSetQHead.Next;
        PivotIntervalRec = (DhDbIntervalBereikElement)PivotQI.Data;

        for (CurQI = PivotQI.Next; CurQI != IntervalSetQHead; ) {
          CurIntervalRec = (DhDbIntervalBereikElement)CurQI.Data;

          // Cur lies fully above the pivot. Cur becomes the new pivot and the loop moves on.
          if (DhDbIntervalBereikElement.MinBIsGroterDanMaxA(WaardeType, 
                                                            PivotIntervalRec.Interval,
                                                            CurIntervalRec.Interval)) {
            PivotQI          = CurQI;
            PivotIntervalRec = CurIntervalRec;
            CurQI = CurQI.Next;
          } else {
            // Hier: maximum van pivot vergeleken met maximum van CurIntervalRec

            if (DhDbIntervalBereikElement.CompareMaxMax(WaardeType, 
                                                        PivotIntervalRec.Interval,
                                                        CurIntervalRec.Interval)==-1) {
              // Only a strictly larger maximum widens the pivot. A pivot without a maximum counts
              // as unbounded, and MinBIsGroterDanMaxA is false for it, so it absorbs every later
              // interval.
              PivotIntervalRec.Interval.Maximum            = CurIntervalRec.Interval.Maximum;
              PivotIntervalRec.Interval.InclusiefMaximum = CurIntervalRec.Interval.InclusiefMaximum;
            }
            // The absorbed interval's frequency is added to the pivot's, so the merged interval
            // keeps the counts of its parts.
            PivotIntervalRec.Frequentie += CurIntervalRec.Frequentie;
            // Cur is unlinked and the loop continues from the item returned; the pivot stays where
            // it is.
            CurQI = CurQI.VerwijderUitQEnStapVerder();
          }
        }
      }
      // Set even when no walk was needed.
      IntervallenZijnGemerged = true;
    } // MergeIntervallenInTotaalVerenigdBereik()

    /// <summary>
    /// Marks each discrete value that lies inside an interval: ZitInInterval becomes true, and the
    /// interval's frequency is added to the value's. Both queues are ascending, so values are
    /// scanned from a start point that only moves forward. Example: values 2, 6, 9 and intervals
    /// [5;7], [8;10]. For [5;7], 2 is skipped, 6 matches and becomes the start point, and 9 ends
    /// the scan. For [8;10], the scan starts at 6, skips it and matches 9.
    /// </summary>
    internal void MatchWaardenOpIntervallen() {
      DhDbQueueItem       PivotWaardeQI;
      DhDbQueueItem       CurWaardeQI;
      DhDbQueueItem       CurIntervalQI;
      DhDbIntervalBereikElement    IntervalRec;
      bool                AfbrekenInnerlijkeLoop;
      int                 DhWaardeCompResult;

      // Nothing can match when either queue is empty.
      if (DhDbQueueItem.IsQHeadNullOfLeeg(DiscreetSetQHead) ||
          DhDbQueueItem.IsQHeadNullOfLeeg(IntervalSetQHead)) return;

      // Values below one interval are also below every later interval, which starts no lower, so
      // they never need to be scanned again.
      PivotWaardeQI = DiscreetSetQHead.Next;
      for (CurIntervalQI = IntervalSetQHead.Next; CurIntervalQI != IntervalSetQHead; CurIntervalQI = CurIntervalQI.Next) {
        IntervalRec = (DhDbIntervalBereikElement)CurIntervalQI.Data;

        // Stays true until this interval's scan meets a value that is inside it or above it.
        AfbrekenInnerlijkeLoop = true;
        for (CurWaardeQI = PivotWaardeQI; CurWaardeQI != DiscreetSetQHead; CurWaardeQI = CurWaardeQI.Next) {
          DhDbDiscreetBereikElement WaardeRec   = (DhDbDiscreetBereikElement)CurWaardeQI.Data;

          DhWaardeCompResult = DhDbIntervalBereikElement.CompareWaardeMetInterval(WaardeRec.Waarde,
                                                                                  IntervalRec.Interval,
                                                                                  WaardeType);
          if (DhWaardeCompResult==0) {
            if (AfbrekenInnerlijkeLoop) {
              AfbrekenInnerlijkeLoop = false;
              // The next interval's scan starts at this first match, so a value can also be
              // matched by that next interval.
              PivotWaardeQI = CurWaardeQI;
            }
            WaardeRec.Frequentie   += IntervalRec.Frequentie;
            WaardeRec.ZitInInterval = true;
          } else if (DhWaardeCompResult==1) {
            // A value above the interval ends the scan. If nothing matched yet, that value becomes
            // the start point for the next interval. Values below the interval fall through and
            // the scan continues.
            if (!AfbrekenInnerlijkeLoop) {
              break;
            } else {
              AfbrekenInnerlijkeLoop = false;
              PivotWaardeQI = CurWaardeQI;
              break;
            }
          }
        } // for (CurWaardeQI = PivotWaardeQI; CurWaardeQI != DiscreetSetQHead; CurWaardeQI = CurWaardeQI.Next) {
        // Still true only when every remaining value lies below this interval; later intervals
        // start no lower and cannot hold any of them, so matching stops.
        if (AfbrekenInnerlijkeLoop) {
          break;
        }
      }
    } // MatchWaardenOpIntervallen()

    /// <summary>
    /// Moves an Ebo range's content into the total and leaves the Ebo's queues empty. In the total,
    /// a value's Frequentie counts the Ebos in which the value occurs outside every interval: each
    /// Ebo adds 1 for it, or 0 when ZitInInterval is set, whatever the value's own count in the Ebo
    /// was. Each Ebo interval counts 1, and intervals from different Ebos that compare equal share
    /// one element. The ZitInInterval read here is the flag set by MatchWaardenOpIntervallen.
    /// </summary>
    internal static void VoegEboVerenigdBereikToeAanTotaalVerenigdBereik(
                              DhDbVerenigdBereik EboVerenigdBereik,
                              DhDbVerenigdBereik TotaalVerenigdBereik) 
	{
      DhDbQueueItem WaardeSetQHead;
      DhDbQueueItem CurWaardeQI;
      DhDbDiscreetBereikElement  WaardeRec;
      bool                    IncrementFrequentieBijNieuweWaarde;
      DhDbQueueItem           VorigWaardeQItem;
      DhDbQueueItem           IntervalSetQHead;
      DhDbQueueItem           CurIntervalQI;
      DhDbIntervalBereikElement    IntervalRec;
      DhDbQueueItem           VorigIntervalQItem;

      //
      // A. Hanteer "WaardeSet" in beide verenigde Bereiken:
      if (!DhDbQueueItem.IsQHeadNullOfLeeg(EboVerenigdBereik.DiscreetSetQHead)) {
        if (DhDbQueueItem.IsQHeadNullOfLeeg(TotaalVerenigdBereik.DiscreetSetQHead)) { 
          // * Wanneer totaal WaardeSetQHead leeg is, kan Ebo-WaardeSetQHead
          //    er gewoon in verplaatst worden, en totaal in EboQ gezet,
          WaardeSetQHead = TotaalVerenigdBereik.DiscreetSetQHead;
          TotaalVerenigdBereik.DiscreetSetQHead = EboVerenigdBereik.DiscreetSetQHead;
          EboVerenigdBereik.DiscreetSetQHead = WaardeSetQHead;

          // Omdat de inhoud uit het Ebo het totaal belandt, kan de inhoud van frequentie veld nu 
          // gecorrigeerd worden: het totaal-veld tellend aantal waarden, het Ebo-veld tellend aantal intervallen.
          // Reset de Ebo-waarden naar 2 betekenissen:
          // a. De Ebo-waarden die in het totaal in hetzelfde interval zat, hoeven niet opnieuw 
          //    in het totaal verwerkt te worden
          //    --> die krijgen Frequentie=0;
          // b. De Ebo-waarden die niet in hetzelfde interval met de dezelfde waarde voorkwamen in het
          //    totaal, krijgen Frequentie=1;
          for (CurWaardeQI=TotaalVerenigdBereik.DiscreetSetQHead.Next;
               CurWaardeQI!=TotaalVerenigdBereik.DiscreetSetQHead;
                  CurWaardeQI = CurWaardeQI.Next) {
            WaardeRec = (DhDbDiscreetBereikElement)CurWaardeQI.Data;
            // Example: Ebo values a with Frequentie 3 outside intervals and b with ZitInInterval
            // set end up in the total as a with 1 and b with 0.
            if (!WaardeRec.ZitInInterval) {
              WaardeRec.Frequentie = 1;
            } else {
              WaardeRec.Frequentie =  0;
            }
          }
          

        } else {
          // * In het andere geval worden alle waarden in Ebo-WaardeSetQ één voor één 
          //   opgenomen in het totaalbereik, met correctie van vooral de frequentie
          //   op het moment dat er door die waarden herhaald voorkomen.
          VorigWaardeQItem = null;
          // Both queues are ascending under the same comparison, so handing back the item last
          // inserted or updated lets each AddWaarde resume from there. The whole Ebo is then
          // merged in a single pass over the total.
          for (CurWaardeQI = EboVerenigdBereik.DiscreetSetQHead.Next; 
               CurWaardeQI != EboVerenigdBereik.DiscreetSetQHead; 
                 CurWaardeQI = CurWaardeQI.Next) {
            WaardeRec = (DhDbDiscreetBereikElement)CurWaardeQI.Data;

            // ZitInInterval: true --> IncrementFrequentieBijNieuweWaarde: false;
            IncrementFrequentieBijNieuweWaarde = !WaardeRec.ZitInInterval;
            // In the total, ZitInInterval is only ever switched on, so a value that lies inside an
            // interval in any Ebo stays marked.
            VorigWaardeQItem = TotaalVerenigdBereik.AddWaarde(WaardeRec.Waarde,                   
                                                              VorigWaardeQItem,
                                                              IncrementFrequentieBijNieuweWaarde,
                                                              WaardeRec.ZitInInterval);
          }
          // The total now holds its own elements for these values, and the Ebo's queue is emptied.
          EboVerenigdBereik.DiscreetSetQHead.ResetQHead();
        }
      } // if (!DhDbQueueItem.IsQHeadNullOfLeeg(EboVerenigdBereik.DiscreetSetQHead))

      //
      // B. Hanteer "IntervalSet" in beide verenigde Bereiken:
      if (!DhDbQueueItem.IsQHeadNullOfLeeg(EboVerenigdBereik.IntervalSetQHead)) {
        // The same head swap as for values: the total takes the Ebo's filled interval queue and
        // hands its empty head to the Ebo.
        if (DhDbQueueItem.IsQHeadNullOfLeeg(TotaalVerenigdBereik.IntervalSetQHead)) {
          // * Wanneer totaal IntervalSetQHead leeg is, kan Ebo-IntervalSetQHead
          //    er gewoon in verplaatst worden, en totaal in EboQ gezet,
          IntervalSetQHead = TotaalVerenigdBereik.IntervalSetQHead;
          TotaalVerenigdBereik.IntervalSetQHead = EboVerenigdBereik.IntervalSetQHead;
          EboVerenigdBereik.IntervalSetQHead = IntervalSetQHead;

          // Reset detail-frequentie, die toch voor iedere Ebo 1x moet worden opgehoogd ivm het rapport.
          for (CurIntervalQI=TotaalVerenigdBereik.IntervalSetQHead.Next;
               CurIntervalQI!=TotaalVerenigdBereik.IntervalSetQHead;
                  CurIntervalQI = CurIntervalQI.Next) {
            IntervalRec = (DhDbIntervalBereikElement)CurIntervalQI.Data;
            // Example: an Ebo interval whose Frequentie grew to 3 through folding enters the total
            // with 1.
            IntervalRec.Frequentie = 1;
          }

        } else

        {
          // * In het andere geval moeten alle intervallen in Ebo-IntervalSetQ één voor één 
          //   opgenomen worden in het totaalbereik.
          TotaalVerenigdBereik.IntervallenVanMeerdereEbosAanwezig = true;
          VorigIntervalQItem = null;
          // The Ebo's intervals are ascending, so passing the last updated item back lets each
          // insert resume after it.
          for (CurIntervalQI = EboVerenigdBereik.IntervalSetQHead.Next; 
               CurIntervalQI != EboVerenigdBereik.IntervalSetQHead; 
               CurIntervalQI = CurIntervalQI.Next) {
            IntervalRec = (DhDbIntervalBereikElement)CurIntervalQI.Data;
            VorigIntervalQItem = TotaalVerenigdBereik.AddBereikIntervalVoorTotaal(IntervalRec.Interval,
                                                                                  VorigIntervalQItem);
          }
          // The total's new elements wrap the same Interval objects, which a later merge may
          // widen; the Ebo's queue no longer holds them after this reset.
          EboVerenigdBereik.IntervalSetQHead.ResetQHead();
        }
      } // if (!DhDbQueueItem.IsQHeadNullOfLeeg(EboVerenigdBereik.IntervalSetQHead))
    } // VoegEboVerenigdBereikToeAanTotaalVerenigdBereik()

    /// <summary>
    /// Adds one value for an Ebo with frequency 1, or adds 1 to an equal stored value. A null
    /// value, or one that fails the type check for WaardeType, is dropped without notice.
    /// </summary>
    internal void AddWaardeVoorEbo(object Waarde) 
	{
      object WaardeNetteOpslag = DhDbDiscreetBereikElement.MaakNetteWaarde(Waarde, 
                                                                           WaardeType);
      if (WaardeNetteOpslag!=null) {
        AddWaarde(WaardeNetteOpslag,
                  null, 
                  true,          // increment Freq
                  false);        // niet in interval
      }
    } // AddWaardeVoorEbo()

    /// <summary>
    /// Sends each rule of the range to the matching handler: interval rules go through interval
    /// netting, and list rules add each listed value. Any other rule type raises an assertion log
    /// and adds nothing.
    /// </summary>
    internal void AddBereikVoorEbo(LorsaLin.DhBereik Bereik)  
	{
      int CteBereikRegel;
      LorsaLin.DhBereikRegel BereikRegel;

      for (CteBereikRegel = 0; CteBereikRegel<Bereik.Count; CteBereikRegel++) {
        BereikRegel = (LorsaLin.DhBereikRegel)Bereik[CteBereikRegel];
        if (BereikRegel is LorsaLin.DhBereikInterval) {
          AddBereikIntervalVoorEbo(BereikRegel as LorsaLin.DhBereikInterval);
        } else if (BereikRegel is LorsaLin.DhBereikLijst) {
          AddBereikLijstVoorEbo(BereikRegel as LorsaLin.DhBereikLijst);
        }
        else
        {
          DhDbLog.LogAssert(false, "MDBVNGBRK_ADBRKVEBO_BRKRGLTP");
        }
      }
    }

    /// <summary>
    /// Writes the whole range to the trace log under Tag: a header with the type, the merged flag
    /// and both counts, then one line per value and one per interval.
    /// </summary>
    internal void Dump(string Tag) 
	{
      uint                 Cte;
      DhDbQueueItem        QI;
      uint                 CountWaarden;
      uint                 CountIntervals;
      DhDbDiscreetBereikElement    WaardeRec;
      DhDbIntervalBereikElement    IntervalRec;
      string               StringIntervalGrens;
      LorsaLin.DhBereikInterval     Interval;

      CountWaarden = DhDbQueueItem.TelAantalQItemsInQueue(DiscreetSetQHead);
      CountIntervals = DhDbQueueItem.TelAantalQItemsInQueue(IntervalSetQHead);
      DhDbLog.LogTrace("MDBVNGBRK_DUMP_START", DhDbLogSeverity.Kopie,
                              Tag + ":  WType=" + WaardeType.ToString() 
                              + ", IntervallenZijnGemerged"
                              + DhDbTools.Bool2String(IntervallenZijnGemerged)
                              + ", #Waarde=" + CountWaarden.ToString()
                              + ", #Interval=" + CountIntervals.ToString());

      Cte = 0;
      for (QI = DiscreetSetQHead.Next; QI != DiscreetSetQHead; QI = QI.Next) {
        WaardeRec = (DhDbDiscreetBereikElement)QI.Data;

        DhDbLog.LogTrace("MDBVNGBRK_DUMP_WAARD", DhDbLogSeverity.Kopie,
                                "Waarde[" + Cte.ToString() 
                                + "]=[" + WaardeRec.Waarde.ToString() 
                                + "], freq=" + WaardeRec.Frequentie.ToString()
                                + ", ZitInInterval="
                                + DhDbTools.Bool2String(WaardeRec.ZitInInterval));
        ++Cte;
      }

      Cte = 0;
      for (QI = IntervalSetQHead.Next; QI != IntervalSetQHead; QI = QI.Next) {
        IntervalRec = (DhDbIntervalBereikElement)QI.Data;
        Interval = IntervalRec.Interval;
        StringIntervalGrens = "Interval[" + Cte.ToString() + "]=";
        // Bounds are written as "[" or "]" when inclusive and "<" or ">" when exclusive, so [3;7>
        // means from 3 inclusive to 7 exclusive.
        if (Interval.InclusiefMinimum) {
          StringIntervalGrens += "[";
        } else {
          StringIntervalGrens += "<";
        }
        // A missing minimum is written as "---" and a missing maximum as "+++".
        if (Interval.Minimum==null) {
          StringIntervalGrens += "---";
        } else {
          StringIntervalGrens += Interval.Minimum.ToString() + ";";
        }
        if (Interval.Maximum==null) {
          StringIntervalGrens += "+++";
        } else {
          StringIntervalGrens += Interval.Maximum.ToString();
        }
        if (Interval.InclusiefMaximum) {
          StringIntervalGrens += "]";
        } else {
          StringIntervalGrens += ">";
        }

        DhDbLog.LogTrace("MDBVNGBRK_DUMP_INTERVAL", DhDbLogSeverity.Kopie,
                                StringIntervalGrens 
                                + ", freq=" + IntervalRec.Frequentie.ToString());
        ++Cte;
      }
    }

	#region Interne methoden

    /// <summary>
    /// Handles the first existing interval that is not entirely below the new interval, which is
    /// passed in as PivotInterval. The minima and maxima of the current and the new interval are
    /// compared to pick a case. Returns true when the new interval reaches past the current one. In
    /// that case the current element has been widened to cover it, has become the pivot element,
    /// and CurQI has moved on, because later intervals may also overlap. Returns false when the new
    /// interval ends within or before the current one.
    /// </summary>
    private bool VerwerkIntervalEersteContact(LorsaLin.DhBereikInterval   PivotInterval, 
                                              DhDbIntervalBereikElement  CurIntervalRec,
                                          ref  DhDbIntervalBereikElement PivotIntervalRec,
                                          ref  DhDbQueueItem             CurQI)
	{
      bool AfbreekPad = false;      
      int CompareMinMin;
      int CompareMaxMax;

      CompareMinMin = DhDbIntervalBereikElement.CompareMinMin(WaardeType, 
                                                              CurIntervalRec.Interval, 
                                                              PivotInterval);
      CompareMaxMax = DhDbIntervalBereikElement.CompareMaxMax(WaardeType,
                                                              CurIntervalRec.Interval, 
                                                              PivotInterval);
      // The current interval starts later than the new one.
      if (CompareMinMin==1) {      // minimum van CurIntervalRec groter dan minimum van pivot
        if (CompareMaxMax==1) {      // maximum van CurIntervalRec groter dan maximum van pivot
          // The new interval ends before the current one starts, e.g. new [1;3] and current [5;7].
          // It is inserted as its own element just before the current one, which keeps the queue
          // ascending.
          if (DhDbIntervalBereikElement.MinBIsGroterDanMaxA(WaardeType,
                                                            PivotInterval, 
                                                            CurIntervalRec.Interval)) {
            PivotIntervalRec = new DhDbIntervalBereikElement(PivotInterval);
            CurQI.VoegAanQToeVlakVoor(PivotIntervalRec);
            AfbreekPad = false;
          } else {
            // Partial overlap: e.g. new [1;6] and current [5;9] give a current of [1;9] with its
            // frequency raised by 1. Later intervals lie beyond the current one and are untouched.
            CurIntervalRec.Frequentie++;
            CurIntervalRec.Interval.Minimum            = PivotInterval.Minimum;
            CurIntervalRec.Interval.InclusiefMinimum = PivotInterval.InclusiefMinimum;
            AfbreekPad     = false;
          }
        } else if (CompareMaxMax==0) {
          CurIntervalRec.Frequentie++;
          CurIntervalRec.Interval.Minimum            = PivotInterval.Minimum;
          CurIntervalRec.Interval.InclusiefMinimum = PivotInterval.InclusiefMinimum;
          AfbreekPad = false;
        } else {
          // The new interval covers the current one, e.g. new [1;20] and current [5;9]. The
          // current one takes the new bounds and scanning goes on, since [1;20] may overlap
          // further intervals.
          CurIntervalRec.Frequentie++;
          CurIntervalRec.Interval.Minimum            = PivotInterval.Minimum;
          CurIntervalRec.Interval.InclusiefMinimum = PivotInterval.InclusiefMinimum;
          CurIntervalRec.Interval.Maximum            = PivotInterval.Maximum;
          CurIntervalRec.Interval.InclusiefMaximum = PivotInterval.InclusiefMaximum;
          PivotIntervalRec = CurIntervalRec;
          CurQI = CurQI.Next;
          AfbreekPad = true;
        }
      } else if (CompareMinMin==0) {
        // With equal minima, a current interval that reaches at least as far contains the new one,
        // so only its frequency rises. Otherwise the current interval is extended to the new
        // maximum and scanning continues.
        if (CompareMaxMax==1) {
          CurIntervalRec.Frequentie++;
          AfbreekPad = false;
        } else if (CompareMaxMax==0) {
          CurIntervalRec.Frequentie++;
          AfbreekPad = false;
        } else {
          CurIntervalRec.Frequentie++;
          CurIntervalRec.Interval.Maximum            = PivotInterval.Maximum;
          CurIntervalRec.Interval.InclusiefMaximum = PivotInterval.InclusiefMaximum;
          PivotIntervalRec = CurIntervalRec;
          CurQI = CurQI.Next;
          AfbreekPad = true;
        }
      } else {
        // The current interval starts earlier. The caller has ruled out "entirely below", so the
        // new interval starts inside the current one, and the handling matches the equal-minimum
        // case.
        if (CompareMaxMax==1) {
          CurIntervalRec.Frequentie++;
          AfbreekPad = false;
        } else if (CompareMaxMax==0) {
          CurIntervalRec.Frequentie++;
          AfbreekPad = false;
        } else {
          CurIntervalRec.Frequentie++;
          CurIntervalRec.Interval.Maximum            = PivotInterval.Maximum;
          CurIntervalRec.Interval.InclusiefMaximum = PivotInterval.InclusiefMaximum;
          PivotIntervalRec = CurIntervalRec;
          CurQI = CurQI.Next;
          AfbreekPad = true;
        }
      }
      // The caller continues scanning on true and stops on false.
      return AfbreekPad;
    }

    /// <summary>
    /// Handles each interval after the pivot has been widened, comparing its maximum with the
    /// pivot's. If it starts beyond the pivot's end, it stays separate and scanning stops. If it
    /// overlaps or touches and reaches further, the pivot takes its maximum and frequency, it is
    /// removed, and scanning stops. If it ends at or before the pivot's maximum, it is absorbed and
    /// removed, and scanning continues with the next item.
    /// </summary>
    private bool VerwerkIntervalVervolgContact(DhDbIntervalBereikElement PivotIntervalRec, 
                                               DhDbIntervalBereikElement CurIntervalRec,
                                           ref  DhDbQueueItem            CurQI)
	{
      bool AfbreekPad;
      int CompareMaxMax;

      CompareMaxMax = DhDbIntervalBereikElement.CompareMaxMax(WaardeType, 
                                                              CurIntervalRec.Interval,
                                                              PivotIntervalRec.Interval);
      // Example: pivot [40;100] and current [90;120] overlap, so the pivot becomes [40;120]. With
      // current [110;120], the intervals stay apart.
      if (CompareMaxMax==1) {
        if (DhDbIntervalBereikElement.MinBIsGroterDanMaxA(WaardeType, 
                                                          PivotIntervalRec.Interval, 
                                                          CurIntervalRec.Interval)) {
          AfbreekPad = false;
        } else {
          PivotIntervalRec.Frequentie    += CurIntervalRec.Frequentie;
          PivotIntervalRec.Interval.Maximum            = CurIntervalRec.Interval.Maximum;
          PivotIntervalRec.Interval.InclusiefMaximum = CurIntervalRec.Interval.InclusiefMaximum;
          // No step is taken after removal because the caller stops scanning here.
          CurQI.VerwijderUitQ();
          AfbreekPad = false;
        }
      } else if (CompareMaxMax==0) {
        PivotIntervalRec.Frequentie    += CurIntervalRec.Frequentie;
        CurQI.VerwijderUitQ();
        AfbreekPad = false;
      } else {
        // The interval lies wholly inside the pivot, so it is absorbed, and the scan moves to the
        // next item, which may also overlap.
        PivotIntervalRec.Frequentie    += CurIntervalRec.Frequentie;
        CurQI = CurQI.VerwijderUitQEnStapVerder();
        AfbreekPad = true;
      }
      return AfbreekPad;
    }

    /// <summary>
    /// Inserts an interval into the total's queue in ascending Compare order, without folding
    /// overlaps. An interval that compares equal only raises the existing element's frequency. The
    /// search starts after VorigUpdatedQItem when one is given. The returned item lets the next
    /// call resume from there, so successive calls must pass intervals in ascending order.
    /// </summary>
    private DhDbQueueItem AddBereikIntervalVoorTotaal(LorsaLin.DhBereikInterval  Interval,
                                                  DhDbQueueItem      VorigUpdatedQItem)
	{
      LorsaLin.DhBereikInterval NewInterval = Interval;
      DhDbQueueItem CurIntervalQI;
      DhDbIntervalBereikElement CurIntervalRec;
      DhDbIntervalBereikElement NewIntervalRec;
      DhDbQueueItem UpdatedQItem;
      int DhIntervalCompResult;

      if (VorigUpdatedQItem==null) {
        CurIntervalQI = IntervalSetQHead.Next;
      } else {
        CurIntervalQI = VorigUpdatedQItem.Next;
      }

      for (;;) {
        // Reaching the head counts as "greater", so the new interval is inserted before the head,
        // which puts it at the end of the queue.
        if (CurIntervalQI == CurIntervalQI.QHead) {
          CurIntervalRec = null;  // voor de case nodig (anders compilerfout)
          DhIntervalCompResult = 1;
        } else {
          CurIntervalRec = (DhDbIntervalBereikElement)CurIntervalQI.Data;
          DhIntervalCompResult = DhDbIntervalBereikElement.Compare(WaardeType, 
                                                                   CurIntervalRec.Interval,
                                                                   NewInterval);
        }

        if (DhIntervalCompResult==1) {
          // Voeg voor huidig item toe
          NewIntervalRec = new DhDbIntervalBereikElement(NewInterval);
          CurIntervalQI.VoegAanQToeVlakVoor(NewIntervalRec);
          // The new element sits just before CurIntervalQI, so its Prev is the item to hand back.
          UpdatedQItem = CurIntervalQI.Prev;
          break;
        } else if (DhIntervalCompResult==0) {
          // NewInterval zit al in de verzameling, verwerk frequentie
          CurIntervalRec.Frequentie++;
          UpdatedQItem = CurIntervalQI;
          break;
        } else {
          // Ga naar het volgende item.
          CurIntervalQI = CurIntervalQI.Next;
        }
      }

      return UpdatedQItem;
	} // AddBereikIntervalVoorTotaal()
    
    /// <summary>
    /// Adds one interval rule to an Ebo range. The interval is netted first. Small integer ranges
    /// and single-point intervals become discrete values. Any other interval is folded into the
    /// interval queue, which keeps the queue ascending and merges every existing interval that the
    /// new one overlaps or touches. Example: the queue holds [1;3], [50;70] and [90;120], and
    /// [40;100] is added. [1;3] is skipped. [50;70] is widened to [40;100] with frequency 2.
    /// [90;120] is then absorbed, giving [40;120] with frequency 3.
    /// </summary>
    private void AddBereikIntervalVoorEbo(LorsaLin.DhBereikInterval Interval) 
	{
      LorsaLin.DhBereikInterval       NettoInterval;
      bool                     VerwerkAlsDiscreteWaarden;
      bool                     BeschouwIntervalAlsWaardenAfwezig;
      DhDbIntervalBereikElement     VorigCteQItem;
      DhDbQueueItem            CteIntervalQItem;
      DhDbIntervalBereikElement     CteIntervalRec;

      // Neem het interval netto op: een interval zonder lengte wordt niet opgenomen,
      // tenzij het een discrete waarde beschrijft.
      NettoInterval = DhDbIntervalBereikElement.MaakNetBereikInterval(Interval,
                                                                      WaardeType,
                                                                      out VerwerkAlsDiscreteWaarden);
      // A null netted interval means the rule adds nothing, e.g. an empty range or a bound of the
      // wrong type.
      if (NettoInterval==null) {
        return;
      }

      if (VerwerkAlsDiscreteWaarden) {
        if (WaardeType==LorsaLin.eItemWaardeType.DhInt) {
          // Int-bereik kan er ook als discreet uit zien: min = 5, max = 8
          DhDbQueueItem VorigQItem = null;
          // Netting has made both bounds inclusive and non-null for this case. Each integer from
          // minimum to maximum is added, and each insert resumes after the previous one; e.g.
          // [5;8] adds 5, 6, 7 and 8.
          for (int IntWaarde = (int)NettoInterval.Minimum; IntWaarde <= (int)NettoInterval.Maximum; IntWaarde++) {
            VorigQItem = AddWaarde(IntWaarde,
                                   VorigQItem, 
                                   true,                       // increment freq
                                   false);                     // niet in interval
          }
        } 
		else {
          // For other types, a discrete interval is a single inclusive point [x;x], so only its
          // minimum is added.
          AddWaarde(NettoInterval.Minimum,
                    null, 
                    true,                                      // increment freq
                    false);                                    // niet in interval
        }
      } 
      else {
        //
        // Hier gaat het om de interval-opname in de verzameling van intervallen.
        // Intervallen die geheel vóór het nieuwe interval liggen, worden overgeslagen.
        // Bij het eerste contact wordt het nieuwe interval met het huidige interval samengevoegd;
        // bij vervolgcontacten worden overlappende intervallen in het pivot-interval opgenomen.
        // Raakt het nieuwe interval geen enkel bestaand interval, dan wordt het achteraan toegevoegd.
        //
        BeschouwIntervalAlsWaardenAfwezig = true;
        // Carries the pivot element from the first contact to the later ones;
        // VerwerkIntervalEersteContact sets it.
        VorigCteQItem = null;
        CteIntervalQItem = IntervalSetQHead.Next;
        while (CteIntervalQItem != CteIntervalQItem.QHead) {
          CteIntervalRec = (DhDbIntervalBereikElement)CteIntervalQItem.Data;
          if (BeschouwIntervalAlsWaardenAfwezig) {
            // The existing interval ends before the new one starts with no contact, so it is
            // skipped.
            if (DhDbIntervalBereikElement.MinBIsGroterDanMaxA(WaardeType,
                                                              CteIntervalRec.Interval,
                                                              NettoInterval)) {
              CteIntervalQItem = CteIntervalQItem.Next;
              continue;
            } else {
              // Cleared before the call, so the final append does not run, even when the first
              // contact inserted the new interval as its own element.
              BeschouwIntervalAlsWaardenAfwezig = false;
              if (VerwerkIntervalEersteContact(NettoInterval, 
                                               CteIntervalRec,
                                           ref VorigCteQItem,
                                           ref CteIntervalQItem)) {
                continue;
              } else {
                break;
              }
            }
          } else {
            if (VerwerkIntervalVervolgContact(VorigCteQItem, 
                                              CteIntervalRec,
                                          ref CteIntervalQItem)) {
              continue;
            } else {
              break;
            }
          }
        }
        // Still true when the queue is empty or every existing interval lies entirely below the
        // new one. The new interval is then appended as its own element with frequency 1.
        if (BeschouwIntervalAlsWaardenAfwezig) {
          VorigCteQItem = new DhDbIntervalBereikElement(NettoInterval);
          IntervalSetQHead.VoegAanQToe(VorigCteQItem);
        }
      } 
    } // AddBereikIntervalVoorEbo()
    
    /// <summary>
    /// Each listed value goes through AddWaardeVoorEbo, so it gets the same null and type filtering
    /// as a single value.
    /// </summary>
    private void AddBereikLijstVoorEbo(LorsaLin.DhBereikLijst BereikLijst) 
	{
      int CteWaarde;
      object Waarde;

      for (CteWaarde = 0; CteWaarde<BereikLijst.Waarden.Count; CteWaarde++) {
        Waarde = BereikLijst.Waarden[CteWaarde];
        AddWaardeVoorEbo(Waarde);
      }
    }

    /// <summary>
    /// Inserts a value into the discrete queue in ascending CompareCaseInsensitive order. If an
    /// equal value is already stored, its Frequentie rises only when IncrementFrequentie is set,
    /// and ZitInInterval is switched on when requested but never switched off. A new element starts
    /// with a frequency of 1 or 0. The search starts after VorigUpdatedQItem, or at the first item
    /// when that is null. The returned item lets a caller with ascending input resume from there.
    /// </summary>
    private DhDbQueueItem AddWaarde(object   Waarde,
                              DhDbQueueItem  VorigUpdatedQItem,
                              bool           IncrementFrequentie,
                              bool           ZitInInterval) 
	{
      DhDbDiscreetBereikElement    NewWaardeRec = null; // initialiseren om compilerwaarschuwing te voorkomen
      DhDbQueueItem           CurWaardeQI;
      object                  NieuweWaarde = Waarde;
      DhDbDiscreetBereikElement    CurWaardeRec;
      DhDbQueueItem           UpdatedQItem;
      int DhWaardeCompResult;

      if (VorigUpdatedQItem==null) {
        CurWaardeQI = DiscreetSetQHead.Next;
      } else {
        CurWaardeQI = VorigUpdatedQItem.Next;
      }

      for (;;) {
        // Reaching the head counts as "greater", so the value is inserted before the head, which
        // puts it at the end of the queue.
        if (CurWaardeQI == CurWaardeQI.QHead) {
          CurWaardeRec     = null;         // voor case nodig
          DhWaardeCompResult = 1;
        } else {
          CurWaardeRec     = (DhDbDiscreetBereikElement)CurWaardeQI.Data;
          DhWaardeCompResult = DhDbDiscreetBereikElement.CompareCaseInsensitive(WaardeType,
                                                                                CurWaardeRec.Waarde,
                                                                                NieuweWaarde);
        }
        if (DhWaardeCompResult==1) {
          // Voeg voor huidig item toe
          NewWaardeRec = new DhDbDiscreetBereikElement(NieuweWaarde,
                                                   IncrementFrequentie,
                                                   ZitInInterval);
          CurWaardeQI.VoegAanQToeVlakVoor(NewWaardeRec);
          UpdatedQItem = CurWaardeQI.Prev;
          break;
        } else if (DhWaardeCompResult==0) {
          // NieuweWaarde zit al in de Discreteset, verwerk frequentie
          if (IncrementFrequentie) {
            // The stored Waarde is kept, so values that this comparison rates equal share the form
            // stored first.
            CurWaardeRec.Frequentie++;
          }
          if (ZitInInterval) {
            CurWaardeRec.ZitInInterval = true;
          }
          UpdatedQItem = CurWaardeQI;
          break;
        } else {
          // Ga naar het volgende item.
          CurWaardeQI = CurWaardeQI.Next;
        }
      }
      return UpdatedQItem;
    }
    #endregion

	#region Interne subklassen
    
    /// <summary>
    /// A discrete value together with its count and a flag that says whether an interval of the
    /// same range contains it.
    /// </summary>
    internal class DhDbDiscreetBereikElement {
      internal object Waarde;
      /// <summary>
      /// In an Ebo, this counts additions of the value plus the frequencies of intervals that
      /// contain it. In the total, VoegEboVerenigdBereikToeAanTotaalVerenigdBereik turns it into
      /// the number of Ebos in which the value occurs outside intervals.
      /// </summary>
      internal int    Frequentie;
      internal bool   ZitInInterval;
      internal DhDbDiscreetBereikElement(object Waarde,
                                     bool   IncrementFrequentie,
                                     bool   ZitInInterval) {
        this.Waarde  = Waarde;
        if (IncrementFrequentie) {
          Frequentie = 1;
        } else {
          Frequentie = 0;
        }
        this.ZitInInterval = ZitInInterval;
      }
      /// <summary>
      /// Any exception from DhWaarde.CheckType is rethrown as a DhDbException with an error code,
      /// the value and the type, and the original exception as its cause.
      /// </summary>
      internal static bool CheckType(eItemWaardeType  WaardeType, object Waarde)
	  {
		try {
		  return LorsaLin.DhWaarde.CheckType(WaardeType, Waarde);
		} catch (Exception e) {
		  throw new DhDbException("MDBVNGBRKDBE_CHKTYPE_FAAL",
		                          DhDbLogSeverity.Error,
		                          "CheckType faalt voor Waarde=" + Waarde.ToString()
		                          + ", WType=" + WaardeType.ToString(),
		                          e);
		}
      }
      /// <summary>
      /// The comparison used to order and deduplicate discrete values; callers act on the results
      /// -1, 0 and 1.
      /// </summary>
      internal static int CompareCaseInsensitive(eItemWaardeType  WaardeType, 
                                                  object   A, 
                                                  object   B)
      {
        try {
          return LorsaLin.DhWaarde.Compare(WaardeType, A, B, true);
        } catch (Exception e) {
          throw new DhDbException("MDBVNGBRKDBE_CMPRCAIN_FAAL",
                                  DhDbLogSeverity.Error,
                                  "DhWaarde.Compare faalt voor A=" + A.ToString()
                                   + ", B=" + B.ToString()
                                   + ", WType=" + WaardeType.ToString(),
                                  e);
        }
      }
      /// <summary>
      /// The plain comparison, used for interval bounds and for placing a value against an
      /// interval.
      /// </summary>
      internal static int Compare(eItemWaardeType  WaardeType, 
                                  object           A, 
                                  object           B)
      {
        try {
          return LorsaLin.DhWaarde.Compare(WaardeType, A, B);
        } catch (Exception e) {
          throw new DhDbException("MDBVNGBRKDBE_CMPR_FAAL",
                                  DhDbLogSeverity.Error,
                                  "DhWaarde.Compare faalt voor A=" + A.ToString()
                                   + ", B=" + B.ToString()
                                   + ", WType=" + WaardeType.ToString(),
                                  e);
        }
      }
      /// <summary>
      /// Returns the value itself when it is non-null and passes the type check. Otherwise it
      /// returns null, which callers treat as "ignore".
      /// </summary>
      internal static object MaakNetteWaarde(object           Waarde,
                                             eItemWaardeType  WaardeType)
      {
        if (Waarde==null) {
          return null;
        }
        if (!CheckType(WaardeType, Waarde)) {
          return null;
        }
        return Waarde;
      }
    }

    /// <summary>
    /// An interval together with a frequency. Each new element starts at 1, and merging adds
    /// frequencies together.
    /// </summary>
    internal class DhDbIntervalBereikElement {
      internal LorsaLin.DhBereikInterval Interval;
      internal int   Frequentie;
      internal DhDbIntervalBereikElement(LorsaLin.DhBereikInterval Interval)  {
        this.Interval = Interval;
        Frequentie   = 1;
      }

      /// <summary>
      /// Orders intervals by minimum and breaks ties on maximum, so 0 means both bounds and both
      /// flags are equal. Example: [1;5] sorts before [1;8], which sorts before &lt;1;3].
      /// </summary>
      internal static int Compare(LorsaLin.eItemWaardeType   WaardeType, 
                                LorsaLin.DhBereikInterval    A, 
                                LorsaLin.DhBereikInterval    B) 
	  {
        int Result;

        Result = CompareMinMin(WaardeType, A, B);
        if (Result==0) {
          Result = CompareMaxMax(WaardeType, A, B);
        }
        return Result;
      }

      /// <summary>
      /// For equal minimum values, an inclusive minimum starts earlier and sorts first: [5;… comes
      /// before &lt;5;….
      /// </summary>
      internal static int CompareMinMin (eItemWaardeType   WaardeType, 
                                         LorsaLin.DhBereikInterval    A, 
                                         LorsaLin.DhBereikInterval    B) 
	  {
        int Result;

        Result = DhDbDiscreetBereikElement.Compare(WaardeType, A.Minimum, B.Minimum);
        if (Result==0) {
          if (A.InclusiefMinimum!=B.InclusiefMinimum) {
            if (A.InclusiefMinimum) {
              Result = -1;
            } else {
              Result =  1;
            }
          }
        }
        return Result;
      }

      /// <summary>
      /// A missing maximum counts as unbounded and ranks above any value. For equal values, an
      /// inclusive maximum reaches further: …;5] ranks above …;5&gt;.
      /// </summary>
      internal static int CompareMaxMax(eItemWaardeType  WaardeType, 
                                        LorsaLin.DhBereikInterval    A, 
                                        LorsaLin.DhBereikInterval    B) 
	  {
        int Result;

        if (A.Maximum==null  &&  B.Maximum==null) {
          Result = 0;
        } else if (A.Maximum==null) {
          Result =  1;
        } else if (B.Maximum==null) {
          Result = -1;
        } else {
          Result = DhDbDiscreetBereikElement.Compare(WaardeType, A.Maximum, B.Maximum);
          if (Result==0) {
            if (A.InclusiefMaximum!=B.InclusiefMaximum) {
              if (A.InclusiefMaximum) {
                Result =  1;
              } else {
                Result = -1;
              }
            }
          }
        }
        return Result;
      }

      /// <summary>
      /// True when A's maximum is below B's minimum, or when they are equal and both bounds are
      /// exclusive. If either bound is missing, the result is false and the two intervals count as
      /// touching. Example: [1;5&gt; and &lt;5;8] give true, while [1;5&gt; and [5;8] give false,
      /// so callers merge adjacent intervals like these.
      /// </summary>
      internal static bool MinBIsGroterDanMaxA(eItemWaardeType  WaardeType, 
                                               LorsaLin.DhBereikInterval   A, 
                                               LorsaLin.DhBereikInterval   B) 
	  {
        bool Result;
        int  ResultCompare;

        Result = false;     // "A.Maximum==null  or  B.Minimum==null" of "vergelijking resulteert in grotere A.Maximum"
        if (A.Maximum!=null  &&  B.Minimum!=null) {
          ResultCompare = DhDbDiscreetBereikElement.Compare(WaardeType, A.Maximum, B.Minimum);
          if (ResultCompare==-1) {
            Result = true;
          } else if (ResultCompare==0  &&  !A.InclusiefMaximum  &&  !B.InclusiefMinimum) {
            Result = true;
          }
        }
        return Result;
      }

      /// <summary>
      /// Places a value against an interval: -1 when below it, 0 when inside, 1 when above.
      /// Examples: 5 against &lt;5;9] gives -1, 9 against [5;9&gt; gives 1, and 7 against [5;9]
      /// gives 0.
      /// </summary>
      internal static int CompareWaardeMetInterval(Object                    Waarde,
                                                   LorsaLin.DhBereikInterval  Interval,
                                                   eItemWaardeType            WaardeType)
      {
        int  CompareResult = 666;
        bool LaterVerwerken = false;

        // Without a minimum, no value is below the interval, so only the maximum is checked.
        if (Interval.Minimum==null) {
          LaterVerwerken = true;
        } else {
          int ResultMinMax = DhDbDiscreetBereikElement.Compare(WaardeType, 
                                                               Waarde,
                                                               Interval.Minimum);
          if (ResultMinMax==-1) { // "A kleiner dan B", zoals beschreven bij DhWaarde-compare
            CompareResult = -1;
          } else if (ResultMinMax==0) {
            if (Interval.InclusiefMinimum) {
              CompareResult = 0;
            } else {
              CompareResult = -1;
            }
          } else {
            LaterVerwerken = true;
          }
        }
        // Reached when the value is above the minimum or there is no minimum. A missing maximum
        // then means the value is inside.
        if (LaterVerwerken) {
          if (Interval.Maximum==null) {
            CompareResult = 0;
          } else {
            int ResultMaxMax = DhDbDiscreetBereikElement.Compare(WaardeType, 
                                                                 Waarde,
                                                                 Interval.Maximum);
            if (ResultMaxMax==-1) {     // "A kleiner dan B", zoals beschreven bij DhWaarde-compare
              CompareResult = 0;
            } else if (ResultMaxMax==0) {
              if (Interval.InclusiefMaximum) {
                CompareResult = 0;
              } else {
                CompareResult = 1;
              }
            } else {
              CompareResult = 1;
            }
          }
        }
        return CompareResult;
      }

      /// <summary>
      /// Returns false when the minimum is above the maximum, or when the two are equal. In the
      /// equal case, IsDiscreteWaarde is set only if both bounds are inclusive. An interval with a
      /// missing bound always has length. Examples: [5;5] is a discrete value, [5;5&gt; is empty,
      /// and [7;3] is empty.
      /// </summary>
      private static bool HeeftLengte(eItemWaardeType              WaardeType,
                                      LorsaLin.DhBereikInterval     A,
                                  out bool                         IsDiscreteWaarde) 
      {
        bool Result = true;
        IsDiscreteWaarde = false;

        if (A.Minimum!=null  &&  A.Maximum!=null) {
          int CompareResult = DhDbDiscreetBereikElement.Compare(WaardeType,
                                                                A.Minimum,
                                                                A.Maximum);
          if (CompareResult==1) {
            Result = false;
          } else if (CompareResult==0) { // beide zijn volledig met gelijke waarde beschreven
            Result = false;     // interval heeft geen lengte
            if (A.InclusiefMinimum  &&  A.InclusiefMaximum) {
              IsDiscreteWaarde = true;
            }
          }
        }
        return Result;
      }

      /// <summary>
      /// Nets an interval before it is stored, adjusting a new DhBereikInterval built from the
      /// input, and sets VerwerkAlsDiscreteWaarden. Returns null when a bound fails the type check,
      /// when an integer range holds no integer, or when a non-integer interval has no length and
      /// is not a single point.
      /// </summary>
      internal static LorsaLin.DhBereikInterval MaakNetBereikInterval(
                              LorsaLin.DhBereikInterval  Interval,
                              eItemWaardeType            WaardeType,
                          out bool                       VerwerkAlsDiscreteWaarden) 
      {
        LorsaLin.DhBereikInterval   NetInterval = null;
        VerwerkAlsDiscreteWaarden = false;

        if (!DhDbDiscreetBereikElement.CheckType(WaardeType, Interval.Minimum)) {
          return NetInterval;
        }
        if (!DhDbDiscreetBereikElement.CheckType(WaardeType, Interval.Maximum)) {
          return NetInterval;
        }

        NetInterval = new LorsaLin.DhBereikInterval(Interval);
        // A missing bound is marked exclusive, so later comparisons never see an inclusive open
        // end.
        if (NetInterval.Minimum==null) {
          NetInterval.InclusiefMinimum = false;
        }
        if (NetInterval.Maximum==null) {
          NetInterval.InclusiefMaximum = false;
        }
        // For DhInt, exclusive bounds become inclusive by stepping one integer, and a non-Int32
        // bound raises a DhDbException. Example: <4;9> becomes [5;8].
        if (WaardeType==eItemWaardeType.DhInt) {
          int IntMinimum = 0;
          if (NetInterval.Minimum!=null) {
            if (!(NetInterval.Minimum is Int32)) {
              throw new DhDbException("MDBVNGBRKIBE_MNTBRKINTV_MINNOTINT",
                                      DhDbLogSeverity.Error,
                                      "Minimum in DhInt-BereikInterval is geen integer: ["
                                        + NetInterval.Minimum.ToString()
                                        + "], WType=" + WaardeType.ToString(),
                                      null);
            }
            IntMinimum = (int)NetInterval.Minimum;
            if (!NetInterval.InclusiefMinimum) {
              IntMinimum = IntMinimum + 1; // incrementeer minimum om exclusief naar inclusief te brengen
              NetInterval.Minimum            = IntMinimum;
              NetInterval.InclusiefMinimum = true;
            }
          }
          int IntMaximum = 0;
          if (NetInterval.Maximum!=null) {
            if (!(NetInterval.Maximum is Int32)) {
              throw new DhDbException("MDBVNGBRKIBE_MNTBRKINTV_MAXNOTINT",
                                      DhDbLogSeverity.Error,
                                      "Maximum in DhInt-BereikInterval is geen integer: ["
                                        + NetInterval.Maximum.ToString()
                                        + "], WType=" + WaardeType.ToString(),
                                        null);
            }
            IntMaximum = (int)NetInterval.Maximum;
            if (!NetInterval.InclusiefMaximum) {
              IntMaximum = IntMaximum - 1; // decrementeer maximum om exclusief naar inclusief te brengen
              NetInterval.Maximum            = IntMaximum;
              NetInterval.InclusiefMaximum = true;
            }
          }
          if (NetInterval.Minimum!=null  &&  NetInterval.Maximum!=null) {
            // IntMinimum and IntMaximum only matter here, where both bounds exist. Examples: [5;5]
            // holds 1 item, and <5;6> nets to [6;5], which holds 0 items and returns null.
            int AantalItems = IntMaximum - IntMinimum + 1;
            if (AantalItems<=0) {
              return null;      // negatieve of lege lengte, register interval helemaal niet
            }
            // At most 10 integers, so the range is stored as single values, e.g. [5;8] with 4
            // items.
            if (AantalItems<=MAX_AANTAL_DISCRETE_ITEMS_IN_INTERVAL_TE_VERWERKEN_ALS_VERZAMELING_WAARDEN) {
              VerwerkAlsDiscreteWaarden = true;
            }
          }
        } 
        else {
          // Other types go through HeeftLengte: an interval with length is kept as an interval, an
          // inclusive single point becomes one discrete value, and anything else is dropped.
          bool IsDiscreteWaarde;
          if (!HeeftLengte(WaardeType, NetInterval, out IsDiscreteWaarde)) {
            if (IsDiscreteWaarde) {
              VerwerkAlsDiscreteWaarden = true;
            } else {
              return null;
            }
          }
        }
        return NetInterval;
      } // MaakNetBereikInterval()
    }
	#endregion

  }
}
