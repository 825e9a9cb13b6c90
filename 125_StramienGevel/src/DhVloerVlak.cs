using DhObject;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een vloervlak (begane grond, verdieping, kruipruimte of principeplattegrond).
    /// </summary>
    public class DhVloerVlak : DhConstructieDeel
    {
        public DhVloerVlak(DhInstantie instantie) : base(instantie)
        {
            mConstructieDeelGeometrie = new DhConstructieDeelVloerVlakGeometrie(this);
        }
    }
}
