/*
 * Finds the graph's connected subgraphs (DeelGraphs) itself, by a breadth-first walk over the
 * parent and child edges of nodes outside any cluster and of clusters. It tallies them by size
 * and, in a condensed graph, checks them against the topological order and the graph's own
 * DeelGraph bookkeeping. Each report line is logged and also returned. The file also prints the
 * topological order between two elements, and supplies comparison functions that order edges by
 * topological number and then by position in a cluster. The PrintGraph entry points wrap their
 * inner routine and rethrow any exception as a DhDbException.
 */
using System;
using System.Collections.Generic;
using DorviNo;


namespace ElriTra
{
public partial class WcGrGraph {


#region Analyse graaf

/// <summary>
/// Returns the report lines, each also logged. The work runs in phases: mark participating
/// elements, grow components in one packed array, count sizes and aliens, print components by kind,
/// print the topological sort as runs of component numbers (condensed only), then compare with the
/// official administration (condensed only).
/// </summary>
private List<String> AnalyseerVoorDeelGraphsIntern(String Tag) {

   List<String> OutputStringList = new List<String> (20);

   String Str = "DeelGraph-analyse, start, Gecondenseerd=" + DhDbTools.Bool2String (IsGecondenseerd) + ", [" + Tag + "]";
   DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_START", DhDbLogSeverity.Info,
                     ApplicatieGraphIdStr, Str);
   OutputStringList.Add (Str);

   // With no nodes only the start line and this line are returned.
   if (AantNodes == 0) {
      Str = "DeelGraph-analyse: geen Nodes dus einde DeelGraph-analyse, [" + Tag + "]";
      DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_NONODES", DhDbLogSeverity.Info,
                        ApplicatieGraphIdStr, Str);
      OutputStringList.Add (Str);
      return OutputStringList;
   }


// Handhaaf lijst met elementen; dit helpt bij de analyse
   WcGrGraphElement[] ElementenPerDeelGraph = new WcGrGraphElement [ElementList.Count];
   // Number of participating elements; they fill slots 0..ElementTeller-1 of
   // ElementenPerDeelGraph.
   Int32 ElementTeller = 0;
   // These arrays are filled by list index i but read back by GraphElementId, so the code relies
   // on each element's GraphElementId being its index in ElementList. DeelGraphNrPerElement holds
   // -1 (not yet visited), -2 (never visited) or the component number once reached.
   Int32[] DeelGraphNrPerElement = new Int32 [ElementList.Count];
   // Slot of each element in ElementenPerDeelGraph, or -1 for non-participants; kept in step with
   // that array by every swap.
   Int32[] PlekPerElm = new Int32 [ElementList.Count];


// Iteratief DeelGraphs
   List <WcGrDeelGraphInfoVoorAnalyse> DeelGraphInfoList = 
                  new List <WcGrDeelGraphInfoVoorAnalyse> (16);  

   // Only nodes outside any cluster, and clusters themselves, take part; nodes inside a cluster
   // and null entries get -2 and no slot.
   for (Int32 i = 0; i < ElementList.Count; i ++) {
      WcGrGraphElement Elm = ElementList [i];

      Boolean NodeOfClustIsMetEdge = false;
      if (Elm != null) {
         if (Elm is WcGrGraphNode) {
            if (((WcGrGraphNode) Elm).ZitInCluster == null)
               NodeOfClustIsMetEdge = true;
            }
         else if (Elm is WcGrGraphCluster)
            NodeOfClustIsMetEdge = true;
         }

      if (NodeOfClustIsMetEdge) {
         PlekPerElm [i] = ElementTeller;
         DeelGraphNrPerElement [i] = -1;   // Markering om deze node te bezoeken
         ElementenPerDeelGraph [ElementTeller] = Elm;
         ElementTeller ++;
         }
      else {
         PlekPerElm [i] = -1;
         DeelGraphNrPerElement [i] = -2;   // Markering om deze node over te slaan
         }
      }

   // Slots before BgElmNr are finished. Each component is packed contiguously, so when one ends,
   // slot BgElmNr holds an unvisited element that seeds the next component.
   Int32 BgElmNr = 0;  // Initializatie van de indexloop van de doorlopende ElemenentenPerDeelGraph

   // One iteration per component; it ends when all participating slots are processed.
   for (;;) {
      // Last slot filled for the current component; each newly found element is swapped into the
      // slot after it.
      Int32 ElmNrInFamilie = BgElmNr;   // Familieringindex in ElementenPerDeelGraph

         WcGrGraphElement BgElm = ElementenPerDeelGraph [BgElmNr];   // Benedenste element vd DeelGraph
         DhDbLog.LogAssert (DeelGraphNrPerElement [BgElm.GraphElementId] < 0, "WG_GR_G_ANADLGRPHI_BRNBZCHT");

         // A component's number is its index in DeelGraphInfoList, which the printout later relies
         // on.
         Int32 DeelGraphNr = DeelGraphInfoList.Count;
         WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo = new WcGrDeelGraphInfoVoorAnalyse (DeelGraphNr, BgElmNr, BgElm);
         DeelGraphInfoList.Add (DeelGraphInfo);
         DeelGraphNrPerElement [BgElm.GraphElementId] = DeelGraphNr;

         // Breadth-first expansion: slot BgElmNr is the element being expanded, and the slots up
         // to ElmNrInFamilie act as the queue.
         for (;;) {

            BgElm = ElementenPerDeelGraph [BgElmNr];   // Gemakshalve opnieuw zetten

/// Zoom eerst in de omhoogwijzende Edges in de eventuele familiering

            DhDbQueueElement EdgeQElm = BgElm.QOmvatOuderEdges.Next;
            // The edge queue is circular with a head; the walk stops when Next returns to QHead.
            // Sentinel ends are skipped, so they never join a component.
            while (EdgeQElm != EdgeQElm.QHead) {
               WcGrGraphEdge Rib = (WcGrGraphEdge) EdgeQElm.Data;
               WcGrGraphElement OuderElm = Rib.GeefOuderElementMacro ();
               if (! (OuderElm is WcGrGraphSentinelNode)) {

                  DhDbLog.LogAssert (ElementenPerDeelGraph [PlekPerElm [OuderElm.GraphElementId]] == OuderElm, "WG_GR_G_ANADLGRPHI_OUDRPLEK");

                  // The assert above requires the macro-level parent to have a slot. A negative
                  // mark means not yet reached; it is then numbered, added to the component info
                  // and swapped into the next family slot.
                  if (DeelGraphNrPerElement [OuderElm.GraphElementId] < 0) {

                     DeelGraphNrPerElement [OuderElm.GraphElementId] = DeelGraphNr;
                     DeelGraphInfo.VoegToeElement (OuderElm, IsGecondenseerd);
                     ElmNrInFamilie ++;
                     ZetElmOpJuistePlekVoorDeelGraphAnalyse (OuderElm, ElmNrInFamilie, ElementenPerDeelGraph, PlekPerElm);
                     }
                  }
               EdgeQElm = EdgeQElm.Next;
               }

/// Dan ook in de omlaagwijzende Edges

            EdgeQElm = BgElm.QOmvatKindEdges.Next;
            while (EdgeQElm != EdgeQElm.QHead) {
               WcGrGraphEdge Rib = (WcGrGraphEdge) EdgeQElm.Data;
               WcGrGraphElement KindElm = Rib.GeefKindElementMacro ();
               if (! (KindElm is WcGrGraphSentinelNode)) {

                  DhDbLog.LogAssert (ElementenPerDeelGraph [PlekPerElm [KindElm.GraphElementId]] == KindElm, "WG_GR_G_ANADLGRPHI_KINDPLEK");

                  // Same handling as for parents, now for the macro-level child of each downward
                  // edge.
                  if (DeelGraphNrPerElement [KindElm.GraphElementId] < 0) {

                     DeelGraphNrPerElement [KindElm.GraphElementId] = DeelGraphNr;
                     DeelGraphInfo.VoegToeElement (KindElm, IsGecondenseerd);
                     ElmNrInFamilie ++;
                     ZetElmOpJuistePlekVoorDeelGraphAnalyse (KindElm, ElmNrInFamilie, ElementenPerDeelGraph, PlekPerElm);
                     }
                  }
               EdgeQElm = EdgeQElm.Next;
               }

            // When the scan passes the last filled slot the queue is empty. Example: a component
            // seeded at slot 4 that finds two more fills slots 4..6; after expanding slot 6,
            // BgElmNr becomes 7 > 6 and the component is closed.
            BgElmNr ++;
            if (BgElmNr > ElmNrInFamilie)
               break;

            }

         // Checks that the component occupies exactly the contiguous slots from its start index to
         // ElmNrInFamilie.
         DhDbLog.LogAssert (DeelGraphInfo.StartIndex + DeelGraphInfo.AantalElm - 1 == ElmNrInFamilie, "WG_GR_G_ANADLGRPHI_DGINFNOK");

         // Stop once every participating slot has been processed.
         if (BgElmNr >= ElementTeller)
            break;

         }


/// De analyse is afgerond
/// Statistiekjes

   Int32 DeelGraphSizeEenElmAantDgr = 0;
   Int32 DeelGraphSizeStandaardAantDgr = 0;
   Int32 DeelGraphSizeAlienAantDgr = 0;
   Int32 DeelGraphSizeAlienAantAliens = 0;

   // Maps component size to the number of components of that size.
   SortedList<Int32, Int32> DeelGraphVulSl = new SortedList<Int32, Int32> (10);

   foreach (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo in DeelGraphInfoList) {

      TurfAantallenPerGrootte (DeelGraphVulSl, DeelGraphInfo.AantalElm);

      if (DeelGraphInfo.AantalElm != 1) {

         // In a condensed graph, walks the topological order from just after the component's
         // max-topsort element to just before its min-topsort element. Every element there with a
         // different number, including -2 ones, counts as an alien; a component with none is
         // standard.
         if (IsGecondenseerd) {

         // Controle dat alle elementen in de DeelGraph die op een plek staan in de topsort
         // bij dezelfde TS-bereik-DeelGraph horen

            for (WcGrGraphElement Elm = DeelGraphInfo.ElmMetMaxTopSortNr.TopSort2Leaf;
                 Elm != DeelGraphInfo.ElmMetMinTopSortNr; Elm = Elm.TopSort2Leaf) {
               if (DeelGraphNrPerElement [Elm.GraphElementId] != DeelGraphInfo.DeelGraphNr)
                  DeelGraphInfo.AantalAlienElmInTopSortRange ++;
               } 

            if (DeelGraphInfo.AantalAlienElmInTopSortRange == 0)
               DeelGraphSizeStandaardAantDgr ++;
            else {
               DeelGraphSizeAlienAantDgr ++;
               DeelGraphSizeAlienAantAliens += DeelGraphInfo.AantalAlienElmInTopSortRange;
               }
            }
         else
            DeelGraphSizeStandaardAantDgr ++;   // In ongecondenseerde graaf zijn alle DeelGraphs gewoon
         }
      else
         DeelGraphSizeEenElmAantDgr ++;
      }



   // Components are printed in three groups: single-element ones, then standard ones, then those
   // with aliens. Each group scans the whole list.
   if (DeelGraphSizeEenElmAantDgr > 0) {
      foreach (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo in DeelGraphInfoList) {
         if (DeelGraphInfo.AantalElm == 1)
            PrintDeelGraphInfo (DeelGraphInfo, OutputStringList);
         }
      }

   if (DeelGraphSizeStandaardAantDgr > 0) {
      foreach (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo in DeelGraphInfoList) {
         if (DeelGraphInfo.AantalElm != 1 && DeelGraphInfo.AantalAlienElmInTopSortRange == 0)
            PrintDeelGraphInfo (DeelGraphInfo, OutputStringList);
         }
      }

   if (DeelGraphSizeAlienAantDgr > 0) {
      foreach (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo in DeelGraphInfoList) {
         if (DeelGraphInfo.AantalElm != 1 && DeelGraphInfo.AantalAlienElmInTopSortRange != 0)
            PrintDeelGraphInfo (DeelGraphInfo, OutputStringList);
         }
      }


/// Uitdraai vd topsort: bij iedere nieuwe DeelGraph wordt het startelm ervan gelabeld

   if (IsGecondenseerd) {

      OutputStringList.Add ("Topological Sort als verzameling DeelGraphs:");

      // The line is built run by run; a run is a stretch of consecutive topsort elements with the
      // same component number.
      String OutStr = "|SR|";   // Initieel het superroot-element

      WcGrGraphElement CurTsElm = SuperRoot.TopSort2Leaf;  // Net na SuperRoot
      Int32 CurDgrNr = DeelGraphNrPerElement [CurTsElm.GraphElementId];

      WcGrGraphElement BgTsElm = CurTsElm;
      // NrBgElmInTopsortRange counts the elements in the current run. The component's Teller
      // counts how many of its elements have been printed across all runs, and is reset to 0 once
      // the component is complete.
      Int32 NrBgElmInTopsortRange = 1;

      WcGrDeelGraphInfoVoorAnalyse CurDgrInfo = DeelGraphInfoList [CurDgrNr];
      CurDgrInfo.Teller ++;

      for (;;) {
         WcGrGraphElement TopSortElm = BgTsElm.TopSort2Leaf;
         Int32 TopSortDgrNr = DeelGraphNrPerElement [TopSortElm.GraphElementId];

      // DeeLGraph-pointer blijft staan
         if (TopSortDgrNr == CurDgrNr) {
            // Same component: the run grows.
            NrBgElmInTopsortRange ++;
            BgTsElm = TopSortElm;

            CurDgrInfo.Teller ++;
            }

      // DeelGraph-pointer verdergaan
         else {

            String DgrNrStr = CurDgrNr.ToString ();

            // A single-element component prints its number only; the asserts require its run and
            // Teller to be 1.
            if (CurDgrInfo.AantalElm == 1) {   // Eén-elementsrange, alleen scalair DeelGraphNr
               DhDbLog.LogAssert (CurDgrInfo.Teller == 1, "WG_GR_G_ANADLGRPHI_TELLR1");
               DhDbLog.LogAssert (NrBgElmInTopsortRange == 1, "WG_GR_G_ANADLGRPHI_TELLR2");
               CurDgrInfo.Teller = 0;
               }
            else if (NrBgElmInTopsortRange == CurDgrInfo.AantalElm) {
               DhDbLog.LogAssert (CurDgrInfo.Teller == NrBgElmInTopsortRange, "WG_GR_G_ANADLGRPHI_TELLR3");
               CurDgrInfo.Teller = 0;
               DgrNrStr += "#" + NrBgElmInTopsortRange;
               }
            else {
               // The component is split by aliens, so the run is printed as an index range within
               // the component. Example: component 3 with 5 elements, seen as runs of 2 then 3.
               // The first run gives Teller 2, start 0 and "3(0-1)". The second gives Teller 5,
               // start 2 and end 4; Teller has reached AantalElm, so it prints "3(2-4.)", where
               // the dot marks the last piece, and resets.
               Int32 AlienIndex = CurDgrInfo.Teller - NrBgElmInTopsortRange;
               String RangeStr = "(" + AlienIndex;
               if (NrBgElmInTopsortRange > 1) {
                  Int32 Eindnr = CurDgrInfo.Teller - 1;
                  RangeStr += "-" + Eindnr;
                  }
               if (CurDgrInfo.Teller == CurDgrInfo.AantalElm) {
                  RangeStr += ".";
                  CurDgrInfo.Teller = 0;
                  }
               RangeStr += ")";


               DgrNrStr += RangeStr;
               }


            OutStr += DgrNrStr + "|";

            // Past 60 characters the line is logged, added to the output and restarted.
            if (OutStr.Length > 60) {
               DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_PRTOPSRT1", DhDbLogSeverity.Info,
                                 ApplicatieGraphIdStr, OutStr);

               OutputStringList.Add (OutStr);
               OutStr = String.Empty;
               }

            // Reaching SuperLeaf ends the walk after the last run has been printed.
            if (TopSortElm == SuperLeaf) {
               OutStr += "SL|";
               break;
               }

            // The element that broke the run seeds the next run and counts toward its component's
            // Teller.
            CurDgrNr = TopSortDgrNr;
            CurDgrInfo = DeelGraphInfoList [CurDgrNr];
            CurTsElm = BgTsElm = TopSortElm;
            NrBgElmInTopsortRange = 1;

            CurDgrInfo.Teller ++;
            }
         }

      DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_PRTOPSRT2", DhDbLogSeverity.Info,
                        ApplicatieGraphIdStr, OutStr);
      OutputStringList.Add (OutStr);
      }


/// DeelGraph statistiek

   Str = "DeelGraph vulling=" + AantallenPerGrootteNaarString (DeelGraphVulSl) + ", #DeelGraph=" + DeelGraphInfoList.Count;
   // Aliens are only counted in a condensed graph, so only then reported.
   if (IsGecondenseerd)
      Str += ", #Aliens=" + DeelGraphSizeAlienAantAliens;
   DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_DGRSTATS", DhDbLogSeverity.Info,
                     ApplicatieGraphIdStr, Str);
   OutputStringList.Add (Str);

   
   if (IsGecondenseerd) {

   // Fouten met aliens
      if (DeelGraphSizeAlienAantAliens != 0) {
         // Any alien is reported as an error, both in the log and in the output with an "ERROR: "
         // prefix.
         Str = "Aliens gevonden: " + DeelGraphSizeAlienAantAliens;
         DhDbLog.LogError ("WG_GR_G_ANADLGRPHI_ALIENS", DhDbLogSeverity.Error,
                           ApplicatieGraphIdStr, Str);
         OutputStringList.Add ("ERROR: " + Str);
         }

   // Vergelijking DeelGraphs in officiele administratie met analyse DeelGraphs
      if (DeelGraphInfoList.Count != AantDeelGraphs) {
         // The analysed component count must equal the official AantDeelGraphs.
         Str = "#DeelGraphs mismatch: analyse=" + DeelGraphInfoList.Count + ", officieel=" + AantDeelGraphs;
         DhDbLog.LogError ("WG_GR_G_ANADLGRPHI_NDGRMATCH", DhDbLogSeverity.Error,
                           ApplicatieGraphIdStr, Str);
         OutputStringList.Add ("ERROR: " + Str);
         }

      foreach (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo in DeelGraphInfoList) {
         // The official subgraph is found through the component's max-topsort element. Null means
         // that element has none; otherwise the official min and max elements must be the same
         // objects as in the analysis.
         WcGrDeelGraph DeelGraph = DeelGraphInfo.ElmMetMaxTopSortNr.DeelGraph;
         if (DeelGraph == null) {
            Str = "DeelGraph in analyse " + DeelGraphInfo.DeelGraphNr + " zit niet in officiele administratie";
            DhDbLog.LogError ("WG_GR_G_ANADLGRPHI_DGRLOST", DhDbLogSeverity.Error,
                              ApplicatieGraphIdStr, Str);
            OutputStringList.Add ("ERROR: " + Str);
            }
         else {
            if (DeelGraph.ElmMetMaxTopSortNr != DeelGraphInfo.ElmMetMaxTopSortNr || 
                DeelGraph.ElmMetMinTopSortNr != DeelGraphInfo.ElmMetMinTopSortNr) {
               Str = "DeelGraphs matchen niet: analyse: " + DeelGraphInfo.DeelGraphNr + "=" +
                     DeelGraphInfo.ElmMetMaxTopSortNr.TopSortNr + "-" +
                     DeelGraphInfo.ElmMetMinTopSortNr.TopSortNr + ", officieel: " +
                     DeelGraph.DeelGraphId + "=" + DeelGraph.ElmMetMaxTopSortNr.TopSortNr + "-" +
                     DeelGraph.ElmMetMinTopSortNr.TopSortNr;

               DhDbLog.LogError ("WG_GR_G_ANADLGRPHI_DGRMATCH", DhDbLogSeverity.Error,
                                 ApplicatieGraphIdStr, Str);
               OutputStringList.Add ("ERROR: " + Str);
               }
            }
         }
      }


   Str = "DeelGraph-analyse, einde, Gecondenseerd=" + DhDbTools.Bool2String (IsGecondenseerd) + ", [" + Tag + "]";
   DhDbLog.LogTrace ("WG_GR_G_ANADLGRPHI_END", DhDbLogSeverity.Info,
                     ApplicatieGraphIdStr, Str);
   OutputStringList.Add (Str);

   return OutputStringList;
   }


/// <summary>
/// Writes one line per component: number, size, topsort range and alien count when condensed, and
/// its element range.
/// </summary>
private void PrintDeelGraphInfo (WcGrDeelGraphInfoVoorAnalyse DeelGraphInfo, List<String> OutputStringList) {

   String MinTopSortNrStr = DeelGraphInfo.ElmMetMinTopSortNr.GeefElementIdStr (true, true, 0, null, null);
   String MaxTopSortNrStr = null;

   String TopSortStr = null;
   if (IsGecondenseerd)
      TopSortStr = ",TSnr=" + DeelGraphInfo.ElmMetMinTopSortNr.TopSortNr;

   String AliensStr = null;

   if (DeelGraphInfo.AantalElm != 1) {
      // MaxTopSortNrStr starts null, and in C# a null string concatenates as empty. A
      // single-element line therefore shows only the min element, and a larger one shows
      // "min..max".
      MaxTopSortNrStr += ".." + DeelGraphInfo.ElmMetMaxTopSortNr.GeefElementIdStr (true, true, 0, null, null);
      if (IsGecondenseerd) {
         TopSortStr += ".." + DeelGraphInfo.ElmMetMaxTopSortNr.TopSortNr;
         AliensStr = ",#Alien=" + DeelGraphInfo.AantalAlienElmInTopSortRange;
         }
      }

   String Str = "DeelGraph=" + DeelGraphInfo.DeelGraphNr + ",#Elm=" + DeelGraphInfo.AantalElm + TopSortStr +
                ",Elms=" + MinTopSortNrStr + MaxTopSortNrStr + AliensStr;

   DhDbLog.LogTrace ("WG_GR_G_PDLGRPHINF_DELGRPH", DhDbLogSeverity.Info,
                     ApplicatieGraphIdStr, Str);
   OutputStringList.Add (Str);
   }


/// <summary>
/// Moves Element into slot FamiliePtr by swapping it with the element already there, updating
/// PlekPerElm for both. Example: element at slot 9 with FamiliePtr 5 goes to slot 5, and the old
/// occupant of slot 5 goes to slot 9.
/// </summary>
private static void ZetElmOpJuistePlekVoorDeelGraphAnalyse (WcGrGraphElement Element, Int32 FamiliePtr,
                                                           WcGrGraphElement[] ElementenPerDeelGraph, Int32[] PlekPerElm) {
   Int32 CurPlek = PlekPerElm [Element.GraphElementId];
   // The element must not already sit in an earlier slot, which would mean it had been placed
   // before.
   DhDbLog.LogAssert (CurPlek >= FamiliePtr, "WG_GR_G_ZEOJPVDGA_ALGEHAD");

   if (CurPlek != FamiliePtr) {

      WcGrGraphElement ElmOpFamiliePlek = ElementenPerDeelGraph [FamiliePtr];

      DhDbLog.LogAssert (PlekPerElm [ElmOpFamiliePlek.GraphElementId] == FamiliePtr, "WG_GR_G_ZEOJPVDGA_PLEKNOK");

      ElementenPerDeelGraph [FamiliePtr] = Element;
      PlekPerElm [Element.GraphElementId] = FamiliePtr;

      ElementenPerDeelGraph [CurPlek] = ElmOpFamiliePlek;
      PlekPerElm [ElmOpFamiliePlek.GraphElementId] = CurPlek;
      }
   }
#endregion


#region Print TopologicalSort

/// <summary>
/// Prints the whole order from SuperRoot to SuperLeaf; any exception is rethrown wrapped in a
/// DhDbException.
/// </summary>
public List<String> PrintTopologicalSort (String Tag, Boolean MetNodeTags) {
   try {
      return PrintTopologicalSortIntern (Tag, SuperRoot, SuperLeaf, MetNodeTags);
      }
   catch (Exception Ex) {
      throw new DhDbException ("WG_GR_G_PRTOPSRT_EXCEP", DhDbLogSeverity.Error, ApplicatieGraphIdStr,
                               "Procedure PrintTopologicalSort faalt", Ex);
      }
   }

private List<String> PrintTopologicalSortIntern (String Tag, WcGrGraphElement StartElm, WcGrGraphElement EndElm,
                     Boolean MetNodeTags) {

   List<String> OutputStringList = new List<String> (ElementList.Count); 

   String StartElmStr = StartElm.GeefElementIdStr ();
   String EndElmStr   =   EndElm.GeefElementIdStr ();

   String Str = "Print TopologicalSort van " + StartElmStr + " t/m " + EndElmStr + ", [" + Tag + "]";
   DhDbLog.LogTrace ("WG_GR_G_PRTOPSRTI_START", DhDbLogSeverity.Info,
                     ApplicatieGraphIdStr, Str);
   OutputStringList.Add (Str);

   // The walk follows TopSort2Leaf links, which this code expects only in a condensed graph.
   DhDbLog.LogAssert (IsGecondenseerd, "WG_GR_G_PRTOPSRTI_CONDENS");

   WcGrGraphElement Elm = StartElm;
   String TextLijn = "|";
   // Each element becomes its own output entry, and the joined line goes only to the log. The walk
   // stops after EndElm, or at a null link if EndElm is never met.
   while (Elm != null) {

      String TopSortElmStr = Elm.GeefElementIdStr (true, MetNodeTags, 0, null, null);
      OutputStringList.Add (TopSortElmStr);
      TextLijn += TopSortElmStr + "|";

      if (TextLijn.Length > 60) {
         DhDbLog.LogTrace ("WG_GR_G_PRTOPSRTI_PRTOPSRT1", DhDbLogSeverity.Info,
                           ApplicatieGraphIdStr, TextLijn);
         TextLijn = String.Empty;
         }

      if (Elm == EndElm)
         break;
      Elm = Elm.TopSort2Leaf;
      }

   // Logs the last partial line unless it was just flushed.
   if (TextLijn.Length != 0)
      DhDbLog.LogTrace ("WG_GR_G_PRTOPSRTI_PRTOPSRT2", DhDbLogSeverity.Info,
                        ApplicatieGraphIdStr, TextLijn);

   return OutputStringList;
   }
#endregion


#region PrintGraph

/// <summary>
/// Orders edges by parent TopSortNr, descending because the arguments are swapped, then child
/// TopSortNr descending, then parent and child position in a cluster, ascending. Example: parents
/// numbered 8 and 3 put the edge from 8 first.
/// </summary>
private static Int32 CompareEdgeVoorPrintGraph (WcGrGraphEdge Edge1, WcGrGraphEdge Edge2) {

   WcGrGraphElement OuderElm1 = Edge1.GeefOuderElementMacro ();
   WcGrGraphElement OuderElm2 = Edge2.GeefOuderElementMacro ();

   Int32 Retval = OuderElm2.TopSortNr.CompareTo (OuderElm1.TopSortNr);

// Als ouderElmenten gelijk zijn, vergelijk de kindElmenten onderling
   if (Retval == 0) {

      WcGrGraphElement KindElm1 = Edge1.GeefKindElementMacro ();
      WcGrGraphElement KindElm2 = Edge2.GeefKindElementMacro ();

      Retval = KindElm2.TopSortNr.CompareTo (KindElm1.TopSortNr);

      if (Retval == 0) {   // Nog steeds gelijk, vergelijk plek in Cluster

         Int32 OuderPlekInCluster1 = GeefPlekInCluster (Edge1, OuderElm1, true);
         Int32 OuderPlekInCluster2 = GeefPlekInCluster (Edge2, OuderElm2, true);

         Retval = OuderPlekInCluster1.CompareTo (OuderPlekInCluster2);

         if (Retval == 0) {   // Nog steeds gelijk, vergelijk plek Node in kindCluster

            Int32 KindPlekInCluster1 = GeefPlekInCluster (Edge1, KindElm1, false);
            Int32 KindPlekInCluster2 = GeefPlekInCluster (Edge2, KindElm2, false);

            Retval = KindPlekInCluster1.CompareTo (KindPlekInCluster2);
            }
         }
      }

   return Retval;
   }


/// <summary>
/// Same scheme as the edge comparison, but with the child compared first, then the parent, then
/// child and parent cluster positions.
/// </summary>
private static Int32 CompareDodeEdgeVoorPrintGraph (WcGrGraphEdge Edge1, WcGrGraphEdge Edge2) {

   WcGrGraphElement KindElm1 = Edge1.GeefKindElementMacro ();
   WcGrGraphElement KindElm2 = Edge2.GeefKindElementMacro ();

   Int32 Retval = KindElm2.TopSortNr.CompareTo (KindElm1.TopSortNr);

// Als kindElmenten gelijk zijn, vergelijk de ouderElmenten onderling
   if (Retval == 0) {

      WcGrGraphElement OuderElm1 = Edge1.GeefOuderElementMacro ();
      WcGrGraphElement OuderElm2 = Edge2.GeefOuderElementMacro ();

      Retval = OuderElm2.TopSortNr.CompareTo (OuderElm1.TopSortNr);

      if (Retval == 0) {   // Nog steeds gelijk, vergelijk plek in Cluster

         Int32 KindPlekInCluster1 = GeefPlekInCluster (Edge1, KindElm1, false);
         Int32 KindPlekInCluster2 = GeefPlekInCluster (Edge2, KindElm2, false);

         Retval = KindPlekInCluster1.CompareTo (KindPlekInCluster2);

         if (Retval == 0) {   // Nog steeds gelijk, vergelijk plek Node in ouderCluster

            Int32 OuderPlekInCluster1 = GeefPlekInCluster (Edge1, OuderElm1, true);
            Int32 OuderPlekInCluster2 = GeefPlekInCluster (Edge2, OuderElm2, true);

            Retval = OuderPlekInCluster1.CompareTo (OuderPlekInCluster2);
            }
         }
      }

   return Retval;
   }


/// <summary>
/// Gives 0 unless the macro end is a cluster whose micro end on that side is a node inside a
/// cluster; then it gives that node's IndexInCluster. Ends outside clusters therefore tie at
/// position 0.
/// </summary>
private static Int32 GeefPlekInCluster (WcGrGraphEdge Edge, WcGrGraphElement OuderOfKindElm, Boolean OuderZijde) {

   Int32 PlekInCluster = 0;
   if (OuderOfKindElm is WcGrGraphCluster) {

   // OuderElm of KindElm mag ook een Cluster zijn....
      WcGrGraphElement MicroElm;
      if (OuderZijde)
         MicroElm = Edge.GeefOuderElementMicro ();
      else
         MicroElm = Edge.GeefKindElementMicro ();

      if (MicroElm is WcGrGraphNode) {
         WcGrGraphNode Node = (WcGrGraphNode) MicroElm;
         if (Node.ZitInCluster != null)
            PlekInCluster = Node.IndexInCluster;
         }
      }

   return PlekInCluster;
   }


public List<String> PrintGraph (String Tag, Boolean MetNodeTags) {
   // -1 and null are the defaults for the graph instance id and the session.
   return PrintGraph (Tag, MetNodeTags, -1, null);
   }
   

/// <summary>
/// Any exception from the inner routine is rethrown wrapped in a DhDbException carrying the graph
/// id.
/// </summary>
public List<String> PrintGraph (String Tag, Boolean MetNodeTags, Int32 GraphInstantieId, WcGrSessie Sessie) {
   try {
      return PrintGraphIntern (Tag, MetNodeTags, GraphInstantieId, Sessie);
      }
   catch (Exception Ex) {
      throw new DhDbException ("WG_GR_G_PRGRAPH_EXCEP", DhDbLogSeverity.Error, ApplicatieGraphIdStr,
                               "Procedure PrintGraph faalt", Ex);
      }
   }
#endregion  // PrintGraph

}  // class WcGrGraph

}  // namespace ElriTra
