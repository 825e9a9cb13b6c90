/*
 * Common contract for every property kind; HasEnum tells callers whether GetEnumValue can return
 * listed values by zero-based index.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal interface IProperty
    {
        int Id { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string Type { get; set; }
        string DataType { get; }
        string UnitType { get; }
        bool HasEnum { get; }
        string GetEnumValue(int index);
    }
}
