/*
 * Incrementally maintains clusters of the element graph, where a cluster is a group of nodes that
 * reach one another along edges not marked Negeer, and keeps the topological chain of elements in
 * order. CondenseerDeelVanGraph finds these groups with two depth-first passes. The first pass,
 * CondenseerFase1, follows child edges and stacks nodes in post-order. The second pass,
 * CondenseerFase2, follows parent edges from the top of that stack, and every group of more than
 * one node becomes a WcGrGraphCluster. DoeStapHoogNaarLager, MaakOmvattendClusterAan_V2 and
 * HersorteerMiddenstukVanTopologicalSortEnOnmarkeer_V2 collect the elements caught in a new cycle,
 * merge them into one cluster and splice the TopSort2Root/TopSort2Leaf chain around it. Edge,
 * element, cluster and subgraph ids are taken from free lists before the lists grow, and sentinel
 * edges to SuperRoot and SuperLeaf are added or removed so that every element keeps at least one
 * parent edge and one child edge.
 */
using System;
using System.Collections.Generic;
using DorviNo;

#pragma warning disable 1591
namespace ElriTra
{
  public partial class WcGrGraph
  {
    #region internals

    /// <summary>
    /// Advances CurHoog one step along the topological chain toward the leaf and updates the shared
    /// counters and marks for that element. Leaving an element subtracts it from AantLaag and/or
    /// AantHoog, depending on the marks it had. If it was in the HoogSet, the HoogSet spreads to
    /// its children, and any child already in the LaagSet is collected in BetrokkenElementen. The
    /// caller repeats this step, and the InLaagSet and InHoogSet marks left on the elements are
    /// read later by the re-sort.
    /// </summary>
    private static void            DoeStapHoogNaarLager(int LaagElementTopSortNr, int CurLaagTopSortNr, 
                                                        ref WcGrGraphElement CurHoog, ref int AantLaag, ref int AantHoog, 
                                                        List<WcGrGraphElement> BetrokkenElementen)
    {
      // Schuif CurHoog een plek op in de richting van de Leaf
      CurHoog = CurHoog.TopSort2Leaf;

      // Relevant voor de berekeningen van AantHoog en AantLaag: wat de markering van dit element oorspronkelijk was.
      WcGrGraphElement.eWcGrElementMark OriginalMark = 
                       CurHoog.GeefMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
      
      // An element can carry both marks, so each set is tested separately and both counters can
      // drop in one step.
      bool ElementZatInHoogSet = (OriginalMark & WcGrGraphElement.eWcGrElementMark.InHoogSet) != 0;
      bool ElementZatInLaagSet = (OriginalMark & WcGrGraphElement.eWcGrElementMark.InLaagSet ) != 0;

      if (ElementZatInLaagSet) 
      {
        AantLaag = AantLaag-1;
      }
      if (ElementZatInHoogSet) 
      {
        AantHoog = AantHoog-1;

        // En vul de hoogset aan bij de kindrelaties
        bool     ZitGebruikBetrokkenElement = false;
        // The child edges form a circular queue: iteration starts after the head and stops when it
        // comes back to the element whose QHead is itself.
        for (DhDbQueueElement KE = CurHoog.QOmvatKindEdges.Next; !ReferenceEquals(KE, KE.QHead); KE = KE.Next)
        {
          WcGrGraphElement KindElement = ((WcGrGraphEdge)KE.Data).GeefKindElementMacro();
          // Children whose TopSortNr is below LaagElementTopSortNr lie outside the range under
          // examination and are left unmarked.
          if (KindElement.TopSortNr < LaagElementTopSortNr)
            continue;

          WcGrGraphElement.eWcGrElementMark KindMark = 
                           KindElement.GeefMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
          
          // The HoogSet mark is only checked and set here, so a child reached through several
          // parents is marked and counted once.
          if ((KindMark & WcGrGraphElement.eWcGrElementMark.InHoogSet) != 0)
            continue;                                                        // het kindelement zit al in de Hoogset

          KindElement.Markeer(WcGrGraphElement.eWcGrElementMark.InHoogSet);

          // AantHoog counts only the newly marked children numbered above CurLaagTopSortNr, that
          // is, those the walk has not yet passed.
          if (KindElement.TopSortNr > CurLaagTopSortNr)
            AantHoog = AantHoog+1;

          // A child in both sets lies on a path from the high side back to the low side, so it
          // belongs to the cycle being collected.
          if ((KindMark & WcGrGraphElement.eWcGrElementMark.InLaagSet) != 0)
          {
            // Het kindelement zit ook in de LaagSet: het wordt een betrokken element.
            BetrokkenElementen.Add(KindElement);
            ZitGebruikBetrokkenElement = true;
          }
        }
        // Dan wordt ook dit element zelf aan BetrokkenElementen gekoppeld:
        if (ZitGebruikBetrokkenElement && !ElementZatInLaagSet)
        {
          // The current element also links the two sets. Marking it InLaagSet as well keeps the
          // same element from being added twice on a later visit, and the ElementZatInLaagSet
          // check skips elements that were already collected.
          CurHoog.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
          BetrokkenElementen.Add(CurHoog);
        }
      }
      return;
    }

    /// <summary>
    /// Replaces every element in BetrokkenElementen with one new cluster. Loose nodes go into the
    /// new cluster directly. Old clusters are cooled and dissolved, and their nodes are appended to
    /// NodeList. The new cluster is created with WarmClusterOp false and is then registered in the
    /// instances.
    /// </summary>
    private WcGrGraphCluster       MaakOmvattendClusterAan_V2(WcGrGraphElement BovenElement, WcGrGraphElement OnderElement, List<WcGrGraphElement> BetrokkenElementen)
    {
    // - BovenElement en OnderElement kunnen Nodes of Clusters zijn.
    // - Van de betrokken Clusters worden de Nodes opgenomen in het nieuwe Cluster.

      List<WcGrGraphNode>  NodeList = new List<WcGrGraphNode>(3*BetrokkenElementen.Count);

      List<WcGrGraphCluster> OuderClusters = null;
      int                    MaxSortNr     = -1;
      int                    ClusterElementId = -1;
      int                    ClusterId        = -1;
      // Nodes and clusters are separated in one pass. OuderClusters is only allocated when a
      // cluster actually occurs.
      foreach (WcGrGraphElement Item in BetrokkenElementen)
      {
        if (Item is WcGrGraphNode)
        {
          NodeList.Add((WcGrGraphNode)Item);
          continue;
        }
        WcGrGraphCluster OudCluster = (WcGrGraphCluster)Item;
        // MaxSortNr ends as the highest TopSortNr among the old clusters, and it stays -1 if there
        // are none.
        if (OudCluster.TopSortNr > MaxSortNr)
          MaxSortNr = OudCluster.TopSortNr;
        if (OuderClusters == null)
          OuderClusters = new List<WcGrGraphCluster>(10);
        OuderClusters.Add(OudCluster);
      }
      if (OuderClusters != null)
      {
        foreach (WcGrGraphCluster OudCluster in OuderClusters)
        {
          bool Hertaal;
          // The old cluster with the highest TopSortNr gives its ids to the new cluster and is
          // dissolved with Hertaal false. The others get Hertaal true. With no old clusters, both
          // ids stay -1 and fresh ids are allocated.
          if (OudCluster.TopSortNr == MaxSortNr)
          {
            // De ids van dit Cluster worden hergebruikt voor het nieuwe Cluster
            ClusterElementId = OudCluster.GraphElementId;
            ClusterId        = OudCluster.GraphClusterId;
            Hertaal          = false;
          }
          else
            Hertaal = true;
          ClusterAfkoelen(OudCluster);

          // The nodes freed by dissolving the cluster are added to NodeList, so they end up inside
          // the new cluster.
          HefClusterOpEnEvtIsoleerDeDeelGraph(OudCluster, false, Hertaal, NodeList, out List<WcGrGraphEdge> AfhankelijkheidsConflictEdges);
        }
      }
      // Sentinel-edges van de buitenste Nodes moeten worden geschrapt
      if (BovenElement is WcGrGraphNode && 
          BovenElement.IsRoot)
      {
        // A root element's first parent edge is taken to be its sentinel edge from SuperRoot. It
        // is removed without re-adding a sentinel because the element is about to be absorbed.
        WcGrGraphEdge Edge = (WcGrGraphEdge)BovenElement.QOmvatOuderEdges.Next.Data;
        VerwijderEdgeIntern(Edge, false, false, false);
        BovenElement.IsRoot = false;
      }
      if (OnderElement is WcGrGraphNode && 
          OnderElement.IsLeaf)
      {
        // Same for a leaf node: its first child edge is the sentinel edge to SuperLeaf.
        WcGrGraphEdge Edge = (WcGrGraphEdge)OnderElement.QOmvatKindEdges.Next.Data;
        VerwijderEdgeIntern(Edge, false, false, false);
        OnderElement.IsLeaf = false;
      }

      // Maak het Nieuw Cluster aan, eventueel met de ids van het bovenste oude Cluster.
      WcGrGraphCluster NieuwCluster = MaakNieuwClusterAan(NodeList, ClusterElementId, ClusterId, false);

      // En voeg het Nieuwe Cluster toe aan de instanties
      VoegToeClusterInInstanties(NieuwCluster.GraphElementId);

      return NieuwCluster;
    }

    /// <summary>
    /// Rebuilds the stretch of the TopSort chain from HoogElement through LaagElement. The new
    /// order is HoogRoot, then the LaagSet elements in their old order, then StartHoogElement, the
    /// HoogSet elements, and LaagLeaf. Elements carrying both marks are cut out of the chain.
    /// Example: for HoogRoot, H(hoog), x(laag), y(hoog), z(laag), LaagLeaf, and no NewCluster, the
    /// result is HoogRoot, x, z, H, y, LaagLeaf. Every visited element loses its set marks and gets
    /// TopSortNr 0 before the stretch is renumbered.
    /// </summary>
    private static void HersorteerMiddenstukVanTopologicalSortEnOnmarkeer_V2(WcGrGraphElement HoogElement, WcGrGraphElement LaagElement, 
                                                                             WcGrGraphCluster NewCluster, int KnipTopSortNummer)
    {
      // De TopSort-keten tussen HoogElement en LaagElement wordt gesplitst: de LaagSet-elementen komen direct
      // onder HoogRoot, gevolgd door de HoogSet-elementen tot aan LaagLeaf. De elementen worden daarbij onmarkeerd.
      WcGrGraphElement HoogRoot = HoogElement.TopSort2Root;
      WcGrGraphElement LaagLeaf = LaagElement.TopSort2Leaf;

      WcGrGraphElement.eWcGrElementMark CurMark, PrevNodeMark;
      WcGrGraphElement CurElement, LaatsteLaagElement, LaatsteHoogElement, StartHoogElement;

      // When a new cluster exists, the cluster heads the HoogSet part. The walk starts at
      // HoogElement itself, with PrevNodeMark InLaagSet, so that a leading LaagSet element keeps
      // its link to HoogRoot.
      if (NewCluster != null)
      {
        StartHoogElement = NewCluster;
        CurElement       = HoogElement;
        PrevNodeMark     = WcGrGraphElement.eWcGrElementMark.InLaagSet;
      }
      else
      {
        // Without a cluster, HoogElement heads the HoogSet. It is detached from HoogRoot and
        // unmarked here because the walk starts at its successor.
        HoogRoot.TopSort2Leaf    = null;
        HoogElement.TopSort2Root = null;
        StartHoogElement = HoogElement;
        CurElement       = HoogElement.TopSort2Leaf;
        PrevNodeMark     = WcGrGraphElement.eWcGrElementMark.InHoogSet;

        HoogElement.OnMarkeer(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
        HoogElement.TopSortNr = 0;
      }
      
      LaatsteHoogElement = StartHoogElement;
      LaatsteLaagElement = HoogRoot;
      
      do
      {
        // Bepaal de set van dit element
        CurMark = CurElement.GeefMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
        // An element with no set mark is sorted by KnipTopSortNummer: numbers above the cut go
        // with the LaagSet, and other numbers go with the HoogSet.
        if (CurMark == 0)
        {
          if (CurElement.TopSortNr > KnipTopSortNummer)
            CurMark = WcGrGraphElement.eWcGrElementMark.InLaagSet;
          else 
            CurMark = WcGrGraphElement.eWcGrElementMark.InHoogSet;
        }

        // Onmarkeer
        CurElement.OnMarkeer(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
        
        // Deze waarde wordt achteraf opnieuw gezet
        CurElement.TopSortNr = 0;

        // Koppel het element achter het laatste element van zijn eigen set
        if (CurMark == WcGrGraphElement.eWcGrElementMark.InLaagSet)
        {
          // Relinking is only needed when the set changes. If the previous element was in the same
          // set, it is already the last element of that set and the existing link stays.
          if (PrevNodeMark != CurMark)
          {
            CurElement.TopSort2Root.TopSort2Leaf = null;
            LaatsteLaagElement.TopSort2Leaf = CurElement;
            CurElement.TopSort2Root = LaatsteLaagElement;
          }
          LaatsteLaagElement = CurElement;
        }
        else if (CurMark == WcGrGraphElement.eWcGrElementMark.InHoogSet)
        {
          if (PrevNodeMark != CurMark)
          {
            CurElement.TopSort2Root.TopSort2Leaf = null;
            LaatsteHoogElement.TopSort2Leaf = CurElement;
            CurElement.TopSort2Root = LaatsteHoogElement;
          }
          LaatsteHoogElement = CurElement;
        }
        else
        {
          // An element carrying both marks has been absorbed into the cluster, so it is unlinked
          // from its predecessor and dropped from the chain.
          CurElement.TopSort2Root.TopSort2Leaf = null;
          CurElement.TopSort2Root = null;
        }
          
        // TopSort2Leaf of the current element has not been rewritten at this point, so the walk
        // still follows the old chain order.
        CurElement = CurElement.TopSort2Leaf;
        PrevNodeMark = CurMark;
      }  while (!ReferenceEquals(CurElement, LaagLeaf));
      
      // Verbind het laatste HoogSet-element met LaagLeaf
      if (PrevNodeMark != WcGrGraphElement.eWcGrElementMark.InHoogSet)
      {
        // If the walk ended in the HoogSet, the last HoogSet element still points to LaagLeaf and
        // nothing needs to change.
        LaagLeaf.TopSort2Root.TopSort2Leaf = null;
        LaatsteHoogElement.TopSort2Leaf = LaagLeaf;
        LaagLeaf.TopSort2Root = LaatsteHoogElement;
      }

      // Verbind de LaagSet met de HoogSet
      LaatsteLaagElement.TopSort2Leaf = StartHoogElement;
      // This splice joins the two partial chains, placing the whole LaagSet before the HoogSet.
      StartHoogElement.TopSort2Root = LaatsteLaagElement;

      // Zet de topologische nummering van dit gedeelte recht
      WcGrGraphElement SentElement = LaagLeaf.TopSort2Root;
      // Numbers are reassigned from the element just before LaagLeaf back toward HoogRoot,
      // excluding HoogRoot, so each element is set after its leaf-side neighbour already has its
      // number.
      do
      {
        ZetTopSortNr(SentElement);
        SentElement = SentElement.TopSort2Root;
      } while (!ReferenceEquals(SentElement, HoogRoot));
  
      ControleerTopSortNr(HoogRoot, false);
    }

    /// <summary>
    /// Creates an edge of type C between two nodes of the same cluster and adds it to the cluster's
    /// internal edge queue. The queue element is kept in QHoortBijClusterIntern so that
    /// VerwijderEdgeIntern can unlink it.
    /// </summary>
    private WcGrGraphEdge          MaakNieuweEdgeBinnenCluster(WcGrGraphNode OuderNode, WcGrGraphNode KindNode, 
                                                               int ApplicatieEdgeId, WcGrGraphCluster Cluster)
    {
      WcGrGraphEdge Edge = MaakNieuweEdgeBasic(OuderNode, KindNode, 
                                               WcGrGraphEdge.eWcGrEdgeType.C, ApplicatieEdgeId, WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);
      // Voeg de Cluster-interne edge toe aan het Cluster.
      Edge.QHoortBijClusterIntern = Cluster.QOmvatInterneEdges.VoegAanQToe(Edge);
      return Edge;
    }

    /// <summary>
    /// Takes a free or new edge id, builds the edge, stores it in EdgeList at that id and counts
    /// it. Koppel edges are also entered into the koppel edge administration. Its callers handle
    /// all sentinel and cluster bookkeeping.
    /// </summary>
    private WcGrGraphEdge          MaakNieuweEdgeBasic(WcGrGraphElement OuderElement, WcGrGraphElement KindElement,
                                                       WcGrGraphEdge.eWcGrEdgeType EdgeType, int ApplicatieEdgeId, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags)
    {
      int GraphEdgeId = BepaalVolgendeEdgeId();
      WcGrGraphEdge Edge = new WcGrGraphEdge(OuderElement, KindElement, 
                                             EdgeType, GraphEdgeId, ApplicatieEdgeId, BuurManFlags);
      
      // Voeg deze edge toe aan de EdgeList
      EdgeList[Edge.GraphEdgeId] = Edge;

      AantEdges++; 

      if (Edge.IsKoppelEdge)
      {
        VoegToeKoppelEdgeAanAdmin(Edge);
      }
      return Edge;
    }

    /// <summary>
    /// Adds an ordinary edge between two elements that does not close a cycle. The element and the
    /// underlying node are both passed for each end, because either end can be a cluster.
    /// </summary>
    private WcGrGraphEdge          MaakNieuweEdgeWaarbijGeenClusterOntstaat(WcGrGraphElement OuderElement, WcGrGraphNode OuderNode, 
                                                                            WcGrGraphElement KindElement, WcGrGraphNode KindNode,
                                                                            int ApplicatieEdgeId, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags)
    {
      // Verwijder de Sentinel-edges die overbodig worden
      if (OuderElement.IsLeaf)
      {
        // A leaf whose only child edge is the sentinel edge gets a real child, so the sentinel
        // edge goes. The false flags keep VerwijderEdgeIntern from putting a sentinel edge back.
        WcGrGraphEdge SentinelEdge = (WcGrGraphEdge)OuderElement.QOmvatKindEdges.Next.Data;
        VerwijderEdgeIntern(SentinelEdge, false, false, false);
        OuderElement.IsLeaf = false;
      }
      if (KindElement.IsRoot)  // dito
      {
        WcGrGraphEdge SentinelEdge = (WcGrGraphEdge)KindElement.QOmvatOuderEdges.Next.Data;
        VerwijderEdgeIntern(SentinelEdge, false, false, false);
        KindElement.IsRoot = false;
      }

      // Maak de Edge
      bool IsOuderNodeClusterExitNode; 
      // The type depends only on whether each end is a cluster or a node. A cluster parent also
      // means the parent node will have an edge leaving its cluster.
      WcGrGraphEdge.eWcGrEdgeType NewEdgeType = BepaalNonSentinelEdgeType(OuderElement, KindElement, out IsOuderNodeClusterExitNode);
      
      int GraphEdgeId = BepaalVolgendeEdgeId();
      WcGrGraphEdge Edge = new WcGrGraphEdge(OuderElement, OuderNode, KindElement, KindNode,
                                             NewEdgeType, GraphEdgeId, ApplicatieEdgeId, BuurManFlags);
      
      // Voeg deze edge toe aan de EdgeList
      EdgeList[Edge.GraphEdgeId] = Edge;
      
      AantEdges++; 

      if (Edge.IsKoppelEdge)
      { 
        VoegToeKoppelEdgeAanAdmin(Edge);
      }

      // The exit mark is set after the edge exists. VerwijderEdgeIntern clears it again once the
      // node's last edge out of the cluster is removed.
      if (IsOuderNodeClusterExitNode)
      {
        OuderNode.Markeer(WcGrGraphElement.eWcGrElementMark.ClusterExitNode);
      }
      return Edge;
    }

    /// <summary>
    /// Links an element to SuperRoot or SuperLeaf, sets IsRoot or IsLeaf on the real end, and
    /// registers the edge with ApplicatieEdgeId int.MinValue.
    /// </summary>
    internal WcGrGraphEdge         VoegToeEdgeVoorSentinelNode(WcGrGraphElement OuderElement, WcGrGraphElement KindElement)
    {
      DhDbLog.LogAssert(!ReferenceEquals(OuderElement, KindElement),                  "WG_GR_G_VOTOEDGES_SAMEELT");
      // Comparing the two type tests requires exactly one end to be a sentinel node.
      DhDbLog.LogAssert(!(OuderElement is WcGrGraphSentinelNode == KindElement is WcGrGraphSentinelNode), "WG_GR_G_VOTOEDGES_NOTSENT");
      
      WcGrGraphEdge.eWcGrEdgeType SentinelType
                                = BepaalSentinelEdgeTypeEnZetSentinelVlag(OuderElement, KindElement);
      return MaakNieuweEdgeBasic(OuderElement, KindElement, SentinelType, int.MinValue, WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);
    }

    /// <summary>
    /// Maps the four combinations of cluster and node to C_C, C_N, N_C or N_N.
    /// OuderNodeIsClusterExitNode is true exactly when the parent is a cluster.
    /// </summary>
    private static WcGrGraphEdge.eWcGrEdgeType BepaalNonSentinelEdgeType(WcGrGraphElement OuderElement, WcGrGraphElement KindElement, out bool OuderNodeIsClusterExitNode)
    {
      WcGrGraphEdge.eWcGrEdgeType NewEdgeType;
      
      if (OuderElement is WcGrGraphCluster)
      {
        if (KindElement is WcGrGraphCluster)
          NewEdgeType = WcGrGraphEdge.eWcGrEdgeType.C_C;
        else
        {
          DhDbLog.LogAssert(KindElement is WcGrGraphNode,     "WG_GR_G_MNEWGCO_KINDNTNODE1"); 
          NewEdgeType = WcGrGraphEdge.eWcGrEdgeType.C_N;
        }
        OuderNodeIsClusterExitNode = true;
      }
      else
      {
        DhDbLog.LogAssert(OuderElement is WcGrGraphNode,      "WG_GR_G_MNEWGCO_OUDRNTNOD"); 
        if (KindElement is WcGrGraphCluster)
          NewEdgeType = WcGrGraphEdge.eWcGrEdgeType.N_C;
        else
        {
          DhDbLog.LogAssert(KindElement is WcGrGraphNode,     "WG_GR_G_MNEWGCO_KINDNTNODE2");
          NewEdgeType = WcGrGraphEdge.eWcGrEdgeType.N_N;
        }
        OuderNodeIsClusterExitNode = false;
      }
      return NewEdgeType;
    }

    /// <summary>
    /// Picks SR_C/SR_N for an edge from the sentinel root and C_SL/N_SL for an edge into the
    /// sentinel leaf. It also sets IsRoot on the child or IsLeaf on the parent, which the
    /// edge-removal code later checks.
    /// </summary>
    private static WcGrGraphEdge.eWcGrEdgeType 
                                   BepaalSentinelEdgeTypeEnZetSentinelVlag(WcGrGraphElement OuderElement, WcGrGraphElement KindElement)
    {
      WcGrGraphEdge.eWcGrEdgeType SentinelType;

      if (OuderElement is WcGrGraphSentinelNode) 
      {
        KindElement.IsRoot = true;
        if (KindElement is WcGrGraphCluster)
          SentinelType = WcGrGraphEdge.eWcGrEdgeType.SR_C;
        else
        {
          DhDbLog.LogAssert(KindElement is WcGrGraphNode, "WG_GR_G_BSETEZSV_KINDNTNOD");
          SentinelType = WcGrGraphEdge.eWcGrEdgeType.SR_N;
        }
      }
      else      // i.e. KindElement is WcGrGraphSentinelNode
      {
        OuderElement.IsLeaf = true;
        if (OuderElement is WcGrGraphCluster)
          SentinelType = WcGrGraphEdge.eWcGrEdgeType.C_SL;
        else
        {
          DhDbLog.LogAssert(OuderElement is WcGrGraphNode, "WG_GR_G_BSETEZSV_OUDRNTNOD");
          SentinelType = WcGrGraphEdge.eWcGrEdgeType.N_SL;
        }
      }
      return SentinelType;
    }

    /// <summary>
    /// Unlinks an edge from every queue it is in and from the administration. On a condensed graph
    /// it can also restore sentinel edges and the ClusterExitNode mark. The three flags only have
    /// an effect when IsGecondenseerd is true. With all flags false, as used when removing sentinel
    /// edges, it only unlinks the edge.
    /// </summary>
    private void                   VerwijderEdgeIntern(WcGrGraphEdge Edge, 
                                                       bool RegelSentinelEdgeBijOuder, bool RegelSentinelEdgeBijKind,
                                                       bool CheckOuderIsClusterExitNode)
    {
      bool CorrigeerSentinelOuderIsLeaf        = false;
      bool CorrigeerSentinelKindIsRoot         = false;
      bool CorrigeerOuderIsClusterExitNode     = false;

      WcGrGraphElement    Ouder = null, Kind = null;
      WcGrGraphNode  OuderIsClusterExitNode = null;

      if (IsGecondenseerd)
      {
        // The parent and child are recorded before unlinking. Sentinel and cluster-internal edges
        // never cause a replacement sentinel edge, which also keeps a sentinel removal from
        // re-adding itself.
        if (RegelSentinelEdgeBijOuder | RegelSentinelEdgeBijKind)
        {
          if (!WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeClusterInternOfSentinel.BevatEdgeType(Edge.EdgeType))
          {
            if (RegelSentinelEdgeBijOuder)
            {
              CorrigeerSentinelOuderIsLeaf = true;
              Ouder                        = Edge.GeefOuderElementMacro();
            }
            if (RegelSentinelEdgeBijKind)
            {
              CorrigeerSentinelKindIsRoot = true;
              Kind                        = Edge.GeefKindElementMacro();
            }
          }
        }
        if (CheckOuderIsClusterExitNode && 
            WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeCNEnCC.BevatEdgeType(Edge.EdgeType))
        {
          CorrigeerOuderIsClusterExitNode = true;
          // The parent node is read from the head of the queue the edge sits in. This must happen
          // before the next step sets QHoortBijOuderNode to null.
          OuderIsClusterExitNode          = (WcGrGraphNode)Edge.QHoortBijOuderNode.QHead.Data;
        }
      }
      
      // An edge can be in up to four neighbour queues, one each for parent node, parent cluster,
      // child node and child cluster, and each one that is set is left and cleared.
      if (Edge.QHoortBijOuderNode != null)
      {
        Edge.QHoortBijOuderNode.VerwijderUitQ(); 
        Edge.QHoortBijOuderNode = null;
      }
      if (Edge.QHoortBijOuderCluster != null)
      {
        Edge.QHoortBijOuderCluster.VerwijderUitQ(); 
        Edge.QHoortBijOuderCluster = null;
      }
      if (Edge.QHoortBijKindNode != null)
      {
        Edge.QHoortBijKindNode.VerwijderUitQ(); 
        Edge.QHoortBijKindNode = null;
      }
      if (Edge.QHoortBijKindCluster != null)
      {
        Edge.QHoortBijKindCluster.VerwijderUitQ(); 
        Edge.QHoortBijKindCluster = null;
      }
      // Only a type C edge in a condensed graph is also in a cluster's internal edge queue.
      if (IsGecondenseerd && 
          Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)        // Edge-to-remove binnen een Cluster
      {
        DhDbLog.LogAssert(Edge.QHoortBijClusterIntern != null, "WG_GR_G_VERWEDGEI_NOCLSTR");

        Edge.QHoortBijClusterIntern.VerwijderUitQ(); 
        Edge.QHoortBijClusterIntern = null;
      }

      VerwijderEdgeUitAdmin(Edge);

      if (Edge.IsKoppelEdge)
      {
        VerwijderKoppelEdgeUitAdmin(Edge);
      }

      // Een Element zonder Kind- of OuderEdges krijgt weer een Sentinel-edge
      if (CorrigeerSentinelOuderIsLeaf && 
          Ouder.QOmvatKindEdges.IsQHeadLeeg())
      {
        // The parent lost its last child edge, so it becomes a leaf again.
        VoegToeEdgeVoorSentinelNode(Ouder, SuperLeaf);
      }
      if (CorrigeerSentinelKindIsRoot &&
          Kind.QOmvatOuderEdges.IsQHeadLeeg())
      {
        VoegToeEdgeVoorSentinelNode(SuperRoot, Kind);
      }

      if (CorrigeerOuderIsClusterExitNode)
      {
        DhDbLog.LogAssert(OuderIsClusterExitNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterExitNode), "WG_GR_G_VERWEDGEI_MCLSXTND");
        
        // Als een node de laatste Edge naar buiten het Cluster verliest
        // dan is de node niet langer een clusterexitnode
        bool ZitErNogMinstensEenEdgeInClusterExit = false;

        // Internal edges of type C are skipped. Any other child edge that remains, which the
        // assertion expects to be C_N or C_C, keeps the node an exit node, and the scan stops at
        // the first one.
        for (DhDbQueueElement QE = OuderIsClusterExitNode.QOmvatKindEdges.Next; !ReferenceEquals(QE, QE.QHead); QE = QE.Next)
        {
          WcGrGraphEdge RestEdge = (WcGrGraphEdge)QE.Data;
          if (RestEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
            continue;

          DhDbLog.LogAssert(WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeCNEnCC.BevatEdgeType(RestEdge.EdgeType), "WG_GR_G_VERWEDGEI_KNDEDGTP");

          ZitErNogMinstensEenEdgeInClusterExit = true;
          break;
        }
        if (!ZitErNogMinstensEenEdgeInClusterExit)
        {
          OuderIsClusterExitNode.OnMarkeer(WcGrGraphElement.eWcGrElementMark.ClusterExitNode);  
        }
      }
    }

    /// <summary>
    /// Dissolves one cluster and rebuilds it. A cluster that was a simple ring gives up its ids,
    /// and its nodes only get sentinel edges and lose their marks. Any other cluster is condensed
    /// again from its own nodes, and the old ids go to the first new cluster found. Returns the
    /// freed nodes.
    /// </summary>
    private List<WcGrGraphNode>    HerCondenseerCluster(WcGrGraphCluster Cluster, bool ClusterWasSimpeleRing)
    {   // Condenseert en (zo nodig) her-kluster-ificeert 1 Cluster
      List<WcGrGraphNode> AfgekoeldeNodeList = new List<WcGrGraphNode>(Cluster.BevatNodes.Length);
      
      int HerbruikbaarElementId;
      int HerbruikbaarClusterId;
      bool BehoudClusterIds;
      bool CorrigeerSelfLinksEnCheckOpClusterRandvoorwaarden;

      if (ClusterWasSimpeleRing)
      {
        BehoudClusterIds = false;
        CorrigeerSelfLinksEnCheckOpClusterRandvoorwaarden = true;
        HerbruikbaarElementId = -1;
        HerbruikbaarClusterId = -1;
      }
      else
      {
        BehoudClusterIds = true;
        CorrigeerSelfLinksEnCheckOpClusterRandvoorwaarden = false;
        HerbruikbaarElementId = Cluster.GraphElementId;
        HerbruikbaarClusterId = Cluster.GraphClusterId;
      }
      
      // The out list holds the dependency-conflict edges cleared while dissolving the cluster.
      HefClusterOpEnEvtIsoleerDeDeelGraph(Cluster, 
        BehoudClusterIds,  CorrigeerSelfLinksEnCheckOpClusterRandvoorwaarden,
                                                 AfgekoeldeNodeList, out List<WcGrGraphEdge> GewisseAfhankelijkheidsConflicten);
      
      if (ClusterWasSimpeleRing)
      {
        MaakSentinelEdgesVoorNodesEnOnmarkeer(AfgekoeldeNodeList);
      }
      else
      {
        List<WcGrGraphElement> AfgekoeldeElementList = new List<WcGrGraphElement>(AfgekoeldeNodeList);
        // The conflict edges still carry Negeer during this call, so both condense passes ignore
        // them when they regroup the nodes.
        CondenseerDeelVanGraph(AfgekoeldeElementList, false, HerbruikbaarElementId, HerbruikbaarClusterId);
        
        // These edges were cleared as dependency conflicts when the cluster was dissolved, and the
        // Negeer mark is removed from them.
        foreach (WcGrGraphEdge KE in GewisseAfhankelijkheidsConflicten)
          KE.OnMarkeer(WcGrGraphEdge.eWcGrEdgeMark.Negeer);
      }

      return AfgekoeldeNodeList;
    }

    /// <summary>
    /// Regroups the nodes in Elementen into clusters. Null and non-node items are skipped. Example:
    /// with A→B, B→A and B→C, phase 1 from A stacks C, B, A. Phase 2 starts at A and follows parent
    /// edges to B, so {A,B} becomes a cluster. C forms a group of one and stays a plain node.
    /// </summary>
    private void                   CondenseerDeelVanGraph(List<WcGrGraphElement> Elementen, bool CheckClusterRandvoorwaarden, 
                                                          int HerbruikbaarElementId, int HerbruikbaarClusterId)
    {
      // Bouw een NodeStackLijst op
      List<WcGrGraphNode>    NodeStack = new List<WcGrGraphNode>(Elementen.Count);
      
      int AantNodes = 0;
      foreach (WcGrGraphElement Item in Elementen)
      {
        if (Item == null       ||
            !(Item is WcGrGraphNode))
          continue;

        WcGrGraphNode       Node = (WcGrGraphNode)Item;
        
        AantNodes++;

        // A node already reached by an earlier depth-first walk is not started again, so each node
        // is stacked once.
        if (!Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase1))
          CondenseerFase1(Node, NodeStack);
      }

      // Phase 1 must reach exactly the listed nodes. A node listed twice would be counted twice
      // but stacked only once, which trips this assertion.
      DhDbLog.LogAssert(NodeStack.Count == AantNodes, "WG_GR_G_CONDENSDVG_NNODESERR");

      List<WcGrGraphNode>    NodeGroep = new List<WcGrGraphNode>(10);

      // The check runs its own phase 2 and throws on a forbidden group. On success it clears the
      // CondenseerFase2 marks so that the real pass below can regroup.
      if (CheckClusterRandvoorwaarden)
        CheckClusterRandvoorwaardenVoorCondenseren(NodeStack, NodeGroep);
      
      // Berg elke NodeGroep op in een eigen Cluster.
      for (int I = NodeStack.Count-1; I >= 0; I--)
      {
        // The stack is read from the top, in reverse finishing order, so each phase 2 walk
        // collects exactly one strongly connected group.
        WcGrGraphNode Node = NodeStack[I];
        if (Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase2))
          continue;
        
        CondenseerFase2(Node, NodeGroep);

        if (NodeGroep.Count > 1) // Only real Clusters, no 'loose knit'.
        {
          WcGrGraphCluster NewCluster = MaakNieuwClusterAan(NodeGroep, HerbruikbaarElementId, HerbruikbaarClusterId, true);
          VoegToeClusterInInstanties(NewCluster.GraphElementId);
          // Only the first real cluster gets the reusable ids. Resetting them to -1 makes later
          // clusters draw fresh ids.
          HerbruikbaarElementId = -1; 
          HerbruikbaarClusterId = -1; 
        }
        NodeGroep.Clear();
      }
      
      // Niet hergebruikte ids worden vrijgegeven
      if (HerbruikbaarElementId >= 0) 
      {
        // The two reusable ids are returned to the free lists together. No cluster was formed, so
        // neither slot was filled.
        ElementFreeList.Enqueue(HerbruikbaarElementId);
        ClusterFreeList.Enqueue(HerbruikbaarClusterId);
      }

      // Regrouping can leave nodes without parent or child edges. This adds their sentinel edges
      // and clears both phase marks on every stacked node.
      MaakSentinelEdgesVoorNodesEnOnmarkeer(NodeStack);
    }

    /// <summary>
    /// Runs a trial phase 2 over NodeStack and rejects any group of two or more nodes that contains
    /// a node whose ApplicNode is a WcGrSetNode, or an edge with BuurManFlags other than Eigen
    /// between two of its own nodes. Every violation is logged, and the first exception raised
    /// carries the last values recorded. When it throws, all CondenseerFase1 and CondenseerFase2
    /// marks on the stack are cleared first.
    /// </summary>
    private void                   CheckClusterRandvoorwaardenVoorCondenseren(List<WcGrGraphNode> NodeStack, List<WcGrGraphNode> NodeGroep)
    {
      bool ClusterBevatSetNode    = false;
      bool ClusterBevatKoppelEdge = false;
      
      string NodesStrSetNode      = null;
      string NodesStrKoppelEdge   = null;
      
      WcGrGraphNode      Node          = null;
      WcGrGraphEdge Edge          = null;
      
      for (int I = NodeStack.Count-1; I >= 0; I--)
      {
        WcGrGraphNode CurBovenNode = NodeStack[I];
        if (CurBovenNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase2))
          continue;

        CondenseerFase2(CurBovenNode, NodeGroep);
     
        if (NodeGroep.Count > 1) // Only real Clusters, no 'loose knit'.
        {
          // The node string is reset for each group so that the lazily built text describes the
          // group being reported.
          NodesStrSetNode = null;
          // Een Cluster mag geen SetNode bevatten
          foreach (WcGrGraphNode GroepNode in NodeGroep)
          {
            // InTeVormenCluster lets the edge check below see in one lookup whether an edge's
            // child node is in the same group. The mark is removed again once the group has been
            // checked.
            GroepNode.Markeer(WcGrGraphElement.eWcGrElementMark.InTeVormenCluster);

            if (GroepNode.ApplicNode is WcGrSetNode)
            { 
              ClusterBevatSetNode = true;
              Node = GroepNode;
              MaakNodesStringLazy(NodeGroep, ref NodesStrSetNode);
              DhDbLog.LogError("WG_GR_G_CCRVVCND_SETNODICLS1", DhDbLogSeverity.Foutmelding, ApplicatieGraphIdStr, 
                "Cluster " + NodesStrSetNode + " bevat SetNode " + Node.GeefNodeIdStr());
            }
          }

          NodesStrKoppelEdge = null;
          // Een Cluster mag geen Koppel-Edges tussen zijn eigen Nodes bevatten
          foreach (WcGrGraphNode ECNode in NodeGroep)
          {
            for (DhDbQueueElement QE = ECNode.QOmvatKindEdges.Next; !ReferenceEquals(QE, QE.QHead); QE = QE.Next)
            {
              WcGrGraphEdge KindEdge = (WcGrGraphEdge)QE.Data;
              // The child node is read from the head of the child-node queue the edge is in.
              if (KindEdge.BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen &&
                  ((WcGrGraphNode)KindEdge.QHoortBijKindNode.QHead.Data).HeeftMarkering(WcGrGraphElement.eWcGrElementMark.InTeVormenCluster))
              {
                ClusterBevatKoppelEdge = true;
                Edge = KindEdge;
                MaakNodesStringLazy(NodeGroep, ref NodesStrKoppelEdge);
                DhDbLog.LogError("WG_GR_G_CCRVVCND_KPLEDINCLS1", DhDbLogSeverity.Foutmelding, ApplicatieGraphIdStr, 
                  "Koppel-Edge " + Edge.GeefEdgeIdStr(true) + " zou binnen Cluster " + NodesStrKoppelEdge + " zitten");
              }
            }
          }
          foreach (WcGrGraphNode GroepNode in NodeGroep)
            GroepNode.OnMarkeer(WcGrGraphElement.eWcGrElementMark.InTeVormenCluster);
        }
        NodeGroep.Clear();
      }
      if (ClusterBevatSetNode | 
          ClusterBevatKoppelEdge)
      {
        foreach (WcGrGraphNode TMNode in NodeStack)
          TMNode.OnMarkeer(WcGrGraphElement.eWcGrElementMark.CondenseerFase1 | WcGrGraphElement.eWcGrElementMark.CondenseerFase2);

        if (ClusterBevatSetNode)
          throw new DhDbException("WG_GR_G_CCRVVCND_SETNODICLS2", DhDbLogSeverity.Foutmelding, ApplicatieGraphIdStr, 
            "Cluster " + NodesStrSetNode + " bevat SetNode " + Node.GeefNodeIdStr(), null);

        if (ClusterBevatKoppelEdge)
          throw new DhDbException("WG_GR_G_CCRVVCND_KPLEDINCLS2", DhDbLogSeverity.Foutmelding, ApplicatieGraphIdStr, 
            "Koppel-Edge " + Edge.GeefEdgeIdStr(true) + " zou binnen Cluster " + NodesStrKoppelEdge + " zitten", null);

        DhDbLog.LogAssert(false, "WG_GR_G_CCRVVCND_LOSTERROR");
      }
      // Only CondenseerFase2 is cleared. The phase 1 stack order stays valid for the real grouping
      // pass.
      foreach (WcGrGraphNode TMNode in NodeStack)
        TMNode.OnMarkeer(WcGrGraphElement.eWcGrElementMark.CondenseerFase2);
    }

    /// <summary>
    /// Builds a cluster from NodeGroep, reusing the given ids when they are 0 or greater, and
    /// enters it in ElementList and ClusterList at those ids. WarmClusterOp is passed to the
    /// WcGrGraphCluster constructor.
    /// </summary>
    private WcGrGraphCluster       MaakNieuwClusterAan(List<WcGrGraphNode> NodeGroep, int HerbruikbaarElementId, int HerbruikbaarClusterId, bool WarmClusterOp)
    {
      int GraphElementId = BepaalVolgendElementId(HerbruikbaarElementId);
      int GraphClusterId = BepaalVolgendClusterId(HerbruikbaarClusterId);

      WcGrGraphCluster NewCluster = new WcGrGraphCluster(GraphElementId, GraphClusterId, NodeGroep, WarmClusterOp, this);
      
      // Voeg dit cluster toe aan de lijsten
      ElementList [NewCluster.GraphElementId] = NewCluster;
      ClusterList [NewCluster.GraphClusterId] = NewCluster;
      AantClusters++;
      
      DhDbLog.LogTrace("WG_GR_G_MKNCLSA_MKNCLS", DhDbLogSeverity.Trace2, ApplicatieGraphIdStr,
        "Nieuw Cluster: " + NewCluster.GeefClusterIdStr(-1, true, null, null));

      return NewCluster;
    }

    /// <summary>
    /// Picks an element id in this order: the reusable id, then a recycled id from ElementFreeList,
    /// then a new slot at the end of ElementList. Example: with ElementList.Count 7 and an empty
    /// free list, the id is 7 and the list grows to 8.
    /// </summary>
    private int                    BepaalVolgendElementId(int HerbruikbaarElementId)
    {
      int GraphElementId;
      if (HerbruikbaarElementId < 0)
      {
        // Plaats i.v.m. recycling:
        if (ElementFreeList.Count == 0)
        {
          GraphElementId = ElementList.Count;
          ElementList.Add(null);
          // Each new element slot may also need room in the session sets and sessions, which a
          // recycled id already has.
          ReserveerEvtElementPlekkenInSessieSetsEnSessies();
        }
        else
        {
          GraphElementId = ElementFreeList.Dequeue();
          DhDbLog.LogAssert(ElementList[GraphElementId] == null, "WG_GR_G_BPVLELTID_ELTLSTBZT1");
        }
      }
      else
      {
        // The assertion requires the reused slot to be empty, so the cluster that owned the id
        // must already be gone.
        GraphElementId = HerbruikbaarElementId;
        DhDbLog.LogAssert(ElementList[GraphElementId] == null, "WG_GR_G_BPVLELTID_ELTLSTBZT2");
      }
      return GraphElementId;
    }

    /// <summary>
    /// Same order for cluster ids as for element ids. No session space is reserved.
    /// </summary>
    private int                    BepaalVolgendClusterId(int HerbruikbaarClusterId)
    {
      int GraphClusterId;
      if (HerbruikbaarClusterId < 0)
      {
        // Plaats i.v.m. recycling:
        if (ClusterFreeList.Count == 0)
        {
          GraphClusterId = ClusterList.Count;
          ClusterList.Add(null);
        }
        else
        {
          GraphClusterId = ClusterFreeList.Dequeue();
          DhDbLog.LogAssert(ClusterList[GraphClusterId] == null, "WG_GR_G_BPVLCLSID_CLSLSTBZT1");
        }
      }
      else
      {
        GraphClusterId = HerbruikbaarClusterId;
        DhDbLog.LogAssert(ClusterList[GraphClusterId] == null, "WG_GR_G_BPVLCLSID_CLSLSTBZT2");
      }
      return GraphClusterId;
    }

    /// <summary>
    /// Edge ids are recycled from EdgeFreeList first. Otherwise EdgeList grows by one null slot,
    /// which MaakNieuweEdgeBasic fills.
    /// </summary>
    private int                    BepaalVolgendeEdgeId()
    {
      int GraphEdgeId;
      // Plaats i.v.m. recycling:
      if (EdgeFreeList.Count == 0)
      {
        GraphEdgeId = EdgeList.Count; 
        EdgeList.Add(null);
      }
      else
      {
        GraphEdgeId = EdgeFreeList.Dequeue();
        DhDbLog.LogAssert(EdgeList[GraphEdgeId] == null, "WG_GR_G_BPVLEDGID_EDGLSTBZT");
      }
      return GraphEdgeId;
    }

    /// <summary>
    /// Subgraph ids are recycled from DeelGraphFreeList first. Otherwise DeelGraphList grows, and
    /// the sessions may need to reserve room for the new slot.
    /// </summary>
    private int                    BepaalVolgendeDeelGraphId()
    {
      int GraphDeelGraphId;
      // Plaats i.v.m. recycling:
      if (DeelGraphFreeList.Count == 0)
      {
        GraphDeelGraphId = DeelGraphList.Count;
        DeelGraphList.Add(null);
        
        ReserveerEvtDeelGraphPlekkenInSessies();
      }
      else
      {
        GraphDeelGraphId = DeelGraphFreeList.Dequeue();
        DhDbLog.LogAssert(DeelGraphList[GraphDeelGraphId] == null, "WG_GR_G_BPVLDGRID_DGRLSTBZT");
      }
      return GraphDeelGraphId;
    }

    /// <summary>
    /// Clears both condense phase marks and gives every node left with no parent edges a sentinel
    /// edge from SuperRoot, and every node with no child edges one to SuperLeaf. An isolated node
    /// gets both.
    /// </summary>
    private void MaakSentinelEdgesVoorNodesEnOnmarkeer(List<WcGrGraphNode> NodeList)
    {
      for (int I = 0; I < NodeList.Count; I++)
      {
        WcGrGraphNode theNode = NodeList[I];
      
        theNode.OnMarkeer(WcGrGraphElement.eWcGrElementMark.CondenseerFase1 | WcGrGraphElement.eWcGrElementMark.CondenseerFase2);
        if (theNode.QOmvatOuderEdges.IsQHeadLeeg()) // Dit is op een nieuwe Root aangekomen
        {
          VoegToeEdgeVoorSentinelNode(SuperRoot, theNode);
        }
        if (theNode.QOmvatKindEdges.IsQHeadLeeg()) // Dit is op een nieuwe Leaf aangekomen
        {
          VoegToeEdgeVoorSentinelNode(theNode, SuperLeaf);
        }
      }
    }

    /// <summary>
    /// Recursive depth-first walk over child edges not marked Negeer. A node is added to NodeStack
    /// only after all nodes it reaches are stacked, so the stack ends in post-order.
    /// </summary>
    private static void             CondenseerFase1(WcGrGraphNode Node, List<WcGrGraphNode> NodeStack)
    {
      DhDbLog.LogAssert(!Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase1), "WG_GR_G_CONDENSF1_HASMARK");

      Node.Markeer(WcGrGraphElement.eWcGrElementMark.CondenseerFase1);
      for (DhDbQueueElement QE = Node.QOmvatKindEdges.Next; !ReferenceEquals(QE, QE.QHead); QE = QE.Next)
      {
        WcGrGraphEdge Edge = (WcGrGraphEdge)QE.Data;

        if (Edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.Negeer))
          continue;

        // Edges are followed to the child node rather than to the child element. The walk
        // therefore stays on the node level even where the child is inside a cluster.
        WcGrGraphNode CNode = (WcGrGraphNode)Edge.QHoortBijKindNode.QHead.Data;

        if (!CNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase1))
          CondenseerFase1(CNode, NodeStack);
      }
      NodeStack.Add(Node);
    }

    /// <summary>
    /// Recursive depth-first walk over parent edges not marked Negeer, following the graph in
    /// reverse. Every node it reaches that lacks CondenseerFase2 is added to NodeGroep. Started in
    /// stack order, one walk collects one group.
    /// </summary>
    private static void             CondenseerFase2(WcGrGraphNode Node, List<WcGrGraphNode> NodeGroep)
    {
      DhDbLog.LogAssert(!Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase2), "WG_GR_G_CONDENSF2_HASMARK");

      Node.Markeer(WcGrGraphElement.eWcGrElementMark.CondenseerFase2);
      NodeGroep.Add(Node);
      
      // The node is marked before its parents are visited, so cycles back to it end the recursion.
      for (DhDbQueueElement QE = Node.QOmvatOuderEdges.Next; !ReferenceEquals(QE, QE.QHead); QE = QE.Next)
      {
        WcGrGraphEdge Edge = (WcGrGraphEdge)QE.Data;

        if (Edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.Negeer))
          continue;

        WcGrGraphNode PNode = (WcGrGraphNode)Edge.QHoortBijOuderNode.QHead.Data;

        if (!PNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CondenseerFase2))
          CondenseerFase2(PNode, NodeGroep);
      }
    }
    #endregion internals
  }  // class WcGrGraph
} // namespace ElriTra
