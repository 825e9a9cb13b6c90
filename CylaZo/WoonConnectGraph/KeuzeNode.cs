/*
 * KeuzeNode adapts a choice node to the WcGrKeuzeNode base type, holding the node's identity and
 * choice count as settable properties and handing both graph queries to two evaluator objects
 * supplied at construction. GeefDefaultKeuze goes to the default-choice evaluator and
 * MogelijkeKeuzes to the possible-options evaluator. The constructor does not set GraphNodeId, so
 * it keeps its default of 0 until the caller assigns it.
 */
using System.Collections.Generic;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph
{
    public class KeuzeNode : WcGrKeuzeNode
    {
        private IDefaultKeuzeBepaler mNodeDefaultKeuzeBepaler;
        private IMogelijkeOptiesBepaler mNodeMogelijkOptiesBepaler;

        #region Properties
        /// <summary>
        /// Count of choices this node offers, as given to the constructor.
        /// </summary>
        public override byte AantalKeuzes { get; set; }
        public override int ApplicatieNodeId { get; set; }
        public override int GraphNodeId { get; set; }
        public override string ApplicatieNodeTag { get; set; }
        /// <summary>
        /// Defaults to true through the optional constructor argument.
        /// </summary>
        public override bool MogelijkeKeuzesIsTypologieAfhankelijk { get; set; }
        #endregion Properties

        #region WcGrKeuzeNode overrides
        public override byte GeefDefaultKeuze(byte typologie)
        {
            return mNodeDefaultKeuzeBepaler.BepaalDefaultKeuze(typologie);
        }

        /// <summary>
        /// Returns a uint, which the extensions' ToBit suggests is a mask with one bit per choice
        /// index.
        /// </summary>
        public override uint MogelijkeKeuzes(List<WcGrNodeInputWaarde> NodeInputWaarden, byte Typologie)
        {
            return mNodeMogelijkOptiesBepaler.BepaalMogelijkeOpties(NodeInputWaarden, Typologie);
        }
        #endregion WcGrKeuzeNode overrides
        #region Constructors
        public KeuzeNode(int applicatieNodeId, string applicatieNodeTag, byte aantalKeuzes, 
            IDefaultKeuzeBepaler nodeDefaultKeuzeBepaler, IMogelijkeOptiesBepaler nodeMogelijkOptiesBepaler, bool mogelijkeKeuzesIsTypologieAfhankelijk = true)
        {
            ApplicatieNodeId = applicatieNodeId;
            ApplicatieNodeTag = applicatieNodeTag;
            AantalKeuzes = aantalKeuzes;

            mNodeDefaultKeuzeBepaler = nodeDefaultKeuzeBepaler;
            mNodeMogelijkOptiesBepaler = nodeMogelijkOptiesBepaler;
            MogelijkeKeuzesIsTypologieAfhankelijk = mogelijkeKeuzesIsTypologieAfhankelijk;
        }
        #endregion Constructors
    }
}
