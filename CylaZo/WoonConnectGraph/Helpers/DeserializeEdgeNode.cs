/*
 * Holds one deserialized edge: its edge id, its parent and child graph node ids, and its neighbour
 * flags.
 */
namespace CylaZo.WoonConnectGraph.Helpers
{
    class DeserializeEdgeNode
    {
        public int ApplicatieEdgeId;
        public int ParentGraphNodeId;
        public int ChildGraphNodeId;
        public ElriTra.WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags;
    }
}
