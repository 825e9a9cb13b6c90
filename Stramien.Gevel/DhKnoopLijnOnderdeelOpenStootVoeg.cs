/*
 * Open head-joint part that derives directly from DhKnoopLijnOnderdeel under the name
 * "OpenStrootVoeg".
 */
using DhObject;

namespace Stramien.Gevel {
    internal class DhKnoopLijnOnderdeelOpenStootVoeg : DhKnoopLijnOnderdeel {
        #region Constanten
        public const string OpbouwItemNaam = "OpenStrootVoeg";
        #endregion

        public DhKnoopLijnOnderdeelOpenStootVoeg(DhInstantie instantie) : base(instantie) {
        }
    }
}
