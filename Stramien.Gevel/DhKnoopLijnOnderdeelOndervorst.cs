/*
 * Extrusion part with item name "ondervorst" and no overrides, so it uses the base GeefExtrusie
 * behaviour.
 */
using DhGeometrie;
using DhObject;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelOndervorst : DhKnoopLijnOnderdeelExtrusie
    {
        public const string OpbouwItemNaam = "ondervorst";

        public DhKnoopLijnOnderdeelOndervorst(DhInstantie instantie) :
            base(instantie)
        {
        }
    }
}
