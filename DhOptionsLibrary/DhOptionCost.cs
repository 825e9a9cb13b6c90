/*
 * Collects the activities and presentation attributes of one option's cost result. TotalCosts
 * recomputes the sum of every activity's taxed total on each read, so it is 0 when there are no
 * activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhOptionsLibrary
{
    public class DhOptionCost
    {
        public List<DhOptionActivity> Activities { get; set; } = new List<DhOptionActivity>();
        public List<DhOptionAttribute> Attributes { get; } = new List<DhOptionAttribute>();

        public string Name { get; set; } = "";

        public decimal TotalCosts
        {
            get { return Activities.Sum(e => e.GetTotalCosts()); }
        }

        public void AddAttribute(string name, double value)
        {
            Attributes.Add(new DhOptionAttribute(name, LorsaLin.eItemWaardeType.DhDouble, value));
        }

        /// <summary>
        /// Double attributes can be added from outside, but string attributes only from within this
        /// assembly.
        /// </summary>
        internal void AddAttribute(string name, string value)
        {
            Attributes.Add(new DhOptionAttribute(name, LorsaLin.eItemWaardeType.DhString, value));
        }
    }
}
