/*
 * Holds a mutex for the span of a using block: the constructor waits for it and Dispose releases
 * it.
 */
using System;

class Lock : IDisposable
{
    System.Threading.Mutex m_mut;

    public Lock(System.Threading.Mutex mut)
    {
        // Blocks until owned; Dispose must then run once on this same thread, since only the
        // owning thread can release a Mutex.
        mut.WaitOne();
        m_mut = mut;
    }

    void destroy()
    {
        m_mut.ReleaseMutex();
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
