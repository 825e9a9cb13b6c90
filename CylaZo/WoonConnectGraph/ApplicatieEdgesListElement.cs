/*
 * Holds one application-level edge: the graph edge id, the parent and child graph node ids, the
 * kind of edge and the neighbour flags handed to the graph. The three ids are set at construction
 * and can later be replaced together, while the kind and the flags stay fixed.
 */
namespace CylaZo.WoonConnectGraph
{
	/// <summary>
	/// <see cref="ApplicatieNodesListElement"/>
	/// </summary>
	public class ApplicatieEdgesListElement
	{
		public enum EdgeType
		{
			GebouwBrokEdge,
			SiteRefEdge,
			RechterBuurRefEdge,
			LinkerBuurRefEdge
		}

		public int GraphEdgeId { get; private set; }
		public int OuderGraphNodeId { get; private set; }
		public int ChildGraphNodeId { get; private set; }
		public EdgeType SoortEdge { get; private set; }

		public ElriTra.WcGrBuurRelatie.eWcGrBuurManFlags BuurmanFlags { get; private set; }

		public ApplicatieEdgesListElement(int graphEdgeId, int ouderGraphNodeId, int childGraphNodeId, 
			EdgeType soortEdge, ElriTra.WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags)
		{
			GraphEdgeId = graphEdgeId;

			OuderGraphNodeId = ouderGraphNodeId;
			ChildGraphNodeId = childGraphNodeId;
			BuurmanFlags = buurmanFlags;

			SoortEdge = soortEdge;
		}

		/// <summary>
		/// Replaces the ids only; SoortEdge and BuurmanFlags keep their constructor values.
		/// </summary>
		internal void UpdateGraphEdgeId(int graphEdgeId, int ouderGraphNodeId, int childGraphNodeId)
		{
			GraphEdgeId = graphEdgeId;
			OuderGraphNodeId = ouderGraphNodeId;
			ChildGraphNodeId = childGraphNodeId;
		}
	}
}
