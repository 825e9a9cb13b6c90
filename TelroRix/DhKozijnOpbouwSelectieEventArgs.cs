using System.Collections.Generic;
using DhGeometrieBewerkingen;
using DhGeometrie;
using DhOplosser;

namespace TelroRix
{
    /// <summary>
    /// Maakt specifieke eventargs voor het selectie Changed event.
    /// Bevat ook voor het gemak de profielset.
    /// </summary>
    public class DhKozijnOpbouwSelectieEventArgs
    {
        private DhKozijnProfielSet mProfielSet;
        private DhKozijnBasisObject mProfiel;
        /// <summary>
        /// The list is created here so Plaatsingen is never null, even for constructors that add
        /// nothing or receive a null placement.
        /// </summary>
        private List<DhKozijnPlaatsing> mPlaatsingen = new List<DhKozijnPlaatsing>();
        /// <summary>
        /// Defaults to an empty list; only the vulling constructor replaces it, with the caller's
        /// own list rather than a copy.
        /// </summary>
        private List<object> mParams = new List<object>();

        /// <summary>
        /// Constructor met enkele plaatsing.
        /// </summary>
        public DhKozijnOpbouwSelectieEventArgs(DhKozijnPlaatsing plaatsing)
        {
            mPlaatsingen.Add(plaatsing);
        }

        /// <summary>
        /// Constructor met enkele plaatsing vulling.
        /// </summary>
        public DhKozijnOpbouwSelectieEventArgs(DhKozijnVullingPlaatsing vulling, List<object> parameters )
        {
            mPlaatsingen.Add(vulling);
            // Stores the caller's list as is, so later changes by the caller show up in
            // Parameters, and a null argument makes Parameters null.
            mParams = parameters;
        }

        /// <summary>
        /// Constructor met lijst plaatsingen van profielset/profiel.
        /// </summary>
        public DhKozijnOpbouwSelectieEventArgs(List<DhKozijnPlaatsing> plaatsingen)
        {
            // The entries are copied into our own list, so the caller's list can change afterwards
            // without affecting these args.
            mPlaatsingen.AddRange(plaatsingen);
        }

        /// <summary>
        /// Constructor met profielset en de bijbehorende profielplaatsing.
        /// </summary>
        public DhKozijnOpbouwSelectieEventArgs(DhKozijnProfielSet profielset, DhKozijnProfielPlaatsing profielplaatsing)
        {
            mProfielSet = profielset;
            mPlaatsingen.Add(profielplaatsing);
        }

        /// <summary>
        /// Constructor met profiel en correspondeerde plaatsing.
        /// </summary>
        public DhKozijnOpbouwSelectieEventArgs(DhKozijnBasisObject profiel, DhKozijnPlaatsing plaatsing)
        {
            mProfiel = profiel;

            // A profile may be selected without a placement; in that case Plaatsingen stays empty
            // instead of holding null.
            if (plaatsing != null)
            {
                mPlaatsingen.Add(plaatsing);
            }
        }

        #region PROPERTIES

        public List<object> Parameters { get { return mParams; } }

        /// <summary>
        /// Returns the internal list itself, so handlers can add or remove placements.
        /// </summary>
        public List<DhKozijnPlaatsing> Plaatsingen
        {
            get
            {
                return mPlaatsingen;
            }
        }

        public DhKozijnProfielSet ProfielSet
        {
            get
            {
                return mProfielSet;
            }
        }

        public DhKozijnBasisObject Profiel
        {
            get
            {
                return mProfiel;
            }
        }

        #endregion PROPERTIES
    }
}
