/*
 * List value kind with enum strings and fixed data type text.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypePropertyListValue : TypePropertyWithEnum
    {
        public override string DataType => "ListValue per list item een data type";
    }
}
