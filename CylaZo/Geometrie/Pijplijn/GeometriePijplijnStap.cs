/*
 * Provides the base for pipeline steps: a session manager and a cache manager that each derived
 * constructor must assign, cache operations exposed through IGeometriePijplijnStap, and
 * CacheGeometrie, which either returns a cached result or fetches the input, computes and stores
 * it.
 */
using System;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public abstract class GeometriePijplijnStap<TIn, TOut> : IGeometriePijplijnStap
	{
		protected SessieManager SessieManager;

		/// <summary>
		/// Must be set in the derived constructor before any member here is called, because every
		/// method uses it.
		/// </summary>
		protected GeometrieCacheManager<TOut, string> CacheMananager;

		public BlokOperatieType GeefOperatieType()
		{
			return CacheMananager.GeefOpType();
		}

		public void ZetCacheDirectory(string cacheDirectory, bool alleenLezen)
		{
			CacheMananager.ZetCacheDirectory(cacheDirectory, alleenLezen);
		}

		public void ClearCache()
		{
			CacheMananager.Clear();
		}

		public string GeefCacheDirectory()
		{
			return CacheMananager.GeefCacheDirectory();
		}

		/// <summary>
		/// Geeft het resultaat uit de cache. Als het nog niet aanwezig is, wordt eerst de invoer opgehaald en daarna het
		/// resultaat berekend en in de cache opgeslagen.
		/// </summary>
		protected TOut CacheGeometrie(GeometrieVerzoek verzoek, Func<TIn> haalInputOp, Func<TIn, TOut> berekenGeometrie)
		{
			// The key comes from the request and the session manager, so requests that produce the
			// same key share one cached result.
			string key = verzoek.Key(SessieManager);
			CacheHitStatus status = CacheMananager.ContainsKey(key);
			if (status == CacheHitStatus.GevondenInMemory)
			{
				MetriekenManager.CacheHit(CacheMananager.GeefOpType(), key);
			}
			else if (status == CacheHitStatus.GevondenOpDisk)
			{
				MetriekenManager.CacheHitDisk(CacheMananager.GeefOpType(), key);
			}
			else
			{
				// The input is fetched only on a miss, so upstream steps run only when needed. It
				// is fetched before the measurement starts, so the timing covers only this step's
				// own calculation.
				TIn input = haalInputOp();
				GeometrieCacheMeting meting = CacheMananager.MeetBeginBerekening();
				TOut resultaat = berekenGeometrie(input);
				CacheMananager.Add(key, resultaat, meting, verzoek.Relatie);
			}
			// For hits and misses alike, the result is read back from the cache rather than
			// returned directly.
			return CacheMananager[key];
		}
	}
}
