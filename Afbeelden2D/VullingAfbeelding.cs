using LorsaLin;
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
/// <summary>
/// A filled area whose first polygon is the outer edge and whose further polygons are holes.
/// </summary>
internal abstract class VullingAfbeelding : ITekenAfbeelding, IOverlaptAfbeelding
{
	protected const int cBoogSegmentAantalMax = 36;

	//CONSTRUCTOREN/DESTRUCTOR:
	public VullingAfbeelding(DhGeBoundingBox OmgeschrevenRechthoek)
	{
		mRechthoek = OmgeschrevenRechthoek;
	}

	public VullingAfbeelding(DhGePolygonen RandPolygonen, DhGeBoundingBox OmgeschrevenRechthoek, int BoogSegmentAantalMax, double BoogPrecisie) :
		this(OmgeschrevenRechthoek)
	{
		// Holes are included, so a polygon with holes yields more than one point list.
		int Omvang = RandPolygonen.Count; //alleen bij gatenpolygonen groter dan 1
		mPunten = new DhGePunt[Omvang][];

		for (int i = 0; i < Omvang; i++)
		{
			//Omzetten van DhGePolylijn naar DhGePunten (DhGeLijnstukken)
			DhGePunten RandLijnen = RandPolygonen[i].SplitsInLijnen(BoogSegmentAantalMax, BoogPrecisie);
			mPunten[i] = new DhGePunt[RandLijnen.Count];
			RandLijnen.CopyTo(mPunten[i], 0);
		}
	}

	//EIGENSCHAPPEN:
	protected DhGePunt[][] mPunten; // een array van polygonen; eerste is de rand, rest zijn gaten.


	
	protected DhGeBoundingBox mRechthoek;// de omgeschreven rechthoek



	//METHODEN:
	public abstract void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd);

	public virtual bool Overlapt(DhGeBoundingBox Rechthoek)
	{
		// check eerst of afbeelding in buurt is.
		if (!mRechthoek.Overlapt(Rechthoek))
		{
			return false;
		}
		// A rectangle that contains the whole bounding box surely overlaps, so the corner tests
		// are skipped.
		if (Rechthoek.BoxIn(mRechthoek))// zo ja dan zijn we klaar
		{
			return true;
		}
		double[,] coord = new double[,] {{Rechthoek.XMin, Rechthoek.XMax}, {Rechthoek.YMin, Rechthoek.YMax}};
		int omvang = mPunten.GetLength(0);
		for(int i = 0; i < omvang; ++i)
		{
				  // Checks each corner of the selection rectangle: a corner outside the edge or
				  // inside a hole makes the result false.
				  for (int j = 0; j < 4; ++j)// loop over hoekpunten van rechthoek
				  {
					  // j runs 0 to 3 and picks the corners (XMin,YMin), (XMax,YMin), (XMin,YMax),
					  // (XMax,YMax).
					  DhGePunt hpunt = new DhGePunt(coord[0, j%2], coord[1, (j/2)%2], 0);
					  DhGePunt[] pr = mPunten[i];
					  bool hp_in = (WindingGetal(hpunt, pr) == 0);
					  if (i == 0)
					  {
						  if (hp_in) return false;
					  }
					  else if (!hp_in) return false;
				  }
		}
		return true;
	}
	//FUNCTIES:

	// BEREKEN WINDINGGETAL:
	//  Assume the curve is closed.  If not, then the implicit assumption is that it is closed by a straight line uit het begin- en eindpunt.
	internal static int WindingGetal(DhGePunt Punt, DhGePunt[] Polygoon) { // wn.number=0 iff Punt is buiten polygoon
		// Zero means the point is outside; a polygon wound the other way gives a negative number
		// instead of a positive one.
		int wn = 0;    // winding number
	    // loop through all edges of polygon
		DhGePunt PuA = Polygoon[0];
		DhGePunt PuB = null;
		for (int i = 1; i < Polygoon.Length; ++i)
		{
			PuB = Polygoon[i];
			// An upward crossing
			if (PuA.y <= Punt.y)
			{         
				if (PuB.y > Punt.y) //punt y ligt tussen puA.Y en PuB.Y
					if (LigtLinks(PuA, PuB, Punt) > 0)  // Punt is LEFT of  edge
					{       
						++wn;            // have  a valid up edge [pqr] linksom
					}
			}
			else// have a downward crossing
			{
				if (PuB.y <= Punt.y) //punt y ligt tussen puA.Y en PuB.Y
					if (LigtLinks(PuA, PuB, Punt) < 0)  // Punt is right of edge
					{       
						--wn;            // have  a valid down edge [pqr] rechtsom
					}
			}
			PuA = PuB;
		}
		return wn;
	}
	internal static int LigtLinks(DhGePunt Begin, DhGePunt Eind, DhGePunt Punt)
	{
		// The sign of the cross product: positive if the point lies left of the line from Begin to
		// Eind, zero if on it.
		return Math.Sign((Eind.x - Begin.x) * (Punt.y - Begin.y) - (Eind.y - Begin.y) * (Punt.x - Begin.x));
	}

	protected GraphicsPath MaakPad(DhGeTransformatie VanModelNaarViewport)
	{
		GraphicsPath Pad = new GraphicsPath();
		// neem ook de gaten mee in de uitwerking!
		int omvang = mPunten.GetLength(0);
		for(int h = 0; h < omvang; ++h)
		{
			  GraphicsPath UitwerkingRand = new GraphicsPath();
			  DhGePunt[] pp_h = mPunten[h];
			  DhGePunt hpunt = VanModelNaarViewport * pp_h[0];
			  DhGePunt VolgendPunt = null;
			  // The last point repeats the first, so it is left out and the figure is not closed
			  // here.
			  for (int i = 1; i < pp_h.Length - 1; ++i)// laatste punt niet beschouwen
			  {
				  VolgendPunt = VanModelNaarViewport * pp_h[i];
				  UitwerkingRand.AddLine((float)hpunt.x, (float)hpunt.y, (float)VolgendPunt.x, (float)VolgendPunt.y);
				  hpunt = VolgendPunt;
			  }
			  // Each edge and hole becomes its own figure, so the fill rule can cut the holes out.
			  Pad.AddPath(UitwerkingRand, false);//connect==false zorgt hier voor begin uit beginpunt, eind in eindpunt
		}
		return Pad;
	}
}
}
