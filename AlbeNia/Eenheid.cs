/*
 * Wraps a C1 Unit as a length with a value and a unit type, or as Auto with no fixed length. The
 * public enum is cast straight to and from UnitTypeEnum, so EenheidTypeEnum values must match C1's
 * numerically. Setters and Copy build a fresh Unit instead of changing the current one.
 */
using C1.C1Preview;
using System.Diagnostics;

namespace AlbeNia
{
    /// <summary>
    /// Specificeert een lengte in varianten inch/mm/point/pixel
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class Eenheid
    {
        private Unit mUnit = new Unit(0, UnitTypeEnum.Point);
        /// <summary>
        /// Nieuwe standaardEenheid waar nog geen waarde of eenheid hoort. Alle waardes resulteren in null-waardes.
        /// </summary>
        public Eenheid() 
        {
            // A parameterless Eenheid starts as Auto, which IsAuto reports and DebuggerDisplay
            // shows as Auto.
            mUnit = new Unit(LengthBase.Auto);
        }

        public Eenheid(double Waarde, EenheidTypeEnum EenheidType)
        {
            mUnit = new Unit(0, UnitTypeEnum.Point);
            mUnit = new Unit(Waarde, (UnitTypeEnum)EenheidType);
        }

        private Eenheid(Eenheid bron)
        {
            // An Auto source is recreated as Auto rather than copied by value and unit type.
            mUnit = bron.IsAuto ? new Unit(LengthBase.Auto) : new Unit(bron.Unit.Value, bron.Unit.Units);
        }

        internal string DebuggerDisplay
        {
            get
            {
                if (this.Unit.IsAuto == true)
                {
                    return "Auto";
                }
                else
                {
                    // Example: new Eenheid(3, EenheidTypeEnum.Mm) shows as "3 Mm".
                    return string.Format("{0} {1}", this.Waarde, this.EenheidType);
                }
            }
        }
        /// <summary>
        /// Geeft de waarde van deze eenheid terug
        /// </summary>
        public double Waarde 
        {
            get
            {
                return mUnit.Value;
            }
            set 
            {
                // This keeps the unit type and replaces only the number.
                mUnit = new Unit(value, mUnit.Units);
            }
        }
        /// <summary>
        /// Geeft het type van deze eenheid terug.
        /// </summary>
        public EenheidTypeEnum EenheidType 
        {
            get
            {
                return (EenheidTypeEnum)mUnit.Units;
            }
            set 
            {
                // This keeps the number and swaps only the unit type, without converting the
                // value.
                mUnit = new Unit(mUnit.Value, (UnitTypeEnum)value);
            }
        }
        internal Unit Unit
        {
            get 
            {
                return mUnit;
            }
        }

        public bool IsAuto
        {
            get { return mUnit.IsAuto; }
        }

        public Eenheid Copy()
        {
            return new Eenheid(this);
        }

        public void SetAutoEenheid()
        {
            mUnit = new Unit(LengthBase.Auto);
        }
    }
}
