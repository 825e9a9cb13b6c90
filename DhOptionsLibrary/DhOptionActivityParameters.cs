/*
 * Holds one priced part of an activity: a cost kind, unit price, quantity, unit and tax level.
 */
using System;

namespace DhOptionsLibrary
{
    /// <summary>
    /// The serializable version of DhActiviteitRegelDeel.
    /// </summary>
    [Serializable]
    public class DhOptionActivityParameters
    {
        public EfficacyType EfficacyType;
        public decimal Price;
        public decimal Quantity;
        public TaxType TaxType;
        public string Unit;
        /// <summary>
        /// Quantity defaults to 1, so an unset part counts once.
        /// </summary>
        public DhOptionActivityParameters() { Quantity = 1; }
    }
}
