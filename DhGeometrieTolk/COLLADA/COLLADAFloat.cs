using System;
using System.Globalization;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA float value (element text or attribute), written with a decimal point
    /// </summary>
    internal static class COLLADAFloat
    {
        public static double Parse(XmlNode Node)
        {
            return Parse(Node.InnerText, Node.Name);
        }

        internal static double Parse(string Text, string NodeName)
        {
            if (!double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                throw new ArgumentException("Error in node \"" + NodeName + "\"; supplied: \"" + Text + "\" while expecting a floating point number.");
            }
            return value;
        }

        /// <summary>
        /// Parses a whitespace separated list, such as the text of float_array, color or matrix.
        /// </summary>
        internal static double[] ParseList(XmlNode Node)
        {
            string[] split = Node.InnerText.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double[] ret = new double[split.Length];
            for (int x = 0; x < split.Length; x++)
            {
                ret[x] = Parse(split[x], Node.Name);
            }
            return ret;
        }

        /// <summary>
        /// As ParseList, but the list must hold exactly Count values.
        /// </summary>
        internal static double[] ParseList(XmlNode Node, int Count)
        {
            double[] ret = ParseList(Node);
            if (ret.Length != Count)
            {
                throw new ArgumentException("Error in node \"" + Node.Name + "\"; supplied " + ret.Length + " values while expecting " + Count + ".");
            }
            return ret;
        }
    }
}
