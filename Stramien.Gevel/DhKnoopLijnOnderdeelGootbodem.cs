/*
 * Plate-based part that only adds the item name "gootbodem" to DhKnoopLijnOnderdeelPlaat.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGootbodem : DhKnoopLijnOnderdeelPlaat
    {
        public const string OpbouwItemNaam = "gootbodem";

        public DhKnoopLijnOnderdeelGootbodem(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
