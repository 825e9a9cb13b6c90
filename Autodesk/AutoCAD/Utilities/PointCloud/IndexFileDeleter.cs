/*
 * Holds a native IIndexFileDeleter pointer and follows the dispose pattern, where Dispose calls
 * destroy through Dispose(true) and then suppresses finalization.
 */
using System;

using AmberCore.LidarAccessAPI.Core;

namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    public partial class IndexFileDeleter : IDisposable

    {
        unsafe IIndexFileDeleter* m_imp;
        #region IDisposable Members
        protected virtual void Dispose(bool isDisposing)
        {
            // destroy runs only on the explicit Dispose path.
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
