/*
 * Part type that only adds the constant item name "kiezelbak" to DhKnoopLijnOnderdeel.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelKiezelbak : DhKnoopLijnOnderdeel
    {
        public const string OpbouwItemNaam = "kiezelbak";

        public DhKnoopLijnOnderdeelKiezelbak(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
