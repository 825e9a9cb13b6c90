/*
 * Describes a camera viewpoint: position and target coordinates kept as text, field of view,
 * lighting, cut-away settings and angle objects, each reported through PropertyChanged.
 * UpdateViewerCamera turns it into a live viewer camera using positions that the WoningInstantie
 * resolves. Setting or clearing Afsnijden switches between the inside and outside lighting
 * presets. This happens only while the current lighting still matches the other preset apart from
 * direction, so customised lighting is kept. Copy and IsGelijkAan cover the same current members
 * and skip the obsolete angle properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media.Media3D;
using BelvoRia;
using DhGeometrie;
using FenleRexToolControls;
using CylaZo.Serializatie;
using CylaZo.WoningInstantie;
using Dh3DViewer;
using System.Runtime.Serialization;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Naam}")]
    public class CameraStandpunt : INotifyPropertyChanged
    {
        private string mNaam;
        private string mX;
        private string mY;
        private string mZ;
        private string mDoelX;
        private string mDoelY;
        private string mDoelZ;
        private bool mIsFirmamentCamera = true;
        private Invalshoek mInvalshoek3D;
        private Invalshoek mInvalshoek2DTekenwerk;
        private OudeInvalshoek mInvalshoek;
        private int mKijkhoek = 45;
        private Belichting mBelichting;
        private string mTekening;
        private OudeInvalshoek mInvalshoek2D;
        private string mAfsnijden;
        private SnijRichting mSnijRichting;

        public string Naam
        {
            get { return mNaam; }
            set { var oldValue = Naam; mNaam = value; if (oldValue != Naam) OnPropertyChanged("Naam", oldValue, Naam); }
        }

        #region camera positie etc

        public string X
        {
            get { return mX; }
            set { var oldValue = X; mX = value; if (oldValue != X) OnPropertyChanged("X"); }
        }

        public string Y
        {
            get { return mY; }
            set { var oldValue = Y; mY = value; if (oldValue != Y) OnPropertyChanged("Y"); }
        }

        public string Z
        {
            get { return mZ; }
            set { var oldValue = Z; mZ = value; if (oldValue != Z) OnPropertyChanged("Z"); }
        }

        public string DoelX
        {
            get { return mDoelX; }
            set { var oldValue = DoelX; mDoelX = value; if (oldValue != DoelX) OnPropertyChanged("DoelX"); }
        }

        public string DoelY
        {
            get { return mDoelY; }
            set { var oldValue = DoelY; mDoelY = value; if (oldValue != DoelY) OnPropertyChanged("DoelY"); }
        }

        public string DoelZ
        {
            get { return mDoelZ; }
            set { var oldValue = DoelZ; mDoelZ = value; if (oldValue != DoelZ) OnPropertyChanged("DoelZ"); }
        }

        public Invalshoek Invalshoek3D
        {
            get { return mInvalshoek3D; }
            set { var oldValue = Invalshoek3D; mInvalshoek3D = value; if (!ReferenceEquals(oldValue, Invalshoek3D)) OnPropertyChanged("Invalshoek3D"); }
        }

        public Invalshoek Invalshoek2DTekenwerk
        {
            get { return mInvalshoek2DTekenwerk; }
            set { var oldValue = Invalshoek2DTekenwerk; mInvalshoek2DTekenwerk = value; if (!ReferenceEquals(oldValue, Invalshoek2DTekenwerk)) OnPropertyChanged("Invalshoek2DTekenwerk"); }
        }

        /// <summary>
        /// IgnoreDataMember keeps this out of data-contract serialization, and Copy and IsGelijkAan
        /// leave it out as well.
        /// </summary>
        [Obsolete("Invalshoeken worden niet meer bij de camera opgeslagen. Gebruik Invalshoek3D.")]
        [IgnoreDataMember]
        public OudeInvalshoek Invalshoek
        {
            get { return mInvalshoek; }
            set { var oldValue = Invalshoek; mInvalshoek = value; if (!ReferenceEquals(oldValue, Invalshoek)) OnPropertyChanged("Invalshoek"); }
        }



        #endregion


        /// <summary>
        /// Kijkhoek and IsFirmamentCamera start at 45 and true through their field initializers.
        /// </summary>
        public CameraStandpunt()
        {
            mSnijRichting = new SnijRichting();
        }

        /// <summary>
        /// Goes through the setters, so Kijkhoek is clamped to 13..70; no listener can be attached
        /// yet, so these notifications reach nobody.
        /// </summary>
        public CameraStandpunt(string naam, string x, string y, string z, string doelX, string doelY, string doelZ, bool isFirmamentCamera = true, int kijkhoek = 45)
        {
            Naam = naam;
            X = x;
            Y = y;
            Z = z;
            DoelX = doelX;
            DoelY = doelY;
            DoelZ = doelZ;
            IsFirmamentCamera = isFirmamentCamera;
            Kijkhoek = kijkhoek;
            mSnijRichting = new SnijRichting();
        }

        public int Kijkhoek
        {
            get { return mKijkhoek; }
            // The value is clamped to 13..70 before comparing, so setting 100 while already at 70
            // raises nothing.
            set { var oldValue = Kijkhoek; mKijkhoek = value;
                if (mKijkhoek < 13)
                {
                    mKijkhoek = 13;
                }
                if (mKijkhoek > 70)
                {
                    mKijkhoek = 70;
                }
                if (oldValue != Kijkhoek) OnPropertyChanged("Kijkhoek"); }
        }

        [IgnoreDataMember]
        public double ZoomSchaal
        {
            // ZoomSchaal is 10^(50 / Kijkhoek - 1). Kijkhoek 50 gives 1 and 25 gives 10, and the
            // clamp range 13..70 bounds it to roughly 0.52 to 702.
            get
            {
                // Change the Zoomschaal setter when changing this
                double value = 50.0 / Kijkhoek;
                return Math.Pow(10.0, value - 1.0);
            }
            set
            {
                // This inverts the getter and truncates the result to int. Zoom 10 gives
                // magnification 2 and Kijkhoek 25. Zoom 1000 gives 12, which Kijkhoek clamps to
                // 13, and zoom 0.5 gives 71, clamped to 70.
                double zoom = value;
                double magnification = 1 + Math.Log10(zoom);
                Kijkhoek = (int)(50 / magnification);
            }
        }

        public Belichting Belichting
        {
            // Without a stored lighting, a new outside-default object is built on every read, so
            // changes made to that object are not kept. The setter also raises
            // HeeftDefaultBelichting because it depends on the lighting.
            get { return mBelichting == null ? DefaultBuitenBelichting : mBelichting; }
            set { var oldValue = Belichting; mBelichting = value; if (!ReferenceEquals(oldValue, Belichting)) { OnPropertyChanged("HeeftDefaultBelichting"); OnPropertyChanged("Belichting");} }
        }

        public string Tekening
        {
            get { return mTekening; }
            set { var oldValue = Tekening; mTekening = value; if (oldValue != Tekening) OnPropertyChanged("Tekening"); }
        }

        [Obsolete("Invalshoeken worden niet meer bij de camera opgeslagen. Gebruik InvalshoekTekenwerk.")]
        [IgnoreDataMember]
        public OudeInvalshoek Invalshoek2D
        {
            get { return mInvalshoek2D; }
            set { var oldValue = Invalshoek2D; mInvalshoek2D = value; if (!ReferenceEquals(oldValue, Invalshoek2D)) OnPropertyChanged("Invalshoek2D"); }
        }

        public string Afsnijden
        {
            get { return mAfsnijden; }
            set
            {
                var oldVal = Afsnijden;
                mAfsnijden = value;

                // Only lighting that still matches the preset for the previous state, direction
                // ignored, is swapped. Going from no cut to a cut swaps outside for inside, and
                // clearing the cut swaps back.
                if (oldVal != Afsnijden)
                {
                    // set default belichting
                    if (string.IsNullOrEmpty(oldVal) && !string.IsNullOrEmpty(Afsnijden) && HeeftBelichting(DefaultBuitenBelichting, true))
                    {
                        PasBelichtingToe(DefaultBinnenBelichting);
                    }
                    if (!string.IsNullOrEmpty(oldVal) && string.IsNullOrEmpty(Afsnijden) && HeeftBelichting(DefaultBinnenBelichting, true))
                    {
                        PasBelichtingToe(DefaultBuitenBelichting);
                    }
                    OnPropertyChanged("Afsnijden");
                }
            }
        }

        public SnijRichting SnijRichting
        {
            get
            {
                return mSnijRichting;
            }
            set
            {
                var oldValue = SnijRichting;
                mSnijRichting = value;
                if (!ReferenceEquals(oldValue, SnijRichting)) OnPropertyChanged("SnijRichting");
            }
        }

        [EmitDefault]
        public bool IsFirmamentCamera
        {
            get { return mIsFirmamentCamera; }
            set { var oldvalue = IsFirmamentCamera; mIsFirmamentCamera = value; if (oldvalue != IsFirmamentCamera) OnPropertyChanged("IsFirmamentCamera"); }
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Used for Naam, so listeners receive both the old and the new name in
        /// PropertyValueChangedEventArgs.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
        #endregion

        /// <summary>
        /// Fields are assigned directly, so no events fire and the Kijkhoek clamp is not rerun.
        /// Lighting gets a new Belichting built from the current one, which gives the copy a stored
        /// lighting even when this one uses the default. Angle objects and SnijRichting are shared
        /// by reference.
        /// </summary>
        public CameraStandpunt Copy()
        {
            return new CameraStandpunt
            {
                mNaam = Naam,
                mX = X,
                mY = Y,
                mZ = Z,
                mDoelX = DoelX,
                mDoelY = DoelY,
                mDoelZ = DoelZ,
                mInvalshoek3D = Invalshoek3D,
                mInvalshoek2DTekenwerk = Invalshoek2DTekenwerk,
                mTekening = Tekening,
                mAfsnijden = Afsnijden,
                mSnijRichting = SnijRichting,
                mIsFirmamentCamera = IsFirmamentCamera,
                mKijkhoek = Kijkhoek,
                mBelichting = new Belichting(Belichting)
            };
        }

        /// <summary>
        /// camera must not be null. Lighting is compared through HeeftBelichting with direction
        /// included and a 0.001 tolerance; the other members go through ZijnGelijk.
        /// </summary>
        public bool IsGelijkAan(CameraStandpunt camera)
        {
            return
                ZijnGelijk(Naam, camera.Naam) &&
                ZijnGelijk(X, camera.X) &&
                ZijnGelijk(Y, camera.Y) &&
                ZijnGelijk(Z, camera.Z) &&
                ZijnGelijk(DoelX, camera.DoelX) &&
                ZijnGelijk(DoelY, camera.DoelY) &&
                ZijnGelijk(DoelZ, camera.DoelZ) &&
                ZijnGelijk(Invalshoek3D, camera.Invalshoek3D) &&
                ZijnGelijk(Invalshoek2DTekenwerk, camera.Invalshoek2DTekenwerk) &&
                HeeftBelichting(camera.Belichting, false) &&
                ZijnGelijk(Tekening, camera.Tekening) &&
                ZijnGelijk(Afsnijden, camera.Afsnijden) &&
                ZijnGelijk(SnijRichting, camera.SnijRichting) &&
                ZijnGelijk(IsFirmamentCamera, camera.IsFirmamentCamera) &&
                ZijnGelijk(Kijkhoek, camera.Kijkhoek);
        }

        /// <summary>
        /// Null-safe Equals: two nulls are equal, and boxed bool and int values compare by value.
        /// </summary>
        private bool ZijnGelijk(object o1, object o2)
        {
            if (o1 == null)
                return o2 == null;
            return o1.Equals(o2);
        }

        public void UpdateViewerCamera(Dh3DViewer.Dh3DViewer viewer3D, WoningInstantie.WoningInstantie woning)
        {
            // GeefCameraLokatie returns the position as Item1 and the target as Item2.
            var cameraPositie = woning.GeefCameraLokatie(this);
            var positie = cameraPositie.Item1;
            var doelPositie = cameraPositie.Item2;
            // The viewer camera is replaced only when its type differs from IsFirmamentCamera, so
            // a camera of the right type keeps its other state. A new FirmamentCamera starts at
            // zoom 4.0, while a TerreinCamera takes ZoomSchaal from Kijkhoek on every update.
            if (IsFirmamentCamera && !(viewer3D.Camera is FirmamentCamera))
            {
                viewer3D.Camera = new FirmamentCamera();
                viewer3D.Camera.ZoomSchaal = 4.0;
            }
            else if(!IsFirmamentCamera && viewer3D.Camera is FirmamentCamera)
                viewer3D.Camera = new TerreinCamera();
            // The viewing direction is the target minus the position.
            viewer3D.Camera.Kijkrichting = new DhGeRichting(doelPositie - positie);
            // A firmament camera centres on the target and the mouse rotates; otherwise the camera
            // sits at the position and the mouse walks.
            if(viewer3D.Camera is FirmamentCamera)
            {
                (viewer3D.Camera as FirmamentCamera).Centrum = doelPositie;
                viewer3D.Tools.MuisModus = MuisModi.Draaien;
            }
            else
            {
                viewer3D.Camera.ZoomSchaal = ZoomSchaal;
                (viewer3D.Camera as TerreinCamera).Positie = positie;
                viewer3D.Tools.MuisModus = MuisModi.Wandelen;
            }
        }

        /// <summary>
        /// Applies the inside preset when Afsnijden is set and the outside preset otherwise, via
        /// PasBelichtingToe, so the current lighting direction is kept.
        /// </summary>
        public void ZetDefaultBelichting()
        {
            if (string.IsNullOrEmpty(Afsnijden))
            {
                PasBelichtingToe(DefaultBuitenBelichting);
            }
            else
            {
                PasBelichtingToe(DefaultBinnenBelichting);
            }
        }

        /// <summary>
        /// Compares the current lighting with the given one. Flags must match exactly, and
        /// strengths and the second GeefLichtval output must agree within 0.001. The first output
        /// (deg) counts only when negeerRichting is false. The getter never yields null, so a null
        /// argument gives false.
        /// </summary>
        private bool HeeftBelichting(Belichting belichting, bool negeerRichting)
        {
            if (belichting == null)
                return Belichting == null;
            double deg1, p1;
            double deg2, p2;
            Belichting.GeefLichtval(out deg1, out p1);
            belichting.GeefLichtval(out deg2, out p2);
            return
                Belichting.IsCameraLicht == belichting.IsCameraLicht &&
                Belichting.ToonSlagschaduw == belichting.ToonSlagschaduw &&
                AreAlmostEqual(Belichting.OmgevinglichtSterkte, belichting.OmgevinglichtSterkte, 0.001) &&
                AreAlmostEqual(Belichting.LichtSchittering, belichting.LichtSchittering, 0.001) &&
                AreAlmostEqual(Belichting.LichtbronSterkte, belichting.LichtbronSterkte, 0.001) &&
                AreAlmostEqual(Belichting.SlagschaduwVerzadiging, belichting.SlagschaduwVerzadiging, 0.001) &&
                AreAlmostEqual(p1, p2, 0.001) &&
                (negeerRichting || AreAlmostEqual(deg1, deg2, 0.001));


        }

        private bool AreAlmostEqual(double value1, double value2, double epsilon = 1e-3)
        {
            return Math.Abs(value1 - value2) < epsilon;
        }

        private void PasBelichtingToe(Belichting belichting)
        {
            // Stores the outside default first so the writes below land on the kept object instead
            // of on a fresh default from the getter.
            if (mBelichting == null) mBelichting = DefaultBuitenBelichting;
            Belichting.IsCameraLicht = belichting.IsCameraLicht;
            Belichting.ToonSlagschaduw = belichting.ToonSlagschaduw;
            Belichting.OmgevinglichtSterkte = belichting.OmgevinglichtSterkte;
            Belichting.LichtSchittering = belichting.LichtSchittering;
            Belichting.LichtbronSterkte = belichting.LichtbronSterkte;
            Belichting.SlagschaduwVerzadiging = belichting.SlagschaduwVerzadiging;
            // Takes p from the given lighting but keeps the current deg, so a preset never changes
            // the direction. Only HeeftDefaultBelichting is raised, not Belichting.
            double deg, p, ongebruikt;
            belichting.GeefLichtval(out ongebruikt, out p);
            Belichting.GeefLichtval(out deg, out ongebruikt);
            Belichting.ZetLichtval(deg, p);
            OnPropertyChanged("HeeftDefaultBelichting");

        }

        /// <summary>
        /// Built anew on each read, so callers may change the result without altering the preset.
        /// It differs from the inside preset only in OmgevinglichtSterkte, SlagschaduwVerzadiging
        /// and the second ZetLichtval value.
        /// </summary>
        private static Belichting DefaultBuitenBelichting
        {
            get
            {
                Belichting belichting = new Belichting
                {
                    IsCameraLicht = false,
                    ToonSlagschaduw = true,
                    OmgevinglichtSterkte = 0.95,
                    LichtSchittering = 0.2,
                    LichtbronSterkte = 0.5,
                    SlagschaduwVerzadiging = 0.9
                };
                belichting.ZetLichtval(121.3, 50);
                return belichting;
            }
        }

        private static Belichting DefaultBinnenBelichting
        {
            get
            {
                Belichting belichting = new Belichting
                {
                    IsCameraLicht = false,
                    ToonSlagschaduw = true,
                    OmgevinglichtSterkte = 0.7,
                    LichtSchittering = 0.2,
                    LichtbronSterkte = 0.5,
                    SlagschaduwVerzadiging = 0.7
                };
                belichting.ZetLichtval(121.3, 80);
                return belichting;
            }
        }

        /// <summary>
        /// Chooses the preset by Afsnijden, as the Afsnijden setter does, and ignores direction, so
        /// a turned light still counts as default.
        /// </summary>
        public bool HeeftDefaultBelichting
        {
            get
            {
                return string.IsNullOrEmpty(Afsnijden) ? HeeftBelichting(DefaultBuitenBelichting, true) : HeeftBelichting(DefaultBinnenBelichting, true);
            }
        }
    }
}
