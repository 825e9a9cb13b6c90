/*
 * Draws a volume mesh whose interleaved vertex data also carries texture coordinates and, when a
 * Bumpmap is given, tangents, through either the SP shader program or fixed-function client
 * arrays. Each vertex holds 8 floats, or 11 with a Bumpmap; texture coordinates sit at float 6 and
 * tangents at float 8. The Tableau and Bumpmap setters call Aanmelden on the new texture and
 * Afmelden on the old one, and Dispose calls Afmelden for both. Shader drawing sets texturing
 * flags, binds textures to the units SP gave its samplers, draws, then resets the flags because
 * the program is shared.
 */
using OpenGL;
using System;
using System.Drawing;

namespace Afbeelden3D
{
    internal class TextuurVolumeAfbeelding : VolumeAfbeelding
    {
        /// <summary>
        /// Float offsets within one vertex; times 4 they give byte offsets, so texture coordinates
        /// start at byte 24 and tangents at byte 32.
        /// </summary>
        protected readonly int mTextuurCoorOffset = 6;
        protected readonly int mTangentenOffset = 8;
        protected ITexture mTableau;
        protected ITexture mBumpmap;
        private float[] mTextuurCoor;
        protected byte[] mMengKleur;
        /// <summary>
        /// Normalised copy of mMengKleur sent as uMengKleur; four zeros when no MengKleur is set.
        /// </summary>
        protected float[] mMengKleurF = new float[4];

        /// <summary>
        /// Built on first read by copying two floats per vertex: with stride 8, source floats 6,7
        /// and 14,15 become entries 0,1 and 2,3; the array is then cached.
        /// </summary>
        public float[] TextuurCoor
        {
            get
            {
                if (mTextuurCoor == null)
                {
                    mTextuurCoor = new float[AantalVertices * 2];
                    int vertinbron = mTextuurCoorOffset;
                    int vertindoel = 0;
                    while (vertinbron < mVerticesData.Length)
                    {
                        Array.Copy(mVerticesData, vertinbron, mTextuurCoor, vertindoel, 2);
                        vertinbron += mVerticesDataStride;
                        vertindoel += 2;
                    }
                }
                return mTextuurCoor;
            }
        }

        public ITexture Tableau
        {
            get => mTableau;
            // Releases the old texture before registering the new one; assigning the same instance
            // calls Afmelden and then Aanmelden on it.
            set
            {
                if (mTableau != null)
                    mTableau.Afmelden();
                mTableau = value;
                if (mTableau != null)
                    mTableau.Aanmelden();
            }
        }

        public ITexture Bumpmap
        {
            get => mBumpmap;
            set
            {
                if (mBumpmap != null)
                    mBumpmap.Afmelden();
                mBumpmap = value;
                if (mBumpmap != null)
                    mBumpmap.Aanmelden();
            }
        }

        public Color? MengKleur
        {
            get
            {
                if (mMengKleur == null)
                    return null;
                // Stored as R,G,B,A, so alpha sits at index 3 and goes first in FromArgb.
                return Color.FromArgb(mMengKleur[3], mMengKleur[0], mMengKleur[1], mMengKleur[2]);
            }
            set
            {
                if (value != null)
                {
                    mMengKleur = new byte[] { value.Value.R, value.Value.G, value.Value.B, value.Value.A };
                    mMengKleurF = new float[4];
                    for (int inx = 0; inx < 4; inx++)
                        mMengKleurF[inx] = mMengKleur[inx] / 255.0F;
                }
                else
                {
                    mMengKleur = null;
                    mMengKleurF = new float[4];
                }

            }
        }

        /// <summary>
        /// Kleur is forced to alpha 255. With neither texture the object disposes itself at once;
        /// otherwise the stride is chosen and the textures go through the setters so they receive
        /// Aanmelden.
        /// </summary>
        public TextuurVolumeAfbeelding(Color Kleur, float SchitteringMateriaal, float[] VerticesData, int[] Indices, ITexture Tableau, ITexture Bumpmap)
            : base(Color.FromArgb(255, Kleur), SchitteringMateriaal, VerticesData, Indices)
        {
            if (Tableau != null || Bumpmap != null)
            {
                // 11 is the 8-float layout plus three tangent floats.
                mVerticesDataStride = (Bumpmap == null) ? 8 : 11;
                this.Tableau = Tableau;
                this.Bumpmap = Bumpmap;
            }
            else
                Dispose();
        }

        public TextuurVolumeAfbeelding(Color Kleur, Color? MengKleur, float SchitteringMateriaal, float[] VerticesData, int[] Indices, ITexture Tableau, ITexture Bumpmap)
            : this(Kleur, SchitteringMateriaal, VerticesData, Indices, Tableau, Bumpmap)
        {
            // Applied after the chained constructor, also when that one has already disposed the
            // object.
            this.MengKleur = MengKleur;
        }

        public override void Dispose()
        {
            // The mIsDisposed guard releases the textures only once; references are cleared before
            // the base releases its own resources.
            if (!mIsDisposed)
            {
                if (mTableau != null)
                    mTableau.Afmelden();
                mTableau = null;
                if (mBumpmap != null)
                    mBumpmap.Afmelden();
                mBumpmap = null;

                base.Dispose();
            }
        }

        /// <summary>
        /// Kleurloos drawing is left to the base class; otherwise the full textured path runs.
        /// </summary>
        public override void TekenSL(double ZoomSchaal, bool Kleurloos = false)
        {
            if (Kleurloos)
                base.TekenSL(ZoomSchaal, Kleurloos);
            else
                this.TekenInternSL(ZoomSchaal, false);
        }

        /// <summary>
        /// Only a Tableau with alpha needs the texture for the shape-only pass; every other case
        /// uses the base simple drawing.
        /// </summary>
        public override void TekenSimpelSL(double ZoomSchaal)
        {
            if (mTableau != null && mTableau.HeeftAlpha)
                TekenInternSL(ZoomSchaal, true);
            else
                base.TekenSimpelSL(ZoomSchaal);
        }

        /// <summary>
        /// AlleenVorm skips color, specular, normals and Bumpmap, and raises uTableauVormTexturing
        /// instead of uTableauTexturing; needs SP's program in use, mBufferNamen[0] as vertex
        /// buffer and mBufferNamen[1] as index buffer.
        /// </summary>
        private void TekenInternSL(double ZoomSchaal, bool AlleenVorm)
        {
            GL.glUniform1i(SP.ElemTypeUniform, SP.cElemTypeVolume);
            if (!AlleenVorm)
            {
                // aKleur has no array enabled, so this constant value applies to every vertex.
                GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
                GL.glUniform4fv(SP.MengKleurUniform, 1, mMengKleurF);
                GL.glUniform1f(SP.SchitteringMateriaalUniform, mSchitteringMateriaal);
            }
            GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
            // Byte stride is 4 * mVerticesDataStride, e.g. 44 bytes with a Bumpmap.
            GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, (uint)GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mVertexCoorOffset);
            if (!AlleenVorm)
            {
                GL.glVertexAttribPointer(SP.NormaalAttribute, 3, (uint)GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mNormalenOffset);
                GL.glEnableVertexAttribArray(SP.NormaalAttribute);
            }

            GL.glPushAttrib(8u); //bewaar de polygon-bits ivm het uitschakelen van cullface
            if (mTableau != null)
            {
                // Unit 0 matches the sampler index InitShaders gave uTableauSampler.
                GL.glActiveTexture(SP.TableauTextureUnit);
                GL.glBindTexture(GL.GL_TEXTURE_2D, mTableau.ID);
                if (!AlleenVorm)
                    GL.glUniform1i(SP.TableauTexturingUniform, 1);
                else
                    GL.glUniform1i(SP.TableauVormTexturingUniform, 1);
                if (mTableau.HeeftAlpha)
                    GL.glDisable(GL.GL_CULL_FACE);//alpha betekent transparatie, dan moeten onzichtbare vlakken zichtbaar worden.
            }

            if (mBumpmap != null && !AlleenVorm)
            {
                GL.glVertexAttribPointer(SP.TangentAttribute, 3, (uint)GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mTangentenOffset);
                GL.glEnableVertexAttribArray(SP.TangentAttribute);
                // Unit 2 matches the sampler index given to uBumpmapSampler.
                GL.glActiveTexture(SP.BumpmapTextureUnit);
                GL.glBindTexture(GL.GL_TEXTURE_2D, mBumpmap.ID);
                GL.glUniform1i(SP.BumpmapTexturingUniform, 1);
            }

            GL.glVertexAttribPointer(SP.TextuurCoorAttribute, 2, (uint)GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mTextuurCoorOffset);
            GL.glEnableVertexAttribArray(SP.TextuurCoorAttribute);

            GL.glBindBuffer(GL.GL_ELEMENT_ARRAY_BUFFER, mBufferNamen[1]);
            GL.glDrawElements(mPrimitiefType, mIndices.Length, (uint)GL.GL_UNSIGNED_INT);
            // Flags are reset because the program and its uniforms are shared with every element
            // drawn afterwards.
            if (!AlleenVorm)
                GL.glUniform1i(SP.TableauTexturingUniform, 0);
            else
                GL.glUniform1i(SP.TableauVormTexturingUniform, 0);
            GL.glUniform1i(SP.BumpmapTexturingUniform, 0);
            // The position array stays enabled, as InitShaders enabled it once for all drawing;
            // disabling an array that was never enabled has no effect.
            GL.glDisableVertexAttribArray(SP.NormaalAttribute);
            GL.glDisableVertexAttribArray(SP.TangentAttribute);
            GL.glDisableVertexAttribArray(SP.TextuurCoorAttribute);
            GL.glPopAttrib();//herstel cullface
        }

        /// <summary>
        /// Fixed-function path that feeds client arrays straight from mVerticesData; with no
        /// Tableau and Kleurloos false it draws nothing.
        /// </summary>
        public override void TekenFixed(double ZoomSchaal, bool Kleurloos = false)
        {
            if (Kleurloos)
            {
                base.TekenFixed(ZoomSchaal, Kleurloos);
                return;
            }
            if (mTableau != null)
            {
                unsafe
                {
                    // White current color, so modulation leaves the texture colors as they are.
                    GL.glColor3ub(255, 255, 255);
                    GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, mSchitteringMateriaalArray);
                    // glActiveTexture is not part of OpenGL 1.1, so it is skipped in that mode.
                    if (mAfbeeldModus != Afbeeldingen.AfbeeldModi.OpenGL11)
                        GL.glActiveTexture(GL.GL_TEXTURE0);
                    GL.glBindTexture(GL.GL_TEXTURE_2D, mTableau.ID);
                    // The pointers are valid only while the array is pinned, so the draw through
                    // TekenSimpelFixed must happen inside both fixed blocks.
                    fixed (float* texp = &mVerticesData[mTextuurCoorOffset])
                    {
                        GL.glEnableClientState(GL.GL_TEXTURE_COORD_ARRAY);
                        GL.glTexCoordPointer(2, GL.GL_FLOAT, 4 * mVerticesDataStride, (void*)texp);
                        fixed (float* nmp = &mVerticesData[mNormalenOffset])
                        {
                            GL.glEnableClientState(GL.GL_NORMAL_ARRAY);
                            GL.glNormalPointer(GL.GL_FLOAT, 4 * mVerticesDataStride, (void*)nmp);
                            base.TekenSimpelFixed(ZoomSchaal);
                            GL.glDisableClientState(GL.GL_NORMAL_ARRAY);
                        }
                        GL.glDisableClientState(GL.GL_TEXTURE_COORD_ARRAY);
                    }
                    // Restores the default texture binding after the draw.
                    GL.glBindTexture(GL.GL_TEXTURE_2D, 0);
                }
            }
        }


    }
}
