using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA matrix: 4x4 values, held in row-major order as the document writes them. Instances
    /// do not change; Multiply gives a new matrix.
    /// </summary>
    [DebuggerDisplay("COLLADAMatrix, IsIdentity={IsIdentity}")]
    public sealed class COLLADAMatrix : ICOLLADATransformation
    {
        internal const string cElementName = "matrix";

        private readonly double[] mMatrix;

        /// <summary>
        /// True when every value equals the identity's exactly
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                for (int x = 0; x < 16; x++)
                {
                    if (mMatrix[x] != (x % 5 == 0 ? 1.0 : 0.0))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True when the linear part mirrors (negative determinant)
        /// </summary>
        public bool IsReflection
        {
            get
            {
                double[] m = mMatrix;
                double det = m[0] * (m[5] * m[10] - m[6] * m[9])
                           - m[1] * (m[4] * m[10] - m[6] * m[8])
                           + m[2] * (m[4] * m[9] - m[5] * m[8]);
                return det < 0.0;
            }
        }

        /// <summary>
        /// A new array with the values column by column; the translation is at 12, 13 and 14.
        /// </summary>
        public double[] MatrixInColumnMajorOrder
        {
            get
            {
                double[] ret = new double[16];
                for (int rij = 0; rij < 4; rij++)
                    for (int kolom = 0; kolom < 4; kolom++)
                        ret[kolom * 4 + rij] = mMatrix[rij * 4 + kolom];
                return ret;
            }
        }

        /// <summary>
        /// The identity matrix
        /// </summary>
        public COLLADAMatrix()
        {
            mMatrix = new double[16];
            for (int x = 0; x < 16; x += 5)
                mMatrix[x] = 1.0;
        }

        /// <summary>
        /// A matrix from 16 values in row-major order
        /// </summary>
        public COLLADAMatrix(double[] MatrixInRowMajorOrder)
        {
            if (MatrixInRowMajorOrder == null || MatrixInRowMajorOrder.Length != 16)
                throw new ArgumentException("Wrong matrix; 16 values expected.");
            mMatrix = (double[])MatrixInRowMajorOrder.Clone();
        }

        internal COLLADAMatrix(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            mMatrix = COLLADAFloat.ParseList(ThisElement, 16);
        }

        /// <summary>
        /// This matrix times Other: Other acts first, then this.
        /// </summary>
        public COLLADAMatrix Multiply(COLLADAMatrix Other)
        {
            double[] ret = new double[16];
            for (int rij = 0; rij < 4; rij++)
                for (int kolom = 0; kolom < 4; kolom++)
                {
                    double som = 0.0;
                    for (int k = 0; k < 4; k++)
                        som += mMatrix[rij * 4 + k] * Other.mMatrix[k * 4 + kolom];
                    ret[rij * 4 + kolom] = som;
                }
            return new COLLADAMatrix(ret);
        }

        public COLLADAMatrix ToMatrix()
        {
            return this;
        }
    }
}
