using System;
using DhGeometrie;

namespace DhDaken
{
    /// <summary>
    /// Rekenhulpen van de dakberekening: toleranties, hoeken, bogen (bulge = tan(hoek / 4)) en vlakken.
    /// </summary>
    public static class DhDakUtils
    {
        public const double kleinGetal = 1.0E-6;
        public const double grootGetal = 1.0E6;
        /// <summary>
        /// Richtingen die hoogstens zoveel (radialen) afwijken gelden als evenwijdig: getekende dak- en
        /// nokranden liggen niet precies evenwijdig.
        /// </summary>
        public const double hoekTolerantie = 1.0E-2;

        public static double g2r(double graden)
        {
            return DhGeRichting.GradNaarRad(graden);
        }

        public static bool isAlmostZero(double waarde)
        {
            return Math.Abs(waarde) < kleinGetal;
        }

        public static bool isAlmostEqual(double a, double b)
        {
            return isAlmostZero(a - b);
        }

        public static bool isParallelTo(DhGeRichting r1, DhGeRichting r2)
        {
            return r1.Genormaliseerd().UitProduct(r2.Genormaliseerd()).Lengte() < hoekTolerantie;
        }

        public static bool isParallelTo(DhGeBasisVlakPlat v1, DhGeBasisVlakPlat v2)
        {
            return isParallelTo(v1.Normaal, v2.Normaal);
        }

        public static bool isCodirectionalTo(DhGePunt r1, DhGePunt r2)
        {
            DhGeRichting richting1 = new DhGeRichting(r1), richting2 = new DhGeRichting(r2);
            return isParallelTo(richting1, richting2) && richting1.InProduct(richting2) > 0;
        }

        public static bool isCoplanarTo(DhGeBasisVlakPlat v1, DhGeBasisVlakPlat v2)
        {
            return isParallelTo(v1, v2) && v1.PuntOp(v2.Oorsprong);
        }

        /// <summary>
        /// Een kepers- of knooplijn is horizontaal (een nok) als zijn richting geen hoogte heeft.
        /// </summary>
        public static bool isNoklijnHorizontal(DhGeRichting richting)
        {
            return Math.Abs(richting.Genormaliseerd().z) < hoekTolerantie;
        }

        /// <summary>
        /// Het assenstelsel in het vlak: de x-as is horizontaal (z-as maal de normaal; bij een vrijwel
        /// horizontaal vlak de y-as maal de normaal), de y-as is de normaal maal de x-as.
        /// </summary>
        public static void getCoordSystem(DhGeBasisVlakPlat vlak, ref DhGePunt oorsprong, ref DhGeRichting xAs, ref DhGeRichting yAs)
        {
            DhGeRichting normaal = vlak.Normaal.Genormaliseerd();
            DhGeRichting hulpAs = Math.Abs(normaal.x) < 1.0 / 64 && Math.Abs(normaal.y) < 1.0 / 64 ? DhGeRichting.YAs() : DhGeRichting.ZAs();
            oorsprong = vlak.Oorsprong;
            xAs = hulpAs.UitProduct(normaal).Genormaliseerd();
            yAs = normaal.UitProduct(xAs).Genormaliseerd();
        }

        public static DhGeRichting YVec(DhGeBasisVlakPlat vlak)
        {
            DhGePunt oorsprong = null;
            DhGeRichting xAs = null, yAs = null;
            getCoordSystem(vlak, ref oorsprong, ref xAs, ref yAs);
            return yAs;
        }

        /// <summary>
        /// Verschuif het vlak over afstand langs zijn normaal.
        /// </summary>
        public static void translateBy(DhGeBasisVlakPlat vlak, double afstand)
        {
            vlak.Oorsprong = vlak.Oorsprong + vlak.Normaal.Genormaliseerd() * afstand;
        }

        /// <summary>
        /// Het punt midden op de boog van p1 naar p2; een positieve bulge draait tegen de klok in.
        /// </summary>
        public static DhGePunt arcMP(DhGePunt p1, DhGePunt p2, double bulge)
        {
            DhGePunt koorde = p2 - p1;
            return (p1 + p2) * 0.5 + new DhGePunt(koorde.y, -koorde.x, 0) * (bulge * 0.5);
        }

        /// <summary>
        /// De bulge van de boog van p1 naar p2 om middelpunt cp (hoek hoogstens een halve cirkel).
        /// </summary>
        public static double arcBulge2(DhGePunt p1, DhGePunt p2, DhGePunt cp)
        {
            DhGeRichting r1 = new DhGeRichting(p1 - cp);
            DhGeRichting r2 = new DhGeRichting(p2 - cp);
            double hoek = Math.Acos(Math.Max(-1.0, Math.Min(1.0, r1.InProduct(r2) / (r1.Lengte() * r2.Lengte()))));
            double bulge = Math.Tan(hoek / 4);
            return r1.UitProduct(r2).z < 0 ? -bulge : bulge;
        }
    }
}
