namespace Stramien.Gevel
{
    /// <summary>
    /// De geometrie van een vloervlak (en van een indeling, die erop voortbouwt).
    /// </summary>
    public class DhConstructieDeelVloerVlakGeometrie : DhConstructieDeelGeometrie
    {
        public DhConstructieDeelVloerVlakGeometrie(DhConstructieDeel constructieDeel) : base(constructieDeel) { }
    }
}
