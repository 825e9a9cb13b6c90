/*
 * Classifies roof shape; Unknown, listed first, is the default value.
 */
namespace DhGebouwModel.Grid
{
    public enum RoofType
    {
        Unknown,
        Pitched,
        Flat
    }
}
