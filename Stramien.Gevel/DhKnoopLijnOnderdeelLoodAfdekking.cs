/*
 * Internal extrusion part with item name "afdekking" and no overrides, so it keeps the base
 * extrusion behaviour.
 */
using DhObject;

namespace Stramien.Gevel
{
    class DhKnoopLijnOnderdeelLoodAfdekking : DhKnoopLijnOnderdeelExtrusie
    {
        public const string OpbouwItemNaam = "afdekking";
        public DhKnoopLijnOnderdeelLoodAfdekking(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
