/*
 * Draws a marker symbol of a given type at one model point and hit-tests it by that point alone.
 * Marker2D.Marker supplies the symbol in pixel units, so it keeps the same size at every zoom. The
 * Graphics draw also uses the unscaled Stift pen.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class MarkerAfbeelding : StiftAfbeelding
{
	//CONSTRUCTOREN/DESTRUCTOR:
	public MarkerAfbeelding(DhGePunt Centrum, Type PuntType)
	{
		mPunt = Centrum;
		mType = PuntType;
	}

	//EIGENSCHAPPEN:
	protected DhGePunt mPunt;
	public DhGePunt Punt { get { return mPunt; } }

	protected Type mType;

	//METHODEN:
	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		Pen HuidigePen = GeefPen(IsGeselecteerd);
		if (HuidigePen != null)
		{
			DhGePunt HuidigPunt = VanModelNaarViewport * mPunt;
			GraphicsPath Symbool = Marker2D.Marker.GeefSymbool(mType);
			// Moves the Graphics origin to the point, draws the symbol there, then moves back by
			// the same amount to restore the transform.
			Graph.TranslateTransform((float)HuidigPunt.x, (float)HuidigPunt.y);
			Graph.DrawPath(HuidigePen, Symbool);
			Graph.TranslateTransform(-(float)HuidigPunt.x, -(float)HuidigPunt.y);
		}
	}

	public override void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport)
	{
		DhGePunt TranslatieVector = VanModelNaarViewport * mPunt;
		// Here the point is rounded to whole pixels rather than truncated.
		Point TranslatieMatrix = new Point((int)Math.Round(TranslatieVector.x), (int)Math.Round(TranslatieVector.y));
		Point[][] Symbool = Marker2D.Marker.GeefSymbool(mType, TranslatieMatrix);
		for (int i = 0; i < Symbool.GetLength(0); i++)
		{
			Point[] HuidigLijnstuk = Symbool[i];

			Point HuidigPunt = HuidigLijnstuk[0];
			GDI.MoveToEx(GraphDC, HuidigPunt.X, HuidigPunt.Y, IntPtr.Zero);
			for (int j = 1; j < HuidigLijnstuk.Length; j++)
			{
				Point VolgendPunt = HuidigLijnstuk[j];
				GDI.LineTo(GraphDC, VolgendPunt.X, VolgendPunt.Y);
			}
		}
	}

	public override bool Overlapt(DhGeBoundingBox Rechthoek)
	{
		return Rechthoek.PuntIn(mPunt);
	}
}
}
