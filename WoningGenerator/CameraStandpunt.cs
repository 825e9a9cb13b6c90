/*
 * Stores a named camera viewpoint: eye and target coordinates as strings, angles, lighting,
 * section settings, camera kind and field of view, each raising PropertyChanged when changed.
 * UpdateViewerCamera passes this object to Woning.GeefCameraLokatie for a position and a target
 * point and then sets up the 3D viewer's camera to match. Through IExtensibleDataObject, data
 * contract deserialization keeps members this type does not declare in ExtensionData, so they are
 * written out again; ZoomSchaal is not serialized because it is derived from Kijkhoek.
 */
using BelvoRia;
using Dh3DViewer;
using DhGeometrie;
using FenleRexToolControls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace WoningGenerator
{
    [DebuggerDisplay("{Naam}")]
    public class CameraStandpunt : INotifyPropertyChanged, IExtensibleDataObject
    {
        private string mNaam;
        public string Naam
        {
            get { return mNaam; }
            // Naam uses the overload that also passes the old and new name to listeners.
            set { var v = Naam; mNaam = value; if (v != Naam) OnPropertyChanged("Naam", v, Naam); }
        }

        private string mX;
        /// <summary>
        /// The coordinate strings are not read here; UpdateViewerCamera only hands this object to
        /// Woning.GeefCameraLokatie.
        /// </summary>
        public string X
        {
            get { return mX; }
            set { var v = X; mX = value; if (v != X) OnPropertyChanged("X"); }
        }

        private string mY;
        public string Y
        {
            get { return mY; }
            set { var v = Y; mY = value; if (v != Y) OnPropertyChanged("Y"); }
        }

        private string mZ;
        public string Z
        {
            get { return mZ; }
            set { var v = Z; mZ = value; if (v != Z) OnPropertyChanged("Z"); }
        }

        private string mDoelX;
        public string DoelX
        {
            get { return mDoelX; }
            set { var v = DoelX; mDoelX = value; if (v != DoelX) OnPropertyChanged("DoelX"); }
        }

        private string mDoelY;
        public string DoelY
        {
            get { return mDoelY; }
            set { var v = DoelY; mDoelY = value; if (v != DoelY) OnPropertyChanged("DoelY"); }
        }

        private string mDoelZ;
        public string DoelZ
        {
            get { return mDoelZ; }
            set { var v = DoelZ; mDoelZ = value; if (v != DoelZ) OnPropertyChanged("DoelZ"); }
        }

        private Invalshoek mInvalshoek;
        public Invalshoek Invalshoek
        {
            get { return mInvalshoek; }
            set { var v = Invalshoek; mInvalshoek = value; if (v != Invalshoek) OnPropertyChanged("Invalshoek"); }
        }

        private Belichting mBelichting;
        public Belichting Belichting
        {
            // When no lighting is set, each read returns a new default Belichting that is not
            // stored, so changes to that object are lost unless it is assigned back.
            get { return mBelichting ?? new Belichting { IsCameraLicht = false, LichtbronSterkte = .4, LichtSchittering = 0, Lichtval = new DhGeRichting(-1, 2, -3), OmgevinglichtSterkte = .45, SlagschaduwVerzadiging = 0.5, ToonSlagschaduw = true }; }
            set { var v = Belichting; mBelichting = value; if (v != Belichting) OnPropertyChanged("Belichting"); }
        }

        private string mTekening;
        public string Tekening
        {
            get { return mTekening; }
            set { var v = Tekening; mTekening = value; if (v != Tekening) OnPropertyChanged("Tekening"); }
        }

        private Invalshoek mInvalshoek2D;
        public Invalshoek Invalshoek2D
        {
            get { return mInvalshoek2D; }
            set { var v = Invalshoek2D; mInvalshoek2D = value; if (v != Invalshoek2D) OnPropertyChanged("Invalshoek2D"); }
        }

        private string mAfsnijden;
        public string Afsnijden
        {
            get { return mAfsnijden; }
            set { var v = Afsnijden; mAfsnijden = value; if (v != Afsnijden) OnPropertyChanged("Afsnijden"); }
        }

        private SnijRichting mSnijRichting;
        public SnijRichting SnijRichting
        {
            get { return mSnijRichting; }
            set { var v = SnijRichting; mSnijRichting = value; if (v != SnijRichting) OnPropertyChanged("SnijRichting"); }
        }

        private bool mIsFirmamentCamera = true;
        public bool IsFirmamentCamera
        {
            get { return mIsFirmamentCamera; }
            set { var v = IsFirmamentCamera; mIsFirmamentCamera = value; if (v != IsFirmamentCamera) OnPropertyChanged("IsFirmamentCamera"); }
        }

        private int mKijkhoek = 45;
        public int Kijkhoek
        {
            get { return mKijkhoek; }
            set 
            { 
                var v = Kijkhoek;
                mKijkhoek = value; 
                // The angle is clamped to 13..70 before comparing, so 90 stores 70, and setting 80
                // while it is already 70 raises nothing. The event is named "FOV", not "Kijkhoek".
                if (mKijkhoek < 13) mKijkhoek = 13;
                if (mKijkhoek > 70) mKijkhoek = 70;
                if (v != Kijkhoek) OnPropertyChanged("FOV"); 
            }
        }

        [IgnoreDataMember]
        public double ZoomSchaal
        {
            get
            {
                // The 50 is cast to double so the division is not integer division. Kijkhoek 50
                // gives 10^0 = 1, 25 gives 10^1 = 10, and 70 gives about 0.52.
                var d = ((double)50 / Kijkhoek);
                return Math.Pow(10, d - 1);
            }
            set
            {
                var schaal = value;
                var d = 1 + Math.Log10(schaal);
                // Inverse of the getter, truncated to int and then clamped: scale 10 gives 50 / 2
                // = 25 and scale 1 gives 50.
                this.Kijkhoek = (int)(50 / d);
            }
        }

        public CameraStandpunt()
        {
            mSnijRichting = new SnijRichting();
        }

        /// <summary>
        /// Goes through the setters, so Kijkhoek is clamped; the events find no subscribers yet.
        /// </summary>
        public CameraStandpunt(string naam, string x, string y, string z, string doelX, string doelY, string doelZ, bool isFirmamentCamera = true,int kijkhoek = 45)
        {
            this.Naam = naam;
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.DoelX = doelX;
            this.DoelY = doelY;
            this.DoelZ = doelZ;
            this.IsFirmamentCamera = isFirmamentCamera;
            this.Kijkhoek = kijkhoek;
            mSnijRichting = new SnijRichting();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
            }
        }

        #endregion

        /// <summary>
        /// Fields are set directly, so no events are raised. Belichting is copied through its
        /// getter, so an unset lighting becomes an explicit default copy in the result.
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
                mInvalshoek = Invalshoek,
                mInvalshoek2D = Invalshoek2D,
                mTekening = Tekening,
                mAfsnijden = Afsnijden,
                mSnijRichting = SnijRichting,
                mIsFirmamentCamera = IsFirmamentCamera,
                mKijkhoek = Kijkhoek,
                mBelichting = new Belichting(Belichting)
            };
        }

        public void UpdateViewerCamera(Dh3DViewer.Dh3DViewer viewer3D, Woning woning)
        {
            // Item1 is the eye position and Item2 the target point; the view direction is taken
            // from their difference.
            var vergelijking = woning.GeefCameraLokatie(this);
            var lokatie = vergelijking.Item1;
            var centrum = vergelijking.Item2;

            // The viewer's camera is replaced only when its kind does not match, so an existing
            // camera of the right kind keeps its state; a new FirmamentCamera starts at zoom scale
            // 4.
            if (this.IsFirmamentCamera && !(viewer3D.Camera is FirmamentCamera))
            {
                viewer3D.Camera = new FirmamentCamera();
                viewer3D.Camera.ZoomSchaal = 4;
            }
            else if (!this.IsFirmamentCamera && viewer3D.Camera is FirmamentCamera)
            {
                viewer3D.Camera = new TerreinCamera();
            }
            viewer3D.Camera.Kijkrichting = new DhGeRichting(centrum - lokatie);
            // A FirmamentCamera turns around the target, so only its Centrum is set and this
            // viewpoint's ZoomSchaal is not applied; the other branch places the camera at the eye
            // position and uses the zoom derived from Kijkhoek.
            if (viewer3D.Camera is FirmamentCamera)
            {
                (viewer3D.Camera as FirmamentCamera).Centrum = centrum;
                viewer3D.Tools.MuisModus = MuisModi.Firmament;
            }
            else
            {
                viewer3D.Camera.ZoomSchaal = this.ZoomSchaal;
                (viewer3D.Camera as TerreinCamera).Positie = lokatie;
                viewer3D.Tools.MuisModus = MuisModi.BrowseGrond;
            }
        }

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return mObsoleteProperties;
            }
            set
            {
                mObsoleteProperties = value;
            }
        }
        private ExtensionDataObject mObsoleteProperties;
    }
}
