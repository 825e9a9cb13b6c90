/*
 * Derives the possible options, as a uint, from a node's input values for one typology.
 */
using System.Collections.Generic;
using ElriTra;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public interface IMogelijkeOptiesBepaler
    {
        uint BepaalMogelijkeOpties(List<WcGrNodeInputWaarde> nodeInputWaarden, byte typologie);
    }
}
