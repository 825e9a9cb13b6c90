/*
 * Draws an indexed triangle mesh stored as interleaved position and normal floats, in two ways. In
 * the shader path, setting AfbeeldModus to OpenGL33 uploads the data into GPU buffers, and TekenSL
 * and TekenSimpelSL bind those buffers. In the fixed-function path, TekenFixed and
 * TekenSimpelFixed pin the managed arrays and pass them as client-side pointers. In both paths the
 * full draw sets colour, specular and normals first and then calls the simple draw, which binds
 * positions and issues the indexed draw. The shader methods rely on AfbeeldModus having been
 * switched to OpenGL33 beforehand.
 */
namespace Afbeelden3D {

	using DhGeometrie;
	using OpenGL;
	using System;
	using System.Drawing;

	/// <summary>
	/// Indexed triangle mesh with interleaved position/normal data, optionally with a per-vertex
	/// RGBA colour array.
	/// </summary>
	internal class VolumeAfbeelding : BasisAfbeelding {

		protected readonly Single[] mVerticesData;
		/// <summary>
		/// Neither constructor assigns this, so it stays 0 and positions start at the first float
		/// of each six-float record.
		/// </summary>
		protected readonly int mVertexCoorOffset;
		private Single[] mVertexCoor;
		/// <summary>
		/// Six floats per vertex: position at offset 0 and normal at offset 3, so 12 floats give 2
		/// vertices.
		/// </summary>
		protected int mVerticesDataStride = 6;
		protected readonly int mNormalenOffset = 3;
		private Single[] mNormalen;
		/// <summary>
		/// Every three indices form one triangle, and each index points at a vertex record in
		/// mVerticesData; the full length is passed as the draw count.
		/// </summary>
		protected Int32[] mIndices;
		/// <summary>
		/// When set, this holds four bytes R,G,B,A per vertex; when null, the single element colour
		/// is used instead.
		/// </summary>
		protected Byte[] mKleuren;
		protected float mSchitteringMateriaal = 0.5f;
		protected float[] mSchitteringMateriaalArray;


		public int AantalVertices {
			get {
				// Integer division: 18 floats give 3 vertices, and a trailing partial record is
				// dropped.
				return mVerticesData.Length / mVerticesDataStride;
			}
		}


		/// <summary>
		/// Extracted lazily from the interleaved data and cached; later changes to the source array
		/// are not reflected.
		/// </summary>
		public float[] VertexCoor {
			get {
				if (mVertexCoor == null) {
					mVertexCoor = new float[this.AantalVertices * 3];
					int Bron = mVertexCoorOffset;
					int Doel = 0;
					while (Bron < mVerticesData.Length) {
						Array.Copy(this.mVerticesData, Bron, this.mVertexCoor, Doel, 3);
						Bron += this.mVerticesDataStride;
						Doel += 3;
					}
				}
				return mVertexCoor;
			}
		}


		/// <summary>
		/// Works like VertexCoor but starts at offset 3, so for 12 floats it copies elements 3..5
		/// and 9..11, and it is cached the same way.
		/// </summary>
		public float[] Normalen {
			get {
				if (mNormalen == null) {
					mNormalen = new float[this.AantalVertices * 3];
					int Bron = mNormalenOffset;
					int Doel = 0;
					while (Bron < mVerticesData.Length) {
						Array.Copy(this.mVerticesData, Bron, this.mNormalen, Doel, 3);
						Bron += this.mVerticesDataStride;
						Doel += 3;
					}
				}
				return mNormalen;
			}
		}


		public int[] Indices {
			get {
				return mIndices;
			}
		}


		public byte[] Kleuren {
			get {
				return mKleuren;
			}
		}


		public override Afbeeldingen.AfbeeldModi AfbeeldModus {
			get {
				return this.mAfbeeldModus;
			}
			internal set {
				if (mIsDisposed) {
					return;
				}
				// Setting the current mode again does nothing. Any real change deletes the old
				// buffers, and any mode other than OpenGL33 leaves mBufferNamen null, so the
				// shader draw methods then have nothing to bind.
				if (this.mAfbeeldModus != value) {
					this.mAfbeeldModus = value;
					if (this.mBufferNamen != null && this.mBufferNamen.Length > 0) {
						GL.glDeleteBuffers(this.mBufferNamen);
						this.mBufferNamen = null;
					}
					if (mAfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33) {
						// Slot 0 holds interleaved vertices, slot 1 indices and slot 2 colours
						// when present.
						mBufferNamen = new uint[mKleuren == null ? 2 : 3];
						GL.glGenBuffers(this.mBufferNamen);
						GL.glBindBuffer(GL.GL_ARRAY_BUFFER, this.mBufferNamen[0]);
						GL.glBufferData(GL.GL_ARRAY_BUFFER, mVerticesData, GL.GL_STATIC_DRAW);
						GL.glBindBuffer(GL.GL_ELEMENT_ARRAY_BUFFER, mBufferNamen[1]);
						GL.glBufferData(GL.GL_ELEMENT_ARRAY_BUFFER, mIndices, GL.GL_STATIC_DRAW);
						if (mKleuren != null) {
							GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[2]);
							GL.glBufferData(GL.GL_ARRAY_BUFFER, mKleuren, GL.GL_STATIC_DRAW);
						}
					}
				}
			}
		}


		public VolumeAfbeelding(Color Kleur, float SchitteringMateriaal
				  , Single[] VerticesData, Int32[] Indices)
				  : base(Kleur) {
			// Indexed triangles: every three indices form one triangle.
			this.mPrimitiefType = GL.GL_TRIANGLES; ;
			this.mVerticesData = VerticesData;
			this.mIndices = Indices;
			this.SchitteringMateriaal = SchitteringMateriaal;
		}


		/// <summary>
		/// The base colour is black with the alpha of the first vertex (Kleuren[3]), so the array
		/// must hold at least four bytes. Per-vertex colours then take over in both draw paths.
		/// </summary>
		public VolumeAfbeelding(Byte[] Kleuren, float SchitteringMateriaal
				  , Single[] VerticesData, Int32[] Indices)
				  : this(Color.FromArgb(Kleuren[3], Color.Empty), SchitteringMateriaal
				  , VerticesData, Indices) {
			mKleuren = Kleuren;
		}


		public float SchitteringMateriaal {
			get {
				return mSchitteringMateriaal;
			}
			set {
				// Clamped to 0..1, so 1.5 becomes 1.
				value = Math.Max(value, 0);
				value = Math.Min(value, 1);
				mSchitteringMateriaal = value;
				// The fixed-function specular array is built only outside OpenGL33; setting it
				// while in OpenGL33 leaves the array unchanged.
				if (this.mAfbeeldModus != Afbeeldingen.AfbeeldModi.OpenGL33) {
					mSchitteringMateriaalArray = new float[] { value, value, value, 1 };
				}
			}
		}


		public override void TekenSL(double ZoomSchaal, bool Kleurloos = false) {
			// This branch handles the colourless pass or a mesh without per-vertex colours; the
			// colour is set as one constant attribute rather than as an array.
			if (Kleurloos || this.mKleuren == null) {
				if (!Kleurloos) {
					if (IsOnzichtbaar) {
						return;
					}
					GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
					GL.glUniform1f(SP.SchitteringMateriaalUniform, mSchitteringMateriaal);
				}
				GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]); // vertices.
				// Stride and offset are in bytes: 4 × 6 = 24 and 4 × 3 = 12.
				GL.glVertexAttribPointer(SP.NormaalAttribute, 3, GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mNormalenOffset);
				GL.glEnableVertexAttribArray(SP.NormaalAttribute);
				TekenSimpelSL(ZoomSchaal);
				GL.glDisableVertexAttribArray(SP.NormaalAttribute);
			} else {
				// Slot 2 exists only if mKleuren was non-null at the last switch to OpenGL33;
				// stride 0 means the 4-byte colours are tightly packed.
				GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[2]); // kleuren
				GL.glVertexAttribPointer(SP.KleurAttribute, 4, GL.GL_UNSIGNED_BYTE, false, 0, 0);
				GL.glEnableVertexAttribArray(SP.KleurAttribute);
				GL.glUniform1f(SP.SchitteringMateriaalUniform, mSchitteringMateriaal);
				GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]); // vertices.
				GL.glVertexAttribPointer(SP.NormaalAttribute, 3, GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mNormalenOffset);
				GL.glEnableVertexAttribArray(SP.NormaalAttribute);
				TekenSimpelSL(ZoomSchaal);
				GL.glDisableVertexAttribArray(SP.KleurAttribute);
				GL.glDisableVertexAttribArray(SP.NormaalAttribute);
			}
		}


		/// <summary>
		/// This is the shared last step of both shader passes: it binds positions and the index
		/// buffer and draws, while callers set colour and normals before calling it.
		/// </summary>
		public override void TekenSimpelSL(double ZoomSchaal) {
			GL.glUniform1i(SP.ElemTypeUniform, SP.cElemTypeVolume);
			GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]); // vertices.
			GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 4 * mVerticesDataStride, 4 * mVertexCoorOffset);
			GL.glBindBuffer(GL.GL_ELEMENT_ARRAY_BUFFER, mBufferNamen[1]); // indices.
			// Because an element buffer is bound, no index pointer is passed and reading starts at
			// the beginning of that buffer.
			GL.glDrawElements(mPrimitiefType, mIndices.Length, GL.GL_UNSIGNED_INT);
		} // TekenSimpelSL


		public override unsafe void TekenFixed(double ZoomSchaal, bool Kleurloos = false) {
			if (Kleurloos || this.mKleuren == null) {
				if (!Kleurloos) {
					if (IsOnzichtbaar) {
						return;
					}
					GL.glColor4ubv(mKleur);
					GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, mSchitteringMateriaalArray);
				}
				// Pointer to the first normal inside the interleaved array, used with a 24-byte
				// stride.
				fixed (Single* pNormaal = &this.mVerticesData[this.mNormalenOffset]) {
					GL.glEnableClientState(GL.GL_NORMAL_ARRAY);
					GL.glNormalPointer(GL.GL_FLOAT, 4 * mVerticesDataStride, pNormaal);
					TekenSimpelFixed(ZoomSchaal);
					GL.glDisableClientState(GL.GL_NORMAL_ARRAY);
				}
			} else {
				fixed (Single* pNormaal = &this.mVerticesData[this.mNormalenOffset]) {
					fixed (Byte* pKleur = this.mKleuren) {
						GL.glEnableClientState(GL.GL_COLOR_ARRAY);
						GL.glEnableClientState(GL.GL_NORMAL_ARRAY);
						// Colours are read as 4 unsigned bytes per vertex, packed with stride 0,
						// separate from the interleaved float array.
						GL.glColorPointer(4, GL.GL_UNSIGNED_BYTE, 0, pKleur);
						GL.glMaterialfv(GL.GL_FRONT_AND_BACK, GL.GL_SPECULAR, mSchitteringMateriaalArray);
						GL.glNormalPointer(GL.GL_FLOAT, 4 * mVerticesDataStride, pNormaal);
						TekenSimpelFixed(ZoomSchaal);
						GL.glDisableClientState(GL.GL_NORMAL_ARRAY);
						GL.glDisableClientState(GL.GL_COLOR_ARRAY);
					}
				}
			}
		} // TekenFixed


		public override unsafe void TekenSimpelFixed(double ZoomSchaal) {
			// Pins the interleaved array at the first position so the pointer stays valid during
			// the draw; the indices are passed from client memory because this path uses no
			// element buffer.
			fixed (Single* pVertexCoor = &this.mVerticesData[this.mVertexCoorOffset]) {
				GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
				GL.glVertexPointer(3, GL.GL_FLOAT, 4 * mVerticesDataStride, pVertexCoor);
				GL.glDrawElements(mPrimitiefType, mIndices.Length, GL.GL_UNSIGNED_INT, mIndices);
				GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
			}
		} // TekenSimpelFixed


	} // class VolumeAfbeelding


} // namespace Afbeelden3D
