/*
 * Holds a native IFileImporter pointer and releases it through the dispose pattern, where Dispose
 * routes into Dispose(true) and destroy before suppressing finalization.
 */
using System;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.IsdCodecAPI.Core;

namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    public partial class FileImporter :IDisposable
    {
        #region IDisposable Members
        unsafe IFileImporter* m_imp;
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
