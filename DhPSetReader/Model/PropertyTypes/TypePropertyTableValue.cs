/*
 * Table property whose entries pair a defined value with a defining value, formatted with a shared
 * data and unit text.
 */
using System;

namespace DhPSetReader.Model.PropertyTypes
{
    internal class TypePropertyTableValue : TypePropertyBase, IProperty
    {
        public string[] DefindedValues { get; set; } = Array.Empty<string>();
        public string[] DefiningValues { get; set; } = Array.Empty<string>();
        public string DataAndUnitTypeString { get; set; }

        public bool HasEnum => true;
        public string GetEnumValue(int index)
        {
            // Entries run to the longer array, and a shorter side shows the literal null: with 3
            // defined and 2 defining values, index 2 gives the third defined value, then " -
            // null", then the text.
            int max = Math.Max(DefiningValues.Length, DefindedValues.Length);
            if (index >= max)
            {
                return string.Empty;
            }

            var definedVal = "null";
            var definingVal = "null";
            if (index < DefindedValues.Length)
            {
                definedVal = DefindedValues[index];
            }
            if (index < DefiningValues.Length)
            {
                definingVal = DefiningValues[index];
            }

            return $"{definedVal} - {definingVal} {DataAndUnitTypeString}";
        }
    }
}
