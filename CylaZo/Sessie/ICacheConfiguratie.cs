/*
 * Lists where a cache lookup succeeded: not at all, in memory or on disk. Also declares a cache
 * whose directory can be set read-only, cleared, and tagged with an operation type.
 */
using CylaZo.Performance;

namespace CylaZo.Sessie
{
    public enum CacheHitStatus
    {
        NietGevonden,
        GevondenInMemory,
        GevondenOpDisk
    }

    public interface ICacheConfiguratie
    {
        string GeefCacheDirectory();
        void ZetCacheDirectory(string cacheDirectory, bool alleenLezen);
        void Clear();
        BlokOperatieType GeefOpType();
    }
}
