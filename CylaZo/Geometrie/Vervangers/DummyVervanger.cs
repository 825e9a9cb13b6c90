/*
 * Replacer that leaves geometry unchanged: its key is fixed and it returns one mesh, a copy of the
 * input.
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie.Vervangers
{
	public class DummyVervanger : GeometrieVervanger
	{
		public override string BepaalKey()
		{
			return "ongewijzigd";
		}

		public override List<Mesh> Vervang(Mesh mesh)
		{
			return new[] {mesh.Copy()}.ToList();
		}
	}
}
