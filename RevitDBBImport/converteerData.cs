using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolbeDex;
#if REVIT2023 || REVIT2024 || REVIT2025 || REVIT2026
using DhRevitCommon.Family.SharedParameters;
#else
#endif
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBCommon.Family;
using TorleVel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static ZenneZo.RevitVersieOndersteuning;

namespace RevitDBBImport
{
    public partial class converteer
    {
        public bool GeefOpeningAfmetingen(Document doc, out GatDefinitieInformatie gatAfmeting)
        {
            gatAfmeting = null;
            if (m_Bericht == null || doc == null || !doc.IsValidObject)
                return false;

            // Zoek Openbreekpolygoon
            List<DhGeElement> parentOpenbreekElementen = new List<DhGeElement>();
            if (!zoekOpenbreekPolygonen(ref parentOpenbreekElementen))
            {
                // Neem dan de bounding box
                var dhBoundingBox = Bericht.Inhoud.Container.Model3D.BoundingBox;
                XYZ ptMin = new XYZ(dhBoundingBox.XMin, dhBoundingBox.YMin, dhBoundingBox.ZMin).Divide(Utils.Feet);
                XYZ ptMax = new XYZ(dhBoundingBox.XMax, dhBoundingBox.YMax, dhBoundingBox.ZMax).Divide(Utils.Feet);
                BoundingBoxXYZ bb = new BoundingBoxXYZ() { Min = ptMin, Max = ptMax };

                gatAfmeting = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Element, bb, new DhGePunt());
                return true;
            }

            if (parentOpenbreekElementen.Count == 0)
                return false;

            // Datastructuur is hoger dan normaal, zit in absolute mogelijkheden ipv 2de niveau onder cluster
            foreach (var openbreekElement in parentOpenbreekElementen.AsEnumerable())
            {
                // Eerste in de lijst neem
                if (openbreekElement == null)
                    continue;

                DhGe2DVlakvormigePlaatsing gp2DOpenbreek = openbreekElement as DhGe2DVlakvormigePlaatsing;
                if (gp2DOpenbreek == null)
                    continue;

                bool bIsPlaats3DOngerelateerd = false;
                Line revitLijn = null;
                double dMinX = 0.0;
                double dMaxX = 0.0;
                double dMinY = 0.0;
                double dMaxY = 0.0;
                double dMinZ = 0.0;
                double dMaxZ = 0.0;
                DhGePolylijn gpl = gp2DOpenbreek.GlobaalOppervlak.Buitenkant;
                DhGePunten gplPunten = gpl.PolylijnPunten.Copy() as DhGePunten;
                if (gplPunten == null || gplPunten.Count == 0)
                    continue;

                DhGeTransformatie gt   = new DhGeTransformatie(gp2DOpenbreek.Punt);

                XYZ BoundingBoxMin = new XYZ();
                XYZ BoundingBoxMax = new XYZ();
                var punt = gplPunten[0];
                dMinX = punt.x / Utils.Feet;
                dMaxX = dMinX;
                dMinY = punt.y / Utils.Feet;
                dMaxY = dMinY;
                dMinZ = punt.z / Utils.Feet;
                dMaxZ = dMinZ;

                CurveArray curvesarray = null;
                if (((DhGeBasisVlakPlat)gp2DOpenbreek.GlobaalOppervlak.BasisVlak).Normaal.IsParallel(DhGeRichting.ZAs()))
                {
                    BoundingBoxMax = new XYZ (gpl.BoundingBox.XMax,
                                              gpl.BoundingBox.YMax,
                                              gp2DOpenbreek.HoogteInfo != null ? gp2DOpenbreek.HoogteInfo.ReferentieHoogte + gp2DOpenbreek.HoogteInfo.ElementHoogte : gpl.BoundingBox.ZMax).Divide(Utils.Feet);
                    BoundingBoxMin = new XYZ (gpl.BoundingBox.XMin,
                                              gpl.BoundingBox.YMin,
                                              gp2DOpenbreek.HoogteInfo != null ? gp2DOpenbreek.HoogteInfo.ReferentieHoogte : gpl.BoundingBox.ZMin).Divide(Utils.Feet);
                }
                else
                {
                    curvesarray = new CurveArray();
                    XYZ beginpunt = new XYZ (gplPunten[0].x, gplPunten[0].y, gplPunten[0].z).Divide(Utils.Feet);
                    foreach (var item in gplPunten.AsEnumerable())
                    {
                        XYZ eindpunt = (new XYZ(item.x, item.y, item.z)).Divide(Utils.Feet);
                        if (beginpunt.DistanceTo(eindpunt) <= SolbeDex.GeoConv.minLengte)   // floatfix  -- Getal bestaat al in models..
                            continue;

                        if (Math.Abs(eindpunt.Y - beginpunt.Y) > 0.000001) // floatfix 
                        {
                            bIsPlaats3DOngerelateerd = true;
                            break;
                        }

                        if (beginpunt.DistanceTo(eindpunt) <= SolbeDex.GeoConv.minLengte)   // floatfix 
                            continue;

                        Line rlijn = RevitVersieOndersteuning.createLineBound(doc, beginpunt, eindpunt);
                        if (revitLijn != null)
                        {
                            if (rlijn.Direction.Equals(revitLijn.Direction))
                                continue;
                        }

                        curvesarray.Append(rlijn);
                        revitLijn = rlijn;
                        dMinX = Math.Min(dMinX, eindpunt.X);
                        dMaxX = Math.Max(dMaxX, eindpunt.X);
                        dMinY = Math.Min(dMinY, eindpunt.Y);
                        dMaxY = Math.Max(dMaxY, eindpunt.Y);
                        dMinZ = Math.Min(dMinZ, eindpunt.Z);
                        dMaxZ = Math.Max(dMaxZ, eindpunt.Z);
                        beginpunt = eindpunt;
                    }
                    if (!bIsPlaats3DOngerelateerd)
                    {
                        BoundingBoxMax = new XYZ(dMaxX, dMaxY, dMaxZ);
                        BoundingBoxMin = new XYZ(dMinX, dMinY, dMinZ);
                    };
                }

                if (!bIsPlaats3DOngerelateerd)
                {
                    BoundingBoxXYZ bb = new BoundingBoxXYZ() { Max = BoundingBoxMax, Min = BoundingBoxMin };
                    gatAfmeting = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Element, bb, new DhGePunt (Utils.MToF (gp2DOpenbreek.Punt.x), Utils.MToF (gp2DOpenbreek.Punt.y), 0.0));
                    gatAfmeting.openbreekPolygoon = curvesarray;

                    break;
                }
            }

            return true;
        }

        #region Intern
        private CurveArray MaakCurvesArray(Document doc, List<DhGeSegment> Segmenten)
        {
            CurveArray ca = new CurveArray();
            int segTeller = 0;
            foreach (var DdBaseSeg in Segmenten)
            {
                if (DdBaseSeg.Lengte() < GeoConv.minLengteSymbool)
                    return null;

                if (DdBaseSeg is DhGeLijnSegment)
                {
                    DhGeLijnSegment ddseg = DdBaseSeg as DhGeLijnSegment;
                    ca.Append(Line.CreateBound(NaarXYZ(ddseg.BeginPunt), NaarXYZ(ddseg.EindPunt)));
                }
                else if (DdBaseSeg is DhGeBoogSegment)
                {
                    DhGeBoogSegment ddseg = DdBaseSeg as DhGeBoogSegment;
                    ca.Append(Arc.Create(NaarXYZ(ddseg.BeginPunt), NaarXYZ(ddseg.EindPunt), NaarXYZ(ddseg.TussenPunt)));
                }
                else
                {
                    DhGeEllipsSegment ddEllipsSeg = DdBaseSeg as DhGeEllipsSegment;

                    XYZ middelpunt = NaarXYZ(ddEllipsSeg.MiddelPunt);
                    double xRadius = ddEllipsSeg.MinRadius / Utils.Feet;
                    double yRadius = ddEllipsSeg.MaxRadius / Utils.Feet;
                    DhGePunt xas = ddEllipsSeg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
                    XYZ normal_Xas = new XYZ(xas.x, xas.y, xas.z);
                    DhGePunt yas = ddEllipsSeg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
                    XYZ normal_Yas = new XYZ(yas.x, yas.y, yas.z);

                    double x0Radius = 0.0;
                    double y0Radius = 0.0;

                    x0Radius = yRadius;
                    y0Radius = xRadius;

                    double startAngle = HoekNaarParameter(ddEllipsSeg.BeginHoek, yRadius, xRadius);
                    double endAngle = HoekNaarParameter(ddEllipsSeg.EindHoek, yRadius, xRadius);
                    if (startAngle < 0.0)
                        startAngle = (System.Math.PI * 2) + startAngle;
                    if (endAngle < 0.0)
                        endAngle = (System.Math.PI * 2) + endAngle;
                    if (startAngle > endAngle)
                        startAngle -= (System.Math.PI * 2);

                    ca.Append(Ellipse.CreateCurve(middelpunt, x0Radius, y0Radius, normal_Xas, normal_Yas, startAngle, endAngle));
                }
                segTeller++;
            }
            return ca;
        }

        public bool geefKozijnOpeningAfmetingen(Document windowDoc, ref GatDefinitieInformatie buiten,
                                                                     ref GatDefinitieInformatie spouw,
                                                                     ref GatDefinitieInformatie binnen)
        {
            if (m_Bericht == null)
                return false;

            // Zoek Openbreekpolygoon
            List<DhGeElement> parentOpenbreekElementen = new List<DhGeElement>();
            if (!zoekOpenbreekPolygonen(ref parentOpenbreekElementen))
                return false;

            if (parentOpenbreekElementen.Count == 0)
                return false;

            // Datastructuur is hoger dan normaal, zit in absolute mogelijkheden ipv 2de niveau onder cluster
            foreach (var openbreekElement in parentOpenbreekElementen.AsEnumerable())
            {
                if (openbreekElement == null)
                    continue;

                DhGe2DVlakvormigePlaatsing gp2DOpenbreek = openbreekElement as DhGe2DVlakvormigePlaatsing;
                if (gp2DOpenbreek == null)
                    continue;

                double dMinX = 0.0;
                double dMaxX = 0.0;
                double dMinY = 0.0;
                double dMaxY = 0.0;
                double dMinZ = 0.0;
                double dMaxZ = 0.0;

                bool bIsPlaats3DOngerelateerd = false;
                Line revitLijn = null;

                var polyLijn = gp2DOpenbreek.GlobaalOppervlak.Buitenkant as DhGePolylijn;
                DhGePunten punten = polyLijn.PolylijnPunten;
                if (punten == null || punten.Count == 0)
                    continue;

                var hoogteInfoEl = gp2DOpenbreek.HoogteInfo;
                XYZ ptBoundingBoxMax = null;
                XYZ ptBoundingBoxMin = null;
                XYZ ptNieuw = null;
                XYZ ptOud = null;

                CurveArray curvesarray = new CurveArray();
                BoundingBoxXYZ gaBB = new BoundingBoxXYZ();

                if (((DhGeBasisVlakPlat)gp2DOpenbreek.GlobaalOppervlak.BasisVlak).Normaal.IsParallel(DhGeRichting.ZAs()))
                {
                    DhGePunten gplPunten = polyLijn.PolylijnPunten;

                    ptBoundingBoxMin = new XYZ(gplPunten[0].x, gplPunten[0].y, gplPunten[0].z).Divide(Utils.Feet);
                    ptNieuw = new XYZ(gplPunten[1].x, gplPunten[1].y, gplPunten[1].z).Divide(Utils.Feet);
                    ptBoundingBoxMax = new XYZ(gplPunten[2].x, gplPunten[2].y, gplPunten[2].z).Divide(Utils.Feet);
                    ptOud = new XYZ(gplPunten[3].x, gplPunten[3].y, gplPunten[3].z).Divide(Utils.Feet);

                    gaBB.Min = ptBoundingBoxMin;
                    gaBB.Max = ptBoundingBoxMax;
                    curvesarray.Append(createLineBound(windowDoc, ptBoundingBoxMin, ptNieuw));
                    curvesarray.Append(createLineBound(windowDoc, ptNieuw, ptBoundingBoxMax));
                    curvesarray.Append(createLineBound(windowDoc, ptBoundingBoxMax, ptOud));
                    curvesarray.Append(createLineBound(windowDoc, ptOud, ptBoundingBoxMin));

                    binnen = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Binnen, gaBB, gp2DOpenbreek.Punt);
                    binnen.openbreekPolygoon = curvesarray;

                    buiten = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Buiten, gaBB, gp2DOpenbreek.Punt);
                    buiten.openbreekPolygoon = curvesarray;

                    spouw = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Spouw, gaBB, gp2DOpenbreek.Punt);
                    spouw.openbreekPolygoon = curvesarray;

                    return true;
                }
                else
                {
                    XYZ beginpunt = new XYZ(punten[0].x, punten[0].y, punten[0].z).Divide(Utils.Feet);
                    foreach (var item in punten.AsEnumerable())
                    {
                        XYZ eindpunt = (new XYZ(item.x, item.y, item.z)).Divide(Utils.Feet);
                        if (beginpunt.DistanceTo(eindpunt) <= SolbeDex.GeoConv.minLengte)   // floatfix 
                            continue;

                        if (Math.Abs(eindpunt.Y - beginpunt.Y) > 0.000001) // floatfix 
                        {
                            bIsPlaats3DOngerelateerd = true;
                            break;
                        }

                        if ((beginpunt.DistanceTo(eindpunt) <= SolbeDex.GeoConv.minLengte))   // floatfix 
                            continue;

                        Line rlijn = createLineBound(windowDoc, beginpunt, eindpunt);

                        if(revitLijn != null && rlijn.Direction.Equals(revitLijn.Direction))
                            continue;

                        curvesarray.Append(rlijn);
                        revitLijn = rlijn;
                        dMinX = Math.Min(dMinX, eindpunt.X);
                        dMaxX = Math.Max(dMaxX, eindpunt.X);
                        dMinY = Math.Min(dMinY, eindpunt.Y);
                        dMaxY = Math.Max(dMaxY, eindpunt.Y);
                        dMinZ = Math.Min(dMinZ, eindpunt.Z);
                        dMaxZ = Math.Max(dMaxZ, eindpunt.Z);
                        beginpunt = eindpunt;
                    }

                    if (!bIsPlaats3DOngerelateerd)
                    {
                        gaBB.Max = new XYZ(dMaxX, dMaxY, dMaxZ);
                        gaBB.Min = new XYZ(dMinX, dMinY, dMinZ);

                        // Bepaal buiten, binnen
                        if (0.05 < beginpunt.Y)
                        {
                            binnen = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Binnen, gaBB, gp2DOpenbreek.Punt);
                            binnen.openbreekPolygoon = curvesarray;
                        }
                        else if (beginpunt.Y < -0.05)
                        {
                            buiten = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Buiten, gaBB, gp2DOpenbreek.Punt);
                            buiten.openbreekPolygoon = curvesarray;
                        }
                        else
                        {
                            spouw = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Spouw, gaBB, gp2DOpenbreek.Punt);
                            spouw.openbreekPolygoon = curvesarray;
                        }
                    }
                }
            }

            return true;
        }
        
        // converteer naar juiste container, zelfde waarden, andere paramterwaarden / opstart setjes.
        public bool SwitchConversieType(ref DhBerichtPlaatsingNaarRevit RevitBericht)
        {
            bool retval = false;

            switch (Bericht.RevitCategory)
            {
                case "Generic Models":
                    Bericht = RevitBericht;
                    Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingsActieFamily;
                    if (string.IsNullOrEmpty(Bericht.PlaatsingsLaag)) // valt onder algemene bouwmeubilair, omdat een laag verwacht wordt
                        Bericht.PlaatsingsLaag = "00";
                    Bericht.RfaBestandsnaam = string.Empty;    // Er wordt een model opgebouwd
                    retval = true;
                    break;
                case "Structural Framing":
                    Bericht = RevitBericht;
                    Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingsActieStructureals;
                    if (string.IsNullOrEmpty(Bericht.PlaatsingsLaag) || Bericht.PlaatsingsLaag == "00")
                        Bericht.PlaatsingsLaag = "28.11";
                    retval = true;
                    break;
                case "Walls":
                    Bericht = RevitBericht;
                    Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingsActieWanden;
                    if (string.IsNullOrEmpty(Bericht.PlaatsingsLaag) || Bericht.PlaatsingsLaag=="00")
                        Bericht.PlaatsingsLaag = "21.11";
                    retval = true;
                    break;
                case "Floors":
                    Bericht = RevitBericht;
                    Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingsActieWanden;
                    if (string.IsNullOrEmpty(Bericht.PlaatsingsLaag) || Bericht.PlaatsingsLaag == "00")
                        Bericht.PlaatsingsLaag = "23.10";
                    retval = true;
                    break;
                case "Roofs":
                    Bericht = RevitBericht;
                    Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingsActieWanden;
                    if (string.IsNullOrEmpty(Bericht.PlaatsingsLaag) || Bericht.PlaatsingsLaag == "00")
                        Bericht.PlaatsingsLaag = "27.10";
                    retval = true;
                    break;
                default:
                    break;
            }
            if (retval == true)
            {
                // De sjabloonsoortwaarde moet blijven
                SjabloonEnFunctieData.FunctieIFCOnafhankelijk = true;
                SjabloonEnFunctieData.BepaalConversieTyperingFunc(Bericht);
                SjabloonEnFunctieData.FunctieIFCOnafhankelijk = false;
                RevitBericht = Bericht;
            }
            return retval;
        }
        #endregion
    }
}
