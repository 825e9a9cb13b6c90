/*
 * Draws and hit-tests a polyline whose arcs are cut into straight pieces once, at construction,
 * and kept as model points. The Graphics draw builds a GraphicsPath through MaakPad and strokes it
 * with the Stift pen for the selection state. Overlapt tests each piece with the static
 * Liang-Barsky routine InRechthoek, which LijnAfbeelding also uses.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class PadAfbeelding : StiftAfbeelding
{
	protected const int cBoogSegmentAantalMax = 72;

	//CONSTRUCTOREN/DESTRUCTOR:
	public PadAfbeelding(DhGePolylijn Polylijn, int BoogSegmentAantalMax, double BoogPrecisie)
	{
		mPolylijn = Polylijn;
		// BoogSegmentAantalMax and BoogPrecisie limit how finely arcs are cut into straight
		// pieces.
		DhGePunten Lijnen = Polylijn.SplitsInLijnen(BoogSegmentAantalMax, BoogPrecisie);
		mPunten = new DhGePunt[Lijnen.Count];
		Lijnen.CopyTo(mPunten, 0);
	}

	/// <summary>
	/// Wraps a single segment in a polyline so both constructors share the same splitting.
	/// </summary>
	public PadAfbeelding(DhGeSegment Segment, int BoogSegmentAantalMax, double BoogPrecisie) :
		this(new DhGePolylijn(Segment), BoogSegmentAantalMax, BoogPrecisie)
	{ }

	//EIGENSCHAPPEN:
	protected DhGePunt[] mPunten;

	private DhGePolylijn mPolylijn;
	public DhGePolylijn Polylijn { get { return mPolylijn; } }

	//Begin- en eindpunt kan tijdens 'tekenen transformatie' ook gebruikt worden
	public DhGePunt Beginpunt { get { return mPunten[0]; } }
	public DhGePunt Eindpunt { get { return mPunten[mPunten.Length - 1]; } }

	//METHODEN:
	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		Pen HuidigePen = GeefPen(IsGeselecteerd, VanModelNaarViewport.BepaalSchaal());
		if (HuidigePen != null)
		{
			using (GraphicsPath HuidigPad = MaakPad(VanModelNaarViewport))
			{
				Graph.DrawPath(HuidigePen, HuidigPad);
			}
		}
	}

	public override void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport)
	{
		DhGePunt HuidigPunt = VanModelNaarViewport * mPunten[0];
		DhGePunt VolgendPunt = null;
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
		double MaxX	= Rechthoek.XMax;
		double MinX	= Rechthoek.XMin;
		double MaxY	= Rechthoek.YMax;
		double MinY	= Rechthoek.YMin;
		// A path with fewer than two points has no pieces and never overlaps.
		for (int i = 0; i < mPunten.Length - 1; ++i)
		{
			DhGePunt HuidigPunt = mPunten[i];
			DhGePunt VolgendPunt = mPunten[i+1];
			if (InRechthoek(HuidigPunt.x, HuidigPunt.y, VolgendPunt.x - HuidigPunt.x,
				VolgendPunt.y - HuidigPunt.y, MinX, MaxX, MinY, MaxY))
			{
				return true;
			}
		}
		return false;
	}

	// Berekent of een recht lijnstuk een bounding box doorsnijdt.
	internal static bool InRechthoek(double BeginX, double BeginY, double VerschilX, double VerschilY, 
		double RechthoekXMin, double RechthoekXMax, double RechthoekYMin, double RechthoekYMax)
	{
		// Algoritme: Liang-Barsky

		double t1 = 0;
		double t2 = 1;
		double t;
		double q = 0;
		double p = 0;

		// Each box side gives p, the signed change across that side, and q, the start point's
		// distance to it, along P(t) = Begin + t * Verschil for t from 0 to 1.
		for(int i = 0; i < 4; i++)
		{
			switch(i)
			{
			case 0:
				p = -VerschilX;
				q = BeginX - RechthoekXMin;
				break;
			case 1:
				p = VerschilX;
				q = RechthoekXMax - BeginX;
				break;
			case 2:
				p = -VerschilY;
				q = BeginY - RechthoekYMin;
				break;
			case 3:
				p = VerschilY;
				q = RechthoekYMax - BeginY;
				break;
			}
			t = q / p;
			// p < 0 means the segment enters through this side, so t raises the entry bound t1;
			// once t1 would pass t2, no part lies inside.
			if(p < 0)
			{
				if(t > t2)
				{
					return false;
				}
				else if(t > t1)
				{
					t1 = t;
				}
			}
			else
			{
				// p > 0 means it leaves, lowering the exit bound t2; p == 0 is parallel to the
				// side and misses only when the start lies outside it (q < 0), with t unused.
				if(p > 0)
				{
					if(t < t1)
						return false;
					else if(t < t2)
						t2 = t;
				}
				else if(q < 0)
				{
					return false;
				}
			}
		}
		// E.g. from (-1, 0.5) with change (2, 0) against the unit box, the left side gives t1 =
		// 0.5, the right t2 = 1, and both parallel sides have q = 0.5, so the result is true.
		return true;
	}
	
	protected GraphicsPath MaakPad(DhGeTransformatie VanModelNaarViewport)
	{
		GraphicsPath PadLijnen = new GraphicsPath();
		DhGePunt HuidigPunt = VanModelNaarViewport * mPunten[0];
		DhGePunt VolgendPunt = null;
		// Consecutive AddLine calls join into one open figure; a single point gives an empty path.
		for (int i = 1; i < mPunten.Length; i++)
		{
			VolgendPunt = VanModelNaarViewport * mPunten[i];
			PadLijnen.AddLine((float)HuidigPunt.x, (float)HuidigPunt.y, (float)VolgendPunt.x, (float)VolgendPunt.y);
			HuidigPunt = VolgendPunt;
		}
		return PadLijnen;
	}
}
}
