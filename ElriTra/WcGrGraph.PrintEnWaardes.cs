/*
 * Builds diagnostic text for printing the colouring graph, and applies wish values and direct
 * values to graph instances. The print helpers describe nodes, edges and dead options or
 * dependencies. Node text is built while node identifiers are appended to caller-owned accumulator
 * strings. Edge text is built from lists that the caller supplies and that are sorted in place.
 * VerwerkWensWaardes filters wish values against each node's live options before one downward
 * propagation run. ZetWaardes validates a single node value per graph instance and then either
 * propagates it (active session) or writes it directly into the instance status (inactive
 * session).
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra {
  //-------------------------------------------------------------------
  // Graaf voor in het graaf-kleurings-algoritme voor WoonConnect
  //-------------------------------------------------------------------
  public partial class WcGrGraph
  {
    /// <summary>
    /// Returns the extra-info text for one node. It also appends the node's identifier, plus "|",
    /// to whichever ref accumulators match its typology and dead-option state, so callers can
    /// collect these lists across all nodes.
    /// </summary>
    private static string MaakNodeExtraInfoStringVoorPrintGraph(WcGrGraphNode Node,
                                                               ref string NodesMetDodeTypologieDependency,
                                                               ref string NodesNooitToegestaan,
                                                               ref string NodesMet1LevendeOptie,
                                                               ref string NodesMetDodeOptiesNeq1,
                                                               ref string NodesMetDodeOptiesEq1) {
      string extra;

      iWcGrApplicatieNode applic = Node.ApplicNode;

      bool isTypologieAfhankelijk;
      string n;
      // s stays null unless SkipOptie0 is set. String concatenation treats null as empty, so the
      // "-" mark appears only for such nodes.
      string s = null;
      if ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.SkipOptie0) != 0) {
        s = "-";
      }

      // A KeuzeNode prints its choice count and a SetNode prints its set and choice counts. For
      // example, a set node with 3 sets and 5 choices plus SkipOptie0 gives "#s=3-,#k=5".
      if (applic is WcGrKeuzeNode) {
        WcGrKeuzeNode knode = (WcGrKeuzeNode)applic;
        isTypologieAfhankelijk = knode.MogelijkeKeuzesIsTypologieAfhankelijk;
        n = "#k=" + knode.AantalKeuzes;
        extra = n + s;
      } else if (applic is WcGrSetNode) {
        WcGrSetNode snode = (WcGrSetNode)applic;
        isTypologieAfhankelijk = snode.MogelijkeSetsIsTypologieAfhankelijk;
        n = "#s=" + snode.AantalSets;
        extra = n + s + ",#k=" + snode.AantalKeuzes;
      } else {
        // For any other application node type the assert fires, and n and extra stay null. The
        // remaining parts are still concatenated onto the null start.
        DhDbLog.LogAssert(false,"WG_GR_G_MKNDXIS_NODTP");
        isTypologieAfhankelijk = false;
        n = null;
        extra = null;
      }

      string nstr = null;
      WcGrGraphCluster cluster = Node.ZitInCluster;
      // A free node is identified by its TopSortNr. A cluster member is identified as cluster
      // TopSortNr, a dot, and its index, for example "12.4" for index 4 in cluster 12.
      if (cluster == null) {
        nstr = Node.TopSortNr.ToString();
      } else {
        nstr = cluster.TopSortNr + "." + Node.IndexInCluster;
      }
      extra += ",T" + DhDbTools.Bool2PlusMinString(isTypologieAfhankelijk);
      // For typology-dependent nodes, the last entry of AantalGroepenRow is checked. A group count
      // of 1 there is printed as "(d)", and the node is recorded as having a dead typology
      // dependency.
      if (isTypologieAfhankelijk && Node.AantalGroepenRow!=null) {
        int groeplast = Node.AantalGroepenRow.Length - 1;
        if (Node.AantalGroepenRow[groeplast] == 1) {
          extra += "(d)";
          NodesMetDodeTypologieDependency += nstr + "|";
        }
      }

      // Nu de dode optie dependencies
      byte nMoetHetzijn1;
      // deadsets is a bitmask of dead options computed from the live mask. nMoetHetzijn1 is only
      // passed on to the string formatting.
      uint deadsets = GeefDodeOpties(Node.ApplicNode,Node.MogelijkeWaardenTotaal,out nMoetHetzijn1);
      string setstr = GeefOptiesString(deadsets,false,false,nMoetHetzijn1);
      // The live options are appended after the dead ones only when something is dead and the mask
      // differs from the MOGELIJKE_WAARDEN_GROEP_VAN_1 marker.
      if (deadsets!=0 && deadsets != MOGELIJKE_WAARDEN_GROEP_VAN_1) {
        setstr += GeefOptiesString(Node.MogelijkeWaardenTotaal, true, false,nMoetHetzijn1);
      }
      // A live mask of exactly 1 leaves only bit 0, that is option 0, so the node goes to the
      // never-allowed list with its count text. Otherwise, a single live option (excluding the
      // marker) goes to the one-live-option list.
      if (Node.MogelijkeWaardenTotaal == 1) {
        NodesNooitToegestaan += nstr + "(" + n + ")|";
      } else if (Node.MogelijkeWaardenTotaal != MOGELIJKE_WAARDEN_GROEP_VAN_1
          && TelOpties(Node.MogelijkeWaardenTotaal) == 1) {
        NodesMet1LevendeOptie += nstr + setstr + "|";
      }
      // deadsets == 1 means only option 0 is dead, and such a node is listed with its count text.
      // Other dead sets are listed with their option string, unless the node was already reported
      // as never allowed.
      if (deadsets != 0 && deadsets != MOGELIJKE_WAARDEN_GROEP_VAN_1) {
        if (deadsets==1) {
          NodesMetDodeOptiesEq1 += nstr + "(" + n + ")|";
        } else if (Node.MogelijkeWaardenTotaal != 1) {
          NodesMetDodeOptiesNeq1 += nstr + setstr + "|";
        }
      }
      extra += ","+setstr;
      // The cache section is shown in brackets: the cache type, then either the cold cache length
      // with thousands separators or the warm cache statistics, then CachingInfoStr.
      extra += "[" + Node.EvalNodeCacheType2String();
      if ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Koud) != 0) {
        extra += "=" + Node.EvalNodeKoudCache.Length.ToString("N0");
      } else if ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0) {
        extra += "="+Node.NodeEvalWarmCacheB.GeefStatistiekString();
      }
      extra += "]"+Node.CachingInfoStr;
      return extra;
    }

    /// <summary>
    /// Collects the element's parent and child edges into the supplied list and formats them
    /// relative to PivotElement. The list is appended to, not cleared, so a caller reusing it must
    /// empty it first.
    /// </summary>
    private string MaakEdgeStringVoorPrintGraph(WcGrGraphElement Element, WcGrGraphElement PivotElement,
                                              List<WcGrGraphEdge> EdgeListVoor1Element) {
      // The edge queues are circular, with QHead as sentinel. Walking from Next until the head
      // comes back visits each edge once, and an empty queue adds nothing.
      DhDbQueueElement p = Element.QOmvatOuderEdges.Next;
      while (p != p.QHead) {
        WcGrGraphEdge edge = (WcGrGraphEdge)p.Data;
        EdgeListVoor1Element.Add(edge);
        p = p.Next;
      }

      p = Element.QOmvatKindEdges.Next;
      while (p != p.QHead) {
        WcGrGraphEdge edge = (WcGrGraphEdge)p.Data;
        EdgeListVoor1Element.Add(edge);
        p = p.Next;
      }
  
      return MaakEdgeStringVoorPrintGraphSub(PivotElement,EdgeListVoor1Element);
    }

    /// <summary>
    /// Like the element variant, but it collects only the cluster's internal edges and uses the
    /// cluster itself as pivot.
    /// </summary>
    private string MaakClusterEdgeStringVoorPrintGraph(WcGrGraphCluster Cluster,
                                                     List<WcGrGraphEdge> EdgeListVoor1Element) {
      DhDbQueueElement p = Cluster.QOmvatInterneEdges.Next;
      while (p != p.QHead) {
        WcGrGraphEdge edge = (WcGrGraphEdge)p.Data;
        EdgeListVoor1Element.Add(edge);
        p = p.Next;
      }

      return MaakEdgeStringVoorPrintGraphSub(Cluster,EdgeListVoor1Element);
    }

    /// <summary>
    /// Sorts the caller's list in place, then renders each edge as "parent-child(...)|" after a
    /// ",e=|" prefix.
    /// </summary>
    private string MaakEdgeStringVoorPrintGraphSub(WcGrGraphElement PivotElement,
                                                  List<WcGrGraphEdge> EdgeListVoor1Element) {
      EdgeListVoor1Element.Sort(CompareEdgeVoorPrintGraph);

      string edgestr = ",e=|";
      foreach (WcGrGraphEdge edge in EdgeListVoor1Element) {
        // StaHekjeToe is true here, so the pivot side of each edge prints as "#" instead of its
        // number.
        string bovenstr = GeefOuderOfKindStringVoorPrintGraph(PivotElement,edge,true,true);
        string ondertr = GeefOuderOfKindStringVoorPrintGraph(PivotElement,edge,false,true);
        string dubbelpuntje;
        // A "~" instead of "-" between the two ends marks edges carrying SkipOuderKeuze0.
        if (edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.SkipOuderKeuze0)) {
          dubbelpuntje = "~";
        } else {
          dubbelpuntje = "-";
        }
        edgestr += bovenstr + dubbelpuntje + ondertr;

        WcGrGraphNode kindnode = edge.GeefKindElementMicro() as WcGrGraphNode;
        // heeftgroepen guards the AantalGroepenRow lookups below. Root nodes, non-node children
        // and children without group rows never get dead markers.
        bool heeftgroepen = kindnode!=null && !kindnode.IsRoot && kindnode.AantalGroepenRow!=null;
        // Own edges get "(d)" when the child's group count at GroepInfoOffset is 1. Coupling edges
        // print their flag byte in hex plus the dead subset. For example, flags 5 with flag 4 dead
        // gives "(5|d=4)".
        if (edge.BuurManFlags == WcGrBuurRelatie.eWcGrBuurManFlags.Eigen) {
          if (heeftgroepen && kindnode.AantalGroepenRow[edge.GroepInfoOffset] == 1) {
            edgestr += "(d)";
          }
        } else {
          edgestr += "(" + ((byte)edge.BuurManFlags).ToString("X");

          if (heeftgroepen) {
            WcGrBuurRelatie.eWcGrBuurManFlags dodebm = GeefDodeDependenciesVanKoppelEdge(edge,kindnode);
            if (dodebm!=0) {
              edgestr += "|d=" + ((byte)dodebm).ToString("X");
            }
          }
          edgestr += ")";
        }
        edgestr += "|";
      }
      return edgestr;
    }

    /// <summary>
    /// Scans the whole graph edge list for dead edges: own edges whose child group count is 1, or
    /// coupling edges with any dead neighbour dependency. It returns null when none are found, so
    /// callers can tell "no dead edges" from an empty listing.
    /// </summary>
    private string MaakDodeEdgeStringVoorPrintGraph() {
      List<WcGrGraphEdge> edgelist = new List<WcGrGraphEdge>(10);
      foreach (WcGrGraphEdge edge in EdgeList) {
        // EdgeList can hold null slots, and these are skipped.
        if (edge!=null) {
          WcGrGraphNode kindnode = edge.GeefKindElementMicro() as WcGrGraphNode;
          if (kindnode!=null && !kindnode.IsRoot && kindnode.AantalGroepenRow!=null) {
            if (edge.BuurManFlags == WcGrBuurRelatie.eWcGrBuurManFlags.Eigen) {
              if (kindnode.AantalGroepenRow[edge.GroepInfoOffset] == 1) {
                edgelist.Add(edge);
              }
            } else {
              WcGrBuurRelatie.eWcGrBuurManFlags dodebm = GeefDodeDependenciesVanKoppelEdge(edge,kindnode);
              if (dodebm!=0) {
                edgelist.Add(edge);
              }
            }
          }
        }
      }
      string edgestr = null;
      if (edgelist.Count>0) {
        edgelist.Sort(CompareDodeEdgeVoorPrintGraph);
        edgestr = MaakEdgeListStringVoorPrintGraph(edgelist,true);
      }
      return edgestr;
    }
    
    /// <summary>
    /// Formats an edge list without a pivot. When EdgesInListZijnDood is true, every edge is
    /// treated as dead. Otherwise deadness is judged per edge from the child's group counts.
    /// </summary>
    private string MaakEdgeListStringVoorPrintGraph(List<WcGrGraphEdge> EdgeList,bool EdgesInListZijnDood) {
      // These initial values only survive when EdgesInListZijnDood is true. dododoor stays true,
      // so every own edge prints "(d)", and isdood is never needed.
      bool isdood = false;
      bool dododoor = true;
      string edgestr = "|";
      foreach (WcGrGraphEdge edge in EdgeList) {
        // A null element means no "#" is printed, and cluster-internal edges resolve their cluster
        // through the queue head.
        string bovenstr = GeefOuderOfKindStringVoorPrintGraph(null,edge,true,false);
        string ondertr = GeefOuderOfKindStringVoorPrintGraph(null,edge,false,false);
        edgestr += bovenstr + "-" +ondertr;

        WcGrGraphNode kindnode = edge.GeefKindElementMicro() as WcGrGraphNode;
        // dododoor is reset for each edge, so an earlier dead edge does not mark later ones in a
        // live list.
        if (!EdgesInListZijnDood) {
          isdood = kindnode!=null && !kindnode.IsRoot && kindnode.AantalGroepenRow!=null;
          dododoor = false; // bm.Groepjes waarnaar wordt gestaard zijn niet dood => verbindingen niet dood
        }
        if (edge.BuurManFlags == WcGrBuurRelatie.eWcGrBuurManFlags.Eigen) {
          if (isdood && kindnode.AantalGroepenRow[edge.GroepInfoOffset]==1) {
            dododoor = true;
          }
          if (dododoor) {
            edgestr += "(d)";
          }
        } else {
          edgestr += "(" + ((byte)edge.BuurManFlags).ToString("X");
          WcGrBuurRelatie.eWcGrBuurManFlags dodebm = WcGrBuurRelatie.eWcGrBuurManFlags.Geen;
          // n.b. Alleen dood DOOR-dependent deel van BuurManFlags wordt getoond
          if ((EdgesInListZijnDood | isdood)) {
            dodebm = GeefDodeDependenciesVanKoppelEdge(edge,kindnode);
          }
          if (dodebm!=0) {
            edgestr += "|d=" + ((byte)dodebm).ToString("X");
          }
          edgestr += ")";

        }
        edgestr += "|";
      }
      return edgestr;
    }
    
    /// <summary>
    /// Returns the neighbour flags whose groups are dead (count 1) for a coupling edge. Group
    /// counts for the set flags are stored consecutively from GroepInfoOffset, one entry per set
    /// bit.
    /// </summary>
    private WcGrBuurRelatie.eWcGrBuurManFlags GeefDodeDependenciesVanKoppelEdge(WcGrGraphEdge Edge,WcGrGraphNode KindNode) {
      WcGrBuurRelatie.eWcGrBuurManFlags deaddep = WcGrBuurRelatie.eWcGrBuurManFlags.Geen;
      int flagbits = (byte)Edge.BuurManFlags;
      WcGrBuurRelatie.eWcGrBuurMan buurman = WcGrBuurRelatie.eWcGrBuurMan.Eigen;
      int offset = Edge.GroepInfoOffset;
      // The loop runs at least once and ends when no higher flag bits remain. For example, flags
      // 0b101 with offset 7 checks row[7] for neighbour Eigen and row[8] for neighbour Eigen+2.
      do {
        if ((flagbits & 1) != 0) {
          if (KindNode.AantalGroepenRow[offset]==1) {
            WcGrBuurRelatie.eWcGrBuurManFlags flag = WcGrBuurRelatie.Buurman2BuurmanFlags(buurman);
            deaddep |= flag;
          }
          // offset advances only on set bits, because unset neighbours have no group entry.
          offset++;
        }
        flagbits = flagbits >> 1;
        // The neighbour enum advances on every bit, keeping it aligned with the bit position.
        buurman = (WcGrBuurRelatie.eWcGrBuurMan)(((byte)buurman)+1);
      } while (flagbits != 0);
      return deaddep;
    }
  
    /// <summary>
    /// Returns the label of one side of an edge: "R" for SuperRoot, "L" for SuperLeaf, "#" for the
    /// pivot when allowed, otherwise the TopSortNr. A cluster side gets a suffix.
    /// </summary>
    private string GeefOuderOfKindStringVoorPrintGraph(WcGrGraphElement Element,WcGrGraphEdge Edge,bool OuderZijde,
                                                      bool StaHekjeToe) {
      string extra;

      WcGrGraphElement otherElement;
      // For type C edges, both sides are taken as the cluster: either the given element or,
      // without one, the cluster owning the edge's internal queue.
      if (Edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C) {
        if (Element==null) {
          otherElement = (WcGrGraphElement)Edge.QHoortBijClusterIntern.QHead.Data;
        } else {
          otherElement = Element;
        }
      } else {
        if (OuderZijde) {
          otherElement = Edge.GeefOuderElementMacro();
        } else {
          otherElement = Edge.GeefKindElementMacro();
        }
      }

      if (otherElement == SuperRoot) {
        extra = "R";
      } else if (otherElement == SuperLeaf) {
        extra = "L";
      } else if (StaHekjeToe && otherElement == Element) {
        extra = "#";
      } else {
        extra = otherElement.TopSortNr.ToString();
      }

      // When the macro side is a cluster, the micro side is named by its index in the cluster, or
      // by "C" when it is not a node.
      if (otherElement is WcGrGraphCluster) {
        WcGrGraphElement otherMicroElement;
        if (OuderZijde) {
          otherMicroElement = Edge.GeefOuderElementMicro();
        } else {
          otherMicroElement = Edge.GeefKindElementMicro();
        }
        if (otherMicroElement is WcGrGraphNode) {
          WcGrGraphNode node = (WcGrGraphNode)otherMicroElement;
          extra += "."+node.IndexInCluster;
        } else {
          extra += "C";
        }
      }

      return extra;
    }

    /// <summary>
    /// Filters wish values down to those still live for their node, then propagates them all in one
    /// downward run. The toestand and undo info is returned through the out parameter.
    /// </summary>
    internal void VerwerkWensWaardes(WcGrSessie Sessie, List<WcGrSessie.sWcGrWensWaardeSpec> WensWaardeSpecList,
                                     out WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo) {
      PropageerDownToestandsInfo = null;
      DhDbLog.LogAssert(Sessie != null, "WG_GR_G_VWWNSWRD_SESNULL");
      DhDbLog.LogAssert(Sessie.IsActief, "WG_GR_G_VWWNSWRD_SESNACT");
      DhDbLog.LogAssert(IsGecondenseerd, "WG_GR_G_VWWNSWRD_NOTCNDNSD");
      DhDbLog.LogAssert(WensWaardeSpecList != null, "WG_GR_G_VWWNSWRD_NULWWSPEC");
      DhDbLog.LogAssert(WensWaardeSpecList.Count > 0, "WG_GR_G_VWWNSWRD_NOWWSPEC");

      WcGrWijkInfo wijkinfo = Sessie.SessieSet.WijkInfo;
      // The three lists are parallel: entry i holds the node, instance id and wish value of the
      // i-th accepted spec.
      List<WcGrGraphElement> elementlist = new List<WcGrGraphElement>(WensWaardeSpecList.Count);
      List<int> gilist = new List<int>(WensWaardeSpecList.Count);
      List<byte> wenswaardelist = new List<byte>(WensWaardeSpecList.Count);
      string logstr = null;

      for (int i = 0; i < WensWaardeSpecList.Count; i++) {
        WcGrSessie.sWcGrWensWaardeSpec spec = WensWaardeSpecList[i];
        DhDbLog.LogAssert(spec.GraphInstantieId >= 0, "WG_GR_G_VWWNSWRD_GIIDNEG");
        DhDbLog.LogAssert(spec.GraphInstantieId < wijkinfo.AantalInstantiesInWijk, "WG_GR_G_VWWNSWRD_GIIDBIG");
        byte wenswaarde = spec.WensWaarde;
        bool verwerk = true;
        WcGrGraphNode node = GetNodeBijGraphNodeId(spec.GraphNodeId);
        iWcGrApplicatieNode applic = node.ApplicNode;
        if (applic is WcGrKeuzeNode) {
          WcGrKeuzeNode knode = (WcGrKeuzeNode)applic;
          DhDbLog.LogAssert(wenswaarde < knode.AantalKeuzes, "WG_GR_G_VWWNSWRD_KNDWRDBIG");
          // Checks the wish value's bit in the live mask. For example, wish value 2 with mask 0xB
          // has bit 2 clear, so the spec is skipped with a trace.
          if (((1u << wenswaarde) & node.MogelijkeWaardenTotaal) == 0) {
            verwerk = false;
            DhDbLog.LogTrace("WG_GR_G_VWWNSWRD_DODKNOPT", (DhDbLogSeverity)19, Sessie.ApplicatieSessieIdStr,
                             "Skip WensWaarde=" + wenswaarde + " voor " + node.GeefNodeIdStr()
                             + " want is dode optie, levend=" + node.MogelijkeWaardenTotaal.ToString("X"));
          }
        } else if (applic is WcGrSetNode) {
          WcGrSetNode snode = (WcGrSetNode)applic;
          DhDbLog.LogAssert(wenswaarde < snode.AantalKeuzes, "WG_GR_G_VWWNSWRD_SNDWRDBIG");
          // For set nodes at the MOGELIJKE_WAARDEN_GROEP_VAN_1 marker, no live-set check is done
          // and the wish value is accepted.
          if (node.MogelijkeWaardenTotaal != MOGELIJKE_WAARDEN_GROEP_VAN_1) {
            try {
              if (!snode.IsKeuzeMogelijk(wenswaarde, node.MogelijkeWaardenTotaal)) {
                verwerk = false;
                DhDbLog.LogTrace("WG_GR_G_VWWNSWRD_DODSNOPT", (DhDbLogSeverity)19, Sessie.ApplicatieSessieIdStr,
                                 "Skip WensWaarde=" + wenswaarde + " voor SetNode " + node.GeefNodeIdStr()
                                 + " want past niet in de levende sets " + node.MogelijkeWaardenTotaal.ToString("X"));
              }
            } catch (Exception ex) {
              throw new DhDbException("WG_GR_G_VWWNSWRD_SNISKZMOG", (DhDbLogSeverity)6, ApplicatieGraphIdStr,
                                      "SetNode " + node.GeefNodeIdStr() + " crasht in call naar IsKeuzeMogelijk, Waarde="
                                      + wenswaarde + ",MogelijkeSets=" + node.MogelijkeWaardenTotaal.ToString("X"), ex);
            }
          }
        } else {
          DhDbLog.LogAssert(false, "WG_GR_G_VWWNSWRD_APLNODTP1");
        }

        if (verwerk) {
          elementlist.Add(node);
          gilist.Add(spec.GraphInstantieId);
          wenswaardelist.Add(wenswaarde);
          // Only the first four accepted specs are written to the trace. logstr stays null when
          // none are accepted.
          if (elementlist.Count <= 4) {
            logstr += "[" + node.GeefNodeIdStr() + "|" + spec.GraphInstantieId + "|" + wenswaarde + "]";
          }
        }
      }
      DhDbLog.LogTrace("WG_GR_G_VWWNSWRD_VWWNSWRD", (DhDbLogSeverity)18, Sessie.ApplicatieSessieIdStr,
                       "Verwerk WensWaarden, #" + WensWaardeSpecList.Count + ": " + logstr);

      // The duplicate check covers the full spec list, including specs skipped above.
      Sessie.CheckNodeEnGraphInstantieCombiOpDubbelen(WensWaardeSpecList);

      List<WcGrGraphInstantieStatusData> undolist = null;
      ushort[] undoindex = null;
      // Undo structures are created only when the session has an UndoBuffer. undoindex has one
      // slot per instance in the wijk.
      if (Sessie.UndoBuffer != null) {
        undolist = new List<WcGrGraphInstantieStatusData>(16);
        undoindex = new ushort[Sessie.SessieSet.WijkInfo.AantalInstantiesInWijk];
      }
      List<WcGrSessie.WcGrSessieToestand> toestandlist = new List<WcGrSessie.WcGrSessieToestand>();
      // The out parameter is set before propagation, so the same object that PropageerDown fills
      // is what the caller receives.
      PropageerDownToestandsInfo = new WcGrPropageerDownToestandsInfo(toestandlist, undolist, null, undoindex);
      PropageerDown(elementlist, gilist, wenswaardelist, Sessie,
                    eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter | eWcGrPropagatieModus.WensWaarde,
                    PropageerDownToestandsInfo);
    }

    /// <summary>
    /// Sets one node to Waarde in the given graph instances, or in all of them when the list is
    /// null or empty. Instances already holding the value are dropped. Without forcing, each
    /// remaining instance is validated before propagation or direct writing.
    /// </summary>
    internal void ZetWaardes(WcGrSessie Sessie, List<int> GraphInstantieIdList, int BronGraphNodeId, byte Waarde,
                             bool Forceer, out WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo) {
      PropageerDownToestandsInfo = null;
      DhDbLog.LogAssert(Sessie != null, "WG_GR_G_ZETWRDS_SESNULL");
      DhDbLog.LogAssert(IsGecondenseerd, "WG_GR_G_ZETWRDS_NOTCNDNSD");

      WcGrGraphNode node = GetNodeBijGraphNodeId(BronGraphNodeId);
      WcGrGraphElement element;
      WcGrGraphCluster cluster;
      node.GeefClusterEnElement(out cluster, out element);
      DhDbLog.LogAssert(element != null, "WG_GR_G_ZETWRDS_NONODES");
      iWcGrApplicatieNode applic = node.ApplicNode;
      WcGrWijkInfo wijkinfo = Sessie.SessieSet.WijkInfo;

      List<int> giworklist;
      bool worklistisorigineel;
      string forceerstr = null;
      if (Forceer) {
        forceerstr = ", forceer=T";
      }
      // The all-instances list is freshly built, so it can be edited in place (worklistisorigineel
      // false).
      if (GraphInstantieIdList == null || GraphInstantieIdList.Count == 0) {
        DhDbLog.LogTrace("WG_GR_G_ZETWRDS_ZETWRDS1", (DhDbLogSeverity)18, Sessie.ApplicatieSessieIdStr,
                         "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde + " voor alle GIs in Sessie "
                         + Sessie.ApplicatieSessieIdStr + forceerstr);
        int aantalgis = Sessie.SessieSet.WijkInfo.AantalInstantiesInWijk;
        giworklist = new List<int>(aantalgis);
        for (int gi = 0; gi < aantalgis; gi++) {
          giworklist.Add(gi);
        }
        worklistisorigineel = false;
      } else {
        string gistr;
        if (GraphInstantieIdList.Count == 1) {
          gistr = "GI=" + GraphInstantieIdList[0];
        } else {
          gistr = "GIs=|";
          foreach (int gi in GraphInstantieIdList) {
            gistr += gi + "|";
          }
        }
        DhDbLog.LogTrace("WG_GR_G_ZETWRDS_ZETWRDS2", (DhDbLogSeverity)18, Sessie.ApplicatieSessieIdStr,
                         "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde + " voor " + gistr
                         + " in Sessie " + Sessie.ApplicatieSessieIdStr + forceerstr);
        // A caller's list is range- and duplicate-checked and used as is. The flag makes any
        // removal copy it first, so the caller's list is left untouched.
        wijkinfo.CheckGraphInstantieIdOpRangeEnDubbelen(GraphInstantieIdList);
        giworklist = GraphInstantieIdList;
        worklistisorigineel = true;
      }

      // An inactive session always forces. In an active session, forcing is dropped for cluster
      // nodes, so their values are still checked.
      if (!Sessie.IsActief) {
        Forceer = true;
      } else if (node.ZitInCluster != null) {
        if (Forceer) {
          DhDbLog.LogTrace("WG_GR_G_ZETWRDS_CLSFORC", (DhDbLogSeverity)19, Sessie.ApplicatieSessieIdStr,
                           "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde
                           + ": forceer-vlag negeren, want is ClusterNode in actieve Sessie");
          Forceer = false;
        }
      }

      if (applic is WcGrKeuzeNode) {
        WcGrKeuzeNode knode = (WcGrKeuzeNode)applic;
        DhDbLog.LogAssert(Waarde < knode.AantalKeuzes, "WG_GR_G_ZETWRDS_KNDWRDBIG");
        // Forcing value 0 is refused outright when option 0 is dead in the node's total live mask.
        if (Forceer && Waarde == 0 && (node.MogelijkeWaardenTotaal & 1u) == 0u) {
          throw new DhDbException("WG_GR_G_ZETWRDS_DOD0OPTIE", (DhDbLogSeverity)6, Sessie.ApplicatieSessieIdStr,
                                  "Zet Waarde=0 voor KeuzeNode " + node.GeefNodeIdStr() + " mag niet want is dode optie",
                                  (Exception)null);
        }
      } else if (applic is WcGrSetNode) {
        WcGrSetNode snode = (WcGrSetNode)applic;
        DhDbLog.LogAssert(Waarde < snode.AantalKeuzes, "WG_GR_G_ZETWRDS_SNDWRDBIG");
      } else {
        DhDbLog.LogAssert(false, "WG_GR_G_ZETWRDS_APLNODTP1");
      }

      // The loop runs backwards because removal moves the last entry into indx. That moved entry
      // has already been visited. For example, removing index 0 from [3,5,8] gives [8,5], and 8
      // was handled at index 2.
      for (int indx = giworklist.Count - 1; indx >= 0; indx--) {
        int giid = giworklist[indx];
        WcGrGraphInstantie gi = Sessie.GraphInstanties[giid];
        sWcGrGraphInstantieElementStatus status = gi.ElementStatusRow[node.GraphElementId];
        // An instance already holding the value needs no change and leaves the work list.
        if (status.GetWaarde(node.GraphNodeExtensie) == Waarde) {
          VerwijderEr1UitGraphInstantieIdWorkList(indx, GraphInstantieIdList, ref giworklist, ref worklistisorigineel);
        } else if (Sessie.IsActief) {
          bool nietsmag;
          uint mogelijkewaarden = GeefMogelijkeWaardenVanNode(node, status, out nietsmag);
          if (nietsmag) {
            // When nothing is allowed, the set fails unless forced. A forced set skips all value
            // checks.
            if (!Forceer) {
              throw new DhDbException("WG_GR_G_ZETWRDS_WRDMAGNITU", (DhDbLogSeverity)6, Sessie.ApplicatieSessieIdStr + gi.Id,
                                      "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde
                                      + " mag niet want niets mag in GI=" + gi.Id, (Exception)null);
            }
          } else if (!Forceer) {
            // Free nodes are checked against their live values minus the session set's exclusions
            // for this instance.
            if (node.ZitInCluster == null) {
              uint uitsluitingen = Sessie.SessieSet.GeefUitsluitingenIntern(node.GraphElementId, gi.Id);
              uint toegestaan = BepaalToegestaneWaarden(mogelijkewaarden, uitsluitingen);
              if (!IsWaardeToegestaan(Waarde, toegestaan, node, false)) {
                throw new DhDbException("WG_GR_G_ZETWRDS_WRDMAGNITF", (DhDbLogSeverity)6, Sessie.ApplicatieSessieIdStr + gi.Id,
                                        "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde
                                        + " mag niet zonder forceren in GI=" + gi.Id, (Exception)null);
              }
            } else {
              // For a cluster node whose cluster status is marked WaardeInvalid, the instance is
              // dropped with a trace instead of failing.
              sWcGrGraphInstantieElementStatus clusterstatus = gi.ElementStatusRow[cluster.GraphElementId];
              if (clusterstatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid)) {
                VerwijderEr1UitGraphInstantieIdWorkList(indx, GraphInstantieIdList, ref giworklist, ref worklistisorigineel);
                DhDbLog.LogTrace("WG_GR_G_ZETWRDS_CLSZNDROPL", (DhDbLogSeverity)19, Sessie.ApplicatieSessieIdStr + gi.Id,
                                 "Zet Waarde voor ClusterNode " + node.GeefNodeIdStr() + " op " + Waarde
                                 + " genegeerd voor GI=" + gi.Id + " want Cluster heeft geen oplossing");
              } else if (!IsWaardeToegestaan(Waarde, mogelijkewaarden, node, false)) {
                throw new DhDbException("WG_GR_G_ZETWRDS_WRDMAGNITC", (DhDbLogSeverity)6, Sessie.ApplicatieSessieIdStr + gi.Id,
                                        "Zet Waarde voor ClusterNode " + node.GeefNodeIdStr() + " op " + Waarde
                                        + " mag niet in GI=" + gi.Id, (Exception)null);
              }
            }
          }
        }
      }

      // When no instance is left, the method returns with the out parameter still null.
      if (giworklist.Count == 0) {
        DhDbLog.LogTrace("WG_GR_G_ZETWRDS_NODELT", (DhDbLogSeverity)19, Sessie.ApplicatieSessieIdStr,
                         "Zet Waarde voor " + node.GeefNodeIdStr() + " op " + Waarde
                         + " zou niets wijzigen, geen verdere actie");
        return;
      }

      if (Sessie.IsActief) {
        List<WcGrGraphInstantieStatusData> undolist = null;
        ushort[] undoindex = null;
        if (Sessie.UndoBuffer != null) {
          undolist = new List<WcGrGraphInstantieStatusData>(16);
          undoindex = new ushort[Sessie.SessieSet.WijkInfo.AantalInstantiesInWijk];
        }
        List<WcGrSessie.WcGrSessieToestand> toestandlist = new List<WcGrSessie.WcGrSessieToestand>();
        PropageerDownToestandsInfo = new WcGrPropageerDownToestandsInfo(toestandlist, undolist, null, undoindex);
        eWcGrPropagatieModus modus;
        if (Forceer) {
          modus = eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde | eWcGrPropagatieModus.Forceer;
        } else {
          modus = eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde;
        }
        // The session's one-slot arrays carry the single node and value into PropageerDown. The
        // finally block clears them, with null and 255, even if propagation throws.
        Sessie.ExactEenElement[0] = node;
        Sessie.ExactEenWensWaarde[0] = Waarde;
        try {
          PropageerDown(Sessie.ExactEenElement, giworklist, Sessie.ExactEenWensWaarde, Sessie, modus, PropageerDownToestandsInfo);
        } finally {
          Sessie.ExactEenElement[0] = null;
          Sessie.ExactEenWensWaarde[0] = 255;
        }
        // Every remaining instance must end up holding the requested value, otherwise propagation
        // is reported as failed.
        foreach (int giid in giworklist) {
          WcGrGraphInstantie gi = Sessie.GraphInstanties[giid];
          byte nieuwewaarde = gi.ElementStatusRow[node.GraphElementId].GetWaarde(node.GraphNodeExtensie);
          if (nieuwewaarde != Waarde) {
            throw new DhDbException("WG_GR_G_ZETWRDS_WRDFAAL", (DhDbLogSeverity)6, Sessie.ApplicatieSessieIdStr + gi.Id,
                                    "Zet Waarde voor Node " + node.GeefNodeIdStr() + " op " + Waarde + " faalde in GI="
                                    + gi.Id + ", is nu waarde " + nieuwewaarde, (Exception)null);
          }
        }
      } else {
        // Without an active session, the value is written directly without propagation. Its
        // validity is then recorded as a status marking.
        foreach (int giid in giworklist) {
          WcGrGraphInstantie gi = Sessie.GraphInstanties[giid];
          sWcGrGraphInstantieElementStatus status = gi.ElementStatusRow[node.GraphElementId];
          status.ZetWaarde(Waarde, node.GraphNodeExtensie);
          bool isgeldig = true;
          bool nietsmag;
          uint mogelijkewaarden = GeefMogelijkeWaardenVanNode(node, status, out nietsmag);
          // When nothing is allowed, isgeldig stays true, so such instances are not marked
          // WaardeInvalid.
          if (!nietsmag) {
            isgeldig = IsWaardeToegestaan(Waarde, mogelijkewaarden, node, false);
          }
          if (isgeldig) {
            status.OnMarkeer((sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark)1);
          } else {
            status.Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
          }
          // The status was changed as a local copy, so it is stored back into the instance's row.
          gi.ElementStatusRow[node.GraphElementId] = status;
        }
      }
    }

    /// <summary>
    /// Removes the work-list entry at Indx by moving the last entry into its place, so order is not
    /// kept.
    /// </summary>
    private static void VerwijderEr1UitGraphInstantieIdWorkList(int Indx, List<int> GraphInstantieIdList,
                                                               ref List<int> GraphInstantieIdWorkList,
                                                               ref bool WorkListIsOrigineel) {
      // Copy on first removal: the caller's list is copied once, and later removals edit the copy.
      if (WorkListIsOrigineel) {
        GraphInstantieIdWorkList = new List<int>(GraphInstantieIdList);
        WorkListIsOrigineel = false;
      }
      int last = GraphInstantieIdWorkList.Count - 1;
      if (Indx != last) {
        GraphInstantieIdWorkList[Indx] = GraphInstantieIdWorkList[last];
      }
      GraphInstantieIdWorkList.RemoveAt(last);
    }

  }
}
