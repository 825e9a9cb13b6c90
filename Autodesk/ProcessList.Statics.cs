using System;

using AmberCore.Igmap.Common;

/// <summary>
/// The static half of ProcessList: running imports, exports, merges and reprojections are registered
/// under their destination name, so that progress, cancel and remove calls find them by that name.
/// </summary>
partial class ProcessList
{
    private static System.Threading.Mutex m_mut = new System.Threading.Mutex();

    #region Statics methods
    /// <summary>
    /// Returns false when the name is already registered.
    /// </summary>
    public static bool Add(String name, IProcess process)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            if (null == m_pSelf)
                m_pSelf = new ProcessList();

            if (m_pSelf.m_processmap.ContainsKey(name))
                return false;

            m_pSelf.m_processmap.Add(name, process);
            return true;
        }
    }

    public static IProcess Find(String name)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            IProcess process = null;
            if (null != m_pSelf)
                m_pSelf.m_processmap.TryGetValue(name, out process);

            return process;
        }
    }

    /// <summary>
    /// Takes the process out of the list and returns it, or null when none is registered under the name.
    /// </summary>
    public static IProcess Remove(String name)
    {
        using (Lock lockobj = new Lock(m_mut))
        {
            IProcess process = null;
            if (null != m_pSelf && m_pSelf.m_processmap.TryGetValue(name, out process))
                m_pSelf.m_processmap.Remove(name);

            return process;
        }
    }
    #endregion
}
