/*
 * Holds one property set: its id, the class names it applies to, its name, description and
 * properties.
 */
using DhPSetReader.Model.PropertyTypes;

namespace DhPSetReader.Model
{
    internal class PropertySet
    {
        public int Id { get; set; }
        public string[] ClassNames { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IProperty[] Properties { get; set; }
    }
}
