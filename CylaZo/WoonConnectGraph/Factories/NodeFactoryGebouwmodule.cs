/*
 * Builds a two-slot KeuzeNode for a Gebouwmodule. Its options bepaler allows slot 1 only when the
 * module's requirement holds, its default is fixed at slot 1, and its last flag is false.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    class NodeFactoryGebouwmodule : INodeFactoryGebouw
    {
        #region CreateNode
        public iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            // The as-cast yields null for other Gebouwbrok subtypes, which makes the next member
            // access throw.
            Gebouwmodule gebouwmodule = gebouwbrok as Gebouwmodule;

            // Slot 0 means no choice and slot 1 means the module is chosen. The bepaler returns
            // mask 1 or 2 to select between them.
            byte aantalKeuzes = 2;

           NodeMogelijkOptiesBepalerGebouwmodule mogelijkOptiesBepaler = new NodeMogelijkOptiesBepalerGebouwmodule()
            {
                GebouwbrokId = gebouwmodule.Id,
                GebouwbrokNaam = gebouwmodule.Naam,
                GebouwbrokExpressie = gebouwmodule.Vereist,
                ApplicatieNodeIds = applicatieNodeIds,
                Typologieen = typologieen
            };  
            return new KeuzeNode(gebouwmodule.Id, gebouwmodule.Naam + "{gebouwmodule}", aantalKeuzes, new NodeDefaultKeuzeBepalerVasteWaarde(1), mogelijkOptiesBepaler, false);
        }
        #endregion
    }
}
