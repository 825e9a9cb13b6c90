namespace Autodesk.AutoCAD.Utilities.PointCloud
{
    /// <summary>
    /// The kind of a SelectionDef, from the native kind codes 1 to 8.
    /// </summary>
    public enum SelType
    {
        eUnknown,
        ePolygon,
        eBox,
        eProximity,
        eCircle,
        eSphere,
        eElevation,
        eIntensity,
        eClassification
    }
}
