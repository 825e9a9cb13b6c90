/*
 * Public static facade over one shared parsed collection: ReadPSetDir or ReadPsetXmlStrings
 * replaces it, and the getters then walk it from class name to property set to property. Until a
 * read has run, every getter returns 0, false or empty. Set and property ids are looked up as
 * one-based positions in the collection arrays, and 0 means nothing was found.
 */
using DhPSetReader.Helpers;
using DhPSetReader.Model;
using DhPSetReader.Model.PropertyTypes;

namespace DhPSetReader
{
    public class PSetReader
    {
        /// <summary>
        /// Shared by every caller and replaced whole on each read; null until the first read.
        /// </summary>
        private static PropertySetCollection _properties;

        public static bool ReadPSetDir(string path)
        {
            _properties = new PropertySetXmlParser().ParseXmlFiles(path);
            return true;
        }

        public static bool ReadPsetXmlStrings(string[] xmlStrings)
        {
            _properties = new PropertySetXmlParser().ParseXmlStrings(xmlStrings);
            return true;
        }

        /// <summary>
        /// Lowercases the class name before the lookup, so table keys must be lowercase; index is
        /// the set's zero-based position among that class's sets.
        /// </summary>
        public static int GetPropertySet(string entity, int index, out string name, out string description)
        {
            entity = entity.ToLower();

            name = string.Empty;
            description = string.Empty;
            if (_properties == null)
            {
                return 0;
            }

            // A missing key, or a value that isn't a PropertySet array, gives null, so the method
            // returns 0.
            var tempArray = _properties.PropertySetsByClassName[entity] as PropertySet[];
            if (tempArray != null && index < tempArray.Length)
            {
                var propSet = tempArray[index];
                if (propSet != null)
                {
                    description = propSet.Description;
                    name = propSet.Name;
                    return propSet.Id;
                }
            }

            return 0;
        }

        public static int GetProperty(int setId, int index, out string name, out string description)
        {
            name = string.Empty;
            description = string.Empty;
            if (_properties == null)
            {
                return 0;
            }

            // setId is one-based, so setId 1 reads PropertySets[0]; index is the zero-based
            // position within that set.
            var propSet = _properties.PropertySets[setId - 1];
            if (propSet != null && index < propSet.Properties.Length)
            {
                var property = propSet.Properties[index];
                name = property.Name;
                description = property.Description;
                return property.Id;
            }

            return 0;
        }

        /// <summary>
        /// Returns whether the property has enumerated values, which callers can then fetch one by
        /// one through GetPropertyDataTypeEnum.
        /// </summary>
        public static bool GetPropertyDataType(int propertyId, out string dataType, out string unitType)
        {
            dataType = string.Empty;
            unitType = string.Empty;
            if (_properties == null)
            {
                return false;
            }

            var property = _properties.Properties[propertyId - 1];
            if (property != null)
            {
                dataType = property.DataType;
                unitType = property.UnitType;
                return property.HasEnum;
            }

            return false;
        }

        public static string GetPropertyDataTypeEnum(int propertyId, int index)
        {
            if (_properties == null)
            {
                return string.Empty;
            }

            // Same one-based lookup as GetPropertyDataType; the property kind decides what the
            // index yields.
            var property = _properties.Properties[propertyId - 1];
            if (property != null)
            {
                return property.GetEnumValue(index);
            }

            return string.Empty;
        }
    }
}
