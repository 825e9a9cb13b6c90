/*
 * Holds the number of grid lines on each axis and the spacings between consecutive lines, with N-1
 * spacings for N lines.
 */
using System.Collections.Generic;

namespace DhEditorGeometry
{
    public class DhEditorGeometryGrid
    {
        /// <summary>
        /// Creates an empty grid with zero counts and empty size lists.
        /// </summary>
        public DhEditorGeometryGrid()
        {
            NX = 0;
            NY = 0;
            NZ = 0;
            XSizes = new List<double>();
            YSizes = new List<double>();
            ZSizes = new List<double>();
        }
        /// <summary>
        /// Pre-fills each size list with N-1 zeros, so NX = 3 gives XSizes [0, 0]. A count of 0
        /// gives a capacity of -1, which makes the List constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DhEditorGeometryGrid(int _NX, int _NY, int _NZ)
        {
            NX = _NX;
            NY = _NY;
            NZ = _NZ;
            XSizes = new List<double>(_NX - 1);
            for (int i = 0; i < NX - 1; ++i)
            {
                XSizes.Add(0);
            }
            YSizes = new List<double>(_NY - 1);
            for (int i = 0; i < NY - 1; ++i)
            {
                YSizes.Add(0);
            }
            ZSizes = new List<double>(_NZ - 1);
            for (int i = 0; i < NZ - 1; ++i)
            {
                ZSizes.Add(0);
            }
        }

        public int NX { get; }
        public int NY { get; }
        public int NZ { get; }
        public List<double> XSizes { get; }
        public List<double> YSizes { get; }
        public List<double> ZSizes { get; }
    }
}
