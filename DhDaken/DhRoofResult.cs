using DhGeometrie;
using System.Collections.Generic;

namespace DhDaken
{
    /// <summary>
    /// Dit object bestaat uitsluitend om het graphisch resultaat van een dak berekening te serializen
    /// </summary>
    public class DhRoofResult
    {
        /// <summary>
        /// The geometry the roof calculation started from, kept so the result can be serialized
        /// together with it.
        /// </summary>
        public DhGeGeometrie InputGeometry { get; set; }
        public List<DhGeOppervlak> RoofPlanes { get; set; }
        public DhGeOppervlak Footprint { get; set; }

        /// <summary>
        /// outer list per roofplane face
        /// inner list per roofplane lijnsegment
        /// </summary>
        public List<List<DhRoofSegmentInputData>> InputData { get; set; }

        /// <summary>
        /// outer list per roofplane lijnfragment
        /// inner list per dakzijde segment (1 per knooplijn)
        /// </summary>
        public List<List<DhDakZijdeSegment>> KnoopLijnen { get; set; }
    }
}
