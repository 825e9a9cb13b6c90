/*
 * A mutable 3D point whose coordinates come from numbers, another point, or text in the form
 * "(x;y;z)", and which ToString writes back in that same layout. Equals and == treat points as
 * equal when each coordinate differs by at most 0.01. BepaalNormaal and BepaalRichting instead
 * compare coordinates exactly to pick an axis index: 0 for x, 1 for y, 2 for z.
 */
using LorsaLin;

namespace DhStramien {
    
    [System.Diagnostics.DebuggerDisplay("StramienPunt = ({x}, {y}, {z})")]
    public class DhStramienPunt {
        private double mX;
        private double mY;
        private double mZ;

        private const string mKlasseNaam = "DhStramien.DhStramienPunt";
        /// <summary>
        /// Per-coordinate limit for Equals. For example, 1.0 and 1.005 count as equal, but 1.0 and
        /// 1.02 do not.
        /// </summary>
        private const double mTolerantie = 0.01;

        #region Constructors

        public DhStramienPunt () {
            mX = 0;
            mY = 0;
            mZ = 0;
        }

        public DhStramienPunt (double _X, double _Y = 0, double _Z = 0) {
            mX = _X;
            mY = _Y;
            mZ = _Z;
        }

        public DhStramienPunt (DhStramienPunt Punt) {
            mX = Punt.mX;
            mY = Punt.mY;
            mZ = Punt.mZ;
        }

        /// <summary>
        /// The text is trimmed, and its first and last characters are dropped whatever they are.
        /// The rest is split on ';' and each part is converted by DhWaarde.WaardeFromString. Fewer
        /// than three parts throws an index error.
        /// </summary>
        public DhStramienPunt (string Tekst) {
            string StrItem = Tekst.Trim();
            StrItem = StrItem.Substring(1,StrItem.Length - 2); 

            string [] StrGetallen = StrItem.Split(';');
            mX = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble,StrGetallen[0]);
            mY = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble,StrGetallen[1]);
            mZ = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble,StrGetallen[2]);
        }

        #endregion Constructors

        #region Properties
        public double x {
            set { mX = value; }
            get { return mX; }
        }

        public double y {
            set { mY = value; }
            get { return mY; }
        }

        public double z {
            set { mZ = value; }
            get { return mZ; }
        }
    
        #endregion Properties

        //comparison of the values of the object as Field values
        #region Methods

        public DhStramienPunt Copy () {
            return new DhStramienPunt (this);
        }

        /// <summary>
        /// Null or any non-point object gives false.
        /// </summary>
        public override bool Equals (object Ander) {
            if (Ander is DhStramienPunt AnderPunt) return
              (System.Math.Abs (mX - AnderPunt.mX) <= mTolerantie &&
               System.Math.Abs (mY - AnderPunt.mY) <= mTolerantie &&
               System.Math.Abs (mZ - AnderPunt.mZ) <= mTolerantie);
            return false;
        }


        /// <summary>
        /// Two nulls are equal, and null against a point is not. Otherwise this defers to Equals,
        /// so the tolerance applies.
        /// </summary>
        public static bool operator == (DhStramienPunt punt1, DhStramienPunt punt2) {
            if (punt1 is null) {
                return punt2 is null;
            }
            return punt1.Equals(punt2);
        }

        public static bool operator != (DhStramienPunt punt1, DhStramienPunt punt2) => !(punt1 == punt2);

        public override int GetHashCode () => base.GetHashCode ();

        /// <summary>
        /// Checks x, y, then z and returns the first exactly shared axis. For example, (1,2,3) and
        /// (1,5,3) give 0. When no axis matches, this also returns 0.
        /// </summary>
        public int BepaalNormaal (DhStramienPunt AnderPunt) {
            if (x == AnderPunt.x) return 0;
            if (y == AnderPunt.y) return 1;
            if (z == AnderPunt.z) return 2;
            return 0;
        }

        /// <summary>
        /// Returns the axis along which the points differ when the other two match exactly. For
        /// example, (0,0,0) and (0,0,5) give 2. Identical points also give 2, and otherwise the
        /// result is -1.
        /// </summary>
        public int BepaalRichting (DhStramienPunt AnderPunt) {
            // op oppervlak x
            if (x == AnderPunt.x && y == AnderPunt.y) return 2;
            if (y == AnderPunt.y && z == AnderPunt.z) return 0;
            // op oppervlak y
            if (z == AnderPunt.z && x == AnderPunt.x) return 1;
            return -1;
        }

        public override string ToString () {
            System.Text.StringBuilder strStamienPunt = new ();

            _ = strStamienPunt.Append ("(");
            _ = strStamienPunt.Append (mX);
            _ = strStamienPunt.Append (";");
            _ = strStamienPunt.Append (mY);
            _ = strStamienPunt.Append (";");
            _ = strStamienPunt.Append (mZ);
            _ = strStamienPunt.Append (")");

            return strStamienPunt.ToString ();
        }
        #endregion Methods
    }
}
