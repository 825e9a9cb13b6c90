/*
 * Loads a graph from a binary file and then checks it against the node and edge specifications the
 * application passes in. The constructor reads the file in one fixed order: header, counts and
 * highest indexes, array allocation, sentinels, nodes, clusters, edges and sub-graphs. It then
 * builds free lists from the empty array slots. After construction, VerwerkInputSpecificaties must
 * be called to link each BinFile node to its specification and to check that types, tags, counts
 * and edge endpoints agree. The parallel arrays SpecGraphNodeIdRow and SpecGraphEdgeIdRow carry
 * the matches from the node phase to the edge phase, so nodes must be processed before edges.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;


namespace ElriTra
{
    internal class WcGrGraphBinFileGraph
    {
        /// <summary>
        /// Read buffer size in bytes: 8 * 1024 = 8192.
        /// </summary>
        internal const int BINFILE_BUFFERSIZE = 8 * 1024;

        /// <summary>
        /// The stored byte is cast straight to this enum, so any byte other than 1 reads as not
        /// Valid and is rejected in BinReadMetaInfo.
        /// </summary>
        internal enum eWcGrGraphBinFileValiditeit : byte
        {
            Invalid = 0,
            Valid = 1
        };

        /// <summary>
        /// The underlying type is uint so the four bytes from BinR.ReadUInt32 can be cast to it
        /// directly.
        /// </summary>
        internal enum eWcGrGraphBinFileVersie : uint
        {
            Geen = 0,
            V001 = 1
        };

        internal const string BINFILE_FILENAAM_EXTENSIE = ".dat";
        /// <summary>
        /// Byte offset of the validity marker; BinReadMetaInfo asserts the stream sits here before
        /// reading.
        /// </summary>
        internal const long BINFILE_POSITIE_VALIDITEIT = 0;

        /// <summary>
        /// Only a lower bound is enforced, so a file with a version above this passes the version
        /// check.
        /// </summary>
        internal const eWcGrGraphBinFileVersie LAAGSTE_LEESBARE_BINFILE_VERSIE = eWcGrGraphBinFileVersie.V001;
        internal const eWcGrGraphBinFileVersie CURRENT_BINFILE_VERSIE = eWcGrGraphBinFileVersie.V001;

        // Attribuuten voor gelezen BinFileGraph
        internal string ApplicatieGraphIdStr;
        /// <summary>
        /// The fields from here down are filled from the file; ApplicatieGraphIdStr comes from the
        /// caller and labels every exception.
        /// </summary>
        internal eWcGrGraphBinFileVersie BinFileVersie;
        internal string BinFileVingerAfdruk;
        internal string BinFileApplicatieGraphIdStr;
        internal string BinFileApplicatieGraphTag;

        /// <summary>
        /// Held as read, with no checks in this class.
        /// </summary>
        internal byte MaxTypologie;
        internal int EvalNodeKoudCacheWorstCaseLengte;

        /// <summary>
        /// Counts of stored items; each read loop runs exactly this many times.
        /// </summary>
        internal int AantNodes;
        internal int AantClusters;
        internal int AantEdges;
        internal int AantalKoppelEdges;
        internal int AantDeelGraphs;

        /// <summary>
        /// Highest used index per kind; each array gets this value plus one slots, so a count below
        /// it leaves null gaps that become free-list entries.
        /// </summary>
        internal int HoogsteElementIndex;
        internal int HoogsteClusterIndex;
        internal int HoogsteEdgeIndex;
        internal int HoogsteDeelGraphIndex;

        /// <summary>
        /// Fixed at element id 0 (SuperRoot) and id 1 (SuperLeaf); BinReadSentinelNodes asserts
        /// this.
        /// </summary>
        internal WcGrGraphBinFileSentinelNode SuperRoot;
        internal WcGrGraphBinFileSentinelNode SuperLeaf;
        /// <summary>
        /// Indexed by GraphElementId, and shared by sentinels, nodes and clusters, so one id can
        /// hold only one of them.
        /// </summary>
        internal WcGrGraphBinFileElement[] ElementRow;
        internal WcGrGraphBinFileCluster[] ClusterRow;
        internal WcGrGraphBinFileEdge[] EdgeRow;
        /// <summary>
        /// Dense array indexed by KoppelEdgeIndex and sized by AantalKoppelEdges, unlike the other
        /// rows.
        /// </summary>
        internal WcGrGraphBinFileEdge[] KoppelEdgeRow;
        internal WcGrGraphBinFileDeelGraph[] DeelGraphRow;

        /// <summary>
        /// Unused slot indexes in ascending order, filled once by VulFreeLists at the end of
        /// construction.
        /// </summary>
        internal Queue<int> ElementFreeList = new Queue<int>();
        internal Queue<int> ClusterFreeList = new Queue<int>();
        internal Queue<int> EdgeFreeList = new Queue<int>();
        internal Queue<int> DeelGraphFreeList = new Queue<int>();

        /// <summary>
        /// Counted while the edges are read; DoeBasisChecks compares it with the number of edge
        /// specifications.
        /// </summary>
        internal int AantNietSentinelEdges;

        /// <summary>
        /// Maps ApplicatieNodeId to its index in the NodeSpecs list; built in
        /// VulNodeHashEnInitNodeParallelArray.
        /// </summary>
        private Dictionary<int, int> SpecNodeAplicatieId2NodeSpecsIndexDHash;
        private Dictionary<int, int> SpecEdgeAplicatieId2EdgeSpecsIndexDHash;

        /// <summary>
        /// Parallel to NodeSpecs: the matched BinFile GraphElementId, or -1 while no BinFile node
        /// has claimed that spec entry.
        /// </summary>
        internal int[] SpecGraphNodeIdRow;

        /// <summary>
        /// Parallel to EdgeSpecs: the matched BinFile GraphEdgeId, or -1 while unmatched.
        /// </summary>
        internal int[] SpecGraphEdgeIdRow;

        /// <summary>
        /// AantBytesInFile receives the stream position after the last sub-graph, before the free
        /// lists are built. Any exception during the read is wrapped in a DhDbException with the
        /// current stream position, which helps locate where the data stopped making sense.
        /// </summary>
        internal WcGrGraphBinFileGraph( BinaryReader BinR, string ApplicatieGraphIdStr, string VereisteVingerAfdruk, 
                                        out long AantBytesInFile )
        {
            this.ApplicatieGraphIdStr = ApplicatieGraphIdStr;

            // The reader must start at the validity byte, offset 0.
            Debug.Assert( BinR.BaseStream.Position == 0 );
            try
            {
                // Order matters: each step reads the bytes that follow the previous one, and
                // AlloceerHoofdDataStructuren needs the highest indexes that are read just before
                // it.
                BinReadMetaInfo( BinR, VereisteVingerAfdruk );
                BinReadOverigeDingetjes( BinR );
                BinReadAantallenEnHoogsteIndexen( BinR );
                AlloceerHoofdDataStructuren();
                BinReadSentinelNodes( BinR );
                BinReadNodes( BinR );
                BinReadClusters( BinR );
                BinReadEdges( BinR );
                BinReadDeelGraphs( BinR );
                AantBytesInFile = BinR.BaseStream.Position;
                // Must run after every row is filled, because free slots are found as null
                // entries.
                VulFreeLists();
            }
            catch( Exception Ex )
            {
                // typisch: Id & tag staan aan het begin, dus als lees begint, dan weten we wg:
                throw new DhDbException( "WG_GBC_G_CTR_EXCEP", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr, 
                                             string.Format( "Inlezen data van BinFile faalt, pos=[{0}]", BinR?.BaseStream?.Position ),
                                             Ex );
            }
        }

        /// <summary>
        /// Each check builds on the one before. The counts are checked first, then the ApplicatieId
        /// lookups are built, then nodes are matched; edges come last because CheckEdgeOuderOfKind
        /// reads the graph node ids recorded during node matching.
        /// </summary>
        internal void VerwerkInputSpecificaties( List<WcGrGraph.WcGrNodeSpecificatie> NodeSpecs, List<WcGrGraph.WcGrEdgeSpecificatie> EdgeSpecs )
        {
            DoeBasisChecks( NodeSpecs, EdgeSpecs );
            VulNodeHashEnInitNodeParallelArray( NodeSpecs );
            VulEdgeHashEnInitEdgeParallelArray( EdgeSpecs );

            VerwerkNodeInputSpecs( NodeSpecs );
            VerwerkEdgeInputSpecs( EdgeSpecs );
        }

        /// <summary>
        /// Equal counts, together with the lookup failure and duplicate detection in the match
        /// methods, make the match one-to-one. For example, 3 BinFile nodes and 3 spec nodes, each
        /// BinFile id found once, fill all 3 spec slots. The edge specification list may be empty;
        /// the node list may not.
        /// </summary>
        private void DoeBasisChecks( List<WcGrGraph.WcGrNodeSpecificatie> NodeSpecs, List<WcGrGraph.WcGrEdgeSpecificatie> EdgeSpecs )
        {
            DhDbLog.LogAssert( NodeSpecs != null, "WG_GBC_G_DOBSSCH_NODSPSNL" );
            DhDbLog.LogAssert( NodeSpecs.Count != 0, "WG_GBC_G_DOBSSCH_NODSPSLG" );
            DhDbLog.LogAssert( EdgeSpecs != null, "WG_GBC_G_DOBSSCH_EDGSPSNL" );

            if( AantNodes != NodeSpecs.Count )
                throw new DhDbException( "WG_GBC_G_DOBSSCH_NNODES", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"BinFile heeft {AantNodes} Nodes, specificatie heeft {NodeSpecs.Count} Nodes" );

            // Sentinel edges are excluded because they have no counterpart in the specification.
            if( AantNietSentinelEdges != EdgeSpecs.Count )
                throw new DhDbException( "WG_GBC_G_DOBSSCH_NEDGES", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"BinFile heeft {AantNietSentinelEdges} NietSentinel-Edges, specificatie heeft {EdgeSpecs.Count} Edges" );
        }

        /// <summary>
        /// Builds the id lookup and resets every parallel slot to -1 in one pass. A repeated
        /// ApplicatieNodeId in the specification is caught by the assert before Add.
        /// </summary>
        private void VulNodeHashEnInitNodeParallelArray( List<WcGrGraph.WcGrNodeSpecificatie> NodeSpecs )
        {
            SpecNodeAplicatieId2NodeSpecsIndexDHash = new Dictionary<int, int>( NodeSpecs.Count );
            SpecGraphNodeIdRow = new int[NodeSpecs.Count];
            for( var i = 0; i < SpecGraphNodeIdRow.Length; i++ )
            {
                SpecGraphNodeIdRow[i] = -1;
                var NodeSpec = NodeSpecs[i];
                DhDbLog.LogAssert( NodeSpec != null, "WG_GBC_G_VNHEINPA_NODSPNL" );
                DhDbLog.LogAssert( NodeSpec.ApplicNode != null, "WG_GBC_G_VNHEINPA_NODSPAPLNNL" );
                var AplId = NodeSpec.ApplicNode.ApplicatieNodeId;
                DhDbLog.LogAssert( !SpecNodeAplicatieId2NodeSpecsIndexDHash.ContainsKey( AplId ), "WG_GBC_G_VWINPSPECS_NODSPAIDDBL" );
                SpecNodeAplicatieId2NodeSpecsIndexDHash.Add( AplId, i );
            }
        }

        /// <summary>
        /// Works like the node version. Edge specs carry ApplicatieEdgeId directly, so there is no
        /// nested application object to assert on.
        /// </summary>
        private void VulEdgeHashEnInitEdgeParallelArray( List<WcGrGraph.WcGrEdgeSpecificatie> EdgeSpecs )
        {
            SpecEdgeAplicatieId2EdgeSpecsIndexDHash = new Dictionary<int, int>( EdgeSpecs.Count );
            SpecGraphEdgeIdRow = new int[EdgeSpecs.Count];
            for( var i = 0; i < SpecGraphEdgeIdRow.Length; i++ )
            {
                SpecGraphEdgeIdRow[i] = -1;
                var EdgeSpec = EdgeSpecs[i];
                DhDbLog.LogAssert( EdgeSpec != null, "WG_GBC_G_VEHEIEPA_EDGSPNL" );
                var AplId = EdgeSpec.ApplicatieEdgeId;
                DhDbLog.LogAssert( !SpecEdgeAplicatieId2EdgeSpecsIndexDHash.ContainsKey( AplId ), "WG_GBC_G_VEHEIEPA_EDGSPAIDDBL" );
                SpecEdgeAplicatieId2EdgeSpecsIndexDHash.Add( AplId, i );
            }
        }

        /// <summary>
        /// Walks the whole ElementRow. Null slots, and entries that are not WcGrGraphBinFileNode,
        /// fail the pattern test and are skipped.
        /// </summary>
        private void VerwerkNodeInputSpecs( List<WcGrGraph.WcGrNodeSpecificatie> NodeSpecs )
        {
            for( var i = 0; i < ElementRow.Length; i++ )
            {
                if( ElementRow[i] is WcGrGraphBinFileNode BinNode )
                {
                    var AplId = BinNode.ApplicatieNodeData.ApplicatieNodeId;
                    var SpecNode = MatchBinFileNodeNaarSpecNode( NodeSpecs, AplId, BinNode );
                    CheckSpecAplNodeVersusBinFileAplNode( AplId, SpecNode, BinNode );
                }
            }
        }

        /// <summary>
        /// Finds the spec entry by id, fails if the id is unknown, and fails if an earlier BinFile
        /// node already claimed that entry. For example, two BinFile nodes with ApplicatieNodeId
        /// 42: the first writes its GraphElementId into the slot, and the second finds the slot no
        /// longer -1 and throws. It also attaches the spec's application node to the BinFile node.
        /// </summary>
        private WcGrGraph.WcGrNodeSpecificatie MatchBinFileNodeNaarSpecNode( List<WcGrGraph.WcGrNodeSpecificatie> NodeSpecs, int BinFileAplId, WcGrGraphBinFileNode BinFileNode )
        {
            var NodeSpecsIndex = -1;
            if( !SpecNodeAplicatieId2NodeSpecsIndexDHash.TryGetValue( BinFileAplId, out NodeSpecsIndex ) )
                throw new DhDbException( "WG_GBC_G_MTBFNNSN_NODAPLIDNXST", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieNodeId {BinFileAplId} in BinFile bestaat niet in de specificatie" );
            // The -1 sentinel works because BinReadNodes asserts that node ids are not negative.
            if( SpecGraphNodeIdRow[NodeSpecsIndex] != -1 )
                throw new DhDbException( "WG_GBC_G_MTBFNNSN_BFNODAPLIDDBL", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieNodeId {BinFileAplId} bestaat in BinFile meermaals" );
            SpecGraphNodeIdRow[NodeSpecsIndex] = BinFileNode.GraphElementId;

            var ApplNodeSpec = NodeSpecs[NodeSpecsIndex];
            DhDbLog.LogAssert( ApplNodeSpec.ApplicNode.ApplicatieNodeId == BinFileAplId, "WG_GBC_G_MTBFNNSN_NODAPLIDEQ" );
            BinFileNode.ApplicNode = ApplNodeSpec.ApplicNode;
            return ApplNodeSpec;
        }

        /// <summary>
        /// The tag is compared first. The type switch then casts the spec object with as; a spec of
        /// a different type becomes null, and the type-specific check reports that.
        /// </summary>
        private void CheckSpecAplNodeVersusBinFileAplNode( int BinFileAplId, WcGrGraph.WcGrNodeSpecificatie SpecNode, WcGrGraphBinFileNode BinFileNode )
        {
            if( SpecNode.ApplicNode.ApplicatieNodeTag != BinFileNode.ApplicatieNodeData.ApplicatieNodeTag )
                throw new DhDbException( "WG_GBC_G_CHSANVBFAN_NODTAGSNEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieNode {BinFileAplId} heeft tag [{SpecNode.ApplicNode.ApplicatieNodeTag}] in specificatie " +
                                             $"en tag [{ BinFileNode.ApplicatieNodeData.ApplicatieNodeTag}] in BinFile");

            switch( BinFileNode.ApplicatieNodeType )
            {
                case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.KN:
                    var SpecKeuzeNode = SpecNode.ApplicNode as WcGrKeuzeNode;
                    var BinKeuzeNode = BinFileNode.ApplicatieNodeData as WcGrGraphBinFileNode.WcGrGraphBinFileKeuzeNode;
                    CheckSpecKeuzeNodeVersusBinFileKeuzeNode( BinFileAplId, SpecKeuzeNode, BinKeuzeNode );
                    break;
                case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.SN:
                    var SpecSetNode = SpecNode.ApplicNode as WcGrSetNode;
                    var BinSetNode = BinFileNode.ApplicatieNodeData as WcGrGraphBinFileNode.WcGrGraphBinFileSetNode;
                    CheckSpecSetNodeVersusBinFileSetNode( BinFileAplId, SpecSetNode, BinSetNode );
                    break;
                default:
                    // The existing comment states that this branch is not expected to be reached.
                    DhDbLog.LogAssert( false, "WG_GBC_G_CHSANVBFAN_NODETP" );    // Kom er nooit
                    break;
            }
        }

        /// <summary>
        /// A null SpecKeuzeNode here means the spec object is not a WcGrKeuzeNode even though the
        /// BinFile says KN. Both the number of choices and the typology-dependence flag must match.
        /// </summary>
        private void CheckSpecKeuzeNodeVersusBinFileKeuzeNode( int BinFileAplId, WcGrKeuzeNode SpecKeuzeNode, WcGrGraphBinFileNode.WcGrGraphBinFileKeuzeNode BinFileKeuzeNode )
        {
            if( SpecKeuzeNode == null )
                throw new DhDbException( "WG_GBC_G_CHSKNVBFKN_SPCNODNTKN", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieNode {BinFileAplId} is in specificatie niet een KeuzeNode" );
            DhDbLog.LogAssert( BinFileKeuzeNode != null, "WG_GBC_G_CHSKNVBFKN_BFNODTPNOTKN" );

            if( SpecKeuzeNode.AantalKeuzes != BinFileKeuzeNode.AantalKeuzes )
                throw new DhDbException( "WG_GBC_G_CHSKNVBFKN_KNNKNEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieKeuzeNode {BinFileAplId} heeft in specificatie #keuzes={SpecKeuzeNode.AantalKeuzes} en in BinFile {BinFileKeuzeNode.AantalKeuzes}" );

            if( SpecKeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk != BinFileKeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk )
                throw new DhDbException( "WG_GBC_G_CHSKNVBFKN_KNMKITANEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieKeuzeNode {BinFileAplId} heeft in specificatie MogelijkeKeuzesIsTypologieAfhankelijk={SpecKeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk} en in BinFile {BinFileKeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk}" );
        }

        /// <summary>
        /// Same pattern as the KeuzeNode check, with one more field: the number of sets, the number
        /// of choices and the typology-dependence flag must all match.
        /// </summary>
        private void CheckSpecSetNodeVersusBinFileSetNode( int BinFileAplId, WcGrSetNode SpecSetNode, WcGrGraphBinFileNode.WcGrGraphBinFileSetNode BinFileSetNode )
        {
            if( SpecSetNode == null )
                throw new DhDbException( "WG_GBC_G_CHSPSNVBFSN_SPCNODNTSN", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieNode {BinFileAplId} is in specificatie niet een SetNode" );
            DhDbLog.LogAssert( BinFileSetNode != null, "WG_GBC_G_CHSPSNVBFSN_BFNODTPNOTSN" );

            if( SpecSetNode.AantalSets != BinFileSetNode.AantalSets )
                throw new DhDbException( "WG_GBC_G_CHSPSNVBFSN_SNNSNEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieSetNode {BinFileAplId} heeft in specificatie #sets={SpecSetNode.AantalSets} en in BinFile {BinFileSetNode.AantalSets}" );

            if( SpecSetNode.AantalKeuzes != BinFileSetNode.AantalKeuzes )
                throw new DhDbException( "WG_GBC_G_CHSPSNVBFSN_SNNKNEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieSetNode {BinFileAplId} heeft in specificatie #keuzes={SpecSetNode.AantalKeuzes} en in BinFile {BinFileSetNode.AantalKeuzes}" );

            if( SpecSetNode.MogelijkeSetsIsTypologieAfhankelijk != BinFileSetNode.MogelijkeSetsIsTypologieAfhankelijk )
                throw new DhDbException( "WG_GBC_G_CHSPSNVBFSN_SNMSITANEQ", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieSetNode {BinFileAplId} heeft in specificatie MogelijkeSetsIsTypologieAfhankelijk={SpecSetNode.MogelijkeSetsIsTypologieAfhankelijk} en in BinFile {BinFileSetNode.MogelijkeSetsIsTypologieAfhankelijk}" );
        }

        /// <summary>
        /// Null slots and sentinel edges are skipped, which matches the sentinel-free count checked
        /// in DoeBasisChecks.
        /// </summary>
        private void VerwerkEdgeInputSpecs( List<WcGrGraph.WcGrEdgeSpecificatie> EdgeSpecs )
        {
            for( var i = 0; i < EdgeRow.Length; i++ )
            {
                var BinEdge = EdgeRow[i];
                if( BinEdge != null )
                {
                    if( WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNietSentinel.BevatEdgeType( BinEdge.EdgeType ) )
                    {
                        var AplId = BinEdge.ApplicatieEdgeId;
                        var SpecEdge = MatchBinFileEdgeNaarSpecEdge( AplId, BinEdge, EdgeSpecs );
                        CheckSpecEdgeVersusBinFileEdge( SpecEdge, BinEdge, AplId );
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors MatchBinFileNodeNaarSpecNode, recording GraphEdgeId in the parallel slot. No
        /// application object is attached to the edge.
        /// </summary>
        private WcGrGraph.WcGrEdgeSpecificatie MatchBinFileEdgeNaarSpecEdge( int BinFileAplId, WcGrGraphBinFileEdge BinFileEdge, 
                                                                             List<WcGrGraph.WcGrEdgeSpecificatie> EdgeSpecs )
        {
            var EdgeSpecsIndex = -1;
            if( !SpecEdgeAplicatieId2EdgeSpecsIndexDHash.TryGetValue( BinFileAplId, out EdgeSpecsIndex ) )
                throw new DhDbException( "WG_GBC_G_MTBFENSPE_EDGAPLIDNXST", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieEdgeId {BinFileAplId} in BinFile bestaat niet in de specificatie" );
            if( SpecGraphEdgeIdRow[EdgeSpecsIndex] != -1 )
                throw new DhDbException( "WG_GBC_G_MTBFENSPE_BFEDGAPLIDDBL", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"ApplicatieEdgeId {BinFileAplId} bestaat in BinFile meermaals" );
            SpecGraphEdgeIdRow[EdgeSpecsIndex] = BinFileEdge.GraphEdgeId;

            var EdgeApplSpec = EdgeSpecs[EdgeSpecsIndex];
            DhDbLog.LogAssert( EdgeApplSpec.ApplicatieEdgeId == BinFileAplId, "WG_GBC_G_MTBFENSPE_EDGAPLIDEQ" );

            return EdgeApplSpec;
        }

        /// <summary>
        /// Checks the parent and the child with the same helper; the Tag text only changes the
        /// error message.
        /// </summary>
        private void CheckSpecEdgeVersusBinFileEdge( WcGrGraph.WcGrEdgeSpecificatie SpecEdge, WcGrGraphBinFileEdge BinFileEdge, int BinFileAplId )
        {
            CheckEdgeOuderOfKind( SpecEdge.OuderApplicatieNodeId, BinFileEdge.OuderNodeId, BinFileEdge.EdgeType, SpecEdge, "ouder" );
            CheckEdgeOuderOfKind( SpecEdge.KindApplicatieNodeId, BinFileEdge.KindNodeId, BinFileEdge.EdgeType, SpecEdge, "kind" );
            if( SpecEdge.BuurManFlags != BinFileEdge.BuurManFlags )
                throw new DhDbException( "WG_GBC_G_CHSPEVBFE_BURMNFLGDIFF", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"Edge {BinFileAplId} in specificatie heeft andere BuurManFlags dan in BinFile");
        }       

        /// <summary>
        /// Goes from the spec node id to its spec index, then to the GraphElementId recorded during
        /// node matching, and compares that with the node id stored in the BinFile edge. For
        /// example, a spec parent 7 at spec index 2 with SpecGraphNodeIdRow[2] = 15 requires
        /// OuderNodeId 15. A BinFile id of -1 means the edge has no node on that side for its type.
        /// </summary>
        private void CheckEdgeOuderOfKind( int SpecApplicatieNodeId, int BinFileGraphNodeId, WcGrGraphEdge.eWcGrEdgeType EdgeType, 
                                           WcGrGraph.WcGrEdgeSpecificatie SpecEdge, string Tag )
        {
            if( !SpecNodeAplicatieId2NodeSpecsIndexDHash.TryGetValue( SpecApplicatieNodeId, out int NodeSpecsIndex ) )
                throw new DhDbException( "WG_GBC_G_CHEDGODROKND_EDGNODNXST", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"Edge {SpecEdge.ApplicatieEdgeId} in specificatie heeft {Tag}-Node {SpecApplicatieNodeId} die niet bestaat " +
                                             $"niet in de Nodes in de specificatie");
            var SpecGraphNodeId = SpecGraphNodeIdRow[NodeSpecsIndex];
            // -1 here would mean no BinFile node was matched to this spec node.
            DhDbLog.LogAssert( SpecGraphNodeId != -1, "WG_GBC_G_CHEDGODROKND_NOGRNODID" );

            if( BinFileGraphNodeId == -1 )
                throw new DhDbException( "WG_GBC_G_CHEDGODROKND_EDGNODAFW", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"Edge {SpecEdge.ApplicatieEdgeId} in specificatie heeft in BinFile geen {Tag}-Node, want type={EdgeType}" );

            if( SpecGraphNodeId != BinFileGraphNodeId )
                throw new DhDbException( "WG_GBC_G_CHEDGODROKND_EDGNODDIFF", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"Edge {SpecEdge.ApplicatieEdgeId} in specificatie heeft andere {Tag}-Node dan in BinFile");
        }

        /// <summary>
        /// Reads the header in this order: validity byte, version as uint, fingerprint, graph id,
        /// graph tag. The fingerprint must equal the one the caller requires.
        /// </summary>
        private void BinReadMetaInfo( BinaryReader BinR, string VereisteVingerAfdruk )
        {
            DhDbLog.LogAssert( BinR.BaseStream.Position == BINFILE_POSITIE_VALIDITEIT, "WG_GBC_G_BINROVRDNG_POSVALID" );
            // The cast does not reject unknown byte values; anything other than Valid fails the
            // next test.
            var Validiteit = (eWcGrGraphBinFileValiditeit)BinR.ReadByte();
            if( Validiteit != eWcGrGraphBinFileValiditeit.Valid )
                throw new DhDbException( "WG_GBC_G_BINRDMETAINF_VALIDITEIT", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr, 
                                            $"Te lezen binfile is marked als invalid: {Validiteit}" );

            this.BinFileVersie = (eWcGrGraphBinFileVersie)BinR.ReadUInt32();
            // OPM: We checken alleen op >= eerste gelezen/vulbare versie (en niet <= eerste gelezen/vulbare versie, of bekende versie);
            // We hebben geen absolute controle op de versie;
            // We leggen de versie wel vast in de status.
            if( this.BinFileVersie < LAAGSTE_LEESBARE_BINFILE_VERSIE )
                throw new DhDbException( "WG_GBC_G_BINRDMETAINF_VERSIE", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         $"Te lezen BinFile heeft niet-toegestane versie {this.BinFileVersie}, minimum={LAAGSTE_LEESBARE_BINFILE_VERSIE}");

            this.BinFileVingerAfdruk = WcGrGraphBinFileTools.ReadStringOfNull( BinR );
            if( VereisteVingerAfdruk != this.BinFileVingerAfdruk )
                throw new DhDbException( "WG_GBC_G_BINRDMETAINF_VINGRAFDRK", DhDbLogSeverity.UnrecoverableApplicationError, this.ApplicatieGraphIdStr,
                                         "Te lezen BinFile heeft vingerafdruk [" + this.BinFileVingerAfdruk + "] ipv vereiste [" + VereisteVingerAfdruk + "]");
            // Both are stored as read and not compared with ApplicatieGraphIdStr here.
            this.BinFileApplicatieGraphIdStr = WcGrGraphBinFileTools.ReadStringOfNull( BinR );
            this.BinFileApplicatieGraphTag = WcGrGraphBinFileTools.ReadStringOfNull( BinR );
        }

        /// <summary>
        /// A byte followed by a 32-bit int; the positions must match the writer.
        /// </summary>
        private void BinReadOverigeDingetjes( BinaryReader BinR )
        {
            this.MaxTypologie = BinR.ReadByte();    // Dit is ook Evaluator.MaxTypologie en voor alle Nodes opgeslagen
            this.EvalNodeKoudCacheWorstCaseLengte = BinR.ReadInt32(); // Idem
        }

        /// <summary>
        /// Nine 32-bit ints in fixed order: five counts, then four highest indexes.
        /// AlloceerHoofdDataStructuren depends on them.
        /// </summary>
        private void BinReadAantallenEnHoogsteIndexen( BinaryReader BinR )
        {
            this.AantNodes = BinR.ReadInt32();
            this.AantClusters = BinR.ReadInt32();
            this.AantEdges = BinR.ReadInt32();
            this.AantalKoppelEdges = BinR.ReadInt32();
            this.AantDeelGraphs = BinR.ReadInt32();

            this.HoogsteElementIndex = BinR.ReadInt32();
            this.HoogsteClusterIndex = BinR.ReadInt32();
            this.HoogsteEdgeIndex = BinR.ReadInt32();
            this.HoogsteDeelGraphIndex = BinR.ReadInt32();

            DhDbLog.LogTrace( "WG_GBC_G_BRNEHIIND_STATS", DhDbLogSeverity.Trace, this.ApplicatieGraphIdStr,
                              $"BinRead: #Node={AantNodes}, #Edge={AantEdges}(hi={HoogsteEdgeIndex}), #Cluster={AantClusters}(hi={HoogsteClusterIndex}), " +
                              $"#KoppelEdge={AantalKoppelEdges}, #DeelGraph={AantDeelGraphs}(hi={HoogsteDeelGraphIndex}), hi-Element={HoogsteElementIndex}" );
        }

        /// <summary>
        /// Sizing by highest index plus one lets every stored id be used directly as an array
        /// index. For example, HoogsteEdgeIndex = 7 gives 8 slots, and with AantEdges = 6 two slots
        /// stay null.
        /// </summary>
        private void AlloceerHoofdDataStructuren()
        {
            this.ElementRow = new WcGrGraphBinFileElement[this.HoogsteElementIndex + 1];
            this.ClusterRow = new WcGrGraphBinFileCluster[this.HoogsteClusterIndex + 1];
            this.EdgeRow = new WcGrGraphBinFileEdge[this.HoogsteEdgeIndex + 1];
            this.KoppelEdgeRow = new WcGrGraphBinFileEdge[this.AantalKoppelEdges];
            this.DeelGraphRow = new WcGrGraphBinFileDeelGraph[this.HoogsteDeelGraphIndex + 1];
        }

        private void BinReadSentinelNodes( BinaryReader BinR )
        {
            // Two slots are needed for the sentinel ids 0 and 1.
            DhDbLog.LogAssert( ElementRow.Length >= 2, "WG_GBC_G_BRSN_ELMROWLEN" );

            // The sentinels come directly after the counts, and they take slots 0 and 1 before the
            // nodes are read. That lets the duplicate assert in BinReadNodes catch a node that
            // claims one of those ids.
            SuperRoot = new WcGrGraphBinFileSentinelNode( BinR );
            DhDbLog.LogAssert( SuperRoot.GraphElementId == 0, "WG_GBC_G_BRSN_SRGID" );
            ElementRow[SuperRoot.GraphElementId] = SuperRoot;

            SuperLeaf = new WcGrGraphBinFileSentinelNode( BinR );
            DhDbLog.LogAssert( SuperLeaf.GraphElementId == 1, "WG_GBC_G_BRSN_SLGID" );
            ElementRow[SuperLeaf.GraphElementId] = SuperLeaf;
        }

        /// <summary>
        /// Each node places itself by its own GraphElementId, not by loop position. The three
        /// asserts keep the id inside ElementRow and its slot unused.
        /// </summary>
        private void BinReadNodes( BinaryReader BinR )
        {
            for( var i = 0; i < this.AantNodes; i++ )
            {
                var Node = new WcGrGraphBinFileNode( BinR );
                var NodeId = Node.GraphElementId;

                // Integriteitscheck: Alles kan NodeId aan
                DhDbLog.LogAssert( NodeId >= 0, "WG_GBC_G_BRNOD_NODIDNEG" );
                DhDbLog.LogAssert( NodeId < ElementRow.Length, "WG_GBC_G_BRNOD_NODIDBIG" );
                DhDbLog.LogAssert( ElementRow[NodeId] == null, "WG_GBC_G_BRNOD_NODDUBL" );

                this.ElementRow[NodeId] = Node;
            }
        }

        /// <summary>
        /// A cluster is stored twice: in ElementRow under its element id, and in ClusterRow under
        /// its cluster id. Clusters are read after nodes, so an element id already taken by a node
        /// trips the duplicate assert.
        /// </summary>
        private void BinReadClusters( BinaryReader BinR )
        {
            for( var i = 0; i < AantClusters; i++ )
            {
                var Cluster = new WcGrGraphBinFileCluster( BinR );
                var ElmId = Cluster.GraphElementId;

                // Integriteitscheck: Alles kan ElmId aan
                DhDbLog.LogAssert( ElmId >= 0, "WG_GBC_G_BRCLS_CLSELMIDNEG" );
                DhDbLog.LogAssert( ElmId < ElementRow.Length, "WG_GBC_G_BRCLS_CLSELMIDBIG" );
                DhDbLog.LogAssert( ElementRow[ElmId] == null, "WG_GBC_G_BRCLS_CLSDUBL1" );
                ElementRow[ElmId] = Cluster;

                var ClsId = Cluster.GraphClusterId;

                // Integriteitscheck: Alles kan ClsId aan
                DhDbLog.LogAssert( ClsId >= 0, "WG_GBC_G_BRCLS_CLSIDNEG" );
                DhDbLog.LogAssert( ClsId < ClusterRow.Length, "WG_GBC_G_BRCLS_CLSIDBIG" );
                DhDbLog.LogAssert( ClusterRow[ClsId] == null, "WG_GBC_G_BRCLS_CLSDUBL2" );

                this.ClusterRow[ClsId] = Cluster;
            }
        }

        /// <summary>
        /// Places each edge by GraphEdgeId. Edges with a KoppelEdgeIndex other than -1 also go into
        /// the dense KoppelEdgeRow. It counts the koppel edges and the non-sentinel edges along the
        /// way.
        /// </summary>
        private void BinReadEdges( BinaryReader BinR )
        {
            var GelezenKoppelEdges = 0;

            for( var i = 0; i < this.AantEdges; i++ )
            {
                var Edge = new WcGrGraphBinFileEdge( BinR );
                var EdgeId = Edge.GraphEdgeId;

                // Integriteitscheck: Alles kan EdgeId aan
                DhDbLog.LogAssert( EdgeId >= 0, "WG_GBC_G_BREDG_EDGIDNEG" );
                DhDbLog.LogAssert( EdgeId < EdgeRow.Length, "WG_GBC_G_BREDG_EDGIDBIG" );
                DhDbLog.LogAssert( EdgeRow[EdgeId] == null, "WG_GBC_G_BREDG_EDGDUBL" );

                this.EdgeRow[EdgeId] = Edge;

                var KoppelEdgeIndex = Edge.KoppelEdgeIndex;
                // -1 marks an edge that has no KoppelEdgeRow entry.
                if( KoppelEdgeIndex != -1 )
                {
                    // Integriteitscheck: Alles kan KoppelEdgeIndex aan
                    DhDbLog.LogAssert( KoppelEdgeIndex >= 0, "WG_GBC_G_BREDG_KEDGIDNEG" );
                    DhDbLog.LogAssert( KoppelEdgeIndex < this.KoppelEdgeRow.Length, "WG_GBC_G_BREDG_KEDGIDBIG" );
                    DhDbLog.LogAssert( this.KoppelEdgeRow[KoppelEdgeIndex] == null, "WG_GBC_G_BREDG_KEDGDUBL" );

                    this.KoppelEdgeRow[KoppelEdgeIndex] = Edge;
                    GelezenKoppelEdges += 1;
                }

                // Increments a field that starts at 0; the constructor is the only caller.
                if( WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNietSentinel.BevatEdgeType( Edge.EdgeType ) )
                    AantNietSentinelEdges += 1;
            }

            // Integriteitscheck: Geteld goed
            DhDbLog.LogAssert( GelezenKoppelEdges == this.AantalKoppelEdges, "WG_GBC_G_BREDG_KEDGTELR" );
        }

        /// <summary>
        /// Same placement and checks as the other rows, keyed by DeelGraphId.
        /// </summary>
        private void BinReadDeelGraphs( BinaryReader BinR )
        {
            for( var i = 0; i < this.AantDeelGraphs; i++ )
            {
                var DeelGraph = new WcGrGraphBinFileDeelGraph( BinR );
                var DgId = DeelGraph.DeelGraphId;

                // Integriteitscheck: Alles kan DgId aan
                DhDbLog.LogAssert( DgId >= 0, "WG_GBC_G_BRDG_DGIDNEG" );
                DhDbLog.LogAssert( DgId < DeelGraphRow.Length, "WG_GBC_G_BRDG_DGIDBIG" );
                DhDbLog.LogAssert( DeelGraphRow[DgId] == null, "WG_GBC_G_BRDG_DGDUBL" );

                DeelGraphRow[DgId] = DeelGraph;
            }
        }

        /// <summary>
        /// Each helper scans its row once, enqueues the null slots in ascending order and asserts
        /// the total against the header counts.
        /// </summary>
        private void VulFreeLists()
        {
            VulElementFreeList();
            VulClusterFreeList();
            VulEdgeFreeList();
            VulDeelGraphFreeList();
        }

        /// <summary>
        /// Expected gaps are the slots minus the nodes, the clusters and the two sentinels. For
        /// example, HoogsteElementIndex = 9, 5 nodes and 2 clusters give 10 - 5 - 2 - 2 = 1 free
        /// slot.
        /// </summary>
        private void VulElementFreeList()
        {
            for( var i = 0; i < ElementRow.Length; i++ )
                if( this.ElementRow[i] == null )
                    this.ElementFreeList.Enqueue( i );

            // Sentinels are not part of AantNodes, hence the separate 2.
            var VerwachteFreeListLengte = HoogsteElementIndex + 1 - this.AantNodes - this.AantClusters - 2;    // 2 voor SR en SL
            DhDbLog.LogAssert( this.ElementFreeList.Count == VerwachteFreeListLengte, "WG_GBC_G_VLELMFRL_NGAT" );
        }

        /// <summary>
        /// For example, HoogsteClusterIndex = 4 and 3 clusters give 5 - 3 = 2 free cluster slots.
        /// </summary>
        private void VulClusterFreeList()
        {
            for( var i = 0; i < ClusterRow.Length; i++ )
                if( this.ClusterRow[i] == null )
                    this.ClusterFreeList.Enqueue( i );

            var VerwachteFreeListLengte = HoogsteClusterIndex + 1 - this.AantClusters;
            DhDbLog.LogAssert( this.ClusterFreeList.Count == VerwachteFreeListLengte, "WG_GBC_G_VLCLSFRL_NGAT" );
        }

        /// <summary>
        /// Sentinel edges are counted in AantEdges, so no extra subtraction is needed here.
        /// </summary>
        private void VulEdgeFreeList()
        {
            for( var i = 0; i < EdgeRow.Length; i++ )
                if( this.EdgeRow[i] == null )
                    this.EdgeFreeList.Enqueue( i );

            var VerwachteFreeListLengte = HoogsteEdgeIndex + 1 - this.AantEdges;
            DhDbLog.LogAssert( this.EdgeFreeList.Count == VerwachteFreeListLengte, "WG_GBC_G_VLEDGFRL_NGAT" );
        }

        /// <summary>
        /// The expected length is the slots minus the sub-graphs read; a mismatch means some ids
        /// were out of line with the header counts.
        /// </summary>
        private void VulDeelGraphFreeList()
        {
            for( var i = 0; i < DeelGraphRow.Length; i++ )
                if( this.DeelGraphRow[i] == null )
                    this.DeelGraphFreeList.Enqueue( i );

            var VerwachteFreeListLengte = HoogsteDeelGraphIndex + 1 - this.AantDeelGraphs;
            DhDbLog.LogAssert( this.DeelGraphFreeList.Count == VerwachteFreeListLengte, "WG_GBC_G_VLDGFRL_NGAT" );
        }
    }
}
