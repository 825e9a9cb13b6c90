using System;
using System.Collections.Generic;

namespace DhOptionsLibrary
{
    /// <summary>
    /// The serializable version of DhActiviteitRegel (only AktivityRegel activities are included.
    /// </summary>
    [Serializable]
    public class DhOptionActivity
    {
        /// <summary>
        /// Name shown for the whole activity, e.g. "Paneel vervangen".
        /// </summary>
        public string ActivityName;
        public string Explanation;
        /// <summary>
        /// The priced parts of the activity, one per AddActivity call, in the order they were
        /// added.
        /// </summary>
        public List<DhOptionActivityParameters> PartialActivities;

        /// <summary>
        /// Constructor for a serial DhOptionActivity
        /// </summary>
        public DhOptionActivity(string activityName)
        {
            PartialActivities = new List<DhOptionActivityParameters>();
            ActivityName = activityName;
        }

        /// <summary>
        /// Add a part to the DhActivity (see DhActiviteitRegel)
        /// </summary>
        public DhOptionActivityParameters AddActivity(EfficacyType efficacyType, decimal price, string unit, decimal quantity, TaxType taxType)
        {
            var part = new DhOptionActivityParameters
            {
                EfficacyType = efficacyType,
                Price = price,
                TaxType = taxType,
                Unit = unit,
                Quantity = quantity
            };
            PartialActivities.Add(part);
            return part;
        }
    }
}
