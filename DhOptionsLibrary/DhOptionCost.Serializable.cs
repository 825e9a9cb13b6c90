/*
 * Holds an option's costed result: a name, totals excluding VAT and VAT, the activities that make
 * it up, and its creation and change times.
 */
using System;
using System.Collections.Generic;

namespace DhOptionsLibrary
{
    [Serializable]
    public class DhOptionCost
    {
        public string Name;
        public decimal TotalCostExclVat; 
        public decimal TotalVat;
        public List<DhOptionActivity> Activities;
        public DateTime CreateDate;
        public DateTime ModifyDate;
        public DhOptionCost()
        {
            Activities = new List<DhOptionActivity>();
            // Both timestamps take local time at construction, and the activity list starts empty.
            CreateDate = DateTime.Now;
            ModifyDate = DateTime.Now;
        }
    }
}
