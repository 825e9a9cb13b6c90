using System;
using System.IO;
using LorsaLin;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DhGeometrie
{
    /// <summary>
    /// Een richting in de ruimte, ook wel vector genoemd.
    /// </summary>
    [Guid("5A0AEC94-0F0C-4493-A65A-DDE62EA283A0")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Richting = ({x}, {y}, {z})")]
    public class DhGeRichting : DhGePunt, IDhGeometrie.IDhGeRichting
    {
        #region Constructoren

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DhGeRichting()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object"></param>
        public DhGeRichting(DhGeRichting Object)
            : base(Object)
        {
        }

        /// <summary>
        /// Constructoren met drie coordinaten.
        /// </summary>
        /// <param name="x">X coordinaat.</param>
        /// <param name="y">Y coordinaat.</param>
        /// <param name="z">Z coordinaat.</param>
        public DhGeRichting(double x, double y, double z)
            : base(x, y, z)
        {
        }

        /// <summary>
        /// Constructor die van het ene punt naar andere punt de richtings
        /// vector berekent.
        /// </summary>
        /// <param name="Van">Begin punt.</param>
        /// <param name="Tot">Eind punt.</param>
        public DhGeRichting(DhGePunt Van, DhGePunt Tot)
            : base(Tot - Van)
        {
        }

        /// <summary>
        /// Constructor die een puntvector maakt van een punt.
        /// </summary>
        /// <param name="Tot">Het punt.</param>
        public DhGeRichting(DhGePunt Tot)
            : base(Tot)
        {
        }

        #endregion


        #region geerfd van DhGeObject

        /// <summary>
        /// Geeft de naam van het type.
        /// </summary>
        public override string TypeNaam
        {
            get
            {
                return "Richting";
            }
        }
        #endregion

        #region statische eigen implementaties
        /// <summary>
        /// Hoektolerantie staat standaard gelijk aan 0.00001 rad.
        /// Om te kunnen werken met verschillende toleranties wordt de static
        /// variabele hoektolerantie gebruikt.
        /// </summary>
        [ThreadStatic]
        static double mHoekTolerantie;

        /// <summary>
        /// A zero field counts as unset, so each thread lazily gets 0.00001 rad; the setter refuses
        /// zero because zero would mean the default again.
        /// </summary>
        public static double HoekTolerantie
        {
            get
            {
                if (mHoekTolerantie == 0) mHoekTolerantie = 0.000010;
                return mHoekTolerantie;
            }
            set
            {
                if (value == 0) throw new LorsaLin.DhException("Hoek tolerantie mag niet gelijk zijn aan 0.");
                mHoekTolerantie = value;
            }
        }

        /// <summary>
        /// Squared tolerance, for comparing against squared lengths without a square root.
        /// </summary>
        public static double HoekTolerantie2
        {
            get
            { return HoekTolerantie * HoekTolerantie; }
        }
        #endregion

        #region eigen implementaties

        /// <summary>
        /// Ties go to the later axis because of &lt;=; for (1, 1, 0) the result is 1, and for the
        /// zero vector it is 2.
        /// </summary>
        public int MeestSignificanteAs
        {
            get
            {
                var significanteAs = 0; // x-as is de meest significante as
                if (Math.Abs(this[significanteAs]) <= Math.Abs(this[1]))
                    significanteAs = 1;     // y-as neemt de plaats in
                if (Math.Abs(this[significanteAs]) <= Math.Abs(this[2]))
                    significanteAs = 2;     // z-as neemt de plaats in
                return significanteAs;
            }
        }
        #endregion

        /// <summary>
        /// Returns false for a non-DhGeRichting argument, including null and a plain DhGePunt.
        /// </summary>
        public override bool Equals(object P)
        {
            if (!(P is DhGeRichting))
                return false;
            var r = (DhGeRichting)P;
            return Equals(r);
        }

        /// <summary>
        /// Richting gelijk
        /// </summary>
        /// <param name="Richting"></param>
        /// <returns></returns>
        public bool Equals(DhGeRichting Richting)
        {
            // twee 0-vectoren zijn parallel
            double HoekSom = Hoek(Richting);
            // Equality is by direction only: (1, 0, 0) and (5, 0, 0) are equal, regardless of
            // length.
            bool gelijk = Math.Abs(HoekSom) < HoekTolerantie;
            // Hoek returns exactly PI when the angle cannot be computed with a non-positive dot
            // product, which includes a zero vector; then both must be near zero to count as
            // equal.
            if (!gelijk && (HoekSom == Math.PI))
                gelijk = this.IsNul() && Richting.IsNul();
            return gelijk;
        }

        /// <summary>
        /// Bepaal de hashcode voor deze richting.
        /// </summary>
        /// <returns>De hashcode.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Vergelijk de geometrie van twee objecten.
        /// </summary>			
        /// <param name="Verschillen">Record waarin de details van het verschil worden opgetekend</param>
        /// <param name="GeometrieObject">het object om mee te vergelijken</param>
        /// <returns>Ok als de objecten gelijk zijn, Niet Ok als de objecten verschillen.</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // check eerst of beide objecttypes wel goed zijn...
            if (!(GeometrieObject is DhGeRichting))
            {
                // A type mismatch is reported only; the outcome depends on how the callback treats
                // the difference.
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }

            var richtingObject = GeometrieObject as DhGeRichting;
            // A direction difference is recorded, and comparison goes on to the base only if the
            // callback lets it continue.
            if (!Equals(richtingObject))
                if (!DoVerschilGevondenFunctie(new DhResultaat("Hoek", this), Verschillen))
                    return false;

            // controleren van de locatie van de richting
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Maak een kopie van een object.
        /// </summary>
        /// <returns>De kopie.</returns>
        public override object Copy()
        {
            return new DhGeRichting(this);
        }

        /// <summary>
        /// Schrijft object naar de Bestand.
        /// </summary>
        /// <param name="Bestand">Het bestand waar het object naar wordt geschreven.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // The direction's own version comes before the base point data, so a direction stream
            // has one more int than a point stream.
            int Versie = 1;
            Bestand.Write(Versie);
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest object van de Bestand.
        /// </summary>
        /// <param name="Bestand">De bestand waar het object vandaan wordt gelezen.</param>
        public override void Read(BinaryReader Bestand)
        {
            int Versie;
            Versie = Bestand.ReadInt32();
            // Only version 1 is accepted.
            if ((Versie < 1) || (Versie > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGeRichting onjuist");
            }
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Dump inhoud van een object (t.b.v. debugging).
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeRichting");
            base.Dump();
        }

        #region Operatoren

        /// <summary>
        /// Product van een vector met een scalar.
        /// </summary>
        /// <param name="P">Een richting.</param>
        /// <param name="Factor">Een scalar factor.</param>
        /// <returns>De richting met de factor geschaald.</returns>
        public static DhGeRichting operator *(DhGeRichting P, double Factor)
        {
            return new DhGeRichting(P.x * Factor, P.y * Factor, P.z * Factor);
        }

        /// <summary>
        /// Product van een (andere) scalar met een richting.
        /// </summary>
        /// <param name="Factor">Een scalairfactor.</param>
        /// <param name="P">Een richting.</param>
        /// <returns>De richting met de factor geschaald.</returns>
        public static DhGeRichting operator *(double Factor, DhGeRichting P)
        {
            return new DhGeRichting(P.x * Factor, P.y * Factor, P.z * Factor);
        }

        /// <summary>
        /// Unaire min over een richting.
        /// </summary>
        /// <param name="P">Richting.</param>
        /// <returns>Richting (-x, -y, -z).</returns>
        public static DhGeRichting operator -(DhGeRichting P)
        {
            return new DhGeRichting(-P.x, -P.y, -P.z);
        }

        /// <summary>
        /// Optellen van twee Richting.
        /// </summary>
        /// <param name="P1">Een richting.</param>
        /// <param name="P2">Een richting.</param>
        /// <returns>De richting.</returns>
        public static DhGeRichting operator +(DhGeRichting P1, DhGeRichting P2)
        {
            return new DhGeRichting(P1.x + P2.x, P1.y + P2.y, P1.z + P2.z);
        }

        /// <summary>
        /// Aftrekken van twee Richting.
        /// </summary>
        /// <param name="P1">Een richting.</param>
        /// <param name="P2">Een richting.</param>
        /// <returns>Een richting.</returns>
        public static DhGeRichting operator -(DhGeRichting P1, DhGeRichting P2)
        {
            return new DhGeRichting(P1.x - P2.x, P1.y - P2.y, P1.z - P2.z);
        }
        #endregion

        public DhGeRichting Genormaliseerd()
        {
            // Works on a copy, so this vector is left unchanged.
            DhGeRichting Kopie = this.Copy() as DhGeRichting;
            Kopie.Normaliseer();
            return Kopie;
        }

        /// <summary>
        /// Bepaal of een richting een parallelle richting in de ruimte is als de
        /// doorgegeven richting.
        /// </summary>
        /// <param name="R1">Een richting.</param>
        /// <param name="R2">Een richting.</param>
        /// <returns>1 (true) of 0 (false).</returns>
        public static Boolean IsParallel(DhGeRichting R1, DhGeRichting R2)
        {
            // Parallel includes opposite directions by also comparing with the negation.
            return ((R1.Equals(R2)) || (R1.Equals(-R2)));
        }
        /// <summary>
        /// Bepaal of een richting een parallelle richting is als de doorgegeven.
        /// </summary>
        /// <param name="R">Een richting.</param>
        /// <returns>1 (true) of 0 (false).</returns>
        public Boolean IsParallel(DhGeRichting R)
        {
            return IsParallel(this, R);
        }

        /// <summary>
        /// Bepaal of twee richtingen recht op elkaar staan.
        /// </summary>
        /// <param name="R1">Een richting.</param>
        /// <param name="R2">Een richting.</param>
        /// <returns>1 (true) of 0 (false).</returns>
        public static Boolean IsLoodrecht(DhGeRichting R1, DhGeRichting R2)
        {
            // Perpendicular if the angle is within HoekTolerantie of PI/2.
            return (Math.Abs(Math.Abs(Hoek(R1, R2)) - (0.5 * Math.PI)) < HoekTolerantie);
        }
        /// <summary>
        /// Bepaal of deze richting recht op een andere richting staat.
        /// </summary>
        /// <param name="R">Een richting.</param>
        /// <returns>1 (true) of 0 (false).</returns>
        public Boolean IsLoodrecht(DhGeRichting R)
        {
            return IsLoodrecht(this, R);
        }

        /// <summary>
        /// Bepaal inproduct van twee vectoren, weergegeven als de som
        /// van de vermenigvuldiging van de overeenkomstige coordinaten van
        /// deze richting en een punt.
        /// </summary>
        /// <param name="P1">Eerste richting.</param>
        /// <param name="P2">Tweede punt.</param>
        /// <returns>Inproduct.</returns>
        public static double InProduct(DhGeRichting P1, DhGePunt P2)
        {
            // The second argument is a point, so a direction can be dotted with a position, for
            // example to project it.
            return P1.x * P2.x + P1.y * P2.y + P1.z * P2.z;
        }
        /// <summary>
        /// Bepaal inproduct van deze richting en een ander punt.
        /// </summary>
        /// <param name="P">Ander punt.</param>
        /// <returns>Inproduct.</returns>
        public double InProduct(DhGePunt P)
        {
            return InProduct(this, P);
        }

        /// <summary>
        /// Bepaal de richtingswaarde als uitproduct van twee richtingen
        /// in de ruimte.
        /// </summary>
        /// <param name="P1">Eerste richting.</param>
        /// <param name="P2">Tweede richting.</param>
        /// <returns>Uitproduct.</returns>
        public static DhGeRichting UitProduct(DhGeRichting P1, DhGeRichting P2)
        {
            return new DhGeRichting(
                P1.y * P2.z - P1.z * P2.y,
                P1.z * P2.x - P1.x * P2.z,
                P1.x * P2.y - P1.y * P2.x);

        }
        /// <summary>
        /// Bepaal de richting als het uitproduct van deze richting met
        /// een andere richting in de ruimte.
        /// </summary>
        /// <param name="P">Andere richting.</param>
        /// <returns>Uitproduct.</returns>
        public DhGeRichting UitProduct(DhGeRichting P)
        {
            return UitProduct(this, P);
        }

        /// <summary>
        /// Bepaal het kwadraat van de "lengte" van de richting, d.w.z. de lengte die
        /// de richting vertegenwoordigt, berekend door inproduct van deze
        /// richting met zichzelf.
        /// </summary>
        /// <returns>Lengte2.</returns>
        public double Lengte2()
        {
            return InProduct(this, this);
        }
        /// <summary>
        /// Bepaal de "lengte" van de richting, d.w.z. de lengte die
        /// de richting vertegenwoordigt, berekend door inproduct van deze
        /// richting met zichzelf.
        /// </summary>
        /// <returns>Lengte.</returns>
        public double Lengte()
        {
            return Math.Sqrt(Lengte2());
        }

        /// <summary>
        /// Bepaal de hoek tussen twee richtingen in de ruimte, met als resultaat
        /// een waarde tussen 0 en pi.
        /// </summary>
        /// <param name="P1">Eerste richting.</param>
        /// <param name="P2">Tweede richting.</param>
        /// <returns>Hoek tussen P1 en P2.</returns>
        public static double Hoek(DhGeRichting P1, DhGeRichting P2)
        {
            double inproduct = InProduct(P1, P2);
            // A zero-length vector gives 0/0 = NaN here, which is caught below.
            double cosHoek = inproduct / (P1.Lengte() * P2.Lengte());
            // Rounding can push the cosine slightly past ±1; clamping keeps Acos from returning
            // NaN for parallel vectors.
            if (cosHoek > 1.0)
            {
                cosHoek = 1.0;
            }
            else if (cosHoek < -1.0)
            {
                cosHoek = -1.0;
            }
            double hoek = Math.Acos(cosHoek);
            // NaN remains only when a length is zero; a positive dot product then gives 0 and
            // anything else gives PI.
            if (Double.IsNaN(hoek))
            {
                if (inproduct > 0)
                {
                    return 0.0;
                }
                else
                {
                    return Math.PI;
                }
            }
            return hoek;
        }
        /// <summary>
        /// Bepaal de hoek tussen een opgegeven richting en deze richting.
        /// </summary>
        /// <param name="P">Een andere richting.</param>
        /// <returns>Hoek tussen deze richting en de andere richting.</returns>
        public double Hoek(DhGeRichting P)
        {
            return Hoek(this, P);
        }

        /// <summary>
        /// Bepaal de hoek van de projectie van deze richting op het XY-vlak.
        /// </summary>
        /// <returns>Hoek tussen -pi en pi.</returns>
        public double HoekX()
        {
            return PlatteHoek(this.x, this.y);
        }

        /// <summary>
        /// Bepaal de hoek van deze richting ten opzichte van het XY-vlak.
        /// </summary>
        /// <returns>Hoek tussen -pi en pi.</returns>
        public double HoekZ()
        {
            // Elevation: the horizontal length acts as x, so the result lies between -PI/2 and
            // PI/2.
            return PlatteHoek(Math.Sqrt(x * x + y * y), z);
        }

        /// <summary>
        /// Bepaal de hoek tussen deze richting en de opgegeven richting, waarbij
        /// de rotatierichting wordt gegeven door de opgegeven as.
        /// </summary>
        public double Hoek3D(DhGeRichting R, DhGeRichting As)
        {
            var _this = this.Genormaliseerd();
            var other = R.Genormaliseerd();
            var kruis = _this.UitProduct(other);
            // Atan2 of |cross| and dot gives 0..PI, which is more stable than Acos near 0 and PI.
            double hoek = Math.Atan2(kruis.Lengte(), _this.InProduct(other));
            // The sign follows which side of As the cross product points to, giving a signed angle
            // in -PI..PI.
            if (kruis.InProduct(As) < 0)
            {
                hoek *= -1;
            }
            return hoek;
        }

        /// <summary>
        /// Normaliseer de vector.
        /// </summary>
        public void Normaliseer()
        {
            // A zero vector gives length 0, so every component becomes NaN.
            double lengte = this.Lengte();
            this.x = this.x / lengte;
            this.y = this.y / lengte;
            this.z = this.z / lengte;
        }

        /// <summary>
        /// Normaliseer een hoek
        /// </summary>
        /// <param name="Hoek">De te normaliseren hoek</param>
        /// <param name="Basis">Ondergrens van het bereik</param>
        /// <returns>De genormaliseerde hoek</returns>
        public static double NormaliseerHoek(double Hoek) => NormaliseerHoek(Hoek, 0);

        public static double NormaliseerHoek(double Hoek, double Basis)
        {
            var verschil = Math.Abs(Hoek - Basis);
            // Within tolerance of Basis, or of Basis plus or minus 2PI, it snaps to Basis so that
            // values just under a full turn do not land at the top of the range.
            if (verschil < HoekTolerantie
                || Math.Abs(verschil - (2 * Math.PI)) < HoekTolerantie
                || Math.Abs(verschil + (2 * Math.PI)) < HoekTolerantie)
                return Basis;

            var normalized = Hoek;
            // Shifts by whole turns into [Basis, Basis+2PI); for example 7.0 with Basis 0 becomes
            // 7.0-2PI ≈ 0.717.
            for (; normalized < Basis; normalized += 2 * Math.PI)
            {
                ;
            }
            for (; normalized >= Basis + (2 * Math.PI); normalized -= 2 * Math.PI)
            {
                ;
            }
            return normalized;
        }

        /// <summary>
        /// Bepaal de X-as.
        /// </summary>
        /// <returns>X-as.</returns>
        public static DhGeRichting XAs()
        {
            return new DhGeRichting(1.0, 0.0, 0.0);
        }

        /// <summary>
        /// Bepaal de Y-as.
        /// </summary>
        /// <returns>Y-as.</returns>
        public static DhGeRichting YAs()
        {
            return new DhGeRichting(0.0, 1.0, 0.0);
        }

        /// <summary>
        /// Bepaal de Z-as.
        /// </summary>
        /// <returns>Z-as.</returns>
        public static DhGeRichting ZAs()
        {
            return new DhGeRichting(0.0, 0.0, 1.0);
        }

        /// <summary>
        /// Omzetten waarde van rad naar deg.
        /// </summary>
        /// <param name="HoekInRad">Waarde in radialen.</param>
        /// <returns>Waarde in graden.</returns>
        public static double RadNaarGrad(double HoekInRad)
        {
            return (180.0 * HoekInRad / Math.PI);
        }

        /// <summary>
        /// Omzetten waarde van deg naar rad.
        /// </summary>
        /// <param name="HoekInGrad">Waarde in graden.</param>
        /// <returns>Waarde in radialen.</returns>
        public static double GradNaarRad(double HoekInGrad)
        {
            return (Math.PI * HoekInGrad / 180.0);
        }

        /// <summary>
        /// Bepaalt of de vector een nul-vector is, door te kijken of de lengte met tolerantie = 0
        /// is.
        /// </summary>
        /// <returns>Waar als alle waarden nul zijn</returns>
        public Boolean IsNul()
        {
            // Uses the angle tolerance as the length threshold, so a vector shorter than 0.00001
            // counts as zero.
            return this.Lengte2() < HoekTolerantie2;

        }

        /// <summary>
        /// Berekent de "platte hoek" van een xy vector, goed voor alle richtingen x,y.
        /// </summary>
        /// <param name="x">x-waarde van de vector</param>
        /// <param name="y">y-waarde van de vector</param>
        /// <returns>Hoek in het bereik [-PI..PI).</returns>
        static double PlatteHoek(double x, double y)
        {
            // Near-zero input returns 0 rather than an undefined angle.
            if ((Math.Abs(x) < HoekTolerantie) && (Math.Abs(y) < HoekTolerantie))
                return 0.0; // Nulvector

            double a;
            // Divides by the larger component so Atan never gets a near-infinite ratio.
            if (Math.Abs(x) < Math.Abs(y))
            { // Punt ligt meer tov verloop 'y'
                // Measures the angle from the +y axis; adding PI/2 below shifts it to be measured
                // from +x.
                a = Math.Atan(-x / y);
                if (y <= 0.0)
                {
                    a = Math.PI + a;
                }
                a = Math.PI / 2.0 + a;
            }
            else
            { // Punt ligt meer tov verloop 'x'
                a = Math.Atan(y / x);
                if (x <= 0.0)
                {
                    a = Math.PI + a;
                }
            }
            // Folds PI into -PI, so the range is [-PI, PI); for example (-1, 0) gives -PI.
            if (a >= Math.PI)
                a -= 2 * Math.PI;
            return a;
        }
    }
}
