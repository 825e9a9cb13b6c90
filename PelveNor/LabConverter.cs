/*
 * Converts 8-bit RGB triples to CIE L*a*b* and back through XYZ, scaled by the D65 reference
 * white. The two conversions are independent; only RGBtoLab uses Fxyz.
 */
using System;

namespace PelveNor
{
    public class LabConverter
    {
        public static Tuple<double, double, double> RGBtoLab(int red, int green, int blue)
        {
            var redNormal = red / 255d;
            var greenNormal = green / 255d;
            var blueNormal = blue / 255d;

            // Each channel is linearized on a straight segment below 0.04045 and a power curve
            // above it, so 1.0 stays 1.0.
            var fixedRed = redNormal > 0.04045 ? Math.Pow((redNormal + 0.055) / 1.055, 2.2) : redNormal / 12.92;
            var fixedGreen = greenNormal > 0.04045 ? Math.Pow((greenNormal + 0.055) / 1.055, 2.2) : greenNormal / 12.92;
            var fixedBlue = blueNormal > 0.04045 ? Math.Pow((blueNormal + 0.055) / 1.055, 2.2) : blueNormal / 12.92;

            var x = fixedRed * 0.41240 + fixedGreen * 0.35760 + fixedBlue * 0.18050;
            var y = fixedRed * 0.21260 + fixedGreen * 0.71520 + fixedBlue * 0.07220;
            var z = fixedRed * 0.01930 + fixedGreen * 0.11920 + fixedBlue * 0.95050;

            // White (255,255,255) gives x=0.9505, y=1 and z=1.089. Each equals its D65 value, so
            // every Fxyz input is 1 and the result is (100, 0, 0).
            return Tuple.Create(116 * Fxyz(y / D65.Item2) - 16,
                                500 * (Fxyz(x / D65.Item1) - Fxyz(y / D65.Item2)),
                                200 * (Fxyz(y / D65.Item2) - Fxyz(z / D65.Item3)));
        }

        public static Tuple<byte, byte, byte> LabtoRGB(double l, double a, double b)
        {
            const double o = 6d / 29;
            var t = (l + 16) / 116;
            var x = t + a / 500d;
            var y = t - b / 200d;

            // Each component is cubed above 6/29, or taken on a linear segment below it, then
            // scaled by its D65 value; for (100,0,0) this gives 0.9505, 1 and 1.089.
            var z = x > o ? D65.Item1 * (x * x * x) : (x - 16d / 116) * 3 * (o * o) * D65.Item1;
            var fy = t > o ? D65.Item2 * (t * t * t) : (t - 16d / 116) * 3 * (o * o) * D65.Item2;
            var fz = y > o ? D65.Item3 * (y * y * y) : (y - 16d / 116) * 3 * (o * o) * D65.Item3;
            var rgb = new double[]
            {
                z * 3.2410 - fy * 1.5374 - fz * 0.4986,
                -z * 0.9692 + fy * 1.8760 + fz * 0.0416,
                z * 0.0556 - fy * 0.2040 + fz * 1.0570
            };
            for (var I = 0; I < 3; ++I)
                rgb[I] = rgb[I] <= 0.0031308 ? 12.92 * rgb[I] : 1.055 * Math.Pow(rgb[I], 1 / 2.2d) - 0.055;
            // Channels are scaled back to 0–255 and rounded; the white example comes to about 1.0
            // per channel, so 255.
            return Tuple.Create((byte)Math.Round(rgb[0] * 255), (byte)Math.Round(rgb[1] * 255), (byte)Math.Round(rgb[2] * 255));

        }

        private static double Fxyz(double t)
        {
            return t > 0.008856 ? Math.Pow(t, (1d / 3)) : (7.787 * t + 16d / 116);
        }

        private static Tuple<double, double, double> D65 = Tuple.Create(0.9505, 1d, 1.089);
    }
}
