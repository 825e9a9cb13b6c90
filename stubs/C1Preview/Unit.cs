// Stand-in for ComponentOne C1Preview: Unit, a length with its unit, Auto, or a position expression such as "prev.Bottom".
using System;

namespace C1.C1Preview
{
    public enum UnitTypeEnum { Inch, Mm, Point, Pixel, Cm }

    public enum LengthBase { Auto }

    public struct Unit
    {
        // 0 = Auto (also the default value), 1 = a length, 2 = an expression
        private readonly int mKind;
        private readonly double mValue;
        private readonly UnitTypeEnum mUnits;
        private readonly string mExpression;

        public Unit(double value, UnitTypeEnum units)
        {
            mKind = 1; mValue = value; mUnits = units; mExpression = null;
        }

        public Unit(LengthBase lengthBase) : this() { }

        private Unit(string expression) : this()
        {
            mKind = 2; mExpression = expression;
        }

        public double Value => mValue;
        public UnitTypeEnum Units => mUnits;
        public bool IsAuto => mKind == 0;
        internal bool IsLength => mKind == 1;

        /// <summary>Points per unit; pixels at the given resolution.</summary>
        private static double Factor(UnitTypeEnum units, double dpi)
        {
            switch (units)
            {
                case UnitTypeEnum.Inch: return 72;
                case UnitTypeEnum.Mm: return 72 / 25.4;
                case UnitTypeEnum.Cm: return 72 / 2.54;
                case UnitTypeEnum.Pixel: return 72 / dpi;
                default: return 1;
            }
        }

        /// <summary>The length in points; Auto and expressions give the fallback.</summary>
        internal double Points(double fallback = 0) => IsLength ? mValue * Factor(mUnits, 96) : fallback;

        public Unit ConvertUnit(UnitTypeEnum units) => IsLength ? new Unit(mValue * Factor(mUnits, 96) / Factor(units, 96), units) : this;

        public double ConvertUnit(float dpi, UnitTypeEnum units, float targetDpi) => mValue * Factor(mUnits, dpi) / Factor(units, targetDpi);

        public static implicit operator Unit(LengthBase lengthBase) => new Unit(lengthBase);
        /// <summary>
        /// In this stub every string becomes an expression, so a length written as text, such as
        /// "2cm", is not parsed and Points gives the fallback; C1Preview parses such strings into
        /// lengths.
        /// </summary>
        public static implicit operator Unit(string expression) => new Unit(expression);
        public static explicit operator double(Unit unit) => unit.mValue;

        public static bool operator ==(Unit a, Unit b) => a.mKind == b.mKind && a.mValue == b.mValue && a.mUnits == b.mUnits && a.mExpression == b.mExpression;
        public static bool operator !=(Unit a, Unit b) => !(a == b);
        public override bool Equals(object obj) => obj is Unit u && u == this;
        public override int GetHashCode() => mValue.GetHashCode() ^ mKind;
        public override string ToString() => IsAuto ? "Auto" : mExpression ?? mValue + " " + mUnits;
    }
}
