/*
 * Surface-based part that only adds the item name "isolatie" to DhKnoopLijnOnderdeelVlak.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelIsolatie : DhKnoopLijnOnderdeelVlak
    {
        public const string OpbouwItemNaam = "isolatie";

        public DhKnoopLijnOnderdeelIsolatie(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
