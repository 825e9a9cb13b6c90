/*
 * Base for images drawn with a pen: it declares the two Teken overloads and Overlapt, and keeps
 * one Stift for the selected state and one for the unselected state. Assigning a Stift registers
 * it with Aanmelden after releasing the previous one with Afmelden. Dispose releases both once.
 */
using DhGeometrie;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
internal abstract class StiftAfbeelding : ITekenAfbeelding, ITekenDCAfbeelding, IOverlaptAfbeelding, IDisposable
{
	public abstract void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport, bool IsGeselecteerd);
	public abstract void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport);

	public abstract bool Overlapt(DhGeBoundingBox Rechthoek);

	//CONSTRUCTOREN/DESTRUCTOR:
	internal StiftAfbeelding()
	{ }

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
	private Stift mStiftGeselecteerd;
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

	private Stift mStiftOngeselecteerd;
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

	//GET-METHODEN:
	protected Pen GeefPen(bool IsGeselecteerd, double SchaalFactorVanModelNaarViewport)
	{
		// Returns a pen sized for the model-to-viewport scale, or null when no Stift is set for
		// the state; callers then draw nothing.
		Stift HuidigeStift = (IsGeselecteerd) ? mStiftGeselecteerd : mStiftOngeselecteerd;
		return (HuidigeStift != null) ? HuidigeStift.GeefPen(SchaalFactorVanModelNaarViewport) : null;
	}

	protected Pen GeefPen(bool IsGeselecteerd)
	{
		Stift HuidigeStift = (IsGeselecteerd) ? mStiftGeselecteerd : mStiftOngeselecteerd;
		// Returns the Stift's fixed pen, which does not change with zoom.
		return (HuidigeStift != null) ? HuidigeStift.GDIPen : null;
	}

	private bool mIsDisposed;
	public bool IsDisposed { get { return mIsDisposed; } }
}
}
