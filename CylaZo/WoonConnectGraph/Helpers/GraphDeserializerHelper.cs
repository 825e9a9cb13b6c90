using System.Collections.Generic;
using System.Linq;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Helpers
{
    /// <summary>
    /// Collects nodes and edges under temporary ids while a graph is rebuilt, then maps them to the
    /// graph ids once SetUpdatedId has recorded them; call UpdateNode and UpdateEdge only after
    /// SetUpdatedId.
    /// </summary>
    public class GraphDeserializerHelper
    {
        /// <summary>
        /// Temporary node ids count up from 1000000 and edge ids from 2000000, one counter per
        /// helper instance, so the two ranges only stay apart while fewer than a million nodes are
        /// added.
        /// </summary>
        private int m_MarkerTemporaryGraphNodeId = 1000000; // Markeren dat een nodeId verborgen kan raken door de uiteindelijke graph node id
        private int m_MarkerTemporaryGraphEdgeId = 2000000;

        // Lookup mRestoreNodes met de temporary node id en met de applicatie node id, Node raakt geen correcte nodeId tot de graph aangemaakt wordt
        private Dictionary<int, iWcGrApplicatieNode> m_NodesOpTempGraphNodeId = new Dictionary<int, iWcGrApplicatieNode>();
        /// <summary>
        /// A second node with the same applicatie id replaces the first here, while both stay in
        /// the temporary-id lookup.
        /// </summary>
        private Dictionary<int, iWcGrApplicatieNode> m_NodesOpApplicatieNodeId = new Dictionary<int, iWcGrApplicatieNode>();

        // Lookup mRestoreEdges met de temporary edge id en met de applicatie edge id, Edge raakt geen correcte edgeId tot de graph eangemaakt wordt
        private Dictionary<int, DeserializeEdgeNode> m_EdgesOpTempEdgeId = new Dictionary<int, DeserializeEdgeNode>();
        /// <summary>
        /// As with nodes, a repeated applicatie edge id overwrites the earlier edge in this lookup
        /// only.
        /// </summary>
        private Dictionary<int, DeserializeEdgeNode> m_EdgesOpApplicatieEdgeId = new Dictionary<int, DeserializeEdgeNode>();

        // Gevonden in graph volgens de graphNodeId en graphEdgeId, tijdelijk in helper tot de applicatie ID's zijn bijgewerkt
        private Dictionary<int, int> m_GraphNodeIdOpApplicatieNodeId = new Dictionary<int, int>();
        /// <summary>
        /// Filled by SetUpdatedId; an id missing here makes UpdateNode or UpdateEdge throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, int> m_GraphEdgeIdOpApplicatieEdgeId = new Dictionary<int, int>();

        /// <summary>
        /// Returns the temporary id, which callers must use as parent or child id when adding edges
        /// through VoegToeEdge.
        /// </summary>
        internal int VoegToeNode(iWcGrApplicatieNode node)
        {

            // Create a new temporary graph id, which is not used in the graph for now. Needed to prevent clashes in the graph between ids.
            int newTempGraphNodeId = m_MarkerTemporaryGraphNodeId++;
            m_NodesOpTempGraphNodeId[newTempGraphNodeId] = node;
            m_NodesOpApplicatieNodeId[node.ApplicatieNodeId] = node;

            // return the temporary graph id
            return newTempGraphNodeId;
        }

        /// <summary>
        /// Parent and child ids are the temporary ids returned by VoegToeNode; they are resolved
        /// later, not checked here.
        /// </summary>
        internal int VoegToeEdge(int applicatieEdgeId, int parentGraphNodeId, int childGraphNodeId, WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags)
        {
            // Create a new temporary graph edge id, which is not used in the graph for now. Needed to prevent clashes in the graph between ids.
            int newTempGraphEdgeId = m_MarkerTemporaryGraphEdgeId++;
            var edgeNode = new DeserializeEdgeNode
            {
                ApplicatieEdgeId = applicatieEdgeId,
                ParentGraphNodeId = parentGraphNodeId,
                ChildGraphNodeId = childGraphNodeId,
                buurmanFlags = buurmanFlags
            };

            m_EdgesOpTempEdgeId[newTempGraphEdgeId] = edgeNode;
            m_EdgesOpApplicatieEdgeId[applicatieEdgeId] = edgeNode;
            // return the temporary edge id
            return newTempGraphEdgeId;
        }


        internal IEnumerable<iWcGrApplicatieNode> GeefApplicatieNodes()
        {
            // Enumerates in temporary-id order only as far as Dictionary ordering holds; callers
            // should not rely on it.
            return m_NodesOpTempGraphNodeId.Values;
        }

        /// <summary>
        /// Translates each edge's temporary node ids back to applicatie node ids; an id not made by
        /// VoegToeNode throws KeyNotFoundException.
        /// </summary>
        internal IEnumerable<DeserializeEdgeNodeApplicatie> GeefEdgeNodes()
        {
            foreach (var edge in m_EdgesOpTempEdgeId.Values)
            {
                var edgeNodeAppli = new DeserializeEdgeNodeApplicatie
                {
                    ApplicatieEdgeId = edge.ApplicatieEdgeId,
                    buurmanFlags = edge.buurmanFlags,
                    ChildApplicatieNodeId = LookupApplicatieNodeIdOpTempGraphId(edge.ChildGraphNodeId),
                    ParentApplicatieNodeId = LookupApplicatieNodeIdOpTempGraphId(edge.ParentGraphNodeId)
                };
                // Lazy iterator: the lookups run during enumeration, not when this method is
                // called.
                yield return edgeNodeAppli;
            }

        }
        private int LookupApplicatieNodeIdOpTempGraphId(int nodeid)
        {
            return m_NodesOpTempGraphNodeId[nodeid].ApplicatieNodeId;
        }

        /// <summary>
        /// Goes from temporary id to applicatie id to final graph id, so it needs both VoegToeNode
        /// and SetUpdatedId to have seen the node.
        /// </summary>
        private int LookupNewGraphNodeIdOpTempGraphId(int nodeid)
        {            
            int applid = m_NodesOpTempGraphNodeId[nodeid].ApplicatieNodeId;
            return m_GraphNodeIdOpApplicatieNodeId[applid];
        }

        /// <summary>
        /// Every key in the dictionary must have a graph id from SetUpdatedId, otherwise
        /// KeyNotFoundException.
        /// </summary>
        internal void UpdateNode(Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds)
        {
            foreach (var applnode in mApplicatieNodeIds)
            {
                int graphNodeId = m_GraphNodeIdOpApplicatieNodeId[applnode.Key];
                applnode.Value.UpdateGraphNodeId(graphNodeId);
            }
        }

        /// <summary>
        /// Edge endpoints are stored as temporary node ids, so both are translated to final graph
        /// node ids before updating.
        /// </summary>
        internal void UpdateEdge(Dictionary<int, ApplicatieEdgesListElement> mApplicatieEdgeIds)
        {
            foreach (var applicEdge in mApplicatieEdgeIds)
            {
                var restoreEdge = m_EdgesOpApplicatieEdgeId[applicEdge.Key];
                int graphEdgeId = m_GraphEdgeIdOpApplicatieEdgeId[applicEdge.Key];
                int graphparentId = LookupNewGraphNodeIdOpTempGraphId(restoreEdge.ParentGraphNodeId);
                int graphchildId = LookupNewGraphNodeIdOpTempGraphId(restoreEdge.ChildGraphNodeId);
                applicEdge.Value.UpdateGraphEdgeId(graphEdgeId, graphparentId, graphchildId);
            }
        }

        /// <summary>
        /// A later spec with the same applicatie id overwrites an earlier one.
        /// </summary>
        internal void SetUpdatedId(List<WcGrGraph.WcGrNodeSpecificatie> nodeSpecs, List<WcGrGraph.WcGrEdgeSpecificatie> edgeSpecs)
        {
            foreach (var nodeSpec in nodeSpecs)
            {
                m_GraphNodeIdOpApplicatieNodeId[nodeSpec.ApplicNode.ApplicatieNodeId] = nodeSpec.GraphNodeId;
            }
            foreach (var edgeSpec in edgeSpecs)
            {
                m_GraphEdgeIdOpApplicatieEdgeId[edgeSpec.ApplicatieEdgeId] = edgeSpec.GraphEdgeId;
            }
        }
    }
}
