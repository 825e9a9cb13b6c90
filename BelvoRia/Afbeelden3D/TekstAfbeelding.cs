/*
 * Turns a string into a flat, filled 3D text shape on a plane and draws it with either
 * shader-based or fixed-function OpenGL. The constructor tessellates two sets of contours. The
 * supplied silhouette contours go into mSilouetCoor, which the simple draws use. The glyph
 * outlines from a GDI+ GraphicsPath go into the inherited vertex data, which the full draws use.
 * The constructor also builds mPositioneringMatrix. The full draws combine that matrix with the
 * current modelview; the simple draws use the silhouette points without it.
 */
namespace Afbeelden3D {

	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using DhGeometrie;
	using OpenGL;
	using BelvoRia;
	using FenleRex;

	internal class TekstAfbeelding : GeometrischeAfbeelding { // -------------- TekstAfbeelding

		protected string mTekst = string.Empty;
		protected string mLettertype;
		protected Matrix4x4 mPositioneringMatrix;
		protected float[] mSilouetCoor;
		protected uint mSilouetCoorPrimitiefType = GL.GL_INVALID_VALUE;


		public string Tekst {
			get {
				return mTekst;
			}
		}


		public string Lettertype {
			get {
				return mLettertype;
			}
		}


		public Matrix4x4 PositioneringMatrix {
			get {
				return mPositioneringMatrix;
			}
		}


		public int AantalSilouetCoor {
			get {
				// There are three floats per point, so a 12-float silhouette array gives 4; the
				// result is 0 while no silhouette exists.
				return mSilouetCoor == null ? 0 : mSilouetCoor.Length / 3;
			}
		}


		public float[] SilouetCoor {
			get {
				return mSilouetCoor;
			}
		}


		/// <summary>
		/// Alpha is forced to 255, but Color.Empty is passed on unchanged, because FromArgb(255,
		/// Color.Empty) would give opaque black instead of an empty colour.
		/// </summary>
		public TekstAfbeelding(Color Kleur,
				string Tekst, Font Lettertype,
				DhGeBasisVlakPlat Vlak, DhGeBoundingBox Omvang, DhGePunten[] SilouetCoor)
				: base(Kleur.IsEmpty ? Kleur : Color.FromArgb(255, Kleur)) {
			mTekst = Tekst;
			mLettertype = Lettertype.Name;
			// Tekenset.
			using (Tesselator tess = new Tesselator()) {
				try {
					// If tessellation throws or returns null, the object is disposed and
					// construction ends, leaving the positioning matrix and glyph vertices unset.
					tess.Tesseleer(SilouetCoor, out mSilouetCoor, out mSilouetCoorPrimitiefType);
				} catch (System.Exception ex) {
					Debug.Fail("Tesselatie is niet gelukt.", ex.Message);
					Dispose();
					return;
				}
				if (mSilouetCoor == null) {
					Debug.Fail("Tesselatie is niet gelukt.");
					Dispose();
					return;
				}
			}
			// Verschuivingsmatrix
			mPositioneringMatrix = new Matrix4x4();
			// The order is translate, then rotate. The outline origin moves to the global position
			// of the LinksBovenVoor corner, and the rotation turns the outline about that point.
			mPositioneringMatrix.LoadIdentity();
			DhGePunt punt = Vlak.TransformeerNaarGlobaal(Omvang.LinksBovenVoor);
			mPositioneringMatrix.Translate((float)punt.x, (float)punt.y, (float)punt.z);
			mPositioneringMatrix.Multiply(BepaalRotatieMatrix(Vlak));
			// Omschrijving tekenset.
			GraphicsPath Path = new GraphicsPath();
			Path.AddString(Tekst, Lettertype.FontFamily, (int)Lettertype.Style, Lettertype.Size, new PointF(0, 0), StringFormat.GenericDefault);
			Matrix Matrix = new Matrix();
			// 25.4 is millimetres per inch, so this converts path units at MediumDPI to
			// millimetres; at 96 DPI the factor is about 0.265. The negative Y flips the downward
			// GDI+ y axis, so glyphs stand upright and hang below the origin. Flatten replaces
			// curves with straight segments.
			float MedScale = 25.4F / Afbeeldingen.MediumDPI;
			Matrix.Scale(MedScale, -MedScale);
			Path.Flatten(Matrix);
			PointF[] PathCoor = Path.PathPoints;
			byte[] PathTypes = Path.PathTypes;
			List<DhGePunten> PuntenLijst = new List<DhGePunten>();
			DhGePunten Punten = new DhGePunten();
			// PathPoints and PathTypes run in parallel. Points collect into the current contour,
			// and the contour is stored when a point carries the CloseSubpath flag.
			for (int i = 0; i < PathTypes.Length; i++) {
				Punten.Add(new DhGePunt(PathCoor[i].X, PathCoor[i].Y, 0));
				if ((PathTypes[i] & (byte)PathPointType.CloseSubpath) != 0) {
					PuntenLijst.Add(Punten);
					Punten = new DhGePunten();
				}
			}
			DhGePunten[] Contouren = PuntenLijst.ToArray();
			using (Tesselator tess = new Tesselator()) {
				try {
					// This fills the inherited mVertexCoor and mPrimitiefType, which TekenSL and
					// TekenFixed draw.
					tess.Tesseleer(Contouren, out mVertexCoor, out mPrimitiefType);
				} catch (System.Exception ex) {
					Debug.Fail("Tesselatie is niet gelukt.", ex.Message);
					Dispose();
					return;
				}
				if (mVertexCoor == null) {
					Debug.Fail("Tesselatie is niet gelukt.");
					Dispose();
				}
			}
		} // TekstAfbeelding

		/// <summary>
		/// Each row of four holds the cosines of the angles between one plane direction (X, Y, then
		/// the normal) and the global X, Y and Z axes. For unit directions these cosines are the
		/// direction's components; a plane X along global Y gives 0, 1, 0.
		/// </summary>
		private static Matrix4x4 BepaalRotatieMatrix(DhGeBasisVlakPlat HetVlak) {
			// Bepaal het vlak waarop te tekenen
			DhGeRichting XAs = DhGeRichting.XAs();
			DhGeRichting YAs = DhGeRichting.YAs();
			DhGeRichting ZAs = DhGeRichting.ZAs();
			DhGeRichting XRict = HetVlak.XAs;
			DhGeRichting YRict = HetVlak.YAs;
			DhGeRichting Normaal = HetVlak.Normaal;
			// Roteer zodanig dat de tekst op dit vlak wordt getekend.
			// en lokaal in het vlak in het xy-vlak is.
			float[] matrix = new float[] {
				   (float)System.Math.Cos(DhGeRichting.Hoek(XRict, XAs)), (float)System.Math.Cos(DhGeRichting.Hoek(XRict, YAs)), (float)System.Math.Cos(DhGeRichting.Hoek(XRict, ZAs)),0,
				   (float)System.Math.Cos(DhGeRichting.Hoek(YRict, XAs)), (float)System.Math.Cos(DhGeRichting.Hoek(YRict, YAs)), (float)System.Math.Cos(DhGeRichting.Hoek(YRict, ZAs)),0,
				   (float)System.Math.Cos(DhGeRichting.Hoek(Normaal, XAs)), (float)System.Math.Cos(DhGeRichting.Hoek(Normaal, YAs)), (float)System.Math.Cos(DhGeRichting.Hoek(Normaal, ZAs)),0,
				   0,0,0,1 };
			return new Matrix4x4(matrix);
		} // BepaalRotatieMatrix


		public override void TekenSL(double ZoomSchaal, bool Kleurloos = false) {
			if (!Kleurloos) {
				if (IsOnzichtbaar) {
					return;
				}
				GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
			}
			GL.glUniform1i(SP.ElemTypeUniform, SP.cElemTypeTekst);
			// ModelViewMatrix tijdelijk vermenigvuldigen.
			float[] mvMat = new float[16];
			// The current modelview is read back and multiplied by the positioning matrix for this
			// draw. The saved mvMat is written back afterwards, so later elements don't inherit
			// the text placement.
			GL.glGetUniformfv(SP.ShaderProgram, SP.ModelviewMatrixUniform, mvMat);
			Matrix4x4 matrix = new Matrix4x4(mvMat);
			matrix.Multiply(mPositioneringMatrix);
			// Tekenen
			GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, matrix.Raw);
			GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]); // vertices
			GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			// Culling is turned off and then restored by the polygon-bit push and pop, so the text
			// shows from either side of the plane.
			GL.glDisable(GL.GL_CULL_FACE);
			GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
			GL.glPopAttrib();
			// Normale ModelView herstellen
			GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, mvMat);
		} // TekenSL


		public override void TekenSimpelSL(double ZoomSchaal) {
			GL.glUniform1i(SP.ElemTypeUniform, SP.cElemTypeVlak);
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			GL.glDisable(GL.GL_CULL_FACE);
			// Tekenen los van array buffer
			GL.glBindBuffer(GL.GL_ARRAY_BUFFER, 0);
			// With buffer 0 bound, the last argument is read as client memory, so the silhouette
			// is drawn straight from the managed array without the positioning matrix.
			GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, mSilouetCoor);
			GL.glDrawArrays(mSilouetCoorPrimitiefType, 0, AantalSilouetCoor);
			GL.glPopAttrib();
		} // TekenSimpelSL


		public override unsafe void TekenFixed(double ZoomSchaal, bool Kleurloos = false) {
			if (!Kleurloos) {
				if (IsOnzichtbaar) {
					return;
				}
				GL.glColor3ubv(mKleur);
			}
			GL.glPushMatrix();
			GL.glMultMatrixf(mPositioneringMatrix.Raw);
			// Switching off LIGHT0 and setting the global ambient to full white leaves only
			// uniform ambient light while lighting is on.
			GL.glPushAttrib(GL.GL_LIGHTING_BIT);
			GL.glDisable(GL.GL_LIGHT0);
			float[] Model_Ambient = { 1.0f, 1.0f, 1.0f, 1.0f };
			GL.glLightModelfv(GL.GL_LIGHT_MODEL_AMBIENT, Model_Ambient);
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			GL.glDisable(GL.GL_CULL_FACE);
			// Tekenen los van array buffer
			fixed (float* pVertexCoor = mVertexCoor) {
				// The fixed block pins mVertexCoor so the pointer stays valid while glDrawArrays
				// reads it.
				GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
				GL.glVertexPointer(3, GL.GL_FLOAT, 0, pVertexCoor);
				GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
				GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
			}
			// The pops run in reverse push order: polygon bits, then lighting bits, then the
			// matrix.
			GL.glPopAttrib();
			GL.glPopAttrib();
			GL.glPopMatrix();
		} // TekenFixed


		public unsafe override void TekenSimpelFixed(double ZoomSchaal) {
			GL.glPushAttrib(GL.GL_POLYGON_BIT);
			GL.glDisable(GL.GL_CULL_FACE);
			// Tekenen los van array buffer
			fixed (float* pSilouetCoor = this.mSilouetCoor) {
				GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
				GL.glVertexPointer(3, GL.GL_FLOAT, 0, pSilouetCoor);
				GL.glDrawArrays(mSilouetCoorPrimitiefType, 0, AantalSilouetCoor);
				GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
			}
			GL.glPopAttrib();
		} // TekenSimpelFixed


	} // class TekstAfbeelding

} // namespace Afbeelden3D
