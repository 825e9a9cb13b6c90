/*
 * Holds the three factors of a scale element and turns them into a diagonal 4x4 matrix.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA scale: factors along x, y and z
    /// </summary>
    [DebuggerDisplay("COLLADAScale")]
    public sealed class COLLADAScale : ICOLLADATransformation
    {
        internal const string cElementName = "scale";

        private readonly double[] mXYZ;

        internal COLLADAScale(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            // Exactly three numbers are required; any other count throws.
            mXYZ = COLLADAFloat.ParseList(ThisElement, 3);
        }

        public COLLADAMatrix ToMatrix()
        {
            // For scale -1 2 1 the diagonal is -1, 2, 1, 1; the negative factor makes IsReflection
            // true on the result.
            return new COLLADAMatrix(new double[] {
                mXYZ[0], 0.0, 0.0, 0.0,
                0.0, mXYZ[1], 0.0, 0.0,
                0.0, 0.0, mXYZ[2], 0.0,
                0.0, 0.0, 0.0, 1.0 });
        }
    }
}
