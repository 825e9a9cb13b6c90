/*
 * Hip-rafter part: all behaviour comes from DhKnoopLijnOnderdeelGording; it only adds the name
 * "keper(balk)".
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelHoekkeperbalk : DhKnoopLijnOnderdeelGording {
        #region Constanten
        public const string OpbouwItemNaam = "keper(balk)";
        #endregion

        public DhKnoopLijnOnderdeelHoekkeperbalk(DhInstantie instantie) : base(instantie) {
        }
    }
}
