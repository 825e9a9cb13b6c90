/*
 * Converts between the editor model and a DhGeGeometrie in both directions. Writing draws the grid
 * lines first, then each construction's surface followed by its openings' surfaces, then each
 * fixed element placed by a Z rotation and a translation. Reading first derives a stramien from
 * the geometry through ConstructiesGeoTolk and copies its grid sizes. Each 2D placement becomes a
 * construction, or an opening when its name starts with the opening prefix, and each 0D placement
 * becomes a fixed element. Openings are collected first and attached afterwards, because they are
 * matched to constructions by name and every construction must already be in the container.
 */
using LorsaLin;
using DhGeometrie;
using DhStramien;
using Stramien.Geometrie;
using System.Collections.Generic;
using System.Linq;

namespace DhEditorGeometry
{
    public static class DhEditorGeometryConverter
    {
        /// <summary>
        /// Each call returns a new DhGeGeometrie; the container is only read, never changed.
        /// </summary>
        public static DhGeGeometrie FromEditorToDhg(DhEditorGeometryContainer Container)
        {
            DhGeGeometrie dhg = new DhGeGeometrie();

            FromGridToDhg(Container.Grid, dhg);

            foreach (DhEditorGeometryConstruction construction in Container.Constructions)
            {
                FromConstructionToDhg(construction, dhg);
            }

            foreach (DhEditorGeometryFixedElement fixedElement in Container.FixedElements)
            {
                FromFixedToDhg(fixedElement, dhg);
            }

            return dhg;
        }

        public static DhEditorGeometryContainer FromDhgToEditor(DhGeGeometrie Geometrie)
        {
            // The grid, the constructions, the openings and the fixed elements all come from this
            // single interpretation of the geometry, so the three steps below read the same
            // stramien.
            DhIndelingStramien stramien = new ConstructiesGeoTolk().BepaalStramienUitGeo(Geometrie);
            DhEditorGeometryContainer container = new DhEditorGeometryContainer();

            FromStramienToGrid(stramien, container);

            FromStramienToConstructionOrOpening(stramien, container);

            FromStramienToFixed(stramien, container);

            return container;
        }

        /// <summary>
        /// Copies the line counts and the spacings into a new stramien object and has it draw its
        /// grid lines. There are N-1 spacings for N lines, so NX = 4 reads XSizes[0] to XSizes[2].
        /// If a size list is shorter than that, the List indexer throws.
        /// </summary>
        private static void FromGridToDhg(DhEditorGeometryGrid Grid, DhGeGeometrie Geometrie)
        {
            DhStramienObject basisStramien = new DhStramienObject();
            basisStramien.NX = Grid.NX;
            basisStramien.NY = Grid.NY;
            basisStramien.NZ = Grid.NZ;
            for (int i = 0; i < basisStramien.NX - 1; ++i)
            {
                basisStramien.MatenX[i].Waarde = Grid.XSizes[i];
            }
            for (int i = 0; i < basisStramien.NY - 1; ++i)
            {
                basisStramien.MatenY[i].Waarde = Grid.YSizes[i];
            }
            for (int i = 0; i < basisStramien.NZ - 1; ++i)
            {
                basisStramien.MatenZ[i].Waarde = Grid.ZSizes[i];
            }
            new StramienVisualization3D().TekenGridLijnen(basisStramien, Geometrie);
        }

        /// <summary>
        /// The construction and each of its openings are drawn as separate abstract entries, each
        /// with its own name, category and identifiers. Thickness is not written here.
        /// </summary>
        private static void FromConstructionToDhg(DhEditorGeometryConstruction Construction, DhGeGeometrie Geometrie)
        {
            DhGeOppervlak surface = FromEditorPolygonToSurface(Construction.Polygon);

            ConstructiesGeoTolk.TekenAbstract(Geometrie, surface, Construction.Name, Construction.Category, Construction.Wuid, Construction.ObjectId);

            foreach (DhEditorGeometryOpening opening in Construction.Openings)
            {
                surface = FromEditorPolygonToSurface(opening.Polygon);

                ConstructiesGeoTolk.TekenAbstract(Geometrie, surface, opening.Name, opening.Category, opening.Wuid, opening.ObjectId);
            }
        }

        /// <summary>
        /// Points and StartIndices pass unchanged into DhGePolygoon, and the polygon is closed with
        /// Sluit before it is wrapped in a surface.
        /// </summary>
        private static DhGeOppervlak FromEditorPolygonToSurface(DhEditorGeometryPolygon EditorPolygon)
        {
            DhGePolygoon dhgPolygon = new DhGePolygoon(FromEditorPointsToDhgPoints(EditorPolygon.Points), EditorPolygon.StartIndices);
            dhgPolygon.Sluit();
            return new DhGeOppervlak(dhgPolygon);
        }

        private static DhGePunten FromEditorPointsToDhgPoints(List<DhEditorGeometryPoint> EditorPoints)
        {
            DhGePunten dhgPoints = new DhGePunten();
            for (int i = 0; i < EditorPoints.Count; ++i)
            {
                dhgPoints.Add(FromEditorPointToDhgPoint(EditorPoints[i]));
            }
            return dhgPoints;
        }

        private static DhGePunt FromEditorPointToDhgPoint(DhEditorGeometryPoint Point)
        {
            return new DhGePunt(Point.X, Point.Y, Point.Z);
        }

        /// <summary>
        /// RotationAroundNormal is used as the Z rotation angle and Point as the translation. The
        /// resulting transformation represents the element in the drawing instead of a surface.
        /// </summary>
        private static void FromFixedToDhg(DhEditorGeometryFixedElement Fixed, DhGeGeometrie Geometrie)
        {
            DhGeTransformatie transformation = new DhGeTransformatie();
            transformation.RoteerZ(Fixed.RotationAroundNormal);
            transformation.Verplaats(FromEditorPointToDhgPoint(Fixed.Point));

            ConstructiesGeoTolk.TekenAbstract(Geometrie, transformation, Fixed.Name, Fixed.Category, Fixed.Wuid, Fixed.ObjectId);
        }

        /// <summary>
        /// Replaces the container's grid with one built from the stramien's counts. That
        /// constructor pre-fills N-1 zero sizes per axis, so the loops below can overwrite them by
        /// index.
        /// </summary>
        private static void FromStramienToGrid(DhIndelingStramien Stramien, DhEditorGeometryContainer Container)
        {
            Container.Grid = new DhEditorGeometryGrid(Stramien.BasisStramien.NX, Stramien.BasisStramien.NY, Stramien.BasisStramien.NZ);
            for (int i = 0; i < Container.Grid.NX - 1; ++i)
            {
                Container.Grid.XSizes[i] = Stramien.BasisStramien.MatenX[i].Waarde;
            }
            for (int i = 0; i < Container.Grid.NY - 1; ++i)
            {
                Container.Grid.YSizes[i] = Stramien.BasisStramien.MatenY[i].Waarde;
            }
            for (int i = 0; i < Container.Grid.NZ - 1; ++i)
            {
                Container.Grid.ZSizes[i] = Stramien.BasisStramien.MatenZ[i].Waarde;
            }
        }

        /// <summary>
        /// This name prefix marks a 2D placement as an opening, and the rest of the name is the
        /// name of its construction. For example, "Opening in Roof" belongs to the construction
        /// named "Roof". The match is case-sensitive and must be exact.
        /// </summary>
        static string mOpeningString = "Opening in ";

        /// <summary>
        /// Each 2D placement becomes exactly one element. Constructions go straight into the
        /// container, while openings wait in a local list until every construction has been added.
        /// </summary>
        private static void FromStramienToConstructionOrOpening(DhIndelingStramien Stramien, DhEditorGeometryContainer Container)
        {
            List<DhEditorGeometryOpening> openings = new List<DhEditorGeometryOpening>();
            foreach (DhStramienPlaatsingInwendig inwendig in Stramien.Plaatsingen2D)
            {
                if (inwendig.Naam.StartsWith(mOpeningString))
                {
                    DhEditorGeometryOpening opening = FromPlaatsingToOpening(Stramien.BasisStramien, inwendig);
                    openings.Add(opening);
                }
                else
                {
                    DhEditorGeometryConstruction construction = FromPlaatsingToConstruction(Stramien.BasisStramien, inwendig);
                    Container.Constructions.Add(construction);
                }
            }

            PutOpeningsInConstructions(openings, Container);
        }

        private static void FromStramienToFixed(DhIndelingStramien Stramien, DhEditorGeometryContainer Container)
        {
            foreach (DhStramienPlaatsingInwendig inwendig in Stramien.Plaatsingen0D)
            {
                DhEditorGeometryFixedElement fixedElement = FromPlaatsingToFixed(Stramien.BasisStramien, inwendig);
                Container.FixedElements.Add(fixedElement);
            }
        }

        private static DhEditorGeometryOpening FromPlaatsingToOpening(DhStramienObject Stramien, DhStramienPlaatsingInwendig Inwendig)
        {
            DhEditorGeometryOpening opening = new DhEditorGeometryOpening();
            FillElement(opening, Inwendig);
            FillPolygon(opening.Polygon, Stramien, Inwendig);

            return opening;
        }

        private static DhEditorGeometryConstruction FromPlaatsingToConstruction(DhStramienObject Stramien, DhStramienPlaatsingInwendig Inwendig)
        {
            DhEditorGeometryConstruction construction = new DhEditorGeometryConstruction();
            FillElement(construction, Inwendig);
            FillPolygon(construction.Polygon, Stramien, Inwendig);

            // Thickness is not taken from the placement, so after reading it is always 0.
            construction.Thickness = 0;

            return construction;
        }

        private static DhEditorGeometryFixedElement FromPlaatsingToFixed(DhStramienObject Stramien, DhStramienPlaatsingInwendig Inwendig)
        {
            DhEditorGeometryFixedElement fixedElement = new DhEditorGeometryFixedElement();
            FillElement(fixedElement, Inwendig);

            // The fixed element's position is the grid point at its start (Van) plus its offset; the point's
            // fields are copied because Point has no setter.
            var point = FromDhgPointToEditorPoint(Stramien.GeefStramienPuntLokatie(Inwendig.Van) + Inwendig.VanOffset);
            fixedElement.Point.X = point.X;
            fixedElement.Point.Y = point.Y;
            fixedElement.Point.Z = point.Z;
            // HoekZ maps to RotationAroundNormal, which is the same angle that FromFixedToDhg
            // passes to RoteerZ.
            fixedElement.RotationAroundNormal = Inwendig.HoekZ;

            return fixedElement;
        }

        /// <summary>
        /// Copies the four shared strings onto the element; VullingCategorie becomes Category.
        /// </summary>
        private static void FillElement(DhEditorGeometryElement Element, DhStramienPlaatsingInwendig Inwendig)
        {
            Element.Category = Inwendig.VullingCategorie;
            Element.Name = Inwendig.Naam;
            Element.Wuid = Inwendig.Wuid;
            Element.ObjectId = Inwendig.ObjectId;
        }

        /// <summary>
        /// Takes only the points of the surface's global outer boundary and gives every point its
        /// own start index, so five points give StartIndices 0, 1, 2, 3, 4. The callers always pass
        /// freshly constructed polygons, so the indices start at 0 and line up with Points.
        /// </summary>
        private static void FillPolygon(DhEditorGeometryPolygon Polygon, DhStramienObject Stramien, DhStramienPlaatsingInwendig Inwendig)
        {
            DhGePolygoon dhgPolygon = ConstructiesGeoTolk.InwendigePlaatsingNaarOppervlak(Stramien, Inwendig).GlobaleBuitenkant;
            Polygon.Points.AddRange(FromDhgPointsToEditorPoints(dhgPolygon.PolylijnPunten));
            for (int i = 0; i < Polygon.Points.Count; ++i)
            {
                Polygon.StartIndices.Add(i);
            }
        }

        private static List<DhEditorGeometryPoint> FromDhgPointsToEditorPoints(DhGePunten Punten)
        {
            List<DhEditorGeometryPoint> editorPunten = new List<DhEditorGeometryPoint>();
            for (int i = 0; i < Punten.Count; ++i)
            {
                editorPunten.Add(FromDhgPointToEditorPoint(Punten[i]));
            }
            return editorPunten;
        }

        /// <summary>
        /// The lowercase x, y and z fields map to X, Y and Z.
        /// </summary>
        private static DhEditorGeometryPoint FromDhgPointToEditorPoint(DhGePunt Punt)
        {
            return new DhEditorGeometryPoint { X = Punt.x, Y = Punt.y, Z = Punt.z };
        }

        /// <summary>
        /// The construction name is the opening's name with the prefix removed, so "Opening in
        /// Roof" becomes "Roof". The first construction with that exact name receives the opening,
        /// so when names repeat, all the matching openings go to the first one. An opening with no
        /// matching construction throws a DhException and stops the whole read.
        /// </summary>
        private static void PutOpeningsInConstructions(List<DhEditorGeometryOpening> Openings, DhEditorGeometryContainer Container)
        {
            foreach (DhEditorGeometryOpening opening in Openings)
            {
                string constructionName = opening.Name.Substring(mOpeningString.Length);
                DhEditorGeometryConstruction construction = Container.Constructions.FirstOrDefault(candidate => candidate.Name == constructionName);
                if (construction == null)
                {
                    throw new DhException("Opening zit in geen enkele constructie");
                }
                construction.Openings.Add(opening);
            }
        }
    }
}
