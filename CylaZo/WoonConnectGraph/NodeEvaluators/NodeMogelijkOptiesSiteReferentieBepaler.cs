/*
 * Marks every slot from 1 to AantalKeuzes - 1 as possible, whatever the inputs and typology. Slot
 * 0 is excluded unless no slot got set, in which case the result is 1.
 */
using System.Collections.Generic;
using Common.Logging;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeMogelijkOptiesSiteReferentieBepaler : IMogelijkeOptiesBepaler
    {
        #region ApplicatieNodeIds
        /// <summary>
        /// Not read by BepaalMogelijkeOpties.
        /// </summary>
        public Dictionary<int, ApplicatieNodesListElement> ApplicatieNodeIds { get; set; }
        #endregion

        #region AantalKeuzes

        public int AantalKeuzes { get; set; }
        #endregion
        public uint BepaalMogelijkeOpties(List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            uint keuzesMogelijk = 0;
            // Example: AantalKeuzes 4 sets the bits for slots 1, 2 and 3. A value of 0 or 1 skips
            // the loop.
            for(int i=1;i<AantalKeuzes;i++)
            {
                uint mogelijkeKeuze = WoonConnectGraphExtensions.ToBit(i);
                keuzesMogelijk = keuzesMogelijk | mogelijkeKeuze;
            }
            // Only reached when AantalKeuzes is at most 1; slot 0 is then the sole possibility.
            if (keuzesMogelijk == 0) // indien de vereisten niet goed ingevuld zijn
            {
                keuzesMogelijk = 1;
            }
            return keuzesMogelijk;
        }
        private ILog m_Logger = LogManager.GetLogger<NodeMogelijkOptiesSiteReferentieBepaler>();
    }
}
