/*
 * Caches a yes/no answer per object only while a nested evaluation is under way: a depth counter
 * rises on each miss and falls on each store, and returning to depth zero clears everything.
 * Example: an outer miss lifts the depth to 1, an inner miss to 2, the inner store saves its
 * answer and drops to 1, and the outer store resets the cache.
 */
using System.Collections.Generic;
using LorsaLin;

namespace CylaZo.Dependencies
{
    public class ToegestaanCache
    {
        private uint mCacheNivo;
        private Dictionary<object, bool> mCache;

        public ToegestaanCache()
        {
            mCacheNivo = 0;
            mCache = new Dictionary<object, bool>();
        }

        public void VerhoogCacheNivo()
        {
            mCacheNivo++;
        }

        public void VerlaagCacheNivo()
        {
            switch (mCacheNivo)
            {
                case 0:
                    break;
                
                case 1:
                    ResetCacheNivo();
                    break;

                default:
                    mCacheNivo--;
                    break;
            }
        }

        public void ClearCacheInhoud()
        {
            if (mCacheNivo != 0)
            {
                mCache.Clear();
            }
        }

        public void ResetCacheNivo()
        {
            mCache.Clear();
            mCacheNivo = 0;
        }

        /// <summary>
        /// At depth zero no lookup happens; the call starts an evaluation and reports a miss. Each
        /// miss must be followed by BewaarToestand.
        /// </summary>
        public bool TryGetToestand(object Obj, out bool Toegestaan)
        {
            if(mCacheNivo == 0)
            {
                VerhoogCacheNivo();
                Toegestaan = false;
                return false;
            }

            bool ret = mCache.TryGetValue(Obj, out Toegestaan);
            if(!ret)
            {
                VerhoogCacheNivo();
            }
            return ret;
        }

        /// <summary>
        /// At depth 1 the outermost answer is not stored, since the reset clears the cache anyway;
        /// at depth zero there was no matching miss, so it throws.
        /// </summary>
        public void BewaarToestand(object Obj, bool IsToegestaan)
        {
            switch (mCacheNivo)
            {
                case 0:
                    throw new DhException("ToegestaanCache heeft CacheNivo=0");

                case 1:
                    VerlaagCacheNivo();
                    break;

                default:
                    mCache[Obj] = IsToegestaan;
                    VerlaagCacheNivo();
                    break;
            };
        }

        public uint CacheNivo { get { return mCacheNivo; } }
    }
}
