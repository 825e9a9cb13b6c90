/*
 * Editor data for a construction: a polygon outline, a thickness and a list of openings, where
 * each opening is also an element with its own polygon. Both types inherit their name and
 * identifier strings from DhEditorGeometryElement.
 */
using System.Collections.Generic;
using DhGeometrie;

namespace DhEditorGeometry
{
    public class DhEditorGeometryConstruction : DhEditorGeometryElement
    {
        public DhEditorGeometryConstruction()
        {
            Polygon = new DhEditorGeometryPolygon();
            Thickness = 0;
            Openings = new List<DhEditorGeometryOpening>();
        }

        public DhEditorGeometryPolygon Polygon { get; }
        public double Thickness { get; set; }
        /// <summary>
        /// The converter fills this list when reading a geometry, by matching opening names to
        /// construction names.
        /// </summary>
        public List<DhEditorGeometryOpening> Openings { get; }
    };

    public class DhEditorGeometryOpening : DhEditorGeometryElement
    {
        public DhEditorGeometryOpening()
        {
            Polygon = new DhEditorGeometryPolygon();
        }

        public DhEditorGeometryPolygon Polygon { get; }

    };
}
