/*
 * GraphInstantie holds one dwelling's graph instance definition together with its typology name
 * and index and the dwelling ids of its left and right neighbours. GraphInstantieId stays 0 until
 * WijkBuilder.GeefWijk assigns the id that the wijk returns.
 */
using ElriTra;

namespace CylaZo.WoonConnectGraph.Wijken
{
    public class GraphInstantie
    {
        internal GraphInstantie(WcGrWijkInfo.sWcGrGraphInstantieDefinitie wcGrGraphInstantieDefinitie, string typologie, int typologieAsIndex, int? linkerBuurId, int? rechterBuurId)
        {
            WcGrGraphInstantieDefinitie = wcGrGraphInstantieDefinitie;
            Typologie = typologie;
            TypologieAsIndex = typologieAsIndex;
            LinkerBuurId = linkerBuurId;
            RechterBuurId = rechterBuurId;
        }
        public WcGrWijkInfo.sWcGrGraphInstantieDefinitie WcGrGraphInstantieDefinitie { get; private set; }
        public int GraphInstantieId { get; internal set; }
        public string Typologie { get; private set; }
        public int TypologieAsIndex { get; private set; }
        public int? LinkerBuurId { get; private set; }
        public int? RechterBuurId { get; private set; }
    }
}
