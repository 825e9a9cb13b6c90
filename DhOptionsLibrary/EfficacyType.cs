/*
 * Classifies what a cost part pays for; Other is the default.
 */
namespace DhOptionsLibrary
{
    public enum EfficacyType
    {
        Other,
        Labour,
        Material,
        Equipment,
        Subcontracting
    }
}
