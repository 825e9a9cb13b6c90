/*
 * Deserialized edge record like DeserializeEdgeNode, but its parent and child are given as
 * application node ids.
 */
namespace CylaZo.WoonConnectGraph.Helpers
{
    class DeserializeEdgeNodeApplicatie
    {
        public int ApplicatieEdgeId;
        public int ParentApplicatieNodeId;
        public int ChildApplicatieNodeId;
        public ElriTra.WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags;
    }
}
