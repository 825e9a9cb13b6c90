/*
 * Converts a color element's text to a System.Drawing.Color: COLLADAFloat.ParseList reads the
 * numbers, three or four are required, and each channel is scaled to a byte.
 */
using System;
using System.Drawing;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA color: red, green, blue and optional alpha, each from 0.0 to 1.0
    /// </summary>
    internal static class COLLADAColor
    {
        internal const string cElementName = "color";

        public static Color Parse(XmlNode ColorNode)
        {
            double[] rgba = COLLADAFloat.ParseList(ColorNode);
            if (rgba.Length != 3 && rgba.Length != 4)
            {
                throw new ArgumentException("Error in node \"" + cElementName + "\"; supplied " + rgba.Length + " values while expecting 3 or 4.");
            }
            // Clamped before scaling: 1.2 gives 255, -0.1 gives 0, and 0.5 gives 127.5, which
            // Math.Round takes to the even 128.
            Func<double, int> byteWaarde = Waarde => (int)Math.Round(Math.Max(0.0, Math.Min(1.0, Waarde)) * 255.0);
            // Without a fourth value the color is opaque.
            int alpha = rgba.Length == 4 ? byteWaarde(rgba[3]) : 255;
            return Color.FromArgb(alpha, byteWaarde(rgba[0]), byteWaarde(rgba[1]), byteWaarde(rgba[2]));
        }
    }
}
