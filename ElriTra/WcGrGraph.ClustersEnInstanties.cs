/*
 * Gathers the parent values a node needs for evaluation, looking in its own graph instance and in
 * neighbour instances, and evaluates the node without the cache through the application layer.
 * Prepares a cluster with a depth-first walk that orders its nodes and marks loop edges, loop
 * parents, loop children and exit nodes; the cool-down clears the loop marks again. Dissolves a
 * cluster back into plain nodes and edges and frees its element and cluster slots. Passes element
 * reservations, removals and additions on to every session of every session set, and builds id and
 * value strings for logging and visualisation.
 */
using System;
using System.Collections.Generic;

using DorviNo;

namespace ElriTra
{
   public partial class WcGrGraph
   {
      /// <summary>
      /// Returns null for a root node. Otherwise each parent edge adds one entry per set bit of its
      /// BuurManFlags. Bit 0 stands for the node's own instance and each higher bit for the next
      /// neighbour value after Eigen.
      /// </summary>
      private List<WcGrNodeInputWaarde> BepaalOuderNodeWaarden(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie)
      {
         List<WcGrNodeInputWaarde> OuderNodeWaarden = null;

         if (!Node.IsRoot)
         {
            OuderNodeWaarden = new List<WcGrNodeInputWaarde>(16); // 16 omdat buurmannen er per ouder maximaal 9 zijn en we een kleine marge willen hanteren

            // The edge queue is circular with QHead as sentinel, so the walk starts at QHead.Next
            // and stops when it returns to QHead.
            for (DhDbQueueElement QElmt = Node.QOmvatOuderEdges.Next; QElmt != Node.QOmvatOuderEdges.QHead; QElmt = QElmt.Next)
            {
               WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;
               // The parent node is the data at the head of the edge's parent queue.
               WcGrGraphNode OuderNode = (WcGrGraphNode)Edge.QHoortBijOuderNode.QHead.Data;
               UInt32 BuurManFlags = (UInt32)Edge.BuurManFlags;

               DhDbLog.LogAssert(BuurManFlags != 0, "WG_GR_G_BPOUDRNDW_NOBURMAN");
               DhDbLog.LogAssert((BuurManFlags & (UInt32)WcGrBuurRelatie.BUURMANFLAGS_MASKER) == BuurManFlags, "WG_GR_G_BPOUDRNDW_XTRABITS");

               // With only bit 0 set the value comes straight from this instance's own status row,
               // with no lookup in the neighbour links.
               if (BuurManFlags == 1)
               {
                  WcGrNodeInputWaarde Waarde;
                  sWcGrGraphInstantieElementStatus ElementStatus = GraphInstantie.ElementStatusRow[OuderNode.GraphElementId];

                  Waarde = new WcGrNodeInputWaarde(OuderNode.ApplicNode.ApplicatieNodeId, ElementStatus.GetWaarde(Node.GraphNodeExtensie), WcGrBuurRelatie.eWcGrBuurMan.Eigen);

                  OuderNodeWaarden.Add(Waarde);
               }
               else
               {
                  // Bits are read from low to high, and BuurManBit advances together with the
                  // shift. With flags 0b110, bit 0 is skipped, then Eigen+1 and Eigen+2 each add
                  // an entry, and the flags reach 0.
                  WcGrBuurRelatie.eWcGrBuurMan BuurManBit = WcGrBuurRelatie.eWcGrBuurMan.Eigen;

                  do
                  {
                     if ((BuurManFlags & 1) != 0)
                     {
                        // The links are indexed by neighbour and then by instance id.
                        // UInt16.MaxValue means this instance has no such neighbour.
                        UInt16 BuurKoppelingId = Sessie.SessieSet.WijkInfo.BuurKoppelingen[(byte)BuurManBit][GraphInstantie.Id];

                        if (BuurKoppelingId != UInt16.MaxValue)
                        {
                           WcGrGraphInstantie BuurInstantie = Sessie.GraphInstanties[BuurKoppelingId]; // zie dat buur op id staat en niet op positie, omdat GraphInstanties in subsets een entry kunnen hebben met nul als referentie

                           WcGrNodeInputWaarde Waarde;
                           sWcGrGraphInstantieElementStatus ElementStatus = BuurInstantie.ElementStatusRow[OuderNode.GraphElementId];

                           Waarde = new WcGrNodeInputWaarde(OuderNode.ApplicNode.ApplicatieNodeId, ElementStatus.GetWaarde(Node.GraphNodeExtensie), BuurManBit);

                           OuderNodeWaarden.Add(Waarde);
                        }
                        else
                        {
                           DhDbLog.LogAssert(BuurManBit != 0, "WG_GR_G_BPOUDRNDW_EGNINACT");

                           {
                              // A missing neighbour still adds an entry, with a null value and its
                              // BuurMan tag, so the application layer gets one entry per flagged
                              // relation.
                              WcGrNodeInputWaarde Waarde = new WcGrNodeInputWaarde(OuderNode.ApplicNode.ApplicatieNodeId, null, BuurManBit);

                              OuderNodeWaarden.Add(Waarde);
                           }
                        }
                     }

                     // Shifting until no bits remain ends the loop after the highest set bit, so
                     // higher empty neighbours are never visited.
                     BuurManFlags = BuurManFlags >> 1;
                     BuurManBit = (WcGrBuurRelatie.eWcGrBuurMan)((byte)BuurManBit+1);
                  }
                  while (BuurManFlags != 0);
               }
            }
         }

         return OuderNodeWaarden;
      }

      /// <summary>
      /// Builds the parent-value part of an evaluation log line. An own value of 3 followed by a
      /// missing neighbour gives "|3|" + abbreviation + ":null|". A null or empty list gives just
      /// "|".
      /// </summary>
      private String BepaalOuderNodeWaardenString(List<WcGrNodeInputWaarde> OuderNodeWaarden)
      {
         String LogStr = "|";

         if (OuderNodeWaarden != null)
         {
            foreach (WcGrNodeInputWaarde OuderNodeWaarde in OuderNodeWaarden)
            {
               // Only neighbour values get an abbreviation prefix. Own-instance values are written
               // bare.
               if (OuderNodeWaarde.BuurMan != WcGrBuurRelatie.eWcGrBuurMan.Eigen)
                  LogStr += WcGrBuurRelatie.Buurman2Afko(OuderNodeWaarde.BuurMan) + ":";

               if (OuderNodeWaarde.Waarde == null)
                  LogStr += "null|";
               else
                  LogStr += OuderNodeWaarde.Waarde.ToString() + "|";
            }
         }

         return LogStr;
      }

      /// <summary>
      /// Clears the loop markings that ClusterOpwarmen put on the cluster's nodes and internal
      /// edges, and resets the simple-ring state.
      /// </summary>
      private static void ClusterAfkoelen(WcGrGraphCluster Cluster)
      {
         Cluster.ResetIsSimpeleRing();

         foreach (WcGrGraphNode Node in Cluster.BevatNodes)
            Node.OnMarkeer(WcGrGraphElement.eWcGrElementMark.LusOuder | WcGrGraphElement.eWcGrElementMark.BepalendeLusOuder | WcGrGraphElement.eWcGrElementMark.LusKind);

         for (DhDbQueueElement QElmt = Cluster.QOmvatInterneEdges.Next; QElmt != Cluster.QOmvatInterneEdges.QHead; QElmt = QElmt.Next)
         {
            WcGrGraphEdge InterneEdge = (WcGrGraphEdge)QElmt.Data;
            InterneEdge.OnMarkeer(WcGrGraphEdge.eWcGrEdgeMark.Lus | WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus);
         }
      }

      /// <summary>
      /// Runs ClusterOpwarmenSub from StartNode to fill BevatNodes from the back, then picks the
      /// deciding loop edges, marks the exit nodes and finally determines whether the cluster is a
      /// simple ring. Every cluster node must be reachable from StartNode over C edges, or the
      /// asserts below fail.
      /// </summary>
      internal static void ClusterOpwarmen(WcGrGraphCluster Cluster, WcGrGraphNode StartNode)
      {
         // Each node is stored at the current index once its descendants are done, and the index
         // then drops by one. For 4 nodes it runs 3, 2, 1, 0 and ends at -1, and the start node,
         // finished last, lands at index 0.
         int NodeRowIndex = Cluster.BevatNodes.Length - 1;

         ClusterOpwarmenSub(StartNode, Cluster, ref NodeRowIndex);

         DhDbLog.LogAssert(NodeRowIndex == -1, "WG_GR_G_CLSOPWRM_NODROWIDX");
         DhDbLog.LogAssert(Cluster.BevatNodes[0] == StartNode, "WG_GR_G_CLSOPWRM_STRTNOD");

         // The walk goes from the back of the row forward, so nodes that finished first are
         // handled first. It also removes the ClusterOpwarmenVerwerkt mark, so a later warm-up can
         // visit the nodes again.
         for (int i = Cluster.BevatNodes.Length-1; i >= 0; i--)
         {
            WcGrGraphNode Node = Cluster.BevatNodes[i];
            Node.OnMarkeer(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenVerwerkt);

            if (Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.LusOuder))
            {
               for (DhDbQueueElement QElmt = Node.QOmvatKindEdges.Next; QElmt != Node.QOmvatKindEdges.QHead; QElmt = QElmt.Next)
               {
                  WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;

                  // Only C edges are followed, the same edge type that ClusterOpwarmenSub walks.
                  if (Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
                  {
                     WcGrGraphNode KindNode = (WcGrGraphNode)Edge.QHoortBijKindNode.QHead.Data; 

                     if (Edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.Lus))
                     {
                        // A loop child gets LusKind only once. The first loop parent met in this
                        // order becomes its deciding parent, and its edge becomes the deciding
                        // loop edge.
                        if (!KindNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.LusKind))
                        {
                           KindNode.Markeer(WcGrGraphElement.eWcGrElementMark.LusKind);
                           Node.Markeer(WcGrGraphElement.eWcGrElementMark.BepalendeLusOuder);
                           Edge.Markeer(WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus);
                        }
                     }
                  }
               }
            }
         }

         // Every parent node on an edge leaving the cluster is marked as an exit node. A leaf
         // cluster has only its sentinel edge, so it is skipped.
         if (!Cluster.IsLeaf)
         {
            for (DhDbQueueElement QElmt = Cluster.QOmvatKindEdges.Next; QElmt != Cluster.QOmvatKindEdges.QHead; QElmt = QElmt.Next)
            {
               WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;
               WcGrGraphNode OuderNode = (WcGrGraphNode)Edge.QHoortBijOuderNode.QHead.Data;

               OuderNode.Markeer(WcGrGraphElement.eWcGrElementMark.ClusterExitNode);
            }
         }

         Cluster.BepaalIsSimpeleRing();
      }

      /// <summary>
      /// Recursive depth-first walk over C edges. A child that is still on the current path closes
      /// a loop, so the parent gets LusOuder and the edge gets Lus. Children already processed are
      /// skipped, so each node is placed only once, in post-order.
      /// </summary>
      private static void ClusterOpwarmenSub(WcGrGraphNode Node, WcGrGraphCluster Cluster, ref int NodeRowIndex)
      {
         DhDbLog.LogAssert(Node.ZitInCluster == Cluster, "WG_GR_G_CLSOPWRMS_NODCLSREL");

         Node.Markeer(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenInPad); // knopen het pad af, om te detecteren dat we uit loops stappen (sub-clusteren = tegen dit protocol aan)

         for (DhDbQueueElement QElmt = Node.QOmvatKindEdges.Next; QElmt != Node.QOmvatKindEdges.QHead; QElmt = QElmt.Next)
         {
            WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;

            if (Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
            {
               WcGrGraphNode KindNode = (WcGrGraphNode)Edge.QHoortBijKindNode.QHead.Data;

               if (KindNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenInPad))
               {
                  Node.Markeer(WcGrGraphElement.eWcGrElementMark.LusOuder);
                  Edge.Markeer(WcGrGraphEdge.eWcGrEdgeMark.Lus);
               }
               else if (!KindNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenVerwerkt))
                  ClusterOpwarmenSub(KindNode, Cluster, ref NodeRowIndex);
            }

         }

         Node.OnMarkeer(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenInPad); // haal het adorentje voor degenen die geen loop ouder zijn weer van tafel
         Node.Markeer(WcGrGraphElement.eWcGrElementMark.ClusterOpwarmenVerwerkt);
         // The node gets its final position here, after all its children, and IndexInCluster keeps
         // that position.
         Cluster.BevatNodes[NodeRowIndex] = Node;
         Node.IndexInCluster = (UInt16)NodeRowIndex;

         NodeRowIndex--;
      }

      /// <summary>
      /// Gives either the element id or the application node id. When an instance is given, its
      /// current value is added after a dot, for example "12.3".
      /// </summary>
      private static String MaakNodeIdStrVisualiseer(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, bool GebruikNodeElementId)
      {
         String StatusStr;

         if (GebruikNodeElementId)
            StatusStr = Node.GraphElementId.ToString();
         else
            StatusStr = Node.ApplicNode.ApplicatieNodeId.ToString();

         if (GraphInstantie != null)
            StatusStr += "." + GraphInstantie.ElementStatusRow[Node.GraphElementId].GetWaarde(Node.GraphNodeExtensie).ToString();

         return StatusStr;
      }

      /// <summary>
      /// Gives "C" followed by the element id or the cluster id, for example "C7".
      /// </summary>
      private static String MaakClusterIdStrVisualiseer(WcGrGraphCluster Cluster, bool GebruikClusterElementId)
      {
         String StatusStr = "C";

         if (GebruikClusterElementId)
            StatusStr += Cluster.GraphElementId.ToString();
         else
            StatusStr += Cluster.GraphClusterId.ToString();
 
         return StatusStr;
      }

      /// <summary>
      /// Sentinel element id 0 maps to "SR" and id 1 to "SL". Any other id triggers an assert and
      /// returns null.
      /// </summary>
      private static String MaakSentinelNodeIdStrVisualiseer(WcGrGraphSentinelNode SentinelNode)
      {
         String RetStr;

         if (SentinelNode.GraphElementId == 0)
            RetStr = "SR";
         else if (SentinelNode.GraphElementId == 1)
            RetStr = "SL";
         else
         {
            DhDbLog.LogAssert(false, "WG_GR_G_MKSNDIDSV_SNODERROR");
            RetStr = null;
         }

         return RetStr;
      }

      /// <summary>
      /// Chooses the id formatter by the element's runtime type. An unknown type triggers an assert
      /// and returns null.
      /// </summary>
      private static String MaakElementIdStrVisualiseer(WcGrGraphElement Element, WcGrGraphInstantie GraphInstantie, bool GebruikNodeElementId, bool GebruikClusterElementId)
      {
         String RetStr;

         if (Element is WcGrGraphNode)
            RetStr = MaakNodeIdStrVisualiseer((WcGrGraphNode)Element, GraphInstantie, GebruikNodeElementId);
         else if (Element is WcGrGraphCluster)
            RetStr = MaakClusterIdStrVisualiseer((WcGrGraphCluster)Element, GebruikClusterElementId);
         else if (Element is WcGrGraphSentinelNode)
            RetStr = MaakSentinelNodeIdStrVisualiseer((WcGrGraphSentinelNode)Element);
         else
         {
            DhDbLog.LogAssert(false, "WG_GR_G_MKELMIDSV_ELMTPERR");
            RetStr = null;
         }

         return RetStr;
      }

      /// <summary>
      /// Dissolves the cluster. Its boundary edges are detached and retyped so that the cluster end
      /// becomes a node end, its internal edges become N_N, and its nodes are released into
      /// NodeList. With IsoleerDeelGraph the former boundary edges are returned in TeNegerenEdges
      /// and marked Negeer, otherwise TeNegerenEdges is null.
      /// </summary>
      private void HefClusterOpEnEvtIsoleerDeDeelGraph(WcGrGraphCluster Cluster, bool IsoleerDeelGraph, bool UpdateFreeLists, List<WcGrGraphNode> NodeList, out List<WcGrGraphEdge> TeNegerenEdges)
      {
         DhDbLog.LogTrace("WG_GR_G_HEFCLOP_HEFCLOP", WcGrLogBerichtInfo.LogTraceCluster, ApplicatieGraphIdStr, "Hef Cluster op: " + Cluster.GeefClusterIdStr(-1, false, null, null));

         if (IsoleerDeelGraph)
            TeNegerenEdges = new List<WcGrGraphEdge>();
         else
            TeNegerenEdges = null;

         if (!Cluster.IsRoot)
         {
            // The loop has no step expression. VerwijderUitQEnStapVerder unlinks the element and
            // returns the next one.
            for (DhDbQueueElement QElmt = Cluster.QOmvatOuderEdges.Next; QElmt != Cluster.QOmvatOuderEdges.QHead; )
            {
               WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;

               Edge.QHoortBijKindCluster = null;

               if (IsoleerDeelGraph)
               {
                  TeNegerenEdges.Add(Edge);
                  Edge.Markeer(WcGrGraphEdge.eWcGrEdgeMark.Negeer);
               }
               // N_C becomes N_N. C_C becomes C_N, because the far end is still a cluster.
               if (Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.N_C)
                  Edge.EdgeType = WcGrGraphEdge.eWcGrEdgeType.N_N;
               else
               {
                  DhDbLog.LogAssert(Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_C, "WG_GR_G_HEFCLOP_OUDREDGETP2");
                  Edge.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C_N;
               }

               // The id string is recomputed after each retype, so it matches the new edge type.
               Edge.BepaalEdgeIdHeadStr();

               QElmt = QElmt.VerwijderUitQEnStapVerder();
            }
         }
         else
         {
            // A root cluster's parent side is a single SR_C edge, which is removed completely
            // rather than retyped.
            WcGrGraphEdge Edge = (WcGrGraphEdge)Cluster.QOmvatOuderEdges.Next.Data;

            DhDbLog.LogAssert(Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.SR_C, "WG_GR_G_HEFCLOP_OUDREDGETP1");

            VerwijderEdgeIntern(Edge, false, false, false);
         }

         if (!Cluster.IsLeaf)
         {
            for (DhDbQueueElement QElmt = Cluster.QOmvatKindEdges.Next; QElmt != Cluster.QOmvatKindEdges.QHead; )
            {
               WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;

               Edge.QHoortBijOuderCluster = null;

               if (IsoleerDeelGraph)
               {
                  TeNegerenEdges.Add(Edge);
                  Edge.Markeer(WcGrGraphEdge.eWcGrEdgeMark.Negeer);
               }
               if (Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_N)
                  Edge.EdgeType = WcGrGraphEdge.eWcGrEdgeType.N_N;
               else
               {
                  DhDbLog.LogAssert(Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_C, "WG_GR_G_HEFCLOP_KINDEDGETP2");
                  Edge.EdgeType = WcGrGraphEdge.eWcGrEdgeType.N_C;
               }

               Edge.BepaalEdgeIdHeadStr();

               QElmt = QElmt.VerwijderUitQEnStapVerder();
            }
         }
         else
         {
            // A leaf cluster's child side is a single C_SL edge, which is likewise removed
            // completely.
            WcGrGraphEdge Edge = (WcGrGraphEdge)Cluster.QOmvatKindEdges.Next.Data;

            DhDbLog.LogAssert(Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_SL, "WG_GR_G_HEFCLOP_KINDEDGETP1");

            VerwijderEdgeIntern(Edge, false, false, false);
         }

         // hef de interne edges op

         for (DhDbQueueElement QElmt = Cluster.QOmvatInterneEdges.Next; QElmt != Cluster.QOmvatInterneEdges.QHead; )
         {
            WcGrGraphEdge Edge = (WcGrGraphEdge)QElmt.Data;

            DhDbLog.LogAssert(Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C, "WG_GR_G_HEFCLOP_INTRNEDGETP");

            Edge.QHoortBijClusterIntern = null;

            Edge.EdgeType = WcGrGraphEdge.eWcGrEdgeType.N_N;

            Edge.BepaalEdgeIdHeadStr();

            QElmt = QElmt.VerwijderUitQEnStapVerder();
         }

         // hef de nodes op

         foreach (WcGrGraphNode Node in Cluster.BevatNodes)
         {
            // Entries of BevatNodes can be null, and those are skipped.
            if (Node != null)
            {
               Node.ZitInCluster = null;
               Node.IndexInCluster = WcGrGraphNode.GEEN_INDEX_IN_CLUSTER;
               NodeList.Add(Node);
            }
         }

         // After this the cluster no longer refers to its nodes, and its element and cluster slots
         // are emptied.
         Cluster.BevatNodes = null; // het cluster is nu opgeheven

         ElementList[Cluster.GraphElementId] = null; // we maken dit element weer vrij om gebruikt te worden

         ClusterList[Cluster.GraphClusterId] = null; // we maken dit cluster weer vrij om gebruikt te worden

         AantClusters--;

         // Without UpdateFreeLists the freed ids are not queued here, so they are not offered for
         // reuse by this method.
         if (UpdateFreeLists)
         {
            ElementFreeList.Enqueue(Cluster.GraphElementId); // we klaren ook deze plek in de FreeLijst in zodat als er later weer eens een Element moet worden gemaakt dat deze dan wordt hergebruikt

            ClusterFreeList.Enqueue(Cluster.GraphClusterId); // we klaren ook deze plek in de FreeLijst in zodat als er later weer eens een Cluster moet worden gemaakt dat deze dan wordt hergebruikt
         }

         // Every session also drops the cluster's element status.
         VerwijderElementUitInstanties(Cluster.GraphElementId);
      }

      /// <summary>
      /// Every session set and each session in it reserve room for AantalPlekkenNodigTotaal
      /// elements.
      /// </summary>
      private void ReserveerElementPlekkenInSessieSetsEnSessies(int AantalPlekkenNodigTotaal)
      {
         foreach (WcGrSessieSet SessieSet in SessieSetList)
         {
            SessieSet.ReserveerElementPlekken(AantalPlekkenNodigTotaal);

            foreach (WcGrSessie Sessie in SessieSet.SessieList)
               Sessie.ReserveerElementPlekken(AantalPlekkenNodigTotaal);
         }
      }

      /// <summary>
      /// Only sessions reserve room for sub-graphs. Nothing is done when there are no sessions.
      /// </summary>
      private void ReserveerSessieDeelGraphPlekken(int AantalPlekkenNodigTotaal)
      {
         if (AantalSessies != 0)
         {
            foreach (WcGrSessieSet SessieSet in SessieSetList)
            {
               foreach (WcGrSessie Sessie in SessieSet.SessieList)
                  Sessie.ReserveerDeelGraphPlekken(AantalPlekkenNodigTotaal);
            }
         }
      }

      private void VerwijderElementUitInstanties(int ElementId)
      {
         if (AantalSessies != 0)
         {
            foreach (WcGrSessieSet SessieSet in SessieSetList)
            {
               foreach (WcGrSessie Sessie in SessieSet.SessieList)
                  Sessie.VerwijderElement(ElementId);
            }
         }
      }

      /// <summary>
      /// Only a node with the Koud cache type may be added, as the assert enforces.
      /// </summary>
      private void VoegToeVerseNodeInInstanties(WcGrGraphNode Node)
      {
         // Standaard wordt nieuw toegevoegde knopen bij initialisatie in alle instanties (ook de inactieve) opgenomen in de greyzone en daarmee dos ze inactief
         // Mocht de sessie waar deze instantie bij hoort actief zijn (in vergelijk met vorige cyclus) dan dienen we deze knoop wel te evalueren omdat deze eventueel niet meer
         // in een greyzone ligt, dus dan is de NodeElementStatus NIET meer de VerseNodeElementStatus maar een nieuwe waarde en de instantie is dan actief omdat NodeElementStatus
         // bij de actieve instantie niet meer VerseNodeElementStatus wordt.

         DhDbLog.LogAssert((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Koud) != 0, "WG_GR_G_VTVNODIIS_NOKOUDCCH");

         if (AantalSessies != 0)
         {
            bool LoggenEvalInfo = false;

            // Evaluation logging is only switched on when at least one session is active.
            if (AantalActieveSessies != 0)
               LoggenEvalInfo = LoggenEvalInfoIsActief;

            foreach (WcGrSessieSet SessieSet in SessieSetList)
            {
               WcGrWijkInfo WijkInfo = SessieSet.WijkInfo;

               // Every instance row from 0 up to AantalInstantiesInWijk in each session of the set
               // gets the fresh status. Active sessions then evaluate the node with an
               // undetermined wish value and with BepaalNodeWaarde set.
               for (int IdYInInstantieMatrix = 0; IdYInInstantieMatrix < WijkInfo.AantalInstantiesInWijk; IdYInInstantieMatrix++)
               {
                  foreach (WcGrSessie Sessie in SessieSet.SessieList)
                  {
                     Sessie.GraphInstanties[IdYInInstantieMatrix].ElementStatusRow[Node.GraphElementId] = Node.GraphNodeExtensie.VerseNodeElementStatus;

                     if (Sessie.IsActief)
                        EvalueerNodeViaEvalNodeKoudCache(Node, Sessie.GraphInstanties[IdYInInstantieMatrix], Sessie, sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD, true, LoggenEvalInfo);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Every session of every set adds the cluster's element.
      /// </summary>
      private void VoegToeClusterInInstanties(Int32 ElementId)
      {
         if (AantalSessies != 0)
         {
            foreach (WcGrSessieSet SessieSet in SessieSetList)
            {
               foreach (WcGrSessie Sessie in SessieSet.SessieList)
                  Sessie.VoegToeCluster(ElementId);
            }
         }
      }

      /// <summary>
      /// Gathers the parent values, asks the application layer for a mask of possible values using
      /// the instance's typology, stores that mask, and then re-determines the node value. Returns
      /// whether the value changed.
      /// </summary>
      private bool EvalueerNodeZonderCache(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, byte WensWaarde, bool BepaalNodeWaarde, bool LogEvalInfo)
      {
         List<WcGrNodeInputWaarde> OuderNodeWaarden = BepaalOuderNodeWaarden(Node, GraphInstantie, Sessie);
         sWcGrGraphInstantieElementStatus ElementStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];

         String LogStrVOor = null;

         if (LogEvalInfo)
            LogStrVOor = ElementStatus.MaakString(Node, GraphInstantie, Sessie);

         iWcGrApplicatieNode ApplicNode = Node.ApplicNode;
         // Typology is taken from the definition of this instance's id in the neighbourhood info.
         Byte Typologie = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;

         UInt32 MogelijkheidenMask = EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Typologie);

         ElementStatus.ZetMogelijkeWaarden(MogelijkheidenMask, Node.GraphNodeExtensie);

         String WensWaardeStatusStr;
         bool WaardeIsGewijzigd = HerbepaalNodeWaarde(Node, Typologie, WensWaarde, BepaalNodeWaarde, false, GraphInstantie, Sessie, ref ElementStatus, out WensWaardeStatusStr);

         // ElementStatus was changed locally and through the ref parameter, so it is written back
         // into the instance row, which makes the new status take effect there.
         GraphInstantie.ElementStatusRow[Node.GraphElementId] = ElementStatus;

         // The log line holds the node id, the parent values, an optional wish part, the typology
         // and the status before and after.
         if (LogEvalInfo)
         {
            String NodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
            String OuderNodeWaardeStr = BepaalOuderNodeWaardenString(OuderNodeWaarden);
            Boolean IsGevuldeSet;
            Byte AantalGevuldeSetWaarden;
            VerzamelNodeInfo(ApplicNode, out IsGevuldeSet, out AantalGevuldeSetWaarden);
            String WensWaardeStr = MaakWensWaardeString(WensWaarde, WensWaardeStatusStr);
            String TypologieStr = MaakTypologieString(Typologie, IsGevuldeSet);
            String LogStrNa = ElementStatus.MaakString(Node, GraphInstantie, Sessie);

            String LogBericht = "Node-evaluatie zonder Cache: " + NodeIdStr + "[" + OuderNodeWaardeStr + "]" + WensWaardeStr + TypologieStr + ": " + LogStrVOor + " => " + LogStrNa + WaardeIsGewijzigdStr(WaardeIsGewijzigd);

            DhDbLog.LogTrace("WG_GR_G_EVALNZC_LOGEVAL", WcGrLogBerichtInfo.LogTraceElmntEval, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, LogBericht);
         }

         return WaardeIsGewijzigd;
      }

      /// <summary>
      /// Returns null for an undetermined wish value, and string concatenation treats null as
      /// empty, so the log line then has no wish part.
      /// </summary>
      private static String MaakWensWaardeString(byte WensWaarde, String WensWaardeStatus)
      {
         String WensWaardeStr = null;
         if (WensWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD)
            WensWaardeStr = "ww=" + WensWaarde.ToString() + WensWaardeStatus + ",";
         return WensWaardeStr;
      }

      /// <summary>
      /// Typology 5 gives "t=5" when the flag is set and "(t=5)" when it is not.
      /// </summary>
      private static String MaakTypologieString(byte Typologie, bool IsTypologieAfhankelijk)
      {
         String TypologieStr;
         if (IsTypologieAfhankelijk)
            TypologieStr = "t=" + Typologie.ToString();
         else
            TypologieStr = "(t=" + Typologie.ToString() + ")";
         return TypologieStr;
      }
   }
}
