/*
 * Part type that only adds the constant item name "gording" to DhKnoopLijnOnderdeel.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGording : DhKnoopLijnOnderdeel
    {
        public const string OpbouwItemNaam = "gording";

        public DhKnoopLijnOnderdeelGording(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
