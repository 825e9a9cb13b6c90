/*
 * Shared fields of all property kinds; DataType and UnitType default to empty and are virtual, so
 * a kind may replace them.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypePropertyBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public virtual string DataType { get; set; } = string.Empty;
        public virtual string UnitType { get; set; } = string.Empty;
    }
}
