/*
 * Plain data for one roof plane: an id, a normal with a distance, its boundary segments, and its
 * lowest and highest line.
 */
using DhGeometrie;
using System.Collections.Generic;

namespace DhDaken
{
    public class DakvlakData
    {
        public DakvlakData()
        {
            // Boundary starts as an empty list, so callers can add to it straight away.
            Boundary = new List<DhGeLijnSegment>();
        }

        public string Id { get; set; }
        public DhGeRichting Normaal { get; set; }
        public double Dist { get; set; }
        public List<DhGeLijnSegment> Boundary { get; set; }
        public DhGeLijnSegment LowestLine { get; set; }
        public DhGeLijnSegment HighestLine { get; set; }
    }
}
