/*
 * Draws and hit-tests a line segment as the chain of its defining points, copied once into an
 * array at construction. Both Teken overloads transform each point to the viewport and join
 * consecutive points. The Graphics one uses the Stift pen for the selection state; the
 * device-context one uses the pen already selected into the context.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class LijnAfbeelding : StiftAfbeelding
{
	//CONSTRUCTOREN/DESTRUCTOR:
	public LijnAfbeelding(DhGeLijnSegment Lijn)
	{
		DhGePunten Bepalingspunten = Lijn.GeefBepalendePunten();
		mPunten = new DhGePunt[Bepalingspunten.Count];
		Bepalingspunten.CopyTo(mPunten, 0);
	}

	//EIGENSCHAPPEN:
	protected DhGePunt[] mPunten;

	//METHODEN:
	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		// Pen width follows the zoom through the viewport scale; a missing Stift for this state
		// means nothing is drawn.
		Pen HuidigePen = GeefPen(IsGeselecteerd, VanModelNaarViewport.BepaalSchaal());
		if (HuidigePen != null)
		{
			DhGePunt HuidigPunt = VanModelNaarViewport * mPunten[0];
			DhGePunt VolgendPunt = null;
			for (int i = 1; i < mPunten.Length; i++)
			{
				VolgendPunt = VanModelNaarViewport * mPunten[i];
				Graph.DrawLine(HuidigePen, (float)HuidigPunt.x, (float)HuidigPunt.y, (float)VolgendPunt.x, (float)VolgendPunt.y);
				HuidigPunt = VolgendPunt;
			}
		}
	}

	public override void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport)
	{
		DhGePunt HuidigPunt = VanModelNaarViewport * mPunten[0];
		DhGePunt VolgendPunt = null;
		// The int casts truncate coordinates to whole pixels.
		GDI.MoveToEx(GraphDC, (int)HuidigPunt.x, (int)HuidigPunt.y, IntPtr.Zero);
		for (int i = 1; i < mPunten.Length; i++)
		{
			VolgendPunt = VanModelNaarViewport * mPunten[i];
			GDI.LineTo(GraphDC, (int)VolgendPunt.x, (int)VolgendPunt.y);
			HuidigPunt = VolgendPunt;
		}
	}

	public override bool Overlapt(DhGeBoundingBox Rechthoek)
	{
		DhGePunt HuidigPunt = mPunten[0];
		double MaxX      = Rechthoek.XMax;
		double MinX      = Rechthoek.XMin;
		double MaxY      = Rechthoek.YMax;
		double MinY      = Rechthoek.YMin;

		// Only the straight segment from the first to the last point is tested against the box,
		// with the Liang-Barsky routine in PadAfbeelding.
		return PadAfbeelding.InRechthoek(HuidigPunt.x, HuidigPunt.y, mPunten[mPunten.Length - 1].x - mPunten[0].x,
			mPunten[mPunten.Length - 1].y - mPunten[0].y, MinX, MaxX, MinY, MaxY);
	}
}
}
