using System;

namespace BelvoRia {
    //************************************************************

    /// <summary>4x4 Matrix.</summary>
    public class Matrix4x4 {
        /// <summary>Get a Matrix4x4 with no transformation (identity matrix).</summary>
        public static Matrix4x4 Identity {
            // Builds a new instance on each call; the result is not shared.
            get {
                Matrix4x4 Mat4x4 = new Matrix4x4();
                Mat4x4.mMat[0] = 1;
                Mat4x4.mMat[5] = 1;
                Mat4x4.mMat[10] = 1;
                Mat4x4.mMat[15] = 1;
                return Mat4x4;
            }
        }

        /// <summary>Get the raw data as <see cref="float[]"/>.</summary>
        public float[] Raw {
            // Gives the live internal array, not a copy. LoadIdentity replaces that array, so a
            // reference taken earlier no longer follows the matrix.
            get { return mMat; }
        }
        //============================================================

        private float[] mMat = new float[16];

        //------------------------------------------------------------

        /// <summary>Default constructor.</summary>
        public Matrix4x4() {
            // empty
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat4x4">Another Matrix.</param>
        public Matrix4x4(Matrix4x4 Mat4x4) : this(Mat4x4.Raw) {
            // empty
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat4x4">An array with minimum 16 values.</param>
        /// <exception cref="ArgumentException">If the array is not 16 floats long.</exception>
        public Matrix4x4(float[] Mat4x4) {
            // A null array fails here with ArgumentException, the same as a wrong length.
            if (Mat4x4 == null || Mat4x4.Length != 16) {
                throw new ArgumentException();
            }
            for (int i = 0; i < 16; i++) {
                mMat[i] = Mat4x4[i];
            }
        }

        /// <summary>Inintializing constructor.</summary>
        /// <param name="Mat3x3">A <see cref="Matrix3x3"/>.</param>
        /// <exception cref="ArgumentNullException">If the matrix is null.</exception>
        public Matrix4x4(Matrix3x3 Mat3x3) {
            // Places the 3x3 columns at indices 0..2, 4..6 and 8..10. The skipped indices 3, 7, 11
            // and the translation 12..14 stay 0, and index 15 is set to 1, so the 3x3 becomes the
            // linear part of an affine 4x4.
            if (Mat3x3 == null) {
                throw new ArgumentNullException();
            }
            float[] aux = Mat3x3.Raw;
            // skip every 4th element of the 4x4 matrix
            int n = 0; // source index
            int m = 0; // destination index
            while (n < 9) {
                if ((m + 1) % 4 == 0) {
                    m++;
                }
                mMat[m] = aux[n];
                n++;
                m++;
            }
            mMat[15] = 1;
        }

        //------------------------------------------------------------

        /// <summary>Move the coordinate system by a certain amount.</summary>
        /// <param name="Vec3">The values in X, Y and Z direction.</param>
        /// <exception cref="ArgumentException">If the vector is not 3 floats long.</exception>
        public void Translate(float[] Vec3) {
            if (Vec3 == null || Vec3.Length != 3) {
                throw new ArgumentException();
            }
            float TransX = Vec3[0];
            float TransY = Vec3[1];
            float TransZ = Vec3[2];
            Translate(TransX, TransY, TransZ);
        }

        /// <summary>Move the coordinate system by a certain amount.</summary>
        /// <param name="TransX">Amount to move in X direction.</param>
        /// <param name="TransY">Amount to move in Y direction.</param>
        /// <param name="TransZ">Amount to move in Z direction.</param>
        public void Translate(float TransX, float TransY, float TransZ) {
            // Right-multiplies by a translation, so the offset is in the current local axes. Index
            // 15 is updated as well, and it stays 1 only while indices 3, 7 and 11 are 0; after a
            // perspective load they are not.
            mMat[12] = mMat[0] * TransX + mMat[4] * TransY + mMat[8] * TransZ + mMat[12];
            mMat[13] = mMat[1] * TransX + mMat[5] * TransY + mMat[9] * TransZ + mMat[13];
            mMat[14] = mMat[2] * TransX + mMat[6] * TransY + mMat[10] * TransZ + mMat[14];
            mMat[15] = mMat[3] * TransX + mMat[7] * TransY + mMat[11] * TransZ + mMat[15];
        }

        /// <summary>Rotate the coordinate system around its X axis by free angle.</summary>
        /// <param name="Angle">The angle in radians to rotate.</param>
        public void RotateX(float Angle) {
            float sin = (float)Math.Sin(Angle);
            float minSin = -sin;
            float cos = (float)Math.Cos(Angle);
            float t1 = mMat[4];
            float t2 = mMat[5];
            float t3 = mMat[6];
            float t4 = mMat[7];
            float t9 = mMat[8];
            float t10 = mMat[9];
            float t11 = mMat[10];
            float t12 = mMat[11];
            mMat[4] = t1 * cos + t9 * sin;
            mMat[5] = t2 * cos + t10 * sin;
            mMat[6] = t3 * cos + t11 * sin;
            mMat[7] = t4 * cos + t12 * sin;
            mMat[8] = t1 * minSin + t9 * cos;
            mMat[9] = t2 * minSin + t10 * cos;
            mMat[10] = t3 * minSin + t11 * cos;
            mMat[11] = t4 * minSin + t12 * cos;
        }

        /// <summary>Rotate the coordinate system around its X axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateX(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[4];
                float t2 = mMat[5];
                float t3 = mMat[6];
                float t4 = mMat[7];
                mMat[4] = mMat[8];
                mMat[5] = mMat[9];
                mMat[6] = mMat[10];
                mMat[7] = mMat[11];
                mMat[8] = -t1;
                mMat[9] = -t2;
                mMat[10] = -t3;
                mMat[11] = -t4;
            } else if (Quarters == 2) {
                mMat[4] = -mMat[4];
                mMat[5] = -mMat[5];
                mMat[6] = -mMat[6];
                mMat[7] = -mMat[7];
                mMat[8] = -mMat[8];
                mMat[9] = -mMat[9];
                mMat[10] = -mMat[10];
                mMat[11] = -mMat[11];
            } else if (Quarters == 3) {
                float t1 = mMat[8];
                float t2 = mMat[9];
                float t3 = mMat[10];
                float t4 = mMat[11];
                mMat[8] = mMat[4];
                mMat[9] = mMat[5];
                mMat[10] = mMat[6];
                mMat[11] = mMat[7];
                mMat[4] = -t1;
                mMat[5] = -t2;
                mMat[6] = -t3;
                mMat[7] = -t4;
            } else if (Quarters != 0) {
                // For a uint, this equals Quarters % 4, e.g. 5 -> 1. The recursion ends after one
                // step because the result is 0..3.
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
            float t4 = mMat[3];
            float t9 = mMat[8];
            float t10 = mMat[9];
            float t11 = mMat[10];
            float t12 = mMat[11];
            mMat[0] = t1 * cos + t9 * minSin;
            mMat[1] = t2 * cos + t10 * minSin;
            mMat[2] = t3 * cos + t11 * minSin;
            mMat[3] = t4 * cos + t12 * minSin;
            mMat[8] = t1 * sin + t9 * cos;
            mMat[9] = t2 * sin + t10 * cos;
            mMat[10] = t3 * sin + t11 * cos;
            mMat[11] = t4 * sin + t12 * cos;
        }

        /// <summary>Rotate the coordinate system around its Y axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateY(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[8];
                float t2 = mMat[9];
                float t3 = mMat[10];
                float t4 = mMat[11];
                mMat[8] = mMat[0];
                mMat[9] = mMat[1];
                mMat[10] = mMat[2];
                mMat[11] = mMat[3];
                mMat[0] = -t1;
                mMat[1] = -t2;
                mMat[2] = -t3;
                mMat[3] = -t4;
            } else if (Quarters == 2) {
                mMat[0] = -mMat[0];
                mMat[1] = -mMat[1];
                mMat[2] = -mMat[2];
                mMat[3] = -mMat[3];
                mMat[8] = -mMat[8];
                mMat[9] = -mMat[9];
                mMat[10] = -mMat[10];
                mMat[11] = -mMat[11];
            } else if (Quarters == 3) {
                float t1 = mMat[0];
                float t2 = mMat[1];
                float t3 = mMat[2];
                float t4 = mMat[3];
                mMat[0] = mMat[8];
                mMat[1] = mMat[9];
                mMat[2] = mMat[10];
                mMat[3] = mMat[11];
                mMat[8] = -t1;
                mMat[9] = -t2;
                mMat[10] = -t3;
                mMat[11] = -t4;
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
            float t7 = mMat[6];
            float t8 = mMat[7];
            mMat[0] = t1 * cos + t5 * sin;
            mMat[1] = t2 * cos + t6 * sin;
            mMat[2] = t3 * cos + t7 * sin;
            mMat[3] = t4 * cos + t8 * sin;
            mMat[4] = t1 * minSin + t5 * cos;
            mMat[5] = t2 * minSin + t6 * cos;
            mMat[6] = t3 * minSin + t7 * cos;
            mMat[7] = t4 * minSin + t8 * cos;
        }

        /// <summary>Rotate the coordinate system around its Z axis by 90°.</summary>
        /// <param name="Quarters">90° steps of rotation.</param>
        public void RotateZ(uint Quarters) {
            if (Quarters == 1) {
                float t1 = mMat[0];
                float t2 = mMat[1];
                float t3 = mMat[2];
                float t4 = mMat[3];
                mMat[0] = mMat[4];
                mMat[1] = mMat[5];
                mMat[2] = mMat[6];
                mMat[3] = mMat[7];
                mMat[4] = -t1;
                mMat[5] = -t2;
                mMat[6] = -t3;
                mMat[7] = -t4;
            } else if (Quarters == 2) {
                mMat[0] = -mMat[0];
                mMat[1] = -mMat[1];
                mMat[2] = -mMat[2];
                mMat[3] = -mMat[3];
                mMat[4] = -mMat[4];
                mMat[5] = -mMat[5];
                mMat[6] = -mMat[6];
                mMat[7] = -mMat[7];
            } else if (Quarters == 3) {
                float t1 = mMat[4];
                float t2 = mMat[5];
                float t3 = mMat[6];
                float t4 = mMat[7];
                mMat[4] = mMat[0];
                mMat[5] = mMat[1];
                mMat[6] = mMat[2];
                mMat[7] = mMat[3];
                mMat[0] = -t1;
                mMat[1] = -t2;
                mMat[2] = -t3;
                mMat[3] = -t4;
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
            // Each diagonal entry becomes the 3D length of its axis column. For example, (0, 3, 4)
            // gives 5. Rows 3, 7 and 11 and the translation are not changed, and any reflection is
            // lost because lengths are never negative.
            if (PreserveScaling) {
                float scale = (float)Math.Sqrt(
                    (mMat[0] * mMat[0]) + (mMat[1] * mMat[1]) + (mMat[2] * mMat[2]));
                mMat[0] = scale;
                scale = (float)Math.Sqrt(
                    (mMat[4] * mMat[4]) + (mMat[5] * mMat[5]) + (mMat[6] * mMat[6]));
                mMat[5] = scale;
                scale = (float)Math.Sqrt(
                    (mMat[8] * mMat[8]) + (mMat[9] * mMat[9]) + (mMat[10] * mMat[10]));
                mMat[10] = scale;
            } else {
                mMat[0] = 1;
                mMat[5] = 1;
                mMat[10] = 1;
            }
            // Clears the six off-diagonal entries of the upper 3x3 block, leaving a pure scale
            // plus the unchanged translation.
            mMat[1] = 0;
            mMat[2] = 0;
            mMat[4] = 0;
            mMat[6] = 0;
            mMat[8] = 0;
            mMat[9] = 0;
        }

        //------------------------------------------------------------

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="Vec3">Scale factors for X, Y and Z.</param>
        /// <exception cref="ArgumentException">If the vector is not 3 floats long.</exception>
        public void Scale(float[] Vec3) {
            if (Vec3 == null || Vec3.Length != 3) {
                throw new ArgumentException();
            }
            float ScaleX = Vec3[0];
            float ScaleY = Vec3[1];
            float ScaleZ = Vec3[2];
            Scale(ScaleX, ScaleY, ScaleZ);
        }

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="ScaleX">Scale factor for X.</param>
        /// <param name="ScaleY">Scale factor for Y.</param>
        /// <param name="ScaleZ">Scale factor for Z.</param>
        public void Scale(float ScaleX, float ScaleY, float ScaleZ) {
            // The fourth-row entries 3, 7 and 11 are scaled too, so this equals right-multiplying
            // by diag(ScaleX, ScaleY, ScaleZ, 1).
            mMat[0] *= ScaleX;
            mMat[1] *= ScaleX;
            mMat[2] *= ScaleX;
            mMat[3] *= ScaleX;
            mMat[4] *= ScaleY;
            mMat[5] *= ScaleY;
            mMat[6] *= ScaleY;
            mMat[7] *= ScaleY;
            mMat[8] *= ScaleZ;
            mMat[9] *= ScaleZ;
            mMat[10] *= ScaleZ;
            mMat[11] *= ScaleZ;
        }

        /// <summary>Scale the coordinate system.</summary>
        /// <param name="Scale">Scale factor. Anisotropic scaling cannot be performed.</param>
        public void Scale(float Scale) {
            // Indices 0..11 are the three axis columns. The translation 12..14 and index 15 are
            // unchanged.
            for (int i = 0; i < 12; i++) {
                mMat[i] *= Scale;
            }
        }

        /// <summary>Remove all scale factors from the matrix.</summary>
        public void RemoveScaling() {
            // Divides each axis column, including its fourth-row entry, by its 3D length. A
            // zero-length column becomes NaN or infinity instead of throwing.
            float t1 = (float)Math.Sqrt((mMat[0] * mMat[0]) + (mMat[1] * mMat[1]) + (mMat[2] * mMat[2]));
            mMat[0] /= t1;
            mMat[1] /= t1;
            mMat[2] /= t1;
            mMat[3] /= t1;
            t1 = (float)Math.Sqrt((mMat[4] * mMat[4]) + (mMat[5] * mMat[5]) + (mMat[6] * mMat[6]));
            mMat[4] /= t1;
            mMat[5] /= t1;
            mMat[6] /= t1;
            mMat[7] /= t1;
            t1 = (float)Math.Sqrt((mMat[8] * mMat[8]) + (mMat[9] * mMat[9]) + (mMat[10] * mMat[10]));
            mMat[8] /= t1;
            mMat[9] /= t1;
            mMat[10] /= t1;
            mMat[11] /= t1;
            // Forces the bottom-right element to 1.
            mMat[15] = 1;
        }

        //------------------------------------------------------------

        /// <summary>Transpose the matrix.</summary>
        public void Transpose() {
            // Saves the six lower-index values, then swaps the pairs (1,4), (2,8), (3,12), (6,9),
            // (7,13) and (11,14). The diagonal stays.
            float t1 = mMat[1];
            float t2 = mMat[2];
            float t3 = mMat[3];
            float t4 = mMat[6];
            float t5 = mMat[7];
            float t6 = mMat[11];
            mMat[1] = mMat[4];
            mMat[2] = mMat[8];
            mMat[3] = mMat[12];
            mMat[4] = t1;
            mMat[6] = mMat[9];
            mMat[7] = mMat[13];
            mMat[8] = t2;
            mMat[9] = t4;
            mMat[11] = mMat[14];
            mMat[12] = t3;
            mMat[13] = t5;
            mMat[14] = t6;
        }

        //------------------------------------------------------------

        /// <summary>Multiply the matrix by another matrix.</summary>
        /// <param name="Mat4x4">A 4x4 matrix.</param>
        public void Multiply(Matrix4x4 Mat4x4) {
            // Result is this * Mat4x4. All 32 inputs are read before writing, so multiplying a
            // matrix by itself gives the correct square.
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            float t10 = mMat[9];
            float t11 = mMat[10];
            float t12 = mMat[11];
            float t13 = mMat[12];
            float t14 = mMat[13];
            float t15 = mMat[14];
            float t16 = mMat[15];
            float[] aux = Mat4x4.mMat;
            float t17 = aux[0];
            float t18 = aux[1];
            float t19 = aux[2];
            float t20 = aux[3];
            float t21 = aux[4];
            float t22 = aux[5];
            float t23 = aux[6];
            float t24 = aux[7];
            float t25 = aux[8];
            float t26 = aux[9];
            float t27 = aux[10];
            float t28 = aux[11];
            float t29 = aux[12];
            float t30 = aux[13];
            float t31 = aux[14];
            float t32 = aux[15];

            mMat[0] = t17 * t1 + t18 * t5 + t19 * t9 + t20 * t13;
            mMat[1] = t17 * t2 + t18 * t6 + t19 * t10 + t20 * t14;
            mMat[2] = t17 * t3 + t18 * t7 + t19 * t11 + t20 * t15;
            mMat[3] = t17 * t4 + t18 * t8 + t19 * t12 + t20 * t16;
            mMat[4] = t21 * t1 + t22 * t5 + t23 * t9 + t24 * t13;
            mMat[5] = t21 * t2 + t22 * t6 + t23 * t10 + t24 * t14;
            mMat[6] = t21 * t3 + t22 * t7 + t23 * t11 + t24 * t15;
            mMat[7] = t21 * t4 + t22 * t8 + t23 * t12 + t24 * t16;
            mMat[8] = t25 * t1 + t26 * t5 + t27 * t9 + t28 * t13;
            mMat[9] = t25 * t2 + t26 * t6 + t27 * t10 + t28 * t14;
            mMat[10] = t25 * t3 + t26 * t7 + t27 * t11 + t28 * t15;
            mMat[11] = t25 * t4 + t26 * t8 + t27 * t12 + t28 * t16;
            mMat[12] = t29 * t1 + t30 * t5 + t31 * t9 + t32 * t13;
            mMat[13] = t29 * t2 + t30 * t6 + t31 * t10 + t32 * t14;
            mMat[14] = t29 * t3 + t30 * t7 + t31 * t11 + t32 * t15;
            mMat[15] = t29 * t4 + t30 * t8 + t31 * t12 + t32 * t16;
        }
        /// <summary>Multiply the matrix by a vector.</summary>
        /// <param name="Vec4">A vector 3 or 4 floats long.</param>
        /// <returns>The product vector, 4 floats long.</returns>
        /// <exception cref="ArgumentException">If the vector is not 3 or 4 floats long.</exception>
        public float[] Multiply(float[] Vec4) {
            // A 3-element vector gets w = 1, so translation applies. The result keeps w with no
            // divide, which matters after a perspective matrix.
            if (Vec4 == null || (Vec4.Length != 3 && Vec4.Length != 4)) {
                throw new ArgumentException();
            }
            float t1 = Vec4[0];
            float t2 = Vec4[1];
            float t3 = Vec4[2];
            float t4 = 1;
            if (Vec4.Length == 4) {
                t4 = Vec4[3];
            }
            return new float[] {
                mMat[0] * t1 + mMat[4] * t2 + mMat[8] * t3 + mMat[12] * t4,
                mMat[1] * t1 + mMat[5] * t2 + mMat[9] * t3 + mMat[13] * t4,
                mMat[2] * t1 + mMat[6] * t2 + mMat[10] * t3 + mMat[14] * t4,
                mMat[3] * t1 + mMat[7] * t2 + mMat[11] * t3 + mMat[15] * t4
            };
        }

        //------------------------------------------------------------

        /// <summary>Invert the matrix if possible.</summary>
        /// <returns>True if inversion was possible.</returns>
        public bool Inverse() {
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            float t10 = mMat[9];
            float t11 = mMat[10];
            float t12 = mMat[11];
            float t13 = mMat[12];
            float t14 = mMat[13];
            float t15 = mMat[14];
            float t16 = mMat[15];

            // d1..d6 are the 2x2 minors from the first two columns and d7..d12 those from the last
            // two. The determinant is the Laplace expansion pairing complementary minors, and both
            // sets are reused for the cofactors below.
            float d1 = t1 * t6 - t2 * t5;
            float d2 = t1 * t7 - t3 * t5;
            float d3 = t1 * t8 - t4 * t5;
            float d4 = t2 * t7 - t3 * t6;
            float d5 = t2 * t8 - t4 * t6;
            float d6 = t3 * t8 - t4 * t7;
            float d7 = t9 * t14 - t10 * t13;
            float d8 = t9 * t15 - t11 * t13;
            float d9 = t9 * t16 - t12 * t13;
            float d10 = t10 * t15 - t11 * t14;
            float d11 = t10 * t16 - t12 * t14;
            float d12 = t11 * t16 - t12 * t15;
            // The terms are float products combined before widening to double. A magnitude under
            // 1e-24 counts as singular.
            double det = d1 * d12 - d2 * d11 + d3 * d10 + d4 * d9 - d5 * d8 + d6 * d7;

            if (Math.Abs(det) < 1e-24) {
                // Returns before any write, so a singular matrix stays unchanged.
                return false;
            }

            float inv = (float)(1 / det);
            mMat[0] = (t6 * d12 - t7 * d11 + t8 * d10) * inv;
            mMat[1] = (-t2 * d12 + t3 * d11 - t4 * d10) * inv;
            mMat[2] = (t14 * d6 - t15 * d5 + t16 * d4) * inv;
            mMat[3] = (-t10 * d6 + t11 * d5 - t12 * d4) * inv;
            mMat[4] = (-t5 * d12 + t7 * d9 - t8 * d8) * inv;
            mMat[5] = (t1 * d12 - t3 * d9 + t4 * d8) * inv;
            mMat[6] = (-t13 * d6 + t15 * d3 - t16 * d2) * inv;
            mMat[7] = (t9 * d6 - t11 * d3 + t12 * d2) * inv;
            mMat[8] = (t5 * d11 - t6 * d9 + t8 * d7) * inv;
            mMat[9] = (-t1 * d11 + t2 * d9 - t4 * d7) * inv;
            mMat[10] = (t13 * d5 - t14 * d3 + t16 * d1) * inv;
            mMat[11] = (-t9 * d5 + t10 * d3 - t12 * d1) * inv;
            mMat[12] = (-t5 * d10 + t6 * d8 - t7 * d7) * inv;
            mMat[13] = (t1 * d10 - t2 * d8 + t3 * d7) * inv;
            mMat[14] = (-t13 * d4 + t14 * d2 - t15 * d1) * inv;
            mMat[15] = (t9 * d4 - t10 * d2 + t11 * d1) * inv;

            return true;
        }

        /// <summary>Compute the determinant of the matrix.</summary>
        /// <returns>The determinant.</returns>
        public float Determinant() {
            // A full 24-term expansion that returns float with no near-zero test. Inverse uses a
            // separate minor-based sum, so the two results can differ slightly by rounding.
            float t1 = mMat[0];
            float t2 = mMat[1];
            float t3 = mMat[2];
            float t4 = mMat[3];
            float t5 = mMat[4];
            float t6 = mMat[5];
            float t7 = mMat[6];
            float t8 = mMat[7];
            float t9 = mMat[8];
            float t10 = mMat[9];
            float t11 = mMat[10];
            float t12 = mMat[11];
            float t13 = mMat[12];
            float t14 = mMat[13];
            float t15 = mMat[14];
            float t16 = mMat[15];

            return
                t13 * t10 * t7 * t4 - t9 * t14 * t7 * t4 - t13 * t6 * t11 * t4 + t5 * t14 * t11 * t4 +
                t9 * t6 * t15 * t4 - t5 * t10 * t15 * t4 - t13 * t10 * t3 * t8 + t9 * t14 * t3 * t8 +
                t13 * t2 * t11 * t8 - t1 * t14 * t11 * t8 - t9 * t2 * t15 * t8 + t1 * t10 * t15 * t8 +
                t13 * t6 * t3 * t12 - t5 * t14 * t3 * t12 - t13 * t2 * t7 * t12 + t1 * t14 * t7 * t12 +
                t5 * t2 * t15 * t12 - t1 * t6 * t15 * t12 - t9 * t6 * t3 * t16 + t5 * t10 * t3 * t16 +
                t9 * t2 * t7 * t16 - t1 * t10 * t7 * t16 - t5 * t2 * t11 * t16 + t1 * t6 * t11 * t16;
        }

        //------------------------------------------------------------

        /// <summary>Load an identity matrix.</summary>
        public void LoadIdentity() {
            // Allocates a fresh array; see Raw.
            mMat = new float[16];
            mMat[0] = 1;
            mMat[5] = 1;
            mMat[10] = 1;
            mMat[15] = 1;
        }

        /// <summary>Load an orthographic projection matrix.</summary>
        /// <param name="Left">X coordinate of the left clipping plane.</param>
        /// <param name="Right">X coordinate of the right clipping plane.</param>
        /// <param name="Bottom">Y coordinate of the bottom clipping plane.</param>
        /// <param name="Top">Y coordinate of the top clipping plane.</param>
        /// <param name="Near">Distance of the near clipping plane.</param>
        /// <param name="Far">Distance of the far clipping plane.</param>
        public void LoadOrtho(float Left, float Right, float Bottom, float Top, float Near, float Far) {
            // Overwrites all 16 elements, so the previous contents do not matter. Left == Right,
            // Bottom == Top or Near == Far divides by zero and gives infinite or NaN entries
            // instead of an exception.
            float RightLeft = Right - Left;
            float TopBottom = Top - Bottom;
            float FarNear = Far - Near;
            mMat[0] = 2 / RightLeft;
            mMat[1] = 0;
            mMat[2] = 0;
            mMat[3] = 0;
            mMat[4] = 0;
            mMat[5] = 2 / TopBottom;
            mMat[6] = 0;
            mMat[7] = 0;
            mMat[8] = 0;
            mMat[9] = 0;
            // The negative sign maps the view direction along -Z into depth. Near goes to -1 and
            // Far to +1 in the OpenGL glOrtho convention.
            mMat[10] = -2 / FarNear;
            mMat[11] = 0;
            mMat[12] = -(Left + Right) / RightLeft;
            mMat[13] = -(Top + Bottom) / TopBottom;
            mMat[14] = -(Far + Near) / FarNear;
            mMat[15] = 1;
        }

        /// <summary>Load a perspective projection matrix.</summary>
        /// <param name="Fovy">Angle of the field of view in the y plane.</param>
        /// <param name="Aspect">Aspect ratio of the view.</param>
        /// <param name="Near">Distance of the near clipping plane.</param>
        /// <param name="Far">Distance of the far clipping plane.</param>
        public void LoadPerspective(float Fovy, float Aspect, float Near, float Far) {
            // Fovy is in degrees: dividing by 360 instead of 180 also halves it. For example, Fovy
            // 90, Near 1 and Aspect 2 give ynear = 1 and width = 2, a frustum of -2..2 by -1..1.
            float ynear = Near * (float)Math.Tan(Fovy * Math.PI / 360.0);
            float width = ynear * Aspect;
            LoadFrustum(-width, width, -ynear, ynear, Near, Far);
        }

        /// <summary>Load a perspective projection matrix.</summary>
        /// <param name="Left">Left coordinate of the clipping plane.</param>
        /// <param name="Right">Right coordinate of the clipping plane.</param>
        /// <param name="Bottom">Bottom coordinate of the clipping plane.</param>
        /// <param name="Top">Top coordinate of the clipping plane.</param>
        /// <param name="Near">Distance of the near clipping plane.</param>
        /// <param name="Far">Distance of the far clipping plane.</param>
        public void LoadFrustum(float Left, float Right, float Bottom, float Top, float Near, float Far) {
            // Same layout as OpenGL glFrustum. Equal bounds or Near == Far divide by zero.
            float RightLeft = Right - Left;
            float TopBottom = Top - Bottom;
            float FarNear = Far - Near;
            mMat[0] = Near * 2 / RightLeft;
            mMat[1] = 0;
            mMat[2] = 0;
            mMat[3] = 0;
            mMat[4] = 0;
            mMat[5] = Near * 2 / TopBottom;
            mMat[6] = 0;
            mMat[7] = 0;
            // Non-zero only for an off-centre frustum. A symmetric one, as built by
            // LoadPerspective, gives 0.
            mMat[8] = (Right + Left) / RightLeft;
            mMat[9] = (Top + Bottom) / TopBottom;
            mMat[10] = -(Far + Near) / FarNear;
            // Sets clip w to -z, so a later perspective divide shrinks points farther along -Z.
            mMat[11] = -1;
            mMat[12] = 0;
            mMat[13] = 0;
            mMat[14] = -(Far * Near * 2) / FarNear;
            mMat[15] = 0;
        }
    }
}
