/*
 * Polygon stored as a flat point list plus StartIndices into that list; the converter passes both
 * directly to DhGePolygoon.
 */
using System.Collections.Generic;

namespace DhEditorGeometry
{
    public class DhEditorGeometryPolygon
    {
        public DhEditorGeometryPolygon()
        {
            Points = new List<DhEditorGeometryPoint>();
            StartIndices = new List<int>();
        }

        public List<DhEditorGeometryPoint> Points { get; }
        public List<int> StartIndices { get; }
    }
}
