/*
 * Copies a mesh's geometry and, in model definitions whose code passes the extension check,
 * rebuilds each solid element's scale set from three of its old scales. It returns that geometry
 * as one mesh with a suffixed key, keeping the mesh's cut setting and transforms.
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie.Vervangers
{
	public class OptimaliseerKozijnenVervanger : GeometrieVervanger
	{
		public override string BepaalKey()
		{
			return "optimaliseer BCB-kozijnen";
		}

		public override List<Mesh> Vervang(Mesh mesh)
		{
			var origineleGeometrie = mesh.Geometrie.Copy() as DhGeometrie.DhGeGeometrie;
			foreach (var def in origineleGeometrie.ModelDefinities)
			{
				if (def.Code.IsErikKozijn())
				{
					foreach (var massiefElement in def.Elementen.OfType<DhGeometrie.DhGeMassiefElement>())
					{
						// With a source set s0..s7, the result is s0, s4, s4, then s6 in every
						// remaining slot up to MaxAantal.
						var schaalBehoud = massiefElement.SchaalSet[0];
						var schaalHorizontaal = massiefElement.SchaalSet[4];
						var schaalVertikaal = massiefElement.SchaalSet[6];
						var set = new DhGeometrie.DhGeSchaalSet();
						set[0] = schaalBehoud; //schuifschaal
						set[1] = schaalHorizontaal; //extrusie X
						set[2] = schaalHorizontaal; //extrusie Y
						for (var i = 3; i < DhGeometrie.DhGeSchaalSet.MaxAantal; i++) // De rest van de schalen wordt allemaal op de schaal van extrusie Z gezet
						{
							set[i] = schaalVertikaal;
						}

						massiefElement.SchaalSet = set;
					}
				}
			}
			return new[] {new Mesh(mesh.Key + "_optimaliseer BCB kozijnen", origineleGeometrie, mesh.KanDoorgesnedenWorden, false, mesh.Transformaties)}.ToList();
		}
	}
}
