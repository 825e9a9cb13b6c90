/*
 * Names the side a roof faces; None, listed first, is the default.
 */
namespace DhGebouwModel.Grid
{
    public enum RoofOrientation
    {
        None,
        Front,
        Rear,
        Left,
        Right,
        Flat
    }
}
