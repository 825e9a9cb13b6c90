using DhGeometrieTolk;
using OpenGL;


namespace Afbeelden3D
{
	/// <summary>
	/// Afbeelding in 3D.
	/// </summary>
	internal abstract class BasisAfbeelding
	{
	}
}
