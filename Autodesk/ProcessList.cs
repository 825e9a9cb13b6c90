/*
 * Holds processes keyed by string in a SortedList and, on Dispose, asks each one to terminate.
 */
using System;
using System.Collections.Generic;

using AmberCore.Igmap.Common;

partial class ProcessList : IDisposable
{
    SortedList<String, IProcess> m_processmap;

    private static ProcessList m_pSelf = null;

    ProcessList() 
    {
        m_processmap = new SortedList<String,IProcess>();
    }

    void destroy()
    {
        foreach (KeyValuePair<String, IProcess> ip in m_processmap)
        {
            // A BaseException from one process is swallowed so the remaining processes are still
            // terminated.
            try
            {
                ip.Value.TerminateProcess();
            }
            catch (BaseException)
            {
            }
        }           
    }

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
