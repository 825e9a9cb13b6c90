/*
 * Models one activity of an option as a list of cost lines, each pricing a quantity at a unit
 * price plus a tax percentage chosen by its tax type. AddActivity appends lines, and GetTotalCosts
 * sums the taxed totals of all lines, which DhOptionCost.TotalCosts adds up again over its
 * activities.
 */
using System.Collections.Generic;
using System.Linq;

namespace DhOptionsLibrary
{
    public class DhOptionActivity
    {
        public string Explanation { get; set; } = "";

        List<DhOptionEfficacyLine> mLines = new List<DhOptionEfficacyLine>();

        public DhOptionActivity(string explanation)
        {
            Explanation = explanation;
        }

        public IEnumerable<DhOptionEfficacyLine> Lines { get { return mLines; } }

        public bool Optional { get; set; }

        internal decimal GetTotalCosts()
        {
            return Lines.Sum(l => l.GetTotalCosts());
        }

        /// <summary>
        /// Tax defaults to High, so a caller has to pass TaxType.None explicitly for an untaxed
        /// line.
        /// </summary>
        internal void AddActivity(EfficacyType material, decimal MateriaalLevering, string Eenheid, decimal Hoeveelheid, TaxType Belasting = TaxType.High)
        {
            DhOptionEfficacyLine l = new DhOptionEfficacyLine
            {
                CostType = material,
                PricePerQuantity = MateriaalLevering,
                Unit = Eenheid,
                Quantity = Hoeveelheid,
                TaxType = Belasting
            };
            mLines.Add(l);
        }
    }

    public class DhOptionEfficacyLine
    {
        public string Unit { get; set; } = "";

        public decimal Quantity { get; set; }

        public decimal PricePerQuantity { get; set; }

        public EfficacyType CostType { get; set; }

        public TaxType TaxType { get; internal set; }

        /// <summary>
        /// Example: Quantity 10 at PricePerQuantity 5 gives 50 without tax; with TaxType.High the
        /// tax is 0.21 * 50 = 10.5, so the total is 60.5.
        /// </summary>
        public decimal GetTotalCosts()
        {
            return GetTotalCostsWithoutTax() + TaxCost();
        }

        public decimal GetTotalCostsWithoutTax()
        {
            decimal totalCost = Quantity * PricePerQuantity;
            return totalCost;
        }

        public decimal TaxCost()
        {
            return TaxPercentage() * GetTotalCostsWithoutTax();
        }

        public decimal TaxPercentage()
        {
            switch (TaxType)
            {
                case TaxType.None:
                    return 0M;
                case TaxType.Low:
                    return 0.09M;
                case TaxType.High:
                    return 0.21M;
                default:
                    // Any TaxType value other than None, Low or High throws here instead of being
                    // priced at zero tax.
                    throw new LorsaLin.DhException("Invalid taxtype: " + TaxType.ToString());
            }
        }

    }
}
