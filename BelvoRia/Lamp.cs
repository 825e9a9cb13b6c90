/*
 * Describes one lamp with a light cone: on/off state, position, direction, outer and softening
 * angles, strength, specular share and colour. Float arrays and cosines for rendering code are
 * kept next to the public values. Each setter clamps or validates its input, updates the derived
 * values, and raises LampVeranderd only when the value really changes. SuspendUpdate and
 * ResumeUpdate defer that event with a nesting counter. The attenuation distance and the lamp cap
 * are static and shared by all lamps.
 */
using System;
using System.Drawing;
using System.Linq;
using DhGeometrie;

namespace BelvoRia
{
    public class Lamp
    {
        #region Constructor

        public Lamp() {  }

        /// <summary>Kopie-constructor</summary>
        public Lamp(Lamp Andere)
        {
            SuspendUpdate();
            // Position and direction are copied into new objects built from the original's.
            // RadiusHoek is set before AfzwakHoek because AfzwakHoek is clamped to the current
            // radius and would otherwise be cut to this instance's old radius.
            IsAan               = Andere.IsAan;
            Positie             = new DhGePunt(Andere.Positie);
            Richting            = new DhGeRichting(Andere.Richting);
            RadiusHoek          = Andere.RadiusHoek;
            AfzwakHoek          = Andere.AfzwakHoek;
            LichtbronSterkte    = Andere.LichtbronSterkte;
            LichtSchittering    = Andere.LichtSchittering;
            Kleur               = Andere.Kleur;
            Tag                 = Andere.Tag;
            ResumeUpdate();
        }

        #endregion

        #region Publieke eigenschappen

        private const int         cMaxAantal = 5;                                                 //Hardcoded max aantal
        public  static int        MaxAantal                      { get {            return  cMaxAantal;             } }
        /// <summary>
        /// Static and shared by all lamps, with a minimum of 1; changing it raises no LampVeranderd
        /// because it belongs to no instance.
        /// </summary>
        public  static double     LichtAttenuatieAfstand         { get {            return  mLichtAttenuatieAfstand;  } set { mLichtAttenuatieAfstand = Math.Max(value, 1); } }
        private static double     mLichtAttenuatieAfstand = 3000;

        public bool               IsAan
        {
            get { return mIsAan; }
            set
            {
                if (mIsAan != value)
                {
                    mIsAan = value;
                    OnLampVeranderd();
                }
            }
        }

        public DhGePunt           Positie
        {
            get { return mPositie; }
            set
            {
                // Null is rejected. Positions are compared with Equals, so setting an equal point
                // raises no event.
                if (value == null) { throw new ArgumentException("Geen geldige positie aangeleverd."); }

                if (!mPositie.Equals(value))
                {
                    mPositie  = value;
                    // The fourth value 1 marks PositieF as a point in homogeneous coordinates.
                    mPositieF = new float[] { (float)mPositie.x, (float)mPositie.y, (float)mPositie.z, 1 };
                    OnLampVeranderd();
                }
            }
        }
        internal float[] PositieF { get { return mPositieF; } }

        public DhGeRichting       Richting
        {
            get { return mRichting; }
            set
            {
                // Equality is checked against the stored direction before normalization. The
                // stored direction is normalized before RichtingF is built, so RichtingF has unit
                // length.
                if (value == null  ||  value.IsNul()) { throw new ArgumentException("Geen geldige richting aangeleverd."); }

                if (!mRichting.Equals(value))
                {
                    mRichting  = value;
                    mRichting.Normaliseer();
                    mRichtingF = new float[] { (float)mRichting.x, (float)mRichting.y, (float)mRichting.z };
                    OnLampVeranderd();
                }
            }
        }
        internal float[] RichtingF { get { return mRichtingF; } }

        public double             RadiusHoek
        {
            get { return mRadiusHoek; }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 1);
                // The radius is clamped to 1..85 degrees. AfzwakHoek is shrunk first when it
                // exceeds the new radius, and both cosines are rebuilt after that, because
                // mCosBinnenHoek reads the already clamped AfzwakHoek. Example: radius 3 with an
                // earlier AfzwakHoek of 5 sets it to 3, so the inner cosine becomes cos 0 = 1.
                value = Math.Min(value, 85);

                if (value != mRadiusHoek)
                {
                    mRadiusHoek       = value;
                    mAfzwakHoek       = Math.Min(mAfzwakHoek, mRadiusHoek);
                    mCosBuitenHoek  = (float)Math.Cos(mRadiusHoek * Math.PI / 180);
                    mCosBinnenHoek  = (float)Math.Cos((mRadiusHoek - AfzwakHoek) * Math.PI / 180);
                    OnLampVeranderd();
                }
            }
        }

        public double             AfzwakHoek
        {
            get { return mAfzwakHoek; }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                // The upper bound is the current radius, keeping the inner angle, radius minus
                // this value, between 0 and the radius.
                value = Math.Min(value, RadiusHoek);

                if (value != mAfzwakHoek)
                {
                    mAfzwakHoek = value;
                    mCosBinnenHoek = (float)Math.Cos((RadiusHoek - mAfzwakHoek) * Math.PI / 180);
                    OnLampVeranderd();
                }
            }
        }

        private bool      mIsAan           = true;
        private DhGePunt mPositie        = new DhGePunt(0, 0, 0);
        private float[]   mPositieF        = new float[] { 0, 0, 0, 1 };
        private DhGeRichting mRichting       = new DhGeRichting(0, 0, -1);
        private float[]   mRichtingF       = new float[] { 0, 0, -1 };
        private double    mRadiusHoek      = 45;
        private double    mAfzwakHoek      = 5;
        /// <summary>
        /// Defaults match radius 45 and AfzwakHoek 5: outer cosine about 0.707, inner cosine cos 40
        /// ≈ 0.766.
        /// </summary>
        private float     mCosBuitenHoek   = (float)Math.Cos(45 * Math.PI / 180);
        private float     mCosBinnenHoek   = (float)Math.Cos(40 * Math.PI / 180);
        internal float CosBuitenHoek              { get { return  mCosBuitenHoek;       } }
        internal float CosBinnenHoek              { get { return  mCosBinnenHoek;       } }


        public double   LichtbronSterkte
        {
            get        {         return  mLichtbronSterkte;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                value = Math.Min(value, 10);

                if (value != mLichtbronSterkte)
                {
                    mLichtbronSterkte = value;
                    OnLampVeranderd();
                }
            }
        }

        public double   LichtSchittering
        {
            get        {         return  mLichtSchittering;  }
            set
            {
                //Afdichtbereik legen
                value = Math.Max(value, 0);
                value = Math.Min(value, 1);

                if (value != mLichtSchittering)
                {
                    mLichtSchittering = value;
                    OnLampVeranderd();
                }
            }
        }

        /// <summary>
        /// Strength 0.6 with specular 0.333 gives about 0.4 diffuse and 0.2 specular, adding up to
        /// the strength.
        /// </summary>
        internal float  DiffuusLichtNiveau     {  get { return  (float)(mLichtbronSterkte * (1-mLichtSchittering)); } }
        internal float  SchitteringLichtNiveau {  get { return  (float)(mLichtbronSterkte *    mLichtSchittering);  } }


        private double  mLichtbronSterkte          = 0.6;
        private double  mLichtSchittering          = 0.333;

        public Color    Kleur
        {
            get { return mKleur; }
            set
            {
                //Alfa negeren
                value = Color.FromArgb(255,value);

                // Alpha is forced to 255 just above, so only RGB differences count. KleurF holds
                // each channel divided by 255; for example 128 becomes about 0.502.
                if (value.ToArgb() != mKleur.ToArgb())
                {
                    mKleur  = value;
                    mKleurF = new float[] { (float)((float)mKleur.R / 255), ((float)mKleur.G / 255), ((float)mKleur.B / 255) };
                    OnLampVeranderd();
                }
            }
        }
        internal float[] KleurF { get { return mKleurF; } }

        private Color mKleur  = Color.White;
        private float[] mKleurF = new float[] { 1, 1, 1 };

        /// <summary>
        /// Free-form value; its setter raises no LampVeranderd.
        /// </summary>
        public object   Tag
        {
            get              {         return mTag;            }
            set              {                mTag = value;    }
        }
        private object mTag;

        #endregion

        #region Events

        internal event System.Action LampVeranderd;

        #endregion

        #region Hulpmethoden

        private void OnLampVeranderd()
        {
            // Fires LampVeranderd immediately when not suspended; otherwise it records a pending
            // change for ResumeUpdate.
            if (mUpdateSuspended == 0)
            {
                mUpdatePending = false;
                if (LampVeranderd != null) { LampVeranderd(); }
            }
            else
            {
                mUpdatePending = true;
            }
        }

        #endregion

        #region Locking

        private int  mUpdateSuspended;
        private bool mUpdatePending;

        public void SuspendUpdate()  {   mUpdateSuspended++;    }

        public void ResumeUpdate() 
        {
            // The counter stays at zero or above, and a pending change fires only once the
            // outermost suspension has ended.
            mUpdateSuspended = Math.Max(--mUpdateSuspended,0);
            if (mUpdatePending) { OnLampVeranderd(); }
        }

        #endregion
    }
}
