/*
 * Turns site references into graph nodes, giving each a synthetic application id and storing it
 * with its graph node id in the shared map. CreateNodes numbers the references in order,
 * VoegsiteReferentieToe adds the node to the live graph or through the deserialize helper, and
 * CreateNode picks a factory by the kind of reference.
 */
using System;
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.Factories;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;
using NLog;

namespace CylaZo.WoonConnectGraph.NodesCreator
{
    public class NodesCreatorSiteReferentie : NodesCreator
    {
        #region Logging

        private Logger m_Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Ids for site references start here so they stay apart from building part ids in the same
        /// map; a building part with an id in this range would make Add throw.
        /// </summary>
        private const int cStartIdSiteReferenties = 100000; //moet unieke id's hebben voor gebouwbrokken

        public NodesCreatorSiteReferentie(GraphDeserializerHelper deserializeHelper,
                                   Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds) : base(deserializeHelper, applicatieNodeIds)
        {
        }

        public NodesCreatorSiteReferentie(WcGrGraph graph,
            Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds) : base(graph, applicatieNodeIds)
        {
        }

        public void CreateNodes(IEnumerable<SiteReferentie> siteReferenties)
        {
            // Numbering restarts at each call: three references get 100000, 100001 and 100002, so
            // a second call on the same map repeats those keys and Add throws.
            var siteReferentieIdCounter = cStartIdSiteReferenties;
            foreach (var siteReferentie in siteReferenties)
            {
                //create node
                VoegsiteReferentieToe(siteReferentie, siteReferentieIdCounter);

                siteReferentieIdCounter++;
            }
        }

        private void VoegsiteReferentieToe(SiteReferentie siteReferentie, int siteReferentieId)
        {
            var applicatieNode = CreateNode(siteReferentie, siteReferentieId);

            if (mGraph != null)
            {
                int newGraphNodeId;
                try
                {
                    mGraph.VoegToeNode(applicatieNode, out newGraphNodeId);
                }
                catch (Exception e)
                {
                    e.LogGraphException(m_Logger, "Graph.VoegToeNode siteref");
                    throw;
                }
                applicatieNode.GraphNodeId = newGraphNodeId;
            }
            else
            {
                applicatieNode.GraphNodeId = mGraphDeserializeHelper.VoegToeNode(applicatieNode);
            }

            mApplicatieNodeIds.Add(siteReferentieId, new ApplicatieNodesListElement(siteReferentie, applicatieNode.GraphNodeId));
        }

        public iWcGrApplicatieNode CreateNode(SiteReferentie siteReferentie, int siteReferentieId)
        {
            INodeFactorySiteReferentie creator;
            // Checks run in this order, so a numeric reference that also has choices still gets
            // the numeric factory. A reference that is neither numeric nor text and has no choices
            // throws.
            if (siteReferentie.IsNumeriekeOptie) //siteReferentieParameter is een getal
            {
                creator = new NodeFactorySiteReferentieNumeriek();
            }
            else if (siteReferentie.IsTekstOptie)
            {
                creator = new NodeFactorySiteReferentieTekst();
            }
            else if (siteReferentie.Keuzes.Count > 0)
            {
                creator = new NodeFactorySiteReferentieKeuzes();
            }
            else
            {
                throw new NotImplementedException();
            }

            return creator.CreateNode(mApplicatieNodeIds, siteReferentie, siteReferentieId);
        }
    }
}
