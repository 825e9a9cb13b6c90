/*
 * Carries a building part's relations, the part itself, an optional mirror X and a transformation
 * through the geometry pipeline.
 */
using CylaZo.BlokDefinitie;
using DhGeometrieBewerkingen;
using DhGeometrie;

namespace CylaZo.Geometrie.Pijplijn
{
    internal class GebouwdeelInformatie
    {
        public GebouwdeelInformatie(Relaties relaties, Gebouwdeel gebouwdeel, double? spiegelX, DhGeTransformatie transformatie)
        {
            Relaties = relaties;
            Gebouwdeel = gebouwdeel;
            SpiegelX = spiegelX;
            Transformatie = transformatie;
        }

        public Relaties Relaties { get; }

        public Gebouwdeel Gebouwdeel { get; }

        /// <summary>
        /// Null means no mirror X value was supplied.
        /// </summary>
        public double? SpiegelX { get; }

        public DhGeTransformatie Transformatie { get; }
    }
}
