/*
 * Computes and caches the bounding box of a block's replaced geometry. GeefBoundingBox has the
 * cache helper fetch the replaced meshes from VervangenGeometriePijplijnStap and pass them to
 * BerekenBoundingBox. AfgesnedenGeometriePijplijnStap compares its cut height against the box's
 * ZMin and ZMax.
 */
namespace CylaZo.Geometrie.Pijplijn
{
    using System.Collections.Generic;
    using DhGeometrie;
    using CylaZo.Performance;
    using CylaZo.Sessie;

    public class BoundingBoxGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, DhGeBoundingBox>
    {
        private readonly VervangenGeometriePijplijnStap mVervangenGeometriePijplijnStap;

        public BoundingBoxGeometriePijplijnStap(
            SessieManager sessieManager,
            VervangenGeometriePijplijnStap vervangenGeometriePijplijnStap)
        {
            this.SessieManager = sessieManager;
            this.mVervangenGeometriePijplijnStap = vervangenGeometriePijplijnStap;
            this.CacheMananager = GeometrieCacheManager<DhGeBoundingBox, string>.MaakCacheManager(
                "Bounding Boxes",
                BlokOperatieType.BoundingBox);
        }

        public DhGeBoundingBox GeefBoundingBox(
            VervangenGeometrieVerzoek verzoek)
        {
            return this.CacheGeometrie(
                verzoek,
                () => this.mVervangenGeometriePijplijnStap.GeefGeometrie(verzoek),
                this.BerekenBoundingBox);
        }

        private DhGeBoundingBox BerekenBoundingBox(
            List<Mesh> vervangenGeometrie)
        {
            // Missing geometry yields a default-constructed box rather than null, so callers that
            // read ZMin or ZMax still receive a box.
            if (vervangenGeometrie == null)
                return new DhGeBoundingBox();
            // All meshes are first merged into one geometry, so the box spans every mesh. It is
            // measured on the display model of the merged 3D model.
            return vervangenGeometrie.Merge().Model3D.GeefAfbeeldModel().BoundingBox;
        }
    }
}
