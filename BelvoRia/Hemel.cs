/*
 * Draws a textured sky dome behind a terrain view. ZetSkyDome builds a dome mesh of rings and
 * columns on a unit sphere from a texture file and a vertical range, replacing any earlier dome
 * via WisHemel. Teken then draws it with its own projection and a rotation-only modelview, so only
 * the camera's orientation moves the sky. Drawing happens only while a dome exists and the camera
 * is a TerreinCamera. It is skipped after Dispose and on the instance returned by Inactief.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Afbeelden3D;
using OpenGL;

namespace BelvoRia
{
    public class Hemel
    {
        /// <summary>
        /// Column count around the full circle, 5 degrees each. The ring count is scaled from it by
        /// the range, so Bereik 90 gives 18 rings and 180 gives 36.
        /// </summary>
        private const int cAantalSegmenten = 72;
        private readonly Afbeeldingen mModelAfbeeldingen;
        private readonly Diensten mViewportDiensten;
        /// <summary>
        /// Reused each frame: Teken overwrites them through MaakProjectieMatrix and
        /// MaakModelviewMatrix before drawing.
        /// </summary>
        protected readonly Matrix4x4 mProjectieMatrix = new Matrix4x4();
        protected readonly Matrix4x4 mModelviewMatrix = new Matrix4x4();
        protected readonly Matrix3x3 mRotatieMatrix = new Matrix3x3();
        private BasisAfbeelding mHemelAfb;

        private bool mIsDisposed;

        /// <summary>
        /// Each access returns a new instance already marked disposed. ZetSkyDome and Teken
        /// therefore return at once, and WisHemel finds nothing to free.
        /// </summary>
        internal static Hemel Inactief
        {
            get
            {
                return new Hemel();
            }
        }
        public bool IsEmpty
        {
            get
            {
                return mHemelAfb == null;
            }
        }
        public bool IsToepasbaar
        {
            get
            {
                return mHemelAfb != null && mViewportDiensten.Camera is TerreinCamera;
            }
        }
        public bool IsDisposed
        {
            get
            {
                return mIsDisposed;
            }
        }

        internal Hemel(Afbeeldingen ModelAfbeeldingen, Diensten ViewportDiensten)
        {
            if (ModelAfbeeldingen == null)
                throw new ArgumentNullException("Geen modelafbeeldingen aangeleverd.");
            mModelAfbeeldingen = ModelAfbeeldingen;

            if (ViewportDiensten == null)
                throw new ArgumentNullException("Geen viewportdiensten aangeleverd.");
            mViewportDiensten = ViewportDiensten;
        }

        private Hemel() // Inactief
        {
            mIsDisposed = true;
        }

        internal void Dispose()
        {
            WisHemel();
            mIsDisposed = true;
        }

        /// <summary>
        /// Produces an interleaved array of (LatitudeBands+1)*(LongitudeBands+1) vertices, 8 floats
        /// each, and LatitudeBands*LongitudeBands*6 triangle indices. Theta runs from 0 at the
        /// zenith (z = 1) to LatitudeRange, so 90 degrees ends at the horizon ring z = 0 and 180 at
        /// the nadir. Phi runs once around, offset by YAsTovNoord. For 18 by 72 bands that is 1387
        /// vertices (11096 floats) and 7776 indices.
        /// </summary>
        private static void MaakSkyDome(int LatitudeBands, int LongitudeBands, double LatitudeRange, double YAsTovNoord, bool MercatorProjectie, bool FrontFacingCounterClockwise,
            out float[] VerticesData, out int[] Indices)
        {
            // Clamped to 90..180 degrees, as ZetSkyDome also does before calling.
            LatitudeRange = Math.Max(LatitudeRange, 90.0);
            LatitudeRange = Math.Min(LatitudeRange, 180.0);
            LatitudeRange *= Diensten.cVanDegNaarRad; // verander naar radialen
            double lOffsetNoord = YAsTovNoord * Diensten.cVanDegNaarRad; // verander naar radialen en corrigeer met de oriëntatie van het model

            // genereer de vertices en texturecoördinaten
            var lVertices = new List<float>();
            for (int latNumber = 0; latNumber <= LatitudeBands; latNumber++)
            {
                float lTu = 0;
                float lTv = 0;
                var lThet = (double)latNumber / LatitudeBands;
                var lTheta = lThet * LatitudeRange;
                var lSinTheta = Math.Sin(lTheta);
                var lCosTheta = Math.Cos(lTheta);
                if (MercatorProjectie)
                {
                    lTv = (float)(1.0 - lThet);
                }
                // The loop runs to LongitudeBands inclusive, so the first and last columns share a
                // position but get separate texture coordinates. With Mercator mapping the last
                // column reaches u = 1 instead of wrapping back to 0.
                for (int longNumber = 0; longNumber <= LongitudeBands; longNumber++)
                {
                    double lLong = (double)longNumber / LongitudeBands;
                    double lPhi = (2.0 * Math.PI) * lLong + lOffsetNoord;
                    var lSinPhi = Math.Sin(lPhi);
                    var lCosPhi = Math.Cos(lPhi);
                    float lDx = (float)(lSinPhi * lSinTheta);
                    float lDy = (float)(lCosPhi * lSinTheta);
                    float lDz = (float)(lCosTheta);

                    // texturecoördinaten
                    if (MercatorProjectie)
                    {
                        lTu = (float)lLong;
                    }
                    else
                    {
                        // Without Mercator the texture is read as a disc. The zenith maps to the
                        // centre (0.5, 0.5), and the radius grows with the ring fraction up to 0.5
                        // at the last ring; for example, at half the range, phi 0 gives (0.5,
                        // 0.75).
                        var lLat = 0.5 * lThet;
                        lTu = (float)(0.5 + lSinPhi * lLat); // textuurcoördinaat
                        lTv = (float)(0.5 + lCosPhi * lLat); // textuurcoördinaat
                    }

                    // per vertex 8 waarden: 3 voor de positie, 3 voor de naar binnen gerichte normaal en 2 voor de textuurcoördinaat
                    lVertices.Add(lDx);
                    lVertices.Add(lDy);
                    lVertices.Add(lDz);
                    lVertices.Add(-lDx);
                    lVertices.Add(-lDy);
                    lVertices.Add(-lDz);
                    lVertices.Add(lTu);
                    lVertices.Add(lTv);
                }
            }

            // de vertices zijn nu bekend, dus bereken de indices
            VerticesData = lVertices.ToArray();
            var lIndices = new List<int>();
            for (int latNumber = 0; latNumber < LatitudeBands; latNumber++)
            {
                for (int longNumber = 0; longNumber < LongitudeBands; longNumber++)
                {
                    // first is the vertex at this column of the current ring, second the same
                    // column one ring further. Each quad is split into two triangles whose winding
                    // follows FrontFacingCounterClockwise.
                    int first = (latNumber * (LongitudeBands + 1)) + longNumber;
                    int second = first + (LongitudeBands + 1);
                    if (FrontFacingCounterClockwise)
                    {
                        lIndices.Add(first);
                        lIndices.Add(second);
                        lIndices.Add(first + 1);
                        lIndices.Add(second);
                        lIndices.Add(second + 1);
                        lIndices.Add(first + 1);
                    }
                    else
                    {
                        lIndices.Add(first);
                        lIndices.Add(first + 1);
                        lIndices.Add(second);
                        lIndices.Add(second);
                        lIndices.Add(first + 1);
                        lIndices.Add(second + 1);
                    }
                }
            }
            Indices = lIndices.ToArray();
        }

        /// <summary>
        /// Bereik is the vertical extent in degrees, clamped to 90..180. It also sets the ring
        /// count; for example, Bereik 135 gives round(72*135/360) = 27 rings.
        /// </summary>
        public void ZetSkyDome(string Bestandsnaam, double Bereik, bool MercatorProjectie = false)
        {
            // bereik moet minimaal 90 en maximaal 180 graden zijn.

            if (mIsDisposed)
                return;

            // The old dome is freed first, so an empty name or a texture that cannot be loaded
            // leaves no sky rather than the previous one.
            WisHemel();
            if (string.IsNullOrEmpty(Bestandsnaam))
                return;

            mViewportDiensten.ActiveerRC(); // neem control van viewport voor opengl-commando's

            var lTextuur = mModelAfbeeldingen.GeefTextuur(Bestandsnaam);
            if (lTextuur == null) return;

            Bereik = Math.Max(Bereik, 90.0);
            Bereik = Math.Min(Bereik, 180.0);
            int lAantalSegmentenHor = (int)Math.Round((double)cAantalSegmenten * Bereik / 360.0, MidpointRounding.AwayFromZero);

            float[] lVertices = null;
            int[] lIndices = null;
            MaakSkyDome(lAantalSegmentenHor, cAantalSegmenten, Bereik, mViewportDiensten.YAsTovNoord, MercatorProjectie, true, out lVertices, out lIndices);
            // AfbeeldModus is copied from the model displays; it is the same mode Teken checks to
            // choose its drawing path.
            mHemelAfb = new TextuurVolumeAfbeelding(Color.Black, 0f, lVertices, lIndices, lTextuur, null);
            mHemelAfb.AfbeeldModus = mModelAfbeeldingen.AfbeeldModus;
        }

        public void WisHemel()
        {
            if (mHemelAfb != null)
            {
                mViewportDiensten.ActiveerRC(); // neem control van viewport voor opengl-commando's
                mHemelAfb.Dispose();
                mHemelAfb = null;
            }
        }

        internal void Teken()
        {
            if (mIsDisposed || !IsToepasbaar) return;
            mViewportDiensten.ActiveerRC(); // neem control van viewport voor opengl-commando's

            // bereken de projectie- en modelview-matrix (zie ook onder Schermen in Diensten)
            MaakProjectieMatrix(mProjectieMatrix);
            MaakModelviewMatrix(mModelviewMatrix, mRotatieMatrix);

            // tekenen skydome
            GL.glDepthMask((byte)GL.GL_FALSE);
            if (mModelAfbeeldingen.AfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33)
            {
                // zet de matrices op stapel en bereken de matrices en geef door aan shader
                float[] lProjectieMatrixOud = new float[16];
                GL.glGetUniformfv(SP.ShaderProgram, SP.ProjectieMatrixUniform, lProjectieMatrixOud);
                GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, mProjectieMatrix.Raw);
                float[] lModelviewMatrixOud = new float[16];
                GL.glGetUniformfv(SP.ShaderProgram, SP.ModelviewMatrixUniform, lModelviewMatrixOud);
                GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, mModelviewMatrix.Raw);
                float[] lRotatieMatrixOud = new float[9];
                GL.glGetUniformfv(SP.ShaderProgram, SP.RotatieMatrixUniform, lRotatieMatrixOud);
                GL.glUniformMatrix3fv(SP.RotatieMatrixUniform, 1, false, mRotatieMatrix.Raw);
                GL.glUniform1i(SP.VloedlichtUniform, 1);

                // teken
                mHemelAfb.Teken(mViewportDiensten.Camera.ZoomSchaal, false);

                // zet de matrices terug
                GL.glUniformMatrix4fv(SP.ProjectieMatrixUniform, 1, false, lProjectieMatrixOud);
                GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, lModelviewMatrixOud);
                GL.glUniformMatrix3fv(SP.RotatieMatrixUniform, 1, false, lRotatieMatrixOud);
                GL.glUniform1i(SP.VloedlichtUniform, 0);
            }
            else if (mModelAfbeeldingen.AfbeeldModus != Afbeeldingen.AfbeeldModi.ZonderRC)
            {
                GL.glMatrixMode(GL.GL_PROJECTION);
                GL.glPushMatrix();
                GL.glLoadMatrixf(mProjectieMatrix.Raw);

                GL.glMatrixMode(GL.GL_MODELVIEW);
                GL.glPushMatrix();
                GL.glLoadMatrixf(mModelviewMatrix.Raw);

                GL.glDisable(GL.GL_LIGHTING); // hemel wordt altijd gelijkmatig gezien! je moet het licht dus uitzetten
                mHemelAfb.Teken(mViewportDiensten.Camera.ZoomSchaal, false);
                GL.glEnable(GL.GL_LIGHTING);

                GL.glPopMatrix();
                GL.glMatrixMode(GL.GL_PROJECTION);
                GL.glPopMatrix();
                GL.glMatrixMode(GL.GL_MODELVIEW);
            }
            GL.glDepthMask((byte)GL.GL_TRUE);
        }

        /// <summary>
        /// The field of view shrinks with zoom as Fov / (1 + log10(ZoomSchaal)): zoom 1 keeps it,
        /// zoom 10 halves it. The far plane is the dome radius 1, and near distance w puts the
        /// near-plane corners at distance sqrt(w), inside the sphere. For example, Fov 60 with a
        /// square view: tan 30 squared is 1/3, so w = 1/(1 + 2/3) = 0.6 and the corners sit at
        /// about 0.77.
        /// </summary>
        private void MaakProjectieMatrix(Matrix4x4 ProjectieMatrix)
        {
            float lBreedte = ((float)mViewportDiensten.Breedte) / mViewportDiensten.Hoogte;
            double lFov = (mViewportDiensten.Camera as TerreinCamera).Fov;
            double lModel = 1.0 + Math.Log10(mViewportDiensten.Camera.ZoomSchaal);
            float lFovZoom = (float)(lFov / lModel);

            double w = Math.Tan(0.5 * lFovZoom * Diensten.cVanDegNaarRad);
            w = 1 / (1 + (w * w) * (1 + lBreedte * lBreedte));
            w = Math.Min(w, 0.99); // moet wel kleiner dan 1 zijn, anders tekenprobleem

            float lStraal = 1.0f;
            float lDichtbijAfstand = (float)(w * lStraal);
            ProjectieMatrix.LoadPerspective(lFovZoom, lBreedte, lDichtbijAfstand, lStraal);
        }

        /// <summary>
        /// Only rotations are loaded, with no translation, so the dome stays centred on the viewer
        /// whatever the camera position. The fixed quarter turns come first, then roll about X,
        /// tilt about Y and heading about Z, each negated and converted from degrees.
        /// </summary>
        private void MaakModelviewMatrix(Matrix4x4 ModelviewMatrix, Matrix3x3 RotatieMatrix)
        {
            ModelviewMatrix.LoadIdentity();

            // As uint these pick the quarter-turn overloads (one quarter about Y, three about X),
            // before the camera rotations.
            const uint cX_As = 3;
            const uint cY_As = 1;
            ModelviewMatrix.RotateY(cY_As);
            ModelviewMatrix.RotateX(cX_As);
            Camera lCamera = mViewportDiensten.Camera;
            ModelviewMatrix.RotateX((float)(-lCamera.Rolhoek * Diensten.cVanDegNaarRad));
            ModelviewMatrix.RotateY((float)(-lCamera.Helling * Diensten.cVanDegNaarRad));
            ModelviewMatrix.RotateZ((float)(-lCamera.Richting * Diensten.cVanDegNaarRad));

            // The 3x3 rotation part is copied out for the rotation uniform set in the OpenGL 3.3
            // path of Teken.
            RotatieMatrix.Load(ModelviewMatrix);
        }
    }
}
