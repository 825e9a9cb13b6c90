/*
 * Turns a tree of building parts into graph nodes and records, per part id, the graph node id each
 * part received. CreateNodes walks the given parts, VoegGebouwbrokToe skips switched-off parts and
 * descends into module children, and CreateNode picks a factory by runtime type. Each node goes
 * into the live graph or through the deserialize helper, depending on which constructor was used.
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
    public class NodesCreatorGebouw : NodesCreator
    {
        public string GraphTag { get; private set; }

        #region Logging

        private Logger m_Logger = LogManager.GetCurrentClassLogger();

        #endregion

        public NodesCreatorGebouw(GraphDeserializerHelper deserializeHelper,
                                   Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds,
                                   string graphTag) : base(deserializeHelper, applicatieNodeIds)
        {
            GraphTag = graphTag;
        }

        public NodesCreatorGebouw(WcGrGraph graph,
            Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds,
           string graphTag) : base(graph, applicatieNodeIds)
        {
            GraphTag = graphTag;
        }

        public void CreateNodes(IEnumerable<Gebouwbrok> gebouwbrokken, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            // Ontleed alle gebouw elementen en sla opties en eventueel interne dependencies op
            foreach (var gebouwbrok in gebouwbrokken)
            {
                VoegGebouwbrokToe(gebouwbrokken, gebouwbrok, definitie, typologieen);
            }
        }

        /// <summary>
        /// A switched-off module returns before its children are visited, so its whole subtree gets
        /// no nodes.
        /// </summary>
        private void VoegGebouwbrokToe(IEnumerable<Gebouwbrok> gebouwbrokken, Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            // Maak geen node aan voor uitgeschakelde gebouwbrokken
            if (gebouwbrok.Uitgeschakeld)
            {
                return;
            }

            // maak een node aan
            var applicatieNode = CreateNode(gebouwbrok, definitie, typologieen);

            // mGraph is set only by the graph constructor; otherwise the deserialize helper hands
            // out the node id.
            if (mGraph != null)
            {
                int newGraphNodeId;
                try
                {
                    mGraph.VoegToeNode(applicatieNode, out newGraphNodeId);
                }
                catch (Exception e)
                {
                    e.LogGraphException(m_Logger, "Graph.VoegToeNode gebouwbrok");
                    throw;
                }
                applicatieNode.GraphNodeId = newGraphNodeId;
            }
            else
            {
                applicatieNode.GraphNodeId = mGraphDeserializeHelper.VoegToeNode(applicatieNode);
            }

            // Dictionary.Add throws on a repeated id, so each part id reached, including through
            // module children, must occur once across the whole walk.
            mApplicatieNodeIds.Add(gebouwbrok.Id, new ApplicatieNodesListElement(gebouwbrok, applicatieNode.GraphNodeId));

            // zoek naar sub-gebouwe-brokken
            var module = gebouwbrok as Gebouwmodule;
            if (module != null)
            {
                foreach (var subGebouwbrok in module.Gebouwbrokken)
                {
                    VoegGebouwbrokToe(gebouwbrokken, subGebouwbrok, definitie, typologieen);
                }
            }
        }

        /// <summary>
        /// The first matching type test picks the factory, and only the Gebouwdeel factory receives
        /// GraphTag. The factory gets the shared map, which at that point holds only the parts
        /// added earlier in the walk.
        /// </summary>
        public iWcGrApplicatieNode CreateNode(Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            INodeFactoryGebouw creator;
            if (gebouwbrok is Gebouwmodule)
            {
                creator = new NodeFactoryGebouwmodule();
            }
            else if (gebouwbrok is Gebouwdeel)
            {
                creator = new NodeFactoryGebouwdeel() { Tag = GraphTag };
            }
            else if (gebouwbrok is Materiaalbrok)
            {
                creator = new NodeFactoryMateriaalbrok();
            }
            else
            {
                // Any other kind of part throws, which aborts the rest of the walk with the
                // earlier nodes already added.
                throw new NotImplementedException();
            }

            return creator.CreateNode(mApplicatieNodeIds, gebouwbrok, definitie, typologieen);
        }
    }
}
