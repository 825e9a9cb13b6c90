/*
 * Lists dwelling kinds, with Unknown as the zero default.
 */
namespace DhOptionsLibrary
{
    public enum DwellingSubType
    {
        Unknown,

        TerracedHouse,

        SemiDeteachedHouse,

        DetachedHouse,

        GalleryFlat,

        PorchFlat,

        UpstairsDownstairs,

        UrbanVilla

    }
}
