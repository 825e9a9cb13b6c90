/*
 * Enumerated value kind with enum strings and fixed data type text.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypePropertyEnumeratedValue : TypePropertyWithEnum
    {
        public override string DataType => "EnumeratedValue altijd een string";
    }
}
