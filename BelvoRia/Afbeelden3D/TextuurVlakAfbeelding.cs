/*
 * Draws a flat surface with an image texture (Tableau) and optionally a bump map, extending the
 * plain surface drawing of VlakAfbeelding. ZetTextuurCoor sets the texture coordinates, tangent
 * and bitangent once. In OpenGL33 mode it uploads the coordinates to a second buffer, and the
 * AfbeeldModus setter rebuilds both buffers when the mode changes. Each texture property calls
 * Afmelden on the texture it replaces and Aanmelden on the new one, and Dispose calls Afmelden on
 * both. Colourless draws go to the base class, coloured shader draws go through TekenInternSL, and
 * the fixed-function draw uses only Tableau.
 */
namespace Afbeelden3D {
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using DhGeometrie;
	using OpenGL;
	using BelvoRia;

	internal class TextuurVlakAfbeelding : VlakAfbeelding {//------------------- TextuurVlakAfbeelding

		protected Single[] mTangent;
		protected Single[] mBiTangent;
		protected Single[] mTextuurCoor;
		protected ITexture mTableau;
		protected ITexture mBumpmap;
		/// <summary>
		/// Holds the blend colour as R, G, B, A bytes, or null when none is set.
		/// </summary>
		protected Byte[] mMengKleur;


		public Single[] Tangent {
			get {
				return mTangent;
			}
		}


		public Single[] BiTangent {
			get {
				return mBiTangent;
			}
		}


		public Single[] TextuurCoor {
			get {
				return mTextuurCoor;
			}
		}


		public ITexture Tableau {
			get {
				return mTableau;
			}
			// Afmelden on the outgoing texture pairs with the Aanmelden on the incoming one.
			// Assigning the same texture again calls both on it.
			set {
				if (mTableau != null) {
					mTableau.Afmelden();
				}
				mTableau = value;
				if (mTableau != null) {
					mTableau.Aanmelden();
				}
			}
		}


		public ITexture Bumpmap {
			get {
				return mBumpmap;
			}
			set {
				if (mBumpmap != null) {
					mBumpmap.Afmelden();
				}
				mBumpmap = value;
				if (mBumpmap != null) {
					mBumpmap.Aanmelden();
				}
			}
		}


		public Color? MengKleur {
			get {
				// The stored order is RGBA, so alpha is read from index 3.
				return mMengKleur == null ? (Color?)null
						: Color.FromArgb(mMengKleur[3], mMengKleur[0], mMengKleur[1], mMengKleur[2]);
			}
			set {
				if (value != null) {
					mMengKleur = new byte[] {
							value.Value.R,
							value.Value.G,
							value.Value.B,
							value.Value.A };
					// This is the float copy for glUniform4fv; a byte of 128 becomes about 0.502.
					// Clearing the colour resets the copy to four zeros.
					mMengKleurF = new Single[4];
					for (int i = 0; i < 4; i++) {
						mMengKleurF[i] = (float)mMengKleur[i] / 255.0F;
					}
				} else {
					mMengKleur = null;
					mMengKleurF = new Single[4];
				}
			}
		}


		public override Afbeeldingen.AfbeeldModi AfbeeldModus {
			get {
				return mAfbeeldModus;
			}
			// On a real change, the old buffers are deleted. In OpenGL33 mode, buffer 0 is
			// refilled with vertices, and buffer 1 with texture coordinates when they exist,
			// matching the indices TekenInternSL binds.
			internal set {
				if (mIsDisposed) {
					return;
				}
				if (mAfbeeldModus != value) {
					mAfbeeldModus = value;
					if (mBufferNamen != null && mBufferNamen.Length > 0) {
						GL.glDeleteBuffers(mBufferNamen);
						mBufferNamen = null;
					}
					if (mAfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33) {
						mBufferNamen = new uint[mTextuurCoor == null ? 1 : 2];
						GL.glGenBuffers(mBufferNamen);
						GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
						GL.glBufferData(GL.GL_ARRAY_BUFFER, mVertexCoor, GL.GL_STATIC_DRAW);
						if (mTextuurCoor != null) {
							GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[1]);
							GL.glBufferData(GL.GL_ARRAY_BUFFER, mTextuurCoor, GL.GL_STATIC_DRAW);
						}
					}
				}
			}
		}


		protected Single[] mMengKleurF = new Single[4];


		public TextuurVlakAfbeelding(Color Kleur, float SchitteringMateriaal, DhGePunten[] Punten)
				  : base(Color.FromArgb(255, Kleur), SchitteringMateriaal, Punten) {
		}


		public TextuurVlakAfbeelding(Color Kleur, Color? MengKleur
				  , float SchitteringMateriaal, DhGePunten[] Punten)
				  : this(Kleur, SchitteringMateriaal, Punten) {
			this.MengKleur = MengKleur;
		}


		public TextuurVlakAfbeelding(Color Kleur
				  , float SchitteringMateriaal, DhGePunten[] Punten
				  , DhGePunten TextuurCoor, DhGeRichting Tangent, DhGeRichting BiTangent
				  , ITexture Tableau, ITexture Bumpmap)
				  : this(Kleur, SchitteringMateriaal, Punten) {
			// Without either texture, the surface is disposed at once. ZetTextuurCoor can also
			// dispose it, so textures are assigned only if it survived. Otherwise an Aanmelden
			// would get no matching Afmelden, because Dispose acts only once.
			if (Tableau != null || Bumpmap != null) {
				ZetTextuurCoor(TextuurCoor, Tangent, BiTangent);
				if (!mIsDisposed) {
					this.Tableau = Tableau;
					this.Bumpmap = Bumpmap;
				}
			} else {
				Dispose();
			}
		}


		public TextuurVlakAfbeelding(Color Kleur, Color? MengKleur
				  , float SchitteringMateriaal, DhGePunten[] Punten
				  , DhGePunten TextuurCoor, DhGeRichting Tangent, DhGeRichting BiTangent
				  , ITexture Tableau, ITexture Bumpmap)
				  : this(Kleur, SchitteringMateriaal, Punten, TextuurCoor, Tangent, BiTangent
				  , Tableau, Bumpmap) {
			// The blend colour is set even if the chained constructor disposed the object, because
			// the MengKleur setter does not check mIsDisposed.
			this.MengKleur = MengKleur;
		}


		public override void Dispose() {
			if (!mIsDisposed) {
				if (mTableau != null) {
					mTableau.Afmelden();
				}
				mTableau = null;
				if (mBumpmap != null) {
					mBumpmap.Afmelden();
				}
				mBumpmap = null;
				base.Dispose();
			}
		}


		public override void TekenSL(double ZoomSchaal, bool Kleurloos = false) {
			if (Kleurloos) {
				base.TekenSL(ZoomSchaal, Kleurloos);
			} else {
				TekenInternSL(ZoomSchaal, false);
			}
		}


		public override void TekenSimpelSL(double ZoomSchaal) {
			// A tableau with alpha draws the shape through TekenInternSL in AlleenVorm mode, which
			// sets only the vorm texturing flag.
			if (mTableau?.HeeftAlpha == true) {
				TekenInternSL(ZoomSchaal, true);
			} else {
				base.TekenSimpelSL(ZoomSchaal);
			}
		}


		/// <summary>
		/// This needs buffer names 0 and 1, which exist only in OpenGL33 mode after texture
		/// coordinates are set. AlleenVorm skips colour, blend colour, material, normal and
		/// bumpmap. Afterwards the texturing flags return to 0 and the texture coordinate array is
		/// disabled, so later draws are untextured.
		/// </summary>
		private void TekenInternSL(double ZoomSchaal, bool AlleenVorm) {
			GL.glUniform1i(SP.ElemTypeUniform, SP.cElemTypeVlak);
			if (!AlleenVorm) {
				GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
				GL.glUniform4fv(SP.MengKleurUniform, 1, mMengKleurF);
				GL.glUniform1f(SP.SchitteringMateriaalUniform, mSchitteringMateriaal);
				GL.glVertexAttrib3fv(SP.NormaalAttribute, mNormaal);
			}
			GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
			GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);
			if (mTableau != null) {
				GL.glActiveTexture(SP.TableauTextureUnit);
				GL.glBindTexture(GL.GL_TEXTURE_2D, mTableau.ID);
				if (!AlleenVorm) {
					GL.glUniform1i(SP.TableauTexturingUniform, 1);
				} else {
					GL.glUniform1i(SP.TableauVormTexturingUniform, 1);
				}
			}
			if (mBumpmap != null && !AlleenVorm) {
				// The tangent is set as a constant vertex attribute and the bitangent as a
				// uniform; both were normalised in ZetTextuurCoor.
				GL.glVertexAttrib3fv(SP.TangentAttribute, mTangent);
				GL.glUniform3fv(SP.BiTangentUniform, 1, mBiTangent);
				GL.glActiveTexture(SP.BumpmapTextureUnit);
				GL.glBindTexture(GL.GL_TEXTURE_2D, mBumpmap.ID);
				GL.glUniform1i(SP.BumpmapTexturingUniform, 1);
			}
			GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[1]);
			GL.glVertexAttribPointer(SP.TextuurCoorAttribute, 2, GL.GL_FLOAT, false, 0, 0);
			GL.glEnableVertexAttribArray(SP.TextuurCoorAttribute);
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			GL.glDisable(GL.GL_CULL_FACE);
			GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
			GL.glPopAttrib();
			if (!AlleenVorm) {
				GL.glUniform1i(SP.TableauTexturingUniform, 0);
			} else {
				GL.glUniform1i(SP.TableauVormTexturingUniform, 0);
			}
			GL.glUniform1i(SP.BumpmapTexturingUniform, 0);
			GL.glDisableVertexAttribArray(SP.TextuurCoorAttribute);
		}


		public override unsafe void TekenFixed(double ZoomSchaal, bool Kleurloos = false) {
			if (Kleurloos) {
				base.TekenFixed(ZoomSchaal, Kleurloos);
				return;
			}
			// Without a tableau, nothing is drawn here; the bumpmap plays no part in
			// fixed-function drawing.
			if (mTableau == null) {
				return;
			}
			GL.glColor3ub(255, 255, 255);
			GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, mSchitteringMateriaalArray);
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			GL.glDisable(GL.GL_CULL_FACE);
			// Because culling is off, two-sided lighting is enabled for this draw and disabled
			// again after it.
			GL.glLightModeli(GL.GL_LIGHT_MODEL_TWO_SIDE, 1);
			// glActiveTexture is not part of OpenGL 1.1, so it is skipped in OpenGL11 mode.
			if (mAfbeeldModus != Afbeeldingen.AfbeeldModi.OpenGL11) {
				GL.glActiveTexture(GL.GL_TEXTURE0);
			}
			GL.glBindTexture(GL.GL_TEXTURE_2D, mTableau.ID);
			GL.glNormal3fv(mNormaal);
			fixed (void* pVertexCoor = mVertexCoor, pTextuurCoor = mTextuurCoor) {
				GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
				GL.glEnableClientState(GL.GL_TEXTURE_COORD_ARRAY);
				GL.glVertexPointer(3, GL.GL_FLOAT, 0, pVertexCoor);
				GL.glTexCoordPointer(2, GL.GL_FLOAT, 0, pTextuurCoor);
				GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
				GL.glDisableClientState(GL.GL_TEXTURE_COORD_ARRAY);
				GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
			}
			GL.glBindTexture(GL.GL_TEXTURE_2D, 0);
			GL.glLightModeli(GL.GL_LIGHT_MODEL_TWO_SIDE, 0);
			GL.glPopAttrib();
		}


		public void ZetTextuurCoor(DhGePunten TextuurCoor, DhGeRichting Tangent, DhGeRichting BiTangent) {
			if (mIsDisposed) {
				return;
			}
			// Texture coordinates can be set only once; later calls do nothing.
			if (mTextuurCoor != null) {
				// Mag niet nogmaals gezet worden.
				return;
			}
			int aantal = TextuurCoor.Count;
			// One coordinate pair is needed per vertex. On a mismatch, all texture data is cleared
			// and the surface is disposed.
			if (aantal != AantalVertices) {
				// Geen gelijke aantallen.
				mTextuurCoor = null;
				mTangent = null;
				mBiTangent = null;
				Dispose();
				return;
			}
			// Only x and y are kept, packed in pairs: 4 vertices give 8 floats, with u at even
			// indices and v at odd ones.
			mTextuurCoor = new Single[aantal * 2];
			for (int i = 0, j = 0; i < aantal; i++, j += 2) {
				mTextuurCoor[j] = (Single)TextuurCoor[i].x;
				mTextuurCoor[j + 1] = (Single)TextuurCoor[i].y;
			}
			// Normaliseer Tangent en BiTangent
			Tangent.Normaliseer();
			mTangent = new Single[] { (Single)Tangent.x, (Single)Tangent.y, (Single)Tangent.z };
			BiTangent.Normaliseer();
			mBiTangent = new Single[] { (Single)BiTangent.x, (Single)BiTangent.y, (Single)BiTangent.z };
			// Array.Resize keeps entry 0 and adds one slot, so only the second buffer is generated
			// and filled.
			if (mAfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33) {
				Array.Resize(ref mBufferNamen, 2);
				uint[] BufferNamen = new uint[1];
				GL.glGenBuffers(BufferNamen);
				mBufferNamen[1] = BufferNamen[0];
				GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[1]);
				GL.glBufferData(GL.GL_ARRAY_BUFFER, mTextuurCoor, GL.GL_STATIC_DRAW);
			}
		}


	}//class TextuurVlakAfbeelding

}//namespace Afbeelden3D
