/*
 * Pairs a geometric segment with the name of its knooplijn.
 */
using DhGeometrie;

namespace DhDaken
{
    public class DhDakZijdeSegment
    {
        public DhGeSegment Segment { get; set; }
        public string Knooplijn { get; set; }

    }
}
