/*
 * Extrusion part that only adds the item name "gootplank"; its extrusion comes unchanged from the
 * base class.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGootPlank : DhKnoopLijnOnderdeelExtrusie
    {
        public const string OpbouwItemNaam = "gootplank";

        public DhKnoopLijnOnderdeelGootPlank(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
