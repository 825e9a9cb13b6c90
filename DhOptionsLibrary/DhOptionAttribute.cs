using LorsaLin;

namespace DhOptionsLibrary
{ 
    /// gets the properties of the selected layers. 
    /// they're presented to the user if the characteristics of the layer are asked for
    public class DhOptionAttribute
    {
        /// <summary>
        /// Value is stored as object, so ValueType tells the consumer how to interpret it.
        /// </summary>
        public DhOptionAttribute(string name, eItemWaardeType valuetype, object value)
        {
            Name = name;
            ValueType = valuetype;
            Value = value;
        }

        public string Name { get; }

        public eItemWaardeType ValueType { get; }

        public object Value { get; }
    }
}
