/*
 * Chooses between the two graph implementations from a flag given at construction and returns the
 * built graph.
 */
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph;

namespace CylaZo.Dependencies
{
    public class DependencyGraphFactory
    {
        public bool NieuweVersie { get; private set; }

        public DependencyGraphFactory(bool nieuweVersie)
        {
            NieuweVersie = nieuweVersie;
        }

        public IDependencyGraph GeefDependencyGraph(Woning definitie, int id, string tag)
        {
            IDependencyGraph graaf = null;

            // Only the newer implementation receives id and tag; both are built through MaakGraaf
            // on the same definition.
            if (NieuweVersie)
            {
                graaf = new DependencyGraphNieuw(id, tag).MaakGraaf(definitie);
            }
            else
            {
                graaf = new DependencyGraph().MaakGraaf(definitie);
            }

            return graaf;
        }
    }
}
