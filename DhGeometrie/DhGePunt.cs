/*
 * Models a point in 3D space as three doubles and lets it take part in the wider geometry and
 * value framework. Comparison is tolerance-based and uses one per-thread tolerance that Equals,
 * WaardeCompare and GeometrieEquals all read. The same coordinates are written and read in four
 * forms: versioned binary, compact binary without a version, an XML element with x, y and z
 * attributes, and a "(x; y; z)" text form. Each write form must be read back with its matching
 * read method. Arithmetic operators and distance functions treat the point as a vector from the
 * origin and return new instances.
 */
using System;
using LorsaLin;
using IDhGeometrie;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    [Guid("590FA87B-6059-4E80-9EF6-F127EDC0A143")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Punt = ({x}, {y}, {z})")]

    public class DhGePunt : DhGeObject, IDhGePunt, IDhWaarde
    {

        /// <summary>
        /// Holds x, y and z at indices 0, 1 and 2. Every constructor allocates exactly three
        /// elements, so the indexer and the x, y and z properties can index into it without a
        /// length check.
        /// </summary>
        private double[] mCoordinaten;

        #region Model
        #region Constructers / Destructers

        /// <summary>
        /// Starts at the origin (0, 0, 0).
        /// </summary>
        public DhGePunt() : base() 
        {
            mCoordinaten = new double[3];
            mCoordinaten[0] = 0;
            mCoordinaten[1] = 0;
            mCoordinaten[2] = 0;
        }
        /// <summary>
        /// Copies the coordinates into a new array, so the copy and the source can be changed
        /// independently; base(Object) carries over the base-class state as well.
        /// </summary>
        public DhGePunt(DhGePunt Object) : base(Object) 
        {
            mCoordinaten = new double[3];
            mCoordinaten[0] = Object.mCoordinaten[0];
            mCoordinaten[1] = Object.mCoordinaten[1];
            mCoordinaten[2] = Object.mCoordinaten[2];
        }
        /// <summary>
        /// This constructor and the operators built on it get only default base-class state, unlike
        /// the copy constructor.
        /// </summary>
        public DhGePunt(double x, double y, double z)
        {
            mCoordinaten = new double[3];
            mCoordinaten[0] = x;
            mCoordinaten[1] = y;
            mCoordinaten[2] = z;
        }
        /// <summary>
        /// Gives a point in the z = 0 plane, for example (2, 5) becomes (2, 5, 0).
        /// </summary>
        public DhGePunt(double x, double y) : this(x, y, 0)
        {
        }

        //-----------------------------------------------------------
        #endregion
        #region Afgeleide Methoden

        //-----------------------------------------------------------
        public override string TypeNaam
        {
            // This name for the geometry type is returned no matter which constructor was used.
            get { return "Punt"; }
        }

        //-----------------------------------------------------------
        #endregion
        #region Parameters

        //-----------------------------------------------------------
        public double this[int Index]
        {
            // Valid indices are 0 to 2; any other index hits the array bounds and throws
            // IndexOutOfRangeException.
            get { return mCoordinaten[Index]; }
            set { mCoordinaten[Index] = value; }
        }

        //-----------------------------------------------------------
        public double x
        {
            get { return mCoordinaten[0]; }
            set { mCoordinaten[0] = value; }
        }
        //-----------------------------------------------------------
        public double y
        {
            get { return mCoordinaten[1]; }
            set { mCoordinaten[1] = value; }
        }
        //-----------------------------------------------------------
        public double z
        {
            get { return mCoordinaten[2]; }
            set { mCoordinaten[2] = value; }
        }

        //-----------------------------------------------------------
        #endregion
        #region Methoden
        #region Equals

        [ThreadStatic]
        private static double mPuntTolerantie = 0;

        /// <summary>
        /// The backing field is ThreadStatic, so each thread has its own value. Its initializer
        /// does not run on other threads, so it can start at 0 there. The getter therefore treats 0
        /// as "not set" and replaces it with the default 0.05 on first read in each thread. The
        /// setter refuses 0 because that value would just turn back into 0.05 on the next read.
        /// </summary>
        public static double PuntTolerantie
        {
            get
            {
                if (mPuntTolerantie == 0)
                {
                    mPuntTolerantie = 0.05;
                }
                return mPuntTolerantie;
            }
            set
            {
                if (value == 0)
                {
                    throw new DhException("Punt tolerantie mag niet gelijk zijn aan 0.");
                }
                mPuntTolerantie = value;
            }
        }
        //-----------------------------------------------------------
        public static double PuntTolerantie2
        {
            // Squared tolerance, which can be compared directly with Afstand2 results without a
            // square root: with the default 0.05 it is 0.0025.
            get { return PuntTolerantie * PuntTolerantie; }
        }

        //-----------------------------------------------------------

        public override bool Equals(object P)
        {
            // Anything that is not a DhGePunt becomes null here, and the typed overload returns
            // false for null.
            DhGePunt P2 = P as DhGePunt;
            return Equals(P2);

        }
        public bool Equals(DhGePunt Punt)
        {
            if (Punt == null)
            {
                return false;
            }
            // The check is done per axis, not by distance. With tolerance 0.05, (0, 0, 0) equals
            // (0.05, 0.05, 0.05) even though they are about 0.087 apart, while (0, 0, 0) and
            // (0.06, 0, 0) differ.
            double Tol = PuntTolerantie;

            if (Math.Abs(Punt.x - x) > Tol)
            {
                return false;
            }
            if (Math.Abs(Punt.y - y) > Tol)
            {
                return false;
            }
            if (Math.Abs(Punt.z - z) > Tol)
            {
                return false;
            }
            return true;

        }

        //-----------------------------------------------------------

        public override int GetHashCode()
        {
            // Equals compares with a tolerance and is not transitive, so no hash taken from the
            // coordinates can agree with it. A constant gives every pair of equal points the same hash.
            return 0;
        }
        //-----------------------------------------------------------

        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGePunt))
            {
                // A non-point argument is reported as an object-type difference, and the result of
                // the report is returned straight away.
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }

            DhGePunt P = GeometrieObject as DhGePunt;


            // Each coordinate that differs by more than the tolerance is reported separately. A
            // false result from DoVerschilGevondenFunctie stops the comparison at once. Otherwise
            // the remaining axes are still checked, and the method returns true even when
            // differences were recorded in Verschillen.
            if (Math.Abs(mCoordinaten[0] - P.mCoordinaten[0]) > PuntTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("x-coordinaat", this), Verschillen))
                {
                    return false;
                }
            }
            if (Math.Abs(mCoordinaten[1] - P.mCoordinaten[1]) > PuntTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("y-coordinaat", this), Verschillen))
                {
                    return false;
                }
            }
            if (Math.Abs(mCoordinaten[2] - P.mCoordinaten[2]) > PuntTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("z-coordinaat", this), Verschillen))
                {
                    return false;
                }
            }
            return true;
        }
        //-----------------------------------------------------------
        #endregion
        // ---------------------------------------------------------
        #region Copy

        public override object Copy()
        {
            // Goes through the copy constructor, so the copy keeps the base-class state as well as
            // the coordinates.
            return new DhGePunt(this);
        }
        /// <summary>Transformeert in place; een richting zonder de verplaatsing.</summary>
        public void Transformeer(DhGeTransformatie Trans)
        {
            // Overload selection uses the static type, so the explicit cast is needed to reach the
            // direction overload when this instance is a DhGeRichting.
            if (this is DhGeRichting) Trans.Transformeer((DhGeRichting)this); else Trans.Transformeer(this);
        }
        //-----------------------------------------------------------
        #endregion
        #region Read / Write

        public override void Write(BinaryWriter Bestand)
        {
            // Binary layout is an Int32 version (1) followed by x, y and z as doubles. Read
            // expects exactly this order.
            int Versie = 1;

            Bestand.Write(Versie);

            Bestand.Write(mCoordinaten[0]);
            Bestand.Write(mCoordinaten[1]);
            Bestand.Write(mCoordinaten[2]);
        }
        public void WriteCompact(BinaryWriter Bestand)
        {
            // Writes only the three doubles, with no version number, so the stream carries nothing
            // to check on read. It must be read back with ReadCompact at the same position.
            Bestand.Write(mCoordinaten[0]);
            Bestand.Write(mCoordinaten[1]);
            Bestand.Write(mCoordinaten[2]);
        }
        //-----------------------------------------------------------
        public override void Read(BinaryReader Bestand)
        {
#pragma warning disable CS0219 // Die dem Wert zugewiesene Variable wird nie verwendet.
            int Versie = 1;
#pragma warning restore CS0219 // The assigned value to the variable is never used.

            // The version is consumed before it is validated, so an unsupported version throws
            // after four bytes have been read and the coordinates are left unchanged.
            Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhGePunt onjuist");
            }

            if (Versie >= 1)
            {
                mCoordinaten[0] = Bestand.ReadDouble();
                mCoordinaten[1] = Bestand.ReadDouble();
                mCoordinaten[2] = Bestand.ReadDouble();
            }

        }
        public void ReadCompact(BinaryReader Bestand)
        {
            // Reads three doubles with no version check; it matches only data written by
            // WriteCompact.
            mCoordinaten[0] = Bestand.ReadDouble();
            mCoordinaten[1] = Bestand.ReadDouble();
            mCoordinaten[2] = Bestand.ReadDouble();
        }

        //-----------------------------------------------------------
        #endregion
        #region Dump

        public override void Dump()
        {
            Console.Write("Object: ");
            // Printed before the base-class dump, so the point's own fields come first in the
            // output.
            Console.WriteLine("DhGePunt"); ;

            Console.Write("x: ");
            Console.WriteLine(mCoordinaten[0]);

            Console.Write("y: ");
            Console.WriteLine(mCoordinaten[1]);

            Console.Write("z: ");
            Console.WriteLine(mCoordinaten[2]);

            base.Dump();
        }

        //-----------------------------------------------------------
        #endregion
        #region IDhWaarde
        public String WaardeToString()
        {
            return WaardeToString(CultureInfo.CurrentCulture);
        }

        public String WaardeToString(CultureInfo Cultuur)
        {
            // Separating with "; " keeps the parts apart in cultures that use a comma as the
            // decimal separator. For example, (1.5, 2, 3) in a Dutch culture gives "(1,5; 2; 3)".
            string S = "(" + Convert.ToString(x, Cultuur) + "; " + Convert.ToString(y, Cultuur) + "; " + Convert.ToString(z, Cultuur) + ")";

            return S;
        }

        //-----------------------------------------------------------
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
            WaardeFromString(WaardeType, Waarde, CultureInfo.CurrentCulture);
        }
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
        {
            string S = Waarde.Trim();
            // Drops the first and last character without checking that they are brackets. The
            // input is expected in the format that WaardeCheck accepts: "(1; 2; 3)" becomes "1; 2;
            // 3", and splitting on ';' gives "1", " 2" and " 3".
            S = S.Substring(1, S.Length - 2);    // (, )   verwijderen
            string[] S1 = S.Split(new char[] { ';' });

            // Every part is parsed with the given culture, so text written under one culture needs
            // the same culture when it is read back.
            x = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, S1[0], Cultuur);
            y = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, S1[1], Cultuur);
            z = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, S1[2], Cultuur);
        }
        //-----------------------------------------------------------
        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhPunt;
        }
        //-----------------------------------------------------------
        public IDhWaarde WaardeCopy()
        {
            // Copy returns a DhGePunt, which implements IDhWaarde, so the cast yields the new
            // point.
            return Copy() as IDhWaarde;
        }
        //-----------------------------------------------------------
        public bool WaardeEquals(IDhWaarde Waarde)
        {
            // A value of another type becomes null and compares as not equal.
            return Equals(Waarde as DhGePunt);
        }
        //-----------------------------------------------------------
        public int WaardeCompare(IDhWaarde Waarde)
        {
            // Waarde is expected to be a DhGePunt. Points within tolerance on every axis return 0
            // before any ordering is tried.
            DhGePunt P = Waarde as DhGePunt;

            if (Equals(P))
            {
                return 0;
            }
            double Tol = PuntTolerantie;

            // Ordering goes x first, then y, then z, and each axis decides only when the
            // difference reaches the tolerance. With tolerance 0.05, comparing (1.00, 2, 0) with
            // (1.03, 1, 0) skips x because the difference is -0.03, then returns 1 on y because
            // the difference is 1.
            if (this.x - P.x <= -Tol)
            {
                return -1;
            }
            else if (this.x - P.x >= Tol)
            {
                return 1;
            }
            else if (this.y - P.y <= -Tol)
            {
                return -1;
            }
            else if (this.y - P.y >= Tol)
            {
                return 1;
            }
            else if (this.z - P.z <= -Tol)
            {
                return -1;
            }
            else if (this.z - P.z >= Tol)
            {
                return 1;
            }
            //kan niet voorkomen
            throw new DhException("Twee punten kunnen niet hetzelfde zijn en toch verschillend");
        }
        //-----------------------------------------------------------
        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            DhResultaat R = new DhResultaat();

            string S = Waarde.Trim();
            // Texts shorter than two characters are rejected before any indexing, so the bracket
            // test below always has a first and a last character to look at.
            if (S.Length < 2)
            {
                R.Resultaat = false;
                R.Melding = "Punt moet van de vorm (x; y; z) zijn";
                return R;
            }
            if (S[0] != '(' || S[S.Length - 1] != ')')
            {
                R.Resultaat = false;
                R.Melding = "Punt moet van de vorm (x; y; z) zijn";
                return R;
            }

            S = S.Substring(1, S.Length - 2);    // (, )   verwijderen

            // Empty parts are removed before counting, and exactly three must remain: "(1; 2)"
            // gives two parts and fails with the format message.
            string[] S1 = S.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            if (S1.Length != 3)
            {
                R.Resultaat = false;
                R.Melding = "Punt moet van de vorm (x; y; z) zijn";
                return R;
            }
            for (int i = 0; i < 3; i++)
            {
                // Each part is checked as a double. The first failing part is returned, with its
                // message prefixed by the axis letter, for example "y ". If all three pass, the
                // result of the last check is returned.
                R = DhWaarde.Check(eItemWaardeType.DhDouble, S1[i]);
                if (!R.Resultaat)
                {
                    if (i == 0)
                    {
                        R.Melding = "x " + R.Melding;
                    }
                    else if (i == 1)
                    {
                        R.Melding = "y " + R.Melding;
                    }
                    else if (i == 2)
                    {
                        R.Melding = "z " + R.Melding;
                    }
                    return R;
                }
            }

            return R;
        }
        //-----------------------------------------------------------
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            // Only the runtime type is checked; WaardeType is not used.
            return Waarde is DhGePunt;
        }
        

        //-----------------------------------------------------------
        #endregion
        #region XML
        #region XmlWrite

        public override void XmlWrite(XmlNode ParentNode)
        {
            // The element is named after mKlasseNaam, and the coordinates go into the x, y and z
            // attributes next to version 1.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(Node, 1);
            DhXml.XmlWriteAttribute(Node, "x", mCoordinaten[0]);
            DhXml.XmlWriteAttribute(Node, "y", mCoordinaten[1]);
            DhXml.XmlWriteAttribute(Node, "z", mCoordinaten[2]);

        }
        //-----------------------------------------------------------
        #endregion
        #region XmlRead

        public override void XmlRead(XmlNode Node)
        {
#pragma warning disable CS0219 // Die dem Wert zugewiesene Variable wird nie verwendet.
            int Versie = 1;
#pragma warning restore CS0219 // The assigned value to the variable is never used

            XmlElement E = DhXml.XmlGetElement(Node);
            // The version is read before the coordinates, and the coordinate attributes are read
            // only for version 1 or higher.
            Versie = DhXml.XmlReadVersion(E, 1, mKlasseNaam);

            if (Versie >= 1)
            {
                // Each attribute goes through the x, y and z setters, which write into the
                // existing coordinate array.
                x = DhXml.XmlReadDouble(E, "x", mKlasseNaam);
                y = DhXml.XmlReadDouble(E, "y", mKlasseNaam);
                z = DhXml.XmlReadDouble(E, "z", mKlasseNaam);
            }
        }

        //-----------------------------------------------------------
        #endregion
        #endregion

        //-----------------------------------------------------------

        private static string mKlasseNaam = "DhGeometrie.DhGePunt";

        //-----------------------------------------------------------
        #endregion
        #endregion

        // ---------------------------------------------------------
        #region Operators

        // ---------------------------------------------------------

        public static DhGePunt operator *(DhGePunt P, double Factor)
        {
            // Scales all three coordinates and returns a new point, leaving P unchanged. For
            // example, (1, 2, 3) * 2 gives (2, 4, 6). The overload below gives the same result
            // with the factor on the left.
            return new DhGePunt(P.mCoordinaten[0] * Factor, P.mCoordinaten[1] * Factor, P.mCoordinaten[2] * Factor);
        }
        public static DhGePunt operator *(double Factor, DhGePunt P)
        {
            return new DhGePunt(P.mCoordinaten[0] * Factor, P.mCoordinaten[1] * Factor, P.mCoordinaten[2] * Factor);
        }

        // ---------------------------------------------------------

        public static DhGePunt operator -(DhGePunt P)
        {
            // Mirrors the point through the origin: (1, -2, 3) becomes (-1, 2, -3).
            return new DhGePunt(-P.mCoordinaten[0], -P.mCoordinaten[1], -P.mCoordinaten[2]);
        }

        // ---------------------------------------------------------

        public static DhGePunt operator +(DhGePunt P1, DhGePunt P2)
        {
            // Adds component by component, treating both points as vectors from the origin: (1, 2,
            // 3) + (4, 5, 6) gives (5, 7, 9).
            return new DhGePunt(P1.mCoordinaten[0] + P2.mCoordinaten[0], P1.mCoordinaten[1] + P2.mCoordinaten[1], P1.mCoordinaten[2] + P2.mCoordinaten[2]);
        }

        // ---------------------------------------------------------

        public static DhGePunt operator -(DhGePunt P1, DhGePunt P2)
        {
            // The difference is the vector from P2 to P1: (4, 5, 6) - (1, 2, 3) gives (3, 3, 3).
            return new DhGePunt(P1.mCoordinaten[0] - P2.mCoordinaten[0], P1.mCoordinaten[1] - P2.mCoordinaten[1], P1.mCoordinaten[2] - P2.mCoordinaten[2]);
        }

        // ---------------------------------------------------------
        #endregion

        // ---------------------------------------------------------

        public override string BoomViewerInfo
        {
            get
            {
                // Uses the current culture, so the text shown depends on the machine's settings.
                return this.WaardeToString();
            }
        }
        #region Functies

        // ---------------------------------------------------------

        public static double Afstand2(DhGePunt P1, DhGePunt P2)
        {
            // The squared distance is taken as the squared length of the DhGeRichting built from
            // the two points. It avoids a square root and can be compared with PuntTolerantie2.
            DhGeRichting R = new DhGeRichting(P1, P2);
            return R.Lengte2();
        }

        // ---------------------------------------------------------

        public double Afstand2(DhGePunt P)
        {
            return Afstand2(this, P);
        }

        // ---------------------------------------------------------

        public double Afstand2()
        {
            // This overload measures from the origin: (3, 4, 0) gives 25, and Afstand then gives
            // 5.
            return x * x + y * y + z * z;
        }

        // ---------------------------------------------------------

        public static double Afstand(DhGePunt P1, DhGePunt P2)
        {
            // The square root of the squared distance, for example 5 for points (0, 0, 0) and (3,
            // 4, 0).
            return Math.Sqrt(Afstand2(P1, P2));
        }

        // ---------------------------------------------------------

        public double Afstand(DhGePunt P)
        {
            return Afstand(this, P);
        }

        // ---------------------------------------------------------

        public double Afstand()
        {
            return Math.Sqrt(Afstand2());
        }

        /// <summary>De coördinaten x, y, z als rij.</summary>
        public double[] ToDoubleArray()
        {
            // Returns a new array each time, so changing the array does not change the point.
            return new double[] { x, y, z };
        }

        // ---------------------------------------------------------

        #endregion
    }
}
