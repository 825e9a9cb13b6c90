using DhObject;

namespace Stramien.Gevel
{
    /// <summary>
    /// Het vlak van een balkon.
    /// </summary>
    public class DhBalkonVlak : DhConstructieDeel
    {
        public DhBalkonVlak(DhInstantie instantie) : base(instantie) { }
    }
}
