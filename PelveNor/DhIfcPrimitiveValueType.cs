/*
 * Names the kinds of primitive value as fixed integer codes from 1 to 13, with 2 unassigned.
 */
namespace PelveNor
{
    public enum DhIfcPrimitiveValueType
    {
        AttributeDataBlock = 1,
        Binary = 3,
        Boolean = 4,
        Enum = 5,
        Instance = 6,
        Integer = 7,
        Logical = 8,
        Real = 9,
        String = 10,
        Unicode = 11,
        ExpressString = 12,
        GlobalId = 13
    }
}
