/*
 * Holds circularity figures for objects, their products and per-layer systems, and aggregates
 * them. TheObject averages its products' DP. TheSystem sums objects either one at a time through
 * addUp or all at once from its objects list through calculateCirculariteit, which turns the sums
 * into averages weighted by weight and rounded to two decimals. Both paths write the same fields:
 * addUp leaves MCI and SCI as weighted sums, whereas calculateCirculariteit overwrites them with
 * averages and adds onto whatever totals already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Circularity
{
    public class TheObject
    {
        public string naam;
        public string soort;
        public double area;
        public double OCIp;
        public double OCIt;
        public double DP;
        public int layer;
        public double totaalGewicht;
        public double schaduwkosten;
        public string bcblink;
        public List<TheProduct> products;

        /// <summary>
        /// Plain mean of the products' DP; for example, DP values of 2 and 4 give 3. A null or
        /// empty product list gives 0.
        /// </summary>
        internal double calculateProductsDP()
        {
            if (products != null && products.Count > 0)
            {
                int count = products.Count();
                double allDPes = 0;
                foreach (TheProduct p in products)
                {
                    allDPes += p.DP;
                }
                return allDPes / count;
            }
            else
            {
                return 0;
            }
        }
    }

    public class TheProduct
    {
        public string naam;
        public string soort;
        public double MCI;
        public double PCI;
        public double DP;
        public int layer;
        public double gewicht;
        public double inputReused;
        public double inputRecycled;
        public double outputReused;
        public double outputRecycled;
        public string bcblink;
    }

    public class TheSystem
    {
        public int layer;
        public double totaalGewicht;
        public double MCI;
        public double SCI;
        public double DP;
        public double schaduwkosten;
        public double totaal;
        public double totalInputReuse;
        public double totalInputRecycled;
        public double totalOutputReuse;
        public double totalOutputRecycled;
        /// <summary>
        /// Input for calculateCirculariteit; addUp does not append to this list.
        /// </summary>
        public List<TheObject> objects;

        public TheSystem(int brandLayer)
        {
            // Every total starts at zero so that either aggregation path can add to it directly.
            this.layer = brandLayer;

            this.MCI = 0.0d;
            this.SCI = 0.0d;
            this.totaalGewicht = 0.0d;
            this.DP = 0.0d;
            this.schaduwkosten = 0.0d;
            this.totaal = 0.0d;
            this.totalInputRecycled = 0.0d;
            this.totalInputReuse = 0.0d;
            this.totalOutputRecycled = 0.0d;
            this.totalOutputReuse = 0.0d;
            this.objects = new List<TheObject>();
        }

        // Only add on what we need
        internal void addUp(TheObject obj)
        {
            // MCI and SCI hold weighted sums here, not averages; objects weighing 10 and 30 with
            // OCIt 0.5 and 0.9 leave MCI at 32. DP is a plain sum and totaal counts the objects.
            totaalGewicht += obj.totaalGewicht;
            this.MCI += obj.OCIt * obj.totaalGewicht;
            this.SCI += obj.OCIp * obj.totaalGewicht;
            this.DP += obj.DP;
            this.schaduwkosten += obj.schaduwkosten;
            this.totaal++;

            if (obj.products != null)
            {
                foreach (TheProduct p in obj.products)
                {
                    // Product reuse and recycle fractions are weighted by product weight and stay
                    // absolute amounts here.
                    totalInputRecycled += (p.inputRecycled * p.gewicht);
                    totalInputReuse += (p.inputReused * p.gewicht);
                    totalOutputReuse += (p.outputReused * p.gewicht);
                    totalOutputRecycled += (p.outputRecycled * p.gewicht);
                }
            }
        }
        // Use this when we have all items determined upfront
        internal void calculateCirculariteit()
        {
            // Totals are added onto their current values rather than reset, so results assume a
            // fresh system with no earlier addUp calls. The weight total sums object weights
            // rounded to two decimals, while the sums below use the raw weights.
            double mciSum = 0.0d;
            double sciSum = 0.0d;
            double dpSum = 0.0d;
            foreach (var o in objects)
            {
                this.totaalGewicht += Math.Round(o.totaalGewicht, 2);
                mciSum += o.OCIt * o.totaalGewicht;
                sciSum += o.OCIp * o.totaalGewicht;
                dpSum += o.DP;
                this.schaduwkosten += Math.Round(o.schaduwkosten, 2);
                this.totaal++;
                if (o.products != null)
                {
                    foreach (TheProduct p in o.products)
                    {
                        totalInputRecycled += (p.inputRecycled * p.gewicht);
                        totalInputReuse += (p.inputReused * p.gewicht);
                        totalOutputReuse += (p.outputReused * p.gewicht);
                        totalOutputRecycled += (p.outputRecycled * p.gewicht);
                    }
                }
            }
            // Weighted average: weights 10 and 30 with OCIt 0.5 and 0.9 give 32 / 40 = 0.8. With
            // no objects the division is 0/0, which is NaN and becomes 0.
            this.MCI = double.IsNaN(mciSum / totaalGewicht) == true ? 0.0d : Math.Round(mciSum / totaalGewicht,2);
            this.SCI = double.IsNaN(sciSum / totaalGewicht) == true ? 0.0d : Math.Round(sciSum / totaalGewicht,2);
            // DP is an unweighted mean over the object count, so DP values of 2 and 4 give 3.
            this.DP = double.IsNaN(dpSum / totaal) ? 0.0d : Math.Round(dpSum / totaal,2);
            // The product-weighted reuse and recycle amounts are divided by the total object
            // weight, giving each as a share of that weight.
            this.totalInputReuse = double.IsNaN(totalInputReuse / totaalGewicht) ? 0.0d : Math.Round(totalInputReuse / totaalGewicht,2);
            this.totalInputRecycled = double.IsNaN(totalInputRecycled / totaalGewicht) ? 0.0d : Math.Round(totalInputRecycled / totaalGewicht,2);
            this.totalOutputReuse = double.IsNaN(totalOutputReuse / totaalGewicht) ? 0.0d : Math.Round(totalOutputReuse / totaalGewicht,2);
            this.totalOutputRecycled = double.IsNaN(totalOutputRecycled / totaalGewicht) ? 0.0d : Math.Round(totalOutputRecycled / totaalGewicht,2);
        }
    }
}
