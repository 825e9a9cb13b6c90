/*
 * Declares drawing onto GDI+ Graphics with a model-to-viewport transform and selection state.
 */
using DhGeometrie;

namespace Afbeelden2D
{
	internal interface ITekenAfbeelding
	{
		void Teken(System.Drawing.Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd);
	}
}
