using System.Collections.Generic;
using System.Diagnostics;

namespace TelroRix
{
    /// <summary>
    /// Verwijst naar een gevonden profiel plaatsing en zijn vervangende varianten
    /// </summary>
    [DebuggerDisplay("{OudePlaatsing} | ({NieuwePlaatsing})")]
    public class DhKozijnProfielPlaatsingVervanging
    {
        #region Field(s)

        private DhKozijnProfielPlaatsing mOud;
        private DhKozijnProfielPlaatsing mNieuw;
        private List<DhKozijnProfielSet> mVarianten = new List<DhKozijnProfielSet>();

        #endregion
        #region Constructor(s)

        /// <summary>
        /// Super constructor
        /// </summary>
        /// <param name="oud"></param>
        /// <param name="nieuw"></param>
        /// <param name="nieuweVarianten"></param>
        public DhKozijnProfielPlaatsingVervanging(DhKozijnProfielPlaatsing oud, DhKozijnProfielPlaatsing nieuw, List<DhKozijnProfielSet> nieuweVarianten)
        {
            // Stores the given list itself, so outside changes to it show through NieuweVarianten.
            mOud = oud;
            mNieuw = nieuw;
            mVarianten = nieuweVarianten;
        }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnProfielPlaatsingVervanging(DhKozijnProfielPlaatsingVervanging bron)
        {
            // Both placements and the variant list are shared with the source, not copied.
            mOud = bron.mOud;
            mNieuw = bron.mNieuw;
            mVarianten = bron.mVarianten;
        }

        #endregion

        #region Property(ies)

        /// <summary>
        /// De oude profiel plaatsing 
        /// </summary>
        public DhKozijnProfielPlaatsing OudePlaatsing
        {
            get { return mOud; }
        }

        /// <summary>
        /// De vervangende profiel plaatsing
        /// </summary>
        public DhKozijnProfielPlaatsing NieuwePlaatsing
        {
            get { return mNieuw; }
        }

        /// <summary>
        /// Nieuwe varianten voor het profiel
        /// </summary>
        public List<DhKozijnProfielSet> NieuweVarianten
        {
            // Returns the stored list, so callers can change it in place.
            get { return mVarianten; }
        }

        #endregion
    }
}
