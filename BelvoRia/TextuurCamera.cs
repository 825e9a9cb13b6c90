/*
 * An orthographic camera whose view is set by a zoom width and height and a right and up shift in
 * normalised view units, with its modelview built by FirmamentCamera. Model and screen points are
 * converted with gluProject and gluUnProject against a fixed reference projection rather than the
 * current zoom. ZetZoom and ZetCentrum therefore compute absolute settings from screen positions
 * in the unzoomed view. Interactive zoom is disabled: ZoomSchaal is fixed at 1, Zoom does nothing
 * and no mouse modes are offered. Each setter raises OnCameraVeranderd, so methods that set
 * several values bracket them with SuspendUpdate and ResumeUpdate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DhGeometrie;
using FenleRexToolControls;

namespace BelvoRia
{
    public class TextuurCamera : Camera
    {
        /// <summary>
        /// 1 / sin 22.5 degrees, about 2.61. The near and far planes lie one unit either side of
        /// it, forming a depth slab of 2 units.
        /// </summary>
        internal static readonly float cAfstand = (float)(1 / Math.Sin(22.5 * cVanDegNaarRad)); // 2.61 
        private readonly ReadOnlyCollection<MuisModi> mOndersteundeMuisModi = Array.AsReadOnly(new MuisModi[] { });
        private double mVerschuivingRechts;
        private double mVerschuivingOmhoog;
        private double mZoomBreedte = 1.0;
        private double mZoomHoogte = 1.0;

        internal override ReadOnlyCollection<MuisModi> OndersteundeMuisModi
        {
            get
            {
                return mOndersteundeMuisModi;
            }
        }
        public override double ZoomSchaal
        {
            get
            {
                return 1.0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Clamped to -10..10. Like the other view setters, it resets mIsProjectieVers and raises
        /// OnCameraVeranderd.
        /// </summary>
        private double VerschuivingRechts
        {
            get
            {
                return mVerschuivingRechts;
            }
            set
            {
                mVerschuivingRechts = value;
                mVerschuivingRechts = Math.Max(mVerschuivingRechts, -10.0);
                mVerschuivingRechts = Math.Min(mVerschuivingRechts, 10.0);
                mIsProjectieVers = false;
                OnCameraVeranderd();
            }
        }
        private double VerschuivingOmhoog
        {
            get
            {
                return mVerschuivingOmhoog;
            }
            set
            {
                mVerschuivingOmhoog = value;
                mVerschuivingOmhoog = Math.Max(mVerschuivingOmhoog, -10.0);
                mVerschuivingOmhoog = Math.Min(mVerschuivingOmhoog, 10.0);
                mIsProjectieVers = false;
                OnCameraVeranderd();
            }
        }
        public DhGePunt Centrum
        {
            get
            {
                return GeefCentrum();
            }
            set
            {
                ZetCentrum(value);
            }
        }
        /// <summary>
        /// The lower bound 0.000001 keeps the orthographic box from collapsing, for example when
        /// both points given to ZetZoom land on the same screen position.
        /// </summary>
        private double ZoomBreedte
        {
            get
            {
                return mZoomBreedte;
            }
            set
            {
                mZoomBreedte = Math.Max(value, 0.000001);
                mIsProjectieVers = false;
                OnCameraVeranderd();
            }
        }
        public double ZoomHoogte
        {
            get
            {
                return mZoomHoogte;
            }
            set
            {
                mZoomHoogte = Math.Max(value, 0.000001);
                mIsProjectieVers = false;
                OnCameraVeranderd();
            }
        }

        public TextuurCamera()
            : base()
        {
        }

        public TextuurCamera(TextuurCamera Andere)
            : base(Andere)
        {
            VerschuivingRechts = Andere.VerschuivingRechts;
            VerschuivingOmhoog = Andere.VerschuivingOmhoog;
            ZoomBreedte = Andere.ZoomBreedte;
            ZoomHoogte = Andere.ZoomHoogte;
            ResumeUpdate();
        }

        internal override void Zoom(double Dummy)
        {
            // niet ondersteund
        }

        /// <summary>
        /// Uses only the first two points, treated as opposite corners and projected to
        /// reference-screen pixels. Zoom is the span divided by the viewport size, and the shift is
        /// 1 minus twice the centre divided by the size. For example, with width 800 and x at 400
        /// and 800: ZoomBreedte = 400/800 = 0.5 and VerschuivingRechts = 1 - 1200/800 = -0.5.
        /// MaakProjectieMatrix turns this into x from 0 to 1, the right half of the view.
        /// </summary>
        public void ZetZoom(DhGePunten Punten)
        {
            if (Punten.Count < 2) return; //Er moet minimaal 2 punt zijn om te kijken naar wat de xmax,ymax, xmin, ymin waardes zijn.
            double lXPScherm = 0;
            double lXMin = double.MaxValue;
            double lXMax = double.MinValue;
            double lYPScherm = 0;
            double lYMin = double.MaxValue;
            double lYMax = double.MinValue;
            //ontdek wat de minimum en maximale waardes zijn van ingegeven punten. en die omzetten naar schermpunten
            for (int i = 0; i < 2; i++)
            {
                DhGePunt p = Punten[i];
                ConverteerVanModelNaarScherm(p, out lXPScherm, out lYPScherm);
                lXMin = Math.Min(lXMin, lXPScherm);
                lXMax = Math.Max(lXMax, lXPScherm);
                lYMin = Math.Min(lYMin, lYPScherm);
                lYMax = Math.Max(lYMax, lYPScherm);
            }
            SuspendUpdate();

            ZoomBreedte = (lXMax - lXMin) / mBreedte;
            ZoomHoogte = (lYMax - lYMin) / mHoogte;
            VerschuivingRechts = 1 - ((lXMin + lXMax) / mBreedte);
            VerschuivingOmhoog = 1 - ((lYMin + lYMax) / mHoogte);

            ResumeUpdate();
        }

        /// <summary>
        /// Builds two opposite corners of a rectangle centred on the current view centre and facing
        /// the camera. hb lies horizontally across the heading and hh up the tilted view plane,
        /// each of half length. Sizes below 1 become 1. For example, Richting 0 and Helling 0 give
        /// hb = (0, -W/2, 0) and hh = (0, 0, H/2).
        /// </summary>
        public void ZetZoom(double RechthoekBreedte, double RechthoekHoogte)
        {
            RechthoekBreedte = Math.Max(RechthoekBreedte, 1);
            RechthoekHoogte = Math.Max(RechthoekHoogte, 1);
            var lSinRi = Math.Sin(Richting * cVanDegNaarRad);
            var lCosRi = Math.Cos(Richting * cVanDegNaarRad);
            var lSinHo = Math.Sin(Helling * cVanDegNaarRad);
            var lCosHo = Math.Cos(Helling * cVanDegNaarRad);
            var hb = ((0.5 * RechthoekBreedte) * new DhGeRichting(lSinRi, -lCosRi, 0));
            var hh = ((0.5 * RechthoekHoogte) * new DhGeRichting(lSinHo * lCosRi, lSinHo * lSinRi, lCosHo));
            var lCent = GeefCentrum();
            var v = new DhGePunten();
            v.Add(lCent + (DhGePunt)hb + (DhGePunt)hh);
            v.Add(lCent - (DhGePunt)hb - (DhGePunt)hh);
            ZetZoom(v);
        }

        /// <summary>
        /// Zoom 1 and shift 0 frame exactly the reference view that the conversions use.
        /// </summary>
        public override void ZetZichtStandaard()
        {
            SuspendUpdate();

            VerschuivingRechts = 0;
            VerschuivingOmhoog = 0;
            ZoomBreedte = 1;
            ZoomHoogte = 1;

            ResumeUpdate();
        }

        private void ZetCentrum(DhGePunt Centrum)
        {
            double lXScherm, lYScherm;
            ConverteerVanModelNaarScherm(Centrum, out lXScherm, out lYScherm);
            SuspendUpdate();

            // Inverse of GeefCentrum: with width 800, a screen x of 600 gives shift 1 - 1200/800 =
            // -0.5, and GeefCentrum maps -0.5 back to 0.5 * 1.5 * 800 = 600.
            VerschuivingRechts = 1 - ((2 * lXScherm) / mBreedte);
            VerschuivingOmhoog = 1 - ((2 * lYScherm) / mHoogte);

            ResumeUpdate();
        }

        private DhGePunt GeefCentrum()
        {
            var lCentrumX = (0.5 * (1 - mVerschuivingRechts)) * mBreedte;
            var lCentrumY = (0.5 * (1 - mVerschuivingOmhoog)) * mHoogte;
            DhGePunt lCentrum;
            ConverteerVanSchermNaarModel(lCentrumX, lCentrumY, out lCentrum);
            return lCentrum;
        }

        protected override void MaakProjectieMatrix(Matrix4x4 ProjectieMatrix)
        {
            MaakProjectieMatrix(mZoomBreedte, mZoomHoogte, mVerschuivingRechts, mVerschuivingOmhoog, ProjectieMatrix);
        }

        /// <summary>
        /// The box spans ±ZoomBreedte by ±ZoomHoogte, moved by minus the shifts. A positive
        /// VerschuivingRechts therefore moves the visible window toward negative x.
        /// </summary>
        private void MaakProjectieMatrix(double ZoomBreedte, double ZoomHoogte, double VerschuivingRechts, double VerschuivingOmhoog, Matrix4x4 ProjectieMatrix)
        {
            var lRechterZijde = (float)ZoomBreedte;
            var lLinkerZijde = -lRechterZijde;
            var lBovenZijde = (float)ZoomHoogte;
            var lOnderZijde = -lBovenZijde;
            var lHorVers = (float)(-1.0 * VerschuivingRechts);
            var lVerVers = (float)(-1.0 * VerschuivingOmhoog);

            lLinkerZijde += lHorVers;
            lRechterZijde += lHorVers;
            lOnderZijde += lVerVers;
            lBovenZijde += lVerVers;

            var lDichtbij = cAfstand - 1;
            var lVerweg = cAfstand + 1;
            ProjectieMatrix.LoadOrtho(lLinkerZijde, lRechterZijde, lOnderZijde, lBovenZijde, lDichtbij, lVerweg);
        }

        protected override void MaakModelviewMatrix(Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
        {
            FirmamentCamera.MaakModelviewMatrix(mRichting, mHelling, mRolhoek, mStelselStraal, mModelCentrum, ModelviewMatrix, RotatieMatrix);
        }

        /// <summary>
        /// Distances are divided by mStelselStraal, the same radius that
        /// FirmamentCamera.MaakModelviewMatrix receives.
        /// </summary>
        internal override double SchaalNaarModelview(double Afstand)
        {
            return Afstand / mStelselStraal;
        }

        /// <summary>
        /// Window depth 0.5 is the middle of the default depth range, giving one point on the ray
        /// under the pixel. The reference projection keeps the result independent of the current
        /// zoom and shift.
        /// </summary>
        private void ConverteerVanSchermNaarModel(double XScherm, double YScherm, out DhGePunt PuntModel)
        {
            int[] lViewport = { 0, 0, mBreedte, mHoogte };
            double[] lModelview = Array.ConvertAll(ModelviewMatrix.Raw, F => (double)F);
            var lProjectie = new Matrix4x4();
            FirmamentCamera.MaakProjectieMatrix(1.0f, true, 1.0, 0.0, 0.0, lProjectie);
            double[] lProjectiematrix = Array.ConvertAll(lProjectie.Raw, F => (double)F);
            double lZ = +0.5;
            double lXModel = 0;
            double lYModel = 0;
            double lZModel = 0;
            OpenGL.GLU.gluUnProject(XScherm, YScherm, lZ, lModelview, lProjectiematrix, lViewport, ref lXModel, ref lYModel, ref lZModel);
            PuntModel = new DhGePunt(lXModel, lYModel, lZModel);
        }

        /// <summary>
        /// The depth output is discarded; only window x and y are returned, in pixels of the
        /// reference view.
        /// </summary>
        private void ConverteerVanModelNaarScherm(DhGePunt PuntModel, out double XScherm, out double YScherm)
        {
            int[] lViewport = { 0, 0, mBreedte, mHoogte };
            double[] lModelview = Array.ConvertAll(ModelviewMatrix.Raw, F => (double)F);
            var lProjectie = new Matrix4x4();
            FirmamentCamera.MaakProjectieMatrix(1.0f, true, 1.0, 0.0, 0.0, lProjectie);
            double[] lProjectiematrix = Array.ConvertAll(lProjectie.Raw, F => (double)F);
            XScherm = 0;
            YScherm = 0;
            double lZ = 0;
            OpenGL.GLU.gluProject(PuntModel.x, PuntModel.y, PuntModel.z, lModelview, lProjectiematrix, lViewport, ref XScherm, ref YScherm, ref lZ);
        }


    }
}
