/*
 * Splits each mesh of the resolved geometry using the request's replacer and flattens all results
 * into one list, cached under the Splitsen operation type.
 */
using System.Collections.Generic;
using System.Linq;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class GesplitsteGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, List<Mesh>>
	{
		private readonly OpgelosteGeometriePijplijnStap mOpgelosteGeometriePijplijnStap;

		public GesplitsteGeometriePijplijnStap(SessieManager sessieManager, OpgelosteGeometriePijplijnStap opgelosteGeometriePijplijnStap)
		{
			SessieManager = sessieManager;
			mOpgelosteGeometriePijplijnStap = opgelosteGeometriePijplijnStap;
			CacheMananager = GeometrieCacheManager<List<Mesh>, string>.MaakCacheManager(
				"Gesplitste geometrie",
				BlokOperatieType.Splitsen);
		}

		public List<Mesh> GeefGeometrie(VervangenGeometrieVerzoek verzoek)
		{
			return CacheGeometrie(
				verzoek,
				() => mOpgelosteGeometriePijplijnStap.GeefGeometrie(verzoek),
				meshes => BerekenGeplitsteGeometrie(meshes, verzoek.Vervanger));
		}

		private List<Mesh> BerekenGeplitsteGeometrie(List<Mesh> opgelosteGeometrie, GeometrieVervanger vervanger)
		{
			// Missing input yields null, not an empty list, so callers must handle null.
			if (opgelosteGeometrie == null)
			{
				return null;
			}
			// Example: two meshes that the replacer turns into three meshes and one mesh give a
			// list of four, in input order.
			return opgelosteGeometrie.SelectMany(mesh => SplitsGeometrie(mesh, vervanger)).ToList();
		}

		private List<Mesh> SplitsGeometrie(Mesh mesh, GeometrieVervanger vervanger)
		{
			return vervanger.Vervang(mesh);
		}
	}
}
