/*
 * Holds a rotate element's four numbers, axis then angle in degrees, and ToMatrix turns them into
 * a 4x4 rotation matrix in row-major order, computed afresh on each call.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA rotate: axis x, y, z and the angle in degrees, counter-clockwise about the axis
    /// </summary>
    [DebuggerDisplay("COLLADARotate")]
    public sealed class COLLADARotate : ICOLLADATransformation
    {
        internal const string cElementName = "rotate";

        private readonly double[] mAxisAngle;

        internal COLLADARotate(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            // Exactly four numbers are required; any other count throws.
            mAxisAngle = COLLADAFloat.ParseList(ThisElement, 4);
        }

        public COLLADAMatrix ToMatrix()
        {
            double lengte = Math.Sqrt(mAxisAngle[0] * mAxisAngle[0] + mAxisAngle[1] * mAxisAngle[1] + mAxisAngle[2] * mAxisAngle[2]);
            // A zero-length axis has no direction, so the identity is returned instead of dividing
            // by zero.
            if (lengte == 0.0)
                return new COLLADAMatrix();
            double x = mAxisAngle[0] / lengte, y = mAxisAngle[1] / lengte, z = mAxisAngle[2] / lengte;
            double hoek = mAxisAngle[3] * Math.PI / 180.0;
            double c = Math.Cos(hoek), s = Math.Sin(hoek), t = 1.0 - c;
            // Axis-angle form with a normalised axis: for axis 0 0 1 and 90 degrees, c is 0 and s
            // is 1, giving rows 0 -1 0 and 1 0 0, which turn the x axis onto y.
            return new COLLADAMatrix(new double[] {
                t * x * x + c,     t * x * y - s * z, t * x * z + s * y, 0.0,
                t * x * y + s * z, t * y * y + c,     t * y * z - s * x, 0.0,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c,     0.0,
                0.0, 0.0, 0.0, 1.0 });
        }
    }
}
