using DhGebouwModel;
using DhObject;
using Stramien.Gevel;

namespace Stramien.Indeling
{
	/// <summary>
	/// Cache class for DhConstructieDeel type objects
	/// </summary>
	class DhConstructieDeelCache : DhCacheClass<DhConstructieDeelCache>
	{
		#region ---------------------------- Constructor Region -----------------------------

		/// <summary>
		/// aanmaken van de cache
		/// </summary>
		public DhConstructieDeelCache() : base()
		{
			// niets te doen
		}

		#endregion

		#region ---------------------------- Public Methods Region -----------------------------

		/// <summary>
		/// Try to find a Construction Deel object, based on an Instantie
		/// </summary>
		/// <returns>Bouwdeel</returns>
		public DhConstructieDeel FindInCache(DhInstantie Instantie)
		{
			DhConstructieDeel result = null;

			// When caching is switched off every lookup misses, so callers always build a new
			// part.
			if (UseCache())
			{
				return FindInList(Instantie) as DhConstructieDeel;
			}
			return result;
		}
		#endregion

	}
}
