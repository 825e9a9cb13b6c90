using System.Collections.Generic;
using DhGeometrie;
using DhObject;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een deel van een binnenwand.
    /// </summary>
    public class DhBinnenGevelDeel : DhConstructieDeel
    {
        public DhBinnenGevelDeel(DhInstantie instantie) : base(instantie) { }

        /// <summary>Its room constructions bound rooms as an inner wall of its layout.</summary>
        public override List<DhRuimteConstructie> GeefRuimteConstructies(DhGeTransformatie Trans = null)
        {
            var lijst = base.GeefRuimteConstructies(Trans);
            lijst?.ForEach(r => r.Type = DhRuimteConstructie.ConstructieType.Binnenwand);
            return lijst;
        }
    }
}
