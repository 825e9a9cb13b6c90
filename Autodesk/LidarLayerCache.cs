/*
 * Maps numeric handles to opened point cloud layers in a lazily created, process-wide SortedList
 * guarded by one mutex. Open picks a vector or raster layer for the file, opens it, and for layers
 * over 200 objects builds a pyramid and reopens before registering the handle; a failed open
 * returns 0. Find, both Close overloads and the handle counter all run inside the same Lock, and
 * Kill disposes the cache, which closes every layer.
 */
using System;
using System.Collections.Generic;

using AmberCore.Igmap.Common;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.LidarAccessAPI.PyramidBuilder;

class LidarLayerCache :IDisposable
{
    SortedList<UInt32, LidarLayer> m_llmap;

    private static LidarLayerCache m_pSelf = null;
    /// <summary>
    /// Last handle issued; incremented before use, so the first generated handle is 1 and 0 stays
    /// free to mean failure.
    /// </summary>
    static UInt32 m_handleSeed = 0;

    private static System.Threading.Mutex m_mut = new System.Threading.Mutex();

    LidarLayerCache()
    {
        m_llmap = new SortedList<UInt32, LidarLayer>();
    }

    /// <summary>
    /// Closes every layer but leaves the entries in the map.
    /// </summary>
    void destroy()
    {
        foreach (KeyValuePair<UInt32, LidarLayer> lpair in m_llmap)
        {
            lpair.Value.Close();
        }
    }

    #region Statics methods 

    /// <summary>
    /// Reopens a file under caller-supplied handles; return values are discarded, so a handle whose
    /// open fails is left unregistered.
    /// </summary>
    public static void Open(String str, List<UInt32> handles)
    {
        foreach (UInt32 handle in handles)
        {
            Open(str, handle);
        }        
    }

    public static UInt32 Open(String str)
    {
        return Open(str, 0);
    }

    /// <summary>
    /// A handle of 0 asks for a new one, and each such call consumes a seed value even when the
    /// open fails: with the seed at 3, a failed open returns 0 and leaves the seed at 4, so the
    /// next success gets 5.
    /// </summary>
    static UInt32 Open( String str, UInt32 handle)
    {
        LidarLayer layer = null;
        using (Lock lockobj = new Lock(m_mut))
        {
            if(0==handle)
            {
                ++m_handleSeed;
                handle = m_handleSeed;
            }

            try
            {
                if(null==m_pSelf)
                {
                   m_pSelf = new LidarLayerCache();
                }

               bool bVectorLayer = Module1.isVectorFile(str);
               if (bVectorLayer)       
                   layer = new VectorLayer();
               else
                   layer = new RasterLayer();

               if (!layer.Open(str))
                   layer = null;

                if(null!=layer)
                {
                    // Layers with more than 200 objects need a valid pyramid and a CountJagges of
                    // at least 2; otherwise the pyramid is built and the layer reopened.
                    if (layer.CountObjects > 200)
                    {
                        if (!layer.IsPyramidValid || layer.CountJagges < 2)
                        {
                            UInt64 space = 0;
                            PyramidBuilder pBuilder = new PyramidBuilder();
                            bool bReopened = false;

                            if (pBuilder.CheckFreeDiskSpace(str, ref space))
                            {
                                if (pBuilder.BuildPyramid(str))
                                {
                                    layer.Close();
                                    bReopened = layer.Open(str);
                                }
                            }
                            // If the disk check, the build or the reopen fails, the layer is
                            // dropped and Open returns 0.
                            if (!bReopened)
                                layer = null;
                        }
                    }
                }
            }
            catch (BaseException)
            {
                // A BaseException from any step counts as a failed open.
                layer = null;
            }

            if (null != layer)
            {
                // SortedList.Add throws ArgumentException when a caller-supplied handle is already
                // registered; it is not caught here and leaves the method, with the mutex released
                // by the using block.
                m_pSelf.m_llmap.Add(handle, layer);
            }
            else
                return 0;
        }
        return handle;
    }

    /// <summary>
    /// Returns null when the cache was never created or the handle is unknown.
    /// </summary>
    public static LidarLayer Find(UInt32 handle)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            LidarLayer layer = null;
            if(null!=m_pSelf)
                if (!m_pSelf.m_llmap.TryGetValue(handle, out layer))
                    layer = null;

            return layer;
        }
    }

    public static List<UInt32> Close(String str)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            List<UInt32> handles = new List<UInt32>();
            if (null == m_pSelf)
               m_pSelf = new LidarLayerCache();

            // Keys are collected first and removed after the loop, since removing from a
            // SortedList while enumerating it throws InvalidOperationException.
            foreach (KeyValuePair<UInt32, LidarLayer> lpair in m_pSelf.m_llmap)
            {
                // String equality is exact and case-sensitive, so a path spelled differently does
                // not match.
                if (lpair.Value.FileName == str)
                {
                    {
                        lpair.Value.Close();
                    }

                    handles.Add(lpair.Key);
                }
            }

            foreach (UInt32 handle in handles)
            {
                m_pSelf.m_llmap.Remove(handle);
            }

            return handles;
        }
    }

    public static void Close(UInt32 handle)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            LidarLayer layer = null;

            // An uncreated cache or an unknown handle is silently ignored.
            if (null == m_pSelf)
               return;

            if (!m_pSelf.m_llmap.TryGetValue(handle, out layer))
                return;

            {
                layer.Close();
            }
             m_pSelf.m_llmap.Remove(handle);

        }
    }

    public static void Kill()
    {
        if (null != m_pSelf)
            m_pSelf.Dispose();
    }
    #endregion

    #region IDisposable Members
    protected virtual void Dispose(bool isDisposing)
    {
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
