using System;

namespace RevitDBBImport
{
    /// <summary>
    /// The property whose value is asked for or changed, and its value.
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(string property, object value)
        {
            Property = property;
            Value = value;
        }

        public string Property { get; }

        public object Value { get; set; }
    }
}
