using DhStramien;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// A flat grid (a facade or a roof plane): one layer, NZ = 1.
        /// </summary>
        public static DhStramienObject Grid(double[] xMeasurements, double[] yMeasurements)
        {
            return Grid(xMeasurements, yMeasurements, new double[0]);
        }

        public static DhStramienObject Grid(double[] xMeasurements, double[] yMeasurements, double height)
        {
            return Grid(xMeasurements, yMeasurements, new[] { height });
        }
    }
}
