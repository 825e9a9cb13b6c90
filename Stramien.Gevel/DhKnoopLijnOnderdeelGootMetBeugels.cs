/*
 * Subclass of DhKnoopLijnOnderdeelGoot with no additions; it inherits all extrusion and offset
 * behaviour.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGootMetBeugels : DhKnoopLijnOnderdeelGoot
    {
        public DhKnoopLijnOnderdeelGootMetBeugels(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
