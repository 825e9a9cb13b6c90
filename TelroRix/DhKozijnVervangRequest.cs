/*
 * Holds the data for replacing a placed profile: the old placement, the new profile set, its
 * variants, the alignment and the placement status. All values are set once in the constructor and
 * are read-only afterwards.
 */
using System.Collections.Generic;

namespace TelroRix
{
    public class DhKozijnVervangRequest
    {
        private DhKozijnProfielPlaatsing mOud;

        private DhKozijnProfielSet mProfiel;

        private List<DhKozijnProfielSet> mVarianten;

        private DhKozijnProfielUitlijning mUitlijning;

        private DhKozijnPlaatsingStatusEnum mPlaatsStatus;

        public DhKozijnVervangRequest(DhKozijnProfielPlaatsing oud, DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten, DhKozijnProfielUitlijning uitlijning, DhKozijnPlaatsingStatusEnum plaatsStatus)
        {
            this.mOud = oud;
            this.mProfiel = profiel;
            // The list is stored by reference, so later changes to the caller's list also show
            // through Varianten.
            this.mVarianten = varianten;
            this.mUitlijning = uitlijning;
            this.mPlaatsStatus = plaatsStatus;
        }

        public DhKozijnProfielPlaatsing Oud
        {
            get { return mOud; }
        }

        public DhKozijnPlaatsingStatusEnum PlaatsStatus
        {
            get { return mPlaatsStatus; }
        }

        public DhKozijnProfielSet Profiel
        {
            get { return mProfiel; }
        }

        public DhKozijnProfielUitlijning Uitlijning
        {
            get { return mUitlijning; }
        }

        public List<DhKozijnProfielSet> Varianten
        {
            get { return mVarianten; }
        }
    }
}
