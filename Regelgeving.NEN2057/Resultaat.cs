/*
 * Holds three result lists, of KozijnInfo, RuimteInfo and GebiedInfo items, each created empty in
 * the constructor and exposed by a read-write property.
 */
using System.Collections.Generic;

namespace Regelgeving.NEN2057
{
    public class Resultaat
    {
        private List<KozijnInfo> mKozijnen;
        private List<RuimteInfo> mRuimtes;
        private List<GebiedInfo> mGebieden;

        /// <summary>
        /// Every list starts empty, so callers can add items at once without a null check.
        /// </summary>
        public Resultaat()
        {
            mKozijnen = new List<KozijnInfo>();
            mRuimtes = new List<RuimteInfo>();
            mGebieden = new List<GebiedInfo>();
        }

        ~Resultaat()
        {

        }

        public List<KozijnInfo> Kozijnen
        {
            get { return mKozijnen; }
            // Assigning swaps the list itself: references taken earlier still point to the old
            // list, and a null value is stored as given.
            set { mKozijnen = value; }
        }

        public List<RuimteInfo> Ruimtes
        {
            get { return mRuimtes; }
            set { mRuimtes = value; }
        }

        public List<GebiedInfo> Gebieden
        {
            get { return mGebieden; }
            set { mGebieden = value; }
        }
    }
}
