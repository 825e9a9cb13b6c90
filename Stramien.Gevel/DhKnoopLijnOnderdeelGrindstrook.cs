/*
 * Part type that only adds the constant item name "grindstrook" to DhKnoopLijnOnderdeel.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGrindstrook : DhKnoopLijnOnderdeel
    {
        public const string OpbouwItemNaam = "grindstrook";

        public DhKnoopLijnOnderdeelGrindstrook(DhInstantie instantie) : base(instantie)
        {
        }
    }
}
