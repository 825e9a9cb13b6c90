/*
 * Holds a set of DhKozijnProfielPlaatsing or a set of DhKozijnVullingPlaatsing objects, with an
 * enum value recorded only alongside the latter, and exposes them through getter-only properties.
 */
using DhGebouwModel;
using TelroRix;
using System.Collections.Generic;

namespace TelroRixUI
{
    internal class DhKozijnUIVerwijderPlaatsing
    {
        /// <summary>
        /// Set only by the vulling constructors; the profiel constructors leave it at the enum's
        /// default value.
        /// </summary>
        private DhKozijnUIVerwijderPlaatsingEnum mItem;
        /// <summary>
        /// Both lists are created here, so neither is ever null; each constructor fills one and
        /// leaves the other empty.
        /// </summary>
        private List<DhKozijnProfielPlaatsing> mProfielen = new List<DhKozijnProfielPlaatsing>();
        private List<DhKozijnVullingPlaatsing> mVullingen = new List<DhKozijnVullingPlaatsing>();

        public DhKozijnUIVerwijderPlaatsing(DhKozijnProfielPlaatsing profiel)
        {
            mProfielen.Add(profiel);
        }
        public DhKozijnUIVerwijderPlaatsing(List<DhKozijnProfielPlaatsing> profielen)
        {
            // AddRange copies the entries, so later changes to the caller's list do not show here;
            // a null list throws ArgumentNullException.
            mProfielen.AddRange(profielen);
        }
        public DhKozijnUIVerwijderPlaatsing(DhKozijnVullingPlaatsing vulling, DhKozijnUIVerwijderPlaatsingEnum item)
        {
            mItem = item;
            mVullingen.Add(vulling);
        }
        public DhKozijnUIVerwijderPlaatsing(List<DhKozijnVullingPlaatsing> vullingen, DhKozijnUIVerwijderPlaatsingEnum item)
        {
            mItem = item;
            mVullingen.AddRange(vullingen);
        }

        /// <summary>
        /// Returns the internal list itself, so callers can change its contents in place.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> Profielen
        {
            get { return mProfielen; }
        }
        public List<DhKozijnVullingPlaatsing> Vullingen
        {
            get { return mVullingen; }
        }
        public DhKozijnUIVerwijderPlaatsingEnum Item
        {
            get { return mItem; }
        }
    }
}
