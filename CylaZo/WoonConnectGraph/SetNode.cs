/*
 * SetNode adapts a material-set node to the WcGrSetNode base type, holding its identity, choice
 * count and set count and passing each graph question to one of three evaluators given at
 * construction. MogelijkeSets gives the allowed sets for the current inputs and typology.
 * IsKeuzeMogelijk tests one choice against such a set value. GeefDefaultOfGeldigeKeuze picks a
 * choice from it. The mask that MogelijkeSets returns is the value the other two methods take as
 * MogelijkeSets, so callers normally obtain it first. As with KeuzeNode, GraphNodeId is left at 0
 * by the constructor.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using ElriTra;

namespace CylaZo.WoonConnectGraph
{
    public class SetNode : WcGrSetNode
    {
        #region Private members
        Dictionary<byte, uint> OptieMateriaalSets = new Dictionary<byte, uint>();
        public const int GEEN_DEFAULT = 255;
        private NodeMogelijkOptiesBepalerMaterialen mNodeMogelijkOptiesBepaler;
        private NodeKeuzeMogelijkBepalerMaterialen mNodeKeuzeMogelijkBepaler;
        private IDefaultKeuzeBepaler mNodeDefaultKeuzeBepaler;

        #endregion

        #region Properties

        public override byte AantalKeuzes { get; set; }
        public override byte AantalSets { get; set; }
        public override int ApplicatieNodeId { get; set; }
        public override int GraphNodeId { get; set; }
        public override bool MogelijkeSetsIsTypologieAfhankelijk { get; set; }
        public override string ApplicatieNodeTag { get ; set ; }
        #endregion

        #region WcGrSetNode overrides
        /// <summary>
        /// Unlike KeuzeNode, the default choice depends on the currently allowed sets as well as
        /// the typology.
        /// </summary>
        public override byte GeefDefaultOfGeldigeKeuze(uint MogelijkeSets, byte Typologie)
        {
            return mNodeDefaultKeuzeBepaler.BepaalDefaultKeuze(MogelijkeSets, Typologie);
        }

        public override bool IsKeuzeMogelijk(byte KeuzeId, uint MogelijkeSets)
        {
            return mNodeKeuzeMogelijkBepaler.BepaalKeuzeMogelijk(KeuzeId, MogelijkeSets);
        }

        public override uint MogelijkeSets(List<WcGrNodeInputWaarde> NodeInputWaarden, byte Typologie)
        {
            return mNodeMogelijkOptiesBepaler.BepaalMogelijkeSets(NodeInputWaarden, Typologie);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The last argument sets MogelijkeSetsIsTypologieAfhankelijk despite its name and defaults
        /// to true.
        /// </summary>
        public SetNode(int applicatieNodeId, string applicatieNodeTag, byte aantalKeuzes, byte aantalSets, NodeMogelijkOptiesBepalerMaterialen nodeMogelijkOptiesBepaler, NodeKeuzeMogelijkBepalerMaterialen nodeKeuzeMogelijkBepaler, IDefaultKeuzeBepaler nodeDefaultKeuzeBepaler, bool mogelijkeKeuzesIsTypologieAfhankelijk = true)

        {
            ApplicatieNodeId = applicatieNodeId;
            ApplicatieNodeTag = applicatieNodeTag;
            AantalKeuzes = aantalKeuzes;
            AantalSets = aantalSets;
            
            mNodeDefaultKeuzeBepaler = nodeDefaultKeuzeBepaler;
            mNodeKeuzeMogelijkBepaler = nodeKeuzeMogelijkBepaler;
            mNodeMogelijkOptiesBepaler = nodeMogelijkOptiesBepaler;

            MogelijkeSetsIsTypologieAfhankelijk = mogelijkeKeuzesIsTypologieAfhankelijk;
        }
        #endregion

    }
}
