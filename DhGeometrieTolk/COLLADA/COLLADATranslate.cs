/*
 * Holds the three offsets of a translate element and turns them into a 4x4 matrix that moves
 * points by them.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA translate: x, y and z of the displacement
    /// </summary>
    [DebuggerDisplay("COLLADATranslate")]
    public sealed class COLLADATranslate : ICOLLADATransformation
    {
        internal const string cElementName = "translate";

        private readonly double[] mXYZ;

        internal COLLADATranslate(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            // Exactly three numbers are required; any other count throws.
            mXYZ = COLLADAFloat.ParseList(ThisElement, 3);
        }

        public COLLADAMatrix ToMatrix()
        {
            // The offsets sit in the last column of the row-major values; for translate 1 2 3,
            // MatrixInColumnMajorOrder returns them at 12, 13 and 14.
            return new COLLADAMatrix(new double[] {
                1.0, 0.0, 0.0, mXYZ[0],
                0.0, 1.0, 0.0, mXYZ[1],
                0.0, 0.0, 1.0, mXYZ[2],
                0.0, 0.0, 0.0, 1.0 });
        }
    }
}
