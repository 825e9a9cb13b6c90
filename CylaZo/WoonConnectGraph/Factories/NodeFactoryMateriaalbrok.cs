/*
 * Builds a SetNode for a Materiaalbrok. The set count is its cached materials plus one, and the
 * choice count is its options plus one. Three bepalers are attached: one for possible options, one
 * for which choice is possible per set, and one for the default. The last flag follows the same
 * rule as for a gebouwdeel: true only when an option is disallowed for some typology, and false
 * for a nested brok without overrides on all levels.
 */
using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    class NodeFactoryMateriaalbrok : INodeFactoryGebouw
    {
        #region CreateNode
        public iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            // The as-cast gives null for other subtypes, so the following member accesses would
            // throw.
            Materiaalbrok materiaalbrok = gebouwbrok as Materiaalbrok;

            NodeMogelijkOptiesBepalerMaterialen mogelijkOptiesBepaler = new NodeMogelijkOptiesBepalerMaterialen(materiaalbrok.Opties, definitie)
            {
                GebouwbrokId = materiaalbrok.Id,
                GebouwbrokNaam = materiaalbrok.Naam,
                GebouwbrokExpressie = materiaalbrok.Vereist,
                ApplicatieNodeIds = applicatieNodeIds,Typologieen=typologieen
            };

            NodeKeuzeMogelijkBepalerMaterialen keuzeMogelijkBepaler = new NodeKeuzeMogelijkBepalerMaterialen(materiaalbrok);
            // 255 is returned by the bepaler when no default can be chosen.
            NodeDefaultKeuzeBepalerMaterialen defaultKeuzeBepaler = new NodeDefaultKeuzeBepalerMaterialen(materiaalbrok, definitie, 255);

            byte aantalKeuzes = (byte)(materiaalbrok.Opties.Count + 1);
            // Count() enumerates the cached materials, so 5 materials give 6 sets, with slot 0 as
            // the extra one.
            byte aantalSets = (byte)(materiaalbrok.AlleMaterialenCached.Count() + 1);

            // Nested brok without typology overrides on all levels: the flag is forced to false.
            bool returnVastGeenKeuze = !definitie.TypologieOverridesOpAlleNiveaus && materiaalbrok.Parent != null;
            return new SetNode(materiaalbrok.Id, materiaalbrok.Naam + "{materiaalbrok}", aantalSets, aantalKeuzes, mogelijkOptiesBepaler, keuzeMogelijkBepaler, defaultKeuzeBepaler, 
               returnVastGeenKeuze?false: materiaalbrok.Opties.Any(optie => optie.StatusPerTypologie!=null && optie.StatusPerTypologie.Any(status => !status.Value.IsToegestaan)));
        }
        #endregion
    }
}
