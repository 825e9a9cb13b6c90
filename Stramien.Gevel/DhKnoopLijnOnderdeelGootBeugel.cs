/*
 * Gutter-bracket part with fixed dimensions, identified by "gootbeugel" and adding no behaviour.
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelGootBeugel : DhKnoopLijnOnderdeelMaatvast {
        #region Constanten
        public const string OpbouwItemNaam = "gootbeugel";
        #endregion

        public DhKnoopLijnOnderdeelGootBeugel(DhInstantie instantie) : base(instantie) {
        }
    }
}
