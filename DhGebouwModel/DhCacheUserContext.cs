/*
 * Keeps a per-thread stack of open contexts that turn caching on. Constructing one pushes it and
 * disposing pops it; when the thread's last context closes, every registered cache is cleared.
 * UseCache reports whether the calling thread has any open context. Registered caches sit in one
 * list shared by all threads and guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Logging;

namespace DhGebouwModel
{
    public class DhCacheUserContext : IDisposable
    {
        private bool disposed = false;

        // alle instanties die door de DhCacheUserContext geraakt kunnen worden moeten dit interface hebben met een ClearCache()
        [ThreadStatic]
        private static List<DhCacheUserContext> mStack = null;
        /// <summary>
        /// Shared across threads, so every access locks on this list.
        /// </summary>
        private static List<IDhCacheClass> mCacheClasses = new List<IDhCacheClass>();
        private static ILog m_Logger = LogManager.GetLogger<DhCacheUserContext>();

        public DhCacheUserContext()
        {
            this.Push();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose returns here, so it never pops the stack twice.
            if (this.disposed) return;

            if (disposing)
            {
                // release managed resources.
                this.Pop();
            }

            this.disposed = true;
        }

        protected void Pop()
        {
            m_Logger.Trace("Pop");
            // Removes the top entry, not necessarily this instance; only the count matters.
            GetStack().RemoveAt(GetStack().Count - 1);
            // With two nested contexts, the first dispose leaves one entry and clears nothing; the
            // second leaves zero and clears.
            if (GetStack().Count == 0)
            {
                lock (mCacheClasses)
                {
                    foreach (IDhCacheClass cacheClass in mCacheClasses)
                        cacheClass.ClearCache();
                }
            }
        }

        public bool IsClear()
        {
            return (!GetStack().Any());
        }

        protected void Push()
        {
            m_Logger.Trace("Push");
            GetStack().Add(this);
        }

        public static bool UseCache()
        {
            if (GetStack().Count == 0) return false;
            else return true;
        }

        private static List<DhCacheUserContext> GetStack()
        {
            // A ThreadStatic field starts null on each thread, so each thread gets its own list
            // here.
            if (mStack == null)
            {
                mStack = new List<DhCacheUserContext>();
            }
            return mStack;
        }

        public static void RegisterCache(IDhCacheClass cache)
        {
            lock (mCacheClasses)
            {
                mCacheClasses.Add(cache);
            }
        }
    }
}
