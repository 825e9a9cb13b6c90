/*
 * Finishing-layer part: a plate part that only adds the component name "afwerking".
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelAfwerking : DhKnoopLijnOnderdeelPlaat {
        #region Constanten
        public const string OpbouwItemNaam = "afwerking";
        #endregion

        public DhKnoopLijnOnderdeelAfwerking(DhInstantie instantie) : base(instantie) {
        }
    }
}
