/*
 * Caches node-evaluation results under a ulong key in two generations. Each stored uint keeps the
 * possible-values bits in its low 31 bits and a generation mark (0 or 1) in the top bit. A lookup
 * returns an entry with the current mark directly. Old-mark hits and misses are written back with
 * the current mark, and misses are first evaluated through the graph's application layer. After
 * FlushGrens such writes, Flush deletes every entry carrying the other mark and flips the current
 * mark. The Common object shares the flush limit, the graph, a key buffer and a lock among caches.
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra
{
 internal class WcGrNodeEvalWarmCacheBCommon
 {
  /// <summary>
  /// Scratch buffer of FlushGrens keys, created by the first cache built on this Common object and
  /// reused by every cache that shares it. Flush fills it only while holding LOCK_OBJECT.
  /// </summary>
  internal ulong[]			OldKeysTeVerwijderen;
  internal int				FlushGrens;
  internal WcGrGraph		Graph;
  internal readonly object LOCK_OBJECT = new object();

  internal WcGrNodeEvalWarmCacheBCommon(int FlushGrens, WcGrGraph Graph)
  {
   this.FlushGrens = FlushGrens;
   this.Graph	    = Graph;

  }
 }


 internal class WcGrNodeEvalWarmCacheB 
 {
  private WcGrNodeEvalWarmCacheBCommon			     NodeEvalWarmCacheBCommon;
  private byte                                    NewMark = NEWMARK_INITIEEL;
  private System.Collections.Generic.Dictionary<ulong, uint>  DHash;
  private int											          AantalNewRecords;
  internal uint                                   AantalRaakNew;
  internal uint                                   AantalRaakOld;
  internal uint                                   AantalMis;
  internal uint                                   AantalFlush;
  internal uint                                   AantalVerwijderd;
  internal ulong                                  SollKc2Size;


 private const uint MARK_MASK               = 0x80000000;
 /// <summary>
 /// Keeps the low 31 bits, dropping the mark bit.
 /// </summary>
 private const uint MOGELIJKE_WAARDEN_MASK  = ~MARK_MASK;
 private const byte NEWMARK_INITIEEL   = 1;
 /// <summary>
 /// Shifting a stored value right by 31 leaves only the mark bit, so the result is always 0 or 1.
 /// </summary>
 private const byte SHIFTER                 = 31;		// Op deze afstand naar rechts kunnen ALLEN de inhoud van de marks worden gegooid in de Hash.



 internal WcGrNodeEvalWarmCacheB(WcGrNodeEvalWarmCacheBCommon NodeEvalWarmCacheBCommon, ulong SollKc2Size)
 {
  this.NodeEvalWarmCacheBCommon = NodeEvalWarmCacheBCommon;

  DHash = new System.Collections.Generic.Dictionary < ulong, uint > (2 * NodeEvalWarmCacheBCommon.FlushGrens);	// dubbel capacity VANWEGE KLEIN STAPJE OPHOGEN AANTAL RECORDS 

  if(NodeEvalWarmCacheBCommon.OldKeysTeVerwijderen == null)
   NodeEvalWarmCacheBCommon.OldKeysTeVerwijderen			 = new ulong[NodeEvalWarmCacheBCommon.FlushGrens];

  // Reset overwrites SollKc2Size with its "unknown" value, so the constructor argument must be
  // assigned after this call.
  Reset();
  this.SollKc2Size = SollKc2Size;
 }

 internal void Reset()
 {
  DHash.Clear();

  NewMark			   = NEWMARK_INITIEEL;
  AantalNewRecords      = 0;
  AantalRaakNew   = 0;
  AantalRaakOld	   = 0;
  AantalMis		   = 0;
  AantalFlush		   = 0;
  AantalVerwijderd	   = 0;
  // MaxValue - 2 acts as the unknown size; GeefSollKc2SizeStr shows "?" for it and for anything
  // above it.
  SollKc2Size		   = UInt64.MaxValue - 2;
 }

 private void Flush()
 {
  // Every entry not counted as new carries the other mark, so this is the number of entries Flush
  // must delete.
  int AantalRecordsAOV  = (int) (DHash.Count) - AantalNewRecords;

  if(AantalRecordsAOV != 0)			// Het zou raar zijn als niet blijkt dat er records zijn die we kunnen weghalen.
  {
   lock(NodeEvalWarmCacheBCommon.LOCK_OBJECT)
   {
    int i = 0;

    // Keys are collected first and removed afterwards because a Dictionary cannot be modified
    // while it is being enumerated.
    using (var iList = DHash.GetEnumerator())
    {
     while(iList.MoveNext())
     {
      uint AndreNewMark = (uint) (iList.Current.Value >> SHIFTER);

      if(AndreNewMark != NewMark)
      {
       NodeEvalWarmCacheBCommon.OldKeysTeVerwijderen[i] = iList.Current.Key;
       i++;
       if(i == AantalRecordsAOV) break;
      }
     }
    }

    DhDbLog.LogAssert(i == AantalRecordsAOV, "WG_WCB_WC_FLUSH_NOLDERR");

    bool AlleDubToegevoegd = true;      // Controle

    for(int j = 0; j < AantalRecordsAOV; j++)
    {
     ulong Key = NodeEvalWarmCacheBCommon.OldKeysTeVerwijderen[j];
     bool  KeyGevonden = DHash.Remove(Key);
     AlleDubToegevoegd &= KeyGevonden;
     AantalVerwijderd++;
    }

    DhDbLog.LogAssert(AlleDubToegevoegd, "WG_WCB_WC_FLUSH_NOTINHASH");
   }
  }

  // Flipping the mark turns 1 into 0 or 0 into 1. Entries written since the last flush now count
  // as old and are deleted at the next flush unless a lookup touches them again first.
  NewMark = (byte) (1 - NewMark);      // de andere helft wordt aangezwengeld als 'oud'
  AantalNewRecords		 = 0;

  AantalFlush++;						// Statistiek
 }



 internal uint HaalOpUitEvalNodeWarmCacheB(
  ulong  Prod, 
  System.Collections.Generic.List<WcGrNodeInputWaarde> OuderNodeWaarden, 
  byte Typologie, 
  WcGrGraphNode	Node)
 {
  uint MogelijkeWaarden;
  lock(DHash)
  {
   if(DHash.TryGetValue(Prod, out MogelijkeWaarden))
   {
    byte AndreNewMark  = (byte) (MogelijkeWaarden >> SHIFTER);
    MogelijkeWaarden &= MOGELIJKE_WAARDEN_MASK;

    // A current-mark hit returns without rewriting the entry, so AantalNewRecords does not
    // increase.
    if(AndreNewMark == NewMark )
    {
     AantalRaakNew++;
     return MogelijkeWaarden;
    }
    else
    {
     AantalRaakOld++;
     // Archief-succes, moet NewMark highlighten
    }
   }
   else
   {
    AantalMis ++;

    MogelijkeWaarden	   = NodeEvalWarmCacheBCommon.Graph.EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Typologie);
   }

   // Modifikatie cachemark
   uint AlleNieuwMark;
   // Example: MogelijkeWaarden 0x5 with NewMark 1 is stored as 0x80000005; with NewMark 0 it is
   // stored as 0x5.
   if(NewMark == 0)
    AlleNieuwMark		 = MogelijkeWaarden;
   else
    AlleNieuwMark		 = MogelijkeWaarden | MARK_MASK ;

   // Dit moet ook als hij al in de hash stond maar met de oude mark zat.
   DHash[Prod] = AlleNieuwMark;
   // Counts every write with the current mark, including an old entry being promoted. This keeps
   // it equal to the number of current-mark entries that ControleerConsistentie counts.
   AantalNewRecords++;

   // Flushing as soon as the limit is reached keeps the new-record count below FlushGrens between
   // calls. The old generation then never holds more than FlushGrens entries, which fits the key
   // buffer.
   if(AantalNewRecords >= NodeEvalWarmCacheBCommon.FlushGrens)
   {
    Flush();
   }
  } // Lock

  return MogelijkeWaarden;
 }


 internal string GeefSollKc2SizeStr()
 {
  if(SollKc2Size >= (UInt64.MaxValue - 2)) 
   return "?";
  else
   return SollKc2Size.ToString("N0");
 }

 internal void ControleerConsistentie(ref int AantError)
 {
  lock(DHash)
  {
   int AantNewMark = 0;
   int AantOldMark = 0;

   using(var iList = DHash.GetEnumerator())
   {
    while(iList.MoveNext())
    {
     uint AndreNewMark  = (uint) (iList.Current.Value >> SHIFTER);

     if(AndreNewMark == NewMark )
      AantNewMark++;
     else
      AantOldMark++;
    }
   }

   // Checks three rules: the number of current-mark entries matches AantalNewRecords and stays
   // below FlushGrens, and old-mark entries number at most FlushGrens.
   AantError	+= DhDbLog.LogCheckConditie(AantNewMark	== AantalNewRecords	, "WG_WCB_WC_CONCON_NNEWNEWRC");
   AantError	+= DhDbLog.LogCheckConditie(AantNewMark	< NodeEvalWarmCacheBCommon.FlushGrens	, "WG_WCB_WC_CONCON_NNEWFLGR");
   AantError	+= DhDbLog.LogCheckConditie(AantOldMark	<= NodeEvalWarmCacheBCommon.FlushGrens, "WG_WCB_WC_CONCON_NOLDFLGR");
  }
 }

 internal string GeefStatistiekString()
 {
  string Result;
  lock(DHash)
  {
   ulong    AantalNodeEvaluations = AantalMis + AantalRaakNew + AantalRaakOld;
   double PercRaakNew      ;
   double PercRaakOld      ;
   double PercMis          ;

   // With no evaluations yet, all percentages are reported as 0 to avoid dividing by zero.
   if (AantalNodeEvaluations == 0)
   {
    PercRaakNew = 0.0;
    PercRaakOld = 0.0;
    PercMis     = 0.0;
   }
   else
   {
    double fAantTot = (ulong) AantalNodeEvaluations;
    PercRaakNew = AantalRaakNew / fAantTot * 100.0;
    PercRaakOld = AantalRaakOld / fAantTot * 100.0; 
    PercMis     = AantalMis     / fAantTot * 100.0; 
   }

   // Slash-separated fields: new records, old records, new hits, old hits and misses (each with
   // its percentage), flushes, deletions, and the size or "?".
   Result =
    (AantalNewRecords 				      ).ToString() + "/" + 
    (DHash.Count - AantalNewRecords		 ).ToString() + "/" + 
    (AantalRaakNew					     ).ToString("N0") + "(" + PercRaakNew.ToString("N0") + "%)/" +
    (AantalRaakOld					     ).ToString("N0") + "(" + PercRaakOld.ToString("N0") + "%)/" + 
    (AantalMis						     ).ToString("N0") + "(" + PercMis.ToString("N0")     + "%)/" + 
    (AantalFlush					     ).ToString("N0") + "/" + 
    (AantalVerwijderd			 ).ToString("N0") + "/" + 
    (GeefSollKc2SizeStr()	);
  }

  return Result;
 }
}
}
