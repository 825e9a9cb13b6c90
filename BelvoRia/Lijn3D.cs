using System;
using System.Drawing.Drawing2D;
using System.Linq;
using DhGeometrie;

namespace BelvoRia
{
    internal static class Lijn3D
    {
        /// <summary>
        /// All 16 bits set, so OpenGL line stippling draws every pixel.
        /// </summary>
        public const ushort cPatternOnonderbroken = 0xffff; // 1111 1111 1111 1111 in binair

        /// <summary>
        /// Converteert uit een .NET DashStyle een pattern van OpenGL.
        /// </summary>
        /// <param name="Streepstijl">De .NET DashStyle</param>
        /// <returns>Het pattern van OpenGL</returns>
        public static ushort GeefPattern(DashStyle Streepstijl)
        {
            switch (Streepstijl)
            {
                case DashStyle.Solid:
                    return cPatternOnonderbroken; // 1111 1111 1111 1111 in binair 
                case DashStyle.Dash:
                    return 0xf0f; // 0000 1111 0000 1111 in binair
                case DashStyle.DashDot:
                    return 0xc3f; // 0000 1100 0011 1111 in binair 
                case DashStyle.DashDotDot:
                    return 0x333f; // 0011 0011 0011 1111 in binair 
                case DashStyle.Dot:
                    return 0x303; // 0000 0011 0000 0011 in binair 
                default:
                    return cPatternOnonderbroken; // 1111 1111 1111 1111 in binair 
            }
        }

        /// <summary>
        /// Converteert uit een patterns van OpenGL naar .NET DashStyle.
        /// </summary>
        /// <param name="Pattern"> Het pattern van OpenGL</param>
        /// <returns>De .NET DashStyle</returns>
        public static DashStyle GeefStreepstijl(ushort Pattern)
        {
            switch (Pattern)
            {
                case 0xf0f: // 0000 1111 0000 1111 in binair
                    return DashStyle.Dash;
                case 0xc3f: // 0000 1100 0011 1111 in binair 
                    return DashStyle.DashDot;
                case 0x333f: // 0011 0011 0011 1111 in binair 
                    return DashStyle.DashDotDot;
                case 0x303: // 0000 0011 0000 0011 in binair 
                    return DashStyle.Dot;
                default:
                    // Any pattern not produced by GeefPattern maps back to Solid, including
                    // cPatternOnonderbroken.
                    return DashStyle.Solid; // Als het pattern niet bekend is dan default Solid
            }
        }

        /// <summary>
        /// Converteert een .NET DashStyle naar patroon.
        /// </summary>
        /// <param name="Streepstijl">De .NET DashStyle</param>
        public static double[] GeefLijnpatroon(System.Drawing.Drawing2D.DashStyle Streepstijl, double Factor = 1)
        {
            // Solid and Custom return null, so callers must treat a null pattern as an unbroken
            // line.
            if (Streepstijl == DashStyle.Solid || Streepstijl == DashStyle.Custom)
                return null;

            double[] lPatroon = null;
            switch (Streepstijl)
            {
                case DashStyle.Dash:
                    // Positive entries are drawn lengths and negative entries are gaps; the sign
                    // is what the cutter reads.
                    lPatroon = new double[] { 4, -4 };
                    break;
                case DashStyle.DashDot:
                    lPatroon = new double[] { 6, -4, 2, -4 };
                    break;
                case DashStyle.DashDotDot:
                    lPatroon = new double[] { 6, -2, 2, -2, 2, -2 };
                    break;
                case DashStyle.Dot:
                    lPatroon = new double[] { 2, -6 };
                    break;
            }
            // A factor of zero or below is raised to 0.1 and then scaled by 5; for example Factor
            // 2 turns the Dash pattern into { 40, -40 }.
            Factor = Math.Max(Factor, 0.1); // voorkom dat er een negatieve factor wordt gebruikt
            Factor *= 5; // een factor 5 geeft betere resultaten
            // Dash, DashDot, DashDotDot and Dot are the only styles given a pattern here, so any
            // other style except Solid and Custom leaves lPatroon null and this loop throws.
            for (int i = 0; i < lPatroon.Length; i++)
                lPatroon[i] *= Factor;

            return lPatroon;
        }

        /// <summary>
        /// Cuts a polyline into drawn pieces, returned as consecutive point pairs; the pattern
        /// position and any leftover length carry over across vertices so dashes continue around
        /// corners. An empty pattern would make the lookup throw.
        /// </summary>
        public static DhGePunten KnipVolgensLijnpatroon(DhGePunten PolylijnPunten, double[] Lijnpatroon)
        {
            var lPunten = new DhGePunten();
            int i = 0; // index van het lijnpatroon
            double pOver = 0; // de lengte die over is vanuit vorig punt
            for (int j = 0; j < PolylijnPunten.Count - 1; j++)
            {
                DhGePunt lPuntVan = PolylijnPunten[j];
                DhGePunt lPuntNaar = PolylijnPunten[j + 1];
                var r = new DhGeRichting(lPuntVan, lPuntNaar);
                double lLengte = r.Lengte(); // de totale lengte van het lijnsegment
                r.Normaliseer();
                double pVanaf = 0;
                double pTotaal = lLengte;
                while (pTotaal > 0)
                {
                    var p = 0.0;
                    // A leftover from the previous segment is used first and keeps its sign, so a
                    // gap or dash broken at a vertex resumes on the next segment.
                    if (pOver != 0)
                    {
                        p = pOver;
                        pOver = 0;
                    }
                    else
                    {
                        p = Lijnpatroon[i];
                        i++;
                        if (i == Lijnpatroon.Length)
                            i = 0;
                    }
                    var lNegatief = (Math.Sign(p) == -1);
                    // pTotaal is the length still left in this segment; once it reaches zero the
                    // current entry runs past the segment end.
                    pTotaal -= Math.Abs(p);
                    if (pTotaal <= 0)
                    {
                        // er is geen restlengte van het patroon over, dus tekenen tot het einde van het lijnsegment
                        if (p > 0.01)
                        {
                            var pVan = lPuntVan + (DhGePunt)(r * pVanaf);
                            lPunten.Add(pVan);
                            var pNaar = lPuntNaar;
                            lPunten.Add(pNaar);
                        }
                        pOver = Math.Abs(pTotaal); // de resterende lijnlengte is dan de overgebleven lengte
                        // A tiny drawn remainder is dropped, but a gap remainder is kept at any
                        // size so the gap is not lost.
                        if (!lNegatief && pOver < 0.01) // voorkom teveel detaillering als geen negatief is
                            pOver = 0;
                        // Math.Abs stripped the sign, so it is restored here to mark the leftover
                        // as dash or gap.
                        pOver *= Math.Sign(p); // het teken geeft positief of negatief
                        break; // afsluiten om naar het volgende punt te gaan
                    }
                    else
                    {
                        // tekenen vanaf vanaf tot vanaf + p
                        if (p > 0.01)
                        {
                            var pVan = lPuntVan + (DhGePunt)(r * pVanaf);
                            lPunten.Add(pVan);
                            var pNaar = pVan + (DhGePunt)(r * p);
                            lPunten.Add(pNaar);
                        }
                        pVanaf += Math.Abs(p);
                    }
                }
            }
            return lPunten;
        }
    }
}
