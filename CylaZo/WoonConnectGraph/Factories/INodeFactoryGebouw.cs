/*
 * Creates a graph application node for a building part from the node id table, dwelling definition
 * and typologies.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using ElriTra;


namespace CylaZo.WoonConnectGraph.Factories
{
    interface INodeFactoryGebouw
    {
        iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen);
    }
}
