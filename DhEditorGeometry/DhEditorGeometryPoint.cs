/*
 * Mutable 3D point with X, Y and Z coordinates that starts at the origin.
 */
namespace DhEditorGeometry
{
    public class DhEditorGeometryPoint
    {
        public DhEditorGeometryPoint()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
