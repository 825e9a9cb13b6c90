/*
 * Computes one U-value for a DhKozijn as an area-weighted average over all its segments. In each
 * segment, fixed glazing adds its daylight area times the element U plus its edge length times a
 * material factor from BepaalPsi. Sash fills add their frame area times the highest sash profile
 * U, via BerekenAfrUfr. The rest of the opening is charged at a frame U taken from the profiles,
 * the series or a material default. The summed terms are divided by the total opening area, and no
 * state is kept between calls.
 */
using DorviNo;
using DhGebouwModel;
using DhGeometrie;


namespace TelroRix
{
    /// <summary>
    /// Holds static methods only and no instance state.
    /// </summary>
    public class FrameNormCalculator
    {
        /// <summary>
        /// Bereken de U-waarde
        /// </summary>
        static public double Uwaarde(DhKozijn kozijn, out double UFrame, out double Psi)
        {
            // These totals run across all segments. Aglas and GPsi sum glazing edge length and
            // length times factor, AFR sums frame area times U, detVgArea sums glass area times U,
            // and LG plus detWLengCo add up to the opening area.
            double Aglas = 0d;
            double LG = 0d;
            double GPsi = 0d;
            double AFR = 0d;

            double detWArea = 0d;
            double detWLengCo = 0d;
            double detVgArea = 0d;

            // These stay at -1 when no segment, or no glazing, is processed.
            UFrame = -1;
            Psi = -1;

            foreach (DhKozijnSegment segment in kozijn.Segmenten)
            {
                // This is the gross opening area of the segment; DAFR_od and Agl_fod collect how
                // much of it is sash frame and glass.
                double fdim = DhKozijnExtensions.OppervlakteM2(segment.Aanzicht.Gat);
                double DAFR_od = 0.0;
                double Agl_fod = 0.0;

                foreach (DhKozijnVullingPlaatsing vulling in segment.Aanzicht.Vullingen)
                {
                    if (vulling is DhKozijnVullingVastPlaatsing)
                    {
                        double DAgl = 0d;
                        double DLgl = 0d;
                        double DVgArea = BerekenAglUgl(vulling as DhKozijnVullingVastPlaatsing, out DAgl, out DLgl);
                        double dPsi = BepaalPsi(vulling as DhKozijnVullingVastPlaatsing, segment.Serie);
                        // Only the first factor found is reported back, though every glazing still
                        // adds its own factor into GPsi.
                        if (Psi < 0) Psi = dPsi;
                        GPsi += DLgl * dPsi;
                        detVgArea += DVgArea;
                        Aglas += DLgl;

                        Agl_fod += DAgl;
                    }
                    else if (vulling is DhKozijnVullingDraaiPlaatsing)
                    {
                        DhKozijnVullingDraaiPlaatsing draai = vulling as DhKozijnVullingDraaiPlaatsing;

                        // A divided sash is handled per inner division, each with its own frame
                        // and glazing.
                        if (draai.IsVerdeeld)
                        {
                            foreach (DhKozijnVullingDraaiPlaatsing div in draai.InnerVullingPlaatsingen)
                            {
                                {
                                    double DAfr = 0d;
                                    double DRes = BerekenAfrUfr(div, segment.Serie, out DAfr);
                                    AFR += DRes;
                                    DAFR_od += DAfr;
                                }
                                double DAgl = 0d;
                                double DLgl = 0d;
                                double DVgArea = BerekenAglUgl(div.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing, out DAgl, out DLgl);
                                double dPsi = BepaalPsi(div.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing, segment.Serie);
                                if (Psi < 0) Psi = dPsi;
                                GPsi += DLgl * dPsi;
                                detVgArea += DVgArea;
                                Aglas += DLgl;

                                Agl_fod += DAgl;
                            }
                        }
                        else
                        {
                            double BFObb = 0d;
                            {
                                // BFObb receives the sash frame area, which is later taken out of
                                // the opening so that it is not charged again as fixed frame.
                                double DAFR = BerekenAfrUfr(draai, segment.Serie, out BFObb);
                                AFR += DAFR;
                                DAFR_od += BFObb;
                            }

                            {
                                double DAgl = 0d;
                                double DLgl = 0d;
                                double DVgArea = BerekenAglUgl(draai.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing, out DAgl, out DLgl);
                                double dPsi = BepaalPsi(vulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing, segment.Serie);
                                if (Psi < 0) Psi = dPsi;
                                GPsi += DLgl * dPsi;
                                detVgArea += DVgArea;
                                Aglas += DLgl;

                                Agl_fod += DAgl;
                            }
                        }
                    }
                }

                // This is reset per segment to the highest base-profile U among its frame
                // profiles. The fallback order is the series U, then 3.8 for aluminium or steel
                // and 2.4 for any other material.
                detWArea = 0d;
                foreach (DhKozijnProfielKaderPlaatsing dZw in segment.Aanzicht.Profielen)
                {
                    if (dZw.ProfielSet.BasisProfiel.Uwaarde.HasValue)
                    {
                        if (dZw.ProfielSet.BasisProfiel.Uwaarde.Value > detWArea)
                            detWArea = dZw.ProfielSet.BasisProfiel.Uwaarde.Value;
                    }
                }

                if (detWArea <= 0.001 && segment.Serie.Uwaarde.HasValue)
                {
                    if (segment.Serie.Uwaarde.Value > detWArea)
                        detWArea = segment.Serie.Uwaarde.Value;
                }

                if (detWArea <= 0.001)
                {
                    switch (segment.Serie.HoofdMateriaal)
                    {
                        case DhKozijnHoofdMateriaalEnum.Aluminium:
                        case DhKozijnHoofdMateriaalEnum.Staal:
                            detWArea = 3.8;
                            break;
                        default:
                            detWArea = 2.4;
                            break;
                    }
                }

                detWArea = detWArea.AfrondenNaarBoven();
                // This is overwritten for each segment, so the out value holds the last segment's
                // frame U.
                UFrame = detWArea;

                // Whatever is left of the opening after sash frames and glass is charged as fixed
                // frame. For example, fdim 2.0 with 1.5 of glass at U 1.1, edge 5.0 at 0.06 and
                // frame U 2.4 gives WArea 0.5 and AFR 1.2; adding 1.65 and 0.3 makes 3.15.
                double WArea = (fdim - DAFR_od - Agl_fod);
                AFR += WArea * detWArea;
                // Together with LG this adds exactly fdim per segment, since WArea + DAFR_od +
                // Agl_fod equals fdim.
                detWLengCo += WArea + DAFR_od;
                LG += Agl_fod;
            }
            
            // In the example, 3.15 / 2.0 = 1.575 before AfrondenNaarBoven. With no segments the
            // division is 0/0, which gives NaN.
            return ((detVgArea + AFR + GPsi) / (LG + detWLengCo)).AfrondenNaarBoven();
        }



        /// <summary>
        /// This overload discards the frame U and factor outputs.
        /// </summary>
        static public double Uwaarde(DhKozijn kozijn)
        {
            double UFrame = -1d;
            double Psi = -1d;
            return Uwaarde(kozijn, out UFrame, out Psi);
        }

        static public double Uwaarde2(DhKozijn kozijn)
        {
            return 0;
        }
        /// <summary>
        /// Returns glass area times the element's U, and reports the daylight area and its
        /// perimeter. A null fill, or one whose bounds are not above 1 in both Lengte and Hoogte,
        /// gives zeros. Without an element U the area and length are still reported but the heat
        /// term is 0, so that glass still reduces the frame area.
        /// </summary>
        static private double BerekenAglUgl(DhKozijnVullingVastPlaatsing vast, out double Agl, out double l_gl)
        {
            double rv = 0d;
            Agl = 0d;
            l_gl = 0d;
            if (vast != null)
            {
                if (vast.InbouwElement.Bounds2D.Lengte > 1d)
                {
                    if (vast.InbouwElement.Bounds2D.Hoogte > 1d)
                    {
                        DhGePolygoon daglpolygoon = vast.GeefDaglichtOppervlak();
                        double m2 = daglpolygoon.OppervlakteM2();
                        if (vast.InbouwElement.Uwaarde.HasValue)
                        {
                            rv = m2 * vast.InbouwElement.Uwaarde.Value;
                        }
                        Agl = m2;
                        l_gl = daglpolygoon.LengteM1();
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Returns sash frame area times sash U and reports that area through Afr. The area is the
        /// contour minus the inner fixed fill's daylight area, or minus the dagmaat when the inner
        /// fill is not a fixed fill. For example, contour 1.2 and daylight 0.9 give Afr 0.3, and
        /// 0.3 times 2.4 is 0.72.
        /// </summary>
        static private double BerekenAfrUfr(DhKozijnVullingDraaiPlaatsing draai, DhKozijnSerie serie, out double Afr)
        {
            double rv = 0d;
            Afr = 0d;
            if (draai != null)
            {


                DhGePolygoon daglpolygoon = (draai.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing)?.GeefDaglichtOppervlak();
                DhGePolygoon contourpolygoon = draai.GeefContourmaat();
                DhGePolygoon dagmaatpolygoon = draai.GeefDagmaat();

                double Uf_v = 0;
                foreach (DhKozijnProfielVleugelPlaatsing dLm in draai.Vleugelprofielen)
                {
                    if (dLm.ProfielSet.BasisProfiel.Uwaarde.HasValue)
                    {
                        if (dLm.ProfielSet.BasisProfiel.Uwaarde.Value > Uf_v)
                            Uf_v = dLm.ProfielSet.BasisProfiel.Uwaarde.Value;
                    }
                }

                // When no sash profile has a U above 0.001, the material default is used directly,
                // without consulting the series U.
                if (Uf_v <= 0.001)
                {
                    switch (serie.HoofdMateriaal)
                    {
                        case DhKozijnHoofdMateriaalEnum.Aluminium:
                        case DhKozijnHoofdMateriaalEnum.Staal:
                            Uf_v = 3.8;
                            break;
                        default:
                            Uf_v = 2.4;
                            break;
                    }
                }

                Afr = contourpolygoon.OppervlakteM2() - (daglpolygoon ?? dagmaatpolygoon).OppervlakteM2();
                rv = Afr * Uf_v;
            }
            return rv;
        }

        /// <summary>
        /// Returns 0 for a null fill or when the element's U is 5 or more. Otherwise the value
        /// depends only on the series material, and steel shares 0.02 with any material not listed.
        /// </summary>
        static private double BepaalPsi(DhKozijnVullingVastPlaatsing vast, DhKozijnSerie serie)
        {
            if (vast != null)
            {
                if (vast.InbouwElement.Uwaarde.HasValue)
                {
                    if (vast.InbouwElement.Uwaarde.Value >= 5d)
                        return 0d;
                }
                switch (serie.HoofdMateriaal)
                {
                    case DhKozijnHoofdMateriaalEnum.Hout:
                    case DhKozijnHoofdMateriaalEnum.Kunststof:
                        return 0.06;
                    case DhKozijnHoofdMateriaalEnum.Aluminium:
                        return 0.08;
                    case DhKozijnHoofdMateriaalEnum.Staal:
                        return 0.02;
                    default:
                        return 0.02;
                }
            }
            return 0d;
        }
    }


}
