/*
 * Computes the mask of possible option slots for a materiaalbrok node in the same way as for a
 * gebouwdeel. If BepaalGebouwbrokMag rejects the brok, only bit 0 is returned. Otherwise each
 * option is passed in order to ZetKeuzeMogelijk with a slot index starting at 1, and an empty
 * result falls back to 1. Unlike the gebouwdeel version, options are never treated as disabled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Logging;
using CylaZo.BlokDefinitie;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeMogelijkOptiesBepalerMaterialen : NodeMogelijkOptiesBepaler
    {
        #region Properties

        #region MateriaalbrokOpties
        public ObservableCollection<MateriaalbrokOptie> MateriaalbrokOpties { get; private set; }
        #endregion

        #region Definitie
        
        public Woning Definitie { get; private set; }
        #endregion

        #endregion

        #region Constructor
        public NodeMogelijkOptiesBepalerMaterialen(ObservableCollection<MateriaalbrokOptie> materiaalbrokOpties, Woning definitie)
        {
            MateriaalbrokOpties = materiaalbrokOpties;
            Definitie = definitie;
        }

        private ILog m_Logger = LogManager.GetLogger<NodeMogelijkOptiesBepalerMaterialen>();
        #endregion

        #region BepaalMogelijkeOpties
        /// <summary>
        /// Despite the name, the mask is built from the materiaalbrok options, one bit per option
        /// slot.
        /// </summary>
        public uint BepaalMogelijkeSets(List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            if (nodeInputWaarden == null)
            {
                // A null input list becomes empty, so requirements are evaluated without inputs.
                nodeInputWaarden = new List<WcGrNodeInputWaarde>();
            }

            // 1 leaves only slot 0 (no choice) possible when the brok is not allowed.
            uint keuzesMogelijk = 1;
            bool gebouwbrokIsVereist = BepaalGebouwbrokMag(nodeInputWaarden);
            if (gebouwbrokIsVereist)
            {
                keuzesMogelijk = BepaalMogelijkeKeuzeUitOpties(MateriaalbrokOpties, nodeInputWaarden, typologie);
            }
            return keuzesMogelijk;
        }
        #endregion

        #region BepaalMogelijkeKeuzeUitOpties
        private uint BepaalMogelijkeKeuzeUitOpties(IEnumerable<MateriaalbrokOptie> materiaalbrokOpties, List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            uint mogelijkeKeuze = 0;

            // Slot 0 is reserved, so the first option gets slot 1 and three options fill slots 1
            // to 3.
            var index = 1;
            foreach (MateriaalbrokOptie optie in materiaalbrokOpties)
            {
                byte effectieveTypologie = typologie;
                // Typology 0 is used when overrides are off and the option's grandparent is set.
                if (!Definitie.TypologieOverridesOpAlleNiveaus && optie.Parent.Parent != null)
                {
                    effectieveTypologie = 0;
                }
                // false is passed as the disabled flag, so only the requirement and typology
                // status can exclude an option.
                mogelijkeKeuze = ZetKeuzeMogelijk(mogelijkeKeuze, index, false, optie.Vereist, optie.Naam, optie.StatusPerTypologie, nodeInputWaarden, effectieveTypologie);
                ++index;
            }

            // Keeps the no-choice slot possible when no option passes.
            if (mogelijkeKeuze == 0) // indien de vereisten niet goed ingevuld zijn
            {
                mogelijkeKeuze = 1;
            }
            return mogelijkeKeuze;
        }
        #endregion
    }
}
