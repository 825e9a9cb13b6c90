/*
 * Ridge and hip tile with fixed dimensions, adding a WerkendeBreedte read from "werkende breedte".
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelChaperonePan : DhKnoopLijnOnderdeelMaatvast {
        #region Constanten
        public const string OpbouwItemNaam = "nok-, kepervorst";
        #endregion

        #region Constructors
        public DhKnoopLijnOnderdeelChaperonePan(DhInstantie instantie) : base(instantie) {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns 0 when the property is missing, unlike the knikpan, which falls back to Breedte.
        /// </summary>
        public virtual double WerkendeBreedte {
            get { return leesDoubleWaarde("werkende breedte"); }
        }
        #endregion
    }
}
