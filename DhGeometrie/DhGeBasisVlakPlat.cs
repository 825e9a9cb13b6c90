/*
 * Represents a flat plane as a local frame of unit X and Y axes plus an origin point. The normal
 * comes from the cross product of the two axes and is flipped when the inherited IsRechtsDraaiend
 * flag is false. Global-to-local and local-to-global transformations are built lazily from that
 * frame and cached, and every setter and transforming method clears both caches so they are
 * rebuilt from the current axes. Projection, intersection, surface splitting and bounding boxes
 * all map local polygons to global coordinates through the cached transformation, and the binary,
 * compact and XML methods each persist axes and origin in the fixed order their matching reader
 * expects.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;
namespace DhGeometrie
{
	/// <summary>
	/// ClassInterfaceType.None means COM clients get no generated class interface and reach the
	/// class only through its implemented interfaces such as IDhGeBasisVlakPlat; the fixed Guid
	/// gives the COM class a stable identity.
	/// </summary>
	[Guid("29A14D37-9DFF-477E-B754-9955782DE2F1"), ClassInterface(ClassInterfaceType.None)]
	public class DhGeBasisVlakPlat : DhGeBasisVlak, IDhGeBasisVlakPlat
	{
		/// <summary>
		/// Unit local X axis; constructors and setters normalise it and keep it perpendicular to
		/// mYAs within HoekTolerantie.
		/// </summary>
		private DhGeRichting mXAs;
		/// <summary>
		/// Unit local Y axis; together with mXAs and IsRechtsDraaiend it determines the sign and
		/// direction of Normaal.
		/// </summary>
		private DhGeRichting mYAs;
		/// <summary>
		/// Point the plane passes through; PuntOp and PuntInNormaalRichting measure distances along
		/// the normal relative to it.
		/// </summary>
		private DhGePunt mOorsprong;
		/// <summary>
		/// Cached transformation built from the axes, normal and origin; null means stale, and it
		/// is rebuilt by BerekenNaarGlobaal on first use.
		/// </summary>
		private DhGeTransformatie mNaarGlobaal;
		/// <summary>
		/// Cached inverse of mNaarGlobaal; null means stale, and it is filled by BerekenNaarLokaal.
		/// </summary>
		private DhGeTransformatie mNaarLokaal;
		/// <summary>
		/// Default plane uses the global X and Y axes through a default-constructed point, so a
		/// right-handed plane has the global Z direction as its normal.
		/// </summary>
		public DhGeBasisVlakPlat() : base()
		{
			mXAs = DhGeRichting.XAs();
			mYAs = DhGeRichting.YAs();
			mOorsprong = new DhGePunt();
			mNaarLokaal = null;
			mNaarGlobaal = null;
		}
		/// <summary>
		/// Axes and origin are copied through Copy so the new plane shares none of them; the caches
		/// start empty and are rebuilt on demand.
		/// </summary>
		public DhGeBasisVlakPlat(DhGeBasisVlakPlat Object) : base(Object)
		{
			mXAs = (DhGeRichting)Object.mXAs.Copy();
			mYAs = (DhGeRichting)Object.mYAs.Copy();
			mOorsprong = (DhGePunt)Object.mOorsprong.Copy();
			mNaarLokaal = null;
			mNaarGlobaal = null;
		}
		public DhGeBasisVlakPlat(DhGeRichting Normaal, DhGePunt Punt) : base()
		{
			// Picks an X axis perpendicular to the normal: a global axis when one normal component
			// is near zero, otherwise (-Ny, Nx, 0), whose dot product with N is zero. For example,
			// normal (0,0,1) gives X = (1,0,0), and normal (1,1,1) gives X = (-1,1,0)/√2.
			if (Math.Abs(Normaal.x) < DhGeRichting.HoekTolerantie)
				mXAs = DhGeRichting.XAs();
			else if (Math.Abs(Normaal.y) < DhGeRichting.HoekTolerantie)
				mXAs = DhGeRichting.YAs();
			else if (Math.Abs(Normaal.z) < DhGeRichting.HoekTolerantie)
				mXAs = DhGeRichting.ZAs();
			else
				mXAs = new DhGeRichting(-Normaal.y, Normaal.x, 0);
			mXAs.Normaliseer();
			// Y = Normaal × X, so X × Y points back along the given normal; for normal (0,0,1) and
			// X (1,0,0) this gives Y = (0,1,0).
			mYAs = Normaal.UitProduct(mXAs);
			mYAs.Normaliseer();
			mOorsprong = (DhGePunt)Punt.Copy();
			mNaarLokaal = null;
			mNaarGlobaal = null;
		}
		public DhGeBasisVlakPlat(DhGePunt Punt1, DhGePunt Punt2, DhGePunt Punt3) : base()
		{
			// X runs from Punt1 to Punt2, Punt1 becomes the origin, and Punt3 only fixes which
			// side of X the Y axis points to.
			mXAs = new DhGeRichting(Punt1, Punt2);
			mXAs.Normaliseer();
			DhGeRichting richtingNaarPunt3 = new DhGeRichting(Punt1, Punt3);
			richtingNaarPunt3.Normaliseer();
			DhGeRichting loodRichting = mXAs.UitProduct(richtingNaarPunt3);
			// A near-zero cross product means the three points are collinear, so no plane is
			// defined.
			if (loodRichting.Lengte2() < DhGeRichting.HoekTolerantie2)
				throw new DhException("Drie punten op één lijn bepalen geen plat vlak");
			loodRichting.Normaliseer();
			// lood × X is the part of the Punt1→Punt3 direction perpendicular to X, so Y points
			// toward Punt3 and X × Y equals lood.
			mYAs = loodRichting.UitProduct(mXAs);
			mYAs.Normaliseer();
			mOorsprong = (DhGePunt)Punt1.Copy();
			mNaarLokaal = null;
			mNaarGlobaal = null;
		}
		/// <summary>
		/// Both axes are normalised copies but are not corrected; any pair that is not
		/// perpendicular within HoekTolerantie is rejected with an exception.
		/// </summary>
		public DhGeBasisVlakPlat(DhGeRichting X, DhGeRichting Y, DhGePunt Nul) : base()
		{
			mXAs = (DhGeRichting)X.Copy();
			mXAs.Normaliseer();
			mYAs = (DhGeRichting)Y.Copy();
			mYAs.Normaliseer();
			if (Math.Abs(mXAs.InProduct(mYAs)) > DhGeRichting.HoekTolerantie)
				throw new DhException("Lokaal coördinatensysteem van basisvlak is niet orthogonaal");
			mOorsprong = (DhGePunt)Nul.Copy();
			mNaarLokaal = null;
			mNaarGlobaal = null;
		}
		/// <summary>
		/// Uses the segment's begin point as origin and its direction as X, exactly as the
		/// three-point constructor does.
		/// </summary>
		public DhGeBasisVlakPlat(DhGeLijnSegment Lijn, DhGePunt Punt) : this(Lijn.BeginPunt, Lijn.EindPunt, Punt)
		{
		}
		public override string TypeNaam
		{
			get
			{
				return "Plat basisvlak";
			}
		}
		public DhGeRichting Normaal
		{
			get
			{
				// With unit, orthogonal axes the cross product has unit length, so the normal is
				// also unit length; a left-handed plane returns the opposite direction.
				DhGeRichting uitProduct = mXAs.UitProduct(mYAs);
				if (IsRechtsDraaiend)
					return uitProduct;
				return -uitProduct;
			}
			set
			{
				// Keeps X and rebuilds Y as value × X, negated for a left-handed plane, so that
				// the Normaal getter again points along value.
				mYAs = value.UitProduct(mXAs);
				if (!IsRechtsDraaiend)
					mYAs = -mYAs;
				mYAs.Normaliseer();
				mNaarGlobaal = null;
				mNaarLokaal = null;
			}
		}
		public DhGePunt Oorsprong
		{
			get
			{
				return mOorsprong;
			}
			set
			{
				mOorsprong = value;
				mNaarGlobaal = null;
				mNaarLokaal = null;
			}
		}
		public DhGeRichting XAs
		{
			get
			{
				return mXAs;
			}
			set
			{
				// Normaal is read here while mXAs and mYAs still hold the old axes, so the normal
				// is preserved; assigning mXAs first would compute it from a mixed pair of axes.
				mYAs = Normaal.UitProduct(value);
				mYAs.Normaliseer();
				if (!IsRechtsDraaiend)
					mYAs = -mYAs;
				mXAs = value;
				mXAs.Normaliseer();
				mNaarGlobaal = null;
				mNaarLokaal = null;
			}
		}
		public DhGeRichting YAs
		{
			get
			{
				return mYAs;
			}
			set
			{
				// Same ordering as the XAs setter: X is rebuilt as value × Normaal using the
				// normal of the old axes before mYAs is replaced.
				mXAs = value.UitProduct(Normaal);
				mXAs.Normaliseer();
				if (!IsRechtsDraaiend)
					mXAs = -mXAs;
				mYAs = value;
				mYAs.Normaliseer();
				mNaarGlobaal = null;
				mNaarLokaal = null;
			}
		}
		public DhGeTransformatie NaarLokaal
		{
			get
			{
				// Lazily built and cached; every method that changes axes or origin resets this
				// cache to null.
				if (mNaarLokaal == null)
					mNaarLokaal = BerekenNaarLokaal();
				return mNaarLokaal;
			}
		}
		public DhGeTransformatie NaarGlobaal
		{
			get
			{
				if (mNaarGlobaal == null)
					mNaarGlobaal = BerekenNaarGlobaal();
				return mNaarGlobaal;
			}
		}
		
		/// <summary>
		/// Two planes are equal when their normals match up to sign and the other's origin lies on
		/// this plane, so axes, origin position and handedness are ignored.
		/// </summary>
		public override bool Equals(object BV)
		{
			if (!(BV is DhGeBasisVlakPlat))
				return false;
			DhGeBasisVlakPlat ander = (DhGeBasisVlakPlat)BV;
			return (Normaal.Equals(ander.Normaal) || Normaal.Equals(-ander.Normaal)) && PuntOp(ander.mOorsprong);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Each mismatch is reported through DoVerschilGevondenFunctie, and the comparison stops
		/// with false only when that function returns false; otherwise it continues so that all
		/// differences can be collected in Verschillen.
		/// </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGeBasisVlakPlat))
				return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Basisvlaktype", this), Verschillen);
			DhGeBasisVlakPlat ander = GeometrieObject as DhGeBasisVlakPlat;
			if (!mXAs.GeometrieEquals(ander.mXAs, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("X-as", this), Verschillen))
				return false;
			if (!mYAs.GeometrieEquals(ander.mYAs, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Y-as", this), Verschillen))
				return false;
			if (!mOorsprong.GeometrieEquals(ander.mOorsprong, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Oorsprong", this), Verschillen))
				return false;
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}
		public override object Copy()
		{
			DhGeBasisVlakPlat kopie = new DhGeBasisVlakPlat(this);
			return kopie;
		}
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Layout is the version number, X axis, Y axis, origin, and then the base class data;
			// Read depends on this exact order.
			int nVersie = 2;
			Bestand.Write(nVersie);
			// Versie 1
			mXAs.Write(Bestand);
			mYAs.Write(Bestand);
			mOorsprong.Write(Bestand);
			// Versie 2
			base.Write(Bestand);
		}
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int nVersie = Bestand.ReadInt32();
			// Only versions 1 and 2 are accepted; a version 1 stream carries no base class data,
			// so base.Read is skipped for it.
			if (nVersie < 1 || nVersie > 2)
				throw new DhException("Versienummer bij lezen van DhGeBasisVlakPlat onjuist");
			if (nVersie >= 1)
			{
				mXAs.Read(Bestand);
				mYAs.Read(Bestand);
				mOorsprong.Read(Bestand);
			}
			if (nVersie >= 2)
				base.Read(Bestand);
		}
		/// <summary>
		/// Writes no version number and no base class data; ReadCompact must read the three parts
		/// in this same order.
		/// </summary>
		public void WriteCompact(System.IO.BinaryWriter Bestand)
		{
			mXAs.WriteCompact(Bestand);
			mYAs.WriteCompact(Bestand);
			mOorsprong.WriteCompact(Bestand);
		}
		public void ReadCompact(System.IO.BinaryReader Bestand)
		{
			mXAs.ReadCompact(Bestand);
			mYAs.ReadCompact(Bestand);
			mOorsprong.ReadCompact(Bestand);
		}
		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhGeBasisVlakPlat");
			System.Console.Write("X-As: ");
			mXAs.Dump();
			System.Console.Write("Y-As: ");
			mYAs.Dump();
			System.Console.Write("Oorsprong: ");
			mOorsprong.Dump();
			System.Console.Write("Transformatie naar lokaal: ");
			// A cache that has not been built yet is printed as "Onbekend" instead of being
			// computed.
			if (mNaarLokaal == null)
				System.Console.WriteLine("Onbekend");
			else
				mNaarLokaal.Dump();
			System.Console.Write("Transformatie naar globaal: ");
			if (mNaarGlobaal == null)
				System.Console.WriteLine("Onbekend");
			else
				mNaarGlobaal.Dump();
			base.Dump();
		}
		/// <summary>
		/// Compares signed distances along the normal; with normal (0,0,1) and origin z = 2, a
		/// point at z = 5 returns 1, z = 0 returns -1, and a point within PuntTolerantie of z = 2
		/// returns 0.
		/// </summary>
		public int PuntInNormaalRichting(DhGePunt Punt)
		{
			double afstandPunt = Normaal.InProduct(Punt);
			double afstandOorsprong = Normaal.InProduct(mOorsprong);
			if (Math.Abs(afstandPunt - afstandOorsprong) < DhGePunt.PuntTolerantie)
				return 0;
			if (afstandPunt < afstandOorsprong)
				return -1;
			return 1;
		}
		public override string BoomViewerInfo
		{
			get
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append("XAs: ");
				stringBuilder.Append(mXAs.BoomViewerInfo);
				stringBuilder.AppendLine();
				stringBuilder.Append("YAs: ");
				stringBuilder.Append(mYAs.BoomViewerInfo);
				stringBuilder.AppendLine();
				stringBuilder.Append("Oorsprong: ");
				stringBuilder.Append(mOorsprong.BoomViewerInfo);
				stringBuilder.AppendLine();
				stringBuilder.Append(base.BoomViewerInfo);
				return stringBuilder.ToString();
			}
		}
		public override void Transformeer(DhGeTransformatie Trans, ref double XSchaal, ref double YSchaal)
		{
			// The axes must be orthogonal before transforming, because the scale factors are read
			// from their lengths afterwards.
			if (Math.Abs(mXAs.InProduct(mYAs)) > DhGeRichting.HoekTolerantie)
				throw new DhException("Lokaal coördinatensysteem van basisvlak is niet orthogonaal");
			// The normal is copied before the axes change, so it is transformed as a separate
			// vector instead of being recomputed from the transformed axes.
			DhGeRichting Normaal = new DhGeRichting(this.Normaal);
			// de vectors transformeren
			Trans.Transformeer(mXAs);
			Trans.Transformeer(mYAs);
			Trans.Transformeer(Normaal);
			// de oorsprong transformeren
			Trans.Transformeer(mOorsprong);
			// de schalen bepalen
			XSchaal = mXAs.Lengte();
			YSchaal = mYAs.Lengte();
			double normaalLengte = Normaal.Lengte();
			// de vectors normaliseren
			mXAs = (1.0 / XSchaal) * mXAs;
			mYAs = (1.0 / YSchaal) * mYAs;
			// A normal collapsed below HoekTolerantie is not normalised and not used for the axis
			// correction. A mirroring transformation flips the handedness so that the Normaal
			// getter's sign rule still matches the transformed normal.
			bool bBeweegNormaal = Math.Abs(normaalLengte) >= DhGeRichting.HoekTolerantie;
			if (bBeweegNormaal)
				Normaal = (1.0 / normaalLengte) * Normaal;
			// bepalen eventuele linksdraaiing
			if (Trans.IsSpiegeling())
				IsRechtsDraaiend = !IsRechtsDraaiend;
			// de assen corrigeren
			if (bBeweegNormaal)
			{
				// The pair that stays closest to perpendicular is kept and the third axis is
				// rebuilt from it: if Y and normal are best, X = Y × normal; if normal and X are
				// best, Y = normal × X; if X and Y are best, nothing changes.
				double hoekXY = Math.Abs(mXAs.InProduct(mYAs));
				double hoekYNormaal = Math.Abs(mYAs.InProduct(Normaal));
				double hoekNormaalX = Math.Abs(Normaal.InProduct(mXAs));
				if (hoekYNormaal < hoekXY && hoekYNormaal < hoekNormaalX)
				{
					mXAs = mYAs.UitProduct(Normaal);
					if (!IsRechtsDraaiend)
						mXAs = -mXAs;
				}
				else if (hoekNormaalX < hoekXY)
				{
					mYAs = Normaal.UitProduct(mXAs);
					if (!IsRechtsDraaiend)
						mYAs = -mYAs;
				}
			}
			// Fallback for axes that are still not perpendicular: when the transformation keeps
			// two global unit axes at unit length, the X component along the third global axis is
			// solved so that X · normal = 0.
			if (Math.Abs(mXAs.InProduct(mYAs)) > DhGeRichting.HoekTolerantie)
			{
				DhGeRichting xGlobaal = Trans * DhGeRichting.XAs();
				DhGeRichting yGlobaal = Trans * DhGeRichting.YAs();
				DhGeRichting zGlobaal = Trans * DhGeRichting.ZAs();
				double xLengte = xGlobaal.Lengte();
				double yLengte = yGlobaal.Lengte();
				double zLengte = zGlobaal.Lengte();
				if (Math.Abs(1 - xLengte) < DhGeRichting.HoekTolerantie && Math.Abs(1 - yLengte) < DhGeRichting.HoekTolerantie)
				{
					// Solves X.x·N.x + X.y·N.y + X.z·N.z = 0 for X.z, then rebuilds Y from the
					// normal and the corrected X.
					mXAs.z = (-mXAs.x * Normaal.x - mXAs.y * Normaal.y) / Normaal.z;
					mXAs.Normaliseer();
					mYAs = Normaal.UitProduct(mXAs);
				}
				else if (Math.Abs(1 - xLengte) < DhGeRichting.HoekTolerantie && Math.Abs(1 - zLengte) < DhGeRichting.HoekTolerantie)
				{
					mXAs.y = (-mXAs.x * Normaal.x - mXAs.z * Normaal.z) / Normaal.y;
					mXAs.Normaliseer();
					mYAs = Normaal.UitProduct(mXAs);
				}
				else if (Math.Abs(1 - yLengte) < DhGeRichting.HoekTolerantie && Math.Abs(1 - zLengte) < DhGeRichting.HoekTolerantie)
				{
					mXAs.x = (-mXAs.y * Normaal.y - mXAs.z * Normaal.z) / Normaal.x;
					mXAs.Normaliseer();
					mYAs = Normaal.UitProduct(mXAs);
				}
			}
			// If no correction restored orthogonality, the transformation is rejected instead of
			// leaving a skewed frame.
			if (Math.Abs(mXAs.InProduct(mYAs)) > DhGeRichting.HoekTolerantie)
				throw new DhException("Lokaal coördinatensysteem van basisvlak is niet orthogonaal");
			mNaarGlobaal = null;
			mNaarLokaal = null;
		}
		/// <summary>
		/// A flat plane has the same normal at every point, so Punt is ignored.
		/// </summary>
		public override DhGeRichting GeefNormaal(DhGePunt Punt)
		{
			return Normaal;
		}
		/// <summary>
		/// A point lies on the plane when its signed distance along the normal differs from the
		/// origin's by less than PuntTolerantie.
		/// </summary>
		public override bool PuntOp(DhGePunt Punt)
		{
			double afstandOorsprong = Normaal.InProduct(mOorsprong);
			double afstandPunt = Normaal.InProduct(Punt);
			double verschil = Math.Abs(afstandOorsprong - afstandPunt);
			return verschil < DhGePunt.PuntTolerantie;
		}
		/// <summary>
		/// The outline and holes are treated as local coordinates: each is split into points,
		/// mapped to global through the cached transformation, and placed in a single surface on
		/// this plane.
		/// </summary>
		public override DhGeOppervlakken SplitsInVlakken(int MaxAantal, double Precisie, DhGePolygoon Buitenkant, DhGePolygonen Gaten)
		{
			DhGePunten punten = Buitenkant.SplitsInLijnen(MaxAantal, Precisie);
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			punten.Transformeer(mNaarGlobaal);
			DhGePolygoon buitenkant = new DhGePolygoon(punten);
			DhGeOppervlak oppervlak = new DhGeOppervlak(this, buitenkant);
			for (int i = 0; i < Gaten.Count; i++)
			{
				DhGePunten gatPunten = Gaten[i].SplitsInLijnen(MaxAantal, Precisie);
				gatPunten.Transformeer(mNaarGlobaal);
				DhGePolygoon gat = new DhGePolygoon(gatPunten);
				oppervlak.Gaten.Add(gat);
			}
			return new DhGeOppervlakken
			{
				oppervlak
			};
		}
		public DhGePunt Projecteer(DhGePunt Punt, DhGeRichting Richting)
		{
			// A direction perpendicular to the normal runs parallel to the plane, so there is no
			// intersection and null is returned.
			if (DhGeRichting.IsLoodrecht(Normaal, Richting))
				return null;
			DhGeLijnSegment lijn = new DhGeLijnSegment(Punt, Richting);
			// The first intersection of the infinite line through Punt along Richting with this
			// plane is the projected point.
			return lijn.SnijOneindig(this)[0];
		}
		/// <summary>
		/// A parallel direction yields an empty list; otherwise there is one projected point per
		/// input point, in input order.
		/// </summary>
		public DhGePunten Projecteer(DhGePunten Punten, DhGeRichting Richting)
		{
			DhGePunten resultaat = new DhGePunten();
			if (DhGeRichting.IsLoodrecht(Normaal, Richting))
				return resultaat;
			for (int i = 0; i < Punten.Count; i++)
				resultaat.Add(Projecteer(Punten[i], Richting));
			return resultaat;
		}
		public override DhGeBoundingBox BepaalBoundingBox(DhGePolygoon Polygoon)
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			// The polygon is copied first so that the caller's local polygon is not transformed in
			// place.
			DhGePolygoon polygoon = new DhGePolygoon(Polygoon);
			polygoon.Transformeer(mNaarGlobaal);
			return polygoon.BoundingBox;
		}
		public override DhGeTransformatie BepaalTransformatie(DhGeBasisVlak Vlak)
		{
			// The cast throws InvalidCastException when Vlak is not a flat plane; the result
			// combines this plane's NaarLokaal with Vlak's NaarGlobaal.
			return ((DhGeBasisVlakPlat)(object)Vlak).NaarGlobaal * NaarLokaal;
		}
		public override DhGePolylijnen Snij(DhGeBasisVlakPlat BasisVlak)
		{
			DhGePolylijnen polylijnen = new DhGePolylijnen();
			// Yields either no polyline or one, holding the intersection line of the two infinite
			// planes.
			DhGeLijnSegment snijLijn = SnijOneindig(BasisVlak);
			if (snijLijn != null)
				polylijnen.Add(new DhGePolylijn(snijLijn));
			return polylijnen;
		}
		public override DhGePolylijnen Snij(DhGeBasisVlakGekromd BasisVlak)
		{
			// Intersection with a curved plane is handled entirely by the curved plane.
			return BasisVlak.Snij(this);
		}
		public DhGeLijnSegment SnijOneindig(DhGeBasisVlakPlat Vlak)
		{
			// Normalen
			DhGeRichting normaal1 = Normaal;
			DhGeRichting normaal2 = Vlak.Normaal;
			// De richting van de lijn, loodrecht op beide normalen
			DhGeRichting richting = normaal1.UitProduct(normaal2);
			// Parallel or coincident planes have a near-zero cross product of their normals and
			// return null.
			if (richting.Lengte2() < DhGeRichting.HoekTolerantie2)
				// De vlakken zijn evenwijdig, er is geen snijding
				return null;
			richting.Normaliseer();
			// De oorsprongafstanden van de lijnen, evenwijdig aan de normalen
			double d1 = normaal1.InProduct(mOorsprong);
			double d2 = normaal2.InProduct(Vlak.mOorsprong);
			// Deze berekening is het oplossen van een stelsel lineaire vergelijkingen.
			// Invullen van t in de vergelijking geeft een punt op de snijlijn tussen de twee opgegeven vlakken.
			double hoofdmatrix = normaal1.Lengte2();
			double tweedeHulpm = normaal2.Lengte2();
			double veeltermT = normaal1.InProduct(normaal2);
			double noemerVeeltermenCramer = hoofdmatrix * tweedeHulpm - veeltermT * veeltermT;
			double vlakParameter = (d1 * tweedeHulpm - veeltermT * d2) / noemerVeeltermenCramer;
			double vlakParameter2 = (d2 * hoofdmatrix - veeltermT * d1) / noemerVeeltermenCramer;
			DhGePunt pWaarde = vlakParameter * normaal1 + vlakParameter2 * normaal2;
			// p lies in the span of the normals, which is perpendicular to the line direction, so
			// t is zero up to rounding and subtracting it only removes numeric drift.
			double t = richting.InProduct(pWaarde);
			DhGePunt Punt = pWaarde - t * richting;
			// The segment starts at the computed point and is built from 100 times the unit
			// direction, so callers that treat it as infinite use it as a line.
			return new DhGeLijnSegment(Punt, 100 * richting);
		}
		public override DhGeBasisVlak Parametriseer(DhGeParameterMotor Motor, DhGeBoundingBox LokaleBox)
		{
			double xmin = LokaleBox.XMin;
			double ymin = LokaleBox.YMin;
			double xmax = LokaleBox.XMax;
			double ymax = LokaleBox.YMax;
			// Each box extent is widened to at least 1 so that the stretched sample directions do
			// not degenerate; for example xmin 2 and xmax 2.5 become 2 and 3.
			if (xmax - xmin < 1.0)
				xmax = xmin + 1.0;
			if (ymax - ymin < 1.0)
				ymax = ymin + 1.0;
			// Three box corners are expressed in global coordinates and passed through
			// Motor.RekPunt; the vectors between their images become the new X and Y directions.
			DhGePunt puntMin = mOorsprong + xmin * mXAs + ymin * mYAs;
			DhGePunt puntX = mOorsprong + xmax * mXAs + ymin * mYAs;
			DhGePunt puntY = mOorsprong + xmin * mXAs + ymax * mYAs;
			DhGePunt nieuweOorsprong = Motor.RekPunt(mOorsprong);
			DhGeRichting xRichting = new DhGeRichting(Motor.RekPunt(puntMin), Motor.RekPunt(puntX));
			DhGeRichting yRichting = new DhGeRichting(Motor.RekPunt(puntMin), Motor.RekPunt(puntY));
			// An image direction that is too short is dropped and rebuilt below from the other
			// direction and this plane's normal.
			if (xRichting.Lengte2() < DhGeRichting.HoekTolerantie2)
				xRichting = null;
			if (yRichting.Lengte2() < DhGeRichting.HoekTolerantie2)
				yRichting = null;
			// With both directions gone the old axes are kept; with one gone it is rebuilt
			// perpendicular to the other; with both present but not perpendicular, Y is rebuilt
			// from X.
			if (xRichting == null && yRichting == null)
			{
				xRichting = mXAs;
				yRichting = mYAs;
			}
			else if (xRichting == null)
			{
				yRichting.Normaliseer();
				xRichting = yRichting.UitProduct(Normaal);
				if (!IsRechtsDraaiend)
					xRichting = -xRichting;
			}
			else if (yRichting == null)
			{
				xRichting.Normaliseer();
				yRichting = Normaal.UitProduct(xRichting);
				if (!IsRechtsDraaiend)
					yRichting = -yRichting;
			}
			else
			{
				xRichting.Normaliseer();
				yRichting.Normaliseer();
				if (Math.Abs(xRichting.InProduct(yRichting)) > DhGeRichting.HoekTolerantie)
				{
					yRichting = Normaal.UitProduct(xRichting);
					if (!IsRechtsDraaiend)
						yRichting = -yRichting;
				}
			}
			DhGeBasisVlakPlat vlak = new DhGeBasisVlakPlat(xRichting, yRichting, nieuweOorsprong);
			// The origin is shifted so that puntMin lands at local (xmin, ymin) in the new plane,
			// with its local z set to zero so that the origin lies on the plane.
			DhGePunt oorsprong = vlak.TransformeerNaarLokaal(puntMin);
			oorsprong -= new DhGePunt(xmin, ymin, oorsprong.z);
			oorsprong = vlak.TransformeerNaarGlobaal(oorsprong);
			vlak.Oorsprong = oorsprong;
			// Handedness is copied last, after the origin has been placed.
			vlak.IsRechtsDraaiend = IsRechtsDraaiend;
			return vlak;
		}
		public override DhGeBasisVlak Parametriseer(DhGeObleroParameterMotor Motor, DhGeBoundingBox LokaleBox)
		{
			// This overload ignores the motor and the box and returns an unchanged copy.
			return this.Copy() as DhGeBasisVlakPlat;
		}
		/// <summary>
		/// Every global and local transform overload fills its cache lazily; point overloads use
		/// the transformation's multiplication operator, while polyline overloads copy the input
		/// and transform the copy.
		/// </summary>
		public override DhGePunt TransformeerNaarGlobaal(DhGePunt Punt)
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			return mNaarGlobaal * Punt;
		}
		public override DhGePunten TransformeerNaarGlobaal(DhGePunten Punten)
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			return mNaarGlobaal * Punten;
		}
		public override DhGePolylijn TransformeerNaarGlobaal(DhGePolylijn Polylijn)
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			DhGePolylijn polylijn = new DhGePolylijn(Polylijn);
			polylijn.Transformeer(mNaarGlobaal);
			return polylijn;
		}
		public override DhGePolylijnen TransformeerNaarGlobaal(DhGePolylijnen Polylijnen)
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			DhGePolylijnen polylijnen = new DhGePolylijnen(Polylijnen);
			polylijnen.Transformeer(mNaarGlobaal);
			return polylijnen;
		}
		public override DhGePunt TransformeerNaarLokaal(DhGePunt Punt)
		{
			if (mNaarLokaal == null)
				mNaarLokaal = BerekenNaarLokaal();
			return mNaarLokaal * Punt;
		}
		public override DhGePunten TransformeerNaarLokaal(DhGePunten Punten)
		{
			if (mNaarLokaal == null)
				mNaarLokaal = BerekenNaarLokaal();
			return mNaarLokaal * Punten;
		}
		public override DhGePolylijn TransformeerNaarLokaal(DhGePolylijn Polylijn)
		{
			if (mNaarLokaal == null)
				mNaarLokaal = BerekenNaarLokaal();
			DhGePolylijn polylijn = new DhGePolylijn(Polylijn);
			polylijn.Transformeer(mNaarLokaal);
			return polylijn;
		}
		public override DhGePolylijnen TransformeerNaarLokaal(DhGePolylijnen Polylijnen)
		{
			if (mNaarLokaal == null)
				mNaarLokaal = BerekenNaarLokaal();
			DhGePolylijnen polylijnen = new DhGePolylijnen(Polylijnen);
			polylijnen.Transformeer(mNaarLokaal);
			return polylijnen;
		}
		public override void XmlRead(XmlNode Node)
		{
			XmlElement element = DhXml.XmlGetElement(Node);
			int versie = DhXml.XmlReadVersion(element, 1, "DhGeometrie.DhGeBasisVlakPlat");
			// Base data is read from the first child element, and X axis, Y axis and origin from
			// child elements 1, 2 and 3, matching the order in which XmlWrite creates them.
			base.XmlRead(element.FirstChild);
			if (versie == 1)
			{
				XmlElement xAsElement = DhXml.XmlGetElement(element, 1, "XAs", "DhGeometrie.DhGeBasisVlakPlat");
				mXAs = new DhGeRichting();
				mXAs.XmlRead(xAsElement.FirstChild);
				XmlElement yAsElement = DhXml.XmlGetElement(element, 2, "YAs", "DhGeometrie.DhGeBasisVlakPlat");
				mYAs = new DhGeRichting();
				mYAs.XmlRead(yAsElement.FirstChild);
				XmlElement oorsprongElement = DhXml.XmlGetElement(element, 3, "Oorsprong", "DhGeometrie.DhGeBasisVlakPlat");
				mOorsprong = new DhGePunt();
				mOorsprong.XmlRead(oorsprongElement.FirstChild);
			}
		}
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement element = DhXml.XmlCreateElement(ParentNode, "DhGeometrie.DhGeBasisVlakPlat");
			DhXml.XmlWriteVersion(element, 1);
			// Base data must be written first so that it becomes child 0, ahead of the XAs, YAs
			// and Oorsprong elements that XmlRead looks up by position.
			base.XmlWrite(element);
			XmlElement xAsNode = DhXml.XmlCreateElement(element, "XAs");
			mXAs.XmlWrite(xAsNode);
			XmlElement yAsNode = DhXml.XmlCreateElement(element, "YAs");
			mYAs.XmlWrite(yAsNode);
			XmlElement oorsprongNode = DhXml.XmlCreateElement(element, "Oorsprong");
			mOorsprong.XmlWrite(oorsprongNode);
		}
		/// <summary>
		/// Ensures the global transformation exists, fills its cache as a side effect, and returns
		/// its inverse.
		/// </summary>
		private DhGeTransformatie BerekenNaarLokaal()
		{
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			return mNaarGlobaal.Inverteer();
		}
		private DhGeTransformatie BerekenNaarGlobaal()
		{
			// The normal serves as the third axis, so the handedness flag affects the resulting
			// transformation.
			return new DhGeTransformatie(mXAs, mYAs, Normaal, mOorsprong);
		}
		/// <summary>
		/// Outlines a bounding box as seen along the normal: the eight corners are mapped to local
		/// coordinates and flattened to z = 0.
		/// </summary>
		private DhGePolygoon ProjecteerBox(DhGeBoundingBox Box)
		{
			if (mNaarLokaal == null)
				mNaarLokaal = BerekenNaarLokaal();
			DhGePunt linksOnderVoor = mNaarLokaal * Box.LinksOnderVoor;
			linksOnderVoor.z = 0.0;
			DhGePunt rechtsOnderVoor = mNaarLokaal * Box.RechtsOnderVoor;
			rechtsOnderVoor.z = 0.0;
			DhGePunt linksBovenVoor = mNaarLokaal * Box.LinksBovenVoor;
			linksBovenVoor.z = 0.0;
			DhGePunt rechtsBovenVoor = mNaarLokaal * Box.RechtsBovenVoor;
			rechtsBovenVoor.z = 0.0;
			DhGePunt linksOnderAchter = mNaarLokaal * Box.LinksOnderAchter;
			linksOnderAchter.z = 0.0;
			DhGePunt rechtsOnderAchter = mNaarLokaal * Box.RechtsOnderAchter;
			rechtsOnderAchter.z = 0.0;
			DhGePunt linksBovenAchter = mNaarLokaal * Box.LinksBovenAchter;
			linksBovenAchter.z = 0.0;
			DhGePunt rechtsBovenAchter = mNaarLokaal * Box.RechtsBovenAchter;
			rechtsBovenAchter.z = 0.0;
			// The normal is flipped to a non-negative x component, so the signs of y and z alone
			// choose one of four corner orders for the box silhouette.
			DhGeRichting normaal = Normaal;
			if (normaal.x < 0.0)
				normaal = -normaal;
			DhGePunten punten = new DhGePunten();
			if (normaal.y >= 0.0 && normaal.z >= 0.0)
			{
				// Each branch starts and ends on the same corner to close the outline, and a
				// corner equal to the previously listed one is skipped.
				punten.Add(rechtsOnderVoor);
				if (!rechtsOnderVoor.Equals(rechtsBovenVoor))
					punten.Add(rechtsBovenVoor);
				if (!rechtsBovenVoor.Equals(linksBovenVoor))
					punten.Add(linksBovenVoor);
				if (!linksBovenVoor.Equals(linksBovenAchter))
					punten.Add(linksBovenAchter);
				if (!linksBovenAchter.Equals(linksOnderAchter))
					punten.Add(linksOnderAchter);
				if (!linksOnderAchter.Equals(rechtsOnderAchter))
					punten.Add(rechtsOnderAchter);
				if (!rechtsOnderAchter.Equals(rechtsOnderVoor))
					punten.Add(rechtsOnderVoor);
			}
			else if (normaal.y >= 0.0)
			{
				punten.Add(rechtsOnderVoor);
				if (!rechtsOnderVoor.Equals(rechtsOnderAchter))
					punten.Add(rechtsOnderAchter);
				if (!rechtsOnderAchter.Equals(rechtsBovenAchter))
					punten.Add(rechtsBovenAchter);
				if (!rechtsBovenAchter.Equals(linksBovenAchter))
					punten.Add(linksBovenAchter);
				if (!linksBovenAchter.Equals(linksBovenVoor))
					punten.Add(linksBovenVoor);
				if (!linksBovenVoor.Equals(linksOnderVoor))
					punten.Add(linksOnderVoor);
				if (!linksOnderVoor.Equals(rechtsOnderVoor))
					punten.Add(rechtsOnderVoor);
			}
			else if (normaal.z >= 0.0)
			{
				punten.Add(rechtsOnderVoor);
				if (!rechtsOnderVoor.Equals(rechtsBovenVoor))
					punten.Add(rechtsBovenVoor);
				if (!rechtsBovenVoor.Equals(rechtsBovenAchter))
					punten.Add(rechtsBovenAchter);
				if (!rechtsBovenAchter.Equals(linksBovenAchter))
					punten.Add(linksBovenAchter);
				if (!linksBovenAchter.Equals(linksOnderAchter))
					punten.Add(linksOnderAchter);
				if (!linksOnderAchter.Equals(linksOnderVoor))
					punten.Add(linksOnderVoor);
				if (!linksOnderVoor.Equals(rechtsOnderVoor))
					punten.Add(rechtsOnderVoor);
			}
			else
			{
				punten.Add(linksBovenVoor);
				if (!linksBovenVoor.Equals(rechtsBovenVoor))
					punten.Add(rechtsBovenVoor);
				if (!rechtsBovenVoor.Equals(rechtsBovenAchter))
					punten.Add(rechtsBovenAchter);
				if (!rechtsBovenAchter.Equals(rechtsOnderAchter))
					punten.Add(rechtsOnderAchter);
				if (!rechtsOnderAchter.Equals(linksOnderAchter))
					punten.Add(linksOnderAchter);
				if (!linksOnderAchter.Equals(linksOnderVoor))
					punten.Add(linksOnderVoor);
				if (!linksOnderVoor.Equals(linksBovenVoor))
					punten.Add(linksBovenVoor);
			}
			// The flattened outline is mapped back to global coordinates so that it lies in the
			// plane.
			DhGePolygoon polygoon = new DhGePolygoon(punten);
			if (mNaarGlobaal == null)
				mNaarGlobaal = BerekenNaarGlobaal();
			polygoon.Transformeer(mNaarGlobaal);
			return polygoon;
		}
		/// <summary>
		/// Same name as the XML element that XmlWrite creates and XmlRead checks.
		/// </summary>
		private const string mKlasseNaam = "DhGeometrie.DhGeBasisVlakPlat";
	}
}
