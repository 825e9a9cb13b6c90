/*
 * Static helpers that turn a profile from a 2D model into a straight extrusion as long as a line
 * segment, build drawing styles for roof areas and lines, and hold shared default colours.
 * tekenExtrusie handles a fixed placement; teken3DNokVorsten handles a linear placement laid out
 * from the segment's end point.
 */
namespace Stramien.Gevel
{
     using DhGeometrie;

     using System;
     using System.Linq;
     using System.Drawing;
     using System.Drawing.Drawing2D;
     using DhGeometrieBewerkingen;

     public class DhKnooplijnGeometrie
    {
        /// <summary>
        ///     Maak de 'extrusie' volgens het gegeven pad op basis van een item-uit-de-catalogus die de 2D-vorm beschrijft
        /// </summary>
        /// <param name="snedeModel">geometrische definitie van het te plaatsen 2D-vormelement</param>
        /// <param name="seg">het lijnstuk dat de lengte van de extrusie bepaalt</param>
        public static DhGeElement? tekenExtrusie(DhGe2DModel snedeModel, DhGeTransformatie transformatie, DhGeLijnSegment seg)
        {
            // The first element must be a DhGe2DVormvastePlaatsing. The transform is applied to
            // the object returned by Copy, not to the model's own element.
            var snede = snedeModel[0] as DhGe2DVormvastePlaatsing;
            var lijnSeg = new DhGeLijnSegment(seg);
            var tr = transformatie;
            var pipe = snede.Copy() as DhGe2DVormvastePlaatsing;
            pipe.HoogteInfo = new DhGeHoogteInfo();
            pipe.HoogteInfo.ElementHoogteVariabel = false;
            // A fixed height equal to the segment length extrudes the profile over the whole
            // segment.
            pipe.HoogteInfo.ElementHoogte = lijnSeg.Lengte();
            pipe.Transformeer(tr);
            return pipe;
        }

        public static DhGeElement? teken3DNokVorsten(DhGe2DModel snedeModel, DhGeTransformatie tr, DhGeLijnSegment seg)
        {
            DhGeTransformatie trans = null;

            // Converts 45 degrees to radians; plaats then evaluates to 1/cos45 − 100·tan45 ≈ 1.414
            // − 100 ≈ −98.59, used as a z shift.
            var hoek = 45 / (180 / Math.PI);
            var plaats = (1 / Math.Cos(hoek)) - 100 * Math.Tan(hoek);
            trans = new DhGeTransformatie(new DhGePunt(0, 0, plaats));
            var snede = snedeModel[0] as DhGe2DVormvastePlaatsing;
            var eindLijn = seg.EindPunt;
            var segment = new DhGeLijnSegment(seg);
            // Builds a local frame at the segment end: x opposite the start direction, z the world
            // up axis, and y = z × x.
            var xRichting = -segment.GeefStartRichting().Genormaliseerd();
            var zRichting = DhGeRichting.ZAs();
            var yRichting = zRichting.UitProduct(xRichting);

            var tr2 = tr * trans * new DhGeTransformatie(xRichting, yRichting, zRichting, eindLijn);

            DhGe2DLijnvormigePlaatsing? pipe = null;

            // A linear placement is searched for only when the first element is not a
            // DhGe2DVormvastePlaatsing. Otherwise, or when none is found, null is returned.
            if (snede == null)
            {
                pipe = snedeModel.FirstOrDefault(c => c is DhGe2DLijnvormigePlaatsing) as DhGe2DLijnvormigePlaatsing;
            }
            if (pipe != null)
            {
                pipe = pipe.Copy() as DhGe2DLijnvormigePlaatsing;
                pipe.HoogteInfo!.ElementHoogteVariabel = false;
                pipe.HoogteInfo.ElementHoogte = segment.Lengte();
                pipe.SchaalSet = new DhGeSchaalSet(true);
                pipe.Transformeer(tr2);
            }

            return pipe;
        }

        public static DhGeTekenStijl MaakDakVlakTekenStijl(DhGeGeometrie DoelGeometrie, Color mAchtergrondDakArceringKleur, bool doorzichtig = true)
        {
            // Forwards a fixed hatch value and a new DhGeSchaalSet(true); transparency is on
            // unless the caller passes false.
            var hatch = 66;
            return DhGeometrieBewerking.MaakVlakTekenStijl(DoelGeometrie, mAchtergrondDakArceringKleur, new DhGeSchaalSet(true), doorzichtig, hatch);
        }

        public static DhGeTekenStijl MaakDakLijnTekenStijl(DhGeGeometrie DoelGeometrie)
        {
            // Gives a black dashed line style, passing 0.25 in the hatch argument position.
            var hatch = 0.25;
            var dash = DashStyle.Dash;
            return DhGeometrieBewerking.MaakLijnTekenStijl(DoelGeometrie, Color.Black, new DhGeSchaalSet(true), hatch, dash);
        }

        /// <summary>
        /// These colours are public static and not readonly, so assigning one changes it for every
        /// user.
        /// </summary>
        public static Color DakVlakKleur = Color.LightSalmon;
        public static Color DakConstructieKleur = Color.LightGray;
        public static Color WandVlakBuitenKleur = Color.LightSalmon;
        public static Color WandVlakBinnenKleur = Color.Beige;
        public static Color WandVlakIsolatieKleur = Color.GhostWhite;
        public static Color WandVlakNaIsolatieKleur = Color.LightBlue;
    }
}
