/*
 * Plate-based part that only adds the item name "muurplank" to DhKnoopLijnOnderdeelPlaat.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelMuurplank : DhKnoopLijnOnderdeelPlaat
    {
        public const string OpbouwItemNaam = "muurplank";

        public DhKnoopLijnOnderdeelMuurplank(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
