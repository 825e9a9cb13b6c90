using System.Runtime.Serialization;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// A check of the building model of a house definition: a named requirement expression with
    /// the message to show when it does not hold.
    /// </summary>
    [DataContract]
    public class GebouwModelControle
    {
        [DataMember]
        public string Naam { get; set; }

        [DataMember]
        public string Vereist { get; set; }

        [DataMember]
        public string Melding { get; set; }

        public GebouwModelControle Copy()
        {
            return (GebouwModelControle)MemberwiseClone();
        }
    }
}
