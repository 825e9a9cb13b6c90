/*
 * Base class for line-like segments running from a begin point to an end point, with a visibility
 * flag. Most geometry methods here throw "Override van methode vergeten" and must be supplied by
 * each segment type. The base class builds shared algorithms on top of those overrides: distances
 * come from Projecteer and PuntOp, Snij filters the SnijOneindig results with PuntOp, ZelfdeDrager
 * combines IsParallel, Projecteer and PuntOp, and Fragmenteer chains Verleng, Lengte and DraaiOm.
 * The overloads that take a general segment or surface check the runtime type and pass the call on
 * to the typed overload for that shape. Points are copied when they are stored, but the getters
 * hand out the stored instances.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhGeometrie
{
	[ClassInterface(ClassInterfaceType.None), Guid("6990D161-4291-4C63-BCA7-D0792A1886A7")]
	public class DhGeSegment : DhGeObject, IDhGeSegment, IDhGeObject
	{
		private const string mKlasseNaam = "DhGeometrie.DhGeSegment";
		/// <summary>
		/// May be null after the default constructor; the distance methods return -1 in that case.
		/// </summary>
		protected DhGePunt mBeginPunt;
		protected DhGePunt mEindPunt;
		protected bool mIsZichtbaar;

		protected DhGeSegment()
		{
			mBeginPunt = null;
			mEindPunt = null;
			// A segment made with the default constructor has no points and starts out visible.
			mIsZichtbaar = true;
		}

		protected DhGeSegment(DhGeSegment Object)
		    : base(Object)
		{
			// Null points stay null in the copy; other points are copied so the two segments do
			// not share point objects.
			if (Object.mBeginPunt == null)
			{
				mBeginPunt = null;
			}
			else
			{
				mBeginPunt = (DhGePunt)Object.mBeginPunt.Copy();
			}
			if (Object.mEindPunt == null)
			{
				mEindPunt = null;
			}
			else
			{
				mEindPunt = (DhGePunt)Object.mEindPunt.Copy();
			}
			mIsZichtbaar = Object.mIsZichtbaar;
		}

		protected DhGeSegment(DhGePunt Begin, DhGePunt Eind)
		    : this(Begin, Eind, true)
		{
		}

		protected DhGeSegment(DhGePunt Begin, DhGePunt Eind, bool IsZichtbaar)
		{
			// The given points are copied, so later changes to the caller's points do not move
			// this segment.
			mBeginPunt = (DhGePunt)Begin.Copy();
			mEindPunt = (DhGePunt)Eind.Copy();
			mIsZichtbaar = IsZichtbaar;
		}

		public virtual DhGePunt BeginPunt
		{
			get
			{
				// Returns the stored point itself, so changing the returned object moves this
				// segment.
				return mBeginPunt;
			}
			set
			{
				// Stores a copy of the value, not the value itself.
				mBeginPunt = (DhGePunt)value.Copy();
			}
		}

		public virtual DhGePunt EindPunt
		{
			get
			{
				return mEindPunt;
			}
			set
			{
				mEindPunt = (DhGePunt)value.Copy();
			}
		}

		public bool IsZichtbaar
		{
			get
			{
				return mIsZichtbaar;
			}
			set
			{
				mIsZichtbaar = value;
			}
		}

		public override object Copy()
		{
			return new DhGeSegment(this);
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeSegment");
			Console.Write("Beginpunt: ");
			if (mBeginPunt == null)
			{
				Console.WriteLine("Geen");
			}
			else
			{
				mBeginPunt.Dump();
			}
			Console.Write("Eindpunt: ");
			if (mEindPunt == null)
			{
				Console.WriteLine("Geen");
			}
			else
			{
				mEindPunt.Dump();
			}
			Console.Write("Zichtbaar: ");
			Console.WriteLine(mIsZichtbaar ? "ja" : "nee");
			base.Dump();
		}

		public virtual DhGePunten GeefBepalendePunten()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunt GeefTussenPunt()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeBoundingBox BerekenBoundingBox()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeRichting GeefStartRichting()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeRichting GeefEindRichting()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeRichting GeefRichting(DhGePunt Punt)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual double Lengte()
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual double Lengte(DhGePunt Punt)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual void Verleng(double Verschil)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Trims the segment to the part between distances Van and Tot, measured from the begin
		/// point. If Verleng changes the length at the end point, a segment of length 10 with Van 2
		/// and Tot 7 goes like this: Verleng(-3) leaves 0..7, DraaiOm puts the old begin point at
		/// the end, Verleng(-2) removes 0..2, and the second DraaiOm restores the direction, giving
		/// 2..7.
		/// </summary>
		public virtual void Fragmenteer(double Van, double Tot)
		{
			Verleng(Tot - Lengte());
			DraaiOm();
			Verleng(-Van);
			DraaiOm();
		}

		public virtual DhGePunt GeefPunt(double Lengte)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual bool PuntOp(DhGePunt Punt)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeSegment MaakOffset(DhGeRichting Normaal, double Afstand)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual bool IsParallel(DhGeSegment Segment)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual bool ZelfdeDrager(DhGeSegment Segment)
		{
			// Both segments lie on the same carrier when they are parallel and the other segment's
			// begin point projects onto itself, which means it already lies on this segment's
			// carrier.
			return IsParallel(Segment) && Segment.BeginPunt.Equals(Projecteer(Segment.BeginPunt));
		}

		/// <summary>
		/// Also collects up to two end points of the overlap in Uiteinden. Returns true for any
		/// pair on the same carrier, even when Uiteinden ends up empty because the segments do not
		/// overlap.
		/// </summary>
		public virtual bool ZelfdeDrager(DhGeSegment Segment, out DhGePunten Uiteinden)
		{
			Uiteinden = new DhGePunten();
			if (!IsParallel(Segment))
			{
				return false;
			}
			if (!Segment.BeginPunt.Equals(Projecteer(Segment.BeginPunt)))
			{
				return false;
			}
			// The other segment's end points that lie on this segment come first.
			if (PuntOp(Segment.BeginPunt))
			{
				Uiteinden.Add(new DhGePunt(Segment.BeginPunt));
			}
			if (PuntOp(Segment.EindPunt))
			{
				Uiteinden.Add(new DhGePunt(Segment.EindPunt));
			}
			// This segment's own end points that lie on the other segment fill the remaining
			// places, skipping a point equal to the one already found. Example with this 0..10 and
			// the other 5..15 on one line: 5 is added, 15 is not, 0 is not on the other segment,
			// and 10 is added, giving {5, 10}.
			if (Uiteinden.Count < 2)
			{
				if (Segment.PuntOp(mBeginPunt) && (Uiteinden.Count == 0 || (Uiteinden.Count == 1 && !mBeginPunt.Equals(Uiteinden[0]))))
				{
					Uiteinden.Add(new DhGePunt(mBeginPunt));
				}
				if (Uiteinden.Count < 2 && Segment.PuntOp(mEindPunt) && (Uiteinden.Count == 0 || (Uiteinden.Count == 1 && !mEindPunt.Equals(Uiteinden[0]))))
				{
					Uiteinden.Add(new DhGePunt(mEindPunt));
				}
			}
			return true;
		}

		public virtual bool IsGelijkOfOmgedraaid(DhGeSegment Segment)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeSegment Splits(DhGePunt Punt)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunten SplitsInLijnen(int MaxAantal, double Precisie)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Gives the shortest distance to the finite segment, or -1 when either end point is
		/// missing. It takes the nearer end point, and uses the foot of the perpendicular too when
		/// PuntOp finds it on the segment. For (0,0)-(10,0) and the point (5,3), the end points are
		/// about 5.83 away, while the projection (5,0) lies on the segment and gives 3.
		/// </summary>
		public virtual double BepaalAfstand(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null)
			{
				return -1.0;
			}
			var num = Punt.Afstand(mBeginPunt);
			var num2 = Punt.Afstand(mEindPunt);
			if (num2 < num)
			{
				num = num2;
			}
			var dhGePunt = Projecteer(Punt);
			if (PuntOp(dhGePunt))
			{
				num2 = Punt.Afstand(dhGePunt);
				if (num2 < num)
				{
					num = num2;
				}
			}
			return num;
		}

		public virtual double BepaalOneindigeAfstand(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null)
			{
				return -1.0;
			}
			// Measures to the projection on the carrier without checking PuntOp, so the projected
			// point may lie beyond the segment's end points.
			var punt = Projecteer(Punt);
			return Punt.Afstand(punt);
		}

		/// <summary>
		/// Same method as BepaalAfstand, but it keeps the largest of the measured distances instead
		/// of the smallest.
		/// </summary>
		public virtual double BepaalMaximaleAfstand(DhGePunt Punt)
		{
			if (mBeginPunt == null || mEindPunt == null)
			{
				return -1.0;
			}
			var num = Punt.Afstand(mBeginPunt);
			var num2 = Punt.Afstand(mEindPunt);
			if (num2 > num)
			{
				num = num2;
			}
			var dhGePunt = Projecteer(Punt);
			if (PuntOp(dhGePunt))
			{
				num2 = Punt.Afstand(dhGePunt);
				if (num2 > num)
				{
					num = num2;
				}
			}
			return num;
		}

		public virtual DhGePunt Projecteer(DhGePunt Punt)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual void Transformeer(DhGeTransformatie Trans)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Starts from the intersections of the infinite carriers and keeps only the points that
		/// lie on both finite segments.
		/// </summary>
		public virtual DhGePunten Snij(DhGeSegment Segment)
		{
			var dhGePunten = SnijOneindig(Segment);
			// Walks backward so that RemoveAt does not shift the indices that are still to be
			// checked.
			for (var i = dhGePunten.Count - 1; i >= 0; i--)
			{
				if (!PuntOp(dhGePunten[i]))
				{
					dhGePunten.RemoveAt(i);
				}
				else if (!Segment.PuntOp(dhGePunten[i]))
				{
					dhGePunten.RemoveAt(i);
				}
			}
			return dhGePunten;
		}

		public virtual DhGePunten Snij(DhGeBasisVlak BasisVlak)
		{
			// Only this segment is checked here; the surface's own bounds play no part in the
			// filtering.
			var dhGePunten = SnijOneindig(BasisVlak);
			for (var i = dhGePunten.Count - 1; i >= 0; i--)
			{
				if (!PuntOp(dhGePunten[i]))
				{
					dhGePunten.RemoveAt(i);
				}
			}
			return dhGePunten;
		}

		/// <summary>
		/// Casting to the concrete type makes the compiler choose the typed overload that
		/// subclasses override. Segment types other than the three listed throw.
		/// </summary>
		public virtual DhGePunten SnijOneindig(DhGeSegment Segment)
		{
			if (Segment is DhGeLijnSegment)
			{
				var Segment2 = (DhGeLijnSegment)Segment;
				return SnijOneindig(Segment2);
			}
			if (Segment is DhGeBoogSegment)
			{
				var Segment3 = (DhGeBoogSegment)Segment;
				return SnijOneindig(Segment3);
			}
			if (Segment is DhGeEllipsSegment)
			{
				var Segment4 = (DhGeEllipsSegment)Segment;
				return SnijOneindig(Segment4);
			}
			throw new DhException("Onbekend segmenttype");
		}

		public virtual DhGePunten SnijOneindig(DhGeLijnSegment Segment)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunten SnijOneindig(DhGeBoogSegment Segment)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunten SnijOneindig(DhGeEllipsSegment Segment)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunten SnijOneindig(DhGeBasisVlak BasisVlak)
		{
			// Picks the flat or the curved overload from the surface's runtime type; any other
			// surface type throws.
			if (BasisVlak is DhGeBasisVlakPlat)
			{
				var BasisVlak2 = (DhGeBasisVlakPlat)BasisVlak;
				return SnijOneindig(BasisVlak2);
			}
			if (BasisVlak is DhGeBasisVlakGekromd)
			{
				var BasisVlak3 = (DhGeBasisVlakGekromd)BasisVlak;
				return SnijOneindig(BasisVlak3);
			}
			throw new DhException("Onbekend basisvlak");
		}

		public virtual DhGePunten SnijOneindig(DhGeBasisVlakPlat BasisVlak)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGePunten SnijOneindig(DhGeBasisVlakGekromd BasisVlak)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual void DraaiOm()
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Uses each point's Lengte along this segment as its sort key, and builds the keys in the
		/// same order as the points before passing them to DhGePunten.Sort.
		/// </summary>
		public virtual void SorteerPunten(DhGePunten Punten)
		{
			var list = new List<double>(Punten.Count);
			for (var i = 0; i < Punten.Count; i++)
			{
				list.Add(Lengte(Punten[i]));
			}
			Punten.Sort(list);
		}

		/// <summary>
		/// Type-based routing to the typed extrusion overloads, the same way SnijOneindig does it;
		/// unknown segment types throw.
		/// </summary>
		public virtual DhGeOppervlak MaakExtrusie(DhGeSegment Segment, DhGeRichting XRichting)
		{
			if (Segment is DhGeLijnSegment)
			{
				var Segment2 = (DhGeLijnSegment)Segment;
				return MaakExtrusie(Segment2, XRichting);
			}
			if (Segment is DhGeBoogSegment)
			{
				var Segment3 = (DhGeBoogSegment)Segment;
				return MaakExtrusie(Segment3, XRichting);
			}
			if (Segment is DhGeEllipsSegment)
			{
				var Segment4 = (DhGeEllipsSegment)Segment;
				return MaakExtrusie(Segment4, XRichting);
			}
			throw new DhException("Onbekend segmenttype");
		}

		public virtual DhGeOppervlak MaakExtrusie(DhGeLijnSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeOppervlak MaakExtrusie(DhGeBoogSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeOppervlak MaakExtrusie(DhGeEllipsSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual void ZetCoordinaat(int PuntIndex, int CoordinaatIndex, double Coordinaat)
		{
			throw new DhException("Override van methode vergeten");
		}

		public override void XmlRead(XmlNode Node)
		{
			var xmlElement = DhXml.XmlGetElement(Node);
			// Only version 1 is read; data of any other version leaves the segment unchanged.
			if (DhXml.XmlReadVersion(xmlElement, 1, "DhGeometrie.DhGeSegment") == 1)
			{
				// Each point is stored as the first child of its BeginPunt or EindPunt element,
				// the layout XmlWrite produces.
				var xmlElement2 = DhXml.XmlGetElement(xmlElement, "BeginPunt", "DhGeometrie.DhGeSegment");
				mBeginPunt = new DhGePunt();
				mBeginPunt.XmlRead(xmlElement2.FirstChild);
				var xmlElement3 = DhXml.XmlGetElement(xmlElement, "EindPunt", "DhGeometrie.DhGeSegment");
				mEindPunt = new DhGePunt();
				mEindPunt.XmlRead(xmlElement3.FirstChild);
				// The visibility attribute is optional; when it is missing, mIsZichtbaar keeps its
				// current value.
				if (DhXml.XmlExistsAttribute(xmlElement, "IsZichtbaar"))
				{
					mIsZichtbaar = DhXml.XmlReadBool(xmlElement, "IsZichtbaar", "DhGeometrie.DhGeSegment");
				}
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			var xmlElement = DhXml.XmlCreateElement(ParentNode, "DhGeometrie.DhGeSegment");
			DhXml.XmlWriteVersion(xmlElement, 1);
			var xmlElement2 = DhXml.XmlCreateElement(xmlElement, "BeginPunt");
			// Writes through the virtual BeginPunt and EindPunt properties, so subclass overrides
			// of those getters decide what is stored.
			BeginPunt.XmlWrite(xmlElement2);
			var xmlElement3 = DhXml.XmlCreateElement(xmlElement, "EindPunt");
			EindPunt.XmlWrite(xmlElement3);
			DhXml.XmlWriteAttribute(xmlElement, "IsZichtbaar", mIsZichtbaar);
		}
	}
}
