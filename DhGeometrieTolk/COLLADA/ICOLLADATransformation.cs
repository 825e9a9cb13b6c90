namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// A transformation element of a node (matrix, rotate, scale, translate).
    /// </summary>
    public interface ICOLLADATransformation
    {
        /// <summary>
        /// The transformation as a 4x4 matrix
        /// </summary>
        COLLADAMatrix ToMatrix();
    }
}
