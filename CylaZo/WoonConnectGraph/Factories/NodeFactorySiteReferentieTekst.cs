/*
 * Builds a two-slot KeuzeNode for a text site reference. The bepaler allows only slot 1, the
 * default is fixed at 1, and the last flag is false.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    class NodeFactorySiteReferentieTekst : INodeFactorySiteReferentie
    {
        #region CreateNode
        public iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, SiteReferentie siteReferentie, int siteReferentieId)
        {
            // With 2 choices the bepaler's loop runs only for i = 1, so only slot 1 is ever marked
            // possible.
            byte aantalKeuzes = 2;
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
