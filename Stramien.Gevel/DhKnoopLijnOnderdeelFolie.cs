/*
 * Part type that only adds the constant item name "folie" to DhKnoopLijnOnderdeel.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelFolie : DhKnoopLijnOnderdeel
    {
        public const string OpbouwItemNaam = "folie";

        public DhKnoopLijnOnderdeelFolie(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
