/*
 * Builds the graph node for a Gebouwdeel as a KeuzeNode. The node has one choice slot for each
 * option plus slot 0, a bepaler that turns inputs and typology into a mask of possible slots, and
 * a bepaler that picks the default slot from the option statuses. The last constructor flag is
 * true only when some option is not allowed for some typology. It is forced to false for a nested
 * gebouwdeel when typology overrides are not enabled on all levels.
 */
using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Factories
{
    class NodeFactoryGebouwdeel : INodeFactoryGebouw
    {
        #region Properties

        #region Tag
        /// <summary>
        ///  Tag om bij te houden of dit gebouwdeel uit een opgegeven etage, bouwlaag of vleugel komt.
        /// </summary>
        public string Tag { get; set; }
        #endregion

        #endregion

        #region CreateNode
        public iWcGrApplicatieNode CreateNode(Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Gebouwbrok gebouwbrok, Woning definitie, IEnumerable<Typologie> typologieen)
        {
            // The as-cast yields null for any other Gebouwbrok subtype, and the next line would
            // then throw a NullReferenceException.
            Gebouwdeel gebouwdeel = gebouwbrok as Gebouwdeel;

            // Slot 0 is the no-choice slot, so three options give 4 choices. The byte cast keeps
            // only the low eight bits.
            byte aantalKeuzes = (byte)(gebouwdeel.Opties.Count + 1);

            NodeMogelijkOptiesBepalerGebouwdeel mogelijkOptiesBepaler = new NodeMogelijkOptiesBepalerGebouwdeel(gebouwdeel.Opties, definitie)
            {
                GebouwbrokId = gebouwdeel.Id,
                GebouwbrokNaam = gebouwdeel.Naam,
                GebouwbrokExpressie = gebouwdeel.Vereist,
                ApplicatieNodeIds = applicatieNodeIds,
                Typologieen=typologieen
            };

            // 255 is the value the bepaler returns when no allowed default option exists.
            NodeDefaultKeuzeBepalerGebouwdeel defaultKeuzeBepaler= new NodeDefaultKeuzeBepalerGebouwdeel(gebouwdeel, definitie, 255, Tag);
            
            // Same rule the default bepaler uses to fall back to typology 0.
            bool returnVastGeenKeuze = !definitie.TypologieOverridesOpAlleNiveaus && gebouwdeel.Parent != null;
            return new KeuzeNode(gebouwdeel.Id, gebouwdeel.Naam + "{gebouwdeel}", aantalKeuzes, defaultKeuzeBepaler, mogelijkOptiesBepaler,
                returnVastGeenKeuze? false: gebouwdeel.Opties.Any(optie => optie.StatusPerTypologie!=null && optie.StatusPerTypologie.Any(status => !status.Value.IsToegestaan)));
        }
        #endregion
    }
}
