/*
 * WensWaardeBuilder collects desired-value specs for one graph instance, turning an application
 * choice (a gebouwdeel option or a materiaalbrok material) into a spec of graph instance id, graph
 * node id and byte choice id. The node id comes from the application-to-graph node map passed in,
 * and the choice byte comes from WoonConnectGraphHelper. Callers add values and then read them
 * with GeefWensWaarden.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.Helpers;

namespace CylaZo.WoonConnectGraph
{
	public class WensWaardeBuilder
	{
        private Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds;
	    private int mGraphInstantieId;
		
        #region Private members
        private List<ElriTra.WcGrSessie.sWcGrWensWaardeSpec> WensWaarden = new List<ElriTra.WcGrSessie.sWcGrWensWaardeSpec>();
		#endregion
		
        public WensWaardeBuilder(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, int graphInstantieId)
		{
            mApplicatieNodeIds = applicatieNodeIds;
		    mGraphInstantieId = graphInstantieId;
		}

		/// <summary>
		/// Silently skips null arguments and gebouwdelen that have no entry in the node map, so
		/// unmapped parts produce no wish value.
		/// </summary>
		public void AddWensWaarde(Gebouwdeel gebouwdeel, GebouwdeelOptie optie)
		{
		    if(gebouwdeel != null && optie != null && mApplicatieNodeIds.ContainsKey(gebouwdeel.Id))
            {
			byte keuzeId = WoonConnectGraphHelper.GeefByteWaardeVanOptieInGebouwdeel(gebouwdeel, optie);

                var nodeId = mApplicatieNodeIds[gebouwdeel.Id].GraphNodeId;
                var wensWaarde = new ElriTra.WcGrSessie.sWcGrWensWaardeSpec(mGraphInstantieId, nodeId, keuzeId);
                WensWaarden.Add(wensWaarde);
        }
		}

		/// <summary>
		/// Same skip rules as the gebouwdeel overload, keyed on the materiaalbrok id.
		/// </summary>
		public void AddWensWaarde(Materiaalbrok materiaalbrok, Materiaal materiaal)
		{
			if (materiaalbrok != null && materiaal != null && mApplicatieNodeIds.ContainsKey(materiaalbrok.Id))
			{
				byte keuzeId = WoonConnectGraphHelper.GeefByteWaardeVanMateriaalInMateriaalbrok(materiaalbrok, materiaal);


                var nodeId = mApplicatieNodeIds[materiaalbrok.Id].GraphNodeId;
                var wensWaarde = new ElriTra.WcGrSessie.sWcGrWensWaardeSpec(mGraphInstantieId, nodeId, keuzeId);
				WensWaarden.Add(wensWaarde);
			}
		}

		/// <summary>
		/// Returns the builder's own list rather than a copy, so later Add calls also show up in a
		/// list obtained earlier.
		/// </summary>
		public List<ElriTra.WcGrSessie.sWcGrWensWaardeSpec> GeefWensWaarden()
		{
			return WensWaarden;
		}
	}
}
