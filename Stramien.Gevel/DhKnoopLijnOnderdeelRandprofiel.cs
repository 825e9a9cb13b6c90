/*
 * Edge-profile part built as an extrusion under the name "randprofiel", adding nothing else.
 */
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelRandprofiel : DhKnoopLijnOnderdeelExtrusie {
        public const string OpbouwItemNaam = "randprofiel";

        public DhKnoopLijnOnderdeelRandprofiel(DhInstantie instantie) : base(instantie) {
        }
    }
}
