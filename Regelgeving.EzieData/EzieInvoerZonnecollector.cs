/*
 * Holds the input for one solar collector installation, including its PVT variant, as settable
 * properties with no validation and no derived values. Numeric fields start at 0.0, the flags at
 * false, the post-heater at Geen and the orientation at N. The ISol list is the only
 * reference-typed member, so it alone carries state shared between this object and whoever reads
 * it.
 */
using System.Collections.Generic;

namespace Regelgeving.EzieData
{
    public class EzieInvoerZonnecollector
    {
        private bool mZonnekeur = false;
        private EzieNaverwarmerType mNaverwarmer = EzieNaverwarmerType.Geen;
        private double mCollectoroppervlakte = 0.0;
        private double mVolumeBuffervat = 0.0;
        private double mHellingshoek = 0.0;
        private EzieOrientatie mOrientatie = EzieOrientatie.N;
        /// <summary>
        /// The shading and PVT fields repeat those of EzieInvoerPVsysteem, but the two classes
        /// share no base type, so a change to one does not carry over to the other.
        /// </summary>
        private double mBeschaduwingsreductiefactorWarmte = 0.0;
        private double mBeschaduwingsreductiefactorKoude = 0.0;
        private double mPVTreductiefactor = 0.0;
        /// <summary>
        /// Starts as a new empty list for each instance; the getter hands out that same list, so
        /// callers that add to it change this object's data.
        /// </summary>
        private List<double> mISol = new List<double>();
        private bool mVorstbeveiliging = false;
        /// <summary>
        /// Kept apart from the Vorstbeveiliging flag, so a power value can be stored while frost
        /// protection is off.
        /// </summary>
        private double mVermogenVorstbeveiliging = 0.0;
        private double mVermogenPomp = 0.0;
        private double mVermogenPompregeling = 0.0;
        private bool mIsPVTsysteem = false;
        private bool mPVTsysteemAfgedekt = false;

        public bool Zonnekeur
        {
            get { return mZonnekeur; }
            set { mZonnekeur = value; }
        }

        public EzieNaverwarmerType Naverwarmer
        {
            get { return mNaverwarmer; }
            set { mNaverwarmer = value; }
        }

        public double Collectoroppervlakte
        {
            get { return mCollectoroppervlakte; }
            set { mCollectoroppervlakte = value; }
        }

        public double VolumeBuffervat
        {
            get { return mVolumeBuffervat; }
            set { mVolumeBuffervat = value; }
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

        public List<double> ISol
        {
            get { return mISol; }
            // Replaces the list reference outright and accepts null, after which reads of ISol
            // return null instead of an empty list.
            set { mISol = value; }
        }

        public bool Vorstbeveiliging
        {
            get { return mVorstbeveiliging; }
            set { mVorstbeveiliging = value; }
        }

        public double VermogenVorstbeveiliging
        {
            get { return mVermogenVorstbeveiliging; }
            set { mVermogenVorstbeveiliging = value; }
        }

        public double VermogenPomp
        {
            get { return mVermogenPomp; }
            set { mVermogenPomp = value; }
        }

        public double VermogenPompregeling
        {
            get { return mVermogenPompregeling; }
            set { mVermogenPompregeling = value; }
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
