/*
 * Groups graph elements into DeelGraphs and keeps them in a doubly linked topological sort chain.
 * The chain runs from SuperRoot to SuperLeaf through TopSort2Leaf, with TopSort2Root as the back
 * link. The elements of one DeelGraph form one contiguous run, bounded by ElmMetMaxTopSortNr on
 * the root side and ElmMetMinTopSortNr on the leaf side; SuperLeaf is numbered 1 and numbers grow
 * rootward. The chain is first filled by PlakElementenInToplogicalSortKeten, then either bound to
 * DeelGraphs run by run or cut apart and rebuilt, by an edge flood fill or by the ping-pong
 * method. DeelGraph objects live in DeelGraphList by id, and MaakDeelGraph, VernietigDeelGraph and
 * SwapEnVernietigDeelGraph keep AantDeelGraphs and the free-id queue in step.
 */
using System;
using System.Collections.Generic;
using DhDbException = DorviNo.DhDbException;
using DhDbLog = DorviNo.DhDbLog;
using DhDbLogSeverity = DorviNo.DhDbLogSeverity;
using DhDbQueueElement = DorviNo.DhDbQueueElement;

namespace ElriTra
{
    public partial class WcGrGraph
    {
        /// <summary>
        /// Compares, position by position, the id stored in each node and edge specification with
        /// the id at the same index of the parallel list, reporting each mismatch through
        /// LogAssert, and ends with a trace entry. Each id list must be at least as long as its
        /// specification list, because it is indexed by the same position.
        /// </summary>
        private void CheckGraphElementIdsNaMakenNieuweGraph( // GR_P_CheckGraphElementIdsNaMakenNieuweGraph
                            List<WcGrNodeSpecificatie> NodeSpecs,
                            List<int> NodeGraphElementIds,
                            List<WcGrEdgeSpecificatie> EdgeSpecs,
                            List<int> EdgeGraphElementIds
                            )
        {
            for (int Idx = 0; Idx < NodeSpecs.Count; Idx++)
            {
                DhDbLog.LogAssert( // Command
                                   NodeSpecs[Idx].GraphNodeId == NodeGraphElementIds[Idx],
                                   "WG_GR_G_CGRELMIDSNMNG_NODGRNODID"
                                   );
            }
            for (int Idx = 0; Idx < EdgeSpecs.Count; Idx++)
            {
                DhDbLog.LogAssert( // Command
                                   EdgeSpecs[Idx].GraphEdgeId == EdgeGraphElementIds[Idx],
                                   "WG_GR_G_CGRELMIDSNMNG_EDGGREDGID"
                                   );
            }
            DhDbLog.LogTrace( // Command
                              "WG_GR_G_CGRELMIDSNMNG_OK",
                              DhDbLogSeverity.Trace,
                              ApplicatieGraphIdStr,
                              "GraphNodeIds en GraphEdgeIds zijn OK"
                              );
        }

        /// <summary>
        /// Builds the initial chain by linking, in ElementList order, every node with no
        /// ZitInCluster and every cluster; nodes inside a cluster are left out and their cluster
        /// stands in for them. Only the links of appended elements are written, so skipped nodes
        /// keep whatever links they had.
        /// </summary>
        private void PlakElementenInToplogicalSortKeten( // GR_P_PlakElementenInToplogicalSortKeten
            )
        {
            WcGrGraphElement InsertElm;

            // InsertElm is the tail of the chain built so far; each accepted element is linked
            // after it and then becomes the new tail.
            InsertElm = SuperRoot;
            for (int Idx = 2; // hier begin idx bij 2 omdat 0 en 1 punten naar SuperRoot en SuperLeaf
                 Idx < ElementList.Count;
                 Idx++)
            {
                WcGrGraphElement Elm;

                Elm = ElementList[Idx];
                // Null slots in ElementList are skipped.
                if (Elm != null)
                {
                    bool RandNietZitInCluster;

                    RandNietZitInCluster = false;
                    // A node is linked only when ZitInCluster is null, and a cluster always; any
                    // other element type is reported through LogAssert and not linked.
                    if (Elm is WcGrGraphNode)
                    {
                        if (((WcGrGraphNode)Elm).ZitInCluster == null)
                        {
                            RandNietZitInCluster = true;
                        }
                    }
                    else if (Elm is WcGrGraphCluster)
                    {
                        RandNietZitInCluster = true;
                    }
                    else
                    {
                        DhDbLog.LogAssert(false, "WG_GR_G_MKDLGRF1_ELMTP"); // Exception
                    }
                    if (RandNietZitInCluster)
                    {
                        InsertElm.TopSort2Leaf = Elm;
                        Elm.TopSort2Root = InsertElm;
                        InsertElm = Elm;
                    }
                }
            }
            // Closes the chain at SuperLeaf; with nothing appended this leaves SuperRoot linked
            // straight to SuperLeaf.
            InsertElm.TopSort2Leaf = SuperLeaf;
            SuperLeaf.TopSort2Root = InsertElm;
        }

        /// <summary>
        /// Walks the chain once and, for each run of consecutive elements with the same DeelGraph,
        /// records the first as ElmMetMaxTopSortNr and the last as ElmMetMinTopSortNr, tallying run
        /// lengths for a trace entry. The chain must already be grouped: a DeelGraph seen in two
        /// separate runs finds its bounds set and trips the asserts. Every element must carry a
        /// DeelGraph, since comparison starts from null. Example: chain A1, A2, B1 gives A bounds
        /// A1/A2, length 2, and B bounds B1/B1, length 1.
        /// </summary>
        private void KoppelDeelGraphsAanGegroepeerdeTopologicalSort( // GR_P_KoppelDeelGraphsAanGegroepeerdeTopologicalSort
                        )
        {
            // With no DeelGraphs nothing is bound and no trace is written.
            if (AantDeelGraphs != 0)
            {
                // Statistische informatie van de deelgraphs.
                SortedList<int, int> AantallenPerGrootte;

                AantallenPerGrootte = new SortedList<int, int>(10); //  Capacity

                // Het koppelprincipe.
                // Loop de hele lijst van aaneengeschakelde elementen in de toplogical sort lijst
                // af.
                // Telkens als de deelgraph verandert dan het eerste element van de deelgraph
                // vastleggen; het laatste gevonden element is het element met het minimale TopSortNr.

                WcGrDeelGraph DeelGraph;
                WcGrGraphElement Element;
                int AantPerGrootteInDeelGraph;

                DeelGraph = null;
                Element = SuperRoot.TopSort2Leaf;
                AantPerGrootteInDeelGraph = 0;
                while (Element != SuperLeaf)
                {
                    if (Element.DeelGraph == DeelGraph)
                    {
                        AantPerGrootteInDeelGraph++;
                    }
                    else
                    {
                        // A run has ended and its length is tallied; at the very first element no
                        // run precedes, so nothing is tallied.
                        if (DeelGraph != null)
                        {
                            TurfAantallenPerGrootte( // GR_P_TurfAantallenPerGrootte
                                                     AantallenPerGrootte,
                                                     AantPerGrootteInDeelGraph
                                                     );
                        }
                        DeelGraph = Element.DeelGraph;
                        AantPerGrootteInDeelGraph = 1;

                        // Bounds must still be unset the first time a DeelGraph is met; a second
                        // run for the same DeelGraph would find them set.
                        DhDbLog.LogAssert( // Command
                                           DeelGraph.ElmMetMaxTopSortNr == null,
                                           "WG_GR_G_KDGAGTS_MXTSNRNL"
                                           );
                        DhDbLog.LogAssert( // Command
                                           DeelGraph.ElmMetMinTopSortNr == null,
                                           "WG_GR_G_KDGAGTS_MNTSNRNL"
                                           );
                        DeelGraph.ElmMetMaxTopSortNr = Element;
                    }

                    // Written for every element, so when the run ends Min holds its last,
                    // leaf-most element.
                    DeelGraph.ElmMetMinTopSortNr = Element;
                    Element = Element.TopSort2Leaf;
                }
                // Tallies the final run, which the loop never closes because no further DeelGraph
                // change follows it.
                TurfAantallenPerGrootte( // GR_P_TurfAantallenPerGrootte
                                         AantallenPerGrootte,
                                         AantPerGrootteInDeelGraph
                                         );

                // Notificeer de deelgraph informatie tbv analyze.
                {
                    string Info;

                    Info = "DeelGraph vulling=" + // GR_F_AntallenPerGrootteNaarString
                            AantallenPerGrootteNaarString(AantallenPerGrootte)
                           + ", #DeelGraph=" + AantDeelGraphs.ToString();
                    DhDbLog.LogTrace( // Command
                                      "WG_GR_G_KDGAGTS_DGRVUL",
                                      DhDbLogSeverity.Trace,
                                      ApplicatieGraphIdStr,
                                      Info
                                      );
                }
            }
        }

        /// <summary>
        /// Numbers the whole graph: SuperLeaf gets TopSortNr 1, and MaakTopologicalSort starts at
        /// SuperRoot with a reference seeded at SuperLeaf and passed by ref so the callee can move
        /// it. On return that reference must have reached SuperRoot, which LogAssert checks.
        /// </summary>
        private void MaakCompleteTopologicalSort(// GR_P_MaakCompleteTopologicalSort
            )
            
        {
            WcGrGraphElement SentinelGleidend;

            SuperLeaf.TopSortNr = 1;
            SentinelGleidend = SuperLeaf;
            MaakTopologicalSort( // GR_P_MaakTopologicalSort
                 SuperRoot,
                 ref SentinelGleidend
                 );
            DhDbLog.LogAssert( // Command
                               SentinelGleidend == SuperRoot,
                               "WG_GR_G_MKCPTPSRT_TPSRTERR"
                               );
        }

        /// <summary>
        /// Splits one DeelGraph into the parts that are still connected by edges, keeping the
        /// relative order of its elements. It saves the old run, lets
        /// MaakDeelGraphsUitToplogicalSortKeten cut the run out and flood-fill new DeelGraphs, then
        /// puts the elements back between the run's former neighbours. On entry the old DeelGraph's
        /// bounds must be set and enclose one contiguous run.
        /// </summary>
        private void VersnipperDeelGraphMetBehoudVanToplogicalSort( // GR_P_VersnipperDeelGraphMetBehoudVanToplogicalSort
                            WcGrDeelGraph DeelGraph
                            )
        {
            WcGrGraphElement HergebruikSrcElm;
            WcGrGraphElement HergebruikEndElm;
            WcGrGraphElement VerplaatsWarenaarGleidend;
            List<WcGrGraphElement> ElementenVanDeelGraph;
            List<WcGrDeelGraph> NewDeelGraphList;

            // Stap 1: Verzamel alle elementen van de oude deelgraph in toplogical sort volgorde.
            ElementenVanDeelGraph = new List<WcGrGraphElement>(DeelGraph.ElmMetMaxTopSortNr.TopSortNr
                                                               - DeelGraph.ElmMetMinTopSortNr.TopSortNr
                                                               + 1
                                                               );
            {
                WcGrGraphElement Element;

                // Walks leafward from Max to Min, so the list holds the run in root-to-leaf order,
                // the order rebuilt below.
                Element = DeelGraph.ElmMetMaxTopSortNr;
                for (; ; )
                {
                    ElementenVanDeelGraph.Add(Element);
                    if (Element == DeelGraph.ElmMetMinTopSortNr)
                    {
                        break;
                    }
                    Element = Element.TopSort2Leaf;
                }
            }

            // Stap 2: Splits de oude deelgraph in nieuwe deelgraphs.

            NewDeelGraphList = new List<WcGrDeelGraph>(10); // Capacity
            // The neighbours just outside the run stay in the chain as fixed ends. After the next
            // call their links toward the run are null, so every path below must reattach the
            // elements.
            HergebruikSrcElm = DeelGraph.ElmMetMaxTopSortNr.TopSort2Root;
            HergebruikEndElm = DeelGraph.ElmMetMinTopSortNr.TopSort2Leaf;
            MaakDeelGraphsUitToplogicalSortKeten( // GR_P_MaakDeelGraphsUitToplogicalSortKeten
                 HergebruikSrcElm,
                 HergebruikEndElm,
                 DeelGraph,
                 false,
                 NewDeelGraphList
                 );
            // A single new DeelGraph means the old one was still connected: the elements go back
            // in their old order and need no renumbering.
            if (NewDeelGraphList.Count == 1)
            {
                WcGrDeelGraph KeepDeelGraph;

                // De oude deelgraph is niet in meer deelgraphs gesplitst.
                // Vandaar nu alleen het aanhaken van de elementen in de oorspronkelijke volgorde.

                foreach (WcGrGraphElement Element1 in ElementenVanDeelGraph)
                {
                    HergebruikSrcElm.TopSort2Leaf = Element1;
                    Element1.TopSort2Root = HergebruikSrcElm;
                    HergebruikSrcElm = Element1;
                }
                HergebruikSrcElm.TopSort2Leaf = HergebruikEndElm;
                HergebruikEndElm.TopSort2Root = HergebruikSrcElm;

                // The new DeelGraph takes over the old bounds, and SwapEnVernietigDeelGraph then
                // gives it the old id, so the id in use before the call stays in use.
                KeepDeelGraph = NewDeelGraphList[0];
                KeepDeelGraph.ElmMetMaxTopSortNr = DeelGraph.ElmMetMaxTopSortNr;
                KeepDeelGraph.ElmMetMinTopSortNr = DeelGraph.ElmMetMinTopSortNr;
                SwapEnVernietigDeelGraph( // GR_P_SwapEnVernietigDeelGraph
        KeepDeelGraph,
        DeelGraph
        );
                return;
            }

            // Koppel elementen per nieuwe deelgraph aan elkaar
            foreach (WcGrGraphElement Element in ElementenVanDeelGraph)
            {
                WcGrDeelGraph EltDeelGraph;

                EltDeelGraph = Element.DeelGraph;
                if (EltDeelGraph.ElmMetMaxTopSortNr == null)
                {
                    EltDeelGraph.ElmMetMaxTopSortNr = Element;
                    EltDeelGraph.ElmMetMinTopSortNr = Element;
                }
                else
                {
                    EltDeelGraph.ElmMetMinTopSortNr.TopSort2Leaf = Element;
                    Element.TopSort2Root = EltDeelGraph.ElmMetMinTopSortNr;
                    EltDeelGraph.ElmMetMinTopSortNr = Element;
                }
            }
            // Stacks the parts from the leaf side up, renumbering every element passed through
            // ZetTopSortNr. Example: parts P (x1, x2) and Q (y1), in that list order, end as
            // HergebruikSrcElm, y1, x1, x2, HergebruikEndElm. The flood fill put both ends of
            // every edge in the same part, so moving whole parts keeps each element's edges within
            // one part.
            VerplaatsWarenaarGleidend = HergebruikEndElm;
            foreach (WcGrDeelGraph d1 in NewDeelGraphList)
            {
                VerplaatsWarenaarGleidend.TopSort2Root = d1.ElmMetMinTopSortNr;
                d1.ElmMetMinTopSortNr.TopSort2Leaf = VerplaatsWarenaarGleidend;

                do
                {
                    VerplaatsWarenaarGleidend = VerplaatsWarenaarGleidend.TopSort2Root;
                    ZetTopSortNr( // GR_P_ZetTopSortNr
                    VerplaatsWarenaarGleidend
                    );
                }
                while (VerplaatsWarenaarGleidend != d1.ElmMetMaxTopSortNr);
            }
            // Closes the chain by linking the last part's Max below HergebruikSrcElm;
            // ControleerTopSortNr then checks the numbering from there.
            HergebruikSrcElm.TopSort2Leaf = VerplaatsWarenaarGleidend;
            VerplaatsWarenaarGleidend.TopSort2Root = HergebruikSrcElm;

            ControleerTopSortNr( // GR_P_ControleerTopSortNr
        HergebruikSrcElm,
        false
        );

            // Vernietig de oude deelgraph
            VernietigDeelGraph( // GR_P_VernietigDeelGraph
      DeelGraph
      );
        }

        /// <summary>
        /// Rebuilds the segment strictly between RootSide and LeafSide, which must hold at least
        /// one element, as a series of new DeelGraphs. The segment is parked on a ring through
        /// RingSentinel. Each round seeds from the ring's leaf-most element and alternates passes:
        /// descendants are added to a chain growing up from LeafSide, ancestors to one growing down
        /// from RootSide, until a pass adds nothing. The two chains are then joined and renumbered,
        /// and LeafSide moves up so the next DeelGraph is stacked above.
        /// </summary>
        private void MaakDeelGraphsEnToplogicalSortPingPongMethode( // GR_P_MaakDeelGraphsEnToplogicalSortPingPongMethode
                            WcGrGraphElement RootSide,
                            WcGrGraphElement LeafSide,
                            bool RootSideHeeftTopSortNr,
                            WcGrDeelGraph OudeDeelGraph
                            )
        {
            int NieuweDeelGraphTeller;
            WcGrGraphElement HetEnde;
            WcGrDeelGraph AangemaakteDeelGraph;

            DhDbLog.LogAssert( // Command
  RootSide.TopSort2Leaf != LeafSide,
  "WG_GR_G_MDGETSPPM_NOELM1"
  );
            DhDbLog.LogAssert( // Command
                               LeafSide.TopSort2Root != RootSide,
                               "WG_GR_G_MDGETSPPM_NOELM2"
                               );
            // Detaches the segment into a ring whose first element follows RingSentinel and whose
            // last precedes it. RootSide and LeafSide get null links toward it, so each new
            // DeelGraph can be built between them; RingSentinel gives every ring element two
            // neighbours for KnipElementUitTopSortList.
            RingSentinel.TopSort2Leaf = RootSide.TopSort2Leaf;
            RootSide.TopSort2Leaf.TopSort2Root = RingSentinel;
            RootSide.TopSort2Leaf = null;
            RingSentinel.TopSort2Root = LeafSide.TopSort2Root;
            LeafSide.TopSort2Root.TopSort2Leaf = RingSentinel;
            LeafSide.TopSort2Root = null;

            // Initiatie van procedure ping-pong
            NieuweDeelGraphTeller = 0;
            AangemaakteDeelGraph = null;
            // The ring is empty once RingSentinel links to itself.
            while (RingSentinel.TopSort2Root != RingSentinel)
            {
                WcGrGraphElement PingElm;
                WcGrGraphElement PongElm;
                WcGrGraphElement VerpletterPouder;

                AangemaakteDeelGraph = MaakDeelGraph(null, null);
                NieuweDeelGraphTeller++;
                // PingElm is the leaf-most element left on the ring; PongElm and HetEnde are the
                // current tips of the root-side and leaf-side chains, both starting at the fixed
                // ends.
                PingElm = RingSentinel.TopSort2Root;
                PongElm = RootSide;
                HetEnde = LeafSide;

                WcGrGraphElement VerpletterPouderAangebroken;

                // 1 element bijvoegen en initialisatie voor verder bijvoegen
                VerpletterPouderAangebroken = HetEnde;
                VerwerkElmNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarLaagBijDeelGraphPingPongMethode
          PingElm,
          AangemaakteDeelGraph,
          ref HetEnde
          );

                // Example with edges A to B and C to B and the ring holding A, C, B: B is a leaf
                // and goes above LeafSide. The high pass over B places A, then C (in parent edge
                // order), below RootSide. The next low pass over A and C finds only B, adds
                // nothing and stops, leaving RootSide, A, C, B, LeafSide.
                for (; ; )
                {
                    WcGrGraphElement PongElmVooraf;

                    // Stop zodra een sectie geen nieuwe elementen meer oplevert
                    if (VerpletterPouderAangebroken == HetEnde)
                    {
                        break;
                    }
                    // The high pass visits each element the last low pass added and pulls their
                    // missing ancestors below PongElm; if PongElm does not move, no ancestor was
                    // missing and the group is complete.
                    PongElmVooraf = PongElm;
                    VerwerkLageSectieNaarHoogBijDeelGraphPingPongMethode( // GR_P_VerwerkLageSectieNaarHoogBijDeelGraphPingPongMethode
                  VerpletterPouderAangebroken,
                  HetEnde,
                  AangemaakteDeelGraph,
                  ref PongElm
                  );
                    if (PongElmVooraf == PongElm)
                    {
                        break;
                    }

                    // Marks the leaf-side tip before the low pass, which walks the elements the
                    // high pass just added and pulls their missing descendants above HetEnde.
                    VerpletterPouderAangebroken = HetEnde;
                    VerwerkHogeSectieNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkHogeSectieNaarLaagBijDeelGraphPingPongMethode
              PongElmVooraf,
              PongElm,
              AangemaakteDeelGraph,
              ref HetEnde
              );
                }
                // Joins the root-side tip PongElm to the leaf-side tip HetEnde; VerpletterPouder
                // keeps this round's fixed leaf end as the start of renumbering.
                VerpletterPouder = LeafSide;
                PongElm.TopSort2Leaf = HetEnde;
                HetEnde.TopSort2Root = PongElm;

                // Leg de grenzen van de deelgraph vast en maak de keten los van RootSide.
                AangemaakteDeelGraph.ElmMetMaxTopSortNr = RootSide.TopSort2Leaf;
                AangemaakteDeelGraph.ElmMetMinTopSortNr = LeafSide.TopSort2Root;
                // LeafSide becomes this DeelGraph's Max with its root link cut, so the next round
                // builds between RootSide and it, directly above this DeelGraph.
                LeafSide = RootSide.TopSort2Leaf;
                LeafSide.TopSort2Root = null;
                RootSide.TopSort2Leaf = null;

                // Patchen/set TopSortNr
                do
                {
                    // Renumbers upward from just above this round's leaf end through Min to Max,
                    // so every element of the new DeelGraph gets a number on this walk.
                    VerpletterPouder = VerpletterPouder.TopSort2Root;
                    ZetTopSortNr( // GR_P_ZetTopSortNr
                    VerpletterPouder
                    );
                }
                while (VerpletterPouder != AangemaakteDeelGraph.ElmMetMaxTopSortNr);
            }
            // Reconnects RootSide to the root-most new DeelGraph, closing the segment again.
            RootSide.TopSort2Leaf = LeafSide;
            LeafSide.TopSort2Root = RootSide;

            // Controle TopSortNr (ter controle van dit pingpongproces)
            if (RootSideHeeftTopSortNr)
            {
                ControleerTopSortNr( // GR_P_ControleerTopSortNr
          RootSide,
          false
          );
            }
            else
            {
                ZetTopSortNr( // GR_P_ZetTopSortNr
                RootSide
                );
            }

            // Het opschonen van de oude deelgraph.
            if (OudeDeelGraph != null)
            {
                if (NieuweDeelGraphTeller == 1)
                {
                    SwapEnVernietigDeelGraph( // GR_P_SwapEnVernietigDeelGraph
            AangemaakteDeelGraph,
            OudeDeelGraph
            );
                    return;
                }
                VernietigDeelGraph( // GR_P_VernietigDeelGraph
          OudeDeelGraph
          );
            }
        }

        /// <summary>
        /// Walks the root-side chain leafward from just past BasisElm up to and including EindElm.
        /// For each element it pulls unassigned descendants onto the leaf-side chain through
        /// PlakElm. BasisElm itself is not processed, and EindElm must lie leafward of it on the
        /// same chain or the walk does not stop.
        /// </summary>
        private static void VerwerkHogeSectieNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkHogeSectieNaarLaagBijDeelGraphPingPongMethode
                            WcGrGraphElement BasisElm,
                            WcGrGraphElement EindElm,
                            WcGrDeelGraph DeelGraph,
                            ref WcGrGraphElement PlakElm
                            )
        {
            do
            {
                BasisElm = BasisElm.TopSort2Leaf;
                VerwerkElmNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarLaagBijDeelGraphPingPongMethode
          BasisElm,
          DeelGraph,
          ref PlakElm
          );
            }
            while (BasisElm != EindElm);
        }

        /// <summary>
        /// Mirror of the high-to-low walk: moves rootward on the leaf-side chain from just above
        /// BasisElm through EindElm, pulling unassigned ancestors onto the root-side chain through
        /// PlakElm.
        /// </summary>
        private static void VerwerkLageSectieNaarHoogBijDeelGraphPingPongMethode( // GR_P_VerwerkLageSectieNaarHoogBijDeelGraphPingPongMethode
                            WcGrGraphElement BasisElm,
                            WcGrGraphElement EindElm,
                            WcGrDeelGraph DeelGraph,
                            ref WcGrGraphElement PlakElm
                            )
        {
            do
            {
                BasisElm = BasisElm.TopSort2Root;
                VerwerkElmNaarHoogBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarHoogBijDeelGraphPingPongMethode
          BasisElm,
          DeelGraph,
          ref PlakElm
          );
            }
            while (BasisElm != EindElm);
        }

        /// <summary>
        /// Depth-first over child edges: every child not yet in DeelGraph is handled first, then
        /// Elm is assigned, cut from its current list and linked rootward of PlakElm, which moves
        /// to Elm. Because of this post-order, descendants land leafward of their ancestors.
        /// Elements already in DeelGraph are neither moved nor walked again.
        /// </summary>
        private static void VerwerkElmNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarLaagBijDeelGraphPingPongMethode
                            WcGrGraphElement Elm,
                            WcGrDeelGraph DeelGraph,
                            ref WcGrGraphElement PlakElm
                            )
        {
            if (Elm.IsLeaf == false)
            {
                DhDbQueueElement QElm;

                // The child-edge queue is circular with a head element, and each queue element's
                // Data is the edge; the walk stops when it comes back to the head.
                QElm = Elm.QOmvatKindEdges.Next;
                while (QElm != QElm.QHead)
                {
                    WcGrGraphElement DeKind;

                    DeKind = ((WcGrGraphEdge)QElm.Data).GeefKindElementMacro();
                    // Betreedt alleen het edge wanneer de andere node van dien niet op
                    // DeelGraph gezet is.
                    if (DeKind.DeelGraph != DeelGraph)
                    {
                        VerwerkElmNaarLaagBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarLaagBijDeelGraphPingPongMethode
                  DeKind,
                  DeelGraph,
                  ref PlakElm
                  );
                    }
                    QElm = QElm.Next;
                }
            }

            // Indelen element in deelgraph.
            if (Elm.DeelGraph != DeelGraph)
            {
                Elm.DeelGraph = DeelGraph;
                // A cluster's nodes are not on the chain, so they are pointed at the DeelGraph
                // here.
                if (Elm is WcGrGraphCluster)
                {
                    LaatClusterNodesNaarDeelGraphVerwijzen( // GR_P_LaatClusterNodesNaarDeelGraphVerwijzen
                        (WcGrGraphCluster)Elm,
                        DeelGraph
                        );
                }
                KnipElementUitTopSortList( // GR_P_KnipElementUitTopSortList
                 Elm
                 );
                Elm.TopSort2Leaf = PlakElm;
                PlakElm.TopSort2Root = Elm;
                PlakElm = Elm;
            }
        }

        /// <summary>
        /// Mirror of VerwerkElmNaarLaagBijDeelGraphPingPongMethode over parent edges: ancestors are
        /// placed first, then Elm is linked leafward of PlakElm, so ancestors land rootward of
        /// their descendants.
        /// </summary>
        private static void VerwerkElmNaarHoogBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarHoogBijDeelGraphPingPongMethode
                            WcGrGraphElement Elm,
                            WcGrDeelGraph DeelGraph,
                            ref WcGrGraphElement PlakElm
                            )
        {
            if (Elm.IsRoot == false)
            {
                DhDbQueueElement QElm;

                QElm = Elm.QOmvatOuderEdges.Next;
                while (QElm != QElm.QHead)
                {
                    WcGrGraphElement DeOuder;

                    DeOuder = ((WcGrGraphEdge)QElm.Data).GeefOuderElementMacro();
                    // Betreedt alleen het edge wanneer de andere node van dien niet op
                    // DeelGraph gezet is.
                    if (DeOuder.DeelGraph != DeelGraph)
                    {
                        VerwerkElmNaarHoogBijDeelGraphPingPongMethode( // GR_P_VerwerkElmNaarHoogBijDeelGraphPingPongMethode
                  DeOuder,
                  DeelGraph,
                  ref PlakElm
                  );
                    }
                    QElm = QElm.Next;
                }
            }

            // Indelen element in deelgraph.
            if (Elm.DeelGraph != DeelGraph)
            {
                Elm.DeelGraph = DeelGraph;
                if (Elm is WcGrGraphCluster)
                {
                    LaatClusterNodesNaarDeelGraphVerwijzen( // GR_P_LaatClusterNodesNaarDeelGraphVerwijzen
                        (WcGrGraphCluster)Elm,
                        DeelGraph
                        );
                }
                KnipElementUitTopSortList( // GR_P_KnipElementUitTopSortList
                 Elm
                 );
                Elm.TopSort2Root = PlakElm;
                PlakElm.TopSort2Leaf = Elm;
                PlakElm = Elm;
            }
        }

        /// <summary>
        /// Unlinks Element by joining its two neighbours, then clears its own links. Both
        /// neighbours must exist; SuperRoot, SuperLeaf or RingSentinel provide them at the ends.
        /// </summary>
        private static void KnipElementUitTopSortList( //GR_P_KnipElementUitTopSortList
                            WcGrGraphElement Element
                            )
        {
            Element.TopSort2Root.TopSort2Leaf = Element.TopSort2Leaf;
            Element.TopSort2Leaf.TopSort2Root = Element.TopSort2Root;
            Element.TopSort2Root = null;
            Element.TopSort2Leaf = null;
        }

        /// <summary>
        /// Cuts every element strictly between RootSide and LeafSide out of the chain and gives
        /// each connected group a new DeelGraph, found by a flood fill over parent and child edges
        /// that only takes elements still in OudeDeelGraph. The elements' TopSort2Leaf serves as
        /// the stack link and is cleared on pop, so afterwards no chain link of the segment remains
        /// and the caller must relink. New DeelGraphs go into NewDeelGraphList when it is given.
        /// </summary>
        private void MaakDeelGraphsUitToplogicalSortKeten( // GR_P_MaakDeelGraphsUitToplogicalSortKeten
                            WcGrGraphElement RootSide,
                            WcGrGraphElement LeafSide,
                            WcGrDeelGraph OudeDeelGraph,
                            bool ZetSuperRootEdgesAchteraan,
                            List<WcGrDeelGraph> NewDeelGraphList
                            )
        {
            WcGrGraphElement Element;
            WcGrGraphElement PlaknietElement;

            PlaknietElement = null;
            Element = RootSide.TopSort2Leaf;
            while (Element != LeafSide)
            {
                // MaakNieuweDeelGraph (initialisatie per deelgraph)
                WcGrDeelGraph NieuweDeelGraph;

                NieuweDeelGraph = MaakDeelGraph(null, null);
                if (NewDeelGraphList != null)
                {
                    NewDeelGraphList.Add(NieuweDeelGraph);
                }

                // The seed element starts a new group whatever DeelGraph it had.
                Element.DeelGraph = NieuweDeelGraph;

                KnipElementUitTopSortList( // GR_P_KnipElementUitTopSortList
                       Element
                       );
                PlaknietElement = Element;

                // Verwerk de elementen op een stack; per element worden de ouder- en kind-edges doorlopen.
                do
                {
                    WcGrGraphElement PopElement;

                    // Pops the stack top and clears its link, leaving it fully unlinked.
                    PopElement = PlaknietElement;
                    PlaknietElement = PlaknietElement.TopSort2Leaf;
                    PopElement.TopSort2Leaf = null;
                    if (PopElement is WcGrGraphCluster)
                    {
                        LaatClusterNodesNaarDeelGraphVerwijzen( // GR_P_LaatClusterNodesNaarDeelGraphVerwijzen
                      (WcGrGraphCluster)PopElement,
                      NieuweDeelGraph
                      );
                    }

                    // Root elements skip the parent walk; when asked, their SuperRoot edge is
                    // handed back to SuperRoot's child-edge queue.
                    if (PopElement.IsRoot)
                    {
                        if (ZetSuperRootEdgesAchteraan)
                        {
                            ZetSuperRootEdgeAchteraan(PopElement);
                        }
                    }
                    else
                    {
                        DhDbQueueElement QElm;

                        QElm = PopElement.QOmvatOuderEdges.Next;
                        while (QElm != QElm.QHead)
                        {
                            WcGrGraphElement DeOuder;

                            DeOuder = ((WcGrGraphEdge)QElm.Data).GeefOuderElementMacro();

                            DhDbLog.LogAssert( // Command
                               DeOuder is WcGrGraphSentinelNode == false,
                               "WG_GR_G_MKDGUTSK_ODRSENT"
                               );
                            // A parent still in OudeDeelGraph joins the new group and is pushed;
                            // any other parent must already be in the new group, which LogAssert
                            // checks.
                            if (DeOuder.DeelGraph == OudeDeelGraph)
                            {
                                // Verpak in een DeelGraph
                                DeOuder.DeelGraph = NieuweDeelGraph;

                                // Knip uit TopSort
                                KnipElementUitTopSortList( // GR_P_KnipElementUitTopSortList
                  DeOuder
                  );

                                // Plak op de stack
                                DeOuder.TopSort2Leaf = PlaknietElement;
                                PlaknietElement = DeOuder;
                            }
                            else
                            {
                                DhDbLog.LogAssert( // Command
                                   DeOuder.DeelGraph == NieuweDeelGraph,
                                   "WG_GR_G_MKDGUTSK_ODRDGR"
                                   );
                            }
                            QElm = QElm.Next;
                        }
                    }
                    if (PopElement.IsLeaf == false)
                    {
                        DhDbQueueElement QElm;

                        QElm = PopElement.QOmvatKindEdges.Next;
                        while (QElm != QElm.QHead)
                        {
                            WcGrGraphElement DeKind;

                            DeKind = ((WcGrGraphEdge)QElm.Data).GeefKindElementMacro();

                            DhDbLog.LogAssert( // Command
                               DeKind is WcGrGraphSentinelNode == false,
                               "WG_GR_G_MKDGUTSK_KNDSENT"
                               );

                            // Children follow the same rule as parents: take over and push if
                            // still in OudeDeelGraph, otherwise they must already belong to the
                            // new group.
                            if (DeKind.DeelGraph == OudeDeelGraph)
                            {
                                // Verpak in een DeelGraph
                                DeKind.DeelGraph = NieuweDeelGraph;

                                // Knip uit TopSort
                                KnipElementUitTopSortList( // GR_P_KnipElementUitTopSortList
                  DeKind
                  );

                                // Plak op de stack
                                DeKind.TopSort2Leaf = PlaknietElement;
                                PlaknietElement = DeKind;
                            }
                            else
                            {
                                DhDbLog.LogAssert( // Command
                                   DeKind.DeelGraph == NieuweDeelGraph,
                                   "WG_GR_G_MKDGUTSK_KNDDGR"
                                   );
                            }
                            QElm = QElm.Next;
                        }
                    }
                }
                while (PlaknietElement != null);
                // Elements taken by the fill are gone from the chain, so the element now after
                // RootSide, unless it is LeafSide, belongs to no group yet and seeds the next one.
                Element = RootSide.TopSort2Leaf;
            }
            // RootSide now links directly to LeafSide; both links are cleared.
            RootSide.TopSort2Leaf = null;
            LeafSide.TopSort2Root = null;
        }

        /// <summary>
        /// Takes Element's first parent edge and checks through LogAssert that its parent-side
        /// queue element is headed by SuperRoot. It then passes that queue element to
        /// VoegOpnieuwAanQToe on SuperRoot's child-edge queue. Element must have at least one
        /// parent edge, with the first coming from SuperRoot.
        /// </summary>
        private void ZetSuperRootEdgeAchteraan(// GR_P_ZetSuperRootEdgeAchteraan
                        WcGrGraphElement Element
                        )
        {
            WcGrGraphEdge SuperRootEdge;  // de edge vanuit de SuperRoot naar de element

            SuperRootEdge = (WcGrGraphEdge)Element.QOmvatOuderEdges.Next.Data;
            DhDbLog.LogAssert( // Command
                               (WcGrGraphElement)SuperRootEdge.QHoortBijOuderNode.QHead.Data
                               == SuperRoot,
                               "WG_GR_G_ZTSREDGA_NOTSR"
                               );
            SuperRoot.QOmvatKindEdges.VoegOpnieuwAanQToe(
                                           SuperRootEdge.QHoortBijOuderNode
                                         );
        }

        /// <summary>
        /// A cluster's nodes are not on the chain and are never visited by the walks, so each is
        /// given the cluster's DeelGraph directly; otherwise they would keep their previous
        /// DeelGraph.
        /// </summary>
        private static void LaatClusterNodesNaarDeelGraphVerwijzen( // GR_P_LaatClusterNodesNaarDeelGraphVerwijzen
                            WcGrGraphCluster Cluster,
                            WcGrDeelGraph DeelGraph
                            )
        {
            foreach (WcGrGraphNode n in Cluster.BevatNodes)
            {
                n.DeelGraph = DeelGraph;
            }
        }

        /// <summary>
        /// Creates a DeelGraph with the given bounds, which callers here pass as null and set
        /// later. It is stored in DeelGraphList at the id from BepaalVolgendeDeelGraphId and
        /// counted in AantDeelGraphs.
        /// </summary>
        private WcGrDeelGraph MaakDeelGraph( // GR_P_MaakDeelGraph
                            WcGrGraphElement ElmMetMaxTopSortNr,
                            WcGrGraphElement ElmMetMinTopSortNr
                            )
        {
            int DeelGraphId;
            WcGrDeelGraph AangemaakteDeelGraph;

            // Gebruik de eerste beschikbare ongebruikte index.
            DeelGraphId = BepaalVolgendeDeelGraphId(); // GR_F_BepaalVolgendeDeelGraphId
            AangemaakteDeelGraph = new WcGrDeelGraph(
                                        DeelGraphId,
                                        ElmMetMaxTopSortNr,
                                        ElmMetMinTopSortNr
                                        );
            DeelGraphList[DeelGraphId] = AangemaakteDeelGraph;
            AantDeelGraphs++;
            return AangemaakteDeelGraph;
        }

        /// <summary>
        /// Inverse of MaakDeelGraph: clears the slot, decrements AantDeelGraphs and queues the id
        /// on DeelGraphFreeList before calling Vernietig on the object.
        /// </summary>
        private void VernietigDeelGraph( // GR_P_VernietigDeelGraph
                            WcGrDeelGraph DeelGraph
                            )
        {
            DeelGraphList[DeelGraph.DeelGraphId] = null;
            AantDeelGraphs--;
            DeelGraphFreeList.Enqueue(DeelGraph.DeelGraphId);
            DeelGraph.Vernietig();
        }

        /// <summary>
        /// The surviving DeelGraph takes over the id and slot of the one destroyed, and its own
        /// former id is freed. Example: keep id 7, destroy id 3; the survivor becomes id 3 in slot
        /// 3, slot 7 is cleared, 7 goes on the free list and AantDeelGraphs drops by one.
        /// </summary>
        private void SwapEnVernietigDeelGraph( // GR_P_SwapEnVernietigDeelGraph
                            WcGrDeelGraph DeelGraphTeHoudenMetAnderId,
                            WcGrDeelGraph DeelGraphTeVernietigen
                            )
        {
            int OudeId;
            int NieuweId;

            OudeId = DeelGraphTeHoudenMetAnderId.DeelGraphId;
            NieuweId = DeelGraphTeVernietigen.DeelGraphId;
            DeelGraphTeHoudenMetAnderId.DeelGraphId = NieuweId;
            DeelGraphList[NieuweId] = DeelGraphTeHoudenMetAnderId;
            DeelGraphList[OudeId] = null;

            AantDeelGraphs--;
            DeelGraphFreeList.Enqueue(OudeId);
            DeelGraphTeVernietigen.Vernietig();
        }

        /// <summary>
        /// Public entry for DeelGraph analysis. Any exception from the internal run is rethrown as
        /// DhDbException with severity Crash, the graph id string, and the original exception as
        /// inner exception.
        /// </summary>
        public List<string> AnalyseerVoorDeelGraphs(
                            string Tag
                            )
        {
            try
            {
                return AnalyseerVoorDeelGraphsIntern( // GR_P_AnalyseerVoorDeelGraphsIntern
                                        Tag
                                        );
            }
            catch (Exception Ex)
            {
                throw new DhDbException
                    (
                    "WG_GR_G_ANADLGRPH_EXCEP",
                    DhDbLogSeverity.Crash,
                    ApplicatieGraphIdStr,
                    "Procedure AnalyseerVoorDeelGraphs faalt",
                    Ex
                    );
            }
        }
    }
}
