/*
 * The abstract base class adds edges between graph nodes and records each one in an Id-keyed
 * dictionary of ApplicatieEdgesListElement. It can work against a live WcGrGraph or, through the
 * other constructor, against a GraphDeserializerHelper. VoegToeEdge uses the graph when it is set
 * and the helper otherwise. The node and edge dictionaries come from the caller and are changed in
 * place, so the caller sees every added edge.
 */
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.WoonConnectGraph.EdgesCreator
{
    public abstract class EdgesCreator
    {
        protected WcGrGraph mGraph;
        protected GraphDeserializerHelper mGraphDeserializeHelper;
        protected Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds;
        protected Dictionary<int, ApplicatieEdgesListElement> mApplicatieEdgeIds;
        private Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<EdgesCreator>();

        public EdgesCreator(GraphDeserializerHelper deserializeHelper, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
        {
            mGraphDeserializeHelper = deserializeHelper;
            mApplicatieNodeIds = applicatieNodeIds;
            mApplicatieEdgeIds = applicatieEdgeIds;
        }

        public EdgesCreator(WcGrGraph graph, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
        {
            mGraph = graph;
            mApplicatieNodeIds = applicatieNodeIds;
            mApplicatieEdgeIds = applicatieEdgeIds;
        }

        protected void VoegToeEdge(int parentGraphNodeId, int childGraphNodeId, ApplicatieEdgesListElement.EdgeType soortEdge, WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags)
        {
            // A pair that already has an edge is skipped, whatever its edge type or flags. The
            // check scans every existing entry.
            if (!mApplicatieEdgeIds.Any(kvp => 
                kvp.Value.ChildGraphNodeId == childGraphNodeId
                && kvp.Value.OuderGraphNodeId == parentGraphNodeId))
            {
                // The new key is the current count, so keys 0, 1 and 2 give 3 next. If the
                // dictionary already holds a key equal to its count, Add below throws.
                int nextId = mApplicatieEdgeIds.Count();
                int newGraphEdgeId = 0;
                if (mGraph != null)
                {
                    try
                    {
                        mGraph.VoegToeEdge(nextId, parentGraphNodeId, childGraphNodeId, buurmanFlags, out newGraphEdgeId);
                    }
                    catch(System.Exception ex)
                    {
                        m_Logger.ErrorFormat("Exceptie in ElriTra (Graph.VoegToeEdge): {0} {1}", ex.Message, ex.StackTrace);
                        // The exception is rethrown after logging, so no dictionary entry is added
                        // for an edge the graph rejected.
                        throw;
                    }
                }
                else
                {
                    // The deserialization helper returns the new graph edge id directly instead of
                    // through an out parameter.
                    newGraphEdgeId = mGraphDeserializeHelper.VoegToeEdge(nextId, parentGraphNodeId, childGraphNodeId, buurmanFlags);
                }
                var edge = new ApplicatieEdgesListElement(newGraphEdgeId, parentGraphNodeId, childGraphNodeId, soortEdge, buurmanFlags);
                mApplicatieEdgeIds.Add(nextId, edge);

                string message = string.Format("WcGraph: Edge created, parentId={0} childId={1} soortEdge={2}", parentGraphNodeId, childGraphNodeId, buurmanFlags);
                m_Logger.Debug(message);
            }
        }
    }
}
