/*
 * Holds all parsed sets and properties, plus a table mapping a lowercased class name to a
 * PropertySet array.
 */
using System.Collections;
using DhPSetReader.Model.PropertyTypes;

namespace DhPSetReader.Model
{
    internal class PropertySetCollection
    {
        public PropertySet[] PropertySets { get; set; }
        public IProperty[] Properties { get; set; }
        public Hashtable PropertySetsByClassName { get; set; } = new Hashtable();
    }
}
