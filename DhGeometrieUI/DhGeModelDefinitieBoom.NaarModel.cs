using DhGeometrie;

namespace DhGeometrieUI
{
    public partial class DhGeModelDefinitieBoom
    {
        /// <summary> Het 2D- of 3D-model (ook een modeldefinitie) waarin het item staat, null voor items buiten een model. </summary>
        private static DhGeElementen NaarModel(IDhGeBoomViewer Item)
        {
            DhGeObject GeObject = Item as DhGeObject;
            while (GeObject != null && !(GeObject is DhGe2DModel || GeObject is DhGe3DModel))
                GeObject = GeObject.Parent;
            return GeObject as DhGeElementen;
        }
    }
}
