/*
 * Collects trace items for a calculation. RegelgevingTrace only holds a replaceable list. Each
 * RegelgevingTraceItem stores a description, input text and output text with a local time stamp
 * from DateTime.Now taken at construction, and none of these can change afterwards.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving
{
    public class RegelgevingTrace
    {
        private List<RegelgevingTraceItem> mItems = new List<RegelgevingTraceItem>();
        public List<RegelgevingTraceItem> Items { get { return mItems; } set { mItems = value; } }

    }

    public enum TraceLevelEnum { Niet, Volledig }

    public class RegelgevingTraceItem
    {
        private TraceLevelEnum mTraceLevel;
        public TraceLevelEnum TraceLevel { get { return mTraceLevel; } }
        private string mOmschrijving = string.Empty;
        public string Omschrijving { get { return mOmschrijving; } }
        private string mInvoer = string.Empty;
        public string Invoer { get { return mInvoer; } }
        private string mUitvoer = string.Empty;
        public string Uitvoer { get { return mUitvoer; } }
        private DateTime mTijdstip = DateTime.MinValue;
        public DateTime Tijdstip { get { return mTijdstip; } }

        /// <summary>
        /// Leaves TraceLevel at its default, Niet, the first member.
        /// </summary>
        public RegelgevingTraceItem(string omschrijving, string invoer, string uitvoer)
        {
            mOmschrijving = omschrijving;
            mInvoer = invoer;
            mUitvoer = uitvoer;
            mTijdstip = DateTime.Now;
        }

        public RegelgevingTraceItem(TraceLevelEnum traceLevel, string omschrijving, string invoer, string uitvoer)
        {
            mTraceLevel = traceLevel;
            mOmschrijving = omschrijving;
            mInvoer = invoer;
            mUitvoer = uitvoer;
            mTijdstip = DateTime.Now;
        }

        /// <summary>
        /// Returns only the description, so lists show it without the input or output.
        /// </summary>
        public override string ToString()
        {
            return Omschrijving;
        }
        
    }
}
