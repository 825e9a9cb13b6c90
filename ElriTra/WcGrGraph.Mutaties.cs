/*
 * Applies changes to a WcGrGraph: it derives its settings at construction, loads nodes and edges
 * in bulk from specification lists or a binary file, and removes nodes, changes nodes and adds
 * edges. Bulk loading runs in a fixed order. Nodes come first and fill a map from application node
 * id to graph id. Edges then resolve their end nodes through that map, and the resulting graph ids
 * are written back into the specification objects. Nodes and edges sit in ElementList and
 * EdgeList, whose freed slots are queued for reuse. When IsGecondenseerd holds, each mutation also
 * maintains clusters, deelgraphs, the topological sort chained through TopSort2Root/TopSort2Leaf
 * and the eval node caches. It then clears undo buffers and propagates downward through active
 * sessions, returning the changed session states or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorviNo;

namespace ElriTra
{
    public partial class WcGrGraph 
    {
        /// <summary>
        /// Stores the mutation frequency and then picks the settings object. The frequency enum's
        /// byte value is also the index into the per-frequency threshold arrays, so those arrays
        /// need an entry for each value that is used.
        /// </summary>
        private void ConstructorSub(eWcGrGraphMutatieFrequentieNaCondenseren GraphMutatieFrequentieNaCondenseren)
        {
            this.GraphMutatieFrequentieNaCondenseren = GraphMutatieFrequentieNaCondenseren;

            if (WcGrGraphSettings.GraphSettingsConfigFile.NEGEER_TUNING_VAN_APPLICATIELAAG)
            {
                DhDbLog.LogTrace("WG_GR_G_CTRSUB_CNFGFLPREV", DhDbLogSeverity.DhDbLogLevel_1, ApplicatieGraphIdStr, "Negeer settings van Applicatie, settings in ConfigFile prevaleren");
                // The graph takes the config-file settings instance itself. Changes made through
                // GraphSettings therefore show up in WcGrGraphSettings.GraphSettingsConfigFile
                // too.
                this.GraphSettings = WcGrGraphSettings.GraphSettingsConfigFile;
            }
            else
            {
                // A separate settings object is built from the application settings, and any
                // differences from the config file are logged.
                this.GraphSettings = new WcGrGraphSettings(WcGrGraphSettings.GraphSettingsVanApplicatie);
                GraphSettings.PrintVerschil(WcGrGraphSettings.GraphSettingsConfigFile, eWcGrTuningType.Graph, eWcGrTuningType.ConfigFile);
            }

            RuimteVoorElementenInInstanties = GraphSettings.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE + 2;
            RuimteVoorDeelGraphsInSessies = GraphSettings.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE;
            LOG_DETAILS_VAN_CACHING = GraphSettings.LOG_DETAILS_VAN_CACHING;
            // The absolute threshold is used as stored. The relative one is stored as a percentage
            // and becomes a fraction: 25 gives 0.25.
            GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0 = GraphSettings.GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0[(byte)GraphMutatieFrequentieNaCondenseren];
            GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0 = GraphSettings.GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0[(byte)GraphMutatieFrequentieNaCondenseren] / 100.0;
            // Two caps on CPU-heavy threads are taken, one from a number of processors to keep
            // free and one from a percentage. Example: 8 processors with 1 kept free gives 7; with
            // 30 percent kept free, 8*70/100 is 5 in integer division. The smaller cap, 5, wins.
            int MaxAantalThreadsVoorCPU1 = AANTAL_PROCESSOREN - GraphSettings.MIN_AANTAL_PROCESSOREN_VRIJ;
            int MaxAantalThreadsVoorCPU2 = (AANTAL_PROCESSOREN * (100 - GraphSettings.MIN_PERC_PROCESSOREN_VRIJ)) / 100;
            // Math.Max(1, …) keeps at least one thread when both caps reach zero or below, for
            // instance 1 processor with 1 kept free.
            MAX_AANTAL_THREADS_VOOR_CPU_VRETERS = Math.Max(1, Math.Min(MaxAantalThreadsVoorCPU1, MaxAantalThreadsVoorCPU2));
            DhDbLog.LogTrace("WG_GR_G_CTRSUB_NCPUNTHRD", DhDbLogSeverity.DhDbLogLevel_1, ApplicatieGraphIdStr, String.Format("#CPU={0}, max. #Thread={1}", AANTAL_PROCESSOREN, MAX_AANTAL_THREADS_VOOR_CPU_VRETERS));
                                
            EvalNodeWarmCacheBCommon = new WcGrNodeEvalWarmCacheBCommon(GraphSettings.WARMCACHE_FLUSHGRENS, this);
            
            NodeListMet1Node.Add(null);   
                            
            // The ring sentinel gets id -2 and no edge queues.
            RingSentinel = new WcGrGraphSentinelNode(-2);
            RingSentinel.QOmvatKindEdges = null;
            RingSentinel.QOmvatOuderEdges = null;
            // Its TopSort2Root and TopSort2Leaf point back to itself, so an empty ring is a closed
            // loop of one element.
            RingSentinel.TopSort2Root = RingSentinel;
            RingSentinel.TopSort2Leaf = RingSentinel;
        }
        
        /// <summary>
        /// Creates the graph-wide super root (id 0) and super leaf (id 1) and appends them to
        /// ElementList, root before leaf.
        /// </summary>
        private void MaakSentinelNodes()
        {
            SuperRoot = new WcGrGraphSentinelNode(0);
            SuperLeaf = new WcGrGraphSentinelNode(1);
            ElementList.Add(SuperRoot);
            ElementList.Add(SuperLeaf);
        }


        /// <summary>
        /// Loads a batch of specifications. Nodes must be handled before edges, because each edge
        /// resolves its end nodes through the map that the node pass fills.
        /// </summary>
        private void VerwerkNodeEnEdgeSpecs(List<WcGrNodeSpecificatie> NodeSpecs, List<WcGrEdgeSpecificatie> EdgeSpecs)
        {
            // With both lists empty, nothing is added, checked or written back.
            if (NodeSpecs.Count == 0 && EdgeSpecs.Count == 0) return;

            Dictionary<int, int> NodeAplicatieId2NodeGraphIdDHash = new Dictionary<int, int>(NodeSpecs.Count);
            HashSet<int> EdgeApplicatieIdHSet = new HashSet<int>();

            int[] SpecGraphNodeIdRow = new int[NodeSpecs.Count];
            int[] SpecGraphEdgeIdRow = new int[EdgeSpecs.Count];

            VerwerkNodeSpecs(NodeSpecs, NodeAplicatieId2NodeGraphIdDHash, SpecGraphNodeIdRow);
            VerwerkEdgeSpecs(EdgeSpecs, EdgeApplicatieIdHSet, SpecGraphEdgeIdRow, NodeAplicatieId2NodeGraphIdDHash);

            // The bulk check runs only when the per-mutation check flag is off. VoegToeEdge
            // already runs a check after each edge when the flag is set. A graph without nodes is
            // not checked.
            if (!mNaMutatiesConsistentieControleren & AantNodes != 0)
            {
                ControleerConsistentieGraph("Na bulk-constructor", true);
            }
            
            // Copies the new graph ids into the specification objects, position by position.
            VulInputSpecificatiesAan(NodeSpecs, EdgeSpecs, SpecGraphNodeIdRow, SpecGraphEdgeIdRow);
        }


        /// <summary>
        /// Adds the node specifications in list order. The graph id of each one goes into
        /// GraphNodeIdRow at the same index and into the map under its application node id.
        /// </summary>
        private void VerwerkNodeSpecs(List<WcGrNodeSpecificatie> NodeSpecs, Dictionary<int, int> NodeAplicatieId2NodeGraphIdDHash, int[] GraphNodeIdRow)
        {
            for (int SpecIx = 0; SpecIx < GraphNodeIdRow.Length; SpecIx++)
            {
                WcGrNodeSpecificatie NodeSpec = NodeSpecs[SpecIx];
                
                DhDbLog.LogAssert(NodeSpec != null, "WG_GR_G_VWNODSP_NODSPNL");
                DhDbLog.LogAssert(NodeSpec.ApplicNode != null, "WG_GR_G_VWNODSP_NODSPAPLNNL");
                
                int ApplicatieNodeId = NodeSpec.ApplicNode.ApplicatieNodeId;
                // Application node ids must be unique within the batch. If a duplicate gets past
                // the assertion, Dictionary.Add throws on the repeated key.
                DhDbLog.LogAssert(!NodeAplicatieId2NodeGraphIdDHash.ContainsKey(ApplicatieNodeId), "WG_GR_G_VWNODSP_NODAIDDBL");

                int GraphNodeId;
                VoegToeNode(NodeSpec.ApplicNode, out GraphNodeId);
                NodeAplicatieId2NodeGraphIdDHash.Add(ApplicatieNodeId, GraphNodeId);
                GraphNodeIdRow[SpecIx] = GraphNodeId;
            }
        }
        
        
        /// <summary>
        /// Adds the edge specifications in list order. Both end nodes are looked up only in the map
        /// of this batch, so an edge spec can refer only to nodes specified alongside it.
        /// </summary>
        private void VerwerkEdgeSpecs(List<WcGrEdgeSpecificatie> EdgeSpecs, HashSet<int> EdgeApplicatieIdHSet, int[] GraphEdgeIdRow, Dictionary<int, int> NodeAplicatieId2NodeGraphIdDHash)
        {
            for (int SpecIx = 0; SpecIx < GraphEdgeIdRow.Length; SpecIx++)
            {
                WcGrEdgeSpecificatie EdgeSpec = EdgeSpecs[SpecIx];
                DhDbLog.LogAssert(EdgeSpec != null, "WG_GR_G_VWEDGSP_EDGSPNL");

                int ApplicatieEdgeId = EdgeSpec.ApplicatieEdgeId;
                // Application edge ids must be unique within the batch; the set records each id
                // once its edge has been added.
                DhDbLog.LogAssert(!EdgeApplicatieIdHSet.Contains(ApplicatieEdgeId), "WG_GR_G_VWEDGSP_EDGAIDDBL");

                int OuderGraphNodeId;
                // The TryGetValue call sits inside the assertion's argument, so the lookup that
                // fills OuderGraphNodeId happens only because the assertion is called. The same
                // holds for the child lookup below. An id that is not found leaves 0 in the out
                // variable.
                DhDbLog.LogAssert(NodeAplicatieId2NodeGraphIdDHash.TryGetValue(EdgeSpec.OuderApplicatieNodeId, out OuderGraphNodeId), "WG_GR_G_VWEDGSP_EDGODRNXST");
                int KindGraphNodeId;
                DhDbLog.LogAssert(NodeAplicatieId2NodeGraphIdDHash.TryGetValue(EdgeSpec.KindApplicatieNodeId, out KindGraphNodeId), "WG_GR_G_VWEDGSP_EDGKNDNXST");

                int GraphEdgeId;
                // Goes through the public VoegToeEdge. Each edge therefore gets its flag
                // assertions, its duplicate check, its condensed-graph handling and, when the flag
                // is set, a consistency check.
                VoegToeEdge(ApplicatieEdgeId, OuderGraphNodeId, KindGraphNodeId, EdgeSpec.BuurManFlags, out GraphEdgeId);
                EdgeApplicatieIdHSet.Add(ApplicatieEdgeId);
                GraphEdgeIdRow[SpecIx] = GraphEdgeId;
            }
        }
        

        /// <summary>
        /// Loads the graph from a binary file. The file object first handles the input
        /// specifications, which fills its SpecGraphNodeIdRow and SpecGraphEdgeIdRow. The graph is
        /// then filled from the file data. Unlike the list path, this path always runs a
        /// consistency check.
        /// </summary>
        private void LeesEnVerwerkBinFile(String BinFileDir, String BinFileNaam, String VingerAfdruk, 
                                          List<WcGrNodeSpecificatie> NodeSpecs, List<WcGrEdgeSpecificatie> EdgeSpecs, out long AantBytesInFile)
        {
            WcGrGraphBinFileGraph BinFileGraph = BinReadBinFile(BinFileDir, BinFileNaam, VingerAfdruk, out AantBytesInFile);
            BinFileGraph.VerwerkInputSpecificaties(NodeSpecs, EdgeSpecs);
            VulGraphMetBinFileData(BinFileGraph);
            ControleerConsistentieGraph("Na lezen BinFile", true);
            // The id rows are read from the file object, so this step has to come after
            // VerwerkInputSpecificaties.
            VulInputSpecificatiesAan(NodeSpecs, EdgeSpecs, BinFileGraph.SpecGraphNodeIdRow, BinFileGraph.SpecGraphEdgeIdRow);
        }
    
        
        /// <summary>
        /// Copies graph ids by index. The row lengths bound the loops, so each row must be no
        /// longer than its list, and position i in a row must belong to position i in the list.
        /// </summary>
        internal static void VulInputSpecificatiesAan(List<WcGrNodeSpecificatie> NodeSpecs, List<WcGrEdgeSpecificatie> EdgeSpecs, int[] GraphNodeIdRow, int[] GraphEdgeIdRow) 
        {
            for (int SpecIx = 0; SpecIx < GraphNodeIdRow.Length; SpecIx++)
            {
                NodeSpecs[SpecIx].GraphNodeId = GraphNodeIdRow[SpecIx]; 
            }

            for (int SpecIx = 0; SpecIx < GraphEdgeIdRow.Length; SpecIx++)
            {
                EdgeSpecs[SpecIx].GraphEdgeId = GraphEdgeIdRow[SpecIx]; 
            }
        }


        /// <summary>
        /// Opens "&lt;dir&gt;/&lt;name&gt;.dat" and builds the file graph from it. Any failure,
        /// including a fingerprint or read error raised by the constructor, is wrapped in a
        /// DhDbException that names the directory and file.
        /// </summary>
        private WcGrGraphBinFileGraph BinReadBinFile(String BinFileDir, String BinFileNaam, String VingerAfdruk, out long AantBytesInFile)
        {
            FileStream LMp_GraphBinFileStream = null;
            BinaryReader LMp_GraphBinFileReader = null;

            try
            {
                // BinFilePad is set before the open, so it holds the attempted path even when
                // opening fails.
                BinFilePad = DhDbFiler.PathCombine(BinFileDir, BinFileNaam + ".dat");
                // The file is opened read-only with an 8192-byte buffer and a sequential-scan
                // hint. FileShare.Read lets other readers open it at the same time.
                LMp_GraphBinFileStream = new FileStream(BinFilePad, FileMode.Open, FileAccess.Read, FileShare.Read, (int)(8192), FileOptions.SequentialScan);
                LMp_GraphBinFileReader = new BinaryReader(LMp_GraphBinFileStream, System.Text.Encoding.UTF8);

                WcGrGraphBinFileGraph BinFileGraph = new WcGrGraphBinFileGraph(LMp_GraphBinFileReader, ApplicatieGraphIdStr, 
                                                                               VingerAfdruk, out AantBytesInFile);
                
                return BinFileGraph;
            }
            catch(Exception ex)
            {
                throw new DhDbException("WG_GR_G_BINRDBINFL_EXCEP", DhDbLogSeverity.DhDbLogLevel_40, ApplicatieGraphIdStr, 
                                        "Inlezen BinFile faalt: [" + BinFileDir + "][" + BinFileNaam + "]", ex);
            }
            finally 
            {
                // Reader and stream are closed on both the success and the failure path. Closing a
                // stream that the reader already closed has no further effect.
                if (LMp_GraphBinFileReader != null) LMp_GraphBinFileReader.Close();
                if (LMp_GraphBinFileStream != null) LMp_GraphBinFileStream.Close();
            }
        }
        
        
        /// <summary>
        /// Removes a node together with all its edges. It then repairs the cluster, deelgraph,
        /// topological sort and caches when the graph is condensed, and propagates downward from
        /// the affected nodes. It returns the changed session states, or null when nothing was
        /// propagated.
        /// </summary>
        private List<WcGrSessie.WcGrSessieToestand> VerwijderNodeIntern(int GraphNodeId)
        {
            WcGrGraphNode Node = GetNodeBijGraphNodeId(GraphNodeId);
            String NodeIdStr = Node.GeefNodeIdStr(true, true);
            DhDbLog.LogTrace("WG_GR_G_VERWNODEI_VERWNODE1", DhDbLogSeverity.DhDbLogLevel_2, ApplicatieGraphIdStr, "Verwijder Node start " + NodeIdStr);

            // These flags are taken before anything is changed, because the removal steps below
            // alter cluster membership and edges. A node counts as needing kind-edge handling only
            // when it is not a leaf.
            bool GecondenseerdBekend = IsGecondenseerd; 
            bool NodeZitInCluster = IsGecondenseerd && (Node.ZitInCluster != null); 
            bool NodeOmvatKindEdgesNodig = IsGecondenseerd && (!Node.IsLeaf); 
            bool NodeOmvatOuderEdgesNodig = IsGecondenseerd && (!Node.IsRoot); 
            bool NodeIsGatewayNodig = NodeOmvatOuderEdgesNodig; 

            // The node counts as molecular only if every edge removed below has type C. A node
            // without edges stays molecular.
            bool NodeIsMoleculair = true; 
            
            WcGrGraphCluster Cluster = null;
            bool ClusterIsSimpeleRing = false;

            List<WcGrGraphNode> ExNodesMetTopSortNrs = null; 
            
            // The cluster is cooled before its node slot is cleared. The slot is set to null
            // rather than removed, so the indexes of the other member nodes are unchanged.
            if (NodeZitInCluster)
            {
                Cluster = Node.ZitInCluster;
                ClusterIsSimpeleRing = Cluster.IsSimpeleRing; 
                DhDbLog.LogTrace("WG_GR_G_VERWNODEI_VERWCLNOD", DhDbLogSeverity.DhDbLogLevel_1, ApplicatieGraphIdStr, "Verwijder Node " + NodeIdStr + " uit Cluster " + Cluster.GeefClusterIdStr());
                ClusterAfkoelen(Cluster); 
                Cluster.BevatNodes[Node.IndexInCluster] = null;
                Node.ZitInCluster = null;
                Node.IndexInCluster = WcGrGraphNode.GEEN_INDEX_IN_CLUSTER;
            }

            // Removes the edges in QOmvatOuderEdges. The loop stops when it is back at the queue
            // head.
            DhDbQueueElement LMp_uitEdgeQElmt = Node.QOmvatOuderEdges.Next;
            WcGrGraphEdge LMp_uitEdge;
            while (!ReferenceEquals(LMp_uitEdgeQElmt, LMp_uitEdgeQElmt.QHead))
            {
                LMp_uitEdge = (WcGrGraphEdge)LMp_uitEdgeQElmt.Data;
                if (LMp_uitEdge.EdgeType != WcGrGraphEdge.eWcGrEdgeType.C) NodeIsMoleculair = false; 
                // Next is read before the edge is removed, since removing it unlinks the current
                // queue element.
                LMp_uitEdgeQElmt = LMp_uitEdgeQElmt.Next;
                VerwijderEdgeIntern(LMp_uitEdge, GecondenseerdBekend, false, NodeIsGatewayNodig); 
            }

            List<WcGrGraphNode> ModOudersNodes = null; 
            if (NodeOmvatKindEdgesNodig)
            {
                ModOudersNodes = new List<WcGrGraphNode>();
            }

            // Removes the edges in QOmvatKindEdges. For a condensed non-leaf node, the node at the
            // head of each edge's QHoortBijKindNode queue is collected as a parent whose cache and
            // propagation are handled later.
            DhDbQueueElement LMp_inEdgeQElmt = Node.QOmvatKindEdges.Next;
            while (!ReferenceEquals(LMp_inEdgeQElmt, LMp_inEdgeQElmt.QHead))
            {
                WcGrGraphEdge LMp_inEdge = (WcGrGraphEdge)LMp_inEdgeQElmt.Data;
                if (LMp_inEdge.EdgeType != WcGrGraphEdge.eWcGrEdgeType.C) NodeIsMoleculair = false; 
                if (NodeOmvatKindEdgesNodig)
                {
                    WcGrGraphNode OuderNode = (WcGrGraphNode)LMp_inEdge.QHoortBijKindNode.QHead.Data;
                    ModOudersNodes.Add(OuderNode);
                }
                
                LMp_inEdgeQElmt = LMp_inEdgeQElmt.Next;
                VerwijderEdgeIntern(LMp_inEdge, false, GecondenseerdBekend, false);
            }
            
            // Admin and instance removal come only after both edge loops, because the loops still
            // read the node's queues.
            VerwijderNodeUitAdmin(Node);
            VerwijderElementUitInstanties(Node.GraphElementId);

            
            // Keeps the topological sort and the deelgraphs in step with the removal.
            if (IsGecondenseerd) 
            {
                WcGrDeelGraph DeelGraph = Node.DeelGraph;
                WcGrGraphElement VanafElmtInTop2Sort;
                bool TopSortWordtVolledigOntdoet;
                if (NodeZitInCluster)
                {
                    bool TopSortInClErLinksMee;
                    // In ping-pong mode with a non-molecular node, renumbering starts at the
                    // root-side neighbour of the deelgraph's highest-numbered element, and the
                    // rebuild below runs. Otherwise it starts at the cluster's root-side
                    // neighbour.
                    if (DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_NODE && !NodeIsMoleculair)
                    {
                        TopSortWordtVolledigOntdoet = false; 
                        TopSortInClErLinksMee = true;
                        VanafElmtInTop2Sort = DeelGraph.ElmMetMaxTopSortNr.TopSort2Root; 
                    }
                    else 
                    {
                        // For a molecular node the rebuild step below is skipped.
                        TopSortWordtVolledigOntdoet = NodeIsMoleculair;
                        TopSortInClErLinksMee = false;
                        VanafElmtInTop2Sort = Cluster.TopSort2Root; 
                    }
                    
                    DeelGraph.Verbreed();

                    // The remaining cluster members are condensed again. The nodes that leave the
                    // cluster come back and are placed into a partial topological sort.
                    ExNodesMetTopSortNrs = HerCondenseerCluster(Cluster, ClusterIsSimpeleRing);
                    
                    MaakDeelTopologicalSortVoorExCluster(Cluster, ExNodesMetTopSortNrs, TopSortInClErLinksMee, true);
                    DeelGraph.Versmal();
                }
                else 
                {
                    TopSortWordtVolledigOntdoet = false;
                    if (DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_NODE)
                    {
                        VanafElmtInTop2Sort = Node.DeelGraph.ElmMetMaxTopSortNr.TopSort2Root; 
                    }
                    else 
                    {
                        VanafElmtInTop2Sort = Node.TopSort2Root; 
                    }

                    DeelGraph.Verbreed();
                    // Unlinks the node from the TopSort2Root/TopSort2Leaf chain by joining its two
                    // neighbours. As at the other relinking steps in this file, this happens
                    // between Verbreed and Versmal.
                    Node.TopSort2Root.TopSort2Leaf = Node.TopSort2Leaf;
                    Node.TopSort2Leaf.TopSort2Root = Node.TopSort2Root;
                    DeelGraph.Versmal();
                }

                // Lowers TopSortNr by one for the start element and for each element reached
                // through TopSort2Root until null, which closes the gap the removed node left in
                // the numbering.
                for (WcGrGraphElement LMp_elmt = VanafElmtInTop2Sort; LMp_elmt != null; LMp_elmt = LMp_elmt.TopSort2Root)
                {
                    LMp_elmt.TopSortNr -= 1;
                }

                // The deelgraph is split up again, either by the ping-pong method between its
                // extreme elements or while keeping the current sort.
                if (!TopSortWordtVolledigOntdoet) 
                {
                    if (DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_NODE)
                    {
                        MaakDeelGraphsEnToplogicalSortPingPongMethode(DeelGraph.ElmMetMaxTopSortNr.TopSort2Root, DeelGraph.ElmMetMinTopSortNr.TopSort2Leaf, true, DeelGraph);
                    }
                    else 
                    {
                        VersnipperDeelGraphMetBehoudVanToplogicalSort(DeelGraph); 
                    }
                }
                

                if (NodeOmvatKindEdgesNodig) 
                {
                    // The collected parents lost a child edge, so their eval node caches are
                    // adjusted.
                    RegelEvalNodeCacheVanNodeList(ModOudersNodes, ref EvalNodeKoudCacheWorstCaseLengte);
                }
            }
            
            Node = null; 
            


            // Undo buffers are cleared in every case, even when there are no active sessions.
            MaakAlleUndoBuffersInMijnSessiesLeeg();
            List<WcGrSessie.WcGrSessieToestand> ModSessies = null;
            if (AantalActieveSessies != 0)
            {
                bool MoetPropageren = true;
                List<WcGrGraphElement> StartElementen = null;

                // For a node that was in a cluster, propagation starts from the nodes that left
                // the cluster and then from the parents. For a non-leaf node outside a cluster, it
                // starts from the parents only. Otherwise nothing propagates and null is returned.
                if (NodeZitInCluster)
                {
                    StartElementen = new List<WcGrGraphElement>(ExNodesMetTopSortNrs.Count + ModOudersNodes.Count);
                    StartElementen.AddRange(ExNodesMetTopSortNrs); 
                }
                else if (NodeOmvatKindEdgesNodig)
                {
                    StartElementen = new List<WcGrGraphElement>(ModOudersNodes.Count);
                }
                else
                {
                    MoetPropageren = false;
                }

                if (MoetPropageren)
                {
                    StartElementen.AddRange(ModOudersNodes);
                    PropageerDownVanuitElementen(StartElementen, null, null, eWcGrPropagatieModus.Klassiek, null, out ModSessies);
                }
            }
            
            DhDbLog.LogTrace("WG_GR_G_VERWNODEI_VERWNODE2", DhDbLogSeverity.DhDbLogLevel_2, ApplicatieGraphIdStr, "Verwijder Node eind " + NodeIdStr);
            // When the per-mutation check flag is set, the graph is checked after the removal.
            if (mNaMutatiesConsistentieControleren) ControleerConsistentieGraph("Na Verwijder Node" , true);
            return ModSessies;
        }


        /// <summary>
        /// Frees the node's slot. The slot becomes null and its id is queued in ElementFreeList for
        /// reuse, after asserting that the slot really held this node.
        /// </summary>
        private void VerwijderNodeUitAdmin(WcGrGraphNode Node)
        {
            int GraphElementId = Node.GraphElementId;
            DhDbLog.LogAssert(ReferenceEquals(ElementList[GraphElementId] , Node), "WG_GR_G_VWNODUA_NODELOST");
            ElementList[GraphElementId] = null; 
            ElementFreeList.Enqueue(GraphElementId);
            this.AantNodes--;
        }


        /// <summary>
        /// Frees the edge's slot in the same way as for nodes, through EdgeFreeList.
        /// </summary>
        private void VerwijderEdgeUitAdmin(WcGrGraphEdge Edge)
        {
            int GraphEdgeId = Edge.GraphEdgeId;
            DhDbLog.LogAssert(ReferenceEquals(EdgeList[GraphEdgeId], Edge), "WG_GR_G_VWEDGUA_EDGELOST");
            EdgeList[GraphEdgeId] = null; 
            EdgeFreeList.Enqueue(GraphEdgeId);
            this.AantEdges--;
        }


        /// <summary>
        /// Appends the edge to KoppelEdgeList and stores its position in the edge. A
        /// KoppelEdgeIndex of -1 marks an edge that is not in the list.
        /// </summary>
        private void VoegToeKoppelEdgeAanAdmin(WcGrGraphEdge Edge)
        {
            DhDbLog.LogAssert(Edge.KoppelEdgeIndex == -1, "WG_GR_G_VTKEDGAA_KEDGEIDX");
            Edge.KoppelEdgeIndex = KoppelEdgeList.Count;
            KoppelEdgeList.Add(Edge);
        }


        /// <summary>
        /// Removes the edge in constant time by moving the last edge into its slot, so the list
        /// stays dense but its order is not kept. Example: removing A from [A,B,C] puts C at index
        /// 0, sets C.KoppelEdgeIndex to 0 and removes index 2, leaving [C,B].
        /// </summary>
        private void VerwijderKoppelEdgeUitAdmin(WcGrGraphEdge Edge)
        {
            int KoppelEdgeIndex = Edge.KoppelEdgeIndex;
            DhDbLog.LogAssert(ReferenceEquals(KoppelEdgeList[KoppelEdgeIndex], Edge), "WG_GR_G_VWKEDGUA_KEDGELOST");
            KoppelEdgeList[KoppelEdgeIndex] = null;
            Edge.KoppelEdgeIndex = -1;
            
            int KoppelEdgeAantal1 = KoppelEdgeList.Count - 1;

            // When the removed edge was already the last one, no move is needed and only the
            // trailing slot is dropped.
            if (KoppelEdgeIndex != KoppelEdgeAantal1)
            {
                WcGrGraphEdge LaatsteEdge = KoppelEdgeList[KoppelEdgeAantal1];
                KoppelEdgeList[KoppelEdgeIndex] = LaatsteEdge;
                KoppelEdgeList[KoppelEdgeAantal1] = null;
                LaatsteEdge.KoppelEdgeIndex = KoppelEdgeIndex;
            }

            KoppelEdgeList.RemoveAt(KoppelEdgeAantal1);
        }


        /// <summary>
        /// Wraps any failure of the change in a DhDbException that keeps the original exception as
        /// inner exception.
        /// </summary>
        public List<WcGrSessie.WcGrSessieToestand> WijzigNode(int GraphNodeId, iWcGrApplicatieNode NewApplicNode)
        {
            try
            {
                return WijzigNodeIntern(GraphNodeId, NewApplicNode);
            }
            catch (Exception ex)
            {
                throw new DhDbException("WG_GR_G_WYZNODE_EXCEP", DhDbLogSeverity.DhDbLogLevel_40, ApplicatieGraphIdStr, "Procedure WijzigNode faalt", ex);
            }
        }


        /// <summary>
        /// Replaces the application node of an existing node. The new application node must be of
        /// the same application node type. On a condensed graph, the affected caches are adjusted
        /// and the node's values in the sessions are reset and propagated.
        /// </summary>
        private List<WcGrSessie.WcGrSessieToestand> WijzigNodeIntern(int GraphNodeId, iWcGrApplicatieNode NewApplicNode)
        {
            CheckApplicatieNode(NewApplicNode);
            WcGrGraphNode Node = GetNodeBijGraphNodeId(GraphNodeId);

            String VoorafNodeTagStr = null;
            // The tag text is logged only when the tag changes. Otherwise the string stays null,
            // which concatenates as empty.
            if (Node.ApplicNode.ApplicatieNodeTag != NewApplicNode.ApplicatieNodeTag)
            {
                VoorafNodeTagStr = " met new tag [" + NewApplicNode.ApplicatieNodeTag + "]";
            }
            
            bool IdWordtGewijzigd = (Node.ApplicNode.ApplicatieNodeId != NewApplicNode.ApplicatieNodeId);
            String VoorafIdStr; 
            if (IdWordtGewijzigd)
            {
                VoorafIdStr = "wordt ";
            }
            else
            {
                VoorafIdStr = "blijft "; 
            }
            DhDbLog.LogTrace("WG_GR_G_WYZNODEI_WYZNOD", DhDbLogSeverity.DhDbLogLevel_2, ApplicatieGraphIdStr, "Wijzig Node " + Node.GeefNodeIdStr(true, true) + ", ApplNodeId " + VoorafIdStr + NewApplicNode.ApplicatieNodeId.ToString() + VoorafNodeTagStr);


            List<WcGrSessie.WcGrSessieToestand> ModSessieToestanden = null;
            DhDbLog.LogAssert((WcGrGraphNodeExtensie.BepaalApplicatieNodeType(NewApplicNode) == Node.GraphNodeExtensie.ApplicatieNodeType), "WG_GR_G_WYZNODEI_WYZAPNODTP");
            Node.ApplicNode = NewApplicNode;
            // The node's id header string is rebuilt only when the application node id changes.
            if (IdWordtGewijzigd) Node.BepaalNodeIdHeadStr();
            
            
            if (IsGecondenseerd)
            {   
                // For a leaf, only its own cache is adjusted. Otherwise the node and each of its
                // parents, found through its QOmvatKindEdges, are adjusted together.
                if (Node.IsLeaf)
                {
                    RegelEvalNodeCacheVanNode(Node, ref EvalNodeKoudCacheWorstCaseLengte); 
                }
                else
                {
                    List<WcGrGraphNode> ModOudersNodes = new List<WcGrGraphNode>(16);
                    ModOudersNodes.Add(Node);
                    
                    for (DhDbQueueElement LMp_inEdgeQElmt = Node.QOmvatKindEdges.Next; !ReferenceEquals(LMp_inEdgeQElmt, LMp_inEdgeQElmt.QHead); LMp_inEdgeQElmt = LMp_inEdgeQElmt.Next)
                    {
                        WcGrGraphEdge inEdge = (WcGrGraphEdge)LMp_inEdgeQElmt.Data;
                        WcGrGraphNode OuderNode = (WcGrGraphNode)inEdge.QHoortBijKindNode.QHead.Data;
                        ModOudersNodes.Add(OuderNode);
                    }
 
                    RegelEvalNodeCacheVanNodeList(ModOudersNodes, ref EvalNodeKoudCacheWorstCaseLengte);
                }
                
                
                if (AantalSessies != 0)
                {
                    // Walks every instance index of each session set's wijk and every session in
                    // the set. Any existing session counts here; active sessions matter only for
                    // the propagation below.
                    foreach (WcGrSessieSet SessieSet in this.SessieSetList)
                    {
                        WcGrWijkInfo WijkInfo = SessieSet.WijkInfo;
                        for (int GraphWijkInstantieIx = 0; GraphWijkInstantieIx < WijkInfo.AantalInstantiesInWijk; GraphWijkInstantieIx++)
                        {
                            foreach (WcGrSessie Sessie in SessieSet.SessieList)
                            {
                                sWcGrGraphInstantieElementStatus ElementStatus = Sessie.GraphInstanties[GraphWijkInstantieIx].ElementStatusRow[Node.GraphElementId];
                                ElementStatus.WisWaarde(Node.GraphNodeExtensie);
                                // The node's value is wiped in every instance of every session. Its
                                // WaardeInvalid mark is cleared when its possible values are
                                // undefined, and set otherwise.
                                if (ElementStatus.MogelijkeWaardenIsUndefined(Node.GraphNodeExtensie))
                                {
                                    ElementStatus.OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid); 
                                }
                                else 
                                {
                                    ElementStatus.Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid); 
                                }
                                // The changed status is stored back into the row. If the status
                                // type is a value type, the changes to the local copy would
                                // otherwise not reach the row.
                                Sessie.GraphInstanties[GraphWijkInstantieIx].ElementStatusRow[Node.GraphElementId] = ElementStatus;
                            }
                        }
                    }
                    
                    // Undo buffers are cleared here only when sessions exist. On an uncondensed
                    // graph, only the application node is replaced.
                    MaakAlleUndoBuffersInMijnSessiesLeeg();
                    
                    if (AantalActieveSessies != 0)
                    {
                        PropageerDownVanuitNode(Node, out ModSessieToestanden);
                    }
                }
            }

            if (mNaMutatiesConsistentieControleren) ControleerConsistentieGraph("Na Wijzig Node" , true);
            return ModSessieToestanden;
        }


        public List<WcGrSessie.WcGrSessieToestand> VoegToeEdge(int ApplicatieEdgeId, int OuderGraphNodeId, int KindGraphNodeId, out int GraphEdgeId)
        {
            return VoegToeEdge(ApplicatieEdgeId, OuderGraphNodeId, KindGraphNodeId, WcGrBuurRelatie.eWcGrBuurManFlags.Eigen, out GraphEdgeId);
        }


        /// <summary>
        /// Adds an edge from the parent node to the child node. On a condensed graph it keeps
        /// clusters and the topological sort consistent, adjusts the child's cache and propagates
        /// downward from the child. On an uncondensed graph it creates a plain N_N edge with no
        /// session work and returns null.
        /// </summary>
        public List<WcGrSessie.WcGrSessieToestand> VoegToeEdge(int ApplicatieEdgeId, int OuderGraphNodeId, int KindGraphNodeId, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags, out int GraphEdgeId)
        {
            try
            {
                // The neighbour flags must not be empty and must use only bits inside
                // BUURMANFLAGS_MASKER.
                DhDbLog.LogAssert((byte)BuurManFlags != 0, "WG_GR_G_VOTOEDGE_NOBURMAN");
                DhDbLog.LogAssert((BuurManFlags & WcGrBuurRelatie.BUURMANFLAGS_MASKER) == BuurManFlags, "WG_GR_G_VOTOEDGE_XTRABITS");

                List<WcGrSessie.WcGrSessieToestand> ModSessieToestanden = null;
                WcGrGraphNode OuderNode;
                WcGrGraphNode KindNode;
                BepaalNodesVoorEdge(OuderGraphNodeId, KindGraphNodeId, out OuderNode, out KindNode);
                
                WcGrGraphEdge NieuweEdge;
                String NieuweEdgeIdStr = WcGrGraphEdge.GeefEdgeInWordingIdStr(ApplicatieEdgeId, OuderNode, KindNode, true);
                String BuurManFlagsStr = null;
                if (BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen)
                {
                    BuurManFlagsStr = ", buur=" + BuurManFlags.ToString();
                }
                DhDbLog.LogTrace("WG_GR_G_VOTOEDGE_VOTOEDGE1", DhDbLogSeverity.DhDbLogLevel_2, ApplicatieGraphIdStr, "VoegToe Edge start " + NieuweEdgeIdStr + BuurManFlagsStr);

                // This rejects the edge before any change when the parent and child are already
                // joined.
                ControleerEdgeBestaatNogNiet(OuderNode, KindNode);

                // Nodes in the same deelgraph may form a cluster. Nodes in different deelgraphs
                // are handled by the cross-deelgraph path.
                if (IsGecondenseerd)
                {
                    if (ReferenceEquals(KindNode.DeelGraph, OuderNode.DeelGraph))
                    {
                        NieuweEdge = VoegToeEdgeBinnen1DeelGraph(ApplicatieEdgeId, OuderNode, KindNode, BuurManFlags, NieuweEdgeIdStr);
                    }
                    else
                    {
                        NieuweEdge = VoegToeEdgeOver2DeelGraphs(ApplicatieEdgeId, OuderNode, KindNode, BuurManFlags); 
                    }
                    
                    RegelEvalNodeCacheVanNode(KindNode, ref EvalNodeKoudCacheWorstCaseLengte);   
                    MaakAlleUndoBuffersInMijnSessiesLeeg();
                    
                    if (AantalActieveSessies != 0)
                    {
                        PropageerDownVanuitNode(KindNode, out ModSessieToestanden);
                    }
                }
                else 
                {
                    NieuweEdge = MaakNieuweEdgeBasic(OuderNode, KindNode, WcGrGraphEdge.eWcGrEdgeType.N_N, ApplicatieEdgeId, BuurManFlags);
                }

                GraphEdgeId = NieuweEdge.GraphEdgeId;
                DhDbLog.LogTrace("WG_GR_G_VOTOEDGE_VOTOEDGE2", DhDbLogSeverity.DhDbLogLevel_2, ApplicatieGraphIdStr, "VoegToe Edge eind " + NieuweEdge.GeefEdgeIdStr(true, true, true) + BuurManFlagsStr);

                if (mNaMutatiesConsistentieControleren) 
                {
                    ControleerConsistentieGraph("Na VoegToe Edge", true);
                }
         
                return ModSessieToestanden;
            }
            catch (Exception ex)
            {
                throw new DhDbException("WG_GR_G_VOTOEDGE_EXCEP", DhDbLogSeverity.DhDbLogLevel_40, ApplicatieGraphIdStr, "Procedure VoegToeEdge faalt", ex);
            }
        }


        /// <summary>
        /// Adds an edge between two nodes of the same deelgraph. GeefClusterEnElement gives each
        /// node's cluster and the element that stands for it in the topological sort.
        /// </summary>
        private WcGrGraphEdge VoegToeEdgeBinnen1DeelGraph(int ApplicatieEdgeId, WcGrGraphNode OuderNode, WcGrGraphNode KindNode, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags, String VoorafEdgeIdStr)
        {
            WcGrGraphEdge NieuweEdge; 
            WcGrGraphCluster OuderCluster, KindCluster;
            WcGrGraphElement OEMinMax; 
            WcGrGraphElement KEMinMax; 
            OuderNode.GeefClusterEnElement(out OuderCluster, out OEMinMax); 
            KindNode.GeefClusterEnElement(out KindCluster, out KEMinMax); 
            // Any flag value other than Eigen makes a pseudo edge. Such an edge may not end up
            // inside a cluster.
            bool NieuweEdgeIsPseudo = (BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);

            // Both nodes are in the same cluster: the cluster is cooled, the edge is added inside
            // it, and the cluster is warmed again from its first node.
            if (OuderCluster != null && ReferenceEquals(OuderCluster, KindCluster))
            {
                if (NieuweEdgeIsPseudo) throw new DhDbException("WG_GR_G_VOTOEDGE_KPLEDINCLS1", DhDbLogSeverity.DhDbLogLevel_40, ApplicatieGraphIdStr, 
                                                                "Nieuwe Koppel-Edge " + VoorafEdgeIdStr + " zou binnen bestaand Cluster " + OuderCluster.GeefClusterIdStr() + " zitten");
                
                ClusterAfkoelen(OuderCluster);  
                NieuweEdge = MaakNieuweEdgeBinnenCluster(OuderNode, KindNode, ApplicatieEdgeId, OuderCluster);
                ClusterOpwarmen(OuderCluster, OuderCluster.BevatNodes[0]); 
            }
            else 
            {
                WcGrDeelGraph DeelGraph = KEMinMax.DeelGraph; 
                // The new edge breaks the current sort when the parent's element has a lower
                // TopSortNr than the child's. Example: parent element 3 and child element 5 gives
                // true.
                bool LinkerkantVerworpenVerplaatsen = (OEMinMax.TopSortNr < KEMinMax.TopSortNr);

                // When the parent element is a root or the child element is a leaf, the edge is
                // built on the path that creates no cluster.
                if (OEMinMax.IsRoot || KEMinMax.IsLeaf) 
                {
                    NieuweEdge = MaakNieuweEdgeWaarbijGeenClusterOntstaat(OEMinMax, OuderNode, KEMinMax, KindNode, ApplicatieEdgeId, BuurManFlags);
                    // If the order is broken, one element is moved: the child element toward the
                    // leaf side when it is a leaf, otherwise the parent element toward the root
                    // side.
                    if (LinkerkantVerworpenVerplaatsen)
                    {
                        DeelGraph.Verbreed(); 
                        if (KEMinMax.IsLeaf) VerplaatsElementRichtingLeafInTopSort(KEMinMax, OEMinMax); 
                        else VerplaatsElementRichtingRootInTopSort(OEMinMax, KEMinMax);                                 
                        DeelGraph.Versmal();
                    }
                }
                else 
                {
                    List<WcGrGraphElement> ExNodesMetTopSortNrs = null; 
                    bool NieuwClusterGegenereerd;
                    int TopSortPositieVanKantO1 = -1;
                    // The search for a new cluster runs only when the order is broken. With the
                    // order intact, no cluster is formed.
                    if (LinkerkantVerworpenVerplaatsen)
                    {
                        if (DOE_CODE_VERSIE_2_BIJ_VOEGTOE_EDGE)
                        {
                            NieuwClusterGegenereerd = BepaalOfLaagNazaatIsVanHoog_V2(KEMinMax, OEMinMax, out ExNodesMetTopSortNrs, out TopSortPositieVanKantO1);
                        }
                        else 
                        {
                            NieuwClusterGegenereerd = BepaalOfDoelNazaatIsVanBron(KEMinMax, OEMinMax, out ExNodesMetTopSortNrs);
                        }
                    }
                    else
                    {
                        NieuwClusterGegenereerd = false; 
                    }

                    WcGrGraphCluster NieuwCluster;
                    if (NieuwClusterGegenereerd)
                    {
                        DhDbLog.LogTrace("WG_GR_G_VOTOEDGE_VOTOCLEDG", DhDbLogSeverity.DhDbLogLevel_1, ApplicatieGraphIdStr, "VoegToe Edge " + VoorafEdgeIdStr + " genereert Cluster");
                        // Cluster preconditions are checked before the sort is touched. With a
                        // pseudo edge, the check covers the nodes that would join the new cluster.
                        CheckClusterRandvoorwaardenVoorNieuweEdge(ApplicatieEdgeId, OuderNode, KindNode, NieuweEdgeIsPseudo, ExNodesMetTopSortNrs);
                        
                        DeelGraph.Verbreed(); 
                        if (DOE_CODE_VERSIE_2_BIJ_VOEGTOE_EDGE)
                        {
                            NieuwCluster = MaakOmvattendClusterAan_V2(KEMinMax, OEMinMax, ExNodesMetTopSortNrs);
                        }
                        else 
                        {
                            NieuwCluster = MaakOmvattendClusterAan(KEMinMax, OEMinMax, ExNodesMetTopSortNrs);
                        }
                        DeelGraph.Versmal();
                        
                        NieuweEdge = MaakNieuweEdgeBinnenCluster(OuderNode, KindNode, ApplicatieEdgeId, NieuwCluster);
                        ClusterOpwarmen(NieuwCluster, NieuwCluster.BevatNodes[0]); 
                    }
                    else 
                    {
                        NieuwCluster = null;
                        NieuweEdge = MaakNieuweEdgeWaarbijGeenClusterOntstaat(OEMinMax, OuderNode, KEMinMax, KindNode, ApplicatieEdgeId, BuurManFlags);
                    }
                    
                    // After the edge is in place, the middle part of the sort between the two
                    // elements is reordered and its marks are cleared, using the cluster when one
                    // was made.
                    if (LinkerkantVerworpenVerplaatsen) 
                    {
                        DeelGraph.Verbreed();
                        if (DOE_CODE_VERSIE_2_BIJ_VOEGTOE_EDGE)
                        {
                            HersorteerMiddenstukVanTopologicalSortEnOnmarkeer_V2(KEMinMax, OEMinMax, NieuwCluster, TopSortPositieVanKantO1);
                        }
                        else
                        {
                            HersorteerMiddenstukVanTopologicalSortEnOnmarkeer(OEMinMax, KEMinMax, NieuwCluster);
                        }
                        DeelGraph.Versmal();
                    }

                }
            }
     
            return NieuweEdge;
        }
    }
}
