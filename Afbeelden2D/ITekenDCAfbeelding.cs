/*
 * Declares drawing onto a device context handle with a model-to-viewport transform.
 */
using System;
using DhGeometrie;

namespace Afbeelden2D
{
	internal interface ITekenDCAfbeelding
	{
		void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport);
	}
}
