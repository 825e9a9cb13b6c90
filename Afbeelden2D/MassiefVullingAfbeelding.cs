/*
 * Fills a polygon area, holes included, with a solid brush from one of two Kwast objects, chosen
 * by selection state. The outline comes from the base class MaakPad in viewport coordinates. A
 * missing Kwast for the state means nothing is drawn. The setters and Dispose pair Aanmelden with
 * Afmelden on each Kwast.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal class MassiefVullingAfbeelding : VullingAfbeelding, IDisposable
{
	//CONSTRUCTOREN/DESTRUCTOR:
	public MassiefVullingAfbeelding(DhGePolygonen RandPolygonen, DhGeBoundingBox OmgeschrevenRechthoek,
		int BoogSegmentAantalMax, double BoogPrecisie) :
		base(RandPolygonen, OmgeschrevenRechthoek, BoogSegmentAantalMax, BoogPrecisie)
	{ }

	/// <summary>
	/// Calls Afmelden for each set Kwast at most once, guarded by mIsDisposed.
	/// </summary>
	public void Dispose()
	{
		if (!mIsDisposed)
		{
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
			if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Afmelden();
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
			// The old Kwast is released before the new one is registered; null on either side is
			// skipped.
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Afmelden();
			mKwastGeselecteerd = value;
			if (mKwastGeselecteerd != null) mKwastGeselecteerd.Aanmelden();
		}
	}

	private Kwast mKwastOngeselecteerd;
	internal Kwast KwastOngeselecteerd
	{
		get { return mKwastOngeselecteerd; }
		set
		{
			if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Afmelden();
			mKwastOngeselecteerd = value;
			if (mKwastOngeselecteerd != null) mKwastOngeselecteerd.Aanmelden();
		}
	}

	protected bool mIsDisposed;
	public bool IsDisposed { get { return mIsDisposed; } }

	//METHODEN:
	private SolidBrush GeefBrush(bool IsGeselecteerd)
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
			if (mKwastOngeselecteerd == null)
			{
				return null;
			}
			else
			{
				return mKwastOngeselecteerd.GDIBrush;
			}
		}
	}

	public override void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd)
	{
		SolidBrush HuidigeBrush = GeefBrush(IsGeselecteerd);
		if (HuidigeBrush != null)
		{
			using (GraphicsPath HuidigPad = MaakPad(VanModelNaarViewport))
			{
				// GraphicsPath fills in alternate mode by default, so the hole figures MaakPad
				// adds stay unfilled.
				Graph.FillPath(HuidigeBrush, HuidigPad);
			}
		}
	}
}
}
