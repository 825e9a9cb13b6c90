/*
 * Plain property kind without enumerated values, so every enum lookup returns empty.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypeSimpleProperty : TypePropertyBase, IProperty
    {
        public bool HasEnum => false;

        public string GetEnumValue(int index)
        {
            return string.Empty;
        }
    }
}
