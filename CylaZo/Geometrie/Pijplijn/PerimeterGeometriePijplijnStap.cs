/*
 * Extracts perimeter markers from the post-processed geometry of NabewerkteGeometriePijplijnStap
 * and caches them under the PerimeterGeometrie operation type. GeefPerimeters works on a copy of
 * the input geometry. It keeps in the 3D model only SMARK-T4 placements on layers whose name
 * starts with the NLSfb prefix, and it empties the sections and the 2.5D model. Each remaining
 * element then gets a new solid red style, mandatory display and fresh height info. GeefPerimeters
 * is public and static, so it can also be called without the cache.
 */
using System;
using System.Drawing;
using DhGeometrie;
using CylaZo.Geometrie.Pijplijn;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    public class PerimeterGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, DhGeGeometrie>
    {
        private readonly NabewerkteGeometriePijplijnStap mNabewerkteGeometriePijplijnStap;

        public PerimeterGeometriePijplijnStap(SessieManager sessieManager, NabewerkteGeometriePijplijnStap nabewerkteGeometriePijplijnStap)
        {
            SessieManager = sessieManager;
            mNabewerkteGeometriePijplijnStap = nabewerkteGeometriePijplijnStap;
            CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager("Perimeter geometrie", BlokOperatieType.PerimeterGeometrie);
        }

        public DhGeGeometrie GeefGeometrie(NabewerkteGeometrieVerzoek verzoek)
        {
            return CacheGeometrie(verzoek, () =>
            {
                return mNabewerkteGeometriePijplijnStap.GeefGeometrie(verzoek);
            }, GeefPerimeters);
        }

        public static DhGeGeometrie GeefPerimeters(DhGeGeometrie geometrie)
        {
            // The static placement-info flag stays on only while the geometry is copied and
            // filtered. It is switched off before the styling loop.
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
            var perimeterGeometrie = geometrie.Copy() as DhGeGeometrie;
            var perimetersSnede =
               new DhGe3DModel(DhGe3DModelType.ModelType3D)
               {
                   Parent = perimeterGeometrie.Model3D.Parent
               };
            // An element is kept only when all three conditions hold: its layer name starts with
            // the given prefix, it is a model placement, and its code is SMARK-T4.
            perimeterGeometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(perimetersSnede, (elem, plaatsing) => elem.Laag.Naam.StartsWith("NLSfb BD.StandaardSpecifiek") && elem is DhGeModelPlaatsing && (elem as DhGeModelPlaatsing).Code == "SMARK-T4");

            // Replacing Model3D drops every 3D element that the filter did not keep.
            perimeterGeometrie.Model3D = perimetersSnede;
            perimeterGeometrie.Snedes.Clear();
            perimeterGeometrie.Model2D5.Clear();
            DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;

            var perimeterStijlDef = Materialisatie.MaakMassieveAfbeeldstijl(Color.Red, "Perimeter");
            perimeterGeometrie.AfbeeldDefinities.Add(perimeterStijlDef);

            foreach (var elem in perimeterGeometrie.Model3D)
            {
                elem.StijlDefObjectId = perimeterStijlDef.ObjectId;
                elem.WeergaveStatus = WeergaveStatusType.Verplicht;
                // Keeps the existing reference height, or 0 when there is no height info, and
                // passes 1 as the second value. For example, a reference height of 3.2 gives (3.2,
                // 1), and null gives (0, 1).
                elem.HoogteInfo = new DhGeHoogteInfo(elem.HoogteInfo == null ? 0d : elem.HoogteInfo.ReferentieHoogte, 1d);
            }

            return perimeterGeometrie;
        }
    }
}
