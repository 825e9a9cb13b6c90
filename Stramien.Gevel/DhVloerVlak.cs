using System.Collections.Generic;
using DhGeometrie;
using DhObject;
using Stramien.Ruimte;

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

        /// <summary>Its room constructions bound rooms as a layout (its floor).</summary>
        public override List<DhRuimteConstructie> GeefRuimteConstructies(DhGeTransformatie Trans = null)
        {
            var lijst = base.GeefRuimteConstructies(Trans);
            lijst?.ForEach(r => r.Type = DhRuimteConstructie.ConstructieType.Indeling);
            return lijst;
        }
    }
}
