using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using SolbeDex;

namespace Examples
{
    /// <summary>
    /// SolbeDex INVOER.txt: Dh geometry (mm) to Revit's internal units (feet) and back through GeoConv.
    /// INVOER lines: "punt X Y Z" (mm, to XYZ and back), "xyz X Y Z" (feet, to a point, direction and back),
    /// "lengte L", "oppervlakte A", "volume V" (mm, mm², mm³), "type NAAM" (Dh value type to parameter type),
    /// "hoek GRADEN MAX MIN" (ellipse parameter of an angle). A line that does not parse is reported.
    /// </summary>
    public static class SolbeDex
    {
        public static void Run(string[] args)
        {
            foreach (string regel in File.ReadAllLines(args[0]).Where(r => r.Trim().Length > 0))
            {
                string[] d = regel.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    Func<int, double> g = i => double.Parse(d[i + 1], CultureInfo.InvariantCulture);
                    switch (d[0])
                    {
                        case "punt":
                            XYZ p = GeoConv.ToXYZ(new DhGePunt(g(0), g(1), g(2)));
                            Console.WriteLine(regel + " -> XYZ " + p + " -> " + P(GeoConv.ToDhGePunt(p)) + " (NaarPunt " + P(GeoConv.NaarPunt(p)) + ")");
                            break;
                        case "xyz":
                            var v = new XYZ(g(0), g(1), g(2));
                            Console.WriteLine(regel + " -> punt " + P(GeoConv.ToDhGePunt(v)) + ", richting " + R(GeoConv.NaarRichting(v)) + " -> " + GeoConv.ToXYZ(GeoConv.ToDhGePunt(v)));
                            break;
                        case "lengte": Console.WriteLine(regel + " -> " + GeoConv.ToRevitLenUnits(g(0)) + " ft -> " + GeoConv.ToGeoLenUnits(GeoConv.ToRevitLenUnits(g(0)))); break;
                        case "oppervlakte": Console.WriteLine(regel + " -> " + GeoConv.ToRevitAreaUnits(g(0)) + " ft² -> " + GeoConv.ToGeoAreaUnits(GeoConv.ToRevitAreaUnits(g(0)))); break;
                        case "volume": Console.WriteLine(regel + " -> " + GeoConv.ToGeoVolumeUnits(g(0) / Math.Pow(GeoConv.FEETFACTOR, 3)) + " (mm³ via ft³)"); break;
                        case "type": Console.WriteLine(regel + " -> " + GeoConv.DhWaardeTypeNaarParameterType(string.Join(" ", d.Skip(1)))); break;
                        case "hoek": Console.WriteLine(regel + " -> " + GeoConv.HoekNaarParameter(g(0) * Math.PI / 180, g(1), g(2))); break;
                        default: Console.WriteLine(regel + ": onbekende regel"); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine(regel + ": " + e.Message);
                }
            }
        }

        static string P(DhGePunt p) => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", p.x, p.y, p.z);
        static string R(DhGeRichting r) => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", r.x, r.y, r.z);
    }
}
