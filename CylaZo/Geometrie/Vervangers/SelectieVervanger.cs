/*
 * Splits a mesh into one mesh per element of its 3D model and of each of its sections, keeping
 * placements whose WUID passes SelectieCriterium apart from the rest. A mesh whose key is already
 * a WUID is returned unchanged. Selected 3D elements that share a key are merged into one mesh
 * that carries all their transformations. Non-selected 3D elements and all 2D elements stay one
 * mesh each. Every resulting local transformation is then combined with each transformation of the
 * input mesh.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using System;
using System.Collections.Generic;
using System.Linq;
using static DhGeometrieBewerkingen.DhGeExtensies;

namespace CylaZo.Geometrie.Vervangers
{
    public class SelectieVervanger : GeometrieVervanger
    {
        public string SelectieCriteriumNaam { get; }
        public Func<string, bool> SelectieCriterium { get; }

        public SelectieVervanger(string selectieCriteriumNaam, Func<string, bool> selectieCriterium)
        {
            this.SelectieCriteriumNaam = selectieCriteriumNaam;
            this.SelectieCriterium = selectieCriterium;
        }

        public override string BepaalKey()
        {
            return this.SelectieCriteriumNaam;
        }

        public override List<Mesh> Vervang(Mesh mesh)
        {
            // A mesh keyed by a WUID is passed through as a single-element list without being
            // split.
            if (mesh.Key.IsWuid())
            {
                return (new[] { mesh }).ToList();
            }
            // The predicate rejects elements on the layer named "NLSfb 01". Maak2DMeshes applies
            // the same filter to the sections.
            var elementen = GeometrieSplitser.PlaatsMetInfo(mesh.Geometrie.Model3D, (elem, info) => elem.Laag.Naam != "NLSfb 01");
            // verdeel de elementen in een lijst, bestaande uit de elementen die geselecteerd kunnen worden,
            // en de elementen die niet geselecteerd kunnen worden.
            var selecteerbareElementen = elementen.Where(elem => elem is DhGeModelPlaatsing && (elem as DhGeModelPlaatsing).IsWuidPlaatsing() && SelectieCriterium((elem as DhGeModelPlaatsing).GeefWUID())).ToList();
            // Except compares elements by their default equality and also removes duplicates from
            // the non-selectable list.
            var nietSelecteerbareElementen = elementen.Except(selecteerbareElementen).ToList();
            var selecteerbareMeshes = selecteerbareElementen.Select(elem => MaakMesh(elem, true)).ToList();
            var nietSelecteerbareMeshes = nietSelecteerbareElementen.Select(elem => MaakMesh(elem, false)).ToList();
            // Each local transformation l is paired with each global transformation g of the input
            // mesh, giving l * g with the global one as the outer loop. Example: 2 global and 3
            // local transformations yield 6, in the order g1·l1, g1·l2, g1·l3, g2·l1 and so on.
            // The lambda's own parameter is not used.
            return GroepeerVormvasteMeshes(selecteerbareMeshes).Concat(nietSelecteerbareMeshes)
                .Concat(Maak2DMeshes(mesh))
                .ToList()
                .Select(lokaleMesh => lokaleMesh.MapTransformaties(transformaties => mesh.Transformaties.SelectMany(globaal => lokaleMesh.Transformaties, (globaal, lokaal) => lokaal * globaal).ToList()))
                .ToList();
        }

        /// <summary>
        /// Meshes with equal keys collapse into one. Only vormvast elements share keys, because
        /// GeefKey adds the object id for all other elements.
        /// </summary>
        static List<Mesh> GroepeerVormvasteMeshes(IEnumerable<Mesh> vormVasteMeshes)
        {
            return vormVasteMeshes.GroupBy(m => m.Key).Select(MaakGroepMesh).ToList();
        }

        /// <summary>
        /// Geometry and flags come from the first mesh in the group, and the transformations of all
        /// members are concatenated. Example: three meshes keyed "X" with one transformation each
        /// give one mesh with three transformations.
        /// </summary>
        private static Mesh MaakGroepMesh(IGrouping<string, Mesh> groep)
        {
            return new Mesh(groep.Key, groep.First().Geometrie, groep.First().KanDoorgesnedenWorden, groep.First().Selecteerbaar, groep.SelectMany(m => m.Transformaties).ToList());
        }

        /// <summary>
        /// Works on the result of Copy() with its 3D model cleared, so only sections are walked.
        /// The iterator runs lazily and is enumerated by the ToList in Vervang.
        /// </summary>
        IEnumerable<Mesh> Maak2DMeshes(Mesh mesh)
        {
            var ge = (DhGeGeometrie)mesh.Geometrie.Copy();
            ge.Model3D.Clear();
            foreach (var snede in ge.Snedes)
            {
                var snedeGe = (DhGe2DModel)GeometrieSplitser.PlaatsMetInfo(snede, (elem, info) => elem.Laag.Naam != "NLSfb 01");
                snedeGe.SnedeNaam = snede.SnedeNaam;
                var selecteerbareElementen = snedeGe.Where(elem => elem is DhGeModelPlaatsing && (elem as DhGeModelPlaatsing).IsWuidPlaatsing() && SelectieCriterium((elem as DhGeModelPlaatsing).GeefWUID())).ToList();
                var nietSelecteerbareElementen = snedeGe.Except(selecteerbareElementen).ToList();
                // Reference points are dropped. Both groups go through Maak2DMesh, which always
                // marks meshes non-selectable, so the split only puts selected elements first.
                var selecteerbareMeshes = selecteerbareElementen.Where(elem => !(elem is DhGeReferentiePunt)).Select(Maak2DMesh).ToList();
                var nietSelecteerbareMeshes = nietSelecteerbareElementen.Where(elem => !(elem is DhGeReferentiePunt)).Select(Maak2DMesh).ToList();
                foreach (var resultMesh in selecteerbareMeshes.Concat(nietSelecteerbareMeshes))
                {
                    yield return resultMesh;
                }
            }
        }

        private static Mesh MaakMesh(DhGeElement element, bool selecteerbaar)
        {
            // A selected element resets only its transformation. Any other element also resets its
            // height info, and GeefTransformatie then gives it no height offset.
            var geometrie = GeometrieSplitser.ExtraheerElement(element, selecteerbaar ? GeometrieSplitser.ResetTransformatie.ResetTransformatie : GeometrieSplitser.ResetTransformatie.ResetTransformatieEnHoogteInfo, false);
            return new Mesh(GeefKey(element), geometrie, kanDoorgesnedenWorden: true, selecteerbaar: selecteerbaar, transformaties: (new[] { GeefTransformatie(element, selecteerbaar) }).ToList());
        }

        private static Mesh Maak2DMesh(DhGeElement element)
        {
            var geometrie = GeometrieSplitser.ExtraheerElement(element, GeometrieSplitser.ResetTransformatie.GeenReset, false);

            var key = GeefKey(element);
            // The id is derived from the key with the URL namespace and written onto every element
            // of every section of the extracted geometry.
            var koppelId = GuidUtility.Create(GuidUtility.UrlNamespace, key);
            GeefElementenZelfdeKoppelId(koppelId, geometrie);

            // 2D meshes keep their own placement (GeenReset) and get only an identity
            // transformation.
            return new Mesh(key, geometrie, kanDoorgesnedenWorden: true, selecteerbaar: false, transformaties: (new[] { new DhGeTransformatie() }).ToList());
        }

        private static void GeefElementenZelfdeKoppelId(Guid koppelId, DhGeGeometrie geometrie)
        {
            foreach (var snede in geometrie.Snedes)
            {
                foreach (var elem in snede)
                {
                    elem.KoppelId = new DhGeObjectId(koppelId);
                }
            }
        }

        /// <summary>
        /// Vormvast means the element is a vormvaste placement or not a model placement at all, and
        /// every stack entry refers to a vormvaste definition. A null stack counts as true. The
        /// non-short-circuit &amp; always evaluates both sides.
        /// </summary>
        static bool IsVormvastElement(DhGeElement element)
        {
            var result = (element is DhGe2DVormvastePlaatsing || element is DhGe3DVormvastePlaatsing || !(element is DhGeModelPlaatsing)) &
                     (element.ModelPlaatsingStack?.All(info => element.NaarContainer().ModelDefinities[info.Code] is DhGe2DVormvasteDefinitie ||
                                                              element.NaarContainer().ModelDefinities[info.Code] is DhGe3DVormvasteDefinitie) ?? true);
            return result;
        }
        private static DhGeTransformatie GeefTransformatie(DhGeElement elem, bool selecteerbaar)
        {
            // For a selected element the result starts as a lift to its reference height, or 0
            // without height info. Model placements then append their location transformation and
            // NaarGlobaal.
            var result = selecteerbaar ? new DhGeTransformatie(new DhGePunt(0,0, elem.HoogteInfo?.ReferentieHoogte ?? 0)) : new DhGeTransformatie();
            if (elem is DhGeModelPlaatsing)
            {
                var plaatsing = elem as DhGeModelPlaatsing;
                return result * plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal;
            }
            return result;
        }

        /// <summary>
        /// Vormvast elements are keyed by name alone so that GroepeerVormvasteMeshes can merge
        /// them. Any other element gets "|objectid: " plus its id, which keeps it separate.
        /// </summary>
        static string GeefKey(DhGeElement element, string prefix = "")
        {
            if (IsVormvastElement(element))
            {
                return prefix + GeefNaam(element);
            }
            return prefix + GeefNaam(element) + "|objectid: " + element.ObjectId.Id;
        }

        /// <summary>
        /// The fallback chain is: the placement's own WUID; then the last WUID code in the stack,
        /// as its WuidPart followed by the placement code or the object id in parentheses; then the
        /// placement code, the last stack code and finally the type name.
        /// </summary>
        private static string GeefNaam(DhGeElement element)
        {
            if (element is DhGeModelPlaatsing && (element as DhGeModelPlaatsing).IsWuidPlaatsing())
            {
                return (element as DhGeModelPlaatsing).GeefWUID();
            }
            var wuidStackCode = element.ModelPlaatsingStack?.Select(info => info.Code).LastOrDefault(code => code.IsWuid());
            if (wuidStackCode != null)
            {
                return $"{wuidStackCode.WuidPart()}{(element is DhGeModelPlaatsing ? " (" + (element as DhGeModelPlaatsing).Code + ")" : $" ({element.ObjectId.Id})")}";
            }
            return (element as DhGeModelPlaatsing)?.Code ?? element.ModelPlaatsingStack?.LastOrDefault()?.Code ?? element.TypeNaam;
        }
    }
}
