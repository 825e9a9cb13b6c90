/*
 * Computes the mask for a two-slot gebouwmodule node. The result is 2 (only slot 1) when
 * BepaalGebouwbrokMag allows the module, and 1 (only slot 0) otherwise; the typology is not used.
 */
using Common.Logging;
using ElriTra;
using System.Collections.Generic;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeMogelijkOptiesBepalerGebouwmodule : NodeMogelijkOptiesBepaler, IMogelijkeOptiesBepaler
    {
        #region BepaalMogelijkeOpties
        public uint BepaalMogelijkeOpties(List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie)
        {
            // A null input list is treated as empty before the requirement is evaluated.
            if (nodeInputWaarden == null)
            {
                nodeInputWaarden = new List<WcGrNodeInputWaarde>();
            }

            uint keuzesMogelijk = 1;
            bool gebouwbrokIsVereist = BepaalGebouwbrokMag(nodeInputWaarden);
            if (gebouwbrokIsVereist)
            {
                // Bit 1 only: slot 0 is then not possible, so the module is always chosen.
                keuzesMogelijk = 2;
            }
            return keuzesMogelijk;
        }
        #endregion
        private ILog m_Logger = LogManager.GetLogger<NodeMogelijkOptiesBepalerGebouwmodule>();
    }
}
