/*
 * Values 0 to 5, pairing member for member with DhDbItemType.
 */
namespace DhDbData
{
    enum DhDbItemTypeStr
    {
        ONBP,
        EIG,
        EIS,
        DOT,
        OPB,
        VRL,
    }
}
