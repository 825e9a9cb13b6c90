/*
 * Roof tile with fixed dimensions whose working width defaults to its width.
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelKnikpan : DhKnoopLijnOnderdeelMaatvast {
        #region Constanten
        public const string OpbouwItemNaam = "dakpan";
        #endregion

        #region Constructors
        public DhKnoopLijnOnderdeelKnikpan(DhInstantie instantie) : base(instantie) {
        }
        #endregion
        /// <summary>
        /// With no "werkende breedte" property and a breedte of 300, this returns 300.
        /// </summary>
        public double WerkendeBreedte =>  leesDoubleWaarde("werkende breedte", Breedte);
    }
}
