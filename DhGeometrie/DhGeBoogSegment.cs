using System;
using LorsaLin;
using DhGeometrie;

using System.Runtime.InteropServices;
using System.Xml;

namespace DhGeometrie
{
	/// <summary>
	/// Compatible boogsegmenten
	/// </summary>
	[Guid("0739127C-8F1E-48E0-9A9D-BE4EC7C13979")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeBoogSegment: DhGeSegment, IDhGeometrie.IDhGeBoogSegment
	{
		private const string mKlasseNaam = "DhGeometrie.DhGeBoogSegment";

		/// <summary>
		/// naam van het type
		/// </summary>
		public override string TypeNaam
		{
			get { return "Boog"; }
		}

		/// <summary>
		/// Sentinel for "not yet computed". Radius and angles equal to it are derived lazily by the
		/// getters and helpers, so any code that invalidates a cached radius or angle must set it
		/// back to this value, not to zero.
		/// </summary>
		private static double mOnbekend = -100.0;

		/// <summary>
		/// Boog wordt gespecificeerd door het begin punt, het
		/// tussen punt en het eind punt
		/// </summary>
		private DhGePunt mTussenPunt;
		/// <summary>
		/// Boog wordt gespecificeerd door het midden punt, de
		/// normaal en de beginhoek
		/// </summary>
		private DhGePunt mMiddelPunt;

		private double mRadius;
		private double mBeginHoek;
		private double mEindHoek;
		private DhGeRichting mNormaal;

		/// <summary>
		/// mTrans maps the arc into a local frame with the centre at the origin and the normal
		/// along +Z, and mTransInv maps back. Both depend on the centre and the normal, so anything
		/// that changes either of them must null both transforms.
		/// </summary>
		private DhGeTransformatie mTrans;
		private DhGeTransformatie mTransInv;

		/// <summary>
		/// default constructor
		/// </summary>
		public DhGeBoogSegment()
		{
			mTussenPunt = null;
			mMiddelPunt = null;
			mRadius = mOnbekend;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mNormaal = null;
			mTrans = null;
			mTransInv = null;
		}

		/// <summary>
		/// copy constructor
		/// </summary>
		/// <param name="Object"></param>
		public DhGeBoogSegment(DhGeBoogSegment Object):base(Object)
		{
			// The copy constructor makes deep copies, because points are changed in place, for
			// example by ZetCoordinaat, and shared instances would change both arcs.
			if (Object.mTussenPunt == null)	mTussenPunt = null;
			else  mTussenPunt = (DhGePunt)Object.mTussenPunt.Copy();
			if (Object.mMiddelPunt == null)	mMiddelPunt = null;
			else mMiddelPunt = (DhGePunt)Object.mMiddelPunt.Copy();
			mRadius = Object.mRadius;
			mBeginHoek = Object.mBeginHoek;
			mEindHoek = Object.mEindHoek;
			if (Object.mNormaal == null) mNormaal = null;
			else mNormaal = (DhGeRichting)Object.mNormaal.Copy();
			if (Object.mTrans == null) mTrans = null;
			else mTrans = (DhGeTransformatie)Object.mTrans.Copy();
			if (Object.mTransInv == null) mTransInv = null;
			else mTransInv = (DhGeTransformatie)Object.mTransInv.Copy();
		}

		/// <summary>
		/// Constructor gebruikend het begin-, tussen- en eindpunt
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Tussen"></param>
		/// <param name="Eind"></param>
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Tussen, DhGePunt Eind):this(Begin, Tussen, Eind, true)
		{
		}

		/// <summary>
		/// Constructor gebruikend het begin-, tussen- en eindpunt
		/// en een bool IsZichtbaar
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Tussen"></param>
		/// <param name="Eind"></param> 
		/// <param name="IsZichtbaar"></param> 
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Tussen, DhGePunt Eind, bool IsZichtbaar):base(Begin, Eind, IsZichtbaar)
		{
			// Coincident points are rejected here. Collinear points are only rejected later, when
			// the centre is first derived.
			if (Begin.Equals(Tussen))
			{
				throw new DhException("Beginpunt van boog is gelijk aan het tussenpunt");
			}
			if (Eind.Equals(Tussen))
			{
				throw new DhException("Eindpunt van boog is gelijk aan het tussenpunt");
			}
			if (Begin.Equals(Eind))
			{
				throw new DhException("Beginpunt van boog is gelijk aan het eindpunt");
			}
			mTussenPunt = (DhGePunt)Tussen.Copy();
			mMiddelPunt = null;
			mRadius = mOnbekend;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mNormaal = null;
			mTrans = null;
			mTransInv = null;
		}

		/// <summary>
		/// Constructor gebruikend het begin-, midden-, hoek en normaal
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Middel"></param>
		/// <param name="Hoek"></param>
		/// <param name="Normaal"></param>
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Middel, double Hoek, DhGeRichting Normaal):this(Begin, Middel, Hoek, Normaal, true)
		{
		}

		/// <summary>
		/// Constructor gebruikend het begin-, midden, hoek en normaal
		/// en een bool IsZichtbaar
		/// </summary>
		/// <param name="Begin"></param> 
		/// <param name="Middel"></param> 
		/// <param name="Hoek"></param> 
		/// <param name="Normaal"></param> 
		/// <param name="IsZichtbaar"></param> 
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Middel, double Hoek, DhGeRichting Normaal, bool IsZichtbaar)
		{
			if (Math.Abs(Hoek) < DhGeRichting.HoekTolerantie)
				throw new DhException("Hoek van cirkelboog is te klein");

			mBeginPunt = (DhGePunt)Begin.Copy();
			mEindPunt = null;
			mMiddelPunt = (DhGePunt)Middel.Copy();
			mTussenPunt = null;
			mRadius = mOnbekend;
			// A negative sweep is stored as a positive sweep about the reversed normal, so the end
			// angle is never below the begin angle here.
			if (Hoek >= 0.0)
			{
				mNormaal = (DhGeRichting)Normaal.Copy();
			}
			else
			{
				mNormaal = -Normaal;
				Hoek = -Hoek;
			}
			mTrans = null;
			mTransInv = null;
			// The start angle is derived from mBeginPunt, mMiddelPunt and mNormaal, so those must
			// be assigned first. The end point is derived later from the end angle.
			mBeginHoek = BerekenBeginHoek();
			mEindHoek = mBeginHoek + Hoek;
			mIsZichtbaar = IsZichtbaar;
		}

		/// <summary>
		/// Constructor gebruikend het midden, straal, van hoek, tot hoek
		/// en de normaal
		/// </summary>
		/// <param name="Middel"></param>
		/// <param name="Straal"></param>
		/// <param name="VanHoek"></param>
		/// <param name="TotHoek"></param>
		/// <param name="Normaal"></param>
		public DhGeBoogSegment(DhGePunt Middel, double Straal, double VanHoek, double TotHoek, DhGeRichting Normaal):this(Middel, Straal, VanHoek, TotHoek, Normaal, true)
		{
		}

		/// <summary>
		/// Constructor gebruikend het midden, straal, van hoek, tot hoek
		/// en de normaal en een bool IsZichtbaar
		/// </summary>
		/// <param name="Middel"></param> 
		/// <param name="Straal"></param> 
		/// <param name="VanHoek"></param> 
		/// <param name="TotHoek"></param> 
		/// <param name="Normaal"></param> 
		/// <param name="IsZichtbaar"></param> 
		public DhGeBoogSegment(DhGePunt Middel, double Straal, double VanHoek, double TotHoek, DhGeRichting Normaal, bool IsZichtbaar)
		{
			// Begin and end points are derived from the angles on first use. Straal may be
			// negative, as MaakOffset passes it.
			mBeginPunt = null;
			mEindPunt = null;
			mMiddelPunt = (DhGePunt)Middel.Copy();
			mTussenPunt = null;
			mRadius = Straal;
			mNormaal = (DhGeRichting)Normaal.Copy();
			mTrans = null;
			mTransInv = null;
			mBeginHoek = VanHoek;
			mEindHoek = TotHoek;
			mIsZichtbaar = IsZichtbaar;
		}

		/// <summary>
		/// Constructor gebruikend het begin, eind, middel en normaal
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Eind"></param>
		/// <param name="Middel"></param>
		/// <param name="Normaal"></param>
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal):this(Begin, Eind, Middel, Normaal, true)
		{
		}

		/// <summary>
		/// Constructor gebruikend het begin, eind, middel en normaal
		/// en een bool IsZichtbaar
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Eind"></param> 
		/// <param name="Middel"></param> 
		/// <param name="Normaal"></param> 
		/// <param name="IsZichtbaar"></param> 
		public DhGeBoogSegment(DhGePunt Begin, DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal, bool IsZichtbaar)
		{
			// Equal begin and end points are rejected, so a full circle cannot be built with this
			// constructor.
			if (Begin.Equals(Eind))
			{
				throw new DhException("Hoek van cirkelboog is te klein");
			}

			mBeginPunt = (DhGePunt)Begin.Copy();
			mMiddelPunt = (DhGePunt)Middel.Copy();
			mEindPunt = (DhGePunt)Eind.Copy();
			mNormaal = (DhGeRichting)Normaal.Copy();
			mRadius = Begin.Afstand(Middel);
			double r1 = Eind.Afstand(Middel);
			// If the end point is not at the radius of the begin point, it is pulled along the ray
			// from the centre. For example, centre at the origin, begin (2,0,0) and end (0,3,0)
			// give r1 = 3, and the end point becomes (0,2,0).
			if (Math.Abs(mRadius - r1) > DhGeRichting.HoekTolerantie)
			{
				DhGeRichting r3 = new DhGeRichting(Middel, Eind);
				DhGePunt p = (mRadius / r1) * r3;
				mEindPunt = Middel + p;
			}
			mTussenPunt = null;
			mTrans = null;
			mTransInv = null;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mIsZichtbaar = IsZichtbaar;
		}

		/// <summary>
		/// beginpunt van boog
		/// </summary>
		public override DhGePunt BeginPunt
		{
			get
			{
				if (mBeginPunt == null)
				{
					mBeginPunt = BerekenBeginPunt();
				}
				return mBeginPunt;
			}
			set
			{
				// Centre, normal and radius are resolved from the old points before the begin
				// point is replaced, because those calculations read the current begin and tussen
				// fields. The old tussen point would no longer lie midway, so it is dropped and
				// later derived from the angles. The new point is assumed to lie on the same
				// circle.
				if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
				if (mNormaal == null) mNormaal = BerekenNormaal();
				if (mRadius == mOnbekend) mRadius = BerekenRadius();
				mBeginPunt = (DhGePunt)value.Copy();
				mBeginHoek = mOnbekend;
				mTussenPunt = null;
			}
		}

		/// <summary>
		/// eindpunt van boog
		/// </summary>
		public override DhGePunt EindPunt
		{
			get
			{
				if (mEindPunt == null) mEindPunt = BerekenEindPunt();
				return mEindPunt;
			}
			set
			{
				// Centre, normal and radius are resolved before the end point is replaced, for the
				// same reason as in the BeginPunt setter.
				if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
				if (mNormaal == null) mNormaal = BerekenNormaal();
				if (mRadius == mOnbekend) mRadius = BerekenRadius();
				mEindPunt = (DhGePunt)value.Copy();
				mEindHoek = mOnbekend;
				mTussenPunt = null;
			}
		}

		/// <summary>
		/// tussenpunt van boog
		/// </summary>
		public DhGePunt TussenPunt
		{
			get
			{
				if (mTussenPunt == null)
				{
					mTussenPunt = BerekenTussenPunt();
				}
				return mTussenPunt;
			}
		}

		/// <summary>
		/// middelpunt van boog
		/// </summary>
		public DhGePunt MiddelPunt
		{
			get
			{
				if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
				return mMiddelPunt;
			}
		}

		/// <summary>
		/// straal van boog
		/// </summary>
		public double Radius
		{
			get
			{
				if (mRadius == mOnbekend) mRadius = BerekenRadius();
				return mRadius;
			}
		}

		/// <summary>
		/// Hoek van het beginpunt t.o.v. het middelpunt
		/// </summary>
		public double BeginHoek
		{
			get
			{
				if (mBeginHoek == mOnbekend) mBeginHoek = BerekenBeginHoek();
				return mBeginHoek;
			}
		}

		/// <summary>
		/// Hoek van het eindpunt t.o.v. het middelpunt
		/// </summary>
		public double EindHoek
		{
			get
			{
				if (mEindHoek == mOnbekend) mEindHoek = BerekenEindHoek();
				return mEindHoek;
			}
		}

		/// <summary>
		/// normaal 
		/// </summary>
		public DhGeRichting Normaal
		{
			get
			{
				if (mNormaal == null) mNormaal = BerekenNormaal();
				return mNormaal;
			}
		}

		/// <summary>
		/// Maakt een kopie van het object
		/// </summary>
		/// <returns></returns>
		public override object Copy()
		{
			return new DhGeBoogSegment(this);
		}

		/// <summary>
		/// Legt de inhoud van het object vast op de standaard
		/// uitvoer
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeBoogSegment");
			Console.Write("Tussenpunt: ");
			if (mTussenPunt == null)
			{
				Console.WriteLine("Onbekend");
			}
			else mTussenPunt.Dump();
			Console.Write("Middelpunt: ");
			if (mMiddelPunt == null)
			{
				Console.WriteLine("Onbekend");
			}
			else mMiddelPunt.Dump();
			Console.Write("Radius: ");
			if (mRadius == mOnbekend)
			{
				Console.WriteLine("Onbekend");
			}
			else Console.WriteLine(mRadius);
			Console.Write("Begin hoek: ");
			if (mBeginHoek == mOnbekend)
			{
				Console.WriteLine("Onbekend");
			}
			else Console.WriteLine(mBeginHoek);
			Console.Write("EindHoek: ");
			if (mEindHoek == mOnbekend)
			{
				Console.WriteLine("Onbekend");
			}
			else Console.WriteLine(mEindHoek);
			Console.Write("Normaal: ");
			if (mNormaal == null)
			{
				Console.WriteLine("Onbekend");
			}
			else mNormaal.Dump();
			Console.Write("Transformatie naar z = 0: ");
			if (mTrans == null)
			{
				Console.WriteLine("Onbekend");
			}
			else mTrans.Dump();
			Console.Write("Transformatie van z = 0: ");
			if (mTransInv == null)
			{
				Console.WriteLine("Onbekend");
			}
			else mTransInv.Dump();
			base.Dump();
		}

		/// <summary>
		/// geeft de punten die de lijn bepalen
		/// </summary>
		/// <returns></returns>
		public override DhGePunten GeefBepalendePunten()
		{
			// Reading all three points forces any missing one to be derived.
			DhGePunten p = new DhGePunten { BeginPunt, TussenPunt, EindPunt };
			return p;
		}

		/// <summary>
		/// geeft het tussenpunt
		/// </summary>
		/// <returns></returns>
		public override DhGePunt GeefTussenPunt()
		{
			return TussenPunt;
		}

		/// <summary>
		/// Berekent de boundingbox van het segment
		/// </summary>
		/// <returns></returns>
		public override DhGeBoundingBox BerekenBoundingBox()
		{
			DhGeBoundingBox b = new DhGeBoundingBox(BeginPunt, EindPunt);

			DhGePunten p2 = new DhGePunten();
			double BegHoek = DhGeRichting.NormaliseerHoek(BeginHoek, 0.0);
			double EinHoek = DhGeRichting.NormaliseerHoek(EindHoek, BegHoek);
			if (EinHoek > 2.0 * Math.PI)
			{
				p2.Add(new DhGePunt(Radius, 0.0, 0.0));
			}
			// The box starts from the two end points and is widened by each local axis extreme
			// (0°, 90°, 180°, 270°) that the sweep passes. Those points are relative to the centre
			// at the origin and are mapped back by mTransInv. For example, begin 300° and end 60°
			// (taken as 420°) pass 360° and add (R,0,0), but do not add the 90° point.
			if ((BegHoek < 2.0 * Math.PI / 4.0 && EinHoek > 2.0 * Math.PI / 4.0) || EinHoek > 2.0 * Math.PI + 2.0 * Math.PI / 4.0)
			{
				p2.Add(new DhGePunt(0.0, Radius, 0.0));
			}
			if ((BegHoek < 2.0 * Math.PI / 2.0 && EinHoek > 2.0 * Math.PI / 2.0) || EinHoek > 2.0 * Math.PI + 2.0 * Math.PI / 2.0)
			{
				p2.Add(new DhGePunt(-Radius, 0.0, 0.0));
			}
			if ((BegHoek < 2.0 * Math.PI / 4.0 * 3.0 && EinHoek > 2.0 * Math.PI / 4.0 * 3.0) || EinHoek > 2.0 * Math.PI + 2.0 * Math.PI / 4.0 * 3.0)
			{
				p2.Add(new DhGePunt(0.0, -Radius, 0.0));
			}
			if (mTransInv == null) mTransInv = BerekenTransInv();
			DhGePunten p3 = mTransInv * p2;

			DhGeBoundingBox boxje = new DhGeBoundingBox(p3);
			return b + boxje;
		}

		/// <summary>
		/// geeft de richting aan het begin van het segment
		/// </summary>
		/// <returns></returns>
		public override DhGeRichting GeefStartRichting()
		{
			DhGeRichting rMiddel = new DhGeRichting(MiddelPunt, BeginPunt);
			DhGeRichting r = Normaal.UitProduct(rMiddel);
			return r;
		}

		/// <summary>
		/// geeft de richting aan het einde van het segment
		/// </summary>
		/// <returns></returns>
		public override DhGeRichting GeefEindRichting()
		{
			DhGeRichting rMiddel = new DhGeRichting(MiddelPunt, EindPunt);
			DhGeRichting r = Normaal.UitProduct(rMiddel);
			return r;
		}

		/// <summary>
		/// geeft de richting aan het gegeven punt op het segment
		/// </summary>
		/// <param name="Punt"></param>
		/// <returns></returns>
		public override DhGeRichting GeefRichting(DhGePunt Punt)
		{
			DhGeRichting rMiddel = new DhGeRichting(MiddelPunt, Punt);
			DhGeRichting r = Normaal.UitProduct(rMiddel);
			return r;
		}

		/// <summary>
		/// berekent de lengte van het segment
		/// </summary>
		/// <returns></returns>
		public override double Lengte()
		{
			// The end angle is taken relative to the begin angle, so arcs that cross angle 0 still
			// get a positive sweep. For example, R = 2 and a sweep from 0 to π/2 give π.
			double EindHoek1 = DhGeRichting.NormaliseerHoek(EindHoek, BeginHoek);
			return (Radius) * (EindHoek1 - BeginHoek);
		}

		/// <summary>
		/// berekent de lengte tot het gegeven punt op het segment
		/// </summary>
		/// <param name="Punt"></param>
		/// <returns></returns>
		public override double Lengte(DhGePunt Punt)
		{
			if (mTrans == null) mTrans = BerekenTrans();
			DhGePunt p = mTrans * Punt;
			DhGeRichting r = new DhGeRichting((mTrans * MiddelPunt), p);
			// The point's angle is measured from the start angle in the local plane. A point off
			// the arc gets the length of its angular position, which can exceed Lengte().
			double Hoek = DhGeRichting.NormaliseerHoek(r.HoekX(), BeginHoek);
			return (Radius) * (Hoek - BeginHoek);
		}

		/// <summary>
		/// verlengt het segment over gegeven lengte aan het
		/// einde van de lijn 
		/// verkort als Lengte negatief is
		/// </summary>
		/// <param name="Verschil"> de verlenglengte van de lijn</param>
		public override void Verleng(double Verschil)
		{
			// Reading EindPunt forces the field to be filled when the arc was built from a start
			// angle and a sweep. BerekenMiddelPunt and BerekenNormaal read mEindPunt directly and
			// need it to exist.
			_ = EindPunt;

			if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
			if (mNormaal == null) mNormaal = BerekenNormaal();
			DhGePunt p = GeefPunt((Lengte()) + Verschil);
			if (p.Equals(BeginPunt))
			{
				throw new DhException("Hoek van cirkelboog wordt te klein bij verkorten");
			}
			if (!p.Equals(EindPunt))
			{
				mEindPunt = p;
				mEindHoek = mOnbekend;
				mTussenPunt = null;
			}
		}

		/// <summary>
		/// bepaalt het punt op afstand Lengte op het segment
		/// </summary>
		/// <param name="Lengte"></param>
		/// <returns></returns>
		public override DhGePunt GeefPunt(double Lengte)
		{
			// For example, R = 2, a start angle of 0 and Lengte π give the angle π/2, which is the
			// local point (0,2,0). A length beyond the arc, or a negative one, gives points on the
			// circle past the ends.
			double hoek2 = Lengte / Radius + BeginHoek;
			if (mTransInv == null) mTransInv = BerekenTransInv();

			DhGePunt p = new DhGePunt(Math.Cos(hoek2), Math.Sin(hoek2), 0.0) * Radius;

			return mTransInv * p;
		}

		/// <summary>
		/// Tests for point incident with this line segment
		/// </summary>
		/// <returns>Boolean</returns>
		/// <param name="Punt"></param>
		public override bool PuntOp(DhGePunt Punt)
		{
			// eerst controle op afstand tussen punt en middelpunt
			if (Math.Abs(Punt.Afstand(MiddelPunt) - Radius) > DhGePunt.PuntTolerantie) return false;
			// A point is accepted only if it is at radius distance from the centre, in the arc
			// plane (local z ≈ 0), and within the sweep. Its angle is normalised to at least the
			// begin angle, so only the upper bound is tested.
			if (mTrans == null) mTrans = BerekenTrans();
			DhGePunt p = (mTrans * Punt);
			if (Math.Abs(p.z) > DhGePunt.PuntTolerantie) return false;

			DhGeRichting r = new DhGeRichting(mTrans * MiddelPunt, p);
			double Hoek = DhGeRichting.NormaliseerHoek(r.HoekX(), BeginHoek);
			double Hoek2 = DhGeRichting.NormaliseerHoek(EindHoek, BeginHoek);
			if (Hoek > Hoek2 + DhGeRichting.HoekTolerantie) return false;
			return true;
		}

		/// <summary>
		/// Maakt een offset van het bestaande segment
		/// Positieve afstand gaat tegen de klok in -het midden in
		/// Negatieve andersom
		/// </summary>
		/// <param name="Afstand"></param>
		/// <returns></returns>
		public DhGeSegment MaakOffset(double Afstand)
		{
			// Centre and angles are kept and only the radius changes. For example, radius 5 with
			// Afstand −2 gives 3. A radius within tolerance of zero gives null.
			double R = Radius + Afstand;

			// hele kleine bogen geven null lijnen terug
			if (Math.Abs(R) <= DhGePunt.PuntTolerantie)
			{
				return null;
			}

			// richting tegen de klok in is negatief -> boog wordt negatief
			if (R < 0.0)
			{
				// A negative radius is passed on together with the reversed normal.
				return new DhGeBoogSegment(MiddelPunt, R, BeginHoek, EindHoek, -(DhGeRichting)Normaal, IsZichtbaar);
			}

			//richting met de klok mee is positief
			return new DhGeBoogSegment(MiddelPunt, R, BeginHoek, EindHoek, Normaal, IsZichtbaar);
		}

		/// <summary>
		/// Maakt een offset van het bestaande segment
		/// Het resultaat is de lijn, verschoven volgens de vector:
		/// Afstand*Norm.UitProduct(Normaal).Normal()
		/// </summary>
		/// <param name="Norm"></param>
		/// <param name="Afstand"></param>
		/// <returns></returns>
		public override DhGeSegment MaakOffset(DhGeRichting Norm, double Afstand)
		{
			// The centre moves by Afstand along Norm × Normaal. When Norm is parallel to the arc
			// normal, the centre stays put and only the radius changes. The radius grows when Norm
			// points against Normaal.
			DhGeRichting n = Norm.UitProduct(Normaal);
			DhGePunt p = MiddelPunt;
			//test of normaal (n) en normaal lijn niet parallel zijn
			if (n.Lengte2() > DhGeRichting.HoekTolerantie2)
			{
				n.Normaliseer();
				p = MiddelPunt + Afstand * n;
			}

			double R;
			// nieuwe radius
			if (Normaal.InProduct(Norm) < 0.0)
			{
				R = Radius + Afstand;
			}
			else
			{
				R = Radius - Afstand;
			}

			// hele kleine bogen geven null lijnen terug
			if (Math.Abs(R) <= DhGePunt.PuntTolerantie)
			{
				return null;
			}

			// richting tegen de klok in is negatief -> boog wordt negatief
			if (R < 0.0)
			{
				return new DhGeBoogSegment(p, R, BeginHoek, EindHoek, -(DhGeRichting)Normaal, IsZichtbaar);
			}

			//richting met de klok mee is positief
			return new DhGeBoogSegment(p, R, BeginHoek, EindHoek, Normaal, IsZichtbaar);
		}

		/// <summary>
		/// Test of twee segmenten parallel zijn
		/// </summary>
		/// <param name="Segment"></param>
		/// <returns></returns>
		public override bool IsParallel(DhGeSegment Segment)
		{
			if (Segment.GetType() != GetType()) return false;
			DhGeBoogSegment S = (DhGeBoogSegment)Segment;
			// Parallel here means the same centre with parallel normals, whatever the radii are.
			if (!DhGeRichting.IsParallel(this.Normaal, S.Normaal)) return false;
			return this.MiddelPunt.Equals(S.MiddelPunt);
		}

		/// <summary>
		/// Test of Segment gelijk of omgedraaid is.
		/// </summary>
		/// <param name="Segment"></param>
		/// <returns></returns>
		public override bool IsGelijkOfOmgedraaid(DhGeSegment Segment)
		{
			// Matching end points, in either order, is not enough, because two arcs of one circle
			// can share them. This arc's middle point must also lie on the other arc.
			if (Segment is DhGeBoogSegment)
			{
				if (this.BeginPunt.Equals(Segment.BeginPunt) && this.EindPunt.Equals(Segment.EindPunt) && Segment.PuntOp(TussenPunt))
				{
					return true;
				}
				if (this.BeginPunt.Equals(Segment.EindPunt) && this.EindPunt.Equals(Segment.BeginPunt) && Segment.PuntOp(TussenPunt))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Rreturned de twee nieuwe boogsegmenten die bij splitsen ontstaan
		/// </summary>
		/// <param name="Punt"></param> 
		/// <returns></returns>
		public override DhGeSegment Splits(DhGePunt Punt)
		{
			// An endpoint or a point off the arc gives null, and nothing changes.
			if (Punt.Equals(BeginPunt) || Punt.Equals(EindPunt)) return null;
			if (!PuntOp(Punt)) return null;

			// The copy is made before this arc's end point is moved, so the copy still ends at the
			// old end. The copy then runs from Punt to the old end, and this arc runs from its
			// begin to Punt.
			DhGeBoogSegment Nieuw = new DhGeBoogSegment(this);
			Nieuw.BeginPunt = Punt;
			EindPunt = (DhGePunt)Punt.Copy();

			return Nieuw;
		}

		/// <summary>
		/// Splitst het segment in The gegeven aantal lineaire stukken
		/// aantal als MaxAantal = botweg MaxAantal
		/// als Precisie > 0 dan kijken we hoevaak we de hoek kunnen
		/// verdelen zodat we met rechte lijnen niet verder dan
		/// Precisie van de boog verwijderd raken
		/// de kleinste waarde bepaalt het aantal lijnen
		/// </summary>
		/// <param name="MaxAantal"></param>
		/// <param name="Precisie"></param>
		/// <returns></returns>
		public override DhGePunten SplitsInLijnen(int MaxAantal, double Precisie)
		{
			double EindHoek1 = DhGeRichting.NormaliseerHoek(EindHoek, BeginHoek);
			// aant counts points, which is one more than the number of lines. The first and last
			// points are the stored end points themselves, so neighbouring segments meet exactly.
			// For example, 4 lines give 5 points and 3 interior points at sweep/4 steps.
			int aant = AantalLijnenBijSplitsen(Radius, EindHoek1 - BeginHoek, MaxAantal, Precisie) + 1;

			if (mTransInv == null) mTransInv = BerekenTransInv();

			DhGePunten Geplitste = new DhGePunten(aant);
			Geplitste.Add(BeginPunt);
			double incrementhoek = (EindHoek1 - BeginHoek) / (aant - 1);
			double actHoek = BeginHoek + incrementhoek;
			for (int i = 1; i < aant - 1; i++)
			{
				DhGePunt p = new DhGePunt(Radius * Math.Cos(actHoek), Radius * Math.Sin(actHoek), 0.0);
				Geplitste.Add(mTransInv * p);
				actHoek += incrementhoek;
			}
			Geplitste.Add(EindPunt);
			return Geplitste;
		}

		/// <summary>
		/// geeft het aantal lijnen aan dat nodig is bij het splitsen van
		/// een boog
		/// </summary>
		/// <param name="Radius"></param>
		/// <param name="VerschilHoek"></param> 
		/// <param name="MaxAantal"></param> 
		/// <param name="Precisie"></param> 
		/// <returns></returns>
		public static int AantalLijnenBijSplitsen(double Radius, double VerschilHoek, int MaxAantal, double Precisie)
		{
			// bij voorkeur uitgaan van het maximum:
			int aant = MaxAantal;
			if (Precisie > 0.0)
			{
				double maxVerschilHoek;
				if (Precisie >= Radius)
				{
					// als de precisie wordt opgegeven en groter is
					// dan de straal kan hij nooit verder verwijderd
					// liggen dan de straal
					aant = 1;
				}
				// verschilhoek = Acos ( (Radius - Precisie) / Radius )
				else
				{
					// A chord spanning angle θ deviates from the arc by at most R·(1 − cos(θ/2)).
					// Solving that for Precisie gives the widest allowed angle. For example, R =
					// 10 and Precisie = 0.1 give 2·acos(0.99) ≈ 0.283 rad. A quarter circle (1.571
					// rad) then needs 5.55 lines, and Convert.ToInt32 rounds that to 6 (to
					// nearest, ties to even).
					maxVerschilHoek = 2.0 * Math.Acos((1.0 - Precisie / Radius));
					aant = System.Convert.ToInt32((VerschilHoek / maxVerschilHoek));
				}

			}

			// aant kan ook worden genomen uit het verschil van de hoeken
			double AantHoek = VerschilHoek / System.Convert.ToDouble(2.0 * Math.PI);
			// Here MaxAantal counts lines per full circle, so the cap scales with the sweep. For
			// example, MaxAantal 36 on a quarter arc gives at most 9 lines. When MaxAantal is zero
			// or less, the cap is skipped.
			if (aant > (AantHoek) * MaxAantal && MaxAantal > 0)
			{
				aant = System.Convert.ToInt32((AantHoek) * MaxAantal);
			}

			// tenslotte niet minder dan 1
			if (aant < 1) aant = 1;
			return aant;
		}

		/// <summary>
		/// Projecteert het punt op de cirkelboog
		/// </summary>
		/// <param name="Punt"></param>
		/// <returns></returns>
		public override DhGePunt Projecteer(DhGePunt Punt)
		{
			if (mTrans == null) mTrans = BerekenTrans();
			var p = mTrans * Punt;
			p.z = 0.0;
			DhGePunt Middel = mTrans * MiddelPunt;
			var r = new DhGeRichting(Middel, p);
			var len = r.Lengte();
			// Mogelijk ligt het punt op het middelpunt
			if (len < DhGePunt.PuntTolerantie) return BeginPunt;
			// The result lies on the full circle and is not clamped to the sweep.
			var Neem = Radius / len;
			var pProj = Middel + Neem * r;
			if (mTransInv == null) mTransInv = BerekenTransInv();

			return mTransInv * pProj;
		}

		/// <summary>
		/// Projecteert de lijn op het gegeven basisvlak
		/// </summary>
		/// <param name="Vlak"></param>
		/// <returns></returns>
		public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak)
		{
			var rv = new DhGePolylijn();
			// Reading the points forces missing begin and end fields to be derived.
			_ = BeginPunt;
			_ = EindPunt;
			// als de normalen parallel zijn
			if (DhGeRichting.IsParallel(Normaal, Vlak.Normaal))
			{
				DhGePunt b2 = Vlak.Projecteer(mBeginPunt);
				DhGePunt e2 = Vlak.Projecteer(mEindPunt);
				DhGePunt m2 = Vlak.Projecteer(MiddelPunt);
				var l1 = new DhGeBoogSegment(b2, e2, m2, Normaal, IsZichtbaar);
				rv.Add(l1);
				return rv;
			}

			// als de normalen loodrecht op elkaar zijn
			if (DhGeRichting.IsLoodrecht(Normaal, Vlak.Normaal))
			{
				// lijn de contouren op waar dit segment loodrecht op ligt
				var rOp = DhGeRichting.UitProduct(Normaal, Vlak.Normaal);
				// Projected onto a perpendicular plane, the arc becomes straight. The points at ±R
				// along Normaal × plane normal are the extremes of that line. Each is kept only if
				// it is on the arc and is not an end point, and the kept points are ordered by arc
				// length from the begin point.
				rOp.Normaliseer();
				rOp *= Radius;
				DhGePunt p1 = MiddelPunt + rOp;
				DhGePunt p2 = MiddelPunt - rOp;
				var cp = new DhGePunten();
				if (PuntOp(p1) && !p1.Equals(mBeginPunt) && !p1.Equals(mEindPunt)) cp.Add(p1);
				if (PuntOp(p2) && !p2.Equals(mBeginPunt) && !p2.Equals(mEindPunt)) cp.Add(p2);
				// als er niet twee punten zijn dan kunnen ze niet omgedraaid worden
				if (cp.Count == 2)
				{
					if (Lengte(p1) > Lengte(p2)) cp.Reverse();
				}
				cp.Insert(0, mBeginPunt);
				cp.Add(mEindPunt);
				cp = Vlak.Projecteer(cp);
				for (int i = 0; i < cp.Count - 1; i++)
				{
					rv.AddLijn(cp[i], cp[i + 1], IsZichtbaar);
				}
				return rv;
			}

			DhGePunt po1 = Vlak.Projecteer(mBeginPunt);
			DhGePunt po2 = Vlak.Projecteer(mEindPunt);
			DhGePunt poTussen = Vlak.Projecteer(TussenPunt);
			// We nemen het schuine vlak waarop dit segment zit
			// we snijden met het te projecteren vlak:
			// snijlijnsegment:
			var Snijlijn = new DhGeBasisVlakPlat(Normaal, mBeginPunt);
			var shr = Snijlijn.SnijOneindig(Vlak).GeefStartRichting();
			// extra punt bepalen
			shr.Normaliseer();
			
			// Dit gaat soms fout als de normalen haaks op elkaar staan.
			// dan is de 1/cos oneindig
			// Oplossing met (1/cos(alpha) - 1) * 100
			var lengtetje = (1.0 / Math.Abs(Math.Cos(DhGeRichting.Hoek(Normaal, Vlak.Normaal))) - 1.0) * 100.0;
			var pExtra = po1 + lengtetje * shr;

			// maak de ellipsboog
			var lijn1 = new DhGeEllipsSegment(po1, poTussen, pExtra, po2, IsZichtbaar);
			rv.Add(lijn1);
			return rv;
		}

		/// <summary>
		/// Projecteert het punt op het vlak in de richting van de meegegeven richting
		/// </summary>
		/// <param name="Vlak"></param>
		/// <param name="Richting"></param>
		/// <returns></returns>
		public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
		{
			var rv = new DhGePolylijn();
			// Reading the points forces missing begin and end fields to be derived.
			_ = BeginPunt;
			_ = EindPunt;
			// als de normalen parallel zijn
			if (DhGeRichting.IsParallel(Normaal, Vlak.Normaal))
			{
				DhGePunt b2 = Vlak.Projecteer(mBeginPunt, Richting);
				DhGePunt e2 = Vlak.Projecteer(mEindPunt, Richting);
				DhGePunt m2 = Vlak.Projecteer(MiddelPunt, Richting);
				// Any of the projections may return null, and in that case no arc is added.
				if (b2 != null && e2 != null && m2 != null)
				{
					var l1 = new DhGeBoogSegment(b2, e2, m2, Normaal, IsZichtbaar);
					rv.Add(l1);
				}
			}
			// als de richting van de projectie loodrecht op de normaal staan
			else if (DhGeRichting.IsLoodrecht(Normaal, Richting))
			{
				// lijn de contouren op waar de projectierichting haaks op staat
				var rOp = DhGeRichting.UitProduct(Normaal, Richting);
				rOp.Normaliseer();
				rOp *= Radius;
				DhGePunt p1 = MiddelPunt + rOp;
				DhGePunt p2 = MiddelPunt - rOp;
				var cp = new DhGePunten();
				if (PuntOp(p1) && !p1.Equals(mBeginPunt) && !p1.Equals(mEindPunt)) cp.Add(p1);
				if (PuntOp(p2) && !p2.Equals(mBeginPunt) && !p2.Equals(mEindPunt)) cp.Add(p2);
				// als er niet twee punten zijn, dan kunnen ze niet omgedraaid worden
				if (cp.Count == 2)
				{
					if (Lengte(p1) > Lengte(p2)) cp.Reverse();
				}
				cp.Insert(0, mBeginPunt);
				cp.Add(mEindPunt);
				cp = Vlak.Projecteer(cp, Richting);
				for (int i = 0; i < cp.Count - 1; i++)
				{
					rv.AddLijn(cp[i], cp[i + 1], IsZichtbaar);
				}
			}
			// beide projecteren in diezelfde richting
			// dit segment bepaalt in zich het vlak waarin de ellipsboog ligt
			else
			{
				// Five points go to the ellipse in this order: begin, end, middle, then the points
				// at the quarter and three-quarter arc length. Each is projected onto the plane
				// first and then along Richting.
				var pp = new DhGePunten();
				pp.Add(Vlak.Projecteer(mBeginPunt));
				pp.Add(Vlak.Projecteer(mEindPunt));
				pp.Add(Vlak.Projecteer(TussenPunt));
				var p3 = GeefPunt(0.5 * (Lengte(mBeginPunt) + Lengte(TussenPunt)));
				pp.Add(Vlak.Projecteer(p3));
				var p4 = GeefPunt(0.5 * (Lengte(TussenPunt) + Lengte(mEindPunt)));
				pp.Add(Vlak.Projecteer(p4));
				pp = Vlak.Projecteer(pp, Richting);
				// als er elliptische punten zijn dan kunnen ze geplot worden
				if (pp.Count > 0)
				{
					var l1 = new DhGeEllipsSegment(pp, IsZichtbaar);
					rv.Add(l1);
				}
			}
			return rv;
		}

		/// <summary>
		/// transformeert de boog
		/// </summary>
		/// <param name="Trans"></param>
		public override void Transformeer(DhGeTransformatie Trans)
		{
			// All three points are read through the getters before anything is cleared, since
			// those getters may still need the old angles and transforms. After that, only the
			// three points are kept and every other value is derived again from them.
			DhGePunt nieuwbegin = Trans * BeginPunt;
			DhGePunt nieuwtussen = Trans * TussenPunt;
			DhGePunt nieuweind = Trans * EindPunt;

			mBeginPunt = nieuwbegin;
			mTussenPunt = nieuwtussen;
			mEindPunt = nieuweind;

			mMiddelPunt = null;
			mRadius = mOnbekend;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mNormaal = null;
			mTrans = null;
			mTransInv = null;
		}

		/// <summary>
		/// Snijdt het gegeven segment met dit segment neemt hierbij beide lijnen
		/// als oneindig lang aan
		/// </summary>
		/// <param name="Segment"></param> 
		/// <returns></returns>
		public override DhGePunten SnijOneindig(DhGeLijnSegment Segment)
		{
			var Result = new DhGePunten();

			double tol = DhGePunt.PuntTolerantie;
			if (mTrans == null) mTrans = BerekenTrans();
			// transformeren naar z = 0
			DhGePunt begin = mTrans * Segment.BeginPunt;
			DhGePunt eind = mTrans * Segment.EindPunt;
			var r = new DhGeRichting(begin, eind);
			r.Normaliseer();
			// All work happens in the local frame, where the circle is centred at the origin in z
			// = 0. p1 is the foot of the perpendicular from the origin to the line.
			double i1 = r.InProduct(begin);
			// dichtsbijzijnde punt op Segment
			DhGePunt p1 = begin - i1 * r;
			// controle op afstand
			double d1 = p1.Afstand();
			// geen oplossing
			if (d1 > (Radius + tol))
			{
				return Result;
			}

			if (mTransInv == null) mTransInv = BerekenTransInv();
			// speciaal geval beide in z = 0
			if (Math.Abs(begin.z) < tol && Math.Abs(eind.z) < tol)
			{
				// In the plane the half chord is √(R² − d²). For example, R = 5 and a foot
				// distance of 3 give 4, so the points are p1 ± 4·r. A difference below tol² counts
				// as touching and gives a single point.
				double lg = p1.Afstand2();
				if (lg <= Radius * Radius + tol * tol)
				{
					if (Radius * Radius - lg < tol * tol)
					{
						lg = 0.0;
					}
					else
					{
						lg = Math.Sqrt(Radius * Radius - lg);
					}
				}
				else
				{
					return Result;
				}
				if (lg < tol)
				{
					DhGePunt sol = p1 + (lg * r);
					Result.Add(mTransInv * sol);
				}
				else
				{
					DhGePunt sol = p1 + (lg * r);
					// terugtransformeren
					Result.Add(mTransInv * sol);
					sol = p1 - (lg * r);
					Result.Add(mTransInv * sol);
				}
				return Result;
			}

			// als begin en eind verschillen in de Z - as dan
			if (Math.Abs(begin.z - eind.z) > tol)
			{
				double fract = begin.z / (begin.z - eind.z);
				DhGePunt x = begin + fract * new DhGeRichting(begin, eind);
				if (Math.Abs(x.Afstand() - Radius) < tol)
				{
					Result.Add(mTransInv * x);
				}
			}

			// in alle andere gevallen geen snijpunten
			return Result;
		}

		/// <summary>
		/// Snijdt het gegeven segment met dit segment neemt hierbij beide lijnen
		/// als oneindig lang aan
		/// </summary>
		/// <param name="Segment"></param> 
		/// <returns></returns>
		public override DhGePunten SnijOneindig(DhGeBoogSegment Segment)
		{
			var Result = new DhGePunten();

			DhGeBoogSegment Grootste = Segment;
			DhGeBoogSegment Kleinste = this;

			// After this swap, Grootste always has the radius that is larger or equal. The
			// containment test and the chord formula rely on that ordering.
			if (Grootste.Radius < Radius)
			{
				Grootste = this;
				Kleinste = Segment;
			}
			double tol = DhGePunt.PuntTolerantie;
			var r = new DhGeRichting(Grootste.MiddelPunt, Kleinste.MiddelPunt);
			double afst = r.Lengte();
			// buitenbogen:
			if (Grootste.Radius + Kleinste.Radius < afst - tol)
			{
				return Result;
			}
			// binnenbogen:
			if (afst + Kleinste.Radius < Grootste.Radius - tol)
			{
				return Result;
			}

			DhGeBasisVlakPlat Vlak1 = Grootste.GeefBasisVlak();
			DhGeBasisVlakPlat Vlak2 = Kleinste.GeefBasisVlak();
			if (Vlak1.Equals(Vlak2))
			{
				// in hetzelfde vlak:
				if (afst < tol)
				{
					return Result;
				}

				// p is the distance from the larger centre, along the line of centres, to the
				// common chord: (R² + d² − r²) / (2d). For example, R = 5, r = 3 and d = 4 give p
				// = 4 and h = 3.
				double p = Grootste.Radius * Grootste.Radius + afst * afst - Kleinste.Radius * Kleinste.Radius;
				p = p / (2.0 * afst);
				if (p <= Grootste.Radius)
				{
					// vereist extra teransformaties
					double h = Math.Sqrt(Grootste.Radius * Grootste.Radius - p * p);
					if (Grootste.mTrans == null) Grootste.mTrans = Grootste.BerekenTrans();
					if (Grootste.mTransInv == null) Grootste.mTransInv = Grootste.BerekenTransInv();
					// R1 lies in the local z = 0 plane and has length afst, and Z × R1 has the
					// same length. Dividing by afst therefore turns both into unit directions
					// along and across the line of centres.
					var R1 = new DhGeRichting(Grootste.mTrans * Kleinste.MiddelPunt);
					DhGeRichting Hr = DhGeRichting.ZAs().UitProduct(R1);
					DhGePunt solution = p * R1 + h * Hr;
					solution = solution * (1.0 / afst);
					DhGePunt solution2 = p * R1 - h * Hr;
					solution2 = solution2 * (1.0 / afst);
					// weer terugtransformeren
					DhGePunt is1 = Grootste.mTransInv * solution;
					DhGePunt is2 = Grootste.mTransInv * solution2;
					Result.Add(is1);
					// When the circles touch, both solutions coincide and the point is added once.
					if (!is1.Equals(is2)) Result.Add(is2);
				}
				else if (Math.Abs(afst - Grootste.Radius - Kleinste.Radius) < tol || Math.Abs(Grootste.Radius - afst - Kleinste.Radius) < tol)
				{
					// precies buiten of binnen aanrakend
					double p2 = Grootste.Radius / afst;
					DhGePunt SnijPunt = Grootste.MiddelPunt + p2 * r;
					Result.Add(SnijPunt);
				}
			}
			else
			{
				// niet in hetzelfde vlak
				DhGeLijnSegment SnijLijn = Vlak1.SnijOneindig(Vlak2);
				if (SnijLijn == null) return Result;

				DhGePunten Punten = Grootste.SnijOneindig(SnijLijn);
				for (int i = 0; i < Punten.Count; i++)
				{
					double Afst = Punten[i].Afstand(Kleinste.MiddelPunt);
					if (Math.Abs(Afst - Kleinste.Radius) < tol) Result.Add(Punten[i]);
				}
			}

			return Result;
		}

		/// <summary>
		/// Snijdt de gegeven ellips met de lijn
		/// </summary>
		/// <param name="Segment"></param> 
		/// <returns></returns>
		public override DhGePunten SnijOneindig(DhGeEllipsSegment Segment)
		{
			// heet het gewoon omdraaien
			return Segment.SnijOneindig(this);
		}

		/// <summary>
		/// Snijdt het gegeven basisvlak met dit segment neemt hierbij dit
		/// segment als oneindige lijn aan
		/// </summary>
		/// <param name="BasisVlak"></param>
		/// <returns></returns>
		public override DhGePunten SnijOneindig(DhGeBasisVlakPlat BasisVlak)
		{
			// Snijden van de twee vlakken geeft de snijlijn
			DhGeLijnSegment SnijLijn = GeefBasisVlak().SnijOneindig(BasisVlak);
			// No intersection line gives an empty list.
			if (SnijLijn == null)
			{
				// Geen snijlijn, dus dit segment ligt in basisvlak
				// Geen punten gevonden
				return new DhGePunten();
			}
			return SnijOneindig(SnijLijn);
		}

		/// <summary>
		/// Snijdt het gegeven basisvlak met dit segment neemt hierbij dit
		/// segment als oneindige lijn aan
		/// </summary>
		/// <param name="BasisVlak"></param>
		/// <returns></returns>
		public override DhGePunten SnijOneindig(DhGeBasisVlakGekromd BasisVlak)
		{
			throw new DhException("DhGeBoogSegment.SnijOneindig nog niet geïmplementeerd");
		}

		/// <summary>
		/// draait de lijn om
		/// </summary>
		public override void DraaiOm()
		{
			// The middle point is derived before the swap because it depends on the angles and
			// transforms that are cleared below. The middle point of the reversed arc is the same
			// point. Clearing the normal lets it be recomputed from the swapped points, which
			// reverses its sign. Centre and radius stay valid.
			if (mTussenPunt == null) mTussenPunt = BerekenTussenPunt();

			DhGePunt temp = BeginPunt;
			mBeginPunt = EindPunt;
			mEindPunt = temp;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mNormaal = null;
			mTrans = null;
			mTransInv = null;
		}

		/// <summary>
		/// Maakt een oppervlak door de boog over de gegeven lengte
		/// te extruderen
		/// </summary>
		/// <param name="Extrusielengte"></param>
		/// <returns></returns>
		public DhGeOppervlak MaakExtrusie(double Extrusielengte)
		{
			DhGeBasisVlakGekromd Vlak = new DhGeBasisVlakGekromd(this);
			double d1 = Lengte();
			double d2 = Extrusielengte;
			// The surface is parameterised as a rectangle with the arc length by Extrusielengte.
			DhGePolygoon p = new DhGePolygoon();
			p.AddLijn(new DhGePunt(0.0, 0.0, 0.0), new DhGePunt(d1, 0.0, 0.0));
			p.AddLijn(new DhGePunt(d1, d2, 0.0));
			p.AddLijn(new DhGePunt(0.0, d2, 0.0));
			p.AddLijn(new DhGePunt(0.0, 0.0, 0.0));
			DhGeOppervlak rv = new DhGeOppervlak(Vlak, p);
			return rv;
		}
		/// <summary>
		/// Maakt een oppervlak uit de lijn met de gegeven richting
		/// </summary>
		/// <param name="Segment"></param>
		/// <param name="XRichting"></param>
		/// <returns></returns>
		public override DhGeOppervlak MaakExtrusie(DhGeLijnSegment Segment, DhGeRichting XRichting)
		{
			// The arc's own x and y are used as sketch coordinates along XRichting and RuwZR,
			// placed at the line's begin point.
			DhGeRichting RuwYR = Segment.GeefStartRichting();
			RuwYR.Normaliseer();
			DhGeRichting RuwZR = RuwYR.UitProduct(XRichting);
			// Eerst even de schets punten opbouwen
			DhGePunt p1 = (BeginPunt.x * XRichting) + (BeginPunt.y * RuwZR) + Segment.BeginPunt;
			DhGePunt p2 = (EindPunt.x * XRichting) + (EindPunt.y * RuwZR) + Segment.BeginPunt;
			DhGePunt p3 = TussenPunt.x * XRichting + (TussenPunt.y * RuwZR) + Segment.BeginPunt;
			var BoogSchets = new DhGeBoogSegment(p1, p3, p2);
			DhGeBasisVlakGekromd Vlak = new DhGeBasisVlakGekromd(new DhGePolylijn(BoogSchets), RuwYR);
			// nu de eindvolumes opzetten
			double xtjelengte = Lengte();
			double yJelengte = Segment.Lengte();
			// The surface is parameterised as a rectangle with the arc length by the line length.
			DhGePolygoon p = new DhGePolygoon();
			p.AddLijn(new DhGePunt(0.0, 0.0, 0.0), new DhGePunt(xtjelengte, 0.0, 0.0));
			p.AddLijn(new DhGePunt(xtjelengte, yJelengte, 0.0));
			p.AddLijn(new DhGePunt(0.0, yJelengte, 0.0));
			p.AddLijn(new DhGePunt(0.0, 0.0, 0.0));
			DhGeOppervlak rv = new DhGeOppervlak(Vlak, p);
			return rv;
		}

		/// <summary>
		/// Maakt een oppervlak uit het boogsegment met de gegeven richting
		/// </summary>
		/// <param name="Segment"></param>
		/// <param name="XRichting"></param>
		/// <returns></returns>
		public override DhGeOppervlak MaakExtrusie(DhGeBoogSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("DhGeBoogSegment.MaakExtrusie nog niet geïmplementeerd");
		}

		/// <summary>
		/// Maakt een oppervlak uit de ellipsboog met de gegeven richting
		/// </summary>
		/// <param name="Segment"></param>
		/// <param name="XRichting"></param>
		/// <returns></returns>
		public override DhGeOppervlak MaakExtrusie(DhGeEllipsSegment Segment, DhGeRichting XRichting)
		{
			throw new DhException("DhGeBoogSegment.MaakExtrusie nog niet geïmplementeerd");
		}

		/// <summary>
		/// Geeft het basisvlak van de cirkelboog
		/// </summary>
		/// <returns></returns>
		public DhGeBasisVlakPlat GeefBasisVlak()
		{
			return new DhGeBasisVlakPlat(Normaal, MiddelPunt);
		}

		/// <summary>
		/// Controleert of de bogen valide zijn
		/// </summary>
		/// <param name="Begin"></param>
		/// <param name="Tussen"></param>
		/// <param name="Eind"></param> 
		/// <returns></returns>
		public static bool IsValide(DhGePunt Begin, DhGePunt Tussen, DhGePunt Eind)
		{
			// The perpendicular bisectors of begin–tussen and tussen–eind are built within the
			// plane of the three points. They meet in exactly one point only when the points are
			// not collinear. BerekenMiddelPunt uses the same construction.
			var rt = new DhGeRichting(Tussen, Begin);
			var et = new DhGeRichting(Tussen, Eind);
			var rtet = rt.UitProduct(et);
			var pt = 0.5 * (Begin + Tussen);
			var drt = rtet.UitProduct(rt);
			var lt = new DhGeLijnSegment(pt, drt);
			var pet = 0.5 * (Eind + Tussen);
			var det = rtet.UitProduct(et);
			var let = new DhGeLijnSegment(pet, det);
			var pt0 = lt.SnijOneindig(let);
			return pt0.Count == 1;
		}

		/// <summary>
		/// stelt coordinaat waarde in
		/// </summary>
		/// <param name="PuntIndex"></param>
		/// <param name="CoordinaatIndex"></param>
		/// <param name="Coordinaat"></param>
		public override void ZetCoordinaat(int PuntIndex, int CoordinaatIndex, double Coordinaat)
		{
			// Index 0, 1 and 2 are begin, tussen and eind. The coordinate is written into the
			// point object returned by the getter.
			// All three points are read first, so every derived value can be found again from
			// them.
			GeefBepalendePunten();
			mMiddelPunt = null;
			mRadius = mOnbekend;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mNormaal = null;
			mTrans = null;
			mTransInv = null;
			switch (PuntIndex)
			{
				case 0:
					BeginPunt[CoordinaatIndex] = Coordinaat;
					return;
				case 1:
					TussenPunt[CoordinaatIndex] = Coordinaat;
					return;
				case 2:
					EindPunt[CoordinaatIndex] = Coordinaat;
					return;
				default:
					throw new DhException("Een boogsegment kent maar drie punten");
			}
		}

		/// <summary>
		/// leest de boog van de xml node
		/// </summary>
		/// <param name="Node"></param>
		public override void XmlRead(XmlNode Node)
		{
			var e = DhXml.XmlGetElement(Node);
			int v = DhXml.XmlReadVersion(e, 1, mKlasseNaam);
			base.XmlRead(e.FirstChild);
			// After reading, the arc is always in three-point form, and its centre, radius and
			// angles are derived again on use.
			mRadius = mOnbekend;
			mBeginHoek = mOnbekend;
			mEindHoek = mOnbekend;
			mMiddelPunt = null;
			mTrans = null;
			mTransInv = null;
			if (v == 1)
			{
				var ept = DhXml.XmlGetElement(e, "TussenPunt", mKlasseNaam);
				mTussenPunt = new DhGePunt();
				mTussenPunt.XmlRead(ept.FirstChild);
			}
		}

		/// <summary>
		/// schrijft de boog naar een xml node
		/// </summary>
		/// <param name="ParentNode"></param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			// The class name becomes the XML element name.
			var e = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(e, 1);
			base.XmlWrite(e);
			// TussenPunt is written through the getter, so arcs built from centre and angles are
			// stored as three points.
			var ept = DhXml.XmlCreateElement(e, "TussenPunt");
			TussenPunt.XmlWrite(ept);
		}

		// hulp routines

		// Berekent het beginpunt van de cirkelboog
		// Als het beginpunt al bekend is dan retourneren we het beginpunt
		private DhGePunt BerekenBeginPunt()
		{
			if (mTransInv == null) mTransInv = BerekenTransInv();
			if (mRadius == mOnbekend) mRadius = BerekenRadius();
			// reken het beginpunt uit
			DhGePunt BeginPunt1 = new DhGePunt(Math.Cos(mBeginHoek), Math.Sin(mBeginHoek), 0.0) * mRadius;
			return (mTransInv * BeginPunt1);
		}

		// Berekent het eindpunt van de cirkelboog
		// Als het eindpunt al bekend is dan retourneren we het eindpunt
		private DhGePunt BerekenEindPunt()
		{
			if (mTransInv == null) mTransInv = BerekenTransInv();
			if (mRadius == mOnbekend) mRadius = BerekenRadius();
			// reken het eindpunt uit
			DhGePunt EindPunt1 = new DhGePunt(Math.Cos(mEindHoek), Math.Sin(mEindHoek), 0.0) * mRadius;
			return (mTransInv * EindPunt1);
		}

		// Berekent het tussenpunt van de cirkelboog
		// Als de tussenhoek nog niet bekend is dan berekenen we die eerst
		private DhGePunt BerekenTussenPunt()
		{
			if (mBeginHoek == mOnbekend) mBeginHoek = BerekenBeginHoek();
			if (mEindHoek == mOnbekend) mEindHoek = BerekenEindHoek();
			// The end angle is brought into (begin, begin + 2π] so the half angle falls on the arc
			// and not on the opposite side. For example, begin 350° and end 10° become 350° and
			// 370°, which puts the middle at 0°. The tolerance lets a full 2π sweep through. This
			// step changes the stored mEindHoek.
			if (mEindHoek < mBeginHoek) mEindHoek += 2.0 * Math.PI;
			if (mEindHoek - mBeginHoek > 2.0 * Math.PI + DhGeRichting.HoekTolerantie) mEindHoek -= 2.0 * Math.PI;

			// half hoekje
			double TussenHoek = (mBeginHoek + mEindHoek) / 2.0;
			if (mTransInv == null) mTransInv = BerekenTransInv();
			if (mRadius == mOnbekend) mRadius = BerekenRadius();
			DhGePunt TussenPunt1 = new DhGePunt(Math.Cos(TussenHoek), Math.Sin(TussenHoek), 0.0) * mRadius;
			return (mTransInv * TussenPunt1);
		}

		/// <summary>
		/// Berekent het middelpunt van de cirkelboog bij opgegeven:
		/// BeginPunt/TussenPunt,
		/// TussenPunt/EindPunt en
		/// Normaal
		/// </summary>
		/// <returns></returns>
		private DhGePunt BerekenMiddelPunt()
		{
			if (mNormaal == null) mNormaal = BerekenNormaal();

			// This needs all three points set. It throws when they are collinear, and a
			// three-point arc is rejected for that only at this point.
			var Richting1 = new DhGeRichting(mTussenPunt, mBeginPunt);
			DhGePunt Punt1 = 0.5 * (mBeginPunt + mTussenPunt);
			var Richting2 = mNormaal.UitProduct(Richting1);
			var Lijn1 = new DhGeLijnSegment(Punt1, Richting2);
			// tweede set elkaar snijdende lijnen
			var Richting3 = new DhGeRichting(mTussenPunt, mEindPunt);
			DhGePunt Punt2 = 0.5 * (mEindPunt + mTussenPunt);
			var Richting4 = mNormaal.UitProduct(Richting3);
			var Lijn2 = new DhGeLijnSegment(Punt2, Richting4);
			DhGePunten Middelpunten = Lijn1.SnijOneindig(Lijn2);
			// hoeft vrijwel nooit
			if (Middelpunten.Count != 1)
			{
				throw new DhException("Cirkelboog lijkt te veel op een lijn");
			}
			return Middelpunten[0];
		}

		/// <summary>
		/// Berekent de straal van de cirkelboog
		/// </summary>
		/// <returns></returns>
		private double BerekenRadius()
		{
			if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();

			// afstand tussen het middelpunt en een ander punt op de boog
			if (mBeginPunt == null) return mMiddelPunt.Afstand(mEindPunt);
			else return mMiddelPunt.Afstand(mBeginPunt);
		}

		/// <summary>
		/// Berekent de transformatiematrix die transformeert van de boog
		/// naar het XOY vlak waarbij het middelpunt op de locatie
		/// komt (0,0,0) en het segment met de normaal Z mee gaat omhoog
		/// naar Z = 1
		/// </summary>
		/// <returns></returns>
		private DhGeTransformatie BerekenTrans()
		{
			if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
			if (mNormaal == null) mNormaal = BerekenNormaal();

			var basisvl = new DhGeBasisVlakPlat(mNormaal, mMiddelPunt);
			return basisvl.NaarLokaal;
		}

		/// <summary>
		/// Berekent de transformatiematrix die transformateert van de
		/// boog in het XOY vlak naar de juiste locatie
		/// </summary>
		/// <returns></returns>
		private DhGeTransformatie BerekenTransInv()
		{
			if (mTrans == null) mTrans = BerekenTrans();
			return mTrans.Inverteer();
		}

		/// <summary>
		/// Berekent de hoek van de boog naar het begin
		/// </summary>
		/// <returns></returns>
		private double BerekenBeginHoek()
		{
			if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
			if (mTrans == null) mTrans = BerekenTrans();
			DhGePunt eigenBegin = mTrans * mBeginPunt;
			var eigenRichting = new DhGeRichting((mTrans * mMiddelPunt), eigenBegin);
			return eigenRichting.HoekX();
		}

		/// <summary>
		/// Berekent de hoek van de boog naar het eind
		/// </summary>
		/// <returns></returns>
		private double BerekenEindHoek()
		{
			if (mMiddelPunt == null) mMiddelPunt = BerekenMiddelPunt();
			if (mTrans == null) mTrans = BerekenTrans();
			DhGePunt eigenBegin = mTrans * mEindPunt;
			var eigenRichting = new DhGeRichting((mTrans * mMiddelPunt), eigenBegin);
			return eigenRichting.HoekX();
		}

		/// <summary>
		/// Berekent de normaal van het cirkelsegment
		/// </summary>
		/// <returns></returns>
		private DhGeRichting BerekenNormaal()
		{
			// The sign of this product fixes the normal and so the direction of travel. For
			// example, begin (1,0,0), tussen (0,1,0) and eind (-1,0,0), with directions taken from
			// the first point to the second, give (0,0,2). That is +Z, and the arc runs
			// counterclockwise about it. The result is not normalised here.
			var Richting1 = new DhGeRichting(mTussenPunt, mEindPunt);
			var Richting2 = new DhGeRichting(mTussenPunt, mBeginPunt);
			return Richting1.UitProduct(Richting2);
		}
	}
}
