/*
 * Builds a dependency graph for a dwelling definition and orders building parts by it, with two
 * sort variants.
 */
using System.Collections.Generic;
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    public interface IDependencyGraph
    {
        IDependencyGraph MaakGraaf(Woning woningDefinitie);
        List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken);
        List<Gebouwbrok> SortNew(IEnumerable<Gebouwbrok> gebouwbrokken);
    }
}
