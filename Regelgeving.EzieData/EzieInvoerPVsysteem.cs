/*
 * Holds the input for one PV or PVT system as a mutable set of properties. Each setter stores its
 * value without checks or derived updates, so the caller must keep any relation between area,
 * yield factor, efficiency and peak power. Numeric fields start at 0.0, and orientation and cell
 * type start at their zero enum members, N and MonokristallijnSilicium.
 */
namespace Regelgeving.EzieData
{
    public class EzieInvoerPVsysteem
    {
        private double mOppervlakte = 0.0;
        private double mHellingshoek = 0.0;
        private EzieOrientatie mOrientatie = EzieOrientatie.N;
        private double mOpbrengstfactor = 0.0;
        private EziePVcelType mCeltype = EziePVcelType.MonokristallijnSilicium;
        private double mRendement = 0.0;
        private double mPiekvermogen = 0.0;
        /// <summary>
        /// Separate shading reduction factors are kept for heat and for cold; nothing here links
        /// the two.
        /// </summary>
        private double mBeschaduwingsreductiefactorWarmte = 0.0;
        private double mBeschaduwingsreductiefactorKoude = 0.0;
        /// <summary>
        /// Stored whether or not IsPVTsysteem is set; this class does not tie the factor to that
        /// flag.
        /// </summary>
        private double mPVTreductiefactor = 0.0;
        private bool mIsPVTsysteem = false;
        /// <summary>
        /// Both flags start false and are independent, so PVTsysteemAfgedekt can be true while
        /// IsPVTsysteem is false.
        /// </summary>
        private bool mPVTsysteemAfgedekt = false;

        public double Oppervlakte
        {
            get { return mOppervlakte; }
            set { mOppervlakte = value; }
        }

        public double Hellingshoek
        {
            get { return mHellingshoek; }
            set { mHellingshoek = value; }
        }

        public EzieOrientatie Orientatie
        {
            get { return mOrientatie; }
            set { mOrientatie = value; }
        }

        public double Opbrengstfactor
        {
            get { return mOpbrengstfactor; }
            set { mOpbrengstfactor = value; }
        }

        public EziePVcelType CelType
        {
            get { return mCeltype; }
            set { mCeltype = value; }
        }

        public double Rendement
        {
            get { return mRendement; }
            set { mRendement = value; }
        }

        public double Piekvermogen
        {
            get { return mPiekvermogen; }
            set { mPiekvermogen = value; }
        }

        public double BeschaduwingsreductiefactorWarmte
        {
            get { return mBeschaduwingsreductiefactorWarmte; }
            set { mBeschaduwingsreductiefactorWarmte = value; }
        }

        public double BeschaduwingsreductiefactorKoude
        {
            get { return mBeschaduwingsreductiefactorKoude; }
            set { mBeschaduwingsreductiefactorKoude = value; }
        }

        public double PVTreductiefactor
        {
            get { return mPVTreductiefactor; }
            set { mPVTreductiefactor = value; }
        }

        public bool IsPVTsysteem
        {
            get { return mIsPVTsysteem; }
            set { mIsPVTsysteem = value; }
        }

        public bool PVTsysteemAfgedekt
        {
            get { return mPVTsysteemAfgedekt; }
            set { mPVTsysteemAfgedekt = value; }
        }
    }
}
