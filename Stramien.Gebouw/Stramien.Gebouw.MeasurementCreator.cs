/*
 * Resets a dwelling's geometry and reads its building-geometry property inside a temporary plan
 * context, then returns the geometry it was given.
 */
using DhGeometrie;
using TelroRix;
using DhObject;
using GalreLin;
using Stramien.Geometrie;

namespace Stramien.Gebouw
{
    public class MeasurementCreator
    {
        public static DhGeGeometrie AddMeasurements(DhGeGeometrie geometry, DhInstantie dwelling)
        {
            var measurements = new DhGeGeometrie();

            // The context is disposed when this block ends, so both calls below run only while it
            // is active.
            using (new DhKozijnModuleContextCYLEBEX2DPlan(false, false, true))
            {
                GeometrieBewerking.ResetGeometrie(dwelling);
                dwelling.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingGeometrie, (DhGeGeometrie)null, true, true);
            }

            // The caller gets back the same geometry reference it passed in.
            return geometry;
        }
    }
}
