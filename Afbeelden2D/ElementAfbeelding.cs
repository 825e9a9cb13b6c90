/*
 * Holds the images of one element in an ArrayList and hands drawing, hit testing and disposal to
 * each item in turn. Every Graphics draw gets the element's own selection state.
 */
using DhGeometrie;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace Afbeelden2D
{
/// <summary>
/// Een lijst draagt alle-, pad- en markeringsafbeeldingen van een element.
/// </summary>
internal class ElementAfbeelding : ArrayList, IDisposable
{
	private bool mGeselecteerd;
	private DhGeElement mElement;
	private int mSchaal; // Schaal van het element

	public bool Geselecteerd { get { return mGeselecteerd; } set { mGeselecteerd = value; } }

	public DhGeElement Element { get { return mElement; } }

	public int Schaal { get { return mSchaal; } }

	public ElementAfbeelding(DhGeElement HetElement, int Schaal)
	{
		this.mElement = HetElement;
		this.mSchaal = Schaal;
	}

	public void Dispose()
	{
		// Every item must implement IDisposable, or the cast throws.
		for (int i = 0; i < Count; i++)
		{
				  ((IDisposable)this[i]).Dispose();
		}
	}

	public void Teken(Graphics Graph, DhGeTransformatie VanModelNaarViewport)
	{
		for (int i = 0; i < Count; i++)
		{
			((ITekenAfbeelding)this[i]).Teken(Graph, VanModelNaarViewport, mGeselecteerd);
		}
	}

	public void Teken(IntPtr GraphDC, DhGeTransformatie VanModelNaarViewport)
	{
		for (int i = 0; i < Count; i++)
		{
			// Only items that can draw to a device context are drawn here; fill images lack that
			// interface and are skipped.
			if (this[i] is ITekenDCAfbeelding)
				  ((ITekenDCAfbeelding)this[i]).Teken(GraphDC, VanModelNaarViewport);
		}
	}

	public bool Overlapt(DhGeBoundingBox Rechthoek)
	{
		// Returns true at the first item that overlaps the box, checking from the last item back;
		// an empty list gives false.
		for (int i = Count - 1; i >= 0; --i)
		{
			if (((IOverlaptAfbeelding)this[i]).Overlapt(Rechthoek))
			{
				return true;
			}
		}
		return false;
	}
}
}
