/*
 * Turns Revit walls into models of the Dh geometry library. MaakLocatieLijn turns the wall's
 * location curve into a polyline and returns, through its ref argument, a segment across the wall
 * thickness. For a 2D line-shaped definition it also shifts and reverses that polyline to follow
 * the layer thickness and the wall's flip state. GeefHoogteInfo reads offset parameters into a
 * height record, and IsWandLijnvormigMetHoogte tests whether a wall profile is an axis-aligned
 * four-segment outline. MaakWandUitRevitDefinitie builds a plane-shaped definition and an offset
 * placement from the wall width, then feeds the location-line step.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using DhAfbeeldstijl;
using DhGeometrie;
using DhObject;
using ZenneZo;
using static ZenneZo.ElementMetLagen;

using SolbeDex;
using DhAppDhInfoLos;

namespace DhRevitDBBCommon.Wanden
{
    public class DhRvWanden
    {
        /// <summary>
        /// The wall's Location must be a LocationCurve and WandenData must hold at least one entry,
        /// because only WandenData[0].dikte is read. The returned polyline contains only the
        /// location segment, possibly offset and reversed.
        /// </summary>
        public static DhGePolylijn MaakLocatieLijn(Document doc, Autodesk.Revit.DB.Element Wand, IDhGeModelDefinitie modelDefinitie, List<wandData> WandenData, LocationCurve DeLocationCurve, DhGeBoundingBox BBDhSchil, ref DhGeLijnSegment ExtrusieLijn)
        {
            Autodesk.Revit.DB.Curve Curve0 = (Wand.Location as LocationCurve).Curve;
            // Offsetting with +Z and -Z normals moves the curve by half the thickness to opposite
            // sides. With dikte 300, the copies lie 150 to either side of the location curve.
            Autodesk.Revit.DB.Curve Curve1 = Curve0.CreateOffset(WandenData[0].dikte / 2.0, XYZ.BasisZ);
            Autodesk.Revit.DB.Curve Curve2 = Curve0.CreateOffset(WandenData[0].dikte / 2.0, -XYZ.BasisZ);

            Level DeLevel = doc.GetElement(Wand.LevelId) as Level;
            if (DeLevel != null)
            {
                var hoogteLevel = DeLevel.Elevation;
            }

            DhGeSegment DhLijnLocatie = DhGeometrieHelpers.CreateSegment(Curve0);

            DhGeSegment DhLijnBegin = DhGeometrieHelpers.CreateSegment(Curve1);
            DhGeSegment DhLijnEinde = DhGeometrieHelpers.CreateSegment(Curve2);

            // Joins the start points of the two side offsets, so this segment spans the full
            // thickness (300 in the example) at the wall's start.
            ExtrusieLijn = new DhGeLijnSegment(DhLijnBegin.BeginPunt, DhLijnEinde.BeginPunt);

            DhGePolylijn _tempLijn = new DhGePolylijn();
            _tempLijn.Add(DhLijnLocatie);

            // Any other definition type gets the unshifted location polyline back.
            if (modelDefinitie is DhGe2DLijnvormigeDefinitie)
            {
                DhGe2DLijnvormigeDefinitie zoneplaatsing = modelDefinitie as DhGe2DLijnvormigeDefinitie;

                Wall DeWand = Wand as Wall;
                var DeRichtingOriginalLijn = new DhGeRichting(DeWand.Orientation.X, DeWand.Orientation.Y,
                    DeWand.Orientation.Z);

                //Revit heeft announchield gedonder met flipped.
                //Wanneer een Wand via 'Verplaatsen wand' van plek wordt verandert verdwijnt de flip stelling terwijl dat de wand wel omgedraaid is.
                //Mogelijk zit er een slag in de wand dikte offset. Hier kun je deze niet mee corrigereb.
                //Zie versie 20181124_02 en 20181204_8 en  #1855

                //Hiermee corrigeer ik
                DhGeRichting OriginalLijn =
                    DeWand.Flipped ? DhGeRichting.ZAs().UitProduct(DeRichtingOriginalLijn)*-1.0 : DhGeRichting.ZAs().UitProduct(DeRichtingOriginalLijn);

                // Built from the wall orientation and the flip-corrected direction, so its sign
                // follows the flip state and, with it, the direction of the offset below.
                DhGeRichting DeKoppeldeLijn = DeRichtingOriginalLijn.UitProduct(OriginalLijn);

                double enkeleKleur = 0;
                double dubbeleKleur = 0;
                zoneplaatsing.VoorspelDikte(out enkeleKleur, out dubbeleKleur);

                // Midpoint between the two predicted thicknesses. For example, enkeleKleur 100 and
                // dubbeleKleur 300 give 100 + (300 - 100) / 2 = 200.
                double gemiddeldeOffsetLocationcurve = enkeleKleur + (dubbeleKleur - enkeleKleur)/2.0;

                // Offsets smaller than 0.0005 in magnitude are treated as zero and leave the
                // location line unchanged.
                if (System.Math.Abs(gemiddeldeOffsetLocationcurve) >= 0.0005)
                {
                    _tempLijn = _tempLijn.MaakOffset(DeKoppeldeLijn, -gemiddeldeOffsetLocationcurve);
                }

                // Reversed after the offset, so that for flipped walls the polyline runs in the
                // opposite direction.
                if (DeWand.Flipped)
                {
                    _tempLijn.DraaiOm();
                }
            }
            return _tempLijn;
        }

        /// <summary>
        /// The free host offset (or the top offset when the wall has none) and the base offset feed
        /// the result; both are converted to the geometry library's length units.
        /// </summary>
        public static DhGeHoogteInfo GeefHoogteInfo(Document doc, Autodesk.Revit.DB.Element Wand, DhGeSegment HoogteLijn)
        {
            Autodesk.Revit.DB.Parameter HeightOffsetTop = Wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
            Autodesk.Revit.DB.Parameter HeightOffsetBot = Wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
            Autodesk.Revit.DB.Parameter DateSide = Wand.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM);
            Autodesk.Revit.DB.Parameter DateFlipped = Wand.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM);

            // Falls back to the top offset when the wall has no free host offset parameter.
            double dDateSide = SolbeDex.GeoConv.ToGeoLenUnits((DateSide ?? HeightOffsetTop).AsDouble());
            // Unlike the free host offset, the base offset has no fallback, so a wall without
            // WALL_BASE_OFFSET fails here.
            double dHeightOffsetBase = SolbeDex.GeoConv.ToGeoLenUnits(HeightOffsetBot.AsDouble());

            BoundingBoxXYZ _boundingbox = Wand.get_BoundingBox(doc.ActiveView);

            DhGeHoogteInfo hoogteInfo = new DhGeHoogteInfo(dDateSide, dHeightOffsetBase);
            return hoogteInfo;
        }

        /// <summary>
        /// Returns true only when the converted profile's Count is 4 and every segment is a
        /// straight line. Each segment's normalized end direction must also equal one of ±X, ±Y or
        /// ±Z. An arc, a slanted edge or any other count gives false, and so does an empty profile.
        /// </summary>
        public static bool IsWandLijnvormigMetHoogte(CurveArray WallProfile)
        {
            bool bisLijnvormig = false;
            DhGePolylijn Lijn = DhGeometrieHelpers.CreatePolylijn(WallProfile);

            if (Lijn.Count == 4)
            {
                bisLijnvormig = true;
                // Stops at the first segment that fails the test.
                foreach (DhGeSegment DhSeg in Lijn.Segmenten)
                {
                    if (!(DhSeg is DhGeLijnSegment) || (!DhSeg.GeefEindRichting().Genormaliseerd().Equals(DhGeRichting.XAs()) &&
                                                     !DhSeg.GeefEindRichting().Genormaliseerd().Equals(-DhGeRichting.XAs()) &&
                                                     !DhSeg.GeefEindRichting().Genormaliseerd().Equals(DhGeRichting.YAs()) &&
                                                     !DhSeg.GeefEindRichting().Genormaliseerd().Equals(-DhGeRichting.YAs()) &&
                                                     !DhSeg.GeefEindRichting().Genormaliseerd().Equals(DhGeRichting.ZAs()) &&
                                                     !DhSeg.GeefEindRichting().Genormaliseerd().Equals(-DhGeRichting.ZAs())))
                    {
                        bisLijnvormig = false;
                        break;
                    }
                }
            }
            return bisLijnvormig;
        }

        /// <summary>
        /// Offsets and width are converted with Utils.FToM before use, unlike GeefHoogteInfo, which
        /// uses GeoConv.ToGeoLenUnits.
        /// </summary>
        public static bool MaakWandUitRevitDefinitie(Document doc, Wall Wand, DhGeGeometrie Geom, List<wandData> WandenData, DhGeBoundingBox BBDhSchil)
        {
            bool bVlakvormig = true;

            DhGeLijnSegment DeExtrusieLijn = null;
            DhGe2DVlakvormigeDefinitie DhModel = new DhGe2DVlakvormigeDefinitie(Wand.Name);

            Autodesk.Revit.DB.Parameter HeightOffsetTop = Wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
            double dHeightOffsetBase = Utils.FToM(Wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble());
            double dHeightOffsetTop = Utils.FToM(HeightOffsetTop.AsDouble());

            double dWidth = Utils.FToM(Wand.Width);
            // The placement is centred on the location line. For example, a width of 0.3 gives
            // VanOffset -0.15 and TotOffset 0.15.
            DhGeModelPlaatsing geModelPlaatsing = new DhGe2DOffsetPlaatsing
            {
                VanOffset = -dWidth * 0.5,
                TotOffset = dWidth * 0.5,
                Code = Wand.Name,
            };

            // The wall type supplies the layered structure of the wall.
            CompoundStructure StructuurWand = Wand.WallType.GetCompoundStructure();
            
            DhGePunt testPunt = new DhGePunt();
            DhGePunten DhPunten = new DhGePunten();
            DhPunten.Add(new DhGePunt(0, 0, 0));
            DhPunten.Add(new DhGePunt(1000, 0, 0));
            DhPunten.Add(new DhGePunt(1000, 1000, 0));
            DhPunten.Add(new DhGePunt(0, 1000, 0));
            DhPunten.Add(new DhGePunt(0, 0, 0));

            DhGeOppervlak testOppervlak = new DhGeOppervlak(new DhGePolygoon((DhPunten)));
            
            Autodesk.Revit.DB.LocationCurve DeLocationCurve = Wand.Location as Autodesk.Revit.DB.LocationCurve;
            
            // The new plane-shaped definition is passed as the model definition, and
            // DeExtrusieLijn is filled through the ref argument.
            MaakLocatieLijn(doc, Wand, DhModel, WandenData, DeLocationCurve, BBDhSchil, ref DeExtrusieLijn);

            return bVlakvormig;
        }
    }
}
