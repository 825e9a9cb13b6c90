using System;

namespace BelvoRia {
    //************************************************************

    /// <summary>3x3 Matrix.</summary>
    public class Matrix3x3 {

        /// <summary>Get a Matrix3x3 with no transformation (identity matrix).</summary>
        public static Matrix3x3 Identity {
            // Builds a new instance on each call, so callers can change the result without
            // affecting later Identity values.
            get {
                Matrix3x3 Mat3x3 = new Matrix3x3();
                Mat3x3.mMat[0] = 1;
                Mat3x3.mMat[4] = 1;
                Mat3x3.mMat[8] = 1;
                return Mat3x3;
            }
        }

        /// <summary>Get the raw data as <see cref="float[]"/>.</summary>
        public float[] Raw {
            // Returns the internal array itself, not a copy: writes through Raw change this
            // matrix. LoadIdentity swaps in a new array, so a reference taken earlier stops
            // following the matrix.
            get { return mMat; }
        }
        //============================================================

        private float[] mMat = new float[9];

        //------------------------------------------------------------

        /// <summary>Default constructor.</summary>
        public Matrix3x3() {
            // empty
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat3x3">Another Matrix.</param>
        public Matrix3x3(Matrix3x3 Mat3x3) : this(Mat3x3.Raw) {
            // empty
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat3x3">An array with minimum 9 values.</param>
        /// <exception cref="ArgumentException">If the array is not 9 floats long.</exception>
        public Matrix3x3(float[] Mat3x3) {
            // A null array fails here with ArgumentException, the same as a wrong length, rather
            // than NullReferenceException.
            if (Mat3x3 == null || Mat3x3.Length != 9) {
                throw new ArgumentException();
            }
            for (int i = 0; i < 9; i++) {
                mMat[i] = Mat3x3[i];
            }
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat4x4">A <see cref="Matrix4x4"/>.</param>
        public Matrix3x3(Matrix4x4 Mat4x4) {
            // Takes the upper-left 3x3 block of the 4x4 matrix. The 4x4 translation column and the
            // bottom row are dropped.
            Load(Mat4x4);
        }

        //------------------------------------------------------------

        /// <summary>Move the coordinate system by a certain amount.</summary>
        /// <param name="Vec2">The values in X and Y direction.</param>
        /// <exception cref="ArgumentException">If the vector is not 3 floats long.</exception>
        public void Translate(float[] Vec2) {
            // The array form checks for 3 elements but reads only the first two; the third is
            // ignored.
            if (Vec2 == null || Vec2.Length != 3) {
                throw new ArgumentException();
            }
            float TransX = Vec2[0];
            float TransY = Vec2[1];
            Translate(TransX, TransY);
        }

        /// <summary>Move the coordinate system by a certain amount.</summary>
        /// <param name="TransX">Amount to move in X direction.</param>
        /// <param name="TransY">Amount to move in Y direction.</param>
        public void Translate(float TransX, float TransY) {
            // Right-multiplies by a translation matrix. Only column 2 changes, so the move is
            // expressed in the current, already rotated and scaled axes. With identity and (5, 7),
            // indices 6 and 7 become 5 and 7.
            mMat[6] = mMat[0] * TransX + mMat[3] * TransY + mMat[6];
            mMat[7] = mMat[1] * TransX + mMat[4] * TransY + mMat[7];
            mMat[8] = mMat[2] * TransX + mMat[5] * TransY + mMat[8];
        }

        /// <summary>Rotate the coordinate system around its X axis by free angle.</summary>
        /// <param name="Angle">The angle in radians to rotate.</param>
        public void RotateX(float Angle) {
            float sin = (float)Math.Sin(Angle);
            float minSin = -sin;
            float cos = (float)Math.Cos(Angle);
            float t1 = mMat[3];
            float t2 = mMat[4];
            float t3 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            mMat[3] = t1 * cos + t7 * sin;
            mMat[4] = t2 * cos + t8 * sin;
            mMat[5] = t3 * cos + t9 * sin;
            mMat[6] = t1 * minSin + t7 * cos;
            mMat[7] = t2 * minSin + t8 * cos;
            mMat[8] = t3 * minSin + t9 * cos;
        }

        /// <summary>Rotate the coordinate system around its X axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateX(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[3];
                float t2 = mMat[4];
                float t3 = mMat[5];
                mMat[3] = mMat[6];
                mMat[4] = mMat[7];
                mMat[5] = mMat[8];
                mMat[6] = -t1;
                mMat[7] = -t2;
                mMat[8] = -t3;
            } else if (Quarters == 2) {
                mMat[3] = -mMat[3];
                mMat[4] = -mMat[4];
                mMat[5] = -mMat[5];
                mMat[6] = -mMat[6];
                mMat[7] = -mMat[7];
                mMat[8] = -mMat[8];
            } else if (Quarters == 3) {
                float t1 = mMat[6];
                float t2 = mMat[7];
                float t3 = mMat[8];
                mMat[6] = mMat[3];
                mMat[7] = mMat[4];
                mMat[8] = mMat[5];
                mMat[3] = -t1;
                mMat[4] = -t2;
                mMat[5] = -t3;
            } else if (Quarters != 0) {
                // For a uint, this reduces to Quarters % 4, e.g. 7 -> 3 and 8 -> 0. The recursive
                // call then always reaches one of the cases above, so it recurses at most once.
                Quarters = ((Quarters % 4) + 4) % 4;
                if (Quarters != 0) {
                    RotateX(Quarters);
                }
            }
        }

        /// <summary>Rotate the coordinate system around its Y axis by free angle.</summary>
        /// <param name="Angle">The angle in radians to rotate.</param>
        public void RotateY(float Angle) {
            float sin = (float)Math.Sin(Angle);
            float minSin = -sin;
            float cos = (float)Math.Cos(Angle);
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            mMat[0] = t1 * cos + t7 * minSin;
            mMat[1] = t2 * cos + t8 * minSin;
            mMat[2] = t3 * cos + t9 * minSin;
            mMat[6] = t1 * sin + t7 * cos;
            mMat[7] = t2 * sin + t8 * cos;
            mMat[8] = t3 * sin + t9 * cos;
        }

        /// <summary>Rotate the coordinate system around its Y axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateY(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[6];
                float t2 = mMat[7];
                float t3 = mMat[8];
                mMat[6] = mMat[0];
                mMat[7] = mMat[1];
                mMat[8] = mMat[2];
                mMat[0] = -t1;
                mMat[1] = -t2;
                mMat[2] = -t3;
            } else if (Quarters == 2) {
                mMat[0] = -mMat[0];
                mMat[1] = -mMat[1];
                mMat[2] = -mMat[2];
                mMat[6] = -mMat[6];
                mMat[7] = -mMat[7];
                mMat[8] = -mMat[8];
            } else if (Quarters == 3) {
                float t1 = mMat[0];
                float t2 = mMat[1];
                float t3 = mMat[2];
                mMat[0] = mMat[6];
                mMat[1] = mMat[7];
                mMat[2] = mMat[8];
                mMat[6] = -t1;
                mMat[7] = -t2;
                mMat[8] = -t3;
            } else if (Quarters != 0) {
                Quarters = ((Quarters % 4) + 4) % 4;
                if (Quarters != 0) {
                    RotateY(Quarters);
                }
            }
        }

        /// <summary>Rotate the coordinate system around its Z axis by free angle.</summary>
        /// <param name="Angle">The angle in radians to rotate.</param>
        public void RotateZ(float Angle) {
            float sin = (float)Math.Sin(Angle);
            float minSin = -sin;
            float cos = (float)Math.Cos(Angle);
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            mMat[0] = t1 * cos + t4 * sin;
            mMat[1] = t2 * cos + t5 * sin;
            mMat[2] = t3 * cos + t6 * sin;
            mMat[3] = t1 * minSin + t4 * cos;
            mMat[4] = t2 * minSin + t5 * cos;
            mMat[5] = t3 * minSin + t6 * cos;
        }

        /// <summary>Rotate the coordinate system around its Z axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateZ(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[0];
                float t2 = mMat[1];
                float t3 = mMat[2];
                mMat[0] = mMat[3];
                mMat[1] = mMat[4];
                mMat[2] = mMat[5];
                mMat[3] = -t1;
                mMat[4] = -t2;
                mMat[5] = -t3;
            } else if (Quarters == 2) {
                mMat[0] = -mMat[0];
                mMat[1] = -mMat[1];
                mMat[2] = -mMat[2];
                mMat[3] = -mMat[3];
                mMat[4] = -mMat[4];
                mMat[5] = -mMat[5];
            } else if (Quarters == 3) {
                float t1 = mMat[3];
                float t2 = mMat[4];
                float t3 = mMat[5];
                mMat[3] = mMat[0];
                mMat[4] = mMat[1];
                mMat[5] = mMat[2];
                mMat[0] = -t1;
                mMat[1] = -t2;
                mMat[2] = -t3;
            } else if (Quarters != 0) {
                Quarters = ((Quarters % 4) + 4) % 4;
                if (Quarters != 0) {
                    RotateZ(Quarters);
                }
            }
        }

        /// <summary>Remove rotations and reflections from the matrix.</summary>
        /// <remarks>Optinally scale factors may also be reset to 1.</remarks>
        /// <param name="PreserveScaling">If True (default), the scale is maintained.</param>
        public void RemoveRotationsAndReflections(bool PreserveScaling = true) {
            // Sets each axis to its length in the XY plane. For example, a column (3, 4) gives a
            // scale of 5. Only the upper 2x2 block is rewritten; indices 2, 5 and the translation
            // are kept.
            if (PreserveScaling) {
                float scale = (float)Math.Sqrt((mMat[0] * mMat[0]) + (mMat[1] * mMat[1]));
                mMat[0] = scale;
                scale = (float)Math.Sqrt((mMat[3] * mMat[3]) + (mMat[4] * mMat[4]));
                mMat[4] = scale;
            } else {
                mMat[0] = 1;
                mMat[4] = 1;
            }
            mMat[1] = 0;
            mMat[3] = 0;
        }

        //------------------------------------------------------------

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="Vec2">Scale factors for X and Y.</param>
        /// <exception cref="ArgumentException">If the vector is not 2 floats long.</exception>
        public void Scale(float[] Vec2) {
            // Unlike the 3-element check in Translate, this array form needs exactly 2 elements.
            if (Vec2 == null || Vec2.Length != 2) {
                throw new ArgumentException();
            }
            float ScaleX = Vec2[0];
            float ScaleY = Vec2[1];
            Scale(ScaleX, ScaleY);
        }

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="ScaleX">Scale factor for X.</param>
        /// <param name="ScaleY">Scale factor for Y.</param>
        public void Scale(float ScaleX, float ScaleY) {
            // Scaling columns is the same as right-multiplying by diag(ScaleX, ScaleY, 1). The
            // translation column 6..8 is not touched.
            mMat[0] *= ScaleX;
            mMat[1] *= ScaleX;
            mMat[2] *= ScaleX;
            mMat[3] *= ScaleY;
            mMat[4] *= ScaleY;
            mMat[5] *= ScaleY;
        }

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="Scale">Scale factor. Anisotropic scaling cannot be performed.</param>
        public void Scale(float Scale) {
            // Covers indices 0..5 only, so the translation column keeps its value.
            for (int i = 0; i < 6; i++) {
                mMat[i] *= Scale;
            }
        }

        /// <summary>Remove all scale factors from the matrix.</summary>
        public void RemoveScaling() {
            // Divides each axis column by its XY length. A zero-length column gives a division by
            // zero, which fills that column with NaN or infinity instead of throwing.
            float t1 = (float)Math.Sqrt((mMat[0] * mMat[0]) + (mMat[1] * mMat[1]));
            mMat[0] /= t1;
            mMat[1] /= t1;
            mMat[2] /= t1;
            t1 = (float)Math.Sqrt((mMat[3] * mMat[3]) + (mMat[4] * mMat[4]));
            mMat[3] /= t1;
            mMat[4] /= t1;
            mMat[5] /= t1;
            // Resets the bottom-right element to 1 whatever it held before.
            mMat[8] = 1;
        }

        //------------------------------------------------------------

        /// <summary>Transpose the matrix.</summary>
        public void Transpose() {
            // In-place swap of the three off-diagonal pairs (1,3), (2,6) and (5,7). The diagonal
            // 0, 4 and 8 stays put.
            float t1 = mMat[1];
            float t2 = mMat[2];
            float t5 = mMat[5];
            mMat[1] = mMat[3];
            mMat[2] = mMat[6];
            mMat[3] = t1;
            mMat[5] = mMat[7];
            mMat[6] = t2;
            mMat[7] = t5;
        }

        //------------------------------------------------------------

        /// <summary>Multiply the matrix by another matrix.</summary>
        /// <param name="Mat3x3">A 3x3 matrix.</param>
        public void Multiply(Matrix3x3 Mat3x3) {
            // Computes this * Mat3x3, the argument applied first to a vector. All 18 inputs are
            // copied first, so passing this same instance as the argument still gives a correct
            // square.
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            float[] aux = Mat3x3.mMat;
            float t10 = aux[0];
            float t11 = aux[1];
            float t12 = aux[2];
            float t13 = aux[3];
            float t14 = aux[4];
            float t15 = aux[5];
            float t16 = aux[6];
            float t17 = aux[7];
            float t18 = aux[8];

            mMat[0] = t10 * t1 + t11 * t4 + t12 * t7;
            mMat[1] = t10 * t2 + t11 * t5 + t12 * t8;
            mMat[2] = t10 * t3 + t11 * t6 + t12 * t9;
            mMat[3] = t13 * t1 + t14 * t4 + t15 * t7;
            mMat[4] = t13 * t2 + t14 * t5 + t15 * t8;
            mMat[5] = t13 * t3 + t14 * t6 + t15 * t9;
            mMat[6] = t16 * t1 + t17 * t4 + t18 * t7;
            mMat[7] = t16 * t2 + t17 * t5 + t18 * t8;
            mMat[8] = t16 * t3 + t17 * t6 + t18 * t9;
        }

        /// <summary>Multiply the matrix by a vector.</summary>
        /// <param name="Vec3">A vector 2 or 3 floats long.</param>
        /// <returns>The product vector, 3 floats long.</returns>
        /// <exception cref="ArgumentException">If the vector is not 2 or 3 floats long.</exception>
        public float[] Multiply(float[] Vec3) {
            // A 2-element vector is treated as a point with w = 1, so translation applies. Pass 3
            // elements with a last value of 0 for a direction.
            if (Vec3 == null || (Vec3.Length != 2 && Vec3.Length != 3)) {
                throw new ArgumentException();
            }
            float t1 = Vec3[0];
            float t2 = Vec3[1];
            float t3 = 1;
            if (Vec3.Length == 3) {
                t3 = Vec3[2];
            }
            return new float[] {
                mMat[0] * t1 + mMat[3] * t2 + mMat[6] * t3,
                mMat[1] * t1 + mMat[4] * t2 + mMat[7] * t3,
                mMat[2] * t1 + mMat[5] * t2 + mMat[8] * t3
            };
        }

        //------------------------------------------------------------

        /// <summary>Invert the matrix if possible.</summary>
        /// <returns>True if inversion was possible.</returns>
        public bool Inverse() {
            // Adjugate over determinant. v1..v3 are the cofactors of the first row and are reused
            // as result elements 0, 3 and 6.
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            float v1 = t9 * t5 - t6 * t8;
            float v2 = -t9 * t4 + t6 * t7;
            float v3 = t8 * t4 - t5 * t7;
            // The sum is formed from float products and only widened afterwards. The 1e-24 cutoff
            // rejects singular and nearly singular matrices.
            double det = t1 * v1 + t2 * v2 + t3 * v3;
            if (Math.Abs(det) < 1e-24) {
                // On failure the matrix is left exactly as it was.
                return false;
            }
            float inv = (float)(1 / det);
            mMat[0] = v1 * inv;
            mMat[1] = (-t9 * t2 + t3 * t8) * inv;
            mMat[2] = (t6 * t2 - t3 * t5) * inv;
            mMat[3] = v2 * inv;
            mMat[4] = (t9 * t1 - t3 * t7) * inv;
            mMat[5] = (-t6 * t1 + t3 * t4) * inv;
            mMat[6] = v3 * inv;
            mMat[7] = (-t8 * t1 + t2 * t7) * inv;
            mMat[8] = (t5 * t1 - t2 * t4) * inv;
            return true;
        }

        /// <summary>Compute the determinant of the matrix.</summary>
        /// <returns>The determinant.</returns>
        public float Determinant() {
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];

            // Same cofactor expansion as Inverse, returned as float without the near-zero test.
            return (t9 * t5 - t6 * t8) * t1 + (-t9 * t4 + t6 * t7) * t2 + (t8 * t4 - t5 * t7) * t3;
        }

        //------------------------------------------------------------

        /// <summary>Load an identity matrix.</summary>
        public void LoadIdentity() {
            // Allocates a fresh array instead of clearing the old one (see Raw).
            mMat = new float[9];
            mMat[0] = 1;
            mMat[4] = 1;
            mMat[8] = 1;
        }

        /// <summary>Copy a <see cref="Matrix4x4"/>.</summary>
        /// <param name="Mat4x4">The source.</param>
        /// <exception cref="ArgumentNullException">If the source is nulll.</exception>
        public void Load(Matrix4x4 Mat4x4) {
            if (Mat4x4 == null) {
                throw new ArgumentNullException();
            }
            // Source index m jumps over 3, 7 and 11, the fourth row of each 4x4 column.
            // Destination 0..8 then reads source 0,1,2, 4,5,6, 8,9,10.
            float[] aux = Mat4x4.Raw;
            // skip every 4th element of the 4x4 matrix
            int n = 0; // destination index
            int m = 0; // source index
            while (n < 9) {
                if ((m + 1) % 4 == 0) {
                    m++;
                }
                mMat[n] = aux[m];
                n++;
                m++;
            }
        }

    }
}
