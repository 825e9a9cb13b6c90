/*
 * Groups the options of one choice dimension under a name. The Opties getter returns the live
 * list, so callers add options to it directly. DhBranchBound requires at least one option per type
 * and uses the list positions as option indexes.
 */
using System.Collections.Generic;

namespace DhOplosser
{
    /// <summary>
    /// DhBranchBoundOptieType
    /// </summary>
    public class DhBranchBoundOptieType
    {
        string mNaam;
        List<DhBranchBoundOptie> mOpties;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundOptieType()
        {
            mNaam = "";
            mOpties = new List<DhBranchBoundOptie>();
        }

        /// <summary>
        /// Naam
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// Opties
        /// </summary>
        public List<DhBranchBoundOptie> Opties
        {
            get { return mOpties; }
        }

    }
}
