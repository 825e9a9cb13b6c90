/*
 * Collects room surfaces from a building geometry and wraps each one as a VerliesOppervlak.
 * DetermineVerliesOppervlakken gathers room elements through RoomsIn and turns each into a Room
 * with a name and extruded surfaces. It then expands the rooms with ExpandRooms and flattens their
 * surfaces for ClassifySurfaces. A parallel path, ConstructionsIn, gathers wall elements
 * recognised through the instance model and pairs each of their surfaces with an instance. RoomsIn
 * and ConstructionsIn share one pattern: they collect filtered elements into a temporary model
 * parented to the geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhGebouwModel;
using DhObject;


namespace CylaZo.Analyse
{
    public class VerliesoppervlakAnalysis
    {

        /// <summary>
        /// Yields one VerliesOppervlak per surface of the rooms returned by ExpandRooms, in that
        /// order.
        /// </summary>
        public static List<VerliesOppervlak> DetermineVerliesOppervlakken( DhGeGeometrie geometry, DhInstantiesModel instanceModel)
        {
            return ClassifySurfaces(RoomsIn(geometry).ExpandRooms().SelectMany(room => room.Surfaces).ToList()).ToList();
        }

        private static List<VerliesOppervlak> ClassifySurfaces(List<DhGeOppervlak> surfaces)
        {
           // Every surface is passed on with the flag set to true; no surface is filtered or told
           // apart here.
           return surfaces.Select(surface => new VerliesOppervlak( surface, true) ).ToList();
        }
        private static List<Construction> ConstructionsIn(DhGeGeometrie geometry, DhInstantiesModel instanceModel)
        {
            // An empty model parented to the source geometry is the target that
            // PlaatsAfhankelijkeElementenPartieel fills with elements accepted by the filter; the
            // filter's second argument is ignored.
            var constructionElements = new DhGe3DModel() { Parent = geometry };

            geometry.Model3D.PlaatsAfhankelijkeElementenPartieel(constructionElements, (elem, _) => IsConstruction(elem, instanceModel));

            // Reference points in the collected model are skipped; each remaining element gives
            // one Construction per surface, all sharing that element's instance.
            return constructionElements.Where(elem => !(elem is DhGeReferentiePunt))
                                       .SelectMany(construction => ConstructionSurfaces(construction)
                                                           .Select(surface => new Construction( surface, Instance(construction)))).ToList();
        }

        /// <summary>
        /// Resolves a model placement to an instance by the WUID part of its code and returns null
        /// when that part is null or empty; massive elements and any other element type throw.
        /// </summary>
        private static DhInstantie Instance( DhGeElement element)
        {
            if (element is DhGeMassiefElement)
                throw new NotSupportedException();

            if (element is DhGeModelPlaatsing)
            {
                var wuid = (element as DhGeModelPlaatsing).Code.WuidPart();
                if (string.IsNullOrEmpty(wuid))
                    return null;
                var instantiesElement = InstantieFactory.MaakInstantie(wuid,null);
                return instantiesElement;
            }

            throw new Exception("Element is geen constructie");
        }

        private static List<DhGeOppervlak> ConstructionSurfaces(DhGeElement element)
        {
            if (element is DhGe2DVlakvormigePlaatsing)
            {
                var plane = element as DhGe2DVlakvormigePlaatsing;
                // The element's own Oppervlak is transformed with the combined NaarGlobaal and
                // location transform, and that same object is returned.
                plane.Oppervlak.Transformeer(plane.NaarGlobaal * plane.GeefLokatieTransformatie());
                return new[] { plane.Oppervlak }.ToList();
            }
            if(element is DhGe2DLijnvormigePlaatsing)
            {
                var line = element as DhGe2DLijnvormigePlaatsing;
                // Each polyline segment becomes one vertical rectangle: the base plane runs
                // through the segment's start, its end and a point offset 1000 along the third
                // axis above the start, and the polygon spans the segment length by the element
                // height; a segment of length 4000 with height 2600 gives a 4000 by 2600
                // rectangle.
                return line.Polylijn.Segmenten.Select(segment =>
                {
                    var richting = new DhGeRichting(segment.BeginPunt, segment.EindPunt);
                    // Without HoogteInfo the height is 0, which gives a rectangle with no area.
                    double lengte = element.HoogteInfo?.ElementHoogte ?? 0;
                    var oppervlak =   new DhGeOppervlak( 
                        new DhGeBasisVlakPlat(segment.BeginPunt, segment.EindPunt, segment.BeginPunt + new DhGePunt(0, 0, 1000)), 
                        new DhGePolygoon(new [] { new DhGePunt(), new DhGePunt(richting.Lengte(), 0, 0), new DhGePunt(richting.Lengte(), lengte, 0), new DhGePunt(0, lengte, 0) }));
                    
                    return oppervlak;
                }).ToList();
            }
            // Element types other than planar and line placements contribute no surfaces.
            return new List<DhGeOppervlak>();
        }

        private static bool IsConstruction( DhGeElement element, DhInstantiesModel instanceModel)
        {
            if (element is DhGeModelPlaatsing )
            {
                var wuid = (element as DhGeModelPlaatsing).GeefWUID();
                if (string.IsNullOrEmpty(wuid))
                    return false;
                // Each part-object GUID of the WUID is looked up in the global model; the element
                // counts as a construction when any part is a DhElement named buitenwand or
                // binnenwand, and placements without a WUID and all other elements are rejected.
                var deelObjecten = instanceModel.LeesWuidStringDeelObjecten(wuid).Cast<Guid>().Select(guid => CYMELIA.Zoektocht.Model[guid]).ToList();
                return ContainsDOT(deelObjecten, DhDbKlasseEnum.DhElement, new[] { "buitenwand" }) || ContainsDOT(deelObjecten, DhDbKlasseEnum.DhElement, new[] { "binnenwand" });
            }

            return false;
        }

        private static bool ContainsDOT(List<DhDbObject> deelObjecten, DhDbKlasseEnum DOT, params string[] mogelijkeNamen)
        {
            // An empty part list yields false; names must match exactly.
            return deelObjecten.Any(deelObject => deelObject.Klasse == DOT && mogelijkeNamen.Contains(deelObject.Naam));
        }

        private static List<Room> RoomsIn(DhGeGeometrie geometry)
        {
            // Same collect pattern as ConstructionsIn, filtered by IsRoom; each collected element
            // other than a reference point becomes a Room.
            var constructionElements = new DhGe3DModel() { Parent = geometry };

            geometry.Model3D.PlaatsAfhankelijkeElementenPartieel(constructionElements, (elem, _) => IsRoom(elem));

            return constructionElements.Where(elem => !(elem is DhGeReferentiePunt))
                                       .Select(room => new Room( RoomName(room), RoomSurfaces(room))).ToList();
        }


        private static IEnumerable<DhGeOppervlak> RoomSurfaces(DhGeElement element)
        {
            if (element is DhGeMassiefElement)
                throw new NotSupportedException();

            if ( element is DhGe2DVlakvormigePlaatsing)
            {
                // A copy of the container's 3D model without its elements receives only a copy of
                // this element, so the display model is derived from this element alone; its first
                // extrusion supplies the room surfaces, and First throws when there is none.
                var model = element.NaarContainer().Model3D.CopyElementloos() as DhGe3DModel;
                model.Parent = element.NaarContainer();
                model.Add(element.Copy() as DhGeElement);
                return AnalyseCommon.ExtrusionSurfaces((model.GeefAfbeeldModel() as DhGe3DModel).OfType<DhGe3DExtrusie>().First());
            }

            throw new DhException("Element is geen ruimte");
        }

        private static string RoomName(DhGeElement room)
        {
            if (room is DhGeMassiefElement)
                throw new NotSupportedException();

            if (room is DhGeModelPlaatsing)
            {
                // Uses the Doel of the first text mapping whose Bron starts with "$", or null when
                // there are no text values or no such mapping.
                return ((room as DhGeModelPlaatsing).TekstWaardes ?? new DhStringMappings()).Cast<DhStringMapping>().FirstOrDefault(mapping => mapping.Bron.StartsWith("$"))?.Doel;
            }

            return null;
        }

        private static bool IsRoom(DhGeElement element)
        {
            // Rooms are model placements whose code starts with "9".
            return element is DhGeModelPlaatsing && (element as DhGeModelPlaatsing).Code.StartsWith("9");
        }

    }
}
