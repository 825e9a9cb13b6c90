/*
 * Computes the mask of possible choice slots for a gebouwdeel node. When BepaalGebouwbrokMag
 * rejects the gebouwdeel for the given inputs, only bit 0 (no choice) is returned. Otherwise each
 * option is handed in order to ZetKeuzeMogelijk with a slot index starting at 1, along with its
 * disabled flag, requirement, name and typology statuses, and the bits build up into the result.
 * An empty result falls back to 1.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Logging;
using CylaZo.BlokDefinitie;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeMogelijkOptiesBepalerGebouwdeel : NodeMogelijkOptiesBepaler, IMogelijkeOptiesBepaler
    {
        #region Properties

        #region GebouwdeelOpties
        public ObservableCollection<GebouwdeelOptie> GebouwdeelOpties { get; private set; }
        #endregion

        #region Definitie
        public Woning Definitie { get; private set; }
        #endregion

        #endregion

        #region Constructor
        public NodeMogelijkOptiesBepalerGebouwdeel(ObservableCollection<GebouwdeelOptie> gebouwdeelOpties, Woning definitie)
        {
            GebouwdeelOpties = gebouwdeelOpties;
            Definitie = definitie;
        }

        private ILog m_Logger = LogManager.GetLogger<NodeMogelijkOptiesBepalerGebouwdeel>();
        #endregion

        #region BepaalMogelijkeOpties
        public uint BepaalMogelijkeOpties(List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            // A null input list is treated as empty, so requirements are evaluated with no inputs.
            if (nodeInputWaarden == null)
            {
                nodeInputWaarden = new List<WcGrNodeInputWaarde>();
            }

            // 1 means only slot 0 (no choice) is possible.
            uint keuzesMogelijk = 1;
            bool gebouwbrokIsVereist = BepaalGebouwbrokMag(nodeInputWaarden);
            if (gebouwbrokIsVereist)
            {
                keuzesMogelijk = BepaalMogelijkeKeuzeUitOpties(GebouwdeelOpties, nodeInputWaarden, typologie);
            }
            return keuzesMogelijk;
        }
        #endregion

        #region BepaalMogelijkeKeuzeUitOpties
        private uint BepaalMogelijkeKeuzeUitOpties(IEnumerable<GebouwdeelOptie> gebouwdeelOpties, List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            uint mogelijkeKeuze = 0;
            // Starts at 1 because slot 0 is reserved: option k is at slot k + 1, so three options
            // use slots 1 to 3.
            var index = 1;
            foreach (GebouwdeelOptie optie in gebouwdeelOpties)
            {
                byte effectieveTypologie = typologie;
                // Typology 0 is used when overrides are off and the option's grandparent is set.
                if (!Definitie.TypologieOverridesOpAlleNiveaus && optie.Parent.Parent != null)
                {
                    effectieveTypologie = 0;
                }
                mogelijkeKeuze = ZetKeuzeMogelijk(mogelijkeKeuze, index, optie.Uitgeschakeld, optie.Vereist, optie.Naam, optie.StatusPerTypologie, nodeInputWaarden, effectieveTypologie);
                ++index;
            }

            // Falling back to 1 keeps at least the no-choice slot possible.
            if (mogelijkeKeuze == 0) // indien de vereisten niet goed ingevuld zijn
            {
                mogelijkeKeuze = 1;
            }

            return mogelijkeKeuze;
        }
        #endregion
    }
}
