using System;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA float_array
    /// </summary>
    internal static class COLLADAFloatArray
    {
        internal const string cElementName = "float_array";

        /// <summary>
        /// Parses the whitespace separated values; the count attribute is not consulted.
        /// </summary>
        public static double[] Parse(XmlNode FloatArrayNode)
        {
            if (FloatArrayNode.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + FloatArrayNode.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            return COLLADAFloat.ParseList(FloatArrayNode);
        }
    }
}
