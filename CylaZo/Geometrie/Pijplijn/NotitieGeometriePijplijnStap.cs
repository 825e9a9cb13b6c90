/*
 * Builds one annotation mesh out of the replaced-geometry meshes that
 * VervangenGeometriePijplijnStap returns. GeefGeometrie gives CacheGeometrie two lambdas: one
 * fetches the replaced meshes and the other turns them into the result through
 * BerekenNotitieGeometrie. That method first merges the definitions and 3D elements of every mesh,
 * with one copy of each element per transformation of the mesh. It then adds marker points from
 * the 3D model and from each section, plus new SMARKPNT markers at the bounding-box centre of
 * matching WUID placements. The static DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden flag is
 * shared state: it is switched on for the whole build and off afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using CylaZo.Sessie;
using DhGeometrieBewerkingen;
using LorsaLin;
using Common.Logging;
using CylaZo.Performance;

namespace CylaZo.Geometrie.Pijplijn
{
    public class NotitieGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, Mesh>
    {
        private readonly VervangenGeometriePijplijnStap mVervangenGeometriePijplijnStap;

        public static string Invalshoek
        {
            get { return "Verkoop 50 (1:50)"; }
        }

        /// <summary>
        /// Sets the base-class SessieManager and cache manager, so later CacheGeometrie calls have
        /// a session and a cache that are tagged with the annotation operation type.
        /// </summary>
        public NotitieGeometriePijplijnStap(SessieManager sessieManager, VervangenGeometriePijplijnStap vervangenGeometriePijplijnStap)
        {
            SessieManager = sessieManager;
            mVervangenGeometriePijplijnStap = vervangenGeometriePijplijnStap;
            CacheMananager = GeometrieCacheManager<Mesh, string>.MaakCacheManager("Notitie geometrie", BlokOperatieType.NotitieGeometrie);
        }

        public Mesh GeefGeometrie(VervangenGeometrieVerzoek verzoek)
        {
            return CacheGeometrie(verzoek, () =>
            {
                return mVervangenGeometriePijplijnStap.GeefGeometrie(verzoek);
            }, (vervangenGeometrie) =>
            {
                return BerekenNotitieGeometrie(verzoek, vervangenGeometrie);
            });
        }

        private Mesh BerekenNotitieGeometrie(VervangenGeometrieVerzoek verzoek, List<Mesh> vervangenGeometrie)
        {
            // Gives the result a model definition with the same code as the SMARKPNT markers that
            // VoegVervangingspuntenToe creates.
            var markPntDef = new DhGe2DVormvasteDefinitie
            {
                Code = "SMARKPNT",
                SnedeVlak = new DhGeBasisVlakPlat()
            };

            var notitieGeometrie = new DhGeGeometrie();
            notitieGeometrie.ModelDefinities.Add(markPntDef);
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;

            // Merging has to come before VoegPuntenToe, because VoegVervangingspuntenToe looks up
            // WUID placements in the Model3D that this call fills.
            VoegMeshesSamen(vervangenGeometrie, notitieGeometrie);

            VoegPuntenToe(vervangenGeometrie, notitieGeometrie);

            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;

            // The mesh is keyed by the request's key for the current session.
            return new Mesh(verzoek.Key(SessieManager), notitieGeometrie, false);
        }

        private static void VoegPuntenToe(List<Mesh> vervangenGeometrie, DhGeGeometrie notitieGeometrie)
        {
            foreach (var mesh in vervangenGeometrie)
            {
                Voeg3DSmarkpuntenToe(mesh, notitieGeometrie);
                // Sections are matched by name across all meshes. Only the first section with a
                // given name is copied in, via CopyElementloos. Points from later sections with
                // the same name go into that first copy.
                foreach (var snede in mesh.Geometrie.Snedes)
                {
                    if (!notitieGeometrie.Snedes.Any(s => s.SnedeNaam == snede.SnedeNaam))
                    {
                        notitieGeometrie.Snedes.Add(snede.CopyElementloos() as DhGe2DModel);
                    }

                    Voeg2DSmarkpuntenToe(snede, notitieGeometrie);
                    VoegVervangingspuntenToe(snede, notitieGeometrie);
                }
            }
        }

        private static void VoegMeshesSamen(List<Mesh> vervangenGeometrie, DhGeGeometrie notitieGeometrie)
        {
            foreach (var mesh in vervangenGeometrie)
            {
                notitieGeometrie.ModelDefinities.Merge(mesh.Geometrie.ModelDefinities);
                notitieGeometrie.AfbeeldDefinities.Merge(mesh.Geometrie.AfbeeldDefinities);
                // Every element is copied once per transformation. For example, 10 elements and 3
                // transformations give 30 elements, and a mesh with no transformations adds no 3D
                // elements.
                foreach (var elem in mesh.Geometrie.Model3D)
                {
                    foreach (var transformatie in mesh.Transformaties)
                    {
                        var elemCopy = elem.Copy() as DhGeElement;
                        elemCopy.Transformeer(transformatie);
                        notitieGeometrie.Model3D.Add(elemCopy);
                    }
                }
            }
        }

        private static void Voeg2DSmarkpuntenToe(DhGe2DModel snede, DhGeGeometrie notitieGeometrie)
        {
            var copySnede = snede.CopyElementloos() as DhGe2DModel;
            copySnede.Parent = snede.Parent;
            // Keeps only parameter stretch points and SMARKPNT placements with at least one text
            // value. A null TekstWaardes makes the comparison false, so such placements are
            // dropped.
            snede.PlaatsAfhankelijkeElementenPartieel(copySnede, (elem, plaatsing) => elem is DhGeParameterRekPunt ||
                (elem is DhGeModelPlaatsing geModelPlaatsing) && geModelPlaatsing.Code == "SMARKPNT" && geModelPlaatsing.TekstWaardes?.Count > 0);

            // The points are added to the section of the same name that VoegPuntenToe put into the
            // result. If no such section exists, nothing is added.
            notitieGeometrie.Snedes.FirstOrDefault(s => s.SnedeNaam == snede.SnedeNaam)?.AddRange(copySnede);
        }

        private static void Voeg3DSmarkpuntenToe(Mesh mesh, DhGeGeometrie notitieGeometrie)
        {
            var meshPuntenSnede =
                new DhGe3DModel(DhGe3DModelType.ModelType3D)
                {
                    Parent = mesh.Geometrie.Model3D.Parent
                };
            // Uses the same filter as the 2D case, but on the mesh's 3D model.
            mesh.Geometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(meshPuntenSnede, (elem, plaatsing) => elem is DhGeParameterRekPunt || (elem as DhGeModelPlaatsing)?.Code == "SMARKPNT" && (elem as DhGeModelPlaatsing)?.TekstWaardes?.Count > 0);

            // One transformed copy of each point per transformation is added. With 2
            // transformations, each point ends up 3 times in the result: two transformed copies
            // plus the untransformed original that the next step adds.
            foreach (var transformatie in mesh.Transformaties)
            {
                foreach (var elem in meshPuntenSnede)
                {
                    var elemCopy = elem.Copy() as DhGeElement;
                    elemCopy.Transformeer(transformatie);
                    notitieGeometrie.Model3D.Add(elemCopy);
                }
            }

            notitieGeometrie.Model3D.AddRange(meshPuntenSnede);
        }

        private static void VoegVervangingspuntenToe(DhGe2DModel snede, DhGeGeometrie notitieGeometrie)
        {
            var copySnede = snede.CopyElementloos() as DhGe2DModel;
            copySnede.Parent = snede.Parent;
            // Collects only the placements for which IsWuidPlaatsing holds.
            snede.PlaatsAfhankelijkeElementenPartieel(copySnede, (elem, plaatsing) => (elem is DhGeModelPlaatsing) && (elem as DhGeModelPlaatsing).IsWuidPlaatsing());

            var doelSnede = notitieGeometrie.Snedes.FirstOrDefault(s => s.SnedeNaam == snede.SnedeNaam);
            if (doelSnede != null)
            {
                foreach (var wuidPlaatsing in copySnede.OfType<DhGeModelPlaatsing>())
                {
                    // A 3D placement matches when it has the same WUID and its point, projected
                    // onto the target section's plane, lies closer than DhGePunt.PuntTolerantie to
                    // the 2D placement's point.
                    var plaatsingen = notitieGeometrie.Model3D.OfType<DhGeModelPlaatsing>().Where(plaatsing => plaatsing.GeefWUID() == wuidPlaatsing.GeefWUID() && 
                        doelSnede.SnedeVlak.Projecteer(plaatsing.Punt).Afstand(wuidPlaatsing.Punt) < DhGePunt.PuntTolerantie).ToList();

                    if (plaatsingen.Any())
                    {
                        // When several placements match, only the first one gets a marker. A null
                        // bounding box means no marker is made.
                        var plaatsing = plaatsingen.First();
                        var bbox = GeefBoundingBox(plaatsing);
                        if (bbox != null)
                        {
                            var plaatsingswaarde = bbox.Midden;

                            // The marker is placed at the bounding-box centre. BoundingBox3D holds
                            // the box as XMin;XMax;YMin;YMax;ZMin;ZMax. For example, x 0..2, y
                            // 1..3 and z 0..4 give "0;2;1;3;0;4". string.Format uses the current
                            // culture, so decimal separators follow that culture.
                            var markeringPlaatsing = new DhGe2DVormvastePlaatsing("SMARKPNT",
                                                             new DhGeTransformatie(plaatsingswaarde),
                                                             new DhGeSchaalSet(true))
                            {
                                TekstWaardes =
                                    new DhStringMappings
                                    {
                                        {"Markering", "enquetevervanging: " + wuidPlaatsing.GeefWUID()},
                                        { "BoundingBox3D", string.Format("{0};{1};{2};{3};{4};{5}", bbox.XMin, bbox.XMax, bbox.YMin, bbox.YMax, bbox.ZMin, bbox.ZMax) }
                                    }
                            };

                            doelSnede.Add(markeringPlaatsing);
                        }
                    }
                }
            }
        }

        private static DhGeBoundingBox GeefBoundingBox(DhGeModelPlaatsing plaatsing)
        {
            // For surface placements, the box is taken from the outer contour of the surface after
            // it is transformed to global coordinates.
            if (plaatsing is DhGe2DVlakvormigePlaatsing vlakPlaatsing)
            {
                return vlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(vlakPlaatsing.Oppervlak.Buitenkant).BoundingBox;
            }

            // Other placements: a copy is wrapped in a temporary 3D model whose parent is the
            // placement's container. The box comes from that model's display model, and null is
            // returned when the display model is empty.
            var model = new DhGe3DModel
                {
                    Parent = plaatsing.NaarContainer()
                };
            model.Add(plaatsing.Copy() as DhGeElement);
            model = model.GeefAfbeeldModel() as DhGe3DModel;

            return model.Any() ? model.BoundingBox : null;
        }
    }
}
