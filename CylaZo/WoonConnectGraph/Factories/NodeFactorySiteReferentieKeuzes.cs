/*
 * Builds a KeuzeNode for a site reference that offers a list of keuzes. The node has one slot for
 * each keuze plus slot 0, and it takes its id from the caller rather than from the reference. Its
 * bepaler marks every slot from 1 upward as possible, and its default is fixed at slot 1.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    class NodeFactorySiteReferentieKeuzes : INodeFactorySiteReferentie
    {
        #region CreateNode
        public iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, SiteReferentie siteReferentie, int siteReferentieId)
        {
            // Example: 3 keuzes give AantalKeuzes 4, so the bepaler marks slots 1 to 3.
            byte aantalKeuzes = (byte)(siteReferentie.Keuzes.Count + 1);
            NodeMogelijkOptiesSiteReferentieBepaler mogelijkOptiesBepaler = new NodeMogelijkOptiesSiteReferentieBepaler()
            {
                ApplicatieNodeIds = applicatieNodeIds,
                AantalKeuzes = aantalKeuzes,
            };

            return new KeuzeNode(siteReferentieId, siteReferentie.Naam + "{siteReferentie}", aantalKeuzes, new NodeDefaultKeuzeBepalerVasteWaarde(1), mogelijkOptiesBepaler, false);
        }
        #endregion
    }
}
