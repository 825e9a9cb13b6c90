/*
 * Returns the same fixed default slot for every typology and every mask; the factories here pass
 * 1.
 */
namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeDefaultKeuzeBepalerVasteWaarde : IDefaultKeuzeBepaler
    {
        #region Properties

        #region DefaultWaarde
        public byte DefaultWaarde { get; private set; }
        #endregion

        #endregion

        #region Constructor
        public NodeDefaultKeuzeBepalerVasteWaarde(byte defaultWaarde)
        {
            DefaultWaarde = defaultWaarde;
        }
        #endregion

        #region BepaalDefaultKeuze
        public byte BepaalDefaultKeuze(byte typologie)
        {
            return DefaultWaarde;
        }

        /// <summary>
        /// The mask of possible options is ignored.
        /// </summary>
        public byte BepaalDefaultKeuze(uint MogelijkeOpties, byte typologie)
        {
            return BepaalDefaultKeuze(typologie);
        }
        #endregion
    }
}
