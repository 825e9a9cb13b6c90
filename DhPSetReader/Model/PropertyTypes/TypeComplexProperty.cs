/*
 * Complex property kind that keeps an enum string list and reports fixed data type text.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypeComplexProperty : TypePropertyWithEnum
    {
        public override string DataType => "ComplexProperty samenstel van verschillende properties(complex property kan genest een complex property bevatten)";
    }
}
