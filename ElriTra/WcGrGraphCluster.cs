using System;
using System.Collections.Generic;
using System.IO;

using DorviNo;

namespace ElriTra
{
  /// <summary>
  /// !Tenzij NodeGroep.Count==1 is WcGrGraphCluster (wat een subclass is van WcGrGraphElement) de logische
  /// adapter/vervanger voor de te clusteren NodeGroep (d.i. lijst van WcGrgraphNode's) die in het
  /// transformatietraject Woon-ApplicatieGraph --> WcGrGraph --> KostprijsGraph/GewichtberGraph bestaat.
  /// Verder is het tevens een rekensom-element in een KostprijsGraph en GewichtberGraph (dvz de rekensom is,
  /// na het kinderloos maken van de Maximaliserende vertex-nodes, over de afzonderlijke sets (grealiseerd als
  /// de Combinaties) van de evt lokaal geclusterde keuzes (dvz van de keuzes van de lokaal geclusterde
  /// Nodes in de NodeGroep). <br />
  /// Naast wat er in WcGrGraphElement gebeurt met Cluster bestaat er als WcGrGraphCluster bij implementatie
  /// van het cachen, en dan met name wat betreft de supersets van combinaties die in het WcGrGraphCluster
  /// OR ontwikkelaar gebruikt worden als uiteindelijk de WcGrCombiDag definitief is opgeleverd.
  /// (In het geval dat de WcGrGraphCluster een simpel-ringetje is speelt cachen geen rol). <br />
  /// Verder wordt de Min-Max-Methode gebruikt om de WcGrCombiDag op te leveren. En hiervoor is het van belang
  /// dat de NodeGroep dvz op een zodanige wijze is opgebouwd dat de PairWiseComparison van de VertexElementen eerst
  /// eindigt op het eerste Node-element in de NodeGroep. (Let op! Er hoeft op zich geen topologische volgorde te worden
  /// aangehouden door de elementen; Als er nl. meerdere elementen van het Cluster in de ondergrens van de Min-Max in
  /// de lus meedocen dan zullen deze toch op initieel moeten worden gewarmd middels een extra testje in BuildInitWarm.)
  /// Het eerste element in deze NodeList is uiteraard het geheel wat ook wel de statische warming wordt genoemd, en
  /// voor welk Graph.SetWarmStatus wordt gebruikt... en waarvoor een WcGrCombiDag opgeleverd wordt die minimaal en
  /// maximaal is, en die dus ook geldig is voor alle lagere SetWarn-statussen. <br />
  /// Bij Bin-Input m.b.v. de WcGrGraphClusterCtorSimpel (i.e. als spiegelende WarmCacheM10-input) zullen de Nodes van het
  /// Cluster in topologische-volgorde mogen worden opgegeven, je mag er echter ook elke andere volgorde voor gebruiken...
  /// als je maar gebruik maakt dan WcGrGraphCluster.MaakNodesMinMaxLusGrp in de OffereteWc-ctor. (Let op! In elk geval zoals
  /// die nu (op 15 jan 2021) functioneert! In het geval dat je deze Method dwz deze Method-kettingen ombouwt zodat de optioneel
  /// opgeleverde volgorde van ClusterInformatie naar WcGrCombiDag een orde wordt besteed aan het opbouwen van de WarmCacheM10,
  /// dan zou het mogelijk kunnen worden dat je ineens wel eenielijk zou moeten zijn in aan te houden volgorde.)
  /// </summary>
  internal class WcGrGraphCluster : WcGrGraphElement
  {
    internal readonly int GraphClusterId;
    /// <summary>
    /// Marks a cluster whose internal edge count equals its node count; it also selects the "CR"
    /// rather than the "C" id prefix.
    /// </summary>
    internal bool IsSimpeleRing;
    internal WcGrGraphNode[] BevatNodes;

    internal DhDbQueueElement QOmvatInterneEdges;

    const ushort MAX_AANT_NODES_IN_CLUSTER = ushort.MaxValue;

    private string ClusterIdHeadStr;


    internal WcGrGraphCluster(int ElementId, 
                               int ClusterId,
                               List<WcGrGraphNode> NodeGroep,
                               bool WarmClusterOp,
                               WcGrGraph Graph) : base(ElementId)
    //<ctor>
    {
      //Controleert eerst of je binnen de regels bent gebleven
      DhDbLog.LogAssert(NodeGroep.Count <= MAX_AANT_NODES_IN_CLUSTER,  "WG_GC_C_CTR_BIGCLSTR");
      // A cluster needs between 2 and ushort.MaxValue nodes, so every IndexInCluster fits in a
      // ushort below the GEEN_INDEX_IN_CLUSTER marker.
      DhDbLog.LogAssert(NodeGroep.Count >= 2,                          "WG_GC_C_CTR_SMLCLSTR");

      GraphClusterId = ClusterId;
      // The cluster inherits its DeelGraph from the first node, and every member is asserted to
      // share it.
      DeelGraph = NodeGroep[0].DeelGraph;

      QOmvatInterneEdges = DhDbQueueElement.MaakQHead(this);

      BevatNodes = new WcGrGraphNode[NodeGroep.Count];
      // Must run after BevatNodes is allocated, because the head string includes
      // BevatNodes.Length.
      BepaalClusterIdHeadStr();//moet boven gezien BevatNodes.Length!(conform Afspraak na toevoegen BevatNodes)


      WcGrGraphNode AlfabetischEersteWcGrNode = NodeGroep[0];
      string StringNodesHeadGesorteerd = null;
      ushort BevatNodesIndex = 0;
      foreach (WcGrGraphNode WcGrNode in NodeGroep)
      {
        DhDbLog.LogAssert(WcGrNode.ZitInCluster==null,    "WG_GC_C_CTR_INCLSTR1");
        DhDbLog.LogAssert(WcGrNode.IndexInCluster==WcGrGraphNode.GEEN_INDEX_IN_CLUSTER, "WG_GC_C_CTR_INCLSTR2");
        DhDbLog.LogAssert(WcGrNode.DeelGraph==DeelGraph,  "WG_GC_C_CTR_DLGRDIFF");

        BevatNodes[BevatNodesIndex] = WcGrNode;
        WcGrNode.IndexInCluster = BevatNodesIndex;
        WcGrNode.ZitInCluster = this;

        // Despite the name, the node kept here is the one with the lowest GraphElementId; it ends
        // up at index 0.
        if (WcGrNode.GraphElementId < AlfabetischEersteWcGrNode.GraphElementId)
        {
          AlfabetischEersteWcGrNode = WcGrNode;
        }

        if ((WcGrNode.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0)
        {
          if (StringNodesHeadGesorteerd == null)
          {
            // The id string is built lazily, only once a warm-cached node shows up.
            StringNodesHeadGesorteerd = GeefClusterInWordingIdStr(ClusterId, ElementId, NodeGroep);
          }

          DhDbLog.LogWarning("WG_GC_C_CTR_WRMCHCLSND", DhDbLogSeverity.Minor, Graph.ApplicatieGraphIdStr, "Node " + WcGrNode.GeefNodeIdStr(true, true)
              + " is WarmCached " + WcGrNode.EvalNodeCacheType2String() + " (KoudCache-size=" + WcGrNode.NodeEvalWarmCacheB.GeefSollKc2SizeStr() + ") maar zit in nieuw Cluster " + StringNodesHeadGesorteerd);
        }
        else if (WcGrNode.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)
        {
          // StringNodesHeadGesorteerd is still null here unless an earlier node was warm-cached.
          DhDbLog.LogWarning("WG_GC_C_CTR_NOCHCLSND", DhDbLogSeverity.Minor, Graph.ApplicatieGraphIdStr, "Node " + WcGrNode.GeefNodeIdStr(true, true)
              + " is NoCached maar zit in nieuw Cluster " + StringNodesHeadGesorteerd);
        }
        BevatNodesIndex++;
      }

      //Verschuif edges
      foreach (WcGrGraphNode WcGrNode in NodeGroep)
      {
        DhDbQueueElement QOmvatOuderEdgesIter = WcGrNode.QOmvatOuderEdges.Next;
        for(;QOmvatOuderEdgesIter!=QOmvatOuderEdgesIter.QHead; 
             QOmvatOuderEdgesIter=QOmvatOuderEdgesIter.Next)
        {
          WcGrGraphEdge EdgeOnderzoek = (WcGrGraphEdge)QOmvatOuderEdgesIter.Data;
          DhDbLog.LogAssert(EdgeOnderzoek.EdgeType != WcGrGraphEdge.eWcGrEdgeType.SR_N, "WG_GC_C_CTR_SRNEDG");

          // An edge between two members of this cluster is seen twice, once from each end; the
          // check against C stops it from being queued twice.
          WcGrGraphCluster OuderCluster = ((WcGrGraphNode)EdgeOnderzoek.QHoortBijOuderNode.QHead.Data).ZitInCluster;
          bool EdgeTypeIsWijst = false;
          if (OuderCluster == null)
          {
            EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.N_C;
            EdgeTypeIsWijst = true;

            // An incoming edge from outside the cluster is added to the cluster's parent queue,
            // and its type shows whether the other end is a node (N_C) or a cluster (C_C).
            EdgeOnderzoek.QHoortBijKindCluster = this.QOmvatOuderEdges.VoegAanQToe(EdgeOnderzoek);
          }
          else if(OuderCluster==this)
          {
            if (EdgeOnderzoek.EdgeType != WcGrGraphEdge.eWcGrEdgeType.C)
            {
              DhDbLog.LogAssert(!EdgeOnderzoek.IsKoppelEdge,  "WG_GC_C_CTR_KOPLEDG1");

              EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C;
              EdgeTypeIsWijst = true;

              EdgeOnderzoek.QHoortBijClusterIntern = this.QOmvatInterneEdges.VoegAanQToe(EdgeOnderzoek);
            }
          }
          else
          {
            EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C_C;
            EdgeTypeIsWijst = true;

            EdgeOnderzoek.QHoortBijKindCluster = this.QOmvatOuderEdges.VoegAanQToe(EdgeOnderzoek);
          }

          if (EdgeTypeIsWijst) //(evt opnieuw) berekenen nadat QHoortBijClusterIntern|QHoortBijClusterOuder|QHoortBijClusterKind is gezet
          {
            // The edge id string depends on the queues and type that were just set, so it has to
            // be rebuilt after them.
            EdgeOnderzoek.BepaalEdgeIdHeadStr();
          }
        }


        DhDbQueueElement QOmvatKindEdgesIter = WcGrNode.QOmvatKindEdges.Next;
        for(;QOmvatKindEdgesIter!=QOmvatKindEdgesIter.QHead; 
             QOmvatKindEdgesIter=QOmvatKindEdgesIter.Next)
        {
          WcGrGraphEdge EdgeOnderzoek = (WcGrGraphEdge)QOmvatKindEdgesIter.Data;
          DhDbLog.LogAssert(EdgeOnderzoek.EdgeType != WcGrGraphEdge.eWcGrEdgeType.N_SL, "WG_GC_C_CTR_NSLEDG");

          WcGrGraphCluster KindCluster = ((WcGrGraphNode)EdgeOnderzoek.QHoortBijKindNode.QHead.Data).ZitInCluster;
          bool EdgeTypeIsWijst = false;
          if (KindCluster == null)
          {
            EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C_N;
            EdgeTypeIsWijst = true;

            EdgeOnderzoek.QHoortBijOuderCluster = this.QOmvatKindEdges.VoegAanQToe(EdgeOnderzoek);
          }
          else if (KindCluster == this)
          {
            if (EdgeOnderzoek.EdgeType != WcGrGraphEdge.eWcGrEdgeType.C)
            {
              DhDbLog.LogAssert(!EdgeOnderzoek.IsKoppelEdge,  "WG_GC_C_CTR_KOPLEDG2");

              EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C;
              EdgeTypeIsWijst = true;

              EdgeOnderzoek.QHoortBijClusterIntern = this.QOmvatInterneEdges.VoegAanQToe(EdgeOnderzoek);
            }
          }
          else
          {
            EdgeOnderzoek.EdgeType = WcGrGraphEdge.eWcGrEdgeType.C_C;
            EdgeTypeIsWijst = true;

            EdgeOnderzoek.QHoortBijOuderCluster = this.QOmvatKindEdges.VoegAanQToe(EdgeOnderzoek);
          }

          if (EdgeTypeIsWijst) //(evt opnieuw) Berekenen nadat QHoortBijClusterIntern|QHoortBijClusterOuder|QHoortBijClusterKind is gezet
          {
            EdgeOnderzoek.BepaalEdgeIdHeadStr();
          }
        }
      }

      // A cluster with no parents or no children is linked to the super root or super leaf, so
      // every element keeps a parent and a child.
      if (QOmvatOuderEdges.IsQHeadLeeg())
      {
        Graph.VoegToeEdgeVoorSentinelNode(Graph.SuperRoot, this);
      }
      if (QOmvatKindEdges.IsQHeadLeeg())
      {
        Graph.VoegToeEdgeVoorSentinelNode(this, Graph.SuperLeaf);
      }

      if (WarmClusterOp)
      {
        // When the cluster is not warmed, the lowest-id node is swapped into slot 0 and both moved
        // nodes get their IndexInCluster updated; when it is warmed, ClusterOpwarmen receives that
        // node instead.
        WcGrGraph.ClusterOpwarmen(this, AlfabetischEersteWcGrNode);
      }
      else
      {
        ushort Index = AlfabetischEersteWcGrNode.IndexInCluster;
        if (Index != 0)
        {
          BevatNodes[0].IndexInCluster = Index;
          BevatNodes[Index] = BevatNodes[0];
          BevatNodes[0] = AlfabetischEersteWcGrNode;
          AlfabetischEersteWcGrNode.IndexInCluster = 0;
        }
      }
    }

    internal WcGrGraphCluster(WcGrGraphBinFileCluster BinFileCluster,
                              WcGrGraphBinFileGraph BinFileGraph,
                              WcGrGraph Graph) : base(BinFileCluster, BinFileGraph, Graph)
    //<ctor>
    {
      GraphClusterId = BinFileCluster.GraphClusterId;
      // Restored before ClusterIdHeadStr, because the head string depends on IsSimpeleRing.
      IsSimpeleRing  = BinFileCluster.IsSimpeleRing;//<moet als eerste zijn gezien ClusterIdHeadStr>
      ClusterIdHeadStr = BinFileCluster.ClusterIdHeadStr;


      VulInterneEdges(BinFileCluster, BinFileGraph, Graph);
    }

    private void VulInterneEdges(WcGrGraphBinFileCluster BinFileCluster,
                                 WcGrGraphBinFileGraph BinFileGraph,
                                 WcGrGraph Graph)
    {
      QOmvatInterneEdges = DhDbQueueElement.MaakQHead(this);

      if (BinFileCluster.InterneEdges != null)
      {
        for(int Ctr=0; Ctr<BinFileCluster.InterneEdges.Length; Ctr++)
        {
          int EdgeElementId = BinFileCluster.InterneEdges[Ctr];
          WcGrGraphEdge Edge = Graph.EdgeList[EdgeElementId];

          // The bin file must record this cluster as the edge's internal owner.
          DhDbLog.LogAssert(BinFileGraph.EdgeRow[EdgeElementId].ClusterInternId==GraphElementId,   "WG_GC_C_VLINTEDG_INTEDGID");

          Edge.QHoortBijClusterIntern = QOmvatInterneEdges.VoegAanQToe(Edge);
        }
      }
    }

    internal void BepaalIsSimpeleRing()
    {
      int ClusterLength = BevatNodes.Length;
      // Example: 3 nodes with 3 internal edges make a simple ring.
      uint AantalInterneEdges = DhDbQueueElement.TelAantalQItemsInQueue(QOmvatInterneEdges);
      IsSimpeleRing = ClusterLength == AantalInterneEdges;
      BepaalClusterIdHeadStr();//Na aanpassen IsSimpeleRing dus opnieuw
    }

    internal void ResetIsSimpeleRing()
    {
      IsSimpeleRing = false;
    }


    internal string GeefClusterIdStr(WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie)
    {
      return GeefClusterIdStr(0/*ToonNodes*/, false /*MetNodeTags*/, Sessie, GraphInstantie);
    }

    internal string GeefClusterIdStr()
    {
      return GeefClusterIdStr(0/*ToonNodes*/, false /*MetNodeTags*/, null, null);
    }

    internal string GeefClusterIdStr(int ToonNodes, bool MetNodeTags, WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie)
    {
      string StringId = ClusterIdHeadStr + WcGrGraphElement.GeefInstantieEnSessieIdStr(GraphInstantie, Sessie);

      if (ToonNodes != 0)
      {
        int ToonCount;
        // A negative ToonNodes shows all nodes, a positive one shows at most that many, and zero
        // shows none; empty slots print as "killed".
        if (ToonNodes < 0) //Negatief dus alles
        {
          ToonCount = BevatNodes.Length;
        }
        else
        {
          ToonCount = Math.Min(ToonNodes, BevatNodes.Length);
        }

        StringId += "|";
        for (int Ctr = 0; Ctr < ToonCount; Ctr++)
        {
          WcGrGraphNode Node = BevatNodes[Ctr];
          if (Node == null)
          {
            StringId += "killed|";
          }
          else
          {
            StringId += Node.GeefNodeIdStr(MetNodeTags, false) + "|";
          }
        }
      }
      return StringId;
    }

    internal void BepaalClusterIdHeadStr()
    {
      if (IsSimpeleRing)
      {
        ClusterIdHeadStr = "CR";
      }
      else
      {
        ClusterIdHeadStr = "C";
      }

      // Example: cluster 3, element 55, 4 nodes gives "C3*55#4", or "CR3*55#4" for a simple ring.
      ClusterIdHeadStr += GraphClusterId.ToString() + "*" + GraphElementId.ToString() + "#" + BevatNodes.Length.ToString();
    }


    /// <summary>
    /// Builds an id for a cluster before the cluster exists, so it uses the node list and never
    /// adds the "CR" prefix.
    /// </summary>
    internal static string GeefClusterInWordingIdStr(int GraphClusterId, int GraphElementId, List<WcGrGraphNode> Nodes)
    {
      string NodesId = null;
      WcGrGraph.MaakNodesStringLazy(Nodes, ref NodesId);

      return "C" + GraphClusterId.ToString() + "*" + GraphElementId.ToString() + "#" + Nodes.Count.ToString() + NodesId;
    }


    //--Bin-Reading-Writing-Cache-Logica--------------------------------------------(Z-B-S)----------
    internal void BinWrite(BinaryWriter BinW)

    {
      BinWriteElm(BinW);

      BinW.Write(GraphClusterId);
      BinW.Write(IsSimpeleRing);

      WcGrGraphBinFileTools.WriteStringOfNull(ClusterIdHeadStr, BinW);

      BinWriteClusterNodes(BinW);
      WcGrGraphElement.BinWriteEdgeSet(QOmvatInterneEdges, BinW);
    }

    private void BinWriteClusterNodes(BinaryWriter BinW)
    {
      BinW.Write(this.BevatNodes.Length);
      // Nodes are written as element ids in slot order, so slot 0, the lowest-id node when not
      // warmed, keeps its position on read.
      for(int Ctr=0; Ctr<this.BevatNodes.Length; Ctr++)
      {
        BinW.Write(BevatNodes[Ctr].GraphElementId);
      }
    }
  } //class WcGrGraphCluster
} //namespace ElriTra
