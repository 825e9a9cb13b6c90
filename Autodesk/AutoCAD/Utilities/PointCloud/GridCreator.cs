/*
 * Keeps a native IGridCreator pointer beside float radius and cell size values and a fill-gaps
 * flag, and follows the dispose pattern, where Dispose runs destroy through Dispose(true).
 */
using System;

using AmberCore.IgmapPlus.PlugIns.Vector;
using AmberCore.LidarAccessAPI.Core;

namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    public partial class GridCreator : IDisposable

    {
        unsafe IGridCreator* m_imp;
        float m_radius;
        float m_cellSize;
        bool m_fillGaps;

        #region IDisposable Members
        protected virtual void Dispose(bool isDisposing)
        {
            // With isDisposing false nothing is released.
            if (isDisposing)
            {
                destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
