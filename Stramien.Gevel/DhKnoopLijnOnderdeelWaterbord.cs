/*
 * Sill-board part identified by "waterbord"; all of its behaviour comes from
 * DhKnoopLijnOnderdeelPlaat.
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelWaterbord : DhKnoopLijnOnderdeelPlaat {
        public const string OpbouwItemNaam = "waterbord";

        public DhKnoopLijnOnderdeelWaterbord(DhInstantie instantie) : base(instantie) {
        }
    }
}
