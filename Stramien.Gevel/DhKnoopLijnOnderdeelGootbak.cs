/*
 * Subclass of DhKnoopLijnOnderdeelGoot that adds nothing beyond its constructor.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGootbak : DhKnoopLijnOnderdeelGoot
    {
        public DhKnoopLijnOnderdeelGootbak(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
