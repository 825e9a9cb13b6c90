/*
 * Declares a test whether a drawing overlaps a given bounding box.
 */
using DhGeometrie;

namespace Afbeelden2D
{
	internal interface IOverlaptAfbeelding
	{
		bool Overlapt(DhGeBoundingBox Rechthoek);
	}
}
