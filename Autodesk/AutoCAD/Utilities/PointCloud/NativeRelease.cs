/*
 * Gives each of the nine partial wrapper classes the same private destroy, which passes m_imp to
 * Module1.FreeMemory. FreeMemory calls Marshal.FreeHGlobal, so m_imp has to point to memory from
 * Marshal.AllocHGlobal, as Module1.AllocateMemory returns.
 */
namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    // The release half of the wrappers: destroy frees the native object that m_imp points to and clears the
    // pointer, so that a second Dispose does nothing.

    public partial class FileCopier
    {
        private unsafe void destroy()
        {
            // The null check skips FreeMemory for a wrapper that was already destroyed or never
            // received a native object.
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            // Clearing after the check is harmless when m_imp is already null. Once cleared, a
            // later destroy cannot free the same block twice.
            m_imp = null;
        }
    }

    public partial class FileExporter
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class FileImporter
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class FileMerger
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class GridCreator
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class ISDFileInfo
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class IndexFileDeleter
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class LASFileInfo
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }

    public partial class PointDeleter
    {
        private unsafe void destroy()
        {
            if (m_imp != null)
                Module1.FreeMemory(m_imp);
            m_imp = null;
        }
    }
}
