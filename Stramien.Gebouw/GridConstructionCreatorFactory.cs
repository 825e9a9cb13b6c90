using DhGeometrie;
using DhObject;
using DhGeometrieBewerkingen;

using DhGebouwModel;
using DhGebouwModel.Grid;

using Stramien.Gevel;
using Stramien.Indeling;

namespace Stramien.Gebouw
{
    /// <summary>
    /// Use this factory to create a new GridConstructionCreator.
    /// </summary>
    public class GridConstructionCreatorFactory
    {

        /// <summary>
        /// This function returns a fully configured GridConstructionCreator.
        /// </summary>
        /// <returns>
        /// returns an initialised GridConstructionCreator
        /// </returns>
        public static GridConstructionCreator MakeGridConstructionCreator()
        {
            // The four leading nulls leave those constructor slots unset; only the dwelling update
            // and the three plan-view steps are supplied. Each plan-view lambda ignores its
            // geometry argument and wraps the instance in a new part, cast to DhConstructieDeel so
            // the base CreatePlanViews is the one called.
            return new GridConstructionCreator(
                null, 
                null,
                null,
                null,
                DwellingSanitizer.UpdateDwelling,
                (geometrie, instance, planViewPlanes) => ((DhConstructieDeel)new DhBuitenGevelDeel(instance)).CreatePlanViews(instance, planViewPlanes),
                (geometrie, instance, planViewPlanes) => ((DhConstructieDeel)new DhIndelingDeel(instance)).CreatePlanViews(instance, planViewPlanes),
                (geometrie, instance, planViewPlanes) => ((DhConstructieDeel)new DhDakVlak(instance)).CreatePlanViews(instance, planViewPlanes)
                );
        }
    }
}
