/*
 * Exposes a stored file name and a fixed intensity range alongside a native IPointCloudDataFile
 * pointer, and follows the dispose pattern, where Dispose runs destroy through Dispose(true).
 */
using System;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.IsdCodecAPI.Core;

namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    public partial class ISDFileInfo :IDisposable
    {        
        unsafe IPointCloudDataFile* m_imp;
        String m_fName;

        public String Name
        {
            get
            {
                return m_fName;
            }
        }

        /// <summary>
        /// Always 0, whatever the file holds; together with IntensityMax it gives a fixed 0 to 255
        /// range.
        /// </summary>
        public float IntensityMin
        {
            get
            {
                return 0f;

            }
        }

        public float IntensityMax
        {
            get
            {
                return 255f;

            }
        }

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
