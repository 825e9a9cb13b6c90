/*
 * Wall-coping part built as an extrusion under the name "muurafdekker", with nothing beyond its
 * constructor.
 */
using DhGeometrie;
using DhObject;

namespace Stramien.Gevel {
    public class DhKnoopLijnOnderdeelMuurAfdekker : DhKnoopLijnOnderdeelExtrusie {
        public const string OpbouwItemNaam = "muurafdekker";

        public DhKnoopLijnOnderdeelMuurAfdekker(DhInstantie instantie) : base(instantie) {
        }
    }
}
