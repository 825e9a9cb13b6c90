using System;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Class for thermal bridges on construction boundaries not defined as such in the 3D model.
    /// </summary>
    public class EPGPerimeter
    {
        #region Member variables

        private string mNaam;
        private double mLengte;
        private double mPsi_e;
        private double mPsi_gr;
        private double mEpsilon;
        public string mBron;
        public bool mForfaitaireToeslag;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public EPGPerimeter()
        {
            mNaam = "";
            mLengte = 0.0;
            mPsi_e = 0.0;
            mPsi_gr = 0.0;
            mEpsilon = 0.0;
            mBron = String.Empty;
            mForfaitaireToeslag = false;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Name of the construction.
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// Length of the boundary, in m. Note that this value is typically the same as the length of the construction, as the thermal bridge length typically matches the construction's perimeter.
        /// </summary>
        public double Lengte
        {
            get { return mLengte; }
            set { mLengte = value; }
        }

        /// <summary>
        /// Linear thermal transmittance of the thermal bridge above ground level (air side), to be obtained from tables supplied by the user or from ISSO checklist Dossier 56 (staalkaart 2009), in W/mK.
        /// </summary>
        public double Psi_e
        {
            get { return mPsi_e; }
            set { mPsi_e = value; }
        }

        /// <summary>
        /// Linear thermal transmittance of the thermal bridge under ground level (ground side), to be obtained from tables supplied by the user or from ISSO checklist Dossier 56 (staalkaart 2009), in W/mK.
        /// </summary>
        public double Psi_gr
        {
            get { return mPsi_gr; }
            set { mPsi_gr = value; }
        }

        /// <summary>
        /// Point thermal transmittance of the thermal bridge, to be obtained from tables supplied by the user or from ISSO checklist Dossier 56 (Staalkaart 2009), in W/mK.
        /// </summary>
        public double Epsilon
        {
            get { return mEpsilon; }
            set { mEpsilon = value; }
        }

        /// <summary>
        /// Specified source of this value.
        /// </summary>
        public string Bron
        {
            get { return mBron; }
            set { mBron = value; }
        }

        /// <summary>
        /// if true --> linear heat loss values  taken from Psi_e and Psi_gr with a possible correction factor
        /// </summary>
        public bool ForfaitaireToeslag
        {
            get { return mForfaitaireToeslag; }
            set { mForfaitaireToeslag = value; }
        }
        
        #endregion Properties
    }
}
