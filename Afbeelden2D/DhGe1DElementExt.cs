/*
 * Represents a straight line, a segment or a polyline as a 1D element, and clips lines to a
 * rectangle. The static ClipLijnstuk clips in the Cohen–Sutherland way, using bit outcodes from
 * BepaalBuitenCode. The static ClipLijn first stretches two points into a line that reaches the
 * box's opposite sides, then trims that with ClipLijnstuk. The instance ClipLijn applies this to
 * the first polyline segment, and only for elements built from a DhGeLijnSegment.
 */
using System;
using DhGeometrie;

namespace Afbeelden2D
{
	public class DhGe1DElementExt : DhGe1DElement
	{
		private bool mIsLijn;
		public bool IsLijn { get { return mIsLijn; } }

		/// <summary>
		/// Outcode bits: cBinnen (zero) means inside, cBoven means y &lt; YMin, cOnder y &gt; YMax,
		/// cRechts x &gt; XMax, cLinks x &lt; XMin.
		/// </summary>
		private const UInt32 cBinnen = 0;
		private const UInt32 cBoven = 1;
		private const UInt32 cOnder = 2;
		private const UInt32 cRechts = 4;
		private const UInt32 cLinks = 8;

		private DhGeBoundingBox mBoundingBox;
		public override DhGeometrie.DhGeBoundingBox BoundingBox
		{
			// The cast to object makes this a reference null test that skips any overloaded ==
			// operator; elements without an own box fall back to the base box.
			get { return (object)mBoundingBox == null ? base.BoundingBox : mBoundingBox; }
		}

		public DhGe1DElementExt(DhGeLijnSegment Lijnstuk, DhGeSchaalSet SchaalSet)
			: base(SchaalSet)
		{
			mIsLijn = true;
			Polylijn = new DhGePolylijn(Lijnstuk);
			// A line element reports this fixed box built from the extreme double values instead
			// of the base box derived from its segment.
			mBoundingBox = new DhGeBoundingBox(double.MinValue, double.MaxValue, double.MinValue, double.MaxValue, 0, 0); 
		}

		public DhGe1DElementExt(DhGeSegment Segment, DhGeSchaalSet SchaalSet)
			: base(SchaalSet)
		{
			// mIsLijn stays false here, so the instance ClipLijn returns null and BoundingBox
			// falls back to the base box.
			Polylijn = new DhGePolylijn(Segment);
		}

		public DhGe1DElementExt(DhGePolylijn Polylijn, DhGeSchaalSet SchaalSet)
			: base(Polylijn, SchaalSet)
		{
		}
	  
		public static bool ClipLijn(ref DhGePunt PuntEen, ref DhGePunt PuntTwee, DhGeBoundingBox ClipGebied)
		{
			DhGePunt lClippuntEen = null;
			DhGePunt lClippuntTwee = null;

			// The names are swapped: lX holds the change in y and lY the change in x.
			double lX = PuntTwee.y - PuntEen.y;
			double lY = PuntTwee.x - PuntEen.x;

			// A flatter line is intersected with the vertical sides x = XMin/XMax using slope
			// dy/dx, a steeper one with y = YMin/YMax using dx/dy, so the divisor is the larger
			// difference. Example: (0,0)-(2,1) in a box 0..10 gives slope 0.5 and points (0,0) and
			// (10,5).
			if (Math.Abs(lY) > Math.Abs(lX))
			{
				double lfY = lX / lY;
				lClippuntEen = new DhGePunt(ClipGebied.XMin, PuntEen.y + lfY * (ClipGebied.XMin - PuntEen.x),0);
				lClippuntTwee= new DhGePunt(ClipGebied.XMax, PuntEen.y + lfY * (ClipGebied.XMax - PuntEen.x),0);
			}
			else
			{
				double lfX = lY / lX;
				lClippuntEen = new DhGePunt(PuntEen.x + lfX * (ClipGebied.YMin - PuntEen.y),ClipGebied.YMin,0);
				lClippuntTwee= new DhGePunt(PuntEen.x + lfX * (ClipGebied.YMax - PuntEen.y),ClipGebied.YMax,0);
			}
			// The side points can still lie outside along the other axis, so they are trimmed; on
			// rejection the ref arguments keep their input values.
			if (ClipLijnstuk(ref lClippuntEen, ref lClippuntTwee, ClipGebied))
			{
				PuntEen = lClippuntEen;
				PuntTwee = lClippuntTwee;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loops until both outcodes are zero (accept) or share a bit (reject). Otherwise it moves
		/// one outside endpoint onto a box edge and recomputes its code. Endpoints are moved by
		/// writing x and y on the passed objects.
		/// </summary>
		public static bool ClipLijnstuk(ref DhGePunt Begin, ref DhGePunt Eind, DhGeBoundingBox ClipGebied)
		{
			UInt32 lBuitenCodeBegin = BepaalBuitenCode(Begin, ClipGebied);
			UInt32 lBuitenCodeEind = BepaalBuitenCode(Eind, ClipGebied);

			double lLinks   = ClipGebied.XMin;
			double lRechts  = ClipGebied.XMax;
			double lBoven	= ClipGebied.YMin;
			double lOnder	= ClipGebied.YMax;

			while (true)
			{
				// Binnen de ClipGebied                  
				// Een code 0x00 betekent dat x en y binnen ClipGebied liggen
				if (((lBuitenCodeBegin | lBuitenCodeEind) == 0))
					return true;

				// Buiten de ClipGebied
				if ((lBuitenCodeBegin & lBuitenCodeEind) != 0)
					return false;

				// Lijnstuk is deels in ClipGebied en deels buiten
				UInt32 lOutCode = lBuitenCodeBegin;
				// At least one code is nonzero here; Begin is moved first when both are outside.
				if (lOutCode == 0)
					lOutCode = lBuitenCodeEind;

				double lX = 0, lY = 0;

				// Snijdt met bovenste lijn van ClipGebied
				if ((lOutCode & cOnder) != 0)
				{
					// The other endpoint lacks this bit, because a shared bit would have returned
					// above, so Eind.y - Begin.y is nonzero; the same holds for the other three
					// edges.
					lX = Begin.x + (Eind.x - Begin.x) * (lOnder - Begin.y) / (Eind.y - Begin.y);
					lY = lOnder;
				}
					// Snijdt met onderste lijn van ClipGebied
				else if ((lOutCode & cBoven) != 0)
				{ 
					lX = Begin.x + (Eind.x - Begin.x) * (lBoven - Begin.y) / (Eind.y - Begin.y);
					lY = lBoven;
				}
					// Snijdt met rechter lijn van ClipGebied
				else if ((lOutCode & cRechts) != 0)
				{
					lX = lRechts;
					lY = Begin.y + (Eind.y - Begin.y) * (lRechts - Begin.x) / (Eind.x - Begin.x);
				}
					// Snijdt met linkse lijn van ClipGebied
				else if ((lOutCode & cLinks) != 0)
				{
					lX = lLinks;
					lY = Begin.y + (Eind.y - Begin.y) * (lLinks - Begin.x) / (Eind.x - Begin.x);
				}
        
				if (lOutCode == lBuitenCodeBegin)
				{
					// De positie van het Begin-DhGePunt vervangen;
					Begin.x = lX;
					Begin.y = lY;
					lBuitenCodeBegin = BepaalBuitenCode(Begin, ClipGebied);
				}
				else
				{
					// De positie van het Eind-DhGePunt vervangen;
					Eind.x = lX;
					Eind.y = lY;
					lBuitenCodeEind = BepaalBuitenCode(Eind, ClipGebied);
				}
			}
		}

		/// <summary>
		/// Points exactly on an edge count as inside. A corner region gets two bits, e.g. x &gt;
		/// XMax and y &lt; YMin gives cRechts | cBoven = 5.
		/// </summary>
		private static UInt32 BepaalBuitenCode(DhGePunt Positie, DhGeBoundingBox ClipGebied)
		{
			UInt32 lBuitenCode = 0;
			if (Positie.y > ClipGebied.YMax)
			{
				lBuitenCode |= cOnder;
			}
			else if (Positie.y < ClipGebied.YMin)
			{
				lBuitenCode |= cBoven;
			}
			if (Positie.x > ClipGebied.XMax)
			{
				lBuitenCode |= cRechts;
			}
			else if (Positie.x < ClipGebied.XMin)
			{
				 lBuitenCode |= cLinks;
			}
			 return lBuitenCode;
		}

		/// <summary>
		/// Returns null for elements not built from a line segment or when the line misses the box;
		/// the cast relies on the line constructor having stored a DhGeLijnSegment.
		/// </summary>
		public DhGeLijnSegment ClipLijn(DhGeBoundingBox ClipGebied)
		{
			if (!mIsLijn)
				return null;

			DhGeLijnSegment lijnstuk = (DhGeLijnSegment)Polylijn[0];
			DhGePunt lClipPuntBegin = lijnstuk.BeginPunt;
			DhGePunt lClipPuntEind = lijnstuk.EindPunt;
			if (DhGe1DElementExt.ClipLijn(ref lClipPuntBegin, ref lClipPuntEind, ClipGebied))
				return new DhGeLijnSegment(lClipPuntBegin, lClipPuntEind);

			return null;
		}
	}
}
