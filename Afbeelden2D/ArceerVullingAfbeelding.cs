/*
 * Draws a hatched fill for a polygon with holes, which the base class holds as model points. Teken
 * scales the hatch spacing to pixels. When lines would lie one pixel or less apart, it fills the
 * area solid in the pen colour instead. Otherwise it turns the visible part of the area so the
 * hatch runs horizontally and lays lines at whole multiples of the spacing through the start
 * point. It then turns those lines back and draws them clipped to the area. The Stift for the
 * current selection state supplies pen, colour and dash length.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class ArceerVullingAfbeelding : VullingAfbeelding, IDisposable
{
	//CONSTRUCTOREN/DESTRUCTOR:
	public ArceerVullingAfbeelding(DhGePolygonen RandPolygonen, DhGeBoundingBox OmgeschrevenRechthoek, double RotatieHoek,
		DhGePunt Start, double Afstand, double Verspringing, int BoogSegmentAantalMax, double BoogPrecisie) :
		base(RandPolygonen, OmgeschrevenRechthoek, BoogSegmentAantalMax, BoogPrecisie)
	{
		// Matrix.Rotate in Teken works in degrees.
		mRotatieHoek = RotatieHoek * 180 / Math.PI; //Omzetten van radialen naar graden
		mStart = Start;
		mAfstand = Afstand;
		mVerspringing = Verspringing;

		// Offsets within 0.001 of zero become exactly 0, so every hatch line then starts its dash
		// pattern in the same phase.
		double NulBenadering = 0.001;
		if (Math.Abs(mVerspringing) < NulBenadering)
			mVerspringing = 0;
	}

	/// <summary>
	/// Calls Afmelden on each set Stift at most once; the flag turns a second call into a no-op.
	/// </summary>
	public void Dispose()
	{
		if (!mIsDisposed)
		{
			if (mStiftGeselecteerd != null) mStiftGeselecteerd.Afmelden();
			if (mStiftOngeselecteerd != null) mStiftOngeselecteerd.Afmelden();
			mIsDisposed = true;
		}
	}

	//EIGENSCHAPPEN:
	private double mRotatieHoek;
	private DhGePunt mStart = new DhGePunt(0, 0, 0);
	private double mAfstand = 1; //Bepaalt afstand tussen de arceerlijnen
	/// <summary>
	/// Shift of the dash pattern along a hatch line per row, in model units; Teken multiplies it by
	/// the row index.
	/// </summary>
	private double mVerspringing;
	private Stift mStiftGeselecteerd;
	private Stift mStiftOngeselecteerd;
	private bool mIsDisposed;
	public bool IsDisposed { get { return mIsDisposed; } }

	/// <summary>
	/// Swapping a Stift releases the old one with Afmelden before registering the new one with
	/// Aanmelden; either side is skipped when null.
	/// </summary>
	internal Stift StiftGeselecteerd
	{
		get { return mStiftGeselecteerd; }
		set
		{
			if (mStiftGeselecteerd != null) mStiftGeselecteerd.Afmelden();
			mStiftGeselecteerd = value;
			if (mStiftGeselecteerd != null) mStiftGeselecteerd.Aanmelden();
		}
	}

	internal Stift StiftOngeselecteerd
	{
		get { return mStiftOngeselecteerd; }
		set
		{
			if (mStiftOngeselecteerd != null) mStiftOngeselecteerd.Afmelden();
			mStiftOngeselecteerd = value;
			if (mStiftOngeselecteerd != null) mStiftOngeselecteerd.Aanmelden();
		}
	}

	//METHODEN:
	private Pen GeefPen(bool IsGeselecteerd, double SchaalFactorVanModelNaarViewport, out float DashPatternLengte)
	{
		// Stays -1 when no Stift is set for the state, so the dash alignment in Teken is then not
		// used.
		DashPatternLengte = -1;
		Stift HuidigeStift = (IsGeselecteerd) ? mStiftGeselecteerd : mStiftOngeselecteerd;
		return (HuidigeStift != null) ? HuidigeStift.GeefPen(SchaalFactorVanModelNaarViewport, out DashPatternLengte) : null;
	}

	private Color GeefKleur(bool IsGeselecteerd)
	{
		Stift HuidigeStift = (IsGeselecteerd) ? mStiftGeselecteerd : mStiftOngeselecteerd;
		return (HuidigeStift != null) ? HuidigeStift.GDIPen.Color : Color.Empty;
	}

	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		double SchaalFactorVanModelNaarViewport = VanModelNaarViewport.BepaalSchaal();
		// Hatch spacing in pixels, e.g. 0.5 model units at scale 10 gives 5 pixels; at 1 pixel or
		// less the else branch fills solid instead.
		float ArceerAfstand = (float)(mAfstand * SchaalFactorVanModelNaarViewport);

		if (ArceerAfstand > 1)
		{
			float PatternLen;
			Pen HuidigePen = GeefPen(IsGeselecteerd, SchaalFactorVanModelNaarViewport, out PatternLen);
			if (HuidigePen != null)
			{
				using (GraphicsPath HuidigPad = MaakPad(VanModelNaarViewport))
				{
					DhGePunt VanViewportStart = VanModelNaarViewport * mStart;
					float ArceerOffset = (float)(mVerspringing * SchaalFactorVanModelNaarViewport);
					using (Matrix RechtePositie = new Matrix())
					{
						RechtePositie.Translate(-(float)VanViewportStart.x, -(float)VanViewportStart.y);
						RechtePositie.Rotate((float)mRotatieHoek, MatrixOrder.Append);
						RectangleF Begrenzing;
						using (Region ArceringOmhullende = new Region(Graph.VisibleClipBounds))
						{
							ArceringOmhullende.Intersect(HuidigPad);
							if (ArceringOmhullende.IsEmpty(Graph))
							{
								return; //niets tekenen
							}
							// Translating by minus the start point and then rotating makes the
							// start point the origin and the hatch direction horizontal, so each
							// hatch line has a constant y.
							ArceringOmhullende.Transform(RechtePositie); //Rechtzetten regio zodat strepen horizontaal getekend worden
							Begrenzing = ArceringOmhullende.GetBounds(Graph);
						}
						float OmhullendeLinks, OmhullendeRechts;
						int OmhullendeBoven, OmhullendeOnder;
						OmhullendeLinks = Begrenzing.Left;
						OmhullendeRechts = Begrenzing.Right;
						// Rows are the whole multiples of the spacing inside the bounds, e.g. Top
						// 12, Bottom 37 and spacing 5 give rows 3 to 7 at y 15, 20, 25, 30 and 35;
						// the check below stops when no multiple fits.
						OmhullendeBoven = Convert.ToInt32(Math.Ceiling(Begrenzing.Top / ArceerAfstand));
						OmhullendeOnder = Convert.ToInt32(Math.Floor(Begrenzing.Bottom / ArceerAfstand));
						if ((OmhullendeOnder - OmhullendeBoven) + 1 < 1)
						{
							return; //niets tekenen
						}
						using (GraphicsPath UitwerkingArcering = new GraphicsPath())
						{
							for (int YPositie = OmhullendeBoven; YPositie <= OmhullendeOnder; ++YPositie)
							{
								float Streepvervanger = YPositie * ArceerAfstand;
								float BeginX = OmhullendeLinks;
								if (PatternLen > 0)
								{
									//Bereken dichtsbijzijnde waarde voor X
									double PadBreedte = -ArceerOffset * YPositie;
									// Picks the start at or left of OmhullendeLinks, less than one
									// pattern length before it, a whole number of pattern lengths
									// from -ArceerOffset * YPositie; e.g. offset 1, row 2, left 11
									// and pattern 4 give -2 - (-3 * 4) = 10. Dashes thus stay
									// anchored to the start point while panning.
									BeginX = (float)(PadBreedte - ((Math.Ceiling((PadBreedte - OmhullendeLinks) / PatternLen)) * PatternLen));
								}
								UitwerkingArcering.StartFigure();
								UitwerkingArcering.AddLine(BeginX, Streepvervanger, OmhullendeRechts, Streepvervanger);
							}
							// The inverse takes the horizontal lines back to the hatch angle and
							// their real viewport position.
							RechtePositie.Invert(); //omrekenen terug naar scheef
							UitwerkingArcering.Transform(RechtePositie);
							Graph.SetClip(Graph.VisibleClipBounds);
							// Clipping to the visible area intersected with the fill path lets
							// lines run across the whole bounds and show only inside the area.
							Graph.SetClip(HuidigPad, CombineMode.Intersect);
							Graph.DrawPath(HuidigePen, UitwerkingArcering);
							Graph.ResetClip();
						}
					}
				}
			}
		}
		else
		{
			// Lines this dense would merge, so the area is filled in the Stift's pen colour; an
			// empty colour, meaning no Stift, draws nothing.
			Color HuidigeKleur = GeefKleur(IsGeselecteerd);
			if (!HuidigeKleur.IsEmpty)
			{
				using (GraphicsPath HuidigPad = MaakPad(VanModelNaarViewport))
				{
					using (SolidBrush HuidigeBrush = new SolidBrush(HuidigeKleur))
					{
						Graph.FillPath(HuidigeBrush, HuidigPad);
					}
				}
			}
		}
	}
}
}
