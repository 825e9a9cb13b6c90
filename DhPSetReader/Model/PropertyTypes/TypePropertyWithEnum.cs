/*
 * Base for kinds backed by a string list; GetEnumValue returns the entry at a zero-based index, or
 * empty outside the range.
 */
namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypePropertyWithEnum : TypePropertyBase, IProperty
    {
        public string[] EnumStrings { get; set; }

        public bool HasEnum => true;
        public string GetEnumValue(int index)
        {
            if (index >= 0 && index < EnumStrings.Length)
            {
                return EnumStrings[index];
            }
            return string.Empty;
        }
    }
}
