/*
 * Base for node creators. It holds either a live graph or a deserialize helper, never both, since
 * each constructor sets only one. It also holds the caller's map from application ids to node
 * entries, which subclasses fill.
 */
using System.Collections.Generic;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodesCreator
{
    public abstract class NodesCreator
    {
        protected WcGrGraph mGraph;

        protected GraphDeserializerHelper mGraphDeserializeHelper;
        protected Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds;

        public NodesCreator(GraphDeserializerHelper deserializeHelper, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
        {
            mGraphDeserializeHelper = deserializeHelper;
            mApplicatieNodeIds = applicatieNodeIds;
        }

        public NodesCreator(WcGrGraph graph, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
        {
            mGraph = graph;
            mApplicatieNodeIds = applicatieNodeIds;
        }
    }
}
