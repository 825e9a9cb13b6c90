/*
 * Subclass of the gording part that only declares its own item name "nokgording", hiding the
 * inherited constant.
 */
using DhObject;
using DhGeometrie;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelNokGording : DhKnoopLijnOnderdeelGording
    {
        public const string OpbouwItemNaam = "nokgording";

        public DhKnoopLijnOnderdeelNokGording(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
