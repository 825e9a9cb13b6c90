/*
 * Creates a graph application node for a site reference and its id, using the shared node id
 * table.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    interface INodeFactorySiteReferentie
    {
        iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, SiteReferentie siteReferentie, int siteReferentieId);
    }
}
