/*
 * Fills a polygon area with a Kwast brush when selected and a Textuur brush otherwise. Before each
 * fill with a TextureBrush, the brush transform is rebuilt from the stored tile size, rotation and
 * origin in model units and from the current viewport. The pattern thus stays fixed to the model
 * while zooming and panning. The setters and Dispose pair Aanmelden with Afmelden.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class TextuurVullingAfbeelding : VullingAfbeelding, IDisposable
{
	//CONSTRUCTOREN/DESTRUCTOR:
	public TextuurVullingAfbeelding(DhGePolygonen RandPolygonen, DhGeBoundingBox OmgeschrevenRechthoek, double RotatieHoek,
		double SchaalFactorX, double SchaalFactorY, DhGePunt Oorsprong, int BoogSegmentAantalMax, double BoogPrecisie) :
		base(RandPolygonen, OmgeschrevenRechthoek, BoogSegmentAantalMax, BoogPrecisie)
	{
		// TextureBrush.RotateTransform works in degrees.
		mRotatieHoek = RotatieHoek * 180 / Math.PI; //Omzetten van radialen naar graden
		mSchaalFactorX = SchaalFactorX;
		mSchaalFactorY = SchaalFactorY;
		mOorsprong = Oorsprong;
	}

	public void Dispose()
	{
		if (!mIsDisposed)
		{
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
			if (mTextuurOngeselecteerd != null) mTextuurOngeselecteerd.Afmelden();
			mIsDisposed = true;
		}
	}

	//EIGENSCHAPPEN:
	private Kwast mKwastGeselecteerd;
	internal Kwast KwastGeselecteerd
	{
		get { return mKwastGeselecteerd; }
		set
		{
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
			mKwastGeselecteerd = value;
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Aanmelden();
		}
	}

	private Textuur mTextuurOngeselecteerd;
	internal Textuur TextuurOngeselecteerd
	{
		get { return mTextuurOngeselecteerd; }
		set
		{
			if (mTextuurOngeselecteerd != null) mTextuurOngeselecteerd.Afmelden();
			mTextuurOngeselecteerd = value;
			if (mTextuurOngeselecteerd != null) mTextuurOngeselecteerd.Aanmelden();
		}
	}

	/// <summary>
	/// Size of one texture tile in model units along x and y.
	/// </summary>
	private double mSchaalFactorX = 1, mSchaalFactorY = 1;
	private double mRotatieHoek;
	private DhGePunt mOorsprong;
	protected bool mIsDisposed;
	public bool IsDisposed { get { return mIsDisposed; } }

	//METHODEN:
	private Brush GeefBrush(bool IsGeselecteerd)
	{
		if (IsGeselecteerd)
		{
			if (mKwastGeselecteerd == null)
			{
				return null;
			}
			else
			{
				return mKwastGeselecteerd.GDIBrush;
			}
		}
		else
		{
			if (mTextuurOngeselecteerd == null)
			{
				return null;
			}
			else
			{
				return mTextuurOngeselecteerd.GDIBrush;
			}
		}
	}

	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		Brush HuidigeBrush = GeefBrush(IsGeselecteerd);
		if (HuidigeBrush != null)
		{
			using (GraphicsPath HuidigPad = MaakPad(VanModelNaarViewport))
			{
				// Only texture brushes get a transform; a solid Kwast brush fills as it is.
				if (HuidigeBrush is TextureBrush)
				{
					ZetTransformatie((HuidigeBrush as TextureBrush), VanModelNaarViewport);
				}
				Graph.FillPath(HuidigeBrush, HuidigPad);
			}
		}
	}
	protected void ZetTransformatie(TextureBrush TekenKwast, DhGeTransformatie VanModelNaarViewport)
	{
		using (Image KwastAfbeelding = TekenKwast.Image)
		{
			if (KwastAfbeelding != null)
			{
				double ViewportSchaal = VanModelNaarViewport.BepaalSchaal();
				// The tile's pixel width maps to mSchaalFactorX model units: a 64-pixel image with
				// factor 2 at viewport scale 16 is drawn 32 pixels wide, a scale of 0.5.
				double NieuwSchaalFactorX = (mSchaalFactorX * ViewportSchaal) / KwastAfbeelding.Width;
				double NieuwSchaalFactorY = (mSchaalFactorY * ViewportSchaal) / KwastAfbeelding.Height;
				DhGePunt NieuwOorsprong = VanModelNaarViewport * mOorsprong;
				// The transform lives on the brush object itself and would stack up on every draw
				// without this reset; scale, then rotation, then the move to the viewport origin
				// follow in that order.
				TekenKwast.ResetTransform();
				TekenKwast.ScaleTransform((float)NieuwSchaalFactorX, (float)NieuwSchaalFactorY);
				TekenKwast.RotateTransform(-(float)mRotatieHoek, MatrixOrder.Append);
				TekenKwast.TranslateTransform((float)NieuwOorsprong.x, (float)NieuwOorsprong.y, MatrixOrder.Append);
			}
		}
	}
}
}
