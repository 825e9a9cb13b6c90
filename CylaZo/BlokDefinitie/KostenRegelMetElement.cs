/*
 * Pairs a new cost line with an element node, so that element's ancestors stay reachable from the
 * cost line through Afstamming.
 */
namespace CylaZo.BlokDefinitie
{
    public class KostenRegelMetElement
    {
        public NieuweKostenRegel KostenRegel { get; set; }

        public ElementMetVoorOuders Element { get; set; }

        public KostenRegelMetElement(NieuweKostenRegel kostenRegel, ElementMetVoorOuders element)
        {
            this.KostenRegel = kostenRegel;
            this.Element = element;
        }
    }
}
