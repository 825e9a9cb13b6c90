/*
 * Models an elliptical arc in space that can be described either by four points (begin, a point on
 * the arc, an axis point and end) or by centre, long-axis direction, two semi-axes, begin and end
 * angle and plane normal; whichever description is missing is derived on first use. Values not
 * given to a constructor start as null or as the mOnbekend sentinel, and the property getters fill
 * them through the Bereken methods. Most geometry is done in a local frame, entered through mTrans
 * and left through mTransInv, in which the ellipse satisfies x²/a² + y²/b² = 1 with its long axis
 * along x. On this base sit arc length and point-at-length queries over a chord approximation,
 * point and plane projections, and intersections with lines, circles, ellipses and planes. These
 * rely on closed-form solvers for quadratic, cubic and quartic equations and on fitting a conic
 * through five points.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Registers the class for COM under a constant GUID; ClassInterfaceType.None means no class
    /// interface is generated, so COM callers reach it through the interfaces it implements, here
    /// IDhGeometrie.IDhGeEllipsSegment.
    /// </summary>
    [Guid("D0E86327-0D8D-48EF-B5A9-A480BF64898D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeEllipsSegment : DhGeSegment, IDhGeometrie.IDhGeEllipsSegment
    {
        /// <summary>
        /// Null until BerekenTussenPunt derives it from the begin and end angles; the begin and end
        /// setters and Verleng clear it, because it has to stay on the arc between the two ends.
        /// </summary>
        private DhGePunt          mTussenPunt; // Punt in het midden van de boog
        /// <summary>
        /// Null until BerekenMiddelPunt runs; that call also fills both radii and the long-axis
        /// direction, so several cached values appear together the first time the centre is needed.
        /// </summary>
        private DhGePunt          mMiddelPunt; // Middelpunt van de orginele ellips
        /// <summary>
        /// Carries the shape: it lies (MaxRadius/MinRadius − 1) × 100 units from the begin point
        /// along the long axis. Radii 3 and 2 give an offset of 50; a circle gives an offset of
        /// zero, so the axis point then equals the begin point.
        /// </summary>
        private DhGePunt          mAsPunt; // Punt dat samen met het beginpunt de richting en verhouding van de assen vastlegt
        /// <summary>
        /// Semi-axis lengths in the units of the points; both hold mOnbekend until a constructor
        /// sets them or BerekenMiddelPunt produces them.
        /// </summary>
        private double             mMaxRadius; // Lengte van lange as
        /// <summary>
        /// Always obtained together with mMaxRadius, as a by-product of BerekenMiddelPunt when not
        /// given.
        /// </summary>
        private double             mMinRadius; // Lengte korte as
        /// <summary>
        /// Not necessarily a unit vector: BerekenMiddelPunt and BerekenLangeAsRichting store the
        /// raw begin-to-axis-point vector, the arc-based constructors and Transformeer store a
        /// normalised one, and the parametric constructor keeps what it was given.
        /// </summary>
        private DhGeRichting     mLangeAsRichting; // Richting van de lange as van de ellips
        /// <summary>
        /// Polar angle of the begin point around the centre in the local frame, measured from the
        /// local x axis, i.e. the long axis; this is a true direction angle and not the ellipse
        /// parameter t used by BerekenPuntOpT.
        /// </summary>
        private double             mBeginHoek;
        /// <summary>
        /// Polar angle of the end point in the same frame; Geef5Punten and BerekenTussenPunt may
        /// raise this stored value by 2π so it is not below mBeginHoek.
        /// </summary>
        private double             mEindHoek;
        /// <summary>
        /// When computed, a cross product of two chords that is not normalised; its sign follows
        /// the order begin, mid, end, which is why DraaiOm clears it.
        /// </summary>
        private DhGeRichting     mNormaal;
        /// <summary>
        /// Built from GeefBasisVlak, so it needs the centre; Transformeer, DraaiOm and
        /// ZetCoordinaat clear it together with mTransInv.
        /// </summary>
        private DhGeTransformatie mTrans;    // Transformatie van globaal naar het lokale vlak van de ellips
        /// <summary>
        /// Only ever obtained by inverting mTrans in BerekenTransInv, or copied; every place that
        /// clears mTrans also clears this field.
        /// </summary>
        private DhGeTransformatie mTransInv; // Transformatie van het lokale vlak van de ellips naar globaal
        /// <summary>
        /// Marks a double that has not been computed yet; fields are compared with == against it,
        /// which works because they are assigned this exact value.
        /// </summary>
        private static double     mOnbekend = -100.0;

        /// <summary>
        /// Every ellipse-specific field is left unknown, so points or values must be supplied
        /// before any property is read.
        /// </summary>
        public DhGeEllipsSegment(): base()
        {
            mTussenPunt      = null;
            mMiddelPunt      = null;
            mAsPunt          = null;
            mMaxRadius       = mOnbekend;
            mMinRadius       = mOnbekend;
            mLangeAsRichting = null;
            mBeginHoek       = mOnbekend;
            mEindHoek        = mOnbekend;
            mNormaal         = null;
            mTrans           = null;
            mTransInv        = null;
        }

        /// <summary>
        /// Each non-null point, direction and transformation is taken through its Copy method
        /// instead of being shared by reference; the doubles, sentinels included, are copied as
        /// values.
        /// </summary>
        public DhGeEllipsSegment(DhGeEllipsSegment Object): base(Object)
        {
            if (Object.mTussenPunt == null)
                mTussenPunt = null;
            else
                mTussenPunt = (DhGePunt)Object.mTussenPunt.Copy();
            if (Object.mMiddelPunt == null)
                mMiddelPunt = null;
            else
                mMiddelPunt = (DhGePunt)Object.mMiddelPunt.Copy();
            if (Object.mAsPunt == null)
                mAsPunt = null;
            else
                mAsPunt = (DhGePunt)Object.mAsPunt.Copy();
            mMaxRadius = Object.mMaxRadius;
            mMinRadius = Object.mMinRadius;
            if (Object.mLangeAsRichting == null)
                mLangeAsRichting = null;
            else
                mLangeAsRichting = (DhGeRichting)Object.mLangeAsRichting.Copy();
            mBeginHoek = Object.mBeginHoek;
            mEindHoek  = Object.mEindHoek;
            if (Object.mNormaal == null)
                mNormaal = null;
            else
                mNormaal = (DhGeRichting) Object.mNormaal.Copy();
            if (Object.mTrans == null)
                mTrans = null;
            else
                mTrans = (DhGeTransformatie)Object.mTrans.Copy();
            if (Object.mTransInv == null)
                mTransInv = null;
            else
                mTransInv = (DhGeTransformatie)Object.mTransInv.Copy();
        }

        /// <summary>
        /// Shorthand for the four-point constructor with the segment visible.
        /// </summary>
        public DhGeEllipsSegment(DhGePunt Begin, DhGePunt Tussen, DhGePunt As, DhGePunt Eind): this(Begin, Tussen, As, Eind, true)
        {
        }

        /// <summary>
        /// Builds the arc from its defining points: Begin and Eind bound the arc, Tussen lies on it
        /// between them, and As carries long-axis direction and axis ratio as described at mAsPunt.
        /// Begin, Tussen and Eind must be pairwise different; everything else is derived later from
        /// these four points.
        /// </summary>
        public DhGeEllipsSegment(DhGePunt Begin, DhGePunt Tussen, DhGePunt As, DhGePunt Eind, bool IsZichtbaar): base(Begin, Eind, IsZichtbaar)
        {
            if (Begin.Equals(Tussen))
                throw new DhException("Ellipsboog te klein");
            if (Eind.Equals(Tussen))
                throw new DhException("Ellipsboog te klein");
            if (Begin.Equals(Eind))
                throw new DhException("Ellipsboog te klein");
            // Only Tussen and As are stored here; Begin and Eind were handed to the base
            // constructor.
            mTussenPunt      = (DhGePunt)Tussen.Copy();
            mAsPunt          = (DhGePunt)As.Copy();
            mMiddelPunt      = null;
            mMaxRadius       = mOnbekend;
            mMinRadius       = mOnbekend;
            mLangeAsRichting = null;
            mBeginHoek       = mOnbekend;
            mEindHoek        = mOnbekend;
            mNormaal         = null;
            mTrans           = null;
            mTransInv        = null;
        }

        /// <summary>
        /// Shorthand for the parametric constructor with the segment visible.
        /// </summary>
        public DhGeEllipsSegment(DhGePunt Centrum, DhGeRichting LangeAsRichting, double MaxStraal, double MinStraal, double Begin, double Eind, DhGeRichting NormaalRichting): this(Centrum, LangeAsRichting, MaxStraal, MinStraal, Begin, Eind, NormaalRichting, true)
        {
        }

        /// <summary>
        /// Parametric form: centre, long-axis direction, semi-axes, begin and end as polar angles
        /// in the local frame, and the plane normal. No points are stored; the BeginPunt and
        /// EindPunt getters compute them from the angles through BerekenPuntOpHoek, and AsPunt
        /// follows from the radii.
        /// </summary>
        public DhGeEllipsSegment(DhGePunt Centrum, DhGeRichting LangeAsRichting, double MaxStraal, double MinStraal, double Begin, double Eind, DhGeRichting NormaalRichting, bool IsZichtbaar)
        {
            // The long axis must lie in the ellipse plane; the dot product is taken on the vectors
            // as given, so the tolerance applies to their unnormalised lengths.
            if (Math.Abs(NormaalRichting.InProduct((DhGePunt)LangeAsRichting)) > DhGeRichting.HoekTolerantie)
                throw new DhException("As van ellips niet loodrecht op normaal");
            mMiddelPunt      = (DhGePunt)Centrum.Copy();
            mMaxRadius       = MaxStraal;
            mMinRadius       = MinStraal;
            mLangeAsRichting = (DhGeRichting)LangeAsRichting.Copy();
            mBeginHoek       = Begin;
            mEindHoek        = Eind;
            mNormaal         = (DhGeRichting)NormaalRichting.Copy();
            mTussenPunt      = null;
            mAsPunt          = null;
            mTrans           = null;
            mTransInv        = null;
            // Set directly because this constructor does not pass the visibility flag to a base
            // constructor.
            mIsZichtbaar     = IsZichtbaar;
        }

        public DhGeEllipsSegment(DhGeBoogSegment Boog, double Verhoging): this(Boog, Verhoging, true)
        {
        }

        /// <summary>
        /// Turns a circular arc into an elliptical one by lifting its end point by Verhoging along
        /// the circle's normal and its mid point by half that amount, while the begin point stays
        /// in place.
        /// </summary>
        public DhGeEllipsSegment(DhGeBoogSegment Boog, double Verhoging, bool IsZichtbaar)
        {
            double  MaxStraal;
            // A lift near zero would leave the axis ratio at 1, i.e. the original circle, so it is
            // refused.
            if (Math.Abs(Verhoging) < DhGeRichting.HoekTolerantie)
                throw new DhException("Ellips is een cirkelboog");
            mBeginPunt = Boog.BeginPunt;
            DhGeRichting Normaal = Boog.Normaal;
            // The normal is normalised so that the lift along it equals Verhoging in length.
            Normaal.Normaliseer();
            mEindPunt     = Boog.EindPunt + (DhGePunt)(Normaal * Verhoging);
            mTussenPunt   = Boog.GeefTussenPunt() + (DhGePunt)(Normaal * Verhoging * 0.5);
            DhGeRichting LangeAsRichting = new DhGeRichting(mBeginPunt, mEindPunt);
            // The ratio of the lifted chord to the original chord becomes the axis ratio, and the
            // lifted chord becomes the long-axis direction. Example: a chord of 4 lifted by 3
            // gives a new chord of 5, ratio 1.25, so the axis point lies 25 units from the begin
            // point.
            double Ratio = LangeAsRichting.Lengte() / Boog.BeginPunt.Afstand(Boog.EindPunt);
            LangeAsRichting.Normaliseer();
            MaxStraal     = (Ratio-1.0) * 100.0;
            mAsPunt       = mBeginPunt + (DhGePunt)(MaxStraal * LangeAsRichting);
            // Centre, radii, angles and normal are left unknown and derived later from the four
            // points.
            mMiddelPunt   = null;
            mMaxRadius    = mOnbekend;
            mMinRadius    = mOnbekend;
            mLangeAsRichting = LangeAsRichting;
            mBeginHoek    = mOnbekend;
            mEindHoek     = mOnbekend;
            mNormaal      = null;
            mTrans        = null;
            mTransInv     = null;
            mIsZichtbaar  = IsZichtbaar;
        }

        public DhGeEllipsSegment(DhGeEllipsSegment Ellips, double Verhoging): this(Ellips, Verhoging, true)
        {
        }

        /// <summary>
        /// Applies the same lifting to an existing elliptical arc. The new long axis is found by
        /// projecting the old centre and the ends of the old long and short semi-axes onto the
        /// plane through the new begin, mid and end points.
        /// </summary>
        public DhGeEllipsSegment(DhGeEllipsSegment Ellips, double Verhoging, bool IsZichtbaar)
        {
            mBeginPunt = Ellips.BeginPunt;
            DhGeRichting Normaal = Ellips.Normaal;
            Normaal.Normaliseer();
            mEindPunt     = Ellips.EindPunt + (DhGePunt)(Normaal * Verhoging);
            mTussenPunt   = Ellips.GeefTussenPunt() + (DhGePunt)(Normaal * Verhoging * 0.5);
            // The old long axis is taken from the begin-to-axis-point vector of the source, which
            // by construction points along its long axis.
            DhGeRichting LangeAsRichting = new DhGeRichting(Ellips.BeginPunt, Ellips.AsPunt);
            LangeAsRichting.Normaliseer();
            DhGeBasisVlakPlat Vlak   = new DhGeBasisVlakPlat(mBeginPunt, mTussenPunt, mEindPunt);
            DhGePunt    Midden       = Vlak.Projecteer(Ellips.MiddelPunt);
            DhGePunt    Maximum      = Ellips.MiddelPunt + (DhGePunt)(Ellips.MaxRadius * LangeAsRichting);
            DhGePunt    Maximum2     = Vlak.Projecteer(Maximum);
            // End of the short semi-axis: the normal crossed with the long axis gives the in-plane
            // direction perpendicular to the long axis.
            DhGePunt    Minimum      = Ellips.MiddelPunt + (DhGePunt)(Ellips.MinRadius * Normaal.UitProduct(LangeAsRichting));
            DhGePunt    Minimum2     = Vlak.Projecteer(Minimum);
            DhGeRichting Richting    = new DhGeRichting(Midden, Maximum2);
            // Ratio of the projected semi-axes; if the projection made the former short axis the
            // longer one, r is inverted and the direction turned a quarter turn in the new plane,
            // so r is at least 1 afterwards. Example: projected lengths 2 and 4 give r = 0.5,
            // inverted to 2, and an axis point 100 units from the begin point.
            double r = Midden.Afstand(Maximum2) / Midden.Afstand(Minimum2);
            if (r < 1.0)
            {
                r = 1.0 / r;
                Richting = Vlak.Normaal.UitProduct(Richting);
            }
            Richting.Normaliseer();
            double MaxLengte = (r - 1.0) * 100.0;
            mAsPunt       = mBeginPunt + (DhGePunt)(MaxLengte * Richting);
            mMiddelPunt   = null;
            mMaxRadius    = mOnbekend;
            mMinRadius    = mOnbekend;
            mLangeAsRichting = Richting;
            mBeginHoek    = mOnbekend;
            mEindHoek     = mOnbekend;
            mNormaal      = null;
            mTrans        = null;
            mTransInv     = null;
            mIsZichtbaar  = IsZichtbaar;
        }

        public DhGeEllipsSegment(DhGePunten Punten): this(Punten, true)
        {
        }

        /// <summary>
        /// Fits an ellipse through five coplanar points. Index 0 becomes the begin point, 1 the end
        /// point and 2 the mid point, the order Geef5Punten produces; indices 3 and 4 only help
        /// determine the conic.
        /// </summary>
        public DhGeEllipsSegment(DhGePunten Punten, bool IsZichtbaar)
        {
            if (Punten.Count != 5)
                throw new DhException("Een ellipsboog wordt bepaald door exact 5 punten");
            // The plane is spanned by points 2, 1 and 0; the remaining two must lie on it
            // according to the plane's own PuntOp test.
            DhGeBasisVlakPlat Vlak = new DhGeBasisVlakPlat(Punten[2], Punten[1], Punten[0]);
            if (!Vlak.PuntOp(Punten[3]))
                throw new DhException("Punten van ellips niet in één vlak");
            if (!Vlak.PuntOp(Punten[4]))
                throw new DhException("Punten van ellips niet in één vlak");
            mBeginPunt          = Punten[0];
            mEindPunt           = Punten[1];
            mTussenPunt         = Punten[2];
            // The fit is done in two dimensions: the points are moved into the plane's local frame
            // and TDToConic uses only their x and y.
            DhGePunten  Punten2 = Vlak.TransformeerNaarLokaal(Punten);
            double      a;
            double      b;
            double      c;
            double      d;
            double      e;
            double      f;
            // Coefficients of A x² + B y² + C xy + D x + E y + F = 0; TDToConic throws when no
            // coefficient is usable as divisor, and SRSFromConic throws unless the conic is a real
            // ellipse.
            TDToConic(Punten2, out a, out b, out c, out d, out e, out f);
            double      Hoek;
            double      LangeAs;
            double      KorteAs;
            DhGePunt    Centrum     = SRSFromConic(a, b, c, d, e, f, out LangeAs, out KorteAs, out Hoek);
            // Local end of the long semi-axis, LangeAs units from the centre in direction Hoek;
            // its global image together with the global centre gives the long-axis direction in
            // space.
            DhGePunt    AsLokaal    = Centrum + (DhGePunt)(LangeAs * new DhGeRichting(Math.Cos(Hoek), Math.Sin(Hoek), 0.0));
            DhGePunt    As          = Vlak.TransformeerNaarGlobaal(AsLokaal);
            DhGePunt    MiddelPunt  = Vlak.TransformeerNaarGlobaal(Centrum);
            DhGeRichting LangeAsRichting = new DhGeRichting(MiddelPunt, As);
            LangeAsRichting.Normaliseer();
            // Unlike the other arc constructors, centre and radii are known here and stored right
            // away. Example: semi-axes 3 and 2 give an axis offset of 50.
            double MaxLengte   = (LangeAs / KorteAs - 1.0) * 100.0;
            mAsPunt            = mBeginPunt + (DhGePunt)(MaxLengte * LangeAsRichting);
            mMiddelPunt        = MiddelPunt;
            mLangeAsRichting   = LangeAsRichting;
            mMaxRadius         = LangeAs;
            mMinRadius         = KorteAs;
            mBeginHoek         = mOnbekend;
            mEindHoek          = mOnbekend;
            mNormaal           = null;
            mTrans             = null;
            mTransInv          = null;
            mIsZichtbaar       = IsZichtbaar;
        }

        public override string TypeNaam
        {
            get
            {
                return "Ellips";
            }
        }

        #region Eigenschappen
        // Eigenschappen die algemeen voor alle geometrische objecten zijn gedefinieerd
        public override DhGePunt BeginPunt
        {
            // When the arc was built from parameters the begin point is computed from mBeginHoek.
            get
            {
                if (mBeginPunt == null)
                    mBeginPunt = BerekenBeginPunt();
                return mBeginPunt;
            }
            // Moves the begin point along the same ellipse. Centre, normal, radii and axis
            // direction are computed first, while they still follow from the old points;
            // afterwards they stay cached, so only the arc bounds move and the shape does not
            // change.
            set
            {
                if (mMiddelPunt == null)
                    mMiddelPunt = BerekenMiddelPunt();
                if (mNormaal == null)
                    mNormaal = BerekenNormaal();                
                if (mMaxRadius == mOnbekend)
                    mMaxRadius = BerekenMaxRadius();
                if (mMinRadius == mOnbekend)
                    mMinRadius = BerekenMinRadius();
                if (mLangeAsRichting == null)
                    mLangeAsRichting = BerekenLangeAsRichting();
                // The begin-to-axis-point vector is captured before the begin point changes and
                // reused from the new one, keeping ratio and direction. GeefBasisVlak builds the
                // frame from this vector and the cached centre, so mTrans stays valid and is not
                // cleared.
                DhGeRichting AsLijn = new DhGeRichting(BeginPunt, AsPunt);
                mBeginPunt = (DhGePunt)value.Copy();

                mAsPunt = mBeginPunt + (DhGePunt)AsLijn;
                // Only values tied to the old begin point are dropped; the mid point is recomputed
                // from the angles when next read.
                mBeginHoek = mOnbekend;
                mTussenPunt = null;
            }
        }

        public override DhGePunt EindPunt
        {
            get
            {
                if (mEindPunt == null)
                    mEindPunt = BerekenEindPunt();
                return mEindPunt;
            }
            // Works like the begin setter, the ellipse being pinned first so only the end moves;
            // the axis point is tied to the begin point and needs no change here.
            set
            {
                if (mMiddelPunt == null)
                    mMiddelPunt = BerekenMiddelPunt();
                if (mNormaal == null)
                    mNormaal = BerekenNormaal();                
                if (mMaxRadius == mOnbekend)
                    mMaxRadius = BerekenMaxRadius();
                if (mMinRadius == mOnbekend)
                    mMinRadius = BerekenMinRadius();
                if (mLangeAsRichting == null)
                    mLangeAsRichting = BerekenLangeAsRichting();
                mEindPunt = (DhGePunt)value.Copy();
                mEindHoek = mOnbekend;
                mTussenPunt = null;
            }
        }

        /// <summary>
        /// When unknown, the point halfway in polar angle between begin and end is used.
        /// </summary>
        public DhGePunt TussenPunt
        {
            get
            {
                if (mTussenPunt == null)
                    mTussenPunt = BerekenTussenPunt();
                return mTussenPunt;
            }
        }

        /// <summary>
        /// Derived from begin point, radii and long-axis direction when the arc was built from
        /// parameters.
        /// </summary>
        public DhGePunt AsPunt
        {
            get
            {
                if (mAsPunt == null)
                    mAsPunt = BerekenAsPunt();
                return mAsPunt;
            }
        }

        /// <summary>
        /// Reading the centre for the first time also fills the radii and the long-axis direction,
        /// as side effects of BerekenMiddelPunt.
        /// </summary>
        public DhGePunt MiddelPunt
        {
            get
            {
                if (mMiddelPunt == null)
                    mMiddelPunt = BerekenMiddelPunt();
                return mMiddelPunt;
            }
        }

        /// <summary>
        /// BerekenMaxRadius only works while the centre is still unknown, because the radii come
        /// out of computing the centre.
        /// </summary>
        public double MaxRadius
        {
            get
            {
                if (mMaxRadius == mOnbekend)
                    mMaxRadius = BerekenMaxRadius();
                return mMaxRadius;
            }
        }

        public double MinRadius
        {
            get
            {
                if (mMinRadius == mOnbekend)
                    mMinRadius = BerekenMinRadius();
                return mMinRadius;
            }
        }

        public DhGeRichting LangeAsRichting
        {
            get
            {
                if (mLangeAsRichting == null)
                    mLangeAsRichting = BerekenLangeAsRichting();
                return mLangeAsRichting;
            }
        }

        /// <summary>
        /// Computed from the begin point and the centre in the local frame when not given.
        /// </summary>
        public double BeginHoek
        {
            get
            {
                if (mBeginHoek == mOnbekend)
                    mBeginHoek = BerekenBeginHoek();
                return mBeginHoek;
            }
        }

        public double EindHoek
        {
            get
            {
                if (mEindHoek == mOnbekend)
                    mEindHoek = BerekenEindHoek();
                return mEindHoek;
            }
        }

        public DhGeRichting Normaal
        {
            get
            {
                if (mNormaal == null)
                    mNormaal = BerekenNormaal();
                return mNormaal;
            }
        }
        #endregion

        #region Interface methods
        /// <summary>
        /// Copies through the copy constructor, so the cached values travel with the copy.
        /// </summary>
        public override object Copy()
        {
            return new DhGeEllipsSegment(this);
        }
        #endregion

        #region Esentiele methodes

        /// <summary>
        /// Writes every cached field to the console, printing Onbekend for values not computed yet;
        /// it shows the state as cached, triggers no computation, and lets the base class print its
        /// part last.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeEllipsSegment");
            Console.Write("Tussenpunt: ");
            if (mTussenPunt == null)
                Console.WriteLine("Onbekend");
            else
                mTussenPunt.Dump();
            Console.Write("Aspunt: ");
            if (mAsPunt == null)
                Console.WriteLine("Onbekend");
            else
                mAsPunt.Dump();
            Console.Write("Middelpunt: ");
            if (mMiddelPunt == null)
                Console.WriteLine("Onbekend");
            else
                mMiddelPunt.Dump();
            Console.Write("Maximale Radius: ");
            if (mMaxRadius == mOnbekend)
                Console.WriteLine("Onbekend");
            else
                Console.WriteLine(mMaxRadius);
            Console.Write("Minimale Radius: ");
            if (mMinRadius == mOnbekend)
                Console.WriteLine("Onbekend");
            else
                Console.WriteLine(mMinRadius);
            Console.Write("Lange as richting: ");
            if (mLangeAsRichting == null)
                Console.WriteLine("Onbekend");
            else
                mLangeAsRichting.Dump();
            Console.Write("Begin hoek: ");
            if (mBeginHoek == mOnbekend)
                Console.WriteLine("Onbekend");
            else
                Console.WriteLine(mBeginHoek);
            Console.Write("EindHoek: ");
            if (mEindHoek == mOnbekend)
                Console.WriteLine("Onbekend");
            else
                Console.WriteLine(mEindHoek);
            Console.Write("Normaal: ");
            if (mNormaal == null)
                Console.WriteLine("Onbekend");
            else
                mNormaal.Dump();
            Console.Write("Transformatie naar z = 0: ");
            if (mTrans == null)
                Console.WriteLine("Onbekend");
            else
                mTrans.Dump();
            Console.Write("Transformatie van z = 0: ");
            if (mTransInv == null)
                Console.WriteLine("Onbekend");
            else
                mTransInv.Dump();
            base.Dump();
        }

        /// <summary>
        /// The four defining points in the order the four-point constructor takes them and
        /// ZetCoordinaat indexes them: begin, mid, axis, end. Reading them fills any that were
        /// still unknown.
        /// </summary>
        public override DhGePunten GeefBepalendePunten()
        {
            DhGePunten  Punten = new DhGePunten();
            Punten.Add(this.BeginPunt);  
            Punten.Add(this.TussenPunt); 
            Punten.Add(this.AsPunt); 
            Punten.Add(this.EindPunt); 
            return Punten;
        }

        /// <summary>
        /// Order: begin, end, then the points at one half, three quarters and one quarter of the
        /// polar angle range, matching the five-point constructor's use of index 2 as mid point.
        /// Example: begin angle 0 and end angle π give angles π/2, 3π/4 and π/4.
        /// </summary>
        public DhGePunten Geef5Punten()
        { // Geeft alle 5 punten die ellips bepalen
            DhGePunten Punten = new DhGePunten(5);
            Punten.Add((DhGePunt)BeginPunt.Copy());
            Punten.Add((DhGePunt)EindPunt.Copy());
            if (mBeginHoek == mOnbekend)
                mBeginHoek = BerekenBeginHoek();
            if (mEindHoek == mOnbekend)
                mEindHoek = BerekenEindHoek();
            // Changes the stored end angle, not a local copy, so the range from begin to end
            // increases; begin 5.5 and end 0.5 becomes end 0.5 + 2π ≈ 6.78, with a halfway angle
            // of about 6.14.
            if (mEindHoek < mBeginHoek)
                mEindHoek += 2 * Math.PI;
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            if (mMaxRadius == mOnbekend)
                mMaxRadius = BerekenMaxRadius();
            if (mMinRadius == mOnbekend)
                mMinRadius = BerekenMinRadius();
            Double      HoekHalf  = (mBeginHoek+mEindHoek)/2.0;
            DhGePunt      Halfweg   = BerekenPuntOpHoek(HoekHalf);
            Punten.Add(Halfweg);

            // Three quarters of the way: halfway between the halfway angle and the end angle.
            Double      HoekTweeeHalf  = (HoekHalf+mEindHoek)/2.0;
            DhGePunt      TweeHalfweg    = BerekenPuntOpHoek(HoekTweeeHalf);
            Punten.Add(TweeHalfweg);

            Double      HoekEenHalf  = (mBeginHoek+HoekHalf)/2.0;
            DhGePunt      EenHalfweg   = BerekenPuntOpHoek(HoekEenHalf);
            Punten.Add(EenHalfweg);
            return Punten;
        }

        public override DhGePunt GeefTussenPunt()
        {
            return TussenPunt;
        }

        /// <summary>
        /// The box covers only the vertices of the chord approximation, built with the point
        /// tolerance as chord precision and no cap on the number of chords.
        /// </summary>
        public override DhGeBoundingBox BerekenBoundingBox()
        {
            DhGePunten NewSegmenten = SplitsInLijnen(0, DhGePunt.PuntTolerantie);
            DhGeBoundingBox b = new DhGeBoundingBox();
            b.Verenig(NewSegmenten);
            return b;
        }

        public override DhGeRichting GeefStartRichting()
        {
            return GeefRichting(BeginPunt);
        }

        public override DhGeRichting GeefEindRichting()
        {
            return GeefRichting(EindPunt);
        }

        /// <summary>
        /// Tangent direction at a point, worked out in the local frame: for x²/a² + y²/b² = 1 the
        /// slope is −b²x/(a²y), so the direction is (1, κ x/y, 0) with κ = −b²/a². Example: a = 2,
        /// b = 1 at (√2, √2/2) gives κ = −0.25 and direction (1, −0.5). With x held at 1, the
        /// result follows the tangent line, not necessarily the direction of travel.
        /// </summary>
        public override DhGeRichting GeefRichting(DhGePunt Punt)
        {
            if (mTrans == null)
                mTrans = BerekenTrans();
            DhGePunt LokalePunt = mTrans*Punt;
            DhGeRichting EllipsRichting = null;
            // At the ends of the long axis y is zero and the slope formula would divide by zero;
            // the tangent then runs along local y, signed by the side the point lies on.
            if (Math.Abs(LokalePunt.y) < DhGeRichting.HoekTolerantie)
                EllipsRichting = new DhGeRichting(0.0, Math.Sign(LokalePunt.x), 0.0);
            else
            {
                double  ldKappa = -mMinRadius * mMinRadius /(mMaxRadius * mMaxRadius);
                EllipsRichting = new DhGeRichting(1, ldKappa * LokalePunt.x / LokalePunt.y, 0);
            }
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            // The local direction is turned back into global coordinates.
            return mTransInv * EllipsRichting;
        }

        /// <summary>
        /// Arc length is approximated by the sum of the chords from SplitsInLijnen, with the angle
        /// tolerance as chord precision; a smaller tolerance gives more chords and a closer value.
        /// </summary>
        public override double Lengte()
        {
            DhGePunten Polylijn = SplitsInLijnen(0, DhGeRichting.HoekTolerantie);
            double VerLengte = 0;
            for (int i = 0; i < Polylijn.Count - 1; i++)
            {
                VerLengte += Polylijn[i+1].Afstand(Polylijn[i]);
            }
            return VerLengte;
        }

        /// <summary>
        /// Arc length from the begin point to Punt. A point off the ellipse is projected first; if
        /// even the projection is not on the arc, a copy whose end is moved to that projection is
        /// measured instead.
        /// </summary>
        public override double Lengte(DhGePunt Punt)
        {
            DhGePunt projectiePunt = Punt;
            DhGeEllipsSegment Lijn = this;
            if (!PuntOp(projectiePunt))
            {
                projectiePunt = Projecteer(Punt);
                if (!PuntOp(projectiePunt))
                { // Kan niet projecteren op ellips, probeer deel van ellips.
                    Lijn = new DhGeEllipsSegment(this);
                    Lijn.EindPunt = projectiePunt;
                }
            }
            DhGePunten Polylijn = Lijn.SplitsInLijnen(0, DhGeRichting.HoekTolerantie);
            double Precisie = DhGePunt.PuntTolerantie;
            double Hoek = DhGeRichting.HoekTolerantie;
            // The tolerances are global statics: the point tolerance is set to the angle tolerance
            // and the angle tolerance doubled, so that a point on the true ellipse is recognised
            // on a chord of its approximation. Both are restored before the result or the
            // exception leaves the method.
            DhGePunt.PuntTolerantie = Hoek;
            DhGeRichting.HoekTolerantie = 2 * Hoek;
            double VerLengte = 0;
            int i = 0;
            Boolean ProjectieGevonden = false;
            // Whole chords are summed until the chord containing the point is found; of that chord
            // only the part up to the point is added.
            for (; i < Polylijn.Count - 1 && !ProjectieGevonden; i++)
            {
                DhGeLijnSegment Segment = new DhGeLijnSegment(Polylijn[i], Polylijn[i+1]);
                ProjectieGevonden = Segment.PuntOp(projectiePunt);
                if (ProjectieGevonden)
                    VerLengte += Segment.Lengte(projectiePunt);
                else
                    VerLengte += Segment.Lengte();
            }
            DhGePunt.PuntTolerantie = Precisie;
            DhGeRichting.HoekTolerantie = Hoek;
            // If no chord contained the point, the approximation missed it and the length is
            // undefined.
            if (!ProjectieGevonden)
                throw new DhException("Ellipspunt ligt niet op zijn benadering");
            return VerLengte;
        }

        /// <summary>
        /// Extends the arc at its end by Verschil, or shortens it when Verschil is negative. Centre
        /// and normal are pinned first so the new end lies on the same ellipse; the new end is the
        /// point at the current length plus Verschil, found by GeefPunt.
        /// </summary>
        public override void Verleng(double Verschil)
        {
            DhGePunt OldEindPunt = EindPunt;
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            if (mNormaal == null)
                mNormaal = BerekenNormaal();
            DhGePunt AttemptPunt = GeefPunt(Lengte() + Verschil);
            if (AttemptPunt != null)
                mEindPunt = AttemptPunt;
            // Reference comparison: end-derived values are dropped only when a new point object
            // was actually stored.
            if ((object)OldEindPunt != (object)EindPunt)
            {
                mEindHoek = mOnbekend;
                mTussenPunt = null;
            }
        }

        /// <summary>
        /// Point at a given arc length from the begin point, found on the chord polyline. Example:
        /// chords of 3, 4 and 5 with Lengte 5: the sum reaches 7 after two chords, the walk steps
        /// back to the second chord and returns the point 5 − 7 + 4 = 2 along it.
        /// </summary>
        public override DhGePunt GeefPunt(double Lengte)
        {
            DhGePunten Polylijn = null;
            // Beyond the current length the intermediate polyline points are spread over almost a
            // full turn from the begin angle, so points past the end can be reached.
            if (Lengte <= this.Lengte())
                Polylijn = SplitsInLijnen(0, DhGeRichting.HoekTolerantie);
            else
            {
                if (mTransInv == null)
                    mTransInv = BerekenTransInv();
                Double OldEindHoek = EindHoek;
                // The end angle is set temporarily three angle tolerances short of a full turn, so
                // the range does not wrap to zero; it is restored right after the polyline is
                // built.
                mEindHoek = BeginHoek + 2 * Math.PI - 3 * DhGeRichting.HoekTolerantie ;
                Polylijn = SplitsInLijnen(0, DhGeRichting.HoekTolerantie);
                mEindHoek = OldEindHoek;
            }
            double VerLengte = 0;
            int i = 0;
            // The loop stops after the first chord that brings the sum past Lengte; i then points
            // one past that chord, hence the decrement below.
            for (; i < Polylijn.Count - 1 && VerLengte <= Lengte; i++)
            {
                VerLengte += Polylijn[i+1].Afstand(Polylijn[i]);
            }
            // Still short after the last chord means Lengte lies beyond the approximation.
            if (VerLengte < Lengte)
                throw new DhException("Ellipspunt ligt niet op zijn benadering");
            i--;
            DhGeLijnSegment Lijn = new DhGeLijnSegment(Polylijn[i], Polylijn[i+1]);
            // Lengte − VerLengte is zero or negative here; adding the chord length turns it into
            // the distance from the chord's start.
            DhGePunt ProjectiePunt = Lijn.GeefPunt(Lengte - VerLengte + Lijn.Lengte());
            return ProjectiePunt;
        }

        public DhGePunt GeefPuntOpHoek(double Hoek)
        {
            return BerekenPuntOpHoek(Hoek);
        }

        internal DhGePunt GeefPuntOpT(double T)
        {
            return BerekenPuntOpT(T);
        }

        /// <summary>
        /// Converts a polar angle θ into the parameter t of the point (a cos t, b sin t) with that
        /// polar angle, using tan t = (a/b) tan θ; the quadrant is restored through signs on the
        /// Atan2 arguments. Example: a = 2, b = 1, θ = 45° gives atan2(2, 1) ≈ 63.4°, and (2 cos
        /// 63.4°, sin 63.4°) ≈ (0.894, 0.894) lies at 45°.
        /// </summary>
        private double HoekNaarT(double Hoek)
        {
            double DhTanMax = 1.0;
            double DhTanMin = 1.0;

            // The C# remainder keeps the sign of Hoek, so negative angles are moved into [0, 2π)
            // only for the quadrant tests; Tan gives the same value either way.
            Hoek = Hoek % (2.0 * Math.PI);

            double myHoek = Hoek;
            if (myHoek < 0.0)
                myHoek = myHoek + 2.0 * Math.PI;

            // Cosine is negative in (π/2, 3π/2] and sine in (π, 2π]; the flags carry these signs
            // into the Atan2 arguments because |tan| alone loses them.
            if ((myHoek > (Math.PI / 2.0)) && (myHoek <= (3.0 * Math.PI / 2.0)))
                DhTanMin = -1.0;

            if ((myHoek > Math.PI) && (myHoek <= 2.0 * Math.PI))
                DhTanMax = -1.0;

            double  ldTan = Math.Tan(Hoek);

            return Math.Atan2(DhTanMax * mMaxRadius * Math.Abs(ldTan), DhTanMin * mMinRadius);
        }

        /// <summary>
        /// Tests three things in the local frame: the point lies in the ellipse plane, it satisfies
        /// the ellipse equation within the angle tolerance, and its polar angle, taken with the
        /// begin angle as reference, does not pass the end angle by more than the tolerance.
        /// </summary>
        public override Boolean PuntOp(DhGePunt Punt)
        {
            if (mTrans == null)
                mTrans = BerekenTrans();
            DhGePunt LokalePunt = mTrans*Punt;
            if (Math.Abs(LokalePunt.z) > DhGePunt.PuntTolerantie)
                return false;
            // The residual of the equation is relative, so the distance from the curve it allows
            // grows with the radii.
            double LokaleTest = LokalePunt.x * LokalePunt.x / (MaxRadius * MaxRadius) + LokalePunt.y * LokalePunt.y / (MinRadius * MinRadius);
            if (Math.Abs(1.0 - LokaleTest) > DhGeRichting.HoekTolerantie)
                return false;
            // The centre is transformed as well rather than taken as the local origin.
            DhGeRichting LokalePuntRichting = new DhGeRichting(mTrans * MiddelPunt, LokalePunt);
            double LokalePuntHoek = DhGeRichting.NormaliseerHoek(LokalePuntRichting.HoekX(), BeginHoek);
            double EindDeel = DhGeRichting.NormaliseerHoek(EindHoek, BeginHoek);
            if (LokalePuntHoek > EindDeel + DhGeRichting.HoekTolerantie)
                return false;
            return true;
        }

        /// <summary>
        /// Offsets by growing both semi-axes by Afstand; the result is again an ellipse with the
        /// same centre, axis, angles and normal. Example: radii 3 and 2 with Afstand 1 give 4 and
        /// 3; with Afstand −2 the short radius becomes 0 and null is returned.
        /// </summary>
        public DhGeSegment MaakOffset(double Afstand)
        {
            double NieuweMin = MinRadius + Afstand ;
            double NieuweMax = MaxRadius + Afstand ;
            // A radius at or below the point tolerance cannot form an ellipse, so there is no
            // offset.
            if (NieuweMin <= DhGePunt.PuntTolerantie)
                return null;
            if (NieuweMax <= DhGePunt.PuntTolerantie)
                return null;
            DhGeEllipsSegment Projectie = new DhGeEllipsSegment(MiddelPunt, LangeAsRichting, NieuweMax, NieuweMin,
                                                     BeginHoek, EindHoek, Normaal,
                                                     IsZichtbaar);
            return Projectie;
        }

        /// <summary>
        /// Offset relative to a reference normal Norm: the centre moves by Afstand along Norm
        /// crossed with the ellipse normal, and the radii grow when Norm points to the same side as
        /// the ellipse normal and shrink otherwise.
        /// </summary>
        public override DhGeSegment MaakOffset(DhGeRichting Norm, double Afstand)
        {
            DhGeRichting Verschuiving = Norm.UitProduct(Normaal);
            DhGePunt NieuwMidden = MiddelPunt;
            // When Norm is parallel to the ellipse normal the cross product vanishes and the
            // centre stays where it is.
            if (Verschuiving.Lengte2() > DhGeRichting.HoekTolerantie2)
            {
                Verschuiving.Normaliseer();
                NieuwMidden = MiddelPunt + (DhGePunt)(Afstand * Verschuiving);
            }
            double NieuweMax;
            double NieuweMin;
            if (Normaal.InProduct((DhGePunt)Norm) > 0.0)
            {
                NieuweMax = MaxRadius + Afstand;
                NieuweMin = MinRadius + Afstand;
            }
            else
            {
                NieuweMax = MaxRadius - Afstand;
                NieuweMin = MinRadius - Afstand;
            }
            if (NieuweMax <= DhGePunt.PuntTolerantie)
                return null;
            if (NieuweMin <= DhGePunt.PuntTolerantie)
                return null;
            return new DhGeEllipsSegment(NieuwMidden, LangeAsRichting, NieuweMax, NieuweMin,
                                         BeginHoek, EindHoek, Normaal,
                                         IsZichtbaar);
        }

        /// <summary>
        /// Parallel means: an arc of exactly this class with a parallel normal, the same centre, a
        /// parallel long axis and equal growth on both semi-axes, the relation MaakOffset(double)
        /// produces. Example: radii (3, 2) against (4, 3) differ by 1 and 1 and pass; against (6,
        /// 4) they differ by −3 and −2 and fail.
        /// </summary>
        public override Boolean IsParallel(DhGeSegment Segment)
        {
            // GetType comparison, so an instance of a derived class is never parallel to a plain
            // elliptical arc.
            if (Segment.GetType() != GetType())
                return false;
            DhGeEllipsSegment Ellips = (DhGeEllipsSegment)Segment;
            if (!DhGeRichting.IsParallel(Normaal, Ellips.Normaal))
                return false;
            if (!MiddelPunt.Equals(Ellips.MiddelPunt))
                return false;
            if (!DhGeRichting.IsParallel(LangeAsRichting, Ellips.LangeAsRichting))
                return false;
            double DiffMax = MaxRadius - Ellips.MaxRadius;
            double DiffMin = MinRadius - Ellips.MinRadius;
            if (Math.Abs(DiffMax - DiffMin) > DhGePunt.PuntTolerantie)
                return false;
            return true;
        }

        /// <summary>
        /// The end points must match in the same or in swapped order, and the three inner sample
        /// points of this arc from Geef5Punten must lie on the other segment; matching end points
        /// alone could still belong to another ellipse or to the complementary arc.
        /// </summary>
        public override Boolean IsGelijkOfOmgedraaid(DhGeSegment Segment)
        {
            if (Segment is DhGeEllipsSegment)
            {
                if (BeginPunt.Equals(Segment.BeginPunt) && EindPunt.Equals(Segment.EindPunt))
                {
                    DhGePunten  OwnPunten  = Geef5Punten();
                    if (Segment.PuntOp(OwnPunten[2])
                    &&  Segment.PuntOp(OwnPunten[3])
                    &&  Segment.PuntOp(OwnPunten[4]))
                        return true;
                }
                if (BeginPunt.Equals(Segment.EindPunt) && EindPunt.Equals(Segment.BeginPunt))
                {
                    DhGePunten  OwnPunten  = Geef5Punten();
                    if (Segment.PuntOp(OwnPunten[2])
                    &&  Segment.PuntOp(OwnPunten[3])
                    &&  Segment.PuntOp(OwnPunten[4]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts the arc at Punt: this instance keeps the part from the begin to Punt and the
        /// returned copy runs from Punt to the old end. Null means no cut: the point is an end
        /// point or not on the arc.
        /// </summary>
        public override DhGeSegment Splits(DhGePunt Punt)
        {
            if (Punt.Equals(BeginPunt))
                return null;
            if (Punt.Equals(EindPunt))
                return null;
            if (!PuntOp(Punt))
                return null;
            DhGeEllipsSegment NewArc = new DhGeEllipsSegment(this);
            // Setting the copy's begin through the property pins its centre, radii and axis first,
            // so both parts stay on the original ellipse.
            NewArc.BeginPunt = Punt;
            EindPunt = (DhGePunt)Punt.Copy();
            return NewArc;
        }

        /// <summary>
        /// The chord count follows from the polar angle span, but the intermediate points are
        /// spaced evenly in the parameter t, which puts them closer together near the ends of the
        /// long axis, where the ellipse bends most. The first and last entries are the exact begin
        /// and end points, giving chord count + 1 points.
        /// </summary>
        public override DhGePunten SplitsInLijnen(int MaxAantal, double Precisie)
        {
            // The end angle is normalised with the begin angle as reference before the span is
            // taken; the parameter angles below are treated the same way, so the steps run forward
            // from begin to end.
            double EindHoekNorm = DhGeRichting.NormaliseerHoek(EindHoek, BeginHoek);
            int aantal = AantalLijnenBijSplitsen(MaxRadius, MinRadius, EindHoekNorm - BeginHoek, MaxAantal, Precisie) + 1;
            DhGePunten SplitsPunten = new DhGePunten(aantal);
            SplitsPunten.Add(BeginPunt);
            double EindHoekT = HoekNaarT(EindHoek);
            double BeginHoekT = HoekNaarT(BeginHoek);

			// aantal − 1 is the chord count, at least 1, so the step is always defined.
			double HoekStap = (DhGeRichting.NormaliseerHoek(EindHoekT, BeginHoekT) - BeginHoekT) / (aantal - 1);

            double OudeHoekT = BeginHoekT + HoekStap;
            for (int i = 1; i < aantal - 1; i++)
            {
                DhGePunt PuntInSplitsing = BerekenPuntOpT(OudeHoekT);
                SplitsPunten.Add(PuntInSplitsing);
                OudeHoekT += HoekStap;
            }
            SplitsPunten.Add(EindPunt);
            return SplitsPunten;
        }

        /// <summary>
        /// Chord count for an arc of a circle with radius MaxRadius spanning VerschilHoek: a chord
        /// over angle φ deviates R(1 − cos(φ/2)) from the circle, and setting that to Precisie
        /// gives the step 2 acos(1 − Precisie/R). A positive MaxAantal is the count for a full turn
        /// and caps the result proportionally. Example: R = 100, Precisie 0.01 gives a step of
        /// about 0.0283 rad, so a quarter turn needs 55.5, rounded to 56; with MaxAantal 36 the cap
        /// is 9.
        /// </summary>
        public static int AantalLijnenBijSplitsen(double MaxRadius, double MinRadius, double VerschilHoek, int MaxAantal, double Precisie)
        {
            int LijnAantal = MaxAantal;
            // Without a positive precision the count starts at MaxAantal, which may be 0 and then
            // becomes 1 through the lower bound.
            if (Precisie > 0)
            {
                if (Precisie >= MaxRadius)
                    LijnAantal = 1;
                else
                {
                    double Stapgrootte = 2 * Math.Acos(1 - Precisie / MaxRadius);
                    // Convert.ToInt32 rounds to the nearest integer, halves to even, instead of
                    // truncating.
                    LijnAantal = System.Convert.ToInt32(VerschilHoek / Stapgrootte); // Kleine stapgrootte = grote precisie = veel lijnen
                }
            }
            double aantal = VerschilHoek / (2.0 * Math.PI);
            if (LijnAantal > aantal * MaxAantal && MaxAantal > 0)
                LijnAantal = System.Convert.ToInt32(aantal * MaxAantal);
            // At least one chord, even for a zero span.
            if (LijnAantal < 1)
                LijnAantal = 1;
            return LijnAantal;
        }

        public override DhGePunt Projecteer(DhGePunt Punt)
        { // Het dichtstbijzijnde punt op de ellips wordt in het eerste kwadrant van het
          // lokale vlak met halvering van de parameterhoek bepaald en daarna teruggespiegeld.
            if (mTrans == null)
                mTrans = BerekenTrans();
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            // Dropping the local z makes no difference to which ellipse point is nearest, since
            // the offset from the plane adds the same amount to every squared distance.
            DhGePunt LokalePunt = mTrans * Punt;
            DhGePunt ProjectiePunt = null;
            LokalePunt.z = 0;
            // The signs are kept so the first-quadrant result can be mirrored back into the
            // point's quadrant.
            double teken1 = Math.Sign(LokalePunt.x);
            double teken2 = Math.Sign(LokalePunt.y);
            double x = new DhGeRichting(LokalePunt).HoekX();
            // On the long axis (polar angle 0 or π) a point at or beyond the vertex has the vertex
            // as nearest point. Otherwise the nested else applies: a point exactly on the axis
            // gets sign +1 for y, so the mirrored result lands on the upper half instead of being
            // flattened to y = 0.
            if (Math.Abs(x) < DhGeRichting.HoekTolerantie ||
                Math.Abs(x - Math.PI) < DhGeRichting.HoekTolerantie)
                if (Math.Abs(LokalePunt.x) >= MaxRadius)
                { // In deze blok zit de breuk, als we dit verder uitwerken dan komt er deling door nul.
                    ProjectiePunt = new DhGePunt(Math.Sign(LokalePunt.x)*MaxRadius, 0, 0);
                    return mTransInv * ProjectiePunt;
                }
                else if (teken2 == 0)
                     teken2 = 1;
            // Absolute values move the problem into the first quadrant, where the nearest point
            // has a parameter between 0 and π/2.
            DhGePunt Of = new DhGePunt(Math.Abs(LokalePunt.x), Math.Abs(LokalePunt.y), 0);
            double lower = 0;
            double upper = Math.PI/2;
            double Precisie = DhGeRichting.HoekTolerantie;
            double LokalAs = MaxRadius;
            double KorteAs = MinRadius;
            double P = -(KorteAs*KorteAs)/(LokalAs*LokalAs);
            double X = Of.x;
            double Y = Of.y;
            double fx = double.MaxValue;
            double x1 = 0, y1 = 0;
            // fx is zero where the line from (a cos t, b sin t) to the query point runs along the
            // ellipse normal: (X − x)·y/b² − (Y − y)·x/a² = 0, scaled by b²/y. A positive fx
            // lowers the upper bound, otherwise the lower bound rises; the loop ends when |fx| is
            // within the angle tolerance.
            while (Math.Abs(fx) > Precisie)
            {
                double midpoint = (lower + upper) / 2;
                x1 = LokalAs*Math.Cos(midpoint);
                y1 = KorteAs*Math.Sin(midpoint);
                fx = X - x1 + (Y - y1) * P * (x1/y1);
                if (fx > 0)
                    upper = midpoint;
                else
                    lower = midpoint;
            }
            ProjectiePunt = new DhGePunt(teken1 * x1, teken2 * y1, 0.0);
            return mTransInv * ProjectiePunt;
        }

        /// <summary>
        /// Returns every foot of a normal from the point to the full ellipse, not only the nearest
        /// one. The feet follow from a quartic in the local x; each real root x gives y = Y b² x /
        /// (a² X − (a² − b²) x), from the condition that the line to the point runs along the
        /// normal.
        /// </summary>
        public DhGePunten GeefProjecties(DhGePunt Punt)
        {
            if (mTrans == null)
                mTrans = BerekenTrans();
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            DhGePunt LokalePunt = mTrans * Punt;
            // Dropping z gives the feet for the point's projection onto the ellipse plane.
            LokalePunt.z = 0;
            double aSqr  = MaxRadius * MaxRadius;
            double bSqr  = MinRadius * MinRadius;
            double aMinb = aSqr - bSqr;
            double P     = LokalePunt.x;
            double Q     = LokalePunt.y;
            double PSqr  = P*P;
            double QSqr  = Q*Q;
            double c4    = aMinb*aMinb;
            double c3    = -2.0*aSqr*P*aMinb;
            double c2    = aSqr*(aSqr*PSqr + bSqr*QSqr - aMinb*aMinb);
            double c1    = 2.0*aSqr*aSqr*P*aMinb;
            double c0    = -aSqr*aSqr*aSqr*PSqr;
            double[] Positions = LosGraad4Op(c4, c3, c2, c1, c0);
            DhGePunten Prajecties = new DhGePunten();
            for (int i = 0; i < Positions.Length; i++)
            {
                P = Positions[i];
                Q = LokalePunt.y * bSqr * P / (aSqr * LokalePunt.x - aMinb * P);
                Prajecties.Add(new DhGePunt(P, Q, 0));
            }
            // For a point on the long axis the formula yields y = 0 for every root; the third foot
            // then gets y = b √(1 − x²/a²) and the fourth its negative.
            if (Math.Abs(LokalePunt.y) < DhGeRichting.HoekTolerantie &&  Positions.Length == 4)
            {
                P = Prajecties[2].x;
                Prajecties[2].y = MinRadius * Math.Sqrt(1.0 - (P * P)/aSqr);
                P = Prajecties[3].x;
                Prajecties[3].y = -Prajecties[2].y;
            }
            // For a point on the short axis with only two roots, the vertices (0, ±b) are added;
            // their normals run along y and so pass through any such point.
            if (Math.Abs(LokalePunt.x) < DhGeRichting.HoekTolerantie &&  Positions.Length == 2)
            {
                Prajecties.Add(new DhGePunt(0, MinRadius, 0));
                Prajecties.Add(new DhGePunt(0, -MinRadius, 0));
            }
            return mTransInv * Prajecties;
        }

        /// <summary>
        /// Points of tangency of the tangent lines through Punt, worked out in the local plane with
        /// z dropped. A point on the ellipse is returned as its own tangent point, in global
        /// coordinates; a point inside gives an empty list; a point outside gives two points.
        /// </summary>
        public DhGePunten GeefRaakpunten(DhGePunt Punt)
        {
            DhGePunten Raakpunten = new DhGePunten();
            if (mTrans == null)
                mTrans = BerekenTrans();
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            DhGePunt LokalePunt = mTrans * Punt;
            LokalePunt.z = 0;
            double LokaleTest = LokalePunt.x * LokalePunt.x / (MaxRadius * MaxRadius) + LokalePunt.y * LokalePunt.y / (MinRadius * MinRadius);
            if (Math.Abs(1.0 - LokaleTest) < DhGeRichting.HoekTolerantie)
               Raakpunten.Add(new DhGePunt(Punt));
            else if (!(LokaleTest < 1.0))
            {
                double MaxRadiusSq = MaxRadius * MaxRadius;
                double MinRadiusSq = MinRadius * MinRadius;
                double a = LokalePunt.x;
                double b = LokalePunt.y;
                double aSq = a * a;
                double bSq = b * b;
                // De raaklijn door (a,b) raakt in (x,y) met x*a/MaxRadiusSq + y*b/MinRadiusSq = 1;
                // invullen in de ellipsvergelijking geeft r*x^2 + p*x + q = 0
                double r = bSq + aSq * MinRadiusSq / MaxRadiusSq;
                double p = -2 * MinRadiusSq * a;
                double q = (MinRadiusSq - bSq) * MaxRadiusSq;
                double det = p * p - 4 * r * q;
                // A zero discriminant happens for a point on the long axis, where taking y from
                // the polar line would divide by the point's zero y; y then comes from the ellipse
                // equation with both signs. Example: radii 2 and 1 and the point (4, 0) give x =
                // 4/4 = 1 and y = ±√(1 − 1/4) ≈ ±0.866.
                if (Math.Abs(det) < DhGeRichting.HoekTolerantie)
                {
                    double x1 = -p / (2 * r);
                    double y1 = MinRadius * Math.Sqrt(1 - x1 * x1 / MaxRadiusSq);
                    Raakpunten.Add(new DhGePunt(x1, y1, 0));
                    Raakpunten.Add(new DhGePunt(x1, -y1, 0));
                }
                else if (det > 0)
                {
                    det = Math.Sqrt(det);
                    // For two distinct roots, y of each follows from the polar line: y = (b²/Y)(1
                    // − X x/a²).
                    double x1 = (-p - det) / (2 * r);
                    double x2 = (-p + det) / (2 * r);
                    Raakpunten.Add(new DhGePunt(x1, MinRadiusSq / b * (1 - a*x1/MaxRadiusSq), 0));
                    Raakpunten.Add(new DhGePunt(x2, MinRadiusSq / b * (1 - a*x2/MaxRadiusSq), 0));
                }
				else
                    throw new DhException("Geen reeele oplossingen");
                // Only this branch works in local coordinates, so only its points are transformed
                // back.
                Raakpunten = mTransInv * Raakpunten;
            }
            return Raakpunten;
        }

        /// <summary>
        /// Orthogonal projection of the arc onto a plane in three cases: parallel planes, where the
        /// projection is a shifted copy and projecting the four defining points suffices; an
        /// ellipse plane perpendicular to the target, where the arc collapses to line pieces; and
        /// the general case, where five projected points are refitted as an ellipse, or as a
        /// circular arc when the radii come out equal.
        /// </summary>
        public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak)
        {
            DhGePolylijn Projectie = new DhGePolylijn();
            if (DhGeRichting.IsParallel(Normaal, Vlak.Normaal))
            {
                DhGePunt      Begin  = Vlak.Projecteer(BeginPunt);
                DhGePunt      Tussen = Vlak.Projecteer(TussenPunt);
                DhGePunt      As     = Vlak.Projecteer(AsPunt);
                DhGePunt      Eind   = Vlak.Projecteer(EindPunt);
                DhGeEllipsSegment  Boog   = new DhGeEllipsSegment(Begin, Tussen, As, Eind, IsZichtbaar);
                Projectie.Add(Boog);
            }
            else if (DhGeRichting.IsLoodrecht(Normaal, Vlak.Normaal))
            { // De ellips wordt op een lijn geprojecteerd; bepaal de uiterste punten
                if (mTrans == null)
                    mTrans = BerekenTrans();
                if (mTransInv == null)
                    mTransInv = BerekenTransInv();
                // The plane normal, expressed in the local frame, is the viewing direction. The
                // extreme points on the projected line are where the tangent (−a sin t, b cos t)
                // is parallel to it, tan t = −b nx/(a ny); with ny near zero the tangent must run
                // along x, which is t = π/2.
                DhGeRichting LokaleProjectieRichting = Vlak.Normaal * mTrans;
                double dHoek = 0;
                if (Math.Abs(LokaleProjectieRichting.y) < DhGeRichting.HoekTolerantie)
                    dHoek = Math.PI/2.0;
                else
                    dHoek = Math.Atan2(-MinRadius * LokaleProjectieRichting.x, MaxRadius * LokaleProjectieRichting.y);
                DhGePunt Handel      = BerekenPuntOpT(dHoek);
                DhGePunt Handel2     = BerekenPuntOpT(dHoek + Math.PI);
                DhGePunten BuitenPunten = new DhGePunten();
                // Each candidate and its opposite point are kept only if they lie on the arc and
                // are not already an end point.
                if (PuntOp(Handel) && !Handel.Equals(BeginPunt) && !Handel.Equals(EindPunt))
                    BuitenPunten.Add(Handel);
                if (PuntOp(Handel2) && !Handel2.Equals(BeginPunt) && !Handel2.Equals(EindPunt))
                    BuitenPunten.Add(Handel2);
                // The two turning points are ordered by arc length from the begin point, so the
                // pieces follow the arc's order.
                if (BuitenPunten.Count == 2)
                    if (Lengte(Handel) > Lengte(Handel2))
                        BuitenPunten.Reverse();
                // The chain begin, turning points, end is projected and joined by lines; where the
                // arc reverses on the line, consecutive pieces overlap.
                BuitenPunten.Insert(0, BeginPunt);
                BuitenPunten.Add(EindPunt);
                BuitenPunten = Vlak.Projecteer(BuitenPunten);
                for (int i = 0; i < BuitenPunten.Count - 1; i++)
                {
                    Projectie.AddLijn(BuitenPunten[i], BuitenPunten[i+1], IsZichtbaar);
                }
            }
            else
            {
                // Five points are enough because a parallel projection maps an ellipse to an
                // ellipse or circle, and five points determine a conic.
                DhGePunten Punten   = Geef5Punten();
                Punten              = Vlak.Projecteer(Punten);
                DhGeEllipsSegment  Ellipsen = new DhGeEllipsSegment(Punten, IsZichtbaar);
                DhGeBoogSegment  Cirkel    = Ellipsen.MaakCirkel();
                if (Cirkel == null)
                    Projectie.Add(Ellipsen);
                else
                    Projectie.Add(Cirkel);
            }
            return Projectie;
        }

        /// <summary>
        /// Same three cases for a projection along Richting. The line case applies when Richting
        /// lies in the ellipse plane, and any point the plane cannot project, returned as null,
        /// leaves the result empty.
        /// </summary>
        public override DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
        {
            DhGePolylijn Projectie = new DhGePolylijn();
            if (DhGeRichting.IsParallel(Normaal, Vlak.Normaal))
            {
                DhGePunt      Begin  = Vlak.Projecteer(BeginPunt, Richting);
                DhGePunt      Tussen = Vlak.Projecteer(TussenPunt, Richting);
                DhGePunt      As     = Vlak.Projecteer(AsPunt, Richting);
                DhGePunt      Eind   = Vlak.Projecteer(EindPunt, Richting);
                if (Begin == null || Tussen == null || As == null || Eind == null)
                    return Projectie; // Wordt niet gezien of bijna niet gezien, niet proberen te plot
                DhGeEllipsSegment  Boog   = new DhGeEllipsSegment(Begin, Tussen, As, Eind, IsZichtbaar);
                Projectie.Add(Boog);
            }
            else if (DhGeRichting.IsLoodrecht(Normaal, Richting))
            { // De ellips wordt op een lijn geprojecteerd; bepaal de uiterste punten
                if (mTrans == null)
                    mTrans = BerekenTrans();
                if (mTransInv == null)
                    mTransInv = BerekenTransInv();
                DhGeRichting LokaleProjectieRichting = Richting * mTrans;
                double dHoek = 0;
                if (Math.Abs(LokaleProjectieRichting.y) < DhGeRichting.HoekTolerantie)
                    dHoek = Math.PI/2.0;
                else
                    dHoek = Math.Atan2(-MinRadius * LokaleProjectieRichting.x, MaxRadius * LokaleProjectieRichting.y);
                DhGePunt Handel      = BerekenPuntOpT(dHoek);
                DhGePunt Handel2     = BerekenPuntOpT(dHoek + Math.PI);
                DhGePunten BuitenPunten = new DhGePunten();
                if (PuntOp(Handel) && !Handel.Equals(BeginPunt) && !Handel.Equals(EindPunt))
                    BuitenPunten.Add(Handel);
                if (PuntOp(Handel2) && !Handel2.Equals(BeginPunt) && !Handel2.Equals(EindPunt))
                    BuitenPunten.Add(Handel2);
                if (BuitenPunten.Count == 2)
                    if (Lengte(Handel) > Lengte(Handel2))
                        BuitenPunten.Reverse();
                BuitenPunten.Insert(0, BeginPunt);
                BuitenPunten.Add(EindPunt);
                BuitenPunten = Vlak.Projecteer(BuitenPunten, Richting);
                for (int i = 0; i < BuitenPunten.Count - 1; i++)
                {
                    Projectie.AddLijn(BuitenPunten[i], BuitenPunten[i+1], IsZichtbaar);
                }
            }
            else
            {
                DhGePunten Punten   = Geef5Punten();
                Punten              = Vlak.Projecteer(Punten, Richting);
                // An empty point list means the projection failed; nothing is added then.
                if (Punten.Count > 0)
                {
                    DhGeEllipsSegment  Ellipsen = new DhGeEllipsSegment(Punten, IsZichtbaar);
                    DhGeBoogSegment  Cirkel    = Ellipsen.MaakCirkel();
                    if (Cirkel == null)
                        Projectie.Add(Ellipsen);
                    else
                        Projectie.Add(Cirkel);
                }
            }
            return Projectie;
        }

        /// <summary>
        /// Applies a transformation by mapping begin, mid and end points and re-deriving the axis
        /// point: the images of the centre and of the long and short semi-axis ends give the new
        /// ratio and direction. Everything derived is cleared afterwards and rebuilt from the new
        /// points.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            DhGeRichting LangeAsRichting = new DhGeRichting(BeginPunt, AsPunt);
            LangeAsRichting.Normaliseer();
            DhGePunt MiddelPunt1 = Trans * MiddelPunt;
            DhGePunt Maximum     = MiddelPunt + (DhGePunt)(MaxRadius * LangeAsRichting);
            DhGePunt Maximum2    = Trans * Maximum;
            // Short-axis direction: the normalised plane normal crossed with the long axis.
            DhGeRichting KorteAsRichting = Normaal;
            KorteAsRichting.Normaliseer();
            KorteAsRichting = (KorteAsRichting).UitProduct(LangeAsRichting);
            DhGePunt Minimum     = MiddelPunt + (DhGePunt)(MinRadius * KorteAsRichting);
            DhGePunt Minimum2    = Trans * Minimum;
            DhGeRichting Ellips = new DhGeRichting(MiddelPunt1, Maximum2);
            // If the transformation stretched the short axis past the long one, the ratio is
            // inverted and the image of the short-axis end gives the long-axis direction. Example:
            // image distances 3 and 6 give r = 0.5, inverted to 2, and an axis offset of 100.
            double r = MiddelPunt1.Afstand(Maximum2)/MiddelPunt1.Afstand(Minimum2);
            if (r < 1.0)
            {
                r = 1/r;
                Ellips = new DhGeRichting(MiddelPunt1, Minimum2);
            }
            Ellips.Normaliseer();
            double MaxLengte     = (r-1.0) * 100.0;
            // The mid point is read, and computed if needed, before the begin and end fields are
            // overwritten, since computing it uses the old points and angles.
            mTussenPunt          = Trans * TussenPunt;
            mBeginPunt           = Trans * BeginPunt;
            mEindPunt            = Trans * EindPunt;
            mAsPunt              = mBeginPunt + (DhGePunt)(MaxLengte * Ellips);
            mMiddelPunt          = null;
            mMaxRadius           = mOnbekend;
            mMinRadius           = mOnbekend;
            mLangeAsRichting     = Ellips;
            mBeginHoek           = mOnbekend;
            mEindHoek            = mOnbekend;
            mNormaal             = null;
            mTrans               = null;
            mTransInv            = null;
        }

        /// <summary>
        /// Intersections of the full ellipse with the infinite line through the segment; results
        /// are not limited to the arc or the segment. In the local frame the line lies in the
        /// ellipse plane, crosses it, or runs parallel beside it, the last case giving no points.
        /// </summary>
        public override DhGePunten SnijOneindig(DhGeLijnSegment Segment)
        {
            double Resolutie = DhGePunt.PuntTolerantie;
            DhGePunten  Rechtdoor   = new DhGePunten();
            if (mTrans == null)
                mTrans = BerekenTrans();
            DhGePunt SegBegin = mTrans * Segment.BeginPunt;
            DhGePunt SegEnd   = mTrans * Segment.EindPunt;
            DhGeRichting RichtingsVector = new DhGeRichting(SegBegin, SegEnd);
            if (Math.Abs(SegBegin.z) < Resolutie && Math.Abs(SegEnd.z) < Resolutie)
            { // Lijn ligt in het vlak van de ellips: vul SegBegin + t*RichtingsVector in
              // in de ellipsvergelijking en los de tweedegraadsvergelijking in t op
            double P = MinRadius*MinRadius*RichtingsVector.x*RichtingsVector.x +
                        MaxRadius*MaxRadius*RichtingsVector.y*RichtingsVector.y;
            double Q = 2 * (MinRadius*MinRadius*RichtingsVector.x*SegBegin.x +
                        MaxRadius*MaxRadius*RichtingsVector.y*SegBegin.y);
            double R = MinRadius*MinRadius*SegBegin.x*SegBegin.x +
                        MaxRadius*MaxRadius*SegBegin.y*SegBegin.y -
                        MinRadius*MinRadius*MaxRadius*MaxRadius;
            double FirstAlfa = 0, SecondAlfa = 0;
            // LosGraad2Op throws when P is below the angle tolerance, for example when the
            // segment's end points coincide. Example: radii 2 and 1, line from (−5, 0) to (5, 0):
            // P = 100, Q = −100, R = 21, roots 0.7 and 0.3, giving (2, 0) and (−2, 0).
            int Oplossingen = LosGraad2Op(P, Q, R, out FirstAlfa, out SecondAlfa);
            if (Oplossingen <= 0)
                return Rechtdoor;
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            if (Oplossingen >= 1)
            {
                DhGePunt Doorgangspunt = SegBegin + (DhGePunt)(FirstAlfa * RichtingsVector);
                Rechtdoor.Add(mTransInv * Doorgangspunt);
            }
            if (Oplossingen >= 2)
            {
                DhGePunt Doorgangspunt = SegBegin + (DhGePunt)(SecondAlfa * RichtingsVector);
                Rechtdoor.Add(mTransInv * Doorgangspunt);
            }
            }
            else if (Math.Abs(SegBegin.z - SegEnd.z) > Resolutie)
            { // Lijn snijdt het vlak van de ellips; controleer of het snijpunt op de ellips ligt
                // alpha is where z reaches zero along the segment parameter and may lie outside
                // 0..1, as the line is unbounded; the crossing counts only if it satisfies the
                // ellipse equation within the point tolerance.
                double alpha = SegBegin.z/(SegBegin.z - SegEnd.z); 
                DhGePunt Doorgangspunt = SegBegin + (DhGePunt)(alpha*RichtingsVector);
                double x = Doorgangspunt.x;
                double y = Doorgangspunt.y;
                double Eenheid = x*x/(MaxRadius * MaxRadius) + y*y/(MinRadius * MinRadius);
                if (Math.Abs(1.0 - Eenheid) < Resolutie)
                {
                    if (mTransInv == null)
                        mTransInv = BerekenTransInv();
                    Rechtdoor.Add(mTransInv * Doorgangspunt);
                }
            }
            return Rechtdoor;
        }

        /// <summary>
        /// Intersections of the full ellipse with the full circle of a circular arc; a
        /// circle-shaped ellipse hands the work to the circle code. In a shared plane the work is
        /// done around the circle's centre; in different planes the line where the planes meet is
        /// intersected with the ellipse and points at the circle's radius are kept.
        /// </summary>
        public override DhGePunten SnijOneindig(DhGeBoogSegment Segment)
        {
            if (IsCirkel())
                return MaakCirkel().SnijOneindig(Segment);
            DhGePunten  Doorgangspunten = new DhGePunten();
            DhGeBasisVlakPlat VanBasisVlak = this.GeefBasisVlak();
            DhGeBasisVlakPlat TotBasisVlak = Segment.GeefBasisVlak();
            if (VanBasisVlak.Equals(TotBasisVlak))
            {
                if (mTrans == null)
                    mTrans = BerekenTrans();
                DhGePunt DirNaarCirkelMid = mTrans*Segment.MiddelPunt;
                // Quick rejection when the circle lies too far away to reach the ellipse.
                if (DirNaarCirkelMid.Afstand() > MaxRadius + Segment.Radius + DhGePunt.PuntTolerantie)
                    return Doorgangspunten; // De cirkel en de ellips liggen te ver van elkaar af 
                // NaarIgnorantiePunt is the ellipse centre seen from the circle centre, (u, v);
                // below, the ellipse is b²(x − u)² + a²(y − v)² = a²b² and the circle x² + y² =
                // R².
                DhGePunt NaarIgnorantiePunt = -DirNaarCirkelMid;
                // With u = 0, substituting x² = R² − y² leaves a quadratic in y; each root gives x
                // = ±√(R² − y²), or one point on the y axis when that is zero.
                if (Math.Abs(NaarIgnorantiePunt.x) < DhGePunt.PuntTolerantie)
                {
                    double P = MinRadius * MinRadius - MaxRadius * MaxRadius;
                    double Q = 2 * MaxRadius*MaxRadius*NaarIgnorantiePunt.y;
                    double R = MinRadius * MinRadius * MaxRadius * MaxRadius 
                               - MaxRadius * MaxRadius * NaarIgnorantiePunt.y*NaarIgnorantiePunt.y
                               - MinRadius * MinRadius * Segment.Radius * Segment.Radius;
                    double FirstAlfa = 0, SecondAlfa = 0;
                    int Oplossingen = LosGraad2Op(P, Q, R, out FirstAlfa, out SecondAlfa);
                    if (Oplossingen <= 0)
                        return Doorgangspunten; // De cirkel en de ellips snijden elkaar niet
                    if (mTransInv == null)
                        mTransInv = BerekenTransInv();
                    // Combining a shift by the circle centre's local position with the inverse
                    // local transformation carries points from circle-centred coordinates back to
                    // global ones.
                    DhGeTransformatie Trans = new DhGeTransformatie();
                    Trans.Verplaats(DirNaarCirkelMid);
                    Trans = Trans * mTransInv;
                    if (Oplossingen >= 1)
                    {
                        // tx is x²; a negative value means the root lies beyond the circle and
                        // gives no point.
                        double tx = Segment.Radius*Segment.Radius - FirstAlfa*FirstAlfa;
                        if (Math.Abs(tx) < DhGeRichting.HoekTolerantie)
                        {
                            DhGePunt Doorgangspunt = new DhGePunt(0, FirstAlfa, 0);
                            Doorgangspunten.Add(Trans * Doorgangspunt);
                        }
                        else if (tx > 0.0)
                        {
                            DhGePunt Doorgangspunt = new DhGePunt(Math.Sqrt(tx), FirstAlfa, 0);
                            Doorgangspunten.Add(Trans * Doorgangspunt); // 2 doorgepunten x en-x
                            Doorgangspunt.x = -Doorgangspunt.x;
                            Doorgangspunten.Add(Trans * Doorgangspunt);
                        }
                    }
                    if (Oplossingen >= 2)
                    {
                        double tx = Segment.Radius*Segment.Radius - SecondAlfa*SecondAlfa;
                        if (Math.Abs(tx) < DhGeRichting.HoekTolerantie)
                        {
                            DhGePunt Doorgangspunt = new DhGePunt(0, SecondAlfa, 0);
                            Doorgangspunten.Add(Trans * Doorgangspunt);
                        }
                        else if (tx > 0.0)
                        {
                            DhGePunt Doorgangspunt = new DhGePunt(Math.Sqrt(tx),
                                                                SecondAlfa, 0);
                            Doorgangspunten.Add(Trans * Doorgangspunt); // 2 doorgepunten x en-x
                            Doorgangspunt.x = -Doorgangspunt.x;
                            Doorgangspunten.Add(Trans * Doorgangspunt);
                        }
                    }
                }
                else
                {
                    // With u ≠ 0 the substitution is linear in x: x = P y² + RQ y + RT, with the
                    // factor 2b²u divided out; putting that into x² + y² = R² gives the quartic in
                    // y below, each real root giving one point.
                    double Q = 2 * MinRadius*MinRadius * NaarIgnorantiePunt.x;
                    double P = (MaxRadius*MaxRadius - MinRadius*MinRadius) / Q;
                    double RQ = -2.0 * MaxRadius * MaxRadius * NaarIgnorantiePunt.y / Q;
                    double RT = (Segment.Radius*Segment.Radius*MinRadius*MinRadius + 
                        NaarIgnorantiePunt.x*NaarIgnorantiePunt.x*MinRadius*MinRadius + 
                        NaarIgnorantiePunt.y*NaarIgnorantiePunt.y*MaxRadius*MaxRadius -
                        MinRadius*MinRadius*MaxRadius*MaxRadius) / Q;
                    double c4 = P * P;
                    double c3 = 2 * P * RQ;
                    double c2 = 2 * P * RT + RQ * RQ + 1;
                    double c1 = 2 * RQ * RT;
                    double c0 = RT * RT - Segment.Radius*Segment.Radius;

                    // LosGraad4Op throws when c4 = P² is below the angle tolerance, i.e. when the
                    // two radii are almost equal; an exact circle was handled at the start.
                    double[] LocalIntersections = LosGraad4Op(c4, c3, c2, c1, c0);
                    
                    if (LocalIntersections.Length == 0)
                        return Doorgangspunten; // De cirkel en de ellips snijden elkaar niet
                    if (mTransInv == null)
                        mTransInv = BerekenTransInv();
                    DhGeTransformatie Trans2 = new DhGeTransformatie();
                    Trans2.Verplaats(DirNaarCirkelMid);
                    Trans2 = Trans2 * mTransInv;
                    for (int i = 0; i < LocalIntersections.Length; i++)
                    {
                        DhGePunt Doorgangspunt = new DhGePunt(P * LocalIntersections[i] * LocalIntersections[i] + RQ * LocalIntersections[i] + RT,
                                                             LocalIntersections[i], 0);
                        Doorgangspunten.Add(Trans2 * Doorgangspunt);
                    }
                }
            }
            else
            { // Cirkel en ellips liggen niet in een vlak, maak nu een snijlijn 
              // tussen twee vlakken en ga deze lijn snijden.
                DhGeLijnSegment Richting = VanBasisVlak.SnijOneindig(TotBasisVlak);
                // Parallel planes have no common line and so no intersections.
                if (Richting == null)
                    return Doorgangspunten;
                // Of the points where the ellipse meets the common line, only those at the
                // circle's radius from its centre, within the point tolerance, are kept.
                DhGePunten ellipsDoorgangspunten = SnijOneindig(Richting);
                for (int i = 0; i < ellipsDoorgangspunten.Count; i++)
                {
                    double newAfstand = ellipsDoorgangspunten[i].Afstand(Segment.MiddelPunt);
                    double Resolutie = DhGePunt.PuntTolerantie;
                    if (Math.Abs(newAfstand - Segment.Radius) < Resolutie)
                        Doorgangspunten.Add(ellipsDoorgangspunten[i]);
                }
            }
            return Doorgangspunten;
        }

        /// <summary>
        /// Intersections of two full ellipses: in one plane through a scaling that turns this
        /// ellipse into a circle, in different planes through the line the two planes share.
        /// </summary>
        public override DhGePunten SnijOneindig(DhGeEllipsSegment Segment)
        {
            DhGePunten  Doorgangspunten = new DhGePunten();
            DhGeBasisVlakPlat VanBasisVlak = this.GeefBasisVlak();
            DhGeBasisVlakPlat TotBasisVlak = Segment.GeefBasisVlak();
            if (VanBasisVlak.Equals(TotBasisVlak))
            { // De ellipsen vallen in een vlak.
                // 1. Schaal alle lengtes in x richting dusdanig zodat het een cirkel wordt maar alle lengtes in y richting gelijk blijven
                // 2. Bepaal doorgangspunten cirkel
                // 3. Schaal de doorgangspunten terug naar hun ellips afmetingen
                // 1.
                if (mTrans == null)
                    mTrans = BerekenTrans();
                DhGeTransformatie  LocaleEllips = new DhGeTransformatie(mTrans);
                // Scaling local x by b/a makes the long semi-axis equal to the short one; radii 4
                // and 2 give a factor 0.5, shrinking the long semi-axis from 4 to 2.
                LocaleEllips.SchaalX(MinRadius / MaxRadius);
                DhGeEllipsSegment Ellips1 = new DhGeEllipsSegment(this);
                Ellips1.Transformeer(LocaleEllips);
                // The scaled copy must pass IsCirkel within the point tolerance; otherwise an
                // exception stops the computation.
                if (!Ellips1.IsCirkel())
                    throw new DhException("Ellips is een cirkel");
                DhGeBoogSegment Cirkel = Ellips1.MaakCirkel();
                // 2.
                DhGeEllipsSegment Ellips2 = (DhGeEllipsSegment)Segment.Copy();
                Ellips2.Transformeer(LocaleEllips);
                // Both ellipses went through the same mapping, so the intersections found here map
                // back to the true ones through its inverse.
                Doorgangspunten = Cirkel.SnijOneindig(Ellips2);
                // 3.
                if (Doorgangspunten.Count > 0)
                    LocaleEllips.Inverteer().Transformeer(Doorgangspunten);
            } // Ellipsen vallen niet in een vlak
            else
            {
                DhGeLijnSegment Richting = VanBasisVlak.SnijOneindig(TotBasisVlak);
                if (Richting == null)
                    return Doorgangspunten;
                DhGePunten OwnPoints = SnijOneindig(Richting);
                DhGePunten OtherPoints  = Segment.SnijOneindig(Richting);
                // Each ellipse is intersected with the common line, and the two point lists are
                // combined through the * operator of the point list.
                Doorgangspunten.AddRange(OwnPoints * OtherPoints);
            }
            return Doorgangspunten;
        }

        /// <summary>
        /// Intersects the ellipse with the line where the given plane meets the ellipse plane;
        /// parallel planes give an empty list.
        /// </summary>
        public override DhGePunten SnijOneindig(DhGeBasisVlakPlat BasisVlak)
        {
            DhGeLijnSegment Snijlijn = GeefBasisVlak().SnijOneindig(BasisVlak);
            if (Snijlijn == null)
                return new DhGePunten(); // geen Snijlijn
            return SnijOneindig(Snijlijn);
        }

        public override DhGePunten SnijOneindig(DhGeBasisVlakGekromd BasisVlak)
        {
            throw new DhException("Methode DhGeEllipsSegment.SnijOneindig nog niet geïmplementeerd");
        }

        /// <summary>
        /// Reverses the direction of travel: begin and end swap, and the axis point moves to keep
        /// the same offset vector from the new begin, so the shape is unchanged. Normal, angles and
        /// frame are cleared, since the normal is the cross product of the mid-to-end and
        /// mid-to-begin chords and swapping the ends flips its sign; centre and radii stay cached.
        /// </summary>
        public override void DraaiOm()
        {
            if (mTussenPunt == null) // Berekenen voordat begin- en eindpunt verwisseld worden
                mTussenPunt = BerekenTussenPunt();
            DhGePunt       Oudbegin  = BeginPunt;
            DhGeRichting OudrichtingBinA = new DhGeRichting(BeginPunt, AsPunt);
            mBeginPunt = EindPunt;
            mAsPunt    = mBeginPunt + (DhGePunt)OudrichtingBinA;
            mEindPunt  = Oudbegin;
            mBeginHoek = mOnbekend;
            mEindHoek  = mOnbekend;
            mNormaal   = null;
            mTrans     = null;
            mTransInv  = null;
        }

        /// <summary>
        /// Extrudes the arc by Extrusielengte into a surface: a curved base built from this arc,
        /// bounded by a rectangle whose width is the arc length and whose height is the extrusion
        /// length, closed back at the origin.
        /// </summary>
        public DhGeOppervlak MaakExtrusie(double Extrusielengte)
        {
            DhGeBasisVlakGekromd Ploegblad = new DhGeBasisVlakGekromd(this);
            double EllipsLengte = Lengte();
            double ExtrusieLengte = Extrusielengte;
            DhGePolygoon EllipsOppervlak = new DhGePolygoon();
            EllipsOppervlak.AddLijn(new DhGePunt(0,           0,              0), new DhGePunt(EllipsLengte, 0, 0));
            EllipsOppervlak.AddLijn(new DhGePunt(EllipsLengte, ExtrusieLengte, 0));
            EllipsOppervlak.AddLijn(new DhGePunt(0,            ExtrusieLengte, 0));
            EllipsOppervlak.AddLijn(new DhGePunt(0,            0,              0));
            return new DhGeOppervlak(Ploegblad, EllipsOppervlak);
        }

        /// <summary>
        /// Places a copy of this arc, using only its x and y, in the plane spanned by XRichting and
        /// the line direction crossed with it, starting at the line's begin point, and sweeps that
        /// profile along the line; the bounding rectangle is arc length by line length.
        /// </summary>
        public override DhGeOppervlak MaakExtrusie(DhGeLijnSegment Segment, DhGeRichting XRichting)
        {
            DhGeRichting LijnApartRichting = Segment.GeefStartRichting();
            LijnApartRichting.Normaliseer();
            DhGeRichting YRichting = LijnApartRichting.UitProduct(XRichting);
            DhGePunt    BeginEllips     = (DhGePunt)(BeginPunt.x*XRichting + BeginPunt.y*YRichting) + Segment.BeginPunt;
            DhGePunt    EindEllips      = (DhGePunt)(EindPunt.x*XRichting + EindPunt.y*YRichting) + Segment.BeginPunt;
            DhGePunt    TussenEllips    = (DhGePunt)(TussenPunt.x*XRichting + TussenPunt.y*YRichting) + Segment.BeginPunt;
            DhGePunt    AsEllips        = (DhGePunt)(AsPunt.x*XRichting + AsPunt.y*YRichting) + Segment.BeginPunt;
            DhGePolylijn  ProjectieLijn    = new DhGePolylijn((DhGeSegment)new DhGeEllipsSegment(BeginEllips, TussenEllips,AsEllips, EindEllips ));
            DhGeBasisVlakGekromd Ploegblad = new DhGeBasisVlakGekromd(ProjectieLijn, LijnApartRichting);
            double LijnEllipsLengte = Lengte();
            double LijnEigenLengte = Segment.Lengte();
            DhGePolygoon LijnPloegPolygoon = new DhGePolygoon();
            LijnPloegPolygoon.AddLijn(new DhGePunt(0,               0,              0), new DhGePunt(LijnEllipsLengte,0,0));
            LijnPloegPolygoon.AddLijn(new DhGePunt(LijnEllipsLengte, LijnEigenLengte, 0));
            LijnPloegPolygoon.AddLijn(new DhGePunt(0,                LijnEigenLengte, 0));
            LijnPloegPolygoon.AddLijn(new DhGePunt(0,                0,              0));
            return new DhGeOppervlak(Ploegblad, LijnPloegPolygoon);
        }

        public override DhGeOppervlak MaakExtrusie(DhGeBoogSegment Segment, DhGeRichting XRichting)
        {
            throw new DhException("Methode DhGeEllipsSegment.MaakExtrusie nog niet geïmplementeerd");
        }

        public override DhGeOppervlak MaakExtrusie(DhGeEllipsSegment Segment, DhGeRichting XRichting)
        {
            throw new DhException("Methode DhGeEllipsSegment.MaakExtrusie nog niet geïmplementeerd");
        }

        /// <summary>
        /// Plane of the ellipse with the centre as origin. The rest of the class reads local x as
        /// the long axis and local y as the short one, so the plane is built from those directions
        /// when known: the stored axis direction without a begin point, otherwise the
        /// begin-to-axis-point vector.
        /// </summary>
        public DhGeBasisVlakPlat GeefBasisVlak()
        {
            DhGeBasisVlakPlat ResultVlak = null;
            if (mBeginPunt == null)
            {
                if (mLangeAsRichting == null)
                {
                    ResultVlak = new DhGeBasisVlakPlat(Normaal, MiddelPunt);
                }
                else
                {
                    DhGeRichting RichtingKorteAs = Normaal.UitProduct(mLangeAsRichting);
                    ResultVlak = new DhGeBasisVlakPlat(mLangeAsRichting, RichtingKorteAs, MiddelPunt);
                }
            }
            else
            {
                DhGeRichting RichtingLangeAs = new DhGeRichting(BeginPunt, AsPunt);
                // For a circle the axis point coincides with the begin point and gives no
                // direction, so only normal and centre define the plane.
                if (RichtingLangeAs.Lengte2() < DhGeRichting.HoekTolerantie2)
                {
                    ResultVlak = new DhGeBasisVlakPlat(Normaal, MiddelPunt);
                }
                else
                {
                    DhGeRichting RichtingKorteAs = Normaal.UitProduct(RichtingLangeAs);
                    ResultVlak = new DhGeBasisVlakPlat(RichtingLangeAs, RichtingKorteAs, MiddelPunt);
                }
            }
            return ResultVlak;
        }

        /// <summary>
        /// Radii equal within the point tolerance count as a circle.
        /// </summary>
        public Boolean IsCirkel()
        {
            return (Math.Abs(MaxRadius - MinRadius) < DhGePunt.PuntTolerantie);
        }

        public DhGeBoogSegment MaakCirkel()
        { // Geeft de cirkelboog door begin-, tussen- en eindpunt als de ellips een cirkel is
            if (!IsCirkel())
                return null;
            DhGeBoogSegment Cirkel = new DhGeBoogSegment(BeginPunt, TussenPunt, EindPunt, IsZichtbaar);
            return Cirkel;
        }
        /// <summary>
        /// Changes one coordinate of a defining point in place. GeefBepalendePunten runs first so
        /// all four points exist before one is edited; indices are 0 begin, 1 mid, 2 axis, 3 end.
        /// Every derived value is then cleared and recomputed from the edited points.
        /// </summary>
        public override void ZetCoordinaat(int PuntIndex, int CoordinaatIndex, double Coordinaat)
        {
            GeefBepalendePunten();
            switch (PuntIndex)
            {
                case  0:
                    BeginPunt[CoordinaatIndex]  = Coordinaat;
                    break;
                case  1:
                    TussenPunt[CoordinaatIndex] = Coordinaat;
                    break;
                case  2:
                    AsPunt[CoordinaatIndex]     = Coordinaat;
                    break;
                case  3:
                    EindPunt[CoordinaatIndex]   = Coordinaat;
                    break;
                default:
                    throw new DhException("Een boogsegment van een ellips kent maar vier punten");
            }
            mMiddelPunt      = null;
            mMaxRadius       = mOnbekend;
            mMinRadius       = mOnbekend;
            mLangeAsRichting = null;
            mBeginHoek       = mOnbekend;
            mEindHoek        = mOnbekend;
            mNormaal         = null;
            mTrans           = null;
            mTransInv        = null;
        }
        #endregion

        #region Private methodes

        /// <summary>
        /// Point at polar angle θ: r = ab/√(b² cos² θ + a² sin² θ) along (cos θ, sin θ). Example: a
        /// = 2, b = 1 give (2, 0) at θ = 0 and (0, 1) at θ = π/2.
        /// </summary>
        private DhGePunt BerekenPuntOpHoek(Double Hoek)
        {
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            if (mMaxRadius == mOnbekend)
              mMaxRadius = BerekenMaxRadius();
            if (mMinRadius == mOnbekend)
              mMinRadius = BerekenMinRadius();
            double cx = Math.Cos(Hoek);
            double cy = Math.Sin(Hoek);
            double ms = Math.Sqrt(mMinRadius * mMinRadius*cx*cx + mMaxRadius * mMaxRadius*cy*cy);
            double MeestRandLokalePunt_x = mMinRadius * mMaxRadius*cx / ms;
            double MeestRandLokalePunt_y = mMinRadius * mMaxRadius*cy / ms;
            DhGePunt MeestRandLokalePunt = new DhGePunt(MeestRandLokalePunt_x, MeestRandLokalePunt_y ,0.0);
            return mTransInv*MeestRandLokalePunt;
        }

        /// <summary>
        /// Point at parameter t: (a cos t, b sin t); apart from the axis directions, t differs from
        /// the point's polar angle.
        /// </summary>
        private DhGePunt BerekenPuntOpT(Double T)
        {
            if (mTransInv == null)
                mTransInv = BerekenTransInv();
            if (mMaxRadius == mOnbekend)
                mMaxRadius = BerekenMaxRadius();
            if (mMinRadius == mOnbekend)
                mMinRadius = BerekenMinRadius();
            double MeestRandLokalePunt_x = mMaxRadius * Math.Cos(T);
            double MeestRandLokalePunt_y = mMinRadius * Math.Sin(T);
            DhGePunt MeestRandLokalePunt = new DhGePunt(MeestRandLokalePunt_x, MeestRandLokalePunt_y ,0.0);
            return mTransInv*MeestRandLokalePunt;
        }

        /// <summary>
        /// Needed when the arc was built from parameters, where the begin angle is known and the
        /// point is not.
        /// </summary>
        private DhGePunt BerekenBeginPunt()
        {
            return BerekenPuntOpHoek(mBeginHoek);
        }

        private DhGePunt BerekenEindPunt()
        {
            return BerekenPuntOpHoek(mEindHoek);
        }

        /// <summary>
        /// Mid point at the average polar angle. The stored end angle is first brought to within
        /// one turn above the begin angle. Example: begin 3π/2 and end π/2 become end 5π/2, so the
        /// mid angle is 2π, the long-axis end on the positive x side.
        /// </summary>
        private DhGePunt BerekenTussenPunt()
        {
            if (mBeginHoek == mOnbekend)
                mBeginHoek = BerekenBeginHoek();
            if (mEindHoek == mOnbekend)
                mEindHoek = BerekenEindHoek();
            if (mEindHoek < mBeginHoek)
                mEindHoek += 2 * Math.PI;
            if (mEindHoek - mBeginHoek > 2 * Math.PI + DhGeRichting.HoekTolerantie)
                mEindHoek -= 2 * Math.PI;
            Double HoekHalf  = (mBeginHoek + mEindHoek)/2.0;
            return BerekenPuntOpHoek(HoekHalf);
        }

        /// <summary>
        /// From the parametric values: (a/b − 1) × 100 along the normalised long axis from the
        /// begin point.
        /// </summary>
        private DhGePunt BerekenAsPunt()
        {
            if (mBeginPunt == null)
                mBeginPunt = BerekenBeginPunt();
            DhGeRichting LoodrechtOpTegenwijzer = (DhGeRichting) mLangeAsRichting.Copy();
            LoodrechtOpTegenwijzer.Normaliseer();
            double HoogteMaxStraal = (mMaxRadius/mMinRadius - 1.0) * 100.0;
            return mBeginPunt + (DhGePunt)(HoogteMaxStraal * LoodrechtOpTegenwijzer);
        }

        /// <summary>
        /// Finds centre and radii from the four points. In the plane's frame the points are rotated
        /// so the long axis lies along x, and x is scaled by 1/ratio, which turns the ellipse into
        /// a circle of the short radius; the circle through the three transformed points gives that
        /// radius and, mapped back, the centre. Example: an axis offset of 50 gives ratio 1.5, so a
        /// fitted circle of radius 2 yields radii 2 and 3.
        /// </summary>
        private DhGePunt BerekenMiddelPunt()
        {
            if (mNormaal == null)
                mNormaal = BerekenNormaal();
            // The plane goes through the origin because only its orientation matters for the
            // rotation and scaling built on it.
            DhGeBasisVlakPlat   BasisVlak = new DhGeBasisVlakPlat(mNormaal, new DhGePunt(0,0,0));
            DhGeTransformatie  Trans     = BasisVlak.NaarLokaal;
            DhGeRichting        LoodrechtOpTegenwijzer  = new DhGeRichting(mBeginPunt, mAsPunt);
            // Side effect: the long-axis direction is cached as the raw, unnormalised vector.
            mLangeAsRichting = LoodrechtOpTegenwijzer;
            // A zero vector means ratio 1: the three points already lie on a circle, whose centre
            // and radius are used directly.
            if (LoodrechtOpTegenwijzer.Lengte2() < DhGeRichting.HoekTolerantie2)
            {
                DhGeBoogSegment  Boog    = new DhGeBoogSegment(mBeginPunt, mTussenPunt, mEindPunt);
                mMinRadius = Boog.Radius;
                mMaxRadius = Boog.Radius;
                return Boog.MiddelPunt;
            }
            double RadiusVerhouding  = LoodrechtOpTegenwijzer.Lengte()/100.0 + 1.0;
            double Hoek     = (Trans * LoodrechtOpTegenwijzer).HoekX();
            Trans.RoteerZ(-Hoek);
            Trans.SchaalX(1/RadiusVerhouding);
            DhGeBoogSegment  Boog2   = new DhGeBoogSegment(Trans * mBeginPunt, Trans * mTussenPunt, Trans * mEindPunt);
            DhGePunt        BoogMid = Boog2.MiddelPunt;
            mMinRadius              = Boog2.Radius;
            mMaxRadius              = Boog2.Radius * RadiusVerhouding;
            return Trans.Inverteer() * BoogMid;
        }

        /// <summary>
        /// Radii come only as a by-product of BerekenMiddelPunt, so this works only while the
        /// centre is still unknown; with a known centre and an unknown radius it throws.
        /// </summary>
        private double BerekenMaxRadius()
        {
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            else
                throw new DhException("Kan maximale radius van ellips niet berekenen");
            return mMaxRadius;
        }

        /// <summary>
        /// Follows the same rule as BerekenMaxRadius.
        /// </summary>
        private double BerekenMinRadius()
        {
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            else
                throw new DhException("Kan minimale radius van ellips niet berekenen");
            return mMinRadius;
        }

        /// <summary>
        /// The centre is made known first because GeefBasisVlak uses it as the frame's origin.
        /// </summary>
        private DhGeTransformatie BerekenTrans()
        {
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            return this.GeefBasisVlak().NaarLokaal;
        }

        private DhGeTransformatie BerekenTransInv()
        {
            if (mTrans == null)
                mTrans = BerekenTrans();
            return mTrans.Inverteer();
        }

        /// <summary>
        /// Raw begin-to-axis-point vector; its length carries the axis ratio, so callers normalise
        /// it when they need a unit direction.
        /// </summary>
        private DhGeRichting BerekenLangeAsRichting()
        {
            return new DhGeRichting(mBeginPunt, mAsPunt);
        }

        /// <summary>
        /// Polar angle of the begin point seen from the centre in the local frame, measured from
        /// the local x axis by HoekX.
        /// </summary>
        private double BerekenBeginHoek()
        {
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            if (mTrans == null)
                mTrans = BerekenTrans();
            DhGePunt TransBeginPunt = mTrans*mBeginPunt;
            DhGeRichting LokaleColo = new DhGeRichting(mTrans*mMiddelPunt, TransBeginPunt);
            return LokaleColo.HoekX();
        }

        private double BerekenEindHoek()
        {
            if (mMiddelPunt == null)
                mMiddelPunt = BerekenMiddelPunt();
            if (mTrans == null)
                mTrans = BerekenTrans();
            DhGePunt TransEindPunt = mTrans*mEindPunt;
            DhGeRichting LokaleColo = new DhGeRichting(mTrans*mMiddelPunt, TransEindPunt);
            return LokaleColo.HoekX();
        }

        /// <summary>
        /// Cross product of the chords from the mid point to the end and to the begin point; it is
        /// not normalised and is zero when the three points are collinear.
        /// </summary>
        private DhGeRichting BerekenNormaal()
        {
            DhGeRichting Belly1Norm = new DhGeRichting(mTussenPunt, mEindPunt);
            DhGeRichting Belly2Norm = new DhGeRichting(mTussenPunt, mBeginPunt);
            return Belly1Norm.UitProduct(Belly2Norm);
        }

        // A x^2 + B x + C = 0
        private int LosGraad2Op(double A, double B, double C, 
                                out double FirstAlfa, out double SecondAlfa)
        {
            // Returns the number of distinct real roots: 0 when the discriminant is below minus
            // the tolerance, 1 (a double root) when within it, else 2, the + root first. A leading
            // coefficient below the tolerance is refused rather than treated as linear. Example:
            // 100t² − 100t + 21 has discriminant 1600 and roots 0.7 and 0.3.
            FirstAlfa = 0;
            SecondAlfa = 0;
            double Resolutie = DhGeRichting.HoekTolerantie;
            if (Math.Abs(A) < Resolutie)
                throw new DhException("Tweedegraadsfunctie is niet kwadratisch");
            double D = B * B - 4 * A * C;
            if (D < -Resolutie)
                return 0;
            if (D < Resolutie)
            {
                FirstAlfa = -B / (2 * A);
                return 1;
            }
            else
            {
                FirstAlfa = (-B + Math.Sqrt(D)) / (2 * A);
                SecondAlfa = (-B - Math.Sqrt(D)) / (2 * A);
                return 2;
            }
        }

        // Oplossingen graad 4; reële oplossingen
        // A x^4 + B x^3 + C x^2 + D x + E
        private double[] LosGraad4Op(double A, double B, double C, double D, double E)
        {
            // Divides by A to hand a monic quartic to DHEQuartic, then copies exactly as many
            // roots as it reports, so an empty array means no real root.
            if (Math.Abs(A) < DhGeRichting.HoekTolerantie)
                throw new DhException("Vierdegraadsfunctie is niet vierdegraads");
            double[] Rts      = new double[4];
            double[] ProbFout = new double[4];
            double[] Antwoord;
            int Aantal       = DHEQuartic(B/A, C/A, D/A, E/A, Rts, ProbFout);
            Antwoord         = new double[Aantal];
            for (int i = 0; i < Aantal; i++)
            {
                Antwoord[i] = Rts[i];
            }
            return Antwoord;
        }


        private int DHEQuartic(double a, double b, double c, double d,
                           double[] rts, double[] rterr)
        { // Bepaalt de reele wortels van x**4 + a*x**3 + b*x**2 + c*x + d in rts
          // en een afschatting van de rekenfout in rterr; geeft het aantal wortels
            int NumberOfAttempts = 0;
            double ltMax, ltMin;
            int i, iOnder;
            double[]  zr1 = new double[4];
            double ldResolutie;
            double ldZero1 = 0;
            ldResolutie = (double)DhGeRichting.HoekTolerantie;
            // ltMax becomes |a| + |c| and ltMin |b| + |d|, the two sums compared in the test
            // below.
            if (a < ldZero1)
                ltMax = -a;
            else
                ltMax = a;
            if (c < ldZero1)
                ltMax = ltMax - c;
            else
                ltMax = ltMax + c;
            if (b < ldZero1)
                ltMin = -b;
            else
                ltMin = b;
            if (d < ldZero1)
                ltMin = ltMin - d;
            else
                ltMin = ltMin + d;
            if (ltMax < ltMin * ldResolutie)
            { // a en c verwaarloosbaar: los x**4 + b*x**2 + d op als kwadratisch in x**2
                iOnder = DHEQudrtc(b, d, zr1, b * b - 4.0 * d);
                NumberOfAttempts = 0;
                // Each positive root z of the quadratic in x² gives the pair ±√z; zero or negative
                // z give no roots here.
                for (i=0; i < iOnder; i++)
                {
                    if (zr1[i] > 0)
                    {
                        rts[NumberOfAttempts] = (double)Math.Sqrt(zr1[i]); 
                        rts[NumberOfAttempts+1] = -rts[NumberOfAttempts]; 
                        NumberOfAttempts++;
                        NumberOfAttempts++;
                    }
                }
            }
            else
            {
                // The signs of a, b, c and d are packed into a four-bit index, a as highest bit,
                // set when negative: a < 0 and c < 0 give 8 + 2 = 10. Patterns 1, 2, 5, 8 and 11
                // go to the Neumark factorisation, all others to Ferrari.
                if (a < 0)
                    iOnder = 1;
                else
                    iOnder = 0;
                if (b < 0)
                    iOnder = iOnder + iOnder + 1;
                else
                    iOnder = iOnder + iOnder;
                if (c < 0)
                    iOnder = iOnder + iOnder + 1;
                else
                    iOnder = iOnder + iOnder;
                if (d < 0)
                    iOnder = iOnder + iOnder + 1;
                else
                    iOnder = iOnder + iOnder;
                switch (iOnder)
                {
                    case 0:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 1:
                        NumberOfAttempts = DHENeumark(a, b, c, d, rts);
                        break;
                    case 2:
                        NumberOfAttempts = DHENeumark(a, b, c, d, rts);
                        break;
                    case 3:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 4:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 5:
                        NumberOfAttempts = DHENeumark(a, b, c, d, rts);
                        break;
                    case 6:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 7:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 8:
                        NumberOfAttempts = DHENeumark(a, b, c, d, rts);
                        break;
                    case 9:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 10:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 11:
                        NumberOfAttempts = DHENeumark(a, b, c, d, rts);
                        break;
                    case 12:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 13:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 14:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                    case 15:
                        NumberOfAttempts = DHEFerrari(a, b, c, d, rts);
                        break;
                }
            }
            // Error estimates are filled for the roots found, whichever method produced them.
            DHEErrors(a, b, c, d, rts, rterr, NumberOfAttempts);
            return NumberOfAttempts;
        }

        // Reele wortels van x**2 + b*x + c met discriminant dis
        private int DHEQudrtc(double b, double c, double[] rts, double dis)
        {
            int NumberOfAttempts;
            double s;
            double Zero2 = 0;
            // With a non-negative discriminant two roots are reported, a double root twice. The
            // root of larger magnitude is computed first, with the sign that adds instead of
            // cancelling; the other comes from the product c of the roots, or from their sum −b
            // when the first is zero. Example: x² + 10⁸ x + 1 gives about −10⁸ and then 1/−10⁸ =
            // −10⁻⁸ without cancellation.
            if (dis >= Zero2)
            {
                NumberOfAttempts = 2;
                s = Math.Sqrt(dis);
                if (b > Zero2)
                    rts[0] = (-b - s) * 0.5;
                else
                    rts[0] = (-b + s) * 0.5;
                if (rts[0] == Zero2)
                    rts[1] = -b;
                else
                    rts[1] = c / rts[0];
            }
            else
            {
                // No real roots; zeros are written so callers copying both slots read defined
                // values.
                NumberOfAttempts = 0;
                rts[0] = Zero2;
                rts[1] = Zero2;
            }
            return (NumberOfAttempts);
        }

        // Wortels van x**4 + a*x**3 + b*x**2 + c*x + d volgens Ferrari
        private int DHEFerrari(double a, double b, double c, double d, double[] rts)
        {
            int l1, l2, l3;
            double a2, p, p1, q, q1, q2, r, r1;
            double[] w1 = new double[4], w2 = new double[4];
            double faoonder2, fbkwadr, fiqmr, rtkwadr;
            double Zero2 = 0;
            // The resolvent cubic y³ + b y² + (ac − 4d) y + (a² − 4b)d + c² gives p; the quartic
            // is then split into x² + r1 x + q2 and x² + r x + q with r + r1 = a, r·r1 = b + p, q
            // + q2 = −p and q·q2 = d.
            a2 = a * a;
            p1 = b;
            q1 = a * c - 4.0 * d;
            r = (a2 - 4.0 * b) * d + c * c;
            p = DHECubic(p1, q1, r);
            fbkwadr = 0.25 * a2 - b - p;
            // A negative square-root argument means no real split from this root, and no roots are
            // reported at all.
            if (fbkwadr < Zero2)
                return 0;
            rtkwadr = 0.25 * p * p - d;
            if (rtkwadr < Zero2)
                return 0;
            // fiqmr·rtkwadr must equal faoonder2 = −(ap/4 + c/2) for the x coefficient to match;
            // depending on signs one square root is taken directly and the other obtained by
            // division, or the sign of rtkwadr is taken from faoonder2.
            faoonder2 = -(0.25 * a * p + 0.5 * c);
            if (((a > Zero2) && (p > Zero2) && (c > Zero2)) ||
                ((a > Zero2) && (p < Zero2) && (c < Zero2)) ||
                ((a < Zero2) && (p > Zero2) && (c < Zero2)) ||
                ((a < Zero2) && (p < Zero2) && (c > Zero2)) ||
                (a == Zero2) || (p == Zero2) || (c == Zero2))
            {
                if ((b < Zero2) && (p < Zero2) && (fbkwadr > Zero2))
                {
                    fiqmr = Math.Sqrt(fbkwadr);
                    rtkwadr = faoonder2 / fiqmr;
                }
                else if ((d < Zero2) && (rtkwadr > Zero2))
                {
                    rtkwadr = Math.Sqrt(rtkwadr);
                    fiqmr = faoonder2 / rtkwadr;
                }
                else
                {
                    fiqmr = Math.Sqrt(fbkwadr);
                    rtkwadr = Math.Sqrt(rtkwadr);
                    if (faoonder2 < Zero2)
                        rtkwadr = -rtkwadr;
                }
            }
            else
            {
                fiqmr = Math.Sqrt(fbkwadr);
                rtkwadr = Math.Sqrt(rtkwadr);
                if (faoonder2 < Zero2)
                    rtkwadr = -rtkwadr;
            }
            Double aHalf = a * 0.5;
            r = aHalf - fiqmr;
            r1 = aHalf + fiqmr;
            // When b and p share a sign, b + p has no cancellation, and whichever of r, r1 is
            // formed by subtraction is recomputed as (b + p) divided by the other.
            if (((b > Zero2) && (p > Zero2)) || ((b < Zero2) && (p < Zero2)))
            {
                if ((a > Zero2) && (fiqmr != Zero2))
                    r = (b + p) / r1;
                else
                {
                    if (fiqmr != Zero2)
                        r1 = (b + p) / r;
                }
            }
            if ((p == Zero2) && (rtkwadr == Zero2))
            {
                q = Zero2;
                q2 = Zero2;
            }
            else
            {
                // Likewise q or q2, whichever would come from subtracting close values, is
                // recomputed as d divided by the other.
                if (((rtkwadr > Zero2) && (p < Zero2)) || ((rtkwadr < Zero2) && (p > Zero2)))
                {
                    q2 = -0.5 * p + rtkwadr;
                    q = d / q2;
                }
                else
                {
                    q = -0.5 * p - rtkwadr;
                    q2 = d / q;
                }
            }
            l1 = DHEQudrtc(r1, q2, w1, r1 * r1 - 4.0 * q2);
            l2 = DHEQudrtc(r, q, w2, r * r - 4.0 * q);
            l3 = l1 + l2;
            // Roots of the first factor go to slots 0 and 1, those of the second right after the
            // first factor's count, so the real roots end up packed at the front; when the first
            // factor has none, the second overwrites its zeros.
            rts[0] = w1[0];
            rts[1] = w1[1];
            rts[l1] = w2[0];
            rts[l1 + 1] = w2[1];
            return l3;
        }

        // Wortels van x**4 + a*x**3 + b*x**2 + c*x + d volgens Neumark: splitsing in
        // (x**2 + g2*x + h2) * (x**2 + g1*x + h1) met behulp van de kubieke resolvente
        private int DHENeumark(double a, double b, double c, double d, double[] rts)
        {
            int n1, n2;
            double[] w1 = new double[4], w2 = new double[4];
            double Zero2 = 0;
            double aKwadr = a * a;
            // Resolvent cubic y³ − 2b y² + (b² + ac − 4d) y + (c − ab)c + a²d; with its root y the
            // factors satisfy g1 + g2 = a, g1·g2 = y, h1 + h2 = b − y and h1·h2 = d.
            double p = -b * 2.0;
            double q = b * b + a * c - 4.0 * d;
            double r = (c - a * b) * c + aKwadr * d;
            double y = DHECubic(p, q, r);
            double bMinY = b - y;
            double y4 = y * 4.0;
            double d4 = d * 4.0;
            double bMinYKwadr = bMinY * bMinY;
            double gDisc = aKwadr - y4;
            double hDisc = bMinYKwadr - d4;
            // Both factor discriminants must be non-negative for a real split; otherwise no roots
            // are reported.
            if (gDisc < Zero2 || hDisc < Zero2)
                return 0;
            double aHalf = a * 0.5;
            double hHalf = bMinY * 0.5;
            double gFactor = aKwadr + y4;
            double hFactor = hDisc;
            if (d > Zero2)
                hFactor = bMinYKwadr + d4;
            double gDelta, hDelta;
            // One of g and h comes from its square root and the other from the x coefficient,
            // since gDelta·hDelta = (a·hHalf − c)/2; the comparison of the conditioning factors,
            // together with y < 0, picks which.
            if (y < Zero2 || hFactor * gDisc > gFactor * hDisc)
            {
                double g = Math.Sqrt(gDisc);
                gDelta = g * 0.5;
                if (g != Zero2)
                    hDelta = (a * hHalf - c) / g;
                else
                    hDelta = Zero2;
            }
            else
            {
                double h = Math.Sqrt(hDisc);
                hDelta = h * 0.5;
                if (h != Zero2)
                    gDelta = (a * hHalf - c) / h;
                else
                    gDelta = Zero2;
            }
            double h1 = hHalf - hDelta;
            double h2 = hHalf + hDelta;
            double hMax = h2;
            if (hMax < Zero2)
                hMax = -hMax;
            if (hMax < h1)
                hMax = h1;
            if (hMax < -h1)
                hMax = -h1;
            // When hHalf and hDelta would cancel, the h formed by subtraction is recomputed as d
            // divided by the other; the clamps to ±hMax keep a tiny divisor from inflating it.
            if (hHalf > Zero2 && hDelta > Zero2)
                h1 = d / h2;
            if (hHalf < Zero2 && hDelta < Zero2)
                h1 = d / h2;
            if (hHalf > Zero2 && hDelta < Zero2)
                h2 = d / h1;
            if (hHalf < Zero2 && hDelta > Zero2)
                h2 = d / h1;
            if (h1 > hMax)
                h1 = hMax;
            if (h1 < -hMax)
                h1 = -hMax;
            if (h2 > hMax)
                h2 = hMax;
            if (h2 < -hMax)
                h2 = -hMax;
            double g1 = aHalf - gDelta;
            double g2 = aHalf + gDelta;
            double gMax = g2;
            if (gMax < Zero2)
                gMax = -gMax;
            if (gMax < g1)
                gMax = g1;
            if (gMax < -g1)
                gMax = -g1;
            // The same correction for g, using g1·g2 = y.
            if (aHalf > Zero2 && gDelta > Zero2)
                g1 = y / g2;
            if (aHalf < Zero2 && gDelta < Zero2)
                g1 = y / g2;
            if (aHalf > Zero2 && gDelta < Zero2)
                g2 = y / g1;
            if (aHalf < Zero2 && gDelta > Zero2)
                g2 = y / g1;
            if (g1 > gMax)
                g1 = gMax;
            if (g1 < -gMax)
                g1 = -gMax;
            if (g2 > gMax)
                g2 = gMax;
            if (g2 < -gMax)
                g2 = -gMax;
            // Results are packed as in DHEFerrari.
            n1 = DHEQudrtc(g2, h2, w1, g2 * g2 - 4.0 * h2);
            n2 = DHEQudrtc(g1, h1, w2, g1 * g1 - 4.0 * h1);
            rts[0] = w1[0];
            rts[1] = w1[1];
            rts[n1] = w2[0];
            rts[n1 + 1] = w2[1];
            return n1 + n2;
        }

        private void DHEErrors(double a, double b, double c, double d, double[] rts,
                            double[] rterr, int nrts)
        { // Schat de fout in de gevonden wortels van de vierdegraadsvergelijking
            if (nrts > 0)
            {
                for (int i = 0; i < nrts; i++)
                {
                    double deriv, pos;
                    double Zero2 = 0;
                    // Residual f(x) by Horner's scheme; the error estimate is the Newton step
                    // |f/f'|, falling back to higher derivatives where lower ones vanish:
                    // √|f/f''|, then the cube root of |f/f'''|, and finally the fourth root of
                    // |f|/24.
                    pos = (((rts[i] + a) * rts[i] + b) * rts[i] + c) * rts[i] + d;
                    if (pos == Zero2)
                        rterr[i] = Zero2;
                    else
                    {
                        deriv = ((4.0 * rts[i] + 3.0 * a) * rts[i] + 2.0 * b) * rts[i] + c;
                        if (deriv != Zero2)
                        {
                            rterr[i] = Math.Abs(pos / deriv);
                        }
                        else
                        {
                            deriv = (12.0 * rts[i] + 6.0 * a) * rts[i] + 2.0 * b;
                            if (deriv != Zero2)
                            {
                                rterr[i] = Math.Sqrt(Math.Abs(pos / deriv));
                            }
                            else
                            {
                                deriv = 24.0 * rts[i] + 6.0 * a;
                                if (deriv != Zero2)
                                {
                                    rterr[i] = DHECuroot(Math.Abs(pos / deriv));
                                }
                                else
                                {
                                    rterr[i] = Math.Sqrt(Math.Sqrt(Math.Abs(pos) / 24.0));
                                }
                            }
                        }
                    }
                }
            }
        }

        private double DHECubic(double p, double q, double r)
        { // Bepaalt een reele wortel van x**3 + p*x**2 + q*x + r
            double Zero2 = 0;
            // Coefficients beyond √double.MaxValue would overflow when squared, so the root is
            // then estimated from the dominant term alone, for example −p when p is huge.
            double Grens = Math.Sqrt(double.MaxValue);
            double Wortel;
            if ((p > Grens) || (p < -Grens))
            {
                Wortel = -p;
            }
            else if ((q > Grens) || (q < -Grens))
            {
                if (q > Zero2)
                    Wortel = -r / q;
                else
                    Wortel = -Math.Sqrt(-q);
            }
            else if ((r > Grens) || (r < -Grens))
            {
                Wortel = -DHECuroot(r);
            }
            else
            {
                // Substituting x = y − p/3 removes the square term: y³ + 3c y + e = 0 with c = q/3
                // − (p/3)² and e = r + (p/3)(2(p/3)² − q); Disc = 4c³ + e² decides between one
                // real root (Cardano) and three (trigonometric form).
                double a = p / 3.0;
                double b = a * a;
                if (b > Grens)
                {
                    Wortel = -p;
                }
                else
                {
                    double e = r + a * (b + b - q);
                    if ((e > Grens) || (e < -Grens))
                    {
                        Wortel = -p;
                    }
                    else
                    {
                        double h = e * e;
                        double c = q / 3.0 - b;
                        double d = c + c;
                        double Disc = d * d * c + h;
                        if (Disc >= Zero2)
                        {
                            // t takes the sign of −e so adding the square root never cancels; the
                            // root is s − c/s with s the cube root of t.
                            double t = Zero2;
                            if (e <= Zero2)
                                t = (-e + Math.Sqrt(Disc)) * 0.5;
                            if (e > Zero2)
                                t = (-e - Math.Sqrt(Disc)) * 0.5;
                            double s = DHECuroot(t);
                            double x;
                            if (s != Zero2)
                                x = -c / s;
                            else
                                x = Zero2;
                            Wortel = s + x - a;
                        }
                        else if (c < Zero2)
                        {
                            // Three real roots y = 2√(−c) cos(φ/3 + 2πk/3) with cos φ =
                            // −e/(2(−c)^{3/2}); for p < 0 the largest (k = 0) is taken, otherwise
                            // the smallest, written with √3 sin. Example: x³ − 6x² + 11x − 6 gives
                            // a = −2, e = 0, c = −1/3, φ/3 = π/6 and root 2·0.577·0.866 + 2 = 3.
                            double mc = -c;
                            double Wortelmc = Math.Sqrt(mc);
                            double Noemer = Wortelmc * mc;
                            double Cosinus = Math.Cos(Math.Acos(-e / (Noemer + Noemer)) / 3.0);
                            if (a < Zero2)
                            {
                                Wortel = (Wortelmc + Wortelmc) * Cosinus - a;
                            }
                            else
                            {
                                double SinusKwadr = 1.0 - Cosinus * Cosinus;
                                if (SinusKwadr < Zero2)
                                    SinusKwadr = Zero2;
                                Wortel = Wortelmc * (-Cosinus - Math.Sqrt(3.0 * SinusKwadr)) - a;
                            }
                        }
                        else
                        {
                            Wortel = DHECuroot(e) - a;
                        }
                    }
                }
            }
            return Wortel;
        }

        private double DHECuroot(double x)
        {  /* returns the real root of w**3 = x, seeks no accuracy */
            double w, w1;
            int i;

            i = 0;
            w1 = x;
            double zero2 = 0;
            if (x < zero2)
            {
                w1 = -x;
                i = 1;
            }
            // Cube root as exp(ln|x|/3) with the sign restored afterwards; for x = 0 Math.Log
            // gives negative infinity, which Math.Exp turns into 0.
            w = Math.Exp(Math.Log(w1) / 3.0);
            if (i == 1)
                w = -w;
            return (w);
        }
        private static void TDToConic(DhGePunten LokalePunten,
                                       out double A, out double B, out double C, out double D, out double E,
                                       out double F)
        { // Bepaalt de kegelsnede A*x2 + B*y2 + C*x*y + D*x + E*y + F = 0 door de vijf lokale punten
            // The points are lifted to homogeneous coordinates (x, y, 1); D1 to D4 are the lines
            // through consecutive points and D5 the meeting point of lines P1P2 and P4P5, and the
            // six coefficients are polynomial expressions in D2, D3, D5, P1 and P5.
            DhGeRichting P1 = new DhGeRichting(LokalePunten[0].x, 
                                               LokalePunten[0].y, 1.0);
            DhGeRichting P2 = new DhGeRichting(LokalePunten[1].x, 
                                               LokalePunten[1].y, 1.0);
            DhGeRichting P3 = new DhGeRichting(LokalePunten[2].x, 
                                               LokalePunten[2].y, 1.0);
            DhGeRichting P4 = new DhGeRichting(LokalePunten[3].x, 
                                               LokalePunten[3].y, 1.0);
            DhGeRichting P5 = new DhGeRichting(LokalePunten[4].x, 
                                               LokalePunten[4].y, 1.0);
            DhGeRichting D1 = P1.UitProduct(P2);
            DhGeRichting D2 = P2.UitProduct(P3);
            DhGeRichting D3 = P3.UitProduct(P4);
            DhGeRichting D4 = P4.UitProduct(P5);
            DhGeRichting D5 = D1.UitProduct(D4);
            double DetD5_4 = -D5[0] * D2[0] * D3[0] * P5[1] * P1[2] + 
                              D5[0] * D2[0] * D3[0] * P5[2] * P1[1] - 
                              D5[1] * D2[1] * D3[0] * P5[1] * P1[2] - 
                              D5[1] * D2[2] * D3[0] * P5[2] * P1[2] + 
                              D5[1] * D2[0] * D3[1] * P5[2] * P1[1] + 
                              D5[1] * D2[0] * D3[2] * P5[2] * P1[2] + 
                              D5[2] * D2[1] * D3[0] * P5[1] * P1[1] + 
                              D5[2] * D2[2] * D3[0] * P5[2] * P1[1] - 
                              D5[2] * D2[0] * D3[1] * P5[1] * P1[1] - 
                              D5[2] * D2[0] * D3[2] * P5[1] * P1[2];
            double DetD5_2 = D5[0] * D2[2] * D3[1] * P5[2] * P1[2] + 
                              D5[0] * D2[0] * D3[1] * P5[0] * P1[2] - 
                              D5[0] * D2[1] * D3[2] * P5[2] * P1[2] - 
                              D5[0] * D2[1] * D3[0] * P5[2] * P1[0] + 
                              D5[1] * D2[1] * D3[1] * P5[0] * P1[2] - 
                              D5[1] * D2[1] * D3[1] * P5[2] * P1[0] + 
                              D5[2] * D2[1] * D3[2] * P5[0] * P1[2] + 
                              D5[2] * D2[1] * D3[0] * P5[0] * P1[0] - 
                              D5[2] * D2[2] * D3[1] * P5[2] * P1[0] - 
                              D5[2] * D2[0] * D3[1] * P5[0] * P1[0];
            double DetD5_1 = D5[0] * D2[2] * D3[0] * P5[1] * P1[0] + 
                              D5[0] * D2[2] * D3[1] * P5[1] * P1[1] - 
                              D5[0] * D2[0] * D3[2] * P5[0] * P1[1] - 
                              D5[0] * D2[1] * D3[2] * P5[1] * P1[1] - 
                              D5[1] * D2[2] * D3[0] * P5[0] * P1[0] - 
                              D5[1] * D2[2] * D3[1] * P5[0] * P1[1] + 
                              D5[1] * D2[0] * D3[2] * P5[0] * P1[0] + 
                              D5[1] * D2[1] * D3[2] * P5[1] * P1[0] - 
                              D5[2] * D2[2] * D3[2] * P5[0] * P1[1] + 
                              D5[2] * D2[2] * D3[2] * P5[1] * P1[0];
            double DetD5_0 = D5[0] * D2[2] * D3[0] * P5[2] * P1[2] + 
                              D5[0] * D2[0] * D3[0] * P5[0] * P1[2] - 
                              D5[0] * D2[0] * D3[1] * P5[1] * P1[2] - 
                              D5[0] * D2[0] * D3[2] * P5[2] * P1[2] - 
                              D5[0] * D2[0] * D3[0] * P5[2] * P1[0] + 
                              D5[0] * D2[1] * D3[0] * P5[2] * P1[1] + 
                              D5[1] * D2[1] * D3[0] * P5[0] * P1[2] - 
                              D5[1] * D2[1] * D3[1] * P5[1] * P1[2] - 
                              D5[1] * D2[2] * D3[1] * P5[2] * P1[2] - 
                              D5[1] * D2[0] * D3[1] * P5[2] * P1[0] + 
                              D5[1] * D2[1] * D3[1] * P5[2] * P1[1] + 
                              D5[1] * D2[1] * D3[2] * P5[2] * P1[2] - 
                              D5[2] * D2[1] * D3[2] * P5[1] * P1[2] - 
                              D5[2] * D2[1] * D3[0] * P5[0] * P1[1] - 
                              D5[2] * D2[1] * D3[0] * P5[1] * P1[0] - 
                              D5[2] * D2[2] * D3[0] * P5[2] * P1[0] + 
                              D5[2] * D2[2] * D3[1] * P5[2] * P1[1] + 
                              D5[2] * D2[0] * D3[1] * P5[0] * P1[1] + 
                              D5[2] * D2[0] * D3[1] * P5[1] * P1[0] + 
                              D5[2] * D2[0] * D3[2] * P5[0] * P1[2];
            double T1DetD5_1 = -D5[0] * D2[2] * D3[0] * P5[1] * P1[2] + 
                                D5[0] * D2[0] * D3[0] * P5[1] * P1[0] + 
                                D5[0] * D2[0] * D3[1] * P5[1] * P1[1] + 
                                D5[0] * D2[0] * D3[2] * P5[2] * P1[1] - 
                                D5[0] * D2[0] * D3[0] * P5[0] * P1[1] - 
                                D5[0] * D2[1] * D3[0] * P5[1] * P1[1] + 
                                D5[1] * D2[1] * D3[0] * P5[1] * P1[0] + 
                                D5[1] * D2[2] * D3[0] * P5[2] * P1[0] + 
                                D5[1] * D2[2] * D3[0] * P5[0] * P1[2] + 
                                D5[1] * D2[2] * D3[1] * P5[2] * P1[1] - 
                                D5[1] * D2[0] * D3[1] * P5[0] * P1[1] - 
                                D5[1] * D2[0] * D3[2] * P5[2] * P1[0] - 
                                D5[1] * D2[0] * D3[2] * P5[0] * P1[2] - 
                                D5[1] * D2[1] * D3[2] * P5[1] * P1[2] + 
                                D5[2] * D2[1] * D3[2] * P5[1] * P1[1] + 
                                D5[2] * D2[2] * D3[2] * P5[2] * P1[1] - 
                                D5[2] * D2[2] * D3[0] * P5[0] * P1[1] - 
                                D5[2] * D2[2] * D3[1] * P5[1] * P1[1] - 
                                D5[2] * D2[2] * D3[2] * P5[1] * P1[2] + 
                                D5[2] * D2[0] * D3[2] * P5[1] * P1[0];
            double DetD5_5 = -D5[0] * D2[2] * D3[0] * P5[2] * P1[0] - 
                              D5[0] * D2[2] * D3[1] * P5[1] * P1[2] - 
                              D5[0] * D2[2] * D3[1] * P5[2] * P1[1] - 
                              D5[0] * D2[0] * D3[1] * P5[0] * P1[1] + 
                              D5[0] * D2[0] * D3[2] * P5[0] * P1[2] + 
                              D5[0] * D2[1] * D3[2] * P5[1] * P1[2] + 
                              D5[0] * D2[1] * D3[2] * P5[2] * P1[1] + 
                              D5[0] * D2[1] * D3[0] * P5[1] * P1[0] - 
                              D5[1] * D2[1] * D3[0] * P5[0] * P1[0] - 
                              D5[1] * D2[1] * D3[1] * P5[0] * P1[1] + 
                              D5[1] * D2[2] * D3[1] * P5[0] * P1[2] + 
                              D5[1] * D2[0] * D3[1] * P5[0] * P1[0] + 
                              D5[1] * D2[1] * D3[1] * P5[1] * P1[0] - 
                              D5[1] * D2[1] * D3[2] * P5[2] * P1[0] - 
                              D5[2] * D2[1] * D3[2] * P5[0] * P1[1] + 
                              D5[2] * D2[2] * D3[2] * P5[0] * P1[2] + 
                              D5[2] * D2[2] * D3[0] * P5[0] * P1[0] + 
                              D5[2] * D2[2] * D3[1] * P5[1] * P1[0] - 
                              D5[2] * D2[2] * D3[2] * P5[2] * P1[0] - 
                              D5[2] * D2[0] * D3[2] * P5[0] * P1[0];
            // The coefficients are scaled so the first of A, C, B, D and E whose magnitude exceeds
            // the squared angle tolerance becomes 1, which leaves the conic unchanged; F is never
            // the divisor, and if all five are negligible there is no usable conic.
            if (Math.Abs(DetD5_4) > DhGeRichting.HoekTolerantie2)
            {
                DetD5_0 /= DetD5_4;
                DetD5_2 /= DetD5_4;
                T1DetD5_1 /= DetD5_4;
                DetD5_5 /= DetD5_4;
                DetD5_1 /= DetD5_4;
                DetD5_4 = 1.0;
            }
            else if (Math.Abs(DetD5_0) > DhGeRichting.HoekTolerantie2)
            {
                DetD5_2 /= DetD5_0;
                T1DetD5_1 /= DetD5_0;
                DetD5_5 /= DetD5_0;
                DetD5_1 /= DetD5_0;
                DetD5_0 = 1.0;
            }
            else if (Math.Abs(DetD5_2) > DhGeRichting.HoekTolerantie2)
            {
                T1DetD5_1 /= DetD5_2;
                DetD5_5 /= DetD5_2;
                DetD5_1 /= DetD5_2;
                DetD5_2 = 1.0;
            }
            else if (Math.Abs(T1DetD5_1) > DhGeRichting.HoekTolerantie2)
            {
                DetD5_5 /= T1DetD5_1;
                DetD5_1 /= T1DetD5_1;
                T1DetD5_1 = 1.0;
            }
            else if (Math.Abs(DetD5_5) > DhGeRichting.HoekTolerantie2)
            {
                DetD5_1 /= DetD5_5;
                DetD5_5 = 1.0;
            }
            else
                throw new DhException("Nulvergelijking in TDToConic");
            // Mapping to the equation: DetD5_4 is the x² coefficient, DetD5_2 the y², DetD5_0 the
            // xy, T1DetD5_1 the x, DetD5_5 the y and DetD5_1 the constant.
            A = DetD5_4;
            B = DetD5_2;
            C = DetD5_0;
            D = T1DetD5_1;
            E = DetD5_5;
            F = DetD5_1;
        }


        /* SRSFromConic bepaalt middelpunt, halve assen en hoek van de lange as van de ellips
           A*x2 + B*y2 + C*x*y + D*x + E*y + F = 0 */
        private static DhGePunt SRSFromConic(double A, double B, double C, double D, double E, double F,
            out double RMax, out double RMin, out double Hoek)
        {
            RMax = 0; RMin = 0; Hoek = 0;
            // fDet is the determinant of the symmetric 3×3 matrix of the conic; zero means it
            // splits into lines or shrinks to a point.
            double fDet = A * B * F + (C * D * E - C * C * F - B * D * D - A * E * E) / 4.0;
            if (Math.Abs(fDet) < DhGeRichting.HoekTolerantie2)
                throw new DhException("Kegelsnede is gedegenereerd");
            // 4AB − C² > 0 is the ellipse test; zero or negative would mean a parabola or
            // hyperbola.
            double  KegelSnedesLidDelDik = 4.0 * A * B - C * C;
            if (KegelSnedesLidDelDik <= DhGeRichting.HoekTolerantie2)
                throw new DhException("Kegelsnede is geen ellips of cirkel");
            // For a non-degenerate conic of ellipse type, A·fDet > 0 means the equation has no
            // real points.
            if (A * fDet > 0)
                throw new DhException("Kegelsnede heeft geen oplossing");
            // The rotation angle a with tan 2a = C/(A − B) removes the xy term; equal A and B need
            // 45°.
            double a = 0;
            if (Math.Abs(A - B) < DhGeRichting.HoekTolerantie2)
                a = Math.PI / 4.0;
            else
                a = 0.5 * Math.Atan((double)C / (A - B));
            double han = Math.Sin(a);
            double chan = Math.Cos(a);
            double A1 = A * chan * chan + C * han * chan + B * han * han;
            double B1 = A * han * han - C * han * chan + B * chan * chan;
            double F1 = D * chan + E * han;
            double G1 = -D * han + E * chan;
            // RM and RK are the centre in the rotated frame; X0 and Y0 give the same centre
            // directly in the unrotated frame.
            double RM = -F1 / (2.0 * A1);
            double RK = -G1 / (2.0 * B1);
            double X0 = (C * E - 2 * B * D)/KegelSnedesLidDelDik;
            double Y0 = (C * D - 2 * A * E)/KegelSnedesLidDelDik;
            DhGePunt Centrum = new DhGePunt(X0, Y0, 0.0);
            // After completing the squares the equation reads A1 u² + B1 v² = addY around the
            // centre; dividing by addY gives 1/semi-axis² for each rotated axis.
            double addY = (A1 * RM * RM + B1 * RK * RK - F);
            double A2 = A1 / addY;
            double B2 = B1 / addY;
            // The smaller coefficient belongs to the longer semi-axis, which decides whether the
            // long axis lies at angle a or a quarter turn further. Example: x²/4 + y² − 1 = 0
            // gives a = 0, A2 = 0.25 and B2 = 1, so RMax = 2, RMin = 1 and Hoek = 0.
            if (Math.Abs(A2) < Math.Abs(B2))
            {
                Hoek = a;
                RMax = Math.Sqrt(Math.Abs(1.0 / A2));
                RMin = Math.Sqrt(Math.Abs(1.0 / B2));
                return Centrum;
            }
            Hoek = a + Math.PI / 2;
            RMax = Math.Sqrt(Math.Abs(1.0 / B2));
            RMin = Math.Sqrt(Math.Abs(1.0 / A2));
            return Centrum;
        }
        #endregion
    }
}
