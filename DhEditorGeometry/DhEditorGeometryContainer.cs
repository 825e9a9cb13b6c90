/*
 * Holds the whole editor model: one grid plus lists of constructions and fixed elements. The
 * converter fills it when reading a geometry and walks it in that order when writing one.
 */
using System.Collections.Generic;

namespace DhEditorGeometry
{
    public class DhEditorGeometryContainer
    {
        public DhEditorGeometryContainer()
        {
            Grid = new DhEditorGeometryGrid();
            Constructions = new List<DhEditorGeometryConstruction>();
            FixedElements = new List<DhEditorGeometryFixedElement>();
        }

        /// <summary>
        /// This property has a setter because reading a geometry replaces the grid with one sized
        /// from the geometry's counts.
        /// </summary>
        public DhEditorGeometryGrid Grid { get; set; }
        public List<DhEditorGeometryConstruction> Constructions { get; }
        public List<DhEditorGeometryFixedElement> FixedElements { get; }
    }
}
